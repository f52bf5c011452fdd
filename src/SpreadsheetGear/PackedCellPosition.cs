/*
 * Packs a cell position into an int row, a short column and a byte of four independent bit flags,
 * plus a separately exposed byte dzg. Comparison, hashing and offsetting read only row and column.
 * Each flag has a getter and setter pair that does a read-modify-write of the state byte through
 * GetState and SetState.
 */
using System;
namespace SpreadsheetGear;
internal struct CompactCellPosition
{
   [Flags]
   private enum StateFlags
   {
      Flag1 = 1,
      Flag2 = 2,
      Flag4 = 4,
      Flag8 = 8
   }

   private int row;
   private short column;
   private byte state;
   internal byte dzg;
   /// <summary>
   /// Combines row and column linearly, so row 2, column 5 gives 67. Distinct cells can share a
   /// hash: row 1, column 0 and row 0, column 31 both give 31.
   /// </summary>
   internal int GetPositionHash()
   {
      return row * 31 + column;
   }

   /// <summary>
   /// Compares only row and column; flags and dzg are ignored.
   /// </summary>
   internal bool IsSamePosition(ref CompactCellPosition other)
   {
      return row == other.row && column == other.column;
   }

   internal bool IsAt(int otherRow, int otherColumn)
   {
      return row == otherRow && column == otherColumn;
   }

   internal CompactCellPosition(int row, int column)
   {
      this.row = row;
      // Column is narrowed to short here and in SetColumn, Offset and SetPosition, so values
      // outside the short range are not kept intact.
      this.column = (short)column;
      // A struct constructor must assign every field, so the flags and dzg start at zero.
      dzg = (state = 0);
   }

   internal int GetColumn()
   {
      return column;
   }

   internal void SetColumn(int value)
   {
      column = (short)value;
   }

   internal bool 빻()
   {
      return (GetState() & StateFlags.Flag1) != 0;
   }

   internal void 빚(bool value)
   {
      if (value)
      {
         SetState(GetState() | StateFlags.Flag1);
      }
      else
      {
         SetState(GetState() & ~StateFlags.Flag1);
      }
   }

   internal bool 빰()
   {
      return (GetState() & StateFlags.Flag4) != 0;
   }

   internal void 빏(bool value)
   {
      if (value)
      {
         SetState(GetState() | StateFlags.Flag4);
      }
      else
      {
         SetState(GetState() & ~StateFlags.Flag4);
      }
   }

   internal bool 빥()
   {
      return (GetState() & StateFlags.Flag8) != 0;
   }

   internal void 비(bool value)
   {
      if (value)
      {
         SetState(GetState() | StateFlags.Flag8);
      }
      else
      {
         SetState(GetState() & ~StateFlags.Flag8);
      }
   }

   internal bool 빚()
   {
      return (GetState() & StateFlags.Flag2) != 0;
   }

   internal void 븹(bool value)
   {
      if (value)
      {
         SetState(GetState() | StateFlags.Flag2);
      }
      else
      {
         SetState(GetState() & ~StateFlags.Flag2);
      }
   }

   internal int GetRow()
   {
      return row;
   }

   internal void SetRow(int value)
   {
      row = value;
   }

   internal void Offset(int rowOffset, int columnOffset)
   {
      row += rowOffset;
      // The column offset is added in int and then narrowed, so column 10 with offset -3 gives 7.
      column = (short)(column + columnOffset);
   }

   internal void SetPosition(int newRow, int newColumn)
   {
      row = newRow;
      column = (short)newColumn;
   }

   /// <summary>
   /// Clears Flag1 and Flag2 in one write and leaves Flag4 and Flag8 as they were.
   /// </summary>
   internal void 비()
   {
      SetState(GetState() & ~(StateFlags.Flag1 | StateFlags.Flag2));
   }

   private StateFlags GetState()
   {
      return (StateFlags)state;
   }

   private void SetState(StateFlags value)
   {
      state = (byte)value;
   }
}
