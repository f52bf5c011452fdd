using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using SpreadsheetGear.Charts;
using SpreadsheetGear.CustomFunctions;
using SpreadsheetGear.Data;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear
{
    /// <summary>
    /// The values do not follow the declaration order. The four average members are 0 to 3, and the
    /// standard-deviation members are 4 and 5. The names must stay mapped to these exact numbers.
    /// </summary>
    public enum AboveBelow
    {
        AboveAverage = 0,
        AboveStdDev = 4,
        BelowAverage = 1,
        BelowStdDev = 5,
        EqualAboveAverage = 2,
        EqualBelowAverage = 3
    }
    public enum AutoFillType
    {
        /// <summary>
        /// FillDefault is 2, not 0, so default(AutoFillType) is FillCopy.
        /// </summary>
        FillCopy = 0,
        FillDays = 1,
        FillDefault = 2,
        FillFormats = 3,
        FillMonths = 4,
        FillSeries = 5,
        FillValues = 6,
        FillWeekdays = 7,
        FillYears = 8,
        GrowthTrend = 9,
        LinearTrend = 10
    }
    public sealed class AutoFilterDateTimeGroupItem
    {
    }
    public enum AutoFilterDateTimeGrouping
    {
        /// <summary>
        /// Year is 0 and each finer unit is one higher, up to Second at 5, so a larger value means
        /// a finer grouping.
        /// </summary>
        Year = 0,
        Month = 1,
        Day = 2,
        Hour = 3,
        Minute = 4,
        Second = 5
    }
    public enum AutoFilterOperator
    {
        /// <summary>
        /// Custom is 0 and therefore the default. And is 1 and Or is 12, so the two joins are not
        /// adjacent.
        /// </summary>
        Custom = 0,
        And = 1,
        Bottom10Items = 2,
        Bottom10Percent = 3,
        AutomaticFontColor = 4,
        CellColor = 5,
        Dynamic = 6,
        FontColor = 7,
        Icon = 8,
        NoFill = 9,
        NoIcon = 10,
        Values = 11,
        Or = 12,
        Top10Items = 13,
        Top10Percent = 14
    }
    public enum BorderWeight
    {
        /// <summary>
        /// Hairline is 0 and therefore the default weight.
        /// </summary>
        Hairline = 0,
        Thin = 1,
        Medium = 2,
        Thick = 3
    }
    public enum BordersIndex
    {
        /// <summary>
        /// The two diagonals are 0 and 1, the four edges 2 to 5, and the two inside borders 6 and
        /// 7. IBorders' indexer takes these values.
        /// </summary>
        DiagonalDown = 0,
        DiagonalUp = 1,
        EdgeBottom = 2,
        EdgeLeft = 3,
        EdgeRight = 4,
        EdgeTop = 5,
        InsideHorizontal = 6,
        InsideVertical = 7
    }
    /// <summary>
    /// The enum is backed by short, so conversions to and from int must cast explicitly.
    /// </summary>
    public enum Calculation : short
    {
        /// <summary>
        /// Manual is 0, so default(Calculation) is Manual, not Automatic.
        /// </summary>
        Manual = 0,
        Automatic = 1,
        SemiAutomatic = 2
    }
    /// <summary>
    /// An ARGB colour, a system colour (a <see cref="KnownColor"/> whose ARGB value is looked up
    /// when asked for) or the empty colour. default(Color) is the empty colour.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        /// <summary>
        /// Only the names tie these members to System.Drawing.KnownColor. GetArgb parses the name,
        /// so each member must match a member there exactly or Enum.Parse throws. Never convert by
        /// casting the number.
        /// </summary>
        internal enum KnownColor
        {
            ActiveCaption,
            ActiveCaptionText,
            ButtonFace,
            ButtonHighlight,
            ButtonShadow,
            ControlLight,
            ControlText,
            GrayText,
            Highlight,
            HighlightText,
            InactiveCaption,
            InactiveCaptionText,
            Info,
            InfoText,
            Menu,
            MenuText,
            ScrollBar,
            Window,
            WindowFrame,
            WindowText
        }
        /// <summary>
        /// The ARGB values of the system colours are those the runtime's System.Drawing gives
        /// for the known colour of the same name.
        /// </summary>
        internal static class KnownColors
        {
            internal static int GetArgb(KnownColor knownColor)
            {
                // This runs on every read of a system colour. A, R, G and B each call ToArgb, so
                // each one repeats the parse and lookup.
                return System.Drawing.Color.FromKnownColor(Enum.Parse<System.Drawing.KnownColor>(knownColor.ToString())).ToArgb();
            }
        }
        /// <summary>
        /// EmptyState must stay 0. default(Color) leaves the state at 0, and that must read as the
        /// empty colour.
        /// </summary>
        private const byte EmptyState = 0;
        private const byte ArgbState = 1;
        private const byte KnownState = 2;
        /// <summary>
        /// Meaningful only in ArgbState. Empty and system colours keep 0 here.
        /// </summary>
        private readonly int argb;
        private readonly KnownColor knownColor;
        private readonly byte state;
        private Color(int argb, KnownColor knownColor, byte state)
        {
            this.argb = argb;
            this.knownColor = knownColor;
            this.state = state;
        }
        public static Color FromArgb(int argb)
        {
            // The known colour is left at its default, so two colours made from the same ARGB
            // value are equal field by field.
            return new Color(argb, default(KnownColor), ArgbState);
        }
        public static Color FromArgb(int alpha, Color baseColor)
        {
            // Alpha replaces the top byte and the base keeps its low 24 bits, so alpha 128 over
            // 0xFF102030 gives 0x80102030. A system base is read at its current value, so the
            // result is a plain ARGB colour. An empty base counts as 0, which gives black. Alpha
            // must be 0 to 255, since the shift drops higher bits and 256 becomes 0.
            return FromArgb((alpha << 24) | (baseColor.ToArgb() & 0xFFFFFF));
        }
        public static Color FromArgb(int red, int green, int blue)
        {
            // Alpha is always 255. The channels are ORed in without masking, so each must be 0 to
            // 255. Red 255, green 128, blue 0 gives 0xFFFF8000, while a blue of 256 would set the
            // lowest bit of green.
            return FromArgb(unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue);
        }
        internal static Color FromKnownColor(KnownColor knownColor)
        {
            // The ARGB field stays 0, and the value is looked up by name each time it is read.
            return new Color(0, knownColor, KnownState);
        }
        /// <summary>
        /// Each byte cast keeps the low 8 bits of its shift, so a negative ARGB value such as
        /// 0xFF000000 still gives A as 255. The empty colour reads as 0 on all four channels.
        /// </summary>
        public byte A => (byte)(ToArgb() >> 24);
        public byte R => (byte)(ToArgb() >> 16);
        public byte G => (byte)(ToArgb() >> 8);
        public byte B => (byte)ToArgb();
        public bool IsEmpty => state == EmptyState;
        /// <summary>
        /// True for the empty colour and for any colour whose alpha is 0.
        /// </summary>
        public bool IsEmptyOrTransparent => IsEmpty || A == 0;
        /// <summary>
        /// Stays true whatever the colour's current value. Such a colour never equals one made by
        /// FromArgb.
        /// </summary>
        public bool IsSystemColor => state == KnownState;
        internal KnownColor KnownColorValue => knownColor;
        public int ToArgb()
        {
            // For the empty colour this returns the stored 0, the same as transparent black, so
            // only IsEmpty tells the two apart.
            return state == KnownState ? KnownColors.GetArgb(knownColor) : argb;
        }
        public bool Equals(Color other)
        {
            // Equality compares the kind as well as the value. A system colour never equals an
            // ARGB colour with the same current value, and the empty colour never equals
            // FromArgb(0), though both give ToArgb 0.
            return state == other.state && argb == other.argb && knownColor == other.knownColor;
        }
        public override bool Equals(object obj)
        {
            return obj is Color other && Equals(other);
        }
        public override int GetHashCode()
        {
            // Each kind hashes the field that Equals relies on, so equal colours hash alike. A
            // system colour hashes by its enum number, not by its ARGB value.
            return state == KnownState ? (int)knownColor : argb;
        }
        public static bool operator ==(Color left, Color right)
        {
            return left.Equals(right);
        }
        public static bool operator !=(Color left, Color right)
        {
            return !left.Equals(right);
        }
    }
    public static class Colors
    {
        /// <summary>
        /// Each access builds a fresh ARGB colour. Aqua and Cyan have the same value, as do Fuchsia
        /// and Magenta, so Equals treats each pair as one colour.
        /// </summary>
        public static Color Aqua => Color.FromArgb(unchecked((int)0xFF00FFFF));
        public static Color Black => Color.FromArgb(unchecked((int)0xFF000000));
        public static Color Blue => Color.FromArgb(unchecked((int)0xFF0000FF));
        public static Color Cyan => Color.FromArgb(unchecked((int)0xFF00FFFF));
        /// <summary>
        /// This is the empty colour, not a transparent one. Under Equals it differs from both
        /// Transparent and FromArgb(0).
        /// </summary>
        public static Color Empty => default(Color);
        public static Color Fuchsia => Color.FromArgb(unchecked((int)0xFFFF00FF));
        public static Color Gray => Color.FromArgb(unchecked((int)0xFF808080));
        public static Color Green => Color.FromArgb(unchecked((int)0xFF008000));
        public static Color Lime => Color.FromArgb(unchecked((int)0xFF00FF00));
        public static Color Magenta => Color.FromArgb(unchecked((int)0xFFFF00FF));
        public static Color Maroon => Color.FromArgb(unchecked((int)0xFF800000));
        public static Color Navy => Color.FromArgb(unchecked((int)0xFF000080));
        public static Color Olive => Color.FromArgb(unchecked((int)0xFF808000));
        public static Color Purple => Color.FromArgb(unchecked((int)0xFF800080));
        public static Color Red => Color.FromArgb(unchecked((int)0xFFFF0000));
        public static Color Silver => Color.FromArgb(unchecked((int)0xFFC0C0C0));
        public static Color Teal => Color.FromArgb(unchecked((int)0xFF008080));
        /// <summary>
        /// White with alpha 0.
        /// </summary>
        public static Color Transparent => Color.FromArgb(0x00FFFFFF);
        public static Color White => Color.FromArgb(unchecked((int)0xFFFFFFFF));
        public static Color Yellow => Color.FromArgb(unchecked((int)0xFFFFFF00));
    }
    public enum ConditionValueTypes
    {
        /// <summary>
        /// None is -1, so default(ConditionValueTypes) is Number, not None.
        /// </summary>
        None = -1,
        Number = 0,
        LowestValue = 1,
        HighestValue = 2,
        Percent = 3,
        Formula = 4,
        Percentile = 5,
        AutomaticMin = 6,
        AutomaticMax = 7
    }
    /// <summary>
    /// The members are declared out of numeric order. None is 0 and therefore the default.
    /// </summary>
    public enum ContainsOperator
    {
        BeginsWith = 3,
        Contains = 1,
        DoesNotContain = 2,
        EndsWith = 4,
        None = 0
    }
    public enum DataBarAxisPosition
    {
        Automatic = 0,
        Midpoint = 1,
        /// <summary>
        /// None is 2, not 0, so default(DataBarAxisPosition) is Automatic.
        /// </summary>
        None = 2
    }
    public enum DataBarBorderType
    {
        None = 0,
        Solid = 1
    }
    public enum DataBarFillType
    {
        Solid = 0,
        Gradient = 1
    }
    public enum DataBarNegativeColorType
    {
        Color = 0,
        SameAsPositive = 1
    }
    public enum DataSeriesDate
    {
        Day = 0,
        Month = 1,
        Weekday = 2,
        Year = 3
    }
    public enum DataSeriesType
    {
        AutoFill = 0,
        Chronological = 1,
        DataSeriesLinear = 2,
        Growth = 3
    }
    public enum DeleteShiftDirection
    {
        Left = 0,
        Up = 1
    }
    public enum DisplayDrawingObjects
    {
        /// <summary>
        /// Hide is 2 and Placeholders is 1, even though Hide is declared first.
        /// </summary>
        DisplayShapes = 0,
        Hide = 2,
        Placeholders = 1
    }
    public enum DupeUnique
    {
        Unique = 0,
        Duplicate = 1
    }
    /// <summary>
    /// Values are grouped by period kind, not by name: 1 to 16 are relative periods, 17 to 32 are
    /// quarters and months, and 33 and 34 are the averages. The alphabetical order here hides that
    /// grouping.
    /// </summary>
    public enum DynamicFilterCriteria
    {
        AboveAverage = 33,
        AllDatesInPeriodApril = 24,
        AllDatesInPeriodAugust = 28,
        AllDatesInPeriodDecember = 32,
        AllDatesInPeriodFebruary = 22,
        /// <summary>
        /// Month n is 20 + n: January is 21, June 26, December 32. Quarter q is 16 + q, so Quarter1
        /// is 17.
        /// </summary>
        AllDatesInPeriodJanuary = 21,
        AllDatesInPeriodJuly = 27,
        AllDatesInPeriodJune = 26,
        AllDatesInPeriodMarch = 23,
        AllDatesInPeriodMay = 25,
        AllDatesInPeriodNovember = 31,
        AllDatesInPeriodOctober = 30,
        AllDatesInPeriodQuarter1 = 17,
        AllDatesInPeriodQuarter2 = 18,
        AllDatesInPeriodQuarter3 = 19,
        AllDatesInPeriodQuarter4 = 20,
        AllDatesInPeriodSeptember = 29,
        BelowAverage = 34,
        LastMonth = 8,
        LastQuarter = 11,
        LastWeek = 5,
        LastYear = 14,
        NextMonth = 9,
        NextQuarter = 12,
        NextWeek = 6,
        NextYear = 15,
        ThisMonth = 7,
        ThisQuarter = 10,
        /// <summary>
        /// Within each unit the relative periods run this, last, next. Days are 1 to 3 (Today,
        /// Yesterday, Tomorrow), weeks 4 to 6, months 7 to 9, quarters 10 to 12 and years 13 to 15.
        /// YearToDate is 16.
        /// </summary>
        ThisWeek = 4,
        ThisYear = 13,
        Today = 1,
        Tomorrow = 3,
        YearToDate = 16,
        Yesterday = 2
    }
    public enum EnableSelection
    {
        NoRestrictions = 0,
        UnlockedCells = 1,
        NoSelection = 2
    }
    /// <summary>
    /// The workbook set raises EndCalculate with one of two shared instances: BackgroundThread when
    /// the background calculation ran, OtherThread otherwise.
    /// </summary>
    public class EndCalculateEventArgs : EventArgs
    {
        internal static readonly EndCalculateEventArgs BackgroundThread = new EndCalculateEventArgs();
        internal static readonly EndCalculateEventArgs OtherThread = new EndCalculateEventArgs();
        private EndCalculateEventArgs()
        {
        }
    }
    public delegate void EndCalculateEventHandler(object sender, EndCalculateEventArgs e);
    /// <summary>
    /// Value 1 is unused. XLS97 shares 0 with Excel8, so Excel8.ToString() may yield either name.
    /// </summary>
    public enum FileFormat
    {
        Excel8 = 0,
        OpenXMLWorkbook = 2,
        [Obsolete("Use FileFormat.Excel8")]
        XLS97 = 0,
        CSV = 3,
        UnicodeText = 4,
        OpenXMLWorkbookMacroEnabled = 5
    }
    public enum FindLookIn
    {
        Formulas = 0,
        Values = 1
    }
    /// <summary>
    /// The values pair related operators: Between and NotBetween are 1 and 2, Equal and NotEqual
    /// are 3 and 4, Greater and Less are 5 and 6, and GreaterEqual and LessEqual are 7 and 8.
    /// </summary>
    public enum FormatConditionOperator
    {
        None = 0,
        /// <summary>
        /// Each operator here is one more than the ValidationOperator of the same name: Equal is 3
        /// here and 2 there. A cast between the two enums therefore picks the wrong operator.
        /// </summary>
        Between = 1,
        Equal = 3,
        Greater = 5,
        GreaterEqual = 7,
        Less = 6,
        LessEqual = 8,
        NotBetween = 2,
        NotEqual = 4
    }
    /// <summary>
    /// The numbering has gaps (7, 14 and 15 are absent), so casting an arbitrary int may give an
    /// unnamed value.
    /// </summary>
    public enum FormatConditionType
    {
        None = 0,
        AboveAverageCondition = 12,
        BlanksCondition = 10,
        CellValue = 1,
        ColorScale = 3,
        Databar = 4,
        ErrorsCondition = 16,
        Expression = 2,
        IconSets = 6,
        NoBlanksCondition = 13,
        NoErrorsCondition = 17,
        TextString = 9,
        TimePeriod = 11,
        Top10 = 5,
        UniqueValues = 8
    }
    public enum HAlign
    {
        /// <summary>
        /// General is 0 and therefore the default.
        /// </summary>
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterAcrossSelection = 6,
        Distributed = 7
    }
    public interface IAboveAverage
    {
        AboveBelow AboveBelow { get; set; }
        int NumStdDev { get; set; }
    }
    public interface IAreas : IEnumerable
    {
        int Count { get; }
        IWorkbookSet WorkbookSet { get; }
        IRange this[int index] { get; }
    }
    public interface IAutoFilter
    {
        IFilters Filters { get; }
        IRange Range { get; }
        void ApplyFilter();
        void ShowAllData();
    }
    public interface IBorder
    {
        Color Color { get; set; }
        bool ColorDefined { get; }
        int ColorIndex { get; set; }
        LineStyle LineStyle { get; set; }
        bool LineStyleDefined { get; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        BorderWeight Weight { get; set; }
        bool WeightDefined { get; }
        IWorkbookSet WorkbookSet { get; }
    }
    public interface IBorders
    {
        IWorkbookSet WorkbookSet { get; }
        Color Color { get; set; }
        bool ColorDefined { get; }
        int ColorIndex { get; set; }
        int Count { get; }
        LineStyle LineStyle { get; set; }
        bool LineStyleDefined { get; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        BorderWeight Weight { get; set; }
        bool WeightDefined { get; }
        IBorder this[BordersIndex index] { get; }
    }
    public interface IBuiltinDocumentProperties : IDocumentProperties
    {
        string Title { get; set; }
        string Subject { get; set; }
        string Author { get; set; }
        string Keywords { get; set; }
        string Comments { get; set; }
        string LastAuthor { get; set; }
        /// <summary>
        /// These properties are nullable, so null represents a property that is absent, distinct
        /// from 0 or a default date.
        /// </summary>
        int? RevisionNumber { get; set; }
        DateTime? LastPrintDate { get; set; }
        DateTime? CreationDate { get; set; }
        DateTime? LastSaveTime { get; set; }
        string Category { get; set; }
        string ContentStatus { get; set; }
        string Language { get; set; }
        string DocumentVersion { get; set; }
        void InitializeDefaults();
    }
    public interface ICharacters
    {
        int Count { get; }
        IFont Font { get; }
        string Text { get; set; }
        IWorkbookSet WorkbookSet { get; }
        void Delete();
        void Insert(string text);
    }
    public interface IChartSheet : ISheet, IPrintable, IFactoryChild
    {
        IChart Chart { get; }
        bool ProtectContents { get; set; }
        bool ProtectDrawingObjects { get; set; }
        bool ProtectionMode { get; set; }
        IChartSheetWindowInfo WindowInfo { get; }
        IChartSheetWindowInfos WindowInfos { get; }
        /// <summary>
        /// All parameters are optional. Calling Protect() with no password protects both drawing
        /// objects and contents, with userInterfaceOnly set to false.
        /// </summary>
        void Protect(string password = null, bool protectDrawingObjects = true, bool protectContents = true, bool userInterfaceOnly = false);
        void Unprotect(string password = null);
    }
    public interface IChartSheetWindowInfo
    {
        IChartSheet ChartSheet { get; }
        int Index { get; }
        IShapeRange ShapeSelection { get; set; }
        int Zoom { get; set; }
        bool ZoomToFit { get; set; }
        void SetSelection(IShapeRange selection, bool replace);
    }
    public interface IChartSheetWindowInfos
    {
        IChartSheetWindowInfo this[int index] { get; }
        IChartSheet ChartSheet { get; }
        int Count { get; }
    }
    public interface IChartSheets : IEnumerable
    {
        int Count { get; }
        IWorkbookSet WorkbookSet { get; }
        IChartSheet Add();
        IChartSheet AddAfter(ISheet sheet);
        IChartSheet AddBefore(ISheet sheet);
        bool Contains(IChartSheet chartSheet);
    }
    public interface IColorScale
    {
        IColorScaleCriteria ColorScaleCriteria { get; }
        string Formula { get; set; }
    }
    public interface IColorScaleCriteria
    {
        IColorScaleCriterion this[int index] { get; }
        int Count { get; }
    }
    public interface IColorScaleCriterion
    {
        IFormatColor FormatColor { get; }
        int Index { get; }
        ConditionValueTypes Type { get; set; }
        object Value { get; set; }
    }
    public interface IColorStop
    {
        Color Color { get; set; }
        double Position { get; set; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        void Delete();
    }
    public interface IColorStops
    {
        IColorStop this[int index] { get; }
        int Count { get; }
        IColorStop Add(double position);
        void Clear();
    }
    public interface IColors
    {
        int Count { get; }
    }
    public interface IComment
    {
        string Author { get; set; }
        IShape Shape { get; }
        bool Visible { get; set; }
    }
    public interface IComments
    {
        IComment this[int index] { get; }
        int Count { get; }
        ISheet Sheet { get; }
    }
    public interface IConditionValue
    {
        ConditionValueTypes Type { get; }
        object Value { get; }
        void Modify(ConditionValueTypes newType, object newValue);
    }
    public interface IDataBarBorder
    {
        IFormatColor Color { get; }
        DataBarBorderType Type { get; set; }
    }
    public interface IDatabar
    {
        IFormatColor AxisColor { get; }
        DataBarAxisPosition AxisPosition { get; set; }
        IDataBarBorder BarBorder { get; }
        IFormatColor BarColor { get; }
        DataBarFillType BarFillType { get; set; }
        string Formula { get; set; }
        IConditionValue MaxPoint { get; }
        IConditionValue MinPoint { get; }
        INegativeBarFormat NegativeBarFormat { get; }
        int PercentMax { get; set; }
        int PercentMin { get; set; }
        bool ShowValue { get; set; }
    }
    public interface IDialogSheet : ISheet, IPrintable
    {
    }
    public interface IDocumentProperties
    {
        int Count { get; }
        IWorkbook Parent { get; }
        IDocumentProperty this[int index] { get; }
        IDocumentProperty this[string name] { get; }
        IDocumentProperty Add(string name, object value);
        void Clear();
    }
    public interface IDocumentProperty
    {
        string Name { get; set; }
        IDocumentProperties Parent { get; }
        object Value { get; set; }
        void Delete();
    }
    public interface IFactory
    {
    }
    /// <summary>
    /// SheetBase answers this with its worksheet's factory.
    /// </summary>
    public interface IFactoryChild
    {
        IFactory Factory { get; }
    }
    public interface IFilter
    {
        object Criteria1 { get; }
        object Criteria2 { get; }
        bool On { get; }
        AutoFilterOperator Operator { get; }
    }
    public interface IFilters
    {
        IFilter this[int index] { get; }
    }
    public interface IFont
    {
        bool Bold { get; set; }
        bool BoldDefined { get; }
        Color Color { get; set; }
        bool ColorDefined { get; }
        int ColorIndex { get; set; }
        bool Italic { get; set; }
        bool ItalicDefined { get; }
        string Name { get; set; }
        bool NameDefined { get; }
        bool OutlineFont { get; set; }
        bool OutlineFontDefined { get; }
        bool Shadow { get; set; }
        bool ShadowDefined { get; }
        double Size { get; set; }
        bool SizeDefined { get; }
        bool Strikethrough { get; set; }
        bool StrikethroughDefined { get; }
        bool Subscript { get; set; }
        bool SubscriptDefined { get; }
        bool Superscript { get; set; }
        bool SuperscriptDefined { get; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        UnderlineStyle Underline { get; set; }
        bool UnderlineDefined { get; }
        IWorkbookSet WorkbookSet { get; }
    }
    public interface IFormatColor
    {
        Color Color { get; set; }
        int ColorIndex { get; set; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
    }
    public interface IFormatCondition
    {
        IAboveAverage AboveAverage { get; }
        IRange AppliesTo { get; }
        IBorders Borders { get; }
        IColorScale ColorScale { get; }
        IDatabar Databar { get; }
        TimePeriods DateOperator { get; }
        IFont Font { get; }
        string Formula1 { get; }
        string Formula2 { get; }
        IIconSetCondition IconSetCondition { get; }
        IInterior Interior { get; }
        string NumberFormat { get; set; }
        FormatConditionOperator Operator { get; }
        bool StopIfTrue { get; set; }
        string Text { get; }
        ContainsOperator TextOperator { get; }
        ITop10 Top10 { get; }
        FormatConditionType Type { get; }
        IUniqueValues UniqueValues { get; }
        void Delete();
        void Modify(FormatConditionType type);
        void Modify(FormatConditionType type, TimePeriods periodOperator);
        void Modify(FormatConditionType type, ContainsOperator textOperator, string comparisonText);
        void Modify(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2);
        void ModifyAppliesToRange(IRange range);
    }
    public interface IFormatConditions
    {
        int Count { get; }
        IFormatCondition this[int index] { get; }
        IFormatCondition Add(FormatConditionType type);
        IFormatCondition Add(FormatConditionType type, TimePeriods periodOperator);
        IFormatCondition Add(FormatConditionType type, ContainsOperator textOperator, string comparisonText);
        IFormatCondition Add(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2);
        IFormatCondition AddAboveAverage();
        IFormatCondition AddColorScale(int colorScaleType);
        IFormatCondition AddDatabar();
        IFormatCondition AddIconSetCondition();
        IFormatCondition AddTop10();
        IFormatCondition AddUniqueValues();
        void Delete();
    }
    public interface IGradient
    {
        IColorStops ColorStops { get; }
    }
    public interface IHPageBreak
    {
        PageBreakExtent Extent { get; }
        IRange Location { get; set; }
        void Delete();
    }
    public interface IHPageBreaks
    {
        int Count { get; }
        IHPageBreak this[int index] { get; }
        IHPageBreak Add(IRange range);
    }
    public interface IHyperlink
    {
    }
    public interface IHyperlinks
    {
        int Count { get; }
        IHyperlink this[int index] { get; }
        IHyperlink Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay);
        void Delete();
    }
    public interface IIcon
    {
        int Index { get; }
    }
    public interface IIconCriteria
    {
        int Count { get; }
        IIconCriterion this[int index] { get; }
    }
    public interface IIconCriterion
    {
        Icon Icon { get; set; }
        int Index { get; }
        /// <summary>
        /// Uses FormatConditionOperator, not ValidationOperator, and the two number the same
        /// operator differently.
        /// </summary>
        FormatConditionOperator Operator { get; set; }
        ConditionValueTypes Type { get; set; }
        object Value { get; set; }
    }
    public interface IIconSet
    {
        int Count { get; }
        IconSet ID { get; }
        IIcon this[int index] { get; }
    }
    public interface IIconSetCondition
    {
        string Formula { get; set; }
        IIconCriteria IconCriteria { get; }
        IIconSet IconSet { get; set; }
        bool ReverseOrder { get; set; }
        bool ShowIconOnly { get; set; }
    }
    public interface IIconSets
    {
        int Count { get; }
        IIconSet this[IconSet iconSet] { get; }
    }
    public interface IInterior
    {
        Color Color { get; set; }
        bool ColorDefined { get; }
        int ColorIndex { get; set; }
        IGradient Gradient { get; }
        bool GradientDefined { get; }
        Pattern Pattern { get; set; }
        Color PatternColor { get; set; }
        bool PatternColorDefined { get; }
        int PatternColorIndex { get; set; }
        bool PatternDefined { get; }
        ColorSchemeIndex PatternThemeColor { get; set; }
        double PatternTintAndShade { get; set; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
    }
    public interface ILinearGradient : IGradient
    {
        double Degree { get; set; }
    }
    public interface IModule : ISheet, IPrintable
    {
    }
    public interface IName
    {
        string Name { get; }
        IRange RefersToRange { get; }
        bool Visible { get; set; }
        void Delete();
    }
    public interface INames : IEnumerable
    {
        int Count { get; }
        IName this[int index] { get; }
        IName this[string name] { get; }
        IName Add(string name, string formula);
        IName Add(string name, string formula, ReferenceStyle referenceStyle);
        bool Contains(IName name);
    }
    public interface INegativeBarFormat
    {
        IFormatColor BorderColor { get; }
        DataBarNegativeColorType BorderColorType { get; set; }
        IFormatColor Color { get; }
        DataBarNegativeColorType ColorType { get; set; }
    }
    public interface IOutline
    {
        SummaryColumn SummaryColumn { get; set; }
        SummaryRow SummaryRow { get; set; }
        void ShowLevels(int rowLevels, int columnLevels);
    }
    public interface IPageSetup
    {
        bool BlackAndWhite { get; set; }
        double BottomMargin { get; set; }
        string CenterFooter { get; set; }
        IGraphic CenterFooterPicture { get; }
        string CenterHeader { get; set; }
        IGraphic CenterHeaderPicture { get; }
        bool CenterHorizontally { get; set; }
        bool CenterVertically { get; set; }
        bool Draft { get; set; }
        int FirstPageNumber { get; set; }
        bool FitToPages { get; set; }
        int FitToPagesTall { get; set; }
        int FitToPagesWide { get; set; }
        double FooterMargin { get; set; }
        double HeaderMargin { get; set; }
        string LeftFooter { get; set; }
        IGraphic LeftFooterPicture { get; }
        string LeftHeader { get; set; }
        IGraphic LeftHeaderPicture { get; }
        double LeftMargin { get; set; }
        Order Order { get; set; }
        PageOrientation Orientation { get; set; }
        PaperSize PaperSize { get; set; }
        string PrintArea { get; set; }
        PrintLocation PrintComments { get; set; }
        PrintErrors PrintErrors { get; set; }
        bool PrintGridlines { get; set; }
        bool PrintHeadings { get; set; }
        bool PrintNotes { get; set; }
        int PrintQuality { get; set; }
        int PrintQualityVertical { get; set; }
        string PrintTitleColumns { get; set; }
        string PrintTitleRows { get; set; }
        string RightFooter { get; set; }
        IGraphic RightFooterPicture { get; }
        string RightHeader { get; set; }
        IGraphic RightHeaderPicture { get; }
        double RightMargin { get; set; }
        double TopMargin { get; set; }
        int Zoom { get; set; }
    }
    public interface IPane
    {
        int Index { get; }
        int ScrollColumn { get; set; }
        int ScrollRow { get; set; }
        void Activate();
    }
    public interface IPanes
    {
        int Count { get; }
        IPane this[int index] { get; }
    }
    /// <summary>
    /// Has no members. Ranges and the worksheet, chart sheet, module and dialog sheet interfaces
    /// carry it as a mark.
    /// </summary>
    public interface IPrintable
    {
    }
    public interface IProtection
    {
        bool AllowDeletingColumns { get; set; }
        bool AllowDeletingRows { get; set; }
        bool AllowFiltering { get; set; }
        bool AllowFormattingCells { get; set; }
        bool AllowFormattingColumns { get; set; }
        bool AllowFormattingRows { get; set; }
        bool AllowInsertingColumns { get; set; }
        bool AllowInsertingHyperlinks { get; set; }
        bool AllowInsertingRows { get; set; }
        bool AllowSorting { get; set; }
        bool AllowUsingPivotTables { get; set; }
    }
    public interface IRange : IEnumerable, IPrintable, IFactoryChild
    {
        bool AddIndent { get; set; }
        bool AddIndentDefined { get; }
        string Address { get; }
        bool AllowEdit { get; }
        int AreaCount { get; }
        IAreas Areas { get; }
        IBorders Borders { get; }
        /// <summary>
        /// CellCount is a long and Count an int, so only CellCount can report a total above
        /// int.MaxValue.
        /// </summary>
        long CellCount { get; }
        IRange Cells { get; }
        int Column { get; }
        int ColumnCount { get; }
        IRange Columns { get; }
        double ColumnWidth { get; set; }
        bool ColumnWidthDefined { get; }
        IComment Comment { get; }
        int Count { get; }
        IRange CurrentArray { get; }
        IRange CurrentRegion { get; }
        IRange EndDown { get; }
        IRange EndLeft { get; }
        IRange EndRight { get; }
        IRange EndUp { get; }
        IRange EntireColumn { get; }
        IRange EntireMergeArea { get; }
        IRange EntireRow { get; }
        string Entry { get; }
        IFont Font { get; }
        IFormatConditions FormatConditions { get; }
        bool FormatConditionsDefined { get; }
        string Formula { get; set; }
        string FormulaArray { get; set; }
        bool FormulaHidden { get; set; }
        bool FormulaHiddenDefined { get; }
        string FormulaR1C1 { get; set; }
        bool HasArray { get; }
        bool HasArrayDefined { get; }
        bool HasFormula { get; }
        bool HasFormulaDefined { get; }
        bool HasValidation { get; }
        double Height { get; }
        bool Hidden { get; set; }
        HAlign HorizontalAlignment { get; set; }
        bool HorizontalAlignmentDefined { get; }
        IHyperlinks Hyperlinks { get; }
        int IndentLevel { get; set; }
        IInterior Interior { get; }
        bool IsDisposed { get; }
        bool IsEntireColumns { get; }
        bool IsEntireRows { get; }
        bool IsVolatileOrCircularFormula { get; }
        bool Locked { get; set; }
        bool LockedDefined { get; }
        IRange MergeArea { get; }
        bool MergeCells { get; set; }
        bool MergeCellsDefined { get; }
        IName Name { get; }
        string NumberFormat { get; set; }
        bool NumberFormatDefined { get; }
        NumberFormatType NumberFormatType { get; }
        int Orientation { get; set; }
        bool OrientationDefined { get; }
        int OutlineLevel { get; set; }
        bool OutlineLevelDefined { get; }
        /// <summary>
        /// Write-only: IRange has no getter for it.
        /// </summary>
        PageBreak PageBreak { set; }
        char PrefixCharacter { get; }
        bool PrefixCharacterDefined { get; }
        IRange Range { get; }
        int Row { get; }
        int RowCount { get; }
        double RowHeight { get; set; }
        bool RowHeightDefined { get; }
        IRange Rows { get; }
        bool ShowDetail { get; set; }
        bool ShrinkToFit { get; set; }
        bool ShrinkToFitDefined { get; }
        IStyle Style { get; set; }
        bool StyleDefined { get; }
        string Text { get; }
        IValidation Validation { get; }
        bool ValidationDefined { get; }
        object Value { get; set; }
        ValueType ValueType { get; }
        VAlign VerticalAlignment { get; set; }
        bool VerticalAlignmentDefined { get; }
        double Width { get; }
        IWorkbookSet WorkbookSet { get; }
        IWorksheet Worksheet { get; }
        bool WrapText { get; set; }
        bool WrapTextDefined { get; }
        IRange this[string reference] { get; }
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        void Activate();
        IComment AddComment(string text);
        void AutoFill(IRange destination, AutoFillType autoFillType);
        void AutoFilter();
        void AutoFilter(int field, object criteria1, AutoFilterOperator op, object criteria2, bool visibleDropDown);
        void AutoFit();
        void Clear();
        void ClearComments();
        void ClearContents();
        void ClearFormats();
        void ClearOutline();
        void Copy(IRange destination);
        void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose);
        void CopyDown();
        void CopyFromDataTable(DataTable dataTable, SetDataFlags flags);
        void CopyRight();
        void DataSeries(bool fillDown, DataSeriesType type, DataSeriesDate date, double step, double stop, bool trend);
        void Delete();
        void Delete(DeleteShiftDirection shiftDirection);
        void FillDown();
        void FillLeft();
        void FillRight();
        void FillUp();
        IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive);
        IRange FindUnlockedAndVisible(bool vertical, bool previous);
        string GetAddress(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo);
        IRange GetArea(int index);
        ICharacters GetCharacters(int start, int length);
        DataSet GetDataSet(GetDataFlags flags);
        DataTable GetDataTable(GetDataFlags flags);
        bool GoalSeek(double goal, IRange changingCell);
        void Group();
        void Insert();
        void Insert(InsertShiftDirection shiftDirection);
        IRange Intersect(IRange range2);
        void Merge();
        IRange Offset(int rowOffset, int columnOffset);
        int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive);
        void SaveAs(string filename, FileFormat fileFormat);
        byte[] SaveToMemory(FileFormat fileFormat);
        void SaveToStream(Stream stream, FileFormat fileFormat);
        void Select();
        void Sort(SortOrientation orientation, bool caseSensitive, params SortKey[] keys);
        IRange Subtract(IRange range2);
        void Table(IRange rowInput, IRange columnInput);
        void Ungroup();
        IRange Union(IRange range2);
        void UnMerge();
    }
    public interface IRectangularGradient : IGradient
    {
        double RectangleBottom { get; set; }
        double RectangleLeft { get; set; }
        double RectangleRight { get; set; }
        double RectangleTop { get; set; }
    }
    /// <summary>
    /// SheetBase implements every member of this interface explicitly by forwarding, so a member
    /// added here must also be added there.
    /// </summary>
    public interface ISheet : IFactoryChild
    {
        int Index { get; }
        bool IsDisposed { get; }
        string Name { get; set; }
        ITab Tab { get; }
        SheetType Type { get; }
        SheetVisibility Visible { get; set; }
        IWorkbook Workbook { get; }
        IWorkbookSet WorkbookSet { get; }
        ISheet CopyAfter(ISheet sheet);
        ISheet CopyBefore(ISheet sheet);
        void Delete();
        IRange EvaluateRange(string formula);
        IRange[] EvaluateRanges(string formula);
        object EvaluateValue(string formula);
        object[] EvaluateValues(string formula);
        ISheet MoveAfter(ISheet sheet);
        ISheet MoveBefore(ISheet sheet);
        void Select();
    }
    public interface ISheets : IEnumerable
    {
        int Count { get; }
        ISheet this[int index] { get; }
    }
    public interface IStyle
    {
    }
    public interface ITab
    {
        Color Color { get; set; }
        int ColorIndex { get; set; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
    }
    public interface ITop10
    {
        bool Percent { get; set; }
        int Rank { get; set; }
        TopBottom TopBottom { get; set; }
    }
    public interface IUniqueValues
    {
        DupeUnique DupeUnique { get; set; }
    }
    public interface IVPageBreak
    {
        PageBreakExtent Extent { get; }
        IRange Location { get; set; }
        void Delete();
    }
    public interface IVPageBreaks
    {
        int Count { get; }
        IVPageBreak this[int index] { get; }
        IVPageBreak Add(IRange range);
    }
    public interface IValidation
    {
        ValidationAlertStyle AlertStyle { get; }
        string ErrorMessage { get; set; }
        string ErrorTitle { get; set; }
        string Formula1 { get; }
        string Formula2 { get; }
        bool IgnoreBlank { get; set; }
        bool InCellDropdown { get; set; }
        string InputMessage { get; set; }
        string InputTitle { get; set; }
        /// <summary>
        /// A ValidationOperator, which is one below the FormatConditionOperator of the same name.
        /// </summary>
        ValidationOperator Operator { get; }
        bool ShowError { get; set; }
        bool ShowInputMessage { get; set; }
        ValidationType Type { get; }
        bool Value { get; }
        void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2);
        void Delete();
        void Modify(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2);
    }
    public interface IWorkbook : IFactoryChild
    {
        IChartSheets ChartSheets { get; }
        string FullName { get; }
        IIconSets IconSets { get; }
        ISheets Sheets { get; }
        IWorkbookSet WorkbookSet { get; }
        IWorksheets Worksheets { get; }
        void SaveAs(string filename, FileFormat fileFormat);
        byte[] SaveToMemory(FileFormat fileFormat);
        void SaveToStream(Stream stream, FileFormat fileFormat);
    }
    public interface IWorkbookSet : IFactoryChild
    {
        string AltStartupPath { get; set; }
        bool BackgroundCalculation { get; set; }
        bool CalculateBeforeSave { get; set; }
        Calculation Calculation { get; set; }
        bool CalculationOnDemand { get; set; }
        CultureInfo Culture { get; }
        IList CustomLists { get; set; }
        string DefaultFontName { get; set; }
        double DefaultFontSize { get; set; }
        bool EnableWebService { get; set; }
        string Experimental { set; }
        bool HasLock { get; }
        bool IsDisposed { get; }
        bool IsTrial { get; }
        bool Iteration { get; set; }
        string LibraryPath { get; set; }
        double MaxChange { get; set; }
        int MaxColumns { get; }
        int MaxIterations { get; set; }
        int MaxLicensedColumns { get; }
        int MaxLicensedRows { get; }
        int MaxRecursions { get; set; }
        int MaxRows { get; }
        int MaxWorksheets { get; }
        bool NeverRecalc { get; set; }
        bool ReadObjects { get; set; }
        bool ReadVBA { get; set; }
        ReferenceStyle ReferenceStyle { get; set; }
        int SheetsInNewWorkbook { get; set; }
        string StartupPath { get; set; }
        string UserName { get; set; }
        IWorkbooks Workbooks { get; }
        event EndCalculateEventHandler EndCalculate;
        void Add(Function customFunction);
        void BeginUpdate();
        void Calculate();
        void CalculateFull();
        void CalculateFullRebuild();
        void EndUpdate();
        void GC();
        string GetAddress(int row, int column);
        /// <summary>
        /// The four absolute flags and forceRange are positional bools, with the absolute flags in
        /// the order row1, column1, row2, column2. A swapped pair still compiles.
        /// </summary>
        string GetAddress(int row1, int column1, int row2, int column2, int baseRow, int baseColumn, bool rowAbsolute1, bool columnAbsolute1, bool rowAbsolute2, bool columnAbsolute2, bool forceRange, ReferenceStyle referenceStyle);
        void GetLock();
        void ReleaseLock();
        void Remove(Function customFunction);
        void RewindLock(int rewindCount);
        void RunCalculation();
        int UnwindLock();
        void WithLock(Action action);
        TResult WithLock<TResult>(Func<TResult> func);
    }
    public interface IWorkbookWindowInfo
    {
        ISheet ActiveSheet { get; set; }
        int Index { get; }
    }
    public interface IWorkbooks
    {
        int Count { get; }
        IWorkbookSet WorkbookSet { get; }
        IWorkbook this[int index] { get; }
        IWorkbook this[string name] { get; }
        IWorkbook Add();
        void Close();
        bool Contains(IWorkbook workbook);
        IWorkbook Open(string filename);
        IWorkbook Open(string filename, string password);
        IWorkbook OpenFromMemory(byte[] data);
        IWorkbook OpenFromMemory(byte[] data, string password);
        IWorkbook OpenFromStream(Stream stream);
        IWorkbook OpenFromStream(Stream stream, string password);
    }
    public interface IWorksheet : ISheet, IPrintable, IFactoryChild
    {
        IAutoFilter AutoFilter { get; }
        bool AutoFilterMode { get; set; }
        IRange Cells { get; }
        IComments Comments { get; }
        bool DisplayAutomaticPageBreaks { get; set; }
        EnableSelection EnableSelection { get; set; }
        IHPageBreaks HPageBreaks { get; }
        IHyperlinks Hyperlinks { get; }
        INames Names { get; }
        IOutline Outline { get; }
        IPageSetup PageSetup { get; }
        bool ProtectContents { get; set; }
        bool ProtectDrawingObjects { get; set; }
        IProtection Protection { get; }
        bool ProtectionMode { get; set; }
        bool ProtectScenarios { get; set; }
        IRange Range { get; }
        IShapes Shapes { get; }
        double StandardWidth { get; set; }
        bool TransitionExpEval { get; set; }
        bool TransitionFormEntry { get; set; }
        IRange UsedRange { get; }
        IVPageBreaks VPageBreaks { get; }
        IWorksheetWindowInfo WindowInfo { get; }
        IWorksheetWindowInfos WindowInfos { get; }
        void Protect(string password);
        /// <summary>
        /// Sixteen positional bools follow the password. A swapped pair still compiles, so named
        /// arguments keep calls readable and correct.
        /// </summary>
        void Protect(string password, bool protectDrawingObjects, bool protectContents, bool protectScenarios, bool userInterfaceOnly, bool allowFormattingCells, bool allowFormattingColumns, bool allowFormattingRows, bool allowInsertingColumns, bool allowInsertingRows, bool allowInsertingHyperlinks, bool allowDeletingColumns, bool allowDeletingRows, bool allowSorting, bool allowFiltering, bool allowUsingPivotTables);
        void SaveAs(string filename, FileFormat fileFormat);
        byte[] SaveToMemory(FileFormat fileFormat);
        void SaveToStream(Stream stream, FileFormat fileFormat);
        void Unprotect(string password);
    }
    public interface IWorksheetWindowInfo
    {
        IRange ActiveCell { get; }
        int ActiveCellAreaIndex { get; }
        IPane ActivePane { get; }
        bool DisplayFormulas { get; set; }
        bool DisplayGridlines { get; set; }
        bool DisplayHeadings { get; set; }
        bool DisplayOutline { get; set; }
        bool DisplayRightToLeft { get; }
        bool DisplayZeros { get; set; }
        bool FreezePanes { get; set; }
        Color GridlineColor { get; set; }
        int GridlineColorIndex { get; set; }
        int Index { get; }
        IPanes Panes { get; }
        IRange RangeSelection { get; set; }
        int ScrollColumn { get; set; }
        int ScrollRow { get; set; }
        IShapeRange ShapeSelection { get; set; }
        int SplitColumns { get; set; }
        double SplitHorizontal { get; set; }
        int SplitRows { get; set; }
        double SplitVertical { get; set; }
        WindowView View { get; set; }
        IWorksheet Worksheet { get; }
        int Zoom { get; set; }
        double ColumnToPoints(double column);
        double PointsToColumn(double x);
        double PointsToRow(double y);
        double RowToPoints(double row);
        void SetSelection(IShapeRange selection, bool replace);
        void SetSelection(IRange selection, IRange activeCell, int activeCellAreaIndex);
    }
    public interface IWorksheetWindowInfos
    {
        int Count { get; }
        IWorksheet Worksheet { get; }
        IWorksheetWindowInfo this[int index] { get; }
    }
    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
        IWorksheet AddAfter(ISheet sheet);
    }
    /// <summary>
    /// Values 1 to 52 are declared in the order of the icon sets' table; NoCellIcon is 0.
    /// </summary>
    public enum Icon
    {
        NoCellIcon = 0,
        /// <summary>
        /// Several groups run red, yellow, green: arrows 1 to 3, flags 7 to 9, circles 10 to 12,
        /// traffic lights 13 to 15, and symbols 18 to 20 and 21 to 23.
        /// </summary>
        RedDownArrow = 1,
        YellowSideArrow = 2,
        GreenUpArrow = 3,
        GrayDownArrow = 4,
        GraySideArrow = 5,
        GrayUpArrow = 6,
        RedFlag = 7,
        YellowFlag = 8,
        GreenFlag = 9,
        RedCircleWithBorder = 10,
        YellowCircle = 11,
        GreenCircle = 12,
        RedTrafficLight = 13,
        YellowTrafficLight = 14,
        GreenTrafficLight = 15,
        RedDiamond = 16,
        YellowTriangle = 17,
        RedCrossSymbol = 18,
        YellowExclamationSymbol = 19,
        GreenCheckSymbol = 20,
        RedCross = 21,
        YellowExclamation = 22,
        GreenCheck = 23,
        YellowDownInclineArrow = 24,
        YellowUpInclineArrow = 25,
        GrayDownInclineArrow = 26,
        GrayUpInclineArrow = 27,
        BlackCircle = 28,
        GrayCircle = 29,
        PinkCircle = 30,
        RedCircle = 31,
        OneBar = 32,
        TwoBars = 33,
        ThreeBars = 34,
        FourBars = 35,
        BlackCircleWithBorder = 36,
        ZeroBars = 37,
        WhiteCircleAllWhiteQuarters = 38,
        CircleWithThreeWhiteQuarters = 39,
        CircleWithTwoWhiteQuarters = 40,
        CircleWithOneWhiteQuarter = 41,
        SilverStar = 42,
        HalfGoldStar = 43,
        GoldStar = 44,
        RedDownTriangle = 45,
        YellowDash = 46,
        GreenUpTriangle = 47,
        ZeroFilledBoxes = 48,
        OneFilledBox = 49,
        TwoFilledBoxes = 50,
        ThreeFilledBoxes = 51,
        FourFilledBoxes = 52
    }
    /// <summary>
    /// Each value indexes the icon sets' table, whose entry 0 holds only NoCellIcon: Custom is 0
    /// and the built-in sets are 1 to 20.
    /// </summary>
    public enum IconSet
    {
        Custom = 0,
        /// <summary>
        /// The leading word gives the number of icons. The Three sets are 1 to 8 and 18 to 20, the
        /// Four sets 9 to 13, and the Five sets 14 to 17.
        /// </summary>
        ThreeArrows = 1,
        ThreeArrowsGray = 2,
        ThreeFlags = 3,
        ThreeTrafficLights1 = 4,
        ThreeTrafficLights2 = 5,
        ThreeSigns = 6,
        ThreeSymbols = 7,
        ThreeSymbols2 = 8,
        FourArrows = 9,
        FourArrowsGray = 10,
        FourRedToBlack = 11,
        FourCRV = 12,
        FourTrafficLights = 13,
        FiveArrows = 14,
        FiveArrowsGray = 15,
        FiveCRV = 16,
        FiveQuarters = 17,
        ThreeStars = 18,
        ThreeTriangles = 19,
        FiveBoxes = 20
    }
    /// <summary>
    /// An undone delete inserts back where it deleted: DeleteShiftDirection.Left (0) is undone by
    /// Right (0), Up by Down.
    /// </summary>
    public enum InsertShiftDirection
    {
        Right = 0,
        Down = 1
    }
    /// <summary>
    /// The line styles of cell borders, numbered as the border tables hold them (None is 0).
    /// </summary>
    public enum LineStyle
    {
        None = 0,
        DashDotDot = 1,
        DashDot = 2,
        Dot = 3,
        Dash = 4,
        SlantDashDot = 5,
        Continuous = 6,
        Double = 7
    }
    public enum LookAt
    {
        Part = 0,
        Whole = 1
    }
    public enum NumberFormatType
    {
        /// <summary>
        /// None is 0 and the default, distinct from General at 1.
        /// </summary>
        None = 0,
        General = 1,
        Number = 2,
        Currency = 3,
        Date = 4,
        Time = 5,
        DateTime = 6,
        Percent = 7,
        Fraction = 8,
        Scientific = 9,
        Text = 10
    }
    /// <summary>
    /// DownThenOver is 0, the page setup's default that the xls writer compares with 0.
    /// </summary>
    public enum Order
    {
        DownThenOver = 0,
        OverThenDown = 1
    }
    public enum PageBreak
    {
        None = 0,
        Manual = 1
    }
    public enum PageBreakExtent
    {
        Full = 0,
        Partial = 1
    }
    public enum PageOrientation
    {
        Portrait = 0,
        Landscape = 1
    }
    /// <summary>
    /// The paper codes of the file formats (Letter is 1); the files' other codes are kept as
    /// unnamed values.
    /// </summary>
    public enum PaperSize
    {
        /// <summary>
        /// default(PaperSize) is 0, which has no name. Letter starts at 1.
        /// </summary>
        Letter = 1
    }
    /// <summary>
    /// None is 0: the paste code reads any other value as an arithmetic paste.
    /// </summary>
    public enum PasteOperation
    {
        None = 0,
        Add = 1,
        Subtract = 2,
        Multiply = 3
    }
    public enum PasteType
    {
        /// <summary>
        /// All is 0 and therefore the default.
        /// </summary>
        All = 0,
        AllExceptBorders = 1,
        ColumnWidths = 2,
        Comments = 3,
        Formats = 4,
        Formulas = 5,
        FormulasAndNumberFormats = 6,
        Validation = 7,
        Values = 8,
        ValuesAndNumberFormats = 9
    }
    /// <summary>
    /// The fills' pattern codes of the xls format: None is 0, Solid 1, and the shaded and hatched
    /// patterns 2 to 18. The two gradients are 19 and 20, which the xls writer writes as Solid.
    /// Automatic, which the setters store as Solid, follows them.
    /// </summary>
    public enum Pattern
    {
        None = 0,
        Solid = 1,
        Gray50 = 2,
        Gray75 = 3,
        Gray25 = 4,
        Horizontal = 5,
        Vertical = 6,
        Down = 7,
        Up = 8,
        Checker = 9,
        SemiGray75 = 10,
        LightHorizontal = 11,
        LightVertical = 12,
        LightDown = 13,
        LightUp = 14,
        Grid = 15,
        CrissCross = 16,
        Gray16 = 17,
        Gray8 = 18,
        LinearGradient = 19,
        RectangularGradient = 20,
        Automatic = 21
    }
    /// <summary>
    /// The two bits of the xls page setup that say how errors print (AsDisplayed is 0).
    /// </summary>
    public enum PrintErrors
    {
        AsDisplayed = 0,
        AsBlank = 1,
        AsDash = 2,
        AsNA = 3
    }
    /// <summary>
    /// AsDisplayed is another name for InPlace: the xlsx writer writes InPlace as "asDisplayed".
    /// </summary>
    public enum PrintLocation
    {
        NoComments = 0,
        InPlace = 1,
        /// <summary>
        /// Same value as InPlace, so a switch may list only one of the two, and parsing either name
        /// gives 1.
        /// </summary>
        AsDisplayed = 1,
        SheetEnd = 2
    }
    public enum ReferenceStyle
    {
        /// <summary>
        /// A1 is 0 and therefore the default.
        /// </summary>
        A1 = 0,
        R1C1 = 1
    }
    public enum SearchDirection
    {
        Next = 0,
        Previous = 1
    }
    public enum SearchOrder
    {
        /// <summary>
        /// ByRows is the only named value and also the default.
        /// </summary>
        ByRows = 0
    }
    public enum SheetType
    {
        Worksheet = 0,
        Chart = 1,
        Excel4MacroSheet = 2,
        VisualBasicModule = 3
    }
    public enum SheetVisibility
    {
        /// <summary>
        /// Visible is 0 and the default. VeryHidden is 2.
        /// </summary>
        Visible = 0,
        Hidden = 1,
        VeryHidden = 2
    }
    public enum SortDataOption
    {
        /// <summary>
        /// Normal is the only named value and also the default.
        /// </summary>
        Normal = 0
    }
    /// <summary>
    /// One key of a sort: the column (or row) offset within the sorted range, its order and its
    /// data option.
    /// </summary>
    public class SortKey
    {
        private readonly int key;
        private readonly SortOrder order;
        private readonly SortDataOption dataOption;
        /// <summary>
        /// Stores the three values without checking them.
        /// </summary>
        public SortKey(int key, SortOrder order, SortDataOption dataOption)
        {
            this.key = key;
            this.order = order;
            this.dataOption = dataOption;
        }
        public int Key => key;
        public SortDataOption DataOption => dataOption;
        /// <summary>
        /// 1 for ascending order and -1 otherwise: the comparers multiply their results by it.
        /// </summary>
        internal int KeySign => order == SortOrder.Ascending ? 1 : -1;
    }
    /// <summary>
    /// Ascending is the only named value and also the default. SortKey.KeySign reads any other
    /// value, such as a cast int, as descending (-1).
    /// </summary>
    public enum SortOrder
    {
        Ascending = 0
    }
    public enum SortOrientation
    {
        /// <summary>
        /// Rows is the only named value and also the default.
        /// </summary>
        Rows = 0
    }
    public enum SummaryColumn
    {
        Left = 0,
        Right = 1
    }
    public enum SummaryRow
    {
        Above = 0,
        Below = 1
    }
    public static class SystemColors
    {
        /// <summary>
        /// Same value as Colors.Transparent, which is an ARGB colour, not a system colour.
        /// </summary>
        public static Color Transparent => Colors.Transparent;
        /// <summary>
        /// These are system colours. Their ARGB value is looked up on each read, and they never
        /// equal a FromArgb colour, even when the values match.
        /// </summary>
        public static Color Window => Color.FromKnownColor(Color.KnownColor.Window);
        public static Color WindowText => Color.FromKnownColor(Color.KnownColor.WindowText);
    }
    /// <summary>
    /// The numbering differs from DynamicFilterCriteria: ThisWeek is 5 here and 4 there, and
    /// Last7Days has no counterpart, so convert by name, not by cast. NotSet at 11 is distinct from
    /// None, which is 0 and the default.
    /// </summary>
    public enum TimePeriods
    {
        None = 0,
        Today = 1,
        Yesterday = 2,
        Tomorrow = 3,
        Last7Days = 4,
        ThisWeek = 5,
        LastWeek = 6,
        NextWeek = 7,
        ThisMonth = 8,
        LastMonth = 9,
        NextMonth = 10,
        NotSet = 11
    }
    public enum TopBottom
    {
        Top = 0,
        Bottom = 1
    }
    /// <summary>
    /// The font records' underline codes: the low bits give 0 to 2, and the accounting variants
    /// sit two steps above Single and Double.
    /// </summary>
    public enum UnderlineStyle
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 3,
        DoubleAccounting = 4
    }
    /// <summary>
    /// The xls vertical alignment codes: Top is 0.
    /// </summary>
    public enum VAlign
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4
    }
    /// <summary>
    /// The error styles of the xls validation records (Stop is 0).
    /// </summary>
    public enum ValidationAlertStyle
    {
        Stop = 0,
        Warning = 1,
        Information = 2
    }
    /// <summary>
    /// The operators of the xls validation records. Default and Between are both 0, which the
    /// validation code compares and writes as "between".
    /// </summary>
    public enum ValidationOperator
    {
        Default = 0,
        /// <summary>
        /// Same value as Default, so a switch may list only one of the two.
        /// </summary>
        Between = 0,
        NotBetween = 1,
        Equal = 2,
        NotEqual = 3,
        Greater = 4,
        Less = 5,
        GreaterEqual = 6,
        LessEqual = 7
    }
    /// <summary>
    /// The data types of the xls validation records (InputOnly, any value, is 0).
    /// </summary>
    public enum ValidationType
    {
        InputOnly = 0,
        WholeNumber = 1,
        Decimal = 2,
        List = 3,
        Date = 4,
        Time = 5,
        TextLength = 6,
        Custom = 7
    }
    /// <summary>
    /// None is 0 and the errors 1 to 7: the shared error nodes and boxed errors are indexed by
    /// these values.
    /// </summary>
    public enum ValueError
    {
        None = 0,
        Null = 1,
        Div0 = 2,
        Value = 3,
        Ref = 4,
        Name = 5,
        Num = 6,
        NA = 7
    }
    public enum ValueType
    {
        /// <summary>
        /// Empty is 0, so default(ValueType) is Empty.
        /// </summary>
        Empty = 0,
        Number = 1,
        Text = 2,
        Logical = 3,
        Error = 4
    }
    public enum WindowView
    {
        Normal = 0,
        PageBreakPreview = 1
    }
}
