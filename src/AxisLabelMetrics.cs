/*
 * Measures how an axis's tick labels will be drawn. Measure sizes the sample text "000000" in the
 * tick label font and reads the label orientation. SetRotation turns that angle into the rotated,
 * slanted and stacked flags. For slanted text it also computes the overhang, indent and extent
 * that label fitting and placement read. SplitExtent then tells callers how much of a label's
 * length lies before and after its anchor. The font stays set from Measure until Reset clears it
 * after placement.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal class AxisLabelMetrics
    {
        private SpreadsheetGear.IFont font;

        private float sampleHeight;

        private float sampleWidth;

        private int rotation;

        private bool autoRotated;

        private bool rotated;

        private bool stacked;

        private bool slanted;

        private bool overhangBefore;

        private int overhang;

        private float slantIndent;

        private int slantedExtent;

        private bool classicChart;

        internal SpreadsheetGear.IFont GetFont()
        {
            return font;
        }

        internal float GetSampleWidth()
        {
            return sampleWidth;
        }

        internal double GetFontSize()
        {
            return GetFont().Size;
        }

        internal bool IsClassicChart()
        {
            return classicChart;
        }

        internal bool IsAutoRotated()
        {
            return autoRotated;
        }

        internal bool IsSlanted()
        {
            return slanted;
        }

        internal bool IsRotated()
        {
            return rotated;
        }

        internal bool IsStacked()
        {
            return stacked;
        }

        internal int GetSlantedExtent()
        {
            return slantedExtent;
        }

        internal float GetSlantIndent()
        {
            return slantIndent;
        }

        internal int GetRotation()
        {
            return rotation;
        }

        internal void Reset()
        {
            font = null;
        }

        /// <summary>
        /// Non-slanted labels are centred on the anchor using integer halves, so an extent of 25
        /// gives 12 and 12. Slanted labels hang overhang pixels on one side. Example: extent 40
        /// with overhang 6 and overhangBefore set gives before 34 and after 6.
        /// </summary>
        internal void SplitExtent(int extent, out int before, out int after)
        {
            if (IsSlanted())
            {
                if (overhangBefore)
                {
                    before = extent - overhang;
                    after = overhang;
                }
                else
                {
                    before = overhang;
                    after = extent - overhang;
                }
            }
            else
            {
                before = (after = extent / 2);
            }
        }

        internal void Measure(ChartRenderState context, ChartAxis axis, bool vertical, bool flipped)
        {
            RenderContext renderer = context.Renderer;
            ScanContext style = context.Target;
            ChartAxis.TickLabelSet tickLabels = axis.GetTickLabels();
            AxisLabelItem sample = context.LabelItem;
            font = tickLabels.Font;
            sample.Initialize();
            sample.LoadFont(font);
            sample.SetText("000000");
            sample.SetOptionM(false);
            sample.FitToElement(renderer, style);
            sampleWidth = sample.GetWidth();
            sampleHeight = sample.GetHeight();
            int textRotation = tickLabels.GetOrientation();
            // int.MinValue marks automatic orientation. It starts level at 0, and AdjustForLabels
            // may raise it later.
            autoRotated = textRotation == int.MinValue;
            if (autoRotated)
            {
                textRotation = 0;
            }
            classicChart = !axis.GetChart().IsChartEx();
            SetRotation(textRotation, vertical, flipped);
        }

        internal void SetRotation(int textRotation, bool vertical, bool flipped)
        {
            rotation = textRotation;
            // Rotated means a nonzero angle within -90..90, slanted excludes the upright -90 and
            // 90, and 255 means stacked text. Overhang, indent and extent are recomputed only for
            // slanted angles; every reader checks IsSlanted first.
            rotated = rotation != 0 && rotation >= -90 && rotation <= 90;
            slanted = rotated && rotation != -90 && rotation != 90;
            stacked = rotation == 255;
            if (slanted)
            {
                // Worked case for a horizontal axis with sample height 20 at 60 degrees: sin is
                // about 0.866, so the overhang is ceil(20 * 0.866 / 2) = 9 and the slanted extent
                // is (int)(20 / 0.866) = 23.
                double angle = global::MathUtil.Abs(rotation) * 3.141592653589793 / 180.0;
                double sin = System.Math.Sin(angle);
                double cos = System.Math.Cos(angle);
                double tan = System.Math.Tan(angle);
                // The indent is 40 percent of the sample height; label layout subtracts it from
                // the diagonal width.
                slantIndent = System.Math.Abs(sampleHeight * 40f / 100f);
                if (vertical)
                {
                    bool negative = rotation < 0;
                    // The overhang side flips with the sign of the angle, and flips again when
                    // flipped (labels on the far side) is set.
                    overhangBefore = flipped != negative;
                    overhang = (int)System.Math.Ceiling(System.Math.Abs(sampleHeight * cos * 50.0 / 100.0));
                    slantedExtent = (int)System.Math.Abs(sampleHeight * tan);
                }
                else
                {
                    bool positive = rotation > 0;
                    overhangBefore = flipped != positive;
                    overhang = (int)System.Math.Ceiling(System.Math.Abs(sampleHeight * sin * 50.0 / 100.0));
                    slantedExtent = (int)System.Math.Abs(sampleHeight / sin);
                }
            }
        }

        internal int GetFontSizePixels(RenderDevice device)
        {
            // 100 * size / 100 is the point size itself, converted to device pixels.
            double size = 100 * GetFontSize() / 100.0;
            return device.PointsToPixelsX(size);
        }
    }
}
