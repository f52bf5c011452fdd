internal partial class FormulaCore
{
	/// <summary>
	/// MATCH(value, array[, type]) (64): the one-based position of value in a one-row or
	/// one-column array or reference, by CalcContext.Match (type 0 exact, 1 the default, -1).
	/// The array is taken whole; in an array context the function is spread over an array of values.
	/// </summary>
	internal sealed class MatchFunction : VariableArgumentFunction
	{
		internal MatchFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 64)
		{
		}

		internal override bool SupportsOperator(int index)
		{
			return index == 1;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, false, result);
		}

		/// <summary>The array form: spread over an array of values (CalcFromStack for each place's value).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the value, the array and the type in the slots from index on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			int matchType = ChildCount() > 2 ? state.TruncateToInt(state.SegmentArray[index + 2].ToNumber(ref state)) : 1;
			int position = LookupFunctions.Find(ref state, state.SegmentArray[index], state.SegmentArray[index + 1], System.Math.Sign(matchType), 64);
			if (position < 0)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetValue((double)(position + 1));
		}
	}

	/// <summary>
	/// VLOOKUP (102) / HLOOKUP (101)(value, table, index[, approximate]): value is looked up in
	/// the table's first column (first row), and the item of that row (column) in the index-th
	/// column (row) is the result; index below 1 gives #VALUE!, past the table #REF!. The table is
	/// taken whole; in an array context the function is spread over an array of values (or indexes).
	/// </summary>
	internal sealed class LookupTableFunction : VariableArgumentFunction
	{
		internal LookupTableFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		internal override bool SupportsOperator(int index)
		{
			return index == 1;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, false, result);
		}

		/// <summary>The array form: spread over an array of values (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the value, the table, the index and the match kind in the slots from first on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int first, CalcValue result)
		{
			bool vertical = GetFunctionNumber() == 102;
			FormulaResult table = state.SegmentArray[first + 1];
			int index = state.TruncateToInt(state.SegmentArray[first + 2].ToNumber(ref state));
			bool approximate = ChildCount() <= 3 || state.SegmentArray[first + 3].ToBoolOr(ref state, GetChild(3) is BlankNode);
			int rows = 1;
			int columns = 1;
			table.GetSize(ref rows, ref columns);
			if (state.IsSuccess() && index < 1)
			{
				state.Error = SpreadsheetGear.ValueError.Value;
			}
			else if (state.IsSuccess() && index > (vertical ? columns : rows))
			{
				state.Error = SpreadsheetGear.ValueError.Ref;
			}
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			state.PushSlot();
			FormulaResult keys = state.ActiveSegment;
			keys.SetOperator(ref state, table, false);
			keys.Index(ref state, vertical ? 0 : 1, vertical ? 1 : 0, 1, 3);
			int position = LookupFunctions.Find(ref state, state.SegmentArray[first], keys, approximate ? 1 : 0, GetFunctionNumber());
			state.PopSlot();
			if (position < 0)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			table.GetItem(ref state, vertical ? position : index - 1, vertical ? index - 1 : position, result);
		}
	}

	/// <summary>
	/// LOOKUP(value, vector[, result]) (28): an approximate match in the vector (with two
	/// arguments, the first column of an array of at least as many rows as columns, else its first
	/// row), the result the item at that place of result (or of the array's last column or row).
	/// The vector and result are taken whole; in an array context the function is spread over an
	/// array of values.
	/// </summary>
	internal sealed class LookupFunction : VariableArgumentFunction
	{
		internal LookupFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 28)
		{
		}

		internal override bool SupportsOperator(int index)
		{
			return index > 0;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, false, result);
		}

		/// <summary>The array form: spread over an array of values (CalcFromStack for each place's value).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the value, the vector and the result in the slots from first on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int first, CalcValue result)
		{
			FormulaResult vector = state.SegmentArray[first + 1];
			state.PushSlot();
			FormulaResult values = state.ActiveSegment;
			int rows = 1;
			int columns = 1;
			vector.GetSize(ref rows, ref columns);
			bool vertical = rows >= columns;
			if (ChildCount() > 2)
			{
				values.SetOperator(ref state, state.SegmentArray[first + 2], false);
				values.GetSize(ref rows, ref columns);
				vertical = rows > 1;
			}
			else
			{
				values.SetOperator(ref state, vector, false);
				values.Index(ref state, vertical ? 0 : rows, vertical ? columns : 0, 1, 3);
				vector.Index(ref state, vertical ? 0 : 1, vertical ? 1 : 0, 1, 3);
			}
			int position = LookupFunctions.Find(ref state, state.SegmentArray[first], vector, 1, 28);
			if (position >= 0)
			{
				values.GetItem(ref state, vertical ? position : 0, vertical ? 0 : position, result);
			}
			else
			{
				result.SetErrorFrom(ref state);
			}
			state.PopSlot();
		}
	}

	/// <summary>ROW([reference]) (8): the one-based row of the reference (each row for an array formula), or of the calculated cell.</summary>
	internal sealed class RowFunction : VariableArgumentFunction
	{
		internal RowFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16 | (arguments.Length == 0 ? NodeFlags.쓼 : (NodeFlags)0) | (NodeFlags)16384, arguments, 8)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			if (ChildCount() == 0)
			{
				result.SetValue((double)(state.currentRow + 1));
				return;
			}
			dji[0].CalcArray(ref state, result);
			result.ToRowColumnNumbers(ref state, true, NeedsArrayCalc());
		}
	}

	/// <summary>TRANSPOSE(array) (83): the array with its rows made columns.</summary>
	internal sealed class TransposeFunction : VariableArgumentFunction
	{
		internal TransposeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument)
			: base(kind, (NodeFlags)16384, new Formula2[] { argument }, 83)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			state.PushSlot();
			FormulaResult source = state.ActiveSegment;
			dji[0].CalcArray(ref state, source);
			int rows = 1;
			int columns = 1;
			source.GetSize(ref rows, ref columns);
			ValueTable values = result.CreateArray(columns, rows);
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					source.GetItem(ref state, row, column, values.GetItem(values.GetIndex(column, row)));
				}
			}
			state.PopSlot();
		}
	}

	/// <summary>
	/// AREAS(reference) (75): the number of areas of the reference (Formula2.CalcArea: a union's,
	/// a name's); one area must evaluate to a reference (a cell, INDIRECT, OFFSET), else #VALUE!.
	/// </summary>
	internal sealed class AreasFunction : uw
	{
		internal AreasFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, (NodeFlags)16512, argument) { }

		internal override int GetFunctionNumber() { return 75; }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int area = int.MaxValue;
			djk.CalcArea(ref state, target, ref area, false);
			int count = int.MaxValue - area;
			if (count == 1)
			{
				area = 1;
				djk.CalcArea(ref state, target, ref area, false);
				if (target.IsError())
				{
					return;
				}
				if (!target.IsReference())
				{
					target.SetError(ref state, SpreadsheetGear.ValueError.Value);
					return;
				}
			}
			target.SetValue((double)count);
		}
	}

	/// <summary>COUNTBLANK(range) (347): the number of empty items of the range, empty texts included.</summary>
	internal sealed class CountBlankFunction : VariableArgumentFunction
	{
		internal CountBlankFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 347)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			state.PushSlot();
			FormulaResult range = state.ActiveSegment;
			dji[0].CalcArray(ref state, range);
			if (state.HasError)
			{
				state.PopSlot();
				result.SetErrorFrom(ref state);
				return;
			}
			int rows = 1;
			int columns = 1;
			range.GetSize(ref rows, ref columns);
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			int count = 0;
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					range.GetItem(ref state, row, column, item);
					// Reading a cell's error reports it (ArrayGuard's copy of a value): here it is a
					// cell that is not blank (the V3 walk, Worksheet.18.2.cs CountBlanks, reads no values).
					state.ResetStatus();
					if (item.IsEmpty() || (item.IsTextValue() && item.GetText().ToString().Length == 0))
					{
						count++;
					}
				}
			}
			state.PopSlots(2);
			result.SetValue((double)count);
		}
	}

	/// <summary>
	/// SUMPRODUCT(array, ...) (228): the sum of the products of the arrays' items place by place;
	/// arrays of different sizes give #VALUE!, an error item its error, an item that is no number 0.
	/// </summary>
	internal sealed class SumProductFunction : VariableArgumentFunction
	{
		internal SumProductFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 228)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			int first = state.SegmentIndex + 1;
			int rows = 0;
			int columns = 0;
			for (int i = 0; i < dji.Length; i++)
			{
				state.PushSlot();
				dji[i].CalcArray(ref state, state.ActiveSegment);
				int r = 1;
				int c = 1;
				state.ActiveSegment.GetSize(ref r, ref c);
				if (i > 0 && (r != rows || c != columns))
				{
					state.Error = SpreadsheetGear.ValueError.Value;
				}
				rows = r;
				columns = c;
			}
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			double sum = 0.0;
			for (int row = 0; row < rows && state.IsSuccess(); row++)
			{
				for (int column = 0; column < columns && state.IsSuccess(); column++)
				{
					double product = 1.0;
					for (int i = 0; i < dji.Length; i++)
					{
						state.SegmentArray[first + i].GetItem(ref state, row, column, item);
						if (item.IsError())
						{
							state.Error = item.GetErrorCode();
							break;
						}
						product *= item.IsNumberValue() ? item.GetNumber() : 0.0;
					}
					sum += product;
				}
			}
			state.PopSlots(dji.Length + 1);
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetValue(sum);
		}
	}

	/// <summary>
	/// MMULT(a, b) (165): the matrix product; a's columns must be b's rows, and every item a
	/// number, else #VALUE!.
	/// </summary>
	internal sealed class MMultFunction : VariableArgumentFunction
	{
		internal MMultFunction(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right)
			: base(kind, (NodeFlags)16384, new Formula2[] { left, right }, 165)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			double[,] a = ReadNumbers(ref state, dji[0]);
			double[,] b = ReadNumbers(ref state, dji[1]);
			if (state.IsSuccess() && a.GetLength(1) != b.GetLength(0))
			{
				state.Error = SpreadsheetGear.ValueError.Value;
			}
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			ValueTable values = result.CreateArray(a.GetLength(0), b.GetLength(1));
			for (int row = 0; row < a.GetLength(0); row++)
			{
				for (int column = 0; column < b.GetLength(1); column++)
				{
					double sum = 0.0;
					for (int k = 0; k < a.GetLength(1); k++)
					{
						sum += a[row, k] * b[k, column];
					}
					values.GetItem(values.GetIndex(row, column)).SetValue(sum);
				}
			}
		}

		/// <summary>The argument's items as numbers; an item that is no number gives #VALUE! (an error its error).</summary>
		internal static double[,] ReadNumbers(ref CalcEngine.CalcContext state, Formula2 argument)
		{
			state.PushSlot();
			FormulaResult source = state.ActiveSegment;
			argument.CalcArray(ref state, source);
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			int rows = 1;
			int columns = 1;
			source.GetSize(ref rows, ref columns);
			double[,] numbers = new double[rows, columns];
			for (int row = 0; row < rows && state.IsSuccess(); row++)
			{
				for (int column = 0; column < columns && state.IsSuccess(); column++)
				{
					source.GetItem(ref state, row, column, item);
					if (item.IsError())
					{
						state.Error = item.GetErrorCode();
					}
					else if (!item.IsNumberValue())
					{
						state.Error = SpreadsheetGear.ValueError.Value;
					}
					else
					{
						numbers[row, column] = item.GetNumber();
					}
				}
			}
			state.PopSlots(2);
			return numbers;
		}
	}

	/// <summary>
	/// OFFSET(reference, rows, columns, [height], [width]) (78): the reference moved down rows and
	/// right columns and sized height by width (the reference's own size when left out; a negative
	/// size reaches up or left). Not a reference: #VALUE!; a size of 0 or off the sheet: #REF!.
	/// </summary>
	internal sealed class OffsetFunction : VariableArgumentFunction
	{
		internal OffsetFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, FormulaScope scope)
			: base(kind, (NodeFlags)57367, arguments, 78)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			dji[0].Calc(ref state, result);
			if (state.IsSuccess() && !result.IsReference())
			{
				state.Error = SpreadsheetGear.ValueError.Value;
			}
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			int[] numbers = new int[] { 0, 0, result.GetRowCount(), result.GetColumnCount() };
			state.PushSlot();
			FormulaResult argument = state.ActiveSegment;
			for (int i = 1; i < ChildCount() && state.IsSuccess(); i++)
			{
				dji[i].Calc(ref state, argument);
				if (i < 3 || !argument.IsEmpty())
				{
					numbers[i - 1] = (int)argument.ToNumber(ref state);
				}
			}
			state.PopSlot();
			int top = result.drf + numbers[0];
			int left = result.drb + numbers[1];
			int height = numbers[2];
			int width = numbers[3];
			if (height < 0)
			{
				top += height + 1;
				height = -height;
			}
			if (width < 0)
			{
				left += width + 1;
				width = -width;
			}
			if (state.IsSuccess() && (height == 0 || width == 0 || top < 0 || left < 0 || top + height > 1048576 || left + width > 16384))
			{
				state.Error = SpreadsheetGear.ValueError.Ref;
			}
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			GridRect area = new GridRect(top, left, top + height - 1, left + width - 1);
			if (height == 1 && width == 1)
			{
				result.SetReference(result.GetCells(), top, left);
				return;
			}
			result.SetReference(result.GetCells(), ref area);
		}
	}

	internal static class LookupFunctions
	{
		/// <summary>
		/// The zero-based position of value in a one-row or one-column array, or -1 with the error
		/// in the state (#N/A for an array of more rows and more columns).
		/// </summary>
		internal static int Find(ref CalcEngine.CalcContext state, FormulaResult value, FormulaResult array, int matchType, int functionId)
		{
			if (!state.IsSuccess())
			{
				return -1;
			}
			int rows = 1;
			int columns = 1;
			array.GetSize(ref rows, ref columns);
			if (rows > 1 && columns > 1)
			{
				state.Error = SpreadsheetGear.ValueError.NA;
				return -1;
			}
			if (array.IsReference())
			{
				state.StartRow = array.drf;
				state.EndRow = array.drf + rows - 1;
				state.StartCol = array.drb;
				state.EndCol = array.drb + columns - 1;
			}
			return state.Match(value, array, rows > 1, matchType, functionId);
		}
	}
}
