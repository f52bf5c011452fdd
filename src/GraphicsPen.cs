using SpreadsheetGear;

/// <summary>
/// Pen contract drawing code uses; implementations supply color, width and disposal.
/// </summary>
internal abstract class GraphicsPen
{
	internal abstract Color Color { get; }
	internal abstract float Width { get; }
	internal abstract bool EqualsReference(GraphicsPen src);
	internal abstract void Dispose();
}
