/*
 * Reads and writes the contents, formatting, outline, page-break, merge, comment and selection
 * state of a rectangular block of cells. The block's top-left cell and extent are held in cin, and
 * the sheet holding the data is held in cil. Extra areas come from GetCumulativeAreas, whose entry
 * 0 is treated as cin's own area, so loops over it start at index 1. Format setters share one
 * pass: check, walk a CellFormatEnumerator, take a writable copy only where something differs,
 * then call MarkDirty once. Content setters write the top-left cell first, and FillFromFirstCell
 * then copies that cell over every other area.
 */
using System;
using System.Collections;

namespace SpreadsheetGear
{
  partial class Worksheet
  {
    internal partial class js : IRange, IEnumerable, IPrintable, IFactoryChild, IHyperlinks
    {
      public IRange Cells
      {
        get
        {
          // Default flags mean plain cells, so this drops any EntireRow or EntireColumn
          // interpretation that the range carries.
          return WithFlags( default(RangeFlags) );
        }
      }

      public int Column
      {
        get
        {
          return cin.GetColumn();
        }
      }

      public int ColumnCount
      {
        get
        {
          return cin.GetColumnCount();
        }
      }

      /// <summary>
      /// Returns the same instance when the flags already match, so repeated calls such as Rows on
      /// a range already in row mode allocate nothing. Otherwise it builds a new object over the
      /// same sheet. A single-area range becomes a js, and a multi-area range becomes a
      /// MultiAreaRange built from the full area list, so no areas are lost.
      /// </summary>
      js WithFlags( RangeFlags defaultInterpretation )
      {
        if (GetFlags() == defaultInterpretation)
          return this;
        var cumulativeAddresses = GetCumulativeAreas();
        // A null area list is how a single-area range shows itself throughout this class.
        if (cumulativeAddresses == null)
          return new js( cil, cin, defaultInterpretation );
        return new MultiAreaRange( cil, cumulativeAddresses, defaultInterpretation );
      }

      public IRange Columns
      {
        get
        {
          return WithFlags( RangeFlags.EntireColumn );
        }
      }

      public double ColumnWidth
      {
        get
        {
          CheckValid();

          // The defined flag is thrown away here; ColumnWidthDefined runs the same lookup and
          // keeps only that flag.
          bool defined;
          return GetColumnWidth( out defined );
        }
        set
        {
          CheckValid();

          SetColumnWidth( value );
        }
      }

      public bool ColumnWidthDefined
      {
        get
        {
          CheckValid();

          bool defined;
          GetColumnWidth( out defined );
          return defined;
        }
      }

      public IComment Comment
      {
        get
        {
          CheckValid();

          // The lookup below uses just the top-left Row and Column, so a multi-area range is
          // rejected first rather than answering for its first area alone.
          CheckSingleArea();
          CommentsCollection comments = cil.comments;
          // A sheet with no comments has a null collection, so this returns null instead of
          // creating an empty one.
          return comments != null ? comments.Find( Row, Column ) : null;
        }
      }

      public int Count
      {
        get
        {
          // In row or column mode the count comes from cin's row or column count. For example, a 3
          // by 4 block gives 3 in Rows mode, 4 in Columns mode and 12 otherwise.
          if (IsRowsMode())
            return cin.GetRowCount();
          else if (IsColumnsMode())
            return cin.GetColumnCount();
          long cellCount = CellCount;
          // CellCount is a long because a whole sheet of 1048576 rows by 16384 columns holds
          // 17,179,869,184 cells, which is far above int.MaxValue (2,147,483,647). Larger counts
          // therefore throw instead of being truncated.
          if (cellCount <= int.MaxValue)
            return (int)cellCount;
          throw new InvalidOperationException( string.Format("IRange.Count of {0} cannot be returned as an Int32, use IRange.CellCount.", cellCount ) );
        }
      }

      public long CellCount
      {
        get
        {
          // Starts from cin's cells and adds entries 1 onward, because entry 0 of the area list is
          // the same area as cin and would otherwise be counted twice.
          long result = cin.GetCellCount();
          var cumulativeAddresses = GetCumulativeAreas();
          if (cumulativeAddresses != null)
            for (int i = 1; i < cumulativeAddresses.Length; i++)
              result += cumulativeAddresses[i].GetCellCount();
          return result;
        }
      }

      public IRange CurrentArray
      {
        get
        {
          CheckValid();

          // Only the top-left cell is looked at. A missing cell or a cell that is not part of an
          // array formula gives null, while an array cell yields a new range over the whole array
          // area.
          CellData cell = ((戅)cil).FindCell( cin.GetRow(), cin.GetColumn() );
          if (cell != null && CellData.IsArrayKind( cell.GetKind() ))
            return new js( cil, cell.GetArrayArea() );
          return null;
        }
      }

      public IRange CurrentRegion
      {
        get
        {
          CheckValid();
          // The search starts from the single top-left cell, not the whole block, and
          // GetCurrentRegion widens the address in place. When the widened region equals cin, the
          // existing instance is returned.
          CellArea rangeAddress = new CellArea( cin.GetRow(), cin.GetColumn() );
          cil.GetCurrentRegion( ref rangeAddress );
          if (rangeAddress.IsSameAs( cin ))
            return this;
          return new js( cil, rangeAddress );
        }
      }

      public IRange EndDown
      {
        get
        {
          CheckValid();
          // The End properties all start from the top-left cell and pass a direction of 1 or -1.
          // The row or column that is not being searched stays fixed, so the result is always a
          // single cell.
          return new js( cil, cil.GetEndRow( cin.topLeft.GetRow(), cin.topLeft.GetColumn(), 1 ), cin.topLeft.GetColumn() );
        }
      }

      public IRange EndLeft
      {
        get
        {
          CheckValid();
          // Searches leftward along the top-left row with direction -1; the row is kept.
          return new js( cil, cin.topLeft.GetRow(), cil.GetEndColumn( cin.topLeft.GetRow(), cin.topLeft.GetColumn(), -1 ) );
        }
      }

      public IRange EndRight
      {
        get
        {
          CheckValid();
          // Same search as EndLeft with direction 1, moving right.
          return new js( cil, cin.topLeft.GetRow(), cil.GetEndColumn( cin.topLeft.GetRow(), cin.topLeft.GetColumn(), 1 ) );
        }
      }

      public IRange EndUp
      {
        get
        {
          CheckValid();
          // Same search as EndDown with direction -1, moving up.
          return new js( cil, cil.GetEndRow( cin.topLeft.GetRow(), cin.topLeft.GetColumn(), -1 ), cin.topLeft.GetColumn() );
        }
      }

      public IRange EntireColumn
      {
        get
        {
          return WithEntireFlags( RangeFlags.EntireColumn );
        }
      }

      public IRange EntireMergeArea
      {
        get
        {
          CheckValid();
          // GetMergedArea widens the copy in place and reports whether the cell sits inside a
          // merge. cin itself is left untouched.
          CellArea rangeAddress = cin;
          bool mergedRange = cil.GetMergedArea( ref rangeAddress );
          var cumulativeAddresses = GetCumulativeAreas();
          if (cumulativeAddresses == null)
          {
            if (!mergedRange)
              return this;
            return new js( cil, rangeAddress );
          }
          // The area array is copied only when the first merged area turns up, so a range with no
          // merged areas returns itself without allocating. For example, with three areas where
          // only the second is merged, the copy is made at index 1. Entries 0 and 2 keep their
          // original addresses and entry 1 is replaced by its merge area.
          CellArea[] mergedCumulativeAddresses = null;
          int index = 0;
          while (true)
          {
            if (mergedRange)
            {
              if (mergedCumulativeAddresses == null)
              {
                mergedCumulativeAddresses = new CellArea[cumulativeAddresses.Length];
                ArrayUtil.Copy( cumulativeAddresses, mergedCumulativeAddresses, mergedCumulativeAddresses.Length );
              }
              mergedCumulativeAddresses[index] = rangeAddress;
            }
            // The merge check for the current index runs before the increment, so entry 0 is
            // checked using the cin-based address found above the loop.
            if (++index == cumulativeAddresses.Length)
              break;
            rangeAddress = cumulativeAddresses[index];
            mergedRange = cil.GetMergedArea( ref rangeAddress );
          }
          if (mergedCumulativeAddresses == null)
            return this;
          return new MultiAreaRange( cil, mergedCumulativeAddresses );
        }
      }

      public IRange EntireRow
      {
        get
        {
          return WithEntireFlags( RangeFlags.EntireRow );
        }
      }

      public string Entry
      {
        get
        {
          CheckValid();
          return cil.GetEntry( cin.GetRow(), cin.GetColumn(), false );
        }
      }

      public IFont Font
      {
        get
        {
          return GetFormat().GetFont();
        }
      }

      public IFormatConditions FormatConditions
      {
        get
        {
          // A new wrapper is made on each read, bound to this range.
          return new RangeFormatConditions( this );
        }
      }

      public bool FormatConditionsDefined
      {
        get
        {
          CheckValid();
          // Looks through all of the sheet's format conditions for any that touch this range.
          return cil.formatConditions.HasFormatConditions( this );
        }
      }

      public string Formula
      {
        get
        {
          CheckValid();
          // Only the top-left cell's formula is returned, written in the reference style currently
          // set on the workbook set.
          return cil.GetFormula( 
            cin.GetRow(), 
            cin.GetColumn(), 
            cil.workbookSet.GetReferenceStyle() 
          );
        }
        set
        {
          CheckValid();
          // Permission is checked before anything is written, so a refused change leaves the cells
          // as they were.
          CheckCanChange( true, false, false, true, ChangeKind.Contents );
          DirtyFlags changedFlags = DirtyFlags.Values;
          int row = cin.GetRow();
          int column = cin.GetColumn();
          bool defaultFormula;
          // A failed parse throws before FillFromFirstCell or MarkDirty runs, so the other cells
          // are not copied and nothing is marked dirty.
          if (!cil.TrySetFormula( 
            row,
            column,
            value,
            cil.workbookSet.GetReferenceStyle(),
            out defaultFormula, 
            true
          ))
          {
            throw new ArgumentException( "Invalid formula." );
          }
          // A multi-cell range copies the top-left result to every other cell; the defaultFormula
          // flag from the parse is passed on to that copy. The copy may add flags to changedFlags,
          // which is why MarkDirty comes last.
          if (!IsSingleCell())
          {
            FillFromFirstCell( defaultFormula, ref changedFlags );
          }
          MarkDirty( changedFlags );
        }
      }

      public string FormulaArray
      {
        get
        {
          // There is no separate read for array formulas: the top-left cell's ordinary formula
          // text is returned.
          return Formula;
        }
        set
        {
          CheckValid();

          CheckCanChange( true, false, true, true, ChangeKind.Contents );
          // One array formula covers cin's whole rectangle from its first to last row and column.
          // Any other areas are not included.
          if (!cil.SetFormulaArray( 
            cin.GetRow(), 
            cin.GetColumn(), 
            cin.GetLastRow(), 
            cin.GetLastColumn(), 
            value
          ))
          {
            throw new ArgumentException( "Invalid array formula." );
          }
          // Calculation is marked here, while the plain Formula setter marks Values.
          MarkDirty( DirtyFlags.Calculation );
        }
      }

      public bool FormulaHidden
      {
        get
        {
          return GetFormat().GetFormulaHidden();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Contents );
          bool changed = false;
          // A cell is rewritten when its value differs or when its protection group is not yet
          // marked defined. Setting the inherited value still records it as the cell's own.
          // GetWritable is called only for cells that need a change.
          var cellFormatEnumerator = new CellFormatEnumerator( this, false );
          while (cellFormatEnumerator.Current() != null)
          {
            if (cellFormatEnumerator.Current().GetFormulaHidden() != value
              || !cellFormatEnumerator.Current().IsProtectionDefined())
            {
              var cellFormat = cellFormatEnumerator.GetWritable();
              cellFormat.SetFormulaHidden( value );
              cellFormat.SetProtectionDefined( true );
              changed = true;
            }
            cellFormatEnumerator.Advance();
          }
          // MarkDirty runs once at the end and only when a cell changed, so setting the same value
          // twice marks nothing the second time.
          if (changed)
            MarkDirty( DirtyFlags.Formatting );
        }
      }

      public bool FormulaHiddenDefined
      {
        get
        {
          return GetFormat().IsFormulaHiddenDefined();
        }
      }

      public string FormulaR1C1
      {
        get
        {
          CheckValid();
          // Same read as Formula, but always in R1C1 style whatever the workbook set uses.
          return cil.GetFormula( cin.GetRow(), cin.GetColumn(), ReferenceStyle.R1C1 );
        }
        set
        {
          CheckValid();
          CheckCanChange( true, false, false, true, ChangeKind.Contents );
          DirtyFlags changedFlags = DirtyFlags.Values;
          bool defaultFormula;
          // Same flow as the Formula setter, parsed as R1C1: parse the top-left cell, throw on
          // failure, fill the rest, then mark dirty.
          if (!cil.TrySetFormula( 
            cin.GetRow(),
            cin.GetColumn(),
            value,
            ReferenceStyle.R1C1,
            out defaultFormula,
            true
          ))
          {
            throw new ArgumentException( "Invalid formula." );
          }
          if (!IsSingleCell())
          {
            FillFromFirstCell( defaultFormula, ref changedFlags );
          }
          MarkDirty( changedFlags );
        }
      }

      public bool HasArray
      {
        get
        {
          return GetFormat().GetHasArray();
        }
      }

      public bool HasArrayDefined
      {
        get
        {
          return GetFormat().IsHasArrayDefined();
        }
      }

      internal bool HasComments
      {
        get
        {
          // Unlike Comment, every area is checked here. It returns true on the first area holding
          // a comment and false when the sheet has no comment collection at all.
          CheckValid();
          CommentsCollection comments = cil.comments;
          if (comments != null)
          {
            for (
              int i = 0, rangeCount = GetAreaCount();
              i < rangeCount;
              i++
            )
            {
              var address = GetArea( i );
              if (comments.AnyInArea( address.GetRow(), address.GetColumn(), address.GetLastRow(), address.GetLastColumn() ))
                return true;
            }
          }
          return false;
        }
      }

      public bool HasFormula
      {
        get
        {
          // The sheet is recalculated before the top-left cell is tested.
          cil.Calculate();
          return cil.HasFormula( cin.GetRow(), cin.GetColumn() );
        }
      }

      public bool HasFormulaDefined
      {
        get
        {
          return GetFormat().IsHasFormulaDefined();
        }
      }

      public bool HasValidation
      {
        get
        {
          CheckValid();
          bool matched;
          // Only whether a validation was found matters; the matched flag is ignored.
          return cil.validations.FindValidation( this, out matched ) != null;
        }
      }

      public double Height
      {
        get
        {
          CheckValid();
          // Covers cin's rows only, from its first row to its last.
          return cil.GetRowsHeight( cin.GetRow(), cin.GetLastRow() );
        }
      }

      public bool Hidden
      {
        get
        {
          CheckValid();
          // Reading is allowed only in column or row mode. Column mode is tested first, so it wins
          // when both flags are set, and any other range throws.
          if ((GetFlags() & RangeFlags.EntireColumn) != 0)
            return cil.IsColumnHidden( cin.GetColumn() );
          else if ((GetFlags() & RangeFlags.EntireRow) != 0)
            return cil.IsRowHidden( cin.GetRow() );
          throw new InvalidOperationException( GetMessages().HiddenError );
        }
        set
        {
          CheckValid();
          CheckEntireRowsOrColumns();
          bool entireColumns = IsColumnsMode();
          // Outlines of the affected kind are reset, then PrepareHiddenChange runs, and only after
          // that are rows or columns hidden. A range in column mode resets column outlines, and
          // one in row mode resets row outlines.
          cil.ResetOutline( 
            ( IsRowsMode() ? ChangeKind.Rows : default(ChangeKind) )
            |
            ( entireColumns ? ChangeKind.Columns : default(ChangeKind) )
          );
          PrepareHiddenChange( IsRowsMode(), entireColumns, false );
          // Each area yielded is applied as a span. In column mode its columns are set, and in any
          // other mode its rows are set.
          var areaEnumerator = new AreaEnumerator( this, entireColumns );
          CellArea area;
          while (areaEnumerator.MoveNext( out area ))
          {
            if (entireColumns)
              cil.SetColumnsHidden( area.GetColumn(), area.GetLastColumn(), value );
            else
              cil.SetRowsHidden( area.GetRow(), area.GetLastRow(), value );
          }

          MarkDirty( DirtyFlags.Visibility );
        }
      }

      public HAlign HorizontalAlignment
      {
        get
        {
          return GetFormat().GetHorizontalAlignment();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          bool changed = false;
          // The value is validated before the walk, so an invalid HAlign throws without touching
          // any cell.
          if (Validator.IsValid( value ))
          {
            var cellFormatEnumerator = new CellFormatEnumerator( this, false );
            while (cellFormatEnumerator.Current() != null)
            {
              if (cellFormatEnumerator.Current().GetHorizontalAlignment() != value
                || !cellFormatEnumerator.Current().IsAlignmentDefined())
              {
                var cellFormat = cellFormatEnumerator.GetWritable();
                cellFormat.SetHorizontalAlignment( value );
                cellFormat.SetAlignmentDefined( true );
                changed = true;
              }
              cellFormatEnumerator.Advance();
            }
            if (changed)
              MarkDirty( DirtyFlags.Formatting );
          }
          else
            throw new ArgumentException( "Invalid HAlign value." );
        }
      }

      public bool HorizontalAlignmentDefined
      {
        get
        {
          return GetFormat().IsHorizontalAlignmentDefined();
        }
      }

      public IHyperlinks Hyperlinks
      {
        get
        {
          return this;
        }
      }

      public int IndentLevel
      {
        get
        {
          return GetFormat().GetIndentLevel();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          bool changed = false;
          Validator.CheckIndentLevel( value );
          var cellFormatEnumerator = new CellFormatEnumerator( this, false );
          while (cellFormatEnumerator.Current() != null)
          {
            // A non-zero indent only applies with Left, Right or Distributed alignment, so any
            // other alignment is switched to Left. For example, Center with indent 2 becomes Left,
            // while Center with indent 0 stays Center.
            HAlign halign = cellFormatEnumerator.Current().GetHorizontalAlignment();
            if (value != 0
              && halign != HAlign.Left
              && halign != HAlign.Right
              && halign != HAlign.Distributed)
            {
              halign = HAlign.Left;
            }
            // The cell is rewritten when its indent, its alignment or its defined flag would
            // change.
            if (cellFormatEnumerator.Current().GetIndentLevel() != value
              || cellFormatEnumerator.Current().GetHorizontalAlignment() != halign
              || !cellFormatEnumerator.Current().IsAlignmentDefined())
            {
              var cellFormat = cellFormatEnumerator.GetWritable();
              cellFormat.SetIndentLevel( value );
              cellFormat.SetHorizontalAlignment( halign );
              cellFormat.SetAlignmentDefined( true );
              changed = true;
            }
            cellFormatEnumerator.Advance();
          }
          if (changed)
            MarkDirty( DirtyFlags.Formatting );
        }
      }

      public IInterior Interior
      {
        get
        {
          return GetFormat().GetInterior();
        }
      }

      public bool IsEntireColumns
      {
        get
        {
          // Every area must span whole columns: cin is checked first, then entries 1 onward, and
          // the first area that fails gives false.
          if (!cin.IsColumns())
            return false;
          var cumulativeAddresses = GetCumulativeAreas();
          if (cumulativeAddresses != null)
            for (int i = 1; i < cumulativeAddresses.Length; i++)
              if (!cumulativeAddresses[i].IsColumns())
                return false;
          return true;
        }
      }

      public bool IsEntireRows
      {
        get
        {
          // Same check as IsEntireColumns, applied to whole rows.
          if (!cin.IsRows())
            return false;
          var cumulativeAddresses = GetCumulativeAreas();
          if (cumulativeAddresses != null)
            for (int i = 1; i < cumulativeAddresses.Length; i++)
              if (!cumulativeAddresses[i].IsRows())
                return false;
          return true;
        }
      }

      public bool IsVolatileOrCircularFormula
      {
        get
        {
          CheckValid();
          // Only a single cell in a single area is accepted; anything else throws
          // InvalidOperationException with no message.
          if (!cin.IsCell() || GetCumulativeAreas() != null)
            throw new InvalidOperationException();
          
          FormulaCell cell = ((戅)cil).GetFormulaCell(
            cin.GetRow(), 
            cin.GetColumn()
          );
          // An error cell answers false without being calculated. Other cells are calculated first
          // so that the flag reflects the current state of the formula.
          if (cell.IsError())
            return false;
          cell.Calculate();
          return cell.IsVolatileOrCircular();
        }
      }

      public bool Locked
      {
        get
        {
          return GetFormat().GetLocked();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Contents );
          bool changed = false;
          // Same pass as FormulaHidden, on the lock bit. Both share the protection defined flag,
          // so setting either one marks protection as defined.
          var cellFormatEnumerator = new CellFormatEnumerator( this, false );
          while (cellFormatEnumerator.Current() != null)
          {
            if (cellFormatEnumerator.Current().GetLocked() != value
              || !cellFormatEnumerator.Current().IsProtectionDefined())
            {
              var cellFormat = cellFormatEnumerator.GetWritable();
              cellFormat.SetLocked( value );
              cellFormat.SetProtectionDefined( true );
              changed = true;
            }
            cellFormatEnumerator.Advance();
          }
          if (changed)
            MarkDirty( DirtyFlags.Formatting );
        }
      }

      public bool LockedDefined
      {
        get
        {
          return GetFormat().IsLockedDefined();
        }
      }

      public IRange MergeArea
      {
        get
        {
          CheckValid();
          CheckSingleArea();
          // Single area only, like Comment, because the merge lookup is for one block.
          return cil.mergedCells.GetMergeArea( (IRange)this );
        }
      }

      public bool MergeCells
      {
        get
        {
          CheckValid();
          // Only the top-left cell is tested.
          return cil.IsMergedCell( Row, Column );
        }
        set
        {
          CheckValid();
          SetMergeCells( value );
        }
      }

      public bool MergeCellsDefined
      {
        get
        {
          CheckValid();
          // A single cell counts as defined in every case. Otherwise each area in turn must itself
          // be exactly a merged area, and the first area that is not gives false.
          if (IsSingleCell())
            return true;
          int index = 0;
          var address = cin;
          while (true)
          {
            if (!cil.mergedCells.IsMergedArea( address ))
              return false;
            if (++index >= GetAreaCount())
              break;
            address = GetCumulativeAreas()[index];
          }
          return true;
        }
      }

      public IName Name
      {
        get
        {
          CheckValid();
          // Only a single-area range can match a name. The first name whose RefersTo accepts this
          // sheet and cin is returned, and null is returned otherwise.
          if (GetAreaCount() == 1)
          {
            foreach (DefinedName name in cil.workbook.GetNames().All())
            {
              if (name.RefersTo( cil, ref cin ))
                return name;
            }
          }
          return null;
        }
      }

      internal NumberFormatEntry InternalNumberFormat
      {
        get
        {
          return GetFormat().GetNumberFormatEntry();
        }
      }

      public IRange FindUnlockedAndVisible( bool vertical, bool previous )
      {
        CheckValid();
        CheckSingleArea();
        // The sheet searches from the top-left cell in the given direction. A different address
        // means a usable cell was found, and a new range is returned for it.
        CellAddress address = cil.FindUnlockedAndVisible( cin.GetRow(), cin.GetColumn(), vertical, previous );
        if (address.GetRow() != cin.GetRow() || address.GetColumn() != cin.GetColumn())
          return new js( cil, address );
        else if ((cil.IsContentProtected() &&
          cil.GetCellFormat( address.GetRow(), address.GetColumn() ).GetLocked() )
          || cil.IsRowHidden( address.GetRow() ) || cil.IsColumnHidden( address.GetColumn() ) )
        {
          return null;
        }
        return this;
      }

      public string NumberFormat
      {
        get
        {
          return GetFormat().GetNumberFormat();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          WorkbookSet workbookSet = cil.workbookSet;
          // Null throws after the permission check; an empty string is allowed and handled below.
          if (value == null)
            throw new ArgumentNullException();
          // The format text goes into a builder shared on the workbook set, so nothing else may
          // use that builder between here and LookupOrAdd.
          workbookSet.numberFormatBuilder.SetText( value );
          // Empty text is replaced with the general format, so clearing a number format resets it
          // to General instead of storing an empty one.
          if (workbookSet.numberFormatBuilder.GetLength() == 0)
            workbookSet.GetDefaults().GetGeneralFormat( ref workbookSet.numberFormatBuilder );
          // A null entry means the text did not parse, and the setter throws before any cell is
          // touched.
          NumberFormatEntry numberFormat = cil.workbook.GetNumberFormats().LookupOrAdd( workbookSet.numberFormatBuilder, false );
          if (numberFormat == null)
            throw new ArgumentException( "Invalid number format." );
          bool changed = false;
          var cellFormatEnumerator = new CellFormatEnumerator( this, false );
          while (cellFormatEnumerator.Current() != null)
          {
            // Entries are compared by reference, so the same entry instance counts as equal.
            if ((object)cellFormatEnumerator.Current().GetNumberFormat() != (object)numberFormat
              || !cellFormatEnumerator.Current().IsNumberFormatDefined())
            {
              var cellFormat = cellFormatEnumerator.GetWritable();
              cellFormat.SetNumberFormat( numberFormat );
              cellFormat.SetNumberFormatDefined( true );
              changed = true;
            }
            cellFormatEnumerator.Advance();
          }
          // Runs whether or not any cell changed, while MarkDirty only runs on a change.
          OnNumberFormatChanged();
          if (changed)
            MarkDirty( DirtyFlags.Formatting );
        }
      }

      public NumberFormatType NumberFormatType
      {
        get 
        {
          CheckValid();

          // Uses the top-left cell's format, read straight from the sheet.
          NumberFormatEntry.Kind valueType = cil.GetCellFormat( Row, Column ).GetNumberFormat().GetKind();
          // The Percent100 bit is masked out, so a kind that differs from another only by that bit
          // maps to the same result.
          switch (valueType & ~NumberFormatEntry.Kind.Percent100)
          {
            case NumberFormatEntry.Kind.Unspecified:
              // For kinds with no named type, NumberInSection3 is tested before NumberInSection1,
              // so a format flagged with both reports Time.
              if ((valueType & NumberFormatEntry.Kind.NumberInSection3) != 0)
                return NumberFormatType.Time;
              if ((valueType & NumberFormatEntry.Kind.NumberInSection1) != 0)
                return NumberFormatType.Number;
              return NumberFormatType.None;
            case NumberFormatEntry.Kind.General: return NumberFormatType.General;
            case NumberFormatEntry.Kind.Currency: return NumberFormatType.Currency;
            case NumberFormatEntry.Kind.Date: return NumberFormatType.Date;
            case NumberFormatEntry.Kind.Time: return NumberFormatType.Time;
            // A format with both date and time parts maps to DateTime. Any combination not listed
            // here falls to General.
            case NumberFormatEntry.Kind.Date | NumberFormatEntry.Kind.Time: return NumberFormatType.DateTime;
            case NumberFormatEntry.Kind.Scientific: return NumberFormatType.Scientific;
            case NumberFormatEntry.Kind.Percent: return NumberFormatType.Percent;
            case NumberFormatEntry.Kind.Fraction: return NumberFormatType.Fraction;
            case NumberFormatEntry.Kind.Text: return NumberFormatType.Text;
            default:
              return NumberFormatType.General;
          }
        }
      }

      public bool NumberFormatDefined
      {
        get
        {
          return GetFormat().IsNumberFormatDefined();
        }
      }

      public int Orientation
      {
        get
        {
          return GetFormat().GetOrientation();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          // Accepts angles from -90 through 90 and the single value 255. For example, 45 and 255
          // pass, while 91 or -91 throw ArgumentOutOfRangeException.
          if ((value >= -90 && value <= 90) || value == 255)
          {
            bool changed = false;
            var cellFormatEnumerator = new CellFormatEnumerator( this, false );
            while (cellFormatEnumerator.Current() != null)
            {
              if (cellFormatEnumerator.Current().GetOrientation() != value
                || !cellFormatEnumerator.Current().IsAlignmentDefined())
              {
                var cellFormat = cellFormatEnumerator.GetWritable();
                cellFormat.SetOrientation( value );
                cellFormat.SetAlignmentDefined( true );
                changed = true;
              }
              cellFormatEnumerator.Advance();
            }
            if (changed)
            {
              // Text layout is refreshed only when some cell really changed.
              OnTextLayoutChanged();
              MarkDirty( DirtyFlags.Formatting );
            }
          }
          else
            throw new ArgumentOutOfRangeException( "Invalid Orientation." );
        }
      }

      public bool OrientationDefined
      {
        get
        {
          return GetFormat().IsOrientationDefined();
        }
      }

      public int OutlineLevel
      {
        get
        {
          CheckValid();
          CheckEntireRowsOrColumns();
          bool defined;
          // Levels are stored from 0 and shown from 1, so this adds 1 and the setter subtracts 1.
          // For example, setting 3 stores 2, and the allowed 1 to 8 becomes 0 to 7 internally.
          return GetOutlineLevel( out defined ) + 1;
        }
        set
        {
          CheckValid();
          if (value >= 1 && value <= 8)
          {
            CheckEntireRowsOrColumns();
            // Outlines for each mode the range is in are reset before the level is written.
            if (IsRowsMode())
              cil.ResetOutline( ChangeKind.Rows );
            if (IsColumnsMode())
              cil.ResetOutline( ChangeKind.Columns );
            SetOutlineLevel( value - 1 );
            MarkDirty( DirtyFlags.Outline );
          }
          else
            throw new ArgumentException( "OutlineLevel must be between 1 and 8." );
        }
      }

      public bool OutlineLevelDefined
      {
        get
        {
          CheckValid();
          bool defined = false;
          // A range that is neither whole rows nor whole columns gives false here, where
          // OutlineLevel would throw.
          if ((GetFlags() & (RangeFlags.EntireColumn | RangeFlags.EntireRow)) != 0)
            GetOutlineLevel( out defined );
          return defined;
        }
      }

      public PageBreak PageBreak
      {
        set
        {
          CheckValid();
          if (value == PageBreak.Manual)
          {
            bool breakSet = false;
            // Manual adds a row break at Row across columns 0 to 16383 unless Row is 0 or the
            // range is in column mode. It adds a column break at Column across rows 0 to 1048575
            // unless Column is 0 or the range is in row mode. For example, a range at row 5,
            // column 0 gets only the row break.
            if (Row != 0 && !IsColumnsMode())
            {
              cil.rowPageBreaks.Add( Row, 0, 16383 );
              breakSet = true;
            }
            if (Column != 0 && !IsRowsMode())
            {
              cil.columnPageBreaks.Add( Column, 0, 1048575 );
              breakSet = true;
            }
            // When neither break applies, such as for a range whose top-left is row 0, column 0,
            // the setter throws.
            if (!breakSet)
              throw new InvalidOperationException( "Unable to set manual page breaks." );
          }
          else if (value == 0)
          {
            // step1 means the range covers every column and step2 means it covers every row,
            // either by mode or by spanning 0 to 16383 and 0 to 1048575. Covering both clears
            // every break of both kinds. For example, row 0 across all columns gives step1 only,
            // which removes the row break at row 0.
            bool step1 = IsRowsMode() || cin.GetColumn() == 0 && cin.GetLastColumn() == 16383; 
            bool step2 = IsColumnsMode() || cin.GetRow() == 0 && cin.GetLastRow() == 1048575;
            if (step1)
            {
              if (step2)
              {
                cil.rowPageBreaks.Clear();
                cil.columnPageBreaks.Clear();
              }
              else
                cil.rowPageBreaks.Remove( Row );
            }
            else
            {
              // Otherwise a full-height range removes only its column break, and a range that is
              // neither full-width nor full-height removes both breaks at its top-left.
              if (step2)
                cil.columnPageBreaks.Remove( Column );
              else
              {
                cil.rowPageBreaks.Remove( Row );
                cil.columnPageBreaks.Remove( Column );
              }
            }
          }
          else
            throw new ArgumentOutOfRangeException( "Invalid PageBreak." );
        }
      }

      public char PrefixCharacter
      {
        get
        {
          return GetFormat().GetPrefixCharacter();
        }
      }

      public bool PrefixCharacterDefined
      {
        get
        {
          return GetFormat().IsPrefixCharacterDefined();
        }
      }

      public IRange Range
      {
        get
        {
          // Range is the same as Cells.
          return Cells;
        }
      }

      internal void GetPosition( out int row, out int column )
      {
        // Both values come from the top-left cell of cin, even for multi-cell ranges.
        row = cin.GetRow();
        column = cin.GetColumn();
      }

      public int Row
      {
        get
        {
          return cin.GetRow();
        }
      }

      public int RowCount
      {
        get
        {
          return cin.GetRowCount();
        }
      }

      public double RowHeight
      {
        get
        {
          CheckValid();
          bool defined;
          // As with ColumnWidth, the defined flag is dropped here and read by RowHeightDefined
          // instead.
          return GetRowHeight( out defined );
        }
        set
        {
          CheckValid();
          SetRowHeight( value );
        }
      }

      public bool RowHeightDefined
      {
        get
        {
          CheckValid();
          bool defined;
          GetRowHeight( out defined );
          return defined;
        }
      }

      public IRange Rows
      {
        get
        {
          return WithFlags( RangeFlags.EntireRow );
        }
      }

      public bool ShowDetail
      {
        get
        {
          CheckValid();
          CheckEntireRowsOrColumns();
          // Reading needs whole rows or columns. In row mode the top-left row is read from the row
          // outlines after the row outline settings are ensured, and the column case does the same
          // with columns.
          if (IsRowsMode())
          {
            CheckRowOutline();
            cil.outlineSettings.EnsureRows();
            return cil.GetShowDetail( ref cil.rowOutlines, cin.GetRow(), cil.outlineSettings.rows );
          }
          CheckColumnOutline();
          cil.outlineSettings.EnsureColumns();
          return cil.GetShowDetail( ref cil.columnOutlines, cin.GetColumn(), cil.outlineSettings.columns );
        }
        set
        {
          CheckValid();
          CheckEntireRowsOrColumns();
          bool entireRows = IsRowsMode();
          // Both checks run before any change. The unlocked check spans the whole sheet, 0 to
          // 1048575 by 0 to 16383, limited to rows or columns by mode. Any non-row range is
          // treated as columns.
          cil.CheckOutlineChange( entireRows, IsColumnsMode(), false, false );
          cil.CheckOutlineUnlocked( 0, 0, 1048575, 16383, entireRows, !entireRows, false );
          if (entireRows)
          {
            CheckRowOutline();
            cil.SetShowDetail( ref cil.rowOutlines, cin.GetRow(), cil.outlineSettings.rows, value );
          }
          else
          {
            CheckColumnOutline();
            cil.SetShowDetail( ref cil.columnOutlines, cin.GetColumn(), cil.outlineSettings.columns, value );
          }
          // An outline redraw is requested here in place of MarkDirty.
          cil.Invalidate( RedrawKind.Outline );
        }
      }

      public bool ShrinkToFit
      {
        get
        {
          return GetFormat().GetShrinkToFit();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          bool changed = false;
          // Same pass as the other alignment setters; ShrinkToFit shares the alignment defined
          // flag.
          var cellFormatEnumerator = new CellFormatEnumerator( this, false );
          while (cellFormatEnumerator.Current() != null)
          {
            if (cellFormatEnumerator.Current().GetShrinkToFit() != value
              || !cellFormatEnumerator.Current().IsAlignmentDefined())
            {
              var cellFormat = cellFormatEnumerator.GetWritable();
              cellFormat.SetShrinkToFit( value );
              cellFormat.SetAlignmentDefined( true );
              changed = true;
            }
            cellFormatEnumerator.Advance();
          }
          if (changed)
            MarkDirty( DirtyFlags.Formatting );
        }
      }

      public bool ShrinkToFitDefined
      {
        get
        {
          return GetFormat().IsShrinkToFitDefined();
        }
      }

      public IStyle Style
      {
        get
        {
          return GetFormat().GetStyle();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          // The value is cast to StyleImpl, so it must be a style from this library. ApplyStyle
          // only reports whether anything changed, and the setter decides about MarkDirty.
          if ( ApplyStyle( ((StyleImpl)value).GetCellFormat() ))
            MarkDirty( DirtyFlags.Formatting );
        }
      }

      /// <summary>
      /// Each cell whose format does not already carry this style gets the style. All of its
      /// defined flags are then cleared, so the cell's own settings no longer count as defined. It
      /// returns whether any cell changed, leaving dirty marking to the caller.
      /// </summary>
      internal bool ApplyStyle( CellFormat styleCore )
      {
        bool changed = false;
        var cellFormatEnumerator = new CellFormatEnumerator( this, false );
        while (true)
        {
          var cellFormat = cellFormatEnumerator.Current();
          if (cellFormat == null)
            break;
          if (!cellFormat.HasStyle( styleCore ))
          {
            cellFormat = cellFormatEnumerator.GetWritable();
            cellFormat.SetStyle( styleCore );
            cellFormat.SetAllDefined( false );
            changed = true;
          }
          cellFormatEnumerator.Advance();
        }
        return changed;        
      }

      public bool StyleDefined
      {
        get
        {
          return GetFormat().IsStyleDefined();
        }
      }

      public string Text
      {
        get
        {
          CheckValid();
          if (IsSingleCell())
          {
            // Show values are set up before the text is read and cleared straight after, so the
            // displayed text uses them without leaving them in place. Multi-cell ranges return
            // null.
            cil.ShowValuesIfNeeded( ref cin, CalculatedValuesType.Cell );
            string text = cil.GetText( cin.GetRow(), cin.GetColumn(), TextReason.DisplayText );
            cil.ClearShowValues();
            return text;
          }
          return null;
        }
      }

      public IValidation Validation
      {
        get
        {
          // A new wrapper is made on each read, like FormatConditions.
          return new RangeValidation( this );
        }
      }

      public bool ValidationDefined
      {
        get
        {
          CheckValid();
          return cil.validations.HasValidationDefined( this );
        }
      }   

      /// <summary>
      /// The top-left cell is the source and every area is a target. The do-while visits area 0
      /// even when the count is 1. An area that is exactly the source cell is skipped, and each
      /// other area gets its own BeginBulkChange and EndBulkChange pair, with the end in a finally
      /// block.
      /// </summary>
      private void FillFromFirstCell( bool formatCorrect, ref DirtyFlags changedFlags )
      {
        int row = cin.GetRow();
        int column = cin.GetColumn();
        int index = 0;
        do
        {
          var address = GetArea( index );
          if (address.GetRow() != row
            || address.GetLastRow() != row
            || address.GetColumn() != column
            || address.GetLastColumn() != column)
          {
            cil.workbook.BeginBulkChange();
            try
            {
              if (!cil.chunkedFill)
              {
                // Without chunking, one CopyRange spreads the single source cell over the whole
                // target area. changedFlags is passed by reference, so the copy can add to it.
                cil.CopyRange(
                  cil,
                  row,
                  column,
                  row,
                  column,
                  address.GetRow(),
                  address.GetColumn(),
                  address.GetLastRow(),
                  address.GetLastColumn(),
                  false,
                  formatCorrect,
                  false,
                  true,
                  true,
                  false,
                  false,
                  PasteOperation.None,
                  false,
                  ref changedFlags,
                  false,
                  false,
                  false,
                  false,
                  false
                );
              }
              else
              {
                // The sheet's chunkedFill flag is cleared while the blocks are copied and restored
                // in the finally block, even if a copy throws.
                cil.chunkedFill = false;
                int firstRow = address.GetRow();
                int lastRow = address.GetLastRow();
                try
                {
                  int rowFrom = 0;
                  // rowTo starts one row above the area, so the first NextFillBlock call searches
                  // from firstRow. For example, an area covering rows 10 to 5000 starts with rowTo
                  // at 9 and searches from row 10.
                  int rowTo = firstRow - 1;
                  while (rowTo < lastRow)
                  {
                    // Each call returns the next block of rows up to lastRow in rowFrom and rowTo.
                    // The loop ends when a block reaches lastRow or no block is left, and each
                    // block is copied across the area's full column span.
                    if (!cil.NextFillBlock( rowTo + 1, lastRow, ref rowFrom, ref rowTo, false ))
                      break;
                    cil.CopyRange(
                      cil,
                      row,
                      column,
                      row,
                      column,
                      rowFrom,
                      address.GetColumn(),
                      rowTo,
                      address.GetLastColumn(),
                      false,
                      formatCorrect,
                      false,
                      true,
                      true,
                      false,
                      false,
                      PasteOperation.None,
                      false,
                      ref changedFlags,
                      false,
                      false,
                      false,
                      false,
                      false
                    );
                  }
                }
                finally
                {
                  cil.chunkedFill = true;
                }
              }
            }
            finally
            {
              cil.workbook.EndBulkChange();
            }
          }
        }
        while (++index < GetAreaCount());
      }

      private object[,] GetValues() 
      {
        // The array matches cin's rectangle only, indexed from 0. For example, with cin starting
        // at row 3, column 2, element [0,0] holds cell (3,2) and element [1,2] holds cell (4,4).
        object[,] value = new object[cin.GetRowCount(), cin.GetColumnCount()];
        for ( int row = 0; row < cin.GetRowCount(); row++ )
          for ( int column = 0; column < cin.GetColumnCount(); column++ ) 
            value[row, column] = ((戅)cil).GetValue( cin.GetRow() + row, cin.GetColumn() + column );
        return value;
      }

      public object Value
      {
        get
        {
          CheckValid();
          // A single cell gives a plain value; anything larger gives a two-dimensional array of
          // cin's block.
          if (cin.IsCell())
            return ((戅)cil).GetValue( cin.GetRow(), cin.GetColumn() );
          return GetValues();
        }
        set
        {
          CheckValid();
          CheckCanChange( true, false, false, true, ChangeKind.Contents );
          DirtyFlags changedFlags = DirtyFlags.Values;
          int row = cin.GetRow();
          int column = cin.GetColumn();
          bool defaultFormula;
          if (IsSingleCell())
          {
            cil.SetValue( row, column, value, out defaultFormula, this );
          }
          else 
          {
            // A two-dimensional array is written cell by cell over cin's rectangle, relative to
            // the top-left. It must be at least RowCount by ColumnCount, or the indexing throws
            // IndexOutOfRangeException.
            object[,] valueArray = value as object[,];
            if (valueArray != null)
            {
              for (int rowNumber = 0; rowNumber < cin.GetRowCount(); rowNumber++)
              {
                for (int columnNumber = 0; columnNumber < cin.GetColumnCount(); columnNumber++)
                  cil.SetValue( row + rowNumber, column + columnNumber, valueArray[rowNumber, columnNumber], out defaultFormula, this );
              }
            }
            else
            {
              // Any other value goes into the top-left cell, and FillFromFirstCell then copies it
              // to every other cell and area.
              cil.SetValue( row, column, value, out defaultFormula, this );
              FillFromFirstCell( defaultFormula, ref changedFlags );
            }
          }
          MarkDirty( changedFlags );
        }
      }

      public SpreadsheetGear.ValueType ValueType
      {
        get
        {
          CheckValid();

          // The value type is looked up for the top-left cell, by Column first and then Row.
          return ((戅)cil)[Column].GetValueType( Row );
        }
      }

      public VAlign VerticalAlignment
      {
        get
        {
          return GetFormat().GetVerticalAlignment();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          // Same pass as HorizontalAlignment, on the vertical setting. An invalid value throws
          // before any cell is touched.
          if ( Validator.IsValid( value ) )
          {
            bool changed = false;
            var cellFormatEnumerator = new CellFormatEnumerator( this, false );
            while (cellFormatEnumerator.Current() != null)
            {
              if (cellFormatEnumerator.Current().GetVerticalAlignment() != value
                || !cellFormatEnumerator.Current().IsAlignmentDefined())
              {
                var cellFormatSetter = cellFormatEnumerator.GetWritable();
                cellFormatSetter.SetVerticalAlignment( value );
                cellFormatSetter.SetAlignmentDefined( true );
                changed = true;
              }
              cellFormatEnumerator.Advance();
            }
            if (changed)
              MarkDirty( DirtyFlags.Formatting );
          }
          else
            throw new ArgumentException("VerticalAlignment");
        }
      }

      public bool VerticalAlignmentDefined
      {
        get
        {
          return GetFormat().IsVerticalAlignmentDefined();
        }
      }

      public double Width
      {
        get
        {
          CheckValid();
          // Covers cin's columns only, from the first to the last, measured with the range's
          // measure context.
          return cil.GetColumnsWidth( GetMeasureContext(), cin.GetColumn(), cin.GetLastColumn() );
        }
      }

      IWorkbookSet IRange.WorkbookSet
      {
        get
        {
          // The interface property and WorkbookSetInternal return the same object, one typed for
          // callers of IRange and one for internal code.
          return cil.GetWorkbookSet();
        }
      }

      internal WorkbookSet WorkbookSetInternal
      {
        get
        {
          return cil.GetWorkbookSet();
        }
      }

      IWorksheet IRange.Worksheet
      {
        get
        {
          return cil;
        }
      }

      internal Worksheet WorksheetInternal
      {
        get
        {
          return cil;
        }
      }

      public bool WrapText
      {
        get
        {
          return GetFormat().GetWrapText();
        }
        set
        {
          CheckValid();
          CheckCanChange( false, false, false, true, ChangeKind.Format );
          bool changed = false;
          var cellFormatEnumerator = new CellFormatEnumerator( this, false );
          while (cellFormatEnumerator.Current() != null)
          {
            if (cellFormatEnumerator.Current().GetWrapText() != value
              || !cellFormatEnumerator.Current().IsAlignmentDefined())
            {
              var cellFormat = cellFormatEnumerator.GetWritable();
              cellFormat.SetWrapText( value );
              cellFormat.SetAlignmentDefined( true );
              changed = true;
            }
            cellFormatEnumerator.Advance();
          }
          if (changed)
          {
            // As with Orientation, layout is refreshed only when some cell really changed.
            OnTextLayoutChanged();
            MarkDirty( DirtyFlags.Formatting );
          }
        }
      }

      public bool WrapTextDefined
      {
        get
        {
          return GetFormat().IsWrapTextDefined();
        }
      }

      public void Activate()
      {
        CheckValid();
        CheckCanActivate();
        Selection selection = cil.selection;
        js active = selection.GetActiveCell();
        int row = Row;
        int column = Column;
        // The selection is rebuilt only when the active cell moves or an override is present.
        // SetSelection below still runs in every case.
        if (active.Row != row || active.Column != column || selection.activeCellOverride != null)
        {
          // The new active cell is always one cell: the range itself when it is a single cell,
          // otherwise its top-left.
          active = IsSingleCell() ? this : new js( cil, row, column );
          js oldActive = selection.GetRange();
          int oldAreaNumber = selection.GetActiveAreaIndex();
          // If the current selection already holds the new cell, it is kept and ContainsCell
          // updates the area index. Otherwise the selection collapses to the active cell with area
          // 0.
          if (!oldActive.ContainsCell( row, column, ref oldAreaNumber ))
          {
            oldActive = active;
            oldAreaNumber = 0;
          }
          selection.areas.SetActive( active, oldAreaNumber, oldActive, true );
        }
        cil.SetSelection( selection, SelectionEvent.Normal );
      }

      public IComment AddComment(string text)
      {
        CheckValid();
        CheckSingleArea();
        // A cell holds at most one comment, so adding a second one throws. The Comment read also
        // rejects multi-area ranges.
        if (Comment != null)
          throw new InvalidOperationException( string.Concat( Address, " already contains a comment" ) );
        var row = Row;
        var column = Column;
        double offsetWidthPoints, offsetHeightPoints, offsetWorksheetXPoints, offsetWorksheetYPoints;
        // The sheet works out the comment's size and placement from the cell's row and column
        // before the comment is created.
        cil.GetCommentPosition( row, column, out offsetWidthPoints, out offsetHeightPoints, out offsetWorksheetXPoints, out offsetWorksheetYPoints );
        // GetComments is used here, whereas the Comment getter reads the comments field directly
        // and treats null as having no comments.
        return cil.GetComments().Add( 
          text,
          row,
          column,
          offsetWidthPoints,
          offsetHeightPoints,
          offsetWorksheetXPoints,
          offsetWorksheetYPoints
        );
      }
    }
  }
}
