/*
 * Implements the editing operations of a worksheet cell range: paste-special copies, internal
 * block copies, loading a DataTable, deleting and inserting cells, find and replace, address text,
 * and a few small accessors. Most operations that change cells follow the same sequence. They
 * first check the cells with PrepareRangeChange or PrepareChange, then modify them (copies are
 * wrapped in BeginCopy/EndCopy on the workbook object `ckd`), and finally report the change once
 * through OnChanged with a RangeChangeKind. When an autofilter hides rows, copy and delete split
 * the work into blocks of rows reported by the worksheet's visible-row helpers. Find and replace
 * walk every area cell by cell and wrap around until they return to the first cell they examined.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using SpreadsheetGear;

    internal partial class Worksheet
    {
        internal partial class CellRange
        {
            /// <summary>
            /// Pastes this single-area range into every area of `destination`, choosing through
            /// `pasteType` which parts of the cells are copied. It makes two passes over the target
            /// areas. The first pass only prepares each area. The second pass does the copying, so
            /// every target area has been checked before any of them is written. If `origin` is
            /// given and lives in the same workbook set, the target then takes on extra state from
            /// it through CopyFrom.
            /// </summary>
            internal void CopySpecial(IRange destination, PasteType pasteType, PasteOperation operation, bool skipBlanks, bool transpose, CellRange origin)
            {
                // The source must have exactly one area. The destination may have several, and
                // each of them receives a copy of this one area.
                EnsureSingleArea();

                CellRange target = 関.뽔(destination, "destination");
                // Prepares the source side without the write-related flags, because a paste only
                // reads the source.
                PrepareChange(false, false, true, false, SheetProtectionFlags.None);

                // Passed into every CopyRange call so the copy knows that an origin range will be
                // applied afterwards. It is tested again when the copy finishes.
                bool hasOrigin = origin != null;
                // Stays None for most paste types. Column-width and format pastes instead need the
                // matching sheet-protection permission on the target.
                SheetProtectionFlags prepareKind = SheetProtectionFlags.None;

                switch (pasteType)
                {
                    default:
                        break;
                    case PasteType.All:
                    case PasteType.AllExceptBorders:
                    case PasteType.Formulas:
                    case PasteType.FormulasAndNumberFormats:
                        // Formula-based pastes recalculate only when a full recalculation is
                        // pending and calculation is automatic. This brings the source up to date
                        // before its cells are duplicated.
                        if (worksheet.fullRecalcPending && GetWorkbookSet().GetCalculation() == Calculation.Automatic)
                            Recalculate(true);
                        break;
                    case PasteType.Values:
                    case PasteType.ValuesAndNumberFormats:
                        // Value pastes copy computed results rather than formulas, so the source
                        // is recalculated first whenever the calculation setting is not zero.
                        if (GetWorkbookSet().GetCalculation() != 0)
                            Recalculate(false);
                        break;
                    case PasteType.ColumnWidths:
                        prepareKind = SheetProtectionFlags.AllowFormatColumns;
                        break;
                    case PasteType.Formats:
                        prepareKind = SheetProtectionFlags.AllowFormatCells;
                        break;
                }
                // Starts as Values. CopyRange can raise it by reference, and the column-width case
                // sets it directly. The final value is reported once, after all areas are done.
                RangeChangeKind changeKind = RangeChangeKind.Values;
                // BeginCopy must be paired with EndCopy. The finally block guarantees the pairing
                // even when a copy or a prepare call throws partway through.
                worksheet.ckd.BeginCopy();
                try
                {
                    // The first time through the outer loop is the prepare-only pass. The second
                    // time performs the writes, and the loop breaks after it.
                    bool validating = true;
                    for (; ; )
                    {
                        int areaCount = target.GetAreaCount();
                        for (int index = 0; index < areaCount; index++)
                        {
                            GridRect targetArea = target.GetAreaRect(index);
                            // FitDestination may resize `targetArea` to match the source shape,
                            // taking `transpose` into account. It may also ask for this area to be
                            // skipped. `restore` records whether a change notification is needed
                            // for this area after its copy.
                            bool restore = FitDestination(ref targetArea, transpose, out bool skip);
                            if (!skip)
                            {
                                // During the prepare pass, a paste with an arithmetic operation
                                // passes true for the second flag, because the existing target
                                // values take part in the result.
                                if (validating)
                                    target.worksheet.PrepareRangeChange(true, operation != PasteOperation.None, true, true, prepareKind, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn);
                                else
                                {
                                    switch (pasteType)
                                    {
                                        case PasteType.All:
                                        case PasteType.AllExceptBorders:
                                            // All and AllExceptBorders share this call. Only the
                                            // third boolean differs between them, and it is driven
                                            // by AllExceptBorders.
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, true, false, pasteType == PasteType.AllExceptBorders, true, true, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, true, true, false, false);
                                            break;
                                        case PasteType.ColumnWidths:
                                            // A column-width paste copies column information only,
                                            // using the column spans of the source and target. It
                                            // does not go through CopyRange.
                                            target.worksheet.CopyColumnInfo(worksheet, area.MinColumn, area.MaxColumn, targetArea.MinColumn, targetArea.MaxColumn);
                                            // Column-width changes are reported with their own
                                            // change kind instead of whatever CopyRange would have
                                            // produced.
                                            changeKind = RangeChangeKind.쎒;
                                            break;
                                        case PasteType.Comments:
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, false, false, false, false, false, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, false, true, false, false);
                                            break;
                                        case PasteType.Formats:
                                            // A format paste ignores the requested arithmetic
                                            // operation and always passes PasteOperation.None.
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, true, false, false, false, false, skipBlanks, transpose, PasteOperation.None, false, ref changeKind, hasOrigin, false, false, false, false);
                                            break;
                                        case PasteType.Formulas:
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, false, false, false, true, true, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, false, false, false, false);
                                            break;
                                        case PasteType.FormulasAndNumberFormats:
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, false, true, false, true, true, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, false, false, false, false);
                                            break;
                                        case PasteType.Validation:
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, false, false, false, false, false, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, true, false, false, false);
                                            break;
                                        case PasteType.Values:
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, false, false, false, false, true, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, false, false, false, false);
                                            break;
                                        case PasteType.ValuesAndNumberFormats:
                                            target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, targetArea.MinRow, targetArea.MinColumn, targetArea.MaxRow, targetArea.MaxColumn, false, true, false, false, true, skipBlanks, transpose, operation, false, ref changeKind, hasOrigin, false, false, false, false);
                                            break;
                                    }
                                    // Only areas that FitDestination flagged get an explicit
                                    // area-changed notification, using the adjusted rectangle.
                                    if (restore)
                                        target.worksheet.OnAreaChanged(ref targetArea, false);
                                }
                            }
                        }
                        // Exits after the write pass. After the prepare pass, the loop runs again
                        // with `validating` set to false.
                        if (!validating)
                            break;
                        validating = false;
                    }
                }
                finally { worksheet.ckd.EndCopy(); }

                // Origin state is applied only when both ranges share a workbook set. Otherwise
                // the paste finishes without it.
                if (origin != null && target.GetWorkbookSet() == origin.GetWorkbookSet())
                    target.CopyFrom(origin);

                // One change notification covers all target areas, using the strongest kind
                // collected during the copies.
                target.OnChanged(changeKind);
            }

            /// <summary>
            /// Copies a rectangle of this worksheet onto another rectangle of the same worksheet.
            /// Both rectangles are prepared first: the source for reading, and the destination with
            /// its last flag set for writing. When an autofilter is applied, only the destination
            /// rows that NextVisibleRows reports are written, one block at a time.
            /// </summary>
            internal void CopyArea(int srcFirstRow, int srcFirstCol, int srcLastRow, int srcLastCol, int dstFirstRow, int dstFirstCol, int dstLastRow, int dstLastCol, bool keepSourceRows)
            {
                EnsureSingleArea();
                worksheet.PrepareRangeChange(true, false, true, false, SheetProtectionFlags.None, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol);
                worksheet.PrepareRangeChange(true, false, true, true, SheetProtectionFlags.None, dstFirstRow, dstFirstCol, dstLastRow, dstLastCol);

                RangeChangeKind changeKind = RangeChangeKind.Values;

                worksheet.ckd.BeginCopy();
                try
                {
                    // Without an applied autofilter, the whole block is copied in one CopyRange
                    // call.
                    if (!worksheet.autoFilterApplied)
                    {
                        worksheet.CopyRange(worksheet, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, dstFirstRow, dstFirstCol, dstLastRow, dstLastCol, true, false, false, true, true, false, false, PasteOperation.None, false, ref changeKind, false, true, false, false, false);
                    }
                    else
                    {
                        // The applied flag is cleared while the individual blocks are copied and
                        // restored in the finally block. This keeps the flag accurate even if a
                        // copy throws.
                        worksheet.autoFilterApplied = false;
                        try
                        {
                            int blockFirst = 0;
                            // Starting one row above the destination makes the first search begin
                            // exactly at `dstFirstRow`.
                            int blockLast = dstFirstRow - 1;
                            while (blockLast < dstLastRow)
                            {
                                // Each call reports the next block of rows,
                                // `blockFirst`..`blockLast`, between the search start and
                                // `dstLastRow`. When it returns false no block is left. For
                                // example, if it reports rows 5–6 and then 9–10, two copies are
                                // made.
                                if (!worksheet.NextVisibleRows(blockLast + 1, dstLastRow, ref blockFirst, ref blockLast, false))
                                    break;
                                // With `keepSourceRows` false, each block copies from the same
                                // rows of the source columns. With `keepSourceRows` true, every
                                // block receives the full original source rows.
                                if (!keepSourceRows)
                                {
                                    srcFirstRow = blockFirst;
                                    srcLastRow = blockLast;
                                }
                                worksheet.CopyRange(worksheet, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, blockFirst, dstFirstCol, blockLast, dstLastCol, true, false, false, true, true, false, false, PasteOperation.None, false, ref changeKind, false, true, false, false, false);
                            }
                        }
                        finally { worksheet.autoFilterApplied = true; }
                    }
                }
                finally { worksheet.ckd.EndCopy(); }

                // Reports the largest change kind gathered over all blocks, once.
                OnChanged(changeKind);
            }

            public void CopyDown()
            {
                FillDown();
            }

            /// <summary>
            /// Writes a DataTable into the worksheet starting at this range's top-left cell. It
            /// writes a header row of column names unless NoColumnHeaders is set, then one
            /// worksheet row per DataRow. The size of the range decides how many rows and columns
            /// are used. Under InsertCells, the range is a template of exactly two data rows that
            /// is grown or shrunk to fit the data. Under the WrapToNewWorksheet flags, rows past
            /// the row limit continue on new worksheets added after the current one.
            /// </summary>
            public void CopyFromDataTable(DataTable dataTable, SpreadsheetGear.Data.SetDataFlags flags)
            {
                CheckAccess();
                EnsureSingleArea();

                DataColumnCollection columns = dataTable.Columns;
                int numCols = columns.Count;
                DataRowCollection rows = dataTable.Rows;
                int numRows = rows.Count;

                // `headerRows` is 1 or 0. It shifts every row calculation below by one row when a
                // header is written.
                int headerRows = ((flags & SpreadsheetGear.Data.SetDataFlags.NoColumnHeaders) == 0) ? 1 : 0;
                bool insertCells = (flags & SpreadsheetGear.Data.SetDataFlags.InsertCells) != 0;
                bool allText = (flags & SpreadsheetGear.Data.SetDataFlags.AllText) != 0;
                bool wrapSheets = (flags & (SpreadsheetGear.Data.SetDataFlags.WrapToNewWorksheet | SpreadsheetGear.Data.SetDataFlags.WrapToNewWorksheet64K)) != 0;
                // The last usable zero-based row index. It is 65535 when WrapToNewWorksheet64K is
                // set, which gives 65536 rows per sheet.
                int maxRow = ((flags & SpreadsheetGear.Data.SetDataFlags.WrapToNewWorksheet64K) == 0) ? 1048575 : 65535;

                int firstRow = area.MinRow;
                int lastRow = area.MaxRow;
                int firstCol = area.MinColumn;
                int lastCol = area.MaxColumn;

                if (insertCells)
                {
                    if (wrapSheets)
                        throw new InvalidOperationException("SetDataFlags.InsertCells and SetDataFlags.WrapToNextWorksheet cannot be specified at the same time.");
                    // The range must be 3 rows tall with headers, or 2 rows without. For example,
                    // with headers, rows 10..12 pass and rows 10..13 throw.
                    if (lastRow - firstRow + 1 != 3 - (1 - headerRows))
                        throw new InvalidOperationException("SetDataFlags.InsertCells requires exactly two rows for data, plus one row if SetDataFlags.NoColumnHeaders is not specified.");
                    // The end row is recomputed from the data size. With headers, first row 10 and
                    // 5 DataRows, `lastRow` becomes 10 + 1 + 5 − 1 = 15.
                    lastRow = firstRow + headerRows + numRows - 1;
                }
                else if (firstRow == lastRow)
                    lastRow = firstRow + headerRows + numRows - 1;

                if (firstCol == lastCol)
                    lastCol = firstCol + numCols - 1;

                int overflowRows = 0;
                // Running past the last column always throws. Running past the last row throws
                // only when no wrap flag is set. Otherwise the excess is carried over to the next
                // sheet.
                if (lastRow > maxRow || lastCol > 16383)
                {
                    if (!wrapSheets || lastCol > 16383)
                        throw new InvalidOperationException("The DataTable contains too many rows or columns to fit on the worksheet.");
                    // For example, with the 64K flag, headers, first row 0 and 70000 DataRows,
                    // `lastRow` is 70000. That gives 4465 overflow rows, and 65535 data rows stay
                    // on this sheet (rows 1..65535).
                    overflowRows = lastRow - maxRow;
                    lastRow = maxRow;
                    numRows -= overflowRows;
                }

                // When the range is narrower than the table, the extra DataColumns are left out.
                if (firstCol + numCols - 1 > lastCol)
                    numCols = lastCol - firstCol + 1;

                GetWorkbookSet().GetReferenceStyle();

                int rowIndex = 0;
                Worksheet sheet = worksheet;
                // The number appended to the next generated sheet name. It keeps increasing until
                // the name is not taken.
                int sheetNumber = 2;

                // Under InsertCells, only the three-row template is prepared (with headers),
                // because the row count changes afterwards. Otherwise the full block to be written
                // is prepared, as long as there is at least one row.
                if (insertCells)
                    sheet.PrepareRangeChange(true, false, true, true, SheetProtectionFlags.None, firstRow, firstCol, firstRow + headerRows + 1, firstCol + numCols - 1);
                else if (headerRows + numRows >= 1)
                    sheet.PrepareRangeChange(true, false, true, true, SheetProtectionFlags.None, firstRow, firstCol, firstRow + headerRows + numRows - 1, firstCol + numCols - 1);

                // Each pass fills one worksheet. The loop ends when no overflow remains.
                for (; ; )
                {
                    if (headerRows != 0)
                    {
                        for (int c = 0; c < numCols; c++)
                            sheet.SetString(firstRow, firstCol + c, columns[c].ColumnName);
                        // After the header is written, `firstRow` points at the first data row.
                        firstRow++;
                    }

                    if (insertCells)
                    {
                        // Resizes the two-row template to `numRows` rows. With 2 rows the template
                        // is left as it is. With 1 row, the first data row is deleted with an
                        // upward shift. With more rows, rows are inserted between the two template
                        // rows so that the second template row becomes the last data row.
                        switch (numRows)
                        {
                            default:
                                // Continuing the example of first row 10 with headers and 5 rows:
                                // `firstRow` is 11 and `lastRow` is 15, so rows 12..14 are
                                // inserted and the second template row moves to row 15.
                                sheet.InsertCells(firstRow + 1, firstCol, lastRow - 1, lastCol, InsertShiftDirection.Down);
                                int fillCol = firstCol + numCols - 1;
                                // When the range is wider than the table, the cells of the first
                                // data row, from the last table column to the range's right edge,
                                // are copied down into the inserted rows.
                                if (fillCol < lastCol)
                                {
                                    sheet.ckd.BeginCopy();
                                    try
                                    {
                                        // The change kind is required by reference here but is not
                                        // used after the copy.
                                        RangeChangeKind changeKind = RangeChangeKind.뽔;
                                        sheet.CopyRange(sheet, firstRow, fillCol, firstRow, lastCol, firstRow + 1, fillCol, lastRow - 1, lastCol, false, false, false, true, true, false, false, PasteOperation.None, false, ref changeKind, false, true, true, false, false);
                                    }
                                    finally { sheet.ckd.EndCopy(); }
                                }
                                break;
                            case 2:
                                break;
                            case 0:
                                sheet.DeleteCells(firstRow, firstCol, lastRow, lastCol, DeleteShiftDirection.Up);
                                break;
                            case 1:
                                sheet.DeleteCells(firstRow, firstCol, firstRow, lastCol, DeleteShiftDirection.Up);
                                break;
                        }
                    }

                    for (int r = 0; r < numRows; r++)
                    {
                        // `rowIndex` continues across sheets, so each new sheet picks up at the
                        // first DataRow that was not yet written.
                        DataRow dataRow = rows[rowIndex++];
                        for (int c = 0; c < numCols; c++)
                        {
                            object value = dataRow[c];
                            // Normally each value is stored with its own type. Under AllText,
                            // non-null values are stored as their ToString text and null values
                            // clear the cell.
                            if (!allText)
                                sheet.SetValue(firstRow + r, firstCol + c, value, out bool _, this);
                            else if (value != null)
                                sheet.SetString(firstRow + r, firstCol + c, value.ToString());
                            else
                                sheet.ClearCell(firstRow + r, firstCol + c);
                        }
                    }
                    // Raised once per sheet, after that sheet's rows are written.
                    sheet.OnSheetChanged(SheetChangeKind.DataLoaded);

                    if (overflowRows == 0)
                        break;

                    // The overflow sheet is inserted directly after the sheet just filled, so a
                    // chain of overflow sheets keeps its order.
                    sheet = (Worksheet)sheet.ckd.Worksheets.AddAfter(sheet);
                    EscapedNameBuffer sheetName;
                    do
                    {
                        sheetName = sheet.ckd.workbookSet.addressBuffer;
                        // The candidate name is built in the workbook set's shared address buffer,
                        // starting from the original worksheet's `formatKey` and followed by " ("
                        // and `sheetNumber` and ")". The loop repeats with the next number while
                        // FindSheetByName finds an existing sheet with that name.
                        sheetName.SetText(ref worksheet.formatKey);
                        sheetName.식(" (");
                        sheetName.AppendInteger(sheetNumber++);
                        sheetName.삾(')');
                    } while (sheet.ckd.FindSheetByName(sheetName) != null);

                    sheet.Name = sheetName.ToString();

                    // Overflow sheets get a header row unless WrapNoColumnHeaders is set. This is
                    // independent of NoColumnHeaders on the first sheet.
                    headerRows = ((flags & SpreadsheetGear.Data.SetDataFlags.WrapNoColumnHeaders) == 0) ? 1 : 0;
                    firstRow = 0;
                    numRows = overflowRows;
                    overflowRows = 0;
                    // The overflow is measured again for the new sheet. Continuing the example,
                    // the 4465 remaining rows with a header end at row 4465, which fits, so the
                    // loop stops after this sheet.
                    lastRow = firstRow + numRows - 1 + headerRows;
                    if (lastRow > maxRow)
                    {
                        overflowRows = lastRow - maxRow;
                        lastRow = maxRow;
                        numRows -= overflowRows;
                    }
                }
            }

            public void CopyRight()
            {
                FillRight();
            }

            /// <summary>
            /// Deletes whole rows or whole columns. If the range covers complete rows (spans all
            /// columns), rows are removed with an upward shift. Both delete permissions are
            /// required when the whole sheet is covered. If the range covers only complete columns,
            /// columns are removed with a left shift.
            /// </summary>
            public void Delete()
            {
                if (area.SpansAllColumns)
                    DeleteCore(DeleteShiftDirection.Up, area.SpansAllRows ? SheetProtectionFlags.AllowDeleteColumns | SheetProtectionFlags.AllowDeleteRows : SheetProtectionFlags.AllowDeleteRows);
                else if (area.SpansAllRows)
                    DeleteCore(DeleteShiftDirection.Left, SheetProtectionFlags.AllowDeleteColumns);
                else
                    throw new InvalidOperationException("IRange.Delete must be performed on entire rows, entire columns or an entire worksheet.");
            }

            /// <summary>
            /// Deletes cells with an explicit shift direction. A delete-rows or delete-columns
            /// permission is required only when the range actually covers entire rows or columns in
            /// that direction. Otherwise no protection flag is checked.
            /// </summary>
            public void Delete(DeleteShiftDirection shiftDirection)
            {
                SheetProtectionFlags prepareKind = SheetProtectionFlags.None;
                if (shiftDirection == DeleteShiftDirection.Left)
                {
                    if (area.SpansAllRows)
                        prepareKind = SheetProtectionFlags.AllowDeleteColumns;
                }
                else if (area.SpansAllColumns)
                    prepareKind = SheetProtectionFlags.AllowDeleteRows;

                DeleteCore(shiftDirection, prepareKind);
            }

            /// <summary>
            /// Shared tail of both Delete overloads. It checks access and that the range has a
            /// single area, checks protection with the chosen flag, removes the cells, and reports
            /// the change.
            /// </summary>
            private void DeleteCore(DeleteShiftDirection direction, SheetProtectionFlags prepareKind)
            {
                CheckAccess();
                EnsureSingleArea();
                worksheet.CheckProtection(prepareKind);
                DeleteCells(direction);
                OnChanged(RangeChangeKind.삾);
            }

            /// <summary>
            /// Reduces every area that spans all rows and/or all columns to the worksheet's used
            /// range in those dimensions. The used range is fetched only once, and only if such an
            /// area exists. Area 0 is also written back to `area`, and the areas array is updated
            /// when it exists. The method returns false if any clipped area turns out to be
            /// invalid, and that area is then left unchanged.
            /// </summary>
            internal bool ClipToUsedRange()
            {
                bool bIsWholeEntireColumnOrRow = true;
                CellRange usedRange = null;
                for (int i = 0; i < GetAreaCount(); i++)
                {
                    GridRect current = GetAreaRect(i);
                    if (current.SpansAllRows || current.SpansAllColumns)
                    {
                        if (usedRange == null)
                            usedRange = 関.뽔(worksheet.GetUsedRangeInternal());
                        // Only the dimensions that were whole are clipped. For example, columns
                        // B:C keep their columns and take the rows of the used range.
                        if (current.SpansAllRows)
                            current.SetRows(usedRange.area.MinRow, usedRange.area.MaxRow);
                        if (current.SpansAllColumns)
                            current.SetColumns(usedRange.area.MinColumn, usedRange.area.MaxColumn);
                        if (current.IsValid())
                        {
                            if (i == 0)
                                area = current;
                            if (GetAreas() != null)
                                GetAreas()[i] = current;
                        }
                        else
                            bIsWholeEntireColumnOrRow = false;
                    }
                }
                return (bIsWholeEntireColumnOrRow);
            }

            /// <summary>
            /// Inserts cells for each row block returned by GetRowBlocks. Each block spans all
            /// columns, from 0 to 16383. When `useDirection` is set, a Left delete direction maps
            /// to a Right insert and any other direction maps to Down. Without `useDirection`,
            /// whole-row ranges shift down and all other ranges shift right.
            /// </summary>
            private void InsertRowBlocks(ref BlockSet blocks, bool useDirection, DeleteShiftDirection direction)
            {
                List<GridRect> range_list = GetRowBlocks(ref blocks);
                int range_list_count = range_list.Count;
                InsertShiftDirection shiftDir;

                if (useDirection)
                    shiftDir = (direction == DeleteShiftDirection.Left) ? InsertShiftDirection.Right : InsertShiftDirection.Down;
                else if (area.SpansAllColumns)
                    shiftDir = InsertShiftDirection.Down;
                else
                    shiftDir = InsertShiftDirection.Right;

                for (int i = 0; i < range_list_count; i++)
                {
                    GridRect oArea = range_list[i];
                    worksheet.InsertCells(oArea.MinRow, oArea.MinColumn, oArea.MaxRow, oArea.MaxColumn, shiftDir);
                }
            }

            /// <summary>
            /// A delete can be done in one step when no autofilter is applied, or when the range
            /// covers entire columns. In the latter case, hidden rows do not split it.
            /// </summary>
            private bool IsSimpleDelete()
            {
                return worksheet.IsAutoFilterApplied() == false || area.SpansAllRows;
            }

            /// <summary>
            /// Collects the row blocks inside this range that PreviousVisibleRange reports,
            /// starting from the bottom row and working upward. Each block is widened to every
            /// column. Because the list runs bottom to top, deleting blocks in list order never
            /// shifts the rows of a block that has not been processed yet. If no block is reported,
            /// the whole row span of the range is returned as a single block.
            /// </summary>
            private List<GridRect> GetRowBlocks(ref BlockSet blocks)
            {
                List<GridRect> rangeList = new List<GridRect>();
                int lastRow = area.MaxRow;
                int firstRow = 0;
                while (worksheet.PreviousVisibleRange(ref blocks, lastRow, area.MinRow, ref firstRow, ref lastRow, false))
                {
                    rangeList.Add(new GridRect(firstRow, 0, lastRow, 16383));
                    // The next search ends just above the block just found.
                    lastRow = firstRow - 1;
                }
                if (rangeList.Count == 0)
                    rangeList.Add(new GridRect(area.MinRow, 0, area.MaxRow, 16383));
                return rangeList;
            }

            private void DeleteCells(DeleteShiftDirection direction)
            {
                int firstRow = area.MinRow;
                int firstCol = area.MinColumn;
                int lastRow = area.MaxRow;
                int lastCol = area.MaxColumn;
                // Records whether this range overlaps an existing autofilter before anything is
                // deleted. The autofilter is removed before the cells go away.
                bool hasAutoFilter = (worksheet.autoFilter != null && worksheet.autoFilter.Intersects(this));

                if (IsSimpleDelete())
                {
                    if (hasAutoFilter)
                        worksheet.RemoveAutoFilter(true);
                    PrepareDelete(firstRow, firstCol, lastRow, lastCol, direction);
                    worksheet.DeleteCells(firstRow, firstCol, lastRow, lastCol, direction);
                }
                else
                {
                    // On a filtered sheet, only the blocks PreviousVisibleRange reports are
                    // deleted. The visibility data passed in is the worksheet's `rowFlags`.
                    List<GridRect> range_list = GetRowBlocks(ref worksheet.rowFlags);
                    int count = range_list.Count;
                    // Every block is prepared before any is deleted, so preparation sees the sheet
                    // unchanged.
                    for (int i = 0; i < count; i++)
                        PrepareDelete(range_list[i].MinRow, range_list[i].MinColumn, range_list[i].MaxRow, range_list[i].MaxColumn, direction);

                    if (hasAutoFilter)
                        worksheet.RemoveAutoFilter(true);

                    for (int j = 0; j < count; j++)
                        worksheet.DeleteCells(range_list[j].MinRow, range_list[j].MinColumn, range_list[j].MaxRow, range_list[j].MaxColumn, direction);
                }
            }

            /// <summary>
            /// Checks the cells that a delete will remove or move. For a Left shift, when the `関.식`
            /// check on the row span fails, the cells to the right of the deleted ones, up to the
            /// last column 16383, are prepared as they will shift. For an Up shift, when the `関.쎒`
            /// check on the column span fails, the cells below, down to row 1048575, are prepared.
            /// The deleted rectangle itself is always prepared last.
            /// </summary>
            private void PrepareDelete(int firstRow, int firstCol, int lastRow, int lastCol, DeleteShiftDirection direction)
            {
                bool clearAll = true;
                switch (direction)
                {
                    case DeleteShiftDirection.Left:
                        if (!関.식(firstRow, lastRow))
                        {
                            clearAll = false;
                            worksheet.PrepareRangeChange(true, false, true, false, SheetProtectionFlags.None, firstRow, firstCol, lastRow, 16383);
                        }
                        break;
                    case DeleteShiftDirection.Up:
                        if (!関.쎒(firstCol, lastCol))
                        {
                            clearAll = false;
                            worksheet.PrepareRangeChange(true, false, true, false, SheetProtectionFlags.None, firstRow, firstCol, 1048575, lastCol);
                        }
                        break;
                    default:
                        // Only Left and Up are valid delete directions.
                        throw new ArgumentOutOfRangeException("Invalid DeleteShiftDirection");
                }
                // The first and third flags are passed as true only when neither the row check nor
                // the column check required a separate preparation of the shifted cells.
                worksheet.PrepareRangeChange(clearAll, false, clearAll, true, SheetProtectionFlags.None, firstRow, firstCol, lastRow, lastCol);
            }

            /// <summary>
            /// Limits the search rectangle `current` to the used range. When the two do not
            /// overlap, `current` collapses to its top-left cell, so only one cell is visited. When
            /// the new rectangle falls outside the area whose display formatting was applied, that
            /// formatting is undone and `preparedArea` moves to the new rectangle. The formatting
            /// is then applied again lazily, when a cell needs it.
            /// </summary>
            private void ClipSearchArea(ref GridRect usedRange, ref GridRect current, ref GridRect preparedArea, ref bool prepared)
            {
                if (current.Intersects(usedRange))
                    current.Intersect(usedRange);
                else
                    current.Max = current.Min;

                if (!preparedArea.Intersects(ref current))
                {
                    if (prepared)
                    {
                        worksheet.resetFormatting();
                        prepared = false;
                    }
                    preparedArea = current;
                }
            }

            /// <summary>
            /// Shared engine for Find and Replace. It visits the cells of every area in row or
            /// column order, forward or backward, starting after `after` and wrapping around. It
            /// stops when it returns to the first cell examined. With a null `replacement`, it
            /// stores the first matching cell in `foundRow`/`foundCol` and returns 1. Otherwise it
            /// rewrites each match and returns the number of replacements, where one cell can
            /// contribute several. It returns 0 when `what` is empty or no starting cell exists.
            /// </summary>
            internal int FindReplace(string what, string replacement, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive, ref int foundRow, ref int foundCol)
            {
                GridRect arrayArea = default(GridRect);

                꼖 workbook = worksheet.ckb;

                CalcEngine.CompilerState compiler = workbook.calcEngine.GetFrame();
                // Two result slots are taken from the calculation engine's frame: one holds the
                // search pattern and one builds the replacement text. Every exit path must pop
                // both, which the early returns and the finally block do.
                compiler.state.PushSlot();
                FormulaCore.FormulaResult pattern = compiler.state.ActiveSegment;
                compiler.state.PushSlot();
                FormulaCore.FormulaResult output = compiler.state.ActiveSegment;
                CellRange.AreaEnumerator areas = new CellRange.AreaEnumerator(this);
                // Wrap-around lets the enumerator continue from the last area back to the first,
                // and the reverse, so the whole range is covered from any start.
                areas.WrapAround = true;

                if (what == null || what.Length == 0)
                {
                    compiler.state.PopSlots(2);
                    return (0);
                }

                GridRect current = default(GridRect);
                int row = 0;
                int col = 0;
                bool prepared = false;
                bool advance = true;
                // A backward search starts from the end of the area list, and a forward search
                // from the start. If the enumerator finds no starting cell, nothing is searched.
                if (searchDirection == SearchDirection.Previous)
                {
                    areas.StartFromEnd();
                    if (!areas.NextBackward(ref current, after, ref row, ref col, ref advance, searchOrder))
                    {
                        compiler.state.PopSlots(2);
                        return (0);
                    }
                }
                else if (!areas.NextForward(ref current, after, ref row, ref col, ref advance, searchOrder))
                {
                    compiler.state.PopSlots(2);
                    return (0);
                }

                try
                {
                    int replaceCount = 0;
                    worksheet.RefreshUsedRanges();
                    // `preparedArea` starts as the unclipped area, so ClipSearchArea only changes
                    // it when the clipped rectangle no longer overlaps it.
                    GridRect preparedArea = current;
                    GridRect usedRange = worksheet.lastRange;
                    ClipSearchArea(ref usedRange, ref current, ref preparedArea, ref prepared);
                    // A start position outside the clipped area is pulled onto its edge. If that
                    // moves it in the direction of travel, `advance` is cleared so the edge cell
                    // itself is examined. For example, when searching Next with row 3 and MinRow
                    // 10, row 10 is checked first instead of row 11.
                    if (row < current.MinRow)
                    {
                        if (searchDirection == SearchDirection.Next)
                            advance = false;
                        row = current.MinRow;
                    }
                    else if (row > current.MaxRow)
                    {
                        if (searchDirection == SearchDirection.Previous)
                            advance = false;
                        row = current.MaxRow;
                    }

                    if (col < current.MinColumn)
                    {
                        if (searchDirection == SearchDirection.Next)
                            advance = false;
                        col = current.MinColumn;
                    }
                    else if (col > current.MaxColumn)
                    {
                        if (searchDirection == SearchDirection.Previous)
                            advance = false;
                        col = current.MaxColumn;
                    }

                    pattern.SetValue(what);
                    int startArea = 0;
                    int startRow = 0;
                    int startCol = 0;
                    bool started = false;

                    while (true)
                    {
                        // Steps to the next cell. ByRows moves along columns and wraps to the next
                        // or previous row. The other order moves along rows and wraps to the next
                        // or previous column. Running off the area moves to the next area, clipped
                        // to the used range.
                        if (advance)
                        {
                            if (searchOrder == SearchOrder.ByRows)
                            {
                                if (searchDirection == SearchDirection.Next)
                                {
                                    if (++col > current.MaxColumn)
                                    {
                                        if (++row > current.MaxRow)
                                        {
                                            areas.NextForward(ref current, null, ref row, ref col, ref advance, searchOrder);
                                            ClipSearchArea(ref usedRange, ref current, ref preparedArea, ref prepared);
                                            row = current.MinRow;
                                        }

                                        col = current.MinColumn;
                                    }
                                }
                                else if (--col < current.MinColumn)
                                {
                                    if (--row < current.MinRow)
                                    {
                                        areas.NextBackward(ref current, null, ref row, ref col, ref advance, searchOrder);
                                        ClipSearchArea(ref usedRange, ref current, ref preparedArea, ref prepared);
                                        row = current.MaxRow;
                                    }

                                    col = current.MaxColumn;
                                }
                            }
                            else if (searchDirection == SearchDirection.Next)
                            {
                                if (++row > current.MaxRow)
                                {
                                    if (++col > current.MaxColumn)
                                    {
                                        areas.NextForward(ref current, null, ref row, ref col, ref advance, searchOrder);
                                        ClipSearchArea(ref usedRange, ref current, ref preparedArea, ref prepared);
                                        col = current.MinColumn;
                                    }

                                    row = current.MinRow;
                                }
                            }
                            else if (--row < current.MinRow)
                            {
                                if (--col < current.MinColumn)
                                {
                                    areas.NextBackward(ref current, null, ref row, ref col, ref advance, searchOrder);
                                    ClipSearchArea(ref usedRange, ref current, ref preparedArea, ref prepared);
                                    col = current.MaxColumn;
                                }

                                row = current.MaxRow;
                            }
                        }

                        if (started)
                        {
                            // The loop ends when the same area, row and column come round again.
                            // The first cell examined is recorded only once, after the first step.
                            if (startRow == row && startCol == col && startArea == areas.GetAreaIndex())
                                break;
                        }
                        else
                        {
                            startArea = areas.GetAreaIndex();
                            startRow = row;
                            startCol = col;
                            started = true;
                        }

                        int searchFrom = 0;
                        int countBefore = replaceCount;
                        CellColumn column = ((CellTable)worksheet).GetColumn(col);
                        // Looks up the storage segment of the column that holds this row. It is
                        // used both for the cell kind and later to fetch the cell's formula. Empty
                        // cells are skipped without any text being formatted.
                        int segment = column.FindSegmentIndex(row);
                        CellColumn.CellKind kind = ((CellTable)worksheet).GetColumn(col).GetKind(row, segment);
                        if (kind != CellColumn.CellKind.Empty)
                        {
                            EscapedNameBuffer text = EscapedNameBuffer.SharedScratch;
                            bool firstPass = true;
                            bool isArray = false;
                            bool found = false;
                            while (true)
                            {
                                if (firstPass)
                                {
                                    // Formulas mode searches the cell's formula or entered text.
                                    // The other modes search the displayed text, which first needs
                                    // the area operation applied once for the current area.
                                    // `prepared` tracks this so it can be undone later.
                                    if (lookIn == FindLookIn.Formulas)
                                        worksheet.FormatCellText(row, col, false, out text);
                                    else
                                    {
                                        if (!prepared)
                                        {
                                            worksheet.ApplyAreaOperation(ref current, Worksheet.RuleComparer.AreaOperation.식); // guess: 식 = the conditional number formats, as GetRangeText
                                            prepared = true;
                                        }

                                        worksheet.TryGetDisplayText(row, col, Worksheet.DisplayMode.Display, out text);
                                    }
                                }

                                int matchEnd;
                                int matchStart = worksheet.cjn().FindMatch(ref text, searchFrom, out matchEnd, ref pattern.dnp, 0, caseSensitive, true);
                                // LookAt.Part accepts a match anywhere. The whole-cell mode
                                // requires the match to start at 0 and end exactly at the text
                                // length, which means `matchEnd` is exclusive.
                                bool matched = (lookAt == LookAt.Part) ? (matchStart >= 0) : (matchStart == 0 && matchEnd == text.CharCount());
                                if (!matched)
                                    break;

                                // In find mode the first match ends the search for this cell and
                                // returns it.
                                if (replacement == null)
                                {
                                    found = true;
                                    break;
                                }

                                if (firstPass)
                                {
                                    // An array or data-table formula is replaced only once, from
                                    // its top-left cell. The other cells of the block are skipped.
                                    if (kind == CellColumn.CellKind.Formula)
                                    {
                                        FormulaCore.Formula2 formula = column.Segments.Storage[segment].GetFormula(column, row);
                                        isArray = formula.IsArrayOrDataTable();
                                        if (isArray)
                                        {
                                            arrayArea = formula.GetRange();
                                            if (row != arrayArea.MinRow || col != arrayArea.MinColumn)
                                                break;
                                        }
                                    }

                                    // On a sheet with protected contents, locked cells are left
                                    // alone. For an array formula, the check covers every cell of
                                    // the array block.
                                    if (worksheet.GetProtectContents())
                                    {
                                        if (isArray ? worksheet.HasLockedCells(arrayArea.MinRow, arrayArea.MinColumn, arrayArea.MaxRow, arrayArea.MaxColumn) : worksheet.GetFormat(row, col).Locked())
                                            break;
                                    }
                                }

                                // A replacement that would make the text longer than 65535
                                // characters is not made. The edits already built for this cell
                                // are kept.
                                if (text.CharCount() - (matchEnd - matchStart) + replacement.Length > 65535)
                                    break;

                                // The new text is the part before the match, then `replacement`,
                                // then the rest after the match.
                                output.dnp.SetText(ref text, 0, matchStart);
                                output.dnp.식(replacement);
                                output.dnp.AppendText(ref text, matchEnd, text.CharCount() - matchEnd);
                                replaceCount++;
                                // When the match reaches the end of the text, there is nothing
                                // left to search in this cell.
                                if (matchEnd >= text.CharCount())
                                    break;

                                // The next search starts just past the inserted replacement in the
                                // new text. For example, in "abcabc", replacing "b" (1..2) with
                                // "XY" gives "aXYcabc" and a new start of 2 + (2 − 1) = 3, which
                                // skips the inserted text. The next match then turns it into
                                // "aXYcaXYc".
                                searchFrom = matchEnd + (replacement.Length - (matchEnd - matchStart));
                                workbook.addressBuffer.SetText(ref output.dnp);
                                text = workbook.addressBuffer;
                                firstPass = false;
                            }

                            if (found)
                            {
                                foundRow = row;
                                foundCol = col;
                                return (1);
                            }

                            // The cell is rewritten only if at least one replacement was made in
                            // it.
                            if (countBefore != replaceCount)
                            {
                                workbook.NotifyCellChanged(worksheet, row, col);
                                if (!isArray)
                                {
                                    // The rewritten text is entered as if typed, using the
                                    // workbook's reference style. If the text cannot be entered,
                                    // an ArgumentException naming the cell address is thrown.
                                    if (!worksheet.EnterText(row, col, output.dnp.ToString(), workbook.GetReferenceStyle(), out bool _, false))
                                    {
                                        string value = GetWorkbookSet().GetAddress(row, col);
                                        throw new ArgumentException("Invalid formula at " + value + ".");
                                    }

                                    worksheet.OnCellChanged(row, col, true);
                                }
                                else
                                {
                                    // An array formula is re-entered across its whole block, and
                                    // the whole block is reported as changed.
                                    if (!worksheet.EnterRangeValue(arrayArea.MinRow, arrayArea.MinColumn, arrayArea.MaxRow, arrayArea.MaxColumn, output.dnp.ToString()))
                                    {
                                        string value2 = GetWorkbookSet().GetAddress(row, col);
                                        throw new ArgumentException("Invalid array formula at " + value2 + ".");
                                    }

                                    worksheet.OnAreaChanged(arrayArea.MinRow, arrayArea.MinColumn, arrayArea.MaxRow, arrayArea.MaxColumn, true);
                                }
                            }
                        }

                        // After the first cell, every iteration steps before it examines a cell.
                        advance = true;
                    }

                    return (replaceCount);
                }
                finally
                {
                    // Undoes the display formatting that was applied for the last prepared area.
                    if (prepared)
                        worksheet.resetFormatting();
                    compiler.state.PopSlots(2); // the two slots pushed above (pattern, output)
                }
            }

            /// <summary>
            /// Returns a new single-cell range at the first match after `after`, or null if nothing
            /// matches.
            /// </summary>
            public IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive)
            {
                CheckAccess();
                int Address = 0;
                int Address2 = 0;

                if (FindReplace(what, null, after, lookIn, lookAt, searchOrder, searchDirection, caseSensitive, ref Address, ref Address2) != 0)
                    return new CellRange(worksheet, Address, Address2);

                return null;
            }

            /// <summary>
            /// Replaces text throughout the range. It always matches against formulas or entered
            /// text, moves forward, and starts from the range's beginning. A null `replacement` is
            /// turned into the empty string so that FindReplace runs in replace mode and deletes
            /// matches instead of only finding them.
            /// </summary>
            public int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive)
            {
                CheckAccess();
                int Address = 0;
                int Address2 = 0;

                if (replacement == null)
                    replacement = "";
                return FindReplace(what, replacement, null, FindLookIn.Formulas, lookAt, searchOrder, SearchDirection.Next, caseSensitive, ref Address, ref Address2);
            }

            internal double GetTopLeftNumber()
            {
                // If TryGetNumberAt leaves `Value` unset, the method returns 0.0.
                double Value = 0.0;
                ((CellTable)worksheet).GetColumn(area.MinColumn).TryGetNumberAt(area.MinRow, ref Value, false);
                return (Value);
            }

            internal bool IsTopLeftCellSet()
            {
                return (((CellTable)worksheet).GetColumn(area.MinColumn).IsOccupied(area.MinRow));
            }

            /// <summary>
            /// Builds the reference text for every area, joined by the locale's list separator,
            /// with row and column absoluteness as requested. When `relativeTo` is given, its
            /// top-left cell is used as the base. The text is built in the workbook's shared
            /// address buffer. Once the buffer nears 65535 characters, its contents move into a
            /// StringBuilder, so the result can be longer than one buffer.
            /// </summary>
            public string GetAddress(bool rowAbsolute, bool colAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo)
            {
                CheckAccess();

                꼖 workbook = worksheet.ckb;
                // A range whose worksheet has no workbook returns an error marker instead of an
                // address.
                if (workbook == null)
                    return ("#InvalidIRange!");

                EscapedNameBuffer buffer = workbook.addressBuffer;
                buffer.Resize(0);
                int baseRow = 0;
                int baseCol = 0;
                if (relativeTo != null)
                {
                    CellRange relative = 関.뽔(relativeTo, "relativeTo");
                    baseRow = relative.area.MinRow;
                    baseCol = relative.area.MinColumn;
                }

                int i = 0;
                StringBuilder stringBuilder = null;
                GridRect[] areas = GetAreas();
                // Pre-sizes the buffer for about three characters per area, capped at 65535.
                if (areas != null)
                    buffer.EnsureCapacity(Math.Min(areas.Length * 3, 65535));

                // The room kept free for the next area's text. The default is 31 characters. When
                // `external` is set, it becomes the length of the sheet name plus 31. For example,
                // an 8-character name gives 39, so the buffer is flushed at 65496 characters.
                int reserve = 31;
                while (true)
                {
                    if (external)
                    {
                        int oBufferLength = buffer.CharCount();
                        workbook.AppendSheetName(worksheet, true, ref buffer);
                        reserve = buffer.CharCount() - oBufferLength + 30 + 1;
                    }

                    // Area 0 is read from `area` and the other areas from the areas array. A range
                    // with a null array has one area and stops after it.
                    workbook.AppendAreaAddress((i == 0) ? area : areas[i], baseRow, baseCol, rowAbsolute, colAbsolute, rowAbsolute, colAbsolute, false, referenceStyle, ref buffer);
                    if (areas == null || ++i == areas.Length)
                        break;

                    buffer.삾(workbook.GetLocale().ListSeparator());
                    // Flushing before the buffer fills means no area's text is ever split across
                    // the buffer limit.
                    if (buffer.CharCount() >= 65535 - reserve)
                    {
                        if (stringBuilder == null)
                            stringBuilder = new StringBuilder();
                        buffer.AppendTo(stringBuilder);
                        buffer.Resize(0);
                    }
                    else
                        buffer.EnsureCapacity(buffer.CharCount() + reserve);
                }

                // The buffer is passed by reference through the append calls, so the current
                // instance is stored back in the workbook.
                workbook.addressBuffer = buffer;
                if (stringBuilder != null)
                {
                    buffer.AppendTo(stringBuilder);
                    return (stringBuilder.ToString());
                }

                return (buffer.ToString());
            }

            /// <summary>
            /// Returns one area as a range and throws IndexOutOfRangeException for an index outside
            /// 0..count − 1.
            /// </summary>
            public IRange GetArea(int index)
            {
                int count = GetAreaCount();
                if (index < 0 || index >= count)
                    throw new IndexOutOfRangeException();
                // A plain single-area range (no whole-row/column kind) returns itself rather than a
                // new instance.
                if (count == 1 && Kind == 0)
                    return this;
                return new CellRange(worksheet, GetAreaRect(index));
            }

            /// <summary>
            /// Returns a character-formatting accessor for part of a single cell's text. The span
            /// must start at 0 or later, have a positive length, and end by character 32767. A
            /// multi-cell range throws InvalidOperationException.
            /// </summary>
            public ICharacters GetCharacters(int start, int length)
            {
                if (start < 0 || length <= 0 || start + length > 32767)
                    throw new ArgumentException("Invalid character range");
                if (IsSingleCell)
                    return new CellRange.CellFormatAccess.CharacterRange(this, start, length);
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Builds one DataTable per area, in area order, with the same flags for each.
            /// </summary>
            public DataSet GetDataSet(SpreadsheetGear.Data.GetDataFlags flags)
            {
                CheckAccess();
                DataSet DataSet = new DataSet();
                for (int i = 0; i < GetAreaCount(); i++)
                    DataSet.Tables.Add(GetDataTable(i, flags));
                return DataSet;
            }

            /// <summary>
            /// Converts only the first area.
            /// </summary>
            public DataTable GetDataTable(SpreadsheetGear.Data.GetDataFlags flags)
            {
                CheckAccess();
                return GetDataTable(0, flags);
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return new CellRange.RangeEnumerator(this);
            }

            public bool GoalSeek(double goal, IRange changingCell)
            {
                // Runs a goal seek that targets this range, changing `changingCell`, with default
                // options.
                return new GoalSeeker(this, goal, changingCell, new GoalSeeker.GoalSeekOptions()).Run();
            }

            /// <summary>
            /// Groups the range by raising its outline level by one.
            /// </summary>
            public void Group()
            {
                CheckAccess();
                ChangeOutlineLevel(1);
            }

            /// <summary>
            /// Inserts whole columns when the range covers complete columns only, or whole rows
            /// when it covers complete rows only. A range covering the whole sheet, or neither,
            /// throws.
            /// </summary>
            public void Insert()
            {
                if (area.SpansAllRows)
                {
                    if (area.SpansAllColumns == false)
                    {
                        InsertCore(InsertShiftDirection.Right, SheetProtectionFlags.AllowInsertColumns);
                        return;
                    }
                }
                else if (area.SpansAllColumns)
                {
                    InsertCore(InsertShiftDirection.Down, SheetProtectionFlags.AllowInsertRows);
                    return;
                }
                throw new InvalidOperationException("IRange.Insert must be performed on entire rows or entire columns.");
            }

            private void ThrowFilteredRows()
            {
                throw new InvalidOperationException("Unable to perform operation on filtered rows.");
            }

            /// <summary>
            /// Inserts with an explicit shift direction. The insert-columns or insert-rows
            /// permission is required only when the range covers entire columns or rows in that
            /// direction.
            /// </summary>
            public void Insert(InsertShiftDirection shiftDirection)
            {
                SheetProtectionFlags prepareKind = SheetProtectionFlags.None;
                if (shiftDirection == InsertShiftDirection.Right)
                {
                    if (area.SpansAllRows)
                        prepareKind = SheetProtectionFlags.AllowInsertColumns;
                }
                else if (area.SpansAllColumns)
                    prepareKind = SheetProtectionFlags.AllowInsertRows;

                InsertCore(shiftDirection, prepareKind);
            }

            /// <summary>
            /// Shared body of both Insert overloads. It temporarily widens `area` to the sheet edge
            /// so the cells that will shift can be prepared, and it checks that the cells which
            /// would be pushed past the edge are empty. Then it inserts and reports the change. The
            /// finally block restores `area`, so the object keeps its original extent even after
            /// the filtered-row shrink below or an exception.
            /// </summary>
            private void InsertCore(InsertShiftDirection direction, SheetProtectionFlags prepareKind)
            {
                CheckAccess();
                EnsureSingleArea();
                worksheet.CheckProtection(prepareKind);
                bool fits;
                GridRect range = area;
                try
                {
                    switch (direction)
                    {
                        default:
                            throw new ArgumentOutOfRangeException("Invalid InsertShiftDirection");
                        case InsertShiftDirection.Right:
                            // On a filtered sheet, shifting right is allowed only for whole
                            // columns. Other ranges throw.
                            if (worksheet.autoFilterApplied && !area.SpansAllRows)
                                ThrowFilteredRows();
                            area.MaxColumn = 16383;
                            PrepareChange(true, false, true, false, prepareKind);
                            area.MaxColumn = range.MaxColumn;
                            // The last ColumnCount columns must be empty. For example, inserting 3
                            // columns requires columns 16381..16383 to be empty in the affected
                            // rows.
                            fits = worksheet.IsRangeEmpty(area.MinRow, 16384 - area.ColumnCount, area.MaxRow, 16383);
                            break;
                        case InsertShiftDirection.Down:
                            if (worksheet.autoFilterApplied)
                            {
                                // On a filtered sheet, only whole rows can be inserted downward.
                                if (!area.SpansAllColumns)
                                    ThrowFilteredRows();
                                // On a filtered sheet the insert covers as many rows as the
                                // span has visible ones (the V0 copies' row count; V1
                                // CountVisibleRows, guess).
                                int visibleRows = worksheet.CountVisibleRows(area.MinRow, area.MaxRow);
                                if (visibleRows > 0)
                                    area.MaxRow = area.MinRow + visibleRows - 1;
                            }
                            int lastRow = area.MaxRow;
                            area.MaxRow = 1048575;
                            PrepareChange(true, false, true, false, prepareKind);
                            area.MaxRow = lastRow;
                            // The same check for rows. Inserting 2 rows requires rows
                            // 1048574..1048575 to be empty in the affected columns.
                            fits = worksheet.IsRangeEmpty(1048576 - area.RowCount, area.MinColumn, 1048575, area.MaxColumn);
                            break;
                    }
                    if (!fits)
                        throw new InvalidOperationException("Insert would force values beyond worksheet bounds.");
                    worksheet.InsertCells(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, direction);
                    // Reported before the finally block restores `area`, so any filtered-row
                    // shrink is still in effect when this runs.
                    OnChanged(RangeChangeKind.식);
                }
                finally
                {
                    area = range;
                }
            }
        }
    }
