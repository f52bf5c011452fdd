using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaCore
{
	#region class 另

	/// <summary>
	/// A defined name of a workbook, global or local to a sheet, and (nested) the workbook's names.
	/// </summary>
	internal sealed partial class DefinedName : SharedItem<DefinedName, DefinedName.CellReferenceState>, SpreadsheetGear.IName, IFormulaOwner, IBaseEquatable<DefinedName>
	{
		/// <summary>
		/// Name flags; the BIFF and XML option bits are mapped one by one when read or written.
		/// </summary>
		[System.Flags]
		internal enum Flags : byte
		{
			Visible = 0x01,
			Function = 0x02,
			Procedure = 0x04,
			Local = 0x08,
			BuiltIn = 0x10,
			PublishToServer = 0x20,
			WorkbookParameter = 0x40,
			Marked = 0x80
		}

		/// <summary>Hash of the name's text, case folded (Rehash; kept when a name is copied or loaded over its pool entry).</summary>
		private int drm;
		private string drn;
		private Flags dro;
		private byte drp;
		private EscapedNameBuffer drq;
		private Formula2 drr;
		private Worksheet drs;
		private int drt;
		private int dru;
		private int builtInIndex;
		private int sortIndex;

		internal DefinedName(CellReferenceState owner)
			: base(owner)
		{
			drt = -1;
			builtInIndex = -1;
			drq = EscapedNameBuffer.EmptyValue;
			dro = Flags.Visible;
		}

		/// <summary>
		/// The hash covers the same fields as the equality test, the name and the sheet (as 䭥's does).
		/// </summary>
		public override int GetHashCode()
		{
			return HashHelper.Combine(HashHelper.HashFolded(drq.GetChars(), 1, drq.GetLength()), drs == null ? -1 : drs.Index);
		}

		/// <summary>Computes drm again after the name's text changed.</summary>
		private void Rehash()
		{
			drm = HashHelper.HashFolded(drq.GetChars(), 1, drq.GetLength());
		}

		internal override DefinedName GetSelf()
		{
			return this;
		}

		internal override void CopyFrom(DefinedName other)
		{
			drn = other.drn;
			dro = other.dro;
			drp = other.drp;
			drq = other.drq;
			drs = other.drs;
		}

		/// <summary>The sheet of a local name; null for a workbook-level name.</summary>
		internal Worksheet GetSheet()
		{
			return drs;
		}

		/// <summary>The formula the name refers to; null while the name is only used.</summary>
		internal Formula2 GetFormula()
		{
			return drr;
		}

		internal Formula2 ᝨ()
		{
			return drr;
		}

		internal EscapedNameBuffer GetNameText()
		{
			return drq;
		}

		internal Workbook 千()
		{
			return this.GetWorkbook();
		}

		/// <summary>The kind of the name's formula, as 䭥.첿 reports it for a link; none without one.</summary>
		internal 矌 ᠯ()
		{
			// 矌 is V4's name of NodeFlags (see 䭥.첿), 쿛() its GetFlags().
			if (drr != null)
				return (矌)(ushort)drr.GetFlags();
			return 矌.쐲;
		}

		/// <summary>Removes the name: it keeps no formula (the filter database name of a sheet whose filter is switched off).</summary>
		internal void ClearFormula()
		{
			SetFormula((Formula2)null, true);
		}

		string SpreadsheetGear.IName.Name
		{
			get { return drq.ToString(); }
		}

		SpreadsheetGear.IRange SpreadsheetGear.IName.RefersToRange
		{
			get { return GetRange(drs ?? (this.GetWorkbook().ActiveSheet as Worksheet)); }
		}

		void SpreadsheetGear.IName.Delete()
		{
			ClearFormula();
		}

		/// <summary>Whether the name is shown (no hidden="1"); IName.Visible (AutoFilter hides _FilterDatabase).</summary>
		public bool Visible
		{
			get { return (dro & Flags.Visible) != 0; }
			set { dro = value ? dro | Flags.Visible : dro & ~Flags.Visible; }
		}

		internal bool IsEvaluating()
		{
			return drt >= 0;
		}

		internal void EndEvaluation()
		{
			drt = -1;
		}

		internal void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			bool keeping;
			int depth;
			if (drr != null && state.TryMarkVisited(this, ref drt, out keeping, out depth))
			{
				drr.Calc(ref state, target);
				state.UnmarkVisited(this, ref drt, keeping, depth);
				return;
			}
			target.SetError(ref state, SpreadsheetGear.ValueError.Name);
		}

		/// <summary>The name's formula hands its values to the collecting function (a 3-D or union reference each of its areas); a name without one gives #NAME?.</summary>
		internal void CollectValues(ref CalcEngine.CalcContext state)
		{
			bool keeping;
			int depth;
			if (drr != null && state.TryMarkVisited(this, ref drt, out keeping, out depth))
			{
				drr.CollectValues(ref state);
				state.UnmarkVisited(this, ref drt, keeping, depth);
				return;
			}
			state.Error = SpreadsheetGear.ValueError.Name;
		}

		/// <summary>The areas of the name's formula (Formula2.CalcArea); a name without one is one area, #NAME?.</summary>
		internal void CalcArea(ref CalcEngine.CalcContext state, FormulaResult target, ref int area, bool asArray)
		{
			bool keeping;
			int depth;
			if (drr != null && state.TryMarkVisited(this, ref drt, out keeping, out depth))
			{
				drr.CalcArea(ref state, target, ref area, asArray);
				state.UnmarkVisited(this, ref drt, keeping, depth);
				return;
			}
			if (--area == 0)
			{
				target.SetError(ref state, SpreadsheetGear.ValueError.Name);
			}
		}

		/// <summary>
		/// The name's dependency check: the formula that uses the name waits on its sheet's chain, where
		/// formulas that read their sheet's cells wait too, or, when the name's formula is volatile, on
		/// its sheet's volatile chain, as CalculateChain puts a volatile formula; SetFormula marks each
		/// sheet's chain when the name changes (a formula whose name holds a constant would otherwise
		/// wait on no chain once calculated). Then the name's formula is asked.
		/// </summary>
		internal Formula2.qw CheckDependencies(ref CalcEngine.CalcContext state, int index, PrepareMode context, bool force)
		{
			Formula2.qw result = state.CheckChain(drr != null && drr.IsVolatile() ? state.ActiveReferences.Shadowed : state.ActiveReferences.Primary);
			if (drr != null && this.BeginEvaluation())
			{
				result &= drr.Prepare(ref state, index, context, force);
				EndEvaluation();
			}
			return result;
		}

		#region Evaluation

		internal void 엀(ref CalcEngine.CalcContext stack)
		{
			if (drr != null && this.BeginEvaluation())
			{
				dru = stack.NodeCount();
				drr.ScheduleEvaluation(ref stack);
				return;
			}
			if (this.IsEvaluating() && dru > 0 && dru == stack.NodeCount())
			{
				dru = 0;
				EndEvaluation();
				stack.PopToken();
				return;
			}
			stack.PopToken();
			stack.PushSlot();
			((CalcValue)stack.ActiveSegment).SetError(ref stack, SpreadsheetGear.ValueError.Name);
		}

		internal void Adjust(FormulaAdjuster adjuster)
		{
			if (drr != null && this.BeginEvaluation())
			{
				adjuster.쬱(); // V1 삾(): begin (djj on)
				// Placed at A1 of the name's sheet (none for a workbook name), as other placed formulas are,
				// so that its references without a sheet move on that sheet; 矰.삾 as the name's parse.
				Formula2 moved = adjuster.AdjustFormulaAt(drs, 0, 0, 1, false, FormulaScope.Array, drr);
				EndEvaluation();
				SetFormula(moved, true);
				adjuster.쯸(); // V1 쀉(): end
			}
		}

#if CALC_UNCALLED_READABLE
		// Uncalled; FormulaParser.EvalStack and Formula2.Resolve are the readable copy's.
		internal void Resolve(ref FormulaParser.EvalStack stack)
		{
			if (drr != null && this.BeginEvaluation())
			{
				drr.Resolve(ref stack);
				EndEvaluation();
			}
		}
#endif

		#endregion

		#region Formula text

		internal void GetFormulaText(SpreadsheetGear.ReferenceStyle style, bool absolute, ref EscapedNameBuffer text)
		{
			if (this.GetFormula() != null)
			{
				text.SetLength(0);
				text.Append('=');
				Workbook context = this.GetPool().GetWorkbook();
				Worksheet sheet;
				if (IsLocal)
					sheet = drs;
				else if (absolute)
					sheet = this.GetWorkbook().GetSheet(0);
				else
					sheet = (this.GetWorkbook().ActiveSheet as Worksheet);
				int row = 0;
				int column = 0;
				if (!absolute)
					GetOrigin(out row, out column);
				// Written as a cell's formula is (CalcEngine.WriteFormula); the readable copy also set a
				// print flag here so that names print their references sheet-qualified.
				CalcEngine engine = this.GetContext();
				engine.WriteFormula(ref engine.GetFrame().state, sheet, row, column, this.GetFormula(), style, ref text);
				return;
			}
			text.SetLength(0);
		}

		internal void GetKey(out TextCursor result)
		{
			result = new TextCursor(this.GetCulture(), drq);
		}

		#endregion

		#region Set

		internal void Initialize(EscapedNameBuffer text, Worksheet sheet, Formula2 expression, bool visible, bool updateBuiltIn, string comment, int group)
		{
			drq.Assign(ref text);
			Set(sheet, expression, visible, updateBuiltIn, comment, group);
		}

		internal void SetFunctionAndProcedure()
		{
			IsFunction = true;
			IsProcedure = true;
		}

		internal void Initialize(ref TextCursor source, Worksheet sheet, bool visible, bool updateBuiltIn, string comment, int group)
		{
			source.CopyTo(ref drq);
			Set(sheet, null, visible, updateBuiltIn, comment, group);
		}

		internal void Set(Worksheet sheet, Formula2 expression, bool visible, bool updateBuiltIn, string comment, int group)
		{
			drs = sheet;
			IsLocal = sheet != null;
			IsShown = visible;
			drn = comment;
			drp = (byte)group;
			if (updateBuiltIn)
				this.UpdateBuiltIn();
			SetFormula(expression, false);
			this.Rehash();
		}

		private void UpdateBuiltIn()
		{
			int index = this.FindBuiltInIndex();
			SetBuiltInIndex(this.FindBuiltInIndex());
			if (index >= 0)
			{
				dro |= Flags.BuiltIn;
				drq.Assign(ref this.GetWorkbook().GetWorkbookSetCulture().BuiltInNames[index]);
				return;
			}
			dro &= ~Flags.BuiltIn;
		}

		#endregion

		/// <summary>Whether the name's formula is a range on the sheet that is the area (IRange.Name).</summary>
		internal bool RefersToArea(Worksheet sheet, ref GridRect area)
		{
			GridRect range = default(GridRect);
			return drr != null && drr.TryGetRange(sheet, ref range) && range.IsSameAs(area);
		}

		private int FindBuiltInIndex()
		{
			// The readable copy asks a built-in table (BuiltInTable().IndexOf, declared nowhere): the
			// culture's built-in names, compared ignoring case as names are.
			WorkbookCulture culture = this.GetWorkbook().GetWorkbookSetCulture();
			EscapedNameBuffer[] names = culture.BuiltInNames;
			for (int i = 0; i < names.Length; i++)
			{
				if (culture.NameBuffersEqual(ref names[i], ref drq))
					return i;
			}
			return -1;
		}

		internal SpreadsheetGear.IRange GetRange(Worksheet sheet)
		{
			if (drr != null)
			{
				CalcEngine parser = this.GetContext();
				int row, column;
				GetOrigin(out row, out column);
				// The name's formula is evaluated; only a reference gives a range (a union the areas
				// of its operands).
				return Worksheet.ToRange(parser, sheet, drr, row, column);
			}
			return null;
		}

		#region Loading/saving

		private DefinedName Load(XmlPartReader reader)
		{
			drq.SetLength(0);
			drn = null;
			dro = Flags.Visible;
			// The attributes that Save writes (the readable copy's LoadHandler); the other
			// attributes of <definedName> are not kept.
			reader.ForEachAttribute(new SimpleCallback(delegate
			{
				switch (reader.CurrentLocalName())
				{
				case "name":
					drq = new EscapedNameBuffer(reader.GetValue());
					break;
				case "comment":
					drn = reader.GetValue();
					break;
				case "localSheetId":
					drs = this.GetWorkbook().GetSheet(reader.ReadInt());
					IsLocal = drs != null;
					break;
				case "hidden":
					if (reader.ReadBoolean())
						dro &= ~Flags.Visible;
					break;
				case "function":
					if (reader.ReadBoolean())
						dro |= Flags.Function;
					break;
				case "vbProcedure":
					if (reader.ReadBoolean())
						dro |= Flags.Procedure;
					break;
				case "publishToServer":
					if (reader.ReadBoolean())
						dro |= Flags.PublishToServer;
					break;
				case "workbookParameter":
					if (reader.ReadBoolean())
						dro |= Flags.WorkbookParameter;
					break;
				case "functionGroupId":
					drp = (byte)reader.ReadInt();
					break;
				case "customMenu":
				case "description":
				case "help":
				case "statusBar":
				case "shortcutKey":
				case "xlm":
					break;
				default:
					reader.CheckAttribute();
					break;
				}
			}));
			this.Rehash();
			DefinedName result = this.GetPool()[this];
			if (result == null)
				result = this;
			else
			{
				uint references = result.DetachReferences();
				result.drm = drm;
				result.drn = drn;
				result.dro = dro;
				result.drp = drp;
				result.drq = drq;
				result.drs = drs;
				result.RestoreReferences(references);
			}
			Workbook context = this.GetWorkbook();
			context.workbookSet.formulaBuffer.SetText(reader.ReadText());
			if (context.workbookSet.formulaBuffer.Length() != 0)
			{
				result.AddReference();
				try
				{
					result.SetFormula(context.workbookSet.formulaBuffer, this.GetCulture(), true, SpreadsheetGear.ReferenceStyle.A1);
				}
				finally
				{
					result.Release();
				}
			}
			return result;
		}

		internal void Save(XmlPartWriter writer)
		{
			Flags flags = dro;
			Workbook context = this.GetWorkbook();
			writer.WriteStartElement("definedName");
			EscapedNameBuffer text;
			if ((flags & Flags.BuiltIn) != 0)
			{
				context.workbookSet.formulaBuffer.SetText("");
				context.workbookSet.formulaBuffer.AppendText(ref drq);
				text = context.workbookSet.formulaBuffer;
			}
			else
				text = drq;
			writer.WriteTextAttribute("name", ref text);
			if (drn != null)
				writer.WriteAttribute("comment", drn);
			if (IsLocal)
				writer.WriteIntAttribute("localSheetId", drs.Index);
			if ((flags & Flags.Visible) == 0)
				writer.WriteBoolAttribute("hidden", true);
			if ((flags & Flags.PublishToServer) != 0)
				writer.WriteBoolAttribute("publishToServer", true);
			if ((flags & Flags.WorkbookParameter) != 0)
				writer.WriteBoolAttribute("workbookParameter", true);
			if (this.GetFormula() != null)
			{
				GetFormulaText(SpreadsheetGear.ReferenceStyle.A1, true, ref context.workbookSet.formulaBuffer);
				writer.WriteContent(ref context.workbookSet.formulaBuffer, 1, context.workbookSet.formulaBuffer.Length() - 1);
			}
			writer.WriteEndElement();
		}

		#endregion

		internal override void Reset()
		{
			this.GetPool().ClearSorted();
			drq = EscapedNameBuffer.EmptyValue;
			drs = null;
			IsLocal = false;
			if (drr != null)
			{
				drr.ReleaseUse(this.GetContext());
				drr = null;
			}
		}

		private void GetOrigin(out int row, out int column)
		{
			(this.GetWorkbook().ActiveSheet as Worksheet).GetActiveCell(out row, out column);
		}

		internal void SetFormula(EscapedNameBuffer text, WorkbookCulture strings, bool absolute, SpreadsheetGear.ReferenceStyle style)
		{
			Workbook context = this.GetPool().GetWorkbook();
			try
			{
				TextCursor source = new TextCursor(strings, text);
				CalcEngine parser = this.GetContext();
				if (absolute || source.Skip('='))
				{
					Worksheet sheet = drs;
					if (sheet == null)
						sheet = absolute ? this.GetWorkbook().GetSheet(0) : (this.GetWorkbook().ActiveSheet as Worksheet);
					int row = 0;
					int column = 0;
					if (!absolute)
						GetOrigin(out row, out column);
					// Names parse as cell formulas do (ExecState.Suspended: the list separator is the union
					// operator outside function arguments); the readable copy's target kind Name has no V1 value.
					Formula2 expression = parser.Parse(ref source, sheet, row, column, FormulaScope.Array, style, drs, CalcEngine.FormulaParser.ExecState.Suspended, false, true, false, false);
					if (expression != null)
					{
						SetFormula(expression, !absolute);
						return;
					}
				}
				else
				{
					SetFormula(ParseConstant(ref source, parser), true);
					return;
				}
				throw new ArgumentException(string.Format("Invalid defined name '{0}' formula: \"{1}\".", drq.ToString(), text.ToString()));
			}
			finally
			{
				this.GetContext().EndParse();
			}
		}

		/// <summary>
		/// A name's formula given without '=' is a constant (the readable copy's ParseValue and
		/// CreateConstant, declared nowhere): a number or a logical when the whole text is one, else
		/// the text itself.
		/// </summary>
		private Formula2 ParseConstant(ref TextCursor source, CalcEngine engine)
		{
			int start = source.Position;
			double number = 0.0;
			source.SkipSpaces();
			if (source.ParseNumber(ref number, false, false) != TextCursor.NumberFlags.Invalid && source.IsAtEndAfterSpaces())
				return engine.GetNumberValue(number);
			source.Position = start;
			source.SkipSpaces();
			bool logical;
			if (source.TryParseBoolean(out logical) && source.IsAtEndAfterSpaces())
				return engine.GetBoolValue(logical);
			source.Position = start;
			return engine.CreateText(ref source, this.GetWorkbook());
		}

		/// <summary>
		/// Gives the name another formula (null: none). As ChartSeries.ChangeFormula: the new
		/// formula takes its use (啋) before the old one is released (堟); the first formula also
		/// makes the name hold itself (AddReference), losing it lets go (Release). The readable copy
		/// also unregisters the name from the workbook and asks the old formula what changed
		/// (Activate, Engine.ChangeKind): no build declares them, so a change of a volatile formula
		/// (either side) marks the engine dirty. Notify then marks each sheet's chain, where the
		/// formulas that use the name wait (쐲's dependency check), and calculates what is pending
		/// (CalculatePending: formulas entered since the last calculation join the root chain first),
		/// but not while a move of cells sets its moved formulas (isMoving; 丹.쀉).
		/// </summary>
		internal void SetFormula(Formula2 expression, bool notify)
		{
			if (drr != expression)
			{
				CalcEngine parser = this.GetContext();
				bool wasVolatile = false;
				if (drr == null)
				{
					drr = expression;
					if (this.GetReferenceCount() != 0u)
						expression.AddUse();
					this.AddReference();
					this.GetPool().ClearSorted();
				}
				else
				{
					wasVolatile = drr.IsVolatile();
					if (expression != null)
					{
						expression.AddUse();
						drr.ReleaseUse(parser);
						drr = expression;
					}
					else
					{
						drr.ReleaseUse(parser);
						drr = null;
						this.Release();
						this.GetPool().ClearSorted();
					}
				}
				if (notify)
				{
					if (wasVolatile || (drr != null && drr.IsVolatile()))
						parser.MarkDirty();
					for (int i = 0; i < this.GetWorkbook().GetSheetCountInternal(); i++)
						this.GetWorkbook().GetSheet(i).Primary.Invalidate(true);
					if (!parser.isMoving)
						parser.CalculatePending(false);
				}
			}
		}

		internal bool BeginEvaluation()
		{
			if (drt == -1)
			{
				drt = 0;
				return true;
			}
			return false;
		}

		internal void Relink()
		{
			if (drr != null && drr.DependsOnContext())
				drr.Rebind(this.GetContext());
		}

		internal void Save(BiffRecordStream stream)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.Name);
			ushort options = 0;
			if (!IsShown)
				options = 1;
			if (IsFunction)
				options |= 2;
			if (IsProcedure)
				options |= 8;
			if (drp < 64)
				options |= (ushort)(drp << 6);
			EscapedNameBuffer text = drq;
			int length;
			int encoding;
			FormulaTokens.TokenWriter tokens;
			FormulaTokens.TokenWriter extra;
			if (this.IsBuiltIn())
			{
				options |= 32;
				int index = this.BuiltInIndex();
				if (index >= 0)
				{
					text = new EscapedNameBuffer(1);
					text.Append((char)index);
				}
			}
			stream.WriteUInt16(options);
			stream.WriteByte(0);
			length = text.Length();
			encoding = text.IsCompressible() ? 0 : 1;
			stream.WriteByte(length);
			tokens = default(FormulaTokens.TokenWriter);
			extra = default(FormulaTokens.TokenWriter);
			if (drr != null)
			{
				stream.Document.calcEngine.Compile(drr, false, false, out tokens, out extra);
				stream.WriteUInt16(tokens.GetLength());
			}
			else
				stream.WriteUInt16(0);
			stream.WriteUInt16(0);
			stream.WriteUInt16(drs == null ? 0 : drs.Index + 1);
			stream.WriteByte(0);
			stream.WriteByte(0);
			stream.WriteByte(0);
			stream.WriteByte(0);
			stream.WriteByte(encoding);
			stream.WriteStringChars(ref text, length, encoding);
			if (tokens.GetLength() != 0)
			{
				stream.Write(tokens.GetBuffer(), 0, tokens.GetLength());
				if (extra.GetLength() != 0)
					stream.Write(extra.GetBuffer(), 0, extra.GetLength());
			}
			stream.EndRecord();
		}

		#region Flag properties

		internal bool IsBuiltIn()
		{
			return (dro & Flags.BuiltIn) != 0;
		}

		/// <summary>The index of the built-in name (Print_Area, ...) this name is; -1 for none.</summary>
		internal int BuiltInIndex()
		{
			return builtInIndex;
		}

		internal void SetBuiltInIndex(int index)
		{
			builtInIndex = index;
		}

		/// <summary>
		/// The order of the sorted names: names with a formula come before those without (EnsureSorted
		/// counts names up to the first without one), then by name ignoring case, then workbook-level
		/// names before the names of each sheet in sheet order.
		/// </summary>
		internal int CompareTo(DefinedName other)
		{
			if ((drr == null) != (other.drr == null))
				return drr == null ? 1 : -1;
			int result = this.GetCulture().Compare(drq.GetChars(), 1, drq.GetLength(), other.drq.GetChars(), 1, other.drq.GetLength());
			if (result != 0)
				return result;
			return (drs == null ? -1 : drs.Index) - (other.drs == null ? -1 : other.drs.Index);
		}

		/// <summary>The place of the name among the workbook's sorted names.</summary>
		internal void SetSortIndex(int index)
		{
			sortIndex = index;
		}

		private bool Marked
		{
			get { return (dro & Flags.Marked) != 0; }
			set
			{
				if (value)
					dro |= Flags.Marked;
				else
					dro &= ~Flags.Marked;
			}
		}

		internal bool IsShown
		{
			get { return (dro & Flags.Visible) != 0; }
			set
			{
				if (value)
					dro |= Flags.Visible;
				else
					dro &= ~Flags.Visible;
			}
		}

		private bool IsProcedure
		{
			get { return (dro & Flags.Procedure) != 0; }
			set
			{
				if (value)
					dro |= Flags.Procedure;
				else
					dro &= ~Flags.Procedure;
			}
		}

		/// <summary>The function-name flag (a macro or add-in function name), for the copy context.</summary>
		internal bool IsFunctionName()
		{
			return IsFunction;
		}

		private bool IsFunction
		{
			get { return (dro & Flags.Function) != 0; }
			set
			{
				if (value)
					dro |= Flags.Function;
				else
					dro &= ~Flags.Function;
			}
		}

		private bool IsLocal
		{
			get { return (dro & Flags.Local) != 0; }
			set
			{
				if (value)
					dro |= Flags.Local;
				else
					dro &= ~Flags.Local;
			}
		}

		#endregion

		void IFormulaOwner.ReplaceFormula(CalcEngine engine, Formula2 expression)
		{
			if (this.GetReferenceCount() != 0u)
				SetFormula(expression, true);
		}

		bool IBaseEquatable<DefinedName>.BaseEquals(DefinedName other)
		{
			return this.GetCulture().NameBuffersEqual(ref drq, ref other.drq) && drs == other.drs;
		}

		#region class CellReferenceState

		internal sealed partial class CellReferenceState : SharedItem<DefinedName, CellReferenceState>.Pool, SpreadsheetGear.INames, IEnumerable, IComparer<DefinedName>
		{
			private bool hasSheetViews;
			private DefinedName[] sorted;
			private int sortedCount;

			#region INames interface

			SpreadsheetGear.IName SpreadsheetGear.INames.this[int index]
			{
				get
				{
					this.EnsureWorkbookOpen();
					EnsureSorted();
					if (index >= 0 && index < sortedCount)
						return sorted[index];
					throw new IndexOutOfRangeException();
				}
			}

			SpreadsheetGear.IName SpreadsheetGear.INames.this[string name]
			{
				get
				{
					this.EnsureWorkbookOpen();
					this.GetWorkbookSet().addressBuffer.SetText(name);
					return this[this.GetWorkbookSet().addressBuffer, null];
				}
			}

			int SpreadsheetGear.INames.Count
			{
				get
				{
					this.EnsureWorkbookOpen();
					EnsureSorted();
					return sortedCount;
				}
			}

			SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula)
			{
				this.EnsureWorkbookOpen();
				DefinedName defined = Define(name, formula, this.GetWorkbookSet().GetReferenceStyle(), null);
				this.GetWorkbook().NotifyEdited(WorkbookChangeKind.뽔);
				return defined;
			}

			SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula, SpreadsheetGear.ReferenceStyle referenceStyle)
			{
				this.EnsureWorkbookOpen();
				DefinedName defined = Define(name, formula, referenceStyle, null);
				this.GetWorkbook().NotifyEdited(WorkbookChangeKind.뽔);
				return defined;
			}

			bool SpreadsheetGear.INames.Contains(SpreadsheetGear.IName name)
			{
				this.EnsureWorkbookOpen();
				if (name != null)
				{
					DefinedName item = (DefinedName)name;
					if (item.GetReferenceCount() != 0u && item.GetPool() == this)
						return true;
				}
				return false;
			}

			public IEnumerator GetEnumerator()
			{
				this.EnsureWorkbookOpen();
				EnsureSorted();
				DefinedName[] names = sorted;
				if (sortedCount != names.Length)
				{
					names = new DefinedName[sortedCount];
					ArrayUtil.Copy(sorted, names, sortedCount);
				}
				return names.GetEnumerator();
			}

			#endregion

			internal CellReferenceState(Workbook workbook)
				: base(workbook, 3)
			{
			}

			internal DefinedName this[EscapedNameBuffer text, Worksheet scope]
			{
				get
				{
					Worksheet sheet;
					TextCursor key;
					if (TryParseName(ref text, out sheet, out key, this.GetWorkbookSet().GetReferenceStyle()))
					{
						if (sheet != null)
						{
							if (scope != null && sheet != scope)
								return null;
						}
						else
							sheet = scope;
						return Find(ref key, sheet, false);
					}
					return null;
				}
			}

			internal DefinedName Define(string name, string formula, SpreadsheetGear.ReferenceStyle style, Worksheet scope)
			{
				if (name == null || formula == null)
					throw new ArgumentNullException();
				Workbook context = this.GetWorkbook();
				context.workbookSet.addressBuffer.SetText(name);
				Worksheet sheet;
				TextCursor key;
				while (TryParseName(ref context.workbookSet.addressBuffer, out sheet, out key, style))
				{
					if (sheet != null)
					{
						if (scope != null && sheet != scope)
							break;
					}
					else
						sheet = scope;

					DefinedName defined = null;
					if (sheet == null)
						defined = Find(ref key, (this.GetWorkbook().ActiveSheet as Worksheet), false);
					if (defined == null)
						defined = Find(ref key, sheet, false);
					if (defined == null)
					{
						defined = this.TakeSpare();
						defined.Initialize(ref key, sheet, true, true, null, 0);
					}
					context.workbookSet.formulaBuffer.SetText(formula);
					defined.AddReference();
					try
					{
						defined.SetFormula(context.workbookSet.formulaBuffer, this.GetCulture(), false, style);
					}
					finally
					{
						defined.Release();
					}
					return defined;
				}
				throw new ArgumentException("Illegal defined name.");
			}

#if CALC_UNCALLED_READABLE
			// Uncalled (Worksheet.FormatRuns.cs's InvalidateRange is a cell column's); DirtyRange is declared nowhere.
			internal void InvalidateRange(int first, int last)
			{
				DirtyRange range = new DirtyRange();
				range.First = first;
				range.Last = last;
				ForEachUnordered(new Action<另>(range.Apply));
			}
#endif

			#region Sorting

			internal void EnsureSorted()
			{
				if (sorted == null)
				{
					DefinedName[] names = this.ValuesUnordered;
					sorted = names;
					if (names.Length > 1)
						SortHelper.Sort(names, 0, names.Length, this, true);
					sortedCount = 0;
					while (sortedCount < names.Length)
					{
						DefinedName name = names[sortedCount];
						name.SetSortIndex(sortedCount);
						if (name.GetFormula() == null)
						{
							int index = sortedCount;
							while (++index < names.Length)
								names[index].SetSortIndex(index);
							return;
						}
						sortedCount++;
					}
				}
			}

			internal DefinedName[] GetSorted()
			{
				EnsureSorted();
				return sorted;
			}

			internal void 뽔(PooledList<DefinedName, CellReferenceState> list)
			{
				DefinedName previous = null;
				sortedCount = 0;
				int count = list.Count;
				if (count == this.Count)
				{
					for (int index = 0; index < count; index++)
					{
						DefinedName name = list[index];
						if (name.GetReferenceCount() == 0u || previous != null && previous.CompareTo(name) > 0)
							return;
						if (name.GetFormula() != null)
							sortedCount++;
						name.SetSortIndex(index);
						previous = name;
					}
					sorted = list.ToArray();
				}
			}

			internal void ClearSorted()
			{
				if (sorted != null)
				{
					sorted = null;
					if (hasSheetViews)
					{
						for (int count = this.GetWorkbook().GetSheetCountInternal(), index = 0; index < count; index++)
						{
							NameStore view = this.GetWorkbook().GetSheet(index).chartLink;
							if (view != null)
								view.Clear();
						}
					}
				}
			}

			int IComparer<DefinedName>.Compare(DefinedName x, DefinedName y)
			{
				return x.CompareTo(y);
			}

			#endregion

			internal void ResetAll()
			{
				// The readable copy drops every name's cached binding here (its Cached helper, declared
				// nowhere); V1 names keep no binding apart from their formula, so only the sorted list goes.
				ClearSorted();
			}

			internal void UpdateAll()
			{
				// Binds again every name whose formula depends on where it is used (另.Relink), as
				// CalcEngine.EnsureUpToDate asks under isRebinding.
				ForEachUnordered(name => name.Relink());
			}

			#region Copying between sheets

			private void CopyName(Worksheet source, DefinedName name, Worksheet target, CopyContext copier)
			{
				if (name.GetShared() == null)
				{
					DefinedName copy = Find(name.GetNameText(), target, false);
					if (copy == null)
					{
						copy = this.TakeSpare();
						copy.Initialize(name.GetNameText(), target, null, name.IsShown, false, null, 0);
						DefinedName.Flags copied = ~(DefinedName.Flags.Marked | DefinedName.Flags.Local);
						copy.dro = (copy.dro & ~copied) | (name.dro & copied);
						copy.drm = name.drm;
						copier.쬱();
						// Held while the formula is set, as Define and the readers do, so the copy takes
						// its formula's use (啋) before the copier's parse lets its 3-D references go.
						copy.AddReference();
						copy.SetFormula(copier.CopyFormula(name.GetFormula(), 0, 0, 0, 0, FormulaScope.Array, target, false), false);
						copy.Release();
						copier.쯸();
					}
					name.SetShared(copy);
					// The readable copy steps the copier's progress here (GetProgress().Step()); V1's
					// sheet copier (䶄) keeps no progress.
				}
			}

			private bool AppliesTo(DefinedName name, Worksheet sheet)
			{
				Formula2 formula = name.GetFormula();
				// A workbook name goes with the sheet when its formula is a range on it (the readable
				// copy's Formula2.RefersTo, declared nowhere; V1's TryGetRange tells it for a range).
				GridRect area = default(GridRect);
				return formula != null && (name.drs == sheet || name.drs == null && formula.TryGetRange(sheet, ref area));
			}

			internal void CopySheetNames(Worksheet source, Worksheet target, CopyContext copier)
			{
				if (source.ckd == target.ckd)
				{
					// Names of the same workbook are collected first: copying adds to the pool being walked.
					List<DefinedName> pending = new List<DefinedName>();
					source.ckd.GetDefinedNamesInternal().ForEachUnordered(name => { if (AppliesTo(name, source)) pending.Add(name); });
					for (int index = 0; index < pending.Count; index++)
						CopyName(source, pending[index], target, copier);
					return;
				}
				source.ckd.GetDefinedNamesInternal().ForEachUnordered(name => { if (AppliesTo(name, source)) CopyName(source, name, target, copier); });
			}

			#endregion

			#region Lookup and creation

			internal DefinedName Find(ref TextCursor key, Worksheet sheet, bool requireFormula)
			{
				DefinedName result;
				DefinedName probe = this.TakeSpare();
				key.CopyTo(ref probe.drq);
				probe.drs = sheet;
				probe.IsLocal = sheet != null;
				result = this[probe];
				if ((result != null && result.GetFormula() == null) & requireFormula)
					result = null;
				this.ReturnSpare(probe);
				return result;
			}

			internal DefinedName Find(EscapedNameBuffer text, Worksheet sheet, bool requireFormula)
			{
				DefinedName probe = this.TakeSpare();
				EscapedNameBuffer saved = probe.drq;
				probe.drq = text;
				probe.drs = sheet;
				probe.IsLocal = sheet != null;
				DefinedName result = this[probe];
				if ((result != null && result.GetFormula() == null) & requireFormula)
					result = null;
				probe.drq = saved;
				this.ReturnSpare(probe);
				return result;
			}

			internal void Adjust(FormulaAdjuster adjuster)
			{
				ForEachUnordered(name => name.Adjust(adjuster));
			}

			internal NameStore CreateNameStore(Worksheet sheet)
			{
				return new NameStore(sheet);
			}

			internal void GetSheetNames(Worksheet sheet, out DefinedName[] names)
			{
				EnsureSorted();
				int count = 0;
				DefinedName[] result;
				for (int index = 0; index < sortedCount; index++)
				{
					if (sorted[index].drs == sheet)
						count++;
				}
				result = new DefinedName[count];
				count = 0;
				for (int index = 0; index < sortedCount; index++)
				{
					DefinedName name = sorted[index];
					if (name.drs == sheet)
						result[count++] = name;
				}
				names = result;
			}

			internal DefinedName Create(EscapedNameBuffer text, Worksheet sheet, bool updateBuiltIn)
			{
				DefinedName name = this.TakeSpare();
				name.Initialize(text, sheet, null, true, updateBuiltIn, null, 0);
				return name;
			}

			internal DefinedName CreateName(TextCursor key, Worksheet sheet, bool updateBuiltIn)
			{
				DefinedName name = this.TakeSpare();
				name.Initialize(ref key, sheet, true, updateBuiltIn, null, 0);
				return name;
			}

			internal DefinedName GetOrCreateAt(PooledList<DefinedName, CellReferenceState> list, int index, bool create)
			{
				if (index >= 0)
				{
					if (index < list.Count)
						return list[index];
					if (create)
					{
						while (index >= list.Count)
						{
							DefinedName name = this.CreateItem();
							name.SetSortIndex(list.Count);
							list.Add(name);
						}
						return list[index];
					}
				}
				this.GetWorkbookSet().ThrowCorruptStream();
				return null;
			}

			internal override DefinedName CreateItem()
			{
				return new DefinedName(this);
			}

			internal bool TryParseName(ref EscapedNameBuffer text, out Worksheet sheet, out TextCursor key, SpreadsheetGear.ReferenceStyle style)
			{
				sheet = null;
				key = new TextCursor(this.GetCulture(), text);
				// The readable copy's NameTokenizer is V1's ParsedReference (the formula parser's
				// reference reader): a plain name gives the Name code (횩), a name after a sheet prefix
				// NameX (Ớ); Name is the name's text, FindWorksheet the prefix's sheet.
				ParsedReference tokenizer = default(ParsedReference);
				FormulaCore.FormulaTokens.FormulaTokenCode kind = tokenizer.Parse(this.GetWorkbook(), ref key, 0, 0, style, false);
				if (key.AtEnd)
				{
					key = tokenizer.Name;
					if (key.LooksLikeName(this.GetWorkbookSet()))
					{
						switch (kind)
						{
							case FormulaCore.FormulaTokens.FormulaTokenCode.Name:
								sheet = tokenizer.FindWorksheet(this.GetWorkbook());
								return true;
							case FormulaCore.FormulaTokens.FormulaTokenCode.Ớ:
								sheet = tokenizer.FindWorksheet(this.GetWorkbook());
								return sheet != null;
						}
					}
				}
				return false;
			}

			#endregion

			#region Loading/saving

			internal void Load(XmlPartReader reader)
			{
				// The readable copy's LoadScope: each <definedName> is read into a spare name; once
				// all are read, the formulas that depend on their context (a name used before it is
				// defined) bind again.
				bool hasFormulas = false;
				reader.ReadChildren(new SimpleCallback(delegate
				{
					if (reader.LocalName() == "definedName")
					{
						hasFormulas |= this.TakeSpare().Load(reader).GetFormula() != null;
						return;
					}
					reader.SkipIgnorable();
				}));
				if (hasFormulas)
				{
					CalcEngine parser = this.GetContext();
					parser.isRebinding = true;
					this.ForEachOrdered(delegate(DefinedName name)
					{
						Formula2 formula = name.GetFormula();
						if (formula != null && formula.DependsOnContext())
							formula.Rebind(parser);
					});
					parser.isRebinding = false;
				}
			}

			internal void Save(XmlPartWriter writer)
			{
				if (this.Count != 0)
				{
					EnsureSorted();
					DefinedName[] names = sorted;
					if (names.Length != 0 && names[0].GetFormula() != null)
					{
						writer.WriteStartElement("definedNames");
						for (int index = 0; index < names.Length; index++)
						{
							if (names[index].GetFormula() == null)
								break;
							names[index].Save(writer);
						}
						writer.WriteEndElement();
					}
				}
			}

			/// <summary>
			/// A Name record of the binary globals (坪.ReadBiffGlobals): the name at the stream's next
			/// place in its name list (the place a Name token's index names), read while the stream's
			/// rebinding waits (IsDirty); a name used before this record marks the stream for
			/// rebinding (IsStreaming) at its next formula.
			/// </summary>
			internal void Read(BiffRecordStream stream)
			{
				stream.IsDirty = true;
				int options = stream.ReadUInt16();
				stream.ReadByte();
				int length = stream.ReadByte();
				int formulaLength = stream.ReadUInt16();
				stream.Skip(2);
				int sheetIndex = stream.ReadUInt16() - 1;
				Worksheet sheet = sheetIndex >= 0 ? stream.Workbook.GetSheet(sheetIndex) : null;
				stream.ReadByte();
				int descriptionLength = stream.ReadByte();
				int helpTopicLength = stream.ReadByte();
				stream.ReadByte();
				int encoding = stream.ReadByte();
				DefinedName name = GetOrCreateAt(stream.Cache.CellReferenceList, stream.BlockLength, true);
				uint references = name.DetachReferences();
				stream.ReadStringChars(length, encoding, ref name.drq);
				TextCursor key;
				CellAddress reference;
				bool visible;
				if (length == 1)
				{
					WorkbookCulture culture = this.GetWorkbook().GetWorkbookSetCulture();
					culture.ExpandBuiltInName(ref name.drq);
					int index = culture.IndexOfBuiltInName(ref name.drq);
					if (index >= 0)
					{
						name.SetBuiltInIndex(index);
						options |= 32;
					}
				}
				else
				{
					int index = name.FindBuiltInIndex();
					name.SetBuiltInIndex(index);
					if (index >= 0)
						options |= 32;
				}
				key = new TextCursor(this.GetCulture(), name.drq);
				if (key.TryParseCell(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1))
					name.drq.SetChar(0, '_');
				visible = (options & 1) == 0;
				name.Set(sheet, null, visible, false, null, name.drp);
				if ((options & 2) != 0)
					name.IsFunction = true;
				if ((options & 8) != 0)
					name.IsProcedure = true;
				if ((options & 32) != 0)
					name.dro |= DefinedName.Flags.BuiltIn;
				name.drp = (byte)((options & 4032) >> 6);
				while (this[name] != null)
				{
					name.drq.SetChar(0, '_');
					name.SetBuiltInIndex(-1);
					name.dro &= ~DefinedName.Flags.BuiltIn;
				}
				name.RestoreReferences(references);
				// Held while the formula is set, as the package reader does: a name no formula uses yet
				// would not take its formula's use (啋), so its 3-D references would let go at the
				// read's end.
				if (formulaLength != 0)
				{
					name.AddReference();
					name.SetFormula(this.GetContext().ParseFormula(formulaLength, stream, null, true, true, FormulaScope.Array, sheet, true, false, false, false), false);
					name.Release();
				}
				if (descriptionLength != 0)
					stream.ReadStringChars(descriptionLength, stream.ReadByte(), ref this.GetWorkbookSet().addressBuffer);
				if (helpTopicLength != 0)
					stream.ReadStringChars(helpTopicLength, stream.ReadByte(), ref this.GetWorkbookSet().addressBuffer);
				if (references != 0u)
					stream.IsStreaming = true;
				stream.BlockLength++;
				stream.IsDirty = false;
			}

			internal void Save(BiffRecordStream stream)
			{
				foreach (DefinedName name in GetSorted())
					name.Save(stream);
			}

			#endregion

			#region class NameStore

			internal sealed partial class NameStore : SpreadsheetGear.INames, IEnumerable
			{
				private DefinedName[] names;
				private Worksheet sheet;

				public SpreadsheetGear.IName this[int index]
				{
					get
					{
						CheckValid();
						EnsureLoaded();
						if (index >= 0 && index < names.Length)
							return names[index];
						throw new IndexOutOfRangeException();
					}
				}

				SpreadsheetGear.IName SpreadsheetGear.INames.this[string name]
				{
					get
					{
						CheckValid();
						Context().workbookSet.addressBuffer.SetText(name);
						return Owner()[Context().workbookSet.addressBuffer, sheet];
					}
				}

				public int Count
				{
					get
					{
						CheckValid();
						EnsureLoaded();
						return names.Length;
					}
				}

				SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula)
				{
					CheckValid();
					DefinedName defined = Owner().Define(name, formula, Context().workbookSet.GetReferenceStyle(), sheet);
					Owner().GetWorkbook().NotifyEdited(WorkbookChangeKind.뽔);
					return defined;
				}

				SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula, SpreadsheetGear.ReferenceStyle referenceStyle)
				{
					CheckValid();
					DefinedName defined = Owner().Define(name, formula, referenceStyle, sheet);
					Owner().GetWorkbook().NotifyEdited(WorkbookChangeKind.뽔);
					return defined;
				}

				bool SpreadsheetGear.INames.Contains(SpreadsheetGear.IName name)
				{
					CheckValid();
					if (name != null)
					{
						DefinedName item = (DefinedName)name;
						return item.GetRefCount() != 0u && item.drs == sheet;
					}
					return false;
				}

				public IEnumerator GetEnumerator()
				{
					CheckValid();
					EnsureLoaded();
					return names.GetEnumerator();
				}

				internal NameStore(Worksheet sheet)
				{
					this.sheet = sheet;
					Owner().hasSheetViews = true;
				}

				internal void CheckValid()
				{
					sheet.cjl();
				}

				/// <summary>The names of the sheet's workbook.</summary>
				private CellReferenceState Owner()
				{
					return sheet.ckd.GetDefinedNamesInternal();
				}

				private Workbook Context()
				{
					return sheet.ckd;
				}

				internal void EnsureLoaded()
				{
					if (names == null)
						sheet.ckd.GetDefinedNamesInternal().GetSheetNames(sheet, out names);
				}

				internal void Clear()
				{
					names = null;
				}
			}

			#endregion
		}

		#endregion
	}

	#endregion
}
