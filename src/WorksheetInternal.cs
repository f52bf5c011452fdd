/*
 * Implements the editing operations of a cell range that can span several areas on one worksheet:
 * fitting column widths and resetting row flags, clearing values, formats, comments and outlines,
 * copying and pasting between ranges, deleting cells, and finding or replacing text. Most public
 * methods first call ValidateState and an editability or change check, then walk the areas and
 * hand each rectangle to the worksheet, and many end by raising one change event. The walk starts
 * at the area field and takes later areas from GetArea, GetAreas or AreaEnumerator. Copy and paste
 * wrap their worksheet calls in Owner.BeginUpdate and EndUpdate. AutoFit and FindOrReplace borrow
 * scratch buffers from the evaluator context and pop them before they return. On sheets with
 * hidden or filtered rows, deletes split the range into row blocks listed from the bottom up, and
 * filtered copies walk runs of visible rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class WorksheetInternal
{
    internal partial class CellRange : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        /// <summary>
        /// Fits the width of each entire column in the range to its widest visible cell, and clears
        /// the 296 bits from the row flags of entire rows. A range with neither kind of area only
        /// goes through the preparation calls and the Layout event.
        /// </summary>
        public void AutoFit()
        {
            ValidateState();
            worksheet.PrepareEdit();
            EnsureReady();
            PrepareChange(AnyEntireRows(), AnyEntireColumns(), false);
            // The context's scratch stack lends a number buffer to MeasureCell; this Push is
            // matched by the Pop after the area loop.
            Evaluator.Context context = worksheet.Book.Engine.AcquireContext();
            context.Scratch.Push();
            FunctionSupport.NumberResult buffer = context.Scratch.Top();
            TextMeasurer measurer = GetTextMeasurer();
            measurer.Reset();
            global::CellRange current = area;
            int index = 0;
            float width, height;
            // Padding scales with the font: a font size of 11 gives 11 × 0.0277… ≈ 0.31. It is
            // subtracted from the column width when capping rotated text, and added to the widest
            // measure before converting back to a width.
            float padding = (float)(measurer.FontSize() * 0.027777777777777776);
            // The loop starts with the area field and breaks once index reaches AreaCount, so the
            // first area is processed before AreaCount is consulted.
            while (true)
            {
                // Asked once per area so the per-cell IsMergedCell lookup can be skipped when the
                // area holds no merges.
                bool hasMerges = worksheet.ContainsMerges(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
                // AnyEntireColumns is asked of the whole range, not of current, so when any area
                // is entire columns, every area's columns are fitted.
                if (AnyEntireColumns())
                {
                    // PrepareCells with the Display flag may adjust current through ref;
                    // ReleaseCells after the column loop ends this preparation.
                    worksheet.PrepareCells(ref current, CellFlags.CellFlag.Display);
                    int clearMask = -105;
                    int setFlags = 96;
                    for (int column = current.FirstColumn(); column <= current.LastColumn(); column++)
                    {
                        float maxWidth = 0f;
                        CellColumn cells = worksheet.GetColumn(column);
                        // Rows past the column's stored row count hold no cells, so the scan stops
                        // there even when the area reaches further.
                        int lastRow = Math.Min(current.LastRow(), cells.RowCount() - 1);
                        CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
                        int row = current.FirstRow();
                        // Rows before spanRow take the cheaper measuring path below; the row at
                        // spanRow takes the full path with conditional formatting, after which
                        // spanRow is searched again.
                        int spanRow = NextSpanRow(current.FirstRow(), lastRow, column);
                        while (row <= lastRow)
                        {
                            // Hidden rows do not count toward the width. NextVisibleRows moves row
                            // to the next visible row; if none remain up to lastRow, the scan of
                            // this column ends.
                            if (worksheet.IsRowHidden(row))
                            {
                                int visibleLast = 0;
                                if (worksheet.NextVisibleRows(row + 1, lastRow, ref row, ref visibleLast))
                                    continue;
                                break;
                            }

                            CellFormat format = worksheet.GetCellFormat(row, column);
                            // Merged cells and cells aligned CenterAcrossSelection are left out of
                            // the width measure.
                            if (!hasMerges || !worksheet.IsMergedCell(row, column))
                            {
                                if (format.HorizontalAlignment() != HAlign.CenterAcrossSelection)
                                {
                                    cursor.MoveTo(cells, row);
                                    // Text cells whose format has a text layout are measured with
                                    // the conditional font. A vertical orientation (±90) passes
                                    // the row height in pixels to the measurer; other orientations
                                    // pass 0.
                                    if (format.HasTextLayout() && cursor.Kind != CellColumn.CellKind.Empty && cells.GetCellKind(ref cursor) == CellKind.Text)
                                    {
                                        int orientation = format.Orientation();
                                        bool vertical = Math.Abs(orientation) == 90;
                                        int rowHeight = vertical ? measurer.ToPixels(worksheet.ColumnFlags.GetHeight(row)) : 0;
                                        FontInfo font = format.GetFont();
                                        bool fontChanged = false;
                                        worksheet.ApplyConditionalFont(row, column, ref font, ref fontChanged);
                                        measurer.MeasureCell(cells, ref cursor, format, font, buffer, rowHeight, out width, out height, true);
                                        // For rotated text that is not vertical and not
                                        // orientation 255, the width is capped at the current
                                        // column width minus padding, so such a cell cannot by
                                        // itself widen the column.
                                        if (!vertical && orientation != 255)
                                            width = Math.Min(measurer.WidthToPixels((float)worksheet.ColumnFormats.GetWidth(column)) - padding, width);
                                    }
                                    else if (row < spanRow)
                                    {
                                        // Empty stretches are skipped in one jump. SkipEmpty
                                        // returns the next row that holds a cell; if that lies
                                        // past spanRow, scanning resumes at spanRow so that row
                                        // still takes the full path. Example: row 3, spanRow 10,
                                        // next filled row 20 gives row 10.
                                        if (cursor.Kind == CellColumn.CellKind.Empty)
                                        {
                                            row = cells.SkipEmpty(ref cursor);
                                            if (row <= spanRow)
                                                continue;
                                            row = spanRow;
                                            continue;
                                        }

                                        // Before spanRow, the cell is measured with its base font,
                                        // without conditional formatting, filter button or indent.
                                        measurer.MeasureCell(cells, ref cursor, format, format.GetFont(), buffer, 0, out width, out height, true);
                                    }
                                    else
                                    {
                                        FormatOverride numberOverride = FormatOverride.None;
                                        AlignmentOverride alignmentOverride = AlignmentOverride.None;
                                        bool visible = true;
                                        bool fontChanged = false;
                                        // Conditional formatting can hide the value; the width
                                        // then stays 0 and the cell adds nothing to the maximum.
                                        worksheet.ApplyConditionalFormat(row, column, ref numberOverride, ref alignmentOverride, ref visible, ref fontChanged);
                                        width = 0f;
                                        if (visible)
                                        {
                                            FontInfo font = format.GetFont();
                                            worksheet.ApplyConditionalFont(row, column, ref font, ref fontChanged);
                                            measurer.MeasureCell(cells, ref cursor, format, font, buffer, 0, out width, out height, true);
                                            AutoFilterImpl autoFilter = worksheet.drawingLayer;
                                            // A filter drop-down button in the cell and an indent
                                            // from the alignment override both add to the measured
                                            // width.
                                            if (autoFilter != null && autoFilter.HasButton(row, column))
                                                width += worksheet.ButtonWidth(measurer, row, column, true);
                                            if (alignmentOverride.HasIndent())
                                                width += worksheet.IndentWidth(measurer, format.GetAlignment().IndentLevel());
                                        }

                                        // After a full-path row, the next span row is searched
                                        // from the following row.
                                        spanRow = NextSpanRow(row + 1, lastRow, column);
                                    }

                                    if (width > maxWidth)
                                        maxWidth = width;
                                }
                            }

                            row++;
                        }

                        // Columns where nothing measured wider than 0 keep their width. Otherwise
                        // the maximum plus padding is converted back to width units and capped at
                        // 65280; for example, a maximum of 70 pixels with 0.31 padding converts
                        // PixelsToWidth(70.31).
                        if (maxWidth != 0f)
                        {
                            int newWidth = measurer.PixelsToWidth((double)(maxWidth + padding));
                            worksheet.ColumnFormats.SetWidth(column, Math.Min(newWidth, 65280));
                            worksheet.columnInfo.UpdateFlags(column, column, clearMask, setFlags);
                        }
                    }

                    worksheet.ReleaseCells();
                }

                // Entire rows are not measured here: the 296 bits are cleared from their row
                // flags, their heights are invalidated, and rowHeightsDirty is set.
                if (AnyEntireRows())
                {
                    int row = current.FirstRow();
                    // mask is the bitwise complement of 296, so flags & mask clears exactly the
                    // bits tested below and keeps all others.
                    int mask = -297;
                    do
                    {
                        int first, last, flags;
                        // GetRun reports the run of rows that shares flags with row. Runs without
                        // any 296 bit are stepped over whole. Clipping last to the area leaves
                        // rows below it untouched, and row = last + 1 continues right after the
                        // clipped run.
                        worksheet.rowFlags.GetRun(row, out first, out last, out flags);
                        if ((flags & 296) != 0)
                        {
                            if (last > current.LastRow())
                                last = current.LastRow();
                            worksheet.rowFlags.SetRun(row, last, flags & mask);
                        }

                        row = last + 1;
                    } while (row <= current.LastRow());

                    // When current also spans all columns, the default flags, used for rows
                    // without their own entry, lose the same bits.
                    if (current.IsEntireColumns())
                        worksheet.rowFlags.SetDefaultFlags(worksheet.rowFlags.GetDefaultFlags() & mask);
                    worksheet.ColumnFlags.Invalidate(current.FirstRow(), current.LastRow());
                    worksheet.rowHeightsDirty = true;
                }

                // The pre-increment ends the loop after the last area: with one area, index
                // becomes 1, which equals AreaCount.
                if ((index = index + 1) == AreaCount())
                    break;
                current = GetAreas()[index];
            }

            // Releases the scratch buffer pushed before the loop; one Layout change is raised for
            // all areas together.
            context.Scratch.Pop();
            RaiseChanged(RangeChange.Layout);
        }

        /// <summary>
        /// Flushes pending worksheet changes for each area's rectangle, using the same
        /// first-area-then-GetArea walk as AutoFit, with no validation of its own.
        /// </summary>
        internal void FlushAll()
        {
            int index = 0;
            global::CellRange current = area;
            while (true)
            {
                worksheet.FlushAllChanges(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
                if ((index = index + 1) == AreaCount())
                    break;
                current = GetArea(index);
            }
        }

        /// <summary>
        /// Clears each area completely, in order: values, formats, styles, hyperlinks and comments.
        /// The single CheckChange call covers the whole range before any area is touched.
        /// </summary>
        public void Clear()
        {
            ValidateState();
            CheckChange(true, false, true, true);
            AreaEnumerator areas = new AreaEnumerator(this);
            global::CellRange current;
            while (areas.TryGetNext(out current))
            {
                worksheet.ClearValues(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn(), true);
                // The entire-rows and entire-columns flags are true when this area or any area of
                // the range is entire in that direction.
                worksheet.ResetFormats(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn(), AnyEntireRows() || current.IsEntireRows(), AnyEntireColumns() || current.IsEntireColumns(), true, false, true);
                worksheet.ClearStyles(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
                worksheet.ClearHyperlinks(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
                worksheet.RemoveComments(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
            }

            // One Contents change is raised for all areas, then the drawing layer is told of the
            // clear.
            RaiseChanged(RangeChange.Contents);

            NotifyCleared();
        }

        /// <summary>
        /// Tells the sheet's drawing layer, when one exists, that this range was cleared; shared by
        /// Clear, ClearContents and ClearFormats.
        /// </summary>
        private void NotifyCleared()
        {
            WorksheetInternal sheet = worksheet;

            if (sheet.drawingLayer != null)
                sheet.drawingLayer.OnRangeCleared(this);
        }

        /// <summary>
        /// Removes comments from each area only; unlike Clear, it makes no change check and raises
        /// no change event.
        /// </summary>
        public void ClearComments()
        {
            ValidateState();

            AreaEnumerator areas = new AreaEnumerator(this);
            global::CellRange current;
            while (areas.TryGetNext(out current))
                worksheet.RemoveComments(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
        }

        /// <summary>
        /// Clears outline levels. The bounds default to the whole sheet, rows 0–1048575 and columns
        /// 0–16383, and narrow to the first area only along a direction the range spans entirely.
        /// </summary>
        public void ClearOutline()
        {
            ValidateState();
            CheckEditable();

            int firstRow = 0, lastRow = 1048575;
            int firstColumn = 0, lastColumn = 16383;
            bool rows = AnyEntireRows() | IsEntireRows;
            if (rows)
            {
                firstRow = area.FirstRow();
                lastRow = area.LastRow();
            }
            bool columns = AnyEntireColumns() | IsEntireColumns;
            if (columns)
            {
                firstColumn = area.FirstColumn();
                lastColumn = area.LastColumn();
            }
            // Entire rows clear only row levels in those rows, entire columns only column levels,
            // and neither clears both over the whole sheet. Example: entire rows 4–6 give rows
            // true and columns false, so row levels 4–6 are cleared and column levels are kept.
            if (rows || !columns)
            {
                // The summary-below and summary-right settings are passed through, and the
                // matching level-changed flag is then reset.
                worksheet.ClearOutlineLevels(ref worksheet.rowFlags, firstRow, lastRow, worksheet.windowOptions.SummaryRowBelow);
                worksheet.windowOptions.SetRowLevelsChanged(false);
            }
            if (columns || !rows)
            {
                worksheet.ClearOutlineLevels(ref worksheet.columnInfo, firstColumn, lastColumn, worksheet.windowOptions.SummaryColumnRight);
                worksheet.windowOptions.SetColumnLevelsChanged(false);
            }

            worksheet.RaiseSheetChanged(SheetChange.Outline);
        }

        /// <summary>
        /// Removes only cell values, keeping formats, styles, hyperlinks and comments, then raises
        /// Contents and notifies the drawing layer.
        /// </summary>
        public void ClearContents()
        {
            ValidateState();

            ClearCellValues();

            RaiseChanged(RangeChange.Contents);

            NotifyCleared();
        }

        /// <summary>
        /// Value clearing without ValidateState or an event, reused by ClearContents; CheckChange
        /// gets the same flags as in Clear.
        /// </summary>
        internal void ClearCellValues()
        {
            CheckChange(true, false, true, true);
            AreaEnumerator areas = new AreaEnumerator(this);
            global::CellRange current;
            while (areas.TryGetNext(out current))
                worksheet.ClearValues(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn(), true);
        }

        /// <summary>
        /// Removes styles, then resets formats, in each area. The change check passes false for
        /// three flags that Clear passes true, since values stay.
        /// </summary>
        public void ClearFormats()
        {
            ValidateState();
            CheckChange(false, false, false, true);
            AreaEnumerator areas = new AreaEnumerator(this);
            global::CellRange current;
            while (areas.TryGetNext(out current))
            {
                worksheet.ClearStyles(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn());
                worksheet.ResetFormats(current.FirstRow(), current.FirstColumn(), current.LastRow(), current.LastColumn(), AnyEntireRows() || current.IsEntireRows(), AnyEntireColumns() || current.IsEntireColumns(), true, false, true);
            }

            RaiseChanged(RangeChange.Formats);

            NotifyCleared();
        }

        /// <summary>
        /// Copies the first area of this range into each area of destination, which must be a
        /// CellRange because the cast below fails otherwise. The CopyFlags from the target's change
        /// check choose between replicating a single cell and a plain copy.
        /// </summary>
        public void Copy(IRange destination)
        {
            ValidateState();
            CheckEditable();
            CellRange target = (CellRange)destination;
            CopyFlags flags = target.CheckChange(true, false, true, true);
            // Dirty cells in the source are recalculated first so the copied results are current.
            if (worksheet.hasDirtyCells)
                RecalculateSource(true);
            RangeChange change = RangeChange.None;
            // BeginUpdate and EndUpdate bracket all copies; the finally keeps them paired even
            // when a copy throws.
            worksheet.Owner.BeginUpdate();
            try
            {
                for (int count = target.AreaCount(), index = 0; index < count; index++)
                {
                    global::CellRange dest = target.GetArea(index);
                    // Replicating one source cell takes two calls: the first copies it into the
                    // destination's top-left cell only, and the second spans the whole destination
                    // area with a different option set.
                    if ((flags & CopyFlags.Replicate) != 0 && IsSingleCell())
                    {
                        target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                            dest.FirstRow(), dest.FirstColumn(), dest.FirstRow(), dest.FirstColumn(),
                            false, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, false, true, false, false);
                        target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                            dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                            true, false, false, false, false, false, false, PasteOperation.None, false, ref change, false, false, false, true, false);
                    }
                    else
                    {
                        bool skip;
                        // ResolveDestination may reshape dest and may ask for the area to be
                        // skipped; its return value says whether the area needs RefreshArea
                        // afterward.
                        bool refresh = ResolveDestination(ref dest, false, out skip);
                        if (!skip)
                        {
                            target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, true, false, false);
                            if (refresh)
                                target.worksheet.RefreshArea(ref dest, false);
                        }
                    }
                }
            }
            finally
            {
                worksheet.Owner.EndUpdate();
            }

            // change accumulates through ref across every CopyFrom and is raised once on the
            // target.
            target.RaiseChanged(change);
        }

        /// <summary>
        /// Paste-special copy with no explicit source range, so PasteTo skips its final SyncWith.
        /// </summary>
        public void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
        {
            ValidateState();
            PasteTo(destination, pasteType, pasteOperation, skipBlanks, transpose, (CellRange)null);
        }

        /// <summary>
        /// Recalculates the first area's rectangle; full is passed straight to CalculateRange.
        /// </summary>
        private void RecalculateSource(bool full)
        {
            worksheet.CalculateRange(full, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
        }

        /// <summary>
        /// Pastes this range's first area into each area of destination in two passes. The first
        /// pass runs the sheet's change check on every resolved destination area; the second
        /// copies. Every area is therefore checked before any is written. A given source is synced
        /// with the target afterward when both have the same owner.
        /// </summary>
        internal void PasteTo(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose, CellRange source)
        {
            CheckEditable();
            CellRange target = (CellRange)destination;
            CheckChange(false, false, true, false);
            bool hasSource = source != null;

            // Types that carry formulas recalculate dirty cells fully, and only under automatic
            // calculation. Value pastes recalculate non-fully whenever the calculation mode is not
            // the enum's zero value, so the pasted values reflect current results.
            switch (pasteType)
            {
                case PasteType.All:
                case PasteType.AllExceptBorders:
                case PasteType.Formulas:
                case PasteType.FormulasAndNumberFormats:
                    if (worksheet.hasDirtyCells && GetOwner().GetCalculation() == Calculation.Automatic)
                        RecalculateSource(true);
                    break;
                case PasteType.Values:
                case PasteType.ValuesAndNumberFormats:
                    if (GetOwner().GetCalculation() != 0)
                        RecalculateSource(false);
                    break;
            }

            RangeChange change = RangeChange.None;

            worksheet.Owner.BeginUpdate();
            try
            {
                // firstPass true only checks; the loop then runs once more with it false to copy,
                // and breaks after that second pass.
                bool firstPass = true;

                while (true)
                {
                    for (int count = target.AreaCount(), index = 0; index < count; index++)
                    {
                        global::CellRange dest = target.GetArea(index);
                        bool skip;
                        bool refresh = ResolveDestination(ref dest, transpose, out skip);
                        if (skip)
                            continue;

                        if (firstPass)
                        {
                            // pasteOperation != 0 is passed as the second flag, so any paste
                            // operation other than the zero value is reported to the check.
                            target.OwnerSheet().CheckChange(true, pasteOperation != 0, true, true, dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn());
                        }
                        else
                        {
                            // Each paste type maps to one CopyFrom option set. AllExceptBorders
                            // differs from All only in its third flag, and Formats forces
                            // PasteOperation.None. Types not listed copy nothing.
                            switch (pasteType)
                            {
                                case PasteType.All:
                                case PasteType.AllExceptBorders:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        true, false, pasteType == PasteType.AllExceptBorders, true, true, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, true, true, false, false);
                                    break;
                                // Column widths ignore rows, and change is overwritten with Widths
                                // instead of accumulated.
                                case PasteType.ColumnWidths:
                                    target.worksheet.CopyColumnWidths(worksheet, area.FirstColumn(), area.LastColumn(), dest.FirstColumn(), dest.LastColumn());
                                    change = RangeChange.Widths;
                                    break;
                                case PasteType.Comments:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        false, false, false, false, false, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, false, true, false, false);
                                    break;
                                case PasteType.Formats:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        true, false, false, false, false, skipBlanks, transpose, PasteOperation.None, false, ref change, hasSource, false, false, false, false);
                                    break;
                                case PasteType.Formulas:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        false, false, false, true, true, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, false, false, false, false);
                                    break;
                                case PasteType.FormulasAndNumberFormats:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        false, true, false, true, true, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, false, false, false, false);
                                    break;
                                case PasteType.Validation:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        false, false, false, false, false, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, true, false, false, false);
                                    break;
                                case PasteType.Values:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        false, false, false, false, true, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, false, false, false, false);
                                    break;
                                case PasteType.ValuesAndNumberFormats:
                                    target.worksheet.CopyFrom(worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(),
                                        dest.FirstRow(), dest.FirstColumn(), dest.LastRow(), dest.LastColumn(),
                                        false, true, false, false, true, skipBlanks, transpose, pasteOperation, false, ref change, hasSource, false, false, false, false);
                                    break;
                            }

                            if (refresh)
                                target.worksheet.RefreshArea(ref dest, false);
                        }
                    }

                    if (!firstPass)
                        break;

                    firstPass = false;
                }
            }
            finally
            {
                worksheet.Owner.EndUpdate();
            }

            // SyncWith runs only when the caller passed a source range and it belongs to the same
            // owner as the target.
            if (source != null && ReferenceEquals(target.GetOwner(), source.GetOwner()))
                target.SyncWith(source);
            target.RaiseChanged(change);
        }

        /// <summary>
        /// Copies a rectangle to another rectangle on the same worksheet after change checks on
        /// both. When filterCopies is set, only visible destination rows receive data.
        /// </summary>
        internal void CopyCells(int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int destFirstRow, int destFirstColumn, int destLastRow, int destLastColumn, bool keepSourceRows)
        {
            CheckEditable();

            worksheet.CheckChange(true, false, true, false, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn);
            worksheet.CheckChange(true, false, true, true, destFirstRow, destFirstColumn, destLastRow, destLastColumn);

            RangeChange change = RangeChange.None;

            worksheet.Owner.BeginUpdate();
            try
            {
                // Without filtering, one CopyFrom covers the whole destination.
                if (!worksheet.filterCopies)
                {
                    worksheet.CopyFrom(worksheet, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, destFirstRow, destFirstColumn, destLastRow, destLastColumn,
                        true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, false, false, false);
                }
                else
                {
                    // filterCopies is off while the row runs are copied, and the finally restores
                    // it even when a copy throws.
                    worksheet.filterCopies = false;
                    try
                    {
                        // Each NextVisibleRows call finds the next visible run from last + 1 to
                        // destLastRow and sets first and last. Example: destination rows 2–9 with
                        // rows 5 and 6 hidden give runs 2–4 and 7–9; the next call returns false
                        // and the loop stops.
                        int first = 0;
                        int last = destFirstRow - 1;
                        while (last < destLastRow)
                        {
                            if (!worksheet.NextVisibleRows(last + 1, destLastRow, ref first, ref last))
                                break;
                            // When keepSourceRows is false, the source rows follow each run, so
                            // every visible row takes data from its own row. When it is true, the
                            // full source block is copied into every run.
                            if (!keepSourceRows)
                            {
                                sourceFirstRow = first;
                                sourceLastRow = last;
                            }
                            worksheet.CopyFrom(worksheet, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, first, destFirstColumn, last, destLastColumn,
                                true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, false, false, false);
                        }
                    }
                    finally
                    {
                        worksheet.filterCopies = true;
                    }
                }
            }
            finally
            {
                worksheet.Owner.EndUpdate();
            }

            RaiseChanged(change);
        }

        public void CopyDown()
            => FillDown();

        public void CopyRight()
            => FillRight();

        /// <summary>
        /// The shift direction follows the shape of the first area: entire rows shift up and entire
        /// columns shift left. Any other shape throws InvalidOperationException.
        /// </summary>
        public void Delete()
        {
            if (area.IsEntireRows())
            {
                Delete(DeleteShiftDirection.Up);
                return;
            }

            if (area.IsEntireColumns())
            {
                Delete(DeleteShiftDirection.Left);
                return;
            }

            throw new InvalidOperationException("IRange.Delete must be performed on entire rows, entire columns or an entire worksheet.");
        }

        /// <summary>
        /// PrepareEdit runs before DeleteArea; one Structure change is raised afterward.
        /// </summary>
        public void Delete(DeleteShiftDirection shiftDirection)
        {
            ValidateState();
            CheckEditable();

            worksheet.PrepareEdit();
            DeleteArea(shiftDirection);

            RaiseChanged(RangeChange.Structure);
        }

        /// <summary>
        /// Inserts the full-width blocks from GetRowBlocks. With useDirection, a delete direction
        /// of value 0 maps to insert value 0 and any other value to 1; otherwise entire-row areas
        /// insert Down and others Right. The blocks come in descending row order, so inserting at a
        /// lower block first leaves the row numbers of the blocks above unchanged.
        /// </summary>
        private void InsertBlocks(ref RunStore store, bool useDirection, DeleteShiftDirection direction)
        {
            List<global::CellRange> blocks = GetRowBlocks(ref store);

            InsertShiftDirection insertDirection;
            if (useDirection)
                insertDirection = (InsertShiftDirection)(direction == 0 ? 0 : 1);
            else if (area.IsEntireRows())
                insertDirection = InsertShiftDirection.Down;
            else
                insertDirection = InsertShiftDirection.Right;

            for (int index = 0; index < blocks.Count; index++)
            {
                global::CellRange block = blocks[index];
                worksheet.InsertCells(block.FirstRow(), block.FirstColumn(), block.LastRow(), block.LastColumn(), insertDirection);
            }
        }

        /// <summary>
        /// A single contiguous delete is used when the sheet has no filtered rows or the area is
        /// entire columns; otherwise deletion goes block by block.
        /// </summary>
        private bool CanDeleteContiguous()
            => !worksheet.HasFilteredRows() || area.IsEntireColumns();

        /// <summary>
        /// Collects blocks by calling FindBlockBefore from area.LastRow upward, each new search
        /// ending just above the previous block's first row. The blocks are therefore in descending
        /// order, and each spans columns 0–16383. If the calls report rows 7–9 and then 2–4, the
        /// list is [7–9, 2–4]. When none are found, the area's whole row span becomes one block.
        /// </summary>
        private List<global::CellRange> GetRowBlocks(ref RunStore store)
        {
            List<global::CellRange> blocks = new List<global::CellRange>();
            for (int first = 0, last = area.LastRow(); worksheet.FindBlockBefore(ref store, last, area.FirstRow(), ref first, ref last); last = first - 1)
                blocks.Add(new global::CellRange(first, 0, last, 16383));
            if (blocks.Count == 0)
                blocks.Add(new global::CellRange(area.FirstRow(), 0, area.LastRow(), 16383));
            return blocks;
        }

        private void DeleteArea(DeleteShiftDirection direction)
        {
            int firstRow = area.FirstRow();
            int firstColumn = area.FirstColumn();
            int lastRow = area.LastRow();
            int lastColumn = area.LastColumn();

            // Evaluated once, before anything is deleted, so it reflects the range as it stood.
            bool affectsFilter = worksheet.drawingLayer != null && worksheet.drawingLayer.IsAffectedBy(this);

            // Contiguous path: the filter is cleared if affected, then the area is checked and
            // deleted in one call.
            if (CanDeleteContiguous())
            {
                if (affectsFilter)
                    worksheet.ClearAutoFilter(true);
                PrepareDelete(firstRow, firstColumn, lastRow, lastColumn, direction);
                worksheet.DeleteCells(firstRow, firstColumn, lastRow, lastColumn, direction);
                return;
            }

            // Block path: every block goes through PrepareDelete before the filter is cleared or
            // any cell is deleted, so a check that rejects a block does so while the sheet is
            // unchanged. Deleting in descending order keeps the row numbers of the remaining
            // blocks valid.
            List<global::CellRange> blocks = GetRowBlocks(ref worksheet.rowFlags);
            for (int index = 0; index < blocks.Count; index++)
            {
                global::CellRange block = blocks[index];
                PrepareDelete(block.FirstRow(), block.FirstColumn(), block.LastRow(), block.LastColumn(), direction);
            }

            if (affectsFilter)
                worksheet.ClearAutoFilter(true);

            for (int index = 0; index < blocks.Count; index++)
            {
                global::CellRange block = blocks[index];
                worksheet.DeleteCells(block.FirstRow(), block.FirstColumn(), block.LastRow(), block.LastColumn(), direction);
            }
        }

        /// <summary>
        /// Runs the change checks for a delete. A left shift over fewer than all rows also checks
        /// from the range out to column 16383, the cells that will move left. An up shift over
        /// fewer than all columns checks down to row 1048575. whole stays true only when the
        /// deletion spans the full extent across the shift, and it is passed as the first and third
        /// flags.
        /// </summary>
        private void PrepareDelete(int firstRow, int firstColumn, int lastRow, int lastColumn, DeleteShiftDirection direction)
        {
            bool whole = true;
            switch (direction)
            {
                case DeleteShiftDirection.Left:
                    if (!Limits.IsAllRows(firstRow, lastRow))
                    {
                        whole = false;
                        worksheet.CheckChange(true, false, true, false, firstRow, firstColumn, lastRow, 16383);
                    }
                    break;

                case DeleteShiftDirection.Up:
                    if (!Limits.IsAllColumns(firstColumn, lastColumn))
                    {
                        whole = false;
                        worksheet.CheckChange(true, false, true, false, firstRow, firstColumn, 1048575, lastColumn);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Invalid DeleteShiftDirection");
            }
            worksheet.CheckChange(whole, false, whole, true, firstRow, firstColumn, lastRow, lastColumn);
        }

        /// <summary>
        /// Narrows current to its overlap with the used range, or to its start cell when there is
        /// none, so the search skips cells outside the used range. When the result is not inside
        /// the last clipped rectangle, cells prepared for formula text are released and clipped is
        /// updated, so the next formula lookup prepares the new area.
        /// </summary>
        private void ClipToUsedRange(ref global::CellRange used, ref global::CellRange current, ref global::CellRange clipped, ref bool prepared)
        {
            if (current.Intersects(used))
                current.IntersectWith(used);
            else
                current.End = current.Start;

            if (!clipped.Contains(ref current))
            {
                if (prepared)
                {
                    worksheet.ReleaseCells();
                    prepared = false;
                }
                clipped = current;
            }
        }

        /// <summary>
        /// Walks the cells of all areas, starting after `after`, by rows or by columns, forward or
        /// backward. With replacement null, it returns 1 with the cell of the first match;
        /// otherwise it replaces matches in every cell and returns how many it replaced. The walk
        /// ends when it returns to the first cell it examined.
        /// </summary>
        internal int FindOrReplace(string what, string replacement, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive, ref int foundRow, ref int foundColumn)
        {
            global::CellRange arrayArea = default(global::CellRange);
            WorkbookData book = worksheet.Book;
            Evaluator.Context context = book.Engine.AcquireContext();
            context.Scratch.Push();
            // Two scratch text buffers, one for the search pattern and one for the rebuilt text.
            // PopPair undoes both pushes on each exit, including the early returns before the try.
            FunctionSupport.TextResult search = context.Scratch.Top();
            context.Scratch.Push();
            FunctionSupport.TextResult replaced = context.Scratch.Top();
            AreaEnumerator areas = new AreaEnumerator(this);
            areas.Wrap = true;
            // Null or empty search text finds nothing and returns 0.
            if (what == null || what.Length == 0)
            {
                context.Scratch.PopPair();
                return 0;
            }
            global::CellRange current = default(global::CellRange);
            int row = 0, column = 0;
            bool prepared = false, advance = true;
            // Positions on the starting cell; a false result means there is nothing to search, and
            // the method returns 0.
            if (searchDirection == SearchDirection.Previous)
            {
                areas.Reverse();
                if (!areas.MovePrevious(ref current, after, ref row, ref column, ref advance, searchOrder))
                {
                    context.Scratch.PopPair();
                    return 0;
                }
            }
            else if (!areas.MoveNext(ref current, after, ref row, ref column, ref advance, searchOrder))
            {
                context.Scratch.PopPair();
                return 0;
            }

            try
            {
                int count = 0;
                // The used range is refreshed before clipping so the clip reflects current
                // contents.
                worksheet.RefreshUsedRange();
                global::CellRange clipped = current;
                global::CellRange used = worksheet.usedRange;
                ClipToUsedRange(ref used, ref current, ref clipped, ref prepared);
                // Clamps row and column into the clipped area. When the start lies before the area
                // in the direction of travel, advance is cleared so the clamped cell itself is
                // examined instead of being stepped past.
                if (row < current.FirstRow())
                {
                    if (searchDirection == SearchDirection.Next)
                        advance = false;
                    row = current.FirstRow();
                }
                else if (row > current.LastRow())
                {
                    if (searchDirection == SearchDirection.Previous)
                        advance = false;
                    row = current.LastRow();
                }

                if (column < current.FirstColumn())
                {
                    if (searchDirection == SearchDirection.Next)
                        advance = false;
                    column = current.FirstColumn();
                }
                else if (column > current.LastColumn())
                {
                    if (searchDirection == SearchDirection.Previous)
                        advance = false;
                    column = current.LastColumn();
                }

                search.SetText(what);
                int startArea = 0, startRow = 0, startColumn = 0;
                bool started = false;
                while (true)
                {
                    // By rows and forward, the column moves right; past the last column it wraps
                    // to the next row's first column, and past the last row areas.MoveNext (with
                    // Wrap set) moves on and the new area is clipped again. The other three order
                    // and direction pairs mirror this.
                    if (advance)
                    {
                        if (searchOrder == SearchOrder.ByRows)
                        {
                            if (searchDirection == SearchDirection.Next)
                            {
                                if (++column > current.LastColumn())
                                {
                                    if (++row > current.LastRow())
                                    {
                                        areas.MoveNext(ref current, (IRange)null, ref row, ref column, ref advance, searchOrder);
                                        ClipToUsedRange(ref used, ref current, ref clipped, ref prepared);
                                        row = current.FirstRow();
                                    }
                                    column = current.FirstColumn();
                                }
                            }
                            else if (--column < current.FirstColumn())
                            {
                                if (--row < current.FirstRow())
                                {
                                    areas.MovePrevious(ref current, (IRange)null, ref row, ref column, ref advance, searchOrder);
                                    ClipToUsedRange(ref used, ref current, ref clipped, ref prepared);
                                    row = current.LastRow();
                                }
                                column = current.LastColumn();
                            }
                        }
                        else if (searchDirection == SearchDirection.Next)
                        {
                            if (++row > current.LastRow())
                            {
                                if (++column > current.LastColumn())
                                {
                                    areas.MoveNext(ref current, (IRange)null, ref row, ref column, ref advance, searchOrder);
                                    ClipToUsedRange(ref used, ref current, ref clipped, ref prepared);
                                    column = current.FirstColumn();
                                }
                                row = current.FirstRow();
                            }
                        }
                        else if (--row < current.FirstRow())
                        {
                            if (--column < current.FirstColumn())
                            {
                                areas.MovePrevious(ref current, (IRange)null, ref row, ref column, ref advance, searchOrder);
                                ClipToUsedRange(ref used, ref current, ref clipped, ref prepared);
                                column = current.LastColumn();
                            }
                            row = current.LastRow();
                        }
                    }

                    // The first examined cell and its area index are recorded; reaching them again
                    // ends the loop.
                    if (started)
                    {
                        if (startRow == row && startColumn == column && startArea == areas.Index())
                            break;
                    }
                    else
                    {
                        startArea = areas.Index();
                        startRow = row;
                        startColumn = column;
                        started = true;
                    }

                    int start = 0;
                    int countBefore = count;
                    CellColumn cells = worksheet.GetColumn(column);
                    int block = cells.FindBlock(row);
                    // Empty cells are skipped without reading any text.
                    CellColumn.CellKind kind = worksheet.GetColumn(column).GetKind(row, block);
                    if (kind != CellColumn.CellKind.Empty)
                    {
                        TextSpan text = TextSpan.Empty;
                        bool firstMatch = true;
                        bool isArray = false;
                        bool found = false;
                        while (true)
                        {
                            if (firstMatch)
                            {
                                // Values searches the displayed text. Formulas prepares the area
                                // once for formula text, then reads each cell in formula mode.
                                if (lookIn == FindLookIn.Values)
                                    worksheet.GetCellText(row, column, false, out text);
                                else
                                {
                                    if (!prepared)
                                    {
                                        worksheet.PrepareCells(ref current, CellFlags.CellFlag.FormulaText);
                                        prepared = true;
                                    }

                                    worksheet.GetCellText(row, column, SearchMode.Formula, out text);
                                }
                            }

                            bool matched = false;
                            int matchStart = 0, matchEnd = 0;
                            // Searches from start. Part accepts any hit, while Whole requires the
                            // match to begin at 0 and end at the text length. Example: "ab" in
                            // "abc" matches as Part but not as Whole.
                            matchStart = worksheet.GetFinder().IndexOf(ref text, start, out matchEnd, ref search.TextValue, 0, caseSensitive);
                            if (lookAt == LookAt.Part ? matchStart >= 0 : matchStart == 0 && matchEnd == text.Length())
                                matched = true;
                            if (!matched)
                                break;

                            // In find mode the first match ends the search.
                            if (replacement == null)
                            {
                                found = true;
                                break;
                            }

                            if (firstMatch)
                            {
                                // Only the top-left cell of an array formula is rewritten; a match
                                // in its other cells leaves the loop without replacing. Under
                                // ProtectContents, a locked cell, or an array area containing a
                                // locked cell, is left as is. These checks run on the first match
                                // only, since later matches are in the same cell.
                                if (kind == CellColumn.CellKind.Array)
                                {
                                    FunctionSupport.ArgumentInfo info = cells.Data.Items[block].GetInfo(cells, row);
                                    if (isArray = info.IsArray())
                                    {
                                        arrayArea = info.GetArea();
                                        if (row != arrayArea.FirstRow() || column != arrayArea.FirstColumn())
                                            break;
                                    }
                                }

                                if (worksheet.ProtectContents)
                                {
                                    if (isArray ? worksheet.ContainsLocked(arrayArea.FirstRow(), arrayArea.FirstColumn(), arrayArea.LastRow(), arrayArea.LastColumn()) : worksheet.GetCellFormat(row, column).IsLocked())
                                        break;
                                }
                            }

                            // Replacing stops in this cell when the result would exceed 65535
                            // characters. Example: text of 10, a 3-character match and a
                            // 4-character replacement give 10 − 3 + 4 = 11.
                            if (text.Length() - (matchEnd - matchStart) + replacement.Length > 65535)
                                break;

                            // The new text is the part before the match, then the replacement,
                            // then the rest. count grows per match replaced, not per cell.
                            replaced.TextValue.Assign(ref text, 0, matchStart);
                            replaced.TextValue.Append(replacement);
                            replaced.TextValue.Append(ref text, matchEnd, text.Length() - matchEnd);
                            count++;
                            // When the match reached the end of the text, no later match is
                            // possible.
                            if (matchEnd >= text.Length())
                                break;

                            // start moves past the inserted replacement in the new text. Example:
                            // "abab" with "ab"→"xyz": the first match 0–2 gives "xyzab", and start
                            // = 2 + (3 − 2) = 3, so the next search finds "ab" at 3.
                            start = matchEnd + (replacement.Length - (matchEnd - matchStart));
                            // text now reads from a copy in book.ScratchText, separate from
                            // replaced, which the next match rebuilds from text.
                            book.ScratchText.CopyFrom(ref replaced.TextValue);
                            text = book.ScratchText;
                            firstMatch = false;
                        }

                        if (found)
                        {
                            foundRow = row;
                            foundColumn = column;
                            return 1;
                        }

                        // Any replacement in this cell writes the rebuilt text back as a formula
                        // after NotifyCellChanging; text that does not parse throws
                        // ArgumentException with the cell address.
                        if (countBefore != count)
                        {
                            book.NotifyCellChanging(worksheet, row, column);
                            if (!isArray)
                            {
                                bool changed;
                                if (!worksheet.TrySetFormula(row, column, replaced.TextValue.ToString(), book.GetFormulaContext(), out changed, false))
                                    throw new ArgumentException(string.Concat("Invalid formula at ", GetOwner().GetAddress(row, column), "."));

                                worksheet.MarkCellDirty(row, column, true);
                            }
                            else
                            {
                                // An array formula is rewritten over its whole area, and the whole
                                // area is marked dirty.
                                if (!worksheet.TrySetArrayFormula(arrayArea.FirstRow(), arrayArea.FirstColumn(), arrayArea.LastRow(), arrayArea.LastColumn(), replaced.TextValue.ToString()))
                                    throw new ArgumentException(string.Concat("Invalid array formula at ", GetOwner().GetAddress(row, column), "."));

                                worksheet.MarkAreaDirty(arrayArea.FirstRow(), arrayArea.FirstColumn(), arrayArea.LastRow(), arrayArea.LastColumn(), true);
                            }
                        }
                    }

                    // Only the starting cell can be examined without stepping first; every later
                    // pass advances.
                    advance = true;
                }
                return count;
            }
            finally
            {
                // Releases prepared cells and pops both scratch buffers on each exit from the try,
                // including the found return and exceptions.
                if (prepared)
                    worksheet.ReleaseCells();

                context.Scratch.PopPair();
            }
        }

        /// <summary>
        /// Returns a single-cell range at the first match, or null when nothing matches.
        /// </summary>
        public IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive)
        {
            ValidateState();
            int row = 0;
            int column = 0;
            if (FindOrReplace(what, (string)null, after, lookIn, lookAt, searchOrder, searchDirection, caseSensitive, ref row, ref column) != 0)
                return new CellRange(worksheet, row, column);
            return null;
        }

        /// <summary>
        /// A null replacement becomes empty, so matches are removed. The search always runs over
        /// formulas, forward from the start of the range, and returns the number of matches
        /// replaced.
        /// </summary>
        public int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive)
        {
            ValidateState();
            int row = 0, column = 0;
            if (replacement == null)
                replacement = "";
            return FindOrReplace(what, replacement, (IRange)null, FindLookIn.Formulas, lookAt, searchOrder, SearchDirection.Next, caseSensitive, ref row, ref column);
        }
    }
}
