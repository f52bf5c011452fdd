using SpreadsheetGear;

/// <summary>
/// Colours and sizes that drawing code shares.
/// </summary>
internal partial class RenderColors
{
	/// <summary>
	/// The colour of gridlines drawn with no colour of their own (a sheet's default gridline colour).
	/// </summary>
	internal static readonly Color DefaultGridlineColor = Color.FromArgb(192, 192, 192);

	/// <summary>
	/// The thickness in pixels of a frame drawn on the context: one line at its resolution.
	/// </summary>
	internal static int GetFrameThickness(RenderContext context)
	{
		return context.GetLineScale();
	}
}
