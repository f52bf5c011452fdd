internal partial class Worksheet : SheetCells, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ISheetInternal, SpreadsheetGear.ITab, ISheetItem<Worksheet> {
    /// <summary>
    /// Copies cell formats from a source rectangle onto a target rectangle and tiles the source
    /// when the target is larger. Target column offset c reads source column sourceFirstColumn + c
    /// % sourceColumnCount, and rows wrap the same way through sourceRow. Work is done in runs
    /// rather than cell by cell. Each step writes as many rows as share one format in both sheets,
    /// and repeated tiles are copied from rows already written.
    /// </summary>
    internal void CopyFormats(Worksheet source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        // lastSource is the source record imported most recently, and current is the imported
        // record this method holds a reference on. Comparing by reference lets consecutive cells
        // with the same source record share one import.
        FormatRecord lastSource = null;
        FormatRecord current = null;
        FormatRecord format = null;
        // When the factory is null, source records are used as they are further down instead of
        // being imported.
        FormatRecord.CellFactory factory = Owner.GetCellFactory();
        int columnCount = lastColumn - firstColumn + 1;
        int rowCount = lastRow - firstRow + 1;
        int sourceRowCount = sourceLastRow - sourceFirstRow + 1;
        int sourceColumnCount = sourceLastColumn - sourceFirstColumn + 1;
        int runLength = 0;
        for (int columnOffset = 0; columnOffset < columnCount; columnOffset++) {
            int column = firstColumn + columnOffset;
            int sourceColumn = sourceFirstColumn + columnOffset % sourceColumnCount;
            // sourceRow starts one above the first source row because it is incremented before
            // each use.
            int sourceRow = sourceFirstRow - 1;
            int runStart = 0;
            // runEnd is the exclusive end of the current target format run. Starting it at
            // firstRow forces a run lookup on the first row of every column.
            int runEnd = firstRow;
            for (int rowOffset = 0; rowOffset < rowCount; rowOffset++) {
                int row = firstRow + rowOffset;
                // FindFormatRunEnd moves runEnd to the first row after the run that contains it.
                // The result is clipped to lastRow + 1 so writes stay inside the target.
                if (runEnd == row) {
                    runStart = runEnd;
                    FindFormatRunEnd(ref runEnd, column);
                    if (runEnd > lastRow + 1) {
                        runEnd = lastRow + 1;
                    }
                }
                // runLength is how many rows one step may write: the smaller of the rows left in
                // the target and the rows left in the current target run.
                runLength = System.Math.Min(rowCount - rowOffset, runEnd - row);
                // The source pattern wraps here. If the current target run began at or before the
                // start of the previous tile, that tile is copied instead of being read again.
                if ((sourceRow = sourceRow + 1) > sourceLastRow) {
                    sourceRow = sourceFirstRow;
                    if (runStart <= row - sourceRowCount) {
                        if (column < rows.Length) {
                            // Example: copying source rows 10..12 into target rows 100..108. At
                            // row 103 sourceRow wraps back to 10. If the current target run began
                            // at or before row 100, rows 100..102 are copied onto 103 onward in
                            // one call. Columns outside the rows array get no copy.
                            rows[column].CopyRange(ref rows[column], row - sourceRowCount, row - 1, row, row + runLength - 1);
                        }
                        rowOffset += runLength - 1;
                        // sourceRow is placed where the pattern stands at the last copied row.
                        // With runLength 6 and three source rows it lands on offset (6 - 1) % 3 =
                        // 2, row 12, so the next increment wraps again.
                        sourceRow = sourceFirstRow + (runLength - 1) % sourceRowCount;
                        // runLength becomes rowCount only when the copy covered every row after
                        // the first tile. That lets the column-skip test after the row loop treat
                        // the column as handled in one stretch.
                        if (rowCount - sourceRowCount != runLength) {
                            continue;
                        }
                        runLength = rowCount;
                        continue;
                    }
                }
                FormatRecord sourceFormat = source.GetFormat(sourceRow, sourceColumn);
                FormatRecord existing;
                // Importing happens only when the source record differs from the previous one, so
                // a long uniform source column costs one import.
                if (!ReferenceEquals(lastSource, sourceFormat)) {
                    lastSource = sourceFormat;
                    FormatRecord imported;
                    // A frozen target sheet receives a private copy, built by the owner's factory,
                    // of any source record that is shared. Otherwise the record is imported
                    // through factory, or reused unchanged when factory is null.
                    if (!IsFrozen || !sourceFormat.IsShared()) {
                        if (factory == null) {
                            imported = sourceFormat;
                        } else {
                            imported = factory.Import(sourceFormat);
                        }
                    } else {
                        imported = Owner.GetCellFactory().CreateCopy(sourceFormat);
                    }
                    // The new record is referenced before the previous one is released. current
                    // keeps its reference until the end of the method, where it is released once.
                    imported.AddRef();
                    if (current != null) {
                        current.Release();
                    }
                    current = imported;
                }
                format = current;
                // The format a target row falls back to is the row's entry in cellStore, or the
                // column's style when the row has none.
                existing = cellStore.Get(row);
                if (existing == null) {
                    existing = cellStyles.Get(column);
                }
                // SetFormatRun receives null rather than a record identical to the format the cell
                // already falls back to.
                if (ReferenceEquals(format, existing)) {
                    format = null;
                }
                // With a single source row, every target row reads the same record, so the whole
                // target run can be written at once. Otherwise the run is limited to what remains
                // of the source tile and of the source's own format run.
                if (sourceRowCount != 1) {
                    if (sourceLastRow - sourceRow + 1 < runLength) {
                        runLength = sourceLastRow - sourceRow + 1;
                    }
                    if (runLength != 1) {
                        int sourceRunEnd = sourceRow;
                        source.FindFormatRunEnd(ref sourceRunEnd, sourceColumn);
                        if (sourceRunEnd - sourceRow < runLength) {
                            runLength = sourceRunEnd - sourceRow;
                        }
                        // Example: source rows 10..19 all share one record, and the target run
                        // from row 100 is 50 rows long. runLength drops to 10, which equals
                        // sourceRowCount, so the whole tile is uniform. runLength is restored to
                        // 50 and written in one call.
                        if (runLength == sourceRowCount) {
                            runLength = System.Math.Min(rowCount - rowOffset, runEnd - row);
                        }
                    }
                }
                SetFormatRun(row, column, row + runLength - 1, format);
                // The loop's own increment supplies the last row of the run. sourceRow advances by
                // the same amount and wraps on the next pass.
                rowOffset += runLength - 1;
                sourceRow += runLength - 1;
            }
            // This applies when one run covered the whole target column and neither column has
            // per-row format runs. The following columns can then differ only by column style, so
            // columns up to the nearer style boundary are skipped, bounded by the source columns
            // left in the tile. Example: source next boundary 4 away, target 10 away, three source
            // columns left: the offset advances by three in total.
            if (runLength == rowCount && sourceColumn >= source.rows.Length && column >= rows.Length) {
                int sourceNext = source.cellStyles.NextBoundary(sourceColumn);
                int next = cellStyles.NextBoundary(column);
                int skip = System.Math.Min(sourceNext - sourceColumn, next - column);
                columnOffset += System.Math.Min(skip, sourceColumnCount - (sourceColumn - sourceFirstColumn)) - 1;
            }
        }
        // Drops the reference held on the last imported record.
        if (current != null) {
            current.Release();
        }
    }

    /// <summary>
    /// Pastes a source rectangle onto a target rectangle, tiling the source as CopyFormats does.
    /// The flags choose what is transferred: Flag1 formats and layout items, Flag16 values and
    /// notes, Flag512 data validations, Flag1024 drawings. Flag8 adjusts formula references, Flag64
    /// maps rows to columns, Flag32 skips absent source cells and Flag4 merges with the target
    /// format. A PasteOperation combines numbers with the target cell instead of overwriting it.
    /// </summary>
    internal void PasteRange(Worksheet source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int firstRow, int firstColumn, int lastRow, int lastColumn, FormatFlags flags, SpreadsheetGear.PasteOperation operation, ref PasteResult result) {
        int sourceRowCount = sourceLastRow - sourceFirstRow + 1;
        FormulaEngine.ReferenceAdjuster adjuster;
        int sourceColumnCount, columnCount, rowCount, sourceRow, sourceColumn;
        ColumnCells.CellCursor sourceCursor;
        ColumnCells.RunInfo sourceRun;
        ColumnCells.CellCursor targetCursor;
        ColumnCells.RunInfo targetRun, resultRun;
        bool hasSourceCell;
        FormatRecord lastSource, current, format;
        FormatRecord.CellFactory factory;
        bool applyOperation, wholeColumns, copyFormats, valuesChanged;
        // The paste is handed to PasteVisibleRows when the source has an active auto filter and
        // some, but not all, source rows are hidden. Nothing else here runs in that case, and
        // Flag128 disables the detour.
        if (source.autoFilterActive && (flags & FormatFlags.Flag128) == 0) {
            int hiddenCount = source.CountHiddenRows(ref source.rowFlags, sourceFirstRow, sourceLastRow);
            if (hiddenCount != 0 && hiddenCount != sourceRowCount) {
                PasteVisibleRows(source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn, flags, operation, ref result);
                return;
            }
        }
        // The adjuster exists only with Flag8, and formulas are read below only when Flag8 is set.
        // Flag64, Flag128 and Flag256 are passed to it as options.
        adjuster = (flags & FormatFlags.Flag8) != 0 ? new FormulaEngine.ReferenceAdjuster(source, this, (flags & FormatFlags.Flag64) != 0, new global::CellRange(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn), new global::CellRange(firstRow, firstColumn, lastRow, lastColumn), (flags & FormatFlags.Flag128) != 0, (flags & FormatFlags.Flag256) != 0) : null;
        if ((flags & FormatFlags.Flag128) != 0) {
            Owner.GetMoveTracker().Register(source, this, adjuster);
        }
        sourceColumnCount = sourceLastColumn - sourceFirstColumn + 1;
        columnCount = lastColumn - firstColumn + 1;
        rowCount = lastRow - firstRow + 1;
        sourceRow = 0;
        sourceColumn = 0;
        sourceCursor = default(ColumnCells.CellCursor);
        sourceRun = default(ColumnCells.RunInfo);
        targetCursor = default(ColumnCells.CellCursor);
        targetRun = default(ColumnCells.RunInfo);
        resultRun = default(ColumnCells.RunInfo);
        hasSourceCell = false;
        lastSource = null;
        current = null;
        format = null;
        factory = null;
        // When an operation applies, Flag16 is removed from flags. The notes step and the
        // value-copy branch in the cell loop then do not run, and the arithmetic branch is taken
        // instead.
        applyOperation = (flags & FormatFlags.Flag16) != 0 && operation != SpreadsheetGear.PasteOperation.None;
        if (applyOperation) {
            flags &= ~FormatFlags.Flag16;
        }
        // Each block below first removes what the target range already holds, then copies the
        // source items, so afterwards the range holds only pasted items of that kind.
        if ((flags & FormatFlags.Flag1) != 0) {
            if ((flags & FormatFlags.Flag4096) == 0) {
                RemoveConditionalFormats(firstRow, firstColumn, lastRow, lastColumn);
                CopyConditionalFormats(adjuster, source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
            }
            if ((flags & FormatFlags.Flag2048) == 0) {
                RemoveMergeAreas(firstRow, firstColumn, lastRow, lastColumn);
                pageBreaks.CopyFrom(source.pageBreaks, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
            }
        }
        if ((flags & FormatFlags.Flag16) != 0) {
            RemoveNotes(firstRow, firstColumn, lastRow, lastColumn);
            CopyNotes(source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
        }
        if ((flags & FormatFlags.Flag512) != 0) {
            RemoveDataValidations(firstRow, firstColumn, lastRow, lastColumn);
            CopyDataValidations(adjuster, source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
        }
        if ((flags & FormatFlags.Flag1024) != 0) {
            RemoveDrawings(firstRow, firstColumn, lastRow, lastColumn);
            CopyDrawings(source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn, (flags & FormatFlags.Flag64) != 0);
        }
        // A span of 16384 columns means whole rows and a span of 1048576 rows means whole columns.
        // These also carry row-level or column-level state, and result is set to LayoutChanged
        // when that state is copied under Flag1.
        bool wholeRows = sourceLastColumn - sourceFirstColumn == 16383;
        wholeColumns = sourceLastRow - sourceFirstRow == 1048575;
        if (wholeRows) {
            if ((flags & FormatFlags.Flag1) != 0) {
                ColumnFlags.CopyRange(ref source.ColumnFlags, sourceFirstRow, sourceLastRow, firstRow, lastRow);
                rowFlags.CopyRange(ref source.rowFlags, sourceFirstRow, sourceLastRow, firstRow, lastRow);
                windowOptions.MarkRowLevels(source.windowOptions.RowLevelsChanged);
                result = PasteResult.LayoutChanged;
            }
            if ((flags & (FormatFlags.Flag1 | FormatFlags.Flag2)) != 0) {
                if (wholeColumns) {
                    // When both whole rows and whole columns are pasted, the source sheet's
                    // default style is imported and becomes the target's default.
                    FormatRecord defaultFormat = Owner.GetCellFactory().Import(source.cellStyles.GetDefault());
                    cellStyles.SetDefault(defaultFormat);
                }
                cellStore.CopyRange(ref source.cellStore, sourceFirstRow, sourceLastRow, firstRow, lastRow);
                // If the copied row formats left the target rows unset, those rows are filled with
                // the imported source default style.
                if (!wholeColumns && cellStore.IsUnset(firstRow, lastRow)) {
                    FormatRecord rowFormat = Owner.GetCellFactory().Import(source.cellStyles.GetDefault());
                    cellStore.SetRange(firstRow, lastRow, rowFormat);
                }
            }
        }
        if (wholeColumns) {
            if ((flags & FormatFlags.Flag1) != 0) {
                ColumnFormats.CopyRange(ref source.ColumnFormats, sourceFirstColumn, sourceLastColumn, firstColumn, lastColumn);
                columnFlags.CopyRange(ref source.columnFlags, sourceFirstColumn, sourceLastColumn, firstColumn, lastColumn);
                windowOptions.MarkColumnLevels(source.windowOptions.ColumnLevelsChanged);
                result = PasteResult.LayoutChanged;
            }
            if ((flags & (FormatFlags.Flag1 | FormatFlags.Flag2)) != 0) {
                cellStyles.CopyRange(ref source.cellStyles, sourceFirstColumn, sourceLastColumn, firstColumn, lastColumn);
            }
        }
        // copyFormats records whether Flag1 was requested before Flag2 is folded into it. With
        // only Flag2, copyFormats stays false, and each pasted record is built from the target
        // cell's current format and the source format's content.
        copyFormats = false;
        if ((flags & FormatFlags.Flag1) != 0) {
            copyFormats = true;
            InvalidateRows(firstRow, lastRow);
        }
        if ((flags & FormatFlags.Flag2) != 0) {
            flags |= FormatFlags.Flag1;
        }
        // Records need importing only when the two sheets have different owners. Within one owner,
        // factory stays null and records are reused as they are.
        if ((flags & FormatFlags.Flag1) != 0 && !ReferenceEquals(source.Owner, Owner)) {
            factory = Owner.GetCellFactory();
        }
        valuesChanged = false;
        // If none of Flag2, Flag4, Flag32 or Flag64 is set and no operation applies, the bulk
        // CopyCellValues and CopyFormats do all the work. Every other combination goes through the
        // cell-by-cell loop.
        if ((flags & (FormatFlags.Flag2 | FormatFlags.Flag4 | FormatFlags.Flag32 | FormatFlags.Flag64)) == 0 && !applyOperation) {
            if ((flags & FormatFlags.Flag16) != 0) {
                valuesChanged = CopyCellValues(source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn, (flags & FormatFlags.Flag8) != 0, adjuster);
            }
            if ((flags & FormatFlags.Flag1) != 0) {
                CopyFormats(source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
            }
        } else {
            for (int columnOffset = 0; columnOffset < columnCount; columnOffset++) {
                int column = firstColumn + columnOffset;
                if ((flags & FormatFlags.Flag64) == 0) {
                    sourceColumn = sourceFirstColumn + columnOffset % sourceColumnCount;
                } else {
                    // Under Flag64, target columns cycle through source rows and target rows cycle
                    // through source columns. A source of 2 rows by 3 columns therefore fills a
                    // target of 3 rows by 2 columns.
                    sourceRow = sourceFirstRow + columnOffset % sourceRowCount;
                }
                for (int rowOffset = 0; rowOffset < rowCount; rowOffset++) {
                    int row = firstRow + rowOffset;
                    bool skipped = false;
                    if ((flags & FormatFlags.Flag64) == 0) {
                        sourceRow = sourceFirstRow + rowOffset % sourceRowCount;
                    } else {
                        sourceColumn = sourceFirstColumn + rowOffset % sourceColumnCount;
                    }
                    ColumnCells sourceCells = source.GetColumnCells(sourceColumn);
                    // TryGetCell fills sourceCursor and sourceRun for the source cell and reports
                    // whether the cell exists.
                    hasSourceCell = sourceCells.TryGetCell(sourceRow, ref sourceCursor, ref sourceRun);
                    // Under Flag32, a target whose source cell is absent gets neither a format nor
                    // a value.
                    if (!hasSourceCell && (flags & FormatFlags.Flag32) != 0) {
                        skipped = true;
                    } else {
                        if ((flags & FormatFlags.Flag1) != 0) {
                            FormatRecord sourceFormat = source.GetFormat(sourceRow, sourceColumn);
                            FormatRecord existing;
                            if (!ReferenceEquals(lastSource, sourceFormat)) {
                                lastSource = sourceFormat;
                                FormatRecord imported;
                                // A frozen target given a shared source record under copyFormats
                                // gets a private copy. Otherwise copyFormats reuses or imports the
                                // record. Without copyFormats, a new record is made from the
                                // target cell's format, which differs per cell, so lastSource is
                                // cleared to stop reuse.
                                if (!IsFrozen || !sourceFormat.IsShared() || !copyFormats) {
                                    if (factory == null) {
                                        if (copyFormats) {
                                            imported = sourceFormat;
                                        } else {
                                            lastSource = null;
                                            imported = Owner.GetCellFactory().Create(GetFormat(row, column), sourceFormat.GetContent());
                                        }
                                    } else if (copyFormats) {
                                        imported = factory.Import(sourceFormat);
                                    } else {
                                        lastSource = null;
                                        imported = factory.Create(GetFormat(row, column), Owner.GetStyleTable().Import(sourceFormat.GetContent()));
                                    }
                                } else {
                                    imported = Owner.GetCellFactory().CreateCopy(sourceFormat);
                                }
                                imported.AddRef();
                                if (current != null) {
                                    current.Release();
                                }
                                current = imported;
                                // Flag4 merges the target cell's existing format into the imported
                                // one when the two do not match, and commits the result as a new
                                // record. That result depends on the target cell, so caching is
                                // turned off again.
                                if ((flags & FormatFlags.Flag4) != 0) {
                                    lastSource = null;
                                    FormatRecord targetFormat = GetFormat(row, column);
                                    if (!targetFormat.Matches(current)) {
                                        FormatRecord merged = Owner.GetCellFactory().CreateEditable(current);
                                        merged.MergeFrom(targetFormat);
                                        imported = Owner.GetCellFactory().Commit(merged);
                                        imported.AddRef();
                                        current.Release();
                                        current = imported;
                                    }
                                }
                            }
                            format = current;
                            existing = cellStore.Get(row);
                            if (existing == null) {
                                existing = cellStyles.Get(column);
                            }
                            if (ReferenceEquals(format, existing)) {
                                format = null;
                            }
                        }
                        // With Flag16, a present source cell is copied, with its formula adjusted
                        // when Flag8 is set. An absent source cell clears the target cell, so the
                        // target mirrors the source.
                        if ((flags & FormatFlags.Flag16) != 0) {
                            if (hasSourceCell) {
                                ColumnCells targetColumnCells = EnsureColumns(column)[column];
                                valuesChanged |= sourceRun.CopyTo(sourceCells, sourceRow, targetColumnCells, row, (flags & FormatFlags.Flag8) != 0, adjuster, true, copyFormats);
                            } else {
                                base.ClearCells(row, column, 1, true);
                            }
                        } else if (applyOperation) {
                            ColumnCells targetCells = GetColumnCells(column);
                            bool hasTargetCell = targetCells.TryGetCell(row, ref targetCursor, ref targetRun);
                            bool resultReady = false;
                            bool skipCell;
                            FormulaEngine.ArgumentInfo sourceFormula = null;
                            FormulaEngine.ArgumentInfo targetFormula = null;
                            // Formulas count only under Flag8. Without it, both cells always take
                            // the plain-value path below.
                            if ((flags & FormatFlags.Flag8) != 0) {
                                if (hasSourceCell && sourceRun.HasFormula()) {
                                    sourceFormula = sourceRun.GetFormula(source.GetCellStyles()).ToArgument();
                                }
                                if (hasTargetCell && targetRun.HasFormula()) {
                                    targetFormula = targetRun.GetFormula(GetCellStyles()).ToArgument();
                                }
                            }
                            if (sourceFormula == null && targetFormula == null) {
                                double sourceNumber = 0d;
                                bool isNumeric;
                                // Plain-value rules: an absent or empty source counts as 0, and a
                                // source of any other non-number kind leaves the target alone.
                                // With no source cell at all, work happens only if the target cell
                                // exists.
                                if (hasSourceCell) {
                                    CellKind sourceKind = sourceRun.GetKind();
                                    if (sourceKind == CellKind.Number) {
                                        sourceNumber = sourceRun.GetNumber();
                                        isNumeric = true;
                                    } else {
                                        isNumeric = sourceKind == CellKind.Empty;
                                    }
                                } else {
                                    isNumeric = hasTargetCell;
                                }
                                if (isNumeric) {
                                    double targetNumber = 0d;
                                    if (hasTargetCell) {
                                        // A target that is neither a number nor empty stops the
                                        // operation, so text in the target is never overwritten by
                                        // arithmetic.
                                        CellKind targetKind = targetRun.GetKind();
                                        if (targetKind == CellKind.Number) {
                                            targetNumber = targetRun.GetNumber();
                                        } else if (targetKind != CellKind.Empty) {
                                            isNumeric = false;
                                        }
                                    }
                                    if (isNumeric) {
                                        // Any operation other than Add, Multiply and Subtract
                                        // divides. Example: target 6 with source 0 gives #DIV/0!
                                        // instead of a number.
                                        switch (operation) {
                                        case SpreadsheetGear.PasteOperation.Add:
                                            targetNumber += sourceNumber;
                                            break;
                                        case SpreadsheetGear.PasteOperation.Multiply:
                                            targetNumber *= sourceNumber;
                                            break;
                                        case SpreadsheetGear.PasteOperation.Subtract:
                                            targetNumber -= sourceNumber;
                                            break;
                                        default:
                                            if (sourceNumber != 0d) {
                                                targetNumber /= sourceNumber;
                                            } else {
                                                resultRun.SetError(SpreadsheetGear.ValueError.Div0);
                                                resultReady = true;
                                            }
                                            break;
                                        }
                                        if (!resultReady) {
                                            // The absolute value of infinity exceeds
                                            // double.MaxValue and NaN fails every comparison, so
                                            // both become #NUM!. Results below the smallest normal
                                            // double, including subnormals, are stored as 0.
                                            // Example: 1e308 * 10 overflows to infinity and yields
                                            // #NUM!.
                                            double magnitude = System.Math.Abs(targetNumber);
                                            if (magnitude <= double.MaxValue) {
                                                if (magnitude >= 2.2250738585072014e-308) {
                                                    resultRun.SetNumber(targetNumber);
                                                } else {
                                                    resultRun.SetNumber(0d);
                                                }
                                            } else {
                                                resultRun.SetError(SpreadsheetGear.ValueError.Num);
                                            }
                                            resultReady = true;
                                        }
                                    }
                                }
                                // A combination that is not numeric skips the cell and leaves the
                                // target unchanged.
                                skipCell = !isNumeric;
                            } else {
                                // When either side holds a formula, both sides become calc-engine
                                // arguments and the engine's own arithmetic produces the result,
                                // which is resolved and written with SetCellArgument.
                                FormulaEngine.ArgumentInfo[] slots;
                                if (sourceFormula != null) {
                                    bool isArray;
                                    // The source formula is parsed and adjusted to the target
                                    // cell. adjuster is non-null here because sourceFormula can
                                    // only be set under Flag8, which also creates the adjuster.
                                    ParsedFormula parsed = sourceCells.Storage.Formulas[sourceCursor.FormulaIndex].Parse(GetParseContext(), out isArray);
                                    sourceFormula = new FormulaEngine.ArgumentCopy(adjuster.Adjust(sourceFormula, sourceRow, sourceColumn, row, column, parsed, this, isArray));
                                } else if (hasSourceCell) {
                                    sourceFormula = sourceRun.ToArgument(sourceCells, Owner);
                                } else {
                                    sourceFormula = GetCalcEngine().EmptyArgument;
                                }
                                sourceFormula = GetCalcEngine().Retain(sourceFormula);
                                if (targetFormula != null) {
                                    targetFormula = new FormulaEngine.ArgumentCopy(targetFormula);
                                } else if (hasTargetCell) {
                                    targetFormula = targetRun.ToArgument(targetCells, Owner);
                                } else {
                                    targetFormula = GetCalcEngine().EmptyArgument;
                                }
                                targetFormula = GetCalcEngine().Retain(targetFormula);
                                // The operands sit in the engine's Slots array, target first,
                                // while the operation runs, and both slots are cleared right
                                // after.
                                slots = GetCalcEngine().Slots;
                                slots[0] = targetFormula;
                                slots[1] = sourceFormula;
                                switch (operation) {
                                case SpreadsheetGear.PasteOperation.Add:
                                    targetFormula = GetCalcEngine().Add(targetFormula, sourceFormula, 0);
                                    break;
                                case SpreadsheetGear.PasteOperation.Multiply:
                                    targetFormula = GetCalcEngine().Multiply(targetFormula, sourceFormula, 0);
                                    break;
                                case SpreadsheetGear.PasteOperation.Subtract:
                                    targetFormula = GetCalcEngine().Subtract(targetFormula, sourceFormula, 0);
                                    break;
                                default:
                                    targetFormula = GetCalcEngine().Divide(targetFormula, sourceFormula, 0);
                                    break;
                                }
                                targetFormula = GetCalcEngine().Retain(targetFormula);
                                slots[0] = slots[1] = null;
                                targetFormula = GetCalcEngine().Resolve(targetFormula, ParsedFormula.Default, true);
                                SetCellArgument(row, column, targetFormula);
                                valuesChanged = true;
                                // The formula branch has already written the cell, so skipCell
                                // prevents the result-copy step below.
                                skipCell = true;
                            }
                            if (!skipCell) {
                                if (resultReady) {
                                    resultRun.CopyTo(sourceCells, -1, EnsureColumns(column)[column], row, true, adjuster, true, copyFormats);
                                } else if (hasTargetCell) {
                                    base.ClearCells(row, column, 1, true);
                                }
                            }
                        }
                    }
                    // With no source cell, more than one row left in the source tile and no
                    // transposition, the following rows form one span. The span is limited by both
                    // format runs when formats are written. It is also limited by the next stored
                    // cell in either column when values are copied, cleared or combined, so every
                    // row in it is treated alike.
                    if (!hasSourceCell && (flags & FormatFlags.Flag64) == 0 && sourceRowCount - rowOffset > 1) {
                        int span = sourceRowCount - rowOffset;
                        if ((flags & FormatFlags.Flag1) != 0 && !skipped) {
                            int sourceRunEnd = sourceRow;
                            source.FindFormatRunEnd(ref sourceRunEnd, sourceColumn);
                            int runEnd = row;
                            FindFormatRunEnd(ref runEnd, column);
                            int formatSpan = System.Math.Min(sourceRunEnd - sourceRow, runEnd - row);
                            if (formatSpan < span) {
                                span = formatSpan;
                            }
                        }
                        if ((flags & FormatFlags.Flag16) != 0 | applyOperation | skipped) {
                            // NextCellRow gives the next row that holds a cell, so the span never
                            // passes over a cell that would need its own handling.
                            int cellSpan = System.Math.Min(GetColumnCells(column).NextCellRow(row) - row, source.GetColumnCells(sourceColumn).NextCellRow(sourceRow) - sourceRow);
                            if (cellSpan < span) {
                                span = cellSpan;
                            }
                        }
                        if ((flags & FormatFlags.Flag1) != 0 && !skipped) {
                            // The whole span gets the record chosen for its first row.
                            SetFormatRun(row, column, row + span - 1, format);
                        }
                        rowOffset += span - 1;
                        // This is the same column skip as in CopyFormats. It applies only when
                        // nothing is written in the span and neither column has cell storage or
                        // format runs in either sheet.
                        if (span == rowCount && format == null && sourceColumn >= source.Columns.Length && sourceColumn >= source.rows.Length && column >= Columns.Length && column >= rows.Length) {
                            int sourceNext = source.cellStyles.NextBoundary(sourceColumn);
                            int next = cellStyles.NextBoundary(column);
                            int skip = System.Math.Min(sourceNext - sourceColumn, next - column);
                            columnOffset += System.Math.Min(skip, sourceColumnCount - (sourceColumn - sourceFirstColumn)) - 1;
                        }
                    } else if ((flags & FormatFlags.Flag1) != 0 && !skipped) {
                        SetFormat(row, column, format);
                    }
                }
            }
            if (current != null) {
                current.Release();
            }
        }
        // The target columns are flagged whenever values could change, passing whether any value
        // actually did.
        if ((flags & FormatFlags.Flag16) != 0 | applyOperation) {
            SetRangeFlag(firstColumn, lastColumn, valuesChanged);
        }
    }

    /// <summary>
    /// Copies column-level formats and column flags from the source columns onto the target
    /// columns.
    /// </summary>
    internal void CopyColumnFormats(Worksheet source, int sourceFirstColumn, int sourceLastColumn, int firstColumn, int lastColumn) {
        ColumnFormats.CopyRange(ref source.ColumnFormats, sourceFirstColumn, sourceLastColumn, firstColumn, lastColumn);
        columnFlags.CopyRange(ref source.columnFlags, sourceFirstColumn, sourceLastColumn, firstColumn, lastColumn, 104);
    }

    /// <summary>
    /// Drawings are copied only when the source sheet has a drawing list. The cached notifier
    /// places them, with transpose passed through.
    /// </summary>
    internal void CopyDrawings(Worksheet source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int firstRow, int firstColumn, int lastRow, int lastColumn, bool transpose) {
        DrawingModel.DrawingObject.DrawingList sourceDrawings = source.drawings;
        if (sourceDrawings != null) {
            GetCachedNotifier().CopyDrawings(sourceDrawings, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn, transpose);
        }
    }

    /// <summary>
    /// Delegates to mergeCells.CopyFrom with the source sheet's mergeCells, passing the adjuster
    /// along.
    /// </summary>
    internal void CopyConditionalFormats(FormulaEngine.ReferenceAdjuster adjuster, Worksheet source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        mergeCells.CopyFrom(adjuster, source.mergeCells, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Delegates to dataValidations.CopyFrom with the source sheet's collection, passing the
    /// adjuster along.
    /// </summary>
    internal void CopyDataValidations(FormulaEngine.ReferenceAdjuster adjuster, Worksheet source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        dataValidations.CopyFrom(adjuster, source.dataValidations, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void CopyNotes(Worksheet source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        for (int index = 0; index < source.noteTable.Count(); index++) {
            Note note = source.noteTable.Get(index);
            // Every source note whose range touches the source rectangle is added once per tile of
            // the target rectangle.
            if (note.GetRange().Intersects(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn)) {
                for (int row = firstRow; row <= lastRow; row += sourceLastRow - sourceFirstRow + 1) {
                    for (int column = firstColumn; column <= lastColumn; column += sourceLastColumn - sourceFirstColumn + 1) {
                        // The note's range is clipped to the source rectangle, then offset from
                        // the source corner to the tile corner. Example: source rows 2..4 over
                        // target rows 10..18 give tiles starting at 10, 13 and 16. A note on rows
                        // 3..6 clips to 3..4 and lands on 11..12, 14..15 and 17..18.
                        global::CellRange range = note.GetRange();
                        if (range.FirstRow() < sourceFirstRow) {
                            range.SetFirstRow(sourceFirstRow);
                        }
                        if (range.FirstColumn() < sourceFirstColumn) {
                            range.SetFirstColumn(sourceFirstColumn);
                        }
                        if (range.LastRow() > sourceLastRow) {
                            range.SetLastRow(sourceLastRow);
                        }
                        if (range.LastColumn() > sourceLastColumn) {
                            range.SetLastColumn(sourceLastColumn);
                        }
                        range.Offset(row - sourceFirstRow, column - sourceFirstColumn);
                        noteTable.Add(note, range);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Folds one cell's border line into the running common line for a side. An unset line that
    /// differs marks the side mixed. A different line replaces current when current is unset or on
    /// the first cell, and otherwise marks it mixed. Example: thin, thin, then unset gives mixed.
    /// </summary>
    private void MergeBorder(ref BorderLine current, BorderLine next, ref bool mixed, bool first) {
        if (!current.SameAs(ref next)) {
            if (next.IsUnset()) {
                mixed = true;
                return;
            }
            if (current.IsUnset() | first) {
                current = next;
                return;
            }
            mixed = true;
        }
    }

    /// <summary>
    /// Finds one common border line for each outer side of the rectangle, then rewrites the cells'
    /// borders. Edge sides get the common line, or None where the edge was mixed, and interior
    /// sides get None.
    /// </summary>
    internal void ResolveBorders(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        BorderLine[] sides = null;
        FormatRecord format = GetFormat(firstRow, firstColumn);
        BorderLine left = format.GetBorders().GetSide(0);
        BorderLine right = format.GetBorders().GetSide(1);
        BorderLine top = format.GetBorders().GetSide(2);
        BorderLine bottom = format.GetBorders().GetSide(3);
        // Left and top start mixed when the top-left cell has no line there. Right and bottom
        // start unmixed and are settled by the scans.
        bool leftMixed = left.IsUnset();
        bool topMixed = top.IsUnset();
        bool rightMixed = false;
        bool bottomMixed = false;
        BorderLine side;
        side = default(BorderLine);
        bool allMixed;
        int column;
        FormatRecord edge;
        // Top and bottom edges are read cell by cell across the columns. For a single-row range,
        // one record supplies both.
        for (column = firstColumn; column <= lastColumn; column++) {
            edge = GetFormat(firstRow, column);
            MergeBorder(ref top, edge.GetBorders().GetSide(2), ref topMixed, column == firstColumn);
            if (firstRow != lastRow) {
                edge = GetFormat(lastRow, column);
            }
            MergeBorder(ref bottom, edge.GetBorders().GetSide(3), ref bottomMixed, column == firstColumn);
        }
        // Left and right edges are read by format runs, taking the shorter run of the two edge
        // columns so that both edges change only at run boundaries.
        int row = firstRow;
        while (row <= lastRow) {
            int runEnd;
            FormatRecord run = GetFormatRun(row, lastRow, firstColumn, out runEnd);
            MergeBorder(ref left, run.GetBorders().GetSide(0), ref leftMixed, row == firstRow);
            if (firstColumn != lastColumn) {
                int otherRunEnd;
                run = GetFormatRun(row, lastRow, lastColumn, out otherRunEnd);
                if (otherRunEnd < runEnd) {
                    runEnd = otherRunEnd;
                }
            }
            MergeBorder(ref right, run.GetBorders().GetSide(1), ref rightMixed, row == firstRow);
            // The first row is taken alone, and once a run reaches lastRow the scan steps one row
            // at a time, so the last row always gets its own step.
            if (row == firstRow || runEnd == lastRow && row < lastRow) {
                row++;
            } else {
                row = runEnd + 1;
            }
        }
        // A mixed side becomes None. A consistent side that is still unset is also marked mixed,
        // so from here on a mixed flag means None is written for that side.
        if (leftMixed) {
            left = BorderLine.None;
        } else if (left.IsUnset()) {
            leftMixed = true;
        }
        if (rightMixed) {
            right = BorderLine.None;
        } else if (right.IsUnset()) {
            rightMixed = true;
        }
        if (topMixed) {
            top = BorderLine.None;
        } else if (top.IsUnset()) {
            topMixed = true;
        }
        if (bottomMixed) {
            bottom = BorderLine.None;
        } else if (bottom.IsUnset()) {
            bottomMixed = true;
        }
        allMixed = leftMixed & rightMixed & topMixed & bottomMixed;
        // The rewrite goes column by column in format runs. The first row is its own run, and a
        // run reaching lastRow is cut one short, because top and bottom sides apply only on those
        // rows.
        for (int targetColumn = firstColumn; targetColumn <= lastColumn; targetColumn++) {
            int targetRow = firstRow;
            do {
                format = GetFormat(firstRow, firstColumn);
                format.GetBorders().GetMask();
                int targetRunEnd;
                FormatRecord existing = GetFormatRun(targetRow, lastRow, targetColumn, out targetRunEnd);
                if (targetRow == firstRow) {
                    targetRunEnd = firstRow;
                } else if (targetRunEnd == lastRow && targetRow < lastRow) {
                    targetRunEnd--;
                }
                FormatRecord updated = format;
                // When all four sides are None and the existing run has no borders (mask 0), the
                // border array is not rebuilt.
                if (!allMixed || existing.GetBorders().GetMask() != 0) {
                    if (sides == null) {
                        sides = new BorderLine[4];
                    }
                    // Indices 0 to 3 are left, right, top and bottom, matching the GetSide calls
                    // above. A side on the rectangle's edge takes the resolved line, and an
                    // interior side keeps clear set to true and gets None.
                    for (int index = 0; index < 4; index++) {
                        bool clear = true;
                        switch (index) {
                        case 0:
                            if (targetColumn == firstColumn) {
                                clear = leftMixed;
                                side = left;
                            }
                            break;
                        case 1:
                            if (targetColumn == lastColumn) {
                                clear = rightMixed;
                                side = right;
                            }
                            break;
                        case 2:
                            if (targetRow == firstRow) {
                                clear = topMixed;
                                side = top;
                            }
                            break;
                        case 3:
                            if (targetRow == lastRow) {
                                clear = bottomMixed;
                                side = bottom;
                            }
                            break;
                        }
                        sides[index] = clear ? BorderLine.None : side;
                    }
                    updated = format.WithBorders(sides);
                }
                // Only runs whose record would change are written.
                if (!ReferenceEquals(existing, updated)) {
                    SetFormatArea(targetRow, targetColumn, targetRunEnd, targetColumn, updated);
                }
                targetRow = targetRunEnd + 1;
            } while (targetRow <= lastRow);
        }
    }

    /// <summary>
    /// Deletes a rectangle and shifts the rest of the sheet left or up. Conditional formats,
    /// validations and drawings inside the rectangle are removed first. Cells and formats are then
    /// moved, and finally page breaks, notes, merges, validations, drawings and formulas are
    /// shifted. The rectangle is widened to the sheet edge so the shifts cover everything beyond
    /// it.
    /// </summary>
    internal void DeleteRange(int firstRow, int firstColumn, int lastRow, int lastColumn, SpreadsheetGear.DeleteShiftDirection direction) {
        int columnCount = lastColumn - firstColumn + 1;
        int rowCount = lastRow - firstRow + 1;
        int rowShift = 0;
        int columnShift = 0;
        ValidateShift(firstRow, firstColumn, lastRow, lastColumn, false);
        RemoveConditionalFormats(firstRow, firstColumn, lastRow, lastColumn);
        RemoveDataValidations(firstRow, firstColumn, lastRow, lastColumn);
        RemoveDrawings(firstRow, firstColumn, lastRow, lastColumn);
        int lastIndex;
        if (direction == SpreadsheetGear.DeleteShiftDirection.Left) {
            // A left shift prepares the area from the rectangle out to column 16383, the last
            // column index the code uses.
            PrepareShift(firstRow, firstColumn, lastRow, 16383, false, true, true);
            columnShift = -columnCount;
            // When whole columns are deleted, column-level state is deleted outright and the
            // Columns and rows arrays are shifted in place.
            if (rowCount == 1048576) {
                ColumnFormats.Delete(firstColumn, columnCount);
                columnFlags.Delete(firstColumn, columnCount);
                windowOptions.MarkColumnLevels(false);
                cellStyles.Delete(firstColumn, columnCount);
                int column, remaining, tail;
                for (int index = 0; index < windowInfos.Count(); index++) {
                    windowInfos.Get(index).DeleteColumns(firstColumn, columnCount);
                }
                viewSettings.DeleteColumns(firstColumn, columnCount);
                // Cell stores after the deleted block move down by columnCount and are renumbered
                // through Index. Vacated slots get new empty stores, so the array length is
                // unchanged. Example: ten stores, deleting columns 2..3, gives remaining 6, stores
                // 4..9 move to 2..7, and slots 8 and 9 are new.
                remaining = Columns.Length - 1 - lastColumn;
                column = firstColumn;
                if (remaining > 0) {
                    for (; column < firstColumn + remaining; column++) {
                        ColumnCells cells = Columns[column + columnCount];
                        cells.Index = column;
                        Columns[column] = cells;
                    }
                }
                for (; column < Columns.Length; column++) {
                    Columns[column] = new ColumnCells(this, column);
                }
                column = firstColumn;
                // Format runs for the deleted columns are cleared and later entries are copied
                // down. The trailing columnCount slots are then cleared or re-initialised as empty
                // runs ending at row 1048575.
                for (; column <= lastColumn && column < rows.Length; column++) {
                    rows[column].Clear();
                }
                tail = rows.Length - (lastColumn + 1);
                if (tail > 0) {
                    ArrayUtil.Copy(rows, lastColumn + 1, rows, firstColumn, tail);
                }
                column = System.Math.Max(rows.Length - columnCount, firstColumn);
                for (; column <= lastColumn && column < rows.Length; column++) {
                    rows[column].Clear();
                }
                for (; column < rows.Length; column++) {
                    rows[column] = default(FormatRuns);
                    rows[column].Initialize(Owner.GetCellFactory(), null, 1048575);
                }
            } else {
                // For a partial-height deletion, each column takes its rows firstRow..lastRow from
                // the column columnCount to the right, and rows that neighbour does not store are
                // cleared.
                int lastStyledColumn;
                for (int column = firstColumn; column < Columns.Length; column++) {
                    int moved = 0;
                    if (column + columnCount < Columns.Length) {
                        ColumnCells next = Columns[column + columnCount];
                        // Only the part of the band the neighbour actually stores is copied.
                        // Example: deleting rows 4..9 when the neighbour stores 7 rows copies rows
                        // 4..6 (moved 3) and clears rows 7..9.
                        int last = System.Math.Min(lastRow, next.GetRowCount() - 1);
                        if (last >= firstRow && next.HasCells(firstRow, last)) {
                            moved = last - firstRow + 1;
                            ColumnCells target = Columns[column];
                            target.CopyFrom(next, firstRow, firstRow, moved, moved, false, true, null, false, false, true);
                            target.Invalidate(firstRow, last);
                        }
                    }
                    if (moved < rowCount) {
                        Columns[column].ClearRows(firstRow + moved, rowCount - moved, false);
                    }
                }
                {
                    // Formats shift the same way, up to the last column with format runs or a
                    // column style. Each cell in the band takes the format of the cell columnCount
                    // to the right, and is written only where it differs.
                    lastStyledColumn = System.Math.Max(rows.Length - 1, cellStyles.GetLastIndex());
                    int column = firstColumn;
                    for (; column <= lastStyledColumn; column++) {
                        if (column < rows.Length) {
                            rows[column].ClearRange(firstRow, lastRow);
                        }
                        for (int row = firstRow; row <= lastRow; row++) {
                            FormatRecord shifted = column <= 16383 ? GetFormat(row, column + columnCount) : GetDefaultFormat();
                            if (!ReferenceEquals(GetFormat(row, column), shifted)) {
                                EnsureColumnFormats(column);
                                rows[column].Set(row, shifted);
                            }
                        }
                    }
                }
            }
            // lastColumn is widened to the sheet edge so the shifts below cover everything to the
            // right of the deletion.
            lastColumn = 16383;
        } else {
            PrepareShift(firstRow, firstColumn, 1048575, lastColumn, true, false, true);
            rowShift = -rowCount;
            // Row-level stores are deleted when whole rows go, or when an auto filter is active
            // and drawingLayer.Covers reports true for the rectangle.
            if (columnCount == 16384 || autoFilterActive && drawingLayer.Covers(firstRow, firstColumn, lastRow, lastColumn)) {
                ColumnFlags.Delete(firstRow, rowCount);
                rowFlags.Delete(firstRow, rowCount);
                windowOptions.MarkRowLevels(false);
                cellStore.Delete(firstRow, rowCount);
            }
            if (columnCount == 16384) {
                for (int index = 0; index < windowInfos.Count(); index++) {
                    windowInfos.Get(index).DeleteRows(firstRow, rowCount);
                }
                printOptions.DeleteRows(firstRow, rowCount);
            }
            // Columns are processed up to the last one with cell storage, format runs or a style,
            // but never past lastColumn.
            lastIndex = System.Math.Max(Columns.Length, rows.Length) - 1;
            lastIndex = System.Math.Max(lastIndex, cellStyles.GetLastIndex());
            if (lastIndex > lastColumn) {
                lastIndex = lastColumn;
            }
            for (int column = firstColumn; column <= lastIndex; column++) {
                // When whole rows go or cellStore is uniform down to the bottom, the column's runs
                // are deleted and shift up directly. Otherwise rows are rewritten run by run,
                // because the record a row needs depends on its row format in cellStore.
                if (columnCount == 16384 || cellStore.IsUniform(firstRow, 1048575)) {
                    if (column < rows.Length) {
                        rows[column].Delete(firstRow, rowCount);
                    }
                } else {
                    EnsureColumnFormats(column);
                    int row = firstRow;
                    while (true) {
                        // Each step copies the format from rowCount rows below, or the column
                        // style past the sheet end. The step is limited by the run at row and the
                        // run at row + rowCount. Example: deleting rows 5..7, with runs at 5 and 8
                        // ending before 20 and 12, replaces rows 5..8 with row 8's format and
                        // continues at 9.
                        FormatRecord shifted = row + rowCount <= 1048575 ? GetFormat(row + rowCount, column) : cellStyles.Get(column);
                        FormatRecord existing = cellStore.Get(row);
                        if (existing == null) {
                            existing = cellStyles.Get(column);
                        }
                        int runEnd = row;
                        FindFormatRunEnd(ref runEnd, column);
                        int length = runEnd - row;
                        int sourceRunEnd = row + rowCount;
                        if (sourceRunEnd < 1048576) {
                            FindFormatRunEnd(ref sourceRunEnd, column);
                            if (length > sourceRunEnd - (row + rowCount)) {
                                length = sourceRunEnd - (row + rowCount);
                            }
                        }
                        // null is written where the shifted format equals the row's fallback
                        // format.
                        rows[column].ReplaceRange(row, row + length - 1, ReferenceEquals(existing, shifted) ? null : shifted);
                        // The walk ends once the target run reaches past the last row.
                        if (runEnd == 1048576) {
                            break;
                        }
                        row += length;
                    }
                }
                if (column < Columns.Length) {
                    // Only rows the column actually stores within the band are deleted. Example:
                    // storage of 6 rows with band 4..9 gives a count of 2.
                    int count = System.Math.Min(lastRow + 1, Columns[column].GetRowCount()) - firstRow;
                    if (count > 0) {
                        Columns[column].DeleteRows(firstRow, count);
                    }
                }
            }
            // lastRow is widened to the sheet bottom so the shifts below cover everything beneath
            // the deletion.
            lastRow = 1048575;
        }
        pageBreaks.Shift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
        noteTable.Shift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
        mergeCells.Shift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
        dataValidations.Shift(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
        if (drawingLayer != null) {
            // The drawing layer receives the deleted rectangle itself rather than the widened
            // area.
            drawingLayer.Shift(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1, rowShift, columnShift);
        }
        // Formula references are rewritten by DeleteShifter for the same area and shift.
        new FormulaEngine.DeleteShifter(this, firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift).Apply();
        InvalidateRows(firstRow, lastRow);
        SetRangeFlag(firstColumn, lastColumn, true);
    }

    /// <summary>
    /// The sheet-name collection receives sheetName by reference and performs the replacement
    /// there. The return value reports whether it succeeded.
    /// </summary>
    internal bool TrySetName(NameString name) {
        return Book.GetSheetNames().TryReplace(ref sheetName, ref name);
    }

    /// <summary>
    /// Maps internal error codes to public value errors. Any code not listed maps to NA.
    /// </summary>
    internal static SpreadsheetGear.ValueError ToValueError(ErrorCode code) {
        switch (code) {
        case ErrorCode.Div0:
            return SpreadsheetGear.ValueError.Div0;
        case ErrorCode.NotAvailable:
            return SpreadsheetGear.ValueError.NA;
        case ErrorCode.Name:
            return SpreadsheetGear.ValueError.Name;
        case ErrorCode.Null:
            return SpreadsheetGear.ValueError.Null;
        case ErrorCode.Num:
            return SpreadsheetGear.ValueError.Num;
        case ErrorCode.Ref:
            return SpreadsheetGear.ValueError.Ref;
        case ErrorCode.Value:
            return SpreadsheetGear.ValueError.Value;
        default:
            return SpreadsheetGear.ValueError.NA;
        }
    }

    /// <summary>
    /// Passes a reference update to the drawings when there are any, then to merge cells and data
    /// validations.
    /// </summary>
    internal void ApplyReferenceUpdate(FormulaEngine.ReferenceUpdate update) {
        if (drawings != null) {
            drawings.ApplyUpdate(update);
        }
        mergeCells.ApplyUpdate(update);
        dataValidations.ApplyUpdate(update);
    }

    /// <summary>
    /// Reads the pane position into the two out parameters.
    /// </summary>
    internal void GetViewPosition(out int first, out int second) {
        sheetOptions.GetPane().GetPosition(out first, out second);
    }
}
