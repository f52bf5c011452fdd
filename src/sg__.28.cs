/// <summary>
/// Lays out and draws one chart group per instance, picking a subclass from the group's chart type,
/// while the nested aaf holds the ordered list of groups for a whole chart. aaf first builds the
/// list from a chart-groups collection. It then calls 졳 on every group with the context to prepare
/// geometry, and afterwards calls 졾 once per pass value to draw. For 2D groups, 졳 fills the shared
/// hiLoLines, dropLines, upBars and downBars fields, or sets them to null when the group options
/// turn them off. 졾 reads those null states to decide what to draw, so 졳 must run before 졾 for the
/// flags to be current. 3D groups, and pie groups whose 뿐() is true, only paint a fixed "not
/// supported" message.
/// </summary>
internal abstract class sg_촭
{
    /// <summary>
    /// Base for the 2D group kinds; the subclasses below change only the series object from 좉 and
    /// the 좟, 좔 or 좪 switches, except the two with their own 졾, which replace drawing with a
    /// message.
    /// </summary>
    internal abstract class zw : sg_촭
    {
        internal zw(sg_촭.aaf groups)
            : base(groups)
        {
        }

        /// <summary>
        /// When false, 졾 skips the paired context.빏(0, 0) / context.빻() calls around the line-pass
        /// drawing; zz overrides it to false.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 좟()
        {
            return true;
        }

        /// <summary>
        /// When true, each series stage drawn in 졾 is wrapped in graphics.비() / graphics.븹(); the 비
        /// subclass turns this off.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool 좔()
        {
            return true;
        }

        /// <summary>
        /// Builds overlay geometry in pixels from the group options: hi-lo and drop line segments
        /// from one point collection (빻) and up/down bar rectangles from another (빰). Each overlay
        /// object is kept while its option is on and is set to null when the option is off, so the
        /// null checks in 빥, 빚 and 빏 follow the latest call.
        /// </summary>
        internal override void 졳(sg_촁 context)
        {
            context.븹(뺆().쁪());
            seriesRenderer.븹(context);
            sg_퉫.aex options = 빰();
            bool hasDropLines = options.빚();
            bool hasHiLoLines = options.빏();
            bool hasUpDownBars = options.비();
            // Existing line objects are reused across calls; their contents are reset by the
            // 븹(count) calls further down before new segments are added.
            if (hasHiLoLines)
            {
                if (hiLoLines == null)
                {
                    hiLoLines = new sg_쪯.yc();
                }
            }
            else
            {
                hiLoLines = null;
            }
            if (hasDropLines)
            {
                if (dropLines == null)
                {
                    dropLines = new sg_쪯.yc();
                }
            }
            else
            {
                dropLines = null;
            }
            // Non-short-circuit OR; both operands are plain booleans, so the result is the same as
            // with ||.
            if (hasHiLoLines | hasDropLines)
            {
                sg_쯣 categoryAxis = context.븹(SpreadsheetGear.Charts.AxisType.Category);
                sg_쯣 valueAxis = context.븹(SpreadsheetGear.Charts.AxisType.Value);
                sg_틃.agc points = options.빻();
                // Both overlays take their point count from the category axis for this collection;
                // 븹(count) is passed the same count before the loop.
                int count = categoryAxis.빚(points.비());
                if (hasHiLoLines)
                {
                    hiLoLines.븹(count);
                }
                if (hasDropLines)
                {
                    dropLines.븹(count);
                }
                // The category axis's 쁉() value, used below as a pixel position on the value axis
                // that each drop line is stretched to reach.
                int axisPosition = categoryAxis.쁉();
                // The int.MinValue sentinels make the first valid point differ from the stored
                // values, so it is added unless its coordinates are themselves int.MinValue.
                int lastX = int.MinValue;
                int lastHiLoStart = int.MinValue;
                int lastHiLoEnd = int.MinValue;
                int lastDropStart = int.MinValue;
                int lastDropEnd = int.MinValue;
                for (int i = 0; i < count; i++)
                {
                    sg_틃 point = points[i];
                    // Points whose 뺽() is false add nothing and also leave lastX and the last
                    // spans unchanged, so the next valid point is compared with the previous valid
                    // one.
                    if (point.뺽())
                    {
                        double category = point.뺆();
                        double firstValue = point.비();
                        double secondValue = point.빚();
                        int x = categoryAxis.빏(category);
                        int start = valueAxis.빏(secondValue);
                        int end = valueAxis.빏(firstValue);
                        // Orders the two value pixels so start <= end whichever value is larger;
                        // for example, pixels 300 and 120 become start 120 and end 300.
                        if (start > end)
                        {
                            int swap = start;
                            start = end;
                            end = swap;
                        }
                        if (hasHiLoLines)
                        {
                            // A segment is skipped when it repeats the previous point's x and span
                            // exactly, which avoids stacking identical segments at one category.
                            // The last span is stored even when nothing is added.
                            if (lastX != x || lastHiLoStart != start || lastHiLoEnd != end)
                            {
                                hiLoLines.븹(x, start, x, end);
                            }
                            lastHiLoStart = start;
                            lastHiLoEnd = end;
                        }
                        if (hasDropLines)
                        {
                            // Widens the already ordered span so it includes the axis position.
                            // For example, with start 120, end 300 and the axis at 350, end
                            // becomes 350, giving a segment from 120 to 350. The hi-lo check above
                            // has already used the unwidened span.
                            if (axisPosition < start)
                            {
                                start = axisPosition;
                            }
                            if (axisPosition > end)
                            {
                                end = axisPosition;
                            }
                            if (lastX != x || lastDropStart != start || lastDropEnd != end)
                            {
                                dropLines.븹(x, start, x, end);
                            }
                            lastDropStart = start;
                            lastDropEnd = end;
                        }
                        // Updated only after both overlays have compared against the previous x,
                        // so they share one lastX.
                        lastX = x;
                    }
                }
            }
            // Up and down bars are created together and also cleared together, so 빏() can require
            // both to be non-null.
            if (hasUpDownBars)
            {
                if (upBars == null)
                {
                    upBars = new sg_촭.aae(this);
                    downBars = new sg_촭.aae(this);
                }
                sg_쯣 categoryAxis = context.븹(SpreadsheetGear.Charts.AxisType.Category);
                sg_쯣 valueAxis = context.븹(SpreadsheetGear.Charts.AxisType.Value);
                // Bars use the options' 빰 collection rather than the 빻 collection used for the
                // line overlays.
                sg_틃.agc points = options.빰();
                int count = categoryAxis.빚(points.비());
                upBars.븹(count);
                downBars.븹(count);
                // Turns the percent GapWidth into a divisor; for example, GapWidth 150 gives 150 *
                // 0.01 + 1.0 = 2.5.
                double gapFactor = 뺆().GapWidth * 0.01 + 1.0;
                for (int i = 0; i < count; i++)
                {
                    sg_틃 point = points[i];
                    if (point.뺽())
                    {
                        double category = point.뺆();
                        double openValue = point.빚();
                        double closeValue = point.비();
                        // Bar width is the category axis's 빚 value for this category divided by
                        // the gap factor and truncated. For example, 100 / 2.5 = 40, so with a
                        // centre x of 500 the bar spans from left 480 for 40 pixels.
                        int width = (int)(categoryAxis.빚(category) / gapFactor);
                        int left = categoryAxis.빏(category) - width / 2;
                        int openY = valueAxis.빏(openValue);
                        int closeY = valueAxis.빏(closeValue);
                        int top = System.Math.Min(openY, closeY);
                        int height = sg_쇠.븹(closeY - openY);
                        // Compares the data values rather than the pixels: a point whose 빚 value
                        // is above its 비 value goes to downBars, and equal values go to upBars.
                        if (openValue > closeValue)
                        {
                            downBars.븹(left, top, width, height);
                        }
                        else
                        {
                            upBars.븹(left, top, width, height);
                        }
                    }
                }
            }
            else
            {
                // Clearing both fields makes 빏() false, so 졾 skips the bars after the option is
                // turned off.
                upBars = null;
                downBars = null;
            }
        }

        /// <summary>
        /// Draws the stage chosen by the context's current pass, which aaf sets before calling 졾.
        /// Nothing is drawn unless context.뻴() equals sg_첈.비.
        /// </summary>
        internal override void 졾(sg_촁 context)
        {
            sg_찻 pass = context.뿼();
            if (context.뻴() != sg_첈.비)
            {
                return;
            }
            sg_짞 graphics = context.뿛();
            bool hasSeries = seriesRenderer.빰();
            switch (pass)
            {
                case sg_찻.비:
                case sg_찻.빏:
                    {
                        // Drop lines, hi-lo lines and up/down bars are only drawn on pass 비, even
                        // for groups whose series belong to pass 빏.
                        bool isLinePass = pass == sg_찻.비;
                        // Compares the series pass with the current pass. For example, a Line
                        // group draws its series on pass 비 only, and a Bar group on pass 빏 only.
                        bool drawSeries = hasSeries && SeriesPass() == pass;
                        bool drawDropLines = isLinePass && 빥();
                        bool drawHiLoLines = isLinePass && this.빚();
                        bool drawUpDownBars = isLinePass && this.빏();
                        // Operator precedence makes this 좟() && (any of the four flags), because |
                        // binds tighter than &&.
                        bool clip = 좟() && drawSeries | drawDropLines | drawHiLoLines | drawUpDownBars;
                        if (clip)
                        {
                            context.빏(0, 0);
                        }
                        if (drawSeries)
                        {
                            // The series is drawn in two stages, 빚 before the overlays and 빥 after
                            // them. The drop lines, hi-lo lines and bars therefore fall between
                            // the two stages.
                            bool saveState = 좔();
                            if (saveState)
                            {
                                graphics.비();
                            }
                            seriesRenderer.븹(context, sg_체.빚);
                            if (saveState)
                            {
                                graphics.븹();
                            }
                        }
                        if (drawDropLines)
                        {
                            sg_쩗 pen = context.븹(뺆().DropLines.Format);
                            dropLines.븹(graphics, pen);
                        }
                        if (drawHiLoLines)
                        {
                            sg_쩗 pen = context.븹(뺆().HiLoLines.Format);
                            hiLoLines.븹(graphics, pen);
                        }
                        if (drawUpDownBars)
                        {
                            // The final argument tells aae.븹 which bar set is being drawn: false
                            // for up bars and true for down bars.
                            upBars.븹(context, 뺆().UpBars.Format, false);
                            downBars.븹(context, 뺆().DownBars.Format, true);
                        }
                        if (drawSeries)
                        {
                            bool saveState = 좔();
                            if (saveState)
                            {
                                graphics.비();
                            }
                            seriesRenderer.븹(context, sg_체.빥);
                            if (saveState)
                            {
                                graphics.븹();
                            }
                        }
                        // Closes the context.빏(0, 0) call made above; both calls depend on the
                        // same clip value, so they stay paired.
                        if (clip)
                        {
                            context.빻();
                        }
                        break;
                    }
                case sg_찻.빚:
                case sg_찻.빥:
                    {
                        // Maps pass 빥 to groups whose series pass is 빏, and pass 빚 to those whose
                        // series pass is 비. Each stage is then drawn only if the series renderer's
                        // 빚() or 빏() is true.
                        bool matchesPass = hasSeries && (pass == sg_찻.빥 ? SeriesPass() == sg_찻.빏 : SeriesPass() == sg_찻.비);
                        bool drawFirst = matchesPass && seriesRenderer.빚();
                        bool drawSecond = matchesPass && seriesRenderer.빏();
                        if (drawFirst)
                        {
                            // The two stages pass context.뽗() in opposite argument positions of
                            // context.빏; each is closed by its own context.빻().
                            context.빏(0, context.뽗());
                            seriesRenderer.븹(context, sg_체.비);
                            context.빻();
                        }
                        if (drawSecond)
                        {
                            context.빏(context.뽗(), 0);
                            seriesRenderer.븹(context, sg_체.빏);
                            context.빻();
                        }
                        break;
                    }
                // Stage 빰 is wrapped in both the graphics and the context pairs, and stage 빻 is
                // then drawn after both have been closed.
                case sg_찻.빰:
                    if (hasSeries && seriesRenderer.비())
                    {
                        graphics.비();
                        context.빏(0, 0);
                        seriesRenderer.븹(context, sg_체.빰);
                        context.빻();
                        graphics.븹();
                        seriesRenderer.븹(context, sg_체.빻);
                    }
                    break;
                case sg_찻.븹:
                    if (hasSeries)
                    {
                        seriesRenderer.븹(context, sg_체.븹);
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks the pass in which this group's series is drawn from the stored group type;
        /// unlisted types fall back to 빏.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private sg_찻 SeriesPass()
        {
            switch (groupType)
            {
                case RENNOTIA.Charts.ChartGroupType.Area:
                case RENNOTIA.Charts.ChartGroupType.Bar:
                case RENNOTIA.Charts.ChartGroupType.BopPop:
                case RENNOTIA.Charts.ChartGroupType.Pie:
                    return sg_찻.빏;
                case RENNOTIA.Charts.ChartGroupType.Line:
                case RENNOTIA.Charts.ChartGroupType.Scatter:
                    return sg_찻.비;
                // Radar groups depend on the chart group's 뾎() flag, which also selects the series
                // class in aaa.좉.
                case RENNOTIA.Charts.ChartGroupType.Radar:
                    if (뺆().뾎())
                    {
                        return sg_찻.빏;
                    }
                    return sg_찻.비;
                default:
                    return sg_찻.빏;
            }
        }

        internal class zx : sg_촭.zw
        {
            internal zx(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aag.븹(seriesRenderer);
            }
        }

        /// <summary>
        /// Used by aaf for both Bar and Column chart types; it turns off the graphics wrapping
        /// around series stages.
        /// </summary>
        internal class 비 : sg_촭.zw
        {
            internal 비(sg_촭.aaf groups)
                : base(groups)
            {
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 좔()
            {
                return false;
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aag.비(seriesRenderer);
            }
        }

        internal class 빏 : sg_촭.zw
        {
            internal 빏(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aag.빏(seriesRenderer);
            }

            /// <summary>
            /// Replaces all drawing with a message, choosing its wording from the chart group's 뿅()
            /// flag.
            /// </summary>
            internal override void 졾(sg_촁 context)
            {
                븹(context, 뺆().뿅() ? "Bar of Pie Chart Rendering Not Supported" : "Pie of Pie Chart Rendering Not Supported");
            }
        }

        internal class 빚 : sg_촭.zw
        {
            internal 빚(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aag.빚(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                븹(context, "Doughnut Chart Rendering Not Supported");
            }
        }

        internal class zy : sg_촭.zw
        {
            internal zy(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aag.빥(seriesRenderer);
            }
        }

        /// <summary>
        /// Created by aaf for Pie groups whose 뿐() is false. It skips the context pairing in the
        /// line pass and answers true to 좪.
        /// </summary>
        internal class zz : sg_촭.zw
        {
            internal zz(sg_촭.aaf groups)
                : base(groups)
            {
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 좟()
            {
                return false;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 좪()
            {
                return true;
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aag.빰(seriesRenderer);
            }
        }

        /// <summary>
        /// Created by aaf for Radar groups; it answers true to 좪 and picks its series class from
        /// 뾎().
        /// </summary>
        internal class aaa : sg_촭.zw
        {
            internal aaa(sg_촭.aaf groups)
                : base(groups)
            {
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal override bool 좪()
            {
                return true;
            }

            internal override sg_촸 좉()
            {
                if (뺆().뾎())
                {
                    return new sg_촸.aag.aah.aai(seriesRenderer);
                }
                return new sg_촸.aag.aah.비(seriesRenderer);
            }
        }
    }

    /// <summary>
    /// Base for the 3D group kinds: its 졳 does nothing, so no overlay geometry is built, and each
    /// subclass's 졾 only paints a message.
    /// </summary>
    internal abstract class aab : sg_촭
    {
        internal aab(sg_촭.aaf groups)
            : base(groups)
        {
        }

        internal override void 졳(sg_촁 context)
        {
        }

        internal override void 졾(sg_촁 context)
        {
        }

        internal class 븹 : sg_촭.aab
        {
            internal 븹(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aaj.븹(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                this.븹(context, "3D Area Chart Rendering Not Supported");
            }
        }

        internal class 비 : sg_촭.aab
        {
            internal 비(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aaj.비(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                this.븹(context, "3D Bar Chart Rendering Not Supported");
            }
        }

        internal class 빏 : sg_촭.aab
        {
            internal 빏(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aaj.빏(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                this.븹(context, "3D Column Chart Rendering Not Supported");
            }
        }

        internal class 빚 : sg_촭.aab
        {
            internal 빚(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aaj.빚(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                this.븹(context, "3D Line Chart Rendering Not Supported");
            }
        }

        internal class aac : sg_촭.aab
        {
            internal aac(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aaj.빥(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                this.븹(context, "3D Pie Chart Rendering Not Supported");
            }
        }

        internal class aad : sg_촭.aab
        {
            internal aad(sg_촭.aaf groups)
                : base(groups)
            {
            }

            internal override sg_촸 좉()
            {
                return new sg_촸.aaj.빰(seriesRenderer);
            }

            internal override void 졾(sg_촁 context)
            {
                this.븹(context, "3D Surface Chart Rendering Not Supported");
            }
        }
    }
    /// <summary>
    /// Owns the ordered list of group objects for one chart and forwards each step to every entry
    /// in list order.
    /// </summary>
    internal class aaf
    {
        private readonly sg_촗 chart;

        private readonly sg_쌉<sg_촭> chartGroups;

        internal aaf(sg_촗 chart)
        {
            this.chart = chart;
            chartGroups = new sg_쌉<sg_촭>();
        }

        internal sg_촭 this[int index] => chartGroups[index];

        [System.Runtime.CompilerServices.SpecialName]
        internal int 빚() => chartGroups.빰();

        [System.Runtime.CompilerServices.SpecialName]
        internal sg_촗 빏() => chart;

        /// <summary>
        /// True as soon as any group answers true to 좪; only the zz and aaa subclasses do so, and
        /// every other group uses the base false.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 비()
        {
            for (int count = chartGroups.빰(), i = 0; i < count; i++)
            {
                if (chartGroups[i].좪())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the list from scratch, one group object per entry, keeping the source order.
        /// </summary>
        internal void 븹(SpreadsheetGear.Charts.IChartGroups groups)
        {
            chartGroups.빚();
            for (int count = groups.Count, i = 0; i < count; i++)
            {
                // Each element must be an sg_쿌 instance; any other element type makes the cast
                // throw InvalidCastException.
                sg_쿌 group = (sg_쿌)(object)groups[i];
                RENNOTIA.Charts.ChartGroupType groupType = group.쀳();
                RENNOTIA.Charts.ChartTypeInternal chartType = group.쀝();
                sg_촭 renderer;
                switch (chartType)
                {
                    case RENNOTIA.Charts.ChartTypeInternal.Area:
                        renderer = new sg_촭.zw.zx(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Area3D:
                        renderer = new sg_촭.aab.븹(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Bar:
                    case RENNOTIA.Charts.ChartTypeInternal.Column:
                        renderer = new sg_촭.zw.비(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Bar3D:
                        renderer = new sg_촭.aab.비(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Column3D:
                        renderer = new sg_촭.aab.빏(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Doughnut:
                        renderer = new sg_촭.zw.빚(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Line:
                    case RENNOTIA.Charts.ChartTypeInternal.Scatter:
                        renderer = new sg_촭.zw.zy(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Line3D:
                        renderer = new sg_촭.aab.빚(this);
                        break;
                    // Pie groups whose 뿐() is true get the 빏 class, which only paints a message;
                    // the others get the drawable zz class.
                    case RENNOTIA.Charts.ChartTypeInternal.Pie:
                        if (group.뿐())
                        {
                            renderer = new sg_촭.zw.빏(this);
                        }
                        else
                        {
                            renderer = new sg_촭.zw.zz(this);
                        }
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Pie3D:
                        renderer = new sg_촭.aab.aac(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Radar:
                        renderer = new sg_촭.zw.aaa(this);
                        break;
                    case RENNOTIA.Charts.ChartTypeInternal.Surface:
                        renderer = new sg_촭.aab.aad(this);
                        break;
                    // Chart types without a case are rendered like Line and Scatter.
                    default:
                        renderer = new sg_촭.zw.zy(this);
                        break;
                }
                // Stores the group, group type and chart type on the new object before it is
                // added. 뺆(), 빻() and SeriesPass all read these values.
                renderer.븹(group, groupType, chartType);
                chartGroups.빚(renderer);
            }
        }

        internal void 븹()
        {
            for (int count = chartGroups.빰(), i = 0; i < count; i++)
            {
                chartGroups[i].븹().븹();
            }
        }

        /// <summary>
        /// Runs each group's layout step (졳) in list order; this must come before the per-pass
        /// drawing below.
        /// </summary>
        internal void 븹(sg_촁 context)
        {
            for (int count = chartGroups.빰(), i = 0; i < count; i++)
            {
                chartGroups[i].졳(context);
            }
        }

        /// <summary>
        /// Sets the pass on the shared context first, because each group's 졾 reads it back through
        /// context.뿼().
        /// </summary>
        internal void 븹(sg_촁 context, sg_찻 pass)
        {
            context.븹(pass);
            for (int count = chartGroups.빰(), i = 0; i < count; i++)
            {
                chartGroups[i].졾(context);
            }
        }
    }

    /// <summary>
    /// Collects rectangles for one bar set and draws each with the fill and line of a given format.
    /// </summary>
    internal class aae
    {
        private readonly sg_촭 owner;

        private readonly sg_쌉<sg_쪃> rectangles;

        internal aae(sg_촭 owner)
        {
            this.owner = owner;
            rectangles = new sg_쌉<sg_쪃>();
        }
        internal void 븹()
        {
            rectangles.빚();
        }

        /// <summary>
        /// Clears existing rectangles before calling 비(capacity), so repeated layouts do not
        /// accumulate bars.
        /// </summary>
        internal void 븹(int capacity)
        {
            븹();
            rectangles.비(capacity);
        }

        internal void 븹(sg_촁 context, SpreadsheetGear.Charts.IChartFormat format, bool isDownBar)
        {
            SpreadsheetGear.Shapes.IFillFormat fill = format.Fill;
            SpreadsheetGear.Shapes.ILineFormat line = format.Line;
            sg_짞 graphics = context.뿛();
            for (int count = rectangles.빰(), i = 0; i < count; i++)
            {
                sg_쪃 rectangle = rectangles[i];
                // The brush is built for each rectangle, from that rectangle and the down-bar
                // flag, and the pen is rebuilt on every iteration too.
                sg_졾 brush = context.븹(fill, rectangle, isDownBar);
                sg_쩗 pen = context.븹(line);
                graphics.Rectangle(brush, pen, rectangle);
            }
        }

        internal void 븹(int left, int top, int width, int height)
        {
            rectangles.빚(new sg_쪃(left, top, width, height));
        }
    }

    /// <summary>
    /// The owning list, used by 비() to reach the chart that the list was created for.
    /// </summary>
    private readonly sg_촭.aaf groups;

    private readonly sg_촸.aak seriesRenderer;

    private sg_쿌 chartGroup;

    private RENNOTIA.Charts.ChartGroupType groupType;

    private RENNOTIA.Charts.ChartTypeInternal chartType;

    /// <summary>
    /// Null means the overlay is turned off; 졳 assigns these fields and 졾 tests them through 빥, 빚
    /// and 빏.
    /// </summary>
    private sg_쪯.yc hiLoLines;

    private sg_쪯.yc dropLines;

    private sg_촭.aae upBars;

    private sg_촭.aae downBars;

    internal abstract sg_촸 좉();

    internal abstract void 졳(sg_촁 context);

    internal abstract void 졾(sg_촁 context);

    /// <summary>
    /// The series renderer is created with a reference to this object. chartGroup stays null until
    /// 븹(group, groupType, chartType) is called, so 뺆() must not be used before that.
    /// </summary>
    internal sg_촭(sg_촭.aaf groups)
    {
        this.groups = groups;
        seriesRenderer = new sg_촸.aak(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_쿌 뺆()
    {
        return chartGroup;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RENNOTIA.Charts.ChartTypeInternal 빻()
    {
        return chartType;
    }

    /// <summary>
    /// Returns the chart group's option object, obtained by calling its 뺆 with true; 졳 reads the
    /// overlay switches and point collections from it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_퉫.aex 빰()
    {
        return 뺆().뺆(true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool 빥()
    {
        return dropLines != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool 빚()
    {
        return hiLoLines != null;
    }

    /// <summary>
    /// Requires both bar sets, matching the way 졳 creates and clears them together.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool 빏()
    {
        return upBars != null && downBars != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_촗 비()
    {
        return groups.빏();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_촸.aak 븹()
    {
        return seriesRenderer;
    }

    /// <summary>
    /// False by default; aaf.비() reports true when any group overrides this to true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual bool 좪()
    {
        return false;
    }

    internal void 븹(sg_쿌 group, RENNOTIA.Charts.ChartGroupType groupType, RENNOTIA.Charts.ChartTypeInternal chartType)
    {
        chartGroup = group;
        this.groupType = groupType;
        this.chartType = chartType;
    }

    /// <summary>
    /// Paints a fixed message in 10-point Calibri, using the WindowText system color, inside the
    /// bounds given by the chart's 비().
    /// </summary>
    protected void 븹(sg_촁 context, string message)
    {
        // Paints only when the context mode equals sg_첈.비 and the pass value is zero, so the
        // message is drawn once rather than on every pass.
        if (context.뻴() == sg_첈.비 && (int)context.뿼() == 0)
        {
            sg_짞 graphics = context.뿛();
            sg_켑 target = context.뺲();
            sg_쪃 bounds = 비().비();
            sg_컥.yi textBox = new sg_컥.yi();
            textBox.븹("Calibri", 10.0, sg_죀.븹, SpreadsheetGear.SystemColors.WindowText);
            ((sg_쬒)textBox).븹(message);
            ((sg_쪤)textBox).븹(bounds);
            // Both text box methods receive the same graphics and target; 븹 is called before 비.
            textBox.븹(graphics, target);
            textBox.비(graphics, target);
        }
    }
}
