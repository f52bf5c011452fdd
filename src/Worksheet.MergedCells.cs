/*
 * Keeps a worksheet's merged areas as rectangles in a gap buffer ordered by top row, and stores
 * per-cell calculation state and values for the calc engine. Range queries on merged areas find a
 * start index by binary search and then scan forward. That start is pulled back by the tallest
 * area seen, so areas that begin above a query row but reach down into it are still found. Each
 * ArrayGuard cell keeps a flag byte, a value-kind byte and an index into the workbook set's chain
 * links. It reads its double payload by that kind: a number, a slot in the sheet's text table, a
 * logical or an error. Its methods hand that payload to columns, engine value nodes, aggregations
 * and rule matchers, and refresh the cell through its chain link first when needed.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
  [DefaultMemberAttribute("Item")]
  internal partial class CellStore : System.Collections.Generic.IComparer<GridRect>
  {
    /// <summary>
    /// Used only to give new result stores the same sheet and to test whether an area's top-left
    /// cell has a value.
    /// </summary>
    private Worksheet worksheet;
    /// <summary>
    /// Ordered by GridRect.CompareTo, and the scans stop at the first area whose MinRow passes the
    /// query, so that order must hold. Storage is indexed physically: FindFirstFromRow and
    /// FindAreaIndex return physical indices, and loops step with NextPhysical until they reach
    /// Storage.Length.
    /// </summary>
    private GapBuffer<GridRect> areas;
    /// <summary>
    /// maxWidth is the largest RowCount ever added; removals never lower it, so it stays an upper
    /// bound on area height. version goes up on every Append, Insert and removal, so callers can
    /// detect a change.
    /// </summary>
    private int maxWidth, version;

    [SpecialName]
    internal GridRect GetAreaAt(int index)
    {
      // Takes a logical index (0 to GetCount() - 1), unlike the physical indices FindAreaIndex
      // returns.
      return areas[index];
    }

    [SpecialName]
    internal int GetVersion()
    {
      return version;
    }

    [SpecialName]
    internal int GetCount()
    {
      return areas.Count;
    }

    internal void Reserve(int value)
    {
      areas.Reserve(value);
    }

    /// <summary>
    /// Two empty stores count as equal. Otherwise both buffers are walked in step in physical
    /// order, skipping each one's gap, and the first area pair that differs ends the walk with
    /// false.
    /// </summary>
    internal bool IsSameAs(Worksheet.CellStore other)
    {
      int remaining = this.GetCount();
      if (remaining != other.GetCount())
      {
        return false;
      }
      if (remaining != 0)
      {
        GridRect[] mine = areas.Storage;
        GridRect[] theirs = other.areas.Storage;
        var i = areas.ToPhysical(0);
        var j = other.areas.ToPhysical(0);
        while (true)
        {
          if (mine[i].IsSameAs(ref theirs[j]) == false)
          {
            return false;
          }
          // The count is decremented before stepping, so NextPhysical is never called past the
          // last element.
          if (--remaining == 0)
          {
            break;
          }
          i = areas.NextPhysical(i);
          j = other.areas.NextPhysical(j);
        }
      }
      return true;
    }

    internal CellStore(Worksheet sheet)
    {
      worksheet = sheet;
      // Starts with no areas, maxWidth 0 and version 0.
      areas.Clear();
    }

    /// <summary>
    /// Adds at the end without searching for a position. The row-ordered scans only stay correct if
    /// areas are appended in sorted order; Insert places an area at its sorted position instead.
    /// </summary>
    internal void Append(GridRect area)
    {
      ++version;
      if (area.RowCount > maxWidth)
      {
        maxWidth = area.RowCount;
      }
      areas.Add(area);
    }

    /// <summary>
    /// Returns None when nothing in the rectangle is merged and Merged when it fully holds one or
    /// more areas. It returns Single | Merged as soon as an area equals the rectangle exactly. It
    /// throws when an intersecting area extends outside the rectangle.
    /// </summary>
    internal Worksheet.CopyFlags GetMergeFlags(int row1, int col1, int row2, int col2)
    {
      var result = Worksheet.CopyFlags.None;
      
      if (this.GetCount() != 0)
      {
        var cells = areas.Storage;
        // Any area that reaches row1 must start at or below row1 - maxWidth + 1. Example: with
        // maxWidth 3 and row1 10 the scan begins at the first area starting on row 8 or later, and
        // an area covering rows 8..10 is then found.
        var i=this.FindFirstFromRow(row1 - maxWidth + 1);
        for (; i < cells.Length && cells[i].MinRow<=row2; i=areas.NextPhysical(i))
        {
          if (cells[i].Intersects(row1, col1, row2, col2))
          {
            if (cells[i].IsWithin(row1, col1, row2, col2) == false)
            {
              throw new System.InvalidOperationException("Operation is not valid for a partial merged cell.");
            }
            if (cells[i].IsSameAs(row1, col1, row2, col2))
            {
              return Worksheet.CopyFlags.Single | Worksheet.CopyFlags.Merged;
            }
            result = Worksheet.CopyFlags.Merged;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Applies ExtendBounds of every stored area to the bounds, whether or not it touches them. The
    /// front segment is walked, then the gap is skipped, then the back segment is walked.
    /// </summary>
    internal void ExtendBoundsToAll(ref int row1, ref int col1, ref int row2, ref int col2)
    {
      var cells = areas.Storage;
      var i = 0;
      for (; i < areas.GapStart; i++)
      {
        cells[i].ExtendBounds(ref row1, ref col1, ref row2, ref col2);
      }
      i+=areas.GapLength;
      for (; i < cells.Length; i++)
      {
        cells[i].ExtendBounds(ref row1, ref col1, ref row2, ref col2);
      }
    }

    /// <summary>
    /// Leaves row and column unchanged when the cell is not merged. Otherwise it moves them to the
    /// top-left cell of the containing area.
    /// </summary>
    internal void MoveToTopLeft(ref int row, ref int column)
    {
      int index = this.FindAreaIndex(row, column);
      if (index >= 0)
      {
        row = areas.Storage[index].MinRow;
        column = areas.Storage[index].MinColumn;
      }
    }

    /// <summary>
    /// Copies every area that intersects range into result, creating result lazily so that it stays
    /// null when nothing matches. With skipCovered, an area that intersects one already collected
    /// is left out.
    /// </summary>
    internal void CollectIntersecting(ref Worksheet.CellStore result, GridRect range, bool skipCovered)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        for (int i = this.FindFirstFromRow(range.MinRow - maxWidth + 1); i < cells.Length && cells[i].MinRow <= range.MaxRow; i = areas.NextPhysical(i))
        {
          if (cells[i].Intersects(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn))
          {
            if (result == null)
            {
              result = new Worksheet.CellStore(worksheet);
            }
            if (!skipCovered || !result.Intersects(cells[i].MinRow, cells[i].MinColumn, cells[i].MaxRow, cells[i].MaxColumn))
            {
              result.Insert(cells[i]);
            }
          }
        }
      }
    }

    /// <summary>
    /// One ordered pass that applies ExtendBounds of each area intersecting the growing bounds. The
    /// bounds are tested at each step, so an area can join only because an earlier one widened
    /// them. Returns true and updates range only if the bounds changed.
    /// </summary>
    internal bool ExpandToCover(ref GridRect range)
    {
      bool changed = false;
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        int i = this.FindFirstFromRow(range.MinRow - maxWidth + 1);
        int row1 = range.MinRow;
        int col1 = range.MinColumn;
        int row2 = range.MaxRow;
        int col2 = range.MaxColumn;
        for (; i < cells.Length && cells[i].MinRow <= row2; i = areas.NextPhysical(i))
        {
          if (cells[i].Intersects(row1, col1, row2, col2))
          {
            cells[i].ExtendBounds(ref row1, ref col1, ref row2, ref col2);
          }
        }
        if (range.IsSameAs(row1, col1, row2, col2) == false)
        {
          range.Set(row1, col1, row2, col2);
          changed = true;
        }
      }
      return changed;
    }

    /// <summary>
    /// Adds areas that overlap or touch the bounds on any side (within one row or column), but only
    /// if their top-left cell has a value. The loop's MinRow - 1 test lets an area that starts
    /// directly below row2 count.
    /// </summary>
    internal void ExtendWithAdjacent(ref int row1, ref int col1, ref int row2, ref int col2)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        for (int i = this.FindFirstFromRow(row1 - maxWidth + 1); i < cells.Length && cells[i].MinRow-1 <= row2; i = areas.NextPhysical(i))
        {
          if (cells[i].MaxRow+1 >= row1 && cells[i].MinColumn-1 <= col2 && cells[i].MaxColumn + 1 >= col1 && worksheet.HasCellValue(cells[i].MinRow, cells[i].MinColumn))
          {
            cells[i].ExtendBounds(ref row1, ref col1, ref row2, ref col2);
          }
        }
      }
    }

    /// <summary>
    /// Only the first intersecting area in row order is checked: the result is whether that area
    /// lies wholly inside range. When no area intersects, the result is true.
    /// </summary>
    internal bool 쀉(GridRect range)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        for (int i = this.FindFirstFromRow(range.MinRow - maxWidth + 1); i < cells.Length && cells[i].MinRow <= range.MaxRow; i = areas.NextPhysical(i))
        {
          if (cells[i].Intersects(range))
          {
            return range.Contains(cells[i]);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Single-cell areas count too; see IsInMultiCellArea for areas larger than one cell.
    /// </summary>
    internal bool IsMerged(int row, int column)
    {
      return this.FindAreaIndex(row, column) >= 0;
    }

    internal bool IsInMultiCellArea(int row, int column)
    {
      int index = this.FindAreaIndex(row, column);
      return index >= 0 && areas.Storage[index].CellCount != 1;
    }

    internal bool IntersectsMultiCellArea(int row1, int col1, int row2, int col2)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        for (int i = this.FindFirstFromRow(row1 - maxWidth + 1); i < cells.Length && cells[i].MinRow <= row2; i = areas.NextPhysical(i))
        {
          if (cells[i].Intersects(row1, col1, row2, col2) && cells[i].CellCount != 1)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// merged reports whether the cell is in any area; the return value is true only when that area
    /// spans more than one row.
    /// </summary>
    internal bool IsInMultiRowArea(int row, int column, out bool merged)
    {
      int index = this.FindAreaIndex(row, column);
      if (index >= 0)
      {
        merged = true;
        return areas.Storage[index].RowCount != 1;
      }
      merged = false;
      return false;
    }

    /// <summary>
    /// True for every cell of an area except its top-left cell; false when the cell is not merged.
    /// </summary>
    internal bool IsCoveredCell(int row, int column)
    {
      int index = this.FindAreaIndex(row, column);
      return index >= 0 && (areas.Storage[index].MinRow != row || areas.Storage[index].MinColumn != column);
    }

    internal bool Intersects(int row1, int col1, int row2, int col2)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        for (int i = this.FindFirstFromRow(row1 - maxWidth + 1); i < cells.Length && cells[i].MinRow <= row2; i = areas.NextPhysical(i))
        {
          if (cells[i].Intersects(row1, col1, row2, col2))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Only the top-left cell of range is looked up. An unmerged cell returns the same range
    /// object, and a merged cell returns a new range over the whole area.
    /// </summary>
    internal SpreadsheetGear.IRange GetMergeArea(SpreadsheetGear.IRange range)
    {
      int index = this.FindAreaIndex(range.Row, range.Column);
      if (index < 0)
      {
        return range;
      }
      SpreadsheetGear.IRange merged = new Worksheet.CellRange(worksheet, areas.Storage[index]);
      return merged;
    }

    /// <summary>
    /// area is left untouched when the cell is not merged.
    /// </summary>
    internal bool TryGetArea(int row, int column, ref GridRect area)
    {
      int index = this.FindAreaIndex(row, column);
      if (index >= 0)
      {
        area = areas.Storage[index];
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns a physical index into areas.Storage, or -1. Callers must read Storage with it, not
    /// GetAreaAt.
    /// </summary>
    internal int FindAreaIndex(int row, int column)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        int i = this.FindFirstFromRow(row - maxWidth + 1);
        for (; i < cells.Length && cells[i].MinRow <= row; i = areas.NextPhysical(i))
        {
          // Areas that start early enough but end above the row, or lie left or right of the
          // column, are skipped.
          if (cells[i].MaxRow < row || cells[i].MaxColumn < column || cells[i].MinColumn > column)
          {
            continue;
          }
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Without partial overlaps, returns row1 or col1 unchanged. Otherwise it starts a grid with
    /// the rectangle, removes every area that crosses the rectangle's edge, and returns the row or
    /// column of the first free block the cursor yields. If nothing is left free, it returns -1.
    /// </summary>
    internal int 뽔(int row1, int col1, int row2, int col2, bool returnRow)
    {
      AreaGrid grid = null;
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        for (int i = this.FindFirstFromRow(row1 - maxWidth + 1); i < cells.Length && cells[i].MinRow <= row2; i = areas.NextPhysical(i))
        {
          if (cells[i].Intersects(row1, col1, row2, col2) && !cells[i].IsWithin(row1, col1, row2, col2))
          {
            if (grid == null)
            {
              // The grid is built lazily on the first partial overlap; AddArea takes column before
              // row.
              grid = new AreaGrid(16383, 1048575);
              grid.AddArea(col1, row1, col2, row2);
            }
            grid.RemoveArea(cells[i]);
          }
        }
      }
      if (grid != null)
      {
        AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(grid);
        if (cursor.MoveNext())
        {
          GridRect free;
          cursor.GetCurrent(out free);
          return returnRow ? free.MinRow : free.MinColumn;
        }
        return -1;
      }
      return returnRow ? row1 : col1;
    }

    /// <summary>
    /// Binary search for the physical index of the first area whose MinRow is at least row, or
    /// Storage.Length when there is none. If the front segment is empty or ends below row, only the
    /// back segment after the gap is searched.
    /// </summary>
    private int FindFirstFromRow(int row)
    {
      var cells = areas.Storage;
      var low = 0;
      var high = areas.GapStart - 1;
      if (high < 0 || cells[high].MinRow < row)
      {
        low = areas.GapStart + areas.GapLength;
        high = cells.Length - 1;
        if (low > high)
        {
          return cells.Length;
        }
      }
      int mid;
      do
      {
        // Same precedence as (low + high) >> 1, because + binds tighter than >>.
        mid = low + high >> 1;
        if (cells[mid].MinRow > row)
        {
          high = mid - 1;
          if (high >= low)
          {
            continue;
          }
          return mid;
        }
        if (cells[mid].MinRow < row)
        {
          low = mid + 1;
          if (low <= high)
          {
            continue;
          }
          // Every area in this segment starts above row, so the answer is the next physical
          // element, stepping over the gap if needed.
          return areas.NextPhysical(mid);
        }
        // On an exact match the search keeps going left while the previous element has the same
        // MinRow, so the lowest such index is returned; mid <= low stops it from reading into the
        // gap.
        if (mid <= low || cells[mid - 1].MinRow != row)
        {
          break;
        }
        high = mid - 1;
      } while (true);
      return mid;
    }

    /// <summary>
    /// Binary search over logical positions for the first area that compares greater, so an area
    /// equal to existing ones goes after them. Example: with MinRows 2, 5, 5, 9, inserting a 5
    /// lands at position 3.
    /// </summary>
    internal void Insert(GridRect area)
    {
      ++version;
      if (area.RowCount > maxWidth)
      {
        maxWidth = area.RowCount;
      }
      int low = 0;
      int high = this.GetCount() - 1;
      while (low <= high)
      {
        int mid = low + high >> 1;
        if (area.CompareTo(areas[mid]) < 0)
        {
          high = mid - 1;
        }
        else
        {
          low = mid + 1;
        }
      }
      areas.Insert(low, ref area);
    }

    internal void RemoveIntersecting(int row1, int col1, int row2, int col2)
    {
      if (this.GetCount() != 0)
      {
        GridRect[] cells = areas.Storage;
        int i = this.FindFirstFromRow(row1 - maxWidth + 1);
        while (i < cells.Length && cells[i].MinRow <= row2)
        {
          if (cells[i].Intersects(row1, col1, row2, col2))
          {
            // RemoveAt can move the gap and shift physical positions, so the logical position is
            // taken first and turned back into a physical index. The index is not advanced,
            // because the next area now sits at that position.
            int position = areas.ToLogical(i);
            areas.RemoveAt(position);
            ++version;
            i = areas.ToPhysical(position);
          }
          else
          {
            i = areas.NextPhysical(i);
          }
        }
      }
    }

    /// <summary>
    /// Copies the areas lying wholly inside the source rectangle and repeats them across the
    /// destination in steps of the source's height and width. Areas that cross the source edge are
    /// not copied. Example: source rows 1..2 into destination rows 10..15 places copies offset to
    /// rows 10, 12 and 14.
    /// </summary>
    internal void CopyAreas(Worksheet.CellStore source, int row1, int col1, int row2, int col2, int destRow1, int destCol1, int destRow2, int destCol2)
    {
      if (source.GetCount() != 0)
      {
        GridRect[] cells = source.areas.Storage;
        int i = source.FindFirstFromRow(row1 - source.maxWidth + 1);
        if (i < cells.Length)
        {
          StructList<GridRect> found;
          found = default(StructList<GridRect>);
          // The matches are gathered before any Insert, so the scan of source finishes before this
          // store changes, even when source is this store.
          found.Initialize();
          while (cells[i].MinRow <= row2)
          {
            if (cells[i].IsWithin(row1, col1, row2, col2))
            {
              found.Add(cells[i]);
            }
            if ((i = source.areas.NextPhysical(i)) >= cells.Length)
            {
              break;
            }
          }
          if (found.GetCount() != 0)
          {
            cells = found.GetItems();
            int row, column;
            for (row = destRow1; row <= destRow2; row += row2 - row1 + 1)
            {
              for (column = destCol1; column <= destCol2; column += col2 - col1 + 1)
              {
                int x;
                for (x = 0; x < found.GetCount(); ++x)
                {
                  GridRect area = cells[x];
                  area.Offset(row - row1, column - col1);
                  this.Insert(area);
                }
              }
            }
          }
        }
      }
    }
  }
}
internal partial class Worksheet
{
  internal partial struct ArrayGuard
  {
    /// <summary>
    /// Stored in the single flags byte; see SetFlags.
    /// </summary>
    [Flags]
    internal enum CellFlags
    {
      None = 0,
      Evaluating = 1,
      PrecisionAsDisplayed = 2,
      셳 = 4,
      숨 = 8,
      식 = 65504,
    }

    [SpecialName]
    internal Worksheet.CellAlignmentKind GetValueKind()
    {
      // The kind byte decides how the separate double payload is read by every accessor below.
      return (Worksheet.CellAlignmentKind)complexFlag;
    }

    [SpecialName]
    private Worksheet.ArrayGuard.CellFlags GetFlagBits()
    {
      return (Worksheet.ArrayGuard.CellFlags)flags;
    }

    /// <summary>The cell's flag bits, for the column walks (CellColumn.Calculation.cs CopyValues skips flagged cells; V1 찎()).</summary>
    internal Worksheet.ArrayGuard.CellFlags GetFlags()
    {
      return (Worksheet.ArrayGuard.CellFlags)flags;
    }

    [SpecialName]
    private void SetFlags(Worksheet.ArrayGuard.CellFlags value)
    {
      // Truncates to a byte, the width of the stored flag field.
      flags = (byte)value;
    }

    [SpecialName]
    internal bool 셳()
    {
      return (this.GetFlagBits() & Worksheet.ArrayGuard.CellFlags.숨) != 0;
    }

    internal void 삾()
    {
      this.SetFlags(this.GetFlagBits() | Worksheet.ArrayGuard.CellFlags.숨);
    }

    internal void 쀉()
    {
      this.SetFlags(this.GetFlagBits() & ~Worksheet.ArrayGuard.CellFlags.숨);
    }

    /// <summary>
    /// A None cell is written as the number 0. Text is added to the target column's shared string
    /// table and referenced there before the cell is set. EmptyText adds
    /// EscapedNameBuffer.SharedScratch instead of a slot's text. Every kind not listed, including
    /// Error, goes through SetError.
    /// </summary>
    internal void CopyValueToColumn(CellColumn source, ref double value, CellColumn target, int index, bool flag)
    {
      Worksheet.CellAlignmentKind kind = this.GetValueKind();
      switch (kind)
      {
        case Worksheet.CellAlignmentKind.Number:
          target.SetNumber(index, value, flag);
          break;
        case Worksheet.CellAlignmentKind.None:
          target.SetNumber(index, 0, flag);
          break;
        case Worksheet.CellAlignmentKind.Text:
        case Worksheet.CellAlignmentKind.EmptyText:
          SharedStringTable strings = target.StringTable();
          int id = strings.Add(kind == Worksheet.CellAlignmentKind.Text ? this.GetFormulas(source.Context)[this.GetStringIndex(ref value)] : EscapedNameBuffer.SharedScratch);
          strings.AddReference(id, target, index);
          target.SetText(index, id, flag);
          break;
        case Worksheet.CellAlignmentKind.Logical:
          target.SetLogical(index, this.ToLogical(ref value), flag);
          break;
        default:
          target.SetError(index, this.GetErrorValue(ref value), flag);
          break;
      }
    }

    /// <summary>
    /// With refresh, the cell may be recalculated first so the writer receives a current value.
    /// None is written as 0, not as empty.
    /// </summary>
    internal void WriteValue(꼖 workbookSet, int cell, FormulaCore.CalcValue writer, bool refresh, ref double value)
    {
      if (refresh)
      {
        this.RecalculateIfNeeded(workbookSet, cell);
      }
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Number:
          writer.SetValue(value);
          return;
        case Worksheet.CellAlignmentKind.None:
          writer.SetValue(0d);
          return;
        case Worksheet.CellAlignmentKind.Text:
          writer.dnp.SetText(ref this.GetEngineFormulas(workbookSet)[this.GetStringIndex(ref value)]);
          writer.MarkText();
          return;
        case Worksheet.CellAlignmentKind.EmptyText:
          writer.SetEmptyText();
          return;
        case Worksheet.CellAlignmentKind.Logical:
          writer.SetValue(this.ToLogical(ref value));
          return;
        default:
          writer.SetValue(this.GetErrorValue(ref value));
          return;
      }
    }

    /// <summary>
    /// Succeeds only for Number, and for None as 0; number is left untouched for other kinds.
    /// </summary>
    internal bool TryGetNumber(꼖 workbookSet, int cell, ref double value, ref double number, bool refresh)
    {
      if (refresh)
      {
        this.RecalculateIfNeeded(workbookSet, cell);
      }
      if (this.GetValueKind() == Worksheet.CellAlignmentKind.Number)
      {
        number = value;
        return true;
      }
      if (this.GetValueKind() == Worksheet.CellAlignmentKind.None)
      {
        number = 0d;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Number, logical and error values come from the engine's value methods; text builds a new
    /// text node from the cell's buffer.
    /// </summary>
    internal FormulaCore.Formula2 ToValueNode(꼖 workbookSet, ref double value)
    {
      CalcEngine engine = workbookSet.calcEngine;
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Number:
          return engine.GetNumberValue(value);
        case Worksheet.CellAlignmentKind.None:
          return engine.blankValue;
        case Worksheet.CellAlignmentKind.Text:
          EscapedNameBuffer text;
          this.GetTextBuffer(workbookSet, ref value, out text);
          return engine.CreateText(ref text, this.GetWorkbook(workbookSet));
        case Worksheet.CellAlignmentKind.EmptyText:
          return engine.emptyValue;
        case Worksheet.CellAlignmentKind.Logical:
          return engine.GetBoolValue(this.ToLogical(ref value));
        default:
          return engine.GetErrorValue(this.GetErrorValue(ref value));
      }
    }

    /// <summary>
    /// The chain index is read into index before cellIndex is zeroed, because the link is still
    /// needed for RemoveRow. When bit 숨 is set, the engine also drops its navigator for this cell.
    /// A nonzero slot read from value is removed from the sheet's text table.
    /// </summary>
    internal void RemoveCell(꼖 workbookSet, int cell, ref double value)
    {
      int index = this.CellIndex;
      CellColumn.ChainLink[] links = workbookSet.GetChains();
      if (this.셳())
      {
        workbookSet.calcEngine.ForgetNavigator(new CellColumn.Navigator(links[index].Owner, cell));
      }
      int slot = this.GetStringIndex(ref value);
      if (slot != 0)
      {
        links[index].GetWorksheet().formulaQueue.Remove(slot);
      }
      complexFlag = 0;
      cellIndex = 0;
      links[index].RemoveRow(index, cell);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 쓼()
    {
      // Sets bit 셳 (4); 쑇 clears it.
      this.SetFlags(this.GetFlagBits() | Worksheet.ArrayGuard.CellFlags.셳);
    }

    internal void 쑇()
    {
      this.SetFlags(this.GetFlagBits() & ~Worksheet.ArrayGuard.CellFlags.셳);
    }

    internal void SetEmptyText(꼖 workbookSet, ref double value)
    {
      this.SetValueKind(workbookSet, Worksheet.CellAlignmentKind.EmptyText, ref value);
    }

    internal void MarkEvaluating()
    {
      this.SetFlags(this.GetFlagBits() | Worksheet.ArrayGuard.CellFlags.Evaluating);
    }

    /// <summary>
    /// The source is refreshed first. Each kind is copied through the target's setter, so the
    /// target releases its own text slot and applies its own precision rounding.
    /// </summary>
    internal void CopyValueTo(ref CalcEngine.CalcContext context, ref double value, ref Worksheet.ArrayGuard target, ref double targetValue)
    {
      this.RefreshValue(ref context);
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Number:
          target.SetNumber(ref context, ref targetValue, value);
          return;
        case Worksheet.CellAlignmentKind.None:
          target.ClearToNone(context.Engine, ref targetValue);
          break;
        case Worksheet.CellAlignmentKind.Text:
          target.SetText(target.GetWorksheet(context.Engine), ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)], ref targetValue);
          break;
        case Worksheet.CellAlignmentKind.EmptyText:
          target.SetEmptyText(context.Engine, ref targetValue);
          break;
        case Worksheet.CellAlignmentKind.Logical:
          target.SetLogical(context.Engine, ref targetValue, this.ToLogical(ref value));
          break;
        case Worksheet.CellAlignmentKind.Error:
          target.SetError(context.Engine, ref targetValue, this.GetErrorValue(ref value));
          break;
      }
    }

    [Conditional("DEBUG")]
    internal static void 뽔(ref Worksheet.ArrayGuard source, ref double sourceValue, ref Worksheet.ArrayGuard target, ref double targetValue)
    {
    }

    [Conditional("DEBUG")]
    internal static void 뽔(ref CellColumn.Navigator navigator, ref Worksheet.ArrayGuard cell, ref double value)
    {
    }

    /// <summary>
    /// Marks this row unevaluated in the cell's chain link and drops the Evaluating flag.
    /// </summary>
    internal void 쀉(꼖 workbookSet, int cell)
    {
      workbookSet.GetChains()[this.CellIndex].MarkRowUnevaluated(cell);
      this.ClearEvaluating();
    }

    internal void ClearEvaluating()
    {
      this.SetFlags(this.GetFlagBits() & ~Worksheet.ArrayGuard.CellFlags.Evaluating);
    }

    internal void 셳(꼖 workbookSet)
    {
      workbookSet.GetChains()[this.CellIndex].RefreshFormula();
    }

    [Conditional("DEBUG")]
    internal void 숨(ref CalcEngine.CalcContext context, ref double value)
    {
    }

    /// <summary>
    /// A failed evaluation stores context.Error as an Error value and clears the context's status
    /// for the next cell. A successful zero becomes kind None with payload 0, so readers such as
    /// TryGetNumber see it as 0. A nonzero result becomes Number and is rounded when
    /// PrecisionAsDisplayed is set.
    /// </summary>
    internal void SetNumberResult(ref CalcEngine.CalcContext context, ref double value, double number)
    {
      if (context.IsSuccess())
      {
        if (number != 0)
        {
          if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
          {
            this.SetNumberKind(context.Engine, ref value);
          }
          value = number;
          if ((this.GetFlagBits() & Worksheet.ArrayGuard.CellFlags.PrecisionAsDisplayed) != 0)
          {
            this.RoundToDisplayed(context.Engine, context.CurrentRow(), ref value);
          }
        }
        else if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
        {
          this.SetNoneKind(context.Engine, ref value);
          value = 0;
        }
        return;
      }
      this.SetValueKind(context.Engine, Worksheet.CellAlignmentKind.Error, ref value);
      this.SetErrorValue(ref value, context.Error);
      context.ResetStatus();
    }

    /// <summary>
    /// Same storing rules as SetNumberResult, but the context status is neither checked nor reset.
    /// </summary>
    internal void 삾(ref CalcEngine.CalcContext context, ref double value, double number)
    {
      if (number != 0)
      {
        if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
        {
          this.SetNumberKind(context.Engine, ref value);
        }
        value = number;
        if ((this.GetFlagBits() & Worksheet.ArrayGuard.CellFlags.PrecisionAsDisplayed) != 0)
        {
          this.RoundToDisplayed(context.Engine, context.CurrentRow(), ref value);
        }
      }
      else if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
      {
        this.SetNoneKind(context.Engine, ref value);
        value = 0;
      }
    }

    /// <summary>
    /// NaN and infinities fail the magnitude &lt;= double.MaxValue test and become a Num error.
    /// Magnitudes below 2.2250738585072014e-308, zero included, are stored as None with payload 0.
    /// A failed context stores its own error, as in SetNumberResult.
    /// </summary>
    internal void 쀉(ref CalcEngine.CalcContext context, ref double value, double number)
    {
      double magnitude = Math.Abs(number);
      if (context.IsSuccess())
      {
        if (magnitude <= double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014e-308)
          {
            if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
            {
              this.SetNumberKind(context.Engine, ref value);
            }
            value = number;
            if ((this.GetFlagBits() & Worksheet.ArrayGuard.CellFlags.PrecisionAsDisplayed) != 0)
            {
              this.RoundToDisplayed(context.Engine, context.CurrentRow(), ref value);
            }
          }
          else if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
          {
            this.SetNoneKind(context.Engine, ref value);
            value = 0;
          }
        }
        else
        {
          this.SetValueKind(context.Engine, Worksheet.CellAlignmentKind.Error, ref value);
          this.SetErrorValue(ref value, SpreadsheetGear.ValueError.Num);
        }
        return;
      }
      this.SetValueKind(context.Engine, Worksheet.CellAlignmentKind.Error, ref value);
      this.SetErrorValue(ref value, context.Error);
      context.ResetStatus();
    }

    /// <summary>
    /// With SkipSubtotalCells, the answer is whether the cell's formula calls a subtotal; otherwise
    /// it is true only with SkipNestedAggregates and a nested subtotal.
    /// </summary>
    internal bool 쎒(ref CalcEngine.CalcContext context)
    {
      if (context.Values.SkipSubtotalCells)
      {
        return this.얱(context.Engine).CallsSubtotal();
      }
      return context.Values.SkipNestedAggregates && this.얱(context.Engine).HasNestedSubtotal();
    }

    /// <summary>
    /// When the chain link reports work for this cell, the context moves to it and advances. The
    /// result is true only if the context's node count is the same afterwards; with no work it is
    /// true.
    /// </summary>
    internal bool 쑇(ref CalcEngine.CalcContext context)
    {
      var count = context.NodeCount();
      if (this.뽔(ref context))
      {
        this.쀉(ref context);
        return count == context.NodeCount();
      }
      return true;
    }

    /// <summary>
    /// Unlike SetNumberResult, zero is stored as a Number and the context status is ignored.
    /// </summary>
    internal void SetNumber(ref CalcEngine.CalcContext context, ref double value, double number)
    {
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
      {
        this.SetNumberKind(context.Engine, ref value);
      }
      value = number;
      if ((this.GetFlagBits() & Worksheet.ArrayGuard.CellFlags.PrecisionAsDisplayed) != 0)
      {
        this.RoundToDisplayed(context.Engine, context.CurrentRow(), ref value);
      }
    }

    internal void RoundToDisplayed(꼖 workbookSet, int cell, ref double value)
    {
      // V1 sheet.쾗(row, 왦(set)).뽔(ref value): the cell's number format rounds the result to what it
      // shows (precision as displayed; flag 삾 is set on formula cells by CellColumn.FlushRange,
      // which rounds the number cells the same way). V0 twin: sheet.뼶(row, column) = the cell's
      // format. The column is the chain owner's (CellColumn.Epoch).
      this.GetWorksheet(workbookSet).GetNumberFormat(cell, workbookSet.GetChains()[cellIndex].Owner.Epoch).RoundToDisplayed(ref value);
      // A number rounded to zero gets kind byte 0, as other zero results do; the payload is
      // already 0 and no text slot is held.
      if (value == 0d)
      {
        complexFlag = 0;
      }
    }

    /// <summary>
    /// Leaving Text releases the slot read from value before the kind changes. The chain link is
    /// marked dirty on every real change, but value is not touched, so callers write the new
    /// payload themselves.
    /// </summary>
    internal void SetValueKind(꼖 workbookSet, Worksheet.CellAlignmentKind kind, ref double value)
    {
      if (this.GetValueKind() == kind)
      {
        return;
      }
      CellColumn.ChainLink[] links = workbookSet.GetChains();
      links[this.CellIndex].MarkDirty();
      if (this.GetValueKind() == Worksheet.CellAlignmentKind.Text)
      {
        this.ReleaseTextSlot(links[this.CellIndex].GetWorksheet(), ref value);
      }
      complexFlag = (byte)kind;
    }

    private void ReleaseTextSlot(Worksheet sheet, ref double value)
    {
      sheet.formulaQueue.Remove(this.GetStringIndex(ref value));
    }

    /// <summary>
    /// Unlike SetValueKind, this does not mark the chain link dirty.
    /// </summary>
    internal void SetNumberKind(꼖 workbookSet, ref double value)
    {
      if (this.GetValueKind() == Worksheet.CellAlignmentKind.Text)
      {
        this.ReleaseTextSlot(this.GetWorksheet(workbookSet), ref value);
      }
      complexFlag = 1;
    }

    internal void SetNoneKind(꼖 workbookSet, ref double value)
    {
      if (this.GetValueKind() == Worksheet.CellAlignmentKind.Text)
      {
        this.ReleaseTextSlot(this.GetWorksheet(workbookSet), ref value);
      }
      complexFlag = 0;
    }

    /// <summary>
    /// An empty string becomes EmptyText and takes no slot. Otherwise an existing Text slot is
    /// reused or a new slot is allocated, and the text is written into it.
    /// </summary>
    internal void SetText(꼖 workbookSet, string text, ref double value)
    {
      int length = text.Length;
      if (length == 0)
      {
        this.SetValueKind(workbookSet, Worksheet.CellAlignmentKind.EmptyText, ref value);
        return;
      }
      Worksheet sheet = this.GetWorksheet(workbookSet);
      int slot = this.GetTextSlot(sheet, length, ref value);
      this.GetFormulas(sheet)[slot].SetText(text);
    }

    /// <summary>
    /// A cell that is already Text keeps its slot index. Any other kind gets a new slot whose index
    /// replaces the payload, and its kind byte becomes 2.
    /// </summary>
    internal int GetTextSlot(Worksheet sheet, int length, ref double value)
    {
      SlotTable<EscapedNameBuffer> buffers = this.GetFormulaQueue(sheet);
      int slot;
      if (this.GetValueKind() == Worksheet.CellAlignmentKind.Text)
      {
        slot = this.GetStringIndex(ref value);
        EscapedNameBuffer buffer = buffers[slot];
        // The slot's buffer is grown (a fresh one with room for length characters) only when
        // its array is too short; 숨(text) then writes the text into it.
        char[] storage = buffer.GetChars();
        // The array must hold at least length + 1 chars; a text of 5 characters needs 6.
        if (storage == null || storage.Length - 1 < length)
        {
          buffer = new EscapedNameBuffer(length);
          buffers.Set(slot, buffer);
        }
      }
      else
      {
        EscapedNameBuffer buffer = new EscapedNameBuffer(length);
        slot = buffers.Add(buffer);
        complexFlag = 2;
        value = slot;
        ((CellTable)sheet).GetChainLinks()[this.CellIndex].MarkDirty();
      }
      return slot;
    }

    internal void SetText(꼖 workbookSet, ref EscapedNameBuffer text, ref double value)
    {
      this.SetText(this.GetWorksheet(workbookSet), ref text, ref value);
    }

    internal void SetText(Worksheet sheet, ref EscapedNameBuffer text, ref double value)
    {
      int length = text.CharCount();
      if (length == 0)
      {
        this.SetValueKind(sheet.GetWorkbookSet(), Worksheet.CellAlignmentKind.EmptyText, ref value);
        return;
      }
      int slot = this.GetTextSlot(sheet, length, ref value);
      this.GetFormulas(sheet)[slot].SetText(ref text);
    }

    /// <summary>
    /// Already-None cells keep their payload as it is.
    /// </summary>
    internal void ClearToNone(꼖 workbookSet, ref double value)
    {
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
      {
        this.SetNoneKind(workbookSet, ref value);
        value = 0d;
      }
    }

    /// <summary>
    /// For counting-style aggregation, Number adds its value and None adds 0. Logical and either
    /// text kind are only counted, and errors go to the context's error handling.
    /// </summary>
    internal void 셳(ref CalcEngine.CalcContext context, ref double value)
    {
      this.RefreshValue(ref context);
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Number:
          context.Values.AddNumber(value);
          return;
        case Worksheet.CellAlignmentKind.None:
          context.Values.AddNumber(0.0);
          return;
        case Worksheet.CellAlignmentKind.Logical:
          context.Values.CountLogical();
          break;
        case Worksheet.CellAlignmentKind.Text:
        case Worksheet.CellAlignmentKind.EmptyText:
          context.Values.CountText(1);
          break;
        default:
          context.Values.AddError(ref context, this.GetErrorValue(ref value));
          break;
      }
    }

    /// <summary>
    /// Number is added to the results and None calls ResetLast. An Error is reported, while text
    /// and logical cells are skipped without a report.
    /// </summary>
    internal void 삾(ref CalcEngine.CalcContext context, ref double value)
    {
      this.RefreshValue(ref context);
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
      {
        if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
        {
          if (this.GetValueKind() == Worksheet.CellAlignmentKind.Error)
          {
            context.ReportError(this.GetErrorValue(ref value));
          }
          return;
        }
        context.Results.ResetLast();
        return;
      }
      context.Results.Add(value);
    }

    /// <summary>
    /// Same as the void overload above, but returns false for every kind other than Number or None.
    /// </summary>
    internal bool 쀉(ref CalcEngine.CalcContext context, ref double value)
    {
      this.RefreshValue(ref context);
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
      {
        if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
        {
          if (this.GetValueKind() == Worksheet.CellAlignmentKind.Error)
          {
            context.ReportError(this.GetErrorValue(ref value));
          }
          return false;
        }
        context.Results.ResetLast();
        return true;
      }
      context.Results.Add(value);
      return true;
    }

    /// <summary>
    /// Same as the refreshing overload above, but reads the value as it is without refreshing.
    /// </summary>
    internal void 뽔(ref CalcEngine.CalcContext context, ref double value)
    {
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
      {
        if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
        {
          if (this.GetValueKind() == Worksheet.CellAlignmentKind.Error)
          {
            context.ReportError(this.GetErrorValue(ref value));
          }
          return;
        }
        context.Results.ResetLast();
        return;
      }
      context.Results.Add(value);
    }

    /// <summary>
    /// Always recalculates when needed before reading. The callback gets the number, or 0 for None;
    /// other kinds do not call it.
    /// </summary>
    internal void VisitNumber(꼖 workbookSet, int cell, System.Action<double> callback, ref double value)
    {
      this.RecalculateIfNeeded(workbookSet, cell);
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
      {
        if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
        {
          return;
        }
        callback(0);
        return;
      }
      callback(value);
    }

    internal void RecalculateIfNeeded(꼖 workbookSet, int cell)
    {
      // Nothing is done when the calculation setting is zero or the set never recalculates, and no
      // cell is calculated while the current frame's chain head is attached.
      if ((ushort)workbookSet.GetCalculation() != 0 && !workbookSet.NeverRecalc)
      {
        CalcEngine engine = workbookSet.calcEngine;
        if (engine.GetFrame().state.ChainHead.IsDetached())
        {
          // 식() was IsCalculating; the refresh 픿() ran before the check when not nested, and
          // CalculateCellAt refreshes itself when not nested.
          bool suspended = engine.IsCalculating();
          var links = workbookSet.GetChains();
          // The cell is calculated if the chain's cursor has not yet passed it, or if bit 숨 is
          // set.
          if (links[this.CellIndex].IsCursorBefore(cell) || this.셳())
          {
            engine.CalculateCellAt(new CellColumn.Navigator(links[this.CellIndex].Owner, cell), suspended);
          }
        }
      }
    }

    /// <summary>
    /// Compares the three stored bytes and the raw payload. Text cells therefore match only by slot
    /// index, not by text content.
    /// </summary>
    internal bool IsIdentical(ref double value, ref Worksheet.ArrayGuard other, ref double otherValue)
    {
      return cellIndex == other.cellIndex && flags == other.flags && complexFlag == other.complexFlag && value == otherValue;
    }

    /// <summary>
    /// Skipped when the context says evaluation is off. Otherwise, if the chain link reports work,
    /// the context moves to this cell's column and advances.
    /// </summary>
    internal void RefreshValue(ref CalcEngine.CalcContext context)
    {
      if (context.SkipEvaluation())
      {
        return;
      }
      if (context.Engine.GetChains()[this.CellIndex].뽔(ref context))
      {
        this.삾(ref context);
      }
    }

    internal bool MatchesRule(ref CalcEngine.CalcContext context, ref CalcEngine.CellRule rule, ref double value)
    {
      this.RefreshValue(ref context);
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Number:
          return rule.MatchNumber(ref context, value);
        case Worksheet.CellAlignmentKind.None:
          return rule.MatchEmpty(ref context);
        case Worksheet.CellAlignmentKind.Text:
          return rule.MatchText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
        case Worksheet.CellAlignmentKind.EmptyText:
          EscapedNameBuffer empty = EscapedNameBuffer.SharedScratch;
          return rule.MatchText(ref context, ref empty);
        case Worksheet.CellAlignmentKind.Logical:
          return rule.MatchBoolean(ref context, this.ToLogical(ref value));
        default:
          return rule.MatchError(ref context, this.GetErrorValue(ref value));
      }
    }

    /// <summary>
    /// Does not refresh, and reads text from the given sheet rather than through the engine. Only
    /// Text, EmptyText (when includeText) and Error can match; Number, None and Logical always
    /// return false.
    /// </summary>
    internal bool MatchesRule(ref CalcEngine.CalcContext context, Worksheet sheet, ref CalcEngine.CellRule rule, ref double value, bool includeText = true)
    {
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Text:
          return includeText && rule.MatchText(ref context, ref this.GetFormulas(sheet)[this.GetStringIndex(ref value)]);
        case Worksheet.CellAlignmentKind.EmptyText:
          EscapedNameBuffer empty = EscapedNameBuffer.SharedScratch;
          return includeText && rule.MatchText(ref context, ref empty);
        case Worksheet.CellAlignmentKind.Error:
          return rule.MatchError(ref context, this.GetErrorValue(ref value));
        default:
          return false;
      }
    }

    /// <summary>
    /// Like the refreshing overload, but without a refresh; includeText false makes both text kinds
    /// fail.
    /// </summary>
    internal bool MatchesRule(ref CalcEngine.CalcContext context, ref CalcEngine.CellRule rule, ref double value, bool includeText = true)
    {
      switch (this.GetValueKind())
      {
        case Worksheet.CellAlignmentKind.Number:
          return rule.MatchNumber(ref context, value);
        case Worksheet.CellAlignmentKind.None:
          return rule.MatchEmpty(ref context);
        case Worksheet.CellAlignmentKind.Text:
          return includeText && rule.MatchText(ref context, ref this.GetEngineFormulas(context.Engine)[this.GetStringIndex(ref value)]);
        case Worksheet.CellAlignmentKind.EmptyText:
          EscapedNameBuffer empty = EscapedNameBuffer.SharedScratch;
          return includeText && rule.MatchText(ref context, ref empty);
        case Worksheet.CellAlignmentKind.Logical:
          return rule.MatchBoolean(ref context, this.ToLogical(ref value));
        default:
          return rule.MatchError(ref context, this.GetErrorValue(ref value));
      }
    }

    /// <summary>
    /// Number adds its value and moves the cursor on, while None only moves the cursor on. An Error
    /// is reported without moving it, and text and logical cells are skipped without moving it.
    /// </summary>
    internal void 뽔(ref CalcEngine.CalcContext context, ref CalcEngine.RangeCursor cursor, ref double value)
    {
      if (this.GetValueKind() != Worksheet.CellAlignmentKind.Number)
      {
        if (this.GetValueKind() != Worksheet.CellAlignmentKind.None)
        {
          if (this.GetValueKind() == Worksheet.CellAlignmentKind.Error)
          {
            context.ReportError(this.GetErrorValue(ref value));
          }
          return;
        }
        cursor.Index += 1;
        return;
      }
      context.Results.Add(value);
      cursor.Index += 1;
    }

    /// <summary>
    /// Whether the cell is being evaluated now (flag 쀉: set by 쎒() through Navigator.쭙() in
    /// CalcContext.PrepareCurrent, cleared by 얱()); Navigator.Ớ() asks it so that AttachChain does not
    /// move a cell that is on the evaluation stack (was the private 뽔() that ArrayGuard.IsFlagged reads).
    /// </summary>
    [SpecialName]
    internal bool IsEvaluating()
    {
      return (this.GetFlagBits() & Worksheet.ArrayGuard.CellFlags.Evaluating) != 0;
    }

    /// <summary>
    /// The sheet, workbook and column helpers below all reach the owner through the chain link at
    /// cellIndex.
    /// </summary>
    internal Worksheet GetWorksheet(꼖 workbookSet)
    {
      return workbookSet.GetChains()[cellIndex].GetWorksheet();
    }

    private Workbook GetWorkbook(꼖 workbookSet)
    {
      return workbookSet.GetChains()[cellIndex].GetWorkbook();
    }

    private void 숨(ref CalcEngine.CalcContext context)
    {
      context.CurrentCell.MoveTo(this.GetColumn(context.Engine), ref context.ParseCursor);
    }

    [Conditional("DEBUG")]
    private void 셳(ref CalcEngine.CalcContext context)
    {
    }

    /// <summary>
    /// Moves the context's current cell to this cell's column and then advances; it has the same
    /// effect as the public 쀉 overload below.
    /// </summary>
    internal void 삾(ref CalcEngine.CalcContext context)
    {
      this.숨(ref context);
      context.Advance();
    }

    internal void 쀉(ref CalcEngine.CalcContext context)
    {
      context.CurrentCell.MoveTo(this.GetColumn(context.Engine), ref context.ParseCursor);
      context.Advance();
    }

    /// <summary>
    /// Delegates the test to this cell's chain link; RefreshValue and 쑇 act on it.
    /// </summary>
    internal bool 뽔(ref CalcEngine.CalcContext context)
    {
      return context.Engine.GetChains()[this.CellIndex].뽔(ref context);
    }

    internal CellColumn GetColumn(꼖 workbookSet)
    {
      return workbookSet.GetChains()[cellIndex].Owner;
    }

    /// <summary>The cell's formula, held by its chain link (as CellStore.GetFormula reads it).</summary>
    internal FormulaCore.Formula2 얱(꼖 workbookSet)
    {
      return workbookSet.GetChains()[cellIndex].GetFormula();
    }
  }
}
