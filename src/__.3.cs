/*
 * Stores, loads, saves and checks one worksheet data validation rule, and holds nearby worksheet
 * helpers. A rule keeps its settings, four message strings (cfa to cfd), two formula holders (cfe,
 * cff) and an area list (cfg). It is loaded from a binary record or from XML attributes and child
 * elements, then finished by 棩. The binary writer splits areas into records of at most 512. To
 * check a cell, the value is tested against the bounds. List rules first build and cache item
 * strings, which 栮 then searches. Alongside are an XML handler for the validation container, a
 * name-keyed sheet lookup, outline settings that derive level counts from row and column level
 * runs, and the start of the page break collection.
 */
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
    internal partial class nx
    {
        internal partial class ny
        {
            /// <summary>
            /// Sets type, alert style, operator and both formulas together. Formulas are stored
            /// through the calc engine from 浭. The 棺, setters, 棩, 棺 order matches the binary loader
            /// below, which also ends with 棺 after the fields are filled.
            /// </summary>
            internal void 栌(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, sg_炝.sw formula1, sg_炝.sw formula2)
            {
                this.棺();
                this.栌(type);
                this.栌(alertStyle);
                this.栌(validationOperator);
                sg_犛 calc = this.cfh.浭();
                this.cfe.査(calc, formula1);
                this.cff.査(calc, formula2);
                this.棩();
                this.棺();
            }
            /// <summary>
            /// Reads the rule from a binary record in this order: a settings value, four strings,
            /// then the two formula lengths. The code peeks ahead before parsing any formula so it
            /// knows the first area's corner.
            /// </summary>
            internal void 査(sg_烲 reader)
            {
                this.cez = reader.樛();
                // The four strings are read in the order prompt title, error title, prompt, error,
                // matching the XML mapping in the loader below.
                this.査(reader, ref this.cfa);
                this.査(reader, ref this.cfb);
                this.査(reader, ref this.cfc);
                this.査(reader, ref this.cfd);
                // 椭 peeks at an offset without consuming. Formula1's length comes first, then 2
                // more bytes, the formula1 tokens, then formula2's length after another 2 bytes.
                // For example, if formula1Length is 10, formula2's length is read at offset 14.
                int formula1Length = reader.椭(0);
                int formula2Length = reader.椭(2 + formula1Length + 2);
                // These offsets skip both formulas and the area count, landing on the first area's
                // first row and, two values later, its first column. Those are the same fields the
                // area loop reads as firstRow and firstColumn.
                int firstValue = reader.椭(4 + formula1Length + 4 + formula2Length + 2);
                int secondValue = reader.椭(4 + formula1Length + 4 + formula2Length + 2 + 2 + 2);
                ((sg_烡)reader).査(firstValue, secondValue);
                // Skips formula1's length and the value after it, four bytes in all, which the
                // peek above already used.
                reader.楏(4);
                sg_犛 calc = reader.楏().eai;
                if (formula1Length != 0)
                {
                    // A zero length leaves formula1 unset, rather than storing an empty
                    // expression.
                    this.cfe.査(calc, calc.査(formula1Length, reader, (sg_炝.潉)null, false, false, sg_猁.栌, reader.椭(), false, true, false, false));
                }
                // Skips the four-byte header of formula2, mirroring the skip before formula1.
                reader.楏(4);
                if (formula2Length != 0)
                {
                    this.cff.査(calc, calc.査(formula2Length, reader, (sg_炝.潉)null, false, false, sg_猁.栌, reader.椭(), false, true, false, false));
                }
                int count = reader.樊();
                int index = 0;
                while (index < count)
                {
                    int firstRow = reader.樊();
                    int lastRow = reader.樊();
                    int firstColumn = reader.樊();
                    int lastColumn = reader.樊();
                    // Areas whose first column or first row is after its last one are dropped, not
                    // stored.
                    if (firstColumn <= lastColumn && firstRow <= lastRow)
                    {
                        this.cfg.査(firstColumn, firstRow, lastColumn, lastRow);
                    }
                    index++;
                }
                this.棺();
                reader.樽();
            }
            /// <summary>
            /// Loads the rule from XML. Attributes are handled first, then child elements. sqref
            /// sets anchorRow and anchorColumn through ref, and the formula text is later parsed
            /// relative to that anchor. So the attribute pass must run before the element pass.
            /// </summary>
            internal void 査(sg_殳 reader, bool option)
            {
                int anchorRow = 0;
                int anchorColumn = 0;
                reader.査(new sg_渆(() =>
                {
                    switch (reader.槆())
                    {
                    case "type":
                        this.栝(sg_炌.nx.ny.査(reader, reader.殀()));
                        return;
                    case "errorStyle":
                        this.栌(sg_炌.nx.ny.栝(reader, reader.殀()));
                        return;
                    case "imeMode":
                        // imeMode is read and discarded; the rule has no field for it.
                        reader.樛();
                        return;
                    case "operator":
                        this.栌(sg_炌.nx.ny.栌(reader, reader.殀()));
                        return;
                    case "allowBlank":
                        this.栌(reader.欉());
                        return;
                    case "showDropDown":
                        // The stored flag is the inverse of the XML attribute. The writer uses the
                        // same inversion, emitting showDropDown only when 栌() is false.
                        this.査(!reader.欉());
                        return;
                    case "showInputMessage":
                        this.栮(reader.欉());
                        return;
                    case "showErrorMessage":
                        this.栝(reader.欉());
                        return;
                    case "errorTitle":
                        this.cfb = reader.榤();
                        return;
                    case "error":
                        this.cfd = reader.榤();
                        return;
                    case "promptTitle":
                        this.cfa = reader.榤();
                        return;
                    case "prompt":
                        this.cfc = reader.榤();
                        return;
                    case "sqref":
                        // option is passed through to area parsing. When several areas are listed,
                        // the anchor refs receive whichever cell that parser reports.
                        this.cfg.査(this.cfh.樽(), reader.桲(), reader.榤(), ref anchorRow, ref anchorColumn, option);
                        return;
                    default:
                        // Unknown attributes are skipped so that loading continues.
                        reader.檒();
                        return;
                    }
                }));
                sg_炝.濳 formula = null;
                int formulaIndex = 0;
                // Only formula1 and formula2 children are read; formulaIndex tells the parser
                // which of the two it is handling.
                reader.栝(new sg_渆(() =>
                {
                    switch (reader.槗())
                    {
                    case "formula1":
                        formulaIndex = 1;
                        formula = this.cfe;
                        break;
                    case "formula2":
                        formulaIndex = 2;
                        formula = this.cff;
                        break;
                    default:
                        reader.櫖();
                        return;
                    }
                    string text = reader.椾();
                    // Empty element text leaves the holder untouched, so an empty formula element
                    // behaves like a missing one.
                    if (text.Length != 0)
                    {
                        // Parses the text at the sqref anchor, also supplying the rule's type and
                        // operator.
                        sg_炝.sw expression = sg_炌.om.pv.査(this.cfh, anchorRow, anchorColumn, this.梶(), this.桲(), text, formulaIndex, true, reader.桲());
                        sg_犛 calc = this.cfh.浭();
                        formula.査(calc, expression);
                        expression.狎(calc);
                    }
                }));
                this.棩();
            }
            /// <summary>
            /// Writes the rule as a dataValidation element. Each attribute is omitted when it holds
            /// the default the reader assumes: type none, style stop, operator between, and false
            /// for the boolean flags.
            /// </summary>
            internal void 査(sg_毄 writer)
            {
                writer.栌("dataValidation");
                ValidationType type = this.梶();
                if (type != ValidationType.InputOnly)
                {
                    writer.栌("type", sg_炌.nx.ny.査(type));
                }
                ValidationAlertStyle alertStyle = this.査();
                if (alertStyle != ValidationAlertStyle.Stop)
                {
                    writer.栌("errorStyle", sg_炌.nx.ny.査(alertStyle));
                }
                ValidationOperator validationOperator = this.桲();
                if (validationOperator != ValidationOperator.Default)
                {
                    writer.栌("operator", sg_炌.nx.ny.査(validationOperator));
                }
                if (this.栿())
                {
                    writer.査("allowBlank", true);
                }
                if (!this.栌())
                {
                    writer.査("showDropDown", true);
                }
                if (this.梥())
                {
                    writer.査("showInputMessage", true);
                }
                if (this.梔())
                {
                    writer.査("showErrorMessage", true);
                }
                if (this.cfb.Length != 0)
                {
                    writer.栝("errorTitle", this.cfb);
                }
                if (this.cfd.Length != 0)
                {
                    writer.栝("error", this.cfd);
                }
                if (this.cfa.Length != 0)
                {
                    writer.栝("promptTitle", this.cfa);
                }
                if (this.cfc.Length != 0)
                {
                    writer.栝("prompt", this.cfc);
                }
                // sqref goes straight to the underlying XmlWriter. The area writer also returns
                // the anchor cell, which both formula elements are then written relative to.
                writer.桐().WriteStartAttribute("sqref");
                int row;
                int column;
                this.cfg.査(writer, out row, out column);
                writer.桐().WriteEndAttribute();
                this.査(writer, "formula1", this.cfe, row, column);
                this.査(writer, "formula2", this.cff, row, column);
                writer.桲();
            }
            /// <summary>
            /// Writes one formula child element only when the holder has an expression, so an unset
            /// formula produces no element at all.
            /// </summary>
            private void 査(sg_毄 writer, string elementName, sg_炝.濳 formula, int row, int column)
            {
                sg_炝.sw expression = formula.査();
                if (expression != null)
                {
                    writer.栌(elementName);
                    writer.桐().WriteString(this.査(writer.栮(), expression, row, column, true));
                    writer.桲();
                }
            }
            /// <summary>
            /// Unknown keywords are reported through reader.栿() and read as Information.
            /// </summary>
            internal static ValidationAlertStyle 栝(sg_殳 reader, string value)
            {
                switch (value)
                {
                case "information":
                    return ValidationAlertStyle.Information;
                case "stop":
                    return ValidationAlertStyle.Stop;
                case "warning":
                    return ValidationAlertStyle.Warning;
                default:
                    reader.栿();
                    return ValidationAlertStyle.Information;
                }
            }
            /// <summary>
            /// Any style other than Stop or Information is written as "warning".
            /// </summary>
            internal static string 査(ValidationAlertStyle alertStyle)
            {
                if (alertStyle != ValidationAlertStyle.Stop)
                {
                    if (alertStyle == ValidationAlertStyle.Information)
                    {
                        return "information";
                    }
                }
                else
                {
                    return "stop";
                }
                return "warning";
            }
            /// <summary>
            /// "between" maps to Default, which is why the writer omits the operator for Default.
            /// Unknown text is reported and also becomes Default.
            /// </summary>
            internal static ValidationOperator 栌(sg_殳 reader, string value)
            {
                switch (value)
                {
                case "between":
                    return ValidationOperator.Default;
                case "equal":
                    return ValidationOperator.Equal;
                case "greaterThan":
                    return ValidationOperator.Greater;
                case "greaterThanOrEqual":
                    return ValidationOperator.GreaterEqual;
                case "lessThan":
                    return ValidationOperator.Less;
                case "lessThanOrEqual":
                    return ValidationOperator.LessEqual;
                case "notBetween":
                    return ValidationOperator.NotBetween;
                case "notEqual":
                    return ValidationOperator.NotEqual;
                default:
                    reader.栿();
                    return ValidationOperator.Default;
                }
            }
            /// <summary>
            /// Every value not listed, including NotEqual, falls through to "notEqual".
            /// </summary>
            internal static string 査(ValidationOperator validationOperator)
            {
                switch (validationOperator)
                {
                case ValidationOperator.Default:
                    return "between";
                case ValidationOperator.Equal:
                    return "equal";
                case ValidationOperator.Greater:
                    return "greaterThan";
                case ValidationOperator.GreaterEqual:
                    return "greaterThanOrEqual";
                case ValidationOperator.Less:
                    return "lessThan";
                case ValidationOperator.LessEqual:
                    return "lessThanOrEqual";
                case ValidationOperator.NotBetween:
                    return "notBetween";
                }
                return "notEqual";
            }
            /// <summary>
            /// "none" maps to InputOnly. Unknown text is reported and becomes Custom.
            /// </summary>
            internal static ValidationType 査(sg_殳 reader, string value)
            {
                switch (value)
                {
                case "custom":
                    return ValidationType.Custom;
                case "date":
                    return ValidationType.Date;
                case "decimal":
                    return ValidationType.Decimal;
                case "list":
                    return ValidationType.List;
                case "none":
                    return ValidationType.InputOnly;
                case "textLength":
                    return ValidationType.TextLength;
                case "time":
                    return ValidationType.Time;
                case "whole":
                    return ValidationType.WholeNumber;
                default:
                    reader.栿();
                    return ValidationType.Custom;
                }
            }
            /// <summary>
            /// Any value not listed, including WholeNumber, falls through to "whole".
            /// </summary>
            internal static string 査(ValidationType type)
            {
                switch (type)
                {
                case ValidationType.Custom:
                    return "custom";
                case ValidationType.Date:
                    return "date";
                case ValidationType.Decimal:
                    return "decimal";
                case ValidationType.List:
                    return "list";
                case ValidationType.InputOnly:
                    return "none";
                case ValidationType.TextLength:
                    return "textLength";
                case ValidationType.Time:
                    return "time";
                }
                return "whole";
            }
            /// <summary>
            /// Reads a string through the reader's shared buffer dbh. A zero-length string and a
            /// string made of one NUL character both come back as empty.
            /// </summary>
            internal void 査(sg_烲 reader, ref string value)
            {
                value = "";
                reader.査(ref reader.dbh);
                if (reader.dbh.桲() == 0 || (reader.dbh.桲() == 1 && reader.dbh.栿(0) == '\0'))
                {
                    value = "";
                    return;
                }
                value = reader.dbh.ToString();
            }
            /// <summary>
            /// When 栝(range) holds, adds a clone (椋) to results. The clone's areas are first set
            /// from range and then passed the rule's own areas through 栿. The list is created on
            /// first use, so results stays null when nothing is added.
            /// </summary>
            internal void 査(sg_炌.om range, ref List<sg_炌.nx.ny> results)
            {
                if (this.栝(range))
                {
                    sg_炌.nx.ny copy = this.椋();
                    copy.cfg.査(range);
                    copy.cfg.栿(this.cfg);
                    if (results == null)
                    {
                        results = new List<sg_炌.nx.ny>();
                    }
                    results.Add(copy);
                }
            }
            /// <summary>
            /// Returns whether the cell value at row, in rowData's column, passes the rule.
            /// </summary>
            internal bool 査(sg_煘 rowData, int row)
            {
                // When 栿() is set and rowData.梃(row) is false, the cell passes without any
                // evaluation.
                if (this.栿() && !rowData.梃(row))
                {
                    return true;
                }
                ValidationType type = this.梶();
                sg_炝.瀕 value = this.cfi;
                // Custom and InputOnly rules never read the cell. Every other type copies the cell
                // into the reusable holder cfi, which is created on first use.
                if (type != ValidationType.Custom && type != ValidationType.InputOnly)
                {
                    if (value == null)
                    {
                        this.cfi = (value = new sg_炝.瀕(false));
                    }
                    rowData.査(row, value, true);
                }
                double number;
                sg_犛 calc = this.cfh.浭();
                sg_犛.wb wb = calc.槗();
                int column = rowData.ddn;
                switch (this.梶())
                {
                case ValidationType.Custom:
                    // With no formula1, a custom rule always fails. Otherwise the cell passes only
                    // when the result converts to true and 樛() is false.
                    if (this.cfe.査() != null)
                    {
                        value = calc.査(this.cfh, this.cfe.査(), row, column, true);
                        bool result = value.栿(ref wb.dkn, false);
                        return !value.樛() & result;
                    }
                    return false;
                case ValidationType.WholeNumber:
                    if (!value.樬())
                    {
                        return false;
                    }
                    number = value.ctw;
                    // Rejects fractions. For example, 3.5 floors to 3, which differs, so it fails;
                    // 4.0 passes on to the bound checks.
                    if (Math.Floor(number) != number)
                    {
                        return false;
                    }
                    break;
                case ValidationType.Decimal:
                    if (!value.樬())
                    {
                        return false;
                    }
                    number = value.ctw;
                    break;
                case ValidationType.Date:
                case ValidationType.Time:
                    if (!value.樬())
                    {
                        return false;
                    }
                    number = value.ctw;
                    // Date and time values must also satisfy sg_牨.栌 under the workbook's 1904-date
                    // setting.
                    if (!sg_牨.栌(number, this.cfh.coj.get_Date1904()))
                    {
                        return false;
                    }
                    break;
                case ValidationType.InputOnly:
                    return true;
                case ValidationType.TextLength:
                    wb.dkn.欚();
                    // Converts the value to text in the shared buffer eao. A conversion error
                    // fails the cell, otherwise the text length becomes the number to compare.
                    value.栝(ref wb.dkn, ref this.cfh.coh.eao);
                    if (wb.dkn.槗())
                    {
                        return false;
                    }
                    number = this.cfh.coh.eao.桲();
                    break;
                case ValidationType.List:
                    return this.栮(row, column);
                default:
                    return true;
                }
                bool failed = false;
                // A missing formula1 yields double.MaxValue and a missing formula2 yields
                // double.MinValue. Any evaluation error fails the cell rather than skipping that
                // bound.
                double lower = this.査(this.cfe.査(), row, column, double.MaxValue, ref failed);
                if (failed)
                {
                    return false;
                }
                // sg_桡.査 returns the sign of number minus the bound. Between with bounds 1 and 10
                // and a value of 5 gives a lower result above 0 and an upper result below 0, so
                // the cell passes; NotBetween would fail it.
                int compareLower = sg_桡.査(ref number, ref lower);
                switch (this.桲())
                {
                case ValidationOperator.Default:
                case ValidationOperator.NotBetween:
                    {
                        double upper = this.査(this.cff.査(), row, column, double.MinValue, ref failed);
                        if (failed)
                        {
                            return false;
                        }
                        int compareUpper = sg_桡.査(ref number, ref upper);
                        if (this.桲() == ValidationOperator.Default)
                        {
                            return compareLower >= 0 && compareUpper <= 0;
                        }
                        return compareLower < 0 || compareUpper > 0;
                    }
                case ValidationOperator.Equal:
                    return compareLower == 0;
                case ValidationOperator.Greater:
                    return compareLower > 0;
                case ValidationOperator.GreaterEqual:
                    return compareLower >= 0;
                case ValidationOperator.Less:
                    return compareLower < 0;
                case ValidationOperator.LessEqual:
                    return compareLower <= 0;
                case ValidationOperator.NotEqual:
                    return compareLower != 0;
                default:
                    return true;
                }
            }
            /// <summary>
            /// Returns the list items for a List rule evaluated at row, column, caching them in
            /// cex. isLiteral tells the caller whether the items came from literal text, which
            /// changes how 栮 compares them.
            /// </summary>
            internal string[] 査(int row, int column, out bool isLiteral)
            {
                sg_犛 calc = this.cfh.浭();
                sg_犛.wb wb = calc.槗();
                isLiteral = false;
                sg_炝.sw formula = this.cfe.査();
                // No formula gives an empty list. The empty array is kept when one already exists,
                // so repeated calls do not allocate.
                if (formula == null)
                {
                    this.cew = false;
                    this.cey = null;
                    if (this.cex == null || this.cex.Length != 0)
                    {
                        this.cex = new string[0];
                    }
                }
                else if ((object)formula is sg_炝.腈)
                {
                    this.cew = false;
                    this.cey = null;
                    isLiteral = true;
                    if (this.cex == null)
                    {
                        sg_督 context = this.cfh.coh;
                        sg_皆 text = ((sg_炝.腈)(object)formula).栝();
                        int count = 1;
                        int length = text.桲();
                        for (int i = 0; i < length; i++)
                        {
                            if (text.栿(i) == '\0')
                            {
                                count++;
                            }
                        }
                        this.cex = new string[count];
                        int position = 0;
                        int item = 0;
                        while (item < count)
                        {
                            context.eao.桐(0);
                            while (position < length)
                            {
                                char c = text.栿(position++);
                                if (c == '\0')
                                {
                                    break;
                                }
                                if (c != ' ' || context.eao.桲() != 0)
                                {
                                    context.eao.栮(c);
                                }
                            }
                            this.cex[item] = context.eao.ToString();
                            item++;
                        }
                    }
                }
                else if (this.cev != calc.樽() || this.cet != row || this.ceu != column)
                {
                    sg_炝.臲 result = calc.査(this.cfh, formula, row, column, false);
                    // 氪 here is paired with 毦 in the finally block, so the shared evaluation state
                    // is released on every path, including exceptions.
                    wb.dkn.氪();
                    try
                    {
                        this.cev = calc.機();
                        this.cet = row;
                        this.ceu = column;
                        this.cew = false;
                        this.cey = null;
                        int rowCount = 0;
                        int columnCount = 0;
                        int firstRow = 0;
                        int firstColumn = 0;
                        sg_煩 sheet = null;
                        sg_炌 worksheet = null;
                        if (!wb.dkn.槗())
                        {
                            // A single-cell result counts as 1 by 1. An area result takes its size
                            // and its top-left corner. Errors and other kinds leave both counts at
                            // 0.
                            switch (result.棩())
                            {
                            case sg_炝.舔.樛:
                            case sg_炝.舔.横:
                                rowCount = (columnCount = 1);
                                firstRow = result.cxe;
                                firstColumn = result.cxa;
                                sheet = result.査();
                                break;
                            case sg_炝.舔.椾:
                            case sg_炝.舔.椭:
                                rowCount = result.棘();
                                columnCount = result.栌();
                                firstRow = result.cxf;
                                firstColumn = result.cxb;
                                sheet = result.査();
                                break;
                            }
                        }
                        // Only a single row or a single column produces items. A two-dimensional
                        // area, or a result with both counts at 0, produces an empty list.
                        if (rowCount != 1 && columnCount != 1)
                        {
                            if (this.cex == null || this.cex.Length != 0)
                            {
                                this.cex = new string[0];
                            }
                        }
                        else
                        {
                            if (sheet != null)
                            {
                                worksheet = sheet.cok;
                                if (rowCount > columnCount)
                                {
                                    // A vertical list is clipped to 概(firstColumn).梃() minus
                                    // firstRow, with a minimum of 1. For example, 1000 rows
                                    // starting at row 2 with 梃() of 10 give 8 items. If the start
                                    // column is at or beyond 洺(), a single item is kept.
                                    rowCount = ((result.cxb < sheet.洺()) ? Math.Max(1, Math.Min(rowCount, sheet.概(firstColumn).梃() - firstRow)) : 1);
                                }
                                else
                                {
                                    // A horizontal list is clipped so it does not run past 洺()
                                    // columns, with a minimum of 1.
                                    columnCount = Math.Max(1, Math.Min(columnCount, sheet.洺() - firstColumn));
                                }
                            }
                            this.cex = new string[Math.Max(rowCount, columnCount)];
                            sg_炝.瀕 cellValue = wb.dkn.dna;
                            int filled = 0;
                            int visited = 0;
                            int i = 0;
                            while (i < rowCount)
                            {
                                int j = 0;
                                while (j < columnCount)
                                {
                                    // visited counts every position, while filled counts only
                                    // written items. Cells skipped by sheet.樊 leave a gap. That
                                    // gap is filled with "" once a later cell is read, and cew is
                                    // set.
                                    if (sheet == null || sheet.樊(i + firstRow, j + firstColumn))
                                    {
                                        wb.dkn.欚();
                                        result.栌(ref wb.dkn, i, j, cellValue);
                                        if (worksheet != null)
                                        {
                                            // Back-fills skipped positions. For example, if the
                                            // middle of three cells is skipped, then when the
                                            // third is read filled is 1 and visited is 2, so item
                                            // 1 becomes "" before the third cell's text goes into
                                            // item 2.
                                            while (filled < visited)
                                            {
                                                this.cew = true;
                                                this.cex[filled++] = "";
                                            }
                                            if (this.cey == null)
                                            {
                                                // Worksheet-backed lists also keep each cell's value
                                                // in cey, parallel to cex, so 栮 can compare numbers
                                                // without parsing the text again.
                                                this.cey = new sg_炝.瀕[this.cex.Length];
                                            }
                                            sg_炝.瀕 itemValue;
                                            this.cey[filled] = (itemValue = new sg_炝.瀕(false));
                                            cellValue.栝(ref wb.dkn, itemValue);
                                            if (itemValue.機())
                                            {
                                                if (itemValue.ctx.桐())
                                                {
                                                    this.cew = true;
                                                }
                                                this.cex[filled] = itemValue.ctx.ToString();
                                            }
                                            else
                                            {
                                                // Values that are not text use the worksheet's text
                                                // for that cell via 椾(row, column).
                                                this.cex[filled] = worksheet.椾(i + firstRow, j + firstColumn);
                                            }
                                            filled++;
                                        }
                                        else if (!wb.dkn.槗())
                                        {
                                            while (filled < visited)
                                            {
                                                this.cew = true;
                                                this.cex[filled++] = "";
                                            }
                                            if (!cellValue.機())
                                            {
                                                cellValue.栝(ref wb.dkn, ref cellValue.ctx);
                                            }
                                            if (cellValue.ctx.桲() == 0)
                                            {
                                                this.cew = true;
                                            }
                                            this.cex[filled++] = cellValue.ctx.ToString();
                                        }
                                    }
                                    visited++;
                                    j++;
                                }
                                i++;
                            }
                            // Trims the unfilled tail, such as trailing skipped cells or the end
                            // of a list that was clipped, so the array length equals the number of
                            // items.
                            if (filled != this.cex.Length)
                            {
                                string[] items = new string[filled];
                                sg_沐.査((Array)this.cex, (Array)items, filled);
                                this.cex = items;
                            }
                        }
                    }
                    finally
                    {
                        wb.dkn.毦();
                    }
                }
                return this.cex;
            }
            /// <summary>
            /// Tests the cell value already loaded into cfi, for example by the cell check above,
            /// against the list items. With 栿() set, a list that contains a blank item accepts any
            /// value.
            /// </summary>
            internal bool 栮(int row, int column)
            {
                sg_犛 calc = this.cfh.浭();
                sg_犛.wb wb = calc.槗();
                bool isLiteral;
                string[] items = this.査(row, column, out isLiteral);
                if (this.栿() & this.cew)
                {
                    return true;
                }
                sg_炝.舔 kind = this.cfi.檣();
                // Values of kind 栮 are first turned into text through the workbook formatter and
                // are then treated as text.
                if (kind == sg_炝.舔.栮)
                {
                    this.cfi.ctx.桐(calc.dhz.殢().査(this.cfi.橰()));
                    kind = sg_炝.舔.栝;
                }
                if (kind == sg_炝.舔.栝)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        string text = items[i];
                        // Literal items are compared with the value's own text compare. Formula
                        // items use the worksheet comparer from 欉().
                        if (isLiteral)
                        {
                            if (this.cfi.ctx.梔(text))
                            {
                                return true;
                            }
                        }
                        else if (this.cfh.欉().査(ref this.cfi.ctx, text))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                // Numeric values are matched against the cached cey values when those exist.
                // Otherwise each item's text is parsed as a number, and items that fail to parse
                // are skipped.
                if (kind == sg_炝.舔.栌)
                {
                    sg_炝.臲 parser = wb.dkn.dna;
                    wb.dkn.査(this.cfh);
                    try
                    {
                        sg_炝.瀕[] values = this.cey;
                        if (values == null)
                        {
                            for (int j = 0; j < items.Length; j++)
                            {
                                wb.dkn.欚();
                                string text = items[j];
                                parser.栌(text);
                                double number = parser.棺(ref wb.dkn);
                                if (!wb.dkn.槗() && sg_桡.査(ref number, ref this.cfi.ctw) == 0)
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            for (int k = 0; k < values.Length; k++)
                            {
                                sg_炝.瀕 value = values[k];
                                if (value != null && value.樬() && sg_桡.査(ref value.ctw, ref this.cfi.ctw) == 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Detaches the parser from the worksheet on every exit path, undoing the
                        // 査(this.cfh) call made before the try block.
                        wb.dkn.査((sg_炌)null);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Evaluates a bound at the cell. A null formula returns defaultValue. An evaluation
            /// error sets failed but still returns the computed number, so callers must check
            /// failed.
            /// </summary>
            internal double 査(sg_炝.sw formula, int row, int column, double defaultValue, ref bool failed)
            {
                if (formula == null)
                {
                    return defaultValue;
                }
                sg_犛 calc = this.cfh.浭();
                sg_犛.wb wb = calc.槗();
                double result = calc.査(this.cfh, formula, row, column, true).棺(ref wb.dkn);
                if (wb.dkn.槗())
                {
                    failed = true;
                }
                return result;
            }
            /// <summary>
            /// Empty text takes the separate 榓(1) path. The reader maps both zero-length and
            /// single-NUL strings back to empty.
            /// </summary>
            internal void 査(sg_烲 writer, string text)
            {
                if (text.Length != 0)
                {
                    writer.dbh.桐(text);
                    writer.栌(ref writer.dbh);
                    return;
                }
                writer.榓(1);
            }
            internal void 椭()
            {
                this.椾();
            }
            /// <summary>
            /// After 棺, clears both formulas through the calc engine. 椭 is only a forwarder to this
            /// method.
            /// </summary>
            internal void 椾()
            {
                this.棺();
                sg_犛 calc = this.cfh.浭();
                this.cfe.査(calc, (sg_炝.sw)null);
                this.cff.査(calc, (sg_炝.sw)null);
            }
            internal int 楏()
            {
                return this.cfg.査(true);
            }
            /// <summary>
            /// Moves the iterator to the next area for which 検() holds and stores it in range. It
            /// returns false once the areas are exhausted.
            /// </summary>
            internal bool 査(ref sg_欉.ay iterator, ref sg_瘱 range)
            {
                while (iterator.査())
                {
                    iterator.査(out range);
                    if (range.検())
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Writes one binary record per batch of up to 512 qualifying areas. Every record
            /// repeats the settings, strings and formulas, and its formulas are encoded relative to
            /// that batch's first area. For example, 1300 areas give records of 512, 512 and 276.
            /// </summary>
            internal void 栌(sg_烲 writer)
            {
                int count = 0;
                sg_欉.ay iterator = new sg_欉.ay(this.cfg);
                sg_瘱 range = default(sg_瘱);
                // The areas are counted first, then the iterator is reset with 栌() so that the
                // second pass visits the same areas in the same order.
                while (this.査(ref iterator, ref range))
                {
                    count++;
                }
                iterator.栌();
                while (count != 0)
                {
                    this.査(ref iterator, ref range);
                    writer.査(sg_烲.uw.檒);
                    ((sg_烡)writer).栌(this.cez);
                    this.査(writer, this.cfa);
                    this.査(writer, this.cfb);
                    this.査(writer, this.cfc);
                    this.査(writer, this.cfd);
                    ((sg_烡)writer).査(range.梶(), range.栮());
                    for (int i = 0; i < 2; i++)
                    {
                        sg_炝.sw formula = (i == 0) ? this.cfe.査() : this.cff.査();
                        if (formula != null)
                        {
                            sg_炝.濢.栮 tokens;
                            sg_炝.濢.栮 extra;
                            // Each formula is encoded at the batch's first area and written as its
                            // token length, a 0, then the tokens. A missing formula writes 槆(4)
                            // instead.
                            writer.楏().eai.査(range.梶(), range.栮(), formula, false, true, out tokens, out extra);
                            writer.榵(tokens.栌());
                            writer.榵(0);
                            writer.栌(tokens.査(), 0, tokens.栌());
                        }
                        else
                        {
                            writer.槆(4);
                        }
                    }
                    writer.樽();
                    int batch = Math.Min(512, count);
                    writer.榵(batch);
                    count -= batch;
                    // Writes the current area, in the four-value order the reader consumes, before
                    // moving on. The loop stops without advancing after the last area of a batch,
                    // because the next record's 査 call makes that move.
                    while (true)
                    {
                        writer.榵(range.梶());
                        writer.榵(range.棇());
                        writer.榵(range.栮());
                        writer.榵(range.栿());
                        batch--;
                        if (batch == 0)
                        {
                            break;
                        }
                        this.査(ref iterator, ref range);
                    }
                    writer.梥();
                }
            }
            internal void 楠()
            {
                sg_督 context = this.cfh.coh;
                this.cfe.査(context);
                this.cff.査(context);
            }
        }
        /// <summary>
        /// Handles the attributes and child elements of the validation container for the owner cfm.
        /// It passes 栝 on as the area-parsing option for each rule.
        /// </summary>
        private sealed class ob
        {
            public sg_殳 cfl;
            public sg_炌.nx cfm;
            public bool 栝;
            internal void 査()
            {
                switch (this.cfl.槆())
                {
                case "disablePrompts":
                    // disablePrompts is read and dropped.
                    this.cfl.樛();
                    return;
                case "xWindow":
                    this.cfm.ceq = this.cfl.欼();
                    return;
                case "yWindow":
                    this.cfm.cer = this.cfl.欼();
                    return;
                case "count":
                    // The count attribute's value is not read here; the array is sized from cfm.桐.
                    this.cfm.桡 = new sg_炌.nx.ny[this.cfm.桐];
                    return;
                default:
                    this.cfl.檒();
                    return;
                }
            }
            internal void 栌()
            {
                if (this.cfl.槗() == "dataValidation")
                {
                    // Each rule is registered with the owner before its attributes are read.
                    // Children other than dataValidation are skipped.
                    sg_炌.nx.ny validation = new sg_炌.nx.ny(this.cfm.桲);
                    this.cfm.査(validation);
                    validation.査(this.cfl, this.栝);
                    return;
                }
                this.cfl.櫖();
            }
        }
        /// <summary>
        /// Three independent bit flags that can be combined.
        /// </summary>
        [Flags]
        internal enum oa : ushort
        {
            査 = 1,
            栌 = 2,
            栝 = 4
        }
    }
    [DefaultMember("Item")]
    internal sealed class oc : sg_玉<sg_炌>.rk
    {
        /// <summary>
        /// A single probe sheet whose name is overwritten on each lookup and then passed to the
        /// base lookup. Lookups therefore share this instance.
        /// </summary>
        private sg_炌 cfn;
        [SpecialName]
        internal sg_炌 査(sg_皗 name)
        {
            name.栝(ref this.cfn.bvd);
            return sg_玉<sg_炌>.rk.桲(this.cfn);
        }
        [SpecialName]
        internal sg_炌 査(sg_皆 name)
        {
            this.cfn.bvd.桐(ref name);
            return sg_玉<sg_炌>.rk.桲(this.cfn);
        }
        internal oc(sg_灻 workbook) : base(3)
        {
            // The probe is created for workbook.bpy, with its name starting as sg_皆.dvf.
            this.cfn = new sg_炌(workbook.bpy);
            this.cfn.bvd = sg_皆.dvf;
        }
    }
    /// <summary>
    /// Outline settings for the worksheet 棇. cfp means summary rows below and cfq means summary
    /// columns right, both true after construction. 梥 and 梶 mark row and column level counts as
    /// needing a recompute, and cfr and cfs record whether any row or column outline exists.
    /// </summary>
    internal sealed class od : IOutline
    {
        internal bool cfo;
        internal bool cfp;
        internal bool cfq;
        internal bool cfr;
        internal bool cfs;
        private ushort 桡;
        private ushort 桲;
        private ushort 梃;
        private ushort 梔;
        private bool 梥;
        private bool 梶;
        private sg_炌 棇;
        public SummaryColumn SummaryColumn
        {
            get
            {
                this.栝();
                if (this.cfq)
                {
                    return SummaryColumn.Right;
                }
                return SummaryColumn.Left;
            }
            set
            {
                this.栝();
                // The sheet is refreshed and 梔() is called before any change. 査((sg_瓌)3) is only
                // raised when the stored flag actually flips.
                this.棇.梔();
                if (this.cfq != (value != SummaryColumn.Left))
                {
                    this.cfq = !this.cfq;
                    this.棇.査((sg_瓌)3);
                }
            }
        }
        public SummaryRow SummaryRow
        {
            get
            {
                this.栝();
                if (this.cfp)
                {
                    return SummaryRow.Below;
                }
                return SummaryRow.Above;
            }
            set
            {
                this.栝();
                this.棇.梔();
                if (this.cfp != (value != SummaryRow.Above))
                {
                    this.cfp = !this.cfp;
                    this.棇.査((sg_瓌)3);
                }
            }
        }
        public void ShowLevels(int rowLevels, int columnLevels)
        {
            this.栝();
            this.棇.梔();
            // The non-short-circuit | makes both rows and columns update even when the first one
            // changes. A single notification follows if either changed.
            if (this.棇.栝(ref this.棇.bvk, rowLevels, this.棇.bvf.cfp) | this.棇.栝(ref this.棇.buq, columnLevels, this.棇.bvf.cfq))
            {
                this.棇.査((sg_瓌)3);
            }
        }
        /// <summary>
        /// Column maximum level after any pending column recompute. The row counterpart is 栌().
        /// </summary>
        [SpecialName]
        internal int 査()
        {
            this.栝();
            this.桐();
            return (int)this.梔;
        }
        [SpecialName]
        internal int 栌()
        {
            this.栿();
            return (int)this.梃;
        }
        internal od(sg_炌 worksheet)
        {
            this.棇 = worksheet;
            this.cfp = (this.cfq = true);
        }
        internal void 栝()
        {
            this.棇.櫧();
        }
        internal void 査(sg_炌.od source)
        {
            this.cfo = source.cfo;
            this.cfp = source.cfp;
            this.cfq = source.cfq;
            this.桡 = source.桡;
            this.桲 = source.桲;
            this.梃 = source.梃;
            this.梔 = source.梔;
            this.梥 = source.梥;
            this.梶 = source.梶;
            this.cfr = source.cfr;
            this.cfs = source.cfs;
        }
        /// <summary>
        /// Marks column levels for recompute. OR-ing means cfs, once set, is not cleared here.
        /// </summary>
        internal void 査(bool value)
        {
            this.梶 = true;
            this.cfs |= value;
        }
        internal void 栌(bool value)
        {
            this.梥 = true;
            this.cfr |= value;
        }
        /// <summary>
        /// Loads the four stored values and clears both pending flags, so no recompute overwrites
        /// what was just read.
        /// </summary>
        internal void 査(sg_烲 reader)
        {
            this.桡 = reader.樊();
            this.桲 = reader.樊();
            this.梃 = reader.樊();
            this.梔 = reader.樊();
            this.梥 = (this.梶 = false);
        }
        internal void 栮()
        {
            this.栿();
            this.桐();
        }
        internal void 栿()
        {
            if (this.梥)
            {
                this.査(ref this.棇.bvk, out this.桡, out this.梃, ref this.cfr, this.cfp);
                this.梥 = false;
            }
        }
        internal void 桐()
        {
            if (this.梶)
            {
                this.査(ref this.棇.buq, out this.桲, out this.梔, ref this.cfs, this.cfq);
                this.梶 = false;
            }
        }
        /// <summary>
        /// Recomputes any pending counts before writing the four values in the same order the
        /// reader expects.
        /// </summary>
        internal void 栌(sg_烲 writer)
        {
            this.栮();
            writer.榵((int)this.桡);
            writer.榵((int)this.桲);
            writer.榵((int)this.梃);
            writer.榵((int)this.梔);
        }
        /// <summary>
        /// Scans the level runs forward from 0 (when forward is true) or backward from levels.桲().
        /// It finds the maximum level and rewrites bit 16 on summary entries. When the scan finds
        /// no levels, dirty is cleared and both outputs stay 0.
        /// </summary>
        private void 査(ref sg_欚 levels, out ushort size, out ushort maxLevel, ref bool dirty, bool forward)
        {
            maxLevel = 0;
            size = 0;
            if (!dirty)
            {
                return;
            }
            int index = forward ? 0 : levels.桲();
            int previousLevel = 0;
            int visibleMask = 0;
            while (true)
            {
                int first;
                int last;
                int flags;
                levels.査(index, out first, out last, out flags);
                // Bits 0 to 2 hold the level, and bit 8 clear adds the level's mask to
                // visibleMask. Bit 16 is recomputed, so it starts cleared in newFlags.
                int newFlags = flags & -17;
                int level = flags & 7;
                byte mask = sg_炌.od.cft[level];
                if ((flags & 8) == 0)
                {
                    visibleMask |= mask;
                }
                // A drop in level marks where a group ends. outerMask covers the deeper levels.
                // For example, level 1 has mask 3, so outerMask is 252. If no deeper level was
                // seen with bit 8 clear, bit 16 is set on this single entry, or kept as it was
                // when bit 8 is set.
                if (level < previousLevel)
                {
                    int outerMask = mask ^ 255;
                    if ((visibleMask & outerMask) == 0)
                    {
                        if ((flags & 8) == 0)
                        {
                            newFlags |= 16;
                        }
                        else
                        {
                            newFlags = flags;
                        }
                    }
                    // Clears the deeper levels from the running mask so the next group starts
                    // fresh. first and last are narrowed so only this entry is rewritten.
                    visibleMask &= ~outerMask;
                    first = (last = index);
                }
                else if (level > maxLevel)
                {
                    maxLevel = (ushort)level;
                }
                // Changed flags are written from the current index to the end of the run in the
                // scan direction.
                if (newFlags != flags)
                {
                    if (forward)
                    {
                        first = index;
                    }
                    else
                    {
                        last = index;
                    }
                    levels.栝(first, last, newFlags);
                }
                if (forward)
                {
                    index = last + 1;
                    if (index > levels.桲())
                    {
                        break;
                    }
                }
                else
                {
                    index = first - 1;
                    if (index < 0)
                    {
                        break;
                    }
                }
                previousLevel = level;
            }
            if (maxLevel == 0)
            {
                dirty = false;
                return;
            }
            // The result is stored as level count plus one. For example, deepest level 2 gives
            // maxLevel 3 and size 5 plus 3 times 12, which is 41.
            maxLevel = (ushort)(maxLevel + 1);
            size = (ushort)(5 + maxLevel * 12);
        }
        /// <summary>
        /// Mask of levels 0 through n at index n. For example, index 2 gives 7, which is bits 0 to
        /// 2.
        /// </summary>
        private static readonly byte[] cft = new byte[]
        {
            1,
            3,
            7,
            15,
            31,
            63,
            127,
            byte.MaxValue
        };
    }
    [DefaultMember("Item")]
    internal sealed partial class oe : IHPageBreaks, IVPageBreaks
    {
        private sg_炌.oe.of[] cfv;
        private int cfw;
        private bool cfx;
        private sg_炌 cfy;
        IHPageBreak IHPageBreaks.this[int index]
        {
            get
            {
                // Both indexers call 栌() before indexing, so lookups always go through it first.
                this.栌();
                return this.栮(index);
            }
        }
        IVPageBreak IVPageBreaks.this[int index]
        {
            get
            {
                this.栌();
                return this.栮(index);
            }
        }
        IHPageBreak IHPageBreaks.Add(IRange before)
        {
            this.栌();
            // Adds a break above the given range's row across columns 0 through 16383, then calls
            // 査() before returning the new break.
            sg_炌.oe.of pageBreak = this.栌(before.Row, 0, 16383);
            this.査();
            return pageBreak;
        }
    }
}
