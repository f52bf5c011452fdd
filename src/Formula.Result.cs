internal partial class FormulaCore
{
	/// <summary>
	/// The value a formula node is evaluated into (Formula2.Calc): a 匬 whose kinds past error
	/// it handles itself: a one-cell reference (匱.식: row dre, column dra), an area reference
	/// (匱.쑇: first row drf, first column drb, 쑇() rows, 톶() columns), both on the cells 퉫(),
	/// as V1's Worksheet.DataValidation.cs reads them; and an array of values (匱.윛, 뺑()).
	/// </summary>
	internal partial class FormulaResult : CalcValue
	{
		/// <summary>Column of a one-cell reference.</summary>
		internal int dra;

		/// <summary>First column of an area reference.</summary>
		internal int drb;

		/// <summary>Row of a one-cell reference.</summary>
		internal int dre;

		/// <summary>First row of an area reference.</summary>
		internal int drf;

		private int rowCount;

		private int columnCount;

		private CellTable source;

		private ValueTable array;

		internal FormulaResult() : base(false)
		{
		}

		/// <summary>The cells a reference stands on.</summary>
		internal CellTable GetCells()
		{
			return source;
		}

		/// <summary>Rows of an area reference.</summary>
		internal int GetRowCount()
		{
			return rowCount;
		}

		/// <summary>Columns of an area reference.</summary>
		internal int GetColumnCount()
		{
			return columnCount;
		}

		internal FormulaValueKind GetResultKind()
		{
			return GetKind();
		}

		/// <summary>Makes the value a reference to one cell.</summary>
		internal void SetReference(CellTable cells, int row, int column)
		{
			source = cells;
			dre = drf = row;
			dra = drb = column;
			rowCount = columnCount = 1;
			SetKind(FormulaValueKind.CellReference);
		}

		/// <summary>Makes the value a reference to an area.</summary>
		internal void SetReference(CellTable cells, ref GridRect range)
		{
			source = cells;
			dre = drf = range.MinRow;
			dra = drb = range.MinColumn;
			rowCount = range.MaxRow - range.MinRow + 1;
			columnCount = range.MaxColumn - range.MinColumn + 1;
			SetKind(FormulaValueKind.AreaReference);
		}

		/// <summary>Makes the value an array of rows by columns (its items empty) and gives it.</summary>
		internal ValueTable CreateArray(int rows, int columns)
		{
			SetArraySize(rows, columns);
			return array;
		}

		/// <summary>Makes the value an array of rows by columns, its items empty.</summary>
		internal void SetArraySize(int rows, int columns)
		{
			array = new ValueTable(rows, columns);
			rowCount = rows;
			columnCount = columns;
			SetKind(FormulaValueKind.Array);
		}

		/// <summary>Makes the value the array values (results of a function spread over an array, VariableArgumentFunction.UpdateJumpOperators).</summary>
		internal void SetTable(ValueTable values)
		{
			array = values;
			rowCount = values.Rows;
			columnCount = values.Columns;
			SetKind(FormulaValueKind.Array);
		}

		/// <summary>The array the value holds.</summary>
		internal ValueTable GetArray()
		{
			return array;
		}

		/// <summary>The number of areas a reference holds (one).</summary>
		internal int GetAreaCount(int index)
		{
			return 1;
		}

		/// <summary>The cells of a reference.</summary>
		internal void GetCells(ref CalcEngine.CalcContext state, out CellTable cells)
		{
			cells = source;
		}

		/// <summary>Rows and columns of an array or a reference; a simple value leaves them as they are (1 by 1).</summary>
		internal void GetSize(ref int rows, ref int columns)
		{
			switch (GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
			case FormulaValueKind.Array:
				rows = rowCount;
				columns = columnCount;
				break;
			}
		}

		/// <summary>The value at (row, column) of an array (past its size #N/A) or a reference into item; a simple value is its own only item.</summary>
		internal void GetItem(ref CalcEngine.CalcContext state, int row, int column, CalcValue item)
		{
			switch (GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
				ReadCell(ref state, drf + row, drb + column, item);
				break;
			case FormulaValueKind.Array:
				if (row >= rowCount || column >= columnCount)
				{
					item.SetValue(SpreadsheetGear.ValueError.NA);
					break;
				}
				item.CopyFrom(array.GetItem(array.GetIndex(row, column)));
				break;
			default:
				item.CopyFrom(this);
				break;
			}
		}

		private void ReadCell(ref CalcEngine.CalcContext state, int row, int column, CalcValue item)
		{
			if (source == null || column >= source.ckf.Length)
			{
				item.SetEmpty();
				return;
			}
			state.ParseCursor.Row = row;
			source.ckf[column].CopyValueTo(ref state, item);
		}

		/// <summary>
		/// Turns a reference or an array into a simple value in place: an array gives its first item,
		/// a reference its one cell, or the cell in the calculated cell's row (a one-column area) or
		/// column (a one-row area); any other area gives #VALUE!.
		/// </summary>
		internal void ResolveToSingleValue(ref CalcEngine.CalcContext state)
		{
			switch (GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
				int row = drf;
				int column = drb;
				if (rowCount > 1)
				{
					if (columnCount > 1 || state.currentRow < drf || state.currentRow >= drf + rowCount)
					{
						SetError(ref state, SpreadsheetGear.ValueError.Value);
						return;
					}
					row = state.currentRow;
				}
				else if (columnCount > 1)
				{
					if (state.currentCol < drb || state.currentCol >= drb + columnCount)
					{
						SetError(ref state, SpreadsheetGear.ValueError.Value);
						return;
					}
					column = state.currentCol;
				}
				ReadCell(ref state, row, column, this);
				break;
			case FormulaValueKind.Array:
				CopyFrom(array.GetItem(0));
				break;
			}
		}

		/// <summary>Takes the value of another slot; with resolve, a reference or array then becomes a simple value (쟐).</summary>
		internal void SetOperator(ref CalcEngine.CalcContext state, FormulaResult other, bool resolve)
		{
			switch (other.GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
			case FormulaValueKind.Array:
				source = other.source;
				array = other.array;
				dra = other.dra;
				drb = other.drb;
				dre = other.dre;
				drf = other.drf;
				rowCount = other.rowCount;
				columnCount = other.columnCount;
				SetKind(other.GetKind());
				if (resolve)
				{
					ResolveToSingleValue(ref state);
				}
				break;
			default:
				CopyFrom(other);
				break;
			}
		}

		/// <summary>Compares the value with another (simple) value: numbers before text before logicals before errors; text ignores case. 0 when equal.</summary>
		internal int CompareWith(ref CalcEngine.CalcContext state, FormulaResult other)
		{
			return Compare(this, other);
		}

		/// <summary>Compares the value with the first value of other (an array's or a reference's first item).</summary>
		internal int CompareWithFirst(ref CalcEngine.CalcContext state, FormulaResult other)
		{
			CalcValue first = new CalcValue(false);
			other.GetItem(ref state, 0, 0, first);
			return Compare(this, first);
		}

		/// <summary>The hash of a number, as 匬.ComputeHash gives it for a number value.</summary>
		internal static int HashNumber(ref double value)
		{
			return HashHelper.Combine((int)FormulaValueKind.Number, ref value);
		}

		/// <summary>The hash of a text, as 匬.ComputeHash gives it.</summary>
		internal static int HashText(ref EscapedNameBuffer text)
		{
			return HashHelper.Combine((int)FormulaValueKind.Text, text.GetHashCode());
		}

		/// <summary>The hash of a logical, as 匬.ComputeHash gives it.</summary>
		internal static int HashLogical(bool value)
		{
			return HashHelper.Combine((int)FormulaValueKind.Logical, value ? 1 : 0);
		}

		/// <summary>The hash of an error, as 匬.ComputeHash gives it.</summary>
		internal static int HashError(SpreadsheetGear.ValueError error)
		{
			return HashHelper.Combine((int)FormulaValueKind.Error, (int)error);
		}

		/// <summary>Compares the value with a number (a cell's, for sorting and lookups): as 숨 does.</summary>
		internal int CompareWithNumber(ref CalcEngine.CalcContext state, ref double value)
		{
			return GetKind() != FormulaValueKind.Number ? (GetKind() < FormulaValueKind.Number ? -1 : 1) : dno.CompareTo(value);
		}

		/// <summary>Compares the value with a number for MATCH (the cell walk's match form): as 쀉.</summary>
		internal int CompareWithNumberForMatch(ref CalcEngine.CalcContext state, ref double value)
		{
			return CompareWithNumber(ref state, ref value);
		}

		/// <summary>Compares the value with an empty cell: 0 when the value is empty too.</summary>
		internal int CompareWithEmpty(ref CalcEngine.CalcContext state)
		{
			return GetKind() == FormulaValueKind.Empty ? 0 : 1;
		}

		/// <summary>Compares the value with a text, ignoring case.</summary>
		internal int CompareWithText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			if (GetKind() != FormulaValueKind.Text)
			{
				return GetKind() < FormulaValueKind.Text ? -1 : 1;
			}
			return System.Math.Sign(string.Compare(dnp.ToString(), text.ToString(), System.StringComparison.CurrentCultureIgnoreCase));
		}

		/// <summary>Compares the value with an empty text.</summary>
		internal int CompareWithEmptyText(ref CalcEngine.CalcContext state, EscapedNameBuffer text)
		{
			return CompareWithText(ref state, ref text);
		}

		/// <summary>Compares the value with a logical.</summary>
		internal int CompareWithLogical(ref CalcEngine.CalcContext state, bool value)
		{
			return GetKind() != FormulaValueKind.Logical ? (GetKind() < FormulaValueKind.Logical ? -1 : 1) : dnn.CompareTo(value);
		}

		/// <summary>Compares the value with an error.</summary>
		internal int CompareWithError(ref CalcEngine.CalcContext state, SpreadsheetGear.ValueError error)
		{
			return GetKind() != FormulaValueKind.Error ? (GetKind() < FormulaValueKind.Error ? -1 : 1) : ((int)GetErrorCode()).CompareTo((int)error);
		}

		private static int Compare(CalcValue value, CalcValue other)
		{
			if (value.GetKind() != other.GetKind())
			{
				return value.GetKind() < other.GetKind() ? -1 : 1;
			}
			switch (value.GetKind())
			{
			case FormulaValueKind.Number:
				return value.dno.CompareTo(other.dno);
			case FormulaValueKind.Text:
				return System.Math.Sign(string.Compare(value.dnp.ToString(), other.dnp.ToString(), System.StringComparison.CurrentCultureIgnoreCase));
			case FormulaValueKind.Logical:
				return value.dnn.CompareTo(other.dnn);
			case FormulaValueKind.Error:
				return ((int)value.GetErrorCode()).CompareTo((int)other.GetErrorCode());
			default:
				return 0;
			}
		}

		/// <summary>
		/// Hands every value to the function that collects values (state.Stats.CurrentFunction): a
		/// reference through its cells (戅.CollectValues), an array item by item, a simple value itself.
		/// </summary>
		internal void CalcArrayValue(ref CalcEngine.CalcContext state)
		{
			switch (GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
				if (source == null)
				{
					return;
				}
				state.StartRow = drf;
				state.EndRow = drf + rowCount - 1;
				state.StartCol = drb;
				state.EndCol = drb + columnCount - 1;
				source.CollectValues(ref state);
				break;
			case FormulaValueKind.Array:
				for (int i = 0; i < rowCount * columnCount; i++)
				{
					Hand(ref state, array.GetItem(i));
				}
				break;
			default:
				Hand(ref state, this);
				break;
			}
		}

		/// <summary>Turns the value into text in place (IArguments.GetText): a reference or array first gives its one value (쟐).</summary>
		internal void ConvertToText(ref CalcEngine.CalcContext state)
		{
			ResolveToSingleValue(ref state);
			if (GetKind() != FormulaValueKind.Text && GetKind() != FormulaValueKind.Error)
			{
				ToText(ref state, ref dnp);
				MarkText();
			}
		}

		/// <summary>The sheet, row and column of a reference to one cell (a linked cell); false for any other value.</summary>
		internal bool TryGetSingleCell(out Worksheet sheet, out int row, out int column)
		{
			sheet = source?.cke;
			row = drf;
			column = drb;
			return IsReference() && rowCount == 1 && columnCount == 1 && sheet != null;
		}

		/// <summary>Whether the value is a reference (kinds 5 to 8; 6 and 8 have no V1 member).</summary>
		/// <summary>
		/// Puts a chart formula's result into a series cache (CalculationEngine.EvaluateForChart): the
		/// points run down the rows of a block (across its columns when it has one row and more
		/// columns); the other direction gives the levels of multi-level categories, level 0 being
		/// the one nearest the data (the last column or row). Hidden rows or columns of a reference
		/// are skipped when visibleOnly; at most max points when max is positive. Each point gets the
		/// number format of its level-0 source cell.
		/// </summary>
		internal void WriteTo(ref CalcEngine.CalcContext state, ChartSeries.ChartCache cache, bool visibleOnly, int max)
		{
			int rows = 1;
			int columns = 1;
			GetSize(ref rows, ref columns);
			bool down = rows > 1 || columns == 1;
			int length = down ? rows : columns;
			int levels = down ? columns : rows;
			bool reference = IsReference();
			Worksheet sheet = reference && source != null ? source.cke : null;
			int[] points = new int[length];
			int count = 0;
			for (int i = 0; i < length; i++)
			{
				if (visibleOnly && sheet != null && (down ? sheet.IsRowHidden(drf + i) : sheet.IsColumnHidden(drb + i)))
				{
					continue;
				}
				if (max > 0 && count >= max)
				{
					break;
				}
				points[count++] = i;
			}
			cache.Resize(levels, count, levels);
			// The cache keeps the direction the points were laid out in.
			cache.SetVertical(down);
			for (int p = 0; p < count; p++)
			{
				int point = points[p];
				for (int level = 0; level < levels; level++)
				{
					int across = levels - 1 - level;
					int row = down ? point : across;
					int column = down ? across : point;
					CalcValue slot = cache.GetValue(level, p);
					if (slot != null)
					{
						GetItem(ref state, row, column, slot);
					}
					if (level == 0 && sheet != null)
					{
						cache.SetNumberFormat(p, sheet.GetNumberFormat(drf + row, drb + column));
					}
				}
			}
		}

		/// <summary>
		/// A custom function's array result (IValue.SetArray, numbers): the value becomes an array
		/// of the grid's size, each number stored as IValue.Number stores one (no finite number:
		/// #NUM!). Guess: a null or empty grid gives #VALUE!.
		/// </summary>
		public override void SetArray(double[,] numbers)
		{
			if (numbers == null || numbers.GetLength(0) == 0 || numbers.GetLength(1) == 0)
			{
				SetValue(SpreadsheetGear.ValueError.Value);
				return;
			}
			int rows = numbers.GetLength(0);
			int columns = numbers.GetLength(1);
			ValueTable table = CreateArray(rows, columns);
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					table.GetItem(table.GetIndex(row, column)).SetValueChecked(numbers[row, column]);
				}
			}
		}

		/// <summary>
		/// A custom function's array result (IValue.SetArray, mixed values): the value becomes an
		/// array of the grid's size; an item is a number (any numeric type), a logical, a text (as
		/// IValue.Text: over 32767 characters #VALUE!), an error (ValueError), a date (its serial
		/// number in the 1900 system), or empty (null). Guesses: any other object is #VALUE!; a
		/// null or empty grid gives #VALUE!.
		/// </summary>
		public override void SetArray(object[,] values)
		{
			if (values == null || values.GetLength(0) == 0 || values.GetLength(1) == 0)
			{
				SetValue(SpreadsheetGear.ValueError.Value);
				return;
			}
			int rows = values.GetLength(0);
			int columns = values.GetLength(1);
			ValueTable table = CreateArray(rows, columns);
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					SetArrayItem(table.GetItem(table.GetIndex(row, column)), values[row, column]);
				}
			}
		}

		private static void SetArrayItem(CalcValue item, object value)
		{
			switch (value)
			{
			case null:
				item.SetEmpty();
				break;
			case bool logical:
				item.SetValue(logical);
				break;
			case string text:
				if (text.Length <= 32767)
				{
					item.SetValue(text);
				}
				else
				{
					item.SetValue(SpreadsheetGear.ValueError.Value);
				}
				break;
			case SpreadsheetGear.ValueError error:
				item.SetValue(error > SpreadsheetGear.ValueError.None && error <= SpreadsheetGear.ValueError.NA ? error : SpreadsheetGear.ValueError.Value);
				break;
			case System.DateTime date:
				item.SetValueChecked(date.ToOADate());
				break;
			case double number:
				item.SetValueChecked(number);
				break;
			case float number:
				item.SetValueChecked(number);
				break;
			case decimal number:
				item.SetValueChecked((double)number);
				break;
			case System.IConvertible convertible when value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong:
				item.SetValueChecked(convertible.ToDouble(System.Globalization.CultureInfo.InvariantCulture));
				break;
			default:
				item.SetValue(SpreadsheetGear.ValueError.Value);
				break;
			}
		}

		internal bool IsReference()
		{
			FormulaValueKind kind = GetKind();
			return kind >= FormulaValueKind.CellReference && kind <= (FormulaValueKind)8;
		}

		/// <summary>
		/// INDEX (V3 鳮(ref, row, column, area, count)): narrows an array or a reference in place to
		/// the item at the one-based row and column, or to a whole column (row 0) or row (column 0);
		/// with only a row given, a one-row value is indexed by column. An array's whole row or column
		/// stays an array, one item or more. Past the size, or an area other than 1: #REF!.
		/// </summary>
		internal void Index(ref CalcEngine.CalcContext state, double row, double column, double area, int argumentCount)
		{
			if (state.HasError)
			{
				return;
			}
			int rows = 1;
			int columns = 1;
			GetSize(ref rows, ref columns);
			int r = (int)row;
			int c = (int)column;
			if (argumentCount == 2 && rows == 1)
			{
				c = r;
				r = rows == 1 && columns == 1 ? 0 : 1;
			}
			if ((int)area != 1 || r < 0 || c < 0 || r > rows || c > columns)
			{
				SetError(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			}
			int firstRow = r == 0 ? 0 : r - 1;
			int firstColumn = c == 0 ? 0 : c - 1;
			int height = r == 0 ? rows : 1;
			int width = c == 0 ? columns : 1;
			switch (GetKind())
			{
			case FormulaValueKind.CellReference:
			case FormulaValueKind.AreaReference:
				drf += firstRow;
				drb += firstColumn;
				dre = drf;
				dra = drb;
				rowCount = height;
				columnCount = width;
				SetKind(height == 1 && width == 1 ? FormulaValueKind.CellReference : FormulaValueKind.AreaReference);
				break;
			case FormulaValueKind.Array:
				ValueTable whole = array;
				if (r != 0 && c != 0)
				{
					CopyFrom(whole.GetItem(whole.GetIndex(firstRow, firstColumn)));
					break;
				}
				SetArraySize(height, width);
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						array.GetItem(array.GetIndex(i, j)).CopyFrom(whole.GetItem(whole.GetIndex(firstRow + i, firstColumn + j)));
					}
				}
				break;
			}
		}

		/// <summary>
		/// ROW / COLUMN of a reference (V3 鳮(ref, bool, bool)): its one-based first row (rows) or
		/// first column, or as an array every row or column number of it; not a reference: #VALUE!.
		/// </summary>
		internal void ToRowColumnNumbers(ref CalcEngine.CalcContext state, bool rows, bool asArray)
		{
			if (state.HasError)
			{
				return;
			}
			if (!IsReference())
			{
				SetError(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
			int first = rows ? drf : drb;
			int count = rows ? rowCount : columnCount;
			if (!asArray || count == 1)
			{
				SetValue((double)(first + 1));
				return;
			}
			SetArraySize(rows ? count : 1, rows ? 1 : count);
			for (int i = 0; i < count; i++)
			{
				array.GetItem(i).SetValue((double)(first + i + 1));
			}
		}

		/// <summary>The same as CalcArrayValue (the readable functions' name for it).</summary>
		internal void Collect(ref CalcEngine.CalcContext state)
		{
			CalcArrayValue(ref state);
		}

		private static void Hand(ref CalcEngine.CalcContext state, CalcValue value)
		{
			Formula2 function = state.Stats.CurrentFunction;
			switch (value.GetKind())
			{
			case FormulaValueKind.Number:
				function.PostProcess(ref state, value.GetNumber());
				break;
			case FormulaValueKind.Logical:
				function.AddBool(ref state, value.GetBool());
				break;
			case FormulaValueKind.Error:
				state.Error = value.GetErrorCode();
				break;
			case FormulaValueKind.Empty:
				break;
			default:
				function.PostProcess(ref state);
				break;
			}
		}
	}
}
