internal partial class FormulaCore
{
	/// <summary>
	/// The sheet-span forms of an external link's evaluation operations (a 3-D reference
	/// Sheet1:Sheet3!A1:B2 through 䰚, Formula.ExternSheetEntry.cs): 䰚 hands a span to the link with the first and
	/// last sheet index, one sheet to that sheet's entry (AreaEndPtg). No build holds the link's
	/// bodies of these; written from the one-sheet forms: each sheet of the span, in order, does
	/// what the one-sheet form does over the context's area (StartRow..EndRow, StartCol..EndCol).
	/// Guesses: a sheet index with no entry reports #REF! (as the one-sheet forms do for a sheet
	/// with no cells); the walk stops at the first error the context holds. Also here: the entry of
	/// a live sheet, the stored path, and the pool's link of a book (xa.GetLink), which Formula.ExternSheetEntry.cs asks.
	/// </summary>
	internal sealed partial class AreaReferencePtg
	{
		/// <summary>
		/// Fills a spare link for a book (xa.GetLink): the own workbook and the add-ins are links without
		/// a path (internal), another open book is linked by its full name; with bindSheets every
		/// sheet of the book gets its entry, bound to the live sheet.
		/// </summary>
		private void SetTarget(Workbook target, bool internalLink, bool addIn, bool bindSheets)
		{
			isInternal = internalLink || addIn;
			isAddIn = addIn;
			book = addIn ? null : target;
			path = (isInternal || target == null) ? EscapedNameBuffer.EmptyValue : new EscapedNameBuffer(target.FullName);
			if (bindSheets && book != null)
			{
				int count = book.GetSheetCountInternal();
				sheets = new AreaEndPtg[count];
				for (int i = 0; i < count; i++)
				{
					sheets[i] = new AreaEndPtg(this, book.GetSheet(i), i);
				}
			}
		}

		internal sealed partial class xa
		{
			/// <summary>
			/// The link of a book, as the pool shares it (V4 cep().쐲(book, own, addIn, flag, bind):
			/// no build holds the body; written from 䰚.QuoteEntry's calls, guesses): a spare is filled
			/// (SetTarget) and interned, so an equal link already pooled is given instead. The fourth
			/// argument (false at every call) is not used.
			/// </summary>
			internal FormulaCore.AreaReferencePtg GetLink(Workbook target, bool internalLink, bool addIn, bool unused, bool bindSheets)
			{
				FormulaCore.AreaReferencePtg link = TakeSpare();
				link.SetTarget(target, internalLink, addIn, bindSheets);
				return Intern(link);
			}
		}

		/// <summary>The link's stored path (a closed book's file; empty for the own book and the add-ins).</summary>
		internal EscapedNameBuffer GetPath()
		{
			return path;
		}

		/// <summary>
		/// The link's entry of a live sheet (the one bound to it, AreaEndPtg.GetWorksheet()), or null when none
		/// is (V4 a0.뽔(Worksheet), as 䰚.QuoteEntry asks it for a sheet span's two ends).
		/// </summary>
		internal AreaEndPtg FindBoundSheet(Worksheet sheet)
		{
			if (sheet == null)
			{
				return null;
			}
			for (int index = 0; index < GetSheetCount(); index++)
			{
				AreaEndPtg entry = GetSheet(index);
				if (entry != null && entry.GetWorksheet() == sheet)
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// Hands the span's cells' values to the collecting function (each sheet's AreaEndPtg.쐲(ref
		/// ctx)); each sheet is given the area's columns afresh, as the sheet's walk moves StartCol
		/// past EndCol.
		/// </summary>
		internal void CollectSpanValues(ref CalcEngine.CalcContext context, int first, int last)
		{
			int startColumn = context.StartCol;
			int endColumn = context.EndCol;
			for (int index = first; index <= last; index++)
			{
				AreaEndPtg sheet = GetSheet(index);
				if (sheet == null)
				{
					context.ReportError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				context.StartCol = startColumn;
				context.EndCol = endColumn;
				sheet.CollectValues(ref context);
				if (context.HasError)
				{
					return;
				}
			}
		}

		/// <summary>The span form of AreaEndPtg.쓹(ref ctx), sheet by sheet.</summary>
		internal void 쓹(ref CalcEngine.CalcContext context, int first, int last)
		{
			for (int index = first; index <= last; index++)
			{
				AreaEndPtg sheet = GetSheet(index);
				if (sheet == null)
				{
					context.ReportError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				sheet.쓹(ref context);
				if (context.HasError)
				{
					return;
				}
			}
		}

		/// <summary>The span form of AreaEndPtg.KeepLinkValues(ref ctx) (keeps the linked cells' values of the area), sheet by sheet; a missing sheet is skipped, as the one-sheet form reports nothing.</summary>
		internal void KeepSpanLinkValues(ref CalcEngine.CalcContext context, int first, int last)
		{
			for (int index = first; index <= last; index++)
			{
				AreaEndPtg sheet = GetSheet(index);
				if (sheet != null)
				{
					sheet.KeepLinkValues(ref context);
				}
			}
		}

		/// <summary>The span form of AreaEndPtg.GetIdentityHash(ref ctx), sheet by sheet.</summary>
		internal void 욇(ref CalcEngine.CalcContext context, int first, int last)
		{
			for (int index = first; index <= last; index++)
			{
				AreaEndPtg sheet = GetSheet(index);
				if (sheet == null)
				{
					context.ReportError(SpreadsheetGear.ValueError.Ref);
					return;
				}
				sheet.욇(ref context);
				if (context.HasError)
				{
					return;
				}
			}
		}

		/// <summary>
		/// The span form of AreaEndPtg.쓹(ref ctx, target): true when every sheet of the span gives
		/// true (a sheet with no live sheet or no entry counts as true, as the one-sheet form's
		/// "no sheet" does).
		/// </summary>
		internal bool IsSpanCalculated(ref CalcEngine.CalcContext context, int first, int last, FormulaResult target)
		{
			for (int index = first; index <= last; index++)
			{
				AreaEndPtg sheet = GetSheet(index);
				if (sheet != null && !sheet.IsCalculated(ref context, target))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The span form of the dependency check (䰚.쐲(ref ctx, formula, mode)): true when a sheet
		/// of the span diverts the link (Worksheet.AdvanceChains), as the one-sheet form; a sheet with
		/// no live sheet gives false there, so it is passed over.
		/// </summary>
		internal bool AdvanceSpanChains(ref CalcEngine.CalcContext context, int first, int last, Formula2 formula, PrepareMode mode)
		{
			for (int index = first; index <= last; index++)
			{
				AreaEndPtg sheet = GetSheet(index);
				if (sheet != null && sheet.GetWorksheet() != null && sheet.GetWorksheet().AdvanceChains(ref context, formula, mode))
				{
					return true;
				}
			}
			return false;
		}
	}
}
