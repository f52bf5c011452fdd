/*
 * Writes the worksheet's rows and cells as sheetData XML, and also holds helpers for cell-format
 * storage, sheet state accessors, shape writing hooks, CSV import and export, and the auto
 * filter's handling of inserted and deleted cells. WriteSheetData walks the rows in ascending
 * order. It uses NarrowColumnRange and ComputeStyledColumns to limit which columns it visits and
 * to learn the next row where that limit must be recomputed, and it jumps over runs of rows that
 * need no element. Per-column CellPosition entries carry segment hints and shared-formula state
 * from row to row, so the writer depends on rows and columns being visited in ascending order.
 * TryFindSharedFormulaRange groups cells holding the same formula object into rectangular shared
 * blocks that later cells refer to by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	private static CellVisitor defaultCallback = new CellVisitor(CheckArrayFormula);

	private static CellBlock[] emptyRowStyles = new CellBlock[0];

	/// <summary>
	/// Writes one sheetData element to the writer's part stream and flushes the part at the end.
	/// Cells with values become c elements with type, formula and value children. Empty cells that
	/// still carry a format become self-closing c elements.
	/// </summary>
	internal void WriteSheetData(XmlPartWriter writer)
	{
		// One entry per ckf column. Each entry keeps the segment hint used by SeekFrom and that
		// column's shared-formula block state from one row to the next.
		CellPosition[] positions = new CellPosition[ckf.Length];
		// With a step of 1, the r attribute is left out whenever a row or cell directly follows
		// the previous one. With the large step, lastWrittenRow + step is at least 1073741822 for
		// any lastWrittenRow of -1 or more, which never equals a valid index, so every row and
		// cell then gets an explicit r.
		int cellRefStep = ckb.isFrozen ? 1073741823 : 1;
		for (int index = 0; index < positions.Length; index++)
		{
			// -1 means no column starts out inside a shared formula block.
			positions[index].LastSharedRow = -1;
		}
		// Index given to the next shared formula block; it is also stored in positions[].AnchorRow
		// for the cells that reuse that block.
		int sharedIndex = 0;
		PartStream output = writer.FlushStream();
		output.WriteRaw("<sheetData>");
		// Reused for every cell: WriteValue fills it, and its kind chooses both the t attribute
		// and the v content.
		FormulaCore.FormulaResult value = new FormulaCore.FormulaResult();
		CalcEngine.CompilerState compilerState = ckb.calcEngine.GetFrame();
		// Bit 256 is masked off here and in each row's flags, so that bit alone never makes a row
		// differ from the default.
		RowFlags defaultRowFlags = (RowFlags)(ushort)((ushort)rowFlags.GetDefaultValue() & 65279);
		int lastWrittenRow = -1;
		int firstColumn = dataRange.MinColumn;
		int lastColumn = dataRange.MaxColumn;
		CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
		CellColumn.Navigator navigator = CellColumn.Navigator.GetEmpty();
		// nextScanRow and nextStyleRow are the rows at which the column window and the styled
		// column set must be recomputed. Starting startColumn at 1, above endColumn 0, keeps the
		// cell loop empty until the first scan.
		int nextScanRow = dataRange.MinRow;
		int nextStyleRow = nextScanRow;
		int startColumn = 1;
		int endColumn = 0;
		RangeBitSet styledColumns = default(RangeBitSet);
		styledColumns.Reset(false, 16383);
		// Rows run from 0 to 1048575; the skip branch at the bottom can move row forward to the
		// next row where anything may change.
		for (int row = 0; row < 1048576; row++)
		{
			if (row >= nextScanRow)
			{
				NarrowColumnRange(ref firstColumn, ref lastColumn, ref nextScanRow, ref startColumn, ref endColumn, row);
			}
			if (row >= nextStyleRow)
			{
				ComputeStyledColumns(firstColumn, lastColumn, ref nextStyleRow, ref styledColumns, row);
			}
			int column = startColumn;
			int lastCellColumn = endColumn;
			int height = columnHeights.GetValueAt(row);
			RowFlags flags = (RowFlags)(ushort)((ushort)rowFlags.GetValueAt(row) & 65279);
			CellFormat rowFormat = cellFormats.GetFormat(row);
			// A row with no cells to visit, whose format is the same object as the default column
			// style while columnStyles has no runs, is treated as having no row format.
			if (column > lastCellColumn && (object)rowFormat == (object)columnStyles.GetDefaultFormat() && columnStyles.HasNoRuns())
			{
				rowFormat = null;
			}
			// A row gets an element when it has columns to visit, a custom height that differs
			// from the default, flags other than the default, or a row format; otherwise the else
			// branch skips ahead.
			if (column <= lastCellColumn || ((flags & RowFlags.CustomHeight) != 0 && height != columnHeights.GetDefaultValue() || (flags != defaultRowFlags || rowFormat != null)))
			{
				output.WriteRaw("<row");
				if (lastWrittenRow + cellRefStep != row)
				{
					output.WriteRaw(" r=\"");
					writer.WriteToStream((uint)(row + 1));
					output.WriteRaw('"');
				}
				lastWrittenRow = row;
				// ht is also forced when bit 32 is set in either the row flags or the default
				// flags. The stored height is divided by 20, so 300 is written as 15.
				if (height != columnHeights.GetDefaultValue() || (((ushort)flags | (ushort)defaultRowFlags) & 32) != 0)
				{
					output.WriteRaw(" ht=\"");
					writer.WriteToStream(height / 20d);
					output.WriteRaw('"');
				}
				if ((flags & RowFlags.Hidden) != 0)
				{
					output.WriteRaw(" hidden=\"1\"");
				}
				if ((flags & RowFlags.CustomHeight) != 0)
				{
					output.WriteRaw(" customHeight=\"1\"");
				}
				if ((flags & RowFlags.OutlineLevelMask) != 0)
				{
					output.WriteRaw(" outlineLevel=\"");
					// The value written is the flags masked with 7, so only the low three bits
					// count.
					writer.WriteToStream((ushort)flags & 7u);
					output.WriteRaw('"');
				}
				if ((flags & RowFlags.Collapsed) != 0)
				{
					output.WriteRaw(" collapsed=\"1\"");
				}
				if ((flags & RowFlags.ThickTop) != 0)
				{
					output.WriteRaw(" thickTop=\"1\"");
				}
				if ((flags & RowFlags.ThickBottom) != 0)
				{
					output.WriteRaw(" thickBot=\"1\"");
				}
				if (rowFormat != null)
				{
					// s is written only for a nonzero slot index, but customFormat is written for
					// every row format, including the one at slot 0.
					if (((IndexedItem<CellFormat>)rowFormat).GetSlotIndex() != 0)
					{
						output.WriteRaw(" s=\"");
						writer.WriteToStream((uint)((SharedItem<CellFormat, CellFormat.CellFormatCollection>)rowFormat).GetIndex());
						output.WriteRaw('"');
					}
					output.WriteRaw(" customFormat=\"1\"");
				}
				// rowOpen delays the > of the row start tag until the first c element, so a row
				// without cells can be closed with />.
				int lastWrittenColumn = -1;
				CellFormat cellFormat = null;
				bool rowOpen = false;
				for (; column <= lastCellColumn; column++)
				{
					int runEnd;
					// Columns beyond ckf have no stored cells and go straight to the styled blank
					// path below.
					if (column < positions.Length)
					{
						CellColumn cells = ckf[column];
						// SeekFrom starts from the column's saved segment hint, which stays useful
						// because rows only increase.
						cursor.SeekFrom(cells, ref positions[column].SegmentHint, row);
						if (cursor.Kind != CellColumn.CellKind.Empty)
						{
							if (cursor.Kind == CellColumn.CellKind.Formula)
							{
								// The navigator must point at this formula before GetFormula,
								// GetChain and TryFindSharedFormulaRange read from it.
								navigator.MoveTo(cells, ref cursor);
							}
							cellFormat = this.GetFormat(row, column);
							if (!rowOpen)
							{
								rowOpen = true;
								output.WriteRaw('>');
							}
							output.WriteRaw("<c");
							if (lastWrittenColumn + cellRefStep != column)
							{
								output.WriteRaw(" r=\"");
								output.WriteRaw(GetWorkbookSet().GetCellAddress(new CellAddress(row, column)));
								output.WriteRaw('"');
							}
							lastWrittenColumn = column;
							int styleIndex = ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)cellFormat).GetIndex();
							if (styleIndex != 0)
							{
								output.WriteRaw(" s=\"");
								writer.WriteToStream((uint)styleIndex);
								output.WriteRaw('"');
							}
							// Fills value with the cell's current value. Its kind sets t: text is
							// str for a formula result and s for a constant, logical is b, number
							// has no t, and any other kind is written as e.
							cells.Segments.Storage[cursor.SegmentIndex].WriteValue(cells, row, (FormulaCore.CalcValue)value, false);
							switch (value.Kind())
							{
							case FormulaCore.FormulaValueKind.Text:
								output.WriteRaw((cursor.Kind == CellColumn.CellKind.Formula) ? " t=\"str\"" : " t=\"s\"");
								break;
							case FormulaCore.FormulaValueKind.Logical:
								output.WriteRaw(" t=\"b\"");
								break;
							case FormulaCore.FormulaValueKind.Number:
								break;
							default:
								output.WriteRaw(" t=\"e\"");
								break;
							}
							output.WriteRaw('>');
							if (cursor.Kind == CellColumn.CellKind.Formula)
							{
								FormulaCore.Formula2 formula = navigator.GetFormula();
								// The formula counts as volatile when any of the three checks is
								// true. Volatile formulas get ca, and array and data table anchors
								// also get aca.
								bool volatileFormula = formula.IsVolatile() | navigator.GetChain().HasBitZero() | navigator.쟐();
								FormulaCore.Formula2.ArrayFormulaFlags formulaFlags = formula.GetArrayFormulaFlags();
								if ((formulaFlags & FormulaCore.Formula2.ArrayFormulaFlags.ArrayFormula) != 0)
								{
									GridRect arrayRange = formula.GetRange();
									// Only the top-left cell of the array range writes the ref and
									// the formula text. Other cells in the range write at most an
									// empty f with ca, and otherwise only their value.
									if (arrayRange.MinRow == row && arrayRange.MinColumn == column)
									{
										output.WriteRaw("<f t=\"array\"");
										if (volatileFormula)
										{
											output.WriteRaw(" aca=\"1\"");
										}
										output.WriteRaw(" ref=\"");
										output.WriteRaw(ckb.GetRangeAddress(arrayRange.MinRow, arrayRange.MinColumn, arrayRange.MaxRow, arrayRange.MaxColumn));
										output.WriteRaw('"');
										if (volatileFormula)
										{
											output.WriteRaw(" ca=\"1\"");
										}
										// formulaBuffer is shared through ckb, so it is cleared
										// before being passed to navigator.뽔. The text written
										// runs from index 1 to the end, leaving out the buffer's
										// first character.
										ckb.formulaBuffer.Resize(0);
										navigator.뽔(ref compilerState.state, ref ckb.formulaBuffer, SpreadsheetGear.ReferenceStyle.A1, false);
										output.WriteSpacePreserve(ref ckb.formulaBuffer, 1, ckb.formulaBuffer.CharCount() - 1);
										output.WriteRaw('>');
										output.WriteEscapedText(ref ckb.formulaBuffer, 1, ckb.formulaBuffer.CharCount() - 1);
										output.WriteRaw("</f>");
									}
									else if (volatileFormula)
									{
										output.WriteRaw("<f ca=\"1\" />");
									}
								}
								else if ((formulaFlags & FormulaCore.Formula2.ArrayFormulaFlags.DataTable) != 0)
								{
									FormulaCore.DataTableFormula dataTable = (FormulaCore.DataTableFormula)(object)formula;
									GridRect tableRange = dataTable.GetResultRange();
									int tableRow = tableRange.MinRow;
									int tableColumn = tableRange.MinColumn;
									// Only the top-left cell of the result range writes the
									// dataTable element; the other cells of the table write only
									// their value.
									if (tableRow == row && tableColumn == column)
									{
										output.WriteRaw("<f t=\"dataTable\"");
										if (volatileFormula)
										{
											output.WriteRaw(" aca=\"1\"");
										}
										output.WriteRaw(" ref=\"");
										output.WriteRaw(ckb.GetRangeAddress(tableRow, tableColumn, tableRange.MaxRow, tableRange.MaxColumn));
										output.WriteRaw('"');
										// dt2D is set only when both inputs are used, dtr follows
										// the first input alone, and r2 is written only for a
										// two-dimensional table.
										bool twoDimensional = dataTable.UsesFirstInput() & dataTable.UsesSecondInput();
										output.WriteRaw(twoDimensional ? " dt2D=\"1\"" : " dt2D=\"0\"");
										output.WriteRaw(dataTable.UsesFirstInput() ? " dtr=\"1\"" : " dtr=\"0\"");
										if (dataTable.dqt)
										{
											output.WriteRaw(" del1=\"1\"");
										}
										if (dataTable.dqu)
										{
											output.WriteRaw(" del2=\"1\"");
										}
										output.WriteRaw(" r1=\"");
										output.WriteRaw(ckb.GetCellAddress(dataTable.GetFirstInput()));
										output.WriteRaw('"');
										if (twoDimensional)
										{
											output.WriteRaw(" r2=\"");
											output.WriteRaw(ckb.GetCellAddress(dataTable.GetSecondInput()));
											output.WriteRaw('"');
										}
										if (volatileFormula)
										{
											output.WriteRaw(" ca=\"1\"");
										}
										output.WriteRaw(" />");
									}
								}
								else
								{
									output.WriteRaw("<f");
									if (volatileFormula)
									{
										output.WriteRaw(" ca=\"1\"");
									}
									// LastSharedRow below row means this cell is not inside a
									// block found earlier, so a new block search starts here.
									// Otherwise the cell lies in an earlier block and only refers
									// to it.
									if (positions[column].LastSharedRow < row)
									{
										// The search gets a row limit of 1048575, a minimum block
										// of 2 cells and a maximum of 255. When no block is found,
										// the formula is written in full as an ordinary f.
										int sharedLastRow;
										int sharedLastColumn;
										// The copies test a per-formula 'cannot share' rule here (CannotShare(row, col)) that no build
										// declares: every block the range search finds is shared.
										if (this.TryFindSharedFormulaRange(navigator, row, column, 1048575, out sharedLastRow, out sharedLastColumn, positions, sharedIndex, 2, 255))
										{
											// This cell anchors the block: si is the current
											// sharedIndex, ref spans the whole block, and the
											// formula text follows as it does for an ordinary
											// formula.
											output.WriteRaw(" t=\"shared\" si=\"");
											writer.WriteToStream((uint)sharedIndex);
											output.WriteRaw("\" ref=\"");
											output.WriteRaw(ckb.GetRangeAddress(row, column, sharedLastRow, sharedLastColumn));
											output.WriteRaw('"');
											sharedIndex++;
										}
										ckb.formulaBuffer.Resize(0);
										navigator.뽔(ref compilerState.state, ref ckb.formulaBuffer, SpreadsheetGear.ReferenceStyle.A1, false);
										output.WriteSpacePreserve(ref ckb.formulaBuffer, 1, ckb.formulaBuffer.CharCount() - 1);
										output.WriteRaw('>');
										output.WriteEscapedText(ref ckb.formulaBuffer, 1, ckb.formulaBuffer.CharCount() - 1);
										output.WriteRaw("</f>");
									}
									else
									{
										output.WriteRaw(" t=\"shared\" si=\"");
										// AnchorRow holds the sharedIndex recorded when the block
										// was found, not a row number, so this writes the anchor's
										// si.
										writer.WriteToStream((uint)positions[column].AnchorRow);
										output.WriteRaw("\" />");
									}
								}
							}
							// Value kinds other than the four listed write no v element.
							switch (((FormulaCore.CalcValue)value).Kind())
							{
							case FormulaCore.FormulaValueKind.Number:
								output.WriteRaw("<v>");
								writer.WriteToStream(value.dno);
								output.WriteRaw("</v>");
								break;
							case FormulaCore.FormulaValueKind.Text:
								if (cursor.Kind != CellColumn.CellKind.Formula)
								{
									output.WriteRaw("<v>");
									// A constant text cell writes its shared string index, looked
									// up from the value at cursor.Column in the column's
									// IntValues.
									writer.WriteToStream((uint)writer.GetPackageWriter().GetSharedStringIndex(cells.IntValues.Items[cursor.Column]));
									output.WriteRaw("</v>");
								}
								else if (value.dnp.CharCount() != 0)
								{
									output.WriteRaw("<v");
									output.WriteSpacePreserve(ref value.dnp, 0, value.dnp.CharCount());
									output.WriteRaw('>');
									output.WriteEscapedText(ref value.dnp, 0, value.dnp.CharCount());
									output.WriteRaw("</v>");
								}
								else
								{
									// An empty text result still writes a v element, so the cell
									// keeps an empty string value.
									output.WriteRaw("<v xml:space=\"preserve\"></v>");
								}
								break;
							case FormulaCore.FormulaValueKind.Logical:
								output.WriteRaw("<v>");
								output.WriteRaw(((FormulaCore.CalcValue)value).GetBool() ? '1' : '0');
								output.WriteRaw("</v>");
								break;
							case FormulaCore.FormulaValueKind.Error:
								output.WriteRaw("<v>");
								output.WriteRaw(cjn().ErrorText(((FormulaCore.CalcValue)value).GetErrorCode()));
								output.WriteRaw("</v>");
								break;
							}
							output.WriteRaw("</c>");
							// A cell that had a value skips the styled blank path below.
							continue;
						}
					}
					// Reached for columns with no stored cell. GetFormatAcross reports a format
					// and runEnd, the last column of the run this column belongs to. A non-null
					// format writes a self-closing c for every column through runEnd. A null
					// format sets column to runEnd, so the loop resumes after the run.
					cellFormat = this.GetFormatAcross(row, column, out runEnd, ref styledColumns);
					if (cellFormat != null)
					{
						while (true)
						{
							if (!rowOpen)
							{
								rowOpen = true;
								output.WriteRaw('>');
							}
							output.WriteRaw("<c");
							if (lastWrittenColumn + cellRefStep != column)
							{
								output.WriteRaw(" r=\"");
								output.WriteRaw(ckb.GetCellAddress(new CellAddress(row, column)));
								output.WriteRaw('"');
							}
							lastWrittenColumn = column;
							int styleIndex = ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)cellFormat).GetIndex();
							if (styleIndex != 0)
							{
								output.WriteRaw(" s=\"");
								writer.WriteToStream((uint)styleIndex);
								output.WriteRaw('"');
							}
							output.WriteRaw(" />");
							if (column == runEnd)
							{
								break;
							}
							column++;
						}
					}
					else
					{
						column = runEnd;
					}
				}
				output.WriteRaw(rowOpen ? "</row>" : "/>");
			}
			else
			{
				// Nothing to write, so row jumps to one before the earliest row where the column
				// window, row format, row flags or row height can change, and the loop increment
				// lands on that row. Example: with nextScanRow 500 and every other change point
				// later, row becomes 499 and the next pass handles row 500.
				row = global::ArrayUtil.Min(nextScanRow, cellFormats.GetRunEnd(row), rowFlags.FindNextChange(row), columnHeights.FindNextChange(row)) - 1;
			}
		}
		output.WriteRaw("</sheetData>");
		output.FlushPart();
	}

	/// <summary>
	/// Recomputes the window of columns the cell loop visits at this row. Edge columns where 쓼 is
	/// false are dropped from firstColumn and lastColumn for all later rows too, which holds only
	/// because rows are visited in ascending order. Inside the remaining span, 뽔 trims startColumn
	/// and endColumn for this row only and may lower nextRow. If no column passes, startColumn ends
	/// above endColumn and the row has no cells to visit.
	/// </summary>
	private void NarrowColumnRange(ref int firstColumn, ref int lastColumn, ref int nextRow, ref int startColumn, ref int endColumn, int row)
	{
		// Starts at one past the last row, so unless 뽔 lowers it, no later rescan happens.
		nextRow = 1048576;
		startColumn = firstColumn;
		endColumn = lastColumn;
		while (startColumn <= endColumn)
		{
			if (this.쓼(row, startColumn))
			{
				while (endColumn > startColumn && !this.쓼(row, endColumn))
				{
					endColumn--;
					lastColumn = endColumn;
				}
				while (startColumn <= endColumn)
				{
					if (this.뽔(row, startColumn, ref nextRow))
					{
						while (endColumn > startColumn && !this.뽔(row, endColumn, ref nextRow))
						{
							endColumn--;
						}
						return;
					}
					startColumn++;
				}
				return;
			}
			startColumn++;
			firstColumn = startColumn;
		}
	}

	/// <summary>
	/// Looks for a rectangle of cells, starting at row and column, that all hold the same formula
	/// object; it grows downward first, then to the right. It reads positions[column].SegmentHint,
	/// which the caller's SeekFrom has just set for this row. On success it records the block end
	/// and anchorRow in positions for every covered column and returns true. On failure lastRow and
	/// lastColumn equal row and column.
	/// </summary>
	private bool TryFindSharedFormulaRange(CellColumn.Navigator navigator, int row, int column, int maxRow, out int lastRow, out int lastColumn, CellPosition[] positions, int anchorRow, int minCells, int maxCells)
	{
		int link = navigator.GetNodeLink();
		CellColumn.ChainLink[] links = ckb.GetChains();
		FormulaCore.Formula2 formula = links[link].GetFormula();
		int end = links[link].End;
		if (!ckb.noSharedFormulas)
		{
			// A search is made only when the formula's chain continues past this row or its
			// VisitCount is above 1.
			if (row < end || formula.VisitCount() > 1u)
			{
				CellColumn cells = links[link].Owner;
				int sharedLastRow = row;
				CellColumn.Segment segment = cells.Segments.Storage[positions[column].SegmentHint];
				// The downward scan never crosses the end of the current segment or maxRow, and is
				// capped at maxCells rows.
				int limit = Math.Min(maxRow, segment.GetLastIndex());
				if (limit - row >= maxCells)
					limit = row + maxCells - 1;
				// Each pass stops at the limit, or else moves to the link just below the current
				// end and continues while that link holds the same formula object. Example: row
				// 10, a first link ending at 12, a link at 13 with the same formula ending at 20,
				// and a different one at 21: the passes give 12, then 20, and stop with
				// sharedLastRow 20.
				while (true)
				{
					sharedLastRow = Math.Min(limit, end);
					if (sharedLastRow == limit)
						break;
					link = cells.Cells.Items[segment.DataOffset + (sharedLastRow + 1 - segment.FirstIndex)].CellIndex;
					if (!ReferenceEquals(links[link].GetFormula(), formula))
						break;
					end = links[link].End;
				}
				// Example: with 11 rows (10 to 20) and maxCells 255, the width grows while width
				// times 11 stays under 255, so the block reaches at most 23 columns, or 253 cells.
				int sharedLastColumn = column;
				CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
				// A column is added only while the grown rectangle stays under maxCells.
				for (; sharedLastColumn + 1 < positions.Length && (sharedLastColumn - column + 2) * (sharedLastRow - row + 1) < maxCells; sharedLastColumn++)
				{
					// Widening stops at a column already inside a block at this row, at a cell
					// that is not a formula, or at any row up to sharedLastRow that holds another
					// formula object.
					if (positions[sharedLastColumn + 1].LastSharedRow >= row)
						break;
					cells = ckf[sharedLastColumn + 1];
					cursor.SeekFrom(cells, ref positions[sharedLastColumn + 1].SegmentHint, row);
					if (cursor.Kind != CellColumn.CellKind.Formula)
						break;
					segment = cells.Segments.Storage[cursor.SegmentIndex];
					// The neighbour's formula cells must reach sharedLastRow within one segment.
					if (segment.GetLastIndex() < sharedLastRow)
						break;
					// Walks the neighbour's links from row, jumping to each link's End + 1. The
					// column is added only when the walk passes sharedLastRow with every link on
					// the same formula.
					int next = row;
					do
					{
						link = cells.Cells.Items[segment.DataOffset + (next - segment.FirstIndex)].CellIndex;
						if (!ReferenceEquals(links[link].GetFormula(), formula))
							break;
						next = links[link].End + 1;
					}
					while (next <= sharedLastRow);
					if (next <= sharedLastRow)
						break;
				}
				// Blocks smaller than minCells are not shared.
				if ((sharedLastRow - row + 1) * (sharedLastColumn - column + 1) >= minCells)
				{
					lastRow = sharedLastRow;
					lastColumn = sharedLastColumn;
					// Every covered column records where the block ends, so its cells on later
					// rows up to sharedLastRow write a reference instead of formula text.
					for (int index2 = column; index2 <= sharedLastColumn; index2++)
					{
						positions[index2].LastSharedRow = sharedLastRow;
						positions[index2].AnchorRow = anchorRow;
						positions[index2].AnchorColumn = (short)column;
					}
					return true;
				}
			}
		}
		lastRow = row;
		lastColumn = column;
		return false;
	}

	/// <summary>
	/// Fills columns with runs of columns from firstColumn that, at this row, have a non-null block
	/// format in cellBlocks or for which ckf's TryGetRunEnd returns true. nextRow becomes the
	/// nearest run boundary reported by either source, so the set is rebuilt only where it can
	/// change. A run is stored only when an unused column follows it. Columns at or beyond both
	/// array lengths are always unused, which ends the loop once column passes limit.
	/// </summary>
	private void ComputeStyledColumns(int firstColumn, int lastColumn, ref int nextRow, ref RangeBitSet columns, int row)
	{
		columns.Clear();
		nextRow = 1048576;
		int runStart = int.MaxValue;
		int limit = Math.Max(cellBlocks.Length, ckf.Length);
		if (lastColumn + 1 < limit)
		{
			limit = lastColumn + 1;
		}
		int column = firstColumn;
		while (true)
		{
			bool used = false;
			if (column < cellBlocks.Length)
			{
				int blockStart;
				int blockEnd;
				CellFormat format;
				cellBlocks[column].GetRun(row, out blockStart, out blockEnd, out format);
				used = format != null;
				// blockEnd + 1 is the first row after this column's format run.
				if (blockEnd + 1 < nextRow)
				{
					nextRow = blockEnd + 1;
				}
			}
			if (column < ckf.Length)
			{
				int cellsNextRow;
				// cellsNextRow is used as a boundary whether or not TryGetRunEnd returns true.
				used |= ckf[column].TryGetRunEnd(row, out cellsNextRow);
				if (cellsNextRow < nextRow)
				{
					nextRow = cellsNextRow;
				}
			}
			if (used)
			{
				if (runStart > column)
				{
					runStart = column;
				}
				column++;
			}
			else
			{
				if (runStart < column)
				{
					columns.SetRange(runStart, column - 1, true);
					runStart = int.MaxValue;
				}
				if ((column = column + 1) > limit)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clearing the format of a column past cellBlocks does nothing, since such a column holds no
	/// format; setting one grows the array first.
	/// </summary>
	internal void SetCellFormat(int row, int column, CellFormat format)
	{
		if (column >= cellBlocks.Length)
		{
			if (format == null)
			{
				return;
			}
			GrowCellBlocks(column);
		}
		cellBlocks[column].SetFormatAt(row, format);
	}

	/// <summary>
	/// Uses the same growth rule as SetCellFormat, applied to rows firstRow through lastRow of one
	/// column.
	/// </summary>
	internal void SetCellFormatRange(int firstRow, int column, int lastRow, CellFormat format)
	{
		if (column >= cellBlocks.Length)
		{
			if (format == null)
			{
				return;
			}
			GrowCellBlocks(column);
		}
		cellBlocks[column].SetFormat(firstRow, lastRow, format);
	}

	/// <summary>
	/// A null format stops at the last existing column instead of growing the array; a non-null
	/// format grows cellBlocks out to lastColumn first.
	/// </summary>
	internal void SetAreaFormat(int firstRow, int firstColumn, int lastRow, int lastColumn, CellFormat format)
	{
		if (lastColumn >= cellBlocks.Length)
		{
			if (format != null)
			{
				GrowCellBlocks(lastColumn);
			}
			else
			{
				lastColumn = cellBlocks.Length - 1;
			}
		}
		while (firstColumn <= lastColumn)
		{
			cellBlocks[firstColumn].SetFormat(firstRow, lastRow, format);
			firstColumn++;
		}
	}

	/// <summary>
	/// The row format takes precedence, then the column style. When format is that same object,
	/// null is stored so the cell keeps following the inherited format.
	/// </summary>
	internal void SetCellFormatIfDifferent(int row, int column, CellFormat format)
	{
		CellFormat inherited = cellFormats.GetFormat(row);
		if (inherited == null)
		{
			inherited = columnStyles.GetFormat(column);
		}
		SetCellFormat(row, column, ((object)format != (object)inherited) ? format : null);
	}

	/// <summary>
	/// Any value not listed maps to NA.
	/// </summary>
	internal static CellErrorCode ToErrorCode(SpreadsheetGear.ValueError error)
	{
		switch (error)
		{
		case SpreadsheetGear.ValueError.Div0:
			return CellErrorCode.Div0;
		case SpreadsheetGear.ValueError.NA:
			return CellErrorCode.NA;
		case SpreadsheetGear.ValueError.Name:
			return CellErrorCode.Name;
		case SpreadsheetGear.ValueError.Null:
			return CellErrorCode.Null;
		case SpreadsheetGear.ValueError.Num:
			return CellErrorCode.Num;
		case SpreadsheetGear.ValueError.Ref:
			return CellErrorCode.Ref;
		case SpreadsheetGear.ValueError.Value:
			return CellErrorCode.Value;
		default:
			return CellErrorCode.NA;
		}
	}

	private void EnsureColumn(int column)
	{
		if (column >= cellBlocks.Length)
		{
			GrowCellBlocks(column);
		}
	}

	/// <summary>
	/// Columns with no ckf entry return null.
	/// </summary>
	private EscapedNameBuffer.NameEntry[] GetNameEntries(int row, int column)
	{
		if (column < ckf.Length)
		{
			return ckf[column].GetNameEntries(row);
		}
		return null;
	}

	/// <summary>
	/// The new length comes from CellTable.GetGrownLength with column, the current length, ckh and
	/// 16384. Existing entries are copied over, and each new entry is initialized with a null
	/// format and 1048575.
	/// </summary>
	private void GrowCellBlocks(int column)
	{
		CellBlock[] blocks = new CellBlock[CellTable.GetGrownLength(column, cellBlocks.Length, ckh, 16384)];
		global::ArrayUtil.Copy((Array)cellBlocks, (Array)blocks, cellBlocks.Length);
		for (int index = cellBlocks.Length; index < blocks.Length; index++)
		{
			blocks[index].InitializeStore(ckd.GetCellFormats(), (CellFormat)null, 1048575);
		}
		cellBlocks = blocks;
	}

	private void EnsureCellBlocks(int column)
	{
		if (column >= cellBlocks.Length)
		{
			GrowCellBlocks(column);
		}
	}

	/// <summary>
	/// When the chart drawing has no shapes, a chart is created at 0,0 with size 682 by 494. The
	/// result is always the chart of the last child shape.
	/// </summary>
	internal ChartImpl GetChart()
	{
		ShapeFactory.ShapeImpl.ShapeCollection shapes = this.GetChartDrawing();
		if (shapes.GetShapeCount() == 0)
		{
			shapes.CreateChart(0d, 0d, 682d, 494d);
		}
		return (ChartImpl)(object)shapes.GetChildShapes().GetLast().Chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool GetHidden()
	{
		return hidden;
	}

	/// <summary>
	/// Hiding the sheet also calls ckd.EnsureVisibleActiveSheets.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private void SetHidden(bool value)
	{
		hidden = value;
		if (value)
		{
			ckd.EnsureVisibleActiveSheets();
		}
	}

	/// <summary>The sheet holds array formulas (the array formula node calls it as it is made), so PrepareRangeChange checks edits against them.</summary>
	internal void MarkFormatsChanged()
	{
		formatsChanged = true;
	}

	internal void MarkFilterDirty()
	{
		filterDirty = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsPrimaryLayoutPending()
	{
		return (pageLayout & PageLayout.FitWidth) != 0;
	}

	private void SetPrimaryLayoutPending()
	{
		pageLayout |= PageLayout.FitWidth;
	}

	/// <summary>
	/// Replaces the whole value, so any other PageLayout bits are cleared.
	/// </summary>
	private void SetAllLayoutPending()
	{
		pageLayout = (PageLayout.FitWidth | PageLayout.FitHeight);
	}

	private void ClearPrimaryLayoutPending()
	{
		pageLayout &= ~PageLayout.FitWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsSecondaryLayoutPending()
	{
		return (pageLayout & PageLayout.FitHeight) != 0;
	}

	private void SetSecondaryLayoutPending()
	{
		pageLayout |= PageLayout.FitHeight;
	}

	private void ClearSecondaryLayoutPending()
	{
		pageLayout &= ~PageLayout.FitHeight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SpreadsheetGear.SheetType GetSheetKind()
	{
		return sheetKind;
	}

	/// <summary>
	/// Any kind other than 0 also calls EnsureVisibleActiveSheets.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private void SetSheetKind(SpreadsheetGear.SheetType value)
	{
		sheetKind = value;
		if (value != 0)
		{
			ckd.EnsureVisibleActiveSheets();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GridRect GetLastRange()
	{
		return lastRange;
	}

	int SpreadsheetGear.IWorksheetWindowInfos.Count => listeners.GetCount();

	SpreadsheetGear.IWorksheet SpreadsheetGear.IWorksheetWindowInfos.Worksheet => this;

	public SpreadsheetGear.IWorksheetWindowInfos WindowInfos => this;

	SpreadsheetGear.IWorksheetWindowInfo SpreadsheetGear.IWorksheetWindowInfos.this[int index]
	{
		get
		{
			// cjl() runs before the bounds check; an index outside 0 to Count-1 throws
			// IndexOutOfRangeException.
			cjl();
			if (index < 0 || index >= listeners.GetCount())
			{
				throw new IndexOutOfRangeException("Invalid IWorksheetWindowInfo index.");
			}
			return listeners.GetItem(index);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetAutoFilterFlags()
	{
		// Without an auto filter the flags are 0 here, and GetAutoFilterData returns null.
		if (autoFilter2 == null)
		{
			return default(ushort);
		}
		return autoFilter2.GetLegacyHash();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetAutoFilterData()
	{
		if (autoFilter2 == null)
		{
			return null;
		}
		return autoFilter2.GetHashValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetRuleCount()
	{
		return borderResolver.GetCount();
	}

	internal bool ContainsShape(ShapeFactory.ShapeImpl shape)
	{
		return comments.TryAttachDropDownShape(shape);
	}

	/// <summary>
	/// drawingBusy is set only while ApplyRangeChange runs; visible is false when drawing objects
	/// are set to Hide.
	/// </summary>
	internal void DrawShapes(ShapeBoundsSink renderer, RenderDevice options, ref GridRect visibleRange, ref GridRect clipRange, bool printing)
	{
		if (chartDrawing != null)
		{
			drawingBusy = true;
			bool visible = ckd.DisplayDrawingObjects != SpreadsheetGear.DisplayDrawingObjects.Hide;
			chartDrawing.ApplyRangeChange(renderer, options, visible, ref visibleRange, ref clipRange);
			drawingBusy = false;
		}
	}

	int IBaseEquatable<Worksheet>.GetBaseHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Equality is reference identity, paired with the base hash code.
	/// </summary>
	bool IBaseEquatable<Worksheet>.BaseEquals(Worksheet other)
	{
		return (object)this == (object)other;
	}

	/// <summary>
	/// Pushes this sheet as the package's shape registry before the drawing is written.
	/// </summary>
	private void WriteShapes(XmlPartWriter writer)
	{
		writer.GetPackageWriter().PushShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
		ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.WriteDrawing(chartDrawing, writer);
	}

	private void WriteVmlShapes(VmlShapeWriter writer)
	{
		((XmlPartWriter)writer).GetPackageWriter().PushShapeRegistry((ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle)this);
		ShapeFactory.ShapeImpl.ShapeCollection.ShapeLayoutSerializer.Write(chartDrawing, writer);
	}

	private void WriteShapeParts(XmlPartWriter writer)
	{
		chartDrawing.GetComments().WriteXml(writer);
	}

	/// <summary>
	/// The chart owner is pushed as shape registry only for this write and popped afterwards.
	/// </summary>
	private void WriteChartVmlShapes(VmlShapeWriter writer)
	{
		((XmlPartWriter)writer).GetPackageWriter().PushShapeRegistry(chartManager.GetOwner());
		ShapeFactory.ShapeImpl.ShapeCollection.ShapeLayoutSerializer.Write(chartManager, writer);
		((XmlPartWriter)writer).GetPackageWriter().PopShapeRegistry(chartManager.GetOwner());
	}

	internal class CsvExporter
	{
		private static Dictionary<char, byte> charToCp1252Map;

		/// <summary>
		/// Parses delimited text from reader into cells, starting at row 0 and column 0, and builds
		/// each field in the shared ckb.formulaBuffer. A field ends at end of input, at character
		/// 10 or 13, or at separator; 13 followed by 10 counts as one line break. Characters beyond
		/// 32767 in a field are dropped, and an empty field leaves its cell untouched.
		/// </summary>
		internal static void Import(Worksheet sheet, CsvCharReader reader, char separator)
		{
			int row = 0;
			int column = 0;
			EscapedNameBuffer text = sheet.ckb.formulaBuffer;
			text.Resize(0);
			bool firstHint = false;
			bool secondHint = false;
			int ch;
			do
			{
				ch = reader.Read();
				if (ch != -1 && ch != 10 && ch != 13 && ch != separator)
				{
					// A quote opens a quoted field only as the field's first character. Inside it,
					// a doubled quote yields one quote, a single quote closes the field, and
					// characters 0 and 13 are dropped.
					if (ch == 34 && text.IsEmpty())
					{
						do
						{
							ch = reader.Read();
							if (ch == -1)
							{
								// End of input inside quotes becomes 0, so the outer loop reads
								// once more and then ends the field at -1.
								ch = 0;
								break;
							}
							if (ch == 34)
							{
								if (reader.Peek() != 34)
								{
									break;
								}
								reader.Read();
							}
							if (text.CharCount() < 32767 && ch != 0 && ch != 13)
							{
								// NoteCharKind collects two hints about the field's characters,
								// which are passed to EnterValue and reset after each field.
								EscapedNameBuffer.NoteCharKind((char)ch, ref firstHint, ref secondHint);
								text.삾((char)ch);
							}
						}
						while (ch != -1);
					}
					else if (text.CharCount() < 32767 && ch != 0)
					{
						EscapedNameBuffer.NoteCharKind((char)ch, ref firstHint, ref secondHint);
						text.삾((char)ch);
					}
					continue;
				}
				// A non-empty field past row 1048575, any field past row 1048576, or a column past
				// 16383 throws IOException. The looser second row bound accepts an empty field at
				// row 1048576, as after a final line break.
				if (row > 1048575 && text.CharCount() != 0 || (row > 1048576 || column > 16383))
				{
					throw new IOException("File too big.");
				}
				if (text.CharCount() != 0)
				{
					// A leading apostrophe stores the field as text without parsing. Otherwise
					// EnterValue tries the field, and it is stored as text when EnterValue returns
					// false.
					if (text.GetChar(0) == '\'')
					{
						sheet.SetTextCell(row, column, ref text);
					}
					else
					{
						bool parsed;
						if (!sheet.EnterValue(row, column, text, SpreadsheetGear.ReferenceStyle.A1, firstHint, secondHint, out parsed, false))
						{
							sheet.SetTextCell(row, column, ref text);
						}
					}
				}
				text.Resize(0);
				firstHint = secondHint = false;
				// A separator moves to the next column; only a line break moves to the next row
				// and resets the column to 0.
				if (ch == separator)
				{
					column++;
				}
				if (ch != 13 && ch != 10)
				{
					continue;
				}
				row++;
				column = 0;
				if (ch == 13 && reader.Peek() == 10)
				{
					reader.Read();
				}
			}
			while (ch >= 0);
		}

		/// <summary>
		/// Built on first use and cached in a static field; Export looks up characters here that it
		/// cannot write directly as one byte.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private static Dictionary<char, byte> GetCharToCp1252Map()
		{
			if (charToCp1252Map == null)
			{
				charToCp1252Map = new Dictionary<char, byte>(27)
				{
					{
						'Œ',
						140
					},
					{
						'œ',
						156
					},
					{
						'Š',
						138
					},
					{
						'š',
						154
					},
					{
						'Ÿ',
						159
					},
					{
						'Ž',
						142
					},
					{
						'ž',
						158
					},
					{
						'ƒ',
						131
					},
					{
						'ˆ',
						136
					},
					{
						'˜',
						152
					},
					{
						'–',
						150
					},
					{
						'—',
						151
					},
					{
						'‘',
						145
					},
					{
						'’',
						146
					},
					{
						'‚',
						130
					},
					{
						'“',
						147
					},
					{
						'”',
						148
					},
					{
						'„',
						132
					},
					{
						'†',
						134
					},
					{
						'‡',
						135
					},
					{
						'•',
						149
					},
					{
						'…',
						133
					},
					{
						'‰',
						137
					},
					{
						'‹',
						139
					},
					{
						'›',
						155
					},
					{
						'€',
						128
					},
					{
						'™',
						153
					}
				};
			}
			return charToCp1252Map;
		}

		/// <summary>
		/// Writes the cells of range, or of the used range after RefreshUsedRanges when range is
		/// null, as delimited rows. Each cell that TryCopyAt can copy is formatted with its number
		/// format and written; other cells leave an empty field. Columns are joined by separator,
		/// and every row, the last included, ends with bytes 13 and 10. The pushed compiler slot is
		/// popped in finally even if writing throws.
		/// </summary>
		internal static void Export(Worksheet sheet, CellRange range, Stream stream, Encoding encoding, bool unicode, char separator)
		{
			int row;
			int firstColumn;
			int lastRow;
			int lastColumn;
			if (range != null)
			{
				row = range.Row;
				firstColumn = range.Column;
				lastRow = row + range.RowCount - 1;
				lastColumn = firstColumn + range.ColumnCount - 1;
			}
			else
			{
				sheet.RefreshUsedRanges();
				row = sheet.lastRange.Min.GetRow();
				firstColumn = sheet.lastRange.Min.GetColumn();
				lastRow = sheet.lastRange.Max.GetRow();
				lastColumn = sheet.lastRange.Max.GetColumn();
			}
			CalcEngine.CompilerState compilerState = sheet.GetWorkbook().ḥ().GetFrame();
			byte[] buffer = null;
			Encoder encoder = (encoding != null) ? encoding.GetEncoder() : null;
			// When unicode is set, three fixed bytes are written before any cell.
			if (unicode)
			{
				stream.WriteByte(239);
				stream.WriteByte(187);
				stream.WriteByte(191);
			}
			compilerState.state.PushSlot();
			try
			{
				FormulaCore.CalcValue scratch = compilerState.state.ActiveSegment;
				do
				{
					int column = firstColumn;
					while (true)
					{
						if (sheet.TryCopyAt(row, column, scratch, true))
						{
							sheet.GetFormat(row, column).NumberFormat().FormatValue(sheet.GetWorkbook(), scratch, ref sheet.GetWorkbookSet().formatOutput, 11, sheet.GetWindowInfo().DisplayZeros);
							EscapedNameBuffer text = sheet.ckb.formatOutput.GetText();
							char[] chars = text.GetCharArray();
							int length = text.CharCount();
							bool quoted = false;
							// Characters are read from index 1 through CharCount(). The first tab,
							// line break, quote, comma, Arabic comma or separator writes the
							// opening quote and stops the scan, so a comma quotes the field even
							// when separator is something else.
							for (int index = 1; index <= length; index++)
							{
								switch (chars[index])
								{
								case '\t':
								case '\n':
								case '\r':
								case '"':
								case ',':
								case '،':
									stream.WriteByte(34);
									quoted = true;
									break;
								}
								if (!quoted && chars[index] == separator)
								{
									stream.WriteByte(34);
									quoted = true;
								}
								if (quoted)
								{
									break;
								}
							}
							for (int index = 1; index <= length; index++)
							{
								char ch = chars[index];
								// A character below 128, or below 256 when unicode is off, is
								// written as one byte, and a quote is written twice.
								if (ch < '\u0080' || ch < '\u0100' && !unicode)
								{
									if (ch != '"')
									{
										stream.WriteByte((byte)ch);
									}
									else
									{
										stream.WriteByte(34);
										stream.WriteByte(34);
									}
								}
								else
								{
									if (!unicode)
									{
										byte mapped;
										// Without unicode, other characters go through the map,
										// and any character not in it becomes byte 63.
										if (!GetCharToCp1252Map().TryGetValue(ch, out mapped))
										{
											mapped = 63;
										}
										stream.WriteByte(mapped);
									}
									else
									{
										// With unicode, the run from this character up to the next
										// quote, or to the end, is encoded in one call and index
										// then moves past it. The byte buffer is reused and only
										// ever grows.
										int quoteIndex = text.IndexOf('"', index);
										int count = (quoteIndex < 0 ? length : quoteIndex) - index + 1;
										int byteCount = encoder.GetByteCount(chars, index, count, true);
										if (buffer == null || byteCount > buffer.Length)
										{
											buffer = new byte[byteCount];
										}
										DebugHelper.Assert(byteCount == encoder.GetBytes(chars, index, count, buffer, 0, true));
										stream.Write(buffer, 0, byteCount);
										index += count - 1;
									}
								}
							}
							if (quoted)
							{
								stream.WriteByte(34);
							}
						}
						// The separator goes between columns only, never after the last one.
						if ((column = column + 1) > lastColumn)
						{
							break;
						}
						stream.WriteByte((byte)separator);
					}
					stream.WriteByte(13);
					stream.WriteByte(10);
					row++;
				}
				while (row <= lastRow);
			}
			finally
			{
				compilerState.state.PopSlot();
			}
		}
	}

	internal partial class AutoFilterImpl : SpreadsheetGear.IAutoFilter
	{
		private Worksheet owner;

		private GridRect filterRange;

		/// <summary>
		/// One AutoFilterColumn per column of filterRange, in order. Each knows its own index, so
		/// the indexes must be renumbered whenever columns are inserted or removed.
		/// </summary>
		private AutoFilterColumn.AutoFilterColumnList columns;

		internal AutoFilterImpl(Worksheet sheet, GridRect range)
		{
			owner = sheet;
			filterRange = range;
			int count = range.ColumnCount;
			columns = new AutoFilterColumn.AutoFilterColumnList(count);
			for (int index = 0; index < count; index++)
			{
				columns.Add(new AutoFilterColumn(this, index));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetFirstRow()
		{
			return filterRange.MinRow;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetLastRow()
		{
			return filterRange.MaxRow;
		}

		/// <summary>
		/// Builds fresh columns for the source's range, then copies each column's settings from
		/// source.
		/// </summary>
		internal AutoFilterImpl(Worksheet sheet, AutoFilterImpl source) : this(sheet, source.filterRange)
		{
			for (int index = 0; index < columns.Count; index++)
			{
				columns[index].CopyFrom(source.columns[index]);
			}
		}

		/// <summary>
		/// The shape's anchor column selects the filter column; when GetColumnAt gives null,
		/// nothing happens.
		/// </summary>
		internal void ReleaseShape(ShapeFactory.ShapeImpl shape)
		{
			AutoFilterColumn column = this.GetColumnAt(shape.GetClientAnchor().Column());
			if (column != null)
			{
				column.DetachShape(shape);
			}
		}

		internal bool OwnsShape(ShapeFactory.ShapeImpl shape)
		{
			AutoFilterColumn column = this.GetColumnAt(shape.GetClientAnchor().Column());
			return column != null && column.AttachShape(shape);
		}

		/// <summary>
		/// Applies only when the deleted block covers every row of the filter. The columns are
		/// clipped to the filter, and offset counts from its first column. Example: filter columns
		/// 5 to 10 and deleted columns 3 to 6 give firstColumn 5, offset 0 and count 2.
		/// </summary>
		private bool TryGetDeletedColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, out int offset, out int count)
		{
			if (firstRow <= filterRange.MinRow && lastRow >= filterRange.MaxRow)
			{
				if (firstColumn < filterRange.MinColumn)
				{
					firstColumn = filterRange.MinColumn;
				}
				if (firstColumn <= filterRange.MaxColumn)
				{
					if (lastColumn > filterRange.MaxColumn)
					{
						lastColumn = filterRange.MaxColumn;
					}
					offset = firstColumn - filterRange.MinColumn;
					count = lastColumn - firstColumn + 1;
					if (count > 0)
					{
						return true;
					}
				}
			}
			offset = count = 0;
			return false;
		}

		/// <summary>
		/// Only an insertion strictly right of the filter's first column, and not past its last,
		/// adds filter columns; an insertion at the first column leaves the list unchanged.
		/// Example: filter columns 5 to 10 and inserted columns 7 to 8 give offset 2 and count 2.
		/// </summary>
		private bool TryGetInsertedColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, out int offset, out int count)
		{
			if (firstRow <= filterRange.MinRow && lastRow >= filterRange.MaxRow && firstColumn > filterRange.MinColumn && firstColumn <= filterRange.MaxColumn)
			{
				offset = firstColumn - filterRange.MinColumn;
				count = lastColumn - firstColumn + 1;
				return true;
			}
			offset = count = 0;
			return false;
		}

		internal bool ShowsButtonAt(int row, int column)
		{
			// Buttons are shown only on the first row of the filter range.
			return row == filterRange.MinRow && filterRange.ContainsColumn(column) && columns[column - filterRange.MinColumn].IsButtonVisible();
		}

		internal void DeleteCells(int firstRow, int firstColumn, int lastRow, int lastColumn, int shiftRows, int shiftColumns)
		{
			// A shift extends the affected area to the sheet's last row or column, since
			// everything beyond the edited block moves.
			int affectedLastRow = (shiftRows != 0) ? 1048575 : lastRow;
			int affectedLastColumn = (shiftColumns != 0) ? 16383 : lastColumn;
			if (filterRange.Intersects(firstRow, firstColumn, affectedLastRow, affectedLastColumn))
			{
				int offset;
				int count;
				if (shiftColumns != 0 && TryGetDeletedColumns(firstRow, firstColumn, lastRow, lastColumn, out offset, out count))
				{
					// Removed columns are cleared before removal and the rest are renumbered. If
					// the filter was applied and is no longer applied after recomputing,
					// ShowAllData runs.
					for (int index = 0; index < count; index++)
					{
						columns[offset + index].Clear(true);
					}
					columns.RemoveRange(offset, count);
					for (; offset < columns.Count; offset++)
					{
						columns[offset].SetColumnIndex(offset);
					}
					if (owner.autoFilterApplied)
					{
						owner.UpdateAutoFilterApplied();
						if (!owner.autoFilterApplied)
						{
							ShowAllData();
						}
					}
				}
				// The range is trimmed and moved only after the column list matches the new
				// layout; the secondary layout flag is then set.
				filterRange.TrimBy(firstRow, firstColumn, lastRow, lastColumn);
				filterRange.AdjustForRemoval(firstRow, firstColumn, affectedLastRow, affectedLastColumn, shiftRows, shiftColumns);
				owner.SetSecondaryLayoutPending();
			}
		}

		internal void InsertCells(int firstRow, int firstColumn, int lastRow, int lastColumn, int shiftRows, int shiftColumns)
		{
			int affectedLastRow = (shiftRows != 0) ? 1048575 : lastRow;
			int affectedLastColumn = (shiftColumns != 0) ? 16383 : lastColumn;
			if (filterRange.Intersects(firstRow, firstColumn, affectedLastRow, affectedLastColumn))
			{
				int offset;
				int count;
				if (shiftColumns != 0 && TryGetInsertedColumns(firstRow, firstColumn, lastRow, lastColumn, out offset, out count))
				{
					for (int index = 0; index < count; index++)
					{
						// New columns go in at their offsets and the later ones are renumbered
						// before the range itself is moved.
						columns.Insert(offset + index, new AutoFilterColumn(this, offset + index));
					}
					for (int index = offset + count; index < columns.Count; index++)
					{
						columns[index].SetColumnIndex(index);
					}
				}
				filterRange.AdjustForInsert(firstRow, firstColumn, affectedLastRow, affectedLastColumn, shiftRows, shiftColumns);
				owner.SetSecondaryLayoutPending();
			}
		}

		/// <summary>
		/// Every shift is allowed.
		/// </summary>
		internal bool IsShiftAllowed(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return true;
		}
	}
}
