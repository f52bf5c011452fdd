/*
 * Implements a worksheet AutoFilter: ey holds the filtered range bxn on sheet bxm and a list bxo
 * with one ez per column of that range, where each ez keeps its column offset, its criteria object
 * and its dropdown button shape. Public members first call bxm.삡(), then read or change state.
 * Applying a filter runs 빻, which passes every ez's flags to the sheet and lets each column filter
 * act. Structural edits (cell inserts and deletes) add or remove ez entries and renumber the ones
 * after them. The code reads and writes the filter both as binary records and as OOXML
 * autoFilter/filterColumn elements.
 */
using System;
using System.Collections.Generic;
internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	internal partial class ey : SpreadsheetGear.IAutoFilter
	{
		internal partial class ez : SpreadsheetGear.IFilter
		{
			/// <summary>
			/// Owning AutoFilter; its bxm is the sheet and its bxn the filtered range, both used to
			/// place the button and test cells.
			/// </summary>
			private sg_썀.ey bxp;

			/// <summary>
			/// Column offset inside the range, equal to this filter's position in the owner's bxo;
			/// the insert and delete paths renumber it after any shift.
			/// </summary>
			private int bxq;

			/// <summary>
			/// Hidden-button flag; 뺆 returns its negation, and that result becomes the shape's
			/// Visible value.
			/// </summary>
			private bool bxr;

			private bool bxs;

			/// <summary>
			/// Criteria object; null means the column is not filtered, which is what On reports.
			/// </summary>
			private fa bxt;

			/// <summary>
			/// Dropdown button shape, created on first need by 뺧 or adopted through 븹(shape).
			/// </summary>
			private sg_팦.eu bxu;

			internal void 비(sg_팦.eu shape)
			{
				// Compares by reference through object, so only the exact shape held is released.
				if ((object)bxu == shape)
				{
					bxu = null;
				}
			}

			internal bool 븹(sg_팦.eu shape)
			{
				// Adopts the shape only when no button is held yet; a false return tells the
				// caller the shape was not taken.
				if (bxu == null)
				{
					bxu = shape;
					bxr = shape.쀒();
					return true;
				}
				return false;
			}

			internal int 뺽()
			{
				return bxq;
			}

			internal void 븹(int index)
			{
				bxq = index;
			}

			internal fa 뺲()
			{
				return bxt;
			}

			/// <summary>
			/// Creates the button from the sheet on first use; later calls return the same shape.
			/// </summary>
			private sg_팦.eu 뺧()
			{
				if (bxu != null)
				{
					return bxu;
				}
				bxu = bxp.bxm.뽌().뽸();
				return bxu;
			}

			private void 뺜()
			{
				bxp.뺧();
			}

			internal void 뺑()
			{
				빻();
			}

			internal bool 뺆()
			{
				return !bxr;
			}

			/// <summary>
			/// Creates the button if needed and places it on the header row at column first column
			/// + bxq, e.g. a range starting at column 3 with bxq 2 puts it on column 5.
			/// </summary>
			private void 빻()
			{
				뺧();
				bxu.븹(bxp.bxn.뺽(), bxp.bxn.뼕() + bxq);
				sg_퐮 list = bxu.쁟();
				if (list != null)
				{
					list.븹(bxv);
					bxu.쳶(sg_왣.뺑);
				}
				// Visibility follows bxr: a hidden-button flag of true gives Visible false.
				bxu.Visible = 뺆();
			}

			public object Criteria1
			{
				get
				{
					// Each getter first runs the owner's sheet call through 뺜 before reading bxt.
					뺜();
					if (bxt != null)
					{
						return bxt.뾎();
					}
					return null;
				}
			}

			public object Criteria2
			{
				get
				{
					뺜();
					if (bxt != null)
					{
						return bxt.뿐();
					}
					return null;
				}
			}

			public bool On
			{
				get
				{
					뺜();
					return bxt != null;
				}
			}

			SpreadsheetGear.AutoFilterOperator SpreadsheetGear.IFilter.Operator
			{
				get
				{
					뺜();
					if (bxt != null)
					{
						return bxt.뾃();
					}
					// With no criteria the operator reads as And.
					return SpreadsheetGear.AutoFilterOperator.And;
				}
			}

			internal ez(sg_썀.ey autoFilter, int index)
			{
				bxp = autoFilter;
				// New columns start with the button shown and not hidden.
				bxs = true;
				bxq = index;
			}

			/// <summary>
			/// Copies the flags and clones the criteria bound to this filter; bxq stays as set by
			/// the constructor and no button shape is copied.
			/// </summary>
			internal void 븹(ez source)
			{
				bxr = source.bxr;
				bxs = source.bxs;
				if (source.bxt != null)
				{
					bxt = source.bxt.뽸(this);
					bxt.쀒();
				}
			}

			/// <summary>
			/// Tests whether one cell passes this column's criteria; with no criteria every cell
			/// passes.
			/// </summary>
			internal bool 븹(int row, int column)
			{
				if (bxt != null)
				{
					sg_쏚 sheet = (sg_쏚)bxp.bxm;
					// The cell value lands in a scratch object reached through the workbook, which
					// is overwritten on every call.
					sg_썋.켑 value = sheet.비().뻴().dnk.dqa;
					if (sheet.븹(row, column, (sg_썋.썷)value, true))
					{
						// Dispatches by the kind of value read so each kind goes to its own
						// criteria test; when the read fails, 뿛 decides from the position alone.
						switch (value.빚())
						{
						case sg_썋.켧.비:
							return bxt.뾙(row, column, value.cvg);
						case sg_썋.켧.빏:
							return bxt.뿦(row, column, value.cvh);
						case sg_썋.켧.빚:
							return bxt.뿱(row, column, value.cvf);
						default:
							return bxt.뿼(row, column, ((sg_썋.썷)value).븹());
						}
					}
					return bxt.뿛(row, column);
				}
				return true;
			}

			/// <summary>
			/// Reads child elements through the reader's callback into the closure, then lets the
			/// new criteria initialise through 빏.
			/// </summary>
			internal void 븹(sg_셆 reader, bool hiddenButton, bool showButton)
			{
				gp closure = new gp();
				closure.bzy = reader;
				closure.비 = this;
				bxr = hiddenButton;
				bxs = showButton;
				closure.bzy.븹(new SimpleCallback(closure.븹));
				빏();
			}

			internal void 빏(sg_쎂 writer)
			{
				// Dereferences bxt without a check, so callers must only call this when On is
				// true, as ey.빏 does.
				bxt.뾯(writer);
			}

			internal bool 빰()
			{
				if (bxt != null)
				{
					return bxt.뽭();
				}
				return false;
			}

			internal ho.jb 빥()
			{
				if (bxt != null)
				{
					return bxt.쀇();
				}
				return ho.jb.븹;
			}

			internal bool 빚()
			{
				if (bxt != null)
				{
					return bxt.쀳();
				}
				return false;
			}

			internal void 비(sg_쎂 writer)
			{
				// Writes the hidden-button flag as 1 or 0 ahead of the criteria; bxt must be
				// non-null here too.
				writer.빰(bxr ? 1 : 0);
				bxt.뿅(writer);
			}

			internal void 븹(XmlPartWriter writer)
			{
				// The element is omitted when every value is default (no criteria, button not
				// hidden, button shown), so an untouched column writes nothing.
				if (bxt != null || bxr || !bxs)
				{
					writer.WriteStartElement("filterColumn");
					writer.WriteIntAttribute("colId", bxq);
					writer.WriteTrueAttribute("hiddenButton", bxr);
					writer.WriteFalseAttribute("showButton", bxs);
					if (bxt != null)
					{
						bxt.뾺(writer);
					}
					writer.WriteEndElement();
				}
			}

			internal void 빏()
			{
				if (bxt != null)
				{
					bxt.쀒();
				}
			}

			/// <summary>
			/// Clears the criteria; the button is deleted only when deleteButton is true, so
			/// re-setting criteria keeps the existing shape.
			/// </summary>
			internal void 븹(bool deleteButton)
			{
				if (bxt != null)
				{
					bxt.쀝();
					bxt = null;
				}
				if (deleteButton && bxu != null)
				{
					bxu.Delete();
					bxu = null;
				}
			}

			internal void 빰(sg_셆 reader)
			{
				// Each reader below builds one criteria type bound to this filter and stores it
				// only after its read returns, so an exception leaves the previous bxt in place.
				fb filter = new fb(this);
				filter.븹(reader);
				bxt = filter;
			}

			internal void 빥(sg_셆 reader)
			{
				fm filter = new fm(this);
				filter.븹(reader);
				bxt = filter;
			}

			internal void 빚(sg_셆 reader)
			{
				gk filter = new gk(this);
				filter.븹(reader);
				bxt = filter;
			}

			internal void 빏(sg_셆 reader)
			{
				fo filter = new fo(this);
				filter.븹(reader);
				bxt = filter;
			}

			internal void 비(sg_셆 reader)
			{
				gm filter = new gm(this);
				filter.븹(reader);
				bxt = filter;
			}

			/// <summary>
			/// Reads a two-condition binary record: both condition headers come first, then the
			/// character data of each string in order.
			/// </summary>
			internal void 븹(sg_쎂 reader, bool isOr, bool simple1, bool simple2)
			{
				fj comparison1;
				bool matchBlanks = false;
				sg_썋.썷 value1 = 븹(reader, false, out var length1, ref matchBlanks, out comparison1, true);
				fj comparison2;
				sg_썋.썷 value2 = 븹(reader, false, out var length2, ref matchBlanks, out comparison2, true);
				븹(reader, value1, length1);
				븹(reader, value2, length2);
				fa filter;
				// A comparison stays fj.비 when no value was read or the operator matched none of
				// the mapped codes; two such conditions become a value-list filter, anything else
				// a comparison filter with And set to !isOr.
				if (comparison1 == fj.비 && comparison2 == fj.비)
				{
					List<sg_썋.썷> values = null;
					if (value1 != null)
					{
						values = new List<sg_썋.썷>();
						values.Add(value1);
						// The second value is only added when the first exists; a missing first
						// value leaves the list null.
						if (value2 != null)
						{
							values.Add(value2);
						}
					}
					filter = new ff(this, matchBlanks, values, (List<ff.fg>)null);
				}
				else
				{
					filter = new fm(this, !isOr, value1, comparison1, value2, comparison2);
				}
				bxt = filter;
			}

			private static void 븹(sg_쎂 reader, sg_썋.썷 value, int length)
			{
				// Only string conditions set a length, and that branch always creates value, so
				// value is non-null whenever length > 0.
				if (length > 0)
				{
					reader.빏(length, ((sg_썷)reader).뺲(), ref value.cvh);
					value.빥();
				}
			}

			/// <summary>
			/// Parses one condition: a type byte and an operator byte, then a payload; the
			/// fixed-size branches each advance 8 bytes, e.g. a non-extended string skips 4, reads
			/// a 1-byte length, then skips 1 and 2.
			/// </summary>
			private static sg_썋.썷 븹(sg_쎂 reader, bool extended, out int stringLength, ref bool matchBlanks, out fj comparison, bool blanksAsValue)
			{
				stringLength = 0;
				fd valueType = (fd)((sg_썷)reader).뺲();
				fe compareOperator = (fe)((sg_썷)reader).뺲();
				comparison = fj.비;
				sg_썋.썷 value = null;
				switch (valueType)
				{
				case fd.븹:
					reader.뺜(8);
					break;
				case fd.비:
				{
					// The 4-byte RK number is decoded, and 4 padding bytes are skipped to make up
					// the 8.
					uint rk = ((sg_썷)reader).빥();
					reader.뺜(4);
					value = new sg_썋.썷(false);
					value.비(sg_썷.qf.븹(rk));
					break;
				}
				case fd.빏:
					value = new sg_썋.썷(false);
					if (((sg_썷)reader).뺜())
					{
						value.비(reader.dcw);
					}
					break;
				// The extended form moves the 4 skipped bytes after the length byte instead of
				// before it; the total stays 8.
				case fd.빚:
					if (!extended)
					{
						reader.뺜(4);
					}
					stringLength = ((sg_썷)reader).뺲();
					value = new sg_썋.썷(false);
					reader.뺜(1);
					reader.뺜(2);
					if (extended)
					{
						reader.뺜(4);
					}
					break;
				case fd.빥:
				{
					// A 1-byte code and a 1-byte error flag select an error value or a boolean
					// (non-zero code means true); 6 bytes are skipped.
					int code = ((sg_썷)reader).뺲();
					bool isError = ((sg_썷)reader).뺲() != 0;
					value = new sg_썋.썷(false);
					reader.뺜(6);
					if (isError)
					{
						value.비(sg_썀.븹((sg_쓢)code));
					}
					else
					{
						value.븹(code != 0);
					}
					break;
				}
				case fd.빰:
				case fd.뺆:
				case fd.빻:
					// Both calls in this file pass blanksAsValue true, so these three types always
					// become a blank value and matchBlanks is left unchanged.
					if (blanksAsValue || valueType == fd.빰 || valueType == fd.뺆)
					{
						value = new sg_썋.썷(false);
						value.빻();
						reader.뺜(8);
					}
					else
					{
						matchBlanks = true;
						reader.뺜(8);
					}
					break;
				default:
					// Unrecognised type codes are handed to reader.야().
					reader.야();
					break;
				}
				if (value != null)
				{
					// Operator codes outside the five cases leave comparison at fj.비.
					switch (compareOperator)
					{
					case fe.븹:
						comparison = fj.븹;
						break;
					case fe.빏:
						comparison = fj.빏;
						break;
					case fe.빰:
						comparison = fj.빰;
						break;
					case fe.빚:
						comparison = fj.빚;
						break;
					case fe.빥:
						comparison = fj.빥;
						break;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Builds one filter per column count reported by range.뻿(), each given its index, e.g.
		/// columns 2..6 give five filters indexed 0..4.
		/// </summary>
		internal ey(sg_썀 worksheet, sg_읠 range)
		{
			bxm = worksheet;
			bxn = range;
			int count = range.뻿();
			bxo = new ez.go(count);
			for (int i = 0; i < count; i++)
			{
				bxo.Add(new ez(this, i));
			}
		}

		/// <summary>
		/// First row of the range, which is the header row holding the buttons.
		/// </summary>
		internal int 뻈()
		{
			return bxn.뺽();
		}

		internal int 뺽()
		{
			return bxn.뺲();
		}

		/// <summary>
		/// Rebuilds the filter over the same range on another sheet, then copies each column's
		/// flags and criteria by position.
		/// </summary>
		internal ey(sg_썀 worksheet, ey source)
			: this(worksheet, source.bxn)
		{
			for (int i = 0; i < bxo.Count; i++)
			{
				bxo[i].븹(source.bxo[i]);
			}
		}

		internal void 비(sg_팦.eu shape)
		{
			// Finds the column filter under the shape; shapes outside the range are ignored.
			ez filter = this.븹(shape.비().뾯());
			if (filter != null)
			{
				filter.비(shape);
			}
		}

		internal bool 븹(sg_팦.eu shape)
		{
			ez filter = this.븹(shape.비().뾯());
			if (filter != null)
			{
				return filter.븹(shape);
			}
			return false;
		}

		/// <summary>
		/// Clamps a deleted block to this range's columns, only when the block covers every row of
		/// the range; e.g. range columns 2..6 and deleted columns 4..9 give start 2, count 3.
		/// </summary>
		private bool 비(int row1, int column1, int row2, int column2, out int start, out int count)
		{
			if (row1 <= bxn.뺽() && row2 >= bxn.뺲())
			{
				if (column1 < bxn.뼕())
				{
					column1 = bxn.뼕();
				}
				if (column1 <= bxn.뼊())
				{
					if (column2 > bxn.뼊())
					{
						column2 = bxn.뼊();
					}
					start = column1 - bxn.뼕();
					count = column2 - column1 + 1;
					if (count > 0)
					{
						return true;
					}
				}
			}
			start = 0;
			count = 0;
			return false;
		}

		/// <summary>
		/// Insertions count only when strictly right of the first column and inside the range; e.g.
		/// range 2..6 with columns 4..5 inserted gives start 2, count 2.
		/// </summary>
		private bool 븹(int row1, int column1, int row2, int column2, out int start, out int count)
		{
			if (row1 <= bxn.뺽() && row2 >= bxn.뺲() && column1 > bxn.뼕() && column1 <= bxn.뼊())
			{
				start = column1 - bxn.뼕();
				count = column2 - column1 + 1;
				return true;
			}
			start = 0;
			count = 0;
			return false;
		}

		internal bool 비(int row, int column)
		{
			// True only on the header row, inside the range, for a column whose button is not
			// hidden.
			return row == bxn.뺽() && bxn.비(column) && bxo[column - bxn.뼕()].뺆();
		}

		internal void 비(int row1, int column1, int row2, int column2, int shiftUp, int shiftLeft)
		{
			// When shifting, the affected area extends to the last row or column index so that
			// cells moved by the shift are included.
			int lastRow = ((shiftUp != 0) ? 1048575 : row2);
			int lastColumn = ((shiftLeft != 0) ? 16383 : column2);
			if (bxn.비(row1, column1, lastRow, lastColumn))
			{
				int start;
				int count;
				if (shiftLeft != 0 && 비(row1, column1, row2, column2, out start, out count))
				{
					// Deletes the filters of removed columns together with their buttons, then
					// renumbers the rest to their new positions.
					for (int i = 0; i < count; i++)
					{
						bxo[start + i].븹(true);
					}
					bxo.RemoveRange(start, count);
					for (; start < bxo.Count; start++)
					{
						bxo[start].븹(start);
					}
					// If the sheet's bsw flag was set, bxm.쇊() runs; when bsw has become false
					// afterwards, all rows are shown again.
					if (bxm.bsw)
					{
						bxm.쇊();
						if (!bxm.bsw)
						{
							ShowAllData();
						}
					}
				}
				// Shrinks the range for the deleted block, then shifts it; bxm.뺆() runs last.
				bxn.빥(row1, column1, row2, column2);
				bxn.비(row1, column1, lastRow, lastColumn, shiftUp, shiftLeft);
				bxm.뺆();
			}
		}

		internal void 븹(int row1, int column1, int row2, int column2, int shiftDown, int shiftRight)
		{
			int lastRow = ((shiftDown != 0) ? 1048575 : row2);
			int lastColumn = ((shiftRight != 0) ? 16383 : column2);
			if (bxn.비(row1, column1, lastRow, lastColumn))
			{
				if (shiftRight != 0 && this.븹(row1, column1, row2, column2, out var start, out var count))
				{
					for (int i = 0; i < count; i++)
					{
						// New columns get empty filters at their own positions; later filters are
						// renumbered by the loop below.
						bxo.Insert(start + i, new ez(this, start + i));
					}
					for (int j = start + count; j < bxo.Count; j++)
					{
						bxo[j].븹(j);
					}
				}
				bxn.븹(row1, column1, lastRow, lastColumn, shiftDown, shiftRight);
				bxm.뺆();
			}
		}

		internal bool 븹(int row1, int column1, int row2, int column2)
		{
			return true;
		}

		/// <summary>
		/// Writes "=" into the formatter buffer first, so appending the range reference yields a
		/// formula, then registers it as a hidden name on the sheet.
		/// </summary>
		internal void 뺲()
		{
			sg_졇 formatter = bxm.bvg;
			formatter.efc.빥("=");
			formatter.븹(bxn, 0, 0, true, true, true, true, false, formatter.섄(), ref formatter.efc);
			bxm.Names.Add(bxm.삋().뿱, formatter.efc.ToString()).Visible = false;
		}

		/// <summary>
		/// Maps a sheet column to its filter; columns outside the range give null.
		/// </summary>
		internal ez 븹(int column)
		{
			int index = column - bxn.뼕();
			if (index >= 0 && index < bxo.Count)
			{
				return bxo[index];
			}
			return null;
		}

		public SpreadsheetGear.IFilters Filters => bxo;

		private void 뺧()
		{
			bxm.삡();
		}

		/// <summary>
		/// Called after criteria change or reset; ends by acting on a fresh range object over bxn.
		/// </summary>
		internal void 뺜()
		{
			bxm.뺆();
			bxm.뾯();
			bxm.btx.븹(false);
			뺑().븹(sg_왘.뺧);
		}

		public SpreadsheetGear.IRange Range
		{
			get
			{
				뺧();
				return 뺑();
			}
		}

		/// <summary>
		/// Returns a new range object on each call.
		/// </summary>
		internal sg_썀.js 뺑()
		{
			return new sg_썀.js(bxm, bxn);
		}

		internal sg_썀.js 뺆()
		{
			sg_읠 range = bxn;
			this.븹(ref range);
			return new sg_썀.js(bxm, range);
		}

		/// <summary>
		/// Order matters: the range is first extended and its name refreshed, then filtering runs,
		/// then the refresh in 뺜.
		/// </summary>
		public void ApplyFilter()
		{
			뺧();
			빚();
			빻();
			뺜();
		}

		internal void 빻()
		{
			// Calls 비 on the range rows before filtering, then clears bsw so the filter pass can
			// set it again.
			비();
			int firstRow = bxn.뺽();
			int lastRow = bxn.뺲();
			bxm.bsw = false;
			ez.go filters = bxo;
			int count = filters.Count;
			ho.jb flags = ho.jb.븹;
			for (int i = 0; i < count; i++)
			{
				// The flags of all columns are ORed, so one sheet pass through bxm.븹 covers every
				// column's needs.
				flags |= filters[i].빥();
			}
			if (flags != ho.jb.븹)
			{
				bxm.븹(ref bxn, flags);
			}
			for (int j = 0; j < count; j++)
			{
				filters[j].비();
			}
			// When no filter set bsw, the data rows below the header get the same call that
			// ShowAllData uses.
			if (!bxm.bsw && firstRow < lastRow)
			{
				bxm.븹(firstRow + 1, lastRow, false);
			}
			if (flags != ho.jb.븹)
			{
				bxm.샂();
			}
		}

		public void ShowAllData()
		{
			뺧();
			int firstRow = bxn.뺽();
			int lastRow = bxn.뺲();
			// A range of only the header row has no data rows, so the row call is skipped.
			if (firstRow < lastRow)
			{
				bxm.븹(firstRow + 1, lastRow, false);
			}
			for (int i = 0; i < bxo.Count; i++)
			{
				bxo[i].븹();
			}
			bxm.bsw = false;
			뺜();
		}

		private static void 빰()
		{
			// Throws InvalidOperationException with a fixed message.
			throw new InvalidOperationException("Autofilter requires at least one number.");
		}

		/// <summary>
		/// True when any column has criteria.
		/// </summary>
		internal bool 빥()
		{
			for (int i = 0; i < bxo.Count; i++)
			{
				if (bxo[i].On)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Lets the sheet move the last row to cover adjoining data in the range's columns; the
		/// range is changed only on a true return.
		/// </summary>
		private bool 븹(ref sg_읠 range)
		{
			int lastRow = range.뺲();
			if (sg_썀.븹(bxm.bvk, ref lastRow, range.뼕(), range.뼊()))
			{
				range.빏(lastRow);
				return true;
			}
			return false;
		}

		private void 빚()
		{
			// When the range grows, the hidden name is registered again with the new reference.
			if (this.븹(ref bxn))
			{
				뺲();
			}
		}

		internal void 븹(int index, object criteria1, SpreadsheetGear.AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
		{
			// Extends the range, drops the column's old criteria but keeps its button, sets the
			// new criteria and reapplies all columns.
			빚();
			ez filter = bxo[index];
			filter.븹(false);
			filter.븹(criteria1, filterOperator, criteria2, visibleDropDown);
			빻();
		}

		internal void 빏()
		{
			for (int i = 0; i < bxo.Count; i++)
			{
				bxo[i].뺑();
			}
		}

		internal bool 비(sg_썀.js range)
		{
			// True when some area spans the range's columns and contains the header row.
			for (int i = 0; i < range.샹(); i++)
			{
				sg_읠 area = range.빏(i);
				if (area.빰(bxn.뼕(), bxn.뼊()) && area.븹(bxn.뺽()))
				{
					return true;
				}
			}
			return false;
		}

		internal void 븹(sg_썀.js range)
		{
			if (비(range))
			{
				bxm.뺜(true);
			}
		}

		internal void 비()
		{
			// Runs on full-width rows, columns 0 to 16383, across the range's rows.
			if (bxn.뺽() <= bxn.뺲())
			{
				bxm.븹(bxn.뺽(), 0, bxn.뺲(), 16383, true, false, false);
			}
		}

		/// <summary>
		/// Tears the filter down; bxm and bxo are nulled afterwards, so no other member may be
		/// called on this object.
		/// </summary>
		internal void 븹(bool unhideFirst)
		{
			int firstRow = bxn.뺽();
			int lastRow = bxn.뺲();
			if (firstRow < lastRow)
			{
				if (unhideFirst)
				{
					비();
				}
				bxm.븹(firstRow + 1, lastRow, false);
			}
			bxm.bsw = false;
			bxo.븹();
			bxm = null;
			bxo = null;
		}

		internal void 븹()
		{
			bxo.븹();
		}

		/// <summary>
		/// Checks a row against every column except the given one; e.g. range columns 2..4 and
		/// column 3 test only columns 2 and 4.
		/// </summary>
		internal bool 븹(int row, int column)
		{
			int firstColumn = bxn.뼕();
			int skipIndex = column - firstColumn;
			for (int i = 0; i < bxo.Count; i++)
			{
				if (i != skipIndex && !bxo[i].븹(row, firstColumn + i))
				{
					return false;
				}
			}
			return true;
		}

		internal bool 븹(sg_읠 range)
		{
			return bxn.비(range);
		}

		internal void 빏(sg_쎂 writer)
		{
			// Ranges starting past column 255 or with a header row past 65534 write nothing, since
			// this binary form stops there.
			if (bxn.뼕() > 255 || bxn.뺽() + 1 > 65535)
			{
				return;
			}
			int firstColumn = bxn.뼕();
			for (int i = 0; i < bxo.Count && firstColumn + i <= 255; i++)
			{
				ez filter = bxo[i];
				// Writes one leading record, once, if any active column reports 빚() true.
				if (filter.On && filter.빚())
				{
					writer.비(sg_쎂.qg.삋);
					writer.빏();
					break;
				}
			}
			writer.비(sg_쎂.qg.빰);
			// The column count written is clipped at column 255; e.g. columns 250..300 write 6.
			int lastColumn = Math.Min(bxn.뼊(), 255);
			((sg_썷)writer).빚(lastColumn - firstColumn + 1);
			writer.빏();
			for (int j = 0; j < bxo.Count && firstColumn + j <= 255; j++)
			{
				ez filter = bxo[j];
				if (!filter.On || !filter.빚())
				{
					continue;
				}
				writer.비(sg_쎂.qg.빥);
				((sg_썷)writer).빚(j);
				filter.빏(writer);
				writer.빏();
				// Columns whose criteria report 빰() true add one more record, tagged 2174 with
				// version 1, the clipped range and the column index; 븹(sg_쎂) reads that same
				// layout back.
				if (!filter.빰())
				{
					continue;
				}
				writer.비(sg_쎂.qg.빻);
				((sg_썷)writer).빚(2174);
				((sg_썷)writer).빚(1);
				((sg_썷)writer).빚(bxn.뺽());
				((sg_썷)writer).빚(Math.Min(bxn.뺲(), 65535));
				((sg_썷)writer).빚(bxn.뼕());
				((sg_썷)writer).빚(Math.Min(bxn.뼊(), 255));
				((sg_썷)writer).빚(j);
				filter.비(writer);
				writer.빏();
			}
		}

		internal void 비(sg_쎂 reader)
		{
			// The column index and a flag word come first; the flag bits pick OR mode, the simple
			// flags and the top/bottom path.
			int index = ((sg_썷)reader).빰();
			if (index >= bxo.Count)
			{
				reader.야();
			}
			ez filter = bxo[index];
			int flags = ((sg_썷)reader).빰();
			bool isOr = (flags & 3) == 1;
			bool simple1 = (flags & 4) != 0;
			bool simple2 = (flags & 8) != 0;
			// Bit 0x10 selects the top/bottom path; bits 7-15 hold the count, e.g. flags 0x0A30
			// give top true and a count of 20.
			if ((flags & 0x10) != 0)
			{
				bool top = (flags & 0x20) != 0;
				double value = double.NaN;
				byte valueType = ((sg_썷)reader).뺲();
				byte compareOperator = ((sg_썷)reader).뺲();
				// The extra value is kept only for type 4 with operator 6 when top, or 3 when
				// bottom; otherwise it stays NaN.
				if (((sg_썷)reader).뺜() && valueType == 4 && ((compareOperator == 6 && top) || (compareOperator == 3 && !top)))
				{
					value = reader.dcw;
				}
				filter.븹(top, (flags & 0x40) != 0, (flags & 0xFF80) >> 7, value);
				reader.뺜(10);
			}
			else
			{
				filter.븹(reader, isOr, simple1, simple2);
			}
		}

		/// <summary>
		/// Maps stored codes to dynamic criteria, e.g. 9 to Today; codes outside the table go to
		/// reader.야() and leave AboveAverage.
		/// </summary>
		private static SpreadsheetGear.DynamicFilterCriteria 븹(sg_쎂 reader, int code)
		{
			SpreadsheetGear.DynamicFilterCriteria result = SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
			switch (code)
			{
			case 1:
				result = SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
				break;
			case 2:
				result = SpreadsheetGear.DynamicFilterCriteria.BelowAverage;
				break;
			case 8:
				result = SpreadsheetGear.DynamicFilterCriteria.Tomorrow;
				break;
			case 9:
				result = SpreadsheetGear.DynamicFilterCriteria.Today;
				break;
			case 10:
				result = SpreadsheetGear.DynamicFilterCriteria.Yesterday;
				break;
			case 11:
				result = SpreadsheetGear.DynamicFilterCriteria.NextWeek;
				break;
			case 12:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisWeek;
				break;
			case 13:
				result = SpreadsheetGear.DynamicFilterCriteria.LastWeek;
				break;
			case 14:
				result = SpreadsheetGear.DynamicFilterCriteria.NextMonth;
				break;
			case 15:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisMonth;
				break;
			case 16:
				result = SpreadsheetGear.DynamicFilterCriteria.LastMonth;
				break;
			case 17:
				result = SpreadsheetGear.DynamicFilterCriteria.NextQuarter;
				break;
			case 18:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisQuarter;
				break;
			case 19:
				result = SpreadsheetGear.DynamicFilterCriteria.LastQuarter;
				break;
			case 20:
				result = SpreadsheetGear.DynamicFilterCriteria.NextYear;
				break;
			case 21:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisYear;
				break;
			case 22:
				result = SpreadsheetGear.DynamicFilterCriteria.LastYear;
				break;
			case 23:
				result = SpreadsheetGear.DynamicFilterCriteria.YearToDate;
				break;
			case 24:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1;
				break;
			case 25:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2;
				break;
			case 26:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3;
				break;
			case 27:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4;
				break;
			case 28:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary;
				break;
			case 29:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary;
				break;
			case 30:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch;
				break;
			case 31:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril;
				break;
			case 32:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay;
				break;
			case 33:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune;
				break;
			case 34:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly;
				break;
			case 35:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust;
				break;
			case 36:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember;
				break;
			case 37:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober;
				break;
			case 38:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember;
				break;
			case 39:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember;
				break;
			default:
				reader.야();
				break;
			}
			return result;
		}

		/// <summary>
		/// Inverse of the table above, so Today maps back to 9; unlisted criteria write 1.
		/// </summary>
		private static int 븹(SpreadsheetGear.DynamicFilterCriteria criteria)
		{
			return criteria switch
			{
				SpreadsheetGear.DynamicFilterCriteria.AboveAverage => 1, 
				SpreadsheetGear.DynamicFilterCriteria.BelowAverage => 2, 
				SpreadsheetGear.DynamicFilterCriteria.Tomorrow => 8, 
				SpreadsheetGear.DynamicFilterCriteria.Today => 9, 
				SpreadsheetGear.DynamicFilterCriteria.Yesterday => 10, 
				SpreadsheetGear.DynamicFilterCriteria.NextWeek => 11, 
				SpreadsheetGear.DynamicFilterCriteria.ThisWeek => 12, 
				SpreadsheetGear.DynamicFilterCriteria.LastWeek => 13, 
				SpreadsheetGear.DynamicFilterCriteria.NextMonth => 14, 
				SpreadsheetGear.DynamicFilterCriteria.ThisMonth => 15, 
				SpreadsheetGear.DynamicFilterCriteria.LastMonth => 16, 
				SpreadsheetGear.DynamicFilterCriteria.NextQuarter => 17, 
				SpreadsheetGear.DynamicFilterCriteria.ThisQuarter => 18, 
				SpreadsheetGear.DynamicFilterCriteria.LastQuarter => 19, 
				SpreadsheetGear.DynamicFilterCriteria.NextYear => 20, 
				SpreadsheetGear.DynamicFilterCriteria.ThisYear => 21, 
				SpreadsheetGear.DynamicFilterCriteria.LastYear => 22, 
				SpreadsheetGear.DynamicFilterCriteria.YearToDate => 23, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1 => 24, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2 => 25, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3 => 26, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4 => 27, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary => 28, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary => 29, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch => 30, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril => 31, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay => 32, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune => 33, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly => 34, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust => 35, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember => 36, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober => 37, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember => 38, 
				SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember => 39, 
				_ => 1, 
			};
		}

		internal void 븹(sg_쎂 reader)
		{
			// Reads a header whose first two words are checked; the next four are read and
			// discarded.
			ushort recordType = ((sg_썷)reader).빰();
			int version = ((sg_썷)reader).빰();
			((sg_썷)reader).빰();
			((sg_썷)reader).빰();
			((sg_썷)reader).빰();
			((sg_썷)reader).빰();
			// Any other type or version reads no further.
			if (recordType == 2174 && version == 1)
			{
				int index = ((sg_썷)reader).빰();
				ez filter = bxo[index];
				bool flag = ((sg_썷)reader).뺆() != 0;
				int kind = ((sg_썷)reader).뺆();
				int dynamicType = ((sg_썷)reader).뺆();
				int value1 = ((sg_썷)reader).뺆();
				int value2 = ((sg_썷)reader).뺆();
				((sg_썷)reader).빰();
				reader.뺜(8);
				reader.뺜(16);
				// Kind 0 uses values directly when dynamicType is 0 and a mapped criterion
				// otherwise; kinds 1 and 2 share a reader with kind == 2 as flag; kind 3 skips 8
				// more bytes.
				switch (kind)
				{
				case 0:
					if (dynamicType == 0)
					{
						filter.븹(reader, flag, value1, value2);
					}
					else
					{
						filter.븹(reader, flag, value1, 븹(reader, dynamicType));
					}
					break;
				case 1:
				case 2:
					filter.븹(reader, kind == 2, flag);
					break;
				case 3:
					filter.븹();
					reader.뺜(8);
					break;
				}
			}
		}

		internal void 븹(XmlPartWriter writer)
		{
			// Writes the range reference, then each column's element; default columns write
			// nothing.
			writer.WriteStartElement("autoFilter");
			writer.븹("ref", ref bxn);
			for (int i = 0; i < bxo.Count; i++)
			{
				bxo[i].븹(writer);
			}
			writer.WriteEndElement();
		}

		internal void 븹(sg_셆 reader)
		{
			gq closure = new gq();
			closure.bzz = reader;
			// colId defaults to -1 so an element without it fails the range check; button defaults
			// are not hidden and shown.
			closure.비 = -1;
			closure.빏 = false;
			closure.빚 = true;
			closure.bzz.빏(new SimpleCallback(closure.븹));
			// Indices outside the column count are handed to reader.뻴() before the filter is
			// looked up.
			if (closure.비 < 0 || closure.비 >= bxn.뻿())
			{
				closure.bzz.뻴();
			}
			bxo[closure.비].븹(closure.bzz, closure.빏, closure.빚);
		}
	}
}
