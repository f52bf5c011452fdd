using System;

internal partial class FormulaCore
{
	/// <summary>
	/// The flag tests of CalcEngine.OptimizeCells (the argument preparation of a function call).
	/// The other readable copy names them IsNumber, IsFoldable and IsText: an argument of number
	/// type, one whose value can be computed once, one of text type. V1 keeps no such flag in
	/// NodeFlags (no node sets the bits they would test; V3's Formula.FunctionEntry.cs holds four uncalled mask
	/// tests and which of them these are cannot be told). Until that is known no argument counts as
	/// any of them, so OptimizeCells leaves the arguments as they are: the nodes then evaluate as
	/// written, which gives the same values (folding and text wrapping only save work).
	/// </summary>
	internal static bool HasConstantFlag(NodeFlags flags)
	{
		return false;
	}

	/// <summary>See HasConstantFlag.</summary>
	internal static bool HasFoldFlag(NodeFlags flags)
	{
		return false;
	}

	/// <summary>See HasConstantFlag.</summary>
	internal static bool HasWrapFlag(NodeFlags flags)
	{
		return false;
	}

	/// <summary>The flag OptimizeCells tests besides HasFoldFlag (the readable NodeFlags.Foldable/Constant); see HasConstantFlag.</summary>
	internal const NodeFlags FoldableFlags = (NodeFlags)0;

	/// <summary>
	/// An argument computed once (the other readable copy's FoldedNumber): it keeps the formula it
	/// stands for (its text and tokens are that formula's) and evaluates to the number.
	/// </summary>
	internal class ScaledNode : Formula2
	{
		private Formula2 inner;

		private readonly double value;

		internal ScaledNode(Formula2 inner, double value)
			: base(inner.GetCode(), NodeFlags.쀉, inner.GetFlags(), 1)
		{
			this.inner = inner;
			this.value = value;
		}

		internal double GetValue()
		{
			return value;
		}

		internal override Formula2 GetChild(int index)
		{
			return inner;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			inner = child;
		}

		public override bool BaseEquals(Formula2 other)
		{
			ScaledNode node = other as ScaledNode;
			return node != null && node.GetType() == GetType() && node.inner == inner && node.value.Equals(value);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetNumber(ref state, value);
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return value;
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		internal override void Rebind(CalcEngine owner)
		{
		}

		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail)
		{
			inner.EmitTokens(ref state, tail);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			inner.AppendText(ref state, tail, ref text);
		}

		/// <summary>An argument computed once whose value is 0.</summary>
		internal sealed class Zero : ScaledNode
		{
			internal Zero(Formula2 inner)
				: base(inner, 0.0)
			{
			}
		}
	}

	/// <summary>
	/// A text argument taken as a number (the other readable copy's NumberCoercion): the inner
	/// formula's value converted to a number; text and tokens are the inner formula's.
	/// </summary>
	internal sealed class WrappedNode : InnerNode
	{
		internal WrappedNode(Formula2 inner)
			: base(inner.GetCode(), inner)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			double number = inner.EvaluateNumber(ref state);
			target.SetNumber(ref state, number);
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return inner.EvaluateNumber(ref state);
		}

		protected override Formula2 Wrap(Formula2 mapped)
		{
			return new WrappedNode(mapped);
		}

		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail)
		{
			inner.EmitTokens(ref state, tail);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			inner.AppendText(ref state, tail, ref text);
		}
	}
}
