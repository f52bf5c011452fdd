/*
 * Keeps workbook font records and moves them in and out of two storage forms: XML elements (font,
 * rPr, rich-text runs) and a binary font record. The nested zx collection builds fonts by filling
 * a fresh instance from 쿛(), passing it through 읎, and using whatever 읎 returns. Each font stores
 * its style bits and, in bits 16 to 30 (the ᭋ mask), which properties were explicitly given. The
 * merge method 엀, the serializer and equality all rely on that split. Small reader classes hold
 * the state for the callback-driven XML walks over child elements.
 */
using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Themes;
using System;
using System.Collections.Generic;

internal class sg_臧 : sg_錁<sg_臧, sg_臧.zx>, sg_裦<sg_臧>
{
	internal class zx : sg_錁<sg_臧, sg_臧.zx>.ef
	{
		/// <summary>
		/// Callback state for walking the children of a fonts element: each font child is parsed
		/// into a new font, and any other child is passed to apv.
		/// </summary>
		private sealed class FontsReader
		{
			public cl reader;

			public sg_臧.zx owner;

			internal void Read()
			{
				string text = this.reader.apn();
				if (text == "font")
				{
					this.owner.쓹(this.reader);
					return;
				}
				this.reader.apv();
			}
		}

		/// <summary>
		/// Callback state for one rich-string element: a plain t child fills the text, and each r
		/// child adds a formatted run through ReadRun.
		/// </summary>
		private sealed class StringReader
		{
			public cl reader;

			public sg_겨 text;

			public sg_臧.zx owner;

			public sg_겨.abq[] runs;

			internal void Read()
			{
				string name = this.reader.apn();
				switch (name)
				{
				case "t":
					// An empty t element leaves the text as it is.
					if (!this.reader.apo().IsEmptyElement)
					{
						bool flag = false;
						((sg_읎)this.reader).쓹(ref flag);
						if (this.reader.apr())
						{
							this.reader.쐲(ref this.text, flag);
						}
					}
					break;
				case "r":
					this.owner.ReadRun(this.reader, ref this.text, ref this.runs);
					break;
				// Phonetic children are handed to app instead of the default apv path used for
				// unknown names.
				case "phoneticPr":
				case "rPh":
					this.reader.app();
					break;
				default:
					this.reader.apv();
					break;
				}
			}
		}

		/// <summary>
		/// Callback state for one r element. rPr must come before its t, because the run font is
		/// attached only when the t is read.
		/// </summary>
		private sealed class RunReader
		{
			public cl reader;

			public sg_겨 text;

			public sg_臧 runFont;

			public sg_겨.abq[] runs;

			public sg_臧.zx owner;

			internal void Read()
			{
				string name = this.reader.apn();
				if (name == "rPr")
				{
					// The run font starts from the font returned by the owner's ᝨ(), is overlaid
					// with the rPr properties in run mode, and is replaced by whatever 읎 returns.
					this.runFont = this.owner.엀(this.owner.쩪().ᝨ());
					this.runFont.쐲(this.reader, true);
					this.runFont = this.owner.읎(this.runFont);
					return;
				}
				if (name != "t")
				{
					this.reader.apv();
					return;
				}
				// The run starts at the text length before this t is appended. Example: existing
				// text "ab" plus t "cd" gives a run starting at 2.
				int start = this.text.즣();
				bool flag = false;
				((sg_읎)this.reader).쓹(ref flag);
				if (!this.reader.apo().IsEmptyElement && this.reader.apr())
				{
					this.reader.쐲(ref this.text, flag);
				}
				// Clearing runFont after use means a later t in the same r with no new rPr adds no
				// run entry.
				if (this.runFont != null)
				{
					this.runs = sg_겨.abq.abr.쐲(this.runs, start, this.runFont);
					this.runFont = null;
				}
			}
		}

		/// <summary>
		/// Callback state for the binary font writer; index counts positions already written.
		/// </summary>
		private sealed class FontWriter
		{
			public sg_臧 defaultFont;

			public int index;

			public sg_氣 writer;

			internal void Write(sg_臧 font)
			{
				// The default font is skipped by reference because it was already written ahead of
				// the loop.
				if (!object.ReferenceEquals(font, this.defaultFont))
				{
					int num = this.index;
					this.index = num + 1;
					font.쩪(num);
					font.쐲(this.writer);
				}
			}
		}

		internal zx(sg_暲 workbook) : base(workbook, 1)
		{
		}

		internal void 쐲(sg_臧 font)
		{
			font.歜();
		}

		internal void 쐲()
		{
			this.쓹(new System.Action<sg_臧>(this.쐲));
		}

		/// <summary>
		/// Builds a new run array with the same start positions and each font passed through 정.
		/// When addReference is true, it calls 哑 on each resulting font.
		/// </summary>
		internal sg_겨.abq[] 쐲(sg_겨.abq[] runs, sg_暲 workbook, bool addReference)
		{
			sg_겨.abq[] array = new sg_겨.abq[runs.Length];
			for (int i = 0; i < runs.Length; i++)
			{
				int num = runs[i].쓹();
				sg_臧 font = this.정(runs[i].쐲());
				array[i] = new sg_겨.abq(num, font);
				if (addReference)
				{
					font.哑();
				}
			}
			return array;
		}

		/// <summary>
		/// Builds a font from a size, style flags and a name, using the shared eml color and no
		/// underline, theme, family or charset.
		/// </summary>
		internal sg_臧 쐲(int size, sg_臧.aad flags, string name)
		{
			sg_臧 font = this.쿛();
			font.쐲(size, flags, sg_臧.eml, UnderlineStyle.None, ThemeFont.None, 0, 0, name);
			return this.읎(font);
		}

		internal override sg_臧 틷()
		{
			return new sg_臧(this);
		}

		/// <summary>
		/// Parses one binary font record in field order: height, option bits, color index, weight,
		/// escapement bits, underline byte, family, charset, one skipped byte, then the
		/// length-prefixed name. Option bit 2 means italic, 8 strikethrough, 16 outline and 32
		/// shadow.
		/// </summary>
		internal sg_臧 쐲(sg_氣 reader)
		{
			ushort height = reader.ᭋ();
			ushort options = reader.ᭋ();
			sg_臧.aad flags = sg_臧.aad.쐲;
			if ((options & 2) != 0)
			{
				flags |= sg_臧.aad.엀;
			}
			if ((options & 8) != 0)
			{
				flags |= sg_臧.aad.욇;
			}
			if ((options & 16) != 0)
			{
				flags |= sg_臧.aad.읎;
			}
			if ((options & 32) != 0)
			{
				flags |= sg_臧.aad.정;
			}
			// A weight of 700 or more counts as bold, so 400 reads as regular.
			ushort colorIndex = (ushort)sg_ꍔ.엀(reader.ᭋ());
			if (reader.ᭋ() >= 700)
			{
				flags |= sg_臧.aad.쓹;
			}
			options = reader.ᭋ();
			if ((options & 2) != 0)
			{
				flags |= sg_臧.aad.죜;
			}
			if ((options & 1) != 0)
			{
				flags |= sg_臧.aad.즣;
			}
			options = reader.힡();
			// The low two bits hold the underline style, and bit 32 adds 2. Example: byte 33 gives
			// 33 & 3 = 1, then 1 + 2 = 3, the reverse of the writer's 3 - 2 | 32 = 33.
			UnderlineStyle underlineStyle = (UnderlineStyle)(options & 3);
			if (underlineStyle != UnderlineStyle.None && (options & 32) != 0)
			{
				underlineStyle += 2;
			}
			byte family = reader.힡();
			byte charset = reader.힡();
			reader.펾(1);
			int nameLength = reader.힡();
			int nameOptions = reader.힡();
			reader.쐲(nameLength, nameOptions, ref reader.펾().fah);
			sg_臧 font = this.쿛();
			// Heights below 20 are raised to 20, so a height of 0 becomes 20.
			if (height < 20)
			{
				height = 20;
			}
			// A name rejected by sg_齱.엀 is replaced by the default font name.
			string text = reader.펾().fah.ToString();
			if (!sg_齱.엀(text))
			{
				text = reader.펾().get_DefaultFontName();
			}
			font.쐲((int)height, flags, sg_籶.엀((int)colorIndex), underlineStyle, ThemeFont.None, family, charset, text);
			font = this.읎(font);
			reader.duw.죜.쐲(font);
			return font;
		}

		internal void 쐲(cl reader)
		{
			sg_臧.zx.FontsReader fontsReader = new sg_臧.zx.FontsReader();
			fontsReader.reader = reader;
			fontsReader.owner = this;
			int count;
			// When a count attribute is present, it is passed to 욇 before the children are read.
			if (fontsReader.reader.쓹("count", out count))
			{
				this.욇(count);
			}
			fontsReader.reader.엀(new sg_䧯(fontsReader.Read));
		}

		/// <summary>
		/// Reads a rich string element into text and runs. runs stays null unless some r element
		/// carries an rPr followed by a t.
		/// </summary>
		internal void 쓹(cl reader, ref sg_겨 text, out sg_겨.abq[] runs)
		{
			sg_臧.zx.StringReader stringReader = new sg_臧.zx.StringReader();
			stringReader.reader = reader;
			stringReader.owner = this;
			stringReader.text = text;
			stringReader.text.정(0);
			stringReader.runs = null;
			stringReader.reader.쓹(new sg_䧯(stringReader.Read));
			text = stringReader.text;
			runs = stringReader.runs;
		}

		/// <summary>
		/// Writes text as one t when runs is null. Otherwise it writes one r per segment, split at
		/// each run start. Example: length 10 with runs at 0 and 4 gives r[rPr, 0..4] and r[rPr,
		/// 4..10]. A first run at 3 gives an r without rPr covering 0..3. Empty text writes only
		/// the outer element.
		/// </summary>
		internal void 쐲(cs writer, string elementName, ref sg_겨 text, sg_겨.abq[] runs)
		{
			writer.쓹(elementName);
			if (runs == null)
			{
				writer.엀("t", ref text);
			}
			else
			{
				int num = 0;
				int i = 0;
				while (num < text.즣())
				{
					writer.쓹("r");
					if (i < runs.Length && num == runs[i].쓹())
					{
						runs[i].쐲().쐲(writer, true, sg_臧.aad.쐲);
						i++;
					}
					// A segment ends at the next run start, or at the end of the text after the
					// last run.
					int num2 = (i < runs.Length) ? runs[i].쓹() : text.즣();
					writer.쐲("t", ref text, num, num2 - num);
					num = num2;
					writer.즣();
				}
			}
			writer.즣();
		}

		/// <summary>
		/// Parses one r element through a RunReader, which shares text and runs by ref so several r
		/// elements append to the same string.
		/// </summary>
		private void ReadRun(cl reader, ref sg_겨 text, ref sg_겨.abq[] runs)
		{
			sg_臧.zx.RunReader runReader = new sg_臧.zx.RunReader();
			runReader.reader = reader;
			runReader.owner = this;
			runReader.runFont = null;
			runReader.text = text;
			runReader.runs = runs;
			runReader.reader.엀(new sg_䧯(runReader.Read));
			text = runReader.text;
			runs = runReader.runs;
		}

		/// <summary>
		/// Writes a fonts element with a count attribute, then each font in list order in non-run
		/// mode with no forced properties.
		/// </summary>
		internal void 쐲(cs writer, System.Collections.Generic.List<sg_臧> fonts)
		{
			writer.쓹("fonts");
			int count = fonts.Count;
			writer.쐲("count", count);
			for (int i = 0; i < count; i++)
			{
				fonts[i].쐲(writer, false, sg_臧.aad.쐲);
			}
			writer.즣();
		}

		/// <summary>
		/// Reads one font element: it starts from the default size and name, overlays the parsed
		/// properties, passes the font through 읎, and then hands the result to reader.쩪().bbh.죜.
		/// </summary>
		internal void 쓹(cl reader)
		{
			sg_臧 font = this.쿛();
			font.쐲(this.쬱().fcd(), sg_臧.aad.쐲, sg_臧.eml, UnderlineStyle.None, ThemeFont.None, 0, 0, this.쬱().get_DefaultFontName());
			font.쐲(reader, false);
			font = this.읎(font);
			reader.쩪().bbh.죜.쐲(font);
		}

		/// <summary>
		/// Writes binary font records. The default font is written four times at position 0, and
		/// the remaining fonts follow from position 4 as the collection's iteration reaches them.
		/// </summary>
		internal void 쓹(sg_氣 writer)
		{
			sg_臧.zx.FontWriter fontWriter = new sg_臧.zx.FontWriter();
			fontWriter.writer = writer;
			fontWriter.defaultFont = this.쩪().ᝨ();
			fontWriter.defaultFont.쩪(0);
			for (int i = 0; i < 4; i++)
			{
				fontWriter.defaultFont.쐲(fontWriter.writer);
			}
			fontWriter.index = 4;
			this.쐲(new System.Action<sg_臧>(fontWriter.Write));
		}
	}

	/// <summary>
	/// Family and charset pair applied by emw to fonts whose names are in knownFontDefaults.
	/// </summary>
	private class FamilyCharset
	{
		internal readonly byte Family;

		internal readonly byte Charset;

		internal FamilyCharset(int family, int charset)
		{
			this.Family = (byte)family;
			this.Charset = (byte)charset;
		}
	}

	/// <summary>
	/// Callback state for parsing the children of a font or rPr element. Each recognised element
	/// sets both its value and its explicitly-given bit.
	/// </summary>
	private sealed class FontPropertyReader
	{
		public cl reader;

		public sg_臧 font;

		public bool isRun;

		public sg_뛃 defaults;

		internal void Read()
		{
			string element = this.reader.apn();
			switch (element)
			{
			case "sz":
				// The size is in points and stored in twentieths, with a minimum of 20. Example:
				// 11 becomes 220, and 0.5 becomes 10, then 20.
				this.font.sizeTwips = (ushort)System.Math.Round(this.reader.칍() * 20.0);
				if (this.font.sizeTwips < 20)
				{
					this.font.sizeTwips = 20;
				}
				this.font.fontFlags |= sg_臧.aad.훚;
				return;
			case "name":
				// If no scheme element has been seen yet, an explicit name drops the theme font. A
				// scheme element read later sets it again.
				if ((this.font.fontFlags & sg_臧.aad.ᠯ) == sg_臧.aad.쐲)
				{
					this.font.SetThemeFont(ThemeFont.None);
				}
				// name applies only outside runs and rFont only inside runs. The other one falls
				// through to apv.
				if (!this.isRun)
				{
					this.font.fontName = this.reader.춆();
					this.font.fontFlags |= sg_臧.aad.켔;
					if (!sg_齱.엀(this.font.fontName))
					{
						this.font.fontName = this.defaults.get_DefaultFontName();
					}
					return;
				}
				break;
			case "rFont":
				if ((this.font.fontFlags & sg_臧.aad.ᠯ) == sg_臧.aad.쐲)
				{
					this.font.SetThemeFont(ThemeFont.None);
				}
				if (this.isRun)
				{
					this.font.fontName = this.reader.춆();
					this.font.fontFlags |= sg_臧.aad.켔;
					if (!sg_齱.엀(this.font.fontName))
					{
						this.font.fontName = this.defaults.get_DefaultFontName();
					}
					return;
				}
				break;
			// The explicitly-given bit is set even when the value is false, so "b" with a false
			// value still records that bold was stated.
			case "b":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.쓹;
				}
				this.font.fontFlags |= sg_臧.aad.텩;
				return;
			case "i":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.엀;
				}
				this.font.fontFlags |= sg_臧.aad.툰;
				return;
			case "color":
				this.font.fontColor = this.reader.쐲(true, false);
				this.font.fontColor.즣();
				this.font.fontFlags |= sg_臧.aad.혓;
				return;
			case "charset":
				this.font.charSet = (byte)this.reader.텩();
				this.font.fontFlags |= sg_臧.aad.쿛;
				return;
			case "family":
				this.font.fontFamily = (byte)this.reader.텩();
				this.font.fontFlags |= sg_臧.aad.킢;
				return;
			case "u":
				this.font.SetUnderline(this.reader.툰());
				this.font.fontFlags |= sg_臧.aad.힡;
				return;
			case "strike":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.욇;
				}
				this.font.fontFlags |= sg_臧.aad.틷;
				return;
			case "vertAlign":
				// Subscript and superscript set their style bits, baseline sets neither, and any
				// other value goes to reader.읎(). The vertical-alignment given bit is set in all
				// cases.
				string position = this.reader.apo().GetAttribute("val");
				if (position == "subscript")
				{
					this.font.fontFlags |= sg_臧.aad.죜;
				}
				else if (position == "superscript")
				{
					this.font.fontFlags |= sg_臧.aad.즣;
				}
				else if (position != "baseline")
				{
					this.reader.읎();
				}
				this.font.fontFlags |= sg_臧.aad.ᝨ;
				return;
			case "outline":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.읎;
				}
				this.font.fontFlags |= sg_臧.aad.enm;
				return;
			case "shadow":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.정;
				}
				this.font.fontFlags |= sg_臧.aad.펾;
				return;
			case "condense":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.쩪;
				}
				this.font.fontFlags |= sg_臧.aad.풅;
				return;
			case "extend":
				if (this.reader.켔())
				{
					this.font.fontFlags |= sg_臧.aad.쬱;
				}
				this.font.fontFlags |= sg_臧.aad.핌;
				return;
			case "scheme":
				this.font.SetThemeFont(ao.쐲(this.reader.apo().GetAttribute("val")));
				this.font.fontFlags |= sg_臧.aad.ᠯ;
				return;
			}
			// Elements not named above, and the mismatched name or rFont case, are passed to apv.
			this.reader.apv();
		}
	}

	/// <summary>
	/// Bits 0 to 13 (첿) hold style values, bits 14 and 15 are separate markers, bits 16 to 30 (ᭋ)
	/// record which properties were given, and bit 31 is enn.
	/// </summary>
	[Flags]
	internal enum aad : uint
	{
		enn = 2147483648u,
		ᭋ = 2147418112u,
		첿 = 16383u,
		춆 = 16384u,
		칍 = 32768u,
		켔 = 65536u,
		쿛 = 131072u,
		킢 = 262144u,
		텩 = 524288u,
		툰 = 1048576u,
		틷 = 2097152u,
		펾 = 4194304u,
		풅 = 8388608u,
		핌 = 16777216u,
		혓 = 33554432u,
		훚 = 67108864u,
		힡 = 134217728u,
		ᝨ = 268435456u,
		ᠯ = 536870912u,
		enm = 1073741824u,
		ᦽ = 1576992768u,
		쐲 = 0u,
		쓹 = 1u,
		엀 = 2u,
		욇 = 8u,
		읎 = 16u,
		정 = 32u,
		죜 = 64u,
		즣 = 128u,
		쩪 = 256u,
		쬱 = 512u,
		쯸 = 11u
	}

	/// <summary>
	/// Uppercase font names mapped to their default family and charset. emw reads it.
	/// </summary>
	private static Dictionary<string, sg_臧.FamilyCharset> knownFontDefaults;

	/// <summary>
	/// Default font color, theme color Text1 with a second argument of 0.
	/// </summary>
	internal static sg_籶 eml;

	/// <summary>
	/// Style bits and given bits together. See the aad layout.
	/// </summary>
	private sg_臧.aad fontFlags;

	private byte charSet;

	private sg_쏺 cache;

	private byte fontFamily;

	/// <summary>
	/// Size in twentieths of a point.
	/// </summary>
	private ushort sizeTwips;

	private string fontName;

	private sg_籶 fontColor;

	private byte underlineStyle;

	private byte fontTheme;

	/// <summary>
	/// Hashes the same flag subset that ComparableFlags returns, along with the color, name and
	/// size used by 쐲(sg_臧).
	/// </summary>
	public override int GetHashCode()
	{
		return sg_詴.쐲((int)this.ComparableFlags(), this.fontColor.GetHashCode(), sg_詴.쐲(this.fontName), (int)this.sizeTwips);
	}

	/// <summary>
	/// With enn clear, only bits 0 to 13 are compared. With enn set, everything except bits 14 and
	/// 15 is compared, including the given bits.
	/// </summary>
	private sg_臧.aad ComparableFlags()
	{
		if ((this.fontFlags & (sg_臧.aad)2147483648u) == sg_臧.aad.쐲)
		{
			return this.fontFlags & sg_臧.aad.첿;
		}
		return this.fontFlags & (sg_臧.aad)4294918143u;
	}

	internal bool 쿛()
	{
		return this.IsBold();
	}

	internal void 쬱(bool value)
	{
		this.SetBold(value);
	}

	internal byte 툰()
	{
		return this.charSet;
	}

	internal sg_쏺 틷()
	{
		return this.cache;
	}

	internal void 쐲(sg_쏺 value)
	{
		this.cache = value;
	}

	internal int 펾()
	{
		return (int)this.sizeTwips;
	}

	internal void 쐲(int value)
	{
		this.sizeTwips = (ushort)value;
	}

	internal bool 풅()
	{
		return this.IsItalic();
	}

	internal void 쯸(bool value)
	{
		this.SetItalic(value);
	}

	internal override sg_臧 킢()
	{
		return this;
	}

	internal string 핌()
	{
		return this.fontName;
	}

	internal void 쐲(string value)
	{
		this.SetThemeFont(ThemeFont.None);
		this.fontName = value;
	}

	internal bool 혓()
	{
		return this.IsOutline();
	}

	internal void 첿(bool value)
	{
		this.SetOutline(value);
	}

	internal sg_籶 훚()
	{
		return this.fontColor;
	}

	internal void 쐲(sg_籶 value)
	{
		this.fontColor = value;
	}

	private int ColorIndex()
	{
		return this.fontColor.읎(this.千(), true);
	}

	internal bool 힡()
	{
		return this.IsShadow();
	}

	internal void 춆(bool value)
	{
		this.SetShadow(value);
	}

	internal bool ᝨ()
	{
		return this.IsStrikethrough();
	}

	internal void 칍(bool value)
	{
		this.SetStrikethrough(value);
	}

	internal bool ᠯ()
	{
		return this.IsSubscript();
	}

	/// <summary>
	/// Subscript and superscript are kept exclusive, so turning one on turns the other off.
	/// </summary>
	internal void 켔(bool value)
	{
		this.SetSubscript(value);
		if (value)
		{
			this.SetSuperscript(false);
		}
	}

	internal bool emv()
	{
		return this.IsSuperscript();
	}

	internal void 쿛(bool value)
	{
		this.SetSuperscript(value);
		if (value)
		{
			this.SetSubscript(false);
		}
	}

	/// <summary>
	/// Choosing Major or Minor also replaces the name with that theme font's name. Other values
	/// change only the theme font setting.
	/// </summary>
	internal void 쓹(ThemeFont value)
	{
		if (this.GetThemeFont() != value)
		{
			this.SetThemeFont(value);
			if (value == ThemeFont.Major || value == ThemeFont.Minor)
			{
				this.fontName = this.千().툰().쓹(value);
			}
		}
	}

	internal UnderlineStyle ᦽ()
	{
		return this.GetUnderline();
	}

	internal void 쓹(UnderlineStyle value)
	{
		this.SetUnderline(value);
	}

	/// <summary>
	/// Adds the color's entries when color was given, and a theme-font entry when the name was
	/// given and a theme font is set.
	/// </summary>
	internal void 쐲(sg_롑.aer.aes entries)
	{
		if (this.Ἦ())
		{
			this.fontColor.쐲(entries, sg_롑.aeq.쓹);
		}
		if (this.emz())
		{
			ThemeFont themeFont = this.GetThemeFont();
			if (themeFont != ThemeFont.None)
			{
				entries.쐲(new sg_롑.aer(sg_롑.aeq.쐲, themeFont));
			}
		}
	}

	internal void 쐲(sg_롑 owner, ref sg_롑.aet collector, int index)
	{
		this.fontColor.쐲(owner, ref collector, index, sg_롑.aeq.쓹);
		ThemeFont themeFont = this.GetThemeFont();
		if (themeFont != ThemeFont.None)
		{
			collector.쐲(owner, index, new sg_롑.aer(sg_롑.aeq.쐲, themeFont));
		}
	}

	/// <summary>
	/// Resets the font for reuse: empty name, cache released, and all flags cleared except enn.
	/// </summary>
	internal override void 텩()
	{
		base.텩();
		this.fontName = "";
		if (this.cache != null)
		{
			this.cache.횢();
			this.cache = null;
		}
		this.fontFlags &= (sg_臧.aad)2147483648u;
	}

	/// <summary>
	/// Copies every property from source. The color goes through sg_籶.쐲 with both fonts' 千()
	/// values.
	/// </summary>
	internal override void 툰(sg_臧 source)
	{
		this.sizeTwips = source.sizeTwips;
		this.fontFlags = source.fontFlags;
		this.fontColor = sg_籶.쐲(source.fontColor, this.千(), source.千());
		this.SetUnderline(source.GetUnderline());
		this.SetThemeFont(source.GetThemeFont());
		this.fontFamily = source.fontFamily;
		this.charSet = source.charSet;
		this.fontName = source.fontName;
		this.埭();
	}

	/// <summary>
	/// Equal when size, comparable flags, color, underline and theme font match and the 吊().ⱥ()
	/// comparer accepts the two names. Family and charset are not compared.
	/// </summary>
	internal bool 쐲(sg_臧 other)
	{
		return other.sizeTwips == this.sizeTwips && other.ComparableFlags() == this.ComparableFlags() && sg_籶.쓹(other.fontColor, this.fontColor) && other.GetUnderline() == this.GetUnderline() && other.GetThemeFont() == this.GetThemeFont() && this.吊().ⱥ().엀(other.fontName, this.fontName);
	}

	bool sg_裦<sg_臧>.芮(sg_臧 other)
	{
		return this.쐲(other);
	}

	/// <summary>
	/// Calibri and Cambria both get family 2 and charset 0.
	/// </summary>
	static sg_臧()
	{
		sg_臧.knownFontDefaults = new Dictionary<string, sg_臧.FamilyCharset>();
		sg_臧.eml = sg_籶.쐲(ColorSchemeIndex.Text1, 0);
		sg_臧.knownFontDefaults.Add("CALIBRI", new sg_臧.FamilyCharset(2, 0));
		sg_臧.knownFontDefaults.Add("CAMBRIA", new sg_臧.FamilyCharset(2, 0));
	}

	/// <summary>
	/// Overwrites every property while keeping only the enn bit of the old flags.
	/// </summary>
	internal void 쐲(int size, sg_臧.aad flags, sg_籶 color, UnderlineStyle underline, ThemeFont themeFont, byte family, byte charset, string name)
	{
		this.sizeTwips = (ushort)size;
		this.fontFlags = ((this.fontFlags & (sg_臧.aad)2147483648u) | flags);
		this.fontColor = color;
		this.SetUnderline(underline);
		this.SetThemeFont(themeFont);
		this.fontFamily = family;
		this.charSet = charset;
		this.fontName = name;
		this.埭();
	}

	/// <summary>
	/// Copies from other only the properties other has explicitly given and this font has not, then
	/// marks them as given. Example: this has size given and other has size and bold given, so only
	/// bold is copied.
	/// </summary>
	internal void 엀(sg_臧 other)
	{
		// The result is other & ~this: bits set in other and clear in this.
		sg_臧.aad missing = other.fontFlags ^ (this.fontFlags & other.fontFlags);
		if ((missing & sg_臧.aad.훚) != sg_臧.aad.쐲)
		{
			this.sizeTwips = other.sizeTwips;
		}
		if ((missing & sg_臧.aad.ᠯ) != sg_臧.aad.쐲)
		{
			this.SetThemeFont(other.GetThemeFont());
		}
		if ((missing & sg_臧.aad.켔) != sg_臧.aad.쐲)
		{
			this.fontName = other.fontName;
		}
		if ((missing & sg_臧.aad.텩) != sg_臧.aad.쐲)
		{
			this.SetBold(other.IsBold());
		}
		if ((missing & sg_臧.aad.툰) != sg_臧.aad.쐲)
		{
			this.SetItalic(other.IsItalic());
		}
		if ((missing & sg_臧.aad.혓) != sg_臧.aad.쐲)
		{
			this.fontColor = other.fontColor;
		}
		if ((missing & sg_臧.aad.쿛) != sg_臧.aad.쐲)
		{
			this.charSet = other.charSet;
		}
		if ((missing & sg_臧.aad.킢) != sg_臧.aad.쐲)
		{
			this.fontFamily = other.fontFamily;
		}
		if ((missing & sg_臧.aad.힡) != sg_臧.aad.쐲)
		{
			this.SetUnderline(other.GetUnderline());
		}
		if ((missing & sg_臧.aad.틷) != sg_臧.aad.쐲)
		{
			this.SetStrikethrough(other.IsStrikethrough());
		}
		if ((missing & sg_臧.aad.ᝨ) != sg_臧.aad.쐲)
		{
			this.SetSubscript(other.IsSubscript());
			this.SetSuperscript(other.IsSuperscript());
		}
		if ((missing & sg_臧.aad.enm) != sg_臧.aad.쐲)
		{
			this.SetOutline(other.IsOutline());
		}
		if ((missing & sg_臧.aad.펾) != sg_臧.aad.쐲)
		{
			this.SetShadow(other.IsShadow());
		}
		if ((missing & sg_臧.aad.풅) != sg_臧.aad.쐲)
		{
			this.SetCondense(other.IsCondense());
		}
		if ((missing & sg_臧.aad.핌) != sg_臧.aad.쐲)
		{
			this.SetExtend(other.IsExtend());
		}
		// Only the given bits are added here. Style values were already copied by the setters
		// above.
		this.fontFlags |= (missing & sg_臧.aad.ᭋ);
	}

	/// <summary>
	/// Resets to the defaults (default size and name, color from sg_籶.엀(64), the defaults' theme
	/// font), then overlays the XML properties.
	/// </summary>
	internal void 쐲(cl reader, bool isRun)
	{
		sg_臧.FontPropertyReader propertyReader = new sg_臧.FontPropertyReader();
		propertyReader.reader = reader;
		propertyReader.font = this;
		propertyReader.isRun = isRun;
		propertyReader.defaults = this.吊();
		this.쐲(propertyReader.defaults.fcd(), sg_臧.aad.쐲, sg_籶.엀(64), UnderlineStyle.None, propertyReader.defaults.툰(), 0, 0, propertyReader.defaults.get_DefaultFontName());
		propertyReader.reader.쓹(new sg_䧯(propertyReader.Read));
		// A theme font still set after parsing replaces the name with the theme's font name when a
		// theme is available.
		if (this.GetThemeFont() != ThemeFont.None)
		{
			ao theme = this.千().툰();
			if (theme != null)
			{
				this.fontName = theme.쓹(this.GetThemeFont());
			}
		}
	}

	/// <summary>
	/// Fills in family and charset from knownFontDefaults once. Marker 칍 is set even when the name
	/// is not found, so the lookup is not repeated.
	/// </summary>
	internal void emw()
	{
		if (this.fontFamily == 0 && this.charSet == 0 && (this.fontFlags & sg_臧.aad.칍) == sg_臧.aad.쐲)
		{
			sg_臧.FamilyCharset defaults;
			if (sg_臧.knownFontDefaults.TryGetValue(this.僮().칍().ToUpper(this.fontName), out defaults))
			{
				this.fontFamily = defaults.Family;
				this.charSet = defaults.Charset;
			}
			this.fontFlags |= sg_臧.aad.칍;
		}
	}

	/// <summary>
	/// Writes a font or rPr element. Style booleans are written when true or when forced. Size,
	/// color and name are always written when enn is clear and otherwise only when forced.
	/// </summary>
	internal void 쐲(cs writer, bool isRun, sg_臧.aad forced)
	{
		writer.쓹(isRun ? "rPr" : "font");
		bool flag = (this.fontFlags & (sg_臧.aad)2147483648u) == sg_臧.aad.쐲;
		if (this.쿛() || (forced & sg_臧.aad.텩) != sg_臧.aad.쐲)
		{
			writer.욇("b", this.쿛());
		}
		if (this.풅() || (forced & sg_臧.aad.툰) != sg_臧.aad.쐲)
		{
			writer.욇("i", this.풅());
		}
		if (this.ᝨ() || (forced & sg_臧.aad.틷) != sg_臧.aad.쐲)
		{
			writer.욇("strike", this.ᝨ());
		}
		if ((this.fontFlags & sg_臧.aad.쩪) != sg_臧.aad.쐲 || (forced & sg_臧.aad.풅) != sg_臧.aad.쐲)
		{
			writer.욇("condense", (this.fontFlags & sg_臧.aad.쩪) != sg_臧.aad.쐲);
		}
		if ((this.fontFlags & sg_臧.aad.쬱) != sg_臧.aad.쐲 || (forced & sg_臧.aad.핌) != sg_臧.aad.쐲)
		{
			writer.욇("extend", (this.fontFlags & sg_臧.aad.쬱) != sg_臧.aad.쐲);
		}
		if (this.혓() || (forced & sg_臧.aad.enm) != sg_臧.aad.쐲)
		{
			writer.욇("outline", this.혓());
		}
		if (this.힡() || (forced & sg_臧.aad.펾) != sg_臧.aad.쐲)
		{
			writer.욇("shadow", this.힡());
		}
		if (this.ᦽ() != UnderlineStyle.None || (forced & sg_臧.aad.힡) != sg_臧.aad.쐲)
		{
			writer.쓹(this.ᦽ());
		}
		if (this.ᠯ() || this.emv() || (forced & sg_臧.aad.ᝨ) != sg_臧.aad.쐲)
		{
			writer.쓹("vertAlign");
			writer.쓹("val", this.ᠯ() ? "subscript" : (this.emv() ? "superscript" : "baseline"));
			writer.즣();
		}
		if (flag || (forced & sg_臧.aad.훚) != sg_臧.aad.쐲)
		{
			writer.쐲((double)this.sizeTwips / 20.0);
		}
		// With enn clear, the color is left out when fontColor.정() returns true.
		if (flag || (forced & sg_臧.aad.혓) != sg_臧.aad.쐲)
		{
			if (!flag || !this.fontColor.정())
			{
				writer.쐲("color", this.fontColor, false);
			}
		}
		if (flag || (forced & sg_臧.aad.켔) != sg_臧.aad.쐲)
		{
			writer.욇(isRun ? "rFont" : "name", this.fontName);
		}
		// Defaults are filled in just before family and charset are written.
		if (flag)
		{
			this.emw();
		}
		// A family above 5 is never written, even when forced.
		if (this.fontFamily != 0 || (forced & sg_臧.aad.킢) != sg_臧.aad.쐲)
		{
			if (this.fontFamily <= 5)
			{
				writer.엀("family", (int)this.fontFamily);
			}
		}
		if (this.charSet != 0 || (forced & sg_臧.aad.쿛) != sg_臧.aad.쐲)
		{
			writer.엀("charset", (int)this.charSet);
		}
		// The theme font is written when set if enn is clear. With enn set, only a forced theme
		// bit writes it, even when its value is None.
		if (flag)
		{
			if (this.GetThemeFont() != ThemeFont.None)
			{
				writer.쐲(this.GetThemeFont());
			}
		}
		else if ((forced & sg_臧.aad.ᠯ) != sg_臧.aad.쐲)
		{
			writer.쐲(this.GetThemeFont());
		}
		writer.즣();
	}

	internal override void 歜()
	{
		if (this.cache != null)
		{
			this.cache.횢();
			this.cache = null;
		}
	}

	/// <summary>
	/// Writes the binary record in the same field order that the zx reader expects.
	/// </summary>
	internal void 쐲(sg_氣 writer)
	{
		writer.쐲(sg_氣.xy.ⱥ);
		writer.ᝨ((int)this.펾());
		int num = 0;
		if (this.풅())
		{
			num |= 2;
		}
		if (this.ᝨ())
		{
			num |= 8;
		}
		if (this.혓())
		{
			num |= 16;
		}
		if (this.힡())
		{
			num |= 32;
		}
		writer.ᝨ(num);
		// Color index 64 is written as 32767.
		num = this.ColorIndex();
		if (num == 64)
		{
			num = 32767;
		}
		writer.ᝨ(num);
		writer.ᝨ(this.쿛() ? 700 : 400);
		num = 0;
		if (this.ᠯ())
		{
			num |= 2;
		}
		if (this.emv())
		{
			num |= 1;
		}
		writer.ᝨ(num);
		// Underline styles 3 and above are written as the style minus 2 with bit 32 set. Example:
		// 4 becomes 2 | 32 = 34.
		num = (int)this.ᦽ();
		if (num >= 3)
		{
			num = (num - 2 | 32);
		}
		writer.핌(num);
		writer.핌((int)this.fontFamily);
		writer.핌((int)this.charSet);
		writer.핌(0);
		// The name length is written before the high-byte marker: 0 when dva.읎() is true,
		// otherwise 1.
		int length = this.fontName.Length;
		writer.dva.정(this.fontName);
		writer.핌(length);
		int highByte = writer.dva.읎() ? 0 : 1;
		writer.핌(highByte);
		writer.쐲(ref writer.dva, length, highByte);
		writer.쯸();
	}

	/// <summary>
	/// Applies the workbook defaults: default size, name and theme font, eml color, no underline,
	/// and family and charset 0.
	/// </summary>
	internal void ᭋ()
	{
		sg_뛃 defaults = this.吊();
		this.쐲(defaults.fcd(), sg_臧.aad.쐲, sg_臧.eml, UnderlineStyle.None, defaults.툰(), 0, 0, defaults.get_DefaultFontName());
	}

	/// <summary>
	/// The defaults are applied first, and then the flags argument replaces all the flags, enn
	/// included.
	/// </summary>
	internal sg_臧(sg_臧.zx owner, sg_臧.aad flags) : base(owner)
	{
		this.ᭋ();
		this.fontFlags = flags;
	}

	private sg_臧(sg_臧.zx owner) : base(owner)
	{
		this.fontName = "";
	}

	private bool IsBold()
	{
		return this.HasFlag(sg_臧.aad.쓹);
	}

	private void SetBold(bool value)
	{
		this.SetFlag(sg_臧.aad.쓹, value);
	}

	private bool IsItalic()
	{
		return this.HasFlag(sg_臧.aad.엀);
	}

	private void SetItalic(bool value)
	{
		this.SetFlag(sg_臧.aad.엀, value);
	}

	private bool IsOutline()
	{
		return this.HasFlag(sg_臧.aad.읎);
	}

	private void SetOutline(bool value)
	{
		this.SetFlag(sg_臧.aad.읎, value);
	}

	private bool IsShadow()
	{
		return this.HasFlag(sg_臧.aad.정);
	}

	private void SetShadow(bool value)
	{
		this.SetFlag(sg_臧.aad.정, value);
	}

	private bool IsCondense()
	{
		return this.HasFlag(sg_臧.aad.쩪);
	}

	private void SetCondense(bool value)
	{
		this.SetFlag(sg_臧.aad.쩪, value);
	}

	private bool IsExtend()
	{
		return this.HasFlag(sg_臧.aad.쬱);
	}

	private void SetExtend(bool value)
	{
		this.SetFlag(sg_臧.aad.쬱, value);
	}

	private bool IsStrikethrough()
	{
		return this.HasFlag(sg_臧.aad.욇);
	}

	private void SetStrikethrough(bool value)
	{
		this.SetFlag(sg_臧.aad.욇, value);
	}

	private bool IsSubscript()
	{
		return this.HasFlag(sg_臧.aad.죜);
	}

	private void SetSubscript(bool value)
	{
		this.SetFlag(sg_臧.aad.죜, value);
	}

	private bool IsSuperscript()
	{
		return this.HasFlag(sg_臧.aad.즣);
	}

	private void SetSuperscript(bool value)
	{
		this.SetFlag(sg_臧.aad.즣, value);
	}

	private bool HasFlag(sg_臧.aad flag)
	{
		return (this.fontFlags & flag) != sg_臧.aad.쐲;
	}

	/// <summary>
	/// Sets or clears the given bits, leaving all other flags unchanged.
	/// </summary>
	private void SetFlag(sg_臧.aad flag, bool value)
	{
		if (value)
		{
			this.fontFlags |= flag;
			return;
		}
		this.fontFlags &= ~flag;
	}

	private UnderlineStyle GetUnderline()
	{
		return (UnderlineStyle)this.underlineStyle;
	}

	private void SetUnderline(UnderlineStyle value)
	{
		this.underlineStyle = (byte)value;
	}

	private ThemeFont GetThemeFont()
	{
		return (ThemeFont)this.fontTheme;
	}

	private void SetThemeFont(ThemeFont value)
	{
		this.fontTheme = (byte)value;
	}

	/// <summary>
	/// Returns only the given bits (ᭋ).
	/// </summary>
	internal sg_臧.aad ᰒ()
	{
		return this.fontFlags & sg_臧.aad.ᭋ;
	}

	/// <summary>
	/// Compares the given bits of two fonts, counting null as having none.
	/// </summary>
	internal static bool 쐲(sg_臧 first, sg_臧 second)
	{
		uint num = (first != null) ? ((uint)first.ᰒ()) : 0u;
		uint num2 = (second != null) ? ((uint)second.ᰒ()) : 0u;
		return num == num2;
	}

	internal bool emx()
	{
		return (this.fontFlags & sg_臧.aad.텩) != sg_臧.aad.쐲;
	}

	internal void 킢(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.텩;
			return;
		}
		// The mask clears only the bold given bit, 텩.
		this.fontFlags &= (sg_臧.aad)4294443007u;
	}

	/// <summary>
	/// True if either the bold or the italic given bit is set.
	/// </summary>
	internal bool ᶠ()
	{
		return (this.fontFlags & (sg_臧.aad.텩 | sg_臧.aad.툰)) != sg_臧.aad.쐲;
	}

	internal bool ṧ()
	{
		return (this.fontFlags & sg_臧.aad.툰) != sg_臧.aad.쐲;
	}

	internal void 텩(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.툰;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4293918719u;
	}

	internal bool Ἦ()
	{
		return (this.fontFlags & sg_臧.aad.혓) != sg_臧.aad.쐲;
	}

	internal void 툰(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.혓;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4261412863u;
	}

	internal bool emy()
	{
		return (this.fontFlags & sg_臧.aad.훚) != sg_臧.aad.쐲;
	}

	internal void 틷(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.훚;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4227858431u;
	}

	internal bool emz()
	{
		return (this.fontFlags & sg_臧.aad.켔) != sg_臧.aad.쐲;
	}

	internal void 펾(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.켔;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4294901759u;
	}

	internal bool Ↄ()
	{
		return (this.fontFlags & sg_臧.aad.틷) != sg_臧.aad.쐲;
	}

	internal void 풅(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.틷;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4292870143u;
	}

	internal bool ena()
	{
		return (this.fontFlags & sg_臧.aad.힡) != sg_臧.aad.쐲;
	}

	internal void 핌(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.힡;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4160749567u;
	}

	internal void 혓(bool value)
	{
		if (value)
		{
			this.fontFlags |= sg_臧.aad.ᝨ;
			return;
		}
		this.fontFlags &= (sg_臧.aad)4026531839u;
	}

	internal sg_臧.aad enb()
	{
		return this.fontFlags;
	}

	internal bool enc()
	{
		return (this.fontFlags & sg_臧.aad.춆) != sg_臧.aad.쐲;
	}

	/// <summary>
	/// The mask clears only marker 춆.
	/// </summary>
	internal void end()
	{
		this.fontFlags &= (sg_臧.aad)4294950911u;
	}

	internal void ene()
	{
		this.fontFlags |= sg_臧.aad.춆;
	}

	internal void enf()
	{
		this.fontFlags |= (sg_臧.aad)2147483648u;
	}

	/// <summary>
	/// The kept mask covers every bit except 31, so this clears enn.
	/// </summary>
	internal void eng()
	{
		this.fontFlags &= (sg_臧.aad.첿 | sg_臧.aad.춆 | sg_臧.aad.칍 | sg_臧.aad.ᭋ);
	}

	/// <summary>
	/// Keeps enn and bits 0 to 15 and clears all the given bits.
	/// </summary>
	internal void enh()
	{
		this.fontFlags &= (sg_臧.aad)2147549183u;
	}
}
