/*
 * Geometry for an ordinary straight axis along one side of the plot. SetTickBand puts the tick
 * band on the box edge chosen by the crossing side. MoveTickBandToCross moves the band onto the
 * cross axis's crossing pixel. The anchors place ticks on the band and labels on the base chosen
 * by the tick label position. OnLayoutPart turns the measured label lines into plot margins: the
 * total line thickness on the label side, less any room already available between the crossing and
 * the box edge. It also reserves overhang at both ends, where end labels reach past half a
 * category.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal class StandardAxisLayout : AxisLayout
    {
        internal StandardAxisLayout(AxisSet axisSet)
            : base(axisSet)
        {
        }

        /// <summary>
        /// The label line strip runs along the full tick band. Across the band it sits offset away
        /// from the label base, outward on the near side and inward on the far side. Example:
        /// vertical, near side, base x 200, offset 10, thickness 30 gives left = 200 - 40 = 160,
        /// width 30.
        /// </summary>
        protected override IntRect GetLabelLineBounds(int offset, int thickness)
        {
            int left;
            int top;
            int width;
            int height;
            if (IsVertical())
            {
                left = GetLabelBaseX();
                if (LabelsOnFarSide())
                {
                    left += offset;
                }
                else
                {
                    left -= offset + thickness;
                }
                width = thickness;
                top = GetTickCount();
                height = GetTickHeight();
            }
            else
            {
                // Example: horizontal far side, base y 50, offset 0 and thickness 20 give top 30
                // and height 20.
                top = GetLabelBaseY();
                if (LabelsOnFarSide())
                {
                    top -= offset + thickness;
                }
                else
                {
                    top += offset;
                }
                height = thickness;
                left = GetTickLeft();
                width = GetTickWidth();
            }
            return new IntRect(left, top, width, height);
        }

        protected override void OnLayoutPart(ChartRenderState context, ChartPart part)
        {
            base.OnLayoutPart(context, part);
            if (part != ChartPart.Value0 && part != ChartPart.Value1)
            {
                return;
            }
            if (!HasTickLabels() || !IsLabelPart(part))
            {
                return;
            }
            AxisLabelItem.AxisLabelLine firstLine = labelLines.GetItem(0);
            // The margin on the label side is the total thickness of all label lines.
            int offset = labelLines.GetTotalThickness();
            int halfCategory = GetHalfCategoryOffset();
            bool nextToAxis = LabelsNextToAxis();
            int crossPosition = (nextToAxis ? GetCrossPosition() : 0);
            if (IsVertical())
            {
                if (LabelsOnFarSide())
                {
                    // With labels next to the axis, the room between the crossing and the box edge
                    // already holds labels. Example: thickness 80, box right 600 and crossing 550
                    // leave 30 for the right margin.
                    if (nextToAxis)
                    {
                        int axisRight = GetAxisRight();
                        offset -= System.Math.Max(0, axisRight - crossPosition);
                    }
                    context.EnsureRightMargin(offset);
                }
                else
                {
                    if (nextToAxis)
                    {
                        int axisLeft = GetAxisLeft();
                        offset -= System.Math.Max(0, crossPosition - axisLeft);
                    }
                    context.EnsureLeftMargin(offset);
                }
                // Vertical axes run upward, so the last label is at the top and the first at the
                // bottom; reversed axes swap them. Only the first line's end labels are checked.
                int startSize = firstLine.GetLastHeight();
                int endSize = firstLine.GetFirstHeight();
                if (GetIsReversed())
                {
                    int temp = startSize;
                    startSize = endSize;
                    endSize = temp;
                }
                GetLabelMetrics().SplitExtent(startSize, out var before, out var after);
                // Only the part beyond half a category overhangs. Example: a level label 30 high
                // splits 15 and 15, so with half a category of 10 the top margin needs 5.
                int startOverhang = System.Math.Max(0, before - halfCategory);
                GetLabelMetrics().SplitExtent(endSize, out before, out after);
                int endOverhang = System.Math.Max(0, after - halfCategory);
                context.EnsureTopMargin(startOverhang);
                context.EnsureBottomMargin(endOverhang);
                return;
            }
            if (LabelsOnFarSide())
            {
                if (nextToAxis)
                {
                    int axisTop = GetAxisTop();
                    int overlap = System.Math.Max(0, crossPosition - axisTop);
                    offset -= overlap;
                }
                context.EnsureTopMargin(offset);
            }
            else
            {
                if (nextToAxis)
                {
                    int axisBottom = GetAxisBottom();
                    int overlap = System.Math.Max(0, axisBottom - crossPosition);
                    offset -= overlap;
                }
                context.EnsureBottomMargin(offset);
            }
            // Horizontal axes run rightward: the first label is at the left and the last at the
            // right, swapped when reversed.
            int firstSize = firstLine.GetFirstWidth();
            int lastSize = firstLine.GetLastWidth();
            if (GetIsReversed())
            {
                int temp = firstSize;
                firstSize = lastSize;
                lastSize = temp;
            }
            GetLabelMetrics().SplitExtent(firstSize, out var leading, out var trailing);
            int leftOverhang = System.Math.Max(0, leading - halfCategory);
            GetLabelMetrics().SplitExtent(lastSize, out leading, out trailing);
            int rightOverhang = System.Math.Max(0, trailing - halfCategory);
            context.EnsureLeftMargin(leftOverhang);
            context.EnsureRightMargin(rightOverhang);
        }

        protected override void GetGridlineSegment(double fraction, out int x1, out int y1, out int x2, out int y2)
        {
            // Gridlines cross the whole axis box at the tick's pixel position.
            if (IsVertical())
            {
                x1 = GetAxisLeft();
                x2 = GetAxisRight();
                y1 = (y2 = ToPixel(fraction));
            }
            else
            {
                x1 = (x2 = ToPixel(fraction));
                y1 = GetAxisTop();
                y2 = GetAxisBottom();
            }
        }

        protected override void GetLabelAnchor(double fraction, out int x, out int y)
        {
            if (IsVertical())
            {
                x = GetLabelBaseX();
                y = ToPixel(fraction);
            }
            else
            {
                x = ToPixel(fraction);
                y = GetLabelBaseY();
            }
        }

        protected override void GetTickAnchor(double fraction, out int x, out int y)
        {
            if (IsVertical())
            {
                x = GetTickLeft();
                y = ToPixel(fraction);
            }
            else
            {
                x = ToPixel(fraction);
                y = GetTickCount();
            }
        }

        protected override void OnProcessStage(ChartRenderState context, AxisStyleOptions stage)
        {
            base.OnProcessStage(context, stage);
            if (stage == AxisStyleOptions.MoveTickBandToCross)
            {
                // The band collapses onto the cross axis's crossing pixel.
                int crossPosition = GetCrossPosition();
                if (IsVertical())
                {
                    SetTickRight(crossPosition);
                    SetTickLeft(crossPosition);
                }
                else
                {
                    SetTickBottom(crossPosition);
                    SetTickTop(crossPosition);
                }
                return;
            }
            if (stage != AxisStyleOptions.SetTickBand)
            {
                return;
            }
            int left;
            int top;
            int right;
            int bottom;
            // Vertical bands sit on the box's right edge when the axis crosses at the far side and
            // on its left edge otherwise, spanning the box height. Horizontal bands sit on the top
            // or bottom edge and span the box width.
            if (IsVertical())
            {
                if (CrossesAtFarSide())
                {
                    left = (right = GetAxisRight());
                }
                else
                {
                    left = (right = GetAxisLeft());
                }
                top = GetAxisTop();
                bottom = GetAxisBottom();
            }
            else
            {
                if (CrossesAtFarSide())
                {
                    top = (bottom = GetAxisTop());
                }
                else
                {
                    top = (bottom = GetAxisBottom());
                }
                left = GetAxisLeft();
                right = GetAxisRight();
            }
            SetTickLeft(left);
            SetTickTop(top);
            SetTickRight(right);
            SetTickBottom(bottom);
        }

        private int GetHalfCategoryOffset()
        {
            // Distance between the first item's edge and its centre, on this axis's own scale.
            // Example: 4 categories between categories on a 400-pixel band give fractions 0 and
            // 0.125, so 50 pixels; numeric scales give 0.
            double value = scale.GetItemValue(0);
            double edge = scale.ValueToFraction(value);
            double center = scale.ValueToCenterFraction(value);
            int edgePixel = ToPixel(edge);
            int centerPixel = ToPixel(center);
            return ArrayUtil.Abs(edgePixel - centerPixel);
        }
    }
}
