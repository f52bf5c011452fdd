/// <summary>
/// Keeps shared boxed copies of common spreadsheet values, so code that stores values as object can
/// reuse one instance instead of boxing again. The static constructor fills every field and table
/// once, before any member is first used. Box(bool) returns one of two shared objects,
/// Box(ValueError) picks from a table indexed by the enum's number, and Box(double) boxes afresh.
/// </summary>
internal class BoxedValues {
    internal static readonly object Apostrophe;
    internal static readonly object NullChar;
    internal static readonly object Zero;
    private static readonly object False;
    private static readonly object[] BorderWeights;
    private static readonly object[] LineStyles;
    private static readonly object[] HAligns;
    private static readonly object True;
    private static readonly object[] UnderlineStyles;
    private static readonly object[] VAligns;
    private static readonly object[] ValueErrors;
    internal static object Box(bool value)
    {
        if (!value)
        {
            return False;
        }
        return True;
    }
    /// <summary>
    /// Each call allocates a new box. The shared Zero field is never returned from here, even for
    /// 0.0.
    /// </summary>
    internal static object Box(double value)
    {
        return value;
    }
    /// <summary>
    /// Indexes by the enum's integer value, so ValueErrors[i] must be the member whose value is i.
    /// A value outside 0 to 7 throws IndexOutOfRangeException.
    /// </summary>
    internal static object Box(SpreadsheetGear.ValueError error)
    {
        return ValueErrors[(int)error];
    }
    static BoxedValues()
    {
        Apostrophe = '\'';
        NullChar = '\0';
        Zero = 0.0;
        False = false;
        BorderWeights = new object[]
        {
            SpreadsheetGear.BorderWeight.Hairline,
            SpreadsheetGear.BorderWeight.Thin,
            SpreadsheetGear.BorderWeight.Medium,
            SpreadsheetGear.BorderWeight.Thick
        };
        // The explicit sizes here and below must equal the element count or the code does not
        // compile. BorderWeights leaves its size implicit.
        LineStyles = new object[8]
        {
            SpreadsheetGear.LineStyle.None,
            SpreadsheetGear.LineStyle.DashDotDot,
            SpreadsheetGear.LineStyle.DashDot,
            SpreadsheetGear.LineStyle.Dot,
            SpreadsheetGear.LineStyle.Dash,
            SpreadsheetGear.LineStyle.SlantDashDot,
            SpreadsheetGear.LineStyle.Continuous,
            SpreadsheetGear.LineStyle.Double
        };
        HAligns = new object[8]
        {
            SpreadsheetGear.HAlign.General,
            SpreadsheetGear.HAlign.Left,
            SpreadsheetGear.HAlign.Center,
            SpreadsheetGear.HAlign.Right,
            SpreadsheetGear.HAlign.Fill,
            SpreadsheetGear.HAlign.Justify,
            SpreadsheetGear.HAlign.CenterAcrossSelection,
            SpreadsheetGear.HAlign.Distributed
        };
        True = true;
        UnderlineStyles = new object[5]
        {
            SpreadsheetGear.UnderlineStyle.None,
            SpreadsheetGear.UnderlineStyle.Single,
            SpreadsheetGear.UnderlineStyle.Double,
            SpreadsheetGear.UnderlineStyle.SingleAccounting,
            SpreadsheetGear.UnderlineStyle.DoubleAccounting
        };
        VAligns = new object[4]
        {
            SpreadsheetGear.VAlign.Top,
            SpreadsheetGear.VAlign.Center,
            SpreadsheetGear.VAlign.Bottom,
            SpreadsheetGear.VAlign.Justify
        };
        ValueErrors = new object[8]
        {
            SpreadsheetGear.ValueError.None,
            SpreadsheetGear.ValueError.Null,
            SpreadsheetGear.ValueError.Div0,
            SpreadsheetGear.ValueError.Value,
            SpreadsheetGear.ValueError.Ref,
            SpreadsheetGear.ValueError.Name,
            SpreadsheetGear.ValueError.Num,
            SpreadsheetGear.ValueError.NA
        };
    }
}
