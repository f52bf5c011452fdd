/*
 * Holds a shape style made of four theme references, for line, fill, effect and font. Each
 * reference is an index plus an optional color. Reading walks the style's child elements, checks
 * each idx attribute against the sizes of the theme's lists, and stores the color child when one
 * is present. Writing emits xdr:style with the a-prefixed children in the order line, fill,
 * effect, font. Fill and line indexes resolve to entries of the theme lists, falling back to
 * shared static defaults.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal class sg_瀷
{
	private struct StyleReference
	{
		private int index;
		private sg_溟 color;

		internal sg_溟 GetColor() => color;
		internal int GetIndex() => index;

		internal StyleReference(sg_瀷.StyleReference source)
		{
			index = source.index;
			// Builds a new color from the source's color, and a missing color stays null.
			color = source.color != null ? new sg_溟(source.color) : null;
		}

		internal void Set(int newIndex, sg_溟 newColor)
		{
			index = newIndex;
			color = newColor;
		}

		internal void Set(ThemeFont font, sg_溟 newColor)
		{
			index = (int)font;
			color = newColor;
		}

		internal bool TryGetColor(out sg_溟 result, sg_櫅 theme)
		{
			if (color != null)
			{
				result = color;
				return true;
			}
			// When no color is stored, the caller gets black together with false so it can fall
			// back to another source.
			result = new sg_溟(Colors.Black);
			return false;
		}

		internal void Read(sg_殳 reader, int maxIndex, int maxBackgroundIndex, bool allowBackground, bool isFontReference, bool colorOption)
		{
			sg_瀷.StyleReference.AttributeReader attributeReader = new sg_瀷.StyleReference.AttributeReader();
			attributeReader.reader = reader;
			attributeReader.isFontReference = isFontReference;
			// Starts at -1, so an element without an idx attribute fails the range check below.
			attributeReader.index = -1;
			attributeReader.reader.査(new sg_渆(attributeReader.ReadAttribute));
			if (allowBackground)
			{
				// Indexes above 1000 address the background list. With maxIndex 3 and
				// maxBackgroundIndex 3, idx 2 and 1002 pass, while 5 and 1004 go to reader.栿().
				if (attributeReader.index < 0 || (attributeReader.index < 1000 && attributeReader.index > maxIndex) || (attributeReader.index > 1000 && attributeReader.index - 1000 > maxBackgroundIndex))
				{
					attributeReader.reader.栿();
				}
			}
			else if (attributeReader.index < 0 || attributeReader.index > maxIndex)
			{
				attributeReader.reader.栿();
			}
			// The index is stored even when the check above failed.
			index = attributeReader.index;
			sg_溟 readColor = null;
			// An empty element carries no color child, so the color becomes null.
			if (!attributeReader.reader.槹().IsEmptyElement)
			{
				readColor = sg_溟.gp.査(attributeReader.reader, colorOption);
			}
			color = readColor;
		}

		internal void Write(sg_毄 writer, string elementName, bool isFontReference)
		{
			writer.栿("a", elementName);
			if (!isFontReference)
			{
				writer.査("idx", index);
			}
			else
			{
				// Font references write idx as the text form of the ThemeFont, which ReadAttribute
				// turns back into an enum value.
				writer.栌("idx", sg_櫅.査((ThemeFont)index));
			}
			if (color != null)
			{
				sg_溟.gp.桲(color, writer);
			}
			writer.桲();
		}

		private sealed class AttributeReader
		{
			public sg_殳 reader;
			public bool isFontReference;
			public int index;

			public AttributeReader()
			{
			}

			internal void ReadAttribute()
			{
				string text = reader.槆();
				if (text == "idx")
				{
					if (!isFontReference)
					{
						index = reader.欼();
					}
					else
					{
						index = (int)sg_櫅.査(reader.殀());
					}
				}
				else
				{
					// Any attribute other than idx is handed to reader.檒().
					reader.檒();
				}
			}
		}
	}

	private sealed class ElementReader
	{
		public sg_殳 reader;
		public sg_瀷 owner;
		public sg_櫅 theme;

		public ElementReader()
		{
		}

		internal void ReadElement()
		{
			string text = reader.槗();
			switch (text)
			{
				case "lnRef":
					// Line indexes are bounded by the theme's 桡() list and take no background
					// range. Fill accepts both 栿() and 桐() ranges, while effect and font have no
					// upper bound.
					owner.lineReference.Read(reader, theme.桡().Count, int.MaxValue, false, false, true);
					return;
				case "fillRef":
					owner.fillReference.Read(reader, theme.栿().Count, theme.桐().Count, true, false, false);
					return;
				case "effectRef":
					owner.effectReference.Read(reader, int.MaxValue, int.MaxValue, false, false, false);
					return;
				case "fontRef":
					owner.fontReference.Read(reader, int.MaxValue, int.MaxValue, false, true, true);
					return;
				default:
					// Unrecognised child elements go to reader.櫖().
					reader.櫖();
					return;
			}
		}
	}

	/// <summary>
	/// These single shared instances go to every caller whose index selects no theme entry.
	/// </summary>
	private static sg_灪 defaultFill = new sg_灪();
	private static sg_激 defaultLine = new sg_激();

	private sg_瀷.StyleReference effectReference;
	private sg_瀷.StyleReference fillReference;
	private sg_瀷.StyleReference fontReference;
	private sg_瀷.StyleReference lineReference;

	internal sg_瀷()
	{
	}

	internal sg_瀷(sg_瀷 source)
	{
		査(source);
	}

	internal void 査(sg_瀷 source)
	{
		effectReference = new sg_瀷.StyleReference(source.effectReference);
		fillReference = new sg_瀷.StyleReference(source.fillReference);
		fontReference = new sg_瀷.StyleReference(source.fontReference);
		lineReference = new sg_瀷.StyleReference(source.lineReference);
	}

	internal bool 査(sg_溎.fw property, out sg_溟 color, sg_櫅 theme)
	{
		// Only fill (涠) and line (瀷) properties consult a reference, and any other property yields
		// a default color and false.
		switch (property.bjh)
		{
			case sg_溎.検.涠:
				return fillReference.TryGetColor(out color, theme);
			case sg_溎.検.瀷:
				return lineReference.TryGetColor(out color, theme);
			default:
				color = new sg_溟(default(sg_溟.gu));
				return false;
		}
	}

	internal sg_溟 査(sg_溎.fw property, sg_櫅 theme)
	{
		sg_溟 result;
		査(property, out result, theme);
		return result;
	}

	internal void 査(sg_殳 reader)
	{
		sg_瀷.ElementReader elementReader = new sg_瀷.ElementReader();
		elementReader.reader = reader;
		elementReader.owner = this;
		// Calls reader.檣() and fetches the theme before walking the children, so
		// ElementReader.theme is set before the lnRef and fillRef bounds need list counts.
		elementReader.reader.檣();
		elementReader.theme = elementReader.reader.梃().桐().椭();
		elementReader.reader.栌(sg_殑.avn, new sg_渆(elementReader.ReadElement));
	}

	internal void 査(sg_毄 writer)
	{
		writer.栿("xdr", "style");
		lineReference.Write(writer, "lnRef", false);
		fillReference.Write(writer, "fillRef", false);
		effectReference.Write(writer, "effectRef", false);
		fontReference.Write(writer, "fontRef", true);
		writer.桲();
	}

	internal void 査()
	{
		sg_溟.gi lineColor = new sg_溟.gi(ColorSchemeIndex.Accent1);
		lineColor.査(new sg_溟.gq(sg_溟.gq.gs.榵, 0.5f));
		// Line uses index 2 with Accent1 adjusted by a 0.5 modifier, fill uses index 1 and effect
		// index 0, both Accent1, and font uses Minor with Background1.
		lineReference.Set(2, lineColor.梥());
		fillReference.Set(1, new sg_溟(ColorSchemeIndex.Accent1));
		effectReference.Set(0, new sg_溟(ColorSchemeIndex.Accent1));
		fontReference.Set(ThemeFont.Minor, new sg_溟(ColorSchemeIndex.Background1));
	}

	internal void 査(sg_溎.fs properties)
	{
		sg_溟 color;
		if (!this.査(sg_溎.fw.栿, out color, properties.殀().椭()))
		{
			// Falls back to the color already held in properties when this style defines none,
			// then writes the chosen color back before applying the fill.
			color = properties.査(properties.殀(), sg_溎.fw.栿);
		}
		properties.査(properties.殀(), sg_溎.fw.栿, color, null);
		this.査(properties.殀().椭()).査(properties, color);
	}

	internal sg_灪 査(sg_櫅 theme)
	{
		int index = fillReference.GetIndex();
		// Maps 1 to 999 onto 栿() at index - 1, so 3 gives element 2. Above 1000 maps onto 桐() at
		// index - 1001, so 1002 gives element 1. Zero, negatives and 1000 fall through to the
		// default.
		if (index > 0)
		{
			if (index < 1000)
			{
				return theme.栿()[index - 1];
			}
			if (index > 1000)
			{
				return theme.桐()[index - 1001];
			}
		}
		return sg_瀷.defaultFill;
	}

	internal void 査(sg_櫅 theme, sg_灪 fill)
	{
		fill.査(this.査(theme), fillReference.GetColor());
	}

	internal sg_激 栌(sg_櫅 theme)
	{
		// Any nonzero line index selects 桡()[index - 1], and Read keeps it within 1 to Count.
		if (lineReference.GetIndex() != 0)
		{
			return theme.桡()[lineReference.GetIndex() - 1];
		}
		return sg_瀷.defaultLine;
	}

	internal void 査(sg_櫅 theme, sg_激 line)
	{
		// Passes the resolved theme line together with the stored color, which may be null.
		line.査(this.栌(theme), lineReference.GetColor());
	}
}
