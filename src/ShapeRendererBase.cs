/*
 * Abstract renderer contract: supplies an sg_즽 context and renders through it.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class ShapeRendererBase {
    internal abstract sg_즽 GetContext();
    internal abstract bool Render(sg_즽 context, bool enabled, int index, sg_쓸 format);
}
