/*
 * Range helpers that report the top-left cell, stamp a style on each cell, fill the other areas
 * from the top-left cell, reject autofiltered sheets and clamp a row search. The worksheet's
 * autoFilterActive flag is shared state: CopyToOtherAreas clears it while copying and restores it,
 * and RequireNoAutoFilter throws while it is set.
 */
using System;
using System.Collections;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : 戅, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, ISheetInternal, ITab, IIndexedSheet<Worksheet>
{
	internal partial class CellRange : IRange, IEnumerable, IPrintable, IHyperlinks
	{













		internal void GetTopLeft(out int row, out int column)
		{
			row = this.area.Top();
			column = this.area.Left();
		}










		/// <summary>
		/// Returns true only if some cell's format was changed; cells that already have the style
		/// are still written back unchanged.
		/// </summary>
		internal bool ApplyStyle(FormatRecord style)
		{
			bool flag = false;
			Worksheet.CellRange.CellRangeCursor cursor = new Worksheet.CellRange.CellRangeCursor(this, false);
			while (true)
			{
				FormatRecord record = cursor.CurrentFormat();
				// The walk ends only when the cursor reports no current format.
				if (record == null)
				{
					break;
				}
				if (!record.HasStyle(style))
				{
					record = cursor.GetCellFormat();
					record.SetStyle(style);
					record.SetOverridesStyle(false);
					flag = true;
				}
				cursor.WriteCurrentCell();
			}
			return flag;
		}





		/// <summary>
		/// The source is the top-left cell of the primary area; an area that is exactly that cell
		/// is skipped, and every other area receives it.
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
						if (!this.worksheet.autoFilterActive)
						{
							this.worksheet.CopyCells(this.worksheet, row, column, row, column, target.Top(), target.Left(), target.Bottom(), target.Right(), false, isFormula, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref change, false, false, false, false, false);
						}
						else
						{
							this.worksheet.autoFilterActive = false;
							int first = target.Top();
							int last = target.Bottom();
							try
							{
								int runStart = 0;
								// Starting one row above the target makes the first search begin
								// at its top row; for example, visible runs 5–6 then 9–10 in rows
								// 5–10 give two copies.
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
								// Restored in finally so a failed copy does not leave autofilters
								// off.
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
















		private void RequireNoAutoFilter()
		{
			if (this.worksheet.autoFilterActive)
			{
				throw new InvalidOperationException("Operation cannot be performed on a worksheet with autofilters enabled.");
			}
		}








		private int FindBoundary(int start, int end, int index)
		{
			// If the header row is the start, start is returned; otherwise the search stops above
			// it, e.g. start 3, end 10, header 7 searches rows 3–6.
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
