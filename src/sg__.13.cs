/*
 * Implements the font and fill views of a cell range, along with the gradient and colour-stop
 * handles built on the fill. Both ki and kj keep one cached value and one "defined" flag per
 * property. A view is seeded from its first font or format by 븹 and then narrowed by 비 as each
 * further item is merged in, and every getter refreshes through its owner before it returns the
 * cache. Setters share one shape: call a preparation hook, walk the items, write only those whose
 * value differs or whose cursor check fails, and then notify the owner with sg_왘.Format once if
 * anything was written. Gradient handles (kk, kl) edit only cells whose gradient is the same
 * object the fill has cached, and they address colour stops by index.
 */
using System;

internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	internal partial class js : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
	{
		internal sealed partial class kf : ke
		{
			internal sealed partial class ki : sg_얨, SpreadsheetGear.IFont
			{
				/// <summary>
				/// Reads the cached 뺽 after 빚 refreshes through the owner. The setter notifies
				/// through 비(), which passes sg_왘.Format to the range and does not call range.뻩()
				/// first, unlike Size and Strikethrough.
				/// </summary>
				public bool Shadow
				{
					get
					{
						빚();
						return 뺽;
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							// An item is written when its value differs, or when cursor.빥() is
							// false, so items that fail that check are rewritten even when the
							// value already matches.
							if (cursor.빰().뾺() != value || !cursor.빥())
							{
								cursor.빚().뼕(value);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						// The owner is notified once, after the whole walk, and only if at least
						// one item was written; setting a value every item already holds triggers
						// no notification.
						if (flag)
						{
							비();
						}
					}
				}

				public bool ShadowDefined
				{
					get
					{
						빚();
						return 뻈;
					}
				}

				/// <summary>
				/// Stored in cln as a whole number of twentieths of the given value. The getter
				/// divides by 20, so cln 220 reads back as 11.0.
				/// </summary>
				public double Size
				{
					get
					{
						빚();
						return (double)cln / 20.0;
					}
					set
					{
						빏();
						// Rounds to whole twentieths before any other check. For example, 10.53
						// becomes 210.6 and rounds to 211, which is stored and then reads back as
						// 10.55.
						double scaled = Math.Round(value * 20.0);
						// The rounded double goes to sg_웆.븹 before the cast, so the check sees the
						// value before any int truncation.
						sg_웆.븹(scaled);
						int twips = (int)scaled;
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							if (cursor.빰().뿼() != twips || !cursor.빥())
							{
								cursor.빚().븹(twips);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
					}
				}

				public bool SizeDefined
				{
					get
					{
						빚();
						return clo;
					}
				}

				/// <summary>
				/// Same walk as Shadow, but finishes through 븹(), which calls range.뻩() before
				/// passing sg_왘.Format.
				/// </summary>
				public bool Strikethrough
				{
					get
					{
						빚();
						return 뻓;
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							if (cursor.빰().뾯() != value || !cursor.빥())
							{
								cursor.빚().뼊(value);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
					}
				}

				public bool StrikethroughDefined
				{
					get
					{
						빚();
						return 뻞;
					}
				}

				public bool Subscript
				{
					get
					{
						빚();
						return 뻩;
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							if (cursor.빰().뾤() != value || !cursor.빥())
							{
								cursor.빚().뻿(value);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
					}
				}

				public bool SubscriptDefined
				{
					get
					{
						빚();
						return 뻴;
					}
				}

				public bool Superscript
				{
					get
					{
						빚();
						return 뻿;
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							if (cursor.빰().뾙() != value || !cursor.빥())
							{
								cursor.빚().뻴(value);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
					}
				}

				public bool SuperscriptDefined
				{
					get
					{
						빚();
						return 뼊;
					}
				}

				/// <summary>
				/// The getter takes the theme index from the cached colour cll.
				/// </summary>
				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						빚();
						return cll.빰();
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							// Builds each item's new colour from the theme index plus a value read
							// from that item's current colour (뿐().뻓()), so items can end up with
							// different colours for the same theme index.
							sg_쑴 color = sg_쑴.븹(value, cursor.빰().뿐().뻓());
							if (sg_쑴.븹(cursor.빰().뿐(), color) || !cursor.빥())
							{
								cursor.빚().븹(color);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							비();
						}
					}
				}

				public double TintAndShade
				{
					get
					{
						빚();
						return cll.뻞();
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							// Only items whose colour reports sg_쑴.ra.빚 from 뺆() are changed;
							// other items are skipped and left as they are.
							if (cursor.빰().뿐().뺆() == sg_쑴.ra.빚)
							{
								// The double goes through sg_쑴.븹 and is cast to int before it is
								// combined with the item's existing colour index.
								sg_쑴 color = sg_쑴.븹(cursor.빰().뿐().빰(), (int)sg_쑴.븹(value));
								if (sg_쑴.븹(cursor.빰().뿐(), color) || !cursor.빥())
								{
									cursor.빚().븹(color);
									cursor.빏();
									flag = true;
								}
							}
							cursor.비();
						}
						if (flag)
						{
							비();
						}
					}
				}

				public SpreadsheetGear.UnderlineStyle Underline
				{
					get
					{
						빚();
						return 뼕;
					}
					set
					{
						빏();
						jz cursor = new jz(this);
						bool flag = false;
						while (cursor.빰() != null)
						{
							if (cursor.빰().뾎() != value || !cursor.빥())
							{
								cursor.빚().비(value);
								cursor.빏();
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
					}
				}

				public bool UnderlineDefined
				{
					get
					{
						빚();
						return 뼠;
					}
				}

				/// <summary>
				/// 뼫 is the owner that every getter refreshes through and that every setter
				/// notifies.
				/// </summary>
				internal ki(ke owner)
				{
					뼫 = owner;
				}

				/// <summary>
				/// Merges one more font into the cache. Each cached value is left as it is, and the
				/// matching flag is cleared when the font's value does not match. This method only
				/// ever clears flags, so one mismatch keeps a property undefined until 븹 reseeds
				/// it.
				/// </summary>
				internal void 비(sg_쓸 font)
				{
					if (clj != font.쀝())
					{
						clk = false;
					}
					// cll is compared with sg_쑴.븹, the same test the setters use to decide that a
					// colour needs writing, in the role that != plays for the other fields.
					if (sg_쑴.븹(cll, font.뿐()))
					{
						clm = false;
					}
					if (cln != font.뿼())
					{
						clo = false;
					}
					if (clp != font.뿱())
					{
						뺆 = false;
					}
					if (sg_웜.솩.빏(뺑, font.뿦()) != 0)
					{
						뺜 = false;
					}
					if (뺧 != font.뿛())
					{
						뺲 = false;
					}
					if (뺽 != font.뾺())
					{
						뻈 = false;
					}
					if (뻓 != font.뾯())
					{
						뻞 = false;
					}
					if (뻩 != font.뾤())
					{
						뻴 = false;
					}
					if (뻿 != font.뾙())
					{
						뼊 = false;
					}
					if (뼕 != font.뾎())
					{
						뼠 = false;
					}
				}

				/// <summary>
				/// Seeds every cached value from one font and marks every property defined, so it
				/// must run before 비 merges the rest. For example, if 븹 takes a font of size 220
				/// and 비 then merges one of 240, Size reads 11 while SizeDefined is false.
				/// </summary>
				internal void 븹(sg_쓸 font)
				{
					clj = font.쀝();
					clk = true;
					cll = font.뿐();
					clm = true;
					cln = font.뿼();
					clo = true;
					clp = font.뿱();
					뺆 = true;
					뺑 = font.뿦();
					뺜 = true;
					뺧 = font.뿛();
					뺲 = true;
					뺽 = font.뾺();
					뻈 = true;
					뻓 = font.뾯();
					뻞 = true;
					뻩 = font.뾤();
					뻴 = true;
					뻿 = font.뾙();
					뼊 = true;
					뼕 = font.뾎();
					뼠 = true;
				}

				/// <summary>
				/// Called by every getter before it reads a cached field.
				/// </summary>
				private void 빚()
				{
					뼫.섥();
				}

				/// <summary>
				/// Called by every setter before the walk begins.
				/// </summary>
				private void 빏()
				{
					빰().삡();
				}

				/// <summary>
				/// Setter notification used by Shadow, ThemeColor and TintAndShade.
				/// </summary>
				private void 비()
				{
					뼫.섚().븹(sg_왘.Format);
				}

				/// <summary>
				/// Setter notification that calls range.뻩() before passing sg_왘.Format.
				/// </summary>
				private void 븹()
				{
					js range = 뼫.섚();
					range.뻩();
					range.븹(sg_왘.Format);
				}
			}

			internal sealed partial class kj : sg_엉, SpreadsheetGear.IInterior
			{
				/// <summary>
				/// Cached fill colour; clr marks whether every merged cell agreed on it.
				/// </summary>
				internal sg_쑴 clq;

				internal bool clr;

				/// <summary>
				/// Cached pattern; clt marks agreement. Several setters also rewrite cells whose
				/// pattern is Pattern.None.
				/// </summary>
				internal SpreadsheetGear.Pattern cls;

				internal bool clt;

				/// <summary>
				/// Cached pattern colour, with 빰 as its agreement flag.
				/// </summary>
				internal sg_쑴 빥;

				internal bool 빰;

				/// <summary>
				/// Cached gradient, with 뺆 as its flag. Gradient handles compare cell gradients
				/// against this object by reference.
				/// </summary>
				internal sg_쓭.sb 빻;

				internal bool 뺆;

				/// <summary>
				/// Owning range: its cku runs the cell walks and receives the change notification.
				/// </summary>
				internal readonly kf 뺑;

				/// <summary>
				/// Passed to colour conversions and used to turn each edited format into the value
				/// stored in a cell.
				/// </summary>
				private readonly sg_쌵 뺜;

				public SpreadsheetGear.Color Color
				{
					get
					{
						비();
						// The flag passed with 뺜 is true whenever the cached pattern is anything
						// other than Solid.
						return clq.빥(뺜, cls != SpreadsheetGear.Pattern.Solid);
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							SpreadsheetGear.Pattern pattern = cursor.빻().뽢().뻓();
							// Each cell's own pattern decides, through sg_쓭.빏, how the colour
							// value is converted, so one assignment can store different sg_쑴
							// values in different cells.
							sg_쑴 color = sg_쑴.븹(value, sg_쓭.빏(pattern));
							if (sg_쑴.븹(cursor.빻().뽢().뻈(), color) || !cursor.빻().뻿())
							{
								sg_졝 cell = cursor.빚();
								// The format obtained through 뺜.뾎().빥 is edited, the result of
								// 뺜.뾎().빏 is what the cell stores, and cell.뺜(true) is called
								// after each write.
								sg_쓭 format = 뺜.뾎().빥(cell.뽢());
								format.비(color);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				/// <summary>
				/// Raw sg_쑴 form of the fill colour, read after the same refresh as Color.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public sg_쑴 섰()
				{
					비();
					return clq;
				}

				/// <summary>
				/// When color.뺑() is true, nothing is written directly and Pattern is set to None
				/// instead; otherwise cells with Pattern.None are rewritten even if their colour
				/// already matches.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public void 섻(sg_쑴 color)
				{
					븹();
					if (!color.뺑())
					{
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							SpreadsheetGear.Pattern pattern = cursor.빻().뽢().뻓();
							if (sg_쑴.븹(cursor.빻().뽢().뻈(), color) || !cursor.빻().뻿() || pattern == SpreadsheetGear.Pattern.None)
							{
								sg_졝 cell = cursor.빚();
								sg_쓭 format = 뺜.뾎().빥(cell.뽢());
								format.비(color);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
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
						비();
						return clr;
					}
				}

				/// <summary>
				/// -2 is handled apart from every other value: it sets Pattern to None and writes
				/// no colour.
				/// </summary>
				public int ColorIndex
				{
					get
					{
						비();
						return clq.빚(뺜, cls != SpreadsheetGear.Pattern.Solid);
					}
					set
					{
						븹();
						if (value != -2)
						{
							뺑.cku.븹(false, false, false, true, sg_윿.비);
							bool flag = false;
							ka cursor = new ka(뺑.cku, false);
							while (cursor.빻() != null)
							{
								SpreadsheetGear.Pattern pattern = cursor.빻().뽢().뻓();
								// sg_쓭.빏 on the cell's pattern chooses between sg_쑴.비 and sg_쑴.븹
								// to turn the index into a colour.
								sg_쑴 color = (sg_쓭.빏(pattern) ? sg_쑴.비(value) : sg_쑴.븹(value));
								if (sg_쑴.븹(cursor.빻().뽢().뻈(), color) || !cursor.빻().뻿() || pattern == SpreadsheetGear.Pattern.None)
								{
									sg_졝 cell = cursor.빚();
									sg_쓭 format = 뺜.뾎().빥(cell.뽢());
									format.비(color);
									cell.븹(뺜.뾎().빏(format));
									cell.뺜(true);
									flag = true;
								}
								cursor.비();
							}
							if (flag)
							{
								븹();
							}
						}
						else
						{
							Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				/// <summary>
				/// Builds a new handle on each call: km for LinearGradient, kk.빏 for
				/// RectangularGradient, and null for every other pattern.
				/// </summary>
				public SpreadsheetGear.IGradient Gradient
				{
					get
					{
						비();
						switch (cls)
						{
						case SpreadsheetGear.Pattern.LinearGradient:
							return new kk.km(this);
						case SpreadsheetGear.Pattern.RectangularGradient:
							return new kk.빏(this);
						default:
							return null;
						}
					}
				}

				/// <summary>
				/// Returns the cached gradient after the refresh in 비().
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				sg_쓭.sb sg_엉.비()
				{
					비();
					return 빻;
				}

				/// <summary>
				/// Runs editor.븹 on the gradient of every cell, with no check for a difference
				/// first, so any cell visited causes a notification.
				/// </summary>
				void sg_엉.비(sg_엔 editor)
				{
					븹();
					비();
					뺑.cku.븹(false, false, false, true, sg_윿.비);
					bool flag = false;
					ka cursor = new ka(뺑.cku, false);
					while (cursor.빻() != null)
					{
						sg_졝 cell = cursor.빚();
						sg_쓭 format = 뺜.뾎().빥(cell.뽢());
						editor.븹(format.뻞());
						cell.븹(뺜.뾎().빏(format));
						cell.뺜(true);
						flag = true;
						cursor.비();
					}
					if (flag)
					{
						빏();
					}
				}

				public bool GradientDefined
				{
					get
					{
						비();
						return 뺆;
					}
				}

				/// <summary>
				/// Automatic is stored as Solid, and the substitution happens before sg_웆.븹 checks
				/// the value.
				/// </summary>
				public SpreadsheetGear.Pattern Pattern
				{
					get
					{
						비();
						return cls;
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						if (value == SpreadsheetGear.Pattern.Automatic)
						{
							value = SpreadsheetGear.Pattern.Solid;
						}
						sg_웆.븹(value);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							if (cursor.빻().뽢().뻓() != value || !cursor.빻().뻿())
							{
								sg_졝 cell = cursor.빚();
								sg_쓭 format = 뺜.뾎().빥(cell.뽢());
								format.븹(value);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				public bool PatternDefined
				{
					get
					{
						비();
						return clt;
					}
				}

				/// <summary>
				/// Reads the pattern colour with false in place of the pattern test that Color
				/// uses.
				/// </summary>
				public SpreadsheetGear.Color PatternColor
				{
					get
					{
						비();
						return 빥.빥(뺜, false);
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						// Built once before the walk, so every cell gets the same sg_쑴 whatever
						// its pattern.
						sg_쑴 color = sg_쑴.븹(value, false);
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							// Cells whose pattern is None are rewritten even when their pattern
							// colour already matches.
							if (sg_쑴.븹(cursor.빻().뽢().뺽(), color) || cursor.빻().뽢().뻓() == SpreadsheetGear.Pattern.None || !cursor.빻().뻿())
							{
								sg_졝 cell = cursor.빚();
								sg_쓭 format = 뺜.뾎().빥(cell.뽢());
								format.븹(color);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				[System.Runtime.CompilerServices.SpecialName]
				public sg_쑴 셆()
				{
					비();
					return 빥;
				}

				/// <summary>
				/// When color.뺑() is true, this sets Pattern to None and writes no colour.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public void 셑(sg_쑴 color)
				{
					븹();
					if (!color.뺑())
					{
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							if (sg_쑴.븹(cursor.빻().뽢().뺽(), color) || !cursor.빻().뻿())
							{
								sg_졝 cell = cursor.빚();
								sg_쓭 format = 뺜.뾎().빥(cell.뽢());
								format.븹(color);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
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
						비();
						return 빰;
					}
				}

				/// <summary>
				/// As with ColorIndex, -2 sets Pattern to None; any other index is turned into a
				/// colour once, through sg_쑴.븹.
				/// </summary>
				public int PatternColorIndex
				{
					get
					{
						비();
						return 빥.빚(뺜, false);
					}
					set
					{
						븹();
						if (value != -2)
						{
							뺑.cku.븹(false, false, false, true, sg_윿.비);
							bool flag = false;
							sg_쑴 color = sg_쑴.븹(value);
							ka cursor = new ka(뺑.cku, false);
							while (cursor.빻() != null)
							{
								if (sg_쑴.븹(cursor.빻().뽢().뺽(), color) || !cursor.빻().뻿())
								{
									sg_졝 cell = cursor.빚();
									sg_쓭 format = 뺜.뾎().빥(cell.뽢());
									format.븹(color);
									cell.븹(뺜.뾎().빏(format));
									cell.뺜(true);
									flag = true;
								}
								cursor.비();
							}
							if (flag)
							{
								븹();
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
						비();
						return 빥.빰();
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							sg_쓭 format = cursor.빻().뽢();
							// Combines the theme index with a value from the cell's current
							// pattern colour. format holds the cell's format until the write
							// branch replaces it with the result of 뺜.뾎().빥.
							sg_쑴 color = sg_쑴.븹(value, format.뺽().뻓());
							if (sg_쑴.븹(format.뺽(), color) || !cursor.빻().뻿() || format.뻓() == SpreadsheetGear.Pattern.None)
							{
								sg_졝 cell = cursor.빚();
								format = 뺜.뾎().빥(format);
								format.븹(color);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				public double PatternTintAndShade
				{
					get
					{
						비();
						return 빥.뻞();
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							sg_쓭 format = cursor.빻().뽢();
							// Only cells whose pattern colour reports sg_쑴.ra.빚 are changed; the
							// tint is cast to int through sg_쑴.븹.
							if (format.뺽().뺆() == sg_쑴.ra.빚)
							{
								sg_쑴 color = sg_쑴.븹(format.뺽().빰(), (int)sg_쑴.븹(value));
								if (sg_쑴.븹(format.뺽(), color) || !cursor.빻().뻿() || format.뻓() == SpreadsheetGear.Pattern.None)
								{
									sg_졝 cell = cursor.빚();
									format = 뺜.뾎().빥(format);
									format.빏(color);
									// Unlike the other tint setters, this one passes Pattern.Solid
									// to format.빚 when a written cell has no pattern.
									if (format.뻓() == SpreadsheetGear.Pattern.None)
									{
										format.빚(SpreadsheetGear.Pattern.Solid);
									}
									cell.븹(뺜.뾎().빏(format));
									cell.뺜(true);
									flag = true;
								}
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				/// <summary>
				/// Same per-cell rule as PatternThemeColor, applied to the main colour 뻈 and stored
				/// through format.비.
				/// </summary>
				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						비();
						return clq.빰();
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							sg_쓭 format = cursor.빻().뽢();
							sg_쑴 color = sg_쑴.븹(value, format.뻈().뻓());
							if (sg_쑴.븹(format.뻈(), color) || !cursor.빻().뻿() || format.뻓() == SpreadsheetGear.Pattern.None)
							{
								sg_졝 cell = cursor.빚();
								format = 뺜.뾎().빥(format);
								format.비(color);
								cell.븹(뺜.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				/// <summary>
				/// Mirrors PatternTintAndShade on the main colour 뻈, but leaves a cell's pattern as
				/// it is.
				/// </summary>
				public double TintAndShade
				{
					get
					{
						비();
						return clq.뻞();
					}
					set
					{
						븹();
						뺑.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(뺑.cku, false);
						while (cursor.빻() != null)
						{
							sg_쓭 format = cursor.빻().뽢();
							if (format.뻈().뺆() == sg_쑴.ra.빚)
							{
								sg_쑴 color = sg_쑴.븹(format.뻈().빰(), (int)sg_쑴.븹(value));
								if (sg_쑴.븹(format.뻈(), color) || !cursor.빻().뻿() || format.뻓() == SpreadsheetGear.Pattern.None)
								{
									sg_졝 cell = cursor.빚();
									format = 뺜.뾎().빥(format);
									format.비(color);
									cell.븹(뺜.뾎().빏(format));
									cell.뺜(true);
									flag = true;
								}
							}
							cursor.비();
						}
						if (flag)
						{
							빏();
						}
					}
				}

				/// <summary>
				/// Caches nothing itself; the values are filled by 븹 and 비 as the range merges
				/// cells.
				/// </summary>
				internal kj(sg_쌵 workbook, kf range)
				{
					뺜 = workbook;
					뺑 = range;
				}

				/// <summary>
				/// Merges one more cell, clearing flags for colour, pattern and pattern colour when
				/// they do not match.
				/// </summary>
				internal void 비(sg_졝 cell)
				{
					sg_쓭 format = cell.뽢();
					if (sg_쑴.븹(clq, format.뻈()))
					{
						clr = false;
					}
					if (cls != format.뻓())
					{
						clt = false;
					}
					if (sg_쑴.븹(빥, format.뺽()))
					{
						빰 = false;
					}
					// The gradient stays defined only while the patterns still agree and the
					// cached gradient, when not null, accepts this cell's gradient through 빻.비.
					// Once patterns disagree, the gradient is undefined whatever the gradients
					// hold.
					if (뺆)
					{
						if (clt)
						{
							if (빻 != null && !빻.비(format.뻞()))
							{
								뺆 = false;
							}
						}
						else
						{
							뺆 = false;
						}
					}
				}

				/// <summary>
				/// Single change notification shared by every fill setter and by the gradient
				/// handles.
				/// </summary>
				internal void 빏()
				{
					뺑.cku.븹(sg_왘.Format);
				}

				/// <summary>
				/// Seeds all four cached values from one cell and marks each defined; 비 only
				/// narrows them afterwards.
				/// </summary>
				internal void 븹(sg_졝 cell)
				{
					sg_쓭 format = cell.뽢();
					clq = format.뻈();
					clr = true;
					cls = format.뻓();
					clt = true;
					빥 = format.뺽();
					빰 = true;
					빻 = format.뻞();
					뺆 = true;
				}

				/// <summary>
				/// After the refresh, a fill with Pattern.None reports sg_쑴.dig for both colours,
				/// whatever the cells hold.
				/// </summary>
				private void 비()
				{
					뺑.섥();
					if (cls == SpreadsheetGear.Pattern.None)
					{
						clq = sg_쑴.dig;
						빥 = sg_쑴.dig;
					}
				}

				/// <summary>
				/// Called by every fill setter before it changes cells.
				/// </summary>
				private void 븹()
				{
					뺜.삡();
				}

				internal abstract partial class kk : SpreadsheetGear.IGradient, SpreadsheetGear.IColorStops
				{
					/// <summary>
					/// Handle for one stop of the gradient: it keeps its kk owner and an index, and
					/// reaches cells only through the owner.
					/// </summary>
					internal class kl : SpreadsheetGear.IColorStop
					{
						/// <summary>
						/// Set to null by Delete, after which Stops() throws on any use of the
						/// handle.
						/// </summary>
						private kk owner;

						/// <summary>
						/// Position in the stop list; it can go stale if stops are added or removed
						/// through another handle, which Stops() checks against the current count.
						/// </summary>
						private int stopIndex;

						internal kl(kk gradient, int index)
						{
							owner = gradient;
							stopIndex = index;
						}

						SpreadsheetGear.Color SpreadsheetGear.IColorStop.Color
						{
							get
							{
								return Stops().비(stopIndex);
							}
							set
							{
								Stops();
								kf range = owner.clu.뺑;
								range.cku.븹(false, false, false, true, sg_윿.비);
								bool flag = false;
								ka cursor = new ka(range.cku, false);
								while (cursor.빻() != null)
								{
									// Null for cells whose gradient is not the same object as the
									// one the fill has cached; those cells are skipped.
									sg_쓭.sb gradient = StopsAt(cursor);
									if (gradient != null && gradient.비(stopIndex) != value)
									{
										sg_쌵 workbook = 빏();
										sg_졝 cell = cursor.빚();
										sg_쓭 format = workbook.뾎().빥(cell.뽢());
										format.뻞().븹(stopIndex, sg_쑴.븹(value));
										cell.븹(workbook.뾎().빏(format));
										cell.뺜(true);
										flag = true;
									}
									cursor.비();
								}
								if (flag)
								{
									Notify();
								}
							}
						}

						double SpreadsheetGear.IColorStop.Position
						{
							get
							{
								return Stops().븹(stopIndex);
							}
							set
							{
								Stops();
								// The new position goes to sg_쓭.sb.비 before any cell is touched.
								sg_쓭.sb.비(value);
								int index = stopIndex;
								int newIndex = stopIndex;
								kf range = owner.clu.뺑;
								range.cku.븹(false, false, false, true, sg_윿.비);
								bool flag = false;
								ka cursor = new ka(range.cku, false);
								while (cursor.빻() != null)
								{
									sg_쓭.sb gradient = StopsAt(cursor);
									if (gradient != null && gradient.븹(index) != value)
									{
										sg_쌵 workbook = 빏();
										sg_졝 cell = cursor.빚();
										sg_쓭 format = workbook.뾎().빥(cell.뽢());
										// Moving a stop can change its index, so stopIndex is
										// taken from the result once every cell is done. This
										// keeps later calls on this stop pointing at the same entry.
										newIndex = format.뻞().븹(index, value);
										cell.븹(workbook.뾎().빏(format));
										cell.뺜(true);
										flag = true;
									}
									cursor.비();
								}
								stopIndex = newIndex;
								if (flag)
								{
									Notify();
								}
							}
						}

						/// <summary>
						/// The theme colour is applied together with a value from the cell's main
						/// colour (format.뻈().뻓()), not from the stop's current colour.
						/// </summary>
						SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.IColorStop.ThemeColor
						{
							get
							{
								return Stops().빚(stopIndex).빰();
							}
							set
							{
								Stops();
								kf range = owner.clu.뺑;
								range.cku.븹(false, false, false, true, sg_윿.비);
								bool flag = false;
								ka cursor = new ka(range.cku, false);
								while (cursor.빻() != null)
								{
									sg_쓭.sb gradient = StopsAt(cursor);
									if (gradient != null && gradient.빚(stopIndex).빰() != value)
									{
										sg_쌵 workbook = 빏();
										sg_졝 cell = cursor.빚();
										sg_쓭 format = workbook.뾎().빥(cell.뽢());
										format.뻞().븹(stopIndex, sg_쑴.븹(value, format.뻈().뻓()));
										cell.븹(workbook.뾎().빏(format));
										cell.뺜(true);
										flag = true;
									}
									cursor.비();
								}
								if (flag)
								{
									Notify();
								}
							}
						}

						double SpreadsheetGear.IColorStop.TintAndShade
						{
							get
							{
								return Stops().빚(stopIndex).뻞();
							}
							set
							{
								// Works only when the stop's current colour reports sg_쑴.ra.빚; any
								// other stop colour makes the assignment do nothing.
								sg_쑴 color = Stops().빚(stopIndex);
								if (color.뺆() == sg_쑴.ra.빚)
								{
									kf range = owner.clu.뺑;
									range.cku.븹(false, false, false, true, sg_윿.비);
									bool flag = false;
									ka cursor = new ka(range.cku, false);
									while (cursor.빻() != null)
									{
										// color is read once from the fill's cached gradient, so
										// the value test gives the same answer for each cell:
										// either every matching cell is written or none is.
										if (StopsAt(cursor) != null && color.뻞() != value)
										{
											sg_쌵 workbook = 빏();
											sg_졝 cell = cursor.빚();
											sg_쓭 format = workbook.뾎().빥(cell.뽢());
											format.뻞().븹(stopIndex, sg_쑴.븹(color.빰(), (int)sg_쑴.븹(value)));
											cell.븹(workbook.뾎().빏(format));
											cell.뺜(true);
											flag = true;
										}
										cursor.비();
									}
									if (flag)
									{
										Notify();
									}
								}
							}
						}

						/// <summary>
						/// Removes the stop at stopIndex from each matching gradient, then detaches
						/// the handle.
						/// </summary>
						void SpreadsheetGear.IColorStop.Delete()
						{
							Stops();
							kf range = owner.clu.뺑;
							range.cku.븹(false, false, false, true, sg_윿.비);
							bool flag = false;
							ka cursor = new ka(range.cku, false);
							while (cursor.빻() != null)
							{
								if (StopsAt(cursor) != null)
								{
									sg_쌵 workbook = 빏();
									sg_졝 cell = cursor.빚();
									sg_쓭 format = workbook.뾎().빥(cell.뽢());
									format.뻞().빥(stopIndex);
									cell.븹(workbook.뾎().빏(format));
									cell.뺜(true);
									flag = true;
								}
								cursor.비();
							}
							if (flag)
							{
								Notify();
							}
							owner = null;
						}

						/// <summary>
						/// Returns the workbook stored in the fill, used to turn each edited format
						/// into the value stored in a cell.
						/// </summary>
						[System.Runtime.CompilerServices.SpecialName]
						internal sg_쌵 빏()
						{
							return owner.clu.뺜;
						}

						/// <summary>
						/// Every member of the stop calls this first: it refreshes the gradient
						/// through the owner and throws InvalidOperationException if the handle was
						/// deleted or the index is past the stop count.
						/// </summary>
						private sg_쓭.sb Stops()
						{
							if (owner == null)
							{
								throw new InvalidOperationException("Invalid color stop.");
							}
							sg_쓭.sb gradient = owner.비();
							if (stopIndex >= gradient.뺧())
							{
								throw new InvalidOperationException("Invalid color stop index.");
							}
							return gradient;
						}

						private sg_쓭.sb StopsAt(ka cursor)
						{
							return owner.븹(cursor);
						}

						private void Notify()
						{
							owner.븹();
						}
					}

					/// <summary>
					/// Fill whose cached gradient this handle reads and whose range it walks.
					/// </summary>
					private kj clu;

					/// <summary>
					/// Pattern that a concrete handle stands for; 비() compares it with the fill's
					/// current pattern.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					protected abstract SpreadsheetGear.Pattern 셜();

					/// <summary>
					/// sg_풧.븹 receives whether the fill holds a cached gradient when the handle is
					/// made.
					/// </summary>
					internal kk(kj interior)
					{
						clu = interior;
						sg_풧.븹(interior.빻 != null);
					}

					SpreadsheetGear.IColorStops SpreadsheetGear.IGradient.ColorStops
					{
						get
						{
							비();
							return this;
						}
					}

					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.this[int index]
					{
						get
						{
							// Valid indexes run from 0 to Count - 1; any other index throws
							// IndexOutOfRangeException and no handle is made.
							if (index < 0 || index >= 비().뺧())
							{
								throw new IndexOutOfRangeException("Invalid color stop index.");
							}
							return 븹(index);
						}
					}

					int SpreadsheetGear.IColorStops.Count => 비().뺧();

					/// <summary>
					/// Inserts a stop at the given position in each matching gradient. The returned
					/// stop uses the index that the last cell written reported through 븹(position).
					/// </summary>
					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.Add(double position)
					{
						비();
						kf range = clu.뺑;
						range.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						int index = -1;
						ka cursor = new ka(range.cku, false);
						while (cursor.빻() != null)
						{
							if (븹(cursor) != null)
							{
								sg_쌵 workbook = clu.뺜;
								sg_졝 cell = cursor.빚();
								sg_쓭 format = workbook.뾎().빥(cell.뽢());
								index = format.뻞().븹(position);
								cell.븹(workbook.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
						return 븹(index);
					}

					/// <summary>
					/// Empties the stop list of every cell whose gradient matches the cached one.
					/// </summary>
					void SpreadsheetGear.IColorStops.Clear()
					{
						비();
						kf range = clu.뺑;
						range.cku.븹(false, false, false, true, sg_윿.비);
						bool flag = false;
						ka cursor = new ka(range.cku, false);
						while (cursor.빻() != null)
						{
							if (븹(cursor) != null)
							{
								sg_쌵 workbook = clu.뺜;
								sg_졝 cell = cursor.빚();
								sg_쓭 format = workbook.뾎().빥(cell.뽢());
								format.뻞().빏();
								cell.븹(workbook.뾎().빏(format));
								cell.뺜(true);
								flag = true;
							}
							cursor.비();
						}
						if (flag)
						{
							븹();
						}
					}

					/// <summary>
					/// Makes a new stop handle on each call, so two handles can share an index.
					/// </summary>
					private kl 븹(int index)
					{
						return new kl(this, index);
					}

					/// <summary>
					/// Runs the fill's preparation hook and refresh, then rejects the handle if the
					/// fill no longer has a cached gradient or its pattern is no longer the one
					/// this handle stands for, for example after Pattern has been changed to Solid.
					/// </summary>
					private sg_쓭.sb 비()
					{
						clu.븹();
						clu.비();
						sg_쓭.sb gradient = clu.빻;
						if (clu.빻 == null || clu.cls != 셜())
						{
							throw new InvalidOperationException("Invalid gradient object.");
						}
						return gradient;
					}

					private sg_쓭.sb 븹(ka cursor)
					{
						sg_쓭.sb gradient = cursor.빻().뽢().뻞();
						// Compares by reference, so a cell whose gradient holds equal settings in
						// a different object is left untouched.
						if (!ReferenceEquals(gradient, clu.빻))
						{
							return null;
						}
						return gradient;
					}

					/// <summary>
					/// Passes the change notification on to the fill.
					/// </summary>
					private void 븹()
					{
						clu.빏();
					}

					internal partial class km : kk, SpreadsheetGear.ILinearGradient, SpreadsheetGear.IGradient
					{
						/// <summary>
						/// Linear form of the gradient handle; it passes the fill to kk's
						/// constructor.
						/// </summary>
						internal km(kj interior) : base(interior)
						{
						}
					}
				}
			}
		}
	}
}
