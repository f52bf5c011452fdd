/// <summary>
/// A cell reference: a row and a column, whether each is relative, a mark that the reference is
/// one corner of an area (GridRect.IsRange), a mark that its cell was deleted (#REF!), and the
/// byte in which a range keeps its kind.
/// </summary>
internal struct 龈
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

	internal 龈(int row, int column)
	{
		this.row = row;
		this.column = column;
		flags = 0;
		OutlineLevel = 0;
	}

	/// <summary>The row.</summary>
	internal int 삾()
	{
		return row;
	}

	/// <summary>Sets the row.</summary>
	internal void 뽔(int row)
	{
		this.row = row;
	}

	/// <summary>The column.</summary>
	internal int 쑇()
	{
		return column;
	}

	/// <summary>Sets the column.</summary>
	internal void 쀉(int column)
	{
		this.column = column;
	}

	/// <summary>Whether this is the cell at row, column.</summary>
	internal bool 삾(int row, int column)
	{
		return this.row == row && this.column == column;
	}

	/// <summary>Moves the reference by rowOffset rows and columnOffset columns.</summary>
	internal void 쀉(int rowOffset, int columnOffset)
	{
		row += rowOffset;
		column += columnOffset;
	}

	/// <summary>Whether the row is relative.</summary>
	internal bool 셳()
	{
		return (flags & RowRelative) != 0;
	}

	internal void 뽔(bool relative)
	{
		SetFlag(RowRelative, relative);
	}

	/// <summary>Whether the column is relative.</summary>
	internal bool 쎒()
	{
		return (flags & ColumnRelative) != 0;
	}

	internal void 셳(bool relative)
	{
		SetFlag(ColumnRelative, relative);
	}

	/// <summary>Whether the reference is marked as a corner of an area.</summary>
	internal bool 식()
	{
		return (flags & RangeMark) != 0;
	}

	internal void 삾(bool isRange)
	{
		SetFlag(RangeMark, isRange);
	}

	/// <summary>Whether the referenced cell was deleted, so the reference reads #REF!.</summary>
	internal bool 숨()
	{
		return (flags & Deleted) != 0;
	}

	/// <summary>Marks the referenced cell as deleted.</summary>
	internal void 쀉()
	{
		flags |= Deleted;
	}

	/// <summary>Whether other is the same cell.</summary>
	internal bool 뽔(ref 龈 other)
	{
		return row == other.row && column == other.column;
	}

	internal int 쓼()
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
