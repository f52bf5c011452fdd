/*
 * Splits header and footer text into left, center and right sections, resets page setup to fixed
 * defaults, and loads print options, page setup and header/footer settings from worksheet XML
 * through small reader classes that the XML reader calls back once for each attribute or child
 * element. The rest implements the range object: string and numeric indexers that resolve
 * references relative to the range's top-left cell, hyperlink access filtered to the range, and
 * formatting setters. Each formatting setter walks the cells with a cursor and raises a change
 * notification only when some cell really changed. The header/footer reader and the string indexer
 * both use the workbook's shared scratchText buffer.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : SheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, ISheetInternal, ITab, IOwnedItem<Worksheet>
{
    internal sealed partial class PageSetupSettings : IPageSetup
	{
		/// <summary>
		/// Splits header or footer text into its left, center and right parts (text[0], text[1],
		/// text[2]) at the &amp;L, &amp;C and &amp;R codes, matched case-insensitively. Text before
		/// any code goes to the center part. Other two-character &amp; codes, including
		/// "&amp;&amp;", are stepped over whole and stay in the text. Example "&amp;LPage
		/// &amp;P&amp;RDate": the &amp;L switches to left at index 2, &amp;P is kept, &amp;R
		/// flushes "Page &amp;P" into text[0], and the final flush puts "Date" into text[2]. A code
		/// that repeats a section appends to that section.
		/// </summary>
		internal void Filter(ref TextBuffer source, string[] text)
		{
			// All three parts start empty, so Extract's append path only applies when a section
			// code repeats.
			text[0] = text[1] = text[2] = "";
			NumberParser fr = new NumberParser(딴.GetLocale(), source);
			// i is the section that receives text; end is the index where the current section's
			// text starts.
			int i = 1, end = 0;
			LocaleInfo assembler = 딴.GetLocale();
			while (!fr.AtEnd())
			{
				// A lone '&' as the last character has no code after it, so it is kept as plain
				// text.
				if (fr.Peek(0) == '&' && fr.Available() > 1)
				{
					int section;
					switch (assembler.ToUpperInvariant(fr.Peek(1)))
					{
						case 'L':
							section = 0;
							break;
						case 'C':
							section = 1;
							break;
						case 'R':
							section = 2;
							break;
						default:
							fr.Advance(2);
							continue;
					}
					// Flushes the text gathered since end into the section in effect before this
					// code.
					Extract(ref text[i], ref fr, end);
					fr.Advance(2);
					end = fr.GetIndex();
					i = section;
				}
				else
					fr.AdvanceOne();
			}
			// Flushes whatever follows the last code, or the whole string when no L/C/R code was
			// found.
			Extract(ref text[i], ref fr, end);
		}
		/// <summary>
		/// Writes one section back in the "&amp;" + marker + text form that Filter parses; empty
		/// sections are omitted entirely.
		/// </summary>
		private static void AddItem(ref TextBuffer buffer, string text, char marker)
		{
			if (text.Length > 0)
			{
				buffer.Append('&');
				buffer.Append(marker);
				buffer.Append(text);
			}
		}
		/// <summary>
		/// Copies the parser's text from start up to its current index into destination, appending
		/// when destination already holds text; a zero-length span leaves it unchanged.
		/// </summary>
		private static void Extract(ref string destination, ref NumberParser fr, int start)
		{
			int length = fr.GetIndex() - start;
			if (length > 0)
			{
				if (destination.Length > 0)
					destination += fr.Substring(start, length);
				else
					destination = fr.Substring(start, length);
			}
		}
		/// <summary>
		/// Accepts 0 through 32767 inclusive (short.MaxValue); anything else throws.
		/// </summary>
		private static void assert_range_FitTo_pages(int value)
		{
			if (value < 0 || value > short.MaxValue)
				throw new ArgumentOutOfRangeException("Fit to pages value must be between 0 and " + short.MaxValue + ".");
		}
		private static readonly string[] SectionCodes = new string[] {"L", "C", "R"};
		private void ClearPageSetupOptions()
		{
			// Passing false skips the undo record that Reset makes when asked.
			Reset(false);
		}
		private void ResetPageSetupOptions()
		{
			// Fixed defaults: one copy, portrait, Letter paper, 600 for both 낉 and 꾚, and 100 for
			// 덖 (the field the scale attribute is loaded into).
			Copies = 1;
			SetOrientation(PageOrientation.Portrait);
			PaperCode = PaperSize.Letter;
			int defaultVerticalAndHorizontalDPI = 600;
			낉 = 꾚 = (ushort) defaultVerticalAndHorizontalDPI;
			덖 = 100;
		}
		/// <summary>
		/// Does nothing unless GetUsePrinterDefaultsFlag is set. When it is set, the defaults are
		/// restored, the custom-settings flag is cleared, and with set true the change is recorded
		/// for undo.
		/// </summary>
		internal void Reset(bool set)
		{
			if (GetUsePrinterDefaultsFlag())
			{
				ResetPageSetupOptions();
				SetHasCustomSettings(false);
				if (set)
				{
					// Any exception while recording undo is swallowed, so the reset itself always
					// stands.
					try
					{
						딴.GetUndoRedo().RecordPageSetup(this);
					}
					catch (Exception)
					{
					}
				}
			}
		}
		private void PageSetupModified()
		{
			딴.OnChanged(SheetChange.PageSetup);
		}
		/// <summary>
		/// null is stored as the empty string, and a notification fires only when the stored text
		/// really changes. Setting null over "" raises nothing.
		/// </summary>
		private void set_value_StringElementValue(ref string value, string newValue)
		{
			if (newValue == null)
				newValue = "";
			if (!newValue.Equals(value))
			{
				value = newValue;
				PageSetupModified();
			}
		}
		#region LoadFrom* methods...
		/// <summary>
		/// Handles the child elements of a print options element, mapping each known boolean onto
		/// the page setup; unknown children are skipped.
		/// </summary>
		private sealed class PrintOptionsReader
		{
			public XmlElementReader reader;
			public PageSetupSettings pageSetup;
			public PrintOptionsReader()
			{
			}
			internal void OnElement()
			{
				switch (reader.GetName())
				{
					case "horizontalCentered":
						pageSetup.HorizontallyCentered = reader.GetBool();
						break;
					case "verticalCentered":
						pageSetup.VerticallyCentered = reader.GetBool();
						break;
					case "headings":
						pageSetup.PrintHeadings = reader.GetBool();
						break;
					case "gridLines":
						pageSetup.PrintGridlines = reader.GetBool();
						break;
					case "gridLinesSet":
						pageSetup.GridlinesSet = reader.GetBool();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Called once per attribute of a page setup element. Known attributes update pageSetup
		/// directly. Attributes that are absent leave their current values, and unknown ones are
		/// skipped.
		/// </summary>
		private sealed class PageSetupReader
		{
			public XmlElementReader reader;
			public PageSetupSettings pageSetup;
			public PageSetupReader()
			{
			}
			internal void OnAttribute()
			{
				string attribute = reader.GetName();
				switch (attribute)
				{
					case "paperSize":
						pageSetup.PaperCode = (PaperSize)reader.GetInt();
						break;
					case "scale":
						pageSetup.덖 = reader.GetInt();
						break;
					// Values outside 1..int.MaxValue are dropped silently and the current first
					// page stays. 0 and anything above 2147483647 are both ignored.
					case "firstPageNumber":
					{
						long temp = reader.GetUnsignedInt();
						if (temp < 1 || temp > int.MaxValue)
							break;
						pageSetup.FirstPage = (int) temp;
						break;
					}
					case "fitToWidth":
						pageSetup.WidePages = (ushort) reader.GetInt();
						break;
					case "fitToHeight":
						pageSetup.TallPages = (ushort) reader.GetInt();
						break;
					// "downThenOver" leaves the order as it is, "overThenDown" sets it, and any
					// other value makes the reader throw.
					case "pageOrder":
						attribute = reader.GetString();
						if (attribute != "downThenOver")
						{
							if (attribute == "overThenDown")
							{
								pageSetup.SetOrder(Order.OverThenDown);
								break;
							}
							reader.ThrowInvalidAttributeValue();
						}
						break;
					// "default" keeps the current orientation; only unrecognized values throw.
					case "orientation":
						attribute = reader.GetString();
						switch (attribute)
						{
							case "default":
								break;
							case "landscape":
								pageSetup.SetOrientation(PageOrientation.Landscape);
								break;
							case "portrait":
								pageSetup.SetOrientation(PageOrientation.Portrait);
								break;
							default:
								reader.ThrowInvalidAttributeValue();
								break;
						}
						break;
					// The XML flag is the inverse of the custom-settings flag:
					// usePrinterDefaults="1" clears it.
					case "usePrinterDefaults":
						pageSetup.SetHasCustomSettings(!reader.GetBool());
						break;
					case "blackAndWhite":
						pageSetup.SetBlackAndWhite(reader.GetBool());
						break;
					case "draft":
						pageSetup.SetDraft(reader.GetBool());
						break;
					// "none" leaves the current setting; "asDisplayed" and "atEnd" map to in-place
					// and end-of-sheet printing.
					case "cellComments":
						attribute = reader.GetString();
						switch (attribute)
						{
							case "none":
								break;
							case "asDisplayed":
								pageSetup.SetPrintComments(PrintLocation.InPlace);
								break;
							case "atEnd":
								pageSetup.SetPrintComments(PrintLocation.SheetEnd);
								break;
							default:
								reader.ThrowInvalidAttributeValue();
								break;
						}
						break;
					case "useFirstPageNumber":
						pageSetup.SetUseFirstPageNumber(reader.GetBool());
						break;
					// "displayed" keeps the current setting; blank, dash and NA select the
					// matching replacement for error values.
					case "errors":
						attribute = reader.GetString();
						switch (attribute)
						{
							case "displayed":
								break;
							case "blank":
								pageSetup.SetPrintErrors(PrintErrors.AsBlank);
								break;
							case "dash":
								pageSetup.SetPrintErrors(PrintErrors.AsDash);
								break;
							case "NA":
								pageSetup.SetPrintErrors(PrintErrors.AsNA);
								break;
							default:
								reader.ThrowInvalidAttributeValue();
								break;
						}
						break;
					// When TryGetDimension fails the current value of 꾚 is kept rather than an
					// error being thrown.
					case "horizontalDpi":
					{
						ushort dpi;
						if (!((AttributeReader)reader).TryGetDimension(out dpi))
							break;
						
						pageSetup.꾚 = dpi;
						break;
					}
					// Same handling as horizontalDpi, stored into 낉.
					case "verticalDpi":
					{
						ushort dpi;
						
						if (!((AttributeReader)reader).TryGetDimension(out dpi))
							break;
						
						pageSetup.낉 = dpi;
						
						break;
					}
					case "copies":
						pageSetup.Copies = (ushort) reader.GetInt();
						break;
					// The id attribute is accepted with no action, unlike the default branch,
					// which calls Skip.
					case "id":
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Reads a header/footer element: only the odd (default) header and footer are kept. Even
		/// and first-page variants are skipped, and any other child element throws.
		/// </summary>
		private sealed class HeaderFooterReader
		{
			public XmlElementReader reader;
			public PageSetupSettings pageSetup;
			public HeaderFooterReader()
			{
			}
			internal void OnAttribute()
			{
				string attribute = reader.GetName();
				// These four boolean attributes are read so the reader consumes them, and their
				// values are discarded.
				if (attribute == "differentOddEven" || attribute == "differentFirst" || attribute == "scaleWithDoc" || attribute == "alignWithMargins")
					reader.ReadBool();
					// ignore
				else
					reader.Skip();
			}
			internal void OnElement()
			{
				switch (reader.GetLocalName())
				{
					case "oddHeader":
						// Reads the text into the workbook's shared scratch buffer, which
						// LoadHeader then parses. The load must finish before the buffer is reused
						// by the next element.
						reader.ReadText(ref pageSetup.딴.Book.scratchText);
						pageSetup.LoadHeader(ref pageSetup.딴.Book.scratchText);
						break;
					case "oddFooter":
						reader.ReadText(ref pageSetup.딴.Book.scratchText);
						pageSetup.LoadFooter(ref pageSetup.딴.Book.scratchText);
						break;
					case "evenHeader":
					case "evenFooter":
					case "firstHeader":
					case "firstFooter":
						reader.SkipElementWithText();
						break;
					default:
						reader.ThrowUnknownElement();
						break;
				}
			}
		}

		#endregion
	}
	internal partial class CellRange : IRange, System.Collections.IEnumerable, IPrintable, IHyperlinks 
	{
		/// <summary>
		/// The sheet this range belongs to; equality requires the same instance.
		/// </summary>
		private readonly Worksheet worksheet;
		private Cell charactersCache;
		/// <summary>
		/// The first (primary) area. Where GetAreas returns an array, element 0 is this same area
		/// and the loops over extra areas start at index 1.
		/// </summary>
		private global::CellRange area;
		/// <summary>
		/// Returns null here, which the rest of the class treats as a single-area range.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual global::CellRange[] GetAreas() { return null; }
		IHyperlink IHyperlinks.Add(IRange range, string address, string subAddress, string screenTip, string textToDisplay)
		{
			EnsureEditable();
			return worksheet.noteTable.Add(range, address, subAddress, screenTip, textToDisplay);
		}
		/// <summary>
		/// Returns the index-th hyperlink whose range matches the primary area, counting only
		/// matches. For example, index 1 gives the second match. It throws IndexOutOfRangeException
		/// when there are fewer matches.
		/// </summary>
		IHyperlink IHyperlinks.this[int index]
		{
			get
			{
				EnsureEditable();
				HyperlinkItem.NoteTable hyperlinks = worksheet.noteTable;
				for (int components = hyperlinks.GetCount(), i = 0; i < components; i++)
				{
					HyperlinkItem h = hyperlinks.GetItem(i);
					if (h.GetRange().Matches(area))
					{
						if (index == 0)
							return h;
						index--;
					}
				}
				throw new IndexOutOfRangeException();
			}
		}
		/// <summary>
		/// Counts hyperlinks matching the primary area, sequentially for fewer than 4096 entries or
		/// when parallelism is off. Otherwise the table is split into 1024-entry chunks, and each
		/// worker's local count reaches AddTotal through Parallel.For's final callback. Example:
		/// 5000 entries give (5000 + 1023) &gt;&gt; 10 = 5 chunks.
		/// </summary>
		int IHyperlinks.Count
		{
			get
			{
				CountState ea = new CountState();
				ea.owner = this;
				EnsureEditable();
				ea.count = worksheet.noteTable.GetCount();
				ea.total = 0;
				if (ea.count < 4096 || !ParallelSettings.Enabled)
					return worksheet.noteTable.CountMatching(ref area, 0, ea.count);
				else
				{
					int iterations = (ea.count + (1 << 10) - 1) >> 10;
					Parallel.For<int>(0, iterations, DefaultProvider.CountFactory ?? (DefaultProvider.CountFactory = new Func<int>(DefaultProvider.Instance.Zero)), new Func<int, ParallelLoopState, int, int>(ea.CountChunk), new Action<int>(ea.AddTotal));
					return ea.total;
				}
			}
		}
		/// <summary>
		/// Walks from the last item down. If deleting removes an item from the table, the indexes
		/// still to be visited are unaffected.
		/// </summary>
		void IHyperlinks.Delete()
		{
			EnsureEditable();

			HyperlinkItem.NoteTable hyperlinks = worksheet.noteTable;
			int index = hyperlinks.GetCount();
			while (index != 0)
			{
				HyperlinkItem h = hyperlinks.GetItem(--index);
				if (h.GetRange().Matches(area))
					h.Delete();
			}
		}
		/// <summary>
		/// Ranges are equal only on the same worksheet instance with the same area count, area
		/// flags and areas in the same order; the primary area is compared first.
		/// </summary>
		public override bool Equals(object obj)
		{
			CellRange range = obj as CellRange;
			if (range == null || !ReferenceEquals(worksheet, range.worksheet) || GetAreaCount() != range.GetAreaCount() || this.GetAreaFlags() != range.GetAreaFlags() || !area.IsSame(range.area))
				return false;
			for (int i = 1; i < GetAreaCount(); i++)
			{
				if (!GetAreas()[i].IsSame(range.GetAreas()[i]))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Hashes only the sheet identity, the flags and the primary area's bounds. All of these
		/// match for equal ranges, so the result agrees with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(worksheet.GetIdentity(), (int) this.GetAreaFlags()), area.GetColumn()), area.GetRightColumn()), area.GetRow()), area.GetBottomRow());
		}
		public override string ToString()
		{
			if (worksheet.Book != null)
				return worksheet + "!" + Address;
			else
				return Address;
		}
		/// <summary>
		/// Returns the index of the next separator at or after index, or text.Length when there is
		/// none. Quoted spans are jumped over, so in "'a,b'!A1,C3" the comma inside the quotes is
		/// ignored and 8 is returned. An unclosed quote is treated as an ordinary character.
		/// </summary>
		private static int SkipToSeparator(string text, int index, char separator)
		{
			for (; index < text.Length; index++)
			{
				char stop = text[index];
				if (stop == separator)
					break;
				else if (stop == '\'')
				{
					// Skip to the closing quote
					int i = text.IndexOf('\'', index + 1);
					if (i > index)
						index = i;
				}
			}
			return index;
		}
		/// <summary>
		/// Resolves an A1-style reference, or a list of them joined by the locale's list separator,
		/// relative to this range's top-left cell. One part gives a plain range and several parts
		/// give a multi-area range. If the last part doesn't parse, it is looked up as a defined
		/// name, first with this sheet's scope and then workbook-wide. Any other failure throws
		/// ArgumentException.
		/// </summary>
		public IRange this[string reference]
		{
			get
			{
				EnsureEditable();

				global::CellRange range;
				WorkbookCore sheet = worksheet.Book;
				int row = area.GetRow();
				int column = area.GetColumn();
				int o = 0, q = 0;
				global::CellRange[] ar = null;
				char listSeparator = GetLocale().GetListSeparator();
				int count = 0;
				int t = 0;
				// First pass only counts separators, so the area array can be sized before
				// parsing.
				while ((t = SkipToSeparator(reference, t, listSeparator)) < reference.Length)
				{
					count++;
					t++;
				}

				if (count != 0)
					ar = new global::CellRange[count + 1]; // + 1 for the first original

				while (true)
				{
					// With no separators the whole string is the single part.
					int next = count == 0 ? reference.Length : SkipToSeparator(reference, q, listSeparator);
					sheet.scratchText.Append(reference, q, next - q);
					q = next;

					NumberParser fr = new NumberParser(GetLocale(), sheet.scratchText);

					// Parse failure, or a row or column span that would fall outside sheet limits
					// once shifted, leads to the name lookup. Entire-column references skip the
					// row check and entire-row references skip the column check.
					if (!fr.Parse(row, column, out range, ReferenceStyle.A1, true, false) || (!range.IsEntireColumns() && !RangeLimits.IsValidRowSpan(range.GetRow() + row, range.GetBottomRow() + row) || !range.IsEntireRows() && !RangeLimits.IsValidColumnSpan(range.GetColumn() + column, range.GetRightColumn() + column)))
					{
						// Only the final part may be a defined name; an earlier bad part fails the
						// whole reference.
						if (q != reference.Length)
							break;
						FormulaModel.DefinedName wb = worksheet.Owner.GetNames().Find(ref fr, worksheet, true);
						if (wb == null)
							wb = worksheet.Owner.GetNames().Find(sheet.scratchText, (Worksheet)null);
						if (wb == null || wb.GetReference() == null)
							break;
						return wb.GetRange(worksheet);
					}
					range.Normalize();
					if (!RangeLimits.IsValidRange(range.GetRow() + row, range.GetColumn() + column, range.GetBottomRow() + row, range.GetRightColumn() + column))
						break;
					// Shifts the parsed range by the primary area's top-left. With the area at row
					// 2, column 3, a part parsed as rows 0..1 becomes rows 2..3.
					range.Offset(row, column);
					if (ar != null)
						ar[o] = range;
					o++;
					fr.Advance();
					// Characters left over after a parsed reference make it invalid.
					if (!fr.AtEnd())
						break;
					else if (q == reference.Length)
					{
						if (ar != null)
							return new MultiAreaRange(worksheet, ar);
						else
							return new CellRange(worksheet, range);
					}
					else
						q++;
				}
				throw new ArgumentException(sheet.GetStrings().InvalidReferenceText);
			}
		}
		/// <summary>
		/// Offsets are relative to the primary area's top-left and may be negative. At row 5,
		/// column 2, [1, 1] gives the cell at (6, 3). A result outside sheet limits throws.
		/// </summary>
		public IRange this[int row, int col]
		{
			get
			{
				row += area.GetRow();
				col += area.GetColumn();
				if (RangeLimits.IsValidCell(row, col))
					return new CellRange(worksheet, row, col);
				else
					throw new ArgumentException(worksheet.Owner.GetMessages().InvalidReference);
			}
		}
		/// <summary>
		/// All four offsets are relative to the primary area's top-left; the resulting rectangle
		/// must pass IsValidRange.
		/// </summary>
		public IRange this[int row1, int column1, int row2, int column2]
		{
			get
			{
				row1 += area.GetRow();
				row2 += area.GetRow();
				column1 += area.GetColumn();
				column2 += area.GetColumn();
				if (RangeLimits.IsValidRange(row1, column1, row2, column2))
					return new CellRange(worksheet, new global::CellRange(row1, column1, row2, column2));
				else
					throw new ArgumentException(worksheet.Owner.GetMessages().InvalidReference);
			}
		}
		public bool AddIndent
		 {
			get {return EnsureCharacters().GetAddIndent();}
			// Shows the pattern the formatting setters share: prepare the edit, then walk every
			// cell with the cursor. Only cells whose value differs, or whose alignment group isn't
			// defined yet, get a new format, and notification happens once at the end if anything
			// changed.
			set {
				EnsureEditable();
				this.PrepareEdit(false, false, false, true);
  
				bool modified = false;
				CellRangeCursor e = new CellRangeCursor(this, false);
				while (e.Current() != null)
				{
					if (e.Current().GetAddIndent() != value || !e.Current().IsAlignmentDefined())
					{
						FormatBuilder assembler = e.GetCellFormat();
						assembler.SetAddIndent(value);
						assembler.SetAlignmentDefined(true);
						modified = true;
					}
					// Called for every cell, changed or not; the loop ends only when Current()
					// returns null.
					e.WriteCurrentCell();
				}

				if (modified)
					this.NotifyChanged(ChangeKind.Format);
			}
		}
		public bool AddIndentDefined
		{
			get
			{
				return EnsureCharacters().IsAddIndentDefined();
			}
		}
		public string Address
		{
			get
			{
				return GetAddress(true, true, ReferenceStyle.A1, false, null);
			}
		}
		public bool AllowEdit
		{
			get
			{
				// With the sheet's contents unprotected, every range is editable.
				if (!worksheet.ProtectContents)
					return true;
				Cell cell = EnsureCharacters();
				// Under protection the cells must be unlocked, with a defined lock state; when the
				// state isn't defined, the result is false.
				return (!cell.GetLocked() && cell.IsLockedDefined());
			}
		}
		public int AreaCount {get {return GetAreaCount();}}
		public IAreas Areas
		{
			get
			{
				return new AreaCollection(this);
			}
		}
		public IBorders Borders
		{
			get
			{
				return EnsureCharacters().GetBorders();
			}
		}
		public IRange Cells
		{
			get
			{
				return WithAreaFlags(AreaFlags.Cells);
			}
		}
		public int Column {get {return area.GetColumn();}}
		public int ColumnCount
		{
			get
			{
				return area.GetColumnCount();
			}
		}
		/// <summary>
		/// Returns this when the flags already match. Otherwise a new range keeps the same areas,
		/// as a multi-area range when there are extra areas.
		/// </summary>
		private CellRange WithAreaFlags(AreaFlags flags)
		{
			if (this.GetAreaFlags() == flags)
				return this;

			global::CellRange[] areas = GetAreas();
			if (areas == null)
				return new CellRange(worksheet, area, flags);
			else
				return new MultiAreaRange(worksheet, areas, flags);
		}
		public IRange Columns
		{
			get
			{
				return WithAreaFlags(AreaFlags.Columns);
			}
		}
		public double ColumnWidth
		{
			get {EnsureEditable(); bool defined; return GetColumnWidth(out defined);}
			set {EnsureEditable(); SetColumnWidth(value);}
		}
		public bool ColumnWidthDefined
		{
			get
			{
				EnsureEditable();

				bool spec_col_width;

				GetColumnWidth(out spec_col_width);

				return spec_col_width;
			}
		}
		/// <summary>
		/// Looks up a comment only at the primary area's top-left cell; null when the sheet has no
		/// drawing list.
		/// </summary>
		public IComment Comment
		{
			get
			{
				EnsureEditable();
				SyncComments();
				Drawings.DrawingObject.DrawingList comments = worksheet.drawings;
				if (comments != null)
					return comments.GetComment(Row, Column);
				return null;
			}
		}
		/// <summary>
		/// Row selections count the primary area's rows and column selections its columns. Anything
		/// else returns the total of CellCount, throwing when that exceeds int.MaxValue. A 50000 by
		/// 50000 block, 2,500,000,000 cells, throws.
		/// </summary>
		public int Count
		{
			get
			{
				if (SelectsRows())
					return area.GetRowCount();
				else if (SelectsColumns())
					return area.GetColumnCount();
				else
				{
					long count = CellCount;
					if (count <= int.MaxValue)
						return (int) count;
					else
						throw new InvalidOperationException("IRange.Count of " + count + " cannot be returned as an Int32, use IRange.CellCount.");
				}
			}
		}
		public long CellCount
		{
			get
			{
				long count = area.GetCellCount();
				global::CellRange[] ar = GetAreas();
				if (ar != null)
					for (int i = 1; i < ar.Length; i++)
						count += ar[i].GetCellCount();
				return count;
			}
		}
		/// <summary>
		/// Uses the array formula covering the top-left cell, or null when that cell isn't part of
		/// one.
		/// </summary>
		public IRange CurrentArray
		{
			get
			{
				EnsureEditable();

				FormulaModel.ArgumentInfo value = worksheet.GetArrayInfo(area.GetRow(), area.GetColumn());
				if (value != null && (FormulaModel.ArgumentInfo.IsArrayKind(value.GetKind())))
					return new CellRange(worksheet, value.GetRange());
				else
					return null;
			}
		}
		public IRange CurrentRegion
		{
			get
			{
				EnsureEditable();

				// Expansion starts from the single top-left cell, not the whole area.
				global::CellRange region = new global::CellRange(area.GetRow(), area.GetColumn());

				worksheet.ExpandToRegion(ref region);

				if (!region.IsSame(area))
					return new CellRange(worksheet, region);
				else
					return this;
			}
		}
        /// <summary>
        /// The End* properties start from the top-left cell and search down (+1) or up (-1) in its
        /// column, or left and right in its row, returning a single cell.
        /// </summary>
        public IRange EndDown
		{
			get
			{
				EnsureEditable();

				return new CellRange(worksheet, 
					worksheet.FindEmptyCell(area.start.GetRow(), 
					area.start.GetColumn(), 1), area.start.GetColumn());
			}
		}
        public IRange EndLeft
		{
			get
			{
				EnsureEditable();
			
				return new CellRange(worksheet, area.start.GetRow(), worksheet.FindEmptyColumn(area.start.GetRow(), area.start.GetColumn(), -1));
			}
		}
        public IRange EndRight
		{
			get
			{
				EnsureEditable();

				return new CellRange(worksheet, area.start.GetRow(), worksheet.FindEmptyColumn(area.start.GetRow(), area.start.GetColumn(), 1));
			}
		}
        public IRange EndUp
		{
			get
			{
				EnsureEditable();

				return new CellRange(worksheet, 
					worksheet.FindEmptyCell(area.start.GetRow(), 
					area.start.GetColumn(), -1), area.start.GetColumn());
			}
		}
		public IRange EntireColumn
		{
			get
			{
				return GetEntire(AreaFlags.Columns);
			}
		}
        /// <summary>
        /// Replaces each area with the merge area found for it. The copy of the area array is made
        /// only when the first merge is found, so the result is this when no area touches a merge.
        /// </summary>
        public IRange EntireMergeArea
		{
			get
			{
				EnsureEditable();
					
				global::CellRange region = area;

				bool mergeFound = worksheet.FindMergeArea(ref region);
				
				global::CellRange[] ar = GetAreas();

				if (ar == null)
				{
					if (mergeFound)
						return new CellRange(worksheet, region);
					else
						return this;
				}
				
				global::CellRange[] an = null;

				int k = 0;

				while (true)
				{
					if (mergeFound)
					{
						if (an == null)
						{
							an = new global::CellRange[ar.Length];
							ArrayUtil.Copy(ar, an, an.Length);
						}

						an[k] = region;
					}
					
					if (++k == ar.Length)
						break;
					
					region = ar[k];

					mergeFound = worksheet.FindMergeArea(ref region);
				}
				
				if (an == null)
					return this;
				else
					return new MultiAreaRange(worksheet, an);
			}
		}
        public IRange EntireRow
		{
			get
			{
				return GetEntire(AreaFlags.Rows);
			}
		}
		/// <summary>
		/// Text of the top-left cell only.
		/// </summary>
		public string Entry
		{
			get
			{
				EnsureEditable();
				return worksheet.StringForCell(
					area.GetRow(), area.GetColumn(), false);
			}
		}
		public IFont Font
		{
			get
			{
				return EnsureCharacters().GetFont();
			}
		}
		public IFormatConditions FormatConditions
		{
			get
			{
				return new ConditionOwner(this);
			}
		}
		public bool FormatConditionsDefined
		{
			get
			{
				EnsureEditable();
				return worksheet.mergeCells.HasConditions(this);
			}
		}
		public string Formula
		{
			// The getter reads the top-left cell in the workbook's reference style.
			get {EnsureEditable(); return worksheet.FormulaForCell(area.GetRow(), area.GetColumn(), worksheet.Book.GetReferenceStyle());}
			set
			{
				EnsureEditable();
				this.PrepareEdit(true, false, false, true);

				ChangeKind change = ChangeKind.Contents;
				int row = area.GetRow();
				int column = area.GetColumn();
				bool containsFormula;
				// The formula text is applied starting at the top-left cell, and an unparsable
				// formula throws before any notification.
				if (!worksheet.FormulaForCell(
					row, 
					column, 
					value, 
					worksheet.Book.GetReferenceStyle(),
					out containsFormula,
					true))
					throw new ArgumentException("Invalid formula.");
				// For multi-cell ranges the reported change kind may be adjusted depending on
				// whether a formula was entered.
				if (!this.IsSingleCell())
					this.UpdateChangeKind(containsFormula, ref change);
				this.NotifyChanged(change);
			}
		}
		/// <summary>
		/// Reads as the top-left formula; setting enters one array formula over the whole primary
		/// area and throws if it is invalid.
		/// </summary>
		public string FormulaArray
		{
			get {return Formula;}
			set
			{
				EnsureEditable();
				this.PrepareEdit(true, false, true, true);
				if (!worksheet.SetArrayFormula(area.GetRow(), area.GetColumn(), area.GetBottomRow(), area.GetRightColumn(), value))
					throw new ArgumentException("Invalid array formula.");
				this.NotifyChanged(ChangeKind.Data);
			}
		}
		public bool FormulaHidden
		{
			get
			{
				return EnsureCharacters().IsWrapText();
			}
			set
			{
				EnsureEditable();
				this.PrepareEdit(false, false, false, true);

				bool modified = false;

				CellRangeCursor e = new CellRangeCursor(this, false);
				while (e.Current() != null)
				{
					if (e.Current().GetFormulaHidden() != value || !e.Current().IsProtectionDefined())
					{
						FormatBuilder assembler = e.GetCellFormat();
						assembler.SetFormulaHidden(value);
						assembler.SetProtectionDefined(true);
						modified = true;
					}
					e.WriteCurrentCell();
				}

				if (modified)
					this.NotifyChanged(ChangeKind.Format);
			}
		}
		public bool FormulaHiddenDefined
		{
			get
			{
				return EnsureCharacters().IsShrinkToFit();
			}
		}
		public string FormulaR1C1
		{
			// Same as Formula, but always in R1C1 style.
			get {EnsureEditable(); return worksheet.FormulaForCell(area.GetRow(), area.GetColumn(), ReferenceStyle.R1C1);}
			set
			{
				EnsureEditable();
				this.PrepareEdit(true, false, false, true);
				
				ChangeKind change = ChangeKind.Contents;
				bool containsFormula;
				if (!worksheet.FormulaForCell(
					area.GetRow(), 
					area.GetColumn(), 
					value,
					ReferenceStyle.R1C1,
					out containsFormula,
					true))
					throw new ArgumentException("Invalid formula.");
				if (!area.IsSingleCell())
					this.UpdateChangeKind(containsFormula, ref change);
				this.NotifyChanged(change);
			}
		}
		public bool HasArray
		{
			get { return EnsureCharacters().IsLocked();}
		}
		public bool HasArrayDefined
		{
			get
			{
				return EnsureCharacters().IsHidden();
			}
		}
		/// <summary>
		/// Checks every area in turn, the primary area included, returning true at the first one
		/// with a comment.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasComments()
		{
			EnsureEditable();

			Drawings.DrawingObject.DrawingList comments = worksheet.drawings;
			if (comments != null)
			{
				int e = 0;
				do
				{
					global::CellRange region = GetArea(e);
					if (comments.HasComments(region.GetRow(), region.GetColumn(), region.GetBottomRow(), region.GetRightColumn()))
						return true;
				} while (++e < GetAreaCount());
			}
			return false;
		}
		public bool HasFormula
		{
			get
			{
				// The sheet state is synchronized before the top-left cell is checked for a
				// formula.
				worksheet.SyncState();
				return worksheet.ContainsFormula(area.GetRow(), area.GetColumn());
			}
		}
		public bool HasFormulaDefined
		{
			get
			{
				return EnsureCharacters().IsMerged();
			}
		}
		/// <summary>
		/// True when any validation is found for the range; the overlaps result is ignored.
		/// </summary>
		public bool HasValidation
		{
			get
			{
				EnsureEditable();

				bool overlaps;
				return worksheet.dataValidations.FindValidation(this, out overlaps) != null;
			}
		}
		public double Height
		{
			get
			{
				EnsureEditable();
				// Sums row heights in points over the primary area's rows; columns play no part.
				return worksheet.SumRowHeightsPoints(area.GetRow(), area.GetBottomRow());
			}
		}
		public bool Hidden
		{
			get
			{
				EnsureEditable();

				// Column selection is tested before row selection; a plain cell selection throws.
				if ((this.GetAreaFlags() & AreaFlags.Columns) != 0)
					return worksheet.IsColumnHidden(area.GetColumn());
				else if ((this.GetAreaFlags() & AreaFlags.Rows) != 0)
					return worksheet.IsRowHidden(area.GetRow());
				else
					throw new InvalidOperationException(GetLocale().ExpectedRows);
			}
			set
			{
				EnsureEditable();
				EnsureUnprotected();
				worksheet.ThrowIfProtected();
				bool IsColumn = SelectsColumns();
				this.PrepareDimensionEdit(SelectsRows(), IsColumn, false);
				AreaEnumerator it = new AreaEnumerator(this, IsColumn);
				global::CellRange region;
				while (it.Next(out region))
				{
					if (SelectsColumns())
						worksheet.HideColumns(region.GetColumn(), region.GetRightColumn(), value);
					else
					{
						worksheet.SetColumnsHidden(region.GetRow(), region.GetBottomRow(), value);
						worksheet.RefreshRowHeights();
					}
				}
				this.NotifyChanged(ChangeKind.Dimensions);
			}
		}
		public HAlign HorizontalAlignment
		{
			get
			{
				return EnsureCharacters().GetHorizontalAlignment();
			}
			set
			{
				EnsureEditable();
				this.PrepareEdit(false, false, false, true);

				bool modified = false;
				// The value is validated before any cell is changed; an invalid value throws
				// ArgumentException.
				if (RangeLimits.IsValidHAlign(value))
				{
					CellRangeCursor e = new CellRangeCursor(this, false);
					while (e.Current() != null)
					{
						if (e.Current().GetHorizontalAlignment() != value || !e.Current().IsAlignmentDefined())
						{
							FormatBuilder assembler = e.GetCellFormat();
							assembler.SetHorizontalAlignment(value);
							assembler.SetAlignmentDefined(true);
							modified = true;
						}
						e.WriteCurrentCell();
					}

					if (modified)
						this.NotifyChanged(ChangeKind.Format);
				}
				else
					throw new ArgumentException("Invalid HAlign value.");
			}
		}
		public bool HorizontalAlignmentDefined
		{
			get
			{
				return EnsureCharacters().IsHorizontalAlignmentDefined();
			}
		}
		public IHyperlinks Hyperlinks
		{
			get
			{
				return (IHyperlinks) this;
			}
		}
		/// <summary>
		/// A nonzero indent needs left, right or distributed alignment, so any other alignment is
		/// switched to left. Center with indent 2 becomes left. An indent of 0 keeps the alignment.
		/// </summary>
		public int IndentLevel
		{
			get
			{
				return EnsureCharacters().GetIndentLevel();
			}
			set
			{
				EnsureEditable();
				this.PrepareEdit(false, false, false, true);

				bool modified = false;
				// Validated before the cursor touches any cell.
				RangeLimits.CheckIndentLevel(value);
				CellRangeCursor e = new CellRangeCursor(this, false);
				while (e.Current() != null)
				{
					HAlign alignment = e.Current().GetHorizontalAlignment();
					if (value != 0 && alignment != HAlign.Left && alignment != HAlign.Right && alignment != HAlign.Distributed)
						alignment = HAlign.Left;

					if (e.Current().GetIndentLevel() != value ||
						e.Current().GetHorizontalAlignment() != alignment ||
						!e.Current().IsAlignmentDefined())
					{
						FormatBuilder assembler = e.GetCellFormat();
						assembler.SetIndentLevel(value);
						assembler.SetHorizontalAlignment(alignment);
						assembler.SetAlignmentDefined(true);
						modified = true;
					}
					e.WriteCurrentCell();
				}

				if (modified)
					this.NotifyChanged(ChangeKind.Format);
			}
		}
		public IInterior Interior
		{
			get
			{
				return EnsureCharacters().GetInterior();
			}
		}
		/// <summary>
		/// True only when the primary area and every extra area cover entire columns.
		/// </summary>
		public bool IsEntireColumns
		{
			get
			{
				if (!area.IsEntireColumns())
					return false;

				global::CellRange[] ar = GetAreas();
				if (ar != null)
					for (int i = 1; i < ar.Length; i++)
						if (!ar[i].IsEntireColumns())
							return false;
				return true;
			}
		}
		/// <summary>
		/// True only when every area covers entire rows.
		/// </summary>
		public bool IsEntireRows
		{
			get
			{
				if (!area.IsEntireRows())
					return false;

				global::CellRange[] ar = GetAreas();
				if (ar != null)
					for (int i = 1; i < ar.Length; i++)
						if (!ar[i].IsEntireRows())
							return false;
				return true;
			}
		}
		/// <summary>
		/// Valid only for a single-cell, single-area range, and throws otherwise. A blank cell
		/// returns false, and any other cell is evaluated first so the flag reflects its current
		/// state.
		/// </summary>
		public bool IsVolatileOrCircularFormula
		{
			get
			{
				EnsureEditable();

				if (!area.IsSingleCell() || GetAreas() != null)
					throw new InvalidOperationException();

				CalcEngine.CellRecordPointer record = worksheet.GetCellRecord(area.GetRow(), area.GetColumn());

				if (!record.IsBlank())
				{
					record.Evaluate();
					return record.IsVolatileOrCircular();
				}
				return false;
			}
		}
		public bool Locked
		{
			get
			{
				return EnsureCharacters().GetLocked();
			}
			// Same cursor pattern as AddIndent, marking the protection group defined.
			set
			{
				EnsureEditable();
				this.PrepareEdit(false, false, false, true);

				bool modified = false;

				CellRangeCursor e = new CellRangeCursor(this, false);
				while (e.Current() != null)
				{
					if (e.Current().GetLocked() != value || !e.Current().IsProtectionDefined())
					{
						FormatBuilder assembler = e.GetCellFormat();
						assembler.SetLocked(value);
						assembler.SetProtectionDefined(true);
						modified = true;
					}
					e.WriteCurrentCell();
				}

				if (modified)
					this.NotifyChanged(ChangeKind.Format);
			}
		}
		public bool LockedDefined
		{
			get
			{
				return EnsureCharacters().IsLockedDefined();
			}
		}
		public IRange MergeArea
		{
			get
			{
				EnsureEditable();
				SyncComments();

				return worksheet.pageBreaks.FindMergeArea((IRange) this);
			}
		}
		public bool MergeCells
		{
			get
			{
				EnsureEditable();
				// Checks only the top-left cell.
				return worksheet.IsMerged(Row, Column);
			}
			set
			{
				EnsureEditable();
				SetMerge(value);
			}
		}
		/// <summary>
		/// A single cell counts as defined. Otherwise the areas are checked in order, and the first
		/// that fails returns false.
		/// </summary>
		public bool MergeCellsDefined
		{
			get
			{
				EnsureEditable();
				if (IsSingleCell())
					return true;
				int k = 0;
				global::CellRange region = area;
				while (true)
				{
					if (!worksheet.pageBreaks.IsMergeAreaOrUnmerged(region))
						return false;
					if (++k >= GetAreaCount())
						break;
					region = GetAreas()[k];
				}
				return true;
			}
		}
		/// <summary>
		/// Only single-area ranges are matched: returns the first defined name that refers to this
		/// sheet and the primary area, otherwise null.
		/// </summary>
		public IName Name
		{
			get
			{
				EnsureEditable();

				if (GetAreaCount() == 1)
				{
					foreach (FormulaModel.DefinedName name in worksheet.Owner.GetNames().GetAll())
						if (name.RefersTo(worksheet, ref area))
							return name;
				}
				return null;
			}
		}
	}
}
