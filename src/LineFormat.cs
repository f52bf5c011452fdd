/*
 * Holds a shape outline's settings (cap, compound style, alignment, dash, both arrowheads, fill
 * and width) and moves them between three forms: the DrawingML a:ln element, a binary shape
 * property list, and the typed getters and setters the rest of the program calls. Load hands the
 * XML to the nested LineParseContext, whose callbacks read attributes first and child elements
 * second. Write emits the same element back and leaves out values at their defaults unless told to
 * write all. SaveTo and LoadFrom translate each setting through paired To...Code and To... switch
 * maps. Enum settings are kept as bytes, and width as an EMU count.
 */
using System;
using SpreadsheetGear.Shapes;

internal class LineFormatImpl
{
	/// <summary>
	/// End cap; also carries the round half of a round-dot dash (see SetDashStyle).
	/// </summary>
	private LineCap cap;

	/// <summary>
	/// Not set by the constructor, so it starts at the enum's zero value, Single; Reset and
	/// CopyFrom set it, and Write emits it as cmpd.
	/// </summary>
	private CompoundStyle compoundStyle;

	/// <summary>
	/// Not set by the constructor, so it starts at the zero value, Center; only Load, Reset and
	/// CopyFrom change it.
	/// </summary>
	private PenAlignment alignment;

	/// <summary>
	/// Raw dash style as a byte; may hold SquareDot where the style the caller set was RoundDot,
	/// because the round part lives in cap.
	/// </summary>
	private byte dashStyle;

	/// <summary>
	/// The six arrowhead fields hold enum values cast to byte and are read back only through their
	/// typed getters; begin maps to the XML headEnd element and end to tailEnd.
	/// </summary>
	private byte beginArrowheadStyle;

	private byte endArrowheadStyle;

	private byte beginArrowheadWidth;

	private byte endArrowheadWidth;

	private byte beginArrowheadLength;

	private byte endArrowheadLength;

	/// <summary>
	/// Colour and visibility of the line; created once in the constructor and afterwards changed in
	/// place by Reset, Load, CopyFrom, LoadFrom and Set, never replaced.
	/// </summary>
	private ShapeFill fill;

	/// <summary>
	/// Width in EMUs, as GetWeight converts it to points; 0 after Reset.
	/// </summary>
	private int width;

	internal const float DefaultScale = 1584f;

	/// <summary>
	/// Builds a visible default line: Accent1 with a 0.5 shade, solid dash, no arrowheads, medium
	/// arrowhead sizes and a flat cap; compound style, alignment and width keep their zero
	/// defaults.
	/// </summary>
	internal LineFormatImpl()
	{
		ThemeColor.ColorBuilder builder = new ThemeColor.ColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1);
		builder.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Shade, 0.5f));
		fill = new ShapeFill(builder.Build());
		SetRawDashStyle(LineDashStyle.Solid);
		SetBeginArrowheadStyle(ArrowheadStyle.None);
		SetEndArrowheadStyle(ArrowheadStyle.None);
		SetBeginArrowheadLength(ArrowheadLength.Medium);
		SetEndArrowheadLength(ArrowheadLength.Medium);
		SetBeginArrowheadWidth(ArrowheadWidth.Medium);
		SetEndArrowheadWidth(ArrowheadWidth.Medium);
		cap = LineCap.Flat;
	}

	internal LineCap GetCap()
	{
		return cap;
	}

	/// <summary>
	/// Rebuilds the style the caller set: a raw SquareDot with a Round cap reads as RoundDot. For
	/// example, after SetDashStyle(RoundDot) the raw value is SquareDot and cap is Round, so
	/// RoundDot comes back; any other raw value is returned as stored.
	/// </summary>
	internal LineDashStyle GetDashStyle()
	{
		LineDashStyle lineDashStyle = GetRawDashStyle();
		if (lineDashStyle == LineDashStyle.SquareDot && cap == LineCap.Round)
		{
			lineDashStyle = LineDashStyle.RoundDot;
		}
		return lineDashStyle;
	}

	/// <summary>
	/// Splits dot styles into a raw style plus a cap: SquareDot forces a Square cap, and RoundDot
	/// is stored as SquareDot with a Round cap. Other styles leave the cap unchanged.
	/// </summary>
	internal void SetDashStyle(LineDashStyle value)
	{
		LineDashStyle lineDashStyle = value;
		switch (lineDashStyle)
		{
		case LineDashStyle.SquareDot:
			cap = LineCap.Square;
			break;
		case LineDashStyle.RoundDot:
			lineDashStyle = LineDashStyle.SquareDot;
			cap = LineCap.Round;
			break;
		}
		SetRawDashStyle(lineDashStyle);
	}

	/// <summary>
	/// Returns the stored byte without the cap adjustment; Write, SaveTo and CopyFrom work with
	/// this form.
	/// </summary>
	internal LineDashStyle GetRawDashStyle()
	{
		return (LineDashStyle)dashStyle;
	}

	internal void SetRawDashStyle(LineDashStyle value)
	{
		dashStyle = (byte)value;
	}

	internal ArrowheadStyle GetBeginArrowheadStyle()
	{
		return (ArrowheadStyle)beginArrowheadStyle;
	}

	internal void SetBeginArrowheadStyle(ArrowheadStyle value)
	{
		beginArrowheadStyle = (byte)value;
	}

	internal ArrowheadStyle GetEndArrowheadStyle()
	{
		return (ArrowheadStyle)endArrowheadStyle;
	}

	internal void SetEndArrowheadStyle(ArrowheadStyle value)
	{
		endArrowheadStyle = (byte)value;
	}

	internal ArrowheadWidth GetBeginArrowheadWidth()
	{
		return (ArrowheadWidth)beginArrowheadWidth;
	}

	internal void SetBeginArrowheadWidth(ArrowheadWidth value)
	{
		beginArrowheadWidth = (byte)value;
	}

	internal ArrowheadWidth GetEndArrowheadWidth()
	{
		return (ArrowheadWidth)endArrowheadWidth;
	}

	internal void SetEndArrowheadWidth(ArrowheadWidth value)
	{
		endArrowheadWidth = (byte)value;
	}

	internal ArrowheadLength GetBeginArrowheadLength()
	{
		return (ArrowheadLength)beginArrowheadLength;
	}

	internal void SetBeginArrowheadLength(ArrowheadLength value)
	{
		beginArrowheadLength = (byte)value;
	}

	internal ArrowheadLength GetEndArrowheadLength()
	{
		return (ArrowheadLength)endArrowheadLength;
	}

	internal void SetEndArrowheadLength(ArrowheadLength value)
	{
		endArrowheadLength = (byte)value;
	}

	internal ShapeFill GetFill()
	{
		return fill;
	}

	/// <summary>
	/// Converts the EMU count with ShapeProperty.EmuToPoints; SetWeight goes the other way and
	/// truncates the result to int.
	/// </summary>
	internal double GetWeight()
	{
		return ShapeProperty.EmuToPoints((uint)width);
	}

	internal void SetWeight(double value)
	{
		width = (int)ShapeProperty.PointsToEmu(value);
	}

	/// <summary>
	/// Raw EMU count, with no unit conversion in either direction.
	/// </summary>
	internal int GetWidth()
	{
		return width;
	}

	internal void SetWidth(int value)
	{
		width = value;
	}

	/// <summary>
	/// Returns every setting to an empty state. The fill is cleared rather than rebuilt as the
	/// constructor's Accent1 colour, width becomes 0, cap Flat, dash Solid, there are no
	/// arrowheads, sizes are medium, and compound style and alignment are Single and Center.
	/// </summary>
	internal void Reset()
	{
		compoundStyle = CompoundStyle.Single;
		cap = LineCap.Flat;
		SetRawDashStyle(LineDashStyle.Solid);
		SetBeginArrowheadStyle(ArrowheadStyle.None);
		SetEndArrowheadStyle(ArrowheadStyle.None);
		SetBeginArrowheadWidth(ArrowheadWidth.Medium);
		SetEndArrowheadWidth(ArrowheadWidth.Medium);
		SetBeginArrowheadLength(ArrowheadLength.Medium);
		SetEndArrowheadLength(ArrowheadLength.Medium);
		fill.Clear();
		alignment = PenAlignment.Center;
		width = 0;
	}

	/// <summary>
	/// Reads an a:ln element into this instance and reports whether it contained a fill child.
	/// shapeType is used only for the no-fill reset.
	/// </summary>
	internal bool Load(StyleElementReader reader, ShapeFactory.ShapeCode shapeType, int widthOverride, bool keepDefaultFill)
	{
		LineParseContext context = new LineParseContext();
		context.Element = reader;
		context.Owner = this;
		context.SchemeColor = shapeType;
		// -1 means no override. Either way, a w attribute on the element is read afterwards and
		// replaces the width.
		if (widthOverride != -1)
		{
			width = widthOverride;
		}
		// Attributes are read before children, so w, cap, cmpd and algn are in place before any
		// fill, dash or arrowhead child is parsed.
		context.Element.ForEachAttribute(new SimpleCallback(context.ReadLineAttribute));
		// Cleared just before the children are read, so only a fill child element can set it.
		context.HasFill = false;
		context.Element.ReadChildren(new SimpleCallback(context.ReadLineChild));
		// With no fill child, the line is reset to no fill for the shape code unless the caller
		// asked to keep the current fill. For example, Load(reader, code, -1, false) on an element
		// with no fill children leaves a no-fill line and returns false.
		if (!context.HasFill && !keepDefaultFill)
		{
			fill.ResetNoFill(context.SchemeColor);
		}
		return context.HasFill;
	}

	/// <summary>
	/// Sets the starting width and a no-fill line for a shape code.
	/// </summary>
	internal void SetDefault(ShapeFactory.ShapeCode shapeType, int defaultWidth)
	{
		// Picture frames and host controls get a fixed width of one point converted to EMUs; every
		// other shape code uses defaultWidth as given.
		if (shapeType == ShapeFactory.ShapeCode.PictureFrame || shapeType == ShapeFactory.ShapeCode.HostControl)
		{
			width = (int)ShapeProperty.PointsToEmu(1.0);
		}
		else
		{
			width = defaultWidth;
		}
		fill.ResetNoFill(shapeType);
	}

	/// <summary>
	/// Writes a:ln in the DrawingML namespace. The w attribute is always written; cap, cmpd, algn
	/// and prstDash appear only when writeAll is true or they differ from Flat, Single, Center and
	/// Solid. Children follow the schema's sequence: fill, dash, headEnd, tailEnd.
	/// </summary>
	internal void Write(XmlPartWriter writer, ShapeFactory.ShapeCode shapeType, bool writeAll, int level)
	{
		writer.WriteStartElement("a", "ln", OpenXmlPackage.DrawingNamespace);
		writer.WriteIntAttribute("w", width);
		if (writeAll || cap != LineCap.Flat)
		{
			writer.WriteAttribute("cap", FormatCap(cap));
		}
		if (writeAll || compoundStyle != CompoundStyle.Single)
		{
			writer.WriteAttribute("cmpd", FormatCompoundStyle(compoundStyle));
		}
		if (writeAll || alignment != PenAlignment.Center)
		{
			writer.WriteAttribute("algn", FormatAlignment(alignment));
		}
		fill.WriteXml(writer, shapeType);
		// The raw style is written, so a RoundDot (stored as SquareDot) goes out as dot, and the
		// cap attribute carries rnd.
		if (writeAll || GetRawDashStyle() != LineDashStyle.Solid)
		{
			writer.WriteStartElement("a", "prstDash");
			writer.WriteAttribute("val", FormatDashStyle(GetRawDashStyle()));
			writer.WriteEndElement();
		}
		// Arrowhead elements are left out for None even when writeAll is set. Their len and w
		// attributes are omitted for Medium and Mixed, so Mixed is never written.
		if (GetBeginArrowheadStyle() != ArrowheadStyle.None)
		{
			writer.WriteStartElement("a", "headEnd");
			writer.WriteAttribute("type", FormatArrowheadStyle(GetBeginArrowheadStyle()));
			if (GetBeginArrowheadLength() != ArrowheadLength.Medium && GetBeginArrowheadLength() != ArrowheadLength.Mixed)
			{
				writer.WriteAttribute("len", FormatArrowheadLength(GetBeginArrowheadLength()));
			}
			if (GetBeginArrowheadWidth() != ArrowheadWidth.Medium && GetBeginArrowheadWidth() != ArrowheadWidth.Mixed)
			{
				writer.WriteAttribute("w", FormatArrowheadWidth(GetBeginArrowheadWidth()));
			}
			writer.WriteEndElement();
		}
		if (GetEndArrowheadStyle() != ArrowheadStyle.None)
		{
			writer.WriteStartElement("a", "tailEnd");
			writer.WriteAttribute("type", FormatArrowheadStyle(GetEndArrowheadStyle()));
			if (GetEndArrowheadLength() != ArrowheadLength.Medium && GetEndArrowheadLength() != ArrowheadLength.Mixed)
			{
				writer.WriteAttribute("len", FormatArrowheadLength(GetEndArrowheadLength()));
			}
			if (GetEndArrowheadWidth() != ArrowheadWidth.Medium && GetEndArrowheadWidth() != ArrowheadWidth.Mixed)
			{
				writer.WriteAttribute("w", FormatArrowheadWidth(GetEndArrowheadWidth()));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The line colour is the fill's foreground colour, resolved against the given workbook.
	/// </summary>
	internal SpreadsheetGear.Color GetColor(Workbook context)
	{
		return fill.ResolveForeColor(context);
	}

	/// <summary>
	/// Stores the line into a binary property list. Flag8 is set to the fill's visibility, and only
	/// a visible line writes anything further. Each enum property is written only when it differs
	/// from what the list already holds, while width and fill are always written.
	/// </summary>
	internal void SaveTo(ShapeProperty.ShapePropertyList properties)
	{
		// (This copy first called properties.SetSection(Section.Line), declared by no build; the
		// list is kept as it stands (no RemoveSet(PropertySet.Line) as the fill does), since the
		// line properties a hidden line does not write must keep their stored values.)
		properties.SetFlag(ShapeProperty.LineFlags.Flag8, fill.GetVisible(), true);
		if (fill.GetVisible())
		{
			// The stored raw value is cast to the same code enum that the To...Code map returns,
			// so like codes are compared. For example, a RoundDot line yields Dot, which is
			// skipped if Dot is already stored.
			ShapeFactory.StatusCode storedDashing = (ShapeFactory.StatusCode)properties[ShapeProperty.PropertyId.LineDashing].RawValue;
			ShapeFactory.StatusCode dashing = ToDashCode(GetRawDashStyle());
			if (dashing != storedDashing)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineDashing, (uint)dashing);
			}
			ShapeFactory.SortOrder2 storedBeginStyle = (ShapeFactory.SortOrder2)properties[ShapeProperty.PropertyId.LineStartArrowhead].RawValue;
			ShapeFactory.SortOrder2 beginStyle = ToArrowheadCode(GetBeginArrowheadStyle());
			if (beginStyle != storedBeginStyle)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineStartArrowhead, (uint)beginStyle);
			}
			ShapeFactory.FillStyle storedBeginWidth = (ShapeFactory.FillStyle)properties[ShapeProperty.PropertyId.LineStartArrowWidth].RawValue;
			ShapeFactory.FillStyle beginWidth = ToArrowheadWidthCode(GetBeginArrowheadWidth());
			if (beginWidth != storedBeginWidth)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineStartArrowWidth, (uint)beginWidth);
			}
			ShapeFactory.ScaleMode storedBeginLength = (ShapeFactory.ScaleMode)properties[ShapeProperty.PropertyId.LineStartArrowLength].RawValue;
			ShapeFactory.ScaleMode beginLength = ToArrowheadLengthCode(GetBeginArrowheadLength());
			if (beginLength != storedBeginLength)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineStartArrowLength, (uint)beginLength);
			}
			ShapeFactory.SortOrder2 storedEndStyle = (ShapeFactory.SortOrder2)properties[ShapeProperty.PropertyId.LineEndArrowhead].RawValue;
			ShapeFactory.SortOrder2 endStyle = ToArrowheadCode(GetEndArrowheadStyle());
			if (ToArrowheadCode(GetEndArrowheadStyle()) != storedEndStyle)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineEndArrowhead, (uint)endStyle);
			}
			ShapeFactory.FillStyle storedEndWidth = (ShapeFactory.FillStyle)properties[ShapeProperty.PropertyId.LineEndArrowWidth].RawValue;
			ShapeFactory.FillStyle endWidth = ToArrowheadWidthCode(GetEndArrowheadWidth());
			if (endWidth != storedEndWidth)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineEndArrowWidth, (uint)endWidth);
			}
			ShapeFactory.ScaleMode storedEndLength = (ShapeFactory.ScaleMode)properties[ShapeProperty.PropertyId.LineEndArrowLength].RawValue;
			ShapeFactory.ScaleMode endLength = ToArrowheadLengthCode(GetEndArrowheadLength());
			if (endLength != storedEndLength)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineEndArrowLength, (uint)endLength);
			}
			// Compared and stored as the enum itself, with no code map in between.
			LineCap storedCap = (LineCap)properties[ShapeProperty.PropertyId.LineEndCapStyle].RawValue;
			if (cap != storedCap)
			{
				properties.SetUInt(ShapeProperty.PropertyId.LineEndCapStyle, (uint)cap);
			}
			// Written unconditionally, as the EMU count.
			properties.SetUInt(ShapeProperty.PropertyId.LineWidth, (uint)width);
			properties.WriteFill(properties.Workbook, ShapeProperty.PropertyGroup.Line, fill, null, true);
		}
	}

	/// <summary>
	/// Reads the line back from a property list. When Flag8 is not set, only width and fill are
	/// read and the fill is marked invisible; dash, cap and arrowhead fields keep whatever they
	/// held before.
	/// </summary>
	internal void LoadFrom(ShapeProperty.ShapePropertyList properties)
	{
		if (!properties.HasFlag(ShapeProperty.LineFlags.Flag8, true))
		{
			width = (int)properties[ShapeProperty.PropertyId.LineWidth].RawValue;
			fill.CopyFrom(properties.ReadFill(properties.Workbook, ShapeProperty.PropertyGroup.Line));
			fill.SetVisible(false);
			return;
		}
		// A stored Dot becomes SquareDot. With a Round cap read on the next line, GetDashStyle
		// reports RoundDot again, rejoining the pair that SaveTo split.
		ShapeFactory.StatusCode dashing = (ShapeFactory.StatusCode)properties[ShapeProperty.PropertyId.LineDashing].RawValue;
		SetRawDashStyle(ToDashStyle(dashing));
		cap = (LineCap)properties[ShapeProperty.PropertyId.LineEndCapStyle].RawValue;
		width = (int)properties[ShapeProperty.PropertyId.LineWidth].RawValue;
		fill.SetVisible(true);
		fill.CopyFrom(properties.ReadFill(properties.Workbook, ShapeProperty.PropertyGroup.Line));
		SetBeginArrowheadStyle(ToArrowheadStyle((ShapeFactory.SortOrder2)properties[ShapeProperty.PropertyId.LineStartArrowhead].RawValue));
		SetBeginArrowheadWidth(ToArrowheadWidth((ShapeFactory.FillStyle)properties[ShapeProperty.PropertyId.LineStartArrowWidth].RawValue));
		SetBeginArrowheadLength(ToArrowheadLength((ShapeFactory.ScaleMode)properties[ShapeProperty.PropertyId.LineStartArrowLength].RawValue));
		SetEndArrowheadStyle(ToArrowheadStyle((ShapeFactory.SortOrder2)properties[ShapeProperty.PropertyId.LineEndArrowhead].RawValue));
		SetEndArrowheadWidth(ToArrowheadWidth((ShapeFactory.FillStyle)properties[ShapeProperty.PropertyId.LineEndArrowWidth].RawValue));
		SetEndArrowheadLength(ToArrowheadLength((ShapeFactory.ScaleMode)properties[ShapeProperty.PropertyId.LineEndArrowLength].RawValue));
	}

	/// <summary>
	/// Copies with no colour context, passing null on to the fill's copy.
	/// </summary>
	internal void CopyFrom(LineFormatImpl other)
	{
		CopyFrom(other, null);
	}

	/// <summary>
	/// Copies the raw bytes, so a stored SquareDot with a Round cap keeps its RoundDot meaning. The
	/// other line's fill is copied into this instance's own fill object, with colors passed
	/// through.
	/// </summary>
	internal void CopyFrom(LineFormatImpl other, ThemeColor colors)
	{
		cap = other.cap;
		compoundStyle = other.compoundStyle;
		dashStyle = other.dashStyle;
		beginArrowheadStyle = other.beginArrowheadStyle;
		beginArrowheadLength = other.beginArrowheadLength;
		beginArrowheadWidth = other.beginArrowheadWidth;
		endArrowheadStyle = other.endArrowheadStyle;
		endArrowheadLength = other.endArrowheadLength;
		endArrowheadWidth = other.endArrowheadWidth;
		fill.CopyFrom(other.fill, colors);
		alignment = other.alignment;
		width = other.width;
	}

	/// <summary>
	/// Maps the cmpd attribute to a compound style; unknown text gives Single. It inverts
	/// FormatCompoundStyle for the five known values.
	/// </summary>
	private static CompoundStyle ParseCompoundStyle(string value)
	{
		string text = value;
		if (!(text == "sng"))
		{
			if (!(text == "dbl"))
			{
				if (!(text == "thickThin"))
				{
					if (!(text == "thinThick"))
					{
						return (text == "tri") ? CompoundStyle.Triple : CompoundStyle.Single;
					}
					return CompoundStyle.ThinThick;
				}
				return CompoundStyle.ThickThin;
			}
			return CompoundStyle.Double;
		}
		return CompoundStyle.Single;
	}

	private static string FormatCompoundStyle(CompoundStyle value)
	{
		return value switch
		{
			CompoundStyle.Single => "sng", 
			CompoundStyle.Double => "dbl", 
			CompoundStyle.ThickThin => "thickThin", 
			CompoundStyle.ThinThick => "thinThick", 
			CompoundStyle.Triple => "tri", 
			_ => "sng", 
		};
	}

	/// <summary>
	/// Maps the cap attribute: flat and rnd map as named, and sq as well as any unknown text gives
	/// Square.
	/// </summary>
	private static LineCap ParseCap(string value)
	{
		string text = value;
		if (!(text == "flat"))
		{
			if (!(text == "rnd"))
			{
				if (!(text == "sq"))
				{
					return LineCap.Square;
				}
				return LineCap.Square;
			}
			return LineCap.Round;
		}
		return LineCap.Flat;
	}

	/// <summary>
	/// Any value other than Flat or Square is written as rnd.
	/// </summary>
	private static string FormatCap(LineCap value)
	{
		return value switch
		{
			LineCap.Flat => "flat", 
			LineCap.Square => "sq", 
			_ => "rnd", 
		};
	}

	/// <summary>
	/// Only in gives Inset; ctr and any other text give Center.
	/// </summary>
	private static PenAlignment ParseAlignment(string value)
	{
		string text = value;
		if (!(text == "ctr"))
		{
			if (!(text == "in"))
			{
				return PenAlignment.Center;
			}
			return PenAlignment.Inset;
		}
		return PenAlignment.Center;
	}

	private static string FormatAlignment(PenAlignment value)
	{
		return value switch
		{
			PenAlignment.Center => "ctr", 
			PenAlignment.Inset => "in", 
			_ => "ctr", 
		};
	}

	/// <summary>
	/// Maps the prstDash val. dot gives SquareDot, since round dots come from the cap;
	/// sysDashDotDot gives DashDotDot; unknown text gives Solid.
	/// </summary>
	internal static LineDashStyle ParseDashStyle(string value)
	{
		string text = value;
		if (!(text == "solid"))
		{
			if (!(text == "dot"))
			{
				if (!(text == "dash"))
				{
					if (!(text == "lgDash"))
					{
						if (!(text == "dashDot"))
						{
							if (!(text == "lgDashDot"))
							{
								if (!(text == "lgDashDotDot"))
								{
									if (!(text == "sysDash"))
									{
										if (!(text == "sysDot"))
										{
											if (!(text == "sysDashDot"))
											{
												return (text == "sysDashDotDot") ? LineDashStyle.DashDotDot : LineDashStyle.Solid;
											}
											return LineDashStyle.SysDashDot;
										}
										return LineDashStyle.SysDot;
									}
									return LineDashStyle.SysDash;
								}
								return LineDashStyle.LongDashDotDot;
							}
							return LineDashStyle.LongDashDot;
						}
						return LineDashStyle.DashDot;
					}
					return LineDashStyle.LongDash;
				}
				return LineDashStyle.Dash;
			}
			return LineDashStyle.SquareDot;
		}
		return LineDashStyle.Solid;
	}

	/// <summary>
	/// Both dot styles write dot, and DashDotDot writes sysDashDotDot, which reverses
	/// ParseDashStyle so each parsed value round-trips.
	/// </summary>
	internal static string FormatDashStyle(LineDashStyle value)
	{
		return value switch
		{
			LineDashStyle.Solid => "solid", 
			LineDashStyle.SquareDot or LineDashStyle.RoundDot => "dot", 
			LineDashStyle.Dash => "dash", 
			LineDashStyle.LongDash => "lgDash", 
			LineDashStyle.DashDot => "dashDot", 
			LineDashStyle.LongDashDot => "lgDashDot", 
			LineDashStyle.LongDashDotDot => "lgDashDotDot", 
			LineDashStyle.SysDash => "sysDash", 
			LineDashStyle.SysDot => "sysDot", 
			LineDashStyle.SysDashDot => "sysDashDot", 
			LineDashStyle.DashDotDot => "sysDashDotDot", 
			_ => "solid", 
		};
	}

	/// <summary>
	/// Converts a binary dash code to a style; Dot becomes SquareDot and any unlisted code becomes
	/// Solid.
	/// </summary>
	private static LineDashStyle ToDashStyle(ShapeFactory.StatusCode value)
	{
		return value switch
		{
			ShapeFactory.StatusCode.Dash => LineDashStyle.Dash, 
			ShapeFactory.StatusCode.DashDot => LineDashStyle.DashDot, 
			ShapeFactory.StatusCode.LongDash => LineDashStyle.LongDash, 
			ShapeFactory.StatusCode.LongDashDot => LineDashStyle.LongDashDot, 
			ShapeFactory.StatusCode.LongDashDotDot => LineDashStyle.LongDashDotDot, 
			ShapeFactory.StatusCode.DashSys => LineDashStyle.SysDash, 
			ShapeFactory.StatusCode.DashDotSys => LineDashStyle.SysDashDot, 
			ShapeFactory.StatusCode.DashDotDotSys => LineDashStyle.DashDotDot, 
			ShapeFactory.StatusCode.Dot => LineDashStyle.SquareDot, 
			ShapeFactory.StatusCode.DotSys => LineDashStyle.SysDot, 
			_ => LineDashStyle.Solid, 
		};
	}

	/// <summary>
	/// Inverse of ToDashStyle. SquareDot and RoundDot both give Dot, and Solid or any unlisted
	/// style gives the Solid code.
	/// </summary>
	private static ShapeFactory.StatusCode ToDashCode(LineDashStyle value)
	{
		return value switch
		{
			LineDashStyle.Dash => ShapeFactory.StatusCode.Dash, 
			LineDashStyle.DashDot => ShapeFactory.StatusCode.DashDot, 
			LineDashStyle.DashDotDot => ShapeFactory.StatusCode.DashDotDotSys, 
			LineDashStyle.LongDash => ShapeFactory.StatusCode.LongDash, 
			LineDashStyle.LongDashDot => ShapeFactory.StatusCode.LongDashDot, 
			LineDashStyle.LongDashDotDot => ShapeFactory.StatusCode.LongDashDotDot, 
			LineDashStyle.SquareDot or LineDashStyle.RoundDot => ShapeFactory.StatusCode.Dot, 
			LineDashStyle.SysDash => ShapeFactory.StatusCode.DashSys, 
			LineDashStyle.SysDashDot => ShapeFactory.StatusCode.DashDotSys, 
			LineDashStyle.SysDot => ShapeFactory.StatusCode.DotSys, 
			_ => ShapeFactory.StatusCode.Solid, 
		};
	}

	/// <summary>
	/// Open is written as arrow; unknown values are written as none.
	/// </summary>
	internal static string FormatArrowheadStyle(ArrowheadStyle value)
	{
		return value switch
		{
			ArrowheadStyle.None => "none", 
			ArrowheadStyle.Triangle => "triangle", 
			ArrowheadStyle.Open => "arrow", 
			ArrowheadStyle.Stealth => "stealth", 
			ArrowheadStyle.Diamond => "diamond", 
			ArrowheadStyle.Oval => "oval", 
			_ => "none", 
		};
	}

	/// <summary>
	/// Inverse of FormatArrowheadStyle; unknown text gives None, which Write then omits.
	/// </summary>
	internal static ArrowheadStyle ParseArrowheadStyle(string value)
	{
		string text = value;
		if (!(text == "none"))
		{
			if (!(text == "triangle"))
			{
				if (!(text == "arrow"))
				{
					if (!(text == "stealth"))
					{
						if (!(text == "diamond"))
						{
							if (!(text == "oval"))
							{
								return ArrowheadStyle.None;
							}
							return ArrowheadStyle.Oval;
						}
						return ArrowheadStyle.Diamond;
					}
					return ArrowheadStyle.Stealth;
				}
				return ArrowheadStyle.Open;
			}
			return ArrowheadStyle.Triangle;
		}
		return ArrowheadStyle.None;
	}

	/// <summary>
	/// Converts a binary arrowhead code to a style; unlisted codes give None.
	/// </summary>
	private static ArrowheadStyle ToArrowheadStyle(ShapeFactory.SortOrder2 value)
	{
		return value switch
		{
			ShapeFactory.SortOrder2.Triangle => ArrowheadStyle.Triangle, 
			ShapeFactory.SortOrder2.Open => ArrowheadStyle.Open, 
			ShapeFactory.SortOrder2.Stealth => ArrowheadStyle.Stealth, 
			ShapeFactory.SortOrder2.Diamond => ArrowheadStyle.Diamond, 
			ShapeFactory.SortOrder2.Oval => ArrowheadStyle.Oval, 
			_ => ArrowheadStyle.None, 
		};
	}

	/// <summary>
	/// Inverse of ToArrowheadStyle; None and any unlisted style give the None code.
	/// </summary>
	private static ShapeFactory.SortOrder2 ToArrowheadCode(ArrowheadStyle value)
	{
		return value switch
		{
			ArrowheadStyle.Triangle => ShapeFactory.SortOrder2.Triangle, 
			ArrowheadStyle.Open => ShapeFactory.SortOrder2.Open, 
			ArrowheadStyle.Stealth => ShapeFactory.SortOrder2.Stealth, 
			ArrowheadStyle.Diamond => ShapeFactory.SortOrder2.Diamond, 
			ArrowheadStyle.Oval => ShapeFactory.SortOrder2.Oval, 
			_ => ShapeFactory.SortOrder2.None, 
		};
	}

	/// <summary>
	/// Narrow is written as sm and Wide as lg; Medium and any other value, Mixed included, are
	/// written as med.
	/// </summary>
	internal static string FormatArrowheadWidth(ArrowheadWidth value)
	{
		return value switch
		{
			ArrowheadWidth.Narrow => "sm", 
			ArrowheadWidth.Medium => "med", 
			ArrowheadWidth.Wide => "lg", 
			_ => "med", 
		};
	}

	/// <summary>
	/// sm gives Narrow and lg gives Wide; everything else gives Medium.
	/// </summary>
	internal static ArrowheadWidth ParseArrowheadWidth(string value)
	{
		string text = value;
		if (!(text == "sm"))
		{
			if (!(text == "med"))
			{
				if (!(text == "lg"))
				{
					return ArrowheadWidth.Medium;
				}
				return ArrowheadWidth.Wide;
			}
			return ArrowheadWidth.Medium;
		}
		return ArrowheadWidth.Narrow;
	}

	/// <summary>
	/// Codes other than Narrow and Wide read as Medium.
	/// </summary>
	private static ArrowheadWidth ToArrowheadWidth(ShapeFactory.FillStyle value)
	{
		return value switch
		{
			ShapeFactory.FillStyle.Narrow => ArrowheadWidth.Narrow, 
			ShapeFactory.FillStyle.Wide => ArrowheadWidth.Wide, 
			_ => ArrowheadWidth.Medium, 
		};
	}

	/// <summary>
	/// Mixed and any width other than Narrow or Wide are stored as the Medium code.
	/// </summary>
	private static ShapeFactory.FillStyle ToArrowheadWidthCode(ArrowheadWidth value)
	{
		return value switch
		{
			ArrowheadWidth.Narrow => ShapeFactory.FillStyle.Narrow, 
			ArrowheadWidth.Wide => ShapeFactory.FillStyle.Wide, 
			_ => ShapeFactory.FillStyle.Medium, 
		};
	}

	/// <summary>
	/// Short is written as sm and Long as lg; Medium and any other value, Mixed included, are
	/// written as med.
	/// </summary>
	internal static string FormatArrowheadLength(ArrowheadLength value)
	{
		return value switch
		{
			ArrowheadLength.Short => "sm", 
			ArrowheadLength.Medium => "med", 
			ArrowheadLength.Long => "lg", 
			_ => "med", 
		};
	}

	/// <summary>
	/// sm gives Short and lg gives Long; everything else gives Medium.
	/// </summary>
	internal static ArrowheadLength ParseArrowheadLength(string value)
	{
		string text = value;
		if (!(text == "sm"))
		{
			if (!(text == "med"))
			{
				if (!(text == "lg"))
				{
					return ArrowheadLength.Medium;
				}
				return ArrowheadLength.Long;
			}
			return ArrowheadLength.Medium;
		}
		return ArrowheadLength.Short;
	}

	/// <summary>
	/// Codes other than Short and Long read as Medium.
	/// </summary>
	private static ArrowheadLength ToArrowheadLength(ShapeFactory.ScaleMode value)
	{
		return value switch
		{
			ShapeFactory.ScaleMode.Short => ArrowheadLength.Short, 
			ShapeFactory.ScaleMode.Long => ArrowheadLength.Long, 
			_ => ArrowheadLength.Medium, 
		};
	}

	/// <summary>
	/// Mixed and any length other than Short or Long are stored as the Medium code.
	/// </summary>
	private static ShapeFactory.ScaleMode ToArrowheadLengthCode(ArrowheadLength value)
	{
		return value switch
		{
			ArrowheadLength.Short => ShapeFactory.ScaleMode.Short, 
			ArrowheadLength.Long => ShapeFactory.ScaleMode.Long, 
			_ => ShapeFactory.ScaleMode.Medium, 
		};
	}

	/// <summary>
	/// Replaces all settings with a solid-filled line. Reset clears every field first; then the
	/// dash is stored raw, without the cap changes SetDashStyle makes, and the weight is converted
	/// from points. For example, Set(Dash, 1.5, c) gives a 1.5-point dashed line in c with a flat
	/// cap and no arrowheads.
	/// </summary>
	internal void Set(LineDashStyle style, double weight, ThemeColor color)
	{
		Reset();
		SetRawDashStyle(style);
		fill.SetSolid(color);
		SetWeight(weight);
	}

	/// <summary>
	/// Carries the state that the parameterless SimpleCallback callbacks need: the reader, the
	/// LineFormatImpl being filled, whether a fill child was seen, and the shape code used for
	/// no-fill.
	/// </summary>
	private sealed class LineParseContext
	{
		public StyleElementReader Element;

		public LineFormatImpl Owner;

		public bool HasFill;

		public ShapeFactory.ShapeCode SchemeColor;

		/// <summary>
		/// Called for each attribute of a:ln. w is read as an int EMU count, the others go through
		/// the Parse maps, and unknown names go to CheckAttribute.
		/// </summary>
		internal void ReadLineAttribute()
		{
			switch (Element.CurrentLocalName())
			{
			case "w":
				Owner.width = Element.ReadInt();
				break;
			case "cap":
				Owner.cap = LineFormatImpl.ParseCap(Element.GetReader().Value);
				break;
			case "cmpd":
				Owner.compoundStyle = LineFormatImpl.ParseCompoundStyle(Element.GetReader().Value);
				break;
			case "algn":
				Owner.alignment = LineFormatImpl.ParseAlignment(Element.GetReader().Value);
				break;
			default:
				Element.CheckAttribute();
				break;
			}
		}

		/// <summary>
		/// Called for each child element. Any of the four fill kinds marks HasFill, dash and
		/// arrowhead children are read through their own attribute callbacks, custom dash, join and
		/// extension elements are skipped whole, and anything else goes to SkipIgnorable.
		/// </summary>
		internal void ReadLineChild()
		{
			switch (Element.LocalName())
			{
			case "noFill":
				HasFill = true;
				Owner.fill.ReadNoFill(Element, SchemeColor);
				break;
			case "solidFill":
				HasFill = true;
				Owner.fill.ReadSolidFill(Element);
				break;
			case "gradFill":
				HasFill = true;
				Owner.fill.ReadGradientFill(Element);
				break;
			case "pattFill":
				HasFill = true;
				Owner.fill.ReadPatternFill(Element);
				break;
			case "prstDash":
				Element.ForEachAttribute(new SimpleCallback(this.ReadDashAttribute));
				break;
			case "headEnd":
				Element.ForEachAttribute(new SimpleCallback(this.ReadHeadEndAttribute));
				break;
			case "tailEnd":
				Element.ForEachAttribute(new SimpleCallback(this.ReadTailEndAttribute));
				break;
			case "custDash":
			case "round":
			case "bevel":
			case "miter":
			case "extLst":
				Element.SkipElement();
				break;
			default:
				Element.SkipIgnorable();
				break;
			}
		}

		/// <summary>
		/// Only val is used. It sets the raw style, so a dot read here stays SquareDot, and
		/// GetDashStyle reports RoundDot only when the cap is Round.
		/// </summary>
		internal void ReadDashAttribute()
		{
			if (Element.CurrentLocalName() == "val")
			{
				Owner.SetRawDashStyle(LineFormatImpl.ParseDashStyle(Element.GetReader().Value));
			}
			else
			{
				Element.CheckAttribute();
			}
		}

		/// <summary>
		/// headEnd attributes feed the begin arrowhead; an attribute that is absent leaves its
		/// field unchanged.
		/// </summary>
		internal void ReadHeadEndAttribute()
		{
			switch (Element.CurrentLocalName())
			{
			case "type":
				Owner.SetBeginArrowheadStyle(LineFormatImpl.ParseArrowheadStyle(Element.GetReader().Value));
				break;
			case "len":
				Owner.SetBeginArrowheadLength(LineFormatImpl.ParseArrowheadLength(Element.GetReader().Value));
				break;
			case "w":
				Owner.SetBeginArrowheadWidth(LineFormatImpl.ParseArrowheadWidth(Element.GetReader().Value));
				break;
			default:
				Element.CheckAttribute();
				break;
			}
		}

		/// <summary>
		/// Mirrors ReadHeadEndAttribute for tailEnd and the end arrowhead.
		/// </summary>
		internal void ReadTailEndAttribute()
		{
			switch (Element.CurrentLocalName())
			{
			case "type":
				Owner.SetEndArrowheadStyle(LineFormatImpl.ParseArrowheadStyle(Element.GetReader().Value));
				break;
			case "len":
				Owner.SetEndArrowheadLength(LineFormatImpl.ParseArrowheadLength(Element.GetReader().Value));
				break;
			case "w":
				Owner.SetEndArrowheadWidth(LineFormatImpl.ParseArrowheadWidth(Element.GetReader().Value));
				break;
			default:
				Element.CheckAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Single is 0, the value a new instance starts with and the one Write omits unless writeAll is
	/// set.
	/// </summary>
	internal enum CompoundStyle : byte
	{
		Single,
		Double,
		ThickThin,
		ThinThick,
		Triple
	}

	/// <summary>
	/// The line's end cap. The values are the binary property codes (SaveTo and LoadFrom store them
	/// as they are): Round 0, Square 1, Flat 2.
	/// </summary>
	internal enum LineCap : byte
	{
		Round,
		Square,
		Flat
	}

	/// <summary>
	/// Center is 0, the value a new instance starts with and the one Write omits unless writeAll is
	/// set.
	/// </summary>
	internal enum PenAlignment : byte
	{
		Center,
		Inset
	}
}
