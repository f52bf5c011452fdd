/*
 * Handles cell entry for one worksheet. Typed text is parsed into a formula, number, date,
 * boolean, error or shared string, .NET values are mapped onto cell kinds, and the cell's format
 * is adjusted to match what was parsed. Format changes follow one pattern: CreateEditable copies a
 * record, the copy is edited, and it is interned; several setters store null when the result
 * equals the position's default format. Hiding runs in columnFlags or rowFlags first moves each
 * window's scroll positions off ranges that become hidden, or back onto ranges that reappear.
 * Edits end by marking touched columns changed, and Book.CurrentCellBuffer is scratch text shared
 * by several setters.
 */
using System;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : SheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, IInternalSheet, ITab, IIndexedItem<Worksheet>
{
    /// <summary>
    /// Run-length flags per column. Bit 8 of a run is what AdjustScrollPosition and HideColumns
    /// treat as hidden.
    /// </summary>
    private RunFlags columnFlags;
    /// <summary>
    /// Assigned only through SetSheetIndex in this code.
    /// </summary>
    private int sheetIndex;
    /// <summary>
    /// Refreshed after a hide or unhide so it reflects the new column or row flags.
    /// </summary>
    private Outline windowOptions;
    /// <summary>
    /// Run-length flags covering positions 0 to 1048575. SetColumnsHidden and AdjustScrollPosition
    /// use bit 8 here the same way as in columnFlags.
    /// </summary>
    private RunFlags rowFlags;
    /// <summary>
    /// One SheetHandle per window. Its scroll origin and last scroll position are moved whenever
    /// runs are hidden or shown.
    /// </summary>
    private Buffer<SheetHandle> windowInfos;

    /// <summary>
    /// Writes the sheet's own record first, then the cached notifier's data with the same writer.
    /// </summary>
    internal void WriteSheet(RecordWriter writer)
    {
        writer.Write(this);
        GetCachedNotifier().Write(writer);
    }

    /// <summary>
    /// Each save overload passes this sheet, with null as the second argument, to the owning
    /// workbook, which does the actual writing.
    /// </summary>
    public void SaveAs(string path, FileFormat fileFormat)
    {
        Owner.SaveSheet(this, null, path, fileFormat);
    }

    public byte[] SaveToMemory(FileFormat fileFormat)
    {
        return Owner.SaveSheet(this, null, fileFormat);
    }

    public void SaveToStream(Stream stream, FileFormat fileFormat)
    {
        Owner.SaveSheet(this, null, stream, fileFormat);
    }

    /// <summary>
    /// Stores text plus its formatting runs as a shared string. runCount must not exceed
    /// runs.Length, because the copy reads that many entries.
    /// </summary>
    internal void SetRichText(int row, int column, ref TextBuffer text, TextBuffer.FormatRun[] runs, int runCount)
    {
        // No runs means plain text, so null is passed instead of an empty array.
        if (runCount == 0)
        {
            runs = null;
        }
        else if (runCount != runs.Length)
        {
            // Only the first runCount entries are valid. For example, runs.Length 8 with runCount
            // 3 becomes a new 3-element array.
            TextBuffer.FormatRun[] trimmed = new TextBuffer.FormatRun[runCount];
            ArrayUtil.Copy(runs, trimmed, runCount);
            runs = trimmed;
        }
        int index = Owner.GetSharedStrings().Add(ref text, runs);
        SetSharedValue(row, column, index);
    }

    /// <summary>
    /// Sets or clears the hidden bit on columns first..last. Each window's scroll positions are
    /// computed before the bits change, because AdjustScrollPosition reads the old hidden state.
    /// </summary>
    internal void HideColumns(int first, int last, bool hidden)
    {
        for (int i = 0; i < windowInfos.Count(); i++)
        {
            SheetHandle info = windowInfos.Get(i);
            // Both scroll positions are adjusted against the pre-change flags. For example, hiding
            // 3..5 with origin 4 moves the origin to 6, or further if 6 onward is already hidden.
            int origin = AdjustScrollPosition(ref columnFlags, first, last, hidden, info.ScrollColumnOrigin());
            int lastScroll = AdjustScrollPosition(ref columnFlags, first, last, hidden, info.ScrollColumnLast());
            // A non-negative last position is never left below the window's visible column end.
            if (lastScroll >= 0 && lastScroll < info.VisibleColumnEnd())
            {
                lastScroll = info.VisibleColumnEnd();
            }
            // These two fields hold the computed positions until the second loop applies them
            // after SetBits.
            info.splitColumnCount = origin;
            info.splitRowCount = lastScroll;
        }
        // -41 is ~40, so bits 8 and 32 are cleared. They are then rewritten as 40 (both bits) when
        // hiding and 32 when showing.
        int mask = -41;
        int bits = hidden ? 40 : 32;
        // When the whole column span 0..16383 is affected, the default flags change too, so
        // columns outside any stored run follow the new state.
        if (first == 0 && last == 16383)
        {
            ColumnFlags2 defaults = (ColumnFlags2)(ushort)columnFlags.GetDefault();
            if (hidden)
            {
                defaults |= ColumnFlags2.Hidden;
            }
            else
            {
                defaults &= ~ColumnFlags2.Hidden;
            }
            columnFlags.SetDefault((ushort)defaults | 32);
        }
        columnFlags.SetBits(first, last, mask, bits);
        // Applies the positions saved in the first loop now that the flags are updated.
        for (int i = 0; i < windowInfos.Count(); i++)
        {
            SheetHandle info = windowInfos.Get(i);
            info.SetScrollColumnOrigin(info.splitColumnCount);
            info.SetScrollColumnLast(info.splitRowCount);
        }
        windowOptions.RefreshColumns(false);
    }

    /// <summary>
    /// True for a space, an apostrophe or any ASCII digit. These are the characters SetCharValue
    /// stores with a leading apostrophe.
    /// </summary>
    internal static bool NeedsQuotePrefix(char value)
    {
        switch (value)
        {
            case ' ':
            case '\'':
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
            {
                return true;
            }
        }
        return false;
    }

    internal void SetCharValue(int row, int column, char value)
    {
        // Prefixing an apostrophe sends the character through SetCellEntry's quoted branch. The
        // apostrophe is stripped, the character is stored as text, and the format gains the quote
        // prefix, so "5" stays text instead of parsing as a number.
        if (NeedsQuotePrefix(value))
        {
            Book.CurrentCellBuffer.SetChar('\'');
            Book.CurrentCellBuffer.Append(value);
            SetCellEntry(row, column, Book.CurrentCellBuffer, ReferenceStyle.A1, false, false, out _, false);
        }
        else if (value == '\0')
        {
            // Uses the same kind-1 call that SetCellEntry makes for empty input.
            base.SetCellKind(row, column, 1, true);
        }
        else
        {
            // Any other character is stored as text without parsing or a format change.
            Book.CurrentCellBuffer.SetChar(value);
            SetTextValue(row, column, ref Book.CurrentCellBuffer);
        }
    }

    /// <summary>
    /// Validates the length, then loads the shared cell buffer. Loading also reports whether the
    /// text holds a line break and whether it may be a number; both flags steer SetCellEntry.
    /// </summary>
    internal bool SetCellText(int row, int column, string text, ReferenceStyle referenceStyle, out bool formatChanged, bool skipArrayCells)
    {
        TextLimits.CheckLength(text.Length);
        bool hasLineBreak = false;
        bool mayBeNumber = false;
        Book.CurrentCellBuffer.Load(text, ref hasLineBreak, ref mayBeNumber);
        return SetCellEntry(row, column, Book.CurrentCellBuffer, referenceStyle, hasLineBreak, mayBeNumber, out formatChanged, skipArrayCells);
    }

    /// <summary>
    /// Sets one number format on rows firstRow..lastRow of a column, one run of identical formats
    /// at a time. For example, rows 1..10 stored as run 1..4 and run 5..10 take two iterations.
    /// </summary>
    internal void SetNumberFormatRange(int firstRow, int lastRow, int column, NumberFormatEntry numberFormat)
    {
        while (firstRow <= lastRow)
        {
            int runEnd;
            FormatRecord current = GetFormatRun(firstRow, lastRow, column, out runEnd);
            // A run that already has this number format is skipped without writing.
            if (!ReferenceEquals(current.GetNumberFormat(), numberFormat))
            {
                FormatRecord defaultFormat = GetDefaultFormat(firstRow, column);
                FormatRecord replacement = null;
                // When the default format already carries this number format, replacement stays
                // null and the run goes back to the default. Otherwise a copy of the run's format
                // gets the new number format, and null is stored if it interns to the default.
                if (!ReferenceEquals(defaultFormat.GetNumberFormat(), numberFormat))
                {
                    FormatRecord editable = Owner.GetFormats().CreateEditable(current);
                    editable.SetNumberFormat(numberFormat);
                    replacement = Owner.GetFormats().Intern(editable);
                    if (ReferenceEquals(replacement, defaultFormat))
                    {
                        replacement = null;
                    }
                }
                SetFormatRange(firstRow, column, runEnd, replacement);
            }
            // Advances past the run just handled. runEnd is never below firstRow, so the loop
            // ends.
            firstRow = runEnd + 1;
        }
    }

    /// <summary>
    /// Applies format to one cell with numberFormat substituted when it differs. The interned
    /// result is stored as null when it equals the cell's default, so no explicit format is
    /// recorded.
    /// </summary>
    internal void SetFormatWithNumberFormat(int row, int column, FormatRecord format, NumberFormatEntry numberFormat)
    {
        if (!ReferenceEquals(format.GetNumberFormat(), numberFormat))
        {
            FormatRecord editable = Owner.GetFormats().CreateEditable(format);
            editable.SetNumberFormat(numberFormat);
            format = Owner.GetFormats().Intern(editable);
        }
        if (ReferenceEquals(format, GetDefaultFormat(row, column)))
        {
            format = null;
        }
        SetFormat(row, column, format);
    }

    /// <summary>
    /// Writes a new format only when the quote-prefix state actually changes. Interning lets cells
    /// with equal formats share one record.
    /// </summary>
    internal void SetCellFlag(int row, int column, bool quotePrefix)
    {
        FormatRecord format = GetFormat(row, column);
        if (format.HasQuotePrefix() != quotePrefix)
        {
            FormatRecord editable = Owner.GetFormats().CreateEditable(format);
            editable.SetQuotePrefix(quotePrefix);
            SetFormat(row, column, Owner.GetFormats().Intern(editable));
        }
    }

    /// <summary>
    /// Parses one entry into a cell value and returns false only when a formula fails to parse.
    /// formatIndex starts at the cell's number-format index; the number and date parsers may
    /// replace it, and that triggers the format update below.
    /// </summary>
    internal bool SetCellEntry(int row, int column, TextBuffer text, ReferenceStyle referenceStyle, bool hasLineBreak, bool mayBeNumber, out bool formatChanged, bool skipArrayCells)
    {
        formatChanged = false;
        FormatRecord format = GetFormat(row, column);
        int formatIndex = format.GetNumberFormat().GetIndex();
        bool applyWrap = false;
        bool isFormula = false;
        NumberParser parser = new NumberParser(GetLocale(), text);
        // Cells inside an array formula are left untouched when asked, and this counts as success.
        if (skipArrayCells && IsInArrayFormula(row, column))
        {
            return true;
        }
        try
        {
            // A leading apostrophe forces text. So does a Text number format, even without the
            // apostrophe.
            bool quoted = parser.TryConsume('\'');
            NumberFormatEntry numberFormat = format.GetNumberFormat();
            NumberFormatEntry.NumberFormatFlags formatFlags = numberFormat.GetFlags();
            if (quoted || formatFlags == NumberFormatEntry.NumberFormatFlags.Text)
            {
                if (quoted)
                {
                    text.RemoveAt(0);
                }
                // Text cells wrap only when the input held a line break.
                SetSharedValue(row, column, Owner.GetSharedStrings().Add(ref text));
                applyWrap = hasLineBreak;
            }
            else if (parser.Length() > 1 && parser.TryConsume('='))
            {
                FormulaEngine.ArgumentInfo formula = GetCalcEngine().ParseFormula(ref parser, this, row, column, referenceStyle);
                // On a parse failure nothing is written. The finally block still calls EndParse.
                if (formula == null)
                {
                    return false;
                }
                SetFormula(row, column, formula);
                isFormula = true;
            }
            else if (parser.AtEnd())
            {
                // Empty input after any leading whitespace handling empties the cell.
                base.SetCellKind(row, column, 1, true);
            }
            else
            {
                // Candidates are tried in order: number, date, boolean, error, and finally plain
                // text. A boolean or error counts only when nothing but whitespace follows it.
                bool handled = false;
                if (mayBeNumber)
                {
                    double number = 0d;
                    // The number parser is told whether to detect formats. Detection is off when
                    // the cell already has a date or fraction format.
                    if (parser.TryParseNumber(ref number, ref formatIndex, !numberFormat.IsDateFormat() && formatFlags != NumberFormatEntry.NumberFormatFlags.Fraction, false))
                    {
                        base.SetNumber(row, column, number, true);
                        handled = true;
                    }
                    else if (parser.TryParseDate(ref number, ref formatIndex, Owner.Date1904, -1, false))
                    {
                        base.SetNumber(row, column, number, true);
                        handled = true;
                    }
                }
                else
                {
                    bool logical;
                    if (parser.TryParseBoolean(out logical))
                    {
                        parser.SkipWhitespace();
                        if (parser.AtEnd())
                        {
                            SetBoolValue(row, column, logical);
                            handled = true;
                        }
                    }
                }
                if (!handled)
                {
                    ValueError error;
                    if (parser.TryParseError(out error))
                    {
                        parser.SkipWhitespace();
                        if (parser.AtEnd())
                        {
                            base.SetError(row, column, error);
                            handled = true;
                        }
                    }
                }
                if (!handled)
                {
                    SetSharedValue(row, column, Owner.GetSharedStrings().Add(ref text));
                    applyWrap = hasLineBreak;
                }
            }
            FormatRecord updated = null;
            // A copy is needed when the quote-prefix state must change, which includes clearing it
            // on unquoted input, or when wrapping must be switched on.
            if (quoted != format.HasQuotePrefix() || applyWrap && !format.WrapText())
            {
                updated = Owner.GetFormats().CreateEditable(format);
                updated.SetQuotePrefix(quoted);
                if (applyWrap)
                {
                    updated.SetWrapText(true);
                }
            }
            // Reached only when the parser recognised a specific format, such as a date or a
            // percentage.
            if (formatIndex != numberFormat.GetIndex())
            {
                NumberFormatEntry parsedFormat = Owner.GetNumberFormats().Get(formatIndex);
                NumberFormatEntry.NumberFormatFlags parsedFlags = parsedFormat.GetFlags();
                switch (parsedFlags)
                {
                    // This switch stops a date-only or time-only result from replacing a combined
                    // date-and-time format, and the reverse. It makes formatFlags match so the
                    // comparison below finds no difference.
                    case NumberFormatEntry.NumberFormatFlags.Date:
                    {
                        if (formatFlags == (NumberFormatEntry.NumberFormatFlags.Date | NumberFormatEntry.NumberFormatFlags.Time))
                        {
                            formatFlags = parsedFlags;
                        }
                        break;
                    }
                    case NumberFormatEntry.NumberFormatFlags.Date | NumberFormatEntry.NumberFormatFlags.Time:
                    {
                        if (formatFlags == NumberFormatEntry.NumberFormatFlags.Date || formatFlags == NumberFormatEntry.NumberFormatFlags.Time)
                        {
                            formatFlags = parsedFlags;
                        }
                        break;
                    }
                }
                // The parsed format is adopted only when the cell's number format is General, the
                // two flag sets differ under mask 507, and the current format is not Custom. A
                // built-in format whose flags are zero is also left alone.
                if (format.GetNumberFormat().IsGeneral() && ((int)parsedFlags & 507) != ((int)formatFlags & 507) && formatFlags != NumberFormatEntry.NumberFormatFlags.Custom)
                {
                    if (formatFlags != 0 || !numberFormat.IsBuiltIn())
                    {
                        if (updated == null)
                        {
                            updated = Owner.GetFormats().CreateEditable(format);
                        }
                        updated.SetNumberFormat(parsedFormat);
                    }
                }
            }
            if (updated != null)
            {
                // One interned write covers both the quote/wrap change and the number-format
                // change.
                SetFormat(row, column, Owner.GetFormats().Intern(updated));
                formatChanged = true;
            }
            MarkColumnChanged(column, isFormula);
        }
        finally
        {
            // Runs on every path that enters the try, including the false return and exceptions,
            // so each parse is closed.
            GetCalcEngine().EndParse();
        }
        return true;
    }

    /// <summary>
    /// Fills a rectangle with one entry. A formula is parsed once against the whole range and
    /// stored as shared; anything else is entered in the top-left cell and then copied across.
    /// </summary>
    internal bool SetRangeEntry(int firstRow, int firstColumn, int lastRow, int lastColumn, string entry)
    {
        if (entry.Length != 0 && entry[0] == '=')
        {
            GetFormat(firstRow, firstColumn);
            TextBuffer text = new TextBuffer(entry);
            NumberParser parser = new NumberParser(GetLocale(), text);
            parser.TryConsume('=');
            try
            {
                // Parsing relative to the whole range lets relative references shift from cell to
                // cell.
                FormulaEngine.ArgumentInfo formula = GetCalcEngine().ParseFormula(ref parser, this, new global::CellRange(firstRow, firstColumn, lastRow, lastColumn), Book.GetReferenceStyle());
                if (formula == null)
                {
                    return false;
                }
                // The top-left cell holds the parsed formula. Each column in the range then gets a
                // shared formula anchored at (firstRow, firstColumn) spanning firstRow..lastRow.
                GetColumnCells(firstColumn)[firstColumn].SetFormula(firstRow, formula, true);
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    GetColumnCells(column)[column].SetSharedFormula(formula, firstRow, firstColumn, true, firstRow, lastRow);
                }
                SetRangeFlag(firstColumn, lastColumn, true);
            }
            finally
            {
                GetCalcEngine().EndParse();
            }
        }
        else
        {
            bool formatChanged;
            // The top-left cell skips array-formula cells. On a failed parse the range is left
            // unchanged.
            if (!SetCellText(firstRow, firstColumn, entry, Book.GetReferenceStyle(), out formatChanged, true))
            {
                return false;
            }
            // A single-cell range needs no copy.
            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                // The copy runs inside a batch, and EndBatch is in finally so the batch always
                // closes. formatChanged is passed on to CopyRange.
                Owner.BeginBatch();
                try
                {
                    CopyOptions options = CopyOptions.Default;
                    CopyRange(this, firstRow, firstColumn, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, false, formatChanged, false, true, true, false, false, PasteOperation.None, false, ref options, false, false, false, false, false);
                    SetRangeFlag(firstColumn, lastColumn, false);
                }
                finally
                {
                    Owner.EndBatch();
                }
            }
        }
        return true;
    }

    internal void SetSheetIndex(int index)
    {
        sheetIndex = index;
    }

    /// <summary>
    /// 1048575 and 16383 are the last row and column indexes. ClearRange clamps the column bound to
    /// the columns actually allocated.
    /// </summary>
    internal void ClearAll()
    {
        ClearRange(0, 0, 1048575, 16383);
    }

    internal void ClearRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Checked before any column is modified.
        EnsureWritable();
        ColumnData[] columns = Columns;
        // Columns past the allocated array hold no data, so the loop stops at the last one.
        if (lastColumn > columns.Length - 1)
        {
            lastColumn = columns.Length - 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            columns[column].Clear(firstRow, lastRow);
        }
        SetRangeFlag(firstColumn, lastColumn, false);
    }

    /// <summary>
    /// Resets the calculated state of the column's info, when one exists, and always invalidates
    /// the sheet.
    /// </summary>
    internal void ClearRowFlag(int column)
    {
        if (column < ColumnCount())
        {
            GetColumnInfos()[column].SetCalculated(false);
        }
        Invalidate();
    }

    /// <summary>
    /// Columns beyond ColumnCount have no info entry. The base notification still fires for them.
    /// </summary>
    internal void MarkColumnChanged(int column, bool hasFormula)
    {
        if (column < ColumnCount())
        {
            GetColumnInfos()[column].SetChanged(hasFormula);
        }
        base.NotifyChanged(hasFormula);
    }

    /// <summary>
    /// Marks every column in the range, clamped to ColumnCount, then notifies the base sheet once.
    /// </summary>
    internal void SetRangeFlag(int firstColumn, int lastColumn, bool hasFormula)
    {
        if (lastColumn >= ColumnCount())
        {
            lastColumn = ColumnCount() - 1;
        }
        ColumnInfo[] infos = GetColumnInfos();
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            infos[column].SetChanged(hasFormula);
        }
        base.NotifyChanged(hasFormula);
    }

    /// <summary>
    /// Same sequence as HideColumns, applied to rowFlags over 0..1048575 and to each window's
    /// row-origin and last-visible scroll positions. Only bit 8 changes on the runs.
    /// </summary>
    internal void SetColumnsHidden(int first, int last, bool hidden)
    {
        for (int i = 0; i < windowInfos.Count(); i++)
        {
            SheetHandle info = windowInfos.Get(i);
            int origin = AdjustScrollPosition(ref rowFlags, first, last, hidden, info.ScrollRowOrigin());
            int lastScroll = AdjustScrollPosition(ref rowFlags, first, last, hidden, info.LastVisibleColumn());
            if (lastScroll >= 0 && lastScroll < info.VisibleRowEnd())
            {
                lastScroll = info.VisibleRowEnd();
            }
            info.splitColumnCount = origin;
            info.splitRowCount = lastScroll;
        }
        // The full span 0..1048575 also updates the default flags. Unlike HideColumns, no extra
        // bit is added to the default.
        if (first == 0 && last == 1048575)
        {
            ExtendedColumnFlags defaults = (ExtendedColumnFlags)(ushort)rowFlags.GetDefault();
            if (hidden)
            {
                defaults |= ExtendedColumnFlags.Hidden;
            }
            else
            {
                defaults &= ~ExtendedColumnFlags.Hidden;
            }
            rowFlags.SetDefault((ushort)defaults);
        }
        rowFlags.SetFlag(first, last, 8, hidden);
        for (int i = 0; i < windowInfos.Count(); i++)
        {
            SheetHandle info = windowInfos.Get(i);
            info.SetScrollRowOrigin(info.splitColumnCount);
            info.SetLastVisibleColumn(info.splitRowCount);
        }
        windowOptions.RefreshRows(false);
    }

    /// <summary>
    /// Returns where a scroll position should go after first..last is hidden or shown, judged by
    /// bit 8 of the existing runs. Positions outside the affected span come back unchanged.
    /// </summary>
    private int AdjustScrollPosition(ref RunFlags flags, int first, int last, bool hidden, int position)
    {
        if (hidden)
        {
            // When hiding, a position inside the span that is currently visible moves to last + 1.
            // It then skips forward over runs already hidden, and stops at flags.Length() if no
            // visible run follows.
            if (first <= position && position <= last)
            {
                int start;
                int end;
                int bits;
                flags.GetRun(position, out start, out end, out bits);
                // A position already inside a hidden run stays where it is.
                if ((bits & 8) == 0)
                {
                    position = last + 1;
                    while (true)
                    {
                        if (position >= flags.Length())
                        {
                            position = flags.Length();
                            break;
                        }
                        flags.GetRun(position, out start, out end, out bits);
                        if ((bits & 8) == 0)
                        {
                            break;
                        }
                        position = end + 1;
                    }
                }
            }
        }
        else if (first < position && position <= last + 1)
        {
            int start;
            int end;
            int bits;
            flags.GetRun(position - 1, out start, out end, out bits);
            if ((bits & 8) != 0)
            {
                position = start;
                while (true)
                {
                    if (position <= first)
                    {
                        position = first;
                        break;
                    }
                    flags.GetRun(position - 1, out start, out end, out bits);
                    if ((bits & 8) == 0)
                    {
                        break;
                    }
                    position = start;
                }
            }
        }
        return position;
    }

    /// <summary>
    /// Stores text as a shared string without any parsing, so "=1" or "12" stay literal text. The
    /// column is marked changed without a formula.
    /// </summary>
    internal void SetPlainText(int row, int column, string text)
    {
        Book.CurrentCellBuffer.SetText(text);
        SetSharedValue(row, column, Owner.GetSharedStrings().Add(ref Book.CurrentCellBuffer));
        MarkColumnChanged(column, false);
    }

    /// <summary>
    /// Writes a .NET value to a cell according to its runtime type. Cells inside an array formula
    /// are left unchanged. formatChanged is set only by the string path.
    /// </summary>
    internal void SetValue(int row, int column, object value, out bool formatChanged, CellRange range)
    {
        formatChanged = false;
        if (IsInArrayFormula(row, column))
        {
            return;
        }
        if (value is double)
        {
            base.SetDouble(row, column, (double)value, true);
        }
        else if (value is string)
        {
            string text = (string)value;
            // An empty string clears the cell, unless its number format keeps empty text. Strings
            // return early because SetCellEntry already marks the column.
            if (text.Length != 0 || GetFormat(row, column).GetNumberFormat().KeepsEmptyText())
            {
                SetCellText(row, column, text, Book.GetReferenceStyle(), out formatChanged, false);
                return;
            }
            ClearCellAt(row, column);
            return;
        }
        else if (value is int)
        {
            base.SetNumber(row, column, (double)((int)value), true);
        }
        else if (value is bool)
        {
            SetBoolValue(row, column, (bool)value);
        }
        else if (value is DateTime)
        {
            // The serial depends on the workbook's 1904 date setting.
            double serial = DateSerial.FromTicks(((DateTime)value).Ticks, Owner.Date1904);
            base.SetNumber(row, column, serial, true);
            // A date format is applied only to a valid serial whose current format is not a date.
            // Index 14 is used for a whole serial, 22 when a fraction is present, and 21 below 1.
            // For example, 45000 gives 14, 45000.5 gives 22, and 0.25 gives 21.
            if (DateSerial.IsValid(serial, Owner.Date1904) && !GetFormat(row, column).GetNumberFormat().IsDateFormat())
            {
                bool hasDate = serial >= 1.0;
                bool hasTime = Math.Floor(serial) != serial;
                int formatId = 14;
                if (hasDate)
                {
                    if (hasTime)
                    {
                        formatId = 22;
                    }
                }
                else
                {
                    formatId = 21;
                }
                SetNumberFormatRange(row, row, column, Owner.GetNumberFormats().Get(formatId));
            }
        }
        else if (value == null || value == DBNull.Value)
        {
            // A null or DBNull only changes a cell that holds a value, and only then is the range
            // and column marked.
            if (HasValue(row, column))
            {
                base.SetCellKind(row, column, 1, true);
                range.MarkChanged();
                MarkColumnChanged(column, false);
            }
            return;
        }
        else if (value is ValueError)
        {
            base.SetError(row, column, (ValueError)value);
        }
        else if (value is decimal)
        {
            base.SetDouble(row, column, (double)(decimal)value, true);
        }
        else if (value is long)
        {
            base.SetNumber(row, column, (double)((long)value), true);
        }
        else if (value is short)
        {
            base.SetNumber(row, column, (double)((short)value), true);
        }
        else if (value is float)
        {
            base.SetDouble(row, column, (double)((float)value), true);
        }
        else if (value is char)
        {
            SetCharValue(row, column, (char)value);
        }
        else if (value is byte)
        {
            base.SetNumber(row, column, (double)((byte)value), true);
        }
        else if (value is FormulaEngine.NumberResult)
        {
            FormulaEngine.NumberResult result = (FormulaEngine.NumberResult)value;
            switch (result.GetKind())
            {
                case FormulaEngine.ValueKind.Number:
                {
                    base.SetNumber(row, column, result.NumberValue, true);
                    break;
                }
                case FormulaEngine.ValueKind.Text:
                {
                    SetTextValue(row, column, ref result.TextValue);
                    break;
                }
                case FormulaEngine.ValueKind.Logical:
                {
                    SetBoolValue(row, column, result.GetBoolean());
                    break;
                }
                default:
                {
                    base.SetError(row, column, result.GetError());
                    break;
                }
            }
        }
        else if (value is object[,])
        {
            // Only element [0, 0] of a 2-D array is written.
            SetValue(row, column, ((object[,])value)[0, 0], out formatChanged, range);
            return;
        }
        else
        {
            // Types not listed here are rejected.
            throw new ArgumentException(GetLocale().InvalidValueMessage);
        }
        MarkColumnChanged(column, false);
    }

    /// <summary>
    /// Applies an outline level to the runs in flags and reports whether any run changed. A level
    /// of zero or less does nothing and skips the protection check.
    /// </summary>
    internal bool ApplyOutlineLevel(ref RunFlags flags, int level, bool forward)
    {
        int previousLevel = 0;
        bool changed = false;
        if (level > 0)
        {
            ThrowIfProtected();
            int index = 0;
            if (!forward)
            {
                // Walking backward starts at flags.Length() and ends once an index drops below 0.
                // Walking forward ends once an index passes Length().
                index = flags.Length();
            }
            while (true)
            {
                int start;
                int end;
                int bits;
                flags.GetRun(index, out start, out end, out bits);
                // Bits 0..2 hold the level minus one, so bits 0 read as level 1.
                int runLevel = (bits & 7) + 1;
                int newBits = bits;
                // Runs deeper than the requested level get hidden bit 8 and shallower ones lose
                // it. Runs at level 1 keep their bit.
                if (runLevel > 1)
                {
                    if (runLevel > level)
                    {
                        newBits |= 8;
                    }
                    else
                    {
                        newBits &= -9;
                    }
                }
                // Where a run steps up out of a deeper group, bit 16 is set when the run sits at
                // the requested level and cleared below it. Only the single index is changed. For
                // example, at level 1, with run 5..9 at level 2 and row 10 at level 1, row 10 gets
                // bit 16.
                if (runLevel <= level && runLevel < previousLevel)
                {
                    if (runLevel < level)
                    {
                        newBits &= -17;
                    }
                    else
                    {
                        newBits |= 16;
                    }
                    start = (end = index);
                }
                if (newBits != bits)
                {
                    // The outline is refreshed once, at the first change, using the row or column
                    // variant chosen by which flag set this is.
                    if (!changed)
                    {
                        changed = true;
                        if (IsRowFlags(ref flags))
                        {
                            RefreshOutline(start, 0, 1048575, 16383, true, false, false);
                        }
                        else
                        {
                            RefreshOutline(0, start, 1048575, 16383, false, true, false);
                        }
                    }
                    // -25 is ~24, so only bits 8 and 16 are rewritten and the level bits stay.
                    flags.SetBits(start, end, -25, newBits & 24);
                }
                if (forward)
                {
                    index = end + 1;
                    if (index > flags.Length())
                    {
                        break;
                    }
                }
                else
                {
                    index = start - 1;
                    if (index < 0)
                    {
                        break;
                    }
                }
                previousLevel = runLevel;
            }
        }
        return changed;
    }
}
