/*
 * Loads one font's metrics, per-code widths and substitution tables, either from a
 * deflate-compressed XML stream or from explicit measurements, and answers FontInfo's glyph
 * lookups. CreateGlyph builds glyphs lazily from the width table into a cache shared by
 * GetGlyphFromHash, TryGetWidth and SetGlyph. Codes with no width go through the substitution
 * tables to find another font that maps them. Static maps are filled once under one shared lock.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Xml;
using SpreadsheetGear.Advanced.Cells;

class FontManager
{
	private readonly FontFile fontFile;

	private readonly CharacterInfo[] glyphs;

	private readonly ConcurrentDictionary<int, CharacterInfo> glyphMap;

	/// <summary>
	/// Width in em units of each code the font covers; a code found here is mapped.
	/// </summary>
	private readonly Dictionary<int, ushort> widthMap;

	/// <summary>
	/// Tables are tried in order; each maps a code to an index in FontNameTable.CommonFontNames, or
	/// to -1 when it has no font for it.
	/// </summary>
	private readonly BlockSet[] substitutionList;

	private readonly int familyIndex;

	// Attributes
	private const string prefix = "SG.";
	/// <summary>
	/// Optional hook asked first for a font's stream; a null result falls back to the embedded
	/// resource.
	/// </summary>
	internal static Func<FontFile, Stream> customFontHandler;
	internal readonly int spaceMaxHeight;
	internal readonly int tabMaxWidth;
	internal readonly int lineSpacingFactor;
	internal readonly int descentFactor;
	internal readonly int ascentFactor;
	internal readonly int underlineFactor;
	internal readonly int overlineFactor;
	internal readonly int strikeoutFactor;
	/// <summary>
	/// Em size. FontInfo.Scale divides every metric and width by it, so 1024 units at em 2048 and
	/// size 10 give 5.
	/// </summary>
	internal readonly int spaceMaxWidth;

	private const int firstCombineChar = 768;
	private const int lastCombineChar = 879;

	internal static Stream GetStream(FontFile sgFont)
	{
		Stream stream = customFontHandler != null ? customFontHandler(sgFont) : null;
		if (stream == null)
		{
			// Example: base name "My Font" gives the key "SG.My_Font.fm"; a missing resource
			// yields null.
			string key = prefix + sgFont.baseName.Replace(" ", "_") + ".fm";
			stream = AssemblyInfo<SpreadsheetGear.Factory>.HostAssembly.GetManifestResourceStream(key);
		}
		return stream;
	}

	internal string FileName => fontFile.baseName;

	internal string FamilyName => FontNameTable.CommonFontNames[familyIndex];

	internal void GetGlyphFromHash(int glyphHash, out CharacterInfo code)
	{
		// An array slot counts as cached only once its initialized flag is set. Any miss falls
		// through to CreateGlyph, which builds and caches the glyph.
		if (glyphHash < glyphs.Length)
		{
			if (glyphs[glyphHash].IsInitialized())
			{
				code = glyphs[glyphHash];
				return;
			}
		}
		else if (glyphMap.TryGetValue(glyphHash, out code))
			return;

		CreateGlyph(glyphHash, out code);
	}

	private void CreateGlyph(int code, out CharacterInfo glyph)
	{
		// Marking the glyph initialized lets the array cache treat its slot as filled. Codes above
		// 0xFFFF need the code-point category because they don't fit in a char.
		glyph = CharacterInfo.Empty;
		glyph.CodePoint = code;
		glyph.SetInitialized(true);
		if (code > 65535)
			glyph.SetCategory(WorkbookCulture.GetCodePointCategory(code));
		else
		{
			char ch = (char)code;
			glyph.SetWhitespace(char.IsWhiteSpace(ch));
			glyph.SetCategory(WorkbookCulture.GetCharCategory(ch));
		}

		// A code in the width table gets that width and is mapped, so no substitute font is
		// sought.
		if (widthMap.TryGetValue(code, out var value))
		{
			glyph.NumericValue = value;
			glyph.SetMapped(true);
		}
		else if (glyph.GetCategory() == UnicodeCategory.Control)
		{
			// Control characters are all marked mapped, so none seeks a substitute. The listed
			// ones get code point 0; the rest show as 0x25A1 with the default width.
			switch (code)
			{
				case 0x2 /* STX */:
				case 0x9 /* HT */:
				case 0xA /* LF */:
				case 0xD /* CR */:
				case 0x1C /* FS */:
				case 0x1D /* GS */:
				case 0x1E /* RS */:
				case 0x1F /* US */:
				case 0x81:
				case 0x8D:
				case 0x8F:
				case 0x90:
				case 0x9D:
					glyph.CodePoint = 0;
					break;
				default:
					glyph.SetSubstituted(true);
					glyph.CodePoint = 0x25A1;
					glyph.NumericValue = tabMaxWidth;
					break;
			}
			glyph.SetMapped(true);
		}
		else
			glyph.NumericValue = tabMaxWidth;

		// Any other code keeps the default width but stays unmapped, so TryMeasure can look for a
		// substitute font. TryAdd keeps an entry another thread added first.
		if (code < glyphs.Length)
			glyphs[code] = glyph;
		else
			glyphMap.TryAdd(code, glyph);
	}

	internal void SetGlyph(int code, ref CharacterInfo glyph)
	{
		if (code < glyphs.Length)
			glyphs[code] = glyph;
		else
			glyphMap[code] = glyph;
	}

	internal bool TryGetWidth(int glyphHash, out float width, out bool mapped)
	{
		bool initialized;
		// A cached nonzero width returns at once, and zero counts as a miss. A glyph never built
		// is built and checked again, so a built glyph of zero width returns false with width 0.
		if (glyphHash < glyphs.Length)
		{
			float width_tmp = glyphs[glyphHash].NumericValue;
			if (width_tmp != 0F)
			{
				width = width_tmp;
				mapped = glyphs[glyphHash].IsMapped();
				return true;
			}
			initialized = glyphs[glyphHash].IsInitialized();
		}
		else
		{
			glyphMap.TryGetValue(glyphHash, out var glyph1);
			float width_tmp = glyph1.NumericValue;
			if (width_tmp != 0F)
			{
				width = width_tmp;
				mapped = glyph1.IsMapped();
				return true;
			}
			initialized = glyph1.IsInitialized();
		}

		if (!initialized)
		{
			CreateGlyph(glyphHash, out var glyph2);
			float width_tmp2_2 = glyph2.NumericValue;
			if (width_tmp2_2 != 0F)
			{
				width = width_tmp2_2;
				mapped = glyph2.IsMapped();
				return true;
			}
		}

		width = 0;
		mapped = false;
		return false;
	}

	internal bool TryGetSubstitution(int glyphHash, ref int index, out string fontName)
	{
		// Resumes at index. After a table whose font didn't help, the caller adds one, so a miss
		// following a match in table 1 moves the next search to table 2.
		while (index < substitutionList.Length)
		{
			int map = substitutionList[index].GetEntry(glyphHash);
			if (map != -1)
			{
				fontName = FontNameTable.CommonFontNames[map];
				return true;
			}
			index++;
		}
		fontName = null;
		return false;
	}

	internal bool TryGetSubstituteFont(RenderDevice layoutManager, int character, out FontManager sysFont)
	{
		int substitutionIndex = 0;
		// Returns the first substitute in table order that really maps the character, skipping
		// past tables whose font lacks it. On false, sysFont is null.
		while (TryGetSubstitution(character, ref substitutionIndex, out var fontName))
		{
			sysFont = layoutManager.GetLabel(fontName, fontFile.style);
			sysFont.GetGlyphFromHash(character, out var code_tmp);
			if (code_tmp.IsMapped())
				return true;
			substitutionIndex++;
		}
		sysFont = null;
		return false;
	}

	internal static bool IsCombiningChar(int code)
	{
		return code >= firstCombineChar && code <= lastCombineChar;
	}

	internal bool TryGetCharFromKey(string key, out char value)
	{
		// The key is a base character followed by its combining characters, as FontInfo.GetGlyph
		// builds it. The value is the single character that stands for them.
		FillCharMapCache();
		return charMapTmp2.TryGetValue(key, out value);
	}

	internal bool TryGetCharFlags(char key, out CharacterInfo.CharFlags value)
	{
		FillCharMapCache();
		return charFlagMap.TryGetValue(key, out value);
	}

	private static readonly object mutex = new object();
	private static volatile Dictionary<string, char> charMapTmp2;
	private static Dictionary<char, CharacterInfo.CharFlags> charFlagMap;
	private static BlockSet[] genericSubstitutionList;
	private static int genericFamilyIndex;

	private void FillCharMapCache()
	{
		// charMapTmp2 is assigned last, once both maps are filled, so a thread that passes this
		// unlocked check reads complete maps.
		if (charMapTmp2 != null)
			return;

		// Checked again under the lock, because another thread may have filled the maps while this
		// one waited.
		lock (mutex)
		{
			if (charMapTmp2 != null)
				return;

			Dictionary<string, char> charMap = new Dictionary<string, char>();
			charFlagMap = new Dictionary<char, CharacterInfo.CharFlags>();

			string resourceName = "SG.CharMap.xlsx";
			Stream stream = AssemblyInfo<SpreadsheetGear.Factory>.HostAssembly.GetManifestResourceStream(resourceName);
			if (stream != null)
			{
				using (stream)
				{
					// Reads the first sheet: column A holds the keys and the first character of
					// column B the values, down to the first empty cell in column A. A repeated
					// key makes Add throw.
					IValues values = (IValues)SpreadsheetGear.Factory.GetWorkbookSet().Workbooks.OpenFromStream(stream).Worksheets[0];

					int row = 0;
					IValue key;
					while ((key = values[row, 0]) != null)
					{
						IValue value = values[row, 1];
						charMap.Add(key.Text, value.Text[0]);
						++row;
					}
				}
			}
			// Stored even when the resource is missing, so the empty map is kept and the lookup
			// isn't repeated.
			charMapTmp2 = charMap;
		}
	}

	// INITIALIZATION

	internal FontManager(FontFile fontFile, Stream stream)
	{
		this.fontFile = fontFile;
		glyphs = new CharacterInfo[128];
		glyphMap = new ConcurrentDictionary<int, CharacterInfo>();
		int familyIndex = 0;
		BlockSet[] substitutionList = null;
		FontStyleFlags style = this.fontFile.style;
		bool HasFirstFlag = (style & FontStyleFlags.Bold) != 0;
		bool hasItalic = (style & FontStyleFlags.Italic) != 0;

		// The decompressed XML holds a font element whose attributes are metrics and whose
		// children are w (width) and map (substitution) elements.
		using (Stream uncompressedBaseStream = DeflateInputStream.wrap(stream, false, -1L, -1L))
		using (XmlPartReader xmlReader = new XmlPartReader(uncompressedBaseStream, new XmlReaderSettings(), WorkbookCulture.Invariant))
		{
			xmlReader.ReopenStream();
			string elementName = null;
			if (xmlReader.GetReader().ReadToFollowing("font"))
			{
				// FONT
				int emSize = -1;
				int lineSpacing = -1;
				int baseline = -1;
				int strikePosition = -1;
				int strikeThickness = -1;
				int underlinePosition = -1;
				int underlineThickness = -1;
				int glyphWidth = -1;
				int glyphCount = -1;
				xmlReader.ForEachAttribute(
					() =>
					{
						switch (xmlReader.CurrentLocalName())
						{
							case "em":
								emSize = xmlReader.ReadInt();
								break;
							case "ls":
								lineSpacing = xmlReader.ReadInt();
								break;
							case "bs":
								baseline = xmlReader.ReadInt();
								break;
							case "sp":
								strikePosition = xmlReader.ReadInt();
								break;
							case "st":
								strikeThickness = xmlReader.ReadInt();
								break;
							case "up":
								underlinePosition = xmlReader.ReadInt();
								break;
							case "ut":
								underlineThickness = xmlReader.ReadInt();
								break;
							case "gw":
								glyphWidth = xmlReader.ReadInt();
								break;
							case "nc":
								glyphCount = xmlReader.ReadInt();
								break;
							default:
								break;
						}
					}
				);
				this.spaceMaxWidth = emSize;
				this.spaceMaxHeight = lineSpacing;
				this.lineSpacingFactor = baseline;
				this.tabMaxWidth = glyphWidth;
				this.strikeoutFactor = strikePosition;
				this.overlineFactor = strikeThickness;
				this.underlineFactor = underlinePosition;
				this.descentFactor = underlineThickness;
				// Capacity comes from nc. Without that attribute it stays -1, which the Dictionary
				// constructor rejects.
				this.widthMap = new Dictionary<int, ushort>(glyphCount);
				int previousWidth = 0;

				// GLYPHS
				xmlReader.ReadChildren(
					elementName,
					() =>
					{
						string localName = xmlReader.LocalName();
						if (localName == "w")
						{
							int rangeStart = -1;
							int rangeIndex = 0;
							int boldWidth = 0;
							int boldItalicWidth = 0;

							xmlReader.ForEachAttribute(
								() =>
								{
									switch (xmlReader.CurrentLocalName())
									{
										case "n":
											rangeStart = xmlReader.ReadInt();
											break;
										case "i":
											rangeIndex = xmlReader.ReadInt();
											break;
										case "b":
											boldWidth = xmlReader.ReadInt();
											break;
										case "bi":
											boldItalicWidth = xmlReader.ReadInt();
											break;
										default:
											break;
									}
								}
							);

							// Base widths are delta-coded across w elements: a previous base of
							// 500 and n 20 give 520, which the next w element builds on.
							rangeStart += previousWidth;
							previousWidth = rangeStart;

							// The style's width is an offset from the base: bold adds b, bold
							// italic adds b and bi, and italic alone adds i. Example: base 520, b
							// 30 and bi 5 give 550 for bold and 555 for bold italic.
							int charIndex = rangeStart;
							if (HasFirstFlag)
							{
								charIndex += boldWidth;
								if (hasItalic)
									charIndex += boldItalicWidth;
							}
							else if (hasItalic)
								charIndex += rangeIndex;
							ushort maxWidth = (ushort)charIndex;
							// Range starts are delta-coded from the previous range's end,
							// restarting at 0 in each w element.
							int lastCode = 0;

							// "r" specifies character range
							xmlReader.ReadChildren(
								elementName,
								() =>
								{
									if (xmlReader.LocalName() == "r")
									{
										int codeStart = -1;
										int codeCount = 0;

										xmlReader.ForEachAttribute(
											() =>
											{
												switch (xmlReader.CurrentLocalName())
												{
													case "c":
														codeStart = xmlReader.ReadInt();
														break;
													case "e":
														codeCount = xmlReader.ReadInt();
														break;
													default:
														break;
												}
											}
										);

										// Each r covers e + 1 codes, both ends included. Example:
										// c 65 and e 25 after lastCode 0 cover 65 to 90, and a
										// following c 7 starts at 97. A code already present makes
										// Add throw.
										int beginChar = lastCode + codeStart;
										int endChar2 = beginChar + codeCount;
										for (int c = beginChar; c <= endChar2; c++)
											this.widthMap.Add(c, maxWidth);
										lastCode = endChar2;
									}
								}
							);
						}
						else if (localName == "map")
						{
							// SUBSTITUTIONS
							ReadSubstitutions(xmlReader, out substitutionList, out familyIndex);
						}
					}
				);
			}
		}

		this.familyIndex = familyIndex;
		this.substitutionList = substitutionList ?? Array.Empty<BlockSet>();
	}

	// EXPLICIT CONSTRUCTOR 1
	internal FontManager(FontFile fontFile, int width, double max, double ascent, double strikeout, double overline, double underline, double descent, IDictionary<int, ushort> widthMap, ICollection<int> strikeoutList, IDictionary<ushort, double> glyphWidths)
	{
		this.fontFile = fontFile;

		// Measurements are fractions of the em, scaled by width and rounded: width 2048 and ascent
		// 0.9 give 1843.
		this.spaceMaxWidth = width;
		this.spaceMaxHeight = (int)Math.Round(max * width);
		this.lineSpacingFactor = (int)Math.Round(ascent * width);
		this.strikeoutFactor = (int)Math.Round(strikeout * width);
		this.overlineFactor = (int)Math.Round(overline * width);
		this.underlineFactor = (int)Math.Round(underline * width);
		this.descentFactor = (int)Math.Round(descent * width);
		this.tabMaxWidth = (int)Math.Round(glyphWidths[0] * width);
		glyphs = new CharacterInfo[128];
		glyphMap = new ConcurrentDictionary<int, CharacterInfo>();

		this.widthMap = new Dictionary<int, ushort>(strikeoutList.Count);
		// Only listed codes enter the table, through widthMap's glyph id and that glyph's
		// fraction: code 65 to glyph 36 at 0.6 with width 2048 gives 1229. A code or glyph id
		// missing from its dictionary makes the indexer throw.
		foreach (int c in strikeoutList)
		{
			ushort glyphCode = widthMap[c];
			double realizedWidth = Math.Round(glyphWidths[glyphCode] * width);
			this.widthMap.Add(c, (ushort)realizedWidth);
		}

		// Double-checked, once-only load of the GenericGlyphMap resource, read with this font's
		// style through the copy. Later managers reuse what it stored.
		if (genericSubstitutionList == null)
		{
			lock (mutex)
			{
				if (genericSubstitutionList == null)
				{
					FontFile fontFileGeneric = new FontFile(fontFile);
					fontFileGeneric.baseName = "GenericGlyphMap";
					using (Stream stream = FontManager.GetStream(fontFileGeneric))
					using (Stream uncompressedBaseStream = DeflateInputStream.wrap(stream, false, -1L, -1L))
					using (XmlPartReader xmlReader = new XmlPartReader(uncompressedBaseStream, new XmlReaderSettings(), WorkbookCulture.Invariant))
					{
						xmlReader.ReopenStream();
						if (xmlReader.GetReader().ReadToFollowing("map"))
							// SUBSTITUTIONS
							ReadSubstitutions(xmlReader, out genericSubstitutionList, out genericFamilyIndex);
					}
				}
			}
		}
		this.familyIndex = genericFamilyIndex;
		this.substitutionList = genericSubstitutionList;
	}

	// PARSE SUBSTITUTIONS FROM XML FILE DATA
	private static void ReadSubstitutions(XmlPartReader reader, out BlockSet[] substitutionList, out int familyIndex)
	{
		// The map element's n sizes the table array and a gives the family index. Each sub
		// element's n sizes its entry array, so each n must cover that element's children.
		int subTableCount = 0;
		int nameIndex = 0;
		reader.ForEachAttribute(
			() =>
			{
				switch (reader.CurrentLocalName())
				{
					// count
					case "n":
						subTableCount = reader.ReadInt();
						break;
					case "a":
						nameIndex = reader.ReadInt();
						break;
					default:
						break;
				}
			}
		);
		familyIndex = nameIndex;

		// Create the set of rules
		BlockSet[] subTables = new BlockSet[subTableCount];
		int index = 0;
		string subTableName = null;
		reader.ReadChildren(
			subTableName,
			() =>
			{
				if (reader.LocalName() == "sub")
				{
					// SUB element
					int entryCount = 0;

					reader.ForEachAttribute(
						() =>
						{
							if (reader.CurrentLocalName() == "n")
								// count
								entryCount = reader.ReadInt();
						}
					);

					BlockSet.FormatBlockEntry[] entries = new BlockSet.FormatBlockEntry[entryCount];
					int nextCode = 0;
					int entryIndex = 0;
					reader.ReadChildren(
						subTableName,
						() =>
						{
							if (reader.LocalName() == "f")
							{
								int startOffset = 0;
								int length = 0;
								int fontIndex = 0;

								reader.ForEachAttribute(
									() =>
									{
										switch (reader.CurrentLocalName())
										{
											case "c":
												startOffset = reader.ReadInt();
												break;
											case "e":
												length = reader.ReadInt();
												break;
											case "i":
												fontIndex = reader.ReadInt();
												break;
											default:
												break;
										}
									}
								);

								// Entries are delta-coded: c is an offset from the previous end, e
								// the length and i the CommonFontNames index. Example: c 0 and e
								// 127 give 0 to 127, then c 33 and e 10 give 160 to 170.
								int start = nextCode + startOffset;
								int end = start + length;
								entries[entryIndex++] = new BlockSet.FormatBlockEntry(start, end, fontIndex);
								nextCode = end;
							}
						}
					);

					subTables[index++].Set(-1, 0x10FFFF, entries);
				}
			}
		);
		substitutionList = subTables;
	}
}
