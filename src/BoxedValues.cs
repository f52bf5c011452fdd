/// <summary>
/// Caches boxed objects so that values stored often are boxed only once. The bool overload returns
/// one of two shared objects. Each SpreadsheetGear enum overload returns the entry of a prebuilt
/// table at the enum's integer value. The double and int overloads box on every call, with no
/// cache. QuoteChar, NullChar and ZeroDouble are single shared boxes as well, and the private
/// constructor means the class is only used through its static members.
/// </summary>
internal class BoxedValues {
    internal static object Box(bool value) {
        if (!value) {
            return BoxedFalse;
        }
        return BoxedTrue;
    }
    internal static object Box(SpreadsheetGear.BorderWeight value) {
        // Each table is indexed by the enum's integer value, so entry i must hold the member whose
        // value is i. An integer that is negative, or not below the table length (four here),
        // throws IndexOutOfRangeException.
        return BorderWeights[(int)value];
    }
    internal static object Box(double value) {
        // This is the language's ordinary boxing conversion, so two calls with the same number
        // give two distinct objects.
        return value;
    }
    internal static object Box(SpreadsheetGear.HAlign value) {
        return HAligns[(int)value];
    }
    internal static object Box(int value) {
        return value;
    }
    internal static object Box(SpreadsheetGear.LineStyle value) {
        return LineStyles[(int)value];
    }
    internal static object Box(SpreadsheetGear.UnderlineStyle value) {
        return UnderlineStyles[(int)value];
    }
    internal static object Box(SpreadsheetGear.VAlign value) {
        return VAligns[(int)value];
    }
    internal static object Box(SpreadsheetGear.ValueError value) {
        return ValueErrors[(int)value];
    }
    private BoxedValues() {
    }
    internal static readonly object QuoteChar = '\'';
    internal static readonly object NullChar = '\0';
    internal static readonly object ZeroDouble = 0d;
    private static readonly object BoxedFalse = false;
    private static readonly object[] BorderWeights = new object[]{SpreadsheetGear.BorderWeight.Hairline, SpreadsheetGear.BorderWeight.Thin, SpreadsheetGear.BorderWeight.Medium, SpreadsheetGear.BorderWeight.Thick};
    private static readonly object[] LineStyles = new object[]{SpreadsheetGear.LineStyle.None, SpreadsheetGear.LineStyle.DashDotDot, SpreadsheetGear.LineStyle.DashDot, SpreadsheetGear.LineStyle.Dot, SpreadsheetGear.LineStyle.Dash, SpreadsheetGear.LineStyle.SlantDashDot, SpreadsheetGear.LineStyle.Continuous, SpreadsheetGear.LineStyle.Double};
    private static readonly object[] HAligns = new object[]{SpreadsheetGear.HAlign.General, SpreadsheetGear.HAlign.Left, SpreadsheetGear.HAlign.Center, SpreadsheetGear.HAlign.Right, SpreadsheetGear.HAlign.Fill, SpreadsheetGear.HAlign.Justify, SpreadsheetGear.HAlign.CenterAcrossSelection, SpreadsheetGear.HAlign.Distributed};
    private static readonly object BoxedTrue = true;
    private static readonly object[] UnderlineStyles = new object[]{SpreadsheetGear.UnderlineStyle.None, SpreadsheetGear.UnderlineStyle.Single, SpreadsheetGear.UnderlineStyle.Double, SpreadsheetGear.UnderlineStyle.SingleAccounting, SpreadsheetGear.UnderlineStyle.DoubleAccounting};
    private static readonly object[] VAligns = new object[]{SpreadsheetGear.VAlign.Top, SpreadsheetGear.VAlign.Center, SpreadsheetGear.VAlign.Bottom, SpreadsheetGear.VAlign.Justify};
    private static readonly object[] ValueErrors = new object[]{SpreadsheetGear.ValueError.None, SpreadsheetGear.ValueError.Null, SpreadsheetGear.ValueError.Div0, SpreadsheetGear.ValueError.Value, SpreadsheetGear.ValueError.Ref, SpreadsheetGear.ValueError.Name, SpreadsheetGear.ValueError.Num, SpreadsheetGear.ValueError.NA};
}
