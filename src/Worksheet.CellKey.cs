partial class Worksheet
{
	internal class CellKey : IdentityBase, IBaseEquatable<CellKey>
	{
		private int row;

		private short column;

		internal int Row
		{
			get
			{
				return row;
			}
		}

		internal int Column
		{
			get
			{
				return this.column;
			}
		}

		internal CellKey()
		{
		}

		internal CellKey(int row, int column)
		{
			this.Set(row, column);
		}

		public override int GetHashCode()
		{
			// The column is scaled by 2^20 and the row is added. Example: row 5, column 2 gives
			// 2097157. Rows of 1048576 or more run into the next column's range.
			return this.column * 1048576 + this.row;
		}

		public bool BaseEquals(CellKey other)
		{
			return this.row == other.row && this.column == other.column;
		}

		internal void Set(int row, int column)
		{
			this.row = row;
			this.column = (short)column;
		}

		internal class BucketMap : HashedItem<CellKey>.ItemHashSet
		{
			/// <summary>
			/// A single probe key is reused by Find, which sets its row and column for each lookup
			/// instead of creating a key.
			/// </summary>
			private Worksheet.CellKey probeKey = new Worksheet.CellKey();

			internal BucketMap() : base(7)
			{
			}

			internal Worksheet.CellKey Find(int row, int column)
			{
				this.probeKey.Set(row, column);
				return this[this.probeKey];
			}
		}
	}
}
