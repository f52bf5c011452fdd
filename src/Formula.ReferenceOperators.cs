using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// A reference operator (FormulaParser.ApplyBinary, the BIFF reader's tIsect, tUnion and tRange):
	/// both operands are evaluated to references on one sheet and their areas are combined. The code
	/// is the Mem token that closes the subexpression (its class: reference, value or array).
	/// </summary>
	internal abstract class ReferenceOperatorNode : BinaryNode
	{
		internal ReferenceOperatorNode(FormulaTokens.FormulaTokenCode code, Formula2 left, Formula2 right)
			: base(code, 0, left, right)
		{
		}

		/// <summary>Combines the two areas; false gives the operator's error (NoArea).</summary>
		protected abstract bool Combine(ref GridRect first, ref GridRect second, out GridRect result);

		/// <summary>The error when the areas do not combine: #NULL! (nothing in common).</summary>
		protected virtual ValueError NoArea()
		{
			return ValueError.Null;
		}

		protected abstract ReferenceOperatorNode Create(Formula2 left, Formula2 right);

		/// <summary>
		/// The operator's token (tIsect, tUnion or tRange), from which the token reader makes the
		/// node; the node's own code is the Mem token of its subexpression.
		/// </summary>
		protected abstract FormulaTokens.FormulaTokenCode OperatorToken();

		/// <summary>The operands with the operator's symbol between them, as a binary operator is written.</summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			left.AppendText(ref state, null, ref text);
			text.식(OperatorSymbol(ref state, (int)OperatorToken()));
			right.AppendText(ref state, null, ref text);
		}

		/// <summary>The operator's token after the operands' (the token reader takes the Mem token as optional).</summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(OperatorToken());
		}

		/// <summary>
		/// Evaluates an operand to an area of cells: an error operand, an operand that is no
		/// reference (#VALUE!) or one on other cells than the first operand's (#VALUE!) puts the
		/// error in target and gives false.
		/// </summary>
		private static bool TryGetArea(ref CalcEngine.CalcContext state, Formula2 operand, FormulaResult target, ref CellTable cells, out GridRect area)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			operand.Calc(ref state, value);
			area = default(GridRect);
			bool found = false;
			switch (value.GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
				if (cells == null || cells == value.GetCells())
				{
					cells = value.GetCells();
					area = new GridRect(value.drf, value.drb, value.drf + value.GetRowCount() - 1, value.drb + value.GetColumnCount() - 1);
					found = true;
				}
				else
				{
					target.SetError(ref state, ValueError.Value);
				}
				break;
			case FormulaValueKind.Error:
				target.SetError(ref state, value.GetErrorCode());
				break;
			default:
				target.SetError(ref state, ValueError.Value);
				break;
			}
			state.PopSlot();
			return found;
		}

		public override bool BaseEquals(Formula2 other)
		{
			ReferenceOperatorNode node = other as ReferenceOperatorNode;
			return node != null && node.GetType() == GetType() && node.GetCode() == GetCode() && node.left == left && node.right == right;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CellTable cells = null;
			if (TryGetArea(ref state, left, target, ref cells, out GridRect first) && TryGetArea(ref state, right, target, ref cells, out GridRect second))
			{
				if (Combine(ref first, ref second, out GridRect result))
				{
					target.SetReference(cells, ref result);
				}
				else
				{
					target.SetError(ref state, NoArea());
				}
			}
		}

		/// <summary>The combined area hands its cells' values to the collecting function, as an area reference does.</summary>
		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			if (value.GetKind() == FormulaValueKind.Error)
			{
				state.Error = value.GetErrorCode();
			}
			else
			{
				state.StartRow = value.drf;
				state.StartCol = value.drb;
				state.EndRow = value.drf + value.GetRowCount() - 1;
				state.EndCol = value.drb + value.GetColumnCount() - 1;
				value.GetCells().CollectValues(ref state);
			}
			state.PopSlot();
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

		internal override void Rebind(CalcEngine owner)
		{
			left.Rebind(owner);
			right.Rebind(owner);
		}
	}

	/// <summary>The intersection operator (a space): the cells both areas hold.</summary>
	internal sealed class OffsetNode : ReferenceOperatorNode
	{
		internal OffsetNode(FormulaTokens.FormulaTokenCode code, Formula2 left, Formula2 right)
			: base(code, left, right)
		{
		}

		protected override bool Combine(ref GridRect first, ref GridRect second, out GridRect result)
		{
			result = new GridRect(System.Math.Max(first.MinRow, second.MinRow), System.Math.Max(first.MinColumn, second.MinColumn), System.Math.Min(first.MaxRow, second.MaxRow), System.Math.Min(first.MaxColumn, second.MaxColumn));
			return result.MinRow <= result.MaxRow && result.MinColumn <= result.MaxColumn;
		}

		protected override ReferenceOperatorNode Create(Formula2 left, Formula2 right)
		{
			return new OffsetNode(GetCode(), left, right);
		}

		protected override FormulaTokens.FormulaTokenCode OperatorToken()
		{
			return FormulaTokens.FormulaTokenCode.Isect;
		}
	}

	/// <summary>The range operator (:): the smallest area that holds both.</summary>
	internal sealed class RangeNode : ReferenceOperatorNode
	{
		internal RangeNode(FormulaTokens.FormulaTokenCode code, Formula2 left, Formula2 right)
			: base(code, left, right)
		{
		}

		protected override bool Combine(ref GridRect first, ref GridRect second, out GridRect result)
		{
			result = new GridRect(System.Math.Min(first.MinRow, second.MinRow), System.Math.Min(first.MinColumn, second.MinColumn), System.Math.Max(first.MaxRow, second.MaxRow), System.Math.Max(first.MaxColumn, second.MaxColumn));
			return true;
		}

		protected override ReferenceOperatorNode Create(Formula2 left, Formula2 right)
		{
			return new RangeNode(GetCode(), left, right);
		}

		protected override FormulaTokens.FormulaTokenCode OperatorToken()
		{
			return FormulaTokens.FormulaTokenCode.Range;
		}
	}

	/// <summary>
	/// The union operator (,): a value holds one area, so as a value the union is its operands'
	/// area when both are the same and #VALUE! otherwise; a collecting function (SUM((A1,B2)))
	/// takes the values of both operands.
	/// </summary>
	internal sealed class UnionNode : ReferenceOperatorNode
	{
		internal UnionNode(FormulaTokens.FormulaTokenCode code, Formula2 left, Formula2 right)
			: base(code, left, right)
		{
		}

		protected override bool Combine(ref GridRect first, ref GridRect second, out GridRect result)
		{
			result = first;
			return first.MinRow == second.MinRow && first.MinColumn == second.MinColumn && first.MaxRow == second.MaxRow && first.MaxColumn == second.MaxColumn;
		}

		protected override ValueError NoArea()
		{
			return ValueError.Value;
		}

		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			left.CollectValues(ref state);
			right.CollectValues(ref state);
		}

		internal override void CalcArea(ref CalcEngine.CalcContext state, FormulaResult target, ref int area, bool asArray)
		{
			left.CalcArea(ref state, target, ref area, asArray);
			if (area > 0)
			{
				right.CalcArea(ref state, target, ref area, asArray);
			}
		}

		protected override ReferenceOperatorNode Create(Formula2 left, Formula2 right)
		{
			return new UnionNode(GetCode(), left, right);
		}

		protected override FormulaTokens.FormulaTokenCode OperatorToken()
		{
			return FormulaTokens.FormulaTokenCode.Union;
		}
	}
}
