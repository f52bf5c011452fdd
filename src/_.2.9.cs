/*
 * Supplies the text-measurement and unit-conversion base used to lay out cell text, charts and
 * shapes. It also includes helpers that fit rotated text boxes, build text runs from fonts and
 * render a chart onto a drawing target. sg_왏 measures digit widths for a font, then derives pixel,
 * point, twip and column-unit factors from DPI and zoom. Its conversions, margins and measuring
 * calls depend on those factors, so its initializer must run first. sg_솥 holds static geometry and
 * font helpers. sg_얈 and its list hold the font and text of each run. sg_윖 is the disposable
 * target that sg_뭭 draws a chart onto.
 */
using System.Collections.Generic;
using System.Reflection;

internal struct sg_몦
{
	/// <summary>
	/// Shared empty value; the static constructor sets it to NoCellIcon with 엀 of 0, so it never
	/// carries a default enum value.
	/// </summary>
	internal static readonly sg_몦 fek;

	internal SpreadsheetGear.Icon fel;

	internal int 엀;

	static sg_몦()
	{
		fek = default(sg_몦);
		fek.쓹();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쐲()
	{
		return !(fel == SpreadsheetGear.Icon.NoCellIcon);
	}

	internal void 쐲(sg_몦 A_0)
	{
		fel = A_0.fel;
		엀 = A_0.엀;
	}

	internal void 쓹()
	{
		fel = SpreadsheetGear.Icon.NoCellIcon;
		엀 = 0;
	}
}

/// <summary>
/// Binds a chart to a renderer; subclasses supply only the drawing target through ᩌ.
/// </summary>
internal abstract class sg_뭭 : afb
{
	private SpreadsheetGear.Charts.IChart chart;

	[System.Runtime.CompilerServices.SpecialName]
	private sg_㵇 쐲()
	{
		return (sg_㵇)(object)chart;
	}

	internal sg_뭭(SpreadsheetGear.Charts.IChart A_0)
	{
		chart = A_0;
	}

	/// <summary>
	/// The painter's canvas size comes from the chart's own size, converted by A_0's 정 and 죜
	/// overloads. The painter is sized before it draws into the target, and the using block
	/// disposes the target even if painting throws.
	/// </summary>
	internal void 쐲(sg_왏 A_0)
	{
		sg_㵇.ajn size = 쐲().정();
		sg_ᢾ painter = new sg_ᢾ(this);
		painter.춆().쓹(sg_ᯚ.칍);
		using (sg_윖 target = ᩌ(A_0))
		{
			int width = A_0.정(size.켔());
			int height = A_0.죜(size.칍());
			painter.쓹(width, height);
			painter.쐲(target);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	SpreadsheetGear.Charts.IChart afb.쐲()
	{
		return chart;
	}

	internal abstract sg_윖 ᩌ(sg_왏 A_0);
}

internal class sg_솥
{
	private sealed class RotationState
	{
		public float Angle;
		public double Width;
		public double Height;
	}

	private sealed class RotationSearch
	{
		public double Width;
		public double BestArea;
		public double Height;
		public sg_솥.RotationState State;

		/// <summary>
		/// Tries a trial height against the fixed full width, rotates both and scores the product.
		/// The best area seen is written into State as a side effect, so after the search State
		/// holds the winning size whatever value the search routine finally returns. Negating the
		/// area makes the lowest returned value match the largest area.
		/// </summary>
		internal double EvaluateHeight(double A_0)
		{
			double width = Width;
			sg_솥.Rotate(State.Angle, ref width, ref A_0);
			double area = width * A_0;
			if (area > BestArea)
			{
				BestArea = area;
				State.Width = width;
				State.Height = A_0;
			}

			return -area;
		}

		/// <summary>
		/// Mirror of EvaluateHeight: the trial value is the width and the full height stays fixed.
		/// </summary>
		internal double EvaluateWidth(double A_0)
		{
			double height = Height;
			sg_솥.Rotate(State.Angle, ref A_0, ref height);
			double area = A_0 * height;
			if (area > BestArea)
			{
				BestArea = area;
				State.Width = A_0;
				State.Height = height;
			}

			return -area;
		}
	}

	private static readonly float[] dashPattern1 = new float[] { 4f, 3f };

	private static readonly float[] dashPattern2 = new float[] { 4f, 3f, 1f, 3f };

	private static readonly float[] dashPattern3 = new float[] { 3f, 1f, 1f, 1f, 1f, 1f };

	private static readonly float[] dashPattern4 = new float[] { 8f, 3f };

	private static readonly float[] dashPattern5 = new float[] { 8f, 3f, 1f, 3f };

	private static readonly float[] dashPattern6 = new float[] { 8f, 3f, 1f, 3f, 1f, 3f };

	private static readonly float[] dashPattern7 = new float[] { 1f, 3f };

	private static readonly float[] dashPattern8 = new float[] { 3f, 1f };

	private static readonly float[] dashPattern9 = new float[] { 3f, 1f, 1f, 1f };

	private static readonly float[] dashPattern10 = new float[] { 1f, 1f };

	internal static readonly SpreadsheetGear.Color 쯸 = SpreadsheetGear.SystemColors.WindowText;

	internal static readonly SpreadsheetGear.Color 첿 = SpreadsheetGear.SystemColors.WindowText;

	internal static readonly SpreadsheetGear.Color 춆 = SpreadsheetGear.Color.FromArgb(192, 192, 192);

	internal static readonly SpreadsheetGear.Color 칍 = SpreadsheetGear.SystemColors.Window;

	internal static readonly SpreadsheetGear.Color 켔 = SpreadsheetGear.SystemColors.WindowText;

	/// <summary>
	/// Returns the length of the diagonal of a box at angle A_0 fitted within width A_1 and height
	/// A_2. Exactly 45 degrees uses the shorter side for both legs. Otherwise the longer side is
	/// projected by cos and sin, and the leg that would overflow is clamped and the other scaled to
	/// match. Example: at 0 degrees cos is 1 and sin is 0, so num is A_1, num2 is 0 and the result
	/// is A_1.
	/// </summary>
	internal static float 쐲(float A_0, float A_1, float A_2)
	{
		A_0 = System.Math.Abs(A_0);
		double num;
		double num2;
		if (A_0 == 45.0)
		{
			num = (num2 = System.Math.Min(A_1, A_2));
		}
		else
		{
			double num3 = ((double)A_0 * 3.141592653589793) / 180.0;
			double num4 = System.Math.Cos(num3);
			double num5 = System.Math.Sin(num3);
			double num6 = (double)System.Math.Max(A_1, A_2);
			double num7 = num6 * num4;
			double num8 = num6 * num5;
			if (num7 > num8)
			{
				num = (double)A_1;
				double num9 = (double)A_1 / num7;
				num2 = num8 * num9;
			}
			else
			{
				num2 = (double)A_2;
				double num10 = (double)A_2 / num8;
				num = num7 * num10;
			}
		}

		return (float)System.Math.Sqrt(sg_죜.쐲(num, 2.0) + sg_죜.쐲(num2, 2.0));
	}

	/// <summary>
	/// Wraps the rectangle overload for a bare size; the position is filled from sg_쵎.fgv and
	/// discarded, and only the new width and height are written back.
	/// </summary>
	internal static void 쐲(float A_0, ref float A_1, ref float A_2)
	{
		sg_쵎 bounds = sg_쵎.fgv;
		bounds.엀(A_1);
		bounds.욇(A_2);
		쐲(A_0, ref bounds);
		A_1 = bounds.엀();
		A_2 = bounds.욇();
	}

	/// <summary>
	/// Finds the largest rotated box that fits the rectangle, then re-centres it. At 90 degrees
	/// only width and height swap. Otherwise the longer side is searched from 0 to its length with
	/// tolerance 0.0001, using the matching Evaluate callback. Example: left 10, width 100, best
	/// width 60 gives a new left of 10 + (100 - 60) * 0.5 = 30.
	/// </summary>
	internal static void 쐲(float A_0, ref sg_쵎 A_1)
	{
		sg_솥.RotationState state = new sg_솥.RotationState();
		state.Angle = A_0;
		state.Angle = System.Math.Abs(state.Angle);
		double num = A_1.쐲();
		double num2 = A_1.쓹();
		double num3 = A_1.엀();
		double num4 = A_1.욇();
		state.Width = num3;
		state.Height = num4;
		if (state.Angle == 90.0)
		{
			state.Width = num4;
			state.Height = num3;
		}
		else
		{
			sg_솥.RotationSearch search = new sg_솥.RotationSearch();
			search.State = state;
			bool flag = num4 > num3;
			search.BestArea = double.NegativeInfinity;
			search.Width = num3;
			search.Height = num4;
			if (flag)
			{
				sg_죜.쐲(0.0, num4, 0.0001, out search.Height, new sg_죜.l(search.EvaluateHeight));
			}
			else
			{
				sg_죜.쐲(0.0, num3, 0.0001, out search.Width, new sg_죜.l(search.EvaluateWidth));
			}
		}

		A_1.쐲((float)(num + ((num3 - state.Width) * 0.5)));
		A_1.쓹((float)(num2 + ((num4 - state.Height) * 0.5)));
		A_1.엀((float)state.Width);
		A_1.욇((float)state.Height);
	}

	/// <summary>
	/// Returns symmetric left/right and top/bottom insets for the measuring context A_1. 풅, 핌 and 텩
	/// convert fixed values through the renderer. 혓 uses a quarter of A_2 horizontally and a tenth
	/// vertically, with floors of 3% and 1% of the zoom value. Example: A_2 20 at zoom 100 gives 5
	/// and 2. Unknown contexts get zero insets.
	/// </summary>
	internal static sg_좤 쐲(sg_왏 A_0, sg_샞 A_1, float A_2)
	{
		float top;
		float bottom;
		float right;
		float left;
		switch (A_1)
		{
			case sg_샞.풅:
				left = (right = A_0.정(7.2));
				top = (bottom = A_0.죜(3.6));
				break;
			case sg_샞.핌:
				left = (right = A_0.정(1.8));
				top = (bottom = A_0.죜(0.0));
				break;
			case sg_샞.혓:
			{
				double num = (double)A_2 * 0.25;
				double num2 = (double)A_2 * 0.1;
				double num3 = (double)A_0.칍() * 0.01;
				left = (right = (float)System.Math.Max(num, 3.0 * num3));
				top = (bottom = (float)System.Math.Max(num2, num3));
				break;
			}
			case sg_샞.훚:
				left = (right = 3f);
				top = (bottom = 2f);
				break;
			case sg_샞.힡:
				left = (right = 3f);
				top = (bottom = 0f);
				break;
			case sg_샞.텩:
				left = (right = A_0.정(2.0));
				top = (bottom = 0f);
				break;
			default:
				top = (bottom = (right = (left = 0f)));
				break;
		}

		return new sg_좤(left, top, right, bottom);
	}

	/// <summary>
	/// The correction term divides by cos² - sin², which is zero at 45 degrees, so 45 is nudged to
	/// 44.99. At 0 degrees the factor num6 is 0 and the size comes back unchanged.
	/// </summary>
	private static void Rotate(float A_0, ref double A_1, ref double A_2)
	{
		if ((double)A_0 == 45.0)
		{
			A_0 = 44.99f;
		}

		double num = ((double)A_0 * 3.141592653589793) / 180.0;
		double num2 = System.Math.Cos(num);
		double num3 = System.Math.Sin(num);
		double num4 = (A_1 * num2) + (A_2 * num3);
		double num5 = (A_2 * num2) + (A_1 * num3);
		double num6 = (num2 * num3) / (sg_죜.쐲(num2, 2.0) - sg_죜.쐲(num3, 2.0));
		double num7 = num6 * ((A_2 * num2) - (A_1 * num3));
		double num8 = num6 * ((A_1 * num2) - (A_2 * num3));
		num4 -= num7 * 2.0;
		num5 -= num8 * 2.0;
		A_1 = num4;
		A_2 = num5;
	}

	/// <summary>
	/// A result of -1 from the 쓹 lookup means no colour resolves for the font's colour index, and
	/// the static default 첿 is used instead.
	/// </summary>
	internal static SpreadsheetGear.Color 쓹(sg_臧 A_0)
	{
		if (A_0.훚().쓹(A_0.千(), true) == -1)
		{
			return 첿;
		}

		return A_0.훚().쐲(A_0.千(), true);
	}

	/// <summary>
	/// Only a Single underline sets the underline flag; double and accounting underlines leave it
	/// clear.
	/// </summary>
	internal static sg_밴 쐲(SpreadsheetGear.IFont A_0)
	{
		sg_밴 style = sg_밴.쐲;
		if (A_0.Bold)
		{
			style |= sg_밴.쓹;
		}

		if (A_0.Italic)
		{
			style |= sg_밴.엀;
		}

		if (A_0.Strikethrough)
		{
			style |= sg_밴.읎;
		}

		if (A_0.Underline == SpreadsheetGear.UnderlineStyle.Single)
		{
			style |= sg_밴.욇;
		}

		return style;
	}

	internal static sg_밴 쐲(sg_臧 A_0)
	{
		sg_밴 style = sg_밴.쐲;
		if (A_0.쿛())
		{
			style |= sg_밴.쓹;
		}

		if (A_0.풅())
		{
			style |= sg_밴.엀;
		}

		if (A_0.ᝨ())
		{
			style |= sg_밴.읎;
		}

		if (A_0.ᦽ() == SpreadsheetGear.UnderlineStyle.Single)
		{
			style |= sg_밴.욇;
		}

		return style;
	}

	internal static void 쐲(SpreadsheetGear.Shapes.ITextFrame A_0, out sg_겨 A_1, out sg_겨.abq[] A_2)
	{
		// Reads the text and run arrays from the first element of the frame's collection; the
		// frame must be an sg_攤, or the cast yields null and the call fails.
		sg_攤 textFrame = (object)A_0 as sg_攤;
		textFrame.쐲(0).쐲(out A_1, out A_2);
	}

	/// <summary>
	/// When the first run begins after offset 0, a run for font A_1 starting at 0 is prepended so
	/// the leading characters have a font. Example: runs starting at 3 and 8 become runs at 0, 3
	/// and 8. Null, empty, or already starting at 0 leave the array untouched.
	/// </summary>
	internal static void 쐲(ref sg_겨.abq[] A_0, sg_臧 A_1)
	{
		if (A_0 == null)
		{
			return;
		}

		int num = A_0.Length;
		if (num <= 0 || A_0[0].쓹() <= 0)
		{
			return;
		}

		sg_겨.abq[] array = new sg_겨.abq[num + 1];
		sg_㣕.쐲((System.Array)A_0, 0, (System.Array)array, 1, num);
		array[0] = new sg_겨.abq(0, A_1);
		A_0 = array;
	}

	internal static float 쐲(double A_0)
	{
		return (float)A_0;
	}
}
/// <summary>
/// Factory for measuring contexts, shared through a lazily created singleton.
/// </summary>
internal abstract class sg_쌳
{
	internal class afe : sg_쌳
	{
		internal override sg_왏 녒()
		{
			return new sg_㜏();
		}

		/// <summary>
		/// Accepts only an exact sg_㜏 instance, not a subclass. That instance decides by comparing
		/// its digit mode, zoom and font with the arguments.
		/// </summary>
		internal override bool 눙(sg_왏 A_0, bool A_1, int A_2, sg_臧 A_3)
		{
			if (A_0 != null && A_0.GetType() == typeof(sg_㜏))
			{
				return A_0.쐲(A_1, A_2, A_3);
			}

			return false;
		}
	}

	private static sg_쌳 instance;

	internal abstract sg_왏 녒();

	internal abstract bool 눙(sg_왏 A_0, bool A_1, int A_2, sg_臧 A_3);

	internal static sg_쌳 쐲()
	{
		if (instance == null)
		{
			instance = new sg_쌳.afe();
		}

		return instance;
	}

	/// <summary>
	/// Both arguments are ignored; every caller gets the same singleton.
	/// </summary>
	internal static sg_쌳 쐲(sg_쉬 A_0, sg_鴜 A_1)
	{
		return sg_쌳.쐲();
	}
}

internal abstract class sg_쏺
{
	internal double 쐲;

	internal double 쓹;

	internal abstract void 횢();
}

internal class sg_얈
{
	[DefaultMember("Item")]
	internal class aff
	{
		private readonly sg_펆 owner;

		private readonly List<sg_얈> items;

		internal aff(sg_펆 A_0)
		{
			owner = A_0;
			items = new List<sg_얈>();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_얈 쐲(int A_0)
		{
			return items[A_0];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void 쓹(int A_0)
		{
			items.Capacity = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int 쐲()
		{
			return items.Count;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_얈 쓹()
		{
			return 쐲(0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 엀()
		{
			return 쐲() > 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal List<sg_얈> 욇()
		{
			return items;
		}

		/// <summary>
		/// A single run returns its own text, which may be null. Otherwise every run's text is
		/// appended through an sg_겨 builder.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal string 읎()
		{
			if (쐲() == 1)
			{
				return 쓹().정();
			}

			sg_겨 builder = new sg_겨(0);
			for (int i = 0; i < 쐲(); i++)
			{
				string text = 욇()[i].정();
				builder.읎(text);
			}

			return builder.ToString();
		}

		internal sg_얈 정()
		{
			sg_얈 run = new sg_얈();
			items.Add(run);
			return run;
		}

		/// <summary>
		/// Resizes to A_0 runs and then resets each one to default font settings and null text,
		/// including runs that already existed.
		/// </summary>
		internal void 엀(int A_0)
		{
			욇(A_0);
			for (int i = 0; i < A_0; i++)
			{
				items[i].죜();
			}
		}

		/// <summary>
		/// Shrinking drops runs from the end. Growing first raises the capacity, then appends new
		/// runs, which start with no text or font until they are reset or assigned.
		/// </summary>
		internal void 욇(int A_0)
		{
			if (A_0 < 쐲())
			{
				items.RemoveRange(A_0, 쐲() - A_0);
				return;
			}

			if (쐲() < A_0)
			{
				쓹(A_0);
			}

			while (쐲() < A_0)
			{
				정();
			}
		}
	}

	private string text;

	private string fontName;

	private float fontSize;

	private sg_밴 fontStyle;

	private SpreadsheetGear.Color color;

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Color 쐲()
	{
		return color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(SpreadsheetGear.Color A_0)
	{
		color = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쓹()
	{
		return !string.IsNullOrEmpty(정());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string 엀()
	{
		return fontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(string A_0)
	{
		fontName = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float 욇()
	{
		return fontSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(float A_0)
	{
		fontSize = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_밴 읎()
	{
		return fontStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(sg_밴 A_0)
	{
		fontStyle = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string 정()
	{
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쓹(string A_0)
	{
		text = A_0;
	}

	/// <summary>
	/// Defaults are Arial, 10 points, plain style and the system WindowText colour.
	/// </summary>
	internal void 죜()
	{
		text = null;
		fontName = "Arial";
		fontSize = 10f;
		fontStyle = sg_밴.쐲;
		color = SpreadsheetGear.SystemColors.WindowText;
	}

	internal void 쐲(string A_0, float A_1, sg_밴 A_2, SpreadsheetGear.Color A_3)
	{
		쐲(A_0);
		쐲(A_1);
		쐲(A_2);
		쐲(A_3);
	}

	internal void 쐲(SpreadsheetGear.IFont A_0)
	{
		쐲(A_0, A_0.Color);
	}

	internal void 쐲(SpreadsheetGear.IFont A_0, SpreadsheetGear.Color A_1)
	{
		sg_밴 style = sg_솥.쐲(A_0);
		쐲(A_0.Name, (float)A_0.Size, style, A_1);
	}

	/// <summary>
	/// The font size is stored in twentieths of a point, so 220 becomes 11 points.
	/// </summary>
	internal void 쐲(sg_臧 A_0)
	{
		string name = A_0.핌();
		float size = (float)A_0.펾() / 20f;
		sg_밴 style = sg_솥.쐲(A_0);
		SpreadsheetGear.Color fontColor = sg_솥.쓹(A_0);
		쐲(name, size, style, fontColor);
	}
}
/// <summary>
/// Measuring context: fonts are measured through the abstract members, and the results are turned
/// into conversion factors between pixels, points, twips and column units.
/// </summary>
internal abstract class sg_왏
{
	private sg_뛃 workbookSet;

	private sg_쥫 cachedPath;

	protected sg_정 ffd;

	/// <summary>
	/// Reused font key; each 쐲(string, sg_밴, float) call overwrites it before the lookup.
	/// </summary>
	private sg_쓁 fontKey = new sg_쓁();

	private int standardHeight;

	private double cellPadding;

	private double digitWidth;

	private int standardWidth;

	private bool fontBold;

	private int fontAttribute;

	private int fontSizeTwips;

	private bool fontItalic;

	private string fontName;

	private bool fontStrikethrough;

	/// <summary>
	/// When set, each measuring string is doubled, so digitWidth spans two zeros; 엀(int) halves its
	/// product to compensate.
	/// </summary>
	private bool doubleDigits;

	private double digitWidthPerUnit;

	private double pointsPerUnit;

	private double zoomedPixelsPerTwip;

	private double zoomTwipFactor;

	private double unitsPerPixel;

	private double unitsPerPoint;

	private double twipZoomFactor;

	private double pointsPerPixelX;

	private double pixelsPerPointX;

	private double pointsPerPixelY;

	private double pixelsPerPointY;

	private double pixelsPerTwipY;

	private double unzoomedPixelsPerTwipX;

	private double unzoomedPixelsPerTwipY;

	private double inverseZoom;

	private double inverseDigitWidth;

	private double characterWidth;

	private double dpiX;

	private double dpiY;

	private int zoom;

	internal abstract sg_쥫 __n3fc86701842954e237ce46cb();

	internal abstract int __n9e5648ed033015db25713a1a(sg_샞 A_0, sg_臧 A_1);

	internal abstract void __n67d7f93e32733273747f3aa9(SpreadsheetGear.IPageSetup A_0);

	internal abstract void __ncccfbf41188bb7b9c99d6adf(sg_뛃 A_0, sg_臧 A_1, bool A_2, int A_3);

	internal abstract void __nfd5e386919bbc57e8b0074f4(SpreadsheetGear.Charts.IChart A_0);

	internal abstract void __n3f38253a3c3e99b6e7f0eede(sg_샞 A_0, string A_1, sg_臧 A_2, out float A_3, out float A_4);

	internal abstract void __ncaf488c45cb5f17f318568d1(sg_샞 A_0, string A_1, sg_臧 A_2, float A_3, out float A_4, out float A_5);

	internal abstract void __n7d2eea6f40a081af6bcdbed9(sg_샞 A_0, sg_겨.abq[] A_1, ref sg_겨 A_2, sg_롑 A_3, float A_4, out float A_5, out float A_6);

	internal abstract void Ⱝ(sg_샞 A_0, string A_1, sg_臧 A_2, out float A_3, out float A_4);

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract bool __n2f253d804583f1a6dd2fd388();

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쓁 즣()
	{
		return fontKey;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string 쩪()
	{
		string text = "00000000";
		if (doubleDigits)
		{
			text += "00000000";
		}

		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string 쬱()
	{
		string text = "0000000";
		if (doubleDigits)
		{
			text += "0000000";
		}

		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string 쯸()
	{
		string text = "0";
		if (doubleDigits)
		{
			text += "0";
		}

		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 첿()
	{
		return zoomTwipFactor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_뛃 춆()
	{
		return workbookSet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 칍()
	{
		return zoom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 욇()
	{
		return standardHeight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 읎()
	{
		return standardWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 정()
	{
		return dpiX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 죜()
	{
		return dpiY;
	}

	/// <summary>
	/// Recomputes every zoom-dependent factor only when the zoom actually changes, so dpiX and dpiY
	/// must be set first. Example: dpi 96, zoom 100 gives pointsPerPixelX 0.75, pixelsPerPointX
	/// 1.333 and pixelsPerTwipY 0.0667.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(int A_0)
	{
		if (zoom != A_0)
		{
			zoom = A_0;
			inverseZoom = 100.0 / (double)zoom;
			pointsPerPixelY = 72.0 / dpiY * 100.0 / (double)zoom;
			pixelsPerPointY = dpiY / 72.0 * (double)zoom / 100.0;
			pixelsPerTwipY = dpiY / 1440.0 * (double)zoom / 100.0;
			unzoomedPixelsPerTwipX = dpiX / 1440.0;
			unzoomedPixelsPerTwipY = dpiY / 1440.0;
			zoomTwipFactor = (double)zoom / 2000.0;
			zoomedPixelsPerTwip = zoomTwipFactor * dpiY / 72.0;
			twipZoomFactor = 2000.0 / (double)zoom;
			pointsPerPixelX = 72.0 / dpiX * 100.0 / (double)zoom;
			pixelsPerPointX = dpiX / 72.0 * (double)zoom / 100.0;
		}
	}

	/// <summary>
	/// DPI is stored before the zoom setter because the factors depend on it. Digit width is the
	/// width of eight zeros minus seven zeros; padding is one zero's width minus that. Example: 58,
	/// 51 and 12 pixels give digitWidth 7 and cellPadding 5. Without a font, only default font
	/// fields are set and the digit metrics are not computed.
	/// </summary>
	internal virtual void 쐲(sg_뛃 A_0, sg_臧 A_1, bool A_2, int A_3, double A_4, double A_5)
	{
		workbookSet = A_0;
		doubleDigits = A_2;
		dpiX = A_4;
		dpiY = A_5;
		쐲(A_3);
		if (A_1 != null)
		{
			fontBold = A_1.쿛();
			fontAttribute = A_1.툰();
			fontSizeTwips = A_1.펾();
			fontItalic = A_1.풅();
			fontName = A_1.핌();
			fontStrikethrough = A_1.ᝨ();
			float width;
			float height;
			__n3f38253a3c3e99b6e7f0eede(sg_샞.혓, 쩪(), A_1, out width, out height);
			double num = width;
			__n3f38253a3c3e99b6e7f0eede(sg_샞.혓, 쬱(), A_1, out width, out height);
			digitWidth = num - (double)width;
			__n3f38253a3c3e99b6e7f0eede(sg_샞.혓, 쯸(), A_1, out width, out height);
			cellPadding = (double)width - digitWidth;
			digitWidthPerUnit = 0.00390625 * digitWidth;
			unitsPerPixel = 256.0 / digitWidth;
			inverseDigitWidth = 1.0 / digitWidth;
			characterWidth = digitWidth;
			pointsPerUnit = (digitWidthPerUnit * 72.0) / A_4;
			unitsPerPoint = (unitsPerPixel * A_4) / 72.0;
			standardWidth = 쐲(num + (pixelsPerPointX * 1.5));
			standardHeight = 쩪(__n9e5648ed033015db25713a1a(sg_샞.읎, A_1));
			return;
		}

		fontBold = false;
		fontAttribute = 0;
		fontSizeTwips = 11;
		fontItalic = false;
		fontName = "Calibri";
		fontStrikethrough = false;
	}

	/// <summary>
	/// Releases the cached path so the next call to 켔 builds a fresh one.
	/// </summary>
	internal virtual void __nabce6c353b41251e678f072f()
	{
		if (cachedPath != null)
		{
			cachedPath.흩();
			cachedPath = null;
		}
	}

	/// <summary>
	/// True only if the digit mode, zoom and every stored font attribute match, meaning the cached
	/// metrics still apply.
	/// </summary>
	internal bool 쐲(bool A_0, int A_1, sg_臧 A_2)
	{
		if (doubleDigits == A_0 && zoom == A_1 && fontSizeTwips == A_2.펾() && fontName.Equals(A_2.핌()) && fontBold == A_2.쿛() && fontAttribute == A_2.툰() && fontItalic == A_2.풅())
		{
			return fontStrikethrough == A_2.ᝨ();
		}

		return false;
	}

	internal void 쐲(float A_0, ref float A_1, ref float A_2)
	{
		// Rotates only for a non-zero angle within -90 to 90 and a positive width and height;
		// otherwise both sizes pass through unchanged.
		if (A_0 != 0f && A_0 >= -90f && A_0 <= 90f && A_1 > 0f && A_2 > 0f)
		{
			쓹(A_0, ref A_1, ref A_2);
		}
	}

	internal void 쓹(float A_0, ref float A_1, ref float A_2)
	{
		ffd.쐲((double)A_0);
		ffd.쐲(ref A_1, ref A_2);
	}

	internal aik 쐲(sg_얈 A_0)
	{
		string name = A_0.엀();
		sg_밴 style = A_0.읎();
		// Scales the run's point size by the zoom percent, so 10 points at zoom 150 becomes 15.
		float size = (float)((double)A_0.욇() * (double)칍() * 0.01);
		return 쐲(name, style, size);
	}

	internal aik 쐲(string A_0, sg_밴 A_1, float A_2)
	{
		// Converts points to pixels at dpiY / 72: 15 points at 96 dpi gives 20 pixels. The result
		// comes from the overridable lookup, which returns null here.
		float num = (float)((double)A_2 * 죜() * 0.013888888888888888);
		즣().쐲(춆().ⱥ(), A_0, A_1, num, A_2);
		return __n9c421f035518407d5ef38f65(즣());
	}

	internal virtual aik __n9c421f035518407d5ef38f65(sg_쓁 A_0)
	{
		return null;
	}

	/// <summary>
	/// Brackets the measurement with 㐫 and ㄏ on the chart's context; ㄏ is skipped if the inner call
	/// throws.
	/// </summary>
	internal void 쐲(sg_烍 A_0, ref sg_烍.yi A_1, sg_롑 A_2, sg_芮 A_3, int A_4, out float A_5, out float A_6, bool A_7)
	{
		sg_羒.ze context = A_0.읎().efx();
		context.ehj.㐫();
		sg_桀.戈 value = context.ehj.켔();
		쐲(A_0, ref A_1, A_2, A_3, value, A_4, out A_5, out A_6, A_7);
		context.ehj.ㄏ();
	}

	/// <summary>
	/// The workbook set's shared builder is cleared and refilled, so the text measured here is
	/// whatever this call formats. Formatting uses the 1904 date flag, and one of two flags chosen
	/// by whether the orientation is 255. Rich runs are kept only while the builder's text still
	/// matches the value. Non-empty runs are measured as runs; otherwise orientation 255 goes
	/// through Ⱝ and any other value is measured, then rotated.
	/// </summary>
	internal virtual void 쐲(sg_烍 A_0, ref sg_烍.yi A_1, sg_롑 A_2, sg_芮 A_3, sg_桀.戈 A_4, int A_5, out float A_6, out float A_7, bool A_8)
	{
		sg_臧 font = A_2.읎();
		sg_杹 chartData = A_0.dym;
		sg_暲 workbook = chartData.ᭋ();
		sg_뛃 owningSet = workbook.cby;
		owningSet.faa.쬱.정(0);
		sg_겨.abq[] runs = null;
		int orientation = A_2.켔();
		A_0.dyh.bdj[A_1.dyr].쐲(A_0, A_1.dyp, A_4, A_8);
		if (!A_4.ᭋ())
		{
			sg_芮.aaj formatFlags = 0;
			if (workbook.get_Date1904())
			{
				formatFlags |= sg_芮.aaj.쐲;
			}

			if (orientation != 255)
			{
				formatFlags |= sg_芮.aaj.쓹;
			}
			else
			{
				formatFlags |= sg_芮.aaj.엀;
			}

			A_3.쐲(workbook, A_4, ref owningSet.faa, formatFlags, 10, chartData.ᦽ().get_DisplayZeros());
			if (A_4.Ἦ())
			{
				runs = A_0.dyh.bdj[A_1.dyr].쓹(A_0, A_1.dyp);
				if (runs != null && !owningSet.faa.쬱.죜(ref A_4.dmk))
				{
					runs = null;
				}
			}
		}

		if (runs != null && runs.Length != 0)
		{
			__n7d2eea6f40a081af6bcdbed9(sg_샞.혓, runs, ref owningSet.faa.쬱, A_2, A_5, out A_6, out A_7);
			return;
		}

		string text = owningSet.faa.쬱.ToString();
		if (orientation == 255)
		{
			Ⱝ(sg_샞.혓, text, font, out A_6, out A_7);
			return;
		}

		__ncaf488c45cb5f17f318568d1(sg_샞.혓, text, font, A_5, out A_6, out A_7);
		쐲((float)orientation, ref A_6, ref A_7);
	}

	/// <summary>
	/// Lazily creates the path once and calls ᜰ on it before every return, so callers always
	/// receive the same instance after that call.
	/// </summary>
	internal sg_쥫 켔()
	{
		if (cachedPath == null)
		{
			cachedPath = __n3fc86701842954e237ce46cb();
		}

		cachedPath.ᜰ();
		return cachedPath;
	}

	internal sg_쥫 쐲(double A_0, sg_쵎 A_1)
	{
		sg_쥫 path = 켔();
		path.쐲(A_0, A_1);
		return path;
	}

	internal virtual void 쐲(sg_亙.fy A_0)
	{
		// Only the 정 and 죜 image kinds are accepted; any other kind throws.
		switch (A_0)
		{
			case sg_亙.fy.정:
			case sg_亙.fy.죜:
				break;
			default:
				throw new System.InvalidOperationException("Unsupported image type: " + A_0.ToString());
		}
	}

	internal virtual byte[] 쐲(byte[] A_0)
	{
		return null;
	}

	internal virtual bool 쐲(byte[] A_0, out float A_1, out float A_2, out float A_3, out float A_4, out float A_5, out float A_6)
	{
		A_5 = (A_6 = (A_1 = (A_2 = (A_3 = (A_4 = 0f)))));
		return false;
	}

	/// <summary>
	/// Uses the size recorded in the picture's own data when available, and falls back to the
	/// overridable 쓹 otherwise, which throws by default.
	/// </summary>
	internal void 쐲(SpreadsheetGear.Shapes.IPictureFormat A_0, out float A_1, out float A_2, out float A_3, out float A_4)
	{
		if (!((object)A_0 as sg_亙.ek.fu).쐲().쐲(out A_1, out A_2, out A_3, out A_4))
		{
			쓹(A_0, out A_1, out A_2, out A_3, out A_4);
		}
	}

	internal virtual void 쓹(SpreadsheetGear.Shapes.IPictureFormat A_0, out float A_1, out float A_2, out float A_3, out float A_4)
	{
		A_4 = (A_3 = (A_2 = (A_1 = 0f)));
		throw new System.InvalidOperationException("Unable to determine picture size.");
	}

	internal virtual void 쿛()
	{
	}

	internal int 쓹(int A_0)
	{
		return (int)System.Math.Round((double)A_0 * digitWidthPerUnit);
	}

	internal float 쐲(float A_0)
	{
		return (float)((double)A_0 * digitWidthPerUnit);
	}

	/// <summary>
	/// Picks a digit count from thresholds: below 999 gives 3, from 999 gives 4, and so on up to 7.
	/// Example: 1500 with digitWidth 7 and padding 5 gives 4 * 7 + 5 = 33 pixels.
	/// </summary>
	internal int 엀(int A_0)
	{
		int num = 3;
		if (A_0 >= 999)
		{
			num = 4;
			if (A_0 >= 9999)
			{
				num = 5;
				if (A_0 >= 99999)
				{
					num = 6;
					if (A_0 >= 999999)
					{
						num = 7;
					}
				}
			}
		}

		double num2 = (double)num * digitWidth;
		if (doubleDigits)
		{
			num2 *= 0.5;
		}

		return (int)System.Math.Ceiling(num2 + cellPadding);
	}

	internal double 욇(int A_0)
	{
		return (double)A_0 * digitWidthPerUnit * pointsPerPixelX;
	}

	/// <summary>
	/// Converts column units to a character count. Pixels are units * digitWidth / 256, minus
	/// padding and one point's pixels, divided by digitWidth and rounded to 2 places. Example: 2390
	/// units with digitWidth 7, padding 5 and 1.333 pixels per point give 8.43. Widths that do not
	/// exceed the padding give 0.
	/// </summary>
	internal double 읎(int A_0)
	{
		double num = (double)A_0 * digitWidthPerUnit;
		if (num > cellPadding + pixelsPerPointX)
		{
			return System.Math.Round((num - (cellPadding + pixelsPerPointX)) * inverseDigitWidth, 2);
		}

		return 0.0;
	}

	internal int 쐲(double A_0)
	{
		return (int)System.Math.Round(A_0 * unitsPerPixel);
	}

	internal int 정(int A_0)
	{
		// Pixels to twips horizontally: 10 pixels at 96 dpi and zoom 100 give 10 * 0.75 * 20 =
		// 150.
		return (int)System.Math.Round((double)A_0 * pointsPerPixelX * 20.0);
	}

	internal int 죜(int A_0)
	{
		return (int)System.Math.Round((double)A_0 * pointsPerPixelY * 20.0);
	}

	internal int 쓹(double A_0)
	{
		return (int)System.Math.Round(A_0 * pointsPerPixelY * 20.0);
	}

	internal int 엀(double A_0)
	{
		// Snaps the point value to whole pixels before converting to twips, so the result matches
		// what is drawn on screen.
		return (int)System.Math.Round(System.Math.Round(A_0 * pixelsPerPointX) * pointsPerPixelX * 20.0);
	}

	internal int 욇(double A_0)
	{
		return (int)System.Math.Round(System.Math.Round(A_0 * pixelsPerPointY) * pointsPerPixelY * 20.0);
	}

	internal int 즣(int A_0)
	{
		// Twips back to pixels: 150 twips is 7.5 points, which is 10 pixels at 96 dpi.
		return (int)System.Math.Round((double)A_0 * 0.05 * pixelsPerPointX);
	}

	internal int 쩪(int A_0)
	{
		return (int)System.Math.Round((double)A_0 * pixelsPerTwipY);
	}

	internal double 쬱(int A_0)
	{
		return (double)A_0 * 0.05;
	}

	internal double 쯸(int A_0)
	{
		return (double)A_0 * 0.05;
	}

	/// <summary>
	/// Inverse of 읎(int): 8.43 characters give (59.01 + 6.33) * 256 / 7, about 2390 units. The
	/// result is capped at 65535, and zero stays zero.
	/// </summary>
	internal int 읎(double A_0)
	{
		if (A_0 != 0.0)
		{
			return (int)System.Math.Min(System.Math.Round((A_0 * characterWidth + (cellPadding + pixelsPerPointX)) * unitsPerPixel), 65535.0);
		}

		return 0;
	}

	internal double 첿(int A_0)
	{
		return 쬱(정(A_0));
	}

	internal double 춆(int A_0)
	{
		return 쯸(죜(A_0));
	}

	/// <summary>
	/// Points to pixels through snapped twips, so rounding matches the 엀(double) path.
	/// </summary>
	internal int 정(double A_0)
	{
		return 즣(엀(A_0));
	}

	internal int 죜(double A_0)
	{
		return 쩪(욇(A_0));
	}
}
/// <summary>
/// Drawing target bound to a measuring context; it copies that context's zoom, using 100 when no
/// context is given.
/// </summary>
internal abstract class sg_윖 : System.IDisposable
{
	private sg_왏 renderer;

	private int zoom;

	private float scale;

	private bool firstFlag;

	private bool secondFlag;

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_왏 쐲()
	{
		return renderer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float 쓹()
	{
		return scale;
	}

	/// <summary>
	/// Drops only the context reference; subclasses release their own drawing resources.
	/// </summary>
	public virtual void Dispose()
	{
		renderer = null;
	}

	internal virtual void 쐲(sg_왏 A_0, bool A_1, bool A_2)
	{
		renderer = A_0;
		if (A_0 != null)
		{
			zoom = A_0.칍();
		}
		else
		{
			zoom = 100;
		}

		firstFlag = A_1;
		secondFlag = A_2;
	}

	internal abstract sg_볻 Ს(sg_픔 A_0);

	internal abstract void __nafba2418d6aec23dc4b24c07(sg_픔 A_0);

	internal abstract void __n1f54d5f58101309b7000c010(sg_픔 A_0);

	internal abstract void __nc884f80edf43e85d4e1ec6f7(sg_픔 A_0);

	internal abstract float ᯚ(ago A_0);

	internal abstract sg_쥫 ḯ(double A_0, sg_쵎 A_1);

	internal abstract sg_쨲 ᵨ(SpreadsheetGear.Color A_0, float A_1);

	internal abstract void ᬓ(sg_뤘 A_0, sg_쨲 A_1, int A_2, int A_3, int A_4, int A_5);

	internal abstract void Ỷ(sg_쨲 A_0, int A_1, int A_2, int A_3, int A_4);

	internal abstract void __n88b8a6da366ed92d53d428bb(sg_뤘 A_0, sg_쨲 A_1, sg_쫹[] A_2, int A_3, int A_4);

	internal abstract void __nce4045b819af53c6a76a54be(sg_뤘 A_0, sg_첇 A_1);

	internal abstract void __n6599c0cc51873ef758b36088(sg_뤘 A_0, sg_쨲 A_1, int A_2, int A_3, int A_4, int A_5);
}
