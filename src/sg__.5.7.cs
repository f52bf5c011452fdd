/*
 * Defines three kinds of conditional-format rules: above or below average, top or bottom N, and
 * unique or duplicate values. Each kind can build an equivalent worksheet formula, write its own
 * attributes, and test a single cell directly against statistics. Small reader state objects parse
 * rule attributes and child elements into a ConditionalFormat; their methods are handed to the XML
 * reader as callbacks and keep counters and flags in fields between calls. FormatMatch is a
 * per-cell record keyed by row and column. DataValidationTable holds a sheet's data validations in
 * a growable array, and drops any validation that is left with no ranges after an edit.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
	internal partial class CellFlags : IComparer<CellFlags.ConditionalFormat>
	{
		internal partial class ConditionalFormat
		{
			internal abstract partial class ConditionalRule
			{
				internal partial class AboveAverageRule : ConditionalRule, IAboveAverage
				{
					/// <summary>
					/// Appends formula text that tests the range's first cell. Which form is built
					/// depends on 龻(), the same switch that decides whether 㨹 writes stdDev.
					/// </summary>
					internal override void 䊠(CellRange range, ref sg_ꝴ builder)
					{
						string address = Entry2.뜒().book.GetAddress(range.Row, range.Column);
						if (龻())
						{
							string text = range.GetAddress(true, true, ReferenceStyle.A1, false, null);
							string text2 = aboveAverage ? ">=" : "<=";
							// The sign follows the direction. For example, below average with
							// stdDevs 2 yields "<=" and "STDEVP(range)*(-2)".
							int num = aboveAverage ? stdDevs : (-stdDevs);
							builder.ꂪ("=(" + address + "-AVERAGE(" + text + "))" + text2 + "STDEVP(" + text + ")*(" + num + ")");
						}
						else
						{
							// With equalAverage an "=" is appended right after this operator,
							// turning ">" into ">=" and "<" into "<=".
							string text3 = aboveAverage ? ">" : "<";
							builder.ꂪ("=" + address + text3);
							if (equalAverage)
							{
								builder.ꂪ("=");
							}
							builder.ꂪ("AVERAGE( ");
							int num2 = range.AreaCount;
							// Every area of a multi-area range goes into one AVERAGE call,
							// separated by ", ". Each area is wrapped so that error and blank
							// cells become empty text instead of feeding their values into the
							// average.
							for (int i = 0; i < num2; i++)
							{
								if (i > 0)
								{
									builder.ꂪ(", ");
								}
								string text4 = range.GetArea(i).GetAddress(true, true, ReferenceStyle.A1, false, null);
								builder.ꂪ("IF(ISERROR(" + text4 + "), \"\", IF(ISBLANK(" + text4 + "), \"\", " + text4 + "))");
							}
							builder.ꂪ(")");
						}
					}

					/// <summary>
					/// Writes only attributes that differ from their defaults. aboveAverage is
					/// written only when false, and equalAverage is written only outside the stdDev
					/// form.
					/// </summary>
					internal override void 㨹(sg_툥 writer)
					{
						if (!aboveAverage)
						{
							writer.鳮("aboveAverage", false);
						}
						if (龻())
						{
							writer.鳮("stdDev", stdDevs);
						}
						else if (equalAverage)
						{
							writer.鳮("equalAverage", true);
						}
					}

					internal override bool 㡛(FormatMatch match)
					{
						double value = 0.0;
						// A cell is tested only when 鳮 yields a numeric value for it; otherwise
						// the rule does not match.
						if (鳮(match.GetRow(), match.GetColumn(), ref value))
						{
							sg_槖 statistics = base.黌();
							double num = statistics.ꆙ();
							// num is the divisor under the square root below, so a value under 1
							// returns false before any division takes place.
							if (num < 1.0)
							{
								return false;
							}
							double num2 = statistics.黌();
							// In the stdDev form the threshold moves off the mean by the root of
							// ꍷ()/num times the signed stdDevs. Example: mean 10, ꍷ 40, num 10,
							// stdDevs 1 gives 10 + 2 = 12 when above and 10 - 2 = 8 when below.
							num2 = ((!龻()) ? num2 : (num2 + Math.Sqrt(statistics.ꍷ() / num) * ((!aboveAverage) ? (-stdDevs) : stdDevs)));
							// equalAverage decides whether a value equal to the threshold matches,
							// in both forms.
							return aboveAverage ? (equalAverage ? (value >= num2) : (value > num2)) : (equalAverage ? (value <= num2) : (value < num2));
						}
						return false;
					}
				}

				/// <summary>
				/// Top or bottom N-items (or N-percent) rule. The constructor sets the defaults:
				/// top, rank 10, count mode.
				/// </summary>
				internal class Top10Rule : ConditionalRule, ITop10
				{
					private bool percent;

					private int rank;

					private TopBottom topBottom;

					bool ITop10.Percent
					{
						get
						{
							return IsPercent();
						}
						// Each interface setter calls 낉() first. It stores the value and calls 노()
						// only when the value actually changes.
						set
						{
							낉();
							if (IsPercent() != value)
							{
								SetPercent(value);
								노();
							}
						}
					}

					int ITop10.Rank
					{
						get
						{
							return GetRank();
						}
						set
						{
							낉();
							// The allowed rank range depends on the current percent mode: 1 to 100
							// in percent mode, 1 to 1000 otherwise. When switching modes, set
							// Percent before Rank.
							if (IsPercent())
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
							if (GetRank() != value)
							{
								SetRank(value);
								노();
							}
						}
					}

					TopBottom ITop10.TopBottom
					{
						get
						{
							return GetTopBottom();
						}
						set
						{
							낉();
							if (GetTopBottom() != value)
							{
								SetTopBottom(value);
								노();
							}
						}
					}

					internal Top10Rule(ConditionalFormat owner)
						: base(owner)
					{
						topBottom = TopBottom.Top;
						percent = false;
						rank = 10;
					}

					internal bool IsPercent()
					{
						return percent;
					}

					internal void SetPercent(bool value)
					{
						// Turning percent on clamps a rank above 100 down to 100, so the rank
						// stays valid. Turning it off leaves the rank unchanged.
						if ((percent = value) && rank > 100)
						{
							rank = 100;
						}
					}

					internal int GetRank()
					{
						return rank;
					}

					internal void SetRank(int value)
					{
						rank = value;
					}

					internal TopBottom GetTopBottom()
					{
						return topBottom;
					}

					internal void SetTopBottom(TopBottom value)
					{
						topBottom = value;
					}

					internal override bool 㖎()
					{
						return true;
					}

					/// <summary>
					/// source must be a Top10Rule; all three settings are copied from it.
					/// </summary>
					internal override void 㙽(ConditionalRule source)
					{
						Top10Rule other = source as Top10Rule;
						percent = other.percent;
						rank = other.rank;
						topBottom = other.topBottom;
					}

					/// <summary>
					/// Two rules are equal when percent, rank and direction all match. The same
					/// precondition on source applies.
					/// </summary>
					internal override bool 㝬(ConditionalRule source)
					{
						Top10Rule other = source as Top10Rule;
						return percent == other.percent && rank == other.rank && topBottom == other.topBottom;
					}

					public override int GetHashCode()
					{
						// percent is mixed into the hash as 3 or 2 rather than as a bool.
						return sg_繠.鳮((int)topBottom, rank, percent ? 3 : 2);
					}

					internal override void 䊠(CellRange range, ref sg_ꝴ builder)
					{
						string address = Entry2.뜒().book.GetAddress(range.Row, range.Column);
						string address2 = range.GetAddress(true, true, ReferenceStyle.A1, false, null);
						switch (topBottom)
						{
						case TopBottom.Bottom:
							if (percent)
							{
								// Percent form: INT(COUNT*rank%) picks a position, falling back to
								// MIN when that position is 0. Example: 20 numbers at 10% gives
								// SMALL(range,2); 5 numbers gives INT(0.5)=0, so MIN is used.
								builder.ꂪ("=IF(INT(COUNT(" + address2 + ")*" + rank + "%)>0,SMALL(" + address2 + ",INT(COUNT(" + address2 + ")*" + rank + "%)),MIN( " + address2 + "))>=" + address);
							}
							else
							{
								// MIN(rank, COUNT) keeps SMALL within bounds when rank is larger
								// than the number of values.
								builder.ꂪ("=SMALL((" + address2 + "),MIN( " + rank + ",COUNT(" + address2 + ")))>=" + address);
							}
							break;
						// Any value other than Bottom, including Top, builds the LARGE/MAX form.
						default:
							if (percent)
							{
								builder.ꂪ("=IF(INT(COUNT(" + address2 + ")*" + rank + "%)>0,LARGE(" + address2 + ",INT(COUNT(" + address2 + ")*" + rank + "%)),MAX( " + address2 + "))<=" + address);
							}
							else
							{
								builder.ꂪ("=LARGE((" + address2 + "),MIN( " + rank + ",COUNT(" + address2 + ")))<=" + address);
							}
							break;
						}
					}

					/// <summary>
					/// bottom is written only for Bottom and percent only when set; rank is always
					/// written.
					/// </summary>
					internal override void 㨹(sg_툥 writer)
					{
						if (topBottom == TopBottom.Bottom)
						{
							writer.鳮("bottom", true);
						}
						writer.鳮("rank", rank);
						if (percent)
						{
							writer.鳮("percent", true);
						}
					}

					internal override bool 㡛(FormatMatch match)
					{
						double value = 0.0;
						if (鳮(match.GetRow(), match.GetColumn(), ref value))
						{
							// The statistics supply the threshold value for this rank, mode and
							// direction. A value equal to the threshold matches in either
							// direction.
							double num = base.黌().鳮(GetRank(), percent, topBottom == TopBottom.Top);
							return (topBottom != TopBottom.Top) ? (value <= num) : (value >= num);
						}
						return false;
					}
				}

				internal class UniqueValuesRule : ConditionalRule, IUniqueValues
				{
					private DupeUnique dupeUnique;

					/// <summary>
					/// A single counter owned by the rule, reused by every 㡛 call that takes the
					/// non-numeric path.
					/// </summary>
					private readonly sg_捍 valueCounter = new sg_捍();

					DupeUnique IUniqueValues.DupeUnique
					{
						get
						{
							return GetDupeUnique();
						}
						set
						{
							낉();
							if (GetDupeUnique() != value)
							{
								SetDupeUnique(value);
								노();
							}
						}
					}

					internal UniqueValuesRule(ConditionalFormat owner)
						: base(owner)
					{
						dupeUnique = DupeUnique.Unique;
					}

					internal DupeUnique GetDupeUnique()
					{
						return dupeUnique;
					}

					internal void SetDupeUnique(DupeUnique value)
					{
						dupeUnique = value;
					}

					internal override bool 㖎()
					{
						return true;
					}

					internal override void 㙽(ConditionalRule source)
					{
						UniqueValuesRule other = source as UniqueValuesRule;
						dupeUnique = other.dupeUnique;
					}

					internal override bool 㝬(ConditionalRule source)
					{
						UniqueValuesRule other = source as UniqueValuesRule;
						return dupeUnique == other.dupeUnique;
					}

					public override int GetHashCode()
					{
						return sg_繠.鳮((int)dupeUnique);
					}

					internal override void 䊠(CellRange range, ref sg_ꝴ builder)
					{
						string address = Entry2.뜒().book.GetAddress(range.Row, range.Column);
						// Sums COUNTIF of the first cell over every area, compares the sum with
						// "=1" for unique or ">1" for duplicate, and excludes blank cells. Example
						// with two areas: =AND(COUNTIF(a1, c)+COUNTIF(a2, c)=1,NOT(ISBLANK(c))).
						builder.ꂪ("=AND(");
						int num = range.AreaCount;
						for (int i = 0; i < num; i++)
						{
							if (i > 0)
							{
								builder.ꂪ("+");
							}
							string address2 = range.GetArea(i).GetAddress(true, true, ReferenceStyle.A1, false, null);
							builder.ꂪ("COUNTIF(" + address2 + ", " + address + ")");
						}
						string text = (dupeUnique != DupeUnique.Duplicate) ? "=" : ">";
						builder.ꂪ(text + "1,NOT(ISBLANK(" + address + ")))");
					}

					internal override bool 㡛(FormatMatch match)
					{
						double value = 0.0;
						int row = match.GetRow();
						int column = match.GetColumn();
						if (鳮(row, column, ref value))
						{
							List2<double> values = base.鳮(true);
							// flag is set when position num is the last in the list or the next
							// element differs from value. Unique returns flag; Duplicate returns
							// its negation.
							int num = ArrayUtil.鳮(values, value);
							bool flag = num + 1 == values.ꜳ() || values.ꆙ(num + 1) != value;
							return (dupeUnique != DupeUnique.Unique) ? (!flag) : flag;
						}
						// Non-numeric cells are counted through valueCounter instead. If 맟() is
						// true after loading, the cell never matches.
						FormatEntry entry = Entry2.ꕕ();
						valueCounter.鳮(entry.똣(), row, column);
						if (valueCounter.맟())
						{
							return false;
						}
						꾚().鳮(entry.ꜳ(), valueCounter);
						// A count of exactly 1 matches Unique; any other count matches Duplicate.
						return (valueCounter.鳮() == 1) == (dupeUnique == DupeUnique.Unique);
					}
				}
			}

			/// <summary>
			/// Holds the state for reading one rule element. ReadAttribute and ReadElement are
			/// called back by the reader. typeMatches is combined with &amp;= across calls, and
			/// formulaIndex counts formula children seen so far.
			/// </summary>
			private sealed class RuleAttributeReader
			{
				public sg_턶 reader;

				public bool typeMatches;

				public ConditionalFormat rule;

				public int formulaIndex;

				public int rowIndex;

				public int columnIndex;

				internal void ReadAttribute()
				{
					string key;
					switch (key = reader.똣())
					{
					case "type":
						typeMatches &= rule.ReadRuleType(reader);
						break;
					case "dxfId":
						// dxfId is resolved to a format from the workbook's table by index. 㷵()
						// and rule.鳮() are then called on the result.
						rule.Format = reader.ꑦ().baa.Ꙅ.鳮(reader.쪭());
						rule.Format.㷵();
						rule.鳮();
						break;
					case "priority":
						// The priority is stored on the rule and also passed to the owner.
						rule.Owner.龻(rule.Priority = reader.쪭());
						break;
					case "stopIfTrue":
						rule.StopIfTrue2 = reader.쟠();
						break;
					case "aboveAverage":
						// Each attribute that belongs to a particular rule kind first sets the
						// rule's condition type through rule.鳮, then writes into that kind's data.
						rule.鳮(FormatConditionType.AboveAverageCondition);
						rule.GetAboveAverageData().鳮(reader.쟠());
						break;
					case "percent":
						rule.鳮(FormatConditionType.Top10);
						rule.꺫().SetPercent(reader.쟠());
						break;
					case "bottom":
						rule.鳮(FormatConditionType.Top10);
						rule.꺫().SetTopBottom(TopBottom.Bottom);
						break;
					case "operator":
						rule.龻(reader);
						break;
					case "text":
						rule.鷝(reader);
						break;
					case "timePeriod":
						rule.黌(reader);
						break;
					case "rank":
						rule.鳮(FormatConditionType.Top10);
						rule.꺫().SetRank((int)reader.첋());
						break;
					case "stdDev":
						rule.鳮(FormatConditionType.AboveAverageCondition);
						// Calls 鷝(true) as well as storing the count. The extension reader below
						// stores only the count.
						rule.GetAboveAverageData().鷝(true);
						rule.GetAboveAverageData().鷝((int)reader.첋());
						break;
					case "equalAverage":
						rule.鳮(FormatConditionType.AboveAverageCondition);
						rule.GetAboveAverageData().鷝(reader.쟠());
						break;
					default:
						// Unknown attributes are skipped.
						reader.셗();
						break;
					}
				}

				internal void ReadElement()
				{
					if (typeMatches)
					{
						string key;
						switch (key = reader.뜒())
						{
						case "formula":
							// The first two formula children become formulas 1 and 2, read with
							// the stored row and column. A third clears typeMatches, so every
							// later child goes to the skip branch.
							switch (formulaIndex++)
							{
							case 0:
								rule.鳮(reader, 1, rowIndex, columnIndex);
								break;
							case 1:
								rule.鳮(reader, 2, rowIndex, columnIndex);
								break;
							case 2:
								typeMatches = false;
								reader.뮽();
								break;
							default:
								reader.ꂪ();
								break;
							}
							break;
						case "colorScale":
							rule.GetColorScaleData().鳮(reader);
							break;
						case "dataBar":
							rule.곍().鷝(reader);
							break;
						case "iconSet":
							rule.궼().鷝(reader);
							break;
						case "extLst":
							rule.鳮(reader);
							break;
						default:
							reader.씓();
							break;
						}
					}
					else
					{
						// Once typeMatches is false, every remaining child element is skipped.
						reader.뮽();
					}
				}
			}

			/// <summary>
			/// Reads the attributes of a rule from an extension list. It differs from
			/// RuleAttributeReader in recording hasPriority, storing "id" in ItemText, ignoring
			/// activePresent, and not calling 鷝(true) for stdDev.
			/// </summary>
			private sealed class ExtendedRuleReader
			{
				public sg_턶 reader;

				public bool typeMatches;

				public ConditionalFormat rule;

				public bool hasPriority;

				internal void ReadAttribute()
				{
					string key;
					switch (key = reader.똣())
					{
					case "type":
						typeMatches &= rule.ReadRuleType(reader);
						break;
					case "priority":
						hasPriority = true;
						rule.Owner.龻(rule.Priority = reader.쪭());
						break;
					case "stopIfTrue":
						rule.StopIfTrue2 = reader.쟠();
						break;
					case "aboveAverage":
						rule.鳮(FormatConditionType.AboveAverageCondition);
						rule.GetAboveAverageData().鳮(reader.쟠());
						break;
					case "percent":
						rule.鳮(FormatConditionType.Top10);
						rule.꺫().SetPercent(reader.쟠());
						break;
					case "bottom":
						rule.鳮(FormatConditionType.Top10);
						rule.꺫().SetTopBottom(TopBottom.Bottom);
						break;
					case "operator":
						rule.龻(reader);
						break;
					case "text":
						rule.鷝(reader);
						break;
					case "timePeriod":
						rule.黌(reader);
						break;
					case "rank":
						rule.鳮(FormatConditionType.Top10);
						rule.꺫().SetRank((int)reader.첋());
						break;
					case "stdDev":
						rule.鳮(FormatConditionType.AboveAverageCondition);
						rule.GetAboveAverageData().鷝((int)reader.첋());
						break;
					case "equalAverage":
						rule.鳮(FormatConditionType.AboveAverageCondition);
						rule.GetAboveAverageData().鷝(reader.쟠());
						break;
					case "id":
						rule.ItemText = reader.칩();
						break;
					default:
						reader.셗();
						break;
					case "activePresent":
						break;
					}
				}
			}

			/// <summary>
			/// Reads the children of an extension rule. Up to two "f" elements are kept as text in
			/// firstFormula and secondFormula; a third ends the block, and everything after it is
			/// skipped.
			/// </summary>
			private sealed class FormulaRuleReader
			{
				public bool inFormulaBlock;

				public sg_턶 reader;

				public int formulaCount;

				public string firstFormula;

				public string secondFormula;

				public ConditionalFormat rule;

				internal void ReadElement()
				{
					if (inFormulaBlock)
					{
						string key;
						sg_灟 format;
						switch (key = reader.뜒())
						{
						case "f":
							switch (formulaCount++)
							{
							case 0:
								firstFormula = reader.꺫();
								break;
							case 1:
								secondFormula = reader.꺫();
								break;
							case 2:
								inFormulaBlock = false;
								reader.뮽();
								break;
							default:
								reader.ꂪ();
								break;
							}
							break;
						case "dxf":
							// Builds a fresh format, reads it from the element, then continues
							// with whatever instance ꂪ returns for it before calling 㷵 and
							// attaching it to the rule.
							format = rule.렁().쌵().bob();
							format.鳮(reader);
							format = rule.렁().쌵().ꂪ(format);
							format.㷵();
							rule.Format = format;
							rule.鳮();
							break;
						case "colorScale":
							rule.GetColorScaleData().鷝(reader);
							break;
						case "dataBar":
							rule.곍().黌(reader);
							break;
						case "iconSet":
							rule.궼().黌(reader);
							break;
						case "extLst":
							// Nested extension lists are skipped at this level.
							reader.뮽();
							break;
						default:
							reader.씓();
							break;
						}
					}
					else
					{
						reader.뮽();
					}
				}
			}

			private sealed class ExtensionListReader
			{
				public sg_턶 reader;

				public ConditionalFormat rule;

				internal void ReadElement()
				{
					// A new uriReader is made on each call, so extensionKind starts at ReadMode.鳮
					// for every "ext" element.
					ExtensionUriReader uriReader = new ExtensionUriReader
					{
						owner = this
					};
					string text = reader.뜒();
					if (text == "ext")
					{
						uriReader.extensionKind = ReadMode.鳮;
						reader.鳮(new sg_ャ(uriReader.ReadAttribute));
						// Only an "ext" element whose uri matched switches the reader to
						// ReadExtensionElement; any other "ext" element is skipped.
						if (uriReader.extensionKind == ReadMode.黌)
						{
							reader.鷝(sg_콘.덖, new sg_ャ(ReadExtensionElement));
							return;
						}
						reader.뮽();
					}
					else
					{
						reader.ꂪ();
					}
				}

				internal void ReadExtensionElement()
				{
					string text = reader.뜒();
					if (text == "id")
					{
						// Stores the id text in ItemText and passes the rule to reader.ꆙ().鳮.
						rule.ItemText = reader.콘();
						reader.ꆙ().鳮(rule);
					}
					else
					{
						reader.씓();
					}
				}
			}

			private sealed class ExtensionUriReader
			{
				public ReadMode extensionKind;

				public ExtensionListReader owner;

				/// <summary>
				/// Looks only at the uri attribute, and sets extensionKind to ReadMode.黌 when it
				/// equals the one URI accepted. Other attributes are skipped.
				/// </summary>
				internal void ReadAttribute()
				{
					string text = owner.reader.똣();
					if (text == "uri")
					{
						text = owner.reader.칩();
						if (text == "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}")
						{
							extensionKind = ReadMode.黌;
						}
					}
					else
					{
						owner.reader.셗();
					}
				}
			}

			internal enum ElementState
			{
				None,
				Open,
				Closed
			}
		}

		/// <summary>
		/// One record per cell, keyed only by row and column. The remaining fields carry that
		/// cell's result, such as color, bar limits and icon.
		/// </summary>
		internal class FormatMatch : sg_箓, sg_粂<FormatMatch>
		{
			private int row;

			private short column;

			internal bool isEnabled;

			internal Color color;

			internal double minimum;

			internal double maximum;

			internal bool isPercent;

			internal bool isReverse;

			internal Icon icon;

			/// <summary>
			/// Created on the first AddRule call, so it stays null for a match that has no rules.
			/// </summary>
			private List2<ConditionalFormat> rules;

			internal int GetRow()
			{
				return row;
			}

			internal int GetColumn()
			{
				return column;
			}

			internal List2<ConditionalFormat> GetRules()
			{
				return rules;
			}

			internal FormatMatch()
			{
			}

			internal FormatMatch(int row, int column)
			{
				SetPosition(row, column);
			}

			internal void AddRule(ConditionalFormat rule)
			{
				if (rules == null)
				{
					rules = new List2<ConditionalFormat>(1);
				}
				rules.鳮(rule);
			}

			public override int GetHashCode()
			{
				// Example: column 2, row 5 gives 2 * 1048576 + 5 = 2097157. Equality in 甊 also
				// uses only row and column.
				return column * 1048576 + row;
			}

			public bool 甊(FormatMatch other)
			{
				return row == other.row && column == other.column;
			}

			internal void SetPosition(int row, int column)
			{
				this.row = row;
				// The column is narrowed to short; sheet columns up to 16383 fit.
				this.column = (short)column;
			}

			internal class MatchCache : sg_統<FormatMatch>.ElementBase
			{
				private FormatMatch probeKey = new FormatMatch();

				internal MatchCache()
					: base(7)
				{
				}

				/// <summary>
				/// Overwrites the one probeKey on every call and searches with it, so a lookup
				/// allocates no key.
				/// </summary>
				internal FormatMatch Lookup(int row, int column)
				{
					probeKey.SetPosition(row, column);
					return ꍷ(probeKey);
				}
			}
		}

		internal struct ConditionalState
		{
			internal List2<ConditionalFormat> rules;

			internal sg_ἦ<FormatMatch.MatchCache> matchCaches;

			internal FormatMatch.MatchCache matchCache;

			internal CellFlag leftFlags;

			internal CellFlag rightFlags;

			/// <summary>
			/// Has an empty body and is compiled in only when DEBUG is defined.
			/// </summary>
			[System.Diagnostics.Conditional("DEBUG")]
			internal void CheckPosition(int row, int column)
			{
			}

			internal bool HasLeftFlags()
			{
				return leftFlags != CellFlag.None;
			}
		}

		[Flags]
		internal enum CellFlag : ushort
		{
			None = 0x0,
			Bit0 = 0x1,
			Bit1 = 0x2,
			Bit2 = 0x4,
			Bit3 = 0x8,
			Bit4 = 0x10,
			Bit5 = 0x20,
			Bit6 = 0x40,
			Bit7 = 0x80,
			Bit8 = 0x100,
			/// <summary>
			/// The combined members equal the OR of named bits; for example, Bits0And7 is Bit0 |
			/// Bit7.
			/// </summary>
			Bits0And7 = 0x81,
			Bits5And6 = 0x60,
			Bits4To8 = 0x1F0,
			LowNibble = 0xF,
			AllBits = 0xFFFF
		}

		private sealed class ConditionalFormattingReader
		{
			public sg_턶 reader;

			public CellFlags owner;

			internal void ReadElement()
			{
				string key;
				// Each conditionalFormatting child is passed to owner.鳮; any other element is
				// skipped.
				if ((key = reader.뜒()) == "conditionalFormatting")
				{
					owner.鳮(reader);
				}
				else
				{
					reader.씓();
				}
			}
		}

		private enum FormatResultFlags : uint
		{
			None,
			Matched,
			Unmatched
		}
	}

	internal partial class DataValidationTable
	{
		private ValidationFlags Mode;

		/// <summary>
		/// ShapeRow and ShapeColumn are written as xWindow and yWindow. ShapeId -1 means no
		/// drop-down shape is linked.
		/// </summary>
		private int ShapeRow;

		private int ShapeColumn;

		private int ShapeId;

		private sg_㙽.DrawingObject dropDown;

		private int count;

		private DataValidation[] items;

		private sg_呝 sheet;

		internal DataValidationTable(sg_呝 sheet)
		{
			this.sheet = sheet;
			Mode = ValidationFlags.黌;
			ShapeId = -1;
		}

		internal void ResetIndexes()
		{
			for (int i = 0; i < count; i++)
			{
				items[i].ResetIndex();
			}
		}

		internal void Add(DataValidation validation)
		{
			if (items == null || count == items.Length)
			{
				// Capacity grows to max(3, count*17/10): 3 becomes 5, 5 becomes 8, and 10 becomes
				// 17.
				DataValidation[] array = new DataValidation[Math.Max(3, count * 17 / 10)];
				if (items != null)
				{
					ArrayUtil.鳮(items, array, count);
				}
				items = array;
			}
			items[count++] = validation;
		}

		internal void ReleaseDropDown(sg_㙽.DrawingObject drawing)
		{
			// Clears the field only when it holds this exact drawing instance.
			if (ReferenceEquals(dropDown, drawing))
			{
				dropDown = null;
			}
		}

		internal bool TryAttachDropDown(sg_㙽.DrawingObject drawing)
		{
			// Attaches the drawing only when its id equals ShapeId and no drop-down is attached
			// yet.
			if (ShapeId == drawing.뽹() && dropDown == null)
			{
				dropDown = drawing;
				return true;
			}
			return false;
		}

		internal void ClearArea(int row1, int column1, int row2, int column2)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				validation.鷝(row1, column1, row2, column2);
				if (!validation.HasRanges())
				{
					// RemoveAt shifts later items down, so i is stepped back to visit the item
					// that moved into slot i. The other update loops below do the same.
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void Update(sg_쟠 change)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				validation.鳮(change);
				if (!validation.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void RemoveAll(sg_呝 owner)
		{
			while (count != 0)
			{
				// Calls 꺫 on each item from the end while counting down to zero.
				items[--count].꺫();
			}
		}

		internal void CopyFrom(DataValidationTable source)
		{
			Mode = source.Mode;
			ShapeRow = source.ShapeRow;
			ShapeColumn = source.ShapeColumn;
			ShapeId = source.ShapeId;
			// count is incremented from its current value and the array is sized to source.count,
			// so the target table must be empty.
			items = new DataValidation[source.count];
			if (source.count != 0)
			{
				// The whole sheet, rows 0 to 1048575 and columns 0 to 16383, is used as both the
				// source and the target area.
				global::CellRange all = new global::CellRange(0, 0, 1048575, 16383);
				sg_啌.䕭 context = new sg_啌.䕭(source.sheet, sheet, false, all, all, true, false);
				for (int i = 0; i < source.count; i++)
				{
					items[i] = new DataValidation(sheet);
					items[i].鳮(context, source.items[i], true);
					count++;
				}
			}
		}

		internal void CopyRange(sg_啌.䕭 context, DataValidationTable source, int sourceRow1, int sourceColumn1, int sourceRow2, int sourceColumn2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2)
		{
			// num is read before the loop. Only validations that overlap the source block, as
			// tested by 黌, are processed.
			int num = source.count;
			if (num != 0)
			{
				if (context == null)
				{
					context = new sg_啌.䕭(source.sheet, sheet, false, new global::CellRange(sourceRow1, sourceColumn1, sourceRow2, sourceColumn2), new global::CellRange(targetRow1, targetColumn1, targetRow2, targetColumn2), false, false);
				}
				for (int i = 0; i < num; i++)
				{
					DataValidation validation = source.items[i];
					if (validation.黌(sourceRow1, sourceColumn1, sourceRow2, sourceColumn2))
					{
						DataValidation target = validation;
						// Within the same table the existing validation is extended in place. From
						// another table a copy is built with context and added first.
						if (source != this)
						{
							target = new DataValidation(sheet);
							target.鳮(context, validation, false);
							Add(target);
						}
						target.鳮(validation, sourceRow1, sourceColumn1, sourceRow2, sourceColumn2, targetRow1, targetColumn1, targetRow2, targetColumn2);
					}
				}
			}
		}

		internal void RemoveAt(int index)
		{
			// The removed item gets 꺫, later items shift down by one, and the freed last slot is
			// nulled.
			items[index].꺫();
			if (index + 1 < count)
			{
				ArrayUtil.鳮(items, index + 1, items, index, count - (index + 1));
			}
			items[--count] = null;
		}

		internal void ApplyShift(int arg0, int arg1, int arg2, int arg3, int arg4, int arg5)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				validation.鳮(arg0, arg1, arg2, arg3, arg4, arg5);
				if (!validation.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void Relocate(sg_啌.䑾 update)
		{
			sg_쟠 change = null;
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				validation.鳮(update, ref change);
				if (!validation.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal DataValidation FindValidation(CellRange range, out bool coversRange)
		{
			// Stays true when nothing overlaps, in which case null is returned. Otherwise it
			// reports whether the first overlapping validation fully covers the range.
			coversRange = true;
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				if (validation.黌(range))
				{
					coversRange = validation.鷝(range);
					return validation;
				}
			}
			return null;
		}

		internal void ApplyShiftBack(int arg0, int arg1, int arg2, int arg3, int arg4, int arg5)
		{
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				validation.鷝(arg0, arg1, arg2, arg3, arg4, arg5);
				if (!validation.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal bool AllCover(CellRange range)
		{
			// Checks every validation with no early exit. The result is false if any overlapping
			// validation fails to cover the range.
			bool result = true;
			for (int i = 0; i < count; i++)
			{
				DataValidation validation = items[i];
				if (validation.黌(range) && !validation.鷝(range))
				{
					result = false;
				}
			}
			return result;
		}

		internal void ApplyTo(DataValidation validation, CellRange range)
		{
			FindOrAdd(validation).鳮(range);
		}

		internal void ApplyToColumn(DataValidation validation, int row, int column, int rowCount)
		{
			DataValidation target = FindOrAdd(validation);
			// Covers rows row through row+rowCount-1 in a single column; for example, row 4 with
			// rowCount 3 covers rows 4 to 6.
			target.鳮(row, column, row + rowCount - 1, column);
		}

		internal DataValidation FindOrAdd(DataValidation validation)
		{
			for (int i = 0; i != count; i++)
			{
				DataValidation existing = items[i];
				// When an equal validation already exists, the passed one gets 꺫 and the existing
				// one is returned, so callers must use the return value.
				if (existing.鷝(validation))
				{
					validation.꺫();
					validation = existing;
					return validation;
				}
			}
			Add(validation);
			return validation;
		}

		internal void ReadHeader(sg_姷 reader)
		{
			if (reader.꾚().셗())
			{
				// The array is sized to the declared count. ReadItem fills it without growing, so
				// no more items may be read than the header declares.
				Mode = (ValidationFlags)reader.맟();
				ShapeRow = reader.렁();
				ShapeColumn = reader.렁();
				ShapeId = reader.렁();
				int num = reader.렁();
				items = new DataValidation[num];
			}
		}

		internal void ReadXml(sg_턶 reader, bool flag)
		{
			DataValidationsReader state = new DataValidationsReader
			{
				Reader = reader,
				Validations = this,
				黌 = flag
			};
			if (sheet.book.셗())
			{
				// Attributes and child elements are routed to the DataValidationsReader callbacks.
				// If no item was read afterwards, ꂪ is called. When book.셗() is false, the element
				// is skipped instead.
				state.Reader.鳮(new sg_ャ(state.鳮));
				state.Reader.黌(new sg_ャ(state.鷝));
				if (count < 1)
				{
					state.Reader.ꂪ();
				}
			}
			else
			{
				state.Reader.뮽();
			}
		}

		internal void WriteXml(sg_툥 writer)
		{
			int num = count;
			// Nothing is written for an empty table. xWindow and yWindow are written only when
			// either of them is non-zero.
			if (num != 0)
			{
				writer.鷝("dataValidations");
				if ((ShapeRow | ShapeColumn) != 0)
				{
					writer.鳮("xWindow", ShapeRow);
					writer.鳮("yWindow", ShapeColumn);
				}
				writer.鳮("count", num);
				for (int i = 0; i < num; i++)
				{
					items[i].鳮(writer);
				}
				writer.ꍷ();
			}
		}

		internal void ReadItem(sg_姷 reader)
		{
			if (reader.꾚().셗())
			{
				DataValidation validation = new DataValidation(sheet);
				validation.鳮(reader);
				items[count++] = validation;
			}
		}
	}
}
