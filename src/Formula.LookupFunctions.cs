internal partial class 壔
{
	/// <summary>
	/// MATCH(value, array[, type]) (64): the one-based position of value in a one-row or
	/// one-column array or reference, by CalcContext.Match (type 0 exact, 1 the default, -1).
	/// </summary>
	internal sealed class MatchFunction : 櫅
	{
		internal MatchFunction(儍.쀉 kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 64)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
		{
			dji[0].Calc(ref state, result);
			state.PushSlot();
			凇 array = state.ActiveSegment;
			dji[1].CalcArray(ref state, array);
			int matchType = ChildCount() > 2 ? state.TruncateToInt(dji[2].EvaluateNumber(ref state)) : 1;
			int position = LookupFunctions.Find(ref state, result, array, System.Math.Sign(matchType), 64);
			state.PopSlot();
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
	/// column (row) is the result; index below 1 gives #VALUE!, past the table #REF!.
	/// </summary>
	internal sealed class LookupTableFunction : 櫅
	{
		internal LookupTableFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
		{
			bool vertical = 蓩() == 102;
			dji[0].Calc(ref state, result);
			state.PushSlot();
			凇 table = state.ActiveSegment;
			dji[1].CalcArray(ref state, table);
			int index = state.TruncateToInt(dji[2].EvaluateNumber(ref state));
			bool approximate = ChildCount() <= 3 || dji[3].铈(ref state, true);
			int rows = 1;
			int columns = 1;
			table.뽔(ref rows, ref columns);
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
				state.PopSlot();
				result.SetErrorFrom(ref state);
				return;
			}
			state.PushSlot();
			凇 first = state.ActiveSegment;
			first.SetOperator(ref state, table, false);
			first.Index(ref state, vertical ? 0 : 1, vertical ? 1 : 0, 1, 3);
			int position = LookupFunctions.Find(ref state, result, first, approximate ? 1 : 0, 蓩());
			if (position < 0)
			{
				state.PopSlots(2);
				result.SetErrorFrom(ref state);
				return;
			}
			table.쀉(ref state, vertical ? position : index - 1, vertical ? index - 1 : position, result);
			state.PopSlots(2);
		}
	}

	/// <summary>
	/// LOOKUP(value, vector[, result]) (28): an approximate match in the vector (with two
	/// arguments, the first column of an array of at least as many rows as columns, else its first
	/// row), the result the item at that place of result (or of the array's last column or row).
	/// </summary>
	internal sealed class LookupFunction : 櫅
	{
		internal LookupFunction(儍.쀉 kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 28)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
		{
			dji[0].Calc(ref state, result);
			state.PushSlot();
			凇 vector = state.ActiveSegment;
			dji[1].CalcArray(ref state, vector);
			state.PushSlot();
			凇 values = state.ActiveSegment;
			int rows = 1;
			int columns = 1;
			vector.뽔(ref rows, ref columns);
			bool vertical = rows >= columns;
			if (ChildCount() > 2)
			{
				dji[2].CalcArray(ref state, values);
				values.뽔(ref rows, ref columns);
				vertical = rows > 1;
			}
			else
			{
				values.SetOperator(ref state, vector, false);
				values.Index(ref state, vertical ? 0 : rows, vertical ? columns : 0, 1, 3);
				vector.Index(ref state, vertical ? 0 : 1, vertical ? 1 : 0, 1, 3);
			}
			int position = LookupFunctions.Find(ref state, result, vector, 1, 28);
			if (position >= 0)
			{
				values.쀉(ref state, vertical ? position : 0, vertical ? 0 : position, result);
			}
			else
			{
				result.SetErrorFrom(ref state);
			}
			state.PopSlots(2);
		}
	}

	/// <summary>ROW([reference]) (8): the one-based row of the reference (each row for an array formula), or of the calculated cell.</summary>
	internal sealed class RowFunction : 櫅
	{
		internal RowFunction(儍.쀉 kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16 | (arguments.Length == 0 ? NodeFlags.쓼 : (NodeFlags)0) | (NodeFlags)16384, arguments, 8)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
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
	internal sealed class TransposeFunction : 櫅
	{
		internal TransposeFunction(儍.쀉 kind, Formula2 argument)
			: base(kind, (NodeFlags)16384, new Formula2[] { argument }, 83)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
		{
			state.PushSlot();
			凇 source = state.ActiveSegment;
			dji[0].CalcArray(ref state, source);
			int rows = 1;
			int columns = 1;
			source.뽔(ref rows, ref columns);
			剼 values = result.삾(columns, rows);
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					source.쀉(ref state, row, column, values.뽔(values.삾(column, row)));
				}
			}
			state.PopSlot();
		}
	}

	internal static class LookupFunctions
	{
		/// <summary>
		/// The zero-based position of value in a one-row or one-column array, or -1 with the error
		/// in the state (#N/A for an array of more rows and more columns).
		/// </summary>
		internal static int Find(ref CalcEngine.CalcContext state, 凇 value, 凇 array, int matchType, int functionId)
		{
			if (!state.IsSuccess())
			{
				return -1;
			}
			int rows = 1;
			int columns = 1;
			array.뽔(ref rows, ref columns);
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
