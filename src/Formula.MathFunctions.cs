using System;
using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// A function of one number: the argument is taken as a number, Compute gives the result; an
	/// error of the state (the argument's, or one that Compute reports) becomes the result, and a
	/// result that is not a finite number becomes #NUM!.
	/// </summary>
	internal abstract class UnaryMathFunction : uw
	{
		internal UnaryMathFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument)
			: base(kind, (NodeFlags)16512, argument)
		{
		}

		protected abstract double Compute(ref CalcEngine.CalcContext state, double value);

		/// <summary>
		/// The operand goes into a slot of its own (CalcArray where it asks for it); when it gives an
		/// array, the function is spread over it (UpdateJumpOperators) and the array is the result.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			// This is read before PushSlot, so first is the index of the slot that PushSlot adds
			// for the operand. The array branch reads SegmentArray at that same index.
			int first = state.SegmentIndex + 1;
			state.PushSlot();
			FormulaResult operand = state.ActiveSegment;
			if (djk.NeedsArrayCalc())
			{
				djk.CalcArray(ref state, operand);
			}
			else
			{
				djk.Calc(ref state, operand);
			}
			// The error test comes before the array test, so an operand that fails is never
			// spread.
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
			}
			else if (VariableArgumentFunction.IsArrayResult(ref state, djk, operand))
			{
				UpdateJumpOperators(ref state, first, false);
				target.SetOperator(ref state, state.SegmentArray[first], false);
			}
			else
			{
				CalcFromValue(ref state, operand, target);
			}
			// Every branch falls through to here, so the slot pushed above is always popped,
			// whether the operand failed, spread or gave one value.
			state.PopSlot();
		}

		/// <summary>The function of the operand's value, taken as a number.</summary>
		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult operand, CalcValue result)
		{
			double value = operand.ToNumber(ref state);
			// Compute only sees a value that converted. The test after it catches both a failed
			// conversion and an error that Compute sets.
			if (!state.HasError)
			{
				value = Compute(ref state, value);
			}
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetNumber(ref state, value);
		}
	}

	/// <summary>A function of two numbers, as UnaryMathFunction.</summary>
	internal abstract class BinaryMathFunction : BinaryFunction
	{
		internal BinaryMathFunction(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right)
			: base(kind, (NodeFlags)16512, left, right)
		{
		}

		protected abstract double Compute(ref CalcEngine.CalcContext state, double left, double right);

		/// <summary>As UnaryMathFunction.Calc, for both operands.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = EvaluateIntoSlot(ref state, djn);
			// The | operator fills the second operand's slot even when the first has already given
			// an array. A short-circuiting || would skip evaluating djo, yet CalcFromSlots reads
			// two slots starting at first.
			spread |= EvaluateIntoSlot(ref state, djo);
			CalcFromSlots(ref state, first, 2, spread, target);
		}

		/// <summary>The function of the operands' values, taken as numbers.</summary>
		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult left, FormulaResult right, CalcValue result)
		{
			double a = left.ToNumber(ref state);
			double b = right.ToNumber(ref state);
			double value = 0.0;
			// Compute is skipped once either conversion has failed. The 0.0 start only gives value
			// an assignment on that path.
			if (!state.HasError)
			{
				value = Compute(ref state, a, b);
			}
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetNumber(ref state, value);
		}
	}

	/// <summary>A function of no arguments whose value never changes (PI, TRUE, FALSE, NA).</summary>
	internal abstract class ConstantFunction : FixedArgumentFunction
	{
		internal ConstantFunction(FormulaTokens.FormulaTokenCode kind)
			: base(kind, (NodeFlags)16512, 0, 0)
		{
		}

		/// <summary>
		/// The node holds no operands, so every clone is this one instance. Any per-instance state
		/// added to a subclass would be shared by all of them.
		/// </summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}
	}

	internal sealed class AbsFunction : UnaryMathFunction
	{
		internal AbsFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 24; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Abs(value); }
	}

	internal sealed class AcosFunction : UnaryMathFunction
	{
		internal AcosFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 99; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.SafeAcos(value); }
	}

	internal sealed class AcoshFunction : UnaryMathFunction
	{
		internal AcoshFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 233; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.SafeAcosh(value); }
	}

	internal sealed class AsinFunction : UnaryMathFunction
	{
		internal AsinFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 98; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.SafeAsin(value); }
	}

	internal sealed class AsinhFunction : UnaryMathFunction
	{
		internal AsinhFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 232; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.SafeAsinh(value); }
	}

	internal sealed class AtanFunction : UnaryMathFunction
	{
		internal AtanFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 18; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.SafeAtan(value); }
	}

	internal sealed class AtanhFunction : UnaryMathFunction
	{
		internal AtanhFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 234; }
		/// <summary>
		/// Math.Atanh gives infinity at -1 and 1 and NaN beyond them.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Atanh(value); }
	}

	internal sealed class CosFunction : UnaryMathFunction
	{
		internal CosFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 16; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value)
		{
			// Angles of 2^27 or more give #NUM!, as CalcContext's Sin, Tan and Sec do.
			if (Math.Abs(value) >= 1.34217728e+08)
			{
				// Compute reports #NUM! through state.Error. The 0.0 returned is not used, because
				// the caller tests for the error before setting a number.
				state.Error = ValueError.Num;
				return 0.0;
			}
			return Math.Cos(value);
		}
	}

	internal sealed class CoshFunction : UnaryMathFunction
	{
		internal CoshFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 230; }
		/// <summary>
		/// Math.Cosh overflows to infinity for arguments beyond about 710 in size.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Cosh(value); }
	}

	internal sealed class DegreesFunction : UnaryMathFunction
	{
		internal DegreesFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 343; }
		/// <summary>
		/// For example, DEGREES(PI) is 180.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return value * (180.0 / Math.PI); }
	}

	/// <summary>EVEN: away from zero to the next even whole number (EVEN(1.5) = 2, EVEN(-1) = -2).</summary>
	internal sealed class EvenFunction : UnaryMathFunction
	{
		internal EvenFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 279; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value)
		{
			// For EVEN(3.2), 3.2 / 2 = 1.6, the ceiling is 2, and times 2 gives 4. Working on the
			// absolute value and restoring the sign rounds away from zero, so EVEN(-1) is -2 and
			// EVEN(0) is 0.
			double result = Math.Ceiling(Math.Abs(value) / 2.0) * 2.0;
			return value < 0.0 ? -result : result;
		}
	}

	internal sealed class ExpFunction : UnaryMathFunction
	{
		internal ExpFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 21; }
		/// <summary>
		/// Math.Exp overflows to infinity for arguments above about 709.78.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Exp(value); }
	}

	/// <summary>FACT: the factorial of the whole part; a negative number is #NUM!, past 170 it overflows to #NUM!.</summary>
	internal sealed class FactFunction : UnaryMathFunction
	{
		internal FactFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 184; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value)
		{
			// MathUtil.Factorial gives NaN below 0 and infinity past 170, both #NUM! as results.
			return global::MathUtil.Factorial(value > 171.0 ? 171 : (int)Math.Floor(value));
		}
	}

	/// <summary>FISHER: 0.5 * ln((1 + x) / (1 - x)); outside -1 &lt; x &lt; 1 the result is #NUM!.</summary>
	internal sealed class FisherFunction : UnaryMathFunction
	{
		internal FisherFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 283; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value)
		{
			// At exactly -1 the quotient below is 0, and at 1 it divides by zero, so both ends are
			// excluded. FISHER(0.5) is 0.5 * ln 3, about 0.549.
			if (value <= -1.0 || value >= 1.0)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			return 0.5 * Math.Log((1.0 + value) / (1.0 - value));
		}
	}

	/// <summary>FISHERINV: the inverse of FISHER, tanh(y).</summary>
	internal sealed class FisherInvFunction : UnaryMathFunction
	{
		internal FisherInvFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 284; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Tanh(value); }
	}

	internal sealed class LnFunction : UnaryMathFunction
	{
		internal LnFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 22; }
		/// <summary>
		/// Math.Log gives negative infinity at 0 and NaN below 0, and neither is a finite number.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Log(value); }
	}

	internal sealed class Log10Function : UnaryMathFunction
	{
		internal Log10Function(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 23; }
		/// <summary>
		/// Math.Log10 behaves like Math.Log here: negative infinity at 0 and NaN below it.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Log10(value); }
	}

	/// <summary>ODD: away from zero to the next odd whole number (ODD(0) = 1, ODD(2) = 3, ODD(-2) = -3).</summary>
	internal sealed class OddFunction : UnaryMathFunction
	{
		internal OddFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 298; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.RoundToOdd(value); }
	}

	internal sealed class RadiansFunction : UnaryMathFunction
	{
		internal RadiansFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 342; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.ToRadians(value); }
	}

	internal sealed class SignFunction : UnaryMathFunction
	{
		internal SignFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 26; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.Sign(value); }
	}

	internal sealed class SinFunction : UnaryMathFunction
	{
		internal SinFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 15; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.Sin(value); }
	}

	internal sealed class SinhFunction : UnaryMathFunction
	{
		internal SinhFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 229; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.Sinh(value); }
	}

	internal sealed class SqrtFunction : UnaryMathFunction
	{
		internal SqrtFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 20; }
		/// <summary>
		/// Math.Sqrt gives NaN for a negative number.
		/// </summary>
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return Math.Sqrt(value); }
	}

	internal sealed class TanFunction : UnaryMathFunction
	{
		internal TanFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 17; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.Tan(value); }
	}

	internal sealed class TanhFunction : UnaryMathFunction
	{
		internal TanhFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 231; }
		protected override double Compute(ref CalcEngine.CalcContext state, double value) { return state.Tanh(value); }
	}

	/// <summary>ATAN2(x, y): the angle of the point (x, y); at the origin #DIV/0!.</summary>
	internal sealed class Atan2Function : BinaryMathFunction
	{
		internal Atan2Function(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 y) : base(kind, x, y) { }
		internal override int GetFunctionNumber() { return 97; }
		protected override double Compute(ref CalcEngine.CalcContext state, double x, double y)
		{
			// The origin is the one point with no angle, and this test keeps Math.Atan2(0, 0) from
			// ever being used.
			if (x == 0.0 && y == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			// Math.Atan2 takes y first while this function takes x first, hence the swap. ATAN2(1,
			// 1) is pi/4 and ATAN2(-1, 0) is pi.
			return Math.Atan2(y, x);
		}
	}

	/// <summary>MOD(n, d): the remainder with the sign of the divisor (CalcContext.Mod).</summary>
	internal sealed class ModFunction : BinaryMathFunction
	{
		internal ModFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 divisor) : base(kind, number, divisor) { }
		internal override int GetFunctionNumber() { return 39; }
		protected override double Compute(ref CalcEngine.CalcContext state, double number, double divisor)
		{
			return state.Mod(number, divisor);
		}
	}

	/// <summary>POWER(b, e): CalcContext.Power (0^0 is #NUM!, 0 to a negative power #DIV/0!).</summary>
	internal sealed class PowerFunction : BinaryMathFunction
	{
		internal PowerFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 power) : base(kind, number, power) { }
		internal override int GetFunctionNumber() { return 337; }
		protected override double Compute(ref CalcEngine.CalcContext state, double number, double power)
		{
			return state.Power(number, power);
		}
	}

	/// <summary>COMBIN(n, k) of the whole parts (DiscreteDistributions.Combinations): #NUM! unless 0 &lt;= k &lt;= n.</summary>
	internal sealed class CombinFunction : BinaryMathFunction
	{
		internal CombinFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 chosen) : base(kind, number, chosen) { }
		internal override int GetFunctionNumber() { return 276; }
		protected override double Compute(ref CalcEngine.CalcContext state, double number, double chosen)
		{
			// Flooring comes before the range test, so COMBIN(4.7, 2.9) is COMBIN(4, 2) = 6, and a
			// chosen of -0.5 floors to -1 and fails.
			number = Math.Floor(number);
			chosen = Math.Floor(chosen);
			if (number < 0.0 || chosen < 0.0 || number < chosen)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			// A count of int.MaxValue or more would not fit the int cast, and infinity is not a
			// finite number. Since chosen <= number by this point, chosen fits whenever number
			// does.
			return number >= int.MaxValue ? double.PositiveInfinity : DiscreteDistributions.Combinations((int)number, (int)chosen);
		}
	}

	/// <summary>PERMUT(n, k) of the whole parts (CalcContext.Permut).</summary>
	internal sealed class PermutFunction : BinaryMathFunction
	{
		internal PermutFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 chosen) : base(kind, number, chosen) { }
		internal override int GetFunctionNumber() { return 299; }
		protected override double Compute(ref CalcEngine.CalcContext state, double number, double chosen)
		{
			return state.Permut(number, chosen);
		}
	}

	internal sealed class PiFunction : ConstantFunction
	{
		internal PiFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 19; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetNumber(ref state, Math.PI); }
	}

	internal sealed class TrueFunction : ConstantFunction
	{
		internal TrueFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 34; }
		/// <summary>
		/// The value is set without the state, so TRUE and FALSE have no error path.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetValue(true); }
	}

	internal sealed class FalseFunction : ConstantFunction
	{
		internal FalseFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 35; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetValue(false); }
	}

	internal sealed class NaFunction : ConstantFunction
	{
		internal NaFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 10; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetError(ref state, ValueError.NA); }
	}
	/// <summary>ROUND(x, digits) (CalcContext.Round).</summary>
	internal sealed class RoundFunction : BinaryMathFunction
	{
		internal RoundFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 digits) : base(kind, number, digits) { }
		internal override int GetFunctionNumber() { return 27; }
		protected override double Compute(ref CalcEngine.CalcContext state, double number, double digits)
		{
			return state.Round(number, digits);
		}
	}

	/// <summary>ROUNDUP (212, away from zero) and ROUNDDOWN (213, toward zero).</summary>
	internal sealed class RoundDirectionFunction : BinaryMathFunction
	{
		private readonly int functionId;

		internal RoundDirectionFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 digits, int functionId) : base(kind, number, digits)
		{
			this.functionId = functionId;
		}

		internal override int GetFunctionNumber() { return functionId; }

		protected override double Compute(ref CalcEngine.CalcContext state, double number, double digits)
		{
			// Every functionId other than 212 rounds toward zero, not only 213.
			return functionId == 212 ? state.Round(number, digits, global::MathUtil.RoundingMode.AwayFromZero) : state.RoundDown(number, digits);
		}
	}

	/// <summary>TRUNC(x [, digits]): toward zero, to no decimal places unless given.</summary>
	internal sealed class TruncFunction : VariableArgumentFunction
	{
		internal TruncFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, (NodeFlags)16512, arguments, 197) { }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: TRUNC spread over an array (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double number = state.SegmentArray[index].ToNumber(ref state);
			// Without a second argument, digits is 0, so TRUNC(-3.7) is -3. The slot at index + 1
			// is read only when dji holds more than one entry. Both conversions run before the
			// single error test.
			double digits = dji.Length > 1 ? state.SegmentArray[index + 1].ToNumber(ref state) : 0.0;
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetNumber(ref state, state.Round(number, digits, global::MathUtil.RoundingMode.TowardZero));
		}
	}

	/// <summary>
	/// FLOOR(x, significance): down to a multiple of the significance; a zero significance is
	/// #DIV/0!, a positive number with a negative significance #NUM!.
	/// </summary>
	internal sealed class FloorFunction : BinaryMathFunction
	{
		internal FloorFunction(FormulaTokens.FormulaTokenCode kind, Formula2 number, Formula2 significance) : base(kind, number, significance) { }
		internal override int GetFunctionNumber() { return 285; }
		protected override double Compute(ref CalcEngine.CalcContext state, double number, double significance)
		{
			// A zero significance is tested first, so FLOOR(0, 0) is #DIV/0! and the division
			// below never divides by zero.
			if (significance == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			if (number > 0.0 && significance < 0.0)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			// A quotient within rounding noise of a whole number counts as that number, so
			// FLOOR(2.5, 0.1) stays 2.5.
			double quotient = number / significance;
			double whole = Math.Round(quotient);
			// For example, 2.5 / 0.1 is 24.999999999999996, which lies within 1E-12 * 25 of 25. So
			// 25 is floored, and 25 times 0.1 gives 2.5, not 2.4.
			if (Math.Abs(quotient - whole) <= 1E-12 * Math.Max(1.0, Math.Abs(quotient)))
			{
				quotient = whole;
			}
			// With a positive significance, negative numbers move away from zero: FLOOR(-2.5, 2)
			// is floor(-1.25) * 2 = -4. With both negative, FLOOR(-2.5, -2) is floor(1.25) * -2 =
			// -2.
			return Math.Floor(quotient) * significance;
		}
	}

	/// <summary>NOT(logical).</summary>
	internal sealed class NotFunction : uw
	{
		internal NotFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, (NodeFlags)16512, argument) { }
		internal override int GetFunctionNumber() { return 38; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: NOT spread over an array (柸 for each item).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult operand, CalcValue target)
		{
			// ToBool decides what counts as true. A failed conversion leaves the error as the
			// result, not a negated default.
			bool value = operand.ToBool(ref state);
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetValue(!value);
		}
	}
}
