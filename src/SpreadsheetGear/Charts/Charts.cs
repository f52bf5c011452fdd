namespace SpreadsheetGear.Charts
{
    public interface IUpBars
    {
        IChartFormat Format { get; }
    }

    public interface IWalls
    {
        IChartFormat Format { get; }
    }

    /// <summary>
    /// Values 5 and 6 are skipped, so a cast such as (LegendPosition)5 gives an unnamed value that
    /// no switch over the named members will match.
    /// </summary>
    public enum LegendPosition
    {
        Bottom = 0,
        Corner = 1,
        Top = 2,
        Right = 3,
        Left = 4,
        Custom = 7,
    }

    /// <summary>
    /// Automatic sits below None at -1, so default(MarkerStyle) is None rather than Automatic.
    /// </summary>
    public enum MarkerStyle
    {
        Automatic = -1,
        None = 0,
        Square = 1,
        Diamond = 2,
        Triangle = 3,
        X = 4,
        Star = 5,
        Dot = 6,
        Dash = 7,
        Circle = 8,
        Plus = 9,
    }

    public enum RowCol
    {
        Columns = 0,
        Rows = 1,
    }

    public enum ScaleType
    {
        Linear = 0,
        Logarithmic = 1,
    }

    /// <summary>
    /// There is no zero member, so default(SizeRepresents) is an unnamed 0.
    /// </summary>
    public enum SizeRepresents
    {
        Area = 1,
        Width = 2,
    }

    public enum TickLabelPosition
    {
        None = 0,
        Low = 1,
        High = 2,
        NextToAxis = 3,
    }

    public enum TickMark
    {
        None = 0,
        Inside = 1,
        Outside = 2,
        Cross = 3,
    }

    public enum TimeUnit
    {
        Days = 0,
        Months = 1,
        Years = 2,
    }

    /// <summary>
    /// Linear is -1, so default(TrendlineType) is Polynomial, not Linear.
    /// </summary>
    public enum TrendlineType
    {
        Linear = -1,
        Polynomial = 0,
        Exponential = 1,
        Logarithmic = 2,
        Power = 3,
        MovingAvg = 4,
    }
}
