/// <summary>
/// Converts integer color indexes between a palette range of 8 to 63, a zero-based form in which -1
/// and -2 are special values, and the fixed codes 64, 65 and 82. Every method is a static mapping
/// with no shared state, and values outside 8..63 collapse to one of those codes.
/// </summary>
internal class ColorIndexHelper
{
	internal static int ToPaletteIndexOrAutomatic(int index)
	{
		// Values 8..63 pass through unchanged, 0 maps to 82, and anything else, including
		// negatives and 1..7, maps to 64.
		if (index >= 8 && index <= 63)
		{
			return index;
		}
		if (index == 0)
		{
			return 82;
		}
		return 64;
	}

	internal static int ZeroBasedToPaletteIndexBackground(int index)
	{
		int result;
		if (index == -1)
		{
			result = 65;
		}
		else if (index == -2)
		{
			result = 82;
		}
		else
		{
			// The input is shifted by 8 with no range check, so 5 gives 13 and 60 gives 68.
			result = index + 8;
		}
		return result;
	}

	internal static int ZeroBasedToPaletteIndexForeground(int index)
	{
		int result;
		if (index == -1)
		{
			// Here -1 gives 64, while the background variant gives 65, and PaletteIndexToZeroBased
			// maps both codes back to -1.
			result = 64;
		}
		else if (index == -2)
		{
			result = 82;
		}
		else
		{
			result = index + 8;
		}
		return result;
	}

	internal static bool IsPaletteIndex(int index)
	{
		return index >= 8 && index <= 63;
	}

	internal static int ClampToPaletteIndex(int index)
	{
		if (index < 8 || index > 63)
		{
			index = 64;
		}
		return index;
	}

	internal static int FromPaletteIndexOrAutomatic(int index)
	{
		if (index >= 8 && index <= 63)
		{
			return index;
		}
		// This undoes the 0-to-82 step in ToPaletteIndexOrAutomatic, so 0 goes to 82 and back to
		// 0.
		if (index == 82)
		{
			return 0;
		}
		return 64;
	}

	internal static int PaletteIndexToZeroBased(int index)
	{
		int result;
		if (index == 65 || index == 64)
		{
			result = -1;
		}
		else if (index >= 8 && index <= 63)
		{
			result = index - 8;
		}
		else
		{
			// Any value outside 8..63 other than 64 and 65, such as 82 or 0, becomes -2.
			result = -2;
		}
		return result;
	}
}
