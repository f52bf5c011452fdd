/*
 * Supplies the rectangular-gradient top edge for conditional-format fills, the data-validation
 * view of a cell range, and the comparer that sorts and then physically reorders a block of rows
 * or columns. Validation reads and writes go through the CommentCollection.ChartEntry that
 * intersects the range, and edits use a copy-on-write editor so cells outside the range keep their
 * old settings. Sorting first ranks SortItem offsets with SortComparer.Compare, then Reorder walks
 * the resulting permutation cycle by cycle. Each cycle moves cell values, formats, single-row or
 * single-column hyperlinks and attached comments together, and keeps each cell position's own
 * borders.
 */
using SpreadsheetGear;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class CellRange : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
    {
        internal partial class FormatCondition : IFormatConditionRule, SpreadsheetGear.IFormatCondition, IStoredInterior, SpreadsheetGear.IInterior, IStoredFontColor, SpreadsheetGear.IFont
        {
            internal abstract partial class GradientBase : SpreadsheetGear.IGradient, SpreadsheetGear.IColorStops
            {
                internal partial class RectangularGradient : GradientBase, SpreadsheetGear.IRectangularGradient, SpreadsheetGear.IGradient
                {
                    /// <summary>
                    /// Reads the top edge from the current fill, and writes it through a format
                    /// edit so that only a changed value is written.
                    /// </summary>
                    double SpreadsheetGear.IRectangularGradient.RectangleTop
                    {
                        get { return GetFill().GetTop(); }
                        set
                        {
                            // The value is checked before BeginEdit opens an editor, so a rejected
                            // edge does not leave an edit half started.
                            Fill.GradientFill.CheckEdge(value);
                            FormatEditor editor = BeginEdit();
                            // The comparison uses the original gradient, so setting the value it
                            // already has makes no edit; Commit is still called to close the
                            // editor BeginEdit opened.
                            if (editor.Original().GetGradient().GetTop() != value)
                                editor.Edit().GetGradient().SetTop(value);
                            editor.Commit();
                        }
                    }

                    /// <summary>
                    /// Tells the GradientBase code that this fill uses the rectangular gradient
                    /// pattern.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    protected override SpreadsheetGear.Pattern GradientPattern() { return SpreadsheetGear.Pattern.RectangularGradient; }
                }
            }
        }

        /// <summary>
        /// Exposes the data validation of one CellRange; every read and write looks up the matching
        /// entry in the worksheet's comments collection again, and nothing is cached here.
        /// </summary>
        internal class ValidationImpl : SpreadsheetGear.IValidation
        {
            /// <summary>
            /// The range whose validation is read or changed; it also decides which cells an edit
            /// covers and which cell formulas are shown relative to.
            /// </summary>
            private CellRange range;

            internal ValidationImpl(CellRange range) { this.range = range; }

            /// <summary>
            /// Formula1 and Formula2 are turned into text relative to this column and Row below, so
            /// relative references read as seen from the range's anchor cell.
            /// </summary>
            private int Column { get { return range.Column; } }

            private int Row { get { return range.Row; } }

            /// <summary>
            /// Each setter and each command calls this before touching the worksheet, so access is
            /// checked even on paths that never reach GetValidation.
            /// </summary>
            internal void EnsureValid() { range.CheckAccess(); }

            /// <summary>
            /// Returns the one validation entry shared by the range, or throws
            /// InvalidOperationException. It throws when no entry intersects the range and also
            /// when the range mixes cells that have different or no validation, so every getter and
            /// every ValidationEditor fails the same way on such ranges.
            /// </summary>
            internal CommentCollection.ChartEntry GetValidation()
            {
                CellRange target = range;
                target.CheckAccess();
                bool consistent;
                // FindIntersecting reports through consistent whether the entry it found covers
                // the whole range uniformly; both failure cases are handled below.
                CommentCollection.ChartEntry validation = target.worksheet.comments.FindIntersecting(target, out consistent);
                if (validation == null)
                    throw new System.InvalidOperationException("Range does not contain data validation.");
                if (!consistent)
                    throw new System.InvalidOperationException("Range does not contain consistent data validation.");
                return validation;
            }

            /// <summary>
            /// Like every getter here, this goes through GetValidation and so throws on a range
            /// with missing or mixed validation.
            /// </summary>
            public ValidationAlertStyle AlertStyle
            {
                get
                {
                    // GetValidation throws rather than returning null when the range has no
                    // validation.
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetAlertStyle() : ValidationAlertStyle.Warning;
                }
            }

            public string ErrorMessage
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetErrorMessage() : "";
                }

                // Text setters follow one pattern: check access, pass the value through 関.뽔, open
                // a ValidationEditor (which throws if the range lacks one consistent validation),
                // write only when the text differs, then commit.
                set
                {
                    EnsureValid();
                    // The value is passed through 関.뽔 before the comparison, so the comparison and
                    // the stored message use the same text.
                    value = 関.뽔(value);
                    ValidationEditor editor = new ValidationEditor(this);
                    // GetWorking is reached only when the text really changes, so an unchanged
                    // value never clones the shared entry and Commit then does nothing.
                    if (!value.Equals(editor.Original.GetErrorMessage()))
                        editor.GetWorking().SetErrorMessage(value);
                    editor.Commit();
                }
            }

            public string ErrorTitle
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetErrorTitle() : "";
                }

                // Same pattern as ErrorMessage: access check, 関.뽔, compare with the original,
                // write to the working entry only on change, commit.
                set
                {
                    EnsureValid();
                    value = 関.뽔(value);
                    ValidationEditor editor = new ValidationEditor(this);
                    if (!value.Equals(editor.Original.GetErrorTitle()))
                        editor.GetWorking().SetErrorTitle(value);
                    editor.Commit();
                }
            }

            /// <summary>
            /// The formula text depends on the range's anchor cell: a relative reference stored for
            /// one cell reads differently from another, so Row and Column are passed in.
            /// </summary>
            public string Formula1
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetFormula1Text(Row, Column) : "";
                }
            }

            public string Formula2
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetFormula2Text(Row, Column) : "";
                }
            }

            /// <summary>
            /// Read-only access goes through GetValidation, so a range with no validation throws
            /// here.
            /// </summary>
            public bool IgnoreBlank
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation == null || validation.GetIgnoreBlank();
                }

                // Boolean setters skip the 関.뽔 step but otherwise follow the text setters: open an
                // editor, write only a changed value, commit.
                set
                {
                    EnsureValid();
                    ValidationEditor editor = new ValidationEditor(this);
                    if (value != editor.Original.GetIgnoreBlank())
                        editor.GetWorking().SetIgnoreBlank(value);
                    editor.Commit();
                }
            }

            public bool InCellDropdown
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation == null || validation.GetInCellDropdown();
                }

                set
                {
                    EnsureValid();
                    ValidationEditor editor = new ValidationEditor(this);
                    if (value != editor.Original.GetInCellDropdown())
                        editor.GetWorking().SetInCellDropdown(value);
                    editor.Commit();
                }
            }

            public string InputMessage
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetInputMessage() : "";
                }

                set
                {
                    EnsureValid();
                    value = 関.뽔(value);
                    ValidationEditor editor = new ValidationEditor(this);
                    if (!value.Equals(editor.Original.GetInputMessage()))
                        editor.GetWorking().SetInputMessage(value);
                    editor.Commit();
                }
            }

            public string InputTitle
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetInputTitle() : "";
                }

                set
                {
                    EnsureValid();
                    value = 関.뽔(value);
                    ValidationEditor editor = new ValidationEditor(this);
                    if (!value.Equals(editor.Original.GetInputTitle()))
                        editor.GetWorking().SetInputTitle(value);
                    editor.Commit();
                }
            }

            /// <summary>
            /// Operator, Type, Formula1 and Formula2 have no setters; they change only together
            /// through Modify, because CreateFormula checks the formulas against the type and
            /// operator.
            /// </summary>
            public ValidationOperator Operator
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetOperator() : ValidationOperator.Default;
                }
            }

            public bool ShowError
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation == null || validation.GetShowError();
                }

                set
                {
                    EnsureValid();
                    ValidationEditor editor = new ValidationEditor(this);
                    if (value != editor.Original.GetShowError())
                        editor.GetWorking().SetShowError(value);
                    editor.Commit();
                }
            }

            public bool ShowInputMessage
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation == null || validation.GetShowInput();
                }

                set
                {
                    EnsureValid();
                    ValidationEditor editor = new ValidationEditor(this);
                    if (value != editor.Original.GetShowInput())
                        editor.GetWorking().SetShowInput(value);
                    editor.Commit();
                }
            }

            public ValidationType Type
            {
                get
                {
                    CommentCollection.ChartEntry validation = GetValidation();
                    return validation != null ? validation.GetValidationType() : ValidationType.InputOnly;
                }
            }

            /// <summary>
            /// Checks access, then asks the comments collection through its 뽔 member about the
            /// whole range; unlike the other getters this does not go through GetValidation.
            /// </summary>
            public bool Value { get { EnsureValid(); return range.worksheet.comments.뽔(range); } }

            /// <summary>
            /// Creates a new validation on the range. Any existing entry that intersects the range,
            /// consistent or not, makes it throw, so Add never overlays or replaces validation; use
            /// Modify or Delete first.
            /// </summary>
            public void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
            {
                EnsureValid();
                bool consistent;
                CommentCollection.ChartEntry validation = range.worksheet.comments.FindIntersecting(range, out consistent);
                if (validation != null)
                    throw new System.InvalidOperationException("Data validation already exists.");
                // Kept outside the try so the finally block can release whichever formulas were
                // created before a failure, for example when formula2 is rejected after formula1
                // was parsed.
                FormulaCore.Formula2 first = null;
                FormulaCore.Formula2 second = null;
                Worksheet sheet = range.worksheet;
                try
                {
                    int row = range.Row;
                    int column = range.Column;
                    // One culture snapshot is used for both formulas, so list separators and
                    // number formats are read the same way in each.
                    WorkbookCulture locale = sheet.cjn();
                    first = CreateFormula(sheet, row, column, type, op, formula1, 1, false, locale);
                    second = CreateFormula(sheet, row, column, type, op, formula2, 2, false, locale);
                    // The new entry takes the two formulas; the use CreateFormula added for this
                    // method is dropped in the finally block below.
                    validation = new CommentCollection.ChartEntry(range.worksheet, type, alertStyle, op, first, second);
                    range.worksheet.comments.AddWithRange(validation, range);
                    // Marks the range as used once the entry is attached, so the sheet's used area
                    // includes validated cells.
                    range.NotifyUsed();
                }
                finally
                {
                    // CreateFormula returns each formula with one use added for the caller; this
                    // drops that use on success and failure alike, and null formulas (empty text)
                    // are skipped.
                    if (first != null)
                        first.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                    if (second != null)
                        second.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                }
            }

            /// <summary>
            /// Replaces type, alert style, operator and both formulas together. The editor
            /// constructor already throws when the range lacks one consistent validation, so
            /// nothing is parsed in that case.
            /// </summary>
            public void Modify(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
            {
                EnsureValid();
                ValidationEditor editor = new ValidationEditor(this);
                GetValidation();
                FormulaCore.Formula2 first = null;
                FormulaCore.Formula2 second = null;
                Worksheet sheet = range.worksheet;
                try
                {
                    int row = range.Row;
                    int column = range.Column;
                    WorkbookCulture locale = sheet.cjn();
                    // Formulas are parsed with loading false, so a second formula for a type or
                    // operator that allows only one throws ArgumentException before the entry
                    // changes.
                    first = CreateFormula(sheet, row, column, type, op, formula1, 1, false, locale);
                    second = CreateFormula(sheet, row, column, type, op, formula2, 2, false, locale);
                    // IsSame compares all five settings against the original, so a Modify that
                    // changes nothing does not clone the shared entry.
                    if (!editor.Original.IsSame(type, alertStyle, op, first, second))
                        editor.GetWorking().Modify(type, alertStyle, op, first, second);
                    editor.Commit();
                }
                finally
                {
                    // Same release rule as in Add: the caller's use from CreateFormula is dropped
                    // whether or not the edit committed.
                    if (first != null)
                        first.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                    if (second != null)
                        second.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                }
            }

            /// <summary>
            /// Turns one validation formula string into a counted formula, or returns null for null
            /// or empty text. Text starting with '=' (or any text while loading) is parsed as a
            /// formula; other text becomes a number, date, boolean or text constant, or for list
            /// validation a separator-split text list. The result carries one added use that the
            /// caller must release. When loading is false, formula counts are checked against the
            /// type and operator.
            /// </summary>
            internal static FormulaCore.Formula2 CreateFormula(Worksheet sheet, int row, int column, ValidationType type, ValidationOperator op, string text, int formulaIndex, bool loading, WorkbookCulture locale)
            {
                bool isList = false;
                bool allowsFormula = true;
                bool allowsSecond = false;
                // InputOnly allows no formula, List and Custom allow one, and the other types
                // allow a second formula only when the operator's underlying value is 0 or 1; the
                // uint cast makes any negative operator value fail that test.
                switch (type)
                {
                case ValidationType.InputOnly: allowsFormula = false; break;
                case ValidationType.List: isList = true; break;
                case ValidationType.Custom: break;
                default: if ((uint)op <= 1u) allowsSecond = true; break;
                }
                if (text != null && text.Length != 0)
                {
                    // Loading skips the count checks, so stored data is accepted as it stands,
                    // while calls from Add and Modify are held to the rules above.
                    if (!loading)
                    {
                        if (formulaIndex == 1)
                        {
                            if (!allowsFormula) throw new System.ArgumentException("Data validation requires no formulas.");
                        }
                        else if (!allowsSecond) throw new System.ArgumentException("Data validation requires only one formula.");
                    }
                    꼖 context = sheet.ckb;
                    CalcEngine engine = context.calcEngine;
                    FormulaCore.Formula2 formula = null;
                    // Runs at most once: each pass either returns or, for a failed parse while
                    // loading, breaks to the literal handling below. text[0] is safe because empty
                    // text was ruled out above.
                    while (text[0] == '=' || loading)
                    {
                        ReferenceStyle style;
                        // While loading, A1 style is used unless the workbook's ckd reports R1C1;
                        // interactive calls follow the current reference style of ckb.
                        if (loading && !sheet.ckd.IsR1C1()) style = ReferenceStyle.A1; else style = context.GetReferenceStyle();
                        // List formulas are parsed with scope 1 and other types with scope 0.
                        formula = engine.Parse(locale, text, sheet, row, column, (FormulaScope)(isList ? 1 : 0), style, sheet, default(CalcEngine.FormulaParser.ExecState), true, false, false, false);
                        if (formula == null)
                        {
                            // A stored formula that fails to parse is kept as literal text instead
                            // of failing the load; from the API it throws.
                            if (loading) break;
                            throw new System.ArgumentException("Invalid data validation formula.");
                        }
                        formula.AddUse();
                        // EndParse follows each successful Parse and comes before the list
                        // handling below, which builds new text through the same engine.
                        engine.EndParse();
                        // A list formula that is only a quoted string, such as ="Yes,No" with ','
                        // as the list separator, is rebuilt as the text Yes\0No, the same form a
                        // literal list gets below.
                        if (isList)
                        {
                            FormulaCore.TextConstant listText = formula as FormulaCore.TextConstant;
                            if (listText != null)
                            {
                                context.addressBuffer.CopyFrom(listText.GetTextBuffer());
                                // The parsed string constant is released before it is replaced,
                                // and the new interned text gets its own use on the next lines.
                                formula.ReleaseUse(engine);
                                context.addressBuffer.Replace(locale.ListSeparator(), '\0');
                                formula = engine.Intern(engine.CreateText(ref sheet.ckb.addressBuffer, sheet.ckd));
                                formula.AddUse();
                            }
                        }
                        return formula;
                    }
                    // Literal text is loaded into the shared address buffer of ckb, which the
                    // parsers and CreateText below read.
                    context.addressBuffer.SetText(text);
                    // Non-list literals are tried as a number, then a date, then a boolean, and
                    // fall back to text. For example "12" becomes the number 12, "TRUE" a boolean,
                    // and "abc" text.
                    if (!isList)
                    {
                        TextCursor cursor = new TextCursor(locale, context.addressBuffer);
                        // Trailing and leading spaces are skipped, so " 12 " is read as the number
                        // 12.
                        cursor.TrimEnd();
                        cursor.SkipSpaces();
                        double number = 0d;
                        int dateFlags = 0;
                        bool flag;
                        if (cursor.ParseNumber(ref number, false, false) != TextCursor.NumberFlags.Invalid)
                            formula = engine.Intern(engine.GetNumberValue(number));
                        else if (cursor.TryParseDateTime(ref number, ref dateFlags, sheet.ckd.Date1904, -1, false))
                            formula = engine.Intern(engine.GetNumberValue(number));
                        else if (cursor.TryParseBoolean(out flag) && cursor.IsAtEndAfterSpaces())
                            formula = engine.GetBoolValue(flag);
                        else
                            formula = engine.Intern(engine.CreateText(ref sheet.ckb.addressBuffer, sheet.ckd));
                    }
                    else
                    {
                        // A literal list longer than 255 characters throws; the check runs before
                        // the separators are replaced.
                        if (context.addressBuffer.CharCount() > 255)
                            throw new System.InvalidOperationException(string.Format("Data Validation lists are limited to {0} characters.", 255));
                        // Each list separator is replaced with '\0', so with ',' as the separator
                        // "Red,Green" is stored as Red\0Green.
                        context.addressBuffer.Replace(locale.ListSeparator(), '\0');
                        formula = engine.Intern(engine.CreateText(ref sheet.ckb.addressBuffer, sheet.ckd));
                    }
                    // The use added here belongs to the caller (Add, Modify or a loader), which
                    // must release it.
                    formula.AddUse();
                    return formula;
                }
                return null;
            }

            /// <summary>
            /// Removes validation from every area of a multi-area range, clearing each area's
            /// rectangle separately. ValidationEditor.Commit also uses this before re-adding a
            /// cloned entry.
            /// </summary>
            public void Delete()
            {
                EnsureValid();
                for (int i = 0; i < range.GetAreaCount(); i++)
                {
                    GridRect area = range.GetAreaRect(i);
                    range.worksheet.ClearCommentsRange(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
                }
                range.NotifyUsed();
            }

            /// <summary>
            /// Copy-on-write editor for one validation entry. It is a struct holding the working
            /// entry, so it must stay a single local and never be copied between GetWorking and
            /// Commit, or the copy's edits would be lost.
            /// </summary>
            private struct ValidationEditor
            {
                private ValidationImpl validation;
                private CommentCollection.ChartEntry original;
                private CommentCollection.ChartEntry working;

                internal ValidationEditor(ValidationImpl validation)
                {
                    this.validation = validation;
                    // Reading the original through GetValidation makes every setter and Modify
                    // throw on a range without one consistent validation, before any change.
                    original = validation.GetValidation();
                    working = null;
                }

                internal CommentCollection.ChartEntry Original { get { return original; } }

                /// <summary>
                /// Returns the entry to change, created on first use. If the original covers only
                /// cells inside the range, it is edited in place; otherwise it is cloned, so cells
                /// outside the range that share the original keep their old settings.
                /// </summary>
                internal CommentCollection.ChartEntry GetWorking()
                {
                    if (working == null)
                    {
                        working = original;
                        if (!AppliesOnlyTo(working, validation.range))
                            working = working.Clone();
                    }
                    return working;
                }

                /// <summary>
                /// Whether every area of the entry lies within one area of range, so that an edit
                /// in place changes no cell outside it (a false answer only costs a copy).
                /// </summary>
                private static bool AppliesOnlyTo(CommentCollection.ChartEntry entry, CellRange range)
                {
                    // Each entry area must fit inside one area of range; an entry area that spans
                    // two adjacent areas of range is therefore counted as outside, which only
                    // forces a clone.
                    AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(entry.GetRanges());
                    GridRect area = default(GridRect);
                    while (entry.NextArea(ref cursor, ref area))
                    {
                        bool inside = false;
                        for (int i = 0; i < range.GetAreaCount() && !inside; i++)
                        {
                            GridRect outer = range.GetAreaRect(i);
                            inside = outer.MinRow <= area.MinRow && area.MaxRow <= outer.MaxRow && outer.MinColumn <= area.MinColumn && area.MaxColumn <= outer.MaxColumn;
                        }
                        if (!inside)
                            return false;
                    }
                    return true;
                }

                /// <summary>
                /// Makes the edit permanent when GetWorking was ever called; with no working entry
                /// nothing changes and the range is not marked used.
                /// </summary>
                internal void Commit()
                {
                    if (working != null)
                    {
                        CellRange target = validation.range;
                        // In-place edit: the changed entry is the original itself, and the
                        // comments collection is asked to merge it with any equal entry across the
                        // range.
                        if ((object)working == (object)original)
                            target.worksheet.comments.MergeIntoEqual(working, target);
                        else
                        {
                            // Clone path: the old validation is cleared from the range's cells
                            // first, then the clone is attached to exactly those cells, so cells
                            // outside keep the original.
                            validation.Delete();
                            target.worksheet.comments.AddWithRange(working, validation.range);
                        }
                        target.NotifyUsed();
                    }
                }
            }
        }

        /// <summary>
        /// Flags enum, so Rows | Columns (value 3) stands for both.
        /// </summary>
        [System.Flags]
        internal enum RangeKind
        {
            Rows = 1, Columns = 2
        }
    }

    internal partial struct SortItem
    {
        /// <summary>
        /// Offset of a row or column from the start of the sorted range; after sorting, the item at
        /// position p holds the offset whose content should end up at p.
        /// </summary>
        private int index;

        internal SortItem(int index, SortComparer comparer)
        {
            this.index = index;
        }

        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        internal partial class SortComparer : System.Collections.Generic.IComparer<SortItem>
        {
            /// <summary>
            /// Per-thread scratch buffers and values for text comparisons, created lazily by the
            /// factory below, so Compare calls running on different threads do not share buffers.
            /// </summary>
            private System.Threading.ThreadLocal<SortKeyState> localState;
            private Worksheet sheet;
            private GridRect range;
            private SortItem[] items;
            private SortOrientation orientation;
            private bool matchCase;
            private SpreadsheetGear.SortKey[] keys;

            internal SortItem this[int index]
            {
                get { return items[index]; }
                set { items[index] = value; }
            }

            private SortKeyState GetState() { return localState.Value; }

            internal SortComparer(Worksheet sheet, GridRect range, SortOrientation orientation, bool matchCase, SpreadsheetGear.SortKey[] keys)
            {
                this.sheet = sheet;
                // The range is clipped to the sheet's used dimension before the item count is
                // taken, so items covers only the clipped rows or columns.
                sheet.ClipToDimension(ref range);
                this.range = range;
                this.orientation = orientation;
                this.matchCase = matchCase;
                // Without keys, the first row or column of the range is used, ascending, with
                // normal data handling.
                if (keys == null || keys.Length == 0) keys = new SpreadsheetGear.SortKey[] {new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.Normal)};
                this.keys = keys;
                localState = new System.Threading.ThreadLocal<SortKeyState>(() => new SortKeyState());
                // One item per row when sorting rows and one per column when sorting columns;
                // Reorder fills in the indexes.
                items = new SortItem[orientation == SortOrientation.Rows ? this.range.RowCount : this.range.ColumnCount];
            }

            /// <summary>
            /// Orders two offsets by each sort key in turn and returns at the first key that tells
            /// them apart. An empty cell always sorts after a non-empty one whatever the key's
            /// direction; cells of the same kind compare directly; anything else goes through a
            /// value comparison. Ties on every key fall back to the original offsets, which keeps
            /// the sort stable.
            /// </summary>
            int System.Collections.Generic.IComparer<SortItem>.Compare(SortItem x, SortItem y)
            {
                int first = x.Index;
                int second = y.Index;

                SpreadsheetGear.SortKey[] sortKeys = keys;
                Worksheet ws = sheet;
                CalcEngine engine = ((CellTable)ws).GetCalcEngine();

                CellColumn.CellCursor cursorA = default(CellColumn.CellCursor);
                CellColumn.CellCursor cursorB = default(CellColumn.CellCursor);

                CellColumn columnA, columnB;
                SortKeyState state = null;

                for (int k = 0; k < sortKeys.Length; k++)
                {
                    SpreadsheetGear.SortKey sortKey = sortKeys[k];
                    int keyIndex = sortKey.Key;
                    // Sorting rows: the key names a column offset, both cells sit in that column,
                    // and cursorB seeks from cursorA's position in the same column.
                    if (orientation == SortOrientation.Rows)
                    {
                        columnA = columnB = ((CellTable)ws).GetColumn(range.MinColumn + keyIndex);
                        cursorA.Seek(columnA, range.MinRow + first);
                        cursorB.SeekFrom(columnA, ref cursorA, range.MinRow + second);
                    }
                    else
                    {
                        cursorA.Seek(columnA = ((CellTable)ws).GetColumn(range.MinColumn + first), range.MinRow + keyIndex);
                        cursorB.Seek(columnB = ((CellTable)ws).GetColumn(range.MinColumn + second), range.MinRow + keyIndex);
                    }
                    // Only -1 and 1 are returned here, not scaled by KeySign, so blanks stay last
                    // in both ascending and descending sorts; two blanks move on to the next key.
                    if (cursorA.Kind != CellColumn.CellKind.Empty)
                    {
                        if (cursorB.Kind != CellColumn.CellKind.Empty)
                        {
                            CellAlignmentKind kind = columnA.GetAlignment(ref cursorA);
                            int result;
                            // When both cells have the same kind, numbers, text (with a non-Normal
                            // data option) and booleans are compared directly; mixed kinds and
                            // Normal text go to the value comparison after the switch.
                            if (kind == columnB.GetAlignment(ref cursorB))
                            {
                                switch (kind)
                                {
                                case CellAlignmentKind.None:
                                case CellAlignmentKind.Number:
                                    double numberA = columnA.Segments.Storage[cursorA.SegmentIndex].GetDouble(columnA, cursorA.Row);
                                    double numberB = columnB.Segments.Storage[cursorB.SegmentIndex].GetDouble(columnB, cursorB.Row);
                                    // Each result is scaled by sortKey.KeySign, which sets the
                                    // key's direction; equal numbers continue to the next key.
                                    if (numberA > numberB) return sortKey.KeySign;
                                    if (numberB > numberA) return -sortKey.KeySign;
                                    continue;
                                case CellAlignmentKind.Text:
                                case CellAlignmentKind.EmptyText:
                                    // A non-Normal data option compares the raw text using the
                                    // workbook culture, case-sensitive when matchCase is set;
                                    // Normal text breaks out so numbers stored as text can compare
                                    // as numbers below.
                                    if (sortKey.DataOption != SpreadsheetGear.SortDataOption.Normal)
                                    {
                                        if (state == null)
                                            state = GetState();
                                        EscapedNameBuffer nameA = columnA.Segments.Storage[cursorA.SegmentIndex].GetText(columnA, cursorA.Row, ref state.LeftBuffer, false);
                                        EscapedNameBuffer nameB = columnB.Segments.Storage[cursorB.SegmentIndex].GetText(columnB, cursorB.Row, ref state.RightBuffer, false);
                                        int compared = matchCase ? ws.cjn().CompareCaseSensitive(ref nameA, ref nameB) : ws.cjn().CompareIgnoreCase(ref nameA, ref nameB);
                                        if (compared == 0) continue;
                                        return compared * sortKey.KeySign;
                                    }
                                    break;
                                case CellAlignmentKind.Logical:
                                    bool flagA = columnA.Segments.Storage[cursorA.SegmentIndex].GetLogical(columnA, cursorA.Row);
                                    bool flagB = columnB.Segments.Storage[cursorB.SegmentIndex].GetLogical(columnB, cursorB.Row);
                                    if (flagA == flagB) continue;
                                    // With the key's sign applied, FALSE sorts before TRUE.
                                    if (!flagA)
                                        return -sortKey.KeySign;
                                    else
                                        return sortKey.KeySign;
                                }
                            }
                            // The thread's scratch state is fetched only when a path needs it, so
                            // numeric and boolean comparisons never touch the ThreadLocal.
                            if (state == null)
                                state = GetState();
                            // Both cell values are written into the scratch keys so cells of
                            // different kinds can be compared as calculation values.
                            columnA.Segments.Storage[cursorA.SegmentIndex].WriteValue(columnA, cursorA.Row, (FormulaCore.CalcValue)state.LeftKey, false);
                            columnB.Segments.Storage[cursorB.SegmentIndex].WriteValue(columnB, cursorB.Row, (FormulaCore.CalcValue)state.RightKey, false);
                            // Under Normal data handling, text values are parsed as numbers when
                            // possible, so a text "10" compares as the number 10.
                            if (sortKey.DataOption == SpreadsheetGear.SortDataOption.Normal)
                            {
                                if (((FormulaCore.CalcValue)state.LeftKey).IsTextValue())
                                    state.LeftKey.Parse(ws.cjn(), ws.ckd.Date1904, FormulaCore.CalcValue.ConvertFlags.Number, -1);
                                if (((FormulaCore.CalcValue)state.RightKey).IsTextValue())
                                    state.RightKey.Parse(ws.cjn(), ws.ckd.Date1904, FormulaCore.CalcValue.ConvertFlags.Number, -1);
                            }
                            // Case-sensitive comparison is used only when matchCase is set and
                            // both keys are still text after parsing; everything else uses the
                            // engine's general value comparison.
                            if (!matchCase || !((FormulaCore.CalcValue)state.LeftKey).IsTextValue() || !((FormulaCore.CalcValue)state.RightKey).IsTextValue())
                                result = state.LeftKey.CompareWithFirst(ref engine.GetFrame().state, state.RightKey);
                            else
                                result = ws.cjn().CompareCaseSensitive(ref state.LeftKey.dnp, ref state.RightKey.dnp);
                            if (result != 0) return result * sortKey.KeySign;
                        }
                        else return -1;
                    }
                    else if (cursorB.Kind != CellColumn.CellKind.Empty) return 1;
                }
                // Every key tied: the lower original offset wins, so for offsets 3 and 5 the
                // result is -2 and 3 stays first.
                return first - second;
            }

            /// <summary>
            /// Sorts the offsets, then moves each row or column to its new place, with its cell
            /// values, formats, single-line hyperlink rules and comments. Returns true when any
            /// cell copy reported a change. shapesDetached is set once comments are taken off the
            /// drawing so the caller can tell.
            /// </summary>
            internal bool Reorder(ref bool shapesDetached)
            {
                SortItem[] indexes = items;
                System.Collections.Generic.Dictionary<CellAddress, Comment> shapes;

                // Plain case: every offset takes part. With an AutoFilter applied to a row sort,
                // only visible rows are sorted and hidden rows stay where they are.
                if (!sheet.IsAutoFilterApplied() || orientation != SortOrientation.Rows)
                {
                    for (int i = 0; i < indexes.Length; i++)
                        indexes[i].index = i;
                    SortHelper.Sort(indexes, 0, indexes.Length, this, true);
                }
                else
                {
                    int count = 0;
                    int first = 0;
                    int last = range.MinRow - 1;

                    // Collects each run of visible rows as offsets into the first count items.
                    while (sheet.NextVisibleRows(last + 1, range.MaxRow, ref first, ref last, false))
                    {
                        while (first <= last)
                            indexes[count++].index = first++ - range.MinRow;
                    }

                    SortHelper.Sort(indexes, 0, count, this, true);
                    // Spreads the sorted visible offsets back over the positions from the end,
                    // keeping hidden rows in place. Example with four rows, row 1 hidden, visible
                    // offsets sorted to [3,0,2]: walking back gives position 3→2, 2→0, 1 stays 1,
                    // 0→3, so items become [3,1,0,2]. The copy is in place because count never
                    // exceeds position.
                    int position = items.Length;
                    while (position != 0)
                    {
                        position--;
                        if (sheet.IsRowHidden(range.MinRow + position))
                            items[position].index = position;
                        else
                        {
                            --count;
                            items[position] = items[count];
                        }
                    }
                }

                shapes = null;
                // Comments in the range are collected by cell address so they can follow their
                // cells; they are moved below only if the drawing exists.
                if (sheet.chartDrawing != null)
                    sheet.chartDrawing.CollectComments(ref range, ref shapes, orientation == SortOrientation.Rows);

                object[] ranges = null;
                // Each hyperlink rule that lies wholly inside the range and spans a single row (or
                // column, for a column sort) is indexed by its offset, so it can move with its
                // line. A rule covering several lines is left where it is.
                for (int ir = 0; ir < ((Hyperlink.RuleList<Hyperlink>)sheet.cellRules).GetCount(); ir++)
                {
                    Hyperlink rule = sheet.cellRules.GetItem(ir);
                    GridRect ruleArea = rule.GetArea();
                    // The while is a block that runs at most once; each path ends in break.
                    while (range.Contains(ruleArea))
                    {
                        int offset;
                        if (orientation == SortOrientation.Rows)
                        {
                            if (ruleArea.RowCount != 1) break;
                            offset = ruleArea.MinRow - range.MinRow;
                        }
                        else
                        {
                            if (ruleArea.ColumnCount != 1) break;
                            offset = ruleArea.MinColumn - range.MinColumn;
                        }
                        if (ranges == null)
                            ranges = new object[items.Length];
                        // One rule is stored directly, and a second rule at the same offset turns
                        // the slot into a FastList holding both.
                        object entry = ranges[offset];
                        if (entry == null)
                        {
                            ranges[offset] = rule;
                            break;
                        }
                        FastList<Hyperlink> list;
                        if (entry is Hyperlink)
                        {
                            ranges[offset] = list = new FastList<Hyperlink>(2);
                            list.Add((Hyperlink)entry);
                        }
                        else list = (FastList<Hyperlink>)entry;
                        list.Add(rule);
                        break;
                    }
                }

                // probes hold the cells of the position that starts a cycle, since that position
                // is overwritten first; savedFormats does the same for formats in a column sort.
                CellColumn.Probe[] probes = null;
                CellFormat[] savedFormats = null;

                bool cleared = false;
                bool moved = false;

                // indexes[i].Index names the source offset that belongs at i. Each cycle saves
                // position i, pulls the source into the target, and continues from the source
                // until it returns to i. Then the saved cells go into the last target. Each
                // visited item is set to its own position, so later positions in the same cycle
                // are skipped.
                for (int i = 0; i < indexes.Length; i++)
                {
                    if (indexes[i].Index != i)
                    {
                        Worksheet ws = sheet;
                        int top = range.MinRow;
                        int left = range.MinColumn;
                        if (orientation == SortOrientation.Rows)
                        {
                            int columnCount = range.ColumnCount;
                            // On the first moved row only, the formats of every column from that
                            // row to the end of the range are rewritten at once; rows above it
                            // keep their formats unchanged.
                            if (!cleared)
                            {
                                bool needsShapeMove = false;
                                for (int c = 0; c < columnCount; c++)
                                {
                                    int column = left + c;
                                    bool beyond = true;
                                    if (column < ws.cellBlocks.Length)
                                    {
                                        beyond = false;
                                        int minRow, maxRow;
                                        CellFormat format;
                                        ws.cellBlocks[column].GetRun(top + i, out minRow, out maxRow, out format);
                                        // The format run is rebuilt unless one run already reaches
                                        // the range's last row and ws.cellFormats.식 holds for
                                        // those rows.
                                        if (maxRow < range.MaxRow || !ws.cellFormats.식(top + i, range.MaxRow))
                                        {
                                            CellBlock block = default(CellBlock);
                                            block.InitializeStore(ws.ckd.GetCellFormats(), ws.cellBlocks[column].GetDefaultFormat(), 1048575);
                                            for (int r = top + i; r <= range.MaxRow; r++)
                                            {
                                                // Each target row r gets the format of its source
                                                // row, merged so the target cell keeps its own
                                                // borders.
                                                format = ws.GetFormat(top + indexes[r - top].Index, column);
                                                CellFormat existing = ws.GetFormat(r, column);
                                                CellFormat created = MergeFormat(ref format, existing);
                                                CellFormat defaultFormat = ws.cellFormats.GetFormat(r);
                                                if (defaultFormat == null)
                                                    defaultFormat = ws.columnStyles.GetFormat(column);
                                                // Formats equal to the row format (or, when none,
                                                // the column style) are stored as null, which leaves
                                                // the default to apply.
                                                block.SetFormatAt(r, (object)format != (object)defaultFormat ? format : null);
                                                if (created != null)
                                                    ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)created).Release();
                                            }
                                            ws.cellBlocks[column].CopyRepeated(ref block, top + i, range.MaxRow, top + i, range.MaxRow);
                                            needsShapeMove = true;
                                            block.Clear();
                                        }
                                        else if (format != null && format.WrapText())
                                            needsShapeMove = true;
                                    }
                                    // Columns past both the format blocks and the cell columns end
                                    // the loop; columns within either get their ckf entry detached
                                    // for the moved rows.
                                    if (column < ((CellTable)ws).GetColumnCount())
                                    {
                                        beyond = false;
                                        ws.ckf[column].DetachRange(top + i, range.MaxRow);
                                    }
                                    if (beyond) break;
                                }
                                // Changed formats or wrapped text in the moved rows mean cached
                                // row height flags no longer hold, so they are cleared for those
                                // rows.
                                if (needsShapeMove)
                                    ws.ClearRowHeightFlags(top + i, range.MaxRow);
                                cleared = true;
                            }

                            if (probes == null)
                                probes = new CellColumn.Probe[columnCount];

                            int startRow = top + i;

                            // The starting row's cells are held in probes before the cycle
                            // overwrites them.
                            for (int c = 0; c < columnCount; c++)
                                ((CellTable)ws).GetColumn(left + c).ProbeCell(ref probes[c], startRow);

                            int current = i;
                            int target = startRow;
                            int next = indexes[i].Index;

                            while (true)
                            {
                                // The item is marked as in place before moving on, so the outer
                                // loop skips it later.
                                indexes[current].Index = current;
                                int source = top + next;

                                // Rules and comments of the source line are moved before the next
                                // == i check, so the line that opened the cycle also gets its
                                // rules and comments moved to the final target.
                                if (ranges != null)
                                {
                                    object entry = ranges[next];
                                    if (entry != null)
                                    {
                                        Hyperlink rule = entry as Hyperlink;
                                        if (rule != null)
                                            rule.MoveToRow(target);
                                        else
                                        {
                                            FastList<Hyperlink> list = (FastList<Hyperlink>)entry;
                                            for (int o = 0; o < list.GetCount(); o++)
                                                list.GetItem(o).MoveToRow(target);
                                        }
                                    }
                                }

                                if (shapes != null)
                                {
                                    for (int c = 0; c < columnCount; c++)
                                    {
                                        Comment shape;
                                        if (shapes.TryGetValue(new CellAddress(source, left + c), out shape))
                                        {
                                            if (shape.Visible)
                                                shape.OwnerShape.GetClientAnchor().OffsetRow(target - shape.Row);
                                            // On the first comment moved, all collected comments
                                            // are taken off the drawing; they are added back once,
                                            // after every cycle is done.
                                            if (!shapesDetached)
                                            {
                                                ShapeFactory.ShapeImpl.ChildShapeCollection.CommentCollection collection = sheet.chartDrawing.GetComments();
                                                foreach (Comment other in shapes.Values)
                                                    collection.RemoveNote(other);
                                            }
                                            shape.Row = target;
                                            shapesDetached = true;
                                        }
                                    }
                                }

                                // The cycle is closed: the source is the start position, whose
                                // cells are in probes and are written after the loop.
                                if (next == i)
                                    break;

                                for (int c = 0; c < columnCount; c++)
                                {
                                    CellColumn column = ((CellTable)ws).GetColumn(left + c);
                                    // moved records whether any cell copy reported a change; it is
                                    // the method's return value.
                                    moved |= column.CopyCell(source, target);
                                }

                                current = next;
                                // Example with indexes [2,0,1]: row0 takes row2, row2 takes row1,
                                // then row1 gets the probed row0, giving old rows 2,0,1.
                                target = source;
                                next = indexes[next].Index;
                            }

                            for (int c = 0; c < columnCount; c++)
                            {
                                // Formula probes are first passed to 뽔 with the column and final
                                // target row, then every probe is written into that row.
                                if (probes[c].Kind == CellColumn.CellKind.Formula)
                                    probes[c].Cell.뽔(((CellTable)ws).GetColumn(left + c), target);
                                ((CellTable)ws).GetColumn(left + c).SetFromProbe(target, ref probes[c], false, false, true);
                            }
                        }
                        else
                        {
                            int rowCount = range.RowCount;
                            if (probes == null)
                            {
                                probes = new CellColumn.Probe[rowCount];
                                savedFormats = new CellFormat[rowCount];
                            }

                            int startColumn = left + i;

                            // The starting column's ckf entry is detached for the range's rows
                            // before its cells are probed.
                            if (startColumn < ws.ckf.Length)
                                ws.ckf[startColumn].DetachRange(top, range.MaxRow);

                            for (int r = 0; r < rowCount; r++)
                            {
                                ((CellTable)ws).ProbeCell(ref probes[r], top + r, startColumn);
                                CellFormat format = ws.GetFormat(top + r, startColumn);
                                ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).AddReference();
                                savedFormats[r] = format;
                            }

                            int current = i;
                            int target = startColumn;
                            int next = indexes[i].Index;

                            while (true)
                            {
                                indexes[current].Index = current;
                                int source = left + next;

                                if (ranges != null)
                                {
                                    object entry = ranges[next];
                                    if (entry != null)
                                    {
                                        Hyperlink rule = entry as Hyperlink;
                                        if (rule != null)
                                            rule.MoveToColumn(target);
                                        else
                                        {
                                            FastList<Hyperlink> list = (FastList<Hyperlink>)entry;
                                            for (int o = 0; o < list.GetCount(); o++)
                                                list.GetItem(o).MoveToColumn(target);
                                        }
                                    }
                                }

                                if (shapes != null)
                                {
                                    for (int r = 0; r < rowCount; r++)
                                    {
                                        Comment shape;
                                        if (shapes.TryGetValue(new CellAddress(top + r, source), out shape))
                                        {
                                            if (shape.Visible)
                                                shape.OwnerShape.GetClientAnchor().OffsetColumn(target - shape.Column);
                                            if (!shapesDetached)
                                            {
                                                ShapeFactory.ShapeImpl.ChildShapeCollection.CommentCollection collection = sheet.chartDrawing.GetComments();
                                                foreach (Comment other in shapes.Values)
                                                    collection.RemoveNote(other);
                                            }
                                            shape.Column = target;
                                            shapesDetached = true;
                                        }
                                    }
                                }

                                if (next == i)
                                    break;

                                // The source column's ckf entry is detached too, before its cells
                                // are copied away.
                                if (source < ws.ckf.Length)
                                    ws.ckf[source].DetachRange(top, range.MaxRow);

                                // EnsureColumns makes sure the target column exists before copying
                                // into it.
                                CellColumn targetColumn = ((CellTable)ws).EnsureColumns(target)[target];

                                // Copies the range's rows of the source column into the target
                                // column; when that reports a change, the target rows are
                                // invalidated and moved is set.
                                if (targetColumn.CopyRange(((CellTable)ws).GetColumn(source), top, top, rowCount, rowCount, false, true, (FormulaCore.CopyContext)null, false, false, true))
                                {
                                    moved = true;
                                    targetColumn.InvalidateRange(top, range.MaxRow);
                                }

                                // Formats move with the column, but each target cell keeps its own
                                // borders through MergeFormat.
                                for (int r = 0; r < rowCount; r++)
                                {
                                    CellFormat format = ws.GetFormat(top + r, source);
                                    CellFormat existing = ws.GetFormat(top + r, target);
                                    CellFormat created = MergeFormat(ref format, existing);
                                    ws.SetCellFormat(top + r, target, format);
                                    if (created != null)
                                        ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)created).Release();
                                }

                                current = next;
                                target = source;
                                next = indexes[next].Index;
                            }

                            // The last target of the cycle gets the cells and formats saved from
                            // the starting column.
                            for (int r = 0; r < rowCount; r++)
                            {
                                ((CellTable)ws).SetFromProbe(ref probes[r], top + r, target, false, false, true);
                                CellFormat saved = savedFormats[r];
                                CellFormat existing = ws.GetFormat(top + r, target);
                                CellFormat created = MergeFormat(ref saved, existing);
                                ws.SetCellFormat(top + r, target, saved);
                                ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)saved).Release();
                                // When MergeFormat substituted a merged format, saved refers to
                                // it, so the Release above dropped the merged format's reference
                                // and this drops the one taken on the original when it was saved.
                                if (created != null)
                                    ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)savedFormats[r]).Release();
                            }

                            if (target < ws.ckf.Length)
                                ws.ckf[target].InvalidateRange(top, range.MaxRow);
                        }
                    }
                }

                // shapesDetached can already be true from the caller, and then the comments
                // collected here are added back even if none moved in this call.
                if (shapesDetached)
                {
                    ShapeFactory.ShapeImpl.ChildShapeCollection.CommentCollection collection = sheet.chartDrawing.GetComments();
                    foreach (Comment shape in shapes.Values)
                        collection.AddNote(shape);
                }

                return moved;
            }

            /// <summary>
            /// Gives format the borders of existing so borders stay with the cell position while
            /// other formatting moves. It returns null and leaves format alone when the two already
            /// share borders. Otherwise it interns a copy with existing's borders, adds a
            /// reference, stores it in format and returns it; the caller must release that
            /// reference.
            /// </summary>
            private CellFormat MergeFormat(ref CellFormat format, CellFormat existing)
            {
                if (format.SharesBorders(existing))
                    return null;
                Workbook owner = ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).GetWorkbook();
                CellFormat copy = owner.GetCellFormats().CreateCopy(format);
                copy.CopyBordersFrom(existing);
                CellFormat result = owner.GetCellFormats().Intern(copy);
                ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)result).AddReference();
                format = result;
                return result;
            }
        }
    }
}
