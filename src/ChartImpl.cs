/*
 * Implements one spreadsheet chart: ChartImpl owns every part (chart area, plot area, walls and
 * floor, 3-D view, title, legend, data table, series, groups, axes, user shapes) and exposes them
 * through IChart. Public setters check protection, change state, then call NotifyChanged, which
 * runs MarkChanged to drop derived caches or set refresh bits before the sheet is told. Derived
 * state is rebuilt on demand: ChartTypeState is recreated by ᾏ after MarkChanged nulls it, and Ớ
 * refreshes series values when the calc stamps moved before creating the layout cache. Persistence
 * covers two formats, the XML chartSpace part and the BIFF record stream. ReadBiff runs one record
 * loop that tracks Begin/End depth to route each record to the group, axis, series, label or
 * format currently open. Both readers call Initialize first, and Destroy releases every part and
 * nulls the references.
 */
using System;
using System.Collections.Generic;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

using ClientHandle = ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle;

/// <summary>
/// Root object of one chart. The constructor builds the fixed parts; title, legend, data table and
/// the user-shape collection are created on demand and stay null while absent, so every path that
/// touches them checks for null first.
/// </summary>
internal class ChartImpl :
    IChart,
    IPrintable,
    IFactoryChild,
    ClientHandle
{
    /// <summary>
    /// Chart area. It pairs a frame format with a DataLabelFormat that holds the chart-wide default
    /// text, and it keeps the bounds stored in the BIFF Chart record. It passes itself to that
    /// DataLabelFormat as the options object, so the explicit interface members below decide how
    /// the chart-wide text behaves.
    /// </summary>
    internal class ChartAreaImpl : IChartArea, DataLabelFormat.IDataLabelOptions
    {
        /// <summary>
        /// Fill and border of the chart area. GetChart reaches the owning chart through this
        /// holder's GetOwnerChart, so every helper that needs the chart fails once Destroy has
        /// nulled it.
        /// </summary>
        private ChartFrameFormat formatHolder;

        /// <summary>
        /// Text format whose run format, when present, is the chart's default font (GetDefaultFont
        /// and ChartImpl.ḥ read it). ReadXml fills it from the chartSpace txPr element.
        /// </summary>
        private DataLabelFormat labelFormat;

        /// <summary>
        /// Bounds as carried by the BIFF Chart record, kept here as plain doubles. Initialize sets
        /// them to 0, 0, 684 and 468; ReadBiff and CopyFrom overwrite all four together.
        /// </summary>
        private double left;

        private double top;

        /// <summary>
        /// GetWidth and GetHeight prefer the hosting shape's size, so these two fields only matter
        /// for a chart without a shape and for WriteBiff while the plot layout has a valid
        /// position.
        /// </summary>
        private double width;

        private double height;

        /// <summary>
        /// The font of the shared chart-wide text format, not a separate object owned by the chart
        /// area.
        /// </summary>
        public IFont Font
        {
            get { return labelFormat.Font; }
        }

        public IChartFormat Format
        {
            get { return GetFormat(); }
        }

        /// <summary>
        /// Chart-wide text is never vertical; the setter drops whatever value it is given.
        /// </summary>
        bool DataLabelFormat.IDataLabelOptions.VerticalText
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Chart-wide text has no default rotation.
        /// </summary>
        int DataLabelFormat.IDataLabelOptions.DefaultRotation
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The argument is ignored; each call interns a new default font through CreateDefaultFont.
        /// </summary>
        FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool value)
        {
            return CreateDefaultFont();
        }

        /// <summary>
        /// The chart area has no automatic text of its own to generate, so null is returned.
        /// </summary>
        string DataLabelFormat.IDataLabelOptions.GetAutoText()
        {
            return null;
        }

        /// <summary>
        /// Returns the argument unchanged, so the caller's own decision stands.
        /// </summary>
        bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool value)
        {
            return value;
        }

        /// <summary>
        /// The chart-wide text never has a manual layout.
        /// </summary>
        bool DataLabelFormat.IDataLabelOptions.HasManualLayout
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Rotation is written only when the text format itself decides to write it.
        /// </summary>
        bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When chart-wide text changes, every child element first has its text fonts reapplied so
        /// it picks up the new default, and then the chart is notified. The Layout and Render flags
        /// make MarkChanged set both refresh bits unless the chart is suspended.
        /// </summary>
        void DataLabelFormat.IDataLabelOptions.OnTextChanged()
        {
            GetChart().ApplyDefaultTextFonts();
            Notify((ChartChangeKind)13, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }

        /// <summary>
        /// Ignored: the chart-wide default is not replaced through this route.
        /// </summary>
        void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord value)
        {
        }

        /// <summary>
        /// Fill and line format of the chart area, reached through the frame holder.
        /// </summary>
        internal ChartFormat GetFormat()
        {
            return formatHolder.GetFormat();
        }

        /// <summary>
        /// Returns the explicit run format when text properties exist; otherwise it interns a new
        /// default at size 200 each call. ChartImpl.ḥ forwards here, so this value is the base from
        /// which the title and other text build their fonts.
        /// </summary>
        internal FontRecord GetDefaultFont()
        {
            if (labelFormat.HasTextProperties)
            {
                return labelFormat.TextRunFormat;
            }
            return CreateDefaultFont();
        }

        internal DataLabelFormat GetLabelFormat()
        {
            return labelFormat;
        }

        internal ChartFrameFormat GetElement()
        {
            return formatHolder;
        }

        /// <summary>
        /// A chart bound to a shape takes its height from that shape; only a chart without a shape
        /// falls back to the stored field.
        /// </summary>
        internal double GetHeight()
        {
            ShapeFactory.ShapeImpl shape = GetChart().GetShape();
            if (shape != null)
            {
                return shape.Height;
            }
            return height;
        }

        /// <summary>
        /// Same rule as GetHeight: the shape's width wins whenever a shape exists.
        /// </summary>
        internal double GetWidth()
        {
            ShapeFactory.ShapeImpl shape = GetChart().GetShape();
            if (shape != null)
            {
                return shape.Width;
            }
            return width;
        }

        /// <summary>
        /// Fixed padding of 4.0 on each side horizontally, whatever the chart size.
        /// </summary>
        internal double GetHorizontalPadding()
        {
            return 4.0;
        }

        /// <summary>
        /// Fixed padding of 4.0 on each side vertically.
        /// </summary>
        internal double GetVerticalPadding()
        {
            return 4.0;
        }

        /// <summary>
        /// Fills in a font only when none exists, so explicit text properties are never replaced.
        /// The interned record is a shared, reference-counted item; AddReference gives the text
        /// body its own reference before SetFont stores it.
        /// </summary>
        internal void ApplyDefaultFont()
        {
            if (!labelFormat.HasTextProperties)
            {
                FontRecord font = CreateDefaultFont();
                ((SharedItem<FontRecord, FontRecord.FontTable>)font).AddReference();
                labelFormat.GetOrCreateTextBody().SetFont(font);
            }
        }

        /// <summary>
        /// Detaches the frame and disposes the text format against the sheet, then nulls both.
        /// Every member of this class dereferences these fields, so the object cannot be used after
        /// this call.
        /// </summary>
        internal void Destroy(Worksheet sheet)
        {
            formatHolder.Detach();
            labelFormat.Dispose(sheet);
            formatHolder = null;
            labelFormat = null;
        }

        /// <summary>
        /// Only the text format carries formula references here; the adjuster is passed to it so
        /// linked text follows the structural change.
        /// </summary>
        internal void Remap(FormulaCore.FormulaAdjuster context)
        {
            labelFormat.UpdateReferences(context);
        }

        /// <summary>
        /// Paired with CommitCache; ChartImpl.ResetCachedState and CommitCachedState call the two
        /// in that order around their work.
        /// </summary>
        internal void ResetCache()
        {
            labelFormat.ActivateSeries();
        }

        /// <summary>
        /// Closes the window opened by ResetCache for the text format's series.
        /// </summary>
        internal void CommitCache()
        {
            labelFormat.DeactivateSeries();
        }

        /// <summary>
        /// Copies both formats and all four bounds; the copy context lets references in the text be
        /// adjusted for the target sheet.
        /// </summary>
        internal void CopyFrom(ChartAreaImpl source, FormulaCore.CopyContext context)
        {
            formatHolder.CopyFrom(source.formatHolder);
            labelFormat.CopyFrom(source.labelFormat, context);
            height = source.height;
            width = source.width;
            left = source.left;
            top = source.top;
        }

        /// <summary>
        /// Puts the bounds at the origin with a default size of 684 by 468 and resets frame and
        /// text to defaults. The default font is attached only when createFont is true;
        /// ChartImpl.Initialize passes its Defaults option here.
        /// </summary>
        internal void Initialize(bool createFont)
        {
            left = (top = 0.0);
            width = 684.0;
            height = 468.0;
            formatHolder.ResetToDefaults();
            labelFormat.SetDefaults(true);
            if (createFont)
            {
                ApplyDefaultFont();
            }
        }

        /// <summary>
        /// Reads four 16.16 fixed-point values; the factor 1.52587890625E-05 is 1/65536, so a raw
        /// 98304 becomes 1.5. Left and top are read signed, width and height unsigned.
        /// </summary>
        internal void ReadBiff(BiffRecordStream reader)
        {
            double x = ((BiffStreamBase)reader).ReadInt32() * 1.52587890625E-05;
            double y = ((BiffStreamBase)reader).ReadInt32() * 1.52587890625E-05;
            double w = ((BiffStreamBase)reader).ReadUInt32() * 1.52587890625E-05;
            double h = ((BiffStreamBase)reader).ReadUInt32() * 1.52587890625E-05;
            // On a chart sheet the hosting shape's anchor is sized from this record, using the
            // recorded size only while useRecordedSize is set and the current fields otherwise.
            if (IsOnChartSheet())
            {
                double shapeWidth;
                double shapeHeight;
                if (GetChart().useRecordedSize)
                {
                    shapeWidth = w;
                    shapeHeight = h;
                }
                else
                {
                    shapeWidth = width;
                    shapeHeight = height;
                }
                GetChart().GetShape().GetClientAnchor().SetBoundsAndGrow(x, y, shapeWidth, shapeHeight);
            }
            // The fields always take the recorded values, whichever size went to the shape above.
            SetBounds(x, y, w, h);
        }

        /// <summary>
        /// Writes the stored bounds back as 16.16 fixed-point with rounding: 1.5 becomes 98304, the
        /// inverse of ReadBiff.
        /// </summary>
        internal void WriteBiff(BiffRecordStream writer)
        {
            double x = left;
            double y = top;
            double w = width;
            double h = height;
            // When the plot area layout has no valid position, width and height are taken from
            // GetWidth and GetHeight, so a hosting shape's current size is written instead of the
            // stored fields.
            if (!GetChart().plotArea.GetLayout().IsPositionValid)
            {
                w = GetWidth();
                h = GetHeight();
            }
            writer.WriteInt32((int)Math.Round(x * 65536.0));
            writer.WriteInt32((int)Math.Round(y * 65536.0));
            ((BiffStreamBase)writer).WriteUInt32((uint)Math.Round(w * 65536.0));
            ((BiffStreamBase)writer).WriteUInt32((uint)Math.Round(h * 65536.0));
        }

        /// <summary>
        /// Ignored on a chart sheet. Elsewhere the origin is reset to 0,0 along with the new size.
        /// </summary>
        internal void SetSize(double newWidth, double newHeight)
        {
            if (!IsOnChartSheet())
            {
                SetBounds(0.0, 0.0, newWidth, newHeight);
            }
        }

        private void SetBounds(double newLeft, double newTop, double newWidth, double newHeight)
        {
            left = newLeft;
            top = newTop;
            width = newWidth;
            height = newHeight;
        }

        /// <summary>
        /// The chart is found through the frame holder, so this only works before Destroy.
        /// </summary>
        private ChartImpl GetChart()
        {
            return formatHolder.GetOwnerChart();
        }

        /// <summary>
        /// True when the hosting worksheet's type is SheetType.Chart.
        /// </summary>
        private bool IsOnChartSheet()
        {
            return GetChart().IsChartSheet();
        }

        /// <summary>
        /// Takes a spare record from the workbook's font table, resets it to defaults and sets size
        /// 200, then interns it so the table's shared instance is returned. The result carries no
        /// reference for the caller; ApplyDefaultFont adds one before storing it.
        /// </summary>
        private FontRecord CreateDefaultFont()
        {
            FontRecord.FontTable fonts = GetChart().GetWorkbook().ᾏ();
            FontRecord result = fonts.TakeSpare();
            result.ResetToDefault();
            result.SetSize(200);
            return fonts.Intern(result);
        }

        /// <summary>
        /// Funnels notifications through the owning chart so MarkChanged and the sheet event both
        /// run.
        /// </summary>
        private void Notify(ChartChangeKind change, ModifyTypeInternal flags)
        {
            GetChart().NotifyChanged(change, flags);
        }

        /// <summary>
        /// Both holders get the chart; the DataLabelFormat also receives this object as its options
        /// source.
        /// </summary>
        internal ChartAreaImpl(ChartImpl chart)
        {
            formatHolder = new ChartFrameFormat(chart, FrameOwnerKind.ChartArea);
            labelFormat = new DataLabelFormat(chart, (DataLabelFormat.IDataLabelOptions)this);
        }
    }

    /// <summary>
    /// Snapshot of what the current chart groups imply: the overall chart type, the first group's
    /// family, axis usage per axis group and whether a data table is allowed. ChartImpl.ᾏ builds it
    /// lazily and MarkChanged drops it on ChartType changes, so it is always rebuilt whole rather
    /// than updated.
    /// </summary>
    internal class ChartTypeState
    {
        /// <summary>
        /// Collects, over every group on one axis group, which axes and features the chart types
        /// need. Flags only ever turn on in Add, so a later group never clears what an earlier one
        /// set.
        /// </summary>
        internal class AxisUsage
        {
            /// <summary>
            /// Number of groups added; the first one decides the axis-set kind.
            /// </summary>
            private int groupCount;

            private bool hasCategoryAxis;

            private bool hasOptionalCategoryAxis;

            private bool hasValueAxis;

            private bool hasOptionalValueAxis;

            private bool hasSeriesAxis;

            private bool hasRadarAxis;

            private bool hasDropLines;

            private bool isCategoryBased;

            private bool hasGridlines;

            private bool hasAxisTitles;

            private bool isRadar;

            /// <summary>
            /// Taken from the most recent group added, so with mixed groups the last one wins.
            /// </summary>
            private bool isHorizontal;

            /// <summary>
            /// Set by any Add call; reported by HasChartGroups.
            /// </summary>
            private bool isUsed;

            /// <summary>
            /// Axis-set kind chosen by the first group added, except that any Radar group
            /// overwrites it whenever it is added.
            /// </summary>
            private AxisSetKind direction;

            internal int GetGroupCount()
            {
                return groupCount;
            }

            internal bool HasRadarLabels()
            {
                return isRadar;
            }

            internal bool IsHorizontal()
            {
                return isHorizontal;
            }

            /// <summary>
            /// A radar axis does not count here; only category, series and value axes do.
            /// </summary>
            internal bool HasAnyAxis()
            {
                return hasCategoryAxis || hasSeriesAxis || hasValueAxis;
            }

            internal bool IsCategoryBased()
            {
                return isCategoryBased;
            }

            internal bool SupportsDropLines()
            {
                return hasDropLines;
            }

            /// <summary>
            /// Reads hasRadarAxis, while HasRadarLabels reads isRadar; Add sets both together for
            /// Radar.
            /// </summary>
            internal bool IsRadar()
            {
                return hasRadarAxis;
            }

            internal bool HasCategoryGridlines()
            {
                return hasGridlines;
            }

            internal bool HasChartGroups()
            {
                return isUsed;
            }

            internal bool HasAxisTitles()
            {
                return hasAxisTitles;
            }

            internal AxisSetKind GetLayout()
            {
                return direction;
            }

            /// <summary>
            /// Optional category and value flags are consulted only when includeOptional is true.
            /// The series axis has no optional form, and any other type answers false.
            /// </summary>
            internal bool HasAxis(AxisType type, bool includeOptional = false)
            {
                switch (type)
                {
                    case AxisType.Category:
                        return hasCategoryAxis || includeOptional && hasOptionalCategoryAxis;
                    case AxisType.Value:
                        return hasValueAxis || includeOptional && hasOptionalValueAxis;
                    case AxisType.Series:
                        return hasSeriesAxis;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Each call counts the group and takes its horizontal flag. Example: adding a Column
            /// group then a Line group leaves direction at Other from the first, groupCount at 2
            /// and isHorizontal from the Line group.
            /// </summary>
            internal void Add(ChartGroup group)
            {
                groupCount++;
                group.GetAxisGroup();
                isHorizontal = group.IsHorizontal();
                isUsed = true;
                // Only the first group picks the kind. Tests run bubble, scatter, then
                // stacked-100, so a group reporting more than one gets the earliest match.
                if (groupCount == 1)
                {
                    if (group.IsBubble())
                    {
                        direction = AxisSetKind.Bubble;
                    }
                    else if (group.IsScatter())
                    {
                        direction = AxisSetKind.Scatter;
                    }
                    else if (group.IsStacked100())
                    {
                        direction = AxisSetKind.Stacked100;
                    }
                    else
                    {
                        direction = AxisSetKind.Other;
                    }
                }
                // Each family turns on the axes it uses. Scatter gets no drop lines and is not
                // category based; 3-D area, line, bar and column add a series axis only with depth
                // layout; Surface always has one. Families not listed, such as Doughnut and Pie3D,
                // add nothing, so HasAnyAxis stays false for them.
                switch (group.GetChartFamily())
                {
                    case ChartTypeInternal.Area:
                    case ChartTypeInternal.Bar:
                    case ChartTypeInternal.Column:
                    case ChartTypeInternal.Line:
                        hasCategoryAxis = true;
                        hasDropLines = true;
                        isCategoryBased = true;
                        hasGridlines = true;
                        hasValueAxis = true;
                        hasAxisTitles = true;
                        return;
                    case ChartTypeInternal.Scatter:
                        hasCategoryAxis = true;
                        hasGridlines = true;
                        hasValueAxis = true;
                        hasAxisTitles = true;
                        return;
                    case ChartTypeInternal.Radar:
                        hasRadarAxis = true;
                        hasValueAxis = true;
                        isRadar = true;
                        // Radar replaces the kind chosen by the first group, whatever order the
                        // groups came in.
                        direction = AxisSetKind.Radar;
                        return;
                    case ChartTypeInternal.Area3D:
                    case ChartTypeInternal.Line3D:
                        hasCategoryAxis = true;
                        hasDropLines = true;
                        isCategoryBased = true;
                        hasGridlines = true;
                        hasValueAxis = true;
                        if (group.IsDepthLayout())
                        {
                            hasSeriesAxis = true;
                        }
                        hasAxisTitles = true;
                        return;
                    case ChartTypeInternal.Bar3D:
                    case ChartTypeInternal.Column3D:
                        hasCategoryAxis = true;
                        isCategoryBased = true;
                        hasGridlines = true;
                        hasValueAxis = true;
                        if (group.IsDepthLayout())
                        {
                            hasSeriesAxis = true;
                        }
                        hasAxisTitles = true;
                        return;
                    case ChartTypeInternal.Surface:
                        hasCategoryAxis = true;
                        hasDropLines = true;
                        hasGridlines = true;
                        hasValueAxis = true;
                        hasSeriesAxis = true;
                        hasAxisTitles = true;
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Owning chart, read when asking about its view3D state.
        /// </summary>
        private readonly ChartImpl chart;

        /// <summary>
        /// Public chart type: the first group's type, Combination once a second group exists, or a
        /// volume stock type for the special pair handled in the constructor.
        /// </summary>
        private ChartType chartType;

        /// <summary>
        /// Family of the first group only; later groups never change it.
        /// </summary>
        private ChartTypeInternal groupType;

        /// <summary>
        /// Axis usage for axis group 0; GetAxisUsage maps every nonzero index to secondaryAxes.
        /// </summary>
        private AxisUsage primaryAxes;

        private AxisUsage secondaryAxes;

        /// <summary>
        /// Starts true and is turned off by any group that cannot show a data table.
        /// </summary>
        private bool supportsDataTable;

        internal ChartType GetChartType()
        {
            return chartType;
        }

        internal ChartTypeInternal GetChartTypeInternal()
        {
            return groupType;
        }

        internal bool HasAxes()
        {
            return primaryAxes.HasAnyAxis() || secondaryAxes.HasAnyAxis();
        }

        internal bool AllowsDataTable()
        {
            return supportsDataTable;
        }

        /// <summary>
        /// True only when IsView3DRightAngle, which returns view3D.Is3D, is false and at least one
        /// axis exists on either axis group.
        /// </summary>
        internal bool HasAxesIn2D()
        {
            return !chart.IsView3DRightAngle() && HasAxes();
        }

        /// <summary>
        /// Any nonzero index maps to the secondary set, so 2 or -1 also return secondaryAxes.
        /// </summary>
        internal AxisUsage GetAxisUsage(int axisGroup)
        {
            if (axisGroup != 0)
            {
                return secondaryAxes;
            }
            return primaryAxes;
        }

        /// <summary>
        /// Walks the groups in list order, adding each one to the axis usage of its own axis group.
        /// The first group sets type and family; the second makes the type Combination, and later
        /// groups keep it.
        /// </summary>
        internal ChartTypeState(ChartImpl chart)
        {
            this.chart = chart;
            ChartGroup.ChartGroupCollection groups = chart.chartGroups;
            int count = groups.Count;
            supportsDataTable = true;
            primaryAxes = new AxisUsage();
            secondaryAxes = new AxisUsage();
            for (int i = 0; i < count; i++)
            {
                ChartGroup group = groups.GetList().GetItem(i);
                ChartType type = group.GetChartType();
                ChartTypeInternal kind = group.GetChartFamily();
                GetAxisUsage(group.GetAxisGroup()).Add(group);
                if (i == 0)
                {
                    chartType = type;
                    groupType = kind;
                }
                else if (i == 1)
                {
                    chartType = ChartType.Combination;
                    // The one exception to Combination: exactly two groups, the first a Column
                    // family, and the second StockHLC or StockOHLC, reads back as StockVHLC or
                    // StockVOHLC, matching what the ChartType setter builds. Example: Column plus
                    // StockOHLC gives StockVOHLC; the same pair plus a third group stays
                    // Combination.
                    if (count == 2 && groupType == ChartTypeInternal.Column)
                    {
                        switch (type)
                        {
                            case ChartType.StockHLC:
                                chartType = ChartType.StockVHLC;
                                break;
                            case ChartType.StockOHLC:
                                chartType = ChartType.StockVOHLC;
                                break;
                        }
                    }
                }
                // A chart-ex chart, or any group that is Doughnut or has a family value from 9
                // through 13, disables the data table. The unsigned subtraction tests both bounds
                // in one compare: value 8 wraps to a huge unsigned number and fails, 13 gives 4
                // and passes.
                if (chart.IsChartEx())
                {
                    supportsDataTable = false;
                }
                else if (kind == ChartTypeInternal.Doughnut || (uint)((int)kind - 9) <= 4u)
                {
                    supportsDataTable = false;
                }
            }
            // Each rebuild of the type state invalidates the plot area's automatic fill so it is
            // recomputed against the new state.
            chart.plotArea.GetFormat().InvalidateAutomatic(ChartFormatParts.Fill);
        }
    }

    /// <summary>
    /// Data table shown with the plot: four display flags plus a ChartLegend used to hold its frame
    /// format and text. It exists only while ChartImpl.dataTable is non-null, and the chart's
    /// getters also hide it when the chart type disallows tables.
    /// </summary>
    internal class DataTableImpl : IDataTable
    {
        /// <summary>
        /// Holder for the table's frame and text; created with the DataTable owner kind so it is
        /// not the chart's legend.
        /// </summary>
        private ChartLegend legendHolder;

        /// <summary>
        /// DataTableFlags bits: Initialize turns all on, ReadXml starts from none so missing
        /// elements read as false, and ReadBiff takes the raw 16-bit word unchanged.
        /// </summary>
        private DataTableFlags options;

        public IChartFormat Format
        {
            get
            {
                return GetFormat();
            }
        }

        /// <summary>
        /// Each border and key setter checks writability, flips one bit and notifies with
        /// Appearance alone, for which MarkChanged neither drops caches nor sets refresh bits.
        /// </summary>
        public bool HasBorderHorizontal
        {
            get
            {
                return (options & DataTableFlags.HorizontalBorders) != 0;
            }
            set
            {
                CheckWritable();
                SetOption(DataTableFlags.HorizontalBorders, value);
                Notify((ChartChangeKind)7, ModifyTypeInternal.Appearance);
            }
        }

        public bool HasBorderOutline
        {
            get
            {
                return (options & DataTableFlags.Outline) != 0;
            }
            set
            {
                CheckWritable();
                SetOption(DataTableFlags.Outline, value);
                Notify((ChartChangeKind)7, ModifyTypeInternal.Appearance);
            }
        }

        public bool HasBorderVertical
        {
            get
            {
                return (options & DataTableFlags.VerticalBorders) != 0;
            }
            set
            {
                CheckWritable();
                SetOption(DataTableFlags.VerticalBorders, value);
                Notify((ChartChangeKind)7, ModifyTypeInternal.Appearance);
            }
        }

        public bool ShowLegendKey
        {
            get
            {
                return (options & DataTableFlags.LegendKeys) != 0;
            }
            set
            {
                CheckWritable();
                SetOption(DataTableFlags.LegendKeys, value);
                Notify((ChartChangeKind)7, ModifyTypeInternal.Appearance);
            }
        }

        internal ChartLegend GetLegend()
        {
            return legendHolder;
        }

        /// <summary>
        /// The chart-wide default font reaches the table's text through its holder.
        /// </summary>
        internal void SetDefaultFont(FontRecord font)
        {
            legendHolder.ApplyRunFormat(font);
        }

        internal void ApplyDefaultFonts()
        {
            legendHolder.ResetText();
        }

        /// <summary>
        /// Releases the holder against the sheet and nulls it; every other member needs it, so the
        /// table is unusable afterwards.
        /// </summary>
        internal void Destroy(Worksheet sheet)
        {
            legendHolder.Release(sheet);
            legendHolder = null;
        }

        internal void Remap(FormulaCore.FormulaAdjuster context)
        {
            legendHolder.UpdateReferences(context);
        }

        /// <summary>
        /// Paired with CommitCache through ChartImpl.ResetCachedState and CommitCachedState.
        /// </summary>
        internal void ResetCache()
        {
            legendHolder.ActivateSeries();
        }

        internal void CommitCache()
        {
            legendHolder.DeactivateSeries();
        }

        /// <summary>
        /// Copies holder content with the context so text references fit the target, then the flag
        /// word.
        /// </summary>
        internal void CopyFrom(DataTableImpl source, FormulaCore.CopyContext context)
        {
            legendHolder.CopyFrom(source.legendHolder, context);
            options = source.options;
        }

        /// <summary>
        /// New tables show every border and the legend keys.
        /// </summary>
        internal void Initialize()
        {
            options = DataTableFlags.All;
            legendHolder.SetDefaults();
        }

        /// <summary>
        /// Flags start from none so only elements present and true turn bits on. Unknown children
        /// go through SkipIgnorable and extLst is skipped whole.
        /// </summary>
        internal void ReadXml(StyleElementReader reader)
        {
            options = DataTableFlags.None;
            reader.ReadElement(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                    case "showHorzBorder":
                        SetOption(DataTableFlags.HorizontalBorders, reader.ReadFlag());
                        break;
                    case "showVertBorder":
                        SetOption(DataTableFlags.VerticalBorders, reader.ReadFlag());
                        break;
                    case "showOutline":
                        SetOption(DataTableFlags.Outline, reader.ReadFlag());
                        break;
                    case "showKeys":
                        SetOption(DataTableFlags.LegendKeys, reader.ReadFlag());
                        break;
                    case "spPr":
                        legendHolder.GetFormat().ReadShapeProperties(reader);
                        break;
                    case "txPr":
                        legendHolder.GetText().ReadTextProperties(reader);
                        break;
                    case "extLst":
                        reader.SkipElement();
                        break;
                    default:
                        ((XmlPartReader)reader).SkipIgnorable();
                        break;
                }
            }));
        }

        /// <summary>
        /// All four flags are written explicitly, even when false, followed by shape and text
        /// properties.
        /// </summary>
        internal void WriteXml(XmlPartWriter writer)
        {
            writer.WriteStartElement("c", "dTable");
            writer.WriteExplicitBoolElement("c", "showHorzBorder", HasBorderHorizontal);
            writer.WriteExplicitBoolElement("c", "showVertBorder", HasBorderVertical);
            writer.WriteExplicitBoolElement("c", "showOutline", HasBorderOutline);
            writer.WriteExplicitBoolElement("c", "showKeys", ShowLegendKey);
            legendHolder.GetFormat().WriteShapeProperties(writer, false);
            legendHolder.GetText().WriteTextProperties(writer, "txPr", false, false);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The Dat record holds only the flag word. ChartImpl.ReadBiff then sets its current legend
        /// object to this table's holder, so the following frame and text records land in it.
        /// </summary>
        internal void ReadBiff(BiffRecordStream reader)
        {
            options = (DataTableFlags)((BiffStreamBase)reader).ReadUInt16();
        }

        /// <summary>
        /// The Dat record, then a Begin/End block containing the holder's records, the nesting that
        /// ReadBiff's depth tracking expects.
        /// </summary>
        internal void WriteBiff(BiffRecordStream writer)
        {
            writer.BeginRecord(BiffRecordStream.RecordType.Dat);
            ((BiffStreamBase)writer).WriteUInt16((int)options);
            writer.EndRecord();
            writer.WriteBegin();
            legendHolder.WriteBiff(writer);
            writer.WriteEnd();
        }

        private ChartImpl GetChart()
        {
            return legendHolder.GetChart();
        }

        private ChartFormat GetFormat()
        {
            return legendHolder.GetFormat();
        }

        private void CheckWritable()
        {
            GetChart().CheckWritable();
        }

        private void Notify(ChartChangeKind change, ModifyTypeInternal flags)
        {
            GetChart().NotifyChanged(change, flags);
        }

        /// <summary>
        /// Sets or clears one flag bit, leaving the others untouched.
        /// </summary>
        private void SetOption(DataTableFlags option, bool value)
        {
            if (value)
            {
                options |= option;
            }
            else
            {
                options &= ~option;
            }
        }

        /// <summary>
        /// Only the holder is created here; the flags stay at zero until Initialize, ReadXml,
        /// ReadBiff or CopyFrom set them.
        /// </summary>
        internal DataTableImpl(ChartImpl chart)
        {
            legendHolder = new ChartLegend(chart, FrameOwnerKind.DataTable);
        }
    }

    /// <summary>
    /// Plot area: a frame format plus an ElementLayout. Setting Left, Top, Width or Height clears
    /// IsSpecialCustom, a state that ChartImpl.HasVisibleContent and the BIFF ShtProps bit both
    /// read.
    /// </summary>
    internal class PlotAreaImpl : IPlotArea, ElementLayout.ILayoutHost
    {
        private ChartFrameFormat formatHolder;

        private ElementLayout layout;

        public IChartFormat Format
        {
            get
            {
                return GetFormat();
            }
        }

        /// <summary>
        /// Setting any of the four size and offset values also clears IsSpecialCustom on the
        /// layout.
        /// </summary>
        public double Height
        {
            get
            {
                return layout.Height;
            }
            set
            {
                layout.Height = value;
                layout.IsSpecialCustom = false;
            }
        }

        public double Left
        {
            get
            {
                return layout.OffsetX;
            }
            set
            {
                layout.OffsetX = value;
                layout.IsSpecialCustom = false;
            }
        }

        /// <summary>
        /// Unlike the four size and offset setters, a position change leaves IsSpecialCustom as it
        /// is.
        /// </summary>
        public ChartElementPosition Position
        {
            get
            {
                return layout.Position;
            }
            set
            {
                layout.Position = value;
            }
        }

        public double Top
        {
            get
            {
                return layout.OffsetY;
            }
            set
            {
                layout.OffsetY = value;
                layout.IsSpecialCustom = false;
            }
        }

        public double Width
        {
            get
            {
                return layout.Width;
            }
            set
            {
                layout.Width = value;
                layout.IsSpecialCustom = false;
            }
        }

        ChartImpl ElementLayout.ILayoutHost.Chart
        {
            get
            {
                return GetChart();
            }
        }

        /// <summary>
        /// The plot area always reports that legacy layout data is needed and that its size is
        /// known.
        /// </summary>
        bool ElementLayout.ILayoutHost.IsXlsLayoutNeeded
        {
            get
            {
                return true;
            }
        }

        bool ElementLayout.ILayoutHost.IsSizeKnown
        {
            get
            {
                return true;
            }
        }

        internal ChartFormat GetFormat()
        {
            return formatHolder.GetFormat();
        }

        internal ChartFrameFormat GetElement()
        {
            return formatHolder;
        }

        internal ElementLayout GetLayout()
        {
            return layout;
        }

        /// <summary>
        /// The layout's ChartElementManualLayout object, which the BIFF position records read into
        /// and write from.
        /// </summary>
        internal ElementLayout GetComputedLayout()
        {
            return layout.ChartElementManualLayout;
        }

        internal void CopyFrom(PlotAreaImpl source, FormulaCore.CopyContext context)
        {
            formatHolder.CopyFrom(source.formatHolder);
            layout.CopyFrom(source.layout);
        }

        /// <summary>
        /// Detaches the frame and resets the layout before nulling both fields; the plot area is
        /// unusable afterwards.
        /// </summary>
        internal void Destroy(Worksheet sheet)
        {
            formatHolder.Detach();
            layout.Reset();
            formatHolder = null;
            layout = null;
        }

        /// <summary>
        /// Clears position values on the layout and on the companion object returned by
        /// CreateChartElementEx, so neither keeps an old position.
        /// </summary>
        internal void Reset()
        {
            formatHolder.ResetToDefaults();
            layout.ClearPositionValues();
            layout.CreateChartElementEx().ClearPositionValues();
        }

        /// <summary>
        /// Called from ChartImpl.ReadBiff for the AxisParent record of axis group 0, reading into
        /// the computed layout.
        /// </summary>
        internal void ReadPositionBiff(BiffRecordStream reader)
        {
            GetComputedLayout().ReadAutoLayoutXLS(reader);
        }

        /// <summary>
        /// Written inside each AxisParent record by ChartImpl.WriteBiff, once for every axis group.
        /// </summary>
        internal void WritePositionBiff(BiffRecordStream writer)
        {
            GetComputedLayout().WriteLayoutValuesXLS(writer);
        }

        /// <summary>
        /// The primary flag tells the layout whether it is writing for axis group 0.
        /// </summary>
        internal void WriteLayoutBiff(BiffRecordStream writer, bool primary)
        {
            layout.WriteAutomaticXLS(writer, primary);
        }

        private ChartImpl GetChart()
        {
            return formatHolder.GetOwnerChart();
        }

        /// <summary>
        /// The layout receives this object as its host, which answers through the ILayoutHost
        /// members above.
        /// </summary>
        internal PlotAreaImpl(ChartImpl chart)
        {
            formatHolder = new ChartFrameFormat(chart, FrameOwnerKind.PlotArea);
            layout = new ElementLayout(this);
        }
    }

    /// <summary>
    /// Holds which chart element is the current format target; Reset points it at the chart area
    /// and Clear resets the target.
    /// </summary>
    internal class ChartFormatState
    {
        private ChartImpl chart;

        private ChartElementTarget target;

        internal bool IsSet()
        {
            return target.HasTarget();
        }

        internal ChartElementKind GetStyle()
        {
            return target.GetKind();
        }

        internal void Clear()
        {
            target.Reset();
        }

        /// <summary>
        /// Drops the chart reference only; the target object is kept.
        /// </summary>
        internal void Destroy()
        {
            chart = null;
        }

        internal void Reset()
        {
            Set(ChartElementKind.ChartArea);
        }

        internal void Set(ChartElementKind value)
        {
            target.Init(value);
        }

        internal ChartFormatState(ChartImpl chart)
        {
            this.chart = chart;
            target = new ChartElementTarget();
        }
    }

    /// <summary>
    /// One of the floor, back wall or side wall. It supplies its own defaults to its ChartFormat
    /// through IFormatSource, choosing them by kind.
    /// </summary>
    internal class WallFloorImpl : IFloor, IWalls, ChartFormat.IFormatSource
    {
        private ChartImpl chart;

        private ChartFormat format;

        private WallKind kind;

        /// <summary>
        /// Thickness read from XML and kept by CopyFrom; ReadXml only accepts 0 through 100 and
        /// Reset sets it to 0.
        /// </summary>
        private ushort thickness;

        public IChartFormat Format
        {
            get
            {
                return format;
            }
        }

        ChartImpl ChartFormat.IFormatSource.GetChart()
        {
            return chart;
        }

        /// <summary>
        /// Walls and floor carry only fill and line parts.
        /// </summary>
        ChartFormatParts ChartFormat.IFormatSource.GetParts()
        {
            return ChartFormatParts.Fill | ChartFormatParts.Line;
        }

        void ChartFormat.IFormatSource.Prepare(ChartFormatParts value)
        {
        }

        /// <summary>
        /// The kind whose value is 0 gets palette entry 23 as its fill color, other kinds the
        /// window system color; all fills are solid.
        /// </summary>
        void ChartFormat.IFormatSource.GetFillColorDefaults(out SpreadsheetGear.Color color, out ChartFillKind fill)
        {
            if ((int)GetKind() == 0)
            {
                color = chart.GetWorkbook().GetPaletteColor(23);
            }
            else
            {
                color = SpreadsheetGear.SystemColors.Window;
            }
            fill = ChartFillKind.Solid;
        }

        /// <summary>
        /// Every kind gets the window-text color with a solid hairline.
        /// </summary>
        void ChartFormat.IFormatSource.GetLineColorDefaults(out SpreadsheetGear.Color color, out ChartLinePattern line, out ChartLineWeight weight)
        {
            color = SpreadsheetGear.SystemColors.WindowText;
            line = ChartLinePattern.Solid;
            weight = ChartLineWeight.Hairline;
        }

        /// <summary>
        /// Theme-based default fill is none for every kind.
        /// </summary>
        void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor color, out ChartFillKind fill)
        {
            color = new ThemeColor((ThemeColor.SystemColorKind)0);
            fill = ChartFillKind.None;
        }

        /// <summary>
        /// Theme line color comes from system kind 1; the line is solid only for the kind whose
        /// value is 0 and none for the others, always at weight 0.75.
        /// </summary>
        void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor color, out ChartLinePattern line, out float weight)
        {
            color = new ThemeColor((ThemeColor.SystemColorKind)1);
            if ((int)GetKind() == 0)
            {
                line = ChartLinePattern.Solid;
            }
            else
            {
                line = ChartLinePattern.None;
            }
            weight = 0.75f;
        }

        void ChartFormat.IFormatSource.OnChanged(PropertyCategory value)
        {
        }

        internal ChartFormat GetFormat()
        {
            return format;
        }

        internal void CopyFrom(WallFloorImpl source)
        {
            format.CopyFrom(source.format);
            thickness = source.thickness;
        }

        internal void Destroy()
        {
            chart = null;
            format = null;
        }

        /// <summary>
        /// Returns the format to automatic and the thickness to 0.
        /// </summary>
        internal void Reset()
        {
            format.ResetToAutomatic();
            thickness = 0;
        }

        /// <summary>
        /// A thickness outside 0 through 100 makes the reader throw as corrupt: 100 is kept, 101
        /// fails. spPr and pictureOptions go to the format, extLst is skipped whole and anything
        /// else goes through SkipIgnorable.
        /// </summary>
        internal void ReadXml(StyleElementReader reader)
        {
            reader.ReadElement(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                    case "thickness":
                        {
                            int value = reader.ReadSingleValInt();
                            if (value < 0 || value > 100)
                            {
                                reader.ThrowCorrupt();
                            }
                            thickness = (ushort)value;
                            break;
                        }
                    case "spPr":
                        format.ReadShapeProperties(reader);
                        break;
                    case "pictureOptions":
                        format.ReadPictureOptions(reader);
                        break;
                    case "extLst":
                        reader.SkipElement();
                        break;
                    default:
                        ((XmlPartReader)reader).SkipIgnorable();
                        break;
                }
            }));
        }

        /// <summary>
        /// Emits nothing unless the chart's view3D is set, so a chart without a 3-D view writes no
        /// wall or floor elements.
        /// </summary>
        internal void WriteXml(XmlPartWriter writer, string elementName)
        {
            if (chart.GetView3D().Is3D())
            {
                writer.WriteStartElement("c", elementName);
                writer.WriteCountValElement("c", "thickness", 0);
                format.WriteShapeProperties(writer, false);
                writer.WriteEndElement();
            }
        }

        private WallKind GetKind()
        {
            return kind;
        }

        /// <summary>
        /// Format is created last because it calls back into this object as its source.
        /// </summary>
        internal WallFloorImpl(ChartImpl chart, WallKind kind)
        {
            this.chart = chart;
            this.kind = kind;
            format = new ChartFormat(this);
        }
    }

    /// <summary>
    /// 3-D view settings kept as short integers plus a Chart3DFlags word. isSet records whether the
    /// chart has a 3-D view at all; both writers skip everything while it is false, and
    /// Check3DWritable refuses 3-D setters.
    /// </summary>
    internal class View3DImpl
    {
        private ChartImpl chart;

        /// <summary>
        /// Turned on by either reader and turned off by Reset; read by Is3D.
        /// </summary>
        private bool isSet;

        private short rotation;

        private short elevation;

        private short perspective;

        private short heightPercent;

        private short depthPercent;

        private short gapDepth;

        /// <summary>
        /// Perspective, auto-scaling and NotPie bits, plus any other bits read from BIFF, which
        /// WriteBiff passes through unchanged.
        /// </summary>
        private Chart3DFlags flags;

        internal short GetDepthPercent()
        {
            return depthPercent;
        }

        internal void SetDepthPercent(short value)
        {
            depthPercent = value;
        }

        internal short GetElevation()
        {
            return elevation;
        }

        internal void SetElevation(short value)
        {
            elevation = value;
        }

        internal short GetGapDepth()
        {
            return gapDepth;
        }

        internal void SetGapDepth(short value)
        {
            gapDepth = value;
        }

        internal short GetHeightPercent()
        {
            return heightPercent;
        }

        internal void SetHeightPercent(short value)
        {
            heightPercent = value;
        }

        internal bool Is3D()
        {
            return isSet;
        }

        internal void Set3D(bool value)
        {
            isSet = value;
        }

        internal bool IsAutoScaling()
        {
            return (flags & Chart3DFlags.AutoScaling) != 0;
        }

        internal void SetAutoScaling(bool value)
        {
            if (value)
            {
                flags |= Chart3DFlags.AutoScaling;
            }
            else
            {
                flags &= ~Chart3DFlags.AutoScaling;
            }
        }

        internal bool IsClustered()
        {
            return (flags & Chart3DFlags.Clustered) != 0;
        }

        internal void SetClustered(bool value)
        {
            if (value)
            {
                flags |= Chart3DFlags.Clustered;
            }
            else
            {
                flags &= ~Chart3DFlags.Clustered;
            }
        }

        internal bool HasPerspective()
        {
            return (flags & Chart3DFlags.Perspective) != 0;
        }

        internal void SetPerspectiveEnabled(bool value)
        {
            if (value)
            {
                flags |= Chart3DFlags.Perspective;
            }
            else
            {
                flags &= ~Chart3DFlags.Perspective;
            }
        }

        /// <summary>
        /// True for elevation 90 with rotation 0, the pair SetDefaultAngles(true) assigns.
        /// </summary>
        internal bool IsTopView()
        {
            return elevation == 90 && rotation == 0;
        }

        internal short GetPerspective()
        {
            return perspective;
        }

        internal void SetPerspective(short value)
        {
            perspective = value;
        }

        internal short GetRotation()
        {
            return rotation;
        }

        internal void SetRotation(short value)
        {
            rotation = value;
        }

        /// <summary>
        /// Copies every field, including isSet, so a copy of a 2-D view stays off.
        /// </summary>
        internal void CopyFrom(View3DImpl source)
        {
            isSet = source.isSet;
            depthPercent = source.depthPercent;
            elevation = source.elevation;
            flags = source.flags;
            gapDepth = source.gapDepth;
            heightPercent = source.heightPercent;
            perspective = source.perspective;
            rotation = source.rotation;
        }

        /// <summary>
        /// Defaults are rotation 20, elevation 15, perspective 30, height and depth 100 and gap
        /// 150, with perspective, auto-scaling and NotPie on. isSet is cleared, so the view stays
        /// off until a reader or caller sets it.
        /// </summary>
        internal void Reset()
        {
            isSet = false;
            rotation = 20;
            elevation = 15;
            perspective = 30;
            heightPercent = 100;
            depthPercent = 100;
            gapDepth = 150;
            flags = Chart3DFlags.Perspective | Chart3DFlags.AutoScaling | Chart3DFlags.NotPie;
        }

        /// <summary>
        /// Finding a view3D element at all turns the view on. Each child is range-checked with a
        /// default when val is absent: rotX -90 to 90 (default 0), hPercent 5 to 500, rotY 0 to
        /// 360, depthPercent 1 to 2000, perspective 0 to 200 (default 30).
        /// </summary>
        internal void ReadXml(StyleElementReader reader)
        {
            isSet = true;
            reader.ReadElement(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                    case "rotX":
                        // rotX maps to elevation and rotY to rotation, not the other way around.
                        elevation = (short)reader.ReadOptionalIntVal(-90, 90, 0);
                        break;
                    case "hPercent":
                        // An explicit hPercent switches auto-scaling off.
                        SetAutoScaling(false);
                        heightPercent = (short)reader.ReadOptionalIntVal(5, 500, 100);
                        break;
                    case "rotY":
                        rotation = (short)reader.ReadOptionalIntVal(0, 360, 0);
                        // The rotation read is also handed to the reader's chart converter.
                        reader.GetChartConverter().SetChartIndex(rotation);
                        break;
                    case "depthPercent":
                        depthPercent = (short)reader.ReadOptionalIntVal(1, 2000, 100);
                        break;
                    case "rAngAx":
                        // rAngAx true means right-angle axes, so perspective takes the negation. A
                        // perspective element turns it back on regardless, so rAngAx 1 followed by
                        // perspective ends with perspective enabled.
                        SetPerspectiveEnabled(!reader.ReadFlag());
                        break;
                    case "perspective":
                        perspective = (short)reader.ReadOptionalIntVal(0, 200, 30);
                        SetPerspectiveEnabled(true);
                        break;
                    case "extLst":
                        reader.SkipElement();
                        break;
                    default:
                        ((XmlPartReader)reader).SkipIgnorable();
                        break;
                }
            }));
        }

        /// <summary>
        /// Writes nothing when the view is off. hPercent appears only without auto-scaling,
        /// depthPercent only when not 100, and perspective only while enabled; rAngAx is always
        /// written as the inverse of that flag.
        /// </summary>
        internal void WriteXml(XmlPartWriter writer)
        {
            if (!isSet)
            {
                return;
            }
            writer.WriteStartElement("c", "view3D");
            writer.WriteIndexValElement("c", "rotX", (int)elevation);
            if (!IsAutoScaling())
            {
                writer.WriteNumberValElement("c", "hPercent", (int)heightPercent);
            }
            int rotY;
            // For a pie first group, rotY comes from its first-slice angle, since the BIFF reader
            // moves pie rotation into the group.
            ChartGroup group = chart.ᵰ();
            if (group.GetPlotKind() == ChartGroupType.Pie)
            {
                rotY = group.GetFirstSliceAngle();
            }
            else
            {
                rotY = rotation;
            }
            writer.WriteNumberValElement("c", "rotY", rotY);
            if (depthPercent != 100)
            {
                writer.WriteNumberValElement("c", "depthPercent", (int)depthPercent);
            }
            writer.WriteExplicitBoolElement("c", "rAngAx", !HasPerspective());
            if (HasPerspective())
            {
                writer.WriteNumberValElement("c", "perspective", (int)perspective);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads seven 16-bit fields in record order: rotation, elevation, perspective, height
        /// percent, depth percent, gap depth and flags. The switch below then adjusts settings by
        /// the current group's plot kind.
        /// </summary>
        internal void ReadBiff(BiffRecordStream reader, ChartGroup group)
        {
            isSet = true;
            rotation = ((BiffStreamBase)reader).ReadInt16();
            elevation = ((BiffStreamBase)reader).ReadInt16();
            perspective = ((BiffStreamBase)reader).ReadInt16();
            heightPercent = ((BiffStreamBase)reader).ReadInt16();
            depthPercent = ((BiffStreamBase)reader).ReadInt16();
            gapDepth = ((BiffStreamBase)reader).ReadInt16();
            flags = (Chart3DFlags)((BiffStreamBase)reader).ReadUInt16();
            switch (group.GetPlotKind())
            {
                // Horizontal bars get perspective off with its value reset to 30; every bar group
                // loses auto-scaling.
                case ChartGroupType.Bar:
                    if (group.IsHorizontal())
                    {
                        SetPerspectiveEnabled(false);
                        perspective = 30;
                    }
                    SetAutoScaling(false);
                    break;
                // Pie: auto-scaling only when height is 100, perspective forced on with value 0,
                // and the record's rotation becomes the group's first-slice angle. Example: a
                // record rotation of 90 gives FirstSliceAngle 90.
                case ChartGroupType.Pie:
                    if (heightPercent == 100)
                    {
                        SetAutoScaling(true);
                    }
                    SetPerspectiveEnabled(true);
                    perspective = 0;
                    group.SetFirstSliceAngle((int)rotation);
                    break;
                // Every other plot kind loses auto-scaling, whatever the record's flags said.
                default:
                    SetAutoScaling(false);
                    break;
            }
        }

        /// <summary>
        /// Derives the written flags instead of writing the stored ones: perspective on implies
        /// auto-scaling on, and perspective off writes perspective 30 with auto-scaling off. Only
        /// the written copies change; stored fields stay as they are.
        /// </summary>
        internal void WriteBiff(BiffRecordStream writer, ChartGroup group)
        {
            if (!isSet)
            {
                return;
            }
            bool autoScaling = IsAutoScaling();
            bool usePerspective = HasPerspective();
            bool flag3 = true;
            short perspectiveValue = perspective;
            short rotationValue = rotation;
            short elevationValue = elevation;
            if (usePerspective)
            {
                autoScaling = true;
            }
            else
            {
                perspectiveValue = 30;
                autoScaling = false;
            }
            switch (group.GetPlotKind())
            {
                // Horizontal bars drop perspective and clamp rotation and elevation to 0 through
                // 44. Example: rotation 60 and elevation -10 are written as 44 and 0.
                case ChartGroupType.Bar:
                    if (group.IsHorizontal())
                    {
                        usePerspective = false;
                        if (rotationValue < 0)
                        {
                            rotationValue = 0;
                        }
                        if (rotationValue > 44)
                        {
                            rotationValue = 44;
                        }
                        if (elevationValue < 0)
                        {
                            elevationValue = 0;
                        }
                        if (elevationValue > 44)
                        {
                            elevationValue = 44;
                        }
                    }
                    break;
                // Pie writes the first-slice angle as rotation and clears perspective,
                // auto-scaling and NotPie.
                case ChartGroupType.Pie:
                    rotationValue = (short)group.GetFirstSliceAngle();
                    flag3 = (usePerspective = (autoScaling = false));
                    break;
            }
            // Starts from the stored flags, so bits not handled here pass through unchanged.
            Chart3DFlags recordFlags = flags;
            if (usePerspective)
            {
                recordFlags |= Chart3DFlags.Perspective;
            }
            else
            {
                recordFlags &= ~Chart3DFlags.Perspective;
            }
            if (autoScaling)
            {
                recordFlags |= Chart3DFlags.AutoScaling;
            }
            else
            {
                recordFlags &= ~Chart3DFlags.AutoScaling;
            }
            if (flag3)
            {
                recordFlags |= Chart3DFlags.NotPie;
            }
            else
            {
                recordFlags &= ~Chart3DFlags.NotPie;
            }
            writer.BeginRecord(BiffRecordStream.RecordType.Chart3d);
            writer.WriteInt16((int)rotationValue);
            writer.WriteInt16((int)elevationValue);
            writer.WriteInt16((int)perspectiveValue);
            writer.WriteInt16((int)heightPercent);
            writer.WriteInt16((int)depthPercent);
            writer.WriteInt16((int)gapDepth);
            ((BiffStreamBase)writer).WriteUInt16((int)recordFlags);
            writer.EndRecord();
        }

        /// <summary>
        /// flat gives a top view (elevation 90, rotation 0, perspective 0); otherwise the same
        /// angles Reset uses.
        /// </summary>
        internal void SetDefaultAngles(bool flat)
        {
            if (flat)
            {
                elevation = 90;
                rotation = 0;
                perspective = 0;
            }
            else
            {
                elevation = 15;
                rotation = 20;
                perspective = 30;
            }
        }

        /// <summary>
        /// No defaults are set here; the chart's Initialize calls Reset.
        /// </summary>
        internal View3DImpl(ChartImpl chart)
        {
            this.chart = chart;
        }
    }

    /// <summary>
    /// Chart title: a ChartTextLabel over a DataLabelFormat, with title-specific defaults of bold
    /// text at size 360 and the text "Chart Title".
    /// </summary>
    internal class ChartTitleImpl : ChartTextLabel, IChartTitle
    {
        /// <summary>
        /// Font of the title's own text format.
        /// </summary>
        public IFont Font
        {
            get
            {
                return GetFormat().Font;
            }
        }

        public IChartFormat Format
        {
            get
            {
                return GetChartFormat();
            }
        }

        public bool IncludeInLayout
        {
            get
            {
                return GetLayout().IsOverlay;
            }
            set
            {
                GetLayout().IsOverlay = value;
            }
        }

        public double Left
        {
            get
            {
                return GetLayout().OffsetX;
            }
            set
            {
                GetLayout().OffsetX = value;
            }
        }

        public int Orientation
        {
            get
            {
                return GetTextRotation();
            }
            set
            {
                SetTextRotation(value);
            }
        }

        public ChartElementPosition Position
        {
            get
            {
                return GetLayout().Position;
            }
            set
            {
                GetLayout().Position = value;
            }
        }

        /// <summary>
        /// Null or empty text removes the title from the chart through HasTitle = false, which
        /// destroys this object, instead of storing empty text.
        /// </summary>
        public string Text
        {
            get
            {
                return GetText(false);
            }
            set
            {
                if (value != null && value.Length > 0)
                {
                    SetLabelText(value);
                }
                else
                {
                    GetModel().HasTitle = false;
                }
            }
        }

        public double Top
        {
            get
            {
                return GetLayout().OffsetY;
            }
            set
            {
                GetLayout().OffsetY = value;
            }
        }

        /// <summary>
        /// The flag is ignored; the chart-area default font is returned.
        /// </summary>
        internal override FontRecord GetDefaultFont(bool value)
        {
            return GetModel().ḥ();
        }

        /// <summary>
        /// Placeholder text used while the title has no text of its own.
        /// </summary>
        internal override string GetDefaultText()
        {
            return "Chart Title";
        }

        internal override bool HasDefaultText()
        {
            return true;
        }

        /// <summary>
        /// Always answers true, whatever value is passed.
        /// </summary>
        internal override bool ResolveAutoScale(bool value)
        {
            return true;
        }

        /// <summary>
        /// Same as the Text getter but passes true to GetText.
        /// </summary>
        internal string 셳()
        {
            return GetText(true);
        }

        /// <summary>
        /// Goes through the Text property, so an empty value removes the title.
        /// </summary>
        internal void SetText(string value)
        {
            Text = value;
        }

        /// <summary>
        /// Returns true only when it created a font. ChartImpl.ReadBiff negates the result,
        /// treating a title that already had a font as linked.
        /// </summary>
        internal bool ApplyDefaultFont()
        {
            if (!GetFormat().HasTextProperties)
            {
                FontRecord font = CreateDefaultFont();
                ((SharedItem<FontRecord, FontRecord.FontTable>)font).AddReference();
                GetFormat().GetOrCreateTextBody().SetFont(font);
                return true;
            }
            return false;
        }

        internal override void Destroy(Worksheet sheet)
        {
            base.Destroy(sheet);
        }

        internal override void OnFontChanged()
        {
            뽔((ChartChangeKind)4, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }

        /// <summary>
        /// Fills only unset attributes: bold on and size 360, each marked as set so a later call
        /// leaves them alone.
        /// </summary>
        internal override void ApplyFontDefaults(FontRecord font)
        {
            if (!font.IsBoldSet())
            {
                font.SetBold(true);
                font.SetBoldSet(true);
            }
            if (!font.IsSizeSet())
            {
                font.SetSize(360);
                font.SetSizeSet(true);
            }
        }

        /// <summary>
        /// Copies the chart-area default font, then forces bold and size 360 and interns the
        /// result. The caller adds the reference before storing it, as ApplyDefaultFont does.
        /// </summary>
        private FontRecord CreateDefaultFont()
        {
            ChartImpl chart = GetModel();
            FontRecord.FontTable fonts = chart.GetWorkbook().ᾏ();
            FontRecord result = fonts.TakeSpare();
            result.CopyFrom(chart.ḥ());
            result.SetBold(true);
            result.SetSize(360);
            return fonts.Intern(result);
        }

        /// <summary>
        /// The title wraps the given format; GetOrCreateTitle and ChartImpl.ReadBiff's ObjectLink
        /// branch supply it.
        /// </summary>
        internal ChartTitleImpl(DataLabelFormat format)
            : base(format)
        {
        }
    }

    /// <summary>
    /// Chart-level protection flags. The Is...Protected methods combine them with sheet protection
    /// and with the hosting shape's ClientChart.
    /// </summary>
    private bool protectData;

    private bool protectFormatting;

    private bool protectSelection;

    /// <summary>
    /// Hosting worksheet; a chart sheet has Type SheetType.Chart. Destroy nulls it.
    /// </summary>
    private Worksheet sheet;

    /// <summary>
    /// Shared with the sheet when the chart is embedded in the chart sheet's own shapes, and a
    /// private instance otherwise (see the constructor).
    /// </summary>
    private Worksheet.PageSetup2 pageSetup;

    /// <summary>
    /// Drawing shape hosting the chart; GetHeight and HasShape check it against null.
    /// </summary>
    private ShapeFactory.ShapeImpl shape;

    /// <summary>
    /// User shapes drawn on the chart itself; created lazily by GetOrCreateShapes and null until
    /// then.
    /// </summary>
    private ShapeFactory.ShapeImpl.ShapeCollection shapes;

    private ChartGroup.ChartGroupCollection chartGroups;

    private ChartSeries2.SeriesCollection2 seriesCollection;

    private ChartAxisGroup.AxisGroups axes;

    private ChartAreaImpl chartArea;

    private PlotAreaImpl plotArea;

    private WallFloorImpl floor;

    private WallFloorImpl backWall;

    private WallFloorImpl sideWall;

    private ChartFormatState formatState;

    /// <summary>
    /// Lazily built by ᾏ and nulled by MarkChanged when ChartType changes arrive.
    /// </summary>
    private ChartTypeState typeState;

    /// <summary>
    /// Computed layout; EnsureLayoutCache creates it and MarkChanged drops it on Series changes.
    /// </summary>
    private ChartLayout layoutCache;

    private View3DImpl view3D;

    private ChartTitleImpl chartTitle;

    private ChartLegend legend;

    private DataTableImpl dataTable;

    private DisplayBlanksAs displayBlanksAs;

    /// <summary>
    /// Pending-refresh bits set by MarkChanged and consumed by FireChanged; Suspend replaces them
    /// all with Suspended, which blocks both.
    /// </summary>
    private ChartRefreshFlags refreshFlags;

    private bool plotVisibleOnly;

    /// <summary>
    /// The NoSizeWithWindow bit of the ShtProps record; it chooses which size sizes a chart sheet's
    /// shape.
    /// </summary>
    private bool useRecordedSize;

    /// <summary>
    /// With lastCalcVersion, the stamp RefreshCache compares against the workbook's id counter and
    /// the calc engine; ResetCalcStamp zeroes both.
    /// </summary>
    private long lastUniqueId;

    private int lastCalcVersion;

    /// <summary>
    /// Raw value of the BIFF Units record, written back unchanged.
    /// </summary>
    private ushort unitsValue;

    /// <summary>
    /// Scale pair from the PlotGrowth record in 16.16 fixed-point; Initialize sets both to 1.0.
    /// </summary>
    private double scaleX;

    private double scaleY;

    /// <summary>
    /// Selects the chart-ex variant in IsChartEx and GetChartKind; Initialize clears it.
    /// </summary>
    private bool isChartEx;

    IFactory IFactoryChild.Factory
    {
        get
        {
            return 꼖.GetFactory();
        }
    }

    /// <summary>
    /// Check3DWritable throws for a chart whose view3D is not set, before anything changes.
    /// </summary>
    public bool AutoScaling
    {
        get
        {
            return view3D.IsAutoScaling();
        }
        set
        {
            Check3DWritable();
            view3D.SetAutoScaling(value);
            NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout);
        }
    }

    public IAxes Axes
    {
        get
        {
            return axes;
        }
    }

    public IWalls BackWall
    {
        get
        {
            return backWall;
        }
    }

    public IChartArea ChartArea
    {
        get
        {
            return chartArea;
        }
    }

    public IChartGroups ChartGroups
    {
        get
        {
            return chartGroups;
        }
    }

    public IChartTitle ChartTitle
    {
        get
        {
            return chartTitle;
        }
    }

    /// <summary>
    /// The getter reads the lazily rebuilt type state, so it reflects the current groups.
    /// </summary>
    public ChartType ChartType
    {
        get
        {
            CheckReadable();
            return GetTypeState().GetChartType();
        }
        // Validates the type and the series count first, then rebuilds the groups.
        // ModifyTypeInternal.All at the end nulls the type state and layout cache and sets both
        // refresh bits.
        set
        {
            CheckWritable();
            ChartHelper.Validate(value, false);
            ChartHelper.CheckSeriesCountForChartType(value, seriesCollection.Count);
            HasUserShapes();
            // A volume stock type becomes two axis groups and two chart groups: a clustered column
            // group for volume plus an HLC or OHLC stock group.
            if (value == ChartType.StockVHLC || value == ChartType.StockVOHLC)
            {
                bool withOpen = value == ChartType.StockVOHLC;
                ChartType volumeType = ChartType.ColumnClustered;
                ChartType stockType = withOpen ? ChartType.StockOHLC : ChartType.StockHLC;
                axes.SetCount(2);
                chartGroups.SetCount(2);
                ChartGroup volumeGroup = chartGroups.GetList().GetItem(0);
                ChartGroup stockGroup = chartGroups.GetList().GetItem(1);
                FastList<ChartSeries2> series = seriesCollection.GetItems();
                int count = series.GetCount();
                // Series 0 goes to the volume group and all others to the stock group. Example:
                // five series (volume, open, high, low, close) put series 0 in the column group
                // and 1 through 4 in the stock group.
                series.GetItem(0).SetGroupIndex(0);
                for (int i = 1; i < count; i++)
                {
                    series.GetItem(i).SetGroupIndex(1);
                }
                // Group indices are assigned before the groups are invalidated and their types
                // set.
                chartGroups.Invalidate(InvalidateScope.Series);
                volumeGroup.SetChartType(volumeType, 0);
                stockGroup.SetChartType(stockType, 1);
            }
            else
            {
                // Any other type collapses to one axis group and one chart group holding every
                // series.
                axes.SetCount(1);
                chartGroups.SetCount(1);
                ChartGroup group = chartGroups.GetList().GetItem(0);
                FastList<ChartSeries2> series = seriesCollection.GetItems();
                int count = series.GetCount();
                for (int j = 0; j < count; j++)
                {
                    series.GetItem(j).SetGroupIndex(0);
                }
                chartGroups.Invalidate(InvalidateScope.Series);
                group.SetChartType(value, 0);
            }
            NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.All);
        }
    }

    /// <summary>
    /// Returns null when the current chart type disallows a table, even if a table object exists.
    /// </summary>
    public IDataTable DataTable
    {
        get
        {
            CheckReadable();
            if (!GetTypeState().AllowsDataTable())
            {
                return null;
            }
            return dataTable;
        }
    }

    /// <summary>
    /// 1 through 2000 is checked before the value is truncated to short, so 150.7 stores 150.
    /// </summary>
    public double DepthPercent
    {
        get
        {
            return view3D.GetDepthPercent();
        }
        set
        {
            Check3DWritable();
            ChartHelper.CheckRange(value, 1.0, 2000.0, "DepthPercent");
            view3D.SetDepthPercent((short)value);
            NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout);
        }
    }

    /// <summary>
    /// Layout and Series flags drop the layout cache and set the layout refresh bit.
    /// </summary>
    public DisplayBlanksAs DisplayBlanksAs
    {
        get
        {
            return GetDisplayBlanksAs();
        }
        set
        {
            CheckWritable();
            ChartHelper.Validate(value);
            displayBlanksAs = value;
            NotifyChanged((ChartChangeKind)12, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    internal DisplayBlanksAs GetDisplayBlanksAs()
    {
        return displayBlanksAs;
    }

    /// <summary>
    /// The lower bound depends on the first group's family: 0 for Pie3D and -90 otherwise. Example:
    /// -10 throws for Pie3D but is stored for a 3-D column chart.
    /// </summary>
    public double Elevation
    {
        get
        {
            return view3D.GetElevation();
        }
        set
        {
            Check3DWritable();
            int minimum;
            bool resetGroup = false;
            switch (GetChartGroupType())
            {
                case ChartTypeInternal.Pie3D:
                    minimum = 0;
                    break;
                case ChartTypeInternal.Surface:
                    minimum = -90;
                    resetGroup = true;
                    break;
                default:
                    minimum = -90;
                    break;
            }
            ChartHelper.CheckRange(value, (double)minimum, 90.0, "Elevation");
            view3D.SetElevation((short)value);
            // For Surface the first group's flags are invalidated after the new elevation is
            // stored.
            if (resetGroup)
            {
                ᵰ().Invalidate(InvalidateScope.Flags);
            }
            // The ChartType flag drops the type state, so it is rebuilt on next use.
            NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout | ModifyTypeInternal.ChartType);
        }
    }

    public IFloor Floor
    {
        get
        {
            return floor;
        }
    }

    /// <summary>
    /// 0 through 500, truncated to short; Appearance alone sets no refresh bits.
    /// </summary>
    public double GapDepth
    {
        get
        {
            return view3D.GetGapDepth();
        }
        set
        {
            Check3DWritable();
            ChartHelper.CheckRange(value, 0.0, 500.0, "GapDepth");
            view3D.SetGapDepth((short)value);
            NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Appearance);
        }
    }

    public IHasAxis HasAxis
    {
        get
        {
            return axes;
        }
    }

    /// <summary>
    /// Reports false whenever the chart type disallows tables, even if a table object exists.
    /// </summary>
    public bool HasDataTable
    {
        get
        {
            CheckReadable();
            return GetTypeState().AllowsDataTable() && dataTable != null;
        }
        set
        {
            // The setter needs data protection off, checked through CheckUnprotected(false).
            CheckUnprotected(false);
            // Parses as (dataTable != null) != value, true only when a change is requested;
            // nothing happens when the chart type disallows tables.
            if (GetTypeState().AllowsDataTable() && (dataTable != null != value))
            {
                if (value)
                {
                    GetOrCreateDataTable(true);
                }
                else
                {
                    RemoveDataTable();
                }
                NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
            }
        }
    }

    /// <summary>
    /// Without a legend the Legend property returns null.
    /// </summary>
    public bool HasLegend
    {
        get
        {
            return legend != null;
        }
        set
        {
            CheckWritable();
            // Notification only fires on a real change; it includes Series, so the layout cache is
            // dropped as well.
            if (HasLegend != value)
            {
                if (value)
                {
                    GetOrCreateLegend(true);
                }
                else
                {
                    RemoveLegend();
                }
                NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Layout | ModifyTypeInternal.Series | ModifyTypeInternal.Render);
            }
        }
    }

    /// <summary>
    /// True while a title object exists; the Text setter with empty text removes it.
    /// </summary>
    public bool HasTitle
    {
        get
        {
            return chartTitle != null;
        }
        set
        {
            CheckWritable();
            if (HasTitle != value)
            {
                if (value)
                {
                    // A new title gets defaults, is marked deleted by GetOrCreateTitle, and
                    // receives the default font.
                    GetOrCreateTitle(true, true);
                }
                else
                {
                    RemoveTitle();
                }
                NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
            }
        }
    }

    /// <summary>
    /// 5 through 500, truncated to short.
    /// </summary>
    public double HeightPercent
    {
        get
        {
            return view3D.GetHeightPercent();
        }
        set
        {
            Check3DWritable();
            ChartHelper.CheckRange(value, 5.0, 500.0, "HeightPercent");
            view3D.SetHeightPercent((short)value);
            NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout);
        }
    }

    public ILegend Legend
    {
        get
        {
            return legend;
        }
    }

    public IPageSetup PageSetup
    {
        get
        {
            return pageSetup;
        }
    }

    /// <summary>
    /// Ignored without any range check while perspective is off, that is while right-angle axes are
    /// on.
    /// </summary>
    public double Perspective
    {
        get
        {
            return view3D.GetPerspective();
        }
        set
        {
            Check3DWritable();
            if (view3D.HasPerspective())
            {
                ChartHelper.CheckRange(value, 0.0, 200.0, "Perspective");
                view3D.SetPerspective((short)value);
                NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout);
            }
        }
    }

    public IPlotArea PlotArea
    {
        get
        {
            return plotArea;
        }
    }

    public bool PlotVisibleOnly
    {
        get
        {
            return GetPlotVisibleOnly();
        }
        set
        {
            CheckWritable();
            plotVisibleOnly = value;
            NotifyChanged((ChartChangeKind)12, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }
    }

    internal bool GetPlotVisibleOnly()
    {
        return plotVisibleOnly;
    }

    /// <summary>
    /// Explicit interface member. The setter runs the sheet's cjl check, not CheckWritable, and
    /// notifies only when the value changes.
    /// </summary>
    bool IChart.ProtectData
    {
        get
        {
            return protectData;
        }
        set
        {
            GetSheet().cjl();
            if (protectData != value)
            {
                protectData = value;
                NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Appearance);
            }
        }
    }

    internal bool GetProtectData()
    {
        return protectData;
    }

    /// <summary>
    /// Plain setter for readers; it does not notify.
    /// </summary>
    internal void SetProtectData(bool value)
    {
        protectData = value;
    }

    /// <summary>
    /// True when the chart flag is set, when the chart sits in a chart sheet's own shapes and that
    /// sheet is protected, or when the hosting shape's ClientChart reports data protection, which
    /// recurses into that chart.
    /// </summary>
    internal bool IsDataProtected()
    {
        if (protectData || IsEmbeddedInShapes() && GetSheet().isSheetProtected())
        {
            return true;
        }
        return GetShape().ClientChart != null && GetShape().ClientChart.IsDataProtected();
    }

    bool IChart.ProtectFormatting
    {
        get
        {
            return protectFormatting;
        }
        set
        {
            GetSheet().cjl();
            if (protectFormatting != value)
            {
                protectFormatting = value;
                NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Appearance);
            }
        }
    }

    internal bool GetProtectFormatting()
    {
        return protectFormatting;
    }

    internal void SetProtectFormatting(bool value)
    {
        protectFormatting = value;
    }

    /// <summary>
    /// Same pattern as IsDataProtected, without the sheet test.
    /// </summary>
    internal bool IsFormattingProtected()
    {
        if (protectFormatting)
        {
            return true;
        }
        return GetShape().ClientChart != null && GetShape().ClientChart.IsFormattingProtected();
    }

    bool IChart.ProtectSelection
    {
        get
        {
            return protectSelection;
        }
        set
        {
            GetSheet().cjl();
            if (protectSelection != value)
            {
                protectSelection = value;
                if (value)
                {
                    // Turning selection protection on also notifies the sheet's listeners; turning
                    // it off does not.
                    sheet.NotifyListeners();
                }
                NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Appearance);
            }
        }
    }

    internal bool GetProtectSelection()
    {
        return protectSelection;
    }

    internal void SetProtectSelection(bool value)
    {
        protectSelection = value;
    }

    /// <summary>
    /// Chart flag first, then the hosting shape's ClientChart.
    /// </summary>
    internal bool IsSelectionProtected()
    {
        if (protectSelection)
        {
            return true;
        }
        return GetShape().ClientChart != null && GetShape().ClientChart.IsSelectionProtected();
    }

    /// <summary>
    /// Only selection and formatting count here; data protection is not part of this test.
    /// </summary>
    internal bool IsAnyProtected()
    {
        if (protectSelection | protectFormatting)
        {
            return true;
        }
        return GetShape().ClientChart != null && GetShape().ClientChart.IsAnyProtected();
    }

    /// <summary>
    /// Inverse of the perspective flag.
    /// </summary>
    public bool RightAngleAxes
    {
        get
        {
            return !view3D.HasPerspective();
        }
        set
        {
            Check3DWritable();
            // Acts only when HasPerspective equals value, that is when the requested state
            // differs. Example: perspective on and value true turns perspective off and notifies.
            if (view3D.HasPerspective() == value)
            {
                view3D.SetPerspectiveEnabled(!value);
                NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout);
            }
        }
    }

    public double Rotation
    {
        get
        {
            CheckReadable();
            // With one group whose family is Doughnut or has value 9 or 10, rotation reads that
            // group's first-slice angle; otherwise it reads the 3-D rotation.
            if (HasSingleChartGroup())
            {
                ChartTypeInternal kind = GetChartGroupType();
                if (kind == ChartTypeInternal.Doughnut || (uint)((int)kind - 9) <= 1u)
                {
                    return ᵰ().FirstSliceAngle;
                }
            }
            return view3D.GetRotation();
        }
        set
        {
            // Pie3D routes the value to the first group's FirstSliceAngle with no range check or
            // notification here; every other family checks 0 through 360.
            Check3DWritable();
            bool handled = false;
            bool resetGroup = false;
            switch (GetChartGroupType())
            {
                case ChartTypeInternal.Pie3D:
                    ᵰ().FirstSliceAngle = value;
                    handled = true;
                    break;
                case ChartTypeInternal.Surface:
                    resetGroup = true;
                    break;
            }
            if (!handled)
            {
                ChartHelper.CheckRange(value, 0.0, 360.0, "Rotation");
                view3D.SetRotation((short)value);
                if (resetGroup)
                {
                    // For Surface the first group's flags are invalidated after the new rotation
                    // is stored.
                    ᵰ().Invalidate(InvalidateScope.Flags);
                }
                NotifyChanged((ChartChangeKind)14, ModifyTypeInternal.Layout | ModifyTypeInternal.ChartType);
            }
        }
    }

    public ISeriesCollection SeriesCollection
    {
        get
        {
            return seriesCollection;
        }
    }

    public IShapes Shapes
    {
        get
        {
            return GetOrCreateShapes();
        }
    }

    /// <summary>
    /// The worksheet's own sheet object, not the chart.
    /// </summary>
    public ISheet Sheet
    {
        get
        {
            return GetSheet().getSheetImpl();
        }
    }

    public IWalls SideWall
    {
        get
        {
            return sideWall;
        }
    }

    /// <summary>
    /// Splits one rectangular range into series names, categories and values, guided by the range's
    /// corner cells. Existing series beyond the new count are trimmed by SetCount.
    /// </summary>
    public void SetSourceData(IRange source, RowCol plotBy)
    {
        CheckUnprotected(false);
        ChartHelper.Validate(plotBy);
        // Multi-area ranges are refused before any change is made.
        if (source.AreaCount != 1)
        {
            ChartHelper.ThrowInvalidOperation("Source data range must be a single range.");
        }
        Worksheet worksheet = (Worksheet)source.Worksheet;
        // Whole-column or whole-row input is clipped to the used range in the whole dimension.
        // Example: columns A:C with a used range over rows 2 to 10 becomes rows 2 to 10 by columns
        // A to C.
        if (source.IsEntireColumns || source.IsEntireRows)
        {
            IRange used = worksheet.UsedRange;
            int startRow;
            int endRow;
            if (source.IsEntireColumns)
            {
                startRow = used.Row;
                endRow = startRow + used.RowCount - 1;
            }
            else
            {
                startRow = source.Row;
                endRow = startRow + source.RowCount - 1;
            }
            int startColumn;
            int endColumn;
            if (source.IsEntireRows)
            {
                startColumn = used.Column;
                endColumn = startColumn + used.ColumnCount - 1;
            }
            else
            {
                startColumn = source.Column;
                endColumn = startColumn + source.ColumnCount - 1;
            }
            source = worksheet.Cells[startRow, startColumn, endRow, endColumn];
        }
        int row = source.Row;
        int column = source.Column;
        int rowCount = source.RowCount;
        int columnCount = source.ColumnCount;
        int lastRow = row + rowCount - 1;
        int lastColumn = column + columnCount - 1;
        int firstDataRow = 0;
        int firstDataColumn = 0;
        int lastDataRow = rowCount - 1;
        int lastDataColumn = columnCount - 1;
        IRange data = null;
        IRange categories = null;
        IRange names = null;
        // Three corner cells decide the headers: an empty top-left implies both a header row and a
        // header column, a top-right holding text or a date/time marks a header row, and a
        // bottom-left holding text or a date/time marks a header column.
        IValue topLeft = ((IValues)worksheet)[row, column];
        IValue topRight = ((IValues)worksheet)[row, lastColumn];
        IValue bottomLeft = ((IValues)worksheet)[lastRow, column];
        NumberFormat topRightFormat = worksheet.GetNumberFormat(row, lastColumn);
        NumberFormat bottomLeftFormat = worksheet.GetNumberFormat(lastRow, column);
        bool topLeftEmpty = topLeft == null;
        bool topRightIsLabel = topRight != null && (topRight.Type == SpreadsheetGear.Advanced.Cells.ValueType.Text || topRightFormat.IsDateOrTime());
        bool bottomLeftIsLabel = bottomLeft != null && (bottomLeft.Type == SpreadsheetGear.Advanced.Cells.ValueType.Text || bottomLeftFormat.IsDateOrTime());
        // When the first group has a value category axis, the first column (or row) is always
        // taken as categories if there is more than one.
        bool groupNeedsCategories = ᵰ().HasValueCategoryAxis();
        // Bubble charts consume value lines in pairs.
        bool usesPairs = ᵰ().IsBubble();
        // New series go to index 0 when the group collection is extended, otherwise to the last
        // group's index.
        int axisGroupIndex = GetChartGroups().IsExtended() ? 0 : GetChartGroups().GetList().GetCount() - 1;
        if (plotBy == RowCol.Columns)
        {
            // Plot by columns: the first column becomes categories when there is more than one
            // column and any test holds. For bubble charts this happens only with an odd column
            // count. Example: five bubble columns give column 0 as categories and two pairs; four
            // give no categories.
            if (columnCount > 1 && (topLeftEmpty | bottomLeftIsLabel | groupNeedsCategories))
            {
                if (usesPairs)
                {
                    if (columnCount % 2 == 1)
                    {
                        firstDataColumn++;
                    }
                }
                else
                {
                    firstDataColumn++;
                }
            }
            // The first row becomes series names when the top-left cell is empty or the top-right
            // cell is a label.
            if (rowCount > 1 && (topLeftEmpty | topRightIsLabel))
            {
                firstDataRow++;
            }
            data = source[firstDataRow, firstDataColumn, lastDataRow, lastDataColumn];
            if (firstDataColumn > 0)
            {
                categories = source[firstDataRow, 0, lastDataRow, 0];
            }
            if (firstDataRow > 0)
            {
                names = source[0, firstDataColumn, 0, lastDataColumn];
            }
            int dataRows = data.RowCount;
            int dataColumns = data.ColumnCount;
            int seriesIndex = 0;
            // One series per data column; a bubble series takes two columns, so i advances twice
            // and a trailing unpaired column gets no paired values.
            for (int i = 0; i < dataColumns; i++)
            {
                IRange name = null;
                if (names != null)
                {
                    name = names[0, i, 0, i];
                }
                IRange seriesCategories = categories;
                IRange seriesValues = data[0, i, dataRows - 1, i];
                IRange pairedValues = null;
                if (usesPairs)
                {
                    i++;
                    if (i < dataColumns)
                    {
                        pairedValues = data[0, i, dataRows - 1, i];
                    }
                }
                // When AddSeries also creates an extra series, the index skips its slot, so the
                // SetCount that follows keeps it.
                seriesCollection.AddSeries(seriesIndex++, axisGroupIndex, out ChartSeries2 created, out ChartSeries2 extra);
                created.SetRanges(name, seriesCategories, seriesValues, pairedValues);
                if (extra != null)
                {
                    seriesIndex++;
                }
            }
            seriesCollection.SetCount(seriesIndex);
        }
        else
        {
            // Plot by rows mirrors the columns case with rows and columns swapped: names come from
            // the first column and categories from the first row.
            if (rowCount > 1 && (topLeftEmpty | topRightIsLabel | groupNeedsCategories))
            {
                if (usesPairs)
                {
                    if (rowCount % 2 == 1)
                    {
                        firstDataRow++;
                    }
                }
                else
                {
                    firstDataRow++;
                }
            }
            if (columnCount > 1 && (topLeftEmpty | bottomLeftIsLabel))
            {
                firstDataColumn++;
            }
            data = source[firstDataRow, firstDataColumn, lastDataRow, lastDataColumn];
            if (firstDataColumn > 0)
            {
                names = source[firstDataRow, 0, lastDataRow, 0];
            }
            if (firstDataRow > 0)
            {
                categories = source[0, firstDataColumn, 0, lastDataColumn];
            }
            int dataRows = data.RowCount;
            int dataColumns = data.ColumnCount;
            int seriesIndex = 0;
            // One series per data row, with bubble rows consumed in pairs as in the columns case.
            for (int j = 0; j < dataRows; j++)
            {
                IRange name = null;
                if (names != null)
                {
                    name = names[j, 0, j, 0];
                }
                IRange seriesCategories = categories;
                IRange seriesValues = data[j, 0, j, dataColumns - 1];
                IRange pairedValues = null;
                if (usesPairs)
                {
                    j++;
                    if (j < dataRows)
                    {
                        pairedValues = data[j, 0, j, dataColumns - 1];
                    }
                }
                seriesCollection.AddSeries(seriesIndex++, axisGroupIndex, out ChartSeries2 created, out ChartSeries2 extra);
                created.SetRanges(name, seriesCategories, seriesValues, pairedValues);
                if (extra != null)
                {
                    seriesIndex++;
                }
            }
            seriesCollection.SetCount(seriesIndex);
        }
        // Layout and Render set both refresh bits unless the chart is suspended.
        NotifyChanged((ChartChangeKind)13, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
    }

    internal ChartAxisGroup.AxisGroups GetAxes()
    {
        return axes;
    }

    internal WallFloorImpl GetBackWall()
    {
        return backWall;
    }

    internal ChartAreaImpl GetChartArea()
    {
        return chartArea;
    }

    internal ChartGroup.ChartGroupCollection GetChartGroups()
    {
        return chartGroups;
    }

    internal ChartTypeInternal GetChartGroupType()
    {
        return GetTypeState().GetChartTypeInternal();
    }

    internal ChartTypeState.AxisUsage GetAxisUsage(int axisGroup)
    {
        return GetTypeState().GetAxisUsage(axisGroup);
    }

    /// <summary>
    /// Goes through ᾏ so callers never see a null type state.
    /// </summary>
    internal ChartTypeState GetTypeState()
    {
        ᾏ();
        return typeState;
    }

    /// <summary>
    /// Applies pending layout to the user shapes; does nothing while the chart has no user shapes.
    /// </summary>
    internal void hds()
    {
        if (shapes != null)
        {
            shapes.ApplyPendingLayout();
        }
    }

    internal void EnsureUserShapeGroups(bool value)
    {
        if (shapes != null)
        {
            shapes.EnsureGroupBuilder(value);
        }
    }

    internal void ResetUserShapeLayout(ref GridRect rect)
    {
        if (shapes != null)
        {
            shapes.ResetLayout(ref rect);
        }
    }

    /// <summary>
    /// Prepares user-shape ids before a save; does nothing without a shape collection.
    /// </summary>
    internal void hdt()
    {
        if (shapes != null)
        {
            shapes.PrepareIds();
            if (IsEmbeddedInShapes())
            {
                // The chart sheet's drawing needs a patriarch with its ids before the write: a root
                // made here (without an id) gets them as PrepareIds gives an existing root
                // (decompiled 쑇(), guess: PrepareForSave; this collection is the chart's own user
                // shapes, so no chart shape is reached again).
                shapes.EnsureRootShape(false).PrepareForSave();
            }
        }
    }

    /// <summary>
    /// Forwards both flags to every user shape, when any exist.
    /// </summary>
    internal void UpdateUserShapes(bool first, bool second)
    {
        if (shapes != null)
        {
            shapes.UpdateAll(first, second);
        }
    }

    /// <summary>
    /// Rebuilds the type state only when MarkChanged has nulled it.
    /// </summary>
    internal void ᾏ()
    {
        if (typeState == null)
        {
            typeState = new ChartTypeState(this);
        }
    }

    internal ChartLayout.AxisGroup2 GetAxisGroup(int index, bool value)
    {
        return Ớ().GetAxisGroup(index, value);
    }

    internal ChartLayout.SeriesLayout GetSeriesLayout(int index, bool value)
    {
        return Ớ().GetSeriesLayout(index, value);
    }

    internal ChartLayout.LegendLayout.LegendEntry.LegendEntryList GetLegendEntries(bool value)
    {
        return Ớ().GetLegendEntries(value);
    }

    /// <summary>
    /// Refreshes series data first, then creates the layout cache if needed. RefreshCache also
    /// treats a missing cache as stale, so the first call always evaluates references.
    /// </summary>
    internal ChartLayout Ớ()
    {
        RefreshCache();
        EnsureLayoutCache();
        return layoutCache;
    }

    /// <summary>
    /// The chart-wide default font: the chart area's explicit font, or a newly interned default.
    /// </summary>
    internal FontRecord ḥ()
    {
        return chartArea.GetDefaultFont();
    }

    /// <summary>
    /// The first chart group; many checks use it to stand for the whole chart.
    /// </summary>
    internal ChartGroup ᵰ()
    {
        return chartGroups.GetFirst();
    }

    internal WallFloorImpl GetFloor()
    {
        return floor;
    }

    /// <summary>
    /// The calc engine of the workbook set.
    /// </summary>
    internal CalcEngine GetChartObject()
    {
        return GetWorkbookSet().calcEngine;
    }

    /// <summary>
    /// Returns whether the view3D is set.
    /// </summary>
    internal bool IsView3DRightAngle()
    {
        return view3D.Is3D();
    }

    internal bool IsChartEx()
    {
        return isChartEx;
    }

    internal void SetChartEx(bool value)
    {
        isChartEx = value;
    }

    internal bool IsChartSheet()
    {
        return sheet.Type == SheetType.Chart;
    }

    /// <summary>
    /// True on a chart sheet when this chart's shape lives in the sheet's own chart-shape
    /// collection. IsChartSheetHosted covers the other chart-sheet case, and on an ordinary
    /// worksheet both are false.
    /// </summary>
    internal bool IsEmbeddedInShapes()
    {
        return IsChartSheet() && (object)sheet.getChartShapes() == (object)shape.ParentShapes;
    }

    internal bool IsChartSheetHosted()
    {
        return IsChartSheet() && !((object)sheet.getChartShapes() == (object)shape.ParentShapes);
    }

    internal bool IsSuspended()
    {
        return (refreshFlags & ChartRefreshFlags.Suspended) != 0;
    }

    /// <summary>
    /// True unless both the plot area and any legend are in the IsSpecialCustom state; with no
    /// legend only the plot area counts.
    /// </summary>
    internal bool HasVisibleContent()
    {
        return !plotArea.GetLayout().IsSpecialCustom || legend != null && !legend.GetLayout().IsSpecialCustom;
    }

    internal bool HasSeries()
    {
        return seriesCollection.Count > 0;
    }

    internal bool HasSingleChartGroup()
    {
        return chartGroups.Count == 1;
    }

    internal bool HasSingleSeries()
    {
        return seriesCollection.Count == 1;
    }

    internal ChartLegend GetLegend()
    {
        return legend;
    }

    internal ChartFormatState GetFormatState()
    {
        return formatState;
    }

    internal ChartSeries2.SeriesCollection2 GetSeriesCollection()
    {
        return seriesCollection;
    }

    internal bool HasShape()
    {
        return GetShape() != null;
    }

    internal ShapeFactory.ShapeImpl GetShape()
    {
        return shape;
    }

    internal View3DImpl GetView3D()
    {
        return view3D;
    }

    internal Workbook GetWorkbook()
    {
        return sheet.ckd;
    }

    internal 꼖 GetWorkbookSet()
    {
        return sheet.ckb;
    }

    internal Worksheet GetSheet()
    {
        return sheet;
    }

    internal Worksheet.ActiveCellState GetWindowInfo()
    {
        return GetSheet().GetWindowInfo();
    }

    /// <summary>
    /// Runs the workbook calculation unless the calculation mode value is 0, then optionally
    /// refreshes series data.
    /// </summary>
    internal void Recalculate(bool refresh)
    {
        꼖 workbook = GetWorkbookSet();
        if ((short)workbook.GetCalculation() != 0)
        {
            workbook.RunCalculation();
        }
        if (refresh)
        {
            RefreshCache();
        }
    }

    /// <summary>
    /// Builds the layout cache once; MarkChanged with Series drops it again.
    /// </summary>
    internal void EnsureLayoutCache()
    {
        if (layoutCache == null)
        {
            layoutCache = new ChartLayout(this);
        }
    }

    /// <summary>
    /// Nothing happens while the chart is suspended (the Suspended flag, set by Suspend). A refresh
    /// request that throws puts the refresh flags back to their base value instead of passing the
    /// error on.
    /// </summary>
    internal void FireChanged(ChartRefreshReason reason)
    {
        if (IsSuspended())
        {
            return;
        }
        bool refresh = false;
        switch (reason)
        {
            // Each reason refreshes only when its matching pending bit is set: reason 뽔
            // recalculates and checks bit 쀉 (set by Layout changes), reason 쀉 recalculates and
            // checks bit 삾 (set by Render changes).
            case ChartRefreshReason.뽔:
                Recalculate(true);
                if ((refreshFlags & ChartRefreshFlags.쀉) != 0)
                {
                    refresh = true;
                }
                break;
            case ChartRefreshReason.쀉:
                Recalculate(true);
                if ((refreshFlags & ChartRefreshFlags.삾) != 0)
                {
                    refresh = true;
                }
                break;
            // No recalculation for this reason. A refresh is needed only while the plot layout has
            // no valid position, and then always with user shapes; otherwise only when content is
            // visible and the layout is custom.
            case ChartRefreshReason.삾:
                ElementLayout layout = plotArea.GetLayout();
                plotArea.GetComputedLayout();
                if (!layout.IsPositionValid)
                {
                    if (HasUserShapes())
                    {
                        refresh = true;
                    }
                    else if (HasVisibleContent())
                    {
                        refresh = layout.IsCustom;
                    }
                }
                break;
        }
        if (refresh)
        {
            try
            {
                GetSheet().getZoomState().PrepareChart(this);
            }
            catch
            {
                refreshFlags = ChartRefreshFlags.None;
            }
        }
    }

    /// <summary>
    /// Re-evaluates series references when the calc depth or workbook id counter has moved while no
    /// recalc is pending, or always when no layout cache exists. The calc stamp is committed only
    /// without a pending recalc, so the next call evaluates again. Example: stored version 3,
    /// engine 4, nothing pending: evaluate and store.
    /// </summary>
    internal void RefreshCache()
    {
        꼖 workbook = GetWorkbookSet();
        CalcEngine engine = workbook.calcEngine;
        if ((engine.GetRecalcDepth() != lastCalcVersion || workbook.NextUniqueId() != lastUniqueId) && !engine.HasPendingRecalc() || layoutCache == null)
        {
            seriesCollection.EvaluateReferences();
            if (!engine.HasPendingRecalc())
            {
                lastCalcVersion = engine.CommitVersion();
            }
            lastUniqueId = workbook.NextUniqueId();
        }
    }

    /// <summary>
    /// ReadXml may pass null here. Axes and series always receive the font; data table, legend and
    /// title only when present.
    /// </summary>
    internal void SetDefaultFont(FontRecord font)
    {
        axes.ApplyDefaults(font);
        seriesCollection.ApplyDefaultFont(font);
        if (dataTable != null)
        {
            dataTable.SetDefaultFont(font);
        }
        if (legend != null)
        {
            legend.ApplyRunFormat(font);
        }
        if (chartTitle != null)
        {
            chartTitle.ApplyRunFormat(font);
        }
    }

    /// <summary>
    /// Re-derives fonts from the new chart-wide default; the title's text is reset and it gets a
    /// default font if it has none.
    /// </summary>
    internal void ApplyDefaultTextFonts()
    {
        axes.Resume();
        seriesCollection.ReleaseLayouts();
        if (dataTable != null)
        {
            dataTable.ApplyDefaultFonts();
        }
        if (legend != null)
        {
            legend.ResetText();
        }
        if (chartTitle != null)
        {
            chartTitle.ResetLabelText();
            chartTitle.ApplyDefaultFont();
        }
    }

    /// <summary>
    /// Releases the series' legend entries after a data change.
    /// </summary>
    internal void UpdateSeriesData()
    {
        seriesCollection.ReleaseLegendEntries();
    }

    /// <summary>
    /// The Conditional attribute removes every call to this method unless the CHARTEX symbol is
    /// defined where the caller is compiled.
    /// </summary>
    [System.Diagnostics.Conditional("CHARTEX")]
    internal void CheckChartEx()
    {
        if (IsChartEx())
        {
            throw new NotSupportedException();
        }
        throw new InvalidOperationException("CheckChartEx Called - CHARTEX NOT DEFINED");
    }

    /// <summary>
    /// Also conditional on CHARTEX; excluded chart types throw first.
    /// </summary>
    [System.Diagnostics.Conditional("CHARTEX")]
    internal void CheckChartEx(ChartType type)
    {
        if (ChartHelper.IsExcludedChartType(type))
        {
            ChartHelper.ThrowInvalidForChartType();
        }
        throw new InvalidOperationException("CheckChartEx Called - CHARTEX NOT DEFINED");
    }

    /// <summary>
    /// Only the sheet's cjl check; reading is allowed on a protected sheet.
    /// </summary>
    internal void CheckReadable()
    {
        GetSheet().cjl();
    }

    /// <summary>
    /// Throws InvalidOperationException with the host's message while the sheet is protected,
    /// before any change is made.
    /// </summary>
    internal void CheckWritable()
    {
        GetSheet().cjl();
        if (GetSheet().isSheetProtected())
        {
            throw new InvalidOperationException(GetSheet().getWorkbookHost().ezc);
        }
    }

    /// <summary>
    /// formatting chooses which chart-level test joins the sheet check: IsFormattingProtected when
    /// true, IsDataProtected when false.
    /// </summary>
    internal void CheckUnprotected(bool formatting)
    {
        GetSheet().cjl();
        if (GetSheet().isSheetProtected() || (formatting ? IsFormattingProtected() : IsDataProtected()))
        {
            throw new InvalidOperationException(GetSheet().getWorkbookHost().ezc);
        }
    }

    /// <summary>
    /// Writability first, then a chart whose view3D is not set is refused.
    /// </summary>
    internal void Check3DWritable()
    {
        CheckWritable();
        if (!IsView3DRightAngle())
        {
            ChartHelper.ThrowInvalidFor2D();
        }
    }

    /// <summary>
    /// Optional parts go through their Remove methods, then the fixed parts are released against
    /// the sheet, then user shapes with the flag passed on. Fields are nulled afterwards, so any
    /// later use fails.
    /// </summary>
    internal void Destroy(bool value)
    {
        RemoveTitle();
        RemoveLegend();
        RemoveDataTable();
        axes.Release(sheet);
        seriesCollection.Dispose(sheet);
        chartGroups.Dispose(sheet);
        chartArea.Destroy(sheet);
        plotArea.Destroy(sheet);
        floor.Destroy();
        backWall.Destroy();
        sideWall.Destroy();
        formatState.Destroy();
        if (shapes != null)
        {
            shapes.ReleaseAll(value);
        }
        axes = null;
        backWall = null;
        chartArea = null;
        chartGroups = null;
        typeState = null;
        layoutCache = null;
        floor = null;
        pageSetup = null;
        plotArea = null;
        formatState = null;
        seriesCollection = null;
        sideWall = null;
        sheet = null;
        shapes = null;
    }

    /// <summary>
    /// Every part that carries formula references gets the same adjuster, between the two context
    /// calls at the start and end; optional parts only when present.
    /// </summary>
    internal void Remap(FormulaCore.FormulaAdjuster context)
    {
        context.쬱();
        axes.Relocate(context);
        seriesCollection.UpdateReferences(context);
        chartGroups.UpdateReferences(context);
        chartArea.Remap(context);
        if (chartTitle != null)
        {
            chartTitle.UpdateReferences(context);
        }
        if (legend != null)
        {
            legend.UpdateReferences(context);
        }
        if (dataTable != null)
        {
            dataTable.Remap(context);
        }
        context.쯸();
    }

    /// <summary>
    /// Opens the cached-state window on every part and zeroes the calc version; CommitCachedState
    /// is its pair and calls the matching methods in the same order.
    /// </summary>
    internal void ResetCachedState()
    {
        lastCalcVersion = 0;
        axes.Invalidate();
        seriesCollection.SaveState();
        chartGroups.RefreshLabels();
        chartArea.ResetCache();
        if (chartTitle != null)
        {
            chartTitle.ActivateSeries();
        }
        if (legend != null)
        {
            legend.ActivateSeries();
        }
        if (dataTable != null)
        {
            dataTable.ResetCache();
        }
    }

    internal void CommitCachedState()
    {
        axes.Update();
        seriesCollection.RestoreState();
        chartGroups.InvalidateLabels();
        chartArea.CommitCache();
        if (chartTitle != null)
        {
            chartTitle.DeactivateSeries();
        }
        if (legend != null)
        {
            legend.DeactivateSeries();
        }
        if (dataTable != null)
        {
            dataTable.CommitCache();
        }
    }

    /// <summary>
    /// Builds a new chart on the target sheet and copies part by part with one CopyContext from
    /// this sheet to the target. Optional parts are created uninitialised when present, so CopyFrom
    /// supplies all content, and removed when absent.
    /// </summary>
    internal ChartImpl Clone(Worksheet targetSheet, ShapeFactory.ShapeImpl targetShape)
    {
        FormulaCore.CopyContext context = new FormulaCore.CopyContext(sheet, targetSheet, false, default(GridRect), default(GridRect), true, false);
        context.쬱();
        ChartImpl copy = new ChartImpl(targetSheet, targetShape);
        copy.seriesCollection.CopyFrom(seriesCollection, context);
        copy.chartGroups.CopyFrom(chartGroups, context);
        copy.axes.CopyFrom(axes, context);
        copy.backWall.CopyFrom(backWall);
        copy.chartArea.CopyFrom(chartArea, context);
        if (dataTable != null)
        {
            copy.GetOrCreateDataTable(false).CopyFrom(dataTable, context);
        }
        else
        {
            copy.RemoveDataTable();
        }
        copy.floor.CopyFrom(floor);
        if (legend != null)
        {
            copy.GetOrCreateLegend(false).CopyFrom(legend, context);
        }
        else
        {
            copy.RemoveLegend();
        }
        copy.pageSetup.CopyFrom(pageSetup);
        copy.plotArea.CopyFrom(plotArea, context);
        copy.sideWall.CopyFrom(sideWall);
        copy.view3D.CopyFrom(view3D);
        if (chartTitle != null)
        {
            copy.GetOrCreateTitle(false, false).CopyFrom((ChartTextLabel)chartTitle, context);
        }
        else
        {
            copy.RemoveTitle();
        }
        // User shapes are copied only when there is at least one, so an empty source leaves the
        // copy without a collection.
        if (shapes != null && shapes.GetShapeCount() != 0)
        {
            copy.GetOrCreateShapes().CopyFrom(shapes);
        }
        copy.displayBlanksAs = displayBlanksAs;
        copy.scaleX = scaleX;
        copy.scaleY = scaleY;
        copy.plotVisibleOnly = plotVisibleOnly;
        copy.useRecordedSize = useRecordedSize;
        copy.unitsValue = unitsValue;
        // Marking everything changed and zeroing the calc stamp force the copy to rebuild all
        // derived state on first use.
        copy.MarkChanged(ModifyTypeInternal.All);
        copy.ResetCalcStamp();
        return copy;
    }

    /// <summary>
    /// Defaults adds one group, outside tick marks on the category and value axes, major value
    /// gridlines, a legend and the chart-area default font. DefaultFormats adds one group and
    /// kind-specific frame formats. PlotHiddenCells turns plotVisibleOnly off.
    /// </summary>
    internal void Initialize(ChartResetOptions options)
    {
        bool withDefaults = (options & ChartResetOptions.Defaults) != 0;
        bool withFormats = (options & ChartResetOptions.DefaultFormats) != 0;
        bool hideVisibleOnly = (options & ChartResetOptions.PlotHiddenCells) != 0;
        // Groups, series and axes are cleared before any defaults are applied, so stale items
        // never survive.
        chartGroups.Clear();
        if (withDefaults | withFormats)
        {
            chartGroups.Add();
        }
        seriesCollection.Clear();
        axes.Reset();
        if (withDefaults)
        {
            ChartAxis categoryAxis = axes.GetAxis(AxisType.Category, 0);
            ChartAxis valueAxis = axes.GetAxis(AxisType.Value, 0);
            categoryAxis.GetTickLabels().SetMajorTickMark(TickMark.Outside);
            valueAxis.GetTickLabels().SetMajorTickMark(TickMark.Outside);
            valueAxis.GetLines(AxisLineKind.MajorGridlines, true);
        }
        view3D.Reset();
        chartArea.Initialize(withDefaults);
        plotArea.Reset();
        if (withFormats)
        {
            chartArea.GetElement().ApplyKindDefaults();
            plotArea.GetElement().ApplyKindDefaults();
        }
        floor.Reset();
        backWall.Reset();
        sideWall.Reset();
        formatState.Reset();
        if (withDefaults)
        {
            GetOrCreateLegend(true);
        }
        // Example: ReadXml passes PlotHiddenCells only, so there is no default group and
        // plotVisibleOnly starts false; ReadBiff passes DefaultFormats, giving one group and true.
        plotVisibleOnly = !hideVisibleOnly;
        // Title and data table are set to null here rather than removed.
        chartTitle = null;
        dataTable = null;
        displayBlanksAs = DisplayBlanksAs.NotPlotted;
        unitsValue = 0;
        scaleX = (scaleY = 1.0);
        isChartEx = false;
        MarkChanged(ModifyTypeInternal.All);
        ResetCalcStamp();
    }

    /// <summary>
    /// Maps change flags onto caches: ChartType drops the type state, Series drops the layout
    /// cache, and Layout or Render set refresh bits unless the chart is suspended.
    /// ModifyTypeInternal.All does all four.
    /// </summary>
    internal void MarkChanged(ModifyTypeInternal flags)
    {
        if ((flags & ModifyTypeInternal.ChartType) != 0)
        {
            typeState = null;
        }
        if ((flags & ModifyTypeInternal.Series) != 0)
        {
            layoutCache = null;
        }
        if ((flags & ModifyTypeInternal.Layout) != 0 && !IsSuspended())
        {
            refreshFlags |= ChartRefreshFlags.쀉;
        }
        if ((flags & ModifyTypeInternal.Render) != 0 && !IsSuspended())
        {
            refreshFlags |= ChartRefreshFlags.삾;
        }
    }

    /// <summary>
    /// Zeroes both stamps that RefreshCache compares against.
    /// </summary>
    internal void ResetCalcStamp()
    {
        lastCalcVersion = 0;
        lastUniqueId = 0L;
    }

    /// <summary>
    /// Formats into the workbook set's shared formatOutput buffer at width 11. Null or empty values
    /// return the shared scratch buffer.
    /// </summary>
    internal EscapedNameBuffer FormatValue(FormulaCore.CalcValue value, NumberFormat numberFormat)
    {
        if (value != null && !value.IsEmpty())
        {
            꼖 workbook = GetWorkbookSet();
            numberFormat.FormatValue(GetWorkbook(), value, ref workbook.formatOutput, 11, true);
            return workbook.formatOutput.GetText();
        }
        return EscapedNameBuffer.SharedScratch;
    }

    /// <summary>
    /// Appends nothing for null or empty values.
    /// </summary>
    internal void AppendFormattedValue(FormulaCore.CalcValue value, NumberFormat numberFormat, ref EscapedNameBuffer result)
    {
        if (value != null && !value.IsEmpty())
        {
            꼖 workbook = GetWorkbookSet();
            numberFormat.FormatValue(GetWorkbook(), value, ref workbook.formatOutput, 11, true);
            result.AppendText(ref workbook.formatOutput.text);
        }
    }

    /// <summary>
    /// Empty values are formatted only with includeEmpty. color is changed only when the format
    /// yields one, so callers preset their default.
    /// </summary>
    internal void AppendFormattedValue(FormulaCore.CalcValue value, NumberFormat numberFormat, bool includeEmpty, ref EscapedNameBuffer result, ref SpreadsheetGear.Color color)
    {
        if (value == null)
        {
            return;
        }
        if (includeEmpty || !value.IsEmpty())
        {
            꼖 workbook = GetWorkbookSet();
            numberFormat.FormatValue(GetWorkbook(), value, ref workbook.formatOutput, 11, true);
            result.AppendText(ref workbook.formatOutput.text);
            if (workbook.formatOutput.HasColor())
            {
                color = workbook.formatOutput.GetColor();
            }
        }
    }

    /// <summary>
    /// Borrows a calc-value slot from the engine frame to hold the double, formats it at the given
    /// width, then pops the slot; push and pop must stay paired around the format call.
    /// </summary>
    internal void AppendFormattedNumber(double value, NumberFormat numberFormat, int width, ref EscapedNameBuffer result)
    {
        꼖 workbook = GetWorkbookSet();
        CalcEngine.CompilerState compilerState = workbook.calcEngine.GetFrame();
        compilerState.state.PushSlot();
        FormulaCore.CalcValue number = (FormulaCore.CalcValue)compilerState.state.ActiveSegment;
        number.SetValue(value);
        numberFormat.FormatValue(GetWorkbook(), number, ref workbook.formatOutput, width, true);
        compilerState.state.PopSlot();
        result.AppendText(ref workbook.formatOutput.text);
    }

    /// <summary>
    /// Entry 0 of the workbook's number format list.
    /// </summary>
    internal NumberFormat GetGeneralFormat()
    {
        return GetWorkbook().Ớ().GetItem(0);
    }

    /// <summary>
    /// Entry 9 of the same list.
    /// </summary>
    internal NumberFormat GetPercentFormat()
    {
        return GetWorkbook().Ớ().GetItem(9);
    }

    internal NumberFormat InternFormat(NumberFormat numberFormat)
    {
        return GetWorkbook().Ớ().Intern(numberFormat);
    }

    /// <summary>
    /// Fills the shared formula buffer; an empty result is replaced by the locale's general format
    /// before lookup. create decides whether a missing format is added.
    /// </summary>
    internal NumberFormat FindFormat(string format, bool create)
    {
        꼖 workbook = GetWorkbookSet();
        workbook.formulaBuffer.SetTextIfNotNull(format);
        if (workbook.formulaBuffer.CharCount() == 0)
        {
            workbook.GetLocale().AppendGeneralFormat(ref workbook.formulaBuffer);
        }
        return GetWorkbook().Ớ().AddFormat(workbook.formulaBuffer, create);
    }

    /// <summary>
    /// Null throws ArgumentNull; text that yields no format throws Argument with "Invalid number
    /// format.".
    /// </summary>
    internal NumberFormat GetFormat(string format)
    {
        if (format == null)
        {
            ChartHelper.ThrowArgumentNull();
        }
        NumberFormat result = FindFormat(format, false);
        if (result == null)
        {
            ChartHelper.ThrowArgument("Invalid number format.");
        }
        return result;
    }

    /// <summary>
    /// Builds the code in the shared address buffer, so the result is overwritten by the next use
    /// of that buffer.
    /// </summary>
    internal EscapedNameBuffer GetFormatCode(NumberFormat numberFormat, bool local)
    {
        꼖 workbook = GetWorkbookSet();
        workbook.addressBuffer.Resize(0);
        numberFormat.AppendFormatString(ref workbook.addressBuffer, local);
        return workbook.addressBuffer;
    }

    /// <summary>
    /// Classic unless the chart-ex flag is set.
    /// </summary>
    internal ChartPartKind GetChartKind()
    {
        if (!IsChartEx())
        {
            return ChartPartKind.Classic;
        }
        return ChartPartKind.ChartEx;
    }

    /// <summary>
    /// Cache marking runs before the sheet is told, so listeners see the new state.
    /// </summary>
    internal void NotifyChanged(ChartChangeKind change, ModifyTypeInternal flags)
    {
        MarkChanged(flags);
        GetSheet().OnChartChanged((IChart)this, change);
    }

    /// <summary>
    /// Marks the hosting shape unsupported; without a shape nothing happens.
    /// </summary>
    internal void InvalidateChartObject()
    {
        if (GetShape() != null)
        {
            GetShape().MarkUnsupported();
        }
    }

    /// <summary>
    /// Pivot content marks the hosting shape unsupported, or the reader when the chart has no
    /// shape.
    /// </summary>
    internal void OnPivotContent(StyleElementReader reader)
    {
        if (GetShape() != null)
        {
            InvalidateChartObject();
        }
        else
        {
            reader.MarkUnsupported();
        }
    }

    /// <summary>
    /// Brings series data and the layout cache up to date, then replaces all refresh bits with
    /// Suspended, discarding pending ones. Resume sets None, so pending refreshes are not replayed.
    /// </summary>
    internal void Suspend()
    {
        RefreshCache();
        EnsureLayoutCache();
        refreshFlags = ChartRefreshFlags.Suspended;
    }

    internal void Resume()
    {
        refreshFlags = ChartRefreshFlags.None;
    }

    /// <summary>
    /// Resets with PlotHiddenCells only, then dispatches the chartSpace children; the chart child
    /// fills title, view, walls, plot area, legend and display options.
    /// </summary>
    internal void ReadXml(StyleElementReader reader)
    {
        Initialize(ChartResetOptions.PlotHiddenCells);
        reader.GetChartConverter().Reset();
        reader.ReadDescendants("chartSpace", OpenXmlPackage.ChartNamespace, new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "date1904":
                case "lang":
                case "roundedCorners":
                case "style":
                case "clrMapOvr":
                    reader.SkipElement();
                    break;
                case "pivotSource":
                    reader.SkipElement();
                    OnPivotContent(reader);
                    break;
                case "protection":
                    ReadProtection(reader);
                    break;
                case "chart":
                    ReadChart(reader);
                    break;
                case "spPr":
                    chartArea.GetFormat().ReadShapeProperties(reader);
                    break;
                case "txPr":
                    chartArea.GetLabelFormat().ReadTextProperties(reader);
                    break;
                case "externalData":
                    // External data makes the reader throw as corrupt.
                    reader.ThrowCorrupt();
                    break;
                case "printSettings":
                    ReadPrintSettings(reader);
                    break;
                case "userShapes":
                    ReadUserShapes(reader);
                    break;
                case "extLst":
                    reader.SkipElement();
                    break;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
            }
        }));
        // After reading, series left without data are dropped.
        seriesCollection.RemoveEmpty();
        DataLabelFormat areaText = chartArea.GetLabelFormat();
        // A txPr font on the chart area becomes the default for axes, series, data table, legend
        // and title, and is then cleared from the area; the area and any title then receive
        // default fonts where missing.
        FontRecord font = areaText.HasTextProperties ? areaText.TextRunFormat : null;
        SetDefaultFont(font);
        if (font != null)
        {
            areaText.ApplyRunFormat((FontRecord)null);
        }
        chartArea.ApplyDefaultFont();
        if (chartTitle != null)
        {
            chartTitle.ApplyDefaultFont();
        }
        // Axes are suspended as the last step of the read.
        axes.Suspend();
    }

    /// <summary>
    /// Writes date1904 false, lang en-US and roundedCorners false every time, then protection,
    /// chart, chart-area formats, print settings and user shapes in that order.
    /// </summary>
    internal void WriteXml(XmlPartWriter writer)
    {
        writer.WriteStartElement("c", "chartSpace", OpenXmlPackage.ChartNamespace);
        writer.GetXmlWriter().WriteAttributeString("xmlns", "c", (string)null, OpenXmlPackage.ChartNamespace);
        writer.GetXmlWriter().WriteAttributeString("xmlns", "a", (string)null, OpenXmlPackage.DrawingNamespace);
        writer.GetXmlWriter().WriteAttributeString("xmlns", "r", (string)null, OpenXmlPackage.RelationshipsNamespace);
        writer.WriteExplicitBoolElement("c", "date1904", false);
        writer.WriteValElement("c", "lang", "en-US");
        writer.WriteExplicitBoolElement("c", "roundedCorners", false);
        WriteProtection(writer);
        WriteChart(writer);
        chartArea.GetFormat().WriteShapeProperties(writer, false);
        chartArea.GetLabelFormat().WriteTextProperties(writer, "txPr", false, false);
        WritePrintSettings(writer, false);
        WriteUserShapes(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// autoTitleDeleted true removes the title even when a title element came earlier.
    /// </summary>
    private void ReadChart(StyleElementReader reader)
    {
        reader.ReadElement(new SimpleCallback(() =>
        {
            string name = reader.LocalName();
            switch (name)
            {
                case "title":
                    GetOrCreateTitle(true, false).ReadTitle(reader);
                    break;
                case "autoTitleDeleted":
                    if (reader.ReadFlag())
                    {
                        RemoveTitle();
                    }
                    break;
                case "pivotFmts":
                    reader.SkipElement();
                    OnPivotContent(reader);
                    break;
                case "view3D":
                    view3D.ReadXml(reader);
                    break;
                case "floor":
                    floor.ReadXml(reader);
                    break;
                case "sideWall":
                    sideWall.ReadXml(reader);
                    break;
                case "backWall":
                    backWall.ReadXml(reader);
                    break;
                case "plotArea":
                    ReadPlotArea(reader);
                    break;
                case "legend":
                    GetOrCreateLegend(true).ReadXml(reader);
                    break;
                case "plotVisOnly":
                    plotVisibleOnly = reader.ReadFlag();
                    break;
                case "dispBlanksAs":
                    // A missing val reads as "zero"; any value other than gap, span or zero throws
                    // as corrupt.
                    switch (((XmlPartReader)reader).ReadOptionalStringVal("zero"))
                    {
                        case "gap":
                            displayBlanksAs = DisplayBlanksAs.NotPlotted;
                            break;
                        case "span":
                            displayBlanksAs = DisplayBlanksAs.Interpolated;
                            break;
                        case "zero":
                            displayBlanksAs = DisplayBlanksAs.Zero;
                            break;
                        default:
                            reader.ThrowCorrupt();
                            break;
                    }
                    break;
                case "showDLblsOverMax":
                    reader.SkipElement();
                    break;
                case "extLst":
                    reader.SkipElement();
                    break;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
            }
        }));
    }

    /// <summary>
    /// Writes the title when one exists and autoTitleDeleted true when none does.
    /// </summary>
    private void WriteChart(XmlPartWriter writer)
    {
        writer.WriteStartElement("c", "chart");
        if (chartTitle != null)
        {
            chartTitle.WriteTitle(writer);
        }
        else
        {
            writer.WriteExplicitBoolElement("c", "autoTitleDeleted", true);
        }
        view3D.WriteXml(writer);
        floor.WriteXml(writer, "floor");
        sideWall.WriteXml(writer, "sideWall");
        backWall.WriteXml(writer, "backWall");
        WritePlotArea(writer);
        if (legend != null)
        {
            legend.WriteXml(writer);
        }
        writer.WriteExplicitBoolElement("c", "plotVisOnly", GetPlotVisibleOnly());
        string text;
        // NotPlotted and every other value not listed below are written as "gap".
        switch (displayBlanksAs)
        {
            case DisplayBlanksAs.Interpolated:
                text = "span";
                break;
            case DisplayBlanksAs.Zero:
                text = "zero";
                break;
            default:
                text = "gap";
                break;
        }
        writer.WriteValElement("c", "dispBlanksAs", text);
        writer.WriteExplicitBoolElement("c", "showDLblsOverMax", false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each chart-type element adds a new group in document order; the converter's Complete runs
    /// after all children are read.
    /// </summary>
    private void ReadPlotArea(StyleElementReader reader)
    {
        reader.ReadElement(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "layout":
                    plotArea.GetLayout().ReadLayoutXML(reader);
                    break;
                case "areaChart":
                case "lineChart":
                case "area3DChart":
                case "line3DChart":
                case "bubbleChart":
                case "stockChart":
                case "radarChart":
                case "pie3DChart":
                case "bar3DChart":
                case "ofPieChart":
                case "scatterChart":
                case "surfaceChart":
                case "pieChart":
                case "barChart":
                case "doughnutChart":
                case "surface3DChart":
                    chartGroups.Add().ReadXml(reader);
                    break;
                case "dateAx":
                case "valAx":
                case "catAx":
                case "serAx":
                    axes.ReadAxisXml(reader);
                    break;
                case "dTable":
                    GetOrCreateDataTable(true).ReadXml(reader);
                    break;
                case "spPr":
                    plotArea.GetFormat().ReadShapeProperties(reader);
                    break;
                case "extLst":
                    reader.SkipElement();
                    break;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
            }
        }));
        reader.GetChartConverter().Complete(reader);
    }

    /// <summary>
    /// Layout, groups, axes, the optional data table and shape properties, in that order.
    /// </summary>
    private void WritePlotArea(XmlPartWriter writer)
    {
        writer.WriteStartElement("c", "plotArea");
        plotArea.GetLayout().WriteLayoutXML(writer);
        chartGroups.WriteXml(writer);
        axes.WriteXml(writer);
        if (dataTable != null)
        {
            dataTable.WriteXml(writer);
        }
        plotArea.GetFormat().WriteShapeProperties(writer, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// legacyDrawingHF is skipped; header/footer, margins and page setup go to pageSetup.
    /// </summary>
    private void ReadPrintSettings(StyleElementReader reader)
    {
        reader.ReadElement(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "legacyDrawingHF":
                    reader.SkipElement();
                    break;
                case "headerFooter":
                    pageSetup.ReadHeaderFooter(reader);
                    break;
                case "pageMargins":
                    ReadPageMargins(reader);
                    break;
                case "pageSetup":
                    pageSetup.ReadPageSetup(reader);
                    break;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
            }
        }));
    }

    /// <summary>
    /// Chart sheets write nothing here. With chartEx true a block appears only when page setup has
    /// custom settings, using prefix cx instead of c.
    /// </summary>
    private void WritePrintSettings(XmlPartWriter writer, bool chartEx = false)
    {
        if (IsChartSheet())
        {
            return;
        }
        if (!chartEx || pageSetup.HasCustomSettings())
        {
            string prefix = chartEx ? "cx" : "c";
            writer.WriteStartElement(prefix, "printSettings");
            pageSetup.WriteHeaderFooter(writer, prefix);
            WritePageMargins(writer, prefix);
            pageSetup.WritePageSetup(writer, prefix, true);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Each margin attribute is read as a double in inches; any other attribute goes to
    /// CheckAttribute.
    /// </summary>
    private void ReadPageMargins(StyleElementReader reader)
    {
        reader.ForEachAttribute(new SimpleCallback(() =>
        {
            switch (reader.CurrentLocalName())
            {
                case "l":
                    pageSetup.LeftMarginInches = ((XmlPartReader)reader).ReadDouble();
                    break;
                case "r":
                    pageSetup.RightMarginInches = ((XmlPartReader)reader).ReadDouble();
                    break;
                case "t":
                    pageSetup.TopMarginInches = ((XmlPartReader)reader).ReadDouble();
                    break;
                case "b":
                    pageSetup.BottomMarginInches = ((XmlPartReader)reader).ReadDouble();
                    break;
                case "header":
                    pageSetup.HeaderMarginInches = ((XmlPartReader)reader).ReadDouble();
                    break;
                case "footer":
                    pageSetup.FooterMarginInches = ((XmlPartReader)reader).ReadDouble();
                    break;
                default:
                    ((XmlPartReader)reader).CheckAttribute();
                    break;
            }
        }));
    }

    private void WritePageMargins(XmlPartWriter writer, string prefix)
    {
        writer.WriteStartElement(prefix, "pageMargins");
        writer.WriteNumberAttribute("l", pageSetup.LeftMarginInches);
        writer.WriteNumberAttribute("r", pageSetup.RightMarginInches);
        writer.WriteNumberAttribute("t", pageSetup.TopMarginInches);
        writer.WriteNumberAttribute("b", pageSetup.BottomMarginInches);
        writer.WriteNumberAttribute("header", pageSetup.HeaderMarginInches);
        writer.WriteNumberAttribute("footer", pageSetup.FooterMarginInches);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each flag element accepts 0 or 1 with 0 as default; chartObject and userInterface are
    /// skipped.
    /// </summary>
    private void ReadProtection(StyleElementReader reader)
    {
        reader.ReadElement(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "chartObject":
                    reader.SkipElement();
                    break;
                case "data":
                    SetProtectData(reader.ReadOptionalIntVal(0, 1, 0) != 0);
                    break;
                case "formatting":
                    SetProtectFormatting(reader.ReadOptionalIntVal(0, 1, 0) != 0);
                    break;
                case "selection":
                    SetProtectSelection(reader.ReadOptionalIntVal(0, 1, 0) != 0);
                    break;
                case "userInterface":
                    reader.SkipElement();
                    break;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
            }
        }));
    }

    /// <summary>
    /// Written when any chart flag is set, or on a chart sheet whose contents or drawing objects
    /// are protected. chartObject and userInterface are always written as 0.
    /// </summary>
    private void WriteProtection(XmlPartWriter writer)
    {
        bool chartSheet = IsChartSheet();
        if (GetProtectData() | GetProtectFormatting() | GetProtectSelection() || chartSheet && (sheet.GetProtectContents() || sheet.getProtection().HasAny(SheetProtectionFlags.ProtectDrawingObjects)))
        {
            writer.WriteStartElement("c", "protection");
            writer.WriteIndexValElement("c", "chartObject", 0);
            writer.WriteIndexValElement("c", "data", GetProtectData() ? 1 : 0);
            writer.WriteIndexValElement("c", "formatting", GetProtectFormatting() ? 1 : 0);
            writer.WriteIndexValElement("c", "selection", GetProtectSelection() ? 1 : 0);
            writer.WriteIndexValElement("c", "userInterface", 0);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// One loop over the chart's BIFF substream. Begin and End records move depth; records that
    /// open a scope save the depth at which they appeared, and the matching End drops the current
    /// object so later records cannot attach to it. Nested BOF/EOF substreams are skipped.
    /// </summary>
    internal void ReadBiff(BiffRecordStream reader)
    {
        // Initialize runs with DefaultFormats before any record, so every part starts from
        // defaults.
        reader.SetHandler(this);
        Initialize(ChartResetOptions.DefaultFormats);
        pageSetup.ApplyLegacyMargins();
        // Last non-Continue record type, so a Continue record knows what it extends.
        BiffRecordStream.RecordType previousType = reader.CurrentRecordType;
        // Series data shared with the stream; cached-point records address it by zero-based index.
        List<ChartSeries2.SeriesData> seriesList = ((BiffStreamBase)reader).GetSeriesDataList();
        ChartAxisGroup axisGroup = null;
        ChartAxis axis = null;
        DataLabelFormat label = null;
        ChartFrameFormat textFormat = null;
        ChartLegend legendObject = null;
        ChartGroup chartGroup = null;
        ChartSeries2.SeriesData series = null;
        DataSeriesFormat target = null;
        DataSeriesFormat groupTarget = null;
        ChartSeries2 seriesObject = null;
        ElementLayout layout = null;
        ChartSeries textTarget = null;
        ChartFormat format = null;
        WallFloorImpl wall = null;
        bool isChartSheet = IsChartSheet();
        bool labelLinked = false;
        int depth = 0;
        int axisGroupDepth = 0;
        int axisDepth = 0;
        int labelDepth = 0;
        int textDepth = 0;
        int legendDepth = 0;
        int chartDepth = 0;
        int chartGroupDepth = 0;
        int seriesDepth = 0;
        int targetDepth = 0;
        int substreamDepth = 0;
        // Set by SiIndex; cached point records go to the reference of this kind.
        SeriesDataKind dataKind = SeriesDataKind.Name;
        while (true)
        {
            if (reader.CurrentRecordType != BiffRecordStream.RecordType.Continue)
            {
                previousType = reader.CurrentRecordType;
            }
            reader.ReadRecordHeader();
            // An embedded substream marks the current chart shape unsupported, and its records are
            // skipped until the matching EOF.
            if (reader.CurrentRecordType == BiffRecordStream.RecordType.Bof)
            {
                substreamDepth++;
                ShapeFactory.ShapeImpl embedded = reader.GetChartDrawing().currentShape;
                if (embedded != null && embedded.Type == ShapeType.Chart)
                {
                    embedded.MarkUnsupported();
                }
                continue;
            }
            if (reader.CurrentRecordType == BiffRecordStream.RecordType.Eof)
            {
                // Tests before decrementing: an inner EOF with substreamDepth 1 continues and
                // leaves 0. An EOF at depth 0 ends the chart after the chart-area default font is
                // applied.
                if (substreamDepth-- != 0)
                {
                    continue;
                }
                chartArea.ApplyDefaultFont();
                return;
            }
            if (substreamDepth > 0)
            {
                continue;
            }
            // The switch uses the low byte of the record type, and each case confirms the full
            // type because several types share a low byte, as FontX and LeftMargin both do under
            // 38.
            switch ((int)reader.CurrentRecordType & 0xFF)
            {
                case 51:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Begin)
                    {
                        depth++;
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.PrintSize)
                    {
                        pageSetup.ReadArrangeCount(reader);
                    }
                    break;
                case 52:
                    if (reader.CurrentRecordType != BiffRecordStream.RecordType.End)
                    {
                        break;
                    }
                    // Per-record targets (layout, text target, format, parent series) are cleared
                    // at every End.
                    depth--;
                    layout = null;
                    textTarget = null;
                    format = null;
                    seriesObject = null;
                    // A scope's depth was saved before its Begin, so this End closes the scope
                    // when depth falls back to it. Scopes not open hold 0. Closing the Chart scope
                    // normalises the groups and applies radar layout to the axes.
                    if (depth == chartDepth)
                    {
                        chartGroups.Normalize();
                        axes.ApplyRadarLayout();
                        chartDepth = 0;
                    }
                    if (depth == axisGroupDepth)
                    {
                        if (axisGroup != null)
                        {
                            // Closing an axis group attaches its chart groups.
                            axisGroup.AttachChartGroup();
                            axisGroup = null;
                        }
                        axisGroupDepth = 0;
                    }
                    if (depth == axisDepth)
                    {
                        axis = null;
                        axisDepth = 0;
                    }
                    if (depth == labelDepth)
                    {
                        // A label updates its series link only when it was attached to an owner.
                        if (labelLinked & label != null)
                        {
                            label.UpdateSeries();
                        }
                        label = null;
                        labelLinked = false;
                        labelDepth = 0;
                    }
                    if (depth == textDepth)
                    {
                        textFormat = null;
                        textDepth = 0;
                    }
                    if (depth == legendDepth)
                    {
                        if (legendObject != null)
                        {
                            // The legend's IsSpecialWH follows whether its area is auto-sized.
                            legendObject.GetLayout().IsSpecialWH = legendObject.GetArea().IsAutoSize();
                        }
                        legendObject = null;
                        legendDepth = 0;
                    }
                    if (depth == chartGroupDepth)
                    {
                        if (chartGroup != null)
                        {
                            // Group-level DataFormat content is applied when the group closes.
                            chartGroup.ApplyFormat(groupTarget);
                            chartGroup = null;
                        }
                        if (wall != null)
                        {
                            // A back-wall format read inside this group is copied to the side wall
                            // as well.
                            sideWall.GetFormat().CopyFrom(wall.GetFormat());
                            wall = null;
                        }
                        groupTarget = null;
                        chartGroupDepth = 0;
                    }
                    if (depth == seriesDepth)
                    {
                        series = null;
                        seriesDepth = 0;
                    }
                    if (depth == targetDepth)
                    {
                        target = null;
                        targetDepth = 0;
                    }
                    break;
                case 131:
                    if (reader.CurrentRecordType == (BiffRecordStream.RecordType)131)
                    {
                        pageSetup.CenterHorizontal = ((BiffStreamBase)reader).ReadBoolean();
                    }
                    break;
                case 132:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.VCenter)
                    {
                        pageSetup.CenterVertical = ((BiffStreamBase)reader).ReadBoolean();
                    }
                    break;
                case 40:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.TopMargin)
                    {
                        ((BiffStreamBase)reader).ReadDouble(ref pageSetup.TopMarginInches);
                    }
                    break;
                case 41:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.BottomMargin)
                    {
                        ((BiffStreamBase)reader).ReadDouble(ref pageSetup.BottomMarginInches);
                    }
                    break;
                case 161:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Setup)
                    {
                        pageSetup.ReadSetupRecord(reader);
                    }
                    break;
                case 77:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Pls)
                    {
                        pageSetup.ReadPrinterSettings(reader);
                    }
                    break;
                // A Continue after Pls extends the printer settings; after GelFrame it is ignored;
                // after Txo, MsoDrawing or Obj it feeds the drawing reader when objects are read;
                // any other Continue is dropped.
                case 60:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Continue)
                    {
                        if (previousType == BiffRecordStream.RecordType.Pls)
                        {
                            pageSetup.AppendPrinterSettings(reader);
                            break;
                        }
                        if (previousType == BiffRecordStream.RecordType.GelFrame)
                        {
                            break;
                        }
                        if (previousType != BiffRecordStream.RecordType.Txo && previousType != BiffRecordStream.RecordType.MsoDrawing && previousType != BiffRecordStream.RecordType.Obj)
                        {
                            break;
                        }
                        if (GetWorkbookSet().ReadObjects)
                        {
                            ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Read(GetOrCreateShapes(), reader.GetChartDrawing());
                        }
                        break;
                    }
                    // PicF shares the low byte and is read only when a format is current.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.PicF && format != null)
                    {
                        format.ReadUnusedRecord(reader);
                    }
                    break;
                case 186:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.CodeName && GetWorkbookSet().ReadVBA)
                    {
                        reader.ReadString(ref sheet.codeName);
                    }
                    break;
                case 18:
                    // Protect is applied only on chart sheets.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Protect && isChartSheet)
                    {
                        sheet.getProtection().SetFlag(((BiffStreamBase)reader).ReadBoolean(), SheetProtectionFlags.ProtectContents, false);
                    }
                    break;
                case 19:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Password && isChartSheet)
                    {
                        ushort password = ((BiffStreamBase)reader).ReadUInt16();
                        // A nonzero password word is stored as the sheet's legacy hash.
                        if (password != 0)
                        {
                            sheet.EnsureAutoFilter2().SetLegacyHash(password);
                        }
                    }
                    break;
                case 1:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Units)
                    {
                        unitsValue = ((BiffStreamBase)reader).ReadUInt16();
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.Blank)
                    {
                        int pointIndex = ((BiffStreamBase)reader).ReadUInt16();
                        int seriesIndex = ((BiffStreamBase)reader).ReadUInt16();
                        // Point records name a series by zero-based index; an index outside the
                        // list is ignored.
                        if (seriesIndex >= 0 && seriesIndex < seriesList.Count)
                        {
                            seriesList[seriesIndex].GetReference(dataKind).ReadBlankPoint(reader, pointIndex);
                        }
                    }
                    break;
                case 2:
                    // The depth of the Chart record marks the scope whose End finalises groups and
                    // axes.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Chart)
                    {
                        chartDepth = depth;
                        chartArea.ReadBiff(reader);
                    }
                    break;
                case 68:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.ShtProps)
                    {
                        // A clear AlwaysAutoPlotArea bit sets IsSpecialCustom. displayBlanksAs is
                        // a 16-bit value when two bytes remain and a single byte otherwise.
                        ChartSheetPropertyFlags flags = (ChartSheetPropertyFlags)((BiffStreamBase)reader).ReadUInt16();
                        plotVisibleOnly = (flags & ChartSheetPropertyFlags.PlotVisibleOnly) != 0;
                        useRecordedSize = (flags & ChartSheetPropertyFlags.NoSizeWithWindow) != 0;
                        plotArea.GetLayout().IsSpecialCustom = (flags & ChartSheetPropertyFlags.AlwaysAutoPlotArea) == 0;
                        if (reader.RemainingLength() == 2)
                        {
                            displayBlanksAs = (DisplayBlanksAs)((BiffStreamBase)reader).ReadUInt16();
                        }
                        else
                        {
                            displayBlanksAs = (DisplayBlanksAs)((BiffStreamBase)reader).ReadByte();
                        }
                    }
                    break;
                case 160:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Scl && isChartSheet)
                    {
                        // Zoom is numerator * 100 / denominator in integer arithmetic: 3/4 gives
                        // 75, 2/3 gives 66. A zero denominator leaves the zoom unchanged.
                        int numerator = ((BiffStreamBase)reader).ReadUInt16();
                        int denominator = ((BiffStreamBase)reader).ReadUInt16();
                        if (denominator != 0)
                        {
                            GetWindowInfo().ZoomPercent = (ushort)(numerator * 100 / denominator);
                        }
                    }
                    break;
                case 100:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.PlotGrowth)
                    {
                        // Both scales are 16.16 fixed-point, as in the chart area bounds.
                        scaleX = ((BiffStreamBase)reader).ReadUInt32() * 1.52587890625E-05;
                        scaleY = ((BiffStreamBase)reader).ReadUInt32() * 1.52587890625E-05;
                    }
                    break;
                case 53:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.PlotArea)
                    {
                        // The next Frame record goes to the plot area.
                        textFormat = plotArea.GetElement();
                    }
                    break;
                case 21:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Legend)
                    {
                        // A legend object already set by a Dat record is reused. The layout is
                        // kept for the following Pos record.
                        if (legendObject == null)
                        {
                            legendObject = GetOrCreateLegend(true);
                        }
                        legendDepth = depth;
                        legendObject.GetArea().ApplyKindDefaults();
                        legendObject.ReadBiff(reader);
                        layout = legendObject.GetLayout();
                    }
                    else if (reader.CurrentRecordType == (BiffRecordStream.RecordType)21)
                    {
                        pageSetup.ReadFooterRecord(reader);
                    }
                    break;
                case 67:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.LegendException)
                    {
                        // Point 65535 stands for the whole series; other values address one point.
                        // A current series is needed either way.
                        ushort pointIndex = ((BiffStreamBase)reader).ReadUInt16();
                        ChartLegend.akv entry;
                        if (pointIndex == 65535)
                        {
                            entry = series.GetPoints().EnsureLegendEntry(true);
                        }
                        else
                        {
                            entry = series.GetPoints().GetOrCreate((int)pointIndex).EnsureLegendEntry(true);
                        }
                        label = entry.ReadBiff(reader);
                    }
                    break;
                case 50:
                    // Frame target precedence: a target already set (such as the plot area), then
                    // the current label's format, then the legend area, else the chart area.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Frame)
                    {
                        if (textFormat == null)
                        {
                            if (label != null)
                            {
                                textFormat = label.Format;
                            }
                            else if (legendObject != null)
                            {
                                textFormat = legendObject.GetArea();
                            }
                            else
                            {
                                textFormat = chartArea.GetElement();
                            }
                        }
                        textDepth = depth;
                        textFormat.ReadFrame(reader);
                        format = textFormat.GetFormat();
                    }
                    break;
                case 79:
                    // A Pos record is applied to one layout and then cleared, so a second Pos is
                    // ignored.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Pos && layout != null)
                    {
                        layout.ReadLayoutXLS(reader);
                        layout = null;
                    }
                    break;
                case 3:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Series)
                    {
                        // Each Series record appends new data to the shared list, so its position
                        // there is its zero-based index for later records.
                        series = new ChartSeries2.SeriesData(this);
                        series.ResetReferences(false);
                        seriesList.Add(series);
                        seriesDepth = depth;
                        series.ReadSeriesRecord(reader);
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.Number)
                    {
                        int pointIndex = ((BiffStreamBase)reader).ReadUInt16();
                        int seriesIndex = ((BiffStreamBase)reader).ReadUInt16();
                        if (seriesIndex >= 0 && seriesIndex < seriesList.Count)
                        {
                            seriesList[seriesIndex].GetReference(dataKind).ReadNumberPoint(reader, pointIndex);
                        }
                    }
                    break;
                case 81:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Ai)
                    {
                        // The link goes to the current label's series when a label is open,
                        // otherwise to the current series' reference of that kind.
                        SeriesDataKind linkKind = (SeriesDataKind)((BiffStreamBase)reader).ReadByte();
                        if (label != null)
                        {
                            textTarget = label.Series;
                        }
                        else if (series != null)
                        {
                            textTarget = series.GetReference(linkKind);
                        }
                        if (textTarget != null)
                        {
                            textTarget.Read(reader, linkKind);
                        }
                    }
                    break;
                case 13:
                    // The leading 16-bit field is skipped before the text is read.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SeriesText && textTarget != null)
                    {
                        ((BiffStreamBase)reader).ReadUInt16();
                        string text = ReadTitleText(reader);
                        textTarget.SetText(text);
                    }
                    break;
                case 6:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.DataFormat)
                    {
                        // seriesNumber 65533 selects the group-level format, skipped when
                        // pointNumber is 65534 or no group is open. Otherwise the format is the
                        // series' style for that point. When neither applies the target stays
                        // unset and the format records that follow are ignored.
                        ushort pointNumber = ((BiffStreamBase)reader).ReadUInt16();
                        ((BiffStreamBase)reader).ReadUInt16();
                        ushort seriesNumber = ((BiffStreamBase)reader).ReadUInt16();
                        if (seriesNumber == 65533)
                        {
                            if (pointNumber != 65534 && chartGroup != null)
                            {
                                target = chartGroup.GetSeriesFormat();
                                groupTarget = target;
                            }
                        }
                        else if (series != null)
                        {
                            target = series.EnsureStyle((int)seriesNumber, (int)pointNumber, true);
                        }
                        if (target != null)
                        {
                            // The target is reset before its flags are read, so earlier content
                            // does not leak into it.
                            target.Reset();
                            target.ReadFlags(reader);
                            targetDepth = depth;
                            format = target.GetFormat();
                        }
                    }
                    break;
                case 10:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AreaFormat && format != null)
                    {
                        format.ReadAreaFormat(reader);
                    }
                    break;
                case 102:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.GelFrame && format != null)
                    {
                        format.ReadShapePropertiesRecord(reader);
                    }
                    break;
                case 95:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Chart3dBarShape && target != null)
                    {
                        target.GetBarShape().ReadRecord(reader);
                    }
                    break;
                case 7:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.LineFormat && format != null)
                    {
                        format.ReadLineFormat(reader);
                    }
                    break;
                case 9:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.MarkerFormat && target != null)
                    {
                        target.GetMarker().ReadRecord(reader);
                    }
                    break;
                case 11:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.PieFormat && target != null)
                    {
                        target.GetExplosion().ReadRecord(reader);
                        // Reading an explosion into the series' own style clears that style's new
                        // state.
                        if (series != null && (object)target == (object)series.GetStyle())
                        {
                            series.SetStyleNew(false);
                        }
                    }
                    break;
                case 12:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AttachedLabel && target != null)
                    {
                        target.ReadKind(reader);
                    }
                    break;
                case 93:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SerFmt)
                    {
                        if (target != null)
                        {
                            target.GetSmooth().ReadRecord(reader);
                        }
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.Obj)
                    {
                        if (GetWorkbookSet().ReadObjects)
                        {
                            GetOrCreateShapes().AttachChartObject(reader);
                        }
                    }
                    break;
                case 69:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SerToCrt)
                    {
                        // The current series is added to the collection at the given index.
                        ushort index = ((BiffStreamBase)reader).ReadUInt16();
                        seriesCollection.Add(series, (int)index);
                    }
                    break;
                case 74:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SerParent)
                    {
                        // The parent index is one-based: 1 refers to seriesList[0]; 0 or
                        // out-of-range values leave no parent.
                        int parentIndex = ((BiffStreamBase)reader).ReadUInt16() - 1;
                        if (parentIndex >= 0 && parentIndex < seriesList.Count)
                        {
                            seriesObject = (ChartSeries2)(object)seriesList[parentIndex].GetSeries();
                        }
                    }
                    break;
                case 91:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SerAuxErrBar && seriesObject != null)
                    {
                        ErrorBarSide barKind = (ErrorBarSide)((BiffStreamBase)reader).ReadByte();
                        seriesObject.AddErrorBar(barKind, series).ReadRecord(reader);
                    }
                    break;
                case 75:
                    if (reader.CurrentRecordType == (BiffRecordStream.RecordType)4171 && seriesObject != null)
                    {
                        seriesObject.GetTrendlines().Add(series, TrendlineType.Linear, false).ReadRecord(reader);
                    }
                    break;
                case 20:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.ChartFormat)
                    {
                        // 16 bytes are skipped, then the group order and index. An AxisParent
                        // record must already have set the axis group.
                        reader.Skip(16);
                        ushort groupOrder = ((BiffStreamBase)reader).ReadUInt16();
                        ushort groupIndex = ((BiffStreamBase)reader).ReadUInt16();
                        chartGroup = chartGroups.GetOrCreate((int)groupIndex);
                        chartGroupDepth = depth;
                        chartGroup.ReadChartFormat(groupOrder, axisGroup.GetIndex());
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.Header)
                    {
                        pageSetup.ReadHeaderRecord(reader);
                    }
                    break;
                case 26:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Area)
                    {
                        chartGroup.ReadAreaRecord(reader);
                    }
                    break;
                case 23:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Bar)
                    {
                        chartGroup.ReadBarRecord(reader);
                    }
                    break;
                case 97:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.BopPop)
                    {
                        chartGroup.ReadBopPopRecord(reader);
                    }
                    break;
                case 103:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.BopPopCustom)
                    {
                        chartGroup.ReadBopPopCustomRecord(reader);
                    }
                    break;
                case 24:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Line)
                    {
                        chartGroup.ReadLineRecord(reader);
                    }
                    break;
                case 25:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Pie)
                    {
                        chartGroup.ReadPieRecord(reader);
                    }
                    break;
                case 62:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Radar)
                    {
                        chartGroup.ReadRadarRecord(reader);
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.Window2 && isChartSheet)
                    {
                        Worksheet.ActiveCellState view = GetWindowInfo();
                        view.ViewFlags = (Worksheet.ActiveCellState.FormatStyle)(ushort)(((BiffStreamBase)reader).ReadUInt16() & 63999);
                        view.SetScrollRowValue((int)((BiffStreamBase)reader).ReadUInt16());
                        view.SetScrollColumnValue((int)((BiffStreamBase)reader).ReadUInt16());
                        view.SetColorIndex((int)((BiffStreamBase)reader).ReadInt16());
                        reader.Skip(2);
                    }
                    break;
                case 64:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.RadarArea)
                    {
                        chartGroup.ReadRadarAreaRecord(reader);
                    }
                    break;
                case 27:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Scatter)
                    {
                        chartGroup.ReadScatterRecord(reader);
                    }
                    break;
                case 63:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Surface)
                    {
                        chartGroup.ReadSurfaceRecord(reader);
                    }
                    break;
                case 58:
                    // The 3-D record is read against the currently open group.
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Chart3d)
                    {
                        view3D.ReadBiff(reader, chartGroup);
                    }
                    break;
                case 28:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.ChartLine)
                    {
                        // The line kind picks which group line collection becomes the current
                        // format.
                        ChartLineRecordKind lineKind = (ChartLineRecordKind)((BiffStreamBase)reader).ReadUInt16();
                        switch (lineKind)
                        {
                            case ChartLineRecordKind.DropLines:
                                format = chartGroup.EnsureDropLines(false).GetFormat();
                                break;
                            case ChartLineRecordKind.HiLoLines:
                                format = chartGroup.EnsureHiLoLines(false).GetFormat();
                                break;
                            case ChartLineRecordKind.SeriesLines:
                                format = chartGroup.EnsureSeriesLines(false).GetFormat();
                                break;
                            case ChartLineRecordKind.LeaderLines:
                                format = chartGroup.EnsureLeaderLines(false).GetFormat();
                                break;
                        }
                    }
                    break;
                case 61:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.DropBar)
                    {
                        // The first DropBar creates the bars and formats the up bars; once bars
                        // exist, the next one formats the down bars.
                        bool hasUpDownBars = chartGroup.HasUpDownBars;
                        ChartGroup.UpDownBarSet.UpDownBarPair bars = chartGroup.EnsureUpDownBars(false);
                        bars.ReadBiff(reader);
                        if (hasUpDownBars)
                        {
                            format = bars.GetDownBars().GetFormat();
                        }
                        else
                        {
                            format = bars.GetUpBars().GetFormat();
                        }
                    }
                    break;
                case 36:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.DefaultText)
                    {
                        DefaultTextKind textKind = (DefaultTextKind)((BiffStreamBase)reader).ReadUInt16();
                        // Two kinds select the group's label format, AllText the chart-wide text
                        // format.
                        switch (textKind)
                        {
                            case DefaultTextKind.뽔:
                            case DefaultTextKind.쀉:
                                if (chartGroup != null)
                                {
                                    label = chartGroup.GetLabels((DataLabelScope)textKind);
                                }
                                break;
                            case DefaultTextKind.AllText:
                                label = chartArea.GetLabelFormat();
                                break;
                        }
                    }
                    break;
                case 37:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Text)
                    {
                        // Outside a legend, an unowned Text record creates a free-standing label
                        // with defaults, left unlinked until an ObjectLink record assigns it.
                        labelLinked = true;
                        if (label == null)
                        {
                            if (legendObject != null)
                            {
                                label = legendObject.GetText();
                            }
                            else
                            {
                                label = new DataLabelFormat(this);
                                label.SetDefaults(true);
                                label.Format.ApplyKindDefaults();
                                labelLinked = false;
                            }
                        }
                        labelDepth = depth;
                        label.ReadBiff(reader);
                        layout = label.Layout;
                    }
                    break;
                case 38:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.FontX)
                    {
                        // FontX goes to the open label, otherwise to the open axis' tick labels.
                        if (label != null)
                        {
                            label.ReadBiffText(reader, false);
                        }
                        else if (axis != null)
                        {
                            axis.GetTickLabels().GetFormat().ReadBiffText(reader, true);
                        }
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.LeftMargin)
                    {
                        ((BiffStreamBase)reader).ReadDouble(ref pageSetup.LeftMarginInches);
                    }
                    break;
                case 80:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AlRuns && label != null)
                    {
                        label.GetOrCreateTextBody().ReadRuns(reader);
                    }
                    break;
                case 78:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.IFmtRecord && axis != null)
                    {
                        axis.GetTickLabels().GetSeries().ReadFormatRecord(reader);
                    }
                    break;
                case 39:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.ObjectLink)
                    {
                        // Only free-standing labels are assigned an owner here.
                        if (labelLinked)
                        {
                            break;
                        }
                        ushort linkType = ((BiffStreamBase)reader).ReadUInt16();
                        ushort linkSeries = ((BiffStreamBase)reader).ReadUInt16();
                        ushort linkPoint = ((BiffStreamBase)reader).ReadUInt16();
                        switch ((TextLinkTarget)linkType)
                        {
                            case TextLinkTarget.ChartTitle:
                                // Creates the title with this label as its format only when no
                                // title exists; the label counts as linked when the title already
                                // had a font.
                                CreateTitle(label);
                                labelLinked = !chartTitle.ApplyDefaultFont();
                                break;
                            case TextLinkTarget.ValueAxisTitle:
                                labelLinked = !axisGroup.GetAxis(AxisType.Value).CreateTitle(label).EnsureFont();
                                break;
                            case TextLinkTarget.CategoryAxisTitle:
                                labelLinked = !axisGroup.GetAxis(AxisType.Category).CreateTitle(label).EnsureFont();
                                break;
                            case TextLinkTarget.DataLabel:
                                // Links to series outside the list are ignored. Point 65535 sets
                                // the label for all points of the series.
                                if (linkSeries >= seriesList.Count)
                                {
                                    break;
                                }
                                ChartSeries2.SeriesData linked = seriesList[(int)linkSeries];
                                if (linkPoint == 65535)
                                {
                                    linked.GetPoints().SetLabelFormat(label);
                                }
                                else
                                {
                                    linked.GetPoints().GetOrCreate((int)linkPoint).EnsureLabel(label);
                                }
                                labelLinked = true;
                                break;
                            case TextLinkTarget.SeriesAxisTitle:
                                labelLinked = !axisGroup.GetAxis(AxisType.Series).CreateTitle(label).EnsureFont();
                                break;
                        }
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.RightMargin)
                    {
                        ((BiffStreamBase)reader).ReadDouble(ref pageSetup.RightMarginInches);
                    }
                    break;
                case 70:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AxesUsed)
                    {
                        // Sets the axis group count read from the record.
                        axes.SetCount((int)((BiffStreamBase)reader).ReadUInt16());
                    }
                    break;
                case 65:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AxisParent)
                    {
                        // Index 0 reads the plot area position and keeps its layout for a
                        // following Pos record; index 1 skips 16 bytes.
                        int groupIndex = ((BiffStreamBase)reader).ReadUInt16();
                        axisGroup = axes.GetOrCreate(groupIndex);
                        axisGroupDepth = depth;
                        switch (groupIndex)
                        {
                            case 0:
                                plotArea.ReadPositionBiff(reader);
                                layout = plotArea.GetLayout();
                                break;
                            case 1:
                                reader.Skip(16);
                                break;
                        }
                    }
                    break;
                case 29:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Axis)
                    {
                        // The axis type selects the axis in the current group; 16 bytes follow and
                        // are skipped.
                        AxisType axisType = (AxisType)((BiffStreamBase)reader).ReadUInt16();
                        axis = axisGroup.GetAxis(axisType);
                        axisDepth = depth;
                        reader.Skip(16);
                    }
                    break;
                case 33:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AxisLine)
                    {
                        AxisLineKind lineKind = (AxisLineKind)((BiffStreamBase)reader).ReadUInt16();
                        // Kinds 0 through 2 select axis line formats. WallsAndFloor means the
                        // floor under a value axis and the back wall under any other axis.
                        if ((uint)lineKind <= 2u)
                        {
                            format = axis.GetLines(lineKind, false).GetFormat();
                        }
                        else if (lineKind == AxisLineKind.WallsAndFloor)
                        {
                            if (axis.Type == AxisType.Value)
                            {
                                format = floor.GetFormat();
                            }
                            else
                            {
                                wall = backWall;
                                format = wall.GetFormat();
                            }
                        }
                    }
                    break;
                case 32:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.CatSerRange)
                    {
                        axis.GetOptions().ReadCategoryRange(reader);
                    }
                    break;
                case 98:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.AxcExt)
                    {
                        axis.GetOptions().ReadDateRange(reader);
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.SheetExt && isChartSheet)
                    {
                        sheet.readTabColorIndex(reader);
                    }
                    break;
                case 31:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.ValueRange)
                    {
                        axis.EnsureValueOptions(false).ReadValueRange(reader);
                    }
                    break;
                case 30:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Tick)
                    {
                        axis.GetTickLabels().Load(reader);
                    }
                    break;
                case 99:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Dat)
                    {
                        // The table's holder becomes the current legend object, so the next frame
                        // and text records go to the table.
                        DataTableImpl table = GetOrCreateDataTable(true);
                        table.ReadBiff(reader);
                        legendObject = table.GetLegend();
                    }
                    else if (reader.CurrentRecordType == BiffRecordStream.RecordType.ObjProtect)
                    {
                        sheet.getProtection().SetFlag(((BiffStreamBase)reader).ReadBoolean(), SheetProtectionFlags.ProtectDrawingObjects, false);
                    }
                    break;
                case 72:
                    if (reader.CurrentRecordType == (BiffRecordStream.RecordType)4168)
                    {
                        InvalidateChartObject();
                    }
                    break;
                case 22:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SeriesList && chartGroup != null)
                    {
                        chartGroup.ReadUnusedRecord(reader);
                    }
                    break;
                case 0:
                    // The four fields of this record are read and discarded.
                    if (reader.CurrentRecordType == (BiffRecordStream.RecordType)512)
                    {
                        ((BiffStreamBase)reader).ReadInt32();
                        ((BiffStreamBase)reader).ReadInt32();
                        ((BiffStreamBase)reader).ReadInt16();
                        ((BiffStreamBase)reader).ReadInt16();
                    }
                    break;
                case 101:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.SiIndex)
                    {
                        dataKind = (SeriesDataKind)((BiffStreamBase)reader).ReadUInt16();
                    }
                    break;
                case 4:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Label)
                    {
                        int pointIndex = ((BiffStreamBase)reader).ReadUInt16();
                        int seriesIndex = ((BiffStreamBase)reader).ReadUInt16();
                        if (seriesIndex >= 0 && seriesIndex < seriesList.Count)
                        {
                            seriesList[seriesIndex].GetReference(dataKind).ReadStringPoint(reader, pointIndex);
                        }
                    }
                    break;
                case 5:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.BoolErr)
                    {
                        int pointIndex = ((BiffStreamBase)reader).ReadUInt16();
                        int seriesIndex = ((BiffStreamBase)reader).ReadUInt16();
                        if (seriesIndex >= 0 && seriesIndex < seriesList.Count)
                        {
                            seriesList[seriesIndex].GetReference(dataKind).ReadBoolOrErrorPoint(reader, pointIndex);
                        }
                    }
                    break;
                case 182:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.Txo && GetWorkbookSet().ReadObjects)
                    {
                        GetOrCreateShapes().AttachChartText(reader);
                    }
                    break;
                case 88:
                case 89:
                    InvalidateChartObject();
                    break;
                case 170:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.UserSViewBegin)
                    {
                        // User-sheet-view blocks are skipped record by record until UserSViewEnd.
                        do
                        {
                            reader.ReadRecordHeader();
                        }
                        while (reader.CurrentRecordType != BiffRecordStream.RecordType.UserSViewEnd);
                    }
                    break;
                case 221:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.ScenProtect)
                    {
                        sheet.getProtection().SetFlag(((BiffStreamBase)reader).ReadBoolean(), SheetProtectionFlags.ProtectScenarios, false);
                    }
                    break;
                case 236:
                    if (reader.CurrentRecordType == BiffRecordStream.RecordType.MsoDrawing && GetWorkbookSet().ReadObjects)
                    {
                        ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Read(GetOrCreateShapes(), reader.GetChartDrawing());
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Record order: optional BOF, sheet extension on chart sheets, header and footer, centering,
    /// margins, printer settings, Setup, PrintSize, chart-sheet protection, user shapes, Units,
    /// then the Chart record and its Begin block, followed by window, zoom, code name and optional
    /// EOF.
    /// </summary>
    internal void WriteBiff(BiffRecordStream writer, bool writeBof)
    {
        // Refresh runs first so layout positions are current when written.
        FireChanged(ChartRefreshReason.삾);
        writer.SetHandler(this);
        bool chartSheet = IsChartSheet();
        if (writeBof)
        {
            writer.WriteBof(BiffStreamBase.BiffSheetType.Chart);
        }
        if (chartSheet)
        {
            sheet.SaveSheetExtension(writer);
        }
        pageSetup.WriteHeader(ref writer.TextBuilder);
        writer.BeginRecord(BiffRecordStream.RecordType.Header);
        // An empty header or footer is written as a record with an empty body.
        if (writer.TextBuilder.CharCount() != 0)
        {
            writer.WriteString(ref writer.TextBuilder);
        }
        writer.EndRecord();
        pageSetup.WriteFooter(ref writer.TextBuilder);
        writer.BeginRecord((BiffRecordStream.RecordType)21);
        if (writer.TextBuilder.CharCount() != 0)
        {
            writer.WriteString(ref writer.TextBuilder);
        }
        writer.EndRecord();
        writer.BeginRecord((BiffRecordStream.RecordType)131);
        ((BiffStreamBase)writer).WriteBoolean(pageSetup.CenterHorizontal);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.VCenter);
        ((BiffStreamBase)writer).WriteBoolean(pageSetup.CenterVertical);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.LeftMargin);
        ((BiffStreamBase)writer).WriteDouble(pageSetup.LeftMarginInches);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.RightMargin);
        ((BiffStreamBase)writer).WriteDouble(pageSetup.RightMarginInches);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.TopMargin);
        ((BiffStreamBase)writer).WriteDouble(pageSetup.TopMarginInches);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.BottomMargin);
        ((BiffStreamBase)writer).WriteDouble(pageSetup.BottomMarginInches);
        writer.EndRecord();
        // The Pls record is written only when printer settings exist.
        if (pageSetup.PrinterSettings != null)
        {
            writer.BeginRecord(BiffRecordStream.RecordType.Pls);
            writer.Write(pageSetup.PrinterSettings);
            writer.EndRecord();
        }
        writer.BeginRecord(BiffRecordStream.RecordType.Setup);
        ((BiffStreamBase)writer).WriteUInt16((int)(ushort)(int)pageSetup.PaperSizeValue);
        ((BiffStreamBase)writer).WriteUInt16(pageSetup.ZoomValue);
        ((BiffStreamBase)writer).WriteUInt16(Math.Min(pageSetup.FirstPage, 65535));
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.WidePages);
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.TallPages);
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.PrintFlags);
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.PrintQualityValue);
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.PrintQualityVerticalValue);
        ((BiffStreamBase)writer).WriteDouble(pageSetup.HeaderMarginInches);
        ((BiffStreamBase)writer).WriteDouble(pageSetup.FooterMarginInches);
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.OptionsMask);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.PrintSize);
        ((BiffStreamBase)writer).WriteUInt16((int)pageSetup.ArrangeCount);
        writer.EndRecord();
        if (chartSheet)
        {
            if (sheet.GetProtectContents())
            {
                writer.BeginRecord(BiffRecordStream.RecordType.Protect);
                ((BiffStreamBase)writer).WriteBoolean(true);
                writer.EndRecord();
            }
            if (sheet.getProtection().HasAny(SheetProtectionFlags.ProtectDrawingObjects))
            {
                writer.BeginRecord(BiffRecordStream.RecordType.ObjProtect);
                ((BiffStreamBase)writer).WriteBoolean(true);
                writer.EndRecord();
            }
            if (sheet.getProtection().HasAny(SheetProtectionFlags.ProtectScenarios))
            {
                writer.BeginRecord(BiffRecordStream.RecordType.ScenProtect);
                ((BiffStreamBase)writer).WriteBoolean(true);
                writer.EndRecord();
            }
        }
        // User shapes are written only when at least one exists.
        if (HasUserShapes())
        {
            writer.BeginRecord(BiffRecordStream.RecordType.MsoDrawing);
            ShapeFactory.ShapeImpl.ShapeCollection.ShapeCollectionCodec.Write(shapes, writer.GetChartDrawing());
        }
        writer.BeginRecord(BiffRecordStream.RecordType.Units);
        ((BiffStreamBase)writer).WriteUInt16((int)unitsValue);
        writer.EndRecord();
        writer.BeginRecord(BiffRecordStream.RecordType.Chart);
        chartArea.WriteBiff(writer);
        writer.EndRecord();
        writer.WriteBegin();
        // Inside the Chart block: zoom, PlotGrowth, frame, series, ShtProps, default text, axis
        // groups, data table, title and labels, matching what ReadBiff's depth tracking expects.
        WriteZoomRecord(writer);
        writer.BeginRecord(BiffRecordStream.RecordType.PlotGrowth);
        ((BiffStreamBase)writer).WriteUInt32((uint)(scaleX * 65536.0));
        ((BiffStreamBase)writer).WriteUInt32((uint)(scaleY * 65536.0));
        writer.EndRecord();
        chartArea.GetElement().WriteFrame(writer);
        seriesCollection.WriteSeriesRecords(writer);
        writer.BeginRecord(BiffRecordStream.RecordType.ShtProps);
        // Both manual bits are always written; the remaining bits mirror the fields that ReadBiff
        // sets from ShtProps.
        ChartSheetPropertyFlags flags = ChartSheetPropertyFlags.ManualSeriesAllocation | ChartSheetPropertyFlags.ManualPlotArea;
        if (plotVisibleOnly)
        {
            flags |= ChartSheetPropertyFlags.PlotVisibleOnly;
        }
        if (useRecordedSize)
        {
            flags |= ChartSheetPropertyFlags.NoSizeWithWindow;
        }
        if (HasVisibleContent())
        {
            flags |= ChartSheetPropertyFlags.AlwaysAutoPlotArea;
        }
        ((BiffStreamBase)writer).WriteUInt16((int)flags);
        ((BiffStreamBase)writer).WriteUInt16((int)displayBlanksAs);
        writer.EndRecord();
        // Default text kinds 2 and 3 are each followed by the same chart-wide text records.
        writer.BeginRecord(BiffRecordStream.RecordType.DefaultText);
        ((BiffStreamBase)writer).WriteUInt16(2);
        writer.EndRecord();
        chartArea.GetLabelFormat().WriteBiff(writer);
        writer.BeginRecord(BiffRecordStream.RecordType.DefaultText);
        ((BiffStreamBase)writer).WriteUInt16(3);
        writer.EndRecord();
        chartArea.GetLabelFormat().WriteBiff(writer);
        writer.BeginRecord(BiffRecordStream.RecordType.AxesUsed);
        FastList<ChartAxisGroup> axisGroups = axes.GetGroups();
        ((BiffStreamBase)writer).WriteUInt16(axisGroups.GetCount());
        writer.EndRecord();
        // Each axis group gets an AxisParent record with its index and plot position, then a Begin
        // block with layout, group records, the plot-area frame (primary only, when needed) and
        // the chart groups on that axis group.
        for (int i = 0; i < axisGroups.GetCount(); i++)
        {
            ChartAxisGroup group = axisGroups.GetItem(i);
            writer.BeginRecord(BiffRecordStream.RecordType.AxisParent);
            bool primary = i == 0;
            ((BiffStreamBase)writer).WriteUInt16(i);
            plotArea.WritePositionBiff(writer);
            writer.EndRecord();
            writer.WriteBegin();
            plotArea.WriteLayoutBiff(writer, primary);
            group.WriteRecords(writer);
            if (primary && plotArea.GetElement().NeedsFrameRecord())
            {
                writer.BeginRecord(BiffRecordStream.RecordType.PlotArea);
                writer.EndRecord();
                plotArea.GetElement().WriteFrame(writer);
            }
            chartGroups.WriteBiff(writer, i);
            writer.WriteEnd();
        }
        if (dataTable != null)
        {
            dataTable.WriteBiff(writer);
        }
        if (chartTitle != null)
        {
            chartTitle.GetFormat().WriteBiff(writer, TextLinkTarget.ChartTitle, 0, 0);
        }
        seriesCollection.WriteLabelRecords(writer);
        writer.WriteEnd();
        WriteWindowRecord(writer);
        WriteZoomRecord(writer);
        if (chartSheet && sheet.codeName.CharCount() != 0)
        {
            writer.BeginRecord(BiffRecordStream.RecordType.CodeName);
            writer.WriteString(ref sheet.codeName);
            writer.EndRecord();
        }
        if (writeBof)
        {
            writer.BeginRecord(BiffRecordStream.RecordType.Eof);
            writer.EndRecord();
        }
    }

    /// <summary>
    /// Caps the text at 255 characters because the length is a single byte; the flag byte is always
    /// 1.
    /// </summary>
    internal void WriteBiffString(BiffRecordStream writer, ref EscapedNameBuffer text)
    {
        int length = Math.Min(text.CharCount(), 255);
        writer.WriteByte(length);
        int flags = 1;
        writer.WriteByte(flags);
        writer.WriteStringChars(ref text, length, flags);
    }

    private void WriteWindowRecord(BiffRecordStream writer)
    {
        if (IsChartSheet())
        {
            writer.BeginRecord(BiffRecordStream.RecordType.Window2);
            Workbook workbook = GetWorkbook();
            Worksheet worksheet = GetSheet();
            Worksheet.ActiveCellState.FormatStyle flags = GetWindowInfo().ViewFlags;
            // The active chart sheet adds TabSelected and Paged to the stored view flags.
            if (workbook.windowInfo.GetActiveSheetIndex() == worksheet.Index)
            {
                flags |= Worksheet.ActiveCellState.FormatStyle.TabSelected | Worksheet.ActiveCellState.FormatStyle.Paged;
            }
            ((BiffStreamBase)writer).WriteUInt16((int)(ushort)flags);
            ((BiffStreamBase)writer).WriteZeros(8);
            writer.EndRecord();
        }
    }

    private void WriteZoomRecord(BiffRecordStream writer)
    {
        if (IsChartSheet())
        {
            Worksheet.ActiveCellState view = GetWindowInfo();
            // Zoom is written only when it is neither 0 nor 100, as a fraction over 100 that
            // ReadBiff converts back with numerator * 100 / denominator.
            if (view.ZoomPercent != 0 && view.ZoomPercent != 100)
            {
                writer.BeginRecord(BiffRecordStream.RecordType.Scl);
                ((BiffStreamBase)writer).WriteUInt16((int)view.ZoomPercent);
                ((BiffStreamBase)writer).WriteUInt16(100);
                writer.EndRecord();
            }
        }
    }

    /// <summary>
    /// initialize applies default flags and holder defaults; Clone passes false because CopyFrom
    /// supplies everything.
    /// </summary>
    private DataTableImpl GetOrCreateDataTable(bool initialize)
    {
        if (dataTable == null)
        {
            dataTable = new DataTableImpl(this);
            if (initialize)
            {
                dataTable.Initialize();
            }
        }
        return dataTable;
    }

    private void RemoveDataTable()
    {
        if (dataTable != null)
        {
            dataTable.Destroy(sheet);
            dataTable = null;
        }
    }

    /// <summary>
    /// Same pattern as GetOrCreateDataTable; readers pass true so missing legend elements keep
    /// their defaults.
    /// </summary>
    private ChartLegend GetOrCreateLegend(bool initialize)
    {
        if (legend == null)
        {
            legend = new ChartLegend(this, FrameOwnerKind.Legend);
            if (initialize)
            {
                legend.SetDefaults();
            }
        }
        return legend;
    }

    private void RemoveLegend()
    {
        if (legend != null)
        {
            legend.Release(sheet);
            legend = null;
        }
    }

    /// <summary>
    /// initialize sets defaults and marks the new format deleted; createFont adds the default title
    /// font. An existing title is returned unchanged.
    /// </summary>
    private ChartTitleImpl GetOrCreateTitle(bool initialize, bool createFont)
    {
        if (chartTitle == null)
        {
            DataLabelFormat format = new DataLabelFormat(this);
            chartTitle = CreateTitle(format);
            if (initialize)
            {
                format.SetDefaults(false);
                format.SetDeleted(true);
            }
            if (createFont)
            {
                chartTitle.ApplyDefaultFont();
            }
        }
        return chartTitle;
    }

    /// <summary>
    /// Uses the given format only when no title exists; otherwise the existing title is returned
    /// and the format is not attached.
    /// </summary>
    private ChartTitleImpl CreateTitle(DataLabelFormat format)
    {
        if (chartTitle == null)
        {
            chartTitle = new ChartTitleImpl(format);
        }
        return chartTitle;
    }

    private void RemoveTitle()
    {
        if (chartTitle != null)
        {
            chartTitle.Destroy(sheet);
            chartTitle = null;
        }
    }

    /// <summary>
    /// A length byte, then, when data remains, a flag byte and the characters into the reader's
    /// shared TextBuilder. A lone NUL character reads as an empty string; a nonzero length with no
    /// data reports corruption.
    /// </summary>
    private string ReadTitleText(BiffRecordStream reader)
    {
        string text = "";
        int length = ((BiffStreamBase)reader).ReadByte();
        if (reader.HasData)
        {
            int flags = ((BiffStreamBase)reader).ReadByte();
            reader.ReadStringChars(length, flags, ref reader.TextBuilder);
        }
        else if (length != 0)
        {
            reader.OnCorruptData();
        }
        if (reader.TextBuilder.CharCount() == 0 || (reader.TextBuilder.CharCount() == 1 && reader.TextBuilder.GetChar(0) == 0))
        {
            text = "";
        }
        else
        {
            text = reader.TextBuilder.ToString();
        }
        return text;
    }

    ShapeFactory.ShapeClientKind ClientHandle.ClientType
    {
        get { return ShapeFactory.ShapeClientKind.Chart; }
    }

    WorkbookFormat ClientHandle.Format
    {
        get { return WorkbookFormat.Biff; }
    }

    /// <summary>
    /// Asking for the owner creates the user-shape collection if needed.
    /// </summary>
    ShapeFactory.ShapeImpl.ShapeCollection ClientHandle.Owner
    {
        get { return GetOrCreateShapes(); }
    }

    /// <summary>
    /// Shapes of the collection that holds the hosting shape, not the chart's own user shapes.
    /// </summary>
    IShapes ClientHandle.Shapes
    {
        get { return GetShape().ParentShapes; }
    }

    Worksheet ClientHandle.Worksheet
    {
        get { return GetSheet(); }
    }

    /// <summary>
    /// No action for this update.
    /// </summary>
    void ClientHandle.Update(bool value)
    {
    }

    ShapeFactory ClientHandle.GetFactory(bool value)
    {
        return GetWorkbook().GetShapeFactory((WorkbookFormat)0, value);
    }

    void ClientHandle.Update(IShapeList range, bool value, ObjRecord.ValueSourceKind kind)
    {
        GetSheet().OnShapeListChanged(range, value, kind);
    }

    void ClientHandle.Update(IShapeList range, ShapeChange value)
    {
        GetSheet().OnShapeChanged(range, value);
    }

    /// <summary>
    /// Off a chart sheet, row heights are ensured down to the bottom of the hosting shape's anchor.
    /// </summary>
    void ClientHandle.Update(double value)
    {
        if (!IsChartSheet())
        {
            ShapeFactory.ShapeImpl.ClientAnchor anchor = GetShape().GetClientAnchor();
            GetSheet().EnsureRowHeights(anchor.Top() + anchor.Height());
        }
    }

    /// <summary>
    /// Shapes are passed a visible flag that is false only when the workbook hides drawing objects.
    /// </summary>
    internal void DrawUserShapes(ShapeBoundsSink context, RenderDevice options)
    {
        if (shapes != null)
        {
            bool visible = !(GetWorkbook().DisplayDrawingObjects == DisplayDrawingObjects.Hide);
            shapes.ApplyRangeChange(context, options, visible);
        }
    }

    /// <summary>
    /// True only with a collection holding at least one shape.
    /// </summary>
    internal bool HasUserShapes()
    {
        return shapes != null && shapes.GetShapeCount() != 0;
    }

    /// <summary>
    /// Hands each top-level user shape of the chart, with its pixel bounds inside the chart, to the
    /// renderer's shape list (V0 ChartModel.VisitShapes through IShapeVisitor.Visit, which adds the
    /// shape with the same bounds as frame and clip frame). The bounds come from the shape's anchor
    /// fractions of the chart area (ClientAnchor.GetPixelOffsets). Written from ChartRenderer's
    /// caller and ChartCanvas's twin; hidden shapes are passed over (a guess: they are not drawn).
    /// </summary>
    internal void VisitShapes(ChartRenderer renderer, RenderDevice device)
    {
        if (shapes == null || shapes.GetShapeCount() == 0)
        {
            return;
        }
        ShapeFactory.ShapeImpl.ChildShapeCollection children = shapes.GetChildShapes();
        for (int i = 0; i < children.Count; i++)
        {
            ShapeFactory.ShapeImpl shape = children[i];
            if (!((IShape)shape).Visible)
            {
                continue;
            }
            int left, top, width, height;
            shape.GetClientAnchor().GetPixelOffsets(device, out left, out top, out width, out height);
            IntRect bounds = new IntRect(left, top, width, height);
            renderer.PlaceShape(shape, bounds, bounds);
        }
    }

    /// <summary>
    /// Creates the collection with this chart as its client on first use.
    /// </summary>
    private ShapeFactory.ShapeImpl.ShapeCollection GetOrCreateShapes()
    {
        if (shapes != null)
        {
            return shapes;
        }
        return shapes = new ShapeFactory.ShapeImpl.ShapeCollection(this);
    }

    /// <summary>
    /// The related part is read only when objects are read, with this chart registered on the
    /// package's shape registry for the duration of the read.
    /// </summary>
    private void ReadUserShapes(StyleElementReader reader)
    {
        reader.ForEachAttribute(new SimpleCallback(() =>
        {
            if (reader.CurrentLocalName() == "id")
            {
                string id = ((XmlPartReader)reader).GetValue();
                if (GetWorkbookSet().ReadObjects)
                {
                    using (StyleElementReader partReader = reader.OpenRelatedReader(id))
                    {
                        partReader.GetPackage().PushShapeRegistry((ClientHandle)this);
                        ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.ReadUserShapes(GetOrCreateShapes(), partReader);
                        partReader.GetPackage().PopShapeRegistry((ClientHandle)this);
                    }
                }
            }
            else
            {
                ((XmlPartReader)reader).CheckAttribute();
            }
        }));
        ((XmlPartReader)reader).ReadEmptyContent();
    }

    private void WriteUserShapes(XmlPartWriter writer)
    {
        // Written only when shapes outnumber controls; controls go to the legacy drawing part
        // through WriteLegacyDrawingElement.
        if (HasUserShapes() && shapes.LayoutState.ShapeCount > shapes.LayoutState.ControlCount)
        {
            writer.WriteStartElement("c", "userShapes");
            string id = writer.NextRelationshipId();
            writer.GetXmlWriter().WriteAttributeString("r", "id", (string)null, id);
            writer.WritePart(writer.GetPackageWriter().NewDrawingPartUri(shapes.GetObjectIdBase()), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes", "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml", id, new Action<XmlPartWriter>(partWriter =>
            {
                writer.GetPackageWriter().PushShapeRegistry((ClientHandle)this);
                ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.WriteDrawing(shapes, partWriter);
                writer.GetPackageWriter().PopShapeRegistry((ClientHandle)this);
            }));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Mirror of ReadUserShapes for the legacy drawing part, with the same registry bracket.
    /// </summary>
    internal void ReadLegacyDrawing(StyleElementReader reader)
    {
        reader.ForEachAttribute(new SimpleCallback(() =>
        {
            if (reader.CurrentLocalName() == "id")
            {
                string id = ((XmlPartReader)reader).GetValue();
                if (GetWorkbookSet().ReadObjects)
                {
                    using (DrawingPartReader partReader = reader.OpenRelatedPart(id))
                    {
                        partReader.GetPackage().PushShapeRegistry((ClientHandle)this);
                        ShapeFactory.ShapeImpl.ShapeCollection.ShapeLayoutSerializer.Read(GetOrCreateShapes(), partReader);
                        partReader.GetPackage().PopShapeRegistry((ClientHandle)this);
                    }
                }
            }
            else
            {
                ((XmlPartReader)reader).CheckAttribute();
            }
        }));
        ((XmlPartReader)reader).ReadEmptyContent();
    }

    internal void WriteLegacyDrawingElement(XmlPartWriter writer)
    {
        // Written only when the user shapes include controls.
        if (HasUserShapes() && shapes.LayoutState.ControlCount > 0)
        {
            writer.WriteStartElement("legacyDrawing");
            string id = writer.NextRelationshipId();
            writer.WriteAttribute("r", "id", (string)null, id);
            writer.WritePart(writer.GetPackageWriter().NewVmlDrawingPartUri(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", id, new Action<VmlShapeWriter>(WriteLegacyDrawing));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The page setup is shared with the sheet when the chart is embedded in the chart sheet's own
    /// shapes, and separate otherwise. No defaults are applied here; Initialize or Clone must run
    /// before use.
    /// </summary>
    internal ChartImpl(Worksheet sheet, ShapeFactory.ShapeImpl shape)
    {
        this.sheet = sheet;
        this.shape = shape;
        pageSetup = IsEmbeddedInShapes() ? sheet.GetPageSetup() : new Worksheet.PageSetup2(sheet);
        pageSetup.SetChartHost(this);
        chartGroups = new ChartGroup.ChartGroupCollection(this);
        seriesCollection = new ChartSeries2.SeriesCollection2(this);
        axes = new ChartAxisGroup.AxisGroups(this);
        chartArea = new ChartAreaImpl(this);
        plotArea = new PlotAreaImpl(this);
        floor = new WallFloorImpl(this, WallKind.Floor);
        backWall = new WallFloorImpl(this, WallKind.BackWall);
        sideWall = new WallFloorImpl(this, WallKind.SideWall);
        formatState = new ChartFormatState(this);
        view3D = new View3DImpl(this);
    }

    /// <summary>
    /// Writes the shapes with this chart registered on the package's shape registry, popping it
    /// afterwards.
    /// </summary>
    private void WriteLegacyDrawing(VmlShapeWriter writer)
    {
        ((XmlPartWriter)writer).GetPackageWriter().PushShapeRegistry((ClientHandle)this);
        ShapeFactory.ShapeImpl.ShapeCollection.ShapeLayoutSerializer.Write(shapes, writer);
        ((XmlPartWriter)writer).GetPackageWriter().PopShapeRegistry((ClientHandle)this);
    }
}
