/*
 * Models a shape's fill as a ShapeFill that holds one replaceable FillStrategy: no fill, solid,
 * gradient, pattern or group. It reads and writes that strategy both as DrawingML XML elements and
 * as a binary shape property list. ShapeFill forwards its getters and setters to the current
 * strategy and swaps the strategy when the fill kind changes. Conversions carry the fore and back
 * colors across, so switching kinds keeps the colors. A gradient keeps an ordered stop list whose
 * first and last stops serve as fore and back colors, plus a path kind, an angle, and fill-to and
 * tile rectangles that map to corner alignments.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

internal class ShapeFill
{
	/// <summary>
	/// The active strategy. Each constructor sets it, and the other members either forward to it or
	/// replace it with a new or converted strategy.
	/// </summary>
	private ShapeFill.FillStrategy fill;

	/// <summary>
	/// FlipToString indexes this array by FlipMode value, so the order must match the enum: NONE 0,
	/// X 1, Y 2, XY 3.
	/// </summary>
	private static string[] FlipNames = new string[] { "none", "x", "y", "xy" };

	/// <summary>
	/// A new fill starts as no fill with the base strategy's default colors, Accent1 fore and white
	/// back.
	/// </summary>
	internal ShapeFill()
	{
		fill = new ShapeFill.NoFillStrategy(this);
	}

	internal ShapeFill(ThemeColor color)
	{
		fill = new ShapeFill.SolidFillStrategy(this, color);
	}

	/// <summary>
	/// The stop list is stored as given, not copied. Later edits through GetStops therefore change
	/// the caller's list too.
	/// </summary>
	internal ShapeFill(List<ShapeFill.GradientStop> stops, float angle, bool scaled)
	{
		fill = new ShapeFill.GradientFillStrategy(this, stops, angle, scaled);
	}

	/// <summary>
	/// Whether the fill turns with the shape (a gradient's rotWithShape, true by default); fills
	/// without the setting give true.
	/// </summary>
	internal bool RotatesWithShape()
	{
		ShapeFill.GradientFillStrategy gradient = fill as ShapeFill.GradientFillStrategy;
		return gradient == null || gradient.RotatesWithShape();
	}

	public override bool Equals(object obj)
	{
		// Equality and hashing go to the strategies, which first require the same runtime type, so
		// fills of different kinds never compare equal.
		if (this == obj)
			return true;

		if (obj == null || GetType() != obj.GetType())
			return false;

		ShapeFill other = (ShapeFill)obj;
		return fill.Equals(other.fill);
	}

	public override int GetHashCode()
	{
		return fill.GetHashCode();
	}

	internal ThemeColor GetColor()
	{
		return fill.GetForeColor();
	}

	/// <summary>
	/// For a gradient the fore color is the first stop's color. This reads, and SetTransparency
	/// rewrites, only that stop's transparency.
	/// </summary>
	internal double GetTransparency()
	{
		return fill.GetForeColor().Transparency;
	}

	internal void SetTransparency(double transparency)
	{
		fill.SetForeColor(fill.GetForeColor().WithTransparency(transparency));
	}

	internal ShapeFill.FillKind GetKind()
	{
		return fill.GetKind();
	}

	internal bool GetVisible()
	{
		// Any kind other than no fill counts as visible, including gradient, pattern and group
		// fills.
		return !(fill is ShapeFill.NoFillStrategy);
	}

	internal void SetVisible(bool visible)
	{
		// Nothing changes when the state already matches. Showing converts to solid and hiding
		// converts to no fill. Both conversions copy the fore and back colors, so hiding and then
		// showing a solid fill gives back its color.
		if (visible != this.GetVisible())
		{
			if (visible)
			{
				this.ConvertToSolid();
				return;
			}
			this.ConvertToNoFill();
		}
	}

	internal void Clear()
	{
		// Same effect as ConvertToNoFill: the new no fill keeps the previous fill's colors rather
		// than resetting them.
		fill = fill.ToNoFill();
	}

	/// <summary>
	/// When noFill is true the result keeps its default no fill with Accent1 and white; otherwise
	/// the given color becomes a solid fill.
	/// </summary>
	internal static ShapeFill Create(SpreadsheetGear.Color color, bool noFill)
	{
		ShapeFill result = new ShapeFill();
		if (!noFill)
			result.SetSolid(new ThemeColor(color));
		return result;
	}

	internal bool TryGetPaletteColor(Workbook palette, ref SpreadsheetGear.Color color, ref int colorIndex, out bool isNone)
	{
		return fill.TryGetPaletteColor(palette, ref color, ref colorIndex, out isNone);
	}

	internal void ConvertToNoFill()
	{
		fill = fill.ToNoFill();
	}

	internal void ConvertToSolid()
	{
		fill = fill.ToSolidFill();
	}

	internal void SetSolid(ThemeColor color)
	{
		fill = new ShapeFill.SolidFillStrategy(this, color);
	}

	internal void SetSolid(SpreadsheetGear.Color color)
	{
		this.SetSolid(new ThemeColor(color));
	}

	internal void SetSolid(ThemeColor.PresetColor color)
	{
		this.SetSolid(new ThemeColor(color));
	}

	internal void SetGradient(ShapeFill.GradientPathKind pathKind, ShapeFill.RectAlignment alignment, float angle, List<ShapeFill.GradientStop> stops)
	{
		fill = new ShapeFill.GradientFillStrategy(this, pathKind, alignment, angle, stops);
	}

	internal void SetGradient(ShapeFill.GradientPathKind pathKind, ShapeFill.RectAlignment alignment, float angle, params ShapeFill.GradientStop[] stops)
	{
		this.SetGradient(pathKind, alignment, angle, new List<ShapeFill.GradientStop>(stops));
	}

	/// <summary>
	/// A gradient stays the same instance. Any other kind becomes a two-stop gradient from its fore
	/// color at position 0 to its back color at 1, at angle 90.
	/// </summary>
	internal void ConvertToGradient()
	{
		fill = fill.ToGradientFill();
	}

	/// <summary>
	/// The stop list is replaced in place after the conversion. SetPathKind resets the angle and
	/// rectangles only when the path kind actually changes: a linear gradient keeps its angle,
	/// while a rect or circle gradient becomes linear at 90 degrees with centered rectangles.
	/// </summary>
	internal void SetGradientStops(ShapeFill.GradientStop[] stops)
	{
		fill = fill.ToGradientFill();
		fill.SetPathKind(ShapeFill.GradientPathKind.LINEAR);
		fill.GetStops().Clear();
		fill.GetStops().AddRange(stops);
	}

	internal void CopyFrom(ShapeFill source)
	{
		this.CopyFrom(source, null);
	}

	internal void CopyFrom(ShapeFill source, ThemeColor color)
	{
		// The source strategy is cloned for this owner, with placeholder colors resolved against
		// color. The source fill itself is not changed.
		fill = source.fill.CloneFor(this, color);
	}

	internal ThemeColor GetForeColor()
	{
		return fill.GetForeColor();
	}

	internal ThemeColor GetBackColor()
	{
		return fill.GetBackColor();
	}

	internal SpreadsheetGear.Color ResolveForeColor(Workbook palette)
	{
		return fill.ResolveForeColor(palette);
	}

	internal SpreadsheetGear.Color ResolveBackColor(Workbook palette)
	{
		return fill.ResolveBackColor(palette);
	}

	/// <summary>
	/// Wraps the plain color in a ThemeColor before handing it to the strategy, as the other
	/// SpreadsheetGear.Color overloads do.
	/// </summary>
	internal void SetForeColor(SpreadsheetGear.Color color)
	{
		fill.SetForeColor(color);
	}

	internal void SetBackColor(SpreadsheetGear.Color color)
	{
		fill.SetBackColor(color);
	}

	internal void SetForeColor(ThemeColor color)
	{
		fill.SetForeColor(color);
	}

	internal void SetBackColor(ThemeColor color)
	{
		fill.SetBackColor(color);
	}

	internal float GetAngle()
	{
		return fill.GetAngle();
	}

	/// <summary>
	/// Only a gradient accepts an angle; every other kind throws NotSupportedException. SetPathKind
	/// and SetRectAlignment behave the same way.
	/// </summary>
	internal void SetAngle(float angle)
	{
		fill.SetAngle(angle);
	}

	internal bool GetScaled()
	{
		return fill.GetScaled();
	}

	internal RelativeInsets GetTileRect()
	{
		return fill.GetTileRect();
	}

	/// <summary>
	/// Returns the gradient's live list, so edits change the fill directly. Other kinds throw the
	/// exception built by GradientStopErrors.NotGradientFill.
	/// </summary>
	internal List<ShapeFill.GradientStop> GetStops()
	{
		return fill.GetStops();
	}

	internal SpreadsheetGear.Shapes.GradientColorType GetColorType()
	{
		return fill.GetColorType();
	}

	internal GradientStyleFlags GetGradientStyle()
	{
		return fill.GetGradientStyle();
	}

	internal SpreadsheetGear.Shapes.PresetGradientType GetPresetType()
	{
		return fill.GetPresetType();
	}

	internal ShapeFill.FlipMode GetFlip()
	{
		return fill.GetFlip();
	}

	internal ShapeFill.GradientPathKind GetPathKind()
	{
		return fill.GetPathKind();
	}

	internal void SetPathKind(ShapeFill.GradientPathKind pathKind)
	{
		fill.SetPathKind(pathKind);
	}

	internal ShapeFill.RectAlignment GetRectAlignment()
	{
		return fill.GetRectAlignment();
	}

	internal void SetRectAlignment(ShapeFill.RectAlignment alignment)
	{
		fill.SetRectAlignment(alignment);
	}

	internal void ReadNoFill(StyleElementReader reader, ShapeFactory.ShapeCode shapeType)
	{
		// Attributes are checked only when some are present, and children are refused. The fill is
		// then reset to no fill according to the shape type.
		if (reader.GetReader().AttributeCount != 0)
			((XmlPartReader)reader).CheckAttributes();
		((XmlPartReader)reader).ReadNoChildren();
		this.ResetNoFill(shapeType);
	}

	internal void ResetNoFill(ShapeFactory.ShapeCode shapeType)
	{
		fill = new ShapeFill.NoFillStrategy(this);
		// For shape code 75 and for text boxes, the no fill also gets a white fore color with
		// transparency 1. A later conversion to a visible kind carries that color across.
		if (shapeType == (ShapeFactory.ShapeCode)75 || shapeType == ShapeFactory.ShapeCode.TextBox)
		{
			this.SetForeColor(new ThemeColor(SpreadsheetGear.Colors.White));
			this.SetTransparency(1d);
		}
	}

	internal void ReadSolidFill(StyleElementReader reader)
	{
		// An empty solidFill element leaves the current fill unchanged; only an element with
		// content replaces it.
		if (!reader.GetReader().IsEmptyElement)
			fill = new ShapeFill.SolidFillStrategy(this, reader);
	}

	internal void ReadPatternFill(StyleElementReader reader)
	{
		fill = new ShapeFill.PatternFillStrategy(this, reader);
	}

	internal void ReadGroupFill(StyleElementReader reader)
	{
		fill = new ShapeFill.GroupFillStrategy(this, reader);
	}

	internal void ReadXml(StyleElementReader reader, ShapeFactory.ShapeCode shapeType)
	{
		// Dispatches on the element name. A blipFill is not kept as a picture: it becomes a solid
		// Background1 fill and its content is skipped. Unknown names are skipped too.
		switch (reader.LocalName())
		{
			case "noFill": this.ReadNoFill(reader, shapeType); break;
			case "solidFill": this.ReadSolidFill(reader); break;
			case "gradFill": this.ReadGradientFill(reader); break;
			case "blipFill":
				fill = new ShapeFill.SolidFillStrategy(this, new ThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex.Background1));
				reader.SkipElement();
				break;
			case "pattFill": this.ReadPatternFill(reader); break;
			case "grpFill": this.ReadGroupFill(reader); break;
			default: ((XmlPartReader)reader).SkipElement(); break;
		}
	}

	internal void WriteXml(XmlPartWriter writer, ShapeFactory.ShapeCode shapeType)
	{
		fill.WriteXml(writer);
	}

	internal void ReadGradientFill(StyleElementReader reader)
	{
		fill = new ShapeFill.GradientFillStrategy(this, reader);
	}

	internal void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor)
	{
		// The old fill properties are removed before the fill is written again; the filled flag
		// records whether this is anything other than no fill.
		properties.RemoveSet(ShapeProperty.PropertySet.Fill);
		properties.SetFlag(ShapeProperty.ShapeFillFlags.Filled, this.GetKind() != ShapeFill.FillKind.None, properties.IsLineApplicable(true));
		// For no fill, only the cleared filled flag is written after the removal above, so its
		// colors are not stored in the list.
		if (this.GetKind() != ShapeFill.FillKind.None)
			fill.WriteProperties(properties, baseColor);
	}

	internal void ReadProperties(ShapeProperty.ShapePropertyList properties)
	{
		// With the filled flag clear, the fill becomes no fill but still reads the stored fore and
		// back colors, so they are kept for a later show.
		if (!properties.HasFlag(ShapeProperty.ShapeFillFlags.Filled, properties.IsLineApplicable(true)))
		{
			fill = new ShapeFill.NoFillStrategy(this);
			fill.ReadProperties(ShapeFactory.ErrorCode.Solid, properties);
			return;
		}
		// Property 384 selects the kind. The unsigned subtraction keeps only values 4 to 8 for the
		// gradient path. For example, 6 gives 2, which passes; 3 wraps to 4294967295 and 9 gives
		// 5, and both fall through to solid, as does 0.
		ShapeFactory.ErrorCode kind = (ShapeFactory.ErrorCode)(int)properties[(ShapeProperty.PropertyId)384].UIntValue;
		if ((int)kind != 0 && (uint)((int)kind - 4) <= 4u)
		{
			fill = new ShapeFill.GradientFillStrategy(this);
			// The gradient reader returns false for a kind it does not map. The fill then falls
			// back to solid, reading the same properties.
			if (fill.ReadProperties(kind, properties))
				return;
		}
		fill = new ShapeFill.SolidFillStrategy(this);
		fill.ReadProperties(kind, properties);
	}

	internal static ShapeFill.FlipMode ParseFlip(string value)
	{
		// An unknown or null value falls to the default case and gives NONE.
		switch (value)
		{
			case "none": return ShapeFill.FlipMode.NONE;
			case "x": return ShapeFill.FlipMode.X;
			case "y": return ShapeFill.FlipMode.Y;
			case "xy": return ShapeFill.FlipMode.XY;
			default: return ShapeFill.FlipMode.NONE;
		}
	}

	internal static string FlipToString(ShapeFill.FlipMode flip)
	{
		// Inverse of ParseFlip for the four enum values, for example XY gives "xy", which parses
		// back to XY.
		return FlipNames[(int)flip];
	}

	/// <summary>
	/// GetKind reports one of these. No fill is singled out by GetVisible, WriteProperties and
	/// TryGetPaletteColor, and solid is also singled out by TryGetPaletteColor.
	/// </summary>
	internal enum FillKind
	{
		None = 0,
		Picture = 1,
		Gradient = 2,
		Group = 3,
		Pattern = 4,
		Solid = 5
	}

	internal enum FlipMode
	{
		NONE = 0,
		X = 1,
		Y = 2,
		XY = 3
	}

	internal enum GradientPathKind : byte
	{
		LINEAR = 0,
		SHAPE = 1,
		CIRCLE = 2,
		RECT = 3
	}

	/// <summary>
	/// Corner values use bits 5 to 7 (32, 64, 96, 128), so GetGradientStyle can OR them with
	/// FromCorner (4). CTR is 0 and maps to FromCenter instead.
	/// </summary>
	internal enum RectAlignment
	{
		BR = 128,
		BL = 96,
		TR = 64,
		TL = 32,
		CTR = 0
	}

	/// <summary>
	/// Base of all fill kinds. It holds the owner and the fore and back colors, and gives neutral
	/// answers to gradient-only getters while throwing from gradient-only setters. Subclasses
	/// supply the kind, cloning and both serializations, and the gradient routes the colors to its
	/// end stops.
	/// </summary>
	internal abstract class FillStrategy
	{
		/// <summary>
		/// Passed on by the conversion methods, so a converted strategy belongs to the same
		/// ShapeFill.
		/// </summary>
		protected readonly ShapeFill owner;

		/// <summary>
		/// Static readonly fields are initialized before any instance, so these initializers always
		/// see the Accent1 and white values below.
		/// </summary>
		private ThemeColor foreColor = AccentOneColor;

		private ThemeColor backColor = WhiteColor;

		protected static readonly ThemeColor WhiteColor = new ThemeColor(SpreadsheetGear.Colors.White);

		protected static readonly ThemeColor AccentOneColor = new ThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);

		protected FillStrategy(ShapeFill owner)
		{
			this.owner = owner;
		}

		protected FillStrategy(ShapeFill owner, ThemeColor foreColor) : this(owner)
		{
			this.foreColor = foreColor;
		}

		protected FillStrategy(ShapeFill owner, ThemeColor foreColor, ThemeColor backColor) : this(owner, foreColor)
		{
			this.backColor = backColor;
		}

		protected FillStrategy(ShapeFill owner, ShapeFill.FillStrategy source) : this(owner, source, null)
		{
		}

		/// <summary>
		/// Reads through the virtual getters, so copying from a gradient takes its first and last
		/// stop colors. A null back color stays null instead of being resolved.
		/// </summary>
		protected FillStrategy(ShapeFill owner, ShapeFill.FillStrategy source, ThemeColor color)
		{
			this.owner = owner;
			this.foreColor = source.GetForeColor().ResolvePlaceholder(color);
			this.backColor = (source.GetBackColor() == null) ? null : source.GetBackColor().ResolvePlaceholder(color);
		}

		internal abstract ShapeFill.FillKind GetKind();

		internal abstract ShapeFill.FillStrategy CloneFor(ShapeFill newOwner, ThemeColor color);

		internal abstract void WriteXml(XmlPartWriter writer);

		internal abstract void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor);

		internal abstract bool ReadProperties(ShapeFactory.ErrorCode kind, ShapeProperty.ShapePropertyList properties);

		/// <summary>
		/// Compares the two color fields directly, not through the virtual getters. Subclasses with
		/// more state add their own checks on top.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			if (obj == null || GetType() != obj.GetType())
				return false;

			ShapeFill.FillStrategy nativeFill = (ShapeFill.FillStrategy)obj;
			return this.foreColor.Equals(nativeFill.foreColor) && this.backColor.Equals(nativeFill.backColor);
		}

		public override int GetHashCode()
		{
			// The type's hash is folded in, so fills of different kinds with the same colors
			// usually hash differently.
			return this.foreColor.GetHashCode() ^ this.backColor.GetHashCode() ^ GetType().GetHashCode();
		}

		/// <summary>
		/// Each conversion builds a new strategy of the target kind that carries this one's colors.
		/// A subclass that already is the target kind overrides it to return itself.
		/// </summary>
		internal virtual ShapeFill.FillStrategy ToNoFill()
		{
			return new ShapeFill.NoFillStrategy(owner, this);
		}

		internal virtual ShapeFill.FillStrategy ToSolidFill()
		{
			return new ShapeFill.SolidFillStrategy(owner, this);
		}

		internal virtual ShapeFill.FillStrategy ToPatternFill()
		{
			return new ShapeFill.PatternFillStrategy(owner, this);
		}

		internal virtual ShapeFill.FillStrategy ToGradientFill()
		{
			return new ShapeFill.GradientFillStrategy(owner, this);
		}

		/// <summary>
		/// Always sets color and the nearest palette index. No fill returns true with isNone set. A
		/// solid returns true only when the palette entry at that index equals the color exactly,
		/// so a color missing from the palette gives false with the closest index. Other kinds
		/// return false.
		/// </summary>
		internal bool TryGetPaletteColor(Workbook palette, ref SpreadsheetGear.Color color, ref int colorIndex, out bool isNone)
		{
			isNone = false;
			ThemeColor nativeColor = this.GetForeColor();
			color = nativeColor.GetColor(palette);
			colorIndex = palette.GetNearestPaletteIndex(color);
			switch (this.GetKind())
			{
				case (ShapeFill.FillKind.None):
					isNone = true;
					return true;

				case (ShapeFill.FillKind.Solid):
					return color == palette.GetPaletteColor(colorIndex);
			}
			return false;
		}

		internal SpreadsheetGear.Color ResolveForeColor(Workbook palette)
		{
			return this.GetForeColor().GetColor(palette);
		}

		internal virtual ThemeColor GetForeColor()
		{
			return foreColor;
		}

		internal virtual void SetForeColor(ThemeColor color)
		{
			foreColor = color;
		}

		internal SpreadsheetGear.Color ResolveBackColor(Workbook palette)
		{
			return (GetBackColor().GetColor(palette));
		}

		internal virtual ThemeColor GetBackColor()
		{
			return (backColor);
		}

		internal virtual void SetBackColor(ThemeColor color)
		{
			backColor = color;
		}

		internal void SetForeColor(SpreadsheetGear.Color color)
		{
			this.SetForeColor(new ThemeColor(color));
		}

		internal void SetBackColor(SpreadsheetGear.Color color)
		{
			this.SetBackColor(new ThemeColor(color));
		}

		/// <summary>
		/// The defaults below answer for non-gradient kinds: angle 0, not scaled, tile rectangle
		/// (0, 0, 1, 1), Mixed styles, no flip, linear path and centered alignment.
		/// </summary>
		internal virtual float GetAngle()
		{
			return 0.0f;
		}

		internal virtual void SetAngle(float angle)
		{
			throw new NotSupportedException();
		}

		internal virtual bool GetScaled()
		{
			return false;
		}

		internal virtual RelativeInsets GetTileRect()
		{
			return new RelativeInsets(0.0f, 0.0f, 1.0f, 1.0f);
		}

		internal virtual List<ShapeFill.GradientStop> GetStops()
		{
			throw GradientStopErrors.NotGradientFill();
		}

		internal virtual SpreadsheetGear.Shapes.GradientColorType GetColorType()
		{
			return SpreadsheetGear.Shapes.GradientColorType.Mixed;
		}

		internal virtual GradientStyleFlags GetGradientStyle()
		{
			return GradientStyleFlags.Mixed;
		}

		internal virtual ShapeFill.FlipMode GetFlip()
		{
			return ShapeFill.FlipMode.NONE;
		}

		internal virtual ShapeFill.GradientPathKind GetPathKind()
		{
			return ShapeFill.GradientPathKind.LINEAR;
		}

		internal virtual void SetPathKind(ShapeFill.GradientPathKind pathKind)
		{
			throw new NotSupportedException();
		}

		internal virtual ShapeFill.RectAlignment GetRectAlignment()
		{
			return ShapeFill.RectAlignment.CTR;
		}

		internal virtual void SetRectAlignment(ShapeFill.RectAlignment alignment)
		{
			throw new NotSupportedException();
		}

		internal virtual SpreadsheetGear.Shapes.PresetGradientType GetPresetType()
		{
			return SpreadsheetGear.Shapes.PresetGradientType.Mixed;
		}
	}

	internal class FillXmlReader
	{
		internal FillXmlReader()
		{
		}

		/// <summary>
		/// Reports corruption through ThrowCorrupt, then walks the element, checking each attribute
		/// and skipping each child.
		/// </summary>
		internal void ReadIgnored(StyleElementReader reader)
		{
			reader.ThrowCorrupt();
			reader.ForEachAttribute(() =>
			{
				reader.CurrentLocalName();
				((XmlPartReader)reader).CheckAttribute();
			});
			reader.ReadChildren(() =>
			{
				reader.LocalName();
				((XmlPartReader)reader).SkipIgnorable();
			});
		}

		internal void ReadBlip(StyleElementReader reader)
		{
			// The cstate, embed and link attributes pass without a check, and any other is
			// checked. The whole element, content included, is then skipped.
			reader.ForEachAttribute(() =>
			{
				string name = reader.CurrentLocalName();
				if (name != "cstate" && name != "embed" && name != "link")
					((XmlPartReader)reader).CheckAttribute();
			});
			reader.SkipElement();
		}
	}

	/// <summary>
	/// A gradient fill: an ordered stop list plus path kind, angle, scaling, flip, rotation and the
	/// fill-to and tile rectangles. Its first and last stops stand in for the fore and back colors
	/// everywhere in the base class.
	/// </summary>
	internal class GradientFillStrategy : ShapeFill.FillStrategy
	{
		private ShapeFill.FlipMode flip;
		private ShapeFill.GradientPathKind pathKind;
		private float angle;
		private bool scaled;
		/// <summary>
		/// Both rectangles default to all zero, which WriteContent, WritePath and WriteProperties
		/// treat as not set and do not write.
		/// </summary>
		private RelativeInsets fillToRect;
		private RelativeInsets tileRect;
		/// <summary>
		/// Defaults to true. WriteContent writes it on every gradient, and ReadXml sets it only
		/// when the attribute is present.
		/// </summary>
		private bool rotateWithShape = true;

		internal bool RotatesWithShape()
		{
			return rotateWithShape;
		}
		/// <summary>
		/// Readonly, yet some constructors assign a new list. After construction it is changed only
		/// in place, by Clear, Add and indexed replacement.
		/// </summary>
		private readonly List<ShapeFill.GradientStop> stops = new List<ShapeFill.GradientStop>();

		/// <summary>
		/// Each corner alignment pairs a fill-to rectangle with a tile rectangle. For bottom right,
		/// the fill rectangle is (1, 1, 1, 1) and the tile rectangle is (0, 0, 2, 2).
		/// GetRectAlignment requires both to match.
		/// </summary>
		private static readonly RelativeInsets BottomRightFill = new RelativeInsets(1f, 1f, 1f, 1f);
		private static readonly RelativeInsets BottomRightTile = new RelativeInsets(0f, 0f, 2f, 2f);
		private static readonly RelativeInsets BottomLeftFill = new RelativeInsets(0f, 1f, 0f, 1f);
		private static readonly RelativeInsets BottomLeftTile = new RelativeInsets(-1f, 0f, 1f, 2f);
		private static readonly RelativeInsets TopRightFill = new RelativeInsets(1f, 0f, 1f, 0f);
		private static readonly RelativeInsets TopRightTile = new RelativeInsets(0f, -1f, 2f, 1f);
		private static readonly RelativeInsets TopLeftFill = new RelativeInsets(0f, 0f, 0f, 0f);
		private static readonly RelativeInsets TopLeftTile = new RelativeInsets(-1f, -1f, 1f, 1f);
		private static readonly RelativeInsets CenterFill = new RelativeInsets(0.5f, 0.5f, 0.5f, 0.5f);
		private static readonly RelativeInsets CenterTile = new RelativeInsets(0f, 0f, 1f, 1f);

		/// <summary>
		/// Default gradient: three Accent1 stops at 0, 0.5 and 1, each with a saturation modifier
		/// of 1.6 and tints 0.66, 0.445 and 0.235, at angle 90. The builder is reused and only the
		/// tint changes between stops. ReadProperties overwrites all of this.
		/// </summary>
		internal GradientFillStrategy(ShapeFill owner) : base(owner)
		{
			ThemeColor.ColorBuilder gb = new ThemeColor.ColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
			gb.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Tint, 0.66f));
			gb.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.SatMod, 1.6f));
			this.stops.Add(new ShapeFill.GradientStop(0.0f, gb.Build()));
			gb.SetModifier(ThemeColor.ColorTransform.TransformKind.Tint, 0.445f);
			this.stops.Add(new ShapeFill.GradientStop(0.5f, gb.Build()));
			gb.SetModifier(ThemeColor.ColorTransform.TransformKind.Tint, 0.235f);
			this.stops.Add(new ShapeFill.GradientStop(1.0f, gb.Build()));
			this.angle = 90.0f;
		}

		/// <summary>
		/// Conversion from another kind: a two-stop gradient from the source's fore color at 0 to
		/// its back color at 1.
		/// </summary>
		internal GradientFillStrategy(ShapeFill owner, ShapeFill.FillStrategy source) : base(owner, source)
		{
			this.stops.Add(new ShapeFill.GradientStop(0.0f, source.GetForeColor()));
			this.stops.Add(new ShapeFill.GradientStop(1.0f, source.GetBackColor()));
			this.angle = 90.0f;
		}

		/// <summary>
		/// Cloning copies every field. Each stop is rebuilt with its placeholder color resolved
		/// against color, so the clone does not share the stop list.
		/// </summary>
		internal GradientFillStrategy(ShapeFill owner, ShapeFill.GradientFillStrategy source, ThemeColor color) : base(owner, source, color)
		{
			this.angle = source.angle;
			this.fillToRect = source.fillToRect;
			this.stops = new List<ShapeFill.GradientStop>(source.stops.Count);
			foreach (ShapeFill.GradientStop gs in source.stops)
				this.stops.Add(new ShapeFill.GradientStop(gs, color));
			this.rotateWithShape = source.rotateWithShape;
			this.scaled = source.scaled;
			this.pathKind = source.pathKind;
			this.flip = source.flip;
			this.tileRect = source.tileRect;
		}

		/// <summary>
		/// The caller's list is stored as is. The path stays linear and both rectangles stay zero.
		/// </summary>
		internal GradientFillStrategy(ShapeFill owner, List<ShapeFill.GradientStop> stops, float angle, bool scaled) : base(owner)
		{
			this.stops = stops;
			this.angle = angle;
			this.scaled = scaled;
			this.rotateWithShape = true;
		}

		/// <summary>
		/// Linear uses the angle, while circle and rect use the alignment and ignore the angle.
		/// Shape sets neither, so its angle stays 0 and its rectangles stay zero.
		/// </summary>
		internal GradientFillStrategy(ShapeFill owner, ShapeFill.GradientPathKind pathKind, ShapeFill.RectAlignment alignment, float angle, List<ShapeFill.GradientStop> stops) : base(owner)
		{
			this.pathKind = pathKind;
			switch (pathKind)
			{
				case ShapeFill.GradientPathKind.LINEAR: this.angle = angle; break;
				case ShapeFill.GradientPathKind.CIRCLE:
				case ShapeFill.GradientPathKind.RECT: this.SetRectAlignment(alignment); break;
			}
			this.stops = stops;
		}

		internal GradientFillStrategy(ShapeFill owner, StyleElementReader reader) : base(owner)
		{
			this.ReadXml(reader);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			if (obj == null || GetType() != obj.GetType())
				return false;

			ShapeFill.GradientFillStrategy gradientFill = (ShapeFill.GradientFillStrategy)obj;
			// Compares all state. The rectangles are boxed structs compared field by field, and
			// the stops are compared in order.
			return base.Equals(gradientFill)
				&& this.flip == gradientFill.flip
				&& this.pathKind == gradientFill.pathKind
				&& this.angle == gradientFill.angle
				&& this.scaled == gradientFill.scaled
				&& this.rotateWithShape == gradientFill.rotateWithShape
				&& object.Equals(this.fillToRect, gradientFill.fillToRect)
				&& object.Equals(this.tileRect, gradientFill.tileRect)
				&& ArrayUtil.SequenceEqual(this.stops, gradientFill.stops);
		}

		public override int GetHashCode()
		{
			// Addition binds tighter than ^, so flip, path kind, truncated angle and stop count
			// are summed before being XORed with the base hash and the first two stop colors.
			return base.GetHashCode()
				^ ((int)this.flip)
				+ ((int)this.pathKind)
				+ ((int)this.angle)
				+ this.stops.Count
				^ this.stops[0].GetColor().GetHashCode()
				^ this.stops[1].GetColor().GetHashCode()
				;
		}

		internal override ShapeFill.RectAlignment GetRectAlignment()
		{
			// Both rectangles must equal a corner pair. Any other combination, all-zero included,
			// reads as CTR.
			if (RelativeInsets.AreEqual(this.fillToRect, BottomRightFill) && RelativeInsets.AreEqual(this.tileRect, BottomRightTile))
				return ShapeFill.RectAlignment.BR;
			if (RelativeInsets.AreEqual(this.fillToRect, BottomLeftFill) && RelativeInsets.AreEqual(this.tileRect, BottomLeftTile))
				return ShapeFill.RectAlignment.BL;
			if (RelativeInsets.AreEqual(this.fillToRect, TopRightFill) && RelativeInsets.AreEqual(this.tileRect, TopRightTile))
				return ShapeFill.RectAlignment.TR;
			if (RelativeInsets.AreEqual(this.fillToRect, TopLeftFill) && RelativeInsets.AreEqual(this.tileRect, TopLeftTile))
				return ShapeFill.RectAlignment.TL;
			return ShapeFill.RectAlignment.CTR;
		}

		internal override void SetRectAlignment(ShapeFill.RectAlignment alignment)
		{
			// Any value that is not a corner gets the center pair (0.5 on each side with tile (0,
			// 0, 1, 1)).
			switch (alignment)
			{
				case ShapeFill.RectAlignment.BR: this.fillToRect = BottomRightFill; this.tileRect = BottomRightTile; break;
				case ShapeFill.RectAlignment.BL: this.fillToRect = BottomLeftFill; this.tileRect = BottomLeftTile; break;
				case ShapeFill.RectAlignment.TR: this.fillToRect = TopRightFill; this.tileRect = TopRightTile; break;
				case ShapeFill.RectAlignment.TL: this.fillToRect = TopLeftFill; this.tileRect = TopLeftTile; break;
				default: this.fillToRect = CenterFill; this.tileRect = CenterTile; break;
			}
		}

		internal override SpreadsheetGear.Shapes.PresetGradientType GetPresetType()
		{
			return PresetGradients.FindPresetType((IList<ShapeFill.GradientStop>)this.stops);
		}

		internal override ThemeColor GetForeColor()
		{
			// The first stop acts as the fore color. The setter below replaces that stop at the
			// same position, because GradientStop is immutable.
			return this.stops[0].GetColor();
		}

		internal override void SetForeColor(ThemeColor color)
		{
			this.stops[0] = new ShapeFill.GradientStop(this.stops[0].GetPosition(), color);
		}

		internal override ThemeColor GetBackColor()
		{
			// The last stop acts as the back color. With a single stop, fore and back are the same
			// stop.
			return this.stops[this.stops.Count - 1].GetColor();
		}

		internal override void SetBackColor(ThemeColor color)
		{
			this.stops[this.stops.Count - 1] = new ShapeFill.GradientStop(this.stops[this.stops.Count - 1].GetPosition(), color);
		}

		internal override float GetAngle()
		{
			return this.angle;
		}

		internal override void SetAngle(float angle)
		{
			this.angle = angle;
		}

		internal override bool GetScaled()
		{
			return this.scaled;
		}

		internal override RelativeInsets GetTileRect()
		{
			return this.tileRect;
		}

		internal override List<ShapeFill.GradientStop> GetStops()
		{
			return this.stops;
		}

		internal override SpreadsheetGear.Shapes.GradientColorType GetColorType()
		{
			// Two stops with equal values give OneColor, for example red and red, while red and
			// blue give TwoColors. Any other count gives PresetColors when the stops match a
			// preset and MultiColor otherwise.
			if (this.stops.Count == 2)
				return this.stops[1].GetColor().ValuesEqual(this.stops[0].GetColor()) ? SpreadsheetGear.Shapes.GradientColorType.OneColor : SpreadsheetGear.Shapes.GradientColorType.TwoColors;
			return this.GetPresetType() == SpreadsheetGear.Shapes.PresetGradientType.Mixed ? SpreadsheetGear.Shapes.GradientColorType.MultiColor : SpreadsheetGear.Shapes.GradientColorType.PresetColors;
		}

		internal override GradientStyleFlags GetGradientStyle()
		{
			// A rect path with top-left alignment gives 4 | 32, which is 36. A centered rect gives
			// FromCenter. Shape and circle paths give Mixed.
			switch (this.pathKind)
			{
				case (ShapeFill.GradientPathKind.RECT):
					{
						ShapeFill.RectAlignment alignment = this.GetRectAlignment();
						if (alignment != ShapeFill.RectAlignment.CTR)
							return (GradientStyleFlags)(4 | (int)alignment);
						else
							return GradientStyleFlags.FromCenter;
					}
				case (ShapeFill.GradientPathKind.LINEAR):
					{
						int val = (int)this.angle;
						// Only whole-degree linear angles map to a style, so 22.5 gives Mixed.
						if (val == this.angle)
						{
							GradientStyleFlags result = (GradientStyleFlags)0;
							// Angles of 180 or more fold back by 180 and add Reversed. For
							// example, 225 gives DiagonalUp | Reversed and 270 gives Horizontal |
							// Reversed, while 30 matches no case and gives Mixed.
							if (val >= 180)
							{
								val -= 180;
								result |= GradientStyleFlags.Reversed;
							}
							switch (val)
							{
								case 0: return result | GradientStyleFlags.Vertical;
								case 45: return result | GradientStyleFlags.DiagonalUp;
								case 90: return result | GradientStyleFlags.Horizontal;
								case 135: return result | GradientStyleFlags.DiagonalDown;
							}
						}
					}
					break;
			}
			return GradientStyleFlags.Mixed;
		}

		internal override ShapeFill.FlipMode GetFlip()
		{
			return flip;
		}

		internal override ShapeFill.GradientPathKind GetPathKind()
		{
			return pathKind;
		}

		internal override void SetPathKind(ShapeFill.GradientPathKind pathKind)
		{
			// Setting the current kind again keeps the angle and rectangles. A real change resets
			// them: linear to 90 and centered, circle and rect to 0 with bottom-right alignment,
			// shape to 0 and centered.
			if (pathKind != this.pathKind)
			{
				this.pathKind = pathKind;
				switch (this.pathKind)
				{
					case (ShapeFill.GradientPathKind.LINEAR):
						this.SetRectAlignment(ShapeFill.RectAlignment.CTR);
						this.angle = 90.0f;
						break;

					case (ShapeFill.GradientPathKind.CIRCLE):
					case (ShapeFill.GradientPathKind.RECT):
						this.SetRectAlignment(ShapeFill.RectAlignment.BR);
						this.angle = 0.0f;
						break;

					case (ShapeFill.GradientPathKind.SHAPE):
						this.SetRectAlignment(ShapeFill.RectAlignment.CTR);
						this.angle = 0.0f;
						break;
				}
			}
		}

		internal override void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor)
		{
			// Linear writes 7 when scaled and 4 otherwise. Shape and circle are both written as
			// ShadeShape, which ReadProperties maps back to SHAPE.
			ShapeFactory.ErrorCode kind = ShapeFactory.ErrorCode.Solid;
			switch (this.pathKind)
			{
				case ShapeFill.GradientPathKind.LINEAR:
					kind = (ShapeFactory.ErrorCode)(this.scaled ? 7 : 4);
					// The angle is stored as (450 - angle) % 360. For example, 90 is stored as 0,
					// 0 as 90 and 30 as 60.
					properties.SetUInt((ShapeProperty.PropertyId)395, (uint)(ShapeProperty.FixedPoint)((450.0f - this.angle) % 360.0f));
					break;

				case ShapeFill.GradientPathKind.SHAPE:
				case ShapeFill.GradientPathKind.CIRCLE:
					kind = ShapeFactory.ErrorCode.ShadeShape;
					break;

				case ShapeFill.GradientPathKind.RECT:
					kind = ShapeFactory.ErrorCode.ShadeCenter;
					break;
			}
			properties.SetUInt((ShapeProperty.PropertyId)384, (uint)kind);
			if (this.stops.Count > 0)
			{
				// Fill and FillBack take the first and last stop colors. Property 407 gets a table
				// of color and position entries only when there are more than two stops.
				properties.SetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill, this.stops[0].GetColor(), baseColor, false);
				properties.SetColor(properties.Workbook, ShapeProperty.PropertyGroup.FillBack, this.stops[this.stops.Count - 1].GetColor(), baseColor, false);
				if (this.stops.Count > 2)
				{
					ShapeProperty.BinaryTableWriter gsLst = new ShapeProperty.BinaryTableWriter(this.stops.Count);
					ShapeProperty.ColorOpacityRecord gs = new ShapeProperty.ColorOpacityRecord();
					foreach (ShapeFill.GradientStop nativeGradientStop in this.stops)
						gsLst.Add((ShapeProperty.ITableEntry)gs.Set(new ShapeProperty.ColorRef(properties.Workbook, nativeGradientStop.GetColor(), baseColor), nativeGradientStop.GetPosition()));
					properties.AddOrMerge(new ShapeProperty((ShapeProperty.PropertyId)407, gsLst.Data));
				}
			}
			// Written as 100 on every gradient. With two stops and no table, ReadProperties reads
			// 100 back as tilty and rebuilds stops at 0 and 1 in the original colors.
			properties.SetUInt((ShapeProperty.PropertyId)396, 100u);
			properties.SetFlag(ShapeProperty.ShapeFillFlags.Rotate, this.rotateWithShape);
			// Nothing is written for an all-zero rectangle. Right and bottom are stored as one
			// minus the value: bottom right (1, 1, 1, 1) is stored as 1, 1, 0, 0, and the center
			// is stored as 0.5 on all four.
			if (!this.fillToRect.IsZero())
			{
				properties.SetUInt((ShapeProperty.PropertyId)397, (uint)(ShapeProperty.FixedPoint)(this.fillToRect.iti));
				properties.SetUInt((ShapeProperty.PropertyId)398, (uint)(ShapeProperty.FixedPoint)(this.fillToRect.itj));
				properties.SetUInt((ShapeProperty.PropertyId)399, (uint)(ShapeProperty.FixedPoint)(1.0f - this.fillToRect.itk));
				properties.SetUInt((ShapeProperty.PropertyId)400, (uint)(ShapeProperty.FixedPoint)(1.0f - this.fillToRect.itl));
			}
		}

		internal override bool ReadProperties(ShapeFactory.ErrorCode kind, ShapeProperty.ShapePropertyList properties)
		{
			// Only the four shade kinds map to a path kind. Any other kind returns false before
			// anything else is read, so the caller can fall back to solid.
			this.scaled = false;
			switch (kind)
			{
				case ShapeFactory.ErrorCode.ShadeScale:
					this.scaled = true;
					this.pathKind = ShapeFill.GradientPathKind.LINEAR;
					break;

				case ShapeFactory.ErrorCode.Shade:
					this.pathKind = ShapeFill.GradientPathKind.LINEAR;
					break;

				case ShapeFactory.ErrorCode.ShadeShape:
					this.pathKind = ShapeFill.GradientPathKind.SHAPE;
					break;

				case ShapeFactory.ErrorCode.ShadeCenter:
					this.pathKind = ShapeFill.GradientPathKind.RECT;
					break;

				default:
					return false;
			}
			float val = (float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)395].UIntValue);
			// Inverts the angle stored by WriteProperties. A stored 0 becomes 90 and 60 becomes
			// 30, while a negative -45 becomes (45 + 270) % 360, which is 315.
			if (val < 0.0f)
			{
				this.angle = ((-val) + 270.0f) % 360.0f;
			}
			else
			{
				this.angle = (450.0f - (val % 360.0f)) % 360.0f;
			}
			int tilty = properties[(ShapeProperty.PropertyId)396].IntValue;
			// Property 396 is kept only within -100 to 100 and is otherwise treated as 0.
			if (tilty < -100 || 100 < tilty)
				tilty = 0;
			this.stops.Clear();
			ShapeProperty gsLst = properties.Find((ShapeProperty.PropertyId)407);
			// When the table is present, each record gives one stop: its Opacity value becomes the
			// stop position and its color is resolved against the list.
			if (gsLst != null && gsLst.IsComplex)
			{
				ShapeProperty.BinaryTableReader gsIter = gsLst.CreateTableReader();
				ShapeProperty.ColorOpacityRecord gs = new ShapeProperty.ColorOpacityRecord();
				while (gsIter.TryRead((ShapeProperty.ITableEntry)gs))
					this.stops.Add(new ShapeFill.GradientStop(gs.Opacity, gs.Color.GetColor(properties, properties.Workbook)));
			}
			int count = this.stops.Count;
			if (count > 0)
			{
				// Interpolates linearly from property 388 at the first stop to property 386 at the
				// last. With 1 and 0.5 and stops at 0, 0.5 and 1, the values are 1, 0.75 and 0.5.
				// Only stops whose value is not 1 gain an Alpha modifier of that value.
				float x = (float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)388].UIntValue);
				float y = (float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)386].UIntValue) - x;
				float leftPos = this.stops[0].GetPosition();
				float rightPos = this.stops[count - 1].GetPosition() - leftPos;

				for (int stopIdx = 0; stopIdx < this.stops.Count; stopIdx++)
				{
					ShapeFill.GradientStop nativeGS = this.stops[stopIdx];
					float newGamma = x + y * (nativeGS.GetPosition() - leftPos) / rightPos;
					if (newGamma != 1.0f)
					{
						ThemeColor.ColorBuilder gb = ThemeColor.ColorBuilder.From(nativeGS.GetColor());
						gb.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Alpha, newGamma));
						this.stops[stopIdx] = new ShapeFill.GradientStop(nativeGS.GetPosition(), gb.Build());
					}
				}
			}
			else
			{
				ThemeColor gsNativeColor0 = properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill);
				ThemeColor gsNativeColor1 = properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.FillBack);
				// Without a table, stops come from Fill, FillBack and tilty. With tilty 100 there
				// is no swap, giving color0 at 0 and color1 at 1. At angle 50, tilty 50 swaps the
				// colors and gives three stops at 0, 0.5 and 1. At angle 90, tilty -50 swaps them
				// and becomes 50.
				if ((this.angle == 90.0f) ? tilty < 0 : (0 < tilty && tilty < 100))
				{
					ThemeColor tempGsNativeColor = gsNativeColor0;
					gsNativeColor0 = gsNativeColor1;
					gsNativeColor1 = tempGsNativeColor;
				}
				if (tilty < 0)
					tilty += 100;
				if (tilty > 0)
					this.stops.Add(new ShapeFill.GradientStop(0.0f, gsNativeColor0));
				this.stops.Add(new ShapeFill.GradientStop(tilty / 100.0f, gsNativeColor1));
				if (tilty < 100)
					this.stops.Add(new ShapeFill.GradientStop(1.0f, gsNativeColor0));
			}
			// Scaled and rotation are settled here, after the stops, from the kind and the
			// rotation flag.
			this.scaled = kind == ShapeFactory.ErrorCode.ShadeScale;
			this.rotateWithShape = properties.HasFlag(ShapeProperty.ShapeFillFlags.Rotate);
			if (kind == ShapeFactory.ErrorCode.ShadeScale)
			{
				// A scaled linear gradient keeps all-zero rectangles. Other kinds read the four
				// fill-to values directly, and the tile rectangle is taken from the matching
				// preset. When no preset matches, the tile rectangle keeps its previous value.
				this.fillToRect = default(RelativeInsets);
			}
			else
			{
				this.fillToRect = new RelativeInsets((float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)397].UIntValue),
					(float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)398].UIntValue),
					(float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)399].UIntValue),
					(float)(ShapeProperty.FixedPoint)(properties[(ShapeProperty.PropertyId)400].UIntValue));
				if (RelativeInsets.AreEqual(this.fillToRect, BottomRightFill))
					this.tileRect = BottomRightTile;
				else if (RelativeInsets.AreEqual(this.fillToRect, BottomLeftFill))
					this.tileRect = BottomLeftTile;
				else if (RelativeInsets.AreEqual(this.fillToRect, TopRightFill))
					this.tileRect = TopRightTile;
				else if (RelativeInsets.AreEqual(this.fillToRect, TopLeftFill))
					this.tileRect = TopLeftTile;
				else if (RelativeInsets.AreEqual(this.fillToRect, CenterFill))
					this.tileRect = CenterTile;
			}
			return true;
		}

		internal override ShapeFill.FillStrategy ToGradientFill()
		{
			// Already a gradient, so ConvertToGradient and SetGradientStops keep this instance and
			// all its settings.
			return this;
		}

		internal void ReadXml(StyleElementReader reader)
		{
			// Only flip and rotWithShape are recognized, and other attributes are checked. An
			// unknown flip value gives NONE.
			reader.ForEachAttribute(() =>
			{
				switch (reader.CurrentLocalName())
				{
					case "flip": this.flip = ShapeFill.ParseFlip(reader.GetReader().Value); break;
					case "rotWithShape": this.rotateWithShape = ((XmlPartReader)reader).ReadBoolean(); break;
					default: ((XmlPartReader)reader).CheckAttribute(); break;
				}
			});
			// Children may fill the stops, the linear or path settings and the tile rectangle.
			// Anything else is skipped as ignorable.
			reader.ReadChildren(() =>
			{
				switch (reader.LocalName())
				{
					case "gsLst": this.ReadStopList(reader); break;
					case "lin": this.ReadLinear(reader); break;
					case "path": this.ReadPath(reader); break;
					case "tileRect": this.tileRect = reader.ReadMargins(); break;
					default: ((XmlPartReader)reader).SkipIgnorable(); break;
				}
			});
		}

		internal void WriteContent(XmlPartWriter writer)
		{
			// Writes the attributes first, then gsLst, then lin or path, then an optional
			// tileRect, in the element order that DrawingML gradFill expects. Flip is written only
			// when it is not NONE.
			writer.WriteBoolAttribute("rotWithShape", this.rotateWithShape);
			if (this.flip != ShapeFill.FlipMode.NONE)
				writer.WriteAttribute("flip", ShapeFill.FlipToString(this.flip));
			writer.WriteStartElement("a", "gsLst");
			for (int i = 0; i < this.stops.Count; i++)
				this.stops[i].WriteXml(writer);
			writer.WriteEndElement();
			if (this.pathKind == ShapeFill.GradientPathKind.LINEAR)
			{
				writer.WriteStartElement("a", "lin");
				this.WriteLinear(writer);
			}
			else
			{
				writer.WriteStartElement("a", "path");
				this.WritePath(writer);
			}
			writer.WriteEndElement();
			if (!this.tileRect.IsZero())
			{
				writer.WriteStartElement("a", "tileRect");
				writer.WriteInsets(this.tileRect);
				writer.WriteEndElement();
			}
		}

		internal void ReadStopList(StyleElementReader reader)
		{
			// Appends each gs child, so stops accumulate onto the list, which is empty when
			// reading through the reader constructor.
			reader.ReadElement(() =>
			{
				if (reader.LocalName() == "gs")
					this.stops.Add(new ShapeFill.GradientStop(reader));
				else
					((XmlPartReader)reader).SkipIgnorable();
			});
		}

		internal void ReadLinear(StyleElementReader reader)
		{
			// A lin element always makes the path linear, even if a path element came earlier.
			this.pathKind = ShapeFill.GradientPathKind.LINEAR;
			reader.ForEachAttribute(() =>
			{
				switch (reader.CurrentLocalName())
				{
					case "ang": this.angle = (float)reader.ReadBoundedAngle(); break;
					case "scaled": this.scaled = ((XmlPartReader)reader).ReadBoolean(); break;
					default: ((XmlPartReader)reader).CheckAttribute(); break;
				}
			});
			((XmlPartReader)reader).ReadNoChildren();
		}

		internal void WriteLinear(XmlPartWriter writer)
		{
			writer.WriteAngleAttribute("ang", (double)this.angle);
			writer.WriteBoolAttribute("scaled", this.scaled);
		}

		internal void ReadPath(StyleElementReader reader)
		{
			// The path kind changes only when the path attribute is present. The fillToRect child
			// sets the fill-to rectangle, and the tile rectangle is left as read.
			reader.ForEachAttribute(() =>
			{
				if (reader.CurrentLocalName() == "path")
					this.pathKind = ParsePathKind(reader.GetReader().Value);
				else ((XmlPartReader)reader).CheckAttribute();
			});
			reader.ReadChildren(() =>
			{
				if (reader.LocalName() == "fillToRect")
					this.fillToRect = reader.ReadMargins();
				else
					((XmlPartReader)reader).SkipIgnorable();
			});
		}

		internal void WritePath(XmlPartWriter writer)
		{
			// Called only for non-linear paths, so LINEAR never reaches PathKindToString from
			// here.
			writer.WriteAttribute("path", PathKindToString(this.pathKind));
			if (!this.fillToRect.IsZero())
			{
				writer.WriteStartElement("a", "fillToRect");
				writer.WriteInsets(this.fillToRect);
				writer.WriteEndElement();
			}
		}

		private static ShapeFill.GradientPathKind ParsePathKind(string value)
		{
			// Any unrecognized value, null included, gives CIRCLE.
			if (value == "circle")
				return ShapeFill.GradientPathKind.CIRCLE;
			else if (value == "rect")
				return (ShapeFill.GradientPathKind.RECT);
			else if (value == "shape")
				return (ShapeFill.GradientPathKind.SHAPE);
			return (ShapeFill.GradientPathKind.CIRCLE);
		}

		private static string PathKindToString(ShapeFill.GradientPathKind pathKind)
		{
			switch (pathKind)
			{
				case (ShapeFill.GradientPathKind.CIRCLE): return "circle";
				case (ShapeFill.GradientPathKind.RECT): return "rect";
				// SHAPE and any other value, LINEAR included, give "shape".
				default: return "shape";
			}
		}

		internal override ShapeFill.FillKind GetKind()
		{
			return ShapeFill.FillKind.Gradient;
		}

		internal override ShapeFill.FillStrategy CloneFor(ShapeFill newOwner, ThemeColor color)
		{
			return new ShapeFill.GradientFillStrategy(newOwner, this, color);
		}

		internal override void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "gradFill", OpenXmlPackage.DrawingNamespace);
			this.WriteContent(writer);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// An immutable pair of position and color. Changes to a stop are made by replacing it in the
	/// list.
	/// </summary>
	internal class GradientStop
	{
		private readonly float position;
		private readonly ThemeColor color;

		internal GradientStop(float position, ThemeColor color)
		{
			this.position = position;
			this.color = color;
		}

		/// <summary>
		/// Copies the position and resolves the color's placeholder against color, as a gradient
		/// clone needs.
		/// </summary>
		internal GradientStop(ShapeFill.GradientStop source, ThemeColor color)
		{
			this.color = source.color.ResolvePlaceholder(color);
			this.position = source.position;
		}

		internal static ShapeFill.GradientStop Create(double position, ThemeColor color, double transparency)
		{
			// A transparency of 0 leaves the color as it is, with no transparency applied.
			if (transparency != 0.0)
				color = color.WithTransparency(transparency);
			return new GradientStop((float)position, color);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			if (obj == null || GetType() != obj.GetType())
				return false;

			ShapeFill.GradientStop gradientStop = (ShapeFill.GradientStop)obj;
			return this.position == gradientStop.position && this.color.Equals(gradientStop.color);
		}

		public override int GetHashCode()
		{
			// The position is scaled by 100 and truncated, so 0.5 contributes 50 and 0.505 also
			// contributes 50.
			return ((int)(this.position * 100.0)) ^ this.color.GetHashCode();
		}

		internal GradientStop(StyleElementReader reader)
		{
			// A missing pos attribute gives position 0. The color is read from the element content
			// after the attributes.
			float val = 0.0f;
			reader.ForEachAttribute(() =>
			{
				if (reader.CurrentLocalName() == "pos")
					val = reader.ReadPercentage();
				else ((XmlPartReader)reader).CheckAttribute();
			});
			this.position = val;
			this.color = ThemeColor.ColorSerializer.ReadColor(reader, false, false);
		}

		internal ThemeColor GetColor()
		{
			return this.color;
		}

		internal float GetPosition()
		{
			return this.position;
		}

		internal void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "gs");
			writer.WritePercentageAttribute("pos", (double)this.position);
			ThemeColor.ColorSerializer.Write(this.color, writer);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// A fill that follows the group. It keeps only the base colors and has no XML content of its
	/// own.
	/// </summary>
	internal class GroupFillStrategy : ShapeFill.FillStrategy
	{
		internal GroupFillStrategy(ShapeFill owner) : base(owner)
		{
		}

		internal GroupFillStrategy(ShapeFill owner, ShapeFill.GroupFillStrategy source, ThemeColor color) : base(owner, source, color)
		{
		}

		internal GroupFillStrategy(ShapeFill owner, StyleElementReader reader) : base(owner)
		{
			// Any attribute is reported as corrupt, and children are refused.
			if (reader.GetReader().AttributeCount != 0)
				reader.ThrowCorrupt();
			((XmlPartReader)reader).ReadNoChildren();
		}

		internal override ShapeFill.FillKind GetKind()
		{
			return ShapeFill.FillKind.Group;
		}

		internal override ShapeFill.FillStrategy CloneFor(ShapeFill newOwner, ThemeColor color)
		{
			return new ShapeFill.GroupFillStrategy(newOwner, this, color);
		}

		internal override void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "grpFill", OpenXmlPackage.DrawingNamespace);
			writer.WriteEndElement();
		}

		internal override void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor)
		{
			// Written to the property list as a solid fill in this fill's colors, through a
			// temporary strategy.
			new ShapeFill.SolidFillStrategy(this.owner, this).WriteProperties(properties, baseColor);
		}

		internal override bool ReadProperties(ShapeFactory.ErrorCode kind, ShapeProperty.ShapePropertyList properties)
		{
			// Returns false because the property list has no group kind to read.
			return (false);
		}
	}

	/// <summary>
	/// No fill still keeps fore and back colors, so a later conversion to a visible kind can reuse
	/// them.
	/// </summary>
	internal class NoFillStrategy : ShapeFill.FillStrategy
	{
		internal NoFillStrategy(ShapeFill owner) : base(owner)
		{
		}

		internal NoFillStrategy(ShapeFill owner, ShapeFill.FillStrategy source) : base(owner, source)
		{
		}

		internal NoFillStrategy(ShapeFill owner, ShapeFill.FillStrategy source, ThemeColor color) : base(owner, source, color)
		{
		}

		internal override ShapeFill.FillKind GetKind()
		{
			return ShapeFill.FillKind.None;
		}

		internal override ShapeFill.FillStrategy CloneFor(ShapeFill newOwner, ThemeColor color)
		{
			return new ShapeFill.NoFillStrategy(newOwner, this, color);
		}

		internal override void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "noFill", OpenXmlPackage.DrawingNamespace);
			writer.WriteEndElement();
		}

		internal override void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor)
		{
			// Writes only the cleared filled flag, with no colors.
			properties.SetFlag(ShapeProperty.ShapeFillFlags.Filled, false);
		}

		internal override bool ReadProperties(ShapeFactory.ErrorCode kind, ShapeProperty.ShapePropertyList properties)
		{
			// Reads the stored colors even though nothing is painted, so showing the fill again
			// restores them.
			this.SetForeColor(properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill));
			this.SetBackColor(properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.FillBack));
			return (true);
		}
	}

	/// <summary>
	/// A preset hatch pattern drawn in the fore color over the back color.
	/// </summary>
	internal class PatternFillStrategy : ShapeFill.FillStrategy
	{
		private PresetHatchPattern pattern;

		internal PatternFillStrategy(ShapeFill owner) : base(owner)
		{
		}

		internal PatternFillStrategy(ShapeFill owner, ThemeColor foreColor, ThemeColor backColor, PresetHatchPattern pattern) : base(owner, foreColor, backColor)
		{
			this.pattern = pattern;
		}

		internal PatternFillStrategy(ShapeFill owner, ShapeFill.PatternFillStrategy source, ThemeColor color) : base(owner, source, color)
		{
		}

		internal PatternFillStrategy(ShapeFill owner, ShapeFill.FillStrategy source) : base(owner, source)
		{
		}

		internal PatternFillStrategy(ShapeFill owner, StyleElementReader reader) : base(owner)
		{
			// The fore color defaults to Accent1 and the back color stays at the base default of
			// white. Only fgClr or bgClr elements with content replace them.
			this.SetForeColor(ShapeFill.FillStrategy.AccentOneColor);
			reader.ForEachAttribute(() =>
			{
				if (reader.CurrentLocalName() == "prst")
					this.pattern = ShapeFill.PatternFillStrategy.ParsePattern(reader, reader.GetReader().Value);
				else ((XmlPartReader)reader).CheckAttribute();
			});
			reader.ReadChildren(() =>
			{
				switch (reader.LocalName())
				{
					case "fgClr":
						if (!reader.GetReader().IsEmptyElement)
							this.SetForeColor(ThemeColor.ColorSerializer.ReadColor(reader, true, false));
						break;
					case "bgClr":
						if (!reader.GetReader().IsEmptyElement)
							this.SetBackColor(ThemeColor.ColorSerializer.ReadColor(reader, false, false));
						break;
					default: ((XmlPartReader)reader).SkipIgnorable(); break;
				}
			});
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			if (obj == null || GetType() != obj.GetType())
				return false;

			ShapeFill.PatternFillStrategy patternFill = (ShapeFill.PatternFillStrategy)obj;
			return base.Equals(patternFill) && this.pattern == patternFill.pattern;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ ((int)this.pattern);
		}

		internal override ShapeFill.FillKind GetKind()
		{
			return ShapeFill.FillKind.Pattern;
		}

		internal override ShapeFill.FillStrategy CloneFor(ShapeFill newOwner, ThemeColor color)
		{
			return new ShapeFill.PatternFillStrategy(newOwner, this, color);
		}

		internal override void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "pattFill", OpenXmlPackage.DrawingNamespace);
			writer.WriteAttribute("prst", PatternToString(this.pattern));
			writer.WriteStartElement("a", "fgClr");
			ThemeColor.ColorSerializer.Write(this.GetForeColor(), writer);
			writer.WriteEndElement();
			// bgClr is written only when the back color is not null, while fgClr is always
			// written.
			if (this.GetBackColor() != null)
			{
				writer.WriteStartElement("a", "bgClr");
				ThemeColor.ColorSerializer.Write(this.GetBackColor(), writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		internal override void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor)
		{
			// Written to the property list as a solid fill in the same colors, so the pattern
			// itself is not stored there.
			new ShapeFill.SolidFillStrategy(this.owner, this).WriteProperties(properties, baseColor);
		}

		internal override bool ReadProperties(ShapeFactory.ErrorCode kind, ShapeProperty.ShapePropertyList properties)
		{
			// Throws because patterns are not read from a property list; ShapeFill.ReadProperties
			// creates only gradient, solid and no fills.
			throw new NotSupportedException();
		}

		internal override ShapeFill.FillStrategy ToPatternFill()
		{
			return this;
		}

		/// <summary>
		/// Maps each preset name to its value. A name not listed is reported through ThrowCorrupt.
		/// </summary>
		private static PresetHatchPattern ParsePattern(StyleElementReader reader, string value)
		{
			switch (value)
			{
				case "pct5": return PresetHatchPattern.Percent5;
				case "pct10": return PresetHatchPattern.Percent10;
				case "pct20": return PresetHatchPattern.Percent20;
				case "pct25": return PresetHatchPattern.Percent25;
				case "pct30": return PresetHatchPattern.Percent30;
				case "pct40": return PresetHatchPattern.Percent40;
				case "pct50": return PresetHatchPattern.Percent50;
				case "pct60": return PresetHatchPattern.Percent60;
				case "pct70": return PresetHatchPattern.Percent70;
				case "pct75": return (PresetHatchPattern.Percent75);
				case "pct80": return (PresetHatchPattern.Percent80);
				case "pct90": return (PresetHatchPattern.Percent90);
				case "horz": return (PresetHatchPattern.Horizontal);
				case "vert": return (PresetHatchPattern.Vertical);
				case "ltHorz": return (PresetHatchPattern.LightHorizontal);
				case "ltVert": return (PresetHatchPattern.LightVertical);
				case "dkHorz": return (PresetHatchPattern.DarkHorizontal);
				case "dkVert": return (PresetHatchPattern.DarkVertical);
				case "narHorz": return (PresetHatchPattern.NarrowHorizontal);
				case "narVert": return (PresetHatchPattern.NarrowVertical);
				case "dashHorz": return (PresetHatchPattern.DashedHorizontal);
				case "dashVert": return (PresetHatchPattern.DashedVertical);
				case "cross": return (PresetHatchPattern.Cross);
				case "dnDiag": return (PresetHatchPattern.DownwardDiagonal);
				case "upDiag": return (PresetHatchPattern.UpwardDiagonal);
				case "ltDnDiag": return (PresetHatchPattern.LightDownwardDiagonal);
				case "ltUpDiag": return (PresetHatchPattern.LightUpwardDiagonal);
				case "dkDnDiag": return (PresetHatchPattern.DarkDownwardDiagonal);
				case "dkUpDiag": return (PresetHatchPattern.DarkUpwardDiagonal);
				case "wdDnDiag": return (PresetHatchPattern.WideDownwardDiagonal);
				case "wdUpDiag": return (PresetHatchPattern.WideUpwardDiagonal);
				case "dashDnDiag": return (PresetHatchPattern.DashedDownwardDiagonal);
				case "dashUpDiag": return (PresetHatchPattern.DashedUpwardDiagonal);
				case "diagCross": return (PresetHatchPattern.DiagonalCross);
				case "smCheck": return (PresetHatchPattern.SmallCheck);
				// These names have no member here, so their values 35 to 53 are used by number and
				// must match PatternToString.
				case "lgCheck": return ((PresetHatchPattern)35);
				case "smGrid": return ((PresetHatchPattern)36);
				case "lgGrid": return ((PresetHatchPattern)37);
				case "dotGrid": return ((PresetHatchPattern)38);
				case "smConfetti": return ((PresetHatchPattern)39);
				case "lgConfetti": return ((PresetHatchPattern)40);
				case "horzBrick": return ((PresetHatchPattern)41);
				case "diagBrick": return (PresetHatchPattern.ᰆ);
				case "solidDmnd": return ((PresetHatchPattern)43);
				case "openDmnd": return (PresetHatchPattern.ᵰ);
				case "dotDmnd": return (PresetHatchPattern.ḥ);
				case "plaid": return (PresetHatchPattern.Ớ);
				case "sphere": return (PresetHatchPattern.ᾏ);
				case "weave": return ((PresetHatchPattern)48);
				case "divot": return ((PresetHatchPattern)49);
				case "shingle": return ((PresetHatchPattern)50);
				case "wave": return ((PresetHatchPattern)51);
				case "trellis": return ((PresetHatchPattern)52);
				case "zigZag": return ((PresetHatchPattern)53);
			}
			reader.ThrowCorrupt();
			return (PresetHatchPattern.Percent90);
		}

		/// <summary>
		/// Inverse of ParsePattern. A value not listed gives "trellis".
		/// </summary>
		private static string PatternToString(PresetHatchPattern pattern)
		{
			switch (pattern)
			{
				case PresetHatchPattern.Percent5: return "pct5";
				case PresetHatchPattern.Percent10: return "pct10";
				case PresetHatchPattern.Percent20: return "pct20";
				case PresetHatchPattern.Percent25: return "pct25";
				case PresetHatchPattern.Percent30: return "pct30";
				case PresetHatchPattern.Percent40: return "pct40";
				case PresetHatchPattern.Percent50: return "pct50";
				case PresetHatchPattern.Percent60: return "pct60";
				case PresetHatchPattern.Percent70: return "pct70";
				case PresetHatchPattern.Percent75: return "pct75";
				case PresetHatchPattern.Percent80: return "pct80";
				case PresetHatchPattern.Percent90: return "pct90";
				case PresetHatchPattern.Horizontal: return "horz";
				case PresetHatchPattern.Vertical: return "vert";
				case PresetHatchPattern.LightHorizontal: return "ltHorz";
				case PresetHatchPattern.LightVertical: return "ltVert";
				case PresetHatchPattern.DarkHorizontal: return "dkHorz";
				case PresetHatchPattern.DarkVertical: return "dkVert";
				case PresetHatchPattern.NarrowHorizontal: return "narHorz";
				case PresetHatchPattern.NarrowVertical: return "narVert";
				case PresetHatchPattern.DashedHorizontal: return "dashHorz";
				case PresetHatchPattern.DashedVertical: return "dashVert";
				case PresetHatchPattern.Cross: return "cross";
				case PresetHatchPattern.DownwardDiagonal: return "dnDiag";
				case PresetHatchPattern.UpwardDiagonal: return "upDiag";
				case PresetHatchPattern.LightDownwardDiagonal: return "ltDnDiag";
				case PresetHatchPattern.LightUpwardDiagonal: return "ltUpDiag";
				case PresetHatchPattern.DarkDownwardDiagonal: return "dkDnDiag";
				case PresetHatchPattern.DarkUpwardDiagonal: return "dkUpDiag";
				case PresetHatchPattern.WideDownwardDiagonal: return "wdDnDiag";
				case PresetHatchPattern.WideUpwardDiagonal: return "wdUpDiag";
				case PresetHatchPattern.DashedDownwardDiagonal: return "dashDnDiag";
				case PresetHatchPattern.DashedUpwardDiagonal: return "dashUpDiag";
				case PresetHatchPattern.DiagonalCross: return "diagCross";
				case PresetHatchPattern.SmallCheck: return "smCheck";
				case (PresetHatchPattern)35: return "lgCheck";
				case (PresetHatchPattern)36: return "smGrid";
				case (PresetHatchPattern)37: return "lgGrid";
				case (PresetHatchPattern)38: return "dotGrid";
				case (PresetHatchPattern)39: return "smConfetti";
				case (PresetHatchPattern)40: return "lgConfetti";
				case (PresetHatchPattern)41: return "horzBrick";
				case PresetHatchPattern.ᰆ: return "diagBrick";
				case (PresetHatchPattern)43: return "solidDmnd";
				case PresetHatchPattern.ᵰ: return "openDmnd";
				case PresetHatchPattern.ḥ: return "dotDmnd";
				case PresetHatchPattern.Ớ: return "plaid";
				case PresetHatchPattern.ᾏ: return "sphere";
				case (PresetHatchPattern)48: return "weave";
				case (PresetHatchPattern)49: return "divot";
				case (PresetHatchPattern)50: return "shingle";
				case (PresetHatchPattern)51: return "wave";
				case (PresetHatchPattern)52: return "trellis";
				case (PresetHatchPattern)53: return "zigZag";
			}
			return ("trellis");
		}
	}

	/// <summary>
	/// A single-color fill using the fore color. It also carries a back color, which is written to
	/// the property list.
	/// </summary>
	internal class SolidFillStrategy : ShapeFill.FillStrategy
	{
		internal SolidFillStrategy(ShapeFill owner) : base(owner)
		{
		}

		internal SolidFillStrategy(ShapeFill owner, ThemeColor color) : base(owner, color)
		{
		}

		internal SolidFillStrategy(ShapeFill owner, ShapeFill.FillStrategy source) : base(owner, source)
		{
		}

		internal SolidFillStrategy(ShapeFill owner, ShapeFill.FillStrategy source, ThemeColor color) : base(owner, source, color)
		{
		}

		internal SolidFillStrategy(ShapeFill owner, StyleElementReader reader) : base(owner)
		{
			// Attributes are checked only when present. The fore color starts as Accent1 and is
			// replaced by the element's content when there is any.
			if (reader.GetReader().AttributeCount != 0)
				((XmlPartReader)reader).CheckAttributes();
			this.SetForeColor(ShapeFill.FillStrategy.AccentOneColor);
			if (!reader.GetReader().IsEmptyElement)
				this.SetForeColor(ThemeColor.ColorSerializer.ReadColor(reader, false, false));
		}

		internal override ShapeFill.FillKind GetKind()
		{
			return ShapeFill.FillKind.Solid;
		}

		internal override ShapeFill.FillStrategy CloneFor(ShapeFill newOwner, ThemeColor color)
		{
			return new ShapeFill.SolidFillStrategy(newOwner, this, color);
		}

		internal override void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "solidFill", OpenXmlPackage.DrawingNamespace);
			ThemeColor.ColorSerializer.Write(this.GetForeColor(), writer);
			writer.WriteEndElement();
		}

		internal override void WriteProperties(ShapeProperty.ShapePropertyList properties, ThemeColor baseColor)
		{
			// Property 384 is set to 0 for a solid, which ShapeFill.ReadProperties sends straight
			// to the solid path.
			properties.SetUInt((ShapeProperty.PropertyId)384, 0u);
			properties.SetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill, this.GetForeColor(), baseColor, true);
			properties.SetColor(properties.Workbook, ShapeProperty.PropertyGroup.FillBack, this.GetBackColor(), baseColor, true);
		}

		internal override bool ReadProperties(ShapeFactory.ErrorCode kind, ShapeProperty.ShapePropertyList properties)
		{
			this.SetForeColor(properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill));
			this.SetBackColor(properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.FillBack));
			return (true);
		}

		internal override ShapeFill.FillStrategy ToSolidFill()
		{
			// Already solid, so ConvertToSolid and SetVisible(true) keep this instance.
			return this;
		}
	}
}

/// <summary>
/// Left, top, right and bottom insets as fractions (a fill-to or tile rectangle, or text margins).
/// </summary>
internal struct RelativeInsets
{
	/// <summary>
	/// From the constructor: iti holds left, itj top, itk right and itl bottom.
	/// default(RelativeInsets) is all zero.
	/// </summary>
	internal float iti;
	internal float itj;
	internal float itk;
	internal float itl;

	internal RelativeInsets(float left, float top, float right, float bottom)
	{
		iti = left;
		itj = top;
		itk = right;
		itl = bottom;
	}

	/// <summary>
	/// True when all four insets are zero, the value that is not written out.
	/// </summary>
	internal bool IsZero()
	{
		return iti == 0f && itj == 0f && itk == 0f && itl == 0f;
	}

	/// <summary>
	/// Uses exact float comparison, so only the exact preset constants match, and 0.4999 does not
	/// equal 0.5.
	/// </summary>
	internal static bool AreEqual(RelativeInsets a, RelativeInsets b)
	{
		return a.iti == b.iti && a.itj == b.itj && a.itk == b.itk && a.itl == b.itl;
	}
}

/// <summary>
/// Preset fill pattern, in the order of the DrawingML preset names: pct5 (0) to pct90 (11), then
/// horz, vert and the other line, grid, check, brick and diamond patterns up to zigZag (53).
/// Values without a name here are used by number.
/// </summary>
/// <summary>
/// The gradient style of a fill, in the values of SpreadsheetGear.Shapes.GradientStyle: the
/// direction in the low bits, a corner's alignment in bits 5 to 7 (as ShapeFill.RectAlignment),
/// then the variant bits; Mixed when no style names the gradient.
/// </summary>
[Flags]
internal enum GradientStyleFlags
{
	Mixed = -2,
	DiagonalDown = 1,
	DiagonalUp = 2,
	FromCenter = 3,
	FromCorner = 4,
	Horizontal = 5,
	Vertical = 6,
	/// <summary>
	/// Covers bits 0 to 4, the direction values. The corner alignment bits from 32 upward lie
	/// outside the mask.
	/// </summary>
	DirectionMask = 0x1F,
	Reversed = 0x100,
	Mirrored = 0x200,
	Extended = 0x10000000
}

/// <summary>
/// ParsePattern and PatternToString map DrawingML preset names to these values, and use bare
/// numbers for values 35 to 53 that have no member here.
/// </summary>
internal enum PresetHatchPattern
{
	Percent5 = 0,
	Percent10 = 1,
	Percent20 = 2,
	Percent25 = 3,
	Percent30 = 4,
	Percent40 = 5,
	Percent50 = 6,
	Percent60 = 7,
	Percent70 = 8,
	Percent75 = 9,
	Percent80 = 10,
	Percent90 = 11,
	Horizontal = 12,
	Vertical = 13,
	LightHorizontal = 14,
	LightVertical = 15,
	DarkHorizontal = 16,
	DarkVertical = 17,
	NarrowHorizontal = 18,
	NarrowVertical = 19,
	DashedHorizontal = 20,
	DashedVertical = 21,
	Cross = 22,
	DownwardDiagonal = 23,
	UpwardDiagonal = 24,
	LightDownwardDiagonal = 25,
	LightUpwardDiagonal = 26,
	DarkDownwardDiagonal = 27,
	DarkUpwardDiagonal = 28,
	WideDownwardDiagonal = 29,
	WideUpwardDiagonal = 30,
	DashedDownwardDiagonal = 31,
	DashedUpwardDiagonal = 32,
	DiagonalCross = 33,
	SmallCheck = 34,
	ᰆ = 42,
	ᵰ = 44,
	ḥ = 45,
	Ớ = 46,
	ᾏ = 47,
}

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
