/*
 * A rectangular cell range stored as two corners, start and end, with accessors that read and
 * write the row and column of each corner. The constructors don't reorder their arguments, while
 * CreateNormalized, Normalize and Order put each axis in ascending order. Geometry operations such
 * as intersect, union, exclude and the shifts change the struct in place, and most report through
 * a bool whether a non-empty range remains. Being a struct, a method called on a copy leaves the
 * original unchanged. The limits 1048575 and 16383 mark the full grid, and 65535 and 255 mark the
 * legacy grid.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SpreadsheetGear2012
{
	internal struct CellRange
	{
		/// <summary>
		/// Top-left corner: FirstRow and FirstColumn read from it, and for a single cell IsArea
		/// falls back to its flag.
		/// </summary>
		internal sg_峦 start;

		internal sg_峦 end;

		/// <summary>
		/// Swaps reversed bounds before constructing, so (5, 3, 2, 1) becomes rows 2..5 and columns
		/// 1..3, which then gets the area flag because it spans more than one cell.
		/// </summary>
		internal static CellRange CreateNormalized(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow > lastRow)
			{
				sg_咂.裷(ref firstRow, ref lastRow);
			}
			if (firstColumn > lastColumn)
			{
				sg_咂.裷(ref firstColumn, ref lastColumn);
			}
			return new CellRange(firstRow, firstColumn, lastRow, lastColumn);
		}

		/// <summary>
		/// Both corners get the same row and column, and the area flag is left unset.
		/// </summary>
		internal CellRange(int row, int column)
		{
			start = (end = new sg_峦(row, column));
		}

		internal CellRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			start = new sg_峦(firstRow, firstColumn);
			end = new sg_峦(lastRow, lastColumn);
			// The flag is set only for multi-cell ranges, so a one-cell range built this way
			// reports IsArea false.
			if (lastRow != firstRow || lastColumn != firstColumn)
			{
				this.SetIsArea(value: true);
			}
		}

		/// <summary>
		/// Widens the columns to 0..16383 and leaves the rows as they are, so CoversAllColumns then
		/// holds.
		/// </summary>
		internal void SpanAllColumns()
		{
			start.裷(0);
			end.裷(16383);
		}

		internal void SpanAllRows()
		{
			start.親(0);
			end.親(1048575);
		}

		internal void SetColumns(int firstColumn, int lastColumn)
		{
			start.裷(firstColumn);
			end.裷(lastColumn);
		}

		internal void SetRows(int firstRow, int lastRow)
		{
			start.親(firstRow);
			end.親(lastRow);
		}

		[SpecialName]
		internal int FirstColumn()
		{
			return start.詝();
		}

		[SpecialName]
		internal void SetFirstColumn(int value)
		{
			start.裷(value);
		}

		[SpecialName]
		internal int LastColumn()
		{
			return end.詝();
		}

		[SpecialName]
		internal void SetLastColumn(int value)
		{
			end.裷(value);
		}

		[SpecialName]
		internal int ColumnCount()
		{
			// Inclusive count: columns 2..4 give 4 - 2 + 1 = 3, and a reversed range gives zero or
			// less.
			return end.詝() - start.詝() + 1;
		}

		[SpecialName]
		internal long CellCount()
		{
			// Widened to long because the full grid of 1048576 rows by 16384 columns holds
			// 17,179,869,184 cells, which is beyond int range.
			return (long)RowCount() * ColumnCount();
		}

		[SpecialName]
		internal bool IsArea()
		{
			// A multi-cell range is always an area, while a single cell counts as one only when
			// its start corner carries the flag.
			if (FirstRow() == LastRow() && FirstColumn() == LastColumn())
			{
				return start.诃();
			}
			return true;
		}

		[SpecialName]
		internal void SetIsArea(bool value)
		{
			ref sg_峦 reference = ref start;
			end.親(value);
			reference.親(value);
		}

		[SpecialName]
		internal bool IsSingleCell()
		{
			// Compares coordinates only; unlike IsArea, the area flag plays no part here.
			if (start.跜() == end.跜())
			{
				return start.詝() == end.詝();
			}
			return false;
		}

		[SpecialName]
		internal bool CoversAllRows()
		{
			// True only for the full row span 0..1048575.
			if (end.跜() == 1048575)
			{
				return start.跜() == 0;
			}
			return false;
		}

		[SpecialName]
		internal bool CoversAllColumns()
		{
			if (end.詝() == 16383)
			{
				return start.詝() == 0;
			}
			return false;
		}

		[SpecialName]
		internal int FirstRow()
		{
			return start.跜();
		}

		[SpecialName]
		internal void SetFirstRow(int value)
		{
			start.親(value);
		}

		[SpecialName]
		internal int LastRow()
		{
			return end.跜();
		}

		[SpecialName]
		internal void SetLastRow(int value)
		{
			end.親(value);
		}

		[SpecialName]
		internal int RowCount()
		{
			return end.跜() - start.跜() + 1;
		}

		internal void Offset(int rowOffset, int columnOffset)
		{
			// A range covering every row or column doesn't move on that axis, so a whole-column
			// range offset by rows stays whole-column.
			if (CoversAllRows())
			{
				rowOffset = 0;
			}
			if (CoversAllColumns())
			{
				columnOffset = 0;
			}
			start.親(rowOffset, columnOffset);
			end.親(rowOffset, columnOffset);
		}

		internal int Compare(CellRange other)
		{
			// Orders by first row, then last row, then first column. The last column is never
			// compared, so ranges that differ only there compare as 0, and only the sign of the
			// result matters.
			int result = FirstRow() - other.FirstRow();
			if (result == 0)
			{
				result = LastRow() - other.LastRow();
				if (result == 0)
				{
					result = FirstColumn() - other.FirstColumn();
				}
			}
			return result;
		}

		internal void ClearIsAreaIfSingleCell()
		{
			// Drops the flag that would let a one-cell range still report IsArea.
			if (FirstRow() == LastRow() && FirstColumn() == LastColumn())
			{
				this.SetIsArea(value: false);
			}
		}

		internal void Clamp(ref int row, ref int column)
		{
			// Pulls the point onto the nearest cell of the range: with rows 2..5 and columns 1..3,
			// the point (9, 0) becomes (5, 1).
			if (row < FirstRow())
			{
				row = FirstRow();
			}
			else if (row > LastRow())
			{
				row = LastRow();
			}
			if (column < FirstColumn())
			{
				column = FirstColumn();
			}
			else if (column > LastColumn())
			{
				column = LastColumn();
			}
		}

		internal bool IsWithin(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			// This is the reverse of the four-int Contains: it is true when this range lies inside
			// the given bounds.
			if (FirstRow() >= firstRow && LastRow() <= lastRow && FirstColumn() >= firstColumn)
			{
				return LastColumn() <= lastColumn;
			}
			return false;
		}

		internal bool Contains(int row, int column)
		{
			// Each difference is negative exactly when the point lies outside on that side, and
			// OR-ing them sets the sign bit if any one is negative. With rows 2..5 and row 6,
			// LastRow() - row is -1, so the result is false.
			return ((row - FirstRow()) | (LastRow() - row) | (column - FirstColumn()) | (LastColumn() - column)) >= 0;
		}

		internal bool Contains(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow >= FirstRow() && lastRow <= LastRow() && firstColumn >= FirstColumn())
			{
				return LastColumn() >= lastColumn;
			}
			return false;
		}

		internal bool Contains(CellRange other)
		{
			if (other.FirstRow() >= FirstRow() && other.LastRow() <= LastRow() && other.FirstColumn() >= FirstColumn())
			{
				return other.LastColumn() <= LastColumn();
			}
			return false;
		}

		internal bool ContainsColumn(int column)
		{
			if (FirstColumn() <= column)
			{
				return column <= LastColumn();
			}
			return false;
		}

		internal bool ContainsColumns(int firstColumn, int lastColumn)
		{
			if (FirstColumn() <= firstColumn)
			{
				return lastColumn <= LastColumn();
			}
			return false;
		}

		internal bool ContainsRow(int row)
		{
			if (FirstRow() <= row)
			{
				return row <= LastRow();
			}
			return false;
		}

		internal bool ContainsRows(int firstRow, int lastRow)
		{
			if (FirstRow() <= firstRow)
			{
				return lastRow <= LastRow();
			}
			return false;
		}

		/// <summary>
		/// Trims the range by a block that spans all its rows, or all its columns, and overlaps one
		/// edge. It returns false only when the block covers the whole range; a block cutting
		/// through the middle is ignored. For example, rows 0..10 and columns 5..9 minus rows 0..10
		/// and columns 3..6 leaves columns 7..9.
		/// </summary>
		internal bool Exclude(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow <= FirstRow() && lastRow >= LastRow())
			{
				if (firstColumn <= FirstColumn() && FirstColumn() <= lastColumn)
				{
					if (LastColumn() <= lastColumn)
					{
						return false;
					}
					this.SetFirstColumn(lastColumn + 1);
				}
				else if (firstColumn <= LastColumn() && LastColumn() <= lastColumn)
				{
					SetLastColumn(firstColumn - 1);
				}
			}
			else if (firstColumn <= FirstColumn() && lastColumn >= LastColumn())
			{
				if (firstRow <= FirstRow() && FirstRow() <= lastRow)
				{
					SetFirstRow(lastRow + 1);
				}
				else if (firstRow <= LastRow() && LastRow() <= lastRow)
				{
					SetLastRow(firstRow - 1);
				}
			}
			return true;
		}

		/// <summary>
		/// Adjusts the range after a band starting at firstRow moves by rowShift, or, when rowShift
		/// is zero, after a band starting at firstColumn moves by columnShift. This applies only
		/// when the range's other axis lies inside the given bounds; any other range is written
		/// back unchanged and returns true.
		/// </summary>
		internal bool ShiftAfter(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			int newFirstRow = FirstRow();
			int newFirstColumn = FirstColumn();
			int newLastRow = LastRow();
			int newLastColumn = LastColumn();
			if (rowShift != 0)
			{
				// With firstRow 10 and rowShift -3, rows 10..12 are removed: rows 11..20 become
				// 10..17, rows 5..11 become 5..9, and rows 10..12 return false. A positive shift
				// makes this band empty, so a range at or past firstRow simply moves down.
				int lastRemovedRow = firstRow - rowShift - 1;
				if (firstColumn <= newFirstColumn && lastColumn >= newLastColumn)
				{
					if (newFirstRow >= firstRow)
					{
						if (newLastRow <= lastRemovedRow)
						{
							return false;
						}
						newFirstRow += rowShift;
						// A first row that fell inside the removed band is pinned to the band's
						// first row.
						if (newFirstRow < firstRow)
						{
							newFirstRow = firstRow;
						}
					}
					if (newLastRow >= firstRow)
					{
						newLastRow += rowShift;
						// A last row that fell inside the removed band is pulled back to the row
						// just before the band.
						if (newLastRow < firstRow - 1)
						{
							newLastRow = firstRow - 1;
						}
					}
				}
			}
			else
			{
				int lastRemovedColumn = firstColumn - columnShift - 1;
				if (firstRow <= newFirstRow && lastRow >= newLastRow)
				{
					if (newFirstColumn >= firstColumn)
					{
						if (newLastColumn <= lastRemovedColumn)
						{
							return false;
						}
						newFirstColumn += columnShift;
						if (newFirstColumn < firstColumn)
						{
							newFirstColumn = firstColumn;
						}
					}
					// The last column moves only when it lies within firstColumn..lastColumn.
					if (newLastColumn >= firstColumn && newLastColumn <= lastColumn)
					{
						newLastColumn += columnShift;
						if (newLastColumn < firstColumn - 1)
						{
							newLastColumn = firstColumn - 1;
						}
					}
				}
			}
			// All four bounds are written back even when nothing changed.
			SetBounds(newFirstRow, newFirstColumn, newLastRow, newLastColumn);
			return true;
		}

		internal bool Matches(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (FirstRow() == firstRow && LastRow() == lastRow && FirstColumn() == firstColumn)
			{
				return LastColumn() == lastColumn;
			}
			return false;
		}

		internal bool IsSameAs(CellRange other)
		{
			// Compares the whole corner values using the corners' own comparison, not the four
			// coordinates that Matches checks.
			if (start.裷(ref other.start))
			{
				return end.裷(ref other.end);
			}
			return false;
		}

		internal bool IsSameAs(ref CellRange other)
		{
			if (start.裷(ref other.start))
			{
				return end.裷(ref other.end);
			}
			return false;
		}

		internal void ExpandByOneCell()
		{
			// Each side grows only when it isn't already at the grid edge, so a range touching row
			// 0 keeps row 0.
			if (FirstRow() > 0)
			{
				int value = FirstRow();
				SetFirstRow(value - 1);
			}
			if (LastRow() < 1048575)
			{
				int value = LastRow();
				SetLastRow(value + 1);
			}
			if (FirstColumn() > 0)
			{
				int value = FirstColumn();
				this.SetFirstColumn(value - 1);
			}
			if (LastColumn() < 16383)
			{
				int value = LastColumn();
				SetLastColumn(value + 1);
			}
		}

		internal int GetHashValue()
		{
			// Combines the two corners' hashes, weighting the start corner by 31.
			return start.親() * 31 + end.親();
		}

		internal void SetBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			SetFirstRow(firstRow);
			this.SetFirstColumn(firstColumn);
			SetLastRow(lastRow);
			SetLastColumn(lastColumn);
		}

		internal bool Intersect(CellRange other)
		{
			// Shrinks the range to its overlap with other. The bounds change even for disjoint
			// inputs: rows 1..3 against rows 5..8 leave rows 5..3, and IsValid returns false.
			if (other.FirstRow() > FirstRow())
			{
				SetFirstRow(other.FirstRow());
			}
			if (other.LastRow() < LastRow())
			{
				SetLastRow(other.LastRow());
			}
			if (other.FirstColumn() > FirstColumn())
			{
				this.SetFirstColumn(other.FirstColumn());
			}
			if (other.LastColumn() < LastColumn())
			{
				SetLastColumn(other.LastColumn());
			}
			return IsValid();
		}

		internal bool IntersectRows(int firstRow, int lastRow)
		{
			if (firstRow > FirstRow())
			{
				SetFirstRow(firstRow);
			}
			if (lastRow < LastRow())
			{
				SetLastRow(lastRow);
			}
			return IsValid();
		}

		internal bool IntersectColumns(int firstColumn, int lastColumn)
		{
			if (firstColumn > FirstColumn())
			{
				this.SetFirstColumn(firstColumn);
			}
			if (lastColumn < LastColumn())
			{
				SetLastColumn(lastColumn);
			}
			return IsValid();
		}

		internal bool ClipToLegacyGrid()
		{
			// Clamps only the far edges, so a range starting beyond the legacy grid, such as one
			// at first row 70000, ends with first > last and returns false.
			if (LastRow() > 65535)
			{
				SetLastRow(65535);
			}
			if (LastColumn() > 255)
			{
				SetLastColumn(255);
			}
			return IsValid();
		}

		internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			// The overlap test is inclusive on both axes, so ranges sharing just one cell
			// intersect.
			if (FirstRow() <= lastRow && LastRow() >= firstRow && FirstColumn() <= lastColumn)
			{
				return LastColumn() >= firstColumn;
			}
			return false;
		}

		internal bool IntersectsRows(int firstRow, int lastRow)
		{
			if (FirstRow() <= lastRow)
			{
				return LastRow() >= firstRow;
			}
			return false;
		}

		internal bool Intersects(CellRange other)
		{
			if (FirstRow() <= other.LastRow() && LastRow() >= other.FirstRow() && FirstColumn() <= other.LastColumn())
			{
				return LastColumn() >= other.FirstColumn();
			}
			return false;
		}

		internal bool Intersects(ref CellRange other)
		{
			if (FirstRow() <= other.LastRow() && LastRow() >= other.FirstRow() && FirstColumn() <= other.LastColumn())
			{
				return LastColumn() >= other.FirstColumn();
			}
			return false;
		}

		internal bool IsValid()
		{
			if (FirstRow() <= LastRow())
			{
				return FirstColumn() <= LastColumn();
			}
			return false;
		}

		internal bool FitsLegacyGrid()
		{
			if (LastRow() <= 65535)
			{
				return LastColumn() <= 255;
			}
			return false;
		}

		internal bool StartsInLegacyGrid()
		{
			if (FirstRow() <= 65535)
			{
				return FirstColumn() <= 255;
			}
			return false;
		}

		internal void Normalize()
		{
			// Along with the coordinates, each block swaps the pair of per-corner boolean values
			// it reads, so those values stay with the coordinate they were recorded on.
			if (FirstRow() > LastRow())
			{
				int row = FirstRow();
				SetFirstRow(LastRow());
				SetLastRow(row);
				bool flag = start.贩();
				start.謐(end.贩());
				end.謐(flag);
			}
			if (FirstColumn() > LastColumn())
			{
				int column = FirstColumn();
				this.SetFirstColumn(LastColumn());
				SetLastColumn(column);
				bool flag2 = start.謐();
				start.裷(end.謐());
				end.裷(flag2);
			}
		}

		internal static void Order(ref int first, ref int last)
		{
			if (first > last)
			{
				sg_咂.裷(ref first, ref last);
			}
		}

		internal static void Order(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
		{
			if (firstRow > lastRow)
			{
				sg_咂.裷(ref firstRow, ref lastRow);
			}
			if (firstColumn > lastColumn)
			{
				sg_咂.裷(ref firstColumn, ref lastColumn);
			}
		}

		/// <summary>
		/// Moves each edge that lies inside the band firstRow..lastRow by rowShift, or inside the
		/// column band when rowShift is zero, provided the other axis lies within the band's
		/// bounds. Only the last edge is clamped to the grid. If the edges cross, the method
		/// returns false and leaves the range untouched. For example, band rows 10..20 shifted by
		/// +12 turn rows 15..25 into 27..25.
		/// </summary>
		internal bool ShiftWithin(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			int newFirstRow = FirstRow();
			int newFirstColumn = FirstColumn();
			int newLastRow = LastRow();
			int newLastColumn = LastColumn();
			if (rowShift != 0)
			{
				if (firstColumn <= newFirstColumn && lastColumn >= newLastColumn)
				{
					if (newFirstRow >= firstRow && newFirstRow <= lastRow)
					{
						newFirstRow += rowShift;
					}
					if (newLastRow >= firstRow && newLastRow <= lastRow)
					{
						newLastRow += rowShift;
						if (newLastRow > 1048575)
						{
							newLastRow = 1048575;
						}
					}
					if (newFirstRow > newLastRow)
					{
						return false;
					}
				}
			}
			else if (firstRow <= newFirstRow && lastRow >= newLastRow)
			{
				if (newFirstColumn >= firstColumn && newFirstColumn <= lastColumn)
				{
					newFirstColumn += columnShift;
				}
				if (newLastColumn >= firstColumn && newLastColumn <= lastColumn)
				{
					newLastColumn += columnShift;
					if (newLastColumn > 16383)
					{
						newLastColumn = 16383;
					}
				}
				if (newFirstColumn > newLastColumn)
				{
					return false;
				}
			}
			SetBounds(newFirstRow, newFirstColumn, newLastRow, newLastColumn);
			return true;
		}

		internal void ResetCells()
		{
			start.躏();
			end.躏();
		}

		/// <summary>
		/// Grows the range to the bounding box of both, which can include cells in neither: rows
		/// 1..2 and rows 5..6 give rows 1..6.
		/// </summary>
		internal void Union(CellRange other)
		{
			if (other.FirstRow() < FirstRow())
			{
				SetFirstRow(other.FirstRow());
			}
			if (other.LastRow() > LastRow())
			{
				SetLastRow(other.LastRow());
			}
			if (other.FirstColumn() < FirstColumn())
			{
				this.SetFirstColumn(other.FirstColumn());
			}
			if (other.LastColumn() > LastColumn())
			{
				SetLastColumn(other.LastColumn());
			}
		}

		internal void Include(int row, int column)
		{
			if (row < FirstRow())
			{
				SetFirstRow(row);
			}
			if (row > LastRow())
			{
				SetLastRow(row);
			}
			if (column < FirstColumn())
			{
				this.SetFirstColumn(column);
			}
			if (column > LastColumn())
			{
				SetLastColumn(column);
			}
		}

		internal void Union(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow < FirstRow())
			{
				SetFirstRow(firstRow);
			}
			if (lastRow > LastRow())
			{
				SetLastRow(lastRow);
			}
			if (firstColumn < FirstColumn())
			{
				this.SetFirstColumn(firstColumn);
			}
			if (lastColumn > LastColumn())
			{
				SetLastColumn(lastColumn);
			}
		}

		/// <summary>
		/// Does the inverse of Union: it widens the caller's bounds to take in this range and
		/// leaves this range untouched.
		/// </summary>
		internal void ExtendBounds(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
		{
			if (FirstRow() < firstRow)
			{
				firstRow = FirstRow();
			}
			if (LastRow() > lastRow)
			{
				lastRow = LastRow();
			}
			if (FirstColumn() < firstColumn)
			{
				firstColumn = FirstColumn();
			}
			if (LastColumn() > lastColumn)
			{
				lastColumn = LastColumn();
			}
		}

		[Conditional("DEBUG")]
		private void CheckInvariants()
		{
		}
	}
}
