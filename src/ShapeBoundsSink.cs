/// <summary>
/// Receives the bounds of each shape that a sheet's shapes report while they are laid out for
/// drawing (Worksheet.DrawShapes): a comment's indicator cell, or a shape's box and its box
/// widened by the line.
/// </summary>
internal abstract class ShapeBoundsSink {
    /// <summary>The cell (grown to its merged area) whose comment indicator is shown.</summary>
    internal abstract void Add(RenderDevice scale, ShapeFactory.ShapeImpl shape, GridRect cell);

    /// <summary>A shape's box in pixels and the same box grown by the line width.</summary>
    internal abstract void Add(RenderDevice scale, ShapeFactory.ShapeImpl shape, IntRect bounds, IntRect outerBounds);
}
