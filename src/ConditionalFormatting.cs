internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝>
{
	internal partial class CellFlags : System.Collections.Generic.IComparer<sg_呝.CellFlags.ConditionalFormat>
	{
		internal partial class ConditionalFormat
		{
			internal partial class FormatEntry : sg_統<sg_呝.CellFlags.ConditionalFormat.FormatEntry>, sg_粂<sg_呝.CellFlags.ConditionalFormat.FormatEntry>
			{
				private sealed partial class CfRuleLoader
				{
					/// <summary>
					/// Handles one child element at a time, choosing by element name. Each cfRule
					/// gets a fresh format tied to 黌. The results of all reads are ANDed into cmd,
					/// so cmd stays false once any rule reports false.
					/// </summary>
					internal void ReadElement()
					{
						string name = this.Reader.뜒();
						switch (name)
						{
						case "cfRule":
						{
							// The format is handed to 黌 before its content is read, so it stays
							// registered even when the read returns false.
							sg_呝.CellFlags.ConditionalFormat format = new sg_呝.CellFlags.ConditionalFormat(this.黌);
							this.黌.鳮(format);
							this.cmd &= format.鳮(this.Reader, this.龻, this.Column2);
							break;
						}
						case "extLst":
							this.Reader.뮽();
							break;
						default:
							this.Reader.씓();
							break;
						}
					}
				}

				/// <summary>
				/// Reads a conditional-format block whose rules may be plain or extended. Changed
				/// is a running success flag that the attribute and element handlers can only
				/// lower. Owner receives the plain rules and the sqref areas. Row and Column3
				/// persist across elements because they are passed by reference.
				/// </summary>
				private sealed class ColorScaleLoader
				{
					public sg_턶 Reader;

					public bool Changed;

					public sg_呝.CellFlags.ConditionalFormat.FormatEntry Owner;

					public int Row;

					public int Column3;

					/// <summary>
					/// A "pivot" attribute clears Changed, so every later cfRule takes the
					/// early-exit path in ReadElement.
					/// </summary>
					internal void ReadAttribute()
					{
						switch (this.Reader.똣())
						{
						case "pivot":
							this.Changed = false;
							return;
						case "xm":
							this.Reader.뫎();
							return;
						default:
							this.Reader.셗();
							return;
						}
					}

					internal void ReadElement()
					{
						string name = this.Reader.뜒();
						switch (name)
						{
						case "sqref":
							// Row and Column3 go by reference, so any values the areas call stores
							// are kept in the loader for later elements.
							this.Owner.areas.鳮(this.Owner.똣().뮽(), this.Reader.ꍷ(), this.Reader.콘(), ref this.Row, ref this.Column3, false);
							return;
						case "cfRule":
						{
							// A cfRule is read in two stages. The first read reports whether the
							// rule is extended. A plain rule is added to Owner. An extended one is
							// swapped for the object the reader's ꆙ() finds by ItemText. The
							// second read yields text and an extension formula, which go back to
							// ꆙ() only while Changed is still true.
							sg_呝.CellFlags.ConditionalFormat format = new sg_呝.CellFlags.ConditionalFormat(this.Owner);
							bool isExtended;
							this.Changed &= format.鳮(this.Reader, out isExtended);
							// Once Changed is false, the rest of this element goes to the reader's
							// 뮽 call and nothing is added to Owner.
							if (!this.Changed)
							{
								this.Reader.뮽();
								return;
							}
							if (isExtended)
							{
								format = this.Reader.ꆙ().鳮(format.ItemText);
								// A null lookup result marks the block as failed and ends this
								// element before the second read.
								this.Changed = (format != null);
							}
							else
							{
								this.Owner.鳮(format);
							}
							if (!this.Changed)
							{
								return;
							}
							string text;
							string extensionFormula;
							this.Changed &= format.鳮(this.Reader, out text, out extensionFormula);
							if (this.Changed)
							{
								this.Reader.ꆙ().鳮(format, text, extensionFormula);
							}
							return;
						}
						case "extLst":
							this.Reader.뮽();
							return;
						default:
							this.Reader.씓();
							return;
						}
					}
				}
			}

			internal abstract partial class ConditionalRule
			{
				/// <summary>
				/// Refers to the owning format. Every helper below reaches the worksheet, cell set
				/// and notifications through it, and Detach sets it to null. Those helpers
				/// therefore need the rule to be attached.
				/// </summary>
				private sg_呝.CellFlags.ConditionalFormat Entry2;

				/// <summary>
				/// Implementations report whether the rule's result depends on values across the
				/// whole range. ColorScaleRule answers true when any of its criteria does.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal abstract bool DependsOnRange();

				internal abstract void CopyFrom(sg_呝.CellFlags.ConditionalFormat.ConditionalRule source);

				internal abstract bool IsSameAs(sg_呝.CellFlags.ConditionalFormat.ConditionalRule other);

				/// <summary>
				/// Returns false when no result can be produced for the matched cell.
				/// ColorScaleRule writes its result into match.color.
				/// </summary>
				internal abstract bool TryApply(sg_呝.FormatMatch match);

				[System.Runtime.CompilerServices.SpecialName]
				private sg_槖 GetCellSet()
				{
					// The cell set belongs to the owning format's collection, not to the rule.
					// Minimum, maximum and sorted values are all read from that collection-level
					// object.
					return this.Entry2.GetCollection().cellSet;
				}

				[System.Runtime.CompilerServices.SpecialName]
				private double GetMinimum()
				{
					return this.GetCellSet().龻();
				}

				[System.Runtime.CompilerServices.SpecialName]
				private double GetMaximum()
				{
					return this.GetCellSet().ꂪ();
				}

				private bool TryGetCellValue(int row, int column, ref double value)
				{
					return this.GetWorksheet().鳮(row, column, ref value, true);
				}

				private List2<double> GetSortedValues(bool sorted)
				{
					return this.GetCellSet().鷝(sorted);
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal sg_呝.CellFlags.ConditionalFormat GetFormat()
				{
					return this.Entry2;
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal sg_呝 GetWorksheet()
				{
					return this.GetFormat().뜒();
				}

				internal void CheckWorksheet()
				{
					this.GetWorksheet().씓();
				}

				internal void NotifyChanged()
				{
					this.GetFormat().딴();
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal virtual sg_呝.CellFlags.ConditionalFormat.ElementState GetElementState()
				{
					return sg_呝.CellFlags.ConditionalFormat.ElementState.鷝;
				}

				internal virtual void BuildFormula(sg_呝.CellRange range, ref sg_ꝴ formula)
				{
				}

				internal virtual void Invalidate()
				{
				}

				/// <summary>
				/// Overrides that hold formulas release them before calling this, because the
				/// format reference is cleared here.
				/// </summary>
				internal virtual void Detach()
				{
					this.Entry2 = null;
				}

				internal virtual void WriteContent(sg_툥 writer)
				{
				}

				internal virtual void WriteExtContent(sg_툥 writer)
				{
				}

				/// <summary>
				/// Builds formula text through the virtual BuildFormula, starting from sg_ꝴ.emq.
				/// The text is then parsed with the format's condition type, anchored at the
				/// top-left Row and Column of the format's range. The base BuildFormula appends
				/// nothing.
				/// </summary>
				internal sg_啌.ArgumentInfo ParseRuleFormula()
				{
					sg_呝 sheet = this.Entry2.뜒();
					sg_呝.CellRange range = this.Entry2.鷝();
					sg_ꝴ builder = sg_ꝴ.emq;
					this.BuildFormula(range, ref builder);
					string text = builder.ToString();
					return sheet.mergeCells.鳮(this.Entry2.GetConditionType(), SpreadsheetGear.FormatConditionOperator.None, text, 1, range.Row, range.Column, false, true, sheet.웱());
				}

				internal ConditionalRule(sg_呝.CellFlags.ConditionalFormat format)
				{
					this.Entry2 = format;
				}

				/// <summary>
				/// One threshold of a scale. It holds a value type, a fixed number, an optional
				/// formula that takes precedence when present, and a greater-or-equal flag.
				/// Subclasses supply the owning format, the default number and type, and which
				/// value types they accept.
				/// </summary>
				internal abstract class ValueCriterion
				{
					private bool greaterOrEqual;

					private double numericValue;

					private SpreadsheetGear.ConditionValueTypes valueType;

					private sg_啌.䯶 formula;

					[System.Runtime.CompilerServices.SpecialName]
					protected abstract sg_呝.CellFlags.ConditionalFormat GetOwnerFormat();

					[System.Runtime.CompilerServices.SpecialName]
					protected abstract double GetDefaultValue();

					[System.Runtime.CompilerServices.SpecialName]
					protected abstract SpreadsheetGear.ConditionValueTypes GetDefaultValueType();

					protected abstract bool IsValidValueType(SpreadsheetGear.ConditionValueTypes type);

					/// <summary>
					/// greaterOrEqual starts true. The writers therefore emit "gte" only when it is
					/// false, and a cfvo read without a gte attribute keeps true.
					/// </summary>
					internal ValueCriterion()
					{
						this.greaterOrEqual = true;
						this.formula = new sg_啌.䯶();
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal bool IsGreaterOrEqual()
					{
						return this.greaterOrEqual;
					}

					/// <summary>
					/// Range-relative types such as min, max, percent, percentile and the automatic
					/// bounds always depend on the range. Other types depend on it only when a
					/// formula is set and its 덖 call returns true.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					internal bool DependsOnRange()
					{
						SpreadsheetGear.ConditionValueTypes type = this.valueType;
						if (type == SpreadsheetGear.ConditionValueTypes.LowestValue || type == SpreadsheetGear.ConditionValueTypes.HighestValue || type == SpreadsheetGear.ConditionValueTypes.Percent || type == SpreadsheetGear.ConditionValueTypes.Percentile || type == SpreadsheetGear.ConditionValueTypes.AutomaticMin || type == SpreadsheetGear.ConditionValueTypes.AutomaticMax)
						{
							return true;
						}
						return this.formula.鳮() != null && this.formula.鳮().덖();
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal double GetNumber()
					{
						return this.numericValue;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal void SetNumber(double value)
					{
						this.numericValue = value;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal SpreadsheetGear.ConditionValueTypes GetValueType()
					{
						return this.valueType;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal void SetValueType(SpreadsheetGear.ConditionValueTypes type)
					{
						this.valueType = type;
					}

					internal void CopyFrom(sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion source)
					{
						this.valueType = source.valueType;
						this.greaterOrEqual = source.greaterOrEqual;
						this.numericValue = source.numericValue;
						// The formula is copied through this criterion's own worksheet calc
						// engine, not the source's.
						this.formula.鳮(this.GetWorksheet().GetCalcEngine(), source.formula.鳮());
					}

					internal bool IsSameAs(sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion other)
					{
						return this.valueType == other.valueType && this.greaterOrEqual == other.greaterOrEqual && this.numericValue == other.numericValue && this.formula.鳮() == other.formula.鳮();
					}

					public override int GetHashCode()
					{
						// The gte flag contributes 3 or 2 to the hash. The formula's hash is mixed
						// in only when a formula exists, matching the fields IsSameAs compares.
						int hash = sg_繠.鳮(sg_繠.鳮((int)this.valueType, this.greaterOrEqual ? 3 : 2), ref this.numericValue);
						if (this.formula.鳮() != null)
						{
							hash = sg_繠.鳮(hash, this.formula.鳮().GetHashCode());
						}
						return hash;
					}

					/// <summary>
					/// result starts as cellValue and keeps it only in the Percent case when
					/// minimum equals maximum. Example for Percent with range minimum 10, maximum
					/// 50 and a stored value of 25: 10 + 25 × (50 − 10) / 100 = 20. AutomaticMin
					/// with a minimum of 5 gives Min(5, 0) = 0, and with −3 gives −3. Returns false
					/// only when TryEvaluate fails.
					/// </summary>
					internal bool ResolveValue(sg_呝.CellFlags.ConditionalFormat.ConditionalRule rule, int row, int column, double cellValue, out double result)
					{
						result = cellValue;
						SpreadsheetGear.ConditionValueTypes type = this.GetValueType();
						switch (type)
						{
						case SpreadsheetGear.ConditionValueTypes.AutomaticMin:
							result = System.Math.Min(rule.GetMinimum(), 0.0);
							break;
						case SpreadsheetGear.ConditionValueTypes.AutomaticMax:
							result = System.Math.Max(rule.GetMaximum(), 0.0);
							break;
						case SpreadsheetGear.ConditionValueTypes.LowestValue:
							result = rule.GetMinimum();
							break;
						case SpreadsheetGear.ConditionValueTypes.HighestValue:
							result = rule.GetMaximum();
							break;
						case SpreadsheetGear.ConditionValueTypes.Percent:
						{
							double minimum = rule.GetMinimum();
							double maximum = rule.GetMaximum();
							if (minimum != maximum)
							{
								double percent;
								if (!this.TryEvaluate(row, column, out percent))
								{
									return false;
								}
								result = minimum + percent * (maximum - minimum) / 100.0;
							}
							break;
						}
						case SpreadsheetGear.ConditionValueTypes.Percentile:
						{
							// Percentile takes the range's values sorted, then passes the stored
							// value divided by 100 as the fraction. For example, 90 becomes 0.9.
							List2<double> values = rule.GetSortedValues(true);
							double x;
							if (!this.TryEvaluate(row, column, out x))
							{
								return false;
							}
							result = MathFunctions.鳮(values.ꠢ(), 0, values.ꜳ(), x / 100.0);
							break;
						}
						default:
							if (!this.TryEvaluate(row, column, out result))
							{
								return false;
							}
							break;
						}
						return true;
					}

					/// <summary>
					/// Without a formula, this returns the stored number and true. With a formula,
					/// it evaluates the formula at the given cell. Only two result kinds are
					/// converted to a double; any other kind returns false and leaves result at the
					/// stored number.
					/// </summary>
					internal bool TryEvaluate(int row, int column, out double result)
					{
						result = this.numericValue;
						if (this.HasFormula())
						{
							sg_呝 sheet = this.GetWorksheet();
							sg_煎 engine = sheet.GetCalcEngine();
							// The calc engine's context is fetched first because its eao field is
							// passed by reference into the value conversion.
							sg_煎.Context context = engine.뜒();
							sg_啌.蟷 value = engine.鳮(sheet, this.formula.鳮(), row, column, true);
							sg_啌.觕 kind = value.ꨀ();
							if (kind == sg_啌.觕.龻 || kind == sg_啌.觕.ꂪ)
							{
								result = value.dmc(ref context.eao);
							}
							else
							{
								return false;
							}
						}
						return true;
					}

					internal virtual void ResetFormula()
					{
						this.formula.鳮(this.GetWorksheet().GetCalcEngine(), null);
					}

					/// <summary>
					/// Plain cfvo elements carry their value in the "val" attribute, so only
					/// attributes are registered here.
					/// </summary>
					internal virtual void ReadCfvo(sg_턶 reader)
					{
						sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion.CfvoLoader loader = new sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion.CfvoLoader();
						loader.Reader = reader;
						loader.Owner = this;
						loader.Reader.鳮(new sg_ャ(loader.ReadAttribute));
					}

					/// <summary>
					/// Extended cfvo elements carry their value in an "f" child. Attributes and
					/// child elements are therefore registered separately, and ReadElement handles
					/// only "f".
					/// </summary>
					internal virtual void ReadExtCfvo(sg_턶 reader)
					{
						sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion.CfvoExtLoader loader = new sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion.CfvoExtLoader();
						loader.Reader = reader;
						loader.Owner = this;
						loader.Reader.鳮(new sg_ャ(loader.ReadAttribute));
						loader.Reader.鳮(new string[]
						{
							sg_콘.둅
						}, new sg_ャ(loader.ReadElement));
					}

					/// <summary>
					/// Maps the XML type names onto value types. Any other name goes to the
					/// reader's ꂪ call and leaves valueType unchanged.
					/// </summary>
					private void ReadType(sg_턶 reader)
					{
						string text = reader.칩();
						switch (text)
						{
						case "autoMin":
							this.valueType = SpreadsheetGear.ConditionValueTypes.AutomaticMin;
							return;
						case "autoMax":
							this.valueType = SpreadsheetGear.ConditionValueTypes.AutomaticMax;
							return;
						case "min":
							this.valueType = SpreadsheetGear.ConditionValueTypes.LowestValue;
							return;
						case "max":
							this.valueType = SpreadsheetGear.ConditionValueTypes.HighestValue;
							return;
						case "num":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Number;
							return;
						case "percent":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Percent;
							return;
						case "formula":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Formula;
							return;
						case "percentile":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Percentile;
							return;
						}
						reader.ꂪ();
					}

					/// <summary>
					/// Text that the reader parses as a number is stored as numericValue. Anything
					/// else is parsed as a formula in stored form, using the reader's ꍷ() context.
					/// </summary>
					private void ReadValue(sg_턶 reader, string text)
					{
						double value;
						if (reader.鷝(text, out value))
						{
							this.numericValue = value;
							return;
						}
						this.ParseFormula(text, true, reader.ꍷ());
					}

					/// <summary>
					/// Attributes are written in the order type, val, gte. Types without a value,
					/// such as min, max and the automatic bounds, omit "val". A formula is written
					/// as stored-form text and otherwise the number is written.
					/// </summary>
					internal virtual void WriteCfvo(sg_툥 writer)
					{
						writer.鷝("cfvo");
						this.WriteType(writer, false);
						if (!this.HasNoValue())
						{
							if (this.HasFormula())
							{
								sg_ꝴ text = this.GetFormulaText(true);
								writer.鷝("val", ref text);
							}
							else
							{
								writer.黌("val", this.numericValue);
							}
						}
						if (!this.greaterOrEqual)
						{
							writer.鳮("gte", this.greaterOrEqual);
						}
						writer.ꍷ();
					}

					/// <summary>
					/// Unlike the plain form, gte comes before the value, and the value is always
					/// an xm:f child. Numbers are written with the invariant culture, so 0.5 is
					/// "0.5" in every locale.
					/// </summary>
					internal virtual void WriteExtCfvo(sg_툥 writer)
					{
						writer.ꂪ("x14", "cfvo");
						this.WriteType(writer, true);
						if (!this.greaterOrEqual)
						{
							writer.鳮("gte", this.greaterOrEqual);
						}
						if (!this.HasNoValue())
						{
							if (this.HasFormula())
							{
								sg_ꝴ text = this.GetFormulaText(true);
								writer.鳮("xm", "f", ref text);
							}
							else
							{
								writer.黌("xm", "f", this.numericValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
							}
						}
						writer.ꍷ();
					}

					/// <summary>
					/// In the plain form, AutomaticMin and AutomaticMax are written as "min" and
					/// "max". ReadType turns those back into LowestValue and HighestValue, so the
					/// automatic kinds survive only in the extended form. The default branch writes
					/// "percentile" for Percentile and for any value not listed.
					/// </summary>
					private void WriteType(sg_툥 writer, bool extended)
					{
						string ruleType;
						switch (this.valueType)
						{
						case SpreadsheetGear.ConditionValueTypes.AutomaticMin:
							ruleType = (extended ? "autoMin" : "min");
							break;
						case SpreadsheetGear.ConditionValueTypes.AutomaticMax:
							ruleType = (extended ? "autoMax" : "max");
							break;
						case SpreadsheetGear.ConditionValueTypes.LowestValue:
							ruleType = "min";
							break;
						case SpreadsheetGear.ConditionValueTypes.HighestValue:
							ruleType = "max";
							break;
						case SpreadsheetGear.ConditionValueTypes.Number:
							ruleType = "num";
							break;
						case SpreadsheetGear.ConditionValueTypes.Percent:
							ruleType = "percent";
							break;
						case SpreadsheetGear.ConditionValueTypes.Formula:
							ruleType = "formula";
							break;
						default:
							ruleType = "percentile";
							break;
						}
						writer.鷝("type", ruleType);
					}

					[System.Runtime.CompilerServices.SpecialName]
					protected SpreadsheetGear.FormatConditionOperator GetOperator()
					{
						if (!this.greaterOrEqual)
						{
							return SpreadsheetGear.FormatConditionOperator.Greater;
						}
						return SpreadsheetGear.FormatConditionOperator.GreaterEqual;
					}

					/// <summary>
					/// Only Greater and GreaterEqual are accepted; any other operator throws
					/// ArgumentException. A change notification is sent only when the flag actually
					/// flips.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					protected void SetOperator(SpreadsheetGear.FormatConditionOperator value)
					{
						this.CheckWorksheet();
						bool flag;
						if (value != SpreadsheetGear.FormatConditionOperator.Greater)
						{
							if (value != SpreadsheetGear.FormatConditionOperator.GreaterEqual)
							{
								throw new System.ArgumentException("Invalid operator.");
							}
							flag = true;
						}
						else
						{
							flag = false;
						}
						if (this.greaterOrEqual != flag)
						{
							this.greaterOrEqual = flag;
							this.NotifyChanged();
						}
					}

					[System.Runtime.CompilerServices.SpecialName]
					protected SpreadsheetGear.ConditionValueTypes CurrentValueType()
					{
						return this.valueType;
					}

					/// <summary>
					/// On a real change, types without a value drop any formula. Types that take a
					/// value keep an existing formula, but if there is none the number resets to
					/// the subclass default. The collection's 노 call runs before notifying.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					protected void ChangeValueType(SpreadsheetGear.ConditionValueTypes value)
					{
						this.CheckWorksheet();
						if (!this.IsValidValueType(value))
						{
							throw new System.ArgumentException("Invalid condition value type.");
						}
						if (this.valueType != value)
						{
							this.valueType = value;
							if (this.HasNoValue())
							{
								this.SetFormula(null);
							}
							else if (!this.HasFormula())
							{
								this.numericValue = this.GetDefaultValue();
							}
							this.GetOwnerFormat().GetCollection().노();
							this.NotifyChanged();
						}
					}

					/// <summary>
					/// A formula is returned as text in its non-stored form; otherwise the boxed
					/// double is returned.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					protected object GetValue()
					{
						this.CheckWorksheet();
						if (this.HasFormula())
						{
							return this.GetFormulaText(false).ToString();
						}
						return this.numericValue;
					}

					/// <summary>
					/// Strings are parsed as formulas in the non-stored form with the sheet's
					/// context. They count as a change only when the parsed instance differs from
					/// the previous one. int, double and float become a double that replaces any
					/// formula. For example, setting 5 when the number is already 5 but a formula
					/// exists still counts as a change. Any other type throws
					/// InvalidOperationException.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					protected void SetValue(object value)
					{
						this.CheckWorksheet();
						bool flag = false;
						if (value is string)
						{
							string text = (string)value;
							sg_啌.ArgumentInfo previous = this.formula.鳮();
							this.ParseFormula(text, false, null);
							if (previous != this.formula.鳮())
							{
								flag = true;
							}
						}
						else
						{
							double number;
							if (value is int)
							{
								number = (double)((int)value);
							}
							else if (value is double)
							{
								number = (double)value;
							}
							else
							{
								if (!(value is float))
								{
									throw new System.InvalidOperationException("Invalid value type.");
								}
								number = (double)((float)value);
							}
							if (this.numericValue != number || this.HasFormula())
							{
								this.numericValue = number;
								this.SetFormula(null);
								flag = true;
							}
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}

					/// <summary>
					/// These four types take their threshold from the range alone, so they hold
					/// neither a number nor a formula.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					protected bool HasNoValue()
					{
						SpreadsheetGear.ConditionValueTypes type = this.valueType;
						return type == SpreadsheetGear.ConditionValueTypes.LowestValue || type == SpreadsheetGear.ConditionValueTypes.HighestValue || type == SpreadsheetGear.ConditionValueTypes.AutomaticMin || type == SpreadsheetGear.ConditionValueTypes.AutomaticMax;
					}

					[System.Runtime.CompilerServices.SpecialName]
					private bool HasFormula()
					{
						return this.formula.鳮() != null;
					}

					[System.Runtime.CompilerServices.SpecialName]
					private sg_呝 GetWorksheet()
					{
						return this.GetOwnerFormat().뜒();
					}

					private void CheckWorksheet()
					{
						this.GetWorksheet().씓();
					}

					private void NotifyChanged()
					{
						this.GetOwnerFormat().딴();
					}

					/// <summary>
					/// The text is produced for origin row 0, column 0. stored selects between the
					/// stored and the displayed form.
					/// </summary>
					private sg_ꝴ GetFormulaText(bool stored)
					{
						return this.GetOwnerFormat().鳮(this.formula.鳮(), 0, 0, stored);
					}

					/// <summary>
					/// The workbook's esr flag is set true for the parse and restored in finally,
					/// even if parsing throws. Parsing uses the IconSets condition type with
					/// operator None at origin 0, 0. Whenever a parse result exists, its 琛 call
					/// runs with the calc engine after SetFormula.
					/// </summary>
					private void ParseFormula(string text, bool stored, sg_饳 context)
					{
						sg_啌.ArgumentInfo parsed = null;
						sg_呝 sheet = this.GetWorksheet();
						sg_뎗 book = sheet.뮽();
						bool esr = book.esr;
						book.esr = true;
						try
						{
							if (context == null)
							{
								context = sheet.웱();
							}
							parsed = sheet.mergeCells.鳮(SpreadsheetGear.FormatConditionType.IconSets, SpreadsheetGear.FormatConditionOperator.None, text, 1, 0, 0, stored, false, context);
							this.SetFormula(parsed);
						}
						finally
						{
							if (parsed != null)
							{
								parsed.琛(sheet.GetCalcEngine());
							}
							book.esr = esr;
						}
					}

					/// <summary>
					/// Replacing the formula is skipped for the same instance. Otherwise the
					/// collection's 노 call runs before the new formula is stored through the calc
					/// engine.
					/// </summary>
					private void SetFormula(sg_啌.ArgumentInfo value)
					{
						if (this.formula.鳮() != value)
						{
							this.GetOwnerFormat().GetCollection().노();
							this.formula.鳮(this.GetWorksheet().GetCalcEngine(), value);
						}
					}

					private sealed class CfvoLoader
					{
						public sg_턶 Reader;

						public sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion Owner;

						internal void ReadAttribute()
						{
							switch (this.Reader.똣())
							{
							case "type":
								this.Owner.ReadType(this.Reader);
								return;
							case "gte":
								// gte is written straight into the field during loading, without a
								// change notification.
								this.Owner.greaterOrEqual = this.Reader.쟠();
								return;
							case "val":
								this.Owner.ReadValue(this.Reader, this.Reader.둅());
								return;
							default:
								this.Reader.ꂪ();
								return;
							}
						}
					}

					private sealed class CfvoExtLoader
					{
						public sg_턶 Reader;

						public sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ValueCriterion Owner;

						internal void ReadAttribute()
						{
							switch (this.Reader.똣())
							{
							case "type":
								this.Owner.ReadType(this.Reader);
								return;
							case "gte":
								this.Owner.greaterOrEqual = this.Reader.쟠();
								return;
							default:
								this.Reader.ꂪ();
								return;
							}
						}

						internal void ReadElement()
						{
							string name = this.Reader.뜒();
							if (name == "f")
							{
								this.Owner.ReadValue(this.Reader, this.Reader.꺫());
								return;
							}
							this.Reader.ꂪ();
						}
					}
				}

				/// <summary>
				/// A color slot either owns its color in Color2 or follows another slot through
				/// Shared. Reads always resolve through the Shared chain. Writes through SetColor
				/// throw while the slot is shared.
				/// </summary>
				internal class FormatColorSlot : sg_茋, SpreadsheetGear.IFormatColor
				{
					private sg_呝.CellFlags.ConditionalFormat.ConditionalRule Owner;

					private sg_呝.CellFlags.ConditionalFormat.ConditionalRule.FormatColorSlot Shared;

					private sg_涒 Color2;

					internal FormatColorSlot(sg_呝.CellFlags.ConditionalFormat.ConditionalRule rule, sg_涒 color)
					{
						this.Owner = rule;
						this.Color2 = color;
					}

					/// <summary>
					/// A shared slot leaves Color2 at its default until SetShared(null) copies the
					/// shared color into it.
					/// </summary>
					internal FormatColorSlot(sg_呝.CellFlags.ConditionalFormat.ConditionalRule rule, sg_呝.CellFlags.ConditionalFormat.ConditionalRule.FormatColorSlot shared)
					{
						this.Owner = rule;
						this.Shared = shared;
					}

					SpreadsheetGear.Color SpreadsheetGear.IFormatColor.Color
					{
						get
						{
							this.CheckWorksheet();
							return this.GetColor();
						}
						set
						{
							this.CheckWorksheet();
							this.SetColor(sg_涒.鳮(value, false));
						}
					}

					/// <summary>
					/// The index is derived from the effective color resolved against the rule's
					/// theme, so a shared slot reports its source's index.
					/// </summary>
					int SpreadsheetGear.IFormatColor.ColorIndex
					{
						get
						{
							this.CheckWorksheet();
							return sg_鱀.鳮(this.GetEffectiveColor().ꂪ(this.GetTheme(), false));
						}
						set
						{
							this.CheckWorksheet();
							this.SetColor(sg_涒.鳮(value));
						}
					}

					SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.IFormatColor.ThemeColor
					{
						get
						{
							this.CheckWorksheet();
							return this.GetEffectiveColor().ꠢ();
						}
						set
						{
							this.CheckWorksheet();
							this.SetColor(sg_涒.鳮(value, this.GetEffectiveColor().龻()));
						}
					}

					/// <summary>
					/// The tint setter applies only when the effective color's type is 龻. For any
					/// other type the assignment does nothing and sends no notification.
					/// </summary>
					double SpreadsheetGear.IFormatColor.TintAndShade
					{
						get
						{
							this.CheckWorksheet();
							return this.GetEffectiveColor().黌();
						}
						set
						{
							this.CheckWorksheet();
							if (this.GetEffectiveColor().Ꙅ() == sg_涒.ColorType.龻)
							{
								this.SetColor(sg_涒.鳮(this.GetEffectiveColor().ꠢ(), (int)sg_涒.鳮(value)));
							}
						}
					}

					/// <summary>
					/// When a shared slot is unshared, the color it was showing is copied into
					/// Color2 first. That way it keeps displaying the same color. Swapping one
					/// shared source for another copies nothing.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					internal void SetShared(sg_呝.CellFlags.ConditionalFormat.ConditionalRule.FormatColorSlot shared)
					{
						if (this.Shared != shared)
						{
							if (this.IsShared() && shared == null)
							{
								this.Color2 = this.Shared.GetEffectiveColor();
							}
							this.Shared = shared;
						}
					}

					/// <summary>
					/// Only the own color is copied; the Shared link of the target is kept.
					/// IsSameAs and GetHashCode also look only at Color2.
					/// </summary>
					internal void CopyFrom(sg_呝.CellFlags.ConditionalFormat.ConditionalRule.FormatColorSlot source)
					{
						this.Color2 = source.Color2;
					}

					internal bool IsSameAs(sg_呝.CellFlags.ConditionalFormat.ConditionalRule.FormatColorSlot other)
					{
						return sg_涒.鷝(this.Color2, other.Color2);
					}

					public override int GetHashCode()
					{
						return sg_繠.鳮(this.Color2.GetHashCode());
					}

					internal SpreadsheetGear.Color GetColor()
					{
						return this.GetEffectiveColor().鳮(this.GetTheme(), false);
					}

					/// <summary>
					/// Reading a color breaks any sharing, so the value just read is the one in
					/// effect.
					/// </summary>
					internal void Read(sg_턶 reader)
					{
						this.Color2 = reader.鳮(false, false);
						this.Shared = null;
					}

					/// <summary>
					/// The slot's own Color2 is written even when the slot is shared.
					/// </summary>
					internal void Write(sg_툥 writer, string prefix, string name)
					{
						writer.鳮(prefix, name, this.Color2, false);
					}

					/// <summary>
					/// Recurses through the Shared chain until it reaches a slot that is not
					/// shared.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					private sg_涒 GetEffectiveColor()
					{
						if (!this.IsShared())
						{
							return this.Color2;
						}
						return this.Shared.GetEffectiveColor();
					}

					[System.Runtime.CompilerServices.SpecialName]
					private sg_呝.CellFlags.ConditionalFormat GetRule()
					{
						return this.Owner.GetFormat();
					}

					[System.Runtime.CompilerServices.SpecialName]
					private bool IsShared()
					{
						return this.Shared != null;
					}

					[System.Runtime.CompilerServices.SpecialName]
					private sg_卮 GetTheme()
					{
						return this.GetRule().렁();
					}

					[System.Runtime.CompilerServices.SpecialName]
					private sg_呝 GetWorksheet()
					{
						return this.GetRule().뜒();
					}

					private void CheckWorksheet()
					{
						this.GetWorksheet().씓();
					}

					private void NotifyChanged()
					{
						this.GetRule().딴();
					}

					/// <summary>
					/// A shared slot rejects writes. Otherwise Color2 is replaced and a
					/// notification is sent only when the static sg_涒.鳮 comparison of old and new
					/// returns true.
					/// </summary>
					private void SetColor(sg_涒 color)
					{
						if (this.IsShared())
						{
							throw new System.InvalidOperationException("Cannot set color that is shared.");
						}
						if (sg_涒.鳮(this.Color2, color))
						{
							this.Color2 = color;
							this.NotifyChanged();
						}
					}
				}

				internal partial class ColorScaleRule : sg_呝.CellFlags.ConditionalFormat.ConditionalRule, SpreadsheetGear.IColorScale, SpreadsheetGear.IColorScaleCriteria
				{
					/// <summary>
					/// Holds 2 or 3 after a successful load. Changing it through SetCriterionCount
					/// discards the criteria list.
					/// </summary>
					private int criterionCount;

					private List2<sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion> criteria;

					private bool isPercent;

					/// <summary>
					/// The constructor moves the count from 0 to 2. SetCriterionCount therefore
					/// leaves criteria null until it is built by loading or copying.
					/// </summary>
					internal ColorScaleRule(sg_呝.CellFlags.ConditionalFormat format) : base(format)
					{
						this.isPercent = true;
						this.SetCriterionCount(2);
					}

					SpreadsheetGear.IColorScaleCriteria SpreadsheetGear.IColorScale.ColorScaleCriteria
					{
						get
						{
							return this;
						}
					}

					string SpreadsheetGear.IColorScale.Formula
					{
						get
						{
							this.CheckWorksheet();
							global::CellRange range = this.GetFormat().黌();
							return this.GetFormat().鳮(range.ꜳ(), range.龻());
						}
						set
						{
							this.CheckWorksheet();
							sg_呝.CellRange range = this.GetFormat().鷝();
							this.GetFormat().鳮(value, null, range);
							this.NotifyChanged();
						}
					}

					/// <summary>
					/// Indexes from 0 to one less than the count from 鷝(). Negative or larger
					/// indexes throw IndexOutOfRangeException.
					/// </summary>
					SpreadsheetGear.IColorScaleCriterion SpreadsheetGear.IColorScaleCriteria.this[int index]
					{
						get
						{
							this.CheckWorksheet();
							if (index < 0 || index >= this.鷝())
							{
								throw new System.IndexOutOfRangeException("Invalid criterion index.");
							}
							return this.鳮(index);
						}
					}

					int SpreadsheetGear.IColorScaleCriteria.Count
					{
						get
						{
							this.CheckWorksheet();
							return this.鷝();
						}
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal override sg_呝.CellFlags.ConditionalFormat.ElementState GetElementState()
					{
						return sg_呝.CellFlags.ConditionalFormat.ElementState.鷝;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal override bool DependsOnRange()
					{
						int index = 0;
						while (index < this.鷝())
						{
							if (!this.criteria.ꆙ(index).DependsOnRange())
							{
								index++;
								continue;
							}
							return true;
						}
						return false;
					}

					/// <summary>
					/// Expects source to be a ColorScaleRule. New criteria are built for this rule
					/// with their own indexes, each copying the matching source criterion. The list
					/// length follows the source list, not criterionCount.
					/// </summary>
					internal override void CopyFrom(sg_呝.CellFlags.ConditionalFormat.ConditionalRule source)
					{
						sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule other = source as sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule;
						this.SetCriterionCount(other.criterionCount);
						this.isPercent = other.isPercent;
						List2<sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion> sourceCriteria = other.criteria;
						int count = sourceCriteria.ꜳ();
						this.criteria = new List2<sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion>(count);
						for (int i = 0; i < count; i++)
						{
							sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion criterion = new sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion(this, i, false);
							criterion.CopyFrom(sourceCriteria.ꆙ(i));
							this.criteria.鳮(criterion);
						}
					}

					/// <summary>
					/// The flags and counts are compared before the criteria. Criteria are compared
					/// pairwise in index order, so two scales with the same stops in a different
					/// order differ.
					/// </summary>
					internal override bool IsSameAs(sg_呝.CellFlags.ConditionalFormat.ConditionalRule other)
					{
						sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule rule = other as sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule;
						if (this.isPercent != rule.isPercent || this.criterionCount != rule.criterionCount)
						{
							return false;
						}
						int count = this.鷝();
						int otherCount = rule.鷝();
						if (count != otherCount)
						{
							return false;
						}
						for (int i = 0; i < count; i++)
						{
							if (!this.criteria.ꆙ(i).IsSameAs(rule.criteria.ꆙ(i)))
							{
								return false;
							}
						}
						return true;
					}

					public override int GetHashCode()
					{
						int hash = sg_繠.鳮(this.鷝(), this.criterionCount, this.isPercent ? 3 : 2);
						for (int i = 0; i < this.鷝(); i++)
						{
							hash = sg_繠.鳮(hash, this.criteria.ꆙ(i).GetHashCode());
						}
						return hash;
					}

					/// <summary>
					/// Criteria 0 and 1 give the low and high stops. With three criteria, criterion
					/// 1 becomes the middle stop and criterion 2 the high stop, and the cell's
					/// value picks which half to interpolate. Example with stops 0, 50 and 100 and
					/// a value of 75: low becomes 50 with the middle color, high stays 100, and the
					/// fraction is 0.5.
					/// </summary>
					internal override bool TryApply(sg_呝.FormatMatch match)
					{
						int row = match.黌();
						int column = match.龻();
						double value = 0.0;
						if (!this.TryGetCellValue(row, column, ref value))
						{
							return false;
						}
						this.鳮();
						double low;
						SpreadsheetGear.Color lowColor;
						if (!this.TryGetCriterion(0, row, column, value, out low, out lowColor))
						{
							return false;
						}
						double high;
						SpreadsheetGear.Color highColor;
						if (!this.TryGetCriterion(1, row, column, value, out high, out highColor))
						{
							return false;
						}
						// The thresholds are ordered so that low ≤ high before any middle stop is
						// placed between them.
						if (low > high)
						{
							double swap = low;
							low = high;
							high = swap;
						}
						if (this.criterionCount == 3)
						{
							double middle = high;
							SpreadsheetGear.Color middleColor = highColor;
							if (!this.TryGetCriterion(2, row, column, value, out high, out highColor))
							{
								return false;
							}
							if (middle > high)
							{
								double swap = middle;
								middle = high;
								high = swap;
							}
							if (middle < low)
							{
								double swap = middle;
								middle = low;
								low = swap;
							}
							if (value < middle)
							{
								high = middle;
								highColor = middleColor;
							}
							else
							{
								low = middle;
								lowColor = middleColor;
							}
						}
						int red = this.Interpolate((int)lowColor.R, (int)highColor.R, value, low, high);
						int green = this.Interpolate((int)lowColor.G, (int)highColor.G, value, low, high);
						int blue = this.Interpolate((int)lowColor.B, (int)highColor.B, value, low, high);
						match.color = SpreadsheetGear.Color.FromArgb(red, green, blue);
						return true;
					}

					/// <summary>
					/// Values outside the range clamp the fraction to 0 or 1. A zero-width range
					/// uses 1, which gives the high color. Example from 255 to 0 with value 25 in
					/// 0–100: 255 − 255 × 0.25 = 191.25, truncated to 191. Results are also clamped
					/// to 0–255.
					/// </summary>
					private int Interpolate(int from, int to, double value, double low, double high)
					{
						double fraction;
						if (value < low)
						{
							fraction = 0.0;
						}
						else if (value > high)
						{
							fraction = 1.0;
						}
						else if (high != low)
						{
							fraction = (value - low) / (high - low);
						}
						else
						{
							fraction = 1.0;
						}
						double component = (double)from + (double)(to - from) * fraction;
						if (component < 0.0)
						{
							return 0;
						}
						if (component > 255.0)
						{
							return 255;
						}
						return (int)component;
					}

					/// <summary>
					/// The color is read even when resolving the threshold fails, in which case the
					/// caller discards both.
					/// </summary>
					private bool TryGetCriterion(int index, int row, int column, double cellValue, out double threshold, out SpreadsheetGear.Color color)
					{
						sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion criterion = this.criteria.ꆙ(index);
						color = criterion.ꑦ();
						return criterion.ResolveValue(this, row, column, cellValue, out threshold);
					}

					/// <summary>
					/// The 鷝 flag forces a solid pattern. The 黌 flag takes the color computed by
					/// TryApply and is then cleared in the caller's flags.
					/// </summary>
					internal void ApplyFill(sg_呝.FormatMatch match, ref sg_猬.aae flags, ref SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color color)
					{
						if ((flags & sg_猬.aae.鷝) != 0)
						{
							pattern = SpreadsheetGear.Pattern.Solid;
						}
						if ((flags & sg_猬.aae.黌) != 0)
						{
							color = match.color;
							flags &= ~sg_猬.aae.黌;
						}
					}

					/// <summary>
					/// Formulas are released while the format reference is still set, before
					/// base.Detach clears it.
					/// </summary>
					internal override void Detach()
					{
						this.ResetCriteria();
						base.Detach();
					}

					private void ResetCriteria()
					{
						if (this.criteria != null)
						{
							int count = this.criteria.ꜳ();
							for (int i = 0; i < count; i++)
							{
								this.criteria.ꆙ(i).ResetFormula();
							}
						}
					}

					/// <summary>
					/// Any change of count releases the existing formulas and drops the list, so it
					/// must be rebuilt before TryApply or the indexer are used. Setting the same
					/// count keeps the list.
					/// </summary>
					internal void SetCriterionCount(int count)
					{
						if (count != this.criterionCount)
						{
							this.ResetCriteria();
							this.criteria = null;
							this.criterionCount = count;
						}
					}

					/// <summary>
					/// A fresh criteria list is created between the two reader callbacks.
					/// Afterwards cmz must lie between 2 and the limit of 3 placed in 黌, and must
					/// equal ꂪ. Otherwise the reader's ꂪ call is made. criterionCount takes cmz
					/// either way.
					/// </summary>
					internal void ReadColorScale(sg_턶 reader)
					{
						sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleXmlLoader loader = new sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleXmlLoader();
						loader.cmy = reader;
						loader.龻 = this;
						loader.cmy.鳮(new sg_ャ(loader.鳮));
						this.criteria = new List2<sg_呝.CellFlags.ConditionalFormat.ConditionalRule.ColorScaleRule.ColorScaleCriterion>();
						int minimumCount = 2;
						loader.黌 = 3;
						loader.cmz = 0;
						loader.ꂪ = 0;
						loader.cmy.黌(new sg_ャ(loader.鷝));
						if (loader.cmz < minimumCount || loader.cmz > loader.黌 || loader.cmz != loader.ꂪ)
						{
							loader.cmy.ꂪ();
						}
						this.criterionCount = loader.cmz;
					}

					internal void SkipExtension(sg_턶 reader)
					{
						reader.뮽();
					}
				}
			}
		}
	}
}
