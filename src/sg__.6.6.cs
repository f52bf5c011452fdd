/*
 * Moves a rectangular block of cells on one sheet by a row offset and a column offset, and
 * rewrites the formula references that the move affects. 寐 holds the block, the offsets and the
 * current formula origin; 猢 and 珩 set that origin before references are visited. The overrides for
 * each reference kind then shift coordinates through the private 쐲 helpers, which also shorten dja
 * so a run of rows never straddles a block edge. A coordinate that cannot be placed makes the
 * override return an error token, and a coordinate that does not change returns the input token
 * itself. 岗 records a source range and a destination range with their row and column distance.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class sg_桀
{
	internal class 寐 : 婂
	{
		private int djm;

		private bool djn;

		private int 엀;

		private int 욇;

		private sg_杹 읎;

		private int 정;

		private int 죜;

		private sg_ꣅ 즣;

		private int 쩪;

		private int 쬱;

		private int 쯸;

		private sg_杹 첿;

		internal 寐(sg_杹 A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6)
			: base(A_0.䋰(), A_0.ckl)
		{
			첿 = A_0;
			즣 = new sg_ꣅ(A_1, A_2, A_3, A_4);
			쩪 = A_5;
			djm = A_6;
			정 = -1;
			죜 = -1;
			// A negative offset in either direction turns on the checks that fail references
			// shifted to before the block's start.
			djn = (A_5 | A_6) < 0;
			if (djn)
			{
				// With row offset -3 and first row 10, 정 becomes 12 and 죜 the last column;
				// otherwise 죜 is derived from the column offset in the same way.
				if (A_5 != 0)
				{
					정 = A_1 - A_5 - 1;
					죜 = A_4;
				}
				else
				{
					정 = A_3;
					죜 = A_2 - A_6 - 1;
				}
			}
		}

		/// <summary>
		/// Hands this object to the owner's eec, to the sheet's eef after 힡(), to each entry of
		/// 첿.䕅() and to 첿.엀, in that order, and then calls base.첿().
		/// </summary>
		internal void 쐲()
		{
			base.엀().eec.쐲(this);
			첿.ckj.fab.힡();
			첿.ckj.fab.eef.쐲(this);
			for (int i = 0; i < 첿.䎷(); i++)
			{
				첿.䕅()[i].쐲(this);
			}
			첿.엀(this);
			base.첿();
		}

		internal override void 猢(ref sg_烍.yk A_0)
		{
			sg_杹.na[] array = A_0.Ἦ();
			int num = A_0.dzb();
			int num2 = (욇 = (쯸 = A_0.Ↄ()));
			int num3 = (엀 = (쬱 = A_0.dze()));
			읎 = A_0.dzt();
			sg_烍.yl[] array2 = 읎.䈩();
			int num4 = array[num].쬱();
			// dja counts the rows from the current row to the entry's ean row; for example ean 20
			// at row 15 gives 6.
			dja = array2[num4].ean - num2 + 1;
			sg_烍.yk saved = A_0;
			bool flag = false;
			// A row inside the block cuts dja at the block's last row (block rows 10..17 at row 15
			// gives 3) and moves the origin back by the offsets. A row above the block cuts dja so
			// the run stops before the first row.
			if (읎 == 첿 && 즣.읎(num3))
			{
				if (num2 >= 즣.첿())
				{
					if (num2 <= 즣.춆())
					{
						if (dja > 즣.춆() - num2 + 1)
						{
							dja = 즣.춆() - num2 + 1;
						}
						쯸 = 쯸 - 쩪;
						쬱 = 쬱 - djm;
						flag = true;
					}
				}
				else if (dja > 즣.첿() - num2)
				{
					dja = 즣.첿() - num2;
				}
			}
			ur formula = array2[num4].킢();
			djb = sg_杹.na.쐲(formula, out djc);
			ur adjusted = formula.顲(this);
			// The saved cursor skips past the whole run and is copied back into A_0 at the end, so
			// the caller resumes after it.
			saved.읎(dja - 1);
			saved.쓹(num4);
			// A changed formula is passed to ckj with the original formula and installed on the
			// run's first entry, and then array2 and num4 are read again.
			if (adjusted != formula)
			{
				읎.ckj.쐲(읎, 쯸, 쬱, dja, formula);
				array[num].쐲(읎.ckj, array, num, num2, dja, adjusted);
				array2 = 읎.䈩();
				num4 = array[num].쬱();
				flag = true;
			}
			if (flag)
			{
				sg_ꐛ block = array2[num4].켔();
				// When the block reports 즣(), each entry of the run is cleared with ᠯ() before the
				// block is given the run length.
				if (block.즣())
				{
					for (int i = 0; i < dja; i++)
					{
						array[num + i].ᠯ();
					}
				}
				block.쐲(A_0, dja);
				num4 = array[num].쬱();
				base.엀().쐲(num4);
				array2 = 읎.䈩();
				num4 = array[num].쬱();
			}
			A_0.쐲(ref saved);
		}

		internal override ur 珩(sg_杹 A_0, int A_1, int A_2, int A_3, bool A_4, sg_荵 A_5, ur A_6)
		{
			읎 = A_0;
			욇 = (쯸 = A_1);
			엀 = (쬱 = A_2);
			dja = A_3;
			djb = A_5;
			// Applies the same clipping as 猢, but only when A_4 is set and the row is not below
			// the block.
			if (A_0 == 첿 && 즣.읎(A_2) && A_4 && A_1 <= 즣.춆())
			{
				if (A_1 >= 즣.첿())
				{
					쯸 = 쯸 - 쩪;
					쬱 = 쬱 - djm;
					if (dja > 즣.춆() - A_1 + 1)
					{
						dja = 즣.춆() - A_1 + 1;
					}
				}
				else if (dja > 즣.첿() - A_1)
				{
					dja = 즣.첿() - A_1;
				}
			}
			return A_6.顲(this);
		}

		internal override ur 氣(杹 A_0)
		{
			if (읎 == 첿)
			{
				int num = A_0.쬱();
				int num2 = A_0.욇();
				int num3 = A_0.춆();
				int num4 = A_0.정();
				// On failure the area becomes an error token of kind 七. A new token is built only
				// when some coordinate changed.
				if (쐲(ref num, ref num2, ref num3, ref num4, A_0.첿(), A_0.읎(), A_0.칍(), A_0.죜(), true))
				{
					if (num != A_0.쬱() || num3 != A_0.춆() || num2 != A_0.욇() || num4 != A_0.정())
					{
						return 쓹(base.엀().쐲(A_0.ᠯ(), 첿, num, A_0.첿(), num2, A_0.읎(), num3, A_0.칍(), num4, A_0.죜(), djb));
					}
				}
				else
				{
					return 쓹(new 氣(ur.쐲(徳.쓹.七, A_0.dnn())));
				}
			}
			return A_0;
		}

		internal override ur 泪(檕 A_0)
		{
			// A 3-D area is handled when the formula is on the block's sheet or when both ends of
			// the reference name that sheet.
			bool ownSheet = 쐲(A_0.엀());
			if (읎 == 첿 || ownSheet)
			{
				int num2 = A_0.쬱();
				int num3 = A_0.욇();
				int num4 = A_0.춆();
				int num5 = A_0.정();
				if (쐲(ref num2, ref num3, ref num4, ref num5, A_0.첿(), A_0.읎(), A_0.칍(), A_0.죜(), ownSheet))
				{
					if (num2 != A_0.쬱() || num4 != A_0.춆() || num3 != A_0.욇() || num5 != A_0.정())
					{
						return 쓹(base.엀().쐲(A_0.ᠯ(), A_0.엀(), num2, A_0.첿(), num3, A_0.읎(), num4, A_0.칍(), num5, A_0.죜(), djb));
					}
				}
				else
				{
					return 쓹(new 泪(ur.쐲(徳.쓹.婂, A_0.dnn()), A_0.엀()));
				}
			}
			return A_0;
		}

		internal override ur 涱(漿 A_0)
		{
			// dof is stamped with djh after rewriting, so another visit while djh is unchanged
			// leaves the object alone.
			if (A_0.dof != djh)
			{
				sg_ꣅ range = A_0.蔃();
				if (range.cow.쐲(쯸, 쬱))
				{
					// A range lying inside the block is moved by the difference between the
					// original origin and the adjusted origin.
					if (읎 == 첿 && 즣.읎(range))
					{
						range.엀(욇 - 쯸, 엀 - 쬱);
						A_0.藊(range);
					}
					ur formula = A_0.荵(0);
					ur adjusted = formula.顲(this);
					adjusted.绋();
					formula.臧(base.죜());
					A_0.萼(0, adjusted);
					A_0.dof = djh;
				}
			}
			return A_0;
		}

		internal override ur 瀆(抗 A_0)
		{
			if (읎 == 첿)
			{
				int num = A_0.즣();
				int num2 = A_0.읎();
				if (쐲(ref num, ref num2, A_0.dpz, A_0.엀, true))
				{
					if (num != A_0.즣() || num2 != A_0.읎())
					{
						return 쓹(base.엀().쐲(A_0.ᠯ(), 첿, num, A_0.dpz, num2, A_0.엀, djc));
					}
				}
				else
				{
					return 쓹(new 棏(ur.쐲(徳.쓹.乑, A_0.dnn())));
				}
			}
			return A_0;
		}

		internal override ur 烍(杁 A_0)
		{
			bool ownSheet = 쐲(A_0.엀());
			if (읎 == 첿 || ownSheet)
			{
				int num2 = A_0.즣();
				int num3 = A_0.읎();
				if (쐲(ref num2, ref num3, A_0.dpz, ((抗)A_0).엀, ownSheet))
				{
					if (num2 != A_0.즣() || num3 != A_0.읎())
					{
						return 쓹(base.엀().쐲(A_0.ᠯ(), A_0.엀(), num2, A_0.dpz, num3, ((抗)A_0).엀, djc));
					}
				}
				else
				{
					return 쓹(new 榖(ur.쐲(徳.쓹.RefErr3d, A_0.dnn()), A_0.엀()));
				}
			}
			return A_0;
		}

		internal override ur 熔(湀 A_0)
		{
			if (읎 == 첿)
			{
				sg_ꣅ range = A_0.즣();
				int num = 욇 - 쯸;
				int num2 = 엀 - 쬱;
				// When the range contains the origin, its bounds and both cells are shifted, and a
				// cell that cannot be placed sets its invalid flag.
				if (range.cow.쐲(쯸, 쬱))
				{
					int num3 = range.첿();
					int num4 = range.욇();
					int num5 = range.춆();
					int num6 = range.읎();
					쐲(ref num3, ref num4, ref num5, ref num6, false, false, false, false, true);
					bool firstInvalid = A_0.dqi;
					bool secondInvalid = A_0.dqj;
					sg_ꟾ firstCell = A_0.엀();
					sg_ꟾ secondCell = A_0.욇();
					쐲(ref firstCell, ref firstInvalid);
					if (A_0.죜())
					{
						쐲(ref secondCell, ref secondInvalid);
					}
					return new 湀(첿, num3, num4, num5, num6, firstCell, secondCell, A_0.정(), A_0.읎(), firstInvalid, secondInvalid);
				}
				// Otherwise the token is looked up at the moved position. If the lookup returns
				// the same token, the formula cell is queued through 쐲.
				ur result = 첿.ckr(range.첿() + num, range.욇() + num2);
				if (result == A_0)
				{
					쐲(new sg_烍.yk(첿.ckn[엀], 욇));
				}
				return result;
			}
			return A_0;
		}

		internal void 쐲(ref sg_ꟾ A_0, ref bool A_1)
		{
			int row = A_0.즣();
			int column = A_0.엀();
			if (쐲(ref row, ref column, false, false, true))
			{
				A_0 = new sg_ꟾ(row, column);
				return;
			}
			A_1 = true;
		}

		internal bool 쐲(ref sg_ꣅ A_0)
		{
			int firstRow = A_0.첿();
			int firstColumn = A_0.욇();
			int lastRow = A_0.춆();
			int lastColumn = A_0.읎();
			bool result = 쐲(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, false, false, false, false, true);
			if (result)
			{
				A_0 = new sg_ꣅ(firstRow, firstColumn, lastRow, lastColumn);
			}
			return result;
		}

		private bool 쐲(ref int A_0, ref int A_1, bool A_2, bool A_3, bool A_4)
		{
			int num = A_0;
			int num2 = A_1;
			// Relative parts are held as wrapped offsets: a row part of 0xFFFFF (-1) with origin
			// 10 gives (1048575+10)&0xFFFFF = 9.
			if (!(dji & (A_2 | A_3)))
			{
				if (A_2)
				{
					num = num + 쯸 & 0xFFFFF;
				}
				if (A_3)
				{
					num2 = num2 + 쬱 & 0x3FFF;
				}
				// Only coordinates within the block's column span and not below its last row are
				// shifted. Before shifting, dja is cut at 정 and at the block edges.
				if (A_4 && 즣.읎(num2) && num <= 즣.춆())
				{
					if (A_2 && num <= 정 && dja > 정 - num + 1)
					{
						dja = 정 - num + 1;
					}
					if (num < 즣.첿())
					{
						if (A_2 && dja > 즣.첿() - num)
						{
							dja = 즣.첿() - num;
						}
					}
					else
					{
						if (A_2 && dja > 즣.춆() - num + 1)
						{
							dja = 즣.춆() - num + 1;
						}
						num += 쩪;
						num2 += djm;
						if (djn && (num < 즣.첿() || num2 < 즣.욇()))
						{
							return false;
						}
					}
				}
				// Relative parts are encoded again against 욇/엀, so a formula inside the block
				// keeps pointing at moved cells.
				A_0 = (A_2 ? (num - 욇 & 0xFFFFF) : num);
				A_1 = (A_3 ? (num2 - 엀 & 0x3FFF) : num2);
				return sg_齱.욇(num, num2);
			}
			// When dji is set and a relative part is present, only absolute parts inside the block
			// are moved, and each one is checked against the grid limits.
			if (A_4)
			{
				if (!A_2 && 즣.쯸() && 즣.정(num))
				{
					num += 쩪;
					if ((djn && num < 즣.첿()) || !sg_齱.엀(num))
					{
						return false;
					}
					A_0 = num;
				}
				if (!A_3 && 즣.쬱() && 즣.읎(num2))
				{
					num2 += djm;
					if ((djn && num2 < 즣.욇()) || !sg_齱.읎(num2))
					{
						return false;
					}
					A_1 = num2;
				}
			}
			return true;
		}

		private bool 쐲(ref int A_0, ref int A_1, ref int A_2, ref int A_3, bool A_4, bool A_5, bool A_6, bool A_7, bool A_8)
		{
			int num = A_0;
			int num2 = A_2;
			int num3 = A_1;
			int num4 = A_3;
			// With dji set, relative ends are not resolved. A fully relative pair is tested as
			// spanning all rows 0..1048575 or all columns 0..16383, and a half relative pair
			// collapses onto its absolute end.
			if (dji)
			{
				if (A_4)
				{
					if (A_6)
					{
						num = 0;
						num2 = 1048575;
					}
					else
					{
						num = num2;
					}
				}
				else if (A_6)
				{
					num2 = num;
				}
				if (A_5)
				{
					if (A_7)
					{
						num3 = 0;
						num4 = 16383;
					}
					else
					{
						num3 = num4;
					}
				}
				else if (A_7)
				{
					num4 = num3;
				}
			}
			else
			{
				if (A_4)
				{
					num = num + 쯸 & 0xFFFFF;
					if (num <= 즣.춆())
					{
						if (num < 즣.첿())
						{
							if (dja > 즣.첿() - num)
							{
								dja = 즣.첿() - num;
							}
						}
						else if (dja > 즣.춆() - num + 1)
						{
							dja = 즣.춆() - num + 1;
						}
						if (num <= 정 && dja > 정 - num + 1)
						{
							dja = 정 - num + 1;
						}
					}
				}
				if (A_6)
				{
					num2 = num2 + 쯸 & 0xFFFFF;
					if (num2 <= 즣.춆())
					{
						if (num2 < 즣.첿())
						{
							if (dja > 즣.첿() - num2)
							{
								dja = 즣.첿() - num2;
							}
						}
						else if (dja > 즣.춆() - num2 + 1)
						{
							dja = 즣.춆() - num2 + 1;
						}
						if (num2 <= 정 && dja > 정 - num2 + 1)
						{
							dja = 정 - num2 + 1;
						}
					}
				}
				if (A_5)
				{
					num3 = num3 + 쬱 & 0x3FFF;
				}
				if (A_7)
				{
					num4 = num4 + 쬱 & 0x3FFF;
				}
			}
			// flag and flag2 mark areas that cover every column or every row. Their far ends 16383
			// and 1048575 are never moved.
			bool flag = num3 == 0 && num4 == 16383;
			bool flag2 = num == 0 && num2 == 1048575;
			bool result = true;
			if (A_8)
			{
				// An area whose rows and columns both lie in the block moves as a whole. When
				// shifting backwards, its start is clamped to the block's start.
				if (즣.정(num, num2))
				{
					if (즣.읎(num3))
					{
						if (즣.읎(num4))
						{
							if (!flag2 || sg_㣕.쐲(쩪) == 1048576)
							{
								num += 쩪;
								if (num2 != 1048575)
								{
									num2 += 쩪;
								}
							}
							if (!flag || sg_㣕.쐲(djm) == 16384)
							{
								num3 += djm;
								if (num4 != 16383)
								{
									num4 += djm;
								}
							}
							if (djn)
							{
								if (num < 즣.첿())
								{
									num = 즣.첿();
								}
								if (num3 < 즣.욇())
								{
									num3 = 즣.욇();
								}
							}
							result = sg_齱.쐲(num, num3, num2, num4);
						}
						else if (정 >= num2 && !flag)
						{
							num3 = 즣.읎() + 1;
						}
					}
					else if (즣.읎(num4) && !flag && num4 != 16383)
					{
						if (djm != 0)
						{
							num4 += djm;
							if (num4 < 즣.욇() - 1)
							{
								num4 = 즣.욇() - 1;
							}
							sg_ꣅ.쐲(ref num3, ref num4);
							result = sg_齱.쐲(num, num3, num2, num4);
						}
						else if (정 >= num2)
						{
							num4 = 즣.욇() - 1;
						}
					}
				}
				else if (즣.읎(num3, num4) && !flag2)
				{
					if (즣.정(num))
					{
						if (죜 >= num4)
						{
							num = 즣.춆() + 1;
						}
					}
					else if (즣.정(num2) && num2 != 1048575)
					{
						if (쩪 != 0)
						{
							num2 += 쩪;
							if (num2 < 즣.첿() - 1)
							{
								num2 = 즣.첿() - 1;
							}
							sg_ꣅ.쐲(ref num, ref num2);
							result = sg_齱.쐲(num, num3, num2, num4);
						}
						else if (죜 >= num4)
						{
							num2 = 즣.첿() - 1;
						}
					}
				}
			}
			// Only the parts that were resolved are written back. Under dji the relative parts
			// keep their stored values.
			if (dji)
			{
				if (!A_4)
				{
					A_0 = num;
				}
				if (!A_6)
				{
					A_2 = num2;
				}
				if (!A_5)
				{
					A_1 = num3;
				}
				if (!A_7)
				{
					A_3 = num4;
				}
			}
			else
			{
				A_0 = (A_4 ? (num - 욇 & 0xFFFFF) : num);
				A_2 = (A_6 ? (num2 - 욇 & 0xFFFFF) : num2);
				A_1 = (A_5 ? (num3 - 엀 & 0x3FFF) : num3);
				A_3 = (A_7 ? (num4 - 엀 & 0x3FFF) : num4);
			}
			return result;
		}

		/// <summary>
		/// True only when both sheet ends of the 3-D reference are the block's sheet.
		/// </summary>
		private bool 쐲(奻 A_0)
		{
			return A_0.쯸() == 첿 && A_0.첿() == 첿;
		}

		[SpecialName]
		internal sg_杹 쓹()
		{
			return 첿;
		}
	}

	internal partial class 岗 : 婂
	{
		private int djo;

		private int 쓹;

		private sg_杹 엀;

		private sg_杹 욇;

		private sg_ꣅ 읎;

		private int 정;

		private int 죜;

		private sg_杹 즣;

		private sg_ꣅ 쩪;

		private int 쬱;

		private int 쯸;

		private bool 첿;

		internal 岗(sg_杹 A_0, int A_1, int A_2, int A_3, int A_4, sg_杹 A_5, int A_6, int A_7, int A_8, int A_9)
			: base(A_0.䋰(), A_0.ckl)
		{
			욇 = A_0;
			읎 = new sg_ꣅ(A_1, A_2, A_3, A_4);
			즣 = A_5;
			쩪 = new sg_ꣅ(A_6, A_7, A_8, A_9);
			// The distance from source to destination, for example first rows 2 and 7 give 5.
			쓹 = A_6 - A_1;
			djo = A_7 - A_2;
		}

		internal void 쐲()
		{
			sg_羒 owner = base.엀();
			owner.eec.쐲(this);
			owner.힡();
			owner.eef.쐲(this);
			// A move within one sheet is registered with each of that sheet's entries and with the
			// sheet itself. A move between sheets goes to the owner through 쓹.
			if (즣 == 욇)
			{
				for (int i = 0; i < 욇.䎷(); i++)
				{
					욇.䕅()[i].쐲(this);
				}
				욇.엀(this);
			}
			else
			{
				base.엀().쓹(this);
			}
		}
	}
}
