internal sealed partial class sg_쓌 : sg_윴
{
    /// <summary>
    /// ReadFormula walks the token stream once and builds an expression tree on the shared array
    /// dlc, with top as the index of the last filled slot (-1 when empty). Leaf tokens increment
    /// top, unary tokens replace operands[top], binary tokens decrement top and combine
    /// operands[top] with operands[top+1], and function tokens collapse their argument slots into
    /// one. Whatever item a case produces is stored at operands[top] after the switch. A
    /// well-formed stream therefore ends with exactly one node in operands[0].
    /// </summary>
    internal sg_썋.od ReadFormula(int length, sg_쎂 reader, sg_썋.싳 linkContext, bool localNames, bool isShared, sg_씎 valueType, sg_썀 sheet, bool reset, bool memAreaDataHandled, bool markFormula, bool refOption)
    {
        // When reader.dcu is set, this.븹(reader) runs before any state is captured or any token is
        // read.
        if (reader.dcu)
        {
            this.븹(reader);
        }
        // operands is the instance's own array, not a local copy, so the CreateFunction overloads
        // below write into the same slots this method uses as its stack.
        sg_썋.od[] operands = dlc;
        int top = -1;
        // state.dnk is pointed at reader.뻴() here and set back to null on both the normal return
        // and the exception path, so it only holds a value while this call runs.
        sg_쓌.rr state = 뻴();
        state.dnk.븹(reader.뻴());
        try
        {
            // The cast requires reader to be an sg_썷 at runtime; any other sg_쎂 would raise
            // InvalidCastException here, as it would at the later casts of reader.
            if (reset)
            {
                ((sg_썷)reader).빏();
            }
            sg_썋.썖.빏 tokens;
            reader.븹(length, out tokens, linkContext);
            // 65535 is the "nothing pending" sentinel for both spacing values. An attribute token
            // sets one of them, and the next node that qualifies consumes it and restores the
            // sentinel.
            ushort spacing = 65535;
            ushort deferredSpacing = 65535;
            // memToken keeps the kind of the most recent 뿦-family or 뿅-family token. The 뻞, 뻩 and
            // 뻴 cases pass it into their nodes, and it is not reset after use, so later operators
            // of those kinds see the same value until another such token arrives.
            sg_썋.썖.비 memToken = sg_썋.썖.비.뿦;
            sg_썋.od result;
            do
            {
                sg_썋.썖.비 token = tokens.비();
                sg_썋.od item = null;
                switch (token)
                {
                    case sg_썋.썖.비.뻿:
                        // Unary form: the new node wraps the current top operand and is written
                        // back to the same slot, so top does not move.
                        item = new sg_썋.켆(operands[top]);
                        break;
                    case sg_썋.썖.비.뼊:
                        // Two tokens of this kind collapse rather than nest: if the operand is
                        // already a 컥, its first child is taken into a 컰 instead of wrapping the 컥
                        // again.
                        sg_썋.컥 number = operands[top] as sg_썋.컥;
                        if (number != null)
                        {
                            item = new sg_썋.컰(number[0]);
                            // When number.뺜() is zero, the 컥 being unwrapped is handed to this.비.
                            if (number.뺜() == 0u)
                            {
                                this.비((sg_썋.od)number);
                            }
                        }
                        else
                        {
                            item = new sg_썋.컥(operands[top]);
                        }
                        break;
                    case sg_썋.썖.비.뼕:
                        item = new sg_썋.췝(operands[top]);
                        break;
                    case sg_썋.썖.비.빚:
                        // Binary form: after top-- the left operand is at operands[top] and the
                        // right one at operands[top+1], and the result overwrites operands[top].
                        // For example, with top at 3, slots 2 and 3 become one node in slot 2 and
                        // top ends at 2.
                        top--;
                        this.븹(top, 2);
                        // CreateAdd is used only while tokens remain after this one. When the
                        // operator is the last token, a plain 쎣 is built without the folding
                        // check.
                        item = tokens.빰() > 0 ? CreateAdd(operands[top], operands[top + 1], top) : new sg_썋.쎣(operands[top], operands[top + 1]);
                        break;
                    case sg_썋.썖.비.빥:
                        top--;
                        this.븹(top, 2);
                        // Same rule as the case above: the helper overload runs only while tokens
                        // remain, otherwise a plain 캮 node is built.
                        item = tokens.빰() > 0 ? this.븹(operands[top], operands[top + 1], top) : new sg_썋.캮(operands[top], operands[top + 1]);
                        break;
                    case sg_썋.썖.비.빰:
                        top--;
                        item = 빏(operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.빻:
                        top--;
                        item = CreateDivide(operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뺆:
                        top--;
                        item = this.비(operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뺑:
                        top--;
                        this.븹(top, 2);
                        item = new sg_썋.쑞(operands[top], operands[top + 1]);
                        break;
                    case sg_썋.썖.비.뺜:
                        top--;
                        // The six cases from 뺜 to 뻓 share the generic this.븹<T> helper, each
                        // passing its own token kind and node type.
                        item = this.븹<sg_썋.촁>(sg_썋.썖.비.뺜, operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뺧:
                        top--;
                        item = this.븹<sg_썋.촌>(sg_썋.썖.비.뺧, operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뺲:
                        top--;
                        item = this.븹<sg_썋.촗>(sg_썋.썖.비.뺲, operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뺽:
                        top--;
                        item = this.븹<sg_썋.촢>(sg_썋.썖.비.뺽, operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뻈:
                        top--;
                        item = this.븹<sg_썋.촭>(sg_썋.썖.비.뻈, operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뻓:
                        top--;
                        item = this.븹<sg_썋.촸>(sg_썋.썖.비.뻓, operands[top], operands[top + 1], top);
                        break;
                    case sg_썋.썖.비.뻞:
                        top--;
                        // These three cases take memToken as it was captured from the last
                        // 뿦-family or 뿅-family token. If no such token was seen, the initial value
                        // 뿦 is passed.
                        item = new sg_썋.쳫(memToken, operands[top], operands[top + 1]);
                        break;
                    case sg_썋.썖.비.뻩:
                        top--;
                        item = new sg_썋.컻(memToken, operands[top], operands[top + 1]);
                        break;
                    case sg_썋.썖.비.뻴:
                        top--;
                        item = new sg_썋.츟(memToken, operands[top], operands[top + 1]);
                        break;
                    case sg_썋.썖.비.뼫:
                        top++;
                        item = dli;
                        break;
                    case sg_썋.썖.비.뼶:
                        // tokens.븹 fills dkp.efc by reference before the node is built from that
                        // same field, so these two calls must stay in this order.
                        tokens.븹(dkp, ref dkp.efc);
                        top++;
                        item = this.븹(ref dkp.efc, reader.뻴());
                        break;
                    // An unrecognised subtype in this token cannot be sized reliably. Setting top
                    // to 0 drops the whole operand stack, and the skip then consumes everything
                    // left. The token itself is replaced by a #NAME? error value.
                    case sg_썋.썖.비.뽁:
                        // reader.dcy is set before the subtype is examined, so it is marked even
                        // when the subtype is a known one.
                        reader.dcy = true;
                        top++;
                        int skipSize;
                        // Known subtypes have fixed payload sizes: 1, 2, 3, 6 and 7 skip 4
                        // positions, and 10 skips 13.
                        switch (tokens.빥())
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 6:
                            case 7:
                                skipSize = 4;
                                break;
                            case 10:
                                skipSize = 13;
                                break;
                            default:
                                // top was already incremented above, so setting it to 0 here makes
                                // the #NAME? item land in operands[0]. Once the loop ends, the top
                                // != 0 check passes, and that error value becomes the whole
                                // result.
                                top = 0;
                                skipSize = tokens.빰();
                                break;
                        }
                        tokens.븹(skipSize);
                        item = this.븹(SpreadsheetGear.ValueError.Name);
                        break;
                    case sg_썋.썖.비.뽗:
                        top++;
                        // The byte read here is cast to sg_쓢, and sg_썀.븹 turns it into the error
                        // value that is pushed.
                        item = this.븹(sg_썀.븹((sg_쓢)(int)tokens.빥()));
                        break;
                    case sg_썋.썖.비.뽢:
                        top++;
                        // Any nonzero byte reads as true.
                        item = 빏(tokens.빥() != 0);
                        break;
                    case sg_썋.썖.비.뽭:
                        top++;
                        int intValue = tokens.븹();
                        item = this.븹(intValue);
                        break;
                    case sg_썋.썖.비.뽸:
                        top++;
                        item = tokens.븹(this);
                        break;
                    case sg_썋.썖.비.뾃:
                    case sg_썋.썖.비.쁪:
                    case sg_썋.썖.비.셑:
                        // Both dimensions are stored as count minus one, and columns are read
                        // before rows. Stored values 2 and 1 give 3 columns and 2 rows. The cell
                        // values then come from reader in row-major order, not from the token
                        // cursor.
                        int columns = ((sg_썷)reader).뺲() + 1;
                        int rows = ((sg_썷)reader).빰() + 1;
                        sg_썋.켜 array = new sg_썋.켜(rows, columns);
                        for (int arrayRow = 0; arrayRow < rows; arrayRow++)
                        {
                            for (int arrayColumn = 0; arrayColumn < columns; arrayColumn++)
                            {
                                array.븹(arrayRow, arrayColumn, reader);
                            }
                        }
                        // czj is set only after every cell has been filled.
                        array.czj = true;
                        top++;
                        item = new sg_썋.쐜(token, array);
                        // After the array node is built, 7 positions of the token's own payload
                        // are skipped.
                        tokens.븹(7);
                        break;
                    case sg_썋.썖.비.뾤:
                    case sg_썋.썖.비.삋:
                    case sg_썋.썖.비.셲:
                        top++;
                        // CreateNameToken reads the name index from tokens itself, so the
                        // 2-position skip has to follow the call.
                        item = CreateNameToken(reader, localNames, sheet, ref tokens, token);
                        tokens.븹(2);
                        break;
                    case sg_썋.썖.비.뾯:
                    case sg_썋.썖.비.삖:
                    case sg_썋.썖.비.셽:
                        {
                            int row = tokens.븹();
                            int column = tokens.븹();
                            // The column word carries flags in its top two bits: 32768 (bit 15)
                            // marks a relative row, and 16384 (bit 14) a relative column. Masking
                            // with 255 keeps the low 8 bits. Example: 49157 has both flags set and
                            // gives column 5.
                            bool rowRelative = (column & 32768) != 0;
                            bool columnRelative = (column & 16384) != 0;
                            column &= 255;
                            if (rowRelative)
                            {
                                // Relative parts are converted with 비 for rows and 븹 for columns,
                                // both given isShared. This happens only after the flags have been
                                // taken from the raw word.
                                row = 비(isShared, row, reader);
                            }
                            if (columnRelative)
                            {
                                column = 븹(isShared, column, reader);
                            }
                            top++;
                            item = this.븹(token, reader.뻿(), row, rowRelative, column, columnRelative, refOption);
                            break;
                        }
                    case sg_썋.썖.비.뾺:
                    case sg_썋.썖.비.삡:
                    case sg_썋.썖.비.솈:
                        {
                            int firstRow = tokens.븹();
                            int lastRow = tokens.븹();
                            int firstColumn = tokens.븹();
                            int lastColumn = tokens.븹();
                            bool firstRowRelative = (firstColumn & 32768) != 0;
                            bool firstColumnRelative = (firstColumn & 16384) != 0;
                            firstColumn &= 255;
                            bool lastRowRelative = (lastColumn & 32768) != 0;
                            bool lastColumnRelative = (lastColumn & 16384) != 0;
                            lastColumn &= 255;
                            // A stored span of rows 0 to 65535 covers the whole 16-bit range and
                            // is widened to 1048575. Likewise, columns 0 to 255 widen to 16383.
                            // Widening runs before relative conversion, so the comparison sees the
                            // raw stored values.
                            if (firstRow == 0 && lastRow == 65535)
                            {
                                lastRow = 1048575;
                            }
                            if (firstColumn == 0 && lastColumn == 255)
                            {
                                lastColumn = 16383;
                            }
                            if (firstRowRelative)
                            {
                                firstRow = 비(isShared, firstRow, reader);
                            }
                            if (firstColumnRelative)
                            {
                                firstColumn = 븹(isShared, firstColumn, reader);
                            }
                            if (lastRowRelative)
                            {
                                // In shared mode, a last row already widened to 1048575 is left
                                // unconverted, so the full-height span survives. Outside shared
                                // mode, even the widened value goes through 비.
                                if (!isShared || lastRow != 1048575)
                                {
                                    lastRow = 비(isShared, lastRow, reader);
                                }
                            }
                            if (lastColumnRelative)
                            {
                                if (!isShared || lastColumn != 16383)
                                {
                                    lastColumn = 븹(isShared, lastColumn, reader);
                                }
                            }
                            top++;
                            item = this.CreateArea(token, reader.뻿(), firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType);
                            break;
                        }
                    case sg_썋.썖.비.뿅:
                    case sg_썋.썖.비.사:
                    case sg_썋.썖.비.솓:
                        // A 뿅-family token maps to the token value three higher, and that value is
                        // what the 뻞, 뻩 and 뻴 cases later receive through memToken.
                        memToken = (sg_썋.썖.비)((int)token + 3);
                        tokens.븹(6);
                        // When the caller has not already handled the area list, its count is read
                        // from reader and areaCount * 8 is passed to reader.뺜. For 3 areas that is
                        // 24.
                        if (!memAreaDataHandled)
                        {
                            int areaCount = ((sg_썷)reader).빰();
                            reader.뺜(areaCount * 8);
                        }
                        break;
                    case sg_썋.썖.비.뿐:
                    case sg_썋.썖.비.삷:
                    case sg_썋.썖.비.솞:
                        tokens.븹(6);
                        break;
                    case sg_썋.썖.비.뿱:
                    case sg_썋.썖.비.샘:
                    case sg_썋.썖.비.솿:
                        tokens.븹(4);
                        top++;
                        // The 4 payload positions are skipped, and only the token kind is kept in
                        // the node.
                        item = new sg_썋.캂(token);
                        break;
                    case sg_썋.썖.비.뿼:
                    case sg_썋.썖.비.샣:
                    case sg_썋.썖.비.쇊:
                        // Same as the case above, with 8 payload positions.
                        tokens.븹(8);
                        top++;
                        item = new sg_썋.쐆(token);
                        break;
                    case sg_썋.썖.비.쀇:
                    case sg_썋.썖.비.샮:
                    case sg_썋.썖.비.쇕:
                        {
                            int row = tokens.븹();
                            int column = tokens.븹();
                            bool rowRelative = (column & 32768) != 0;
                            bool columnRelative = (column & 16384) != 0;
                            column &= 255;
                            if (rowRelative)
                            {
                                // By operator precedence this is (row + v) & 65535 followed by
                                // (row - v) & 1048575, where v is reader.뼊(). A row that stays
                                // below 65536 after adding v comes back unchanged: 3 with v 10
                                // gives 13, then 3. A row that wraps does not: 65535 with v 10
                                // gives 9, then -1 masked to 1048575.
                                row = row + reader.뼊() & 65535;
                                row = row - reader.뼊() & 1048575;
                            }
                            if (columnRelative)
                            {
                                // Columns use the same add-then-subtract with masks 255 and 16383.
                                // For example, 250 with v 10 gives 260 & 255 = 4, then -6 & 16383
                                // = 16378.
                                column = column + reader.뼕() & 255;
                                column = column - reader.뼕() & 16383;
                            }
                            top++;
                            // The node is built for the token value eight lower, using the row and
                            // column already adjusted above.
                            item = this.븹((sg_썋.썖.비)((int)token - 8), reader.뻿(), row, rowRelative, column, columnRelative, refOption);
                            break;
                        }
                    case sg_썋.썖.비.쀒:
                    case sg_썋.썖.비.샹:
                    case sg_썋.썖.비.쇠:
                        {
                            int firstRow = tokens.븹();
                            int lastRow = tokens.븹();
                            int firstColumn = tokens.븹();
                            int lastColumn = tokens.븹();
                            bool firstRowRelative = (firstColumn & 32768) != 0;
                            bool firstColumnRelative = (firstColumn & 16384) != 0;
                            firstColumn &= 255;
                            bool lastRowRelative = (lastColumn & 32768) != 0;
                            bool lastColumnRelative = (lastColumn & 16384) != 0;
                            lastColumn &= 255;
                            // Here the offset is added and wrapped to 16 and 8 bits first, and the
                            // full-span widening test runs on those wrapped values. Only
                            // afterwards is the offset subtracted under the wider masks. Moving
                            // the widening after the subtraction would compare values that are
                            // already in the wider ranges.
                            if (firstRowRelative)
                            {
                                firstRow = firstRow + reader.뼊() & 65535;
                            }
                            if (lastRowRelative)
                            {
                                lastRow = lastRow + reader.뼊() & 65535;
                            }
                            if (firstColumnRelative)
                            {
                                firstColumn = firstColumn + reader.뼕() & 255;
                            }
                            if (lastColumnRelative)
                            {
                                lastColumn = lastColumn + reader.뼕() & 255;
                            }
                            if (firstRow == 0 && lastRow == 65535)
                            {
                                lastRow = 1048575;
                            }
                            if (firstColumn == 0 && lastColumn == 255)
                            {
                                lastColumn = 16383;
                            }
                            if (firstRowRelative)
                            {
                                firstRow = firstRow - reader.뼊() & 1048575;
                            }
                            if (lastRowRelative)
                            {
                                lastRow = lastRow - reader.뼊() & 1048575;
                            }
                            if (firstColumnRelative)
                            {
                                firstColumn = firstColumn - reader.뼕() & 16383;
                            }
                            if (lastColumnRelative)
                            {
                                lastColumn = lastColumn - reader.뼕() & 16383;
                            }
                            top++;
                            // As with the single-cell case, the area is built for the token value
                            // eight lower.
                            item = this.CreateArea((sg_썋.썖.비)((int)token - 8), reader.뻿(), firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType);
                            break;
                        }
                    case sg_썋.썖.비.쀳:
                    case sg_썋.썖.비.섚:
                    case sg_썋.썖.비.숁:
                        {
                            sg_썋.싾 externalSheet = tokens.븹(reader);
                            // Stored name indexes are one-based, so a stored 1 selects entry 0.
                            // The 2 positions after the index are skipped.
                            int nameIndex = tokens.븹() - 1;
                            tokens.븹(2);
                            sg_썋.싳 linkedName = null;
                            sg_썋.켲 localName = null;
                            top++;
                            // An unresolved external sheet yields #N/A instead of a name node. top
                            // was already incremented, so the error still fills the new slot.
                            if (externalSheet == null)
                            {
                                item = this.븹(SpreadsheetGear.ValueError.NA);
                            }
                            else
                            {
                                // The linked-name table is used only when it exists and holds at
                                // least one entry. Otherwise the index is looked up among local
                                // names through reader.뻴().쁉(), passing localNames.
                                if (externalSheet.뺜().뼊() != null && ((sg_앦<sg_썋.싳>.gy)externalSheet.뺜().뼊()).빰() != 0)
                                {
                                    // When 뺲() is true and 뻴() is false on that link, reader.야()
                                    // is called before the table is indexed.
                                    if (externalSheet.뺜().뺲() && !externalSheet.뺜().뻴())
                                    {
                                        reader.야();
                                    }
                                    linkedName = externalSheet.뺜().뼊()[(sg_썷)reader, nameIndex];
                                }
                                else
                                {
                                    localName = reader.뻴().쁉().븹(reader.dcr.빥, nameIndex, localNames);
                                }
                                item = new sg_썋.춱(token, externalSheet, linkedName, localName);
                            }
                            break;
                        }
                    case sg_썋.썖.비.쀾:
                    case sg_썋.썖.비.섥:
                    case sg_썋.썖.비.숌:
                        {
                            sg_썋.싾 externalSheet = tokens.븹(reader);
                            int row = tokens.븹();
                            int column = tokens.븹();
                            bool rowRelative = (column & 32768) != 0;
                            bool columnRelative = (column & 16384) != 0;
                            column &= 255;
                            if (rowRelative)
                            {
                                row = 비(isShared, row, reader);
                            }
                            if (columnRelative)
                            {
                                column = 븹(isShared, column, reader);
                            }
                            top++;
                            // As with external names, an unresolved sheet gives #N/A instead of a
                            // reference.
                            item = externalSheet != null ? this.븹(token, externalSheet, row, rowRelative, column, columnRelative, refOption) : this.븹(SpreadsheetGear.ValueError.NA);
                            break;
                        }
                    case sg_썋.썖.비.쁉:
                    case sg_썋.썖.비.섰:
                    case sg_썋.썖.비.숗:
                        {
                            sg_썋.싾 externalSheet = tokens.븹(reader);
                            int firstRow = tokens.븹();
                            int lastRow = tokens.븹();
                            int firstColumn = tokens.븹();
                            int lastColumn = tokens.븹();
                            bool firstRowRelative = (firstColumn & 32768) != 0;
                            bool firstColumnRelative = (firstColumn & 16384) != 0;
                            firstColumn &= 255;
                            bool lastRowRelative = (lastColumn & 32768) != 0;
                            bool lastColumnRelative = (lastColumn & 16384) != 0;
                            lastColumn &= 255;
                            // The same widening order and shared-mode exception as in the local
                            // area case apply here, before the sheet is checked.
                            if (firstRow == 0 && lastRow == 65535)
                            {
                                lastRow = 1048575;
                            }
                            if (firstColumn == 0 && lastColumn == 255)
                            {
                                lastColumn = 16383;
                            }
                            if (firstRowRelative)
                            {
                                firstRow = 비(isShared, firstRow, reader);
                            }
                            if (firstColumnRelative)
                            {
                                firstColumn = 븹(isShared, firstColumn, reader);
                            }
                            if (lastRowRelative)
                            {
                                if (!isShared || lastRow != 1048575)
                                {
                                    lastRow = 비(isShared, lastRow, reader);
                                }
                            }
                            if (lastColumnRelative)
                            {
                                if (!isShared || lastColumn != 16383)
                                {
                                    lastColumn = 븹(isShared, lastColumn, reader);
                                }
                            }
                            top++;
                            item = externalSheet != null ? this.CreateArea(token, externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType) : this.븹(SpreadsheetGear.ValueError.NA);
                            break;
                        }
                    case sg_썋.썖.비.쁔:
                    case sg_썋.썖.비.섻:
                    case sg_썋.썖.비.숢:
                        {
                            top++;
                            // top is incremented before the sheet is read. Either an #N/A or a 캍
                            // fills the slot, and the 4 payload positions are skipped afterwards.
                            sg_썋.싾 externalSheet = tokens.븹(reader);
                            sg_썋.od errorRef;
                            if (externalSheet == null)
                            {
                                errorRef = this.븹(SpreadsheetGear.ValueError.NA);
                            }
                            else
                            {
                                errorRef = new sg_썋.캍(token, externalSheet);
                            }
                            item = errorRef;
                            tokens.븹(4);
                            break;
                        }
                    case sg_썋.썖.비.쁟:
                    case sg_썋.썖.비.셆:
                    case sg_썋.썖.비.숭:
                        {
                            top++;
                            // Same pattern as the case above, building a 쐑 and skipping 8 payload
                            // positions.
                            sg_썋.싾 externalSheet = tokens.븹(reader);
                            sg_썋.od errorArea;
                            if (externalSheet == null)
                            {
                                errorArea = this.븹(SpreadsheetGear.ValueError.NA);
                            }
                            else
                            {
                                errorArea = new sg_썋.쐑(token, externalSheet);
                            }
                            item = errorArea;
                            tokens.븹(8);
                            break;
                        }
                    case sg_썋.썖.비.비:
                        // These two tokens, like the default case, call reader.야() and produce no
                        // item, so nothing is written to the stack.
                        reader.야();
                        break;
                    case sg_썋.썖.비.빏:
                        reader.야();
                        break;
                    case sg_썋.썖.비.뼠:
                        // Like the other unary cases, this replaces the top slot in place.
                        item = new sg_썋.췒(operands[top]);
                        break;
                    case sg_썋.썖.비.뽌:
                        {
                            // The attribute flags are tested in a fixed order, and only the first
                            // match acts: 비, then 빚, then 빥.
                            sg_썋.썖.븹 attributeType = (sg_썋.썖.븹)tokens.빥();
                            ushort attributeData = tokens.븹();
                            if ((attributeType & sg_썋.썖.븹.비) != 0)
                            {
                                // The skip covers attributeData + 1 entries of two positions each;
                                // attributeData 3 skips 8.
                                tokens.븹((attributeData + 1) * 2);
                            }
                            else if ((attributeType & sg_썋.썖.븹.빚) != 0)
                            {
                                // 쭵 wraps the top operand with the 삀 token kind and replaces it in
                                // place.
                                item = new sg_썋.쭵(sg_썋.썖.비.삀, operands[top]);
                            }
                            else if ((attributeType & sg_썋.썖.븹.빥) != 0)
                            {
                                // The bit with value 4 in attributeData sends the value to
                                // deferredSpacing instead of spacing.
                                if ((attributeData & 4) == 0)
                                {
                                    spacing = attributeData;
                                }
                                else
                                {
                                    deferredSpacing = attributeData;
                                }
                            }
                            break;
                        }
                    case sg_썋.썖.비.뿛:
                    case sg_썋.썖.비.샂:
                    case sg_썋.썖.비.솩:
                        // This family and the two below only skip their payload (6, 2 and 2
                        // positions) and produce no node.
                        tokens.븹(6);
                        break;
                    case sg_썋.썖.비.뿦:
                    case sg_썋.썖.비.샍:
                    case sg_썋.썖.비.솴:
                        // The latest 뿦-family token becomes memToken for any following 뻞, 뻩 or 뻴
                        // operator.
                        memToken = token;
                        tokens.븹(2);
                        break;
                    case sg_썋.썖.비.쀝:
                    case sg_썋.썖.비.섄:
                    case sg_썋.썖.비.쇫:
                        tokens.븹(2);
                        break;
                    case sg_썋.썖.비.쀨:
                    case sg_썋.썖.비.섏:
                    case sg_썋.썖.비.쇶:
                        tokens.븹(2);
                        break;
                    case sg_썋.썖.비.뾎:
                    case sg_썋.썖.비.쁵:
                    case sg_썋.썖.비.셜:
                        {
                            int functionIndex = tokens.븹();
                            sg_썋.쌵 function = this.GetFunction(reader, functionIndex);
                            // The fixed form takes its argument count from the table's 빏.
                            // reader.야() is called when that differs from 빚, the upper bound the
                            // variable form checks against.
                            int argumentCount = function.빏;
                            if (argumentCount != function.빚)
                            {
                                reader.야();
                            }
                            // The arguments occupy the top argumentCount slots; top moves to the
                            // first of them, and the node replaces them all. For example, top 4
                            // with 3 arguments gives top 2, so slots 2 to 4 become one. With zero
                            // arguments, top rises by one and a new slot is pushed.
                            top = top - argumentCount + 1;
                            item = this.븹(token, functionIndex, top, argumentCount, reader.뻴());
                            break;
                        }
                    case sg_썋.썖.비.뾙:
                    case sg_썋.썖.비.삀:
                    case sg_썋.썖.비.셧:
                        {
                            int argumentCount = tokens.빥();
                            int functionIndex = tokens.븹();
                            // Index 255 passes one fewer argument. With top 4 and a stored count
                            // of 3, the function gets 2 arguments starting at slot 3. The top--
                            // below then stores the node in slot 2, so three slots still collapse
                            // into one.
                            if (functionIndex == 255)
                            {
                                argumentCount--;
                            }
                            top = top - argumentCount + 1;
                            sg_썋.쌵 function = this.GetFunction(reader, functionIndex);
                            // A count outside the inclusive range 빏 to 빚 calls reader.야() before
                            // the node is built.
                            if (argumentCount < function.빏 || argumentCount > function.빚)
                            {
                                reader.야();
                            }
                            item = this.븹(token, functionIndex, top, argumentCount, valueType, reader.뻴());
                            if (functionIndex == 255)
                            {
                                top--;
                            }
                            break;
                        }
                    default:
                        reader.야();
                        break;
                }
                // Each produced item goes through Intern. A pending spacing wraps it at once in an
                // interned 쐽. A pending deferredSpacing waits for an item that, after unwrapping
                // one 쐽 level, is a 얇 with 빏() false or a 췒.
                if (item != null)
                {
                    item = Intern(item);
                    if (spacing != 65535)
                    {
                        item = Intern(new sg_썋.쐽(spacing, item));
                        spacing = 65535;
                    }
                    if (deferredSpacing != 65535)
                    {
                        sg_썋.od inner = item;
                        if (inner is sg_썋.쐽)
                        {
                            inner = inner[0];
                        }
                        if (inner is sg_썋.얇 && !inner.빏() || inner is sg_썋.췒)
                        {
                            item = Intern(new sg_썋.쐽(deferredSpacing, item));
                            deferredSpacing = 65535;
                        }
                    }
                    // Only non-null items are stored, so skip-only tokens leave the stack
                    // untouched.
                    operands[top] = item;
                }
            } while (tokens.빰() > 0);
            // The loop stops once the remaining count is zero or below, so a nonzero count here
            // can only be negative. Either that or a stack not holding exactly one node calls
            // reader.야().
            if (tokens.빰() != 0 || top != 0)
            {
                reader.야();
            }
            this.븹(0, 1);
            result = operands[0];
            result = this.WrapRoot(result, valueType, markFormula);
            state.dnk.븹((sg_쌵)null);
            return result;
        }
        catch
        {
            // On any exception, each node still on the stack, from top down to slot 0, gets 썀()
            // and then 썬(this). After that state.dnk is cleared and the exception is rethrown with
            // its original stack trace.
            while (top >= 0)
            {
                sg_썋.od operand = operands[top--];
                operand.썀();
                operand.썬(this);
            }
            state.dnk.븹((sg_쌵)null);
            throw;
        }
    }

    /// <summary>
    /// Name indexes from tokens are one-based. If the name's sheet is set and is not the given
    /// sheet (compared by reference, so no overloaded equality runs), the token is remapped to 57 +
    /// (token - 35), turning 35 into 57. A 춱 is then built for that sheet via reader.뻴().쀾(). Names
    /// with no sheet take the 춦 path.
    /// </summary>
    private static sg_썋.od CreateNameToken(sg_쎂 reader, bool localNames, sg_썀 sheet, ref sg_썋.썖.빏 tokens, sg_썋.썖.비 token)
    {
        sg_썋.켲 name = reader.뻴().쁉().븹(reader.dcr.빥, tokens.븹() - 1, localNames);
        if (name.뻿() != null && (object)name.뻿() != (object)sheet)
        {
            return new sg_썋.춱((sg_썋.썖.비)(57 + ((int)token - 35)), reader.뻴().쀾().븹(name.뻿()), null, name);
        }
        return new sg_썋.춦(token, name, sheet);
    }

    /// <summary>
    /// The non-short-circuit &amp; evaluates dkp.쉎 even when markFormula is false. The 야 wrap comes
    /// first, so the 뾯() test sees the possibly wrapped root; both wrappers are interned.
    /// </summary>
    internal sg_썋.od WrapRoot(sg_썋.od root, sg_씎 valueType, bool markFormula)
    {
        if (markFormula & dkp.쉎)
        {
            root = Intern(new sg_썋.야(root));
        }
        if (root.뾯() && valueType != sg_씎.빏)
        {
            root = Intern(new sg_썋.쐧(root));
        }
        return root;
    }

    /// <summary>
    /// Returns dkt[functionIndex]. A negative or too-large index, or an empty table slot, leaves
    /// function null and passes a message naming the index to reader.얇 before returning.
    /// </summary>
    private sg_썋.쌵 GetFunction(sg_쎂 reader, int functionIndex)
    {
        sg_썋.쌵 function = null;
        if (functionIndex >= 0 && functionIndex < dkt.Length)
        {
            function = dkt[functionIndex];
        }
        if (function == null)
        {
            reader.얇(string.Format("Unable to read unsupported function {0}", functionIndex.ToString()));
        }
        return function;
    }

    /// <summary>
    /// Returns 쁔.비(node) unless dlw is set, in which case the node comes back as given.
    /// InternAlways below ignores dlw.
    /// </summary>
    internal sg_썋.od Intern(sg_썋.od node)
    {
        if (!dlw)
        {
            return 쁔.비(node);
        }
        return node;
    }

    internal sg_썋.od InternAlways(sg_썋.od node)
    {
        return 쁔.비(node);
    }

    /// <summary>
    /// The helper may replace left and right through ref and reports flag and constant. When it
    /// returns true, flag chooses 쎮 over 쎹, and both carry the constant. Otherwise a plain 쎘 is
    /// built from the operands.
    /// </summary>
    internal sg_썋.od CreateAdd(sg_썋.od left, sg_썋.od right, int index)
    {
        bool flag, unused;
        double constant = 0d;
        if (this.븹(ref left, ref right, index, out flag, out unused, ref constant))
        {
            if (!flag)
            {
                return new sg_썋.쎹(left, right, constant);
            }
            return new sg_썋.쎮(left, right, constant);
        }
        return new sg_썋.쎘(left, right);
    }

    /// <summary>
    /// A null sheet gives the sheet-less node types, oh or 쏏 for 삡, and valueType is not passed to
    /// them. With a sheet, the result is 쏚, or 쏥 for 삡.
    /// </summary>
    internal sg_썋.od CreateArea(sg_썋.썖.비 token, sg_썀 sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, sg_씎 valueType)
    {
        if (sheet == null)
        {
            if (token != sg_썋.썖.비.삡)
            {
                return new sg_썋.oh(token, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
            }
            return new sg_썋.쏏(firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
        }
        if (token != sg_썋.썖.비.삡)
        {
            return new sg_썋.쏚(token, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType);
        }
        return new sg_썋.쏥(sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType);
    }

    /// <summary>
    /// 섰 tokens get 쏻; every other token kind gets oi, which keeps the token.
    /// </summary>
    internal sg_썋.od CreateArea(sg_썋.썖.비 token, sg_썋.싾 externalSheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, sg_씎 valueType)
    {
        if (token != sg_썋.썖.비.섰)
        {
            return new sg_썋.oi(token, externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType);
        }
        return new sg_썋.쏻(externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, valueType);
    }

    /// <summary>
    /// When the helper returns true, flag selects ol. Without flag, a nonzero constant selects om,
    /// and a zero constant falls through to a plain 쑴, as when the helper returns false.
    /// </summary>
    internal sg_썋.od CreateDivide(sg_썋.od left, sg_썋.od right, int index)
    {
        bool flag, unused;
        double constant = 0d;
        if (this.븹(ref left, ref right, index, out flag, out unused, ref constant))
        {
            if (flag)
            {
                return new sg_썋.ol(left, right, constant);
            }
            if (constant != 0d)
            {
                return new sg_썋.om(left, right, constant);
            }
        }
        return new sg_썋.쑴(left, right);
    }

    /// <summary>
    /// Each overload loads its arguments into slots 0 onward of the shared dlc array and builds the
    /// node with top 0 and the argument count. It then nulls those slots so the array keeps no
    /// references to them. Because dlc is also ReadFormula's operand stack, these slots overlap
    /// that stack.
    /// </summary>
    internal sg_썋.od CreateFunction(sg_썋.썖.비 token, int functionIndex, sg_썋.od argument, sg_쌵 state)
    {
        sg_썋.od[] operands = dlc;
        operands[0] = argument;
        sg_썋.od result = this.븹(token, functionIndex, 0, 1, state);
        operands[0] = null;
        return result;
    }

    /// <summary>
    /// Two-argument form: slots 0 and 1, with a count of 2.
    /// </summary>
    internal sg_썋.od CreateFunction(sg_썋.썖.비 token, int functionIndex, sg_썋.od first, sg_썋.od second, sg_쌵 state)
    {
        sg_썋.od[] operands = dlc;
        operands[0] = first;
        operands[1] = second;
        sg_썋.od result = this.븹(token, functionIndex, 0, 2, state);
        operands[0] = operands[1] = null;
        return result;
    }

    /// <summary>
    /// Three-argument form: slots 0 to 2, with a count of 3.
    /// </summary>
    internal sg_썋.od CreateFunction(sg_썋.썖.비 token, int functionIndex, sg_썋.od first, sg_썋.od second, sg_썋.od third, sg_씎 valueType, sg_쌵 state)
    {
        sg_썋.od[] operands = dlc;
        operands[0] = first;
        operands[1] = second;
        operands[2] = third;
        sg_썋.od result = this.븹(token, functionIndex, 0, 3, state);
        operands[0] = operands[1] = operands[2] = null;
        return result;
    }

    /// <summary>
    /// Four-argument form: slots 0 to 3, all cleared together after the build.
    /// </summary>
    internal sg_썋.od CreateFunction(sg_썋.썖.비 token, int functionIndex, sg_썋.od first, sg_썋.od second, sg_썋.od third, sg_썋.od fourth, sg_쌵 state)
    {
        sg_썋.od[] operands = dlc;
        operands[0] = first;
        operands[1] = second;
        operands[2] = third;
        operands[3] = fourth;
        sg_썋.od result = this.븹(token, functionIndex, 0, 4, state);
        operands[0] = operands[1] = operands[2] = operands[3] = null;
        return result;
    }
}
