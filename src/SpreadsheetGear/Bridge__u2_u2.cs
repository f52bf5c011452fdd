/*
 * Stores a sheet's cell values as an array of per-column sg_煘 objects (com) and routes single-cell
 * and range operations to them. Reads check the column index against com and return a default when
 * the column is not stored: null, false, the shared fallback column cop, or a fixed number. Reads
 * therefore never grow the array. Writes go through 榓, which grows com through 榤 first. Range
 * methods take a sg_犛.wc whose dla/dlc are the row bounds and dlb/dld the column bounds; most
 * clamp dld to the stored columns and advance dlb in place, so the range is consumed by the call.
 * A static instance cog holds the error values that the static ValueError lookup reads back.
 */
using System;
using System.Reflection;
using SpreadsheetGear.Advanced.Cells;
using SS = SpreadsheetGear;

namespace SpreadsheetGear
{
	internal partial class sg_炌 : sg_煩, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_瑷, ITab, sg_獸<sg_炌>
	{
		private enum mk
		{
			査,
			栌,
			栝,
			栮
		}

		[Flags()]
		private enum ml
		{
			/// <summary>
			/// Single-bit flags; 査 = 0 means no bit is set.
			/// </summary>
			査 = 0,
			栌 = 1,
			栝 = 2,
			栮 = 4,
			栿 = 8,
			桐 = 16,
			桡 = 32,
			桲 = 64,
			梃 = 128,
			梔 = 256
		}

		private enum mm
		{
			査 = 0,
			栌 = 1,
			栝 = 2,
			栮 = 3,
			栿 = 4,
			桐 = 5,
			桡 = 6
		}

		private struct mn
		{
			internal int 査;
			internal int 栌;
			internal int 栝;
			internal short 栮;
		}

		[Flags()]
		private enum mo
		{
			査 = 1,
			栌 = 2
		}

		internal enum mp
		{
			査,
			栌,
			栝,
			栮,
			栿,
			桐
		}

		[Flags()]
		internal enum ql : ushort
		{
			/// <summary>
			/// 査 covers the low three bits (7), and 桡 = 7 + 8 + 16 + 32 + 64 + 128 = 255 is every
			/// other member combined.
			/// </summary>
			査 = 7,
			栌 = 8,
			栝 = 16,
			栮 = 32,
			栿 = 64,
			桐 = 128,
			桡 = 255
		}

		[Flags()]
		internal enum qm : ushort
		{
			/// <summary>
			/// Same layout as ql with one more bit, so 桲 = 7 + 8 + 16 + 32 + 64 + 128 + 256 = 511
			/// is the union of all other members.
			/// </summary>
			査 = 7,
			栌 = 8,
			栝 = 16,
			栮 = 32,
			栿 = 64,
			桐 = 128,
			桡 = 256,
			桲 = 511
		}

		internal enum qr
		{
			査 = 0,
			栌 = 1,
			栝 = 2
		}
	}

	/// <summary>
	/// Any column index past com maps to the one shared column cop, built with index 16384, so
	/// reads of unstored columns all see the same empty column.
	/// </summary>
	[DefaultMember("Item")]
	internal class sg_煩 : sg_痭
	{
		/// <summary>
		/// Drops trailing columns whose 梃() is 0, then calls 梶() on every column kept. For example,
		/// if com has length 5 and columns 3 and 4 report 0, com shrinks to length 3.
		/// </summary>
		internal void 洩()
		{
			int count = this.com.Length;
			for (; (count != 0) && (this.com[(count - 1)].梃() == 0); count = (count - 1))
			{
			}
			if ((count < this.com.Length))
			{
				Array.Resize<sg_煘>(ref this.com, count);
			}
			for (int i = 0; (i < this.com.Length); i = i + 1)
			{
				this.com[i].梶();
			}
		}

		internal static readonly sg_煩 cog;

		/// <summary>
		/// cog must be assigned before RegisterError runs, because RegisterError writes into it.
		/// Each error is stored at row (int)error - 1, column 0, which is where the static
		/// ValueError lookup reads it. Rows 0 and 1 of column 1 get false and true.
		/// </summary>
		static sg_煩()
		{
			cog = new sg_煩(new sg_督());
			RegisterError(ValueError.Null);
			RegisterError(ValueError.Div0);
			RegisterError(ValueError.Value);
			RegisterError(ValueError.Ref);
			RegisterError(ValueError.Name);
			RegisterError(ValueError.Num);
			RegisterError(ValueError.NA);
			cog.桲(0, 1, false);
			cog.桲(1, 1, true);
		}

		internal sg_督 coh;

		internal sg_皨 coi;

		internal sg_灻 coj;

		internal sg_炌 cok;

		internal sg_煘[] com;

		internal sg_煘 cop;

		protected static sg_煘[] 梔 = new sg_煘[0];

		protected int con = 65536;

		/// <summary>
		/// Preferred column-array size passed to the growth rule when com is enlarged.
		/// </summary>
		protected int coo = 256;

		/// <summary>
		/// Used only for cog: it sets the owner but no sheet, worksheet or coi.
		/// </summary>
		protected sg_煩(sg_督 owner)
		{
			this.cop = new sg_煘(this, 16384);
			this.coh = owner;
			this.com = sg_煩.梔;
		}

		/// <summary>
		/// cok is set only when this instance is a sg_炌. Worksheets take coi from the sheet, while
		/// other instances create their own sg_皨.
		/// </summary>
		internal sg_煩(sg_灻 sheet, sg_痾 info) : 
				base(sheet.bpy, info, sg_瘏.栝, sg_瘏.栌)
		{
			this.cop = new sg_煘(this, 16384);
			this.coh = sheet.bpy;
			this.coj = sheet;
			this.cok = (this as sg_炌);
			if ((this.cok != null))
			{
				this.coi = sheet.橰();
			}
			else
			{
				this.coi = new sg_皨(this.coh);
			}
			this.com = sg_煩.梔;
		}

		/// <summary>
		/// Never returns null: any column past com maps to cop.
		/// </summary>
		internal sg_煘 概(int column)
		{
			sg_煘[] columns = this.com;
			if ((column < columns.Length))
			{
				return (columns[column]);
			}
			return this.cop;
		}

		internal sg_煘.vi 槆(int row, int column)
		{
			sg_煘[] columns = this.com;
			if ((column < columns.Length))
			{
				return (columns[column].梥(row));
			}
			return sg_煘.vi.査();
		}

		internal bool 査(int row, int column, ref sg_煘.vh value)
		{
			sg_煘[] columns = this.com;
			return ((column < columns.Length) && (columns[column].査(row, ref value)));
		}

		internal sg_炝.sw 槗(int row, int column)
		{
			sg_煘[] columns = this.com;
			if ((column < columns.Length))
			{
				return (columns[column].梶(row));
			}
			return null;
		}

		internal bool 査(int row, int column, sg_炝.瀕 value, bool option)
		{
			if ((column < this.com.Length))
			{
				return (this.com[column].査(row, value, option));
			}
			value.櫧();
			return false;
		}

		internal void 査(int row, int column, sg_炝.瀕 value)
		{
			if ((column < this.com.Length))
			{
				this.com[column].査(row, value);
			}
		}

		internal bool 査(int row, int column, ref double value, bool option)
		{
			return (column < this.com.Length) && (this.com[column].査(row, ref value, option));
		}

		/// <summary>
		/// Copies rowCount × columnCount cells from (row, column) into target at (targetRow,
		/// targetColumn). Trailing source columns past com, or whose 栝 over row..lastRow is false,
		/// are skipped, so target only grows as far as needed. New target columns get their own
		/// index. Example: column 2, columnCount 5 and com.Length 4 clamp lastColumn to 3; if
		/// column 3's 栝 is false, only column 2 is copied.
		/// </summary>
		internal void 査(int row, int column, ref sg_煘[] target, int targetRow, int targetColumn, int rowCount, int columnCount)
		{
			int lastColumn = column + columnCount - 1;
			int lastRow = row + rowCount - 1;
			if ((lastColumn >= this.com.Length))
			{
				lastColumn = (this.com.Length - 1);
			}
			for (; (lastColumn >= column) && (this.com[lastColumn].栝(row, lastRow) == false); lastColumn = (lastColumn - 1))
			{
			}
			if ((column <= lastColumn))
			{
				int lastTarget = targetColumn + (lastColumn - column);
				int targetLength = ((target == null) ? 0 : target.Length);
				if ((lastTarget >= targetLength))
				{
					Array.Resize<sg_煘>(ref target, (lastTarget + 1));
					for (; (targetLength <= lastTarget); targetLength = (targetLength + 1))
					{
						target[targetLength] = new sg_煘(this, targetLength);
					}
				}
				do
				{
					target[targetColumn].査(this.com[column], row, targetRow, rowCount, true);
					targetColumn = (targetColumn + 1);
				}while ((++column <= lastColumn));
			}
		}

		/// <summary>
		/// A cell whose dev is vl.栿 aimed at an unstored column returns early, so it never grows
		/// com. Any other cell grows the array through 榤.
		/// </summary>
		internal void 査(ref sg_煘.vm cell, int row, int column, bool option1, bool option2, bool option3)
		{
			sg_煘[] columns = this.com;
			if ((column >= columns.Length))
			{
				if ((cell.dev == sg_煘.vl.栿))
				{
					return;
				}
				columns = this.榤(column);
			}
			columns[column].査(row, ref cell, option1, option2, option3);
		}

		/// <summary>
		/// For an unstored column, dev is set to vl.栿 and false is returned.
		/// </summary>
		internal bool 査(ref sg_煘.vm cell, int row, int column)
		{
			sg_煘[] columns = this.com;
			if ((column < columns.Length))
			{
				return (columns[column].査(ref cell, row));
			}
			cell.dev = sg_煘.vl.栿;
			return false;
		}

		internal SS.Advanced.Cells.IValue 槨(int row, int column)
		{
			sg_煘[] columns = this.com;
			if ((column < columns.Length))
			{
				return (columns[column].棩(row));
			}
			return null;
		}

		/// <summary>
		/// Counts the columns at the right end of firstColumn..lastColumn whose 栝 over the row span
		/// is false, counting every column past com. Example: lastColumn 10, com.Length 5, columns
		/// 4 and 3 false, column 2 true gives 10 - 2 = 8. If no column is true, the result is
		/// lastColumn - firstColumn + 1.
		/// </summary>
		internal int 棘(int row, int firstColumn, int lastRow, int lastColumn)
		{
			sg_煘[] columns = this.com;
			int length = columns.Length;
			int column = lastColumn;
			if ((column >= length))
			{
				column = (length - 1);
			}
			for (; (column >= firstColumn) && (columns[column].栝(row, lastRow) == false); column = (column - 1))
			{
			}
			return (lastColumn - column);
		}

		internal int 洺()
		{
			return this.com.Length;
		}

		/// <summary>
		/// After this, com is null, so every other member here that reads com.Length or indexes com
		/// would throw.
		/// </summary>
		internal void 测()
		{
			base.査(sg_痋.dui, 0);
			this.com = null;
			this.coh = null;
			this.coi = null;
			this.coj = null;
			this.cok = null;
		}

		internal int 槹(int row, int column)
		{
			if ((column < this.com.Length))
			{
				return (this.com[column].桲(row));
			}
			return 1048576;
		}

		internal bool 樊(int row, int column)
		{
			return (column < this.com.Length) && (this.com[column].梃(row));
		}

		/// <summary>
		/// When notify is set and cok.欫() is true, the stored slot is passed to cok.棘(row, column).
		/// The slot is found by 桡(row) in the column's ddi.awu.
		/// </summary>
		internal void 査(int row, int column, double value, bool notify)
		{
			sg_煘 target = this.榓(column)[column];
			target.査(row, value, true);
			if ((notify && this.cok.欫()))
			{
				this.cok.棘(row, column).査(ref target.ddi.awu[target.桡(row)]);
			}
		}

		/// <summary>
		/// Normalises before storing. NaN fails the &lt;= MaxValue test after Math.Abs, so NaN and
		/// infinities become ValueError.Num. Magnitudes below 2.2250738585072014E-308, the smallest
		/// normal double, are stored as 0, which covers subnormals. Only the normal path notifies.
		/// Example: 1e-310 is stored as 0.
		/// </summary>
		internal void 栌(int row, int column, double value, bool notify)
		{
			sg_煘 target = this.榓(column)[column];
			double magnitude = Math.Abs(value);
			if ((magnitude <= double.MaxValue))
			{
				if ((magnitude >= 2.2250738585072014E-308))
				{
					target.査(row, value, true);
					if ((notify && this.cok.欫()))
					{
						this.cok.棘(row, column).査(ref target.ddi.awu[target.桡(row)]);
					}
				}
				else
				{
					target.査(row, 0d, true);
				}
			}
			else
			{
				target.査(row, ValueError.Num, true);
			}
		}

		internal void 桡(int row, int column, int value)
		{
			this.榓(column)[column].栌(row, value, true);
		}

		internal void 桲(int row, int column, int value)
		{
			this.榓(column)[column].査(row, value, true);
		}

		/// <summary>
		/// The value is registered with coi against the target column before it is stored.
		/// </summary>
		internal void 梃(int row, int column, int value)
		{
			sg_煘 target = this.榓(column)[column];
			this.coi.査(value, target, row);
			target.栌(row, value, true);
		}

		internal void 栌(int row, int column, ValueError value)
		{
			this.榓(column)[column].査(row, value, true);
		}

		internal void 桲(int row, int column, bool value)
		{
			this.榓(column)[column].査(row, value, true);
		}

		/// <summary>
		/// Starts the total with rowCount × columnCount for the part past com, using Math.Max so a
		/// range starting beyond com counts only its own columns, then clamps dld. Example: rows
		/// 0..9, columns 3..20 and com.Length 8 give 10 × (20 - 8 + 1) = 130, and dld becomes 7.
		/// Single-row ranges go through range.dkp per column; multi-row ranges ask each column.
		/// </summary>
		internal double 査(ref sg_犛.wc range)
		{
			double total = 0;
			if ((range.dld >= this.com.Length))
			{
				total = ((double)(range.dlc - range.dla + 1) * (double)(range.dld - Math.Max(this.com.Length, range.dlb) + 1));
				range.dld = this.com.Length - 1;
			}
			if ((range.dla == range.dlc))
			{
				while ((range.dlb <= range.dld))
				{
					total = total + range.dkp.査(this.com[range.dlb], range.dla).栝(ref range);
					range.dlb = (range.dlb + 1);
				}
			}
			else
			{
				while ((range.dlb <= range.dld))
				{
					total = total + this.com[range.dlb].査(ref range);
					range.dlb = (range.dlb + 1);
				}
			}
			return total;
		}

		/// <summary>
		/// The segmented path is taken when the worksheet's dmk.椾 is already set, or gets set
		/// because dmk.楠 is set and 棺() is true. On that path each column is handled in row
		/// segments: worksheet.査 writes the next segment of first..last into dla/dlc until it
		/// returns false, and position resumes after dlc. Otherwise each column gets the whole row
		/// span, or the single row through dkp.
		/// </summary>
		internal void 栌(ref sg_犛.wc range)
		{
			sg_炌 worksheet = this.cok;
			if ((worksheet != null))
			{
				worksheet.沲();
				if ((range.dmk.椾 == false))
				{
					if ((range.dmk.楠 && (worksheet.棺() == true)))
					{
						range.dmk.椾 = true;
					}
					else
					{
						worksheet = null;
					}
				}
			}
			if ((range.dld > (this.com.Length - 1)))
			{
				range.dld = (this.com.Length - 1);
			}
			if ((worksheet == null))
			{
				if ((range.dla == range.dlc))
				{
					while ((range.dlb <= range.dld))
					{
						range.dkp.査(this.com[range.dlb], range.dla).栿(ref range);
						range.dlb += 1;
					}
				}
				else
				{
					while ((range.dlb <= range.dld))
					{
						this.com[range.dlb].桐(ref range);
						range.dlb = (range.dlb + 1);
					}
				}
			}
			else
			{
				int first = range.dla;
				int last = range.dlc;
				while ((range.dlb <= range.dld))
				{
					int position = first;
					while ((position <= last) && worksheet.査(position, last, ref range.dla, ref range.dlc))
					{
						this.com[range.dlb].桐(ref range);
						position = (range.dlc + 1);
					}
					range.dlb += 1;
				}
			}
		}

		internal void 栝(ref sg_犛.wc range)
		{
			if ((range.dld >= this.com.Length))
			{
				range.dld = (this.com.Length - 1);
			}
			if ((range.dla == range.dlc))
			{
				while ((range.dlb <= range.dld))
				{
					range.dkp.査(this.com[range.dlb], range.dla).栌(ref range);
					range.dlb = (range.dlb + 1);
				}
			}
			else
			{
				while ((range.dlb <= range.dld))
				{
					this.com[range.dlb].栮(ref range);
					range.dlb = (range.dlb + 1);
				}
			}
		}

		internal void 栮(ref sg_犛.wc range)
		{
			sg_煩.査(ref range, this.com);
		}

		/// <summary>
		/// range.氪() and range.毦() bracket the per-column loop. value is taken once from range.棩()
		/// and shared by every column. The upper bound is clamped locally, so range.dld is left
		/// unchanged.
		/// </summary>
		internal void 査(ref sg_犛.wc range, ref sg_炝.殑 state)
		{
			int last = Math.Min(range.dld, (this.com.Length - 1));
			range.氪();
			sg_炝.臲 value = range.棩();
			for (int column = range.dlb; (column <= last); column = (column + 1))
			{
				this.com[column].査(ref range, value, ref state);
			}
			range.毦();
		}

		/// <summary>
		/// Works like the instance overload but on a caller-supplied column array. The mode passed
		/// to each column is range.dmk.crc cast to sg_炝.rq.
		/// </summary>
		internal static void 査(ref sg_犛.wc range, sg_煘[] columns)
		{
			int last = Math.Min(range.dld, (columns.Length - 1));
			range.氪();
			sg_炝.臲 value = range.棩();
			sg_炝.rq mode = (sg_炝.rq)(range.dmk.crc);
			for (int column = range.dlb; (column <= last); column = (column + 1))
			{
				columns[column].査(ref range, value, mode);
			}
			range.毦();
		}

		internal void 査(int row, int column, int value, bool option)
		{
			if ((column < this.com.Length))
			{
				this.com[column].栝(row, value, option);
			}
		}

		internal void 栿(ref sg_犛.wc range)
		{
			foreach (sg_煘 column in this.com)
			{
				column.概(ref range);
			}
		}

		/// <summary>
		/// offset starts at source.桲() and moves on by source.栌() per column. For a column past
		/// com, range.栌 receives a count. In the single-row case the count is the number of
		/// remaining columns and the method returns at once. In the multi-row case it is the row
		/// count, given once per missing column.
		/// </summary>
		internal void 査(ref sg_犛.wc range, sg_疘 source)
		{
			int offset = source.桲();
			if ((range.dla == range.dlc))
			{
				while ((range.dlb <= range.dld))
				{
					if ((range.dlb < this.com.Length))
					{
						range.dkp.査(this.com[range.dlb], range.dla).栌(ref range, source.桡(), offset);
					}
					else
					{
						range.栌(source.桡(), offset, range.dld - range.dlb + 1);
						return;
					}
					offset = (offset + source.栌());
					range.dlb = (range.dlb + 1);
				}
			}
			else
			{
				while ((range.dlb <= range.dld))
				{
					if ((range.dlb < this.com.Length))
					{
						this.com[range.dlb].査(ref range, source.桡(), offset);
					}
					else
					{
						range.栌(source.桡(), offset, range.dlc - range.dla + 1);
					}
					offset = (offset + source.栌());
					range.dlb = (range.dlb + 1);
				}
			}
		}

		/// <summary>
		/// Sizes value to the range's rows × columns, then fills value.梔() starting at its top-left
		/// (0, 0).
		/// </summary>
		internal void 栌(ref sg_犛.wc range, sg_炝.臲 value)
		{
			value.査(range.dlc - range.dla + 1, range.dld - range.dlb + 1);
			this.査(ref range, value.梔(), 0, 0);
		}

		/// <summary>
		/// For a worksheet, tracker gets the bounds first. When direct is set, the whole range then
		/// goes to the worksheet and 栌 is skipped.
		/// </summary>
		internal void 査(ref sg_犛.wc range, sg_炝.臲 value, sg_當 tracker, bool direct)
		{
			sg_炌 worksheet = this.cok;
			if ((worksheet != null))
			{
				tracker.査(worksheet, range.dla, range.dlb, range.dlc, range.dld);
				if (direct)
				{
					worksheet.査(ref range, value);
					return;
				}
			}
			this.栌(ref range, value);
		}

		/// <summary>
		/// Columns past com are handled first from the right end, each by range.査 at targetColumn +
		/// (dld - dlb), decreasing dld until it falls inside com. Stored columns then map to
		/// targetColumn + (column - dlb). Example: dlb 2, dld 6 and com.Length 5 send column 6 to
		/// targetColumn + 4 and column 5 to targetColumn + 3, then columns 2..4.
		/// </summary>
		internal void 査(ref sg_犛.wc range, sg_炝.舃 target, int targetRow, int targetColumn)
		{
			while (((range.dld >= this.com.Length) == true) && (range.dld >= range.dlb))
			{
				range.査(target, targetRow, targetColumn + (range.dld - range.dlb), range.dlc - range.dla + 1);
				range.dld = range.dld - 1;
			}
			for (int column = range.dlb; (column <= range.dld); column = (column + 1))
			{
				this.com[column].査(ref range, target, targetRow, targetColumn + (column - range.dlb));
			}
		}

		internal object 樛(int row, int column)
		{
			if ((column < this.com.Length))
			{
				return (this.com[column].棇(row));
			}
			return null;
		}

		internal bool 栝(ref sg_犛.wc range, sg_炝.臲 value)
		{
			return sg_煩.査(ref range, this.com, value);
		}

		/// <summary>
		/// Resumable walk: the first column starts at row value.cxe and every later column at
		/// value.cxf, running through value.cxg. When a column returns false, its index is saved in
		/// value.cxa so a later call restarts there, and false is returned. True means every stored
		/// column up to value.cxc finished.
		/// </summary>
		internal static bool 査(ref sg_犛.wc range, sg_煘[] columns, sg_炝.臲 value)
		{
			range.dla = value.cxe;
			range.dlc = value.cxg;
			for (int last = Math.Min(value.cxc, (columns.Length - 1)), column = value.cxa; (column <= last); column = (column + 1))
			{
				if ((columns[column].栝(ref range, value) == false))
				{
					value.cxa = (short)(column);
					return false;
				}
				range.dla = value.cxf;
			}
			return true;
		}

		internal void 桐(ref sg_犛.wc range)
		{
			if ((range.dld >= this.com.Length))
			{
				range.dld = (this.com.Length - 1);
			}
			if ((range.dla == range.dlc))
			{
				while ((range.dlb <= range.dld))
				{
					range.dkp.査(this.com[range.dlb], range.dla).棩(ref range);
					range.dlb = (range.dlb + 1);
				}
			}
			else
			{
				while ((range.dlb <= range.dld))
				{
					this.com[range.dlb].棘(ref range);
					range.dlb = (range.dlb + 1);
				}
			}
		}

		/// <summary>
		/// A last column past com is clamped to com.Length, one past the last stored index, which 概
		/// serves with cop. The last row is likewise clamped to the column's 梃(). Neither clamp
		/// goes below the area's first column or row. The first false from the visitor stops the
		/// walk.
		/// </summary>
		internal bool 査(sg_瘱 area, sg_炌.nx.ny visitor)
		{
			int lastColumn = area.栿();
			if ((lastColumn >= this.com.Length))
			{
				lastColumn = this.com.Length;
				if ((lastColumn < area.栮()))
				{
					lastColumn = area.栮();
				}
			}
			for (int column = area.栮(); (column <= lastColumn); column = (column + 1))
			{
				sg_煘 current = this.概(column);
				int lastRow = area.棇();
				if ((lastRow >= current.梃()))
				{
					lastRow = current.梃();
					if ((lastRow < area.梶()))
					{
						lastRow = area.梶();
					}
				}
				for (int row = area.梶(); (row <= lastRow); row = (row + 1))
				{
					if ((visitor.査(current, row) == false))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes each run of horizontally adjacent values in a row as one record and returns the
		/// record count. Columns are capped at 256 and rows at 65536. columnLimit drops trailing
		/// columns whose 梃() is at most the current row, and firstColumn moves past a leading
		/// column once the row passes its 梃(). Example: values in columns 1..3 of row 4 give one
		/// record holding 3, 1, 4 and three tagged entries.
		/// </summary>
		internal int 桐(sg_烲 writer)
		{
			int recordCount = 0;
			int rowLimit = 0;
			sg_煘[] columns = this.com;
			int columnLimit = Math.Min(columns.Length, 256);
			for (int column = 0; (column < columnLimit); column = (column + 1))
			{
				if ((columns[column].梃() > rowLimit))
				{
					rowLimit = columns[column].梃();
				}
			}
			if ((rowLimit > 65536))
			{
				rowLimit = 65536;
			}
			for (int firstColumn = 0, row = 0; (row < rowLimit); row = (row + 1))
			{
				while (((columnLimit > 0) && (columns[(columnLimit - 1)].梃() <= row)))
				{
					columnLimit = (columnLimit - 1);
				}
				for (int column = firstColumn; (column < columnLimit); column = (column + 1))
				{
					sg_炝.臲 value = writer.dbj;
					sg_煘 current = columns[column];
					if ((current.査(row, (sg_炝.瀕)(value), false) == true))
					{
						int lastColumn = column;
						for (; ((lastColumn + 1) < columnLimit); lastColumn = (lastColumn + 1))
						{
							if ((columns[(lastColumn + 1)].梃(row) == false))
							{
								break;
							}
						}
						recordCount = (recordCount + 1);
						writer.査(sg_烲.uw.榵);
						writer.楱(lastColumn);
						writer.楱(column);
						writer.榵(row);
						// Each entry is tagged by value kind: 1 then the number, 2 then the text,
						// 16 then the error code, 4 then 1 or 0. Error and boolean entries are
						// followed by writer.槆(7). The next column of the run is read into the
						// same value before looping.
						for (; ; )
						{
							switch (value.棩())
							{
								case sg_炝.舔.栌:
									writer.楱(1);
									((sg_烡)(writer)).査(value.檁());
									break;
								case sg_炝.舔.栝:
									writer.楱(2);
									writer.栌(ref value.ctx);
									break;
								case sg_炝.舔.栿:
									writer.楱(16);
									writer.楱((int)(sg_炌.査(value.槨())));
									writer.槆(7);
									break;
								default:
									writer.楱(4);
									writer.楱((value.橰() ? 1 : 0));
									writer.槆(7);
									break;
							}
							if ((++column > lastColumn))
							{
								break;
							}
							columns[column].査(row, (sg_炝.瀕)(value), false);
						}
						writer.梥();
					}
					else
					{
						if ((column == firstColumn))
						{
							if ((row >= current.梃()))
							{
								firstColumn = (firstColumn + 1);
							}
						}
					}
				}
			}
			return recordCount;
		}

		/// <summary>
		/// Opens a row element with a 1-based r attribute only when the row's first value is found,
		/// and closes it after the row. Each value gets a cell with r set from (row, column). Type
		/// codes: no t for numbers, "str" for text, "e" for errors (text from coh.殢()), and "b"
		/// with 1/0 for booleans. Trimming matches the record writer but without the 256/65536
		/// caps.
		/// </summary>
		internal void 椾(sg_毄 writer)
		{
			sg_炝.臲 value = new sg_炝.臲();
			sg_瘱 cellReference;
			int rowLimit = 0;
			sg_煘[] columns = this.com;
			int columnLimit = columns.Length;
			for (int column = (columnLimit - 1); (column >= 0); column = (column - 1))
			{
				int rowCount = columns[column].梃();
				if ((rowCount > rowLimit))
				{
					rowLimit = rowCount;
				}
			}
			int firstColumn = 0;
			for (int row = 0; (row < rowLimit); row = (row + 1))
			{
				while (((columnLimit > 0) && (columns[(columnLimit - 1)].梃() <= row)))
				{
					columnLimit = (columnLimit - 1);
				}
				bool rowStarted = false;
				for (int column = firstColumn; (column < columnLimit); column = (column + 1))
				{
					if ((columns[column].査(row, (sg_炝.瀕)(value), false) == true))
					{
						if ((rowStarted == false))
						{
							writer.栌("row");
							writer.査("r", (row + 1));
							rowStarted = true;
						}
						writer.栌("cell");
						cellReference = new sg_瘱(row, column);
						writer.査("r", ref cellReference);
						switch (value.棩())
						{
							case sg_炝.舔.栌:
								writer.栮("v", value.ctw);
								break;
							case sg_炝.舔.栝:
								writer.栌("t", "str");
								writer.栝("v", ref value.ctx);
								break;
							case sg_炝.舔.栿:
								writer.栌("t", "e");
								writer.桡("v", this.coh.殢().査(value.歍()));
								break;
							default:
								writer.栌("t", "b");
								writer.桡("v", (value.ctv ? "1" : "0"));
								break;
						}
						writer.桲();
					}
					else
					{
						if ((column == firstColumn))
						{
							if ((row >= columns[column].梃()))
							{
								firstColumn = (firstColumn + 1);
							}
						}
					}
				}
				if ((rowStarted == true))
				{
					writer.桲();
				}
			}
		}

		internal sg_煘.vj[] 浜()
		{
			return this.coh.殑();
		}

		internal sg_犛 浭()
		{
			return this.coh.eai;
		}

		/// <summary>
		/// size = current × 1.75 with the low bit set. It is capped at preferred when growing from
		/// below it, then raised to required + 1 if too small, or else capped at maximum. With
		/// preferred 256: current 0 and required 6 give 1, raised to 7; current 7 gives 12 | 1 =
		/// 13; current 200 gives 351, capped to 256. The required + 1 raise is not limited by
		/// maximum.
		/// </summary>
		protected static int 査(int required, int current, int preferred, int maximum)
		{
			int size = (int)(current * 1.75) | 1;
			if (((size > preferred) && (current < preferred)))
			{
				size = preferred;
			}
			if ((size < (required + 1)))
			{
				size = required + 1;
			}
			else
			{
				if ((size > maximum))
				{
					size = maximum;
				}
			}
			return size;
		}

		protected sg_煘[] 査(sg_煘[] columns, int required)
		{
			sg_略.栌(required, sg_略.drz);
			return new sg_煘[sg_煩.査(required, columns.Length, this.coo, sg_略.drz)];
		}

		internal sg_煘[] 榓(int column)
		{
			sg_煘[] columns = this.com;
			if ((column < columns.Length))
			{
				return (columns);
			}
			return this.榤(column);
		}

		/// <summary>
		/// Always grows to hold at least index 6. Existing columns are copied by sg_沐.査 and new
		/// slots get columns that know their own index. com is replaced, so an array read before
		/// this call is stale.
		/// </summary>
		protected sg_煘[] 榤(int column)
		{
			if ((column < 6))
			{
				column = 6;
			}
			sg_煘[] columns = this.com;
			sg_煘[] grown = this.査(columns, column);
			if ((columns.Length != 0))
			{
				sg_沐.査(columns, grown, columns.Length);
			}
			for (int index = columns.Length; (index < grown.Length); index = (index + 1))
			{
				grown[index] = new sg_煘(this, index);
			}
			this.com = grown;
			return grown;
		}

		private static void RegisterError(ValueError error)
		{
			cog.栌((int)(error) - 1, 0, error);
		}

		/// <summary>
		/// Reads back, through range.dkp, the error stored by RegisterError at row (int)error - 1,
		/// column 0 of cog.
		/// </summary>
		internal static sg_煘 査(ref sg_犛.wc range, ValueError error)
		{
			return range.dkp.査(cog, (int)(error) - 1, 0);
		}
	}
}
