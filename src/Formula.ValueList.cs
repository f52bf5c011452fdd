internal partial class FormulaCore
{
	/// <summary>
	/// The value buffer of a collecting evaluation (CalcContext.Values): a stack of numbers that
	/// cell walks push into (CellColumn.PushSingle/PushRange/PushCells, the formula cells'
	/// ArrayGuard pushes, 匬.AccumulateTo), with counts of the entries that are no numbers, and
	/// the options of the collecting function. EvaluateNested also keeps three ints on it.
	/// No build declares it: written from its callers under their V1 names (my reading of them;
	/// the V1 body is not known). Values of the current collection are items[start..count).
	/// </summary>
	internal struct ValueList
	{
		private double[] items;

		private int count;

		private int start;

		/// <summary>Text entries (and logicals) seen, which add no number.</summary>
		private int otherCount;

		/// <summary>Empty entries seen (an empty formula result: 줺()).</summary>
		private int blankCount;

		/// <summary>Numeric mode: text, FALSE and errors are entries of their own (AVERAGEA-like).</summary>
		internal bool numericMode;

		/// <summary>SUBTOTAL's option: cells whose formula calls SUBTOTAL are skipped (Formula2.CallsSubtotal).</summary>
		internal bool SkipSubtotalCells;

		/// <summary>AGGREGATE's option: cells with nested subtotals are skipped (Formula2.HasNestedSubtotal).</summary>
		internal bool SkipNestedAggregates;

		/// <summary>The numeric mode (see numericMode).</summary>
		internal bool IsNumericMode()
		{
			return numericMode;
		}

		/// <summary>The number of values on the buffer.</summary>
		internal int GetCount()
		{
			return count;
		}

		/// <summary>Starts a new collection at the top of the buffer.</summary>
		internal void BeginCollection()
		{
			start = count;
			otherCount = 0;
			blankCount = 0;
		}

		/// <summary>Sets the start of the current collection back (a saved 쀉()).</summary>
		internal void RestoreStart(int savedStart)
		{
			start = savedStart <= count ? savedStart : count;
		}

		/// <summary>Cuts the buffer back to a saved 쀉() (Worksheet.RestoreValues).</summary>
		internal void RestoreCount(int savedCount)
		{
			if (savedCount < count)
			{
				count = savedCount < 0 ? 0 : savedCount;
			}
			if (start > count)
			{
				start = count;
			}
		}

		/// <summary>Adds a number.</summary>
		internal void AddNumber(double value)
		{
			Reserve(1);
			items[count++] = value;
		}

		/// <summary>Adds a number (the numbers-only push of a formula cell, ArrayGuard.얱).</summary>
		internal void 삾(double value)
		{
			AddNumber(value);
		}

		/// <summary>Adds a run of numbers, values[first..first+length).</summary>
		internal void AddNumbers(double[] values, int first, int length)
		{
			if (length <= 0)
			{
				return;
			}
			Reserve(length);
			System.Array.Copy(values, first, items, count, length);
			count += length;
		}

		/// <summary>Adds a run of numbers (the readable name CellColumn.cs uses).</summary>
		internal void Add(double[] values, int first, int length)
		{
			AddNumbers(values, first, length);
		}

		/// <summary>
		/// Adds a run of logical/error cell codes: a logical is an entry that adds no number, an
		/// error is reported to the context (only the first is kept).
		/// </summary>
		internal void AddCodes(ref CalcEngine.CalcContext context, int[] codes, int first, int length)
		{
			for (int i = first; i < first + length; i++)
			{
				if (CellColumn.IsBooleanCode(codes[i]))
				{
					otherCount++;
				}
				else
				{
					context.ReportError(CellColumn.ToValueError(codes[i]));
				}
			}
		}

		/// <summary>Reports an error entry to the context.</summary>
		internal void AddError(ref CalcEngine.CalcContext context, SpreadsheetGear.ValueError error)
		{
			context.ReportError(error);
		}

		/// <summary>Counts entries that are text.</summary>
		internal void CountText(int length)
		{
			otherCount += length;
		}

		/// <summary>Counts a logical entry (a formula cell's logical value).</summary>
		internal void CountLogical()
		{
			otherCount++;
		}

		/// <summary>Counts an empty entry (a formula cell with no value).</summary>
		internal void CountBlank()
		{
			blankCount++;
		}

		/// <summary>Pushes an int (EvaluateNested's saved state).</summary>
		internal void PushInt(int value)
		{
			AddNumber((double)value);
		}

		/// <summary>Pops an int pushed by 쑇.</summary>
		internal int PopInt()
		{
			return count > 0 ? (int)items[--count] : 0;
		}

		/// <summary>The buffer; the current collection is GetItems()[GetStart()..쀉()).</summary>
		internal double[] GetItems()
		{
			return items;
		}

		internal int GetStart()
		{
			return start;
		}

		internal int GetOtherCount()
		{
			return otherCount;
		}

		internal int GetBlankCount()
		{
			return blankCount;
		}

		private void Reserve(int extra)
		{
			if (items == null)
			{
				items = new double[extra > 16 ? extra : 16];
			}
			else if (count + extra > items.Length)
			{
				int size = items.Length * 2;
				if (size < count + extra)
				{
					size = count + extra;
				}
				System.Array.Resize(ref items, size);
			}
		}
	}
}
