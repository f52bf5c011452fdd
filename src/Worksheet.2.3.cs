internal partial class Worksheet : SheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, IWorksheetCore, SpreadsheetGear.ITab, ISheetCollectionItem<Worksheet> {
    internal partial struct SortItem {
        internal partial class SortComparer : System.Collections.Generic.IComparer<Worksheet.SortItem> {
            /// <summary>
            /// Compares two sort items key by key, using each item's source index as its offset
            /// into the sorted range. The first key that tells the two apart decides the result. A
            /// key whose cells are equal, or both empty, passes control to the next key. If every
            /// key ties, the earlier source index comes first, so equal items keep their order.
            /// </summary>
            int System.Collections.Generic.IComparer<Worksheet.SortItem>.Compare(Worksheet.SortItem left, Worksheet.SortItem right) {
                int leftIndex = left.GetSourceIndex();
                int rightIndex = right.GetSourceIndex();
                // 桡 holds the keys stored by the constructor, which puts in a single key at offset
                // 0 when the caller passed none.
                SpreadsheetGear.SortKey[] keys = 桡;
                CellColumn leftColumn, rightColumn;
                Worksheet sheet = 栌;
                CalcContext context = sheet.GetCalcContext();
                CellColumn.Cursor leftCursor = default(CellColumn.Cursor);
                CellColumn.Cursor rightCursor = default(CellColumn.Cursor);
                // Scratch buffers are fetched lazily, only when a comparison needs text or general
                // values, so number and logical comparisons allocate nothing.
                Worksheet.SortItem.SortComparer.CompareScratch scratch = null;
                for (int i = 0; i < keys.Length; i++) {
                    SpreadsheetGear.SortKey key = keys[i];
                    int keyOffset = key.Key;
                    // With Rows orientation each item is a row and the key is a column offset, so
                    // both cursors sit in the same column. With Columns orientation each item is a
                    // column and the key is a row offset, so each side gets its own column.
                    if (栿 == SpreadsheetGear.SortOrientation.Rows) {
                        leftColumn = rightColumn = sheet.GetColumn(栝.FirstColumn() + keyOffset);
                        leftCursor.Seek(leftColumn, 栝.FirstRow() + leftIndex);
                        // The right cursor is positioned in the same column as the left one, with
                        // the left cursor passed in.
                        rightCursor.SeekFrom(leftColumn, ref leftCursor, 栝.FirstRow() + rightIndex);
                    } else {
                        leftCursor.Seek(leftColumn = sheet.GetColumn(栝.FirstColumn() + leftIndex), 栝.FirstRow() + keyOffset);
                        rightCursor.Seek(rightColumn = sheet.GetColumn(栝.FirstColumn() + rightIndex), 栝.FirstRow() + keyOffset);
                    }
                    // Empty cells are placed after non-empty ones whatever the key's sign: left
                    // filled and right empty returns -1, the reverse returns 1. Two empty cells
                    // fall through to the next key.
                    if (leftCursor.State != CellColumn.EntryState.Empty) {
                        if (rightCursor.State != CellColumn.EntryState.Empty) {
                            Worksheet.CellKind kind = leftColumn.GetKind(ref leftCursor);
                            int result;
                            // The fast paths below apply only when both cells have the same kind.
                            // Mixed kinds, and text under the default data option, go on to the
                            // general value comparison after the switch.
                            if (kind == rightColumn.GetKind(ref rightCursor)) {
                                switch (kind) {
                                case Worksheet.CellKind.Number:
                                case Worksheet.CellKind.Integer:
                                    double leftNumber = leftColumn.Storage.Blocks[leftCursor.Block].GetNumber(leftColumn, leftCursor.Position);
                                    double rightNumber = rightColumn.Storage.Blocks[rightCursor.Block].GetNumber(rightColumn, rightCursor.Position);
                                    // Numbers are compared with > in both directions. When neither
                                    // is greater (equal values, or a NaN on either side) the key
                                    // counts as a tie and the next key is tried.
                                    if (leftNumber > rightNumber) {
                                        return key.KeySign;
                                    }
                                    if (!(rightNumber > leftNumber)) {
                                        continue;
                                    }
                                    return -key.KeySign;
                                case Worksheet.CellKind.Text:
                                case Worksheet.CellKind.RichText:
                                    // Text is compared directly only for a non-default data
                                    // option. Under the default option it breaks to the general
                                    // path, where text that looks numeric is first converted to a
                                    // number.
                                    if (key.DataOption != default(SpreadsheetGear.SortDataOption)) {
                                        if (scratch == null) {
                                            scratch = GetScratch();
                                        }
                                        TextValue leftText = leftColumn.Storage.Blocks[leftCursor.Block].GetText(leftColumn, leftCursor.Position, ref scratch.TextA, false);
                                        TextValue rightText = rightColumn.Storage.Blocks[rightCursor.Block].GetText(rightColumn, rightCursor.Position, ref scratch.TextB, false);
                                        // 桐 is the caseSensitive flag stored by the constructor.
                                        // It selects case-sensitive or case-insensitive comparison
                                        // through the sheet's text comparer.
                                        int textResult = 桐 ? sheet.GetTextComparer().CompareWithCase(ref leftText, ref rightText) : sheet.GetTextComparer().CompareIgnoringCase(ref leftText, ref rightText);
                                        if (textResult == 0) {
                                            continue;
                                        }
                                        return textResult * key.KeySign;
                                    }
                                    break;
                                case Worksheet.CellKind.Logical:
                                    bool leftLogical = leftColumn.Storage.Blocks[leftCursor.Block].GetLogical(leftColumn, leftCursor.Position);
                                    bool rightLogical = rightColumn.Storage.Blocks[rightCursor.Block].GetLogical(rightColumn, rightCursor.Position);
                                    if (leftLogical == rightLogical) {
                                        continue;
                                    }
                                    // False sorts before true when KeySign is positive. For
                                    // example, left false and right true returns -KeySign.
                                    if (!leftLogical) {
                                        return -key.KeySign;
                                    }
                                    return key.KeySign;
                                }
                            }
                            if (scratch == null) {
                                scratch = GetScratch();
                            }
                            // General path: both cells are loaded into the reusable scratch
                            // values, so the comparison can work across kinds.
                            leftColumn.Storage.Blocks[leftCursor.Block].GetValue(leftColumn, leftCursor.Position, scratch.ValueA, false);
                            rightColumn.Storage.Blocks[rightCursor.Block].GetValue(rightColumn, rightCursor.Position, scratch.ValueB, false);
                            // Under the default data option, text is converted leniently to
                            // numbers, using the workbook's 1904 date setting. Text that converts
                            // then compares as a number, and text that doesn't stays text.
                            if (key.DataOption == default(SpreadsheetGear.SortDataOption)) {
                                if (scratch.ValueA.IsText()) {
                                    scratch.ValueA.ConvertTextToNumber(sheet.GetTextComparer(), sheet.Book.Date1904, Calc.Value.ConversionMode.Lenient, -1);
                                }
                                if (scratch.ValueB.IsText()) {
                                    scratch.ValueB.ConvertTextToNumber(sheet.GetTextComparer(), sheet.Book.Date1904, Calc.Value.ConversionMode.Lenient, -1);
                                }
                            }
                            // Culture-aware CompareTo is used unless the sort is case sensitive
                            // and both values are still text. Only in that case is the
                            // case-sensitive text comparer used.
                            if (!桐 || !scratch.ValueA.IsText() || !scratch.ValueB.IsText()) {
                                result = scratch.ValueA.CompareTo(ref context.GetSettings().CompareInfo, scratch.ValueB);
                            } else {
                                result = sheet.GetTextComparer().CompareWithCase(ref scratch.ValueA.Text, ref scratch.ValueB.Text);
                            }
                            if (result != 0) {
                                return result * key.KeySign;
                            }
                        } else {
                            return -1;
                        }
                    } else if (rightCursor.State != CellColumn.EntryState.Empty) {
                        return 1;
                    }
                }
                // Tie breaker on the original offsets. Equal keys keep their source order, so the
                // comparer never reports two distinct items as equal.
                return leftIndex - rightIndex;
            }
            /// <summary>
            /// Captures everything Compare and Apply need: the sheet, the range clamped to the
            /// sheet, the orientation, the case flag and the keys. It also sizes the item array
            /// with one entry per row or per column of the range.
            /// </summary>
            internal SortComparer(Worksheet sheet, CellRange range, SpreadsheetGear.SortOrientation orientation, bool caseSensitive, SpreadsheetGear.SortKey[] keys) {
                栌 = sheet;
                // The range is clamped before it is stored, so the item count and every offset
                // computed later stay inside the sheet.
                sheet.ClampRange(ref range);
                栝 = range;
                栿 = orientation;
                桐 = caseSensitive;
                // A null or empty key array is replaced by one ascending key at offset 0, the
                // first column or first row of the range.
                if (keys == null || keys.Length == 0) {
                    keys = new SpreadsheetGear.SortKey[]{new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.Normal)};
                }
                桡 = keys;
                // Each thread gets its own CompareScratch instance, created on first use.
                clz = new System.Threading.ThreadLocal<Worksheet.SortItem.SortComparer.CompareScratch>(() => new Worksheet.SortItem.SortComparer.CompareScratch());
                // One item per row for Rows orientation, one per column otherwise. Apply fills in
                // their source indexes before sorting.
                栮 = new Worksheet.SortItem[orientation == SpreadsheetGear.SortOrientation.Rows ? 栝.RowCount() : 栝.ColumnCount()];
            }
            /// <summary>
            /// Combines other into format. When the two are already the same, it returns null and
            /// leaves format untouched. Otherwise it builds an edited copy, interns it, adds one
            /// reference and writes it back through format. It returns that merged format so the
            /// caller can release the extra reference once the format has been stored.
            /// </summary>
            private CellFormat MergeFormat(ref CellFormat format, CellFormat other) {
                if (format.SameAs(other)) {
                    return null;
                }
                WorkbookCore book = format.GetBook();
                CellFormat editable = book.GetFormatPool().CreateEditable(format);
                editable.Merge(other);
                CellFormat merged = book.GetFormatPool().Intern(editable);
                merged.AddRef();
                format = merged;
                return merged;
            }
            /// <summary>
            /// Sorts the items and then rearranges the sheet to match. Comments and anchored items
            /// that sit on a single row (or column) follow their cells. It returns whether any cell
            /// content moved, and sets commentsMoved when a comment was relocated. After sorting,
            /// items[i].SourceIndex is the original offset whose contents must end up at offset i.
            /// </summary>
            internal bool Apply(ref bool commentsMoved) {
                Worksheet.SortItem[] items = 栮;
                System.Collections.Generic.Dictionary<CellRef, CellComment> comments;
                object[] anchoredByIndex;
                CellColumn.Entry[] entries;
                CellFormat[] savedFormats;
                bool formatsPrepared, cellsMoved;
                // With no hidden rows, or when sorting columns, every item takes part in the sort
                // with its own offset as source index.
                if (!栌.HasHiddenRows() || 栿 != SpreadsheetGear.SortOrientation.Rows) {
                    for (int i = 0; i < items.Length; i++) {
                        items[i].SourceIndex = i;
                    }
                    SortUtil.Sort<Worksheet.SortItem>(items, 0, items.Length, this, true);
                } else {
                    // Row sort with hidden rows: only the offsets of visible rows are packed into
                    // the front of the array and sorted. Hidden rows stay where they are.
                    int visibleCount = 0;
                    int visibleRow = 0;
                    int runEnd = 栝.FirstRow() - 1;
                    // NextVisibleRun supplies runs of visible rows from visibleRow to runEnd. The
                    // inner loop turns each row of a run into an offset from the range's first
                    // row.
                    while (栌.NextVisibleRun(runEnd + 1, 栝.LastRow(), ref visibleRow, ref runEnd, false)) {
                        while (visibleRow <= runEnd) {
                            items[visibleCount++].SourceIndex = visibleRow++ - 栝.FirstRow();
                        }
                    }
                    SortUtil.Sort<Worksheet.SortItem>(items, 0, visibleCount, this, true);
                    // Spreads the sorted visible items back over the visible positions, walking
                    // down from the end. Hidden positions map to themselves. Reads always come
                    // from index visibleCount, which is at or below the write position, so nothing
                    // is read after it has been overwritten. Example with five rows where offset 2
                    // is hidden, visible offsets 0, 1, 3, 4 sorted to [4,0,3,1]: the result is
                    // [4,0,2,3,1].
                    int position = 栮.Length;
                    while (position != 0) {
                        position--;
                        if (栌.IsRowHidden(栝.FirstRow() + position)) {
                            栮[position].SourceIndex = position;
                        } else {
                            visibleCount--;
                            栮[position] = 栮[visibleCount];
                        }
                    }
                }
                // Comments in the range are collected into a dictionary keyed by their original
                // cell before anything moves, so later lookups use the pre-sort coordinates.
                comments = null;
                if (栌.cellComments != null) {
                    栌.cellComments.CollectInRange(ref 栝, ref comments, 栿 == SpreadsheetGear.SortOrientation.Rows);
                }
                anchoredByIndex = null;
                // Only anchored items that lie wholly in the range and span exactly one row (or
                // one column for a column sort) are recorded, keyed by their offset. Anything
                // wider stays where it is.
                for (int i = 0; i < 栌.anchoredItems.GetCount(); i++) {
                    AnchoredItem item = 栌.anchoredItems.GetAt(i);
                    CellRange itemRange = item.GetRange();
                    if (!栝.Contains(itemRange)) {
                        continue;
                    }
                    int offset;
                    if (栿 == SpreadsheetGear.SortOrientation.Rows) {
                        if (itemRange.RowCount() != 1) {
                            continue;
                        }
                        offset = itemRange.FirstRow() - 栝.FirstRow();
                    } else {
                        if (itemRange.ColumnCount() != 1) {
                            continue;
                        }
                        offset = itemRange.FirstColumn() - 栝.FirstColumn();
                    }
                    // One item at an offset is stored directly. A second item at the same offset
                    // turns the slot into a SmallList holding both, so a list is allocated only
                    // where items share an offset.
                    if (anchoredByIndex == null) {
                        anchoredByIndex = new object[栮.Length];
                    }
                    object existing = anchoredByIndex[offset];
                    if (existing == null) {
                        anchoredByIndex[offset] = item;
                        continue;
                    }
                    SmallList<AnchoredItem> list;
                    if (existing is AnchoredItem) {
                        anchoredByIndex[offset] = list = new SmallList<AnchoredItem>(2);
                        list.Add((AnchoredItem)existing);
                    } else {
                        list = (SmallList<AnchoredItem>)existing;
                    }
                    list.Add(item);
                }
                entries = null;
                savedFormats = null;
                formatsPrepared = false;
                cellsMoved = false;
                // Applies the permutation cycle by cycle. Every slot that is filled gets its
                // source index set to itself, so later starts inside an already finished cycle are
                // skipped. Example with sources [2,0,1]: row 0 is saved, row 2 moves to 0, row 1
                // moves to 2, and the saved row 0 goes into row 1.
                for (int start = 0; start < items.Length; start++) {
                    if (items[start].GetSourceIndex() != start) {
                        Worksheet sheet = 栌;
                        int firstRow = 栝.FirstRow();
                        int firstColumn = 栝.FirstColumn();
                        if (栿 == SpreadsheetGear.SortOrientation.Rows) {
                            int columnCount = 栝.ColumnCount();
                            int startRow, slot, targetRow, source;
                            // Formats are reordered once, at the first out-of-place row, for every
                            // row from there to the end of the range. This has to happen before
                            // any cell moves, because it reads each source row's format at its
                            // original position.
                            if (!formatsPrepared) {
                                bool refreshRows = false;
                                for (int c = 0; c < columnCount; c++) {
                                    int columnIndex = firstColumn + c;
                                    bool pastData = true;
                                    if (columnIndex < sheet.columnFormats.Length) {
                                        pastData = false;
                                        int runStart, runEnd;
                                        CellFormat format;
                                        // If the format run at the first moved row reaches the
                                        // range's last row and no row style is set in that span,
                                        // all of those rows share one format and need no
                                        // rebuilding.
                                        sheet.columnFormats[columnIndex].GetRun(firstRow + start, out runStart, out runEnd, out format);
                                        if (runEnd < 栝.LastRow() || !sheet.rowStyles.NoneSet(firstRow + start, 栝.LastRow())) {
                                            FormatRunBuilder builder;
                                            builder = default(FormatRunBuilder);
                                            builder.Init(sheet.Book.GetFormatPool(), sheet.columnFormats[columnIndex].GetLength(), 1048575);
                                            // Rebuilds the column's formats row by row. Each
                                            // target row takes its source row's format merged with
                                            // the target's current one. A null is stored when the
                                            // result is the same object as the row style, or the
                                            // column style when there is no row style.
                                            for (int formatRow = firstRow + start; formatRow <= 栝.LastRow(); formatRow++) {
                                                format = sheet.GetCellFormat(firstRow + items[formatRow - firstRow].GetSourceIndex(), columnIndex);
                                                CellFormat currentFormat = sheet.GetCellFormat(formatRow, columnIndex);
                                                CellFormat merged = MergeFormat(ref format, currentFormat);
                                                CellFormat defaultFormat = sheet.rowStyles.Get(formatRow);
                                                if (defaultFormat == null) {
                                                    defaultFormat = sheet.columnStyles.Get(columnIndex);
                                                }
                                                builder.Set(formatRow, !object.ReferenceEquals(format, defaultFormat) ? format : null);
                                                if (merged != null) {
                                                    merged.Release();
                                                }
                                            }
                                            // The rebuilt runs replace the column's formats from
                                            // the first moved row to the last row of the range.
                                            sheet.columnFormats[columnIndex].ApplyRuns(ref builder, firstRow + start, 栝.LastRow(), firstRow + start, 栝.LastRow());
                                            refreshRows = true;
                                            builder.Release();
                                        } else if (format != null && format.AffectsNeighbors()) {
                                            refreshRows = true;
                                        }
                                    }
                                    if (columnIndex < sheet.ColumnInfoCount()) {
                                        pastData = false;
                                        sheet.columnData[columnIndex].ClearCache(firstRow + start, 栝.LastRow());
                                    }
                                    // Once a column index is past both the format array and the
                                    // column info count, every later column is too, so the loop
                                    // stops.
                                    if (pastData) {
                                        break;
                                    }
                                }
                                if (refreshRows) {
                                    sheet.RefreshRows(firstRow + start, 栝.LastRow());
                                }
                                formatsPrepared = true;
                            }
                            if (entries == null) {
                                entries = new CellColumn.Entry[columnCount];
                            }
                            // The cells of the cycle's first row are taken out of every column and
                            // held in entries, because that row is overwritten first and its
                            // contents go into the last slot of the cycle.
                            startRow = firstRow + start;
                            for (int c = 0; c < columnCount; c++) {
                                sheet.GetColumn(firstColumn + c).Extract(ref entries[c], startRow);
                            }
                            slot = start;
                            targetRow = startRow;
                            source = items[start].GetSourceIndex();
                            while (true) {
                                // Marks this slot as done, which lets the outer loop skip it.
                                items[slot].SetSourceIndex(slot);
                                int sourceRow = firstRow + source;
                                // Anchored items and comments are moved for the source offset,
                                // including on the closing step where source equals start. So the
                                // items of the saved row also reach their final row.
                                if (anchoredByIndex != null) {
                                    object anchored = anchoredByIndex[source];
                                    if (anchored != null) {
                                        AnchoredItem single = anchored as AnchoredItem;
                                        if (single != null) {
                                            single.MoveToRow(targetRow);
                                        } else {
                                            SmallList<AnchoredItem> anchoredList = (SmallList<AnchoredItem>)anchored;
                                            for (int k = 0; k < anchoredList.Count(); k++) {
                                                anchoredList.Get(k).MoveToRow(targetRow);
                                            }
                                        }
                                    }
                                }
                                if (comments != null) {
                                    for (int c = 0; c < columnCount; c++) {
                                        CellComment comment;
                                        if (comments.TryGetValue(new CellRef(sourceRow, firstColumn + c), out comment)) {
                                            if (comment.Visible) {
                                                ((ShapeImpl)comment.Shape).GetAnchor().OffsetRows(targetRow - comment.GetRow());
                                            }
                                            comment.SetRow(targetRow);
                                            commentsMoved = true;
                                        }
                                    }
                                }
                                // The cycle closes when the source is the starting offset, whose
                                // cells are already held in entries.
                                if (source == start) {
                                    break;
                                }
                                for (int c = 0; c < columnCount; c++) {
                                    CellColumn cellColumn = sheet.GetColumn(firstColumn + c);
                                    // Moves each column's cell from the source row to the target
                                    // row, and records whether any column reported a move.
                                    cellsMoved |= cellColumn.MoveCell(sourceRow, targetRow);
                                }
                                // The row just emptied becomes the next target, and its own source
                                // is read before that slot is marked done.
                                slot = source;
                                targetRow = sourceRow;
                                source = items[source].GetSourceIndex();
                            }
                            // The saved first row goes into the last target of the cycle. Formula
                            // entries are first moved to their new column and row, so the formula
                            // belongs to the place where it is inserted.
                            for (int c = 0; c < columnCount; c++) {
                                if (entries[c].State == CellColumn.EntryState.Formula) {
                                    entries[c].Formula.MoveTo(sheet.GetColumn(firstColumn + c), targetRow);
                                }
                                sheet.GetColumn(firstColumn + c).Insert(targetRow, ref entries[c], false, false, true);
                            }
                        } else {
                            // Column sort: each cycle step copies a whole column of the range, and
                            // its formats move with it. Buffers for one column's cells and formats
                            // are allocated once and reused for every cycle.
                            int rowCount = 栝.RowCount();
                            if (entries == null) {
                                entries = new CellColumn.Entry[rowCount];
                                savedFormats = new CellFormat[rowCount];
                            }
                            int startColumn = firstColumn + start;
                            if (startColumn < sheet.columnData.Length) {
                                // The start column's data is detached over the range's rows before
                                // its cells are extracted. The matching Attach is applied to the
                                // cycle's final target column.
                                sheet.columnData[startColumn].Detach(firstRow, 栝.LastRow());
                            }
                            int slot, targetColumn, source;
                            for (int r = 0; r < rowCount; r++) {
                                ((SheetBase)sheet).ExtractCell(ref entries[r], firstRow + r, startColumn);
                                CellFormat startFormat = sheet.GetCellFormat(firstRow + r, startColumn);
                                // Each saved format gets an extra reference so it stays valid
                                // while the columns are overwritten. That reference is released
                                // after the saved formats are written back.
                                startFormat.AddRef();
                                savedFormats[r] = startFormat;
                            }
                            slot = start;
                            targetColumn = startColumn;
                            source = items[start].GetSourceIndex();
                            while (true) {
                                items[slot].SetSourceIndex(slot);
                                int sourceColumn = firstColumn + source;
                                object anchored;
                                AnchoredItem single;
                                SmallList<AnchoredItem> anchoredList;
                                int k;
                                if (anchoredByIndex != null) {
                                    anchored = anchoredByIndex[source];
                                    if (anchored != null) {
                                        single = anchored as AnchoredItem;
                                        if (single != null) {
                                            // Anchored items recorded at the source offset move to
                                            // the target column, including on the closing step.
                                            single.MoveToColumn(targetColumn);
                                        } else {
                                            anchoredList = (SmallList<AnchoredItem>)anchored;
                                            for (k = 0; k < anchoredList.Count(); k++) {
                                                anchoredList.Get(k).MoveToColumn(targetColumn);
                                            }
                                        }
                                    }
                                }
                                int r;
                                CellComment comment;
                                if (comments != null) {
                                    for (r = 0; r < rowCount; r++) {
                                        if (comments.TryGetValue(new CellRef(firstRow + r, sourceColumn), out comment)) {
                                            // Visible comments shift their anchor by the column
                                            // distance. Each matched comment gets its column
                                            // updated and sets commentsMoved.
                                            if (comment.Visible) {
                                                ((ShapeImpl)comment.Shape).GetAnchor().OffsetColumns(targetColumn - comment.GetColumn());
                                            }
                                            comment.SetColumn(targetColumn);
                                            commentsMoved = true;
                                        }
                                    }
                                }
                                if (source == start) {
                                    break;
                                }
                                if (sourceColumn < sheet.columnData.Length) {
                                    sheet.columnData[sourceColumn].Detach(firstRow, 栝.LastRow());
                                }
                                CellColumn targetCells = sheet.GetColumns(targetColumn)[targetColumn];
                                // Copies the source column's cells over the target's rows within
                                // the range. The target is invalidated over those rows only when
                                // the copy reports a change.
                                if (targetCells.CopyCellsFrom(sheet.GetColumn(sourceColumn), firstRow, firstRow, rowCount, rowCount, false, true, (Calc.CopyContext)null, false, false, true)) {
                                    cellsMoved = true;
                                    targetCells.Invalidate(firstRow, 栝.LastRow());
                                }
                                // Each target cell takes the source's format merged with its
                                // current one. The merged format's extra reference is released
                                // after it has been set.
                                for (int f = 0; f < rowCount; f++) {
                                    CellFormat sourceFormat = sheet.GetCellFormat(firstRow + f, sourceColumn);
                                    CellFormat targetFormat = sheet.GetCellFormat(firstRow + f, targetColumn);
                                    CellFormat merged = MergeFormat(ref sourceFormat, targetFormat);
                                    sheet.SetCellFormat(firstRow + f, targetColumn, sourceFormat);
                                    if (merged != null) {
                                        merged.Release();
                                    }
                                }
                                slot = source;
                                targetColumn = sourceColumn;
                                source = items[source].GetSourceIndex();
                            }
                            // The saved first column goes into the final target. Reference
                            // counting balances out: if merging made a new format, savedFormat is
                            // that new format and both it and the original saved format are
                            // released. If not, savedFormat is the original and is released once.
                            for (int f = 0; f < rowCount; f++) {
                                sheet.PutCell(ref entries[f], firstRow + f, targetColumn, false, false, true);
                                CellFormat savedFormat = savedFormats[f];
                                CellFormat currentFormat = sheet.GetCellFormat(firstRow + f, targetColumn);
                                CellFormat merged = MergeFormat(ref savedFormat, currentFormat);
                                sheet.SetCellFormat(firstRow + f, targetColumn, savedFormat);
                                savedFormat.Release();
                                if (merged != null) {
                                    savedFormats[f].Release();
                                }
                            }
                            if (targetColumn < sheet.columnData.Length) {
                                sheet.columnData[targetColumn].Attach(firstRow, 栝.LastRow());
                            }
                        }
                    }
                }
                // True only when at least one cell move or copy reported a change. Moving only
                // comments or anchored items leaves it false.
                return cellsMoved;
            }
            /// <summary>
            /// Reusable buffers for the text and general-value comparison paths in Compare. The two
            /// A and B pairs hold the left and right cells.
            /// </summary>
            private class CompareScratch {
                internal TextValue TextA = TextValue.Empty;
                internal TextValue TextB = TextValue.Empty;
                internal Calc.MutableValue ValueA = new Calc.MutableValue();
                internal Calc.MutableValue ValueB = new Calc.MutableValue();
                public CompareScratch() {
                }
            }
        }
    }
    internal partial class WindowInfo : SpreadsheetGear.IWorksheetWindowInfo, SpreadsheetGear.IPanes {
        /// <summary>
        /// The pane whose selection is read and replaced by ActiveCell, RangeSelection and
        /// SetFrozen.
        /// </summary>
        internal Worksheet.WindowInfo.Pane activePane;
        /// <summary>
        /// Bit flags tested here for frozen state, frozen without an earlier split, and page break
        /// preview.
        /// </summary>
        internal Worksheet.WindowInfo.WindowFlags flags;
        internal int gridlineColor;
        internal ushort zoomNormal;
        /// <summary>
        /// Holds the column and row split counts and the top-left cell of the panes past the split.
        /// Zero counts mean no split.
        /// </summary>
        internal Worksheet.WindowInfo.SplitInfo split;
        private int topRow;
        private int leftColumn;
        private short tabRatio;
        internal ShapeRangeImpl shapeSelection;
        /// <summary>
        /// Zero and 100 are both treated as the default zoom and are not written out.
        /// </summary>
        internal ushort zoom;
        /// <summary>
        /// The workbook view index. It is written as workbookViewId and used to find the workbook
        /// window when deciding tabSelected.
        /// </summary>
        internal ushort index;
        internal int lowerTopRow;
        internal int rightLeftColumn;
        private Worksheet.WindowInfo.Pane[] panes;
        private Worksheet worksheet;
        /// <summary>
        /// Unchecked pane lookup by position, for internal callers. The public IPanes indexer adds
        /// the access and range checks.
        /// </summary>
        internal Worksheet.WindowInfo.Pane this[int paneIndex] {
            get {
                return GetPane(PaneIdAt(paneIndex));
            }
        }
        SpreadsheetGear.IPane SpreadsheetGear.IPanes.this[int paneIndex] {
            get {
                CheckAccess();
                // Valid positions run from 0 to Count - 1. Anything else throws
                // IndexOutOfRangeException.
                if (paneIndex >= 0 && paneIndex < Count) {
                    return GetPane(PaneIdAt(paneIndex));
                }
                throw new System.IndexOutOfRangeException();
            }
        }
        public SpreadsheetGear.IRange ActiveCell {
            get {
                return GetActiveCell();
            }
        }
        public int ActiveCellAreaIndex {
            get {
                return GetActiveCellAreaIndex();
            }
        }
        public SpreadsheetGear.IPane ActivePane {
            get {
                return activePane;
            }
        }
        public int Count {
            get {
                // One pane per side of each split. A column split alone gives 2, both splits give
                // 4, and none gives 1. Example: ColumnSplit 3 and RowSplit 0 give 2.
                return (split.ColumnSplit != 0 ? 2 : 1) * (split.RowSplit != 0 ? 2 : 1);
            }
        }
        public bool DisplayFormulas {
            get {
                return GetDisplayFormulas();
            }
            set {
                CheckAccess();
                // Each display setter in this group only writes and notifies when the value really
                // changes, so setting the current value raises no change notice.
                if (GetDisplayFormulas() != value) {
                    SetDisplayFormulas(value);
                    NotifyChanged(WindowChange.Display);
                }
            }
        }
        public bool DisplayGridlines {
            get {
                return GetDisplayGridlines();
            }
            set {
                CheckAccess();
                if (GetDisplayGridlines() != value) {
                    SetDisplayGridlines(value);
                    NotifyChanged(WindowChange.Gridlines);
                }
            }
        }
        public bool DisplayHeadings {
            get {
                return GetDisplayHeadings();
            }
            set {
                CheckAccess();
                if (GetDisplayHeadings() != value) {
                    SetDisplayHeadings(value);
                    NotifyChanged(WindowChange.Display);
                }
            }
        }
        public bool DisplayOutline {
            get {
                return GetDisplayOutline();
            }
            set {
                CheckAccess();
                if (GetDisplayOutline() != value) {
                    SetDisplayOutline(value);
                    NotifyChanged(WindowChange.Display);
                }
            }
        }
        public bool DisplayRightToLeft {
            get {
                return GetDisplayRightToLeft();
            }
        }
        public bool DisplayZeros {
            get {
                return GetDisplayZeros();
            }
            set {
                CheckAccess();
                if (GetDisplayZeros() != value) {
                    SetDisplayZeros(value);
                    NotifyChanged(WindowChange.Display);
                }
            }
        }
        public bool FreezePanes {
            get {
                return IsFrozen();
            }
            set {
                CheckAccess();
                // Freezing uses the active cell as the freeze point. Rows above it and columns to
                // its left become frozen, counted from the visible top-left cell in SetFrozen.
                SpreadsheetGear.IRange cell = ActiveCell;
                SetFrozen(cell.Row, cell.Column, value);
            }
        }
        /// <summary>
        /// Attributes are read before children, each through a callback on a fresh read state that
        /// points back to this window.
        /// </summary>
        internal void ReadSheetView(XmlPartReader reader) {
            Worksheet.WindowInfo.SheetViewReadState state = new Worksheet.WindowInfo.SheetViewReadState();
            state.Reader = reader;
            state.Window = this;
            state.Reader.ReadAttributes(new XmlReadCallback(state.OnAttribute));
            state.Reader.ReadChildren(new XmlReadCallback(state.OnChild));
        }
        /// <summary>
        /// Writes one sheetView element. Attributes are emitted only when they differ from the
        /// default, so a plain view writes little more than workbookViewId. Chart sheets skip the
        /// cell display attributes and add zoomToFit. The pane and selection elements follow, in
        /// that order, inside the element.
        /// </summary>
        internal void WriteSheetView(XmlPartWriter writer, Worksheet sheet) {
            bool isChart = sheet.sheetType == SpreadsheetGear.SheetType.Chart;
            writer.WriteStartElement("sheetView");
            if (!isChart) {
                if (GetDisplayFormulas()) {
                    writer.WriteAttribute("showFormulas", true);
                }
                if (!GetDisplayGridlines()) {
                    writer.WriteAttribute("showGridLines", false);
                }
                if (!GetDisplayHeadings()) {
                    writer.WriteAttribute("showRowColHeaders", false);
                }
                if (!GetDisplayZeros()) {
                    writer.WriteAttribute("showZeros", false);
                }
                if (GetDisplayRightToLeft()) {
                    writer.WriteAttribute("rightToLeft", true);
                }
            }
            // The tab is marked selected when this sheet is the active sheet of the workbook
            // window with the same index.
            if (sheet.Book.GetWindow(Index).GetActiveSheetIndex() == sheet.Index) {
                writer.WriteAttribute("tabSelected", true);
            }
            if (!isChart) {
                if (!GetDisplayOutline()) {
                    writer.WriteAttribute("showOutlineSymbols", false);
                }
                // A custom gridline color writes defaultGridColor as false. colorId is written
                // only when the stored index isn't 64.
                if (!UsesDefaultGridColor()) {
                    writer.WriteAttribute("defaultGridColor", false);
                    if (gridlineColor != 64) {
                        writer.WriteAttribute("colorId", gridlineColor);
                    }
                }
                if ((flags & Worksheet.WindowInfo.WindowFlags.PageBreakPreview) != 0) {
                    writer.WriteStringAttribute("view", "pageBreakPreview");
                }
                // The OR of the two non-negative values is zero only when both are zero, so
                // topLeftCell is left out only for the first cell.
                if ((GetTopRow() | GetLeftColumn()) != 0) {
                    writer.WriteAttribute("topLeftCell", new CellRef(GetTopRow(), GetLeftColumn()));
                }
            }
            if (zoom != 100 && zoom != 0) {
                writer.WriteAttribute("zoomScale", (int)zoom);
            }
            writer.WriteAttribute("workbookViewId", Index);
            if (sheet.sheetType == SpreadsheetGear.SheetType.Chart) {
                writer.WriteAttribute("zoomToFit", true);
            }
            WritePane(writer, sheet);
            WriteSelections(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// TopLeft is the active pane unless the attribute callback reads one, and the result is
        /// applied once all attributes are read.
        /// </summary>
        internal void ReadPane(XmlPartReader reader) {
            Worksheet.WindowInfo.PaneReadState state = new Worksheet.WindowInfo.PaneReadState();
            state.Reader = reader;
            state.Window = this;
            state.ActivePane = Worksheet.WindowInfo.PaneId.TopLeft;
            state.Reader.ReadAttributes(new XmlReadCallback(state.OnAttribute));
            SetActivePane(state.ActivePane);
        }
        /// <summary>
        /// Writes a pane element only when a split exists. Flags map to the state attribute like
        /// this: Frozen alone gives frozenSplit, Frozen with FrozenNoSplit gives frozen, and any
        /// other combination writes no state, which readers take as a plain split.
        /// </summary>
        internal void WritePane(XmlPartWriter writer, Worksheet sheet) {
            if ((split.ColumnSplit | split.RowSplit) != 0) {
                writer.WriteStartElement("pane");
                writer.WriteAttribute("xSplit", split.ColumnSplit);
                writer.WriteAttribute("ySplit", split.RowSplit);
                writer.WriteAttribute("topLeftCell", new CellRef(split.GetTopRow(), split.GetLeftColumn()));
                if (activePane.GetId() != Worksheet.WindowInfo.PaneId.TopLeft) {
                    writer.WriteStringAttribute("activePane", PaneIdToString(activePane.GetId()));
                }
                Worksheet.WindowInfo.WindowFlags freezeState = flags & (Worksheet.WindowInfo.WindowFlags.Frozen | Worksheet.WindowInfo.WindowFlags.FrozenNoSplit);
                if (freezeState != Worksheet.WindowInfo.WindowFlags.Frozen) {
                    if (freezeState == (Worksheet.WindowInfo.WindowFlags.Frozen | Worksheet.WindowInfo.WindowFlags.FrozenNoSplit)) {
                        writer.WriteStringAttribute("state", "frozen");
                    }
                } else {
                    writer.WriteStringAttribute("state", "frozenSplit");
                }
                writer.WriteEndElement();
            }
        }
        internal static Worksheet.WindowInfo.PaneId ParsePaneId(string value, XmlPartReader reader) {
            switch (value) {
            case "bottomLeft":
                return Worksheet.WindowInfo.PaneId.BottomLeft;
            case "bottomRight":
                return Worksheet.WindowInfo.PaneId.BottomRight;
            case "topLeft":
                return Worksheet.WindowInfo.PaneId.TopLeft;
            case "topRight":
                return Worksheet.WindowInfo.PaneId.TopRight;
            default:
                // An unrecognised pane name is reported to the reader and treated as TopLeft, so
                // loading goes on.
                reader.ReportUnknownValue();
                return Worksheet.WindowInfo.PaneId.TopLeft;
            }
        }
        internal static string PaneIdToString(Worksheet.WindowInfo.PaneId paneId) {
            switch (paneId) {
            // TopLeft, and any value not listed below, is written as topLeft.
            default:
                return "topLeft";
            case Worksheet.WindowInfo.PaneId.BottomLeft:
                return "bottomLeft";
            case Worksheet.WindowInfo.PaneId.BottomRight:
                return "bottomRight";
            case Worksheet.WindowInfo.PaneId.TopRight:
                return "topRight";
            }
        }
        /// <summary>
        /// Reads one selection element into its pane and fills in missing parts. With no sqref the
        /// selection is the active cell, or cell (0,0) when that is missing too. With no active
        /// cell, the active cell is the selection itself when it is one cell, or else its top-left
        /// cell.
        /// </summary>
        internal void ReadSelection(XmlPartReader reader, Worksheet sheet) {
            Worksheet.WindowInfo.SelectionReadState state = new Worksheet.WindowInfo.SelectionReadState();
            state.Reader = reader;
            state.Sheet = sheet;
            state.Pane = Worksheet.WindowInfo.PaneId.TopLeft;
            state.ActiveCell = null;
            state.Selection = null;
            state.ActiveCellId = 0;
            state.Reader.ReadAttributes(new XmlReadCallback(state.OnAttribute));
            if (state.Selection == null) {
                state.Selection = state.ActiveCell;
                if (state.Selection == null) {
                    state.Selection = new Worksheet.RangeImpl(state.Sheet, 0, 0);
                }
            }
            if (state.ActiveCell == null) {
                state.ActiveCell = state.Selection.IsSingleCell() ? state.Selection : new Worksheet.RangeImpl(state.Sheet, state.Selection.Row, state.Selection.Column);
            }
            GetPane(state.Pane).Select(state.ActiveCell, state.ActiveCellId, state.Selection, false);
        }
        internal void WriteSelections(XmlPartWriter writer) {
            for (int count = Count, i = 0; i < count; i++) {
                Worksheet.WindowInfo.PaneId paneId = PaneIdAt(i);
                Worksheet.WindowInfo.Pane pane = GetPane(paneId);
                Worksheet.RangeImpl selection = pane.GetSelection();
                int areaIndex = pane.GetActiveCellAreaIndex();
                // The top-left pane is skipped when its selection is the single cell (0,0), the
                // same defaults ReadSelection fills in. Every other pane is written.
                if (paneId != Worksheet.WindowInfo.PaneId.TopLeft || !selection.IsSingleCell() || selection.Row != 0 || selection.Column != 0) {
                    writer.WriteStartElement("selection");
                    if (paneId != Worksheet.WindowInfo.PaneId.TopLeft) {
                        writer.WriteStringAttribute("pane", PaneIdToString(paneId));
                    }
                    Worksheet.RangeImpl activeCell = pane.GetActiveCell();
                    writer.WriteAttribute("activeCell", new CellRef(activeCell.Row, activeCell.Column));
                    if (areaIndex != 0) {
                        writer.WriteAttribute("activeCellId", areaIndex);
                    }
                    // sqref is left out for the single-cell (0,0) selection, which ReadSelection
                    // would rebuild from the active cell or from its defaults.
                    if (!selection.IsSingleCell() || selection.Row != 0 || selection.Column != 0) {
                        writer.GetXmlWriter().WriteStartAttribute("sqref");
                        selection.WriteReferences(writer);
                        writer.GetXmlWriter().WriteEndAttribute();
                    }
                    writer.WriteEndElement();
                }
            }
        }
        /// <summary>
        /// Keeps the view aligned after rows are inserted. The lower pane's top row shifts down
        /// when it lies past the insertion point, capped at row index 1048575. A frozen row split
        /// grows when the insertion is at or above the last frozen row. Example: ScrollRow 0 and
        /// RowSplit 3 make the last frozen row 2; inserting 2 rows at row 1 gives RowSplit 5.
        /// </summary>
        internal void OnRowsInserted(int row, int count) {
            int lowerRow = GetLowerTopRow();
            if (lowerRow > row) {
                SetLowerTopRow(System.Math.Min(lowerRow + count, 1048575));
            }
            if (IsFrozen() && split.RowSplit != 0) {
                int scrollRow = ScrollRow;
                int lastFrozenRow = scrollRow + split.RowSplit - 1;
                if (lastFrozenRow >= row) {
                    // The last frozen row is capped at 1048574, so at least one row stays below
                    // the frozen area.
                    split.RowSplit = System.Math.Min(lastFrozenRow + count, 1048574) - scrollRow + 1;
                }
            }
        }
        /// <summary>
        /// After rows are deleted, the lower pane's top row moves up, but never above
        /// GetUnfrozenTopRow() + 1. A frozen split shrinks but keeps at least one row. Example:
        /// ScrollRow 0 and RowSplit 5, deleting 3 rows at row 1, gives RowSplit max(4-3, 0) + 1 =
        /// 2.
        /// </summary>
        internal void OnRowsDeleted(int row, int count) {
            int lowerRow = GetLowerTopRow();
            int newLowerRow = lowerRow;
            if (lowerRow > row) {
                SetLowerTopRow(newLowerRow = System.Math.Max(lowerRow - count, GetUnfrozenTopRow() + 1));
            }
            if (IsFrozen() && split.RowSplit != 0) {
                int scrollRow = ScrollRow;
                int lastFrozenRow = scrollRow + split.RowSplit - 1;
                if (lastFrozenRow >= row) {
                    split.RowSplit = System.Math.Max(lastFrozenRow - count, scrollRow) - scrollRow + 1;
                    lastFrozenRow = scrollRow + split.RowSplit - 1;
                }
                // If the lower top row was below the frozen area before and ends up inside it now,
                // it is moved to the first row after the frozen area.
                if (newLowerRow <= lastFrozenRow && lowerRow > lastFrozenRow) {
                    SetLowerTopRow(lastFrozenRow + 1);
                }
            }
        }
        /// <summary>
        /// Column version of OnRowsInserted. The right pane's left column is capped at 16383, and
        /// the last frozen column at 16382, so one column stays unfrozen. ScrollColumn returns
        /// GetLeftColumn(), so both terms of the split count use the same origin.
        /// </summary>
        internal void OnColumnsInserted(int column, int count) {
            int rightColumn = GetRightLeftColumn();
            if (rightColumn > column) {
                SetRightLeftColumn(System.Math.Min(rightColumn + count, 16383));
            }
            if (IsFrozen() && split.ColumnSplit != 0) {
                int lastFrozenColumn = ScrollColumn + split.ColumnSplit - 1;
                if (lastFrozenColumn >= column) {
                    split.ColumnSplit = System.Math.Min(lastFrozenColumn + count, 16382) - GetLeftColumn() + 1;
                }
            }
        }
        /// <summary>
        /// Column version of OnRowsDeleted. A frozen column split keeps at least one column, and
        /// the right pane's left column is pulled out of the frozen area if the deletion moved it
        /// there.
        /// </summary>
        internal void OnColumnsDeleted(int column, int count) {
            int rightColumn = GetRightLeftColumn();
            int newRightColumn = rightColumn;
            if (rightColumn > column) {
                SetRightLeftColumn(newRightColumn = System.Math.Max(rightColumn - count, UnfrozenLeftColumn + 1));
            }
            if (IsFrozen() && split.ColumnSplit != 0) {
                int scrollColumn = ScrollColumn;
                int lastFrozenColumn = scrollColumn + split.ColumnSplit - 1;
                if (lastFrozenColumn >= column) {
                    split.ColumnSplit = System.Math.Max(lastFrozenColumn - count, scrollColumn) - GetLeftColumn() + 1;
                    lastFrozenColumn = scrollColumn + split.ColumnSplit - 1;
                }
                if (newRightColumn <= lastFrozenColumn && rightColumn > lastFrozenColumn) {
                    SetRightLeftColumn(lastFrozenColumn + 1);
                }
            }
        }
        /// <summary>
        /// Does nothing when the frozen state already matches. Freezing turns a point, or an
        /// existing split, into frozen counts and moves the second panes past the frozen area.
        /// Every pane then gets the former active pane's selection. Unfreezing clears the split, or
        /// restores the earlier split counts when the freeze was made from a split. Both paths
        /// finish by rebuilding the panes and raising a Panes change.
        /// </summary>
        internal void SetFrozen(int row, int column, bool freeze) {
            if (IsFrozen() != freeze) {
                int columnSplit = 0;
                int rowSplit = 0;
                if (freeze) {
                    Worksheet.WindowInfo.Pane current = activePane;
                    if (split.ColumnSplit == 0 && split.RowSplit == 0) {
                        // With no split, the frozen counts are the distance from the visible
                        // top-left cell, at least 1 when non-zero. Example: top row 10 and freeze
                        // row 15 freeze 5 rows, while freeze row 5 freezes 1. If both counts are
                        // zero, one row and one column are frozen.
                        int frozenColumns = column;
                        int frozenRows = row;
                        if (frozenColumns != 0) {
                            frozenColumns = System.Math.Max(frozenColumns - GetLeftColumn(), 1);
                        }
                        if (frozenRows != 0) {
                            frozenRows = System.Math.Max(frozenRows - GetTopRow(), 1);
                        }
                        if (frozenColumns == 0 && frozenRows == 0) {
                            frozenColumns = frozenRows = 1;
                        }
                        split.ColumnSplit = frozenColumns;
                        split.RowSplit = frozenRows;
                        // Records that the freeze made its own split, so unfreezing removes the
                        // split entirely and does not turn it back into a plain split.
                        SetFrozenNoSplit(true);
                    } else {
                        // An existing split is turned into whole row and column counts, with a
                        // minimum of 1 on each side that was split.
                        if (split.ColumnSplit != 0) {
                            split.ColumnSplit = System.Math.Max(GetSplitColumnCount(), 1);
                        }
                        if (split.RowSplit != 0) {
                            split.RowSplit = System.Math.Max(GetSplitRowCount(), 1);
                        }
                    }
                    if (split.ColumnSplit != 0) {
                        // The right pane must start at or after the first unfrozen column, capped
                        // at 16383. It is moved only forward, never back.
                        int rightLeft = GetLeftColumn() + split.ColumnSplit;
                        if (rightLeft > 16383) {
                            rightLeft = 16383;
                        }
                        if (rightLeft > split.GetLeftColumn()) {
                            split.SetLeftColumn(rightLeft);
                        }
                    }
                    if (split.RowSplit != 0) {
                        int lowerTop = GetTopRow() + split.RowSplit;
                        if (lowerTop > 1048575) {
                            lowerTop = 1048575;
                        }
                        if (lowerTop > split.GetTopRow()) {
                            split.SetTopRow(lowerTop);
                        }
                    }
                    // Each pane that now exists takes the previous active pane's active cell, area
                    // index and selection.
                    for (int i = 0; i < Count; i++) {
                        Worksheet.WindowInfo.PaneId paneId = PaneIdAt(i);
                        GetPane(paneId);
                        GetPane(paneId).Select(current.GetActiveCell(), current.GetActiveCellAreaIndex(), current.GetSelection(), true);
                    }
                    SetFrozenFlag(true);
                } else {
                    // The counts are saved before the split is cleared, so RestoreColumnSplit and
                    // RestoreRowSplit can rebuild a plain split once the frozen flag is off.
                    columnSplit = split.ColumnSplit;
                    rowSplit = split.RowSplit;
                    if (IsFrozenNoSplit()) {
                        columnSplit = rowSplit = 0;
                        split.SetLeftColumn(0);
                        split.SetTopRow(0);
                        SetFrozenNoSplit(false);
                    }
                    split.ColumnSplit = 0;
                    split.RowSplit = 0;
                    split.SetTopRow(0);
                    split.SetLeftColumn(0);
                    SetFrozenFlag(false);
                    if (columnSplit != 0) {
                        RestoreColumnSplit(columnSplit);
                    }
                    if (rowSplit != 0) {
                        RestoreRowSplit(rowSplit);
                    }
                }
                UpdatePanes();
                NotifyChanged(WindowChange.Panes);
            }
        }
        public SpreadsheetGear.Color GridlineColor {
            get {
                CheckAccess();
                // When the default gridline color is in use, cmc is returned without looking up
                // the palette.
                if (UsesDefaultGridColor()) {
                    return cmc;
                }
                return worksheet.Book.GetPaletteColor(gridlineColor);
            }
            set {
                CheckAccess();
                int colorIndex = worksheet.Book.GetColorIndex(value);
                // A color that maps to the current palette index changes nothing, unless the
                // default color was in use. In that case the stored index becomes active.
                if (UsesDefaultGridColor() || colorIndex != gridlineColor) {
                    SetUsesDefaultGridColor(false);
                    gridlineColor = colorIndex;
                    NotifyChanged(WindowChange.Gridlines);
                }
            }
        }
        public int GridlineColorIndex {
            get {
                CheckAccess();
                if (UsesDefaultGridColor()) {
                    // -1 stands for the default gridline color, both in the getter and the setter.
                    // Other values are converted between user and palette indexes through
                    // ColorPalette.
                    return -1;
                }
                return ColorPalette.ToUserIndex(gridlineColor);
            }
            set {
                CheckAccess();
                if (value == -1) {
                    if (!UsesDefaultGridColor()) {
                        SetUsesDefaultGridColor(true);
                        NotifyChanged(WindowChange.Gridlines);
                        return;
                    }
                } else {
                    int colorIndex = ColorPalette.FromUserIndex(value);
                    if (UsesDefaultGridColor() || colorIndex != gridlineColor) {
                        SetUsesDefaultGridColor(false);
                        gridlineColor = colorIndex;
                        NotifyChanged(WindowChange.Gridlines);
                    }
                }
            }
        }
        public int Index {
            get {
                return index;
            }
        }
        public SpreadsheetGear.IPanes Panes {
            get {
                return this;
            }
        }
        public SpreadsheetGear.IRange RangeSelection {
            get {
                return GetRangeSelection();
            }
            set {
                CheckAccess();
                // The value must be a RangeImpl, because the cast throws for other IRange
                // implementations. The active cell becomes the range's top-left cell unless the
                // range is a single cell.
                Worksheet.RangeImpl range = (Worksheet.RangeImpl)value;
                int row = range.Row;
                int column = range.Column;
                Worksheet.RangeImpl activeCell = GetActiveCell();
                // Selection is replaced only when the active cell or the range differs, or when
                // shapes are currently selected.
                if (activeCell.Row != row || activeCell.Column != column || !GetRangeSelection().SameAs(range) || shapeSelection != null) {
                    activePane.Select(range.IsSingleCell() ? range : new Worksheet.RangeImpl(worksheet, row, column), 0, range, true);
                    NotifyChanged(WindowChange.Selection);
                }
            }
        }
        public SpreadsheetGear.Shapes.IShapeRange ShapeSelection {
            get {
                return shapeSelection;
            }
            set {
                CheckAccess();
                SetSelection(value, true);
            }
        }
        public int ScrollColumn {
            get {
                return GetLeftColumn();
            }
            set {
                CheckAccess();
                if (!CellLimits.IsValidColumn(value)) {
                    throw new System.ArgumentOutOfRangeException();
                }
                // Without a frozen column split this scrolls the main left column. With one, it
                // scrolls the right pane instead, with the value raised to at least the first
                // unfrozen column. Example: left column 0 with 2 frozen columns turns 1 into 2.
                if (!IsFrozen() || split.ColumnSplit == 0) {
                    if (GetLeftColumn() != value) {
                        SetLeftColumn(value);
                        NotifyChanged(WindowChange.Scroll);
                        return;
                    }
                } else {
                    int firstUnfrozen = GetLeftColumn() + GetSplitColumnCount();
                    if (value < firstUnfrozen) {
                        value = firstUnfrozen;
                    }
                    if (value != split.GetLeftColumn()) {
                        split.SetLeftColumn(value);
                        NotifyChanged(WindowChange.Scroll);
                    }
                }
            }
        }
        /// <summary>
        /// Returns -1 when a frozen column split is in place, because the main left column can't be
        /// scrolled then. Setting -1 is ignored.
        /// </summary>
        internal int UnfrozenLeftColumn {
            get {
                if (!IsFrozen() || split.ColumnSplit == 0) {
                    return GetLeftColumn();
                }
                return -1;
            }
            set {
                if (value != -1 && GetLeftColumn() != value) {
                    SetLeftColumn(value);
                    NotifyChanged(WindowChange.Scroll);
                }
            }
        }
    }
}
