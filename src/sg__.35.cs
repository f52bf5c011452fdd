/*
 * Holds a shape's text body: a string, a list of font runs (each a start offset plus a font),
 * packed alignment flags, an orientation code and a binary record header. An owner implementing
 * agw supplies default fonts, the workbook context and shape properties. Text and runs are built
 * from DrawingML XML or from binary records. When reading XML, the nested reader classes walk
 * bodyPr, paragraphs, runs and run properties, appending text and committing fonts as runs. The
 * XML writer splits text at line feeds into paragraphs and slices runs across them, and ako writes
 * the binary form. Run fonts come from a shared cache and are taken with 빻 and released with 빏, so
 * replacing or clearing runs releases the old fonts.
 */
using System;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class sg_팱 : sg_앦<sg_푻>, sg_앛<sg_푻>, sg_쁔
{
	#region Class akq

	/// <summary>
	/// Horizontal alignment sits in the bits masked by 14: 2 left, 4 center, 6 right, 8 justify, 14
	/// distributed. Vertical alignment sits in the bits masked by 112: 16 top, 32 center, 48
	/// bottom, 64 justify, 112 distributed. Bit 512 is a separate flag read by 뺽 and set by
	/// 빚(bool).
	/// </summary>
	[Flags]
	internal enum akq : ushort
	{
		븹 = 14,
		
		비 = 2,
		
		빏 = 4,
		
		빚 = 6,
		
		빥 = 8,
		
		빰 = 14,
		
		빻 = 112,
		
		뺆 = 16,
		
		뺑 = 32,
		
		뺜 = 48,
		
		뺧 = 64,
		
		뺲 = 112,
		
		뺽 = 512,
		
	}

	#endregion

	#region Class akp

	/// <summary>
	/// Internal orientation code. The TextOrientation setter maps six public values onto these
	/// four, so some distinctions are lost when stored.
	/// </summary>
	internal enum akp : ushort
	{
		븹,
		
		비,
		
		빏,
		
		빚,
		
	}

	#endregion

	#region Class agw

	/// <summary>
	/// Callback interface for Text implementations.
	/// </summary>
	internal interface agw
	{
		[System.Runtime.CompilerServices.SpecialName]
		bool 빏();
		
		[System.Runtime.CompilerServices.SpecialName]
		sg_팼.aea 쳠();
		
		[System.Runtime.CompilerServices.SpecialName]
		sg_썀 촌();
		
		/// <summary>
		/// Callers pass false from the XML run writer and true from the binary font writer. The
		/// result forces every run property to be written, and A_1 forces color and typeface.
		/// </summary>
		bool 빏(bool A_0, out bool A_1);
		
		void 쳶(sg_왣 A_0);
		
		sg_쓸 빏(bool A_0);
		
		string 빚();
		
		void 빥();
		
		void 빏(out double A_0, out bool A_1, out bool A_2);
		
		void 빏(double A_0, bool A_1);
		
		void 빏(sg_쓸 A_0);
	}

	#endregion

	/// <summary>
	/// Packs both alignments and bit 512 as laid out in akq. The setters below change only their
	/// own bit group.
	/// </summary>
	private akq flags;

	/// <summary>
	/// Binary record header, replaced by ako.비 and written first by ako.븹.
	/// </summary>
	private sg_쌪.빏 record;

	private akp orientation;

	/// <summary>
	/// Run list; null means no runs. WriteParagraph treats start offsets as ascending. Dropping the
	/// array goes through 빏(bool) so that each font is released.
	/// </summary>
	private sg_잗.ug[] runs;

	private sg_잗 text;

	private agw callback;

	public override string ToString()
	{
		return text.ToString();
	}

	/// <summary>
	/// Flags stay zero here, so alignment reads back as left and top, and runs stay null until text
	/// or fonts arrive.
	/// </summary>
	internal sg_팱(agw owner)
	{
		text = sg_잗.dzn;
		callback = owner;
	}

	/// <summary>
	/// A default run is built only for non-empty text; a null or empty value leaves runs null.
	/// </summary>
	internal sg_팱(agw owner, string value, akq initialFlags)
	{
		flags = initialFlags;
		callback = owner;
		text = sg_잗.dzn;
		record = new sg_쌪.빏(0, sg_쌪.빚.뺽, sg_욻.dvz, 0);
		if (value != null && value.Length != 0)
		{
			비(value);
			EnsureRuns(false);
		}
	}

	/// <summary>
	/// Default flags are 512 | 32 | 4 = 548: bit 512 set, vertical center and horizontal center.
	/// </summary>
	internal sg_팱(agw owner, string value) : this(owner, value, akq.뺽 | akq.뺑 | akq.빏)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_푻 뻿()
	{
		return (object)this as sg_푻;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쓸 뻴()
	{
		// Throws if runs is null or empty; check 뻩 first.
		return runs[0].비();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻩()
	{
		return runs != null && runs.Length != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻞()
	{
		return runs != null && runs.Length > 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻓()
	{
		return !text.뼕();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HAlign 뻈()
	{
		// Example: flags 548 masked by 14 gives 4, so Center. Zero (the bare constructor) or 2
		// falls to Left.
		switch (flags & akq.븹)
		{
			case akq.빏:
				return HAlign.Center;
			case akq.빚:
				return HAlign.Right;
			case akq.빥:
				return HAlign.Justify;
			case akq.븹:
				return HAlign.Distributed;
			default:
				return HAlign.Left;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(HAlign alignment)
	{
		akq value;
		switch (alignment)
		{
			case HAlign.Center:
				value = akq.빏;
				break;
			case HAlign.Right:
				value = akq.빚;
				break;
			case HAlign.Justify:
				value = akq.빥;
				break;
			case HAlign.Left:
				value = akq.비;
				break;
			case HAlign.Distributed:
				value = akq.븹;
				break;
			default:
				throw new ArgumentOutOfRangeException("Unsupported horizontal alignment.");
		}
		// Only the horizontal bits are cleared. For example, 548 set to Right becomes 544 | 6 =
		// 550.
		flags = (flags & ~akq.븹) | value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺽()
	{
		return (flags & akq.뺽) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 빚(bool value)
	{
		if (value)
		{
			flags |= akq.뺽;
		}
		else
		{
			flags &= ~akq.뺽;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal VAlign 뺲()
	{
		switch (flags & akq.빻)
		{
			case akq.뺑:
				return VAlign.Center;
			case akq.뺜:
				return VAlign.Bottom;
			case akq.뺧:
				return VAlign.Justify;
			case akq.빻:
				return VAlign.Distributed;
			default:
				return VAlign.Top;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(VAlign alignment)
	{
		// Justify and Distributed are stored as center (32), so 뺲 returns Center after setting
		// either. Top is stored as 16, which 뺲 reaches through its default branch.
		akq value = flags & ~akq.빻;
		switch (alignment)
		{
			case VAlign.Center:
			case VAlign.Justify:
			case VAlign.Distributed:
				value |= akq.뺑;
				break;
			case VAlign.Bottom:
				value |= akq.뺜;
				break;
			case VAlign.Top:
				value |= akq.뺆;
				break;
			default:
				throw new ArgumentOutOfRangeException("Unsupported vertical alignment.");
		}
		flags = value;
	}

	/// <summary>
	/// Takes one more reference on every run's font with 빻; the array itself is unchanged.
	/// </summary>
	internal void 뺧()
	{
		if (runs != null)
		{
			for (int index = 0; index < runs.Length; index++)
			{
				((sg_옡<sg_쓸, sg_쓸.sj>)(object)runs[index].비()).빻();
			}
		}
	}

	/// <summary>
	/// Rebuilds every run's font as an editable copy from the cache, then applies first and then
	/// second, so second wins where both set a value. The result is interned again and swapped in,
	/// and the old font is released.
	/// </summary>
	internal void 븹(sg_쓸 first, sg_쓸 second)
	{
		if (runs != null)
		{
			for (int index = 0; index < runs.Length; index++)
			{
				sg_쓸 oldFont = runs[index].비();
				sg_쓸.sj cache = 빰().섥().쀨();
				sg_쓸 newFont = cache.빥(oldFont);
				if (first != null)
				{
					newFont.븹(first);
				}
				if (second != null)
				{
					newFont.븹(second);
				}
				newFont.빏();
				newFont.비();
				// The new font takes its reference before the old one is released. If the cache
				// returns the same instance as oldFont, its references never drop in between.
				newFont = cache.빏(newFont);
				((sg_옡<sg_쓸, sg_쓸.sj>)(object)newFont).빻();
				((sg_옡<sg_쓸, sg_쓸.sj>)(object)oldFont).빏();
				runs[index].븹(newFont);
			}
		}
	}

	/// <summary>
	/// Releases run fonts and drops the array, or with keepFirst keeps only the first run's font.
	/// That font is moved to offset 0 and keeps its existing reference.
	/// </summary>
	internal void 빏(bool keepFirst)
	{
		if (runs != null)
		{
			for (int index = (keepFirst) ? 1 : 0; index < runs.Length; index++)
			{
				((sg_옡<sg_쓸, sg_쓸.sj>)(object)runs[index].비()).빏();
			}
			// Runs of length zero fail 뻩, so even with keepFirst the array becomes null.
			if (keepFirst && 뻩())
			{
				sg_쓸 firstFont = 뻴();
				runs = new sg_잗.ug[1];
				runs[0] = new sg_잗.ug(0, firstFont);
			}
			else
			{
				runs = null;
			}
		}
	}

	/// <summary>
	/// Clears the text but keeps the first run's font, so text written later reuses it.
	/// </summary>
	internal void 뺜()
	{
		text = sg_잗.dzn;
		빏(true);
	}

	/// <summary>
	/// Releases the current runs, then installs font as the only run without calling 빻. The run
	/// adopts whatever reference the caller holds.
	/// </summary>
	internal void 븹(sg_쓸 font)
	{
		빏(false);
		runs = new sg_잗.ug[1];
		runs[0] = new sg_잗.ug(0, font);
	}

	/// <summary>
	/// Forces at least one run even for empty text. When text.뼕() holds and the owner's 빏() is set,
	/// the owner's string is handed out instead; the stored text stays unchanged.
	/// </summary>
	internal void 븹(out sg_잗 value, out sg_잗.ug[] valueRuns)
	{
		EnsureRuns(true);
		value = text;
		if (value.뼕() && 빏())
		{
			string fallback = callback.빚();
			if (!string.IsNullOrEmpty(fallback))
			{
				value = new sg_잗(fallback);
			}
		}
		valueRuns = runs;
	}

	internal string 뺑()
	{
		return text.ToString();
	}

	internal void 비(string value)
	{
		text = new sg_잗(value);
	}

	/// <summary>
	/// Copies all state from source, including the record header.
	/// </summary>
	internal void 비(sg_팱 source)
	{
		flags = source.flags;
		orientation = source.orientation;
		if (source.runs != null)
		{
			// Runs are remapped from the source's workbook font context into this owner's. When
			// the source has no runs, this body keeps its own.
			runs = callback.촌().bvi.쀨().븹(source.runs, source.빰().bvi, true);
		}
		record = source.record;
		text.비(source.text);
	}

	/// <summary>
	/// Clones into a body attached to a different owner. The constructor without text leaves runs
	/// null, so 비(sg_팱) takes the source's runs.
	/// </summary>
	internal virtual sg_팱 층(agw owner)
	{
		sg_팱 copy = new sg_팱(owner);
		copy.비(this);
		return copy;
	}

	/// <summary>
	/// Releases every run font and detaches the owner. Methods that reach callback fail afterwards.
	/// </summary>
	internal void 뺆()
	{
		빏(false);
		callback = null;
	}

	bool sg_앛<sg_푻>.썷(sg_푻 A_0)
	{
		return 썷(A_0);
	}

	/// <summary>
	/// The base class never reports equality; derived bodies override this.
	/// </summary>
	internal virtual bool 썷(sg_푻 other)
	{
		return false;
	}

	/// <summary>
	/// Compares run lists only. The same array, or both null, counts as equal, and exactly one null
	/// counts as unequal. Otherwise lengths must match and each pair must pass the run's own
	/// comparison.
	/// </summary>
	internal bool 븹(sg_팱 other)
	{
		if (runs == other.runs)
		{
			return true;
		}
		if (runs != null && other.runs != null)
		{
			int count = runs.Length;
			if (count == other.runs.Length)
			{
				for (int index = 0; index < count; ++index)
				{
					if (!runs[index].븹(ref other.runs[index]))
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	internal virtual void 칀(sg_썋.쌉 A_0, sg_썀 A_1)
	{
	}

	/// <summary>
	/// These four delegate text and run (de)serialization to the font cache of the owner's context,
	/// which fills or reads text and runs directly.
	/// </summary>
	internal void 빥(sg_셆 reader)
	{
		빰().섥().쀨().비(reader, ref text, out runs);
	}

	internal void 븹(XmlPartWriter writer, string name)
	{
		빰().섥().쀨().븹(writer, name, ref text, runs);
	}

	internal void 븹(sg_섰 reader)
	{
		빰().섥().쀨().비(reader, ref text, out runs);
	}

	internal void 븹(sg_섻 writer)
	{
		빰().섥().쀨().븹(writer, ref text, runs);
	}

	/// <summary>
	/// Reads a txBody-style element. The owner's 빏() flag goes into the reader state before
	/// ParagraphListReader handles bodyPr, lstStyle and each p.
	/// </summary>
	internal void 빚(sg_셆 reader)
	{
		ParagraphListReader handler = new ParagraphListReader();
		handler.reader = reader;
		handler.owner = this;
		handler.state = handler.reader.뼫();
		handler.state.빥(this.빏());
		handler.reader.비(sg_섄.뾤, new SimpleCallback(handler.ReadChild));
	}

	/// <summary>
	/// Writes bodyPr, an empty lstStyle, then one paragraph per line. runIndex carries over between
	/// paragraphs so that runs are not rescanned. Example: "ab\r\ncd" finds '\n' at 3, trims to 2,
	/// writes [0,2), moves start to 4, then writes [4,6).
	/// </summary>
	internal void 븹(XmlPartWriter writer, string prefix, string localName)
	{
		writer.WriteStartElement(prefix, localName);
		this.WriteBodyProperties(writer);
		writer.빏("a", "lstStyle", sg_섄.뾤);
		writer.WriteEndElement();
		char carriageReturn = '\r';
		char lineFeed = '\n';
		int start = 0;
		int runIndex = 0;
		while (true)
		{
			int lineEnd = text.븹(lineFeed, start);
			if (lineEnd == -1)
			{
				break;
			}
			// A \r\n pair counts as one break: the \r is left out of the paragraph and start skips
			// both characters.
			bool hasCarriageReturn = lineEnd > 0 && text[lineEnd - 1] == carriageReturn;
			if (hasCarriageReturn)
			{
				lineEnd--;
			}
			this.WriteParagraph(writer, start, lineEnd, ref runIndex);
			start = lineEnd + ((hasCarriageReturn) ? 2 : 1);
		}
		// The tail after the last line feed is always written, so empty text still produces one
		// paragraph.
		this.WriteParagraph(writer, start, text.뻿(), ref runIndex);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads bodyPr attributes. Depending on the reader state, rot and vert are either collected
	/// for the owner or applied as orientation. Children are read only when the owner exposes shape
	/// properties; otherwise the whole element is skipped.
	/// </summary>
	private void ReadBodyProperties(sg_셆 reader)
	{
		BodyPropertiesReader handler = new BodyPropertiesReader();
		handler.reader = reader;
		handler.owner = this;
		handler.state = handler.reader.뼫();
		handler.wordArtVertical = false;
		handler.rotation = 0.0;
		// Resets to top first, because an anchor of t, or no anchor at all, sets nothing.
		this.븹(VAlign.Top);
		handler.reader.빏(new SimpleCallback(handler.ReadAttribute));
		// Collected rotation and the wordArtVert flag are passed to the owner only in this state.
		if (handler.state.빰())
		{
			callback.빏(handler.rotation, handler.wordArtVertical);
			handler.reader.뽗().비();
		}
		if (callback.쳠() != null)
		{
			handler.reader.븹(new SimpleCallback(handler.ReadChild));
		}
		else
		{
			((XmlPartReader)(object)handler.reader).SkipElement();
		}
	}

	/// <summary>
	/// Stores the attribute's integer as the given shape property. Without properties, the
	/// attribute is consumed with NoOp.
	/// </summary>
	private void ReadInset(sg_셆 reader, sg_팼.뻴 property)
	{
		sg_팼.aea properties = callback.쳠();
		if (properties != null)
		{
			int value = ((XmlPartReader)(object)reader).ReadInt();
			properties.빏(property, (uint)value);
		}
		else
		{
			((XmlPartReader)(object)reader).NoOp();
		}
	}

	private void WriteInset(XmlPartWriter writer, string name, sg_팼.aea properties, sg_팼.뻴 property)
	{
		sg_팼 value = properties.빚(property);
		if (value != null)
		{
			writer.WriteAttribute(name, value.빏().ToString());
		}
	}

	/// <summary>
	/// When the owner's 빏() is set, only rotation and vert go out, and even these are skipped if
	/// the owner asks. Otherwise bodyPr carries orientation, insets, rtlCol, anchor and spAutoFit.
	/// </summary>
	private void WriteBodyProperties(XmlPartWriter writer)
	{
		writer.빏("a", "bodyPr", sg_섄.뾤);
		if (this.빏())
		{
			double rotation;
			bool vertical;
			bool skip;
			callback.빏(out rotation, out vertical, out skip);
			if (!skip)
			{
				writer.WriteAngleAttribute("rot", rotation);
				string verticalValue = ((vertical) ? "wordArtVert" : "horz");
				writer.WriteAttribute("vert", verticalValue);
			}
		}
		else
		{
			sg_팼.aea properties = callback.쳠();
			string value = null;
			// Horizontal, and any orientation not listed, writes no vert attribute.
			switch (this.빻())
			{
				case TextOrientation.Downward:
					value = "vert";
					break;
				case TextOrientation.HorizontalRotatedFarEast:
					value = "wordArtVert";
					break;
				case TextOrientation.Upward:
					value = "vert270";
					break;
				case TextOrientation.Vertical:
					value = "mongolianVert";
					break;
				case TextOrientation.VerticalFarEast:
					value = "eaVert";
					break;
			}
			if (value != null)
			{
				writer.WriteAttribute("vert", value);
			}
			if (properties != null)
			{
				// Properties 129 to 132 are the left, top, right and bottom insets, matching the
				// mapping in BodyPropertiesReader. Unset ones (null) are omitted.
				this.WriteInset(writer, "lIns", properties, (sg_팼.뻴)(ushort)129);
				this.WriteInset(writer, "tIns", properties, (sg_팼.뻴)(ushort)130);
				this.WriteInset(writer, "rIns", properties, (sg_팼.뻴)(ushort)131);
				this.WriteInset(writer, "bIns", properties, (sg_팼.뻴)(ushort)132);
			}
			writer.WriteBoolAttribute("rtlCol", false);
			value = null;
			// Top writes no anchor. Justify and Distributed share ctr with Center, matching how
			// the setter stores them.
			switch (this.뺲())
			{
				case VAlign.Bottom:
					value = "b";
					break;
				case VAlign.Center:
				case VAlign.Justify:
				case VAlign.Distributed:
					value = "ctr";
					break;
			}
			if (value != null)
			{
				writer.WriteAttribute("anchor", value);
			}
			if (properties != null && properties.뺑())
			{
				writer.WriteBoolElement("a", "spAutoFit", true);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads one p element. The paragraph default font is placed in the state, and each child goes
	/// to ParagraphReader.
	/// </summary>
	internal void 비(sg_셆 reader)
	{
		ParagraphReader handler = new ParagraphReader();
		handler.reader = reader;
		handler.owner = this;
		handler.state = handler.reader.뼫();
		handler.state.빥(this.GetDefaultFont(true));
		handler.reader.비(sg_섄.뾤, new SimpleCallback(handler.ReadParagraphChild));
	}

	/// <summary>
	/// Acts only when the state holds a pending font. It may first store a cache copy of that font
	/// in the state, then releases every run (runs becomes null) and clears both state font slots.
	/// </summary>
	private void ResetPendingFont(sg_섥 state)
	{
		if (state.빏() != null)
		{
			if (state.뺜())
			{
				state.빚(this.빰().섥().쀨().빥(state.빏()));
			}
			this.빏(false);
			state.빏((sg_쓸)null);
			state.븹((sg_쓸)null);
		}
	}

	/// <summary>
	/// Writes one a:p covering text [start, end). Each run piece becomes an a:r, clipped at the
	/// next run's start and at end. An empty paragraph gets only endParaRPr. Example: runs at 0
	/// (F0) and 1 (F1) with "ab\ncd": the first paragraph writes "a" in F0 and "b" in F1. The
	/// second starts at run 1, whose start 1 is before 3, so "cd" uses F1.
	/// </summary>
	private void WriteParagraph(XmlPartWriter writer, int start, int end, ref int runIndex)
	{
		writer.빏("a", "p", sg_섄.뾤);
		bool minimal = this.빏();
		sg_쓸 defaultFont = this.GetDefaultFont(true);
		this.WriteParagraphProperties(writer, defaultFont, minimal);
		if (runs != null)
		{
			int length = end - start;
			for (int count = runs.Length, index = runIndex; index < count; index++)
			{
				int position = runs[index].븹();
				// A run starting before this paragraph is skipped while a later run exists. The
				// last run instead covers the paragraph from start.
				if (position < start)
				{
					if (index + 1 < count)
					{
						continue;
					}
					position = start;
				}
				else if (position > start)
				{
					// The run found starts after start, so the previous run covers the gap; the
					// existing comment handles index −1.
					position = start;
					--index;
				}
				// Text before the first run start (index is then -1) has no run font and is
				// written in the paragraph's default font.
				sg_쓸 font = index < 0 ? defaultFont : runs[index].비();
				if (position < end)
				{
					writer.빏("a", "r", sg_섄.뾤);
					this.WriteRunProperties(writer, "rPr", font, defaultFont, minimal);
					int next = index + 1;
					int runEnd;
					// Advancing runIndex lets the next paragraph resume at the run that follows.
					if (next < count)
					{
						runEnd = runs[next].븹();
						runEnd = Math.Min(runEnd, end);
						runIndex = next;
					}
					else
					{
						runEnd = end;
					}
					// The piece is written only if it is non-empty, and start moves to its end so
					// the next run continues from there.
					if (runEnd > start)
					{
						writer.빏("a", "t", sg_섄.뾤);
						writer.비(ref text, start, runEnd - start);
						start = runEnd;
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				else
				{
					// Reached only when position is at or past end, so this test never breaks. The
					// empty paragraph always ends with endParaRPr.
					if (length != 0 && position < end)
					{
						break;
					}
					this.WriteRunProperties(writer, "endParaRPr", font, defaultFont, minimal);
					break;
				}
			}
		}
		writer.WriteEndElement();
	}

	#region Serialization

	/// <summary>
	/// Takes the flags already masked by 14. Zero and any unlisted value write "l".
	/// </summary>
	private static string AlignmentToString(akq alignment)
	{
		switch (alignment)
		{
			case akq.빏:
				return "ctr";
			case akq.븹:
				return "dist";
			case akq.빥:
				return "just";
			case akq.비:
				return "l";
			case akq.빚:
				return "r";
			default:
				return "l";
		}
	}

	/// <summary>
	/// Unknown or missing values read as left (2).
	/// </summary>
	private static akq AlignmentFromString(string value)
	{
		switch (value)
		{
			case "ctr":
				return akq.빏;
			case "dist":
				return akq.븹;
			case "just":
				return akq.빥;
			case "l":
				return akq.비;
			case "r":
				return akq.빚;
			default:
				return akq.비;
		}
	}

	/// <summary>
	/// Clears the state's last committed font before reading pPr, so the first run after it is
	/// always committed as a new run.
	/// </summary>
	private void ReadParagraphProperties(sg_셆 reader)
	{
		ParagraphPropertiesReader handler = new ParagraphPropertiesReader();
		handler.reader = reader;
		handler.owner = this;
		handler.reader.뼫().븹((sg_쓸)null);
		handler.reader.빏(new SimpleCallback(handler.ReadAttribute));
		handler.reader.븹(new SimpleCallback(handler.ReadChild));
	}

	/// <summary>
	/// In minimal mode, algn is omitted for Center (the default the constructor sets). defRPr
	/// carries the first run's font only when runs exist and 뻓 is false; otherwise defRPr is empty.
	/// </summary>
	private void WriteParagraphProperties(XmlPartWriter writer, sg_쓸 defaultFont, bool minimal)
	{
		writer.빏("a", "pPr", sg_섄.뾤);
		if (minimal)
		{
			if (this.뻈() != HAlign.Center)
			{
				writer.WriteAttribute("algn", AlignmentToString(flags & akq.븹));
			}
			if (this.뻩() && !this.뻓())
			{
				this.WriteRunProperties(writer, "defRPr", this.뻴(), defaultFont, minimal);
			}
			else
			{
				writer.빏("a", "defRPr", sg_섄.뾤);
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteAttribute("algn", AlignmentToString(flags & akq.븹));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Builds an editable font from the state, lets RunPropertiesReader change it, and stores it in
	/// the state. With commit, it also becomes a run at the current text length.
	/// </summary>
	private void ReadRunProperties(sg_셆 reader, bool commit)
	{
		RunPropertiesReader handler = new RunPropertiesReader();
		handler.reader = reader;
		handler.owner = this;
		sg_섥 state = handler.reader.뼫();
		handler.font = this.CreateFont(state);
		handler.reader.빏(new SimpleCallback(handler.ReadAttribute));
		handler.reader.븹(new SimpleCallback(handler.ReadChild));
		state.비(handler.font);
		if (commit)
		{
			this.CommitFont(state, handler.font);
		}
	}

	/// <summary>
	/// When nothing is forced and font is the same cache instance as defaultFont, an empty element
	/// is written. Otherwise the attributes that differ from the default, or all of them when
	/// forced, are written.
	/// </summary>
	private void WriteRunProperties(XmlPartWriter writer, string name, sg_쓸 font, sg_쓸 defaultFont, bool minimal)
	{
		bool forceAll;
		bool forceColorAndFont;
		forceAll = callback.빏(false, out forceColorAndFont);
		if (forceAll || !ReferenceEquals(font, defaultFont))
		{
			writer.빏("a", name, sg_섄.뾤);
			if (!minimal)
			{
				writer.WriteAttribute("lang", "en-US");
			}
			if (forceAll || defaultFont.뿼() != font.뿼())
			{
				// sz is five times 뿼(). For example, 220 writes 1100, and RunPropertiesReader
				// reads 1100 back as round(1100 × 0.2) = 220.
				writer.빏("sz", font.뿼() * 5);
			}
			if (forceAll || defaultFont.쀝() != font.쀝())
			{
				writer.빚("b", font.쀝());
			}
			// Italic, underline, strike and baseline are written only when set, whatever the
			// default holds.
			if (font.뿱())
			{
				writer.빚("i", font.뿱());
			}
			if ((int)font.뾎() != 0)
			{
				string underline = null;
				switch (font.뾎())
				{
					case UnderlineStyle.Single:
						underline = "sng";
						break;
					case UnderlineStyle.Double:
						underline = "dbl";
						break;
				}
				if (underline != null)
				{
					writer.WriteAttribute("u", underline);
				}
			}
			if (font.뾯())
			{
				writer.WriteAttribute("strike", "sngStrike");
			}
			// The two flags map to −25000 and 30000, the thresholds RunPropertiesReader uses to
			// restore them.
			int baseline = 0;
			if (font.뾤())
			{
				baseline = -25000;
			}
			else if (font.뾙())
			{
				baseline = 30000;
			}
			if (baseline != 0)
			{
				writer.WriteIntAttribute("baseline", baseline);
			}
			// Forced output builds the fill from a different conversion than the unforced path.
			if (forceColorAndFont || sg_쑴.븹(defaultFont.뿐(), font.뿐()))
			{
				writer.빏("a", "solidFill", sg_섄.뾤);
				sg_퍇 fill;
				if (forceColorAndFont)
				{
					fill = new sg_퍇(font.뿐().빥(this.빰().섥(), true));
				}
				else
				{
					fill = font.뿐().비(this.빰().섥(), true);
				}
				sg_퍇.alv.뺆(fill, writer);
				writer.WriteEndElement();
			}
			if (forceColorAndFont || defaultFont.뿦() != font.뿦())
			{
				writer.빏("a", "latin", sg_섄.뾤);
				writer.WriteAttribute("typeface", font.뿦());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		else
		{
			writer.빏("a", name, sg_섄.뾤);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Reads a font from the stream and makes an interned copy with its color replaced by a packed
	/// RGB. The copy becomes the only run.
	/// </summary>
	internal void 븹(sg_쎂 stream, int color, bool addReference)
	{
		sg_쓸 font = stream.뺑();
		sg_쓸.sj cache = this.빰().섥().쀨();
		sg_쓸 newFont = cache.빥(font);
		// Example: 0x336699 splits into 0x33, 0x66, 0x99, which is 51, 102, 153.
		newFont.븹(sg_쑴.븹(color >> 16 & 255, color >> 8 & 255, color & 255));
		font = cache.빏(newFont);
		// Without addReference, the installed run adopts whatever reference the cache handed back.
		if (addReference)
		{
			((sg_옡<sg_쓸, sg_쓸.sj>)(object)font).빻();
		}
		this.븹(font);
	}

	/// <summary>
	/// Writes record 쟃 holding the first run's font when the owner forces it or the font differs by
	/// instance from the default.
	/// </summary>
	internal void 빚(sg_쎂 stream)
	{
		if (this.뻩())
		{
			sg_쓸 font = this.뻴();
			bool forceColorAndFont;
			if (callback.빏(true, out forceColorAndFont) || !ReferenceEquals(font, this.GetDefaultFont(false)))
			{
				stream.비(sg_쎂.qg.쟃);
				stream.븹(font);
				stream.빏();
			}
		}
	}

	/// <summary>
	/// Reads a count, then a start offset and a font for each run, taking a reference on each. Any
	/// existing runs are replaced without being released.
	/// </summary>
	internal void 빏(sg_쎂 stream)
	{
		ushort count = ((sg_썷)(object)stream).빰();
		runs = new sg_잗.ug[(int)count];
		for (int index = 0; index < count; index++)
		{
			int position = ((sg_썷)(object)stream).뺑();
			sg_쓸 font = stream.뺑();
			runs[index] = new sg_잗.ug(position, font);
			((sg_옡<sg_쓸, sg_쓸.sj>)(object)font).빻();
		}
	}

	/// <summary>
	/// Only bodies with more than one run write this record: a count, then each run's offset and
	/// font.
	/// </summary>
	internal void 비(sg_쎂 stream)
	{
		if (this.뻞())
		{
			stream.비(sg_쎂.qg.욥);
			int count = runs.Length;
			((sg_썷)(object)stream).빚(count);
			for (int index = 0; index < count; index++)
			{
				((sg_썷)(object)stream).빚(runs[index].븹());
				stream.븹(runs[index].비());
			}
			stream.빏();
		}
	}

	/// <summary>
	/// Reads the fixed header fields in order: flags, orientation, six skipped, text length,
	/// run-table size, four skipped. Then any extra bytes are skipped before the optional text and
	/// run table.
	/// </summary>
	internal void 븹(sg_쎂 stream)
	{
		flags = (akq)((sg_썷)(object)stream).빰();
		orientation = (akp)((sg_썷)(object)stream).빰();
		stream.뺜(6);
		int textLength = ((sg_썷)(object)stream).빰();
		// The size field counts eight per run entry, so 24 means three runs; ako.븹 writes it the
		// same way.
		int runCount = ((sg_썷)(object)stream).빰() / 8;
		stream.뺜(4);
		if (stream.뽁() != 0)
		{
			stream.뺜(stream.뽁());
		}
		if (textLength != 0 || runCount != 0)
		{
			if (textLength > 0)
			{
				int encoding = ((sg_썷)(object)stream).뺲();
				stream.비(textLength, encoding, ref text);
			}
			runs = new sg_잗.ug[runCount];
			for (int index = 0; index < runCount; index++)
			{
				int position = ((sg_썷)(object)stream).빰();
				sg_쓸 font;
				// The last entry carries no stored font. It takes stream.dcr.뺆[0] and skips two
				// bytes instead.
				if (index < runCount - 1)
				{
					font = stream.뺑();
				}
				else
				{
					font = stream.dcr.뺆[0];
					stream.뺜(2);
				}
				runs[index] = new sg_잗.ug(position, font);
				((sg_옡<sg_쓸, sg_쓸.sj>)(object)font).빻();
				stream.뺜(4);
			}
		}
	}
	#endregion

	#region Properties

	/// <summary>
	/// Horizontal and HorizontalRotatedFarEast share a code, as do Vertical and VerticalFarEast.
	/// The exact public value is also stored as shape property 136 when properties exist.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(TextOrientation value)
	{
		switch (value)
		{
			case TextOrientation.Horizontal:
			case TextOrientation.HorizontalRotatedFarEast:
				orientation = akp.븹;
				break;
			case TextOrientation.VerticalFarEast:
			case TextOrientation.Vertical:
				orientation = akp.비;
				break;
			case TextOrientation.Downward:
				orientation = akp.빚;
				break;
			case TextOrientation.Upward:
				orientation = akp.빏;
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		sg_팼.aea properties = callback.쳠();
		if (properties != null)
		{
			properties.빏((sg_팼.뻴)(ushort)136, (uint)(int)value);
		}
	}

	/// <summary>
	/// Creates a single run at offset 0 with the owner's non-paragraph default font, and takes a
	/// reference on it. This happens only when runs is null and either force is set or text is
	/// non-empty.
	/// </summary>
	private void EnsureRuns(bool force)
	{
		if (force || text.뻿() != 0)
		{
			if (runs == null)
			{
				runs = new sg_잗.ug[1];
				sg_썀 context = callback.촌();
				sg_쌵 workbookFont = context.bvi;
				sg_쓸 font = this.GetDefaultFont(false);
				runs[0] = new sg_잗.ug(0, font);
				((sg_옡<sg_쓸, sg_쓸.sj>)(object)font).빻();
			}
		}
	}

	/// <summary>
	/// Used when an a:t arrives without a preceding rPr. It commits the state's base font as a run.
	/// </summary>
	private void StartRun(sg_섥 state)
	{
		sg_쓸 font = this.CreateFont(state);
		this.CommitFont(state, font);
	}

	/// <summary>
	/// Applies the state's overlay font, lets the owner adjust it, and interns it. A run is
	/// appended at the current text length only when the result differs by instance from the last
	/// committed font. So consecutive identical fonts merge, e.g. two a:r with equal rPr yield one
	/// run.
	/// </summary>
	private void CommitFont(sg_섥 state, sg_쓸 font)
	{
		if (state.빚() != null)
		{
			font.븹(state.빚());
		}
		callback.빏(font);
		font = 빰().섥().쀨().빏(font);
		if (!ReferenceEquals(font, state.븹()))
		{
			runs = sg_잗.ug.uh.븹(runs, text.뻿(), font);
			state.븹(font);
		}
	}

	private sg_쓸 GetDefaultFont(bool forParagraph)
	{
		return callback.빏(forParagraph);
	}

	/// <summary>
	/// Returns an editable cache copy of the state's font. In the state tested by 뺜, 비 and 빚 are
	/// also applied to it.
	/// </summary>
	private sg_쓸 CreateFont(sg_섥 state)
	{
		sg_쓸 font = 빰().섥().쀨().빥(state.빥());
		if (state.뺜())
		{
			font.비();
			font.빚();
		}
		return font;
	}

	/// <summary>
	/// Helper function to provide hierarchy context.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_썀 빰()
	{
		return callback.촌();
	}

	[System.Runtime.CompilerServices.SpecialName]
	sg_쌵 sg_쁔.빏()
	{
		return callback.촌().bvi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	long sg_쁔.빚()
	{
		return callback.촌().삀();
	}

	void sg_쁔.빏(out sg_잗 A_0, out sg_잗.ug[] A_1)
	{
		this.븹(out A_0, out A_1);
	}

	/// <summary>
	/// Adopts the given runs array, then ensures a run exists if text is non-empty, and finally
	/// notifies the owner.
	/// </summary>
	void sg_쁔.빏(ref sg_잗 A_0, sg_잗.ug[] A_1)
	{
		if (!text.븹(ref A_0))
		{
			text.비(ref A_0);
		}
		runs = A_1;
		this.EnsureRuns(false);
		callback.쳶(sg_왣.빏);
	}

	protected void 빚()
	{
		callback.빥();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빏()
	{
		return this.비().빏();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal agw 비()
	{
		return callback;
	}

	#endregion

	/// <summary>
	/// Binary record helpers. 비 loads the header record, and 븹 writes the header, the text and the
	/// run table.
	/// </summary>
	internal class ako
	{
		internal static void 비(sg_팱 textBody, sg_쌪.븹 source)
		{
			textBody.record = new sg_쌪.빏(source);
		}

		internal static void 븹(sg_팱 textBody, sg_쌪.븹 target)
		{
			textBody.record.븹(target);
			sg_쎂 stream = target.뼊();
			stream.빏();
			stream.비(sg_쎂.qg.얨);
			((sg_썷)(object)stream).빚((int)(ushort)textBody.flags);
			((sg_썷)(object)stream).빚((int)(ushort)textBody.orientation);
			((sg_썷)(object)stream).빏(6);
			int textLength = textBody.text.뻿();
			((sg_썷)(object)stream).빚(textLength);
			// Guarantees a run for non-empty text before the run table is sized.
			textBody.EnsureRuns(false);
			int runCount = 0;
			int extraRun = 0;
			if (textBody.runs != null)
			{
				runCount = textBody.runs.Length;
				// When the last run starts before the end of text, one extra terminating entry is
				// written at offset textLength. Example: "abc" with runs at 0 and 1 gives (2 + 1)
				// × 8 = 24.
				if (textBody.runs[runCount - 1].븹() < textBody.text.뻿())
				{
					extraRun = 1;
				}
			}
			((sg_썷)(object)stream).빚((textLength != 0 && textBody.runs != null) ? (runCount + extraRun) * 8 : 0);
			((sg_썷)(object)stream).빏(4);
			stream.빏();
			// Empty text writes neither text nor runs, and the size field was written as zero to
			// match.
			if (textLength != 0)
			{
				stream.비(sg_쎂.qg.뽗);
				stream.븹(textLength, -1, ref textBody.text);
				stream.빏();
				stream.비(sg_쎂.qg.뽗);
				for (int index = 0; index < runCount; index++)
				{
					((sg_썷)(object)stream).빚(textBody.runs[index].븹());
					stream.븹(textBody.runs[index].비());
					((sg_썷)(object)stream).빏(4);
				}
				if (extraRun != 0)
				{
					((sg_썷)(object)stream).빚(textBody.text.뻿());
					((sg_썷)(object)stream).빏(6);
				}
				stream.빏();
			}
			stream.비(sg_쎂.qg.쇠);
		}
	}

	#region class ParagraphListReader

	/// <summary>
	/// Dispatches the children of the text body element. Each p is parsed by 비(sg_셆), and the
	/// reader state persists across paragraphs.
	/// </summary>
	private sealed class ParagraphListReader
	{
		public sg_셆 reader;

		public sg_팱 owner;

		public sg_섥 state;

		public ParagraphListReader()
		{
		}

		internal void ReadChild()
		{
			switch (this.reader.LocalName())
			{
				case "bodyPr":
					this.owner.ReadBodyProperties(this.reader);
					break;
				case "lstStyle":
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
				case "p":
					// In this state a \n is appended before the paragraph, mirroring the writer's
					// split at line feeds. Under the inner condition, the pending state font is
					// recommitted first.
					if (this.state.뺆())
					{
						if (this.state.뺜() && this.state.뺑())
						{
							this.owner.ResetPendingFont(this.state);
							this.owner.CommitFont(this.state, this.state.비());
						}
						this.owner.text.빰("\n");
					}
					else if (!this.owner.빏())
					{
						// Without the owner's 빏() flag, the default center from the constructor is
						// replaced by left, so a paragraph with no algn reads as left.
						this.owner.븹(HAlign.Left);
					}
					this.owner.비(this.reader);
					this.state.빏(true);
					break;
				default:
					((XmlPartReader)(object)this.reader).SkipIgnorable();
					break;
			}
		}
	}

	#endregion

	#region class BodyPropertiesReader

	/// <summary>
	/// Holds the rotation and wordArtVert flag collected from bodyPr attributes until
	/// ReadBodyProperties passes them to the owner.
	/// </summary>
	private sealed class BodyPropertiesReader
	{
		public sg_셆 reader;

		public sg_팱 owner;

		public sg_섥 state;

		public double rotation;

		public bool wordArtVertical;

		public BodyPropertiesReader()
		{
		}

		internal void ReadAttribute()
		{
			string value;
			string name = this.reader.CurrentLocalName();
			switch (name)
			{
				case "anchor":
					switch (((XmlPartReader)(object)this.reader).GetValue())
					{
						case "t":
							return;
						case "ctr":
							this.owner.븹(VAlign.Center);
							return;
						case "b":
							this.owner.븹(VAlign.Bottom);
							return;
						case "just":
							this.owner.븹(VAlign.Justify);
							return;
						case "dist":
							this.owner.븹(VAlign.Distributed);
							return;
						default:
							this.reader.뻴();
							return;
					}
				case "rot":
					// In this state, rot and vert are only collected, and the state is marked so
					// ReadBodyProperties forwards them. Otherwise vert sets the orientation and
					// rot is ignored.
					if (this.state.뺜())
					{
						this.rotation = this.reader.빥();
						this.state.븹(true);
					}
					return;
				case "vert":
					value = ((XmlPartReader)(object)this.reader).GetValue();
					if (this.state.뺜())
					{
						switch (value)
						{
							case "wordArtVert":
								this.wordArtVertical = true;
								break;
							case "horz":
							case "vert":
							case "vert270":
							case "eaVert":
							case "mongolianVert":
							case "wordArtVertRtl":
								break;
							default:
								this.reader.뻴();
								break;
						}
						this.state.븹(true);
						return;
					}
					// wordArtVertRtl has no orientation mapping and is consumed without effect.
					// Unknown values go to the reader's 뻴.
					switch (value)
					{
						case "horz":
							this.owner.븹(TextOrientation.Horizontal);
							return;
						case "vert":
							this.owner.븹(TextOrientation.Downward);
							return;
						case "vert270":
							this.owner.븹(TextOrientation.Upward);
							return;
						case "eaVert":
							this.owner.븹(TextOrientation.VerticalFarEast);
							return;
						case "wordArtVert":
							this.owner.븹(TextOrientation.HorizontalRotatedFarEast);
							return;
						case "mongolianVert":
							this.owner.븹(TextOrientation.Vertical);
							return;
						case "wordArtVertRtl":
							((XmlPartReader)(object)this.reader).NoOp();
							return;
						default:
							this.reader.뻴();
							return;
					}
				case "lIns":
					this.owner.ReadInset(this.reader, (sg_팼.뻴)(ushort)129);
					return;
				case "tIns":
					this.owner.ReadInset(this.reader, (sg_팼.뻴)(ushort)130);
					return;
				case "rIns":
					this.owner.ReadInset(this.reader, (sg_팼.뻴)(ushort)131);
					return;
				case "bIns":
					this.owner.ReadInset(this.reader, (sg_팼.뻴)(ushort)132);
					return;
			}
			((XmlPartReader)(object)this.reader).NoOp();
		}

		/// <summary>
		/// Only spAutoFit is applied, and only through the owner's shape properties, which
		/// ReadBodyProperties has already checked exist.
		/// </summary>
		internal void ReadChild()
		{
			switch (this.reader.LocalName())
			{
				case "spAutoFit":
					this.owner.callback.쳠().빏(this.reader.뻈());
					break;
				case "extLst":
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
				default:
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
			}
		}
	}

	#endregion

	#region class ParagraphReader

	/// <summary>
	/// Parses one paragraph's children, appending text to the owner and turning run properties into
	/// runs through the shared state.
	/// </summary>
	private sealed class ParagraphReader
	{
		public sg_셆 reader;

		public sg_섥 state;

		public sg_팱 owner;

		public ParagraphReader()
		{
		}

		internal void ReadParagraphChild()
		{
			string name = this.reader.LocalName();
			switch (name)
			{
				case "pPr":
					// pPr is honoured only while state.뺆() is false; otherwise it is skipped.
					if (!this.state.뺆())
					{
						this.owner.ReadParagraphProperties(this.reader);
						this.state.빏(this.state.븹());
						return;
					}
					((XmlPartReader)(object)this.reader).SkipElement();
					return;
				// A break's optional rPr is read before the \n is appended, so the new font's run
				// starts at the break character.
				case "br":
					this.reader.븹(new SimpleCallback(this.ReadBreakChild));
					this.owner.text.빰("\n");
					return;
				case "fld":
					((XmlPartReader)(object)this.reader).SkipElement();
					return;
				case "r":
					this.state.뺧();
					this.reader.븹(new SimpleCallback(this.ReadRunChild));
					return;
				case "endParaRPr":
					// In the 뺜 state the end-of-paragraph properties are read into the state
					// without creating a run.
					if (this.state.뺜())
					{
						this.owner.ReadRunProperties(this.reader, false);
					}
					else
					{
						this.owner.ResetPendingFont(this.state);
						this.owner.ReadRunProperties(this.reader, true);
					}
					this.state.빚(true);
					return;
				default:
					((XmlPartReader)(object)this.reader).SkipIgnorable();
					return;
			}
		}

		internal void ReadBreakChild()
		{
			if (this.reader.LocalName() == "rPr")
			{
				this.owner.ResetPendingFont(this.state);
				this.owner.ReadRunProperties(this.reader, true);
			}
			else
			{
				((XmlPartReader)(object)this.reader).SkipIgnorable();
			}
		}

		/// <summary>
		/// Run properties are committed before the text is appended, so the run's offset is where
		/// the run's text begins.
		/// </summary>
		internal void ReadRunChild()
		{
			switch (this.reader.LocalName())
			{
				case "rPr":
					this.owner.ResetPendingFont(this.state);
					this.owner.ReadRunProperties(this.reader, true);
					this.state.비(true);
					break;
				case "t":
					// An a:t without an earlier rPr in this run starts a run from the state's base
					// font.
					if (!this.state.빻())
					{
						this.owner.ResetPendingFont(this.state);
						this.owner.StartRun(this.state);
						this.state.비(true);
					}
					string value;
					// These workbook option bits choose which reader method gets the text, which
					// affects how whitespace is kept.
					if ((this.owner.빰().섥().빻() & (sg_쌵.dw.빏 | sg_쌵.dw.빚)) != 0)
					{
						value = this.reader.뺑();
					}
					else
					{
						value = ((XmlPartReader)(object)this.reader).ReadTextWithWhitespace();
					}
					this.owner.text.빰(value);
					break;
				default:
					((XmlPartReader)(object)this.reader).SkipIgnorable();
					break;
			}
		}

	}

	#endregion

	#region class ParagraphPropertiesReader

	private sealed class ParagraphPropertiesReader
	{
		public sg_셆 reader;

		public sg_팱 owner;

		public ParagraphPropertiesReader()
		{
		}

		internal void ReadAttribute()
		{
			switch (this.reader.CurrentLocalName())
			{
				case "marL":
				case "marR":
				case "lvl":
				case "indent":
					((XmlPartReader)(object)this.reader).NoOp();
					break;
				case "algn":
					// Replaces only the horizontal bits, as 븹(HAlign) does.
					this.owner.flags = (this.owner.flags & ~akq.븹) | AlignmentFromString(((XmlPartReader)(object)this.reader).GetValue());
					break;
				case "rtl":
				case "defTabSz":
				case "fontAlgn":
				case "eaLnBrk":
				case "latinLnBrk":
				case "hangingPunct":
					((XmlPartReader)(object)this.reader).NoOp();
					break;
				default:
					((XmlPartReader)(object)this.reader).CheckAttribute();
					break;
			}
		}

		internal void ReadChild()
		{
			switch (this.reader.LocalName())
			{
				case "defRPr":
					this.owner.ReadRunProperties(this.reader, true);
					break;
				case "extLst":
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
				default:
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
			}
		}
	}

	#endregion

	#region class RunPropertiesReader

	/// <summary>
	/// Fills the editable font from rPr, endParaRPr or defRPr. Each recognised value is followed by
	/// a second call with true on the font.
	/// </summary>
	private sealed class RunPropertiesReader
	{
		public sg_셆 reader;

		public sg_쓸 font;

		public sg_팱 owner;

		public RunPropertiesReader()
		{
		}

		internal void ReadAttribute()
		{
			int baseline;
			string name = this.reader.CurrentLocalName();
			switch (name)
			{
				case "kumimoji":
				case "lang":
				case "altLang":
					((XmlPartReader)(object)this.reader).NoOp();
					break;
				case "sz":
					// sz is divided by five and rounded, the inverse of the writer's factor; 1103
					// gives round(220.6) = 221.
					this.font.븹((int)Math.Round((double)((XmlPartReader)(object)this.reader).ReadInt() * 0.2));
					this.font.빥(true);
					break;
				case "b":
					this.font.뼶(((XmlPartReader)(object)this.reader).ReadBoolean());
					this.font.뺆(true);
					break;
				case "i":
					this.font.뼫(((XmlPartReader)(object)this.reader).ReadBoolean());
					this.font.빻(true);
					break;
				case "u":
					string underline = ((XmlPartReader)(object)this.reader).GetValue();
					// "words" is treated as single underline. Other values leave underline
					// untouched.
					if (underline == "sng" || underline == "words")
					{
						this.font.비(UnderlineStyle.Single);
						this.font.비(true);
					}
					else if (underline == "dbl")
					{
						this.font.비(UnderlineStyle.Double);
						this.font.비(true);
					}
					break;
				case "strike":
					this.font.뼊(((XmlPartReader)(object)this.reader).GetValue() == "sngStrike");
					this.font.빏(true);
					break;
				case "kern":
				case "cap":
				case "spc":
				case "normalizeH":
					((XmlPartReader)(object)this.reader).NoOp();
					break;
				case "baseline":
					baseline = ((XmlPartReader)(object)this.reader).ReadInt();
					// Values between the two thresholds leave both flags unset.
					if (baseline <= -25000)
					{
						this.font.뻿(true);
						this.font.븹(true);
					}
					else if (baseline >= 30000)
					{
						this.font.뻴(true);
						this.font.븹(true);
					}
					break;
				case "smtClean":
				case "noProof":
				case "err":
				case "bmk":
				case "dirty":
				case "smtId":
					((XmlPartReader)(object)this.reader).NoOp();
					break;
				default:
					((XmlPartReader)(object)this.reader).CheckAttribute();
					break;
			}
		}

		internal void ReadChild()
		{
			sg_퍇 readFill;
			switch (this.reader.LocalName())
			{
				// An empty solidFill yields a default fill, which is still converted and applied.
				case "solidFill":
					if (!this.reader.GetReader().IsEmptyElement)
					{
						readFill = sg_퍇.alv.븹(this.reader, true, true);
					}
					else
					{
						readFill = new sg_퍇();
					}
					sg_퍇 fill = readFill;
					this.font.븹(fill.빚(this.owner.빰().bvi));
					this.font.빰(true);
					break;
				case "latin":
					string typeface = this.reader.GetReader().GetAttribute("typeface");
					// A typeface rejected by sg_웆.빏 is replaced by the workbook's default font
					// name.
					if (!sg_웆.빏(typeface))
					{
						typeface = this.owner.빰().bvg.DefaultFontName;
					}
					this.font.븹(typeface);
					this.font.빚(true);
					break;
				case "extLst":
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
				default:
					((XmlPartReader)(object)this.reader).SkipElement();
					break;
			}
		}
	}

	#endregion
}
