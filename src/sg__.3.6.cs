/*
 * Exposes the fill formatting of a shape range, taking each read from the first shape's fill and
 * sending each write through sg_팼.aea.븹 with the range and the forLine flag. Reads call CheckRead
 * and writes call CheckWrite before any fill is touched. "Defined" and Mixed answers compare the
 * first fill with the others through AllFillsMatch or AllShapesMatch. Each write captures its
 * arguments in a small private class and passes that class's Apply method to ModifyFills as an
 * Action<sg_풑>. Gradient styles are decoded into a kind, a variant, an angle and a stop array
 * before being applied.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using System;
using System.Collections.Generic;

internal partial class sg_펔 : sg_폋, IFillFormat
{
	/// <summary>
	/// Index 0 of this range supplies the fill that every getter reads.
	/// </summary>
	private readonly sg_폖 shapeRange;

	/// <summary>
	/// Passed to 비 on each shape and to every helper and child object created here, so it picks
	/// which of a shape's fills this instance works on.
	/// </summary>
	private readonly bool forLine;

	/// <summary>
	/// Builds a new color wrapper on every call. Its sg_푄 source differs from the one behind
	/// ForeColor only in the last argument: true here, false there.
	/// </summary>
	public IColorFormat BackColor
	{
		get
		{
			CheckRead();
			return new sg_퍒(shapeRange, new sg_푄(shapeRange, forLine, true));
		}
	}

	public IColorFormat ForeColor
	{
		get
		{
			CheckRead();
			return new sg_퍒(shapeRange, new sg_푄(shapeRange, forLine, false));
		}
	}

	/// <summary>
	/// Throws unless the first fill reports OneColor. The stored value v maps to (v + 1) / 2, so -1
	/// gives 0, 0 gives 0.5 and 1 gives 1. This undoes OneColorShade, which stores degree * 2 - 1.
	/// </summary>
	public double GradientDegree
	{
		get
		{
			CheckRead();
			sg_풑 group = GetFill();
			if (group.빰() != GradientColorType.OneColor)
			{
				throw new InvalidOperationException();
			}
			return (group.뺜().뺽() + 1) * 0.5;
		}
	}

	public bool GradientDegreeDefined
	{
		get
		{
			CheckRead();
			// Goes through GradientColorType, which also compares every fill. It returns false
			// instead of throwing when the type is not OneColor.
			return GradientColorType == GradientColorType.OneColor && BackColor.RGBDefined;
		}
	}

	public IGradientStops GradientStops
	{
		get
		{
			CheckRead();
			// Throws before the collection is built unless sg_펪.비 accepts the range's stop lists.
			EnsureGradientStops();
			return new sg_펪(shapeRange, forLine);
		}
	}

	public GradientColorType GradientColorType
	{
		get
		{
			CheckRead();
			sg_풑 group = GetFill();
			// The predicate is the first fill's own Equals, so any difference Equals detects
			// between fills yields Mixed, not only a different color type.
			if (group.빰() == GradientColorType.Mixed || !AllFillsMatch(group.Equals))
			{
				return GradientColorType.Mixed;
			}
			return group.빰();
		}
	}

	public GradientStyle GradientStyle
	{
		get
		{
			CheckRead();
			sg_풑 group = GetFill();
			// A value of sg_팛.뻈 on the first fill, or any fill that is not Equal to it, gives
			// Mixed.
			if (group.빥() != sg_팛.뻈 && AllFillsMatch(group.Equals))
			{
				sg_팛 style = group.빥();
				// When the 비 bit is set, the value goes through sg_쇠.븹 with 28 before the cast.
				// Otherwise the raw sg_팛 value is cast directly.
				if ((style & sg_팛.비) != 0)
				{
					return (GradientStyle)sg_쇠.븹((int)style, 28);
				}
				return (GradientStyle)style;
			}
			return GradientStyle.Mixed;
		}
	}

	internal sg_풑.anz 비()
	{
		CheckRead();
		return GetFill().빏();
	}

	public sg_풑.aoa 쵺()
	{
		CheckRead();
		return GetFill().비();
	}

	public void 춅(sg_풑.aoa kind)
	{
		GradientKindSetter setter = new GradientKindSetter();
		setter.kind = kind;
		CheckWrite();
		ModifyFills(setter.Apply);
	}

	public bool 춐()
	{
		GradientMatcher matcher = new GradientMatcher();
		CheckRead();
		matcher.reference = GetFill();
		// True only when the stop lists pass 쵯, the first fill's 뻩() is sg_풑.any.빏, and every fill
		// matches it on the values read by 쵺, 춛 and 쵙.
		return 쵯() && matcher.reference.뻩() == sg_풑.any.빏 && AllFillsMatch(matcher.Matches);
	}

	public sg_풑.aob 춛()
	{
		CheckRead();
		return GetFill().븹();
	}

	public void 춦(sg_풑.aob variant)
	{
		GradientVariantSetter setter = new GradientVariantSetter();
		setter.variant = variant;
		CheckWrite();
		ModifyFills(setter.Apply);
	}

	public double Transparency
	{
		get
		{
			CheckRead();
			return GetFill().뻴();
		}
		set
		{
			TransparencySetter setter = new TransparencySetter();
			setter.transparency = value;
			CheckWrite();
			// The range 0 to 1 is inclusive. NaN fails both comparisons and throws. A CheckWrite
			// failure is raised before the range check.
			if (setter.transparency >= 0 && setter.transparency <= 1)
			{
				ModifyFills(setter.Apply);
				return;
			}
			throw new ArgumentOutOfRangeException("Transparency must be from 0.0 to 1.0.");
		}
	}

	public bool TransparencyDefined
	{
		get
		{
			TransparencyMatcher matcher = new TransparencyMatcher();
			CheckRead();
			matcher.transparency = GetFill().뻴();
			// Compares every fill with the first one by exact double equality.
			return AllFillsMatch(matcher.Matches);
		}
	}

	public FillType Type
	{
		get
		{
			CheckRead();
			// Computed from the first shape by 븹, not read from GetFill.
			return this.븹(shapeRange[0]);
		}
	}

	public bool TypeDefined
	{
		get
		{
			FillTypeMatcher matcher = new FillTypeMatcher();
			matcher.owner = this;
			CheckRead();
			matcher.fillType = this.븹(shapeRange[0]);
			// The only match here that is done per shape rather than per fill. The matcher needs
			// owner because 븹 is an instance method.
			return AllShapesMatch(matcher.Matches);
		}
	}

	public bool Visible
	{
		get
		{
			CheckRead();
			return GetFill().뻞();
		}
		set
		{
			VisibleSetter setter = new VisibleSetter();
			setter.visible = value;
			CheckWrite();
			ModifyFills(setter.Apply);
		}
	}

	public bool VisibleDefined
	{
		get
		{
			VisibleMatcher matcher = new VisibleMatcher();
			CheckRead();
			matcher.visible = GetFill().뻞();
			return AllFillsMatch(matcher.Matches);
		}
	}

	internal sg_펔(sg_폖 A_0, bool A_1)
	{
		shapeRange = A_0;
		forLine = A_1;
	}

	private void CheckRead()
	{
		shapeRange.빻();
	}

	private void CheckWrite()
	{
		shapeRange.뺆();
	}

	internal sg_푚 빚()
	{
		CheckRead();
		return GetFill().뺆();
	}

	public double 쵙()
	{
		CheckRead();
		return GetFill().뺑();
	}

	public void 쵤(double angle)
	{
		AngleSetter setter = new AngleSetter();
		setter.angle = angle;
		CheckWrite();
		ModifyFills(setter.Apply);
	}

	/// <summary>
	/// Does not call CheckRead. It is true when the first fill's 뻩() is sg_풑.any.빏 and every fill's
	/// stop list matches the first one's.
	/// </summary>
	public bool 쵯()
	{
		return sg_펪.비(shapeRange, forLine);
	}

	private void EnsureGradientStops()
	{
		sg_펪.븹(shapeRange, forLine);
	}

	public void OneColorGradient(GradientStyle gradientStyle, double degree)
	{
		OneColorShade shade = new OneColorShade();
		shade.degree = degree;
		CheckWrite();
		// The first color is each fill's 뺧(); OneColorShade derives the second from that same
		// color. degree is not range-checked, and 0.25 is stored as -0.5.
		ApplyGradient(gradientStyle, (sg_풑 fill) => fill.뺧(), shade.Apply);
	}

	public void PresetGradient(GradientStyle gradientStyle, PresetGradientType presetGradientType)
	{
		PresetGradientApplier applier = new PresetGradientApplier();
		CheckWrite();
		bool fromCenter;
		bool reversed;
		DecodeGradientStyle(gradientStyle, out applier.kind, out applier.variant, out applier.angle, out reversed, out fromCenter);
		// The reversed and fromCenter flags are folded into the preset stops here rather than into
		// a stop layout as in ApplyGradient. The same array is handed to every fill.
		applier.stops = sg_퐹.븹(presetGradientType, reversed, fromCenter);
		ModifyFills(applier.Apply);
	}

	public PresetGradientType PresetGradientType
	{
		get
		{
			PresetTypeMatcher matcher = new PresetTypeMatcher();
			CheckRead();
			matcher.presetType = GetFill().빚();
			if (matcher.presetType != PresetGradientType.Mixed && !AllFillsMatch(matcher.Matches))
			{
				return PresetGradientType.Mixed;
			}
			return matcher.presetType;
		}
	}

	public void Solid()
	{
		CheckWrite();
		ModifyFills((sg_풑 fill) => fill.뺽());
	}

	/// <summary>
	/// A fresh List is built from stops for each fill, so stops is enumerated once per fill.
	/// </summary>
	public void 춱(sg_풑.aoa kind, sg_풑.aob variant, double angle, IEnumerable<sg_풑.aoh> stops)
	{
		GradientSetter setter = new GradientSetter();
		setter.kind = kind;
		setter.variant = variant;
		setter.angle = angle;
		setter.stops = stops;
		CheckWrite();
		ModifyFills(setter.Apply);
	}

	public void 춼()
	{
		CheckWrite();
		ModifyFills((sg_풑 fill) => fill.뺲());
	}

	public void 췇(PresetGradientType presetGradientType)
	{
		PresetStopsSetter setter = new PresetStopsSetter();
		CheckWrite();
		// Uses the one-argument overload of sg_퐹.븹, so no orientation flags apply.
		setter.stops = sg_퐹.븹(presetGradientType);
		ModifyFills(setter.Apply);
	}

	/// <summary>
	/// Masked values 뺜 and 뺧 give kind aoa.빚 with angle 0; the others give aoa.븹 and an angle. kind
	/// is set even for a negative style, which then returns early with variant 빥, angle 0 and both
	/// flags false. Otherwise variant is bits 5–7 of the style (mask 224). The angle comes from 뺆 =
	/// 135, 뺑 = 45, 빥 = 90, else 0, plus 180 when reversed without fromCenter, so 뺑 reversed gives
	/// 225.
	/// </summary>
	private static void DecodeGradientStyle(GradientStyle gradientStyle, out sg_풑.aoa kind, out sg_풑.aob variant, out float angle, out bool reversed, out bool fromCenter)
	{
		sg_팛 style = (sg_팛)gradientStyle;
		bool flag = false;
		switch (style & sg_팛.븹)
		{
		case sg_팛.뺜:
		case sg_팛.뺧:
			kind = sg_풑.aoa.빚;
			break;
		default:
			kind = sg_풑.aoa.븹;
			flag = true;
			break;
		}
		if ((int)style < 0)
		{
			variant = sg_풑.aob.빥;
			angle = 0f;
			fromCenter = (reversed = false);
			return;
		}
		variant = (sg_풑.aob)((int)style & 224);
		fromCenter = (style & sg_팛.뼊) != 0;
		reversed = (style & sg_팛.뻿) != 0;
		if (flag)
		{
			switch (style & sg_팛.븹)
			{
			case sg_팛.뺆:
				angle = 135f;
				break;
			case sg_팛.뺑:
				angle = 45f;
				break;
			case sg_팛.빥:
				angle = 90f;
				break;
			default:
				angle = 0f;
				break;
			}
			if (reversed && !fromCenter)
			{
				angle += 180f;
			}
		}
		else
		{
			angle = 0f;
		}
	}

	private void ApplyGradient(GradientStyle gradientStyle, sg_셧<sg_풑, sg_퍇> firstColor, sg_셧<sg_풑, sg_퍇> secondColor)
	{
		GradientApplier group = new GradientApplier();
		group.firstColor = firstColor;
		group.secondColor = secondColor;
		bool flag;
		// reversed is used only by the three-stop ApplyFromCenter. The two-stop Apply relies on
		// the 180 already added to angle.
		DecodeGradientStyle(gradientStyle, out group.kind, out group.variant, out group.angle, out group.reversed, out flag);
		if (flag)
		{
			ModifyFills(group.ApplyFromCenter);
			return;
		}
		ModifyFills(group.Apply);
	}

	public void TwoColorGradient(GradientStyle gradientStyle)
	{
		CheckWrite();
		// Both colors are read from each fill at the moment it is modified.
		ApplyGradient(gradientStyle, (sg_풑 fill) => fill.뺧(), (sg_풑 fill) => fill.뺜());
	}

	private sg_풑 GetFill()
	{
		return shapeRange[0].비(forLine);
	}

	private bool AllShapesMatch(Predicate<sg_팼.aea> match)
	{
		return sg_팼.aea.븹(shapeRange, match);
	}

	private bool AllFillsMatch(Predicate<sg_풑> match)
	{
		return sg_팼.aea.븹(shapeRange, forLine, match);
	}

	private void ModifyFills(Action<sg_풑> change)
	{
		sg_팼.aea.븹(shapeRange, forLine, change);
	}

	private sealed class AngleSetter
	{
		public double angle;

		internal void Apply(sg_풑 fill)
		{
			fill.븹((float)angle);
		}
	}

	private sealed class GradientKindSetter
	{
		public sg_풑.aoa kind;

		internal void Apply(sg_풑 fill)
		{
			fill.븹(kind);
		}
	}

	private sealed class GradientMatcher
	{
		public sg_풑 reference;

		internal bool Matches(sg_풑 fill)
		{
			return fill.뻩() == sg_풑.any.빏 && fill.비() == reference.비() && fill.븹() == reference.븹() && fill.뺑() == reference.뺑();
		}
	}

	private sealed class GradientVariantSetter
	{
		public sg_풑.aob variant;

		internal void Apply(sg_풑 fill)
		{
			fill.븹(variant);
		}
	}

	private sealed class TransparencySetter
	{
		public double transparency;

		internal void Apply(sg_풑 fill)
		{
			fill.븹(transparency);
		}
	}

	private sealed class TransparencyMatcher
	{
		public double transparency;

		internal bool Matches(sg_풑 fill)
		{
			return fill.뻴() == transparency;
		}
	}

	private sealed class FillTypeMatcher
	{
		public sg_펔 owner;

		public FillType fillType;

		internal bool Matches(sg_팼.aea shape)
		{
			return owner.븹(shape) == fillType;
		}
	}

	private sealed class GradientApplier
	{
		public sg_셧<sg_풑, sg_퍇> firstColor;

		public sg_셧<sg_풑, sg_퍇> secondColor;

		public sg_풑.aoa kind;

		public sg_풑.aob variant;

		public float angle;

		public bool reversed;

		/// <summary>
		/// Writes stops at 0, 0.5 and 1. When reversed, the ends take the second color and the
		/// middle takes the first. Both colors are computed before the fill is written.
		/// </summary>
		internal void ApplyFromCenter(sg_풑 fill)
		{
			sg_퍇 first = firstColor(fill);
			sg_퍇 second = secondColor(fill);
			fill.븹(kind, variant, angle, new sg_풑.aoh[]
			{
				new sg_풑.aoh(0f, reversed ? second : first),
				new sg_풑.aoh(0.5f, reversed ? first : second),
				new sg_풑.aoh(1f, reversed ? second : first)
			});
		}

		internal void Apply(sg_풑 fill)
		{
			fill.븹(kind, variant, angle, new sg_풑.aoh[]
			{
				new sg_풑.aoh(0f, firstColor(fill)),
				new sg_풑.aoh(1f, secondColor(fill))
			});
		}
	}

	private sealed class VisibleSetter
	{
		public bool visible;

		internal void Apply(sg_풑 fill)
		{
			fill.븹(visible);
		}
	}

	private sealed class VisibleMatcher
	{
		public bool visible;

		internal bool Matches(sg_풑 fill)
		{
			return fill.뻞() == visible;
		}
	}

	private sealed class OneColorShade
	{
		public double degree;

		internal sg_퍇 Apply(sg_풑 fill)
		{
			// Starts from the fill's 뺧() color and applies degree * 2 - 1, so 1 stays 1 and 0.5
			// becomes 0.
			sg_퍇.alo color = sg_퍇.alo.븹(fill.뺧());
			color.븹(degree * 2 - 1);
			return color.뻩();
		}
	}

	private sealed class PresetGradientApplier
	{
		public sg_풑.aoa kind;

		public sg_풑.aob variant;

		public float angle;

		public sg_풑.aoh[] stops;

		internal void Apply(sg_풑 fill)
		{
			fill.븹(kind, variant, angle, stops);
		}
	}

	private sealed class PresetTypeMatcher
	{
		public PresetGradientType presetType;

		internal bool Matches(sg_풑 fill)
		{
			return fill.빚() == presetType;
		}
	}

	private sealed class GradientSetter
	{
		public sg_풑.aoa kind;

		public sg_풑.aob variant;

		public double angle;

		public IEnumerable<sg_풑.aoh> stops;

		internal void Apply(sg_풑 fill)
		{
			// The angle is narrowed from double to float here.
			fill.븹(kind, variant, (float)angle, new List<sg_풑.aoh>(stops));
		}
	}

	private sealed class PresetStopsSetter
	{
		public sg_풑.aoh[] stops;

		internal void Apply(sg_풑 fill)
		{
			fill.븹(stops);
		}
	}
}
