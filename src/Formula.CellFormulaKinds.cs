internal partial class FormulaCore
{
	internal abstract partial class Formula2
	{
		/// <summary>BIFF function number of SUBTOTAL.</summary>
		private const int SubtotalFunctionCode = 344;

		/// <summary>
		/// True when the cell's formula is an array formula or a data table (屝() gives a flag; the
		/// node is then the array-formula node 壔.忦, as GetDependencyKind casts it). V1 name
		/// (callers: Worksheet.6.2, _.CellRange, the array-formula text writer, which puts the
		/// braces around it).
		/// </summary>
		internal bool IsArrayOrDataTable()
		{
			return IsArrayOrDataTable(GetArrayFormulaFlags());
		}

		/// <summary>
		/// True when the formula calls SUBTOTAL anywhere: SUBTOTAL skips such cells (ValueList.SkipSubtotalCells)
		/// and a region extended down stops at them (Worksheet.ExtendDown). V1 name; my reading of
		/// its callers (no build holds the body).
		/// </summary>
		internal bool CallsSubtotal()
		{
			return CallsFunction(this, SubtotalFunctionCode);
		}

		/// <summary>
		/// True when the formula holds a nested subtotal that AGGREGATE skips (ValueList.SkipNestedAggregates): a
		/// SUBTOTAL call. AGGREGATE calls (code 255 with the function's name) are not detected yet.
		/// V1 name; my reading of its caller (CellColumn.Calculation.cs PushCells).
		/// </summary>
		internal bool HasNestedSubtotal()
		{
			return CallsFunction(this, SubtotalFunctionCode);
		}

		private static bool CallsFunction(Formula2 node, int code)
		{
			if (node == null)
			{
				return false;
			}
			if ((node is VariableArgumentFunction list && list.GetFunctionNumber() == code) || (node is FixedArgumentFunction fixedFunction && fixedFunction.GetFunctionNumber() == code))
			{
				return true;
			}
			for (int i = 0; i < node.ChildCount(); i++)
			{
				if (CallsFunction(node.GetChild(i), code))
				{
					return true;
				}
			}
			return false;
		}

		// Compares of the formula's value (the lookup side) with a cell's value: V1 names them
		// 䰚 / 䳏 / 儍 / 뽔(ref, EscapedNameBuffer) / 偘, but 䰚, 䳏 and 儍 are also types nested in
		// 壔, and a method of that name would hide them inside every node class, so they stand
		// here under readable names. The formula is evaluated into a scratch slot and the slot's
		// value (a reference resolved to its one value) is compared as 凇 does; the sign is the
		// formula's against the cell's (callers negate it).

		/// <summary>V1 䰚(ref ctx, ref double): compare with a number.</summary>
		internal int CompareValueWithNumber(ref CalcEngine.CalcContext state, ref double number)
		{
			FormulaResult value = EvaluateForCompare(ref state);
			int result = value.CompareWithNumber(ref state, ref number);
			state.PopSlot();
			return result;
		}

		/// <summary>V1 䳏(ref ctx): compare with an empty cell.</summary>
		internal int CompareValueWithBlank(ref CalcEngine.CalcContext state)
		{
			FormulaResult value = EvaluateForCompare(ref state);
			int result = value.CompareWithEmpty(ref state);
			state.PopSlot();
			return result;
		}

		/// <summary>V1 儍(ref ctx, ref EscapedNameBuffer): compare with a text.</summary>
		internal int CompareValueWithText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			FormulaResult value = EvaluateForCompare(ref state);
			int result = value.CompareWithText(ref state, ref text);
			state.PopSlot();
			return result;
		}

		/// <summary>V1 뽔(ref ctx, EscapedNameBuffer): compare with an empty text.</summary>
		internal int CompareValueWithEmptyText(ref CalcEngine.CalcContext state, EscapedNameBuffer text)
		{
			FormulaResult value = EvaluateForCompare(ref state);
			int result = value.CompareWithEmptyText(ref state, text);
			state.PopSlot();
			return result;
		}

		/// <summary>V1 偘(ref ctx, bool): compare with a logical.</summary>
		internal int CompareValueWithLogical(ref CalcEngine.CalcContext state, bool logical)
		{
			FormulaResult value = EvaluateForCompare(ref state);
			int result = value.CompareWithLogical(ref state, logical);
			state.PopSlot();
			return result;
		}

		/// <summary>Evaluates the node into a pushed slot (the caller pops it) as one value.</summary>
		private FormulaResult EvaluateForCompare(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			Calc(ref state, value);
			value.ResolveToSingleValue(ref state);
			return value;
		}
	}
}
