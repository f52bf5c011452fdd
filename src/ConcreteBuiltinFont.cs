/*
 * Loads a built-in font's metrics from a compressed XML resource into a table that maps each
 * character to its width. ConcreteFont's glyph cache then reads that table through ResolveGlyph.
 * Load takes a stream from StreamProvider, or from the assembly's embedded resources if that gives
 * none. The constructor parses the stream: attributes on the font element set the line height and
 * ascent, each "w" element carries one delta-encoded width, and its "r" children list the
 * character ranges that share that width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

internal class ConcreteBuiltinFont : ConcreteFont
{
	/// <summary>
	/// Widths are stored as fractions of the em value; LoadGlyph later multiplies them by the font
	/// size.
	/// </summary>
	private readonly Dictionary<char, float> widths;

	private static readonly Assembly resourceAssembly;

	/// <summary>
	/// Load consults this first; when it returns null, Load falls back to the embedded resource.
	/// </summary>
	internal static Func<FontKey, Stream> StreamProvider;

	static ConcreteBuiltinFont()
	{
		ConcreteBuiltinFont.resourceAssembly = typeof(ConcreteBuiltinFont).GetTypeInfo().Assembly;
	}

	internal override bool ResolveGlyph(ref FontCharacter glyph, char c)
	{
		// TryGetValue writes straight into glyph.advance and leaves it at 0 when the character has
		// no entry, so a false result also means a zero advance.
		return this.widths.TryGetValue(c, out glyph.advance);
	}

	internal static ConcreteBuiltinFont Load(FontKey key)
	{
		Stream stream = null;
		if (ConcreteBuiltinFont.StreamProvider != null)
		{
			stream = ConcreteBuiltinFont.StreamProvider(key);
		}
		if (stream == null)
		{
			// The resource name is the font name with spaces turned into underscores, placed
			// between a fixed prefix and suffix.
			string name = "SG." + key.Name.Replace(" ", "_") + ".fm";
			stream = ConcreteBuiltinFont.resourceAssembly.GetManifestResourceStream(name);
		}
		if (stream == null)
		{
			return null;
		}
		// The stream is disposed once parsing finishes, including a stream that StreamProvider
		// returned.
		using (stream)
		{
			return new ConcreteBuiltinFont(key, stream);
		}
	}

	internal ConcreteBuiltinFont(FontKey key, Stream source)
		: base(key)
	{
		bool isBold = this.IsBold();
		bool isItalic = this.IsItalic();
		using (Stream data = DeflateInputStream.wrap(source, false, -1L, -1L))
		{
			using (AttributeReader reader = new AttributeReader(data, new XmlReaderSettings(), PlatformHelper.DefaultXmlMode))
			{
				reader.Start();
				string elementName = null;
				if (reader.Reader().ReadToFollowing("font"))
				{
					int lineHeight = -1;
					int baseLine = -1;
					int glyphCount = -1;
					reader.ReadAttributes(new XmlCallback(() =>
					{
						string attribute = reader.AttributeName();
						if (attribute == "em")
						{
							lineHeight = reader.ReadInt();
						}
						else if (attribute == "ls")
						{
							baseLine = reader.ReadInt();
						}
						else if (attribute == "nc")
						{
							glyphCount = reader.ReadInt();
						}
					}));
					this.lineHeightPx = lineHeight;
					// Example: em 1000, ls 800 and font size 10 give an ascent of 8.
					this.ascent = baseLine * this.Size() / this.lineHeightPx;
					// The nc value sizes the table; if nc is absent it stays -1, and the
					// Dictionary constructor throws on a negative capacity.
					this.widths = new Dictionary<char, float>(glyphCount);
					int previousWidth = 0;
					reader.ReadChildren(elementName, new XmlCallback(() =>
					{
						if (reader.ElementName() != "w")
						{
							return;
						}
						int xOffset = -1;
						int yOffset = 0;
						int boldDelta = 0;
						int boldItalicDelta = 0;
						reader.ReadAttributes(new XmlCallback(() =>
						{
							string attribute = reader.AttributeName();
							if (attribute == "n")
							{
								xOffset = reader.ReadInt();
							}
							else if (attribute == "i")
							{
								yOffset = reader.ReadInt();
							}
							else if (attribute == "b")
							{
								boldDelta = reader.ReadInt();
							}
							else if (attribute == "bi")
							{
								boldItalicDelta = reader.ReadInt();
							}
						}));
						// Widths are delta-encoded: n is added to the previous w's base width, so
						// n values of 500 and then -20 give 500 and 480. The style deltas are not
						// carried forward.
						xOffset += previousWidth;
						previousWidth = xOffset;
						// Bold adds b, bold italic adds both b and bi, and italic alone adds i;
						// regular text uses the base width.
						int units = xOffset;
						if (isBold)
						{
							units += boldDelta;
							if (isItalic)
							{
								units += boldItalicDelta;
							}
						}
						else if (isItalic)
						{
							units += yOffset;
						}
						// Example: 556 units with em 1000 give 0.556.
						float width = (float)units / (float)this.lineHeightPx;
						int charId = 0;
						reader.ReadChildren(elementName, new XmlCallback(() =>
						{
							if (reader.ElementName() != "r")
							{
								return;
							}
							int firstChar = -1;
							int rangeLength = 0;
							reader.ReadAttributes(new XmlCallback(() =>
							{
								string attribute = reader.AttributeName();
								if (attribute == "c")
								{
									firstChar = reader.ReadInt();
								}
								else if (attribute == "e")
								{
									rangeLength = reader.ReadInt();
								}
							}));
							// Ranges are relative too: c counts from the end of the previous range
							// in this w, and e more characters follow, inclusive. With charId 0, c
							// 32 and e 2 the range covers 32 to 34; a following range with c 2 and
							// e 0 covers 36.
							int first = charId + firstChar;
							int last = first + rangeLength;
							for (int code = first; code <= last; code++)
							{
								// Add throws if the same character appears twice.
								this.widths.Add((char)code, width);
							}
							charId = last;
						}));
					}));
				}
			}
		}
	}
}
