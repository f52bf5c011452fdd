/*
 * Implements worksheet function nodes that share one evaluation context: each node evaluates its
 * argument nodes (cuy, or the context slots from 檣 when called with an index) and writes a value,
 * a reference or an error into a result slot. 督 turns text into a reference by parsing an optional
 * workbook and sheet prefix, then a cell reference or a defined name. 睴 answers a fixed set of
 * information keys, 瞖 computes one period's interest share of a payment or the remainder, and 瞧
 * searches for the growth factor at which discounted cash flows sum to zero. Temporaries come from
 * context.棩 between paired 氪 and 毦 calls. 瞧 gathers its flows on the shared list context.dmk and
 * leaves its answer in context.dmt.
 */
using System;
using SpreadsheetGear;
internal partial class sg_炝 {
internal sealed partial class 睒 : 爤 {
	internal override bool 璙(int index) { return false; }
	/// <summary>
	/// Evaluates the first argument into result and up to three more into one shared temporary,
	/// each read as a number; missing ones keep 0, 0 and 1, and the argument count is passed along,
	/// so two arguments give result.査(x, 0, 1, 2). asReference picks 瑷 over 疘 for every argument.
	/// </summary>
	private void 査(ref sg_犛.wc context, 臲 result, bool asReference) {
		if (asReference) cuy[0].瑷(ref context, result);
		else cuy[0].疘(ref context, result);
		double first = 0.0, second = 0.0, third = 1.0;
		if (棩() >= 2) {
			// The temporary is reused for each later argument, so each value is copied into a
			// double before the next overwrites it.
			context.氪();
			臲 argument = context.棩();
			if (asReference) cuy[1].瑷(ref context, argument);
			else cuy[1].疘(ref context, argument);
			first = argument.棺(ref context);
			if (棩() >= 3) {
				if (asReference) cuy[2].瑷(ref context, argument);
				else cuy[2].疘(ref context, argument);
				second = argument.棺(ref context);
				// A fourth value is read only when the count is exactly 4.
				if (棩() == 4) {
					if (asReference) cuy[3].瑷(ref context, argument);
					else cuy[3].疘(ref context, argument);
					third = argument.棺(ref context);
				}
			}
			context.毦();
		}
		result.査(ref context, first, second, third, 棩());
		if (context.槗()) result.橎(ref context);
	}
}
/// <summary>
/// Reference-from-text node: 疘 and 瀄 read the text and the optional style flag and pass them to
/// ResolveText, while 瑷 evaluates through the base 査 helper.
/// </summary>
internal sealed class 督 : 爤 {
	internal 督(濢.栌 kind, sw[] arguments) : base(kind, sg_炝.燱.栌 | sg_炝.燱.栝 | sg_炝.燱.栮 | sg_炝.燱.桐 | sg_炝.燱.棩 | sg_炝.燱.棺 | sg_炝.燱.椋, arguments, 148) {}
	internal override void 疘(ref sg_犛.wc context, 臲 result) {
		bool a1Style = true;
		cuy[0].疘(ref context, result);
		result.榵(ref context);
		// The second argument picks A1 (true) or R1C1 (false) notation; true is also its default.
		if (棩() > 1) a1Style = cuy[1].甡(ref context, true);
		// Resolution runs only if context.槨() still holds after both arguments are read.
		if (context.槨()) ResolveText(ref context, result, a1Style, false);
	}
	internal override bool 璙(int index) { return false; }
	internal override void 瑷(ref sg_犛.wc context, 臲 result) {
		// The flag is computed once so that 沐 runs only when 汮 ran.
		bool suspended = context.槆() && 橰();
		if (suspended) context.汮();
		査(ref context, result, cuy);
		if (suspended) context.沐();
	}
	internal override void 瀄(ref sg_犛.wc context, int index, 瀕 result) {
		臲 argument = context.檣()[index];
		argument.榵(ref context);
		// The style flag sits in the slot right after the text, at index+1.
		bool a1Style = 棩() > 1 ? context.檣()[index+1].栿(ref context, true) : true;
		if (context.槨()) {
			// When result is the text slot itself, the text is resolved in place; otherwise it is
			// copied into a temporary first, so writing result cannot clobber text still being
			// read.
			if ((object)argument == (object)result) ResolveText(ref context, argument, a1Style, true);
			else {
				context.氪();
				臲 temporary = context.棩();
				((瀕)temporary).栝(ref argument.ctx);
				if (context.槨()) {
					ResolveText(ref context, temporary, a1Style, true);
					temporary.栌(ref context, result);
				}
				context.毦();
			}
		}
	}
	internal override sw.sy 琑(ref sg_犛.wc context, int index, 瀦 builder, bool flag=false) {
		base.琑(ref context, index, builder, false);
		context.栿(context.dmi.bty);
		context.桡();
		return sg_炝.sw.sy.査;
	}
	internal override void 璪(sg_犛 calculator) { 査(calculator, sg_炝.燱.栌 | sg_炝.燱.栝 | sg_炝.燱.栮 | sg_炝.燱.桐 | sg_炝.燱.棩 | sg_炝.燱.棺 | sg_炝.燱.椋, cuy); }
	/// <summary>
	/// Reads the sheet prefix, looks up the workbook and sheet, then parses the remainder as a
	/// range or a name; any failed step falls through to #REF! at the end.
	/// </summary>
	private static void ResolveText(ref sg_犛.wc context, 臲 result, bool a1Style, bool asReference) {
		// Resolve an optional sheet prefix, then a cell reference or a defined name.
		sg_督 workbooks = context.dmc;
		sg_炌 currentSheet = context.椭();
		sg_灻 currentBook = currentSheet.coj;
		sg_疇 buffer = workbooks.殢();
		sg_皗 empty = new sg_皗(buffer, sg_皆.dvf), reader = new sg_皗(buffer, result.ctx);
		sg_皗 sheetPart = empty;
		sg_灻 workbook;
		sg_炌 sheet;
		bool valid = true;
		// Quoted prefix: scan to the closing quote, which must be followed directly by '!';
		// reaching the end, a quote without '!', or a '!' met before the closing quote leaves
		// found false.
		if (reader.栿('\'')) {
			bool found = false;
			char current;
			do {
				reader.榤();
				if (reader.桲()) break;
				current = reader.梃();
				if (current == '\'') {
					reader.榤();
					if (reader.梃()!='!') break;
					reader.榤();
					// Built from offset 1 to two before the reader, which has just passed the
					// closing quote and '!'.
					sheetPart = new sg_皗(ref reader, 1, reader.梥()-2);
					found = true;
					break;
				}
			} while (current != '!');
			valid = found;
		} else {
			// Unquoted text: the part before the '!' found by 桲 is the prefix and reading resumes
			// after it; with no '!' the whole text is the reference or name.
			int bang = reader.桲('!');
			if (bang >= 0) {
				sheetPart = new sg_皗(ref reader, 0, bang);
				reader.栮(bang+1);
			}
		}
		workbook = null; sheet = null;
		if (valid) {
			// A given prefix must match something, so valid is cleared until a lookup succeeds;
			// with no prefix the current sheet is used.
			if (!sheetPart.桲()) {
				valid = false;
				// [book]sheet form: the bracketed part must name a known workbook and the rest a
				// sheet in it; a missing ']' or a failed lookup leaves the text invalid.
				if (sheetPart.栿('[')) {
					int start = sheetPart.梥();
					bool atEnd;
					do {
						sheetPart.榤();
						atEnd = sheetPart.桲();
					} while (!atEnd && sheetPart.梃() != ']');
					if (!atEnd) {
						sg_皗 bookName = new sg_皗(ref sheetPart, start, sheetPart.梥());
						workbook = workbooks.査(bookName);
						if (workbook != null) {
							sheetPart.榤();
							sheet = workbook.査(sheetPart);
							if (sheet != null) valid = true;
						}
					}
				} else if ((sheet = currentBook.査(sheetPart)) != null) valid = true;
				else if ((workbook = workbooks.査(sheetPart)) != null) {
					// A bare prefix is tried as a sheet of the current workbook before a workbook
					// name, which selects that workbook's sheet 0.
					sheet = workbook.栝(0);
					valid = true;
				}
			} else sheet = currentSheet;
		}
		if (valid) {
			// Names are looked up in the workbook owning the chosen sheet, which may differ from
			// the current one.
			workbook = sheet.coj;
			reader.榓();
			ReferenceStyle style = a1Style ? ReferenceStyle.A1 : ReferenceStyle.R1C1;
			sg_瘱 range;
			// A parsed range must be followed only by what 榓 skips; trailing text gives #REF! and
			// is not retried as a name.
			if (reader.査(context.棘(), context.梃(), out range, style, false, false)) {
				reader.榓();
				if (reader.桲()) {
					if (!range.桲()) result.査(sheet, range.梶(), range.栮());
					else result.査(sheet, ref range);
					return;
				}
			} else {
				// After 椾, the text is looked up as a name scoped to the sheet, then with a null
				// sheet.
				reader.椾();
				舥 name = workbook.槆().査(ref reader, sheet, true);
				if (name == null) name = workbook.槆().査(ref reader, (sg_炌)null, true);
				if (name != null) {
					sg_炝.sw expression = name.榤();
					// Only names whose expression is a 肞 or 炌 node are evaluated; any other name
					// gives #REF!.
					if ((object)expression is sg_炝.肞 || (object)expression is sg_炝.炌) {
						if (asReference) expression.瑷(ref context, result);
						else expression.疘(ref context, result);
						return;
					}
				}
			}
		}
		((瀕)result).栌(ref context, ValueError.Ref);
	}
}
/// <summary>
/// Node answering one of the twelve keys in infoTypes; each entry point fills a temporary with the
/// key text via cva.灙 and dispatches to 査.
/// </summary>
internal sealed class 睴 : 稜 {
	internal 睴(濢.栌 kind, sw argument) : base(kind, sg_炝.燱.桐 | sg_炝.燱.棩 | sg_炝.燱.棺, argument) {}
	internal override int 琀() { return 244; }
	internal override void 疘(ref sg_犛.wc context, 臲 result) {
		context.氪();
		臲 text = context.棩();
		text.欚();
		cva.灙(ref context, ref text.ctx);
		査(ref context, text.檒(), result);
		context.毦();
	}
	internal override void 瀄(ref sg_犛.wc context, int index, 瀕 result) {
		context.氪();
		臲 text = context.棩();
		text.欚();
		// Here the key already sits in the slot at index and is copied into the temporary.
		context.檣()[index].栌(ref context, ref text.ctx);
		査(ref context, context.檣()[index].檒(), result);
		context.毦();
	}
	/// <summary>
	/// When context.槗() holds, context.栮 receives the target; otherwise a value for which 樬() holds
	/// goes through target.査 and any other through context.査.
	/// </summary>
	internal override void 疩(ref sg_犛.wc context, ref sg_炌.md target) {
		context.氪();
		臲 text = context.棩();
		text.栌("");
		context.氪();
		臲 value = context.棩();
		cva.灙(ref context, ref text.ctx);
		査(ref context, text.檒(), value);
		if (!context.槗()) {
			if (value.樬()) target.査(ref context, value.檁());
			else context.査(ref target, ref value.ctx);
		} else context.栮(ref target);
		context.殳();
	}
	/// <summary>
	/// An entry's position is its case number in 査, so the order must not change.
	/// </summary>
	private static sg_皆[] infoTypes = new sg_皆[] {
		new sg_皆("directory"), new sg_皆("numfile"), new sg_皆("origin"),
		new sg_皆("osversion"), new sg_皆("recalc"), new sg_皆("release"),
		new sg_皆("system"), new sg_皆("memavail"), new sg_皆("memused"),
		new sg_皆("totmem"), new sg_皆("mode"), new sg_皆("osreturncode") };
	/// <summary>
	/// The outer loop runs at most once: it is skipped when context.槗() holds on entry, and every
	/// case returns.
	/// </summary>
	internal void 査(ref sg_犛.wc context, sg_皆 key, 瀕 result) {
		while (!context.槗()) {
			int index = infoTypes.Length;
			// Scans from the last entry down, comparing with the mode from context.樊(); with no
			// match index ends at -1 and the default case gives #VALUE!. Example: osversion stops
			// at 3.
			while (index-- > 0) {
				if (sg_皆.査(ref key, ref infoTypes[index], context.樊()) == 0) break;
			}
			switch (index) {
				case 0: // directory
					result.栌(ref context, ValueError.Value);
					return;
				case 1: // numfile
					// Adds 檒() of every workbook, counting down from 欼().
					sg_督 workbooks = context.dmc;
					int book = workbooks.欼(), sheetCount = 0;
					while (book-- > 0) sheetCount += workbooks.栌(book).檒();
					result.栌(context.梃(sheetCount));
					return;
				case 2: // origin
					result.栌("");
					return;
				case 3: // osversion
					// Both text answers come from static fields of sg_栮 and fall back to #VALUE!
					// when null.
					if (sg_栮.栝 != null) result.栌(sg_栮.栝);
					else result.栌(ref context, ValueError.Value);
					return;
				case 4: // recalc
					// A setting whose 栌 casts to 0 reads Manual; any other reads Automatic.
					result.栌(((short)context.dmc.殀().栌 == 0) ? "Manual" : "Automatic");
					return;
				case 5: // release
					result.栌(ref context, ValueError.Value);
					return;
				case 6: // system
					if (sg_栮.栮 != null) result.栌(sg_栮.栮);
					else result.栌(ref context, ValueError.Value);
					return;
				case 7: // memavail
				case 8: // memused
				case 9: // totmem
					result.栌(ref context, ValueError.NA);
					return;
				case 10: // mode
					result.栌(1.0);
					return;
				case 11: // osreturncode
					result.栌(0.0);
					return;
				default:
					result.栌(ref context, ValueError.Value);
					return;
			}
		}
	}
}
/// <summary>
/// Single-argument node whose every entry point applies context.榵 to the argument's number.
/// </summary>
internal sealed class 瞅 : 稜 {
	internal 瞅(濢.栌 kind, sw argument) : base(kind, sg_炝.燱.梃 | sg_炝.燱.棺, argument) {}
	internal override int 琀() { return 25; }
	internal override void 疘(ref sg_犛.wc context, 臲 result) { ((瀕)result).栌(context.榵(cva.玚(ref context))); }
	internal override void 燱(ref sg_犛.wc context, 臲 argument, 瀕 result) { result.栌(context.榵(argument.棺(ref context))); }
	internal override void 疩(ref sg_犛.wc context, ref sg_炌.md target) {
		target.査(ref context, context.榵(cva.玚(ref context)));
	}
	internal override double 玚(ref sg_犛.wc context) { return context.榵(cva.玚(ref context)); }
	internal override void 璈(ref sg_犛.wc context) { context.dkw.査(context.榵(cva.玚(ref context))); }
}
/// <summary>
/// Six-argument node; the last two default to 0, and every entry point reads all six in order
/// before calling 査.
/// </summary>
internal sealed class 瞖 : 爤 {
	internal 瞖(濢.栌 kind, sw[] arguments, int id) : base(kind, (sg_炝.燱.梃 | sg_炝.燱.棺), arguments, id) {}
	internal override void 疘(ref sg_犛.wc context, 臲 result) {
		((瀕)result).栌(査(ref context, cuy[0].玚(ref context), cuy[1].玚(ref context), cuy[2].玚(ref context), cuy[3].玚(ref context), 棩() > 4 ? cuy[4].玚(ref context) : 0, 棩() > 5 ? cuy[5].玚(ref context) : 0));
	}
	internal override void 瀄(ref sg_犛.wc context, int index, 瀕 result) {
		result.栌(査(ref context, context.檣()[index].棺(ref context), context.檣()[index+1].棺(ref context), context.檣()[index+2].棺(ref context), context.檣()[index+3].棺(ref context), 棩() > 4 ? context.檣()[index+4].棺(ref context) : 0, 棩() > 5 ? context.檣()[index+5].棺(ref context) : 0));
	}
	internal override void 疩(ref sg_犛.wc context, ref sg_炌.md target) {
		target.査(ref context, 査(ref context, cuy[0].玚(ref context), cuy[1].玚(ref context), cuy[2].玚(ref context), cuy[3].玚(ref context), 棩() > 4 ? cuy[4].玚(ref context) : 0, 棩() > 5 ? cuy[5].玚(ref context) : 0));
	}
	internal override double 玚(ref sg_犛.wc context) { return 査(ref context, cuy[0].玚(ref context), cuy[1].玚(ref context), cuy[2].玚(ref context), cuy[3].玚(ref context), 棩() > 4 ? cuy[4].玚(ref context) : 0, 棩() > 5 ? cuy[5].玚(ref context) : 0); }
	internal override void 璈(ref sg_犛.wc context) {
		context.dkw.査(査(ref context, cuy[0].玚(ref context), cuy[1].玚(ref context), cuy[2].玚(ref context), cuy[3].玚(ref context), 棩() > 4 ? cuy[4].玚(ref context) : 0, 棩() > 5 ? cuy[5].玚(ref context) : 0));
	}
	/// <summary>
	/// Returns 0 with #NUM! for a period outside 1..periodCount or a non-finite result; a result
	/// below the smallest normal double in magnitude comes back as 0. If context.槨() fails on entry
	/// it returns 0 without adding an error.
	/// </summary>
	internal double 査(ref sg_犛.wc context, double rate, double period, double periodCount, double presentValue, double futureValue, double type) {
		if (context.槨()) {
			if ((period >= 1) && (period <= periodCount)) {
				double interest=0, payment = sg_炝.穱.査(ref context, rate, periodCount, presentValue, futureValue, type);
				// interest stays 0 at a zero rate and, for a type other than 0, in period 1; later
				// periods of that type take payment minus the change in the 皨.査 amount from
				// period-2 to period-1.
				if (rate != 0) {
					// For type 0, interest is the 皨.査 amount after period-1 periods times rate,
					// with -presentValue in period 1. Example: rate 0.01, presentValue 1000,
					// period 1 gives -10.
					if (type == 0) interest = ((period == 1) ? -presentValue : sg_炝.皨.査(ref context, rate, period-1, payment, presentValue, type)) * rate;
					else if (period > 1) interest = payment - (sg_炝.皨.査(ref context, rate, period-2, payment, presentValue, type) - sg_炝.皨.査(ref context, rate, period-1, payment, presentValue, type));
				}
				if (context.槨()) {
					// Node id 168 returns payment minus interest; every other id returns interest.
					double value = cuz == 168 ? payment - interest : interest;
					double magnitude = System.Math.Abs(value);
					// NaN and infinities fail this test and fall through to #NUM!.
					if (magnitude <= double.MaxValue) {
						if (magnitude >= 2.2250738585072014e-308) return value;
						return 0;
					}
				}
			}
			context.栌(ValueError.Num);
		}
		return 0;
	}
}
internal sealed partial class 瞧 : 疇 {
	/// <summary>
	/// Cash-flow rate node: flows are gathered on context.dmk, Calculate trims and checks them, and
	/// tg solves for the rate, leaving it in context.dmt.
	/// </summary>
	internal 瞧(濢.栌 kind, sw[] arguments) : base(kind, arguments, 62) {}
	/// <summary>
	/// These four overrides forward numbers and 瀷 to context.dmk, the list Calculate reads.
	/// </summary>
	internal override void 瑄(ref sg_犛.wc context, double[] values, int start, int count) { context.dmk.査(values, start, count); }
	internal override void 瑕(ref sg_犛.wc context, sg_炌.md[] values, int start, int count) { context.dmk.査(values, start, count); }
	internal override void 瀦(ref sg_犛.wc context, double value) { context.dmk.栝(value); }
	internal override void 瀷(ref sg_犛.wc context) { context.dmk.桲(); }
	internal override void 疘(ref sg_犛.wc context, 臲 result) {
		cuy[0].疘(ref context, result);
		// Without a second argument the guess is 0.1.
		Calculate(ref context, result, 棩() == 2 ? cuy[1].玚(ref context) : 0.1);
		((瀕)result).栌(context.dmt);
	}
	internal override void 瀄(ref sg_犛.wc context, int index, 瀕 result) {
		臲 values = context.檣()[index];
		Calculate(ref context, values, 棩() == 2 ? context.檣()[index+1].棺(ref context) : 0.1);
		result.栌(context.dmt);
	}
	internal override void 疩(ref sg_犛.wc context, ref sg_炌.md target) {
		Calculate(ref context);
		target.棺(ref context);
	}
	internal override double 玚(ref sg_犛.wc context) {
		Calculate(ref context);
		return context.dmt;
	}
	internal override bool 璙(int index) { return index != 0; }
	private void Calculate(ref sg_犛.wc context) {
		context.氪();
		臲 values = context.棩();
		cuy[0].疘(ref context, values);
		Calculate(ref context, values, 棩() == 2 ? cuy[1].玚(ref context) : 0.1);
		context.毦();
	}
	/// <summary>
	/// A guess at or below -1, or any pending error, leaves context.dmt at 0. Otherwise dmk's crc
	/// and 概 are saved, this call's flows are appended after the current length, and length and
	/// both fields are restored at the end, leaving earlier entries untouched.
	/// </summary>
	private void Calculate(ref sg_犛.wc context, 臲 values, double guess) {
		if (guess <= -1) context.査(ValueError.Value);
		if (context.槗()) {
			context.dmt = 0;
			return;
		}
		context.dmk.梃();
		sw savedFunction = context.dmk.crc;
		漸.sa savedState = context.dmk.概;
		context.dmk.概 = sg_炝.漸.sa.査;
		context.dmk.crc = this;
		int start = context.dmk.椋();
		int rows = 1, columns = 1;
		values.査(ref rows, ref columns);
		// One row or column goes through values.桡 with this node as dmk.crc; a grid is read cell
		// by cell, keeping only cells where 樬() holds.
		if (rows == 1 || columns == 1) values.桡(ref context);
		else {
			context.氪();
			臲 cell = context.棩();
			// Cells are taken row by row, left to right.
			for (int row = 0; row < rows; row++) {
				for (int column = 0; column < columns; column++) {
					values.査(ref context, row, column, (瀕)cell);
					if (cell.樬()) context.dmk.栝(cell.ctw);
				}
			}
			context.毦();
		}
		// Drop trailing zero cash flows.
		while (context.dmk.椋() > start && context.dmk.棺()[context.dmk.椋() - 1] == 0) context.dmk.梔(context.dmk.椋() - 1);
		// One pass finds the largest magnitude, whether both signs occur, and first, the index of
		// the first non-zero flow. Example: 0, 0, -100, 60, 60 gives first = start+2 and largest
		// 100.
		bool hasPositive = false, hasNegative = false;
		double largest = 0;
		int first = start;
		for (int i = start; i < context.dmk.椋(); i++) {
			double value = context.dmk.棺()[i];
			if (value > 0) {
				if (value > largest) largest = value;
				hasPositive = true;
			} else if (value < 0) {
				if (-value > largest) largest = -value;
				hasNegative = true;
			} else if (!(hasPositive | hasNegative)) first++;
		}
		// A rate needs at least one positive and one negative flow; the error set here makes tg.査
		// skip its loop with context.dmt at 0.
		if (!(hasNegative & hasPositive)) context.査(!values.橎() || values.樬() ? ValueError.Num : ValueError.Value);
		tg.査(ref context, guess, first, false, 0, 0, largest);
		// Truncating to start drops this call's flows before the saved fields are restored.
		context.dmk.梔(start);
		context.dmk.概 = savedState;
		context.dmk.crc = savedFunction;
	}
	/// <summary>
	/// Solver state, with rates as growth factors 1 + r: cvr and cvs bound the rate, 栮 is the
	/// centre, 栿 the current step and 桐 the first, 桡 the sign at the centre, 棇 and 棘 the upward and
	/// downward brackets, 梔 the step count, 梥 whether the lower bound was used.
	/// </summary>
	internal struct tg {
		internal double cvr, cvs;
		internal double 栝, 栮, 栿, 桐, 桡;
		internal int 桲, 梃, 梔;
		internal bool 梥, 梶;
		internal th 棇, 棘;
		/// <summary>
		/// MinimumRate is 2^-52 and MantissaLimit 2^52; RateBounds takes their n-th roots.
		/// </summary>
		private const double MinimumRate = 2.220446049250313E-16, MantissaLimit = 4503599627370496.0, MaximumRate = 10000000;
		/// <summary>
		/// Tries the caller's guess, then 0.1 once; a guess of 0 skips Solve and goes straight to
		/// 0.1. Example: guess 0.1 starts at 1.1, and a solved factor 1.05 leaves 0.05. A result
		/// below the smallest normal double is stored as 0.
		/// </summary>
		internal static void 査(ref sg_犛.wc context, double guess, int start, bool dated, int firstDate, int lastDate, double largest) {
			context.dmt = 0;
			while (context.槗() == false) {
				double rate = guess + 1;
				tg solver = new tg() { 梶 = dated, 桲 = firstDate, 梃 = lastDate, 栝 = largest };
				ti result = new ti();
				if (guess != 0) solver.Solve(ref context, rate, start, ref result);
				if (result.栝) {
					context.dmt = result.cvt - 1;
					if (!(System.Math.Abs(context.dmt) < 2.2250738585072014E-308)) break;
					context.dmt = 0;
					return;
				}
				if (guess != 0.1) guess = 0.1;
				else {
					context.査(ValueError.Num);
					return;
				}
			}
		}
		/// <summary>
		/// Newton's method keeping the rate with the smallest |value| seen; success needs some
		/// converged step and that best value within 1e-8 of the largest flow (栝). result.栮 is set
		/// either way.
		/// </summary>
		private void NewtonIterate(ref sg_犛.wc context, double rate, int start, ref ti result) {
			// Maximum 150 iterations, then we're done.
			int iterations = 0;
			if (context.槗() == false) {
				double bestRate = double.PositiveInfinity, bestError = double.PositiveInfinity;
				bool stalled = false, losingPrecision = false, converged = false;
				for (; ; ) {
					iterations++;
					double value=0, derivative=0;
					this.EvaluateWithDerivative(ref context, start, rate, ref value, ref derivative);
					// The -1 +1 round trip rounds small values to the spacing of doubles just
					// below 1; values from 0.5 to 2 pass unchanged.
					double delta = value / derivative, next = (rate - delta) - 1 + 1;
					if (sg_桡.桲(value) == false) break;
					// Stop when no progress is made any more.
					double error = System.Math.Abs(value);
					if (error < bestError) {
						bestError = error;
						bestRate = rate;
						result.栌 = value;
					} else stalled = losingPrecision;
					if (stalled || sg_桡.桲(derivative) == false || sg_桡.査(ref delta) == false) break;
					// Detect continued loss of precision.
					if (sg_桡.栝(rate, delta) == false) converged = losingPrecision = true;
					// Detect at least somewhat convergence.
					else if (System.Math.Abs(delta/rate) <= 1E-07) converged = true;
					// If the next guess is out of bounds or not moving then we are done.
					if (sg_桡.梃(next) == false || !(next <= cvs) || next == rate || iterations >= 150) break;
					// Recalculate the next guess when it went below zero.
					if (next < 0 && rate > cvr) {
						// Example: rate 0.4, cvr 0.2 and a negative Newton step give 0.1, below
						// cvr, so next becomes 0.2 + 0.2 × 0.25 = 0.25.
						next = rate*0.25 - 1 + 1;
						if (next < cvr) next = cvr + (rate - cvr)*0.25 - 1 + 1;
					}
					if (!(next >= 0)) break;
					rate = next;
				}
				if (converged && bestError <= 栝 * 1E-08) {
					// Close enough to a solution: treat the difference as round-off.
					double magnitude = System.Math.Abs(bestRate);
					if (magnitude > 0 && magnitude <= double.MaxValue) {
						result.栝 = true;
						result.cvt = bestRate;
					}
				}
			}
			result.栮 = true;
		}
		private void EvaluateWithDerivative(ref sg_犛.wc context, int start, double rate, ref double value, ref double derivative) {
			// Calculate f, df with rate as the spot.
			var pair = this.梶 ? XnpvWithDerivative(context.dmk.棺(), start, context.dmk.椋()-start, rate, this.桲) : NpvWithDerivative(context.dmk.棺(), start, context.dmk.椋()-start, rate);
			value = pair.Item1;
			derivative = pair.Item2;
		}
		/// <summary>
		/// Each flow is discounted by rate raised to its years since firstDate (days / 365); the
		/// slope adds -years × amount / rate^(years+1), the exact derivative. A factor failing 梃
		/// sets the slope to positive infinity and ends the loop.
		/// </summary>
		private static Tuple<double, double> XnpvWithDerivative(double[] values, int start, int count, double rate, double firstDate) {
			// Calculate f, df with rate as the spot.
			double sum = 0.0, slope = 0.0;
			for (int o = 0; o < count; o += 2) {
				double amount = values[start+o];
				double years = (values[start+o+1] - firstDate)/365.0;
				double factor = System.Math.Pow(rate, years);
				sum += amount / factor;
				factor *= rate;
				if (sg_桡.梃(factor))
					slope -= years*amount/factor;
				else {
					slope = double.PositiveInfinity;
					break;
				}
			}
			return new Tuple<double, double>(sum, slope);
		}
		/// <summary>
		/// value is Σ a_e / rate^(e+1) and slope Σ -e·a_e / rate^(e+2), which equals g'/rate for g
		/// = rate × value, so value/slope is g/g', a Newton step toward the same roots. Example:
		/// -100, 110 at rate 1.1 give -90.909 + 90.909 = 0.
		/// </summary>
		private static Tuple<double, double> NpvWithDerivative(double[] values, int start, int count, double rate) {
			double sum = 0.0, slope = 0.0, factor = rate;
			for (int e = 0; e < count; e++) {
				double amount = values[start+e];
				sum += amount/factor;
				slope -= e*amount/(factor *= rate);
			}
			if (sg_桡.査(ref factor) == false) slope = double.PositiveInfinity;
			return new Tuple<double, double>(sum, slope);
		}
		/// <summary>
		/// Looks for a sign change around the guess and refines the bracketing ends; Newton from
		/// the guess alone is the last resort.
		/// </summary>
		private void Solve(ref sg_犛.wc context, double guess, int start, ref ti result) {
			// Calculate the boundaries for valid solutions.
			var bounds = RateBounds(this.梶 ? System.Math.Max(1, this.梃-this.桲)/365.0 : context.dmk.椋()-start);
			cvr = bounds.Item1;
			cvs = bounds.Item2;
			if (guess > cvs) guess = cvs;
			栮 = guess;
			double value = Evaluate(ref context, guess, start);
			if (sg_桡.査(ref value)) {
				桡 = System.Math.Sign(value);
				// If our first guess is right, we're done.
				if (桡 == 0) {
					result.栝 = true;
					result.cvt = guess;
				} else {
					this.棇.栝 = this.棘.栝 = guess;
					this.棇.栮 = this.棘.栮 = value;
					double step = guess - 1;
					栿 = step;
					桐 = step;
					double sum = 0;
					int stride = this.梶 ? 2 : 1;
					// At rate 1 every discount factor is 1, so this sum is the value there; zero
					// means a factor of exactly 1, r = 0.
					for (int i = start; i < context.dmk.椋(); i += stride) sum += context.dmk.棺()[i];
					if (sg_桡.査(ref sum)) {
						if (sum == 0) {
							result.栝 = true;
							result.cvt = 1;
						} else {
							double sumSign = System.Math.Sign(sum);
							// Opposite signs at the guess and at rate 1 bracket a root, so 棇 gets
							// rate 1 as its far end.
							if (桡 != sumSign) {
								this.棇.査 = 1;
								this.棇.栌 = sum;
								this.RefineBracket(ref context, start, ref this.棇, guess, ref result);
							} else {
								// Finds the leading flow: for dated flows the first on firstDate,
								// otherwise the first non-zero one. At large rates the sum takes
								// its sign, so if that opposes the sum at rate 1 and the step is
								// not negative, the search stays at rates of 1 or more.
								for (int i = start; i < context.dmk.椋(); i += stride) {
									double sign = System.Math.Sign(context.dmk.棺()[i]);
									if (this.梶) {
										if (context.dmk.棺()[i+1] != this.桲) continue;
									} else if (sign == 0) continue;
									if (sign != sumSign && 栿 >= 0) {
										cvr = 1;
										this.梥 = true;
									}
									break;
								}
								// Widen the search in both directions until the sign changes.
								this.梔 = 1;
								// Example with centre 1.1: upward tries 1.2, 1.3, 1.4, downward
								// 0.9, 0.8, each side ending on leaving the bounds or on a sign
								// change.
								do {
									if (this.StepBracket(ref context, start, ref this.棇, 1, this.梔) && this.RefineBracket(ref context, start, ref this.棇, guess, ref result)) break;
									this.GrowStep();
									if (this.StepBracket(ref context, start, ref this.棘, -1, this.梔) && this.RefineBracket(ref context, start, ref this.棘, guess, ref result)) break;
								} while (!(this.棇.桐 & this.棘.桐));
								if (!result.栝) {
									// A fresh ti discards partial results from the bracket
									// attempts.
									result = new ti();
									NewtonIterate(ref context, guess, start, ref result);
								}
							}
						}
					}
				}
			}
			result.栮 = true;
		}
		/// <summary>
		/// Steps grow by the first step for ten calls, then double: from 0.1 they run 0.2 … 1.1,
		/// then 2.2, 4.4.
		/// </summary>
		private void GrowStep() {
			if (++this.梔 > 11) 栿 *= 2; else 栿 += this.桐;
		}
		/// <summary>
		/// Starts Newton at the end with the smaller |value|; if that fails or sg_桡.査 rejects the
		/// result against the bracket ends, the other end is tried and both outcomes are merged by
		/// result.査 with the guess.
		/// </summary>
		private bool RefineBracket(ref sg_犛.wc context, int start, ref th bracket, double guess, ref ti result) {
			// Set up things from what we know.
			double value = bracket.栮, rate = bracket.栝, previousValue = bracket.栌, otherRate = bracket.査;
			if (System.Math.Abs(value) > System.Math.Abs(previousValue)) {
				// Start Newton's method from the end closer to the solution.
				rate = bracket.査; previousValue = bracket.栮; otherRate = bracket.栝;
			}
			this.NewtonIterate(ref context, rate, start, ref result);
			if (result.栝 == false || sg_桡.査(result.cvt, rate, otherRate) == false) {
				ti other;
				other = new 瞧.ti();
				this.NewtonIterate(ref context, otherRate, start, ref other);
				result.査(ref other, guess);
			}
			return result.栝;
		}
		/// <summary>
		/// Saves the current end as the other end, then moves a step from the centre. The side ends
		/// above cvs, on a failed evaluation, on a second drop below cvr (the first is clamped to
		/// cvr) or on a sign change; only the sign change returns true.
		/// </summary>
		private bool StepBracket(ref sg_犛.wc context, int start, ref th bracket, int direction, int stepCount) {
			bracket.栿 = stepCount;
			if (bracket.桐) return false;
			bracket.査 = bracket.栝;
			bracket.栌 = bracket.栮;
			double rate = (栮 + 栿*direction) - 1 + 1;
			// If the calculation fails, then finish this side.
			if (!sg_桡.査(ref rate) || rate > cvs) {
				bracket.桐 = true;
				return false;
			}
			if (rate < cvr) {
				if (梥) { bracket.桐 = true; return false; }
				梥 = true;
				rate = cvr;
			}
			double value = Evaluate(ref context, rate, start);
			if (!sg_桡.査(ref value)) { bracket.桐 = true; return false; }
			bracket.栝 = rate;
			bracket.栮 = value;
			// Now check if the sign changed - if so then return that this is a possible solution set.
			if (桡 != System.Math.Sign(value)) {
				bracket.桐 = true;
				return true;
			}
			return false;
		}
		private double Evaluate(ref sg_犛.wc context, double rate, int start) { return 梶 ? Xnpv(ref context, rate, start, this.桲) : Npv(ref context, rate, start); }
		/// <summary>
		/// Dated flows are stored as pairs, amount then date, hence the stride of 2.
		/// </summary>
		private static double Xnpv(ref sg_犛.wc context, double rate, int start, int firstDate) {
			double total = 0, term = 0;
			for (int i = start; i < context.dmk.椋(); i += 2) {
				term = context.dmk.棺()[i] / sg_桡.査(rate, (context.dmk.棺()[i+1]-firstDate)/365.0);
				total += term;
			}
			return context.梶(total, term);
		}
		/// <summary>
		/// The first flow is discounted by rate and each later one by one more power; NaN if the
		/// final factor fails 梃.
		/// </summary>
		private static double Npv(ref sg_犛.wc context, double rate, int start) {
			double factor = rate, total = 0;
			for (int i = start; i < context.dmk.椋(); i++) {
				double amount = context.dmk.棺()[i];
				total += amount/factor;
				factor *= rate;
			}
			if (!sg_桡.梃(factor)) return double.NaN;
			return total;
		}
		/// <summary>
		/// Keeps rate^periods between 2^-52 and 2^52, nudged inward, with 1e7 as a ceiling; one
		/// period or fewer gives 2^-52 to 1e7. Example: 4 periods give about 0.000122 to 8192.
		/// </summary>
		private static Tuple<double, double> RateBounds(double periods) {
			double lower = MinimumRate, upper = MaximumRate;
			if (periods > 1) {
				double exponent = 1.0 / periods;
				lower = System.Math.Pow(MinimumRate, exponent)*1.0000000000000007 - 1 + 1;
				upper = System.Math.Min(MaximumRate, System.Math.Pow(MantissaLimit, exponent) * 0.9999999999999993 - 1 + 1);
			}
			return new Tuple<double, double>(lower, upper);
		}
	}
}
}
