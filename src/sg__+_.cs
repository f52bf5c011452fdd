/*
 * Methods of nested class 臲 that read its value as a boolean, a double, a 舃 array, a cell or a
 * copy into another 瀕, choosing the route by the 舔 value that 棩() returns. The rectangle bounds
 * sit in cxf..cxg (rows) and cxb..cxc (columns). Several methods copy them into state.dla..dld
 * just before calling cxq or cxp, so those state fields are shared scratch that has to be set
 * right before each such call. Spare arrays move through state.dnb: 査(state, array) parks a
 * replaced cxk there and 査(state, rows, columns, forceNew) takes it back.
 */
using System.Collections.Generic;

internal partial class sg_炝
{
	internal partial class 臲 : sg_炝.瀕
	{
		/// <summary>
		/// Picks one cell from the bounds. When state.槆() is false, it matches the caller's
		/// position from state.棘() and state.梃() against the bounds. With rows 5..9 and column
		/// 2..2, a caller at row 7, column 4 falls in the row range, and because cxb == cxc the
		/// cell at column 2, row 7 is returned. A row-only match on a multi-column block, or a
		/// match on neither range for a block larger than one cell, ends in #VALUE!.
		/// </summary>
		internal sg_煘 梶(ref sg_犛.wc state)
		{
			int row;
			if (!state.槆())
			{
				row = state.棘();
				int column = state.梃();
				if (row >= cxf && row <= cxg)
				{
					if (column >= cxb && column <= cxc)
					{
						return state.dkp.査(cxq.概(column), row);
					}
					if (cxb == cxc)
					{
						return state.dkp.査(cxq.概(cxb), row);
					}
				}
				else if (column >= cxb && column <= cxc)
				{
					if (cxf == cxg)
					{
						return state.dkp.査(cxq.概(column), cxf);
					}
				}
				else if (cxf == cxg && cxb == cxc)
				{
					return state.dkp.査(cxq.概(cxb), cxf);
				}
				// State.楏() is called on both failure paths before the #VALUE! result is built.
				state.楏();
				return sg_煩.査(ref state, SpreadsheetGear.ValueError.Value);
			}
			// In the offset path, state.dks and state.dkt move only along a dimension that spans
			// more than one cell. Only the upper bound is checked: with cxf=3, cxg=6 and dks=2 the
			// target row is 5 and is returned, while dks=4 gives 7, which is past cxg and yields
			// #VALUE!.
			int targetRow = (cxf != cxg) ? (cxf + state.dks) : cxf;
			int targetColumn = (cxb != cxc) ? (cxb + state.dkt) : cxb;
			if (targetRow <= cxg && targetColumn <= cxc)
			{
				return state.dkp.査(cxq.概(targetColumn), targetRow);
			}
			state.楏();
			return sg_煩.査(ref state, SpreadsheetGear.ValueError.Value);
		}

		internal int 棺()
		{
			return cxq.棘(cxf, cxb, cxg, cxc);
		}

		/// <summary>
		/// Shifts the start row by rowOffset and asks cxq.棘 for that single row across the full
		/// column span; cxf=10 with offset 2 uses row 12 for both row arguments.
		/// </summary>
		internal int 査(int rowOffset)
		{
			rowOffset += cxf;
			return cxq.棘(rowOffset, cxb, rowOffset, cxc);
		}

		/// <summary>
		/// Gets the cell at the given offset from the top-left corner through state.dkp, with no
		/// check against cxg or cxc.
		/// </summary>
		internal sg_煘 査(ref sg_犛.wc state, int rowOffset, int columnOffset)
		{
			return state.dkp.査(cxq.概(cxb + columnOffset), cxf + rowOffset);
		}

		/// <summary>
		/// Passes row cxf+rowOffset+1 and column cxb+columnOffset to cxq.槹, then subtracts cxf+1,
		/// so a returned value equal to cxf+1 maps to 0.
		/// </summary>
		internal int 栌(ref sg_犛.wc state, int rowOffset, int columnOffset)
		{
			return cxq.槹(cxf + rowOffset + 1, cxb + columnOffset) - cxf - 1;
		}

		/// <summary>
		/// Reuses cxk unless it is null, or unless 桡() holds and either forceNew is set or the size
		/// differs. In those cases it takes the parked state.dnb. Example: cxk is null, dnb holds a
		/// 3x2 array and 4x4 is requested, so the parked array is taken and resized with 栮(4, 4).
		/// </summary>
		internal sg_炝.舃 査(ref sg_犛.wc state, int rows, int columns, bool forceNew)
		{
			sg_炝.舃 result = this.cxk;
			if (result == null || (this.桡() && (forceNew || result.栿() != rows || result.栌() != columns)))
			{
				result = state.dnb;
				// Clearing dnb once it is taken keeps the same array from being handed to a second
				// owner.
				state.dnb = null;
			}
			if (result == null)
			{
				// A new array is built only when there is neither a usable cxk nor a parked one.
				result = new sg_炝.舃(rows, columns);
			}
			else if (rows != result.栿() || columns != result.栌())
			{
				result.栮(rows, columns);
			}
			return result;
		}

		/// <summary>
		/// Sets the base 舔 value to 梶 and then installs the array. The old cxk is parked in
		/// state.dnb when dnb is empty or when the old array's 栝() is at least dnb's, so the parked
		/// spare is the one with the larger 栝(). Passing the current cxk changes only the 舔 value.
		/// </summary>
		internal void 査(ref sg_犛.wc state, sg_炝.舃 array)
		{
			base.査(sg_炝.舔.梶);
			if (array != this.cxk)
			{
				if (this.cxk != null && (state.dnb == null || this.cxk.栝() >= state.dnb.栝()))
				{
					state.dnb = this.cxk;
				}
				this.cxk = array;
			}
		}

		/// <summary>
		/// Boolean form of the value. A nonzero ctw gives true, and ctv is returned as it is. Array
		/// forms look up an element through state.査, and a null lookup reports #N/A and returns
		/// false. Cell forms go through 梃, 梔 or 梥 and then 椭. Error outcomes return false after the
		/// error is reported to state.
		/// </summary>
		internal bool 棇(ref sg_犛.wc state)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				return this.ctw != 0.0;
			case sg_炝.舔.栮:
				return this.ctv;
			case sg_炝.舔.栝:
				return state.栌(ref this.ctx);
			case sg_炝.舔.栿:
				// The stored 槨() value is reported to state, and false stands in as the result.
				state.査(this.槨());
				return false;
			case sg_炝.舔.査:
				return false;
			case sg_炝.舔.梶:
			{
				sg_炝.瀕 value = state.査(this.cxk);
				if (value != null)
				{
					return value.樛(ref state);
				}
				state.査(SpreadsheetGear.ValueError.NA);
				return false;
			}
			case sg_炝.舔.棘:
				return 0.0 != state.査(this.cxl);
			case sg_炝.舔.棇:
			{
				sg_炝.瀕 value = state.査(this.cxi);
				if (value != null)
				{
					return value.樛(ref state);
				}
				state.査(SpreadsheetGear.ValueError.NA);
				return false;
			}
			case sg_炝.舔.棩:
				return 0.0 != state.査(this.cxj);
			case sg_炝.舔.桐:
				return this.梃(ref state).椭(ref state);
			case sg_炝.舔.桡:
				return this.梔(ref state).椭(ref state);
			case sg_炝.舔.桲:
				return this.梥(ref state).椭(ref state);
			case sg_炝.舔.梃:
				state.査(SpreadsheetGear.ValueError.Ref);
				return false;
			default:
				state.査(SpreadsheetGear.ValueError.Value);
				return false;
			}
		}

		/// <summary>
		/// Both outputs start false, and any 舔 value not listed leaves them false. For area lists,
		/// hasMultipleAreas needs cxn &gt; 1, and the loop stops at the first area that has both
		/// 棘() and 桐() above 1.
		/// </summary>
		internal void 査(ref sg_犛.wc state, out bool hasMultipleAreas, out bool isTwoDimensional)
		{
			hasMultipleAreas = false;
			isTwoDimensional = false;
			switch (this.棩())
			{
			case sg_炝.舔.桲:
			case sg_炝.舔.梃:
				isTwoDimensional = (this.棘() > 1 && this.栌() > 1);
				break;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				hasMultipleAreas = (this.cxn > 1);
				for (int i = 0; i < this.cxn; i++)
				{
					if (this.cxo[i].棘() > 1 && this.cxo[i].桐() > 1)
					{
						isTwoDimensional = true;
						break;
					}
				}
				break;
			case sg_炝.舔.梶:
			case sg_炝.舔.棇:
			case sg_炝.舔.棘:
			case sg_炝.舔.棩:
			{
				int rows = 0;
				int columns = 0;
				this.査(ref rows, ref columns);
				isTwoDimensional = (rows > 1 && columns > 1);
				break;
			}
			}
		}

		/// <summary>
		/// Fills one output item per area, up to maxCells cells in total. For each item, cxk is
		/// temporarily pointed at the item's array and the value is evaluated into it. The saved 舔
		/// value and array are restored at the end of every pass, so this object ends unchanged.
		/// Only 梔 yields cxn items, and every other value yields one.
		/// </summary>
		internal void 査(ref sg_犛.wc state, sg_當.xv output, bool option, int maxCells)
		{
			sg_炝.舔 savedKind = this.檣();
			sg_炝.舃 savedArray = this.cxk;
			int count = (savedKind == sg_炝.舔.梔) ? this.cxn : 1;
			// The output is sized before its list is read, so list[i] exists for every i below
			// count.
			output.査(count);
			List<sg_當> list = output.棩();
			int total = 0;
			for (int i = 0; i < count && total < maxCells; i++)
			{
				sg_當 item = list[i];
				item.栮();
				this.cxk = item.査();
				switch (this.棩())
				{
				case sg_炝.舔.桲:
					this.椋(ref state);
					this.cxq.査(ref state, this, item, option);
					break;
				case sg_炝.舔.梔:
				case sg_炝.舔.梥:
				{
					sg_瘱 area;
					this.査(out area, i);
					state.dla = area.梶();
					state.dlc = area.棇();
					state.dlb = area.栮();
					state.dld = area.栿();
					this.cxq.査(ref state, this, item, option);
					break;
				}
				case sg_炝.舔.桐:
					// A single cell is evaluated as a 1x1 rectangle, with both corners set to cxe,
					// cxa.
					state.dla = (state.dlc = this.cxe);
					state.dlb = (state.dld = this.cxa);
					this.cxq.査(ref state, this, item, option);
					break;
				case sg_炝.舔.梶:
					this.cxk.栌(savedArray);
					break;
				default:
					this.栝(ref state, false);
					break;
				}
				// When 樛() is true after evaluation, the item's array is replaced by a 1x1 array
				// holding 槨().
				if (this.樛())
				{
					this.cxk.栮(1, 1);
					this.cxk.査(0).栮(this.槨());
					item.栮();
				}
				// Truncation keeps the longer side and cuts whole rows or columns. With maxCells
				// 100, total 90 and a 5x4 array, rows ≥ columns, so rows becomes (100-90)/4 = 2
				// and the array becomes 2x4, bringing the total to 98.
				if (total + this.cxk.栮() > maxCells)
				{
					int rowCount = this.cxk.栿();
					int columnCount = this.cxk.栌();
					if (rowCount >= columnCount)
					{
						rowCount = (maxCells - total) / columnCount;
					}
					else
					{
						columnCount = (maxCells - total) / rowCount;
					}
					this.cxk.査(0, 0, rowCount, columnCount);
					// Every item after the truncated one is set to 0x0. Because i is advanced to
					// count here, the outer loop also ends.
					while (++i < count)
					{
						list[i].査().栮(0, 0);
					}
				}
				total += this.cxk.栮();
				base.査(savedKind);
				this.cxk = savedArray;
			}
			output.栌(total);
		}

		/// <summary>
		/// Leaves the value in the 棇 form, with cxi holding the array. A value already in 梶 form
		/// just moves cxk into cxi. Other forms are first evaluated by 栝, and they are promoted
		/// only if 檣() then reads 梶.
		/// </summary>
		internal void 栌(ref sg_犛.wc state, bool combineAreas)
		{
			sg_炝.舔 kind = this.棩();
			if (kind == sg_炝.舔.梶)
			{
				this.cxi = this.cxk;
				base.査(sg_炝.舔.棇);
				return;
			}
			if (kind == sg_炝.舔.棇)
			{
				return;
			}
			this.栝(ref state, combineAreas);
			if (this.檣() == sg_炝.舔.梶)
			{
				this.cxi = this.cxk;
				base.査(sg_炝.舔.棇);
			}
		}

		/// <summary>
		/// Makes sure cxj is filled. A 棘 value copies cxl, and a 棩 value is left alone. Anything
		/// else is first run through the numeric-only conversion 棩(state), and cxl is then copied
		/// into cxj.
		/// </summary>
		internal void 棘(ref sg_犛.wc state)
		{
			sg_炝.舔 kind = this.棩();
			switch (kind)
			{
			default:
				if (kind != sg_炝.舔.棩)
				{
					this.棩(ref state);
					this.cxj = this.cxl;
				}
				break;
			case sg_炝.舔.棘:
				this.cxj = this.cxl;
				break;
			}
		}

		/// <summary>
		/// Writes the value into an array. Scalar forms go into element (0, 0) of a 1x1 array, and
		/// rectangles are filled by cxq or cxp after 椋 sets the bounds in state. A value already in
		/// 梶 form returns at once. Area lists that cannot be combined, and any 舔 value not listed,
		/// end with #VALUE! set on the base.
		/// </summary>
		internal void 栝(ref sg_犛.wc state, bool combineAreas)
		{
			sg_炝.舔 kind = this.棩();
			switch (kind)
			{
			case sg_炝.舔.栌:
				this.査(1, 1).栌(0, 0).栌(this.ctw);
				return;
			case sg_炝.舔.栿:
				state.査(this.槨());
				return;
			case sg_炝.舔.栝:
				this.査(1, 1).栌(0, 0).栝(ref this.ctx);
				return;
			case sg_炝.舔.栮:
				this.査(1, 1).栌(0, 0).栮(this.ctv);
				return;
			case sg_炝.舔.査:
				this.査(1, 1).栌(0, 0).櫧();
				return;
			case sg_炝.舔.棘:
				this.査(this.cxl.梃(), this.cxl.査()).査(ref state, this.cxl);
				return;
			case sg_炝.舔.棇:
				// Copies only when cxi is a different array from cxk. Either way the 舔 value
				// becomes 梶.
				if (this.cxi != this.cxk)
				{
					this.査(this.cxi.栿(), this.cxi.栌()).栌(this.cxi);
				}
				base.査(sg_炝.舔.梶);
				return;
			case sg_炝.舔.棩:
				this.査(this.cxj.梃(), this.cxj.査()).査(ref state, this.cxj);
				return;
			case sg_炝.舔.桐:
			{
				sg_煘 cell = this.梃(ref state);
				sg_炝.瀕 target = this.査(1, 1).栌(0, 0);
				cell.栌(ref state, target);
				return;
			}
			case sg_炝.舔.桡:
			{
				sg_煘 cell = this.梔(ref state);
				sg_炝.瀕 target = this.査(1, 1).栌(0, 0);
				cell.栌(ref state, target);
				return;
			}
			case sg_炝.舔.桲:
				this.椋(ref state);
				this.cxq.栌(ref state, this);
				return;
			case sg_炝.舔.梃:
				this.椋(ref state);
				this.cxp.査(ref state, this);
				return;
			case sg_炝.舔.梔:
				// Area lists are joined only when combineAreas is set and the first area has at
				// most 2 rows or at most 2 columns.
				if (combineAreas)
				{
					int rows = this.cxo[0].棘();
					int columns = this.cxo[0].桐();
					if (rows <= 2 || columns <= 2)
					{
						// The areas are stacked along the first area's shorter side and must all
						// match it on the other side. Example: areas 1x5, 2x5 and 1x5 stack to a
						// 4x5 array, copied at row offsets 0, 1 and 3. An area 3 columns wide
						// among 5-wide ones clears matches and ends in #VALUE!.
						bool stackRows = rows <= columns;
						int length = stackRows ? rows : columns;
						bool matches = true;
						for (int i = 1; i < this.cxn && matches; i++)
						{
							if (stackRows)
							{
								length += this.cxo[i].棘();
								matches = columns == this.cxo[i].桐();
							}
							else
							{
								length += this.cxo[i].桐();
								matches = rows == this.cxo[i].棘();
							}
						}
						if (matches)
						{
							if (stackRows)
							{
								this.査(length, columns);
							}
							else
							{
								this.査(rows, length);
							}
							int rowOffset = 0;
							int columnOffset = 0;
							for (int j = 0; j < this.cxn; j++)
							{
								// Each area's corners are placed in state before cxq copies that
								// area into cxk at the running offset. rows and columns are
								// recomputed from those corners to advance the offset.
								state.dla = this.cxo[j].梶();
								state.dlc = this.cxo[j].棇();
								rows = state.dlc - state.dla + 1;
								state.dlb = this.cxo[j].栮();
								state.dld = this.cxo[j].栿();
								columns = state.dld - state.dlb + 1;
								this.cxq.査(ref state, this.cxk, rowOffset, columnOffset);
								if (stackRows)
								{
									rowOffset += rows;
								}
								else
								{
									columnOffset += columns;
								}
							}
							return;
						}
					}
				}
				break;
			case sg_炝.舔.梶:
				return;
			}
			base.栌(ref state, SpreadsheetGear.ValueError.Value);
		}

		/// <summary>
		/// Numeric-only conversion: the same as 栮 with numericOnly set to true.
		/// </summary>
		internal void 棩(ref sg_犛.wc state)
		{
			this.栮(ref state, true);
		}

		/// <summary>
		/// Converts the value into the array returned by 栌(rows, columns). state.dmq holds
		/// numericOnly while the conversion runs and gets its earlier value back afterwards, so
		/// nested calls see the flag and the caller's setting survives.
		/// </summary>
		internal void 栮(ref sg_犛.wc state, bool numericOnly)
		{
			bool previous = state.dmq;
			state.dmq = numericOnly;
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				this.栌(1, 1).査(0, 0, this.ctw);
				break;
			case sg_炝.舔.栿:
				state.査(this.槨());
				break;
			case sg_炝.舔.栮:
			case sg_炝.舔.栝:
			case sg_炝.舔.査:
				// Values stored in ctv, ctx or the 査 form become #VALUE! under numericOnly, and
				// 0.0 otherwise.
				if (numericOnly)
				{
					base.栌(ref state, SpreadsheetGear.ValueError.Value);
				}
				else
				{
					this.栌(1, 1).査(0, 0, 0.0);
				}
				break;
			case sg_炝.舔.梶:
				this.cxk.栌(ref state, this.栌(this.cxk.栿(), this.cxk.栌()));
				break;
			case sg_炝.舔.棇:
				this.cxi.栌(ref state, this.栌(this.cxi.栿(), this.cxi.栌()));
				break;
			case sg_炝.舔.棩:
				// If cxj is the same array as cxl, no copy is made and the 舔 value simply switches
				// to 棘.
				if (this.cxj != this.cxl)
				{
					this.栌(this.cxj.梃(), this.cxj.査()).査(this.cxj);
				}
				else
				{
					base.査(sg_炝.舔.棘);
				}
				break;
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, this.栌(1, 1).桡(), 0);
				break;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, this.栌(1, 1).桡(), 0);
				break;
			case sg_炝.舔.桲:
				this.椋(ref state);
				// The array size comes from inclusive bounds: cxf=2, cxg=4, cxb=1, cxc=3 gives
				// 3x3.
				this.cxq.査(ref state, this.栌(this.cxg - this.cxf + 1, this.cxc - this.cxb + 1));
				break;
			case sg_炝.舔.梃:
				this.椋(ref state);
				this.cxp.査(ref state, this.栌(this.cxg - this.cxf + 1, this.cxc - this.cxb + 1));
				break;
			case sg_炝.舔.棘:
				break;
			default:
				base.栌(ref state, SpreadsheetGear.ValueError.Value);
				break;
			}
			state.dmq = previous;
		}

		/// <summary>
		/// Numeric form of the value, following the same routes as the boolean form 棇. The ctv flag
		/// maps to 1.0 or 0.0, and each error outcome returns 0.0 after reporting to state.
		/// </summary>
		internal double 棺(ref sg_犛.wc state)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				return this.ctw;
			case sg_炝.舔.栮:
				if (!this.ctv)
				{
					return 0.0;
				}
				return 1.0;
			case sg_炝.舔.栝:
				return state.栝(ref this.ctx);
			case sg_炝.舔.栿:
				state.査(this.槨());
				return 0.0;
			case sg_炝.舔.査:
				return 0.0;
			case sg_炝.舔.梶:
			{
				sg_炝.瀕 value = state.査(this.cxk);
				if (value != null)
				{
					return value.樬(ref state);
				}
				state.査(SpreadsheetGear.ValueError.NA);
				return 0.0;
			}
			case sg_炝.舔.棘:
				return state.査(this.cxl);
			case sg_炝.舔.棇:
			{
				sg_炝.瀕 value = state.査(this.cxi);
				if (value != null)
				{
					return value.樬(ref state);
				}
				state.査(SpreadsheetGear.ValueError.NA);
				return 0.0;
			}
			case sg_炝.舔.棩:
				return state.査(this.cxj);
			case sg_炝.舔.桐:
				return this.梃(ref state).椾(ref state);
			case sg_炝.舔.桡:
				return this.梔(ref state).椾(ref state);
			case sg_炝.舔.桲:
				return this.梥(ref state).椾(ref state);
			case sg_炝.舔.梃:
				state.査(SpreadsheetGear.ValueError.Ref);
				return 0.0;
			default:
				state.査(SpreadsheetGear.ValueError.Value);
				return 0.0;
			}
		}

		/// <summary>
		/// Copies the bounds into state.dla..dld. Calls into cxq and cxp that follow read them from
		/// there.
		/// </summary>
		internal void 椋(ref sg_犛.wc state)
		{
			state.dla = this.cxf;
			state.dlb = this.cxb;
			state.dlc = this.cxg;
			state.dld = this.cxc;
		}

		/// <summary>
		/// Only a value whose 檣() is 桲 yields its bounds and cxq. Any other value reports #VALUE!
		/// and sets sheet to null, so callers must check for null.
		/// </summary>
		internal void 査(ref sg_犛.wc state, out sg_煩 sheet)
		{
			if (this.檣() == sg_炝.舔.桲)
			{
				state.dla = this.cxf;
				state.dlb = this.cxb;
				state.dlc = this.cxg;
				state.dld = this.cxc;
				sheet = this.cxq;
				return;
			}
			state.査(SpreadsheetGear.ValueError.Value);
			sheet = null;
		}

		/// <summary>
		/// Single-rectangle values ignore index and build the area from the bounds. Area lists
		/// return cxo[index] without a range check. Any other value gets a default area.
		/// </summary>
		internal void 査(out sg_瘱 area, int index)
		{
			switch (this.棩())
			{
			case sg_炝.舔.桲:
			case sg_炝.舔.梃:
				area = new sg_瘱(this.cxf, (int)this.cxb, this.cxg, (int)this.cxc);
				return;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				area = this.cxo[index];
				return;
			}
			area = default(sg_瘱);
		}

		/// <summary>
		/// Only 桡 and 梃 values ask cxp. Others return false without calling cxp.
		/// </summary>
		internal bool 査(ref sg_犛.wc state, ref int rows, ref int columns)
		{
			sg_炝.舔 kind = this.棩();
			return (kind == sg_炝.舔.桡 || kind == sg_炝.舔.梃) && this.cxp.査(ref state, ref rows, ref columns);
		}

		/// <summary>
		/// Resolves the value into this object itself. The 舔 values 栌, 栮, 栝, 栿 and 査 are not
		/// matched and leave the object as it is.
		/// </summary>
		internal void 検(ref sg_犛.wc state)
		{
			switch (this.棩())
			{
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.梶:
				state.査(this.cxk, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.棘:
				base.栌(state.査(this.cxl));
				return;
			case sg_炝.舔.棇:
				state.査(this.cxi, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.棩:
				base.栌(state.査(this.cxj));
				return;
			case sg_炝.舔.桲:
				this.梥(ref state).栌(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.梃:
				base.栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				base.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
		}

		/// <summary>
		/// Like 検, except that a 桲 value is set to #VALUE! instead of being read through 梥.
		/// </summary>
		internal void 椭(ref sg_犛.wc state)
		{
			switch (this.棩())
			{
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.梶:
				state.査(this.cxk, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.棘:
				base.栌(state.査(this.cxl));
				return;
			case sg_炝.舔.棇:
				state.査(this.cxi, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.棩:
				base.栌(state.査(this.cxj));
				return;
			case sg_炝.舔.桲:
				base.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			case sg_炝.舔.梃:
				base.栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				base.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
		}

		/// <summary>
		/// Like 検, but cells hand themselves over with 栝 rather than 栌.
		/// </summary>
		internal void 椾(ref sg_犛.wc state)
		{
			switch (this.棩())
			{
			case sg_炝.舔.桐:
				this.梃(ref state).栝(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栝(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.梶:
				state.査(this.cxk, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.棘:
				base.栌(state.査(this.cxl));
				return;
			case sg_炝.舔.棇:
				state.査(this.cxi, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.棩:
				base.栌(state.査(this.cxj));
				return;
			case sg_炝.舔.桲:
				this.梥(ref state).栝(ref state, (sg_炝.瀕)this);
				return;
			case sg_炝.舔.梃:
				base.栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				base.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
		}

		/// <summary>
		/// Copies the value into another 臲. A 桲 value is read through 梥.
		/// </summary>
		internal void 栝(ref sg_犛.wc state, sg_炝.臲 target)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				((sg_炝.瀕)target).栌(this.ctw);
				return;
			case sg_炝.舔.栮:
				target.栮(this.橰());
				return;
			case sg_炝.舔.栝:
				((sg_炝.瀕)target).栝(ref this.ctx);
				return;
			case sg_炝.舔.栿:
				((sg_炝.瀕)target).栌(ref state, this.槨());
				return;
			case sg_炝.舔.査:
				target.欼();
				return;
			case sg_炝.舔.梶:
				state.査(this.cxk, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.棘:
				((sg_炝.瀕)target).栌(state.査(this.cxl));
				return;
			case sg_炝.舔.棇:
				state.査(this.cxi, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.棩:
				((sg_炝.瀕)target).栌(state.査(this.cxj));
				return;
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.桲:
				this.梥(ref state).栌(ref state, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.梃:
				((sg_炝.瀕)target).栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
				((sg_炝.瀕)target).栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			case sg_炝.舔.梥:
			{
				// The index comes from state.栌, given the 棘() and 桐() of the entry at cxo[cxn]. If
				// state.槨() then holds, the target gets cxq and the chosen area. Otherwise
				// target.橎 is called.
				int index = state.栌(this.cxo[this.cxn].棘(), this.cxo[this.cxn].桐());
				if (state.槨())
				{
					target.査(this.cxq, ref this.cxo[index]);
					return;
				}
				target.橎(ref state);
				return;
			}
			default:
				((sg_炝.瀕)target).栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
		}

		/// <summary>
		/// Same as the other copy into a 臲, except that a 桲 value is read through 梶, the
		/// cell-picking method at the top of this class.
		/// </summary>
		internal void 栮(ref sg_犛.wc state, sg_炝.臲 target)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				((sg_炝.瀕)target).栌(this.ctw);
				return;
			case sg_炝.舔.栮:
				target.栮(this.橰());
				return;
			case sg_炝.舔.栝:
				((sg_炝.瀕)target).栝(ref this.ctx);
				return;
			case sg_炝.舔.栿:
				((sg_炝.瀕)target).栌(ref state, this.槨());
				return;
			case sg_炝.舔.査:
				target.欼();
				return;
			case sg_炝.舔.梶:
				state.査(this.cxk, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.棘:
				((sg_炝.瀕)target).栌(state.査(this.cxl));
				return;
			case sg_炝.舔.棇:
				state.査(this.cxi, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.棩:
				((sg_炝.瀕)target).栌(state.査(this.cxj));
				return;
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.桲:
				this.梶(ref state).栌(ref state, (sg_炝.瀕)target);
				return;
			case sg_炝.舔.梃:
				((sg_炝.瀕)target).栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
				((sg_炝.瀕)target).栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			case sg_炝.舔.梥:
			{
				int index = state.栌(this.cxo[this.cxn].棘(), this.cxo[this.cxn].桐());
				if (state.槨())
				{
					target.査(this.cxq, ref this.cxo[index]);
					return;
				}
				target.橎(ref state);
				return;
			}
			default:
				((sg_炝.瀕)target).栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
		}

		/// <summary>
		/// Copies into a plain 瀕. Unlike the 臲 overloads, both area-list forms give #VALUE! here.
		/// </summary>
		internal void 栌(ref sg_犛.wc state, sg_炝.瀕 target)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				target.栌(this.ctw);
				return;
			case sg_炝.舔.栮:
				target.栮(this.橰());
				return;
			case sg_炝.舔.栝:
				target.栝(ref this.ctx);
				return;
			case sg_炝.舔.栿:
				target.栌(ref state, this.槨());
				return;
			case sg_炝.舔.査:
				target.欼();
				return;
			case sg_炝.舔.梶:
				state.査(this.cxk, target);
				return;
			case sg_炝.舔.棘:
				target.栌(state.査(this.cxl));
				return;
			case sg_炝.舔.棇:
				state.査(this.cxi, target);
				return;
			case sg_炝.舔.棩:
				target.栌(state.査(this.cxj));
				return;
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, target);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, target);
				return;
			case sg_炝.舔.桲:
				this.梥(ref state).栌(ref state, target);
				return;
			case sg_炝.舔.梃:
				target.栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
				target.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			case sg_炝.舔.梥:
				target.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			default:
				target.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			}
		}

		/// <summary>
		/// Grows the bounds so that the cell at the given offset from the top-left is inside them.
		/// Only 桐 and 桲 values qualify, and 桐 first calls 概. The end row and column only ever grow:
		/// with rows 3..5, offset 4 makes cxg 7, while offset 1 leaves it at 5.
		/// </summary>
		internal bool 栝(ref sg_犛.wc state, int rowOffset, int columnOffset)
		{
			sg_炝.舔 kind = this.棩();
			if (kind == sg_炝.舔.桐)
			{
				this.概(ref state);
			}
			else if (kind != sg_炝.舔.桲)
			{
				return false;
			}
			// If sg_略.査 rejects the corner and offset pair, the method returns false and the
			// bounds are untouched.
			if (!sg_略.査(this.cxf, (int)this.cxb, this.cxf + rowOffset, this.cxb + columnOffset))
			{
				return false;
			}
			if (this.cxf + rowOffset > this.cxg)
			{
				this.cxg = this.cxf + rowOffset;
			}
			if (this.cxb + columnOffset > this.cxc)
			{
				// cxc is stored as a short, hence the cast back.
				this.cxc = (short)(this.cxb + columnOffset);
			}
			return true;
		}

		/// <summary>
		/// Copies the element at (row, column) into target. Scalar values ignore the position.
		/// Arrays index cxk, cxi, cxl or cxj. 桲 uses the offset cell from 査(state, row, column).
		/// Any 舔 value not listed leaves target untouched.
		/// </summary>
		internal void 査(ref sg_犛.wc state, int row, int column, sg_炝.瀕 target)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				target.栌(this.ctw);
				return;
			case sg_炝.舔.栮:
				target.栮(this.橰());
				return;
			case sg_炝.舔.栝:
				// When target is this object, the ctx copy is skipped because the value is already
				// in place.
				if (target != this)
				{
					target.栝(ref this.ctx);
				}
				return;
			case sg_炝.舔.栿:
				target.栌(ref state, this.槨());
				return;
			case sg_炝.舔.査:
				target.櫧();
				return;
			case sg_炝.舔.梶:
				this.cxk.栌(row, column).栝(ref state, target);
				return;
			case sg_炝.舔.棘:
				target.栌(this.cxl.査(row, column));
				return;
			case sg_炝.舔.棇:
				this.cxi.栌(row, column).栝(ref state, target);
				return;
			case sg_炝.舔.棩:
				target.栌(this.cxj.査(row, column));
				return;
			case sg_炝.舔.桐:
				this.梃(ref state).栌(ref state, target);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栌(ref state, target);
				return;
			case sg_炝.舔.桲:
				this.査(ref state, row, column).栌(ref state, target);
				return;
			case sg_炝.舔.梃:
				target.栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				target.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Same element copy as 査(state, row, column, target), except that cells hand themselves
		/// over with 栝 rather than 栌.
		/// </summary>
		internal void 栌(ref sg_犛.wc state, int row, int column, sg_炝.瀕 target)
		{
			switch (this.棩())
			{
			case sg_炝.舔.栌:
				target.栌(this.ctw);
				return;
			case sg_炝.舔.栮:
				target.栮(this.橰());
				return;
			case sg_炝.舔.栝:
				if (target != this)
				{
					target.栝(ref this.ctx);
				}
				return;
			case sg_炝.舔.栿:
				target.栌(ref state, this.槨());
				return;
			case sg_炝.舔.査:
				target.櫧();
				return;
			case sg_炝.舔.梶:
				this.cxk.栌(row, column).栝(ref state, target);
				return;
			case sg_炝.舔.棘:
				target.栌(this.cxl.査(row, column));
				return;
			case sg_炝.舔.棇:
				this.cxi.栌(row, column).栝(ref state, target);
				return;
			case sg_炝.舔.棩:
				target.栌(this.cxj.査(row, column));
				return;
			case sg_炝.舔.桐:
				this.梃(ref state).栝(ref state, target);
				return;
			case sg_炝.舔.桡:
				this.梔(ref state).栝(ref state, target);
				return;
			case sg_炝.舔.桲:
				this.査(ref state, row, column).栝(ref state, target);
				return;
			case sg_炝.舔.梃:
				target.栌(ref state, SpreadsheetGear.ValueError.Ref);
				return;
			case sg_炝.舔.梔:
			case sg_炝.舔.梥:
				target.栌(ref state, SpreadsheetGear.ValueError.Value);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Resolves the value into this object and returns a success flag. Array, error and area
		/// forms return true. Cell forms return what the cell's 査 reports. Scalar values, and any 舔
		/// value not listed, return true with nothing changed.
		/// </summary>
		internal bool 楏(ref sg_犛.wc state)
		{
			sg_炝.舔 kind = this.棩();
			if (kind != sg_炝.舔.栌 && kind != sg_炝.舔.栿 && kind != sg_炝.舔.栮 && kind != sg_炝.舔.査)
			{
				switch (kind)
				{
				case sg_炝.舔.梶:
					state.査(this.cxk, (sg_炝.瀕)this);
					return true;
				case sg_炝.舔.棘:
					base.栌(state.査(this.cxl));
					return true;
				case sg_炝.舔.棇:
					state.査(this.cxi, (sg_炝.瀕)this);
					return true;
				case sg_炝.舔.棩:
					base.栌(state.査(this.cxj));
					return true;
				case sg_炝.舔.桐:
					return this.梃(ref state).査(ref state, (sg_炝.瀕)this);
				case sg_炝.舔.桡:
					return this.梔(ref state).査(ref state, (sg_炝.瀕)this);
				case sg_炝.舔.桲:
					return this.梥(ref state).査(ref state, (sg_炝.瀕)this);
				case sg_炝.舔.梃:
					base.栌(ref state, SpreadsheetGear.ValueError.Ref);
					return true;
				case sg_炝.舔.梔:
				case sg_炝.舔.梥:
					base.栌(ref state, SpreadsheetGear.ValueError.Value);
					return true;
				}
			}
			return true;
		}
	}
}
