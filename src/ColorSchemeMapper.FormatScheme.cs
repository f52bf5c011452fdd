using System.Collections.Generic;

internal partial class ColorSchemeMapper
{
	private List<ShapeFill> fillStyles;

	private List<ShapeFill> backgroundFillStyles;

	private List<LineFormatImpl> lineStyles;

	/// <summary>
	/// The theme's fill styles (fmtScheme fillStyleLst), as the workbook writes its theme: three
	/// solid fills in the placeholder colour, which a shape style's fillRef colour replaces.
	/// </summary>
	internal List<ShapeFill> GetFillStyles()
	{
		if (fillStyles == null)
		{
			fillStyles = NewFills();
		}
		return fillStyles;
	}

	/// <summary>The background fill styles (bgFillStyleLst), written like the fill styles.</summary>
	internal List<ShapeFill> GetBackgroundFillStyles()
	{
		if (backgroundFillStyles == null)
		{
			backgroundFillStyles = NewFills();
		}
		return backgroundFillStyles;
	}

	/// <summary>
	/// The line styles (lnStyleLst): three solid lines 9525 EMU (0.75 pt) wide in the placeholder
	/// colour.
	/// </summary>
	internal List<LineFormatImpl> GetLineStyles()
	{
		if (lineStyles == null)
		{
			lineStyles = new List<LineFormatImpl>(3);
			for (int i = 0; i < 3; i++)
			{
				LineFormatImpl line = new LineFormatImpl();
				line.SetWidth(9525);
				line.GetFill().SetSolid(new ThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex.None));
				lineStyles.Add(line);
			}
		}
		return lineStyles;
	}

	private static List<ShapeFill> NewFills()
	{
		List<ShapeFill> fills = new List<ShapeFill>(3);
		for (int i = 0; i < 3; i++)
		{
			ShapeFill fill = new ShapeFill();
			fill.SetSolid(new ThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex.None));
			fills.Add(fill);
		}
		return fills;
	}
}
