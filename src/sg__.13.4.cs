/*
 * Holds one differential format made of four optional parts: border, fill, font and number format.
 * It moves that format between two encodings. One is a named-element form, read through handler
 * callbacks and written as a "dxf" element. The other is a packed binary form whose leading flag
 * word decides which blocks follow. Each part stays null until a reader, a merge or a lazy
 * accessor creates it, and a font, fill or border whose flag accessor returns zero is treated as
 * absent by hashing and by both writers. The nested yu collection reads and writes the enclosing
 * "dxfs" list.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Themes;
internal class sg_绋 : sg_錁<sg_绋, sg_绋.yu>, sg_裦<sg_绋>
{
	/// <summary>
	/// Border part; null until 정, a binary read or a merge creates it.
	/// </summary>
	private sg_瀆 borderFormat;
	private sg_脠 fillFormat;
	private sg_臧 fontFormat;
	private sg_芮 numberFormat;
	public override int GetHashCode()
	{
		// An absent part, meaning null or with a zero flag value, hashes as a fixed prime (7, 13,
		// 17, 19), so an empty part and a missing one hash alike; the number format has no flag
		// check.
		return sg_詴.쐲((this.fillFormat != null && (byte)this.fillFormat.쩪() != 0) ? this.fillFormat.GetHashCode() : 7, (this.fontFormat != null && (uint)this.fontFormat.ᰒ() != 0u) ? this.fontFormat.GetHashCode() : 13, (this.borderFormat != null && (ushort)this.borderFormat.춆() != 0) ? this.borderFormat.GetHashCode() : 17, (this.numberFormat != null) ? this.numberFormat.GetHashCode() : 19);
	}
	internal override void 텩()
	{
		// Drops all four parts before the base reset, so later writes treat each part as absent.
		this.borderFormat = null;
		this.fillFormat = null;
		this.fontFormat = null;
		this.numberFormat = null;
		base.텩();
	}
	internal sg_绋(sg_绋.yu A_0) : base(A_0)
	{
	}
	internal void 쐲(cl A_0)
	{
		sg_绋.DxfElementHandler handler = new sg_绋.DxfElementHandler();
		handler.reader = A_0;
		handler.owner = this;
		// Each child element under A_0 is dispatched by name to DxfElementHandler, which fills
		// this object's parts.
		handler.reader.엀(ce.Ἦ, new sg_䧯(handler.HandleElement));
		this.埭();
	}
	internal void 쓹(cl A_0)
	{
		sg_绋.NumFmtAttributeHandler handler = new sg_绋.NumFmtAttributeHandler();
		handler.reader = A_0;
		handler.formatCode = null;
		handler.formatId = -1;
		// Attributes arrive in any order, so both values are collected first and the choice is
		// made afterwards.
		handler.reader.쐲(new sg_䧯(handler.HandleAttribute));
		// A formatCode wins over numFmtId when both are present; if neither is present, formatId
		// stays at the -1 sentinel and numberFormat is left unchanged.
		if (handler.formatCode != null)
		{
			sg_뛃 scratch = this.吊();
			scratch.fag.죜(handler.formatCode);
			if (scratch.fag.즣() == 0)
			{
				scratch.ⱥ().쐲(ref scratch.fag);
			}
			this.numberFormat = this.千().ᭋ().쐲(scratch.fag, true);
			return;
		}
		if (handler.formatId != -1)
		{
			this.numberFormat = this.千().ᭋ().엀(handler.formatId);
		}
	}
	internal void 쐲(cs A_0, string A_1)
	{
		// Children are written in a fixed order: font, number format, fill, border. Each is
		// omitted when absent by the same tests GetHashCode uses.
		A_0.읎(A_1, "dxf");
		if (this.fontFormat != null && (uint)this.fontFormat.ᰒ() != 0u)
		{
			this.fontFormat.쐲(A_0, false, this.fontFormat.enb());
		}
		if (this.numberFormat != null)
		{
			this.numberFormat.쐲(A_0);
		}
		if (this.fillFormat != null && (byte)this.fillFormat.쩪() != 0)
		{
			this.fillFormat.쐲(A_0, this.fillFormat.춆(), true);
		}
		if (this.borderFormat != null && (ushort)this.borderFormat.춆() != 0)
		{
			this.borderFormat.쓹(A_0);
		}
		A_0.즣();
	}
	internal void 쐲(sg_氣 A_0)
	{
		// The leading flag word selects blocks: bit 26 (0x04000000) for font, bit 28 (0x10000000)
		// for border, bit 29 (0x20000000) for fill. Inside a block, a cleared bit marks a field as
		// present. The blocks are read in the same order the writer emits them.
		uint num = A_0.ᰒ();
		A_0.펾(2);
		if ((num & 67108864u) != 0u)
		{
			A_0.펾(64);
			A_0.ᦽ();
			int num2 = A_0.ᦽ();
			bool italic = (num2 & 2) != 0;
			bool flag = (num2 & 128) != 0;
			// A weight of 700 or more counts as bold; the writer emits 700 or 400, or -1 when
			// weight is unset.
			bool bold = (int)A_0.dvw() >= 700;
			A_0.ᭋ();
			SpreadsheetGear.UnderlineStyle style = (SpreadsheetGear.UnderlineStyle)(A_0.ᦽ() & 3);
			int num3 = A_0.ᦽ();
			A_0.펾(4);
			int num4 = A_0.ᦽ();
			bool flag2 = (num4 & 2) == 0;
			bool flag3 = (num4 & 128) == 0;
			A_0.펾(4);
			bool flag4 = A_0.ᦽ() == 0;
			A_0.펾(16);
			A_0.ᭋ();
			sg_臧 font = this.욇();
			// A cleared bit 1 in num4 applies bold and italic together, and a cleared bit 7
			// applies the flag value read at bit 7 of num2.
			if (flag2)
			{
				font.쬱(bold);
				font.쯸(italic);
				font.킢(true);
				font.텩(true);
			}
			if (flag3)
			{
				font.칍(flag);
				font.풅(true);
			}
			if (flag4)
			{
				font.쓹(style);
				font.핌(true);
			}
			// The value -1 means no font color. Indexes outside 8..63 fall back to 64, so 5
			// becomes 64 while 40 is kept.
			if (num3 != -1)
			{
				if (num3 < 8 || num3 > 63)
				{
					num3 = 64;
				}
				font.쐲(sg_籶.엀(num3));
				font.툰(true);
			}
		}
		if ((num & 268435456u) != 0u)
		{
			int border = A_0.ᭋ();
			int num5 = A_0.ᦽ();
			A_0.펾(2);
			sg_瀆 borders = this.정();
			// Bits 10 to 13 each guard one edge (indexes 0 to 3) and must be clear for that edge
			// to be read.
			if ((num & 1024u) == 0u)
			{
				borders.쐲(0, sg_绋.CreateBorderLine(num5, 0, border, 0));
				borders.욇(true);
			}
			if ((num & 2048u) == 0u)
			{
				borders.쐲(1, sg_绋.CreateBorderLine(num5, 7, border, 4));
				borders.정(true);
			}
			if ((num & 4096u) == 0u)
			{
				borders.쐲(2, sg_绋.CreateBorderLine(num5, 16, border, 8));
				borders.엀(true);
			}
			if ((num & 8192u) == 0u)
			{
				borders.쐲(3, sg_绋.CreateBorderLine(num5, 23, border, 12));
				borders.읎(true);
			}
		}
		if ((num & 536870912u) != 0u)
		{
			int num6 = A_0.ᭋ();
			int num7 = A_0.dvw();
			sg_脠 fill = this.읎();
			if ((num & 65536u) == 0u)
			{
				// The pattern sits in bits 10 to 15 of num6. Bit 16 guards it, bit 18 guards the
				// color in bits 7 to 13 of num7, and bit 17 guards the color in bits 0 to 6.
				fill.엀((SpreadsheetGear.Pattern)(num6 >> 10 & 63));
				fill.쐲(true);
			}
			if ((num & 262144u) == 0u)
			{
				// For example, num7 = (70 << 7) | 12 gives num8 = 70, which is replaced by 65, and
				// num9 = 12, which is kept. The writer uses those same 65 and 64 as its defaults.
				int num8 = (num7 & 16256) >> 7;
				if (num8 > 63)
				{
					num8 = 65;
				}
				fill.쐲(sg_籶.엀(num8));
				fill.쓹(true);
			}
			if ((num & 131072u) == 0u)
			{
				int num9 = num7 & 127;
				if (num9 > 63)
				{
					num9 = 64;
				}
				fill.쓹(sg_籶.엀(num9));
				fill.엀(true);
			}
		}
	}
	private static sg_漿 CreateBorderLine(int A_0, int A_1, int A_2, int A_3)
	{
		// Colors use 7 bits per edge at shifts 0, 7, 16 and 23; styles use 4 bits at shifts 0, 4,
		// 8 and 12. With A_0 = 10 | (70 << 7) and A_2 = 0x21, edge 0 gets color 10 and style 1,
		// and edge 1 gets color 64 (70 is out of range) and style 2.
		int num = A_0 >> A_1 & 127;
		if (num < 8 || num >= 64)
		{
			num = 64;
		}
		return new sg_漿((sg_湸)(A_2 >> A_3 & 15), sg_籶.엀(num));
	}
	internal void 쐲(sg_氣 A_0, ref sg_롑.aer.aes A_1)
	{
		sg_暲 workbook = A_0.틷();
		// The start value 0x803FFFFF has every "field absent" bit set (bits 10 to 13 and 16 to
		// 18); each present field clears its bit. If nothing changes the word, 0 is written
		// instead.
		uint num = 2151677951u;
		sg_臧 font = this.쩪();
		bool flag = font != null && (uint)font.ᰒ() != 0u;
		A_1 = new sg_롑.aer.aes(null, 0);
		if (flag)
		{
			num |= 67108864u;
			font.쐲(A_1);
		}
		sg_脠 fill = this.즣();
		bool flag2 = fill != null && (byte)fill.쩪() != 0;
		bool bgSolid = false;
		if (flag2)
		{
			num |= 536870912u;
			SpreadsheetGear.Pattern pattern = fill.정();
			bool flag3;
			bool flag4;
			bool flag5;
			// The unsigned subtraction accepts exactly patterns 19 and 20. For those, all three
			// fill fields are marked present and the output is rewritten as Solid later.
			if ((uint)((int)pattern - 19) <= 1u)
			{
				flag5 = (flag4 = (flag3 = true));
				bgSolid = true;
			}
			else
			{
				flag3 = fill.칍();
				flag4 = fill.켔();
				flag5 = fill.쿛();
			}
			if (flag3)
			{
				num &= 4294901759u;
			}
			if (flag4)
			{
				num &= 4294705151u;
			}
			if (flag5)
			{
				num &= 4294836223u;
			}
			fill.쐲(A_1);
		}
		sg_瀆 border = this.죜();
		bool flag6 = border != null && (ushort)border.춆() != 0;
		if (flag6)
		{
			num |= 268435456u;
			if (border.켔())
			{
				num &= 4294966271u;
			}
			if (border.툰())
			{
				num &= 4294965247u;
			}
			if (border.칍())
			{
				num &= 4294963199u;
			}
			if (border.쿛())
			{
				num &= 4294959103u;
			}
			border.쐲(A_1);
		}
		if (num == 2151677951u)
		{
			num = 0u;
		}
		((sg_歜)A_0).쓹(num);
		A_0.ᠯ(2);
		if (flag)
		{
			A_0.ᠯ(64);
			// Unset font fields are written as -1 (or 255 for the ena-guarded value) rather than
			// being omitted, because the block has a fixed layout once bit 26 is set.
			A_0.훚((font.emy() ? font.펾() : -1));
			int num2 = 0;
			if (font.풅())
			{
				num2 = 2;
			}
			if (font.ᝨ())
			{
				num2 |= 128;
			}
			A_0.훚(num2);
			A_0.혓((font.emx() ? (font.쿛() ? 700 : 400) : -1));
			A_0.ᝨ(65535);
			if (font.ena())
			{
				num2 = (int)font.ᦽ();
			}
			else
			{
				num2 = 255;
			}
			A_0.훚(num2);
			int num3 = -1;
			if (font.Ἦ())
			{
				num3 = font.훚().읎(workbook, true);
				// Font color indexes outside 8..63 are written as 32767.
				if (num3 < 8 || num3 > 63)
				{
					num3 = 32767;
				}
			}
			A_0.훚(num3);
			A_0.ᠯ(4);
			uint num4 = 4294967295u;
			if (font.ᶠ())
			{
				num4 &= 4294967292u;
			}
			if (font.ena())
			{
				num4 &= 4294967291u;
			}
			if (font.Ↄ())
			{
				num4 &= 4294967167u;
			}
			((sg_歜)A_0).쓹(num4);
			A_0.훚(1);
			A_0.훚(font.ena() ? 0 : 1);
			A_0.훚(font.ᶠ() ? 0 : 1);
			A_0.훚(1);
			A_0.ᠯ(8);
			A_0.혓(1);
		}
		if (flag6)
		{
			int num5 = 0;
			int num6 = 0;
			// Packs each present edge at the same shifts that CreateBorderLine unpacks, so a
			// binary read of this output restores the same edges.
			this.PackBorderLine(border, ref num5, 0, ref num6, 0, 0, border.켔());
			this.PackBorderLine(border, ref num5, 4, ref num6, 7, 1, border.툰());
			this.PackBorderLine(border, ref num5, 8, ref num6, 16, 2, border.칍());
			this.PackBorderLine(border, ref num5, 12, ref num6, 23, 3, border.쿛());
			A_0.ᝨ(num5);
			A_0.훚(num6);
			A_0.ᠯ(2);
		}
		if (flag2)
		{
			SpreadsheetGear.Pattern value = fill.정();
			// These defaults match the values the reader substitutes for out-of-range colors (65
			// for bits 7 to 13, 64 for bits 0 to 6). A resolved index replaces them only when
			// sg_ꍔ.욇 accepts it.
			int fgColor = 65;
			int bgColor = 64;
			if (bgSolid)
			{
				value = SpreadsheetGear.Pattern.Solid;
				fgColor = fill.읎().쯸();
			}
			else
			{
				if (fill.켔())
				{
					int n = fill.죜().읎(workbook, false);
					if (sg_ꍔ.욇(n))
					{
						fgColor = n;
					}
				}
				if (fill.쿛())
				{
					int n2 = fill.즣().읎(workbook, true);
					if (sg_ꍔ.욇(n2))
					{
						bgColor = n2;
					}
				}
			}
			// The pattern is written only when 칍 reports it as set; otherwise the word is 0. This
			// matches the bit 16 clearing above.
			A_0.ᝨ(fill.칍() ? ((int)value << 10) : 0);
			A_0.ᝨ(bgColor | fgColor << 7);
		}
	}
	private void PackBorderLine(sg_瀆 A_0, ref int A_1, int A_2, ref int A_3, int A_4, int A_5, bool A_6)
	{
		// Edges not flagged leave both accumulators unchanged, so their bits stay zero.
		if (A_6)
		{
			sg_漿 line = A_0.쐲(A_5);
			A_1 |= (int)line.쐲() << A_2;
			int num = line.쓹().읎(A_0.千(), true);
			A_3 |= num << A_4;
		}
	}
	internal void 쓹(sg_氣 A_0)
	{
		this.쐲(A_0);
		// The list that follows the fixed block is read only when A_0.칍() is positive.
		if (A_0.칍() > 0)
		{
			this.엀(A_0);
		}
		this.埭();
	}
	internal void 엀(sg_氣 A_0)
	{
		// The first three values are discarded; the fourth gives the entry count for 쐲(sg_氣, int).
		A_0.ᭋ();
		A_0.ᭋ();
		A_0.ᭋ();
		int length = A_0.ᭋ();
		this.쐲(A_0, length);
	}
	internal sg_臧 쐲(ref sg_臧 A_0)
	{
		if (A_0 == null)
		{
			// Created at most once per list read, from the current fontFormat, so all font entries
			// in one list go into one object.
			A_0 = this.千().cem().엀(this.fontFormat);
		}
		return A_0;
	}
	internal sg_脠 쐲(ref sg_脠 A_0)
	{
		if (A_0 == null)
		{
			A_0 = this.千().ceu().엀(this.fillFormat);
		}
		return A_0;
	}
	internal void 쐲(sg_氣 A_0, ref sg_瀆 A_1, SpreadsheetGear.BordersIndex A_2)
	{
		if (A_1 == null)
		{
			A_1 = this.정();
		}
		sg_漿 line = A_1.쐲(A_2);
		line.쐲(A_0.쬱());
		A_1.쐲(A_2, line);
	}
	internal void 쐲(sg_氣 A_0, int A_1)
	{
		sg_臧 font = null;
		sg_脠 fill = null;
		sg_瀆 borders = null;
		// Each entry starts with a type byte and a second value that is discarded. Results build
		// up in locals and replace the fields only for parts that some entry touched.
		for (int i = 0; i < A_1; i++)
		{
			sg_롑.aeq num = (sg_롑.aeq)((byte)A_0.ᭋ());
			A_0.ᭋ();
			switch (num)
			{
			case sg_롑.aeq.쐲:
				this.쐲(ref fill).쐲(A_0.쩪());
				fill.쓹(true);
				break;
			case sg_롑.aeq.쓹:
				this.쐲(ref fill).쓹(A_0.쩪());
				fill.엀(true);
				break;
			case sg_롑.aeq.엀:
				this.쐲(ref fill);
				fill.쓹(A_0.쬱());
				fill.엀(true);
				break;
			case sg_롑.aeq.욇:
				this.쐲(ref fill);
				fill.쐲(A_0.쬱());
				fill.쓹(true);
				break;
			case sg_롑.aeq.쯸:
				this.쐲(ref font).쐲(A_0.쬱());
				font.툰(true);
				break;
			case sg_롑.aeq.첿:
				this.쐲(ref font).쓹((SpreadsheetGear.Themes.ThemeFont)(int)A_0.힡());
				font.툰(true);
				break;
			case sg_롑.aeq.정:
				this.쐲(A_0, ref borders, BordersIndex.EdgeTop);
				borders.엀(true);
				break;
			case sg_롑.aeq.죜:
				this.쐲(A_0, ref borders, BordersIndex.EdgeBottom);
				borders.읎(true);
				break;
			case sg_롑.aeq.즣:
				this.쐲(A_0, ref borders, BordersIndex.EdgeLeft);
				borders.욇(true);
				break;
			case sg_롑.aeq.쩪:
				this.쐲(A_0, ref borders, BordersIndex.EdgeRight);
				borders.정(true);
				break;
			case sg_롑.aeq.쬱:
				// A diagonal entry goes to DiagonalDown when 죜 is true, or to DiagonalUp when 즣 is
				// true; if neither is true, nothing more is read for that entry.
				if (borders == null)
				{
					borders = this.千().cet().엀(this.borderFormat);
				}
				if (borders.죜())
				{
					this.쐲(A_0, ref borders, BordersIndex.DiagonalDown);
				}
				else if (borders.즣())
				{
					this.쐲(A_0, ref borders, BordersIndex.DiagonalUp);
				}
				break;
			default:
				// Any type id not matched above is applied to the fill.
				this.쐲(ref fill).첿();
				fill.읎().쐲(A_0);
				break;
			}
		}
		if (font != null)
		{
			this.fontFormat = font;
		}
		if (fill != null)
		{
			this.fillFormat = fill;
		}
		if (borders != null)
		{
			this.borderFormat = borders;
		}
	}
	internal void 욇(sg_氣 A_0)
	{
		sg_롑.aer.aes vr = null;
		// 쐲(sg_氣, ref aes) always assigns vr a new instance, so vr is not null when 쓹 is called on
		// it.
		this.쐲(A_0, ref vr);
		vr.쓹(A_0);
	}
	internal void 엀()
	{
		this.埭();
	}
	internal sg_臧 욇()
	{
		if (this.fontFormat == null)
		{
			// Lazy accessors: each creates its part on first call and returns the same instance
			// after that. The readers and 툰 rely on this to fill parts in place.
			this.fontFormat = new sg_臧(this.剼().쩪().cem(), (sg_臧.aad)2147483648u);
		}
		return this.fontFormat;
	}
	internal sg_脠 읎()
	{
		if (this.fillFormat == null)
		{
			this.fillFormat = new sg_脠(this.剼().쩪().ceu(), sg_脠.zu.읎);
		}
		return this.fillFormat;
	}
	internal sg_瀆 정()
	{
		if (this.borderFormat == null)
		{
			this.borderFormat = new sg_瀆(this.剼().쩪().cet(), (sg_瀆.yf)1024);
		}
		return this.borderFormat;
	}
	public bool 芮(sg_绋 A_0)
	{
		// Parts are compared first by the static two-argument checks, then by instance when both
		// sides exist. The number format is compared by reference, so equal codes held in separate
		// objects compare unequal.
		return sg_脠.쐲(this.fillFormat, A_0.fillFormat) && sg_臧.쐲(this.fontFormat, A_0.fontFormat) && sg_瀆.쐲(this.borderFormat, A_0.borderFormat) && (this.borderFormat == null || A_0.borderFormat == null || this.borderFormat.쐲(A_0.borderFormat)) && (this.fillFormat == null || A_0.fillFormat == null || this.fillFormat.쐲(A_0.fillFormat)) && (this.fontFormat == null || A_0.fontFormat == null || this.fontFormat.쐲(A_0.fontFormat)) && (object)this.numberFormat == (object)A_0.numberFormat;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override sg_绋 킢()
	{
		return this;
	}
	internal override void 툰(sg_绋 A_0)
	{
		if (A_0.borderFormat != null)
		{
			this.정().툰(A_0.borderFormat);
		}
		if (A_0.fillFormat != null)
		{
			this.읎().툰(A_0.fillFormat);
		}
		if (A_0.fontFormat != null)
		{
			this.욇().툰(A_0.fontFormat);
		}
		if (A_0.numberFormat != null)
		{
			// When 千() returns different objects on the two sides, the number format is converted
			// through this side's 千().ᭋ(); otherwise the same instance is shared.
			this.numberFormat = (((object)this.千() != (object)A_0.千()) ? this.千().ᭋ().쐲(A_0.numberFormat) : A_0.numberFormat);
		}
		this.埭();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_瀆 죜()
	{
		return this.borderFormat;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_脠 즣()
	{
		return this.fillFormat;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_臧 쩪()
	{
		return this.fontFormat;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_芮 쬱()
	{
		return this.numberFormat;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void 쐲(sg_芮 A_0)
	{
		this.numberFormat = A_0;
	}
	internal class yu : sg_錁<sg_绋, sg_绋.yu>.ef
	{
		internal yu(sg_暲 A_0) : base(A_0, 0)
		{
		}
		internal void 쐲(cl A_0)
		{
			sg_绋.yu.DxfsHandler handler = new sg_绋.yu.DxfsHandler();
			handler.reader = A_0;
			handler.owner = this;
			handler.reader.쐲(new sg_䧯(handler.HandleAttribute));
			handler.reader.엀(new sg_䧯(handler.HandleElement));
		}
		internal void 쐲(cs A_0, List<sg_绋> A_1)
		{
			int count = A_1.Count;
			// An empty list writes nothing at all, not even an empty "dxfs" element.
			if (count != 0)
			{
				A_0.쓹("dxfs");
				A_0.쐲("count", count);
				for (int i = 0; i < count; i++)
				{
					A_1[i].쐲(A_0, (string)null);
				}
				A_0.즣();
			}
		}
		internal override sg_绋 틷()
		{
			return new sg_绋(this);
		}
		private sealed class DxfsHandler
		{
			public cl reader;
			public sg_绋.yu owner;
			public DxfsHandler()
			{
			}
			internal void HandleAttribute()
			{
				string a = this.reader.ᠯ();
				if (a != null && a == "count")
				{
					this.owner.욇(this.reader.aqb());
					return;
				}
				this.reader.Ↄ();
			}
			internal void HandleElement()
			{
				string a = this.reader.apn();
				if (a != null && a == "dxf")
				{
					sg_绋 dxf = this.owner.쿛();
					dxf.쐲(this.reader);
					// The object returned by owner.읎 replaces the parsed one, so the value added
					// to the list is that result.
					dxf = this.owner.읎(dxf);
					this.reader.쩪().bbh.쯸.쐲(dxf);
					return;
				}
				this.reader.apv();
			}
		}
	}
	private sealed class DxfElementHandler
	{
		public cl reader;
		public sg_绋 owner;
		public DxfElementHandler()
		{
		}
		internal void HandleElement()
		{
			string a = this.reader.apn();
			if (a != null)
			{
				// font, numFmt, fill and border fill the owner's parts. alignment, protection and
				// extLst go to reader.app() and are not stored, and any other name, or a null
				// name, goes to reader.apv().
				if (!(a == "font"))
				{
					if (!(a == "numFmt"))
					{
						if (!(a == "fill"))
						{
							if (!(a == "alignment"))
							{
								if (!(a == "border"))
								{
									if (!(a == "protection"))
									{
										if (!(a == "extLst"))
										{
											this.reader.apv();
											return;
										}
										this.reader.app();
										return;
									}
									else
									{
										this.reader.app();
									}
								}
								else
								{
									this.owner.정().쐲(this.reader);
								}
							}
							else
							{
								this.reader.app();
							}
						}
						else
						{
							this.owner.읎().쐲(this.reader, true);
						}
					}
					else
					{
						this.owner.쓹(this.reader);
					}
				}
				else
				{
					this.owner.욇().쐲(this.reader, false);
				}
			}
			else
			{
				this.reader.apv();
			}
		}
	}
	private sealed class NumFmtAttributeHandler
	{
		public cl reader;
		public string formatCode;
		/// <summary>
		/// -1 marks that no numFmtId attribute was seen.
		/// </summary>
		public int formatId;
		public NumFmtAttributeHandler()
		{
		}
		internal void HandleAttribute()
		{
			string a = this.reader.ᠯ();
			if (a != null)
			{
				if (!(a == "formatCode"))
				{
					if (!(a == "numFmtId"))
					{
						this.reader.Ↄ();
						return;
					}
					this.formatId = this.reader.aqb();
					return;
				}
				else
				{
					this.formatCode = this.reader.힡();
				}
			}
			else
			{
				this.reader.Ↄ();
			}
		}
	}
}
