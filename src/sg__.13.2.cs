/*
 * Implements a range's font and interior (fill) formatting views, and the run-list edit step used
 * for character-level fonts. Getters refresh through the owning object and return cached fields.
 * Each value has a companion "defined" flag: 栌 seeds all values and sets every flag, and 査 clears
 * a flag when another cell differs. So seeding from one cell and merging the rest leaves a flag
 * true only where all cells agree. Setters begin a change, then walk the cells with a cursor and
 * write only where a cell differs or the cursor demands it. They notify the range once, and only
 * if something was written. The pd struct keeps a sorted array of runs, each pairing a start
 * position with a font object, and splices edited fonts into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;

using System.Diagnostics.CodeAnalysis;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	internal partial class om : SpreadsheetGear.IRange, IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks
	{
		internal sealed partial class pb
		{
			internal sealed partial class pc : SpreadsheetGear.ICharacters
			{
				internal partial struct pd
				{
					/// <summary>
					/// Writes the edited font 桡 into the run array 梥 for the span starting at cjt.
					/// 梥 holds 梔 entries, each with a start from 栌() and an object from 査(). Where
					/// the span ends before the next run, it adds a run at num that switches back
					/// to cjw. Both exits of the while loop break, so its body runs at most once. 桡
					/// is nulled afterwards, so a repeated call does nothing.
					/// </summary>
					internal void 栮()
					{
						// num starts at the span's end cjv. The merge branches move it to where
						// the merged run now ends: the next run's start, or 梶.桲() when there is
						// none.
						int num = cjv;
						while (桡 != null)
						{
							// 桡 is replaced by what 槹().栿 returns for it, and the reference
							// comparisons below test against this returned object.
							桡 = 梃.cgx.coj.槹().栿(桡);
							if (cju < 梔)
							{
								// The run at cju starts before cjt, so the span begins inside it.
								// Step to the following run, then either pull that run back or
								// insert a new one.
								if (梥[cju].栌() < cjt)
								{
									cju++;
									// A following run that already holds the same object, compared
									// by reference, is reused by moving its start back to cjt. For
									// example, starts 0 and 5 with cjt 3 become 0 and 3.
									if (cju < 梔 && (object)梥[cju].査() == (object)桡)
									{
										梥[cju].査(cjt);
										num = ((梔 > cju + 1) ? 梥[cju + 1].栌() : 梶.桲());
									}
									else
									{
										// Otherwise the array grows by one. Entries before cju
										// keep their slots, (cjt, 桡) goes at cju, and the
										// remaining entries shift up one slot.
										桲 = new sg_皆.yk[梔 + 1];
										sg_沐.査(梥, 桲, cju);
										桲[cju].査(cjt, 桡);
										桡.滴();
										if (cju < 梔)
										{
											sg_沐.査(梥, cju, 桲, cju + 1, 梔 - cju);
										}
										梔++;
										梥 = 桲;
									}
								}
								else if (梥[cju].栌() > cjt)
								{
									// This branch reads index 0, so it acts on the first run,
									// which starts after cjt. num2 is 1 when a gap lies between
									// num and that run's start and an extra run must restore cjw.
									// For example, a span ending at 3 before a run at 5 gives num2
									// = 1.
									int num2 = (num < 梥[cju].栌()) ? 1 : 0;
									// With no gap and the first run already holding 桡, that run
									// just moves its start down to cjt and no entries are added.
									if ((object)梥[0].査() == (object)桡 && num2 == 0)
									{
										梥[0].査(cjt);
										num = ((梔 > 1) ? 梥[1].栌() : 梶.桲());
									}
									else
									{
										// The new array is one or two entries longer. It holds
										// (cjt, 桡) first, then the optional (num, cjw) restore
										// run, then every old run shifted by 1 + num2.
										桲 = new sg_皆.yk[梔 + 1 + num2];
										桲[0].査(cjt, 桡);
										桡.滴();
										if (num2 != 0)
										{
											桲[1].査(num, cjw);
											cjw.滴();
										}
										sg_沐.査(梥, 0, 桲, 1 + num2, 梔);
										梔 += 1 + num2;
										梥 = 桲;
									}
								}
							}
							// Past the last run, or with no runs yet (梥 may be null here): append
							// (cjt, 桡). If num is below 梶.桲(), also append (num, cjw) so text
							// after the span keeps cjw. cju is left equal to 梔.
							if (cju == 梔)
							{
								int num3 = (num < 梶.桲()) ? 1 : 0;
								桲 = new sg_皆.yk[梔 + 1 + num3];
								if (梥 != null)
								{
									sg_沐.査(梥, 桲, 梔);
								}
								梥 = 桲;
								梥[梔].査(cjt, 桡);
								桡.滴();
								if (num3 != 0)
								{
									梥[梔 + 1].査(num, cjw);
									cjw.滴();
								}
								梔 += 1 + num3;
								cju = 梔;
								break;
							}
							// Run cju now starts at cjt. If the span ends before the next run, or
							// before 梶.桲() when cju is last, a (num, cjw) run is inserted after
							// cju. For example, a run 2–8 edited over 2–5 becomes runs at 2 and 5.
							if ((cju + 1 < 梔 && 梥[cju + 1].栌() > num) || (cju + 1 == 梔 && num < 梶.桲()))
							{
								桲 = new sg_皆.yk[梔 + 1];
								sg_沐.査(梥, 桲, cju + 1);
								sg_沐.査(梥, cju + 1, 桲, cju + 2, 梔 - cju - 1);
								梥 = 桲;
								梥[cju + 1].査(num);
								梥[cju + 1].査(cjw);
								cjw.滴();
								梔++;
							}
							// 滴() on 桡 runs before 漧() on the displaced object. This order matters
							// when both are the same object, as after the merge or insert branches
							// above.
							桡.滴();
							梥[cju].査().漧();
							梥[cju].査(桡);
							break;
						}
						桡 = null;
					}

					/// <summary>
					/// Prepares 桡 for editing from cjw. The first call with runs present and 桲 null
					/// replaces 梥 with a copy, calling 滴() on each copied object. A set 桲 prevents
					/// a second copy. pd is a struct, so these methods change only the variable
					/// they are called on, never a copy of it.
					/// </summary>
					internal sg_狟 栿()
					{
						if (梔 != 0 && 桲 == null)
						{
							桲 = new sg_皆.yk[梔];
							for (int i = 0; i < 梔; i++)
							{
								桲[i] = 梥[i];
								桲[i].査().滴();
							}
							梥 = 桲;
						}
						return 桡 = 梃.cgx.coj.槹().栝(cjw);
					}

					/// <summary>
					/// Moves to the next run inside the span, setting cjt to its start and cjw to
					/// its object while cjt stays below cjv. The first branch covers a first run
					/// that does not start at 0 while cjt is still 0. When no run lies inside the
					/// span, 栝() is called and cjw becomes null.
					/// </summary>
					internal void 桐()
					{
						if (cjt == 0 && 梔 != 0 && 梥[0].栌() != 0)
						{
							cjt = 梥[0].栌();
							if (cjt < cjv)
							{
								cjw = 梥[0].査();
								return;
							}
						}
						if (++cju < 梔)
						{
							cjt = 梥[cju].栌();
							if (cjt < cjv)
							{
								cjw = 梥[cju].査();
								return;
							}
						}
						栝();
						cjw = null;
					}
				}
			}

			/// <summary>
			/// Font view whose getters return the cached fields below and whose setters write
			/// through to the cells. Each value field is paired with a flag reporting whether it is
			/// defined.
			/// </summary>
			internal sealed class pe : sg_珞, SpreadsheetGear.IFont
			{
				/// <summary>
				/// Bold, loaded from 棺(); cjy is its defined flag.
				/// </summary>
				internal bool cjx;

				internal bool cjy;

				/// <summary>
				/// Font color, compared with sg_牗.査 and sg_牗.栌 rather than ==; cka is its defined
				/// flag.
				/// </summary>
				internal sg_牗 cjz;

				internal bool cka;

				/// <summary>
				/// Size in twentieths of a point, loaded from 楏(); 桐 is its defined flag.
				/// </summary>
				internal int ckb;

				internal bool 桐;

				internal bool 桡;

				internal bool 桲;

				internal string 梃;

				internal bool 梔;

				internal bool 梥;

				internal bool 梶;

				internal bool 棇;

				internal bool 棘;

				internal bool 棩;

				internal bool 棺;

				internal bool 椋;

				internal bool 検;

				internal bool 椭;

				internal bool 椾;

				internal SpreadsheetGear.UnderlineStyle 楏;

				internal bool 楠;

				/// <summary>
				/// Owner, either a pb or a pc. Refresh and both notify methods cast it to one of
				/// these two types.
				/// </summary>
				internal readonly object 楱;

				/// <summary>
				/// Used for WorkbookSet, color resolution, the name comparer and starting a change.
				/// </summary>
				private readonly sg_灻 概;

				/// <summary>
				/// Refreshes both views before comparing, so neither side is compared with stale
				/// values.
				/// </summary>
				internal bool 査(sg_炌.om.pb.pe A_0)
				{
					Refresh();
					A_0.Refresh();
					return cjx == A_0.cjx && cjy == A_0.cjy && sg_牗.栌(cjz, A_0.cjz) && cka == A_0.cka && ckb == A_0.ckb && 桐 == A_0.桐 && 桡 == A_0.桡 && 桲 == A_0.桲 && 梃 == A_0.梃 && 梔 == A_0.梔 && 梥 == A_0.梥 && 棇 == A_0.棇 && 棘 == A_0.棘 && 棩 == A_0.棩 && 棺 == A_0.棺 && 椋 == A_0.椋 && 検 == A_0.検 && 椭 == A_0.椭 && 椾 == A_0.椾 && 楏 == A_0.楏 && 楠 == A_0.楠;
				}

				public SpreadsheetGear.IWorkbookSet WorkbookSet
				{
					get
					{
						return 概.WorkbookSet;
					}
				}

				public bool Bold
				{
					get
					{
						Refresh();
						return cjx;
					}
					set
					{
						// Setter pattern shared by this class: begin the change and walk the cells
						// with an ow cursor. Write only where the value differs or cursor.栌() is
						// false, commit each write with 栮(), then advance with 栿(). If every cell
						// already matches, no notification is raised.
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().棺() != value || !cursor.栌())
							{
								cursor.栝().梔(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							// Bold, Italic, Name, Size, Strikethrough, Subscript, Superscript and
							// Underline use NotifyLayoutChanged; the color, outline and shadow
							// setters use NotifyChanged.
							NotifyLayoutChanged();
						}
					}
				}

				public bool BoldDefined
				{
					get
					{
						Refresh();
						return cjy;
					}
				}

				[SpecialName]
				public sg_牗 栌()
				{
					Refresh();
					return cjz;
				}

				[SpecialName]
				public void 栝(sg_牗 A_0)
				{
					BeginChange();
					sg_炌.om.ow cursor = new sg_炌.om.ow(this);
					bool flag = false;
					while (cursor.査() != null)
					{
						// sg_牗.査 on two colors serves as the difference test, as in 査(sg_狟), where
						// it clears cka.
						if (sg_牗.査(cursor.査().榓(), A_0) || !cursor.栌())
						{
							cursor.栝().査(A_0);
							cursor.栮();
							flag = true;
						}
						cursor.栿();
					}
					if (flag)
					{
						NotifyChanged();
					}
				}

				public SpreadsheetGear.Color Color
				{
					get
					{
						// The true argument differs from the interior's Color getter, which passes
						// whether the pattern is not Solid.
						return 栌().査(概, true);
					}
					set
					{
						BeginChange();
						// 栝 calls BeginChange itself, so this setter begins the change twice.
						栝(sg_牗.査(value, true));
					}
				}

				public bool ColorDefined
				{
					get
					{
						Refresh();
						return cka;
					}
				}

				public int ColorIndex
				{
					get
					{
						Refresh();
						return cjz.栌(概, true);
					}
					set
					{
						BeginChange();
						// The index is converted to a color once, before the walk, and that color
						// is compared with every cell.
						sg_牗 color = sg_牗.栌(value);
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (sg_牗.査(cursor.査().榓(), color) || !cursor.栌())
							{
								cursor.栝().査(color);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyChanged();
						}
					}
				}

				public bool Italic
				{
					get
					{
						Refresh();
						return 桡;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().楠() != value || !cursor.栌())
							{
								cursor.栝().梥(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool ItalicDefined
				{
					get
					{
						Refresh();
						return 桲;
					}
				}

				public string Name
				{
					get
					{
						Refresh();
						return 梃;
					}
					set
					{
						BeginChange();
						sg_略.栌(value);
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							// Names are compared with the comparer from 概.bpy.殢(), so a name it
							// treats as equal is not rewritten.
							if (!概.bpy.殢().栝(cursor.査().楱(), value) || !cursor.栌())
							{
								cursor.栝().査(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool NameDefined
				{
					get
					{
						Refresh();
						return 梔;
					}
				}

				public bool OutlineFont
				{
					get
					{
						Refresh();
						return 梥;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().概() != value || !cursor.栌())
							{
								cursor.栝().梶(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyChanged();
						}
					}
				}

				public bool OutlineFontDefined
				{
					get
					{
						Refresh();
						return 梶;
					}
				}

				public bool Shadow
				{
					get
					{
						Refresh();
						return 棇;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().榤() != value || !cursor.栌())
							{
								cursor.栝().棇(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyChanged();
						}
					}
				}

				public bool ShadowDefined
				{
					get
					{
						Refresh();
						return 棘;
					}
				}

				public double Size
				{
					get
					{
						Refresh();
						// ckb counts twentieths, so 230 reads back as 11.5.
						return (double)ckb / 20.0;
					}
					set
					{
						BeginChange();
						// Rounded to whole twentieths before the check and the int cast. For
						// example, 10.53 gives 210.6, then 211, which reads back as 10.55.
						double num = Math.Round(value * 20.0);
						sg_略.査(num);
						int size = (int)num;
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().楏() != size || !cursor.栌())
							{
								cursor.栝().査(size);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool SizeDefined
				{
					get
					{
						Refresh();
						return 桐;
					}
				}

				public bool Strikethrough
				{
					get
					{
						Refresh();
						return 棩;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().榵() != value || !cursor.栌())
							{
								cursor.栝().棘(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool StrikethroughDefined
				{
					get
					{
						Refresh();
						return 棺;
					}
				}

				public bool Subscript
				{
					get
					{
						Refresh();
						return 椋;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().槆() != value || !cursor.栌())
							{
								cursor.栝().棩(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool SubscriptDefined
				{
					get
					{
						Refresh();
						return 検;
					}
				}

				public bool Superscript
				{
					get
					{
						Refresh();
						return 椭;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().槗() != value || !cursor.栌())
							{
								cursor.栝().棺(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool SuperscriptDefined
				{
					get
					{
						Refresh();
						return 椾;
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						Refresh();
						return cjz.棇();
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							// The color is built per cell: it keeps that cell's existing 栮() part
							// and takes the new theme index.
							sg_牗 color = sg_牗.査(value, cursor.査().榓().栮());
							if (sg_牗.査(cursor.査().榓(), color) || !cursor.栌())
							{
								cursor.栝().査(color);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyChanged();
						}
					}
				}

				public double TintAndShade
				{
					get
					{
						Refresh();
						return cjz.栝();
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							// Only cells whose color kind 梥() is sg_牗.vo.栮 change; other cells are
							// skipped. The new color keeps the cell's 棇() index and takes the
							// converted tint value.
							if (cursor.査().榓().梥() == sg_牗.vo.栮)
							{
								sg_牗 color = sg_牗.査(cursor.査().榓().棇(), (int)sg_牗.査(value));
								if (sg_牗.査(cursor.査().榓(), color) || !cursor.栌())
								{
									cursor.栝().査(color);
									cursor.栮();
									flag = true;
								}
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyChanged();
						}
					}
				}

				public SpreadsheetGear.UnderlineStyle Underline
				{
					get
					{
						Refresh();
						return 楏;
					}
					set
					{
						BeginChange();
						sg_炌.om.ow cursor = new sg_炌.om.ow(this);
						bool flag = false;
						while (cursor.査() != null)
						{
							if (cursor.査().槨() != value || !cursor.栌())
							{
								cursor.栝().栌(value);
								cursor.栮();
								flag = true;
							}
							cursor.栿();
						}
						if (flag)
						{
							NotifyLayoutChanged();
						}
					}
				}

				public bool UnderlineDefined
				{
					get
					{
						Refresh();
						return 楠;
					}
				}

				/// <summary>
				/// A_1 must be a pb or a pc, because Refresh and the notify methods cast 楱 to one
				/// of these two types.
				/// </summary>
				internal pe(sg_灻 A_0, object A_1)
				{
					概 = A_0;
					楱 = A_1;
				}

				/// <summary>
				/// Merges one more cell: a defined flag is cleared when the cell differs from the
				/// cached value, which stays as seeded. Flags only go from true to false.
				/// </summary>
				internal void 査(sg_狟 A_0)
				{
					if (cjx != A_0.棺())
					{
						cjy = false;
					}
					if (sg_牗.査(cjz, A_0.榓()))
					{
						cka = false;
					}
					if (ckb != A_0.楏())
					{
						桐 = false;
					}
					if (桡 != A_0.楠())
					{
						桲 = false;
					}
					if (sg_疇.氈.栌(梃, A_0.楱()) != 0)
					{
						梔 = false;
					}
					if (梥 != A_0.概())
					{
						梶 = false;
					}
					if (棇 != A_0.榤())
					{
						棘 = false;
					}
					if (棩 != A_0.榵())
					{
						棺 = false;
					}
					if (椋 != A_0.槆())
					{
						検 = false;
					}
					if (椭 != A_0.槗())
					{
						椾 = false;
					}
					if (楏 != A_0.槨())
					{
						楠 = false;
					}
				}

				/// <summary>
				/// Seeds every cached value from one cell and marks each one defined. It must run
				/// before 査(sg_狟), which can only clear flags.
				/// </summary>
				internal void 栌(sg_狟 A_0)
				{
					cjx = A_0.棺();
					cjy = true;
					cjz = A_0.榓();
					cka = true;
					ckb = A_0.楏();
					桐 = true;
					桡 = A_0.楠();
					桲 = true;
					梃 = A_0.楱();
					梔 = true;
					梥 = A_0.概();
					梶 = true;
					棇 = A_0.榤();
					棘 = true;
					棩 = A_0.榵();
					棺 = true;
					椋 = A_0.槆();
					検 = true;
					椭 = A_0.槗();
					椾 = true;
					楏 = A_0.槨();
					楠 = true;
				}

				/// <summary>
				/// Reads are delegated to the owner: pb.樛() or pc.栿().
				/// </summary>
				private void Refresh()
				{
					if (楱 is sg_炌.om.pb)
					{
						(楱 as sg_炌.om.pb).樛();
					}
					else
					{
						((sg_炌.om.pb.pc)楱).栿();
					}
				}

				private void BeginChange()
				{
					概.楱();
				}

				private void NotifyChanged()
				{
					if (楱 is sg_炌.om.pb)
					{
						(楱 as sg_炌.om.pb).cjg.査((sg_璪)2);
					}
					else
					{
						((sg_炌.om.pb.pc)楱).栝().査((sg_璪)2);
					}
				}

				/// <summary>
				/// Same as NotifyChanged, except 槨() is called on the range before 査((sg_璪)2).
				/// </summary>
				private void NotifyLayoutChanged()
				{
					sg_炌.om obj = ((!(楱 is sg_炌.om.pb)) ? (楱 as sg_炌.om.pb.pc).栝() : (楱 as sg_炌.om.pb).cjg);
					obj.槨();
					obj.査((sg_璪)2);
				}
			}

			internal sealed partial class pf : sg_琑, SpreadsheetGear.IInterior
			{
				/// <summary>
				/// Fill color; ckd is its defined flag.
				/// </summary>
				internal sg_牗 ckc;

				internal bool ckd;

				/// <summary>
				/// Fill pattern; 栮 is its defined flag.
				/// </summary>
				internal SpreadsheetGear.Pattern cke;

				internal bool 栮;

				/// <summary>
				/// Pattern color; 桐 is its defined flag.
				/// </summary>
				internal sg_牗 栿;

				internal bool 桐;

				/// <summary>
				/// Gradient copied from the fill's 栿(); 桲 is its defined flag.
				/// </summary>
				internal sg_狎.wm 桡;

				internal bool 桲;

				/// <summary>
				/// Owning pb. Its cjg is the range that cursors walk and that changes are reported
				/// to.
				/// </summary>
				internal readonly sg_炌.om.pb 梃;

				private readonly sg_灻 梔;

				public SpreadsheetGear.Color Color
				{
					get
					{
						// 栌() resets both colors to sg_牗.dgk when the pattern is None. The flag
						// passed to 査 is whether the pattern is anything other than Solid.
						栌();
						return ckc.査(梔, cke != SpreadsheetGear.Pattern.Solid);
					}
					set
					{
						査();
						// Every interior setter makes this same call on the range before starting
						// the cursor walk.
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							SpreadsheetGear.Pattern pattern = cursor.梥().棘().桐();
							// The color is built per cell from that cell's pattern through sg_狎.栌,
							// so one value can produce differently built colors in different
							// cells.
							sg_牗 color = sg_牗.査(value, sg_狎.栌(pattern));
							if (sg_牗.査(cursor.梥().棘().桡(), color) || !cursor.梥().榓())
							{
								// Writes go through a copy: the style's fill is cloned with
								// 梔.櫧().栝 and changed. The result of 櫧().栿 is stored back on the
								// style, which is then marked with 梔(true).
								sg_瞅 style = cursor.棘();
								sg_狎 fill = 梔.櫧().栝(style.棘());
								fill.栮(color);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				[SpecialName]
				public sg_牗 澞()
				{
					栌();
					return ckc;
				}

				[SpecialName]
				public void 澯(sg_牗 A_0)
				{
					査();
					// A color for which 梔() is true is not written; instead the fill is cleared by
					// setting Pattern to None.
					if (!A_0.梔())
					{
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							SpreadsheetGear.Pattern pattern = cursor.梥().棘().桐();
							// Unlike the Color setter, cells whose pattern is None are always
							// rewritten.
							if (sg_牗.査(cursor.梥().棘().桡(), A_0) || !cursor.梥().榓() || pattern == SpreadsheetGear.Pattern.None)
							{
								sg_瞅 style = cursor.棘();
								sg_狎 fill = 梔.櫧().栝(style.棘());
								fill.栮(A_0);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
					else
					{
						Pattern = SpreadsheetGear.Pattern.None;
					}
				}

				public bool ColorDefined
				{
					get
					{
						栌();
						return ckd;
					}
				}

				public int ColorIndex
				{
					get
					{
						栌();
						return ckc.栌(梔, cke != SpreadsheetGear.Pattern.Solid);
					}
					set
					{
						査();
						// -2 sets Pattern to None instead of a color. Otherwise the color is built
						// with sg_牗.栌 or sg_牗.査, depending on sg_狎.栌 of the cell's pattern.
						if (value != -2)
						{
							梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
							bool flag = false;
							sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
							while (cursor.梥() != null)
							{
								SpreadsheetGear.Pattern pattern = cursor.梥().棘().桐();
								sg_牗 color = ((!sg_狎.栌(pattern)) ? sg_牗.査(value) : sg_牗.栌(value));
								if (sg_牗.査(cursor.梥().棘().桡(), color) || !cursor.梥().榓() || pattern == SpreadsheetGear.Pattern.None)
								{
									sg_瞅 style = cursor.棘();
									sg_狎 fill = 梔.櫧().栝(style.棘());
									fill.栮(color);
									style.査(梔.櫧().栿(fill));
									style.梔(A_0: true);
									flag = true;
								}
								cursor.棺();
							}
							if (flag)
							{
								栝();
							}
						}
						else
						{
							Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				public SpreadsheetGear.IGradient Gradient
				{
					get
					{
						栌();
						// A new gradient wrapper is created on every read. Patterns other than the
						// two gradient kinds give null.
						switch (cke)
						{
						case SpreadsheetGear.Pattern.LinearGradient:
							return new sg_炌.om.pb.pf.pg.pi(this);
						case SpreadsheetGear.Pattern.RectangularGradient:
							return new sg_炌.om.pb.pf.pg.栝(this);
						default:
							return null;
						}
					}
				}

				public bool GradientDefined
				{
					get
					{
						栌();
						return 桲;
					}
				}

				public SpreadsheetGear.Pattern Pattern
				{
					get
					{
						栌();
						return cke;
					}
					set
					{
						査();
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						// Automatic is stored as Solid, and sg_略.査 checks the mapped value.
						if (value == SpreadsheetGear.Pattern.Automatic)
						{
							value = SpreadsheetGear.Pattern.Solid;
						}
						sg_略.査(value);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							if (cursor.梥().棘().桐() != value || !cursor.梥().榓())
							{
								sg_瞅 style = cursor.棘();
								sg_狎 fill = 梔.櫧().栝(style.棘());
								fill.栮(value);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				public bool PatternDefined
				{
					get
					{
						栌();
						return 栮;
					}
				}

				public SpreadsheetGear.Color PatternColor
				{
					get
					{
						栌();
						return 栿.査(梔, A_1: false);
					}
					set
					{
						査();
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						// Built once with false. Cells whose pattern is None are rewritten even
						// when the color already matches.
						sg_牗 color = sg_牗.査(value, false);
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							if (sg_牗.査(cursor.梥().棘().桲(), color) || cursor.梥().棘().桐() == SpreadsheetGear.Pattern.None || !cursor.梥().榓())
							{
								sg_瞅 style = cursor.棘();
								sg_狎 fill = 梔.櫧().栝(style.棘());
								fill.栿(color);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				[SpecialName]
				public sg_牗 激()
				{
					栌();
					return 栿;
				}

				[SpecialName]
				public void 濑(sg_牗 A_0)
				{
					査();
					if (!A_0.梔())
					{
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							if (sg_牗.査(cursor.梥().棘().桲(), A_0) || !cursor.梥().榓())
							{
								sg_瞅 style = cursor.棘();
								sg_狎 fill = 梔.櫧().栝(style.棘());
								fill.栿(A_0);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
					else
					{
						Pattern = SpreadsheetGear.Pattern.None;
					}
				}

				public bool PatternColorDefined
				{
					get
					{
						栌();
						return 桐;
					}
				}

				public int PatternColorIndex
				{
					get
					{
						栌();
						return 栿.栌(梔, A_1: false);
					}
					set
					{
						査();
						if (value != -2)
						{
							梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
							bool flag = false;
							sg_牗 color = sg_牗.査(value);
							sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
							while (cursor.梥() != null)
							{
								if (sg_牗.査(cursor.梥().棘().桲(), color) || !cursor.梥().榓())
								{
									sg_瞅 style = cursor.棘();
									sg_狎 fill = 梔.櫧().栝(style.棘());
									fill.栿(color);
									style.査(梔.櫧().栿(fill));
									style.梔(A_0: true);
									flag = true;
								}
								cursor.棺();
							}
							if (flag)
							{
								栝();
							}
						}
						else
						{
							Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex PatternThemeColor
				{
					get
					{
						栌();
						return 栿.棇();
					}
					set
					{
						査();
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							sg_狎 fill = cursor.梥().棘();
							// Keeps each fill's existing pattern-color 栮() part and takes the new
							// theme index.
							sg_牗 color = sg_牗.査(value, fill.桲().栮());
							if (sg_牗.査(fill.桲(), color) || !cursor.梥().榓() || fill.桐() == SpreadsheetGear.Pattern.None)
							{
								sg_瞅 style = cursor.棘();
								fill = 梔.櫧().栝(fill);
								fill.栿(color);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				public double PatternTintAndShade
				{
					get
					{
						栌();
						return 栿.栝();
					}
					set
					{
						査();
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							sg_狎 fill = cursor.梥().棘();
							// Only pattern colors of kind sg_牗.vo.栮 change. The new color is
							// written with fill.栌, and a None pattern is switched to Solid.
							if (fill.桲().梥() == sg_牗.vo.栮)
							{
								sg_牗 color = sg_牗.査(fill.桲().棇(), (int)sg_牗.査(value));
								if (sg_牗.査(fill.桲(), color) || !cursor.梥().榓() || fill.桐() == SpreadsheetGear.Pattern.None)
								{
									sg_瞅 style = cursor.棘();
									fill = 梔.櫧().栝(fill);
									fill.栌(color);
									if (fill.桐() == SpreadsheetGear.Pattern.None)
									{
										fill.栝(SpreadsheetGear.Pattern.Solid);
									}
									style.査(梔.櫧().栿(fill));
									style.梔(A_0: true);
									flag = true;
								}
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						栌();
						return ckc.棇();
					}
					set
					{
						査();
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							sg_狎 fill = cursor.梥().棘();
							sg_牗 color = sg_牗.査(value, fill.桡().栮());
							if (sg_牗.査(fill.桡(), color) || !cursor.梥().榓() || fill.桐() == SpreadsheetGear.Pattern.None)
							{
								sg_瞅 style = cursor.棘();
								fill = 梔.櫧().栝(fill);
								fill.栮(color);
								style.査(梔.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				public double TintAndShade
				{
					get
					{
						栌();
						return ckc.栝();
					}
					set
					{
						査();
						梃.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						sg_炌.om.ox cursor = new sg_炌.om.ox(梃.cjg, false);
						while (cursor.梥() != null)
						{
							sg_狎 fill = cursor.梥().棘();
							// Only fill colors of kind sg_牗.vo.栮 change. The new color keeps the
							// cell's 棇() index.
							if (fill.桡().梥() == sg_牗.vo.栮)
							{
								sg_牗 color = sg_牗.査(fill.桡().棇(), (int)sg_牗.査(value));
								if (sg_牗.査(fill.桡(), color) || !cursor.梥().榓() || fill.桐() == SpreadsheetGear.Pattern.None)
								{
									sg_瞅 style = cursor.棘();
									fill = 梔.櫧().栝(fill);
									fill.栮(color);
									style.査(梔.櫧().栿(fill));
									style.梔(A_0: true);
									flag = true;
								}
							}
							cursor.棺();
						}
						if (flag)
						{
							栝();
						}
					}
				}

				internal pf(sg_灻 A_0, sg_炌.om.pb A_1)
				{
					梔 = A_0;
					梃 = A_1;
				}

				/// <summary>
				/// Merges one more cell's fill, clearing flags where it differs. The gradient flag
				/// also clears once the pattern flag is false, or when 桡.栌 rejects the cell's
				/// gradient.
				/// </summary>
				internal void 査(sg_瞅 A_0)
				{
					sg_狎 fill = A_0.棘();
					if (sg_牗.査(ckc, fill.桡()))
					{
						ckd = false;
					}
					if (cke != fill.桐())
					{
						栮 = false;
					}
					if (sg_牗.査(栿, fill.桲()))
					{
						桐 = false;
					}
					if (桲 && (!栮 || (桡 != null && !桡.栌(fill.栿()))))
					{
						桲 = false;
					}
				}

				internal void 栝()
				{
					梃.cjg.査((sg_璪)2);
				}

				/// <summary>
				/// Seeds all cached fill values from one style and marks each one defined. It must
				/// precede 査(sg_瞅).
				/// </summary>
				internal void 栌(sg_瞅 A_0)
				{
					sg_狎 fill = A_0.棘();
					ckc = fill.桡();
					ckd = true;
					cke = fill.桐();
					栮 = true;
					栿 = fill.桲();
					桐 = true;
					桡 = fill.栿();
					桲 = true;
				}

				/// <summary>
				/// Refreshes through the owner. With a None pattern, the cached colors become
				/// sg_牗.dgk, whatever the cells hold.
				/// </summary>
				private void 栌()
				{
					梃.樛();
					if (cke == SpreadsheetGear.Pattern.None)
					{
						ckc = sg_牗.dgk;
						栿 = sg_牗.dgk;
					}
				}

				private void 査()
				{
					梔.楱();
				}

				internal abstract partial class pg : SpreadsheetGear.IGradient, SpreadsheetGear.IColorStops
				{
					/// <summary>
					/// The interior view this gradient reads from and writes through.
					/// </summary>
					private sg_炌.om.pb.pf ckf;

					SpreadsheetGear.IColorStops SpreadsheetGear.IGradient.ColorStops
					{
						get
						{
							// Refreshes through 栌() and returns this same object, which serves as
							// both the gradient and its stop list.
							栌();
							return this;
						}
					}

					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.this[int A_0]
					{
						get
						{
							// Valid indexes run from 0 to one less than 栌().査(). For example, with
							// 3 stops, index 3 throws.
							if (A_0 < 0 || A_0 >= 栌().査())
							{
								throw new IndexOutOfRangeException("Invalid color stop index.");
							}
							return 査(A_0);
						}
					}

					int SpreadsheetGear.IColorStops.Count
					{
						get
						{
							return 栌().査();
						}
					}

					internal pg(sg_炌.om.pb.pf A_0)
					{
						ckf = A_0;
						// The interior passed in must hold a gradient; that condition is given to
						// sg_紈.査.
						sg_紈.査(A_0.桡 != null);
					}

					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.Add(double A_0)
					{
						栌();
						sg_炌.om.pb owner = ckf.梃;
						owner.cjg.査(A_0: false, A_1: false, A_2: false, A_3: true);
						bool flag = false;
						int index = -1;
						sg_炌.om.ox cursor = new sg_炌.om.ox(owner.cjg, false);
						while (cursor.梥() != null)
						{
							if (査(cursor) != null)
							{
								sg_灻 workbook = ckf.梔;
								sg_瞅 style = cursor.棘();
								sg_狎 fill = workbook.櫧().栝(style.棘());
								index = fill.栿().桲(A_0);
								style.査(workbook.櫧().栿(fill));
								style.梔(A_0: true);
								flag = true;
							}
							cursor.棺();
						}
						if (flag)
						{
							// Notifies once, and only when at least one cell was written.
							this.査();
						}
						return 査(index);
					}

					/// <summary>
					/// Supplied by each concrete gradient kind.
					/// </summary>
					[SpecialName]
					protected abstract SpreadsheetGear.Pattern 濢();
				}
			}
		}
	}
}
