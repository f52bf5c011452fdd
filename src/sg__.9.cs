internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	internal partial struct hb
	{
		/// <summary>
		/// Sets this struct's entry index cbf to A_1 and its flag byte cbg to 2 or 0 from A_0.쁪().
		/// It then copies the value described by A_4's kind (with A_5 as A_4's payload) into this
		/// struct's payload A_2, using the conversion that matches that kind.
		/// </summary>
		internal void 븹(sg_썀 A_0, int A_1, ref double A_2, sg_썀 A_3, ref sg_썀.hb A_4, ref double A_5)
		{
			cbf = A_1;
			cbg = (byte)(A_0.쁪() ? 2u : 0u);
			switch (A_4.빰())
			{
			// Empty kind: cbh is cleared and the payload is zeroed, so later numeric reads of an
			// empty value see 0.0.
			case sg_썀.hn.븹:
				cbh = 0;
				A_2 = 0.0;
				break;
			// Number kind: the payload is the number itself, so it is copied directly and cbh
			// becomes 1.
			case sg_썀.hn.비:
				cbh = 1;
				A_2 = A_5;
				break;
			// For this kind A_5 is not a number. 빥(ref A_5) turns it into an index into the table
			// that A_4.비(A_3) returns, and the entry found there is stored through another
			// overload.
			case sg_썀.hn.빏:
				븹(A_0, ref A_4.비(A_3)[A_4.빥(ref A_5)], ref A_2);
				break;
			case sg_썀.hn.빰:
				빚(A_0.섚(), ref A_2);
				break;
			case sg_썀.hn.빚:
				// A boolean payload reads as true when nonzero, through 빏(ref A_5).
				this.븹(A_0.섚(), ref A_2, A_4.빏(ref A_5));
				break;
			// Every kind not matched above is read as an error code held in A_5.
			default:
				this.븹(A_0.섚(), ref A_2, A_4.빚(ref A_5));
				break;
			}
		}

		/// <summary>
		/// Allocates a new entry index from sG.eex.빚() and initializes that entry for the single
		/// position A_1..A_1 with A_2. This value then points at the new entry and becomes empty,
		/// with a zero payload.
		/// </summary>
		internal void 븹(sg_쏏 A_0, int A_1, sg_썋.od A_2, ref double A_3)
		{
			sg_졇 sG = A_0.빻();
			cbf = sG.eex.빚();
			sG.뼠()[cbf].븹(A_0, A_1, A_1, A_1 - 1, A_2);
			A_3 = 0.0;
			cbg = (byte)(A_0.dfg.쁪() ? 2u : 0u);
			cbh = 0;
		}

		/// <summary>
		/// An error is stored as its integer code, so a payload of 7.0 becomes (ValueError)7; 븹(ref
		/// double, ValueError) is the inverse.
		/// </summary>
		internal SpreadsheetGear.ValueError 빚(ref double A_0)
		{
			return (SpreadsheetGear.ValueError)(int)A_0;
		}

		internal void 븹(ref double A_0, SpreadsheetGear.ValueError A_1)
		{
			A_0 = (int)A_1;
		}

		internal void 븹(sg_졇 A_0, ref double A_1, SpreadsheetGear.ValueError A_2)
		{
			// The kind is set to 빥 before the code is written, because 븹(ref double) only reports
			// an error when the kind is 빥.
			this.븹(A_0, sg_썀.hn.빥, ref A_1);
			A_1 = (int)A_2;
		}

		internal bool 뼊()
		{
			return 븹();
		}

		internal void 뺲(sg_졇 A_0)
		{
			A_0.뼠()[뻴()].뺑(뻴());
		}

		internal hc 뻿()
		{
			return (hc)cbg;
		}

		internal int 뻴()
		{
			return cbf;
		}

		internal void 븹(sg_쏏.qt[] A_0, int A_1)
		{
			cbf = A_1;
			// 뻓() is called on the new entry only when this value's kind orders after 비. The split
			// paths below apply the same rule.
			if (뻩())
			{
				A_0[A_1].뻓();
			}
		}

		internal bool 뻩()
		{
			// The comparison uses the enum's underlying order; 뻞() is its exact complement.
			return 빰() > sg_썀.hn.비;
		}

		internal bool 뻞()
		{
			return 빰() <= sg_썀.hn.비;
		}

		internal int 뺧(sg_졇 A_0)
		{
			return A_0.뼠()[cbf].뽁();
		}

		internal void 뺧(ref sg_쓌.rs A_0)
		{
			A_0.솿()[cbf].뽢().악(ref A_0);
		}

		internal sg_썋.od 뺜(sg_졇 A_0)
		{
			return A_0.뼠()[뻴()].뽢();
		}

		internal void 뺑(sg_졇 A_0)
		{
			뺆();
			A_0.뼠()[뻴()].뺧(뻴());
		}

		/// <summary>
		/// Stores A_2 for position A_1. If the current entry reports 뽌(), it is updated in place
		/// and told its index. Otherwise A_1 is split out into a freshly allocated one-position
		/// entry, this value is repointed to it, and the old entry drops A_1.
		/// </summary>
		internal void 븹(sg_졇 A_0, int A_1, sg_썋.od A_2)
		{
			int num = 뻴();
			sg_쏏.qt[] array = A_0.뼠();
			if (array[num].뽌())
			{
				array[num].븹(A_2);
				array[num].뺑(num);
				return;
			}
			int num2 = A_0.eex.빚();
			// The array is read again after allocating, in case the allocation replaced the array
			// that 뼠() returns.
			array = A_0.뼠();
			array[num2].븹(array[num].dfw, A_1, A_1, A_1 - 1, A_2);
			if (뻩())
			{
				array[num2].뻓();
			}
			cbf = num2;
			A_2.썀();
			array[num].빏(num, A_1);
			array = A_0.뼠();
			// Listeners of the old entry learn about the split only after both entries hold their
			// final ranges.
			this.븹(array, num2, num, true, true);
		}

		/// <summary>
		/// Range form of the split: it covers up to A_4 positions from A_3 and repoints the
		/// elements of A_1 starting at A_2. It returns how many positions were handled, which can
		/// be fewer than requested.
		/// </summary>
		internal int 븹(sg_졇 A_0, sg_썀.hb[] A_1, int A_2, int A_3, int A_4, sg_썋.od A_5)
		{
			int num = 뻴();
			sg_쏏.qt[] array = A_0.뼠();
			// Fast path: the entry already starts at A_3 and its 뼠() count equals A_4, so no split
			// is needed.
			if (array[num].dfz == A_3 && array[num].뼠() == A_4)
			{
				array[num].븹(A_5);
				array[num].뺑(num);
			}
			else
			{
				// Counts the positions from A_3 to the entry's end dga and clamps A_4 so the split
				// stays inside the entry. E.g. dfz 10, dga 20, A_3 15, A_4 10 gives 20-15+1 = 6,
				// so A_4 becomes 6 and the new entry covers 15..20.
				int num2 = array[num].dga - A_3 + 1;
				if (A_4 > num2)
				{
					A_4 = num2;
				}
				int num3 = A_0.eex.빚();
				array = A_0.뼠();
				array[num3].븹(array[num].dfw, A_3, A_3 + A_4 - 1, A_3 - 1, A_5);
				A_5.썀();
				array[num].비(num, A_3, A_3 + A_4 - 1);
				array = A_0.뼠();
				// Each element that moves is repointed, and each one whose kind orders after 비
				// adds one 뻓() call to the new entry.
				for (int i = 0; i < A_4; i++)
				{
					A_1[A_2 + i].cbf = num3;
					if (A_1[A_2 + i].뻩())
					{
						array[num3].뻓();
					}
				}
				this.븹(array, num3, num, true, true);
			}
			return A_4;
		}

		/// <summary>
		/// Splits A_1..A_1+A_2-1 into a new entry and repoints only this value. A_2 is returned
		/// unclamped.
		/// </summary>
		internal int 븹(sg_졇 A_0, int A_1, int A_2, sg_썋.od A_3)
		{
			int num = 뻴();
			sg_쏏.qt[] array = A_0.뼠();
			if (array[num].dfz != A_1 || array[num].뼠() != A_2)
			{
				array[num].븹(num, A_1, A_1 + A_2 - 1);
				int num2 = A_0.eex.빚();
				array = A_0.뼠();
				array[num2].븹(array[num].dfw, A_1, A_1 + A_2 - 1, A_1 - 1, A_3);
				// Unlike the other split paths, this one tests the old entry's 뻞() and not this
				// value's kind.
				if (array[num].뻞())
				{
					array[num2].뻓();
				}
				cbf = num2;
				A_3.썀();
				array[num].비(num, A_1, A_1 + A_2 - 1);
				array = A_0.뼠();
				this.븹(array, num2, num, true, true);
			}
			return A_2;
		}

		/// <summary>
		/// Notifies the old entry A_2's 뽸() object about the new entry A_1; nothing happens when
		/// 뽸() is null.
		/// </summary>
		private void 븹(sg_쏏.qt[] A_0, int A_1, int A_2, bool A_3, bool A_4)
		{
			sg_윓 sg_윓2 = A_0[A_2].뽸();
			if (sg_윓2 == null)
			{
				return;
			}
			// 븹 is chosen when the new range ends before the old one starts, 비 otherwise. E.g. new
			// 3..4 against old 5..9 picks 븹.
			if (A_0[A_1].dga < A_0[A_2].dfz)
			{
				sg_윓2.븹(A_1, A_2, A_3, A_4);
			}
			else
			{
				sg_윓2.비(A_1, A_2, A_3, A_4);
			}
		}

		internal static sg_씎 븹(sg_썋.od A_0, out bool A_1)
		{
			if (A_0.뼕())
			{
				// The cast throws InvalidCastException at run time if A_0 is not a sg_썋.쐲.
				A_1 = !((sg_썋.쐲)(object)A_0).비();
				return sg_씎.빏;
			}
			A_1 = false;
			return sg_씎.븹;
		}

		internal sg_씎 븹(sg_졇 A_0, out bool A_1)
		{
			return 븹(뺜(A_0), out A_1);
		}

		internal hn 뻓()
		{
			return 빰();
		}

		internal bool 뺆(sg_졇 A_0)
		{
			return sg_썋.od.븹(뺜(A_0).쎮());
		}

		internal void 뺑(sg_졇 A_0, int A_1)
		{
			// Makes sure an entry starts at A_1 unless 뺽(A_1) already holds. The index returned by
			// 빻 is discarded.
			if (!A_0.뼠()[뻴()].뺽(A_1))
			{
				빻(A_0, A_1);
			}
		}

		/// <summary>
		/// When the entry is not 뽌(), position A_1 is copied by reference into a new entry, removed
		/// from the old one, and reported with both flags false. cbf is never changed here, so the
		/// index returned is the one held on entry.
		/// </summary>
		internal int 뺆(sg_졇 A_0, int A_1)
		{
			int num = 뻴();
			if (!A_0.뼠()[num].뽌())
			{
				int num2 = A_0.eex.빚();
				sg_쏏.qt[] sG = A_0.뼠();
				sG[num2].븹(ref sG[num], num2, A_1, A_1);
				sG[num].빏(num, A_1);
				sG = A_0.뼠();
				this.븹(sG, num2, num, false, false);
			}
			return 뻴();
		}

		/// <summary>
		/// Splits so that some entry begins exactly at A_1, and returns that entry's index. Which
		/// side moves to the new allocation depends on comparing A_1 - dfz with dga - A_1.
		/// </summary>
		internal int 빻(sg_졇 A_0, int A_1)
		{
			int num = 뻴();
			sg_쏏.qt[] array = A_0.뼠();
			if (array[num].dfz != A_1)
			{
				int num2 = A_0.eex.빚();
				array = A_0.뼠();
				// E.g. with dfz 0, dga 9 and A_1 7, 7 >= 2, so 7..9 moves to a new entry, the old
				// ends at 6, and the new index is returned. With A_1 2, 2 < 7, so 0..1 moves, the
				// old starts at 2, and the old index is returned.
				if (A_1 - array[num].dfz >= array[num].dga - A_1)
				{
					array[num2].븹(ref array[num], num2, A_1, array[num].dga);
					array[num].빚(A_1 - 1);
					if (array[num].뽸() != null)
					{
						array[num].뽸().비(num2, num, false, false);
					}
					return num2;
				}
				array[num2].븹(ref array[num], num2, array[num].dfz, A_1 - 1);
				array[num].빥(A_1);
				if (array[num].뽸() != null)
				{
					array[num].뽸().븹(num2, num, false, false);
				}
				return num;
			}
			return 뻴();
		}

		/// <summary>
		/// Mirror of 빻: splits so that some entry ends exactly at A_1 and returns it. E.g. dfz 0,
		/// dga 9, A_1 6 gives 7 &gt;= 2, so 7..9 moves out and the old index is returned. cbf is
		/// not updated.
		/// </summary>
		internal int 빰(sg_졇 A_0, int A_1)
		{
			int num = 뻴();
			sg_쏏.qt[] array = A_0.뼠();
			if (array[num].dga != A_1)
			{
				if (A_1 + 1 - array[num].dfz >= array[num].dga - (A_1 + 1))
				{
					int num2 = A_0.eex.빚();
					array = A_0.뼠();
					array[num2].븹(ref array[num], num2, A_1 + 1, array[num].dga);
					array[num].빚(A_1);
					if (array[num].뽸() != null)
					{
						array[num].뽸().비(num2, num, false, false);
					}
					return num;
				}
				int num3 = A_0.eex.빚();
				array = A_0.뼠();
				array[num3].븹(ref array[num], num3, array[num].dfz, A_1);
				array[num].빥(A_1 + 1);
				if (array[num].뽸() != null)
				{
					array[num].뽸().븹(num3, num, false, false);
				}
				return num3;
			}
			return 뻴();
		}

		internal bool 빻(sg_졇 A_0)
		{
			return A_0.뼠()[뻴()].뽌();
		}

		internal bool 뻈()
		{
			return (빥() & hc.빚) != 0;
		}

		internal bool 빰(sg_졇 A_0)
		{
			sg_윓 sg_윓2 = 빥(A_0);
			return sg_윓2.뼶() || sg_윓2.뽸() || 뺜(A_0).뺲();
		}

		/// <summary>
		/// Booleans are stored as 1.0 or 0.0 by the next overload; any nonzero payload reads as
		/// true.
		/// </summary>
		internal bool 빏(ref double A_0)
		{
			return A_0 != 0.0;
		}

		internal void 븹(ref double A_0, bool A_1)
		{
			A_0 = (A_1 ? 1.0 : 0.0);
		}

		internal void 븹(sg_졇 A_0, ref double A_1, bool A_2)
		{
			this.븹(A_0, sg_썀.hn.빚, ref A_1);
			this.븹(ref A_1, A_2);
		}

		internal bool 빥(sg_졇 A_0, int A_1)
		{
			return A_0.뼠()[뻴()].뼊(A_1);
		}

		internal bool 빚(sg_졇 A_0, int A_1)
		{
			return A_0.뼠()[뻴()].뼊(A_1) || 빚();
		}

		/// <summary>
		/// Applies A_1 only when the entry's 뼊(A_2) holds. A_1.뺆() runs on every path.
		/// </summary>
		internal void 븹(sg_졇 A_0, sg_썋.썷 A_1, int A_2, ref double A_3)
		{
			if (빥(A_0, A_2))
			{
				switch (A_1.뺧())
				{
				case sg_썋.켧.비:
					// A number of exactly 0.0 leaves this value unchanged.
					if (A_1.cvg != 0.0)
					{
						A_3 = A_1.cvg;
						cbh = 1;
					}
					break;
				case sg_썋.켧.빚:
					this.븹(A_0, ref A_3, A_1.뻓());
					break;
				case sg_썋.켧.빏:
					this.븹(비(A_0), ref A_1.cvh, ref A_3);
					break;
				case sg_썋.켧.빥:
					this.븹(A_0, ref A_3, A_1.뼶());
					break;
				}
				// After an applied change, the entry's 뽸() object gets its 뽭 flag set to true if
				// it is not already set.
				sg_윓 sg_윓2 = 빥(A_0);
				if (!sg_윓2.뽭())
				{
					sg_윓2.비(value: true);
				}
			}
			A_1.뺆();
		}

		internal double 비(ref double A_0)
		{
			return A_0;
		}

		internal bool 뺽()
		{
			return (빥() & hc.빏) != 0;
		}

		/// <summary>
		/// Sets or clears only the hc.빏 bit and keeps the other bits from 빥().
		/// </summary>
		internal void 븹(bool A_0)
		{
			if (A_0)
			{
				this.븹(빥() | hc.빏);
			}
			else
			{
				this.븹(빥() & ~hc.빏);
			}
		}

		internal sg_윓 빥(sg_졇 A_0)
		{
			return A_0.뼠()[cbf].뽸();
		}

		internal hn 뺲()
		{
			return 빰();
		}

		/// <summary>
		/// Clears A_3, then writes '=' and the text from A_0.eew.븹 for this entry. Braces are added
		/// only when A_5 is set and 뺜(A_0).뼕() holds; otherwise A_5 is cleared so the closing brace
		/// is skipped as well.
		/// </summary>
		internal void 븹(sg_졇 A_0, ref sg_쓌.rs A_1, int A_2, ref sg_잗 A_3, SpreadsheetGear.ReferenceStyle A_4, bool A_5)
		{
			A_3.뺲(0);
			if (A_5)
			{
				if (뺜(A_0).뼕())
				{
					A_3.비('{');
				}
				else
				{
					A_5 = false;
				}
			}
			A_3.빏('=');
			A_0.eew.븹(ref A_1, new sg_쏏.qs(빏(A_0), A_2), 뺜(A_0), A_4, ref A_3);
			if (A_5)
			{
				A_3.빏('}');
			}
		}

		/// <summary>
		/// These rs-taking methods switch on the kind. The double holds a number, zero for empty,
		/// an index into 뺽(A_0.dpc) via 빥(ref ...) for 빏, a code for errors, or 1.0/0.0 for
		/// booleans.
		/// </summary>
		internal int 뻈(ref sg_쓌.rs A_0, ref double A_1)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return sg_썋.켑.븹(ref A_1);
			case sg_썀.hn.븹:
				return 0;
			case sg_썀.hn.빏:
				return sg_썋.켑.븹(ref 뺽(A_0.dpc)[빥(ref A_1)]);
			case sg_썀.hn.빰:
				return 0;
			case sg_썀.hn.빚:
				return sg_썋.켑.븹(빏(ref A_1));
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError c = 빚(ref A_1);
				A_0.빏(c);
				return sg_썋.켑.븹(c);
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Returns -2 for number or empty, -1 for 빏/빰, and 1 for errors, which are also recorded on
		/// A_0. A boolean gives its payload minus 1 when A_1 is set: true gives 0 and false gives
		/// -1; with A_1 clear they give 1 and 0.
		/// </summary>
		internal int 븹(ref sg_쓌.rs A_0, bool A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
			case sg_썀.hn.븹:
				return -2;
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				return -1;
			case sg_썀.hn.빚:
				return (int)A_2 - (A_1 ? 1 : 0);
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return 1;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Numbers are compared through sg_뻈.빥. Empty acts as zero, giving -1 when A_2 is positive
		/// and 1 when negative. The fixed ranks are 1 for 빏/빰, 2 for booleans and 3 for errors.
		/// </summary>
		internal int 비(ref sg_쓌.rs A_0, ref double A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return sg_뻈.빥(A_1, A_2);
			case sg_썀.hn.븹:
				if (0.0 < A_2)
				{
					return -1;
				}
				if (0.0 > A_2)
				{
					return 1;
				}
				return 0;
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				return 1;
			case sg_썀.hn.빚:
				return 2;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_1);
				A_0.빏(value);
				return 3;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Same ranking without the leading 빰(ref A_0), and numbers go through sg_뻈.븹 by reference.
		/// </summary>
		internal int 븹(ref sg_쓌.rs A_0, ref double A_1, ref double A_2)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				return sg_뻈.븹(ref A_1, ref A_2);
			case sg_썀.hn.븹:
				if (0.0 < A_2)
				{
					return -1;
				}
				if (0.0 > A_2)
				{
					return 1;
				}
				return 0;
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				return 1;
			case sg_썀.hn.빚:
				return 2;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_1);
				A_0.빏(value);
				return 3;
			}
			default:
				return 0;
			}
		}

		internal int 비(ref sg_쓌.rs A_0, ref sg_잗 A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.븹:
			case sg_썀.hn.비:
				return -1;
			case sg_썀.hn.빏:
				return A_0.샍().빏(ref 뺽(A_0.dpc)[빥(ref A_2)], ref A_1);
			case sg_썀.hn.빰:
				return sg_잗.dzn.빏(ref A_1);
			case sg_썀.hn.빚:
				return 1;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return 2;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Results from A_1's own methods are negated, turning A_1-versus-this into
		/// this-versus-A_1. An error records its code and ranks -1.
		/// </summary>
		internal int 븹(ref sg_쓌.rs A_0, sg_썋.od A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return -A_1.슼(ref A_0, ref A_2);
			case sg_썀.hn.븹:
				return -A_1.싇(ref A_0);
			case sg_썀.hn.빏:
				return -A_1.쌉(ref A_0, ref 뺽(A_0.dpc)[빥(ref A_2)]);
			case sg_썀.hn.빰:
				return -A_1.븹(ref A_0, sg_잗.dzn);
			case sg_썀.hn.빚:
				return -A_1.싾(ref A_0, 빏(ref A_2));
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return -1;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// The four 켑 variants differ only in which A_1 method compares numbers (비 or 븹) and
		/// whether they call 빰(ref A_0) first.
		/// </summary>
		internal int 빚(ref sg_쓌.rs A_0, sg_썋.켑 A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return -A_1.비(ref A_0, ref A_2);
			case sg_썀.hn.븹:
				return -A_1.뽗(ref A_0);
			case sg_썀.hn.빏:
				return -A_1.비(ref A_0, ref 뺽(A_0.dpc)[빥(ref A_2)]);
			case sg_썀.hn.빰:
				return -A_1.븹(ref A_0, sg_잗.dzn);
			case sg_썀.hn.빚:
				return -A_1.빚(ref A_0, 빏(ref A_2));
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return -A_1.븹(ref A_0, value);
			}
			default:
				return 0;
			}
		}

		internal int 빏(ref sg_쓌.rs A_0, sg_썋.켑 A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return -A_1.븹(ref A_0, ref A_2);
			case sg_썀.hn.븹:
				return -A_1.뽗(ref A_0);
			case sg_썀.hn.빏:
				return -A_1.비(ref A_0, ref 뺽(A_0.dpc)[빥(ref A_2)]);
			case sg_썀.hn.빰:
				return -A_1.븹(ref A_0, sg_잗.dzn);
			case sg_썀.hn.빚:
				return -A_1.빚(ref A_0, 빏(ref A_2));
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return -A_1.븹(ref A_0, value);
			}
			default:
				return 0;
			}
		}

		internal int 비(ref sg_쓌.rs A_0, sg_썋.켑 A_1, ref double A_2)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				return -A_1.비(ref A_0, ref A_2);
			case sg_썀.hn.븹:
				return -A_1.뽗(ref A_0);
			case sg_썀.hn.빏:
				return -A_1.비(ref A_0, ref 뺽(A_0.dpc)[빥(ref A_2)]);
			case sg_썀.hn.빰:
				return -A_1.븹(ref A_0, sg_잗.dzn);
			case sg_썀.hn.빚:
				return -A_1.빚(ref A_0, 빏(ref A_2));
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return -A_1.븹(ref A_0, value);
			}
			default:
				return 0;
			}
		}

		internal int 븹(ref sg_쓌.rs A_0, sg_썋.켑 A_1, ref double A_2)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				return -A_1.븹(ref A_0, ref A_2);
			case sg_썀.hn.븹:
				return -A_1.뽗(ref A_0);
			case sg_썀.hn.빏:
				return -A_1.비(ref A_0, ref 뺽(A_0.dpc)[빥(ref A_2)]);
			case sg_썀.hn.빰:
				return -A_1.븹(ref A_0, sg_잗.dzn);
			case sg_썀.hn.빚:
				return -A_1.빚(ref A_0, 빏(ref A_2));
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_2);
				A_0.빏(value);
				return -A_1.븹(ref A_0, value);
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Returns the sign of a number; NaN fails both tests and gives 0. Otherwise it gives 0 for
		/// empty, 1 for 빏/빰, 2 for booleans and 3 for errors.
		/// </summary>
		internal int 뺽(ref sg_쓌.rs A_0, ref double A_1)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				if (!(A_1 > 0.0))
				{
					if (!(A_1 < 0.0))
					{
						return 0;
					}
					return -1;
				}
				return 1;
			case sg_썀.hn.븹:
				return 0;
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				return 1;
			case sg_썀.hn.빚:
				return 2;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_1);
				A_0.빏(value);
				return 3;
			}
			default:
				return 0;
			}
		}

		/// <summary>
		/// Returns 1 only for kind 빰. 뺧() below does the same without calling 빰(ref A_0).
		/// </summary>
		internal int 뺜(ref sg_쓌.rs A_0)
		{
			빰(ref A_0);
			if (빰() != sg_썀.hn.빰)
			{
				return 0;
			}
			return 1;
		}

		internal int 뺧()
		{
			if (빰() != sg_썀.hn.빰)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Numbers push via 뽁 and empty via 쀇. When A_0.dpk.뻴() is true, errors, 빏/빰 and false
		/// become 쀇 and true becomes 1.0. Otherwise booleans go through 빏(flag), and 빏/빰 push
		/// nothing.
		/// </summary>
		internal void 뺲(ref sg_쓌.rs A_0, ref double A_1)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				A_0.뽁(A_1);
				break;
			case sg_썀.hn.븹:
				A_0.쀇();
				break;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_1);
				A_0.빏(value);
				if (A_0.dpk.뻴())
				{
					A_0.쀇();
				}
				break;
			}
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				if (A_0.dpk.뻴())
				{
					A_0.쀇();
				}
				break;
			case sg_썀.hn.빚:
			{
				bool flag = 빏(ref A_1);
				if (A_0.dpk.뻴())
				{
					if (flag)
					{
						A_0.뽁(1.0);
					}
					else
					{
						A_0.쀇();
					}
				}
				else
				{
					A_0.빏(flag);
				}
				break;
			}
			}
		}

		internal void 븹(ref sg_쓌.rs A_0, sg_썋.켑 A_1, sg_썋.mu A_2, ref double A_3)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				A_2.솈(ref A_0, A_3);
				break;
			case sg_썀.hn.븹:
				A_2.솈(ref A_0, 0.0);
				break;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_3);
				A_0.빏(value);
				if (A_0.dpk.뻴())
				{
					A_0.쀇();
				}
				break;
			}
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				// 빏/빰 are written into A_1 first and then read back through A_2.빰. The cast
				// requires A_1 to be a sg_썋.썷 at run time.
				비(ref A_0, (sg_썋.썷)A_1, ref A_3);
				A_2.솈(ref A_0, A_2.빰(ref A_0, A_1));
				break;
			case sg_썀.hn.빚:
				A_2.솞(ref A_0, 빏(ref A_3));
				break;
			}
		}

		internal void 븹(ref sg_쓌.rs A_0, sg_썋.켑 A_1, ref sg_썋.삋 A_2, ref double A_3)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				A_2.븹(A_3);
				break;
			case sg_썀.hn.븹:
				A_2.븹(0.0);
				break;
			case sg_썀.hn.빥:
				A_0.빏(빚(ref A_3));
				A_2.븹(A_0.섻());
				break;
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				비(ref A_0, (sg_썋.썷)A_1, ref A_3);
				A_2.븹(ref A_0, ((sg_썋.썷)A_1).뺽());
				break;
			case sg_썀.hn.빚:
				// A boolean reaches A_2 as ValueError.Value, not as a number.
				A_2.븹(SpreadsheetGear.ValueError.Value);
				break;
			}
		}

		/// <summary>
		/// Same as 뺲 but without the leading 빰(ref A_0).
		/// </summary>
		internal void 뺧(ref sg_쓌.rs A_0, ref double A_1)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				A_0.뽁(A_1);
				break;
			case sg_썀.hn.븹:
				A_0.쀇();
				break;
			case sg_썀.hn.빥:
			{
				SpreadsheetGear.ValueError value = 빚(ref A_1);
				A_0.빏(value);
				if (A_0.dpk.뻴())
				{
					A_0.쀇();
				}
				break;
			}
			case sg_썀.hn.빏:
			case sg_썀.hn.빰:
				if (A_0.dpk.뻴())
				{
					A_0.쀇();
				}
				break;
			case sg_썀.hn.빚:
			{
				bool flag = 빏(ref A_1);
				if (A_0.dpk.뻴())
				{
					if (flag)
					{
						A_0.뽁(1.0);
					}
					else
					{
						A_0.쀇();
					}
				}
				else
				{
					A_0.빏(flag);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Only numbers and empty values reach A_0.dpk; the other kinds leave it untouched.
		/// </summary>
		internal void 뺜(ref sg_쓌.rs A_0, ref double A_1)
		{
			if (빰() == sg_썀.hn.비)
			{
				A_0.dpk.빏(A_1);
			}
			else if (빰() == sg_썀.hn.븹)
			{
				A_0.dpk.뻓();
			}
		}

		internal SpreadsheetGear.ValueError 븹(ref double A_0)
		{
			if (빰() != sg_썀.hn.빥)
			{
				return SpreadsheetGear.ValueError.None;
			}
			return 빚(ref A_0);
		}

		/// <summary>
		/// The shared buffer A_0.efc is cleared, filled using reference style A_0.섄(), and handed
		/// out as A_3. Each call therefore overwrites what an earlier call left there.
		/// </summary>
		internal void 븹(sg_졇 A_0, int A_1, bool A_2, out sg_잗 A_3)
		{
			A_0.efc.뺲(0);
			this.븹(A_0, ref A_0.eew.뻴().dnk, A_1, ref A_0.efc, A_0.섄(), A_2);
			A_3 = A_0.efc;
		}

		internal bool 븹(sg_졇 A_0, int A_1, ey.ez.fa A_2, ref double A_3)
		{
			this.븹(A_0, A_1);
			// The column index comes from the entry's 뽁(). Each kind then goes to the matching A_2
			// method, with empty sent as 0.0.
			int column_index = 뺧(A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return A_2.뾙(A_1, column_index, A_3);
			case sg_썀.hn.븹:
				return A_2.뾙(A_1, column_index, 0.0);
			case sg_썀.hn.빏:
				return A_2.뿦(A_1, column_index, 뺽(A_0)[빥(ref A_3)]);
			case sg_썀.hn.빰:
				return A_2.뿦(A_1, column_index, sg_잗.dzn);
			case sg_썀.hn.빚:
				return A_2.뿱(A_1, column_index, 빏(ref A_3));
			case sg_썀.hn.빥:
				return A_2.뿼(A_1, column_index, 빚(ref A_3));
			default:
				return false;
			}
		}

		/// <summary>
		/// Booleans and numbers are true when nonzero, and empty is false. 빰 records
		/// ValueError.Value and an error records its own code; both return false.
		/// </summary>
		internal bool 뺑(ref sg_쓌.rs A_0, ref double A_1)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.빚:
				return 빏(ref A_1);
			case sg_썀.hn.비:
				return A_1 != 0.0;
			case sg_썀.hn.븹:
				return false;
			case sg_썀.hn.빏:
				return A_0.빏(ref 뺽(A_0.dpc)[빥(ref A_1)]);
			case sg_썀.hn.빰:
				A_0.빏(SpreadsheetGear.ValueError.Value);
				return false;
			case sg_썀.hn.빥:
				A_0.빏(빚(ref A_1));
				return false;
			default:
				return false;
			}
		}

		internal double 뺆(ref sg_쓌.rs A_0, ref double A_1)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				return A_1;
			case sg_썀.hn.븹:
				return 0.0;
			case sg_썀.hn.빏:
				return A_0.비(ref 뺽(A_0.dpc)[빥(ref A_1)]);
			case sg_썀.hn.빰:
				A_0.빏(SpreadsheetGear.ValueError.Value);
				return 0.0;
			case sg_썀.hn.빚:
				// A boolean returns its 1.0 or 0.0 payload as a number.
				return A_1;
			case sg_썀.hn.빥:
				A_0.빏(빚(ref A_1));
				return 0.0;
			default:
				return 0.0;
			}
		}

		internal void 븹(ref sg_쓌.rs A_0, ref sg_잗 A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				A_1.뺲(0);
				A_1.븹(A_2, A_0.샍());
				break;
			case sg_썀.hn.븹:
				// Empty writes the character '0'. 빰 and errors leave A_1 cleared, and errors also
				// record their code on A_0.
				A_1.비('0');
				break;
			case sg_썀.hn.빚:
				A_1.빥(A_0.샍().븹(빏(ref A_2)));
				break;
			case sg_썀.hn.빏:
				A_1.비(ref 뺽(A_0.dpc)[빥(ref A_2)]);
				break;
			case sg_썀.hn.빰:
				A_1.뺲(0);
				break;
			case sg_썀.hn.빥:
				A_1.뺲(0);
				A_0.빏(빚(ref A_2));
				break;
			}
		}

		/// <summary>
		/// Of the three copy-to-썷 variants, only this one calls 빰(ref A_0) first.
		/// </summary>
		internal void 빚(ref sg_쓌.rs A_0, sg_썋.썷 A_1, ref double A_2)
		{
			빰(ref A_0);
			switch (빰())
			{
			case sg_썀.hn.비:
				A_1.비(A_2);
				break;
			case sg_썀.hn.븹:
				A_1.비();
				break;
			case sg_썀.hn.빏:
				A_1.븹(ref 뺽(A_0.dpc)[빥(ref A_2)]);
				break;
			case sg_썀.hn.빰:
				A_1.빻();
				break;
			case sg_썀.hn.빚:
				A_1.븹(빏(ref A_2));
				break;
			case sg_썀.hn.빥:
				A_1.븹(ref A_0, 빚(ref A_2));
				break;
			}
		}

		internal void 빏(ref sg_쓌.rs A_0, sg_썋.썷 A_1, ref double A_2)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				A_1.비(A_2);
				break;
			case sg_썀.hn.븹:
				A_1.비();
				break;
			case sg_썀.hn.빏:
				A_1.븹(ref 뺽(A_0.dpc)[빥(ref A_2)]);
				break;
			case sg_썀.hn.빰:
				A_1.빻();
				break;
			case sg_썀.hn.빚:
				A_1.븹(빏(ref A_2));
				break;
			case sg_썀.hn.빥:
				A_1.븹(ref A_0, 빚(ref A_2));
				break;
			}
		}

		internal void 비(ref sg_쓌.rs A_0, sg_썋.썷 A_1, ref double A_2)
		{
			switch (빰())
			{
			case sg_썀.hn.비:
				A_1.비(A_2);
				break;
			case sg_썀.hn.븹:
				A_1.비();
				break;
			case sg_썀.hn.빏:
				A_1.븹(ref 뺽(A_0.dpc)[빥(ref A_2)]);
				break;
			case sg_썀.hn.빰:
				A_1.빻();
				break;
			case sg_썀.hn.빚:
				A_1.븹(빏(ref A_2));
				break;
			case sg_썀.hn.빥:
				A_1.븹(ref A_0, 빚(ref A_2));
				break;
			}
		}

		internal bool 븹(ref sg_쓌.rs A_0, sg_썋.썷 A_1, ref double A_2)
		{
			// When this.븹(ref A_0) holds, 비(ref A_0) runs first, and the copy is abandoned
			// (returning false) if A_0.쁔() grew meanwhile. Otherwise every kind is copied and true
			// is returned.
			if (this.븹(ref A_0))
			{
				int num = A_0.쁔();
				비(ref A_0);
				if (num < A_0.쁔())
				{
					return false;
				}
			}
			switch (빰())
			{
			case sg_썀.hn.비:
				A_1.비(A_2);
				return true;
			case sg_썀.hn.븹:
				A_1.비();
				return true;
			case sg_썀.hn.빏:
				A_1.븹(ref 뺽(A_0.dpc)[빥(ref A_2)]);
				return true;
			case sg_썀.hn.빰:
				A_1.빻();
				return true;
			case sg_썀.hn.빚:
				A_1.븹(빏(ref A_2));
				return true;
			case sg_썀.hn.빥:
				A_1.븹(ref A_0, 빚(ref A_2));
				return true;
			default:
				return true;
			}
		}
	}
}
