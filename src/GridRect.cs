/// <summary>
/// Represents a rectangular block of grid cells by its two corner addresses, Min and Max, with rows
/// running from 0 to 1048575 and columns from 0 to 16383 as inclusive indices. Most members read or
/// write the four coordinates through the corner accessors to test containment and overlap, or to
/// grow, shrink, shift and compare blocks. The AdjustForInsert and AdjustForRemoval pairs move
/// edges when rows or columns are inserted or removed, and the overloads taking an AreaGrid also
/// split off the parts lying beside the affected band. Nothing keeps Min at or below Max by itself:
/// CreateOrdered, Order and Normalize put coordinates in order, and IsValid reports inverted
/// blocks.
/// </summary>
internal struct GridRect {
	internal CellAddress Min;

	internal CellAddress Max;

	/// <summary>
	/// Accepts two corners in any order and swaps each pair so first is at most last; for example,
	/// rows 9 and 4 become MinRow 4 and MaxRow 9.
	/// </summary>
	internal static GridRect CreateOrdered(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		if (firstRow > lastRow) {
			Utilities.Swap(ref firstRow, ref lastRow);
		}
		if (firstColumn > lastColumn) {
			Utilities.Swap(ref firstColumn, ref lastColumn);
		}
		return new GridRect(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// A single-cell block: both corners get the same address and the range flag is not set here.
	/// </summary>
	internal GridRect(int row, int column) {
		this.Max = (this.Min = new CellAddress(row, column));
	}

	/// <summary>
	/// Coordinates are stored as given, not ordered. The range flag is set only when the block
	/// covers more than one cell.
	/// </summary>
	internal GridRect(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		this.Min = new CellAddress(firstRow, firstColumn);
		this.Max = new CellAddress(lastRow, lastColumn);
		if (lastRow != firstRow || lastColumn != firstColumn) {
			this.IsRange = true;
		}
	}

	/// <summary>
	/// Widens the block to every column from 0 through 16383 and keeps its rows.
	/// </summary>
	internal void SetAllColumns() {
		this.Min.SetColumn(0);
		this.Max.SetColumn(16383);
	}

	internal void SetAllRows() {
		this.Min.SetRow(0);
		this.Max.SetRow(1048575);
	}

	internal void SetColumns(int firstColumn, int lastColumn) {
		this.Min.SetColumn(firstColumn);
		this.Max.SetColumn(lastColumn);
	}

	internal void SetRows(int firstRow, int lastRow) {
		this.Min.SetRow(firstRow);
		this.Max.SetRow(lastRow);
	}

	internal int MinColumn {
		get {
			return this.Min.GetColumn();
		}
		set {
			this.Min.SetColumn(value);
		}
	}

	internal int MaxColumn {
		get {
			return this.Max.GetColumn();
		}
		set {
			this.Max.SetColumn(value);
		}
	}

	/// <summary>
	/// Counts are inclusive, so columns 3 through 5 give 3. An inverted block yields zero or a
	/// negative count.
	/// </summary>
	internal int ColumnCount {
		get {
			return this.Max.GetColumn() - this.Min.GetColumn() + 1;
		}
	}

	/// <summary>
	/// Multiplies as long because a block spanning all rows and all columns holds 1048576 × 16384 =
	/// 17179869184 cells, which is far beyond int.
	/// </summary>
	internal long CellCount {
		get {
			return (long)this.RowCount * (long)this.ColumnCount;
		}
	}

	/// <summary>
	/// True for any multi-cell block, or for a one-cell block whose Min corner carries the range
	/// flag. The setter writes the flag on both corners, but the getter reads only Min.
	/// </summary>
	internal bool IsRange {
		get {
			return this.MinRow != this.MaxRow || this.MinColumn != this.MaxColumn || this.Min.IsRangeCorner();
		}
		set {
			this.Max.SetRangeCorner(value);
			this.Min.SetRangeCorner(value);
		}
	}

	/// <summary>
	/// Compares coordinates only, unlike IsRange, which also honours the range flag.
	/// </summary>
	internal bool IsSingleCell {
		get {
			return this.Min.GetRow() == this.Max.GetRow() && this.Min.GetColumn() == this.Max.GetColumn();
		}
	}

	internal bool SpansAllRows {
		get {
			return this.Max.GetRow() == 1048575 && this.Min.GetRow() == 0;
		}
	}

	internal bool SpansAllColumns {
		get {
			return this.Max.GetColumn() == 16383 && this.Min.GetColumn() == 0;
		}
	}

	internal int MinRow {
		get {
			return this.Min.GetRow();
		}
		set {
			this.Min.SetRow(value);
		}
	}

	internal int MaxRow {
		get {
			return this.Max.GetRow();
		}
		set {
			this.Max.SetRow(value);
		}
	}

	internal int RowCount {
		get {
			return this.Max.GetRow() - this.Min.GetRow() + 1;
		}
	}

	/// <summary>
	/// A block spanning every row keeps its rows, and one spanning every column keeps its columns.
	/// For example, rows 0..1048575 with rowOffset 5 stay 0..1048575 while the columns still move.
	/// </summary>
	internal void Offset(int rowOffset, int columnOffset) {
		if (this.SpansAllRows) {
			rowOffset = 0;
		}
		if (this.SpansAllColumns) {
			columnOffset = 0;
		}
		this.Min.Offset(rowOffset, columnOffset);
		this.Max.Offset(rowOffset, columnOffset);
	}

	internal int CompareTo(GridRect other) {
		return this.CompareTo(ref other);
	}

	/// <summary>
	/// Orders by MinRow, then MaxRow, then MinColumn. MaxColumn is never compared, so blocks that
	/// differ only there return 0. The result is the raw difference, not just -1, 0 or 1.
	/// </summary>
	internal int CompareTo(ref GridRect other) {
		int result = this.MinRow - other.MinRow;
		if (result == 0) {
			result = this.MaxRow - other.MaxRow;
			if (result == 0) {
				result = this.MinColumn - other.MinColumn;
			}
		}
		return result;
	}

	/// <summary>
	/// Drops the range flag from both corners once the block has collapsed to one cell, so IsRange
	/// then reports false.
	/// </summary>
	internal void ClearRangeIfSingleCell() {
		if (this.MinRow == this.MaxRow && this.MinColumn == this.MaxColumn) {
			this.IsRange = false;
		}
	}

	/// <summary>
	/// Moves a point onto the nearest cell of this block, treating row and column separately; row
	/// 10 against rows 2..6 becomes 6.
	/// </summary>
	internal void Clamp(ref int row, ref int column) {
		if (row < this.MinRow) {
			row = this.MinRow;
		} else if (row > this.MaxRow) {
			row = this.MaxRow;
		}
		if (column < this.MinColumn) {
			column = this.MinColumn;
		} else if (column > this.MaxColumn) {
			column = this.MaxColumn;
		}
	}

	/// <summary>
	/// The reverse of Contains: true when this block lies inside the given bounds.
	/// </summary>
	internal bool IsWithin(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		return this.MinRow >= firstRow && this.MaxRow <= lastRow && this.MinColumn >= firstColumn && this.MaxColumn <= lastColumn;
	}

	/// <summary>
	/// Each difference is negative exactly when the point lies outside on that side. OR-ing them
	/// sets the sign bit if any one is negative, so a single comparison checks all four edges. For
	/// row 5 against rows 3..4, MaxRow - row = -1 makes the OR negative and the result false.
	/// </summary>
	internal bool Contains(int row, int column) {
		return (row - this.MinRow | this.MaxRow - row | column - this.MinColumn | this.MaxColumn - column) >= 0;
	}

	internal bool Contains(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		return firstRow >= this.MinRow && lastRow <= this.MaxRow && firstColumn >= this.MinColumn && lastColumn <= this.MaxColumn;
	}

	internal bool Contains(GridRect other) {
		return other.MinRow >= this.MinRow && other.MaxRow <= this.MaxRow && other.MinColumn >= this.MinColumn && other.MaxColumn <= this.MaxColumn;
	}

	internal bool ContainsColumn(int column) {
		return this.MinColumn <= column && column <= this.MaxColumn;
	}

	internal bool ContainsColumns(int firstColumn, int lastColumn) {
		return this.MinColumn <= firstColumn && lastColumn <= this.MaxColumn;
	}

	internal bool ContainsRow(int row) {
		return this.MinRow <= row && row <= this.MaxRow;
	}

	internal bool ContainsRows(int firstRow, int lastRow) {
		return this.MinRow <= firstRow && lastRow <= this.MaxRow;
	}

	/// <summary>
	/// Cuts a band out of this block only when the band spans the block fully in one direction and
	/// covers one of its edges in the other, so the rest stays rectangular. Returns false when the
	/// band covers the whole block. A band strictly inside, or one touching no edge this way,
	/// leaves the block unchanged and returns true. For example, columns 2..8 against a band over
	/// all its rows with columns 0..4 become 5..8.
	/// </summary>
	internal bool TrimBy(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		if (firstRow <= this.MinRow && lastRow >= this.MaxRow) {
			if (firstColumn <= this.MinColumn && this.MinColumn <= lastColumn) {
				if (this.MaxColumn <= lastColumn) {
					return false;
				}
				this.MinColumn = lastColumn + 1;
			} else if (firstColumn <= this.MaxColumn && this.MaxColumn <= lastColumn) {
				this.MaxColumn = firstColumn - 1;
			}
		} else if (firstColumn <= this.MinColumn && lastColumn >= this.MaxColumn) {
			if (firstRow <= this.MinRow && this.MinRow <= lastRow) {
				this.MinRow = lastRow + 1;
			} else if (firstRow <= this.MaxRow && this.MaxRow <= lastRow) {
				this.MaxRow = firstRow - 1;
			}
		}
		return true;
	}

	/// <summary>
	/// Handles removed rows when rowShift is nonzero, otherwise removed columns. The other pair of
	/// bounds must cover the block fully or nothing changes. Returns false, leaving the block
	/// untouched, when the block lies wholly inside the removed band.
	/// </summary>
	internal bool AdjustForRemoval(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift) {
		int minRow = this.MinRow;
		int minColumn = this.MinColumn;
		int maxRow = this.MaxRow;
		int maxColumn = this.MaxColumn;
		if (rowShift != 0) {
			// The removed rows run from firstRow to firstRow - rowShift - 1, so a shift of -3 at
			// row 5 removes rows 5..7.
			int lastRemovedRow = firstRow - rowShift - 1;
			if (firstColumn <= minColumn && lastColumn >= maxColumn) {
				if (minRow >= firstRow) {
					if (maxRow <= lastRemovedRow) {
						return false;
					}
					minRow += rowShift;
					// An edge that was inside the removed band must not move above the band's
					// first row. For example, MinRow 6 with shift -3 would become 3, so it
					// is clamped to 5.
					if (minRow < firstRow) {
						minRow = firstRow;
					}
				}
				// An edge at or after firstRow moves by the shift but not above firstRow - 1. Rows
				// 2..6 with rows 5..7 removed give 6 - 3 = 3, clamped to 4, so the block becomes
				// 2..4.
				if (maxRow >= firstRow) {
					maxRow += rowShift;
					if (maxRow < firstRow - 1) {
						maxRow = firstRow - 1;
					}
				}
			}
		} else {
			int lastRemovedColumn = firstColumn - columnShift - 1;
			// Mirrors the row case, except that MaxColumn moves only when it also lies at or
			// before lastColumn.
			if (firstRow <= minRow && lastRow >= maxRow) {
				if (minColumn >= firstColumn) {
					if (maxColumn <= lastRemovedColumn) {
						return false;
					}
					minColumn += columnShift;
					if (minColumn < firstColumn) {
						minColumn = firstColumn;
					}
				}
				if (maxColumn >= firstColumn && maxColumn <= lastColumn) {
					maxColumn += columnShift;
					if (maxColumn < firstColumn - 1) {
						maxColumn = firstColumn - 1;
					}
				}
			}
		}
		// Rewrites all four coordinates even when no branch changed them.
		this.Set(minRow, minColumn, maxRow, maxColumn);
		return true;
	}

	/// <summary>
	/// Moves edges as the bool overload does, but the removal need only overlap the block in the
	/// other direction, and the pieces go to result instead of this block. AddArea takes the column
	/// before the row. If the overlapping part lies wholly inside the removed band, the method
	/// returns without adding any piece.
	/// </summary>
	internal void AdjustForRemoval(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift, AreaGrid result) {
		int minRow = this.MinRow;
		int minColumn = this.MinColumn;
		int maxRow = this.MaxRow;
		int maxColumn = this.MaxColumn;
		if (rowShift != 0) {
			if (lastColumn >= minColumn && firstColumn <= maxColumn) {
				int lastRemovedRow = firstRow - rowShift - 1;
				if (minRow >= firstRow) {
					if (maxRow <= lastRemovedRow) {
						return;
					}
					minRow += rowShift;
					if (minRow < firstRow) {
						minRow = firstRow;
					}
				}
				if (maxRow >= firstRow) {
					maxRow += rowShift;
					if (maxRow < firstRow - 1) {
						maxRow = firstRow - 1;
					}
				}
				// Side pieces use this.MinRow and this.MaxRow, the unshifted rows. For example, a
				// block at columns 1..9 with removal at columns 4..6 adds columns 1..3 and 7..9 as
				// they were, and keeps 4..6 for the shifted piece.
				if (minColumn < firstColumn) {
					result.AddArea(minColumn, this.MinRow, firstColumn - 1, this.MaxRow);
					minColumn = firstColumn;
				}
				if (maxColumn > lastColumn) {
					result.AddArea(lastColumn + 1, this.MinRow, maxColumn, this.MaxRow);
					maxColumn = lastColumn;
				}
			}
		} else if (lastRow >= minRow && firstRow <= maxRow) {
			int lastRemovedColumn = firstColumn - columnShift - 1;
			if (minColumn >= firstColumn) {
				if (maxColumn <= lastRemovedColumn) {
					return;
				}
				minColumn += columnShift;
				if (minColumn < firstColumn) {
					minColumn = firstColumn;
				}
			}
			if (maxColumn >= firstColumn && maxColumn <= lastColumn) {
				maxColumn += columnShift;
				if (maxColumn < firstColumn - 1) {
					maxColumn = firstColumn - 1;
				}
			}
			if (minRow < firstRow) {
				result.AddArea(this.MinColumn, minRow, this.MaxColumn, firstRow - 1);
				minRow = firstRow;
			}
			if (maxRow > lastRow) {
				result.AddArea(this.MinColumn, lastRow + 1, this.MaxColumn, maxRow);
				maxRow = lastRow;
			}
		}
		// Adds the middle piece with its moved edges, or the whole unchanged block when the band
		// did not overlap it.
		result.AddArea(minColumn, minRow, maxColumn, maxRow);
	}

	internal bool IsSameAs(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		return this.MinRow == firstRow && this.MaxRow == lastRow && this.MinColumn == firstColumn && this.MaxColumn == lastColumn;
	}

	/// <summary>
	/// Compares corners with IsSameCell, whereas the integer overload checks only the four
	/// coordinates.
	/// </summary>
	internal bool IsSameAs(GridRect other) {
		return this.Min.IsSameCell(ref other.Min) && this.Max.IsSameCell(ref other.Max);
	}

	internal bool IsSameAs(ref GridRect other) {
		return this.Min.IsSameCell(ref other.Min) && this.Max.IsSameCell(ref other.Max);
	}

	/// <summary>
	/// Grows each edge outward by one cell unless it already sits at the grid edge, so a block at
	/// row 0 grows only downward.
	/// </summary>
	internal void ExpandByOne() {
		if (this.MinRow > 0) {
			this.MinRow = this.MinRow - 1;
		}
		if (this.MaxRow < 1048575) {
			this.MaxRow = this.MaxRow + 1;
		}
		if (this.MinColumn > 0) {
			this.MinColumn = this.MinColumn - 1;
		}
		if (this.MaxColumn < 16383) {
			this.MaxColumn = this.MaxColumn + 1;
		}
	}

	/// <summary>
	/// Combines the corner hashes as Min * 31 + Max, so the two corners weigh differently.
	/// </summary>
	internal int ComputeHash() {
		return this.Min.GetCellHash() * 31 + this.Max.GetCellHash();
	}

	internal void Set(int minRow, int minColumn, int maxRow, int maxColumn) {
		this.MinRow = minRow;
		this.MinColumn = minColumn;
		this.MaxRow = maxRow;
		this.MaxColumn = maxColumn;
	}

	/// <summary>
	/// Shrinks this block to the overlap and returns IsValid. With no overlap the block is left
	/// inverted: rows 1..3 against 5..9 give MinRow 5 and MaxRow 3, with a result of false, so the
	/// block is meaningful only when the result is true.
	/// </summary>
	internal bool Intersect(GridRect other) {
		if (other.MinRow > this.MinRow) {
			this.MinRow = other.MinRow;
		}
		if (other.MaxRow < this.MaxRow) {
			this.MaxRow = other.MaxRow;
		}
		if (other.MinColumn > this.MinColumn) {
			this.MinColumn = other.MinColumn;
		}
		if (other.MaxColumn < this.MaxColumn) {
			this.MaxColumn = other.MaxColumn;
		}
		return this.IsValid();
	}

	internal bool IntersectRows(int firstRow, int lastRow) {
		if (firstRow > this.MinRow) {
			this.MinRow = firstRow;
		}
		if (lastRow < this.MaxRow) {
			this.MaxRow = lastRow;
		}
		return this.IsValid();
	}

	internal bool IntersectColumns(int firstColumn, int lastColumn) {
		if (firstColumn > this.MinColumn) {
			this.MinColumn = firstColumn;
		}
		if (lastColumn < this.MaxColumn) {
			this.MaxColumn = lastColumn;
		}
		return this.IsValid();
	}

	/// <summary>
	/// Caps only the Max edges, at row 65535 and column 255. A block starting beyond those caps
	/// becomes inverted, and the method returns false.
	/// </summary>
	internal bool ClampToSmallGrid() {
		if (this.MaxRow > 65535) {
			this.MaxRow = 65535;
		}
		if (this.MaxColumn > 255) {
			this.MaxColumn = 255;
		}
		return this.IsValid();
	}

	/// <summary>
	/// Bounds are inclusive, so blocks that share only an edge row or column count as intersecting.
	/// </summary>
	internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		return this.MinRow <= lastRow && this.MaxRow >= firstRow && this.MinColumn <= lastColumn && this.MaxColumn >= firstColumn;
	}

	internal bool IntersectsRows(int firstRow, int lastRow) {
		return this.MinRow <= lastRow && this.MaxRow >= firstRow;
	}

	internal bool Intersects(GridRect other) {
		return this.MinRow <= other.MaxRow && this.MaxRow >= other.MinRow && this.MinColumn <= other.MaxColumn && this.MaxColumn >= other.MinColumn;
	}

	internal bool Intersects(ref GridRect other) {
		return this.MinRow <= other.MaxRow && this.MaxRow >= other.MinRow && this.MinColumn <= other.MaxColumn && this.MaxColumn >= other.MinColumn;
	}

	internal bool IsValid() {
		return this.MinRow <= this.MaxRow && this.MinColumn <= this.MaxColumn;
	}

	internal bool FitsSmallGrid() {
		return this.MaxRow <= 65535 && this.MaxColumn <= 255;
	}

	/// <summary>
	/// Checks only the Min corner, so a block can start inside the small grid without fitting it.
	/// </summary>
	internal bool StartsInSmallGrid() {
		return this.MinRow <= 65535 && this.MinColumn <= 255;
	}

	/// <summary>
	/// Swaps reversed bounds and moves each corner's relative flag together with its coordinate, so
	/// a flag stays with the value that carried it. The range flag is not swapped.
	/// </summary>
	internal void Normalize() {
		if (this.MinRow > this.MaxRow) {
			int row = this.MinRow;
			this.MinRow = this.MaxRow;
			this.MaxRow = row;
			bool rowFlag = this.Min.IsRowRelative();
			this.Min.SetRowRelative(this.Max.IsRowRelative());
			this.Max.SetRowRelative(rowFlag);
		}
		if (this.MinColumn > this.MaxColumn) {
			int column = this.MinColumn;
			this.MinColumn = this.MaxColumn;
			this.MaxColumn = column;
			bool columnFlag = this.Min.IsColumnRelative();
			this.Min.SetColumnRelative(this.Max.IsColumnRelative());
			this.Max.SetColumnRelative(columnFlag);
		}
	}

	internal static void Order(ref int first, ref int second) {
		if (first > second) {
			Utilities.Swap(ref first, ref second);
		}
	}

	/// <summary>
	/// Orders bounds in place without building a block, with the same swaps CreateOrdered makes.
	/// </summary>
	internal static void Order(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn) {
		if (firstRow > lastRow) {
			Utilities.Swap(ref firstRow, ref lastRow);
		}
		if (firstColumn > lastColumn) {
			Utilities.Swap(ref firstColumn, ref lastColumn);
		}
	}

	/// <summary>
	/// Moves any edge lying within firstRow..lastRow (or the column bounds) by the shift, but only
	/// when the other pair of bounds covers the block. Max edges are capped at the grid edge and
	/// Min edges are not. With rows 1048570..1048575 inside the band and a shift of 10, MinRow
	/// becomes 1048580 and MaxRow 1048575, so false is returned with the block unchanged.
	/// </summary>
	internal bool AdjustForInsert(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift) {
		int minRow = this.MinRow;
		int minColumn = this.MinColumn;
		int maxRow = this.MaxRow;
		int maxColumn = this.MaxColumn;
		if (rowShift != 0) {
			if (firstColumn <= minColumn && lastColumn >= maxColumn) {
				if (minRow >= firstRow && minRow <= lastRow) {
					minRow += rowShift;
				}
				if (maxRow >= firstRow && maxRow <= lastRow) {
					maxRow += rowShift;
					if (maxRow > 1048575) {
						maxRow = 1048575;
					}
				}
				if (minRow > maxRow) {
					return false;
				}
			}
		} else if (firstRow <= minRow && lastRow >= maxRow) {
			if (minColumn >= firstColumn && minColumn <= lastColumn) {
				minColumn += columnShift;
			}
			if (maxColumn >= firstColumn && maxColumn <= lastColumn) {
				maxColumn += columnShift;
				if (maxColumn > 16383) {
					maxColumn = 16383;
				}
			}
			if (minColumn > maxColumn) {
				return false;
			}
		}
		this.Set(minRow, minColumn, maxRow, maxColumn);
		return true;
	}

	/// <summary>
	/// Splitting form of AdjustForInsert: the insertion need only overlap the block in the other
	/// direction. Pieces beside it are added to result with their original bounds, and the
	/// overlapping part is added with its moved edges. A block pushed past the grid edge adds
	/// nothing. AddArea takes the column before the row.
	/// </summary>
	internal void AdjustForInsert(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift, AreaGrid result) {
		int minRow = this.MinRow;
		int minColumn = this.MinColumn;
		int maxRow = this.MaxRow;
		int maxColumn = this.MaxColumn;
		if (rowShift != 0) {
			if (lastColumn >= minColumn && firstColumn <= maxColumn) {
				if (minRow >= firstRow && minRow <= lastRow) {
					minRow += rowShift;
				}
				if (maxRow >= firstRow && maxRow <= lastRow) {
					maxRow += rowShift;
					if (maxRow > 1048575) {
						maxRow = 1048575;
					}
				}
				if (minRow > maxRow) {
					return;
				}
				if (minColumn < firstColumn) {
					result.AddArea(minColumn, this.MinRow, firstColumn - 1, this.MaxRow);
					minColumn = firstColumn;
				}
				if (maxColumn > lastColumn) {
					result.AddArea(lastColumn + 1, this.MinRow, maxColumn, this.MaxRow);
					maxColumn = lastColumn;
				}
			}
		} else if (lastRow >= minRow && firstRow <= maxRow) {
			if (minColumn >= firstColumn && minColumn <= lastColumn) {
				minColumn += columnShift;
			}
			if (maxColumn >= firstColumn && maxColumn <= lastColumn) {
				maxColumn += columnShift;
				if (maxColumn > 16383) {
					maxColumn = 16383;
				}
			}
			if (minColumn > maxColumn) {
				return;
			}
			if (minRow < firstRow) {
				result.AddArea(this.MinColumn, minRow, this.MaxColumn, firstRow - 1);
				minRow = firstRow;
			}
			if (maxRow > lastRow) {
				result.AddArea(this.MinColumn, lastRow + 1, this.MaxColumn, maxRow);
				maxRow = lastRow;
			}
		}
		result.AddArea(minColumn, minRow, maxColumn, maxRow);
	}

	internal void RefreshCorners() {
		this.Min.MarkDeleted();
		this.Max.MarkDeleted();
	}

	/// <summary>
	/// Grows this block to the bounding box of both blocks. The other block need not overlap this
	/// one.
	/// </summary>
	internal void Union(GridRect other) {
		if (other.MinRow < this.MinRow) {
			this.MinRow = other.MinRow;
		}
		if (other.MaxRow > this.MaxRow) {
			this.MaxRow = other.MaxRow;
		}
		if (other.MinColumn < this.MinColumn) {
			this.MinColumn = other.MinColumn;
		}
		if (other.MaxColumn > this.MaxColumn) {
			this.MaxColumn = other.MaxColumn;
		}
	}

	/// <summary>
	/// Grows the block just enough to cover one cell; a cell already inside changes nothing.
	/// </summary>
	internal void Include(int row, int column) {
		if (row < this.MinRow) {
			this.MinRow = row;
		}
		if (row > this.MaxRow) {
			this.MaxRow = row;
		}
		if (column < this.MinColumn) {
			this.MinColumn = column;
		}
		if (column > this.MaxColumn) {
			this.MaxColumn = column;
		}
	}

	internal void Union(int firstRow, int firstColumn, int lastRow, int lastColumn) {
		if (firstRow < this.MinRow) {
			this.MinRow = firstRow;
		}
		if (lastRow > this.MaxRow) {
			this.MaxRow = lastRow;
		}
		if (firstColumn < this.MinColumn) {
			this.MinColumn = firstColumn;
		}
		if (lastColumn > this.MaxColumn) {
			this.MaxColumn = lastColumn;
		}
	}

	/// <summary>
	/// Works the other way round from Union: widens the caller's bounds to cover this block and
	/// leaves this block unchanged.
	/// </summary>
	internal void ExtendBounds(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn) {
		if (this.MinRow < firstRow) {
			firstRow = this.MinRow;
		}
		if (this.MaxRow > lastRow) {
			lastRow = this.MaxRow;
		}
		if (this.MinColumn < firstColumn) {
			firstColumn = this.MinColumn;
		}
		if (this.MaxColumn > lastColumn) {
			lastColumn = this.MaxColumn;
		}
	}
}
