/*
 * Finds cells and pastes ranges for a worksheet. A backward, column-by-column walk finds the
 * previous cell that its format test does not skip and that is not flagged with bit 8 in the
 * column or row flag stores. A family of paste routines copies values, formats, buz, btl, btt, btm
 * and bug entries from a source sheet range into a target range. The source repeats as tiles when
 * the target is larger. The main paste decodes an he bit set: plain copies go through column-wise
 * bulk copies, and transposed, skip-blank, merged-format, number-format and arithmetic pastes go
 * through a per-cell loop. Each format taken up with 빻 is given back with 빏 once it is replaced. A
 * final routine folds the borders along a rectangle's edges into one value per side and rewrites
 * every cell's sides.
 */
using System;

using System.Runtime.Versioning;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_썀 : sg_쏚, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, sg_옷, ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	#region Methods 

	/// <summary>
	/// Walks backward from the cell above (row, column): up the column, then from the bottom row of
	/// the column to its left. It returns the first cell that passes the format and flag tests
	/// below. Past column 0 the walk wraps to column 16383. Once it has wrapped and comes back past
	/// the start column, it returns (row, column) unchanged. Example with no formats and no flags:
	/// starting at (5, 3), the first cell tried, (4, 3), is returned.
	/// </summary>
	internal sg_읕 뽢(int row, int column)
	{
		int currentRow = row;
		int nextRow = currentRow - 1;
		int currentColumn = column;
		bool hasFormats = this.솈();
		int first;
		int last;
		sg_졝 format;
		sg_졝 columnFormat = null;
		// Highest row of the current column still to be checked against the per-cell formats in
		// bth. A value of -1 means none, as for columns past the end of bth. Each lookup lowers it
		// to just above the run found, so a run is read once.
		int cellFormatLimit = -1;
		int nextColumn = currentColumn - 1;
		int lastFormattedColumn = -1;
		bool wrapped = false;
		if (hasFormats)
		{
			columnFormat = this.btk[currentColumn];
			lastFormattedColumn = this.bth.Length - 1;
			if (currentColumn <= lastFormattedColumn)
			{
				cellFormatLimit = 1048575;
			}
		}
		while (true)
		{
			// Rows are consumed through nextRow, which the lookups below set to the row just above
			// a whole run, so rows that give the same answer are passed over in one step.
			currentRow = nextRow;
			if (currentRow < 0)
			{
				currentRow = 1048575;
				// After wrapping past column 0, leaving a column at or right of the start for one
				// left of it means every column has been seen, so the start cell is returned as
				// is.
				if (wrapped && currentColumn >= column && nextColumn < column)
				{
					return new sg_읕(row, column);
				}
				currentColumn = nextColumn;
				nextColumn = -1;
				if (currentColumn < 0)
				{
					currentColumn = 16383;
					wrapped = true;
				}
				// For columns past bth, the next column is pulled left to the start of the btk run
				// holding this column. A group of such columns sharing one column format is
				// therefore scanned once, since their format lookups give the same answer for each
				// row.
				if (hasFormats)
				{
					if (currentColumn <= lastFormattedColumn)
					{
						cellFormatLimit = 1048575;
						nextColumn = currentColumn - 1;
					}
					else
					{
						cellFormatLimit = -1;
						nextColumn = lastFormattedColumn;
					}
					this.btk.븹(currentColumn, out first, out last, out columnFormat);
					if (first - 1 > nextColumn)
					{
						nextColumn = first - 1;
					}
				}
			}
			// Format test: the cell's own format from bth, else its row format from buf, else the
			// column format. A cell whose chosen format satisfies 뾎() is skipped. A non-null bth
			// format decides alone, and the limit is then reset so the next row is looked up in
			// bth again.
			if (hasFormats)
			{
				bool cellFormatFound = false;
				if (currentRow <= cellFormatLimit)
				{
					this.bth[currentColumn].븹(currentRow, out first, out last, out format);
					cellFormatLimit = first - 1;
					if (format != null)
					{
						nextRow = cellFormatLimit;
						if (format.뾎())
						{
							continue;
						}
						cellFormatLimit = currentRow - 1;
						cellFormatFound = true;
					}
				}
				if (!cellFormatFound)
				{
					// With no cell format, the jump goes above the row format run but, through
					// Math.Max, never past the next row that still has a bth entry to check.
					this.buf.븹(currentRow, out first, out last, out format);
					nextRow = System.Math.Max(cellFormatLimit, first - 1);
					if (format != null)
					{
						if (format.뾎())
						{
							continue;
						}
					}
					else if (columnFormat.뾎())
					{
						continue;
					}
				}
			}
			// A flagged column run (bti) ends the column by forcing nextRow to -1 and moving
			// nextColumn left of the run. A flagged row run (buc) jumps above it. A cell clearing
			// both tests ends the search.
			int flags;
			this.bti.븹(currentColumn, out first, out last, out flags);
			if ((flags & 8) == 0)
			{
				this.buc.븹(currentRow, out first, out last, out flags);
				if ((flags & 8) == 0)
				{
					break;
				}
				nextRow = first - 1;
			}
			else
			{
				nextColumn = first - 1;
				nextRow = -1;
			}
		}
		return new sg_읕(currentRow, currentColumn);
	}

	/// <summary>
	/// Reverse with byColumns uses the backward column walk 뽢; reverse alone uses 뽭, byColumns
	/// alone 뽸, and neither 뾃.
	/// </summary>
	internal sg_읕 븹(int row, int column, bool reverse, bool byColumns)
	{
		sg_읕 result;
		if (reverse)
		{
			if (byColumns)
			{
				result = this.뽢(row, column);
			}
			else
			{
				result = this.뽭(row, column);
			}
		}
		else if (byColumns)
		{
			result = this.뽸(row, column);
		}
		else
		{
			result = this.뾃(row, column);
		}
		return result;
	}

	/// <summary>
	/// Pastes block by block for the main paste when only part of the source rows are flagged in
	/// buc. source.bsw is false meanwhile, so each nested main paste skips that check instead of
	/// coming back here. The finally block restores it even if a copy throws.
	/// </summary>
	internal void 비(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2, sg_썀.he options, PasteOperation operation, ref sg_왘 change)
	{
		try
		{
			source.bsw = false;
			int blockStart = 0;
			// Starting blockEnd at sourceRow1 - 1 makes the first search from source.비 begin at
			// sourceRow1.
			int blockEnd = sourceRow1 - 1;
			if ((options & sg_썀.he.빻) == 0)
			{
				while (targetRow1 <= targetRow2)
				{
					// With no block left after the previous one, the search restarts at
					// sourceRow1, tiling the source. Example: if source.비 reports blocks 0–1 and
					// 4–5, target rows 10–15 receive 0–1, 4–5, then 0–1 again.
					if (!source.비(blockEnd + 1, sourceRow2, ref blockStart, ref blockEnd, false))
					{
						source.비(sourceRow1, sourceRow2, ref blockStart, ref blockEnd, false);
					}
					int blockTargetEnd = targetRow1 + (blockEnd - blockStart);
					// A block that would pass the target end is trimmed on both sides, keeping
					// source and target lengths equal.
					if (blockTargetEnd > targetRow2)
					{
						blockTargetEnd = targetRow2;
						blockEnd = blockStart + (targetRow2 - targetRow1);
					}
					this.븹(source, blockStart, sourceColumn1, blockEnd, sourceColumn2, targetRow1, targetColumn1, blockTargetEnd, targetColumn2, options, operation, ref change);
					targetRow1 = blockTargetEnd + 1;
				}
			}
			else
			{
				// Transposed: each source row block fills a run of target columns over the whole
				// target row range.
				while (targetColumn1 <= targetColumn2)
				{
					if (!source.비(blockEnd + 1, sourceRow2, ref blockStart, ref blockEnd, false))
					{
						source.비(sourceRow1, sourceRow2, ref blockStart, ref blockEnd, false);
					}
					int blockTargetEnd = targetColumn1 + (blockEnd - blockStart);
					if (blockTargetEnd > targetColumn2)
					{
						blockTargetEnd = targetColumn2;
						blockEnd = blockStart + (targetColumn2 - targetColumn1);
					}
					this.븹(source, blockStart, sourceColumn1, blockEnd, sourceColumn2, targetRow1, targetColumn1, targetRow2, blockTargetEnd, options, operation, ref change);
					targetColumn1 = blockTargetEnd + 1;
				}
			}
		}
		finally
		{
			source.bsw = true;
		}
	}

	/// <summary>
	/// Packs the booleans into he bits for the main paste: allFormats 븹, numberFormats 비,
	/// mergeFormats 빏, formulas 빚, contents 빥, skipBlanks 빰, transpose 빻, cut 뺆, adjustReferences
	/// 뺑, copyComments 뺜, copyShapes 뺧, skipRangeData 뺲, skipRangeFormats 뺽.
	/// </summary>
	internal void 븹(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2, bool allFormats, bool numberFormats, bool mergeFormats, bool formulas, bool contents, bool skipBlanks, bool transpose, PasteOperation operation, bool cut, ref sg_왘 change, bool adjustReferences, bool copyComments, bool copyShapes, bool skipRangeData, bool skipRangeFormats)
	{
		sg_썀.he options = 0;
		if (allFormats)
		{
			options |= sg_썀.he.븹;
		}
		if (numberFormats)
		{
			options |= sg_썀.he.비;
		}
		if (mergeFormats)
		{
			options |= sg_썀.he.빏;
		}
		if (formulas)
		{
			options |= sg_썀.he.빚;
		}
		if (contents)
		{
			options |= sg_썀.he.빥;
		}
		if (skipBlanks)
		{
			options |= sg_썀.he.빰;
		}
		if (transpose)
		{
			options |= sg_썀.he.빻;
		}
		if (cut)
		{
			options |= sg_썀.he.뺆;
		}
		if (adjustReferences)
		{
			options |= sg_썀.he.뺑;
		}
		if (copyComments)
		{
			options |= sg_썀.he.뺜;
		}
		if (copyShapes)
		{
			options |= sg_썀.he.뺧;
		}
		if (skipRangeData)
		{
			options |= sg_썀.he.뺲;
		}
		if (skipRangeFormats)
		{
			options |= sg_썀.he.뺽;
		}
		this.븹(source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2, options, operation, ref change);
	}

	/// <summary>
	/// Bulk copy of cells, one target column at a time, with source columns repeating across a
	/// wider target. Where the source column has nothing in the source rows, an existing target
	/// column is cleared over the target rows instead. Returns true if any column copy did; the
	/// caller keeps that in formulasChanged.
	/// </summary>
	internal bool 븹(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2, bool formulas, sg_썋.쌔 context)
	{
		bool result = false;
		// With equal widths, columns past both sheets' bvk arrays are dropped by the smaller
		// overrun. base.비 is then called once with the last target column whose source column
		// exists. Example: source 3–7 with source.bvk.Length 5 and target 10–14 with
		// this.bvk.Length 12 both overrun by 3, giving 3–4 and 10–11 and base.비(11).
		if (sourceColumn2 - sourceColumn1 == targetColumn2 - targetColumn1)
		{
			int excess = System.Math.Min(sourceColumn2 + 1 - source.bvk.Length, targetColumn2 + 1 - this.bvk.Length);
			if (excess > 0)
			{
				sourceColumn2 -= excess;
				targetColumn2 -= excess;
			}
			int lastColumn = targetColumn2;
			excess = System.Math.Min(sourceColumn2 - sourceColumn1 + 1, sourceColumn2 + 1 - source.bvk.Length);
			if (excess > 0)
			{
				lastColumn -= excess;
			}
			if (lastColumn >= targetColumn1)
			{
				base.비(lastColumn);
			}
		}
		int sourceColumn = sourceColumn1;
		for (int column = targetColumn1; column <= targetColumn2; column++)
		{
			sg_쏏 sourceCells = ((sg_쏚)source)[sourceColumn];
			if (sourceCells.뺑(sourceRow1, sourceRow2))
			{
				sg_쏏 targetCells = base.비(column)[column];
				result |= targetCells.븹(sourceCells, sourceRow1, targetRow1, targetRow2 - targetRow1 + 1, sourceRow2 - sourceRow1 + 1, true, formulas, context, true, true, true);
			}
			else if (column < this.bvk.Length)
			{
				this.bvk[column].븹(targetRow1, targetRow2 - targetRow1 + 1, true);
			}
			if (++sourceColumn > sourceColumn2)
			{
				sourceColumn = sourceColumn1;
			}
		}
		return result;
	}

	/// <summary>
	/// Copies formats alone, by runs. For each target column it walks target rows in runs of one
	/// target format, cuts them further by the source's runs, and writes each run with one call.
	/// Formats equal by reference to the row format, or else the column format, are written as
	/// null.
	/// </summary>
	internal void 비(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2)
	{
		sg_졝 lastSourceFormat = null;
		sg_졝 currentFormat = null;
		sg_졝 formatToApply = null;
		sg_졝.xc formatTable = this.bvi.뾤();
		int columnCount = targetColumn2 - targetColumn1 + 1;
		int rowCount = targetRow2 - targetRow1 + 1;
		int sourceHeight = sourceRow2 - sourceRow1 + 1;
		int sourceWidth = sourceColumn2 - sourceColumn1 + 1;
		int runLength = 0;
		for (int i = 0; i < columnCount; i++)
		{
			int column = targetColumn1 + i;
			int sourceColumn = sourceColumn1 + i % sourceWidth;
			int sourceRow = sourceRow1 - 1;
			int runStart = 0;
			int runEnd = targetRow1;
			for (int j = 0; j < rowCount; j++)
			{
				int row = targetRow1 + j;
				// runEnd is one past the last row of the target format run, clamped to targetRow2
				// + 1.
				if (runEnd == row)
				{
					runStart = runEnd;
					this.븹(ref runEnd, column);
					if (runEnd > targetRow2 + 1)
					{
						runEnd = targetRow2 + 1;
					}
				}
				runLength = System.Math.Min(rowCount - j, runEnd - row);
				// At each source wrap, if the current target run began at least one source height
				// earlier, the bth copy repeats the tile just written over the rest of the run and
				// the loop jumps past it. Example: sourceHeight 2 and a run of rows 0–5: at row 2,
				// rows 0–1 are repeated over rows 2–5.
				if (++sourceRow > sourceRow2)
				{
					sourceRow = sourceRow1;
					if (runStart <= row - sourceHeight)
					{
						if (column < this.bth.Length)
						{
							this.bth[column].븹(ref this.bth[column], row - sourceHeight, row - 1, row, row + runLength - 1);
						}
						j += runLength - 1;
						sourceRow = sourceRow1 + (runLength - 1) % sourceHeight;
						// When the repeat reaches the target end, runLength becomes rowCount so
						// the column-skip test after the loop can pass.
						if (rowCount - sourceHeight == runLength)
						{
							runLength = rowCount;
						}
						continue;
					}
				}
				sg_졝 sourceFormat = source.뺽(sourceRow, sourceColumn);
				// The converted format is kept while the source format is the same object. A new
				// one is taken with 빻 and the previous one given back with 빏. On a sheet where 솈()
				// holds, sources for which 뾎() holds are converted with 뾤().븹 instead of the
				// table's 비.
				if (!object.ReferenceEquals(lastSourceFormat, sourceFormat))
				{
					lastSourceFormat = sourceFormat;
					sg_졝 newFormat = (!this.솈() || !sourceFormat.뾎()) ? ((formatTable != null) ? formatTable.비(sourceFormat) : sourceFormat) : this.bvi.뾤().븹(sourceFormat);
					((sg_옡<sg_졝, sg_졝.xc>)newFormat).빻();
					if (currentFormat != null)
					{
						((sg_옡<sg_졝, sg_졝.xc>)currentFormat).빏();
					}
					currentFormat = newFormat;
				}
				formatToApply = currentFormat;
				sg_졝 defaultFormat = this.buf[row];
				if (defaultFormat == null)
				{
					defaultFormat = this.btk[column];
				}
				if (object.ReferenceEquals(formatToApply, defaultFormat))
				{
					formatToApply = null;
				}
				// A multi-row source cuts the run at the tile end and at the source's format run
				// end. A run of a full source height means the whole source column has one format,
				// so the full target run is used again.
				if (sourceHeight != 1)
				{
					if (sourceRow2 - sourceRow + 1 < runLength)
					{
						runLength = sourceRow2 - sourceRow + 1;
					}
					if (runLength != 1)
					{
						int sourceRunEnd = sourceRow;
						source.븹(ref sourceRunEnd, sourceColumn);
						if (sourceRunEnd - sourceRow < runLength)
						{
							runLength = sourceRunEnd - sourceRow;
						}
						if (runLength == sourceHeight)
						{
							runLength = System.Math.Min(rowCount - j, runEnd - row);
						}
					}
				}
				this.븹(row, column, row + runLength - 1, formatToApply);
				j += runLength - 1;
				sourceRow += runLength - 1;
			}
			// When one write covered the whole column and neither column is within bth, the
			// following columns in the same btk run in both sheets are skipped, never past the
			// current source tile.
			if (runLength == rowCount && sourceColumn >= source.bth.Length && column >= this.bth.Length)
			{
				int sourceSpanEnd = source.btk.뺑(sourceColumn);
				int targetSpanEnd = this.btk.뺑(column);
				int span = System.Math.Min(sourceSpanEnd - sourceColumn, targetSpanEnd - column);
				i += System.Math.Min(span, sourceWidth - (sourceColumn - sourceColumn1)) - 1;
			}
		}
		if (currentFormat != null)
		{
			((sg_옡<sg_졝, sg_졝.xc>)currentFormat).빏();
		}
	}

	/// <summary>
	/// Main paste into this sheet's target rectangle, driven by the he bits. Side stores are
	/// handled first, then whole-row and whole-column stores. Cells then go either through the
	/// column-wise bulk copies or, for number formats, merged formats, skip blanks, transpose or an
	/// operation, through the per-cell loop.
	/// </summary>
	internal void 븹(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2, sg_썀.he options, PasteOperation operation, ref sg_왘 change)
	{
		int sourceHeight = sourceRow2 - sourceRow1 + 1;
		// Unless cutting, a source whose flagged-row count is neither 0 nor the full height goes
		// to the block paste. Example: for 6 source rows, a count of 2 takes that path, while 0 or
		// 6 continue here.
		if (source.bsw && (options & sg_썀.he.뺆) == 0)
		{
			int hiddenRowCount = source.븹(ref source.buc, sourceRow1, sourceRow2);
			if (hiddenRowCount != 0 && hiddenRowCount != sourceHeight)
			{
				this.비(source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2, options, operation, ref change);
				return;
			}
		}
		// Built only when formulas are copied; it holds both sheets, both rectangles and the
		// transpose, cut and 뺑 flags, and is shared by every copy below that takes a context.
		sg_썋.쌔 context = ((options & sg_썀.he.빚) != 0) ? new sg_썋.쌔(source, this, (options & sg_썀.he.빻) != 0, new sg_읠(sourceRow1, sourceColumn1, sourceRow2, sourceColumn2), new sg_읠(targetRow1, targetColumn1, targetRow2, targetColumn2), (options & sg_썀.he.뺆) != 0, (options & sg_썀.he.뺑) != 0) : null;
		if ((options & sg_썀.he.뺆) != 0)
		{
			this.bvi.쁉().븹(source, this, context);
		}
		int sourceWidth = sourceColumn2 - sourceColumn1 + 1;
		int columnCount = targetColumn2 - targetColumn1 + 1;
		int rowCount = targetRow2 - targetRow1 + 1;
		int sourceRow = 0;
		int sourceColumn = 0;
		sg_쏏.qq sourceEntry = default(sg_쏏.qq);
		sg_쏏.qx sourceValue = default(sg_쏏.qx);
		sg_쏏.qq targetEntry = default(sg_쏏.qq);
		sg_쏏.qx targetValue = default(sg_쏏.qx);
		sg_쏏.qx resultValue = default(sg_쏏.qx);
		bool sourceExists = false;
		sg_졝 lastSourceFormat = null;
		sg_졝 currentFormat = null;
		sg_졝 formatToApply = null;
		sg_졝.xc formatTable = null;
		// An arithmetic paste needs contents plus an operation other than None. 빥 is then removed,
		// so the plain value copy is skipped and the operation branch of the per-cell loop runs
		// instead.
		bool applyOperation = (options & sg_썀.he.빥) != 0 && operation != PasteOperation.None;
		if (applyOperation)
		{
			options &= ~sg_썀.he.빥;
		}
		// Full format copy: unless 뺽 is set, btl entries are copied after this.뺧 runs over the
		// target area; unless 뺲 is set, btt entries are copied after this.뺑.
		if ((options & sg_썀.he.븹) != 0)
		{
			if ((options & sg_썀.he.뺽) == 0)
			{
				this.뺧(targetRow1, targetColumn1, targetRow2, targetColumn2);
				this.비(context, source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
			}
			if ((options & sg_썀.he.뺲) == 0)
			{
				this.뺑(targetRow1, targetColumn1, targetRow2, targetColumn2);
				this.btt.븹(source.btt, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
			}
		}
		// Contents bring buz entries, 뺜 brings btm entries and 뺧 brings bug objects; each first
		// calls its own method over the target rectangle.
		if ((options & sg_썀.he.빥) != 0)
		{
			this.뺆(targetRow1, targetColumn1, targetRow2, targetColumn2);
			this.븹(source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
		}
		if ((options & sg_썀.he.뺜) != 0)
		{
			this.뺜(targetRow1, targetColumn1, targetRow2, targetColumn2);
			this.븹(context, source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
		}
		if ((options & sg_썀.he.뺧) != 0)
		{
			this.뺲(targetRow1, targetColumn1, targetRow2, targetColumn2);
			this.븹(source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2, (options & sg_썀.he.빻) != 0);
		}
		// A source spanning all 16384 columns (entireRows) or all 1048576 rows (entireColumns)
		// also copies the row-wide or column-wide stores. A full format copy there sets change to
		// 뺜.
		bool entireRows = sourceColumn2 - sourceColumn1 == 16383;
		bool entireColumns = sourceRow2 - sourceRow1 == 1048575;
		if (entireRows)
		{
			if ((options & sg_썀.he.븹) != 0)
			{
				this.bud.븹(ref source.bud, sourceRow1, sourceRow2, targetRow1, targetRow2);
				this.buc.븹(ref source.buc, sourceRow1, sourceRow2, targetRow1, targetRow2);
				this.btx.븹(source.btx.cgx);
				change = sg_왘.뺜;
			}
			// Row formats in buf also follow number formats. For a whole-sheet source, the
			// converted btk default is set as the target column default. Otherwise, if buf.빥 holds
			// for the target rows, those rows get that converted default.
			if ((options & (sg_썀.he.븹 | sg_썀.he.비)) != 0)
			{
				if (entireColumns)
				{
					sg_졝 value = this.bvi.뾤().비(source.btk.뻓());
					this.btk.빻(value);
				}
				this.buf.븹(ref source.buf, sourceRow1, sourceRow2, targetRow1, targetRow2);
				if (!entireColumns && this.buf.빥(targetRow1, targetRow2))
				{
					sg_졝 value2 = this.bvi.뾤().비(source.btk.뻓());
					this.buf.비(targetRow1, targetRow2, value2);
				}
			}
		}
		if (entireColumns)
		{
			if ((options & sg_썀.he.븹) != 0)
			{
				this.btj.븹(ref source.btj, sourceColumn1, sourceColumn2, targetColumn1, targetColumn2);
				this.bti.븹(ref source.bti, sourceColumn1, sourceColumn2, targetColumn1, targetColumn2);
				this.btx.비(source.btx.cgy);
				change = sg_왘.뺜;
			}
			if ((options & (sg_썀.he.븹 | sg_썀.he.비)) != 0)
			{
				this.btk.븹(ref source.btk, sourceColumn1, sourceColumn2, targetColumn1, targetColumn2);
			}
		}
		// copyAllFormats records a full format copy before number formats alone turn on 븹 below,
		// so the per-cell loop can tell the two apart.
		bool copyAllFormats = false;
		if ((options & sg_썀.he.븹) != 0)
		{
			copyAllFormats = true;
			this.뾎(targetRow1, targetRow2);
		}
		if ((options & sg_썀.he.비) != 0)
		{
			options |= sg_썀.he.븹;
		}
		// formatTable is set only when the sheets have different bvi; within one workbook, source
		// formats are used directly.
		if ((options & sg_썀.he.븹) != 0 && !object.ReferenceEquals(source.bvi, this.bvi))
		{
			formatTable = this.bvi.뾤();
		}
		bool formulasChanged = false;
		// Plain copies go column-wise: contents through the bulk copy and formats through the
		// run-based format copy.
		if ((options & (sg_썀.he.비 | sg_썀.he.빏 | sg_썀.he.빰 | sg_썀.he.빻)) == 0 && !applyOperation)
		{
			if ((options & sg_썀.he.빥) != 0)
			{
				formulasChanged = this.븹(source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2, (options & sg_썀.he.빚) != 0, context);
			}
			if ((options & sg_썀.he.븹) != 0)
			{
				this.비(source, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
			}
		}
		else
		{
			// Without transpose, target (i, j) reads source row sourceRow1 + j % sourceHeight and
			// column sourceColumn1 + i % sourceWidth; transposed, the roles swap. Example: a 2-row
			// source over 5 target rows reads relative rows 0, 1, 0, 1, 0.
			for (int i = 0; i < columnCount; i++)
			{
				int column = targetColumn1 + i;
				if ((options & sg_썀.he.빻) == 0)
				{
					sourceColumn = sourceColumn1 + i % sourceWidth;
				}
				else
				{
					sourceRow = sourceRow1 + i % sourceHeight;
				}
				for (int j = 0; j < rowCount; j++)
				{
					int row = targetRow1 + j;
					bool skipCell = false;
					if ((options & sg_썀.he.빻) == 0)
					{
						sourceRow = sourceRow1 + j % sourceHeight;
					}
					else
					{
						sourceColumn = sourceColumn1 + j % sourceWidth;
					}
					sg_쏏 sourceCells = ((sg_쏚)source)[sourceColumn];
					sourceExists = sourceCells.븹(sourceRow, ref sourceEntry, ref sourceValue);
					// With skip blanks, a missing source cell leaves the target cell and its
					// format untouched.
					if (!sourceExists && (options & sg_썀.he.빰) != 0)
					{
						skipCell = true;
					}
					else
					{
						if ((options & sg_썀.he.븹) != 0)
						{
							sg_졝 sourceFormat = source.뺽(sourceRow, sourceColumn);
							// lastSourceFormat is reset to null where the result also depends on
							// the target cell, in number-format-only and merged copies, forcing a
							// fresh conversion on the next cell.
							if (!object.ReferenceEquals(lastSourceFormat, sourceFormat))
							{
								lastSourceFormat = sourceFormat;
								sg_졝 newFormat;
								// A full copy uses the source format as is, or formatTable.비
								// across workbooks. A number-format-only copy combines the target
								// cell's format with the source's 뾺(), mapped through bvi.쀝()
								// across workbooks.
								if (!this.솈() || !sourceFormat.뾎() || !copyAllFormats)
								{
									if (formatTable == null)
									{
										if (copyAllFormats)
										{
											newFormat = sourceFormat;
										}
										else
										{
											lastSourceFormat = null;
											newFormat = this.bvi.뾤().븹(this.뺽(row, column), sourceFormat.뾺());
										}
									}
									else if (copyAllFormats)
									{
										newFormat = formatTable.비(sourceFormat);
									}
									else
									{
										lastSourceFormat = null;
										newFormat = formatTable.븹(this.뺽(row, column), this.bvi.쀝().븹(sourceFormat.뾺()));
									}
								}
								else
								{
									newFormat = this.bvi.뾤().븹(sourceFormat);
								}
								((sg_옡<sg_졝, sg_졝.xc>)newFormat).빻();
								if (currentFormat != null)
								{
									((sg_옡<sg_졝, sg_졝.xc>)currentFormat).빏();
								}
								currentFormat = newFormat;
								// Merged: unless the target format's 빻 holds for the new format, a
								// copy from 빥 takes the target's settings through 빰 and is passed
								// through 빏, with the usual 빻/빏 pairing.
								if ((options & sg_썀.he.빏) != 0)
								{
									lastSourceFormat = null;
									sg_졝 targetFormat = this.뺽(row, column);
									if (!targetFormat.빻(currentFormat))
									{
										sg_졝 mergedFormat = this.bvi.뾤().빥(currentFormat);
										mergedFormat.빰(targetFormat);
										newFormat = this.bvi.뾤().빏(mergedFormat);
										((sg_옡<sg_졝, sg_졝.xc>)newFormat).빻();
										((sg_옡<sg_졝, sg_졝.xc>)currentFormat).빏();
										currentFormat = newFormat;
									}
								}
							}
							formatToApply = currentFormat;
							sg_졝 defaultFormat = this.buf[row];
							if (defaultFormat == null)
							{
								defaultFormat = this.btk[column];
							}
							if (object.ReferenceEquals(formatToApply, defaultFormat))
							{
								formatToApply = null;
							}
						}
						// A present source cell is copied into the target, created if needed; a
						// missing one clears the target cell.
						if ((options & sg_썀.he.빥) != 0)
						{
							if (sourceExists)
							{
								sg_쏏 targetCells = base.비(column)[column];
								formulasChanged |= sourceValue.븹(sourceCells, sourceRow, targetCells, row, (options & sg_썀.he.빚) != 0, context, true, copyAllFormats);
							}
							else
							{
								base.븹(row, column, 1, true);
							}
						}
						else if (applyOperation)
						{
							// With formulas requested and a formula on either side, the cells are
							// combined as a formula; otherwise they are combined as numbers.
							sg_쏏 targetCells = base[column];
							bool targetExists = targetCells.븹(row, ref targetEntry, ref targetValue);
							bool resultSet = false;
							sg_썋.od sourceFormula = null;
							sg_썋.od targetFormula = null;
							if ((options & sg_썀.he.빚) != 0)
							{
								if (sourceExists && sourceValue.빥())
								{
									sourceFormula = sourceValue.븹(((sg_쏚)source).빏()).뺧();
								}
								if (targetExists && targetValue.빥())
								{
									targetFormula = targetValue.븹(base.빏()).뺧();
								}
							}
							if (sourceFormula == null && targetFormula == null)
							{
								double operand = 0.0;
								bool numeric;
								// Kind 비 supplies a number, and kind 븹 counts as numeric with
								// value 0. Any other kind leaves the target unchanged. A missing
								// source counts as 0 when the target exists, and a missing target
								// starts from 0.
								if (sourceExists)
								{
									sg_썀.hn sourceKind = sourceValue.비();
									if (sourceKind == sg_썀.hn.비)
									{
										operand = sourceValue.븹();
									}
									numeric = sourceKind == sg_썀.hn.비 || sourceKind == sg_썀.hn.븹;
								}
								else
								{
									numeric = targetExists;
								}
								double result = 0.0;
								if (numeric && targetExists)
								{
									sg_썀.hn targetKind = targetValue.비();
									if (targetKind == sg_썀.hn.비)
									{
										result = targetValue.븹();
									}
									else if (targetKind != sg_썀.hn.븹)
									{
										numeric = false;
									}
								}
								if (numeric)
								{
									// The target value comes first. The default case, reached by
									// Divide or any other operation, gives #DIV/0! for a zero
									// source. Example: target 10 and source 4 yield 6 for Subtract
									// and 2.5 for Divide.
									switch (operation)
									{
									case PasteOperation.Add:
										result += operand;
										break;
									case PasteOperation.Multiply:
										result *= operand;
										break;
									case PasteOperation.Subtract:
										result -= operand;
										break;
									default:
										if (operand != 0.0)
										{
											result /= operand;
										}
										else
										{
											resultValue.븹(ValueError.Div0);
											resultSet = true;
										}
										break;
									}
									// Infinities and NaN fail the range test and become #NUM!.
									// Magnitudes below 2.2250738585072014E-308, the smallest
									// normal double, are stored as 0. Example: 1E308 times 10
									// overflows and gives #NUM!.
									if (!resultSet)
									{
										double magnitude = System.Math.Abs(result);
										if (magnitude <= double.MaxValue)
										{
											if (magnitude >= 2.2250738585072014E-308)
											{
												resultValue.븹(result);
											}
											else
											{
												resultValue.븹(0.0);
											}
										}
										else
										{
											resultValue.븹(ValueError.Num);
										}
										resultSet = true;
									}
									if (resultSet)
									{
										resultValue.븹(sourceCells, -1, base.비(column)[column], row, true, context, true, copyAllFormats);
									}
									else if (targetExists)
									{
										base.븹(row, column, 1, true);
									}
								}
							}
							else
							{
								// A source formula is moved to the target cell through the
								// context, using the expected type the source entry reports. A
								// source value, or a missing cell's dlh, is made into a formula
								// instead. The target side is wrapped in 췒 or built the same way.
								if (sourceFormula != null)
								{
									bool isArray;
									sg_씎 expectedType = sourceCells.dfc.bhw[sourceEntry.dfj].븹(this.섚(), out isArray);
									sourceFormula = new sg_썋.췒(context.븹(sourceFormula, sourceRow, sourceColumn, row, column, expectedType, this, isArray));
								}
								else if (sourceExists)
								{
									sourceFormula = sourceValue.븹(sourceCells, this.bvi);
								}
								else
								{
									sourceFormula = base.비().dlh;
								}
								sourceFormula = base.비().빚(sourceFormula);
								if (targetFormula != null)
								{
									targetFormula = new sg_썋.췒(targetFormula);
								}
								else if (targetExists)
								{
									targetFormula = targetValue.븹(targetCells, this.bvi);
								}
								else
								{
									targetFormula = base.비().dlh;
								}
								targetFormula = base.비().빚(targetFormula);
								// The shared dlc array holds both operands while they are combined
								// and is cleared afterwards. Add uses 빥, Multiply 빏, Subtract 븹
								// and any other operation 빚.
								sg_썋.od[] operands = base.비().dlc;
								operands[0] = targetFormula;
								operands[1] = sourceFormula;
								switch (operation)
								{
								case PasteOperation.Add:
									targetFormula = base.비().빥(targetFormula, sourceFormula, 0);
									break;
								case PasteOperation.Multiply:
									targetFormula = base.비().빏(targetFormula, sourceFormula, 0);
									break;
								case PasteOperation.Subtract:
									targetFormula = base.비().븹(targetFormula, sourceFormula, 0);
									break;
								default:
									targetFormula = base.비().빚(targetFormula, sourceFormula, 0);
									break;
								}
								targetFormula = base.비().빚(targetFormula);
								operands[0] = (operands[1] = null);
								targetFormula = base.비().븹(targetFormula, sg_씎.븹, true);
								this.븹(row, column, targetFormula);
								formulasChanged = true;
							}
						}
					}
					// A missing source cell in the first tile, without transpose, finishes its run
					// at once. The run is capped by the source rows left, by both format runs when
					// formats are copied, and by the empty stretches of both columns. Example: 100
					// source rows at j 0 with a source format run of 30 and a target run of 50
					// give 30.
					if (!sourceExists && (options & sg_썀.he.빻) == 0 && sourceHeight - j > 1)
					{
						int run = sourceHeight - j;
						if ((options & sg_썀.he.븹) != 0 && !skipCell)
						{
							int sourceRunEnd = sourceRow;
							source.븹(ref sourceRunEnd, sourceColumn);
							int targetRunEnd = row;
							this.븹(ref targetRunEnd, column);
							int formatRun = System.Math.Min(sourceRunEnd - sourceRow, targetRunEnd - row);
							if (formatRun < run)
							{
								run = formatRun;
							}
						}
						if ((options & sg_썀.he.빥) != 0 || applyOperation || skipCell)
						{
							int emptyRun = System.Math.Min(base[column].빰(row) - row, ((sg_쏚)source)[sourceColumn].빰(sourceRow) - sourceRow);
							if (emptyRun < run)
							{
								run = emptyRun;
							}
						}
						if ((options & sg_썀.he.븹) != 0 && !skipCell)
						{
							this.븹(row, column, row + run - 1, formatToApply);
						}
						j += run - 1;
						// A run covering the whole target height with no format, in columns past
						// all four bvk and bth arrays, lets the following columns of the same btk
						// run be skipped, bounded by the source tile.
						if (run == rowCount && formatToApply == null && sourceColumn >= source.bvk.Length && sourceColumn >= source.bth.Length && column >= this.bvk.Length && column >= this.bth.Length)
						{
							int sourceSpanEnd = source.btk.뺑(sourceColumn);
							int targetSpanEnd = this.btk.뺑(column);
							int span = System.Math.Min(sourceSpanEnd - sourceColumn, targetSpanEnd - column);
							i += System.Math.Min(span, sourceWidth - (sourceColumn - sourceColumn1)) - 1;
						}
					}
					else if ((options & sg_썀.he.븹) != 0 && !skipCell)
					{
						this.비(row, column, formatToApply);
					}
				}
			}
			if (currentFormat != null)
			{
				((sg_옡<sg_졝, sg_졝.xc>)currentFormat).빏();
			}
		}
		// After contents or an operation, 비 runs over the target columns with formulasChanged.
		if ((options & sg_썀.he.빥) != 0 || applyOperation)
		{
			this.비(targetColumn1, targetColumn2, formulasChanged);
		}
	}

	/// <summary>
	/// Copies btj and bti column entries from source into the target columns; the bti copy passes
	/// 104 as its extra argument.
	/// </summary>
	internal void 븹(sg_썀 source, int sourceColumn1, int sourceColumn2, int targetColumn1, int targetColumn2)
	{
		this.btj.븹(ref source.btj, sourceColumn1, sourceColumn2, targetColumn1, targetColumn2);
		this.bti.븹(ref source.bti, sourceColumn1, sourceColumn2, targetColumn1, targetColumn2, 104);
	}

	internal void 븹(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2, bool transpose)
	{
		sg_팦.eu.ev objects = source.bug;
		if (objects != null)
		{
			this.뽌().븹(objects, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2, transpose);
		}
	}

	internal void 비(sg_썋.쌔 context, sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2)
	{
		this.btl.븹(context, source.btl, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
	}

	internal void 븹(sg_썋.쌔 context, sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2)
	{
		this.btm.븹(context, source.btm, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
	}

	/// <summary>
	/// Adds one copy of each source buz item for which 비 holds per source-sized tile of the target.
	/// Each copy is clipped to the source rectangle and given the tile's offset through 뺆. Example:
	/// source rows 0–1 and an item on rows 1–3, tile at row 10: clipped to row 1, offset 10.
	/// </summary>
	internal void 븹(sg_썀 source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2)
	{
		for (int i = 0; i < ((sg_얇.th<sg_얇>)source.buz).비(); i++)
		{
			sg_얇 item = source.buz[i];
			if (item.빰().비(sourceRow1, sourceColumn1, sourceRow2, sourceColumn2))
			{
				for (int row = targetRow1; row <= targetRow2; row += sourceRow2 - sourceRow1 + 1)
				{
					for (int column = targetColumn1; column <= targetColumn2; column += sourceColumn2 - sourceColumn1 + 1)
					{
						sg_읠 range = item.빰();
						if (range.뺽() < sourceRow1)
						{
							range.빚(sourceRow1);
						}
						if (range.뼕() < sourceColumn1)
						{
							range.빰(sourceColumn1);
						}
						if (range.뺲() > sourceRow2)
						{
							range.빏(sourceRow2);
						}
						if (range.뼊() > sourceColumn2)
						{
							range.빥(sourceColumn2);
						}
						range.뺆(row - sourceRow1, column - sourceColumn1);
						this.buz.븹(item, range);
					}
				}
			}
		}
	}

	/// <summary>
	/// When combined.븹 returns false, a value whose 빻() holds sets clear. Otherwise the value
	/// replaces combined if combined.빻() holds or this is the first cell, else clear is set. clear
	/// is never reset here.
	/// </summary>
	void 븹(ref sg_쎮 combined, sg_쎮 value, ref bool clear, bool first)
	{
		if (!combined.븹(ref value))
		{
			if (value.빻())
			{
				clear = true;
				return;
			}
			if (combined.빻() || first)
			{
				combined = value;
				return;
			}
			clear = true;
			return;
		}
	}

	/// <summary>
	/// Folds the borders along each edge of the rectangle into one value per side. It then rewrites
	/// every cell's four sides, giving edge sides the folded value and inner sides sg_쎮.del. A side
	/// becomes del when its fold set clear or its value's 빻() holds.
	/// </summary>
	internal void 빻(int row1, int column1, int row2, int column2)
	{
		sg_쎮[] borders = null;
		sg_졝 format = this.뺽(row1, column1);
		// In 뽭(), index 2 is gathered along row1, 3 along row2, 0 along column1 and 1 along
		// column2.
		sg_쎮 left = format.뽭()[0];
		sg_쎮 right = format.뽭()[1];
		sg_쎮 top = format.뽭()[2];
		sg_쎮 bottom = format.뽭()[3];
		bool clearLeft = left.빻();
		bool clearTop = top.빻();
		bool clearRight = false;
		bool clearBottom = false;
		sg_쎮 border = default(sg_쎮);
		for (int column = column1; column <= column2; column++)
		{
			sg_졝 edgeFormat = this.뺽(row1, column);
			this.븹(ref top, edgeFormat.뽭()[2], ref clearTop, column == column1);
			if (row1 != row2)
			{
				edgeFormat = this.뺽(row2, column);
			}
			this.븹(ref bottom, edgeFormat.뽭()[3], ref clearBottom, column == column1);
		}
		int row = row1;
		// Edge columns are read in format runs, taking the shorter of the two columns' runs. row1
		// is read alone, and once a run reaches row2 the walk steps one row at a time.
		while (row <= row2)
		{
			int runEnd;
			sg_졝 edgeFormat = this.븹(row, row2, column1, out runEnd);
			this.븹(ref left, edgeFormat.뽭()[0], ref clearLeft, row == row1);
			if (column1 != column2)
			{
				int rightRunEnd = runEnd;
				edgeFormat = this.븹(row, row2, column2, out rightRunEnd);
				if (rightRunEnd < runEnd)
				{
					runEnd = rightRunEnd;
				}
			}
			this.븹(ref right, edgeFormat.뽭()[1], ref clearRight, row == row1);
			if (row == row1 || (runEnd == row2 && row < row2))
			{
				row++;
			}
			else
			{
				row = runEnd + 1;
			}
		}
		if (clearLeft)
		{
			left = sg_쎮.del;
		}
		else if (left.빻())
		{
			clearLeft = true;
		}
		if (clearRight)
		{
			right = sg_쎮.del;
		}
		else if (right.빻())
		{
			clearRight = true;
		}
		if (clearTop)
		{
			top = sg_쎮.del;
		}
		else if (top.빻())
		{
			clearTop = true;
		}
		if (clearBottom)
		{
			bottom = sg_쎮.del;
		}
		else if (bottom.빻())
		{
			clearBottom = true;
		}
		// When all four sides are del, cells for which 뽭().뺧() is 0 keep their format.
		bool clearAll = (clearLeft && clearRight && clearTop) & clearBottom;
		for (int column = column1; column <= column2; column++)
		{
			int currentRow = row1;
			do
			{
				// Each segment's new format is the format of (row1, column1) with its four sides
				// replaced.
				format = this.뺽(row1, column1);
				format.뽭().뺧();
				int lastRow;
				sg_졝 cellFormat = this.븹(currentRow, row2, column, out lastRow);
				// Segments follow the cell's format runs, but row1 is a segment of its own and a
				// run reaching row2 stops one short. Top and bottom sides therefore land only on
				// the edge rows.
				if (currentRow == row1)
				{
					lastRow = row1;
				}
				else if (lastRow == row2 && currentRow < row2)
				{
					lastRow--;
				}
				sg_졝 newFormat = format;
				if (!clearAll || cellFormat.뽭().뺧() != 0)
				{
					if (borders == null)
					{
						borders = new sg_쎮[4];
					}
					// Sides off the rectangle's edge keep clearSide true and become del.
					for (int side = 0; side < 4; side++)
					{
						bool clearSide = true;
						switch (side)
						{
						case 0:
							if (column == column1)
							{
								clearSide = clearLeft;
								border = left;
							}
							break;
						case 1:
							if (column == column2)
							{
								clearSide = clearRight;
								border = right;
							}
							break;
						case 2:
							if (currentRow == row1)
							{
								clearSide = clearTop;
								border = top;
							}
							break;
						case 3:
							if (currentRow == row2)
							{
								clearSide = clearBottom;
								border = bottom;
							}
							break;
						}
						borders[side] = (clearSide ? sg_쎮.del : border);
					}
					newFormat = format.븹(borders);
				}
				// Only segments whose format object changes are written.
				if (!object.ReferenceEquals(cellFormat, newFormat))
				{
					this.븹(currentRow, column, lastRow, column, newFormat);
				}
				currentRow = lastRow + 1;
			}
			while (currentRow <= row2);
		}
	}
	#endregion Methods 
}
