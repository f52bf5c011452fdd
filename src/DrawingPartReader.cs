using System;
using System.IO;

/// <summary>
/// Reader of a drawing part (DrawingML or VML shapes), opened through a drawing relationship.
/// </summary>
internal class DrawingPartReader : StyleElementReader
{
	internal static readonly string VmlNamespaceUri = "urn:schemas-microsoft-com:vml";
	internal static readonly string OfficeNamespaceUri = "urn:schemas-microsoft-com:office:office";
	internal static readonly string ExcelNamespaceUri = "urn:schemas-microsoft-com:office:excel";

	/// <summary>The three VML namespaces whose elements a VML part's readers take.</summary>
	internal static readonly string[] Namespaces = new string[] { VmlNamespaceUri, OfficeNamespaceUri, ExcelNamespaceUri };

	/// <summary>The metrics of the sheet being read, which turn VML pixel offsets into points.</summary>
	private RenderDevice metrics;

	internal DrawingPartReader(OpenXmlPackage sourcePackage, SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, Stream stream)
		: base(sourcePackage, sourcePart, stream)
	{
	}

	/// <summary>
	/// Starts reading a VML part into drawing: its sheet's metrics are taken and the registry's
	/// state is reset (its id flag and the templates of the previous sheet's part), as the VML
	/// writer's SetDrawing does.
	/// </summary>
	internal void BeginDrawing(ShapeFactory.ShapeImpl.ShapeCollection drawing)
	{
		metrics = drawing.GetWorkbook().getZoomState();
		GetShapeRegistry().Reset(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal RenderDevice GetOffsetConverter()
	{
		return metrics;
	}

	/// <summary>
	/// Reads an o:idmap data list ("1, 3"): each number n claims id block n - 1 of the drawing and
	/// is registered; a block already taken is replaced by a newly reserved one.
	/// </summary>
	internal void ReadIdMap(string text, ShapeFactory.ShapeImpl.ShapeCollection drawing)
	{
		ForEachListItem(text, delegate(EscapedNameBuffer item)
		{
			int block;
			if (item.Length() > 0 && TryParseInt(item, out block))
			{
				int index = block - 1;
				if (drawing.GetOwnerSheet().GetIdBlock(index) != null)
					block = drawing.ReserveIdBlock();
				else
					drawing.ReserveIds(index);
				GetShapeRegistry().AddId(block, true);
			}
			return true;
		});
	}

	/// <summary>
	/// Splits a comma list ("1, 3", "21600,21600", "0.1in,0.05in"), spaces ignored, and hands each
	/// item, empty ones too, to item in the shared scratch buffer, which is cleared after each; item
	/// returns false to stop.
	/// </summary>
	private static void ForEachListItem(string text, Func<EscapedNameBuffer, bool> item)
	{
		int position = 0;
		int length = text.Length;
		EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
		buffer.Resize(0);
		while (position < length)
		{
			char c = text[position++];
			bool done = false;
			switch (c)
			{
				case ' ': break;
				case ',': done = true; break;
				default: buffer.Append(c); break;
			}
			if (position == length)
				done = true;
			if (done)
			{
				bool more = item(buffer);
				buffer.Resize(0);
				if (!more)
					return;
			}
		}
	}

	/// <summary>
	/// The current VML boolean value: "t"/"true" or "f"/"false"; anything else gives the default.
	/// </summary>
	internal bool GetBooleanAttribute(bool defaultValue)
	{
		switch (GetReader().Value)
		{
			case "t":
			case "true":
				return true;
			case "f":
			case "false":
				return false;
			default:
				return defaultValue;
		}
	}

	/// <summary>
	/// The element's boolean content; an empty element or content that is no boolean gives the
	/// default.
	/// </summary>
	internal bool ReadBoolean(bool defaultValue)
	{
		bool result;
		if (!GetReader().IsEmptyElement && ReadToText() && TryReadBoolean(out result))
			return result;
		return defaultValue;
	}

	/// <summary>
	/// Two integers separated by a comma ("21600,21600"); spaces are ignored. True only when both
	/// are read: a single number sets width and gives false.
	/// </summary>
	internal bool TryParsePair(string text, out double width, out double height)
	{
		double first = 0, second = 0;
		bool haveWidth = false, haveBoth = false;
		ForEachListItem(text, delegate(EscapedNameBuffer item)
		{
			int value;
			if (item.Length() > 0 && TryParseInt(item, out value))
			{
				if (haveWidth)
				{
					second = value;
					haveBoth = true;
					return false;
				}
				first = value;
				haveWidth = true;
			}
			return true;
		});
		width = first;
		height = second;
		return haveBoth;
	}

	/// <summary>
	/// The current value as two numbers separated by a comma ("0.5,0.5"); both stay 0 unless both
	/// are read.
	/// </summary>
	internal bool TryParsePair(out double first, out double second)
	{
		valueParser.ReadValue(GetReader(), false);
		double firstValue = 0;
		if (valueParser.TryParseNumber(ref firstValue))
		{
			valueParser.Skip(',');
			valueParser.SkipSpaces();
			double secondValue = 0;
			if (valueParser.TryParseNumber(ref secondValue))
			{
				first = firstValue;
				second = secondValue;
				return true;
			}
		}
		first = second = 0;
		return false;
	}

	/// <summary>
	/// The number of a VML shape id ("_x0000_s1025" gives 1025): the digits after "_s", which must
	/// stand past the id's start; any other id (a shape's own name) gives false.
	/// </summary>
	internal bool TryParseShapeId(string text, out int id)
	{
		int start = text.IndexOf("_s") + 2;
		if (start > 2)
		{
			valueParser.SetText(text, start, text.Length - start);
			if (valueParser.TryReadInteger(out id))
				return true;
		}
		id = 0;
		return false;
	}

	/// <summary>
	/// A VML fraction: a number with an "f" suffix is already 16.16 fixed and is kept; a plain
	/// number is converted to fixed.
	/// </summary>
	internal bool TryParseFraction(string text, out uint value)
	{
		valueParser.SetText(text);
		if (valueParser.TryReadUnsigned(out value))
		{
			if (!valueParser.Skip('f'))
				value = ShapeProperty.FloatToFixed((float)value);
			return true;
		}
		return false;
	}

	/// <summary>The current value as an unsigned number; true only when a '%' follows it.</summary>
	internal bool TryParsePercent(out uint value)
	{
		valueParser.ReadValue(GetReader(), false);
		return valueParser.TryReadUnsigned(out value) && valueParser.Current == '%';
	}

	/// <summary>
	/// The current value as a VML colour: "name [n]" gives palette index n with the indexed bit,
	/// "#RRGGBB" and the HTML and system colour names give the colour with red in the low byte,
	/// "fill" with an optional darken(n) or lighten(n) refers to the shape's fill colour, and
	/// "none" gives uint.MaxValue. False for anything else.
	/// </summary>
	internal bool TryParseColor(out uint value)
	{
		valueParser.ReadValue(GetReader(), false);
		return ParseColor(out value);
	}

	private bool ParseColor(out uint value)
	{
		if (valueParser[valueParser.Remaining - 1] == ']')
		{
			int start = valueParser.IndexOf('[');
			if (start != -1)
			{
				valueParser.Advance(start + 1);
				uint index;
				if (valueParser.TryReadUnsigned(out index))
				{
					value = index | ShapeProperty.DefaultFlagValue;
					return true;
				}
			}
		}
		else if (valueParser.Skip('#'))
		{
			int rgb;
			if (valueParser.TryReadHex(out rgb))
			{
				// "#RRGGBB" is reordered so red lands in the low byte: #102030 gives 0x302010.
				value = (uint)((rgb >> 16) & 0xFF) | (uint)((rgb >> 8) & 0xFF) << 8 | (uint)(rgb & 0xFF) << 16;
				return true;
			}
		}
		else if (SkipText("fill"))
		{
			ShapeProperty.SystemColorRef color = (ShapeProperty.SystemColorRef)new ShapeProperty.ColorRef(0x10000000u);
			color.Kind = ShapeProperty.SystemColorRef.FillKind.FillColor;
			valueParser.SkipSpaces();
			if (SkipText("darken"))
				color.Modification = ShapeProperty.SystemColorRef.FillStyle.Darken;
			else if (SkipText("lighten"))
				color.Modification = ShapeProperty.SystemColorRef.FillStyle.Lighten;
			valueParser.SkipSpaces();
			int amount;
			if (valueParser.Skip('(') && valueParser.TryReadInteger(out amount))
				color.Amount = amount;
			value = (uint)color;
			return true;
		}
		else if (SkipText("none"))
		{
			value = uint.MaxValue;
			return true;
		}
		else
		{
			SpreadsheetGear.Color color;
			switch (valueParser.ToString())
			{
				case "black": color = SpreadsheetGear.Colors.Black; break;
				case "silver": color = SpreadsheetGear.Colors.Silver; break;
				case "gray": color = SpreadsheetGear.Colors.Gray; break;
				case "white": color = SpreadsheetGear.Colors.White; break;
				case "maroon": color = SpreadsheetGear.Colors.Maroon; break;
				case "red": color = SpreadsheetGear.Colors.Red; break;
				case "purple": color = SpreadsheetGear.Colors.Purple; break;
				case "fuchsia": color = SpreadsheetGear.Colors.Fuchsia; break;
				case "green": color = SpreadsheetGear.Colors.Green; break;
				case "lime": color = SpreadsheetGear.Colors.Lime; break;
				case "olive": color = SpreadsheetGear.Colors.Olive; break;
				case "yellow": color = SpreadsheetGear.Colors.Yellow; break;
				case "navy": color = SpreadsheetGear.Colors.Navy; break;
				case "blue": color = SpreadsheetGear.Colors.Blue; break;
				case "teal": color = SpreadsheetGear.Colors.Teal; break;
				case "aqua": color = SpreadsheetGear.Colors.Aqua; break;
				case "buttonFace": color = SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ButtonFace); break;
				case "infoBackground": color = SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Info); break;
				case "window": color = SpreadsheetGear.SystemColors.Window; break;
				case "windowText": color = SpreadsheetGear.SystemColors.WindowText; break;
				default: color = SpreadsheetGear.Colors.Empty; break;
			}
			if (!color.IsEmpty)
			{
				value = color.R | (uint)color.G << 8 | (uint)color.B << 16;
				return true;
			}
		}
		value = 0;
		return false;
	}

	/// <summary>
	/// The colors attribute of a VML gradient fill ("0 red;.5 #00ff00;1f blue"): a position, then a
	/// color up to the next ';', for each stop (V0 sg_섰 joined). Fails when no stop had a
	/// parseable color.
	/// </summary>
	internal bool TryParseColors(out ShapeProperty gradient)
	{
		valueParser.ReadValue(GetReader(), false);
		int length = valueParser.End;
		System.Collections.Generic.List<ShapeProperty.ColorOpacityRecord> stops = new System.Collections.Generic.List<ShapeProperty.ColorOpacityRecord>(3);
		while (true)
		{
			uint offset;
			if (!valueParser.TryReadUnsigned(out offset))
				break;
			// A stop position ending in "f" is a 16.16 fixed-point fraction; otherwise the integer
			// is used as read.
			float position = SkipText("f") ? ShapeProperty.FixedToFloat(offset) : offset;
			valueParser.SkipSpaces();
			int end = valueParser.IndexOf(';');
			// The colour text of each stop ends at the next ';' or at the end of the string.
			int endPos = (end != -1) ? valueParser.Position + end : length;
			valueParser.End = endPos;
			uint argb;
			if (ParseColor(out argb))
			{
				stops.Add(new ShapeProperty.ColorOpacityRecord().Set(new ShapeProperty.ColorRef(argb), position));
			}
			if (valueParser.End >= length)
				break;
			// The limit is restored to the full string before moving past the ';'.
			valueParser.End = length;
			valueParser.Position = endPos + 1;
			valueParser.SkipSpaces();
		}
		if (stops.Count > 0)
		{
			ShapeProperty.BinaryTableWriter table = new ShapeProperty.BinaryTableWriter(stops.Count);
			for (int i = 0; i < stops.Count; i++)
				table.Add(stops[i]);
			gradient = new ShapeProperty(ShapeProperty.PropertyId.Prop407, table.Data);
			return true;
		}
		gradient = null;
		return false;
	}

	/// <summary>
	/// The current attribute as a VML angle in degrees, as the 16.16 fixed-point value of the fill
	/// angle property (the writer reads it back as DoubleValue); 0 when it does not parse.
	/// </summary>
	internal uint GetAngleAttribute()
	{
		valueParser.ReadValue(GetReader(), false);
		double degrees = 0.0;
		valueParser.TryParseNumber(ref degrees);
		return ShapeProperty.DoubleToFixed(degrees);
	}

	/// <summary>Skips text when the value continues with it exactly.</summary>
	private bool SkipText(string text)
	{
		if (!valueParser.StartsWith(text))
			return false;
		valueParser.Advance(text.Length);
		return true;
	}

	/// <summary>
	/// A VML length ("12pt", "2.54cm", "1in", "3px") in points; a length without units is in EMUs.
	/// Pixels are taken at the sheet's horizontal resolution.
	/// </summary>
	internal bool TryParseLength(string text, out double value)
	{
		int unitsLength = 0;
		int length = text.Length;
		// Scans back from the end over unit letters and stops at the first other character.
		for (int i = length; i-- > 0; )
		{
			switch (text[i])
			{
				case 'c':
				case 'e':
				case 'i':
				case 'm':
				case 'n':
				case 'p':
				case 't':
				case 'u':
				case 'x': unitsLength++; break;
				default: i = 0; break;
			}
		}
		int numberLength = length - unitsLength;
		valueParser.SetText(text, 0, numberLength);
		value = 0;
		if (valueParser.TryParseNumber(ref value))
		{
			if (unitsLength > 0)
			{
				switch (text.Substring(numberLength, unitsLength))
				{
					case "pt": break;
					// 2.54cm gives 1 inch, that is 72 points; 1pc gives 12 points.
					case "cm": value = value / 2.54 * 72.0; break;
					case "mm": value = value / 10.0 / 2.54 * 72.0; break;
					case "in": value = value * 72.0; break;
					case "pc": value = value * 12.0; break;
					case "px": value = metrics.PixelsToPointsX((int)value); break;
					case "emu": value = ShapeProperty.EmuToPoints((uint)value); break;
					default: return false;
				}
			}
			else
				value = ShapeProperty.EmuToPoints((uint)value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the position part of a VML style ("margin-left:12pt;width:96pt;..."): a child of a
	/// group takes left, top, width and height in its group's coordinates; any other shape takes
	/// margin-left, margin-top, width and height in points, and visibility.
	/// </summary>
	internal void ApplyPositionStyle(string styleText, ShapeFactory.ShapeImpl shape)
	{
		double left = 0;
		double top = 0;
		double width = 0;
		double height = 0;
		ForEachStyleProperty(styleText, (name, value) =>
		{
			if (shape.IsChild)
			{
				switch (name)
				{
					case "left": TryParseDouble(value, out left); break;
					case "top": TryParseDouble(value, out top); break;
					case "width": TryParseDouble(value, out width); break;
					case "height": TryParseDouble(value, out height); break;
				}
			}
			else
			{
				switch (name)
				{
					case "margin-left": TryParseLength(value, out left); break;
					case "margin-top": TryParseLength(value, out top); break;
					case "width": TryParseLength(value, out width); break;
					case "height": TryParseLength(value, out height); break;
					case "visibility": shape.SetVisible(value == "visible"); break;
				}
			}
		});
		if (shape.IsChild)
		{
			ShapeRegistry registry = GetShapeRegistry();
			// A group's own frame is popped so that its position is measured in the parent's
			// frame, then pushed back.
			ShapeRegistry.ShapeOffset own = shape.IsGroup ? registry.PopOffset() : null;
			ShapeRegistry.ShapeOffset frame = registry.PeekOffset();
			frame.SetStart(shape, left, top);
			frame.SetEnd(shape, width, height);
			if (shape.IsGroup)
				registry.PushOffset(own);
		}
		else
			shape.GetClientAnchor().SetBounds(left, top, width, height);
	}

	/// <summary>
	/// Splits a VML style ("name:value;name:value"; spaces ignored) and hands each property whose
	/// name and value are both non-empty to apply, in order.
	/// </summary>
	private static void ForEachStyleProperty(string styleText, Action<string, string> apply)
	{
		int position = 0;
		int length = styleText.Length;
		string name = string.Empty;
		string value = string.Empty;
		EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
		buffer.Resize(0);
		while (position < length)
		{
			char c = styleText[position++];
			switch (c)
			{
				case ':':
					name = buffer.ToString();
					buffer.Resize(0);
					break;
				case ';':
					value = buffer.ToString();
					break;
				case ' ':
					break;
				default:
					buffer.Append(c);
					break;
			}
			if (position == length)
				value = buffer.ToString();
			if (value.Length > 0 && name.Length > 0)
			{
				apply(name, value);
				buffer.Resize(0);
				name = value = string.Empty;
			}
		}
	}

	/// <summary>
	/// Applies the text box part of a VML style: layout-flow and mso-layout-flow-alt give the text
	/// orientation, mso-fit-shape-to-text the shape's fit-to-text flag.
	/// </summary>
	internal void ApplyTextboxStyle(string styleText, ShapeFactory.ShapeImpl shape)
	{
		TextBody text = shape.EnsureText();
		ForEachStyleProperty(styleText, (name, value) =>
		{
			switch (name)
			{
				case "layout-flow":
					if (value == "vertical")
						text.Orientation = SpreadsheetGear.Shapes.TextOrientation.Downward;
					break;
				case "mso-layout-flow-alt":
					switch (value)
					{
						case "bottom-to-top": text.Orientation = SpreadsheetGear.Shapes.TextOrientation.Upward; break;
						case "top-to-bottom": text.Orientation = SpreadsheetGear.Shapes.TextOrientation.Vertical; break;
					}
					break;
				case "mso-fit-shape-to-text":
					shape.Properties.FitShapeToText = value == "t";
					break;
			}
		});
	}

	/// <summary>
	/// Applies a VML text inset list ("0.1in,0.05in,0.1in,0.05in"): left, top, right, then bottom;
	/// a length that does not parse keeps that inset.
	/// </summary>
	internal void ApplyTextboxInset(string insetText, ShapeFactory.ShapeImpl shape)
	{
		int index = -1;
		ForEachListItem(insetText, delegate(EscapedNameBuffer item)
		{
			index++;
			string inset = item.ToString();
			double points;
			if (inset.Length > 0 && TryParseLength(inset, out points))
			{
				ShapeProperty.PropertyId id;
				switch (index)
				{
					case 0: id = ShapeProperty.PropertyId.TextLeft; break;
					case 1: id = ShapeProperty.PropertyId.TextTop; break;
					case 2: id = ShapeProperty.PropertyId.TextRight; break;
					default: id = ShapeProperty.PropertyId.TextBottom; break;
				}
				shape.Properties.SetUInt(id, ShapeProperty.PointsToEmu(points));
			}
			return true;
		});
	}
}
