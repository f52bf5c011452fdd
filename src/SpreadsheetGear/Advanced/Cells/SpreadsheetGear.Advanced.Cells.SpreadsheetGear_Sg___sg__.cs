/*
 * Stores a column of cell entries as runs in dfa, each run having a type, a first offset dgp and a
 * first slot dgr in one of the typed stores: dfb for type 븹, dfc with the parallel dfd for type 비,
 * and dfe for types 빏 and 빚. Most readers walk a position struct pos in chunks of same-type rows
 * from iterator pairs such as 뻿/뻞 or 뻓/뻈, switch on the chunk's type and handle the whole chunk.
 * They then add the chunk length to pos.dnm.dfi and stop once it passes pos.dnz. For type 비, a
 * leading stretch of rows counted by 빥 is read in bulk from dfd, while later rows are handled one
 * entry at a time. Single-cell readers pick the type with 비(ref pos.dnm) and act on the slot at
 * pos.dnm.dfj.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using M = System.Math;

namespace SpreadsheetGear.Advanced.Cells
{
	internal partial class sg_쏏 : sg_셽
	{
		/// <summary>
		/// Seed for the run list, copied into dfa by 뻿 so that a fresh or reset instance starts
		/// with exactly one run, of type 빥, at offset 0.
		/// </summary>
		private static readonly sg_쏏.qy[] dez = new sg_쏏.qy[]
		{
			new sg_쏏.qy(sg_쏏.qw.빥, 0),
		};

		/// <summary>
		/// Run list; a run's dgp is its first offset and dgr its first slot in the store chosen by
		/// its type.
		/// </summary>
		internal sg_솴<sg_쏏.qy> dfa;
		/// <summary>
		/// Values read for type-븹 runs, indexed by slot.
		/// </summary>
		internal sg_솞<double, sg_쏏.qp> dfb;
		/// <summary>
		/// Entries for type-비 runs; dfd holds one double per entry at the same slot and is passed
		/// by ref next to each dfc entry.
		/// </summary>
		internal sg_솞<sg_썀.hb, sg_쏏.qp> dfc;
		internal sg_솞<double, sg_쏏.qp> dfd;
		/// <summary>
		/// Ints read for types 빏 and 빚 and in default branches: for 빏 an index into 뺜(), otherwise
		/// a value decoded by the static helpers 비, 빚 and 빏.
		/// </summary>
		internal sg_솞<int, sg_쏏.qp> dfe;

		internal readonly sg_쏚 dff;
		internal readonly sg_썀 dfg;

		/// <summary>
		/// Set from the constructor's capacity by 뻿 and passed as the version argument to the
		/// callbacks in the range walk.
		/// </summary>
		internal int dfh;

		internal sg_쏏(sg_쏚 owner, int capacity)
		{
			dff = owner;
			// Null when the owner is not a sg_썀; members that read dfg, such as 뺲 and the range
			// walk, need the owner to be one.
			dfg = owner as sg_썀;
			뻿(capacity);
		}

		internal int 뺽()
		{
			return dfa.빥();
		}

		/// <summary>
		/// Returns the run's own type when offset is not beyond the run's 븹() value, otherwise 빥.
		/// </summary>
		internal sg_쏏.qw 뺧(
			int offset,
			int index
		)
		{
			return
				offset <= dfa.bik[index].븹()
				? dfa.bik[index].dgs
				: sg_쏏.qw.빥;
		}

		/// <summary>
		/// Reads the dfe slot for offset (the run's dgr plus the distance from its dgp), picks an
		/// item of 뺜() with it and the element of that item's 빥() chosen by sg_잭.뺲, and returns
		/// that element's string.
		/// </summary>
		internal string 뺜(
			int offset,
			int index
		)
		{
			int eid = dfe.bhw[dfa.bik[index].dgr + (offset - dfa.bik[index].dgp)];
			sg_잭.uk func = 뺜()[eid];
			return func.빥()[sg_잭.뺲(eid)].븹(func);
		}

		/// <summary>
		/// Type-빚 slots split on the static 비 test of their dfe value; types not listed defer to
		/// the dfc entry.
		/// </summary>
		internal sg_썀.hn 빏(ref sg_쏏.qq info)
		{
			switch (info.빚)
			{
			case sg_쏏.qw.븹 : return sg_썀.hn.비;
			case sg_쏏.qw.빏 : return sg_썀.hn.빏;
			case sg_쏏.qw.빚 : return 비(dfe[info.dfj]) ? sg_썀.hn.빚 : sg_썀.hn.빥;
			default         : return dfc[info.dfj].뺲();
			}
		}

		internal SpreadsheetGear.ValueType 뼊(int offset)
		{
			return dfa.bik[뺜(offset)].븹(this, offset);
		}

		/// <summary>
		/// Resets every store and then puts the single run from dez back into dfa; dfd alone also
		/// gets a 빥 call.
		/// </summary>
		private void 뻿(int capacity)
		{
			dfh = capacity;
			dfb.빏();
			dfc.빏();
			dfd.빏();
			dfd.빥();
			dfe.빏();

			dfa.븹(dez);
		}

		/// <summary>
		/// Slot for offset is the run's dgr plus offset minus its dgp; a run starting at offset 10
		/// with dgr 4 gives slot 7 for offset 13.
		/// </summary>
		internal int 뻴(int offset)
		{
			int index = 뺜(offset);
			return dfa.bik[index].dgr + (offset - dfa.bik[index].dgp);
		}

		internal bool 뺲() => dfg.뾃();
		internal sg_쏏.qt[] 뺧() => dff.bvg.뼠();
		internal sg_잭 뺜() => dff.bvh;
		internal sg_쓌 뺑() => dff.비();
		internal sg_쌵 뺆() => dff.bvi;
		internal sg_졇 빻() => dff.bvg;

		/// <summary>
		/// Below the current run count dfa.비(index, 1) runs first; at or past it dfa.븹(index + 1)
		/// runs instead, and either way the item is then written at index.
		/// </summary>
		private void 븹(int index, sg_쏏.qy item)
		{
			if (index < dfa.빥())
				dfa.비(index, 1);
			else
				dfa.븹(index+1);
			dfa[index] = item;
		}

		/// <summary>
		/// Records a run of the given type at offset, then lets the run at dfa.뺜(offset) fill array
		/// from arrayOffset and returns its count.
		/// </summary>
		private int 븹<TValue, TInfo>(
			ref sg_솞<TValue, TInfo> array, int offset,
			sg_쏏.qw type, int srcOffset, int arrayOffset)
		where TInfo : struct, sg_솈
		{
			this.븹(offset, new sg_쏏.qy(type, srcOffset));
			return dfa.bik[dfa.뺜(offset)].비<TValue, TInfo>(this, ref array, arrayOffset);
		}

		private void 븹<TValue, TInfo>(
			ref sg_솞<TValue, TInfo> array, int offset,
			sg_쏏.qw type, int srcOffset, int arrayOffset, int arrayCnt)
		where TInfo : struct, sg_솈
		{
			this.븹(offset, new sg_쏏.qy(type, srcOffset, arrayOffset, arrayCnt));
		}

		internal bool 븹(ref sg_쏏.qx info, int offset)
		{
			return dfa.bik[뺜(offset)].븹(this, offset, ref info);
		}

		internal void 븹(int firstRow, int lastRow, bool inclIgnored,
			sg_썀.ey.ez.fa cb)
		{
			sg_쏏.qq info;
			sg_썀 calcDb = dfg;
			int version = dfh;
			// Rows come in chunks of one type, with info.dfi the current row and info.dfj its
			// slot; info.비() steps to the next row inside a chunk.
			for (int cnt = this.븹(out info, firstRow, lastRow); cnt != 0; cnt = this.븹(ref info, lastRow))
			{
				for (int i = 0; i < cnt; i++, info.비())
				{
					sg_썀.lr flags = calcDb.뼠(info.dfi);
					// Rows whose flags carry 비 are skipped unless inclIgnored is set.
					if (!inclIgnored && (flags & sg_썀.lr.비) != 0)
					{
						continue;
					}
					bool ccs;
					switch (info.빚)
					{
					case sg_쏏.qw.븹 : ccs = cb.뾙(info.dfi, version,
						dfb.bhw[info.dfj]); break;
					case sg_쏏.qw.비 : ccs = dfc.bhw[info.dfj].븹(
						빻(), info.dfi, cb, ref dfd.bhw[info.dfj]); break;
					case sg_쏏.qw.빏 :
						뺜().비(dfe.bhw[info.dfj], ref calcDb.bvg.efc);
						ccs = cb.뿦(info.dfi, version, calcDb.bvg.efc);
						break;
					case sg_쏏.qw.빚 :
						int value = dfe.bhw[info.dfj];
						ccs = 비(value) ? cb.뿱(info.dfi, version, 빚(value))
							: cb.뿼(info.dfi, version, 빏(value));
						break;
					default         : ccs = cb.뿛(info.dfi, version); break;
					}
					// Flag 비 is kept equal to the callback having returned false, and calcDb.븹 is
					// called only when that bit has to change.
					if (ccs)
					{
						if ((flags & sg_썀.lr.비) == 0)
						{
							continue;
						}
						flags &= ~sg_썀.lr.비;
					}
					else
					{
						if ((flags & sg_썀.lr.비) != 0)
						{
							continue;
						}
						flags |= sg_썀.lr.비;
					}
					calcDb.븹(info.dfi, flags);
				}
				// A chunk can reach past lastRow, so the walk stops here instead of fetching
				// another.
				if (info.dfi > lastRow)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Sums a per-row count: each type-빥 row adds 1, type-빏 rows add 뺜().빥 of their item,
		/// type-비 rows from the index 빥 returns onward add their entry's 뺧(), and other types add
		/// nothing.
		/// </summary>
		internal int 뽌(ref sg_쓌.rs pos)
		{
			int numRead = 0;

			for (
				int cnt = 뻓(ref pos);
				cnt != 0;
				cnt = 뻈(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.비 :
					for (
						int i = 빥(ref pos, cnt);
						i < cnt;
						i++)
					{
						numRead += dfc.bhw[pos.dnm.dfj + i].뺧();
					}
					break;

				case sg_쏏.qw.빏 :
					for (
						int i = 0;
						i < cnt;
						i++)
					{
						numRead += 뺜().빥(dfe.bhw[pos.dnm.dfj + i]);
					}
					break;

				case sg_쏏.qw.빥 :
					numRead += cnt;
					break;
				}
				pos.dnm.dfi += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}

			return numRead;
		}

		/// <summary>
		/// Single-cell form: dispatches on the type from 비(ref pos.dnm) and acts on the slot at
		/// pos.dnm.dfj.
		/// </summary>
		internal void 뽁(ref sg_쓌.rs pos)
		{
			switch (비(ref pos.dnm))
			{
			case sg_쏏.qw.븹:
				pos.뽁(dfb.bhw[pos.dnm.dfj]);
				break;

			case sg_쏏.qw.비:
				dfc.bhw[pos.dnm.dfj].뺲(ref pos, ref dfd.bhw[pos.dnm.dfj]);
				break;

			case sg_쏏.qw.빏:
				if (pos.dpk.뻴())
				{
					pos.쀇();
				}
				break;

			case sg_쏏.qw.빚:
				빰(ref pos, dfe.bhw[pos.dnm.dfj]);
				break;
			}
		}

		/// <summary>
		/// If 비(value) holds, 빚(value) gives a bool: with pos.dpk.뻴() true it sends 1.0 through
		/// pos.뽁 and false through pos.쀇(), otherwise it hands the bool to pos.빏. Any other value
		/// goes to pos.빏 decoded by 빏, followed by pos.쀇() when pos.dpk.뻴().
		/// </summary>
		internal static void 빰(ref sg_쓌.rs pos, int value)
		{
			if (비(value))
			{
				bool result = 빚(value);
				if (pos.dpk.뻴())
				{
					if (result)
					{
						pos.뽁(1.0);
					}
					else
					{
						pos.쀇();
					}
				}
				else
				{
					pos.빏(result);
				}
			}
			else
			{
				pos.빏(빏(value));
				if (pos.dpk.뻴())
				{
					pos.쀇();
				}
			}
		}

		/// <summary>
		/// Searches forward from row + 1 to endRow, passing direction 1 to each run, then backward
		/// from row - 1 to startRow with direction -1. A successful run updates row, and a backward
		/// hit also sets endRow to that row.
		/// </summary>
		internal bool 븹(
			ref sg_쓌.rs pos, ref int row, int startRow, ref int endRow, sg_썋.켧 matcher)
		{
			int offset = row + 1;
			int index = 뺜(offset);
			int idx2 = index;

			if (offset <= endRow)
			{
				// Continues while the run starts at or before endRow, stepping with dfa.뺑 and
				// stopping once the index reaches the end of dfa.bik.
				while (dfa.bik[index].dgp <= endRow)
				{
					if (dfa.bik[index].븹(ref pos, this, offset, endRow, matcher, ref row, 1))
					{
						return true;
					}

					if ((index = dfa.뺑(index)) >= dfa.bik.Length) break;
				}
			}

			offset = row - 1;
			if (offset >= startRow)
			{
				index = idx2;
				// Steps back from the starting run until one starts at or before offset, then
				// keeps searching backward while each run's 븹() value is at or after startRow.
				for (/**/; index > 0; index = dfa.빻(index))
				{
					if (dfa.bik[index].dgp <= offset)
					{
						while (dfa.bik[index].븹() >= startRow)
						{
							if (dfa.bik[index].븹(ref pos, this, offset, startRow, matcher, ref row, -1))
							{
								endRow = row;
								return true;
							}

							if ((index = dfa.빻(index)) <= 0) return false;
						}
						break;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Per-cell count: the dfc entry's 뺜 for type 비, 뺜().빥 of the item for 빏, 1 for 빥 and 0
		/// otherwise.
		/// </summary>
		internal int 뼶(ref sg_쓌.rs pos)
		{
			switch (비(ref pos.dnm))
			{
			case sg_쏏.qw.비:
				return dfc.bhw[pos.dnm.dfj].뺜(ref pos);

			case sg_쏏.qw.빏:
				return 뺜().빥(dfe.bhw[pos.dnm.dfj]);

			case sg_쏏.qw.빥:
				return 1;
			}

			return 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal int 빥(
			ref sg_쓌.rs pos, int cnt)
		{
			if (pos.뺜())
			{
				return 븹(dfc.bhw, 뺧(),
					pos.dnm.dfi, pos.dnm.dfj, cnt);
			}
			else
			{
				return 빚(ref pos, cnt);
			}
		}

		/// <summary>
		/// Returns the offset of the first row whose header passes 뻞(), or cnt if none does. A
		/// failing header makes rowRel jump to dga - rowOff + 1, so rowOff 100 and dga 104 give
		/// rowRel 5 next. A header's dga must be at or past the checked row, or rowRel would not
		/// grow.
		/// </summary>
		internal static int 븹(
			sg_썀.hb[] formula,
			sg_쏏.qt[] hdrs,
			int rowOff,
			int pos,
			int cnt)
		{
			int rowRel = 0;

			do
			{
				ref sg_쏏.qt hdr = ref hdrs[formula[pos + rowRel].뻴()];

				if (hdr.뻞())
				{
					return rowRel;
				}

				rowRel += hdr.dga - (rowOff + rowRel) + 1;
			}
			while (rowRel < cnt);

			return cnt;
		}

		/// <summary>
		/// When a header fails 븹(ref pos), the whole stretch up to its dfy is skipped; otherwise
		/// the entry's 빏 handles one row. remain drops to the rows passed so far at the first
		/// skipped header passing 뻞() or the first entry passing 뻩(). matchLength, which can exceed
		/// cnt after a skip, goes to pos.dnm.븹.
		/// </summary>
		private int 빚(
			ref sg_쓌.rs pos, int cnt)
		{
			int remain = cnt, matchLength = 0;

			while (true)
			{
				ref sg_쏏.qt hdr = ref 뺧()[
						dfc.bhw[pos.dnm.dfj].뻴()];
				if (!hdr.븹(ref pos))
				{
					if (hdr.뻞() && matchLength < remain)
					{
						remain = matchLength;
					}
					int skipped = hdr.dfy - pos.dnm.dfi + 1;
					pos.dnm.비(skipped);
					matchLength += skipped;
					if (matchLength >= cnt) break;
				}
				else
				{
					dfc.bhw[pos.dnm.dfj].빏(
						ref pos);
					if (dfc.bhw[pos.dnm.dfj].뻩()
						&& matchLength < remain)
					{
						remain = matchLength;
					}
					pos.dnm.비();
					if (++matchLength >= cnt) break;
				}
			}
			pos.dnm.븹(matchLength);
			return remain;
		}

		/// <summary>
		/// Groups type-비 rows needing no per-entry work and sends each group with its dfd values to
		/// pos.dpk in one call. matchEnd counts rows consumed and unmatchEnd marks where the
		/// pending group starts, so the group is the slots just before pos.dnm.dfj: unmatchEnd 2,
		/// matchEnd 6 and dfj 16 send slots 12 to 15.
		/// </summary>
		internal void 빏(
			ref sg_쓌.rs pos, int count)
		{
			int matchEnd = 0, unmatchEnd = 0;
			while (true)
			{
				int column = dfc.bhw[pos.dnm.dfj].뻴();
				sg_쏏.qt[] ns = 뺧();

				// Stretches matched by pos.dpk.뼠 or 뼫 send the pending group first, then move
				// unmatchEnd past themselves so their rows are never sent.
				if (pos.dpk.뼠 && ns[column].뽢().뾎()
					|| pos.dpk.뼫 && ns[column].뽢().뾃())
				{
					if (matchEnd > unmatchEnd)
					{
						pos.dpk.븹(
							dfd.bhw, pos.dnm.dfj
							- (matchEnd - unmatchEnd), matchEnd - unmatchEnd);
					}
					int cnt = ns[column].dga - pos.dnm.dfi + 1;
					pos.dnm.비(cnt);
					matchEnd += cnt;
					unmatchEnd = matchEnd;
					if (matchEnd >= count) break;
				}
				else
				{
					bool arrayMatch = pos.뺜();
					// With pos.뺜() the header's 뻞() alone decides and the stretch runs to dga;
					// otherwise the header must also fail 븹(ref pos) and the stretch runs to dfy.
					if (arrayMatch
						? !ns[column].뻞()
						: !ns[column].븹(ref pos) && !ns[column].뻞())
					{
						int cnt = (arrayMatch ? ns[column].dga : ns[column].dfy)
							- pos.dnm.dfi + 1;
						pos.dnm.비(cnt);
						matchEnd += cnt;
						if (matchEnd >= count) break;
					}
					else
					{
						if (matchEnd > unmatchEnd)
						{
							pos.dpk.븹(
								dfd.bhw, pos.dnm.dfj
								- (matchEnd - unmatchEnd), matchEnd - unmatchEnd);
						}
						dfc.bhw[pos.dnm.dfj].빚(ref pos, ref dfd.bhw[pos.dnm.dfj]);
						pos.dnm.비();
						matchEnd++;
						unmatchEnd = matchEnd;
						if (matchEnd >= count) break;
					}
				}
			}
			// A stretch can overshoot count, so pos steps back by the surplus to leave dfj at the
			// end of the count rows for the final group.
			if (matchEnd > count) pos.dnm.비(count - matchEnd);

			if (count > unmatchEnd)
			{
				pos.dpk.븹(
					dfd.bhw, pos.dnm.dfj
					- (count - unmatchEnd), count - unmatchEnd);
			}
		}

		/// <summary>
		/// Sends type-븹 values and the leading dfd stretch of type 비 in blocks and later 비 entries
		/// through their 뺧. Type 빏 sends one pos.쀇() per row when pos.dpk.뻴(), and other types go
		/// through 빰.
		/// </summary>
		internal void 뼫(ref sg_쓌.rs pos)
		{
			for (int cnt = 뻿(ref pos);
				cnt != 0;
				cnt = 뻞(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.븹:
					pos.빏(dfb.bhw, pos.dnm.dfj, cnt);
					break;

				case sg_쏏.qw.비:
					int matched = 빥(ref pos, cnt);
					if (matched != 0)
					{
						pos.빏(dfd.bhw, pos.dnm.dfj, matched);
					}
					for (int i = matched; i < cnt; i++)
					{
						dfc.bhw[pos.dnm.dfj + i].뺧(ref pos, ref dfd.bhw[pos.dnm.dfj + i]);
					}
					break;

				case sg_쏏.qw.빏:
					if (pos.dpk.뻴())
					{
						for (int i = 0; i < cnt; i++)
						{
							pos.쀇();
						}
					}
					break;

				default:
					for (int i = 0; i < cnt; i++)
					{
						빰(ref pos, dfe.bhw[pos.dnm.dfj + i]);
					}
					break;
				}
				pos.dnm.dfi += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}
		}

		internal void 븹(int offset, bool flag, out sg_잗 result)
		{
			dfa.bik[뺜(offset)].븹(this, offset, flag, out result);
		}

		internal void 븹(ref sg_쓌.rs pos, int offset, ref sg_잗 result, SpreadsheetGear.ReferenceStyle style, bool flag)
		{
			dfa.bik[뺜(offset)].븹(ref pos, this, offset, ref result, style, flag);
		}

		/// <summary>
		/// Type-빏 items and other dfe values are first evaluated with evaluator, which must be a
		/// sg_썋.썷 for these casts; collector.빰 then turns the evaluator state into what collector.솈
		/// receives.
		/// </summary>
		internal void 븹(ref sg_쓌.rs pos, sg_썋.켑 evaluator, sg_썋.mu collector)
		{
			for (int cnt = 뻿(ref pos);
				cnt != 0;
				cnt = 뻞(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.븹:
					collector.쑩(ref pos, dfb.bhw, pos.dnm.dfj, cnt);
					break;

				case sg_쏏.qw.비:
					int matched = 빥(ref pos, cnt);
					if (matched != 0)
					{
						collector.쑩(ref pos, dfd.bhw, pos.dnm.dfj, matched);
					}
					for (int i = matched; i < cnt; i++)
					{
						dfc.bhw[pos.dnm.dfj + i].븹(ref pos, evaluator, collector, ref dfd.bhw[pos.dnm.dfj + i]);
					}
					break;

				case sg_쏏.qw.빏:
					for (int i = 0; i < cnt; i++)
					{
						int eid = dfe.bhw[pos.dnm.dfj + i];
						sg_잭.uk func = 뺜()[eid];
						func.빥()[sg_잭.뺲(eid)].븹(func, (sg_썋.썷)evaluator);
						collector.솈(ref pos, collector.빰(ref pos, evaluator));
					}
					break;

				default:
					for (int i = 0; i < cnt; i++)
					{
						((sg_썋.썷)evaluator).븹(dfe.bhw[pos.dnm.dfj + i]);
						collector.솈(ref pos, collector.빰(ref pos, evaluator));
					}
					break;
				}
				pos.dnm.dfi += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}
		}

		/// <summary>
		/// For dfe values that evaluator flags with 뻴(), ValueError.Value is added instead of
		/// evaluator.뼶().
		/// </summary>
		internal void 븹(ref sg_쓌.rs pos, sg_썋.켑 evaluator, ref sg_썋.삋 accumulator)
		{
			for (int cnt = 뻿(ref pos);
				cnt != 0;
				cnt = 뻞(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.븹:
					for (int i = 0; i < cnt; i++)
					{
						accumulator.븹(dfb.bhw[pos.dnm.dfj + i]);
					}
					break;

				case sg_쏏.qw.비:
					int matched = 빥(ref pos, cnt);
					for (int i = 0; i < matched; i++)
					{
						accumulator.븹(dfd.bhw[pos.dnm.dfj + i]);
					}
					for (int i = matched; i < cnt; i++)
					{
						dfc.bhw[pos.dnm.dfj + i].븹(ref pos, evaluator, ref accumulator, ref dfd.bhw[pos.dnm.dfj + i]);
					}
					break;

				case sg_쏏.qw.빏:
					for (int i = 0; i < cnt; i++)
					{
						int eid = dfe.bhw[pos.dnm.dfj + i];
						sg_잭.uk func = 뺜()[eid];
						func.빥()[sg_잭.뺲(eid)].븹(func, (sg_썋.썷)evaluator);
						accumulator.븹(ref pos, ((sg_썋.썷)evaluator).뺽());
					}
					break;

				default:
					for (int i = 0; i < cnt; i++)
					{
						((sg_썋.썷)evaluator).븹(dfe.bhw[pos.dnm.dfj + i]);
						if (((sg_썋.썷)evaluator).뻴())
						{
							accumulator.븹(SpreadsheetGear.ValueError.Value);
						}
						else
						{
							accumulator.븹(evaluator.뼶());
						}
					}
					break;
				}
				pos.dnm.dfi += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}
		}

		/// <summary>
		/// Single-cell form of 뼕; for type 비, the entry's 빚 runs only when its 빻(ref pos) returns
		/// false.
		/// </summary>
		internal void 뼠(ref sg_쓌.rs pos)
		{
			switch (비(ref pos.dnm))
			{
			case sg_쏏.qw.븹:
				pos.dpk.븹(dfb.bhw[pos.dnm.dfj]);
				break;

			case sg_쏏.qw.비:
				if (!dfc.bhw[pos.dnm.dfj].빻(ref pos))
				{
					dfc.bhw[pos.dnm.dfj].빚(
						ref pos, ref dfd.bhw[pos.dnm.dfj]);
				}
				break;

			case sg_쏏.qw.빏:
				pos.dpk.빚(1);
				break;

			case sg_쏏.qw.빚:
				pos.dpk.븹(ref pos,
					dfe.bhw, pos.dnm.dfj, 1);
				break;
			}
		}

		internal void 뼕(ref sg_쓌.rs pos)
		{
			for (int cnt = 뻿(ref pos);
				cnt != 0;
				cnt = 뻞(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.븹:
					pos.dpk.븹(dfb.bhw, pos.dnm.dfj, cnt);
					break;

				case sg_쏏.qw.비:
					빏(ref pos, cnt);
					// 빏 steps pos.dnm through the rows itself, so cnt is zeroed and the shared dfi
					// += cnt adds nothing.
					cnt = 0;
					break;

				case sg_쏏.qw.빏:
					pos.dpk.빚(cnt);
					break;

				default:
					pos.dpk.븹(ref pos,
						dfe.bhw, pos.dnm.dfj, cnt);
					break;
				}
				pos.dnm.dfi += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}
		}

		/// <summary>
		/// Walks type-비 rows one header stretch at a time, comparing each header's 뽸() node with
		/// pos.솞(). It records nodes through pos.븹, updates pos.dok, dol, doh and doi, and returns
		/// whether anything changed. A nonzero stopAtFirst returns true at the first change or
		/// conflict.
		/// </summary>
		internal bool 븹(
			ref sg_쓌.rs pos,
			sg_썋.od shift, sg_썋.쎂 stopAtFirst)
		{
			bool changed = false;
			sg_쏏.qt[] ns = 뺧();
			for (
				int success = 뻴(ref pos);
				success != 0;
				success = 뻩(ref pos))
			{
				int globalEnd = pos.dnm.dfi + success;
				do
				{
					int column = dfc.bhw[pos.dnm.dfj].뻴();
					sg_윓 node = ns[column].뽸();
					int newEnd = ns[column].dga;
					int row = pos.dnm.dfi;
					// With pos.dnm.비() at the loop's end this moves past the header's dga, clipped
					// at pos.dnz: from row 10 with dga 14 and dnz 20 it steps 4 then 1, reaching
					// row 15.
					pos.dnm.비(M.Min(newEnd,
						pos.dnz) - row);
					if (node != null)
					{
						// A node with lower 뼕() and higher 뼊() than pos.솞() is recorded, as is a
						// different node whose 뼕() is not lower.
						if ((int)node.뼕() < (int)pos.솞().뼕())
						{
							if ((int)node.뼊() > (int)pos.솞().뼊())
							{
								pos.븹(node, column);
								if (stopAtFirst != 0) return true;
								changed = true;
							}
						}
						else if ((object)node == (object)pos.솞())
						{
							if (pos.doo == null)
							{
								if (ns[column].뻈())
								{
									if (!changed)
									{
										// Keeps the highest dgf in pos.dok with its column in
										// pos.dol; an equal dgf from another column clears
										// pos.dol.
										int offset = ns[column].dgf;
										if (offset > pos.dok)
										{
											pos.dol = column;
											pos.dok = offset;
										}
										else if (offset == pos.dok
											&& pos.dol != 0 && pos.dol != column)
										{
											pos.dol = 0;
										}
									}
								}
								else if (ns[column].빰() < sg_쓗.빚)
								{
									int column2 = pos.dnl.사();
									if (column != column2)
									{
										// Nonzero 빥() on column2 and nonzero 빰() on column is a
										// conflict and returns true at once.
										if (ns[column2].빥() != 0
											&& ns[column].빰() != 0)
										{
											return true;
										}
										changed = true;
										// Only a header not yet in state 빏 sets pos.doh, links
										// column2 to column through pos.솞() and moves to state 빏.
										if (ns[column].빰() != sg_쓗.빏)
										{
											pos.doh = true;
											pos.솞().븹(column2, column);
											ns[column].븹(sg_쓗.빏);
										}
										if (stopAtFirst != 0) return true;
									}
									else if (!changed)
									{
										changed = true;
										if (!pos.샹())
										{
											int firstRow = ns[column].dfz;
											int lastRow = ns[column].dga;
											// A column shift with cxy set that moves firstRow
											// lower, or a row shift whose 븹 accepts
											// firstRow..lastRow, sets pos.doi and undoes changed.
											sg_썋.츪 columnShift = shift as sg_썋.츪;
											if (columnShift != null)
											{
												if (columnShift.cxy && columnShift.븹(firstRow) < firstRow)
												{
													pos.doi = true;
													changed = false;
												}
											}
											else
											{
												// A hard cast: a shift that is neither sg_썋.츪 nor
												// sg_썋.oh throws here, and only a null shift reaches
												// the null check.
												sg_썋.oh rowShift = (sg_썋.oh)shift;
												if (rowShift != null && rowShift.븹(firstRow, lastRow))
												{
													pos.doi = true;
													changed = false;
												}
											}
										}
										if (changed && stopAtFirst != 0)
										{
											return true;
										}
									}
								}
								else
								{
									// States at or above sg_쓗.빚 either end the walk or set pos.dok
									// to 255 and clear pos.dol.
									if (stopAtFirst != 0)
									{
										return true;
									}
									pos.dok = 255;
									pos.dol = 0;
								}
							}
						}
						else
						{
							pos.븹(node, column);
							if (stopAtFirst != 0) return true;
							changed = true;
						}
					}
					pos.dnm.비();
				}
				while (pos.dnm.dfi < globalEnd);
				// The last jump can carry the position past globalEnd, so it steps back by the
				// surplus before the next chunk.
				if (globalEnd > pos.dnz) break;
				pos.dnm.비(globalEnd - pos.dnm.dfi);
			}
			return changed;
		}

		/// <summary>
		/// Returns true at the first type-비 row where the header's dga, clipped to lastRow, lies
		/// after its dfy. Without useHeaderState, skipFlagged lets entries whose 뻿() has flag 비 or
		/// 빚 pass. With it, only headers passing 뽢().뻞() count, either by that end test or by any
		/// entry's 빚() up to the end.
		/// </summary>
		internal bool 븹(bool useHeaderState, int firstRow, int lastRow, bool skipFlagged)
		{
			sg_쏏.qq info;
			int cnt = this.비(out info, firstRow, lastRow);
			while (cnt != 0)
			{
				if (info.빚 == sg_쏏.qw.비)
				{
					sg_쏏.qt[] ns = 뺧();
					if (!useHeaderState)
					{
						int i = 0;
						while (i < cnt)
						{
							int column = dfc.bhw[info.dfj + i].뻴();
							int end = M.Min(lastRow, ns[column].dga);
							if (end > ns[column].dfy)
							{
								if (skipFlagged
									&& (dfc.bhw[info.dfj + i].뻿()
									& (sg_썀.hb.hc.비 | sg_썀.hb.hc.빚)) != 0)
								{
									i++;
								}
								else
								{
									return true;
								}
							}
							else
							{
								// Rows are info.dfi + i; this moves i past end, so info.dfi 10, i
								// 0 and end 13 make row 14 the next one checked.
								i += end - (info.dfi + i) + 1;
							}
						}
					}
					else
					{
						int i = 0;
						while (i < cnt)
						{
							int column = dfc.bhw[info.dfj + i].뻴();
							int end = M.Min(lastRow, ns[column].dga);
							if (ns[column].뽢().뻞())
							{
								if (end > ns[column].dfy)
								{
									return true;
								}
								do
								{
									if (dfc.bhw[info.dfj + i].빚())
									{
										return true;
									}
									i++;
								}
								while (info.dfi + i <= end);
							}
							else
							{
								i += end - (info.dfi + i) + 1;
							}
						}
					}
				}
				// info.dfi moves only here, after the chunk, because rows inside it are addressed
				// as info.dfi + i.
				info.dfi += cnt;
				if (info.dfi > lastRow)
				{
					break;
				}
				cnt = this.비(ref info, lastRow);
			}
			return false;
		}

		/// <summary>
		/// Writes one double per row into values from index on; index moves with each chunk so the
		/// output stays contiguous.
		/// </summary>
		internal void 비(ref sg_쓌.rs pos, double[] values, int index)
		{
			for (int cnt = 뻓(ref pos);
				cnt != 0;
				cnt = 뻈(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.븹:
					sg_쇠.븹(dfb.bhw, pos.dnm.dfj, values, index, cnt);
					break;

				case sg_쏏.qw.비:
					int matched = 빥(ref pos, cnt);
					if (matched != 0)
					{
						sg_쇠.븹(dfd.bhw, pos.dnm.dfj, values, index, matched);
					}
					for (int i = matched; i < cnt; i++)
					{
						values[index + i] = dfc.bhw[pos.dnm.dfj + i].빰(ref pos, ref dfd.bhw[pos.dnm.dfj + i]);
					}
					break;

				case sg_쏏.qw.빏:
				case sg_쏏.qw.빥:
					pos.비(values, index, cnt);
					break;

				default:
					for (int i = 0; i < cnt; i++)
					{
						븹(ref pos, dfe.bhw[pos.dnm.dfj + i], ref values[index + i]);
					}
					break;
				}
				pos.dnm.dfi += cnt;
				index += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}
		}

		/// <summary>
		/// Always writes 0.0; a value passing 비 reports ValueError.Value only when pos.dpq is set,
		/// and any other value is decoded with 빏 for pos.빏.
		/// </summary>
		private static void 븹(ref sg_쓌.rs pos, int value, ref double result)
		{
			result = 0.0;
			if (비(value))
			{
				if (pos.dpq)
				{
					pos.빏(SpreadsheetGear.ValueError.Value);
				}
			}
			else
			{
				pos.빏(빏(value));
			}
		}

		internal void 븹(ref sg_쓌.rs pos, double[] values, int index)
		{
			switch (비(ref pos.dnm))
			{
			case sg_쏏.qw.븹:
				values[index] = dfb.bhw[pos.dnm.dfj];
				break;

			case sg_쏏.qw.비:
				values[index] = dfc.bhw[pos.dnm.dfj].빻(ref pos, ref dfd.bhw[pos.dnm.dfj]);
				break;

			case sg_쏏.qw.빏:
			case sg_쏏.qw.빥:
				pos.비(values, index, 1);
				break;

			default:
				븹(ref pos, dfe.bhw[pos.dnm.dfj], ref values[index]);
				break;
			}
		}

		/// <summary>
		/// found is false only in the default branch; evaluator results for 븹, 빚 and the default
		/// are negated, while results from the dfc entry and 뺜() are returned unchanged.
		/// </summary>
		internal int 븹(ref sg_쓌.rs pos,
			sg_썋.켑 evaluator, out bool found)
		{
			found = true;
			switch (비(ref pos.dnm))
			{
			case sg_쏏.qw.븹:
				return -evaluator.븹(ref pos, ref dfb.bhw[pos.dnm.dfj]);

			case sg_쏏.qw.비:
				return dfc.bhw[pos.dnm.dfj].빏(
					ref pos, evaluator, ref dfd.bhw[pos.dnm.dfj]);

			case sg_쏏.qw.빏:
				return 뺜().븹(dfe.bhw[pos.dnm.dfj], ref pos, evaluator);

			case sg_쏏.qw.빚:
				return -evaluator.비(ref pos, dfe.bhw[pos.dnm.dfj]);

			default:
				found = false;
				return -evaluator.뽢(ref pos);
			}
		}

		/// <summary>
		/// Returns the row of the first cell matching criteria, or -1; only types 비 and 빏 are
		/// tested, and other chunks are stepped over.
		/// </summary>
		internal int 빏(
			ref sg_쓌.rs pos,
			ref sg_잗 criteria)
		{
			sg_웜.tr errors = 0;
			// errors, filled once from criteria, picks which criteria overload the type-빏 rows
			// use.
			sg_웜.븹(ref criteria, ref errors);

			for (
				int cnt = 뻿(ref pos);
				cnt != 0;
				cnt = 뻞(ref pos))
			{
				switch (pos.dnm.빚)
				{
				case sg_쏏.qw.비:
					for (int i = 0; i < cnt;)
					{
						if (!pos.뺜())
						{
							dfc.bhw[pos.dnm.dfj].빰(ref pos);
						}

						// skipped is the rest of the header's stretch up to dfy, capped at the
						// rows left and at least 1: from row 20 with dfy 24 and 3 rows left it is
						// 3.
						int column = dfc.bhw[pos.dnm.dfj].뻴(), skipped =
							M.Max(M.Min(pos.솿()[column].dfy
								- pos.dnm.dfi + 1, cnt - i), 1);

						if (pos.솿()[column].뻞())
						{
							for (int j = 0; j < skipped; j++)
							{
								if (dfc.bhw[pos.dnm.dfj + j].븹(
									ref pos, ref criteria,
									errors, ref dfd.bhw[pos.dnm.dfj + j]))
								{
									return pos.dnm.dfi + j;
								}
							}
						}
						pos.dnm.비(skipped);
						i += skipped;
					}
					// The loop already moved pos.dnm, so cnt is zeroed to keep the shared advance
					// below from moving it again.
					cnt = 0;
					break;

				case sg_쏏.qw.빏:
					var func = 뺜();
					if (sg_웜.븹(errors))
					{
						for (int i = 0; i < cnt; i++)
						{
							int 함수항목인덱스 = dfe.bhw[pos.dnm.dfj + i];
							var fi = func[함수항목인덱스];
							if (fi.빥()[sg_잭.뺲(함수항목인덱스)]
								.븹(ref pos, fi, ref criteria))
							{
								return pos.dnm.dfi + i;
							}
						}
					}
					else
					{
						for (int i = 0; i < cnt; i++)
						{
							int 함수항목인덱스 = dfe.bhw[pos.dnm.dfj + i];
							var fi = func[함수항목인덱스];
							if (fi.빥()[sg_잭.뺲(함수항목인덱스)]
								.븹(ref pos, fi, ref criteria, errors))
							{
								return pos.dnm.dfi + i;
							}
						}
					}
					break;
				}
				pos.dnm.dfi += cnt;
				if (pos.dnm.dfi > pos.dnz) break;
			}
			return -1;
		}
	}
}
