/*
 * Represents a rectangular block of cells as two inclusive corner references and offers queries
 * and in-place edits on its bounds. Reads go through GetFirstRow, GetLastRow, GetFirstColumn and
 * GetLastColumn, and each setter changes one corner. Most methods expect first bounds no greater
 * than last ones. Normalize, CreateNormalized and Order establish that, and the Intersect-style
 * methods report through IsValid whether it still holds. ShiftForInsert and ShiftForDelete move
 * the bounds when a band of rows or columns is inserted or removed, and return false when the
 * range is pushed out.
 */
using System.Diagnostics;

namespace SpreadsheetGear
{
	/// <summary>
	/// As a struct, assignment and by-value parameters copy both corners, so mutating methods
	/// change only the variable they are called on.
	/// </summary>
	internal struct CellRange
	{
		/// <summary>
		/// Holds the first row and column. SetAreaFlag writes the area flag to both corners, but
		/// IsArea reads it from this corner only.
		/// </summary>
		internal CellReference topLeft;

		/// <summary>
		/// Holds the last row and column, both inclusive, which is why the counts add one to the
		/// difference.
		/// </summary>
		internal CellReference bottomRight;

		/// <summary>
		/// Orders rows and columns independently, so (5,7,2,3) becomes rows 2..5 and columns 3..7.
		/// The four-argument constructor then sets the area flag because the range spans more than
		/// one cell.
		/// </summary>
		internal static CellRange CreateNormalized(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow > lastRow)
			{
				MathHelper.Swap(ref firstRow, ref lastRow);
			}
			if (firstColumn > lastColumn)
			{
				MathHelper.Swap(ref firstColumn, ref lastColumn);
			}
			return new CellRange(firstRow, firstColumn, lastRow, lastColumn);
		}

		internal CellRange(int row, int column)
		{
			// Both corners hold the same cell and the area flag stays unset.
			this.topLeft = this.bottomRight = new CellReference(row, column);
		}

		internal CellRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			this.topLeft = new CellReference(firstRow, firstColumn);
			this.bottomRight = new CellReference(lastRow, lastColumn);
			// A 1x1 range built here keeps the flag unset, so IsArea returns false for it.
			if (lastRow != firstRow || lastColumn != firstColumn)
			{
				this.SetAreaFlag(true);
			}
		}

		/// <summary>
		/// Spans columns 0..16383, which is the test IsEntireRows makes, so after this call
		/// IsEntireRows is true.
		/// </summary>
		internal void SetAllColumns()
		{
			this.topLeft.SetColumn(0);
			this.bottomRight.SetColumn(16383);
		}

		/// <summary>
		/// Spans rows 0..1048575, which makes IsEntireColumns true.
		/// </summary>
		internal void SetAllRows()
		{
			this.topLeft.SetRow(0);
			this.bottomRight.SetRow(1048575);
		}

		internal void SetColumns(int firstColumn, int lastColumn)
		{
			this.topLeft.SetColumn(firstColumn);
			this.bottomRight.SetColumn(lastColumn);
		}

		internal void SetRows(int firstRow, int lastRow)
		{
			this.topLeft.SetRow(firstRow);
			this.bottomRight.SetRow(lastRow);
		}

		internal int GetFirstColumn()
		{
			return this.topLeft.GetColumn();
		}

		internal void SetFirstColumn(int column)
		{
			this.topLeft.SetColumn(column);
		}

		internal int GetLastColumn()
		{
			return this.bottomRight.GetColumn();
		}

		internal void SetLastColumn(int column)
		{
			this.bottomRight.SetColumn(column);
		}

		internal int GetColumnCount()
		{
			// Inclusive count, so columns 2..4 give 3; an inverted range such as 5..3 gives -1.
			return this.bottomRight.GetColumn() - this.topLeft.GetColumn() + 1;
		}

		internal long GetCellCount()
		{
			// Multiplies as long because a range covering 1048576 rows and 16384 columns exceeds
			// int.
			return (long)this.GetRowCount() * (long)this.GetColumnCount();
		}

		internal bool IsArea()
		{
			// A single cell still counts as an area while the flag is set on the top-left corner;
			// ClearAreaFlagIfSingleCell removes it.
			return this.GetFirstRow() != this.GetLastRow() || this.GetFirstColumn() != this.GetLastColumn() || this.topLeft.GetAreaFlag();
		}

		internal void SetAreaFlag(bool value)
		{
			this.bottomRight.SetAreaFlag(value);
			this.topLeft.SetAreaFlag(value);
		}

		internal bool IsSingleCell()
		{
			// Ignores the area flag, unlike IsArea.
			return this.topLeft.GetRow() == this.bottomRight.GetRow() & this.topLeft.GetColumn() == this.bottomRight.GetColumn();
		}

		internal bool IsEntireColumns()
		{
			return this.bottomRight.GetRow() == 1048575 && this.topLeft.GetRow() == 0;
		}

		internal bool IsEntireRows()
		{
			return this.bottomRight.GetColumn() == 16383 && this.topLeft.GetColumn() == 0;
		}

		internal int GetFirstRow()
		{
			return this.topLeft.GetRow();
		}

		internal void SetFirstRow(int row)
		{
			this.topLeft.SetRow(row);
		}

		internal int GetLastRow()
		{
			return this.bottomRight.GetRow();
		}

		internal void SetLastRow(int row)
		{
			this.bottomRight.SetRow(row);
		}

		internal int GetRowCount()
		{
			return this.bottomRight.GetRow() - this.topLeft.GetRow() + 1;
		}

		internal void Offset(int rowOffset, int columnOffset)
		{
			// A range spanning every row keeps its rows, so rows 0..1048575 offset by (3,2) move
			// only two columns. A range spanning every row and every column does not move at all.
			if (this.IsEntireColumns())
			{
				rowOffset = 0;
			}
			if (this.IsEntireRows())
			{
				columnOffset = 0;
			}
			this.topLeft.Offset(rowOffset, columnOffset);
			this.bottomRight.Offset(rowOffset, columnOffset);
		}

		/// <summary>
		/// Orders by first row, then last row, then first column. Ranges that differ only in their
		/// last column compare equal.
		/// </summary>
		internal int CompareTo(CellRange other)
		{
			int result = this.GetFirstRow() - other.GetFirstRow();
			if (result == 0)
			{
				result = this.GetLastRow() - other.GetLastRow();
				if (result == 0)
				{
					result = this.GetFirstColumn() - other.GetFirstColumn();
				}
			}
			return result;
		}

		internal void ClearAreaFlagIfSingleCell()
		{
			if (this.GetFirstRow() == this.GetLastRow() && this.GetFirstColumn() == this.GetLastColumn())
			{
				this.SetAreaFlag(false);
			}
		}

		/// <summary>
		/// Moves a point onto the nearest cell of the range, so for rows 2..5 and columns 1..3 the
		/// point (9,0) becomes (5,1). The early return after raising the column holds because, in a
		/// valid range, a raised column cannot also exceed the last column.
		/// </summary>
		internal void Clamp(ref int row, ref int column)
		{
			if (row < this.GetFirstRow())
			{
				row = this.GetFirstRow();
			}
			else if (row > this.GetLastRow())
			{
				row = this.GetLastRow();
			}
			if (column < this.GetFirstColumn())
			{
				column = this.GetFirstColumn();
				return;
			}
			if (column > this.GetLastColumn())
			{
				column = this.GetLastColumn();
			}
		}

		/// <summary>
		/// Reverse of Contains: true when this range lies within the given bounds.
		/// </summary>
		internal bool IsInside(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return this.GetFirstRow() >= firstRow && this.GetLastRow() <= lastRow && this.GetFirstColumn() >= firstColumn && this.GetLastColumn() <= lastColumn;
		}

		internal bool Contains(int row, int column)
		{
			// ORs the four differences so one sign test covers them all. If any difference is
			// negative its sign bit makes the result negative; row 1 against first row 2 gives -1.
			return (row - this.GetFirstRow() | this.GetLastRow() - row | column - this.GetFirstColumn() | this.GetLastColumn() - column) >= 0;
		}

		internal bool Contains(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return firstRow >= this.GetFirstRow() && lastRow <= this.GetLastRow() && firstColumn >= this.GetFirstColumn() && lastColumn <= this.GetLastColumn();
		}

		internal bool Contains(CellRange other)
		{
			return other.GetFirstRow() >= this.GetFirstRow() && other.GetLastRow() <= this.GetLastRow() && other.GetFirstColumn() >= this.GetFirstColumn() && other.GetLastColumn() <= this.GetLastColumn();
		}

		internal bool ContainsColumn(int column)
		{
			return this.GetFirstColumn() <= column && column <= this.GetLastColumn();
		}

		internal bool ContainsColumns(int firstColumn, int lastColumn)
		{
			return this.GetFirstColumn() <= firstColumn && lastColumn <= this.GetLastColumn();
		}

		internal bool ContainsRow(int row)
		{
			return this.GetFirstRow() <= row && row <= this.GetLastRow();
		}

		internal bool ContainsRows(int firstRow, int lastRow)
		{
			return this.GetFirstRow() <= firstRow && lastRow <= this.GetLastRow();
		}

		/// <summary>
		/// Trims this range by a rectangle that spans its full height or full width and overlaps
		/// one edge. For rows 0..9 and columns 0..9, excluding rows 0..9 and columns 0..3 leaves
		/// columns 4..9. A cut through the middle leaves the range unchanged. Returns false when
		/// the rectangle covers every row and column of the range.
		/// </summary>
		internal bool Exclude(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow <= this.GetFirstRow() && lastRow >= this.GetLastRow())
			{
				if (firstColumn <= this.GetFirstColumn() && this.GetFirstColumn() <= lastColumn)
				{
					if (this.GetLastColumn() <= lastColumn)
					{
						return false;
					}
					this.SetFirstColumn(lastColumn + 1);
				}
				else if (firstColumn <= this.GetLastColumn() && this.GetLastColumn() <= lastColumn)
				{
					this.SetLastColumn(firstColumn - 1);
				}
			}
			else if (firstColumn <= this.GetFirstColumn() && lastColumn >= this.GetLastColumn())
			{
				if (firstRow <= this.GetFirstRow() && this.GetFirstRow() <= lastRow)
				{
					this.SetFirstRow(lastRow + 1);
				}
				else if (firstRow <= this.GetLastRow() && this.GetLastRow() <= lastRow)
				{
					this.SetLastRow(firstRow - 1);
				}
			}
			return true;
		}

		internal bool ShiftForDelete(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			int startRow = this.GetFirstRow();
			int startCol = this.GetFirstColumn();
			int endRow = this.GetLastRow();
			int endCol = this.GetLastColumn();

			// Rows are handled when rowShift is non-zero, otherwise columns, so one call never
			// moves both. rowShift is minus the count of removed rows, giving lastRemovedRow 12
			// for rows 10 to 12.
			if (rowShift != 0)
			{
				int lastRemovedRow = firstRow - rowShift - 1;
				// The range moves only when the deleted band spans all of its columns; otherwise
				// it keeps its bounds and true is still returned.
				if (firstColumn <= startCol && lastColumn >= endCol)
				{
					if (startRow >= firstRow)
					{
						// The whole range lies inside the removed band, so false is returned and
						// the bounds are left untouched.
						if (endRow <= lastRemovedRow)
						{
							return false;
						}
						startRow += rowShift;
						// A start row inside the removed band would land above the band after
						// shifting, so it is held at firstRow. For a delete of rows 10 to 12,
						// a range from row 11 first becomes row 8 and is then held at row 10.
						if (startRow < firstRow)
						{
							startRow = firstRow;
						}
					}
					if (endRow >= firstRow)
					{
						endRow += rowShift;
						// For rows 5..11 with rows 10 to 12 deleted, the end row 11 shifts to 8
						// and is held at 9, leaving rows 5..9.
						if (endRow < firstRow - 1)
						{
							endRow = firstRow - 1;
						}
					}
				}
			}
			else
			{
				// Mirrors the row case: deleting columns 4..5 with shift -2 gives last removed
				// column 5.
				int lastRemovedColumn = firstColumn - columnShift - 1;
				if (firstRow <= startRow && lastRow >= endRow)
				{
					if (startCol >= firstColumn)
					{
						if (endCol <= lastRemovedColumn)
						{
							return false;
						}
						startCol += columnShift;
						if (startCol < firstColumn)
						{
							startCol = firstColumn;
						}
					}
					// The end column shifts only when it lies within firstColumn..lastColumn, and
					// is then held at no less than firstColumn - 1.
					if (endCol >= firstColumn && endCol <= lastColumn)
					{
						endCol += columnShift;
						if (endCol < firstColumn - 1)
						{
							endCol = firstColumn - 1;
						}
					}
				}
			}
			// Writes all four bounds back even when none changed.
			this.SetBounds(startRow, startCol, endRow, endCol);
			return true;
		}

		internal bool EqualsBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return this.GetFirstRow() == firstRow && this.GetLastRow() == lastRow && this.GetFirstColumn() == firstColumn && this.GetLastColumn() == lastColumn;
		}

		internal bool IsSame(CellRange other)
		{
			// Compares against a copy of the argument; the ref overload below avoids that copy.
			return this.topLeft.IsSame(ref other.topLeft) && this.bottomRight.IsSame(ref other.bottomRight);
		}

		internal bool IsSame(ref CellRange other)
		{
			return this.topLeft.IsSame(ref other.topLeft) && this.bottomRight.IsSame(ref other.bottomRight);
		}

		/// <summary>
		/// Grows the range by one cell on each side except at the sheet edges, so rows 0..4 and
		/// columns 3..3 become rows 0..5 and columns 2..4.
		/// </summary>
		internal void Expand()
		{
			if (this.GetFirstRow() > 0)
			{
				int value = this.GetFirstRow();
				this.SetFirstRow(value - 1);
			}
			if (this.GetLastRow() < 1048575)
			{
				int value = this.GetLastRow();
				this.SetLastRow(value + 1);
			}
			if (this.GetFirstColumn() > 0)
			{
				int value = this.GetFirstColumn();
				this.SetFirstColumn(value - 1);
			}
			if (this.GetLastColumn() < 16383)
			{
				int value = this.GetLastColumn();
				this.SetLastColumn(value + 1);
			}
		}

		internal int GetHashValue()
		{
			return this.topLeft.GetHashValue() * 31 + this.bottomRight.GetHashValue();
		}

		internal void SetBounds(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			this.SetFirstRow(firstRow);
			this.SetFirstColumn(firstColumn);
			this.SetLastRow(lastRow);
			this.SetLastColumn(lastColumn);
		}

		/// <summary>
		/// Shrinks the range in place to the overlap. When the two ranges are disjoint the bounds
		/// are left inverted and false is returned, so rows 1..3 against rows 5..8 become rows
		/// 5..3.
		/// </summary>
		internal bool Intersect(CellRange other)
		{
			if (other.GetFirstRow() > this.GetFirstRow())
			{
				this.SetFirstRow(other.GetFirstRow());
			}
			if (other.GetLastRow() < this.GetLastRow())
			{
				this.SetLastRow(other.GetLastRow());
			}
			if (other.GetFirstColumn() > this.GetFirstColumn())
			{
				this.SetFirstColumn(other.GetFirstColumn());
			}
			if (other.GetLastColumn() < this.GetLastColumn())
			{
				this.SetLastColumn(other.GetLastColumn());
			}
			return this.IsValid();
		}

		internal bool IntersectRows(int firstRow, int lastRow)
		{
			if (firstRow > this.GetFirstRow())
			{
				this.SetFirstRow(firstRow);
			}
			if (lastRow < this.GetLastRow())
			{
				this.SetLastRow(lastRow);
			}
			return this.IsValid();
		}

		internal bool IntersectColumns(int firstColumn, int lastColumn)
		{
			if (firstColumn > this.GetFirstColumn())
			{
				this.SetFirstColumn(firstColumn);
			}
			if (lastColumn < this.GetLastColumn())
			{
				this.SetLastColumn(lastColumn);
			}
			return this.IsValid();
		}

		/// <summary>
		/// Caps only the last row at 65535 and the last column at 255. A range starting beyond
		/// these, such as rows 70000..70010, ends up with last below first and returns false.
		/// </summary>
		internal bool ClampToLegacyLimits()
		{
			if (this.GetLastRow() > 65535)
			{
				this.SetLastRow(65535);
			}
			if (this.GetLastColumn() > 255)
			{
				this.SetLastColumn(255);
			}
			return this.IsValid();
		}

		internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			// Bounds are inclusive, so ranges that only share an edge row, such as rows 1..3 and
			// 3..5, intersect.
			return this.GetFirstRow() <= lastRow && this.GetLastRow() >= firstRow && this.GetFirstColumn() <= lastColumn && this.GetLastColumn() >= firstColumn;
		}

		internal bool IntersectsRows(int firstRow, int lastRow)
		{
			return this.GetFirstRow() <= lastRow && this.GetLastRow() >= firstRow;
		}

		internal bool Intersects(CellRange other)
		{
			return this.GetFirstRow() <= other.GetLastRow() && this.GetLastRow() >= other.GetFirstRow() && this.GetFirstColumn() <= other.GetLastColumn() && this.GetLastColumn() >= other.GetFirstColumn();
		}

		internal bool Intersects(ref CellRange other)
		{
			return this.GetFirstRow() <= other.GetLastRow() && this.GetLastRow() >= other.GetFirstRow() && this.GetFirstColumn() <= other.GetLastColumn() && this.GetLastColumn() >= other.GetFirstColumn();
		}

		internal bool IsValid()
		{
			return this.GetFirstRow() <= this.GetLastRow() && this.GetFirstColumn() <= this.GetLastColumn();
		}

		internal bool FitsLegacyLimits()
		{
			// Checks the last bounds; StartsWithinLegacyLimits checks the first ones.
			return this.GetLastRow() <= 65535 && this.GetLastColumn() <= 255;
		}

		internal bool StartsWithinLegacyLimits()
		{
			return this.GetFirstRow() <= 65535 && this.GetFirstColumn() <= 255;
		}

		/// <summary>
		/// Swaps the absolute flags along with the values so each flag stays with its bound. First
		/// row 5 relative and last row 2 absolute become first row 2 absolute and last row 5
		/// relative. The area flag is not touched.
		/// </summary>
		internal void Normalize()
		{
			if (this.GetFirstRow() > this.GetLastRow())
			{
				int row = this.GetFirstRow();
				this.SetFirstRow(this.GetLastRow());
				this.SetLastRow(row);
				bool rowAbsolute = this.topLeft.IsRowAbsolute();
				this.topLeft.SetRowAbsolute(this.bottomRight.IsRowAbsolute());
				this.bottomRight.SetRowAbsolute(rowAbsolute);
			}
			if (this.GetFirstColumn() > this.GetLastColumn())
			{
				int column = this.GetFirstColumn();
				this.SetFirstColumn(this.GetLastColumn());
				this.SetLastColumn(column);
				bool columnAbsolute = this.topLeft.IsColumnAbsolute();
				this.topLeft.SetColumnAbsolute(this.bottomRight.IsColumnAbsolute());
				this.bottomRight.SetColumnAbsolute(columnAbsolute);
			}
		}

		/// <summary>
		/// Orders the caller's variables so first is at most last; no range is involved.
		/// </summary>
		internal static void Order(ref int first, ref int last)
		{
			if (first > last)
			{
				MathHelper.Swap(ref first, ref last);
			}
		}

		internal static void Order(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
		{
			if (firstRow > lastRow)
			{
				MathHelper.Swap(ref firstRow, ref lastRow);
			}
			if (firstColumn > lastColumn)
			{
				MathHelper.Swap(ref firstColumn, ref lastColumn);
			}
		}

		/// <summary>
		/// Only bounds that lie within firstRow..lastRow move. For rows 10..20 with firstRow 15 and
		/// rowShift 3, the result is rows 10..23. The end is capped at 1048575 but the start is
		/// not, so rows 1048574..1048575 shifted by 5 leave start above end, and false is returned
		/// with the bounds unchanged.
		/// </summary>
		internal bool ShiftForInsert(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			int startRow = this.GetFirstRow();
			int startCol = this.GetFirstColumn();
			int endRow = this.GetLastRow();
			int endCol = this.GetLastColumn();

			if (rowShift != 0)
			{
				if (firstColumn <= startCol && lastColumn >= endCol)
				{
					if (startRow >= firstRow && startRow <= lastRow)
					{
						startRow += rowShift;
					}
					if (endRow >= firstRow && endRow <= lastRow)
					{
						endRow += rowShift;
						if (endRow > 1048575)
						{
							endRow = 1048575;
						}
					}
					if (startRow > endRow)
					{
						return false;
					}
				}
			}
			else if (firstRow <= startRow && lastRow >= endRow)
			{
				if (startCol >= firstColumn && startCol <= lastColumn)
				{
					startCol += columnShift;
				}
				if (endCol >= firstColumn && endCol <= lastColumn)
				{
					endCol += columnShift;
					if (endCol > 16383)
					{
						endCol = 16383;
					}
				}
				if (startCol > endCol)
				{
					return false;
				}
			}
			this.SetBounds(startRow, startCol, endRow, endCol);
			return true;
		}

		internal void ResetFlags()
		{
			this.topLeft.ResetFlags();
			this.bottomRight.ResetFlags();
		}

		/// <summary>
		/// Grows to the bounding box rather than the exact union. Rows 1..2, column 1 joined with
		/// row 5, column 3 gives rows 1..5 and columns 1..3, which includes cells in neither range.
		/// </summary>
		internal void Union(CellRange other)
		{
			if (other.GetFirstRow() < this.GetFirstRow())
			{
				this.SetFirstRow(other.GetFirstRow());
			}
			if (other.GetLastRow() > this.GetLastRow())
			{
				this.SetLastRow(other.GetLastRow());
			}
			if (other.GetFirstColumn() < this.GetFirstColumn())
			{
				this.SetFirstColumn(other.GetFirstColumn());
			}
			if (other.GetLastColumn() > this.GetLastColumn())
			{
				this.SetLastColumn(other.GetLastColumn());
			}
		}

		/// <summary>
		/// Grows the range just enough to take in one cell.
		/// </summary>
		internal void Include(int row, int column)
		{
			if (row < this.GetFirstRow())
			{
				this.SetFirstRow(row);
			}
			if (row > this.GetLastRow())
			{
				this.SetLastRow(row);
			}
			if (column < this.GetFirstColumn())
			{
				this.SetFirstColumn(column);
			}
			if (column > this.GetLastColumn())
			{
				this.SetLastColumn(column);
			}
		}

		internal void Union(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow < this.GetFirstRow())
			{
				this.SetFirstRow(firstRow);
			}
			if (lastRow > this.GetLastRow())
			{
				this.SetLastRow(lastRow);
			}
			if (firstColumn < this.GetFirstColumn())
			{
				this.SetFirstColumn(firstColumn);
			}
			if (lastColumn > this.GetLastColumn())
			{
				this.SetLastColumn(lastColumn);
			}
		}

		/// <summary>
		/// Works the other way round: widens the caller's bounds to cover this range and leaves the
		/// range unchanged, so many ranges can be folded into one box.
		/// </summary>
		internal void ExtendBounds(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
		{
			if (this.GetFirstRow() < firstRow)
			{
				firstRow = this.GetFirstRow();
			}
			if (this.GetLastRow() > lastRow)
			{
				lastRow = this.GetLastRow();
			}
			if (this.GetFirstColumn() < firstColumn)
			{
				firstColumn = this.GetFirstColumn();
			}
			if (this.GetLastColumn() > lastColumn)
			{
				lastColumn = this.GetLastColumn();
			}
		}

		/// <summary>
		/// Calls to this method are compiled only when the DEBUG symbol is defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void Validate()
		{
		}
	}
}
