internal partial class 壔
{
	/// <summary>
	/// A table of values, rows by columns (an array constant, or an array a formula value holds):
	/// its items are 匬, kept row by row.
	/// </summary>
	internal sealed class 剼
	{
		/// <summary>Set when the table is an array constant of a formula (Compiler, DependencyNode).</summary>
		internal bool drv;

		private int rows;

		private int columns;

		private 匬[] items;

		internal 剼(int rows, int columns)
		{
			this.rows = rows;
			this.columns = columns;
			items = new 匬[rows * columns];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new 匬(false);
			}
		}

		internal int Rows => rows;

		internal int Columns => columns;

		/// <summary>The item at a place counted row by row (삾(row, column) gives it).</summary>
		internal 匬 뽔(int index)
		{
			return items[index];
		}

		/// <summary>The place of (row, column), counted row by row.</summary>
		internal int 삾(int row, int column)
		{
			return row * columns + column;
		}

		/// <summary>The item at (row, column); the array-constant parser grows the table as it reads (쀉).</summary>
		internal 匬 셳(int column, int row)
		{
			return items[row * columns + column];
		}

		/// <summary>Gives the table columns by rows, keeping the items that stand in both sizes.</summary>
		internal void 쀉(int columns, int rows)
		{
			if (columns == this.columns && rows == this.rows)
			{
				return;
			}
			匬[] resized = new 匬[rows * columns];
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					resized[row * columns + column] = row < this.rows && column < this.columns ? items[row * this.columns + column] : new 匬(false);
				}
			}
			items = resized;
			this.rows = rows;
			this.columns = columns;
		}

		/// <summary>Takes the values of the table's places from another table.</summary>
		internal void 뽔(剼 source)
		{
			for (int row = 0; row < rows && row < source.rows; row++)
			{
				for (int column = 0; column < columns && column < source.columns; column++)
				{
					items[row * columns + column].CopyFrom(source.items[row * source.columns + column]);
				}
			}
		}
	}
}
