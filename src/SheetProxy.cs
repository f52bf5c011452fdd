/// <summary>
/// Wraps a Worksheet so it can be handed out as an ISheet and IPrintable, forwarding each member
/// shown to the wrapped sheet, and defines two colour structs. RgbColor holds red, green and blue
/// as doubles scaled by 1/255 from byte channels, and rounds them back when building a
/// SpreadsheetGear.Color. It converts itself to HslColor through ToHsl, and HslColor converts back
/// through ToRgb, so a colour can travel RGB to HSL and back to a SpreadsheetGear.Color.
/// </summary>
internal class SheetProxy : SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable
{
	/// <summary>
	/// The wrapped sheet. Each member reads or calls it, and GetSheet hands it back unchanged.
	/// </summary>
	private readonly Worksheet inner;
	public int Index
	{
		get
		{
			return this.inner.Index;
		}
	}
	public bool IsDisposed
	{
		get
		{
			return this.inner.IsDisposed;
		}
	}
	public string Name
	{
		get
		{
			return this.inner.Name;
		}
		set
		{
			this.inner.Name = value;
		}
	}
	/// <summary>
	/// The worksheet itself serves as the tab, so no separate object is returned.
	/// </summary>
	public SpreadsheetGear.ITab Tab
	{
		get
		{
			return this.inner;
		}
	}
	public SpreadsheetGear.SheetType Type
	{
		get
		{
			return this.inner.Type;
		}
	}
	public SpreadsheetGear.SheetVisibility Visible
	{
		get
		{
			return this.inner.Visible;
		}
		set
		{
			this.inner.Visible = value;
		}
	}
	public SpreadsheetGear.IFactory Factory
	{
		get
		{
			// Factory is reached by casting the worksheet to IFactoryChild.
			return ((SpreadsheetGear.IFactoryChild)this.inner).Factory;
		}
	}
	public SpreadsheetGear.IWorkbook Workbook
	{
		get
		{
			return ((SpreadsheetGear.ISheet)this.inner).Workbook;
		}
	}
	public SpreadsheetGear.IWorkbookSet WorkbookSet
	{
		get
		{
			return ((SpreadsheetGear.ISheet)this.inner).WorkbookSet;
		}
	}
	public SpreadsheetGear.ISheet CopyAfter(SpreadsheetGear.ISheet sheet)
	{
		return this.inner.CopyAfter(sheet);
	}
	public SpreadsheetGear.ISheet CopyBefore(SpreadsheetGear.ISheet sheet)
	{
		return this.inner.CopyBefore(sheet);
	}
	public void Delete()
	{
		this.inner.Delete();
	}
	public SpreadsheetGear.IRange EvaluateRange(string formula)
	{
		return this.inner.EvaluateRange(formula);
	}
	public SpreadsheetGear.IRange[] EvaluateRanges(string formula)
	{
		return this.inner.EvaluateRanges(formula);
	}
	public object EvaluateValue(string formula)
	{
		return this.inner.EvaluateValue(formula);
	}
	public object[] EvaluateValues(string formula)
	{
		return this.inner.EvaluateValues(formula);
	}
	public SpreadsheetGear.ISheet MoveAfter(SpreadsheetGear.ISheet sheet)
	{
		return this.inner.MoveAfter(sheet);
	}
	public SpreadsheetGear.ISheet MoveBefore(SpreadsheetGear.ISheet sheet)
	{
		return this.inner.MoveBefore(sheet);
	}
	public void Select()
	{
		this.inner.Select();
	}
	internal SheetProxy(Worksheet sheet)
	{
		this.inner = sheet;
	}
	internal Worksheet GetSheet()
	{
		return this.inner;
	}
}
internal struct RgbColor
{
	/// <summary>
	/// Channels are fractions where 1.0 means a full byte. The constructor and setters accept any
	/// double.
	/// </summary>
	private double red;
	private double green;
	private double blue;
	/// <summary>
	/// Equality compares the doubles exactly, so values that differ only by rounding are unequal.
	/// GetHashCode combines the same three fields to stay consistent with it.
	/// </summary>
	public override bool Equals(object o)
	{
		return o is RgbColor && this == (RgbColor)o;
	}
	public override int GetHashCode()
	{
		return HashHelper.Combine(this.red.GetHashCode(), this.green.GetHashCode(), this.blue.GetHashCode());
	}
	public static bool operator ==(RgbColor left, RgbColor right)
	{
		return left.red == right.red && left.green == right.green && left.blue == right.blue;
	}
	public static bool operator !=(RgbColor left, RgbColor right)
	{
		return !(left == right);
	}
	internal RgbColor(SpreadsheetGear.Color color)
	{
		// The factor is 1/255, so byte 255 becomes 1.0 and 51 becomes 0.2.
		this.red = (double)color.R * 0.00392156862745098;
		this.green = (double)color.G * 0.00392156862745098;
		this.blue = (double)color.B * 0.00392156862745098;
	}
	internal RgbColor(double red, double green, double blue)
	{
		this.red = red;
		this.green = green;
		this.blue = blue;
	}
	internal void Clamp()
	{
		MathUtil.NormalizeInPlace(ref this.red);
		MathUtil.NormalizeInPlace(ref this.green);
		MathUtil.NormalizeInPlace(ref this.blue);
	}
	internal double Red
	{
		get
		{
			return this.red;
		}
		set
		{
			this.red = value;
		}
	}
	internal double Green
	{
		get
		{
			return this.green;
		}
		set
		{
			this.green = value;
		}
	}
	internal double Blue
	{
		get
		{
			return this.blue;
		}
		set
		{
			this.blue = value;
		}
	}
	/// <summary>
	/// Only the low 24 bits are read, so any alpha byte is dropped. For 0x336699 the channels
	/// become 0.2, 0.4 and 0.6.
	/// </summary>
	internal void SetArgb(int rgb)
	{
		this.red = (double)(rgb >> 16 & 255) * 0.00392156862745098;
		this.green = (double)(rgb >> 8 & 255) * 0.00392156862745098;
		this.blue = (double)(rgb & 255) * 0.00392156862745098;
	}
	internal SpreadsheetGear.Color ToColor(int alpha)
	{
		// Each channel is scaled back by 255 and rounded, so 0.2 gives 51. The opaque colour is
		// then rebuilt with the given alpha.
		return SpreadsheetGear.Color.FromArgb(alpha, SpreadsheetGear.Color.FromArgb((int)System.Math.Round(this.red * 255.0), (int)System.Math.Round(this.green * 255.0), (int)System.Math.Round(this.blue * 255.0)));
	}
	internal SpreadsheetGear.Color ToColor()
	{
		return this.ToColor(255);
	}
	internal SpreadsheetGear.Color ToColor(double alpha)
	{
		// Alpha 0.5 gives 127.5, which Math.Round sends to the even 128.
		return this.ToColor((int)System.Math.Round(alpha * 255.0));
	}
	internal HslColor ToHsl()
	{
		// The else branches are sound because min and max start equal, so no channel can be both
		// below min and above max.
		double min = this.Red;
		double max = min;
		if (this.Green < min)
		{
			min = this.Green;
		}
		else
		{
			if (this.Green > max)
			{
				max = this.Green;
			}
		}
		if (this.Blue < min)
		{
			min = this.Blue;
		}
		else
		{
			if (this.Blue > max)
			{
				max = this.Blue;
			}
		}
		// For (1, 0.5, 0) this gives max 1, min 0, delta 1, lightness 0.5 and saturation 1, and
		// because red is max the hue is 30 degrees. A zero delta is a grey and keeps hue and
		// saturation at 0.
		double delta = max - min;
		double lightness = (max + min) * 0.5;
		double saturation = 0.0;
		double hue = 0.0;
		if (delta != 0.0)
		{
			double scale = 60.0 / delta;
			saturation = ((lightness <= 0.5) ? (delta / (max + min)) : (delta / (2.0 - max - min)));
			// On ties red is tested first, then green.
			if (this.Red == max)
			{
				hue = (this.Green - this.Blue) * scale;
			}
			else
			{
				if (this.Green == max)
				{
					hue = 120.0 + (this.Blue - this.Red) * scale;
				}
				else
				{
					hue = 240.0 + (this.Red - this.Green) * scale;
				}
			}
			// When red is max and blue is above green the hue goes negative: (1, 0, 0.5) gives
			// -30, which wraps to 330.
			if (hue < 0.0)
			{
				hue += 360.0;
			}
		}
		// The hue goes out as a fraction of a turn, as ThemeColor keeps it.
		return new HslColor(hue / 360.0, saturation, lightness);
	}
}
/// <summary>
/// A colour as hue, saturation and luminance, each 0 to 1; the hue is a fraction of a turn, so
/// 120 degrees is 1/3.
/// </summary>
internal struct HslColor
{
	internal double Hue;
	internal double Saturation;
	internal double Luminance;
	internal HslColor(double hue, double saturation, double luminance)
	{
		this.Hue = hue;
		this.Saturation = saturation;
		this.Luminance = luminance;
	}
	internal RgbColor ToRgb()
	{
		// Zero saturation is a grey, with each channel equal to the luminance.
		if (this.Saturation == 0.0)
		{
			return new RgbColor(this.Luminance, this.Luminance, this.Luminance);
		}
		// q and p are the highest and lowest channel values. Luminance 0.5 and saturation 1 give q
		// 1 and p 0.
		double q = this.Luminance <= 0.5 ? this.Luminance * (1.0 + this.Saturation) : this.Luminance + this.Saturation - this.Luminance * this.Saturation;
		double p = 2.0 * this.Luminance - q;
		// Red and blue sample the hue a third of a turn ahead of and behind green.
		return new RgbColor(HueToChannel(p, q, this.Hue + 1.0 / 3.0), HueToChannel(p, q, this.Hue), HueToChannel(p, q, this.Hue - 1.0 / 3.0));
	}
	internal SpreadsheetGear.Color ToColor(double alpha)
	{
		return this.ToRgb().ToColor(alpha);
	}
	/// <summary>
	/// Maps a hue offset to one channel along a trapezoid: it rises from p to q over the first
	/// sixth, stays at q up to one half, falls back to p by two thirds, then stays at p. One wrap
	/// covers the offsets ToRgb passes when Hue is between 0 and 1. Hue 1/12 with p 0 and q 1
	/// yields 0.5, so (1, 0.5, 0) round-trips.
	/// </summary>
	private static double HueToChannel(double p, double q, double hue)
	{
		if (hue < 0.0)
		{
			hue += 1.0;
		}
		if (hue > 1.0)
		{
			hue -= 1.0;
		}
		if (hue < 1.0 / 6.0)
		{
			return p + (q - p) * 6.0 * hue;
		}
		if (hue < 0.5)
		{
			return q;
		}
		if (hue < 2.0 / 3.0)
		{
			return p + (q - p) * (2.0 / 3.0 - hue) * 6.0;
		}
		return p;
	}
}
