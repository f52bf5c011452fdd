/*
 * Holds part of a worksheet class: a series-fill engine, a guard for array formulas, and a set of
 * callback classes that read worksheet XML. The fill engine in qn.栌 works in three steps. The
 * classifier sorts each sample cell into a qp state, and 査(double) collects the numeric samples.
 * 査(bool) then derives a step (棘), a base (棇) and a counter (棺), and 査() returns one generated
 * value per call from those fields, so 査(bool) must run before the first 査(). Each reader class
 * holds a StyleElementReader and the owning sheet. Its 査 or 栌 callback switches on the current
 * element or attribute name and stores the value on the owner, hands it to an owner method, or
 * passes it to a skip call.
 */
using System;
using System.Collections.Generic;

namespace SpreadsheetGear
{
	internal partial class sg_炌 : SpreadsheetGear.sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, SpreadsheetGear.豱, SpreadsheetGear.ITab, SpreadsheetGear.糣<SpreadsheetGear.sg_炌>
	{
		internal enum mf : int
		{
			査 = 0,
			栌 = 1,
			栝 = 2
		}
		/// <summary>
		/// Each member is a distinct bit from 1 to 4096, 13 bits in all, so values can be combined
		/// and tested with masks.
		/// </summary>
		[Flags]
		internal enum mg : int
		{
			査 = 1,
			栌 = 2,
			栝 = 4,
			栮 = 8,
			栿 = 16,
			桐 = 32,
			桡 = 64,
			桲 = 128,
			梃 = 256,
			梔 = 512,
			梥 = 1024,
			梶 = 2048,
			棇 = 4096
		}
		[Flags]
		internal enum mh : int
		{
			査 = 0,
			栌 = 1
		}
		private partial struct qn
		{
			private partial class 栌
			{
				private enum qp : byte
				{
					査 = 0,
					栌 = 1,
					栝 = 2,
					栮 = 3,
					栿 = 4,
					桐 = 5,
					桡 = 6
				}
				private enum qq : byte
				{
					査 = 0,
					栌 = 1,
					栝 = 2,
					栮 = 3
				}
				/// <summary>
				/// Starts as EscapedNameBuffer.dvf.
				/// </summary>
				private EscapedNameBuffer 椋 = EscapedNameBuffer.dvf;
				/// <summary>
				/// Turns the collected samples into fill parameters for 査(). The single-sample
				/// branch sets the base one step below the sample, because 査() returns (++棺)*棘 + 棇.
				/// For example, sample 5 with step 1 gives 棇 = 4 and 棺 = 1, so the first generated
				/// value is 2*1 + 4 = 6. States 栝 and 栮 switch 査() into month mode and weekday
				/// mode.
				/// </summary>
				internal void 査(bool A_0)
				{
					if (!this.榵)
					{
						this.槗 = this.槗 - this.槨 + 1;
					}
					if (this.cnh == sg_炌.qn.栌.qp.栌)
					{
						// With no samples collected there is nothing to extend, so the state
						// becomes 桡, the same state used below when a fit is rejected.
						if (this.栮 == null)
						{
							this.cnh = sg_炌.qn.栌.qp.桡;
							return;
						}
						this.棇 = this.栮[0];
						this.棘 = this.cng.桡;
						this.棺 = this.栮.Count;
						if (this.棺 == 1)
						{
							if (this.cni != null && this.cng.栿 == DataSeriesType.DataSeriesLinear)
							{
								// For a linear series, the base is shifted back by the sample's
								// recorded position minus one, so the arithmetic in 査() lines up
								// with that position.
								this.棇 -= (double)(this.cni[0] - 1);
							}
							switch (this.cng.栿)
							{
							case DataSeriesType.AutoFill:
								if (this.栿.梃())
								{
									if (this.栿.棇())
									{
										// A step of ±0.041666666666666664 equals ±1/24. The sign
										// follows 榵.
										this.棘 = (this.榵 ? 0.041666666666666664 : -0.041666666666666664);
									}
								}
								else if (this.槨 > 1 && this.cng.栿 == DataSeriesType.AutoFill)
								{
									// 梥 is also set after the AutoFill fit comparison further
									// down.
									this.梥 = true;
								}
								else if (A_0)
								{
									this.cnh = sg_炌.qn.栌.qp.査;
								}
								this.棇 -= this.棘;
								break;
							case DataSeriesType.Chronological:
								this.桐.栮(this.棇, this.栝().coj.Date1904);
								switch (this.cng.桐)
								{
								case DataSeriesDate.Day:
									this.棇 -= this.棘;
									break;
								case DataSeriesDate.Month:
									this.cnh = sg_炌.qn.栌.qp.栝;
									// Keeps only the fractional part of the sample, rounded to
									// whole seconds of an 86400-part unit. For example, a fraction
									// of 0.2500004 becomes 21600/86400 = 0.25. 査() adds this
									// fraction back to every generated date.
									this.桡 = Math.Round((this.棇 - Math.Floor(this.棇)) * 24.0 * 60.0 * 60.0) / 86400.0;
									// The base becomes a month index (see 査(ref sg_牨)) minus one
									// step, so the month-mode arithmetic in 査() counts months
									// rather than serials.
									this.棇 = (double)sg_炌.qn.栌.査(ref this.桐) - this.棘;
									break;
								case DataSeriesDate.Weekday:
									if (this.棇 >= 0.0 && this.棇 < 1.0 || sg_牨.栝(this.棇, this.栝().coj.Date1904))
									{
										// The fixed offset is added here and subtracted again in
										// 査(). 桲 becomes the 7-day block count and 梃 the position
										// 0..6 inside the block.
										this.棇 += 7000005.0;
										this.cnh = sg_炌.qn.栌.qp.栮;
										this.桲 = (int)(this.棇 / 7.0);
										this.梃 = (int)this.棇 % 7;
										// Positions 5 and 6 are never produced. A forward step
										// starts from position 4, and a backward step starts from
										// position 0 of the next block.
										if (this.梃 > 4)
										{
											if (this.棘 >= 0.0)
											{
												this.梃 = 4;
											}
											else
											{
												this.梃 = 0;
												this.桲++;
											}
										}
										this.棺 = 0;
									}
									else
									{
										this.棇 -= this.棘;
									}
									break;
								// Year mode reuses month mode with the step multiplied by 12. For
								// example, a step of 1 advances 12 month indices per value.
								case DataSeriesDate.Year:
									this.cnh = sg_炌.qn.栌.qp.栝;
									this.桡 = Math.Round((this.棇 - Math.Floor(this.棇)) * 24.0 * 60.0 * 60.0) / 86400.0;
									this.棘 *= 12.0;
									this.棇 = (double)sg_炌.qn.栌.査(ref this.桐) - this.棘;
									break;
								}
								break;
							default:
								this.棇 -= this.棘;
								break;
							}
						}
						else
						{
							// Works out whether the samples advance by whole months. dayStep is 0
							// when both of the first two samples have the same 桡(), or when both
							// satisfy 梃() (which also sets 梔). Only then does monthStep get the
							// month-index difference.
							if (!this.cng.梃 && this.栿.梃())
							{
								bool date1904 = this.栝().coj.Date1904;
								this.桐.栮(this.栮[0], date1904);
								sg_牨 nextDate = default(sg_牨);
								nextDate.栮(this.栮[1], date1904);
								int monthStep = 0;
								int dayStep = nextDate.桡() - this.桐.桡();
								this.梔 = (nextDate.梃() && this.桐.梃());
								if (this.梔)
								{
									dayStep = 0;
								}
								double serialStep = (double)(nextDate.椭() - this.桐.椭());
								if (dayStep == 0)
								{
									monthStep = sg_炌.qn.栌.査(ref nextDate) - sg_炌.qn.栌.査(ref this.桐);
								}
								for (int i = 2; i < this.栮.Count; i++)
								{
									int previousMonth = sg_炌.qn.栌.査(ref nextDate);
									int previousDay = nextDate.桡();
									double previousSerial = (double)nextDate.椭();
									nextDate.栮(this.栮[i], date1904);
									if (monthStep != 0)
									{
										// A sample keeps the month pattern only when its 桡()
										// matches the previous one (or both satisfy 梃() under 梔)
										// and its month index moves by exactly monthStep.
										// Otherwise the code falls back to requiring equal serial
										// differences.
										if ((nextDate.桡() == previousDay || (this.梔 && nextDate.梃())) && sg_炌.qn.栌.査(ref nextDate) - previousMonth == monthStep)
										{
											continue;
										}
										monthStep = 0;
									}
									if ((double)nextDate.椭() - previousSerial != serialStep)
									{
										// Unequal serial spacing stops the setup in state 査, and
										// no fit is made.
										this.cnh = sg_炌.qn.栌.qp.査;
										return;
									}
								}
								if (monthStep != 0)
								{
									// The samples are replaced in place by month indices, so the
									// fit below yields a step measured in months.
									for (int j = 0; j < this.栮.Count; j++)
									{
										nextDate.栮(this.栮[j], date1904);
										this.栮[j] = (double)sg_炌.qn.栌.査(ref nextDate);
									}
									this.cnh = sg_炌.qn.栌.qp.栝;
								}
							}
							// Growth fits a line to the natural logs of the samples, so the
							// exponentials below turn slope and intercept into a ratio and a
							// scale. This assumes positive samples.
							if (this.cng.栿 == DataSeriesType.Growth)
							{
								for (int k = 0; k < this.栮.Count; k++)
								{
									this.栮[k] = Math.Log(this.栮[k]);
								}
							}
							// NumberUtil.査 returns a slope into 棘 and an intercept into 棇. They
							// are used below as intercept + position*slope.
							NumberUtil.査(this.cni, this.栮, out this.棘, out this.棇);
							if (this.cng.栿 == DataSeriesType.Growth)
							{
								this.棘 = Math.Exp(this.棘);
								this.棇 = Math.Exp(this.棇) * this.棘 - this.棘;
							}
							else if (this.cng.栿 == DataSeriesType.AutoFill && this.槨 != this.cni.Count)
							{
								List<int> consecutive = new List<int>(this.cni.Count);
								for (int l = 1; l <= this.cni.Count; l++)
								{
									consecutive.Add(l);
								}
								NumberUtil.査(consecutive, this.栮, out double consecutiveSlope, out double consecutiveIntercept);
								int ownFitWins = 0;
								int consecutiveFitWins = 0;
								bool ownFitIsIntegral = Math.Floor(this.棘) == this.棘 && Math.Floor(this.棇) == this.棇;
								bool consecutiveFitIsIntegral = Math.Floor(consecutiveSlope) == consecutiveSlope && Math.Floor(consecutiveIntercept) == consecutiveIntercept;
								for (int m = 0; m < consecutive.Count; m++)
								{
									double ownFit = this.棇 + (double)this.cni[m] * this.棘;
									double consecutiveFit = consecutiveIntercept + (double)consecutive[m] * consecutiveSlope;
									double actual = this.栮[m];
									if (NumberUtil.栮(ref ownFit))
									{
										if (NumberUtil.栮(ref consecutiveFit))
										{
											double difference = Math.Abs(ownFit - actual) - Math.Abs(consecutiveFit - actual);
											if (difference < 0.0)
											{
												ownFitWins++;
											}
											else if (difference > 0.0)
											{
												consecutiveFitWins++;
											}
											else
											{
												if (ownFitIsIntegral)
												{
													ownFitWins++;
												}
												if (consecutiveFitIsIntegral)
												{
													consecutiveFitWins++;
												}
											}
										}
										else
										{
											ownFitWins++;
										}
									}
									else if (NumberUtil.栮(ref consecutiveFit))
									{
										consecutiveFitWins++;
									}
								}
								this.梥 = true;
								if (consecutiveFitWins > ownFitWins)
								{
									this.棘 = consecutiveSlope;
									this.棇 = consecutiveIntercept;
								}
								else
								{
									// When the positions fit is kept, the counter restarts at 槨 so
									// that generation continues from the samples' own positions.
									this.梶 = true;
									this.棺 = this.槨;
								}
							}
							if (!NumberUtil.栮(ref this.棘) || !NumberUtil.栮(ref this.棇))
							{
								this.cnh = sg_炌.qn.栌.qp.桡;
								return;
							}
						}
						if (this.cng.梃)
						{
							this.棺 = 0;
						}
						// From here on 査() multiplies: it returns 棇*棘 and then multiplies 棘 by the
						// ratio saved in 棩. Each call therefore advances by that ratio.
						if (this.cng.栿 == DataSeriesType.Growth)
						{
							this.棇 += this.棘;
							this.棩 = this.棘;
							this.棘 = NumberUtil.査(this.棘, (double)this.棺);
						}
					}
					else
					{
						DataSeriesType dataSeriesType = this.cng.栿;
						if (dataSeriesType == DataSeriesType.Chronological)
						{
							this.cnh = sg_炌.qn.栌.qp.桡;
						}
					}
				}
				/// <summary>
				/// Packs the date as 楠()*12 + 棩() - 1, so consecutive months differ by 1. For
				/// example, 2020 and 3 give 24242. 査() undoes this with /12 and %12.
				/// </summary>
				internal static int 査(ref sg_牨 A_0)
				{
					return A_0.楠() * 12 + A_0.棩() - 1;
				}
				/// <summary>
				/// Records one sample. The first call allocates the list. Positions (槨) are kept
				/// only for AutoFill or when cng.梃 is set, and the fit and the linear shift in
				/// 査(bool) depend on them.
				/// </summary>
				internal void 査(double A_0)
				{
					if (this.栮 == null)
					{
						this.栮 = new List<double>();
						if (this.cng.栿 == DataSeriesType.AutoFill || this.cng.梃)
						{
							this.cni = new List<int>();
						}
					}
					this.栮.Add(A_0);
					if (this.cni != null)
					{
						this.cni.Add(this.槨);
					}
				}
				/// <summary>
				/// Classifies one cell and resets every out value first. It returns 栌 for the
				/// numeric kinds. For AutoFill text it returns 栿 when the text has a number: A_4 is
				/// the number's start, A_5 its length, A_6 its value, and A_3 the text before it.
				/// It returns 桐 when 樽() finds the text in a list (A_7, with index A_8), 桡 for text
				/// outside AutoFill, and 査 in all other cases.
				/// </summary>
				private sg_炌.qn.栌.qp 査(sg_煘 A_0, ref sg_煘.vg A_1, ref sg_煘.vm A_2, ref EscapedNameBuffer A_3, out int A_4, out int A_5, out long A_6, out List<string> A_7, out int A_8)
				{
					A_4 = 0;
					A_5 = 0;
					A_6 = 0L;
					A_7 = null;
					A_8 = 0;
					if (!A_2.栝())
					{
						if (A_1.栌())
						{
							if (this.cng.栿 == DataSeriesType.AutoFill)
							{
								return sg_炌.qn.栌.qp.査;
							}
							// Refreshes A_2 before its kind is read. An AutoFill request returns 査
							// earlier without refreshing.
							A_1.栝(A_0);
							A_0.査(A_1.ddp, ref A_1, ref A_2);
						}
						switch (A_2.栿())
						{
						case sg_炌.mp.査:
						case sg_炌.mp.栌:
							return sg_炌.qn.栌.qp.栌;
						case sg_炌.mp.栝:
							if (this.cng.栿 != DataSeriesType.AutoFill)
							{
								return sg_炌.qn.栌.qp.桡;
							}
							EscapedNameBuffer text = A_2.査(A_0, ref A_1, ref this.栝().coh.eao, false);
							TextCursor parser = new TextCursor(this.栝().欉(), text, 0, text.桲());
							int start = parser.楏();
							// First tries a number at the start of the text, which must be
							// followed by the end of the text or a space. A_5 stays 0 unless the
							// number is also the last thing in the text; otherwise the cursor is
							// moved back to the end of the number.
							if (parser.査(out A_6) && (parser.桲() || parser.梃() == ' '))
							{
								int end = parser.梥();
								parser.楏();
								if (parser.桲())
								{
									A_5 = end - start;
								}
								else
								{
									parser.栝(end);
								}
								A_4 = start;
								A_3.栌(ref text, 0, A_4);
								parser.査(ref A_3);
								return sg_炌.qn.栌.qp.栿;
							}
							// Otherwise the text is scanned backwards over trailing whitespace to
							// the last run of 霌.桐 characters, which is then parsed. The first
							// other character ends the scan, so only a run at the end of the text
							// counts.
							for (int i = text.桲(); i-- > 0;)
							{
								char ch = text.栿(i);
								if (霌.桐(ch))
								{
									A_4 = i;
									while (A_4 > 0 && 霌.桐(text.栿(A_4 - 1)))
									{
										A_4--;
									}
									parser = new TextCursor(this.栝().欉(), text, A_4, i + 1);
									if (parser.査(out A_6))
									{
										A_5 = parser.梥() - A_4;
										A_3.栌(ref text, 0, A_4);
										return sg_炌.qn.栌.qp.栿;
									}
								}
								else if (!char.IsWhiteSpace(ch))
								{
									break;
								}
							}
							// Empty text skips the list lookup and falls through to 査.
							if (text.桲() != 0)
							{
								this.栝().樽().査(ref text, out A_7, out A_8);
								if (A_7 != null)
								{
									A_3.桐(ref text);
									return sg_炌.qn.栌.qp.桐;
								}
							}
							return sg_炌.qn.栌.qp.査;
						}
						return sg_炌.qn.栌.qp.査;
					}
					return sg_炌.qn.栌.qp.査;
				}
				/// <summary>
				/// Returns the next value of the series, or NaN when it cannot be formed. Each call
				/// advances 棺, or the ratio in Growth mode, so values must be fetched in order.
				/// </summary>
				private double 査()
				{
					bool date1904 = this.栝().coj.Date1904;
					if (this.cnh == sg_炌.qn.栌.qp.栮)
					{
						// Weekday mode counts 5 positions per 7-day block. For example, with 桲 =
						// 10, 梃 = 3 and step 1, the third call gives offset 3, which becomes 3 + 3
						// = 6. That is at least 5, so the block count rises to 11 and the offset
						// drops to 1. The result is 11*7 + 1 = 78, relative to the start at 73.
						int index = ++this.棺;
						double offset = (double)index * this.棘;
						double result;
						if (offset >= 0.0)
						{
							double weeks = Math.Floor(offset / 5.0);
							offset = offset - weeks * 5.0 + (double)this.梃;
							weeks += (double)this.桲;
							if (offset >= 5.0)
							{
								weeks += 1.0;
								offset -= 5.0;
							}
							result = weeks * 7.0 + offset + (this.棇 - Math.Floor(this.棇)) - 7000005.0;
						}
						else
						{
							// Backward steps mirror the forward case and borrow a block when the
							// position drops below 0.
							offset = -offset;
							double weeks = Math.Floor(offset / 5.0);
							offset = -(offset - weeks * 5.0) + (double)this.梃;
							weeks = (double)this.桲 - weeks;
							if (offset < 0.0)
							{
								weeks -= 1.0;
								offset += 5.0;
							}
							result = weeks * 7.0 + offset + (this.棇 - Math.Floor(this.棇)) - 7000005.0;
						}
						return result;
					}
					double value;
					if (this.cng.栿 == DataSeriesType.Growth)
					{
						value = this.棇 * this.棘;
						this.棘 *= this.棩;
					}
					else
					{
						int index = ++this.棺;
						value = (double)index * this.棘 + this.棇;
					}
					if (!NumberUtil.栮(ref value))
					{
						return double.NaN;
					}
					if (this.cnh == sg_炌.qn.栌.qp.栝)
					{
						if (sg_牨.栝(value, date1904))
						{
							// The day comes from the first sample (at least 1), or from
							// sg_牨.査(month, year) when 梔 is set.
							int day = Math.Max(this.桐.桡(), 1);
							int monthIndex = (int)Math.Round(value);
							int month = monthIndex % 12;
							int year = monthIndex / 12;
							if (this.梔)
							{
								day = sg_牨.査(month, year);
							}
							int serial = sg_牨.査(year, month + 1, day, date1904, true);
							// A rejected combination (a negative serial) is retried with a smaller
							// day, but not below 28. If it stays negative, NaN is returned.
							while (serial < 0 && day > 28)
							{
								day--;
								serial = sg_牨.査(year, month + 1, day, date1904, true);
							}
							if (serial >= 0)
							{
								return (double)serial + this.桡;
							}
						}
						return double.NaN;
					}
					if (!this.栿.梃())
					{
						return NumberUtil.査(value);
					}
					// A negative value reached with the backward 1/24 step is shifted up by 1.
					if (value < 0.0 && this.栿.棇() && this.棘 == -0.041666666666666664)
					{
						value += 1.0;
					}
					return value;
				}
			}
			internal enum qo : int
			{
				査 = 0,
				栌 = 1,
				栝 = 2,
				栮 = 3
			}
		}
		private sealed class qs
		{
			public int cnk;
			public int 栌;
			public int 栝;
			public int 栮;
			/// <summary>
			/// Rejects an operation whose four bounds (cnk, 栌, 栝, 栮) do not satisfy range.栌 against
			/// an array formula or data table at A_1. When the kind has the 栌 bit, the formula's
			/// range is first widened by one at two of its bounds.
			/// </summary>
			internal void 査(꼖 A_0, ref sg_炌.md A_1)
			{
				sg_炝.sw formula = A_1.栿(A_0);
				sg_炝.sw.sx kind = formula.猴();
				if (sg_炝.sw.査(kind))
				{
					GridRect range = formula.猒();
					if ((kind & sg_炝.sw.sx.栌) != 0)
					{
						int bound = range.梶();
						range.栝(bound + 1);
						bound = range.栮();
						range.査(bound + 1);
					}
					if (!range.栌(this.cnk, this.栌, this.栝, this.栮))
					{
						throw new InvalidOperationException("Operation is not valid for a partial array formula or data table.");
					}
				}
			}
		}
		private sealed class qt
		{
			public StyleElementReader cnl;
			public sg_炌 栌;
			/// <summary>
			/// Dispatches one child element of a sheet part. Named parts are handed to owner
			/// methods, listed elements go to 樬(), and any unlisted name goes to 栿().
			/// </summary>
			internal void 査()
			{
				switch (this.cnl.槗())
				{
				case "sheetPr":
					this.栌.棩(this.cnl);
					return;
				case "sheetViews":
					this.栌.棘(this.cnl);
					return;
				case "sheetProtection":
					this.栌.棇(this.cnl);
					return;
				case "customSheetViews":
					this.cnl.樬();
					return;
				case "pageMargins":
					this.栌.桐(this.cnl);
					return;
				case "pageSetup":
					this.栌.棩().栌(this.cnl);
					return;
				case "headerFooter":
					this.栌.棩().栝(this.cnl);
					return;
				case "drawing":
					this.栌.栿(this.cnl);
					return;
				case "legacyDrawing":
					this.cnl.樬();
					return;
				case "legacyDrawingHF":
					this.cnl.樬();
					return;
				case "picture":
					this.cnl.樬();
					return;
				case "webPublishItems":
					this.cnl.樬();
					return;
				case "extLst":
					this.cnl.樬();
					return;
				}
				this.cnl.栿();
			}
		}
		private sealed class qu
		{
			public StyleElementReader cnm;
			public sg_炌 栌;
			public 坪.jj 栝;
			internal void 査()
			{
				switch (this.cnm.槗())
				{
				case "sheetPr":
					this.栌.梶(this.cnm);
					return;
				case "dimension":
					this.栌.桡(this.cnm);
					return;
				case "sheetViews":
					this.栌.栮(this.cnm);
					return;
				case "sheetFormatPr":
					this.栌.栝(this.cnm);
					return;
				case "cols":
					this.栌.栌(this.cnm);
					return;
				case "sheetData":
					// An empty sheetData element is not read, and 洩() is not called for it.
					if (!this.cnm.槹().IsEmptyElement)
					{
						this.栌.査(this.cnm, (this.栝 & 坪.jj.栌) != 0);
						this.栌.洩();
						return;
					}
					return;
				case "sheetCalcPr":
					this.cnm.樬();
					return;
				case "sheetProtection":
					this.栌.梃(this.cnm);
					return;
				case "protectedRanges":
					this.cnm.樬();
					return;
				case "scenarios":
					this.cnm.樬();
					return;
				case "autoFilter":
					// autoFilter is parsed only when 꼖.dzr is set; otherwise it is passed to 樬().
					if (꼖.dzr)
					{
						this.栌.桲(this.cnm);
						return;
					}
					this.cnm.樬();
					return;
				case "sortState":
					this.cnm.樬();
					return;
				case "dataConsolidate":
					this.cnm.樬();
					return;
				case "customSheetViews":
					this.cnm.樬();
					return;
				case "mergeCells":
					this.栌.査(this.cnm);
					return;
				case "phoneticPr":
					this.cnm.樬();
					return;
				case "conditionalFormatting":
					this.栌.but.査(this.cnm, (this.栝 & 坪.jj.栝) != 0);
					return;
				case "dataValidations":
					this.栌.buu.査(this.cnm, (this.栝 & 坪.jj.栝) != 0);
					return;
				case "hyperlinks":
					this.栌.bwg.査(this.cnm);
					return;
				case "printOptions":
					this.栌.棩().査(this.cnm);
					return;
				case "pageMargins":
					this.栌.桐(this.cnm);
					return;
				case "pageSetup":
					this.栌.棩().栌(this.cnm);
					return;
				case "headerFooter":
					this.栌.棩().栝(this.cnm);
					return;
				case "rowBreaks":
					// The same reader call is used for both break kinds. The boolean is true for
					// rowBreaks and false for colBreaks.
					this.栌.buy.査(this.cnm, true);
					return;
				case "colBreaks":
					this.栌.bwe.査(this.cnm, false);
					return;
				case "customProperties":
					this.cnm.樬();
					return;
				case "cellWatches":
					this.cnm.樬();
					return;
				case "ignoredErrors":
					this.cnm.樬();
					return;
				case "smartTags":
					this.cnm.樬();
					return;
				case "drawing":
					this.栌.栿(this.cnm);
					return;
				case "legacyDrawing":
					this.cnm.樬();
					return;
				case "legacyDrawingHF":
					this.cnm.樬();
					return;
				case "picture":
					this.cnm.樬();
					return;
				case "oleObjects":
					this.cnm.樬();
					return;
				case "controls":
					this.cnm.樬();
					return;
				case "webPublishItems":
					this.cnm.樬();
					return;
				case "tableParts":
					this.cnm.樬();
					return;
				case "extLst":
					this.栌.棺(this.cnm);
					return;
				}
				this.cnm.栿();
			}
		}
		private sealed class qv
		{
			public StyleElementReader cnn;
			public sg_炌 cno;
			/// <summary>
			/// Reads each ext element's attributes through qw first. Only an ext whose uri matched
			/// qw's constant has its children read, through 栌 in the OpenXmlPackage.榓 namespace.
			/// Every other ext is passed to 樬().
			/// </summary>
			internal void 査()
			{
				sg_炌.qw qw = new sg_炌.qw();
				qw.栌 = this;
				string a;
				if ((a = this.cnn.槗()) != null)
				{
					if (a == "ext")
					{
						qw.cnp = sg_炌.qr.査;
						this.cnn.査(new SimpleCallback(qw.査));
						if (qw.cnp == sg_炌.qr.栌)
						{
							this.cnn.栌(OpenXmlPackage.榓, new SimpleCallback(this.栌));
							return;
						}
						this.cnn.樬();
						return;
					}
				}
				this.cnn.栿();
			}
			internal void 栌()
			{
				string a;
				if ((a = this.cnn.槗()) != null && a == "conditionalFormattings")
				{
					this.cno.but.栌(this.cnn);
					return;
				}
				this.cnn.櫖();
			}
		}
		private sealed class qw
		{
			public sg_炌.qr cnp;
			public sg_炌.qv 栌;
			/// <summary>
			/// Sets cnp to qr.栌 only for the one uri value it compares against. Other uri values go
			/// to 樛(), and other attributes go to 檒().
			/// </summary>
			internal void 査()
			{
				string a;
				if ((a = this.栌.cnn.槆()) != null)
				{
					if (a == "uri")
					{
						a = this.栌.cnn.殀();
						if (a == "{78C0D931-6437-407d-A8EE-F0AAD7539E65}")
						{
							this.cnp = sg_炌.qr.栌;
							return;
						}
						this.栌.cnn.樛();
						return;
					}
				}
				this.栌.cnn.檒();
			}
		}
		private sealed class qx
		{
			public StyleElementReader cnq;
			public sg_炌 cnr;
			internal void 査()
			{
				// published needs no action. codeName is stored only when ReadVBA is set and is
				// otherwise dropped without 檒(). Any other attribute goes to 檒().
				string a = this.cnq.槆();
				if (!(a == "published"))
				{
					if (a == "codeName")
					{
						if (this.cnr.coh.ReadVBA)
						{
							this.cnr.bwh.桐(this.cnq.殀());
							return;
						}
					}
					else
					{
						this.cnq.檒();
					}
				}
			}
			internal void 栌()
			{
				string a;
				if ((a = this.cnq.槗()) != null && a == "tabColor")
				{
					this.cnr.bwj = this.cnq.査(false, false);
					return;
				}
				this.cnq.櫖();
			}
		}
		private sealed class qy
		{
			public StyleElementReader cns;
			public sg_炌 cnt;
			internal void 査()
			{
				// The listed sync, published, filterMode and enableFormatConditionsCalculation
				// attributes are accepted without storing anything.
				switch (this.cns.槆())
				{
				case "transitionEvaluation":
					this.cnt.bvs = this.cns.欉();
					return;
				case "transitionEntry":
					this.cnt.bvt = this.cns.欉();
					return;
				case "codeName":
					if (this.cnt.coh.ReadVBA)
					{
						this.cnt.bwh.桐(this.cns.殀());
						return;
					}
					return;
				case "syncHorizontal":
				case "syncVertical":
				case "syncRef":
				case "published":
				case "filterMode":
				case "enableFormatConditionsCalculation":
					return;
				}
				this.cns.檒();
			}
			internal void 栌()
			{
				switch (this.cns.槗())
				{
				case "tabColor":
					this.cnt.bwj = this.cns.査(false, false);
					return;
				case "outlinePr":
					this.cnt.梔(this.cns);
					return;
				case "pageSetUpPr":
					this.cnt.梥(this.cns);
					return;
				}
				this.cns.櫖();
			}
		}
		private sealed class qz
		{
			public StyleElementReader cnu;
			public sg_炌 栌;
			internal void 査()
			{
				switch (this.cnu.槆())
				{
				case "autoPageBreaks":
					this.栌.buv = this.cnu.欉();
					return;
				case "fitToPage":
					this.栌.棩().cgo = this.cnu.欉();
					return;
				}
				this.cnu.檒();
			}
		}
		private sealed class ra
		{
			public StyleElementReader cnv;
			public sg_炌 栌;
			internal void 査()
			{
				switch (this.cnv.槆())
				{
				case "applyStyles":
					this.栌.bvf.cfo = this.cnv.欉();
					return;
				case "summaryBelow":
					this.栌.bvf.cfp = this.cnv.欉();
					return;
				case "summaryRight":
					this.栌.bvf.cfq = this.cnv.欉();
					return;
				case "showOutlineSymbols":
					this.栌.bwf.栿(this.cnv.欉());
					return;
				}
				this.cnv.檒();
			}
		}
		private sealed class rb
		{
			public StyleElementReader cnw;
			public sg_炌 栌;
			public ushort 栝;
			public string 栮;
			public byte[] 栿;
			public byte[] 桐;
			public uint 桡;
			/// <summary>
			/// Both password and content/sheet write bwi, so whichever attribute comes later
			/// decides it. hashValue and saltValue must be valid Base64, or
			/// Convert.FromBase64String throws FormatException. The permission attributes are
			/// passed to 樛().
			/// </summary>
			internal void 査()
			{
				switch (this.cnw.槆())
				{
				case "password":
					this.栌.bwi = true;
					this.栝 = StyleElementReader.栌(this.cnw.殀());
					return;
				case "content":
				case "sheet":
					this.栌.bwi = this.cnw.欉();
					return;
				case "algorithmName":
					this.栮 = this.cnw.榤();
					return;
				case "hashValue":
					this.栿 = Convert.FromBase64String(this.cnw.殀());
					return;
				case "saltValue":
					this.桐 = Convert.FromBase64String(this.cnw.殀());
					return;
				case "spinCount":
					this.桡 = this.cnw.歞();
					return;
				case "objects":
				case "scenarios":
				case "formatCells":
				case "formatColumns":
				case "formatRows":
				case "insertColumns":
				case "insertRows":
				case "insertHyperlinks":
				case "deleteColumns":
				case "deleteRows":
				case "selectLockedCells":
				case "sort":
				case "autoFilter":
				case "pivotTables":
				case "selectUnlockedCells":
					this.cnw.樛();
					return;
				}
				this.cnw.檒();
			}
		}
		private sealed class rc
		{
			public StyleElementReader cnx;
			public sg_炌 cny;
			/// <summary>
			/// The ref attribute creates bud, and the filterColumn children in 栌 are added to it,
			/// so ref must be read before the children.
			/// </summary>
			internal void 査()
			{
				string a;
				if ((a = this.cnx.槆()) != null)
				{
					if (a == "ref")
					{
						GridRect range;
						this.cnx.査(out range);
						this.cny.bud = new sg_炌.kc(this.cny, range);
						return;
					}
				}
				this.cnx.檒();
			}
			internal void 栌()
			{
				switch (this.cnx.槗())
				{
				case "filterColumn":
					this.cny.bud.査(this.cnx);
					return;
				case "sortState":
				case "extLst":
					this.cnx.樬();
					return;
				}
				this.cnx.櫖();
			}
		}
		private sealed class rd
		{
			public StyleElementReader cnz;
			public sg_炌 栌;
			/// <summary>
			/// Each margin is read as a double with 欫().
			/// </summary>
			internal void 査()
			{
				switch (this.cnz.槆())
				{
				case "left":
					this.栌.棩().棺 = this.cnz.欫();
					return;
				case "right":
					this.栌.棩().楱 = this.cnz.欫();
					return;
				case "top":
					this.栌.棩().概 = this.cnz.欫();
					return;
				case "bottom":
					this.栌.棩().cgh = this.cnz.欫();
					return;
				case "header":
					this.栌.棩().棩 = this.cnz.欫();
					return;
				case "footer":
					this.栌.棩().cgs = this.cnz.欫();
					return;
				}
				this.cnz.檒();
			}
		}
		private sealed class re
		{
			public StyleElementReader coa;
			public sg_炌 栌;
			internal void 査()
			{
				string a;
				if ((a = this.coa.槆()) != null)
				{
					if (a == "id")
					{
						string relationshipId = this.coa.殀();
						// The relationship id is always consumed. Its part is opened, and disposed
						// by the using block, only when ReadObjects is set.
						if (this.栌.coh.ReadObjects)
						{
							using (StyleElementReader part = this.coa.栝(relationshipId))
							{
								sg_湬.dl.dn.dq.査(this.栌.汌(), part);
							}
						}
						return;
					}
				}
				this.coa.檒();
			}
		}
		private sealed class rf
		{
			public StyleElementReader cob;
			public int 栌;
			public sg_炌 栝;
			internal void 査()
			{
				string a;
				if ((a = this.cob.槗()) != null)
				{
					if (a == "sheetView")
					{
						// Successive sheetView elements fill successive entries of bvw. Any beyond
						// bvw.査() are ignored.
						if (this.栌 < this.栝.bvw.査())
						{
							this.栝.bvw.栌(this.栌++).査(this.cob);
							return;
						}
						return;
					}
					if (a == "extLst")
					{
						this.cob.樬();
						return;
					}
				}
				this.cob.櫖();
			}
		}
		private sealed class rg
		{
			public StyleElementReader coc;
			public bool 栌;
			public sg_炌 栝;
			public sg_炌.ql 栮;
			public sg_炌.qm 栿;
			internal void 査()
			{
				switch (this.coc.槆())
				{
				case "baseColWidth":
					// 栌 is set once a nonzero defaultColWidth has been applied, so defaultColWidth
					// wins whatever the attribute order. baseColWidth 8 gives Round((8 +
					// 1.42578125)*256) = 2413.
					if (this.栌)
					{
						return;
					}
					this.栝.bur.桲((int)Math.Round((this.coc.欫() + 1.42578125) * 256.0));
					this.栝.bux = true;
					return;
				case "defaultColWidth":
				{
					// Scaled by 256; for example 8.43 gives Round(2158.08) = 2158. A zero width
					// does not set a width and instead sets the ql.栌 bit in the column defaults.
					int width = (int)Math.Round(this.coc.欫() * 256.0);
					if (width != 0)
					{
						this.栝.bur.桲(width);
						this.栝.bux = true;
						this.栌 = true;
						return;
					}
					this.栮 |= sg_炌.ql.栌;
					return;
				}
				case "defaultRowHeight":
				{
					// Scaled by 20; for example 15 gives 300. Zero sets qm.栌, the same bit that
					// zeroHeight sets.
					int height = (int)Math.Round(this.coc.欫() * 20.0);
					if (height != 0)
					{
						this.栝.bvl.桲(height);
						return;
					}
					this.栿 |= sg_炌.qm.栌;
					return;
				}
				case "customHeight":
					if (this.coc.欉())
					{
						this.栿 |= sg_炌.qm.栮;
						return;
					}
					return;
				case "zeroHeight":
					if (this.coc.欉())
					{
						this.栿 |= sg_炌.qm.栌;
						return;
					}
					return;
				case "thickTop":
					if (this.coc.欉())
					{
						this.栿 |= sg_炌.qm.栿;
						return;
					}
					return;
				case "thickBottom":
					if (this.coc.欉())
					{
						this.栿 |= sg_炌.qm.桐;
						return;
					}
					return;
				case "outlineLevelRow":
					// The level must be in 0..7 but is discarded. Only the outline flag in bvf is
					// set.
					this.coc.栌(0, 7);
					this.栝.bvf.栌(true);
					return;
				case "outlineLevelCol":
					this.coc.栌(0, 7);
					this.栝.bvf.査(true);
					return;
				}
				this.coc.檒();
			}
		}
		private sealed class rh
		{
			public StyleElementReader cod;
			public sg_炌 栌;
			public int 栝;
			/// <summary>
			/// Applies one col element. Columns from 栝 up to the element's start get bus.桐(). Width
			/// and flags are stored only when they differ from the current defaults. 栝 then moves
			/// one past the element's end, so elements are expected in ascending order.
			/// </summary>
			internal void 査()
			{
				if (this.cod.槗() == "col")
				{
					sg_炌.ri ri = new sg_炌.ri();
					ri.桐 = this;
					ri.coe = -1;
					ri.栌 = -1;
					ri.栝 = -1;
					ri.栿 = default(sg_炌.ql);
					ri.栮 = 0;
					this.cod.査(new SimpleCallback(ri.査));
					関.梃(ri.coe, ri.栌);
					// A width of exactly 0 means the ql.栌 bit is set and no width is stored.
					if (ri.栝 == 0)
					{
						ri.栿 = (ri.栿 | sg_炌.ql.栌);
						ri.栝 = -1;
					}
					sg_瞅 style = this.cod.梃().avk.梃.査(ri.栮);
					if (ri.coe > this.栝)
					{
						this.栌.bus.栌(this.栝, ri.coe - 1, this.栌.bus.桐());
					}
					// 16383 is the last column after the 1-based max is made 0-based (16384 - 1).
					// That case goes through the single-argument style call.
					if (ri.栌 == 16383)
					{
						this.栌.bus.栌(style);
					}
					else
					{
						this.栌.bus.栌(ri.coe, ri.栌, style);
					}
					if (ri.栝 > 0 && ri.栝 != this.栌.bur.桐())
					{
						this.栌.bur.栝(ri.coe, ri.栌, ri.栝);
					}
					if (ri.栿 != this.栌.檣())
					{
						this.栌.buq.栝(ri.coe, ri.栌, (int)ri.栿);
					}
					this.栝 = ri.栌 + 1;
					return;
				}
				this.cod.櫖();
			}
		}
		private sealed class ri
		{
			public int coe;
			public int 栌;
			public int 栝;
			public int 栮;
			public sg_炌.ql 栿;
			public sg_炌.rh 桐;
			internal void 査()
			{
				switch (this.桐.cod.槆())
				{
				case "min":
					// min and max are 1-based in the XML and stored 0-based; for example, min 1
					// becomes 0.
					this.coe = this.桐.cod.欼() - 1;
					return;
				case "max":
					this.栌 = this.桐.cod.欼() - 1;
					return;
				case "width":
					// Capped at 255 before scaling; for example, 300 becomes 255*256 = 65280.
					this.栝 = (int)Math.Round(Math.Min(this.桐.cod.欫(), 255.0) * 256.0);
					return;
				case "style":
					this.栮 = this.桐.cod.欼();
					return;
				case "hidden":
					if (this.桐.cod.欉())
					{
						this.栿 |= sg_炌.ql.栌;
						return;
					}
					return;
				case "bestFit":
					if (this.桐.cod.欉())
					{
						this.栿 |= sg_炌.ql.栿;
						return;
					}
					return;
				case "customWidth":
					if (this.桐.cod.欉())
					{
						this.栿 |= sg_炌.ql.栮;
						return;
					}
					return;
				case "phonetic":
					if (this.桐.cod.欉())
					{
						this.栿 |= sg_炌.ql.桐;
						return;
					}
					return;
				case "outlineLevel":
					// The level 0..7 is ORed directly into the flag value, so it takes that
					// value's low three bits.
					this.栿 |= (sg_炌.ql)this.桐.cod.栌(0, 7);
					this.桐.栌.bvf.査(true);
					return;
				case "collapsed":
					if (this.桐.cod.欉())
					{
						this.栿 |= sg_炌.ql.栝;
						return;
					}
					return;
				}
				this.桐.cod.檒();
			}
		}
		private sealed class rj
		{
			public StyleElementReader cof;
			public sg_炌 栌;
			public GridRect 栝;
			public bool 栮;
			internal void 査()
			{
				// Reads ref by moving to the attribute and back to the element. 栮 becomes true
				// when, with at least one range already stored, the previous range's 査 against the
				// new one is greater than 0. 栝 keeps the latest range for the next comparison.
				if (this.cof.槗() == "mergeCell")
				{
					this.cof.槹().MoveToAttribute("ref");
					GridRect range;
					this.cof.査(out range);
					this.cof.槹().MoveToElement();
					if (this.栌.bvb.栌() != 0 && this.栝.査(range) > 0)
					{
						this.栮 = true;
					}
					this.栌.bvb.査(range);
					this.栝 = range;
					this.cof.櫧();
					return;
				}
				this.cof.櫖();
			}
		}
	}
}
