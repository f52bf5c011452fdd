using static FormulaCore;
using static CellColumn;

internal sealed partial class CalcEngine : ChainGroup {
    /// <summary>
    /// The row of a relative reference token as an offset from the cell the formula belongs to
    /// (record.Mark), wrapped into the 1048576 rows of the grid. A shared formula (isRelative)
    /// stores the offset itself in 16 bits, as tRefN does; a cell formula stores the row.
    /// </summary>
    private static int ToRelativeRow(bool isRelative, int row, BiffRecordStream record) {
        if (isRelative) {
            row = (row + record.Mark) & 65535;
        }
        return (row - record.Mark) & 1048575;
    }

    /// <summary>The column counterpart of 쀉: 8 stored bits, 16384 columns.</summary>
    private static int ToRelativeColumn(bool isRelative, int column, BiffRecordStream record) {
        if (isRelative) {
            column = (column + record.Limit) & 255;
        }
        return (column - record.Limit) & 16383;
    }

    /// <summary>
    /// The expression of a BIFF FORMULA (or SHRFMLA-referring) cell record, of length bytes, for
    /// the cell the record stands at (record.Mark/Limit): a plain cell formula, as the readable
    /// copy's ParseFormula(formulaIndex, block) passes (no names table, absolute tokens, normal
    /// operand mode, the record's sheet, wrapped as a cell formula). Worksheet.ReadBiff.cs:194/300.
    /// </summary>
    internal Formula2 ParseCellFormula(int length, BiffRecordStream record) {
        return ParseFormula(length, record, (ExternalName)null, false, false, FormulaScope.Cell, record.CurrentContext, false, false, true, false);
    }

    /// <summary>
    /// The formula of an ARRAY record over area (its first cell is the record's cell): parsed with
    /// operands as arrays, as CalcEngine.ParseSharedFormula does for &lt;f t="array"&gt;.
    /// </summary>
    internal Formula2 ParseArrayFormula(int length, BiffRecordStream record, GridRect area) {
        Formula2 formula = ParseFormula(length, record, (ExternalName)null, false, false, FormulaScope.Array, record.CurrentContext, false, false, true, !area.IsSingleCell);
        return new FormulaCore.RangeFormula(record.CurrentContext, area, formula);
    }

    /// <summary>
    /// Start of a streamed BIFF part (record.IsStreaming): the defined names read so far bind again
    /// the formulas that depend on their context (names defined after the one that uses them), once;
    /// the readable copy names it RebindBlock (a dirty stream is left as it is).
    /// </summary>
    internal void RebindBlock(BiffRecordStream record) {
        if (record.IsDirty) {
            return;
        }

        this.isRebinding = true;
        PooledList<FormulaCore.DefinedName, FormulaCore.DefinedName.CellReferenceState> names = record.Cache.CellReferenceList;
        for (int index = 0; index < record.BlockLength && index < names.Count; index++) {
            Formula2 formula = names[index].GetFormula();
            if (formula != null && formula.DependsOnContext()) {
                formula.Rebind(this);
            }
        }

        record.IsStreaming = this.isRebinding = false;
    }

    internal Formula2 ParseFormula(int length, BiffRecordStream record, ExternalName arrayData, bool localNames, bool isRelative, FormulaScope referenceMode, Worksheet sheet, bool resetPosition, bool skipMemData, bool wrapImplicit, bool refFlag) {
        if (record.IsStreaming) {
            this.RebindBlock(record);
        }
        Formula2[] stack = cells;
        int top = -1;
        // The highest slot this parse has filled: a failure after a push (top++) and before its node
        // is stored leaves the slot at top empty, or holding another parse's node.
        int filled = -1;
        CalcEngine.CompilerState compilerState = this.GetFrame();
        // The compiler state is bound to the workbook for the length of the parse and is set back
        // to null on both the success path and the failure path.
        compilerState.state.WorkbookOptions = record.Workbook;
        try {
            if (resetPosition) {
                ((BiffStreamBase)record).ClearMark();
            }
            global::FormulaCore.FormulaTokens.TokenReader reader;
            record.ReadBlock(length, out reader, arrayData);
            // 65535 marks that there is no pending whitespace.
            ushort spaceBefore = 65535, spaceAfter = 65535;
            global::FormulaCore.FormulaTokens.FormulaTokenCode memToken = global::FormulaCore.FormulaTokens.FormulaTokenCode.MemFunc;
            Formula2 result;
            do {
                global::FormulaCore.FormulaTokens.FormulaTokenCode token = reader.ReadToken();
                Formula2 node = null;
                switch (token) {
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Uplus:
                        node = new global::FormulaCore.UnaryPlusNode(stack[top]);
                        break;
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Uminus: {
                            global::FormulaCore.NegationNode negation = stack[top] as global::FormulaCore.NegationNode;
                            if (negation != null) {
                                node = new global::FormulaCore.DoubleNegationNode(negation.GetChild(0));
                                if (negation.VisitCount() == 0) {
                                    this.RemoveDirtyCell(negation);
                                }
                            } else {
                                node = new global::FormulaCore.NegationNode(stack[top]);
                            }

                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Percent:
                        node = new global::FormulaCore.PercentNode(stack[top]);
                        break;
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Add: {
                            // A binary operator pops two operands and replaces the left one with
                            // the combined node.
                            top--;
                            this.OptimizeCells(top, 2);
                            node = reader.GetRemaining() > 0 ? this.BuildAddition(stack[top], stack[top + 1], top) : new global::FormulaCore.FinalSumNode(stack[top], stack[top + 1]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Sub: {
                            top--;
                            this.OptimizeCells(top, 2);
                            node = reader.GetRemaining() > 0 ? this.CreateOrderedOperation(stack[top], stack[top + 1], top) : new global::FormulaCore.FinalSubtractionNode(stack[top], stack[top + 1]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Mul: {
                            top--;
                            node = this.CreateScaledOperation(stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Div: {
                            top--;
                            node = this.BuildDivision(stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Power: {
                            top--;
                            node = this.CreatePower(stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Concat: {
                            top--;
                            this.OptimizeCells(top, 2);
                            node = new global::FormulaCore.ConcatNode(stack[top], stack[top + 1]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.LT: {
                            top--;
                            node = this.CreateOperation<global::FormulaCore.ArrayNode>(global::FormulaCore.FormulaTokens.FormulaTokenCode.LT, stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.LE: {
                            top--;
                            node = this.CreateOperation<global::FormulaCore.ArrayNode2>(global::FormulaCore.FormulaTokens.FormulaTokenCode.LE, stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.EQ: {
                            top--;
                            node = this.CreateOperation<global::FormulaCore.ArrayNode3>(global::FormulaCore.FormulaTokens.FormulaTokenCode.EQ, stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.GE: {
                            top--;
                            node = this.CreateOperation<global::FormulaCore.ArrayNode4>(global::FormulaCore.FormulaTokens.FormulaTokenCode.GE, stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.GT: {
                            top--;
                            node = this.CreateOperation<global::FormulaCore.ArrayNode5>(global::FormulaCore.FormulaTokens.FormulaTokenCode.GT, stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.NE: {
                            top--;
                            node = this.CreateOperation<global::FormulaCore.ArrayNode6>(global::FormulaCore.FormulaTokens.FormulaTokenCode.NE, stack[top], stack[top + 1], top);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Isect: {
                            top--;
                            node = new global::FormulaCore.OffsetNode(memToken, stack[top], stack[top + 1]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Union: {
                            top--;
                            node = new global::FormulaCore.UnionNode(memToken, stack[top], stack[top + 1]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Range: {
                            top--;
                            node = new global::FormulaCore.RangeNode(memToken, stack[top], stack[top + 1]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MissArg: {
                            top++;
                            node = blankValue;
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Str: {
                            reader.ReadString(Host, ref Host.addressBuffer);
                            top++;
                            node = this.CreateText(ref Host.addressBuffer, record.Workbook);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Extended: {
                            // The switch reads a one-byte tag. Tags 1, 2, 3, 6 and 7 carry 4 more
                            // bytes and tag 10 carries 13. Any other tag gives its own length and
                            // also clears the stack, so this formula is reported as #NAME? in
                            // place of the data.
                            record.IsFinished = true;
                            top++;
                            int skipCount;
                            switch (reader.ReadByte()) {
                                case 1:
                                case 2:
                                case 3:
                                case 6:
                                case 7:
                                    skipCount = 4;
                                    break;
                                case 10:
                                    skipCount = 13;
                                    break;
                                default:
                                    top = 0;
                                    skipCount = reader.GetRemaining();
                                    break;
                            }

                            reader.Skip(skipCount);
                            node = this.GetErrorValue(global::SpreadsheetGear.ValueError.Name);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Err: {
                            top++;
                            node = this.GetErrorValue(Worksheet.ToValueError((CellErrorCode)(int)reader.ReadByte()));
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Bool: {
                            top++;
                            node = this.GetBoolValue(reader.ReadByte() != 0);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Int: {
                            top++;
                            int intValue = reader.ReadUInt16();
                            node = this.GetIntValue(intValue);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Num: {
                            top++;
                            node = reader.ReadNumber(this);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Array:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ArrayV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ArrayA: {
                            // The array's size is stored as the last column and last row indices,
                            // so 1 is added to each to get the counts.
                            int columnCount = ((BiffStreamBase)record).ReadByte() + 1;
                            int rowCount = ((BiffStreamBase)record).ReadUInt16() + 1;
                            global::FormulaCore.ValueTable array = new global::FormulaCore.ValueTable(rowCount, columnCount);
                            for (int row = 0; row < rowCount; row++) {
                                for (int column = 0; column < columnCount; column++) {
                                    array.ReadItem(row, column, record);
                                }
                            }

                            array.drv = true;
                            top++;
                            node = new global::FormulaCore.ArrayLiteral(token, array);
                            // The 7 placeholder bytes are skipped because the array values come
                            // from the record's trailing data, not from the token stream.
                            reader.Skip(7);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Name:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.NameV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.NameA: {
                            top++;
                            node = CreateNameReference(record, localNames, sheet, ref reader, token);
                            reader.Skip(2);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Ref:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefA: {
                            int row = reader.ReadUInt16();
                            int column = reader.ReadUInt16();
                            // The high two bits of the column word are the relative flags for the
                            // row and the column. Only the low 8 bits hold the column, so the
                            // flags have to be read before the mask is applied.
                            bool rowRelative = (column & 32768) != 0;
                            bool columnRelative = (column & 16384) != 0;
                            column &= 255;
                            if (rowRelative) {
                                row = ToRelativeRow(isRelative, row, record);
                            }

                            if (columnRelative) {
                                column = ToRelativeColumn(isRelative, column, record);
                            }

                            top++;
                            node = this.CreateReference(token, record.CurrentContext, row, rowRelative, column, columnRelative, refFlag);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Area:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaA: {
                            int firstRow = reader.ReadUInt16();
                            int lastRow = reader.ReadUInt16();
                            int firstColumn = reader.ReadUInt16();
                            int lastColumn = reader.ReadUInt16();
                            bool firstRowRelative = (firstColumn & 32768) != 0;
                            bool firstColumnRelative = (firstColumn & 16384) != 0;
                            firstColumn &= 255;
                            bool lastRowRelative = (lastColumn & 32768) != 0;
                            bool lastColumnRelative = (lastColumn & 16384) != 0;
                            lastColumn &= 255;
                            // A full-row or full-column span is widened before the relative
                            // adjustment. The last-row and last-column steps below then leave a
                            // widened limit alone when isRelative is set.
                            if (firstRow == 0 && lastRow == 65535) {
                                lastRow = 1048575;
                            }

                            if (firstColumn == 0 && lastColumn == 255) {
                                lastColumn = 16383;
                            }

                            if (firstRowRelative)
                            {
                                firstRow = ToRelativeRow(isRelative, firstRow, record);
                            }

                            if (firstColumnRelative)
                            {
                                firstColumn = ToRelativeColumn(isRelative, firstColumn, record);
                            }

                            if (lastRowRelative)
                            {
                                // When isRelative is set and the limit was just widened to
                                // 1048575, it is left as it is, so that adjusting it does not move
                                // the end of a full-column range.
                                if (!isRelative || lastRow != 1048575) {
                                    lastRow = ToRelativeRow(isRelative, lastRow, record);
                                }
                            }

                            if (lastColumnRelative)
                            {
                                if (!isRelative || lastColumn != 16383) {
                                    lastColumn = ToRelativeColumn(isRelative, lastColumn, record);
                                }
                            }

                            top++;
                            node = this.CreateAreaReference(token, record.CurrentContext, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemArea:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemAreaV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemAreaA: {
                            // Each Mem* area token has its matching function token three codes
                            // further on. The binary operators below use memToken to say which
                            // kind of subexpression they close.
                            memToken = token + 3;
                            reader.Skip(6);
                            if (!skipMemData) {
                                // The area list that follows the formula stores each range in 8
                                // bytes. It is skipped here unless the caller has already consumed
                                // it.
                                int rangeCount = ((BiffStreamBase)record).ReadUInt16();
                                record.Skip(rangeCount * 8);
                            }

                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemErr:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemErrV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemErrA: {
                            reader.Skip(6);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefErr:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefErrV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefErrA: {
                            reader.Skip(4);
                            top++;
                            node = new global::FormulaCore.DeletedCellNode(token);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaErr:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaErrV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaErrA: {
                            reader.Skip(8);
                            top++;
                            node = new global::FormulaCore.DeletedAreaReferenceNode(token);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ᰆ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefNV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefNA: {
                            int row = reader.ReadUInt16();
                            int column = reader.ReadUInt16();
                            bool rowRelative = (column & 32768) != 0;
                            bool columnRelative = (column & 16384) != 0;
                            column &= 255;
                            if (rowRelative) {
                                // Shared-formula references store relative offsets as signed
                                // values in 16 bits: adding the anchor row and masking to 65535
                                // wraps them into the old row range, and subtracting the anchor
                                // again and masking to 1048575 keeps the result as an offset in
                                // the larger grid. For example, with an anchor at row 10 and a
                                // stored offset of 65534 (minus two), 65534 + 10 masked to 65535
                                // gives 8, and 8 - 10 masked to 1048575 gives 1048574.
                                row = (row + record.Mark) & 65535;
                                row = (row - record.Mark) & 1048575;
                            }

                            if (columnRelative) {
                                // Columns go through the same round trip, wrapped at 255 for the
                                // stored width and re-masked at 16383 for the wider column range.
                                column = (column + record.Limit) & 255;
                                column = (column - record.Limit) & 16383;
                            }

                            top++;
                            node = this.CreateReference(token - 8, record.CurrentContext, row, rowRelative, column, columnRelative, refFlag);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaN:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaNV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaNA: {
                            int firstRow = reader.ReadUInt16();
                            int lastRow = reader.ReadUInt16();
                            int firstColumn = reader.ReadUInt16();
                            int lastColumn = reader.ReadUInt16();
                            bool firstRowRelative = (firstColumn & 32768) != 0;
                            bool firstColumnRelative = (firstColumn & 16384) != 0;
                            firstColumn &= 255;
                            bool lastRowRelative = (lastColumn & 32768) != 0;
                            bool lastColumnRelative = (lastColumn & 16384) != 0;
                            lastColumn &= 255;
                            // The anchor is added to each relative part before the whole-row and
                            // whole-column checks, so those checks see absolute positions. The
                            // anchor is subtracted again only after the limits have been widened.
                            if (firstRowRelative) {
                                firstRow = (firstRow + record.Mark) & 65535;
                            }

                            if (lastRowRelative) {
                                lastRow = (lastRow + record.Mark) & 65535;
                            }

                            if (firstColumnRelative) {
                                firstColumn = (firstColumn + record.Limit) & 255;
                            }

                            if (lastColumnRelative) {
                                lastColumn = (lastColumn + record.Limit) & 255;
                            }

                            // A stored span from row 0 to 65535 covers every row in the older
                            // format, so it is widened to the last row of the larger grid,
                            // 1048575. Columns 0 to 255 are widened to 16383 in the same way.
                            if (firstRow == 0 && lastRow == 65535) {
                                lastRow = 1048575;
                            }

                            if (firstColumn == 0 && lastColumn == 255) {
                                lastColumn = 16383;
                            }

                            if (firstRowRelative)
                            {
                                firstRow = (firstRow - record.Mark) & 1048575;
                            }

                            if (lastRowRelative)
                            {
                                lastRow = (lastRow - record.Mark) & 1048575;
                            }

                            if (firstColumnRelative)
                            {
                                firstColumn = (firstColumn - record.Limit) & 16383;
                            }

                            if (lastColumnRelative)
                            {
                                lastColumn = (lastColumn - record.Limit) & 16383;
                            }

                            top++;
                            node = this.CreateAreaReference(token - 8, record.CurrentContext, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Ớ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ⶳ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.NameXA: {
                            // An external name resolves through the sheet's name list when it has
                            // one, and otherwise through the workbook's defined names. A null
                            // sheet gives #N/A.
                            global::FormulaCore.ExternSheetEntry externalSheet = reader.ReadSheetEntry(record);
                            // The stored name index is 1-based, so 1 is subtracted to index the
                            // list.
                            int nameIndex = reader.ReadUInt16() - 1;
                            reader.Skip(2);
                            global::FormulaCore.ExternalName externalName = null;
                            global::FormulaCore.DefinedName definedName = null;
                            top++;
                            if (externalSheet == null) {
                                node = this.GetErrorValue(global::SpreadsheetGear.ValueError.NA);
                            } else {
                                if (externalSheet.GetBook().GetNames() != null && externalSheet.GetBook().GetNames().Count != 0) {
                                    if (externalSheet.GetBook().IsInternal() && !externalSheet.GetBook().IsAddIn()) {
                                        record.OnCorruptData();
                                    }

                                    externalName = externalSheet.GetBook().GetNames().GetByIndex((BiffStreamBase)record, nameIndex);
                                } else {
                                    definedName = record.Workbook.GetDefinedNamesInternal().GetOrCreateAt(record.Cache.CellReferenceList, nameIndex, localNames);
                                }

                                node = new global::FormulaCore.ExternalNameNode(token, externalSheet, externalName, definedName);
                            }

                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ᾏ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Ref3dV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Ref3dA: {
                            global::FormulaCore.ExternSheetEntry externalSheet = reader.ReadSheetEntry(record);
                            int row = reader.ReadUInt16();
                            int column = reader.ReadUInt16();
                            bool rowRelative = (column & 32768) != 0;
                            bool columnRelative = (column & 16384) != 0;
                            column &= 255;
                            if (rowRelative) {
                                row = ToRelativeRow(isRelative, row, record);
                            }

                            if (columnRelative) {
                                column = ToRelativeColumn(isRelative, column, record);
                            }

                            top++;
                            node = externalSheet != null ? this.CreateReference(token, externalSheet, row, rowRelative, column, columnRelative, refFlag) : this.GetErrorValue(global::SpreadsheetGear.ValueError.NA);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Area3d:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Area3dV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Area3dA: {
                            global::FormulaCore.ExternSheetEntry externalSheet = reader.ReadSheetEntry(record);
                            int firstRow = reader.ReadUInt16();
                            int lastRow = reader.ReadUInt16();
                            int firstColumn = reader.ReadUInt16();
                            int lastColumn = reader.ReadUInt16();
                            bool firstRowRelative = (firstColumn & 32768) != 0;
                            bool firstColumnRelative = (firstColumn & 16384) != 0;
                            firstColumn &= 255;
                            bool lastRowRelative = (lastColumn & 32768) != 0;
                            bool lastColumnRelative = (lastColumn & 16384) != 0;
                            lastColumn &= 255;
                            if (firstRow == 0 && lastRow == 65535) {
                                lastRow = 1048575;
                            }

                            if (firstColumn == 0 && lastColumn == 255) {
                                lastColumn = 16383;
                            }

                            if (firstRowRelative)
                            {
                                firstRow = ToRelativeRow(isRelative, firstRow, record);
                            }

                            if (firstColumnRelative)
                            {
                                firstColumn = ToRelativeColumn(isRelative, firstColumn, record);
                            }

                            if (lastRowRelative)
                            {
                                if (!isRelative || lastRow != 1048575) {
                                    lastRow = ToRelativeRow(isRelative, lastRow, record);
                                }
                            }

                            if (lastColumnRelative)
                            {
                                if (!isRelative || lastColumn != 16383) {
                                    lastColumn = ToRelativeColumn(isRelative, lastColumn, record);
                                }
                            }

                            top++;
                            node = externalSheet != null ? this.CreateExternalAreaReference(token, externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode) : this.GetErrorValue(global::SpreadsheetGear.ValueError.NA);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefErr3d:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefErr3dV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.RefErr3dA: {
                            top++;
                            global::FormulaCore.ExternSheetEntry externalSheet = reader.ReadSheetEntry(record);
                            Formula2 errorNode;
                            if (externalSheet == null) {
                                errorNode = this.GetErrorValue(global::SpreadsheetGear.ValueError.NA);
                            } else {
                                errorNode = new global::FormulaCore.DeletedExternalCellReference(token, externalSheet);
                            }

                            node = errorNode;
                            reader.Skip(4);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaErr3d:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaErr3dV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaErr3dA: {
                            top++;
                            global::FormulaCore.ExternSheetEntry externalSheet = reader.ReadSheetEntry(record);
                            Formula2 errorNode;
                            if (externalSheet == null) {
                                errorNode = this.GetErrorValue(global::SpreadsheetGear.ValueError.NA);
                            } else {
                                errorNode = new global::FormulaCore.NumericLiteralNode(token, externalSheet);
                            }

                            node = errorNode;
                            reader.Skip(8);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Exp: {
                            record.OnCorruptData();
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Tbl: {
                            record.OnCorruptData();
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Paren: {
                            node = new global::FormulaCore.ParenNode(stack[top]);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Attr: {
                            // This attribute token never pushes anything on the stack. It either
                            // skips a jump table of (attrData + 1) two-byte entries, wraps the top
                            // of the stack as a one-argument sum, or records spacing for the next
                            // node.
                            global::FormulaCore.FormulaTokens.AttributeFlags attrFlags = (global::FormulaCore.FormulaTokens.AttributeFlags)reader.ReadByte();
                            ushort attrData = reader.ReadUInt16();
                            if ((attrFlags & global::FormulaCore.FormulaTokens.AttributeFlags.Choose) != 0) {
                                reader.Skip((attrData + 1) * 2);
                            } else if ((attrFlags & global::FormulaCore.FormulaTokens.AttributeFlags.Sum) != 0) {
                                node = new global::FormulaCore.SingleSumFunction(global::FormulaCore.FormulaTokens.FormulaTokenCode.FuncVarV, stack[top]);
                            } else if ((attrFlags & global::FormulaCore.FormulaTokens.AttributeFlags.Space) != 0) {
                                // Bit 4 of the spacing data decides whether the whitespace comes
                                // before the next operand or after it.
                                if ((attrData & 4) == 0) {
                                    spaceBefore = attrData;
                                } else {
                                    spaceAfter = attrData;
                                }
                            }

                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemNoMem:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemNoMemV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemNoMemA: {
                            reader.Skip(6);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemFunc:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemFuncV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemFuncA: {
                            memToken = token;
                            reader.Skip(2);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ᵰ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ⱉ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemAreaNA: {
                            reader.Skip(2);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.ḥ:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemNoMemNV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.MemNoMemNA: {
                            reader.Skip(2);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.Func:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.FuncV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.FuncA: {
                            int functionIndex = reader.ReadUInt16();
                            FunctionInfo function = this.GetFunctionInfo(record, functionIndex);
                            int argumentCount = function.MinArgs;
                            // A function with a fixed token form must have equal minimum and
                            // maximum arity, so any other entry is reported here.
                            if (argumentCount != function.MaxArgs) {
                                record.OnCorruptData();
                            }

                            // A fixed-arity function pops its argument count and leaves one
                            // result: top moves down to the first argument, which the built node
                            // then replaces.
                            top = top - argumentCount + 1;
                            node = this.CreateFunction(token, functionIndex, top, argumentCount, record.Workbook);
                            break;
                        }
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.FuncVar:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.FuncVarV:
                    case global::FormulaCore.FormulaTokens.FormulaTokenCode.FuncVarA: {
                            int argumentCount = reader.ReadByte();
                            int functionIndex = reader.ReadUInt16();
                            // Function index 255 is a user-defined call whose first stacked
                            // argument is the function name. It is left out of the arity check,
                            // and after the call is built the extra slot is dropped.
                            if (functionIndex == 255) {
                                argumentCount--;
                            }

                            top = top - argumentCount + 1;
                            FunctionInfo function = this.GetFunctionInfo(record, functionIndex);
                            if (argumentCount < function.MinArgs || argumentCount > function.MaxArgs) {
                                record.OnCorruptData();
                            }

                            node = this.CreateFunction(token, functionIndex, top, argumentCount, referenceMode, record.Workbook);
                            if (functionIndex == 255) {
                                top--;
                            }

                            break;
                        }
                    default: {
                            record.OnCorruptData();
                            break;
                        }
                }

                // Every completed node is interned before it is stored, so nodes that are the same
                // are shared across formulas.
                if (node != null) {
                    node = this.Intern(node);
                    if (spaceBefore != 65535) {
                        node = this.Intern(new global::FormulaCore.SpacingNode(spaceBefore, node));
                        spaceBefore = 65535;
                    }

                    // Spacing that comes after an operand is attached only to certain node kinds,
                    // looking through a spacing wrapper that is already there. Otherwise it is
                    // kept for a later node.
                    if (spaceAfter != 65535) {
                        Formula2 inner = node;
                        if (inner is FormulaCore.SpacingNode) {
                            inner = inner.GetChild(0);
                        }

                        // V1 tests 'inner is 壔.痑 && !inner.쀉()' (a function call; 痑 and its 쀉() are declared
                        // nowhere): the three function bases stand for it.
                        if (inner is FormulaCore.VariableArgumentFunction || inner is FormulaCore.FixedArgumentFunction || inner is FormulaCore.IfNode || inner is FormulaCore.ParenNode) {
                            node = this.Intern(new FormulaCore.SpacingNode(spaceAfter, node));
                            spaceAfter = 65535;
                        }
                    }

                    stack[top] = node;
                    filled = top;
                }
            } while (reader.GetRemaining() > 0);
            // A well-formed formula uses up all its bytes and leaves exactly one value on the
            // stack.
            if (reader.GetRemaining() != 0 || top != 0) {
                record.OnCorruptData();
            }

            // The working stack is an array shared with other calls, so the result is read out of
            // slot 0 before it is returned.
            this.OptimizeCells(0, 1);
            result = stack[0];
            result = this.WrapResult(result, referenceMode, wrapImplicit);
            compilerState.state.WorkbookOptions = null;
            return result;
        } catch {
            // On failure, every node still on the stack is released before the exception is passed
            // on, so a partly built tree does not stay in the shared stack.
            if (top > filled) {
                top = filled;
            }

            while (top >= 0) {
                Formula2 pending = stack[top--];
                pending.AddUse();
                pending.ReleaseUse(this);
            }

            compilerState.state.WorkbookOptions = null;
            throw;
        }
    }

    private static Formula2 CreateNameReference(BiffRecordStream record, bool localNames, Worksheet sheet, ref global::FormulaCore.FormulaTokens.TokenReader reader, global::FormulaCore.FormulaTokens.FormulaTokenCode token) {
        FormulaCore.DefinedName definedName = record.Workbook.GetDefinedNamesInternal().GetOrCreateAt(record.Cache.CellReferenceList, reader.ReadUInt16() - 1, localNames);
        // A name that belongs to another sheet is encoded as an external name token. The offset 57
        // + (token - 35) keeps the class variant, that is reference, value or array.
        if (definedName.GetSheet() != null && definedName.GetSheet() != sheet) {
            return new global::FormulaCore.ExternalNameNode(57 + (token - 35), record.Workbook.GetSheetReferences().GetEntryForSheet(definedName.GetSheet()), null, definedName);
        }

        return new global::FormulaCore.DefinedNameNode(token, definedName, sheet);
    }

    internal Formula2 WrapResult(Formula2 formula, FormulaScope referenceMode, bool wrapImplicit) {
        // The & operator here is the non-short-circuit boolean AND, so both operands are
        // evaluated.
#if CALC_UNCALLED_READABLE
        // The set option 꼖.䑓 and the implicit-intersection wrapper 壔.甜 are declared nowhere; without
        // them no formula is wrapped.
        if (wrapImplicit & Host.䑓) {
            formula = this.Intern(new 壔.甜(formula));
        }
#endif

        // The outer wrapper is added only when the formula reports this property and the reference
        // mode is not 삾.
        if (formula.HasLowerCaseFlag() && referenceMode != FormulaScope.Array) {
            formula = this.Intern(new FormulaCore.SingleValueNode(formula));
        }

        return formula;
    }

    private FunctionInfo GetFunctionInfo(BiffRecordStream record, int functionIndex) {
        FunctionInfo function = null;
        // Any index outside the table, or a slot in it with no entry, is reported as an
        // unsupported function.
        if (functionIndex >= 0 && functionIndex < FormatTables.Length) {
            function = FormatTables[functionIndex];
        }

        if (function == null) {
            record.ReportError(string.Format("Unable to read unsupported function {0}", functionIndex.ToString()));
        }

        return function;
    }

    internal Formula2 Intern(Formula2 formula) {
        // While interning is suspended, nodes are returned as they are. InternAlways ignores the
        // suspension.
        if (!isSuspended) {
            return dirtyCells.AddIfNeeded(formula);
        }
        else
            return formula;
    }

    internal Formula2 InternAlways(Formula2 formula) {
        return dirtyCells.AddIfNeeded(formula);
    }

    internal FormulaCore.DefinedName InternName(FormulaCore.DefinedName name) {
        return definedNameCache.AddIfNeeded(name);
    }

    internal Formula2 BuildAddition(Formula2 left, Formula2 right, int position) {
        bool leftConstant, rightConstant;
        double constant = 0;
        // When one operand is a numeric constant, a specialized node keeps the constant, and which
        // node is used depends on the side the constant is on.
        if (this.TryFoldPair(ref left, ref right, position, out leftConstant, out rightConstant, ref constant))
        {
            if (!leftConstant)
            {
                return new FormulaCore.AddConstantNode(left, right, constant);
            }

            return new FormulaCore.ConstantPlusNode(left, right, constant);
        }

        return new FormulaCore.AdditionNode(left, right);
    }

    internal Formula2 CreateAreaReference(global::FormulaCore.FormulaTokens.FormulaTokenCode token, Worksheet sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, FormulaScope referenceMode) {
        if (sheet == null) {
            if (token != global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaV) {
                return new global::FormulaCore.PairArgument(token, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
            }

            return new global::FormulaCore.PairArgumentValue(firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
        }

        if (token != global::FormulaCore.FormulaTokens.FormulaTokenCode.AreaV) {
            return new FormulaCore.SheetAreaReference(token, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode);
        }

        return new FormulaCore.AreaReferenceValue(sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode);
    }

    internal Formula2 CreateExternalAreaReference(global::FormulaCore.FormulaTokens.FormulaTokenCode token, FormulaCore.ExternSheetEntry externalSheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, FormulaScope referenceMode) {
        if (token != global::FormulaCore.FormulaTokens.FormulaTokenCode.Area3dV) {
            return new global::FormulaCore.ExternalAreaReferenceNode(token, externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode);
        }

        return new FormulaCore.ExternalAreaReferenceValue(externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode);
    }

    internal Formula2 BuildDivision(Formula2 left, Formula2 right, int position) {
        bool leftConstant, rightConstant;
        double constant = 0;
        if (this.TryFoldPair(ref left, ref right, position, out leftConstant, out rightConstant, ref constant)) {
            if (leftConstant)
            {
                return new FormulaCore.ConstantLeftDivision(left, right, constant);
            }

            // A constant divisor of zero is not turned into a specialized node, so dividing by it
            // still goes through the general division node.
            if (constant != 0)
            {
                return new FormulaCore.DivideByConstantNode(left, right, constant);
            }
        }

        return new FormulaCore.DivideNode(left, right);
    }

    internal Formula2 CreateFunctionCall(global::FormulaCore.FormulaTokens.FormulaTokenCode token, int functionIndex, Formula2 argument1, Workbook workbook) {
        // These overloads place their arguments in the shared stack at slot 0 and clear those
        // slots afterwards, so they must not be called while a parse is still using the stack.
        Formula2[] arguments = cells;
        arguments[0] = argument1;
        Formula2 call = this.CreateFunction(token, functionIndex, 0, 1, workbook);
        arguments[0] = null;
        return call;
    }

    internal Formula2 CreateFunctionCall(global::FormulaCore.FormulaTokens.FormulaTokenCode token, int functionIndex, Formula2 argument1, Formula2 argument2, Workbook workbook) {
        Formula2[] arguments = cells;
        arguments[0] = argument1;
        arguments[1] = argument2;
        Formula2 call = this.CreateFunction(token, functionIndex, 0, 2, workbook);
        arguments[0] = arguments[1] = null;
        return call;
    }

    internal Formula2 CreateFunctionCall(global::FormulaCore.FormulaTokens.FormulaTokenCode token, int functionIndex, Formula2 argument1, Formula2 argument2, Formula2 argument3, FormulaScope referenceMode, Workbook workbook) {
        Formula2[] arguments = cells;
        arguments[0] = argument1;
        arguments[1] = argument2;
        arguments[2] = argument3;
        Formula2 call = this.CreateFunction(token, functionIndex, 0, 3, workbook);
        arguments[2] = null;
        arguments[0] = arguments[1] = null;
        return call;
    }

    internal Formula2 CreateFunctionCall(global::FormulaCore.FormulaTokens.FormulaTokenCode token, int functionIndex, Formula2 argument1, Formula2 argument2, Formula2 argument3, Formula2 argument4, Workbook workbook) {
        Formula2[] arguments = cells;
        arguments[0] = argument1;
        arguments[1] = argument2;
        arguments[2] = argument3;
        arguments[3] = argument4;
        Formula2 call = this.CreateFunction(token, functionIndex, 0, 4, workbook);
        arguments[3] = null;
        arguments[0] = arguments[1] = arguments[2] = null;
        return call;
    }
}
