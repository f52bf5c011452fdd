/*
 * Page breaks and page setup for a worksheet, reached through nested classes of the sheet class.
 * Each PageBreak keeps a position (Index) and a span (Start..End) plus a link to its owning
 * collection, and drops that link when deleted. PageBreakBinder and PageBreakFieldReader read an
 * XML list of "brk" elements and pass on only the valid manual ones. PageSetupSettings keeps
 * margins in inches, header and footer text in three-slot arrays, and most switches packed into
 * one Flags word. Its public setters first load the sheet, then change a field and notify only on
 * a real change; other methods read and write the same state as binary records or XML.
 */
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using System;
using System.Text;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
	internal sealed partial class PageBreakCollection : IHPageBreaks, IVPageBreaks
	{
		/// <summary>
		/// One break in the owning collection. For column breaks Start and End run along the
		/// position that ranges of 1048575 are checked against, and for row breaks along the one
		/// checked against 16383.
		/// </summary>
		internal class PageBreak : IHPageBreak, IVPageBreak
		{
			private int Start;

			private int End;

			private PageBreakCollection owner;

			private int Index;

			public PageBreakExtent Extent
			{
				get
				{
					// Full only when the span starts at 0 and ends at the limit for this kind of
					// break. Start 0 with End 500 on a row break gives Partial.
					if (Start != 0 || End != (owner.isColumnBreaks ? 1048575 : 16383))
					{
						return PageBreakExtent.Partial;
					}
					return PageBreakExtent.Full;
				}
			}

			public IRange Location
			{
				get
				{
					// Refreshes the sheet before building the range, so the span returned is
					// current.
					Recalculate();
					return CreateLocation(owner);
				}
				set
				{
					// The owner is saved first because Delete sets it to null.
					PageBreakCollection collection = owner;
					Delete();
					try
					{
						// If adding at the new place throws, the break is added back at its old
						// position, which Start, Index and End still hold, and the exception is
						// rethrown. The collection ends up as it was.
						collection.黌(value);
					}
					catch (Exception)
					{
						collection.黌(CreateLocation(collection));
						throw;
					}
					NotifyChanged();
				}
			}

			public void Delete()
			{
				// Expects the break to still be attached: once a delete has cleared owner, a
				// second call dereferences null. The scan is linear over the first breakCount
				// slots. A break not found there is left alone.
				Recalculate();
				for (int num = 0; num < owner.breakCount; num++)
				{
					if (owner.breaks[num] == this)
					{
						owner.鳮(num);
						NotifyChanged();
						// Clearing the owner after the change notice stops later notices from this
						// detached object.
						owner = null;
						break;
					}
				}
			}

			internal PageBreak(PageBreakCollection collection, int index, int start, int end)
			{
				owner = collection;
				Index = index;
				Start = start;
				End = end;
			}

			internal int GetStart()
			{
				return Start;
			}

			internal void SetStart(int value)
			{
				Start = value;
			}

			internal int GetEnd()
			{
				return End;
			}

			internal void SetEnd(int value)
			{
				End = value;
			}

			internal int GetIndex()
			{
				return Index;
			}

			internal void SetIndex(int value)
			{
				Index = value;
			}

			internal void Recalculate()
			{
				owner.sheet.씓();
			}

			internal void GetSpan(int lower, int upper, out int index, out int start, out int end)
			{
				// The end is clamped to upper: End 16383 with upper 50 gives 50. Index and Start
				// are returned unchanged.
				index = Index;
				start = Start;
				end = Math.Min(End, upper);
			}

			private IRange CreateLocation(PageBreakCollection collection)
			{
				if (collection.isColumnBreaks)
				{
					// Column breaks put Start and End in the first and third arguments and Index
					// in the second and fourth. Row breaks swap these roles.
					return new CellRange(collection.sheet, new global::CellRange(Start, Index, End, Index));
				}
				return new CellRange(collection.sheet, new global::CellRange(Index, Start, Index, End));
			}

			internal bool IsAtOrBefore(int index, int start)
			{
				// True only when both the position and the start are at or before the given ones:
				// Index 3, Start 0 against (5, 2) is true, against (2, 9) is false.
				if (Index <= index)
				{
					return Start <= start;
				}
				return false;
			}

			private void NotifyChanged()
			{
				if (owner != null)
				{
					owner.鳮();
				}
			}

			internal bool SameAs(PageBreak other)
			{
				// Equal only when position, start and end all match. The owner is not compared.
				if (Index == other.Index && Start == other.Start)
				{
					return End == other.End;
				}
				return false;
			}
		}

		/// <summary>
		/// Holds the state shared while one break list is read: the reader, the collection being
		/// filled, and the limits each break is checked against.
		/// </summary>
		private sealed class PageBreakBinder
		{
			public sg_턶 Reader;

			public PageBreakCollection PageBreaks;

			public int MaxExtent;

			public int MaxIndex;

			internal void ReadAttribute()
			{
				switch (Reader.똣())
				{
				case "manualBreakCount":
					// The manual break count read here sets the size of the collection's breaks
					// array before any break is added.
					PageBreaks.breaks = new PageBreak[Reader.쪭()];
					break;
				default:
					// Attributes other than these two are skipped. "count" is read past and
					// ignored.
					Reader.셗();
					break;
				case "count":
					break;
				}
			}

			internal void ReadBreak()
			{
				PageBreakFieldReader fieldReader = new PageBreakFieldReader();
				fieldReader.Owner = this;
				string text = Reader.뜒();
				if (!(text == "brk"))
				{
					Reader.씓();
					return;
				}
				fieldReader.Id = 0;
				fieldReader.Min = 0;
				fieldReader.Max = 0;
				fieldReader.IsManual = false;
				fieldReader.IsPrintTitle = false;
				Reader.鳮(new sg_ャ(fieldReader.ReadAttribute));
				// Only a span starting at 0 is clamped. Min 0, max 2000000 with MaxExtent 1048575
				// becomes 0..1048575 and is kept, while min 5 with the same max fails the check
				// below and is dropped.
				if (fieldReader.Min == 0 && fieldReader.Max > MaxExtent)
				{
					fieldReader.Max = MaxExtent;
				}
				// Breaks that are not manual, or are print-title breaks, or are out of range or
				// have min above max, are dropped without an error.
				if (fieldReader.IsManual && !fieldReader.IsPrintTitle && fieldReader.Id >= 0 && fieldReader.Id <= MaxIndex && fieldReader.Min >= 0 && fieldReader.Min <= fieldReader.Max && fieldReader.Max <= MaxExtent)
				{
					PageBreaks.鷝(fieldReader.Id, fieldReader.Min, fieldReader.Max);
				}
			}
		}

		/// <summary>
		/// Collects one break's attributes. Flags default to false and numbers to 0 when missing.
		/// </summary>
		private sealed class PageBreakFieldReader
		{
			public int Id;

			public int Min;

			public int Max;

			public bool IsManual;

			public bool IsPrintTitle;

			public PageBreakBinder Owner;

			internal void ReadAttribute()
			{
				switch (Owner.Reader.똣())
				{
				case "id":
					Id = Owner.Reader.쪭();
					break;
				case "min":
					Min = Owner.Reader.쪭();
					break;
				case "max":
					Max = Owner.Reader.쪭();
					break;
				case "man":
					IsManual = Owner.Reader.쟠();
					break;
				case "pt":
					IsPrintTitle = Owner.Reader.쟠();
					break;
				default:
					Owner.Reader.셗();
					break;
				}
			}
		}
	}

	internal sealed partial class PageSetupSettings : IPageSetup
	{
		/// <summary>
		/// Packed switches: bit 1 set means over-then-down order, bit 2 set means portrait, bit 4
		/// use printer defaults, bit 8 black and white, bit 0x10 draft, bits 0x20 and 0x200 comment
		/// printing, bit 0x80 use first page number, bits 10-11 print errors.
		/// </summary>
		internal ushort Flags;

		internal double BottomMarginInches;

		internal bool HorizontallyCentered;

		internal bool VerticallyCentered;

		internal ushort PrinterCode;

		internal ushort Copies;

		internal bool GridlinesSet;

		internal int FirstPage;

		internal bool FitToPagesEnabled;

		internal ushort TallPages;

		internal ushort WidePages;

		/// <summary>
		/// Left, center and right sections at indexes 0, 1 and 2. HeaderTexts uses the same layout.
		/// </summary>
		internal string[] FooterTexts;

		internal double FooterMarginInches;

		internal string[] HeaderTexts;

		internal double HeaderMarginInches;

		internal double LeftMarginInches;

		internal PaperSize PaperCode;

		internal byte[] PrinterData;

		internal bool Gridlines;

		internal bool Headings;

		internal ushort HorizontalDpi;

		internal ushort VerticalDpi;

		internal double RightMarginInches;

		internal double TopMarginInches;

		internal int Scale;

		private readonly sg_呝 sheet;

		public bool BlackAndWhite
		{
			get
			{
				return GetBlackAndWhiteFlag();
			}
			set
			{
				EnsureLoaded();
				if (GetBlackAndWhiteFlag() != value)
				{
					SetBlackAndWhiteFlag(value);
					鳮();
				}
			}
		}

		public double BottomMargin
		{
			get
			{
				// Stored in inches, shown in points: 0.75 inches reads as 54. The setter divides
				// by 72, so 54 stores 0.75.
				return BottomMarginInches * 72.0;
			}
			set
			{
				EnsureLoaded();
				value /= 72.0;
				if (BottomMarginInches != value)
				{
					BottomMarginInches = value;
					鳮();
				}
			}
		}

		public string CenterFooter
		{
			get
			{
				EnsureLoaded();
				return FooterTexts[1];
			}
			set
			{
				EnsureLoaded();
				// The ref overload of 鳮 takes the array slot itself, so it writes the section in
				// place.
				鳮(ref FooterTexts[1], value);
			}
		}

		public string CenterHeader
		{
			get
			{
				EnsureLoaded();
				return HeaderTexts[1];
			}
			set
			{
				EnsureLoaded();
				鳮(ref HeaderTexts[1], value);
			}
		}

		public bool CenterHorizontally
		{
			get
			{
				return HorizontallyCentered;
			}
			set
			{
				EnsureLoaded();
				if (HorizontallyCentered != value)
				{
					HorizontallyCentered = value;
					鳮();
				}
			}
		}

		public bool CenterVertically
		{
			get
			{
				return VerticallyCentered;
			}
			set
			{
				EnsureLoaded();
				if (VerticallyCentered != value)
				{
					VerticallyCentered = value;
					鳮();
				}
			}
		}

		public bool Draft
		{
			get
			{
				return GetDraftFlag();
			}
			set
			{
				EnsureLoaded();
				if (GetDraftFlag() != value)
				{
					SetDraftFlag(value);
					鳮();
				}
			}
		}

		public int FirstPageNumber
		{
			get
			{
				// Reads 0 whenever the use-first-page flag is clear, whatever FirstPage holds.
				if (!GetUseFirstPageFlag())
				{
					return 0;
				}
				return FirstPage;
			}
			set
			{
				EnsureLoaded();
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException($"IPageSetup.FirstPageNumber must be between 0 and {int.MaxValue}.");
				}
				// Zero turns the flag off and leaves FirstPage as it was. Setting 0 while the flag
				// is already off returns with no notice.
				if (value == 0)
				{
					if (!GetUseFirstPageFlag())
					{
						return;
					}
					SetUseFirstPageFlag(false);
				}
				else
				{
					if (GetUseFirstPageFlag() && FirstPage == value)
					{
						return;
					}
					SetUseFirstPageFlag(true);
					FirstPage = value;
				}
				鳮();
			}
		}

		public bool FitToPages
		{
			get
			{
				return FitToPagesEnabled;
			}
			set
			{
				EnsureLoaded();
				if (FitToPagesEnabled != value)
				{
					FitToPagesEnabled = value;
					鳮();
				}
			}
		}

		public int FitToPagesTall
		{
			get
			{
				return TallPages;
			}
			set
			{
				EnsureLoaded();
				鳮(value);
				bool fit = FitToPagesEnabled;
				// A nonzero count turns fit-to-pages on. Zero turns it off only if the width count
				// is also 0. With Tall 0 and Wide 2 the switch keeps its old value.
				if (value != 0)
				{
					fit = true;
				}
				else if (WidePages == 0)
				{
					fit = false;
				}
				if (TallPages != value || fit != FitToPagesEnabled)
				{
					FitToPagesEnabled = fit;
					// The cast keeps only the low 16 bits. The 鳮(value) call above comes before
					// any field is changed.
					TallPages = (ushort)value;
					鳮();
				}
			}
		}

		public int FitToPagesWide
		{
			get
			{
				return WidePages;
			}
			set
			{
				EnsureLoaded();
				鳮(value);
				bool fit = FitToPagesEnabled;
				// Mirrors FitToPagesTall, with TallPages as the other count checked when the value
				// is 0.
				if (value != 0)
				{
					fit = true;
				}
				else if (TallPages == 0)
				{
					fit = false;
				}
				if (WidePages != value || fit != FitToPagesEnabled)
				{
					FitToPagesEnabled = fit;
					WidePages = (ushort)value;
					鳮();
				}
			}
		}

		public double FooterMargin
		{
			get
			{
				return FooterMarginInches * 72.0;
			}
			set
			{
				EnsureLoaded();
				value /= 72.0;
				if (FooterMarginInches != value)
				{
					FooterMarginInches = value;
					鳮();
				}
			}
		}

		public double HeaderMargin
		{
			get
			{
				return HeaderMarginInches * 72.0;
			}
			set
			{
				EnsureLoaded();
				value /= 72.0;
				if (HeaderMarginInches != value)
				{
					HeaderMarginInches = value;
					鳮();
				}
			}
		}

		public string LeftFooter
		{
			get
			{
				EnsureLoaded();
				return FooterTexts[0];
			}
			set
			{
				EnsureLoaded();
				鳮(ref FooterTexts[0], value);
			}
		}

		public string LeftHeader
		{
			get
			{
				EnsureLoaded();
				return HeaderTexts[0];
			}
			set
			{
				EnsureLoaded();
				鳮(ref HeaderTexts[0], value);
			}
		}

		public double LeftMargin
		{
			get
			{
				return LeftMarginInches * 72.0;
			}
			set
			{
				EnsureLoaded();
				value /= 72.0;
				if (LeftMarginInches != value)
				{
					LeftMarginInches = value;
					鳮();
				}
			}
		}

		public Order Order
		{
			get
			{
				return GetOrder();
			}
			set
			{
				EnsureLoaded();
				if (GetOrder() != value)
				{
					SetOrder(value);
					鳮();
				}
			}
		}

		public PageOrientation Orientation
		{
			get
			{
				EnsureLoaded();
				黌();
				return GetOrientation();
			}
			set
			{
				EnsureLoaded();
				黌();
				if (GetOrientation() != value)
				{
					SetOrientation(value);
					鳮();
				}
			}
		}

		public int PrintQuality
		{
			get
			{
				EnsureLoaded();
				黌();
				return HorizontalDpi;
			}
			set
			{
				EnsureLoaded();
				// Casting to ushort and comparing rejects anything outside 0..65535: 70000 casts
				// to 4464, which differs, so it throws.
				if ((ushort)value != value)
				{
					throw new ArgumentOutOfRangeException("PrintQuality must be between 0 and 65535.");
				}
				黌();
				// Setting 0 also zeroes the vertical DPI, so a 0 request still counts as a change
				// when only VerticalDpi was nonzero.
				if (HorizontalDpi != value || (value == 0 && VerticalDpi != 0))
				{
					HorizontalDpi = (ushort)value;
					if (value == 0)
					{
						VerticalDpi = 0;
					}
					鳮();
				}
			}
		}

		public int PrintQualityVertical
		{
			get
			{
				EnsureLoaded();
				黌();
				return VerticalDpi;
			}
			set
			{
				EnsureLoaded();
				if ((ushort)value != value)
				{
					throw new ArgumentOutOfRangeException("PrintQualityVertical must be between 0 and 65535.");
				}
				黌();
				if (VerticalDpi != value)
				{
					VerticalDpi = (ushort)value;
					鳮();
				}
			}
		}

		public PaperSize PaperSize
		{
			get
			{
				EnsureLoaded();
				黌();
				return PaperCode;
			}
			set
			{
				EnsureLoaded();
				黌();
				if (PaperCode != value)
				{
					PaperCode = value;
					鳮();
				}
			}
		}

		public PrintLocation PrintComments
		{
			get
			{
				return GetPrintComments();
			}
			set
			{
				EnsureLoaded();
				if (GetPrintComments() != value)
				{
					SetPrintComments(value);
					鳮();
				}
			}
		}

		public PrintErrors PrintErrors
		{
			get
			{
				return GetPrintErrors();
			}
			set
			{
				EnsureLoaded();
				if (GetPrintErrors() != value)
				{
					SetPrintErrors(value);
					鳮();
				}
			}
		}

		public bool PrintGridlines
		{
			get
			{
				return Gridlines;
			}
			set
			{
				EnsureLoaded();
				// Setting a value while GridlinesSet is false marks it set and notifies, even when
				// Gridlines already equals the value.
				if (Gridlines != value || !GridlinesSet)
				{
					Gridlines = value;
					GridlinesSet = true;
					鳮();
				}
			}
		}

		public bool PrintHeadings
		{
			get
			{
				return Headings;
			}
			set
			{
				EnsureLoaded();
				if (Headings != value)
				{
					Headings = value;
					鳮();
				}
			}
		}

		public bool PrintNotes
		{
			get
			{
				// Any comment mode other than NoComments reads as true. Setting true always picks
				// SheetEnd, never InPlace.
				return GetPrintComments() != PrintLocation.NoComments;
			}
			set
			{
				PrintComments = value ? PrintLocation.SheetEnd : PrintLocation.NoComments;
			}
		}

		public string PrintArea
		{
			get
			{
				EnsureLoaded();
				try
				{
					// The print area is kept as a sheet-level name. Any failure while evaluating
					// it, including a missing name, gives "".
					IRange range = sheet.EvaluateRange(sheet.웱().꾚);
					if (range != null)
					{
						return range.Address;
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				EnsureLoaded();
				if (value != null && value.Length != 0)
				{
					// A non-empty value must parse as an A1 reference or an ArgumentException is
					// thrown. The name then stores "=" plus the parsed address.
					IRange range = sheet.鳮(value, ReferenceStyle.A1);
					if (range == null)
					{
						throw new ArgumentException("Invalid print area: '" + value + "'.");
					}
					sheet.Names.Add(sheet.웱().꾚, "=" + range.Address, ReferenceStyle.A1);
					return;
				}
				// A null or empty value deletes the print-area name if there is one.
				IName name = sheet.Names[sheet.웱().꾚];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		public string PrintTitleColumns
		{
			get
			{
				EnsureLoaded();
				try
				{
					// Title columns and title rows share one name. Only the areas that span entire
					// columns are kept here, joined by the separator from 龻().
					IRange range = sheet.鳮(sheet.웱().낉, ReferenceStyle.A1);
					if (range != null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						for (int num = 0; num < range.AreaCount; num++)
						{
							IRange area = range.GetArea(num);
							if (area.IsEntireColumns)
							{
								if (stringBuilder.Length != 0)
								{
									stringBuilder.Append(sheet.웱().龻());
								}
								stringBuilder.Append(area.Address);
							}
						}
						return stringBuilder.ToString();
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				EnsureLoaded();
				IRange range = null;
				if (value != null && value.Length != 0)
				{
					range = sheet.鳮(value, ReferenceStyle.A1);
					// A value is accepted only as one area that does not span entire rows. A cell
					// range such as "B3:C5" is widened to its entire columns below.
					if (range == null || range.AreaCount != 1 || range.IsEntireRows)
					{
						throw new ArgumentException("Invalid print title columns: '" + value + "'.");
					}
				}
				sg_뎗 book = sheet.Book;
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append('=');
				if (range != null)
				{
					if (!range.IsEntireColumns)
					{
						range = range.EntireColumn;
					}
					stringBuilder.Append(range.Address);
				}
				// The current title rows are read before the name is rewritten, so they stay in
				// the combined formula: columns $A:$B with rows $1:$2 become "=$A:$B", the
				// separator, then "$1:$2".
				string printTitleRows = PrintTitleRows;
				if (printTitleRows.Length != 0)
				{
					if (stringBuilder.Length > 1)
					{
						stringBuilder.Append(book.칩().龻());
					}
					stringBuilder.Append(printTitleRows);
				}
				// A length of 1 means only "=" was written, with neither columns nor rows. Then
				// the shared name is deleted.
				if (stringBuilder.Length > 1)
				{
					sheet.Names.Add(sheet.웱().낉, stringBuilder.ToString(), ReferenceStyle.A1);
					return;
				}
				IName name = sheet.Names[sheet.웱().낉];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		public string PrintTitleRows
		{
			get
			{
				EnsureLoaded();
				try
				{
					IRange range = sheet.鳮(sheet.웱().낉, ReferenceStyle.A1);
					if (range != null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						for (int num = 0; num < range.AreaCount; num++)
						{
							IRange area = range.GetArea(num);
							if (area.IsEntireRows)
							{
								if (stringBuilder.Length != 0)
								{
									stringBuilder.Append(sheet.웱().龻());
								}
								stringBuilder.Append(area.Address);
							}
						}
						return stringBuilder.ToString();
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				EnsureLoaded();
				IRange range = null;
				if (value != null && value.Length != 0)
				{
					range = sheet.鳮(value, ReferenceStyle.A1);
					// Mirrors the title-columns setter. A value must be one area that does not
					// span entire columns, and the existing title columns go first in the combined
					// formula.
					if (range == null || range.AreaCount != 1 || range.IsEntireColumns)
					{
						throw new ArgumentException("Invalid print title rows: '" + value + "'.");
					}
				}
				sg_뎗 book = sheet.Book;
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append('=');
				stringBuilder.Append(PrintTitleColumns);
				if (range != null)
				{
					if (!range.IsEntireRows)
					{
						range = range.EntireRow;
					}
					if (stringBuilder.Length > 1)
					{
						stringBuilder.Append(book.칩().龻());
					}
					stringBuilder.Append(range.Address);
				}
				if (stringBuilder.Length > 1)
				{
					sheet.Names.Add(sheet.웱().낉, stringBuilder.ToString(), ReferenceStyle.A1);
					return;
				}
				IName name = sheet.Names[sheet.웱().낉];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		public string RightFooter
		{
			get
			{
				EnsureLoaded();
				return FooterTexts[2];
			}
			set
			{
				EnsureLoaded();
				鳮(ref FooterTexts[2], value);
			}
		}

		public string RightHeader
		{
			get
			{
				EnsureLoaded();
				return HeaderTexts[2];
			}
			set
			{
				EnsureLoaded();
				鳮(ref HeaderTexts[2], value);
			}
		}

		public double RightMargin
		{
			get
			{
				return RightMarginInches * 72.0;
			}
			set
			{
				EnsureLoaded();
				value /= 72.0;
				if (RightMarginInches != value)
				{
					RightMarginInches = value;
					鳮();
				}
			}
		}

		public double TopMargin
		{
			get
			{
				return TopMarginInches * 72.0;
			}
			set
			{
				EnsureLoaded();
				value /= 72.0;
				if (TopMarginInches != value)
				{
					TopMarginInches = value;
					鳮();
				}
			}
		}

		public int Zoom
		{
			get
			{
				EnsureLoaded();
				黌();
				// While fit-to-pages is on, Scale is not reported and the zoom reads as 100.
				if (FitToPagesEnabled)
				{
					return 100;
				}
				return Scale;
			}
			set
			{
				EnsureLoaded();
				// Only 10 to 400 is accepted. A valid set also turns fit-to-pages off, so it
				// notifies even when Scale is unchanged.
				if (value < 10 || value > 400)
				{
					throw new ArgumentOutOfRangeException("Page setup zoom must be between 10 and 400.");
				}
				黌();
				if (Scale != value || FitToPagesEnabled)
				{
					FitToPagesEnabled = false;
					Scale = value;
					鳮();
				}
			}
		}

		internal PageSetupSettings(sg_呝 owner)
		{
			sheet = owner;
			// Flags starts with only bit 4, use printer defaults. Margins are in inches and the
			// fit counts start at 1.
			Flags = 4;
			HeaderTexts = new string[3] { "", "", "" };
			FirstPage = TallPages = WidePages = 1;
			FooterTexts = new string[3] { "", "", "" };
			BottomMarginInches = (TopMarginInches = 0.75);
			LeftMarginInches = (RightMarginInches = 0.7);
			HeaderMarginInches = (FooterMarginInches = 0.3);
			Scale = 255;
			GridlinesSet = true;
		}

		/// <summary>
		/// Replaces the constructor's margins with a second set of defaults: 1.0 top and bottom,
		/// 0.75 left and right, 0.5 header and footer.
		/// </summary>
		internal void ApplyLegacyMargins()
		{
			BottomMarginInches = (TopMarginInches = 1.0);
			LeftMarginInches = (RightMarginInches = 0.75);
			HeaderMarginInches = (FooterMarginInches = 0.5);
		}

		internal bool GetBlackAndWhiteFlag()
		{
			return (Flags & 8) != 0;
		}

		internal void SetBlackAndWhiteFlag(bool value)
		{
			if (value)
			{
				Flags = (ushort)(Flags | 8u);
			}
			else
			{
				Flags = (ushort)(Flags & 0xFFF7u);
			}
		}

		internal bool GetDraftFlag()
		{
			return (Flags & 0x10) != 0;
		}

		internal void SetDraftFlag(bool value)
		{
			if (value)
			{
				Flags = (ushort)(Flags | 0x10u);
			}
			else
			{
				Flags = (ushort)(Flags & 0xFFEFu);
			}
		}

		internal bool GetUseFirstPageFlag()
		{
			return (Flags & 0x80) != 0;
		}

		internal void SetUseFirstPageFlag(bool value)
		{
			if (value)
			{
				Flags = (ushort)(Flags | 0x80u);
			}
			else
			{
				Flags = (ushort)(Flags & 0xFF7Fu);
			}
		}

		internal bool GetUsePrinterDefaultsFlag()
		{
			return (Flags & 4) != 0;
		}

		internal void SetUsePrinterDefaultsFlag(bool value)
		{
			if (value)
			{
				Flags = (ushort)(Flags | 4u);
			}
			else
			{
				Flags = (ushort)(Flags & 0xFFFBu);
			}
		}

		internal Order GetOrder()
		{
			if ((Flags & 1) == 0)
			{
				return Order.DownThenOver;
			}
			return Order.OverThenDown;
		}

		internal void SetOrder(Order value)
		{
			if (value == Order.OverThenDown)
			{
				Flags = (ushort)(Flags | 1u);
			}
			else
			{
				Flags = (ushort)(Flags & 0xFFFEu);
			}
		}

		internal PageOrientation GetOrientation()
		{
			if ((Flags & 2) == 0)
			{
				return PageOrientation.Landscape;
			}
			return PageOrientation.Portrait;
		}

		internal void SetOrientation(PageOrientation value)
		{
			if (value == PageOrientation.Landscape)
			{
				Flags = (ushort)(Flags & 0xFFFDu);
			}
			else
			{
				Flags = (ushort)(Flags | 2u);
			}
		}

		internal PrintLocation GetPrintComments()
		{
			// Both bits 0x20 and 0x200 give SheetEnd, 0x20 alone gives InPlace. 0x200 alone, like
			// neither bit, reads as NoComments.
			switch (Flags & 0x220)
			{
			case 544:
				return PrintLocation.SheetEnd;
			case 32:
				return PrintLocation.InPlace;
			default:
				return PrintLocation.NoComments;
			}
		}

		internal void SetPrintComments(PrintLocation value)
		{
			// Both comment bits are cleared first, so NoComments leaves them both off.
			Flags = (ushort)(Flags & 0xFDDFu);
			if (value == PrintLocation.SheetEnd)
			{
				Flags = (ushort)(Flags | 0x220u);
			}
			else if (value == PrintLocation.InPlace)
			{
				Flags = (ushort)(Flags | 0x20u);
			}
		}

		internal PrintErrors GetPrintErrors()
		{
			return (PrintErrors)((Flags & 0xC00) >> 10);
		}

		internal void SetPrintErrors(PrintErrors value)
		{
			// Bits 10-11 are cleared and the enum value shifted in. Only values that fit in two
			// bits stay within those bits.
			Flags = (ushort)((Flags & ~0xC00) | ((int)value << 10));
		}

		internal void EnsureLoaded()
		{
			sheet.씓();
		}

		internal void CopyFrom(PageSetupSettings source)
		{
			// The text arrays are copied into new arrays, so later edits to one sheet's headers do
			// not reach the other. PrinterData is assigned by reference, so both share one byte
			// array.
			Flags = source.Flags;
			BottomMarginInches = source.BottomMarginInches;
			HorizontallyCentered = source.HorizontallyCentered;
			VerticallyCentered = source.VerticallyCentered;
			PrinterCode = source.PrinterCode;
			Copies = source.Copies;
			GridlinesSet = source.GridlinesSet;
			FirstPage = source.FirstPage;
			FitToPagesEnabled = source.FitToPagesEnabled;
			TallPages = source.TallPages;
			WidePages = source.WidePages;
			FooterTexts = new string[source.FooterTexts.Length];
			for (int i = 0; i < FooterTexts.Length; i++)
			{
				FooterTexts[i] = source.FooterTexts[i];
			}
			// Unlike the other fields, the footer margin goes through its public property. It is
			// converted to points and back, and the setter's load and change notice run.
			FooterMargin = source.FooterMargin;
			HeaderTexts = new string[source.HeaderTexts.Length];
			for (int j = 0; j < HeaderTexts.Length; j++)
			{
				HeaderTexts[j] = source.HeaderTexts[j];
			}
			HeaderMarginInches = source.HeaderMarginInches;
			LeftMarginInches = source.LeftMarginInches;
			PaperCode = source.PaperCode;
			PrinterData = source.PrinterData;
			Gridlines = source.Gridlines;
			Headings = source.Headings;
			HorizontalDpi = source.HorizontalDpi;
			VerticalDpi = source.VerticalDpi;
			RightMarginInches = source.RightMarginInches;
			TopMarginInches = source.TopMarginInches;
			Scale = source.Scale;
		}

		internal void WriteFooter(ref sg_ꝴ buffer)
		{
			WriteHeaderFooter(ref buffer, FooterTexts);
		}

		internal void WriteHeader(ref sg_ꝴ buffer)
		{
			WriteHeaderFooter(ref buffer, HeaderTexts);
		}

		internal void WriteHeaderFooter(ref sg_ꝴ buffer, string[] texts)
		{
			// Writes a leading 0 first. Then each section is written with the first character of
			// the matching 둅 entry.
			buffer.ꆙ(0);
			for (int i = 0; i < texts.Length; i++)
			{
				鳮(ref buffer, texts[i], 둅[i][0]);
			}
		}

		internal void ReadPrinterCode(sg_姷 reader)
		{
			PrinterCode = reader.맟();
		}

		internal void ReadFooterRecord(sg_姷 reader)
		{
			// When reader.ꤑ() is 0 the existing footer texts are kept.
			if (reader.ꤑ() != 0)
			{
				reader.鳮(ref reader.dpu);
				ParseFooter(ref reader.dpu);
			}
		}

		internal void ReadHeaderRecord(sg_姷 reader)
		{
			if (reader.ꤑ() != 0)
			{
				reader.鳮(ref reader.dpu);
				ParseHeader(ref reader.dpu);
			}
		}

		internal void ReadPrinterSettings(sg_姷 reader)
		{
			byte[] array = new byte[reader.ꤑ()];
			reader.鳮(array, 0, array.Length);
			PrinterData = array;
		}

		internal void AppendPrinterSettings(sg_姷 reader)
		{
			// Grows PrinterData by reader.ꤑ() bytes: the old bytes are copied first and the new
			// ones read in after them, so 100 existing plus 20 gives 120. PrinterData must already
			// be set.
			byte[] array = new byte[PrinterData.Length + reader.ꤑ()];
			ArrayUtil.鳮(PrinterData, array, PrinterData.Length);
			reader.鳮(array, PrinterData.Length, reader.ꤑ());
			PrinterData = array;
		}

		internal void ReadPageSetupRecord(sg_姷 reader)
		{
			// The fields are read in the fixed order of the record. Reordering these lines would
			// put values in the wrong fields.
			PaperCode = (PaperSize)reader.맟();
			Scale = reader.맟();
			FirstPage = reader.맟();
			WidePages = reader.맟();
			TallPages = reader.맟();
			Flags = reader.맟();
			HorizontalDpi = reader.맟();
			VerticalDpi = reader.맟();
			((sg_夈)reader).鳮(ref HeaderMarginInches);
			((sg_夈)reader).鳮(ref FooterMarginInches);
			Copies = reader.맟();
		}

		internal void ReadPrintOptions(sg_턶 reader)
		{
			PrintOptionsReader optionsReader = new PrintOptionsReader();
			optionsReader.crm = reader;
			optionsReader.鷝 = this;
			optionsReader.crm.鳮(new sg_ャ(optionsReader.鳮));
			optionsReader.crm.옂();
		}

		internal void WritePrintOptions(sg_툥 writer)
		{
			// The element is written only when some option differs from its default: any option
			// on, or gridlines never set.
			if (HorizontallyCentered || VerticallyCentered || Headings || Gridlines || !GridlinesSet)
			{
				writer.鷝("printOptions");
				writer.黌("horizontalCentered", HorizontallyCentered);
				writer.黌("verticalCentered", VerticallyCentered);
				writer.黌("headings", Headings);
				writer.黌("gridLines", Gridlines);
				writer.鷝("gridLinesSet", GridlinesSet);
				writer.ꍷ();
			}
		}

		internal void ReadPageSetup(sg_턶 reader)
		{
			PageSetupReader setupReader = new PageSetupReader();
			setupReader.crn = reader;
			setupReader.鷝 = this;
			// The use-printer-defaults flag is cleared before the attributes are read, so a
			// pageSetup element that is read marks the settings as its own.
			鷝();
			SetUsePrinterDefaultsFlag(false);
			setupReader.crn.鳮(new sg_ャ(setupReader.鳮));
			setupReader.crn.옂();
		}

		internal void WritePageSetup(sg_툥 writer, string prefix, bool compact)
		{
			// Written only when something is not default. In compact mode the fit counts, page
			// order, comment and error modes and scale are neither tested nor written.
			if ((!compact && (WidePages != 1 || TallPages != 1 || GetOrder() != 0 || GetPrintComments() != PrintLocation.NoComments || GetPrintErrors() != 0)) || !GetUsePrinterDefaultsFlag() || GetBlackAndWhiteFlag() || GetDraftFlag() || GetUseFirstPageFlag() || Copies > 1)
			{
				writer.ꆙ(prefix, "pageSetup");
				if (!GetUsePrinterDefaultsFlag())
				{
					// Letter paper, scale 100, and DPI of 0 or 600 are left out. Copies are
					// written only above 1.
					if (PaperCode != PaperSize.Letter)
					{
						writer.鳮("paperSize", (int)PaperCode);
					}
					if (Scale != 100 && !compact)
					{
						writer.鳮("scale", Scale);
					}
				}
				if (GetUseFirstPageFlag() && FirstPage != 1)
				{
					writer.鳮("firstPageNumber", FirstPage);
				}
				if (!compact)
				{
					if (WidePages != 1)
					{
						writer.鳮("fitToWidth", WidePages);
					}
					if (TallPages != 1)
					{
						writer.鳮("fitToHeight", TallPages);
					}
					if (GetOrder() == Order.OverThenDown)
					{
						writer.鷝("pageOrder", "overThenDown");
					}
				}
				if (!GetUsePrinterDefaultsFlag())
				{
					writer.鷝("orientation", (GetOrientation() == PageOrientation.Landscape) ? "landscape" : "portrait");
				}
				else if (!compact)
				{
					writer.鳮("usePrinterDefaults", false);
				}
				writer.黌("blackAndWhite", GetBlackAndWhiteFlag());
				writer.黌("draft", GetDraftFlag());
				if (GetPrintComments() != PrintLocation.NoComments && !compact)
				{
					writer.鷝("cellComments", (GetPrintComments() == PrintLocation.InPlace) ? "asDisplayed" : "atEnd");
				}
				writer.黌("useFirstPageNumber", GetUseFirstPageFlag());
				if (!compact)
				{
					string text = null;
					// AsDisplayed leaves text null, so no errors attribute is written.
					switch (GetPrintErrors())
					{
					case PrintErrors.AsBlank:
						text = "blank";
						break;
					case PrintErrors.AsDash:
						text = "dash";
						break;
					case PrintErrors.AsNA:
						text = "NA";
						break;
					case PrintErrors.AsDisplayed:
						break;
					}
					if (text != null)
					{
						writer.鷝("errors", text);
					}
				}
				if (!GetUsePrinterDefaultsFlag())
				{
					if (HorizontalDpi != 0 && HorizontalDpi != 600)
					{
						writer.鳮("horizontalDpi", HorizontalDpi);
					}
					if (VerticalDpi != 0 && VerticalDpi != 600)
					{
						writer.鳮("verticalDpi", VerticalDpi);
					}
					if (Copies > 1)
					{
						writer.鳮("copies", Copies);
					}
				}
				writer.ꍷ();
			}
		}

		internal void ReadHeaderFooter(sg_턶 reader)
		{
			HeaderFooterReader headerFooterReader = new HeaderFooterReader();
			headerFooterReader.cro = reader;
			headerFooterReader.crp = this;
			headerFooterReader.cro.鳮(new sg_ャ(headerFooterReader.鳮));
			headerFooterReader.cro.黌(new sg_ャ(headerFooterReader.鷝));
		}

		internal void WriteHeaderFooterXml(sg_툥 writer, string prefix)
		{
			// A section counts as text only when it is non-null and non-empty. With no text in any
			// section the headerFooter element is left out.
			bool hasHeader = HasAnyText(HeaderTexts);
			bool hasFooter = HasAnyText(FooterTexts);
			if (hasHeader || hasFooter)
			{
				writer.ꆙ(prefix, "headerFooter");
				if (hasHeader)
				{
					WriteHeaderFooterElement(writer, prefix, "oddHeader", HeaderTexts);
				}
				if (hasFooter)
				{
					WriteHeaderFooterElement(writer, prefix, "oddFooter", FooterTexts);
				}
				writer.ꍷ();
			}
		}

		private bool HasAnyText(string[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (texts[i] != null && texts[i].Length != 0)
				{
					return true;
				}
			}
			return false;
		}

		private void WriteHeaderFooterElement(sg_툥 writer, string prefix, string elementName, string[] texts)
		{
			writer.ꆙ(prefix, elementName);
			for (int i = 0; i < texts.Length; i++)
			{
				string text = texts[i];
				// Each non-empty section is written as "&", then its 둅 code, then its text. Empty
				// sections add nothing.
				if (text != null && text.Length != 0)
				{
					writer.ꆙ().WriteString("&");
					writer.ꆙ().WriteString(둅[i]);
					writer.鳮(text);
				}
			}
			writer.ꍷ();
		}

		internal void ParseFooter(ref sg_ꝴ text)
		{
			// Splits the text into the three footer sections through 鷝. ParseHeader does the same
			// for the header array.
			鷝(ref text, FooterTexts);
		}

		internal void ParseHeader(ref sg_ꝴ text)
		{
			鷝(ref text, HeaderTexts);
		}
	}
}
