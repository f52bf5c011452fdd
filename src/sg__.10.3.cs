/*
 * Implements three helpers nested in sg_炌. The struct md keeps a tagged value: cad selects the
 * kind (read by 槨), cac holds me flags, the double caa is reused as a number, an error code, a
 * boolean or an index, and cab indexes the workbook's 殑() array; its methods hand that value to a
 * visitor or push it onto context.dkw, some after refreshing it through 楠. The class mi stores
 * rectangular areas, reported as merged cells, in a gap-split array ordered by first row, and
 * answers overlap, containment, move, copy and save requests. The class mq owns a growable array
 * of mr.mt rules and a per-query nt state whose cache is borrowed and returned around each query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_炌 : sg_煩, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_瑷, ITab, sg_獸<sg_炌>
{
	internal partial struct md
	{
		/// <summary>
		/// Refreshes the value through 楠 first, then calls the visitor overload matching 槨(): kind
		/// 栌 passes caa as a number, 査 passes nothing, 栝 passes by reference the element at index
		/// 栌() of the array 栌(context.dmc) returns, 桐 passes a local copy of sg_皆.dvf, 栮 passes
		/// 椋(), and every other kind passes 桡(). Returns whatever the visitor returns.
		/// </summary>
		internal bool 査(ref sg_犛.wc context, ref sg_犛.vx visitor)
		{
			楠(ref context);
			switch (槨())
			{
			case mp.栌:
				return visitor.査(ref context, caa);
			case mp.査:
				return visitor.査(ref context);
			case mp.栝:
				return visitor.査(ref context, ref 栌(context.dmc)[栌()]);
			case mp.桐:
			{
				sg_皆 value = sg_皆.dvf;
				return visitor.査(ref context, ref value);
			}
			case mp.栮:
				return visitor.査(ref context, 椋());
			default:
				return visitor.査(ref context, 桡());
			}
		}

		/// <summary>
		/// Same dispatch without the 楠 refresh; kind 栝 indexes the array from 栝(sheet) instead of
		/// 栌(context.dmc).
		/// </summary>
		internal bool 査(ref sg_犛.wc context, sg_炌 sheet, ref sg_犛.vx visitor)
		{
			switch (槨())
			{
			case mp.栌:
				return visitor.査(ref context, caa);
			case mp.査:
				return visitor.査(ref context);
			case mp.栝:
				return visitor.査(ref context, ref 栝(sheet)[栌()]);
			case mp.桐:
			{
				sg_皆 value = sg_皆.dvf;
				return visitor.査(ref context, ref value);
			}
			case mp.栮:
				return visitor.査(ref context, 椋());
			default:
				return visitor.査(ref context, 桡());
			}
		}

		/// <summary>
		/// After refreshing, pushes the number (kind 栌) or calls context.dkw.栌() (kind 査), or
		/// passes 桡() to context.査 for kind 栿; other kinds leave the context unchanged.
		/// </summary>
		internal void 椭(ref sg_犛.wc context)
		{
			楠(ref context);
			switch (槨())
			{
			case mp.栌:
				context.dkw.査(caa);
				break;
			case mp.査:
				context.dkw.栌();
				break;
			case mp.栿:
				context.査(桡());
				break;
			}
		}

		/// <summary>
		/// Like 椭, but returns true only when context.dkw was used; kind 栿 still reports through
		/// context.査 and then returns false, as do all other kinds.
		/// </summary>
		internal bool 椾(ref sg_犛.wc context)
		{
			楠(ref context);
			switch (槨())
			{
			case mp.栌:
				context.dkw.査(caa);
				return true;
			case mp.査:
				context.dkw.栌();
				return true;
			case mp.栿:
				context.査(桡());
				break;
			}
			return false;
		}

		/// <summary>
		/// Same as 椭 without the 楠 refresh, so the value is used as it stands.
		/// </summary>
		internal void 楏(ref sg_犛.wc context)
		{
			switch (槨())
			{
			case mp.栌:
				context.dkw.査(caa);
				break;
			case mp.査:
				context.dkw.栌();
				break;
			case mp.栿:
				context.査(桡());
				break;
			}
		}

		/// <summary>
		/// Does nothing when workbook.棺() is zero or NeverRecalc is set. When eai.槗().dkn.dko.槹()
		/// holds, calls eai.椭 unless eai.樛() already held, then passes a sg_煘.vi built from the 梔()
		/// array entry's dea and index to eai.査 if that entry's 査(index) holds or this value's 栿
		/// flag is set; flag tells eai.査 whether the state was already on.
		/// </summary>
		internal void 棘(sg_督 workbook, int index)
		{
			if (workbook.棺() != 0 && !workbook.get_NeverRecalc())
			{
				sg_犛 eai = workbook.eai;
				if (eai.槗().dkn.dko.槹())
				{
					bool flag = eai.樛();
					if (!flag)
					{
						eai.椭();
					}
					sg_煘.vj[] array = workbook.殑();
					if (array[梔()].査(index) || 槹())
					{
						eai.査(new sg_煘.vi(array[梔()].dea, index), flag);
					}
				}
			}
		}

		/// <summary>
		/// Field-by-field equality over cab, cac, caa and cad; caa is compared as a double, so two
		/// NaN payloads never match.
		/// </summary>
		internal bool 査(ref md other)
		{
			if (cab == other.cab && cac == other.cac && caa == other.caa)
			{
				return cad == other.cad;
			}
			return false;
		}

		/// <summary>
		/// Refreshes only when context.沲() is false and the 梔() entry of context.梔() reports
		/// through 査 that this value needs it; 楱 then does the work.
		/// </summary>
		internal void 楠(ref sg_犛.wc context)
		{
			if (!context.沲() && context.梔()[梔()].査(ref context))
			{
				楱(ref context);
			}
		}

		internal sg_煘 椋(sg_督 workbook)
		{
			return workbook.殑()[cab].dea;
		}

		private void 栌(ref sg_犛.wc context)
		{
			context.dmd.査(椋(context.dmc), ref context.dkp);
		}

		[Conditional("DEBUG")]
		private void 査(ref sg_犛.wc context)
		{
		}

		/// <summary>
		/// Has context.dmd recompute from the 椋(context.dmc) object into context.dkp, then gives
		/// the context this struct by reference so it can update the stored value in place. 概
		/// performs the same two steps inline.
		/// </summary>
		internal void 楱(ref sg_犛.wc context)
		{
			栌(ref context);
			context.栌(ref this);
		}

		internal void 概(ref sg_犛.wc context)
		{
			context.dmd.査(椋(context.dmc), ref context.dkp);
			context.栌(ref this);
		}

		internal bool 榓(ref sg_犛.wc context)
		{
			return context.梔()[梔()].査(ref context);
		}

		internal mp 槨()
		{
			return (mp)cad;
		}

		private me 栿()
		{
			return (me)cac;
		}

		private void 査(me flags)
		{
			cac = (byte)flags;
		}

		/// <summary>
		/// Bit 0x8 of the me flags in cac; 樊 sets it and 樛 clears it without touching the other
		/// bits.
		/// </summary>
		internal bool 槹()
		{
			return (栿() & me.栿) != 0;
		}

		internal void 樊()
		{
			査(栿() | me.栿);
		}

		internal void 樛()
		{
			査(栿() & ~me.栿);
		}

		internal sg_炌 検(sg_督 workbook)
		{
			return workbook.殑()[cab].榤();
		}

		private sg_灻 査(sg_督 workbook)
		{
			return workbook.殑()[cab].楱();
		}

		private ValueError 栮()
		{
			return (ValueError)(int)caa;
		}

		private void 査(ValueError error)
		{
			caa = (int)error;
		}

		/// <summary>
		/// Booleans share caa with numbers: any nonzero value reads as true, and writing stores
		/// exactly 1.0 or 0.0.
		/// </summary>
		private bool 栝()
		{
			return caa != 0.0;
		}

		private void 査(bool value)
		{
			caa = (value ? 1.0 : 0.0);
		}

		/// <summary>
		/// Count pass: kinds 栌 and 査 each add one to totals.栝 (kind 栌 also pushes its number),
		/// while kind 栿 only reports 桡() through context.査 and adds nothing.
		/// </summary>
		internal void 査(ref sg_犛.wc context, ref sg_犛.vw totals)
		{
			switch (槨())
			{
			case mp.栌:
				context.dkw.査(caa);
				totals.栝 += 1.0;
				break;
			case mp.査:
				totals.栝 += 1.0;
				break;
			case mp.栿:
				context.査(桡());
				break;
			}
		}

		private int 栌()
		{
			return (int)caa;
		}

		private void 査(int index)
		{
			caa = index;
		}

		private bool 査()
		{
			return (栿() & me.栌) != 0;
		}

		[Flags]
		internal enum me
		{
			査 = 0x0,
			栌 = 0x1,
			栝 = 0x2,
			栮 = 0x4,
			栿 = 0x8,
			桐 = 0xffe0
		}
	}

	/// <summary>
	/// Live entries of items.axi sit at indices below axg and from axg + axh to the end, with axh
	/// unused slots between; items.栝(i) steps to the next live index. maxRowSpan only grows, to the
	/// largest 棘() added, so searches start FindFirst at first row row - maxRowSpan + 1 to include
	/// areas that begin above the queried row. changeCount rises on each add, move or removal.
	/// </summary>
	[DefaultMember("Item")]
	internal class mi : IComparer<sg_瘱>
	{
		private sg_炌 sheet;

		private sg_汝<sg_瘱> items;

		private int maxRowSpan;

		private int changeCount;

		internal mi(sg_炌 sheet)
		{
			this.sheet = sheet;
			items.栮();
		}

		internal sg_瘱 栌(int index)
		{
			return items.桡(index);
		}

		internal int 査()
		{
			return changeCount;
		}

		internal int 栌()
		{
			return items.栝();
		}

		internal void 栝(int count)
		{
			items.桲(count);
		}

		/// <summary>
		/// Appends at the end rather than at the binary-searched position 栝(sg_瘱) uses; FindFirst's
		/// binary search assumes entries ordered by 梶(), and 栝() hands this comparer to items.
		/// </summary>
		internal void 査(sg_瘱 area)
		{
			changeCount++;
			if (area.棘() > maxRowSpan)
			{
				maxRowSpan = area.棘();
			}
			items.査(area);
		}

		/// <summary>
		/// Classifies the block against overlapping areas: an overlapping area that fails 栌 throws,
		/// the first one for which 栿 holds returns mf.栿 at once, and otherwise the result is mf.栝
		/// if any area overlapped and mf.査 if none did.
		/// </summary>
		internal mf 査(int row1, int col1, int row2, int col2)
		{
			mf mf2 = mf.査;
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(row1 - maxRowSpan + 1); (i < axi.Length) && (axi[i].梶() <= row2); i = items.栝(i))
				{
					if (axi[i].桡(row1, col1, row2, col2))
					{
						if (!axi[i].栌(row1, col1, row2, col2))
						{
							throw new InvalidOperationException("Operation is not valid for a partial merged cell.");
						}
						if (axi[i].栿(row1, col1, row2, col2))
						{
							return mf.栿;
						}
						mf2 = mf.栝;
					}
				}
			}
			return mf2;
		}

		/// <summary>
		/// Grows the four bounds by every live area in one pass over both segments, skipping the
		/// gap, with no row-window limit.
		/// </summary>
		internal void 査(ref int row1, ref int col1, ref int row2, ref int col2)
		{
			sg_瘱[] axi = items.axi;
			int i;
			for (i = 0; i < items.axg; i++)
			{
				axi[i].栌(ref row1, ref col1, ref row2, ref col2);
			}
			for (i += items.axh; i < axi.Length; i++)
			{
				axi[i].栌(ref row1, ref col1, ref row2, ref col2);
			}
		}

		/// <summary>
		/// Collects overlapping areas into result, creating it only at the first hit, so result
		/// stays null when nothing overlaps. With skipDuplicates an area is dropped if it overlaps
		/// anything already in result, not only an exact copy.
		/// </summary>
		internal void 査(ref mi result, sg_瘱 area, bool skipDuplicates)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(area.梶() - maxRowSpan + 1); (i < axi.Length) && (axi[i].梶() <= area.棇()); i = items.栝(i))
				{
					if (!axi[i].桡(area.梶(), area.栮(), area.棇(), area.栿()))
					{
						continue;
					}
					if (result == null)
					{
						result = new mi(sheet);
					}
					if (!skipDuplicates || !result.栝(axi[i].梶(), axi[i].栮(), axi[i].棇(), axi[i].栿()))
					{
						result.栝(axi[i]);
					}
				}
			}
		}

		/// <summary>
		/// Widens the bounds by each stored area for which 栿(area) holds, testing against the
		/// original area rather than the growing bounds, and writes the union back only when it
		/// changed, returning true in that case.
		/// </summary>
		internal bool 査(ref sg_瘱 area)
		{
			bool result = false;
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				int num = FindFirst(area.梶() - maxRowSpan + 1);
				int row1 = area.梶();
				int col1 = area.栮();
				int row2 = area.棇();
				int col2 = area.栿();
				for (; (num < axi.Length) && (axi[num].梶() <= row2); num = items.栝(num))
				{
					if (axi[num].栿(area))
					{
						axi[num].栌(ref row1, ref col1, ref row2, ref col2);
					}
				}
				if (!area.栿(row1, col1, row2, col2))
				{
					area.桐(row1, col1, row2, col2);
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts areas lying within one row or column of the box, so touching areas also match,
		/// but only those whose top-left cell passes sheet.栮; the bounds grow in place, so later
		/// tests use the wider box.
		/// </summary>
		internal void 栌(ref int row1, ref int col1, ref int row2, ref int col2)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(row1 - maxRowSpan + 1); (i < axi.Length) && (axi[i].梶() - 1 <= row2); i = items.栝(i))
				{
					if (axi[i].棇() + 1 >= row1 && axi[i].栮() - 1 <= col2 && axi[i].栿() + 1 >= col1 && sheet.栮(axi[i].梶(), axi[i].栮()))
					{
						axi[i].栌(ref row1, ref col1, ref row2, ref col2);
					}
				}
			}
		}

		/// <summary>
		/// Returns 栌 for the first area that 栿 matches; true when none matches or the list is
		/// empty.
		/// </summary>
		internal bool 栌(sg_瘱 area)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(area.梶() - maxRowSpan + 1); i < axi.Length && axi[i].梶() <= area.棇(); i = items.栝(i))
				{
					if (axi[i].栿(area))
					{
						return axi[i].栌(area);
					}
				}
			}
			return true;
		}

		internal bool 査(int row, int col)
		{
			return 栮(row, col) >= 0;
		}

		internal bool 栌(int row, int col)
		{
			int num = 栮(row, col);
			if (num >= 0)
			{
				return items.axi[num].桐() != 1;
			}
			return false;
		}

		internal bool 栌(int row1, int col1, int row2, int col2)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(row1 - maxRowSpan + 1); (i < axi.Length) && (axi[i].梶() <= row2); i = items.栝(i))
				{
					if (axi[i].桡(row1, col1, row2, col2) && axi[i].桐() != 1)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True for a cell inside an area other than its top-left corner; with an area from (2,3)
		/// to (4,5), cell (2,3) gives false while (2,4) or (3,3) give true.
		/// </summary>
		internal bool 栝(int row, int col)
		{
			int num = 栮(row, col);
			if (num >= 0)
			{
				if (items.axi[num].梶() == row)
				{
					return items.axi[num].栮() != col;
				}
				return true;
			}
			return false;
		}

		internal bool 栝(int row1, int col1, int row2, int col2)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(row1 - maxRowSpan + 1); (i < axi.Length) && (axi[i].梶() <= row2); i = items.栝(i))
				{
					if (axi[i].桡(row1, col1, row2, col2))
					{
						return true;
					}
				}
			}
			return false;
		}

		internal IRange 査(IRange range)
		{
			int num = 栮(range.Row, range.Column);
			if (num < 0)
			{
				return range;
			}
			IRange result = new om(sheet, items.axi[num]);
			return result;
		}

		internal bool 査(int row, int col, ref sg_瘱 area)
		{
			int num = 栮(row, col);
			if (num >= 0)
			{
				area = items.axi[num];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the axi index of the area holding the cell, or -1. Areas come by rising first
		/// row, so the scan stops at the first one starting below row; an area is skipped when it
		/// ends above row or the column lies outside it.
		/// </summary>
		internal int 栮(int row, int col)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				int i = FindFirst(row - maxRowSpan + 1);
				while (i < axi.Length && axi[i].梶() <= row)
				{
					if (axi[i].棇() < row || axi[i].栿() < col || axi[i].栮() > col)
					{
						i = items.栝(i);
						continue;
					}
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Binary-searches the segment that can hold row: the part before the gap when its last
		/// first row is at least row, else the part after. Returns the lowest index whose 梶()
		/// equals row, otherwise the first index with a larger first row, or axi.Length when none
		/// is larger. For first rows 2, 5, 5, 9 and row 5 it returns the first 5; for row 6 it
		/// returns the 9.
		/// </summary>
		private int FindFirst(int row)
		{
			sg_瘱[] axi = items.axi;
			int i = 0;
			int num = items.axg - 1;
			if (num < 0 || axi[num].梶() < row)
			{
				i = items.axg + items.axh;
				num = axi.Length - 1;
				if (i > num)
				{
					return axi.Length;
				}
			}
			int num2;
			while (true)
			{
				num2 = i + num >> 1;
				if (axi[num2].梶() > row)
				{
					if ((num = num2 - 1) < i)
					{
						return num2;
					}
					continue;
				}
				if (axi[num2].梶() < row)
				{
					if ((i = num2 + 1) > num)
					{
						return items.栝(num2);
					}
					continue;
				}
				if (num2 <= i || axi[num2 - 1].梶() != row)
				{
					break;
				}
				num = num2 - 1;
			}
			return num2;
		}

		/// <summary>
		/// Inserts after any equal entries: the binary search moves low past entries comparing
		/// equal, so same-key areas keep insertion order.
		/// </summary>
		internal void 栝(sg_瘱 area)
		{
			changeCount++;
			if (area.棘() > maxRowSpan)
			{
				maxRowSpan = area.棘();
			}
			int low = 0;
			int num = 栌() - 1;
			while (low <= num)
			{
				int num2 = low + num >> 1;
				if (area.査(items.桡(num2)) < 0)
				{
					num = num2 - 1;
				}
				else
				{
					low = num2 + 1;
				}
			}
			items.査(low, ref area);
		}

		/// <summary>
		/// Removes each area overlapping the block, starting the scan at first row row1; after a
		/// removal the next index comes from items.栌 rather than items.栝.
		/// </summary>
		internal void 栮(int row1, int col1, int row2, int col2)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				int num = FindFirst(row1);
				while (num < axi.Length && axi[num].梶() <= row2)
				{
					if (axi[num].桡(row1, col1, row2, col2))
					{
						int num2 = items.桐(num);
						items.栌(num2, 1);
						changeCount++;
						num = items.栌(num2);
					}
					else
					{
						num = items.栝(num);
					}
				}
			}
		}

		/// <summary>
		/// Tiles areas that pass 栌 against the source block over the destination in steps of the
		/// source height and width. For source rows 0..1 and destination rows 10..15, copies are
		/// offset to start rows 10, 12 and 14, each inserted in order through 栝(sg_瘱). Matches are
		/// gathered into found before any insert, so copying within one list never rescans inserted
		/// areas.
		/// </summary>
		internal void 査(mi source, int srcRow1, int srcCol1, int srcRow2, int srcCol2, int dstRow1, int dstCol1, int dstRow2, int dstCol2)
		{
			if (source.栌() == 0)
			{
				return;
			}
			sg_瘱[] axi = source.items.axi;
			int num = source.FindFirst(srcRow1 - source.maxRowSpan + 1);
			if (num >= axi.Length)
			{
				return;
			}
			sg_渗<sg_瘱> found = default(sg_渗<sg_瘱>);
			found.栝();
			while (axi[num].梶() <= srcRow2)
			{
				if (axi[num].栌(srcRow1, srcCol1, srcRow2, srcCol2))
				{
					found.査(axi[num]);
				}
				if ((num = source.items.栝(num)) >= axi.Length)
				{
					break;
				}
			}
			if (found.査() != 0)
			{
				axi = found.栌();
				for (int row = dstRow1; row <= dstRow2; row += srcRow2 - srcRow1 + 1)
				{
					for (int j = dstCol1; j <= dstCol2; j += srcCol2 - srcCol1 + 1)
					{
						for (int k = 0; k < found.査(); k++)
						{
							sg_瘱 area = axi[k];
							area.栝(row - srcRow1, j - srcCol1);
							栝(area);
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves overlapping areas by the offsets; one whose shifted last row falls above row1 or
		/// shifted last column left of col1 is removed instead. With row1 = 10 and rowOffset = -5,
		/// an area on rows 12..13 would end at 8 and is deleted. The scan runs to the end of the
		/// list, not only to row2.
		/// </summary>
		internal void 査(int row1, int col1, int row2, int col2, int rowOffset, int colOffset)
		{
			if (栌() == 0)
			{
				return;
			}
			sg_瘱[] axi = items.axi;
			int i = FindFirst(row1 - maxRowSpan + 1);
			while (i < axi.Length)
			{
				sg_瘱 area = axi[i];
				if (area.桡(row1, col1, row2, col2))
				{
					changeCount++;
					int num = area.棇() + rowOffset;
					int num2 = area.栿() + colOffset;
					if (num < row1 || num2 < col1)
					{
						int num3 = items.桐(i);
						items.栌(num3, 1);
						i = items.栌(num3);
						continue;
					}
					axi[i].桐(area.梶() + rowOffset, area.栮() + colOffset, num, num2);
				}
				i = items.栝(i);
			}
		}

		internal void 栌(int row1, int col1, int row2, int col2, int rowOffset, int colOffset)
		{
			if (栌() != 0)
			{
				sg_瘱[] axi = items.axi;
				for (int i = FindFirst(row1 - maxRowSpan + 1); i < axi.Length && axi[i].梶() <= row2; i = items.栝(i))
				{
					if (axi[i].桡(row1, col1, row2, col2))
					{
						changeCount++;
						axi[i].栝(rowOffset, colOffset);
					}
				}
			}
		}

		internal void 栝()
		{
			items.査(this);
		}

		/// <summary>
		/// Writes areas whose first row is at most 65535 in records of at most 1027 areas, each
		/// record holding a count then first row, last row, first column and last column per area;
		/// 2500 such areas give records of 1027, 1027 and 446. Areas failing 椾 are counted and
		/// written by neither loop.
		/// </summary>
		internal void 査(sg_烲 writer)
		{
			int num = 0;
			sg_瘱[] axi = items.axi;
			for (int i = items.栌(0); (i < axi.Length) && (axi[i].梶() <= 65535); i = items.栝(i))
			{
				if (axi[i].椾())
				{
					num++;
				}
			}
			int num2 = items.栌(0);
			int num3 = 0;
			while (true)
			{
				int num4 = Math.Min(num - num3, 1027);
				if (num4 == 0)
				{
					break;
				}
				writer.査(sg_烲.uw.洩);
				writer.榵(num4);
				do
				{
					sg_瘱 area = axi[num2];
					num2 = items.栝(num2);
					if (area.椾())
					{
						writer.榵(area.梶());
						writer.榵(area.棇());
						writer.榵(area.栮());
						writer.榵(area.栿());
						num3++;
						num4--;
					}
				}
				while (num4 != 0);
				writer.梥();
			}
		}

		/// <summary>
		/// Emits a mergeCells element with a count attribute and one mergeCell child per live area,
		/// or nothing when the list is empty.
		/// </summary>
		internal void 査(sg_毄 writer)
		{
			int num = items.栌(0);
			sg_瘱[] axi = items.axi;
			if (num >= axi.Length)
			{
				return;
			}
			writer.栌("mergeCells");
			writer.査("count", 栌());
			int next;
			do
			{
				writer.栌("mergeCell");
				writer.査("ref", ref axi[num]);
				writer.桲();
				next = items.栝(num);
				num = next;
			}
			while (next < axi.Length);
			writer.桲();
		}

		int IComparer<sg_瘱>.Compare(sg_瘱 x, sg_瘱 y)
		{
			return x.査(y);
		}

		/// <summary>
		/// Forward-only cursor for row-by-row walks: cai is the first row of the area at position,
		/// or int.MaxValue when none remain, and position never moves back, so rows must be visited
		/// in ascending order.
		/// </summary>
		internal struct mj
		{
			internal int cai;

			private mi owner;

			private int position;

			internal void 査(mi merged, int row)
			{
				cai = int.MaxValue;
				if (merged.栌() != 0)
				{
					owner = merged;
					sg_瘱[] axi = merged.items.axi;
					int i = merged.FindFirst(row - merged.maxRowSpan + 1);
					if (i < axi.Length)
					{
						position = i;
						cai = axi[i].梶();
					}
				}
			}

			/// <summary>
			/// Walks forward from position until an area contains the cell; the caller must know
			/// one exists, since the loop has no end check.
			/// </summary>
			internal void 査(int row, int col, out int firstCol, out int lastCol)
			{
				sg_瘱[] axi = owner.items.axi;
				int i = position;
				while (!axi[i].栮(row, col))
				{
					i = owner.items.栝(i);
				}
				firstCol = axi[i].栮();
				lastCol = axi[i].栿();
			}

			/// <summary>
			/// First drops areas ending above row, moving position and cai with them, and returns
			/// false once the list ends or the next area starts below row. Then it scans for an
			/// area covering the cell without moving position, sets isMerged on a hit, and returns
			/// true only when that area spans more than one row.
			/// </summary>
			internal bool 査(int row, int col, ref bool isMerged)
			{
				sg_瘱[] axi = owner.items.axi;
				int i = position;
				int firstRow = cai;
				int lastRow = axi[i].棇();
				int firstCol = axi[i].栮();
				int lastCol = axi[i].栿();
				while (lastRow < row)
				{
					i = owner.items.栝(i);
					position = i;
					if (i >= axi.Length)
					{
						cai = int.MaxValue;
						return false;
					}
					firstRow = axi[i].梶();
					cai = firstRow;
					lastRow = axi[i].棇();
					firstCol = axi[i].栮();
					lastCol = axi[i].栿();
					if (firstRow > row)
					{
						return false;
					}
				}
				while (true)
				{
					if (lastRow >= row && lastCol >= col && firstCol <= col)
					{
						isMerged = true;
						return firstRow < lastRow;
					}
					i = owner.items.栝(i);
					if (i >= axi.Length)
					{
						return false;
					}
					firstRow = axi[i].梶();
					lastRow = axi[i].棇();
					firstCol = axi[i].栮();
					lastCol = axi[i].栿();
					if (firstRow > row)
					{
						return false;
					}
				}
			}
		}
	}

	internal partial class mq : IComparer<mr>
	{
		/// <summary>
		/// Current query state, swapped out and restored by the 査(..., out previous) and 査(ref nt)
		/// pair.
		/// </summary>
		private nt caj;

		/// <summary>
		/// Stamps from eai and coh, compared in 査 to decide when every rule and cache must be
		/// refreshed.
		/// </summary>
		private int cak;

		private long cal;

		private int cam;

		private int can;

		private int cao;

		/// <summary>
		/// Rules live in cap[0..can); cam counts additions and never decreases.
		/// </summary>
		private mr.mt[] cap;

		private sg_炌 caq;

		private nv car;

		internal mq(sg_炌 sheet)
		{
			caq = sheet;
		}

		/// <summary>
		/// Grows cap by about 1.7 times when full, with at least three slots: capacities run 3, 5,
		/// 8, 13.
		/// </summary>
		internal void 査(mr.mt rule)
		{
			cam++;
			if (cap == null || can == cap.Length)
			{
				mr.mt[] array = new mr.mt[Math.Max(3, can * 17 / 10)];
				if (cap != null)
				{
					sg_沐.査(cap, array, can);
				}
				cap = array;
			}
			int num = can;
			can = num + 1;
			cap[num] = rule;
		}

		internal void 栝()
		{
			for (int i = 0; i < can; i++)
			{
				cap[i].棘();
			}
		}

		/// <summary>
		/// Removes every rule for which 棇() holds; the index steps back after each removal because
		/// the next rule has shifted into the freed slot, as in the other removal loops here.
		/// </summary>
		internal void 栮()
		{
			for (int num = 0; num < can; num++)
			{
				if (cap[num].棇())
				{
					査(num);
					num--;
				}
			}
			栝(1);
		}

		internal void 査(int row1, int col1, int row2, int col2)
		{
			for (int i = 0; i < can; i++)
			{
				mr.mt rule = cap[i];
				rule.栌(row1, col1, row2, col2);
				if (!rule.棩())
				{
					査(i);
					i--;
				}
			}
		}

		internal void 査(om range)
		{
			for (int i = 0; i < range.潫(); i++)
			{
				sg_瘱 area = range.栝(i);
				査(area.梶(), area.栮(), area.棇(), area.栿());
			}
		}

		internal void 査(sg_欉 change)
		{
			for (int num = 0; num < can; num++)
			{
				mr.mt rule = cap[num];
				rule.査(change);
				if (!rule.棩())
				{
					査(num);
					num--;
				}
			}
		}

		internal void 栿()
		{
			while (can != 0)
			{
				mr.mt[] array = cap;
				mq mq = this;
				int num = can - 1;
				mq.can = num;
				array[num].榓();
			}
		}

		/// <summary>
		/// Clones every source rule over the full 1048576 by 16384 grid; cap is replaced by an
		/// array sized to the source count while can counts up from its present value, so the
		/// collection must be empty first.
		/// </summary>
		internal void 査(mq source)
		{
			int num = source.can;
			if (num == 0)
			{
				return;
			}
			cap = new mr.mt[num];
			sg_瘱 other = new sg_瘱(0, 0, 1048575, 16383);
			sg_炝.潼 copyContext = new sg_炝.潼(source.caq, caq, false, other, other, true, false);
			for (int i = 0; i < num; i++)
			{
				cap[i] = new mr.mt(caq);
				cap[i].査(copyContext, source.cap[i], true);
				can++;
			}
		}

		/// <summary>
		/// Brings rules overlapping the source block to the destination. Within the same collection
		/// a rule is adjusted in place; from another collection it is cloned through copyContext,
		/// built from the two blocks when null, added, and then adjusted.
		/// </summary>
		internal void 査(sg_炝.潼 copyContext, mq source, int srcRow1, int srcCol1, int srcRow2, int srcCol2, int dstRow1, int dstCol1, int dstRow2, int dstCol2)
		{
			int num = source.can;
			if (num == 0)
			{
				return;
			}
			if (copyContext == null)
			{
				copyContext = new sg_炝.潼(source.caq, caq, false, new sg_瘱(srcRow1, srcCol1, srcRow2, srcCol2), new sg_瘱(dstRow1, dstCol1, dstRow2, dstCol2), false, false);
			}
			for (int i = 0; i < num; i++)
			{
				mr.mt sourceRule = source.cap[i];
				if (!sourceRule.栝(srcRow1, srcCol1, srcRow2, srcCol2))
				{
					continue;
				}
				mr.mt targetRule = sourceRule;
				if (source != this)
				{
					targetRule = new mr.mt(caq);
					targetRule.査(copyContext, sourceRule, false);
					targetRule.栌(true);
					査(targetRule);
				}
				targetRule.査(sourceRule, srcRow1, srcCol1, srcRow2, srcCol2, dstRow1, dstCol1, dstRow2, dstCol2);
			}
		}

		/// <summary>
		/// Calls 榓 on the removed rule, shifts later rules down one slot and clears the freed last
		/// slot so cap keeps no stale reference.
		/// </summary>
		internal void 査(int index)
		{
			cap[index].榓();
			if (index + 1 < can)
			{
				sg_沐.査(cap, index + 1, cap, index, can - (index + 1));
			}
			mr.mt[] array = cap;
			mq mq = this;
			int num = can - 1;
			mq.can = num;
			array[num] = null;
		}

		/// <summary>
		/// Linear search by reference with no bounds check; the rule must be in cap.
		/// </summary>
		internal void 栌(mr.mt rule)
		{
			int num = 0;
			while (true)
			{
				if (cap[num] == rule)
				{
					査(num);
					break;
				}
				num++;
			}
		}

		internal void 査(int row1, int col1, int row2, int col2, int rowOffset, int colOffset)
		{
			for (int i = 0; i < can; i++)
			{
				mr.mt rule = cap[i];
				rule.査(row1, col1, row2, col2, rowOffset, colOffset);
				if (!rule.棩())
				{
					査(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Clears cal, forcing the next query to refresh, and clears the borrowed cache if held,
		/// otherwise the one kept by caj.栌.
		/// </summary>
		internal void 桐()
		{
			cal = 0L;
			if (caj.栝 != null)
			{
				caj.栝.椭();
				return;
			}
			nq.nr cache = caj.栌.栌();
			if (cache != null)
			{
				cache.椭();
			}
		}

		/// <summary>
		/// Starts a nested query: the current cache goes back to its holder, the old state is
		/// handed out in previous, and a fresh state begins.
		/// </summary>
		internal void 査(int row1, int col1, int row2, int col2, nv mode, out nt previous)
		{
			栌();
			previous = caj;
			caj = default(nt);
			査(row1, col1, row2, col2, mode);
		}

		/// <summary>
		/// When mode and car share any of bits 栌, 栝 or 栿, the bounds are first adjusted through the
		/// sheet's 棇, 棘, 棩 and 棺. When the eai or coh stamps differ from cak or cal, all caches are
		/// cleared and each rule's 梔 runs before the cache is borrowed.
		/// </summary>
		internal void 査(int row1, int col1, int row2, int col2, nv mode)
		{
			caj.栮 = mode;
			if ((mode & car & (nv.栌 | nv.栝 | nv.栿)) != 0)
			{
				row1 = caq.棇(row1);
				col1 = caq.棘(col1);
				row2 = caq.棩(row2);
				col2 = caq.棺(col2);
			}
			caj.cen = 査(row1, col1, row2, col2, mode, out caj.栿);
			if (caj.cen != null)
			{
				sg_督 coh = caq.coh;
				sg_犛 eai = coh.eai;
				if ((eai.樽() != cak && !eai.棇()) || cal != coh.橎())
				{
					桐();
					for (int i = 0; i < can; i++)
					{
						cap[i].梔();
					}
					if (!eai.棇())
					{
						cak = eai.機();
					}
					cal = coh.橎();
				}
				査();
			}
		}

		internal void 桡()
		{
			栌();
			caj.cen = null;
			caj.栮 = nv.査;
		}

		internal void 査(ref nt state)
		{
			caj = state;
			if (caj.査())
			{
				査();
			}
		}

		/// <summary>
		/// Returns the borrowed cache to caj.栌 and forgets it; 査() does the reverse, taking the
		/// cache and leaving null in the holder so only one state owns it.
		/// </summary>
		private void 栌()
		{
			if (caj.栝 != null)
			{
				caj.栌.栌(caj.栝);
				caj.栝 = null;
			}
		}

		private void 査()
		{
			if ((caj.栝 = caj.栌.栌()) != null)
			{
				caj.栌.査((nq.nr)null);
			}
		}

		/// <summary>
		/// A cached entry wins; otherwise each rule whose 梔() contains the cell adds itself when
		/// rule.査(entry) agrees, stopping after the first added rule for which 梶() holds. Entries
		/// are cached only in mode 棩, and the while loop runs at most once. flag reports entry.cej
		/// or the sheet's 浭().棇().
		/// </summary>
		private nq 査(int row, int col, ref bool flag)
		{
			nq entry = null;
			while (caj.cen != null)
			{
				if (caj.栝 != null)
				{
					entry = caj.栝.査(row, col);
					if (entry != null)
					{
						break;
					}
				}
				int num = caj.cen.梶();
				for (int i = 0; i < num; i++)
				{
					mr rule = caj.cen.桐(i);
					if (!rule.梔().査(row, col))
					{
						continue;
					}
					if (entry == null)
					{
						entry = new nq(row, col);
						if (caj.栮 == nv.棩)
						{
							if (caj.栝 == null)
							{
								caj.栝 = new nq.nr();
							}
							caj.栝.梃(entry);
						}
					}
					if (rule.梔().榤())
					{
						entry.cej = true;
					}
					if (rule.査(entry))
					{
						entry.査(rule);
						if (rule.梶())
						{
							break;
						}
					}
				}
				break;
			}
			if (entry != null)
			{
				flag = entry.cej || caq.浭().棇();
			}
			return entry;
		}

		/// <summary>
		/// Starting from last + 1, lets each rule's 梔().梶() lower the bound within first..num - 1
		/// and stops once it reaches first; without bits 栝, 栮 or 桐 in caj.栿 it returns last + 1.
		/// </summary>
		internal int 査(int first, int last, int index)
		{
			int num = last + 1;
			if ((caj.栿 & (nv.栝 | nv.栮 | nv.桐)) != 0)
			{
				int num2 = caj.cen.梶();
				for (int i = 0; i < num2; i++)
				{
					num = caj.cen.桐(i).梔().梶().査(first, num - 1, index);
					if (num == first)
					{
						break;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Applies, in the entry's rule order, the first primary format and the first secondary
		/// format found; pending tracks which of the two are still open, and the loop ends once
		/// both are set.
		/// </summary>
		internal void 査(int row, int col, ref sg_瞧 primary, ref sg_瞸 secondary, ref bool changed, ref bool flag)
		{
			if ((caj.栿 & (nv.栝 | nv.栮)) != 0)
			{
				nq entry = 査(row, col, ref flag);
				if (entry != null)
				{
					sg_渨<mr> rules = entry.栿();
					if (rules != null)
					{
						nu pending = nu.栌 | nu.栝;
						int num = rules.梶();
						for (int i = 0; i < num; i++)
						{
							mr rule = rules.桐(i);
							if ((pending & nu.栌) != 0)
							{
								mr.mw.栮 primaryFormat = rule.検();
								if (primaryFormat != null)
								{
									primaryFormat.査(entry, ref primary, ref changed);
									pending &= ~nu.栌;
								}
							}
							if ((pending & nu.栝) != 0)
							{
								mr.mw.栿 secondaryFormat = rule.椭();
								if (secondaryFormat != null)
								{
									secondaryFormat.査(entry, ref secondary, ref changed);
									pending &= ~nu.栝;
								}
							}
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}
	}
}
