/*
 * Supports a worksheet class. It deletes a block of cells and shifts the rest left or up, maps
 * error codes to ValueError values, and resolves the borders and patterns shared by neighbouring
 * cells. It also measures column widths and row heights, turns a distance back into a fractional
 * column or row, formats numbers, and finds hyperlinks. Columns are measured through the run lists
 * btj (widths) and bti (flags), and rows through bud (heights) and buc (flags). Each lookup
 * returns the end of the run that holds an index, so the loops jump to end + 1 instead of visiting
 * every index. Deletion moves the per-column stores bvk and bth, then passes the same row offset d
 * and column offset e to each dependent collection.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	internal void 븹(int A_0, int A_1, int A_2, int A_3, SpreadsheetGear.DeleteShiftDirection A_4)
	{
		// A_0..A_2 are the block's rows and A_1..A_3 its columns, so a counts columns and b counts
		// rows; columns 2..4 give a = 3.
		int a = A_3 - A_1 + 1;
		int b = A_2 - A_0 + 1;
		// d and e are the row and column offsets handed to the collections at the end; only the
		// one for the chosen direction becomes nonzero.
		int d = 0;
		int e = 0;
		this.빚(A_0, A_1, A_2, A_3, false);
		this.뺧(A_0, A_1, A_2, A_3);
		this.뺜(A_0, A_1, A_2, A_3);
		this.뺲(A_0, A_1, A_2, A_3);
		int g;
		if (A_4 == SpreadsheetGear.DeleteShiftDirection.Left)
		{
			// The band from the block's first column to the last column 16383 is passed, because
			// every cell right of the block moves.
			this.븹(A_0, A_1, A_2, 16383, false, true, true);
			e = -a;
			// The block spans all 1048576 rows, so whole columns go and the per-column run lists
			// and collections shift by a.
			if (b == 1048576)
			{
				this.btj.뺜(A_1, a);
				this.bti.뺜(A_1, a);
				this.btx.비(false);
				this.btk.뺆(A_1, a);
				for (int @as = 0; @as < this.bup.뺜(); @as++)
				{
					this.bup[@as].븹(A_1, a);
				}
				this.bux.비(A_1, a);
				// x counts the bvk columns to the right of the block; Length 10 and A_3 = 4 give x
				// = 5.
				int x = this.bvk.Length - 1 - A_3;
				int o;
				if (x > 0)
				{
					o = A_1;
					// Moves each column entry left by a and rewrites its dfh to the new index; the
					// loop after it fills the freed tail with new entries.
					while (o < A_1 + x)
					{
						sg_쏏 by = this.bvk[o + a];
						by.dfh = o;
						this.bvk[o] = by;
						o++;
					}
					while (o < this.bvk.Length)
					{
						this.bvk[o] = new sg_쏏(this, o);
						o++;
					}
				}
				// Calls 뺲 on the deleted columns' bth entries before the array copy writes over
				// them.
				o = A_1;
				while (o <= A_3 && o < this.bth.Length)
				{
					this.bth[o].뺲();
					o++;
				}
				int y = this.bth.Length - (A_3 + 1);
				if (y > 0)
				{
					sg_쇠.븹(this.bth, A_3 + 1, this.bth, A_1, y);
				}
				// Tail slots that still lie inside the deleted range get 뺲; every slot after that
				// is reset to default and set up again with 1048575.
				o = System.Math.Max(this.bth.Length - a, A_1);
				while (o <= A_3 && o < this.bth.Length)
				{
					this.bth[o].뺲();
					o++;
				}
				while (o < this.bth.Length)
				{
					this.bth[o] = default(sg_삋);
					this.bth[o].븹(this.bvi.뾤(), null, 1048575);
					o++;
				}
			}
			else
			{
				// Partial-height block: for each column, the rows A_0..A_2 are taken from the
				// column a places to the right, clipped to that column's stored length 빥().
				for (int dx = A_1; dx < this.bvk.Length; dx++)
				{
					int dy = 0;
					if (dx + a < this.bvk.Length)
					{
						sg_쏏 fr = this.bvk[dx + a];
						int id = System.Math.Min(A_2, fr.빥() - 1);
						if (id >= A_0 && fr.뺑(A_0, id))
						{
							dy = id - A_0 + 1;
							sg_쏏 @for = this.bvk[dx];
							@for.븹(fr, A_0, A_0, dy, dy, false, true, null, false, false, true);
							@for.빏(A_0, id);
						}
					}
					// Rows that could not be copied (dy < b) are handled by 븹 on the remaining b -
					// dy rows starting at A_0 + dy.
					if (dy < b)
					{
						this.bvk[dx].븹(A_0 + dy, b - dy, false);
					}
				}
				// The second pass covers every column up to the highest one in bth or reported by
				// btk.뻈().
				int @do = System.Math.Max(this.bth.Length - 1, this.btk.뻈());
				for (int @if = A_1; @if <= @do; @if++)
				{
					if (@if < this.bth.Length)
					{
						this.bth[@if].뺑(A_0, A_2);
					}
					for (int @in = A_0; @in <= A_2; @in++)
					{
						// Each cell takes the cell a columns to its right; 샘() supplies the value
						// past column 16383.
						sg_졝 @is = (@if <= 16383) ? this.뺽(@in, @if + a) : this.샘();
						// Writes only when the reference changes, and calls 비 on the column before
						// writing into bth.
						if (!object.ReferenceEquals(this.뺽(@in, @if), @is))
						{
							this.비(@if);
							this.bth[@if][@in] = @is;
						}
					}
				}
			}
			// Widening A_3 to the last column makes the notifications below cover the whole
			// shifted band.
			A_3 = 16383;
		}
		else
		{
			// Up shift: the band from the block down to the last row 1048575 is passed.
			this.븹(A_0, A_1, 1048575, A_3, true, false, true);
			d = -b;
			// Row run lists shift when the block spans all 16384 columns, or when bsw is set and
			// bsv.븹 accepts the block.
			if (a == 16384 || (this.bsw && this.bsv.븹(A_0, A_1, A_2, A_3)))
			{
				this.bud.뺜(A_0, b);
				this.buc.뺜(A_0, b);
				this.btx.븹(false);
				this.buf.뺆(A_0, b);
			}
			if (a == 16384)
			{
				for (int ns = 0; ns < this.bup.뺜(); ns++)
				{
					this.bup[ns].빏(A_0, b);
				}
				this.btq.빏(A_0, b);
			}
			// g is the last column to visit: the highest column in bvk, bth or btk.뻈(), capped at
			// A_3.
			g = System.Math.Max(this.bvk.Length, this.bth.Length) - 1;
			g = System.Math.Max(g, this.btk.뻈());
			if (g > A_3)
			{
				g = A_3;
			}
			for (int on = A_1; on <= g; on++)
			{
				if (a == 16384 || this.buf.빏(A_0, 1048575))
				{
					if (on < this.bth.Length)
					{
						this.bth[on].뺆(A_0, b);
					}
				}
				else
				{
					// Rebuilds the column in runs from A_0 down. Each piece takes the cell b rows
					// below and stores null when that cell equals the default, which is buf[op] or
					// else btk[on].
					this.비(on);
					int op = A_0;
					while (true)
					{
						sg_졝 @or = (op + b <= 1048575) ? this.뺽(op + b, on) : this.btk[on];
						sg_졝 @add = this.buf[op];
						if (@add == null)
						{
							@add = this.btk[on];
						}
						int @and = op;
						this.븹(ref @and, on);
						// A run is as long as the shorter of the runs starting at op and at op +
						// b. For example, op = 5 and b = 3, with @and = 20 and col = 12, give cap
						// = min(15, 4) = 4, so rows 5..8 are written.
						int cap = @and - op;
						int col = op + b;
						if (col < 1048576)
						{
							this.븹(ref col, on);
							if (cap > col - (op + b))
							{
								cap = col - (op + b);
							}
						}
						this.bth[on].븹(op, op + cap - 1, object.ReferenceEquals(@add, @or) ? null : @or);
						if (@and == 1048576)
						{
							break;
						}
						op += cap;
					}
				}
				if (on < this.bvk.Length)
				{
					// exc counts the column's stored rows that fall in the block; A_0 = 10, A_2 =
					// 19 and a stored length of 15 give exc = 5.
					int exc = System.Math.Min(A_2 + 1, this.bvk[on].빥()) - A_0;
					if (exc > 0)
					{
						this.bvk[on].비(A_0, exc);
					}
				}
			}
			// Widening A_2 to the last row makes the notifications below cover the whole shifted
			// band.
			A_2 = 1048575;
		}
		this.btt.비(A_0, A_1, A_2, A_3, d, e);
		this.buz.비(A_0, A_1, A_2, A_3, d, e);
		this.btl.비(A_0, A_1, A_2, A_3, d, e);
		this.btm.비(A_0, A_1, A_2, A_3, d, e);
		if (this.bsv != null)
		{
			// bsv gets the block's own extent, rebuilt from a and b, because A_2 or A_3 was
			// widened above.
			this.bsv.비(A_0, A_1, A_0 + b - 1, A_1 + a - 1, d, e);
		}
		new sg_썋.쌟(this, A_0, A_1, A_2, A_3, d, e).비();
		this.뾎(A_0, A_2);
		this.비(A_1, A_3, true);
	}
	internal bool 븹(sg_잗 A_0)
	{
		return this.bvg.뼕().비(ref this.btv, ref A_0);
	}
	/// <summary>
	/// Any sg_쓢 value not listed falls back to ValueError.NA.
	/// </summary>
	internal static SpreadsheetGear.ValueError 븹(sg_쓢 A_0)
	{
		switch (A_0)
		{
		case sg_쓢.븹:
			return SpreadsheetGear.ValueError.Null;
		case sg_쓢.빰:
			return SpreadsheetGear.ValueError.Num;
		case sg_쓢.빚:
			return SpreadsheetGear.ValueError.Ref;
		case sg_쓢.빏:
			return SpreadsheetGear.ValueError.Value;
		case sg_쓢.비:
			return SpreadsheetGear.ValueError.Div0;
		case sg_쓢.빻:
			return SpreadsheetGear.ValueError.NA;
		case sg_쓢.빥:
			return SpreadsheetGear.ValueError.Name;
		default:
			return SpreadsheetGear.ValueError.NA;
		}
	}
	internal void 븹(sg_썋.쌉 A_0)
	{
		// bug is optional; btl and btm always receive the value.
		if (this.bug != null)
		{
			this.bug.븹(A_0);
		}
		this.btl.븹(A_0);
		this.btm.븹(A_0);
	}
	internal void 비(out int A_0, out int A_1)
	{
		this.buy.뼶().븹(out A_0, out A_1);
	}
	internal int 빏(int A_0, int A_1, int A_2, int A_3, bool A_4)
	{
		return this.btt.븹(A_0, A_1, A_2, A_3, A_4);
	}
	internal SpreadsheetGear.IRange 비(SpreadsheetGear.IRange A_0)
	{
		return this.btt.븹(A_0);
	}
	internal void 븹(ref int A_0, ref int A_1)
	{
		this.btt.븹(ref A_0, ref A_1);
	}
	internal bool 뽗(int A_0, int A_1)
	{
		return this.btt.빚(A_0, A_1);
	}
	internal bool 빰(int A_0, int A_1, int A_2, int A_3)
	{
		return this.btt.비(A_0, A_1, A_2, A_3);
	}
	/// <summary>
	/// Resolves the top and left edges of cell (A_0, A_1), using row A_2 above it and column A_3 to
	/// its left. A neighbour border replaces the cell's own when its 븹 comparison returns a
	/// positive value. A_4 turns on a default line of style 뼕 or 뼲 in colour A_5 where no border
	/// exists. A_7 makes a filled pattern switch that line to 뼲.
	/// </summary>
	internal void 븹(int A_0, int A_1, int A_2, int A_3, bool A_4, SpreadsheetGear.Color A_5, SpreadsheetGear.Color A_6, bool A_7, out sg_쎣 A_8, out SpreadsheetGear.Color A_9, out sg_쎣 A_10, out SpreadsheetGear.Color A_11, ref bool A_12)
	{
		bool flag = A_4;
		bool flag2 = A_4;
		sg_쎮 topBorder = default(sg_쎮);
		sg_쎮 leftBorder = default(sg_쎮);
		bool flag3 = false;
		bool flag4 = false;
		SpreadsheetGear.Pattern pattern = SpreadsheetGear.Pattern.None;
		// Each neighbour is read only when its index lies within rows 0..1048575 and columns
		// 0..16383; a negative A_2 or A_3 skips it.
		if (A_0 <= 1048575 && A_1 <= 16383)
		{
			sg_졝 cell = this.뺽(A_0, A_1);
			pattern = cell.뽢().뻓();
			topBorder = cell.뽭()[SpreadsheetGear.BordersIndex.EdgeTop];
			leftBorder = cell.뽭()[SpreadsheetGear.BordersIndex.EdgeLeft];
			this.btl.븹(A_0, A_1, ref topBorder, ref flag3, ref leftBorder, ref flag4, ref pattern, ref A_12);
			if (A_7 && pattern != SpreadsheetGear.Pattern.None)
			{
				flag2 = (flag = false);
			}
		}
		if (A_2 >= 0 && A_1 <= 16383)
		{
			sg_졝 cellAbove = this.뺽(A_2, A_1);
			SpreadsheetGear.Pattern pattern2 = cellAbove.뽢().뻓();
			sg_쎮 bottomBorder = cellAbove.뽭()[SpreadsheetGear.BordersIndex.EdgeBottom];
			bool flag5 = false;
			this.btl.비(A_2, A_1, ref bottomBorder, ref flag5, ref pattern2, ref A_12);
			if (bottomBorder.븹(flag5, topBorder, flag3, this.bvi) > 0)
			{
				topBorder = bottomBorder;
			}
			if (A_7 && pattern2 != SpreadsheetGear.Pattern.None)
			{
				flag = false;
			}
		}
		if (A_3 >= 0 && A_0 <= 1048575)
		{
			sg_졝 cellLeft = this.뺽(A_0, A_3);
			SpreadsheetGear.Pattern pattern3 = cellLeft.뽢().뻓();
			sg_쎮 rightBorder = cellLeft.뽭()[SpreadsheetGear.BordersIndex.EdgeRight];
			bool flag6 = false;
			this.btl.븹(A_0, A_3, ref rightBorder, ref flag6, ref pattern3, ref A_12);
			if (rightBorder.븹(flag6, leftBorder, flag4, this.bvi) > 0)
			{
				leftBorder = rightBorder;
			}
			if (A_7 && pattern3 != SpreadsheetGear.Pattern.None)
			{
				flag2 = false;
			}
		}
		// A_6 is the colour used when the chosen border's 빚() is true.
		A_9 = (topBorder.빚() ? A_6 : topBorder.빏(this.bvi));
		A_11 = (leftBorder.빚() ? A_6 : leftBorder.빏(this.bvi));
		A_8 = topBorder.뺑();
		if (A_8 == sg_쎣.븹 && A_4)
		{
			A_8 = (flag ? sg_쎣.뼕 : sg_쎣.뼲);
			A_9 = A_5;
		}
		A_10 = leftBorder.뺑();
		if (A_10 == sg_쎣.븹 && A_4)
		{
			A_10 = (flag2 ? sg_쎣.뼕 : sg_쎣.뼲);
			A_11 = A_5;
		}
	}
	internal int 뻴(int A_0)
	{
		// Low three bits of the column's bti entry plus one, giving 1..8; an entry of 5 yields 6.
		return (int)(this.bti[A_0] & 7) + 1;
	}
	internal int 뽢()
	{
		return this.btx.빰();
	}
	internal int 븹(sg_즽 A_0, int A_1, int A_2, bool A_3)
	{
		// The result is the smaller of the limit from 븹 and, unless A_3 is set, the column width;
		// it is then capped by a size from the default style, and never drops below 0.
		int a = this.븹(A_0, A_1);
		int val = System.Math.Min(A_3 ? a : this.빚(A_0, A_2), a);
		sg_쓸 style = this.btk.뻓().뿅();
		int num = A_0.쥻(sg_쥏.뼶, style);
		int val2 = A_0.뺑(num);
		return System.Math.Max(System.Math.Min(val, val2), 0);
	}
	internal int 빥(sg_즽 A_0, int A_1)
	{
		return A_0.뺑(A_1 + 24);
	}
	internal int 빚(sg_즽 A_0, int A_1)
	{
		// Column index 16384, or a column for which 뺆 is true, measures 0.
		if (A_1 != 16384 && !this.뺆(A_1))
		{
			return A_0.뻞((int)this.btj[A_1]);
		}
		return 0;
	}
	internal int 빏(sg_즽 A_0, int A_1, int A_2)
	{
		int num = 0;
		int num2;
		do
		{
			num2 = A_2 + 1;
			// Each pass ends at whichever run, width or flags, finishes first. For columns 3..10,
			// with a width run ending at 5 and a flag run ending at 7, the passes cover 3..5, 6..7
			// and then 8..10.
			this.btj.븹(A_1, out var _, out var end, out var width);
			if (end + 1 < num2)
			{
				num2 = end + 1;
			}
			this.bti.븹(A_1, out var _, out end, out var flags);
			if (end + 1 < num2)
			{
				num2 = end + 1;
			}
			// Runs with flag bit 8 set add nothing.
			if ((flags & 8) == 0)
			{
				num += A_0.뻞((int)width) * (num2 - A_1);
			}
			A_1 = num2;
		}
		while (num2 <= A_2);
		return num;
	}
	internal double 빏(sg_즽 A_0, int A_1)
	{
		if (A_1 != 16384 && !this.뺆(A_1))
		{
			return A_0.뻈((int)this.btj[A_1]);
		}
		return 0.0;
	}
	internal double 비(sg_즽 A_0, int A_1)
	{
		// Unlike the method above, this one does not check 뺆.
		if (A_1 != 16384)
		{
			return A_0.뻈((int)this.btj[A_1]);
		}
		return 0.0;
	}
	internal double 비(sg_즽 A_0, int A_1, int A_2)
	{
		int num = 0;
		int num2;
		do
		{
			num2 = A_2 + 1;
			this.btj.븹(A_1, out var _, out var end, out var width);
			if (end + 1 < num2)
			{
				num2 = end + 1;
			}
			this.bti.븹(A_1, out var _, out end, out var flags);
			if (end + 1 < num2)
			{
				num2 = end + 1;
			}
			if ((flags & 8) == 0)
			{
				// Raw widths are summed and converted once at the end, whereas the int version
				// converts each run before multiplying.
				num += width * (num2 - A_1);
			}
			A_1 = num2;
		}
		while (num2 <= A_2);
		return A_0.뻈(num);
	}
	internal string 빰(int A_0, int A_1, bool A_2)
	{
		this.븹(A_0, A_1, A_2, out var text);
		// An empty text returns "" without calling ToString.
		if (text.뻿() == 0)
		{
			return "";
		}
		return text.ToString();
	}
	internal void 븹(int A_0, int A_1, bool A_2, out sg_잗 A_3)
	{
		base[A_1].븹(A_0, A_2, out A_3);
	}
	internal void 븹(sg_씃 A_0, double A_1, out sg_잗 A_2)
	{
		sg_씃 secondFormat = null;
		// The shared buffer efb is cleared first, because both the number and the percent branches
		// write into it.
		this.bvg.efb.뺲(0);
		// A date-style format applied to a date-range value uses entry 14, entry 19, or entry 14
		// followed by two spaces and entry 19.
		if (A_0.뺑() && sg_쒊.빏(A_1, this.bvi.get_Date1904()))
		{
			if (A_0.빥() || sg_쒊.비(A_1))
			{
				secondFormat = this.bvi.쀝()[19];
			}
			// When entry 19 exists but 뺜() or 빚() holds, entry 14 is printed first and entry 19 is
			// appended after it.
			if (secondFormat == null || A_0.뺜() || sg_쒊.빚(A_1, this.bvi.get_Date1904()))
			{
				A_0 = this.bvi.쀝()[14];
			}
			else
			{
				A_0 = secondFormat;
				secondFormat = null;
			}
		}
		else
		{
			// Percent formats multiply by 100 and append '%'; 0.25 becomes "25%".
			if (A_0.빻() && sg_뻈.뺑(A_1 * 100.0))
			{
				A_1 *= 100.0;
				this.bvg.efb.빏(A_1, 삋());
				this.bvg.efb.빏('%');
				A_2 = this.bvg.efb;
				return;
			}
			this.bvg.efb.빏(A_1, 삋());
			A_2 = this.bvg.efb;
			return;
		}
		sg_쓌.rr scope = base.비().뻴();
		// 뼫 and 뾃 bracket the use of the scope's writer.
		scope.dnk.뼫();
		sg_썋.썷 writer = scope.dnk.솈();
		writer.비(A_1);
		A_0.븹(this.bvi, writer, ref this.bvg.eev, 11, true);
		if (secondFormat != null)
		{
			writer.cvh.비(ref this.bvg.eev.뺲);
			writer.cvh.빰("  ");
			secondFormat.븹(this.bvi, writer, ref this.bvg.eev, 11, true);
			this.bvg.eev.뺲.븹(0, ref writer.cvh);
		}
		scope.dnk.뾃();
		A_2 = this.bvg.eev.빏();
	}
	private void 븹(int A_0, int A_1, int A_2, int A_3, ref double A_4, ref int A_5)
	{
		// Columns past the last bvk entry have no storage, so the range is clipped before each
		// column is visited.
		if (A_3 > this.bvk.Length - 1)
		{
			A_3 = this.bvk.Length - 1;
		}
		while (A_1 <= A_3)
		{
			this.bvk[A_1].븹(A_0, A_2, ref A_4, ref A_5);
			A_1++;
		}
	}
	internal void 븹(int A_0, int A_1, int A_2, int A_3, sg_쏥 A_4)
	{
		if (A_3 > this.bvk.Length - 1)
		{
			A_3 = this.bvk.Length - 1;
		}
		while (A_1 <= A_3)
		{
			this.bvk[A_1].븹(A_0, A_2, A_4);
			A_1++;
		}
	}
	internal void 븹(int A_0, int A_1, int A_2, int A_3, sg_쏰 A_4)
	{
		if (A_3 > this.bvk.Length - 1)
		{
			A_3 = this.bvk.Length - 1;
		}
		while (A_1 <= A_3)
		{
			this.bvk[A_1].븹(A_0, A_2, A_4);
			A_1++;
		}
	}
	internal void 븹(sg_쁵 A_0, sg_쏥 A_1)
	{
		// Applies the single-area overload to each area of A_0 in turn.
		sg_쁵.bd enumerator = new sg_쁵.bd(A_0);
		while (enumerator.빏())
		{
			enumerator.븹(out sg_읠 area);
			this.븹(area.뺽(), area.뼕(), area.뺲(), area.뼊(), A_1);
		}
	}
	internal void 븹(sg_쁵 A_0, sg_쏰 A_1)
	{
		sg_쁵.bd enumerator = new sg_쁵.bd(A_0);
		while (enumerator.빏())
		{
			enumerator.븹(out sg_읠 area);
			this.븹(area.뺽(), area.뼕(), area.뺲(), area.뼊(), A_1);
		}
	}
	/// <summary>
	/// Counts indices in A_1..A_2 whose run has flag bit 8 clear; for 0..9 with 4..5 flagged the
	/// result is 8.
	/// </summary>
	internal int 비(ref sg_삀 A_0, int A_1, int A_2)
	{
		int num = 0;
		do
		{
			A_0.븹(A_1, out int start, out int end, out int flags);
			if (start < A_1)
			{
				start = A_1;
			}
			if (end > A_2)
			{
				end = A_2;
			}
			if ((flags & 8) == 0)
			{
				num += end - start + 1;
			}
			A_1 = end + 1;
		}
		while (A_1 <= A_2);
		return num;
	}
	internal void 븹(ref sg_쓌.rs A_0, sg_썋.켑 A_1)
	{
		int dnx = A_0.dnx;
		int dnz = A_0.dnz;
		int dny = A_0.dny;
		int doa = A_0.doa;
		int num = this.비(ref this.buc, dnx, dnz);
		int num2 = this.비(ref this.bti, dny, doa);
		// When any row or column in the area is flagged, only the unflagged row-run by column-run
		// pieces are processed. Each piece is written at offsets num4 and num6 that count only the
		// rows and columns already copied. A_0 is overwritten with each piece's bounds.
		if (num != dnz - dnx + 1 || num2 != doa - dny + 1)
		{
			A_1.빏(num, num2);
			// The size is reported first; if no row or no column is left, nothing more is done.
			if (num * num2 == 0)
			{
				return;
			}
			int num3 = dnx;
			int num4 = 0;
			do
			{
				this.buc.븹(num3, out int rowStart, out int rowEnd, out int rowFlags);
				if (rowStart < num3)
				{
					rowStart = num3;
				}
				if (rowEnd > dnz)
				{
					rowEnd = dnz;
				}
				if ((rowFlags & 8) == 0)
				{
					int num5 = dny;
					int num6 = 0;
					do
					{
						this.bti.븹(num5, out int columnStart, out int columnEnd, out int columnFlags);
						if (columnStart < num5)
						{
							columnStart = num5;
						}
						if (columnEnd > doa)
						{
							columnEnd = doa;
						}
						if ((columnFlags & 8) == 0)
						{
							A_0.dnx = rowStart;
							A_0.dnz = rowEnd;
							A_0.dny = columnStart;
							A_0.doa = columnEnd;
							this.븹(ref A_0, A_1.뺑(), num4, num6);
							num6 += columnEnd - columnStart + 1;
						}
						num5 = columnEnd + 1;
					}
					while (num5 <= doa);
					num4 += rowEnd - rowStart + 1;
				}
				num3 = rowEnd + 1;
			}
			while (num3 <= dnz);
		}
		else
		{
			this.비(ref A_0, A_1);
		}
	}
	internal bool 뽌(int A_0, int A_1)
	{
		// Any exception during the checks counts as a hit.
		try
		{
			sg_썋.od entry = base[A_1].뺽(A_0);
			if (entry != null && entry.빻())
			{
				return true;
			}
			sg_얇.ti obj = this.buz;
			int num = obj.비();
			// Checks the buz entries from last to first, then the optional bug handler.
			while (num-- != 0)
			{
				if (obj[num].븹(A_0, A_1))
				{
					return true;
				}
			}
			sg_팦.eu.ev handler = this.bug;
			if (handler != null)
			{
				return handler.븹(A_0, A_1) != null;
			}
		}
		catch
		{
			return true;
		}
		return false;
	}
	internal sg_얇 뽁(int A_0, int A_1)
	{
		sg_썋.od entry = base[A_1].뺲(A_0);
		if (entry != null && entry.빻())
		{
			string text = base.비().븹(this, entry, A_0, A_1);
			string text2 = null;
			if (text != null)
			{
				// Splits the text at the first '#': "book#Sheet1!A1" gives text "book" and text2
				// "Sheet1!A1". Without a '#', "[book]Sheet1" gives text "book" and text2 "Sheet1".
				int num = text.IndexOf('#');
				if (num >= 0)
				{
					text2 = text.Substring(num + 1, text.Length - (num + 1));
					text = text.Substring(0, num);
				}
				else if (0 < text.Length && text[0] == '[')
				{
					num = text.IndexOf(']');
					if (num >= 0)
					{
						text2 = text.Substring(num + 1, text.Length - (num + 1));
						text = text.Substring(1, num - 1);
					}
				}
			}
			return new sg_얇(this.buz, new sg_읠(A_0, A_1), null, false, null, text2, text, null);
		}
		sg_얇.ti obj = this.buz;
		int num2 = obj.비();
		// Searches from the end, so among overlapping entries the last one added wins.
		while (num2-- != 0)
		{
			sg_얇 link = obj[num2];
			if (link.븹(A_0, A_1))
			{
				return link;
			}
		}
		return null;
	}
	internal sg_씃 뼶(int A_0, int A_1)
	{
		return this.비(A_0, A_1, sg_썀.hf.븹);
	}
	internal sg_씃 비(int A_0, int A_1, sg_썀.hf A_2)
	{
		bool A_3 = false;
		return this.븹(A_0, A_1, A_2, ref A_3);
	}
	internal sg_씃 븹(int A_0, int A_1, sg_썀.hf A_2, ref bool A_3)
	{
		sg_씃 format = this.뺽(A_0, A_1).뾺();
		// When flag 비 is set, the format is further adjusted by 븹, and A_3 is reset before that
		// call.
		if ((A_2 & sg_썀.hf.비) != (sg_썀.hf)0)
		{
			A_3 = false;
			this.븹(A_0, A_1, ref format, ref A_3);
		}
		return format;
	}
	internal double 뻩(int A_0)
	{
		if (!this.btf)
		{
			this.btf = true;
		}
		// Returns 0 unless flag bit 8 is clear and the scaled width exceeds the fixed threshold;
		// above it, the excess is scaled and passed to sg_뻈.비.
		if ((this.bti.뻿(A_0) & 8) == 0)
		{
			double a = this.btj.뻿(A_0) * 0.029904678463935852;
			if (a > 6.222220738728841)
			{
				return sg_뻈.비((a - 6.222220738728841) * 0.1306233740219217);
			}
		}
		return 0.0;
	}
	internal sg_씃 뼫(int A_0, int A_1)
	{
		return this.뺲(A_0, A_1).뾺();
	}
	internal void 븹(out sg_잢 A_0)
	{
		A_0 = new sg_잢(this.bvg.뼕(), this.btv);
	}
	internal int 뻞(int A_0)
	{
		// Same as 뻴 but for a row: the low three bits of buc plus one.
		return (int)(this.buc[A_0] & 7) + 1;
	}
	internal int 뽗()
	{
		return this.btx.빥();
	}
	internal int 븹(sg_즽 A_0, int A_1)
	{
		if (A_1 != 1048576)
		{
			// 뾯 is run on the row before bud is read; row 1048576, or a row for which 빰 is true,
			// gives 0.
			this.뾯(A_1, A_1);
			if (!this.빰(A_1))
			{
				return A_0.뺑(this.bud[A_1]);
			}
		}
		return 0;
	}
	internal int 븹(sg_즽 A_0, int A_1, int A_2)
	{
		// Sums row heights run by run, in the same way as the column sum, after 뾯 has covered the
		// whole range.
		this.뾯(A_1, A_2);
		int num = 0;
		int num2;
		do
		{
			num2 = A_2 + 1;
			this.bud.븹(A_1, out var _, out var end, out var height);
			if (end + 1 < num2)
			{
				num2 = end + 1;
			}
			this.buc.븹(A_1, out var _, out end, out var flags);
			if (end + 1 < num2)
			{
				num2 = end + 1;
			}
			if ((flags & 8) == 0)
			{
				num += A_0.뺑((int)height) * (num2 - A_1);
			}
			A_1 = num2;
		}
		while (num2 <= A_2);
		return num;
	}
	internal double 뻓(int A_0)
	{
		if (A_0 != 1048576)
		{
			this.뾯(A_0, A_0);
			if (!this.빰(A_0))
			{
				// Divides the stored height by 20; 300 gives 15.0.
				return this.bud[A_0] / 20.0;
			}
		}
		return 0.0;
	}
	internal double 뻈(int A_0)
	{
		if (A_0 != 1048576)
		{
			this.뾯(A_0, A_0);
			// Unlike 뻓, this does not check 빰.
			return this.bud[A_0] / 20.0;
		}
		return 0.0;
	}
	/// <summary>
	/// Turns a distance into a fractional column, starting from column 0. It subtracts whole runs
	/// until the remainder is no longer positive, backs off by whole columns, then interpolates.
	/// With every column 64 wide and A_1 = 100, a run 0..9 leaves −540, back = −8, count = 2 and a
	/// remainder of −28, giving 2 − 28/128 × 2 = 1.5625.
	/// </summary>
	internal double 빏(sg_즽 A_0, double A_1)
	{
		if (A_1 <= 0.0)
		{
			return 0.0;
		}
		int column = 0;
		int lastVisible = 0;
		int next;
		do
		{
			this.btj.븹(column, out var _, out var end, out var width);
			int limit = end + 1;
			this.bti.븹(column, out var _, out end, out var flags);
			if (limit > end + 1)
			{
				limit = end + 1;
			}
			// Runs with flag bit 8 set, or zero width, take no space. If such runs reach past the
			// last column, the end of the last measured run is returned.
			if ((flags & 8) == 0 && width != 0)
			{
				lastVisible = limit;
				double unit = A_0.뻞((int)width);
				int count = limit - column;
				double span = unit * count;
				A_1 -= span;
				if (A_1 <= 0.0)
				{
					int back = (int)(A_1 / unit);
					count += back;
					double extra = back * unit;
					span += extra;
					A_1 -= extra;
					if (span != 0.0)
					{
						return System.Math.Min(column + count + A_1 / span * count, 16383.9990234375);
					}
					return column + count;
				}
			}
			else if (limit > 16383 && lastVisible < 16383.9990234375)
			{
				return lastVisible;
			}
			next = limit;
			column = next;
		}
		while (next <= 16383);
		return 16383.9990234375;
	}
	internal double 비(sg_즽 A_0, double A_1)
	{
		if (A_1 <= 0.0)
		{
			return 0.0;
		}
		int column = 0;
		int lastVisible = 0;
		int next;
		do
		{
			this.btj.븹(column, out var _, out var end, out var width);
			int limit = end + 1;
			this.bti.븹(column, out var _, out end, out var flags);
			if (limit > end + 1)
			{
				limit = end + 1;
			}
			if ((flags & 8) == 0 && width != 0)
			{
				lastVisible = limit;
				double unit = A_0.뻈((int)width);
				int count = limit - column;
				double span = unit * count;
				A_1 -= span;
				if (A_1 <= 0.0)
				{
					int back = (int)(A_1 / unit);
					count += back;
					double extra = back * unit;
					span += extra;
					A_1 -= extra;
					if (span != 0.0)
					{
						return System.Math.Min(column + count + A_1 / span * count, 16383.9990234375);
					}
					return column + count;
				}
			}
			else if (limit > 16383 && lastVisible < 16383.9990234375)
			{
				return lastVisible;
			}
			next = limit;
			column = next;
		}
		while (next <= 16383);
		return 16383.9990234375;
	}
	internal double 븹(sg_즽 A_0, double A_1)
	{
		if (A_1 <= 0.0)
		{
			return 0.0;
		}
		int row = 0;
		int lastVisible = 0;
		while (true)
		{
			this.bud.븹(row, out var _, out var end, out var height);
			int limit = end + 1;
			this.buc.븹(row, out _, out end, out var flags);
			if (limit > end + 1)
			{
				limit = end + 1;
			}
			// When buj is false and none of the 0x128 bits are set, 빥 is called on the run and the
			// same row is read again without advancing.
			if (!this.buj && (flags & 0x128) == 0)
			{
				this.빥(row, limit - 1, end);
			}
			else
			{
				if ((flags & 8) == 0 && height != 0)
				{
					lastVisible = limit;
					int count = limit - row;
					double unit = A_0.뺑((int)height);
					double span = unit * count;
					A_1 -= span;
					if (A_1 <= 0.0)
					{
						int back = (int)(A_1 / unit);
						count += back;
						double extra = back * unit;
						span += extra;
						A_1 -= extra;
						if (span != 0.0)
						{
							return System.Math.Min(row + count + A_1 / span * count, 1048575.99609375);
						}
						return row + count;
					}
				}
				else if (limit > 1048575 && lastVisible < 1048575.99609375)
				{
					return lastVisible;
				}
				if ((row = limit) <= 1048575)
				{
					continue;
				}
				break;
			}
		}
		return 1048575.99609375;
	}
	internal double 비(double A_0)
	{
		if (A_0 <= 0.0)
		{
			return 0.0;
		}
		// The point distance is multiplied by 20 so it can be compared with raw heights; 30 points
		// becomes 600.
		A_0 *= 20.0;
		int row = 0;
		int lastVisible = 0;
		while (true)
		{
			this.bud.븹(row, out var _, out var end, out var height);
			int limit = end + 1;
			this.buc.븹(row, out _, out end, out var flags);
			if (limit > end + 1)
			{
				limit = end + 1;
			}
			if (!this.buj && (flags & 0x128) == 0)
			{
				this.빥(row, limit - 1, end);
			}
			else
			{
				if ((flags & 8) == 0 && height != 0)
				{
					lastVisible = limit;
					int count = limit - row;
					double span = (double)height * (double)count;
					A_0 -= span;
					if (A_0 <= 0.0)
					{
						int back = (int)(A_0 / height);
						count += back;
						double extra = (double)back * (double)height;
						span += extra;
						A_0 -= extra;
						if (span != 0.0)
						{
							return System.Math.Min(row + count + A_0 / span * count, 1048575.99609375);
						}
						return row + count;
					}
				}
				else if (limit > 1048575 && lastVisible < 1048575.99609375)
				{
					return lastVisible;
				}
				if ((row = limit) <= 1048575)
				{
					continue;
				}
				break;
			}
		}
		return 1048575.99609375;
	}
	internal double 뼠(int A_0, int A_1)
	{
		this.뾯(A_0, A_1);
		double num = 0.0;
		int num2;
		do
		{
			int num3 = A_1 + 1;
			this.bud.븹(A_0, out var _, out var end, out var height);
			if (end + 1 < num3)
			{
				num3 = end + 1;
			}
			this.buc.븹(A_0, out _, out end, out var flags);
			if (end + 1 < num3)
			{
				num3 = end + 1;
			}
			if ((flags & 8) == 0)
			{
				num += (double)height * (double)(num3 - A_0);
			}
			num2 = (A_0 = num3);
		}
		while (num2 <= A_1);
		// Sums the raw heights of the unflagged rows and divides by 20, so 2 rows of 300 give
		// 30.0.
		return num / 20.0;
	}
	internal void 븹(int A_0, int A_1, out double A_2, out double A_3, out double A_4, out double A_5)
	{
		sg_읠 A_6 = new sg_읠(A_0, A_1);
		this.빚(ref A_6);
		// Fixed width and height values are passed on, with the whole sheet as both the reference
		// area and the bounds.
		A_4 = 86.39999999999999;
		A_5 = 54.0;
		sg_읠 A_7 = new sg_읠(0, 0, 1048575, 16383);
		this.븹(A_4, A_5, ref A_6, ref A_7, ref A_7, out A_2, out A_3);
	}
	/// <summary>
	/// Places a box of size A_0 by A_1 next to area A_2. It first looks right of the area for
	/// columns adding up to A_0 + 9, otherwise back to the left, otherwise at the left edge of A_4.
	/// Vertically it looks down from the area's first row for A_1 − 5, then upward, then at the top
	/// of A_4. Both results are made relative to A_3's first column and row.
	/// </summary>
	internal void 븹(double A_0, double A_1, ref sg_읠 A_2, ref sg_읠 A_3, ref sg_읠 A_4, out double A_5, out double A_6)
	{
		int num = A_4.뼕();
		int num2 = A_4.뼊();
		int num3 = A_2.뼊() + 1;
		int num4 = num3;
		int dnz = num3;
		int doa = num3;
		double num5 = 0.0;
		bool flag = false;
		sg_즽 optionalThis = this.삷();
		while (this.븹(num4, num2, ref dnz, ref doa, true))
		{
			num5 += this.비(optionalThis, dnz, doa);
			if (num5 >= A_0 + 9.0)
			{
				flag = true;
				break;
			}
			num4 = doa + 1;
		}
		if (flag)
		{
			A_5 = this.buy.ColumnToPoints(num3) + 9.0;
		}
		else
		{
			num3 = A_2.뼕() - 1;
			num4 = num3;
			dnz = num3;
			doa = num3;
			num5 = 0.0;
			while (this.빏(num4, num, ref dnz, ref doa, true))
			{
				num5 += this.비(optionalThis, dnz, doa);
				if (num5 >= A_0 + 9.0)
				{
					flag = true;
					break;
				}
				num4 = dnz - 1;
			}
			A_5 = (flag ? (this.buy.ColumnToPoints(num3 + 1) - A_0 - 9.0) : this.buy.ColumnToPoints(num));
		}
		A_5 -= this.buy.ColumnToPoints(A_3.뼕());
		int num6 = A_4.뺽();
		int num7 = A_4.뺲();
		int num8 = A_2.뺽();
		int dny = num8;
		int doa2 = num8;
		int num9 = num8;
		double num10 = 0.0;
		bool flag2 = false;
		while (this.비(dny, num7, ref doa2, ref num9, true))
		{
			num10 += this.뼠(doa2, num9);
			if (num10 >= A_1 + -5.0)
			{
				flag2 = true;
				break;
			}
			dny = num9 + 1;
		}
		if (flag2)
		{
			// The top is kept at 2 points or more.
			A_6 = System.Math.Max(this.buy.RowToPoints(num8) + -5.0, 2.0);
		}
		else
		{
			num8 = A_2.뺽() - 1;
			dny = num8;
			doa2 = num8;
			num9 = num8;
			num10 = 0.0;
			while (this.빚(dny, num6, ref doa2, ref num9, true))
			{
				num10 += this.뼠(doa2, num9);
				if (num10 >= A_1 - -5.0)
				{
					flag2 = true;
					break;
				}
				dny = doa2 - 1;
			}
			A_6 = (flag2 ? (this.buy.RowToPoints(num8 + 1) - A_1 + -5.0) : this.buy.RowToPoints(num6));
		}
		A_6 -= this.buy.RowToPoints(A_3.뺽());
	}
	[SpecialName]
	sg_팦.akm sg_팦.eu.ev.ew.뺆()
	{
		// Both explicit interface members return fixed values.
		return sg_팦.akm.빏;
	}
	[SpecialName]
	sg_퍝 sg_팦.eu.ev.ew.뺑()
	{
		return sg_퍝.븹;
	}
}
