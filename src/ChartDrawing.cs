/*
 * Draws a wrapped chart onto a canvas that a subclass supplies. Render reads the chart's bounds,
 * builds an sg_쯹 renderer around this object, sizes it through the RenderDevice and draws onto the
 * canvas, which is disposed afterward. The sg_첿 members return fixed null or 헹.emz values, or do
 * nothing.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class ChartDrawing : sg_첿 {
    private SpreadsheetGear.Charts.IChart chart;
    internal abstract RenderContext CreateCanvas(RenderDevice context);

    internal ChartDrawing(SpreadsheetGear.Charts.IChart chart) {
        this.chart = chart;
    }

    internal void Render(RenderDevice context) {
        // The chart passed to the constructor must be a 沥; otherwise the cast throws
        // InvalidCastException.
        沥.adc bounds = GetChartImpl().쁔();
        sg_쯹 renderer = new sg_쯹(this);
        sg_쳠 state = renderer.뼫();
        state.븹(sg_챆.뻈);
        // The canvas is disposed when the block exits, even if drawing throws.
        using (RenderContext canvas = CreateCanvas(context)) {
            int width = context.비(bounds.뺑());
            int height = context.븹(bounds.뺜());
            renderer.븹(width, height);
            state.비(sg_쭔.빰);
            renderer.빏(canvas);
        }
    }

    private 沥 GetChartImpl() {
        return (沥)chart;
    }

    SpreadsheetGear.Charts.IChart sg_첿.뺆() {
        return chart;
    }

    沥.adk sg_첿.뺑() {
        return null;
    }

    void sg_첿.뺆(object A_0) {
    }

    void sg_첿.뺑(object A_0) {
    }

    sg_쭪 sg_첿.뺆(sg_쮷.yl A_0, SpreadsheetGear.Shapes.IShape A_1) {
        return null;
    }

    sg_쭪 sg_첿.뺑(sg_쮷.yl A_0, SpreadsheetGear.Shapes.IShape A_1) {
        return null;
    }

    헹 sg_첿.뺜() {
        return 헹.emz;
    }

    헹 sg_첿.뺆(헹 A_0, sg_좵 A_1) {
        return 헹.emz;
    }

    sg_쮖 sg_첿.뺧() {
        return null;
    }

    RenderDevice sg_첿.뻩() {
        return null;
    }

    void sg_첿.뻴() {
    }

    void sg_첿.뺆(int A_0, ref int A_1, ref int A_2) {
    }
}
