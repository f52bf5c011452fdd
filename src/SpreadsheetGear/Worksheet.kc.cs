/*
 * Holds an autofilter over range bwp with one kd per column in bwq, where index i matches column
 * bwp.栮() + i. Column deletes and inserts on the sheet remove or add kd entries, renumber those
 * after them and shift bwp. ApplyFilter may extend bwp downward and rewrite its hidden name. It
 * then asks each kd for flags, hands them to the worksheet, and calls bwo.桡 on the rows below the
 * first row. 査(bool) detaches the filter, leaving bwo and bwq null.
 */
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear;
using System;

namespace SpreadsheetGear {

partial class Worksheet {
	internal partial class kc : IAutoFilter {
		private Worksheet bwo;
		private sg_瘱 bwp;
		private kd.lr bwq;

		internal kc(Worksheet worksheet, sg_瘱 range) {
			this.bwo = worksheet;
			this.bwp = range;
			// Create default filter objects.
			int colCount = range.桐();
			bwq = new kd.lr(colCount);
			for (int i = 0; i < colCount; ++i)
				bwq.Add(new kd(this, i));
		}

		/// <summary>
		/// bwp.梶() and 棇() are its first and last rows; 栮() and 栿() are its first and last columns.
		/// </summary>
		internal int 栮() {
			return this.bwp.梶();
		}

		internal int 栿() {
			return this.bwp.棇();
		}

		internal kc(Worksheet worksheet, kc source) : this(worksheet, source.bwp) {
			for (int i = 0; i < bwq.Count; ++i)
				bwq[i].査(source.bwq[i]);
		}

		internal void 査(sg_湬.dl drawing) {
			kd f = this.査(drawing.檒().桐());
			if (f != null)
				f.査(drawing);
		}

		internal bool 栌(sg_湬.dl drawing) {
			kd f = this.査(drawing.檒().桐());
			return f != null && f.栌(drawing);
		}

		/// <summary>
		/// Applies only when the deleted rows span every filter row. Columns are clipped to the
		/// range, and start is relative to its first column: for range columns 2 to 6, deleting 4
		/// to 8 gives start 2, count 3.
		/// </summary>
		private bool 栌(int row1, int col1, int row2, int col2, out int start, out int count) {
			if (row1 <= this.bwp.梶() && row2 >= this.bwp.棇()) {
				if (col1 < this.bwp.栮())
					col1 = this.bwp.栮();
				if (col1 <= this.bwp.栿()) {
					if (col2 > this.bwp.栿())
						col2 = this.bwp.栿();
					start = col1 - this.bwp.栮();
					count = col2 - col1 + 1;
					if (count > 0)
						return true;
				}
			}
			start = count = 0;
			return false;
		}

		private bool 査(int row1, int col1, int row2, int col2, out int start, out int count) {
			// Only inserts strictly inside the range add filters; inserting at the first column
			// just moves the range. For range columns 2 to 6, inserting 4 to 5 gives start 2,
			// count 2.
			if (row1 <= this.bwp.梶() && row2 >= this.bwp.棇() && col1 > this.bwp.栮() && col1 <= this.bwp.栿()) {
				start = col1 - this.bwp.栮();
				count = col2 - col1 + 1;
				return true;
			}
			start = count = 0;
			return false;
		}

		internal bool 査(int row, int col) {
			return row == bwp.梶() && this.bwp.栿(col) && bwq[col - this.bwp.栮()].桐();
		}

		internal void 査(int row1, int col1, int row2, int col2, int rowShift, int colShift) {
			#region On Delete
			// When cells shift, the affected area runs to the sheet's last row or column.
			int endRow = rowShift != 0 ? 1048575 : row2, endCol = colShift != 0 ? 16383 : col2;
			if (this.bwp.桡(row1, col1, endRow, endCol)) {
				int start, length;
				if (colShift != 0 && this.栌(row1, col1, row2, col2, out start, out length)) {
					// Removed filters get 査(true) before removal, and those after them receive
					// their new index.
					for (int j = 0; j < length; ++j)
						bwq[start + j].査(true);
					bwq.RemoveRange(start, length);
					for (; start < bwq.Count; ++start)
						bwq[start].査(start);
					if (bwo.bue) {
						bwo.椭();
						if (!bwo.bue)
							ShowAllData();
					}
				}
				this.bwp.栮(row1, col1, row2, col2);
				this.bwp.査(row1, col1, endRow, endCol, rowShift, colShift);
				this.bwo.栮();
			}
			#endregion
		}

		internal void 栌(int row1, int col1, int row2, int col2, int rowShift, int colShift) {
			#region On Insert
			int endRow = rowShift != 0 ? 1048575 : row2, endCol = colShift != 0 ? 16383 : col2;
			if (this.bwp.桡(row1, col1, endRow, endCol)) {
				int start, length;
				if (colShift != 0 && this.査(row1, col1, row2, col2, out start, out length)) {
					for (int j = 0; j < length; ++j) {
						bwq.Insert(start + j, new kd(this, start + j));
					}
					for (int i = start + length; i < bwq.Count; ++i)
						bwq[i].査(i);
				}
				this.bwp.栌(row1, col1, endRow, endCol, rowShift, colShift);
				this.bwo.栮();
			}
			#endregion
		}

		internal bool 査(int row1, int col1, int row2, int col2) {
			return true;
		}

		/// <summary>
		/// Adds a hidden name under 欉().楱 whose formula is = followed by the reference built into
		/// coh.eao.
		/// </summary>
		internal void 桐() {
			sg_督 obj = this.bwo.coh;
			obj.eao.桐("=");
			obj.査(bwp, 0, 0, true, true, true, true, false, obj.榓(), ref obj.eao);
			bwo.Names.Add(bwo.欉().楱, obj.eao.ToString()).Visible = false;
		}

		// Could return null - callers must test.
		internal kd 査(int col) {
			// col is absolute and is made relative to the first column of bwp.
			int column = col - this.bwp.栮();
			return column >= 0 && column < bwq.Count ? bwq[column] : null;
		}

		public IFilters Filters {
			get {
				return this.bwq;
			}
		}

		private void 栝() {
			this.bwo.櫧();
		}

		internal void 桡() {
			this.bwo.栮();
			this.bwo.棇();
			this.bwo.bvf.栌(false);
			this.桲().査((sg_璪)10);
		}

		public IRange Range {
			get {
				栝();
				return 桲();
			}
		}

		internal Worksheet.om 桲() {
			return new Worksheet.om(bwo, bwp);
		}

		public void ApplyFilter() {
			栝();
			this.査();
			this.梃();
			this.桡();
		}

		internal void 梃() {
			this.梶();
			// i1 and i2 are read before bwo.査 may change bwp, so the final call covers the rows
			// below the original first row. bwo.査 and bwo.檁 run only when some kd returned a flag.
			int i1 = bwp.梶(), i2 = bwp.棇();
			this.bwo.bue = false;

			kd.lr f = this.bwq;
			int count = f.Count;
			Worksheet.mq.nv ci = Worksheet.mq.nv.査;
			for (int i = 0; i < count; ++i)
				ci |= f[i].梃();
			if (ci != (Worksheet.mq.nv)0)
				this.bwo.査(ref this.bwp, ci);
			for (int i = 0; i < count; ++i)
				f[i].梶();
			if (!this.bwo.bue && i1 < i2)
				this.bwo.桡(i1 + 1, i2, false);
			if (ci != (Worksheet.mq.nv)0)
				this.bwo.檁();
		}

		public void ShowAllData() {
			this.栝();
			int i1 = this.bwp.梶(), i2 = this.bwp.棇();
			if (i1 < i2)
				this.bwo.桡(i1 + 1, i2, false);
			for (int i = 0; i < bwq.Count; ++i)
				this.bwq[i].棇();
			this.bwo.bue = false;
			this.桡();
		}

		private static void 栌() {
			throw new InvalidOperationException("Autofilter requires at least one number.");
		}

		internal bool 梔() {
			for (int i = 0; i < bwq.Count; ++i)
				if (bwq[i].On)
					return true;
			return false;
		}

		private bool 査(ref sg_瘱 range) {
			int lastRow = range.棇();
			if (Worksheet.査(this.bwo.com, ref lastRow, range.栮(), range.栿())) {
				range.栮(lastRow);
				return true;
			}
			return false;
		}

		private void 査() {
			if (査(ref this.bwp))
				this.桐();
		}

		internal void 査(int field, object criteria1, AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown) {
			this.査();
			// field indexes bwq directly, with 0 for the first column of bwp.
			kd col = this.bwq[field];
			col.査(false);
			col.査(criteria1, filterOperator, criteria2, visibleDropDown);
			this.梃();
		}

		internal void 梥() {
			for (int i = 0; i < bwq.Count; ++i)
				this.bwq[i].栿();
		}

		internal bool 査(Worksheet.om range) {
			for (int i = 0; i < range.潫(); ++i) {
				sg_瘱 tmp = range.栝(i);
				if (tmp.栿(this.bwp.栮(), this.bwp.栿()) && tmp.桐(this.bwp.梶()))
					return true;
			}
			return false;
		}

		internal void 栌(Worksheet.om range) {
			if (this.査(range))
				this.bwo.栌(true);
		}

		internal void 梶() {
			if (this.bwp.梶() <= this.bwp.棇())
				this.bwo.査(this.bwp.梶(), 0, this.bwp.棇(), 16383, true, false, false);
		}

		internal void 査(bool unhideRows) {
			int i1 = bwp.梶(), i2 = bwp.棇();
			if (i1 < i2) {
				if (unhideRows)
					this.梶();
				this.bwo.桡(i1 + 1, i2, false);
			}
			this.bwo.bue = false;
			this.bwq.査();
			// After this, the instance has no worksheet or filter list, so its other members
			// cannot be used.
			this.bwo = null;
			this.bwq = null;
		}

		internal void 棇() {
			this.bwq.査();
		}

		internal bool 栌(int row, int col) {
			// True when every filter except the one for col accepts row; with col outside the
			// range, all filters are checked.
			int firstCol = this.bwp.栮();
			int relCol = col - firstCol;
			for (int i = 0; i < bwq.Count; ++i)
				if (i != relCol && !bwq[i].査(row, firstCol + i))
					return false;
			return true;
		}

		internal bool 査(sg_瘱 range) {
			return this.bwp.栿(range);
		}
	}
}
}
