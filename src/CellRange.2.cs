/*
 * Holds only the state of a disposable walker nested in the range type: block and format arrays,
 * the first row and first column each with three records of type sg_죏 or sg_즾, edit flags, several
 * record lists, a filter, the owning range and a state array.
 */
#nullable disable

using System;
using System.Collections.Generic;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal partial class CellRangeWalker : IDisposable
		{
			private sg_徑[] CellBlocks;

			private sg_즾[] Formats;

			private int FirstColumn;

			private sg_죏 ColumnWidths;

			private sg_죏 ColumnHidden;

			private sg_즾 CellStyles;

			private EditFlags Flags;

			private MergeAreaIndex Notes;

			private List<StyleRun> StyleRuns;

			private List<sg_罏> Rules;

			private List<HyperlinkRecord> HyperlinkRecords;

			private List<龻> Entries;

			private List<sg_㙽.DrawingObject.Shape> ShapeList;

			private AutoFilterImpl Table2;

			private List<CellFlags.ConditionalFormat.FormatEntry> ValidationList;

			private List<DataValidationTable.DataValidation> PictureList;

			private CellRange Owner;

			private int FirstRow;

			private sg_죏 RowHeights;

			private sg_죏 RowHidden;

			private sg_즾 RowStyles;

			private RangeState[] RangeStates;
		}
	}
}
