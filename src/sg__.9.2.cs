/*
 * Text-element state built on sg_쪤. The bit set eol holds boolean options, eot is an int checked
 * against -90, 90 and 255, and eou uses int.MinValue to mark it unset. eox holds text runs, and
 * the font, colour and text accessors delegate to the sg_즑 returned by 뿼().빻(). 줍 resets options
 * and runs through 븹(), while InitBounds resets the float and double pairs through 비(), which text
 * and run changes also call. 옋 copies every field from another instance, and 죡 shifts eou only
 * when it is set.
 */
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal abstract class sg_쬒 : sg_쪤
{
	private sg_줘 eol;

	private sg_쫱 eom;

	private sg_쫱 eon;

	private sg_쫦 eoo;

	private sg_쫱 eop;

	private sg_쨶 eoq;

	private HAlign eor;

	private VAlign eos;

	private int eot;

	private int eou;

	private int eov;

	private int eow;

	private sg_즑.xv eox;

	internal sg_씃.sy 뻈;

	[SpecialName]
	internal int 쁪()
	{
		return eou;
	}

	[SpecialName]
	internal void 빚(int A_0)
	{
		eou = A_0;
	}

	[SpecialName]
	internal float 쁟()
	{
		return eon.비();
	}

	[SpecialName]
	internal void 빰(float A_0)
	{
		eon.븹(A_0);
	}

	[SpecialName]
	internal float 쁔()
	{
		return eon.빏();
	}

	[SpecialName]
	internal void 빥(float A_0)
	{
		eon.비(A_0);
	}

	[SpecialName]
	internal float 쁉()
	{
		return eop.비();
	}

	[SpecialName]
	internal void 빚(float A_0)
	{
		eop.븹(A_0);
	}

	[SpecialName]
	internal float 쀾()
	{
		return eop.빏();
	}

	[SpecialName]
	internal void 빏(float A_0)
	{
		eop.비(A_0);
	}

	[SpecialName]
	internal string 쀳()
	{
		return 뿼().뺆();
	}

	[SpecialName]
	internal Color 쀨()
	{
		return 쀇().뺽();
	}

	[SpecialName]
	internal void 븹(Color A_0)
	{
		쀇().븹(A_0);
	}

	[SpecialName]
	internal string 쀝()
	{
		return 쀇().뺑();
	}

	[SpecialName]
	internal void 비(string A_0)
	{
		쀇().빏(A_0);
	}

	[SpecialName]
	internal int 쀒()
	{
		return 뿼().뺑();
	}

	[SpecialName]
	internal sg_즑 쀇()
	{
		return 뿼().빻();
	}

	[SpecialName]
	internal sg_즑.xv 뿼()
	{
		return eox;
	}

	[SpecialName]
	internal double 뿱()
	{
		return 쀇().뺆();
	}

	[SpecialName]
	internal void 빏(double A_0)
	{
		쀇().븹(A_0);
	}

	[SpecialName]
	internal sg_죀 뿦()
	{
		return 쀇().빰();
	}

	[SpecialName]
	internal void 븹(sg_죀 A_0)
	{
		쀇().븹(A_0);
	}

	[SpecialName]
	internal HAlign 뿛()
	{
		return eor;
	}

	[SpecialName]
	internal void 븹(HAlign A_0)
	{
		eor = A_0;
	}

	/// <summary>
	/// True only for a nonzero eot within -90 to 90, so 45 or -90 qualify but 0 and 255 do not.
	/// </summary>
	[SpecialName]
	internal bool 뿐()
	{
		if (eot != 0)
		{
			if (eot >= -90)
			{
				return eot <= 90;
			}
			return false;
		}
		return false;
	}

	[SpecialName]
	internal bool 뿅()
	{
		if (eot != -90)
		{
			return eot == 90;
		}
		return true;
	}

	[SpecialName]
	internal bool 뾺()
	{
		return 뻞() > 0;
	}

	[SpecialName]
	internal bool 뾯()
	{
		return 쀇().뺧();
	}

	[SpecialName]
	internal bool 뾤()
	{
		return eot == 255;
	}

	[SpecialName]
	internal bool 뾙()
	{
		return (eol & sg_줘.뺽) != 0;
	}

	[SpecialName]
	internal void 뺽(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뺽;
		}
		else
		{
			// Each clearing mask is the complement of a single bit: -2049 is ~0x800, and the
			// setters below use -2 up to -4097 for the bits 0x1 up to 0x1000.
			eol &= (sg_줘)(-2049);
		}
	}

	[SpecialName]
	internal bool 뾎()
	{
		return (eol & sg_줘.비) != 0;
	}

	[SpecialName]
	internal void 뺲(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.비;
		}
		else
		{
			eol &= (sg_줘)(-2);
		}
	}

	[SpecialName]
	internal void 뺧(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.빏;
		}
		else
		{
			eol &= (sg_줘)(-3);
		}
	}

	[SpecialName]
	internal bool 뾃()
	{
		return (eol & sg_줘.빚) != 0;
	}

	[SpecialName]
	internal void 뺜(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.빚;
		}
		else
		{
			eol &= (sg_줘)(-5);
		}
	}

	[SpecialName]
	internal bool 뽸()
	{
		return (eol & sg_줘.뺲) != 0;
	}

	[SpecialName]
	internal void 뺑(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뺲;
		}
		else
		{
			eol &= (sg_줘)(-1025);
		}
	}

	[SpecialName]
	internal bool 뽭()
	{
		return (eol & sg_줘.뻈) != 0;
	}

	[SpecialName]
	internal void 뺆(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뻈;
			// Turning 뻈 on also clears bit 0x2000 in eol; turning it off leaves that bit as it
			// was.
			eol = (sg_줘)(int)((uint)eol & 0xFFFFDFFFu);
		}
		else
		{
			eol &= (sg_줘)(-4097);
		}
	}

	[SpecialName]
	internal bool 뽢()
	{
		if (뽭())
		{
			return 뾯();
		}
		return false;
	}

	[SpecialName]
	internal bool 뽗()
	{
		return (eol & sg_줘.빥) != 0;
	}

	[SpecialName]
	internal void 빻(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.빥;
		}
		else
		{
			eol &= (sg_줘)(-9);
		}
	}

	[SpecialName]
	internal bool 뽌()
	{
		return (eol & sg_줘.빰) != 0;
	}

	[SpecialName]
	internal void 빰(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.빰;
		}
		else
		{
			eol &= (sg_줘)(-17);
		}
	}

	[SpecialName]
	internal bool 뽁()
	{
		return (eol & sg_줘.빻) != 0;
	}

	[SpecialName]
	internal void 빥(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.빻;
		}
		else
		{
			eol &= (sg_줘)(-33);
		}
	}

	[SpecialName]
	internal bool 뼶()
	{
		return (eol & sg_줘.뺆) != 0;
	}

	[SpecialName]
	internal void 빚(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뺆;
		}
		else
		{
			eol &= (sg_줘)(-65);
		}
	}

	[SpecialName]
	internal bool 뼫()
	{
		return (eol & sg_줘.뺑) != 0;
	}

	[SpecialName]
	internal void 빏(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뺑;
		}
		else
		{
			eol &= (sg_줘)(-129);
		}
	}

	[SpecialName]
	internal bool 뼠()
	{
		// The 뺜 bit counts only while 뼕 is also set.
		if (!뼕())
		{
			return false;
		}
		return (eol & sg_줘.뺜) != 0;
	}

	[SpecialName]
	internal void 비(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뺜;
		}
		else
		{
			eol &= (sg_줘)(-257);
		}
	}

	[SpecialName]
	internal bool 뼕()
	{
		return (eol & sg_줘.뺧) != 0;
	}

	[SpecialName]
	internal void 븹(bool A_0)
	{
		if (A_0)
		{
			eol |= sg_줘.뺧;
		}
		else
		{
			eol &= (sg_줘)(-513);
		}
	}

	[SpecialName]
	internal int 뼊()
	{
		return eov;
	}

	[SpecialName]
	internal void 빏(int A_0)
	{
		eov = A_0;
	}

	[SpecialName]
	internal sg_쨶 뻿()
	{
		return eoq;
	}

	[SpecialName]
	internal void 븹(sg_쨶 A_0)
	{
		eoq = A_0;
	}

	[SpecialName]
	internal int 뻴()
	{
		return eot;
	}

	[SpecialName]
	internal void 비(int A_0)
	{
		eot = A_0;
	}

	[SpecialName]
	internal int 뻩()
	{
		return -eot;
	}

	[SpecialName]
	internal int 뻞()
	{
		return 뻈.빚();
	}

	[SpecialName]
	internal string 뻓()
	{
		return 뿼().빏();
	}

	[SpecialName]
	internal void 븹(string A_0)
	{
		쀇().비(A_0);
		// Changing the text this way also resets the cached pairs through 비(), as the multi-run
		// split does.
		비();
	}

	[SpecialName]
	internal float 뺽()
	{
		return eom.비();
	}

	[SpecialName]
	internal void 비(float A_0)
	{
		eom.븹(A_0);
	}

	[SpecialName]
	internal float 뺲()
	{
		return eom.빏();
	}

	[SpecialName]
	internal void 븹(float A_0)
	{
		eom.비(A_0);
	}

	[SpecialName]
	internal double 빰()
	{
		return eoo.비();
	}

	[SpecialName]
	internal void 비(double A_0)
	{
		eoo.븹(A_0);
	}

	[SpecialName]
	internal double 빥()
	{
		return eoo.빏();
	}

	[SpecialName]
	internal void 븹(double A_0)
	{
		eoo.비(A_0);
	}

	internal override sg_쥏 UIElementType => sg_쥏.뼕;

	[SpecialName]
	internal bool 빚()
	{
		// int.MinValue, set by 븹(), marks eou as unset.
		return eou != int.MinValue;
	}

	internal bool 븹(float A_0, float A_1, float A_2, float A_3, double A_4, double A_5)
	{
		// False while 뾃 is clear, and true when 뾎 is set or 뿐() holds. Otherwise true only if the
		// box at (A_4, A_5), sized 빥() by 빰(), leaves the area given by A_0, A_1, A_2 and A_3. For
		// example, A_0 = 0, A_2 = 100, A_4 = 90 and 빥() = 20 give 110 > 100, so the result is
		// true.
		if (뾃())
		{
			if (!뾎() && !뿐())
			{
				if (!(A_4 < (double)A_0) && !(A_5 < (double)A_1) && !(A_4 + 빥() > (double)(A_0 + A_2)))
				{
					return A_5 + 빰() > (double)(A_1 + A_3);
				}
				return true;
			}
			return true;
		}
		return false;
	}

	[SpecialName]
	internal VAlign 빏()
	{
		return eos;
	}

	[SpecialName]
	internal void 븹(VAlign A_0)
	{
		eos = A_0;
	}

	internal override void 옋(sg_쬨 A_0)
	{
		base.옋(A_0);
		// A_0 must be a sg_쬒: the as cast yields null for any other type, and the field read on
		// the next line would then throw a NullReferenceException.
		sg_쬒 sg_쬒 = A_0 as sg_쬒;
		eox.비(sg_쬒.eox);
		뻈.비(ref sg_쬒.뻈);
		eol = sg_쬒.eol;
		eom = sg_쬒.eom;
		eon = sg_쬒.eon;
		eoo = sg_쬒.eoo;
		eop = sg_쬒.eop;
		eoq = sg_쬒.eoq;
		eor = sg_쬒.eor;
		eos = sg_쬒.eos;
		eot = sg_쬒.eot;
		eou = sg_쬒.eou;
		eov = sg_쬒.eov;
		eow = sg_쬒.eow;
	}

	internal virtual void 줂(sg_죖 A_0, out int A_1, out int A_2, out int A_3, out int A_4)
	{
		A_1 = base.비();
		A_2 = base.븹();
		A_3 = base.빏();
		A_4 = base.뺽();
	}

	internal int 븹(int A_0)
	{
		return 뻈.븹(A_0);
	}

	internal override void 줍()
	{
		base.줍();
		븹();
	}

	internal override void InitBounds()
	{
		base.InitBounds();
		비();
	}

	internal void 비()
	{
		// 뺆(true) sets 뻈 and clears bit 0x2000 before the pair fields go back to their static
		// default values.
		뺆(true);
		eom = sg_쫱.eok;
		eon = sg_쫱.eok;
		eoo = sg_쫦.eoh;
		eop = sg_쫱.eok;
		eoq = sg_쨶.emg;
	}

	internal void 븹()
	{
		// Resets eol to five fixed options and reuses an existing eox instead of allocating a new
		// one.
		eol = sg_줘.빏 | sg_줘.빚 | sg_줘.뺜 | sg_줘.뺧 | sg_줘.뻈;
		if (eox == null)
		{
			eox = new sg_즑.xv(this);
		}
		eox.비(1);
		뻈.비();
		eor = HAlign.Center;
		eos = VAlign.Center;
		eot = 0;
		eou = int.MinValue;
		eov = 0;
		eow = 0;
	}

	internal override void 죡(int A_0, int A_1)
	{
		base.죡(A_0, A_1);
		// eou is offset only when it is set; adding a nonzero A_0 to the int.MinValue marker would
		// make it an ordinary value, and 빚() would then report it as set.
		if (빚())
		{
			eou += A_0;
		}
	}

	internal void 븹(string A_0, double A_1, sg_죀 A_2, Color A_3)
	{
		쀇().븹(A_0, A_1, A_2, A_3);
	}

	internal void 비(IFont A_0)
	{
		쀇().비(A_0);
	}

	internal void 븹(IFont A_0)
	{
		쀇().븹(A_0);
	}

	internal void 븹(sg_쓸 A_0)
	{
		쀇().븹(A_0);
	}

	internal void 븹(SpreadsheetGear.Shapes.ITextFrame A_0)
	{
		sg_잗 A_;
		sg_잗.ug[] A_2;
		sg_쥚.븹(A_0, out A_, out A_2);
		븹(ref A_, A_2, false);
	}

	internal void 븹(ref sg_잗 A_0, sg_잗.ug[] A_1, sg_쓸 A_2)
	{
		sg_쥚.븹(ref A_1, A_2);
		븹(ref A_0, A_1, false);
	}

	internal void 븹(ref sg_잗 A_0, sg_잗.ug[] A_1, bool A_2)
	{
		int num = A_1.Length;
		int num2 = A_0.뻿();
		// Trailing runs whose start 븹() is at or past the text length 뻿() are dropped, but the
		// first run is always kept. A_1 therefore needs at least one entry, since A_1[0] is read
		// when num ends at 1 or less.
		while (num > 1 && A_1[num - 1].븹() >= num2)
		{
			num--;
		}
		if (num <= 1)
		{
			븹(A_1[0].비());
			string text = A_0.ToString();
			if (A_2)
			{
				text = sg_욻.븹(text);
			}
			븹(text);
			return;
		}
		뿼().비(num);
		// The first run begins at offset 0 whatever its own start; each run ends where the next
		// begins, and the last ends at the text length. With length 10 and starts 0, 4 and 10, the
		// start 10 is trimmed, leaving runs 0 to 4 (length 4) and 4 to 10 (length 6).
		int num3 = 0;
		for (int i = 0; i < num; i++)
		{
			int num4 = i + 1;
			int num5 = ((num4 < num) ? A_1[num4].븹() : num2);
			int num6 = num5 - num3;
			sg_즑 sg_즑 = 뿼()[i];
			sg_즑.븹(A_1[i].비());
			string text2 = A_0.븹(num3, num6);
			if (A_2)
			{
				text2 = sg_욻.븹(text2);
			}
			sg_즑.비(text2);
			num3 = num5;
		}
		비();
	}
}
