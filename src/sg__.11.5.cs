/*
 * Holds an RGB color as three doubles, where each 0–255 byte is scaled so that 255 maps to 1.0.
 * Values come in from a SpreadsheetGear.Color or a packed int. They go back out as a Color with a
 * chosen alpha, by multiplying by 255 and rounding. Equality compares all three components
 * exactly, and the hash combines their hashes. 정 turns the components into hue in degrees,
 * saturation and lightness.
 */
using System;
internal struct sg_箯
{
	private double red;

	private double green;

	private double blue;

	public override bool Equals(object o)
	{
		if (o is sg_箯)
		{
			return 쓹(this, (sg_箯)o);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return sg_詴.쐲(red.GetHashCode(), green.GetHashCode(), blue.GetHashCode());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool 쓹(sg_箯 A_0, sg_箯 A_1)
	{
		if (A_0.red == A_1.red && A_0.green == A_1.green)
		{
			return A_0.blue == A_1.blue;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool 쐲(sg_箯 A_0, sg_箯 A_1)
	{
		return !쓹(A_0, A_1);
	}

	internal sg_箯(SpreadsheetGear.Color A_0)
	{
		red = (double)A_0.R * 0.00392156862745098;
		green = (double)A_0.G * 0.00392156862745098;
		blue = (double)A_0.B * 0.00392156862745098;
	}

	internal sg_箯(double A_0, double A_1, double A_2)
	{
		red = A_0;
		green = A_1;
		blue = A_2;
	}

	internal void 쐲()
	{
		sg_죜.쓹(ref red);
		sg_죜.쓹(ref green);
		sg_죜.쓹(ref blue);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 쓹()
	{
		return red;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(double A_0)
	{
		red = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 엀()
	{
		return green;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쓹(double A_0)
	{
		green = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 욇()
	{
		return blue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 엀(double A_0)
	{
		blue = A_0;
	}

	/// <summary>
	/// Reads bits 16–23 as red, 8–15 as green and 0–7 as blue, and ignores any higher bits; for
	/// example 0x336699 gives red 51 × (1/255) = 0.2.
	/// </summary>
	internal void 쐲(int A_0)
	{
		red = (double)((int)(A_0 >> 16) & 0xFF) * 0.00392156862745098;
		green = (double)((int)(A_0 >> 8) & 0xFF) * 0.00392156862745098;
		blue = (double)(A_0 & 0xFF) * 0.00392156862745098;
	}

	/// <summary>
	/// A_0 is used as the alpha unchanged; a component of 0.2 becomes Math.Round(51.0) = 51.
	/// </summary>
	internal SpreadsheetGear.Color 쓹(int A_0)
	{
		return SpreadsheetGear.Color.FromArgb(A_0, (int)Math.Round(red * 255.0), (int)Math.Round(green * 255.0), (int)Math.Round(blue * 255.0));
	}

	internal SpreadsheetGear.Color 읎()
	{
		return 쓹(255);
	}

	/// <summary>
	/// The alpha is given as a fraction: 0.5 × 255 = 127.5, which Math.Round turns into 128 because
	/// it rounds half to even.
	/// </summary>
	internal SpreadsheetGear.Color 욇(double A_0)
	{
		return 쓹((int)Math.Round(A_0 * 255.0));
	}

	/// <summary>
	/// Finds the min and max in one pass. Lightness is their average. Saturation divides their
	/// difference by their sum when lightness ≤ 0.5, and by 2 − sum otherwise. Hue depends on which
	/// component is the max. For example (1, 0.5, 0) gives max 1, min 0, lightness 0.5, saturation
	/// 1 and hue (0.5 − 0) × 60 = 30.
	/// </summary>
	internal sg_竨 정()
	{
		double num = 쓹();
		double num2 = num;
		if (엀() < num)
		{
			num = 엀();
		}
		else if (엀() > num2)
		{
			num2 = 엀();
		}
		if (욇() < num)
		{
			num = 욇();
		}
		else if (욇() > num2)
		{
			num2 = 욇();
		}
		double num3 = num2 - num;
		double num4 = (num2 + num) * 0.5;
		double num5 = 0.0;
		double num6 = 0.0;
		// A gray with equal components has zero spread, so it keeps hue 0 and saturation 0 and is
		// never divided by zero.
		if (num3 != 0.0)
		{
			double num7 = 60.0 / num3;
			num5 = ((!(num4 <= 0.5)) ? (num3 / (2.0 - num2 - num)) : (num3 / (num2 + num)));
			if (쓹() == num2)
			{
				num6 = (엀() - 욇()) * num7;
			}
			else if (엀() == num2)
			{
				num6 = 120.0 + (욇() - 쓹()) * num7;
			}
			else
			{
				num6 = 240.0 + (쓹() - 엀()) * num7;
			}
			// When red is the max and blue exceeds green, the hue comes out negative: (1, 0, 0.5)
			// gives −30, which becomes 330.
			if (num6 < 0.0)
			{
				num6 += 360.0;
			}
		}
		return new sg_竨(num6, num5, num4);
	}
}
