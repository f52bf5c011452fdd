/*
 * Abstract pen contract: color, width, reference comparison and disposal.
 */
using SpreadsheetGear;

internal abstract class RenderPen
{
	internal abstract Color Color { get; }
	internal abstract float GetWidth();
	internal abstract bool EqualsReference(RenderPen src);
	internal abstract void Dispose();
}
