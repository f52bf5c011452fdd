/*
 * Wraps a cell format's border colors, gradient fill and a range's data validation as interface
 * objects that read and write worksheet state on every call instead of caching it. Gradient
 * wrappers hold only the CellFormat, and color stops hold only their gradient and an index, so
 * each access re-reads the format's condition and re-checks that a gradient of the expected
 * pattern is still there. Format writes go through a ConditionEditor: read the current value
 * through 鳮(), write through 鷝() only when it differs, then finish the editor. Validation reads
 * require one consistent validation record over the range, and validation writes go through
 * ValidationState, which clones that record when it cannot be edited in place and re-registers the
 * clone on commit. ParseFormula turns validation formula text into parsed arguments, trying a
 * formula first and then a number, date, boolean or list constant.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal partial class CellFormat
		{
            internal partial class BorderSet
            {
                /// <summary>
                /// Sets the given color on each edge this border set includes. Each edge is handled
                /// on its own: an edge is written when its read-side flag getter returns false or
                /// when sg_涒.鳮 on the edge's current color and the new color returns true. Top
                /// pairs 뺊/뽹 with writer 黌, left pairs 룰/맟 with 鳮, bottom pairs 셗/쉆 with 龻, and
                /// right pairs 뮽/벬 with 鷝.
                /// </summary>
                private void ApplyColor(sg_涒 color)
                {
                    // Runs before the editor is built, so the editor starts from whatever state
                    // this call leaves on the format.
                    鷝();
                    ConditionEditor editor = new ConditionEditor(cellFormat);
                    if (IncludesTop())
                    {
                        if (!editor.鳮().뺊() || sg_涒.鳮(editor.鳮().뽹(), color))
                        {
                            editor.鷝().黌(color);
                        }
                    }
                    if (IncludesLeft())
                    {
                        if (!editor.鳮().룰() || sg_涒.鳮(editor.鳮().맟(), color))
                        {
                            editor.鷝().鳮(color);
                        }
                    }
                    if (IncludesBottom())
                    {
                        if (!editor.鳮().셗() || sg_涒.鳮(editor.鳮().쉆(), color))
                        {
                            editor.鷝().龻(color);
                        }
                    }
                    if (IncludesRight())
                    {
                        if (!editor.鳮().뮽() || sg_涒.鳮(editor.鳮().벬(), color))
                        {
                            editor.鷝().鷝(color);
                        }
                    }
                    // Reached on every path, even when no edge was written. The editor is finished
                    // with the argument 3 here rather than through the plain 黌() call the gradient
                    // setters use.
                    editor.鳮((sg_赐)3);
                }

                /// <summary>
                /// Single-bit values, so edges can be combined with bitwise OR and tested with AND.
                /// </summary>
                [Flags]
                internal enum BorderEdges
                {
                    /// <summary>
                    /// The union of the four single edges: 1 | 2 | 4 | 8 = 15.
                    /// </summary>
                    All = 0xF,
                    Edge1 = 1,
                    Edge2 = 2,
                    Edge4 = 4,
                    Edge8 = 8
                }
            }

            /// <summary>
            /// Shared base for gradient fill wrappers. It stores only the owning CellFormat and
            /// implements IColorStops itself, so the stop collection is the gradient object. Every
            /// member validates the current condition against the subclass's GetPattern before use,
            /// so a wrapper whose format has since changed to another fill throws
            /// InvalidOperationException instead of editing the wrong data.
            /// </summary>
            internal abstract class GradientBase : IGradient, IColorStops
            {
                /// <summary>
                /// Rectangle-bounds gradient. Each bound is read from the gradient data through one
                /// member and written through a differently named member on the editable side, so
                /// Bottom reads 黌 and writes 龻, Left reads 龻 and writes ꂪ, Right reads ꂪ and writes
                /// ꆙ, and Top reads ꆙ and writes ꊈ. Keep these pairs aligned when changing a bound.
                /// </summary>
                internal class RectangularGradient : GradientBase, IRectangularGradient, IGradient
                {
                    double IRectangularGradient.RectangleBottom
                    {
                        get
                        {
                            return GetGradientData().黌();
                        }
                        set
                        {
                            // The value goes to the static GradientData.鷝 before any editor is
                            // created or validated, so whatever that call does happens even if the
                            // gradient check then fails.
                            sg_猬.GradientData.鷝(value);
                            ConditionEditor tmp = CreateEditor();
                            // Only a differing value is written. A NaN compares unequal to
                            // everything, itself included, so it always takes the write path.
                            if (tmp.鳮().죏().黌() != value)
                            {
                                tmp.鷝().죏().龻(value);
                            }
                            // The editor is finished whether or not anything was written.
                            tmp.黌();
                        }
                    }

                    double IRectangularGradient.RectangleLeft
                    {
                        get
                        {
                            return GetGradientData().龻();
                        }
                        set
                        {
                            sg_猬.GradientData.鷝(value);
                            ConditionEditor tmp = CreateEditor();
                            if (tmp.鳮().죏().龻() != value)
                            {
                                tmp.鷝().죏().ꂪ(value);
                            }
                            tmp.黌();
                        }
                    }

                    double IRectangularGradient.RectangleRight
                    {
                        get
                        {
                            return GetGradientData().ꂪ();
                        }
                        set
                        {
                            sg_猬.GradientData.鷝(value);
                            ConditionEditor tmp = CreateEditor();
                            if (tmp.鳮().죏().ꂪ() != value)
                            {
                                tmp.鷝().죏().ꆙ(value);
                            }
                            tmp.黌();
                        }
                    }

                    double IRectangularGradient.RectangleTop
                    {
                        get
                        {
                            return GetGradientData().ꆙ();
                        }
                        set
                        {
                            sg_猬.GradientData.鷝(value);
                            ConditionEditor tmp = CreateEditor();
                            if (tmp.鳮().죏().ꆙ() != value)
                            {
                                tmp.鷝().죏().ꊈ(value);
                            }
                            tmp.黌();
                        }
                    }

                    /// <summary>
                    /// Lets the base class reject this wrapper once the format no longer holds a
                    /// rectangular gradient.
                    /// </summary>
                    protected override Pattern GetPattern()
                    {
                        return Pattern.RectangularGradient;
                    }

                    internal RectangularGradient(CellFormat format)
                        : base(format)
                    {
                    }
                }

                /// <summary>
                /// Handle to one stop, held as its gradient plus a position in the stop list. It
                /// keeps no copy of the stop's data, so reads and writes go to whatever stop is at
                /// that index when the call is made.
                /// </summary>
                internal class ColorStop : IColorStop
                {
                    /// <summary>
                    /// Set to null by Delete; every later access then throws "Invalid color stop."
                    /// </summary>
                    private GradientBase owner;
                    /// <summary>
                    /// Not adjusted when other stops are added or removed through other handles, so
                    /// after such a change it can refer to a different stop or lie past the end.
                    /// </summary>
                    private int index;
                    Color IColorStop.Color
                    {
                        get
                        {
                            return GetGradientData().龻(index);
                        }
                        set
                        {
                            // The color is converted through sg_涒.鳮 only when it differs from the
                            // stored value read at this index.
                            ConditionEditor tmp = CreateEditor();
                            if (tmp.鳮().죏().龻(index) != value)
                            {
                                tmp.鷝().죏().鳮(index, sg_涒.鳮(value));
                            }
                            tmp.黌();
                        }
                    }

                    double IColorStop.Position
                    {
                        get
                        {
                            return GetGradientData().ꂪ(index);
                        }
                        set
                        {
                            // The value goes to the static GradientData.鳮 before the editor is
                            // created.
                            sg_猬.GradientData.鳮(value);
                            ConditionEditor tmp = CreateEditor();
                            if (tmp.鳮().죏().ꂪ(index) != value)
                            {
                                // The write returns an index that replaces this handle's own, so
                                // later calls on this handle use the index the editor reports
                                // after the change.
                                index = tmp.鷝().죏().鳮(index, value);
                            }
                            tmp.黌();
                        }
                    }

                    SpreadsheetGear.Themes.ColorSchemeIndex IColorStop.ThemeColor
                    {
                        get
                        {
                            return GetGradientData().黌(index).ꠢ();
                        }
                        set
                        {
                            ConditionEditor tmp = CreateEditor();
                            // The stop's existing color is read first so its 龻() part carries over
                            // into the new color built with the new theme index.
                            sg_涒 tmp2 = tmp.鳮().죏().黌(index);
                            if (tmp2.ꠢ() != value)
                            {
                                tmp.鷝().죏().鳮(index, sg_涒.鳮(value, tmp2.龻()));
                            }
                            tmp.黌();
                        }
                    }

                    double IColorStop.TintAndShade
                    {
                        get
                        {
                            return GetGradientData().黌(index).黌();
                        }
                        set
                        {
                            ConditionEditor tmp = CreateEditor();
                            sg_涒 tmp2 = tmp.鳮().죏().黌(index);
                            // Only a color whose type is ColorType.龻 is changed. For any other
                            // type nothing is written and, unlike the other setters, the editor is
                            // not finished, so the assignment does nothing.
                            if (tmp2.Ꙅ() == sg_涒.ColorType.龻 && tmp2.黌() != value)
                            {
                                tmp.鷝().죏().鳮(index, sg_涒.鳮(tmp2.ꠢ(), (int)sg_涒.鳮(value)));
                                tmp.黌();
                            }
                        }
                    }

                    /// <summary>
                    /// Removes the stop at this handle's index and detaches the handle. Other
                    /// handles keep their indexes: with three stops, deleting index 0 leaves a
                    /// handle holding index 2 failing the count check (2 &gt;= 2), and one holding
                    /// index 1 now reaching the old third stop.
                    /// </summary>
                    void IColorStop.Delete()
                    {
                        ConditionEditor tmp = CreateEditor();
                        tmp.鷝().죏().鷝(index);
                        tmp.黌();
                        owner = null;
                    }

                    internal ColorStop(GradientBase gradient, int stopIndex)
                    {
                        owner = gradient;
                        index = stopIndex;
                    }

                    /// <summary>
                    /// Checks run in order: a detached handle throws first, then an index at or
                    /// past the current stop count. Negative indexes are not checked here; the
                    /// collection indexer rejects them when handles are created.
                    /// </summary>
                    private sg_猬.GradientData GetGradientData()
                    {
                        if (owner == null)
                        {
                            throw new InvalidOperationException("Invalid color stop.");
                        }
                        sg_猬.GradientData result = owner.GetGradientData();
                        if (index >= result.鳮())
                        {
                            throw new InvalidOperationException("Invalid color stop index.");
                        }
                        return result;
                    }

                    /// <summary>
                    /// Same two checks as GetGradientData, but the count comes from the editor's
                    /// read side, after the owner has already validated the gradient pattern.
                    /// </summary>
                    private ConditionEditor CreateEditor()
                    {
                        if (owner == null)
                        {
                            throw new InvalidOperationException("Invalid color stop.");
                        }
                        ConditionEditor result = owner.CreateEditor();
                        if (index >= result.鳮().죏().鳮())
                        {
                            throw new InvalidOperationException("Invalid color stop index.");
                        }
                        return result;
                    }
                }

                /// <summary>
                /// Angle-based gradient. Degree is read through 鷝 and written through 黌, following
                /// the same compare, write and finish pattern as the rectangle bounds.
                /// </summary>
                internal class LinearGradient2 : GradientBase, ILinearGradient, IGradient
                {
                    double ILinearGradient.Degree
                    {
                        get
                        {
                            return GetGradientData().鷝();
                        }
                        set
                        {
                            ConditionEditor tmp = CreateEditor();
                            if (tmp.鳮().죏().鷝() != value)
                            {
                                tmp.鷝().죏().黌(value);
                            }
                            tmp.黌();
                        }
                    }

                    protected override Pattern GetPattern()
                    {
                        return Pattern.LinearGradient;
                    }

                    internal LinearGradient2(CellFormat format)
                        : base(format)
                    {
                    }
                }

                /// <summary>
                /// The only state of a gradient wrapper; every member reads the condition through
                /// it at call time.
                /// </summary>
                private CellFormat cellFormat;

                /// <summary>
                /// GetGradientData is called only for its validation, so asking for the stops of a
                /// stale wrapper throws here instead of on first use.
                /// </summary>
                IColorStops IGradient.ColorStops
                {
                    get
                    {
                        GetGradientData();
                        return this;
                    }
                }

                /// <summary>
                /// Accepts 0 through Count - 1 and throws IndexOutOfRangeException otherwise. Each
                /// call builds a new ColorStop, so two lookups of the same index give separate
                /// handles sharing that index.
                /// </summary>
                IColorStop IColorStops.this[int index]
                {
                    get
                    {
                        if (index < 0 || index >= GetGradientData().鳮())
                        {
                            throw new IndexOutOfRangeException("Invalid color stop index.");
                        }
                        return CreateColorStop(index);
                    }
                }

                int IColorStops.Count
                {
                    get
                    {
                        return GetGradientData().鳮();
                    }
                }

                protected abstract Pattern GetPattern();

                /// <summary>
                /// The editor's add call takes the position and returns the index the new stop got,
                /// which is used for the returned handle rather than assuming the stop went at the
                /// end.
                /// </summary>
                IColorStop IColorStops.Add(double position)
                {
                    ConditionEditor tmp = CreateEditor();
                    int index = tmp.鷝().죏().ꍷ(position);
                    tmp.黌();
                    return CreateColorStop(index);
                }

                /// <summary>
                /// Removes all stops through the editor. ColorStop handles created earlier are not
                /// detached; their index checks fail against the new count.
                /// </summary>
                void IColorStops.Clear()
                {
                    ConditionEditor tmp = CreateEditor();
                    tmp.鷝().죏().ꑦ();
                    tmp.黌();
                }

                private ColorStop CreateColorStop(int index)
                {
                    return new ColorStop(this, index);
                }

                /// <summary>
                /// Reads the condition from the format on every call, so no gradient data is held
                /// between calls.
                /// </summary>
                private sg_猬.GradientData GetGradientData()
                {
                    CellFlags.ConditionalFormat tmp = cellFormat.GetCondition();
                    Validate(tmp);
                    return tmp.죏();
                }

                /// <summary>
                /// Fails when the condition has no gradient data or its pattern type differs from
                /// this subclass's pattern, for example a LinearGradient2 wrapper after the fill
                /// became rectangular.
                /// </summary>
                private void Validate(CellFlags.ConditionalFormat condition)
                {
                    if (condition.죏() == null || condition.PatternType() != GetPattern())
                    {
                        throw new InvalidOperationException("Invalid gradient object.");
                    }
                }

                /// <summary>
                /// The editor's read side is validated before the editor is returned, so each write
                /// path checks the pattern on the same condition it is about to change.
                /// </summary>
                private ConditionEditor CreateEditor()
                {
                    ConditionEditor tmp = new ConditionEditor(cellFormat);
                    Validate(tmp.鳮());
                    return tmp;
                }

                internal GradientBase(CellFormat format)
                {
                    cellFormat = format;
                }
            }
        }

        /// <summary>
        /// Data validation view of one CellRange. Reads go through GetValidation, which throws
        /// InvalidOperationException when the range has no validation or the validation differs
        /// across the range. Because the ValidationState constructor calls the same method, the
        /// setters can only change an existing validation; Add creates one.
        /// </summary>
        internal class Validation2 : IValidation
        {
            /// <summary>
            /// The range whose validation is read and written; its Row and Column also anchor
            /// formula text in Formula1, Formula2, Add and Modify.
            /// </summary>
            private CellRange range;

            public ValidationAlertStyle AlertStyle
            {
                get
                {
                    // GetValidation throws rather than returning null when the range lacks a
                    // single consistent validation, so this property throws for such a range.
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.鳮();
                    }
                    return ValidationAlertStyle.Warning;
                }
            }

            public string ErrorMessage
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.黌();
                    }
                    return "";
                }
                set
                {
                    // Checked before the string is normalized or any state is built.
                    EnsureEditable();
                    // The value passed through sg_鞕.鳮 is what is compared and stored.
                    value = sg_鞕.鳮(value);
                    // The constructor looks up the range's validation, so this line throws when
                    // none exists.
                    ValidationState state = new ValidationState(this);
                    // The editable record is only requested when the text changes. Commit then
                    // does nothing, because no editable record was taken.
                    if (!value.Equals(state.GetOriginal().黌()))
                    {
                        state.GetEditable().鳮(value);
                    }
                    state.Commit();
                }
            }

            public string ErrorTitle
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.龻();
                    }
                    return "";
                }
                set
                {
                    EnsureEditable();
                    value = sg_鞕.鳮(value);
                    ValidationState state = new ValidationState(this);
                    if (!value.Equals(state.GetOriginal().龻()))
                    {
                        state.GetEditable().鷝(value);
                    }
                    state.Commit();
                }
            }

            public string Formula1
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        // The formula text is produced relative to the range's top-left row and
                        // column.
                        return validation.鳮(GetRow(), GetColumn());
                    }
                    return "";
                }
            }

            public string Formula2
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.鷝(GetRow(), GetColumn());
                    }
                    return "";
                }
            }

            public bool IgnoreBlank
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    // The record's 'AllowBlank' value is returned unchanged.
                    return validation == null || validation.AllowBlank();
                }
                set
                {
                    EnsureEditable();
                    ValidationState state = new ValidationState(this);
                    // Same pattern as the string setters: compare against the original and ask for
                    // an editable record only on a change.
                    if (value != state.GetOriginal().AllowBlank())
                    {
                        state.GetEditable().鷝(value);
                    }
                    state.Commit();
                }
            }

            public bool InCellDropdown
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    return validation == null || validation.鷝();
                }
                set
                {
                    EnsureEditable();
                    ValidationState state = new ValidationState(this);
                    if (value != state.GetOriginal().鷝())
                    {
                        state.GetEditable().鳮(value);
                    }
                    state.Commit();
                }
            }

            public string InputMessage
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.PromptMessage();
                    }
                    return "";
                }
                set
                {
                    EnsureEditable();
                    value = sg_鞕.鳮(value);
                    ValidationState state = new ValidationState(this);
                    if (!value.Equals(state.GetOriginal().PromptMessage()))
                    {
                        state.GetEditable().黌(value);
                    }
                    state.Commit();
                }
            }

            public string InputTitle
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.PromptTitle();
                    }
                    return "";
                }
                set
                {
                    EnsureEditable();
                    value = sg_鞕.鳮(value);
                    ValidationState state = new ValidationState(this);
                    if (!value.Equals(state.GetOriginal().PromptTitle()))
                    {
                        state.GetEditable().龻(value);
                    }
                    state.Commit();
                }
            }

            public ValidationOperator Operator
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.Operator4();
                    }
                    return ValidationOperator.Default;
                }
            }

            public bool ShowError
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    return validation == null || validation.ShowErrorMessage();
                }
                set
                {
                    EnsureEditable();
                    ValidationState state = new ValidationState(this);
                    if (value != state.GetOriginal().ShowErrorMessage())
                    {
                        state.GetEditable().黌(value);
                    }
                    state.Commit();
                }
            }

            public bool ShowInputMessage
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    return validation == null || validation.Ꙅ();
                }
                set
                {
                    EnsureEditable();
                    ValidationState state = new ValidationState(this);
                    if (value != state.GetOriginal().Ꙅ())
                    {
                        state.GetEditable().龻(value);
                    }
                    state.Commit();
                }
            }

            public ValidationType Type
            {
                get
                {
                    DataValidationTable.DataValidation validation = GetValidation();
                    if (validation != null)
                    {
                        return validation.ꜳ();
                    }
                    return ValidationType.InputOnly;
                }
            }

            /// <summary>
            /// Calls EnsureEditable first, then returns the worksheet validation table's 鷝 result
            /// for the whole range.
            /// </summary>
            public bool Value
            {
                get
                {
                    EnsureEditable();
                    return range.worksheet.dataValidations.鷝(range);
                }
            }

            /// <summary>
            /// Creates a validation for a range that has none. The lookup here does not check
            /// consistency: any existing validation, even a partial one, makes this throw. Both
            /// formulas are parsed strictly, anchored at the range's top-left cell, before the
            /// record is built and registered.
            /// </summary>
            public void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
            {
                EnsureEditable();
                bool consistent;
                DataValidationTable.DataValidation validation = range.worksheet.dataValidations.鳮(range, out consistent);
                if (validation != null)
                {
                    throw new InvalidOperationException("Data validation already exists.");
                }
                sg_啌.ArgumentInfo first = null;
                sg_啌.ArgumentInfo second = null;
                Worksheet sheet = range.worksheet;
                try
                {
                    int row = range.Row;
                    int column = range.Column;
                    sg_饳 culture = sheet.웱();
                    first = ParseFormula(sheet, row, column, type, op, formula1, 1, false, culture);
                    second = ParseFormula(sheet, row, column, type, op, formula2, 2, false, culture);
                    // The parsed arguments are handed to the new record; the finally block below
                    // still runs 琛 on them whether construction succeeds or throws.
                    validation = new DataValidationTable.DataValidation(range.worksheet, type, alertStyle, op, first, second);
                    range.worksheet.dataValidations.鳮(validation, range);
                    range.벬();
                }
                finally
                {
                    // Runs on every exit path, including when ParseFormula for the second formula
                    // throws after the first one succeeded.
                    if (first != null)
                    {
                        first.琛(sheet.GetCalcEngine());
                    }
                    if (second != null)
                    {
                        second.琛(sheet.GetCalcEngine());
                    }
                }
            }

            /// <summary>
            /// Replaces type, alert style, operator and formulas of the existing validation. The
            /// ValidationState constructor already throws when the range has no consistent
            /// validation, so the GetValidation call below repeats that check.
            /// </summary>
            public void Modify(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
            {
                EnsureEditable();
                ValidationState state = new ValidationState(this);
                GetValidation();
                sg_啌.ArgumentInfo first = null;
                sg_啌.ArgumentInfo second = null;
                Worksheet sheet = range.worksheet;
                try
                {
                    int row = range.Row;
                    int column = range.Column;
                    sg_饳 culture = sheet.웱();
                    first = ParseFormula(sheet, row, column, type, op, formula1, 1, false, culture);
                    second = ParseFormula(sheet, row, column, type, op, formula2, 2, false, culture);
                    // The original's 鳮 compares its settings with the new ones; the editable
                    // record is written only when that returns false, and Commit is a no-op
                    // otherwise.
                    if (!state.GetOriginal().鳮(type, alertStyle, op, first, second))
                    {
                        state.GetEditable().鷝(type, alertStyle, op, first, second);
                    }
                    state.Commit();
                }
                finally
                {
                    if (first != null)
                    {
                        first.琛(sheet.GetCalcEngine());
                    }
                    if (second != null)
                    {
                        second.琛(sheet.GetCalcEngine());
                    }
                }
            }

            /// <summary>
            /// Parses one validation formula and returns null for null or empty text. In strict
            /// mode the validation type limits which formulas are allowed; lenient mode skips those
            /// checks, picks A1 style when sheet.Owner.ccb() is false, and on a failed formula
            /// parse falls back to constant parsing instead of throwing.
            /// </summary>
            internal static sg_啌.ArgumentInfo ParseFormula(Worksheet sheet, int row, int column, ValidationType type, ValidationOperator op, string formula, int formulaNumber, bool lenient, sg_饳 culture)
            {
                bool isList = false;
                bool allowsFormula = true;
                bool allowsSecond = false;
                // InputOnly allows no formula, List marks the text as a list, Custom allows one
                // formula, and any other type allows a second formula only when the operator's
                // numeric value is 0 or 1.
                switch (type)
                {
                    case ValidationType.InputOnly:
                        allowsFormula = false;
                        break;
                    case ValidationType.List:
                        isList = true;
                        break;
                    case ValidationType.Custom:
                        break;
                    default:
                        if ((int)op >= 0 && (int)op <= 1)
                        {
                            allowsSecond = true;
                        }
                        break;
                }
                if (formula != null && formula.Length != 0)
                {
                    // For example a strict call with type Custom and formulaNumber 2 throws here,
                    // because allowsSecond stays false for Custom.
                    if (!lenient)
                    {
                        if (formulaNumber == 1)
                        {
                            if (!allowsFormula)
                            {
                                throw new ArgumentException("Data validation requires no formulas.");
                            }
                        }
                        else if (!allowsSecond)
                        {
                            throw new ArgumentException("Data validation requires only one formula.");
                        }
                    }
                    sg_뎗 book = sheet.Book;
                    sg_煎 engine = book.erv;
                    sg_啌.ArgumentInfo result = null;
                    // Text with a leading '=' is parsed as a formula; in lenient mode any text is
                    // tried as a formula first.
                    if (formula[0] == '=' || lenient)
                    {
                        ReferenceStyle style;
                        if (lenient && !sheet.Owner.ccb())
                        {
                            style = ReferenceStyle.A1;
                        }
                        else
                        {
                            style = book.덖();
                        }
                        // List validations pass parse mode 1 instead of 0.
                        result = engine.鳮(culture, formula, sheet, row, column, (sg_痹)(isList ? 1 : 0), style, sheet, (sg_煎.zl.ParseFlags)0, true, false, false, false);
                        if (result != null)
                        {
                            result.灟();
                            engine.노();
                            // When a list formula parses to a 纡 result, its 黌() text is written to
                            // the book's shared buffer, the first result is released through 琛,
                            // and the buffer is rebuilt and parsed again, so the returned object
                            // is the second result, not the first.
                            if (isList)
                            {
                                sg_啌.纡 reference = result as sg_啌.纡;
                                if (reference != null)
                                {
                                    book.esb.鳮(reference.黌());
                                    result.琛(engine);
                                    book.esb.鳮(culture.龻(), '\0');
                                    result = engine.鷝(engine.鳮(ref sheet.Book.esb, sheet.Owner));
                                    result.灟();
                                }
                            }
                            return result;
                        }
                        // Strict mode rejects a leading-'=' formula that does not parse; lenient
                        // mode goes on to treat the raw text, '=' included, as a constant.
                        if (!lenient)
                        {
                            throw new ArgumentException("Invalid data validation formula.");
                        }
                    }
                    // The book's shared esb buffer carries the text through the constant parsers
                    // and the final 鳮 call below.
                    book.esb.ꆙ(formula);
                    bool isConstant = false;
                    if (!isList)
                    {
                        NumberParser parser = new NumberParser(culture, book.esb);
                        parser.꾚();
                        parser.Ꙅ();
                        double number = 0d;
                        // Tried in order: number, then date using the workbook's Date1904 setting,
                        // then boolean; the first match becomes a constant and the later parsers
                        // are skipped.
                        if (parser.鳮(ref number, false, false) != NumberParser.MatchResult.ꠢ)
                        {
                            result = engine.鷝(engine.鳮(number));
                            isConstant = true;
                        }
                        else
                        {
                            int length = 0;
                            if (parser.鳮(ref number, ref length, sheet.Owner.Date1904, -1, false))
                            {
                                result = engine.鷝(engine.鳮(number));
                                isConstant = true;
                            }
                            else
                            {
                                bool boolean;
                                // A boolean counts only when parser.딴() also returns true after
                                // the parse.
                                if (parser.鳮(out boolean) && parser.딴())
                                {
                                    result = engine.黌(boolean);
                                    isConstant = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Checked on the buffer's 꼭 length through ꍷ(); a 256-character list text
                        // throws InvalidOperationException while 255 passes.
                        if (book.esb.ꍷ() > 255)
                        {
                            throw new InvalidOperationException(string.Format("Data Validation lists are limited to {0} characters.", 255));
                        }
                        book.esb.鳮(culture.龻(), '\0');
                    }
                    // Text that matched no constant, and every list, is built from the buffer
                    // through the engine's 鳮 with the sheet's owner.
                    if (!isConstant)
                    {
                        result = engine.鷝(engine.鳮(ref sheet.Book.esb, sheet.Owner));
                    }
                    result.灟();
                    return result;
                }
                // Reached only for null or empty text, which means "no formula" and is accepted
                // for every type and formula number.
                return null;
            }

            /// <summary>
            /// Clears validation over each area of the range by passing that area's four bounds to
            /// the worksheet, then calls range.벬() once after all areas.
            /// </summary>
            public void Delete()
            {
                EnsureEditable();
                for (int i = 0; i < range.䑾(); i++)
                {
                    global::CellRange area = range.黌(i);
                    range.worksheet.ꆙ(area.ꜳ(), area.龻(), area.ꠢ(), area.ꂪ());
                }
                range.벬();
            }

            internal Validation2(CellRange owner)
            {
                range = owner;
            }

            /// <summary>
            /// Forwards to the range; property setters, Add, Modify, Delete and Value all call it
            /// before touching validation state.
            /// </summary>
            internal void EnsureEditable()
            {
                range.EnsureEditable();
            }

            /// <summary>
            /// Looks up the validation over the whole range; the out flag reports whether every
            /// cell shares it. A missing and an inconsistent validation raise different messages.
            /// </summary>
            internal DataValidationTable.DataValidation GetValidation()
            {
                CellRange owner = range;
                owner.EnsureEditable();
                bool consistent;
                DataValidationTable.DataValidation validation = owner.worksheet.dataValidations.鳮(owner, out consistent);
                if (validation == null)
                {
                    throw new InvalidOperationException("Range does not contain data validation.");
                }
                if (!consistent)
                {
                    throw new InvalidOperationException("Range does not contain consistent data validation.");
                }
                return validation;
            }

            private int GetColumn()
            {
                return range.Column;
            }

            private int GetRow()
            {
                return range.Row;
            }

			/// <summary>
			/// Copy-on-write helper for one validation edit. It holds the record found on
			/// construction and, once GetEditable is called, the record being changed. Being a
			/// struct, a copy would keep its own 'current', so each setter keeps it in one local
			/// from construction to Commit.
			/// </summary>
			private struct ValidationState
			{
				private Validation2 owner;

				private DataValidationTable.DataValidation original;

				private DataValidationTable.DataValidation current;

				/// <summary>
				/// Throws through GetValidation when the range has no single consistent validation.
				/// </summary>
				internal ValidationState(Validation2 validation)
				{
					owner = validation;
					original = validation.GetValidation();
					current = null;
				}

				internal DataValidationTable.DataValidation GetOriginal()
				{
					return original;
				}

				/// <summary>
				/// The first call decides once: if the original's 龻 test passes for this range, the
				/// original is edited in place; otherwise a clone is edited. Later calls return the
				/// same record.
				/// </summary>
				internal DataValidationTable.DataValidation GetEditable()
				{
					if (this.current == null)
					{
						this.current = this.original;
						if (!this.current.龻(this.owner.range))
						{
							this.current = this.current.Clone();
						}
					}
					return this.current;
				}

				/// <summary>
				/// Does nothing unless GetEditable was called. A clone replaces the range's
				/// validation by deleting what the range holds and registering the clone; an
				/// in-place edit only needs range.벬().
				/// </summary>
				internal void Commit()
				{
					if (this.current != null)
					{
						CellRange range = this.owner.range;
						// Reference comparison tells a clone from the in-place original, since
						// both are the same type.
						if (!ReferenceEquals(this.current, this.original))
						{
							this.owner.Delete();
							range.worksheet.dataValidations.鳮(this.current, this.owner.range);
						}
						range.벬();
					}
				}
			}
		}

        /// <summary>
        /// Bit values, so the two flags can be combined; 3 means both are set.
        /// </summary>
        [Flags]
        internal enum AreaFlags
        {
            Flag1 = 1,
            Flag2 = 2
        }
	}
}
