/*
 * Packs a cell's row, column, four bit flags (row-relative, column-relative, hidden, collapsed)
 * and an outline level into a small value type. Each flag accessor reads or writes one bit of the
 * flags byte, while equality and hashing look only at row and column.
 */
#nullable disable

internal struct CellPosition
{
  private int row;
  /// <summary>
  /// Stored as a short, so the constructor, SetColumn, Set and Offset cast the column to 16 bits,
  /// and values outside -32768..32767 wrap.
  /// </summary>
  private short column;
  /// <summary>
  /// Bits from CellFlags. Only the constructor zeroes them; Set and Offset move the cell but keep
  /// its flags.
  /// </summary>
  private byte flags;
  internal byte OutlineLevel;

  /// <summary>
  /// Row times 31 plus column, so row 3, column 4 gives 97. Different cells can share a hash, e.g.
  /// (1,0) and (0,31) both give 31, so SameAs decides equality.
  /// </summary>
  internal int GetHash() => this.row * 31 /*0x1F*/ + (int) this.column;

  /// <summary>
  /// Flags and OutlineLevel are ignored, so a hidden copy and a visible copy of one cell compare
  /// equal.
  /// </summary>
  internal bool SameAs(ref CellPosition other) => this.row == other.row && (int) this.column == (int) other.column;

  internal bool Is(int row, int column) => this.row == row && (int) this.column == column;

  internal CellPosition(int row, int column)
  {
    this.row = row;
    this.column = (short) column;
    this.OutlineLevel = this.flags = (byte) 0;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int GetColumn() => (int) this.column;

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetColumn(int value) => this.column = (short) value;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsRowRelative() => (this.GetFlags() & CellPosition.CellFlags.RowRelative) != 0;

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetRowRelative(bool value)
  {
    if (value)
      this.SetFlags(this.GetFlags() | CellPosition.CellFlags.RowRelative);
    else
      this.SetFlags(this.GetFlags() & ~CellPosition.CellFlags.RowRelative);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsHidden() => (this.GetFlags() & CellPosition.CellFlags.Hidden) != 0;

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetHidden(bool value)
  {
    if (value)
      this.SetFlags(this.GetFlags() | CellPosition.CellFlags.Hidden);
    else
      this.SetFlags(this.GetFlags() & ~CellPosition.CellFlags.Hidden);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsCollapsed() => (this.GetFlags() & CellPosition.CellFlags.Collapsed) != 0;

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetCollapsed(bool value)
  {
    if (value)
      this.SetFlags(this.GetFlags() | CellPosition.CellFlags.Collapsed);
    else
      this.SetFlags(this.GetFlags() & ~CellPosition.CellFlags.Collapsed);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsColumnRelative() => (this.GetFlags() & CellPosition.CellFlags.ColumnRelative) != 0;

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetColumnRelative(bool value)
  {
    if (value)
      this.SetFlags(this.GetFlags() | CellPosition.CellFlags.ColumnRelative);
    else
      this.SetFlags(this.GetFlags() & ~CellPosition.CellFlags.ColumnRelative);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int GetRow() => this.row;

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetRow(int value) => this.row = value;

  internal void Offset(int rowOffset, int columnOffset)
  {
    this.row += rowOffset;
    // The offset is cast to short before it is added, so the column stays 16 bits wide.
    this.column += (short) columnOffset;
  }

  internal void Set(int row, int column)
  {
    this.row = row;
    this.column = (short) column;
  }

  /// <summary>
  /// Clears both relative bits in one write; Hidden and Collapsed keep their values.
  /// </summary>
  internal void ClearRelative() => this.SetFlags(this.GetFlags() & ~(CellPosition.CellFlags.RowRelative | CellPosition.CellFlags.ColumnRelative));

  [System.Runtime.CompilerServices.SpecialName]
  private CellPosition.CellFlags GetFlags() => (CellPosition.CellFlags) this.flags;

  [System.Runtime.CompilerServices.SpecialName]
  private void SetFlags(CellPosition.CellFlags value) => this.flags = (byte) value;

  [System.Flags]
  private enum CellFlags
  {
    RowRelative = 1,
    ColumnRelative = 2,
    Hidden = 4,
    Collapsed = 8,
  }
}
