/*
 * Implements data validation, outline levels and page breaks nested in a worksheet class.
 * IsValidValue loads the cell's value into currentCell and checks it by type. Numeric types
 * compare against formula1 and formula2 through EvaluateNumber. List defers to IsInList, which
 * matches currentCell against the items GetExpressions builds and caches in ListItems and
 * ListCells. Validations are read from XML attributes and formula elements and written as binary
 * records of up to 512 areas. Outline recomputes its level counts lazily from the sheet's flag
 * runs after MarkRowsDirty or MarkColumnsDirty, and PageBreakCollection keeps breaks sorted by
 * location, shifting or dropping them as rows and columns move.
 */
using System;

internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝> {
    // Nested types
    internal partial class DataValidationTable {
        // Nested types
        internal partial class DataValidation {
            // Methods

            internal bool IsValidValue(sg_徑 range, int row) {
                // When ꂪ() is set and range.ꑦ(row) is false, the value passes at once, so no type
                // or operator check runs for that row.
                if (ꂪ() && !range.ꑦ(row))
                    return true;
                SpreadsheetGear.ValidationType validationType = ꜳ();
                // currentCell is reused across calls and created only on first need, so after a
                // call it holds the value of the last row checked.
                sg_啌.NumberResult result = currentCell;
                // For every type except Custom and InputOnly, the cell value is loaded into
                // currentCell first. IsInList reads currentCell later, so this load must happen
                // before the List case is reached.
                if (validationType != SpreadsheetGear.ValidationType.Custom && validationType != SpreadsheetGear.ValidationType.InputOnly) {
                    if (result == null)
                        currentCell = result = new sg_啌.NumberResult(false);
                    range.鳮(row, result, true);
                }
                double value;
                // context.eao is passed by reference to the conversions below and queried with 뜒()
                // afterwards; EvaluateNumber treats a true 뜒() as failure.
                sg_煎 calculator = sheet.GetCalcEngine();
                sg_煎.Context context = calculator.뜒();
                // All formulas are evaluated at the given row paired with the range's dtf column.
                int column = range.dtf;
                switch (ꜳ()) {
                    case SpreadsheetGear.ValidationType.Custom:
                        // Custom evaluates formula1 at this row and column. The cell passes only
                        // when the result converts to true and result.뫎() is false, and a missing
                        // formula1 rejects every value.
                        if (formula1.鳮() != null) {
                            result = calculator.鳮(sheet, formula1.鳮(), row, column, true);
                            bool isTrue = result.ToBoolOr(ref context.eao, false);
                            return !result.뫎() & isTrue;
                        }
                        return false;
                    // Whole numbers must pass 뮽() and have no fractional part. For example, 7 goes
                    // on to the operator check, while 7.25 fails because Math.Floor gives 7.
                    case SpreadsheetGear.ValidationType.WholeNumber: {
                            if (!result.뮽())
                                return false;
                            value = result.NumberValue;
                            if (Math.Floor(value) != value)
                                return false;
                            break;
                        }
                    case SpreadsheetGear.ValidationType.Decimal: {
                            if (!result.뮽())
                                return false;
                            value = result.NumberValue;
                            break;
                        }
                    // Date and Time share one rule: after 뮽(), the number must also be accepted by
                    // sg_溁.鷝 under the workbook's Date1904 setting before the operator check.
                    case SpreadsheetGear.ValidationType.Date:
                    case SpreadsheetGear.ValidationType.Time: {
                            if (!result.뮽())
                                return false;
                            value = result.NumberValue;
                            if (!sg_溁.鷝(value, sheet.Owner.Date1904))
                                return false;
                            break;
                        }
                    case SpreadsheetGear.ValidationType.InputOnly:
                        return true;
                    // TextLength resets the status and writes the result into the book's shared
                    // esb buffer. It then compares esb.ꍷ() against the bounds instead of the
                    // cell's number, and a failed conversion rejects the value.
                    case SpreadsheetGear.ValidationType.TextLength: {
                            context.eao.죏();
                            result.黌(ref context.eao, ref sheet.Book.esb);
                            if (context.eao.뜒())
                                return false;
                            value = sheet.Book.esb.ꍷ();
                            break;
                        }
                    // List skips the operator step; membership alone decides.
                    case SpreadsheetGear.ValidationType.List:
                        return IsInList(row, column);
                    // Any other type accepts the value.
                    default:
                        return true;
                }
                // formula1 gives the first bound; when it is absent, EvaluateNumber returns
                // Double.MaxValue. A failed evaluation rejects the value instead of falling back
                // to a default.
                bool failed = false;
                double bound = EvaluateNumber(formula1.鳮(), row, column, Double.MaxValue, ref failed);
                if (failed)
                    return false;
                // comparison holds MathFunctions.鳮 applied to value and bound, and every operator
                // below tests only its sign against zero.
                int comparison = MathFunctions.鳮(ref value, ref bound);
                switch (ꍷ()) {
                    // Default is handled like Between, and formula2 is evaluated only for these
                    // two operators. With bounds 1 and 10, value 5 gives comparison >= 0 and
                    // upperComparison <= 0, so Default accepts it and NotBetween rejects it; value
                    // 12 reverses both outcomes.
                    case SpreadsheetGear.ValidationOperator.Default:
                    case SpreadsheetGear.ValidationOperator.NotBetween: {
                            double upperBound = EvaluateNumber(formula2.鳮(), row, column, Double.MinValue, ref failed);
                            if (failed)
                                return false;
                            int upperComparison = MathFunctions.鳮(ref value, ref upperBound);
                            return ꍷ() == SpreadsheetGear.ValidationOperator.Default ? comparison >= 0 && upperComparison <= 0 : comparison < 0 || upperComparison > 0;
                        }
                    case SpreadsheetGear.ValidationOperator.Equal: return comparison == 0;
                    case SpreadsheetGear.ValidationOperator.Greater: return comparison > 0;
                    case SpreadsheetGear.ValidationOperator.GreaterEqual: return comparison >= 0;
                    case SpreadsheetGear.ValidationOperator.Less: return comparison < 0;
                    case SpreadsheetGear.ValidationOperator.LessEqual: return comparison <= 0;
                    case SpreadsheetGear.ValidationOperator.NotEqual: return comparison != 0;
                    // Unknown operators accept the value.
                    default: return true;
                }
            }

            /// <summary>
            /// Returns the list items for a List validation at the given cell and reports whether
            /// formula1 is an inline list. It also sets HasEmptyItem and ListCells, which IsInList
            /// reads right after. Inline lists are split once and kept; reference results are
            /// cached against the engine version and the cell, so repeated calls for the same cell
            /// reuse ListItems.
            /// </summary>
            internal string[] GetExpressions(int row, int column, out bool isExplicitList) {
                sg_煎 calculator = sheet.GetCalcEngine();
                sg_煎.Context context = calculator.뜒();
                isExplicitList = false;
                sg_啌.ArgumentInfo formula = formula1.鳮();
                // Without formula1 the list is empty, and an existing empty array is reused rather
                // than allocating another.
                if (formula == null) {
                    HasEmptyItem = false;
                    ListCells = null;
                    if (ListItems == null || ListItems.Length != 0)
                        ListItems = new string[0];
                }
                else if ((object)formula is sg_啌.纡) {
                    HasEmptyItem = false;
                    ListCells = null;
                    isExplicitList = true;
                    // The split result stays in ListItems and is reused on later calls, because an
                    // inline list does not depend on the cell.
                    if (ListItems == null) {
                        sg_뎗 book = sheet.Book;
                        sg_ꝴ text = ((sg_啌.纡)(object)formula).黌();
                        // The item count is one more than the number of zero separators, so two
                        // separators give three items.
                        int itemCount = 1;
                        int length = text.ꍷ();
                        for (int i = 0; i < length; i++) {
                            if (text.ꂪ(i) == 0)
                                itemCount++;
                        }
                        ListItems = new string[itemCount];
                        int position = 0;
                        for (int item = 0; item < itemCount; item++) {
                            // Each item is built in the book's shared esb buffer, which is cleared
                            // first. Spaces are dropped only while the buffer is still empty, so "
                            // Yes" becomes "Yes" but "Yes No" keeps its inner space.
                            book.esb.ꆙ(0);
                            while (position < length) {
                                char ch = text.ꂪ(position++);
                                if (ch == 0)
                                    break;
                                if (ch != ' ' || book.esb.ꍷ() != 0)
                                    book.esb.龻(ch);
                            }
                            ListItems[item] = book.esb.ToString();
                        }
                    }
                }
                else if (CachedVersion != calculator.벬() || CachedRow != row || CachedColumn != column) {
                    sg_啌.蟷 reference = calculator.鳮(sheet, formula, row, column, false);
                    // Evaluation is bracketed by ힿ() here and 퐃() in the finally block, so the
                    // pair stays matched even when an exception escapes or the early return below
                    // is taken.
                    context.eao.ힿ();
                    try {
                        CachedVersion = calculator.뺊();
                        CachedRow = row;
                        CachedColumn = column;
                        HasEmptyItem = false;
                        ListCells = null;
                        int rows = 0;
                        int columns = 0;
                        int firstRow = 0;
                        int firstColumn = 0;
                        sg_悀 cells = null;
                        sg_呝 valueSheet = null;
                        // Only a successful evaluation sets the shape. Kinds 5 and 6 give a single
                        // cell at dlo/dlk, and kinds 7 and 8 give an area of ꤑ() rows by 鷝()
                        // columns starting at dlp/dll. Any other result leaves rows and columns at
                        // zero.
                        if (!context.eao.뜒()) {
                            sg_啌.觕 kind = reference.ꨀ();
                            switch ((int)kind) {
                                case 5:
                                case 6: {
                                        rows = columns = 1;
                                        firstRow = reference.dlo;
                                        firstColumn = reference.dlk;
                                        cells = reference.鳮();
                                        break;
                                    }
                                case 7:
                                case 8: {
                                        rows = reference.ꤑ();
                                        columns = reference.鷝();
                                        firstRow = reference.dlp;
                                        firstColumn = reference.dll;
                                        cells = reference.鳮();
                                        break;
                                    }
                            }
                        }
                        // The list must be one row or one column. A two-dimensional area, or the
                        // zero rows and columns left by an error or an unhandled kind, yields an
                        // empty list; a 1-by-5 or 5-by-1 area continues.
                        if (rows != 1 && columns != 1) {
                            if (ListItems == null || ListItems.Length != 0) {
                                ListItems = new string[0];
                            }
                            return ListItems;
                        }
                        if (cells != null) {
                            valueSheet = cells.Worksheet;
                            // A vertical list is trimmed to cells.궼(firstColumn).ꑦ() minus
                            // firstRow, never below 1; for example, 1000 rows from row 10 with
                            // that count at 25 leave 15. A horizontal list is capped at
                            // ColumnCapacity() minus firstColumn, also at least 1.
                            if (rows > columns) {
                                rows = reference.dll < cells.ColumnCapacity() ? Math.Max(1, Math.Min(rows, cells.궼(firstColumn).ꑦ() - firstRow)) : 1;
                            }
                            else {
                                columns = Math.Max(1, Math.Min(columns, cells.ColumnCapacity() - firstColumn));
                            }
                        }
                        // ListItems is allocated at full length and trimmed at the end to the
                        // entries actually filled.
                        ListItems = new string[Math.Max(rows, columns)];
                        sg_啌.NumberResult cellValue = context.eao.edb;
                        int filled = 0;
                        int index = 0;
                        // The row and column parameters are reused as loop counters; their
                        // original values are already saved in CachedRow and CachedColumn.
                        for (row = 0; row < rows; row++) {
                            for (column = 0; column < columns; column++) {
                                // Cells for which cells.맟 is false are skipped but still advance
                                // index. When a later cell is filled, the gap is padded with empty
                                // strings and HasEmptyItem is set. For example, with positions 0
                                // and 2 present and 1 skipped, the list becomes item, "", item,
                                // while a skipped last position is simply trimmed.
                                if (cells == null || cells.맟(row + firstRow, column + firstColumn)) {
                                    context.eao.죏();
                                    reference.鷝(ref context.eao, row, column, cellValue);
                                    // For cells on a sheet, each item's value is also kept in
                                    // ListCells so IsInList can compare numbers directly. Text
                                    // values are used as they are; other values take the string
                                    // valueSheet.꺫 returns for that cell.
                                    if (valueSheet != null) {
                                        while (filled < index) {
                                            HasEmptyItem = true;
                                            ListItems[filled++] = "";
                                        }
                                        if (ListCells == null)
                                            ListCells = new sg_啌.NumberResult[ListItems.Length];
                                        sg_啌.NumberResult item = ListCells[filled] = new sg_啌.NumberResult(false);
                                        cellValue.黌(ref context.eao, item);
                                        if (item.뺊()) {
                                            if (item.TextValue.ꆙ())
                                                HasEmptyItem = true;
                                            ListItems[filled] = item.TextValue.ToString();
                                        }
                                        else {
                                            ListItems[filled] = valueSheet.꺫(row + firstRow, column + firstColumn);
                                        }
                                        filled++;
                                    }
                                    else if (!context.eao.뜒()) {
                                        while (filled < index) {
                                            HasEmptyItem = true;
                                            ListItems[filled++] = "";
                                        }
                                        if (!cellValue.뺊()) {
                                            cellValue.黌(ref context.eao, ref cellValue.TextValue);
                                        }
                                        if (cellValue.TextValue.ꍷ() == 0) {
                                            HasEmptyItem = true;
                                        }
                                        ListItems[filled++] = cellValue.TextValue.ToString();
                                    }
                                }
                                index++;
                            }
                        }
                        // When positions were skipped at the end, the array is copied down to the
                        // filled length so callers see no trailing nulls.
                        if (filled != ListItems.Length) {
                            string[] trimmed = new string[filled];
                            ArrayUtil.鳮(ListItems, trimmed, filled);
                            ListItems = trimmed;
                        }
                    }
                    finally {
                        context.eao.퐃();
                    }
                }
                return ListItems;
            }

            /// <summary>
            /// Matches currentCell, loaded by IsValidValue, against the items from GetExpressions.
            /// The match rule depends on the value's kind, and any kind without a case is rejected.
            /// </summary>
            internal bool IsInList(int row, int column) {
                sg_煎 calculator = sheet.GetCalcEngine();
                sg_煎.Context context = calculator.뜒();
                bool isExplicitList;
                string[] items = GetExpressions(row, column, out isExplicitList);
                // When ꂪ() is set and the list contains an empty item, every value passes; the
                // non-short-circuit & evaluates both sides.
                if (ꂪ() & HasEmptyItem)
                    return true;
                sg_啌.觕 kind = currentCell.쉆();
                switch (kind) {
                    // Text values: inline lists compare with TextValue.ꕕ, while reference lists
                    // use the comparer from sheet.웱(). The first match returns true.
                    case sg_啌.觕.黌: {
                            for (int i = 0; i < items.Length; i++) {
                                string item = items[i];
                                if (isExplicitList) {
                                    if (currentCell.TextValue.ꕕ(item))
                                        return true;
                                }
                                else if (sheet.웱().鳮(ref currentCell.TextValue, item))
                                    return true;
                            }
                            return false;
                        }
                    // This kind is first converted to text with calculator.dxy.칩().鳮 and then
                    // matched through the text case.
                    case sg_啌.觕.龻: currentCell.TextValue.ꆙ(calculator.dxy.칩().鳮(currentCell.뽹()));
                        goto case sg_啌.觕.黌;
                    // Numbers are compared against ListCells when GetExpressions filled it, and
                    // that result is final even without a match. Otherwise each item string is
                    // parsed into the reusable parsed value and compared, skipping items whose
                    // parse sets the status.
                    case sg_啌.觕.鷝: {
                            sg_啌.蟷 parsed = context.eao.edb;
                            // The sheet attached here is cleared again in the finally block, so
                            // none stays attached after a return or an exception.
                            context.eao.鳮(sheet);
                            try {
                                sg_啌.NumberResult[] cellResults = ListCells;
                                if (cellResults != null) {
                                    for (int i = 0; i < cellResults.Length; i++) {
                                        sg_啌.NumberResult cellResult = cellResults[i];
                                        if (cellResult != null && cellResult.뮽() && MathFunctions.鳮(ref cellResult.NumberValue, ref currentCell.NumberValue) == 0)
                                            return true;
                                    }
                                    break;
                                }
                                for (int i = 0; i < items.Length; i++) {
                                    context.eao.죏();
                                    string item = items[i];
                                    parsed.鷝(item);
                                    double number = parsed.dmc(ref context.eao);
                                    if (!context.eao.뜒() && MathFunctions.鳮(ref number, ref currentCell.NumberValue) == 0)
                                        return true;
                                }
                            }
                            finally {
                                context.eao.鳮((sg_呝)null);
                            }
                            break;
                        }
                }
                return false;
            }

            /// <summary>
            /// Evaluates one bound formula at the given cell. A null formula returns defaultValue
            /// and leaves failed untouched. failed is only ever set to true, so the caller must
            /// start it at false, as IsValidValue does.
            /// </summary>
            internal double EvaluateNumber(sg_啌.ArgumentInfo formula, int row, int column, double defaultValue, ref bool failed) {
                if (formula == null)
                    return defaultValue;
                sg_煎 calculator = sheet.GetCalcEngine();
                sg_煎.Context context = calculator.뜒();
                double value = calculator.鳮(sheet, formula, row, column, true).dmc(ref context.eao);
                if (context.eao.뜒())
                    failed = true;
                return value;
            }

            /// <summary>
            /// A non-empty string is copied into the writer's dpu buffer and written from there; an
            /// empty string is written as writer.덖(1) instead.
            /// </summary>
            internal void WriteString(sg_姷 writer, string text) {
                if (text.Length != 0) {
                    writer.dpu.ꆙ(text);
                    writer.鷝(ref writer.dpu);
                }
                else {
                    writer.덖(1);
                }
            }

            /// <summary>
            /// Releasing a validation only releases its formulas.
            /// </summary>
            internal void Release() {
                ReleaseFormulas();
            }

            /// <summary>
            /// After cqa(), both formula slots are reset to null through the calc engine.
            /// </summary>
            internal void ReleaseFormulas() {
                cqa();
                sg_煎 calculator = sheet.GetCalcEngine();
                formula1.鳮(calculator, (sg_啌.ArgumentInfo)null);
                formula2.鳮(calculator, (sg_啌.ArgumentInfo)null);
            }

            internal int GetRangeCount() {
                return ranges.鳮(true);
            }

            /// <summary>
            /// Advances the cursor to the next area for which area.곍() holds, skipping the others.
            /// Returns false once the cursor is exhausted, and area then keeps its last value.
            /// </summary>
            internal bool MoveNextArea(ref sg_쟠.RangeCursor cursor, ref global::CellRange area) {
                while (cursor.鳮()) {
                    cursor.鳮(out area);
                    if (area.곍())
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Writes the validation as records of up to 512 areas each. The cursor is walked once
            /// to count qualifying areas and then reset with cursor.鷝(), because the count decides
            /// how many records follow. For example, 1100 areas give three records of 512, 512 and
            /// 76. Each record repeats the options, the four strings and both formulas.
            /// </summary>
            internal void WriteRecords(sg_姷 writer) {
                int areaCount = 0;
                sg_쟠.RangeCursor cursor = new sg_쟠.RangeCursor(ranges);
                global::CellRange area = default(global::CellRange);
                while (MoveNextArea(ref cursor, ref area))
                    areaCount++;
                cursor.鷝();
                while (areaCount != 0) {
                    // This call positions area at the first area of the batch; its ꜳ() and 龻()
                    // values are also passed when converting the formulas.
                    MoveNextArea(ref cursor, ref area);
                    writer.鳮(sg_姷.RecordType.셗);
                    ((sg_夈)writer).鷝(options);
                    WriteString(writer, promptTitle);
                    WriteString(writer, errorTitle);
                    WriteString(writer, prompt);
                    WriteString(writer, cpu);
                    ((sg_夈)writer).鳮(area.ꜳ(), area.龻());
                    // Each present formula is written as its token length, a zero and then the
                    // tokens; an absent one is written as writer.똣(4).
                    for (int formulaIndex = 0; formulaIndex < 2; formulaIndex++) {
                        sg_啌.ArgumentInfo formula = formulaIndex == 0 ? formula1.鳮() : formula2.鳮();
                        if (formula != null) {
                            sg_啌.䬇.龻 tokens;
                            sg_啌.䬇.龻 extra;
                            writer.꾚().erv.鳮(area.ꜳ(), area.龻(), formula, false, true, out tokens, out extra);
                            writer.딴(tokens.鷝());
                            writer.딴(0);
                            writer.鷝(tokens.鳮(), 0, tokens.鷝());
                        }
                        else {
                            writer.똣(4);
                        }
                    }
                    writer.벬();
                    int batch = Math.Min(512, areaCount);
                    writer.딴(batch);
                    areaCount -= batch;
                    // The inner loop writes the current area and advances only while areas remain
                    // in the batch, so the next outer pass starts by moving to the next unused
                    // area.
                    while (true) {
                        writer.딴(area.ꜳ());
                        writer.딴(area.ꠢ());
                        writer.딴(area.龻());
                        writer.딴(area.ꂪ());
                        if (--batch == 0)
                            break;
                        MoveNextArea(ref cursor, ref area);
                    }
                    writer.Ꙅ();
                }
            }

            /// <summary>
            /// Hands the sheet's current book to both formula slots, formula1 first.
            /// </summary>
            internal void RebindFormulas() {
                sg_뎗 book = sheet.Book;
                formula1.鳮(book);
                formula2.鳮(book);
            }

            // Nested types
            private sealed class ValidationReader {
                // Fields
                public sg_턶 Reader;
                public DataValidation Validation2;
                /// <summary>
                /// BaseRow and BaseColumn are passed by reference when sqref is parsed. They are
                /// then used as the cell at which formula text is parsed, so the formulas use
                /// whatever sqref left there.
                /// </summary>
                public int BaseRow;
                public int BaseColumn;
                /// <summary>
                /// AllowMultiple is forwarded to the sqref parse.
                /// </summary>
                public bool AllowMultiple;
                /// <summary>
                /// FormulaNumber and Formula record which slot, 1 or 2, the current formula element
                /// fills.
                /// </summary>
                public int FormulaNumber;
                public sg_啌.䯶 Formula;

                // Methods
                internal void ReadAttribute() {
                    // Each known attribute sets one property. showDropDown is stored inverted,
                    // imeMode is consumed with 뫎(), and unknown attributes go to 셗().
                    switch (Reader.똣()) {
                        case "type": Validation2.黌(DataValidation.鳮(Reader, Reader.칩())); return;
                        case "errorStyle": Validation2.鷝(DataValidation.黌(Reader, Reader.칩())); return;
                        case "imeMode": Reader.뫎(); return;
                        case "operator": Validation2.鷝(DataValidation.鷝(Reader, Reader.칩())); return;
                        case "allowBlank": Validation2.鷝(Reader.쟠()); return;
                        case "showDropDown": Validation2.鳮(!Reader.쟠()); return;
                        case "showInputMessage": Validation2.龻(Reader.쟠()); return;
                        case "showErrorMessage": Validation2.黌(Reader.쟠()); return;
                        case "errorTitle": Validation2.errorTitle = Reader.둅(); return;
                        case "error": Validation2.cpu = Reader.둅(); return;
                        case "promptTitle": Validation2.promptTitle = Reader.둅(); return;
                        case "prompt": Validation2.prompt = Reader.둅(); return;
                        case "sqref": Validation2.ranges.鳮(Validation2.sheet.뮽(), Reader.ꍷ(), Reader.둅(), ref BaseRow, ref BaseColumn, AllowMultiple); return;
                        default: Reader.셗(); return;
                    }
                }

                /// <summary>
                /// Handles formula1 and formula2 child elements and skips any other element with
                /// 씓(). An empty formula text leaves the slot as it was.
                /// </summary>
                internal void ReadFormula() {
                    switch (Reader.뜒()) {
                        case "formula1":
                            FormulaNumber = 1;
                            Formula = Validation2.formula1;
                            break;
                        case "formula2":
                            FormulaNumber = 2;
                            Formula = Validation2.formula2;
                            break;
                        default:
                            Reader.씓();
                            return;
                    }
                    string text = Reader.꺫();
                    if (text.Length != 0) {
                        // The text is parsed at BaseRow and BaseColumn with the validation's type,
                        // operator and formula number. It is then stored into the slot through the
                        // calc engine before parsed.琛 runs.
                        sg_啌.ArgumentInfo parsed = sg_呝.CellRange.qs.鳮(Validation2.sheet, BaseRow, BaseColumn, Validation2.ꜳ(), Validation2.ꍷ(), text, FormulaNumber, true, Reader.ꍷ());
                        sg_煎 calculator = Validation2.sheet.GetCalcEngine();
                        Formula.鳮(calculator, parsed);
                        parsed.琛(calculator);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the dataValidations element. Attributes set table-wide values, and each
        /// dataValidation child becomes a new DataValidation that is added to the table before it
        /// reads its own content.
        /// </summary>
        private sealed class DataValidationsReader {
            // Fields
            public sg_턶 Reader;
            public DataValidationTable Validations;
            public bool AllowMultiple;

            // Methods
            internal void ReadAttribute() {
                // disablePrompts is consumed without being stored, xWindow and yWindow go to cph
                // and cpi, and count reallocates ꊈ with Validations.ꆙ entries.
                switch (Reader.똣()) {
                    case "disablePrompts": Reader.뫎(); break;
                    case "xWindow": Validations.cph = Reader.쪭(); break;
                    case "yWindow": Validations.cpi = Reader.쪭(); break;
                    case "count": Validations.ꊈ = new DataValidation[Validations.ꆙ]; break;
                    default: Reader.셗(); break;
                }
            }

            /// <summary>
            /// The validation is added to the table before it reads its attributes and children,
            /// with AllowMultiple passed on for its sqref.
            /// </summary>
            internal void ReadChild() {
                if (Reader.뜒() == "dataValidation") {
                    var validation = new DataValidation(Validations.ꍷ);
                    Validations.鳮(validation);
                    validation.鳮(Reader, AllowMultiple);
                }
                else
                    Reader.씓();
            }
        }

        [Flags]
        internal enum ValidationFlags : ushort {
            Flag1 = 1,
            Flag2 = 2,
            Flag4 = 4
        }
    }

    /// <summary>
    /// Looks up sheets through a single probe sheet. Each indexer writes the key into the probe's
    /// cfe and passes the probe to ꍷ, so the probe always holds the last key looked up.
    /// </summary>
    internal sealed class WorksheetCollection : sg_統<sg_呝>.ElementBase {
        // Fields
        private sg_呝 sheet;

        /// <summary>
        /// The NumberParser key writes its value into the probe with 黌.
        /// </summary>
        internal sg_呝 this[NumberParser key] {
            get {
                key.黌(ref sheet.cfe);
                return ꍷ(sheet);
            }
        }

        /// <summary>
        /// The name is copied into the probe's cfe with ꆙ before the same lookup.
        /// </summary>
        internal sg_呝 this[sg_ꝴ name] {
            get {
                sheet.cfe.ꆙ(ref name);
                return ꍷ(sheet);
            }
        }

        /// <summary>
        /// The probe is created from book.bzn, with cfe set to sg_ꝴ.emq until the first lookup.
        /// </summary>
        internal WorksheetCollection(sg_卮 book)
            : base(3) {
            sheet = new sg_呝(book.bzn);
            sheet.cfe = sg_ꝴ.emq;
        }
    }

    /// <summary>
    /// Tracks outline summary direction and cached level counts for a sheet. The counts are
    /// recomputed from the sheet's rowFlags and cer runs only after a Mark*Dirty call.
    /// </summary>
    internal sealed class Outline : SpreadsheetGear.IOutline {
        // Fields
        internal bool HasOutline;
        internal bool SummaryRowBelow;
        internal bool SummaryColumnRight;
        /// <summary>
        /// RowLevelsChanged and ColumnLevelsChanged gate ComputeLevels: while false, it returns
        /// zero counts without scanning. ComputeLevels clears them itself when it finds no level
        /// above 0.
        /// </summary>
        internal bool RowLevelsChanged;
        internal bool ColumnLevelsChanged;

        /// <summary>
        /// Cached results: the min fields hold ComputeLevels' gutterSize, and the max fields hold
        /// the deepest level plus one; both are 0 when there are no levels.
        /// </summary>
        private ushort rowMinLevel;
        private ushort columnMinLevel;
        private ushort rowMaxLevel;
        private ushort columnMaxLevel;
        /// <summary>
        /// Set by MarkRowsDirty and MarkColumnsDirty; cleared by Read or by the next recomputation.
        /// </summary>
        private bool rowsDirty;
        private bool columnsDirty;
        private sg_呝 sheet;

        // Properties
        public SpreadsheetGear.SummaryColumn SummaryColumn {
            get {
                EnsureValid();
                return SummaryColumnRight ? SpreadsheetGear.SummaryColumn.Right : SpreadsheetGear.SummaryColumn.Left;
            }
            // Any nonzero value selects Right. The flag toggles, and the sheet is notified with
            // sg_輮 value 3, only when the value actually changes.
            set {
                EnsureValid();
                sheet.ꕕ();
                if (SummaryColumnRight != (value != 0)) {
                    SummaryColumnRight = !SummaryColumnRight;
                    sheet.鳮((sg_輮)3);
                }
            }
        }

        public SpreadsheetGear.SummaryRow SummaryRow {
            get {
                EnsureValid();
                return SummaryRowBelow ? SpreadsheetGear.SummaryRow.Below : SpreadsheetGear.SummaryRow.Above;
            }
            // Any nonzero value selects Below; as with SummaryColumn, the sheet is notified only
            // on a real change.
            set {
                EnsureValid();
                sheet.ꕕ();
                if (SummaryRowBelow != (value != 0)) {
                    SummaryRowBelow = !SummaryRowBelow;
                    sheet.鳮((sg_輮)3);
                }
            }
        }

        /// <summary>
        /// Recomputes column levels if dirty and returns the cached count, which is the deepest
        /// level plus one, or 0.
        /// </summary>
        internal int ColumnLevels {
            get {
                EnsureValid();
                UpdateColumnLevels();
                return columnMaxLevel;
            }
        }

        /// <summary>
        /// Rows are recomputed the same way when dirty.
        /// </summary>
        internal int RowLevels {
            get {
                UpdateRowLevels();
                return rowMaxLevel;
            }
        }

        // Methods

        public void ShowLevels(int rowLevels, int columnLevels) {
            EnsureValid();
            sheet.ꕕ();

            // Both calls run because | does not short-circuit, so columns are processed even when
            // the row call reports a change. ꜳ() and the notification follow only if either call
            // returned true.
            if (sheet.黌(ref sheet.rowFlags, rowLevels, sheet.windowOptions.SummaryRowBelow) |
                 sheet.黌(ref sheet.cer, columnLevels, sheet.windowOptions.SummaryColumnRight)) {
                sheet.ꜳ();
                sheet.鳮((sg_輮)3);
            }
        }

        /// <summary>
        /// A new outline starts with summaries below and to the right, no levels and nothing dirty.
        /// </summary>
        internal Outline(sg_呝 worksheet) {
            sheet = worksheet;
            SummaryRowBelow = SummaryColumnRight = true;
        }

        /// <summary>
        /// Calls sheet.씓() before outline members use sheet state.
        /// </summary>
        internal void EnsureValid() {
            sheet.씓();
        }

        /// <summary>
        /// Copies every field except sheet, so the copy stays bound to its own worksheet.
        /// </summary>
        internal void CopyFrom(sg_呝.Outline other) {
            HasOutline = other.HasOutline;
            SummaryRowBelow = other.SummaryRowBelow;
            SummaryColumnRight = other.SummaryColumnRight;
            rowMinLevel = other.rowMinLevel;
            columnMinLevel = other.columnMinLevel;
            rowMaxLevel = other.rowMaxLevel;
            columnMaxLevel = other.columnMaxLevel;
            rowsDirty = other.rowsDirty;
            columnsDirty = other.columnsDirty;
            RowLevelsChanged = other.RowLevelsChanged;
            ColumnLevelsChanged = other.ColumnLevelsChanged;
        }

        /// <summary>
        /// Marks columns for recomputation. Passing false leaves ColumnLevelsChanged as it was, so
        /// ComputeLevels may still skip the scan.
        /// </summary>
        internal void MarkColumnsDirty(bool dirtySummaryColumn) {
            columnsDirty = true;
            ColumnLevelsChanged |= dirtySummaryColumn;
        }

        internal void MarkRowsDirty(bool dirtySummaryRow) {
            rowsDirty = true;
            RowLevelsChanged |= dirtySummaryRow;
        }

        /// <summary>
        /// Reads the four cached values in the order Write emits them and marks both directions
        /// clean, so they are used as read until something is marked dirty.
        /// </summary>
        internal void Read(sg_姷 reader) {
            rowMinLevel = reader.맟();
            columnMinLevel = reader.맟();
            rowMaxLevel = reader.맟();
            columnMaxLevel = reader.맟();
            rowsDirty = columnsDirty = false;
        }

        internal void UpdateLevels() {
            UpdateRowLevels();
            UpdateColumnLevels();
        }

        internal void UpdateRowLevels() {
            if (rowsDirty) {
                ComputeLevels(ref sheet.rowFlags, out rowMinLevel, out rowMaxLevel, ref RowLevelsChanged, SummaryRowBelow);
                rowsDirty = false;
            }
        }

        internal void UpdateColumnLevels() {
            if (columnsDirty) {
                ComputeLevels(ref sheet.cer, out columnMinLevel, out columnMaxLevel, ref ColumnLevelsChanged, SummaryColumnRight);
                columnsDirty = false;
            }
        }

        /// <summary>
        /// Brings both directions up to date, then writes min row, min column, max row and max
        /// column, the order Read expects.
        /// </summary>
        internal void Write(sg_姷 writer) {
            UpdateLevels();
            writer.딴((int)rowMinLevel);
            writer.딴((int)columnMinLevel);
            writer.딴((int)rowMaxLevel);
            writer.딴((int)columnMaxLevel);
        }

        /// <summary>
        /// Walks the flag runs forward from 0 when summaryAfter is true, otherwise backward from
        /// flags.ꍷ(). It finds the deepest level and updates bit 16 of the run states; bits 0 to 2
        /// of a state give its level, and bit 8 is only tested. Returns 0 and 0 without scanning
        /// when changed is false.
        /// </summary>
        private void ComputeLevels(ref sg_죏 flags, out ushort gutterSize, out ushort maxLevel, ref bool changed, bool summaryAfter) {
            gutterSize = 0;
            maxLevel = 0;
            if (!changed)
                return;
            int index = summaryAfter ? 0 : flags.ꍷ();
            int previousLevel = 0;
            int openMask = 0;
            do {
                int first, last, state;
                flags.鳮(index, out first, out last, out state);
                int newState = state & ~16;
                int level = state & 7;
                // LevelMasks[level] has the low level+1 bits set, so level 2 gives 7. Runs with
                // bit 8 clear add their mask to openMask.
                byte mask = LevelMasks[level];
                if ((state & 8) == 0)
                    openMask |= mask;
                // A drop below the previous level closes the deeper groups, and outerMask holds
                // the bits above this level: level 1 gives 3 ^ 255 = 252. If none of those bits
                // were open, the run gets bit 16 when bit 8 is clear, or otherwise keeps its
                // original state. Those bits then leave openMask, and the update is limited to
                // this single index.
                if (level < previousLevel) {
                    int outerMask = mask ^ 255;
                    if ((openMask & outerMask) == 0) {
                        if ((state & 8) == 0)
                            newState |= 16;
                        else
                            newState = state;
                    }
                    openMask &= ~outerMask;
                    first = last = index;
                }
                else if (level > maxLevel) {
                    maxLevel = (ushort)level;
                }
                // Only changed states are written. The write is cut at index on the side already
                // visited (first when walking forward, last when walking backward), so earlier
                // entries keep their states.
                if (newState != state) {
                    if (summaryAfter)
                        first = index;
                    else
                        last = index;
                    flags.黌(first, last, newState);
                }
                // The next index lies just past the current run in the walk direction; the walk
                // ends below 0 or beyond flags.ꍷ().
                if (!summaryAfter) {
                    if ((index = first - 1) < 0)
                        break;
                }
                else if ((index = last + 1) > flags.ꍷ())
                    break;
                previousLevel = level;
            }
            while (true);
            // When no level is above 0, changed is cleared so later calls skip the scan. Otherwise
            // the count is the deepest level plus one, and gutterSize is 5 plus 12 per level:
            // deepest level 2 gives 3 and 41.
            if (maxLevel == 0) {
                changed = false;
                return;
            }
            int baseSize = 5;
            int levels = maxLevel + 1;
            maxLevel = (ushort)levels;
            gutterSize = (ushort)(baseSize + levels * 12);
        }

        // Static fields
        private static readonly byte[] LevelMasks = new byte[] { 1, 3, 7, 15, 31, 63, 127, 255 };
    }

    internal sealed partial class PageBreakCollection : SpreadsheetGear.IHPageBreaks, SpreadsheetGear.IVPageBreaks {
        // Fields
        private PageBreak[] breaks;
        /// <summary>
        /// breakCount is the number of live entries, which stay sorted by location; slots from
        /// breakCount up to breaks.Length are unused.
        /// </summary>
        private int breakCount;
        private bool isColumnBreaks;
        private sg_呝 sheet;

        /// <summary>
        /// Both interface indexers call EnsureValid first and then use the bounds-checked internal
        /// indexer.
        /// </summary>
        SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.this[int index] {
            get {
                EnsureValid();
                return this[index];
            }
        }

        SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.this[int index] {
            get {
                EnsureValid();
                return this[index];
            }
        }

        /// <summary>
        /// Horizontal breaks go at the range's row with extent 0 to 16383, and vertical ones at its
        /// column with 0 to 1048575. Unlike the internal Add, these also notify the sheet.
        /// </summary>
        SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.Add(SpreadsheetGear.IRange range) {
            EnsureValid();
            PageBreak pageBreak = AddBreak(range.Row, 0, 16383);
            MarkChanged();
            return pageBreak;
        }

        SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.Add(SpreadsheetGear.IRange range) {
            EnsureValid();
            PageBreak pageBreak = AddBreak(range.Column, 0, 1048575);
            MarkChanged();
            return pageBreak;
        }

        public int Count {
            get { return breakCount; }
        }

        /// <summary>
        /// A new collection shares the static empty array. AddBreak replaces it before its first
        /// write, because its length equals breakCount 0.
        /// </summary>
        internal PageBreakCollection(sg_呝 worksheet, bool columnBreaks) {
            sheet = worksheet;
            isColumnBreaks = columnBreaks;
            breaks = emptyBreaks;
        }

        /// <summary>
        /// Only indexes below breakCount are valid, even when the array has spare capacity.
        /// </summary>
        internal PageBreak this[int index] {
            get {
                if (index >= 0 && index < breakCount)
                    return breaks[index];
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// The internal Add picks row or column by isColumnBreaks and does not notify the sheet.
        /// </summary>
        internal PageBreak Add(SpreadsheetGear.IRange range) {
            return isColumnBreaks ? AddBreak(range.Column, 0, 1048575) : AddBreak(range.Row, 0, 16383);
        }

        /// <summary>
        /// Insertion and deletion both go through Shift. Rows clamp at 1048575 and columns at
        /// 16383, and deletion passes a negative delta.
        /// </summary>
        internal void InsertRows(int position, int count) {
            Shift(position, count, 1048575);
        }

        internal void InsertColumns(int position, int count) {
            Shift(position, count, 16383);
        }

        internal void DeleteRows(int position, int count) {
            Shift(position, -count, 1048575);
        }

        internal void DeleteColumns(int position, int count) {
            Shift(position, -count, 16383);
        }

        /// <summary>
        /// Moves each break at or after position by delta, clamped to maxLocation. A break is
        /// removed when it lands before position, at 0, or when pageBreak.鳮 holds against the
        /// previous entry; i is then decremented so the next entry is not skipped. Deleting 5 rows
        /// at 10 removes a break at 12 (now 7) and moves 15 to 10; inserting 3 rows at 10 moves a
        /// break at 10 to 13.
        /// </summary>
        private void Shift(int position, int delta, int maxLocation) {
            for (int i = 0; i < breakCount; i++) {
                PageBreak pageBreak = breaks[i];
                if (pageBreak.龻() >= position) {
                    int location = pageBreak.龻() + delta;
                    if (location > maxLocation)
                        location = maxLocation;
                    pageBreak.黌(location);
                    if (location < position || location == 0 || i > 0 && pageBreak.鳮(breaks[i - 1])) {
                        RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the gap by shifting later entries left, then clears the freed last slot so it
        /// holds no stale reference.
        /// </summary>
        private void RemoveAt(int index) {
            ArrayUtil.鳮(breaks, index + 1, breaks, index, breakCount - (index + 1));
            breaks[--breakCount] = null;
        }

        /// <summary>
        /// Keeps breaks sorted by location and merges duplicates: adding at an existing location
        /// only widens that break's start and end and returns the existing object. Location 0
        /// throws. When the array is full, capacity grows to (breakCount + 1) * 5 / 3, giving 1, 3,
        /// 6 and 11 slots, even if the call then merges.
        /// </summary>
        internal PageBreak AddBreak(int location, int start, int end) {
            if (location == 0)
                throw new ArgumentOutOfRangeException("Page break cannot be before first row/column.");
            if (breakCount == breaks.Length) {
                PageBreak[] grown = new PageBreak[(breakCount + 1) * 5 / 3];
                ArrayUtil.鳮(breaks, grown, breakCount);
                breaks = grown;
            }
            int previousLocation = -1;
            int i = 0;
            for (; ; ) {
                if (i == breakCount) {
                    PageBreak added = new PageBreak(this, location, start, end);
                    breaks[i] = added;
                    ++breakCount;
                    return added;
                }
                PageBreak pageBreak = breaks[i];
                // The first entry with a greater location marks the insertion point, and that
                // entry and all later ones move up one slot.
                if (location > previousLocation && location < pageBreak.龻()) {
                    PageBreak added = new PageBreak(this, location, start, end);
                    ArrayUtil.鳮(breaks, i, breaks, i + 1, breakCount - i);
                    breaks[i] = added;
                    ++breakCount;
                    return added;
                }
                else if (location == pageBreak.龻()) {
                    if (start < pageBreak.鷝())
                        pageBreak.鳮(start);
                    if (end > pageBreak.黌())
                        pageBreak.鷝(end);
                    return pageBreak;
                }
                previousLocation = pageBreak.龻();
                i++;
            }
        }

        internal void EnsureValid() {
            sheet.씓();
        }

        /// <summary>
        /// Creates new PageBreak objects owned by this collection, in an array sized exactly to the
        /// source count.
        /// </summary>
        internal void CopyFrom(sg_呝.PageBreakCollection source) {
            breaks = new PageBreak[source.breakCount];
            for (int i = 0; i < breaks.Length; i++) {
                PageBreak pageBreak = source.breaks[i];
                breaks[i] = new PageBreak(this, pageBreak.龻(), pageBreak.鷝(), pageBreak.黌());
            }
            breakCount = source.breakCount;
            isColumnBreaks = source.isColumnBreaks;
        }

        /// <summary>
        /// Compacts in place, removing every break at location. Each slot is nulled before
        /// refilling, so slots past the new count end up null.
        /// </summary>
        internal void RemoveBreaksAt(int location) {
            int kept = 0;
            for (int i = 0; i < breakCount; i++) {
                PageBreak pageBreak = breaks[i];
                breaks[i] = null;
                if (pageBreak.龻() != location)
                    breaks[kept++] = pageBreak;
            }
            breakCount = kept;
        }

        /// <summary>
        /// Drops all breaks by returning to the shared empty array.
        /// </summary>
        internal void Clear() {
            breaks = emptyBreaks;
            breakCount = 0;
        }

        /// <summary>
        /// Reads count triples of location, start and end, dropping entries with location 0, start
        /// greater than end, or values out of range. For column breaks (location up to 255), an
        /// extent from 0 to 65535 or more is widened to 1048575, and other extents above 65535 are
        /// dropped. Row breaks mirror this with 65535, 255 and 16383, and dropped entries leave
        /// unused slots at the end of the array.
        /// </summary>
        internal void Read(sg_姷 reader) {
            int count = reader.맟();
            PageBreak[] items = new PageBreak[count];
            for (int i = 0; i < count; i++) {
                int location = reader.맟();
                int start = reader.맟();
                int end = reader.맟();
                if (location != 0 && start <= end) {
                    if (isColumnBreaks) {
                        if (location > 255)
                            continue;
                        if (start == 0 && end >= 65535)
                            end = 1048575;
                        else if (end > 65535)
                            continue;
                    }
                    else {
                        if (location > 65535)
                            continue;
                        if (start == 0 && end >= 255)
                            end = 16383;
                        else if (end > 255)
                            continue;
                    }
                    items[breakCount++] = new PageBreak(this, location, start, end);
                }
            }
            breaks = items;
        }

        /// <summary>
        /// Only breaks that pass pageBreak.鳮 for these limits are counted and written. The count is
        /// taken first because it precedes the entries, and with no valid break no record is
        /// written.
        /// </summary>
        internal void Write(sg_姷 writer) {
            int validCount = 0;
            int maxLocation = 65535;
            int maxExtent = 255;
            if (isColumnBreaks) {
                maxLocation = 255;
                maxExtent = 65535;
            }
            for (int i = 0; i < breakCount; i++) if (breaks[i].鳮(maxLocation, maxExtent)) validCount++;
            if (validCount != 0) {
                writer.鳮((sg_姷.RecordType)(isColumnBreaks ? 26 : 27));
                writer.딴(validCount);
                for (int i = 0; i < breakCount; i++) {
                    PageBreak pageBreak = breaks[i];
                    if (pageBreak.鳮(maxLocation, maxExtent)) {
                        int location, start, end;
                        pageBreak.鳮(maxLocation, maxExtent, out location, out start, out end);
                        writer.딴(location);
                        writer.딴(start);
                        writer.딴(end);
                    }
                }
                writer.Ꙅ();
            }
        }

        /// <summary>
        /// Reading is delegated to a PageBreakBinder registered on the reader through two
        /// callbacks. Its limits are 1048575 and 16383 for row breaks, swapped for column breaks.
        /// </summary>
        internal void ReadXml(sg_턶 reader, bool rowBreaks) {
            PageBreakBinder binder = new PageBreakBinder();
            binder.Reader = reader;
            binder.PageBreaks = this;
            binder.龻 = rowBreaks ? 1048575 : 16383;
            binder.黌 = rowBreaks ? 16383 : 1048575;
            binder.Reader.鳮(new sg_ャ(binder.鳮));
            binder.Reader.黌(new sg_ャ(binder.鷝));
        }

        /// <summary>
        /// Writes nothing when there are no breaks. Otherwise both count attributes hold
        /// breakCount, min and max are omitted when 0, and every break is written as manual.
        /// </summary>
        internal void WriteXml(sg_툥 writer, bool rowBreaks) {
            if (breakCount != 0) {
                writer.鷝(rowBreaks ? "rowBreaks" : "colBreaks");
                writer.鳮("count", breakCount);
                writer.鳮("manualBreakCount", breakCount);
                for (int i = 0; i < breakCount; i++) {
                    PageBreak pageBreak = breaks[i];
                    int location = pageBreak.龻();
                    int start = pageBreak.鷝();
                    int end = pageBreak.黌();
                    writer.鷝("brk");
                    writer.鳮("id", location);
                    if (start != 0)
                        writer.鳮("min", start);
                    if (end != 0)
                        writer.鳮("max", end);
                    writer.鳮("man", true);
                    writer.ꍷ();
                }
                writer.ꍷ();
            }
        }

        /// <summary>
        /// Notifies the sheet with the same sg_輮 value 3 that the outline setters use.
        /// </summary>
        private void MarkChanged() {
            sheet.鳮((sg_輮)3);
        }

        // Static fields
        static private PageBreak[] emptyBreaks = new PageBreak[0];
    }
}
