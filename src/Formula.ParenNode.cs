using System;

internal partial class 壔
{
	/// <summary>
	/// Parentheses around one formula (the tParen token, a parenthesised operand of the parser, a
	/// pasted operand): the value, the reference and the collected values are the inner formula's.
	/// </summary>
	internal sealed class 㵆 : Formula2
	{
		private Formula2 inner;

		internal 㵆(Formula2 inner)
			: base(儍.쀉.츭, NodeFlags.쀉, inner.GetFlags(), 1)
		{
			this.inner = inner;
		}

		internal override Formula2 妉(int index)
		{
			return inner;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			inner = child;
		}

		public override bool 壔(Formula2 other)
		{
			㵆 node = other as 㵆;
			return node != null && node.inner == inner;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 target)
		{
			inner.Calc(ref state, target);
		}

		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			inner.CollectValues(ref state);
		}

		internal override bool TryGetRange(Worksheet sheet, ref GridRect range)
		{
			return inner.TryGetRange(sheet, ref range);
		}

		internal override Formula2 Clone(䳏 context)
		{
			Formula2 mapped = inner.Clone(context);
			if (mapped == inner)
			{
				return this;
			}
			return context.쓹(new 㵆(mapped));
		}

		internal override void 浕(CalcEngine owner)
		{
			inner.浕(owner);
		}
	}

	/// <summary>
	/// A formula of array class (flag 종) where one value is taken: DependencyNode.WrapResult wraps
	/// a cell's formula in it, and CalcChain wraps or unwraps a formula when a rebind changes that
	/// flag. The inner value, when an array or a reference, becomes its single value (凇.쟐).
	/// </summary>
	internal sealed class 弱 : Formula2
	{
		private Formula2 inner;

		internal 弱(Formula2 inner)
			: base(inner.턁(), NodeFlags.쀉, inner.GetFlags(), 1)
		{
			this.inner = inner;
		}

		internal override Formula2 妉(int index)
		{
			return inner;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			inner = child;
		}

		public override bool 壔(Formula2 other)
		{
			弱 node = other as 弱;
			return node != null && node.inner == inner;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 target)
		{
			inner.Calc(ref state, target);
			target.쟐(ref state);
		}

		internal override Formula2 Clone(䳏 context)
		{
			Formula2 mapped = inner.Clone(context);
			if (mapped == inner)
			{
				return this;
			}
			return context.쓹(new 弱(mapped));
		}

		internal override void 浕(CalcEngine owner)
		{
			inner.浕(owner);
		}

		/// <summary>The wrapper is not written: text and tokens are the inner formula's (it carries the inner code).</summary>
		internal override void 蛇(ref CalcEngine.CalcContext state, 庢 tail)
		{
			inner.蛇(ref state, tail);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, 庢 tail, ref EscapedNameBuffer text)
		{
			inner.AppendText(ref state, tail, ref text);
		}
	}
}
