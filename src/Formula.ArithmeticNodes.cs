/*
 * Evaluates the binary arithmetic operators -, *, / and ^ of a formula tree. ArithmeticNode does
 * the shared work. Calc pushes one slot per operand and fills each one by evaluating the operand
 * or, on the folded side, by writing the stored constant. It then hands both slots to
 * CalcFromSlots, which either spreads over an array or calls CalcFromStack once. CalcFromStack
 * converts both slots to numbers and calls the subclass's Apply, so an error from conversion or
 * from Apply becomes the result. Each sealed subclass fixes the token code, which side (if any)
 * holds the constant, and the arithmetic, and rebuilds itself through Create when Clone maps its
 * operands.
 */
using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// Subtraction, multiplication and division (CalcEngine.CreateOrderedOperation,
	/// CreateScaledOperation, BuildDivision): both operands taken as numbers, or one of them folded
	/// into constant when the formula was compiled (constantLeft tells which), item by item over an
	/// array operand; an error of either becomes the result.
	/// </summary>
	internal abstract class ArithmeticNode : BinaryNode
	{
		/// <summary>
		/// When true, the operand on the side chosen by constantLeft is not evaluated; its slot
		/// receives constant instead.
		/// </summary>
		protected readonly bool folded;

		/// <summary>
		/// Picks the folded side: true puts constant in the left slot (constant - x, constant / x),
		/// false in the right slot (x - constant, x ^ constant); it is only read when folded is
		/// true.
		/// </summary>
		protected readonly bool constantLeft;

		/// <summary>
		/// The folded operand's value; the unfolded subclasses pass 0.0, which only equality
		/// compares.
		/// </summary>
		protected readonly double constant;

		/// <summary>
		/// Both operands are kept, even the folded one, so Clone, Rebind and equality still reach
		/// it.
		/// </summary>
		internal ArithmeticNode(FormulaTokens.FormulaTokenCode code, Formula2 left, Formula2 right, bool folded, bool constantLeft, double constant)
			: base(code, (NodeFlags)16512, left, right)
		{
			this.folded = folded;
			this.constantLeft = constantLeft;
			this.constant = constant;
		}

		/// <summary>
		/// Receives the two slot values already converted to numbers, left first; it may set
		/// state.Error, which CalcFromStack then turns into the result.
		/// </summary>
		protected abstract double Apply(ref CalcEngine.CalcContext state, double left, double right);

		/// <summary>
		/// Builds a node of the same subclass with the same constant over mapped operands, so a
		/// cloned node keeps its folding.
		/// </summary>
		protected abstract ArithmeticNode Create(Formula2 left, Formula2 right);

		public override bool BaseEquals(Formula2 other)
		{
			ArithmeticNode node = other as ArithmeticNode;
			// Operands are compared by reference; the exact-type check stands in for folded and
			// constantLeft, which each subclass fixes.
			return node != null && node.GetType() == GetType() && node.left == left && node.right == right && node.constant == constant;
		}

		/// <summary>
		/// The operands go into slots of their own (CalcArray where an operand asks for it); when one
		/// gives an array, the operator is spread over it (UpdateJumpOperators) and the array is the
		/// result, else it is applied once to the slots (CalcFromStack).
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			// The slot the first PushSlot below makes active; left fills it and right the next
			// one, the pair CalcFromStack later reads at index and index + 1.
			int first = state.SegmentIndex + 1;
			// Left is evaluated before right so the slots keep operand order; a folded side
			// returns false and never causes spreading.
			bool spread = EvaluateOperand(ref state, left, folded && constantLeft);
			// With |=, a single array operand is enough to spread the operator over items.
			spread |= EvaluateOperand(ref state, right, folded && !constantLeft);
			CalcFromSlots(ref state, first, 2, spread, target);
		}

		private bool EvaluateOperand(ref CalcEngine.CalcContext state, Formula2 operand, bool isConstant)
		{
			// A slot is pushed even for the constant side, so the two operand slots stay adjacent.
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			if (isConstant)
			{
				value.SetNumber(ref state, constant);
				return false;
			}
			if (operand.NeedsArrayCalc())
			{
				operand.CalcArray(ref state, value);
			}
			else
			{
				operand.Calc(ref state, value);
			}
			// Whether this value counts as an array for this operand decides spreading.
			return VariableArgumentFunction.IsArrayResult(ref state, operand, value);
		}

		/// <summary>The operator applied to the operands' values in the slots index and index + 1, taken as numbers.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double a = state.SegmentArray[index].ToNumber(ref state);
			double b = state.SegmentArray[index + 1].ToNumber(ref state);
			// If converting either slot sets an error, Apply is skipped and this 0 is never used.
			double value = 0.0;
			if (!state.HasError)
			{
				value = Apply(ref state, a, b);
			}
			// Checked again because Apply may set an error itself: 5 / 0 reaches Divide, which
			// sets #DIV/0! and returns 0, and the result becomes that error.
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetNumber(ref state, value);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 mappedLeft = left;
			Formula2 mappedRight = right;
			// When CloneBoth reports no change, this node is reused as it is; otherwise a node of
			// the same subclass is built and interned.
			if (!context.CloneBoth(ref mappedLeft, ref mappedRight))
			{
				return this;
			}
			return context.Intern(Create(mappedLeft, mappedRight));
		}

		internal override void Rebind(CalcEngine owner)
		{
			left.Rebind(owner);
			right.Rebind(owner);
		}

		protected static double Subtract(double a, double b)
		{
			return a - b;
		}

		protected static double Divide(ref CalcEngine.CalcContext state, double a, double b)
		{
			// Only an exact 0 divisor is caught; a tiny divisor divides normally.
			if (b == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			return a / b;
		}

		/// <summary>a to the power b: 0 to the power 0 and a root of a negative number give #NUM!, 0 to a negative power #DIV/0!.</summary>
		protected static double Power(ref CalcEngine.CalcContext state, double a, double b)
		{
			// Zero base: 0^0 gives #NUM! and 0^-1 gives #DIV/0!, while 0^2 passes on to Math.Pow
			// and gives 0.
			if (a == 0.0 && b <= 0.0)
			{
				state.Error = b == 0.0 ? ValueError.Num : ValueError.Div0;
				return 0.0;
			}
			double value = System.Math.Pow(a, b);
			// Math.Pow gives NaN for a negative base with a fractional exponent, e.g. (-8)^0.5,
			// and infinity on overflow, e.g. 10^400; both become #NUM!.
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			return value;
		}
	}

	/// <summary>Subtraction.</summary>
	internal sealed class OrderedOperation : ArithmeticNode
	{
		internal OrderedOperation(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Sub, left, right, false, false, 0.0) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Subtract(a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new OrderedOperation(l, r); }
	}

	/// <summary>Subtraction of a constant right operand.</summary>
	internal sealed class OrderedConstantOperation : ArithmeticNode
	{
		internal OrderedConstantOperation(Formula2 left, Formula2 right, double constant) : base(FormulaTokens.FormulaTokenCode.Sub, left, right, true, false, constant) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Subtract(a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new OrderedConstantOperation(l, r, constant); }
	}

	/// <summary>Subtraction from a constant left operand.</summary>
	internal sealed class OrderedReversedOperation : ArithmeticNode
	{
		/// <summary>
		/// The left slot holds the constant: 10 - A1 with A1 = 3 calls Subtract(10, 3) and gives 7.
		/// </summary>
		internal OrderedReversedOperation(Formula2 left, Formula2 right, double constant) : base(FormulaTokens.FormulaTokenCode.Sub, left, right, true, true, constant) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Subtract(a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new OrderedReversedOperation(l, r, constant); }
	}

	/// <summary>Multiplication.</summary>
	internal sealed class ScaledOperation : ArithmeticNode
	{
		internal ScaledOperation(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Mul, left, right, false, false, 0.0) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return a * b; }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new ScaledOperation(l, r); }
	}

	/// <summary>Multiplication by a constant right operand.</summary>
	internal sealed class ScaledConstantOperation : ArithmeticNode
	{
		internal ScaledConstantOperation(Formula2 left, Formula2 right, double constant) : base(FormulaTokens.FormulaTokenCode.Mul, left, right, true, false, constant) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return a * b; }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new ScaledConstantOperation(l, r, constant); }
	}

	/// <summary>Multiplication of a constant left operand.</summary>
	internal sealed class ScaledReversedOperation : ArithmeticNode
	{
		internal ScaledReversedOperation(Formula2 left, Formula2 right, double constant) : base(FormulaTokens.FormulaTokenCode.Mul, left, right, true, true, constant) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return a * b; }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new ScaledReversedOperation(l, r, constant); }
	}

	/// <summary>Division; a divisor of 0 gives #DIV/0!.</summary>
	internal sealed class DivideNode : ArithmeticNode
	{
		internal DivideNode(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Div, left, right, false, false, 0.0) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Divide(ref state, a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new DivideNode(l, r); }
	}

	/// <summary>Division by a constant right operand other than 0.</summary>
	internal sealed class DivideByConstantNode : ArithmeticNode
	{
		internal DivideByConstantNode(Formula2 left, Formula2 right, double constant) : base(FormulaTokens.FormulaTokenCode.Div, left, right, true, false, constant) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Divide(ref state, a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new DivideByConstantNode(l, r, constant); }
	}

	/// <summary>Division of a constant left operand.</summary>
	internal sealed class ConstantLeftDivision : ArithmeticNode
	{
		/// <summary>
		/// The left slot holds the constant: 1 / A1 with A1 = 0 still reaches Divide and gives
		/// #DIV/0!.
		/// </summary>
		internal ConstantLeftDivision(Formula2 left, Formula2 right, double constant) : base(FormulaTokens.FormulaTokenCode.Div, left, right, true, true, constant) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Divide(ref state, a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new ConstantLeftDivision(l, r, constant); }
	}

	/// <summary>^ (CalcEngine.CreatePower).</summary>
	internal sealed class PowerNode : ArithmeticNode
	{
		internal PowerNode(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Power, left, right, false, false, 0.0) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Power(ref state, a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new PowerNode(l, r); }
	}

	/// <summary>^ with a constant exponent, evaluated when the formula was compiled.</summary>
	internal sealed class ConstantPowerNode : ArithmeticNode
	{
		/// <summary>
		/// The exponent fills the right slot, while the base is still evaluated on every
		/// calculation.
		/// </summary>
		internal ConstantPowerNode(Formula2 left, Formula2 right, double exponent) : base(FormulaTokens.FormulaTokenCode.Power, left, right, true, false, exponent) { }
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Power(ref state, a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new ConstantPowerNode(l, r, constant); }
	}

	/// <summary>^2.</summary>
	internal sealed class SquareNode : ArithmeticNode
	{
		internal SquareNode(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Power, left, right, true, false, 2.0) { }
		/// <summary>
		/// b is always the folded 2 and goes unused; plain multiplication bypasses Power, so its
		/// zero, NaN and infinity checks never run for this node.
		/// </summary>
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return a * a; }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new SquareNode(l, r); }
	}

	/// <summary>^3.</summary>
	internal sealed class CubeNode : ArithmeticNode
	{
		internal CubeNode(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Power, left, right, true, false, 3.0) { }
		/// <summary>
		/// Same shortcut as SquareNode: a base of -2 gives -8 directly.
		/// </summary>
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return a * a * a; }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new CubeNode(l, r); }
	}

	/// <summary>^0.5: the square root; of a negative number #NUM!.</summary>
	internal sealed class SquareRootNode : ArithmeticNode
	{
		internal SquareRootNode(Formula2 left, Formula2 right) : base(FormulaTokens.FormulaTokenCode.Power, left, right, true, false, 0.5) { }
		/// <summary>
		/// This goes through Power: (-4)^0.5 is NaN there and becomes #NUM!, and 0^0.5 passes the
		/// zero check because b &gt; 0, giving 0.
		/// </summary>
		protected override double Apply(ref CalcEngine.CalcContext state, double a, double b) { return Power(ref state, a, b); }
		protected override ArithmeticNode Create(Formula2 l, Formula2 r) { return new SquareRootNode(l, r); }
	}
}
