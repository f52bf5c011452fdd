using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    /// <summary>
    /// Layout for an ordinary straight axis along one edge of the plot area.
    /// </summary>
    internal class StandardAxisLayout : AxisLayout
    {
        internal StandardAxisLayout(AxisSet A_0)
            : base(A_0)
        {
        }

        /// <summary>
        /// The label line strip runs along the full tick band. Across the band it sits A_0 away
        /// from the label base, outward on the near side and inward on the far side. Example:
        /// vertical, near side, base x 200, offset 10, thickness 30 gives left = 200 - 40 = 160,
        /// width 30.
        /// </summary>
        protected override IntRect GetLabelLineBounds(int A_0, int A_1)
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
                    left += A_0;
                }
                else
                {
                    left -= A_0 + A_1;
                }
                width = A_1;
                top = GetTickCount();
                height = GetTickHeight();
            }
            else
            {
                top = GetLabelBaseY();
                if (LabelsOnFarSide())
                {
                    top -= A_0 + A_1;
                }
                else
                {
                    top += A_0;
                }
                height = A_1;
                left = GetTickLeft();
                width = GetTickWidth();
            }
            return new IntRect(left, top, width, height);
        }

        protected override void OnLayoutPart(ChartRenderState A_0, ChartPart A_1)
        {
            base.OnLayoutPart(A_0, A_1);
            // Label space is reserved only in the two label parts.
            if (A_1 != ChartPart.Value0 && A_1 != ChartPart.Value1)
            {
                return;
            }
            if (!HasTickLabels() || !IsLabelPart(A_1))
            {
                return;
            }
            AxisLabelItem.AxisLabelLine firstLine = labelLines.GetItem(0);
            // Space needed is the sum of all label line thicknesses. When labels sit next to the
            // axis, the part of that space already covered by the gap between the axis edge and
            // the cross position is subtracted, but never below zero of overlap.
            int offset = labelLines.GetTotalThickness();
            int halfCategory = GetHalfCategoryOffset();
            bool nextToAxis = LabelsNextToAxis();
            int crossPosition = (nextToAxis ? GetCrossPosition() : 0);
            if (IsVertical())
            {
                if (LabelsOnFarSide())
                {
                    if (nextToAxis)
                    {
                        int axisRight = GetAxisRight();
                        offset -= System.Math.Max(0, axisRight - crossPosition);
                    }
                    A_0.EnsureRightMargin(offset);
                }
                else
                {
                    if (nextToAxis)
                    {
                        int axisLeft = GetAxisLeft();
                        offset -= System.Math.Max(0, crossPosition - axisLeft);
                    }
                    A_0.EnsureLeftMargin(offset);
                }
                // The first and last labels can hang past the ends of the axis. Only the part
                // beyond half a category is reserved. The first label's height belongs to the
                // bottom end, which is where the swap for a reversed axis comes from.
                int startSize = firstLine.GetLastHeight();
                int endSize = firstLine.GetFirstHeight();
                if (GetIsReversed())
                {
                    int temp = startSize;
                    startSize = endSize;
                    endSize = temp;
                }
                GetLabelMetrics().SplitExtent(startSize, out var before, out var after);
                int startOverhang = System.Math.Max(0, before - halfCategory);
                GetLabelMetrics().SplitExtent(endSize, out before, out after);
                int endOverhang = System.Math.Max(0, after - halfCategory);
                A_0.EnsureTopMargin(startOverhang);
                A_0.EnsureBottomMargin(endOverhang);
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
                A_0.EnsureTopMargin(offset);
            }
            else
            {
                if (nextToAxis)
                {
                    int axisBottom = GetAxisBottom();
                    int overlap = System.Math.Max(0, axisBottom - crossPosition);
                    offset -= overlap;
                }
                A_0.EnsureBottomMargin(offset);
            }
            int firstSize = firstLine.GetFirstWidth();
            int lastSize = firstLine.GetLastWidth();
            if (GetIsReversed())
            {
                int temp = firstSize;
                firstSize = lastSize;
                lastSize = temp;
            }
            // Horizontal case. The first label's width gives the left overhang and the last
            // label's width gives the right overhang, each reduced by half a category. Example:
            // width 60 split 30/30 with half category 20 reserves 10.
            GetLabelMetrics().SplitExtent(firstSize, out var leading, out var trailing);
            int leftOverhang = System.Math.Max(0, leading - halfCategory);
            GetLabelMetrics().SplitExtent(lastSize, out leading, out trailing);
            int rightOverhang = System.Math.Max(0, trailing - halfCategory);
            A_0.EnsureLeftMargin(leftOverhang);
            A_0.EnsureRightMargin(rightOverhang);
        }

        protected override void GetGridlineSegment(double A_0, out int A_1, out int A_2, out int A_3, out int A_4)
        {
            if (IsVertical())
            {
                A_1 = GetAxisLeft();
                A_3 = GetAxisRight();
                // A vertical axis draws horizontal gridlines across the full axis box at the
                // value's y position.
                A_2 = (A_4 = ToPixel(A_0));
            }
            else
            {
                A_1 = (A_3 = ToPixel(A_0));
                A_2 = GetAxisTop();
                A_4 = GetAxisBottom();
            }
        }

        protected override void GetLabelAnchor(double A_0, out int A_1, out int A_2)
        {
            if (IsVertical())
            {
                A_1 = GetLabelBaseX();
                A_2 = ToPixel(A_0);
            }
            else
            {
                A_1 = ToPixel(A_0);
                A_2 = GetLabelBaseY();
            }
        }

        protected override void GetTickAnchor(double A_0, out int A_1, out int A_2)
        {
            if (IsVertical())
            {
                A_1 = GetTickLeft();
                A_2 = ToPixel(A_0);
            }
            else
            {
                A_1 = ToPixel(A_0);
                A_2 = GetTickCount();
            }
        }

        protected override void OnProcessStage(ChartRenderState A_0, AxisStyleOptions A_1)
        {
            base.OnProcessStage(A_0, A_1);
            // Stage 뽔 collapses the tick band onto the cross position, so the axis line runs where
            // the other axis crosses it. This happens after stage 쀉 has set the full band.
            if (A_1 == AxisStyleOptions.MoveTickBandToCross)
            {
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
            if (A_1 != AxisStyleOptions.SetTickBand)
            {
                return;
            }
            // Stage 쀉 sets the provisional tick band on the near or far edge of the axis box.
            // Stage 뽔 later moves it to the real cross position.
            int left;
            int top;
            int right;
            int bottom;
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

        /// <summary>
        /// Pixel distance between the edge and the centre of the first item. This is half a
        /// category when labels sit between categories, and 0 otherwise.
        /// </summary>
        private int GetHalfCategoryOffset()
        {
            double value = scale.GetItemValue(0);
            double edge = scale.ValueToFraction(value);
            double center = scale.ValueToCenterFraction(value);
            int edgePixel = ToPixel(edge);
            int centerPixel = ToPixel(center);
            return ArrayUtil.Abs(edgePixel - centerPixel);
        }
    }
}
