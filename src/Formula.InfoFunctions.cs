using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// A function that tells what its argument's value is (IS*, TYPE, ERROR.TYPE, N, T): the
	/// argument is evaluated into a scratch slot and its error, being the value looked at, is not
	/// kept in the state; Inspect puts the answer in the target.
	/// </summary>
	internal abstract class InfoTypeFunction : uw
	{
		internal InfoTypeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument)
			: base(kind, (NodeFlags)16512, argument)
		{
		}

		protected abstract void Inspect(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target);

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			djk.Calc(ref state, value);
			// A reference (a cell or an area, as 娾/SheetCellReference evaluate) is looked at through its value.
			value.ResolveToSingleValue(ref state);
			state.ResetStatus();
			Inspect(ref state, value, target);
			state.PopSlot();
		}

		/// <summary>
		/// The Calc of a function a spreadsheet spreads (the IS functions, ERROR.TYPE): an array (or
		/// an area in an array context) is looked at item by item (柸), as UnaryMathFunction spreads
		/// (the argument through EvaluateIntoSlot; its error is the value looked at):
		/// {=ISNUMBER(A1:A3)}, SUMPRODUCT(--ISTEXT(A1:A3)).
		/// </summary>
		protected void CalcItems(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			if (EvaluateIntoSlot(ref state, djk) && !state.HasError)
			{
				UpdateJumpOperators(ref state, first, false);
				target.SetOperator(ref state, state.SegmentArray[first], false);
			}
			else
			{
				CalcFromValue(ref state, state.SegmentArray[first], target);
			}
			state.PopSlot();
		}

		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue result)
		{
			value.ResolveToSingleValue(ref state);
			state.ResetStatus();
			Inspect(ref state, value, result);
		}
	}

	/// <summary>ISNA (2), ISERROR (3), ISERR (126), ISTEXT (127), ISNUMBER (128), ISBLANK (129), ISNONTEXT (190), ISLOGICAL (198).</summary>
	internal sealed class IsTypeFunction : InfoTypeFunction
	{
		private readonly int functionId;

		internal IsTypeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument, int functionId)
			: base(kind, argument)
		{
			this.functionId = functionId;
		}

		internal override int GetFunctionNumber()
		{
			return functionId;
		}

		/// <summary>As InfoTypeFunction, but spread over an array (CalcItems).</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcItems(ref state, target);
		}

		protected override void Inspect(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target)
		{
			target.SetValue(Test(value));
		}

		private bool Test(FormulaResult value)
		{
			FormulaValueKind kind = value.GetKind();
			bool result;
			switch (functionId)
			{
			case 2:
				result = kind == FormulaValueKind.Error && value.GetErrorCode() == ValueError.NA;
				break;
			case 3:
				result = kind == FormulaValueKind.Error;
				break;
			case 126:
				result = kind == FormulaValueKind.Error && value.GetErrorCode() != ValueError.NA;
				break;
			case 127:
				result = kind == FormulaValueKind.Text;
				break;
			case 128:
				result = kind == FormulaValueKind.Number;
				break;
			case 129:
				result = kind == FormulaValueKind.Empty;
				break;
			case 190:
				result = kind != FormulaValueKind.Text;
				break;
			default:
				result = kind == FormulaValueKind.Logical;
				break;
			}
			return result;
		}
	}

	/// <summary>TYPE (86): 1 number (and blank), 2 text, 4 logical, 16 error, 64 array.</summary>
	internal sealed class TypeFunction : InfoTypeFunction
	{
		internal TypeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }

		internal override int GetFunctionNumber() { return 86; }

		protected override void Inspect(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target)
		{
			double type;
			switch (value.GetKind())
			{
			case FormulaValueKind.Empty:
			case FormulaValueKind.Number:
				type = 1.0;
				break;
			case FormulaValueKind.Text:
				type = 2.0;
				break;
			case FormulaValueKind.Logical:
				type = 4.0;
				break;
			case FormulaValueKind.Error:
				type = 16.0;
				break;
			default:
				type = 64.0;
				break;
			}
			target.SetNumber(ref state, type);
		}
	}

	/// <summary>ERROR.TYPE (261): 1 #NULL! ... 7 #N/A (the order of ValueError); #N/A for a value that is no error.</summary>
	internal sealed class ErrorTypeFunction : InfoTypeFunction
	{
		internal ErrorTypeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }

		internal override int GetFunctionNumber() { return 261; }

		/// <summary>As InfoTypeFunction, but spread over an array (CalcItems), as the IS functions.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcItems(ref state, target);
		}

		protected override void Inspect(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target)
		{
			if (!value.IsError())
			{
				target.SetError(ref state, ValueError.NA);
				return;
			}
			switch (value.GetErrorCode())
			{
			case ValueError.Null:
				target.SetNumber(ref state, 1.0);
				break;
			case ValueError.Div0:
				target.SetNumber(ref state, 2.0);
				break;
			case ValueError.Value:
				target.SetNumber(ref state, 3.0);
				break;
			case ValueError.Ref:
				target.SetNumber(ref state, 4.0);
				break;
			case ValueError.Name:
				target.SetNumber(ref state, 5.0);
				break;
			case ValueError.Num:
				target.SetNumber(ref state, 6.0);
				break;
			default:
				target.SetNumber(ref state, 7.0);
				break;
			}
		}
	}

	/// <summary>N (131): a number as it is, TRUE 1, an error stays; anything else 0.</summary>
	internal sealed class NFunction : InfoTypeFunction
	{
		internal NFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }

		internal override int GetFunctionNumber() { return 131; }

		protected override void Inspect(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target)
		{
			switch (value.GetKind())
			{
			case FormulaValueKind.Number:
				target.SetNumber(ref state, value.GetNumber());
				break;
			case FormulaValueKind.Logical:
				target.SetNumber(ref state, value.GetBool() ? 1.0 : 0.0);
				break;
			case FormulaValueKind.Error:
				target.SetError(ref state, value.GetErrorCode());
				break;
			default:
				target.SetNumber(ref state, 0.0);
				break;
			}
		}
	}

	/// <summary>T (130): text as it is, an error stays; anything else empty text.</summary>
	internal sealed class TFunction : InfoTypeFunction
	{
		internal TFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }

		internal override int GetFunctionNumber() { return 130; }

		protected override void Inspect(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target)
		{
			switch (value.GetKind())
			{
			case FormulaValueKind.Text:
				target.CopyFrom(value);
				break;
			case FormulaValueKind.Error:
				target.SetError(ref state, value.GetErrorCode());
				break;
			default:
				target.SetEmptyText();
				break;
			}
		}
	}

	/// <summary>
	/// ROWS (76) and COLUMNS (77): the size of an area reference, placed from the cell being
	/// calculated as the area's Calc places it; any other argument counts as one cell.
	/// </summary>
	internal abstract class AreaSizeFunction : uw
	{
		private readonly bool columns;

		internal AreaSizeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument, bool columns)
			: base(kind, (NodeFlags)16512, argument)
		{
			this.columns = columns;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			double size = 1.0;
			SheetAreaReference area = djk as SheetAreaReference;
			ExternalAreaReferenceNode external = djk as ExternalAreaReferenceNode;
			if (area != null)
			{
				size = columns ? Span(area.GetFirstColumn(), area.IsFirstColumnRelative(), area.GetLastColumn(), area.IsLastColumnRelative(), state.currentCol, 16383) : Span(area.GetFirstRow(), area.IsFirstRowRelative(), area.GetLastRow(), area.IsLastRowRelative(), state.currentRow, 1048575);
			}
			else if (external != null)
			{
				size = columns ? Span(external.GetFirstColumn(), external.IsFirstColumnRelative(), external.GetLastColumn(), external.IsLastColumnRelative(), state.currentCol, 16383) : Span(external.GetFirstRow(), external.IsFirstRowRelative(), external.GetLastRow(), external.IsLastRowRelative(), state.currentRow, 1048575);
			}
			else
			{
				// Any other argument (a name, OFFSET, INDEX, an array) gives the size of its value:
				// a reference or an array its rows or columns, a simple value one.
				state.PushSlot();
				FormulaResult value = state.ActiveSegment;
				djk.CalcArray(ref state, value);
				int rows = 1;
				int cols = 1;
				value.GetSize(ref rows, ref cols);
				state.PopSlot();
				if (state.HasError)
				{
					target.SetErrorFrom(ref state);
					return;
				}
				size = columns ? cols : rows;
			}
			target.SetNumber(ref state, size);
		}

		private static double Span(int first, bool firstRelative, int last, bool lastRelative, int current, int mask)
		{
			int a = firstRelative ? (first + current) & mask : first;
			int b = lastRelative ? (last + current) & mask : last;
			return System.Math.Abs(b - a) + 1;
		}
	}

	internal sealed class RowsFunction : AreaSizeFunction
	{
		internal RowsFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument, false) { }
		internal override int GetFunctionNumber() { return 76; }
	}

	internal sealed class ColumnsFunction : AreaSizeFunction
	{
		internal ColumnsFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument, true) { }
		internal override int GetFunctionNumber() { return 77; }
	}

	/// <summary>ISREF (105): TRUE when the argument is a reference to cells (an area or a cell of a sheet).</summary>
	internal sealed class IsRefFunction : uw
	{
		internal IsRefFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, (NodeFlags)16512, argument) { }

		internal override int GetFunctionNumber() { return 105; }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			// A reference of several areas (a union, a name of one) is one too (Formula2.CalcArea counts them).
			int areas = int.MaxValue;
			djk.CalcArea(ref state, target, ref areas, false);
			if (djk is SheetAreaReference || djk is ExternalAreaReferenceNode || djk is SheetCellReference || areas < int.MaxValue - 1)
			{
				target.SetValue(true);
				return;
			}
			// Any other argument (a name, OFFSET, INDEX, CHOOSE) is a reference when its value is one;
			// an error of its evaluation is what is looked at, not kept.
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			djk.Calc(ref state, value);
			bool reference = value.IsReference();
			state.PopSlot();
			state.ResetStatus();
			target.SetValue(reference);
		}
	}
}
