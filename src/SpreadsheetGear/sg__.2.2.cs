using System;
namespace SpreadsheetGear;
/// <summary>
/// A compact cell position made of an int row, a short column, a byte of state flags and the byte
/// dzg.
/// </summary>
internal struct sg_읕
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
   internal int 뺑()
   {
      // Hash of row and column only, for example row 2, column 5 gives 67. Like the equality
      // checks, it ignores state and dzg.
      return row * 31 + column;
   }

   internal bool 븹(ref sg_읕 other)
   {
      return row == other.row && column == other.column;
   }

   internal bool 빏(int otherRow, int otherColumn)
   {
      return row == otherRow && column == otherColumn;
   }

   internal sg_읕(int row, int column)
   {
      this.row = row;
      // The column is truncated to short, so values above 32767 wrap; for example, 40000 becomes
      // -25536.
      this.column = (short)column;
      dzg = (state = 0);
   }

   internal int 뺆()
   {
      return column;
   }

   internal void 비(int value)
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

   internal int 빏()
   {
      return row;
   }

   internal void 븹(int value)
   {
      row = value;
   }

   internal void 비(int rowOffset, int columnOffset)
   {
      row += rowOffset;
      column = (short)(column + columnOffset);
   }

   internal void 븹(int newRow, int newColumn)
   {
      row = newRow;
      column = (short)newColumn;
   }

   /// <summary>
   /// Clears Flag1 and Flag2 and keeps Flag4 and Flag8.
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
