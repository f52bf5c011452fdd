internal partial class FormulaCore
{
	/// <summary>
	/// An operand evaluated into a new slot (CalcArray where it asks for it), as the arithmetic
	/// nodes do: true when its value is an array the operator is spread over (VariableArgumentFunction.IsArrayResult).
	/// </summary>
	internal static bool EvaluateIntoSlot(ref CalcEngine.CalcContext state, Formula2 operand)
	{
		state.PushSlot();
		FormulaResult value = state.ActiveSegment;
		if (operand.NeedsArrayCalc())
		{
			operand.CalcArray(ref state, value);
		}
		else
		{
			operand.Calc(ref state, value);
		}
		return VariableArgumentFunction.IsArrayResult(ref state, operand, value);
	}

	/// <summary>
	/// An operator of one operand (unary plus and minus, percent): Formula2 looks through it to its
	/// operand (IsVolatile, IsSimpleChain); Apply gives the result from the operand as a number.
	/// </summary>
	internal abstract class UnaryNode : Formula2
	{
		protected Formula2 operand;

		internal UnaryNode(FormulaTokens.FormulaTokenCode code, Formula2 operand)
			: base(code, (NodeFlags)16512, operand.GetFlags(), 1)
		{
			this.operand = operand;
		}

		protected abstract double Apply(double value);

		protected abstract UnaryNode Create(Formula2 operand);

		internal Formula2 GetOperand(int index)
		{
			return operand;
		}

		internal override Formula2 GetChild(int index)
		{
			return operand;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			operand = child;
		}

		public override bool BaseEquals(Formula2 other)
		{
			UnaryNode node = other as UnaryNode;
			return node != null && node.GetType() == GetType() && node.operand == operand;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = EvaluateIntoSlot(ref state, operand);
			CalcFromSlots(ref state, first, 1, spread, target);
		}

		/// <summary>The operator applied to the operand's value in the slot index, taken as a number.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double value = state.SegmentArray[index].ToNumber(ref state);
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetNumber(ref state, Apply(value));
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 mapped = operand.Clone(context);
			if (mapped == operand)
			{
				return this;
			}
			return context.Intern(Create(mapped));
		}

		internal override void Rebind(CalcEngine owner)
		{
			operand.Rebind(owner);
		}
	}

	/// <summary>Unary minus.</summary>
	internal sealed class NegationNode : UnaryNode
	{
		internal NegationNode(Formula2 operand) : base(FormulaTokens.FormulaTokenCode.Uminus, operand) { }
		protected override double Apply(double value) { return -value; }
		protected override UnaryNode Create(Formula2 operand) { return new NegationNode(operand); }
	}

	/// <summary>-(-x), collapsed by the parser into one node over x: x taken as a number; its text and tokens are both minus signs.</summary>
	internal sealed class DoubleNegationNode : UnaryNode
	{
		internal DoubleNegationNode(Formula2 operand) : base(FormulaTokens.FormulaTokenCode.Uminus, operand) { }
		protected override double Apply(double value) { return value; }
		protected override UnaryNode Create(Formula2 operand) { return new DoubleNegationNode(operand); }
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text) { text.삾('-'); base.AppendText(ref state, tail, ref text); }
		internal override void EmitToken(ref CalcEngine.CalcContext state) { base.EmitToken(ref state); base.EmitToken(ref state); }
	}

	/// <summary>Unary plus: x's value unchanged (text and logicals stay as they are).</summary>
	internal sealed class UnaryPlusNode : UnaryNode
	{
		internal UnaryPlusNode(Formula2 operand) : base(FormulaTokens.FormulaTokenCode.Uplus, operand) { }
		protected override double Apply(double value) { return value; }
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result) { state.SegmentArray[index].CopyTo(ref state, result); }
		protected override UnaryNode Create(Formula2 operand) { return new UnaryPlusNode(operand); }
	}

	/// <summary>Percent: x / 100.</summary>
	internal sealed class PercentNode : UnaryNode
	{
		internal PercentNode(Formula2 operand) : base(FormulaTokens.FormulaTokenCode.Percent, operand) { }
		protected override double Apply(double value) { return value / 100.0; }
		protected override UnaryNode Create(Formula2 operand) { return new PercentNode(operand); }
	}

	/// <summary>The &amp; operator: both operands as text, joined.</summary>
	internal sealed class ConcatNode : BinaryNode
	{
		internal ConcatNode(Formula2 left, Formula2 right)
			: base(FormulaTokens.FormulaTokenCode.Concat, 0, left, right)
		{
		}

		public override bool BaseEquals(Formula2 other)
		{
			ConcatNode node = other as ConcatNode;
			return node != null && node.left == left && node.right == right;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = EvaluateIntoSlot(ref state, left);
			spread |= EvaluateIntoSlot(ref state, right);
			CalcFromSlots(ref state, first, 2, spread, target);
		}

		/// <summary>The operands' values in the slots index and index + 1, as text, joined.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			EscapedNameBuffer left = default(EscapedNameBuffer);
			EscapedNameBuffer right = default(EscapedNameBuffer);
			state.SegmentArray[index].ToText(ref state, ref left);
			state.SegmentArray[index + 1].ToText(ref state, ref right);
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetValue(left.ToString() + right.ToString());
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 mappedLeft = left;
			Formula2 mappedRight = right;
			if (!context.CloneBoth(ref mappedLeft, ref mappedRight))
			{
				return this;
			}
			return context.Intern(new ConcatNode(mappedLeft, mappedRight));
		}

		internal override void Rebind(CalcEngine owner)
		{
			left.Rebind(owner);
			right.Rebind(owner);
		}
	}

	/// <summary>A text constant (CalcEngine.CreateText): the text is the result.</summary>
	internal partial class TextConstant : Formula2
	{
		private readonly string text;

		internal TextConstant(EscapedNameBuffer text)
			: base(FormulaTokens.FormulaTokenCode.Str, 0, 0)
		{
			this.text = text.ToString();
		}

		internal TextConstant(ref TextCursor cursor)
			: base(FormulaTokens.FormulaTokenCode.Str, 0, 0)
		{
			EscapedNameBuffer buffer = default(EscapedNameBuffer);
			cursor.CopyTo(ref buffer);
			text = buffer.ToString();
		}

		/// <summary>The constant's text.</summary>
		internal EscapedNameBuffer GetTextBuffer()
		{
			return new EscapedNameBuffer(text);
		}

		public override bool BaseEquals(Formula2 other)
		{
			TextConstant constant = other as TextConstant;
			return constant != null && constant.GetType() == GetType() && constant.text == text;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetValue(text);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		internal override void Rebind(CalcEngine owner)
		{
		}

		/// <summary>
		/// The text constant of a workbook in the 1904 date system: a text read as a date gives
		/// another number there, so it is not the same node as the equal text of a 1900 workbook.
		/// </summary>
		internal sealed class Date1904Variant : TextConstant
		{
			internal Date1904Variant(EscapedNameBuffer text)
				: base(text)
			{
			}

			internal Date1904Variant(ref TextCursor cursor)
				: base(ref cursor)
			{
			}
		}
	}
}
