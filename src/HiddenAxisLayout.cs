using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    /// <summary>
    /// Layout for an axis that is not shown. It reserves no space and draws nothing. The anchors
    /// return fixed points 50 or 60 units inside the axis box, so any geometry still built stays
    /// inside the box.
    /// </summary>
    internal class HiddenAxisLayout : AxisLayout
    {
        internal HiddenAxisLayout(AxisSet A_0)
            : base(A_0)
        {
        }

        protected override IntRect GetLabelLineBounds(int A_0, int A_1)
        {
            return IntRect.fvz;
        }

        protected override void OnLayoutPart(ChartRenderState A_0, ChartPart A_1)
        {
        }

        protected override void GetGridlineSegment(double A_0, out int A_1, out int A_2, out int A_3, out int A_4)
        {
            if (IsVertical())
            {
                A_1 = GetAxisLeft() + 50;
                A_3 = GetAxisRight() - 50;
                A_2 = (A_4 = GetAxisTop() + 50);
            }
            else
            {
                A_1 = (A_3 = GetAxisLeft() + 60);
                A_2 = GetAxisTop();
                A_4 = GetAxisBottom() - 60;
            }
        }

        protected override void GetLabelAnchor(double A_0, out int A_1, out int A_2)
        {
            if (IsVertical())
            {
                A_1 = GetAxisLeft() + 50;
                A_2 = GetAxisTop() + 50;
            }
            else
            {
                A_1 = GetAxisLeft() + 60;
                A_2 = GetAxisBottom() - 60;
            }
        }

        protected override void GetTickAnchor(double A_0, out int A_1, out int A_2)
        {
            if (IsVertical())
            {
                A_1 = GetAxisLeft() + 50;
                A_2 = GetAxisTop() + 50;
            }
            else
            {
                A_1 = GetAxisLeft() + 60;
                A_2 = GetAxisBottom() - 60;
            }
        }

        protected override void OnProcessStage(ChartRenderState A_0, AxisStyleOptions A_1)
        {
        }

        protected override void OnDraw(ChartRenderState A_0, LegendStyleOptions A_1)
        {
        }
    }
}
