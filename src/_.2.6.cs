/*
 * Evaluates, renders, compares and serializes one conditional formatting rule within a worksheet.
 * 査(nq) decides whether the rule applies to a cell, either by evaluating formula 1 (cbb) or by
 * comparing the cell's value with one or two formula operands. The font, number-format and fill
 * merge methods copy only the attributes whose pending flags are still set, then clear those
 * flags, so a value copied by an earlier call is not overwritten by a later one. Readers map
 * attribute text onto the type, operator and time period, and two writers emit cfRule elements
 * that share one lazily created id from 概().
 */
using FormatConditionOperator = SpreadsheetGear.FormatConditionOperator;
using gX_TimePeriods = SpreadsheetGear.TimePeriods;
using gX_UnderlineStyle = SpreadsheetGear.UnderlineStyle;
using gX_ContainsOperator = SpreadsheetGear.ContainsOperator;
using gX_FormatConditionType = SpreadsheetGear.FormatConditionType;
using gX_DupeUnique = SpreadsheetGear.DupeUnique;
using gX_ReferenceStyle = SpreadsheetGear.ReferenceStyle;
using gX_FormatConditionOperator = SpreadsheetGear.FormatConditionOperator;

internal partial class sg_炌
{
	internal partial class mq
	{
		internal partial class mr
		{
			/// <summary>
			/// Returns whether the rule matches the cell, and the rule type picks the test.
			/// Expression-like types match when formula 1 evaluates without 樛() and converts to
			/// true. Color scale, data bar and icon set rules ask the extension cbe, but only when
			/// formula 1 is missing or converts to true. Top10, unique and above-average rules
			/// always ask cbe. Every other type, including CellValue, compares the cell value with
			/// the operands.
			/// </summary>
			internal bool 査(nq cell)
			{
				int row = cell.栝();
				int column = cell.栮();
				sg_炌 worksheet = cbd.槆();
				sg_犛 workbook = worksheet.浭();
				sg_犛.wb state = workbook.槗();
				bool result = false;
				gX_FormatConditionType type = 棩();
				switch (type)
				{
					case gX_FormatConditionType.Expression:
					case gX_FormatConditionType.TextString:
					case gX_FormatConditionType.BlanksCondition:
					case gX_FormatConditionType.TimePeriod:
					case gX_FormatConditionType.NoBlanksCondition:
					case gX_FormatConditionType.ErrorsCondition:
					case gX_FormatConditionType.NoErrorsCondition:
						// When formula 1 is missing, these types never match.
						if (cbb.査() != null)
						{
							sg_炝.臲 value = workbook.査
								(
									worksheet,
									cbb.査(),
									row,
									column,
									true
								);
							bool isTrue = value.栿(ref state.dkn, false);
							result = !value.樛() & isTrue;
						}
						break;
					case gX_FormatConditionType.ColorScale:
					case gX_FormatConditionType.Databar:
					case gX_FormatConditionType.IconSets:
						// A present formula 1 works as a gate: if it yields 樛() or false, the
						// break leaves result false and cbe.溎 is not consulted.
						bool isActive = false;
						if (cbb.査() != null)
						{
							sg_炝.臲 value = workbook.査
								(
									worksheet
									, cbb.査()
									, row
									, column
									, true
								);
							isActive = value.栿(ref state.dkn, false);
							if (value.樛() || !isActive)
							{
								break;
							}
						}
						result = cbe.溎(cell);
						break;
					case gX_FormatConditionType.Top10:
					case gX_FormatConditionType.UniqueValues:
					case gX_FormatConditionType.AboveAverageCondition:
						result = cbe.溎(cell);
						break;
					default:
						// 氪() and the 毦() at the end of this case bracket a value taken from
						// state.dkn. 毦() runs on every path through the case, including when 樛()
						// rejects the cell value.
						state.dkn.氪();
						sg_炝.臲 cellValue = state.dkn.棩();
						worksheet.概(column).査
							(
								row,
							   (sg_炝.瀕)cellValue,
							   false
							);
						if (!cellValue.樛())
						{
							bool isError = false;
							// The comparison is computed before isError is checked. If formula 1
							// failed to evaluate, result stays false for every operator.
							sg_炝.臲 operand = 査(cbb.査(), row, column, ref isError);
							int comparison = cellValue.査(ref state.dkn, operand);
							if (!isError)
							{
								// The operator mapping below shows that a positive comparison
								// means the cell value is greater than the operand, zero means
								// equal, and negative means less.
								gX_FormatConditionOperator op = 梃();
								switch (op)
								{
									case FormatConditionOperator.Between:
									case FormatConditionOperator.NotBetween:
										operand = 査(cbc.査(), row, column, ref isError);
										if (!isError)
										{
											int secondComparison = cellValue.査(ref state.dkn, operand);
											// The bounds may come in either order. With cell 5 and
											// bounds 1 and 10: comparison > 0 and secondComparison
											// < 0, so the first clause holds. With bounds 10 and
											// 1: comparison < 0 and secondComparison > 0, so the
											// second clause holds. With cell 20 and bounds 1 and
											// 10, both comparisons are positive, so neither clause
											// holds and the value is out of range.
											bool inRange = comparison >= 0 && secondComparison <= 0 || secondComparison >= 0 && !(comparison > 0);
											result = 梃() == FormatConditionOperator.Between ? inRange : !inRange;
										}
										break;
									case FormatConditionOperator.Equal:
										result = (comparison == 0);
										break;
									case FormatConditionOperator.Greater:
										result = (comparison > 0);
										break;
									case FormatConditionOperator.GreaterEqual:
										result = (comparison >= 0);
										break;
									case FormatConditionOperator.Less:
										result = (comparison < 0);
										break;
									case FormatConditionOperator.LessEqual:
										result = (comparison <= 0);
										break;
									case FormatConditionOperator.NotEqual:
										result = (comparison != 0);
										break;
								}
							}
						}
						state.dkn.毦();
						break;
				}
				return result;
			}

			/// <summary>
			/// Evaluates an operand formula at the given cell. hasError is only ever set to true
			/// here and never reset, so the caller must start it as false. For a null formula, the
			/// value comes from state.dkn after 検() is called on it, inside a 氪()/毦() pair.
			/// </summary>
			internal sg_炝.臲 査
				(
					sg_炝.sw formula,
					int row,
					int column,
					ref bool hasError
				)
			{
				sg_炝.臲 value;
				sg_炌 worksheet = cbd.槆();
				sg_犛 workbook = worksheet.浭();
				sg_犛.wb state = workbook.槗();
				if (formula != null)
				{
					value = workbook.査
						(
							worksheet,
							formula,
							row,
							column,
							true
						);
					// The error is read from the workbook state after evaluation, not from the
					// returned value.
					if (state.dkn.槗())
					{
						hasError = true;
					}
				}
				else
				{
					state.dkn.氪();
					value = state.dkn.棩();
					value.検();
					state.dkn.毦();
				}
				return value;
			}

			/// <summary>
			/// Gives the display text of formula 1, but only for color scale, data bar and icon set
			/// rules. Every other type yields an empty string.
			/// </summary>
			internal string 査(int row, int column)
			{
				gX_FormatConditionType type = cba;
				switch (type)
				{
					case gX_FormatConditionType.ColorScale:
					case gX_FormatConditionType.Databar:
					case gX_FormatConditionType.IconSets:
						// Passing false selects display form: a leading '=' and the reference
						// style from shared.榓().
						return 査
							(
								cbb.査()
								, row
								, column
								, false
							)
							.ToString();
					default:
						return string.Empty;
				}
			}

			/// <summary>
			/// Gives the display text of formula 1 for CellValue and the expression-like types.
			/// Other types yield an empty string.
			/// </summary>
			internal string 栌(int row, int column)
			{
				gX_FormatConditionType type = cba;
				switch (type)
				{
					case gX_FormatConditionType.CellValue:
					case gX_FormatConditionType.Expression:
					case gX_FormatConditionType.TextString:
					case gX_FormatConditionType.BlanksCondition:
					case gX_FormatConditionType.TimePeriod:
					case gX_FormatConditionType.NoBlanksCondition:
					case gX_FormatConditionType.ErrorsCondition:
					case gX_FormatConditionType.NoErrorsCondition:
						return 査
							(
								cbb.査()
								, row
								, column
								, false
							)
							.ToString();
					default:
						return string.Empty;
				}
			}

			/// <summary>
			/// Only CellValue rules expose formula 2 this way, because they use it as the upper
			/// bound of Between and NotBetween.
			/// </summary>
			internal string 栝(int row, int column)
			{
				if (cba == gX_FormatConditionType.CellValue)
				{
					return
						査(
							cbc.査()
						   , row
						   , column
						   , false
						)
						.ToString();
				}
				else
				{
					return string.Empty;
				}
			}

			/// <summary>
			/// Writes the formula text into the worksheet's shared buffer coh.ean and returns that
			/// buffer itself. The buffer is truncated to length 0 first, so each call replaces the
			/// text left by the previous one.
			/// </summary>
			internal sg_皆 査
				(
					sg_炝.sw formula
					, int row
					, int column
					, bool a1Style
				)
			{
				sg_炌 worksheet = cbd.槆();
				sg_督 shared = worksheet.coh;
				shared.ean.桐(0);
				if (formula != null)
				{
					formula.槆();
					// The '=' prefix is added only in display form. In A1 form the text stays bare
					// and the reference style is forced to A1.
					if (!a1Style)
					{
						shared
							.ean
							.栮('=');
					}
					if (formula != null)
					{
						gX_ReferenceStyle referenceStyle;
						if (a1Style)
						{
							referenceStyle = gX_ReferenceStyle.A1;
						}
						else
						{
							referenceStyle = shared.榓();
						}
						shared.eai.査
							(
								ref shared.eai.槗().dkn
								, worksheet
								, row
								, column
								, formula
								, referenceStyle
								, ref shared.ean
							);
					}
					// An empty result, like a null formula, returns sg_皆.dvf instead of the empty
					// buffer.
					if (shared.ean.桲() != 0)
					{
						return shared.ean;
					}
				}
				return sg_皆.dvf;
			}

			/// <summary>
			/// For TextString rules, returns the text held by formula 2 when its kind is 概. Any
			/// other type, kind or a null formula returns sg_皆.dvf.
			/// </summary>
			internal sg_皆 楠()
			{
				if (cba == gX_FormatConditionType.TextString)
				{
					sg_炝.sw formula = cbc.査();
					if (formula != null)
					{
						sg_炝.濢.栌 kind = formula.槆();
						if (kind == sg_炝.濢.栌.概)
						{
							return ((sg_炝.腈)formula).栝();
						}
					}
				}
				return sg_皆.dvf;
			}

			internal string 楱()
			{
				return
					楠()
					.ToString();
			}

			/// <summary>
			/// Creates the id on first use as an uppercase GUID wrapped in braces, then caches it
			/// in cas. Both writers emit this same id, so the cfRule element and its x14
			/// counterpart carry matching values.
			/// </summary>
			internal string 概()
			{
				if (cas == null)
				{
					cas = "{" +
						System
						.Guid
						.NewGuid()
						.ToString()
						.ToUpperInvariant()
						+ "}";
				}
				return cas;
			}

			/// <summary>
			/// Merges this rule's font into the caller's pending result. Each attribute is handled
			/// only when the font defines it and its bit in pending is still set. The value is then
			/// copied into fontFlags, underline or color, and the bit is dropped by masking pending
			/// with the list of bits that remain.
			/// </summary>
			internal void 査
				(
					ref sg_狟.xa pending,
					ref sg_狟.xa fontFlags,
					ref gX_UnderlineStyle underline,
					ref SpreadsheetGear.Color color,
					ref bool colorSet
				)
			{
				sg_狟 font = 櫸();
				if (font != null)
				{
					if (font.樬())
					{
						// Example: if pending contains 検 and font.棺() is true, fontFlags gains 栌
						// and 検 is removed from pending. If 棺() is false, 栌 is removed from
						// fontFlags instead.
						if ((pending & sg_狟.xa.検) != 0)
						{
							if (font.棺())
							{
								fontFlags = fontFlags | sg_狟.xa.栌;
							}
							else
							{
								fontFlags = fontFlags & ~(sg_狟.xa.栌);
							}
							pending = pending & (sg_狟.xa.梶 | sg_狟.xa.棇 | sg_狟.xa.棘 | sg_狟.xa.棩 | sg_狟.xa.棺 | sg_狟.xa.椋 | sg_狟.xa.椭 | sg_狟.xa.椾 | sg_狟.xa.楏 | sg_狟.xa.楠 | sg_狟.xa.楱 | sg_狟.xa.概 | sg_狟.xa.榓 | sg_狟.xa.榤 | sg_狟.xa.榵 | sg_狟.xa.槆 | sg_狟.xa.槗 | sg_狟.xa.槹);
						}
					}

					if (font.橎())
					{
						if ((pending & sg_狟.xa.椭) != 0)
						{
							if (font.楠())
							{
								fontFlags = fontFlags | sg_狟.xa.栝;
							}
							else
							{
								fontFlags = fontFlags & ~(sg_狟.xa.栝);
							}
							pending = pending & (sg_狟.xa.梶 | sg_狟.xa.棇 | sg_狟.xa.棘 | sg_狟.xa.棩 | sg_狟.xa.棺 | sg_狟.xa.椋 | sg_狟.xa.検 | sg_狟.xa.椾 | sg_狟.xa.楏 | sg_狟.xa.楠 | sg_狟.xa.楱 | sg_狟.xa.概 | sg_狟.xa.榓 | sg_狟.xa.榤 | sg_狟.xa.榵 | sg_狟.xa.槆 | sg_狟.xa.槗 | sg_狟.xa.槹);
						}
					}

					if (font.檒())
					{
						if ((pending & sg_狟.xa.椾) != 0)
						{
							if (font.榵())
							{
								fontFlags = fontFlags | sg_狟.xa.栮;
							}
							else
							{
								fontFlags = fontFlags & ~(sg_狟.xa.栮);
							}
							pending = pending & (sg_狟.xa.梶 | sg_狟.xa.棇 | sg_狟.xa.棘 | sg_狟.xa.棩 | sg_狟.xa.棺 | sg_狟.xa.椋 | sg_狟.xa.検 | sg_狟.xa.椭 | sg_狟.xa.楏 | sg_狟.xa.楠 | sg_狟.xa.楱 | sg_狟.xa.概 | sg_狟.xa.榓 | sg_狟.xa.榤 | sg_狟.xa.榵 | sg_狟.xa.槆 | sg_狟.xa.槗 | sg_狟.xa.槹);
						}
					}

					if (font.檣())
					{
						if ((pending & sg_狟.xa.榤) != 0)
						{
							underline = font.槨();
							pending = pending & (sg_狟.xa.梶 | sg_狟.xa.棇 | sg_狟.xa.棘 | sg_狟.xa.棩 | sg_狟.xa.棺 | sg_狟.xa.椋 | sg_狟.xa.検 | sg_狟.xa.椭 | sg_狟.xa.椾 | sg_狟.xa.楏 | sg_狟.xa.楠 | sg_狟.xa.楱 | sg_狟.xa.概 | sg_狟.xa.榓 | sg_狟.xa.榵 | sg_狟.xa.槆 | sg_狟.xa.槗 | sg_狟.xa.槹);
						}
					}

					if (font.機())
					{
						// The color is resolved through 槨() with true. The mask that follows keeps
						// only 梶, 棇, 棘, 槆, 槨 and 槹, so it clears several other pending bits at the
						// same time.
						if ((pending & sg_狟.xa.概) != 0)
						{
							color = font
								.榓()
								.査
									(
										槨(),
										true
									);
							colorSet = true;
							pending = pending & (sg_狟.xa.梶 | sg_狟.xa.棇 | sg_狟.xa.棘 | sg_狟.xa.槆 | sg_狟.xa.槨 | sg_狟.xa.槹);
						}
					}
				}
			}

			/// <summary>
			/// Adopts this rule's number format from 欉() only while pending is true and the format
			/// is non-null. It then clears pending, so a later call cannot replace it.
			/// </summary>
			internal void 査
				(
					ref bool pending,
					ref sg_狰 format
				)
			{
				if (pending)
				{
					sg_狰 value = 欉();
					if (value != null)
					{
						format = value;
						pending = false;
					}
				}
			}

			/// <summary>
			/// Merges this rule's fill into the caller's pending result. When the rule has a color
			/// scale, that object handles the whole merge and the fill is ignored. Otherwise
			/// pattern, back color and fore color are each taken only while their wr flag is
			/// pending.
			/// </summary>
			internal void 査
				(
					nq cell,
					ref sg_狎.wr pending,
					ref SpreadsheetGear.Pattern pattern,
					ref SpreadsheetGear.Color backColor,
					ref SpreadsheetGear.Color foreColor,
					ref sg_狎.wm fillData
				)
			{
				mw.nb colorScale = 椋();
				if (colorScale != null)
				{
					colorScale.査
						(
							cell
							, ref pending
							, ref pattern
							, ref backColor
						);
				}
				else
				{
					sg_狎 fill = 櫧();
					if (fill != null)
					{
						// This captures whether the pattern was pending on entry. The back-color
						// step below still uses this value after the pattern step may have cleared
						// the flag.
						bool patternPending = (pending & sg_狎.wr.栌)
							!= 0;
						if (patternPending && fill.棘())
						{
							SpreadsheetGear.Pattern rulePattern = 氻();
							// A zero rule pattern leaves the pattern and its flag unchanged.
							if (rulePattern != 0)
							{
								pattern = rulePattern;
								sg_狎.wm data = fill.栿();
								if (data != null)
								{
									fillData = data;
									// When the fill carries 栿() data, pending is replaced outright
									// by wr.査 rather than only losing the pattern bit.
									pending = sg_狎.wr.査;
								}
								else
								{
									pending = pending & ~(sg_狎.wr.栌);
								}
							}
						}

						if ((pending & sg_狎.wr.栝) != 0)
						{
							if (fill.棩())
							{
								sg_牗 ruleColor = fill.桡();
								if (!ruleColor.梔())
								{
									if (patternPending)
									{
										// A visible back color with a pattern that was pending but
										// is still 0 gets Solid, so that the color shows.
										if (pattern == 0)
										{
											pattern = SpreadsheetGear.Pattern.Solid;
										}
									}
									backColor = ruleColor
										.査
											(
												槨(),
												false
											)
											;
								}
								else if (patternPending)
								{
									// A rule color for which 梔() is true, with the pattern
									// pending, sets the pattern to None.
									pattern = SpreadsheetGear.Pattern.None;
								}
								pending = pending & ~(sg_狎.wr.栝);
							}
							else if (fill.棘() && backColor.IsEmptyOrTransparent)
							{
								if (fill.桡().桡())
								{
									backColor = SpreadsheetGear.SystemColors.Window;
								}
							}
						}

						if (((pending & sg_狎.wr.栮) != 0))
						{
							if (fill.棺())
							{
								foreColor = fill
									.桲()
									.査
										(
											槨(),
											true
									   );
								pending = pending & ~(sg_狎.wr.栮);
							}
							else if (fill.棘() && foreColor.IsEmptyOrTransparent)
							{
								if (fill.桲().桡())
								{
									foreColor = SpreadsheetGear.SystemColors.WindowText;
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Combines type, operator, contains operator, time period and stopIfTrue (3 or 2),
			/// then folds in cat, both formulas and cbe when each is non-null. Priority cax is left
			/// out, which keeps the hash consistent with 査(mr, true), since that comparison can
			/// ignore priority.
			/// </summary>
			public override int GetHashCode()
			{
				int hash =
					sg_玚.査
							(
								(int)cba,
								(int)cau,
								(int)cav,
								(int)caw,
								cay ? 3 : 2
							);
				if (cat != null)
				{
					hash = sg_玚.査(hash, cat.GetHashCode());
				}
				if (cbb.査() != null)
				{
					hash = sg_玚.査(hash, cbb.査().GetHashCode());
				}
				if (cbc.査() != null)
				{
					hash = sg_玚.査(hash, cbc.査().GetHashCode());
				}
				if (cbe != null)
				{
					hash = sg_玚.査(hash, cbe.GetHashCode());
				}
				return hash;
			}

			internal bool 査
				(
					mr other,
					bool ignorePriority
				)
			{
				// cat and both formulas are compared by reference. cbe is compared only when
				// other.cbe is non-null, so an other rule without an extension matches this rule's
				// extension whatever it is.
				return ReferenceEquals(other.cat, cat) &&
						ReferenceEquals(other.cbb.査(), cbb.査()) &&
						ReferenceEquals(other.cbc.査(), cbc.査()) &&
						(ignorePriority || other.cax == cax) &&
						other.cay == cay &&
						other.cau == cau &&
						other.cav == cav &&
						other.caw == caw &&
						other.cba == cba &&
						(other.cbe == null || other.cbe.湽(cbe));
			}

			/// <summary>
			/// Matches on type, both operators, time period and formula references only. cat,
			/// priority and stopIfTrue are not considered.
			/// </summary>
			internal bool 査
				(
					gX_FormatConditionType type,
					gX_FormatConditionOperator op,
					gX_ContainsOperator containsOperator,
					gX_TimePeriods timePeriod,
					sg_炝.sw formula1,
					sg_炝.sw formula2
				)
			{
				return
					cba == type &&
					cau == op &&
					cav == containsOperator &&
					caw == timePeriod &&
					ReferenceEquals(cbb.査(), formula1) &&
					ReferenceEquals(cbc.査(), formula2);
			}

			internal void 榓()
			{
				if (cbe != null)
				{
					cbe.漖();
				}
			}

			/// <summary>
			/// Sets the type first, so the extension for the new type is in place before the
			/// operators and formulas are assigned.
			/// </summary>
			internal void 栌
				(
					gX_FormatConditionType type,
					gX_FormatConditionOperator op,
					gX_ContainsOperator containsOperator,
					gX_TimePeriods timePeriod,
					sg_炝.sw formula1,
					sg_炝.sw formula2
				)
			{
				査
					(
						type
					);
				cau = op;
				cav = containsOperator;
				caw = timePeriod;
				査
					(
						formula1,
						formula2
					);
			}

			/// <summary>
			/// Does nothing when the type is unchanged, so the existing extension is kept.
			/// Otherwise it builds the extension for the new type; types not listed get null. It
			/// calls 溟() on the old extension and reports the new nv kind against a mask of all
			/// four kinds. The kind stays nv.栿 except for color scale, data bar and icon set rules.
			/// </summary>
			private void 査
				(
					gX_FormatConditionType type
				)
			{
				if (cba != type)
				{
					nv kind = nv.栿;
					mw extension = null;
					cba = type;
					switch (type)
					{
						case gX_FormatConditionType.AboveAverageCondition:
							extension = new mw.桐(this);
							break;
						case gX_FormatConditionType.ColorScale:
							extension = new mw.nb(this);
							kind = nv.栌;
							break;
						case gX_FormatConditionType.Databar:
							extension = new mw.栮(this);
							kind = nv.栮;
							break;
						case gX_FormatConditionType.IconSets:
							extension = new mw.栿(this);
							kind = nv.栝;
							break;
						case gX_FormatConditionType.Top10:
							extension = new mw.桡(this);
							break;
						case gX_FormatConditionType.UniqueValues:
							extension = new mw.桲(this);
							break;
					}
					if (cbe != null)
					{
						cbe.溟();
					}
					cbe = extension;
					査(kind, nv.栿 | nv.栌 | nv.栮 | nv.栝);
				}
			}

			/// <summary>
			/// Parses both formula strings through worksheet.but using the current type, operators
			/// and time period, then stores them. The finally block calls 狎(workbook) on each
			/// non-null parsed formula, even when parsing or storing throws.
			/// </summary>
			internal void 査
				(
					string formula1,
					string formula2,
					om context
				)
			{
				sg_炌 worksheet = 槗();
				sg_炝.sw parsed1 = null;
				sg_炝.sw parsed2 = null;
				try
				{
					worksheet
						.but
						.査
							(
								cba,
								cau,
								cav,
								caw,
								formula1,
								formula2,
								null,
								context,
								out parsed1,
								out parsed2
							);
					査(parsed1, parsed2);
				}
				finally
				{
					if (parsed1 != null)
					{
						parsed1.狎(worksheet.浭());
					}
					if (parsed2 != null)
					{
						parsed2.狎(worksheet.浭());
					}
				}
			}

			internal void 査
				(
					sg_炝.sw formula1,
					sg_炝.sw formula2
				)
			{
				// Nothing happens when both formulas are the same references already held.
				// Otherwise cbd.楱() is called before cbb and cbc are replaced.
				if (!ReferenceEquals(cbb.査(), formula1) || !ReferenceEquals(cbc.査(), formula2))
				{
					cbd.楱();
					sg_犛 workbook = cbd.槆().浭();
					cbb.査
						(
							workbook,
							formula1
						);
					cbc.査
						(
							workbook,
							formula2
						);
				}
			}

			internal void 榤()
			{
				// The priority is taken from cbd.楠(), not passed in.
				cax = cbd.楠();
			}

			internal void 榵()
			{
				栌().査((sg_璪)2);
			}

			/// <summary>
			/// Runs two callback passes over the reader with a fresh nl state, resetting state.栮
			/// between them. It returns state.cec, which starts true, so the result is false only
			/// if a callback clears it.
			/// </summary>
			internal bool 査
				(
					sg_殳 reader,
					int row,
					int column
				)
			{
				nl state = new nl();
				state.ceb = reader;
				state.栝 = this;
				state.栿 = row;
				state.桐 = column;
				state.cec = true;
				state.ceb.査(new sg_渆(state.査));
				state.栮 = 0;
				state.ceb.栝(new sg_渆(state.栌));
				return state.cec;
			}

			internal bool 査
				(
					sg_殳 reader,
					out bool hasId
				)
			{
				nm state = new nm();
				state.ced = reader;
				state.栝 = this;
				hasId = false;
				state.栌 = true;
				state.栮 = false;
				state.ced.査(new sg_渆(state.査));
				// When the callback did not set 栮, the outcome depends on cas. An already assigned
				// id reports hasId true, and a missing id makes the method return false.
				if (!state.栮)
				{
					if (cas != null)
					{
						hasId = true;
					}
					else
					{
						state.栌 = false;
					}
				}
				return state.栌;
			}

			/// <summary>
			/// Reads with the three names from sg_殑 and returns the two strings the callback
			/// stored. Either string stays null when not found.
			/// </summary>
			internal bool 査
				(
					sg_殳 reader,
					out string first,
					out string second
				)
			{
				nn state = new nn();
				state.栌 = reader;
				state.桐 = this;
				state.cee = true;
				state.栝 = 0;
				state.栮 = null;
				state.栿 = null;
				string[] names =
				{
									sg_殑.機,
									sg_殑.榓,
									sg_殑.榤
				};
				state.栌
					.査
						(
							names,
							new sg_渆(state.査)
						);
				first = state.栮;
				second = state.栿;
				return state.cee;
			}

			/// <summary>
			/// Maps the type attribute text onto cba through 査(type), which also replaces the
			/// extension. uniqueValues and duplicateValues share the UniqueValues type and are told
			/// apart by 楏().栌. The four text variants all become TextString, and their specific
			/// form comes from the operator read by 栮(reader). Unknown text goes to reader.栿() and
			/// leaves the type unchanged, and the method always returns true.
			/// </summary>
			private bool 栿(sg_殳 reader)
			{
				bool ok = true;
				switch (reader.殀())
				{
					case "expression":
						査(gX_FormatConditionType.Expression);
						break;
					case "cellIs":
						査(gX_FormatConditionType.CellValue);
						break;
					case "colorScale":
						査(gX_FormatConditionType.ColorScale);
						break;
					case "dataBar":
						査(gX_FormatConditionType.Databar);
						break;
					case "iconSet":
						査(gX_FormatConditionType.IconSets);
						break;
					case "top10":
						査(gX_FormatConditionType.Top10);
						break;
					case "uniqueValues":
						査(gX_FormatConditionType.UniqueValues);
						楏()
								.栌
									(
										gX_DupeUnique.Unique
									);
						break;
					case "duplicateValues":
						査(gX_FormatConditionType.UniqueValues);
						楏()
								.栌
									(
										gX_DupeUnique.Duplicate
									);
						break;
					case "containsText":
					case "notContainsText":
					case "beginsWith":
					case "endsWith":
						査(gX_FormatConditionType.TextString);
						break;
					case "containsBlanks":
						査(gX_FormatConditionType.BlanksCondition);
						break;
					case "notContainsBlanks":
						査(gX_FormatConditionType.NoBlanksCondition);
						break;
					case "containsErrors":
						査(gX_FormatConditionType.ErrorsCondition);
						break;
					case "notContainsErrors":
						査(gX_FormatConditionType.NoErrorsCondition);
						break;
					case "timePeriod":
						査(gX_FormatConditionType.TimePeriod);
						break;
					case "aboveAverage":
						査(gX_FormatConditionType.AboveAverageCondition);
						break;
					default:
						reader.栿();
						break;
				}
				return ok;
			}

			/// <summary>
			/// The operator text sets either cau or cav. "containsText" here sets the contains
			/// operator, while its negation is spelled "notContains", unlike the type name
			/// "notContainsText". Unknown text goes to reader.栿() and keeps both fields.
			/// </summary>
			private void 栮(sg_殳 reader)
			{
				switch (reader.殀())
				{
					case "lessThan":
						cau = FormatConditionOperator.Less;
						break;
					case "lessThanOrEqual":
						cau = FormatConditionOperator.LessEqual;
						break;
					case "equal":
						cau = FormatConditionOperator.Equal;
						break;
					case "notEqual":
						cau =FormatConditionOperator.NotEqual;
						break;
					case "greaterThanOrEqual":
						cau = FormatConditionOperator.GreaterEqual;
						break;
					case "greaterThan":
						cau = FormatConditionOperator.Greater;
						break;
					case "between":
						cau = FormatConditionOperator.Between;
						break;
					case "notBetween":
						cau = FormatConditionOperator.NotBetween;
						break;
					case "containsText":
						cav = gX_ContainsOperator.Contains;
						break;
					case "notContains":
						cav = gX_ContainsOperator.DoesNotContain;
						break;
					case "beginsWith":
						cav = gX_ContainsOperator.BeginsWith;
						break;
					case "endsWith":
						cav = gX_ContainsOperator.EndsWith;
						break;
					default:
						reader.栿();
						break;
				}
			}

			/// <summary>
			/// Unknown period text goes to reader.栿() and leaves caw unchanged.
			/// </summary>
			private void 栝(sg_殳 reader)
			{
				switch (reader.殀())
				{
					case "last7Days":
						caw = 
							gX_TimePeriods
							.Last7Days;
						break;
					case "lastMonth":
						caw = 
							gX_TimePeriods
							.LastMonth;
						break;
					case "lastWeek":
						caw = 
							gX_TimePeriods
							.LastWeek;
						break;
					case "nextMonth":
						caw = 
							gX_TimePeriods
							.NextMonth;
						break;
					case "nextWeek":
						caw = 
							gX_TimePeriods
							.NextWeek;
						break;
					case "thisMonth":
						caw = 
							gX_TimePeriods
							.ThisMonth;
						break;
					case "thisWeek":
						caw = 
							gX_TimePeriods
							.ThisWeek;
						break;
					case "today":
						caw = 
							gX_TimePeriods
							.Today;
						break;
					case "tomorrow":
						caw = 
							gX_TimePeriods
							.Tomorrow;
						break;
					case "yesterday":
						caw = 
							gX_TimePeriods
							.Yesterday;
						break;
					default:
						reader.栿();
						break;
				}
			}

			private void 査
				(
					sg_殳 reader,
					int formulaIndex,
					int row,
					int column
				)
			{
				査
					(
						reader,
						formulaIndex,
						row,
						column,
						reader.椾()
					);
			}

			/// <summary>
			/// A formulaIndex of 1 targets cbb, and any other value targets cbc. Parsing uses the
			/// current cba and cau, so the type and operator must already be read before formulas
			/// are loaded. The stored formula then receives 狎(workbook).
			/// </summary>
			internal void 査
				(
					sg_殳 reader,
					int formulaIndex,
					int row,
					int column,
					string text
				)
			{
				sg_炌 worksheet = cbd.槆();
				sg_犛 workbook = worksheet.浭();
				sg_炝.濳 target = formulaIndex == 1 ? cbb : cbc;
				target.査
					(
						workbook,
						worksheet.but.査
							(
								cba,
								cau,
								text,
								formulaIndex,
								row,
								column,
								true,
								false,
								reader.桲()
							)
					);
				target.査().狎(workbook);
			}

			/// <summary>
			/// Parses the text as a formula through the shared eao buffer and worksheet.coj, and
			/// stores the result as formula 2, replacing whatever cbc held.
			/// </summary>
			private void 栌(sg_殳 reader)
			{
				string text = reader.殀();
				sg_炌 worksheet = cbd.槆();
				sg_督 shared = worksheet.coh;
				sg_犛 workbook = worksheet.浭();
				shared.eao.桐(text);
				sg_炝.sw formula =
					workbook.栌(
						workbook.査
							(
								ref shared.eao,
								worksheet.coj
							)
					);
				cbc.査
					(
						workbook,
						formula
					);
			}

			private void 査(sg_殳 reader)
			{
				no state = new no();
				state.cef = reader;
				state.ceg = this;
				state.cef
					.栝
						(
							new sg_渆(state.査)
						);
			}

			/// <summary>
			/// Writes the rule as a cfRule element with attributes in this order: type, dxfId when
			/// cat is set, priority, then stopIfTrue only when true. CellValue writes formula 1,
			/// plus formula 2 only for Between and NotBetween. Top10, unique and above-average
			/// rules write no formula element here. When options has the ms.栝 bit, an extLst/ext
			/// block links the rule by x14:id to 概().
			/// </summary>
			internal void 査
				(
					sg_毄 writer,
					ms options,
					int row,
					int column
				)
			{
				writer
					.栌
						("cfRule");
				栮(writer);
				if (cat != null)
				{
					writer.査
						(
							"dxfId",
							cat.湽()
						);
				}
				writer.査
					(
						"priority",
						cax
					);
				if (cay)
				{
					writer.査
						(
						   "stopIfTrue",
						   cay
						);
				}
				栝(writer);
				栌(writer);
				査(writer);
				switch (cba)
				{
					case gX_FormatConditionType.CellValue:
						査
						(
							writer,
							cbb,
							null,
							"formula",
							row,
							column
						);
						gX_FormatConditionOperator op = cau;
						if (op == gX_FormatConditionOperator.Between
							|| op == gX_FormatConditionOperator.NotBetween)
						{
							査
								(
									writer,
									cbc,
									null,
									"formula",
									row,
									column
								);
						}
						break;
					case gX_FormatConditionType.Expression:
					case gX_FormatConditionType.ColorScale:
					case gX_FormatConditionType.Databar:
					case gX_FormatConditionType.IconSets:
					case gX_FormatConditionType.TextString:
					case gX_FormatConditionType.BlanksCondition:
					case gX_FormatConditionType.TimePeriod:
					case gX_FormatConditionType.NoBlanksCondition:
					case gX_FormatConditionType.ErrorsCondition:
					case gX_FormatConditionType.NoErrorsCondition:
						査
							(
								writer,
								cbb,
								null,
								"formula",
								row,
								column
							);
						break;
				}
				if (cbe != null)
				{
					cbe.溰(writer);
				}
				if ((options & ms.栝) != 0)
				{
					writer.栌("extLst");
					writer.栌("ext");
					writer
						.桐()
						.WriteAttributeString
							(
								"xmlns",
								"x14",
								null,
								sg_殑.榓
							);
					writer.栌("uri", "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}");
					writer.栝
						(
							"x14",
							"id",
							概()
						);
					// These two 桲() calls balance the ext and extLst elements opened above, and
					// the final one balances cfRule.
					writer.桲();
					writer.桲();
				}
				writer.桲();
			}

			/// <summary>
			/// Writes the x14 form of the rule. Priority, stopIfTrue and the 栝/栌 attributes appear
			/// only when options equals ms.栝 exactly; this is an equality test, unlike the bit test
			/// in the other writer. The id attribute is always written from 概(), matching the
			/// x14:id written by the other writer.
			/// </summary>
			internal void 栌
				(
					sg_毄 writer,
					ms options,
					int row,
					int column
				)
			{
				writer
					.栿
						(
							"x14",
							"cfRule"
						);
				栮(writer);
				bool fullRule = options == ms.栝;
				if (fullRule)
				{
					writer.査
						(
							"priority",
							cax
						);
					if (cay)
					{
						writer.査
							(
								"stopIfTrue",
								cay
							);
					}
					栝(writer);
					栌(writer);
				}
				writer.栌
					(
						"id",
						概()
					);
				switch (cba)
				{
					case gX_FormatConditionType.TextString:
						査
							(
								writer,
								cbb,
								"xm",
								"f",
								row,
								column
							);
						査
							(
								writer,
								cbc,
								"xm",
								"f",
								row,
								column
							);
						if (cat != null)
						{
							cat
								.査
									(
										writer,
										"x14"
									);
						}
						break;
					case gX_FormatConditionType.ColorScale:
					case gX_FormatConditionType.Databar:
					case gX_FormatConditionType.IconSets:
						// activePresent is written only when formula 1 exists. cbe.滁 runs in every
						// case, relying on 査(type) having assigned an extension for these three
						// types.
						if (fullRule)
						{
							if (cbb.査() != null)
							{
								writer.査
									(
										"activePresent",
										true
									);
							}
							査
								(
									writer,
									cbb,
									"xm",
									"f",
									row,
									column
								);
						}
						cbe.滁(writer);
						break;
				}
				writer.桲();
			}

			/// <summary>
			/// Produces the type attribute as the inverse of 栿(reader). TextString chooses its name
			/// from cav, with Contains or any other value giving "containsText". UniqueValues
			/// chooses from 楏().栌, and CellValue or any unlisted type falls back to "cellIs".
			/// </summary>
			private void 栮(sg_毄 writer)
			{
				string typeName;
				switch (cba)
				{
					case gX_FormatConditionType.Expression:
						typeName = "expression";
						break;
					case gX_FormatConditionType.TextString:
						switch (cav)
						{
							case gX_ContainsOperator.BeginsWith:
								typeName = "beginsWith";
								break;
							case gX_ContainsOperator.EndsWith:
								typeName = "endsWith";
								break;
							case gX_ContainsOperator.DoesNotContain:
								typeName = "notContainsText";
								break;
							default:
								typeName = "containsText";
								break;
						}
						break;
					case gX_FormatConditionType.ErrorsCondition:
						typeName = "containsErrors";
						break;
					case gX_FormatConditionType.NoErrorsCondition:
						typeName = "notContainsErrors";
						break;
					case gX_FormatConditionType.BlanksCondition:
						typeName = "containsBlanks";
						break;
					case gX_FormatConditionType.NoBlanksCondition:
						typeName = "notContainsBlanks";
						break;
					case gX_FormatConditionType.TimePeriod:
						typeName = "timePeriod";
						break;
					case gX_FormatConditionType.AboveAverageCondition:
						typeName = "aboveAverage";
						break;
					case gX_FormatConditionType.ColorScale:
						typeName = "colorScale";
						break;
					case gX_FormatConditionType.Databar:
						typeName = "dataBar";
						break;
					case gX_FormatConditionType.IconSets:
						typeName = "iconSet";
						break;
					case gX_FormatConditionType.Top10:
						typeName = "top10";
						break;
					case gX_FormatConditionType.UniqueValues:
						gX_DupeUnique dupeUnique =
							楏
							()
							.栌();
						if (dupeUnique == gX_DupeUnique.Duplicate)
						{
							typeName = "duplicateValues";
						}
						else
						{
							typeName = "uniqueValues";
						}
						break;
					default:
						typeName = "cellIs";
						break;
				}
				writer.栌
					(
						"type",
						typeName
					);
			}
		}
	}
}
