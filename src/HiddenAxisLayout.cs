/*
 * Layout for an axis that takes no part in layout or drawing. OnLayoutPart, OnProcessStage and
 * OnDraw do nothing, so no margin is reserved and nothing is painted. The geometry hooks ignore
 * the fraction and return fixed points inset from the axis box: 50 pixels for vertical axes, 60
 * for horizontal ones. Label lines get the fixed IntRect.fvz box.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal class HiddenAxisLayout : AxisLayout
    {
        internal HiddenAxisLayout(AxisSet axes)
            : base(axes)
        {
        }

        protected override IntRect GetLabelLineBounds(int offset, int thickness)
        {
            return IntRect.fvz;
        }

        protected override void OnLayoutPart(ChartRenderState args, ChartPart part)
        {
        }

        protected override void GetGridlineSegment(double fraction, out int left, out int top, out int right, out int bottom)
        {
            if (IsVertical())
            {
                left = GetAxisLeft() + 50;
                right = GetAxisRight() - 50;
                top = (bottom = GetAxisTop() + 50);
            }
            else
            {
                left = (right = GetAxisLeft() + 60);
                top = GetAxisTop();
                bottom = GetAxisBottom() - 60;
            }
        }

        protected override void GetLabelAnchor(double fraction, out int x, out int y)
        {
            // Label and tick anchors are the same fixed point for every fraction.
            if (IsVertical())
            {
                x = GetAxisLeft() + 50;
                y = GetAxisTop() + 50;
            }
            else
            {
                x = GetAxisLeft() + 60;
                y = GetAxisBottom() - 60;
            }
        }

        protected override void GetTickAnchor(double fraction, out int x, out int y)
        {
            if (IsVertical())
            {
                x = GetAxisLeft() + 50;
                y = GetAxisTop() + 50;
            }
            else
            {
                x = GetAxisLeft() + 60;
                y = GetAxisBottom() - 60;
            }
        }

        protected override void OnProcessStage(ChartRenderState args, AxisStyleOptions options)
        {
        }

        protected override void OnDraw(ChartRenderState args, LegendStyleOptions options)
        {
        }
    }
}
