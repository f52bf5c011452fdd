/*
 * Walks ranges of positions over the entries of dfa.bik, where each entry covers dgp through its
 * 븹() end and carries a kind (dgs). For each run of positions it dispatches on the kind to one
 * storage array: doubles in dfb for kind 븹, sg_썀.hb items in dfc with parallel doubles in dfd for
 * kind 비, and ints in dfe for kinds 빏 and 빚. A start method (뻿, 뻴, 뻓, or 비/븹 with an out cursor)
 * places a cursor and returns the first run length, and a matching advance method (뻞, 뻩, 뻈, or the
 * ref-cursor overloads) moves to the next entry and returns the next length, with 0 ending the
 * walk. Callers add each length to the cursor's dfi and stop once it passes the range end. In the
 * cursor, dfj indexes the storage arrays, dfk indexes dfa.bik and 빚 holds the current kind.
 */
using System;
internal partial class sg_쏏 : sg_셽
{

internal int 빏(ref sg_쓌.rs A_0, sg_썋.켑 A_1)
{
	// Returns the absolute position of the first item for which the comparer's call returns 0, or
	// -1 when the walk ends with no match, whether through a run length of 0 or dfi passing dnz.
	for (int num = 뻿(ref A_0); num != 0; num = 뻞(ref A_0))
	{
		sg_쏏.qw kind = A_0.dnm.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
		{
			int num2;
			for (num2 = 0; num2 < num; ++num2)
			{
				if (A_1.븹(ref A_0, ref this.dfb.bhw[A_0.dnm.dfj + num2]) == 0)
				{
					return A_0.dnm.dfi + num2;
				}
			}
			break;
		}
		case sg_쏏.qw.비:
		{
			int num3 = 0;
			while (num3 < num)
			{
				if (!A_0.뺜())
				{
					this.dfc.bhw[A_0.dnm.dfj].빰(ref A_0);
				}
				int num4 = this.dfc.bhw[A_0.dnm.dfj].뻴();
				// The sub-run ends at entry num4's dfy, is capped by what is left of the run, and
				// is never below 1, so the loop always progresses. For example, dfy 12, dfi 10 and
				// 5 left gives 3, while dfy 8 gives -1 and is raised to 1.
				int num5 = Math.Max(Math.Min(A_0.솿()[num4].dfy - A_0.dnm.dfi + 1, num - num3), 1);
				// When entry num4's 뻞() is false, only the dfd doubles are compared; otherwise
				// each hb runs the comparison itself against its dfd slot.
				if (!A_0.솿()[num4].뻞())
				{
					for (int i = 0; i < num5; i++)
					{
						if (A_1.븹(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj + i]) == 0)
						{
							return A_0.dnm.dfi + i;
						}
					}
				}
				else
				{
					for (int j = 0; j < num5; j++)
					{
						if (this.dfc.bhw[A_0.dnm.dfj + j].븹(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj + j]) == 0)
						{
							return A_0.dnm.dfi + j;
						}
					}
				}
				A_0.dnm.비(num5);
				num3 += num5;
			}
			// num is zeroed so the shared dfi += num below adds nothing for this kind; positioning
			// is left to the A_0.dnm.비 calls made for each sub-run.
			num = 0;
			break;
		}
		case sg_쏏.qw.빏:
		{
			int num8;
			// Kind 빏 runs are searched only when the comparer's 뼠() is true; otherwise they are
			// skipped.
			if (A_1.뼠())
			{
				for (num8 = 0; num8 < num; num8++)
				{
					// Each dfe int selects an entry of 뺜(), and through sg_잭.뺲 it selects the slot
					// in that entry's 빥() array that performs the comparison.
					int num6 = this.dfe.bhw[A_0.dnm.dfj + num8];
					sg_잭.uk uk = this.뺜()[num6];
					sg_썀.ha[] array = uk.빥();
					int num7 = sg_잭.뺲(num6);
					if (array[num7].빏(uk) == 0)
					{
						return A_0.dnm.dfi + num8;
					}
				}
			}
			break;
		}
		default:
		{
			sg_썋.켧 mode = A_1.빚();
			// Other kinds are searched only in these three modes of A_1.빚(); in any other mode the
			// run is passed over.
			if (mode == sg_썋.켧.븹 || mode == sg_썋.켧.빚 || mode == sg_썋.켧.빥)
			{
				for (int i = 0; i < num; i++)
				{
					if (A_1.비(ref A_0, this.dfe.bhw[A_0.dnm.dfj + i]) == 0)
					{
						return A_0.dnm.dfi + i;
					}
				}
			}
			break;
		}
		}
		A_0.dnm.dfi += num;
		if (A_0.dnm.dfi > A_0.dnz)
		{
			break;
		}
	}
	return -1;
}

/// <summary>
/// Follows the same walk as the comparer search above, but matches by == on the stored doubles, so
/// a NaN A_1 never equals them. Kind 빏 runs, and kinds with no case, are stepped over.
/// </summary>
internal int 븹(ref sg_쓌.rs A_0, double A_1)
{
	for (int num = 뻿(ref A_0); num != 0; num = 뻞(ref A_0))
	{
		sg_쏏.qw kind = A_0.dnm.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
			for (int i = 0; i < num; i++)
			{
				if (this.dfb.bhw[A_0.dnm.dfj + i] == A_1)
				{
					return A_0.dnm.dfi + i;
				}
			}
			break;
		case sg_쏏.qw.비:
		{
			int num2 = 0;
			while (num2 < num)
			{
				if (!A_0.뺜())
				{
					this.dfc.bhw[A_0.dnm.dfj].빰(ref A_0);
				}
				int num3 = this.dfc.bhw[A_0.dnm.dfj].뻴();
				int num4 = Math.Max(Math.Min(A_0.솿()[num3].dfy - A_0.dnm.dfi + 1, num - num2), 1);
				if (!A_0.솿()[num3].뻞())
				{
					for (int i = 0; i < num4; i++)
					{
						if (this.dfd.bhw[A_0.dnm.dfj + i] == A_1)
						{
							return A_0.dnm.dfi + i;
						}
					}
				}
				else
				{
					for (int j = 0; j < num4; j++)
					{
						if (this.dfc.bhw[A_0.dnm.dfj + j].븹(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj + j], ref A_1) == 0)
						{
							return A_0.dnm.dfi + j;
						}
					}
				}
				A_0.dnm.비(num4);
				num2 += num4;
			}
			num = 0;
			break;
		}
		case sg_쏏.qw.빏:
			break;
		}
		A_0.dnm.dfi += num;
		if (A_0.dnm.dfi > A_0.dnz)
		{
			break;
		}
	}
	return -1;
}

/// <summary>
/// Pushes each run's values into A_0.dpk. Kind 븹 copies dfb in one call; kind 비 copies a leading
/// stretch of dfd in bulk and lets each remaining hb supply its own value; kind 빚 hands each dfe
/// int to 빰.
/// </summary>
internal void 뼊(ref sg_쓌.rs A_0)
{
	for (int num = this.뻿(ref A_0); num != 0; num = this.뻞(ref A_0))
	{
		sg_쏏.qw kind = A_0.dnm.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
			A_0.dpk.비(this.dfb.bhw, A_0.dnm.dfj, num);
			break;
		case sg_쏏.qw.비:
		{
			// The static helper returns the count of leading items whose dfd values are copied in
			// bulk; items from num2 onward go one at a time.
			int num2 = 븹(this.dfc.bhw, this.뺧(), A_0.dnm.dfi, A_0.dnm.dfj, num);
			if (num2 != 0)
			{
				A_0.dpk.비(this.dfd.bhw, A_0.dnm.dfj, num2);
			}
			for (int i = num2; i < num; i++)
			{
				this.dfc.bhw[A_0.dnm.dfj + i].뺜(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj + i]);
			}
			break;
		}
		case sg_쏏.qw.빚:
			for (int i = 0; i < num; i++)
			{
				this.빰(ref A_0, this.dfe.bhw[A_0.dnm.dfj + i]);
			}
			break;
		}
		A_0.dnm.dfi += num;
		if (A_0.dnm.dfi > A_0.dnz)
		{
			break;
		}
	}
}

/// <summary>
/// Returns A_0 if it lies within the entry found by 뺜, otherwise the start of the following entry,
/// or 1048576 when none follows. For example, if the found entry ends at 10 and the next starts at
/// 20, 5 maps to 5 and 12 maps to 20.
/// </summary>
internal int 뻩(int A_0)
{
	int i = this.뺜(A_0);
	if (A_0 <= this.dfa.bik[i].븹())
	{
		return A_0;
	}
	if ((i = this.dfa.뺑(i)) < this.dfa.bik.Length)
	{
		return this.dfa.bik[i].dgp;
	}
	return 1048576;
}

/// <summary>
/// Moves the cursor to A_1 and reports whether 비 classifies that position as any kind other than 빥.
/// </summary>
internal bool 빏(ref sg_쏏.qq A_0, int A_1)
{
	A_0.dfi = A_1;
	return this.비(ref A_0) != sg_쏏.qw.빥;
}

internal bool 뻞(int A_0)
{
	return A_0 <= this.dfa.bik[this.뺜(A_0)].븹();
}

/// <summary>
/// Inside an entry, A_1 becomes the first position after it and the result is true. Otherwise A_1
/// is the next entry's start, or 1048576 when none follows, and the result is false. For example,
/// with an entry ending at 10, 4 gives 11 and true.
/// </summary>
internal bool 븹(int A_0, out int A_1)
{
	int block = this.뺜(A_0);
	int num = this.dfa.bik[block].븹();
	if (A_0 <= num)
	{
		A_1 = num + 1;
		return true;
	}
	int nextBlock = this.dfa.뺑(block);
	A_1 = (nextBlock < this.dfa.bik.Length) ? this.dfa.bik[nextBlock].dgp : 1048576;
	return false;
}

internal bool 빰()
{
	return !this.dfc.비();
}

internal bool 뻓(int A_0)
{
	int i = this.뺜(A_0);
	sg_쏏.qy[] blocks = this.dfa.bik;
	return blocks[i].dgs == sg_쏏.qw.비 && A_0 <= blocks[i].븹();
}

/// <summary>
/// True when A_0 lies inside its entry, or when the next entry begins no later than A_1, meaning
/// the range A_0..A_1 reaches some entry.
/// </summary>
internal bool 뺑(int A_0, int A_1)
{
	int i = this.뺜(A_0);
	if (A_0 > this.dfa.bik[i].븹())
	{
		i = this.dfa.뺑(i);
		if (i >= this.dfa.bik.Length || A_1 < this.dfa.bik[i].dgp)
		{
			return false;
		}
	}
	return true;
}

/// <summary>
/// Runs only when 빰() holds, that is when dfc.비() is false. It walks A_0..A_1 and calls 뺆 on every
/// kind 비 item with 빻() and the item's absolute position.
/// </summary>
internal void 뺆(int A_0, int A_1)
{
	if (this.빰())
	{
		sg_쏏.qq cursor;
		for (int i2 = this.비(out cursor, A_0, A_1); i2 != 0; i2 = this.비(ref cursor, A_1))
		{
			if (cursor.빚 == sg_쏏.qw.비)
			{
				for (int i3 = 0; i3 < i2; i3++)
				{
					this.dfc.bhw[cursor.dfj + i3].뺆(this.빻(), cursor.dfi + i3);
				}
			}
			cursor.dfi += i2;
			if (cursor.dfi > A_1)
			{
				break;
			}
		}
	}
}

/// <summary>
/// Runs under the same 빰() condition and walk, passing this object and the whole range to the 뺧()
/// element that each kind 비 item's 뻴() selects.
/// </summary>
internal void 빻(int A_0, int A_1)
{
	if (this.빰())
	{
		sg_쏏.qq cursor;
		for (int i2 = this.비(out cursor, A_0, A_1); i2 != 0; i2 = this.비(ref cursor, A_1))
		{
			if (cursor.빚 == sg_쏏.qw.비)
			{
				for (int i3 = 0; i3 < i2; i3++)
				{
					this.뺧()[this.dfc.bhw[cursor.dfj + i3].뻴()].븹(this, A_0, A_1);
				}
			}
			cursor.dfi += i2;
			if (cursor.dfi > A_1)
			{
				break;
			}
		}
	}
}

/// <summary>
/// Runs only when 빰() holds. The state at A_0 gets 뿛, and if the range spans more than one position
/// the state at A_1 gets 뿅; each call happens only when that state's 뾯() is false.
/// </summary>
internal void 빰(int A_0, int A_1)
{
	if (this.빰())
	{
		sg_쏏.qs state = this.뻈(A_0);
		if (!state.뾯())
		{
			state.뿛();
		}
		if (A_0 < A_1)
		{
			state = this.뻈(A_1);
			if (!state.뾯())
			{
				state.뿅();
			}
		}
	}
}

/// <summary>
/// Hands each kind 븹 double to the object that dfg.뼶 returns for its position and dfh, and tells
/// each kind 비 item whether dfg.쁪() holds. Other kinds are left untouched.
/// </summary>
internal void 빥(int A_0, int A_1)
{
	sg_쏏.qq cursor;
	sg_썀 sheet = this.dfg;
	bool isCaching = sheet.쁪();
	int num = this.dfh;
	int i2;
	for (i2 = this.비(out cursor, A_0, A_1); i2 != 0; i2 = this.비(ref cursor, A_1))
	{
		sg_쏏.qw kind = cursor.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
			for (int i = 0; i < i2; i++)
			{
				sheet.뼶(cursor.dfi + i, num).븹(ref this.dfb.bhw[cursor.dfj + i]);
			}
			break;
		case sg_쏏.qw.비:
			for (int i = 0; i < i2; i++)
			{
				this.dfc.bhw[cursor.dfj + i].븹(isCaching);
			}
			break;
		}
		cursor.dfi += i2;
		if (cursor.dfi > A_1)
		{
			break;
		}
	}
}

/// <summary>
/// Fills A_4..A_5 in pieces, each ending at the range end, at A_1-1 when A_1 must be avoided, or
/// just before the next entry. When A_3 is false, positions inside an existing entry are skipped
/// entirely. Each piece gets kind 비 storage from the generic 븹, and all its cells are set up by
/// hb.비 with one shared index from 븹(A_4, A_0).
/// </summary>
internal void 븹(sg_썋.od A_0, int A_1, int A_2, bool A_3, int A_4, int A_5)
{
	int num = this.dfh;
	while (A_4 <= A_5)
	{
		int block = this.뺜(A_4);
		int num2 = A_5;
		if (A_4 <= this.dfa.bik[block].븹())
		{
			if (!A_3)
			{
				A_4 = this.dfa.bik[block].븹() + 1;
				continue;
			}
			// When dfh equals A_2, position A_1 is not written: it is stepped over when reached,
			// and a piece that would cross it is cut short. For example, with A_4 5 inside an
			// entry and A_1 7, the piece stops at 6.
			if (num == A_2)
			{
				if (A_4 == A_1)
				{
					A_4++;
					continue;
				}
				if (A_4 < A_1 && num2 >= A_1)
				{
					num2 = A_1 - 1;
				}
			}
		}
		int nextBlock = this.dfa.뺑(block);
		if (nextBlock < this.dfa.bik.Length && num2 >= this.dfa.bik[nextBlock].dgp)
		{
			num2 = this.dfa.bik[nextBlock].dgp - 1;
		}
		int num3 = this.븹<sg_썀.hb, sg_쏏.qp>(ref this.dfc, A_4, num2 - A_4 + 1, sg_쏏.qw.비, true, true);
		int index = this.븹(A_4, A_0);
		sg_썀.hb[] cells = this.dfc.bhw;
		double[] values = this.dfd.bhw;
		sg_쏏.qt[] entries = this.빻().뼠();
		do
		{
			cells[num3].비(this.dfg, index, ref values[num3]);
			// Each position's entry records the current position in dga, and an entry whose 뽸() is
			// null is passed to 뺑().비.
			entries[index].dga = A_4;
			if (entries[index].뽸() == null)
			{
				this.뺑().비(index);
			}
			num3++;
			++A_4;
		}
		while (A_4 <= num2);
	}
}

/// <summary>
/// Starting at the entry found for A_0, passes the range and the ref accumulators to each entry's 븹
/// in turn. It stops when one returns false or when no entry follows.
/// </summary>
internal void 븹(int A_0, int A_1, ref double A_2, ref int A_3)
{
	int i = this.뺜(A_0);
	int num;
	do
	{
		if (!this.dfa.bik[i].븹(this, A_0, A_1, ref A_2, ref A_3))
		{
			break;
		}
		num = this.dfa.뺑(i);
		i = num;
	}
	while (num < this.dfa.bik.Length);
	return;
}

/// <summary>
/// Uses the same entry-by-entry walk as the overload above, here with an sg_쏥 argument.
/// </summary>
internal void 븹(int A_0, int A_1, sg_쏥 A_2)
{
	int i = this.뺜(A_0);
	int num;
	do
	{
		if (!this.dfa.bik[i].븹(this, A_0, A_1, A_2))
		{
			break;
		}
		num = this.dfa.뺑(i);
		i = num;
	}
	while (num < this.dfa.bik.Length);
	return;
}

/// <summary>
/// Uses the same entry-by-entry walk, here with an sg_쏰 argument.
/// </summary>
internal void 븹(int A_0, int A_1, sg_쏰 A_2)
{
	int i = this.뺜(A_0);
	int num;
	do
	{
		if (!this.dfa.bik[i].븹(this, A_0, A_1, A_2))
		{
			break;
		}
		num = this.dfa.뺑(i);
		i = num;
	}
	while (num < this.dfa.bik.Length);
	return;
}

/// <summary>
/// Starts at dnx. When dnx lies in an entry, returns the length up to min(entry end, dnz); for
/// example, dnx 3, end 10 and dnz 6 give 4. When dnx falls on kind 빥, the following entry supplies
/// the run instead.
/// </summary>
internal int 뻿(ref sg_쓌.rs A_0)
{
	A_0.dnm.dfi = A_0.dnx;
	if (this.비(ref A_0.dnm) != sg_쏏.qw.빥)
	{
		return Math.Min(this.dfa.bik[A_0.dnm.dfk].븹(), A_0.dnz) - A_0.dnm.dfi + 1;
	}
	return this.뻞(ref A_0);
}

/// <summary>
/// Yields only kind 비 runs; when dnx lands on any other kind, 뻩 searches forward.
/// </summary>
internal int 뻴(ref sg_쓌.rs A_0)
{
	A_0.dnm.dfi = A_0.dnx;
	if (this.비(ref A_0.dnm) == sg_쏏.qw.비)
	{
		return Math.Min(this.dfa.bik[A_0.dnm.dfk].븹(), A_0.dnz) - A_0.dnm.dfi + 1;
	}
	return this.뻩(ref A_0);
}

/// <summary>
/// Scans the following entries for the next kind 비 one. It returns 0 when the list ends, or once a
/// scanned entry's end reaches dnz.
/// </summary>
internal int 뻩(ref sg_쓌.rs A_0)
{
	sg_쏏.qy[] bik = this.dfa.bik;
	int bi = A_0.dnm.dfk;
	do
	{
		bi = this.dfa.뺑(bi);
		if (bi >= bik.Length)
		{
			break;
		}
		if (bik[bi].dgs == sg_쏏.qw.비)
		{
			A_0.dnm.dfk = bi;
			return bik[bi].븹(ref A_0);
		}
	}
	while (bik[bi].븹() < A_0.dnz);
	return 0;
}

/// <summary>
/// Moves to the next entry and lets it compute its run length; the 0 returned when none follows
/// ends the callers' loops.
/// </summary>
internal int 뻞(ref sg_쓌.rs A_0)
{
	int i = this.dfa.뺑(A_0.dnm.dfk);
	if (i < this.dfa.bik.Length)
	{
		A_0.dnm.dfk = i;
		return this.dfa.bik[i].븹(ref A_0);
	}
	return 0;
}

/// <summary>
/// Applies the 뻿 logic to a standalone cursor, with A_2 as the range end.
/// </summary>
internal int 비(out sg_쏏.qq A_0, int A_1, int A_2)
{
	A_0 = new sg_쏏.qq(A_1, this.뺜(A_1));
	if (this.dfa.bik[A_0.dfk].븹(ref A_0) != sg_쏏.qw.빥)
	{
		return Math.Min(this.dfa.bik[A_0.dfk].븹(), A_2) - A_1 + 1;
	}
	return this.비(ref A_0, A_2);
}

internal int 비(ref sg_쏏.qq A_0, int A_1)
{
	int i = this.dfa.뺑(A_0.dfk);
	if (i < this.dfa.bik.Length)
	{
		A_0.dfk = i;
		return this.dfa.bik[i].븹(ref A_0, A_1);
	}
	return 0;
}

/// <summary>
/// Unlike 뻿, a starting kind 빥 stretch is returned as a run of its own. It reaches to just before
/// the next entry's start, or to 1048575 when none follows, bounded by dnz; for example, dnx 12,
/// next start 20 and dnz 30 give 8.
/// </summary>
internal int 뻓(ref sg_쓌.rs A_0)
{
	A_0.dnm.dfi = A_0.dnx;
	if (this.비(ref A_0.dnm) != sg_쏏.qw.빥)
	{
		return Math.Min(this.dfa.bik[A_0.dnm.dfk].븹(), A_0.dnz) - A_0.dnm.dfi + 1;
	}
	int i = this.dfa.뺑(A_0.dnm.dfk);
	return Math.Min(A_0.dnz, (i < this.dfa.bik.Length) ? (this.dfa.bik[i].dgp - 1) : 1048575) - A_0.dnm.dfi + 1;
}

/// <summary>
/// Gets the next run including kind 빥 stretches. The next entry computes it from its index; past
/// the last entry, the cursor is marked 빥 and everything up to dnz forms one run.
/// </summary>
internal int 뻈(ref sg_쓌.rs A_0)
{
	int i = this.dfa.뺑(A_0.dnm.dfk);
	if (i < this.dfa.bik.Length)
	{
		return this.dfa.bik[i].븹(ref A_0, i);
	}
	A_0.dnm.빚 = sg_쏏.qw.빥;
	return A_0.dnz - A_0.dnm.dfi + 1;
}

/// <summary>
/// Standalone-cursor form of 뻓, with A_2 as the range end.
/// </summary>
internal int 븹(out sg_쏏.qq A_0, int A_1, int A_2)
{
	A_0 = new sg_쏏.qq(A_1, this.뺜(A_1));
	if (this.비(ref A_0) != sg_쏏.qw.빥)
	{
		return Math.Min(this.dfa.bik[A_0.dfk].븹(), A_2) - A_1 + 1;
	}
	int i = this.dfa.뺑(A_0.dfk);
	return Math.Min(A_2, (i < this.dfa.bik.Length) ? (this.dfa.bik[i].dgp - 1) : 1048575) - A_1 + 1;
}

internal int 븹(ref sg_쏏.qq A_0, int A_1)
{
	int i = this.dfa.뺑(A_0.dfk);
	if (i < this.dfa.bik.Length)
	{
		return this.dfa.bik[i].븹(ref A_0, A_1, i);
	}
	A_0.빚 = sg_쏏.qw.빥;
	return A_1 - A_0.dfi + 1;
}

/// <summary>
/// Works like 뼊 but writes into A_0.dnt. 빥(ref A_0, num) gives the bulk count, and kind 빚 ints go
/// to the static 비.
/// </summary>
internal void 뺽(ref sg_쓌.rs A_0)
{
	for (int num = this.뻿(ref A_0); num != 0; num = this.뻞(ref A_0))
	{
		sg_쏏.qw kind = A_0.dnm.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
			A_0.dnt.븹(this.dfb.bhw, A_0.dnm.dfj, num);
			break;
		case sg_쏏.qw.비:
		{
			int num2 = this.빥(ref A_0, num);
			if (num2 != 0)
			{
				A_0.dnt.븹(this.dfd.bhw, A_0.dnm.dfj, num2);
			}
			for (int i = num2; i < num; i++)
			{
				this.dfc.bhw[A_0.dnm.dfj + i].븹(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj + i]);
			}
			break;
		}
		case sg_쏏.qw.빚:
			for (int i = 0; i < num; i++)
			{
				this.비(ref A_0, this.dfe.bhw[A_0.dnm.dfj + i]);
			}
			break;
		}
		A_0.dnm.dfi += num;
		if (A_0.dnm.dfi > A_0.dnz)
		{
			break;
		}
	}
}

/// <summary>
/// Calls A_0.빏 with 빏(A_1) only for ints that sg_쏏.비 rejects.
/// </summary>
private static void 비(ref sg_쓌.rs A_0, int A_1)
{
	if (!sg_쏏.비(A_1))
	{
		A_0.빏(빏(A_1));
	}
}

/// <summary>
/// Tests positions dnx..dnz against A_1.dlz and reports each failure to A_1.비.비 as an offset from
/// dnx. Each dmd call takes the run's offset, the index by ref and a length, and returns where the
/// following loop stops. Kind 빥 stretches are passed whole to dmd while dlz.dmj is false; the first
/// one met with dmj true clears flag, and from then on the walk uses 비 advances, which skip such
/// stretches.
/// </summary>
internal void 비(ref sg_쓌.rs A_0, ref sg_쓌.rm A_1)
{
	A_1.비.빏(A_1.빚);
	sg_쏏.qq cursor;
	bool flag = true;
	int num;
	for (int i2 = this.븹(out cursor, A_0.dnx, A_0.dnz); i2 != 0; i2 = num)
	{
		sg_쏏.qw kind = cursor.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
		{
			int i3 = 0;
			while (i3 < i2)
			{
				for (int num2 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i3, i2); i3 < num2; i3++)
				{
					if (!A_1.dlz.븹(ref A_0, this.dfb.bhw[cursor.dfj + i3]))
					{
						A_1.비.비(cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			break;
		}
		case sg_쏏.qw.비:
		{
			A_0.dnm = cursor;
			// Leading items counted by 빥 are tested by their dfd value, and the remaining items
			// are tested through their hb.
			int num3 = this.빥(ref A_0, i2);
			int num2;
			for (int i3 = 0; i3 < num3; i3++)
			{
				for (num2 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i3, num3); i3 < num2; i3++)
				{
					if (!A_1.dlz.븹(ref A_0, this.dfd.bhw[cursor.dfj + i3]))
					{
						A_1.비.비(cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			int i4 = num3;
			while (i4 < i2)
			{
				for (int num4 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i4, i2); i4 < num4; i4++)
				{
					if (!this.dfc.bhw[cursor.dfj + i4].븹(ref A_0, ref A_1.dlz, ref this.dfd.bhw[cursor.dfj + i4]))
					{
						A_1.비.비(cursor.dfi + i4 - A_0.dnx);
					}
				}
			}
			break;
		}
		case sg_쏏.qw.빏:
		{
			int i3 = 0;
			while (i3 < i2)
			{
				for (int i5 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i3, i2); i3 < i5; i3++)
				{
					int num5 = this.dfe.bhw[cursor.dfj + i3];
					sg_잭.uk uk = this.뺜()[num5];
					if (!uk.빥()[sg_잭.뺲(num5)].븹(uk, ref A_0, ref A_1.dlz))
					{
						A_1.비.비(cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			break;
		}
		case sg_쏏.qw.빚:
		{
			int i3 = 0;
			while (i3 < i2)
			{
				for (int i6 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i3, i2); i3 < i6; i3++)
				{
					if (!this.븹(ref A_0, ref A_1.dlz, this.dfe.bhw[cursor.dfj + i3]))
					{
						A_1.비.비(cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			break;
		}
		case sg_쏏.qw.빥:
			if (!A_1.dlz.dmj)
			{
				A_1.비.dmd(cursor.dfi - A_0.dnx, i2);
			}
			else
			{
				flag = false;
			}
			break;
		}
		cursor.dfi += i2;
		if (cursor.dfi > A_0.dnz)
		{
			break;
		}
		num = (flag ? this.븹(ref cursor, A_0.dnz) : this.비(ref cursor, A_0.dnz));
	}
	A_1.비.dmd(A_1.빚);
}

/// <summary>
/// Narrows the range through A_1.비.dmd using offsets from dnx, and returns at once if the result is
/// empty; for example, dnx 100 and a result of 2..5 walk 102..105. Selected kind 븹 stretches and
/// leading kind 비 stretches are copied to dnt in bulk and counted in A_1.빏, while the remaining
/// kind 비 items copy themselves.
/// </summary>
internal void 븹(ref sg_쓌.rs A_0, ref sg_쓌.rm A_1)
{
	sg_쏏.qq cursor;
	int num = 0;
	int num2 = A_0.dnz - A_0.dnx;
	A_1.비.dmd(A_1.빚, ref num, ref num2);
	if (num > num2)
	{
		return;
	}
	num += A_0.dnx;
	num2 += A_0.dnx;
	for (int i = this.비(out cursor, num, num2); i != 0; i = this.비(ref cursor, num2))
	{
		sg_쏏.qw kind = cursor.빚;
		switch (kind)
		{
		case sg_쏏.qw.븹:
		{
			int i2 = 0;
			while (i2 < i)
			{
				int num3 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i2, i);
				if (i2 < num3)
				{
					A_1.빏 += num3 - i2;
					A_0.dnt.븹(this.dfb.bhw, cursor.dfj + i2, num3 - i2);
					i2 = num3;
				}
			}
			break;
		}
		case sg_쏏.qw.비:
		{
			int i2 = 0;
			while (i2 < i)
			{
				int i3 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i2, i);
				if (i2 < i3)
				{
					A_0.dnm = cursor;
					A_0.dnm.비(i2);
					int num4 = this.빥(ref A_0, i3 - i2);
					if (num4 != 0)
					{
						A_1.빏 += num4;
						A_0.dnt.븹(this.dfd.bhw, A_0.dnm.dfj, num4);
						i2 += num4;
					}
					while (i2 < i3)
					{
						this.dfc.bhw[cursor.dfj + i2].븹(ref A_0, ref A_1, ref this.dfd.bhw[cursor.dfj + i2]);
						++i2;
					}
				}
			}
			break;
		}
		case sg_쏏.qw.빚:
		{
			int i2 = 0;
			while (i2 < i)
			{
				for (int i4 = A_1.비.dmd(cursor.dfi - A_0.dnx, ref i2, i); i2 < i4; i2++)
				{
					int num5 = this.dfe.bhw[cursor.dfj + i2];
					// In a kind 빚 run, the first int rejected by sg_쏏.비 goes to A_0.빏, and setting
					// i2 to i drops the rest of the run.
					if (!sg_쏏.비(num5))
					{
						A_0.빏(빏(num5));
						i2 = i;
						break;
					}
				}
			}
			break;
		}
		case sg_쏏.qw.빥:
			break;
		}
		cursor.dfi += i;
		if (cursor.dfi > num2)
		{
			break;
		}
	}
}

/// <summary>
/// Single-position form at A_0.dnm. An item that passes A_1.dlx goes to A_1.븹 at offset 0 when 빻 is
/// set and 빏 is non-null; otherwise it is written to dnt once A_1.비 accepts offset 0.
/// </summary>
internal void 비(ref sg_쓌.rs A_0, ref sg_쓌.rl A_1)
{
	sg_쏏.qw kind = this.비(ref A_0.dnm);
	switch (kind)
	{
	case sg_쏏.qw.븹:
		if (A_1.빻 && A_1.빏 != null)
		{
			if (A_1.dlx.븹(ref A_0, this.dfb.bhw[A_0.dnm.dfj]))
			{
				A_1.븹(ref A_0, 0);
				return;
			}
		}
		else if (A_1.dlx.븹(ref A_0, this.dfb.bhw[A_0.dnm.dfj]) && A_1.비(ref A_0, 0))
		{
			A_0.dnt.븹(this.dfb.bhw[A_0.dnm.dfj]);
			return;
		}
		break;
	case sg_쏏.qw.비:
	{
		ref sg_썀.hb hb = ref this.dfc.bhw[A_0.dnm.dfj];
		if (!A_0.뺜())
		{
			hb.빰(ref A_0);
		}
		if (A_1.빻 && A_1.빏 != null)
		{
			if (hb.븹(ref A_0, ref A_1.dlx, ref this.dfd.bhw[A_0.dnm.dfj]))
			{
				A_1.븹(ref A_0, 0);
				return;
			}
		}
		else if (hb.븹(ref A_0, ref A_1.dlx, ref this.dfd.bhw[A_0.dnm.dfj]) && A_1.비(ref A_0, 0))
		{
			hb.븹(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj]);
			return;
		}
		break;
	}
	case sg_쏏.qw.빏:
		// With 빰 or 빻 set and 빏 null, kind 빏 items are ignored entirely.
		if ((A_1.빰 || A_1.빻) && A_1.빏 == null)
		{
			return;
		}
		int num = this.dfe.bhw[A_0.dnm.dfj];
		sg_잭.uk uk = this.뺜()[num];
		if (uk.빥()[sg_잭.뺲(num)].븹(uk, ref A_0, ref A_1.dlx))
		{
			if (A_1.빻)
			{
				A_1.븹(ref A_0, 0);
				return;
			}
			A_1.비(ref A_0, 0);
			return;
		}
		break;
	case sg_쏏.qw.빚:
		if (!A_1.빻)
		{
			int num2 = this.dfe.bhw[A_0.dnm.dfj];
			if (this.븹(ref A_0, ref A_1.dlx, num2) && A_1.비(ref A_0, 0))
			{
				this.비(ref A_0, num2);
				return;
			}
		}
		else
		{
			int num3 = this.dfe.bhw[A_0.dnm.dfj];
			if (this.븹(ref A_0, ref A_1.dlx, num3))
			{
				// With 빻 set, an int accepted by sg_쏏.비 reaches A_1.븹 only if dly is non-null. Any
				// other int reaches A_1.븹 if 빏 is non-null; otherwise it goes to A_1.비 and then to
				// the static 비.
				if (sg_쏏.비(num3))
				{
					if (A_1.dly != null)
					{
						A_1.븹(ref A_0, 0);
						return;
					}
				}
				else
				{
					if (A_1.빏 != null)
					{
						A_1.븹(ref A_0, 0);
						return;
					}
					if (A_1.비(ref A_0, 0))
					{
						this.비(ref A_0, num3);
						return;
					}
				}
			}
		}
		break;
	case sg_쏏.qw.빥:
		// A kind 빥 position matches only when dlx.dmj is true.
		if (A_1.dlx.dmj)
		{
			if (A_1.빻)
			{
				A_1.븹(ref A_0, 0);
				return;
			}
			A_1.비(ref A_0, 0);
			return;
		}
		break;
	}
}

/// <summary>
/// Range form of the method above, with offsets measured from dnx. A kind 븹 run goes to dlx.븹 in a
/// single call, and flag switches advances exactly as in the dlz walk.
/// </summary>
internal void 븹(ref sg_쓌.rs A_0, ref sg_쓌.rl A_1)
{
	sg_쏏.qq cursor;
	bool flag = true;
	int num;
	for (int i2 = this.븹(out cursor, A_0.dnx, A_0.dnz); i2 != 0; i2 = num)
	{
		switch (cursor.빚)
		{
		case sg_쏏.qw.븹:
			A_1.dlx.븹(ref A_0, this.dfb.bhw, cursor.dfj, i2, ref A_1, cursor.dfi - A_0.dnx);
			break;
		case sg_쏏.qw.비:
		{
			int num2;
			if (A_0.뺜())
			{
				// When A_0.뺜() holds, the static helper gives the leading count; otherwise 빚 gives
				// it, after the cursor is copied into A_0.dnm.
				num2 = 븹(this.dfc.bhw, this.뺧(), cursor.dfi, cursor.dfj, i2);
			}
			else
			{
				A_0.dnm = cursor;
				num2 = this.빚(ref A_0, i2);
			}
			if (num2 != 0)
			{
				A_1.dlx.븹(ref A_0, this.dfd.bhw, cursor.dfj, num2, ref A_1, cursor.dfi - A_0.dnx);
			}
			if (A_1.빻 && A_1.빏 != null)
			{
				for (int i3 = num2; i3 < i2; i3++)
				{
					if (this.dfc.bhw[cursor.dfj + i3].븹(ref A_0, ref A_1.dlx, ref this.dfd.bhw[cursor.dfj + i3]))
					{
						A_1.븹(ref A_0, cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			else
			{
				for (int i3 = num2; i3 < i2; i3++)
				{
					if (this.dfc.bhw[cursor.dfj + i3].븹(ref A_0, ref A_1.dlx, ref this.dfd.bhw[cursor.dfj + i3]))
					{
						if (A_1.비(ref A_0, cursor.dfi + i3 - A_0.dnx))
						{
							this.dfc.bhw[cursor.dfj + i3].븹(ref A_0, ref this.dfd.bhw[cursor.dfj + i3]);
						}
					}
				}
			}
			break;
		}
		case sg_쏏.qw.빏:
			if ((A_1.빰 || A_1.빻) && A_1.빏 == null)
			{
				break;
			}
			if (A_1.빻)
			{
				for (int i3 = 0; i3 < i2; i3++)
				{
					int num3 = this.dfe.bhw[cursor.dfj + i3];
					sg_잭.uk uk = this.뺜()[num3];
					if (uk.빥()[sg_잭.뺲(num3)].븹(uk, ref A_0, ref A_1.dlx))
					{
						A_1.븹(ref A_0, cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			else
			{
				for (int i3 = 0; i3 < i2; i3++)
				{
					int num4 = this.dfe.bhw[cursor.dfj + i3];
					sg_잭.uk uk = this.뺜()[num4];
					if (uk.빥()[sg_잭.뺲(num4)].븹(uk, ref A_0, ref A_1.dlx))
					{
						A_1.비(ref A_0, cursor.dfi + i3 - A_0.dnx);
					}
				}
			}
			break;
		case sg_쏏.qw.빚:
			if (!A_1.빻)
			{
				for (int i3 = 0; i3 < i2; i3++)
				{
					int num5 = this.dfe.bhw[cursor.dfj + i3];
					if (this.븹(ref A_0, ref A_1.dlx, num5) && A_1.비(ref A_0, cursor.dfi + i3 - A_0.dnx))
					{
						this.비(ref A_0, num5);
					}
				}
			}
			else
			{
				for (int i3 = 0; i3 < i2; i3++)
				{
					int num6 = this.dfe.bhw[cursor.dfj + i3];
					if (this.븹(ref A_0, ref A_1.dlx, num6))
					{
						if (sg_쏏.비(num6))
						{
							if (A_1.dly != null)
							{
								A_1.븹(ref A_0, cursor.dfi + i3 - A_0.dnx);
							}
						}
						else if (A_1.빏 != null)
						{
							A_1.븹(ref A_0, cursor.dfi + i3 - A_0.dnx);
						}
						else
						{
							if (A_1.비(ref A_0, cursor.dfi + i3 - A_0.dnx))
							{
								this.비(ref A_0, num6);
							}
						}
					}
				}
			}
			break;
		case sg_쏏.qw.빥:
			// A matching kind 빥 stretch is reported one offset at a time under 빻, and as one span
			// call otherwise. When dmj is false, the walk switches to advances that skip such
			// stretches.
			if (A_1.dlx.dmj)
			{
				if (A_1.빻)
				{
					for (int i3 = 0; i3 < i2; i3++)
					{
						A_1.븹(ref A_0, cursor.dfi + i3 - A_0.dnx);
					}
				}
				else
				{
					A_1.븹(ref A_0, cursor.dfi - A_0.dnx, i2);
				}
			}
			else
			{
				flag = false;
			}
			break;
		}
		cursor.dfi += i2;
		if (cursor.dfi > A_0.dnz)
		{
			break;
		}
		num = (flag ? this.븹(ref cursor, A_0.dnz) : this.비(ref cursor, A_0.dnz));
	}
}
}
