/*
 * Manages one group of conditional formatting rules that share a set of areas. An mt holds an
 * array of mr rules (cbk), the shared area set cbm, and a cached flag (cbi) that is valid only
 * while cbj is false. Its methods clone, compare and hash groups, move the rule formulas and areas
 * when the sheet changes, read groups from XML through the callback holders mu and mv or from a
 * binary record stream, and write them back as a "conditionalFormatting" element or as records in
 * batches of areas. The nested abstract mw links a rule subtype to its owning mr and sheet. The
 * nested mx holds one condition value: its type, number or formula, and inclusive flag, evaluated
 * against the rule's value range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	internal partial class mq : IComparer<sg_炌.mq.mr>
	{
		internal partial class mr
		{
			internal partial class mt : sg_玉<sg_炌.mq.mr.mt>, sg_獸<sg_炌.mq.mr.mt>
			{
				internal bool 栌(sg_炌.om A_0)
				{
					return this.cbm.栝(A_0);
				}

				/// <summary>
				/// A_0 and A_1 reach cbm in swapped order. Callers pass them one way and cbm takes
				/// them the other way, so keep the swap if this is edited.
				/// </summary>
				internal bool 査(int A_0, int A_1)
				{
					return this.cbm.査(A_1, A_0);
				}

				/// <summary>
				/// Copies A_1 into this group. Each rule is copied with this group as its new owner
				/// and A_0 passed along. When A_2 is true, A_1's areas are also added to cbm, and 桐
				/// runs last.
				/// </summary>
				internal void 査(sg_炝.潼 A_0, sg_炌.mq.mr.mt A_1, bool A_2)
				{
					this.cbi = A_1.cbi;
					this.cbj = A_1.cbj;
					int num2 = A_1.cbk.Length;
					// A fresh array is allocated so the two groups never share one rule array.
					this.cbk = new sg_炌.mq.mr[num2];
					for (int i = 0; i < num2; i++)
					{
						this.cbk[i] = A_1.cbk[i].査(this, A_0, true);
					}
					if (A_2)
					{
						this.cbm.栌(A_1.cbm);
					}
					this.桐();
				}

				/// <summary>
				/// Clones the rules into a new group on the same sheet and copies the cached flag
				/// fields. A_0 is forwarded to each rule copy, and cbm is left as the new group's
				/// constructor made it, so callers set the copy's areas themselves.
				/// </summary>
				internal sg_炌.mq.mr.mt 査(bool A_0)
				{
					sg_炌.mq.mr.mt mt = new sg_炌.mq.mr.mt(this.cbn);
					int count = this.梥();
					mt.cbk = new sg_炌.mq.mr[count];
					for (int i = 0; i < count; i++)
					{
						mt.cbk[i] = this.cbk[i].査(mt, null, A_0);
					}
					mt.cbi = this.cbi;
					mt.cbj = this.cbj;
					return mt;
				}

				/// <summary>
				/// Each of the four index pairs reaches cbm swapped, along with the same two limits
				/// used by every area set in this code. The area change is followed by 椭 and then
				/// 桐.
				/// </summary>
				internal void 査(sg_炌.mq.mr.mt A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8)
				{
					this.cbm.査(A_0.cbm, A_2, A_1, A_4, A_3, A_6, A_5, A_8, A_7, 16383, 1048575);
					this.椭();
					this.桐();
				}

				internal void 椾()
				{
					int num = this.梥();
					for (int i = 0; i < num; i++)
					{
						this.cbk[i].歞();
					}
				}

				/// <summary>
				/// Removes the rule at index A_0. When it is the only rule, the group is handed to
				/// the sheet's cbn.but instead of being left with an empty array. Example: with num
				/// = 3 and A_0 = 1, element 0 is copied, then one element moves from index 2 to
				/// index 1.
				/// </summary>
				internal void 栝(int A_0)
				{
					int num = this.梥();
					if (num == 1)
					{
						this.cbn.but.栌(this);
						return;
					}
					// The removed rule gets 槆 before it is dropped from the array.
					this.cbk[A_0].槆();
					sg_炌.mq.mr[] array = new sg_炌.mq.mr[num - 1];
					sg_沐.査(this.cbk, array, A_0);
					// Skipped when the last rule is removed, because no rule follows it.
					if (A_0 + 1 < num)
					{
						sg_沐.査(this.cbk, A_0 + 1, array, A_0, num - (A_0 + 1));
					}
					this.cbk = array;
				}

				internal void 査(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
				{
					this.cbm = this.cbm.査(A_0, A_1, A_2, A_3, A_4, A_5);
					this.椭();
					this.桐();
				}

				/// <summary>
				/// Two groups match only if they have the same rule count and the rules match
				/// position by position, with A_1 passed to each rule comparison. cbm is not
				/// compared.
				/// </summary>
				internal bool 査(sg_炌.mq.mr.mt A_0, bool A_1)
				{
					int num = this.梥();
					if (num == A_0.梥())
					{
						for (int i = 0; i < num; i++)
						{
							if (!this.cbk[i].査(A_0.cbk[i], A_1))
							{
								return false;
							}
						}
						return true;
					}
					return false;
				}

				/// <summary>
				/// Built from the count, then each rule hash in order, so it depends on the same
				/// things the positional equality does and ignores cbm.
				/// </summary>
				public override int GetHashCode()
				{
					int num = sg_玚.査(this.梥());
					for (int i = 0; i < this.梥(); i++)
					{
						num = sg_玚.査(num, this.cbk[i].GetHashCode());
					}
					return num;
				}

				/// <summary>
				/// True when no rule has a non-null cbe. An empty group also gives true.
				/// </summary>
				internal bool 楏()
				{
					for (int i = 0; i < this.梥(); i++)
					{
						if (this.cbk[i].cbe != null)
						{
							return false;
						}
					}
					return true;
				}

				/// <summary>
				/// Moves the rule formulas cbb and cbc using A_0. If no rule reports 桲, each
				/// formula is moved once with position 0,0, and a changed rule gets 栿 before its
				/// formulas are written. Otherwise the group is walked area by area in runs; any
				/// run whose formulas change is cut out of this group and given, as an adjusted
				/// clone, to the sheet's mq.
				/// </summary>
				internal void 査(sg_炝.潫 A_0, ref sg_欉 A_1)
				{
					int count = this.梥();
					bool flag = false;
					sg_犛 workbook = this.cbn.浭();
					for (int i = 0; i < count; i++)
					{
						if (this.cbk[i].桲())
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						for (int j = 0; j < count; j++)
						{
							sg_炌.mq.mr mr = this.cbk[j];
							sg_炝.sw sw = mr.cbb.査();
							sg_炝.sw sw2 = mr.cbc.査();
							sg_炝.sw sw3 = this.査(sw, A_0);
							sg_炝.sw sw4 = this.査(sw2, A_0);
							if (sw3 != sw || sw4 != sw2)
							{
								this.栿();
								mr.cbb.査(workbook, sw3);
								mr.cbc.査(workbook, sw4);
							}
						}
						return;
					}
					// ranges starts as a copy of cbm's areas. When A_1 is given, ranges is passed
					// through 栿 with A_1; when A_1 is null, A_1 is created covering the full
					// limits.
					sg_欉 ranges = new sg_欉(16383, 1048575);
					ranges.栌(this.cbm);
					// Ensures 栿 runs only once in this branch, however many runs change.
					bool flag2 = false;
					if (A_1 == null)
					{
						A_1 = new sg_欉(16383, 1048575);
						A_1.査(0, 0, 16383, 1048575);
					}
					else
					{
						ranges.栿(A_1);
					}
					sg_欉.ay enumerator = new sg_欉.ay(ranges);
					sg_炌.mq mq = this.cbn.but;
					while (enumerator.査())
					{
						sg_瘱 area;
						enumerator.査(out area);
						for (int k = area.栮(); k <= area.栿(); k++)
						{
							int num = area.梶();
							while (num <= area.棇())
							{
								sg_炌.mq.mr.mt mt = null;
								// A_0.css is set to the count left in this line of the area before
								// the formulas are moved. The loop then advances by whatever
								// A_0.css holds afterward, so each pass covers a run of that
								// length.
								A_0.css = area.棇() - num + 1;
								for (int l = 0; l < count; l++)
								{
									sg_炌.mq.mr mr2 = this.cbk[l];
									sg_炝.sw sw5 = mr2.cbb.査();
									sg_炝.sw sw6 = mr2.cbc.査();
									sg_炝.sw sw7 = this.査(sw5, num, k, A_0);
									sg_炝.sw sw8 = this.査(sw6, num, k, A_0);
									if (sw7 != sw5 || sw8 != sw6)
									{
										if (!flag2)
										{
											this.栿();
											flag2 = true;
										}
										// At most one clone per run. It holds every rule, and only
										// the rules whose formulas changed get new ones.
										if (mt == null)
										{
											mt = this.査(true);
										}
										sg_炌.mq.mr mr3 = mt.査(l);
										mr3.cbb.査(workbook, sw7);
										mr3.cbc.査(workbook, sw8);
									}
								}
								if (mt != null)
								{
									// The run (num, k) to (num + css - 1, k) is passed to 栌 on
									// this group, and the clone is given to mq for the same start
									// and length.
									this.栌(num, k, num + A_0.css - 1, k);
									mq.査(mt, num, k, A_0.css);
								}
								num += A_0.css;
							}
						}
						A_1.桡(ranges);
					}
				}

				/// <summary>
				/// Works only when cbm passes the 栝 test with both index pairs swapped. Rules whose
				/// caz shares bits with A_5 add those bits to A_6, and the highest cax among them
				/// is kept (int.MinValue means none). Then the rules that pass 査(A_5), or report 梶
				/// with a lower cax, are added to A_4, which is created on first use. Example:
				/// matching cax 2 and 5 give num2 = 5, so a rule with 梶 true and cax 3 is listed.
				/// </summary>
				internal void 査(int A_0, int A_1, int A_2, int A_3, ref sg_渨<sg_炌.mq.mr> A_4, sg_炌.mq.nv A_5, ref sg_炌.mq.nv A_6)
				{
					if (this.栝(A_0, A_1, A_2, A_3))
					{
						int num = this.梥();
						int num2 = int.MinValue;
						for (int i = 0; i < num; i++)
						{
							sg_炌.mq.mr mr = this.cbk[i];
							sg_炌.mq.nv nv = A_5 & mr.caz;
							if (nv != 0)
							{
								A_6 |= nv;
								if (mr.cax > num2)
								{
									num2 = mr.cax;
								}
							}
						}
						if (num2 > int.MinValue)
						{
							for (int j = 0; j < num; j++)
							{
								sg_炌.mq.mr mr2 = this.cbk[j];
								if (mr2.査(A_5) || (mr2.梶() && mr2.cax < num2))
								{
									if (A_4 == null)
									{
										A_4 = new sg_渨<sg_炌.mq.mr>();
									}
									A_4.査(mr2);
								}
							}
						}
					}
				}

				/// <summary>
				/// Adds every rule to A_1 when A_2 is true, so A_1 must be non-null then. A_3 is
				/// only ever raised to the largest rule 梥(), never lowered.
				/// </summary>
				internal void 査(sg_炌.om A_0, sg_渨<sg_炌.mq.mr> A_1, bool A_2, ref int A_3)
				{
					int num = this.梥();
					for (int i = 0; i < num; i++)
					{
						sg_炌.mq.mr mr = this.cbk[i];
						if (A_2)
						{
							A_1.査(mr);
						}
						int num2 = mr.梥();
						if (num2 > A_3)
						{
							A_3 = num2;
						}
					}
				}

				/// <summary>
				/// Searches by reference and returns -1 when A_0 is not in this group.
				/// </summary>
				internal int 栌(sg_炌.mq.mr A_0)
				{
					int num = this.梥();
					for (int i = 0; i < num; i++)
					{
						if (this.cbk[i] == A_0)
						{
							return i;
						}
					}
					return -1;
				}

				internal void 栮(int A_0)
				{
					this.cbn.but.栌(A_0);
				}

				internal int 楠()
				{
					return this.cbn.but.桲();
				}

				/// <summary>
				/// When A_0 is true, all rules are first passed to sg_癵 together with the sheet's
				/// mq. Then each rule gets 榤.
				/// </summary>
				internal void 栌(bool A_0 = false)
				{
					int num = this.梥();
					if (A_0)
					{
						sg_癵.査(this.cbk, 0, num, this.cbn.but, true);
					}
					for (int i = 0; i < num; i++)
					{
						this.cbk[i].榤();
					}
				}

				/// <summary>
				/// Hands pj a full clone of this group, after that clone has been given this group
				/// through 査. When 欚 returns null, nothing is recorded.
				/// </summary>
				private void 栿()
				{
					sg_炌.om.pj pj = this.cbn.coh.欚();
					if (pj != null)
					{
						sg_炌.mq.mr.mt mt = this.査(true);
						mt.査(this);
						pj.査(mt);
					}
				}

				/// <summary>
				/// A null formula stays null. Otherwise 熜 runs with position 0,0 and count 1.
				/// </summary>
				internal sg_炝.sw 査(sg_炝.sw A_0, sg_炝.潫 A_1)
				{
					if (A_0 != null)
					{
						A_0 = A_1.熜(this.cbn, 0, 0, 1, false, sg_猁.栌, A_0);
					}
					return A_0;
				}

				/// <summary>
				/// Like the overload above, but passes the run start and A_3.css, so one call
				/// covers the whole run.
				/// </summary>
				internal sg_炝.sw 査(sg_炝.sw A_0, int A_1, int A_2, sg_炝.潫 A_3)
				{
					if (A_0 != null)
					{
						A_0 = A_3.熜(this.cbn, A_1, A_2, A_3.css, true, sg_猁.栌, A_0);
					}
					return A_0;
				}

				internal void 栌(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
				{
					this.cbm = this.cbm.栌(A_0, A_1, A_2, A_3, A_4, A_5);
					this.椭();
					this.桐();
				}

				/// <summary>
				/// Both index pairs reach cbm swapped, matching the 査(int, int) overload.
				/// </summary>
				internal bool 栝(int A_0, int A_1, int A_2, int A_3)
				{
					return this.cbm.栝(A_1, A_0, A_3, A_2);
				}

				internal bool 栝(sg_炌.om A_0)
				{
					return this.cbm.栿(A_0);
				}

				/// <summary>
				/// Marks the cached flag stale so the next 榤 recomputes it.
				/// </summary>
				internal void 楱()
				{
					this.cbj = true;
				}

				internal bool 栮(sg_炌.om A_0)
				{
					return this.cbm.栮(A_0);
				}

				/// <summary>
				/// cbm gets 栝 and then 査 with A_0, in that order, before 桐.
				/// </summary>
				internal void 栿(sg_炌.om A_0)
				{
					this.cbm.栝();
					this.cbm.査(A_0);
					this.桐();
				}

				/// <summary>
				/// Reads the layout written by the batch writer below: rule count, flag, four bound
				/// values, area count, then four values per area, then the rules. The stored flag
				/// is discarded and cbj is set, so the flag is recomputed from the rules. A_0 must
				/// be an sg_烡 because of the cast.
				/// </summary>
				internal void 査(sg_烲 A_0)
				{
					int num = A_0.樊();
					A_0.樊();
					this.cbj = true;
					int num3 = A_0.樊();
					int num4 = A_0.樊();
					int num5 = A_0.樊();
					int num6 = A_0.樊();
					int num7 = A_0.樊();
					for (int i = 0; i < num7; i++)
					{
						num3 = A_0.樊();
						num4 = A_0.樊();
						num5 = A_0.樊();
						num6 = A_0.樊();
						// The stored order is 梶, 棇, 栮, 栿, and cbm takes them as 栮, 梶, 栿, 棇.
						this.cbm.査(num5, num3, num6, num4);
						if (i == 0)
						{
							((sg_烡)A_0).査(num3, num5);
						}
					}
					// Only the first area's corner is passed to the sg_烡.
					this.cbk = new sg_炌.mq.mr[num];
					for (int j = 0; j < num; j++)
					{
						A_0.桡();
						if (A_0.査() != sg_烲.uw.検)
						{
							A_0.痾();
						}
						this.cbk[j] = new sg_炌.mq.mr(this);
						this.cbk[j].栌(A_0);
					}
					A_0.樽();
				}

				/// <summary>
				/// Reads one group from XML. mu's 査 handles attributes and parses only "sqref" into
				/// cbm. mu's 栌 handles child elements and makes a rule for each "cfRule". Returns
				/// true only if every rule read succeeded and at least one rule exists.
				/// </summary>
				internal bool 査(sg_殳 A_0, bool A_1)
				{
					sg_炌.mq.mr.mt.mu mu = new sg_炌.mq.mr.mt.mu();
					mu.cbo = A_0;
					mu.栝 = this;
					mu.桐 = A_1;
					this.cbj = true;
					mu.cbp = true;
					mu.栮 = 0;
					mu.栿 = 0;
					mu.cbo.査(new sg_渆(mu.査));
					mu.cbo.栝(new sg_渆(mu.栌));
					return mu.cbp && this.梥() > 0;
				}

				/// <summary>
				/// Extended-format read through mv. A "pivot" attribute rejects the whole group,
				/// and the 栮/栿 values from "sqref" are passed to cbq.桐() only when everything
				/// succeeded.
				/// </summary>
				internal bool 査(sg_殳 A_0)
				{
					sg_炌.mq.mr.mt.mv mv = new sg_炌.mq.mr.mt.mv();
					mv.cbq = A_0;
					mv.栝 = this;
					mv.cbq.栮();
					this.cbj = true;
					mv.cbr = true;
					mv.栮 = 0;
					mv.栿 = 0;
					mv.cbq.査(new sg_渆(mv.査));
					mv.cbq.査(new string[]
					{
						sg_殑.榓,
						sg_殑.榤
					}, new sg_渆(mv.栌));
					if (mv.cbr)
					{
						mv.cbq.桐().査(mv.cbq, mv.栮, mv.栿);
					}
					return mv.cbr && this.梥() > 0;
				}

				/// <summary>
				/// Writes the group. Rules with the 栝 bit go to bd, which is made on first use.
				/// Rules with the 栌 bit go inside one "conditionalFormatting" element, opened for
				/// the first such rule with a "sqref" attribute from cbm. The two values cbm
				/// returns then reach every rule writer. If no rule has the 栌 bit, no element is
				/// written.
				/// </summary>
				internal void 査(sg_毄 A_0)
				{
					if (this.梥() > 0)
					{
						sg_歯.bd bd = null;
						bool flag = true;
						int num = 0;
						int num2 = 0;
						for (int i = 0; i < this.梥(); i++)
						{
							sg_炌.mq.mr mr = this.査(i);
							sg_炌.mq.mr.ms ms = mr.桡();
							if ((ms & sg_炌.mq.mr.ms.栝) != (sg_炌.mq.mr.ms)0)
							{
								if (bd == null)
								{
									bd = A_0.栝().査(this);
								}
								bd.査(mr, ms);
							}
							if ((ms & sg_炌.mq.mr.ms.栌) != (sg_炌.mq.mr.ms)0)
							{
								if (flag)
								{
									A_0.栌("conditionalFormatting");
									A_0.桐().WriteStartAttribute("sqref");
									this.cbm.査(A_0, out num, out num2);
									A_0.桐().WriteEndAttribute();
									flag = false;
								}
								mr.査(A_0, ms, num, num2);
							}
						}
						if (!flag)
						{
							A_0.桲();
						}
					}
				}

				/// <summary>
				/// Only when cbm passes 栝 with A_0: the clone's cbm gets 査 with A_0 and then 栿 with
				/// this group's cbm, and the clone is added to A_1, which is created on first use.
				/// </summary>
				internal void 査(sg_炌.om A_0, ref List<sg_炌.mq.mr.mt> A_1)
				{
					if (this.栝(A_0))
					{
						sg_炌.mq.mr.mt mt = this.査(true);
						mt.cbm.査(A_0);
						mt.cbm.栿(this.cbm);
						if (A_1 == null)
						{
							A_1 = new List<sg_炌.mq.mr.mt>();
						}
						A_1.Add(mt);
					}
				}

				internal void 概()
				{
					this.榓();
				}

				internal void 榓()
				{
					for (int i = 0; i < this.cbk.Length; i++)
					{
						this.cbk[i].槆();
					}
				}

				/// <summary>
				/// Areas whose 検 is false are skipped. The rest are written in batches of at most
				/// 1026, and bounds grows with 桐 from the first area of each batch, so each batch
				/// record carries its own bounds.
				/// </summary>
				internal void 栌(sg_烲 A_0)
				{
					sg_瘱 bounds = default(sg_瘱);
					List<sg_瘱> list = new List<sg_瘱>();
					sg_欉.ay enumerator = new sg_欉.ay(this.cbm);
					while (enumerator.査())
					{
						sg_瘱 area;
						enumerator.査(out area);
						if (area.検())
						{
							if (list.Count != 0)
							{
								bounds.桐(area);
							}
							else
							{
								bounds = area;
							}
							list.Add(area);
							if (list.Count == 1026)
							{
								this.査(A_0, list, bounds);
								list.Clear();
							}
						}
					}
					if (list.Count != 0)
					{
						this.査(A_0, list, bounds);
					}
				}

				/// <summary>
				/// The same 査(count) filter picks the rules both when counting and when writing, so
				/// the stored rule count matches the rules that follow. With no such rule, only 樽
				/// is called.
				/// </summary>
				internal void 査(sg_烲 A_0, List<sg_瘱> A_1, sg_瘱 A_2)
				{
					int count = A_1.Count;
					int num = 0;
					for (int i = 0; i < this.cbk.Length; i++)
					{
						if (this.cbk[i].査(count))
						{
							num++;
						}
					}
					if (num != 0)
					{
						A_0.査(sg_烲.uw.椾);
						A_0.榵(num);
						// This flag is ignored by the reader above, which recomputes it.
						A_0.榵(this.榤() ? 1 : 0);
						A_0.榵(A_2.梶());
						A_0.榵(A_2.棇());
						A_0.榵(A_2.栮());
						A_0.榵(A_2.栿());
						A_0.榵(count);
						for (int j = 0; j < count; j++)
						{
							sg_瘱 area = A_1[j];
							A_0.榵(area.梶());
							A_0.榵(area.棇());
							A_0.榵(area.栮());
							A_0.榵(area.栿());
							if (j == 0)
							{
								((sg_烡)A_0).査(area.梶(), area.栮());
							}
						}
						A_0.梥();
						for (int k = 0; k < this.cbk.Length; k++)
						{
							sg_炌.mq.mr mr = this.cbk[k];
							if (mr.査(count))
							{
								mr.査(A_0);
							}
						}
					}
					A_0.樽();
				}

				/// <summary>
				/// Lazy cached flag. It is recomputed only while cbj is set, and it is true when
				/// any rule's 棘 is true.
				/// </summary>
				[SpecialName]
				internal bool 榤()
				{
					if (this.cbj)
					{
						this.栮();
					}
					return this.cbi;
				}

				private void 栮()
				{
					this.cbi = this.栝();
					this.cbj = false;
				}

				private bool 栝()
				{
					for (int i = 0; i < this.cbk.Length; i++)
					{
						if (this.cbk[i].棘())
						{
							return true;
						}
					}
					return false;
				}

				int sg_獸<sg_炌.mq.mr.mt>.査()
				{
					return this.査();
				}

				/// <summary>
				/// Equality for sg_獸 uses the positional rule comparison with A_1 = true.
				/// </summary>
				bool sg_獸<sg_炌.mq.mr.mt>.狟(sg_炌.mq.mr.mt A_0)
				{
					return this.査(A_0, true);
				}

				[SpecialName]
				internal sg_炌 槆()
				{
					return this.cbn;
				}

				private static sg_炌.mq.mr[] cbl = new sg_炌.mq.mr[0];

				/// <summary>
				/// Holds state for one XML group read. cbp stays true only while every cfRule reads
				/// successfully, and 栮/栿 receive the values from the sqref parse for use by the
				/// rule readers.
				/// </summary>
				private sealed class mu
				{
					public sg_殳 cbo;

					public bool cbp;

					public sg_炌.mq.mr.mt 栝;

					public int 栮;

					public int 栿;

					public bool 桐;

					internal void 査()
					{
						string name = this.cbo.槆();
						// Attributes other than sqref are handed to 檒.
						if (name == null || !(name == "sqref"))
						{
							this.cbo.檒();
							return;
						}
						this.栝.cbm.査(this.栝.槆().樽(), this.cbo.桲(), this.cbo.殀(), ref this.栮, ref this.栿, this.桐);
					}

					internal void 栌()
					{
						string name = this.cbo.槗();
						if (name == null || !(name == "cfRule"))
						{
							this.cbo.櫖();
							return;
						}
						// The rule is added to the group before it is read, so it remains in the
						// group even when its read fails.
						sg_炌.mq.mr mr = new sg_炌.mq.mr(this.栝);
						this.栝.査(mr);
						this.cbp &= mr.査(this.cbo, this.栮, this.栿);
					}
				}

				/// <summary>
				/// Holds state for one extended-format group read. Its success flag cbr also turns
				/// false when a pivot attribute is present.
				/// </summary>
				private sealed class mv
				{
					public sg_殳 cbq;

					public bool cbr;

					public sg_炌.mq.mr.mt 栝;

					public int 栮;

					public int 栿;

					internal void 査()
					{
						string name = this.cbq.槆();
						if (name != "pivot")
						{
							if (name != "xm")
							{
								this.cbq.檒();
								return;
							}
							this.cbq.樛();
							return;
						}
						this.cbr = false;
					}

					internal void 栌()
					{
						string text = this.cbq.槗();
						if (text != null)
						{
							if (!(text == "sqref"))
							{
								if (text == "cfRule")
								{
									sg_炌.mq.mr mr = new sg_炌.mq.mr(this.栝);
									// The first read reports through flag whether an existing rule
									// must be looked up by cas. A failed read skips the element
									// with 樬.
									this.cbr &= mr.査(this.cbq, out bool flag);
									if (!this.cbr)
									{
										this.cbq.樬();
									}
									else
									{
										if (flag)
										{
											// The new rule is replaced by the one cbq.桐() finds,
											// and a null lookup fails the group.
											mr = this.cbq.桐().査(mr.cas);
											this.cbr = (mr != null);
										}
										if (this.cbr)
										{
											this.栝.査(mr);
											this.cbr &= mr.査(this.cbq, out string first, out string second);
											if (this.cbr)
											{
												this.cbq.桐().査(mr, first, second);
											}
										}
									}
								}
								else
								{
									if (!(text == "extLst"))
									{
										this.cbq.櫖();
										return;
									}
									this.cbq.樬();
								}
							}
							else
							{
								// Unlike mu, the area text comes from 殑 and the last argument is
								// always false.
								this.栝.cbm.査(this.栝.槆().樽(), this.cbq.桲(), this.cbq.殑(), ref this.栮, ref this.栿, false);
							}
						}
					}
				}
			}

			internal abstract partial class mw
			{
				/// <summary>
				/// The owning rule. 溟 clears it, and every helper below goes through it.
				/// </summary>
				private sg_炌.mq.mr cbs;

				[SpecialName]
				internal abstract bool 湛();

				internal abstract void 湬(sg_炌.mq.mr.mw A_0);

				internal abstract bool 湽(sg_炌.mq.mr.mw A_0);

				internal abstract bool 溎(sg_炌.mq.nq A_0);

				[SpecialName]
				private sg_爓 栝()
				{
					return this.cbs.梔().cbf;
				}

				/// <summary>
				/// Supplies the value mx uses for LowestValue and AutomaticMin. 査 supplies the one
				/// for HighestValue and AutomaticMax.
				/// </summary>
				[SpecialName]
				private double 栌()
				{
					return this.栝().栮();
				}

				[SpecialName]
				private double 査()
				{
					return this.栝().栿();
				}

				private bool 査(int A_0, int A_1, ref double A_2)
				{
					return this.楏().査(A_0, A_1, ref A_2, true);
				}

				/// <summary>
				/// Supplies the value list that mx uses for Percentile.
				/// </summary>
				private sg_渨<double> 査(bool A_0)
				{
					return this.栝().栌(A_0);
				}

				[SpecialName]
				internal sg_炌.mq.mr 椾()
				{
					return this.cbs;
				}

				[SpecialName]
				internal sg_炌 楏()
				{
					return this.椾().槗();
				}

				internal void 楠()
				{
					this.楏().櫧();
				}

				internal void 楱()
				{
					this.椾().榵();
				}

				/// <summary>
				/// By default a rule sets only the 栌 bit, so the group writer places it inside the
				/// conditionalFormatting element. Subclasses can override this.
				/// </summary>
				[SpecialName]
				internal virtual sg_炌.mq.mr.ms 湊()
				{
					return sg_炌.mq.mr.ms.栌;
				}

				internal virtual void 潉(sg_炌.om A_0, ref sg_皆 A_1)
				{
				}

				internal virtual void 漖()
				{
				}

				internal virtual void 溟()
				{
					this.cbs = null;
				}

				internal virtual void 溰(sg_毄 A_0)
				{
				}

				internal virtual void 滁(sg_毄 A_0)
				{
				}

				/// <summary>
				/// Builds formula text for the rule's anchor cell through the virtual 潉, whose base
				/// does nothing. It then has the sheet's mq turn that text into a formula at that
				/// cell's row and column.
				/// </summary>
				internal sg_炝.sw 概()
				{
					sg_炌 sheet = this.cbs.槗();
					sg_炌.om cell = this.cbs.栌();
					sg_皆 builder = sg_皆.dvf;
					this.潉(cell, ref builder);
					string formula = builder.ToString();
					return sheet.but.査(this.cbs.棩(), FormatConditionOperator.None, formula, 1, cell.Row, cell.Column, false, true, sheet.欉());
				}

				internal mw(sg_炌.mq.mr A_0)
				{
					this.cbs = A_0;
				}

				internal abstract partial class mx
				{
					/// <summary>
					/// Inclusive flag. It starts true, which maps to GreaterEqual, and is written
					/// as gte only when false.
					/// </summary>
					private bool cbt;

					private double cbu;

					private ConditionValueTypes cbv;

					private sg_炝.濳 cbw;

					[SpecialName]
					protected abstract sg_炌.mq.mr 滒();

					[SpecialName]
					protected abstract double 滣();

					[SpecialName]
					protected abstract ConditionValueTypes 滴();

					protected abstract bool 漅(ConditionValueTypes A_0);

					internal mx()
					{
						this.cbt = true;
						this.cbw = new sg_炝.濳();
					}

					[SpecialName]
					internal bool 梥()
					{
						return this.cbt;
					}

					/// <summary>
					/// True for types whose value depends on the data or on a percentage. For
					/// Number and Formula, it depends on the formula being present and reporting 榓.
					/// </summary>
					[SpecialName]
					internal bool 梶()
					{
						switch (this.cbv)
						{
						case ConditionValueTypes.AutomaticMin:
						case ConditionValueTypes.AutomaticMax:
						case ConditionValueTypes.LowestValue:
						case ConditionValueTypes.HighestValue:
						case ConditionValueTypes.Percent:
						case ConditionValueTypes.Percentile:
							return true;
						default:
						{
							sg_炝.臲 formula = this.cbw.査();
							return formula != null && formula.榓();
						}
						}
					}

					[SpecialName]
					internal double 棇()
					{
						return this.cbu;
					}

					[SpecialName]
					internal void 査(double A_0)
					{
						this.cbu = A_0;
					}

					[SpecialName]
					internal ConditionValueTypes 棘()
					{
						return this.cbv;
					}

					[SpecialName]
					internal void 栌(ConditionValueTypes A_0)
					{
						this.cbv = A_0;
					}

					/// <summary>
					/// Copies the fields from A_0, but the formula is set again through this
					/// sheet's workbook.
					/// </summary>
					internal void 査(sg_炌.mq.mr.mw.mx A_0)
					{
						this.cbv = A_0.cbv;
						this.cbt = A_0.cbt;
						this.cbu = A_0.cbu;
						this.cbw.査(this.栝().浭(), A_0.cbw.査());
					}

					internal bool 栌(sg_炌.mq.mr.mw.mx A_0)
					{
						return this.cbv == A_0.cbv && this.cbt == A_0.cbt && this.cbu == A_0.cbu && this.cbw.査() == A_0.cbw.査();
					}

					/// <summary>
					/// Uses the same four fields as 栌(mx), with the flag folded in as 3 or 2 and
					/// the formula added only when present.
					/// </summary>
					public override int GetHashCode()
					{
						int num = sg_玚.査(sg_玚.査((int)this.cbv, this.cbt ? 3 : 2), ref this.cbu);
						sg_炝.臲 formula = this.cbw.査();
						if (formula != null)
						{
							num = sg_玚.査(num, formula.GetHashCode());
						}
						return num;
					}

					/// <summary>
					/// Fills A_4 for one cell, starting from the default A_3. AutomaticMin is the
					/// lower of the low value and 0, so a low value of 5 gives 0 and -3 gives -3.
					/// Percent places its percentage between the low and high values: low 10, high
					/// 30 and 25 give 10 + 25 * 20 / 100 = 15. When low equals high, the default
					/// A_3 is kept.
					/// </summary>
					internal bool 査(sg_炌.mq.mr.mw A_0, int A_1, int A_2, double A_3, out double A_4)
					{
						A_4 = A_3;
						switch (this.棘())
						{
						case ConditionValueTypes.AutomaticMin:
							A_4 = Math.Min(A_0.栌(), 0.0);
							break;
						case ConditionValueTypes.AutomaticMax:
							A_4 = Math.Max(A_0.査(), 0.0);
							break;
						case ConditionValueTypes.LowestValue:
							A_4 = A_0.栌();
							break;
						case ConditionValueTypes.HighestValue:
							A_4 = A_0.査();
							break;
						case ConditionValueTypes.Percent:
						{
							double num = A_0.栌();
							double num2 = A_0.査();
							if (num != num2)
							{
								if (!this.査(A_1, A_2, out double percent))
								{
									return false;
								}
								A_4 = num + percent * (num2 - num) / 100.0;
							}
							break;
						}
						case ConditionValueTypes.Percentile:
						{
							sg_渨<double> values = A_0.査(true);
							if (!this.査(A_1, A_2, out double percentile))
							{
								return false;
							}
							// The percentile is divided by 100 before being passed to sg_桡 with
							// the value list.
							A_4 = sg_桡.査(values.棇(), 0, values.梶(), percentile / 100.0);
							break;
						}
						default:
							if (!this.査(A_1, A_2, out A_4))
							{
								return false;
							}
							break;
						}
						return true;
					}

					/// <summary>
					/// Starts from the stored number cbu. When 栮 is true, the formula is evaluated
					/// at A_0, A_1 instead, and only the two result kinds 夒 and 夓 are accepted; any
					/// other kind returns false.
					/// </summary>
					internal bool 査(int A_0, int A_1, out double A_2)
					{
						A_2 = this.cbu;
						if (this.栮())
						{
							sg_炌 sheet = this.栝();
							sg_犛 workbook = sheet.浭();
							sg_犛.wb wb = workbook.槗();
							sg_炝.臲 result = workbook.査(sheet, this.cbw.査(), A_0, A_1, true);
							sg_炝.舔 kind = result.棩();
							if (kind != sg_炝.舔.夒)
							{
								if (kind != sg_炝.舔.夓)
								{
									return false;
								}
							}
							A_2 = result.棺(ref wb.dkn);
						}
						return true;
					}

					internal virtual void 棩()
					{
						this.cbw.査(this.栝().浭(), null);
					}

					internal virtual void 漧(sg_殳 A_0)
					{
						sg_炌.mq.mr.mw.mx.my my = new sg_炌.mq.mr.mw.mx.my();
						my.cbx = A_0;
						my.栌 = this;
						my.cbx.査(new sg_渆(my.査));
					}

					internal virtual void 漸(sg_殳 A_0)
					{
						sg_炌.mq.mr.mw.mx.mz mz = new sg_炌.mq.mr.mw.mx.mz();
						mz.cby = A_0;
						mz.cbz = this;
						mz.cby.査(new sg_渆(mz.査));
						mz.cby.査(new string[]
						{
							sg_殑.榤
						}, new sg_渆(mz.栌));
					}

					/// <summary>
					/// Maps the type attribute onto cbv, with "min" and "max" giving LowestValue
					/// and HighestValue. A missing or unknown type is passed to A_0.栿.
					/// </summary>
					private void 査(sg_殳 A_0)
					{
						string type = A_0.殀();
						if (type != null)
						{
							if (!(type == "autoMin"))
							{
								if (!(type == "autoMax"))
								{
									if (!(type == "min"))
									{
										if (!(type == "max"))
										{
											if (!(type == "num"))
											{
												if (!(type == "percent"))
												{
													if (!(type == "formula"))
													{
														if (!(type == "percentile"))
														{
															A_0.栿();
														}
														else
														{
															this.cbv = ConditionValueTypes.Percentile;
														}
													}
													else
													{
														this.cbv = ConditionValueTypes.Formula;
													}
												}
												else
												{
													this.cbv = ConditionValueTypes.Percent;
												}
											}
											else
											{
												this.cbv = ConditionValueTypes.Number;
											}
										}
										else
										{
											this.cbv = ConditionValueTypes.HighestValue;
										}
									}
									else
									{
										this.cbv = ConditionValueTypes.LowestValue;
									}
								}
								else
								{
									this.cbv = ConditionValueTypes.AutomaticMax;
								}
							}
							else
							{
								this.cbv = ConditionValueTypes.AutomaticMin;
							}
						}
						else
						{
							A_0.栿();
						}
					}

					/// <summary>
					/// A value that parses as a number is stored in cbu. Anything else is set as
					/// formula text through 査.
					/// </summary>
					private void 査(sg_殳 A_0, string A_1)
					{
						if (A_0.栌(A_1, out double value))
						{
							this.cbu = value;
							return;
						}
						this.査(A_1, true, A_0.桲());
					}

					/// <summary>
					/// Writes a cfvo element. The type is written with A_1 false, so the automatic
					/// types come out as "min" and "max". The value is written only when 椭 is
					/// false, as formula text or as a number.
					/// </summary>
					internal virtual void 栌(sg_毄 A_0)
					{
						A_0.栌("cfvo");
						this.査(A_0, false);
						if (!this.椭())
						{
							if (this.栮())
							{
								sg_皆 builder = this.査(true);
								A_0.栌("val", ref builder);
							}
							else
							{
								A_0.栝("val", this.cbu);
							}
						}
						if (!this.cbt)
						{
							A_0.査("gte", this.cbt);
						}
						A_0.桲();
					}

					/// <summary>
					/// Extended variant. It keeps the autoMin and autoMax names, writes gte before
					/// the value, and writes the value as an xm:f element, using invariant-culture
					/// digits for numbers.
					/// </summary>
					internal virtual void 栝(sg_毄 A_0)
					{
						A_0.栿("x14", "cfvo");
						this.査(A_0, true);
						if (!this.cbt)
						{
							A_0.査("gte", this.cbt);
						}
						if (!this.椭())
						{
							if (this.栮())
							{
								sg_皆 builder = this.査(true);
								A_0.査("xm", "f", ref builder);
							}
							else
							{
								A_0.栝("xm", "f", this.cbu.ToString(CultureInfo.InvariantCulture));
							}
						}
						A_0.桲();
					}

					private void 査(sg_毄 A_0, bool A_1)
					{
						string text;
						switch (this.cbv)
						{
						case ConditionValueTypes.AutomaticMin:
							text = (A_1 ? "autoMin" : "min");
							break;
						case ConditionValueTypes.AutomaticMax:
							text = (A_1 ? "autoMax" : "max");
							break;
						case ConditionValueTypes.LowestValue:
							text = "min";
							break;
						case ConditionValueTypes.HighestValue:
							text = "max";
							break;
						case ConditionValueTypes.Number:
							text = "num";
							break;
						case ConditionValueTypes.Percent:
							text = "percent";
							break;
						case ConditionValueTypes.Formula:
							text = "formula";
							break;
						// Percentile and any type not listed above are both written as
						// "percentile".
						default:
							text = "percentile";
							break;
						}
						A_0.栌("type", text);
					}

					[SpecialName]
					protected FormatConditionOperator 棺()
					{
						if (!this.cbt)
						{
							return FormatConditionOperator.Greater;
						}
						return FormatConditionOperator.GreaterEqual;
					}

					/// <summary>
					/// Accepts only Greater, which clears the inclusive flag, or GreaterEqual,
					/// which sets it. Any other value throws, after 栌 has already run. 査 runs only
					/// when the flag actually changes.
					/// </summary>
					[SpecialName]
					protected void 栌(FormatConditionOperator A_0)
					{
						this.栌();
						bool flag;
						switch (A_0)
						{
						case FormatConditionOperator.Greater:
							flag = false;
							break;
						case FormatConditionOperator.GreaterEqual:
							flag = true;
							break;
						default:
							throw new ArgumentException("Invalid operator.");
						}
						if (this.cbt != flag)
						{
							this.cbt = flag;
							this.査();
						}
					}

					[SpecialName]
					protected ConditionValueTypes 椋()
					{
						return this.cbv;
					}

					/// <summary>
					/// 漅 decides which types this condition accepts. On a real change, a type for
					/// which 椭 is true drops its formula, and a type without a formula gets the
					/// default number from 滣. The owning rule is then notified through 梔().楱()
					/// before 査 runs.
					/// </summary>
					[SpecialName]
					protected void 栝(ConditionValueTypes A_0)
					{
						this.栌();
						if (!this.漅(A_0))
						{
							throw new ArgumentException("Invalid condition value type.");
						}
						if (this.cbv != A_0)
						{
							this.cbv = A_0;
							if (this.椭())
							{
								this.査((sg_炝.sw)null);
							}
							else if (!this.栮())
							{
								this.cbu = this.滣();
							}
							this.滒().梔().楱();
							this.査();
						}
					}

					/// <summary>
					/// Returns formula text when the value is a formula, and otherwise the boxed
					/// number cbu.
					/// </summary>
					[SpecialName]
					protected object 検()
					{
						this.栌();
						if (this.栮())
						{
							return this.査(false).ToString();
						}
						return this.cbu;
					}
				}
			}
		}
	}
}
