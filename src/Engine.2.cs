/*
 * Formula nodes for a spreadsheet calculation engine: an XPath extraction function, base classes
 * for one-, two- and three-argument numeric functions, reciprocal trigonometric and hyperbolic
 * functions, and complex-number versions of those. It also holds name flags and two accessors for
 * a names view. Each node reads its operands from `_operands` or from consecutive `ArrayValues()`
 * slots, and it writes into a `ResultValue`, `Value`, cell value or `Variant`. Every node shares
 * one `ValueContext` stack. Each `Push` made for a temporary or operand slot is matched by a `Pop`
 * or `PopMany` before the method returns. Errors are raised through the context or stored on the
 * result rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ValueContext = 壔.ValueContext;

internal partial class Engine
{
	internal sealed partial class Name : CollectionItem<Name, Name.NameCollection>, SpreadsheetGear.IName, Engine.INameSource, ICloneableItem<Name>
	{
		internal sealed partial class NameCollection : CollectionItem<Name, NameCollection>.Collection, SpreadsheetGear.INames, IEnumerable, IComparer<Name>
		{
			internal sealed partial class NamesView : SpreadsheetGear.INames, IEnumerable
			{
				/// <summary>
				/// The workbook is read through `dsc` on every access, so it always reflects
				/// whatever `dsc` currently points to.
				/// </summary>
				private Workbook OwnerWorkbook
				{
					get { return dsc.workbook; }
				}

				/// <summary>
				/// The collection is looked up from `dsc`'s name scope on every access, so no
				/// reference to it is kept in the view.
				/// </summary>
				private NameCollection OwnerNames
				{
					get { return dsc.nameScope.GetNames(); }
				}
			}
		}

		/// <summary>
		/// Stored as a single byte. Each member except `Default` has its own bit, so the members
		/// can be OR-ed together.
		/// </summary>
		enum Flags : byte
		{
			SystemName = 0x01,
			SourceChanged = 0x02,
			Visible = 0x04,
			EvaluatedFormula = 0x08,
			PublishToSever = 0x10,
			WorkbookParameter = 0x20,
			XLMacroName = 0x40,
			VisibilitySet = 0x80,
			/// <summary>
			/// Has the same value as `Visible`, so a freshly defaulted name has only the visible
			/// bit set and every other flag off.
			/// </summary>
			Default = 0x04
		
		};
	
	}

	/// <summary>
	/// Takes two operands, an XML text and an XPath expression, and returns the first matching
	/// node. When evaluated as an array formula and several nodes match, it returns all matches as
	/// a one-column array.
	/// </summary>
	internal class XMLExtractFormula : SimpleFormula
	{
		#region Constructor

		/// <summary>
		/// Constructor. Takes two formulas in as operands.
		/// </summary>
		/// <param name="functions">Current FormulaFunctions instance.</param>
		/// <param name="function">Function enum.</param>
		/// <param name="operands">Operands to the function.</param>
		/// <param name="lhsOperand">LHS operand (often blank for functions).</param>
		internal XMLExtractFormula(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand)
			: base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand)
		{
		}


		#endregion

		/// <summary>
		/// Single-value path: the XML is evaluated straight into `result`, while the path goes into
		/// a fresh stack slot. Passing null as the array creator makes `Evaluate` return only the
		/// first match even when several nodes match.
		/// </summary>
		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			_operands[0].EvaluateFormula(ref context, result);
			// This slot holds the path operand so that `result` still carries the XML text when
			// `Evaluate` reads it as `v`. The `Pop` below releases the slot after both values are
			// used.
			context.Push();
			_operands[1].EvaluateFormula(ref context, context.Current());
			Evaluate(ref context, null, result, result, context.Current());
			context.Pop();
		}

		/// <summary>
		/// Same sequence as the single-value path, but `result` is also passed as the array
		/// creator. For example, a path matching three nodes yields a 3-row, 1-column array instead
		/// of just the first node.
		/// </summary>
		internal override void EvaluateArrayFormula(ref ValueContext context, ResultValue result)
		{
			_operands[0].EvaluateFormula(ref context, result);
			context.Push();
			_operands[1].EvaluateFormula(ref context, context.Current());
			Evaluate(ref context, result, result, result, context.Current());
			context.Pop();
		}

		/// <summary>
		/// Per-element entry used during array lifting. The XML text and path sit in consecutive
		/// array slots, at `arrayIndex` and `arrayIndex` + 1. Only the first match is produced
		/// because no array creator is given.
		/// </summary>
		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Evaluate(ref context, null, result, context.ArrayValues()[arrayIndex], context.ArrayValues()[arrayIndex + 1]);
		}

		/// <summary>
		/// Both inputs must be text and the context must allow evaluation. If any of these fails,
		/// or if parsing, compiling or selecting throws, control falls through to the `#VALUE!`
		/// error at the end. A path with no matches gives the same error.
		/// </summary>
		private void Evaluate(ref ValueContext context, ResultValue singleCellResultArrayCreator, Value result, Value v, Value path)
		{
			if (v.IsText() && path.IsText() && context.CanEvaluate())
			{
				try
				{
					// The XML text is parsed in full into an in-memory `XPathDocument`. Malformed
					// XML makes the reader throw, and the empty catch below turns that into
					// `#VALUE!`.
					System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(System.Xml.XmlReader.Create(new System.IO.StringReader(v._Data.ToString())));
					System.Xml.XPath.XPathNavigator n = doc.CreateNavigator();
					// Compiling the path separately lets a syntax error in the XPath text surface
					// here as an exception, which also ends in `#VALUE!`.
					System.Xml.XPath.XPathExpression expression = n.Compile(path._Data.ToString());
					System.Xml.XPath.XPathNodeIterator i = n.Select(expression);
					// `MoveNext` must succeed once before `Current` is valid. A false result here
					// means no node matched, so the method skips to the error.
					if (i != null && i.MoveNext())
					{
						if (singleCellResultArrayCreator != null)
						{
							// With exactly one match, the scalar result is set directly, even on
							// the array path, so no array is built.
							if (i.Count == 1)
								Engine.SetResult(ref context, result, i.Current, false);
							else
							{
								// The array has one row per match and a single column. Slot
								// indices run from 0 to `Count` - 1, matching the number of nodes
								// the iterator will yield.
								ArrayResult a = singleCellResultArrayCreator.CreateArray(i.Count, 1);
								// The loop writes the node the iterator is already on before
								// advancing. This is needed because the first `MoveNext` above
								// already positioned it on match 0.
								for (int index = 0; ; index++)
								{
									Engine.SetResult(ref context, a.At(index), i.Current, true);
									if (!i.MoveNext())
										break;
								}
							}
						}
						else
							Engine.SetResult(ref context, result, i.Current, false);
						// Returning here skips the error assignment below, which is reached only
						// on failure.
						return;
					}
				}
				catch
				{
				}
			}
			// Reached for non-text input, a blocked context, no match, or any exception in the XML
			// or XPath steps.
			result.SetError(ref context, SpreadsheetGear.ValueError.Value);
		}
	}

	/// <summary>
	/// Shared base for the fixed-arity numeric functions. It adds `EvaluateWithArrays`, which
	/// decides whether operands must be lifted element by element or can be evaluated as scalars.
	/// </summary>
	internal class SpreadsheetGearSimpleMathFormula : SimpleFormula
	{
		#region Constructor

		/// <summary>
		/// Constructor for Simple Math Formula. Takes up to three formulas in as operands.
		/// </summary>
		/// <param name="functions">Current FormulaFunctions instance.</param>
		/// <param name="function">Function enum.</param>
		/// <param name="options">Evaluation options.</param>
		/// <param name="operands">Operands to the function.</param>
		/// <param name="lhsOperand">LHS operand (often blank for functions).</param>
		internal SpreadsheetGearSimpleMathFormula(壔 functions, FunctionTable.Function function, EvaluationOptions options, Token[] operands, Token lhsOperand)
			: base(functions, function, options, operands, lhsOperand)
		{
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Convenience overload that passes the same count for both the argument and array-argument
		/// parameters.
		/// </summary>
		internal void EvaluateWithArrays(ref ValueContext context, ResultValue result, int numArgs)
		{
			EvaluateWithArrays(ref context, result, numArgs, numArgs);
		}

		/// <summary>
		/// When no operand can be an array and the context is not in array mode, this goes straight
		/// to scalar `EvaluateFormula`. Otherwise each operand is evaluated into its own pushed
		/// slot, and lifting is used only if a scalar parameter actually received an array.
		/// </summary>
		internal void EvaluateWithArrays(ref ValueContext context, ResultValue result, int numArgs, int numArrayArgs)
		{
			if (HasArrayOperands() || context.IsArrayMode())
			{
				// The saved state and the recorded depth let every exit below restore the context
				// and drop exactly the slots this method pushed.
				bool savedState = context.SaveState();
				int depth = context.StackDepth();
				bool needsArray = false;
				// Operands land in consecutive slots starting at `depth` + 1. For example, with
				// `depth` 5 and two operands, they occupy slots 6 and 7. This matches how the
				// per-element `EvaluateFormula` overloads read `arrayIndex`, `arrayIndex` + 1 and
				// so on.
				for (int index = 0; index < OperandCount(); index++)
				{
					context.Push();
					ResultValue operandResult = context.Current();
					Token operand = _operands[index];
					// Operands that can return arrays are evaluated through the array path so
					// their full array reaches the slot. Other operands are evaluated as scalars.
					if (operand.CanReturnArray())
						operand.EvaluateArrayFormula(ref context, operandResult);
					else
						operand.EvaluateFormula(ref context, operandResult);
					// An array passed where a scalar is expected is what triggers lifting. An
					// array in any other parameter position leaves `needsArray` false.
					if (IsScalarParameter(index) && IsArrayOperand(ref context, operand, operandResult))
						needsArray = true;
				}
				if (context.CanEvaluate())
				{
					if (needsArray)
					{
						// Lifting starts at the first operand's slot. The combined array is read
						// back from that same slot, `depth` + 1, and copied into `result`.
						EvaluateArrayArguments(ref context, depth + 1, false);
						result.CopyFrom(ref context, context.ArrayValues()[depth + 1], false);
					}
					else
						EvaluateFormula(ref context, result);
				}
				else
					result.SetErrorCode(context.ErrorCode());
				// Pops every slot pushed since `depth` was recorded, whichever branch ran.
				// Restoring the saved state afterwards keeps the context balanced for the caller.
				context.PopMany(context.StackDepth() - depth);
				context.RestoreState(savedState);
				return;
			}
			EvaluateFormula(ref context, result);
		}

		#endregion
	}

	/// <summary>
	/// Numeric function of one argument. Subclasses supply only the `double` to `double` step, and
	/// this class converts the operand with `Engine.GetDouble` for every entry point.
	/// </summary>
	internal abstract class SpreadsheetGearUnaryMath : SpreadsheetGearSimpleMathFormula
	{
		#region Constructor

		/// <summary>
		/// Constructor for Unary Math. Takes one formula in as an operand.
		/// </summary>
		/// <param name="functions">Current FormulaFunctions instance.</param>
		/// <param name="function">Function enum.</param>
		/// <param name="options">Evaluation options.</param>
		/// <param name="operands">Operands to the function.</param>
		/// <param name="lhsOperand">LHS operand (often blank for functions).</param>
		internal SpreadsheetGearUnaryMath(壔 functions, FunctionTable.Function function, EvaluationOptions options, Token[] operands, Token lhsOperand)
			: base(functions, function, options, operands, lhsOperand)
		{
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Receives the already converted operand. Implementations report domain errors through
		/// `context` and still return a number.
		/// </summary>
		internal abstract double Evaluate(ref ValueContext context, double d);

		#endregion

		#region Overrides

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			// Scalar path: the operand is converted to a `double`, transformed, and stored in one
			// step.
			result.SetResult(ref context, Evaluate(ref context, Engine.GetDouble(ref context, _operands[0])));
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			// Per-element path during lifting: the single argument is the array value at
			// `arrayIndex`.
			result.SetResult(ref context, Evaluate(ref context, Engine.GetDouble(ref context, context.ArrayValues()[arrayIndex])));
		}

		internal override void EvaluateArrayFormula(ref ValueContext context, ResultValue result)
		{
			// One operand, so an argument count of 1 is passed to the shared lifting logic.
			EvaluateWithArrays(ref context, result, 1);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			result.SetResult_Generic(ref context, Evaluate(ref context, Engine.GetDouble(ref context, _operands[0])));
		}

		internal override double EvaluateDouble(ref ValueContext context)
		{
			// `ConvertResult` is applied to the computed value before it is returned to callers
			// that want a raw `double`.
			return context.ConvertResult(Evaluate(ref context, Engine.GetDouble(ref context, _operands[0])));
		}

		#endregion
	}

	/// <summary>
	/// Numeric function of two arguments. Both operands are converted with `Engine.GetDouble`,
	/// first operand first, before the abstract step runs.
	/// </summary>
	internal abstract class SpreadsheetGearBinaryMath : SpreadsheetGearSimpleMathFormula
	{
		#region Constructor

		/// <summary>
		/// Constructor for Binary Math. Takes two formulas in as operands.
		/// </summary>
		/// <param name="functions">Current FormulaFunctions instance.</param>
		/// <param name="function">Function enum.</param>
		/// <param name="options">Evaluation options.</param>
		/// <param name="operands">Operands to the function.</param>
		/// <param name="lhsOperand">LHS operand (often blank for functions).</param>
		internal SpreadsheetGearBinaryMath(壔 functions, FunctionTable.Function function, EvaluationOptions options, Token[] operands, Token lhsOperand)
			: base(functions, function, options, operands, lhsOperand)
		{
		}

		#endregion

		#region Protected Methods

		internal abstract double Evaluate(ref ValueContext context, double d1, double d2);

		#endregion

		#region Overrides

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			// C# evaluates arguments left to right, so `_operands`[0] is converted before
			// `_operands`[1]. This order decides which conversion runs first.
			result.SetResult(ref context, Evaluate(ref context, Engine.GetDouble(ref context, _operands[0]), Engine.GetDouble(ref context, _operands[1])));
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			// The two arguments come from adjacent array slots, `arrayIndex` and `arrayIndex` + 1,
			// in operand order.
			result.SetResult(ref context, Evaluate(ref context, Engine.GetDouble(ref context, context.ArrayValues()[arrayIndex]), Engine.GetDouble(ref context, context.ArrayValues()[arrayIndex + 1])));
		}

		internal override void EvaluateArrayFormula(ref ValueContext context, ResultValue result)
		{
			// Two operands, so an argument count of 2 is passed to the lifting logic.
			EvaluateWithArrays(ref context, result, 2);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			result.SetResult_Generic(ref context, Evaluate(ref context, Engine.GetDouble(ref context, _operands[0]), Engine.GetDouble(ref context, _operands[1])));
		}

		internal override double EvaluateDouble(ref ValueContext context)
		{
			// Same conversions as the scalar path, with the result passed through `ConvertResult`.
			return context.ConvertResult(Evaluate(ref context, Engine.GetDouble(ref context, _operands[0]), Engine.GetDouble(ref context, _operands[1])));
		}
		#endregion

	}
	
	/// <summary>
	/// Numeric function of three arguments, built the same way as the binary base but reading a
	/// third operand or array slot.
	/// </summary>
	internal abstract class SpreadsheetGearTernaryMath : SpreadsheetGearSimpleMathFormula
	{
		#region Constructor

		/// <summary>
		/// Constructor for Ternary Math. Takes three formulas in as operands.
		/// </summary>
		/// <param name="functions">Current FormulaFunctions instance.</param>
		/// <param name="function">Function enum.</param>
		/// <param name="options">Evaluation options.</param>
		/// <param name="operands">Operands to the function.</param>
		/// <param name="lhsOperand">LHS operand (often blank for functions).</param>
		internal SpreadsheetGearTernaryMath(壔 functions, FunctionTable.Function function, EvaluationOptions options, Token[] operands, Token lhsOperand)
			: base(functions, function, options, operands, lhsOperand)
		{
		}

		#endregion

		#region Protected Methods

		internal abstract double Evaluate(ref ValueContext context, double d1, double d2, double d3);

		#endregion

		#region Overrides

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			result.SetResult(ref context, Evaluate(ref context, Engine.GetDouble(ref context, _operands[0]), Engine.GetDouble(ref context, _operands[1]), Engine.GetDouble(ref context, _operands[2])));
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			// The three arguments occupy slots `arrayIndex` through `arrayIndex` + 2, in operand
			// order.
			result.SetResult(ref context, Evaluate(ref context, Engine.GetDouble(ref context, context.ArrayValues()[arrayIndex]), Engine.GetDouble(ref context, context.ArrayValues()[arrayIndex + 1]), Engine.GetDouble(ref context, context.ArrayValues()[arrayIndex + 2])));
		}

		internal override void EvaluateArrayFormula(ref ValueContext context, ResultValue result)
		{
			// Three operands, so an argument count of 3 is passed to the lifting logic.
			EvaluateWithArrays(ref context, result, 3);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			result.SetResult_Generic(ref context, Evaluate(ref context, Engine.GetDouble(ref context, _operands[0]), Engine.GetDouble(ref context, _operands[1]), Engine.GetDouble(ref context, _operands[2])));
		}

		internal override double EvaluateDouble(ref ValueContext context)
		{
			return context.ConvertResult(Evaluate(ref context, Engine.GetDouble(ref context, _operands[0]), Engine.GetDouble(ref context, _operands[1]), Engine.GetDouble(ref context, _operands[2])));
		}
		#endregion
	}

	#region SpreadsheetGear Math Functions

	#region Unary

	/// <summary>
	/// Cotangent computed as 1 / tan(x). For example, x = 1 gives about 1 / 1.5574, roughly 0.642.
	/// </summary>
	internal sealed class SpreadsheetGearCOT : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearCOT(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			// Only an exact zero is rejected. Other inputs go straight to `Math.Tan`.
			if (x != 0.0)
				return 1 / Math.Tan(x);
			else
			{
				// Zero raises a `#DIV/0!` error on the context. The returned 0 is a placeholder
				// required by the `double` return type.
				context.SetError(SpreadsheetGear.ValueError.Div0);
				return 0;
			}
		}
	}

	/// <summary>
	/// Hyperbolic cotangent. All input checking is left to the context's `SafeCOTH`.
	/// </summary>
	internal sealed class SpreadsheetGearCOTH : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearCOTH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeCOTH(x);
		}
	}

	/// <summary>
	/// Cosecant, delegated to the context's `SafeCSC`.
	/// </summary>
	internal sealed class SpreadsheetGearCSC : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearCSC(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeCSC(x);
		}
	}

	/// <summary>
	/// Hyperbolic cosecant, delegated to the context's `SafeCSCH`.
	/// </summary>
	internal sealed class SpreadsheetGearCSCH : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearCSCH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeCSCH(x);
		}
	}

	/// <summary>
	/// Secant, delegated to the context's `SafeSEC`.
	/// </summary>
	internal sealed class SpreadsheetGearSEC : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearSEC(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeSEC(x);
		}
	}

	/// <summary>
	/// Hyperbolic secant, delegated to the context's `SafeSECH`.
	/// </summary>
	internal sealed class SpreadsheetGearSECH : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearSECH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeSECH(x);
		}
	}

	/// <summary>
	/// Inverse cotangent, delegated to the context's `SafeARCOT`.
	/// </summary>
	internal sealed class SpreadsheetGearARCOT : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearARCOT(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeARCOT(x);
		}
	}

	/// <summary>
	/// Inverse hyperbolic cotangent, delegated to the context's `SafeARCOTH`.
	/// </summary>
	internal sealed class SpreadsheetGearARCOTH : SpreadsheetGearUnaryMath
	{
		internal SpreadsheetGearARCOTH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.NumericArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override double Evaluate(ref ValueContext context, double x)
		{
			return context.SafeARCOTH(x);
		}
	}

	#endregion

	#region Complex

	/// <summary>
	/// Complex hyperbolic cosine. Each of the four entry points loads the operand into a `Complex`,
	/// and the shared `Evaluate` writes the value into a `Variant`.
	/// </summary>
	internal class SpreadsheetGearIMCOSH : SimpleFormula
	{
		internal SpreadsheetGearIMCOSH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			// Clearing first means that when `Evaluate` sets an error instead of storing, `result`
			// does not keep an earlier value.
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Complex x = default(Complex);
			x.Load(ref context, context.ArrayValues()[arrayIndex]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			// The `Variant` result is built in a temporary stack slot, copied into the cell with
			// `StoreVariant`, and then released with `Pop`.
			context.Push();
			ResultValue value = context.Current();
			value.Clear();
			Evaluate(ref context, x, ref value._Data);
			context.StoreVariant(ref result, ref value._Data);
			context.Pop();
		}

		internal override void EvaluateVariant(ref ValueContext context, ref Variant result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			Evaluate(ref context, x, ref result);
		}

		/// <summary>
		/// cosh(a+bi) contains cosh(a) and sinh(a), so the real part is what grows the value.
		/// Inputs whose absolute real part reaches the bound get `#NUM!`. For example, a real part
		/// of 2e8 raises the error and nothing is stored.
		/// </summary>
		private void Evaluate(ref ValueContext context, Complex x, ref Variant result)
		{
			if (Math.Abs(x.Real()) < 1.34217728e+08)
			{
				// `Store` afterwards reads from `x`, so it writes this call's result into
				// `result`.
				x.Cosh(x);
				x.Store(ref context, ref result);
				return;
			}
			context.SetError(SpreadsheetGear.ValueError.Num);
		}
	}

	/// <summary>
	/// Complex cotangent. It has the same four entry points as the other complex functions but no
	/// input bound before computing.
	/// </summary>
	internal class SpreadsheetGearIMCOT : SimpleFormula
	{
		internal SpreadsheetGearIMCOT(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Complex x = default(Complex);
			x.Load(ref context, context.ArrayValues()[arrayIndex]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			context.Push();
			ResultValue value = context.Current();
			value.Clear();
			Evaluate(ref context, x, ref value._Data);
			context.StoreVariant(ref result, ref value._Data);
			context.Pop();
		}

		internal override void EvaluateVariant(ref ValueContext context, ref Variant result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			Evaluate(ref context, x, ref result);
		}

		/// <summary>
		/// No magnitude check is made here, so any loaded value goes straight to `Cot` and then
		/// `Store`.
		/// </summary>
		private void Evaluate(ref ValueContext context, Complex x, ref Variant result)
		{
			x.Cot(x);
			x.Store(ref context, ref result);
		}
	}

	/// <summary>
	/// Complex cosecant, sharing the load, clear and store pattern of the other complex functions.
	/// </summary>
	internal class SpreadsheetGearIMCSC : SimpleFormula
	{
		internal SpreadsheetGearIMCSC(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Complex x = default(Complex);
			x.Load(ref context, context.ArrayValues()[arrayIndex]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			context.Push();
			ResultValue value = context.Current();
			value.Clear();
			Evaluate(ref context, x, ref value._Data);
			context.StoreVariant(ref result, ref value._Data);
			context.Pop();
		}

		internal override void EvaluateVariant(ref ValueContext context, ref Variant result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			Evaluate(ref context, x, ref result);
		}

		/// <summary>
		/// sin(a+bi) contains cosh(b) and sinh(b), so this trig function bounds the imaginary part
		/// instead of the real part. An absolute imaginary part at or above the bound gives
		/// `#NUM!`.
		/// </summary>
		private void Evaluate(ref ValueContext context, Complex x, ref Variant result)
		{
			if (Math.Abs(x.Imaginary()) < 1.34217728e+08)
			{
				x.Csc(x);
				x.Store(ref context, ref result);
				return;
			}
			context.SetError(SpreadsheetGear.ValueError.Num);
		}
	}

	/// <summary>
	/// Complex hyperbolic cosecant, using the same entry-point pattern.
	/// </summary>
	internal class SpreadsheetGearIMCSCH : SimpleFormula
	{
		internal SpreadsheetGearIMCSCH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Complex x = default(Complex);
			x.Load(ref context, context.ArrayValues()[arrayIndex]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			context.Push();
			ResultValue value = context.Current();
			value.Clear();
			Evaluate(ref context, x, ref value._Data);
			context.StoreVariant(ref result, ref value._Data);
			context.Pop();
		}

		internal override void EvaluateVariant(ref ValueContext context, ref Variant result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			Evaluate(ref context, x, ref result);
		}

		/// <summary>
		/// As with cosh, the real part feeds the hyperbolic terms, so it is the component that is
		/// bounded before `Csch` runs.
		/// </summary>
		private void Evaluate(ref ValueContext context, Complex x, ref Variant result)
		{
			if (Math.Abs(x.Real()) < 1.34217728e+08)
			{
				x.Csch(x);
				x.Store(ref context, ref result);
				return;
			}
			context.SetError(SpreadsheetGear.ValueError.Num);
		}
	}

	/// <summary>
	/// Complex secant, using the same entry-point pattern.
	/// </summary>
	internal class SpreadsheetGearIMSEC : SimpleFormula
	{
		internal SpreadsheetGearIMSEC(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Complex x = default(Complex);
			x.Load(ref context, context.ArrayValues()[arrayIndex]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			context.Push();
			ResultValue value = context.Current();
			value.Clear();
			Evaluate(ref context, x, ref value._Data);
			context.StoreVariant(ref result, ref value._Data);
			context.Pop();
		}

		internal override void EvaluateVariant(ref ValueContext context, ref Variant result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			Evaluate(ref context, x, ref result);
		}

		/// <summary>
		/// cos(a+bi) contains cosh(b) and sinh(b), so the imaginary part is bounded. For example, 3
		/// + 2e8i raises `#NUM!` without storing a value.
		/// </summary>
		private void Evaluate(ref ValueContext context, Complex x, ref Variant result)
		{
			if (Math.Abs(x.Imaginary()) < 1.34217728e+08)
			{
				x.Sec(x);
				x.Store(ref context, ref result);
				return;
			}
			context.SetError(SpreadsheetGear.ValueError.Num);
		}
	}

	/// <summary>
	/// Complex hyperbolic secant, using the same entry-point pattern.
	/// </summary>
	internal class SpreadsheetGearIMSECH : SimpleFormula
	{
		internal SpreadsheetGearIMSECH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateFormula(ref ValueContext context, int arrayIndex, Value result)
		{
			Complex x = default(Complex);
			x.Load(ref context, context.ArrayValues()[arrayIndex]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}

		internal override void EvaluateSingleCell(ref ValueContext context, ref Worksheet.CellValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			context.Push();
			ResultValue value = context.Current();
			value.Clear();
			Evaluate(ref context, x, ref value._Data);
			context.StoreVariant(ref result, ref value._Data);
			context.Pop();
		}

		internal override void EvaluateVariant(ref ValueContext context, ref Variant result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			Evaluate(ref context, x, ref result);
		}

		/// <summary>
		/// The real part enters cosh and sinh here, so that component is bounded before `Sech`
		/// runs.
		/// </summary>
		private void Evaluate(ref ValueContext context, Complex x, ref Variant result)
		{
			if (Math.Abs(x.Real()) < 1.34217728e+08)
			{
				x.Sech(x);
				x.Store(ref context, ref result);
				return;
			}
			context.SetError(SpreadsheetGear.ValueError.Num);
		}
	}

	internal partial class SpreadsheetGearIMSINH : SimpleFormula
	{
		/// <summary>
		/// Complex hyperbolic sine, built with the same operand options as the other complex
		/// functions.
		/// </summary>
		internal SpreadsheetGearIMSINH(壔 functions, FunctionTable.Function function, Token[] operands, Token lhsOperand) :
			base(functions, function, EvaluationOptions.AnyArgs | EvaluationOptions.ArrayLifting, operands, lhsOperand) { }

		/// <summary>
		/// Loads the operand, clears `result`, and hands both to this class's `Evaluate`, matching
		/// the scalar path of the other complex functions.
		/// </summary>
		internal override void EvaluateFormula(ref ValueContext context, ResultValue result)
		{
			Complex x = default(Complex);
			x.Load(ref context, _operands[0]);
			result.Clear();
			Evaluate(ref context, x, ref result._Data);
		}
	}

	#endregion

	#endregion
}
