using System;
using System.Collections;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, ISheetInternal, ITab, IIndexedSheet<Worksheet>
{
	internal partial class CellRange : IRange, IEnumerable, IPrintable, IHyperlinks
	{
		private readonly Worksheet worksheet;

		/// <summary>
		/// Most members read only this area. Multi-area work goes through GetArea and AreaCount.
		/// </summary>
		private global::CellRange area;

		public string NumberFormat
		{
			get
			{
				return this.EnsureCharacters().GetNumberFormat();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(false, false, false, true);
				WorkbookSetImpl book = this.worksheet.Book;
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				book.formatText.SetText(value);
				// An empty format string is normalized before lookup. An unknown format throws,
				// and no cell has been touched yet.
				if (book.formatText.Length() == 0)
				{
					(book.Formatter()).Normalize(ref book.formatText);
				}
				NumberFormatEntry format = this.worksheet.Owner.NumberFormats().Find(book.formatText, false);
				if (format == null)
				{
					throw new ArgumentException("Invalid number format.");
				}
				bool flag = false;
				Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
				// The loop ends only when CurrentFormat returns null, so WriteCurrentCell must run
				// for every cell, changed or not. A record is rewritten only when the value
				// differs or alignment or number format is not yet defined.
				while (cursor.CurrentFormat() != null)
				{
					if (cursor.CurrentFormat().NumberFormat() != format || !cursor.CurrentFormat().IsNumberFormatDefined())
					{
						FormatRecord record = cursor.GetCellFormat();
						record.SetNumberFormat(format);
						record.SetNumberFormatDefined(true);
						flag = true;
					}
					cursor.WriteCurrentCell();
				}
				// Cell states are reset even when nothing changed. The change event fires only
				// after an actual change.
				this.ResetCellStates();
				if (flag)
				{
					this.OnChanged(RangeChange.Formats);
				}
			}
		}

		public SpreadsheetGear.NumberFormatType NumberFormatType
		{
			get
			{
				this.EnsureEditable();
				// Only the top-left cell's format is classified.
				NumberFormatEntry.NumberFormatFlags flags = this.worksheet.GetFormatAt(this.Row, this.Column).NumberFormat().Flags();
				switch (flags & NumberFormatEntry.NumberFormatFlags.CategoryMask)
				{
				case NumberFormatEntry.NumberFormatFlags.NoCategory:
					// HasTime is tested before HasDigits, so an uncategorised format with both
					// reports Time.
					if ((flags & NumberFormatEntry.NumberFormatFlags.HasTime) != 0)
					{
						return SpreadsheetGear.NumberFormatType.Time;
					}
					if ((flags & NumberFormatEntry.NumberFormatFlags.HasDigits) != 0)
					{
						return SpreadsheetGear.NumberFormatType.Number;
					}
					return SpreadsheetGear.NumberFormatType.None;
				case NumberFormatEntry.NumberFormatFlags.General:
					return SpreadsheetGear.NumberFormatType.General;
				case NumberFormatEntry.NumberFormatFlags.Currency:
					return SpreadsheetGear.NumberFormatType.Currency;
				case NumberFormatEntry.NumberFormatFlags.Date:
					return SpreadsheetGear.NumberFormatType.Date;
				case NumberFormatEntry.NumberFormatFlags.Time:
					return SpreadsheetGear.NumberFormatType.Time;
				// Date and Time together count as DateTime. An unknown category falls back to
				// General.
				case NumberFormatEntry.NumberFormatFlags.Date | NumberFormatEntry.NumberFormatFlags.Time:
					return SpreadsheetGear.NumberFormatType.DateTime;
				case NumberFormatEntry.NumberFormatFlags.Scientific:
					return SpreadsheetGear.NumberFormatType.Scientific;
				case NumberFormatEntry.NumberFormatFlags.Percent:
					return SpreadsheetGear.NumberFormatType.Percent;
				case NumberFormatEntry.NumberFormatFlags.Fraction:
					return SpreadsheetGear.NumberFormatType.Fraction;
				case NumberFormatEntry.NumberFormatFlags.Text:
					return SpreadsheetGear.NumberFormatType.Text;
				default:
					return SpreadsheetGear.NumberFormatType.General;
				}
			}
		}

		public bool NumberFormatDefined
		{
			get
			{
				return this.EnsureCharacters().IsNumberFormatDefined();
			}
		}

		public int Orientation
		{
			get
			{
				return this.EnsureCharacters().GetOrientation();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(false, false, false, true);
				// Accepted values are -90 to 90 inclusive, or 255.
				if (value >= -90 && value <= 90 || value == 255)
				{
					bool flag = false;
					Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
					while (cursor.CurrentFormat() != null)
					{
						if (cursor.CurrentFormat().Orientation() != value || !cursor.CurrentFormat().IsAlignmentDefined())
						{
							FormatRecord record = cursor.GetCellFormat();
							record.SetOrientation(value);
							record.SetAlignmentDefined(true);
							flag = true;
						}
						cursor.WriteCurrentCell();
					}
					if (flag)
					{
						// Rotated text can change row heights, so they are refreshed before the
						// change event.
						this.RefreshRowHeights();
						this.OnChanged(RangeChange.Formats);
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException("Invalid Orientation.");
				}
			}
		}

		public bool OrientationDefined
		{
			get
			{
				return this.EnsureCharacters().IsOrientationDefined();
			}
		}

		public int OutlineLevel
		{
			get
			{
				this.EnsureEditable();
				this.EnsureOutlineTarget();
				bool flag;
				return this.GetOutlineLevel(out flag) + 1;
			}
			set
			{
				this.EnsureEditable();
				// The public level runs 1–8 and is stored 0–7. For example, setting 3 stores 2,
				// and the getter adds the 1 back.
				if (value >= 1 && value <= 8)
				{
					this.EnsureOutlineTarget();
					this.worksheet.ThrowIfProtected();
					this.SetOutlineLevel(value - 1);
					this.OnChanged(RangeChange.Outline);
					return;
				}
				throw new ArgumentException("OutlineLevel must be between 1 and 8.");
			}
		}

		public bool OutlineLevelDefined
		{
			get
			{
				bool flag = false;
				this.EnsureEditable();
				// Outline levels apply only to entire rows or columns. Any other range reports
				// false.
				if ((this.GetAreaFlags() & (Worksheet.CellRange.AreaFlags.EntireColumns | Worksheet.CellRange.AreaFlags.EntireRows)) != 0)
				{
					this.GetOutlineLevel(out flag);
				}
				return flag;
			}
		}

		public SpreadsheetGear.PageBreak PageBreak
		{
			set
			{
				this.EnsureEditable();
				if (value == SpreadsheetGear.PageBreak.Manual)
				{
					bool flag = false;
					// A row break goes above Row unless Row is 0 or the range is whole columns. A
					// column break goes left of Column unless Column is 0 or the range is whole
					// rows. A range at row 0 and column 0 sets nothing and throws.
					if (this.Row != 0 && !this.IsEntireColumns())
					{
						this.worksheet.printOptions.Add(this.Row, 0, 16383);
						flag = true;
					}
					if (this.Column != 0 && !this.IsEntireRows())
					{
						this.worksheet.viewSettings.Add(this.Column, 0, 1048575);
						flag = true;
					}
					if (!flag)
					{
						throw new InvalidOperationException("Unable to set manual page breaks.");
					}
				}
				else
				{
					if (value == SpreadsheetGear.PageBreak.None)
					{
						// A span of columns 0–16383 counts as all columns, and rows 0–1048575 as
						// all rows. Covering both clears every break. Covering one clears breaks
						// on the other axis only at the range's top row or left column.
						bool allColumns = this.IsEntireRows() || this.area.Left() == 0 && this.area.Right() == 16383;
						bool allRows = this.IsEntireColumns() || this.area.Top() == 0 && this.area.Bottom() == 1048575;
						if (allColumns)
						{
							if (allRows)
							{
								this.worksheet.printOptions.Clear();
								this.worksheet.viewSettings.Clear();
								return;
							}
							this.worksheet.printOptions.RemoveBreaksAt(this.Row);
							return;
						}
						if (allRows)
						{
							this.worksheet.viewSettings.RemoveBreaksAt(this.Column);
							return;
						}
						this.worksheet.printOptions.RemoveBreaksAt(this.Row);
						this.worksheet.viewSettings.RemoveBreaksAt(this.Column);
						return;
					}
					throw new ArgumentOutOfRangeException("Invalid PageBreak.");
				}
			}
		}

		public char PrefixCharacter
		{
			get
			{
				return this.EnsureCharacters().GetPrefixCharacter();
			}
		}

		public bool PrefixCharacterDefined
		{
			get
			{
				return this.EnsureCharacters().IsPrefixCharacterDefined();
			}
		}

		public SpreadsheetGear.IRange Range
		{
			get
			{
				return this.Cells;
			}
		}

		internal void GetTopLeft(out int row, out int column)
		{
			row = this.area.Top();
			column = this.area.Left();
		}

		public int Row
		{
			get
			{
				return this.area.Top();
			}
		}

		public int RowCount
		{
			get
			{
				return this.area.RowCount();
			}
		}

		public double RowHeight
		{
			get
			{
				this.EnsureEditable();
				bool flag;
				return this.GetRowHeight(out flag);
			}
			set
			{
				this.EnsureEditable();
				this.SetRowHeight(value);
			}
		}

		public bool RowHeightDefined
		{
			get
			{
				this.EnsureEditable();
				bool flag;
				this.GetRowHeight(out flag);
				return flag;
			}
		}

		public SpreadsheetGear.IRange Rows
		{
			get
			{
				return this.GetEntire(Worksheet.CellRange.AreaFlags.EntireRows);
			}
		}

		public bool ShowDetail
		{
			get
			{
				this.EnsureEditable();
				this.EnsureOutlineTarget();
				// Entire rows are read as a row outline. Any other range is treated as a column
				// outline keyed on its left column.
				if (this.IsEntireRows())
				{
					this.CheckRowOutline();
					this.worksheet.windowOptions.UpdateRowLevels();
					return this.worksheet.IsDetailShown(ref this.worksheet.rowFlags, this.area.Top(), this.worksheet.windowOptions.SummaryRowBelow);
				}
				this.CheckColumnOutline();
				this.worksheet.windowOptions.UpdateColumnLevels();
				return this.worksheet.IsDetailShown(ref this.worksheet.columnFlags, this.area.Left(), this.worksheet.windowOptions.SummaryColumnRight);
			}
			set
			{
				this.EnsureEditable();
				this.EnsureOutlineTarget();
				this.worksheet.ThrowIfProtected();
				bool flag = this.IsEntireRows();
				// Hidden state is updated for the whole sheet, on the row or column axis only,
				// before detail is toggled.
				this.worksheet.UpdateHiddenState(0, 0, 1048575, 16383, flag, !flag, false);
				if (flag)
				{
					this.CheckRowOutline();
					this.worksheet.SetDetailShown(ref this.worksheet.rowFlags, this.area.Top(), this.worksheet.windowOptions.SummaryRowBelow, value);
				}
				else
				{
					this.CheckColumnOutline();
					this.worksheet.SetDetailShown(ref this.worksheet.columnFlags, this.area.Left(), this.worksheet.windowOptions.SummaryColumnRight, value);
				}
				this.worksheet.Notify(SheetChange.Outline);
			}
		}

		public bool ShrinkToFit
		{
			get
			{
				return this.EnsureCharacters().GetShrinkToFit();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(false, false, false, true);
				bool flag = false;
				Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
				while (cursor.CurrentFormat() != null)
				{
					if (cursor.CurrentFormat().ShrinkToFit() != value || !cursor.CurrentFormat().IsAlignmentDefined())
					{
						FormatRecord record = cursor.GetCellFormat();
						record.SetShrinkToFit(value);
						record.SetAlignmentDefined(true);
						flag = true;
					}
					cursor.WriteCurrentCell();
				}
				if (flag)
				{
					this.OnChanged(RangeChange.Formats);
				}
			}
		}

		public bool ShrinkToFitDefined
		{
			get
			{
				return this.EnsureCharacters().IsShrinkToFitDefined();
			}
		}

		public IStyle Style
		{
			get
			{
				return this.EnsureCharacters().GetStyle();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(false, false, false, true);
				// value must be a StyleImpl; any other IStyle implementation fails the cast.
				if (this.ApplyStyle(((StyleImpl)value).GetFormat()))
				{
					this.OnChanged(RangeChange.Formats);
				}
			}
		}

		internal bool ApplyStyle(FormatRecord style)
		{
			bool flag = false;
			Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
			while (true)
			{
				FormatRecord record = cursor.CurrentFormat();
				if (record == null)
				{
					break;
				}
				if (!record.HasStyle(style))
				{
					record = cursor.GetCellFormat();
					record.SetStyle(style);
					// Clearing the override makes the cell follow the style's own format.
					record.SetOverridesStyle(false);
					flag = true;
				}
				cursor.WriteCurrentCell();
			}
			return flag;
		}

		public bool StyleDefined
		{
			get
			{
				return this.EnsureCharacters().IsStyleDefined();
			}
		}

		public string Text
		{
			get
			{
				this.EnsureEditable();
				// Only a single cell has text; any other range returns null.
				if (!this.IsSingleCell())
				{
					return null;
				}
				// PrepareRange must run before GetText and be paired with EndPrepare afterwards.
				this.worksheet.PrepareRange(ref this.area, Worksheet.CellFlags.CellFlag.Bit4);
				string text = this.worksheet.GetText(this.area.Top(), this.area.Left(), Worksheet.SearchMode.Formatted);
				this.worksheet.EndPrepare();
				return text;
			}
		}

		public IValidation Validation
		{
			get
			{
				return new Worksheet.CellRange.Validation2(this);
			}
		}

		public bool ValidationDefined
		{
			get
			{
				this.EnsureEditable();
				return this.worksheet.dataValidations.AppliesTo(this);
			}
		}

		/// <summary>
		/// Copies the top-left cell of the first area into every area that is more than just that
		/// cell. The loop starts at index 0, so the rest of the first area is filled too.
		/// </summary>
		private void CopyToOtherAreas(bool isFormula, ref RangeChange change)
		{
			int row = this.area.Top();
			int column = this.area.Left();
			int i = 0;
			do
			{
				global::CellRange target = this.GetArea(i);
				if (target.Top() != row || target.Bottom() != row || target.Left() != column || target.Right() != column)
				{
					this.worksheet.Owner.BeginUpdate();
					try
					{
						// With an autofilter active, only visible row runs get the value. Example:
						// target rows 2–9 with rows 4–5 hidden takes two copies, rows 2–3 and 6–9.
						if (!this.worksheet.autoFilterActive)
						{
							this.worksheet.CopyCells(this.worksheet, row, column, row, column, target.Top(), target.Left(), target.Bottom(), target.Right(), false, isFormula, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, false, false, false, false);
						}
						else
						{
							// The flag is cleared for the copy and restored in finally, so an
							// exception cannot leave autofiltering switched off.
							this.worksheet.autoFilterActive = false;
							int first = target.Top();
							int last = target.Bottom();
							try
							{
								int runStart = 0;
								// Starting one row above the target makes the first visible-run
								// search begin at the target's top row.
								int runEnd = first - 1;
								while (runEnd < last)
								{
									if (!this.worksheet.NextVisibleRowRun(runEnd + 1, last, ref runStart, ref runEnd))
									{
										break;
									}
									this.worksheet.CopyCells(this.worksheet, row, column, row, column, runStart, target.Left(), runEnd, target.Right(), false, isFormula, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, false, false, false, false);
								}
							}
							finally
							{
								this.worksheet.autoFilterActive = true;
							}
						}
					}
					finally
					{
						this.worksheet.Owner.EndUpdate();
					}
				}
				i++;
			}
			while (i < this.AreaCount());
		}

		private object[,] GetValues()
		{
			object[,] array = new object[this.area.RowCount(), this.area.ColumnCount()];
			for (int i = 0; i < this.area.RowCount(); i++)
			{
				for (int j = 0; j < this.area.ColumnCount(); j++)
				{
					array[i, j] = this.worksheet.GetValue(this.area.Top() + i, this.area.Left() + j);
				}
			}
			return array;
		}

		public object Value
		{
			get
			{
				this.EnsureEditable();
				// Only the first area is read. A multi-cell range returns a rows × columns array.
				if (this.area.IsSingleCell())
				{
					return this.worksheet.GetValue(this.area.Top(), this.area.Left());
				}
				return this.GetValues();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(true, false, false, true);
				RangeChange change = RangeChange.Values;
				int num = this.area.Top();
				int num2 = this.area.Left();
				if (this.IsSingleCell())
				{
					bool flag;
					this.worksheet.SetValue(num, num2, value, out flag, this);
				}
				else
				{
					// A 2-D array is read by the first area's size, indexed from 0. It must be at
					// least that large, or the array access throws IndexOutOfRangeException.
					object[,] array = value as object[,];
					if (array != null)
					{
						for (int i = 0; i < this.area.RowCount(); i++)
						{
							for (int j = 0; j < this.area.ColumnCount(); j++)
							{
								bool flag;
								this.worksheet.SetValue(num + i, num2 + j, array[i, j], out flag, this);
							}
						}
					}
					else
					{
						// Any other value goes into the top-left cell and is then copied to every
						// area. flag tells the copy whether the value was a formula.
						bool flag;
						this.worksheet.SetValue(num, num2, value, out flag, this);
						this.CopyToOtherAreas(flag, ref change);
					}
				}
				this.OnChanged(change);
			}
		}

		public SpreadsheetGear.ValueType ValueType
		{
			get
			{
				this.EnsureEditable();
				return this.worksheet.GetColumnData(this.Column).GetValueType(this.Row);
			}
		}

		public SpreadsheetGear.VAlign VerticalAlignment
		{
			get
			{
				return this.EnsureCharacters().GetVerticalAlignment();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(false, false, false, true);
				if (EnumValidator.IsValid(value))
				{
					bool flag = false;
					Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
					while (cursor.CurrentFormat() != null)
					{
						if (cursor.CurrentFormat().VerticalAlignment() != value || !cursor.CurrentFormat().IsAlignmentDefined())
						{
							FormatRecord record = cursor.GetCellFormat();
							record.SetVerticalAlignment(value);
							record.SetAlignmentDefined(true);
							flag = true;
						}
						cursor.WriteCurrentCell();
					}
					// With no cell changed, no change event is raised.
					if (flag)
					{
						this.OnChanged(RangeChange.Formats);
						return;
					}
				}
				else
				{
					throw new ArgumentException("VerticalAlignment");
				}
			}
		}

		public bool VerticalAlignmentDefined
		{
			get
			{
				return this.EnsureCharacters().IsVerticalAlignmentDefined();
			}
		}

		public double Width
		{
			get
			{
				this.EnsureEditable();
				return this.worksheet.GetColumnsWidth(this.WidthBasis(), this.area.Left(), this.area.Right());
			}
		}

		IWorkbookSet IRange.WorkbookSet
		{
			get
			{
				return this.worksheet.GetWorkbookSet();
			}
		}

		internal WorkbookSetImpl GetWorkbookSet()
		{
			return this.worksheet.GetWorkbookSet();
		}

		IWorksheet IRange.Worksheet
		{
			get
			{
				return this.worksheet;
			}
		}

		internal Worksheet GetWorksheet()
		{
			return this.worksheet;
		}

		public bool WrapText
		{
			get
			{
				return this.EnsureCharacters().GetWrapText();
			}
			set
			{
				this.EnsureEditable();
				this.CheckChange(false, false, false, true);
				bool flag = false;
				Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
				while (cursor.CurrentFormat() != null)
				{
					if (cursor.CurrentFormat().WrapText() != value || !cursor.CurrentFormat().IsAlignmentDefined())
					{
						FormatRecord record = cursor.GetCellFormat();
						record.SetWrapText(value);
						record.SetAlignmentDefined(true);
						flag = true;
					}
					cursor.WriteCurrentCell();
				}
				if (flag)
				{
					// Wrapping can change row heights, so they are refreshed before the change
					// event.
					this.RefreshRowHeights();
					this.OnChanged(RangeChange.Formats);
				}
			}
		}

		public bool WrapTextDefined
		{
			get
			{
				return this.EnsureCharacters().IsWrapTextDefined();
			}
		}

		public void Activate()
		{
			this.EnsureEditable();
			this.PrepareActivate();
			Worksheet.SheetHandle view = this.worksheet.sheetOptions;
			Worksheet.CellRange active = view.ActiveCell();
			int row = this.Row;
			int column = this.Column;
			// Reselection is skipped when the top-left cell is already active and no shape is
			// selected. The view is activated either way.
			if (active.Row != row || active.Column != column || view.shapeSelection != null)
			{
				active = (this.IsSingleCell() ? this : new Worksheet.CellRange(this.worksheet, row, column));
				Worksheet.CellRange selection = view.Selection();
				int num = view.ActiveIndex();
				// When the cell lies outside the current selection, the selection shrinks to the
				// active cell at index 0.
				if (!selection.FindCell(row, column, ref num))
				{
					selection = active;
					num = 0;
				}
				view.activePaneRef.Select(active, num, selection, true);
			}
			this.worksheet.ActivateView(view, ActivateMode.Normal);
		}

		public IComment AddComment(string text)
		{
			this.EnsureEditable();
			this.EnsureSingleCell();
			// Only one comment per cell; a second call throws.
			if (this.Comment != null)
			{
				throw new InvalidOperationException(this.Address + " already contains a comment");
			}
			int row = this.Row;
			int column = this.Column;
			double num;
			double num2;
			double num3;
			double num4;
			this.worksheet.GetCommentBounds(row, column, out num, out num2, out num3, out num4);
			return this.worksheet.GetCachedNotifier().Add(text, row, column, num, num2, num3, num4);
		}

		public void AutoFill(IRange destination, AutoFillType autoFillType)
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			this.CheckSameWorksheet(destination);
			Worksheet.CellRange target = (Worksheet.CellRange)destination;
			target.EnsureSingleArea();
			global::CellRange fillArea = target.area;
			bool flag = false;
			Worksheet.AutoFillSeries.AutoFillDirection direction = Worksheet.AutoFillSeries.AutoFillDirection.Down;
			// The destination must share the source's top-left corner (fill down or right) or its
			// bottom-right corner (fill up or left). fillArea is trimmed to the part outside the
			// source. Example: source rows 0–1, destination rows 0–9 in the same columns gives
			// fillArea rows 2–9, going down.
			if (this.area.Top() == fillArea.Top() && this.area.Left() == fillArea.Left())
			{
				// Down also needs the same right edge. A taller destination with a different width
				// fails the check below.
				if (fillArea.Bottom() > this.area.Bottom())
				{
					fillArea.SetTop(this.area.Bottom() + 1);
					if (fillArea.Right() == this.area.Right())
					{
						flag = true;
					}
				}
				else if (fillArea.Bottom() == this.area.Bottom() && fillArea.Right() > this.area.Right())
				{
					fillArea.SetLeft(this.area.Right() + 1);
					flag = true;
					direction = Worksheet.AutoFillSeries.AutoFillDirection.Right;
				}
			}
			else if (this.area.Bottom() == fillArea.Bottom() && this.area.Right() == fillArea.Right())
			{
				if (fillArea.Top() < this.area.Top())
				{
					fillArea.SetBottom(this.area.Top() - 1);
					if (fillArea.Left() == this.area.Left())
					{
						flag = true;
					}
					direction = Worksheet.AutoFillSeries.AutoFillDirection.Up;
				}
				else if (fillArea.Top() == this.area.Top() && fillArea.Left() < this.area.Left())
				{
					fillArea.SetRight(this.area.Left() - 1);
					flag = true;
					direction = Worksheet.AutoFillSeries.AutoFillDirection.Left;
				}
			}
			// Any other shape, including a destination equal to the source, is rejected here
			// before anything is written.
			if (!flag)
			{
				throw new ArgumentException("AutoFill destination must contain source and extend it either down or right.");
			}
			// Trend fills rewrite the source cells themselves, so only the source is checked and
			// prepared. Every other type writes only into fillArea.
			if (autoFillType == AutoFillType.GrowthTrend || autoFillType == AutoFillType.LinearTrend)
			{
				this.CheckChange(true, false, false, true);
				this.worksheet.PrepareFill(this.area.Top(), this.area.Left(), this.area.Bottom(), this.area.Right());
			}
			else
			{
				this.worksheet.CheckChange(true, false, false, true, fillArea.Top(), fillArea.Left(), fillArea.Bottom(), fillArea.Right());
				this.worksheet.PrepareFill(fillArea.Top(), fillArea.Left(), fillArea.Bottom(), fillArea.Right());
			}
			SpreadsheetGear.DataSeriesType dataSeriesType = SpreadsheetGear.DataSeriesType.AutoFill;
			SpreadsheetGear.DataSeriesDate dataSeriesDate = SpreadsheetGear.DataSeriesDate.Day;
			bool setValues = false;
			bool trend = false;
			switch (autoFillType)
			{
			case AutoFillType.FillCopy:
				RangeChange change = RangeChange.None;
				if (direction == Worksheet.AutoFillSeries.AutoFillDirection.Down || direction == Worksheet.AutoFillSeries.AutoFillDirection.Right)
				{
					this.worksheet.CopyCells(this.worksheet, this.area.Top(), this.area.Left(), this.area.Bottom(), this.area.Right(), fillArea.Top(), fillArea.Left(), fillArea.Bottom(), fillArea.Right(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, true, true, true, false);
				}
				else if (direction == Worksheet.AutoFillSeries.AutoFillDirection.Up)
				{
					// Going up, whole copies of the source are laid from the bottom of the fill
					// area, and the leftover rows at the top get the source's last rows. The block
					// touching the source then ends on the source's last row. Example: source rows
					// 10–12, fill rows 3–9: 7 % 3 = 1, so rows 4–9 repeat 10,11,12 twice and row 3
					// gets row 12.
					int num = fillArea.RowCount() % this.area.RowCount();
					if (fillArea.RowCount() > num)
					{
						this.worksheet.CopyCells(this.worksheet, this.area.Top(), this.area.Left(), this.area.Bottom(), this.area.Right(), fillArea.Top() + num, fillArea.Left(), fillArea.Bottom(), fillArea.Right(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, true, true, true, false);
					}
					if (num != 0)
					{
						this.worksheet.CopyCells(this.worksheet, this.area.Top() + (this.area.RowCount() - num), this.area.Left(), this.area.Bottom(), this.area.Right(), fillArea.Top(), fillArea.Left(), fillArea.Top() + num - 1, fillArea.Right(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, true, true, true, false);
					}
				}
				else
				{
					// Same leftover split as the upward case, by columns. Any remainder is filled
					// at the far left from the source's rightmost columns.
					int num2 = fillArea.ColumnCount() % this.area.ColumnCount();
					if (fillArea.ColumnCount() > num2)
					{
						this.worksheet.CopyCells(this.worksheet, this.area.Top(), this.area.Left(), this.area.Bottom(), this.area.Right(), fillArea.Top(), fillArea.Left() + num2, fillArea.Bottom(), fillArea.Right(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, true, true, true, false);
					}
					if (num2 != 0)
					{
						this.worksheet.CopyCells(this.worksheet, this.area.Top(), this.area.Left() + (this.area.ColumnCount() - num2), this.area.Bottom(), this.area.Right(), fillArea.Top(), fillArea.Left(), fillArea.Bottom(), fillArea.Left() + num2 - 1, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, true, true, true, false);
					}
				}
				// setValues marks that a copy has already written the cells, so the series fill
				// below is skipped.
				setValues = true;
				break;
			case AutoFillType.FillDays:
				dataSeriesType = SpreadsheetGear.DataSeriesType.Chronological;
				dataSeriesDate = SpreadsheetGear.DataSeriesDate.Day;
				break;
			case AutoFillType.FillDefault:
				dataSeriesType = SpreadsheetGear.DataSeriesType.AutoFill;
				break;
			case AutoFillType.FillFormats:
				this.Copy(destination, SpreadsheetGear.PasteType.Formats, SpreadsheetGear.PasteOperation.None, false, false);
				setValues = true;
				break;
			case AutoFillType.FillMonths:
				dataSeriesType = SpreadsheetGear.DataSeriesType.Chronological;
				dataSeriesDate = SpreadsheetGear.DataSeriesDate.Month;
				break;
			case AutoFillType.FillSeries:
				dataSeriesType = SpreadsheetGear.DataSeriesType.DataSeriesLinear;
				break;
			case AutoFillType.FillValues:
				// FillValues is filled the same way as FillSeries.
				dataSeriesType = SpreadsheetGear.DataSeriesType.DataSeriesLinear;
				break;
			case AutoFillType.FillWeekdays:
				dataSeriesType = SpreadsheetGear.DataSeriesType.Chronological;
				dataSeriesDate = SpreadsheetGear.DataSeriesDate.Weekday;
				break;
			case AutoFillType.FillYears:
				dataSeriesType = SpreadsheetGear.DataSeriesType.Chronological;
				dataSeriesDate = SpreadsheetGear.DataSeriesDate.Year;
				break;
			case AutoFillType.GrowthTrend:
				dataSeriesType = SpreadsheetGear.DataSeriesType.Growth;
				trend = true;
				break;
			case AutoFillType.LinearTrend:
				dataSeriesType = SpreadsheetGear.DataSeriesType.DataSeriesLinear;
				trend = true;
				break;
			}
			if (!setValues)
			{
				Worksheet.AutoFillSeries series = default(Worksheet.AutoFillSeries);
				if (this.area.Intersects(fillArea))
				{
					switch (direction)
					{
					case Worksheet.AutoFillSeries.AutoFillDirection.Down:
						if (fillArea.Bottom() > this.area.Bottom())
						{
							fillArea.SetTop(this.area.Bottom() + 1);
						}
						break;
					case Worksheet.AutoFillSeries.AutoFillDirection.Right:
						if (fillArea.Right() > this.area.Right())
						{
							fillArea.SetLeft(this.area.Right() + 1);
						}
						break;
					case Worksheet.AutoFillSeries.AutoFillDirection.Up:
						if (fillArea.Top() < this.area.Top())
						{
							fillArea.SetBottom(this.area.Top() - 1);
						}
						break;
					case Worksheet.AutoFillSeries.AutoFillDirection.Left:
						if (fillArea.Left() < this.area.Left())
						{
							fillArea.SetRight(this.area.Left() - 1);
						}
						break;
					}
				}
				series.Fill(this.worksheet, this.area, fillArea, direction, dataSeriesType, dataSeriesDate, trend);
			}
			// Widths and the change event cover the whole destination, source included, and the
			// event is raised on the destination range.
			this.worksheet.UpdateColumnWidths(target.area.Left(), target.area.Right(), false);
			target.OnChanged(RangeChange.Contents);
		}

		private void RequireNoAutoFilter()
		{
			if (this.worksheet.autoFilterActive)
			{
				throw new InvalidOperationException("Operation cannot be performed on a worksheet with autofilters enabled.");
			}
		}

		/// <summary>
		/// Unlike AutoFill, this fills inside the range itself and refuses to run while an
		/// autofilter is active.
		/// </summary>
		public void DataSeries(bool fillDown, SpreadsheetGear.DataSeriesType type, SpreadsheetGear.DataSeriesDate date, double step, double stop, bool trend)
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			this.RequireNoAutoFilter();
			this.CheckChange(true, false, false, true);
			this.worksheet.PrepareFill(this.area.Top(), this.area.Left(), this.area.Bottom(), this.area.Right());
			Worksheet.AutoFillSeries series = default(Worksheet.AutoFillSeries);
			series.Fill(this.worksheet, this.area, fillDown ? Worksheet.AutoFillSeries.AutoFillDirection.Down : Worksheet.AutoFillSeries.AutoFillDirection.Right, type, date, step, stop, trend);
			this.worksheet.UpdateColumnWidths(this.area.Left(), this.area.Right(), false);
			this.OnChanged(RangeChange.Contents);
		}

		public void FillDown()
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			int num = this.area.Top();
			int num2 = this.area.Bottom();
			// A one-row range below row 0 is filled from the row above it. A one-row range at row
			// 0 does nothing. Otherwise the top row is copied into the rows below.
			if (num == num2 && num > 0)
			{
				num--;
			}
			if (num < num2)
			{
				this.FillRange(num, this.area.Left(), num, this.area.Right(), num + 1, this.area.Left(), num2, this.area.Right(), true);
			}
		}

		public void FillLeft()
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			int num = this.area.Left();
			int num2 = this.area.Right();
			// A one-column range left of the last column is filled from the column to its right.
			// Otherwise the rightmost column is copied leftwards.
			if (num == num2 && num2 < 16383)
			{
				num2++;
			}
			if (num < num2)
			{
				this.FillRange(this.area.Top(), num2, this.area.Bottom(), num2, this.area.Top(), num, this.area.Bottom(), num2 - 1, false);
			}
		}

		public void FillRight()
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			int num = this.area.Left();
			int num2 = this.area.Right();
			// A one-column range right of column 0 is filled from the column to its left.
			// Otherwise the leftmost column is copied rightwards.
			if (num == num2 && num > 0)
			{
				num--;
			}
			if (num < num2)
			{
				this.FillRange(this.area.Top(), num, this.area.Bottom(), num, this.area.Top(), num + 1, this.area.Bottom(), num2, false);
			}
		}

		public void FillUp()
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			int num = this.area.Top();
			int num2 = this.area.Bottom();
			// A one-row range above the last row is filled from the row below it. Otherwise the
			// bottom row is copied upwards.
			if (num == num2 && num2 < 1048575)
			{
				num2++;
			}
			if (num < num2)
			{
				this.FillRange(num2, this.area.Left(), num2, this.area.Right(), num, this.area.Left(), num2 - 1, this.area.Right(), true);
			}
		}

		public void AutoFilter()
		{
			this.EnsureEditable();
			// A non-null drawingLayer is taken as an existing autofilter, so calling this again
			// removes it instead of applying a new one.
			if (this.worksheet.drawingLayer != null)
			{
				this.worksheet.RemoveAutoFilter(true);
				return;
			}
			this.EnsureSingleArea();
			this.worksheet.ApplyAutoFilter(this.area);
			// A null drawingLayer after applying means no filter was created, and the call throws.
			if (this.worksheet.drawingLayer != null)
			{
				this.worksheet.drawingLayer.ResetFilterState();
				return;
			}
			throw new InvalidOperationException("Unable to apply an autofilter to the specified range.");
		}

		public void AutoFilter(int field, object criteria1, SpreadsheetGear.AutoFilterOperator op, object criteria2, bool visibleDropDown)
		{
			this.EnsureEditable();
			this.EnsureSingleArea();
			this.worksheet.ApplyAutoFilter(this.area, field, criteria1, op, criteria2, visibleDropDown);
			this.worksheet.drawingLayer.ResetFilterState();
		}

		private int FindBoundary(int start, int end, int index)
		{
			// A header row inside the span cuts the search off just above it, and a header at
			// start returns start. Example: start 5, end 20, header 12 searches rows 5–11.
			if (this.worksheet.drawingLayer != null && this.worksheet.drawingLayer.HeaderRow() >= start && this.worksheet.drawingLayer.HeaderRow() <= end)
			{
				if (this.worksheet.drawingLayer.HeaderRow() == start)
				{
					return start;
				}
				end = this.worksheet.drawingLayer.HeaderRow() - 1;
			}
			return this.worksheet.mergeCells.FindNext(start, end, index);
		}
	}
}
