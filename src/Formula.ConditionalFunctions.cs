using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// SUMIF (345) and COUNTIF (346): the cells of range that meet the criterion, summed from the
	/// cells at the same places of sum_range (range itself when left out; a reference is sized as
	/// range) or counted. A criterion is a value (equal to it) or a text with an optional leading
	/// "=", "&lt;&gt;", "&lt;", "&lt;=", "&gt;" or "&gt;=": what follows compares as a number when it
	/// reads as one, as a logical for TRUE and FALSE, as an error for an error's text, else as text
	/// (ignoring case; '*' and '?' are wildcards for = and &lt;&gt;). An empty criterion with "=" or
	/// none matches empty cells. An error in a summed cell is the result. The ranges are taken
	/// whole; the function is spread over an array of criteria.
	/// </summary>
	internal sealed class ConditionalAggregateFunction : VariableArgumentFunction
	{
		internal ConditionalAggregateFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		internal override bool SupportsOperator(int index)
		{
			return index != 1;
		}

		/// <summary>
		/// The arguments in slots as for the array form: a criterion's error is kept there as the value
		/// the cells compare with, and an array of criteria is spread over (CalcFromStack for each place's criterion).
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the range, the criterion and the sum range in the slots from index on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			FormulaResult range = state.SegmentArray[index];
			FormulaResult criterion = state.SegmentArray[index + 1];
			criterion.ResolveToSingleValue(ref state);
			if (criterion.IsError())
			{
				// An error criterion is a value the cells compare with, not the result.
				state.ResetStatus();
			}
			FormulaResult sumRange = range;
			bool summing = GetFunctionNumber() == 345;
			int rows = 1;
			int columns = 1;
			range.GetSize(ref rows, ref columns);
			if (summing && ChildCount() > 2)
			{
				sumRange = state.SegmentArray[index + 2];
				if (sumRange.IsReference())
				{
					GridRect area = new GridRect(sumRange.drf, sumRange.drb, sumRange.drf + rows - 1, sumRange.drb + columns - 1);
					sumRange.SetReference(sumRange.GetCells(), ref area);
				}
			}
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			double total = 0.0;
			int count = 0;
			if (state.IsSuccess())
			{
				Criterion test = new Criterion(ref state, criterion);
				int sumRows = 1;
				int sumColumns = 1;
				sumRange.GetSize(ref sumRows, ref sumColumns);
				for (int column = 0; column < columns && state.IsSuccess(); column++)
				{
					// Rows past the last used cell of both columns are empty: they are counted at once.
					int used = System.Math.Min(rows, System.Math.Max(UsedRows(range, column, rows), summing ? UsedRows(sumRange, column, rows) : 0));
					if (used < rows)
					{
						item.SetEmpty();
						if (test.Matches(ref state, item))
						{
							count += rows - used;
						}
					}
					for (int row = 0; row < used && state.IsSuccess(); row++)
					{
						range.GetItem(ref state, row, column, item);
						if (item.IsError())
						{
							// An error read from the range is a value the criterion compares, not the result.
							state.ResetStatus();
						}
						if (!test.Matches(ref state, item))
						{
							continue;
						}
						count++;
						if (summing && row < sumRows && column < sumColumns)
						{
							sumRange.GetItem(ref state, row, column, item);
							if (item.IsError())
							{
								state.Error = item.GetErrorCode();
							}
							else if (item.IsNumberValue())
							{
								total += item.GetNumber();
							}
						}
					}
				}
			}
			state.PopSlot();
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			result.SetValue(summing ? total : (double)count);
		}

		/// <summary>How many rows of a column of the value can hold something: a reference ends at its sheet's last used row.</summary>
		internal static int UsedRows(FormulaResult value, int column, int rows)
		{
			if (!value.IsReference() || value.GetCells() == null)
			{
				return rows;
			}
			Worksheet sheet = value.GetCells().cke;
			int index = value.drb + column;
			int limit = index < sheet.ckf.Length ? sheet.ckf[index].GetRowLimit() : 0;
			return System.Math.Max(0, System.Math.Min(rows, limit - value.drf));
		}

		/// <summary>A criterion worked out once: the comparison and the value compared with.</summary>
		internal struct Criterion
		{
			/// <summary>0 =, 1 &lt;&gt;, 2 &lt;, 3 &lt;=, 4 &gt;, 5 &gt;=.</summary>
			private int operation;

			private FormulaValueKind kind;

			private double number;

			private bool logical;

			private ValueError error;

			private EscapedNameBuffer text;

			private WorkbookCulture.ArgFlags flags;

			/// <summary>An empty criterion text with no operator, or with "=": empty cells match too.</summary>
			private bool matchesEmpty;

			/// <summary>The criterion "=": only cells with nothing in them match, not empty texts.</summary>
			private bool strictEmpty;

			internal Criterion(ref CalcEngine.CalcContext state, FormulaResult criterion)
			{
				this = default(Criterion);
				kind = criterion.GetKind();
				switch (kind)
				{
				case FormulaValueKind.Number:
					number = criterion.GetNumber();
					return;
				case FormulaValueKind.Logical:
					logical = criterion.GetBool();
					return;
				case FormulaValueKind.Error:
					error = criterion.GetErrorCode();
					return;
				case FormulaValueKind.Text:
					break;
				default:
					kind = FormulaValueKind.Text;
					matchesEmpty = true;
					return;
				}
				EscapedNameBuffer source = criterion.dnp;
				int length = source.CharCount();
				int skip = 0;
				char first = length > 0 ? source.GetChar(0) : '\0';
				char second = length > 1 ? source.GetChar(1) : '\0';
				if (first == '<' && second == '>')
				{
					operation = 1;
					skip = 2;
				}
				else if ((first == '<' || first == '>') && second == '=')
				{
					operation = first == '<' ? 3 : 5;
					skip = 2;
				}
				else if (first == '<' || first == '>' || first == '=')
				{
					operation = first == '<' ? 2 : first == '>' ? 4 : 0;
					skip = 1;
				}
				text = default(EscapedNameBuffer);
				text.AppendText(source.GetCharArray(), 1 + skip, length - skip);
				if (text.CharCount() == 0)
				{
					matchesEmpty = operation == 0;
					strictEmpty = skip == 1;
					return;
				}
				double value = 0.0;
				TextCursor reader = new TextCursor(state.DefaultContext, text);
				reader.TrimEnd();
				if (reader.ParseNumber(ref value, false, false) != TextCursor.NumberFlags.Invalid)
				{
					kind = FormulaValueKind.Number;
					number = value;
					return;
				}
				if (state.DefaultContext.EqualsIgnoreCase(ref text, "TRUE") || state.DefaultContext.EqualsIgnoreCase(ref text, "FALSE"))
				{
					kind = FormulaValueKind.Logical;
					logical = state.DefaultContext.EqualsIgnoreCase(ref text, "TRUE");
					return;
				}
				if (reader.TryParseError(out error) && reader.IsAtEndAfterSpaces())
				{
					kind = FormulaValueKind.Error;
					return;
				}
				WorkbookCulture.PrepareCriterion(ref text, ref flags);
			}

			internal bool Matches(ref CalcEngine.CalcContext state, CalcValue item)
			{
				FormulaValueKind itemKind = item.GetKind();
				int comparison;
				if (itemKind == FormulaValueKind.Empty || (itemKind == FormulaValueKind.Text && item.dnp.CharCount() == 0))
				{
					if (kind == FormulaValueKind.Text && text.CharCount() == 0)
					{
						// "" and "=" take empty cells (only "" takes empty texts too); "<>" takes the others.
						return matchesEmpty && (!strictEmpty || itemKind == FormulaValueKind.Empty);
					}
					return operation == 1;
				}
				if (itemKind != kind)
				{
					return operation == 1;
				}
				switch (kind)
				{
				case FormulaValueKind.Number:
					comparison = item.GetNumber().CompareTo(number);
					break;
				case FormulaValueKind.Logical:
					comparison = item.GetBool() == logical ? 0 : (item.GetBool() ? 1 : -1);
					break;
				case FormulaValueKind.Error:
					comparison = item.GetErrorCode() == error ? 0 : 1;
					break;
				default:
					if (operation <= 1)
					{
						bool equal = WorkbookCulture.IsExactMatch(flags) ? state.DefaultContext.EqualsIgnoreCase(ref text, ref item.dnp) : state.DefaultContext.MatchesCriterion(ref text, ref item.dnp, flags);
						return equal == (operation == 0);
					}
					comparison = state.DefaultContext.CompareIgnoreCase(ref item.dnp, ref text);
					break;
				}
				switch (operation)
				{
				case 0:
					return comparison == 0;
				case 1:
					return comparison != 0;
				case 2:
					return comparison < 0;
				case 3:
					return comparison <= 0;
				case 4:
					return comparison > 0;
				default:
					return comparison >= 0;
				}
			}
		}
	}

	/// <summary>
	/// The database functions: DCOUNT (40), DSUM (41), DAVERAGE (42), DMIN (43), DMAX (44), DSTDEV (45),
	/// DVAR (47), DPRODUCT (189), DSTDEVP (195), DVARP (196), DCOUNTA (199), DGET (235). database and
	/// criteria have labels in their first row; field names a database column by label (ignoring
	/// case) or by number from 1 (no such column: #VALUE!). A row of criteria matches when each of
	/// its non-empty cells matches the database's cell under the same label, as a SUMIF criterion;
	/// the rows are alternatives. The function runs over the field's values in the matching rows:
	/// numbers only, but DCOUNTA counts the non-empty ones; DGET wants exactly one row (none:
	/// #VALUE!, more: #NUM!).
	/// </summary>
	internal sealed class DatabaseFunction : VariableArgumentFunction
	{
		internal DatabaseFunction(FormulaTokens.FormulaTokenCode kind, Formula2 database, Formula2 field, Formula2 criteria, int functionId)
			: base(kind, (NodeFlags)16512, new Formula2[] { database, field, criteria }, functionId)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			state.PushSlot();
			FormulaResult database = state.ActiveSegment;
			dji[0].CalcArray(ref state, database);
			state.PushSlot();
			FormulaResult criteria = state.ActiveSegment;
			dji[2].CalcArray(ref state, criteria);
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			state.PushSlot();
			FormulaResult other = state.ActiveSegment;
			int rows = 1;
			int columns = 1;
			database.GetSize(ref rows, ref columns);
			int criteriaRows = 1;
			int criteriaColumns = 1;
			criteria.GetSize(ref criteriaRows, ref criteriaColumns);
			int field = -1;
			if (state.IsSuccess())
			{
				dji[1].Calc(ref state, item);
				item.ResolveToSingleValue(ref state);
				field = FindColumn(ref state, database, columns, item, other);
			}
			if (state.IsSuccess() && field < 0)
			{
				state.Error = ValueError.Value;
			}
			// The criteria by row: the database column each one tests, or -1 for an empty cell.
			int[,] tested = new int[criteriaRows, criteriaColumns];
			ConditionalAggregateFunction.Criterion[,] tests = new ConditionalAggregateFunction.Criterion[criteriaRows, criteriaColumns];
			for (int column = 0; column < criteriaColumns && state.IsSuccess(); column++)
			{
				criteria.GetItem(ref state, 0, column, item);
				int target = FindColumn(ref state, database, columns, item, other);
				for (int row = 1; row < criteriaRows; row++)
				{
					criteria.GetItem(ref state, row, column, item);
					bool empty = item.IsEmpty() || (item.IsTextValue() && item.dnp.CharCount() == 0);
					tested[row, column] = empty ? -1 : target;
					if (!empty)
					{
						tests[row, column] = new ConditionalAggregateFunction.Criterion(ref state, item);
					}
				}
			}
			int id = GetFunctionNumber();
			int count = 0;
			double sum = 0.0;
			System.Collections.Generic.List<double> numbers = new System.Collections.Generic.List<double>();
			double product = 1.0;
			double minimum = double.MaxValue;
			double maximum = -double.MaxValue;
			int matches = 0;
			// Rows past the last used cell of the database are left out.
			int used = 0;
			for (int column = 0; column < columns; column++)
			{
				used = System.Math.Max(used, ConditionalAggregateFunction.UsedRows(database, column, rows));
			}
			for (int row = 1; row < used && state.IsSuccess(); row++)
			{
				if (!Matches(ref state, database, row, criteria, criteriaRows, criteriaColumns, tested, tests, item))
				{
					continue;
				}
				matches++;
				database.GetItem(ref state, row, field, item);
				if (id == 235)
				{
					item.CopyTo(ref state, result);
					continue;
				}
				if (id == 199 ? !item.IsEmpty() : item.IsNumberValue())
				{
					double value = item.IsNumberValue() ? item.GetNumber() : 0.0;
					count++;
					sum += value;
					numbers.Add(value);
					product *= value;
					minimum = System.Math.Min(minimum, value);
					maximum = System.Math.Max(maximum, value);
				}
			}
			state.PopSlots(4);
			if (state.IsSuccess() && id == 235 && matches != 1)
			{
				state.Error = matches == 0 ? ValueError.Value : ValueError.Num;
			}
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			if (id == 235)
			{
				return;
			}
			double mean = count == 0 ? 0.0 : sum / count;
			double deviations = 0.0;
			foreach (double value in numbers)
			{
				deviations += (value - mean) * (value - mean);
			}
			int divisor = id == 45 || id == 47 ? count - 1 : count;
			switch (id)
			{
			case 40:
			case 199:
				result.SetValue((double)count);
				return;
			case 41:
				result.SetValue(sum);
				return;
			case 43:
				result.SetValue(count == 0 ? 0.0 : minimum);
				return;
			case 44:
				result.SetValue(count == 0 ? 0.0 : maximum);
				return;
			case 189:
				result.SetValue(count == 0 ? 0.0 : product);
				return;
			}
			if (id == 42 ? count == 0 : divisor <= 0)
			{
				result.SetError(ref state, ValueError.Div0);
				return;
			}
			if (id == 42)
			{
				result.SetValue(mean);
				return;
			}
			double variance = deviations / divisor;
			result.SetValue(id == 45 || id == 195 ? System.Math.Sqrt(variance) : variance);
		}

		/// <summary>The database column a field or criteria label names (a label, or a number from 1 for a field), or -1.</summary>
		private static int FindColumn(ref CalcEngine.CalcContext state, FormulaResult database, int columns, FormulaResult label, FormulaResult header)
		{
			if (label.IsNumberValue())
			{
				int index = (int)label.GetNumber() - 1;
				return index >= 0 && index < columns ? index : -1;
			}
			if (!label.IsTextValue())
			{
				return -1;
			}
			for (int column = 0; column < columns; column++)
			{
				database.GetItem(ref state, 0, column, header);
				if (header.IsTextValue() && state.DefaultContext.EqualsIgnoreCase(ref header.dnp, ref label.dnp))
				{
					return column;
				}
			}
			return -1;
		}

		/// <summary>Whether a database row meets one of the criteria rows.</summary>
		private static bool Matches(ref CalcEngine.CalcContext state, FormulaResult database, int row, FormulaResult criteria, int criteriaRows, int criteriaColumns, int[,] tested, ConditionalAggregateFunction.Criterion[,] tests, FormulaResult item)
		{
			for (int criteriaRow = 1; criteriaRow < criteriaRows; criteriaRow++)
			{
				bool all = true;
				for (int column = 0; column < criteriaColumns && all; column++)
				{
					int target = tested[criteriaRow, column];
					if (target == -1)
					{
						continue;
					}
					database.GetItem(ref state, row, target, item);
					all = tests[criteriaRow, column].Matches(ref state, item);
				}
				if (all)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// SUBTOTAL (344): function_num 1-11 (AVERAGE, COUNT, COUNTA, MAX, MIN, PRODUCT, STDEV, STDEVP,
	/// SUM, VAR, VARP) over the values of the references, skipping cells whose formula calls SUBTOTAL
	/// (Formula2.CallsSubtotal) and, for 101-111, hidden rows; another number: #VALUE!. An error among the
	/// values is the result. The references are taken whole (a union or a name of several areas
	/// area by area); in an array context the function is spread over an array of function_num.
	/// </summary>
	internal sealed class SubtotalFunction : VariableArgumentFunction
	{
		internal SubtotalFunction(꼖 workbookSet, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 344)
		{
		}

		internal override bool SupportsOperator(int index)
		{
			return index > 0;
		}

		/// <summary>A reference of several areas (a union, a name) stands in its slot by its first area (Formula2.CalcArea).</summary>
		internal override void CalcWhole(ref CalcEngine.CalcContext state, int index, FormulaResult target)
		{
			int area = 1;
			GetChild(index).CalcArea(ref state, target, ref area, true);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, false, result);
		}

		/// <summary>The array form: spread over an array of function_num (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: function_num and the references in the slots from index on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			int function = (int)state.SegmentArray[index].ToNumber(ref state);
			bool skipHidden = function > 100;
			if (skipHidden)
			{
				function -= 100;
			}
			if (state.IsSuccess() && (function < 1 || function > 11))
			{
				state.Error = ValueError.Value;
			}
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			System.Collections.Generic.List<double> numbers = new System.Collections.Generic.List<double>();
			int nonEmpty = 0;
			int area = 1;
			for (int i = 1; i < ChildCount() && state.IsSuccess(); i++)
			{
				FormulaResult values = state.SegmentArray[index + i];
				int rows = 1;
				int columns = 1;
				values.GetSize(ref rows, ref columns);
				Worksheet sheet = values.IsReference() && values.GetCells() != null ? values.GetCells().cke : null;
				if (sheet != null && skipHidden)
				{
					// Hiding or showing a row of the sheet calculates its formulas again (RefreshFiltersIfNeeded).
					sheet.MarkFilterDirty();
				}
				// Rows past the last used cell add nothing.
				int used = 0;
				for (int column = 0; column < columns; column++)
				{
					used = System.Math.Max(used, ConditionalAggregateFunction.UsedRows(values, column, rows));
				}
				for (int row = 0; row < used && state.IsSuccess(); row++)
				{
					if (sheet != null && skipHidden && sheet.IsRowHidden(values.drf + row))
					{
						continue;
					}
					for (int column = 0; column < columns && state.IsSuccess(); column++)
					{
						if (sheet != null && values.drb + column < sheet.ckf.Length)
						{
							Formula2 formula = sheet.ckf[values.drb + column].GetFormula(values.drf + row);
							if (formula != null && formula.CallsSubtotal())
							{
								continue;
							}
						}
						values.GetItem(ref state, row, column, item);
						if (item.IsError())
						{
							state.Error = item.GetErrorCode();
						}
						else if (item.IsNumberValue())
						{
							numbers.Add(item.GetNumber());
						}
						if (!item.IsEmpty())
						{
							nonEmpty++;
						}
					}
				}
				// The argument's next area, where it has one, takes its slot and is walked in turn.
				int next = ++area;
				GetChild(i).CalcArea(ref state, values, ref next, true);
				if (next == 0)
				{
					i--;
				}
				else
				{
					area = 1;
				}
			}
			state.PopSlot();
			if (!state.IsSuccess())
			{
				result.SetErrorFrom(ref state);
				return;
			}
			int count = numbers.Count;
			double sum = 0.0;
			double product = count == 0 ? 0.0 : 1.0;
			double minimum = count == 0 ? 0.0 : double.MaxValue;
			double maximum = count == 0 ? 0.0 : -double.MaxValue;
			foreach (double number in numbers)
			{
				sum += number;
				product *= number;
				minimum = System.Math.Min(minimum, number);
				maximum = System.Math.Max(maximum, number);
			}
			double mean = count == 0 ? 0.0 : sum / count;
			double deviations = 0.0;
			foreach (double number in numbers)
			{
				deviations += (number - mean) * (number - mean);
			}
			switch (function)
			{
			case 1:
				if (count == 0)
				{
					result.SetError(ref state, ValueError.Div0);
					return;
				}
				result.SetValue(mean);
				return;
			case 2:
				result.SetValue((double)count);
				return;
			case 3:
				result.SetValue((double)nonEmpty);
				return;
			case 4:
				result.SetValue(maximum);
				return;
			case 5:
				result.SetValue(minimum);
				return;
			case 6:
				result.SetValue(product);
				return;
			case 9:
				result.SetValue(sum);
				return;
			}
			int divisor = function == 7 || function == 10 ? count - 1 : count;
			if (divisor <= 0)
			{
				result.SetError(ref state, ValueError.Div0);
				return;
			}
			double variance = deviations / divisor;
			result.SetValue(function == 7 || function == 8 ? System.Math.Sqrt(variance) : variance);
		}
	}
}
