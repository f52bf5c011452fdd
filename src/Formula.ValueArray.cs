internal partial class FormulaCore
{
	/// <summary>
	/// A table of values, rows by columns (an array constant, or an array a formula value holds):
	/// its items are 匬, kept column by column (CellColumn.WriteValues fills a run of rows of one
	/// column from 삾(row, column) on).
	/// </summary>
	internal sealed class ValueTable
	{
		/// <summary>Set when the table is an array constant of a formula (Compiler, DependencyNode).</summary>
		internal bool drv;

		private int rows;

		private int columns;

		private CalcValue[] items;

		internal ValueTable(int rows, int columns)
		{
			this.rows = rows;
			this.columns = columns;
			items = new CalcValue[rows * columns];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new CalcValue(false);
			}
		}

		internal int Rows => rows;

		internal int Columns => columns;

		/// <summary>The item at a place counted column by column (삾(row, column) gives it).</summary>
		internal CalcValue GetItem(int index)
		{
			return items[index];
		}

		/// <summary>The place of (row, column), counted column by column.</summary>
		internal int GetIndex(int row, int column)
		{
			return column * rows + row;
		}

		/// <summary>The item at (row, column); the array-constant parser grows the table as it reads (쀉).</summary>
		internal CalcValue GetItemAt(int column, int row)
		{
			return items[column * rows + row];
		}

		/// <summary>Gives the table columns by rows, keeping the items that stand in both sizes.</summary>
		internal void Resize(int columns, int rows)
		{
			if (columns == this.columns && rows == this.rows)
			{
				return;
			}
			CalcValue[] resized = new CalcValue[rows * columns];
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					resized[column * rows + row] = row < this.rows && column < this.columns ? items[column * this.rows + row] : new CalcValue(false);
				}
			}
			items = resized;
			this.rows = rows;
			this.columns = columns;
		}

		/// <summary>
		/// Reads the item at (row, column) from a BIFF8 array constant (the tArray token's data):
		/// a type byte, then 8 bytes: empty (0), a number (1), a logical (4) or an error code (16)
		/// in the first byte; a text (2) is a BIFF8 string instead.
		/// </summary>
		internal void ReadItem(int row, int column, BiffRecordStream record)
		{
			CalcValue item = items[column * rows + row];
			switch (((BiffStreamBase)record).ReadByte())
			{
			case 0x01:
				((BiffStreamBase)record).ReadDouble(ref item.dno);
				item.MarkNumber();
				break;
			case 0x02:
				record.ReadString(ref item.dnp);
				item.MarkText();
				break;
			case 0x04:
				item.SetValue(((BiffStreamBase)record).ReadByte() != 0);
				((BiffStreamBase)record).Skip(7);
				break;
			case 0x10:
				item.SetValue(Worksheet.ToValueError((CellErrorCode)((BiffStreamBase)record).ReadByte()));
				((BiffStreamBase)record).Skip(7);
				break;
			default:
				item.SetEmpty();
				((BiffStreamBase)record).Skip(8);
				break;
			}
		}

		/// <summary>Takes the values of the table's places from another table.</summary>
		internal void CopyFrom(ValueTable source)
		{
			for (int row = 0; row < rows && row < source.rows; row++)
			{
				for (int column = 0; column < columns && column < source.columns; column++)
				{
					items[column * rows + row].CopyFrom(source.items[column * source.rows + row]);
				}
			}
		}
	}
}
