/*
 * Keeps a sheet's protection flags, its window-info list and its formatting and flag run
 * structures, and walks its cells. The run structures are bti and btk per column, buc and buf per
 * row, and bth and bvk per column for cell-level data. The constructor builds these runs to span
 * up to column 16383 and row 1048575. Clearing and formatting methods write into the runs and
 * forward to the btl, btm, btt and buz helpers. 뾃, 뽸 and 뽭 read the same runs to find the next
 * usable cell. Teardown through 뿅 ends in 뿦, which resets every field.
 */
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using System;

internal partial class sg_썀 : sg_쏚, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, sg_옷, ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	/// <summary>
	/// Each true argument ORs its own bit into flags, starting from 븹, through the static helper
	/// below. The fixed mask and the final flags are then passed to 샮().븹 with both trailing
	/// arguments true, where Unprotect passes false for the first of them.
	/// </summary>
	public void Protect(string password, bool protectDrawingObjects, bool protectContents, bool protectScenarios, bool userInterfaceOnly, bool allowFormattingCells, bool allowFormattingColumns, bool allowFormattingRows, bool allowInsertingColumns, bool allowInsertingRows, bool allowInsertingHyperlinks, bool allowDeletingColumns, bool allowDeletingRows, bool allowSorting, bool allowFiltering, bool allowUsingPivotTables)
	{
		sg_윿 mask = ((sg_윿)4026533887u);
		sg_윿 flags = sg_윿.븹;
		븹(sg_윿.뻴, protectDrawingObjects, ref flags);
		븹(sg_윿.뻩, protectContents, ref flags);
		븹(sg_윿.뻿, protectScenarios, ref flags);
		븹(sg_윿.뻞, userInterfaceOnly, ref flags);
		븹(sg_윿.비, allowFormattingCells, ref flags);
		븹(sg_윿.빏, allowFormattingColumns, ref flags);
		븹(sg_윿.빚, allowFormattingRows, ref flags);
		븹(sg_윿.빥, allowInsertingColumns, ref flags);
		븹(sg_윿.빰, allowInsertingRows, ref flags);
		븹(sg_윿.빻, allowInsertingHyperlinks, ref flags);
		븹(sg_윿.뺆, allowDeletingColumns, ref flags);
		븹(sg_윿.뺑, allowDeletingRows, ref flags);
		븹(sg_윿.뺜, allowSorting, ref flags);
		븹(sg_윿.뺧, allowFiltering, ref flags);
		븹(sg_윿.뺲, allowUsingPivotTables, ref flags);
		샮().븹(password, mask, flags, true, true);
	}

	/// <summary>
	/// A false A_1 leaves A_2 unchanged, so the result holds only the bits whose arguments were
	/// true.
	/// </summary>
	private static void 븹(sg_윿 A_0, bool A_1, ref sg_윿 A_2)
	{
		if (A_1)
		{
			A_2 |= A_0;
		}
	}

	/// <summary>
	/// 샣 runs first so that the 셲 and 셧 values are copied while 솈() still holds, before the call
	/// below passes mask 뼊 with empty flags.
	/// </summary>
	public void Unprotect(string password)
	{
		샣();
		샮().븹(password, sg_윿.뼊, sg_윿.븹, false, true);
	}

	/// <summary>
	/// Copies nothing when 솈() is false.
	/// </summary>
	internal void 샣()
	{
		if (솈())
		{
			샮().dzb = 셲();
			샮().dzc = 셧();
		}
	}

	/// <summary>
	/// Moves bsz out to the caller and nulls the field, then sets the three flags to false; the
	/// overload below puts all four values back.
	/// </summary>
	internal void 븹(ref sg_쟯 A_0)
	{
		A_0 = bsz;
		bsz = null;
		뺑(false);
		뺆(false);
		빻(false);
	}

	/// <summary>
	/// Reverses the overload above by restoring the three flags and the bsz value.
	/// </summary>
	internal void 븹(bool A_0, bool A_1, bool A_2, sg_쟯 A_3)
	{
		뺑(A_0);
		뺆(A_1);
		빻(A_2);
		bsz = A_3;
	}

	private sg_썀(sg_졇 A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// Column runs bti and btj cover 0 to 16383 with defaults 0 and 2340, and row runs buc and bud
	/// cover 0 to 1048575 with defaults 0 and 255. bup is cleared and receives one new entry, which
	/// becomes buy. 쀳 then pads bup up to the workbook's WindowInfos count, so the index that 뻿
	/// reads from A_0.bqo must be within that count.
	/// </summary>
	internal sg_썀(sg_쌵 A_0, int A_1)
		: base(A_0, (sg_윴)A_0)
	{
		btr = A_1;
		bth = bvd;
		bti = default(sg_삀);
		bti.븹(0, 16383, (sg_삀.be[])null);
		btj = default(sg_삀);
		btj.븹(2340, 16383, (sg_삀.be[])null);
		btk = default(sg_삋);
		btk.븹(A_0.뾤(), A_0.비(), 16383);
		btl = new sg_썀.ho(this);
		btm = new sg_썀.jd(this);
		btn = true;
		bub = new sg_솩<sg_잗>();
		bub.븹(sg_잗.dzn);
		btq = new sg_썀.jk(this, false);
		btx = new sg_썀.jj(this);
		buc = default(sg_삀);
		buc.븹(0, 1048575, (sg_삀.be[])null);
		buc.bad = true;
		bud = default(sg_삀);
		bud.븹(255, 1048575, (sg_삀.be[])null);
		buf = default(sg_삋);
		buf.븹(A_0.뾤(), (sg_졝)null, 1048575);
		bva = sg_잗.dzn;
		bux = new sg_썀.jk(this, true);
		sg_졇.븹(typeof(sg_썀), (sg_풲)0);
		bsy = new sg_읊(this);
		btt = new sg_썀.hg(this);
		bup.빻();
		bup.빰(buy = new sg_썀.li(this));
		쀳();
		뻿(A_0.bqo.Index);
		bvb = sg_쑴.dig;
		((sg_윴)this).븹(sg_윓.dyl, 0);
		buz = new sg_얇.ti(this);
		but = true;
		sg_졇.뽸();
	}

	internal sg_졝 샘()
	{
		return btk.뻓();
	}

	/// <summary>
	/// bug is reset only when it exists; btl and btm are always reset.
	/// </summary>
	internal void 샍()
	{
		btl.뺑();
		btm.븹();
		if (쁔() != null)
		{
			쁔().뺧();
		}
	}

	/// <summary>
	/// This overload and those down to 176 only forward to btl with the same arguments; results
	/// return through the ref or out parameters.
	/// </summary>
	internal void 븹(int A_0, int A_1, ref sg_쓸.sr A_2, ref UnderlineStyle A_3, ref SpreadsheetGear.Color A_4, ref bool A_5, ref bool A_6)
	{
		btl.븹(A_0, A_1, ref A_2, ref A_3, ref A_4, ref A_5, ref A_6);
	}

	internal void 븹(int A_0, int A_1, ref sg_씃 A_2, ref bool A_3)
	{
		btl.븹(A_0, A_1, ref A_2, ref A_3);
	}

	internal void 븹(int A_0, int A_1, ref SpreadsheetGear.Pattern A_2, ref SpreadsheetGear.Color A_3, ref SpreadsheetGear.Color A_4, ref sg_쓭.sb A_5, ref bool A_6)
	{
		btl.븹(A_0, A_1, ref A_2, ref A_3, ref A_4, ref A_5, ref A_6);
	}

	internal void 븹(int A_0, int A_1, ref sg_좔 A_2, ref sg_좟 A_3, ref bool A_4, ref bool A_5)
	{
		btl.븹(A_0, A_1, ref A_2, ref A_3, ref A_4, ref A_5);
	}

	/// <summary>
	/// Unpacks the sg_읠 bounds in the order 뺽, 뼕, 뺲, 뼊 for the four-int overload.
	/// </summary>
	internal void 븹(ref sg_읠 A_0, sg_썀.ho.jb A_1)
	{
		븹(A_0.뺽(), A_0.뼕(), A_0.뺲(), A_0.뼊(), A_1);
	}

	internal void 븹(int A_0, int A_1, int A_2, int A_3, sg_썀.ho.jb A_4)
	{
		btl.븹(A_0, A_1, A_2, A_3, A_4);
	}

	internal void 븹(int A_0, int A_1, int A_2, int A_3, sg_썀.ho.jb A_4, out sg_썀.ho.hs A_5)
	{
		btl.븹(A_0, A_1, A_2, A_3, A_4, out A_5);
	}

	internal void 샂()
	{
		btl.빥();
	}

	internal bool 븹(sg_썀.ho.jb A_0)
	{
		return btl.븹(A_0);
	}

	internal void 븹(ref sg_썀.ho.hs A_0)
	{
		btl.븹(ref A_0);
	}

	/// <summary>
	/// Uses the current window entry buy for both the flag and the zoom.
	/// </summary>
	internal sg_즽 삷()
	{
		return 븹(buy.뼕(), buy.Zoom);
	}

	/// <summary>
	/// bto is recomputed from its previous value on every call and then pushed into the btj
	/// default.
	/// </summary>
	internal sg_즽 븹(bool A_0, int A_1)
	{
		bto = bvg.븹(bto, bvi, A_0, A_1);
		븹(bto);
		return bto;
	}

	/// <summary>
	/// While btp is set, btj keeps its existing default.
	/// </summary>
	internal void 븹(sg_즽 A_0)
	{
		if (!btp)
		{
			btj.뻩(A_0.뺧());
		}
	}

	/// <summary>
	/// buc holds ints, and the ushort cast keeps only the low 16 bits, so a stored 0x10008 reads
	/// back as 8.
	/// </summary>
	internal sg_썀.lr 뼠(int A_0)
	{
		return (sg_썀.lr)(ushort)(int)buc[A_0];
	}

	internal void 븹(int A_0, sg_썀.lr A_1)
	{
		buc[A_0] = (int)A_1;
	}

	internal sg_썀.lq 사()
	{
		return (sg_썀.lq)(ushort)bti.뻓();
	}

	internal sg_썀.lq 뼕(int A_0)
	{
		return (sg_썀.lq)(ushort)bti[A_0];
	}

	internal void 삡()
	{
		bvg.샘();
	}

	internal bool 삖()
	{
		return 뻞();
	}

	internal sg_웜 삋()
	{
		return bvg.뼕();
	}

	/// <summary>
	/// A cached value of 0 counts as not computed yet, so a 0 result from bvi.뿱() is fetched again
	/// on each call.
	/// </summary>
	internal long 삀()
	{
		if (btu != 0)
		{
			return btu;
		}
		return btu = bvi.뿱();
	}

	/// <summary>
	/// Created lazily on first request and then reused.
	/// </summary>
	private sg_썀.jo 쁵()
	{
		if (bty != null)
		{
			return bty;
		}
		return bty = new sg_썀.jo(this);
	}

	internal bool 쁪()
	{
		return btz;
	}

	/// <summary>
	/// 뻴() runs after every assignment, even when the value does not change.
	/// </summary>
	internal void 빰(bool A_0)
	{
		btz = A_0;
		뻴();
	}

	internal sg_잗 쁟()
	{
		return btv;
	}

	internal sg_팦.eu.ev 쁔()
	{
		return bug;
	}

	internal sg_팦.eu.ev 쁉()
	{
		return buh;
	}

	/// <summary>
	/// buk is set to this before the switch, so a worksheet for which 삖() is false returns itself.
	/// Charts get sg_쑓, modules get sg_웲, and other sheets get sg_쒕 when 삖() is true. The result is
	/// cached until 뿦 clears buk.
	/// </summary>
	internal ISheet 쀾()
	{
		if (buk != null)
		{
			return buk;
		}
		buk = this;
		switch (this.Type)
		{
		case SheetType.Chart:
			buk = new sg_쑓(this, 뻩());
			break;
		case SheetType.VisualBasicModule:
			buk = new sg_웲(this);
			break;
		default:
			if (삖())
			{
				buk = new sg_쒕(this);
			}
			break;
		}
		return buk;
	}

	internal void 비(sg_읠 A_0)
	{
		btt.븹(A_0);
	}

	/// <summary>
	/// False when the entry's Index is past the end of bup or another object now occupies that
	/// slot.
	/// </summary>
	private bool 븹(sg_썀.li A_0)
	{
		return A_0.Index < bup.뺜() && (object)A_0 == (object)bup[A_0.Index];
	}

	/// <summary>
	/// Only appends entries; it never removes them when bup is already longer than WindowInfos.
	/// </summary>
	private void 쀳()
	{
		int count = bvi.WindowInfos.Count;
		while (count > bup.뺜())
		{
			쀨();
		}
	}

	/// <summary>
	/// After removal, every following entry is renumbered to its new position, so A_1 is read as an
	/// index after the removal.
	/// </summary>
	internal void 뾺(int A_0, int A_1)
	{
		bup.비(A_0);
		for (int i = A_0; i < bup.뺜(); i++)
		{
			bup[i].빰(i);
		}
		buy = bup[A_1];
	}

	internal sg_썀.li 뼊(int A_0)
	{
		return bup[A_0];
	}

	internal void 뻿(int A_0)
	{
		buy = bup[A_0];
	}

	/// <summary>
	/// The new entry's Index is the count before it is added; with 2 entries it gets 2.
	/// </summary>
	internal sg_썀.li 쀨()
	{
		int num = bup.뺜();
		sg_썀.li li = new sg_썀.li(this);
		li.빰(num);
		bup.빰(li);
		return li;
	}

	internal bool 빚(ref sg_읠 A_0)
	{
		return btt.븹(A_0.뺽(), A_0.뼕(), ref A_0);
	}

	internal void 비(ref sg_잗 A_0)
	{
		A_0.빰(ref btv);
	}

	/// <summary>
	/// Rechecks every row when bue is set or bug.빰() reports true.
	/// </summary>
	internal void 쀝()
	{
		if (bue || (bug != null && bug.빰()))
		{
			뾯(0, 1048575);
		}
	}

	/// <summary>
	/// Walks the buc runs from A_0 and skips runs whose flags intersect 0x128. For runs 0–9 and
	/// 10–20 with A_0=5 and A_1=12, it calls 빥(5,9,9) and then 빥(10,12,20). The do-while handles at
	/// least one run even when A_0 &gt; A_1.
	/// </summary>
	internal void 뾯(int A_0, int A_1)
	{
		if (buj)
		{
			return;
		}
		do
		{
			buc.븹(A_0, out var start, out var end, out var flags);
			if ((flags & 0x128) == 0)
			{
				빥(A_0, Math.Min(A_1, end), end);
			}
			A_0 = end + 1;
		}
		while (A_0 <= A_1);
	}

	/// <summary>
	/// btt decides whether the rectangle conflicts with merged cells.
	/// </summary>
	internal void 뻈(int A_0, int A_1, int A_2, int A_3)
	{
		if (btt.비(A_0, A_1, A_2, A_3))
		{
			throw new InvalidOperationException("Unable to perform operation on merged cells.");
		}
	}

	/// <summary>
	/// True only when the default column style and every entry listed by btk resolve to A_0.
	/// </summary>
	internal bool 븹(sg_졝 A_0)
	{
		if (btk.뻓() != A_0)
		{
			return false;
		}
		for (int i = 0; i < btk.뻞(); i++)
		{
			if (btk.뺆()[btk.빥(i)].븹() != A_0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Scans columns A_1..A_3 and, within each, rows from A_0. 븹(ref num, i) advances the row and
	/// may skip more than one; the method returns true on the first style whose 뾎() is true.
	/// </summary>
	internal bool 뺽(int A_0, int A_1, int A_2, int A_3)
	{
		for (int i = A_1; i <= A_3; i++)
		{
			int num = A_0;
			do
			{
				if (뺽(num, i).뾎())
				{
					return true;
				}
				븹(ref num, i);
			}
			while (num <= A_2);
		}
		return false;
	}

	/// <summary>
	/// A_5..A_8 are first row, first column, last row and last column. When A_3 and 솈() hold and
	/// the 븹 check fails, any matching cell throws. That check receives whether the range spans all
	/// columns and whether it spans all rows.
	/// </summary>
	internal hd 븹(bool A_0, bool A_1, bool A_2, bool A_3, sg_윿 A_4, int A_5, int A_6, int A_7, int A_8)
	{
		sg_썀.lx range = new sg_썀.lx();
		range.cpd = A_5;
		range.비 = A_6;
		range.빏 = A_7;
		range.빚 = A_8;
		if (A_3 && 솈() && !븹(A_4, range.빚 == 16383 && range.비 == 0, range.빏 == 1048575 && range.cpd == 0) && 뺽(range.cpd, range.비, range.빏, range.빚))
		{
			throw new InvalidOperationException(삋().뼊);
		}
		// The btt result is returned only when A_2 is set; otherwise the result is 0.
		hd result = (hd)(A_2 ? (int)btt.빚(range.cpd, range.비, range.빏, range.빚) : 0);
		if ((A_0 | A_1) && (bua || btd))
		{
			int num = Math.Min(range.빚, bvk.Length - 1);
			int i = range.비;
			if (i <= num)
			{
				// With A_1, each column gets btb over all rows. Otherwise, for rows 5..9 and
				// columns 2..6, columns 2 and 6 get rows 5..9 and columns 3..5 get only rows 5 and
				// 9. Column 0 is treated as interior, and a last column of 16383 is too.
				if (A_1)
				{
					for (; i <= num; i++)
					{
						븹(bvk[i], range.cpd, range.빏);
					}
				}
				else
				{
					sg_젛 handler = new sg_젛(range.븹);
					if (i != 0)
					{
						븹(bvk[i], range.cpd, range.빏, handler);
						i++;
					}
					if (i <= num && num == range.빚 && num < 16383)
					{
						븹(bvk[num], range.cpd, range.빏, handler);
						num--;
					}
					for (int j = i; j <= num; j++)
					{
						sg_쏏 obj = bvk[j];
						븹(obj, range.cpd, range.cpd, handler);
						if (range.빏 > range.cpd)
						{
							븹(obj, range.빏, range.빏, handler);
						}
					}
				}
			}
		}
		return result;
	}

	private static void 븹(sg_졇 A_0, ref hb A_1)
	{
		if (A_1.뺆(A_0))
		{
			throw new InvalidOperationException("Operation is invalid for array formulas or data tables.");
		}
	}

	private static void 븹(sg_쏏 A_0, int A_1, int A_2)
	{
		A_0.븹(A_1, A_2, btb);
	}

	private static void 븹(sg_쏏 A_0, int A_1, int A_2, sg_젛 A_3)
	{
		A_0.븹(A_1, A_2, A_3);
	}

	/// <summary>
	/// A_1 names the operation in the exception message.
	/// </summary>
	internal void 븹(ISheet A_0, string A_1)
	{
		if (A_0.Workbook != bvi)
		{
			throw new InvalidOperationException(A_1 + " cannot be performed on multiple workbooks.");
		}
	}

	/// <summary>
	/// Ignores columns beyond bvk and acts only when the column's 뻞(A_0) is true.
	/// </summary>
	internal void 뾤(int A_0, int A_1)
	{
		if (A_1 < bvk.Length)
		{
			sg_쏏 obj = bvk[A_1];
			if (obj.뻞(A_0))
			{
				obj.븹(A_0, 1, true);
				븹(A_1, false);
			}
		}
	}

	/// <summary>
	/// Clears the whole grid, calling buz first, and resets every formatting flag. It then resets
	/// btl and btm, disposes bvc entries and releases bug.
	/// </summary>
	internal void 쀒()
	{
		빚(0, 0, 1048575, 16383, true);
		븹(0, 0, 1048575, 16383, true, true, true, true, true);
		btl.빻();
		btm.븹(this);
		if (bsv != null)
		{
			뺜(false);
		}
		뿐();
		if (bug != null)
		{
			bug.빚(false);
			bug = null;
		}
	}

	internal void 쀇()
	{
		if (bug != null)
		{
			뼕();
			bug.뺽();
		}
	}

	internal void 뿼()
	{
		if (bug != null)
		{
			bug = null;
		}
	}

	internal void 뿱()
	{
		if (buh != null)
		{
			buh = null;
		}
	}

	/// <summary>
	/// Puts every field back to its empty state, with btr set to -1, before base.빰(); 뿅 relies on
	/// this as its last step.
	/// </summary>
	internal void 뿦()
	{
		btr = -1;
		bto = null;
		bth = null;
		bti = default(sg_삀);
		btj = default(sg_삀);
		btk = default(sg_삋);
		btl = new sg_썀.ho(this);
		btm = new sg_썀.jd(this);
		btq = null;
		btu = 0L;
		btv = sg_잗.dzn;
		btx = null;
		buc = default(sg_삀);
		bud = default(sg_삀);
		buf = default(sg_삋);
		bva = sg_잗.dzn;
		bux = null;
		buy = null;
		btt = null;
		bup = default(sg_싾<sg_썀.li>);
		btg = null;
		btw = null;
		bug = null;
		buh = null;
		buk = null;
		bty = null;
		buo = null;
		base.빰();
	}

	/// <summary>
	/// Does nothing once btc is set. Without a listener, the 빻 row flag is masked off directly.
	/// With a listener, it is masked off and reported only when the cell style's 뺆() or 뺑() is
	/// true.
	/// </summary>
	internal void 뾙(int A_0, int A_1)
	{
		if (!btc)
		{
			sg_썀.lr lr = (sg_썀.lr)(ushort)(int)buc[A_0];
			if ((lr & sg_썀.lr.빻) != 0)
			{
				sg_뿱 listener = bvg.뾯();
				if (listener == null)
				{
					buc[A_0] = (ushort)lr & 65279;
				}
				else
				{
					sg_졝 style = 뺽(A_0, A_1);
					if (style.뺆() || style.뺑())
					{
						buc[A_0] = (ushort)lr & 65279;
						listener.OnRowAutoHeightCleared(this, A_0, A_0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each flagged run is clipped to A_1, and only rows from A_0 on are rewritten. num and num2
	/// track the span changed, so the listener gets a single call covering it. If nothing changed,
	/// num stays above num2 and no call is made.
	/// </summary>
	internal void 뾎(int A_0, int A_1)
	{
		int num = 1048576;
		int num2 = -1;
		do
		{
			buc.븹(A_0, out var start, out var end, out int flags);
			sg_썀.lr lr = (sg_썀.lr)(ushort)flags;
			if ((lr & sg_썀.lr.빻) != 0)
			{
				if (end > A_1)
				{
					end = A_1;
				}
				buc.븹(A_0, end, (ushort)lr & 65279);
				if (num > A_0)
				{
					num = A_0;
				}
				if (num2 < end)
				{
					num2 = end;
				}
			}
			A_0 = end + 1;
		}
		while (A_0 <= A_1);
		if (num <= num2)
		{
			sg_뿱 listener = bvg.뾯();
			if (listener != null)
			{
				listener.OnRowAutoHeightCleared(this, num, num2);
			}
		}
	}

	/// <summary>
	/// Columns are clipped to bvk, and each gets a row count of A_2-A_0+1; rows 3..7 give 5.
	/// </summary>
	internal void 빚(int A_0, int A_1, int A_2, int A_3, bool A_4)
	{
		if (A_4)
		{
			buz.븹(A_0, A_1, A_2, A_3);
		}
		비(A_1, A_3, false);
		sg_쏏[] array = bvk;
		if (A_3 >= array.Length)
		{
			A_3 = array.Length - 1;
		}
		for (int i = A_1; i <= A_3; i++)
		{
			array[i].븹(A_0, A_2 - A_0 + 1, true);
		}
	}

	internal void 뺲(int A_0, int A_1, int A_2, int A_3)
	{
		sg_팦.eu.ev obj = bug;
		obj?.비(A_0, A_1, A_2, A_3);
	}

	internal void 뺧(int A_0, int A_1, int A_2, int A_3)
	{
		btl.븹(A_0, A_1, A_2, A_3);
	}

	internal void 뿛()
	{
		btx.빏();
		btl.뺆();
		뼕();
	}

	internal void 븹(sg_썀.js A_0)
	{
		btl.빏(A_0);
	}

	internal void 뺜(int A_0, int A_1, int A_2, int A_3)
	{
		btm.븹(A_0, A_1, A_2, A_3);
	}

	/// <summary>
	/// style is null when A_7 is set, else the workbook value bvi.비(). flag records column defaults
	/// that may now differ from style, and flag2 does the same for row defaults. A full-width
	/// column change resets btk outright.
	/// </summary>
	internal void 븹(int A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5, bool A_6, bool A_7, bool A_8)
	{
		if (A_8)
		{
			뺑(A_0, A_1, A_2, A_3);
		}
		뾎(A_0, A_2);
		bool flag = false;
		sg_졝 style = (A_7 ? null : bvi.비());
		if (A_5)
		{
			if (A_1 == 0 && A_3 == 16383)
			{
				btk.뺲();
				btk.빻(style);
			}
			else if (btk.뻓() == style)
			{
				btk.뺑(A_1, A_3);
			}
			else
			{
				flag = true;
				btk.븹(A_1, A_3, style);
			}
		}
		else
		{
			flag = !btk.빏(A_1, A_3) || (btk.뻓() != null && btk.뻓() != bvi.비());
		}
		bool flag2 = false;
		if (A_4)
		{
			if (!flag)
			{
				buf.뺑(A_0, A_2);
			}
			else
			{
				flag2 = true;
				buf.븹(A_0, A_2, style);
			}
		}
		else
		{
			flag2 = !buf.빏(A_0, A_2);
		}
		// With A_6 off or no default mismatch, only the per-column cell runs are cleared.
		if (!A_6 || !(flag2 || flag))
		{
			if (A_3 >= bth.Length)
			{
				A_3 = bth.Length - 1;
			}
			for (int i = A_1; i <= A_3; i++)
			{
				bth[i].뺑(A_0, A_2);
			}
			return;
		}
		for (int j = A_1; j <= A_3; j++)
		{
			if (j < bth.Length)
			{
				bth[j].뺑(A_0, A_2);
			}
			// Walks the buf row runs with each step capped one past A_2. Where a cell's resolved
			// style differs from style, the run span is written into bth explicitly, calling 비(j)
			// first.
			if (flag2)
			{
				int num = A_0;
				do
				{
					sg_졝 cellStyle = 뺽(num, j);
					int num2 = Math.Min(buf.뺑(num), A_2 + 1);
					if (cellStyle != style)
					{
						비(j);
						bth[j].븹(num, num2 - 1, style);
					}
					num = num2;
				}
				while (num <= A_2);
			}
			else if (!A_4 && btk[j] != style)
			{
				비(j);
				bth[j].븹(A_0, A_2, style);
			}
		}
	}

	internal void 뺑(int A_0, int A_1, int A_2, int A_3)
	{
		btt.븹(A_0, A_1, A_2, A_3);
	}

	internal void 뺆(int A_0, int A_1, int A_2, int A_3)
	{
		buz.븹(A_0, A_1, A_2, A_3);
	}

	/// <summary>
	/// Each Dispose must remove its entry from bvc, because the loop stops only when Count reaches
	/// zero.
	/// </summary>
	internal void 뿐()
	{
		if (bvc == null)
		{
			return;
		}
		while (bvc.Count != 0)
		{
			bvc.First.Value.Dispose();
		}
	}

	/// <summary>
	/// btc is set first so that 뾙 does nothing during teardown. bvk is then swapped for the shared
	/// 뺜 array before the helpers are reset and 뿦 runs.
	/// </summary>
	internal void 뿅()
	{
		btc = true;
		sg_쏏[] array = bvk;
		foreach (sg_쏏 obj in array)
		{
			obj.빏();
		}
		bvk = sg_쏚.뺜;
		뿐();
		if (bug != null)
		{
			bug.빚(false);
			bug = null;
		}
		if (buh != null)
		{
			buh.빚(false);
			buh = null;
		}
		btl.빻();
		btm.븹(this);
		뿦();
	}

	internal int 비(sg_잗 A_0)
	{
		return bvg.뼕().빏(ref btv, ref A_0);
	}

	internal void 뾺()
	{
		btd = true;
	}

	private void 뾯()
	{
		sg_졇 obj = bvg;
		if (bte || (obj.eew.뾺() && obj.빻()))
		{
			비(0, 16383, false);
		}
	}

	private void 뾤()
	{
		if (btf)
		{
			비(0, 16383, false);
		}
	}

	/// <summary>
	/// Picks the cell source by comparing A_1, the sheet itself and 섥() against A_0. When that
	/// source's 뼕() exceeds the count already held, doo is replaced, dol is reset to 0 and true is
	/// returned.
	/// </summary>
	internal bool 븹(ref sg_쓌.rs A_0, sg_쏏 A_1)
	{
		sg_윓 cells;
		if (A_0.dnl.뽗() == A_1)
		{
			cells = ((sg_윩)A_0.셜()).비(A_0.dpc, A_0.쇊());
		}
		else if (this == A_0.셜())
		{
			cells = bqz;
		}
		else if (섥() == A_0.셧())
		{
			cells = 섥().bqz;
		}
		else
		{
			cells = A_0.dpi.bqz;
		}
		if (A_0.doo == null)
		{
			if (cells.뼕() > A_0.솞().뼕())
			{
				A_0.doo = cells.븹(A_0.솞(), A_0.dnl.뽗());
				A_0.dol = 0;
				return true;
			}
		}
		else if (cells.뼕() > A_0.doo.뼕())
		{
			A_0.doo = cells.븹(A_0.doo, (sg_쏏)null);
			A_0.dol = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks sheet-level data first, then the column A_0.쇊(). A_2 equal to 쎂.빏 returns true before
	/// the columns dny..doa, clipped to bvk, are scanned.
	/// </summary>
	internal bool 븹(ref sg_쓌.rs A_0, sg_썋.od A_1, sg_썋.쎂 A_2)
	{
		int num = A_0.doa;
		if (A_0.셜() == this && A_0.쇊() >= A_0.dny && A_0.쇊() <= num)
		{
			if (num > A_0.dny && 븹(ref A_0, null))
			{
				return true;
			}
			if (븹(ref A_0, bvk[A_0.쇊()]))
			{
				return true;
			}
		}
		else if (븹(ref A_0, null))
		{
			return true;
		}
		if (A_2 == sg_썋.쎂.빏)
		{
			return true;
		}
		if (num >= bvk.Length)
		{
			num = bvk.Length - 1;
		}
		for (int i = A_0.dny; i <= num; i++)
		{
			if (bvk[i].븹(ref A_0, A_1, A_2))
			{
				return true;
			}
		}
		return false;
	}

	internal void 비(bool A_0, int A_1, int A_2, int A_3, int A_4)
	{
		if (븹(A_0, A_1, A_2, A_3, A_4))
		{
			섚().eew.빚(false);
		}
	}

	/// <summary>
	/// Columns are clipped to bvk, and the scan stops at the first column reporting true.
	/// </summary>
	internal bool 븹(bool A_0, int A_1, int A_2, int A_3, int A_4)
	{
		if (A_4 > bvk.Length - 1)
		{
			A_4 = bvk.Length - 1;
		}
		for (int i = A_2; i <= A_4; i++)
		{
			if (bvk[i].븹(A_0, A_1, A_3, false))
			{
				return true;
			}
		}
		return false;
	}

	internal void 뾙()
	{
		bvi.비(this);
	}

	internal void 뾎()
	{
		bvi.빏(this);
	}

	/// <summary>
	/// Nothing happens without bug. For charts, the call reaches the chart only when bug.뻩() is not
	/// null.
	/// </summary>
	internal void 빥(bool A_0)
	{
		if (bug == null)
		{
			return;
		}
		if (A_0)
		{
			뼕();
		}
		sg_팦.eu.ajr chart;
		SheetType sheetType = 빰();
		if (sheetType != SheetType.Worksheet)
		{
			if (sheetType == SheetType.Chart && (chart = bug.뻩()) != null)
			{
				chart.뻩().샣().뺆(A_0);
			}
		}
		else
		{
			bug.빏(A_0);
		}
	}

	/// <summary>
	/// Acts only while bui is nonzero and resets it to 0 afterwards.
	/// </summary>
	internal void 빚(bool A_0)
	{
		if (bui != 0)
		{
			if (뺽())
			{
				빏(A_0);
			}
			if (뺑())
			{
				뽭();
			}
			bui = 0;
		}
	}

	internal bool 뾃()
	{
		return bvi != null;
	}

	internal void 빥(sg_팦.eu A_0)
	{
		if (btm.빏() == A_0)
		{
			빏(false);
		}
	}

	internal sg_팦.eu 뽸()
	{
		return btm.빏();
	}

	private void 빏(bool A_0)
	{
		btm.븹(A_0);
		뺜();
	}

	private void 뽭()
	{
		if (bsv != null)
		{
			bsv.빏();
		}
		빻();
	}

	/// <summary>
	/// Steps right along the row, wraps to nextRow past column 16383, and wraps from the last row
	/// to row 0. It returns the start cell once it passes it again. When 솈() holds, cells whose
	/// bth, buf or btk style reports 뾎() are skipped.
	/// </summary>
	internal sg_읕 뾃(int A_0, int A_1)
	{
		int row = A_0;
		int column = A_1;
		bool checkLocked = 솈();
		int start;
		int end;
		sg_졝 style;
		int nextRow = row + 1;
		sg_졝 rowStyle = null;
		int lastColumn = -1;
		if (checkLocked)
		{
			lastColumn = bth.Length - 1;
			rowStyle = buf[row];
		}
		bool wrapped = false;
		while (true)
		{
			int flags;
			int nextColumn = column + 1;
			if (nextColumn > 16383)
			{
				nextColumn = 0;
				if (wrapped && row <= A_0 && nextRow > A_0)
				{
					return new sg_읕(A_0, A_1);
				}
				// nextRow is the smallest run end+1 seen in the previous row; a row inside a
				// flag-8 run ending at 40 makes it 41.
				row = nextRow;
				nextRow = 1048576;
				if (row <= 1048575)
				{
					while (lastColumn >= 0 && bth[lastColumn].뻈() < row)
					{
						lastColumn--;
					}
				}
				else
				{
					row = 0;
					wrapped = true;
					if (checkLocked)
					{
						lastColumn = bth.Length - 1;
					}
				}
				if (checkLocked)
				{
					buf.븹(row, out start, out end, out rowStyle);
					if (end + 1 < nextRow)
					{
						nextRow = end + 1;
					}
				}
			}
			column = nextColumn;
			if (checkLocked)
			{
				if (column <= lastColumn)
				{
					bth[column].븹(row, out start, out end, out style);
					if (end + 1 < nextRow)
					{
						nextRow = end + 1;
					}
					if (style != null)
					{
						if (style.뾎())
						{
							continue;
						}
					}
					else
					{
						style = rowStyle;
						if (style == null)
						{
							btk.븹(column, out start, out end, out style);
						}
						if (style.뾎())
						{
							continue;
						}
					}
				}
				else if (rowStyle != null)
				{
					if (rowStyle.뾎())
					{
						column = 16383;
						continue;
					}
				}
				else
				{
					btk.븹(column, out start, out end, out style);
					if (style.뾎())
					{
						column = end;
						continue;
					}
				}
			}
			// Row flag 8 skips the rest of the row, and column flag 8 jumps to the end of that
			// column run.
			buc.븹(row, out start, out end, out flags);
			if ((flags & 8) == 0)
			{
				bti.븹(column, out start, out end, out flags);
				if ((flags & 8) == 0)
				{
					break;
				}
				column = end;
			}
			else
			{
				nextRow = end + 1;
				column = 16383;
			}
		}
		return new sg_읕(row, column);
	}

	/// <summary>
	/// Mirrors 뾃 moving left: previousRow follows run starts minus 1, and rows wrap from 0 to
	/// 1048575.
	/// </summary>
	internal sg_읕 뽸(int A_0, int A_1)
	{
		int row = A_0;
		int column = A_1;
		bool checkLocked = 솈();
		int start;
		int end;
		sg_졝 style;
		int previousRow = row - 1;
		sg_졝 rowStyle = null;
		if (checkLocked)
		{
			rowStyle = buf[row];
		}
		bool wrapped = false;
		while (true)
		{
			int flags;
			int previousColumn = column - 1;
			if (previousColumn < 0)
			{
				previousColumn = 16383;
				if (wrapped && row >= A_0 && previousRow < A_0)
				{
					return new sg_읕(A_0, A_1);
				}
				row = previousRow;
				previousRow = -1;
				if (row < 0)
				{
					row = 1048575;
					wrapped = true;
				}
				if (checkLocked)
				{
					buf.븹(row, out start, out end, out rowStyle);
					if (start - 1 > previousRow)
					{
						previousRow = start - 1;
					}
				}
			}
			column = previousColumn;
			if (checkLocked)
			{
				style = null;
				if (column < bth.Length)
				{
					bth[column].븹(row, out start, out end, out style);
					if (start - 1 > previousRow)
					{
						previousRow = start - 1;
					}
				}
				if (style != null)
				{
					if (style.뾎())
					{
						continue;
					}
				}
				else if (rowStyle != null)
				{
					if (rowStyle.뾎())
					{
						if (column > bth.Length)
						{
							column = bth.Length;
						}
						continue;
					}
				}
				else
				{
					btk.븹(column, out start, out end, out style);
					if (style.뾎())
					{
						if (column > bth.Length)
						{
							column = Math.Max(start, bth.Length);
						}
						continue;
					}
				}
			}
			buc.븹(row, out start, out end, out flags);
			if ((flags & 8) == 0)
			{
				bti.븹(column, out start, out end, out flags);
				if ((flags & 8) == 0)
				{
					break;
				}
				column = start;
			}
			else
			{
				previousRow = start - 1;
				column = 0;
			}
		}
		return new sg_읕(row, column);
	}

	/// <summary>
	/// Moves down a column, wraps to the next column past row 1048575, and wraps from column 16383
	/// back to 0. nextCellRow marks when bth[column] must be read again; columns beyond
	/// lastStyledColumn never read it.
	/// </summary>
	internal sg_읕 뽭(int A_0, int A_1)
	{
		int row = A_0;
		int nextRow = row + 1;
		int column = A_1;
		bool checkLocked = 솈();
		int start;
		int end;
		sg_졝 style;
		sg_졝 columnStyle = null;
		int nextCellRow = 1048576;
		bool wrapped = false;
		int lastStyledColumn = -1;
		int nextColumn = column + 1;
		if (checkLocked)
		{
			lastStyledColumn = bth.Length - 1;
			if (column <= lastStyledColumn)
			{
				nextCellRow = 0;
			}
			columnStyle = btk[column];
		}
		while (true)
		{
			row = nextRow;
			if (row > 1048575)
			{
				row = 0;
				if (wrapped && column <= A_1 && nextColumn > A_1)
				{
					return new sg_읕(A_0, A_1);
				}
				column = nextColumn;
				nextColumn = 16384;
				if (column > 16383)
				{
					column = 0;
					wrapped = true;
				}
				if (checkLocked)
				{
					if (column <= lastStyledColumn)
					{
						nextCellRow = 0;
						nextColumn = column + 1;
					}
					else
					{
						nextCellRow = 1048576;
					}
					btk.븹(column, out start, out end, out columnStyle);
					if (end + 1 < nextColumn)
					{
						nextColumn = end + 1;
					}
				}
			}
			if (checkLocked)
			{
				bool cellStyleFound = false;
				if (row >= nextCellRow)
				{
					bth[column].븹(row, out start, out end, out style);
					nextCellRow = end + 1;
					if (style != null)
					{
						nextRow = nextCellRow;
						if (style.뾎())
						{
							continue;
						}
						nextCellRow = row + 1;
						cellStyleFound = true;
					}
				}
				if (!cellStyleFound)
				{
					buf.븹(row, out start, out end, out style);
					nextRow = Math.Min(nextCellRow, end + 1);
					if (style != null)
					{
						if (style.뾎())
						{
							continue;
						}
					}
					else if (columnStyle.뾎())
					{
						continue;
					}
				}
			}
			int flags;
			bti.븹(column, out start, out end, out flags);
			if ((flags & 8) == 0)
			{
				buc.븹(row, out start, out end, out flags);
				nextRow = end + 1;
				if ((flags & 8) != 0)
				{
					continue;
				}
				break;
			}
			// Column flag 8 sets nextRow to 1048576, which forces a wrap to the column after the
			// run.
			nextColumn = end + 1;
			nextRow = 1048576;
		}
		return new sg_읕(row, column);
	}
}
