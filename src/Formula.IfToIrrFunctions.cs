/*
 * Formula tree nodes that evaluate several spreadsheet functions: a conditional node that clones
 * itself and writes its branches as tokens with patched jump offsets, indexing into an array or
 * reference, turning text into a sheet reference, answering environment queries by key, applying
 * state.Int to a number, computing the interest part or the rest of a periodic payment, and
 * solving for an internal rate of return. The nodes share the calculation context. Arguments are
 * pushed into segment stack slots and popped again, errors travel in state and become the node's
 * result, and numbers pass through FormulaResult or state.Accumulator. The rate solver collects
 * cash flows in state.Stats from a saved start count onward. It steps outward from the guess to
 * find a sign change of the present value, then refines with Newton's method on the factor 1 +
 * rate.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class FormulaCore {

	internal sealed partial class IfFunction : IfNode {
		/// <summary>
		/// Passes the three operands to the base with a zero flag value; whenFalse may be null,
		/// which Clone and EmitTokens treat as an IF with no else branch.
		/// </summary>
		internal IfFunction(FormulaTokens.FormulaTokenCode token, Formula2 condition, Formula2 whenTrue, Formula2 whenFalse) : base(token, 0, condition, whenTrue, whenFalse) {
		}

		/// <summary>The operands are mapped; unchanged operands keep this node.</summary>
		internal override Formula2 Clone(FormulaAdjuster context) {
			// Reference equality of each clone with its own operand decides below whether a new
			// node is needed; a null whenFalse stays null.
			Formula2 condition = djr.Clone(context);
			Formula2 whenTrue = djs.Clone(context);
			Formula2 whenFalse = djt != null ? djt.Clone(context) : null;
			if (condition == djr && whenTrue == djs && whenFalse == djt) {
				return this;
			}
			// A new node with the same token code is handed to context.Intern, and whatever Intern
			// returns becomes the clone.
			return context.Intern(new IfFunction(GetCode(), condition, whenTrue, whenFalse));
		}

		/// <summary>
		/// Writes the condition, an If attribute with a two-byte placeholder, and the true branch.
		/// It then writes a Goto with a placeholder when there is an else branch, followed by the
		/// else branch, any tail, a final Goto and the variable-argument function token. The
		/// placeholders are patched at the end, once the final offset is known.
		/// </summary>
		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail) {
			djr.Emit(ref state);
			state.emitter.WriteToken(FormulaTokens.FormulaTokenCode.Attr);
			state.emitter.WriteByte((int)FormulaTokens.AttributeFlags.If);
			state.emitter.WriteUInt16(2);
			// conditionJump is the offset just after the If attribute's placeholder, so the
			// placeholder itself sits at conditionJump - 2.
			int conditionJump = state.emitter.GetLength();
			djs.Emit(ref state);
			if (this.djt != null) {
				state.emitter.WriteToken(FormulaTokens.FormulaTokenCode.Attr);
				state.emitter.WriteByte((int)FormulaTokens.AttributeFlags.Goto);
				state.emitter.WriteUInt16(2);
			}
			// elseJump marks where the else branch starts; without an else branch it is simply the
			// end of the true branch and its slot is never patched.
			int elseJump = state.emitter.GetLength();
			if (this.djt != null) {
				this.djt.Emit(ref state);
			}
			if (tail != null) {
				tail.EmitTail(ref state);
			}
			state.emitter.WriteToken(FormulaTokens.FormulaTokenCode.Attr);
			state.emitter.WriteByte((int)FormulaTokens.AttributeFlags.Goto);
			state.emitter.WriteUInt16(2);
			int endJump = state.emitter.GetLength();
			state.emitter.WriteToken(this.GetFuncVarCode());
			state.emitter.WriteByte(this.ChildCount());
			state.emitter.WriteUInt16(this.蓩());
			int end = state.emitter.GetLength();
			// The If offset runs from just after the attribute to the else branch, or to the end
			// of the final Goto when there is no else branch. Example: conditionJump 10 and
			// elseJump 25 write 15 at offset 8.
			state.emitter.WriteUInt16At(((this.djt != null) ? elseJump : endJump) - conditionJump, conditionJump - 2);
			if (this.djt != null) {
				// The Goto after the true branch gets the distance from its own end to end, minus
				// one.
				state.emitter.WriteUInt16At(end - elseJump - 1, elseJump - 2);
			}
			// The final Goto gets the same kind of distance, measured from its own end to end,
			// minus one.
			state.emitter.WriteUInt16At(end - endJump - 1, endJump - 2);
		}
	}

	/// <summary>
	/// INDEX node: the first argument is the array or reference, followed by optional row, column
	/// and area numbers. Missing ones default to row 0, column 0 and area 1, and the argument count
	/// is passed to Index with them.
	/// </summary>
	internal sealed class IndexFunction : VariableArgumentFunction {
		internal IndexFunction(FormulaTokens.FormulaTokenCode token, Formula2[] arguments) : base(token, (NodeFlags)16386, arguments, 29) {
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
			this.EvaluateArguments(ref state, result, false);
		}

		/// <summary>
		/// The operands are already on the segment stack: the array at index, then row, column and
		/// area in the following slots, as many as ChildCount says.
		/// </summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target) {
			double row = 0.0;
			double column = 0.0;
			double area = 1.0;
			if (this.ChildCount() >= 2) {
				row = state.SegmentArray[index + 1].ToNumber(ref state);
				if (this.ChildCount() >= 3) {
					column = state.SegmentArray[index + 2].ToNumber(ref state);
					if (this.ChildCount() == 4) {
						area = state.SegmentArray[index + 3].ToNumber(ref state);
					}
				}
			}
			// The indexing runs on the array's own slot, so that slot holds the answer afterwards.
			state.SegmentArray[index].Index(ref state, row, column, area, this.ChildCount());
		}

		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
			this.EvaluateArguments(ref state, result, true);
		}

		/// <summary>
		/// The arguments sit on top of the stack, the first one ChildCount - 1 slots below the top.
		/// Example: three arguments with SegmentIndex 7 give first 5, row at 6 and column at 7. If
		/// any index argument cannot be taken in jump form, the stack is left untouched. Otherwise
		/// the answer goes into the first slot and the token and the other slots are popped.
		/// </summary>
		internal override void OnJump(ref CalcEngine.CalcContext state) {
			int first = state.SegmentIndex - (this.ChildCount() - 1);
			for (int i = 1; i < this.ChildCount(); i++) {
				if (!this.IsArgumentJumpAble(ref state, state.SegmentArray[first + i], i)) {
					return;
				}
			}
			this.CalcFromStack(ref state, first, state.SegmentArray[first]);
			state.PopToken();
			state.PopSlots(this.ChildCount() - 1);
		}

		/// <summary>
		/// Prepares the arguments (V3 鳮(ref, index, mode, 0, MaxOf(叡.쀉, mode)), body not in this copy):
		/// guess: the first argument, the array or reference INDEX reads, in at least mode 쀉, the
		/// others in mode; the answer as FourOperandFunction's 枭 combines its operands'.
		/// </summary>
		internal override Formula2.qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool isArray = false) {
			// Starts from the answer the node's flags allow and narrows it with &= by each
			// argument's answer. The first argument is prepared in at least PrepareMode.쀉 through
			// MaxOf, the others in mode.
			Formula2.qw result = Formula2.GetEvalResult(this.GetFlags());
			for (int i = 0; i < this.ChildCount(); i++) {
				result &= this.dji[i].Prepare(ref state, index, i == 0 ? MaxOf(PrepareMode.쀉, mode) : mode, false);
			}
			return result;
		}

		// 踿 (V3: flags from the operands at compile): V1's constructor merges them (base(kind, flags, operand flags, count)).

		internal override bool SupportsOperator(int argumentIndex) {
			return false;
		}

		/// <summary>
		/// Evaluates the arguments in scalar or array form and indexes result with them. When an
		/// area argument is given, the reference is evaluated after the numbers rather than before
		/// them.
		/// </summary>
		private void EvaluateArguments(ref CalcEngine.CalcContext state, FormulaResult result, bool asArray) {
			// A reference of several areas (a union, a name) gives its area-th area (Formula2.CalcArea),
			// the first unless the area is given, which is evaluated before it; that area is area 1.
			int areaLeft = 1;
			// With fewer than four arguments the reference is evaluated into result first, with
			// areaLeft fixed at 1.
			if (this.ChildCount() < 4) {
				this.dji[0].CalcArea(ref state, result, ref areaLeft, asArray);
			}
			double row = 0.0;
			double column = 0.0;
			double area = 1.0;
			if (this.ChildCount() >= 2) {
				// One pushed slot is reused for row, column and area. Each value is read as a
				// number before the next evaluation overwrites it, and the slot is popped before
				// indexing.
				state.PushSlot();
				FormulaResult argument = state.ActiveSegment;
				if (!asArray) {
					this.dji[1].Calc(ref state, argument);
				}
				else {
					this.dji[1].CalcArray(ref state, argument);
				}
				row = argument.ToNumber(ref state);
				if (this.ChildCount() >= 3) {
					if (!asArray) {
						this.dji[2].Calc(ref state, argument);
					}
					else {
						this.dji[2].CalcArray(ref state, argument);
					}
					column = argument.ToNumber(ref state);
					if (this.ChildCount() == 4) {
						if (!asArray) {
							this.dji[3].Calc(ref state, argument);
						}
						else {
							this.dji[3].CalcArray(ref state, argument);
						}
						area = argument.ToNumber(ref state);
					}
				}
				state.PopSlot();
			}
			// With an area argument, areaLeft starts at the requested area when the reference is
			// evaluated. A nonzero areaLeft afterwards gives #REF!, and area is reset to 1 so
			// Index does not select an area again.
			if (this.ChildCount() == 4) {
				areaLeft = (int)area;
				this.dji[0].CalcArea(ref state, result, ref areaLeft, asArray);
				if (areaLeft != 0) {
					result.SetError(ref state, SpreadsheetGear.ValueError.Ref);
				}
				area = 1.0;
			}
			result.Index(ref state, row, column, area, this.ChildCount());
			// An error raised inside Index is copied into result.
			if (state.HasError) {
				result.SetErrorFrom(ref state);
			}
		}
	}

	/// <summary>
	/// INDIRECT node: turns text into a reference, with an optional second argument that chooses A1
	/// style when true and R1C1 style when false.
	/// </summary>
	internal sealed class IndirectFunction : VariableArgumentFunction {
		internal IndirectFunction(FormulaTokens.FormulaTokenCode token, Formula2[] arguments) : base(token, (NodeFlags)57367, arguments, 148) {
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
			bool a1Style = true;
			this.dji[0].Calc(ref state, result);
			// The text is evaluated into result itself, which EvaluateReference later overwrites
			// with the reference or #REF!.
			result.ResolveToSingleValue(ref state);
			if (this.ChildCount() > 1) {
				// true is passed as the fallback value, so A1 style is used unless the second
				// argument says otherwise.
				a1Style = this.dji[1].EvaluateBoolOr(ref state, true);
			}
			// An error from either argument skips the lookup and stays in state.
			if (state.IsSuccess()) {
				EvaluateReference(ref state, result, a1Style, false);
			}
		}

		internal override bool SupportsOperator(int argumentIndex) {
			return false;
		}

		/// <summary>
		/// The array form: V3 spread the function over array arguments (鳮(ref, result, dji)) inside a
		/// pause of the context (똣()/뺊() asked, eee()/eeg() around it; no build shows their bodies,
		/// left out). Written as V1's VariableArgumentFunction array paths do (TTestFunction.CalcArray).
		/// </summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
			// Each argument gets its own pushed slot above stackBase, and is evaluated in array
			// form only where it needs that.
			bool wasJumping = state.IsJumping();
			int stackBase = state.SegmentIndex;
			bool spread = false;
			for (int i = 0; i < this.ChildCount(); i++) {
				state.PushSlot();
				FormulaResult value = state.ActiveSegment;
				if (this.dji[i].NeedsArrayCalc()) {
					this.dji[i].CalcArray(ref state, value);
				}
				else {
					this.dji[i].Calc(ref state, value);
				}
				// If any argument gave an array, the function is spread over the slots starting at
				// stackBase + 1. Otherwise the slots are dropped and the scalar Calc evaluates the
				// arguments again.
				if (IsArrayResult(ref state, this.dji[i], value)) {
					spread = true;
				}
			}
			if (!state.IsSuccess()) {
				((CalcValue)result).SetErrorFrom(ref state);
			}
			else if (spread) {
				this.UpdateJumpOperators(ref state, stackBase + 1, false);
				result.SetOperator(ref state, state.SegmentArray[stackBase + 1], false);
			}
			else {
				state.PopSlots(state.SegmentIndex - stackBase);
				this.Calc(ref state, result);
			}
			// Slots left by either path are popped back to stackBase, and the jumping flag saved
			// on entry is restored on every path.
			if (state.SegmentIndex > stackBase) {
				state.PopSlots(state.SegmentIndex - stackBase);
			}
			state.RestoreIsJumping(wasJumping);
		}

		/// <summary>
		/// Reads the text at index and the optional style flag in the next slot; an error in either
		/// returns at once.
		/// </summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target) {
			FormulaResult text = state.SegmentArray[index];
			text.ResolveToSingleValue(ref state);
			bool a1Style = (this.ChildCount() > 1) ? state.SegmentArray[index + 1].ToBoolOr(ref state, true) : true;
			if (!state.IsSuccess()) {
				return;
			}
			// When the text slot is also the target, the reference replaces the text in place.
			// Otherwise the text is copied into a scratch slot, resolved there and copied to
			// target, which leaves the text slot unchanged.
			if (object.ReferenceEquals(text, target)) {
				EvaluateReference(ref state, text, a1Style, true);
				return;
			}
			state.PushSlot();
			FormulaResult reference = state.ActiveSegment;
			((CalcValue)reference).SetValue(ref text.dnp);
			if (state.IsSuccess()) {
				EvaluateReference(ref state, reference, a1Style, true);
				reference.CopyTo(ref state, target);
			}
			state.PopSlot();
		}

		internal override Formula2.qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool isArray = false) {
			// V3 also marked the chain's current entry as having references known only when it is
			// calculated (state.ꂪ(state.ecj.cdr)) and called state.ꊈ(); no build shows those members.
			// The result is a guess: the reference is known only by evaluating (쀉 | 삾).
			base.Prepare(ref state, index, mode, false);
			// The base preparation runs for its effect on the arguments, but its answer is
			// discarded in favour of the fixed 쀉 | 삾 value.
			return Formula2.qw.쀉 | Formula2.qw.삾;
		}

		// 踿 (V3: flags from the operands at compile): V1's constructor merges them (base(kind, flags, operand flags, count)).

		/// <summary>The book's sheet named by the cursor's remaining text (V3 坪.鳮(TextCursor)); null when none.</summary>
		private static Worksheet FindSheet(Workbook book, TextCursor name) {
			// Copies the cursor's remaining text into a buffer and looks it up among the book's
			// sheets by name.
			EscapedNameBuffer text = default(EscapedNameBuffer);
			name.CopyTo(ref text);
			return book.FindSheetByName(text);
		}

		/// <summary>
		/// Parses result's text as an optional sheet prefix followed by a cell or range address, or
		/// by a defined name. A reference or #REF! is stored back into result. The accepted
		/// prefixes are 'name'!, name! and [book]sheet!, plus a workbook name alone.
		/// </summary>
		private static void EvaluateReference(ref CalcEngine.CalcContext state, FormulaResult result, bool a1Style, bool asArray) {
			꼖 workbooks = state.Engine;
			Worksheet currentSheet = state.ActiveReferences;
			Workbook currentBook = currentSheet.ckd;
			WorkbookCulture settings = workbooks.GetLocale();
			TextCursor empty = new TextCursor(settings, EscapedNameBuffer.SharedScratch);
			TextCursor text = new TextCursor(settings, result.dnp);
			// sheetName keeps this starting cursor unless a prefix ending in '!' is found; the
			// AtEnd test below tells the two cases apart.
			TextCursor sheetName = empty;
			bool valid = true;
			// A leading quote starts a quoted prefix. The closing quote must be followed directly
			// by '!'. Reaching the end of the text, a '!' before the closing quote, or a quote
			// followed by anything else leaves closed false, which gives #REF!.
			if (text.Skip('\'')) {
				bool closed = false;
				char c;
				do {
					text.Advance();
					if (text.AtEnd) {
						break;
					}
					c = text.Current;
					if (c == '\'') {
						text.Advance();
						if (text.Current != '!') {
							break;
						}
						text.Advance();
						sheetName = new TextCursor(ref text, 1, text.Position - 2);
						closed = true;
						break;
					}
				}
				while (c != '!');
				valid = closed;
			}
			else {
				// Unquoted text is split at its first '!' and the cursor moves past it; without a
				// '!', the whole text is taken as the address or name.
				int separator = text.IndexOf('!');
				if (separator >= 0) {
					sheetName = new TextCursor(ref text, 0, separator);
					text.Advance(separator + 1);
				}
			}
			Workbook book = null;
			Worksheet sheet = null;
			if (valid) {
				// With a prefix, valid is cleared and set again only when a sheet is found;
				// without one, the current sheet is used.
				if (!sheetName.AtEnd) {
					valid = false;
					// In the form [book]sheet, the workbook named inside the brackets is found
					// first, then the sheet named after ']' in that book. A missing ']' or either
					// lookup failing leaves the text invalid. Other prefixes are tried first as a
					// sheet of the current book.
					if (sheetName.Skip('[')) {
						int start = sheetName.Position;
						do {
							sheetName.Advance();
							if (sheetName.AtEnd) {
								break;
							}
						}
						while (sheetName.Current != ']');
						if (!sheetName.AtEnd) {
							TextCursor bookName = new TextCursor(ref sheetName, start, sheetName.Position);
							book = workbooks.FindWorkbook(bookName);
							if (book != null) {
								sheetName.Advance();
								sheet = FindSheet(book, sheetName);
								if (sheet != null) {
									valid = true;
								}
							}
						}
					}
					else if ((sheet = FindSheet(currentBook, sheetName)) != null) {
						valid = true;
					}
					else if ((book = workbooks.FindWorkbook(sheetName)) != null) {
						// A prefix that names no sheet of the current book but does name an open
						// workbook selects that book's sheet 0.
						sheet = book.GetSheet(0);
						valid = true;
					}
				}
				else {
					sheet = currentSheet;
				}
			}
			if (valid) {
				// book now follows the chosen sheet, so the name lookups below search that sheet's
				// workbook.
				book = sheet.ckd;
				text.SkipSpaces();
				GridRect range;
				// The address is parsed relative to the current row and column, which matters for
				// relative R1C1 forms such as R[1]C. Only spaces may follow it. A single cell
				// gives a cell reference, and a larger area gives a range reference.
				if (text.TryParseRange(state.currentRow, state.currentCol, out range, a1Style ? SpreadsheetGear.ReferenceStyle.A1 : SpreadsheetGear.ReferenceStyle.R1C1, false, false)) {
					text.SkipSpaces();
					// If text is left after a parsed address, the name path is not tried and the
					// result is #REF!.
					if (text.AtEnd) {
						if (!range.IsRange) {
							result.SetReference((CellTable)sheet, range.MinRow, range.MinColumn);
							return;
						}
						result.SetReference((CellTable)sheet, ref range);
						return;
					}
				}
				else {
					// V3 꺫 (guess: TrimEnd; the range path allows trailing spaces, TryParseRange restores the cursor when it fails).
					text.TrimEnd();
					// A name scoped to the sheet wins over a workbook-level one, which is looked
					// up with a null sheet. Only a name whose formula is a plain cell or area
					// reference is followed; any other name, or no name, gives #REF!.
					DefinedName definedName = book.GetDefinedNamesInternal().Find(ref text, sheet, true);
					if (definedName == null) {
						definedName = book.GetDefinedNamesInternal().Find(ref text, (Worksheet)null, true);
					}
					if (definedName != null) {
						Formula2 formula = definedName.GetFormula();
						if (formula is SheetAreaReference || formula is SheetCellReference) {
							if (asArray) {
								formula.CalcArray(ref state, result);
								return;
							}
							formula.Calc(ref state, result);
							return;
						}
					}
				}
			}
			((CalcValue)result).SetError(ref state, SpreadsheetGear.ValueError.Ref);
		}
	}

	/// <summary>
	/// INFO node: takes one text argument, compares it case-insensitively with InfoKeys, and
	/// answers from the engine, the runtime or a fixed value.
	/// </summary>
	internal sealed class InfoFunction : uw {
		internal InfoFunction(FormulaTokens.FormulaTokenCode token, Formula2 argument) : base(token, (NodeFlags)24592, argument) {
		}

		[SpecialName]
		internal override int GetFunctionNumber() {
			return 244;
		}

		/// <summary>
		/// The key is evaluated into a pushed slot marked as text, and that slot is popped after
		/// the answer is written to result.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
			state.PushSlot();
			FormulaResult key = state.ActiveSegment;
			key.MarkText();
			djk.EvaluateText(ref state, ref key.dnp);
			this.ReturnInfo(ref state, key.GetText(), result);
			state.PopSlot();
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target) {
			state.PushSlot();
			FormulaResult key = state.ActiveSegment;
			key.MarkText();
			state.SegmentArray[index].ToText(ref state, ref key.dnp);
			this.ReturnInfo(ref state, state.SegmentArray[index].GetText(), target);
			state.PopSlot();
		}

		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.

		internal void ReturnInfo(ref CalcEngine.CalcContext state, EscapedNameBuffer key, CalcValue target) {
			// Every case returns, so the body runs at most once; when state already holds an
			// error, nothing is written to target.
			while (!state.HasError) {
				int index = 12;
				// Scans InfoKeys from the last entry down. A match leaves index at that entry's
				// position; no match leaves -1, which falls to the default #VALUE!. Example:
				// "RECALC" stops at 4.
				while (index-- > 0) {
					if (state.DefaultContext.CompareIgnoreCase(ref key, ref InfoFunction.InfoKeys[index]) == 0) {
						break;
					}
				}
				switch (index) {
				// "directory" gives #VALUE!, as does "release" at case 5.
				case 0:
					target.SetError(ref state, SpreadsheetGear.ValueError.Value);
					return;
				case 1: {
					// "numfile" sums GetSheetCountInternal over workbooks count - 1 down to 0,
					// where count comes from GetWorksheetCount.
					꼖 workbooks = state.Engine;
					int count = workbooks.GetWorksheetCount();
					int sheets = 0;
					while (count-- > 0) {
						sheets += workbooks.GetWorkbook(count).GetSheetCountInternal();
					}
					target.SetValue((double)sheets);
					return;
				}
				case 2:
					target.SetValue("");
					return;
				case 3:
					if (OsVersionText != null) {
						target.SetValue(OsVersionText);
					}
					else {
						target.SetError(ref state, SpreadsheetGear.ValueError.Value);
					}
					return;
				case 4:
					// "recalc" gives "Manual" only when the engine's calculation setting is
					// Manual, and "Automatic" for any other setting.
					target.SetValue(state.Engine.GetCalcSettings().calculation == SpreadsheetGear.Calculation.Manual ? "Manual" : "Automatic");
					return;
				case 5:
					target.SetError(ref state, SpreadsheetGear.ValueError.Value);
					return;
				case 6:
					if (SystemText != null) {
						target.SetValue(SystemText);
					}
					else {
						target.SetError(ref state, SpreadsheetGear.ValueError.Value);
					}
					return;
				// "memavail", "memused" and "totmem" all give #N/A.
				case 7:
				case 8:
				case 9:
					target.SetError(ref state, SpreadsheetGear.ValueError.NA);
					return;
				// "mode" always gives 1, and "osreturncode" always gives 0.
				case 10:
					target.SetValue(1.0);
					return;
				case 11:
					target.SetValue(0.0);
					return;
				default:
					target.SetError(ref state, SpreadsheetGear.ValueError.Value);
					return;
				}
			}
		}

		/// <summary>
		/// INFO("osversion") (V3 read a static text of its environment class sg_龻, which no build
		/// declares): guess: "Windows (32-bit) NT " and the version as major.minor with two digits
		/// on Windows, else the runtime's OS description.
		/// </summary>
		private static readonly string OsVersionText = MakeOsVersionText();

		/// <summary>INFO("system") (V3 sg_龻.龻): guess: "mac" on macOS, else "pcdos".</summary>
		private static readonly string SystemText = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX) ? "mac" : "pcdos";

		/// <summary>
		/// On Win32NT platforms this gives the fixed prefix plus the major version and a two-digit
		/// minor version in invariant culture; version 10.0, for example, gives "Windows (32-bit)
		/// NT 10.00". Elsewhere it gives the runtime's OS description. The value is computed once,
		/// when the type is initialized.
		/// </summary>
		private static string MakeOsVersionText() {
			OperatingSystem os = Environment.OSVersion;
			if (os.Platform == PlatformID.Win32NT) {
				return "Windows (32-bit) NT " + os.Version.Major.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + os.Version.Minor.ToString("00", System.Globalization.CultureInfo.InvariantCulture);
			}
			return System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		}

		/// <summary>
		/// The order must match the case labels in ReturnInfo, since an entry's position is its
		/// case number; the 12 there is this array's length.
		/// </summary>
		private static EscapedNameBuffer[] InfoKeys = new EscapedNameBuffer[]
		{
			new EscapedNameBuffer("directory"),
			new EscapedNameBuffer("numfile"),
			new EscapedNameBuffer("origin"),
			new EscapedNameBuffer("osversion"),
			new EscapedNameBuffer("recalc"),
			new EscapedNameBuffer("release"),
			new EscapedNameBuffer("system"),
			new EscapedNameBuffer("memavail"),
			new EscapedNameBuffer("memused"),
			new EscapedNameBuffer("totmem"),
			new EscapedNameBuffer("mode"),
			new EscapedNameBuffer("osreturncode")
		};
	}

	/// <summary>
	/// INT node: every path applies state.Int to the argument's number.
	/// </summary>
	internal sealed class IntFunction : uw {
		internal IntFunction(FormulaTokens.FormulaTokenCode token, Formula2 argument) : base(token, (NodeFlags)16512, argument) {
		}

		[SpecialName]
		internal override int GetFunctionNumber() {
			return 25;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
			((CalcValue)result).SetValue(state.Int(djk.EvaluateNumber(ref state)));
		}

		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target) {
			target.SetValue(state.Int(value.ToNumber(ref state)));
		}

		/// <summary>The array form: the argument in a slot of its own, INT spread over an array (柸 for each item).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
			CalcFromArguments(ref state, true, result);
		}

		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state) {
			return state.Int(djk.EvaluateNumber(ref state));
		}

		/// <summary>
		/// Writes the number straight into the cell through state.WriteNumber, without building a
		/// FormulaResult.
		/// </summary>
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state) {
			state.WriteNumber(state.Int(djk.EvaluateNumber(ref state)));
		}
	}

	/// <summary>
	/// Computes either the interest part or the rest of a periodic payment, chosen by the function
	/// id. The arguments are rate, period, number of periods and present value, then future value
	/// and type, which are both 0 when omitted.
	/// </summary>
	internal sealed class PaymentPartFunction : VariableArgumentFunction {
		internal PaymentPartFunction(FormulaTokens.FormulaTokenCode token, Formula2[] arguments, int functionId) : base(token, (NodeFlags)16512, arguments, functionId) {
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
			((CalcValue)result).SetValue(this.ComputePaymentPart(ref state, this.dji[0].EvaluateNumber(ref state), this.dji[1].EvaluateNumber(ref state), this.dji[2].EvaluateNumber(ref state), this.dji[3].EvaluateNumber(ref state), (this.ChildCount() > 4) ? this.dji[4].EvaluateNumber(ref state) : 0.0, (this.ChildCount() > 5) ? this.dji[5].EvaluateNumber(ref state) : 0.0));
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target) {
			target.SetValue(this.ComputePaymentPart(ref state, state.SegmentArray[index].ToNumber(ref state), state.SegmentArray[index + 1].ToNumber(ref state), state.SegmentArray[index + 2].ToNumber(ref state), state.SegmentArray[index + 3].ToNumber(ref state), (this.ChildCount() > 4) ? state.SegmentArray[index + 4].ToNumber(ref state) : 0.0, (this.ChildCount() > 5) ? state.SegmentArray[index + 5].ToNumber(ref state) : 0.0));
		}

		/// <summary>The array form: each argument in a slot of its own, the function spread over an array (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
			CalcFromArguments(ref state, true, result);
		}

		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state) {
			return this.ComputePaymentPart(ref state, this.dji[0].EvaluateNumber(ref state), this.dji[1].EvaluateNumber(ref state), this.dji[2].EvaluateNumber(ref state), this.dji[3].EvaluateNumber(ref state), (this.ChildCount() > 4) ? this.dji[4].EvaluateNumber(ref state) : 0.0, (this.ChildCount() > 5) ? this.dji[5].EvaluateNumber(ref state) : 0.0);
		}

		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state) {
			state.WriteNumber(this.ComputePaymentPart(ref state, this.dji[0].EvaluateNumber(ref state), this.dji[1].EvaluateNumber(ref state), this.dji[2].EvaluateNumber(ref state), this.dji[3].EvaluateNumber(ref state), (this.ChildCount() > 4) ? this.dji[4].EvaluateNumber(ref state) : 0.0, (this.ChildCount() > 5) ? this.dji[5].EvaluateNumber(ref state) : 0.0));
		}

		/// <summary>
		/// Returns 0 and leaves the existing error in place if state already has one. The payment
		/// comes from AnnuityPayment; the interest comes from rate and AnnuityFutureValue, and is 0
		/// when rate is 0.
		/// </summary>
		internal double ComputePaymentPart(ref CalcEngine.CalcContext state, double rate, double period, double periods, double presentValue, double futureValue, double type) {
			if (state.IsSuccess()) {
				// period must lie between 1 and periods inclusive; otherwise the result is #NUM!.
				if (period >= 1.0 && period <= periods) {
					double interest = 0.0;
					double payment = AnnuityPayment(ref state, rate, periods, presentValue, futureValue, type);
					if (rate != 0.0) {
						if (type == 0.0) {
							// For end-of-period payments, interest is rate times a balance: minus
							// the present value in period 1, otherwise the future value after
							// period - 1 periods. Example: rate 0.1, present value 1000 and period
							// 1 give -100.
							interest = ((period == 1.0) ? (-presentValue) : AnnuityFutureValue(ref state, rate, period - 1.0, payment, presentValue, type)) * rate;
						}
						else if (period > 1.0) {
							// For other types, period 1 keeps interest 0. Later periods take the
							// payment minus the change in future value from period - 2 to period -
							// 1.
							interest = payment - (AnnuityFutureValue(ref state, rate, period - 2.0, payment, presentValue, type) - AnnuityFutureValue(ref state, rate, period - 1.0, payment, presentValue, type));
						}
					}
					if (state.IsSuccess()) {
						// When djj equals 168 the result is the payment minus the interest;
						// otherwise it is the interest itself.
						double value = (this.djj == 168) ? (payment - interest) : interest;
						double magnitude = Math.Abs(value);
						// A magnitude above double.MaxValue, and NaN, which fails this test, fall
						// through to #NUM!. A nonzero magnitude below the smallest normal double
						// is returned as 0.
						if (magnitude <= 1.7976931348623157E+308) {
							if (magnitude >= 2.2250738585072014E-308) {
								return value;
							}
							return 0.0;
						}
					}
				}
				state.Error = SpreadsheetGear.ValueError.Num;
			}
			return 0.0;
		}
	}

	internal sealed partial class IrrFunction : NumberArrayFunction {
		internal IrrFunction(FormulaTokens.FormulaTokenCode token, Formula2[] arguments) : base(token, arguments, 62) {
		}

		/// <summary>
		/// Both overloads append a block of array values to state.Stats; the PostProcess overloads
		/// append single values instead.
		/// </summary>
		internal override void ArrayValue(ref CalcEngine.CalcContext state, double[] values, int start, int count) {
			state.Stats.AddValues(values, start, count);
		}

		internal override void ArrayValue(ref CalcEngine.CalcContext state, Worksheet.ArrayGuard[] values, int start, int count) {
			state.Stats.AddValues(values, start, count);
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value) {
			state.Stats.NextStatistical(value);
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state) {
			state.Stats.NextStatistical();
		}

		/// <summary>
		/// result holds the evaluated values while the guess, 0.1 when omitted, is evaluated and
		/// the rate computed; result is then overwritten with state.Accumulator.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
			this.dji[0].Calc(ref state, result);
			this.ComputeRate(ref state, result, (this.ChildCount() == 2) ? this.dji[1].EvaluateNumber(ref state) : 0.1);
			((CalcValue)result).SetValue(state.Accumulator);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target) {
			FormulaResult values = state.SegmentArray[index];
			this.ComputeRate(ref state, values, (this.ChildCount() == 2) ? state.SegmentArray[index + 1].ToNumber(ref state) : 0.1);
			target.SetValue(state.Accumulator);
		}

		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state) {
			this.EvaluateRate(ref state);
			return state.Accumulator;
		}

		/// <summary>The values are taken whole; the guess is spread over.</summary>
		internal override bool SupportsOperator(int argumentIndex) {
			return argumentIndex == 0;
		}

		/// <summary>The array form: spread over an array of guesses (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>
		/// Works like Calc but holds the values in a pushed slot, and leaves the rate in
		/// state.Accumulator for EvaluateNumber.
		/// </summary>
		private void EvaluateRate(ref CalcEngine.CalcContext state) {
			state.PushSlot();
			FormulaResult values = state.ActiveSegment;
			this.dji[0].Calc(ref state, values);
			this.ComputeRate(ref state, values, (this.ChildCount() == 2) ? this.dji[1].EvaluateNumber(ref state) : 0.1);
			state.PopSlot();
		}

		/// <summary>
		/// Collects the numeric cash flows into state.Stats and checks that they contain both
		/// signs. It then solves for the rate into state.Accumulator and removes the collected
		/// values again.
		/// </summary>
		private void ComputeRate(ref CalcEngine.CalcContext state, FormulaResult values, double guess) {
			// A guess of -1 or less would make the factor guess + 1 zero or negative, so it is
			// refused with #VALUE!.
			if (guess <= -1.0) {
				state.Error = SpreadsheetGear.ValueError.Value;
			}
			if (state.HasError) {
				state.Accumulator = 0.0;
				return;
			}
			// Saves the stats owner and mode before this node takes them over. start records how
			// many values were already collected, so only the values from start onward belong to
			// this call.
			state.Stats.BeginScope();
			Formula2 savedOwner = state.Stats.CurrentFunction;
			StatsContext.EvalMode savedMode = state.Stats.Mode;
			state.Stats.Mode = StatsContext.EvalMode.鳮;
			state.Stats.CurrentFunction = this;
			int start = state.Stats.Evaluations();
			int rows = 1;
			int columns = 1;
			values.GetSize(ref rows, ref columns);
			// A single row or column is collected through CalcArrayValue. A larger block is read
			// item by item in row order, and only number items are added, so text and empty items
			// are skipped.
			if (rows == 1 || columns == 1) {
				values.CalcArrayValue(ref state);
			}
			else {
				state.PushSlot();
				FormulaResult cell = state.ActiveSegment;
				for (int row = 0; row < rows; row++) {
					for (int column = 0; column < columns; column++) {
						values.GetItem(ref state, row, column, (CalcValue)cell);
						if (cell.IsNumberValue()) {
							state.Stats.NextStatistical(cell.dno);
						}
					}
				}
				state.PopSlot();
			}
			bool hasPositive = false;
			bool hasNegative = false;
			int index = start;
			// Scans the flows for at least one positive and one negative value. Reaching the end
			// first sets an error, whose code depends on whether the values were a simple
			// non-number, and Solve then does nothing because state has an error. Example: -100,
			// 0, 110 passes at 110.
			while (true) {
				if (index == state.Stats.Evaluations()) {
					state.Error = (SpreadsheetGear.ValueError)((!values.IsSimple() || values.IsNumberValue()) ? 6 : 3);
					break;
				}
				double value = state.Stats.EvaluationStack()[index];
				if (value > 0.0) {
					if (hasNegative) {
						break;
					}
					hasPositive = true;
				}
				else if (value < 0.0) {
					if (hasPositive) {
						break;
					}
					hasNegative = true;
				}
				index++;
			}
			// isDated false and zero dates make Solve treat the flows as periodic.
			RateSolverState.Solve(ref state, guess, start, false, 0, 0);
			// Whatever the outcome, the collected values are cut back to start, and the saved mode
			// and owner are restored before the scope ends.
			state.Stats.SetEvaluations(start);
			state.Stats.Mode = savedMode;
			state.Stats.CurrentFunction = savedOwner;
			state.Stats.EndScope();
		}

		internal partial struct RateSolverState {
			/// <summary>
			/// Works with rate factors of 1 + rate: the bracket search runs from guess + 1, and the
			/// factor it finds, minus 1, goes into state.Accumulator. A guess of 0 skips the
			/// search. When nothing is found, one retry is made with 0.1, and a failure at 0.1
			/// gives #NUM!. Example: guess 0.05 fails, then 0.1 finds factor 1.08, so Accumulator
			/// is 0.08.
			/// </summary>
			internal static void Solve(ref CalcEngine.CalcContext state, double guess, int start, bool isDated, int baseDate, int endDate) {
				state.Accumulator = 0.0;
				while (!state.HasError) {
					double factor = guess + 1.0;
					RateSolverState solver = default(RateSolverState);
					solver.isDated = isDated;
					solver.baseDate = baseDate;
					solver.endDate = endDate;
					vg outcome = default(vg);
					if (guess != 0.0) {
						solver.鷝(ref state, factor, start, ref outcome);
					}
					if (outcome.Found) {
						state.Accumulator = outcome.dkd - 1.0;
						// A rate smaller in magnitude than the smallest normal double is stored as
						// exactly 0.
						if (!(Math.Abs(state.Accumulator) < 2.2250738585072014E-308)) {
							break;
						}
						state.Accumulator = 0.0;
						return;
					}
					else {
						if (guess == 0.1) {
							state.Error = SpreadsheetGear.ValueError.Num;
							return;
						}
						guess = 0.1;
					}
				}
			}

			/// <summary>
			/// Newton's method on the rate factor, using the present value of the collected flows
			/// and its derivative. It reports the factor with the smallest value magnitude seen,
			/// not the last iterate. It does so only when a convergence test passed and that factor
			/// is nonzero and finite.
			/// </summary>
			internal void 鳮(ref CalcEngine.CalcContext state, double rate, int start, ref vg outcome) {
				int iterations = 0;
				if (!state.HasError) {
					double bestRate = double.PositiveInfinity;
					double bestError = double.PositiveInfinity;
					bool stop = false;
					bool settled = false;
					bool converged = false;
					while (true) {
						iterations++;
						double value = 0.0;
						double derivative = 0.0;
						this.鳮(ref state, start, rate, ref value, ref derivative);
						double step = value / derivative;
						double next = rate - step;
						if (!global::MathUtil.IsNumber(value)) {
							break;
						}
						double magnitude = Math.Abs(value);
						if (magnitude < bestError) {
							bestError = magnitude;
							bestRate = rate;
							outcome.SmallestValue = value;
						}
						else {
							// Once settled, the first step that does not improve the best value
							// stops the iteration.
							stop = settled;
						}
						if (stop || !global::MathUtil.IsNumber(derivative) || !global::MathUtil.IsNormalOrZero(ref step)) {
							break;
						}
						// A step that MathUtil.IsWithinPrecision rejects for rate marks both
						// settled and converged; a relative step of at most 1e-7 marks converged
						// only.
						if (!global::MathUtil.IsWithinPrecision(rate, step)) {
							converged = (settled = true);
						}
						else if (Math.Abs(step / rate) <= 1E-07) {
							converged = true;
						}
						// Stops on a non-number next factor, one above 1e7, a step that leaves
						// rate unchanged, or the 150th iteration.
						if (!global::MathUtil.IsNumber(next) || !(next <= 1.0E+07) || next == rate || iterations >= 150) {
							break;
						}
						// A step past zero from a factor above 1e-7 is replaced by a quarter of
						// that factor, keeping it positive; e.g. rate 0.4 stepping to -0.2
						// continues at 0.1. Any other negative next ends the loop.
						if (next < 0.0 && rate > 1E-07) {
							next = rate * 0.25;
						}
						if (!(next >= 0.0)) {
							break;
						}
						rate = next;
					}
					if (converged) {
						double magnitude = Math.Abs(bestRate);
						if (magnitude > 0.0 && magnitude <= 1.7976931348623157E+308) {
							outcome.Found = true;
							outcome.dkd = bestRate;
						}
					}
				}
				// Finished is set on every path, including when state had an error on entry.
				outcome.Finished = true;
			}

			/// <summary>
			/// Evaluates value and derivative at rate over the collected values from start to the
			/// current count, as dated pairs or periodic flows depending on isDated.
			/// </summary>
			internal void 鳮(ref CalcEngine.CalcContext state, int start, double rate, ref double value, ref double derivative) {
				Tuple<double, double> evaluation = this.isDated ? EvaluateDated(state.Stats.EvaluationStack(), start, state.Stats.Evaluations() - start, rate, (double)this.baseDate) : EvaluatePeriodic(state.Stats.EvaluationStack(), start, state.Stats.Evaluations() - start, rate);
				value = evaluation.Item1;
				derivative = evaluation.Item2;
			}

			/// <summary>
			/// data holds pairs of amount and date. Each amount is discounted by rate to the power
			/// of its years after baseDate, with 365 days to a year. Example: amount 110 one year
			/// out at 1.1 adds 100 to value and subtracts 110 / 1.21, about 90.9, from derivative.
			/// </summary>
			private static Tuple<double, double> EvaluateDated(double[] data, int start, int count, double rate, double baseDate) {
				double value = 0.0;
				double derivative = 0.0;
				for (int i = 0; i < count; i += 2) {
					double amount = data[start + i];
					double years = (data[start + i + 1] - baseDate) / 365.0;
					double discount = Math.Pow(rate, years);
					value += amount / discount;
					// discount becomes rate to the power years + 1, the derivative's denominator;
					// a non-number one makes the derivative infinite and ends the loop.
					discount *= rate;
					if (!global::MathUtil.IsNumber(discount)) {
						derivative = double.PositiveInfinity;
						break;
					}
					derivative -= years * amount / discount;
				}
				return new Tuple<double, double>(value, derivative);
			}

			private static Tuple<double, double> EvaluatePeriodic(double[] data, int start, int count, double rate) {
				double value = 0.0;
				double derivative = 0.0;
				double discount = rate + 1.0;
				for (int i = 0; i < count; i++) {
					double amount = data[i];
					value += amount / discount;
					derivative -= (double)i * amount / (discount *= rate);
				}
				// A final factor that is neither normal nor zero makes the derivative infinite.
				if (!global::MathUtil.IsNormalOrZero(ref discount)) {
					derivative = double.PositiveInfinity;
				}
				return new Tuple<double, double>(value, derivative);
			}

			/// <summary>
			/// Searches outward from the guess factor for a sign change of the present value and
			/// solves inside the bracket it finds. When neither direction brackets a root, it falls
			/// back to Newton from the guess.
			/// </summary>
			internal void 鷝(ref CalcEngine.CalcContext state, double rate, int start, ref vg outcome) {
				// Factors above 1e7 are capped there.
				if (rate > 1.0E+07) {
					rate = 1.0E+07;
				}
				this.guessFactor = rate;
				// span is the number of collected flows, or for dated flows the years from
				// baseDate to endDate, at least one day; GetLowerBound turns it into the lowest
				// factor the search may reach.
				double span = this.isDated ? ((double)Math.Max(1, this.endDate - this.baseDate) / 365.0) : ((double)(state.Stats.Evaluations() - start));
				this.discountFactor = GetLowerBound(span);
				double value = this.NetPresentValue(ref state, rate, start);
				// A present value at the guess that is neither normal nor zero ends the search
				// with nothing found.
				if (global::MathUtil.IsNormalOrZero(ref value)) {
					this.initialSign = Math.Sign(value);
					if (this.initialSign == 0.0) {
						outcome.Found = true;
						outcome.dkd = rate;
					}
					else {
						// Both bracket ends start at the guess factor. lowerBound keeps the guess
						// rate, factor - 1, as the first step width; for factor 1.1 that is 0.1.
						this.positiveBracket.Rate = this.negativeBracket.Rate = rate;
						this.positiveBracket.Value = this.negativeBracket.Value = value;
						double lower = rate - 1.0;
						this.currentRate = lower;
						this.lowerBound = lower;
						double total = 0.0;
						int step = this.isDated ? 2 : 1;
						int i = start;
						// Sums the amounts, every other value when the flows are dated; this is
						// the present value at factor 1, rate 0. A zero sum makes factor 1 the
						// root.
						while (i < state.Stats.Evaluations()) {
							total += state.Stats.EvaluationStack()[i];
							i += step;
						}
						if (global::MathUtil.IsNormalOrZero(ref total)) {
							if (total == 0.0) {
								outcome.Found = true;
								outcome.dkd = 1.0;
							}
							else {
								double totalSign = (double)Math.Sign(total);
								// If the sum's sign differs from the value at the guess, a root
								// lies between factor 1 and the guess and is solved in that
								// bracket directly.
								if (this.initialSign != totalSign) {
									this.positiveBracket.PreviousRate = 1.0;
									this.positiveBracket.PreviousValue = total;
									this.SolveInBracket(ref state, start, ref this.positiveBracket, rate, ref outcome);
								}
								else {
									// Otherwise the first flow at baseDate (dated) or the first
									// nonzero flow (periodic) is compared with the sum. Opposite
									// signs with a nonnegative step lower the floor to factor 1
									// and mark the search ambiguous.
									for (int j = start; j < state.Stats.Evaluations(); j += step) {
										double sign = (double)Math.Sign(state.Stats.EvaluationStack()[j]);
										if (this.isDated) {
											if (state.Stats.EvaluationStack()[j + 1] != (double)this.baseDate) {
												continue;
											}
										}
										else if (sign == 0.0) {
											continue;
										}
										if (sign != totalSign && this.currentRate >= 0.0) {
											this.discountFactor = 1.0;
											this.isAmbiguous = true;
										}
										break;
									}
									// Alternates a step above the guess and a step below, widening
									// in between. With factor 1.1 and step 0.1 the factors tried
									// are 1.2, 0.9, 1.3, 0.8 and so on, until a bracketed root is
									// solved or both sides are done.
									this.iteration = 1;
									do
									{
										if (this.StepBracket(ref state, start, ref this.positiveBracket, 1, this.iteration) && this.SolveInBracket(ref state, start, ref this.positiveBracket, rate, ref outcome)) {
											break;
										}
										this.WidenStep();
										if (this.StepBracket(ref state, start, ref this.negativeBracket, -1, this.iteration) && this.SolveInBracket(ref state, start, ref this.negativeBracket, rate, ref outcome)) {
											break;
										}
									}
									while (!(this.positiveBracket.Done & this.negativeBracket.Done));
									if (!outcome.Found) {
										outcome = default(vg);
										this.鳮(ref state, rate, start, ref outcome);
									}
								}
							}
						}
					}
				}
				outcome.Finished = true;
			}

			// The bracket search.

			/// <summary>The lowest rate factor worth trying for a span of periods (V2 RateBounds' lower bound).</summary>
			internal static double GetLowerBound(double periods) {
				// For more than one period this is roughly the factor whose power over that many
				// periods equals machine epsilon; 2 periods give about 1.49e-8. For one period or
				// fewer, epsilon itself is returned.
				double lower = 2.220446049250313E-16;
				if (periods > 1.0) {
					lower = Math.Pow(2.220446049250313E-16, 1.0 / periods) * 1.0000000000000007 - 1.0 + 1.0;
				}
				return lower;
			}

			/// <summary>The net present value of the collected flows at the rate factor.</summary>
			internal double NetPresentValue(ref CalcEngine.CalcContext state, double rate, int start) {
				// Periodic flows are discounted by rate, rate squared and so on, starting from the
				// value at start. Example: -100 and 110 at factor 1.1 give -90.909 + 90.909 = 0.
				// Dated flows are discounted by rate to the power of their years after baseDate.
				double[] data = state.Stats.EvaluationStack();
				int end = state.Stats.Evaluations();
				if (this.isDated) {
					double total = 0.0;
					double term = 0.0;
					for (int i = start; i < end; i += 2) {
						term = data[i] / Math.Pow(rate, (data[i + 1] - (double)this.baseDate) / 365.0);
						total += term;
					}
					return state.CleanSum(total, term);
				}
				double factor = rate;
				double sum = 0.0;
				for (int i = start; i < end; i++) {
					sum += data[i] / factor;
					factor *= rate;
				}
				// A non-number final factor returns NaN, which StepBracket and the search treat as
				// an unusable value.
				if (!global::MathUtil.IsNumber(factor)) {
					return double.NaN;
				}
				return sum;
			}

			/// <summary>Widens the step: linearly for ten steps, then doubling.</summary>
			internal void WidenStep() {
				// Iterations 2 through 11 add lowerBound to the step; from iteration 12 on, the
				// step doubles each time.
				if (++this.iteration > 11) {
					this.currentRate *= 2.0;
				}
				else {
					this.currentRate += this.lowerBound;
				}
			}

			/// <summary>
			/// Runs Newton's method from the bracket's end nearer a root, then from the other end when
			/// that finds no root inside the bracket; true when a root is found.
			/// </summary>
			internal bool SolveInBracket(ref CalcEngine.CalcContext state, int start, ref vf bracket, double guess, ref vg outcome) {
				// Newton starts at the end with the smaller value magnitude. If that finds no
				// root, or one outside rate and otherRate, it is run from the other end, and
				// TakeCloser keeps whichever found root lies nearer to guess.
				double rate = bracket.Rate;
				double otherRate = bracket.PreviousRate;
				if (Math.Abs(bracket.Value) > Math.Abs(bracket.PreviousValue)) {
					rate = bracket.PreviousRate;
					otherRate = bracket.Rate;
				}
				this.鳮(ref state, rate, start, ref outcome);
				if (!outcome.Found || !global::MathUtil.IsBetween(outcome.dkd, rate, otherRate)) {
					vg other = default(vg);
					this.鳮(ref state, otherRate, start, ref other);
					outcome.TakeCloser(ref other, guess);
				}
				return outcome.Found;
			}

			/// <summary>
			/// Moves one end of the search a step further in direction; true when the value's sign
			/// changed there (a root lies in the bracket). A side that leaves the valid rates is done.
			/// </summary>
			internal bool StepBracket(ref CalcEngine.CalcContext state, int start, ref vf bracket, int direction, int step) {
				if (bracket.Done) {
					return false;
				}
				// The old end is saved before moving, so a sign change leaves PreviousRate and
				// Rate on either side of the root.
				bracket.PreviousRate = bracket.Rate;
				bracket.PreviousValue = bracket.Value;
				// The new factor is the guess factor plus or minus the current step width.
				double rate = this.guessFactor + this.currentRate * (double)direction - 1.0 + 1.0;
				if (!global::MathUtil.IsNormalOrZero(ref rate) || rate > 1.0E+07) {
					bracket.Done = true;
					return false;
				}
				// Falling below the floor clamps once to discountFactor and marks the search
				// ambiguous. Because isAmbiguous is shared by both ends, the next side to fall
				// below it is done.
				if (rate < this.discountFactor) {
					if (this.isAmbiguous) {
						bracket.Done = true;
						return false;
					}
					this.isAmbiguous = true;
					rate = this.discountFactor;
				}
				double value = this.NetPresentValue(ref state, rate, start);
				if (!global::MathUtil.IsNormalOrZero(ref value)) {
					bracket.Done = true;
					return false;
				}
				bracket.Rate = rate;
				bracket.Value = value;
				// A sign that differs from the sign at the guess ends this side, reporting a
				// bracketed root.
				if (this.initialSign != (double)Math.Sign(value)) {
					bracket.Done = true;
					return true;
				}
				return false;
			}

			/// <summary>One end of the search: its rate and value, the previous ones, and whether it is done.</summary>
			internal struct vf {
				internal double Rate;
				internal double Value;
				internal double PreviousRate;
				internal double PreviousValue;
				internal bool Done;
			}

			/// <summary>A search result: found, the rate, the smallest value seen, finished.</summary>
			internal struct vg {
				internal bool Found;
				/// <summary>
				/// The found rate factor; Solve subtracts 1 from it to get the rate.
				/// </summary>
				internal double dkd;
				/// <summary>
				/// The value at the best factor Newton saw; it is set even when no root is
				/// reported.
				/// </summary>
				internal double SmallestValue;
				internal bool Finished;

				/// <summary>Takes other when it found a root and this did not, or its root lies nearer the guess.</summary>
				internal void TakeCloser(ref vg other, double guess) {
					if (other.Found && (!this.Found || Math.Abs(other.dkd - guess) < Math.Abs(this.dkd - guess))) {
						this = other;
					}
				}
			}

			/// <summary>
			/// Lowest factor StepBracket may try: from GetLowerBound, or 1 when the first flow and
			/// the sum differ in sign.
			/// </summary>
			internal double discountFactor;

			internal const double MaxRate = 1E+07;

			/// <summary>
			/// The guess factor, capped at 1e7, that both bracket ends step away from.
			/// </summary>
			internal double guessFactor;

			/// <summary>
			/// Current step width, widened by WidenStep between the upward and downward steps.
			/// </summary>
			internal double currentRate;

			/// <summary>
			/// The first step width, the guess rate, which is added at each linear widening.
			/// </summary>
			internal double lowerBound;

			/// <summary>
			/// Sign of the present value at the guess; a different sign at a bracket end means a
			/// root lies between.
			/// </summary>
			internal double initialSign;

			/// <summary>
			/// Day number the dated flows are measured from, at 365 days a year.
			/// </summary>
			internal int baseDate;

			internal int endDate;

			/// <summary>
			/// Counts widenings; once it passes 11, the step doubles instead of growing linearly.
			/// </summary>
			internal int iteration;

			/// <summary>
			/// Set when the floor was hit or lowered to 1; the next time a side falls below the
			/// floor, that side is done.
			/// </summary>
			internal bool isAmbiguous;

			/// <summary>
			/// True when the collected values alternate amount and date; otherwise each value is
			/// one period's flow.
			/// </summary>
			internal bool isDated;

			internal vf positiveBracket;

			internal vf negativeBracket;
		}
	}
}
