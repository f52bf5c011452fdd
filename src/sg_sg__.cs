/*
 * Implements much of the IRange behaviour of the nested range type: deleting and inserting cells,
 * find and replace, address text, area access, set operations, sorting, data tables, and
 * construction from areas or reference strings. Find and Replace both go through the internal 븹
 * search method. That method walks cells area by area with an enumerator, matches text with the
 * workbook's matcher and, when replacing, builds the new text in a scratch buffer before writing
 * it back as a formula. Scratch text on the context cil.bvg (efc, efb) is shared and reused. The
 * insert paths widen cin for a while and always restore it in a finally block.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.Data;

using SpreadsheetGear;
using SpreadsheetGear.Data;

#pragma warning disable 414

internal partial class sg_썀
{
	internal partial class js : IRange
	{
		/// <summary>
		/// Builds the row blocks with 븹(ref rows) and passes each one to cil.븹 with one
		/// InsertShiftDirection. When useDirection is set, Left maps to Right and any other value
		/// maps to Down. Otherwise the value is Down if cin.뻈() holds and Right if it does not.
		/// </summary>
		private void 븹(ref sg_삀 rows, bool useDirection, DeleteShiftDirection shiftDirection)
		{
			List<sg_읠> list = 븹(ref rows);
			InsertShiftDirection value;
			if (useDirection)
				value = shiftDirection == DeleteShiftDirection.Left ? InsertShiftDirection.Right : InsertShiftDirection.Down;
			else if (cin.뻈())
				value = InsertShiftDirection.Down;
			else
				value = InsertShiftDirection.Right;
			for (int i = 0; i < list.Count; i++)
			{
				sg_읠 item = list[i];
				cil.븹(item.뺽(), item.뼕(), item.뺲(), item.뼊(), value);
			}
		}

		private bool 뽌()
		{
			// True when cil.쇕() is false or cin.뻓() holds. The delete driver uses it to choose one
			// pass over cin instead of a pass for each block.
			return !cil.쇕() || cin.뻓();
		}

		private List<sg_읠> 븹(ref sg_삀 rows)
		{
			List<sg_읠> list = new List<sg_읠>();
			// first starts at 0 and last at cin.뺲(). Each cil.비 call may update both. After a
			// block is added, last becomes first - 1, so the next call starts just before that
			// block. The loop ends when cil.비 returns false.
			for (int first = 0, last = cin.뺲(); cil.비(ref rows, last, cin.뺽(), ref first, ref last, false); last = first - 1)
			{
				// Every block spans columns 0 through 16383, whatever columns cin covers.
				list.Add(new sg_읠(first, 0, last, 16383));
			}
			// With no blocks found, one block over cin's 뺽..뺲 rows and columns 0..16383 is used
			// instead, so callers always get at least one entry.
			if (list.Count == 0)
				list.Add(new sg_읠(cin.뺽(), 0, cin.뺲(), 16383));
			return list;
		}

		/// <summary>
		/// Deletes cin with the given shift. In the single-pass branch, 뺜(true) runs before both
		/// calls when isPivotTable holds. In the block branch, every block goes through the
		/// instance helper before 뺜 and before any cil.븹 shift call, so no block is shifted while
		/// others are still being checked.
		/// </summary>
		private void 븹(DeleteShiftDirection shiftDirection)
		{
			int startRow = cin.뺽();
			int startCol = cin.뼕();
			int endRow = cin.뺲();
			int endCol = cin.뼊();
			// False when cil.bsv is null. Otherwise it is whatever bsv.비(this) returns.
			bool isPivotTable = cil.bsv != null && cil.bsv.비(this);

			if (뽌())
			{
				if (isPivotTable)
					cil.뺜(true);
				this.븹(startRow, startCol, endRow, endCol, shiftDirection);
				cil.븹(startRow, startCol, endRow, endCol, shiftDirection);
			}
			else
			{
				List<sg_읠> list = 븹(ref cil.buc);
				foreach (var item in list)
				{
					this.븹(item.뺽(), item.뼕(), item.뺲(), item.뼊(), shiftDirection);
				}

				if (isPivotTable)
					cil.뺜(true);

				foreach (var item in list)
				{
					cil.븹(item.뺽(), item.뼕(), item.뺲(), item.뼊(), shiftDirection);
				}

			}
		}

		/// <summary>
		/// Runs checks through cil.븹 before a delete. For Left, when sg_웆.빰(startRow, endRow) is
		/// false, the strip from startCol out to column 16383 is checked first and full becomes
		/// false. Up does the same down to row 1048575 when sg_웆.빻 fails. The exact area is then
		/// checked with full passed as both the first and third flags. Any other direction throws
		/// before any check runs.
		/// </summary>
		private void 븹(int startRow, int startCol, int endRow, int endCol, DeleteShiftDirection shiftDirection)
		{
			bool full = true;
			switch (shiftDirection)
			{
				case DeleteShiftDirection.Left:
					if (!sg_웆.빰(startRow, endRow))
					{
						full = false;
						cil.븹(true, false, true, false, sg_윿.븹, startRow, startCol, endRow, 16383);
					}

					break;
				case DeleteShiftDirection.Up:
					if (!sg_웆.빻(startCol, endCol))
					{
						full = false;
						cil.븹(true, false, true, false, sg_윿.븹, startRow, startCol, 1048575, endCol);
					}

					break;
				default:
					throw new ArgumentOutOfRangeException("Invalid DeleteShiftDirection");
			}

			cil.븹(full, false, full, true, sg_윿.븹, startRow, startCol, endRow, endCol);
		}

		/// <summary>
		/// Keeps the search area inside limit. When range.비(limit) holds, range is narrowed with
		/// 빏(limit). Otherwise cbn is set to cbm, leaving the one-cell form used by the single-cell
		/// constructor. When the result differs from previous, an earlier prepare is undone with
		/// cil.샂() and prepared is cleared, so the value read at the prepare step prepares again
		/// for the new area.
		/// </summary>
		private void 븹(ref sg_읠 limit, ref sg_읠 range, ref sg_읠 previous, ref bool prepared)
		{
			if (range.비(limit))
				range.빏(limit);
			else
				range.cbn = range.cbm;
			if (!previous.비(ref range))
			{
				if (prepared)
				{
					cil.샂();
					prepared = false;
				}
				previous = range;
			}
		}

		/// <summary>
		/// Returns 0 when what is null or empty, or when no start cell exists. With a null
		/// replacement it stops at the first match, sets foundRow and foundCol and returns 1.
		/// Otherwise it returns the number of replacements made. The scan ends when it comes back
		/// to the first cell it visited, matched by area index, row and col.
		/// </summary>
		internal int 븹(string what, string replacement, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive, ref int foundRow, ref int foundCol)
		{
			sg_읠 rangeReference = default(sg_읠);
			sg_졇 context = cil.bvg;
			// Two scratch text objects are taken from the scope. Every exit calls scope.dnk.뾤():
			// the early returns before the try call it directly and the finally block covers the
			// rest.
			sg_쓌.rr scope = context.eew.뻴();
			scope.dnk.뼫();
			sg_썋.켑 pattern = scope.dnk.솈();
			scope.dnk.뼫();
			sg_썋.켑 buffer = scope.dnk.솈();
			kd enumerator = new kd(this);
			enumerator.뺑 = true;
			if (what == null || what.Length == 0)
			{
				scope.dnk.뾤();
				return 0;
			}
			sg_읠 range;
			range = default(sg_읠);
			int row = 0;
			int col = 0;
			bool prepared = false;
			bool advance = true;
			// Previous resets the enumerator with 빏() and seeds range, row, col and advance
			// through 븹. Next seeds them through 비. Both start from after.
			if (searchDirection == SearchDirection.Previous)
			{
				enumerator.빏();
				if (!enumerator.븹(ref range, after, ref row, ref col, ref advance, searchOrder))
				{
					scope.dnk.뾤();
					return 0;
				}
			}
			else if (!enumerator.비(ref range, after, ref row, ref col, ref advance, searchOrder))
			{
				scope.dnk.뾤();
				return 0;
			}
			try
			{
				int count = 0;
				cil.뼕();
				sg_읠 previous = range;
				sg_읠 limit = cil.bur;
				// Clamps the first area to cil.bur before the start cell is moved into it.
				this.븹(ref limit, ref range, ref previous, ref prepared);
				// A start cell outside range is moved onto the nearest edge. advance is cleared
				// when that edge is where the scan would begin anyway, so the edge cell is
				// examined rather than skipped. For example, with range rows 5..10, row 2 and
				// Next, row becomes 5 and advance becomes false.
				if (row < range.뺽())
				{
					if (searchDirection == SearchDirection.Next)
						advance = false;
					row = range.뺽();
				}
				else if (row > range.뺲())
				{
					if (searchDirection == SearchDirection.Previous)
						advance = false;
					row = range.뺲();
				}

				if (col < range.뼕())
				{
					if (searchDirection == SearchDirection.Next)
						advance = false;
					col = range.뼕();
				}
				else if (col > range.뼊())
				{
					if (searchDirection == SearchDirection.Previous)
						advance = false;
					col = range.뼊();
				}

				// The pattern is loaded once. Every cell reuses it through pattern.cvh.
				pattern.븹(what);
				int firstArea = 0;
				int firstRow = 0;
				int firstCol = 0;
				bool started = false;
				while (true)
				{
					// For Rows with Next, col moves right. Past the right edge it wraps to the
					// next row's left edge, and past the bottom the enumerator moves to the next
					// area, which is clamped again. For example, with cols 1..3, col 3 and row 4,
					// col becomes 4, which is more than 3, so row becomes 5 and col becomes 1.
					// Previous mirrors this, and Columns order swaps the roles of row and col.
					if (advance)
					{
						if (searchOrder == SearchOrder.Rows)
						{
							if (searchDirection == SearchDirection.Next)
							{
								if (++col > range.뼊())
								{
									if (++row > range.뺲())
									{
										enumerator.비(ref range, null, ref row, ref col, ref advance, searchOrder);
										this.븹(ref limit, ref range, ref previous, ref prepared);
										row = range.뺽();
									}

									col = range.뼕();
								}
							}
							else if (--col < range.뼕())
							{
								if (--row < range.뺽())
								{
									enumerator.븹(ref range, null, ref row, ref col, ref advance, searchOrder);
									this.븹(ref limit, ref range, ref previous, ref prepared);
									row = range.뺲();
								}

								col = range.뼊();
							}
						}
						else if (searchDirection == SearchDirection.Next)
						{
							if (++row > range.뺲())
							{
								if (++col > range.뼊())
								{
									enumerator.비(ref range, null, ref row, ref col, ref advance, searchOrder);
									this.븹(ref limit, ref range, ref previous, ref prepared);
									col = range.뼕();
								}

								row = range.뺽();
							}
						}
						else if (--row < range.뺽())
						{
							if (--col < range.뼕())
							{
								enumerator.븹(ref range, null, ref row, ref col, ref advance, searchOrder);
								this.븹(ref limit, ref range, ref previous, ref prepared);
								col = range.뼊();
							}
							row = range.뺲();
						}
					}
					// The first cell reached after stepping is recorded. Reaching it again by area
					// index, row and col ends the scan, so no cell is examined twice.
					if (started)
					{
						if (firstRow == row && firstCol == col && firstArea == enumerator.빚())
							break;
					}
					else
					{
						firstArea = enumerator.빚();
						firstRow = row;
						firstCol = col;
						started = true;
					}

					int start = 0;
					int countBefore = count;
					// Cells whose kind is sg_쏏.qw.빥 are skipped without reading any text.
					sg_쏏 column = ((sg_쏚)cil)[col];
					int index = column.뺜(row);
					sg_쏏.qw kind = ((sg_쏚)cil)[col].뺧(row, index);
					if (kind != sg_쏏.qw.빥)
					{
						sg_잗 text = sg_잗.dzn;
						bool first = true;
						bool isArray = false;
						// The first pass reads the cell text: as a formula for
						// FindLookIn.Formulas, or as a value after a prepare done once for each
						// area. Later passes search the rebuilt text, so every occurrence in one
						// cell is replaced.
						while (true)
						{
							if (first)
							{
								if (lookIn == FindLookIn.Formulas)
								{
									cil.븹(row, col, false, out text);
								}
								else
								{
									if (!prepared)
									{
										cil.븹(ref range, sg_썀.ho.jb.imb);
										prepared = true;
									}
									cil.븹(row, col, sg_썀.hf.비, out text);
								}
							}
							bool matched = false;
							int matchStart = 0;
							int matchEnd = 0;
							// The search starts at start. LookAt.Part accepts a match at any
							// position. Whole requires the match to run from 0 to the end of the
							// text.
							matchStart = cil.삋().븹(ref text, start, out matchEnd, ref pattern.cvh, 0, caseSensitive, true);
							if ((lookAt == LookAt.Part) ? (matchStart >= 0) : (matchStart == 0 && matchEnd == text.뻿()))
							{
								matched = true;
							}

							if (!matched)
								break;
							// Find mode returns at the first match. The finally block still undoes
							// the prepare and releases the scope.
							if (replacement == null)
							{
								foundRow = row;
								foundCol = col;
								return 1;
							}
							if (first)
							{
								// For a cell of kind 비, the formula is looked up. If its 뼕()
								// holds, only the cell at rangeReference's 뺽/뼕 corner is processed
								// and the others break, so the shared formula is replaced once.
								if (kind == sg_쏏.qw.비)
								{
									sg_썋.od formula = column.dfa.bik[index].빰(column, row);
									if (isArray = formula.뼕())
									{
										rangeReference = formula.쎘();
										if (row != rangeReference.뺽() || col != rangeReference.뼕())
											break;
									}
								}
								// When cil.솈() holds and the target fails the check (the whole
								// rangeReference for an array, or cil.뺽(row, col).뾎() for a single
								// cell), the cell is left as it is.
								if (cil.솈() && (isArray ? cil.뺽(rangeReference.뺽(), rangeReference.뼕(), rangeReference.뺲(), rangeReference.뼊()) : cil.뺽(row, col).뾎()))
									break;
							}
							// The new length is old length minus matched length plus replacement
							// length. For example, 65530 - 5 + 12 = 65537, which is more than
							// 65535, so the loop stops. Replacements already counted for this cell
							// are still written.
							if (text.뻿() - (matchEnd - matchStart) + replacement.Length > 65535)
								break;
							// The buffer gets the text before the match, then the replacement,
							// then the text after matchEnd.
							buffer.cvh.비(ref text, 0, matchStart);
							buffer.cvh.빰(replacement);
							buffer.cvh.빏(ref text, matchEnd, text.뻿() - matchEnd);
							count++;
							if (matchEnd >= text.뻿())
								break;
							// Moves matchEnd into buffer positions. For "abcab" with "ab" replaced
							// by "xyz", the first match is 0..2, the buffer is "xyzcab", and start
							// = 2 + (3 - 2) = 3, so the next search begins at 'c' and finds "ab"
							// at 4.
							start = matchEnd + (replacement.Length - (matchEnd - matchStart));
							context.efc.비(ref buffer.cvh);
							text = context.efc;
							first = false;
						}
						// Writes back only when this cell added to count. A plain cell takes the
						// buffer as its formula and throws ArgumentException with the address if
						// rejected. A shared formula is set again over all of rangeReference.
						if (countBefore != count)
						{
							context.븹(cil, row, col);
							if (!isArray)
							{
								bool unused;
								if (!cil.븹(row, col, buffer.cvh.ToString(), context.섄(), out unused, false))
									throw new ArgumentException("Invalid formula at " + 뾙().GetAddress(row, col) + ".");
								cil.빥(row, col, true);
							}
							else
							{
								if (!cil.븹(rangeReference.뺽(), rangeReference.뼕(), rangeReference.뺲(), rangeReference.뼊(), buffer.cvh.ToString()))
									throw new ArgumentException("Invalid array formula at " + 뾙().GetAddress(row, col) + ".");
								cil.븹(rangeReference.뺽(), rangeReference.뼕(), rangeReference.뺲(), rangeReference.뼊(), true);
							}
						}
					}
					// advance stays true after the first cell, so every later pass steps before it
					// examines a cell.
					advance = true;
				}
				return count;
			}
			finally
			{
				// Undoes the prepare made at the value read, even when a write throws.
				if (prepared)
					cil.샂();
				scope.dnk.뾤();
			}
		}

		/// <summary>
		/// Passes a null replacement so the search stops at the first hit. Returns a one-cell range
		/// there, or null when nothing matched.
		/// </summary>
		public IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive)
		{
			뺑();
			int row = 0;
			int col = 0;
			if (this.븹(what, null, after, lookIn, lookAt, searchOrder, searchDirection, caseSensitive, ref row, ref col) != 0)
				return new js(cil, row, col);
			return null;
		}

		/// <summary>
		/// A null replacement becomes "", because a null would make the search act as Find. Replace
		/// always searches formulas forward from the range start, with no after cell.
		/// </summary>
		public int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive)
		{
			뺑();
			int row = 0;
			int col = 0;
			if (replacement == null)
				replacement = "";
			return this.븹(what, replacement, null, FindLookIn.Formulas, lookAt, searchOrder, SearchDirection.Next, caseSensitive, ref row, ref col);
		}

		/// <summary>
		/// Builds the address in the shared scratch text context.efc. Areas are joined with the
		/// separator context.뼕().뺽(). Returns "#InvalidIRange!" when the context is null.
		/// </summary>
		public string GetAddress(bool rowAbsolute, bool colAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo)
		{
			뺑();
			sg_졇 context = cil.bvg;
			if (context == null)
				return "#InvalidIRange!";
			sg_잗 text = context.efc;
			text.뺲(0);
			int baseRow = 0;
			int baseCol = 0;
			if (relativeTo != null)
			{
				sg_썀.js relative = sg_웆.븹(relativeTo, "relativeTo");
				baseRow = relative.cin.뺽();
				baseCol = relative.cin.뼕();
			}
			int index = 0;
			StringBuilder stringBuilder = null;
			// Index 0 uses cin and later indexes use areas[index]. areas[0] itself is never read
			// here.
			sg_읠[] areas = 샮();
			if (areas != null)
				text.븹(Math.Min(areas.Length * 3, 65535), false);
			// Room kept free before the next area. It starts at 31, and with external set it
			// becomes the sheet prefix length plus 31. For example, a 10-character prefix gives
			// 41, so a flush happens once the text reaches 65494 characters.
			int reserve = 31;
			while (true)
			{
				if (external)
				{
					int lengthBefore = text.뻿();
					context.븹(cil, true, ref text);
					reserve = text.뻿() - lengthBefore + 30 + 1;
				}

				context.븹((index == 0) ? cin : areas[index], baseRow, baseCol, rowAbsolute, colAbsolute, rowAbsolute, colAbsolute, false, referenceStyle, ref text);
				if (areas == null)
					break;
				if (++index == areas.Length)
					break;
				text.빏(context.뼕().뺽());
				// When the text nears 65535 it is appended to a StringBuilder and cleared, so long
				// multi-area addresses are not cut short.
				if (text.뻿() >= 65535 - reserve)
				{
					if (stringBuilder == null)
						stringBuilder = new StringBuilder();
					text.빚(stringBuilder);
					text.뺲(0);
				}
				else
				{
					text.븹(reserve, false);
				}
			}

			// Stores the text back into the shared scratch field before the result string is made.
			context.efc = text;
			if (stringBuilder != null)
			{
				text.빚(stringBuilder);
				return stringBuilder.ToString();
			}
			return text.ToString();
		}

		/// <summary>
		/// Valid indexes are 0 to count - 1; any other index throws IndexOutOfRangeException. A
		/// single area with default options returns this. Otherwise a new range over area 빏(index)
		/// is built without the options.
		/// </summary>
		public IRange GetArea(int index)
		{
			int count = 샹();
			if (index >= 0 && index < count)
			{
				if (count == 1 && 븹() == default(ju))
					return this;
				return new js(cil, 빏(index));
			}
			throw new IndexOutOfRangeException();
		}

		public ICharacters GetCharacters(int start, int length)
		{
			// Accepts start >= 0, length > 0 and start + length <= 32767. It throws
			// InvalidOperationException unless 뼕() holds, which needs cin.뻞() and no area array.
			if (start >= 0 && length > 0 && start + length <= 32767)
			{
				if (뼕())
				{
					return new kf.kg(this, start, length);
				}
				throw new InvalidOperationException();
			}
			throw new ArgumentException("Invalid character range");
		}

		public DataSet GetDataSet(GetDataFlags flags)
		{
			뺑();
			DataSet dataSet = new DataSet();
			// Adds one table for each area index, from 0 to 샹() - 1.
			for (int i = 0; i < 샹(); i++)
				dataSet.Tables.Add(this.븹(i, flags));
			return dataSet;
		}

		public DataTable GetDataTable(GetDataFlags flags)
		{
			뺑();
			// Reads only area 0, even when the range has several areas.
			return this.븹(0, flags);
		}

		public IEnumerator GetEnumerator()
		{
			return new kc(this);
		}

		public bool GoalSeek(double goal, IRange changingCell)
		{
			return new sg_악(this, goal, changingCell, new sg_악.td()).비();
		}

		public void Group()
		{
			this.뺑();
			// Group passes 1 and Ungroup passes -1 to the same 비 method.
			비(1);
		}

		public void Insert()
		{
			// Exactly one of cin.뻓() and cin.뻈() must hold. 뻓 alone inserts Right with mode 빥, and
			// 뻈 alone inserts Down with mode 빰. Both or neither throw.
			if (cin.뻓())
			{
				if (!cin.뻈())
				{
					this.븹(InsertShiftDirection.Right, sg_윿.빥);
					return;
				}
			}
			else if (cin.뻈())
			{
				this.븹(InsertShiftDirection.Down, sg_윿.빰);
				return;
			}
			throw new InvalidOperationException("IRange.Insert must be performed on entire rows or entire columns.");
		}

		private void 뽁()
		{
			throw new InvalidOperationException("Unable to perform operation on filtered rows.");
		}

		public void Insert(InsertShiftDirection shiftDirection)
		{
			// The mode starts as 븹. It becomes 빥 for Right when cin.뻓() holds, and 빰 for any other
			// direction when cin.뻈() holds.
			sg_윿 mode = sg_윿.븹;
			if (shiftDirection == InsertShiftDirection.Right)
			{
				if (cin.뻓())
					mode = sg_윿.빥;
			}
			else if (cin.뻈())
			{
				mode = sg_윿.빰;
			}
			this.븹(shiftDirection, mode);
		}

		/// <summary>
		/// cin is changed while it is checked, and the finally block puts back the saved area even
		/// on an exception.
		/// </summary>
		private void 븹(InsertShiftDirection shiftDirection, sg_윿 mode)
		{
			this.뺑();
			빏();
			cil.븹(mode);
			bool fits;
			sg_읠 saved = cin;
			try
			{
				switch (shiftDirection)
				{
					case InsertShiftDirection.Right:
						// On a sheet where cil.bsw holds, a Right insert throws unless cin.뻓()
						// holds.
						if (cil.bsw && !cin.뻓())
							뽁();

						cin.빥(16383);
						this.븹(true, false, true, false, mode);
						cin.빥(saved.뼊());
						// Checks columns 16384 - cin.뻿() through 16383. For example, a value of 3
						// checks columns 16381 to 16383.
						fits = cil.빏(cin.뺽(), 16384 - cin.뻿(), cin.뺲(), 16383);
						break;
					case InsertShiftDirection.Down:
						if (cil.bsw)
						{
							if(!cin.뻈())
								뽁();
							// When rows are hidden, the end is set to 뺽 + hidden - 1. For example,
							// start 10 with 3 hidden gives 빏(12).
							int hidden = cil.뻩(cin.뺽(), cin.뺲());
							if(hidden > 0)
								cin.빏(cin.뺽() + hidden - 1);
						}

						int lastRow = cin.뺲();
						cin.빏(1048575);
						this.븹(true, false, true, false, mode);
						cin.빏(lastRow);
						// Checks rows 1048576 - cin.뺧() through 1048575 before any shift happens.
						fits = cil.빏(1048576 - cin.뺧(), cin.뼕(), 1048575, cin.뼊());
						break;
					default:
						throw new ArgumentOutOfRangeException("Invalid InsertShiftDirection");
				}

				if (!fits)
					throw new InvalidOperationException("Insert would force values beyond worksheet bounds.");

				cil.븹(cin.뺽(), cin.뼕(), cin.뺲(), cin.뼊(), shiftDirection);
				this.븹(sg_왘.띭);
			}
			finally
			{
				cin = saved;
			}
		}

		public IRange Intersect(IRange range2)
		{
			js other = sg_웆.븹(range2, "range2");
			if (cil == other.cil)
			{
				if (샹() + other.샹() == 2)
				{
					sg_읠 area = cin;
					if (area.빏(other.cin))
					{
						area.뺜();
						return new js(cil, area);
					}
				}
				else
				{
					sg_쁵 areas = new sg_쁵(1048575, 16383);
					areas.빰(this);
					sg_쁵 otherAreas = new sg_쁵(1048575, 16383);
					otherAreas.빰(other);
					areas.빏(otherAreas);
					if (areas.븹() != 0)
						return 븹(cil, areas);
				}
			}
			return null;
		}

		public void Merge()
		{
			뺑();
			this.븹(true);
		}

		/// <summary>
		/// Moves every area by row and col. If any moved area fails 빰(), the call throws instead of
		/// returning a partial range. Options are kept.
		/// </summary>
		public IRange Offset(int row, int col)
		{
			sg_읠[] array = 샮();
			if (array == null)
			{
				sg_읠 area = cin;
				area.뺆(row, col);
				if (area.빰())
					return new js(cil, area, 븹());
			}
			else
			{
				sg_읠[] array2 = new sg_읠[array.Length];
				bool valid = true;
				for (int i = 0; i < array.Length; i++)
				{
					sg_읠 area = array[i];
					area.뺆(row, col);
					valid &= area.빰();
					array2[i] = area;
				}
				if (valid)
					return new jt(cil, array2, 븹());
			}
			throw new InvalidOperationException("Invalid range.");
		}

		public void SaveAs(string filename, FileFormat fileFormat)
		{
			// All three save methods hand this range to cil.bvi with the chosen format.
			cil.bvi.븹(cil, this, filename, fileFormat);
		}

		public byte[] SaveToMemory(FileFormat fileFormat)
		{
			return cil.bvi.븹(cil, this, fileFormat);
		}

		public void SaveToStream(Stream stream, FileFormat fileFormat)
		{
			cil.bvi.븹(cil, this, stream, fileFormat);
		}

		public void Select()
		{
			cil.buy.RangeSelection = this;
		}

		public void Sort(SortOrientation orientation, bool caseSensitive, params SortKey[] keys)
		{
			뺑();
			빏();
			// When cil.솈() holds and cil.빏(sg_윿.뺜) fails, the call throws with the message from
			// 뼊().뻴.
			if (cil.솈() && !cil.빏(sg_윿.뺜))
				throw new InvalidOperationException(뼊().뻴);
			this.븹(false, true, false, true, sg_윿.븹);
			cil.뻈(cin.뺽(), cin.뼕(), cin.뺲(), cin.뼊());
			// Rows orientation checks keys against ColumnCount and any other orientation against
			// RowCount. For example, with 4 columns and Rows, keys 0 to 3 are valid.
			int maxKey = ((orientation == SortOrientation.Rows) ? ColumnCount : RowCount) - 1;
			for (int i = 0; i < keys.Length; i++)
			{
				SortKey sortKey = keys[i];
				if (sortKey.Key < 0 || sortKey.Key > maxKey)
					throw new ArgumentOutOfRangeException("Invalid sort key index.");
			}
			// 뾙().비() is paired with 뾙().븹() in the finally block, so the pairing holds when
			// sorting throws.
			뾙().비();
			try
			{
				비(false);
				bool changed = false;
				bool sorted = new le.lf(cil, cin, orientation, caseSensitive, keys).븹(ref changed);
				cil.비(cin.뼕(), cin.뼊(), sorted);
				this.븹(sg_왘.료);
				if (changed)
					뾎().븹(sg_왮.토);
			}
			finally
			{
				뾙().븹();
			}
		}

		public IRange Subtract(IRange range2)
		{
			// A range2 on another sheet returns this unchanged. An empty difference returns null.
			if (cil == range2.Worksheet)
			{
				sg_쁵 areas = new sg_쁵(1048575, 16383);
				areas.빰(this);
				areas.븹(sg_웆.븹(range2, "range2"));
				if (!areas.빚())
					return 븹(cil, areas);
				return null;
			}
			return this;
		}

		public void Table(IRange rowInput, IRange columnInput)
		{
			뺑();
			빏();
			// Needs at least two rows and two columns. The formula body excludes the first row and
			// the first column.
			if (cin.뺧() < 2 || cin.뻿() < 2)
				throw new ArgumentException("Data table requires at least two rows and two columns.");
			int firstRow = cin.뺽() + 1;
			int firstCol = cin.뼕() + 1;
			cil.븹(true, false, true, true, sg_윿.븹, firstRow, firstCol, cin.뺲(), cin.뼊());
			sg_읕 inputCell;
			inputCell = default(sg_읕);
			sg_읕 inputCell2;
			inputCell2 = default(sg_읕);
			bool hasRowInput = false;
			bool hasColumnInput = false;
			js rowRange = ((rowInput != null) ? sg_웆.븹(rowInput, "rowInput") : null);
			js columnRange = ((columnInput != null) ? sg_웆.븹(columnInput, "columnInput") : null);
			// The row input fills the first input cell and the column input the second. With only
			// a column input, that input moves into the first cell, with hasColumnInput set. Both
			// null throws.
			if (rowRange != null)
			{
				hasRowInput = true;
				inputCell = new sg_읕(rowRange.cin.뺽(), rowRange.cin.뼕());
				rowRange.빰();
				if (columnRange != null)
				{
					hasColumnInput = true;
					inputCell2 = new sg_읕(columnRange.cin.뺽(), columnRange.cin.뼕());
					columnRange.빰();
				}
			}
			else
			{
				if (columnRange == null)
					throw new ArgumentException("At least one input cell must be specified.");
				hasColumnInput = true;
				inputCell = new sg_읕(columnRange.cin.뺽(), columnRange.cin.뼕());
				columnRange.빰();
			}
			int lastRow = cin.뺲();
			int lastCol = cin.뼊();
			cil.뺆(firstRow, firstCol, lastRow, lastCol);
			cil.비(firstCol, lastCol, true);
			sg_썋.od formula = ((sg_쏚)cil).비().븹(cil, firstRow, firstCol, firstRow, firstCol, lastRow, lastCol, inputCell, inputCell2, hasRowInput, hasColumnInput, false, false);
			cil.븹(formula, firstRow, firstCol, firstRow, firstCol, lastRow, lastCol, true);
			this.븹(sg_왘.료);
		}

		public void Ungroup()
		{
			this.뺑();
			비(-1);
		}

		public IRange Union(IRange range2)
		{
			// Throws before building the area sets if range2 is on another sheet.
			this.븹(range2);
			sg_쁵 areas = new sg_쁵(1048575, 16383);
			areas.빰(this);
			areas.빰(sg_웆.븹(range2, "range2"));
			return 븹(cil, areas);
		}

		public void UnMerge()
		{
			this.뺑();
			this.븹(false);
		}

		/// <summary>
		/// Sets both cbm and cbn to the same cell.
		/// </summary>
		internal js(sg_썀 worksheet, sg_읕 cell)
		{
			cil = worksheet;
			cin.cbm = cell;
			cin.cbn = cell;
		}

		/// <summary>
		/// Clones the area array so the copy does not share it with this range.
		/// </summary>
		internal js 뼶()
		{
			if (샮() == null)
				return new js(cil, cin, 븹());
			return new jt(cil, (sg_읠[])샮().Clone(), 븹());
		}

		internal js(sg_썀 worksheet, int row, int col)
		{
			cin.cbm.븹(row);
			cin.cbn.븹(row);
			cin.cbm.비(col);
			cin.cbn.비(col);
			cil = worksheet;
		}

		internal js(sg_썀 worksheet, sg_읠 area)
		{
			cin = area;
			cil = worksheet;
		}

		internal js(sg_썀 worksheet, sg_읠 area, ju options)
		{
			cil = worksheet;
			cin = area;
			this.븹(options);
		}

		/// <summary>
		/// Moves the range to another worksheet. Multi-area ranges are cast to jt to read their
		/// areas.
		/// </summary>
		internal js 븹(sg_썀 worksheet)
		{
			if (샹() == 1)
				return new js(worksheet, this);
			return new jt(worksheet, ((jt)this).샮(), 븹());
		}

		private js(sg_썀 worksheet, js source)
		{
			cil = worksheet;
			cin = source.cin;
		}

		internal static js 븹(sg_썀 worksheet, List<sg_읠> areas)
		{
			return new jt(worksheet, areas.ToArray());
		}

		internal static js 븹(sg_썀 worksheet, sg_쁵 areas)
		{
			// Reads the first area before the count check. A count of 1 gives a single-area range,
			// and anything larger fills an array for jt.
			sg_쁵.bd iterator = new sg_쁵.bd(areas);
			int count = areas.븹();
			iterator.빏();
			sg_읠 value;
			iterator.븹(out value);
			if (count == 1)
				return new js(worksheet, value);
			sg_읠[] array = new sg_읠[count];
			array[0] = value;
			int index = 1;
			while (iterator.빏())
				iterator.븹(out array[index++]);
			return new jt(worksheet, array);
		}

		/// <summary>
		/// Splits references on single spaces and parses each token in A1 style from 0,0. A token
		/// that fails calls context.쀒() and is skipped. The list is made only at the second valid
		/// token and starts with the first, so "A1 B2" yields a two-area range.
		/// </summary>
		internal static js 븹(sg_썀 worksheet, sg_웜 book, string references)
		{
			sg_읠 first;
			first = default(sg_읠);
			List<sg_읠> list = null;
			int position = 0;
			int count = 0;
			sg_졇 context = worksheet.bvg;
			while (position < references.Length)
			{
				context.efb.뺲(0);
				sg_읠 val;
				while (position != references.Length)
				{
					char c = references[position++];
					if (c == ' ')
						break;
					context.efb.빏(c);
				}
				sg_잢 parser = new sg_잢(book, context.efb);
				if (parser.븹(0, 0, out val, ReferenceStyle.A1, false, false))
				{
					if (count == 0)
					{
						first = val;
					}
					else
					{
						if (list == null)
						{
							list = new List<sg_읠>();
							list.Add(first);
						}
						list.Add(val);
					}
					count++;
				}
				else
				{
					context.쀒();
				}
			}
			// With no valid tokens, count is 0 and list is null, so no range is returned.
			if (count == 0)
				return null;
			if (count == 1)
				return new js(worksheet, first);
			return 븹(worksheet, list);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 뼫()
		{
			// 뼫 tests the ju.븹 option bit and 뼠 tests ju.비.
			return (븹() & ju.븹) != 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 뼠()
		{
			return (븹() & ju.비) != 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 뼕()
		{
			return cin.뻞() && 샮() == null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_웜 뼊()
		{
			return cil.삋();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual int 샹()
		{
			// This base returns 1, and other members use that count for single-area ranges.
			return 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_썀 뻿()
		{
			return cil;
		}

		internal void 뻴()
		{
			if (!뼕())
				throw new InvalidOperationException("Active cell range must be a single cell.");
		}

		internal void 븹(IRange range)
		{
			if (cil != range.Worksheet)
				throw new InvalidOperationException("Unable to perform operation on separate sheets.");
		}

		/// <summary>
		/// Passes each area's 뺽 and 뺲 to cil.뾎, first for cin and then for areas from index 1.
		/// </summary>
		internal void 뻩()
		{
			cil.뾎(cin.뺽(), cin.뺲());
			for (int i = 1; i < 샹(); i++)
			{
				sg_읠 area = 빏(i);
				cil.뾎(area.뺽(), area.뺲());
			}
		}

		/// <summary>
		/// Checks cin, then the array from index 1, because index 0 is already covered by cin.
		/// </summary>
		internal bool 븹(int row, int col)
		{
			if (cin.빻(row, col))
				return true;
			sg_읠[] array = 샮();
			if (array != null)
			{
				int index = 0;
				while (++index < array.Length)
				{
					if (array[index].빻(row, col))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Searches the areas in a circle starting at areaIndex. For example, with count 3 and
		/// areaIndex 2 it checks 2, 0, 1. On a hit areaIndex is updated; on a miss it stays as it
		/// was.
		/// </summary>
		internal bool 븹(int row, int col, ref int areaIndex)
		{
			int index = areaIndex;
			int count = 샹();
			do
			{
				if (빏(index).빻(row, col))
				{
					areaIndex = index;
					return true;
				}
				if (++index == count)
					index = 0;
			}
			while (index != areaIndex);
			return false;
		}

		/// <summary>
		/// Equal only when cin, options and worksheet match and area arrays match from index 1.
		/// Both arrays null counts as equal; one null does not.
		/// </summary>
		internal bool 비(js other)
		{
			if (cin.비(ref other.cin) && 븹() == other.븹() && cil == other.cil)
			{
				sg_읠[] array = 샮();
				sg_읠[] array2 = other.샮();
				if (array != null)
				{
					if (array2 != null && array.Length == array2.Length)
					{
						for (int i = 1; i < array.Length; i++)
						{
							if (!array[i].비(ref array2[i]))
								return false;
						}
						return true;
					}
				}
				else if (array2 == null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies 뺑 to a copy of each area and keeps the options.
		/// </summary>
		internal js 뻞()
		{
			sg_읠[] array = 샮();
			if (array == null)
			{
				sg_읠 area = cin;
				area.뺑();
				return new js(cil, area, 븹());
			}

			sg_읠[] array2 = new sg_읠[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				sg_읠 area = array[i];
				area.뺑();
				array2[i] = area;
			}
			return new jt(cil, array2, 븹());
		}

		internal void 븹(js source)
		{
			sg_졇 context = cil.bvg;
			// Copies only when the source shares this context and both 븹 and bvi.빚 accept the
			// source sheet. Otherwise nothing happens.
			if (source.뾙() == context && context.븹(source.cil.bvi) && source.cil.bvi.빚(source.cil))
				new sg_썋.쌪(source.cil, source.cin.뺽(), source.cin.뼕(), source.cin.뺲(), source.cin.뼊(), cil, cin.뺽(), cin.뼕(), cin.뺲(), cin.뼊()).븹();
		}

		internal void 뻓()
		{
			ka cells = new ka(this, false);
			// Visits each cell. Those whose 빻().뾎() holds get 뻩(false) and 뺑(true).
			while (cells.빻() != null)
			{
				if (cells.빻().뾎())
				{
					sg_졝 cell = cells.빚();
					cell.뻩(false);
					cell.뺑(true);
				}
				cells.비();
			}
		}

		internal string 뻈()
		{
			sg_읠 area = cin;
			// When area.뻓() or area.뻈() holds, cil.뼕() runs first. The end row or end column is
			// then cut to cil.buv's 뺲 or 뼊 before the text is built.
			if (area.뻓() || area.뻈())
			{
				cil.뼕();
				if (area.뻓())
					area.빏(cil.buv.뺲());
				if (area.뻈())
					area.빥(cil.buv.뼊());
			}
			return cil.빥(area.뺽(), area.뼕(), area.뺲(), area.뼊());
		}
	}
}
