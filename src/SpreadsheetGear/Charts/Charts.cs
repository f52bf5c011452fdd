/*
 * Declares the chart object model: enums whose values name chart, axis, label, marker and error
 * bar settings, and interfaces that lead from a chart down to each of its elements. IChart reaches
 * the axes, chart groups, series collection, titles, walls, floor, legend and plot area, and each
 * series reaches its points, data labels, error bars and trendlines. Elements are fetched through
 * indexers keyed by int, by AxisType, or by AxisType with AxisGroup. Most elements expose an
 * IChartFormat, whose Fill and Line are the fill and line format types of the Shapes namespace.
 * Two of the enums are internal, and every other type is public.
 */
namespace SpreadsheetGear.Charts
{
    /// <summary>
    /// Read and set through IAxis.Crosses. Automatic is 0, so it is also the value of
    /// default(AxisCrosses).
    /// </summary>
    public enum AxisCrosses
    {
        Automatic = 0,
        Custom = 1,
        Maximum = 2,
        Minimum = 3,
    }

    /// <summary>
    /// This is the second key of the two-key indexers of IAxes and IHasAxis. IChartGroup only reads
    /// it, while ISeries.AxisGroup can be set.
    /// </summary>
    public enum AxisGroup
    {
        Primary = 0,
        Secondary = 1,
    }

    /// <summary>
    /// The values are those of the axis record's type field: category 0, value 1, series 2.
    /// </summary>
    public enum AxisType
    {
        Category = 0,
        Value = 1,
        Series = 2,
    }

    /// <summary>
    /// Set per series through ISeries.BarShape. As in ChartType, the values run in alphabetical
    /// order, from Box (0) to PyramidToPoint (5).
    /// </summary>
    public enum BarShape
    {
        Box = 0,
        ConeToMax = 1,
        ConeToPoint = 2,
        Cylinder = 3,
        PyramidToMax = 4,
        PyramidToPoint = 5,
    }

    /// <summary>
    /// Set through IAxis.CategoryType. AutomaticScale is 0, so it is also the value of
    /// default(CategoryType).
    /// </summary>
    public enum CategoryType
    {
        AutomaticScale = 0,
        CategoryScale = 1,
        TimeScale = 2,
    }

    /// <summary>
    /// Only Automatic can be set; Custom is read-only and reports a manually positioned element.
    /// </summary>
    public enum ChartElementPosition
    {
        Automatic = 0,
        Custom = 1,
    }

    /// <summary>
    /// The group that a chart type's series are drawn in; BopPop holds bar-of-pie and pie-of-pie.
    /// </summary>
    internal enum ChartGroupType
    {
        Area = 0,
        Bar = 1,
        BopPop = 2,
        Line = 3,
        Pie = 4,
        Radar = 5,
        Scatter = 6,
        Surface = 7,
    }

    /// <summary>
    /// The kind of a chart group's type, 2-D and 3-D apart; Doughnut, Pie and Pie3D take the first
    /// slice angle as their rotation, and kinds from Pie on show no data table.
    /// </summary>
    internal enum ChartTypeInternal
    {
        Area = 0,
        Area3D = 1,
        Bar = 2,
        Bar3D = 3,
        Column = 4,
        Column3D = 5,
        /// <summary>
        /// Doughnut (6) lies below Pie (9), so the slice-angle rotation covers it but the
        /// from-Pie-on data table rule does not.
        /// </summary>
        Doughnut = 6,
        Line = 7,
        Line3D = 8,
        /// <summary>
        /// Pie (9) is the threshold of the data table rule: Pie, Pie3D, Radar, Scatter and Surface,
        /// numbered 9 to 13, show none, so any kind added at 9 or above joins that set.
        /// </summary>
        Pie = 9,
        Pie3D = 10,
        Radar = 11,
        Scatter = 12,
        Surface = 13,
    }

    /// <summary>
    /// The values are those of the bar-of-pie record's split field.
    /// </summary>
    public enum ChartSplitType
    {
        Position = 0,
        Value = 1,
        PercentValue = 2,
        Custom = 3,
    }

    /// <summary>
    /// The values run without gaps from 0 to 73 in alphabetical order. Combination cannot be set:
    /// it is the type of a chart whose series have different types.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Because the numbering is alphabetical, inserting a type would shift every later value,
        /// and any integer held for a type would then read as a different type.
        /// </summary>
        Area = 0,
        Area3D = 1,
        AreaStacked = 2,
        AreaStacked100 = 3,
        AreaStacked1003D = 4,
        AreaStacked3D = 5,
        BarClustered = 6,
        BarClustered3D = 7,
        BarOfPie = 8,
        BarStacked = 9,
        BarStacked100 = 10,
        BarStacked1003D = 11,
        BarStacked3D = 12,
        Bubble = 13,
        Bubble3DEffect = 14,
        Column3D = 15,
        ColumnClustered = 16,
        ColumnClustered3D = 17,
        ColumnStacked = 18,
        ColumnStacked100 = 19,
        ColumnStacked1003D = 20,
        ColumnStacked3D = 21,
        /// <summary>
        /// Combination, at 22, sits between ColumnStacked3D (21) and ConeBarClustered (23), so a
        /// loop that assigns every value from 0 to 73 reaches this read-only value.
        /// </summary>
        Combination = 22,
        ConeBarClustered = 23,
        ConeBarStacked = 24,
        ConeBarStacked100 = 25,
        ConeCol = 26,
        ConeColClustered = 27,
        ConeColStacked = 28,
        ConeColStacked100 = 29,
        CylinderBarClustered = 30,
        CylinderBarStacked = 31,
        CylinderBarStacked100 = 32,
        CylinderCol = 33,
        CylinderColClustered = 34,
        CylinderColStacked = 35,
        CylinderColStacked100 = 36,
        Doughnut = 37,
        DoughnutExploded = 38,
        Line = 39,
        Line3D = 40,
        LineMarkers = 41,
        LineMarkersStacked = 42,
        LineMarkersStacked100 = 43,
        LineStacked = 44,
        LineStacked100 = 45,
        Pie = 46,
        Pie3D = 47,
        PieExploded = 48,
        PieExploded3D = 49,
        PieOfPie = 50,
        PyramidBarClustered = 51,
        PyramidBarStacked = 52,
        PyramidBarStacked100 = 53,
        PyramidCol = 54,
        PyramidColClustered = 55,
        PyramidColStacked = 56,
        PyramidColStacked100 = 57,
        Radar = 58,
        RadarFilled = 59,
        RadarMarkers = 60,
        StockHLC = 61,
        StockOHLC = 62,
        StockVHLC = 63,
        StockVOHLC = 64,
        Surface = 65,
        SurfaceTopView = 66,
        SurfaceTopViewWireframe = 67,
        SurfaceWireframe = 68,
        XYScatter = 69,
        XYScatterLines = 70,
        XYScatterLinesNoMarkers = 71,
        XYScatterSmooth = 72,
        XYScatterSmoothNoMarkers = 73,
    }

    /// <summary>
    /// The values 0 to 10 are those of the label record's position bits. Mixed (-1) and Custom
    /// are read-only.
    /// </summary>
    public enum DataLabelPosition
    {
        /// <summary>
        /// Mixed, at -1, lies outside the record's range of 0 to 10. default(DataLabelPosition) is
        /// Automatic (0), not Mixed.
        /// </summary>
        Mixed = -1,
        Automatic = 0,
        OutsideEnd = 1,
        InsideEnd = 2,
        Center = 3,
        InsideBase = 4,
        Above = 5,
        Below = 6,
        Left = 7,
        Right = 8,
        BestFit = 9,
        Custom = 10,
    }

    /// <summary>
    /// The values are those of the sheet properties record's blanks field.
    /// </summary>
    public enum DisplayBlanksAs
    {
        NotPlotted = 0,
        Zero = 1,
        Interpolated = 2,
    }

    /// <summary>
    /// The value is the error bar record's cap flag: 1 draws the T-shaped cap.
    /// </summary>
    public enum EndStyleCap
    {
        NoCap = 0,
        Cap = 1,
    }

    /// <summary>
    /// Passed as the first argument of both ISeries.ErrorBar overloads.
    /// </summary>
    public enum ErrorBarDirection
    {
        X = 0,
        Y = 1,
    }

    /// <summary>
    /// The second argument of ISeries.ErrorBar. The values run alphabetically from Both (0) to
    /// PlusValues (3) and do not follow ErrorBarType's numbering, which starts at 1.
    /// </summary>
    public enum ErrorBarInclude
    {
        Both = 0,
        MinusValues = 1,
        None = 2,
        PlusValues = 3,
    }

    /// <summary>
    /// The values are those of the error bar record's type byte, starting at 1.
    /// </summary>
    public enum ErrorBarType
    {
        /// <summary>
        /// Percent is 1, so default(ErrorBarType), which is 0, names no member, and a field of this
        /// type that is never set holds no named type.
        /// </summary>
        Percent = 1,
        FixedValue = 2,
        StDev = 3,
        Custom = 4,
        StError = 5,
    }

    /// <summary>
    /// The axes of a chart, fetched by type and, optionally, by axis group.
    /// </summary>
    public interface IAxes
    {
        IAxis this[AxisType type] { get; }
        /// <summary>
        /// The one-key indexer takes no AxisGroup, while this form names the Primary or Secondary
        /// axis of the type explicitly.
        /// </summary>
        IAxis this[AxisType type, AxisGroup group] { get; }
    }

    /// <summary>
    /// Each *IsAuto flag tells whether the matching value is computed from the data.
    /// </summary>
    public interface IAxis
    {
        bool AxisBetweenCategories { get; set; }
        AxisGroup AxisGroup { get; }
        IAxisTitle AxisTitle { get; }
        /// <summary>
        /// BaseUnit has an IsAuto partner, as do the unit and scale values below it, but
        /// MajorUnitScale and MinorUnitScale have none.
        /// </summary>
        TimeUnit BaseUnit { get; set; }
        bool BaseUnitIsAuto { get; set; }
        CategoryType CategoryType { get; set; }
        AxisCrosses Crosses { get; set; }
        double CrossesAt { get; set; }
        IChartFormat Format { get; }
        bool HasMajorGridlines { get; set; }
        bool HasMinorGridlines { get; set; }
        bool HasTitle { get; set; }
        double LogBase { get; set; }
        IGridlines MajorGridlines { get; }
        TickMark MajorTickMark { get; set; }
        double MajorUnit { get; set; }
        bool MajorUnitIsAuto { get; set; }
        TimeUnit MajorUnitScale { get; set; }
        double MaximumScale { get; set; }
        bool MaximumScaleIsAuto { get; set; }
        double MinimumScale { get; set; }
        bool MinimumScaleIsAuto { get; set; }
        IGridlines MinorGridlines { get; }
        TickMark MinorTickMark { get; set; }
        double MinorUnit { get; set; }
        bool MinorUnitIsAuto { get; set; }
        TimeUnit MinorUnitScale { get; set; }
        bool ReversePlotOrder { get; set; }
        ScaleType ScaleType { get; set; }
        TickLabelPosition TickLabelPosition { get; set; }
        ITickLabels TickLabels { get; }
        /// <summary>
        /// TickLabelSpacing has an IsAuto partner, but TickMarkSpacing, the other spacing value,
        /// has none.
        /// </summary>
        int TickLabelSpacing { get; set; }
        bool TickLabelSpacingIsAuto { get; set; }
        int TickMarkSpacing { get; set; }
        /// <summary>
        /// Type and AxisGroup have no setters here, because they are the keys by which an IAxis is
        /// reached through IAxes.
        /// </summary>
        AxisType Type { get; }
    }

    public interface IAxisTitle
    {
        IFont Font { get; }
        IChartFormat Format { get; }
        bool IncludeInLayout { get; set; }
        double Left { get; set; }
        int Orientation { get; set; }
        ChartElementPosition Position { get; set; }
        string Text { get; set; }
        double Top { get; set; }
    }

    /// <summary>
    /// Derives from IFactoryChild and is the root of this namespace's object graph. An IChart can
    /// also be reached from a shape through IShape.Chart.
    /// </summary>
    public interface IChart : IFactoryChild
    {
        bool AutoScaling { get; set; }
        IAxes Axes { get; }
        /// <summary>
        /// BackWall and SideWall share the IWalls type, which, like IFloor, exposes only Format.
        /// </summary>
        IWalls BackWall { get; }
        IChartArea ChartArea { get; }
        IChartGroups ChartGroups { get; }
        IChartTitle ChartTitle { get; }
        ChartType ChartType { get; set; }
        IDataTable DataTable { get; }
        double DepthPercent { get; set; }
        DisplayBlanksAs DisplayBlanksAs { get; set; }
        double Elevation { get; set; }
        IFloor Floor { get; }
        double GapDepth { get; set; }
        /// <summary>
        /// Returns an indexer object rather than a bool, so whether each axis is shown is read and
        /// set through IHasAxis by AxisType and AxisGroup.
        /// </summary>
        IHasAxis HasAxis { get; }
        bool HasDataTable { get; set; }
        bool HasLegend { get; set; }
        bool HasTitle { get; set; }
        double HeightPercent { get; set; }
        ILegend Legend { get; }
        IPageSetup PageSetup { get; }
        double Perspective { get; set; }
        IPlotArea PlotArea { get; }
        bool PlotVisibleOnly { get; set; }
        bool ProtectData { get; set; }
        bool ProtectFormatting { get; set; }
        bool ProtectSelection { get; set; }
        bool RightAngleAxes { get; set; }
        double Rotation { get; set; }
        ISeriesCollection SeriesCollection { get; }
        SpreadsheetGear.Shapes.IShapes Shapes { get; }
        ISheet Sheet { get; }
        IWalls SideWall { get; }
        void SetSourceData(IRange source, RowCol plotBy);
    }

    public interface IChartArea
    {
        IFont Font { get; }
        IChartFormat Format { get; }
    }

    /// <summary>
    /// This is the one formatting link between the two namespaces: chart elements reuse the Shapes
    /// fill and line formats instead of having chart-specific ones.
    /// </summary>
    public interface IChartFormat
    {
        SpreadsheetGear.Shapes.IFillFormat Fill { get; }
        SpreadsheetGear.Shapes.ILineFormat Line { get; }
    }

    /// <summary>
    /// Each setting applies only to the chart types that use it (bubbles, doughnuts, pies, bars,
    /// bar-of-pie and pie-of-pie splits, radar labels).
    /// </summary>
    public interface IChartGroup
    {
        /// <summary>
        /// Read-only here; a series' axis group is set on ISeries.
        /// </summary>
        AxisGroup AxisGroup { get; }
        double BubbleScale { get; set; }
        IChart Chart { get; }
        double DoughnutHoleSize { get; set; }
        IDownBars DownBars { get; }
        IDropLines DropLines { get; }
        double FirstSliceAngle { get; set; }
        double GapWidth { get; set; }
        bool Has3DShading { get; set; }
        bool HasDropLines { get; set; }
        bool HasHiLoLines { get; set; }
        bool HasRadarAxisLabels { get; set; }
        bool HasSeriesLines { get; set; }
        bool HasUpDownBars { get; set; }
        IHiLoLines HiLoLines { get; }
        int Index { get; }
        double Overlap { get; set; }
        ITickLabels RadarAxisLabels { get; }
        double SecondPlotSize { get; set; }
        ISeriesCollection SeriesCollection { get; }
        ISeriesLines SeriesLines { get; }
        bool ShowNegativeBubbles { get; set; }
        SizeRepresents SizeRepresents { get; set; }
        ChartSplitType SplitType { get; set; }
        double SplitValue { get; set; }
        IUpBars UpBars { get; }
        bool VaryByCategories { get; set; }
    }

    /// <summary>
    /// Offers only Count and an int indexer. There is no Add, so groups are not created through
    /// this interface.
    /// </summary>
    public interface IChartGroups
    {
        IChartGroup this[int index] { get; }
        int Count { get; }
    }

    /// <summary>
    /// Declares the same eight members as IAxisTitle but with no shared base interface, so code
    /// that handles both kinds of title must name each type.
    /// </summary>
    public interface IChartTitle
    {
        IFont Font { get; }
        IChartFormat Format { get; }
        bool IncludeInLayout { get; set; }
        double Left { get; set; }
        int Orientation { get; set; }
        ChartElementPosition Position { get; set; }
        string Text { get; set; }
        double Top { get; set; }
    }

    public interface IDataLabel
    {
        bool AutoText { get; set; }
        IFont Font { get; }
        IChartFormat Format { get; }
        string NumberFormat { get; set; }
        bool NumberFormatLinked { get; set; }
        int Orientation { get; set; }
        DataLabelPosition Position { get; set; }
        bool ShowBubbleSize { get; set; }
        bool ShowCategoryName { get; set; }
        bool ShowLegendKey { get; set; }
        bool ShowPercentage { get; set; }
        bool ShowValue { get; set; }
        string Text { get; set; }
    }

    /// <summary>
    /// The settings apply to every label of a series; a label is reached by its point index.
    /// </summary>
    public interface IDataLabels
    {
        IDataLabel this[int index] { get; }
        /// <summary>
        /// IDataLabels has no Text property; the text of a single label is set through the
        /// IDataLabel that the indexer returns.
        /// </summary>
        bool AutoText { get; set; }
        int Count { get; }
        IFont Font { get; }
        IChartFormat Format { get; }
        string NumberFormat { get; set; }
        bool NumberFormatLinked { get; set; }
        int Orientation { get; set; }
        DataLabelPosition Position { get; set; }
        bool ShowBubbleSize { get; set; }
        bool ShowCategoryName { get; set; }
        bool ShowLegendKey { get; set; }
        bool ShowPercentage { get; set; }
        bool ShowValue { get; set; }
    }

    public interface IDataTable
    {
        IChartFormat Format { get; }
        bool HasBorderHorizontal { get; set; }
        bool HasBorderOutline { get; set; }
        bool HasBorderVertical { get; set; }
        bool ShowLegendKey { get; set; }
    }

    /// <summary>
    /// IDownBars, IDropLines, IFloor, IGridlines, IHiLoLines, ILeaderLines, ISeriesLines, IUpBars
    /// and IWalls each declare only Format, so they differ from one another in type alone.
    /// </summary>
    public interface IDownBars
    {
        IChartFormat Format { get; }
    }

    public interface IDropLines
    {
        IChartFormat Format { get; }
    }

    /// <summary>
    /// Unlike the format-only element interfaces, IErrorBars adds EndStyle. It is the type returned
    /// both by ISeries.ErrorBars and by both ErrorBar methods.
    /// </summary>
    public interface IErrorBars
    {
        EndStyleCap EndStyle { get; set; }
        IChartFormat Format { get; }
    }

    public interface IFloor
    {
        IChartFormat Format { get; }
    }

    public interface IGridlines
    {
        IChartFormat Format { get; }
    }

    /// <summary>
    /// Tells, and sets, whether a chart shows the axis of a type in an axis group.
    /// </summary>
    public interface IHasAxis
    {
        /// <summary>
        /// Both indexers are settable, so showing an axis is a plain assignment, for example
        /// hasAxis[AxisType.Value, AxisGroup.Secondary] = true.
        /// </summary>
        bool this[AxisType index] { get; set; }
        bool this[AxisType index, AxisGroup group] { get; set; }
    }

    public interface IHiLoLines
    {
        IChartFormat Format { get; }
    }

    public interface ILeaderLines
    {
        IChartFormat Format { get; }
    }

    public interface ILegend
    {
        IFont Font { get; }
        IChartFormat Format { get; }
        double Height { get; set; }
        bool IncludeInLayout { get; set; }
        double Left { get; set; }
        LegendPosition Position { get; set; }
        double Top { get; set; }
        double Width { get; set; }
    }

    public interface IPlotArea
    {
        IChartFormat Format { get; }
        double Height { get; set; }
        double Left { get; set; }
        ChartElementPosition Position { get; set; }
        double Top { get; set; }
        double Width { get; set; }
    }

    /// <summary>
    /// Shares the marker, explosion, InvertIfNegative and data label members with ISeries;
    /// SecondaryPlot is found only here.
    /// </summary>
    public interface IPoint
    {
        IDataLabel DataLabel { get; }
        double Explosion { get; set; }
        IChartFormat Format { get; }
        bool HasDataLabel { get; set; }
        bool InvertIfNegative { get; set; }
        Color MarkerBackgroundColor { get; set; }
        Color MarkerForegroundColor { get; set; }
        double MarkerSize { get; set; }
        MarkerStyle MarkerStyle { get; set; }
        bool SecondaryPlot { get; set; }
    }

    public interface IPoints
    {
        IPoint this[int index] { get; }
        int Count { get; }
    }

    /// <summary>
    /// Values, XValues and BubbleSizes take formula text, an IRange or a single number, and
    /// return the formula.
    /// </summary>
    public interface ISeries
    {
        /// <summary>
        /// Settable here, unlike IChartGroup.AxisGroup, which only reads the group.
        /// </summary>
        AxisGroup AxisGroup { get; set; }
        BarShape BarShape { get; set; }
        object BubbleSizes { get; set; }
        ChartType ChartType { get; set; }
        IDataLabels DataLabels { get; }
        IErrorBars ErrorBars { get; }
        double Explosion { get; set; }
        IChartFormat Format { get; }
        bool Has3DEffect { get; set; }
        bool HasDataLabels { get; set; }
        bool HasErrorBars { get; set; }
        bool HasLeaderLines { get; set; }
        bool InvertIfNegative { get; set; }
        ILeaderLines LeaderLines { get; }
        Color MarkerBackgroundColor { get; set; }
        Color MarkerForegroundColor { get; set; }
        double MarkerSize { get; set; }
        MarkerStyle MarkerStyle { get; set; }
        string Name { get; set; }
        int PlotLevel { get; set; }
        IPoints Points { get; }
        bool Smooth { get; set; }
        ITrendlines Trendlines { get; }
        object Values { get; set; }
        object XValues { get; set; }
        void Delete();
        IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount);
        /// <summary>
        /// This overload is for the Custom type: the plus and minus amounts come from formulas.
        /// </summary>
        IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, string plusValues, string minusValues);
    }

    public interface ISeriesCollection
    {
        ISeries this[int index] { get; }
        int Count { get; }
        /// <summary>
        /// Add takes no arguments, and the new series' data can then be assigned through its
        /// Values, XValues and Name.
        /// </summary>
        ISeries Add();
    }

    public interface ISeriesLines
    {
        IChartFormat Format { get; }
    }

    public interface ITickLabels
    {
        IFont Font { get; }
        string NumberFormat { get; set; }
        bool NumberFormatLinked { get; set; }
        int Orientation { get; set; }
    }

    public interface ITrendline
    {
        double Backward { get; set; }
        IDataLabel DataLabel { get; }
        bool DisplayEquation { get; set; }
        bool DisplayRSquared { get; set; }
        IChartFormat Format { get; }
        double Forward { get; set; }
        int Index { get; }
        double Intercept { get; set; }
        /// <summary>
        /// Intercept and Name each have an IsAuto partner, but Backward, Forward, Order and Period
        /// do not.
        /// </summary>
        bool InterceptIsAuto { get; set; }
        string Name { get; set; }
        bool NameIsAuto { get; set; }
        int Order { get; set; }
        int Period { get; set; }
        TrendlineType Type { get; set; }
        void Delete();
    }

    public interface ITrendlines
    {
        ITrendline this[int index] { get; }
        int Count { get; }
        ITrendline Add(TrendlineType type);
    }

    public interface IUpBars
    {
        IChartFormat Format { get; }
    }

    public interface IWalls
    {
        IChartFormat Format { get; }
    }

    public enum LegendPosition
    {
        Bottom = 0,
        Corner = 1,
        Top = 2,
        Right = 3,
        Left = 4,
        /// <summary>
        /// Custom is 7, which leaves 5 and 6 unused, so a cast from an integer must not assume
        /// contiguous values; Enum.IsDefined reports 5 and 6 as undefined.
        /// </summary>
        Custom = 7,
    }

    public enum MarkerStyle
    {
        /// <summary>
        /// Automatic is -1, so default(MarkerStyle) is None (0), not Automatic.
        /// </summary>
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

    /// <summary>
    /// Taken by the plotBy argument of IChart.SetSourceData. Columns is 0, so it is the default.
    /// </summary>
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

    public enum SizeRepresents
    {
        /// <summary>
        /// Area is 1, so default(SizeRepresents), which is 0, names no member.
        /// </summary>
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

    public enum TrendlineType
    {
        /// <summary>
        /// Linear is -1, so default(TrendlineType) is Polynomial (0), not Linear. The other values
        /// run from 0 to 4.
        /// </summary>
        Linear = -1,
        Polynomial = 0,
        Exponential = 1,
        Logarithmic = 2,
        Power = 3,
        MovingAvg = 4,
    }
}
