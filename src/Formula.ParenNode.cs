using System;

internal partial class FormulaCore
{
	/// <summary>
	/// A node over one inner formula (parentheses ParenNode, the single-value wrapper 弱, a text argument
	/// taken as a number): the one child, a copy that wraps the inner formula's copy (Wrap), and
	/// the binding that goes on to the inner formula. It has no flag of its own, only those it
	/// takes from the inner formula, so =(A1+1) is not volatile and =(RAND()) is.
	/// </summary>
	internal abstract class InnerNode : Formula2
	{
		protected Formula2 inner;

		protected InnerNode(FormulaTokens.FormulaTokenCode code, Formula2 inner)
			: base(code, 0, inner.GetFlags(), 1)
		{
			this.inner = inner;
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
			InnerNode node = other as InnerNode;
			return node != null && node.GetType() == GetType() && node.inner == inner;
		}

		/// <summary>This kind of node over mapped, the copy of the inner formula.</summary>
		protected abstract Formula2 Wrap(Formula2 mapped);

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 mapped = inner.Clone(context);
			if (mapped == inner)
			{
				return this;
			}
			return context.Intern(Wrap(mapped));
		}

		internal override void Rebind(CalcEngine owner)
		{
			inner.Rebind(owner);
		}
	}

	/// <summary>
	/// Parentheses around one formula (the tParen token, a parenthesised operand of the parser, a
	/// pasted operand): the value, the array form, the reference and the collected values are the
	/// inner formula's.
	/// </summary>
	internal sealed class ParenNode : InnerNode
	{
		internal ParenNode(Formula2 inner)
			: base(FormulaTokens.FormulaTokenCode.Paren, inner)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			inner.Calc(ref state, target);
		}

		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			inner.CalcArray(ref state, result);
		}

		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			inner.CollectValues(ref state);
		}

		internal override void CalcArea(ref CalcEngine.CalcContext state, FormulaResult target, ref int area, bool asArray)
		{
			inner.CalcArea(ref state, target, ref area, asArray);
		}

		internal override bool TryGetRange(Worksheet sheet, ref GridRect range)
		{
			return inner.TryGetRange(sheet, ref range);
		}

		protected override Formula2 Wrap(Formula2 mapped)
		{
			return new ParenNode(mapped);
		}
	}

	/// <summary>
	/// A formula of array class (flag 종) where one value is taken: DependencyNode.WrapResult wraps
	/// a cell's formula in it, and CalcChain wraps or unwraps a formula when a rebind changes that
	/// flag. The inner value, when an array or a reference, becomes its single value (凇.쟐).
	/// </summary>
	internal sealed class SingleValueNode : InnerNode
	{
		internal SingleValueNode(Formula2 inner)
			: base(inner.GetCode(), inner)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			inner.Calc(ref state, target);
			target.ResolveToSingleValue(ref state);
		}

		protected override Formula2 Wrap(Formula2 mapped)
		{
			return new SingleValueNode(mapped);
		}

		/// <summary>The wrapper is not written: text and tokens are the inner formula's (it carries the inner code).</summary>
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
