/// <summary>
/// A cell reference: a row and a column, whether each is relative, a mark that the reference is
/// one corner of an area (GridRect.IsRange), a mark that its cell was deleted (#REF!), and the
/// byte in which a range keeps its kind.
/// </summary>
internal struct CellAddress
{
	private const byte RowRelative = 1;

	private const byte ColumnRelative = 2;

	private const byte RangeMark = 4;

	private const byte Deleted = 8;

	private int row;

	private int column;

	private byte flags;

	/// <summary>
	/// The kind (RangeKind) of the range whose top-left reference this is (CellRange.Kind); only
	/// Cells, Rows, Columns, EntireRow, EntireColumn and their enumerators set it, so a range from an
	/// address has none.
	/// </summary>
	internal byte OutlineLevel;

	internal CellAddress(int row, int column)
	{
		this.row = row;
		this.column = column;
		flags = 0;
		OutlineLevel = 0;
	}

	/// <summary>The row.</summary>
	internal int GetRow()
	{
		return row;
	}

	/// <summary>Sets the row.</summary>
	internal void SetRow(int row)
	{
		this.row = row;
	}

	/// <summary>The column.</summary>
	internal int GetColumn()
	{
		return column;
	}

	/// <summary>Sets the column.</summary>
	internal void SetColumn(int column)
	{
		this.column = column;
	}

	/// <summary>Whether this is the cell at row, column.</summary>
	internal bool IsAt(int row, int column)
	{
		return this.row == row && this.column == column;
	}

	/// <summary>Moves the reference by rowOffset rows and columnOffset columns.</summary>
	internal void Offset(int rowOffset, int columnOffset)
	{
		row += rowOffset;
		column += columnOffset;
	}

	/// <summary>Whether the row is relative.</summary>
	internal bool IsRowRelative()
	{
		return (flags & RowRelative) != 0;
	}

	internal void SetRowRelative(bool relative)
	{
		SetFlag(RowRelative, relative);
	}

	/// <summary>Whether the column is relative.</summary>
	internal bool IsColumnRelative()
	{
		return (flags & ColumnRelative) != 0;
	}

	internal void SetColumnRelative(bool relative)
	{
		SetFlag(ColumnRelative, relative);
	}

	/// <summary>Whether the reference is marked as a corner of an area.</summary>
	internal bool IsRangeCorner()
	{
		return (flags & RangeMark) != 0;
	}

	internal void SetRangeCorner(bool isRange)
	{
		SetFlag(RangeMark, isRange);
	}

	/// <summary>Whether the referenced cell was deleted, so the reference reads #REF!.</summary>
	internal bool IsDeleted()
	{
		return (flags & Deleted) != 0;
	}

	/// <summary>Marks the referenced cell as deleted.</summary>
	internal void MarkDeleted()
	{
		flags |= Deleted;
	}

	/// <summary>Whether other is the same cell.</summary>
	internal bool IsSameCell(ref CellAddress other)
	{
		return row == other.row && column == other.column;
	}

	internal int GetCellHash()
	{
		return (row << 14) ^ column;
	}

	private void SetFlag(byte flag, bool value)
	{
		if (value)
		{
			flags |= flag;
		}
		else
		{
			flags &= (byte)~flag;
		}
	}
}
