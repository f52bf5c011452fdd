/*
 * Holds one chart group, meaning the series of a chart that share one plot kind and axis group,
 * together with its layout options: stacking, gap width, overlap, pie angles, bubble settings, and
 * optional drop, high-low, series and leader lines or up/down bars. Public setters run CheckChange
 * and store the value. They then call 븹(sg_왍, 着, sg_큐), which clears cached derived data before
 * passing the notice to the chart. The cached aeh derives the internal type and capability flags,
 * while 븹(ChartType, int) sets the flags back from a public type. The same fields are read and
 * written as XML chart markup and as binary records. Nested aei orders a chart's groups and aej
 * gathers each group's series.
 */
namespace SpreadsheetGear.Charts
{
    using SG.Charts;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Besides the public group interface, the class implements sg_퉠.aef and DataLabelFormat.acy.
    /// The constructor hands this object to its default format and to both label formats, and they
    /// reach the chart, the font and change notices through the explicit interface members in the
    /// middle of the class.
    /// </summary>
    internal class sg_쿌 : IChartGroup, sg_퉠.aef, DataLabelFormat.acy
    {
        /// <summary>
        /// Owning group collection. 쀾() asks it for the chart, so every chart lookup, CheckAccess
        /// and CheckChange go through it. Teardown in 븹(sg_썀) sets it to null after the optional
        /// objects have been released.
        /// </summary>
        private sg_쿌.aei groups;
        /// <summary>
        /// Series view owned by this group. Its list is built on first access from the chart-wide
        /// list by matching group index. It is dropped when 븹(sg_큐) sees the 빏 bit, so any code
        /// that moves series between groups must pass that bit.
        /// </summary>
        private sg_쿌.aej seriesCollection;
        /// <summary>
        /// Default series format, created with this group as its owner. The chart-type mapping
        /// always reads bar shape and smoothing from it, and starts explosion from it. When the
        /// group has a series, the first series overrides explosion, lines and markers.
        /// </summary>
        private sg_퉠 defaultFormat;
        /// <summary>
        /// The two label formats selected by 븹(sg_턋): 븹 returns this one and 비 returns the
        /// secondary one. Group-level label settings read from a dLbls element go to the secondary
        /// format. Both formats are reset, copied and torn down together.
        /// </summary>
        private DataLabelFormat primaryLabels;
        private DataLabelFormat secondaryLabels;
        private ChartGroupType groupType;
        /// <summary>
        /// Cached aeh built by 쀒() on first use. Any change that can alter the derived type must go
        /// through 븹(sg_큐) with the 비 bit. That call sets this field to null, so the next read
        /// recomputes it.
        /// </summary>
        private sg_쿌.aeh typeInfo;
        /// <summary>
        /// Axis group number. aei tests for the values 0 and 1, and the public AxisGroup property
        /// casts it directly. 비(int) keeps the chart's axes in step when it changes, while the
        /// binary header reader 븹(ushort, int) assigns the field alone.
        /// </summary>
        private int axisGroup;
        /// <summary>
        /// Optional line objects; null means the feature is off, which is exactly what the Has...
        /// getters test. Each object is created by its own lazy getter (빻, 빰, 빚 or 빥 with a bool).
        /// Each is released by a matching remover that calls the object's 비() before clearing the
        /// field.
        /// </summary>
        private sg_튭 dropLines;
        private sg_튭 hiLoLines;
        private sg_튭 seriesLines;
        private sg_튭 leaderLines;
        /// <summary>
        /// Up/down bar pair, present only while up/down bars are on. DownBars and UpBars return
        /// null without it and never create it.
        /// </summary>
        private sg_쿌.aek.ael upDownBars;
        /// <summary>
        /// Split options for bar-of-pie and pie-of-pie groups. 뿐() is only a null test on this
        /// field. While it is null, the SecondPlotSize, SplitType and SplitValue getters return
        /// fixed defaults and their setters store nothing.
        /// </summary>
        private sg_쿌.OfPieOptions ofPie;
        /// <summary>
        /// Position of this group in the owning list. Series find their group by this number, so
        /// after sorting aei.븹(bool) rewrites it together with the group index held by every
        /// series.
        /// </summary>
        private int index;
        private bool varyByCategories;
        /// <summary>
        /// The ChartType and XML paths set stacked whenever they set stacked100; binary records
        /// read the two bits separately. Type mapping tests stacked100 before stacked, so a group
        /// with both set maps to the 100 percent variant.
        /// </summary>
        private bool stacked;
        private bool stacked100;
        private bool hasShadow;
        private bool horizontal;
        /// <summary>
        /// Filled radar, or filled rather than wireframe surface. The radar sort rank and the
        /// binary radar record kind also depend on this flag.
        /// </summary>
        private bool filled;
        private bool has3DShading;
        /// <summary>
        /// Bar overlap in percent; the setter passes -100 and 100 as bounds. Binary records store
        /// it negated: a record value of -50 reads as 50, and 50 is written back as -50.
        /// </summary>
        private short overlap;
        /// <summary>
        /// Gap width in percent, default 150. The XML writer omits it at 150 except for of-pie
        /// groups. The of-pie record and the up/down bar records read and write this same field.
        /// </summary>
        private ushort gapWidth;
        private ushort firstSliceAngle;
        /// <summary>
        /// Doughnut hole size. Any value above 0 makes 뾙() true, which turns a 2-D pie into a
        /// doughnut in aeh, selects the doughnut element in XML and rules out most label positions.
        /// </summary>
        private ushort holeSize;
        /// <summary>
        /// Kept only to be written back unchanged in the binary radar record; Reset sets it to 18.
        /// </summary>
        private ushort radarReserved;
        /// <summary>
        /// Bubble size scale in percent. Reset sets 100, and both the setter and the XML reader
        /// pass 0 and 300 as bounds.
        /// </summary>
        private ushort bubbleScale;
        private SizeRepresents sizeRepresents;
        /// <summary>
        /// Marks a scatter group as a bubble group. It selects the bubble chart types, allows the
        /// bubble-size label kind and picks the bubble XML element.
        /// </summary>
        private bool isBubble;
        private bool showNegativeBubbles;

        public AxisGroup AxisGroup
        {
            get
            {
                // Casts the stored number directly, so the value 1 maps to whichever AxisGroup
                // member has value 1.
                return (AxisGroup) this.axisGroup;
            }
        }

        public double BubbleScale
        {
            get
            {
                return this.쁟();
            }
            set
            {
                this.CheckChange();
                // The bounds 0 and 300 and the property name are passed before the value is
                // stored. The ushort cast then truncates toward zero, so 150.9 is stored as 150
                // and read back as 150.0.
                鰄.븹(value, 0.0, 300.0, "BubbleScale");
                this.bubbleScale = (ushort) value;
                this.븹((sg_왍) 5, 着.비 | 着.빚, sg_큐.븹);
            }
        }

        public IChart Chart
        {
            get
            {
                return this.쀾();
            }
        }

        public double DoughnutHoleSize
        {
            get
            {
                return this.holeSize;
            }
            set
            {
                this.CheckChange();
                // The bounds 10 and 90 and the property name are passed before storing. The cast
                // truncates, so 49.8 is stored as 49.
                鰄.븹(value, 10.0, 90.0, "DoughnutHoleSize");
                this.holeSize = (ushort) value;
                // Passes sg_큐.비, so typeInfo is dropped. aeh chooses Doughnut over Pie from the
                // hole size, and a stale cache would otherwise keep reporting the old type.
                this.븹((sg_왍) 5, 着.빏, sg_큐.비);
            }
        }

        public IDownBars DownBars
        {
            get
            {
                // Returns null rather than creating the pair; only HasUpDownBars = true creates
                // it.
                if (!this.HasUpDownBars)
                {
                    return null;
                }
                return this.upDownBars.빚();
            }
        }

        public IDropLines DropLines
        {
            get
            {
                return this.dropLines;
            }
        }

        public double FirstSliceAngle
        {
            get
            {
                return this.뿱();
            }
            set
            {
                this.CheckChange();
                鰄.븹(value, 0.0, 360.0, "FirstSliceAngle");
                // Math.Round rounds halves to even by default, so 44.5 becomes 44 and 45.5 becomes
                // 46 before 빚(int) stores the result as an unsigned 16-bit value.
                int angle = (int) Math.Round(value);
                this.빚(angle);
                this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
            }
        }

        public double GapWidth
        {
            get
            {
                // Both the getter and the setter first call 뻓(). It runs CheckAccess and then
                // calls 鰄.빚() when the cached type info reports gap width as unsupported. aeh sets
                // that flag to true for every group type.
                this.뻓();
                return this.gapWidth;
            }
            set
            {
                this.뻓();
                this.CheckChange();
                鰄.븹(value, 0.0, 500.0, "GapWidth");
                this.gapWidth = (ushort) value;
                this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
            }
        }

        public bool Has3DShading
        {
            get
            {
                return this.has3DShading;
            }
            set
            {
                this.CheckChange();
                // The notice is sent only when the value actually changes, so setting the same
                // value twice does not signal the chart.
                if (this.has3DShading != value)
                {
                    this.has3DShading = value;
                    this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
                }
            }
        }

        public bool HasDropLines
        {
            get
            {
                return this.dropLines != null;
            }
            set
            {
                this.CheckChange();
                // Turning the feature on creates drop lines through 빻(true), which calls 븹() on a
                // new object. Turning it off releases them through 뺧(). When the state already
                // matches, nothing happens, not even a notice.
                if (this.HasDropLines != value)
                {
                    if (value)
                    {
                        this.빻(true);
                    }
                    else
                    {
                        this.뺧();
                    }
                    this.븹((sg_왍) 6, 着.빚, sg_큐.븹);
                }
            }
        }

        public bool HasHiLoLines
        {
            get
            {
                return this.hiLoLines != null;
            }
            set
            {
                this.CheckChange();
                if (this.HasHiLoLines != value)
                {
                    if (value)
                    {
                        this.빰(true);
                    }
                    else
                    {
                        this.뺜();
                    }
                    // Passes sg_큐.비 because hi-low lines feed the stock test 뽁(). An unstacked
                    // line group with three series may therefore switch between a line type and
                    // StockHLC.
                    this.븹((sg_왍) 6, 着.빏 | 着.빚, sg_큐.비);
                }
            }
        }

        [SpecialName]
        public bool 샂()
        {
            return (this.leaderLines != null);
        }

        [SpecialName]
        public void 뺑(bool value)
        {
            this.CheckChange();
            if (this.샂() != value)
            {
                if (value)
                {
                    this.빥(true);
                }
                else
                {
                    this.뺑();
                }
                this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
            }
        }

        public bool HasRadarAxisLabels
        {
            get
            {
                this.CheckAccess();
                // True only when the cached type info reports a radar group and the category axis
                // tick labels are visible. The setter below writes the axis setting without
                // checking for radar.
                return this.뻿() && this.RadarTickLabelsVisible();
            }
            set
            {
                this.CheckChange();
                this.SetRadarTickLabelsVisible(value);
                this.븹((sg_왍) 6, 着.비, sg_큐.븹);
            }
        }

        public bool HasSeriesLines
        {
            get
            {
                return this.seriesLines != null;
            }
            set
            {
                this.CheckChange();
                if (this.HasSeriesLines != value)
                {
                    if (value)
                    {
                        this.빚(true);
                    }
                    else
                    {
                        this.뺆();
                    }
                    this.븹((sg_왍) 6, 着.븹, sg_큐.븹);
                }
            }
        }

        public bool HasUpDownBars
        {
            get
            {
                return (this.upDownBars != null);
            }
            set
            {
                this.CheckChange();
                if (this.HasUpDownBars != value)
                {
                    if (value)
                    {
                        this.빏(true);
                    }
                    else
                    {
                        this.빻();
                    }
                    // Passes sg_큐.비 because up/down bars feed the four-series stock test 뼶(),
                    // which decides StockOHLC in the type mapping.
                    this.븹((sg_왍) 6, 着.빏 | 着.빚, sg_큐.비);
                }
            }
        }

        public IHiLoLines HiLoLines
        {
            get
            {
                return this.hiLoLines;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
        }

        [SpecialName]
        public ILeaderLines 삷()
        {
            return this.leaderLines;
        }

        public double Overlap
        {
            get
            {
                return this.사();
            }
            set
            {
                this.CheckChange();
                // The bounds -100 and 100 are passed first. The short cast truncates toward zero,
                // so -49.7 is stored as -49.
                鰄.븹(value, -100.0, 100.0, "Overlap");
                this.overlap = (short) value;
                this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
            }
        }

        [SpecialName]
        internal double 사()
        {
            return this.overlap;
        }

        public ITickLabels RadarAxisLabels
        {
            get
            {
                if (this.HasRadarAxisLabels)
                {
                    // The labels come from the category axis, the same axis whose tick-label
                    // visibility HasRadarAxisLabels reports.
                    return this.뺽().TickLabels;
                }
                return null;
            }
        }

        public double SecondPlotSize
        {
            get
            {
                if (this.뿐())
                {
                    return this.ofPie.GetSecondPlotSize();
                }
                // 75 matches the value OfPieOptions.SetDefaults stores, so a group without of-pie
                // options reports what a new of-pie group would.
                return 75.0;
            }
            set
            {
                this.CheckChange();
                鰄.븹(value, 5.0, 200.0, "SecondPlotSize");
                // For a group without of-pie options the bounds call still runs, but the value is
                // dropped and no notice is sent. Rounding follows Math.Round, so 74.5 stores 74.
                if (this.뿐())
                {
                    int size = (int) Math.Round(value);
                    this.ofPie.SetSecondPlotSize(size);
                    this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
                }
            }
        }

        public ISeriesCollection SeriesCollection
        {
            get
            {
                return this.뼕();
            }
        }

        public ISeriesLines SeriesLines
        {
            get
            {
                return this.seriesLines;
            }
        }

        public bool ShowNegativeBubbles
        {
            get
            {
                return this.쁔();
            }
            set
            {
                this.CheckChange();
                this.showNegativeBubbles = value;
                this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
            }
        }

        public SizeRepresents SizeRepresents
        {
            get
            {
                return this.쁉();
            }
            set
            {
                this.CheckChange();
                鰄.븹(value);
                this.sizeRepresents = value;
                this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
            }
        }

        public ChartSplitType SplitType
        {
            get
            {
                if (this.뿐())
                {
                    return this.ofPie.GetSplitType();
                }
                // Position here, like 2.0 in SplitValue, matches OfPieOptions.SetDefaults, so a
                // plain group reports the defaults of a new of-pie group.
                return ChartSplitType.Position;
            }
            set
            {
                this.CheckChange();
                鰄.븹(value);
                if (this.뿐())
                {
                    this.ofPie.SetSplitType(value);
                    this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
                }
            }
        }

        public double SplitValue
        {
            get
            {
                if (this.뿐())
                {
                    return this.ofPie.GetSplitValue();
                }
                return 2.0;
            }
            set
            {
                this.CheckChange();
                // Stored only for of-pie groups. OfPieOptions.SetSplitValue decides from the
                // current split type which field the number lands in.
                if (this.뿐())
                {
                    this.ofPie.SetSplitValue(value);
                    this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
                }
            }
        }

        public IUpBars UpBars
        {
            get
            {
                if (!this.HasUpDownBars)
                {
                    return null;
                }
                return this.upDownBars.빏();
            }
        }

        public bool VaryByCategories
        {
            get
            {
                return this.varyByCategories;
            }
            set
            {
                this.CheckChange();
                if (this.varyByCategories != value)
                {
                    this.varyByCategories = value;
                    // Uses the 비 change bit, so the cached type info, including the vary-colors
                    // permission, is recomputed on the next read.
                    this.븹((sg_왍) 13, 着.비 | 着.빚 | 着.빥, sg_큐.비);
                }
            }
        }

        /// <summary>
        /// Sort order used by aei through IComparer: first by SortRank, then by axis group, then by
        /// Index. For example, a pie (rank 0) sorts before a column group (30), which sorts before
        /// a horizontal bar group (40). Two line groups on the same axis keep their Index order.
        /// </summary>
        internal int 븹(sg_쿌 other)
        {
            int left = this.SortRank();
            int right = other.SortRank();
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
            left = this.axisGroup;
            right = other.쁪();
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
            left = this.index;
            right = other.index;
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
            return 0;
        }

        [SpecialName]
        internal 潹 삡()
        {
            // Returns the default kind computed by the cached aeh for this group's type.
            return this.쀒().뺧();
        }

        [SpecialName]
        internal DataLabelPosition 삖()
        {
            // Default label position per group type. Area, surface and stacked bars get centered
            // labels, and clustered bars and radar get outside end. Pies get best fit unless a
            // hole makes them centered. Lines and scatter get labels right of the point, and any
            // other type gets centered.
            switch (this.groupType)
            {
                case ChartGroupType.Area:
                case ChartGroupType.Surface:
                    return DataLabelPosition.Center;

                case ChartGroupType.Bar:
                    if (this.뽌())
                    {
                        return DataLabelPosition.Center;
                    }
                    return DataLabelPosition.OutsideEnd;

                case ChartGroupType.BopPop:
                    return DataLabelPosition.BestFit;

                case ChartGroupType.Pie:
                    if (this.뾙())
                    {
                        return DataLabelPosition.Center;
                    }
                    return DataLabelPosition.BestFit;

                case ChartGroupType.Line:
                case ChartGroupType.Scatter:
                    return DataLabelPosition.Right;

                case ChartGroupType.Radar:
                    return DataLabelPosition.OutsideEnd;
            }
            return DataLabelPosition.Center;
        }

        [SpecialName]
        internal bool 삋()
        {
            return !this.뾃();
        }

        [SpecialName]
        internal bool 삀()
        {
            return !this.뾃();
        }

        /// <summary>
        /// Tells whether a label position fits this group. Position code 0 is accepted for every
        /// group. Apart from that, 3-D bar, line and scatter groups and doughnuts accept nothing.
        /// Stacked bars refuse outside end, and other 2-D bars accept it and codes 2 to 4. Pies
        /// accept 1 to 3 or best fit, while lines and scatter accept center or codes 5 to 8.
        /// </summary>
        internal bool 븹(DataLabelPosition position)
        {
            int code = (int) position;
            if (code == 0)
            {
                return true;
            }
            switch (this.groupType)
            {
                case ChartGroupType.Area:
                case ChartGroupType.Radar:
                case ChartGroupType.Surface:
                    return false;

                case ChartGroupType.Bar:
                    if (!this.뿦())
                    {
                        if (position == DataLabelPosition.OutsideEnd)
                        {
                            return !this.뽌();
                        }
                        if (code >= 2 && code <= 4)
                        {
                            return true;
                        }
                    }
                    return false;

                case ChartGroupType.BopPop:
                case ChartGroupType.Pie:
                    return ((code >= 1 && code <= 3) || (position == DataLabelPosition.BestFit)) && !this.뾙();

                case ChartGroupType.Line:
                case ChartGroupType.Scatter:
                    return !this.뿦() && ((position == DataLabelPosition.Center) || (code >= 5 && code <= 8));
            }
            return false;
        }

        /// <summary>
        /// Bubble-size labels are allowed only for bubble groups and percentages only for pie and
        /// of-pie groups. Category, series and value labels are allowed for all groups, and any
        /// other label type is refused.
        /// </summary>
        internal bool 븹(DataLabelType type)
        {
            switch (type)
            {
                case DataLabelType.BubbleSize:
                    return this.뾺();

                case DataLabelType.Percentage:
                    return ((this.groupType == ChartGroupType.Pie) || (this.groupType == ChartGroupType.BopPop));

                case DataLabelType.CategoryName:
                case DataLabelType.SeriesName:
                case DataLabelType.Value:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Kinds with codes 0 to 2 get !뾃(), which is true because 뾃() returns false. Kind 빚 is
        /// allowed only for bubble groups, and any other kind is allowed.
        /// </summary>
        internal bool 비(sg_톄 kind)
        {
            int code = (int) kind;
            if (code < 0 || code > 2)
            {
                if (kind == sg_톄.빚)
                {
                    return this.뾺();
                }
            }
            else
            {
                return !this.뾃();
            }
            return true;
        }

        [SpecialName]
        internal sg_쾠.acp 쁵()
        {
            return this.쀾().쁪();
        }

        [SpecialName]
        internal int 쁪()
        {
            return this.axisGroup;
        }

        [SpecialName]
        internal ushort 쁟()
        {
            return this.bubbleScale;
        }

        [SpecialName]
        internal bool 쁔()
        {
            return this.showNegativeBubbles;
        }

        [SpecialName]
        internal SizeRepresents 쁉()
        {
            return this.sizeRepresents;
        }

        [SpecialName]
        internal 沥 쀾()
        {
            return this.groups.뺲();
        }

        [SpecialName]
        internal ChartGroupType 쀳()
        {
            return this.groupType;
        }

        [SpecialName]
        internal ChartType 쀨()
        {
            return this.쀒().뺽();
        }

        [SpecialName]
        internal RENNOTIA.Charts.ChartTypeInternal 쀝()
        {
            return this.쀒().뺲();
        }

        /// <summary>
        /// Builds the type info on first request. It stays until 븹(sg_큐) clears it, so all reads
        /// between two changes share one computation.
        /// </summary>
        [SpecialName]
        internal sg_쿌.aeh 쀒()
        {
            if (this.typeInfo == null)
            {
                this.typeInfo = new sg_쿌.aeh(this);
            }
            return this.typeInfo;
        }

        internal 鵮.aex 뺆(bool create)
        {
            return this.쀾().븹(this.index, create);
        }

        /// <summary>
        /// Resolves how blank cells are shown, starting from the chart's setting; when chart.뿅() is
        /// true, that setting is returned unchanged. Otherwise bar and pie groups turn Interpolated
        /// into NotPlotted, and stacked area, line or scatter groups force Zero. Unstacked area
        /// turns Interpolated into NotPlotted, and a filled radar turns code 0 into Zero. For
        /// example, an unstacked column group on a chart set to Interpolated reports NotPlotted.
        /// </summary>
        [SpecialName]
        internal DisplayBlanksAs 쀇()
        {
            DisplayBlanksAs blanks = this.쀾().샍();
            if (this.쀾().뿅())
            {
                return blanks;
            }
            switch (this.groupType)
            {
                case ChartGroupType.Bar:
                case ChartGroupType.Pie:
                    if (blanks == DisplayBlanksAs.Interpolated)
                    {
                        blanks = DisplayBlanksAs.NotPlotted;
                    }
                    break;

                case ChartGroupType.Area:
                    if (this.뽌())
                    {
                        blanks = DisplayBlanksAs.Zero;
                    }
                    else if (blanks == DisplayBlanksAs.Interpolated)
                    {
                        blanks = DisplayBlanksAs.NotPlotted;
                    }
                    break;

                case ChartGroupType.Line:
                case ChartGroupType.Scatter:
                    if (this.뽌())
                    {
                        blanks = DisplayBlanksAs.Zero;
                    }
                    break;

                case ChartGroupType.Radar:
                    if (this.뾎() && ((int) blanks == 0))
                    {
                        blanks = DisplayBlanksAs.Zero;
                    }
                    break;
            }
            return blanks;
        }

        [SpecialName]
        internal sg_퉠 뿼()
        {
            return this.defaultFormat;
        }

        [SpecialName]
        internal int 뿱()
        {
            return this.firstSliceAngle;
        }

        /// <summary>
        /// Stores the angle without a range check; the FirstSliceAngle setter passes a rounded
        /// value after its 0 to 360 bounds call.
        /// </summary>
        [SpecialName]
        internal void 빚(int angle)
        {
            this.firstSliceAngle = (ushort) angle;
        }

        [SpecialName]
        internal bool 뿦()
        {
            return this.쀾().뿐();
        }

        /// <summary>
        /// True when the chart setting read through 뽁().빰() is off and this group is not stacked.
        /// That same chart setting decides clustered 3-D columns in the type mapping and the
        /// clustered grouping in XML.
        /// </summary>
        [SpecialName]
        internal bool 뿛()
        {
            return !this.쀾().뽁().빰() && !this.뽢();
        }

        [SpecialName]
        internal bool 뿐()
        {
            return (this.ofPie != null);
        }

        /// <summary>
        /// True only for of-pie groups whose of-pie type is 빏, the value that maps to BarOfPie and
        /// is written as "bar".
        /// </summary>
        [SpecialName]
        internal bool 뿅()
        {
            return this.뿐() && (this.ofPie.GetOfPieType() == sg_퀙.빏);
        }

        [SpecialName]
        internal bool 뾺()
        {
            return this.isBubble;
        }

        [SpecialName]
        internal bool 뾯()
        {
            return this.뺽().짓().찰();
        }

        /// <summary>
        /// True when blanks resolve to Zero through 쀇(); the axis flag builder adds sg_톚.비 in that
        /// case.
        /// </summary>
        [SpecialName]
        internal bool 뾤()
        {
            return (this.쀇() == DisplayBlanksAs.Zero);
        }

        [SpecialName]
        internal bool 뾙()
        {
            return (this.holeSize > 0);
        }

        [SpecialName]
        internal bool 뾎()
        {
            return this.filled;
        }

        [SpecialName]
        internal bool 뾃()
        {
            return false;
        }

        /// <summary>
        /// True for 2-D area, bar, line, radar and scatter groups and for 2-D pies without a hole.
        /// False for every 3-D group, for doughnuts, for of-pie and surface groups, and whenever
        /// chart.뿅() is true.
        /// </summary>
        [SpecialName]
        internal bool 뽸()
        {
            if (!this.뿦())
            {
                if (this.쀾().뿅())
                {
                    return false;
                }
                switch (this.쀳())
                {
                    case ChartGroupType.Area:
                    case ChartGroupType.Bar:
                    case ChartGroupType.Line:
                    case ChartGroupType.Radar:
                    case ChartGroupType.Scatter:
                        return true;

                    case ChartGroupType.Pie:
                        return !this.뾙();
                }
            }
            return false;
        }

        [SpecialName]
        internal bool 뽭()
        {
            return (this.groupType == ChartGroupType.Scatter);
        }

        [SpecialName]
        internal bool 뽢()
        {
            return this.stacked;
        }

        [SpecialName]
        internal bool 뽗()
        {
            return this.stacked100;
        }

        [SpecialName]
        internal bool 뽌()
        {
            return (this.뽢() || this.뽗());
        }

        /// <summary>
        /// Stock high-low-close test: a line group with hi-low lines, no stacking and exactly three
        /// series. The type mapping checks this before the four-series test 뼶(). A group meeting
        /// either test reports the matching stock type instead of a line type.
        /// </summary>
        [SpecialName]
        internal bool 뽁()
        {
            return (this.groupType == ChartGroupType.Line) && this.HasHiLoLines && !this.뽌() && (this.뼕().Count == 3);
        }

        [SpecialName]
        internal bool 뼶()
        {
            return (this.groupType == ChartGroupType.Line) && this.HasUpDownBars && !this.뽌() && (this.뼕().Count == 4);
        }

        [SpecialName]
        internal bool 뼫()
        {
            return this.horizontal;
        }

        /// <summary>
        /// Scatter groups get orientation 빚 and every other type gets 비. This feeds the
        /// category-side flags built in 븹(sg_톄, out, out).
        /// </summary>
        [SpecialName]
        internal sg_텮 뼠()
        {
            if (!this.뽭())
            {
                return sg_텮.비;
            }
            return sg_텮.빚;
        }

        [SpecialName]
        internal sg_쿌.aej 뼕()
        {
            return this.seriesCollection;
        }

        /// <summary>
        /// Varying colours by category takes effect only when the flag is set and the cached type
        /// info allows it. For bar, line, unfilled radar and scatter groups that needs exactly one
        /// series.
        /// </summary>
        [SpecialName]
        internal bool 뼊()
        {
            return (this.varyByCategories && this.뻴());
        }

        [SpecialName]
        internal bool 뻿()
        {
            return this.쀒().빰();
        }

        [SpecialName]
        internal bool 뻴()
        {
            return this.쀒().븹();
        }

        /// <summary>
        /// Explicit sg_퉠.aef members used by the default series format. They report the fixed kind
        /// 潹.븹 and the chart from 쀾(), return no value from the out overload, and ignore
        /// property-category notices.
        /// </summary>
        [SpecialName]
        潹 sg_퉠.aef.빏()
        {
            return 潹.븹;
        }

        [SpecialName]
        沥 sg_퉠.aef.빚()
        {
            return this.쀾();
        }

        bool sg_퉠.aef.빏(out int value)
        {
            value = 0;
            return false;
        }

        void sg_퉠.aef.빏(PropertyCategory context)
        {
        }

        /// <summary>
        /// Explicit DataLabelFormat.acy members for group-level labels. Most report false, 0 or
        /// null and ignore writes. The font comes from the chart, and the parameterless notify
        /// member forwards the same notice the property setters send.
        /// </summary>
        [SpecialName]
        bool DataLabelFormat.acy.뽗()
        {
            return false;
        }

        [SpecialName]
        void DataLabelFormat.acy.뽗(bool value)
        {
        }

        [SpecialName]
        int DataLabelFormat.acy.뽢()
        {
            return 0;
        }

        FontRecord DataLabelFormat.acy.뽢(bool value)
        {
            return this.쀾().뿼();
        }

        string DataLabelFormat.acy.뽭()
        {
            return null;
        }

        bool DataLabelFormat.acy.뽭(bool value)
        {
            return false;
        }

        [SpecialName]
        bool DataLabelFormat.acy.뽸()
        {
            return false;
        }

        [SpecialName]
        bool DataLabelFormat.acy.뾃()
        {
            return false;
        }

        void DataLabelFormat.acy.뾎()
        {
            this.븹((sg_왍) 5, 着.븹, sg_큐.븹);
        }

        void DataLabelFormat.acy.뽗(FontRecord value)
        {
        }

        /// <summary>
        /// Tears the group down. The series view is released first and both label formats get the
        /// context. The of-pie options are then detached and each optional line or bar object is
        /// released. Only after that are the remaining references cleared.
        /// </summary>
        internal void 븹(sg_썀 context)
        {
            this.seriesCollection.빏();
            this.primaryLabels.븹(context);
            this.secondaryLabels.븹(context);
            this.RemoveOfPie();
            this.뺧();
            this.뺜();
            this.뺑();
            this.뺆();
            this.빻();
            this.groups = null;
            this.typeInfo = null;
            this.seriesCollection = null;
            this.defaultFormat = null;
            this.primaryLabels = null;
            this.secondaryLabels = null;
        }

        /// <summary>
        /// Pass-throughs that apply the same call to both label formats; aei calls them on every
        /// group in turn.
        /// </summary>
        internal void 븹(壔.쌉 context)
        {
            this.primaryLabels.븹(context);
            this.secondaryLabels.븹(context);
        }

        internal void 뻩()
        {
            this.primaryLabels.뺧();
            this.secondaryLabels.뺧();
        }

        internal void 뻞()
        {
            this.primaryLabels.뺜();
            this.secondaryLabels.뺜();
        }

        /// <summary>
        /// Calls 鰄.빚() when 비(kind) refuses the kind; otherwise returns without effect.
        /// </summary>
        internal void 븹(sg_톄 kind)
        {
            if (!this.비(kind))
            {
                鰄.빚();
            }
        }

        /// <summary>
        /// Same pattern for error bars. Per aeh, X is offered only by scatter groups, and Y by 2-D
        /// area, 2-D bar and column, 2-D line and scatter groups.
        /// </summary>
        internal void 븹(ErrorBarDirection direction)
        {
            if (!this.쀒().븹(direction))
            {
                鰄.빚();
            }
        }

        /// <summary>
        /// Gate for gap width access: CheckAccess runs first, then 鰄.빚() is called if the type info
        /// reports gap width as unsupported.
        /// </summary>
        internal void 뻓()
        {
            this.CheckAccess();
            if (!this.쀒().뺆())
            {
                鰄.빚();
            }
        }

        /// <summary>
        /// Gate for trendlines. Per aeh, 2-D unstacked area, bar and line groups and every scatter
        /// group pass.
        /// </summary>
        internal void 뻈()
        {
            if (!this.쀒().빏())
            {
                鰄.빚();
            }
        }

        /// <summary>
        /// Hands one format to every series of the group.
        /// </summary>
        internal void 븹(sg_퉠 format)
        {
            this.뼕().븹(format);
        }

        /// <summary>
        /// Fetches the axis of the given type for this group's axis group from the chart's axes
        /// object; 뺽() and 뺲() are shortcuts for the category and value axes.
        /// </summary>
        internal sg_쾫 븹(AxisType type)
        {
            return this.쁵().븹(type, this.쁪());
        }

        internal sg_쾫 뺽()
        {
            return this.븹(AxisType.Category);
        }

        internal sg_쾫 뺲()
        {
            return this.븹(AxisType.Value);
        }

        /// <summary>
        /// Derives the group's public chart type from an internal type. Bar shape and smoothing
        /// always come from the default format, and explosion starts there too. Lines and markers
        /// default to true. When a first series exists, its format supplies lines, markers,
        /// explosion and 3-D bubble. For example, an empty scatter group without smoothing maps to
        /// XYScatterLines.
        /// </summary>
        internal ChartType 븹(RENNOTIA.Charts.ChartTypeInternal type)
        {
            sg_틙 firstSeries = this.뼕().빰() ? this.뼕().빻() : null;
            sg_퉠 seriesFormat = (firstSeries != null) ? firstSeries.뻞() : null;
            BarShape barShape = this.defaultFormat.뻓().비();
            bool smooth = this.defaultFormat.뺑().비();
            bool exploded = this.defaultFormat.뺲().비();
            bool hasLines = true;
            bool hasMarkers = true;
            bool bubble3D = false;
            if (seriesFormat != null)
            {
                hasLines = seriesFormat.뻈().뽗();
                hasMarkers = seriesFormat.뺽().뼊();
                exploded = seriesFormat.뺲().비();
                bubble3D = seriesFormat.뺑().빏();
            }
            return this.븹(type, barShape, hasLines, hasMarkers, exploded, bubble3D, smooth);
        }

        /// <summary>
        /// Per-series variant. Every flag comes from the given series except explosion, which is
        /// always read from the group's first series, and the internal type is this group's own.
        /// </summary>
        internal ChartType 븹(sg_틙 series)
        {
            sg_퉠 format = series.뻞();
            BarShape barShape = format.뻓().비();
            bool smooth = format.뺑().비();
            bool exploded = this.뼕().빻().뻞().뺲().비();
            bool hasLines = format.뻈().뽗();
            bool hasMarkers = format.뺽().뼊();
            bool bubble3D = format.뺑().빏();
            return this.븹(this.쀝(), barShape, hasLines, hasMarkers, exploded, bubble3D, smooth);
        }

        /// <summary>
        /// Maps an internal type plus format flags to a public chart type. In each branch
        /// stacked100 is tested before stacked, because the 100 percent setups also set stacked. An
        /// internal type not listed falls back to Area.
        /// </summary>
        internal ChartType 븹(RENNOTIA.Charts.ChartTypeInternal type, BarShape barShape, bool hasLines, bool hasMarkers, bool exploded, bool bubble3D, bool smooth)
        {
            switch (type)
            {
                case RENNOTIA.Charts.ChartTypeInternal.Area:
                    if (this.stacked100)
                    {
                        return ChartType.AreaStacked100;
                    }
                    if (this.stacked)
                    {
                        return ChartType.AreaStacked;
                    }
                    return ChartType.Area;

                case RENNOTIA.Charts.ChartTypeInternal.Area3D:
                    if (this.stacked100)
                    {
                        return ChartType.AreaStacked1003D;
                    }
                    if (this.stacked)
                    {
                        return ChartType.AreaStacked3D;
                    }
                    return ChartType.Area3D;

                case RENNOTIA.Charts.ChartTypeInternal.Bar:
                    if (this.stacked100)
                    {
                        return ChartType.BarStacked100;
                    }
                    if (this.stacked)
                    {
                        return ChartType.BarStacked;
                    }
                    return ChartType.BarClustered;

                case RENNOTIA.Charts.ChartTypeInternal.Bar3D:
                    // For 3-D bars the bar shape picks the family. Both cone shapes give cone
                    // types and both pyramid shapes give pyramid types. Cylinder gives cylinder
                    // types, and any other shape gives the plain 3-D bar types.
                    switch (barShape)
                    {
                        case BarShape.ConeToMax:
                        case BarShape.ConeToPoint:
                            if (this.stacked100)
                            {
                                return ChartType.ConeBarStacked100;
                            }
                            if (this.stacked)
                            {
                                return ChartType.ConeBarStacked;
                            }
                            return ChartType.ConeBarClustered;

                        case BarShape.PyramidToMax:
                        case BarShape.PyramidToPoint:
                            if (this.stacked100)
                            {
                                return ChartType.PyramidBarStacked100;
                            }
                            if (this.stacked)
                            {
                                return ChartType.PyramidBarStacked;
                            }
                            return ChartType.PyramidBarClustered;

                        case BarShape.Cylinder:
                            if (this.stacked100)
                            {
                                return ChartType.CylinderBarStacked100;
                            }
                            if (this.stacked)
                            {
                                return ChartType.CylinderBarStacked;
                            }
                            return ChartType.CylinderBarClustered;

                        default:
                            if (this.stacked100)
                            {
                                return ChartType.BarStacked1003D;
                            }
                            if (this.stacked)
                            {
                                return ChartType.BarStacked3D;
                            }
                            return ChartType.BarClustered3D;
                    }

                case RENNOTIA.Charts.ChartTypeInternal.Column:
                    if (this.stacked100)
                    {
                        return ChartType.ColumnStacked100;
                    }
                    if (this.stacked)
                    {
                        return ChartType.ColumnStacked;
                    }
                    return ChartType.ColumnClustered;

                case RENNOTIA.Charts.ChartTypeInternal.Column3D:
                {
                    // 3-D columns add a fourth choice. When neither stacking nor the chart's
                    // clustered setting is on, the result is the non-clustered column type of the
                    // shape's family, such as ConeCol.
                    bool clustered = this.쀾().뽁().빰();
                    switch (barShape)
                    {
                        case BarShape.ConeToMax:
                        case BarShape.ConeToPoint:
                            if (this.stacked100)
                            {
                                return ChartType.ConeColStacked100;
                            }
                            if (this.stacked)
                            {
                                return ChartType.ConeColStacked;
                            }
                            if (clustered)
                            {
                                return ChartType.ConeColClustered;
                            }
                            return ChartType.ConeCol;

                        case BarShape.PyramidToMax:
                        case BarShape.PyramidToPoint:
                            if (this.stacked100)
                            {
                                return ChartType.PyramidColStacked100;
                            }
                            if (this.stacked)
                            {
                                return ChartType.PyramidColStacked;
                            }
                            if (clustered)
                            {
                                return ChartType.PyramidColClustered;
                            }
                            return ChartType.PyramidCol;

                        case BarShape.Cylinder:
                            if (this.stacked100)
                            {
                                return ChartType.CylinderColStacked100;
                            }
                            if (this.stacked)
                            {
                                return ChartType.CylinderColStacked;
                            }
                            if (clustered)
                            {
                                return ChartType.CylinderColClustered;
                            }
                            return ChartType.CylinderCol;

                        default:
                            if (this.stacked100)
                            {
                                return ChartType.ColumnStacked1003D;
                            }
                            if (this.stacked)
                            {
                                return ChartType.ColumnStacked3D;
                            }
                            if (clustered)
                            {
                                return ChartType.ColumnClustered3D;
                            }
                            return ChartType.Column3D;
                    }
                }
                case RENNOTIA.Charts.ChartTypeInternal.Doughnut:
                    if (exploded)
                    {
                        return ChartType.DoughnutExploded;
                    }
                    return ChartType.Doughnut;

                case RENNOTIA.Charts.ChartTypeInternal.Line:
                    // Stock detection comes first. Only after both stock tests fail do markers and
                    // stacking decide; for example, a stacked line group with markers gives
                    // LineMarkersStacked.
                    if (this.뽁())
                    {
                        return ChartType.StockHLC;
                    }
                    if (this.뼶())
                    {
                        return ChartType.StockOHLC;
                    }
                    if (hasMarkers)
                    {
                        if (this.stacked100)
                        {
                            return ChartType.LineMarkersStacked100;
                        }
                        if (this.stacked)
                        {
                            return ChartType.LineMarkersStacked;
                        }
                        return ChartType.LineMarkers;
                    }
                    if (this.stacked100)
                    {
                        return ChartType.LineStacked100;
                    }
                    if (this.stacked)
                    {
                        return ChartType.LineStacked;
                    }
                    return ChartType.Line;

                case RENNOTIA.Charts.ChartTypeInternal.Line3D:
                    return ChartType.Line3D;

                case RENNOTIA.Charts.ChartTypeInternal.Pie:
                    // Of-pie options take precedence over explosion: type 빏 gives BarOfPie and any
                    // other of-pie type gives PieOfPie.
                    if (this.뿐())
                    {
                        if (this.ofPie.GetOfPieType() == sg_퀙.빏)
                        {
                            return ChartType.BarOfPie;
                        }
                        return ChartType.PieOfPie;
                    }
                    if (exploded)
                    {
                        return ChartType.PieExploded;
                    }
                    return ChartType.Pie;

                case RENNOTIA.Charts.ChartTypeInternal.Pie3D:
                    if (exploded)
                    {
                        return ChartType.PieExploded3D;
                    }
                    return ChartType.Pie3D;

                case RENNOTIA.Charts.ChartTypeInternal.Radar:
                    if (this.뾎())
                    {
                        return ChartType.RadarFilled;
                    }
                    if (hasMarkers)
                    {
                        return ChartType.RadarMarkers;
                    }
                    return ChartType.Radar;

                case RENNOTIA.Charts.ChartTypeInternal.Scatter:
                    // Bubble groups ignore markers and lines. Otherwise markers with smoothing
                    // give XYScatterSmooth, markers with lines give XYScatterLines, and markers
                    // alone give XYScatter. Without markers the result always has lines, smooth or
                    // straight.
                    if (this.뾺())
                    {
                        if (bubble3D)
                        {
                            return ChartType.Bubble3DEffect;
                        }
                        return ChartType.Bubble;
                    }
                    if (hasMarkers)
                    {
                        if (smooth)
                        {
                            return ChartType.XYScatterSmooth;
                        }
                        if (hasLines)
                        {
                            return ChartType.XYScatterLines;
                        }
                        return ChartType.XYScatter;
                    }
                    if (smooth)
                    {
                        return ChartType.XYScatterSmoothNoMarkers;
                    }
                    return ChartType.XYScatterLinesNoMarkers;

                case RENNOTIA.Charts.ChartTypeInternal.Surface:
                {
                    // Filled surfaces and wireframes each split on the chart's top-view setting.
                    bool topView = this.쀾().뽁().빚();
                    if (this.뾎())
                    {
                        if (topView)
                        {
                            return ChartType.SurfaceTopView;
                        }
                        return ChartType.Surface;
                    }
                    if (topView)
                    {
                        return ChartType.SurfaceTopViewWireframe;
                    }
                    return ChartType.SurfaceWireframe;
                }
            }
            return ChartType.Area;
        }

        /// <summary>
        /// Selects a label format; any selector other than 븹 or 비 gives null.
        /// </summary>
        internal DataLabelFormat 븹(sg_턋 which)
        {
            switch (which)
            {
                case sg_턋.븹:
                    return this.primaryLabels;

                case sg_턋.비:
                    return this.secondaryLabels;
            }
            return null;
        }

        /// <summary>
        /// Builds flags and orientation for one axis side. For kind 비 it adds 비 when blanks resolve
        /// to Zero, 빚 for of-pie groups, and 빏 when the value axis is logarithmic. For kind 빏 it
        /// adds 비 for zero blanks, and 빏 when the category scale's 찰() is true and the scale is
        /// logarithmic; orientation then comes from 뼠(). Other kinds keep 븹 for both outputs.
        /// </summary>
        internal void 븹(sg_톄 kind, out sg_톚 flags, out sg_텮 orientation)
        {
            flags = sg_톚.븹;
            orientation = sg_텮.븹;
            if (kind == sg_톄.비)
            {
                if (this.뾤())
                {
                    flags |= sg_톚.비;
                }
                if (this.뿐())
                {
                    flags |= sg_톚.빚;
                }
                if (this.뺲().짓().챜() == ScaleType.Logarithmic)
                {
                    flags |= sg_톚.빏;
                }
            }
            else if (kind == sg_톄.빏)
            {
                if (this.뾤())
                {
                    flags |= sg_톚.비;
                }
                sg_쾫.act scale = this.뺽().짓();
                if (scale.찰() && (scale.챜() == ScaleType.Logarithmic))
                {
                    flags |= sg_톚.빏;
                }
                orientation = this.뼠();
            }
        }

        /// <summary>
        /// Moves the group to another axis group without changing its type, then drops typeInfo.
        /// aei uses this when it reuses an existing group of the right type.
        /// </summary>
        internal void 빏(int axisGroupIndex)
        {
            this.비(axisGroupIndex);
            this.븹(sg_큐.비);
        }

        /// <summary>
        /// Applies a public chart type. All type flags go back to defaults (gap width 150, overlap
        /// and hole size 0). The case then sets group type, stacking and direction, plus locals for
        /// 3-D, clustering, top view and the extras to add. Stacked bars and columns get overlap
        /// 100, and doughnuts get a 50 hole. A type without a case leaves the group type unchanged.
        /// </summary>
        internal void 븹(ChartType type, int axisGroupIndex)
        {
            bool threeD = false;
            bool clustered = false;
            bool topView = false;
            bool addHiLoLines = false;
            bool addSeriesLines = false;
            bool addUpDownBars = false;
            sg_퀙 ofPieType = sg_퀙.븹;
            this.isBubble = false;
            this.filled = false;
            this.horizontal = false;
            this.stacked = false;
            this.stacked100 = false;
            this.varyByCategories = false;
            this.holeSize = 0;
            this.gapWidth = 150;
            this.overlap = 0;
            switch (type)
            {
                case ChartType.Area:
                    this.groupType = ChartGroupType.Area;
                    break;

                case ChartType.Area3D:
                    this.groupType = ChartGroupType.Area;
                    threeD = true;
                    break;

                case ChartType.AreaStacked:
                    this.groupType = ChartGroupType.Area;
                    this.stacked = true;
                    break;

                case ChartType.AreaStacked3D:
                    this.groupType = ChartGroupType.Area;
                    this.stacked = threeD = true;
                    break;

                case ChartType.AreaStacked100:
                    this.groupType = ChartGroupType.Area;
                    this.stacked = this.stacked100 = true;
                    break;

                case ChartType.AreaStacked1003D:
                    this.groupType = ChartGroupType.Area;
                    this.stacked = this.stacked100 = threeD = true;
                    break;

                case ChartType.BarClustered:
                    this.groupType = ChartGroupType.Bar;
                    this.horizontal = true;
                    break;

                case ChartType.BarClustered3D:
                case ChartType.ConeBarClustered:
                case ChartType.CylinderBarClustered:
                case ChartType.PyramidBarClustered:
                    this.groupType = ChartGroupType.Bar;
                    this.horizontal = threeD = clustered = true;
                    break;

                case ChartType.BarStacked:
                    this.groupType = ChartGroupType.Bar;
                    this.horizontal = this.stacked = true;
                    this.overlap = 100;
                    break;

                case ChartType.BarStacked3D:
                case ChartType.ConeBarStacked:
                case ChartType.CylinderBarStacked:
                case ChartType.PyramidBarStacked:
                    this.groupType = ChartGroupType.Bar;
                    this.horizontal = this.stacked = threeD = true;
                    this.overlap = 100;
                    break;

                case ChartType.BarStacked100:
                    this.groupType = ChartGroupType.Bar;
                    this.horizontal = this.stacked = this.stacked100 = true;
                    this.overlap = 100;
                    break;

                case ChartType.BarStacked1003D:
                case ChartType.ConeBarStacked100:
                case ChartType.CylinderBarStacked100:
                case ChartType.PyramidBarStacked100:
                    this.groupType = ChartGroupType.Bar;
                    this.horizontal = this.stacked = this.stacked100 = threeD = true;
                    this.overlap = 100;
                    break;

                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                    this.groupType = ChartGroupType.Scatter;
                    this.isBubble = true;
                    break;

                case ChartType.ColumnClustered:
                    this.groupType = ChartGroupType.Bar;
                    break;

                case ChartType.Column3D:
                case ChartType.ConeCol:
                case ChartType.CylinderCol:
                case ChartType.PyramidCol:
                    this.groupType = ChartGroupType.Bar;
                    threeD = true;
                    break;

                case ChartType.ColumnClustered3D:
                case ChartType.ConeColClustered:
                case ChartType.CylinderColClustered:
                case ChartType.PyramidColClustered:
                    this.groupType = ChartGroupType.Bar;
                    threeD = clustered = true;
                    break;

                case ChartType.ColumnStacked:
                    this.groupType = ChartGroupType.Bar;
                    this.stacked = true;
                    this.overlap = 100;
                    break;

                case ChartType.ColumnStacked3D:
                case ChartType.ConeColStacked:
                case ChartType.CylinderColStacked:
                case ChartType.PyramidColStacked:
                    this.groupType = ChartGroupType.Bar;
                    this.stacked = threeD = true;
                    this.overlap = 100;
                    break;

                case ChartType.ColumnStacked100:
                    this.groupType = ChartGroupType.Bar;
                    this.stacked = this.stacked100 = true;
                    this.overlap = 100;
                    break;

                case ChartType.ColumnStacked1003D:
                case ChartType.ConeColStacked100:
                case ChartType.CylinderColStacked100:
                case ChartType.PyramidColStacked100:
                    this.groupType = ChartGroupType.Bar;
                    this.stacked = this.stacked100 = threeD = true;
                    this.overlap = 100;
                    break;

                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                    this.groupType = ChartGroupType.Pie;
                    this.holeSize = 50;
                    this.varyByCategories = true;
                    break;

                case ChartType.Line:
                case ChartType.LineMarkers:
                    this.groupType = ChartGroupType.Line;
                    break;

                case ChartType.Line3D:
                    this.groupType = ChartGroupType.Line;
                    threeD = true;
                    break;

                case ChartType.LineMarkersStacked:
                case ChartType.LineStacked:
                    this.groupType = ChartGroupType.Line;
                    this.stacked = true;
                    break;

                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked100:
                    this.groupType = ChartGroupType.Line;
                    this.stacked = this.stacked100 = true;
                    break;

                case ChartType.StockHLC:
                    this.groupType = ChartGroupType.Line;
                    addHiLoLines = true;
                    break;

                case ChartType.StockOHLC:
                    this.groupType = ChartGroupType.Line;
                    addHiLoLines = true;
                    addUpDownBars = true;
                    break;

                case ChartType.Pie:
                case ChartType.PieExploded:
                    this.groupType = ChartGroupType.Pie;
                    this.varyByCategories = true;
                    break;

                case ChartType.Pie3D:
                case ChartType.PieExploded3D:
                    this.groupType = ChartGroupType.Pie;
                    this.varyByCategories = threeD = true;
                    break;

                case ChartType.BarOfPie:
                    this.groupType = ChartGroupType.BopPop;
                    ofPieType = sg_퀙.빏;
                    this.varyByCategories = addSeriesLines = true;
                    break;

                case ChartType.PieOfPie:
                    this.groupType = ChartGroupType.BopPop;
                    ofPieType = sg_퀙.비;
                    this.varyByCategories = addSeriesLines = true;
                    break;

                case ChartType.Radar:
                case ChartType.RadarMarkers:
                    this.groupType = ChartGroupType.Radar;
                    break;

                case ChartType.RadarFilled:
                    this.groupType = ChartGroupType.Radar;
                    this.filled = true;
                    break;

                case ChartType.Surface:
                    this.groupType = ChartGroupType.Surface;
                    this.filled = threeD = true;
                    break;

                case ChartType.SurfaceTopView:
                    this.groupType = ChartGroupType.Surface;
                    this.filled = threeD = topView = true;
                    break;

                case ChartType.SurfaceWireframe:
                    this.groupType = ChartGroupType.Surface;
                    threeD = true;
                    break;

                case ChartType.SurfaceTopViewWireframe:
                    this.groupType = ChartGroupType.Surface;
                    threeD = topView = true;
                    break;

                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    this.groupType = ChartGroupType.Scatter;
                    break;
            }
            // The chart settings receive the 3-D, clustered and top-view locals for every type, so
            // a 2-D type passes false for all three.
            this.쀾().빰(false);
            沥.ado settings = this.쀾().뽁();
            settings.빥(threeD);
            settings.빏(clustered);
            settings.븹(topView);
            // Non-of-pie types remove any existing of-pie options. Of-pie types create the options
            // with defaults if they are missing and then set the type, keeping the other split
            // settings of an existing instance.
            if ((int) ofPieType != 0)
            {
                this.EnsureOfPie(true).SetOfPieType(ofPieType);
            }
            else
            {
                this.RemoveOfPie();
            }
            // Extras are only added here. Hi-low lines, series lines or up/down bars already
            // present stay in place when switching to a type that does not add them.
            if (addHiLoLines)
            {
                this.빰(true);
            }
            if (addSeriesLines)
            {
                this.빚(true);
            }
            if (addUpDownBars)
            {
                this.빏(true);
            }
            // Once the axis group is stored and typeInfo dropped, the type is passed to the
            // default format, to each series and to the chart's axes.
            this.비(axisGroupIndex);
            this.븹(sg_큐.비);
            this.defaultFormat.븹(type, axisGroupIndex);
            this.뼕().븹(type, axisGroupIndex);
            this.쁵().븹(type, axisGroupIndex);
        }

        /// <summary>
        /// Stores the axis group and passes it to the chart's axes object, so both stay in step.
        /// </summary>
        internal void 비(int axisGroupIndex)
        {
            this.axisGroup = axisGroupIndex;
            this.쁵().븹(axisGroupIndex);
        }

        /// <summary>
        /// Bar shape goes to the default format and to every series of the group.
        /// </summary>
        internal void 븹(BarShape shape)
        {
            this.defaultFormat.뻓().븹(shape);
            this.뼕().븹(shape);
        }

        /// <summary>
        /// Sets the group type and drops typeInfo; each binary and XML reader calls it before
        /// filling the other flags.
        /// </summary>
        internal void 븹(ChartGroupType type)
        {
            this.groupType = type;
            this.븹(sg_큐.비);
        }

        /// <summary>
        /// Change bits: 비 drops typeInfo, and 빏 drops the series list so the next access rebuilds
        /// it from the chart. Other bits have no effect here.
        /// </summary>
        internal void 븹(sg_큐 changes)
        {
            if ((changes & sg_큐.비) != 0)
            {
                this.typeInfo = null;
            }
            if ((changes & sg_큐.빏) != 0)
            {
                this.seriesCollection.비();
            }
        }

        /// <summary>
        /// Returns the existing drop lines or creates them. initialize applies only to a new
        /// object. Copies pass false and then fill the object from the source, while toggles and
        /// readers pass true so 븹() runs on the new object.
        /// </summary>
        internal sg_튭 빻(bool initialize)
        {
            if (this.dropLines == null)
            {
                this.dropLines = new sg_튭(this.쀾());
                if (initialize)
                {
                    this.dropLines.븹();
                }
            }
            return this.dropLines;
        }

        /// <summary>
        /// Calls 비() on the drop lines before dropping the reference; a second call finds null and
        /// does nothing.
        /// </summary>
        internal void 뺧()
        {
            if (this.dropLines != null)
            {
                this.dropLines.비();
                this.dropLines = null;
            }
        }

        internal sg_튭 빰(bool initialize)
        {
            if (this.hiLoLines == null)
            {
                this.hiLoLines = new sg_튭(this.쀾());
                if (initialize)
                {
                    this.hiLoLines.븹();
                }
            }
            return this.hiLoLines;
        }

        internal void 뺜()
        {
            if (this.hiLoLines != null)
            {
                this.hiLoLines.비();
                this.hiLoLines = null;
            }
        }

        internal sg_튭 빥(bool initialize)
        {
            if (this.leaderLines == null)
            {
                this.leaderLines = new sg_튭(this.쀾());
                if (initialize)
                {
                    this.leaderLines.븹();
                }
            }
            return this.leaderLines;
        }

        internal void 뺑()
        {
            if (this.leaderLines != null)
            {
                this.leaderLines.비();
                this.leaderLines = null;
            }
        }

        internal sg_튭 빚(bool initialize)
        {
            if (this.seriesLines == null)
            {
                this.seriesLines = new sg_튭(this.쀾());
                if (initialize)
                {
                    this.seriesLines.븹();
                }
            }
            return this.seriesLines;
        }

        internal void 뺆()
        {
            if (this.seriesLines != null)
            {
                this.seriesLines.비();
                this.seriesLines = null;
            }
        }

        /// <summary>
        /// Same create-on-demand pattern for the up/down bar pair, which is constructed with this
        /// group as its owner.
        /// </summary>
        internal sg_쿌.aek.ael 빏(bool initialize)
        {
            if (this.upDownBars == null)
            {
                this.upDownBars = new sg_쿌.aek.ael(this);
                if (initialize)
                {
                    this.upDownBars.븹();
                }
            }
            return this.upDownBars;
        }

        internal void 빻()
        {
            if (this.upDownBars != null)
            {
                this.upDownBars.비();
                this.upDownBars = null;
            }
        }

        /// <summary>
        /// Central notifier for setters. It clears cached data according to the change bits, then
        /// passes the kind and area flags to the chart.
        /// </summary>
        internal void 븹(sg_왍 kind, 着 areas, sg_큐 changes)
        {
            this.븹(changes);
            this.쀾().븹(kind, areas);
        }

        /// <summary>
        /// Reads one chart-type element. The element name fixes the permitted children (flags), the
        /// series kind and the group type, and 븹(ChartGroupType) also drops typeInfo.
        /// Element-specific state is set before the children are read. That means the bubble flag,
        /// default of-pie options, a first slice angle from the reader context for the 3-D pie
        /// element, or filled for both surface elements. Each child is handled only if its flag bit
        /// is set, and otherwise goes to reader.뻴().
        /// </summary>
        internal void 빏(sg_셆 reader)
        {
            沥 chart = this.쀾();
            sg_킝 element = this.ParseChartElement(reader.LocalName());
            sg_킨 flags = this.빚(element);
            sg_탉 seriesKind = this.비(element);
            ChartGroupType type = this.GetGroupType(element);
            this.븹(type);
            sg_샹 context = reader.뽗();
            sg_샹.bs labels = context.븹(this);
            switch (element)
            {
                case sg_킝.빥:
                    this.isBubble = true;
                    break;

                case sg_킝.뺑:
                    this.EnsureOfPie(true);
                    break;

                case sg_킝.뺧:
                    if (context.빻())
                    {
                        this.firstSliceAngle = (ushort) context.빏();
                    }
                    break;

                case sg_킝.뻓:
                case sg_킝.뻞:
                    this.filled = true;
                    break;
            }
            // Bubble and of-pie children each share one flag. Only the bubble element sets the
            // first and only ofPieChart sets the second, so ofPie is non-null whenever of-pie
            // children are accepted.
            bool readsBubble = (flags & sg_킨.빰) != 0;
            bool readsOfPie = (flags & sg_킨.뻞) != 0;
            reader.비(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                    // Only bar elements accept barDir: "bar" sets horizontal, "col" clears it, and
                    // any other string goes to reader.뻴().
                    case "barDir":
                        if ((flags & sg_킨.빚) != 0)
                        {
                            switch (((XmlPartReader) reader).ReadOptionalStringVal("col"))
                            {
                                case "bar":
                                    this.horizontal = true;
                                    return;

                                case "col":
                                    this.horizontal = false;
                                    return;

                                default:
                                    reader.뻴();
                                    return;
                            }
                        }
                        reader.뻴();
                        return;

                    // Two grouping dialects. Elements with flag 뺲 (the area and line elements)
                    // know standard, stacked and percentStacked. Bar elements with flag 빥 also
                    // know clustered, which turns on the chart's clustered setting only when
                    // chart.뿐() is true. percentStacked always sets both stacked flags, matching
                    // the writer.
                    case "grouping":
                        if ((flags & sg_킨.뺲) != 0)
                        {
                            switch (((XmlPartReader) reader).ReadOptionalStringVal("standard"))
                            {
                                case "standard":
                                    return;

                                case "percentStacked":
                                    this.stacked = this.stacked100 = true;
                                    return;

                                case "stacked":
                                    this.stacked = true;
                                    return;

                                default:
                                    reader.뻴();
                                    return;
                            }
                        }
                        if ((flags & sg_킨.빥) != 0)
                        {
                            switch (((XmlPartReader) reader).ReadOptionalStringVal("clustered"))
                            {
                                case "standard":
                                    return;

                                case "clustered":
                                    if (chart.뿐())
                                    {
                                        chart.뽁().빏(true);
                                    }
                                    return;

                                case "percentStacked":
                                    this.stacked = this.stacked100 = true;
                                    return;

                                case "stacked":
                                    this.stacked = true;
                                    return;

                                default:
                                    reader.뻴();
                                    return;
                            }
                        }
                        reader.뻴();
                        return;

                    // Radar style also sets the default series format through 븹(lines, smooth,
                    // marker). standard gives lines without markers, and marker adds automatic
                    // markers. filled sets filled and uses no markers.
                    case "radarStyle":
                        if ((flags & sg_킨.뻴) != 0)
                        {
                            switch (((XmlPartReader) reader).ReadOptionalStringVal("standard"))
                            {
                                case "standard":
                                    this.defaultFormat.븹(true, false, MarkerStyle.None);
                                    return;

                                case "marker":
                                    this.defaultFormat.븹(true, false, MarkerStyle.Automatic);
                                    return;

                                case "filled":
                                    this.filled = true;
                                    this.defaultFormat.븹(true, false, MarkerStyle.None);
                                    return;

                                default:
                                    reader.뻴();
                                    return;
                            }
                        }
                        reader.뻴();
                        return;

                    // Scatter style maps to lines, smoothing and markers on the default format.
                    // For example, lineMarker gives lines, no smoothing and automatic markers,
                    // while smoothMarker gives lines, smoothing and automatic markers.
                    case "scatterStyle":
                        if ((flags & sg_킨.뻿) != 0)
                        {
                            switch (((XmlPartReader) reader).ReadOptionalStringVal("marker"))
                            {
                                case "none":
                                    this.defaultFormat.븹(false, false, MarkerStyle.None);
                                    return;

                                case "line":
                                    this.defaultFormat.븹(true, false, MarkerStyle.None);
                                    return;

                                case "lineMarker":
                                    this.defaultFormat.븹(true, false, MarkerStyle.Automatic);
                                    return;

                                case "marker":
                                    this.defaultFormat.븹(false, false, MarkerStyle.Automatic);
                                    return;

                                case "smooth":
                                    this.defaultFormat.븹(true, true, MarkerStyle.None);
                                    return;

                                case "smoothMarker":
                                    this.defaultFormat.븹(true, true, MarkerStyle.Automatic);
                                    return;

                                default:
                                    reader.뻴();
                                    return;
                            }
                        }
                        reader.뻴();
                        return;

                    case "wireframe":
                        if ((flags & sg_킨.뽁) != 0)
                        {
                            // A wireframe value of true means the surface is not filled, hence the
                            // negation.
                            this.filled = !reader.뺽();
                            return;
                        }
                        reader.뻴();
                        return;

                    case "varyColors":
                        if ((flags & sg_킨.뼶) != 0)
                        {
                            this.varyByCategories = reader.뺽();
                            return;
                        }
                        reader.뻴();
                        return;

                    // Each series element is matched to the series object that the chart's
                    // collection returns for this group's Index. That series then reads itself
                    // with its label entry and this element's series kind.
                    case "ser":
                    {
                        sg_틙 series = chart.뽗().빚(this.Index);
                        sg_샹.bs.bt seriesLabels = labels.븹(series);
                        series.븹(reader, seriesLabels, this, seriesKind);
                        return;
                    }
                    // Group-level data labels are read by ReadDataLabels into the secondary label
                    // format.
                    case "dLbls":
                        if ((flags & sg_킨.빻) != 0)
                        {
                            this.ReadDataLabels(reader, labels);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "dropLines":
                        if ((flags & sg_킨.뺆) != 0)
                        {
                            this.빻(true).븹(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "hiLowLines":
                        if ((flags & sg_킨.뺽) != 0)
                        {
                            this.빰(true).븹(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "serLines":
                        if ((flags & sg_킨.뼊) != 0)
                        {
                            this.빚(true).븹(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "upDownBars":
                        if ((flags & sg_킨.뼫) != 0)
                        {
                            this.빏(true).븹(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "bandFmts":
                        if ((flags & sg_킨.빏) != 0)
                        {
                            ((XmlPartReader) reader).CheckAttributes();
                            ((XmlPartReader) reader).SkipElement();
                            return;
                        }
                        reader.뻴();
                        return;

                    case "gapWidth":
                        if ((flags & sg_킨.뺧) != 0)
                        {
                            this.ReadGapWidth(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "gapDepth":
                        if ((flags & sg_킨.뺜) != 0)
                        {
                            // Gap depth is stored on the chart settings rather than the group.
                            // reader.븹 receives 0, 500 and 150, and the writer omits the value
                            // 150.
                            chart.뽁().빚((short) reader.븹(0, 500, 150));
                            return;
                        }
                        reader.뻴();
                        return;

                    case "overlap":
                        if ((flags & sg_킨.뻩) != 0)
                        {
                            this.overlap = (short) reader.븹(-100, 100, 0);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "shape":
                        if ((flags & sg_킨.뼕) != 0)
                        {
                            // Bar shape is read into the default format and also handed to the
                            // label context.
                            BarShape shape = this.defaultFormat.뻓().븹(reader);
                            labels.븹(shape);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "bubble3D":
                        // Bubble children are honoured only inside the bubble element.
                        if (readsBubble)
                        {
                            this.defaultFormat.뺑().비(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "bubbleScale":
                        if (readsBubble)
                        {
                            this.bubbleScale = (ushort) reader.븹(0, 300, 100);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "showNegBubbles":
                        if (readsBubble)
                        {
                            this.showNegativeBubbles = reader.뺽();
                            return;
                        }
                        reader.뻴();
                        return;

                    case "sizeRepresents":
                        if (readsBubble)
                        {
                            switch (((XmlPartReader) reader).ReadOptionalStringVal("area"))
                            {
                                case "area":
                                    this.sizeRepresents = SizeRepresents.Area;
                                    return;

                                case "w":
                                    this.sizeRepresents = SizeRepresents.Width;
                                    return;

                                default:
                                    reader.뻴();
                                    return;
                            }
                        }
                        reader.뻴();
                        return;

                    case "firstSliceAng":
                        if ((flags & sg_킨.뺑) != 0)
                        {
                            this.firstSliceAngle = (ushort) reader.븹(0, 360, 0);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "holeSize":
                        if ((flags & sg_킨.뻈) != 0)
                        {
                            // Hole size goes through reader.븹 with 10, 90 and 10. Any stored value
                            // above 0 marks the group as a doughnut from then on.
                            this.holeSize = (ushort) reader.븹(10, 90, 10);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "ofPieType":
                        if (readsOfPie)
                        {
                            this.ofPie.ReadOfPieType(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "splitType":
                        if (readsOfPie)
                        {
                            this.ofPie.ReadSplitType(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "splitPos":
                        if (readsOfPie)
                        {
                            this.ofPie.ReadSplitPosition(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "custSplit":
                        if (readsOfPie)
                        {
                            this.ofPie.ReadCustomSplit(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "secondPieSize":
                        if (readsOfPie)
                        {
                            this.ofPie.ReadSecondPieSize(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "marker":
                        if ((flags & sg_킨.뻓) != 0)
                        {
                            MarkerStyle marker;
                            if (reader.뺽())
                            {
                                marker = MarkerStyle.Automatic;
                            }
                            else
                            {
                                marker = MarkerStyle.None;
                            }
                            this.defaultFormat.븹(true, false, marker);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "smooth":
                        if ((flags & sg_킨.뼠) != 0)
                        {
                            this.defaultFormat.뺑().븹(reader);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "axId":
                        if ((flags & sg_킨.비) != 0)
                        {
                            // Axis ids are handed to the label context rather than stored here.
                            // The writer emits them from the category and value axes.
                            int axisId = reader.뺧();
                            labels.비(axisId);
                            return;
                        }
                        reader.뻴();
                        return;

                    case "extLst":
                        ((XmlPartReader) reader).SkipElement();
                        return;
                }
                ((XmlPartReader) reader).SkipIgnorable();
            }));
        }

        /// <summary>
        /// Writes the group as one chart-type element named from 빰(). It uses the same flag table
        /// as the reader, so only children valid for that element appear, in a set order. Styles
        /// and grouping come first, then of-pie type, wireframe and varyColors, series, lines and
        /// bars, gaps and overlap, then shape and markers, bubble settings, split, angle and hole,
        /// series lines, and finally axis ids.
        /// </summary>
        private void WriteXml(XmlPartWriter writer)
        {
            沥 chart = this.쀾();
            sg_킝 element = this.빰();
            sg_킨 flags = this.빚(element);
            sg_탉 seriesKind = this.비(element);
            string elementName = this.GetChartElementName(element);
            bool is3D = chart.뿐();
            bool isOfPie = (flags & sg_킨.뻞) != 0;
            writer.WriteStartElement("c", elementName);
            if ((flags & sg_킨.빚) != 0)
            {
                writer.WriteValElement("c", "barDir", this.horizontal ? "bar" : "col");
            }
            if ((flags & sg_킨.뺲) != 0)
            {
                string grouping;
                if (this.stacked)
                {
                    grouping = this.stacked100 ? "percentStacked" : "stacked";
                }
                else
                {
                    grouping = "standard";
                }
                writer.WriteValElement("c", "grouping", grouping);
            }
            // Bar grouping: stacking wins. Otherwise 2-D bars are always clustered and 3-D bars
            // are clustered only when the chart's clustered setting is on, so a 3-D column group
            // without it writes standard.
            if ((flags & sg_킨.빥) != 0)
            {
                string grouping;
                if (this.stacked)
                {
                    grouping = this.stacked100 ? "percentStacked" : "stacked";
                }
                else if (!is3D || chart.뽁().빰())
                {
                    grouping = "clustered";
                }
                else
                {
                    grouping = "standard";
                }
                writer.WriteValElement("c", "grouping", grouping);
            }
            // Radar and scatter styles are derived from the cached public type, so they follow the
            // default format and first series as they were when typeInfo was last built.
            if ((flags & sg_킨.뻴) != 0)
            {
                string radarStyle;
                switch (this.쀨())
                {
                    case ChartType.RadarFilled:
                        radarStyle = "filled";
                        break;

                    case ChartType.RadarMarkers:
                        radarStyle = "marker";
                        break;

                    default:
                        radarStyle = "standard";
                        break;
                }
                writer.WriteValElement("c", "radarStyle", radarStyle);
            }
            if ((flags & sg_킨.뻿) != 0)
            {
                string scatterStyle;
                switch (this.쀨())
                {
                    case ChartType.XYScatter:
                        scatterStyle = "marker";
                        break;

                    case ChartType.XYScatterLines:
                        scatterStyle = "lineMarker";
                        break;

                    case ChartType.XYScatterLinesNoMarkers:
                        scatterStyle = "line";
                        break;

                    case ChartType.XYScatterSmooth:
                        scatterStyle = "smoothMarker";
                        break;

                    case ChartType.XYScatterSmoothNoMarkers:
                        scatterStyle = "smooth";
                        break;

                    default:
                        scatterStyle = "none";
                        break;
                }
                writer.WriteValElement("c", "scatterStyle", scatterStyle);
            }
            if (isOfPie)
            {
                this.ofPie.WriteOfPieType(writer);
            }
            // wireframe is written only when true, so a filled surface omits it.
            if (((flags & sg_킨.뽁) != 0) && !this.filled)
            {
                writer.WriteExplicitBoolElement("c", "wireframe", true);
            }
            if ((flags & sg_킨.뼶) != 0)
            {
                writer.WriteExplicitBoolElement("c", "varyColors", this.varyByCategories);
            }
            this.뼕().븹(writer, this, seriesKind);
            if (((flags & sg_킨.뺆) != 0) && (this.dropLines != null))
            {
                this.dropLines.븹(writer, "dropLines");
            }
            if (((flags & sg_킨.뺽) != 0) && (this.hiLoLines != null))
            {
                this.hiLoLines.븹(writer, "hiLowLines");
            }
            if (((flags & sg_킨.뼫) != 0) && (this.upDownBars != null))
            {
                this.upDownBars.븹(writer);
            }
            if ((flags & sg_킨.빏) != 0)
            {
                writer.WriteStartElement("c", "bandFmts");
                writer.WriteEndElement();
            }
            if ((flags & sg_킨.뺧) != 0)
            {
                // Of-pie groups always write gapWidth; other groups write it only when it differs
                // from 150.
                if (isOfPie || (this.gapWidth != 150))
                {
                    writer.WriteNumberValElement("c", "gapWidth", (int) this.gapWidth);
                }
            }
            if ((flags & sg_킨.뺜) != 0)
            {
                int gapDepth = chart.뽁().뺜();
                if (gapDepth != 150)
                {
                    writer.WriteNumberValElement("c", "gapDepth", gapDepth);
                }
            }
            if (((flags & sg_킨.뻩) != 0) && (this.overlap != 0))
            {
                writer.WriteIndexValElement("c", "overlap", (int) this.overlap);
            }
            if ((flags & sg_킨.뼕) != 0)
            {
                this.defaultFormat.뻓().븹(writer);
            }
            // marker is written only when the default format reports markers; the absent element
            // is read back as no change.
            if (((flags & sg_킨.뻓) != 0) && this.defaultFormat.뺽().뼊())
            {
                writer.WriteExplicitBoolElement("c", "marker", true);
            }
            if ((flags & sg_킨.뼠) != 0)
            {
                this.defaultFormat.뺑().븹(writer);
            }
            // For bubble groups, bubbleScale and showNegBubbles are always written, and
            // sizeRepresents is written as "w" only when it is not Area.
            if ((flags & sg_킨.빰) != 0)
            {
                writer.WriteCountValElement("c", "bubbleScale", (int) this.bubbleScale);
                writer.WriteExplicitBoolElement("c", "showNegBubbles", this.showNegativeBubbles);
                if (this.sizeRepresents != SizeRepresents.Area)
                {
                    writer.WriteValElement("c", "sizeRepresents", "w");
                }
            }
            if (isOfPie)
            {
                this.ofPie.WriteSplit(writer);
                this.ofPie.WriteSecondPieSize(writer);
            }
            if ((flags & sg_킨.뺑) != 0)
            {
                writer.WriteNumberValElement("c", "firstSliceAng", (int) this.firstSliceAngle);
            }
            if ((flags & sg_킨.뻈) != 0)
            {
                writer.WriteIntValElement("c", "holeSize", (int) this.holeSize);
            }
            if (((flags & sg_킨.뼊) != 0) && (this.seriesLines != null))
            {
                this.seriesLines.븹(writer, "serLines");
            }
            // Axis ids of the category and value axes are written, and for 3-D charts the series
            // axis id follows.
            if ((flags & sg_킨.비) != 0)
            {
                this.뺽().비(writer);
                this.뺲().비(writer);
                if (is3D)
                {
                    this.븹(AxisType.Series).비(writer);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads group-level labels. Per-point dLbl and delete children go to reader.뻴(), and
        /// leader line elements go to 비(reader). Every other child is read into the secondary label
        /// format, each with a new entry from the label context.
        /// </summary>
        private void ReadDataLabels(sg_셆 reader, sg_샹.bs labels)
        {
            reader.비(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                    case "dLbl":
                    case "delete":
                        reader.뻴();
                        return;

                    case "showLeaderLines":
                    case "leaderLines":
                        this.비(reader);
                        return;

                    case "extLst":
                        ((XmlPartReader) reader).SkipElement();
                        return;

                    default:
                        DataLabelFormat dataLabels = this.븹(sg_턋.비);
                        sg_샹.bs.bt.bu.비 entry = labels.비();
                        dataLabels.븹(reader, entry);
                        return;
                }
            }));
        }

        /// <summary>
        /// showLeaderLines true creates leader lines and runs their 븹(). False leaves the group
        /// unchanged, so existing leader lines are kept. leaderLines creates them if needed and
        /// reads their format.
        /// </summary>
        internal void 비(sg_셆 reader)
        {
            switch (reader.LocalName())
            {
                case "showLeaderLines":
                    if (!reader.뺽())
                    {
                        break;
                    }
                    this.빥(true);
                    return;

                case "leaderLines":
                    this.빥(true).븹(reader);
                    return;

                default:
                    reader.뻴();
                    break;
            }
        }

        /// <summary>
        /// Writes showLeaderLines true only when leader lines exist and the internal type code is 9
        /// or 10. The leaderLines element follows only when 빏().븹(true, false, true) on the line
        /// object reports true. In every other case showLeaderLines is written as false.
        /// </summary>
        internal void 븹(XmlPartWriter writer)
        {
            bool written = false;
            if (this.leaderLines != null)
            {
                int typeCode = (int) this.쀝();
                if ((typeCode == 9) || (typeCode == 10))
                {
                    written = true;
                    writer.WriteExplicitBoolElement("c", "showLeaderLines", written);
                    if (this.leaderLines.빏().븹(true, false, true))
                    {
                        this.leaderLines.븹(writer, "leaderLines");
                    }
                }
            }
            if (!written)
            {
                writer.WriteExplicitBoolElement("c", "showLeaderLines", false);
            }
        }

        private void ReadGapWidth(sg_셆 reader)
        {
            this.gapWidth = (ushort) reader.븹(0, 500, 150);
        }

        /// <summary>
        /// Permitted children per element, as bits matching the reader and writer cases. 비 axis
        /// ids, 빻 data labels, 뺆 drop lines, 뺲 area/line grouping, 빥 bar grouping, 빚 bar direction.
        /// 뺧 gap width, 뺜 gap depth, 뻩 overlap, 뼕 shape, 뼊 series lines, 뺽 hi-low lines, 뼫 up/down
        /// bars. 빰 bubble, 뺑 first slice angle, 뻈 hole size, 뻞 of-pie. 뻴 radar style, 뻿 scatter
        /// style, 뻓 marker, 뼠 smooth, 뽁 wireframe, 빏 band formats, 뼶 varyColors.
        /// </summary>
        internal sg_킨 빚(sg_킝 element)
        {
            sg_킨 flags = sg_킨.븹;
            switch (element)
            {
                case sg_킝.븹:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뺆 | sg_킨.뺲 | sg_킨.뼶;
                    break;

                case sg_킝.비:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뺆 | sg_킨.뺜 | sg_킨.뺲 | sg_킨.뼶;
                    break;

                case sg_킝.빏:
                    flags |= sg_킨.비 | sg_킨.빚 | sg_킨.빥 | sg_킨.빻 | sg_킨.뺧 | sg_킨.뻩 | sg_킨.뼊 | sg_킨.뼶;
                    break;

                case sg_킝.빚:
                    flags |= sg_킨.비 | sg_킨.빚 | sg_킨.빥 | sg_킨.빻 | sg_킨.뺜 | sg_킨.뺧 | sg_킨.뼕 | sg_킨.뼶;
                    break;

                case sg_킝.빥:
                    flags |= sg_킨.비 | sg_킨.빰 | sg_킨.빻 | sg_킨.뼶;
                    break;

                // The doughnut and the 2-D and 3-D pie elements carry no axis ids; only the
                // doughnut adds hole size.
                case sg_킝.빰:
                    flags |= sg_킨.빻 | sg_킨.뺑 | sg_킨.뻈 | sg_킨.뼶;
                    break;

                case sg_킝.빻:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뺆 | sg_킨.뺲 | sg_킨.뺽 | sg_킨.뻓 | sg_킨.뼠 | sg_킨.뼫 | sg_킨.뼶;
                    break;

                case sg_킝.뺆:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뺆 | sg_킨.뺜 | sg_킨.뺲 | sg_킨.뼶;
                    break;

                case sg_킝.뺑:
                    flags |= sg_킨.빻 | sg_킨.뺧 | sg_킨.뻞 | sg_킨.뼊 | sg_킨.뼶;
                    break;

                case sg_킝.뺜:
                    flags |= sg_킨.빻 | sg_킨.뺑 | sg_킨.뼶;
                    break;

                case sg_킝.뺧:
                    flags |= sg_킨.빻 | sg_킨.뼶;
                    break;

                case sg_킝.뺲:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뻴 | sg_킨.뼶;
                    break;

                case sg_킝.뺽:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뻿 | sg_킨.뼶;
                    break;

                // The stock element has no varyColors child, and both surface elements accept only
                // axis ids, band formats and wireframe.
                case sg_킝.뻈:
                    flags |= sg_킨.비 | sg_킨.빻 | sg_킨.뺆 | sg_킨.뺽 | sg_킨.뼫;
                    break;

                case sg_킝.뻓:
                case sg_킝.뻞:
                    flags |= sg_킨.비 | sg_킨.빏 | sg_킨.뽁;
                    break;
            }
            return flags;
        }

        /// <summary>
        /// Picks the element for the current state. The 3-D check comes first for area, bar, line
        /// and pie. A 2-D line group passing either stock test becomes the stock element, and a 2-D
        /// pie with a hole becomes the doughnut element. A bubble group becomes the bubble element,
        /// surface picks its element from the chart's top-view setting, and an unknown group type
        /// falls back to 빏.
        /// </summary>
        internal sg_킝 빰()
        {
            沥 chart = this.쀾();
            bool is3D = chart.뿐();
            switch (this.groupType)
            {
                case ChartGroupType.Area:
                    if (is3D)
                    {
                        return sg_킝.비;
                    }
                    return sg_킝.븹;

                case ChartGroupType.Bar:
                    if (is3D)
                    {
                        return sg_킝.빚;
                    }
                    return sg_킝.빏;

                case ChartGroupType.BopPop:
                    return sg_킝.뺑;

                case ChartGroupType.Line:
                    if (is3D)
                    {
                        return sg_킝.뺆;
                    }
                    if (this.뽁() || this.뼶())
                    {
                        return sg_킝.뻈;
                    }
                    return sg_킝.빻;

                case ChartGroupType.Pie:
                    if (is3D)
                    {
                        return sg_킝.뺧;
                    }
                    if (this.뾙())
                    {
                        return sg_킝.빰;
                    }
                    return sg_킝.뺜;

                case ChartGroupType.Radar:
                    return sg_킝.뺲;

                case ChartGroupType.Scatter:
                    if (this.뾺())
                    {
                        return sg_킝.빥;
                    }
                    return sg_킝.뺽;

                case ChartGroupType.Surface:
                    if (chart.뽁().빚())
                    {
                        return sg_킝.뻓;
                    }
                    return sg_킝.뻞;
            }
            return sg_킝.빏;
        }

        /// <summary>
        /// Unknown names, barChart included, map to 빏, which GetChartElementName writes back as
        /// barChart.
        /// </summary>
        private sg_킝 ParseChartElement(string name)
        {
            switch (name)
            {
                case "areaChart":
                    return sg_킝.븹;

                case "area3DChart":
                    return sg_킝.비;

                case "bar3DChart":
                    return sg_킝.빚;

                case "bubbleChart":
                    return sg_킝.빥;

                case "doughnutChart":
                    return sg_킝.빰;

                case "lineChart":
                    return sg_킝.빻;

                case "line3DChart":
                    return sg_킝.뺆;

                case "ofPieChart":
                    return sg_킝.뺑;

                case "pieChart":
                    return sg_킝.뺜;

                case "pie3DChart":
                    return sg_킝.뺧;

                case "radarChart":
                    return sg_킝.뺲;

                case "scatterChart":
                    return sg_킝.뺽;

                case "stockChart":
                    return sg_킝.뻈;

                case "surfaceChart":
                    return sg_킝.뻓;

                case "surface3DChart":
                    return sg_킝.뻞;
            }
            return sg_킝.빏;
        }

        private string GetChartElementName(sg_킝 element)
        {
            switch (element)
            {
                case sg_킝.븹:
                    return "areaChart";

                case sg_킝.비:
                    return "area3DChart";

                case sg_킝.빚:
                    return "bar3DChart";

                case sg_킝.빥:
                    return "bubbleChart";

                case sg_킝.빰:
                    return "doughnutChart";

                case sg_킝.빻:
                    return "lineChart";

                case sg_킝.뺆:
                    return "line3DChart";

                case sg_킝.뺑:
                    return "ofPieChart";

                case sg_킝.뺜:
                    return "pieChart";

                case sg_킝.뺧:
                    return "pie3DChart";

                case sg_킝.뺲:
                    return "radarChart";

                case sg_킝.뺽:
                    return "scatterChart";

                case sg_킝.뻈:
                    return "stockChart";

                case sg_킝.뻓:
                    return "surfaceChart";

                case sg_킝.뻞:
                    return "surface3DChart";
            }
            return "barChart";
        }

        /// <summary>
        /// Series kind handed to each series when reading and writing; an unknown element gets the
        /// bar kind 비.
        /// </summary>
        internal sg_탉 비(sg_킝 element)
        {
            switch (element)
            {
                case sg_킝.븹:
                case sg_킝.비:
                    return sg_탉.븹;

                case sg_킝.빏:
                case sg_킝.빚:
                    return sg_탉.비;

                case sg_킝.빥:
                    return sg_탉.빏;

                case sg_킝.빰:
                case sg_킝.뺑:
                case sg_킝.뺜:
                case sg_킝.뺧:
                    return sg_탉.빥;

                case sg_킝.빻:
                case sg_킝.뺆:
                case sg_킝.뻈:
                    return sg_탉.빚;

                case sg_킝.뺲:
                    return sg_탉.빰;

                case sg_킝.뺽:
                    return sg_탉.빻;

                case sg_킝.뻓:
                case sg_킝.뻞:
                    return sg_탉.뺆;
            }
            return sg_탉.비;
        }

        /// <summary>
        /// Bubble and scatter elements both give Scatter, ofPieChart gives BopPop, stockChart gives
        /// Line, and an unknown element gives Bar.
        /// </summary>
        private ChartGroupType GetGroupType(sg_킝 element)
        {
            switch (element)
            {
                case sg_킝.븹:
                case sg_킝.비:
                    return ChartGroupType.Area;

                case sg_킝.빏:
                case sg_킝.빚:
                    return ChartGroupType.Bar;

                case sg_킝.빥:
                case sg_킝.뺽:
                    return ChartGroupType.Scatter;

                case sg_킝.빰:
                case sg_킝.뺜:
                case sg_킝.뺧:
                    return ChartGroupType.Pie;

                case sg_킝.뺑:
                    return ChartGroupType.BopPop;

                case sg_킝.빻:
                case sg_킝.뺆:
                case sg_킝.뻈:
                    return ChartGroupType.Line;

                case sg_킝.뺲:
                    return ChartGroupType.Radar;

                case sg_킝.뻓:
                case sg_킝.뻞:
                    return ChartGroupType.Surface;
            }
            return ChartGroupType.Bar;
        }

        /// <summary>
        /// Binary area record: one options word in which bit 1 is stacked, 2 is percent stacked and
        /// 4 is shadow. 븹(ChartGroupType) runs first, so typeInfo is dropped.
        /// </summary>
        internal void 뺲(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Area);
            ushort options = ((sg_썷) record).빰();
            this.stacked = (options & 1) != 0;
            this.stacked100 = (options & 2) != 0;
            this.hasShadow = (options & 4) != 0;
        }

        /// <summary>
        /// Bar record: overlap stored negated, then gap width, then options with bit 1 horizontal,
        /// 2 stacked, 4 percent and 8 shadow. For example, options 3 give a stacked horizontal bar
        /// group.
        /// </summary>
        internal void 뺧(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Bar);
            this.overlap = (short) -((sg_썷) record).뺑();
            this.gapWidth = ((sg_썷) record).빰();
            ushort options = ((sg_썷) record).빰();
            this.horizontal = (options & 1) != 0;
            this.stacked = (options & 2) != 0;
            this.stacked100 = (options & 4) != 0;
            this.hasShadow = (options & 8) != 0;
        }

        /// <summary>
        /// Of-pie record: the options are created without defaults because ReadRecord assigns every
        /// field from the record.
        /// </summary>
        internal void 뺜(BiffRecordStream record)
        {
            this.븹(ChartGroupType.BopPop);
            this.EnsureOfPie(false).ReadRecord(record);
        }

        /// <summary>
        /// Custom split record following an of-pie record; it is passed to the first series through
        /// the options.
        /// </summary>
        internal void 뺑(BiffRecordStream record)
        {
            this.ofPie.ReadCustomSplitRecord(record);
        }

        /// <summary>
        /// Group header: bit 1 of options is vary-colors. The axis group is stored without the
        /// chart-axis update that 비(int) would perform.
        /// </summary>
        internal void 븹(ushort options, int axisGroupIndex)
        {
            this.varyByCategories = (options & 1) != 0;
            this.axisGroup = axisGroupIndex;
        }

        internal void 뺆(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Line);
            ushort options = ((sg_썷) record).빰();
            this.stacked = (options & 1) != 0;
            this.stacked100 = (options & 2) != 0;
            this.hasShadow = (options & 4) != 0;
        }

        /// <summary>
        /// Pie record: first slice angle, hole size, then options with bit 1 shadow and bit 2
        /// leader lines. Leader lines are only created here, never removed when the bit is clear.
        /// </summary>
        internal void 빻(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Pie);
            this.firstSliceAngle = ((sg_썷) record).빰();
            this.holeSize = ((sg_썷) record).빰();
            ushort options = ((sg_썷) record).빰();
            this.hasShadow = (options & 1) != 0;
            if ((options & 2) != 0)
            {
                this.빥(true);
            }
        }

        /// <summary>
        /// Radar record: options bit 1 sets category tick-label visibility, bit 2 is shadow, and a
        /// reserved word is then stored verbatim. filled is cleared first, so the filled variant 빥
        /// can reuse this reader and then set it.
        /// </summary>
        internal void 빰(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Radar);
            this.filled = false;
            ushort options = ((sg_썷) record).빰();
            this.SetRadarTickLabelsVisible((options & 1) != 0);
            this.hasShadow = (options & 2) != 0;
            this.radarReserved = ((sg_썷) record).빰();
        }

        internal void 빥(BiffRecordStream record)
        {
            this.빰(record);
            this.filled = true;
        }

        /// <summary>
        /// Scatter record: bubble scale, then the size representation cast directly from its
        /// number, then options with bit 1 bubble, 2 negative bubbles and 4 shadow.
        /// </summary>
        internal void 빚(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Scatter);
            this.bubbleScale = ((sg_썷) record).빰();
            this.sizeRepresents = (SizeRepresents) ((sg_썷) record).빰();
            ushort options = ((sg_썷) record).빰();
            this.isBubble = (options & 1) != 0;
            this.showNegativeBubbles = (options & 2) != 0;
            this.hasShadow = (options & 4) != 0;
        }

        /// <summary>
        /// Surface record: bit 1 is filled and bit 2 is 3-D shading.
        /// </summary>
        internal void 빏(BiffRecordStream record)
        {
            this.븹(ChartGroupType.Surface);
            ushort options = ((sg_썷) record).빰();
            this.filled = (options & 1) != 0;
            this.has3DShading = (options & 2) != 0;
        }

        internal void 비(BiffRecordStream record)
        {
        }

        /// <summary>
        /// Writes the group's binary block. A header record with the vary-colors bit and Index
        /// comes first, then the type record whose bit layout mirrors the readers above.
        /// Chart-level settings follow, then the legend (group 0 only, when the chart has one),
        /// up/down bars, and the four line kinds in a set order. The default format comes last when
        /// needed, and record.븹() closes the block.
        /// </summary>
        internal void 븹(BiffRecordStream record)
        {
            record.비(BiffRecordStream.qg.읕);
            ((sg_썷) record).빏(16);
            ushort options = 0;
            if (this.varyByCategories)
            {
                options |= 1;
            }
            ((sg_썷) record).빚((int) options);
            ((sg_썷) record).빚(this.index);
            record.빏();
            record.비();
            bool is3D = this.쀾().뿐();
            bool writeBarShape = false;
            bool writePieFormat = false;
            bool writeLineFormat = false;
            switch (this.groupType)
            {
                case ChartGroupType.Area:
                {
                    record.비(BiffRecordStream.qg.우);
                    ushort areaOptions = 0;
                    if (this.stacked)
                    {
                        areaOptions |= 1;
                    }
                    if (this.stacked100)
                    {
                        areaOptions |= 2;
                    }
                    if (this.hasShadow)
                    {
                        areaOptions |= 4;
                    }
                    ((sg_썷) record).빚((int) areaOptions);
                    record.빏();
                    break;
                }
                case ChartGroupType.Bar:
                {
                    record.비(BiffRecordStream.qg.윈);
                    record.빻(-this.overlap);
                    ((sg_썷) record).빚((int) this.gapWidth);
                    ushort barOptions = 0;
                    if (this.horizontal)
                    {
                        barOptions |= 1;
                    }
                    if (this.stacked)
                    {
                        barOptions |= 2;
                    }
                    if (this.stacked100)
                    {
                        barOptions |= 4;
                    }
                    if (this.hasShadow)
                    {
                        barOptions |= 8;
                    }
                    ((sg_썷) record).빚((int) barOptions);
                    record.빏();
                    // A 3-D bar group writes the default format when its bar shape is not the
                    // enum's zero value; only in that case is the last argument of the format call
                    // false.
                    writeBarShape = is3D && ((int) this.defaultFormat.뻓().비() != 0);
                    break;
                }
                case ChartGroupType.BopPop:
                    this.ofPie.WriteRecord(record);
                    break;

                case ChartGroupType.Line:
                {
                    record.비(BiffRecordStream.qg.젅);
                    ushort lineOptions = 0;
                    if (this.stacked)
                    {
                        lineOptions |= 1;
                    }
                    if (this.stacked100)
                    {
                        lineOptions |= 2;
                    }
                    if (this.hasShadow)
                    {
                        lineOptions |= 4;
                    }
                    ((sg_썷) record).빚((int) lineOptions);
                    record.빏();
                    // Line and scatter groups write the default format only on 2-D charts with
                    // smoothing on, while pies write it when explosion is on.
                    writeLineFormat = !is3D && this.defaultFormat.뺑().비();
                    break;
                }
                case ChartGroupType.Pie:
                {
                    record.비(BiffRecordStream.qg.졇);
                    ((sg_썷) record).빚((int) this.firstSliceAngle);
                    ((sg_썷) record).빚((int) this.holeSize);
                    ushort pieOptions = 0;
                    if (this.hasShadow)
                    {
                        pieOptions |= 1;
                    }
                    if (this.leaderLines != null)
                    {
                        pieOptions |= 2;
                    }
                    ((sg_썷) record).빚((int) pieOptions);
                    record.빏();
                    writePieFormat = this.defaultFormat.뺲().비();
                    break;
                }
                case ChartGroupType.Radar:
                {
                    // Filled and unfilled radar write different record kinds chosen from filled.
                    // The options word and reserved word that follow are the same for both.
                    record.비((BiffRecordStream.qg) (this.filled ? 4160 : 4158));
                    ushort radarOptions = 0;
                    if (this.RadarTickLabelsVisible())
                    {
                        radarOptions |= 1;
                    }
                    if (this.hasShadow)
                    {
                        radarOptions |= 2;
                    }
                    ((sg_썷) record).빚((int) radarOptions);
                    ((sg_썷) record).빚((int) this.radarReserved);
                    record.빏();
                    break;
                }
                case ChartGroupType.Scatter:
                {
                    record.비(BiffRecordStream.qg.좟);
                    ((sg_썷) record).빚((int) this.bubbleScale);
                    ((sg_썷) record).빚((int) this.sizeRepresents);
                    ushort scatterOptions = 0;
                    if (this.isBubble)
                    {
                        scatterOptions |= 1;
                    }
                    if (this.showNegativeBubbles)
                    {
                        scatterOptions |= 2;
                    }
                    if (this.hasShadow)
                    {
                        scatterOptions |= 4;
                    }
                    ((sg_썷) record).빚((int) scatterOptions);
                    record.빏();
                    writeLineFormat = !is3D && this.defaultFormat.뺑().비();
                    break;
                }
                case ChartGroupType.Surface:
                {
                    record.비(BiffRecordStream.qg.줘);
                    ushort surfaceOptions = 0;
                    if (this.filled)
                    {
                        surfaceOptions |= 1;
                    }
                    if (this.has3DShading)
                    {
                        surfaceOptions |= 2;
                    }
                    ((sg_썷) record).빚((int) surfaceOptions);
                    record.빏();
                    break;
                }
            }
            this.쀾().뽁().븹(record, this);
            // Only the first group writes the legend, and only when the chart has one.
            if ((this.index == 0) && this.쀾().HasLegend)
            {
                this.쀾().뽭().븹(record);
            }
            if (this.upDownBars != null)
            {
                this.upDownBars.븹(record);
            }
            this.WriteLines(record, sg_큦.븹, this.dropLines);
            this.WriteLines(record, sg_큦.비, this.hiLoLines);
            this.WriteLines(record, sg_큦.빏, this.seriesLines);
            this.WriteLines(record, sg_큦.빚, this.leaderLines);
            if (writeBarShape || writePieFormat || writeLineFormat)
            {
                this.defaultFormat.븹(record, 0, !writeBarShape);
            }
            record.븹();
        }

        /// <summary>
        /// Each present line kind gets a record naming its kind, followed by the lines' own
        /// records; absent lines write nothing.
        /// </summary>
        private void WriteLines(BiffRecordStream record, sg_큦 kind, sg_튭 lines)
        {
            if (lines != null)
            {
                record.비(BiffRecordStream.qg.읫);
                ((sg_썷) record).빚((int) kind);
                record.빏();
                lines.븹(record);
            }
        }

        /// <summary>
        /// Copies every setting from a group of another chart. Optional objects are created without
        /// initial formatting and then copied, or removed when the source lacks them, so the copy
        /// mirrors the source. Label formats copy with the context. The series view is left to
        /// rebuild itself from the chart on first access.
        /// </summary>
        private void CopyFrom(sg_쿌 source, 壔.쌔 context)
        {
            this.has3DShading = source.has3DShading;
            this.axisGroup = source.axisGroup;
            if (source.ofPie != null)
            {
                this.EnsureOfPie(false).CopyFrom(source.ofPie);
            }
            else
            {
                this.RemoveOfPie();
            }
            this.bubbleScale = source.bubbleScale;
            this.isBubble = source.isBubble;
            this.showNegativeBubbles = source.showNegativeBubbles;
            this.sizeRepresents = source.sizeRepresents;
            this.groupType = source.groupType;
            this.defaultFormat.비(source.defaultFormat);
            this.primaryLabels.븹(source.primaryLabels, context);
            this.secondaryLabels.븹(source.secondaryLabels, context);
            this.holeSize = source.holeSize;
            if (source.dropLines != null)
            {
                this.빻(false).븹(source.dropLines);
            }
            else
            {
                this.뺧();
            }
            this.filled = source.filled;
            this.gapWidth = source.gapWidth;
            if (source.hiLoLines != null)
            {
                this.빰(false).븹(source.hiLoLines);
            }
            else
            {
                this.뺜();
            }
            this.index = source.index;
            if (source.leaderLines != null)
            {
                this.빥(false).븹(source.leaderLines);
            }
            else
            {
                this.뺑();
            }
            this.overlap = source.overlap;
            this.radarReserved = source.radarReserved;
            if (source.seriesLines != null)
            {
                this.빚(false).븹(source.seriesLines);
            }
            else
            {
                this.뺆();
            }
            this.hasShadow = source.hasShadow;
            this.stacked = source.stacked;
            this.stacked100 = source.stacked100;
            this.firstSliceAngle = source.firstSliceAngle;
            this.horizontal = source.horizontal;
            if (source.upDownBars != null)
            {
                this.빏(false).븹(source.upDownBars);
            }
            else
            {
                this.빻();
            }
            this.varyByCategories = source.varyByCategories;
            this.븹(sg_큐.빚);
        }

        /// <summary>
        /// Gives a group created by aei its defaults. That means Bar type on axis group 0, gap
        /// width 150, bubble scale 100, Area sizing and radar reserved 18, with all flags off and
        /// no optional objects. The default format and both label formats are reset too.
        /// </summary>
        private void Reset(int groupIndex)
        {
            this.index = groupIndex;
            this.groupType = ChartGroupType.Bar;
            this.axisGroup = 0;
            this.dropLines = null;
            this.hiLoLines = null;
            this.seriesLines = null;
            this.leaderLines = null;
            this.upDownBars = null;
            this.ofPie = null;
            this.varyByCategories = false;
            this.stacked = false;
            this.stacked100 = false;
            this.hasShadow = false;
            this.horizontal = false;
            this.filled = false;
            this.has3DShading = false;
            this.radarReserved = 18;
            this.isBubble = false;
            this.showNegativeBubbles = false;
            this.bubbleScale = 100;
            this.sizeRepresents = SizeRepresents.Area;
            this.holeSize = 0;
            this.overlap = 0;
            this.gapWidth = 150;
            this.firstSliceAngle = 0;
            this.defaultFormat.빻();
            this.primaryLabels.비(true);
            this.secondaryLabels.비(true);
            this.븹(sg_큐.빚);
        }

        private void CheckAccess()
        {
            this.쀾().뻞();
        }

        private void CheckChange()
        {
            this.쀾().뻓();
        }

        /// <summary>
        /// Creates of-pie options on demand. Defaults are applied only to a new instance and only
        /// when asked. The binary reader and CopyFrom overwrite every field and pass false.
        /// </summary>
        private sg_쿌.OfPieOptions EnsureOfPie(bool initialize)
        {
            if (this.ofPie == null)
            {
                this.ofPie = new sg_쿌.OfPieOptions(this);
                if (initialize)
                {
                    this.ofPie.SetDefaults();
                }
            }
            return this.ofPie;
        }

        /// <summary>
        /// Detaches the options before dropping them; when none exist it does nothing.
        /// </summary>
        private void RemoveOfPie()
        {
            if (this.ofPie != null)
            {
                this.ofPie.Detach();
                this.ofPie = null;
            }
        }

        private int SortRank()
        {
            switch (this.groupType)
            {
                case ChartGroupType.BopPop:
                case ChartGroupType.Pie:
                    return 0;

                case ChartGroupType.Area:
                    return 10;

                case ChartGroupType.Bar:
                    if (!this.horizontal)
                    {
                        return 30;
                    }
                    return 40;

                case ChartGroupType.Line:
                    return 50;

                case ChartGroupType.Radar:
                    if (!this.filled)
                    {
                        return 60;
                    }
                    return 20;

                case ChartGroupType.Scatter:
                    return 70;
            }
            return -1;
        }

        /// <summary>
        /// Radar axis label visibility is kept on the category axis, read through its 뺧() and
        /// written through its 빏(bool).
        /// </summary>
        private bool RadarTickLabelsVisible()
        {
            return this.뺽().뺧();
        }

        private void SetRadarTickLabelsVisible(bool value)
        {
            this.뺽().빏(value);
        }

        /// <summary>
        /// Only wires the sub-objects. aei calls Reset right after construction for new groups,
        /// while copied groups get their fields through CopyFrom.
        /// </summary>
        internal sg_쿌(sg_쿌.aei owner)
        {
            this.groups = owner;
            this.seriesCollection = new sg_쿌.aej(this);
            this.defaultFormat = new sg_퉠(this, 0xfffd, 0);
            this.primaryLabels = new DataLabelFormat(this.groups.뺲(), (DataLabelFormat.acy) this);
            this.secondaryLabels = new DataLabelFormat(this.groups.뺲(), (DataLabelFormat.acy) this);
        }

        /// <summary>
        /// Split settings of an of-pie group. The split-type and split-value setters clear
        /// autoSplit, so once a split type or value is chosen it is written out instead of being
        /// left to auto.
        /// </summary>
        private class OfPieOptions
        {
            private sg_쿌 owner;
            private sg_퀙 ofPieType;
            private ChartSplitType splitType;
            /// <summary>
            /// While autoSplit is true, WriteSplit writes nothing.
            /// </summary>
            private bool autoSplit;
            private ushort splitPosition;
            private ushort splitPercent;
            private ushort secondPlotSize;
            private double splitValue;

            internal int GetSecondPlotSize()
            {
                return this.secondPlotSize;
            }

            internal void SetSecondPlotSize(int size)
            {
                this.secondPlotSize = (ushort) size;
            }

            internal ChartSplitType GetSplitType()
            {
                return this.splitType;
            }

            internal void SetSplitType(ChartSplitType type)
            {
                this.autoSplit = false;
                this.splitType = type;
            }

            /// <summary>
            /// Returns the number that belongs to the current split type: the percent for
            /// PercentValue, the position count for Position, the raw value for Value, and 0 for
            /// Custom or anything else.
            /// </summary>
            internal double GetSplitValue()
            {
                switch (this.splitType)
                {
                    case ChartSplitType.Custom:
                        return 0.0;

                    case ChartSplitType.PercentValue:
                        return this.splitPercent;

                    case ChartSplitType.Position:
                        return this.splitPosition;

                    case ChartSplitType.Value:
                        return this.splitValue;
                }
                return 0.0;
            }

            /// <summary>
            /// Stores into the field of the current split type. Percent is capped at 100 and
            /// position at 32000, then truncated by the cast, so 120.6 as a percent stores 100 and
            /// 7.9 as a position stores 7. Value keeps the double, and Custom ignores the number
            /// but still clears autoSplit.
            /// </summary>
            internal void SetSplitValue(double value)
            {
                this.autoSplit = false;
                switch (this.splitType)
                {
                    case ChartSplitType.PercentValue:
                        鰄.븹(value, 0.0, "SplitValue");
                        this.splitPercent = (ushort) Math.Min(value, 100.0);
                        return;

                    case ChartSplitType.Position:
                        鰄.븹(value, 0.0, "SplitValue");
                        this.splitPosition = (ushort) Math.Min(value, 32000.0);
                        return;

                    case ChartSplitType.Value:
                        this.splitValue = value;
                        return;
                }
            }

            internal sg_퀙 GetOfPieType()
            {
                return this.ofPieType;
            }

            internal void SetOfPieType(sg_퀙 type)
            {
                this.ofPieType = type;
            }

            internal void Detach()
            {
                this.owner = null;
            }

            /// <summary>
            /// Copies every split field; the owner link keeps pointing at the group this instance
            /// belongs to.
            /// </summary>
            internal void CopyFrom(sg_쿌.OfPieOptions source)
            {
                this.autoSplit = source.autoSplit;
                this.secondPlotSize = source.secondPlotSize;
                this.splitPercent = source.splitPercent;
                this.splitPosition = source.splitPosition;
                this.splitType = source.splitType;
                this.splitValue = source.splitValue;
                this.ofPieType = source.ofPieType;
            }

            /// <summary>
            /// Defaults for a new of-pie group: pie-of-pie type, auto split by position 2, percent
            /// 10, value 2 and second plot size 75. These are the same values the group's getters
            /// return when no options exist.
            /// </summary>
            internal void SetDefaults()
            {
                this.ofPieType = sg_퀙.비;
                this.splitType = ChartSplitType.Position;
                this.splitValue = 2.0;
                this.splitPosition = 2;
                this.splitPercent = 10;
                this.secondPlotSize = 75;
                this.autoSplit = true;
            }

            internal void ReadOfPieType(sg_셆 reader)
            {
                switch (((XmlPartReader) reader).ReadOptionalStringVal("pie"))
                {
                    case "bar":
                        this.ofPieType = sg_퀙.빏;
                        return;

                    case "pie":
                        this.ofPieType = sg_퀙.비;
                        return;
                }
                reader.뻴();
            }

            /// <summary>
            /// Only type 빏 is written as "bar"; every other value is written as "pie".
            /// </summary>
            internal void WriteOfPieType(XmlPartWriter writer)
            {
                string type;
                sg_퀙 current = this.ofPieType;
                if ((current != sg_퀙.비) && (current == sg_퀙.빏))
                {
                    type = "bar";
                }
                else
                {
                    type = "pie";
                }
                writer.WriteValElement("c", "ofPieType", type);
            }

            internal void ReadCustomSplit(sg_셆 reader)
            {
                ((XmlPartReader) reader).CheckAttributes();
                if (this.splitType != ChartSplitType.Custom)
                {
                    reader.뻴();
                }
                // The custom split points are read by the first series of the owning group through
                // its split object; an empty group reads nothing.
                this.owner.뼕().븹(reader);
            }

            /// <summary>
            /// Reads the number into the field of the current split type, so splitType must be read
            /// before splitPos; the writer emits them in that order.
            /// </summary>
            internal void ReadSplitPosition(sg_셆 reader)
            {
                double value = reader.뺲();
                switch (this.splitType)
                {
                    case ChartSplitType.PercentValue:
                        if ((value < 0.0) || (value > 100.0))
                        {
                            reader.뻴();
                        }
                        this.splitPercent = (ushort) value;
                        return;

                    case ChartSplitType.Position:
                        if ((value < 0.0) || (value > 32000.0))
                        {
                            reader.뻴();
                        }
                        this.splitPosition = (ushort) value;
                        return;

                    case ChartSplitType.Value:
                        this.splitValue = value;
                        return;
                }
            }

            /// <summary>
            /// "auto" restores autoSplit with the Position type. The other values go through
            /// SetSplitType, which clears autoSplit.
            /// </summary>
            internal void ReadSplitType(sg_셆 reader)
            {
                switch (((XmlPartReader) reader).ReadOptionalStringVal("auto"))
                {
                    case "auto":
                        this.autoSplit = true;
                        this.splitType = ChartSplitType.Position;
                        return;

                    case "cust":
                        this.SetSplitType(ChartSplitType.Custom);
                        return;

                    case "percent":
                        this.SetSplitType(ChartSplitType.PercentValue);
                        return;

                    case "pos":
                        this.SetSplitType(ChartSplitType.Position);
                        return;

                    case "val":
                        this.SetSplitType(ChartSplitType.Value);
                        return;
                }
                reader.뻴();
            }

            /// <summary>
            /// Writes nothing while autoSplit is on. Otherwise splitType is written, followed
            /// either by the custom points from the first series or by splitPos holding the number
            /// of the current type. An unknown type is written as "val".
            /// </summary>
            internal void WriteSplit(XmlPartWriter writer)
            {
                if (!this.autoSplit)
                {
                    string type;
                    bool custom = false;
                    double position = 0.0;
                    switch (this.splitType)
                    {
                        case ChartSplitType.Custom:
                            type = "cust";
                            custom = true;
                            break;

                        case ChartSplitType.PercentValue:
                            type = "percent";
                            position = this.splitPercent;
                            break;

                        case ChartSplitType.Position:
                            type = "pos";
                            position = this.splitPosition;
                            break;

                        default:
                            type = "val";
                            position = this.splitValue;
                            break;
                    }
                    writer.WriteValElement("c", "splitType", type);
                    if (custom)
                    {
                        this.owner.뼕().븹(writer);
                        return;
                    }
                    writer.WriteDoubleValElement("c", "splitPos", position);
                }
            }

            internal void ReadSecondPieSize(sg_셆 reader)
            {
                this.SetSecondPlotSize(reader.븹(5, 200, 75));
            }

            internal void WriteSecondPieSize(XmlPartWriter writer)
            {
                writer.WriteNumberValElement("c", "secondPieSize", (int) this.secondPlotSize);
            }

            /// <summary>
            /// Field order matches WriteRecord: type and auto flag, split type, position, percent,
            /// second plot size, the owning group's gap width, split value, and an options word
            /// whose bit 1 is the group's shadow.
            /// </summary>
            internal void ReadRecord(BiffRecordStream record)
            {
                this.ofPieType = (sg_퀙) ((sg_썷) record).뺲();
                this.autoSplit = ((sg_썷) record).뺲() > 0;
                this.splitType = (ChartSplitType) ((sg_썷) record).빰();
                this.splitPosition = ((sg_썷) record).빰();
                this.splitPercent = ((sg_썷) record).빰();
                this.secondPlotSize = ((sg_썷) record).빰();
                this.owner.gapWidth = ((sg_썷) record).빰();
                ((sg_썷) record).븹(ref this.splitValue);
                ushort options = ((sg_썷) record).빰();
                this.owner.hasShadow = (options & 1) != 0;
            }

            internal void WriteRecord(BiffRecordStream record)
            {
                record.비(BiffRecordStream.qg.윩);
                record.뺆((int) this.ofPieType);
                record.뺆(this.autoSplit ? 1 : 0);
                ((sg_썷) record).빚((int) this.splitType);
                ((sg_썷) record).빚((int) this.splitPosition);
                ((sg_썷) record).빚((int) this.splitPercent);
                ((sg_썷) record).빚((int) this.secondPlotSize);
                ((sg_썷) record).빚((int) this.owner.gapWidth);
                ((sg_썷) record).비(this.splitValue);
                ushort options = 0;
                if (this.owner.hasShadow)
                {
                    options |= 1;
                }
                ((sg_썷) record).빚((int) options);
                record.빏();
                // A custom split is followed by the first series' split records.
                if (this.splitType == ChartSplitType.Custom)
                {
                    this.owner.뼕().븹(record);
                }
            }

            internal void ReadCustomSplitRecord(BiffRecordStream record)
            {
                this.owner.뼕().비(record);
            }

            internal OfPieOptions(sg_쿌 owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Derived description of a group, computed once by the constructor from the group's
        /// current state and cached in typeInfo. It holds the public and internal chart types, the
        /// default kind, and which features apply. Those are drop lines, hi-low lines, error bars,
        /// gap width, trendlines, smoothing, series options and vary colors.
        /// </summary>
        internal class aeh
        {
            private sg_쿌 owner;
            private ChartType chartType;
            private RENNOTIA.Charts.ChartTypeInternal internalType;
            private 潹 defaultKind;
            private bool surface;
            private bool supportsDropLines;
            private bool supportsErrorBarsX;
            private bool supportsErrorBarsY;
            private bool supportsGapWidth;
            private bool supportsHiLoLines;
            private bool isRadar;
            private bool supportsSeriesOption;
            private bool isBar;
            private bool supportsTrendlines;
            private bool supportsSmoothing;
            private bool allowsVaryColors;

            [SpecialName]
            internal ChartType 뺽()
            {
                return this.chartType;
            }

            [SpecialName]
            internal RENNOTIA.Charts.ChartTypeInternal 뺲()
            {
                return this.internalType;
            }

            [SpecialName]
            internal 潹 뺧()
            {
                return this.defaultKind;
            }

            [SpecialName]
            internal bool 뺜()
            {
                return this.surface;
            }

            [SpecialName]
            internal bool 뺑()
            {
                return this.supportsDropLines;
            }

            [SpecialName]
            internal bool 뺆()
            {
                return this.supportsGapWidth;
            }

            [SpecialName]
            internal bool 빻()
            {
                return this.supportsHiLoLines;
            }

            [SpecialName]
            internal bool 빰()
            {
                return this.isRadar;
            }

            [SpecialName]
            internal bool 빥()
            {
                return this.supportsSeriesOption;
            }

            [SpecialName]
            internal bool 빚()
            {
                return this.isBar;
            }

            [SpecialName]
            internal bool 빏()
            {
                return this.supportsTrendlines;
            }

            [SpecialName]
            internal bool 비()
            {
                return this.supportsSmoothing;
            }

            [SpecialName]
            internal bool 븹()
            {
                return this.allowsVaryColors;
            }

            internal bool 븹(ErrorBarDirection direction)
            {
                switch (direction)
                {
                    case ErrorBarDirection.X:
                        return this.supportsErrorBarsX;

                    case ErrorBarDirection.Y:
                        return this.supportsErrorBarsY;
                }
                return false;
            }

            /// <summary>
            /// Starts from defaults in which only gap width is supported, then sets flags per group
            /// type. 3-D area, bar and line groups keep most features off, and stacked groups lose
            /// trendlines. For bar, line, unfilled radar and scatter groups, vary colors needs
            /// exactly one series; pie and of-pie groups always allow it.
            /// </summary>
            internal aeh(sg_쿌 owner)
            {
                this.owner = owner;
                this.surface = false;
                this.supportsErrorBarsX = this.supportsErrorBarsY = false;
                this.supportsDropLines = false;
                this.supportsGapWidth = true;
                this.supportsHiLoLines = false;
                this.isRadar = false;
                this.supportsSeriesOption = false;
                this.isBar = false;
                this.supportsTrendlines = false;
                this.supportsSmoothing = false;
                this.allowsVaryColors = false;
                this.defaultKind = 潹.빏;
                sg_쿌.aej series = this.owner.뼕();
                // 빚() calls 빥() on every series of the group before the count is taken.
                series.빚();
                int count = series.Count;
                bool is3D = this.owner.뿦();
                switch (this.owner.groupType)
                {
                    case ChartGroupType.Area:
                        if (is3D)
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Area3D;
                        }
                        else
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Area;
                            this.supportsDropLines = true;
                            this.supportsErrorBarsY = true;
                            this.supportsTrendlines = !this.owner.뽌();
                        }
                        break;

                    case ChartGroupType.Bar:
                        this.isBar = true;
                        this.allowsVaryColors = count == 1;
                        if (is3D)
                        {
                            if (this.owner.뼫())
                            {
                                this.internalType = RENNOTIA.Charts.ChartTypeInternal.Bar3D;
                            }
                            else
                            {
                                this.internalType = RENNOTIA.Charts.ChartTypeInternal.Column3D;
                            }
                        }
                        else
                        {
                            this.supportsErrorBarsY = true;
                            this.supportsTrendlines = !this.owner.뽌();
                            if (this.owner.뼫())
                            {
                                this.internalType = RENNOTIA.Charts.ChartTypeInternal.Bar;
                            }
                            else
                            {
                                this.internalType = RENNOTIA.Charts.ChartTypeInternal.Column;
                            }
                        }
                        break;

                    case ChartGroupType.BopPop:
                        this.allowsVaryColors = true;
                        this.internalType = RENNOTIA.Charts.ChartTypeInternal.Pie;
                        break;

                    case ChartGroupType.Line:
                        this.allowsVaryColors = count == 1;
                        if (is3D)
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Line3D;
                        }
                        else
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Line;
                            this.defaultKind = 潹.빚;
                            this.supportsErrorBarsY = true;
                            this.supportsDropLines = true;
                            this.supportsHiLoLines = true;
                            this.supportsSeriesOption = true;
                            this.supportsSmoothing = true;
                            this.supportsTrendlines = !this.owner.뽌();
                        }
                        break;

                    case ChartGroupType.Pie:
                        this.allowsVaryColors = true;
                        if (is3D)
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Pie3D;
                        }
                        else if (this.owner.뾙())
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Doughnut;
                        }
                        else
                        {
                            this.internalType = RENNOTIA.Charts.ChartTypeInternal.Pie;
                        }
                        break;

                    case ChartGroupType.Radar:
                        this.internalType = RENNOTIA.Charts.ChartTypeInternal.Radar;
                        this.isRadar = true;
                        if (!this.owner.뾎())
                        {
                            this.supportsSeriesOption = true;
                            this.allowsVaryColors = count == 1;
                            this.defaultKind = 潹.빚;
                        }
                        break;

                    case ChartGroupType.Scatter:
                        this.internalType = RENNOTIA.Charts.ChartTypeInternal.Scatter;
                        this.supportsErrorBarsX = this.supportsErrorBarsY = true;
                        this.supportsTrendlines = true;
                        this.supportsSeriesOption = true;
                        this.allowsVaryColors = count == 1;
                        if (!this.owner.뾺())
                        {
                            this.defaultKind = 潹.빚;
                        }
                        break;

                    case ChartGroupType.Surface:
                        this.owner.쀾().뽁().빚();
                        this.internalType = RENNOTIA.Charts.ChartTypeInternal.Surface;
                        this.surface = true;
                        if (!this.owner.뾎())
                        {
                            this.defaultKind = 潹.빥;
                        }
                        break;

                    default:
                        this.internalType = RENNOTIA.Charts.ChartTypeInternal.Area;
                        break;
                }
                // The public type is computed last because 븹(ChartTypeInternal) needs
                // internalType. It reads the default format and first series, so later format
                // changes keep the old type until typeInfo is cleared.
                this.chartType = this.owner.븹(this.internalType);
            }
        }

        /// <summary>
        /// A chart's list of groups. It creates groups with consecutive indices and removes empty
        /// ones while keeping at least one. It keeps a group on the primary axis, sorts through
        /// 븹(sg_쿌), and renumbers groups and series after each restructuring.
        /// </summary>
        internal class aei : IChartGroups, IComparer<sg_쿌>
        {
            private 沥 chart;
            private 咖<sg_쿌> items;

            public IChartGroup this[int index]
            {
                get
                {
                    return this.items[index];
                }
            }

            public int Count
            {
                get
                {
                    return this.items.빰();
                }
            }

            [SpecialName]
            internal 沥 뺲()
            {
                return this.chart;
            }

            /// <summary>
            /// First group. The list keeps at least one group once it has any, because pruning in
            /// 빏() never removes the last one.
            /// </summary>
            [SpecialName]
            internal sg_쿌 뺧()
            {
                return this.items[0];
            }

            [SpecialName]
            internal 咖<sg_쿌> 뺜()
            {
                return this.items;
            }

            [SpecialName]
            internal bool 뺑()
            {
                return false;
            }

            /// <summary>
            /// Appends a new group at index Count through 비(int).
            /// </summary>
            internal sg_쿌 뺆()
            {
                return this.비(this.Count);
            }

            /// <summary>
            /// Final teardown of the collection: every group is torn down with the context before
            /// the list and chart links are cleared.
            /// </summary>
            internal void 비(sg_썀 context)
            {
                this.DisposeAll(context);
                this.items = null;
                this.chart = null;
            }

            internal void 븹(壔.쌉 context)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    this.items[i].븹(context);
                }
            }

            internal void 빻()
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    this.items[i].뻩();
                }
            }

            internal void 빰()
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    this.items[i].뻞();
                }
            }

            /// <summary>
            /// Returns the first group on the given axis group, or null when none uses it.
            /// </summary>
            internal sg_쿌 빚(int axisGroup)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 group = this.items[i];
                    if (group.axisGroup == axisGroup)
                    {
                        return group;
                    }
                }
                return null;
            }

            /// <summary>
            /// Total series count on one axis group; the series placement method uses it to refuse
            /// moving the last primary series to the secondary axis.
            /// </summary>
            internal int 빏(int axisGroup)
            {
                int total = 0;
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 group = this.items[i];
                    if (group.axisGroup == axisGroup)
                    {
                        total += group.뼕().Count;
                    }
                }
                return total;
            }

            /// <summary>
            /// Replaces the list with copies of another chart's groups in source order. Each copy
            /// is created for this list and filled by CopyFrom.
            /// </summary>
            internal void 븹(sg_쿌.aei source, 壔.쌔 context)
            {
                this.items.빚();
                咖<sg_쿌> sourceItems = source.items;
                int count = sourceItems.빰();
                this.items.비(count);
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 sourceGroup = sourceItems[i];
                    sg_쿌 group = new sg_쿌(this);
                    group.CopyFrom(sourceGroup, context);
                    this.items.빚(group);
                }
            }

            internal void 븹(sg_큐 changes)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    this.items[i].븹(changes);
                }
            }

            /// <summary>
            /// Tears down every group with the chart's context and empties the list; the list
            /// object itself stays in place.
            /// </summary>
            internal void 빥()
            {
                this.DisposeAll(this.chart.뼠());
            }

            /// <summary>
            /// Grows the list until the requested index exists, calling Reset on each new group
            /// with its own position. An index already present is returned without change, so with
            /// 2 groups, 비(3) creates groups 2 and 3.
            /// </summary>
            internal sg_쿌 비(int index)
            {
                while (this.Count < (index + 1))
                {
                    sg_쿌 group = new sg_쿌(this);
                    group.Reset(this.Count);
                    this.items.빚(group);
                }
                return this.items[index];
            }

            /// <summary>
            /// Puts a series into a group of the requested type and axis group. With changeType,
            /// the new type must fit at least one axis and all current types must be combinable,
            /// and a requested axis that does not fit is swapped for the other. Without it, the
            /// primary axis needs compatibility. The secondary axis also needs more than one
            /// primary series, so two primary series allow a move but one does not. Any other axis
            /// number is refused.
            /// </summary>
            internal sg_쿌 븹(sg_틙 series, ChartType type, int axisGroup, bool changeType)
            {
                ChartGroupType chartGroupType = 鰄.비(type);
                RENNOTIA.Charts.ChartTypeInternal internalType = 鰄.븹(type);
                string message;
                bool allowed = false;
                bool primaryOk;
                bool secondaryOk;
                this.CheckAxes(internalType, out primaryOk, out secondaryOk);
                if (changeType)
                {
                    allowed = (primaryOk | secondaryOk) && this.AllCombinable();
                    message = "This operation is not valid on the current chart type.";
                    if (allowed)
                    {
                        switch (axisGroup)
                        {
                            case 0:
                                if (!primaryOk)
                                {
                                    axisGroup = 1;
                                }
                                break;

                            case 1:
                                if (!secondaryOk)
                                {
                                    axisGroup = 0;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    message = "Unable to share axis with this series type.";
                    switch (axisGroup)
                    {
                        case 0:
                            allowed = primaryOk;
                            break;

                        case 1:
                            if (secondaryOk)
                            {
                                allowed = this.빏(0) > 1;
                                if (!allowed)
                                {
                                    message = "At least one series must remain on primary axis.";
                                }
                            }
                            break;
                    }
                }
                if (!allowed)
                {
                    鰄.븹(message);
                }
                // An existing group with the same axis, group type and internal type is reused.
                // Only when none exists is a group appended and the full type applied. The series
                // moves only when its group changes, and that move also drops the cached series
                // lists.
                sg_쿌 group = this.Find(internalType, chartGroupType, axisGroup);
                bool applyType;
                if (group == null)
                {
                    applyType = true;
                    group = this.뺆();
                }
                else
                {
                    applyType = changeType;
                }
                sg_쿌 current = series.뼊();
                if (group != current)
                {
                    series.비(group.Index);
                    this.븹(sg_큐.빏);
                }
                if (applyType)
                {
                    group.븹(type, axisGroup);
                }
                else
                {
                    group.빏(axisGroup);
                }
                // Prunes empty groups, settles axis groups, sorts and renumbers, so the returned
                // group's Index may differ from the index used above.
                this.븹(true);
                return group;
            }

            internal void 빚()
            {
                this.빏();
                this.비();
            }

            /// <summary>
            /// Walks backwards so removals do not skip entries. Each group's series list is
            /// refreshed first, and an empty group is removed only while more than one group
            /// remains.
            /// </summary>
            internal void 빏()
            {
                int count = this.items.빰();
                int i = count;
                while (i-- > 0)
                {
                    sg_쿌 group = this.items[i];
                    sg_쿌.aej series = group.뼕();
                    series.븹();
                    if (series.빥() && (count > 1))
                    {
                        this.Remove(group);
                        count = this.items.빰();
                    }
                }
            }

            /// <summary>
            /// If no group uses axis 0, the first group is moved there through 빏(0), and
            /// hasSecondary is then taken as true when more than one group exists. When that still
            /// leaves no secondary, the chart's axes get 비(1).
            /// </summary>
            internal void 비()
            {
                bool hasPrimary = false;
                bool hasSecondary = false;
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    switch (this.items[i].쁪())
                    {
                        case 0:
                            hasPrimary = true;
                            break;

                        case 1:
                            hasSecondary = true;
                            break;
                    }
                }
                if (!hasPrimary)
                {
                    this.items[0].빏(0);
                    hasSecondary = count > 1;
                }
                if (!hasSecondary)
                {
                    this.chart.쁪().비(1);
                }
            }

            /// <summary>
            /// Restructures after changes: prune, settle axis groups, optionally sort, then write
            /// each position into the group's Index and into its series' group index, and finally
            /// notify the chart. Renumbering must follow sorting, because series find their group
            /// by that number.
            /// </summary>
            internal void 븹(bool sort)
            {
                this.빏();
                this.비();
                if (sort)
                {
                    this.items.븹((IComparer<sg_쿌>) this);
                }
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 group = this.items[i];
                    group.index = i;
                    group.뼕().븹(i);
                }
                this.뺲().븹(着.빏 | 着.빚);
            }

            /// <summary>
            /// Resizes to exactly count groups, appending new ones or removing from the end.
            /// </summary>
            internal void 븹(int count)
            {
                while (this.Count < count)
                {
                    this.뺆();
                }
                while (count < this.Count)
                {
                    this.Remove(this.items[count]);
                }
            }

            internal void 븹(XmlPartWriter writer)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    this.items[i].WriteXml(writer);
                }
            }

            /// <summary>
            /// Writes only the groups on the given axis group, in list order.
            /// </summary>
            internal void 븹(BiffRecordStream record, int axisGroup)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 group = this.items[i];
                    if (group.axisGroup == axisGroup)
                    {
                        group.븹(record);
                    }
                }
            }

            /// <summary>
            /// Tears the group down with the chart's context before removing it from the list.
            /// </summary>
            private void Remove(sg_쿌 group)
            {
                group.븹(this.chart.뼠());
                this.items.븹(group);
            }

            private void DisposeAll(sg_썀 context)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    this.items[i].븹(context);
                }
                this.items.빚();
            }

            private sg_쿌 Find(RENNOTIA.Charts.ChartTypeInternal internalType, ChartGroupType chartGroupType, int axisGroup)
            {
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 group = this.items[i];
                    if ((group.쁪() == axisGroup) && (group.쀳() == chartGroupType) && (group.쀝() == internalType))
                    {
                        return group;
                    }
                }
                return null;
            }

            /// <summary>
            /// Tests the new internal type against the groups on each axis. The result for an axis
            /// comes from the last group seen there, and an axis with no groups stays compatible.
            /// </summary>
            private void CheckAxes(RENNOTIA.Charts.ChartTypeInternal internalType, out bool primaryOk, out bool secondaryOk)
            {
                primaryOk = secondaryOk = true;
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    sg_쿌 group = this.items[i];
                    switch (group.쁪())
                    {
                        case 0:
                            primaryOk = 鰄.븹(group.쀝(), internalType);
                            break;

                        case 1:
                            secondaryOk = 鰄.븹(group.쀝(), internalType);
                            break;
                    }
                }
            }

            /// <summary>
            /// Returns false as soon as 鰄.븹 refuses one group's internal type; an empty list yields
            /// true.
            /// </summary>
            private bool AllCombinable()
            {
                bool combinable = true;
                int count = this.items.빰();
                for (int i = 0; i < count; i++)
                {
                    if (!鰄.븹(this.items[i].쀝()))
                    {
                        combinable = false;
                        break;
                    }
                }
                return combinable;
            }

            int IComparer<sg_쿌>.Compare(sg_쿌 x, sg_쿌 y)
            {
                return x.븹(y);
            }

            internal aei(沥 chart)
            {
                this.chart = chart;
                this.items = new 咖<sg_쿌>();
            }
        }

        /// <summary>
        /// Series view of one group. 븹() builds the list lazily from the chart-wide series, taking
        /// in chart order those whose group index equals the owner's Index. 비() drops the list so
        /// the next access rebuilds it.
        /// </summary>
        internal class aej : ISeriesCollection
        {
            private sg_쿌 owner;
            private 咖<sg_틙> series;

            public ISeries this[int index]
            {
                get
                {
                    return this.뺆()[index];
                }
            }

            public int Count
            {
                get
                {
                    return this.뺆().빰();
                }
            }

            /// <summary>
            /// 鰄.븹 receives the message, and null is returned.
            /// </summary>
            public ISeries Add()
            {
                鰄.븹("This operation is only valid on the main chart series collection.");
                return null;
            }

            [SpecialName]
            internal 沥 뺑()
            {
                return this.owner.쀾();
            }

            [SpecialName]
            internal 咖<sg_틙> 뺆()
            {
                this.븹();
                return this.series;
            }

            /// <summary>
            /// Index 0 of the rebuilt list; the split readers and writers below check 빰() before
            /// calling it.
            /// </summary>
            [SpecialName]
            internal sg_틙 빻()
            {
                return this.뺆()[0];
            }

            [SpecialName]
            internal bool 빰()
            {
                return (this.Count > 0);
            }

            [SpecialName]
            internal bool 빥()
            {
                return (this.Count == 0);
            }

            internal void 븹(sg_퉠 format)
            {
                咖<sg_틙> list = this.뺆();
                int count = list.빰();
                for (int i = 0; i < count; i++)
                {
                    list[i].븹(format);
                }
            }

            internal void 빚()
            {
                咖<sg_틙> list = this.뺆();
                int count = list.빰();
                for (int i = 0; i < count; i++)
                {
                    list[i].빥();
                }
            }

            /// <summary>
            /// Final teardown: drops the list, then the owner link.
            /// </summary>
            internal void 빏()
            {
                this.비();
                this.owner = null;
                this.series = null;
            }

            /// <summary>
            /// Writes a new group index into every series after renumbering; the list stays valid
            /// because it still holds the same series.
            /// </summary>
            internal void 븹(int groupIndex)
            {
                咖<sg_틙> list = this.뺆();
                int count = list.빰();
                for (int i = 0; i < count; i++)
                {
                    list[i].비(groupIndex);
                }
            }

            internal void 븹(ChartType type, int axisGroup)
            {
                咖<sg_틙> list = this.뺆();
                int count = list.빰();
                for (int i = 0; i < count; i++)
                {
                    list[i].븹(type, axisGroup);
                }
            }

            internal void 븹(BarShape shape)
            {
                咖<sg_틙> list = this.뺆();
                int count = list.빰();
                for (int i = 0; i < count; i++)
                {
                    list[i].븹(shape);
                }
            }

            internal void 비()
            {
                if (this.series != null)
                {
                    this.series.빚();
                    this.series = null;
                }
            }

            /// <summary>
            /// Rebuilds only when the list is null, so repeated reads reuse one list until 비()
            /// clears it.
            /// </summary>
            internal void 븹()
            {
                if (this.series == null)
                {
                    沥 chart = this.뺑();
                    int groupIndex = this.owner.Index;
                    this.series = new 咖<sg_틙>();
                    咖<sg_틙> all = chart.뽗().뺜();
                    int count = all.빰();
                    for (int i = 0; i < count; i++)
                    {
                        sg_틙 item = all[i];
                        if (item.뻴() == groupIndex)
                        {
                            this.series.빚(item);
                        }
                    }
                }
            }

            /// <summary>
            /// Custom split data is kept on the first series, so an empty group reads and writes
            /// nothing here and in the binary pair below.
            /// </summary>
            internal void 븹(sg_셆 reader)
            {
                if (this.빰())
                {
                    this.빻().뺲().븹(reader);
                }
            }

            internal void 븹(XmlPartWriter writer)
            {
                if (this.빰())
                {
                    this.빻().뺲().븹(writer);
                }
            }

            internal void 븹(XmlPartWriter writer, sg_쿌 group, sg_탉 kind)
            {
                咖<sg_틙> list = this.뺆();
                int count = list.빰();
                for (int i = 0; i < count; i++)
                {
                    list[i].븹(writer, group, kind);
                }
            }

            internal void 비(BiffRecordStream record)
            {
                if (this.빰())
                {
                    this.빻().뺲().빏(record);
                }
            }

            internal void 븹(BiffRecordStream record)
            {
                if (this.빰())
                {
                    this.빻().뺲().비(record);
                }
            }

            internal aej(sg_쿌 owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// One of the two up/down bar sets. It owns a fill and line format and supplies that
        /// format's defaults through sg_쿁.adm, while the pair object links it back to the group.
        /// </summary>
        internal class aek : IDownBars, IUpBars, sg_쿁.adm
        {
            private sg_쿌.aek.ael pair;
            private sg_쿁 format;
            private sg_툿 kind;

            public IChartFormat Format
            {
                get
                {
                    return this.format;
                }
            }

            [SpecialName]
            沥 sg_쿁.adm.빏()
            {
                return this.GetChart();
            }

            [SpecialName]
            痖 sg_쿁.adm.뺑()
            {
                return (痖.비 | 痖.빏);
            }

            void sg_쿁.adm.빏(痖 value)
            {
            }

            /// <summary>
            /// Default fill: the kind with numeric value 0 uses the WindowText system colour and
            /// the other kind uses Window. The theme overload below picks theme index 1 or 0 the
            /// same way, and default borders use window text, with width 0.75 in the theme form.
            /// </summary>
            void sg_쿁.adm.빏(out SpreadsheetGear.Color color, out 酩 mode)
            {
                if ((int) this.GetKind() == 0)
                {
                    color = SystemColors.WindowText;
                }
                else
                {
                    color = SystemColors.Window;
                }
                mode = 酩.비;
            }

            void sg_쿁.adm.빏(out SpreadsheetGear.Color color, out 謌 style, out 证 weight)
            {
                color = SystemColors.WindowText;
                style = 謌.븹;
                weight = 证.븹;
            }

            void sg_쿁.adm.빏(out ThemeColor fill, out 酩 mode)
            {
                if ((int) this.GetKind() == 0)
                {
                    fill = new ThemeColor((ThemeColor.ama) 1);
                }
                else
                {
                    fill = new ThemeColor((ThemeColor.ama) 0);
                }
                mode = 酩.비;
            }

            void sg_쿁.adm.빏(out ThemeColor fill, out 謌 style, out float width)
            {
                fill = new ThemeColor((ThemeColor.ama) 1);
                style = 謌.븹;
                width = 0.75f;
            }

            void sg_쿁.adm.빏(PropertyCategory context)
            {
            }

            [SpecialName]
            internal sg_쿁 빰()
            {
                return this.format;
            }

            private 沥 GetChart()
            {
                return this.GetGroup().쀾();
            }

            private sg_쿌 GetGroup()
            {
                return this.pair.빥();
            }

            private sg_툿 GetKind()
            {
                return this.kind;
            }

            private void CopyFrom(sg_쿌.aek source)
            {
                this.format.빚(source.format);
            }

            private void Detach()
            {
                this.pair = null;
                this.format = null;
            }

            private void ResetFormat()
            {
                this.format.뻩();
            }

            private void ReadXml(sg_셆 reader)
            {
                reader.비(new SimpleCallback(() =>
                {
                    if (reader.LocalName() == "spPr")
                    {
                        this.format.븹(reader);
                        return;
                    }
                    ((XmlPartReader) reader).SkipIgnorable();
                }));
            }

            /// <summary>
            /// Writes the element only when the format's 빏(true) reports true, so a bar set with
            /// nothing to write produces no element.
            /// </summary>
            private void WriteXml(XmlPartWriter writer, string elementName)
            {
                if (this.format.빏(true))
                {
                    writer.WriteStartElement("c", elementName);
                    this.format.븹(writer, false);
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Each bar-set record carries the owning group's gap width before the format records.
            /// </summary>
            private void WriteRecord(BiffRecordStream record)
            {
                record.비(BiffRecordStream.qg.잗);
                ((sg_썷) record).빚((int) this.GetGroup().gapWidth);
                record.빏();
                record.비();
                this.format.븹(record);
                record.븹();
            }

            internal aek(sg_쿌.aek.ael pair, sg_툿 kind)
            {
                this.pair = pair;
                this.kind = kind;
                this.format = new sg_쿁(this);
            }

            /// <summary>
            /// Holds a group's down and up bar sets. Construction creates both, and they are reset,
            /// copied and released as a unit.
            /// </summary>
            internal class ael
            {
                private sg_쿌 owner;
                private sg_쿌.aek downBars;
                private sg_쿌.aek upBars;

                [SpecialName]
                internal sg_쿌 빥()
                {
                    return this.owner;
                }

                [SpecialName]
                internal sg_쿌.aek 빚()
                {
                    return this.downBars;
                }

                [SpecialName]
                internal sg_쿌.aek 빏()
                {
                    return this.upBars;
                }

                internal void 비()
                {
                    this.downBars.Detach();
                    this.upBars.Detach();
                    this.downBars = null;
                    this.upBars = null;
                    this.owner = null;
                }

                internal void 븹(sg_쿌.aek.ael source)
                {
                    this.downBars.CopyFrom(source.downBars);
                    this.upBars.CopyFrom(source.upBars);
                }

                internal void 븹()
                {
                    this.downBars.ResetFormat();
                    this.upBars.ResetFormat();
                }

                /// <summary>
                /// The gapWidth child inside upDownBars is read into the owning group's gap width,
                /// the same field the chart element's own gapWidth uses.
                /// </summary>
                internal void 븹(sg_셆 reader)
                {
                    reader.비(new SimpleCallback(() =>
                    {
                        switch (reader.LocalName())
                        {
                            case "gapWidth":
                                this.owner.ReadGapWidth(reader);
                                return;

                            case "upBars":
                                this.upBars.ReadXml(reader);
                                return;

                            case "downBars":
                                this.downBars.ReadXml(reader);
                                return;

                            case "extLst":
                                ((XmlPartReader) reader).SkipElement();
                                return;

                            default:
                                ((XmlPartReader) reader).SkipIgnorable();
                                return;
                        }
                    }));
                }

                /// <summary>
                /// gapWidth is written only when it is not 150, and up bars are written before down
                /// bars.
                /// </summary>
                internal void 븹(XmlPartWriter writer)
                {
                    writer.WriteStartElement("c", "upDownBars");
                    if (this.owner.gapWidth != 150)
                    {
                        writer.WriteNumberValElement("c", "gapWidth", (int) this.owner.gapWidth);
                    }
                    this.upBars.WriteXml(writer, "upBars");
                    this.downBars.WriteXml(writer, "downBars");
                    writer.WriteEndElement();
                }

                /// <summary>
                /// Reads the gap width from the bar record straight into the owning group, so it
                /// replaces any value read earlier from the group record.
                /// </summary>
                internal void 비(BiffRecordStream record)
                {
                    this.owner.gapWidth = ((sg_썷) record).빰();
                }

                internal void 븹(BiffRecordStream record)
                {
                    this.upBars.WriteRecord(record);
                    this.downBars.WriteRecord(record);
                }

                internal ael(sg_쿌 owner)
                {
                    this.owner = owner;
                    this.downBars = new sg_쿌.aek(this, sg_툿.븹);
                    this.upBars = new sg_쿌.aek(this, sg_툿.비);
                }
            }
        }
    }
}
