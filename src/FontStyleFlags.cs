using System;

/// <summary>
/// The style of a font: bold, italic, underline and strikeout, any together.
/// </summary>
[Flags]
internal enum FontStyleFlags
{
	None = 0,
	Regular = 0,
	Bold = 1,
	Italic = 2,
	Underline = 4,
	Strikeout = 8
}
