/*
 * Translates color indexes between a numbering with 0-based palette entries, where -1 means
 * automatic and -2 means none, and a numbering with palette entries 8 to 63, where 64, 65 and 82
 * mean automatic foreground, automatic background and none. The remaining helpers check or clamp
 * values in the second numbering and send anything they don't recognize to automatic foreground.
 */
namespace SpreadsheetGear
{
	internal class ColorIndexConverter
	{
		internal static int NormalizeIndexZeroAsNone(int colorIndex)
		{
			if (colorIndex >= 8 && colorIndex <= 63)
				return colorIndex;
			// Zero counts as none, so 0 becomes 82, while 5 or 70 become 64.
			if (colorIndex == 0)
				return (int)Colors.None;
			return (int)Colors.AutomaticForeground;
		}


		internal static int ToBackgroundIndex(int colorIndex)
		{
			int ret_value;
			// Any value other than -1 or -2 is shifted without a range check, so 5 becomes 13.
			if (colorIndex == -1)
				ret_value = (int)Colors.AutomaticBackground;
			else if (colorIndex == -2)
				ret_value = (int)Colors.None;
			else
				ret_value = colorIndex + 8;
			return ret_value;
		}

		internal static int ToForegroundIndex(int colorIndex)
		{
			int ret_value;
			if (colorIndex == -1)
				ret_value = (int)Colors.AutomaticForeground;
			else if (colorIndex == -2)
				ret_value = (int)Colors.None;
			else
				ret_value = colorIndex + 8;
			return ret_value;
		}

		internal static bool IsPaletteOrAutomatic(int colorIndex)
		{
			if ((colorIndex >= 8 && colorIndex <= 63) ||
				colorIndex == (int)Colors.AutomaticBackground ||
				colorIndex == (int)Colors.AutomaticForeground)
				return true;
			return false;
		}

		internal static bool IsPaletteIndex(int colorIndex)
		{
			return colorIndex >= 8 && colorIndex <= 63;
		}

		internal static int PaletteIndexOrAutomatic(int colorIndex)
		{
			if (colorIndex < 8 || colorIndex > 63)
				colorIndex = (int)Colors.AutomaticForeground;
			return colorIndex;
		}

		internal static int ToIndexWithZeroAsNone(int colorIndex)
		{
			if (colorIndex >= 8 && colorIndex <= 63)
				return colorIndex;
			// This reverses NormalizeIndexZeroAsNone for none, turning 82 back into 0.
			if (colorIndex == (int)Colors.None)
				return 0;
			return (int)Colors.AutomaticForeground;
		}


		// Converts a file color index to the internal palette numbering
		internal static int FromFileIndex(int colorIndex)
		{
			int ret_value;
			// Both automatic codes become -1, so 65 fed back through ToForegroundIndex comes out
			// as 64; 13 becomes 5, and 82 or 70 become -2.
			if (colorIndex == (int)Colors.AutomaticBackground || colorIndex == (int)Colors.AutomaticForeground)
				ret_value = -1;
			else if (colorIndex >= 8 && colorIndex <= 63)
				ret_value = colorIndex - 8;
			else
				ret_value = -2;
			return ret_value;
		}

		private enum Colors
		{
			AutomaticForeground = 64,
			AutomaticBackground = 65,
			None = 82
		}
	}
}
