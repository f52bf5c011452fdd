/*
 * Lays out the value axis of a radar chart as spokes. The base class computes ticks, gridline
 * points and value labels along one unrotated vertical band from the top of the axis box down to
 * its centre. In PlaceTicksAndLabels, CreateSpokeTransform rotates that band once per category.
 * Each spoke's line, ticks and gridline points go into one AxisTickLayout in spokeTicks, and one
 * category label is placed past the spoke's outer end. Gridline points are linked between
 * neighbouring spokes. The scratch point buffers are shared by all transform steps. Value labels
 * are drawn only when at least one spoke exists.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal class RadarAxisLayout : AxisLayout
    {
        internal class RadarLabel : DataLabelDrawObject
        {
            internal class RadarLabelCollection
            {
                private readonly RadarAxisLayout owner;
                private readonly FastList<RadarLabel> labels;
                /// <summary>
                /// Largest radar label width and height, and the gap between spoke tip and label;
                /// Clear resets all three to 0.
                /// </summary>
                private int maxWidth;
                private int maxHeight;
                private int margin;

                internal RadarLabelCollection(RadarAxisLayout axisLayout)
                {
                    owner = axisLayout;
                    labels = new FastList<RadarLabel>();
                }

                internal int GetCount()
                {
                    return labels.GetCount();
                }

                internal RadarLabel GetItem(int index)
                {
                    return labels.GetItem(index);
                }

                internal int GetMargin()
                {
                    return margin;
                }

                internal int GetMaxHeight()
                {
                    return maxHeight;
                }

                internal int GetMaxWidth()
                {
                    return maxWidth;
                }

                /// <summary>
                /// Labels are appended in spoke order, so label i belongs to spoke i.
                /// </summary>
                internal RadarLabel Add()
                {
                    RadarLabel item = new RadarLabel(this);
                    labels.Add(item);
                    return item;
                }

                internal void Clear()
                {
                    labels.RemoveAll();
                    margin = 0;
                    maxHeight = 0;
                    maxWidth = 0;
                }

                internal void SetMetrics(int labelMargin, int labelWidth, int labelHeight)
                {
                    margin = labelMargin;
                    maxWidth = labelWidth;
                    maxHeight = labelHeight;
                }

                internal void Draw(ChartRenderState renderState)
                {
                    int count = labels.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        labels.GetItem(i).Paint(renderState);
                    }
                }

                /// <summary>
                /// Clears the labels and reserves room for capacity entries before they are re-added.
                /// </summary>
                internal void Reset(int capacity)
                {
                    Clear();
                    labels.EnsureCapacity(capacity);
                }
            }

            private readonly RadarLabelCollection owner;

            internal RadarLabel(RadarLabelCollection collection)
            {
                owner = collection;
            }

            internal override UIElementKind GetElementKind()
            {
                return UIElementKind.LegendAndAxisLabels;
            }

            internal override void Paint(ChartRenderState renderState)
            {
                if (renderState.Phase != RenderPhase.Rendering)
                {
                    return;
                }
                RenderContext renderer = renderState.Renderer;
                ScanContext style = renderState.Target;
                base.Draw(renderer, style);
            }

            protected override ChartElementKind SelectionKind
            {
                get
                {
                    return ChartElementKind.RadarAxisLabels;
                }
            }
        }

        private readonly AxisTickLayout.AxisTickLayoutCollection spokeTicks;

        private readonly RadarLabel.RadarLabelCollection radarLabels;

        /// <summary>
        /// Scratch buffers for transforming one point or one segment; every spoke step overwrites
        /// them.
        /// </summary>
        private readonly FloatPoint[] pointBuffer;

        private readonly FloatPoint[] segmentBuffer;

        /// <summary>
        /// Metrics and source for the category labels around the chart. Both are null when the
        /// chart group has no radar axis labels, and HasRadarLabels tests the source.
        /// </summary>
        private AxisLabelMetrics radarLabelMetrics;

        private AxisLabelSource radarLabelSource;

        /// <summary>
        /// Angle between spokes in degrees; 0 when there are no spokes.
        /// </summary>
        private float angleStep;

        private int spokeCount;

        internal RadarAxisLayout(AxisSet axisSet)
            : base(axisSet)
        {
            spokeTicks = new AxisTickLayout.AxisTickLayoutCollection();
            radarLabels = new RadarLabel.RadarLabelCollection(this);
            pointBuffer = new FloatPoint[1];
            segmentBuffer = new FloatPoint[2];
        }

        internal int GetSpokeCount()
        {
            return spokeCount;
        }

        internal RadarLabel.RadarLabelCollection GetRadarLabels()
        {
            return radarLabels;
        }

        internal AxisTickLayout.AxisTickLayoutCollection GetSpokeTicks()
        {
            return spokeTicks;
        }

        /// <summary>
        /// Gives the end points of a short segment starting at value value on spoke spoke. The segment
        /// is 0.2 of the scale long and points outward, or inward when the axis is reversed. It is
        /// rotated like the spoke.
        /// </summary>
        internal void GetSpokeSegment(RenderContext context, int spoke, double value, out int x1, out int y1, out int x2, out int y2)
        {
            double fraction = GetActiveScale().ValueToPointFraction(value);
            // Example: fraction 0.5 gives an end fraction of 0.7, or 0.3 on a reversed axis. Both
            // points start on the unrotated tick band and are then rotated with the spoke's
            // transform.
            double endFraction = (GetIsReversed() ? (fraction - 0.2) : (fraction + 0.2));
            int left = GetTickLeft();
            SetEndX(left);
            SetStartX(left);
            SetStartY(ToPixel(fraction));
            SetEndY(ToPixel(endFraction));
            CreateSpokeTransform(context, spoke).TransformPoints(GetSegmentBuffer());
            x1 = GetStartX();
            y1 = GetStartY();
            x2 = GetEndX();
            y2 = GetEndY();
        }

        /// <summary>
        /// Radar labels always sit left of the unrotated value line, offset offset, with thickness
        /// thickness.
        /// </summary>
        protected override IntRect GetLabelLineBounds(int offset, int thickness)
        {
            // Example: tick left 300, offset 0 and thickness 30 give a strip starting at x 270, 30
            // wide, spanning the band's height.
            int left = GetTickLeft() - (offset + thickness);
            int top = GetTickCount();
            int width = thickness;
            int height = GetTickHeight();
            return new IntRect(left, top, width, height);
        }

        protected override void OnLayoutPart(ChartRenderState renderState, ChartPart part)
        {
            base.OnLayoutPart(renderState, part);
            // Only the Value0 and Value1 parts reserve label space, and only when IsLabelPart
            // accepts the part.
            if (part != ChartPart.Value0 && part != ChartPart.Value1)
            {
                return;
            }
            if (!IsLabelPart(part))
            {
                return;
            }
            if (HasTickLabels())
            {
                AxisLabelItem.AxisLabelLine line = labelLines.GetItem(0);
                // The band runs upward, so the last label sits at the top and the first at the
                // centre end; reversed axes swap them. SplitExtent then gives the part of the top
                // label before its anchor to the top margin and the part of the other end label
                // after its anchor to the bottom margin.
                int startSize = line.GetLastHeight();
                int endSize = line.GetFirstHeight();
                if (GetIsReversed())
                {
                    int temp = startSize;
                    startSize = endSize;
                    endSize = temp;
                }
                GetLabelMetrics().SplitExtent(startSize, out var before, out var after);
                renderState.EnsureTopMargin(before);
                GetLabelMetrics().SplitExtent(endSize, out before, out after);
                renderState.EnsureBottomMargin(after);
            }
            if (HasRadarLabels())
            {
                // Radar labels can point in any direction, so their largest size plus the margin
                // is reserved on all four sides.
                int margin = radarLabels.GetMargin();
                int maxWidth = radarLabels.GetMaxWidth();
                int maxHeight = radarLabels.GetMaxHeight();
                renderState.EnsureLeftMargin(maxWidth + margin);
                renderState.EnsureRightMargin(maxWidth + margin);
                renderState.EnsureTopMargin(maxHeight + margin);
                renderState.EnsureBottomMargin(maxHeight + margin);
            }
        }

        protected override void GetGridlineSegment(double fraction, out int left, out int top, out int right, out int bottom)
        {
            // Gridlines start as zero-length points on the unrotated band; LayoutGridlines rotates
            // them and links them across spokes.
            GetTickAnchor(fraction, out var x, out var y);
            left = (right = x);
            top = (bottom = y);
        }

        protected override void GetLabelAnchor(double fraction, out int x, out int y)
        {
            GetTickAnchor(fraction, out x, out y);
        }

        protected override void GetTickAnchor(double fraction, out int x, out int y)
        {
            // Ticks and labels are anchored on the vertical band at the band's left x.
            x = GetTickLeft();
            y = ToPixel(fraction);
        }

        protected override void OnProcessStage(ChartRenderState renderState, AxisStyleOptions stage)
        {
            // The base stage work runs first, so the base ticks and label lines exist before the
            // spokes use them.
            base.OnProcessStage(renderState, stage);
            switch (stage)
            {
            case AxisStyleOptions.MeasureLabels:
            {
                ChartLayout.AxisGroup2 group = GetAxisGroup();
                // One spoke per category. Example: 8 categories give steps of 45 degrees.
                spokeCount = group.GetMaxCategoryIndex();
                if (spokeCount > 0)
                {
                    angleStep = (float)(360.0 / spokeCount);
                }
                else
                {
                    angleStep = 0f;
                }
                ChartGroup chartType = GetAxis().GetChartGroup();
                // Radar labels are measured as on a vertical, near-side axis, using the category
                // axis's label settings.
                if (chartType != null && chartType.HasRadarAxisLabels)
                {
                    ChartAxis labelAxis = chartType.GetCategoryAxis();
                    radarLabelMetrics = new AxisLabelMetrics();
                    radarLabelSource = new AxisLabelSource();
                    radarLabelSource.Load(labelAxis);
                    radarLabelMetrics.Measure(renderState, labelAxis, true, false);
                    return;
                }
                radarLabelMetrics = null;
                radarLabelSource = null;
                return;
            }
            case AxisStyleOptions.SetTickBand:
            {
                // The band has zero width at the horizontal centre of the axis box. It runs from
                // the box top down to the box's vertical centre, which is the spoke's length.
                int centerX = (GetAxisLeft() + GetAxisRight()) / 2;
                SetTickRight(centerX);
                SetTickLeft(centerX);
                SetTickBottom((GetAxisTop() + GetAxisBottom()) / 2);
                SetTickTop(GetAxisTop());
                return;
            }
            case AxisStyleOptions.FitLogLabels:
            {
                // Radar labels are built only in the FitLogLabels stage, and only when
                // IsScaleStage accepts that stage for this axis.
                if (!IsScaleStage(stage))
                {
                    return;
                }
                if (HasRadarLabels())
                {
                    RenderContext renderer = renderState.Renderer;
                    ScanContext style = renderState.Target;
                    RenderDevice units = renderState.DataIsEmpty;
                    Workbook state = GetChartState().GetWorkbook();
                    SpreadsheetGear.IFont font = radarLabelMetrics.GetFont();
                    int rotation = radarLabelMetrics.GetRotation();
                    int maxWidth = 0;
                    int maxHeight = 0;
                    // One shared size limit applies to all labels, and Reset prepares one slot per
                    // spoke.
                    GetRadarLabelLayout(renderer, radarLabelMetrics, out var flags, out var width, out var height);
                    radarLabels.Reset(GetSpokeCount());
                    for (int i = 0; i < GetSpokeCount(); i++)
                    {
                        RadarLabel label = radarLabels.Add();
                        // Level 0 label for category i.
                        radarLabelSource.GetLabel(0, i, out var value, out var format);
                        format.FormatValue(state, value, ref label.lineLayout, 11, true);
                        EscapedNameBuffer buffer = label.lineLayout.GetText();
                        string text = buffer.ToString();
                        label.Init(renderer, style, font, text, rotation, width, height, flags);
                        if (label.lineLayout.HasColor())
                        {
                            label.SetFillColor(label.lineLayout.GetColor());
                        }
                        int labelWidth = label.GetWidth();
                        int labelHeight = label.GetHeight();
                        maxWidth = System.Math.Max(labelWidth, maxWidth);
                        maxHeight = System.Math.Max(labelHeight, maxHeight);
                    }
                    // The gap between spoke tip and label is 3.5 percent of the band height, so
                    // 200 pixels give 7.
                    int margin = (int)(GetTickHeight() * 0.035);
                    radarLabels.SetMetrics(margin, maxWidth, maxHeight);
                }
                else
                {
                    radarLabels.Clear();
                }
                return;
            }
            case AxisStyleOptions.PlaceTicksAndLabels:
                break;
            default:
                return;
            }
            // Only PlaceTicksAndLabels reaches this point. Each spoke is rotated from the base
            // layout's band, ticks and gridlines.
            RenderContext context = renderState.Renderer;
            spokeTicks.Reset(GetSpokeCount());
            for (int i = 0; i < GetSpokeCount(); i++)
            {
                GraphicsTransform transform = CreateSpokeTransform(context, i);
                // Add must come before the layout calls, because they write to the last item in
                // spokeTicks.
                spokeTicks.Add();
                LayoutSpoke(transform);
                LayoutTicks(transform, true);
                LayoutTicks(transform, false);
                // Gridlines run after the ticks. Each spoke links its points to the previous
                // spoke's, and the last spoke closes the ring to the first.
                LayoutGridlines(transform, true);
                LayoutGridlines(transform, false);
            }
            if (HasRadarLabels())
            {
                // The measured font is released once the spokes are laid out.
                radarLabelMetrics.Reset();
            }
        }

        protected override void OnDraw(ChartRenderState renderState, LegendStyleOptions layer)
        {
            switch (layer)
            {
            case LegendStyleOptions.AxisLine:
                if (IsVisible())
                {
                    RenderContext renderer = renderState.Renderer;
                    RenderPen format = renderState.CreatePen(axis.Format);
                    // Spoke drawing is grouped between BeginGroup and EndGroup.
                    renderer.BeginGroup();
                    spokeTicks.DrawAxisLines(renderer, format);
                    renderer.EndGroup();
                }
                break;
            case LegendStyleOptions.Gridlines:
                if (HasMinorGridlines())
                {
                    RenderContext renderer = renderState.Renderer;
                    RenderPen minorFormat = renderState.CreatePen(axis.MinorGridlines.Format);
                    renderer.BeginGroup();
                    spokeTicks.DrawMinorGridlines(renderer, minorFormat);
                    renderer.EndGroup();
                }
                if (HasMajorGridlines())
                {
                    RenderContext renderer = renderState.Renderer;
                    RenderPen majorFormat = renderState.CreatePen(axis.MajorGridlines.Format);
                    renderer.BeginGroup();
                    spokeTicks.DrawMajorGridlines(renderer, majorFormat);
                    renderer.EndGroup();
                }
                break;
            case LegendStyleOptions.Labels:
                // Value labels are drawn only when at least one spoke exists; radar labels are
                // drawn whenever any exist.
                if (HasSpokes())
                {
                    base.OnDraw(renderState, layer);
                }
                radarLabels.Draw(renderState);
                break;
            }
        }

        private bool HasSpokes()
        {
            return GetSpokeCount() > 0;
        }

        private bool HasRadarLabels()
        {
            return radarLabelSource != null;
        }

        private FloatPoint[] GetPointBuffer()
        {
            return pointBuffer;
        }

        private FloatPoint[] GetSegmentBuffer()
        {
            return segmentBuffer;
        }

        private int GetPointX()
        {
            // Rounding to two decimals before truncation turns a transformed 12.999 into 13, while
            // 12.7 still truncates to 12.
            return (int)System.Math.Round(GetPointBuffer()[0].X, 2);
        }

        private void SetPointX(int x)
        {
            GetPointBuffer()[0].X = x;
        }

        private int GetStartX()
        {
            return (int)System.Math.Round(GetSegmentBuffer()[0].X, 2);
        }

        private void SetStartX(int x)
        {
            GetSegmentBuffer()[0].X = x;
        }

        private int GetEndX()
        {
            return (int)System.Math.Round(GetSegmentBuffer()[1].X, 2);
        }

        private void SetEndX(int x)
        {
            GetSegmentBuffer()[1].X = x;
        }

        private int GetPointY()
        {
            return (int)System.Math.Round(GetPointBuffer()[0].Y, 2);
        }

        private void SetPointY(int y)
        {
            GetPointBuffer()[0].Y = y;
        }

        private int GetStartY()
        {
            return (int)System.Math.Round(GetSegmentBuffer()[0].Y, 2);
        }

        private void SetStartY(int y)
        {
            GetSegmentBuffer()[0].Y = y;
        }

        private int GetEndY()
        {
            return (int)System.Math.Round(GetSegmentBuffer()[1].Y, 2);
        }

        private void SetEndY(int y)
        {
            GetSegmentBuffer()[1].Y = y;
        }

        private void GetRadarLabelLayout(RenderContext context, AxisLabelMetrics metrics, out TextFormatFlags flags, out float width, out float height)
        {
            flags = TextFormatFlags.AutoSize | TextFormatFlags.셳;
            // Example: 8 spokes and an axis height of 400 give a height limit of 400 / (8 / 2 + 1)
            // = 80. The width limit is a quarter of the axis width.
            width = GetAxisWidth() / 4;
            height = GetAxisHeight() / (GetSpokeCount() / 2 + 1);
            // Like GetLabelLayout but without a classic-chart check: upright rotated labels and
            // level labels always wrap, and stacked labels only auto-size.
            if (metrics.IsRotated())
            {
                int rotation = metrics.GetRotation();
                if (metrics.IsSlanted())
                {
                    width = ChartUtil.ToFloat(ChartUtil.GetRotatedDiagonal((double)rotation, (double)width, (double)height));
                    width = width - metrics.GetSlantIndent();
                    height = 0f;
                }
                else
                {
                    flags |= TextFormatFlags.WordWrap;
                    ChartUtil.FitRotatedSize((double)rotation, ref width, ref height);
                }
            }
            else if (metrics.IsStacked())
            {
                flags = TextFormatFlags.AutoSize;
            }
            else
            {
                flags |= TextFormatFlags.WordWrap;
            }
            width = System.Math.Max(width, 1f);
        }

        /// <summary>
        /// Rotation for spoke spoke about the centre of a box twice the band size, so the tick band's
        /// left/bottom point is its centre. The result is shifted by the plot origin.
        /// </summary>
        private GraphicsTransform CreateSpokeTransform(RenderContext context, int spoke)
        {
            // Example: with 45-degree steps, spoke 3 is rotated 135 degrees.
            float angle = spoke * angleStep;
            int left = GetAxisLeft();
            int top = GetAxisTop();
            // The box runs from the axis corner to twice the band's distance from it, so its
            // centre is the band's left and bottom point.
            FloatRect bounds = new FloatRect((float)left, (float)top, (float)((GetTickLeft() - left) * 2), (float)((GetTickBottom() - top) * 2));
            GraphicsTransform transform = context.GetCache((double)angle, bounds);
            transform.Translate(GetPlotLeft(), GetPlotTop());
            return transform;
        }

        private void LayoutSpoke(GraphicsTransform transform)
        {
            // The spoke being laid out is the last item added to spokeTicks.
            int index = spokeTicks.GetCount() - 1;
            AxisTickLayout spoke = spokeTicks.GetItem(index);
            // The band from top to bottom is rotated and stored as this spoke's axis line.
            SetStartX(GetTickLeft());
            SetStartY(GetTickCount());
            SetEndX(GetTickLeft());
            SetEndY(GetTickBottom());
            transform.TransformPoints(GetSegmentBuffer());
            int startX = GetStartX();
            int startY = GetStartY();
            int endX = GetEndX();
            int endY = GetEndY();
            spoke.SetLeft(startX);
            spoke.SetTop(startY);
            spoke.SetRight(endX);
            spoke.SetBottom(endY);
            if (!HasRadarLabels())
            {
                return;
            }
            SetStartX(GetTickLeft());
            // The label point is the band top pushed outward by the margin, then rotated with the
            // spoke.
            SetStartY(GetTickCount() - radarLabels.GetMargin());
            SetEndX(GetTickLeft());
            SetEndY(GetTickBottom());
            transform.TransformPoints(GetSegmentBuffer());
            startX = GetStartX();
            startY = GetStartY();
            endX = GetEndX();
            endY = GetEndY();
            LayoutElement label = radarLabels.GetItem(index);
            int width = label.GetWidth();
            int height = label.GetHeight();
            int x = startX - width / 2;
            int y = startY - height / 2;
            // The label goes outward from that point. It goes right of the point when the spoke
            // points right and left of it when the spoke points left. For exactly vertical spokes
            // it goes below or above, with the other direction centred. Example: a spoke pointing
            // right, start (400, 100), label height 20 gives x 400, y 90.
            if (startX > endX)
            {
                x = startX;
            }
            else if (endX > startX)
            {
                x = startX - width;
            }
            else if (startY > endY)
            {
                y = startY;
            }
            else
            {
                y = startY - height;
            }
            label.SetX(x);
            label.SetY(y);
        }

        private void LayoutGridlines(GraphicsTransform transform, bool isMajor)
        {
            IntBounds.BoundsList source = (isMajor ? GetTickLayout().GetMajorGridlines() : GetTickLayout().GetMinorGridlines());
            int count = source.Count;
            // Linking needs at least two gridline points and two spokes.
            if (count <= 1 || GetSpokeCount() <= 1)
            {
                return;
            }
            int segment = 0;
            int spokeIndex = spokeTicks.GetCount() - 1;
            // The point at the centre is skipped: index 0 normally, the last index when reversed.
            bool skipFirst = !GetIsReversed();
            int last = (GetIsReversed() ? (count - 2) : (count - 1));
            bool isLastSpoke = spokeIndex == GetSpokeCount() - 1;
            bool hasPrevious = spokeIndex > 0;
            AxisTickLayout current = spokeTicks.GetItem(spokeIndex);
            IntBounds.BoundsList target;
            IntBounds.BoundsList first = null;
            IntBounds.BoundsList previous = null;
            if (isMajor)
            {
                target = current.GetMajorGridlines();
                if (isLastSpoke)
                {
                    first = spokeTicks.GetItem(0).GetMajorGridlines();
                }
                if (hasPrevious)
                {
                    previous = spokeTicks.GetItem(spokeIndex - 1).GetMajorGridlines();
                }
            }
            else
            {
                target = current.GetMinorGridlines();
                if (isLastSpoke)
                {
                    first = spokeTicks.GetItem(0).GetMinorGridlines();
                }
                if (hasPrevious)
                {
                    previous = spokeTicks.GetItem(spokeIndex - 1).GetMinorGridlines();
                }
            }
            target.SetCapacity(count - 1);
            for (int i = (skipFirst ? 1 : 0); i <= last; i++)
            {
                // Each point is rotated and added as a zero-length segment. Its position is also
                // passed through SetSize to the previous spoke's segment of the same number. On
                // the last spoke, this segment receives the first spoke's point. This links
                // neighbouring spokes and closes the ring.
                IntBounds point = source[i];
                SetPointX(point.X);
                SetPointY(point.Y);
                transform.TransformPoints(GetPointBuffer());
                int x = GetPointX();
                int y = GetPointY();
                target.Add(x, y, x, y);
                if (previous != null)
                {
                    previous.SetSize(segment, x, y);
                }
                if (first != null)
                {
                    point = first[segment];
                    target.SetSize(segment, point.X, point.Y);
                }
                segment++;
            }
        }

        private void LayoutTicks(GraphicsTransform transform, bool isMajor)
        {
            IntBounds.BoundsList source = (isMajor ? GetTickLayout().GetMajorTicks() : GetTickLayout().GetMinorTicks());
            int count = source.Count;
            if (count <= 1)
            {
                return;
            }
            // Ticks use the same skip rule as gridlines; each tick's start and end points are
            // rotated with the spoke.
            int spokeIndex = spokeTicks.GetCount() - 1;
            bool skipFirst = !GetIsReversed();
            int last = (GetIsReversed() ? (count - 2) : (count - 1));
            AxisTickLayout current = spokeTicks.GetItem(spokeIndex);
            IntBounds.BoundsList target = (isMajor ? current.GetMajorTicks() : current.GetMinorTicks());
            target.SetCapacity(count - 1);
            for (int i = (skipFirst ? 1 : 0); i <= last; i++)
            {
                IntBounds tick = source[i];
                SetStartX(tick.X);
                SetStartY(tick.Y);
                SetEndX(tick.Width);
                SetEndY(tick.Height);
                transform.TransformPoints(GetSegmentBuffer());
                target.Add(GetStartX(), GetStartY(), GetEndX(), GetEndY());
            }
        }
    }
}
