using System;

internal partial class FormulaCore
{
	/// <summary>
	/// What a comparison operator makes of the order of its operands (CalcEngine.CreateOperation's
	/// TOperator): Test gets -1, 0 or 1 (left below, equal to, above right).
	/// </summary>
	internal interface OperatorStrategy
	{
		static abstract bool Test(int order);
	}

	/// <summary>&lt;</summary>
	internal sealed class ArrayNode : OperatorStrategy
	{
		public static bool Test(int order) { return order < 0; }
	}

	/// <summary>&lt;=</summary>
	internal sealed class ArrayNode2 : OperatorStrategy
	{
		public static bool Test(int order) { return order <= 0; }
	}

	/// <summary>=</summary>
	internal sealed class ArrayNode3 : OperatorStrategy
	{
		public static bool Test(int order) { return order == 0; }
	}

	/// <summary>&gt;=</summary>
	internal sealed class ArrayNode4 : OperatorStrategy
	{
		public static bool Test(int order) { return order >= 0; }
	}

	/// <summary>&gt;</summary>
	internal sealed class ArrayNode5 : OperatorStrategy
	{
		public static bool Test(int order) { return order > 0; }
	}

	/// <summary>&lt;&gt;</summary>
	internal sealed class ArrayNode6 : OperatorStrategy
	{
		public static bool Test(int order) { return order != 0; }
	}

	/// <summary>
	/// A comparison of two values, the result a logical: numbers by value, text ignoring case, and
	/// across kinds number &lt; text &lt; logical; an empty operand is taken as the other's kind's
	/// empty value (0, "", FALSE); item by item over an array operand; an error of either becomes the
	/// result. One operand may be a number
	/// folded in when the formula was compiled (constantLeft tells which).
	/// </summary>
	internal class Operation<TOperator> : BinaryNode where TOperator : OperatorStrategy
	{
		protected readonly bool folded;

		protected readonly bool constantLeft;

		protected readonly double constant;

		internal Operation(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right)
			: this(kind, left, right, false, false, 0.0)
		{
		}

		protected Operation(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right, bool folded, bool constantLeft, double constant)
			: base(kind, 0, left, right)
		{
			this.folded = folded;
			this.constantLeft = constantLeft;
			this.constant = constant;
		}

		public override bool BaseEquals(Formula2 other)
		{
			Operation<TOperator> node = other as Operation<TOperator>;
			return node != null && node.GetType() == GetType() && node.GetCode() == GetCode() && node.left == left && node.right == right && node.constant == constant;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = Evaluate(ref state, left, folded && constantLeft);
			spread |= Evaluate(ref state, right, folded && !constantLeft);
			CalcFromSlots(ref state, first, 2, spread, target);
		}

		private bool Evaluate(ref CalcEngine.CalcContext state, Formula2 operand, bool isConstant)
		{
			if (!isConstant)
			{
				return EvaluateIntoSlot(ref state, operand);
			}
			state.PushSlot();
			state.ActiveSegment.SetNumber(ref state, constant);
			return false;
		}

		/// <summary>The comparison of the operands' values in the slots index and index + 1.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			FormulaResult a = state.SegmentArray[index];
			FormulaResult b = state.SegmentArray[index + 1];
			// A reference (a cell or an area) is compared through its value.
			a.ResolveToSingleValue(ref state);
			b.ResolveToSingleValue(ref state);
			if (a.IsError() || b.IsError())
			{
				state.Error = a.IsError() ? a.GetErrorCode() : b.GetErrorCode();
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetValue(TOperator.Test(Order(ref state, a, b)));
		}

		private static int Order(ref CalcEngine.CalcContext state, FormulaResult a, FormulaResult b)
		{
			FormulaValueKind kindA = a.GetKind();
			FormulaValueKind kindB = b.GetKind();
			if (kindA == FormulaValueKind.Empty && kindB == FormulaValueKind.Empty)
			{
				return 0;
			}
			if (kindA == FormulaValueKind.Empty)
			{
				kindA = kindB;
			}
			else if (kindB == FormulaValueKind.Empty)
			{
				kindB = kindA;
			}
			if (kindA != kindB)
			{
				return Rank(kindA) < Rank(kindB) ? -1 : 1;
			}
			switch (kindA)
			{
			case FormulaValueKind.Number:
				return a.IsEmpty() ? 0.0.CompareTo(b.GetNumber()) : b.IsEmpty() ? a.GetNumber().CompareTo(0.0) : a.GetNumber().CompareTo(b.GetNumber());
			case FormulaValueKind.Logical:
				return (a.IsEmpty() ? false : a.GetBool()).CompareTo(b.IsEmpty() ? false : b.GetBool());
			default:
				{
					string textA = a.IsEmpty() ? string.Empty : a.GetText().ToString();
					string textB = b.IsEmpty() ? string.Empty : b.GetText().ToString();
					return Math.Sign(string.Compare(textA, textB, StringComparison.OrdinalIgnoreCase));
				}
			}
		}

		private static int Rank(FormulaValueKind kind)
		{
			return kind == FormulaValueKind.Number ? 0 : kind == FormulaValueKind.Logical ? 2 : 1;
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 mappedLeft = left;
			Formula2 mappedRight = right;
			if (!context.CloneBoth(ref mappedLeft, ref mappedRight))
			{
				return this;
			}
			return context.Intern(Create(mappedLeft, mappedRight));
		}

		protected virtual Formula2 Create(Formula2 l, Formula2 r)
		{
			return new Operation<TOperator>(GetCode(), l, r);
		}

		internal override void Rebind(CalcEngine owner)
		{
			left.Rebind(owner);
			right.Rebind(owner);
		}
	}

	/// <summary>A comparison with 0 as the right operand, folded in.</summary>
	internal sealed class FoldedOperation<TOperator> : Operation<TOperator> where TOperator : OperatorStrategy
	{
		internal FoldedOperation(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right) : base(kind, left, right, true, false, 0.0) { }
		protected override Formula2 Create(Formula2 l, Formula2 r) { return new FoldedOperation<TOperator>(GetCode(), l, r); }
	}

	/// <summary>A comparison with a number other than 0 as the right operand, folded in.</summary>
	internal sealed class ConstantOperation<TOperator> : Operation<TOperator> where TOperator : OperatorStrategy
	{
		internal ConstantOperation(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right, double constant) : base(kind, left, right, true, false, constant) { }
		protected override Formula2 Create(Formula2 l, Formula2 r) { return new ConstantOperation<TOperator>(GetCode(), l, r, constant); }
	}

	/// <summary>A comparison with 0 as the left operand, folded in.</summary>
	internal sealed class ReversedOperation<TOperator> : Operation<TOperator> where TOperator : OperatorStrategy
	{
		internal ReversedOperation(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right) : base(kind, left, right, true, true, 0.0) { }
		protected override Formula2 Create(Formula2 l, Formula2 r) { return new ReversedOperation<TOperator>(GetCode(), l, r); }
	}

	/// <summary>A comparison with a number other than 0 as the left operand, folded in.</summary>
	internal sealed class ReversedConstantOperation<TOperator> : Operation<TOperator> where TOperator : OperatorStrategy
	{
		internal ReversedConstantOperation(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right, double constant) : base(kind, left, right, true, true, constant) { }
		protected override Formula2 Create(Formula2 l, Formula2 r) { return new ReversedConstantOperation<TOperator>(GetCode(), l, r, constant); }
	}
}
