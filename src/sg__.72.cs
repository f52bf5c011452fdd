/*
 * Implements four kinds of conditional-format rule: icon sets, above/below average, top/bottom
 * ranking, and duplicate/unique values. Each rule class supplies copying (亙), equality (你) and a
 * hash built from the same fields, so rules that compare equal also hash equal. The icon-set rule
 * builds its list of threshold criteria lazily, one per icon in the chosen set, and can also keep
 * its own list of custom icons. Its 倧 picks a criterion for a cell and stores that criterion's
 * icon on the cell context, and 쐲 later copies that icon into the format being built. The average
 * and ranking rules test a cell against statistics taken over the range, build an equivalent
 * worksheet formula, and write only the attributes that differ from their defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal partial class sg_杹 : sg_熔, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_钏, SpreadsheetGear.ITab, sg_裦<sg_杹> {
	internal partial class nn : IComparer<sg_杹.nn.no> {
		internal partial class no {
			internal abstract partial class ny {
				internal partial class 읎 : sg_杹.nn.no.ny, SpreadsheetGear.IIconSetCondition, SpreadsheetGear.IIconCriteria, SpreadsheetGear.IIconSet {
					/// <summary>
					/// Two icon-set rules are equal when reverse, show-value, custom flag and icon
					/// set ID match, every criterion matches pairwise, and, for custom sets, every
					/// custom icon matches pairwise. A different criterion count returns false
					/// before any element is compared.
					/// </summary>
					internal override bool 你(sg_杹.nn.no.ny A_0) {
						sg_杹.nn.no.ny.읎 other = A_0 as sg_杹.nn.no.ny.읎;
						bool result;
						if (this.cte == other.cte && this.ctf == other.ctf && this.켔() == other.켔() && this.욇() == other.욇())
						{
							int count = this.ctd.첿();
							int otherCount = other.ctd.첿();
							if (count == otherCount)
							{
								for (int i = 0; i < count; i++)
								{
									if (!this.ctd.정(i).쓹(other.ctd.정(i)))
									{
										result = false;
										return result;
									}
								}
								if (this.켔())
								{
									count = this.ctc.첿();
									otherCount = other.ctc.첿();
									for (int i = 0; i < count; i++)
									{
										if (!this.ctc.정(i).쐲(other.ctc.정(i)))
										{
											result = false;
											return result;
										}
									}
								}
								result = true;
								return result;
							}
						}
						result = false;
						return result;
					}

					public override int GetHashCode()
					{
						// Each flag is mapped to one of two distinct small numbers so that true
						// and false add different amounts to the hash. Calling ctg() forces lazy
						// setup, so the count used here is the real criterion count.
						int hash = sg_詴.쐲((int)this.욇(), this.ctg(), this.켔() ? 3 : 2, this.cte ? 7 : 5, this.ctf ? 13 : 11);
						for (int i = 0; i < this.ctg(); i++)
						{
							hash = sg_詴.쐲(hash, this.ctd.정(i).GetHashCode());
						}

						if (this.켔())
						{
							for (int i = 0; i < this.ctc.첿(); i++)
							{
								hash = sg_詴.쐲(hash, this.ctc.정(i).GetHashCode());
							}
						}

						return hash;
					}

					/// <summary>
					/// A non-numeric cell (when 쐲 returns false) leaves match null, so the rule
					/// does not apply and A_0.쩪 is left unchanged. A criterion whose threshold
					/// cannot be worked out makes the whole rule fail.
					/// </summary>
					internal override bool 倧(sg_杹.nn.np A_0)
					{
						bool result;
						int row = A_0.엀();
						int column = A_0.욇();
						sg_杹.nn.no.ny.읎.oj match = null;
						double value = 0.0;
						if (this.쐲(row, column, ref value))
						{
							bool percentComputed = false;
							bool percentileComputed = false;
							double percent = 0.0;
							double percentile = 0.0;
							// The loop runs from the last criterion down to index 1, so criterion
							// 0 is never tested and serves only as the fallback. Example: with 3
							// icons at thresholds 0, 33 and 67 and a value at 50%, i=2 fails (50 <
							// 67) and i=1 matches (50 >= 33).
							for (int i = this.ctg(); --i > 0; )
							{
								sg_杹.nn.no.ny.읎.oj criterion = this.ctd.정(i);
								double threshold;
								if (!criterion.쐲(row, column, out threshold))
								{
									result = false;
									return result;
								}

								double compared = 0.0;
								switch (criterion.칍())
								{
								case SpreadsheetGear.ConditionValueTypes.Percent:
									// Percent and percentile are each computed at most once per
									// call and then reused by every criterion of that type.
									if (!percentComputed)
									{
										double minimum = base.쓹();
										double maximum = base.쐲();
										// Example: min 10, max 30 and value 20 give
										// (20-10)/(30-10)*100 = 50. When every value is equal, the
										// result is 0 and no division by zero can happen.
										percent = ((minimum != maximum) ? ((value - minimum) / (maximum - minimum) * 100.0) : 0.0);
										percentComputed = true;
									}

									compared = percent;
									break;
								case SpreadsheetGear.ConditionValueTypes.Percentile:
									if (!percentileComputed)
									{
										sg_䭽<double> values = base.쐲(true);
										double lastIndex = (double)(values.첿() - 1);
										// The result of sg_㣕.쐲 for this value is scaled by the
										// last index, so with 5 values a result of 2 gives 2/4*100
										// = 50. A list of 0 or 1 values gives 0.
										percentile = ((((double)values.첿() <= 1.0) ? 0.0 : (sg_㣕.쐲(values, value) / lastIndex * 100.0)));
										percentileComputed = true;
									}

									compared = percentile;
									break;
								default:
									compared = value;
									break;
								}

								// 쯸() chooses between an inclusive (>=) and a strict (>) threshold
								// test for this criterion.
								if (criterion.쯸() ? (compared >= threshold) : (compared > threshold))
								{
									match = criterion;
									break;
								}
							}

							if (match == null)
							{
								// Only reached when the value was numeric, so a numeric cell
								// always gets an icon even when it is below every threshold.
								match = this.ctd.정(0);
							}
						}

						if (match != null)
						{
							// The chosen icon is stored on the cell context so that 쐲(np, ...) can
							// apply it later without evaluating the rule again.
							A_0.쩪 = match.쬱();
						}

						result = match != null;
						return result;
					}

					/// <summary>
					/// Depends on 倧 having already set A_0.쩪. The &amp;= lets any one rule with
					/// show-value off hide the value, and no later rule can turn it back on.
					/// </summary>
					internal void 쐲(sg_杹.nn.np A_0, ref sg_몦 A_1, ref bool A_2)
					{
						A_1.fel = A_0.쩪;
						A_2 &= this.ctf;
					}

					internal override void 僮()
					{
						// Criteria are released before the base teardown while the owner state
						// they rely on still exists.
						this.정();
						base.僮();
					}

					private void 정()
					{
						// The null check lets this run before the lazy criterion list has been
						// created.
						if (this.ctd != null)
						{
							int count = this.ctd.첿();
							for (int i = 0; i < count; i++)
							{
								this.ctd.정(i).켔();
							}
						}
					}

					private void 쐲(SpreadsheetGear.IconSet A_0)
					{
						this.쐲(this.엀().get_IconSets()[A_0]);
					}

					private void 쐲(SpreadsheetGear.IIconSet A_0)
					{
						// Changing to a set with a different icon count drops the criteria so that
						// 쓹 rebuilds one per icon. A swap to a set of the same size keeps the
						// existing thresholds. Custom icons are always discarded.
						if (this.ctb != null && this.ctb.Count != A_0.Count)
						{
							this.정();
							this.ctd = null;
						}

						this.ctb = A_0;
						this.ctc = null;
					}

					/// <summary>
					/// Reads the form made of attributes followed by cfvo children. Attributes go
					/// first so the icon set is known before 쓹 sizes the criteria list. Here
					/// "custom" falls through to A_0.읎() like any unknown attribute, while
					/// "percent" is accepted and ignored.
					/// </summary>
					internal void 쓹(cl A_0)
					{
						int readCount = 0;
						int criterionCount = 0;
						A_0.쐲(new sg_䧯(() =>
						{
							string attributeName = A_0.ᠯ();
							switch (attributeName)
							{
							case "iconSet":
								this.쐲(A_0);
								return;
							case "showValue":
								this.ctf = A_0.apy();
								return;
							case "reverse":
								this.cte = A_0.apy();
								return;
							case "custom":
								break;
							case "percent":
								return;
							}

							A_0.읎();
						}));
						this.쓹();
						criterionCount = this.ctd.첿();
						readCount = 0;
						A_0.엀(new sg_䧯(() =>
						{
							string elementName = A_0.apn();
							// Each cfvo fills the next criterion in order. A cfvo beyond the
							// criterion count, or any other element, is handed to A_0.읎().
							if (elementName == "cfvo" && readCount < criterionCount)
							{
								this.ctd.정(readCount++).圦(A_0);
							}
							else
							{
								A_0.읎();
							}
						}));
						// Fewer cfvo elements than icons is also reported through A_0.읎().
						if (readCount != criterionCount)
						{
							A_0.읎();
						}
					}

					/// <summary>
					/// Reads the x14 form, which differs from 쓹(cl) by accepting "custom" and
					/// per-criterion cfIcon elements. The custom list is created after the
					/// attributes and before the children, so each cfIcon has a slot to fill.
					/// </summary>
					internal void 엀(cl A_0)
					{
						bool isCustom = false;
						int criterionCount = 0;
						int readCount = 0;
						int iconIndex = 0;
						A_0.쐲(new sg_䧯(() =>
						{
							string attributeName = A_0.ᠯ();
							switch (attributeName)
							{
							case "iconSet":
								this.쐲(A_0);
								break;
							case "showValue":
								this.ctf = A_0.apy();
								break;
							case "reverse":
								this.cte = A_0.apy();
								break;
							case "custom":
								isCustom = A_0.apy();
								break;
							default:
								A_0.읎();
								break;
							case "percent":
								break;
							}
						}));
						this.쓹();
						if (isCustom)
						{
							this.쐲();
						}

						criterionCount = this.ctd.첿();
						readCount = 0;
						iconIndex = 0;
						A_0.쐲(new string[1] { ce.훚 }, new sg_䧯(() =>
						{
							string elementName = A_0.apn();
							switch (elementName)
							{
							case "cfvo":
								if (readCount < criterionCount)
								{
									this.ctd.정(readCount++).埭(A_0);
								}
								else
								{
									A_0.읎();
								}
								break;
							case "cfIcon":
								if (iconIndex < criterionCount)
								{
									// These defaults are used when a cfIcon omits its attributes:
									// icon 0 of the default set.
									SpreadsheetGear.IconSet iconSet = SpreadsheetGear.IconSet.ThreeTrafficLights1;
									int iconId = 0;
									bool noIcon = false;
									A_0.쐲(new sg_䧯(() =>
									{
										string iconAttributeName = A_0.ᠯ();
										if (iconAttributeName == "iconSet")
										{
											string iconSetName = A_0.ⱥ();
											// "NoIcons" marks a slot that shows no icon, and the
											// iconId for that slot is ignored.
											if (iconSetName == "NoIcons")
											{
												noIcon = true;
												return;
											}

											iconSet = sg_賉.aax.쐲(iconSetName);
										}
										else if (iconAttributeName == "iconId")
										{
											iconId = A_0.aqb();
										}
										else
										{
											A_0.읎();
										}
									}));
									this.쐲(iconIndex++, iconSet, iconId, noIcon);
								}
								else
								{
									A_0.읎();
								}
								break;
							default:
								A_0.읎();
								break;
							}
						}));
						if (readCount != criterionCount)
						{
							A_0.읎();
						}

						// A custom set needs exactly one cfIcon per criterion, and a non-custom
						// set must have none. Any other count goes to A_0.읎().
						if (this.켔() ? (iconIndex != criterionCount) : (iconIndex > 0))
						{
							A_0.읎();
						}
					}

					private void 쐲(cl A_0)
					{
						// Unlike 쐲(IIconSet), this sets ctb directly and touches neither the
						// criteria nor the custom icons. The readers call it before 쓹 sizes the
						// criteria.
						string name = A_0.ⱥ();
						SpreadsheetGear.IconSet iconSet = sg_賉.aax.쐲(name);
						this.ctb = this.엀().get_IconSets()[iconSet];
					}

					internal override void 况(cs A_0)
					{
						// 쓹 runs first so that ctb and ctd exist even for a rule that was never
						// configured. Defaults are left out: showValue is written only when false
						// and reverse only when true.
						this.쓹();
						A_0.쓹("iconSet");
						this.쐲(A_0);
						if (!this.ctf)
						{
							A_0.쐲("showValue", this.ctf);
						}

						if (this.cte)
						{
							A_0.쐲("reverse", this.cte);
						}

						int i = 0;
						for (int count = this.ctd.첿(); i < count; i++)
						{
							this.ctd.정(i).쓹(A_0);
						}

						A_0.즣();
					}

					/// <summary>
					/// Writes the x14 form. Custom and reverse are mutually exclusive here, because
					/// switching to custom clears reverse.
					/// </summary>
					internal override void 剼(cs A_0)
					{
						this.쓹();
						A_0.읎("x14", "iconSet");
						this.쐲(A_0);
						if (!this.ctf)
						{
							A_0.쐲("showValue", this.ctf);
						}

						if (this.켔())
						{
							A_0.쐲("custom", this.켔());
						}
						else if (this.cte)
						{
							A_0.쐲("reverse", this.cte);
						}

						int i = this.ctd.첿();
						for (int j = 0; j < i; j++)
						{
							this.ctd.정(j).엀(A_0);
						}

						if (this.켔())
						{
							for (int j = 0; j < i; j++)
							{
								sg_賉 cellIcon = this.ctc.정(j);
								A_0.읎("x14", "cfIcon");
								string iconSetName;
								SpreadsheetGear.Icon icon = cellIcon.쓹();
								// A slot holding NoCellIcon is written as the "NoIcons" set name,
								// which the reader 엀(cl) maps back to no icon.
								if (icon == SpreadsheetGear.Icon.NoCellIcon)
								{
									iconSetName = "NoIcons";
								}
								else
								{
									iconSetName = sg_賉.aax.쐲(cellIcon.엀());
								}

								A_0.쓹("iconSet", iconSetName);
								A_0.쐲("iconId", cellIcon.욇());
								A_0.즣();
							}
						}

						A_0.즣();
					}

					private void 쐲(cs A_0)
					{
						// ThreeTrafficLights1 is omitted because it is the set that 쓹 falls back
						// to when none is given, so leaving it out round-trips to the same set.
						if (this.욇() != SpreadsheetGear.IconSet.ThreeTrafficLights1)
						{
							string name = sg_賉.aax.쐲(this.욇());
							A_0.쓹("iconSet", name);
						}
					}

					[SpecialName]
					private int ctg()
					{
						// Forces lazy setup, so the count is never read from a null list.
						this.쓹();
						return this.ctd.첿();
					}

					[SpecialName]
					private sg_杹.nn.no.ny.읎.oj 쓹(int A_0)
					{
						this.쓹();
						return this.ctd.정(A_0);
					}

					[SpecialName]
					private SpreadsheetGear.IconSet 욇()
					{
						this.쓹();
						return this.ctb.ID;
					}

					[SpecialName]
					private sg_暲 엀()
					{
						return this.틷().ᦽ();
					}

					private void 쓹()
					{
						// Lazy setup: the icon set defaults to ThreeTrafficLights1, and the
						// criteria get one entry per icon, each knowing its own index.
						if (this.ctb == null)
						{
							this.ctb = this.엀().get_IconSets()[SpreadsheetGear.IconSet.ThreeTrafficLights1];
						}

						if (this.ctd == null)
						{
							int count = this.ctb.Count;
							this.ctd = new sg_䭽<sg_杹.nn.no.ny.읎.oj>(count);
							for (int i = 0; i < count; i++)
							{
								this.ctd.쐲(new sg_杹.nn.no.ny.읎.oj(this, i));
							}

							this.틷().쬱().핌();
						}
					}

					/// <summary>
					/// Returns the icon for a criterion index. The custom list wins when it exists;
					/// otherwise the icon comes from the set, mirrored when reversed. Example: in a
					/// 4-icon reversed set, index 0 maps to icon 3 and index 3 maps to icon 0.
					/// </summary>
					private sg_賉 쐲(int A_0)
					{
						object result;
						if (this.ctc != null)
						{
							result = this.ctc.정(A_0);
						}
						else
						{
							if (this.cte)
							{
								A_0 = this.ctb.Count - A_0 - 1;
							}

							result = (this.ctb[A_0] as sg_賉);
						}

						return (sg_賉)result;
					}

					private void 쐲()
					{
						// Reverse is cleared because a custom list stores icons explicitly, and
						// this is what keeps custom and reverse exclusive in 剼.
						this.cte = false;
						// The copy is made only on the first switch, in the set's own order, so
						// later per-slot edits are kept.
						if (this.ctc == null)
						{
							int count = this.ctg();
							this.ctc = new sg_䭽<sg_賉>(count);
							for (int i = 0; i < count; i++)
							{
								this.ctc.쐲(this.ctb[i] as sg_賉);
							}
						}
					}

					private void 쐲(int A_0, SpreadsheetGear.Icon A_1)
					{
						this.쐲();
						this.ctc.쐲(A_0, this.엀().쬱().쐲(A_1));
					}

					/// <summary>
					/// Makes sure the custom list exists, then fills slot A_0 with either no icon
					/// (A_3) or icon A_2 of set A_1.
					/// </summary>
					private void 쐲(int A_0, SpreadsheetGear.IconSet A_1, int A_2, bool A_3)
					{
						this.쐲();
						if (A_3)
						{
							this.쐲(A_0, SpreadsheetGear.Icon.NoCellIcon);
						}
						else
						{
							this.ctc.쐲(A_0, this.엀().get_IconSets()[A_1][A_2] as sg_賉);
						}
					}

					/// <summary>
					/// One threshold of an icon-set rule. Its index is its position, and that index
					/// also selects its icon through the owner.
					/// </summary>
					internal class oj : sg_杹.nn.no.ny.nz, SpreadsheetGear.IIconCriterion, SpreadsheetGear.IIcon
					{
						private sg_杹.nn.no.ny.읎 owner;

						private int index;

						internal oj(sg_杹.nn.no.ny.읎 A_0, int A_1)
						{
							this.owner = A_0;
							this.index = A_1;
							// The default type must be set before the default value, because 吊
							// chooses the value from the current type.
							this.쓹(this.哑());
							base.쐲(this.吊());
						}

						SpreadsheetGear.Icon SpreadsheetGear.IIconCriterion.Icon
						{
							get
							{
								this.BeginChange();
								return this.쬱();
							}
							// The icon is only changed and EndChange only called when the new icon
							// differs from the current one.
							set
							{
								this.BeginChange();
								if (this.쬱() != value)
								{
									this.owner.쐲(this.index, value);
									this.EndChange();
								}
							}
						}

						int SpreadsheetGear.IIconCriterion.Index => this.index;

						SpreadsheetGear.FormatConditionOperator SpreadsheetGear.IIconCriterion.Operator
						{
							get
							{
								return this.쿛();
							}
							set
							{
								this.쓹(value);
							}
						}

						SpreadsheetGear.ConditionValueTypes SpreadsheetGear.IIconCriterion.Type
						{
							get
							{
								return this.킢();
							}
							set
							{
								// Criterion 0 has no threshold of its own; it is the fallback in
								// 倧. Setting its type is therefore refused.
								if (this.index > 0)
								{
									this.엀(value);
									return;
								}

								throw new InvalidOperationException("Value cannot be set on first criterion.");
							}
						}

						object SpreadsheetGear.IIconCriterion.Value
						{
							get
							{
								return this.텩();
							}
							set
							{
								if (this.index > 0)
								{
									base.쓹(value);
									return;
								}

								throw new InvalidOperationException("Value cannot be set on first criterion.");
							}
						}

						int SpreadsheetGear.IIcon.Index => this.index;

						[SpecialName]
						internal SpreadsheetGear.Icon 쬱()
						{
							return this.GetCellIcon().쓹();
						}

						private sg_賉 GetCellIcon()
						{
							return this.owner.쐲(this.index);
						}

						/// <summary>
						/// Copies the index as well as the base state, so the copy reports the same
						/// icon position.
						/// </summary>
						internal void 쐲(sg_杹.nn.no.ny.읎.oj A_0)
						{
							this.index = A_0.index;
							base.쐲(A_0);
						}

						internal bool 쓹(sg_杹.nn.no.ny.읎.oj A_0)
						{
							return this.index == A_0.index && base.쓹(A_0);
						}

						public override int GetHashCode()
						{
							return sg_詴.쐲(base.GetHashCode(), this.index);
						}

						internal override void 圦(cl A_0)
						{
							// For criterion 0 the element's content is passed to A_0.app() instead
							// of being read into a threshold, for the same reason as the setters
							// refuse index 0.
							if (this.index > 0)
							{
								base.圦(A_0);
							}
							else
							{
								A_0.app();
							}
						}

						internal override void 埭(cl A_0)
						{
							if (this.index > 0)
							{
								base.埭(A_0);
							}
							else
							{
								A_0.app();
							}
						}

						[SpecialName]
						protected override sg_杹.nn.no 千()
						{
							return this.owner.틷();
						}

						[SpecialName]
						protected override double 吊()
						{
							SpreadsheetGear.ConditionValueTypes valueType = this.칍();
							switch (valueType)
							{
							case SpreadsheetGear.ConditionValueTypes.Number:
								return 0.0;
							case SpreadsheetGear.ConditionValueTypes.Percent:
							case SpreadsheetGear.ConditionValueTypes.Percentile:
								// Spreads the default thresholds evenly over 0–100. Example: 3
								// icons give 0, 33 and 67 (66.67 rounded), and 4 icons give 0, 25,
								// 50 and 75.
								return Math.Round((double)this.index * (100.0 / (double)this.owner.ctb.Count));
							default:
								return base.춆();
							}
						}

						[SpecialName]
						protected override SpreadsheetGear.ConditionValueTypes 哑()
						{
							return SpreadsheetGear.ConditionValueTypes.Percent;
						}

						protected override bool 喘(SpreadsheetGear.ConditionValueTypes A_0)
						{
							// Only Number, Percent, Formula and Percentile are accepted as
							// criterion types.
							if (A_0 == SpreadsheetGear.ConditionValueTypes.Number || A_0 == SpreadsheetGear.ConditionValueTypes.Percent || A_0 == SpreadsheetGear.ConditionValueTypes.Formula || A_0 == SpreadsheetGear.ConditionValueTypes.Percentile)
							{
								return true;
							}

							return false;
						}

						private void BeginChange()
						{
							this.owner.풅();
						}

						private void EndChange()
						{
							this.owner.핌();
						}
					}
				}

				/// <summary>
				/// Above/below-average rule. stdDevCount of 0 means a plain average comparison, and
				/// a positive count means a comparison against that many standard deviations.
				/// </summary>
				internal class 정 : sg_杹.nn.no.ny, SpreadsheetGear.IAboveAverage
				{
					private bool isAbove;

					private bool includeEqual;

					private int stdDevCount;

					SpreadsheetGear.AboveBelow SpreadsheetGear.IAboveAverage.AboveBelow
					{
						get
						{
							return this.엀();
						}
						set
						{
							this.풅();
							if (this.엀() != value)
							{
								this.쓹(value);
								this.핌();
							}
						}
					}

					int SpreadsheetGear.IAboveAverage.NumStdDev
					{
						get
						{
							// Outside standard-deviation mode the getter reports 1, while the
							// setter refuses any change and only allows 1 to 3 inside that mode.
							if (!this.욇())
							{
								return 1;
							}

							return this.읎();
						}
						set
						{
							this.풅();
							if (!this.욇())
							{
								throw new InvalidOperationException("Invalid AboveBelow type.");
							}

							if (value < 1 || value > 3)
							{
								throw new ArgumentException("Value must be between 1 and 3.");
							}

							if (this.읎() != value)
							{
								this.쓹(value);
								this.핌();
							}
						}
					}

					internal 정(sg_杹.nn.no A_0)
						: base(A_0)
					{
						this.쓹(SpreadsheetGear.AboveBelow.AboveAverage);
					}

					[SpecialName]
					internal SpreadsheetGear.AboveBelow 엀()
					{
						// Standard-deviation mode is checked before includeEqual, because those
						// modes also set includeEqual and would otherwise read back as
						// EqualAbove/EqualBelowAverage.
						if (this.isAbove)
						{
							if (this.욇())
							{
								return SpreadsheetGear.AboveBelow.AboveStdDev;
							}

							if (this.includeEqual)
							{
								return SpreadsheetGear.AboveBelow.EqualAboveAverage;
							}

							return SpreadsheetGear.AboveBelow.AboveAverage;
						}

						if (this.욇())
						{
							return SpreadsheetGear.AboveBelow.BelowStdDev;
						}

						if (this.includeEqual)
						{
							return SpreadsheetGear.AboveBelow.EqualBelowAverage;
						}

						return SpreadsheetGear.AboveBelow.BelowAverage;
					}

					[SpecialName]
					internal void 쓹(SpreadsheetGear.AboveBelow A_0)
					{
						// Resets to above, strict and no deviations, then adjusts for the chosen
						// value, so any value not listed ends up as AboveAverage. The
						// standard-deviation modes use an inclusive comparison with a count of 1.
						this.isAbove = true;
						this.includeEqual = false;
						this.stdDevCount = 0;
						switch (A_0)
						{
						case SpreadsheetGear.AboveBelow.BelowAverage:
							this.isAbove = false;
							break;
						case SpreadsheetGear.AboveBelow.EqualAboveAverage:
							this.includeEqual = true;
							break;
						case SpreadsheetGear.AboveBelow.EqualBelowAverage:
							this.isAbove = false;
							this.includeEqual = true;
							break;
						case SpreadsheetGear.AboveBelow.AboveStdDev:
							this.includeEqual = true;
							this.stdDevCount = 1;
							break;
						case SpreadsheetGear.AboveBelow.BelowStdDev:
							this.isAbove = false;
							this.includeEqual = true;
							this.stdDevCount = 1;
							break;
						}
					}

					[SpecialName]
					internal void 쐲(bool A_0)
					{
						this.isAbove = A_0;
					}

					[SpecialName]
					internal void 쓹(bool A_0)
					{
						this.includeEqual = A_0;
					}

					[SpecialName]
					internal bool 욇()
					{
						return this.읎() > 0;
					}

					[SpecialName]
					internal int 읎()
					{
						return this.stdDevCount;
					}

					[SpecialName]
					internal void 쓹(int A_0)
					{
						this.stdDevCount = A_0;
					}

					[SpecialName]
					internal override bool __n586dc23bbfa5baef56cda1b9()
					{
						return true;
					}

					internal override void 亙(sg_杹.nn.no.ny A_0)
					{
						sg_杹.nn.no.ny.정 other = A_0 as sg_杹.nn.no.ny.정;
						this.isAbove = other.isAbove;
						this.includeEqual = other.includeEqual;
						this.stdDevCount = other.stdDevCount;
					}

					internal override bool 你(sg_杹.nn.no.ny A_0)
					{
						sg_杹.nn.no.ny.정 other = A_0 as sg_杹.nn.no.ny.정;
						return this.isAbove == other.isAbove && this.includeEqual == other.includeEqual && this.stdDevCount == other.stdDevCount;
					}

					public override int GetHashCode()
					{
						return sg_詴.쐲(this.isAbove ? 3 : 2, this.includeEqual ? 7 : 5, this.stdDevCount);
					}

					internal override void 墴(sg_杹.pm A_0, ref sg_겨 A_1)
					{
						// The cell reference is built from the range's row and column, which is
						// the cell the formula is written for.
						string cellAddress = crn.cpv().ckj.GetAddress(A_0.get_Row(), A_0.get_Column());
						if (this.욇())
						{
							string rangeAddress = A_0.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
							string comparison = this.isAbove ? ">=" : "<=";
							// Below-average mode negates the count. Example: BelowStdDev with 2
							// gives "=(A1-AVERAGE(r))<=STDEVP(r)*(-2)".
							int deviations = this.isAbove ? this.stdDevCount : (-this.stdDevCount);
							A_1.읎(string.Concat(new object[] { "=(", cellAddress, "-AVERAGE(", rangeAddress, "))", comparison, "STDEVP(", rangeAddress, ")*(", deviations, ")" }));
							return;
						}

						// includeEqual appends "=" right after ">" or "<", which turns them into
						// ">=" or "<=".
						string text = this.isAbove ? ">" : "<";
						A_1.읎(string.Concat("=", cellAddress, text));
						if (this.includeEqual)
						{
							A_1.읎("=");
						}

						A_1.읎("AVERAGE( ");
						int areaCount = A_0.get_AreaCount();
						for (int i = 0; i < areaCount; i++)
						{
							if (i > 0)
							{
								A_1.읎(", ");
							}

							string address = A_0.GetArea(i).GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
							// Each area is wrapped so that error and blank cells become "" and so
							// drop out of AVERAGE. Areas are listed separately and joined with
							// commas.
							A_1.읎(string.Concat(new string[] { "IF(ISERROR(", address, "), \"\", IF(ISBLANK(", address, "), \"\", ", address, "))" }));
						}

						A_1.읎(")");
					}

					internal override void 况(cs A_0)
					{
						// Only non-default values are written, and stdDev takes the place of
						// equalAverage because the standard-deviation modes always set
						// includeEqual.
						if (!this.isAbove)
						{
							A_0.쐲("aboveAverage", false);
						}

						if (this.욇())
						{
							A_0.쐲("stdDev", this.stdDevCount);
						}
						else if (this.includeEqual)
						{
							A_0.쐲("equalAverage", true);
						}
					}

					internal override bool 倧(sg_杹.nn.np A_0)
					{
						double value = 0.0;
						bool result;
						if (this.쐲(A_0.엀(), A_0.욇(), ref value))
						{
							sg_祚 statistics = base.엀();
							double count = statistics.정();
							// When there are no values to average, no cell matches.
							if (count < 1.0)
							{
								result = false;
								return result;
							}

							double average = statistics.엀();
							double limit;
							if (this.욇())
							{
								int deviations = this.isAbove ? this.stdDevCount : (-this.stdDevCount);
								// This is the population form, matching STDEVP in the generated
								// formula. Example: average 10, standard deviation 2 and
								// BelowStdDev with 1 give a limit of 8, so a value of 8 or less
								// matches.
								double stdDev = Math.Sqrt(statistics.즣() / count);
								limit = average + stdDev * (double)deviations;
							}
							else
							{
								limit = average;
							}

							result = ((!this.isAbove) ? (this.includeEqual ? (value <= limit) : (value < limit)) : (this.includeEqual ? (value >= limit) : (value > limit)));
						}
						else
						{
							result = false;
						}

						return result;
					}
				}

				/// <summary>
				/// Top/bottom-N rule. It defaults to the top 10 items, counted as items and not as
				/// a percent.
				/// </summary>
				internal class 죜 : sg_杹.nn.no.ny, SpreadsheetGear.ITop10
				{
					private bool isPercent;

					private int rank;

					private SpreadsheetGear.TopBottom topBottom;

					bool SpreadsheetGear.ITop10.Percent
					{
						get
						{
							return this.욇();
						}
						set
						{
							this.풅();
							if (this.욇() != value)
							{
								this.쓹(value);
								this.핌();
							}
						}
					}

					int SpreadsheetGear.ITop10.Rank
					{
						get
						{
							return this.읎();
						}
						set
						{
							this.풅();
							// The allowed range depends on the mode: 1 to 100 for a percent and 1
							// to 1000 for an item count, so set Percent before Rank.
							if (this.욇())
							{
								if (value < 1 || value > 100)
								{
									throw new ArgumentException("Rank must be between 1 and 100.");
								}
							}
							else if (value < 1 || value > 1000)
							{
								throw new ArgumentException("Rank must be between 1 and 1000.");
							}

							if (this.읎() != value)
							{
								this.쓹(value);
								this.핌();
							}
						}
					}

					SpreadsheetGear.TopBottom SpreadsheetGear.ITop10.TopBottom
					{
						get
						{
							return this.정();
						}
						set
						{
							this.풅();
							if (this.정() != value)
							{
								this.쓹(value);
								this.핌();
							}
						}
					}

					internal 죜(sg_杹.nn.no A_0)
						: base(A_0)
					{
						this.topBottom = SpreadsheetGear.TopBottom.Top;
						this.isPercent = false;
						this.rank = 10;
					}

					[SpecialName]
					internal bool 욇()
					{
						return this.isPercent;
					}

					[SpecialName]
					internal void 쓹(bool A_0)
					{
						// Turning percent on clamps the rank into its range, so a rank of 500
						// becomes 100. Turning it off leaves the rank as it is.
						if ((this.isPercent = A_0) && this.rank > 100)
						{
							this.rank = 100;
						}
					}

					[SpecialName]
					internal int 읎()
					{
						return this.rank;
					}

					[SpecialName]
					internal void 쓹(int A_0)
					{
						this.rank = A_0;
					}

					[SpecialName]
					internal SpreadsheetGear.TopBottom 정()
					{
						return this.topBottom;
					}

					[SpecialName]
					internal void 쓹(SpreadsheetGear.TopBottom A_0)
					{
						this.topBottom = A_0;
					}

					[SpecialName]
					internal override bool __n586dc23bbfa5baef56cda1b9()
					{
						return true;
					}

					internal override void 亙(sg_杹.nn.no.ny A_0)
					{
						sg_杹.nn.no.ny.죜 other = A_0 as sg_杹.nn.no.ny.죜;
						this.isPercent = other.isPercent;
						this.rank = other.rank;
						this.topBottom = other.topBottom;
					}

					internal override bool 你(sg_杹.nn.no.ny A_0)
					{
						sg_杹.nn.no.ny.죜 other = A_0 as sg_杹.nn.no.ny.죜;
						return this.isPercent == other.isPercent && this.rank == other.rank && this.topBottom == other.topBottom;
					}

					public override int GetHashCode()
					{
						return sg_詴.쐲((int)this.topBottom, this.rank, this.isPercent ? 3 : 2);
					}

					internal override void 墴(sg_杹.pm A_0, ref sg_겨 A_1)
					{
						string address = crn.cpv().ckj.GetAddress(A_0.get_Row(), A_0.get_Column());
						string span = A_0.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, false, null);
						if (this.topBottom == SpreadsheetGear.TopBottom.Bottom)
						{
							if (this.isPercent)
							{
								// INT(COUNT*p%) can be 0 for small ranges, and then MIN is used
								// instead. Example: with 20 values at 10%, the second smallest is
								// the limit, and with 5 values at 10% the minimum is.
								A_1.읎(string.Concat(new object[] { "=IF(INT(COUNT(", span, ")*", this.rank, "%)>0,SMALL(", span, ",INT(COUNT(", span, ")*", this.rank, "%)),MIN( ", span, "))>=", address }));
								return;
							}

							// MIN(rank, COUNT) keeps SMALL in range when the rank exceeds the
							// number of values, so the whole range then matches.
							A_1.읎(string.Concat(new object[] { "=SMALL((", span, "),MIN( ", this.rank, ",COUNT(", span, ")))>=", address }));
							return;
						}

						if (this.isPercent)
						{
							A_1.읎(string.Concat(new object[] { "=IF(INT(COUNT(", span, ")*", this.rank, "%)>0,LARGE(", span, ",INT(COUNT(", span, ")*", this.rank, "%)),MAX( ", span, "))<=", address }));
							return;
						}

						A_1.읎(string.Concat(new object[] { "=LARGE((", span, "),MIN( ", this.rank, ",COUNT(", span, ")))<=", address }));
					}

					internal override void 况(cs A_0)
					{
						if (this.topBottom == SpreadsheetGear.TopBottom.Bottom)
						{
							A_0.쐲("bottom", true);
						}

						// Rank is always written, while bottom and percent appear only when true.
						A_0.쐲("rank", this.rank);
						if (this.isPercent)
						{
							A_0.쐲("percent", true);
						}
					}

					internal override bool 倧(sg_杹.nn.np A_0)
					{
						double value = 0.0;
						bool result;
						if (this.쐲(A_0.엀(), A_0.욇(), ref value))
						{
							// The statistics object supplies the limit value for this rank, mode
							// and direction. Top keeps values at or above it, and Bottom keeps
							// values at or below it.
							double limit = base.엀().쐲(this.읎(), this.isPercent, this.topBottom == SpreadsheetGear.TopBottom.Top);
							result = ((this.topBottom == SpreadsheetGear.TopBottom.Top) ? (value >= limit) : (value <= limit));
						}
						else
						{
							result = false;
						}

						return result;
					}
				}

				internal partial class 즣 : sg_杹.nn.no.ny, SpreadsheetGear.IUniqueValues
				{
					private SpreadsheetGear.DupeUnique ctv;

					private readonly sg_珩 ctu = new sg_珩();

					SpreadsheetGear.DupeUnique SpreadsheetGear.IUniqueValues.DupeUnique
					{
						get
						{
							return this.쓹();
						}
						set
						{
							this.풅();
							if (this.쓹() != value)
							{
								this.쓹(value);
								this.핌();
							}
						}
					}

					internal 즣(sg_杹.nn.no A_0)
						: base(A_0)
					{
						// A new rule marks unique values until DupeUnique is changed.
						this.ctv = SpreadsheetGear.DupeUnique.Unique;
					}

					[SpecialName]
					internal SpreadsheetGear.DupeUnique 쓹()
					{
						return this.ctv;
					}

					[SpecialName]
					internal void 쓹(SpreadsheetGear.DupeUnique A_0)
					{
						this.ctv = A_0;
					}

					[SpecialName]
					internal override bool __n586dc23bbfa5baef56cda1b9()
					{
						return true;
					}

					internal override void 亙(sg_杹.nn.no.ny A_0)
					{
						sg_杹.nn.no.ny.즣 other = A_0 as sg_杹.nn.no.ny.즣;
						this.ctv = other.ctv;
					}

					internal override bool 你(sg_杹.nn.no.ny A_0)
					{
						sg_杹.nn.no.ny.즣 other = A_0 as sg_杹.nn.no.ny.즣;
						return this.ctv == other.ctv;
					}

					public override int GetHashCode()
					{
						return sg_詴.쐲((int)this.ctv);
					}
				}
			}
		}
	}
}
