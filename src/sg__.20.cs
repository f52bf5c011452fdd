/*
 * Two nested structs work on spans of positions owned by an sg_쏏. qt is an inclusive span dfz..dga
 * with a marker dfy, an od object, an optional sg_윓 bucket (dfv with index dgf), and previous and
 * next links (dgb, dgc) that usually name other entries of the shared qt[] table. qs is a cursor
 * with owner dfn, position dfo and slot index dfp into the owner's parallel arrays dfc.bhw and
 * dfd.bhw; most of its members forward to the slot element at dfp. qs moves by stepping dfo and
 * dfp together inside a span and following qt links at its edges, and becomes empty (dfn null)
 * when no link leads on. qt trims, splits and joins spans in the table, relinking slots and
 * neighbouring entries as it goes.
 */
#nullable enable

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SpreadsheetGear;

internal partial class sg_쏏 : sg_셽
{
	internal partial struct qs
	{
		/// <summary>
		/// Reads 빥() of the qt entry that the current slot names through 사().
		/// </summary>
		[SpecialName]
		internal int 샮()
		{
			return 삡()[사()].빥();
		}

		/// <summary>
		/// Output is the sg_썀 name (or ??? when 빻() is null), an exclamation mark, the text sg_졇.븹
		/// writes for dfh, then dfo plus one, so position 0 prints as 1; an empty cursor prints
		/// null.
		/// </summary>
		public override string ToString()
		{
			if (dfn == null)
			{
				return "null";
			}
			string name = "???";
			if (빻() != null)
			{
				name = 빻().get_Name()!.ToString()!;
			}
			sg_잗 dzn = sg_잗.dzn;
			dzn.빰(name);
			dzn.빏('!');
			sg_졇.븹(뼶(), ref dzn);
			dzn.뺧(뽌() + 1);
			return dzn.ToString();
		}

		/// <summary>
		/// Derives the slot index from the owner through 뻴, so dfp matches dfo.
		/// </summary>
		internal qs(sg_쏏 A_0, int A_1)
		{
			dfn = A_0;
			dfo = A_1;
			dfp = A_0.뻴(A_1);
		}

		/// <summary>
		/// Takes the slot index as given; nothing ties dfp to dfo, so the caller must pass the
		/// matching slot.
		/// </summary>
		internal qs(sg_쏏 A_0, int A_1, int A_2)
		{
			dfn = A_0;
			dfo = A_1;
			dfp = A_2;
		}

		internal void 샣()
		{
			int num = 뽢();
			뽸()[num].비(뻿(), 뽌());
		}

		internal bool 븹(ref sg_썀.hb A_0, ref double A_1)
		{
			int num = 뽢();
			return 뽸()[num].븹(ref 뽭()[num], ref A_0, ref A_1);
		}

		internal void 빚(ref qs A_0)
		{
			this = A_0;
		}

		[SpecialName]
		internal sg_썀.hn 샘()
		{
			int num = 뽢();
			return 뽸()[num].뺲();
		}

		internal void 비(out sg_잗 A_0)
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), ref 뽭()[num], out A_0);
		}

		/// <summary>
		/// Copies position and slot from the qq fields dfi and dfj without recomputing the slot.
		/// </summary>
		internal void 븹(sg_쏏 A_0, ref qq A_1)
		{
			dfn = A_0;
			dfo = A_1.dfi;
			dfp = A_1.dfj;
		}

		internal void 븹(sg_쏏 A_0, int A_1)
		{
			dfn = A_0;
			dfo = A_1;
			dfp = A_0.뻴(A_1);
		}

		/// <summary>
		/// Recomputes dfp from the current dfo through the owner's 뻴.
		/// </summary>
		internal void 샍()
		{
			dfp = dfn.뻴(dfo);
		}

		/// <summary>
		/// Cursors are equal when they share the owner by reference and have the same dfo; dfp is
		/// not compared, and GetHashCode likewise combines only owner and dfo.
		/// </summary>
		public override bool Equals(object? obj)
		{
			if (obj is qs)
			{
				qs qs = (qs)obj;
				return this.빏(ref qs);
			}
			return false;
		}

		internal void 샂()
		{
			int num = 뽢();
			뽸()[num].뺲(뻿());
		}

		public override int GetHashCode()
		{
			return sg_앱.븹(뽗().GetHashCode(), 뽌());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool 빏([System.Runtime.InteropServices.In][sg_비] ref qs A_0)
		{
			if (dfo == A_0.dfo)
			{
				return (object)dfn == (object)A_0.dfn;
			}
			return false;
		}

		internal void 삷()
		{
			int num = 뽢();
			뽸()[num].빚(뻿(), ref 뽭()[num]);
		}

		[SpecialName]
		internal int 사()
		{
			int num = 뽢();
			return 뽸()[num].뻴();
		}

		[SpecialName]
		internal qt[] 삡()
		{
			return 뻿().뼠();
		}

		[SpecialName]
		internal sg_씎 삖()
		{
			int num = 뽢();
			bool A_4;
			return 뽸()[num].븹(뻿(), out A_4);
		}

		[SpecialName]
		internal double 삋()
		{
			int num = 뽢();
			return 뽭()[num];
		}

		[SpecialName]
		internal sg_썀.hn 삀()
		{
			int num = 뽢();
			return 뽸()[num].뻓();
		}

		/// <summary>
		/// Steps forward one position, using the qt entry named by the current slot.
		/// </summary>
		internal void 쁵()
		{
			int num = 사();
			빚(num);
		}

		/// <summary>
		/// Advances only when A_0 has this same owner and position.
		/// </summary>
		internal void 비([System.Runtime.InteropServices.In][sg_비] ref qs A_0)
		{
			if ((object)dfn == (object)A_0.dfn && dfo == A_0.dfo)
			{
				쁵();
			}
		}

		/// <summary>
		/// Moves to the next position. Inside the span (dfo below dga), dfo and dfp rise together,
		/// matching qt's slot mapping slot = dgr + position - dgp. At the span's end it follows the
		/// next link 뾙(). A positive value is a table index, and the cursor lands on that entry's
		/// dfz. Zero clears dfn. A negative value reads the dyt of an entry in bucket list
		/// dyj[dgf]. It falls over to entry 1 of the next non-empty bucket, then to the bucket
		/// owner's 뾤(), which ends the walk when it is zero.
		/// </summary>
		internal void 빚(int A_0)
		{
			qt[] array = 삡();
			if (this.뽌() < array[A_0].dga)
			{
				dfo++;
				dfp++;
				return;
			}
			int num = array[A_0].뾙();
			if (num <= 0)
			{
				if (num == 0)
				{
					뾙();
					return;
				}
				int num2 = array[A_0].dgf;
				sg_윓 obj = array[A_0].뽸()!;
				sg_윓.ua.ub[] dyj = obj.dyj;
				// Link -2 reads entry 3; if the bucket holds fewer entries, the next bucket is
				// tried.
				int num3 = -num + 1;
				if (num3 < dyj[num2].빚())
				{
					num = dyj[num2].빏()[num3].dyt;
				}
				else if (++num2 < dyj.Length && dyj[num2].빚() != 0)
				{
					num = dyj[num2].빏()[1].dyt;
				}
				else
				{
					num = obj.뾤();
					if (num == 0)
					{
						뾙();
						return;
					}
				}
			}
			dfo = array[num].dfz;
			dfn = array[num].dfw;
			dfp = dfn!.뻴(dfo);
		}

		/// <summary>
		/// Like 빚(int), but past the span's end it tries each following entry at its dfy + 1 and
		/// accepts the first where that is still within dga; when the links run out at zero it
		/// clears dfn.
		/// </summary>
		internal void 빏(int A_0)
		{
			qt[] array = 삡();
			if (this.뽌() < array[A_0].dga)
			{
				dfo++;
				dfp++;
				return;
			}
			while ((A_0 = array[A_0].뾙()) != 0)
			{
				dfo = array[A_0].뺆();
				if (dfo <= array[A_0].dga)
				{
					dfn = array[A_0].dfw;
					dfp = dfn!.뻴(dfo);
					return;
				}
			}
			뾙();
		}

		internal void 쁪()
		{
			int num = 사();
			비(num);
		}

		/// <summary>
		/// Mirror of 빚(int). Inside the span dfo and dfp fall together. Otherwise the previous link
		/// 뾎() is followed, and the cursor lands on that entry's dga. A negative link reads the dyu
		/// of a bucket list entry. A zero link ends the walk when the entry has a bucket index (dgf
		/// not 255). Otherwise it reads the last entry of the bucket that the owner's 뻩() names,
		/// and ends when that bucket number is negative.
		/// </summary>
		internal void 비(int A_0)
		{
			qt[] array = 삡();
			if (this.뽌() > array[A_0].dfz)
			{
				dfo--;
				dfp--;
				return;
			}
			int num = array[A_0].뾎();
			if (num <= 0)
			{
				if (num != 0)
				{
					int num3 = array[A_0].dgf;
					sg_윓.ua.ub[] dyj = array[A_0].뽸()!.dyj;
					// Link -3 gives entry 2; link -1 gives 0, which falls back to the last entry
					// of the previous bucket, or ends the walk at bucket 0.
					int num4 = -num - 1;
					if (num4 > 0)
					{
						num = dyj[num3].빏()[num4].dyu;
					}
					else
					{
						int num5 = num3 - 1;
						if (num5 < 0)
						{
							뾙();
							return;
						}
						num = dyj[num5].빏()[dyj[num5].빚() - 1].dyu;
					}
				}
				else
				{
					if (array[A_0].뻈())
					{
						뾙();
						return;
					}
					sg_윓 obj = array[A_0].뽸()!;
					int num2 = obj.뻩();
					sg_윓.ua.ub[] dyj = obj.dyj;
					if (num2 >= 0)
					{
						num = dyj[num2].빏()[dyj[num2].빚() - 1].dyu;
					}
					else
					{
						뾙();
						return;
					}
				}
			}
			dfn = array[num].dfw;
			dfo = array[num].dga;
			dfp = dfn!.뻴(dfo);
		}

		/// <summary>
		/// Returns a copy moved one position forward; this cursor stays put.
		/// </summary>
		[SpecialName]
		internal qs 쁟()
		{
			qs result = this;
			result.빚(this.사());
			return result;
		}

		/// <summary>
		/// Picks the slot just before this position: the previous slot of the same span, else the
		/// last slot of the entry the previous link names, else the current slot itself when there
		/// is no link. It then reports whether that slot's 뻈() is false.
		/// </summary>
		[SpecialName]
		internal bool 쁔()
		{
			int num = this.사();
			sg_썀.hb[] array = this.뽸();
			int num2 = 뽢();
			qt[] array2 = this.삡();
			if (this.뽌() > array2[num].dfz)
			{
				num2--;
			}
			else if (array2[num].뾎() != 0)
			{
				qs qs = array2[array2[num].뾎()].뿱();
				array = qs.뽸();
				num2 = qs.뽢();
			}
			return !array[num2].뻈();
		}

		/// <summary>
		/// True when a previous position exists, either inside the span or through a non-zero
		/// previous link.
		/// </summary>
		[SpecialName]
		internal bool 쁉()
		{
			int num = this.사();
			qt[] array = this.삡();
			if (this.뽌() <= array[num].dfz)
			{
				return array[num].뾎() != 0;
			}
			return true;
		}

		[SpecialName]
		internal qs 쀾()
		{
			qs result = this;
			result.비(this.사());
			return result;
		}

		[SpecialName]
		internal bool 쀳()
		{
			int num = 뽢();
			return 뽸()[num].뼊();
		}

		/// <summary>
		/// The stored double is truncated to int before the cast to ValueError.
		/// </summary>
		[SpecialName]
		internal ValueError 쀨()
		{
			double num = 뽭()[뽢()];
			return (ValueError)(int)num;
		}

		[SpecialName]
		internal void 븹(ValueError A_0)
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), ref 뽭()[num], A_0);
		}

		/// <summary>
		/// Any non-zero stored double reads as true.
		/// </summary>
		[SpecialName]
		internal bool 쀝()
		{
			double num = 뽭()[뽢()];
			return num != 0.0;
		}

		[SpecialName]
		internal void 븹(bool A_0)
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), ref 뽭()[num], A_0);
		}

		internal void 븹(ref sg_잗 A_0)
		{
			int num = 뽢();
			뽸()[num].븹(빻(), ref A_0, ref 뽭()[num]);
		}

		/// <summary>
		/// Skips the call when the slot's kind is sg_썀.hn.비.
		/// </summary>
		internal void 쀒()
		{
			int num = 뽢();
			if (뽸()[num].뺲() != sg_썀.hn.비)
			{
				뽸()[num].빏(뻿(), ref 뽭()[num]);
			}
		}

		[SpecialName]
		internal bool 쀇()
		{
			int num = 뽢();
			return 뽸()[num].뺽();
		}

		/// <summary>
		/// Hands owner and position to A_0.dnm before the slot handles A_0.
		/// </summary>
		internal void 빏(ref sg_쓌.rs A_0)
		{
			A_0.dnm.비(뽗(), 뽌());
			int num = 뽢();
			뽸()[num].빰(ref A_0);
		}

		internal void 뿼()
		{
			int num = 뽢();
			뽸()[num].뺑();
		}

		[SpecialName]
		internal bool 뿱()
		{
			int num = 뽢();
			return 뽸()[num].뻈();
		}

		internal int 뿦()
		{
			int num = 뽢();
			return 뽸()[num].뺆(뻿(), 뽌());
		}

		internal int 뿛()
		{
			int num = 뽢();
			return 뽸()[num].빻(뻿(), 뽌());
		}

		internal void 뿐()
		{
			int num = 뽢();
			뽸()[num].뺑(뻿(), 뽌());
		}

		internal int 뿅()
		{
			int num = 뽢();
			return 뽸()[num].빰(뻿(), 뽌());
		}

		[SpecialName]
		internal bool 뾺()
		{
			int num = 뽢();
			return 뽸()[num].빻(뻿());
		}

		/// <summary>
		/// A cursor is empty exactly when its owner is null; 뾙 below empties it.
		/// </summary>
		[SpecialName]
		internal bool 뾯()
		{
			return dfn == null;
		}

		[SpecialName]
		internal bool 뾤()
		{
			int num = 뽢();
			return 뽸()[num].빰(뻿());
		}

		internal void 뾙()
		{
			dfn = null;
		}

		internal void 뾎()
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), 뽌());
		}

		internal object? 뾃()
		{
			int num = 뽢();
			return 뽸()[num].빏(뻿(), 뽌(), ref 뽭()[num]);
		}

		/// <summary>
		/// Both arrays share the slot index dfp; on an empty cursor these accessors throw a
		/// NullReferenceException.
		/// </summary>
		[SpecialName]
		internal sg_썀.hb[] 뽸()
		{
			return dfn!.dfc.bhw;
		}

		[SpecialName]
		internal double[] 뽭()
		{
			return dfn!.dfd.bhw;
		}

		/// <summary>
		/// No edge or link is checked, so A_0 must keep the cursor inside its span.
		/// </summary>
		internal void 븹(int A_0)
		{
			dfo += A_0;
			dfp += A_0;
		}

		[SpecialName]
		internal int 뽢()
		{
			return dfp;
		}

		[SpecialName]
		internal sg_쏏 뽗()
		{
			return dfn!;
		}

		[SpecialName]
		internal int 뽌()
		{
			return dfo;
		}

		internal bool 비(ref sg_쓌.rs A_0)
		{
			int num = 뽢();
			return 뽸()[num].뺆(ref A_0);
		}

		/// <summary>
		/// Moves to the first position after the entry's marker dfy. If dfo is already past dfy,
		/// nothing moves. If dfy lies inside the span the cursor jumps to dfy + 1: with dfo 5, dfy
		/// 7 and dga 10 it moves by 3 to 8. Otherwise it re-enters at the next entry's dfz and
		/// checks again; with no link it empties and returns false.
		/// </summary>
		internal bool 뽁()
		{
			qt[] array = this.삡();
			while (true)
			{
				int num = array[this.사()].dfy;
				if (num < this.뽌())
				{
					return true;
				}
				if (num < array[this.사()].dga)
				{
					this.븹(num - this.뽌() + 1);
					return true;
				}
				int num2 = array[this.사()].뾙();
				if (num2 == 0)
				{
					break;
				}
				this.븹(array[num2].dfw!, array[num2].dfz);
			}
			뾙();
			return false;
		}

		[SpecialName]
		internal int 뼶()
		{
			return dfn!.dfh;
		}

		[SpecialName]
		internal bool 뼫()
		{
			int num = 뽢();
			return 뽸()[num].빚();
		}

		internal void 뼠()
		{
			int num = 뽢();
			뽸()[num].빏();
		}

		internal void 뼕()
		{
			int num = 뽢();
			뽸()[num].비();
		}

		[SpecialName]
		internal sg_쌵 뼊()
		{
			return dfn!.뺆();
		}

		[SpecialName]
		internal sg_졇 뻿()
		{
			return dfn!.빻();
		}

		internal void 뻴()
		{
			int num = 뽢();
			뽸()[num].빻();
		}

		internal void 뻩()
		{
			int num = 뽢();
			뽸()[num].뺜();
		}

		internal void 븹(sg_썋.썷 A_0)
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), A_0, 뽌(), ref 뽭()[num]);
		}

		/// <summary>
		/// Sets the entry's marker dfy to this position.
		/// </summary>
		internal void 뻞()
		{
			qt[] array = this.삡();
			array[this.사()].뻞(뽌());
		}

		/// <summary>
		/// True when this position is the entry's dfz or directly follows its marker.
		/// </summary>
		[SpecialName]
		internal bool 뻓()
		{
			qt[] array = this.삡();
			return array[this.사()].뺽(뽌());
		}

		internal void 븹(ref sg_쓌.rs A_0, ref sg_잗 A_1, ReferenceStyle A_2, bool A_3)
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), ref A_0, 뽌(), ref A_1, A_2, A_3);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool 뻈()
		{
			int num = 뽢();
			return 뽸()[num].빥(뻿(), 뽌());
		}

		internal bool 뺽()
		{
			int num = 뽢();
			return 뽸()[num].빚(뻿(), 뽌());
		}

		internal bool 뺲()
		{
			int num = 뽢();
			return 뽸()[num].빚(뻿(), 뽌());
		}

		/// <summary>
		/// Shared static cursor, also returned by qt.비(qs) when there is no next entry.
		/// </summary>
		[SpecialName]
		internal static qs 뺧()
		{
			return dfq;
		}

		[SpecialName]
		internal sg_윓 뺜()
		{
			int num = 뽢();
			return 뽸()[num].빥(뻿());
		}

		internal void 뺑()
		{
			int num = 뽢();
			뽸()[num].빚(뻿());
		}

		internal void 뺆()
		{
			int num = 뽢();
			뽸()[num].뺆();
		}

		[SpecialName]
		internal sg_썀 빻()
		{
			return dfn!.dfg;
		}

		internal T 븹<T>(sg_점<T> A_0)
		{
			int num = 뽢();
			return A_0(뻿(), ref 뽸()[num]);
		}

		internal void 븹(sg_젛 A_0)
		{
			int num = 뽢();
			A_0(뻿(), ref 뽸()[num]);
		}

		/// <summary>
		/// Copies position and slot but keeps this owner.
		/// </summary>
		internal void 븹(ref qs A_0)
		{
			dfo = A_0.dfo;
			dfp = A_0.dfp;
		}

		internal void 빰()
		{
			dfo++;
			dfp++;
		}

		internal void 빥()
		{
			dfo--;
			dfp--;
		}

		/// <summary>
		/// False when the owner's 뺲() is false; otherwise asks the block bik[뺜(dfo)] about dfo and
		/// dfp.
		/// </summary>
		[SpecialName]
		internal bool 빚()
		{
			if (!dfn!.뺲())
			{
				return false;
			}
			return dfn!.dfa.bik[뽗().뺜(dfo)].비(dfo, dfp);
		}

		internal void 븹(ref sg_쓌.rs A_0)
		{
			int num = 뽢();
			뽸()[num].뺧(ref A_0);
		}

		[SpecialName]
		internal sg_썋.od 빏()
		{
			int num = 뽢();
			return 뽸()[num].뺜(뻿());
		}

		internal void 븹(sg_썋.od A_0)
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), 뽌(), A_0);
		}

		internal void 비()
		{
			int num = 뽢();
			뽸()[num].븹(뻿(), ref 뽭()[num]);
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void 븹()
		{
		}

		static qs()
		{
		}
	}

	internal partial struct qt
	{
		internal const int dfr = 3;

		internal const int dfs = 6;

		internal const int dft = 0;

		internal const int dfu = 255;

		/// <summary>
		/// Optional bucket owner; together with dgf it decides how negative links are read, and dgf
		/// 255 means no bucket index.
		/// </summary>
		private sg_윓? dfv;

		/// <summary>
		/// Owner of the positions dfz..dga.
		/// </summary>
		internal sg_쏏? dfw;

		private sg_썋.od? dfx;

		/// <summary>
		/// Marker kept within dfz - 1 .. dga by the setters 빰, 빥 and 빚; dfz - 1 places it before
		/// the first position.
		/// </summary>
		internal int dfy;

		/// <summary>
		/// Inclusive first position; 뼠() gives the count dga - dfz + 1.
		/// </summary>
		internal int dfz;

		internal int dga;

		/// <summary>
		/// Previous link read by 뾎: positive is a table index, zero is none, negative names a
		/// bucket list entry.
		/// </summary>
		private int dgb;

		/// <summary>
		/// Next link read by 뾙, with the same encoding as dgb.
		/// </summary>
		private int dgc;

		internal ushort dgd;

		/// <summary>
		/// Bits 6 and 7 hold an sg_쓗 value; see 빰() and 븹(sg_쓗).
		/// </summary>
		internal byte dge;

		internal byte dgf;

		/// <summary>
		/// Formats the bracketed 뺆() name, the dfg name, an exclamation mark and the dfz..dga
		/// reference in R1C1 style, with dfh for both other coordinates.
		/// </summary>
		public override string? ToString()
		{
			if (dfw != null)
			{
				sg_잗 dzn = sg_잗.dzn;
				dzn.빏('[');
				dzn.빰(dfw!.뺆().get_Name());
				dzn.빏(']');
				dzn.빰(dfw!.dfg.get_Name());
				dzn.빏('!');
				뻿().븹(new sg_읠(dfz, 뽁(), dga, 뽁()), 0, 0, false, false, false, false, false, ReferenceStyle.R1C1, ref dzn);
				return dzn.ToString();
			}
			return "NULL";
		}

		/// <summary>
		/// Starts a fresh entry: dfy goes through the clamping setter, both links are zeroed, and
		/// 뺲() clears dgd.
		/// </summary>
		internal void 븹(sg_쏏 A_0, int A_1, int A_2, int A_3, sg_썋.od A_4)
		{
			dfw = A_0;
			dfx = A_4;
			dfz = A_1;
			dga = A_2;
			this.빰(A_3);
			dgc = (dgb = 0);
			this.뺲();
		}

		/// <summary>
		/// Builds an entry over A_2..A_3 from A_0's owner, od and flag fields. The od is shared, so
		/// 썀() is called on it, and 뺆(A_1) points every slot of the new span at table index A_1.
		/// </summary>
		internal void 븹(ref qt A_0, int A_1, int A_2, int A_3)
		{
			dfw = A_0.dfw;
			빏(A_0.빻());
			븹(A_0.빚());
			븹(A_0.빰());
			dfx = A_0.dfx;
			dfz = A_2;
			dga = A_3;
			this.빰(A_0.dfy);
			dgc = (dgb = 0);
			dfx!.썀();
			this.뺆(A_1);
		}

		internal void 쀒()
		{
			this = default(qt);
		}

		/// <summary>
		/// True when owner, od and bucket are null, the counted fields are zero, the 뻞() flag is
		/// false and 빰() is sg_쓗.븹.
		/// </summary>
		internal bool 쀇()
		{
			if (dfw == null && dfx == null && dfv == null && 빚() == 0 && 빻() == 0 && !뻞() && 빥() == 0)
			{
				return 빰() == sg_쓗.븹;
			}
			return false;
		}

		[SpecialName]
		internal qs 뿼()
		{
			return new qs(dfw!, dfz);
		}

		/// <summary>
		/// True when any of three differences is negative: dfy below A_0.dnm.dfi, or either byte
		/// from A_0.솞() below the matching byte of dfv. OR-ing the ints keeps the sign bit if any
		/// one is negative. dfv must be set.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool 븹(ref sg_쓌.rs A_0)
		{
			int num = dfy - A_0.dnm.dfi;
			return (num | ((int)A_0.솞().뼕() - (int)뽸()!.뼕()) | ((int)A_0.솞().뼊() - (int)뽸()!.뼊())) < 0;
		}

		internal bool 뼊(int A_0)
		{
			return dfy < A_0;
		}

		[SpecialName]
		internal qs 뿱()
		{
			return new qs(dfw!, dga);
		}

		internal void 뿦()
		{
			this.비(5);
		}

		internal bool 뻿(int A_0)
		{
			if (A_0 >= dfz)
			{
				return A_0 <= dga;
			}
			return false;
		}

		/// <summary>
		/// Returns false for every argument.
		/// </summary>
		internal bool 빏(sg_쏏.qs A_0)
		{
			return false;
		}

		internal void 뿛()
		{
			dfy = dga;
		}

		internal void 빏(int A_0, int A_1)
		{
			this.비(A_0, A_1, A_1);
		}

		/// <summary>
		/// Cuts A_1..A_2 out of the span of the entry at index A_0. Covering both ends empties the
		/// entry: the bucket and od are told, the struct is reset and A_0 goes back to eex.
		/// Covering one end moves that end, and a cut strictly inside splits the entry.
		/// </summary>
		internal void 비(int A_0, int A_1, int A_2)
		{
			if (A_1 <= dfz)
			{
				if (A_2 >= dga)
				{
					if (this.뽸() != null)
					{
						this.뽸()!.븹(A_0);
					}
					sg_졇 num = this.뻿();
					this.뽢()!.썬(num.eew);
					this.쀒();
					num.eex!.븹(A_0);
				}
				else
				{
					this.빥(A_2 + 1);
				}
			}
			else if (A_2 >= dga)
			{
				this.빚(A_1 - 1);
			}
			else
			{
				this.븹(A_0, A_1, A_2);
			}
		}

		/// <summary>
		/// Keeps the longer remainder here, so fewer slots are relinked. With dfz 10, dga 30 and a
		/// cut of 15..18, the left part (5) is shorter than the right (12), so 10..14 moves to a
		/// new entry and this one becomes 19..30.
		/// </summary>
		internal void 븹(int A_0, int A_1, int A_2)
		{
			if (A_1 - dfz >= dga - A_2)
			{
				this.비(A_0, A_2 + 1, A_1 - 1, dfw!.뺜(A_2 + 1));
			}
			else
			{
				this.븹(A_0, A_1 - 1, A_2 + 1, dfw!.뺜(A_1));
			}
		}

		/// <summary>
		/// Takes a fresh index from eex and gives it A_1..dga with this od (hence 썀()). The entry
		/// at A_0 then ends at A_2, the new slots are relinked to the new index, and the bucket is
		/// told.
		/// </summary>
		internal void 비(int A_0, int A_1, int A_2, int A_3)
		{
			int num = this.뻿()!.eex!.빚();
			qt[] array = this.뻿()!.뼠();
			array[num].븹(dfw!, A_1, dga, dfy, 뽢()!);
			뽢()!.썀();
			array[A_0].빚(A_2);
			array[num].븹(num, A_3);
			if (this.뽸() != null)
			{
				this.뽸()!.비(num, A_0, false, false);
			}
		}

		/// <summary>
		/// Left-hand mirror: the new entry covers dfz..A_1 with its marker capped at A_1, and the
		/// entry at A_0 starts at A_2.
		/// </summary>
		internal void 븹(int A_0, int A_1, int A_2, int A_3)
		{
			int num = this.뻿()!.eex!.빚();
			qt[] array = this.뻿()!.뼠();
			array[num].븹(dfw!, dfz, A_1, Math.Min(dfy, A_1), 뽢()!);
			뽢()!.썀();
			array[A_0].빥(A_2);
			array[num].븹(num, A_3);
			if (this.뽸() != null)
			{
				this.뽸()!.븹(num, A_0, false, false);
			}
		}

		/// <summary>
		/// Span and marker shift together, so dfy keeps its place relative to dfz.
		/// </summary>
		internal void 뻴(int A_0)
		{
			dfz -= A_0;
			dga -= A_0;
			dfy -= A_0;
		}

		internal void 뻩(int A_0)
		{
			dfz += A_0;
			dga += A_0;
			dfy += A_0;
		}

		/// <summary>
		/// Next cursor: one step inside the span, else the next entry's start, else the shared
		/// static cursor.
		/// </summary>
		internal sg_쏏.qs 비(sg_쏏.qs A_0)
		{
			if (A_0.뽌() < dga)
			{
				A_0.빰();
				return A_0;
			}
			if (뾙() != 0)
			{
				return 뼶()[뾙()].뿼();
			}
			return sg_쏏.qs.뺧();
		}

		/// <summary>
		/// Previous cursor: one step back, else the previous entry's end, else an empty default
		/// cursor.
		/// </summary>
		internal sg_쏏.qs 븹(sg_쏏.qs A_0)
		{
			if (A_0.뽌() > dfz)
			{
				A_0.빥();
				return A_0;
			}
			if (뾎() != 0)
			{
				return 뼶()[뾎()].뿱();
			}
			return default(sg_쏏.qs);
		}

		internal void 뻞(int A_0)
		{
			dfy = A_0;
		}

		/// <summary>
		/// Acts only when the od's 뾙() is true.
		/// </summary>
		internal void 뿐()
		{
			if (뽢()!.뾙())
			{
				this.비(0);
				dfy = dfz - 1;
			}
		}

		internal void 뿅()
		{
			dfy = dfz - 1;
		}

		internal void 뾺()
		{
			this.뿅();
			this.뽸()!.빰();
		}

		/// <summary>
		/// Returns the next link, then resets the marker before dfz; the link itself is kept.
		/// </summary>
		internal int 뾯()
		{
			int num = dgc;
			dfy = dfz - 1;
			return num;
		}

		internal void 뾤()
		{
			this.뽢()!.쓁();
		}

		[SpecialName]
		internal int 뾙()
		{
			return dgc;
		}

		[SpecialName]
		internal void 뻓(int A_0)
		{
			dgc = A_0;
		}

		[SpecialName]
		internal int 뾎()
		{
			return dgb;
		}

		[SpecialName]
		internal void 뻈(int A_0)
		{
			dgb = A_0;
		}

		/// <summary>
		/// Attaches bucket A_0 with no bucket index and calls 쓁() on the od. It then joins the
		/// entry at A_1 with the previous entry and then the next, as 뺑 does, and returns the
		/// surviving index.
		/// </summary>
		internal int 비(sg_윓 A_0, int A_1)
		{
			this.비(0);
			dfv = A_0;
			dgf = byte.MaxValue;
			this.뽢()!.쓁();
			int num = 뾎();
			int num2 = 뾙();
			qt[] array = 뼶();
			if (num > 0 && array[num].뺜(A_1))
			{
				num = array[num].비(num, A_1);
			}
			else
			{
				num = A_1;
			}
			if (num2 > 0 && array[num].뺜(num2))
			{
				num = array[num].비(num, num2);
			}
			return num;
		}

		/// <summary>
		/// Same setup, then joins through 뺑(A_1); the resulting index is discarded.
		/// </summary>
		internal void 븹(sg_윓 A_0, int A_1, bool A_2)
		{
			if (A_2)
			{
				this.비(0);
			}
			dfy = dfz - 1;
			dfv = A_0;
			dgf = byte.MaxValue;
			this.뽢()!.쓁();
			this.뺑(A_1);
		}

		internal void 븹(sg_윓 A_0)
		{
			dfv = A_0;
			dgf = byte.MaxValue;
		}

		internal void 븹(sg_윓 A_0, bool A_1, int A_2)
		{
			if (A_1)
			{
				dfy = dfz - 1;
			}
			dfv = A_0;
			dgf = (byte)A_2;
		}

		internal void 븹(sg_윓 A_0, int A_1)
		{
			dfv = A_0;
			dgf = (byte)A_1;
		}

		internal void 뾃()
		{
			dfv = null;
			this.뻓(0);
			this.뻈(0);
		}

		[SpecialName]
		internal sg_윓? 뽸()
		{
			return dfv;
		}

		[SpecialName]
		internal sg_쏚 뽭()
		{
			return dfw!.dff;
		}

		[SpecialName]
		internal sg_썋.od? 뽢()
		{
			return dfx;
		}

		/// <summary>
		/// Calls 썀() on the new od before 썬 on the old one, then 뺲() clears dgd.
		/// </summary>
		[SpecialName]
		internal void 븹(sg_썋.od A_0)
		{
			A_0.썀();
			dfx!.썬(this.뼊());
			dfx = A_0;
			this.뺲();
		}

		internal bool 뺽(int A_0)
		{
			if (dfz != A_0)
			{
				return dfy + 1 == A_0;
			}
			return true;
		}

		/// <summary>
		/// Moves the entry to owner A_0 and caps dfy below A_1. When the bucket's 뼕() is at most 4,
		/// a Column type takes a new od from the owner's pool; other types call the bucket's 빥().
		/// dfv must be set.
		/// </summary>
		internal void 븹(sg_쏏 A_0, int A_1, int A_2)
		{
			dfw = A_0;
			if (dfy >= A_1)
			{
				dfy = A_1 - 1;
			}
			if ((int)this.뽸()!.뼕() <= 4)
			{
				if (this.뽸()!.뼕() == RENNOTIA.SS.PoolType.Column)
				{
					this.븹(((sg_윩)A_0.dfg).비(A_0.빻(), A_0.dfh));
				}
				else
				{
					this.뽸()!.빥();
				}
			}
		}

		/// <summary>
		/// When A_0 lies outside dfz..dga, the span collapses to that single position with dfy just
		/// before it.
		/// </summary>
		internal void 뺲(int A_0)
		{
			if (!this.뻿(A_0))
			{
				dfz = A_0;
				dga = A_0;
				dfy = A_0 - 1;
				if (this.뽸()!.뽭())
				{
					this.뽸()!.빥();
				}
			}
		}

		/// <summary>
		/// Acts only when an od is set; dgf becomes 0 here, so 뻈() is true afterwards.
		/// </summary>
		internal void 뽗()
		{
			if (뽢() != null)
			{
				dfv = null;
				dfy = dfz - 1;
				dgc = 0;
				dgb = 0;
				dgf = 0;
				this.븹(sg_쓗.븹);
			}
		}

		internal void 뺧(int A_0)
		{
			if (this.뽸() == null)
			{
				this.뼊()!.비(A_0);
			}
		}

		[SpecialName]
		internal bool 뽌()
		{
			return dfz == dga;
		}

		[SpecialName]
		internal int 뽁()
		{
			return dfw!.dfh;
		}

		[SpecialName]
		internal qt[] 뼶()
		{
			return dfw!.빻().뼠();
		}

		[SpecialName]
		internal bool 뼫()
		{
			return dfy == dga;
		}

		/// <summary>
		/// Decides whether entry A_0 can be joined on. It must start at dga + 1 and share owner,
		/// od, bucket and dgf. Its marker must not pass dga unless this marker already sits at dga.
		/// Its end must not exceed the 븹() limit of the block holding dfz, so a joined span stays
		/// within one block.
		/// </summary>
		internal bool 뺜(int A_0)
		{
			qt[] array = 뼶();
			ref qt reference = ref array[A_0];
			if (reference.dfz - 1 == dga && reference.dfw == dfw && reference.뽢() == 뽢() && reference.뽸() == 뽸() && reference.dgf == dgf)
			{
				if (reference.dfy <= dga || this.뼫())
				{
					int num = dfw!.뺜(dfz);
					int num2 = dfw!.dfa!.bik[num].븹();
					return reference.dga <= num2;
				}
			}
			return false;
		}

		/// <summary>
		/// Joins this entry (index A_0) with neighbour A_1 and returns the survivor; the longer
		/// span survives, and a tie keeps A_0. The survivor takes the other's far edge, the larger
		/// 빥() value, and, depending on the 비() flag, its marker. The absorbed slots are relinked,
		/// the outer link's back-pointer is redirected whether it is a table index, the bucket head
		/// or a bucket list entry, and the absorbed index goes back to eex.
		/// </summary>
		internal int 비(int A_0, int A_1)
		{
			sg_졇 s = 뻿()!;
			sg_쓌 num = s.eew!;
			뽢()!.썬(num);
			qt[] array = s.뼠();
			ref qt reference = ref array[A_1];
			if (dga - dfz >= reference.dga - reference.dfz)
			{
				bool flag = this.비();
				dga = reference.dga;
				if (flag)
				{
					dfy = reference.dfy;
				}
				if (this.빥() < reference.빥())
				{
					this.비(reference.빥());
				}
				reference.뺆(A_0);
				this.뻓(reference.뾙());
				if (뾙() > 0)
				{
					array[뾙()].뻈(A_0);
				}
				else if (뾙() == 0)
				{
					this.뽸()!.비(A_0);
				}
				else
				{
					this.뽸()!.dyj[dgf].빏()[-뾙()].dyu = A_0;
				}
				reference.쀒();
				s.eex!.븹(A_1);
				return A_0;
			}
			reference.dfz = dfz;
			if (!this.비())
			{
				reference.dfy = dfy;
			}
			if (reference.빥() < this.빥())
			{
				reference.비(this.빥());
			}
			this.뺆(A_1);
			int num2 = 뾎();
			reference.뻈(num2);
			if (num2 > 0)
			{
				array[num2].뻓(A_1);
			}
			else if (num2 == 0)
			{
				this.뽸()!.빏(A_1);
			}
			else
			{
				this.뽸()!.dyj[dgf].빏()[-num2].dyt = A_1;
			}
			this.쀒();
			s.eex!.븹(A_0);
			return A_1;
		}

		/// <summary>
		/// Tries a join with the previous entry, then with the next, and returns the index that
		/// finally holds this span; with no join it returns A_0.
		/// </summary>
		internal int 뺑(int A_0)
		{
			int num = 뾎();
			int num2 = 뾙();
			qt[] array = 뼶();
			if (num > 0 && array[num].뺜(A_0))
			{
				num = array[num].비(num, A_0);
			}
			else
			{
				num = A_0;
			}
			if (num2 > 0 && array[num].뺜(num2))
			{
				num = array[num].비(num, num2);
			}
			return num;
		}

		[SpecialName]
		internal int 뼠()
		{
			return dga - dfz + 1;
		}

		[SpecialName]
		internal sg_쌵 뼕()
		{
			return dfw!.뺆();
		}

		[SpecialName]
		internal sg_쓌 뼊()
		{
			return dfw!.뺑();
		}

		[SpecialName]
		internal sg_졇 뻿()
		{
			return dfw!.빻();
		}

		[SpecialName]
		internal sg_썀 뻴()
		{
			return dfw!.dfg;
		}

		/// <summary>
		/// Grows the span by one position at either edge when A_1 is this od and there is no bucket
		/// index.
		/// </summary>
		internal bool 븹(int A_0, sg_썋.od A_1)
		{
			if (dfx == A_1 && !this.뻈())
			{
				if (A_0 == dfz - 1)
				{
					dfz = A_0;
					return true;
				}
				if (A_0 == dga + 1)
				{
					dga = A_0;
					return true;
				}
			}
			return false;
		}

		internal void 븹(sg_젛 A_0)
		{
			this.븹(dfz, dga, dfw!.뺜(dfz), A_0);
		}

		internal void 븹(int A_0, int A_1, sg_젛 A_2)
		{
			this.븹(A_0, A_1, dfw!.뺜(A_0), A_2);
		}

		/// <summary>
		/// Calls A_3 on the slot of each position A_0..A_1, mapped in block A_2 as slot = dgr +
		/// position - dgp; with dgp 100 and dgr 40, positions 102..104 visit slots 42..44.
		/// </summary>
		internal void 븹(int A_0, int A_1, int A_2, sg_젛 A_3)
		{
			sg_쏏.qy qy = dfw!.dfa!.bik[A_2];
			int num = A_0 - qy.dgp;
			int num2 = A_1 - qy.dgp;
			sg_썀.hb[] array = dfw!.dfc.bhw;
			while (num <= num2)
			{
				A_3(뻿(), ref array[qy.dgr + num++]);
			}
		}

		internal void 뺆(int A_0)
		{
			this.븹(A_0, dfw!.뺜(dfz));
		}

		/// <summary>
		/// Points every slot of the span at table index A_0 with the same mapping, after 븹(false).
		/// </summary>
		internal void 븹(int A_0, int A_1)
		{
			sg_쏏.qy qy = dfw!.dfa!.bik[A_1];
			qt[] array = 뼶();
			sg_썀.hb[] array2 = dfw!.dfc.bhw;
			int num = dfz - qy.dgp;
			int num2 = dga - qy.dgp;
			this.븹(false);
			while (num <= num2)
			{
				array2[qy.dgr + num++].븹(array, A_0);
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void 뻩()
		{
		}

		[SpecialName]
		internal bool 뻞()
		{
			return this.빏();
		}

		internal void 뻓()
		{
			this.븹(true);
		}

		/// <summary>
		/// Unlike 빰, this does not clamp, and it calls the bucket's 뻈() first.
		/// </summary>
		internal void 빻(int A_0)
		{
			this.뽸()!.뻈();
			dfy = A_0;
		}

		/// <summary>
		/// Clamps into dfz - 1 .. dga: with dfz 10 and dga 20, 5 becomes 9 and 25 becomes 20.
		/// </summary>
		internal void 빰(int A_0)
		{
			if (A_0 < dfz - 1)
			{
				A_0 = dfz - 1;
			}
			else if (A_0 > dga)
			{
				A_0 = dga;
			}
			dfy = A_0;
		}

		/// <summary>
		/// Raising the start pulls the marker up to at least A_0 - 1.
		/// </summary>
		internal void 빥(int A_0)
		{
			dfz = A_0;
			if (dfy < A_0 - 1)
			{
				dfy = A_0 - 1;
			}
		}

		/// <summary>
		/// Lowering the end caps the marker at A_0.
		/// </summary>
		internal void 빚(int A_0)
		{
			dga = A_0;
			if (dfy > A_0)
			{
				dfy = A_0;
			}
		}

		/// <summary>
		/// dgf 255 means no bucket index.
		/// </summary>
		[SpecialName]
		internal bool 뻈()
		{
			return dgf != byte.MaxValue;
		}

		/// <summary>
		/// Resets dgf to 255 but keeps dfv.
		/// </summary>
		internal void 뺽()
		{
			this.비(0);
			dfy = dfz - 1;
			dgf = byte.MaxValue;
		}

		internal void 뺲()
		{
			this.빏(0);
			this.븹(0);
		}

		internal void 뺧()
		{
			this.븹(3);
		}

		internal void 뺜()
		{
			this.빏(ushort.MaxValue);
			this.븹(3);
		}

		[SpecialName]
		internal bool 뺑()
		{
			return this.빚() < 3;
		}

		[SpecialName]
		internal int 뺆()
		{
			return dfy + 1;
		}

		[SpecialName]
		internal int 빻()
		{
			return dgd;
		}

		[SpecialName]
		internal void 빏(int A_0)
		{
			dgd = (ushort)A_0;
		}

		[SpecialName]
		internal sg_쓗 빰()
		{
			return (sg_쓗)(dge >> 6);
		}

		/// <summary>
		/// Mask -193 clears bits 6 and 7 before the new value is shifted in: dge 0x05 with value 2
		/// gives 0x85.
		/// </summary>
		[SpecialName]
		internal void 븹(sg_쓗 A_0)
		{
			dge = (byte)((dge & -193) | ((int)A_0 << 6));
		}

	}

}
