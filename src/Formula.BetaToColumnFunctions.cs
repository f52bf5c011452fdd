//	version=8.2.10.102
using System;

internal partial class FormulaCore
{
	internal sealed partial class BetaFunction : VariableArgumentFunction
	{
		internal BetaFunction(FormulaTokens.FormulaTokenCode functionId, Formula2[] arguments, int id) : base(functionId, (NodeFlags)16512, arguments, id)
		{
		}

		/// <summary>
		/// Alpha and beta must both be positive. The while loop runs at most once, because every
		/// path inside it either returns or breaks. Each break, and a loop that never starts, falls
		/// through to set #NUM! and return 0. Calc, CalcFromStack and EvaluateIntoCell all call
		/// this method; they differ only in where they read the five numbers from.
		/// </summary>
		internal double EvaluateBeta(ref CalcEngine.CalcContext state, double value, double alpha, double beta, double lowerBound, double upperBound)
		{
			while ((alpha > 0.0) && (beta > 0.0))
			{
				// With exactly three children, the callers pass the default bounds 0 and 1. The
				// bounds check and the rescale are then skipped, and value is used as it stands.
				if (this.ChildCount() != 3)
				{
					// Here the bounds must be strictly increasing. Equal bounds, such as 2 and 2,
					// would make the rescale below divide by zero, so they give #NUM! before that
					// point.
					if (!(upperBound > lowerBound))
					{
						break;
					}
					if (this.djj == 270)
					{
						// Maps value from [lowerBound, upperBound] onto [0, 1]. For example, value
						// 3 with bounds 2 and 6 becomes (3 - 2) / (6 - 2) = 0.25.
						value = (value - lowerBound) / (upperBound - lowerBound);
					}
				}
				// The value, rescaled or not, must lie in [0, 1]. NaN fails this test as well,
				// because every comparison with NaN is false.
				if (!(value >= 0.0) || !(value <= 1.0))
				{
					break;
				}
				double result;
				if (this.djj == 270)
				{
					result = BetaDistribution.Cumulative(value, alpha, beta);
				}
				else
				{
					// On the inverse path, the bounds are checked even when only three arguments
					// were given. The defaults 0 and 1 pass.
					if (!(upperBound > lowerBound))
					{
						break;
					}
					// Maps the inverse result from [0, 1] back onto the bounds. For example, an
					// inverse of 0.5 with bounds 2 and 6 gives 0.5 * 4 + 2 = 4.
					result = (BetaDistribution.InverseCumulative(value, alpha, beta) * (upperBound - lowerBound)) + lowerBound;
				}
				double magnitude = Math.Abs(result);
				// An infinite or NaN result fails this test and ends as #NUM!.
				if (!(magnitude <= double.MaxValue))
				{
					break;
				}
			
				// Results smaller in magnitude than the smallest positive normal double are
				// returned as 0 instead of as a subnormal value.
				if (magnitude >= 2.2250738585072014E-308)
				{
					return result;
				}
				return 0.0;
			}
			// Reached only through a break, or when alpha or beta is not positive.
			state.Error = SpreadsheetGear.ValueError.Num;
			return 0.0;
		}

		/// <summary>The value as 矰 computes it, into the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(this.EvaluateBeta(ref state, dji[0].EvaluateNumber(ref state), dji[1].EvaluateNumber(ref state), dji[2].EvaluateNumber(ref state), (this.ChildCount() > 3) ? dji[3].EvaluateNumber(ref state) : 0.0, (this.ChildCount() > 4) ? dji[4].EvaluateNumberOr(ref state, ref DefaultScale) : 1.0));
		}

		/// <summary>The array form: BETADIST or BETAINV spread over an array argument (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The value from the arguments' slots, an omitted upper bound 1 as 菺 gives it.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			// The five arguments sit in consecutive slots starting at index. A fifth argument that
			// is missing, or that is a BlankNode, gives an upper bound of 1. A missing fourth
			// argument gives a lower bound of 0.
			FormulaResult[] values = state.SegmentArray;
			result.SetValue(this.EvaluateBeta(ref state, values[index].ToNumber(ref state), values[index + 1].ToNumber(ref state), values[index + 2].ToNumber(ref state), (this.ChildCount() > 3) ? values[index + 3].ToNumber(ref state) : 0.0, (this.ChildCount() > 4 && !(this.GetChild(4) is BlankNode)) ? values[index + 4].ToNumber(ref state) : 1.0));
		}
		
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			// Computes the same value as Calc from the same five arguments, but writes the number
			// straight into the cell.
			state.WriteNumber(this.EvaluateBeta(ref state, dji[0].EvaluateNumber(ref state), dji[1].EvaluateNumber(ref state), dji[2].EvaluateNumber(ref state), (this.ChildCount() > 3) ? dji[3].EvaluateNumber(ref state) : 0.0, (this.ChildCount() > 4) ? dji[4].EvaluateNumberOr(ref state, ref DefaultScale) : 1.0));
		}
	}

	/// <summary>
	/// Successes and trials are read as integers, probability as a number and cumulative as a
	/// boolean. Every entry point ends in BinomialDistribution.
	/// </summary>
	internal sealed class BinomDistFunction : FourOperandFunction
	{
		internal BinomDistFunction(FormulaTokens.FormulaTokenCode functionId, Formula2 successes, Formula2 trials, Formula2 probability, Formula2 cumulative) : base(functionId, (NodeFlags)16512, successes, trials, probability, cumulative)
		{
		}
		
		/// <summary>
		/// Clone passes this number to CreateFunction when it rebuilds the node.
		/// </summary>
		internal override int GetFunctionNumber()
		{
			return 273;
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(BinomialDistribution(ref state, this.firstOperand.EvaluateAsInt(ref state), this.secondOperand.EvaluateAsInt(ref state), this.thirdOperand.EvaluateNumber(ref state), this.fourthOperand.EvaluateAsBool(ref state)));
		}
		
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			// The four operands sit in slots index to index + 3, in order, as
			// FourOperandFunction's array path lays them out.
			result.SetValue(BinomialDistribution(ref state, state.SegmentArray[index].ToInt(ref state), state.SegmentArray[(index + 1)].ToInt(ref state), state.SegmentArray[(index + 2)].ToNumber(ref state), state.SegmentArray[(index + 3)].ToBool(ref state)));
		}
		
		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.
		
		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return BinomialDistribution(ref state, this.firstOperand.EvaluateAsInt(ref state), this.secondOperand.EvaluateAsInt(ref state), this.thirdOperand.EvaluateNumber(ref state), this.fourthOperand.EvaluateAsBool(ref state));
		}
		
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			state.WriteNumber(BinomialDistribution(ref state, this.firstOperand.EvaluateAsInt(ref state), this.secondOperand.EvaluateAsInt(ref state), this.thirdOperand.EvaluateNumber(ref state), this.fourthOperand.EvaluateAsBool(ref state)));
		}

		
		/// <summary>
		/// If the state already carries an error, this returns 0 and leaves that error as it is.
		/// Otherwise successes must lie in 0..trials, trials must be below int.MaxValue, and
		/// probability must lie in [0, 1]. Any failed rule, or an infinite or NaN result, sets
		/// #NUM!. For example, successes 3 with trials 2 gives #NUM!.
		/// </summary>
		internal static double BinomialDistribution(ref CalcEngine.CalcContext state, int successes, int trials, double probability, bool cumulative)
		{
			if (state.IsSuccess())
			{
				if ((((successes >= 0) && (successes <= trials)) && (trials < int.MaxValue)) && ((probability >= (double)0) && (probability <= (double)1)))
				{
					double result = cumulative ? SpreadsheetGear.DiscreteDistributions.BinomialCumulative(successes, trials, probability) : SpreadsheetGear.DiscreteDistributions.BinomialProbability(successes, trials, probability);
					double magnitude = Math.Abs(result);
					if (magnitude <= double.MaxValue)
					{
						// Subnormal results are flushed to 0, as in BetaFunction.
						return ((magnitude < 2.2250738585072014E-308) ? 0.0 : result);
					}
				}
				state.Error = SpreadsheetGear.ValueError.Num;
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Base class for functions that take exactly four arguments. It holds each operand in its own
	/// field, and the child access, cloning, preparation and scheduling below are all written
	/// against those four fields.
	/// </summary>
	internal abstract class FourOperandFunction : FixedArgumentFunction
	{
		protected Formula2 firstOperand;
		
		protected Formula2 secondOperand;

		protected Formula2 thirdOperand;
		
		protected Formula2 fourthOperand;

		/// <summary>
		/// The base receives the node's own flags together with the OR of the four operands' flags,
		/// and a child count of 4.
		/// </summary>
		internal FourOperandFunction(FormulaTokens.FormulaTokenCode functionId, NodeFlags flags, Formula2 first, Formula2 second, Formula2 third, Formula2 fourth) : base(functionId, flags, (((first.GetFlags() | second.GetFlags()) | third.GetFlags()) | fourth.GetFlags()), 4)
		{
			this.firstOperand = first;
			this.secondOperand = second;
			this.thirdOperand = third;
			this.fourthOperand = fourth;
		}

		/// <summary>
		/// Any index other than 0, 1 or 2 maps to the fourth operand, so an out-of-range index does
		/// not throw here.
		/// </summary>
		internal override Formula2 GetChild(int index)
		{
			switch (index)
			{
				case 0:
					return this.firstOperand;
				case 1:
					return this.secondOperand;
				case 2:
					return this.thirdOperand;
				default:
					return this.fourthOperand;
			}
		}

		/// <summary>
		/// Uses the same index mapping as GetChild. An index past 3 replaces the fourth operand.
		/// </summary>
		internal override void SetChild(int index, Formula2 argument)
		{
			switch (index)
			{
				case 0:
					this.firstOperand = argument;
					return;
				case 1:
					this.secondOperand = argument;
					return;
				case 2:
					this.thirdOperand = argument;
					return;
				default:
					this.fourthOperand = argument;
					return;
			}
		}
		
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			this.鳮(ref state, result, this.firstOperand, this.secondOperand, this.thirdOperand, this.fourthOperand);
		}

		/// <summary>
		/// The array form (V3 鳮, body not in this copy; written as V1's VariableArgumentFunction array paths do, e.g.
		/// TTestFunction/PercentRank CalcArray): the four operands into slots of their own (CalcArray
		/// where an operand asks for it); when one gives an array (Formula2.IsArrayResult), the
		/// function is spread over it (UpdateJumpOperators) and the array is the result, else the
		/// function is evaluated once from the slots (CalcFromStack). An operand's error is the result.
		/// </summary>
		private void 鳮(ref CalcEngine.CalcContext state, FormulaResult result, Formula2 first, Formula2 second, Formula2 third, Formula2 fourth)
		{
			// The jumping flag is saved here and restored at the end. stackBase is the slot index
			// before any operand is pushed, so the first operand's slot is stackBase + 1.
			bool wasJumping = state.IsJumping();
			int stackBase = state.SegmentIndex;
			Formula2[] operands = { first, second, third, fourth };
			bool spread = false;
			foreach (Formula2 operand in operands)
			{
				// The |= operator does not short-circuit. Every operand is evaluated into its slot
				// even after an earlier one has reported an array.
				spread |= EvaluateIntoSlot(ref state, operand);
			}
			// An error from any operand becomes the result. In that case neither the spread nor
			// the single evaluation runs.
			if (!state.IsSuccess())
			{
				((CalcValue)result).SetErrorFrom(ref state);
			}
			else if (spread)
			{
				// Spreads the function over the operand slots starting at the first one, then
				// hands the first slot's content to result.
				this.UpdateJumpOperators(ref state, stackBase + 1, false);
				result.SetOperator(ref state, state.SegmentArray[stackBase + 1], false);
			}
			else
			{
				this.CalcFromStack(ref state, stackBase + 1, (CalcValue)result);
			}
			// Pops exactly the slots pushed since stackBase, so the slot stack is back at its
			// starting depth on every path.
			state.PopSlots(state.SegmentIndex - stackBase);
			state.RestoreIsJumping(wasJumping);
		}
		
		/// <summary>
		/// Every operand is cloned first. If no clone differs from its operand, the node itself is
		/// reused. Otherwise the target engine builds a new node from the same code and function
		/// number, and that node is interned.
		/// </summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 first = this.firstOperand.Clone(context);
			Formula2 second = this.secondOperand.Clone(context);
			Formula2 third = this.thirdOperand.Clone(context);
			Formula2 fourth = this.fourthOperand.Clone(context);
			if (((((first == this.firstOperand) && (second == this.secondOperand)) && (third == this.thirdOperand)) && (fourth == this.fourthOperand)))
			{
				return this;
			}
			return context.Intern(context.GetTargetEngine().CreateFunction(this.GetCode(), this.GetFunctionNumber(), first, second, third, fourth, context.GetTargetWorkbook()));
		}
		
		internal override Formula2.qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode context, bool flag = false)
		{
			// The & operator does not short-circuit, so Prepare runs on all four operands. Their
			// results are combined with the node's own evaluation result.
			return (Formula2.GetEvalResult(this.GetFlags()) & (this.firstOperand.Prepare(ref state, index, context, false) & this.secondOperand.Prepare(ref state, index, context, false))) & (this.thirdOperand.Prepare(ref state, index, context, false) & this.fourthOperand.Prepare(ref state, index, context, false));
		}
		
		// 踿 (V3: flags from the operands at compile): V1's constructor merges them (base(kind, flags, operand flags, count)).
		
		/// <summary>
		/// The node is pushed, then its operands in reverse order, from fourth to first.
		/// </summary>
		internal override void ScheduleEvaluation(ref CalcEngine.CalcContext state)
		{
			state.PushToken(this);
			this.fourthOperand.ScheduleEvaluation(ref state);
			this.thirdOperand.ScheduleEvaluation(ref state);
			this.secondOperand.ScheduleEvaluation(ref state);
			this.firstOperand.ScheduleEvaluation(ref state);
		}
		
		// 鄌 (V3: visit the operands): V1's Formula2 walks the children itself (妉(i)).
	}

	/// <summary>
	/// Every entry point evaluates djn and then djo as numbers and hands both to state.Ceiling.
	/// </summary>
	internal sealed class CeilingFunction : BinaryFunction
	{
		internal CeilingFunction(FormulaTokens.FormulaTokenCode functionId, Formula2 left, Formula2 right) : base(functionId, (NodeFlags)16512, left, right)
		{
		}
		
		internal override int GetFunctionNumber()
		{
			return 288;
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(state.Ceiling(this.djn.EvaluateNumber(ref state), this.djo.EvaluateNumber(ref state)));
		}
		
		/// <summary>
		/// Receives operand values that were already evaluated, for example from the array path,
		/// and converts them to numbers.
		/// </summary>
		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult left, FormulaResult right, CalcValue result)
		{
			result.SetValue(state.Ceiling(left.ToNumber(ref state), right.ToNumber(ref state)));
		}
		
		/// <summary>The array form: each argument in a slot of its own, CEILING spread over an array (搼 for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}
		
		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.
		
		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return state.Ceiling(this.djn.EvaluateNumber(ref state), this.djo.EvaluateNumber(ref state));
		}
		
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			state.WriteNumber(state.Ceiling(this.djn.EvaluateNumber(ref state), this.djo.EvaluateNumber(ref state)));
		}
	}

	internal class CellFunction : VariableArgumentFunction
	{
		/// <summary>
		/// A name's position in this table is the case number in EvaluateInfo's switch. For
		/// example, "row" at index 10 selects the one-based row, so the table and the switch must
		/// change together.
		/// </summary>
		private static EscapedNameBuffer[] infoTypeNames = new EscapedNameBuffer[]
		{
			 new EscapedNameBuffer("address"),
			 new EscapedNameBuffer("col"),
			 new EscapedNameBuffer("color"),
			 new EscapedNameBuffer("contents"),
			 new EscapedNameBuffer("coord"),
			 new EscapedNameBuffer("filename"),
			 new EscapedNameBuffer("format"),
			 new EscapedNameBuffer("parentheses"),
			 new EscapedNameBuffer("prefix"),
			 new EscapedNameBuffer("protect"),
			 new EscapedNameBuffer("row"),
			 new EscapedNameBuffer("sheet"),
			 new EscapedNameBuffer("type"),
			 new EscapedNameBuffer("width")
		};
		
		/// <summary>
		/// The number 125 given to the base matches GetFunctionNumber.
		/// </summary>
		internal CellFunction(FormulaTokens.FormulaTokenCode functionId, Formula2[] arguments) : base(functionId, (NodeFlags)24576, arguments, 125)
		{
		}
		
		internal override int GetFunctionNumber()
		{
			return 125;
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			// Pushes two slots: the first holds the info type as text and the second holds the
			// reference. PopPair at the end releases both.
			state.PushSlot();
			FormulaResult infoType = state.ActiveSegment;
			infoType.MarkText();
			state.PushSlot();
			FormulaResult reference = state.ActiveSegment;
			// The first argument is written as text into the first slot's buffer. EvaluateInfo
			// reads it from there.
			dji[0].EvaluateText(ref state, ref infoType.dnp);
			if (this.ChildCount() == 2)
			{
				// The second argument is evaluated into its slot, through its array form when the
				// argument asks for one.
				if (dji[1].NeedsArrayCalc())
				{
					dji[1].CalcArray(ref state, reference);
				}
				else
				{
					dji[1].Calc(ref state, reference);
				}
				// A second argument that does not give a reference sets #VALUE! on the result.
				if (!reference.IsReference())
				{
					((CalcValue)result).SetError(ref state, SpreadsheetGear.ValueError.Value);
				}
			}
			else
			{
				// With only one argument there is no reference, and EvaluateInfo then gives #N/A.
				reference = null;
			}
			this.EvaluateInfo(ref state, infoType.GetText(), reference, (CalcValue)result);
			state.PopPair();
		}
		
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			// Same slot pair as Calc. Here the info type is converted from slot index, and the
			// reference is read directly from slot index + 1.
			state.PushSlot();
			FormulaResult infoType = state.ActiveSegment;
			infoType.MarkText();
			state.SegmentArray[index].ToText(ref state, ref infoType.dnp);
			state.PushSlot();
			FormulaResult reference = null;
			if (this.ChildCount() == 2)
			{
				reference = state.SegmentArray[(index + 1)];
				if (!reference.IsReference())
				{
					result.SetError(ref state, SpreadsheetGear.ValueError.Value);
				}
			}
			this.EvaluateInfo(ref state, infoType.GetText(), reference, result);
			state.PopPair();
		}
		
		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.
		
		private void EvaluateInfo(ref CalcEngine.CalcContext state, EscapedNameBuffer infoType, FormulaResult reference, CalcValue result)
		{
			// Leaves the result untouched if the state already carries an error. The checks run in
			// a fixed order: a missing reference, cells or sheet gives #N/A; value kinds 6 and 8
			// give #REF!; and a non-reference gives #VALUE!.
			if (state.HasError)
			{
				return;
			}
			Worksheet sheet;
			if (reference == null || reference.GetCells() == null || (sheet = reference.GetCells().cke) == null)
			{
				result.SetError(ref state, SpreadsheetGear.ValueError.NA);
				return;
			}
			if (reference.GetKind() == (FormulaValueKind)6 || reference.GetKind() == (FormulaValueKind)8)
			{
				result.SetError(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			}
			if (!reference.IsReference())
			{
				result.SetError(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
			int row = reference.dre;
			int column = reference.dra;
			// Searches the table backwards with a case-insensitive compare. When no name matches,
			// index ends at -1 and the default case gives #VALUE!.
			int index = infoTypeNames.Length;
			while (index-- > 0)
			{
				if (state.DefaultContext.CompareIgnoreCase(ref infoType, ref infoTypeNames[index]) == 0)
				{
					break;
				}
			}
			// The status is captured before any case runs, so the "type" case sees it as it was
			// before the cell's value was copied.
			bool isCalculating = state.IsSuccess();
			switch (index)
			{
				// Starts from empty text. The cell's reference, in the state's reference mode, is
				// then appended after any sheet prefix.
				case 0:
				{
					result.SetValue("");
					Worksheet owner = reference.GetCells().cke;
					// The workbook and sheet prefix is added only when the referenced sheet
					// differs from the sheet returned by state.ActiveReferences.
					if ((owner != null) && (owner != state.ActiveReferences))
					{
						EscapedNameBuffer prefix = EscapedNameBuffer.SharedScratch;
						prefix.식(owner.ckd.Name);
						EscapedNameBuffer sheetName = default(EscapedNameBuffer);
						owner.ShareName(ref sheetName);
						// If either the workbook name or the sheet name needs quoting, the whole
						// bracketed prefix is quoted. For example, Book1 with sheet My Sheet gives
						// '[Book1]My Sheet'! followed by the cell reference.
						bool quote = global::FormulaCore.NeedsQuoting(state.DefaultContext, ref prefix, true) || global::FormulaCore.NeedsQuoting(state.DefaultContext, ref sheetName, false);
						prefix.Insert(0, '[');
						prefix.삾(']');
						prefix.AppendText(ref sheetName);
						if (quote)
						{
							prefix.QuoteRange(0, prefix.Length(), '\'');
						}
						prefix.삾('!');
						result.SetValue(ref prefix);
					}
					state.Engine.AppendCellReference(row, column, 0, 0, true, true, false, false, state.referenceMode, ref result.dnp);
					return;
				}
				case 1:
				{
					// Converts the zero-based column to a one-based number. For example, column 2
					// gives 3.
					result.SetValue((double)(column + 1));
					return;
				}
				case 2:
				{
					// Returns, as a number, what the cell's number format reports about colour in
					// its negative section.
					result.SetValue((double)(sheet.GetFormat(row, column).NumberFormat().NegativeSectionHasColor(ref state.textBuffer, sheet.ckd)));
					return;
				}
				case 3:
				{
					// Only a cell or area reference has contents to copy; any other kind gives
					// #VALUE!.
					FormulaValueKind kind = reference.GetKind();
					if ((kind == FormulaValueKind.CellReference) || (kind == FormulaValueKind.AreaReference))
					{
						reference.CopyTo(ref state, result);
					}
					else
					{
						result.SetError(ref state, SpreadsheetGear.ValueError.Value);
					}
					return;
				}
				case 4:
				{
					result.SetValue("$A:");
					state.Engine.AppendCellReference(row, column, 0, 0, true, true, false, false, state.referenceMode, ref result.dnp);
					return;
				}
				case 5:
				{
					// If the full name does not already end in ']', a ']' is appended and a '[' is
					// inserted after the last '/', ':' or '\'. The '[' goes at the start when none
					// of those is found. The sheet name is appended last. For example,
					// C:\dir\Book1.xlsx with Sheet1 becomes C:\dir\[Book1.xlsx]Sheet1.
					result.dnp.SetText(sheet.ckd.FullName);
					if ((result.dnp.CharCount() > 0) && (result.dnp.GetChar((result.dnp.CharCount() - 1)) != ']'))
					{
						result.dnp.삾(']');
						int position;
						for (position = result.dnp.CharCount(); (--position) >= 0;)
						{
							char character = result.dnp.GetChar(position);
							if ((((character == '/') || (character == ':')) || (character == '\\')))
							{
								break;
							}
						}
						result.dnp.Insert(position + 1, '[');
					}
					result.dnp.식(sheet.Name);
					result.MarkText();
					return;
				}
				case 6:
				{
					result.SetValue("");
					// Writes the cell's format code as text. #VALUE! is set when
					// AppendCellFormatCode reports failure.
					if (!sheet.GetFormat(row, column).NumberFormat().AppendCellFormatCode(ref result.dnp, ref state.textBuffer, sheet.ckd))
					{
						result.SetError(ref state, SpreadsheetGear.ValueError.Value);
					}
					return;
				}
				case 7:
				{
					result.SetValue((double)sheet.GetFormat(row, column).NumberFormat().GetParenthesesFlag());
					return;
				}
				case 8:
				{
					result.SetValue("");
					// Maps horizontal alignment to a single prefix character. Alignments not
					// listed leave the empty text set above.
					switch (sheet.GetFormat(row, column).HorizontalAlignment())
					{
						case SpreadsheetGear.HAlign.General:
						case SpreadsheetGear.HAlign.Left:
						case SpreadsheetGear.HAlign.Justify:
						case SpreadsheetGear.HAlign.Distributed:
						{
							result.dnp.삾('\'');
							return;
						}
						case SpreadsheetGear.HAlign.Center:
						case SpreadsheetGear.HAlign.CenterAcrossSelection:
						{
							result.dnp.삾('^');
							return;
						}
						case SpreadsheetGear.HAlign.Right:
						{
							result.dnp.삾('"');
							return;
						}
						case SpreadsheetGear.HAlign.Fill:
						{
							result.dnp.삾('\\');
							return;
						}
						default:
						{
							return;
						}
					}
				}
				case 9:
				{
					// Gives 1 for a locked cell and 0 otherwise.
					result.SetValue((double)(sheet.GetFormat(row, column).Locked() ? 1 : 0));
					return;
				}
				case 10:
				{
					// Converts the zero-based row to a one-based number.
					result.SetValue((double)(row + 1));
					return;
				}
				case 11:
				{
					// The sheet's index plus one, so the first sheet gives 1.
					result.SetValue((double)(sheet.Index + 1));
					return;
				}
				case 12:
				{
					FormulaValueKind kind = reference.GetKind();
					if ((kind == FormulaValueKind.CellReference) || (kind == FormulaValueKind.AreaReference))
					{
						reference.CopyTo(ref state, result);
						kind = result.GetKind();
						// Blank cells give "b" and text cells give "l". Every other kind gives
						// "v". For an error, nothing more is written unless a calculation is
						// running.
						if (kind == FormulaValueKind.Empty)
						{
							result.SetValue("b");
						}
						else if (kind == FormulaValueKind.Text)
						{
							result.SetValue("l");
						}
						else if (kind == FormulaValueKind.Error)
						{
							if (!isCalculating)
							{
								return;
							}
							// Clears the state's status before "v" is set as the result.
							state.ResetStatus();
							result.SetValue("v");
						}
						else
						{
							result.SetValue("v");
						}
					}
					else
					{
						result.SetError(ref state, SpreadsheetGear.ValueError.Value);
					}
					return;
				}
				case 13:
				{
					// Divides the stored column width by 262.6 and rounds it. Math.Round rounds
					// halves to even, so 2626 gives 10.
					double width = (double)sheet.columnWidths.GetValue(column) / 262.6;
					result.SetValue(Math.Round(width));
					return;
				}
				default:
				{
					result.SetError(ref state, SpreadsheetGear.ValueError.Value);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Every entry point evaluates djn as a number, passes djo's number through
	/// state.DegreesOfFreedom, and hands both to state.ChiDist.
	/// </summary>
	internal sealed class ChiDistFunction : BinaryFunction
	{
		internal ChiDistFunction(FormulaTokens.FormulaTokenCode functionId, Formula2 left, Formula2 right) : base(functionId, (NodeFlags)16512, left, right)
		{
		}
		
		internal override int GetFunctionNumber()
		{
			return 274;
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(state.ChiDist(this.djn.EvaluateNumber(ref state), state.DegreesOfFreedom(this.djo.EvaluateNumber(ref state))));
		}
		
		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult left, FormulaResult right, CalcValue result)
		{
			result.SetValue(state.ChiDist(left.ToNumber(ref state), state.DegreesOfFreedom(right.ToNumber(ref state))));
		}
		
		/// <summary>The array form: each argument in a slot of its own, CHIDIST spread over an array (搼 for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}
		
		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.
		
		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return state.ChiDist(this.djn.EvaluateNumber(ref state), state.DegreesOfFreedom(this.djo.EvaluateNumber(ref state)));
		}
		
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			state.WriteNumber(state.ChiDist(this.djn.EvaluateNumber(ref state), state.DegreesOfFreedom(this.djo.EvaluateNumber(ref state))));
		}
	}

	/// <summary>
	/// Evaluates its operands in the same order as ChiDistFunction, but hands them to state.ChiInv.
	/// </summary>
	internal sealed class ChiInvFunction : BinaryFunction
	{
		internal ChiInvFunction(FormulaTokens.FormulaTokenCode functionId, Formula2 left, Formula2 right) : base(functionId, (NodeFlags)16512, left, right)
		{
		}
		
		internal override int GetFunctionNumber()
		{
			return 275;
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(state.ChiInv(this.djn.EvaluateNumber(ref state), state.DegreesOfFreedom(this.djo.EvaluateNumber(ref state))));
		}
		
		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult left, FormulaResult right, CalcValue result)
		{
			result.SetValue(state.ChiInv(left.ToNumber(ref state), state.DegreesOfFreedom(right.ToNumber(ref state))));
		}
		
		/// <summary>The array form: each argument in a slot of its own, CHIINV spread over an array (搼 for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}
		
		// CalcCell: Formula2's default (Calc, then StoreTo); V3 stored the number with ArrayGuard.鳮, which V1's ArrayGuard has only with the cell's value slot.
		
		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return state.ChiInv(this.djn.EvaluateNumber(ref state), state.DegreesOfFreedom(this.djo.EvaluateNumber(ref state)));
		}
		
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			state.WriteNumber(state.ChiInv(this.djn.EvaluateNumber(ref state), state.DegreesOfFreedom(this.djo.EvaluateNumber(ref state))));
		}
	}

	internal sealed class ChiTestFunction : BinaryFunction
	{
		internal ChiTestFunction(FormulaTokens.FormulaTokenCode functionId, Formula2 actual, Formula2 expected) : base(functionId, (NodeFlags)16512, actual, expected)
		{
		}
		
		internal override int GetFunctionNumber()
		{
			return 306;
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			// The actual range is evaluated into result itself and the expected range into a
			// pushed slot. result is then overwritten with the number, and the slot is popped.
			this.djn.Calc(ref state, result);
			state.PushSlot();
			FormulaResult expected = state.ActiveSegment;
			this.djo.Calc(ref state, expected);
			((CalcValue)result).SetValue(鳮(ref state, result, expected));
			state.PopSlot();
		}
		
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			this.djn.CalcArray(ref state, result);
			state.PushSlot();
			FormulaResult expected = state.ActiveSegment;
			this.djo.CalcArray(ref state, expected);
			((CalcValue)result).SetValue(鳮(ref state, result, expected));
			state.PopSlot();
		}
		
		/// <summary>
		/// When the node can jump, the actual range sits one slot below the top and the expected
		/// range on top. The number is written into the actual range's slot and the top slot is
		/// popped.
		/// </summary>
		internal override void OnJump(ref CalcEngine.CalcContext state)
		{
			FormulaResult actual;
			if (this.IsJumpAble(ref state, false))
			{
				actual = state.SegmentArray[state.SegmentIndex - 1];
				((CalcValue)actual).SetValue(鳮(ref state, actual, state.SegmentArray[state.SegmentIndex]));
				state.PopSlot();
			}
		}

		/// <summary>
		/// Sizes default to 1 by 1 for values that are not ranges. The actual range must have more
		/// than one cell and the same cell count as the expected range; otherwise the result is
		/// #N/A.
		/// </summary>
		internal static double 鳮(ref CalcEngine.CalcContext state, FormulaResult actualRange, FormulaResult expectedRange)
		{
			int actualRows = 1;
			int actualColumns = 1;
			actualRange.GetSize(ref actualRows, ref actualColumns);
			int expectedRows = 1;
			int expectedColumns = 1;
			expectedRange.GetSize(ref expectedRows, ref expectedColumns);
			if ((actualRows > 1) || (actualColumns > 1))
			{
				if ((actualRows * actualColumns) == (expectedRows * expectedColumns))
				{
					// Pushes two scratch slots. The lower one receives each actual item and the
					// top one each expected item, and both are popped after the loop.
					state.PushPair();
					FormulaResult actualValue = state.SegmentArray[state.SegmentIndex - 1];
					FormulaResult expectedValue = state.ActiveSegment;
					double sum = 0.0;
					bool sameShape = (actualRows == expectedRows) && (actualColumns == expectedColumns);
					int count = 0;
					for (int column = 0; column < actualColumns; column++)
					{
						for (int row = 0; row < actualRows; row++)
						{
							actualRange.GetItem(ref state, row, column, (CalcValue)actualValue);
							if (sameShape)
							{
								expectedRange.GetItem(ref state, row, column, (CalcValue)expectedValue);
							}
							else
							{
								// When the shapes differ, the expected range is walked in
								// row-major order using the actual range's position. For example,
								// actual 2 by 3 against expected 3 by 2: actual (1,2) is position
								// 5, which reads expected (2,1).
								int position = (row * actualColumns) + column;
								expectedRange.GetItem(ref state, position / expectedColumns, position % expectedColumns, (CalcValue)expectedValue);
							}
							// A pair in which either item is not a number is skipped without
							// counting.
							if (actualValue.IsNumberValue() && expectedValue.IsNumberValue())
							{
								double expected = expectedValue.GetNumber();
								if (expected != 0.0)
								{
									double difference = actualValue.GetNumber() - expected;
									 sum += ((difference * difference) / expected);
									 count++;
								}
								else
								{
									// An expected value of 0 sets #DIV/0! on the state and skips
									// the pair. The loop still goes on.
									state.Error = SpreadsheetGear.ValueError.Div0;
								}
							}
						}
					}
					state.PopPair();
					// When no pair was counted, the result is #DIV/0!.
					if (count != 0)
					{
						// http://en.wikipedia.org/wiki/Chi-square_test
						long degreesOfFreedom = (Math.Max(actualRows - 1, 1) * Math.Max(actualColumns - 1, 1));
						// Degrees of freedom are (rows - 1) * (columns - 1), with each factor at
						// least 1. For example, 3 by 4 gives 2 * 3 = 6, and 1 by 5 gives 1 * 4 =
						// 4.
						return state.ChiDist(sum, degreesOfFreedom);
					}
					((CalcValue)actualRange).SetError(ref state, SpreadsheetGear.ValueError.Div0);
					return 0.0;
				}
			}
			((CalcValue)actualRange).SetError(ref state, SpreadsheetGear.ValueError.NA);
			return 0.0;
		}
	}

	internal sealed class ChooseFunction : VariableArgumentFunction
	{
		internal ChooseFunction(FormulaTokens.FormulaTokenCode functionId, Formula2[] arguments) : base(functionId, (NodeFlags)0 | CombineOptions(arguments) | (NodeFlags)16384, arguments, 100)
		{
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			// The selector is read as a number in 1..ChildCount-1, so it picks directly among
			// dji[1] onward; a selector that gives an array spreads CHOOSE as its array form does.
			int first = state.SegmentIndex + 1;
			if (EvaluateIntoSlot(ref state, dji[0]) && state.IsSuccess())
			{
				state.PopSlot();
				CalcArray(ref state, result);
				return;
			}
			// For CHOOSE(2,a,b,c) there are four children, so the allowed range is 1..3, and 2
			// picks dji[2], which is b.
			int choice = state.SegmentArray[first].ToIntInRange(ref state, 1, this.ChildCount() - 1);
			// The selector's slot is released before the chosen argument writes into result.
			state.PopSlot();
			if (!state.HasError)
			{
				dji[choice].Calc(ref state, result);
			}
			else
			{
				result.SetErrorFrom(ref state);
			}
		}
		
		/// <summary>
		/// The selector sits at slot index and choice n at index + n.
		/// </summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			FormulaResult selector = state.SegmentArray[index];
			int choice = selector.ToIntInRange(ref state, 1, this.ChildCount() - 1);
			if (!state.HasError)
			{
				// When result is the selector's own slot, the chosen value is handed over with
				// SetOperator instead of CopyTo.
				if (((object) result) == ((object) selector))
				{
					selector.SetOperator(ref state, state.SegmentArray[index + choice], false);
				}
				else
				{
					state.SegmentArray[index + choice].CopyTo(ref state, result);
				}
				// An empty chosen value becomes 0.
				if (result.IsEmpty())
				{
					result.SetZero();
				}
			}
			else
			{
				// A selector out of range, or one that carries an error, makes that error the
				// value.
				result.SetValue(state.Error);
			}
		}
		
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			Formula2 selector = dji[0];
			selector.CalcArray(ref state, result);
			if (state.IsSuccess())
			{
				int choice;
				// An array selector needs every choice. Each choice is evaluated into its own slot
				// before the spread.
				if (IsArrayResult(ref state, selector, result))
				{
					int start = state.SegmentIndex;
					for (int i = 1; i < this.ChildCount(); i++)
					{
						state.PushSlot();
						FormulaResult value = state.ActiveSegment;
						Formula2 argument = dji[i];
						argument.CalcArray(ref state, value);
						IsArrayResult(ref state, argument, value);
						// A choice's error is stored in its own slot and the status is reset, so
						// one failing choice does not stop the others.
						if (state.HasError)
						{
							state.ActiveSegment.SetErrorFrom(ref state);
							state.ResetStatus();
						}
					}
					this.UpdateJumpOperators(ref state, start, false);
					// Pops the ChildCount - 1 choice slots pushed above.
					state.PopSlots((this.ChildCount() - 1));
				}
				else
				{
					choice = result.ToIntInRange(ref state, 1, this.ChildCount() - 1);
					if (!state.HasError)
					{
						dji[choice].CalcArray(ref state, result);
					}
				}
			}
		}
		
		/// <summary>
		/// Only the chosen argument writes the cell. A selector error is stored through a temporary
		/// slot, which is popped afterwards.
		/// </summary>
		internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
		{
			int choice = dji[0].EvaluateIntInRange(ref state, 1, this.ChildCount() - 1);
			if (!state.HasError)
			{
				dji[choice].CalcCell(ref state, ref cell, ref slot);
			}
			else
			{
				// V3 stored the state's error in the cell (state.龻(ref cell)); V1 stores a value through StoreTo.
				state.PushSlot();
				FormulaResult error = state.ActiveSegment;
				error.SetErrorFrom(ref state);
				error.StoreTo(ref state, ref cell, ref slot);
				state.PopSlot();
			}
		}
		
		/// <summary>
		/// Unlike the other entry points, the selector here is read without a range check. The
		/// bounds are tested explicitly below.
		/// </summary>
		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			// A selector that gives an array hands the spread's items (Calc, then the default).
			int first = state.SegmentIndex + 1;
			if (EvaluateIntoSlot(ref state, dji[0]))
			{
				state.PopSlot();
				base.CollectValues(ref state);
				return;
			}
			int choice = state.SegmentArray[first].ToInt(ref state);
			state.PopSlot();
			// Selectors outside 1..ChildCount-1 raise #VALUE!. (V3 also counted the error here for
			// the functions that count errors; in V1 they do that themselves, AggregateFunction.CountsErrors.)
			if ((choice >= 1) && (choice < this.ChildCount()))
			{
				dji[choice].CollectValues(ref state);
			}
			else
			{
				state.Error = SpreadsheetGear.ValueError.Value;
			}
		}
		
		/// <summary>
		/// On a selector error the result is 0 and the error stays on the state.
		/// </summary>
		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			int choice = dji[0].EvaluateIntInRange(ref state, 1, this.ChildCount() - 1);
			if (!state.HasError)
			{
				return dji[choice].EvaluateNumber(ref state);
			}
			return 0.0;
		}
		
		/// <summary>
		/// The selector's value is on top of the slots. After the token is popped, a valid choice
		/// pops the selector slot and schedules only the chosen argument, so the other choices are
		/// never evaluated. On an error the selector slot stays.
		/// </summary>
		internal override void OnJump(ref CalcEngine.CalcContext state)
		{
			FormulaResult selector = state.ActiveSegment;
			if (this.IsSlotJumpAble(ref state, selector))
			{
				state.PopToken();
				int choice = selector.ToIntInRange(ref state, 1, this.ChildCount() - 1);
				if (!state.HasError)
				{
					state.PopSlot();
					dji[choice].ScheduleEvaluation(ref state);
				}
			}
		}
		
		internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
		{
			int choice = dji[0].EvaluateIntInRange(ref state, 1, this.ChildCount() - 1);
			if (!state.HasError)
			{
				dji[choice].EvaluateIntoCell(ref state);
			}
			else
			{
				// The selector's error is the cell's (V1's writers take the state's error and clear it).
				state.WriteError();
			}
		}
		
		// 踿 (V3: flags from the operands at compile): the constructor computes the same flags.
		
		internal override void ScheduleEvaluation(ref CalcEngine.CalcContext state)
		{
			// Only the selector is scheduled here. OnJump later schedules the chosen argument.
			state.PushToken(this);
			dji[0].ScheduleEvaluation(ref state);
		}
		
		/// <summary>
		/// The emitted layout is: the selector, then an Attr Choose token with count - 1 and a
		/// table of count 16-bit offsets from tableStart. Each choice follows, ending in an Attr
		/// Goto. After the choices come the FuncVar token, the argument count and the function
		/// number.
		/// </summary>
		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail callback)
		{
			int count = this.ChildCount();
			// Each choice records where its end jump sits (V3 kept these on the context's scratch
			// list, ecz); they are patched once the end of the code is known.
			int[] endJumps = new int[count];
			dji[0].Emit(ref state);
			state.emitter.WriteToken(FormulaTokens.FormulaTokenCode.Attr);
			state.emitter.WriteByte((int)FormulaTokens.AttributeFlags.Choose);
			state.emitter.WriteUInt16((count - 1));
			int tableStart = state.emitter.GetLength();
			// Reserves count two-byte table entries: one for each choice, plus a final one that
			// points past the last choice.
			state.emitter.WriteZeros((count * 2));
			for (int i = 1; i < count; i++)
			{
				// Stores where choice i starts, measured from tableStart. For CHOOSE(x,a,b), count
				// is 3 and the table takes 6 bytes.
				state.emitter.WriteUInt16At((state.emitter.GetLength() - tableStart), (tableStart + ((i - 1) * 2)));
				dji[i].Emit(ref state);
				if (((i + 1) == count) && (callback != null))
				{
					// The tail is emitted after the last choice and before its Goto.
					callback.EmitTail(ref state);
				}
				state.emitter.WriteToken(FormulaTokens.FormulaTokenCode.Attr);
				state.emitter.WriteByte((int)FormulaTokens.AttributeFlags.Goto);
				// Records where this Goto's 16-bit operand sits. The placeholder 2 written next is
				// replaced once the end is known.
				endJumps[i - 1] = state.emitter.GetLength();
				state.emitter.WriteUInt16(2);
			}
			// The final table entry points past the last Goto, at the FuncVar token.
			state.emitter.WriteUInt16At((state.emitter.GetLength() - tableStart), (tableStart + ((count - 1) * 2)));
			state.emitter.WriteToken(this.GetFuncVarCode());
			// The argument count written here includes the selector.
			state.emitter.WriteByte(count);
			state.emitter.WriteUInt16(this.GetFunctionNumber());
			int end = state.emitter.GetLength();
			for (int i = 1; i < count; i++)
			{
				int position = endJumps[i - 1];
				// Each Goto operand becomes end - position - 3. For example, end 40 with an
				// operand at 20 stores 17.
				state.emitter.WriteUInt16At((end - position) - 3, position);
			}
		}

		private static NodeFlags CombineOptions(Formula2[] arguments)
		{
			// Reads arguments[1], so at least two arguments are needed. The result keeps bit 16384
			// only when every choice has it.
			NodeFlags options = arguments[1].GetFlags();
			for (int i = 2; i < arguments.Length; i++)
			{
				options &= arguments[i].GetFlags();
			}
			return options & (NodeFlags)16384;
		}
	}

	internal sealed partial class ColumnFunction : VariableArgumentFunction
	{
		/// <summary>
		/// NodeFlags.쓼 is included only when there are no arguments.
		/// </summary>
		internal ColumnFunction(FormulaTokens.FormulaTokenCode functionId, Formula2[] arguments) : base(functionId, (NodeFlags)16 | (arguments.Length == 0 ? NodeFlags.쓼 : (NodeFlags)0) | (NodeFlags)16384, arguments, 9)
		{
		}
		
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			// Both forms share one path, so a plain call can still return an array of column
			// numbers.
			this.CalcArray(ref state, result);
		}
		
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			// With no arguments, the column numbers come from the current formula's own range. An
			// array formula gets one entry per column, for example columns 4 to 6 give 5, 6 and 7.
			// Otherwise the result is the single one-based column of the current cell.
			if (this.ChildCount() == 0)
			{
				if (this.NeedsArrayCalc())
				{
					GridRect range;
					// V3 asked the chain's current formula for its array-formula node (嶳, V1 忦) and
					// its range; V1's Formula2 gives the range (嫳) and says what the formula is (屝).
					Formula2 source = !state.ChainHead.IsDetached() ? state.ChainHead.GetFormula() : null;
					if (source != null && (source.GetArrayFormulaFlags() & Formula2.ArrayFormulaFlags.ArrayFormula) != 0)
					{
						range = source.GetRange();
					}
					else
					{
						range = new GridRect(0, state.currentCol);
					}
					// Despite its name, rowCount holds the range's column count. The result is one
					// row with one one-based column number per column.
					int rowCount = range.ColumnCount;
					ValueTable values = result.CreateArray(1, rowCount);
					for (int i = 0; i < rowCount; i++)
					{
						values.GetItem(values.GetIndex(0, i)).SetValue((double) (range.MinColumn + i + 1));
					}
					return;
				}
				((CalcValue) result).SetValue((double) (state.currentCol + 1));
			}
			else
			{
				// The argument's value is converted to its column numbers by ToRowColumnNumbers,
				// in array form when this node needs array calculation.
				dji[0].CalcArray(ref state, result);
				result.ToRowColumnNumbers(ref state, false, this.NeedsArrayCalc());
			}
		}
	}
}
