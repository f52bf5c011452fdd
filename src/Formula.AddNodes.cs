internal partial class FormulaCore
{
	/// <summary>
	/// Addition (CalcEngine.BuildAddition): the sum of the operands djn and djo taken as numbers,
	/// item by item over an array operand; an error of either becomes the result.
	/// </summary>
	internal partial class AdditionNode : Formula2
	{
		protected Formula2 djn;

		protected Formula2 djo;

		internal AdditionNode(Formula2 left, Formula2 right)
			: base(FormulaTokens.FormulaTokenCode.Add, (NodeFlags)16512, left.GetFlags() | right.GetFlags(), 2)
		{
			djn = left;
			djo = right;
		}

		protected virtual double Add(double left, double right)
		{
			return left + right;
		}

		internal override Formula2 GetChild(int index)
		{
			return index == 0 ? djn : djo;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			if (index == 0)
			{
				djn = child;
			}
			else
			{
				djo = child;
			}
		}

		public override bool BaseEquals(Formula2 other)
		{
			AdditionNode node = other as AdditionNode;
			return node != null && node.GetType() == GetType() && node.djn == djn && node.djo == djo;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = EvaluateOperand(ref state, djn);
			spread |= EvaluateOperand(ref state, djo);
			CalcFromSlots(ref state, first, 2, spread, target);
		}

		/// <summary>An operand evaluated into a slot of its own (EvaluateIntoSlot): true when it is an array.</summary>
		protected virtual bool EvaluateOperand(ref CalcEngine.CalcContext state, Formula2 operand)
		{
			return EvaluateIntoSlot(ref state, operand);
		}

		/// <summary>The sum of the operands' values in the slots index and index + 1, taken as numbers.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double left = state.SegmentArray[index].ToNumber(ref state);
			double right = state.SegmentArray[index + 1].ToNumber(ref state);
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetNumber(ref state, Add(left, right));
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2 left = djn;
			Formula2 right = djo;
			if (!context.CloneBoth(ref left, ref right))
			{
				return this;
			}
			return context.Intern(Create(left, right));
		}

		protected virtual Formula2 Create(Formula2 left, Formula2 right)
		{
			return new AdditionNode(left, right);
		}

		internal override void Rebind(CalcEngine owner)
		{
			djn.Rebind(owner);
			djo.Rebind(owner);
		}
	}

	/// <summary>Addition whose right operand is a number constant, folded into constant when the formula was compiled.</summary>
	internal partial class AddConstantNode : AdditionNode
	{
		protected readonly double constant;

		internal AddConstantNode(Formula2 left, Formula2 right, double constant)
			: base(left, right)
		{
			this.constant = constant;
		}

		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((AddConstantNode)other).constant == constant;
		}

		/// <summary>The operand that is not the constant as 嘀's; the constant's slot holds the number.</summary>
		protected override bool EvaluateOperand(ref CalcEngine.CalcContext state, Formula2 operand)
		{
			if (operand == Operand())
			{
				return EvaluateIntoSlot(ref state, operand);
			}
			state.PushSlot();
			state.ActiveSegment.SetNumber(ref state, constant);
			return false;
		}

		/// <summary>The operand that is not the constant.</summary>
		protected virtual Formula2 Operand()
		{
			return djn;
		}

		protected override Formula2 Create(Formula2 left, Formula2 right)
		{
			return new AddConstantNode(left, right, constant);
		}
	}

	/// <summary>
	/// Addition whose left operand is a number constant (V1 壔.坪, renamed: a nested 坪 would hide
	/// the workbook class 坪 inside 壔).
	/// </summary>
	internal sealed class ConstantPlusNode : AddConstantNode
	{
		internal ConstantPlusNode(Formula2 left, Formula2 right, double constant)
			: base(left, right, constant)
		{
		}

		protected override Formula2 Operand()
		{
			return djo;
		}

		protected override Formula2 Create(Formula2 left, Formula2 right)
		{
			return new ConstantPlusNode(left, right, constant);
		}
	}
}
