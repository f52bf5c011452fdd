/*
 * Presents one color, supplied by an sg_폀 source, as IColorFormat. Reads fetch the source's sg_퍇
 * through 츔 and resolve it against ThemeContext from the shape range. Writes go through Modify:
 * the current color is copied into a mutable sg_퍇.alo, a small setter class changes it by ref, and
 * the result is stored with 츟. Getters call CheckRead and setters call CheckWrite on the range
 * first.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Themes;
using System;

internal class sg_퍒 : sg_펵, IColorFormat
{
	private readonly sg_폀 colorSource;

	private readonly sg_폖 shapeRange;

	private sg_쌵 ThemeContext
	{
		get
		{
			return shapeRange.촗();
		}
	}

	Color IColorFormat.RGB
	{
		get
		{
			CheckRead();
			return colorSource.츔().빏(ThemeContext);
		}
		set
		{
			RgbSetter setter = new RgbSetter();
			setter.rgb = value;
			CheckWrite();
			Modify(setter.Apply);
		}
	}

	/// <summary>
	/// Returns the same 츪() answer as SchemeColorDefined.
	/// </summary>
	bool IColorFormat.RGBDefined
	{
		get
		{
			CheckRead();
			return colorSource.츪();
		}
	}

	int IColorFormat.SchemeColor
	{
		get
		{
			CheckRead();
			return colorSource.츔().븹(ThemeContext);
		}
		set
		{
			SchemeColorSetter setter = new SchemeColorSetter();
			setter.schemeColor = value;
			CheckWrite();
			Modify(setter.Apply);
		}
	}

	bool IColorFormat.SchemeColorDefined
	{
		get
		{
			CheckRead();
			return colorSource.츪();
		}
	}

	ColorSchemeIndex IColorFormat.ThemeColor
	{
		get
		{
			CheckRead();
			sg_퍇 color = colorSource.츔();
			// Reports a theme index only when 뻞() is alz.빏; otherwise it reports None.
			if (color.뻞() == sg_퍇.alz.빏)
			{
				return color.뻓();
			}
			return ColorSchemeIndex.None;
		}
		set
		{
			ThemeColorSetter setter = new ThemeColorSetter();
			setter.themeColor = value;
			CheckWrite();
			Modify(setter.Apply);
		}
	}

	public double TintAndShade
	{
		get
		{
			CheckRead();
			return colorSource.츔().뺽();
		}
		set
		{
			TintAndShadeSetter setter = new TintAndShadeSetter();
			setter.tintAndShade = value;
			CheckWrite();
			// The range -1 to 1 is inclusive. NaN fails both comparisons and throws.
			if (setter.tintAndShade >= -1 && setter.tintAndShade <= 1)
			{
				Modify(setter.Apply);
				return;
			}
			throw new ArgumentOutOfRangeException("TintAndShade must be between -1.0 and 1.0.");
		}
	}

	internal sg_퍒(sg_폖 A_0, sg_폀 A_1)
	{
		colorSource = A_1;
		shapeRange = A_0;
	}

	/// <summary>
	/// Works as read, modify, write once. If the setter throws, as SchemeColorSetter does, the
	/// throw happens before 츟, so nothing is stored.
	/// </summary>
	private void Modify(sg_쇶<sg_퍇.alo> change)
	{
		sg_퍇.alo group = sg_퍇.alo.븹(colorSource.츔());
		change(ref group);
		colorSource.츟(group.뻩());
	}

	private void CheckRead()
	{
		shapeRange.빻();
	}

	private void CheckWrite()
	{
		shapeRange.뺆();
	}

	/// <summary>
	/// Returns the raw source color without calling CheckRead.
	/// </summary>
	public sg_퍇 쵃()
	{
		return colorSource.츔();
	}

	public void 쵎(sg_퍇 A_0)
	{
		ColorSetter setter = new ColorSetter();
		setter.color = A_0;
		CheckWrite();
		Modify(setter.Apply);
	}

	private sealed class SchemeColorSetter
	{
		public int schemeColor;

		internal void Apply(ref sg_퍇.alo color)
		{
			// Accepts 0 to 65 inclusive. The check runs inside Modify, after CheckWrite.
			if (schemeColor < 0 || schemeColor > 65)
			{
				throw new IndexOutOfRangeException("Invalid SchemeColor.");
			}
			color.빏(schemeColor);
		}
	}

	private sealed class ThemeColorSetter
	{
		public ColorSchemeIndex themeColor;

		internal void Apply(ref sg_퍇.alo color)
		{
			color.비(themeColor);
		}
	}

	private sealed class TintAndShadeSetter
	{
		public double tintAndShade;

		internal void Apply(ref sg_퍇.alo color)
		{
			color.븹(tintAndShade);
		}
	}

	private sealed class ColorSetter
	{
		public sg_퍇 color;

		internal void Apply(ref sg_퍇.alo target)
		{
			// Replaces the whole builder instead of changing one component.
			target = sg_퍇.alo.븹(color);
		}
	}

	private sealed class RgbSetter
	{
		public Color rgb;

		internal void Apply(ref sg_퍇.alo color)
		{
			color.븹(rgb);
		}
	}
}
