/*
 * Implements editing and query operations on a sheet range: deleting with a shift, find and
 * replace, address text, area access, inserting, intersect, subtract and union, sorting, data
 * tables, outline grouping, and the factories that build single- or multi-area ranges. A range
 * pairs its owning sheet in cwm with its first area in cwo; any further areas come from 奻(), and 엀
 * returns cwo for index 0, so slot 0 of that array is not read there. Many public methods call 죜()
 * first and then hand row and column bounds to the sheet, which does the cell work. Intersect,
 * Subtract and Union fold both ranges into a bh value and turn the result back into a range
 * through the static factory 쐲(sheet, bh).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_杹 : sg_熔, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_钏, ITab, sg_裦<sg_杹>
{
	internal partial class pm : IRange, IEnumerable, IPrintable, IHyperlinks
	{
		/// <summary>
		/// Splits this range's rows into full-width areas (columns 0 to 16383), one for each run of
		/// rows that sheet.엀 reports from the passed structure. Runs are collected from the bottom
		/// up: after each run, lastRow becomes firstRow - 1, so the next query stops above the run
		/// just found. If no run is found, the result is a single full-width area over this range's
		/// own rows.
		/// </summary>
		private List<sg_ꣅ> 쐲(ref bj outline)
		{
			List<sg_ꣅ> list = new List<sg_ꣅ>();
			sg_杹 sheet = cwm;
			int lastRow = cwo.춆();
			int firstRow = 0;
			ref bj rows = ref outline;
			while (sheet.엀(ref rows, lastRow, cwo.첿(), ref firstRow, ref lastRow))
			{
				list.Add(new sg_ꣅ(firstRow, 0, lastRow, 16383));
				lastRow = firstRow - 1;
			}
			if (list.Count == 0)
			{
				list.Add(new sg_ꣅ(cwo.첿(), 0, cwo.춆(), 16383));
			}
			return list;
		}

		/// <summary>
		/// Deletes this range and shifts the cells after it. When 쯸() holds, the whole range goes
		/// in one pass. Otherwise it is split into the row areas from 쐲(ref cwm.cii).
		/// </summary>
		private void 쐲(DeleteShiftDirection shiftDirection)
		{
			int top = cwo.첿();
			int left = cwo.욇();
			int bottom = cwo.춆();
			int right = cwo.읎();
			// This is taken before anything changes, so the later cwm.쓹(true) call depends on
			// whether the range was inside cwm.chc before the deletion.
			bool inFilter = cwm.chc != null && cwm.chc.쐲(this);
			if (쯸())
			{
				if (inFilter)
				{
					cwm.쓹(true);
				}
				this.쐲(top, left, bottom, right, shiftDirection);
				cwm.쐲(top, left, bottom, right, shiftDirection);
				return;
			}
			// Areas arrive bottom-first. The per-area helper runs over all of them before the
			// filter call and before the sheet acts on any area.
			List<sg_ꣅ> list = this.쐲(ref cwm.cii);
			for (int i = 0; i < list.Count; i++)
			{
				sg_ꣅ area = list[i];
				this.쐲(area.첿(), area.욇(), area.춆(), area.읎(), shiftDirection);
			}
			if (inFilter)
			{
				cwm.쓹(true);
			}
			for (int i = 0; i < list.Count; i++)
			{
				sg_ꣅ area = list[i];
				cwm.쐲(area.첿(), area.욇(), area.춆(), area.읎(), shiftDirection);
			}
		}

		/// <summary>
		/// Runs the sheet call that comes before a shifted delete over the cells the shift will
		/// move. For example, deleting B2:C3 with a left shift extends the range to the last column
		/// (rows 1–2, columns 1–16383). An up shift extends it to the last row instead. The
		/// extension is skipped when sg_齱 reports the span as whole.
		/// </summary>
		private void 쐲(int top, int left, int bottom, int right, DeleteShiftDirection shiftDirection)
		{
			bool wholeSpan = true;
			switch (shiftDirection)
			{
			case DeleteShiftDirection.Left:
				if (!sg_齱.정(top, bottom))
				{
					wholeSpan = false;
					cwm.쐲(true, false, true, false, top, left, bottom, 16383);
				}
				break;
			case DeleteShiftDirection.Up:
				if (!sg_齱.죜(left, right))
				{
					wholeSpan = false;
					cwm.쐲(true, false, true, false, top, left, 1048575, right);
				}
				break;
			default:
				// Only Left and Up are accepted; any other value throws before the sheet is
				// touched.
				throw new ArgumentOutOfRangeException("Invalid DeleteShiftDirection");
			}
			// wholeSpan stays true only when no extended call was made, and it then sets the first
			// and third flags of the final call.
			cwm.쐲(wholeSpan, false, wholeSpan, true, top, left, bottom, right);
		}

		/// <summary>
		/// Fits the next search area to the used range. If area.읎(usedRange) holds, the area is
		/// trimmed with 욇. Otherwise its end is collapsed onto its start cell, so only one cell is
		/// visited.
		/// </summary>
		private void 쐲(ref sg_ꣅ usedRange, ref sg_ꣅ area, ref sg_ꣅ lastArea, ref bool prepared)
		{
			if (area.읎(usedRange))
			{
				area.욇(usedRange);
			}
			else
			{
				area.cox = area.cow;
			}
			// When the search moves to a different area, values prepared for the old area are
			// released with cjm, and the flag is cleared so they are prepared again on demand.
			if (!lastArea.쐲(ref area))
			{
				if (prepared)
				{
					cwm.cjm();
					prepared = false;
				}
				lastArea = area;
			}
		}

		/// <summary>
		/// Shared engine for Find and Replace. A null replacement means find: it returns 1 at the
		/// first match and sets foundRow and foundColumn. Otherwise it returns the number of
		/// replacements made (not the number of cells changed). It returns 0 when what is null or
		/// empty, or when no start area exists. Every exit path releases the scratch taken from fab
		/// with ehj.elb().
		/// </summary>
		internal int 쐲(string what, string replacement, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive, ref int foundRow, ref int foundColumn)
		{
			sg_ꣅ arrayRange = default(sg_ꣅ);
			sg_뛃 workbookSet = cwm.ckj;
			sg_羒.ze scratch = workbookSet.fab.efx();
			scratch.ehj.㐫();
			sg_桀.爣 pattern = scratch.ehj.켔();
			scratch.ehj.㐫();
			sg_桀.爣 replaced = scratch.ehj.켔();
			sg_杹.pm.px areas = new sg_杹.pm.px(this);
			areas.쩪 = true;
			if (what == null || what.Length == 0)
			{
				scratch.ehj.elb();
				return 0;
			}
			sg_ꣅ area = default(sg_ꣅ);
			int row = 0;
			int column = 0;
			bool valuesPrepared = false;
			bool advance = true;
			// Previous searches first prepare the area iterator with 욇 and then locate the
			// starting area from the end. Both branches set advance, which decides whether the
			// start cell itself is skipped.
			if (searchDirection == SearchDirection.Previous)
			{
				areas.욇();
				if (!areas.쓹(ref area, after, ref row, ref column, ref advance, searchOrder))
				{
					scratch.ehj.elb();
					return 0;
				}
			}
			else if (!areas.쐲(ref area, after, ref row, ref column, ref advance, searchOrder))
			{
				scratch.ehj.elb();
				return 0;
			}
			try
			{
				int count = 0;
				cwm.㚀();
				sg_ꣅ lastArea = area;
				sg_ꣅ usedRange = cwm.ciw;
				this.쐲(ref usedRange, ref area, ref lastArea, ref valuesPrepared);
				// Clamps the start cell into the area. If the start lay before the area in the
				// search direction, advance is cleared so the area's first cell is examined rather
				// than skipped. Example: a Next search after row 0 into an area starting at row 4
				// sets row to 4 and tests that cell.
				if (row < area.첿())
				{
					if (searchDirection == SearchDirection.Next)
					{
						advance = false;
					}
					row = area.첿();
				}
				else if (row > area.춆())
				{
					if (searchDirection == SearchDirection.Previous)
					{
						advance = false;
					}
					row = area.춆();
				}
				if (column < area.욇())
				{
					if (searchDirection == SearchDirection.Next)
					{
						advance = false;
					}
					column = area.욇();
				}
				else if (column > area.읎())
				{
					if (searchDirection == SearchDirection.Previous)
					{
						advance = false;
					}
					column = area.읎();
				}
				pattern.쓹(what);
				int startAreaIndex = 0;
				int startRow = 0;
				int startColumn = 0;
				bool started = false;
				// Visits one cell per pass in the chosen order, wrapping through the area's
				// columns and rows and then into the next or previous area. The loop ends when it
				// returns to the first cell it visited, identified by area index, row and column.
				while (true)
				{
					if (advance)
					{
						if (searchOrder == SearchOrder.ByRows)
						{
							if (searchDirection == SearchDirection.Next)
							{
								if (++column > area.읎())
								{
									if (++row > area.춆())
									{
										areas.쐲(ref area, null, ref row, ref column, ref advance, searchOrder);
										this.쐲(ref usedRange, ref area, ref lastArea, ref valuesPrepared);
										row = area.첿();
									}
									column = area.욇();
								}
							}
							else if (--column < area.욇())
							{
								if (--row < area.첿())
								{
									areas.쓹(ref area, null, ref row, ref column, ref advance, searchOrder);
									this.쐲(ref usedRange, ref area, ref lastArea, ref valuesPrepared);
									row = area.춆();
								}
								column = area.읎();
							}
						}
						else if (searchDirection == SearchDirection.Next)
						{
							if (++row > area.춆())
							{
								if (++column > area.읎())
								{
									areas.쐲(ref area, null, ref row, ref column, ref advance, searchOrder);
									this.쐲(ref usedRange, ref area, ref lastArea, ref valuesPrepared);
									column = area.욇();
								}
								row = area.첿();
							}
						}
						else if (--row < area.첿())
						{
							if (--column < area.욇())
							{
								areas.쓹(ref area, null, ref row, ref column, ref advance, searchOrder);
								this.쐲(ref usedRange, ref area, ref lastArea, ref valuesPrepared);
								column = area.읎();
							}
							row = area.춆();
						}
					}
					// The first visited cell is recorded only after any initial advance. A full
					// cycle therefore stops exactly when that cell comes round again.
					if (started)
					{
						if (startRow == row && startColumn == column && startAreaIndex == areas.엀())
						{
							break;
						}
					}
					else
					{
						startAreaIndex = areas.엀();
						startRow = row;
						startColumn = column;
						started = true;
					}
					int offset = 0;
					int countBefore = count;
					sg_烍 columnCells = cwm.텩(column);
					int index = columnCells.칍(row);
					sg_烍.yn cellKind = cwm.텩(column).쐲(row, index);
					// Cells of kind yn.읎 are skipped without reading their text.
					if (cellKind != sg_烍.yn.읎)
					{
						sg_겨 text = sg_겨.eux;
						bool first = true;
						bool isArray = false;
						bool found = false;
						// Each pass searches from offset. With a replacement, a later pass
						// searches the text rebuilt by the pass before, so several matches in one
						// cell are all replaced.
						while (true)
						{
							if (first)
							{
								if (lookIn == FindLookIn.Formulas)
								{
									cwm.쐲(row, column, false, out text);
								}
								else
								{
									// Value text needs the whole area prepared once, with mode 16.
									// The flag makes later cells reuse that preparation until the
									// area changes or the method ends.
									if (!valuesPrepared)
									{
										cwm.쐲(ref area, (sg_杹.nn.ov)16);
										valuesPrepared = true;
									}
									cwm.쐲(row, column, sg_杹.ne.쓹, out text);
								}
							}
							bool matched = false;
							int matchStart = 0;
							int matchEnd = 0;
							matchStart = cwm.cjt().쐲(ref text, offset, out matchEnd, ref pattern.dmk, 0, caseSensitive);
							// Part accepts a match anywhere. Whole requires the match to start at
							// 0 and end at the text's length.
							if (lookAt == LookAt.Part ? matchStart >= 0 : matchStart == 0 && matchEnd == text.즣())
							{
								matched = true;
							}
							if (!matched)
							{
								break;
							}
							if (replacement == null)
							{
								found = true;
								break;
							}
							if (first)
							{
								// An array formula is edited only from its top-left cell; other
								// cells of the array are skipped, so each array is rewritten once.
								if (cellKind == sg_烍.yn.쓹)
								{
									sg_桀.ur formula = columnCells.dyh.bdj[index].읎(columnCells, row);
									isArray = formula.dnh();
									if (isArray)
									{
										arrayRange = formula.蔃();
										if (row != arrayRange.첿() || column != arrayRange.욇())
										{
											break;
										}
									}
								}
								// On a protected sheet, a locked cell (or any locked cell the
								// array test reports) is left untouched.
								if (cwm.ProtectContents)
								{
									if (isArray ? cwm.엀(arrayRange.첿(), arrayRange.욇(), arrayRange.춆(), arrayRange.읎()) : cwm.풅(row, column).쬱())
									{
										break;
									}
								}
							}
							// Stops replacing in this cell if the result would exceed 65535
							// characters. Earlier replacements made in the same cell are kept.
							if (text.즣() - (matchEnd - matchStart) + replacement.Length > 65535)
							{
								break;
							}
							replaced.dmk.쓹(ref text, 0, matchStart);
							replaced.dmk.읎(replacement);
							replaced.dmk.쐲(ref text, matchEnd, text.즣() - matchEnd);
							count++;
							if (matchEnd >= text.즣())
							{
								break;
							}
							// Moves the search position past the inserted text in the new string.
							// Example: "aXa", "a" → "bb": the first pass yields "bbXa" with offset
							// 1 + (2 − 1) = 2, and the next match is found at 3, not inside "bb".
							offset = matchEnd + (replacement.Length - (matchEnd - matchStart));
							workbookSet.fah.정(ref replaced.dmk);
							text = workbookSet.fah;
							first = false;
						}
						if (found)
						{
							foundRow = row;
							foundColumn = column;
							return 1;
						}
						// The rewritten text is stored only if this cell produced a replacement. A
						// text that the sheet rejects throws ArgumentException naming the cell
						// address.
						if (countBefore != count)
						{
							workbookSet.쐲(cwm, row, column);
							if (!isArray)
							{
								bool unused;
								if (!cwm.쐲(row, column, replaced.dmk.ToString(), workbookSet.훚(), out unused, false))
								{
									throw new ArgumentException("Invalid formula at " + 툰().GetAddress(row, column) + ".");
								}
								cwm.엀(row, column, true);
							}
							else
							{
								if (!cwm.쐲(arrayRange.첿(), arrayRange.욇(), arrayRange.춆(), arrayRange.읎(), replaced.dmk.ToString()))
								{
									throw new ArgumentException("Invalid array formula at " + 툰().GetAddress(row, column) + ".");
								}
								cwm.쓹(arrayRange.첿(), arrayRange.욇(), arrayRange.춆(), arrayRange.읎(), true);
							}
						}
					}
					advance = true;
				}
				return count;
			}
			finally
			{
				// Releases the values prepared for the last area even when a write throws.
				if (valuesPrepared)
				{
					cwm.cjm();
				}
				scratch.ehj.elb();
			}
		}

		public IRange Find(string what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool caseSensitive)
		{
			죜();
			int row = 0;
			int column = 0;
			// Passing null as the replacement selects find mode in the shared engine.
			if (this.쐲(what, null, after, lookIn, lookAt, searchOrder, searchDirection, caseSensitive, ref row, ref column) != 0)
			{
				return new sg_杹.pm(cwm, row, column);
			}
			return null;
		}

		public int Replace(string what, string replacement, LookAt lookAt, SearchOrder searchOrder, bool caseSensitive)
		{
			죜();
			int row = 0;
			int column = 0;
			// A null replacement becomes empty text so the engine still replaces; null would turn
			// the call into a find. Replace searches formula text from the start of the range,
			// moving forward.
			if (replacement == null)
			{
				replacement = "";
			}
			return this.쐲(what, replacement, null, FindLookIn.Formulas, lookAt, searchOrder, SearchDirection.Next, caseSensitive, ref row, ref column);
		}

		/// <summary>
		/// Builds the address of every area, joined by the separator from workbookSet.ⱥ(). The text
		/// is written into the shared scratch buffer workbookSet.fah. relativeTo is honoured only
		/// when it is a range of this type; otherwise offsets are 0.
		/// </summary>
		public string GetAddress(bool rowAbsolute, bool colAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo)
		{
			죜();
			sg_뛃 workbookSet = cwm.ckj;
			if (workbookSet == null)
			{
				return "#InvalidIRange!";
			}
			sg_겨 buffer = workbookSet.fah;
			buffer.정(0);
			int relativeRow = 0;
			int relativeColumn = 0;
			if (relativeTo is sg_杹.pm)
			{
				sg_杹.pm relativeRange = (sg_杹.pm)relativeTo;
				relativeRow = relativeRange.cwo.첿();
				relativeColumn = relativeRange.cwo.욇();
			}
			int index = 0;
			StringBuilder stringBuilder = null;
			sg_ꣅ[] array = this.奻();
			if (array != null)
			{
				buffer.쐲(Math.Min(array.Length * 3, 65535), false);
			}
			// reserve is the room kept for one more address: 31 characters, plus the sheet prefix
			// length when external is set.
			int reserve = 31;
			while (true)
			{
				if (external)
				{
					int start = buffer.즣();
					workbookSet.쐲(cwm, true, ref buffer);
					reserve = buffer.즣() - start + 30 + 1;
				}
				workbookSet.쐲((index == 0) ? cwo : array[index], relativeRow, relativeColumn, rowAbsolute, colAbsolute, rowAbsolute, colAbsolute, false, referenceStyle, ref buffer);
				if (array == null || ++index == array.Length)
				{
					break;
				}
				buffer.욇(workbookSet.ⱥ().욇());
				// Before the buffer nears its 65535-character limit (65504 with the default
				// reserve), its contents move to a StringBuilder and it starts again at length 0.
				// Long multi-area addresses are assembled from these pieces.
				if (buffer.즣() >= 65535 - reserve)
				{
					if (stringBuilder == null)
					{
						stringBuilder = new StringBuilder();
					}
					buffer.쐲(stringBuilder);
					buffer.정(0);
				}
				else
				{
					buffer.쐲(reserve, false);
				}
			}
			// The buffer goes back into the shared field it was taken from, before the result is
			// returned.
			workbookSet.fah = buffer;
			if (stringBuilder != null)
			{
				buffer.쐲(stringBuilder);
				return stringBuilder.ToString();
			}
			return buffer.ToString();
		}

		public IRange GetArea(int index)
		{
			int count = 婂();
			if (index >= 0 && index < count)
			{
				// A single-area range with no kind flags is returned itself. Any other area comes
				// back as a new range without the kind flags.
				if (count == 1 && this.쐲() == 0)
				{
					return this;
				}
				return new sg_杹.pm(cwm, 엀(index));
			}
			throw new IndexOutOfRangeException();
		}

		public ICharacters GetCharacters(int start, int length)
		{
			// Accepts only a non-empty span ending at or before character 32767, on a range that
			// passes 힡.
			if (start < 0 || length <= 0 || start + length > 32767)
			{
				throw new ArgumentException("Invalid character range");
			}
			if (!힡())
			{
				throw new InvalidOperationException();
			}
			return new sg_杹.pm.py.pz(this, start, length);
		}

		public IEnumerator GetEnumerator()
		{
			return new sg_杹.pm.pw(this);
		}

		public bool GoalSeek(double goal, IRange changingCell)
		{
			return new sg_蝘(this, goal, changingCell, new sg_蝘.aap()).욇();
		}

		public void Group()
		{
			죜();
			욇(1);
		}

		/// <summary>
		/// Picks the shift from the range's shape: cwo.쬱() without cwo.쯸() inserts to the right,
		/// and the reverse inserts down. Any other shape throws with the message below.
		/// </summary>
		public void Insert()
		{
			if (cwo.쬱())
			{
				if (!cwo.쯸())
				{
					Insert(InsertShiftDirection.Right);
					return;
				}
			}
			else if (cwo.쯸())
			{
				Insert(InsertShiftDirection.Down);
				return;
			}
			throw new InvalidOperationException("IRange.Insert must be performed on entire rows or entire columns.");
		}

		private void 쬱()
		{
			throw new InvalidOperationException("Unable to perform operation on filtered rows.");
		}

		/// <summary>
		/// Temporarily reshapes cwo to run the checks. The finally block restores it from
		/// savedRange even when a check throws.
		/// </summary>
		public void Insert(InsertShiftDirection shiftDirection)
		{
			죜();
			Ἦ();
			cwm.쬱();
			sg_ꣅ savedRange = cwo;
			try
			{
				bool fits;
				switch (shiftDirection)
				{
				case InsertShiftDirection.Right:
				{
					if (cwm.chd && !cwo.쬱())
					{
						쬱();
					}
					// Runs the check from the range to the last column. It then tests whether the
					// columns pushed off the sheet hold anything. Example: a 3-column insert tests
					// columns 16381–16383.
					cwo.쓹(16383);
					this.쐲(true, false, true, false);
					cwo.쓹(savedRange.읎());
					int firstColumn = 16384 - cwo.정();
					int lastColumn = 16383;
					fits = cwm.쯸(cwo.첿(), firstColumn, cwo.춆(), lastColumn);
					break;
				}
				case InsertShiftDirection.Down:
				{
					if (cwm.chd)
					{
						if (!cwo.쯸())
						{
							쬱();
						}
						// With cwm.chd set, a count greater than 0 resets the bottom row to top +
						// count − 1. Example: top 10 with count 3 gives bottom 12.
						int hiddenRows = cwm.텩(cwo.첿(), cwo.춆());
						if (hiddenRows > 0)
						{
							cwo.욇(cwo.첿() + hiddenRows - 1);
						}
					}
					int bottom = cwo.춆();
					cwo.욇(1048575);
					this.쐲(true, false, true, false);
					cwo.욇(bottom);
					// The last rows, as many as the range is tall, must be free: a 2-row insert
					// tests rows 1048574–1048575.
					int firstRow = 1048576 - cwo.칍();
					int left = cwo.욇();
					fits = cwm.쯸(firstRow, left, 1048575, cwo.읎());
					break;
				}
				default:
					throw new ArgumentOutOfRangeException("Invalid InsertShiftDirection");
				}
				if (!fits)
				{
					throw new InvalidOperationException("Insert would force values beyond worksheet bounds.");
				}
				cwm.쐲(cwo.첿(), cwo.욇(), cwo.춆(), cwo.읎(), shiftDirection);
				this.쐲((sg_雤)4);
			}
			finally
			{
				cwo = savedRange;
			}
		}

		public IRange Intersect(IRange range2)
		{
			// range2 is cast directly, so it must be a range of this type. Ranges on different
			// sheets give null.
			sg_杹.pm other = (sg_杹.pm)range2;
			if (cwm == other.cwm)
			{
				// Two single areas are intersected directly. Any multi-area input goes through bh
				// values, and an empty result gives null.
				if (婂() + other.婂() == 2)
				{
					sg_ꣅ area = cwo;
					if (area.욇(other.cwo))
					{
						area.켔();
						return new sg_杹.pm(cwm, area);
					}
				}
				else
				{
					bh currentCellRegion = new bh(1048575, 16383);
					currentCellRegion.쓹(this);
					bh otherCellRegion = new bh(1048575, 16383);
					otherCellRegion.쓹(other);
					currentCellRegion.읎(otherCellRegion);
					if (currentCellRegion.욇() != 0)
					{
						return 쐲(cwm, currentCellRegion);
					}
				}
			}
			return null;
		}

		public void Merge()
		{
			죜();
			쓹(true);
		}

		/// <summary>
		/// Moves every area by the same offset and keeps the kind flags. If any moved area fails
		/// 툰(), it throws instead of clipping.
		/// </summary>
		public IRange Offset(int row, int col)
		{
			sg_ꣅ[] array = 奻();
			if (array == null)
			{
				sg_ꣅ cInternalRange = cwo;
				cInternalRange.엀(row, col);
				if (cInternalRange.툰())
				{
					return new sg_杹.pm(cwm, cInternalRange, this.쐲());
				}
			}
			else
			{
				sg_ꣅ[] moved = new sg_ꣅ[array.Length];
				bool valid = true;
				for (int i = 0; i < array.Length; i++)
				{
					sg_ꣅ area = array[i];
					area.엀(row, col);
					valid &= area.툰();
					moved[i] = area;
				}
				if (valid)
				{
					return new sg_杹.pm.pn(cwm, moved, this.쐲());
				}
			}
			throw new InvalidOperationException("Invalid range.");
		}

		public void SaveAs(string filename, FileFormat fileFormat)
		{
			cwm.ckl.쐲(cwm, this, filename, fileFormat);
		}

		public byte[] SaveToMemory(FileFormat fileFormat)
		{
			return cwm.ckl.쐲(cwm, this, fileFormat);
		}

		public void SaveToStream(Stream stream, FileFormat fileFormat)
		{
			cwm.ckl.쐲(cwm, this, stream, fileFormat);
		}

		public void Select()
		{
			cwm.cjd.RangeSelection = this;
		}

		public void Sort(SortOrientation orientation, bool caseSensitive, params SortKey[] keys)
		{
			죜();
			Ἦ();
			this.쐲(false, true, false, true);
			cwm.쓹(cwo.첿(), cwo.욇(), cwo.춆(), cwo.읎());
			// Key indexes must lie within the other dimension: with orientation 0, a range with 4
			// columns accepts keys 0 to 3.
			int maxKey = ((orientation != 0) ? RowCount : ColumnCount) - 1;
			for (int i = 0; i < keys.Length; i++)
			{
				SortKey sortKey = keys[i];
				if (sortKey.Key < 0 || sortKey.Key > maxKey)
				{
					throw new ArgumentOutOfRangeException("Invalid sort key index.");
				}
			}
			// 㖹 is paired with the 㚀 in finally, so the pairing holds even if sorting throws.
			툰().㖹();
			try
			{
				this.쐲(false);
				bool changedOutline = false;
				bool sorted = new sg_杹.qw.qx(cwm, cwo, orientation, caseSensitive, keys).쐲(ref changedOutline);
				cwm.정(cwo.욇(), cwo.읎(), sorted);
				this.쐲((sg_雤)1);
				// An outline change reported by the sort triggers a further notification with
				// value 6.
				if (changedOutline)
				{
					펾().쐲((sg_顲)6);
				}
			}
			finally
			{
				툰().㚀();
			}
		}

		public IRange Subtract(IRange range2)
		{
			// A range on another sheet is returned unchanged. If nothing is left after the
			// subtraction, the result is null.
			if (cwm == range2.Worksheet)
			{
				bh cInternalRange = new bh(1048575, 16383);
				cInternalRange.쓹(this);
				cInternalRange.죜((sg_杹.pm)range2);
				if (!cInternalRange.쐲())
				{
					return 쐲(cwm, cInternalRange);
				}
				return null;
			}
			return this;
		}

		public void Table(IRange rowInput, IRange columnInput)
		{
			죜();
			Ἦ();
			if (cwo.칍() < 2 || cwo.정() < 2)
			{
				throw new ArgumentException("Data table requires at least two rows and two columns.");
			}
			// The first row and first column of the range hold the table's inputs. Results fill
			// the rest, starting one row and one column in.
			int firstRow = cwo.첿() + 1;
			int firstColumn = cwo.욇() + 1;
			cwm.쐲(true, false, true, true, firstRow, firstColumn, cwo.춆(), cwo.읎());
			sg_ꟾ row = default(sg_ꟾ);
			sg_ꟾ column = default(sg_ꟾ);
			bool hasRowInput = false;
			bool hasColumnInput = false;
			sg_杹.pm rowRange = (sg_杹.pm)rowInput;
			sg_杹.pm columnRange = (sg_杹.pm)columnInput;
			if (rowRange != null)
			{
				hasRowInput = true;
				row = new sg_ꟾ(rowRange.cwo.첿(), rowRange.cwo.욇());
				rowRange.ṧ();
				if (columnRange != null)
				{
					hasColumnInput = true;
					column = new sg_ꟾ(columnRange.cwo.첿(), columnRange.cwo.욇());
					columnRange.ṧ();
				}
			}
			else if (columnRange != null)
			{
				hasColumnInput = true;
				row = new sg_ꟾ(columnRange.cwo.첿(), columnRange.cwo.욇());
				columnRange.ṧ();
			}
			else
			{
				throw new ArgumentException("At least one input cell must be specified.");
			}
			int lastRow = cwo.춆();
			int lastColumn = cwo.읎();
			cwm.즣(firstRow, firstColumn, lastRow, lastColumn);
			cwm.정(firstColumn, lastColumn, true);
			sg_桀.ur localRange = cwm.䋰().쐲(cwm, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, row, column, hasRowInput, hasColumnInput, false, false);
			cwm.쐲(localRange, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, true);
			this.쐲((sg_雤)1);
		}

		public void Ungroup()
		{
			죜();
			욇(-1);
		}

		/// <summary>
		/// Throws unless both ranges are on the same sheet. It then merges them into one value,
		/// which may hold several areas.
		/// </summary>
		public IRange Union(IRange range2)
		{
			this.쐲(range2);
			bh currentCellRegion = new bh(1048575, 16383);
			currentCellRegion.쓹(this);
			currentCellRegion.쓹((sg_杹.pm)range2);
			return 쐲(cwm, currentCellRegion);
		}

		public void UnMerge()
		{
			죜();
			쓹(false);
		}

		/// <summary>
		/// Builds a one-cell range at row and column by setting both corners.
		/// </summary>
		internal pm(sg_杹 sheet, int row, int column)
		{
			cwo.cow.쓹(row);
			cwo.cox.쓹(row);
			cwo.cow.쐲(column);
			cwo.cox.쐲(column);
			cwm = sheet;
		}

		internal pm(sg_杹 sheet, sg_ꣅ range)
		{
			cwo = range;
			cwm = sheet;
		}

		internal pm(sg_杹 sheet, sg_ꣅ range, sg_杹.pm.po kind)
		{
			cwm = sheet;
			cwo = range;
			this.쐲(kind);
		}

		/// <summary>
		/// Copies the range onto another sheet. A single area keeps cwo. More areas require this to
		/// be a pn, whose array and flags are reused.
		/// </summary>
		internal sg_杹.pm 쐲(sg_杹 sheet)
		{
			if (婂() == 1)
			{
				return new sg_杹.pm(sheet, this);
			}
			return new sg_杹.pm.pn(sheet, ((sg_杹.pm.pn)this).奻(), this.쐲());
		}

		private pm(sg_杹 sheet, sg_杹.pm source)
		{
			cwm = sheet;
			cwo = source.cwo;
		}

		internal static sg_杹.pm 쐲(sg_杹 sheet, List<sg_ꣅ> areas)
		{
			return new sg_杹.pm.pn(sheet, areas.ToArray());
		}

		/// <summary>
		/// Reads the areas out of a bh value. One area yields a plain range; more yield a
		/// multi-area range in iteration order.
		/// </summary>
		internal static sg_杹.pm 쐲(sg_杹 sheet, bh region)
		{
			bh.bi iterator = new bh.bi(region);
			int count = region.욇();
			iterator.쐲();
			sg_ꣅ first;
			iterator.쐲(out first);
			if (count == 1)
			{
				return new sg_杹.pm(sheet, first);
			}
			sg_ꣅ[] array = new sg_ꣅ[count];
			array[0] = first;
			int index = 1;
			while (iterator.쐲())
			{
				iterator.쐲(out array[index++]);
			}
			return new sg_杹.pm.pn(sheet, array);
		}

		/// <summary>
		/// Parses space-separated R1C1 references. Each token is parsed on its own relative to cell
		/// (0, 0). Tokens that fail are skipped after workbookSet.Ἦ(). The result is null if none
		/// parse, a single range for one, and a multi-area range otherwise.
		/// </summary>
		internal static sg_杹.pm 쐲(sg_杹 sheet, sg_ꃿ book, string references)
		{
			sg_ꣅ cInternalRange = default(sg_ꣅ);
			List<sg_ꣅ> list = null;
			int position = 0;
			int count = 0;
			sg_뛃 workbookSet = sheet.ckj;
			while (position < references.Length)
			{
				workbookSet.fag.정(0);
				sg_ꣅ area;
				sg_굯 parser;
				// Copies characters into the shared fag buffer up to the next space or the end of
				// the text. The space itself is consumed but not copied.
				do
				{
					char c = references[position++];
					if (c == ' ')
					{
						break;
					}
					workbookSet.fag.욇(c);
				}
				while (position != references.Length);
				parser = new sg_굯(book, workbookSet.fag);
				if (parser.쐲(0, 0, out area, ReferenceStyle.R1C1, false, false))
				{
					if (count == 0)
					{
						cInternalRange = area;
					}
					else
					{
						if (list == null)
						{
							list = new List<sg_ꣅ>();
							list.Add(cInternalRange);
						}
						list.Add(area);
					}
					count++;
				}
				else
				{
					workbookSet.Ἦ();
				}
			}
			if (count == 0)
			{
				return null;
			}
			if (count == 1)
			{
				return new sg_杹.pm(sheet, cInternalRange);
			}
			return 쐲(sheet, list);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 혓()
		{
			return (this.쐲() & sg_杹.pm.po.쐲) != 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 훚()
		{
			return (this.쐲() & sg_杹.pm.po.쓹) != 0;
		}

		/// <summary>
		/// Holds only when cwo passes 쩪 and there is no area array; cwp relies on this for its
		/// single-cell check.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool 힡()
		{
			return cwo.쩪() && 奻() == null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_ꃿ ᝨ()
		{
			return cwm.cjt();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual int 婂()
		{
			return 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_杹 ᠯ()
		{
			return cwm;
		}

		internal void cwp()
		{
			if (!힡())
			{
				throw new InvalidOperationException("Active cell range must be a single cell.");
			}
		}

		internal void 쐲(IRange range)
		{
			if (cwm != range.Worksheet)
			{
				throw new InvalidOperationException("Unable to perform operation on separate sheets.");
			}
		}

		internal void ᦽ()
		{
			cwm.첿(cwo.첿(), cwo.춆());
			for (int i = 1; i < 婂(); i++)
			{
				sg_ꣅ area = 엀(i);
				cwm.첿(area.첿(), area.춆());
			}
		}

		/// <summary>
		/// Tests cwo first, then the array from index 1, since index 0 is represented by cwo.
		/// </summary>
		internal bool 쐲(int row, int column)
		{
			if (cwo.욇(row, column))
			{
				return true;
			}
			sg_ꣅ[] array = 奻();
			if (array != null)
			{
				int index = 0;
				while (++index < array.Length)
				{
					if (array[index].욇(row, column))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Searches the areas cyclically, starting at areaIndex and wrapping to 0. With 3 areas and
		/// a start of 2, it checks 2, 0, then 1. When a match is found, areaIndex is updated to its
		/// index.
		/// </summary>
		internal bool 쐲(int row, int column, ref int areaIndex)
		{
			int index = areaIndex;
			int count = 婂();
			do
			{
				if (엀(index).욇(row, column))
				{
					areaIndex = index;
					return true;
				}
				if (++index == count)
				{
					index = 0;
				}
			}
			while (index != areaIndex);
			return false;
		}

		/// <summary>
		/// Equal means the same sheet, first area and kind flags, and either no area arrays or
		/// arrays of equal length whose entries from index 1 match.
		/// </summary>
		internal bool 쐲(sg_杹.pm other)
		{
			if (cwo.쐲(ref other.cwo) && this.쐲() == other.쐲() && cwm == other.cwm)
			{
				sg_ꣅ[] array = 奻();
				sg_ꣅ[] otherArray = other.奻();
				if (array != null)
				{
					if (otherArray != null && array.Length == otherArray.Length)
					{
						for (int i = 1; i < array.Length; i++)
						{
							if (!array[i].쐲(ref otherArray[i]))
							{
								return false;
							}
						}
						return true;
					}
				}
				else if (otherArray == null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies 쿛 to a copy of every area. The result is a new range with the same kind flags;
		/// this range is not changed.
		/// </summary>
		internal sg_杹.pm cwq()
		{
			sg_ꣅ[] array = 奻();
			if (array == null)
			{
				sg_ꣅ cInternalRange = cwo;
				cInternalRange.쿛();
				return new sg_杹.pm(cwm, cInternalRange, this.쐲());
			}
			sg_ꣅ[] result = new sg_ꣅ[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				sg_ꣅ area = array[i];
				area.쿛();
				result[i] = area;
			}
			return new sg_杹.pm.pn(cwm, result, this.쐲());
		}

		internal void 쓹(sg_杹.pm source)
		{
			sg_뛃 workbookSet = cwm.ckj;
			// The copy runs only when the source belongs to the same workbook set and both checks
			// on its ckl pass; otherwise nothing happens.
			if (source.툰() == workbookSet && workbookSet.쐲(source.cwm.ckl) && source.cwm.ckl.쓹(source.cwm))
			{
				new sg_桀.岗(source.cwm, source.cwo.첿(), source.cwo.욇(), source.cwo.춆(), source.cwo.읎(), cwm, cwo.첿(), cwo.욇(), cwo.춆(), cwo.읎()).쐲();
			}
		}

		/// <summary>
		/// On a protected sheet, walks the range's cells and, for cells whose 쬱() holds, sets their
		/// format with 엀(false) and 쯸(true). An unprotected sheet is left unchanged.
		/// </summary>
		internal void ᭋ()
		{
			if (!cwm.ProtectContents)
			{
				return;
			}
			sg_杹.pm.pu cells = new sg_杹.pm.pu(this, false);
			while (cells.쯸() != null)
			{
				if (cells.쯸().쬱())
				{
					sg_롑 format = cells.칍();
					format.엀(false);
					format.쯸(true);
				}
				cells.쿛();
			}
		}

		/// <summary>
		/// Whole-row or whole-column ranges are first trimmed to the bounds of cwm.cja, after 㚀
		/// refreshes the sheet. The sheet call then gets finite corners.
		/// </summary>
		internal string ᰒ()
		{
			sg_ꣅ cInternalRange = cwo;
			if (cInternalRange.쬱() || cInternalRange.쯸())
			{
				cwm.㚀();
				if (cInternalRange.쬱())
				{
					cInternalRange.욇(cwm.cja.춆());
				}
				if (cInternalRange.쯸())
				{
					cInternalRange.쓹(cwm.cja.읎());
				}
			}
			return cwm.쬱(cInternalRange.첿(), cInternalRange.욇(), cInternalRange.춆(), cInternalRange.읎());
		}

		internal sg_왏 cwr()
		{
			return cwm.cjn();
		}

		/// <summary>
		/// Index 0 is always cwo; other indexes read the area array, which exists only for
		/// multi-area ranges.
		/// </summary>
		internal sg_ꣅ 엀(int index)
		{
			if (index != 0)
			{
				return 奻()[index];
			}
			return cwo;
		}

		/// <summary>
		/// Adds levelChange to the outline level: for the columns when flag po.쐲 is set, and for
		/// the rows when po.쓹 is set. Group passes +1 and Ungroup −1. If neither update reports a
		/// change, it throws rather than notify.
		/// </summary>
		internal void 욇(int levelChange)
		{
			Ἦ();
			쓹();
			cwm.쬱();
			bool changed = false;
			if ((this.쐲() & sg_杹.pm.po.쐲) != 0)
			{
				changed = cwm.쐲(ref cwm.cho, cwo.욇(), cwo.읎(), levelChange);
				cwm.cid.쐲(true);
			}
			if ((this.쐲() & sg_杹.pm.po.쓹) != 0)
			{
				changed |= cwm.쐲(ref cwm.cii, cwo.첿(), cwo.춆(), levelChange);
				cwm.cid.쓹(true);
			}
			if (!changed)
			{
				throw new InvalidOperationException("Outline level cannot be set " + ((levelChange > 0) ? "higher." : "lower."));
			}
			this.쐲((sg_雤)8);
		}
	}
}
