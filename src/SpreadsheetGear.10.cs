/// <summary>
/// Thin wrapper that forwards every member to the wrapped sheet and holds no state of its own.
/// </summary>
internal class SheetProxy : SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable
{
	private readonly kd inner;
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
	public SpreadsheetGear.IWorkbook Workbook
	{
		get
		{
			return this.inner.齗();
		}
	}
	public SpreadsheetGear.IWorkbookSet WorkbookSet
	{
		get
		{
			return this.inner.ꂽ();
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
	internal SheetProxy(kd sheet)
	{
		this.inner = sheet;
	}
	internal kd GetSheet()
	{
		return this.inner;
	}
}
internal struct RgbColor
{
	private double red;
	private double green;
	private double blue;
	public override bool Equals(object o)
	{
		return o is RgbColor && this == (RgbColor)o;
	}
	public override int GetHashCode()
	{
		return sg_䉔.裷(this.red.GetHashCode(), this.green.GetHashCode(), this.blue.GetHashCode());
	}
	public static bool operator ==(RgbColor left, RgbColor right)
	{
		// Exact double comparison, so colours that differ only by rounding error are unequal.
		return left.red == right.red && left.green == right.green && left.blue == right.blue;
	}
	public static bool operator !=(RgbColor left, RgbColor right)
	{
		return !(left == right);
	}
	internal RgbColor(SpreadsheetGear.Color color)
	{
		// 0.00392156862745098 is 1/255, so a byte channel maps to 0..1; 255 gives 1.0 and 128
		// gives about 0.502.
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
		sg_贩.親(ref this.red);
		sg_贩.親(ref this.green);
		sg_贩.親(ref this.blue);
	}
	internal double GetRed()
	{
		return this.red;
	}
	internal void SetRed(double value)
	{
		this.red = value;
	}
	internal double GetGreen()
	{
		return this.green;
	}
	internal void SetGreen(double value)
	{
		this.green = value;
	}
	internal double GetBlue()
	{
		return this.blue;
	}
	internal void SetBlue(double value)
	{
		this.blue = value;
	}
	internal void SetFromRgb(int rgb)
	{
		// Reads 0xRRGGBB with red in bits 16-23; bits above 23 are masked off and ignored.
		this.red = (double)(rgb >> 16 & 255) * 0.00392156862745098;
		this.green = (double)(rgb >> 8 & 255) * 0.00392156862745098;
		this.blue = (double)(rgb & 255) * 0.00392156862745098;
	}
	internal SpreadsheetGear.Color ToColor(int alpha)
	{
		// Channels are scaled back by 255 and rounded; values outside 0..1 give components outside
		// 0..255 unless Clamp ran first.
		return SpreadsheetGear.Color.FromArgb(alpha, (int)System.Math.Round(this.red * 255.0), (int)System.Math.Round(this.green * 255.0), (int)System.Math.Round(this.blue * 255.0));
	}
	internal SpreadsheetGear.Color ToColor()
	{
		return this.ToColor(255);
	}
	internal SpreadsheetGear.Color ToColor(double alpha)
	{
		// Alpha in 0..1 is rounded to a byte, e.g. 0.5 becomes 128.
		return this.ToColor((int)System.Math.Round(alpha * 255.0));
	}
	internal yp ToHsl()
	{
		// Min and max are found in one pass; the else branches are sound because a value below the
		// running min cannot also exceed the running max.
		double min = this.GetRed();
		double max = min;
		if (this.GetGreen() < min)
		{
			min = this.GetGreen();
		}
		else
		{
			if (this.GetGreen() > max)
			{
				max = this.GetGreen();
			}
		}
		if (this.GetBlue() < min)
		{
			min = this.GetBlue();
		}
		else
		{
			if (this.GetBlue() > max)
			{
				max = this.GetBlue();
			}
		}
		double delta = max - min;
		double lightness = (max + min) * 0.5;
		double saturation = 0.0;
		double hue = 0.0;
		// A grey (all channels equal) keeps hue and saturation at 0 and skips the divisions by
		// delta.
		if (delta != 0.0)
		{
			double scale = 60.0 / delta;
			// Saturation divides delta by max+min when lightness is at most 0.5, else by
			// 2-max-min; delta is non-zero here, so neither divisor is zero for channels in 0..1.
			saturation = ((lightness <= 0.5) ? (delta / (max + min)) : (delta / (2.0 - max - min)));
			if (this.GetRed() == max)
			{
				hue = (this.GetGreen() - this.GetBlue()) * scale;
			}
			else
			{
				if (this.GetGreen() == max)
				{
					hue = 120.0 + (this.GetBlue() - this.GetRed()) * scale;
				}
				else
				{
					hue = 240.0 + (this.GetRed() - this.GetGreen()) * scale;
				}
			}
			// Only the red-is-max branch can go negative, when blue exceeds green; e.g. (1, 0,
			// 0.5) gives -30, which wraps to 330.
			if (hue < 0.0)
			{
				hue += 360.0;
			}
		}
		return new yp(hue, saturation, lightness);
	}
}
