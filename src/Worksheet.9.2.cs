/*
 * Parses, stores, evaluates and applies the conditional formatting rules of a worksheet. CellFlags
 * is the per-sheet collection: it turns formula text into parsed formulas or constants, loads
 * entries from binary records and XML, writes them back, and passes reference adjustments and
 * merges on to its entries. ConditionalFormat is one rule inside an entry: it holds the condition
 * type, operators, up to two formula slots and an optional type-specific rule object, and
 * evaluates itself against a cell. When a rule matches, its ApplyFont, ApplyNumberFormat and
 * ApplyInterior methods fill in only those attributes whose pending flags are still set. Formula
 * parsing and display text go through the workbook's shared parse buffer and formula text builder,
 * so each result must be used before the next call reuses them.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet
{
	#region Nested type: CellFlags

	internal partial class CellFlags : IComparer<CellFlags.ConditionalFormat>
	{
		#region Methods

		#region internal Methods

		/// <summary>
		/// Returns null for a null or empty formula; otherwise the caller receives the result with
		/// one added reference. Text starting with '=' (or any text when isR1C1 is set) is parsed
		/// as a full formula. All other text becomes a constant: a number, then a date, then a
		/// boolean for the value, expression and scale types, and text for everything else. For
		/// example "5" on a CellValue rule gives a number token, while "abc" on the same rule falls
		/// through to a text constant.
		/// </summary>
		internal Formulas.ArgumentInfo ParseFormula(SpreadsheetGear.FormatConditionType coType, SpreadsheetGear.FormatConditionOperator op, string formula, int formulaCount, int row, int col, bool isR1C1, bool noConvert, FormulaCulture culture)
		{
			// Only Between/NotBetween cell-value rules and text rules may carry more than one
			// formula, so every other type must be called with a count of exactly one.
			var isNumericExpression = (coType == SpreadsheetGear.FormatConditionType.CellValue && (op == SpreadsheetGear.FormatConditionOperator.Between || op == SpreadsheetGear.FormatConditionOperator.NotBetween)) || coType == SpreadsheetGear.FormatConditionType.TextString;

			if (formula != null && formula.Length > 0)
			{
				if (formulaCount != 1 && !isNumericExpression)
					throw new ArgumentException("Conditional format requires only one formula.");

				var sheet = worksheet;
				var workbook = sheet.Book;
				var formulaParser = workbook.Engine;

				if (formula[0] == '=' || isR1C1)
				{
					SpreadsheetGear.ReferenceStyle refStyle;
					// noConvert forces the invariant culture and A1 references, so the text is
					// read in a fixed form regardless of workbook settings.
					if (noConvert)
					{
						culture = FormulaCulture.Invariant;
						refStyle = SpreadsheetGear.ReferenceStyle.A1;
					}
					else if (isR1C1 && !sheet.Owner.SupportsR1C1())
						refStyle = SpreadsheetGear.ReferenceStyle.A1;
					else
						refStyle = workbook.GetReferenceStyle();

					Formulas.ArgumentInfo rv = formulaParser.Parse(culture, formula, sheet, row, col, FormulaUsage.Conditional, refStyle, sheet, default(CalcEngine.Parsing.ParseFlags), true, false, false, false);
					if (rv == null)
						throw new ArgumentException("Invalid conditional format formula.");
					// The reference is taken before the shared parser is reset, and it is handed
					// over to the caller.
					rv.AddRef();
					formulaParser.ResetParser();
					return rv;
				}

				// The literal is loaded into the workbook's shared parse buffer, which the number,
				// date, boolean and text steps below all read.
				workbook.parseBuffer.SetText(formula);
				Formulas.ArgumentInfo constant = null;
				var parsed = false;
				var parser = new NumberParser(culture, workbook.parseBuffer);
				parser.Begin();
				if (coType == SpreadsheetGear.FormatConditionType.CellValue || coType == SpreadsheetGear.FormatConditionType.Expression || coType == SpreadsheetGear.FormatConditionType.ColorScale || coType == SpreadsheetGear.FormatConditionType.Databar || coType == SpreadsheetGear.FormatConditionType.IconSets)
				{
					double number = 0d;
					if (parser.TryParseNumber(ref number, false, false) != NumberParser.MatchResult.NoMatch)
					{
						constant = formulaParser.CreateFormula(formulaParser.CreateNumberToken(number));
						parsed = true;
					}
					else
					{
						int dateFormat = 0;
						bool boolValue;
						// Dates are converted to serial numbers using the book's 1904 date
						// setting, so the same text can give different numbers in 1900- and
						// 1904-based books.
						if (parser.TryParseDate(ref number, ref dateFormat, sheet.Owner.Date1904, -1, false))
						{
							constant = formulaParser.CreateFormula(formulaParser.CreateNumberToken(number));
							parsed = true;
						}
						else if (parser.TryParseBoolean(out boolValue) && parser.IsAtEnd())
						{
							constant = formulaParser.CreateBooleanFormula(boolValue);
							parsed = true;
						}
					}
				}

				if (!parsed)
				{
					// Text constants are capped at 255 characters: a 255-character literal is
					// stored, and a 256-character one throws.
					if (workbook.parseBuffer.GetLength() <= 255)
						constant = formulaParser.CreateFormula(formulaParser.CreateTextToken(ref workbook.parseBuffer, sheet.Owner));
					else
						throw new InvalidOperationException(string.Format("Conditional format text limited to {0} characters.", 255));
				}

				constant.AddRef();
				return constant;
			}

			return null;
		}

		/// <summary>
		/// The entry is added to the collection before its record is read, and it stays in the
		/// collection even if the record turns out to be unusable.
		/// </summary>
		internal void LoadRecord(RecordStream old)
		{
			var critEx = new ConditionalFormat.FormatEntry(worksheet);
			Add(critEx);
			critEx.LoadRecord(old);
		}

		/// <summary>
		/// The entry is added first so that it is part of the collection while it loads. If loading
		/// fails, RemoveAt(count - 1) drops the last item, which is that entry provided Add
		/// appended it.
		/// </summary>
		internal void LoadXml(XmlPartReader apron, bool def)
		{
			var critEx = new ConditionalFormat.FormatEntry(worksheet);
			Add(critEx);
			if (!critEx.LoadXml(apron, def))
				RemoveAt(count - 1);
		}

		internal void LoadXml(XmlPartReader apron)
		{
			var critEx = new ConditionalFormat.FormatEntry(worksheet);
			Add(critEx);
			if (!critEx.LoadXml(apron))
				RemoveAt(count - 1);
		}

		/// <summary>
		/// A reader helper bound to this collection is called once for each CfRule element found
		/// under the given reader.
		/// </summary>
		internal void ReadConditionalFormatting(XmlPartReader range)
		{
			var ex = new ConditionalFormattingReader();
			ex.reader = range;
			ex.collection = this;
			ex.reader.ReadElements(XmlName.CfRule, new ReaderCallback(ex.OnRule));
		}

		/// <summary>
		/// Begin is called once on the adjuster before every item is visited in collection order.
		/// </summary>
		internal void Visit(ReferenceAdjuster adjuster)
		{
			adjuster.Begin();
			for (var num = 0; num < count; num++)
				items[num].Visit(adjuster);
		}

		/// <summary>
		/// Every entry's area is removed before any entry is committed, so no commit happens while
		/// other incoming areas are still present. Each entry is then either merged into an
		/// equivalent existing entry or, when it is its own equivalent, committed directly.
		/// </summary>
		internal void MergeEntries(List<ConditionalFormat.FormatEntry> entries)
		{
			var burnCount = entries.Count;

			for (var i = 0; i < burnCount; i++)
				RemoveArea(entries[i].GetArea());

			for (var i = 0; i < burnCount; i++)
			{
				var next = entries[i];
				var homo = FindEquivalent(next);
				if (homo != next)
					homo.MergeFrom(next);
				homo.Commit();
			}
		}

		/// <summary>
		/// Each item appends its matching entries to homos, which is passed by ref so an item can
		/// allocate the list when none exists yet.
		/// </summary>
		internal void CollectEntries(CellRange pass, ref List<ConditionalFormat.FormatEntry> homos)
		{
			for (var i = 0; i < count; i++)
				items[i].CollectEntries(pass, ref homos);
		}

		internal void WriteRecords(RecordStream old)
		{
			if (count != 0)
				for (var num = 0; num < count; num++)
					items[num].WriteRecord(old);
		}

		internal int RuleCount() => count;

		private void AddFlags(CellFlag value)
		{
			flags |= value;
		}

		/// <summary>
		/// True when any bit of value is set, not only when all of them are.
		/// </summary>
		internal bool HasFlags(CellFlag value) => (flags & value) != 0;

		/// <summary>
		/// Orders rules by ascending Priority; for example priorities 3 and 7 give -4, so the
		/// priority-3 rule sorts first.
		/// </summary>
		int IComparer<ConditionalFormat>.Compare(ConditionalFormat x, ConditionalFormat y) => x.GetPriority() - y.GetPriority();

		#endregion

		#endregion

		#region Nested type: ConditionalFormat

		internal partial class ConditionalFormat
		{
			#region Fields

			/// <summary>
			/// Identifier string, created on first request by GetItemId and not copied by Clone.
			/// </summary>
			private string ItemText;
			private StyleFormat Format;
			private SpreadsheetGear.FormatConditionOperator Operator3;
			private SpreadsheetGear.ContainsOperator TextOperator2;
			private SpreadsheetGear.TimePeriods TimePeriod;
			private int Priority;
			private bool StopIfTrue2;
			private CellFlag flags;
			private SpreadsheetGear.FormatConditionType conditionType;
			/// <summary>
			/// First formula slot: the condition formula, the first operand of a cell-value rule,
			/// or the gating formula of a scale rule.
			/// </summary>
			private Formulas.FormulaSlot Formula12;
			/// <summary>
			/// Second formula slot: the upper bound of Between/NotBetween, or the text operand of a
			/// TextString rule.
			/// </summary>
			private Formulas.FormulaSlot Formula22;
			private FormatEntry Owner;
			/// <summary>
			/// Holds the type-specific rule object for the above-average, color scale, data bar,
			/// icon set, top-10 and unique-values types, not only for data bars. It is null for
			/// every other type.
			/// </summary>
			private ConditionalRule DataBarExtension;

			#endregion

			#region internal Methods

			/// <summary>
			/// Builds a copy of this rule for owner. SetConditionType creates the copy's
			/// type-specific rule, and that rule then copies its settings from this one. Priority
			/// is copied as it stands, while the identifier is not copied, so the clone gets a new
			/// one on request.
			/// </summary>
			internal ConditionalFormat Clone(FormatEntry owner, Formulas.FormulaCopier copier, bool shareFormat)
			{
				var rv = new ConditionalFormat(owner);
				rv.SetConditionType(conditionType);
				rv.Operator3 = Operator3;
				rv.TextOperator2 = TextOperator2;
				rv.TimePeriod = TimePeriod;
				rv.Priority = Priority;
				rv.StopIfTrue2 = StopIfTrue2;

				if (DataBarExtension != null)
					rv.DataBarExtension.CopyFrom(DataBarExtension);

				if (Format != null)
				{
					// The same style instance is shared only within the same owner when sharing is
					// requested. Any other case interns the style into the target workbook's style
					// table.
					if (owner == Owner && shareFormat)
					{
						rv.Format = Format;
						Format.AddRef();
						rv.RegisterFormat();
					}
					else
					{
						rv.Format = owner.GetWorksheet().Owner.GetStyleTable().Intern(Format);
						if (shareFormat)
							rv.RegisterCopiedFormat();
						else
							rv.RegisterFormat();
					}
				}

				var engine = owner.GetWorksheet().GetCalcEngine();
				// Without a copier the same formula objects go into the new slots. With one, each
				// formula is copied with zero offsets and the copier's parser is reset after each
				// copy.
				if (copier == null)
				{
					rv.Formula12.Set(engine, Formula12.Get());
					rv.Formula22.Set(engine, Formula22.Get());
				}
				else
				{
					var formula = Formula12.Get();
					if (formula != null)
					{
						rv.Formula12.Set(engine, copier.Copy(formula, 0, 0, 0, 0, FormulaUsage.Copied, rv.GetWorksheet(), false));
						copier.GetEngine().ResetParser();
					}
					formula = Formula22.Get();
					if (formula != null)
					{
						rv.Formula22.Set(engine, copier.Copy(formula, 0, 0, 0, 0, FormulaUsage.Copied, rv.GetWorksheet(), false));
						copier.GetEngine().ResetParser();
					}
				}

				return rv;
			}

			#endregion

			#region internal Constructors

			/// <summary>
			/// Both formula slots are created empty here, so later code can call Get and Set on
			/// them without null checks.
			/// </summary>
			internal ConditionalFormat(FormatEntry parent)
			{
				Owner = parent;
				Formula12 = new Formulas.FormulaSlot();
				Formula22 = new Formulas.FormulaSlot();
			}

			internal ConditionalFormat(FormatEntry parent, SpreadsheetGear.FormatConditionType coType, SpreadsheetGear.FormatConditionOperator op, SpreadsheetGear.ContainsOperator contains, SpreadsheetGear.TimePeriods timePeriod, Formulas.ArgumentInfo lhsFormula, Formulas.ArgumentInfo rhsFormula) : this(parent)
			{
				SetConditionType(coType);
				Operator3 = op;
				TextOperator2 = contains;
				TimePeriod = timePeriod;
				var engine = parent.GetWorksheet().GetCalcEngine();
				Formula12.Set(engine, lhsFormula);
				Formula22.Set(engine, rhsFormula);
			}

			#endregion

			#region internal Methods

			internal CellRange GetRange() => Owner.Region();

			internal global::CellRange GetBounds() => Owner.RangeValue();

			internal SpreadsheetGear.TimePeriods GetTimePeriod() => TimePeriod;

			/// <summary>
			/// Decides whether stop-if-true can apply, given pMax. Color scale, data bar and icon
			/// set rules never allow it. Top-10 rules refuse it when pMax is above 1, and so do
			/// above-average rules that use standard deviation. Text rules refuse it when their
			/// text operand is not text.
			/// </summary>
			internal bool SupportsStopIfTrue(int pMax)
			{
				switch (conditionType)
				{
					case SpreadsheetGear.FormatConditionType.TextString:
						if ((GetTextStyle() & ElementState.Invalid) != 0)
							return false;
						break;
					case SpreadsheetGear.FormatConditionType.Top10:
						if (pMax > 1)
							return false;
						break;
					case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
						if (pMax > 1 && GetAboveAverageData().UsesStdDev())
							return false;
						break;
					case SpreadsheetGear.FormatConditionType.ColorScale:
					case SpreadsheetGear.FormatConditionType.Databar:
					case SpreadsheetGear.FormatConditionType.IconSets:
						return false;
				}

				return true;
			}

			internal void ClearFormulas()
			{
				var book = GetBookContext().book;

				Formula12.Clear(book);
				Formula22.Clear(book);
			}

			/// <summary>
			/// Formula-based types need the first formula. A CellValue rule also needs the second
			/// formula for Between and NotBetween. All other types never report a missing formula.
			/// </summary>
			internal bool HasMissingFormula()
			{
				switch (conditionType)
				{
					case SpreadsheetGear.FormatConditionType.Expression:
					case SpreadsheetGear.FormatConditionType.TextString:
					case SpreadsheetGear.FormatConditionType.BlanksCondition:
					case SpreadsheetGear.FormatConditionType.TimePeriod:
					case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
					case SpreadsheetGear.FormatConditionType.ErrorsCondition:
					case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
						return Formula12.Get() == null;

					case SpreadsheetGear.FormatConditionType.CellValue:
						if (Formula12.Get() == null)
							return true;
						return (Operator3 == SpreadsheetGear.FormatConditionOperator.Between || Operator3 == SpreadsheetGear.FormatConditionOperator.NotBetween) && Formula22.Get() == null;

					default:
						return false;
				}
			}

			/// <summary>
			/// A TextString rule is Invalid when its second formula exists but is not a text
			/// constant. For the three scale types the state comes from their rule object, so that
			/// object must exist.
			/// </summary>
			internal ElementState GetTextStyle()
			{
				switch (conditionType)
				{
					case SpreadsheetGear.FormatConditionType.TextString:
						var formula = Formula22.Get();
						if (formula != null && formula.GetKind() != Formulas.FormulaNodes.Kind.Text)
							return ElementState.Invalid;
						break;
					case SpreadsheetGear.FormatConditionType.ColorScale:
					case SpreadsheetGear.FormatConditionType.Databar:
					case SpreadsheetGear.FormatConditionType.IconSets:
						return DataBarExtension.GetState();
				}

				return ElementState.None;
			}

			internal bool HasVolatileFormula() => Formula12.Get() != null && Formula12.Get().IsVolatile() || Formula22.Get() != null && Formula22.Get().IsVolatile();

			internal SpreadsheetGear.FormatConditionOperator GetOperator() => Operator3;

			internal FormatEntry GetCollection() => Owner;

			internal int GetPriority() => Priority;

			internal bool GetStopIfTrue() => StopIfTrue2;

			/// <summary>
			/// Calls for color scale, data bar and icon set rules are ignored, which keeps this
			/// setter consistent with SupportsStopIfTrue.
			/// </summary>
			internal void SetStopIfTrue(bool newVal)
			{
				if (conditionType != SpreadsheetGear.FormatConditionType.ColorScale && conditionType != SpreadsheetGear.FormatConditionType.Databar && conditionType != SpreadsheetGear.FormatConditionType.IconSets)
					StopIfTrue2 = newVal;
			}

			internal SpreadsheetGear.ContainsOperator GetContainsOperator() => TextOperator2;

			/// <summary>
			/// True when either formula, or the type-specific rule, contains references.
			/// </summary>
			internal bool HasAnyFormulaValue() => (Formula12.Get() != null && Formula12.Get().HasReferences()) ||
												 (Formula22.Get() != null && Formula22.Get().HasReferences()) ||
												 DataBarExtension != null && DataBarExtension.HasReferences();

			internal SpreadsheetGear.FormatConditionType GetConditionType() => conditionType;

			internal ConditionalRule.AboveAverageRule GetAboveAverageData() => DataBarExtension as ConditionalRule.AboveAverageRule;
			internal ConditionalRule.ColorScaleRule GetColorScaleData() => DataBarExtension as ConditionalRule.ColorScaleRule;
			internal ConditionalRule.DataBarRule GetDataBarData() => DataBarExtension as ConditionalRule.DataBarRule;
			internal ConditionalRule.IconSetRule GetIconSetData() => DataBarExtension as ConditionalRule.IconSetRule;
			internal ConditionalRule.Top10Rule GetTop10Data() => DataBarExtension as ConditionalRule.Top10Rule;
			internal ConditionalRule.UniqueValuesRule GetUniqueValuesData() => DataBarExtension as ConditionalRule.UniqueValuesRule;

			/// <summary>
			/// Formula-based types match when the first formula evaluates to true without an error.
			/// Scale types use that formula only as a gate and then ask their rule object. Top-10,
			/// unique-values and above-average rules go straight to their rule object. All other
			/// types compare the cell's own value with the operands.
			/// </summary>
			internal bool Evaluate(FormatMatch match)
			{
				var row = match.GetRow();
				var column = match.GetColumn();
				var sheet = Owner.GetWorksheet();
				var engine = sheet.GetCalcEngine();
				var context = engine.GetContext();

				var result = false;
				switch (GetConditionType())
				{
					case SpreadsheetGear.FormatConditionType.Expression:
					case SpreadsheetGear.FormatConditionType.TextString:
					case SpreadsheetGear.FormatConditionType.BlanksCondition:
					case SpreadsheetGear.FormatConditionType.TimePeriod:
					case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
					case SpreadsheetGear.FormatConditionType.ErrorsCondition:
					case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
						// With no formula stored, these types never match.
						if (Formula12.Get() != null)
						{
							var value = engine.Evaluate(sheet, Formula12.Get(), row, column, true);
							var isTrue = value.ToBoolean(ref context.valueStack, false);
							result = !value.IsError() && isTrue;
						}
						break;
					case SpreadsheetGear.FormatConditionType.ColorScale:
					case SpreadsheetGear.FormatConditionType.Databar:
					case SpreadsheetGear.FormatConditionType.IconSets:
						if (Formula12.Get() != null)
						{
							var value = engine.Evaluate(sheet, Formula12.Get(), row, column, true);
							var isTrue = value.ToBoolean(ref context.valueStack, false);
							if (value.IsError() || !isTrue)
								break;
						}

						result = DataBarExtension.Evaluate(match);
						break;
					case SpreadsheetGear.FormatConditionType.Top10:
					case SpreadsheetGear.FormatConditionType.UniqueValues:
					case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
						result = DataBarExtension.Evaluate(match);
						break;
					default:
					{
						// The cell value is read into a pushed stack slot, and the Pop at the end
						// of this case keeps the value stack balanced for the later operand
						// evaluations.
						context.valueStack.Push();
						var cellValue = context.valueStack.Top();
						sheet.GetCellBlock(column).ReadValue(row, (Formulas.NumberResult)cellValue, false);

						// A cell that holds an error never matches a cell-value rule.
						if (!cellValue.IsError())
						{
							var failed = false;
							var operand = EvaluateOperand(Formula12.Get(), row, column, ref failed);
							var comparison = cellValue.CompareTo(ref context.valueStack, operand);
							if (!failed)
							{
								switch (GetOperator())
								{
									case SpreadsheetGear.FormatConditionOperator.Between:
									case SpreadsheetGear.FormatConditionOperator.NotBetween:
									{
										operand = EvaluateOperand(Formula22.Get(), row, column, ref failed);
										if (failed)
											break;
										var secondComparison = cellValue.CompareTo(ref context.valueStack, operand);
										// Bounds may be given in either order. For a value of 5
										// with first formula 10 and second formula 1, comparison
										// is negative and secondComparison positive, so the second
										// clause makes it inside.
										var inside = (comparison >= 0 && secondComparison <= 0) || (secondComparison >= 0 && !(comparison > 0));
										if (GetOperator() == SpreadsheetGear.FormatConditionOperator.Between)
											result = inside;
										else
											result = !inside;
										break;
									}
									case SpreadsheetGear.FormatConditionOperator.Equal:
										result = comparison == 0;
										break;
									case SpreadsheetGear.FormatConditionOperator.Greater:
										result = comparison > 0;
										break;
									case SpreadsheetGear.FormatConditionOperator.GreaterEqual:
										result = comparison >= 0;
										break;
									case SpreadsheetGear.FormatConditionOperator.Less:
										result = comparison < 0;
										break;
									case SpreadsheetGear.FormatConditionOperator.LessEqual:
										result = comparison <= 0;
										break;
									case SpreadsheetGear.FormatConditionOperator.NotEqual:
										result = comparison != 0;
										break;
								}
							}
						}

						context.valueStack.Pop();
						break;
					}
				}

				return result;
			}

			/// <summary>
			/// Evaluates one operand formula at the cell's position and sets failed when the value
			/// stack reports a failure. The flag is only ever set here, never cleared, so it must
			/// start false. A null formula produces an empty value.
			/// </summary>
			internal Formulas.CalcValue EvaluateOperand(Formulas.ArgumentInfo lhsFormula, int row, int col, ref bool failed)
			{
				Formulas.CalcValue lhsValue;
				var sheet = Owner.GetWorksheet();
				var engine = sheet.GetCalcEngine();
				var context = engine.GetContext();

				if (lhsFormula != null)
				{
					lhsValue = engine.Evaluate(sheet, lhsFormula, row, col, true);
					if (context.valueStack.HasFailed())
						failed = true;
				}
				else
				{
					context.valueStack.Push();
					lhsValue = context.valueStack.Top();
					lhsValue.SetEmpty();
					context.valueStack.Pop();
				}
				return lhsValue;
			}

			/// <summary>
			/// Only color scale, data bar and icon set rules show their gating formula; all other
			/// types give an empty string.
			/// </summary>
			internal string GetScaleFormulaText(int row, int col)
			{
				switch (conditionType)
				{
					case SpreadsheetGear.FormatConditionType.ColorScale:
					case SpreadsheetGear.FormatConditionType.Databar:
					case SpreadsheetGear.FormatConditionType.IconSets:
						return FormatFormula(Formula12.Get(), row, col, false).ToString();
					default: return string.Empty;
				}
			}

			/// <summary>
			/// Text of the first formula for cell-value and formula-based types. Scale, top-10 and
			/// similar types give an empty string.
			/// </summary>
			internal string GetFirstFormulaText(int row, int col)
			{
				switch (conditionType)
				{
					case SpreadsheetGear.FormatConditionType.CellValue:
					case SpreadsheetGear.FormatConditionType.Expression:
					case SpreadsheetGear.FormatConditionType.TextString:
					case SpreadsheetGear.FormatConditionType.BlanksCondition:
					case SpreadsheetGear.FormatConditionType.TimePeriod:
					case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
					case SpreadsheetGear.FormatConditionType.ErrorsCondition:
					case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
						return FormatFormula(Formula12.Get(), row, col, false).ToString();
					default: return string.Empty;
				}
			}

			/// <summary>
			/// Only CellValue rules expose a second formula as text.
			/// </summary>
			internal string GetSecondFormulaText(int row, int col)
			{
				switch (conditionType)
				{
					case SpreadsheetGear.FormatConditionType.CellValue:
						return FormatFormula(Formula22.Get(), row, col, false).ToString();
					default: return string.Empty;
				}
			}

			/// <summary>
			/// Writes into the workbook's single formulaText builder and returns that builder
			/// itself, so the next call overwrites the result; the text getters call ToString at
			/// once for this reason. With rawA1 the '=' is left out and A1 references are forced.
			/// Otherwise the book's reference style is used. A null formula, or one that formats to
			/// nothing, returns TextBuilder.Empty.
			/// </summary>
			internal TextBuilder FormatFormula(Formulas.ArgumentInfo lhsFormula, int row, int col, bool rawA1)
			{
				var sheet = Owner.GetWorksheet();
				var book = sheet.Book;
				book.formulaText.SetLength(0);
				if (lhsFormula != null)
				{
					lhsFormula.GetKind();
					if (!rawA1)
						book.formulaText.Append('=');

					if (lhsFormula != null)
					{
						SpreadsheetGear.ReferenceStyle refStyle;
						if (rawA1)
							refStyle = SpreadsheetGear.ReferenceStyle.A1;
						else
							refStyle = book.GetReferenceStyle();
						book.Engine.FormatFormula(ref book.Engine.GetContext().valueStack, sheet, row, col, lhsFormula, refStyle, ref book.formulaText);
					}

					if (book.formulaText.GetLength() != 0)
						return book.formulaText;
				}

				return TextBuilder.Empty;
			}

			/// <summary>
			/// Returns the text of a TextString rule's second formula only when that formula is a
			/// text constant. Every other case gives an empty builder.
			/// </summary>
			internal TextBuilder GetTextValue()
			{
				if (conditionType == SpreadsheetGear.FormatConditionType.TextString)
				{
					var formula = Formula22.Get();
					if (formula != null)
					{
						var kind = formula.GetKind();
						if (kind == Formulas.FormulaNodes.Kind.Text)
							return ((Formulas.TextFormula)formula).GetText();
					}
				}
				return TextBuilder.Empty;
			}

			internal string GetTextValueString() => GetTextValue().ToString();

			internal string GetItemId()
			{
				// The braced, upper-case GUID is generated on first request and reused afterwards,
				// so the identifier stays the same for the life of this object.
				if (ItemText == null)
					ItemText = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
				return ItemText;
			}

			/// <summary>
			/// dirtyFlag marks font attributes not yet decided. A rule sets an attribute only while
			/// its bit is still set and then clears the bit, so the first rule applied to an
			/// attribute wins and later rules cannot override it. Attributes this rule's font
			/// leaves unset stay pending.
			/// </summary>
			internal void ApplyFont(ref FontFormat.FontFlags dirtyFlag, ref FontFormat.FontFlags values, ref SpreadsheetGear.UnderlineStyle underline, ref SpreadsheetGear.Color color, ref bool colorSet)
			{
				var font = GetFont();
				if (font != null)
				{
					if (font.IsBoldSet() && (dirtyFlag & FontFormat.FontFlags.BoldDefined) != 0)
					{
						if (font.IsBold())
							values |= FontFormat.FontFlags.Bold;
						else
							values &= ~FontFormat.FontFlags.Bold;
						dirtyFlag &= ~FontFormat.FontFlags.BoldDefined;
					}
					if (font.IsItalicSet() && (dirtyFlag & FontFormat.FontFlags.ItalicDefined) != 0)
					{
						if (font.IsItalic())
							values |= FontFormat.FontFlags.Italic;
						else
							values &= ~FontFormat.FontFlags.Italic;
						dirtyFlag &= ~FontFormat.FontFlags.ItalicDefined;
					}
					if (font.IsStrikethroughSet() && (dirtyFlag & FontFormat.FontFlags.StrikethroughDefined) != 0)
					{
						if (font.IsStrikethrough())
							values |= FontFormat.FontFlags.Strikethrough;
						else
							values &= ~FontFormat.FontFlags.Strikethrough;
						dirtyFlag &= ~FontFormat.FontFlags.StrikethroughDefined;
					}
					if (font.IsUnderlineSet() && (dirtyFlag & FontFormat.FontFlags.UnderlineDefined) != 0)
					{
						underline = font.GetUnderline();
						dirtyFlag &= ~FontFormat.FontFlags.UnderlineDefined;
					}
					if (font.IsColorSet() && (dirtyFlag & FontFormat.FontFlags.ColorDefined) != 0)
					{
						color = font.GetColor().Resolve(GetBookContext(), true);
						colorSet = true;
						// Only the ColorDefined bit is cleared, so other pending attributes can
						// still come from later rules.
						dirtyFlag &= ~FontFormat.FontFlags.ColorDefined;
					}
				}
			}

			/// <summary>
			/// Only the first non-null number format applied is kept, because isDefault turns false
			/// once a format is taken.
			/// </summary>
			internal void ApplyNumberFormat(ref bool isDefault, ref NumberFormat dfmt)
			{
				if (isDefault)
				{
					var format = GetNumberFormat();
					if (format != null)
					{
						dfmt = format;
						isDefault = false;
					}
				}
			}

			/// <summary>
			/// Color scale rules compute the fill themselves. Otherwise pattern, background color
			/// and pattern color are each taken only while their pending bit is set, and each bit
			/// is cleared once the value is settled.
			/// </summary>
			internal void ApplyInterior(FormatMatch match, ref InteriorFormat.InteriorFlags pending, ref SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color color, ref SpreadsheetGear.Color patternColor, ref InteriorFormat.GradientData gradient)
			{
				var colorScale = GetColorScaleData();
				if (colorScale != null)
				{
					colorScale.ApplyInterior(match, ref pending, ref pattern, ref color);
				}
				else
				{
					var interior = GetInterior();
					if (interior != null)
					{
						var patternPending = (pending & InteriorFormat.InteriorFlags.Pattern) != 0;
						if (patternPending && interior.HasFill())
						{
							var patternType = PatternType();
							if (patternType != default(SpreadsheetGear.Pattern))
							{
								pattern = patternType;
								if (interior.GetGradient() != null)
								{
									gradient = interior.GetGradient();
									// A gradient settles the whole interior, so every pending bit
									// is cleared and later rules add nothing.
									pending = InteriorFormat.InteriorFlags.None;
								}
								else
									pending &= ~InteriorFormat.InteriorFlags.Pattern;
							}
						}

						if ((pending & InteriorFormat.InteriorFlags.Color) != 0)
						{
							if (interior.IsColorDefined())
							{
								var background = interior.GetColor();
								if (!background.IsNone())
								{
									// A background color without a pattern chosen yet gets a solid
									// pattern so that the color is visible.
									if (patternPending && pattern == default(SpreadsheetGear.Pattern))
										pattern = SpreadsheetGear.Pattern.Solid;
									color = background.Resolve(GetBookContext(), false);
								}
								else if (patternPending)
									pattern = SpreadsheetGear.Pattern.None;

								pending &= ~InteriorFormat.InteriorFlags.Color;
							}
							else if (interior.HasFill() && color.IsEmptyOrTransparent && interior.GetColor().IsAutomatic())
								color = SpreadsheetGear.SystemColors.Window;
						}
						if ((pending & InteriorFormat.InteriorFlags.PatternColor) != 0)
						{
							if (interior.IsPatternColorDefined())
							{
								patternColor = interior.GetPatternColor().Resolve(GetBookContext(), true);
								pending &= ~InteriorFormat.InteriorFlags.PatternColor;
							}
							else if (interior.HasFill() && patternColor.IsEmptyOrTransparent && interior.GetPatternColor().IsAutomatic())
								patternColor = SpreadsheetGear.SystemColors.WindowText;
						}
					}
				}
			}

			/// <summary>
			/// Every field that IsEquivalent compares goes into the result except Priority, and
			/// null format, formula and rule members are skipped.
			/// </summary>
			public override int GetHashCode()
			{
				var rv = 繍.뽔((int) conditionType, (int) Operator3, (int) TextOperator2, (int) TimePeriod, StopIfTrue2 ? 3 : 2);
				if (Format != null)
					rv = 繍.뽔(rv, Format.GetHashCode());
				if (Formula12.Get() != null)
					rv = 繍.뽔(rv, Formula12.Get().GetHashCode());
				if (Formula22.Get() != null)
					rv = 繍.뽔(rv, Formula22.Get().GetHashCode());
				if (DataBarExtension != null)
					rv = 繍.뽔(rv, DataBarExtension.GetHashCode());
				return rv;
			}

			/// <summary>
			/// Format and formulas are compared by reference, not by content. With ignorePriority
			/// true, rules differing only in priority count as equivalent.
			/// </summary>
			internal bool IsEquivalent(ConditionalFormat other, bool ignorePriority) => other.Format == Format && other.Formula12.Get() == Formula12.Get() && other.Formula22.Get() == Formula22.Get() && (ignorePriority || other.Priority == Priority) && other.StopIfTrue2 == StopIfTrue2 && other.Operator3 == Operator3 && other.TextOperator2 == TextOperator2 && other.TimePeriod == TimePeriod && other.conditionType == conditionType && (other.DataBarExtension == null || other.DataBarExtension.IsEquivalent(DataBarExtension));

			internal bool Matches(SpreadsheetGear.FormatConditionType coType, SpreadsheetGear.FormatConditionOperator op, SpreadsheetGear.ContainsOperator contains, SpreadsheetGear.TimePeriods timePeriod, Formulas.ArgumentInfo lhsFormula, Formulas.ArgumentInfo rhsFormula) => conditionType == coType && Operator3 == op && TextOperator2 == contains && TimePeriod == timePeriod && Formula12.Get() == lhsFormula && Formula22.Get() == rhsFormula;

			internal void UpdateRule()
			{
				if (DataBarExtension != null)
					DataBarExtension.Update();
			}

			internal void SetCondition(SpreadsheetGear.FormatConditionType coType, SpreadsheetGear.FormatConditionOperator op, SpreadsheetGear.ContainsOperator contains, SpreadsheetGear.TimePeriods timePeriod, Formulas.ArgumentInfo lhsFormula, Formulas.ArgumentInfo rhsFormula)
			{
				SetConditionType(coType);
				Operator3 = op;
				TextOperator2 = contains;
				TimePeriod = timePeriod;
				SetFormulas(lhsFormula, rhsFormula);
			}

			/// <summary>
			/// Nothing happens unless the type changes. On a change the type-specific rule is
			/// rebuilt: a new object for the six types that use one, null for the rest. The old
			/// rule is detached first. The low-nibble flag group is set to Bit0 for color scale,
			/// Bit2 for data bar, Bit1 for icon sets and Bit3 for all other types.
			/// </summary>
			private void SetConditionType(SpreadsheetGear.FormatConditionType coType)
			{
				if (conditionType != coType)
				{
					var stateSet = CellFlag.Bit3;

					ConditionalRule rule = null;

					conditionType = coType;
					switch (coType)
					{
						case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
							rule = new ConditionalRule.AboveAverageRule(this);
							break;
						case SpreadsheetGear.FormatConditionType.ColorScale:
							rule = new ConditionalRule.ColorScaleRule(this);
							stateSet = CellFlag.Bit0;
							break;
						case SpreadsheetGear.FormatConditionType.Databar:
							rule = new ConditionalRule.DataBarRule(this);
							stateSet = CellFlag.Bit2;
							break;
						case SpreadsheetGear.FormatConditionType.IconSets:
							rule = new ConditionalRule.IconSetRule(this);
							stateSet = CellFlag.Bit1;
							break;
						case SpreadsheetGear.FormatConditionType.Top10:
							rule = new ConditionalRule.Top10Rule(this);
							break;
						case SpreadsheetGear.FormatConditionType.UniqueValues:
							rule = new ConditionalRule.UniqueValuesRule(this);
							break;
					}

					if (DataBarExtension != null)
						DataBarExtension.Detach();
					DataBarExtension = rule;
					SetFlags(stateSet, CellFlag.LowNibble);
				}
			}

			/// <summary>
			/// Parses both texts through the sheet's conditional format collection and stores the
			/// results. The references returned by parsing are released in the finally block, on
			/// success and on a thrown exception alike.
			/// </summary>
			internal void SetFormulas(string leftFormula, string rightFormula, CellRange pass)
			{
				var sheet = GetWorksheet();
				Formulas.ArgumentInfo lhsFormula = null;
				Formulas.ArgumentInfo rhsFormula = null;
				try
				{
					sheet.conditionalFormats.ParseFormulas(conditionType, Operator3, TextOperator2, TimePeriod, leftFormula, rightFormula, null, pass, out lhsFormula, out rhsFormula);
					SetFormulas(lhsFormula, rhsFormula);
				}
				finally
				{
					if (lhsFormula != null)
						lhsFormula.Release(sheet.GetCalcEngine());
					if (rhsFormula != null)
						rhsFormula.Release(sheet.GetCalcEngine());
				}
			}

			/// <summary>
			/// The owner is invalidated only when either formula actually changes; setting the same
			/// pair again does nothing.
			/// </summary>
			internal void SetFormulas(Formulas.ArgumentInfo lhs, Formulas.ArgumentInfo rhs)
			{
				if (Formula12.Get() != lhs || Formula22.Get() != rhs)
				{
					Owner.Invalidate();
					var engine = Owner.GetWorksheet().GetCalcEngine();
					Formula12.Set(engine, lhs);
					Formula22.Set(engine, rhs);
				}
			}

			internal void UpdatePriority()
			{
				// The new priority comes from the owning entry, so calling this again gives a
				// fresh value rather than keeping the current one.
				Priority = Owner.AllocatePriority();
			}

			internal void MarkRangeDirty()
			{
				GetRange().Invalidate(ChangeKind.Formatting);
			}

			/// <summary>
			/// Reads attributes first and then child elements, resetting the attribute counter
			/// between the two passes. typeMatches starts true, and the callbacks can set it to
			/// false to report the rule as not matching.
			/// </summary>
			internal bool ReadRule(XmlPartReader reader, int row, int col)
			{
				var ex = new RuleAttributeReader();
				ex.reader = reader;
				ex.rule = this;
				ex.rowIndex = row;
				ex.columnIndex = col;
				ex.typeMatches = true;
				ex.reader.ReadAttributes(new ReaderCallback(ex.OnAttribute));
				ex.attributeCount = 0;
				ex.reader.ReadChildren(new ReaderCallback(ex.OnChild));
				return ex.typeMatches;
			}

			#endregion
		}

		#endregion
	}

	#endregion
}
