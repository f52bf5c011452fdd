/*
 * Row/column geometry, visibility searches, outline show/hide and cell-text helpers for a
 * worksheet class. The bvk/bvl pair is indexed up to 1048575, and the buq/bur pair up to 16383.
 * Each store answers a 査 lookup with the run's start, end and flags, and most methods here skip
 * runs whose flags have bit 8 set. Distance-to-position converters add up run sizes until a target
 * is used up, then interpolate inside the last run. Formula text is parsed through the object from
 * 浭() inside try/finally, so its cleanup and sw.狎 run even when parsing throws.
 */
using System;
internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	internal void 査(int A_0, int A_1, int A_2, int A_3, sg_熋 A_4)
	{
		// The end index is clamped to the last com element, but A_1 is not. If A_1 is greater than
		// the clamped end, the loop never runs.
		if (A_3 >= this.com.Length)
		{
			A_3 = this.com.Length - 1;
		}
		while (A_1 <= A_3)
		{
			this.com[A_1].査(A_0, A_2, A_4);
			A_1++;
		}
	}
	internal void 査(sg_欉 A_0, sg_煺 A_1)
	{
		sg_欉.ay a_ = new sg_欉.ay(A_0);
		while (a_.査())
		{
			sg_瘱 sg_瘱;
			a_.査(out sg_瘱);
			this.査(sg_瘱.梶(), sg_瘱.栮(), sg_瘱.棇(), sg_瘱.栿(), A_1);
		}
	}
	internal void 査(sg_欉 A_0, sg_熋 A_1)
	{
		sg_欉.ay a_ = new sg_欉.ay(A_0);
		while (a_.査())
		{
			sg_瘱 sg_瘱;
			a_.査(out sg_瘱);
			this.査(sg_瘱.梶(), sg_瘱.栮(), sg_瘱.棇(), sg_瘱.栿(), A_1);
		}
	}
	/// <summary>
	/// Counts indices in A_1..A_2 whose run lacks bit 8, clipping the first and last runs to the
	/// range. Example: runs 0..4 (flag 0), 5..6 (flag 8), 7..10 (flag 0), with A_1=2 and A_2=8,
	/// give 3 + 0 + 2 = 5. The loop body runs at least once, so callers pass A_1 &lt;= A_2.
	/// </summary>
	internal int 栌(ref sg_欚 A_0, int A_1, int A_2)
	{
		int num = 0;
		for (;;)
		{
			int num2;
			int num3;
			int num4;
			A_0.査(A_1, out num2, out num3, out num4);
			if (num2 < A_1)
			{
				num2 = A_1;
			}
			if (num3 > A_2)
			{
				num3 = A_2;
			}
			if ((num4 & 8) == 0)
			{
				num += num3 - num2 + 1;
			}
			A_1 = num3 + 1;
			if (A_1 > A_2)
			{
				break;
			}
		}
		return num;
	}
	/// <summary>
	/// If every index in both ranges counts, the whole block goes to 栌 at the end in one call.
	/// Otherwise A_1 is sized to the counted extents.
	/// </summary>
	internal void 査(ref sg_犛.wc A_0, sg_炝.臲 A_1)
	{
		int dla = A_0.dla;
		int dlc = A_0.dlc;
		int dlb = A_0.dlb;
		int dld = A_0.dld;
		int num = this.栌(ref this.bvk, dla, dlc);
		int num2 = this.栌(ref this.buq, dlb, dld);
		if (num != dlc - dla + 1 || num2 != dld - dlb + 1)
		{
			A_1.査(num, num2);
			// A block with no counted rows or no counted columns gets its size set and nothing
			// copied.
			if (num * num2 == 0)
			{
				return;
			}
			int num3 = dla;
			int num4 = 0;
			for (;;)
			{
				int num5;
				int num6;
				int num7;
				this.bvk.査(num3, out num5, out num6, out num7);
				if (num5 < num3)
				{
					num5 = num3;
				}
				if (num6 > dlc)
				{
					num6 = dlc;
				}
				// Each counted row run is crossed with each counted column run. A_0 is rewritten
				// to that sub-block and handed on with output offsets num4/num8, so skipped runs
				// leave no gaps in the output. A_0 is passed by ref, so the caller's value ends up
				// holding the last sub-block.
				if ((num7 & 8) == 0)
				{
					int i = dlb;
					int num8 = 0;
					for (;;)
					{
						int num9;
						int num10;
						int num11;
						this.buq.査(i, out num9, out num10, out num11);
						if (num9 < i)
						{
							num9 = i;
						}
						if (num10 > dld)
						{
							num10 = dld;
						}
						if ((num11 & 8) == 0)
						{
							A_0.dla = num5;
							A_0.dlc = num6;
							A_0.dlb = num9;
							A_0.dld = num10;
							this.査(ref A_0, A_1.梔(), num4, num8);
							num8 += num10 - num9 + 1;
						}
						i = num10 + 1;
						if (i > dld)
						{
							break;
						}
					}
					num4 += num6 - num5 + 1;
				}
				num3 = num6 + 1;
				if (num3 > dlc)
				{
					return;
				}
			}
		}
		this.栌(ref A_0, A_1);
	}
	internal sg_玫 棇(int A_0, int A_1)
	{
		// If the column object holds a sw for this row and 櫸() accepts it, a new sg_玫 is built
		// from evaluated text. Otherwise an existing entry of bwg is returned.
		sg_炝.sw sw = this.概(A_1).梶(A_0);
		if (sw != null && sw.櫸())
		{
			string text = this.浭().査(this, sw, A_0, A_1);
			string text2 = null;
			if (text != null)
			{
				// Text after the first '#' and text before it go into separate constructor
				// arguments. With no '#', text2 stays null and the whole string is used.
				int num = text.IndexOf('#');
				if (num >= 0)
				{
					text2 = text.Substring(num + 1, text.Length - (num + 1));
					text = text.Substring(0, num);
				}
			}
			return new sg_玫(this.bwg, new sg_瘱(A_0, A_1), null, false, null, text2, text, null);
		}
		int num2 = this.bwg.栿();
		// bwg is scanned from the last entry back, so a later entry that matches A_0/A_1 wins over
		// an earlier one. The method returns null when nothing matches.
		while (num2 != 0)
		{
			num2--;
			sg_玫 sg_玫 = this.bwg.栌(num2);
			if (sg_玫.査(A_0, A_1))
			{
				return sg_玫;
			}
		}
		return null;
	}
	internal sg_狰 棘(int A_0, int A_1)
	{
		return this.査(A_0, A_1, sg_炌.mh.査);
	}
	internal sg_狰 査(int A_0, int A_1, sg_炌.mh A_2)
	{
		sg_狰 sg_狰 = this.楠(A_0, A_1).桐();
		// Only when the mh.栌 bit is present does 査 get a chance to replace the base value from
		// 楠(A_0, A_1).
		if ((A_2 & sg_炌.mh.栌) != (sg_炌.mh)0)
		{
			bool flag = false;
			this.査(A_0, A_1, ref sg_狰, ref flag);
		}
		return sg_狰;
	}
	internal double 梔(int A_0)
	{
		if (!this.bun)
		{
			this.bun = true;
		}
		// A run with bit 8 set yields 0. Otherwise the bur value is scaled, and only the excess
		// over the threshold goes to sg_桡.栌. Example: 300 × 0.0299 ≈ 8.97, and (8.97 − 6.22) ×
		// 0.1306 ≈ 0.36.
		if (((ushort)this.buq.桐(A_0) & 8) == 0)
		{
			double num = (double)this.bur.桐(A_0) * 0.029904678463935852;
			if (num > 6.222220738728841)
			{
				return sg_桡.栌((num - 6.222220738728841) * 0.1306233740219217);
			}
		}
		return 0.0;
	}
	internal sg_狰 棩(int A_0, int A_1)
	{
		return this.楱(A_0, A_1).桐();
	}
	internal void 査(out sg_皗 A_0)
	{
		A_0 = new sg_皗(this.coh.殢(), this.bvd);
	}
	internal int 栿(sg_碷 A_0, int A_1)
	{
		// An index of 1048576 (one past the last row index) returns 0. 梃 runs over the index
		// before bvl is read, as it does in every size reader here.
		if (A_1 != 1048576)
		{
			this.梃(A_1, A_1);
			if (!this.椭(A_1))
			{
				return A_0.梃(this.bvl.桡(A_1));
			}
		}
		return 0;
	}
	/// <summary>
	/// Sums converted sizes over A_1..A_2. Each segment ends at the nearest of the bvl run end, the
	/// bvk run end and A_2, so one size and one flag apply to the whole segment.
	/// </summary>
	internal int 栝(sg_碷 A_0, int A_1, int A_2)
	{
		this.梃(A_1, A_2);
		int num = 0;
		for (;;)
		{
			int num2 = A_2 + 1;
			int num3;
			int num4;
			int num5;
			this.bvl.査(A_1, out num3, out num4, out num5);
			if (num4 + 1 < num2)
			{
				num2 = num4 + 1;
			}
			int num6;
			this.bvk.査(A_1, out num3, out num4, out num6);
			if (num4 + 1 < num2)
			{
				num2 = num4 + 1;
			}
			// Example: bvl 0..9 has size 300, bvk 0..3 has flag 0 and 4..9 has flag 8; with A_1=0
			// and A_2=5 this adds 梃(300)·4, then skips 4..5.
			if ((num6 & 8) == 0)
			{
				num += A_0.梃(num5) * (num2 - A_1);
			}
			int num7 = num2;
			A_1 = num7;
			if (num7 > A_2)
			{
				break;
			}
		}
		return num;
	}
	internal double 梥(int A_0)
	{
		if (A_0 == 1048576)
		{
			return 0.0;
		}
		this.梃(A_0, A_0);
		// When 椭 holds for the index, 0 is returned. 梶 below skips that check and returns the
		// stored size anyway.
		if (this.椭(A_0))
		{
			return 0.0;
		}
		// The stored bvl size is divided by 20 to give the returned value.
		return (double)this.bvl.桡(A_0) / 20.0;
	}
	internal double 梶(int A_0)
	{
		if (A_0 == 1048576)
		{
			return 0.0;
		}
		this.梃(A_0, A_0);
		return (double)this.bvl.桡(A_0) / 20.0;
	}
	/// <summary>
	/// Turns a distance into a fractional buq-axis position. Runs are walked from 0, and each
	/// counted run with a nonzero size subtracts size × count from A_1.
	/// </summary>
	internal double 査(sg_碷 A_0, double A_1)
	{
		if (A_1 <= 0.0)
		{
			return 0.0;
		}
		int num = 0;
		int num2 = 0;
		for (;;)
		{
			int num3;
			int num4;
			int num5;
			this.bur.査(num, out num3, out num4, out num5);
			int num6 = num4 + 1;
			int num7;
			this.buq.査(num, out num3, out num4, out num7);
			if (num6 > num4 + 1)
			{
				num6 = num4 + 1;
			}
			if ((num7 & 8) == 0 && num5 != 0)
			{
				num2 = num6;
				double num8 = A_0.栮(num5);
				int num9 = num6 - num;
				double num10 = num8 * (double)num9;
				A_1 -= num10;
				// An overshoot is pulled back by whole indices, using int truncation toward zero,
				// and the remainder is interpolated. Example: size 64 on every index with A_1=100
				// gives 16384 indices, then −16382, leaving 2 indices and −28, so 2 − 28/128·2 =
				// 1.5625 = 100/64.
				if (A_1 <= 0.0)
				{
					int num11 = (int)(A_1 / num8);
					num9 += num11;
					double num12 = (double)num11 * num8;
					num10 += num12;
					A_1 -= num12;
					double num13;
					if (num10 != 0.0)
					{
						num13 = Math.Min((double)num + (double)num9 + A_1 / num10 * (double)num9, 16383.9990234375);
					}
					else
					{
						num13 = (double)num + (double)num9;
					}
					return num13;
				}
			}
			else if (num6 > 16383 && (double)num2 < 16383.9990234375)
			{
				return (double)num2;
			}
			int num14 = num6;
			num = num14;
			if (num14 > 16383)
			{
				break;
			}
		}
		return 16383.9990234375;
	}
	/// <summary>
	/// Calls 栮 only for the row sizing it does along the way. The position it returns is dropped.
	/// </summary>
	internal void 栝(double A_0)
	{
		this.栮(A_0);
	}
	internal double 栮(double A_0)
	{
		if (A_0 <= 0.0)
		{
			return 0.0;
		}
		// Same walk as the buq-axis version above, but over bvl/bvk, with A_0 first scaled by 20
		// into stored units.
		A_0 *= 20.0;
		int num = 0;
		int num2 = 0;
		for (;;)
		{
			int num3;
			int num4;
			int num5;
			this.bvl.査(num, out num3, out num4, out num5);
			int num6 = num4 + 1;
			int num7;
			this.bvk.査(num, out num3, out num4, out num7);
			if (num6 > num4 + 1)
			{
				num6 = num4 + 1;
			}
			// A run with none of the bits 296 (8|32|256) has its sizes recomputed before it is
			// measured. num is left unchanged, so the same start is read again. The sizing method
			// ends by applying 256 to the span it processed, so the retry takes the else branch.
			if (!this.bvq && (num7 & 296) == 0)
			{
				int num8 = num6 - 1;
				this.栮(num, num8, num4);
			}
			else
			{
				if ((num7 & 8) == 0 && num5 != 0)
				{
					num2 = num6;
					int i = num6 - num;
					double num9 = (double)num5 * (double)i;
					A_0 -= num9;
					if (A_0 <= 0.0)
					{
						int num10 = (int)(A_0 / (double)num5);
						i += num10;
						double num11 = (double)num10 * (double)num5;
						num9 += num11;
						A_0 -= num11;
						double num12;
						if (num9 != 0.0)
						{
							num12 = Math.Min((double)num + (double)i + A_0 / num9 * (double)i, 1048575.99609375);
						}
						else
						{
							num12 = (double)num + (double)i;
						}
						return num12;
					}
				}
				else if (num6 > 1048575 && (double)num2 < 1048575.99609375)
				{
					return (double)num2;
				}
				int num13 = num6;
				num = num13;
				if (num13 > 1048575)
				{
					break;
				}
			}
		}
		return 1048575.99609375;
	}
	internal double 棺(int A_0, int A_1)
	{
		this.梃(A_0, A_1);
		double num = 0.0;
		for (;;)
		{
			// Same segment walk as 栝 above, but it adds raw bvl sizes and divides the total by 20
			// once at the end.
			int num2 = A_1 + 1;
			int num3;
			int num4;
			int num5;
			this.bvl.査(A_0, out num3, out num4, out num5);
			if (num4 + 1 < num2)
			{
				num2 = num4 + 1;
			}
			int num6;
			this.bvk.査(A_0, out num3, out num4, out num6);
			if (num4 + 1 < num2)
			{
				num2 = num4 + 1;
			}
			if ((num6 & 8) == 0)
			{
				num += (double)num5 * (double)(num2 - A_0);
			}
			int num7 = num2;
			A_0 = num7;
			if (num7 > A_1)
			{
				break;
			}
		}
		return num / 20.0;
	}
	internal void 査(int A_0, int A_1, out double A_2, out double A_3, out double A_4, out double A_5)
	{
		sg_瘱 sg_瘱 = new sg_瘱(A_0, A_1);
		// After 栝 adjusts the range, the box is placed 9 points past the column that follows the
		// range's last column. Its top sits 5 points above the row's top, but never less than 2.
		// Its size is fixed.
		this.栝(ref sg_瘱);
		A_2 = this.bwf.ColumnToPoints(sg_瘱.栿() + 1) + 9.0;
		A_3 = Math.Max(this.bwf.RowToPoints(A_0) + -5.0, 2.0);
		A_4 = 86.39999999999999;
		A_5 = 54.0;
	}
	internal sg_湬.dl.dn 汌()
	{
		// Created on first use and cached in bvo, so every caller shares one instance.
		if (this.bvo != null)
		{
			return this.bvo;
		}
		return this.bvo = new sg_湬.dl.dn(this);
	}
	/// <summary>
	/// Recomputes stored sizes for indices A_0..A_1 on the bvk/bvl axis. A_2 caps each batch end. A
	/// batch shares one size and starts from the height of its row-style font.
	/// </summary>
	private void 栮(int A_0, int A_1, int A_2)
	{
		sg_炌.mi.mj mj = default(sg_炌.mi.mj);
		mj.査(this.bvb, A_0);
		int i = A_0;
		int num = this.bup.Length;
		// Trailing bup entries whose 桡() is below A_0 are dropped, so only the first num entries
		// are consulted per column.
		while (num != 0 && this.bup[num - 1].桡() < A_0)
		{
			num--;
		}
		int num2 = this.com.Length - 1;
		sg_炌.mq.nt nt = default(sg_炌.mq.nt);
		bool flag = false;
		sg_碷 sg_碷 = this.檒();
		sg_煘.vg vg = default(sg_煘.vg);
		bool flag2 = sg_碷.簉() && this.coi.栮();
		int num5;
		for (;;)
		{
			int num3;
			int num4;
			sg_瞅 sg_瞅;
			this.bvn.査(i, out num3, out num4, out sg_瞅);
			num5 = A_2;
			if (num4 < num5)
			{
				num5 = num4;
			}
			if (sg_瞅 == null)
			{
				sg_瞅 = this.bus.桐();
			}
			sg_狟 sg_狟 = sg_瞅.栿();
			int num6 = sg_碷.箁(sg_础.概, sg_瞅.栿());
			// Trailing com elements whose 梃() is at or below i are dropped from the scan. Since i
			// only grows, they stay dropped.
			while (num2 >= 0 && i >= this.com[num2].梃())
			{
				num2--;
			}
			for (int j = 0; j <= 16383; j++)
			{
				bool flag3 = false;
				// Positions that mj covers are not measured. They only shrink the batch to this
				// row, unless i has reached mj.cai.
				if (i >= mj.cai || !mj.査(i, j, ref flag3))
				{
					sg_瞅 = null;
					// The style lookup order is the bup entry, then the bvn row style, then the
					// bus column default. Each lookup can shorten the batch to its run end.
					if (j < num)
					{
						this.bup[j].査(i, out num3, out num4, out sg_瞅);
						if (num4 < num5)
						{
							num5 = num4;
						}
					}
					if (sg_瞅 == null)
					{
						this.bvn.査(i, out num3, out num4, out sg_瞅);
						if (num4 < num5)
						{
							num5 = num4;
						}
					}
					if (sg_瞅 == null)
					{
						sg_瞅 = this.bus.桐(j);
					}
					if (j <= num2)
					{
						bool flag4 = flag2 && this.com[j].査(ref vg, i, ref num5);
						if (flag4 | sg_瞅.橎() | sg_瞅.樽())
						{
							// Any measured cell shrinks the batch to the single row i, because
							// cell heights differ per row.
							num5 = i;
							sg_煘 sg_煘 = this.com[j];
							if (sg_煘.査(ref vg, i))
							{
								if (sg_瞅.橎() && sg_煘.査(ref vg) == sg_炌.mp.栝)
								{
									int num7;
									if (sg_瞅.樽())
									{
										num7 = 0;
									}
									else
									{
										// The measuring width is the column's own size. Across an
										// mj span or a CenterAcrossSelection span, the following
										// columns are added, except those 検 reports. j is advanced
										// past them so they are not measured twice.
										num7 = sg_碷.栌(this.bur.桡(j));
										if (flag3)
										{
											int num8;
											int num9;
											mj.査(i, j, out num8, out num9);
											if (this.検(j))
											{
												num7 = 0;
											}
											while (j < num9)
											{
												j++;
												if (!this.検(j))
												{
													num7 += sg_碷.栌(this.bur.桡(j));
												}
											}
										}
										else if (sg_瞅.梥() == SpreadsheetGear.HAlign.CenterAcrossSelection)
										{
											if (this.検(j))
											{
												num7 = 0;
											}
											while (j < 16383 && !this.概(j + 1).梃(i) && this.楠(i, j + 1).梥() == SpreadsheetGear.HAlign.CenterAcrossSelection)
											{
												j++;
												if (!this.検(j))
												{
													num7 += sg_碷.栌(this.bur.桡(j));
												}
											}
										}
									}
									// 査(..., nv.dxd, out nt) runs once, lazily, before the first
									// measurement. It is paired with 査(ref nt) at the end, which
									// runs only when this one did.
									if (!flag)
									{
										this.査(A_0, 0, A_1, num2, sg_炌.mq.nv.dxd, out nt);
										flag = true;
									}
									sg_狰 sg_狰 = sg_瞅.桐();
									bool flag5 = false;
									this.査(i, j, ref sg_狰, ref flag5);
									float num10;
									float num11;
									sg_碷.査(sg_煘, ref vg, sg_瞅, sg_狰, num7, out num10, out num11, false);
									int num12 = sg_碷.栌((double)num11);
									int num13 = num12 - num6;
									if (num13 > 0)
									{
										num6 = num12;
									}
									// continue skips the font comparison below, because the
									// measured height already accounts for this cell.
									continue;
								}
								if (flag4 || sg_瞅.樽())
								{
									if (!flag)
									{
										this.査(A_0, 0, A_1, num2, sg_炌.mq.nv.dxd, out nt);
										flag = true;
									}
									sg_瞧 sg_瞧 = sg_瞧.edm;
									sg_瞸 sg_瞸 = sg_瞸.edp;
									bool b = true;
									bool b2 = false;
									this.査(i, j, ref sg_瞧, ref sg_瞸, ref b, ref b2);
									if (b)
									{
										float num14;
										float num15;
										sg_狰 sg_狰 = sg_瞅.桐();
										this.査(i, j, ref sg_狰, ref b2);
										sg_碷.査(sg_煘, ref vg, sg_瞅, sg_狰, 0, out num14, out num15, false);
										int num16 = sg_碷.栌(Math.Ceiling((double)num15));
										int num17 = num16 - num6;
										if (num17 > 0)
										{
											num6 = num16;
										}
									}
									continue;
								}
							}
						}
					}
					sg_狟 sg_狟3 = sg_瞅.栿();
					if (!object.ReferenceEquals(sg_狟3, sg_狟))
					{
						int num18 = sg_碷.箁(sg_础.概, sg_瞅.栿());
						int num19 = num18 - num6;
						if (num19 > 0)
						{
							num6 = num18;
						}
						sg_狟 = sg_狟3;
					}
					// Past both the bup entries and the com elements, j jumps to the end of the
					// current bus run, since nothing else differs in it.
					if (j >= num && j > num2)
					{
						j = this.bus.桲(j) - 1;
					}
				}
				else
				{
					num5 = i;
				}
			}
			// The result is capped at 8180. A batch that would reach mj.cai is pulled back to
			// mj.cai−1, but never below i.
			int num20 = Math.Min(num6, 8180);
			if (num5 >= mj.cai)
			{
				num5 = Math.Max(mj.cai - 1, i);
			}
			// The stored size is only rewritten when it differs. 査(…, true, false, false) runs
			// over the batch before the write. Covering the whole axis clears bvl and sets its
			// default instead of writing one range.
			if (!this.栝(i, num5, num20))
			{
				this.査(i, 0, num5, 16383, true, false, false);
				if (i == 0 && num5 == 1048575)
				{
					this.bvl.梃();
					this.bvl.桲(num20);
				}
				else
				{
					this.bvl.栝(i, num5, num20);
				}
			}
			int num21 = num5 + 1;
			i = num21;
			if (num21 > A_1)
			{
				break;
			}
		}
		this.bvk.査(A_0, num5, 256, true);
		if (flag)
		{
			this.査(ref nt);
		}
	}
	private bool 栝(int A_0, int A_1, int A_2)
	{
		int num;
		int num2;
		int num3;
		this.bvl.査(A_0, out num, out num2, out num3);
		// True when the run at A_0 already extends to A_1 and holds size A_2.
		return A_1 <= num2 && num3 == A_2;
	}
	private void 梔()
	{
		// Throws, with the message from 欉().dte, while ProtectContents is set.
		if (this.ProtectContents)
		{
			throw new InvalidOperationException(this.欉().dte);
		}
	}
	internal SpreadsheetGear.IRange 査(string A_0, SpreadsheetGear.ReferenceStyle A_1)
	{
		this.coh.ean.桐(A_0);
		sg_皗 sg_皗 = new sg_皗(this.欉(), this.coh.ean);
		SpreadsheetGear.IRange result = this.査(ref sg_皗, sg_犛.vy.vz.dzf, A_1);
		// A parsed result is discarded unless 桲() holds after 榓() on the same reader.
		if (result != null)
		{
			sg_皗.榓();
			if (!sg_皗.桲())
			{
				result = null;
			}
		}
		return result;
	}
	private SpreadsheetGear.IRange 査(ref sg_皗 A_0, sg_犛.vy.vz A_1, SpreadsheetGear.ReferenceStyle A_2)
	{
		sg_炝.sw sw = null;
		sg_犛 sg_犛 = this.浭();
		SpreadsheetGear.IRange result;
		// The finally block calls 楱 and releases sw even on the early return inside the try.
		try
		{
			int num;
			int num2;
			this.査(out num, out num2);
			sw = sg_犛.査(ref A_0, this, num, num2, sg_猁.栌, A_2, this, A_1, true, false, false, false);
			if (sw != null)
			{
				sw.犊();
				return sg_犛.査(this, sw, num, num2, false).椋();
			}
			result = null;
		}
		finally
		{
			sg_犛.楱();
			if (sw != null)
			{
				sw.狎(sg_犛);
			}
		}
		return result;
	}
	private object 査(ref sg_皗 A_0, sg_犛.vy.vz A_1)
	{
		sg_炝.sw sw = null;
		sg_犛 sg_犛 = this.浭();
		sg_犛.wb wb = sg_犛.槗();
		object result;
		try
		{
			int num;
			int num2;
			this.査(out num, out num2);
			// Unlike the range parser above, this one passes sg_猁.査 and the style from coh.榓(),
			// and it evaluates the result into the value buffer wb.dkn.
			sw = sg_犛.査(ref A_0, this, num, num2, sg_猁.査, this.coh.榓(), this, A_1, true, false, false, false);
			if (sw != null)
			{
				sw.犊();
				result = sg_犛.査(this, sw, num, num2, false).楠(ref wb.dkn);
			}
			else
			{
				result = null;
			}
		}
		finally
		{
			sg_犛.楱();
			if (sw != null)
			{
				sw.狎(sg_犛);
			}
		}
		return result;
	}
	private void 査(ref sg_瘱 A_0)
	{
		// Grows A_0 until it stops changing. Corners are tested with 栮 and clamped to the sheet
		// edges, then each edge strip is tested with 査. If com is empty, the growing loop is
		// skipped.
		int num = this.com.Length - 1;
		while (num >= 0)
		{
			int num2 = A_0.梶();
			int num3 = A_0.栮();
			int num4 = A_0.棇();
			int num5 = A_0.栿();
			while ((num2 > 0 || num3 > 0) && this.栮(Math.Max(0, num2 - 1), Math.Max(num3 - 1, 0)))
			{
				if (num2 > 0)
				{
					num2--;
				}
				if (num3 > 0)
				{
					num3--;
				}
			}
			while (num4 < 1048575 || num5 < num)
			{
				if (!this.栮(Math.Min(num4 + 1, 1048575), Math.Min(num5 + 1, num)))
				{
					break;
				}
				if (num4 < 1048575)
				{
					num4++;
				}
				if (num5 < num)
				{
					num5++;
				}
			}
			while ((num2 > 0 || num5 < num) && this.栮(Math.Max(num2 - 1, 0), Math.Min(num5 + 1, num)))
			{
				if (num2 > 0)
				{
					num2--;
				}
				if (num5 < num)
				{
					num5++;
				}
			}
			while (num4 < 1048575 || num3 > 0)
			{
				if (!this.栮(Math.Min(num4 + 1, 1048575), Math.Max(num3 - 1, 0)))
				{
					break;
				}
				if (num4 < 1048575)
				{
					num4++;
				}
				if (num3 > 0)
				{
					num3--;
				}
			}
			if (num2 > 0 && this.査(num2 - 1, num3, num2 - 1, num5))
			{
				num2--;
			}
			if (num4 < 1048575 && this.査(num4 + 1, num3, num4 + 1, num5))
			{
				num4++;
			}
			if (num3 > 0 && this.査(num2, num3 - 1, num4, num3 - 1))
			{
				num3--;
			}
			if (num5 < num && this.査(num2, num5 + 1, num4, num5 + 1))
			{
				num5++;
			}
			this.bvb.栌(ref num2, ref num3, ref num4, ref num5);
			// The loop stops once A_0.栿 accepts the new bounds. Otherwise they are stored with 桐
			// and the growth repeats.
			if (A_0.栿(num2, num3, num4, num5))
			{
				break;
			}
			A_0.桐(num2, num3, num4, num5);
		}
		sg_瘱 sg_瘱;
		// bvb.査 is applied repeatedly until A_0.栝 reports no change from the previous pass.
		for (;;)
		{
			sg_瘱 = A_0;
			this.bvb.査(ref A_0);
			if (A_0.栝(sg_瘱))
			{
				break;
			}
		}
	}
	internal bool 栮(ref sg_瘱 A_0)
	{
		return this.bvb.査(ref A_0);
	}
	internal bool 査(int A_0, int A_1, ref int A_2, ref int A_3, bool A_4)
	{
		return this.栌(ref this.bvk, A_0, A_1, ref A_2, ref A_3, A_4);
	}
	/// <summary>
	/// Searches backward from A_1 to A_2 for a run without bit 8, returning its clipped start in
	/// A_3 and its end in A_4. When A_5 is false, A_3 is also extended back over adjacent runs
	/// without bit 8.
	/// </summary>
	private bool 栌(ref sg_欚 A_0, int A_1, int A_2, ref int A_3, ref int A_4, bool A_5)
	{
		while (A_1 >= A_2)
		{
			int num;
			int num2;
			int num3;
			A_0.査(A_1, out num, out num2, out num3);
			A_3 = Math.Max(A_2, num);
			A_4 = A_1;
			A_1 = A_3 - 1;
			if ((num3 & 8) == 0)
			{
				if (!A_5)
				{
					while (A_1 >= A_2)
					{
						A_0.査(A_1, out num, out num2, out num3);
						if ((num3 & 8) != 0)
						{
							break;
						}
						A_3 = Math.Max(A_2, num);
						A_1 = A_3 - 1;
					}
				}
				return true;
			}
		}
		return false;
	}
	internal int 椋(int A_0, int A_1)
	{
		int num = 0;
		if (!this.栌(A_0 + 1, A_1, ref A_0, ref num, true))
		{
			// int.MaxValue means no counted index exists after A_0 up to A_1.
			return int.MaxValue;
		}
		return A_0;
	}
	internal bool 栌(int A_0, int A_1, ref int A_2, ref int A_3, bool A_4)
	{
		return this.査(ref this.bvk, A_0, A_1, ref A_2, ref A_3, A_4);
	}
	internal bool 査(int A_0, int A_1, ref int A_2, ref int A_3)
	{
		return this.査(ref this.bvk, A_0, A_1, ref A_2, ref A_3);
	}
	/// <summary>
	/// Forward mirror of the backward search above. A_3 is the first counted index found, and A_4
	/// is clipped to A_2.
	/// </summary>
	private bool 査(ref sg_欚 A_0, int A_1, int A_2, ref int A_3, ref int A_4, bool A_5)
	{
		while (A_1 <= A_2)
		{
			int num;
			int num2;
			int num3;
			A_0.査(A_1, out num, out num2, out num3);
			A_3 = A_1;
			A_4 = Math.Min(A_2, num2);
			A_1 = A_4 + 1;
			if ((num3 & 8) == 0)
			{
				if (!A_5)
				{
					while (A_1 <= A_2)
					{
						A_0.査(A_1, out num, out num2, out num3);
						if ((num3 & 8) != 0)
						{
							break;
						}
						A_4 = Math.Min(A_2, num2);
						A_1 = A_4 + 1;
					}
				}
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns the nearest counted index before A_1, stepping to run starts over skipped runs. A_1
	/// itself is returned when there is none.
	/// </summary>
	private int 栌(ref sg_欚 A_0, int A_1)
	{
		int i = A_1;
		while (i > 0)
		{
			int num;
			int num3;
			int num2;
			A_0.査(i - 1, out num, out num3, out num2);
			if ((num2 & 8) == 0)
			{
				return i - 1;
			}
			i = num;
		}
		return A_1;
	}
	internal int 棇(int A_0)
	{
		return this.栌(ref this.bvk, A_0);
	}
	internal int 棘(int A_0)
	{
		return this.栌(ref this.buq, A_0);
	}
	/// <summary>
	/// Forward mirror, bounded by A_0.桲(), returning A_1 when nothing follows.
	/// </summary>
	private int 査(ref sg_欚 A_0, int A_1)
	{
		int i = A_1;
		while (i < A_0.桲())
		{
			int num;
			int num2;
			int num3;
			A_0.査(i + 1, out num, out num2, out num3);
			if ((num3 & 8) == 0)
			{
				return i + 1;
			}
			i = num2;
		}
		return A_1;
	}
	internal int 棩(int A_0)
	{
		return this.査(ref this.bvk, A_0);
	}
	internal int 棺(int A_0)
	{
		return this.査(ref this.buq, A_0);
	}
	private bool 査(ref sg_欚 A_0, int A_1, int A_2, ref int A_3, ref int A_4)
	{
		int num = 0;
		sg_欚.az az = default(sg_欚.az);
		while (A_1 <= A_2)
		{
			// The az cursor and num are carried across iterations, so each lookup continues from
			// the previous position.
			A_0.栌(A_1, ref num, ref az);
			A_3 = A_1;
			A_4 = Math.Min(A_2, az.栝());
			if ((az.栮() & 8) == 0)
			{
				return true;
			}
			A_1 = A_4 + 1;
		}
		return false;
	}
	internal int 検(int A_0, int A_1)
	{
		return this.査(ref this.bvk, A_0, A_1);
	}
	/// <summary>
	/// Unlike 栌 above, a range with A_1 &gt; A_2 returns 0, because the while test comes first.
	/// </summary>
	private int 査(ref sg_欚 A_0, int A_1, int A_2)
	{
		int num = 0;
		while (A_1 <= A_2)
		{
			int num2;
			int num3;
			int num4;
			A_0.査(A_1, out num2, out num3, out num4);
			if (num3 > A_2)
			{
				num3 = A_2;
			}
			if ((num4 & 8) == 0)
			{
				num += num3 - A_1 + 1;
			}
			A_1 = num3 + 1;
		}
		return num;
	}
	/// <summary>
	/// Steps over runs whose level (the low 3 bits) is at least A_2, moving forward or back. It
	/// returns the first index at a lower level, which may lie outside the store. A level of 0
	/// returns int.MinValue.
	/// </summary>
	private int 査(ref sg_欚 A_0, int A_1, int A_2, bool A_3)
	{
		if (A_2 == 0)
		{
			return -2147483648;
		}
		int num;
		int num2;
		int num3;
		if (A_3)
		{
			while (A_1 <= A_0.桲())
			{
				A_0.査(A_1, out num, out num2, out num3);
				if ((num3 & 7) < A_2)
				{
					break;
				}
				A_1 = num2 + 1;
			}
		}
		else
		{
			while (A_1 >= 0)
			{
				A_0.査(A_1, out num, out num2, out num3);
				if ((num3 & 7) < A_2)
				{
					break;
				}
				A_1 = num - 1;
			}
		}
		return A_1;
	}
	private int 栌(ref sg_欚 A_0, int A_1, bool A_2)
	{
		int num;
		int num2;
		int num3;
		A_0.査(A_1, out num, out num2, out num3);
		int num4 = num3 & 7;
		if (A_2)
		{
			// When A_1 starts its run and the neighbour on the scanning side has a higher level,
			// A_1 itself is the answer. Otherwise the scan starts past the run.
			if (A_1 != 0 && A_1 == num && (A_0.桡(A_1 - 1) & 7) > num4)
			{
				return A_1;
			}
			return this.査(ref A_0, num2 + 1, num4, true);
		}
		else
		{
			if (A_1 < A_0.桲() && A_1 == num2 && (A_0.桡(A_1 + 1) & 7) > num4)
			{
				return A_1;
			}
			return this.査(ref A_0, num - 1, num4, false);
		}
	}
	private bool 査(ref sg_欚 A_0, int A_1, bool A_2)
	{
		return (A_0.桡(A_1) & 16) == 0;
	}
	/// <summary>
	/// Walks runs at level A_2 in direction A_3, applying bit 8 as !A_4. 棇() or 梶() is called once,
	/// on the first run whose bit-8 state changes.
	/// </summary>
	private int 査(ref sg_欚 A_0, int A_1, int A_2, bool A_3, bool A_4)
	{
		bool flag = !A_4;
		bool flag2 = false;
		for (;;)
		{
			int num;
			int num2;
			int num3;
			A_0.査(A_1, out num, out num2, out num3);
			int num4 = num3 & 7;
			if (num4 == A_2)
			{
				if ((num3 & 8) == 0 != A_4 && !flag2)
				{
					flag2 = true;
					if (this.査(ref A_0))
					{
						this.棇();
					}
					else
					{
						this.梶();
					}
				}
				A_0.査(num, num2, 8, !A_4);
				A_1 = (A_3 ? (num - 1) : (num2 + 1));
				// A deeper level is shown only when showing and the last same-level run has bit 16
				// clear. Bit 16 set keeps the inner level hidden.
				flag = ((num3 & 16) != 0);
			}
			else
			{
				if (num4 < A_2)
				{
					if (!A_3)
					{
						return num;
					}
					return num2;
				}
				A_1 = this.査(ref A_0, A_1, A_2 + 1, A_3, !flag & A_4);
			}
			if (A_1 < 0 || A_1 > A_0.桲())
			{
				return A_1;
			}
		}
	}
	private void 査(ref sg_欚 A_0, int A_1, bool A_2, bool A_3)
	{
		int num = this.栌(ref A_0, A_1, A_2);
		// int.MinValue comes from a level-0 position, which has no group to toggle.
		if (num == -2147483648)
		{
			throw new InvalidOperationException("No detail to show or hide.");
		}
		int num2 = 0;
		if (num >= 0 && num <= A_0.桲())
		{
			num2 = A_0.桡(num);
			if (A_3)
			{
				// A_3 true clears bit 16 (& −17) and false sets it. When num is outside the store,
				// num2 stays 0 and the walk starts at level 1.
				num2 = (num2 & -17);
			}
			else
			{
				num2 |= 16;
			}
			A_0.栝(num, num2);
		}
		this.査(ref A_0, A_2 ? (num - 1) : (num + 1), (num2 & 7) + 1, A_2, A_3);
	}
	private static bool 栌(sg_煘 A_0, ref int A_1, ref int A_2)
	{
		// Fails when A_0.梃() is 0. Otherwise A_2 is one less than A_0.梃() and A_1 is A_0.梔().
		int num = A_0.梃() - 1;
		if (num >= 0)
		{
			A_2 = num;
			A_1 = A_0.梔();
			return true;
		}
		return false;
	}
	private int 査(int A_0, int A_1, int A_2, int A_3, sg_煘 A_4)
	{
		// Moving forward before the run end A_3, the jump comes from A_4.椋, capped at A_3. Moving
		// back, it comes from 椭, floored at the run start A_2.
		if (A_1 > 0)
		{
			if (A_0 < A_3)
			{
				A_0 = Math.Min(A_3, A_4.椋(A_0));
			}
		}
		else if (A_0 > A_2)
		{
			A_0 = Math.Max(A_2, A_4.椭(A_0));
		}
		return A_0;
	}
	private int 査(int A_0, int A_1, int A_2, int A_3, int A_4)
	{
		if (A_1 > 0)
		{
			// Past the last com index A_4, the rest of the run holds nothing to stop on, so the
			// jump goes to its end. Moving back, it goes to max(A_2, A_4+1).
			if (A_0 < A_3 && A_0 > A_4)
			{
				A_0 = A_3;
			}
		}
		else if (A_0 > A_2 && A_0 > A_4)
		{
			A_0 = Math.Max(A_2, A_4 + 1);
		}
		return A_0;
	}
	/// <summary>
	/// Moves along the buq axis in steps of A_2 until the 栮 test changes. Starting on a true cell
	/// ending a block, it jumps to the next true cell. Example: 2–4 true, 5 false gives 4. Runs
	/// with bit 8 are passed over.
	/// </summary>
	private int 栌(int A_0, int A_1, int A_2)
	{
		bool flag = this.栮(A_0, A_1);
		bool flag2 = true;
		int num = A_1;
		int num2 = this.com.Length - 1;
		for (;;)
		{
			int num3 = A_1 + A_2;
			if (num3 < 0 || num3 > 16383)
			{
				break;
			}
			int num4;
			int num5;
			int num6;
			this.buq.査(num3, out num4, out num5, out num6);
			if ((num6 & 8) != 0)
			{
				num3 = this.査(num3, A_2, num4, num5, num2);
			}
			else
			{
				if (this.栮(A_0, num3))
				{
					if (!flag)
					{
						num = num3;
						break;
					}
				}
				else
				{
					if (flag)
					{
						// On the first step out of a true cell onto a false one, the search
						// switches to finding the next true cell instead of stopping.
						if (!flag2)
						{
							break;
						}
						flag = false;
					}
					num3 = this.査(num3, A_2, num4, num5, num2);
				}
				num = num3;
				flag2 = false;
			}
			A_1 = num3;
		}
		return num;
	}
	/// <summary>
	/// Row-axis mirror, using the column object's 梃 as the test and the jump helper that takes the
	/// column object.
	/// </summary>
	private int 査(int A_0, int A_1, int A_2)
	{
		sg_煘 sg_煘 = this.概(A_1);
		bool flag = sg_煘.梃(A_0);
		bool flag2 = true;
		int num = A_0;
		for (;;)
		{
			int num2 = A_0 + A_2;
			if (num2 < 0 || num2 > 1048575)
			{
				break;
			}
			int num3;
			int num4;
			int num5;
			this.bvk.査(num2, out num3, out num4, out num5);
			if ((num5 & 8) != 0)
			{
				num2 = this.査(num2, A_2, num3, num4, sg_煘);
			}
			else
			{
				if (sg_煘.梃(num2))
				{
					if (!flag)
					{
						num = num2;
						break;
					}
				}
				else if (flag)
				{
					if (!flag2)
					{
						break;
					}
					flag = false;
				}
				num2 = this.査(num2, A_2, num3, num4, sg_煘);
				num = num2;
				flag2 = false;
			}
			A_0 = num2;
		}
		return num;
	}
	internal sg_狟 椭(int A_0, int A_1)
	{
		return this.楠(A_0, A_1).栿();
	}
	internal string 椾(int A_0, int A_1)
	{
		return this.栌(A_0, A_1, sg_炌.mh.査);
	}
	internal string 栌(int A_0, int A_1, sg_炌.mh A_2)
	{
		sg_皆 sg_皆;
		this.査(A_0, A_1, A_2, out sg_皆);
		return sg_皆.ToString();
	}
	internal bool 栌(int A_0, int A_1, out sg_皆 A_2)
	{
		return this.査(A_0, A_1, sg_炌.mh.査, out A_2);
	}
	internal bool 査(int A_0, int A_1, sg_炌.mh A_2, out sg_皆 A_3)
	{
		// The shared value buffer wb.dkn is bracketed by 氪/毦, and the text is formatted into the
		// shared coh.eah. When 査 reports no value, sg_皆.dvf is returned.
		sg_犛.wb wb = this.浭().槗();
		wb.dkn.氪();
		sg_炝.瀕 value = wb.dkn.棩();
		bool flag = this.査(A_0, A_1, value, true);
		if (flag)
		{
			this.査(A_0, A_1, A_2).査(this.coj, value, ref this.coh.eah, 10, this.bwf.DisplayZeros);
			A_3 = this.coh.eah.桡();
		}
		else
		{
			A_3 = sg_皆.dvf;
		}
		wb.dkn.毦();
		return flag;
	}
	/// <summary>
	/// Fields are joined by tabs and rows by "\r\n", with no trailing separator. Cells whose value
	/// reports 樊() still get their empty field.
	/// </summary>
	internal string 梔(int A_0, int A_1, int A_2, int A_3)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		sg_犛.wb wb = this.浭().槗();
		wb.dkn.氪();
		this.査(A_0, A_1, A_2, A_3, sg_炌.mq.nv.dxf);
		string result;
		try
		{
			sg_炝.瀕 value = wb.dkn.棩();
			for (;;)
			{
				int num = A_1;
				for (;;)
				{
					this.概(num).査(A_0, value, true);
					if (!value.樊())
					{
						this.査(A_0, num, sg_炌.mh.栌).査(this.coj, value, ref this.coh.eah, 10, this.bwf.DisplayZeros);
						this.coh.eah.桡().査(stringBuilder);
					}
					int num2 = num + 1;
					num = num2;
					if (num2 > A_3)
					{
						break;
					}
					stringBuilder.Append("\t");
				}
				int num3 = A_0 + 1;
				A_0 = num3;
				if (num3 > A_2)
				{
					break;
				}
				stringBuilder.Append("\r\n");
			}
			result = stringBuilder.ToString();
		}
		finally
		{
			// 檁() pairs with the 査(..., nv.dxf) call made before the try, and runs even when
			// formatting throws.
			this.檁();
			wb.dkn.毦();
		}
		return result;
	}
	internal string 査(int A_0, int A_1, SpreadsheetGear.ReferenceStyle A_2)
	{
		// coh.eao is reset before being written. If nothing was appended, the method returns the
		// empty string.
		this.coh.eao.桐(0);
		this.概(A_1).査(ref this.coh.eai.槗().dkn, A_0, ref this.coh.eao, A_2, false);
		if (this.coh.eao.桲() == 0)
		{
			return "";
		}
		return this.coh.eao.ToString();
	}
}
