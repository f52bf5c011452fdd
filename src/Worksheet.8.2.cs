/*
 * Keeps two indexes for a worksheet. One holds the merged cell areas; it can offset them, save
 * them as binary records or XML, and scan them row by row through a cursor. The other holds the
 * conditional format entries, keeping each entry's areas in step with cell edits, copies and
 * reference updates, and merging duplicate entries when enough changes have built up. A render
 * pass calls Begin to collect the formats for a region and reset stale results, then calls the
 * Apply methods for each cell, which evaluate or reuse a cached match, then calls End, or Restore
 * to resume an outer pass. The last part checks which condition types an API call may use and
 * builds formula text for the built-in condition types.
 */
using SC = System.Collections;using SCG = System.Collections.Generic;using System;using SysXml = System.Xml;using SpreadsheetGear;internal partial class Worksheet
{
	internal partial class MergeAreaIndex : SCG.IComparer<global::CellRange>
	{
		internal void OffsetIntersecting(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset)
		{
			if (GetCount() != 0)
			{
				global::CellRange[] array = areas.array;
				// Starts at the position FindPosition gives for the relative row and walks forward
				// in area order, stopping at the first area that starts below lastRow; this early
				// stop works because the walk meets areas in first-row order.
				for (int i = FindPosition(firstRow - baseRow + 1); i < array.Length && array[i].GetFirstRow() <= lastRow; i = areas.GetNext(i))
				{
					if (array[i].Intersects(firstRow, firstColumn, lastRow, lastColumn))
					{
						// Counts each area that is moved.
						matchCount++;
						array[i].Offset(rowOffset, columnOffset);
					}
				}
			}
		}

		internal void Complete()
		{
			areas.Sort(this);
		}

		// ###### SAVE
		internal void SaveBinary(BiffWriter writer)
		{
			// The first pass counts merged areas that start at or above row 65535, the highest row
			// a UInt16 field can hold, so each record header can give its exact range count.
			int total = 0;
			global::CellRange[] array = areas.array;
			int i = areas.FirstFrom(0);
			for (; i < array.Length && array[i].GetFirstRow() <= 65535; i = areas.GetNext(i))
			{
				if (array[i].IsMerged())
					total++;
			}

			i = areas.FirstFrom(0);
			int written = 0;
			while (true)
			{
				// Writes at most 1027 ranges per record; for example 2100 merged areas give
				// records of 1027, 1027 and 46, and the next pass finds chunk 0 and stops.
				int chunk = Math.Min(total - written, 1027);
				if (chunk == 0)
					break;
				writer.BeginRecord(BiffWriter.RecordType.MergeCells);
				writer.WriteUInt16(chunk);
				// Areas that are not merged are skipped without using up the chunk, so the
				// position keeps going across records.
				do
				{
					global::CellRange range = array[i];
					i = areas.GetNext(i);
					if (range.IsMerged())
					{
						writer.WriteUInt16(range.GetFirstRow());
						writer.WriteUInt16(range.GetLastRow());
						writer.WriteUInt16(range.GetFirstColumn());
						writer.WriteUInt16(range.GetLastColumn());
						written++;
						chunk--;
					}
				} while (chunk != 0);
				writer.EndRecord();
			}
		}

		internal void SaveXml(FileWriter writer)
		{
			int i = areas.FirstFrom(0);
			global::CellRange[] array = areas.array;
			// Writes no mergeCells element at all when the index has no areas.
			if (i < array.Length)
			{
				writer.StartElement("mergeCells");
				writer.SetAttribute("count", GetCount());
				do
				{
					writer.StartElement("mergeCell");
					writer.SetAttributeRange("ref", ref array[i]);
					writer.EndElement();
					i = areas.GetNext(i);
				} while (i < array.Length);
				writer.EndElement();
			}
		}

		int SCG.IComparer<global::CellRange>.Compare(global::CellRange x, global::CellRange y)
		{
			return x.CompareTo(y);
		}

		/// <summary>
		/// Moves forward through the merged areas while rows are visited in increasing order;
		/// nextStartRow holds the first row of the area at the cursor, or int.MaxValue once no area
		/// is left.
		/// </summary>
		internal struct MergedRangeCursor
		{
			internal int nextStartRow;
			MergeAreaIndex index;
			int position;

			internal void Initialize(MergeAreaIndex index, int row)
			{
				// The int.MaxValue default makes callers see no upcoming area when the index is
				// empty or the search runs past the end.
				nextStartRow = int.MaxValue;
				if (index.GetCount() == 0)
					return;
				this.index = index;
				global::CellRange[] array = index.areas.array;
				int pos = index.FindPosition(row - index.baseRow + 1);
				if (pos < array.Length)
					nextStartRow = array[this.position = pos].GetFirstRow();
			}

			/// <summary>
			/// Walks forward from the cursor until an area contains the cell; there is no end
			/// check, so call this only when such an area exists at or after the cursor.
			/// </summary>
			internal void Find(int row, int column, out int firstColumn, out int lastColumn)
			{
				global::CellRange[] array = index.areas.array;
				int i = this.position;
				for (; ; )
				{
					if (array[i].Contains(row, column))
					{
						firstColumn = array[i].GetFirstColumn();
						lastColumn = array[i].GetLastColumn();
						return;
					}
					i = index.areas.GetNext(i);
				}
			}

			/// <summary>
			/// Returns true only when an area covering the column at this row spans more than one
			/// row, and sets found whenever any covering area exists; found is never cleared here.
			/// </summary>
			internal bool Advance(int row, int column, ref bool found)
			{
				global::CellRange[] array = index.areas.array;
				int i = this.position;
				int firstRow = nextStartRow;
				int lastRow = array[i].GetLastRow();
				int firstColumn = array[i].GetFirstColumn();
				int lastColumn = array[i].GetLastColumn();

				// The first phase drops areas that end above the row, moving the stored cursor and
				// nextStartRow forward, and gives up once the next area starts below the row.
				while (lastRow < row)
				{
					i = index.areas.GetNext(i);
					this.position = i;
					if (i >= array.Length)
					{
						nextStartRow = int.MaxValue;
						return false;
					}
					firstRow = nextStartRow = array[i].GetFirstRow();
					lastRow = array[i].GetLastRow();
					firstColumn = array[i].GetFirstColumn();
					lastColumn = array[i].GetLastColumn();
					if (firstRow > row)
						return false;
				}

				// The second phase scans from there without moving the cursor; for example, with
				// one area at rows 2 to 4 and columns 1 to 3, Advance(3, 2) finds it, sets found
				// and returns true because 2 < 4.
				for (; ; )
				{
					if (lastRow >= row && lastColumn >= column && firstColumn <= column)
					{
						found = true;
						return firstRow < lastRow;
					}
					i = index.areas.GetNext(i);
					if (i >= array.Length)
						return false;
					firstRow = array[i].GetFirstRow();
					lastRow = array[i].GetLastRow();
					firstColumn = array[i].GetFirstColumn();
					lastColumn = array[i].GetLastColumn();
					if (firstRow > row)
						return false;
				}
			}
		}
	}
	internal partial class CellFlags : SCG.IComparer<CellFlags.ConditionalFormat>
	{
		/// <summary>
		/// Holds the formats collected by Begin, the match cache, and the flags saved between
		/// nested passes.
		/// </summary>
		ConditionalState state;
		/// <summary>
		/// calcVersion and calcStamp record the engine version and book change stamp that the
		/// cached results were computed for; a calcStamp of zero forces them to be recomputed.
		/// </summary>
		int calcVersion;
		long calcStamp;
		/// <summary>
		/// Counts edits since the last Consolidate, which skips its work until this reaches the
		/// threshold.
		/// </summary>
		int changeCount;
		int count;
		int maxPriority;
		ConditionalFormat.FormatEntry[] items;
		Worksheet worksheet;
		CellFlag flags;

		internal CellFlags(Worksheet worksheet) { this.worksheet = worksheet; }

		internal void Add(ConditionalFormat.FormatEntry entry)
		{
			changeCount++;
			if (items == null || count == items.Length)
			{
				// Grows by about 70 percent with a floor of 3: for example a count of 0 gives 3
				// slots, 3 gives 5, and 5 gives 8.
				ConditionalFormat.FormatEntry[] grown = new ConditionalFormat.FormatEntry[Math.Max(3, count * 17 / 10)];
				if (items != null)
					ArrayUtil.Copy(items, grown, count);
				items = grown;
			}
			items[count++] = entry;
		}

		internal void InvalidateAll()
		{
			for (int i = 0; i < count; i++)
				items[i].Invalidate();
		}

		internal void RemoveDeleted()
		{
			for (int i = 0; i < count; i++)
			{
				if (items[i].IsDeleted())
				{
					// Stepping i back makes the entry that RemoveAt shifted into slot i get
					// checked too.
					RemoveAt(i);
					i--;
				}
			}
			// A threshold of 1 merges entries now if anything was added since the last
			// consolidation.
			Consolidate(1);
		}

		internal void ClearRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				// Cuts the cleared rectangle out of the entry's areas; an entry left with no areas
				// is removed.
				entry.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				if (!entry.HasAreas())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void ClearRange(CellRange range)
		{
			for (int i = 0; i < range.GetAreaCount(); i++)
			{
				global::CellRange area = range.GetArea(i);
				ClearRange(area.GetFirstRow(), area.GetFirstColumn(), area.GetLastRow(), area.GetLastColumn());
			}
		}

		internal void ClearRanges(RangeList ranges)
		{
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				entry.RemoveAreas(ranges);
				if (!entry.HasAreas())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void ClearItems()
		{
			// Detaches from the end so the count stays right if a Detach call throws part way
			// through.
			while (count != 0)
				items[--count].Detach();
		}

		internal void CopyFrom(CellFlags source)
		{
			int sourceCount = source.count;
			if (sourceCount != 0)
			{
				// Builds a new array sized to the source and copies each entry through a context
				// that spans the whole sheet, rows 0 to 1048575 and columns 0 to 16383.
				items = new ConditionalFormat.FormatEntry[sourceCount];
				global::CellRange all = new global::CellRange(0, 0, 1048575, 16383);
				Formulas.CopyContext context = new Formulas.CopyContext(source.worksheet, worksheet, false, all, all, true, false);
				for (int i = 0; i < sourceCount; i++)
				{
					items[i] = new ConditionalFormat.FormatEntry(worksheet);
					items[i].CopyFrom(context, source.items[i], true);
					count++;
				}
			}
		}

		internal void CopyRange(Formulas.CopyContext context, CellFlags source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn,
			int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
		{
			int sourceCount = source.count;
			if (sourceCount != 0)
			{
				// A context for just the two rectangles is built only when the caller gives none.
				if (context == null)
					context = new Formulas.CopyContext(source.worksheet, worksheet, false,
						new global::CellRange(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn),
						new global::CellRange(targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn), false, false);
				for (int i = 0; i < sourceCount; i++)
				{
					ConditionalFormat.FormatEntry sourceEntry = source.items[i];
					if (sourceEntry.Intersects(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn))
					{
						ConditionalFormat.FormatEntry target = sourceEntry;
						// When copying within the same index, the existing entry just gets extra
						// areas; otherwise a clone marked as copied is added, then given the moved
						// areas.
						if (!ReferenceEquals(source, this))
						{
							target = new ConditionalFormat.FormatEntry(worksheet);
							target.CopyFrom(context, sourceEntry, false);
							target.SetCopied(true);
							Add(target);
						}
						target.CopyAreas(sourceEntry, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn,
							targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn);
					}
				}
			}
		}

		/// <summary>
		/// Detaches the entry, shifts the tail left by one and clears the freed last slot so it
		/// keeps no reference.
		/// </summary>
		internal void RemoveAt(int index)
		{
			items[index].Detach();
			if (index + 1 < count)
				ArrayUtil.Copy(items, index + 1, items, index, count - (index + 1));
			items[--count] = null;
		}

		internal void Remove(ConditionalFormat.FormatEntry entry)
		{
			// The loop has no bound, so the entry must be in the list.
			for (int i = 0; ; i++)
			{
				if (ReferenceEquals(items[i], entry))
				{
					RemoveAt(i);
					return;
				}
			}
		}

		internal void ShiftCells(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
		{
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				entry.ShiftCells(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				if (!entry.HasAreas())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void ResetCalcState()
		{
			// Zeroing the stamp makes the next Begin recompute results even if nothing else
			// changed.
			calcStamp = 0L;
			if (state.cache != null)
			{
				state.cache.Reset();
				return;
			}
			// The cache may be held in state or still parked in its slot, so whichever one exists
			// is reset.
			FormatMatch.MatchCache cache = state.cacheSlot.Get();
			if (cache != null)
				cache.Reset();
		}

		/// <summary>
		/// Starts a nested pass: the current cache goes back to its slot and the outer state is
		/// handed to the caller, who later passes it to Restore.
		/// </summary>
		internal void Begin(int firstRow, int firstColumn, int lastRow, int lastColumn, CellFlag kinds, out ConditionalState saved)
		{
			ReleaseCache();
			saved = state;
			state = default(ConditionalState);
			Begin(firstRow, firstColumn, lastRow, lastColumn, kinds);
		}

		internal void Begin(int firstRow, int firstColumn, int lastRow, int lastColumn, CellFlag kinds)
		{
			state.requested = kinds;
			// When any of the requested flags under mask 385 are also present, the region is
			// widened by one cell on each side, clamped to the sheet limits, so neighbouring cells
			// are taken into account.
			if (((int)(kinds & flags) & 385) != 0)
			{
				if (firstRow > 0)
					firstRow--;
				if (firstColumn > 0)
					firstColumn--;
				if (lastRow < 1048575)
					lastRow++;
				if (lastColumn < 16383)
					lastColumn++;
			}
			state.formats = GetFormats(firstRow, firstColumn, lastRow, lastColumn, kinds, out state.activeFlags);
			if (state.formats != null)
			{
				Workbook book = worksheet.Book;
				FormulaEngine engine = book.engine;
				// Results are reset when the engine version or book change stamp has moved and no
				// calculation is running, or when no stamp has been recorded yet.
				if ((engine.GetCalcVersion() != calcVersion || book.GetChangeStamp() != calcStamp) && !engine.IsCalculating() || calcStamp == 0L)
				{
					ResetCalcState();
					for (int i = 0; i < count; i++)
						items[i].ResetResults();
					// During a calculation the completed version is not recorded, so the next pass
					// checks again.
					if (!engine.IsCalculating())
						calcVersion = engine.GetCompletedVersion();
					calcStamp = book.GetChangeStamp();
				}
				// Takes the cache out of its slot so this pass holds it alone; ReleaseCache puts
				// it back.
				AcquireCache();
			}
		}

		internal void End()
		{
			ReleaseCache();
			state.formats = null;
			state.requested = CellFlag.None;
		}

		internal void Restore(ref ConditionalState saved)
		{
			state = saved;
			AcquireCache();
		}

		void ReleaseCache()
		{
			if (state.cache != null)
			{
				state.cacheSlot.Release(state.cache);
				state.cache = null;
			}
		}

		void AcquireCache()
		{
			// Clears the slot once the cache is taken, so a nested pass cannot get the same cache.
			if ((state.cache = state.cacheSlot.Get()) != null)
				state.cacheSlot.Set(null);
		}

		/// <summary>
		/// Returns the cell's match from the cache if there is one; otherwise it evaluates every
		/// collected format whose areas contain the cell, in list order, and stops after a true
		/// format marked stop-if-true.
		/// </summary>
		FormatMatch FindMatch(int row, int column, ref bool isVolatile)
		{
			FormatMatch match = null;
			if (state.formats != null)
			{
				if (state.cache != null)
					match = state.cache.Find(row, column);
				if (match == null)
				{
					for (int n = state.formats.GetCount(), i = 0; i < n; i++)
					{
						ConditionalFormat format = state.formats.Get(i);
						if (format.GetEntry().Contains(row, column))
						{
							if (match == null)
							{
								match = new FormatMatch(row, column);
								// New matches are cached only when the request is exactly Cached.
								if (state.requested == CellFlag.Cached)
								{
									if (state.cache == null)
										state.cache = new FormatMatch.MatchCache();
									state.cache.Add(match);
								}
							}
							if (format.GetEntry().IsVolatile())
								match.isVolatile = true;
							if (format.Evaluate(match))
							{
								match.Add(format);
								if (format.StopIfTrue())
									break;
							}
						}
					}
				}
			}
			if (match != null)
				isVolatile = match.isVolatile || worksheet.GetCalcEngine().IsCalculating();
			return match;
		}

		internal int FindFirstColumn(int firstColumn, int lastColumn, int row)
		{
			// lastColumn + 1 means no column was found; each format then searches only to the left
			// of the best result so far.
			int result = lastColumn + 1;
			if ((state.activeFlags & (CellFlag.DataBar | CellFlag.IconSet | CellFlag.Border)) != 0)
			{
				for (int n = state.formats.GetCount(), i = 0; i < n; i++)
				{
					result = state.formats.Get(i).GetEntry().GetAreas().FindFirstColumn(firstColumn, result - 1, row);
					// No column can come before firstColumn, so the search ends early: with
					// columns 0 to 10, a first format giving 0 skips the others.
					if (result == firstColumn)
						break;
				}
			}
			return result;
		}

		internal void ApplyVisuals(int row, int column, ref DataBarInfo dataBar, ref IconInfo icon, ref bool applied, ref bool isVolatile)
		{
			if ((state.activeFlags & (CellFlag.DataBar | CellFlag.IconSet)) != 0)
			{
				FormatMatch match = FindMatch(row, column, ref isVolatile);
				if (match != null)
				{
					List2<ConditionalFormat> formats = match.GetFormats();
					if (formats != null)
					{
						// The first matching format that has a data bar renderer sets the data
						// bar, and the first with an icon set renderer sets the icon; the loop
						// ends once both are done.
						FormatResultFlags pending = FormatResultFlags.DataBar | FormatResultFlags.IconSet;
						for (int n = formats.GetCount(), i = 0; i < n; i++)
						{
							ConditionalFormat format = formats.Get(i);
							if ((pending & FormatResultFlags.DataBar) != 0)
							{
								ConditionalFormat.Renderers.DataBarRenderer dataBarRenderer = format.GetDataBarRenderer();
								if (dataBarRenderer != null)
								{
									dataBarRenderer.Apply(match, ref dataBar, ref applied);
									pending &= ~FormatResultFlags.DataBar;
								}
							}
							if ((pending & FormatResultFlags.IconSet) != 0)
							{
								ConditionalFormat.Renderers.IconSetRenderer iconRenderer = format.GetIconSetRenderer();
								if (iconRenderer != null)
								{
									iconRenderer.Apply(match, ref icon, ref applied);
									pending &= ~FormatResultFlags.IconSet;
								}
							}
							if (pending == 0)
								break;
						}
					}
				}
			}
		}

		internal void ApplyFont(int row, int column, ref FontData.FontFlags font, ref UnderlineStyle underline, ref Color color, ref bool applied, ref bool isVolatile)
		{
			if ((state.activeFlags & CellFlag.Font) != 0)
			{
				FormatMatch match = FindMatch(row, column, ref isVolatile);
				if (match != null)
				{
					List2<ConditionalFormat> formats = match.GetFormats();
					if (formats != null)
					{
						// Each format is given the still-pending font flags by ref, and the loop
						// ends once they are all cleared.
						FontData.FontFlags pending = FontData.FontFlags.Bold | FontData.FontFlags.Italic | FontData.FontFlags.Underline | FontData.FontFlags.Strikethrough | FontData.FontFlags.Color;
						for (int n = formats.GetCount(), i = 0; i < n; i++)
						{
							formats.Get(i).ApplyFont(ref pending, ref font, ref underline, ref color, ref applied);
							if (pending == 0)
								break;
						}
					}
				}
			}
		}

		internal void ApplyBorders(int row, int column, ref BorderInfo borders, ref bool isVolatile)
		{
			if ((state.activeFlags & CellFlag.Border) != 0)
			{
				FormatMatch match = FindMatch(row, column, ref isVolatile);
				if (match != null)
				{
					List2<ConditionalFormat> formats = match.GetFormats();
					if (formats != null)
					{
						// Same pattern as for fonts, with a single pending flag for borders.
						bool pending = true;
						for (int n = formats.GetCount(), i = 0; i < n; i++)
						{
							formats.Get(i).ApplyBorders(ref pending, ref borders);
							if (!pending)
								break;
						}
					}
				}
			}
		}

		internal void ApplyInterior(int row, int column, ref Pattern pattern, ref Color color, ref Color patternColor, ref FillData.GradientData gradient, ref bool isVolatile)
		{
			if ((state.activeFlags & CellFlag.Interior) != 0)
			{
				FormatMatch match = FindMatch(row, column, ref isVolatile);
				if (match != null)
				{
					List2<ConditionalFormat> formats = match.GetFormats();
					if (formats != null)
					{
						// Starts with every fill flag pending and ends once the formats have
						// cleared them all.
						FillData.FillFlags pending = FillData.FillFlags.All;
						for (int n = formats.GetCount(), i = 0; i < n; i++)
						{
							formats.Get(i).ApplyInterior(match, ref pending, ref pattern, ref color, ref patternColor, ref gradient);
							if (pending == 0)
								break;
						}
					}
				}
			}
		}

		internal void UpdateMaxPriority(int priority)
		{
			if (priority > maxPriority)
				maxPriority = priority;
		}

		internal int NextPriority()
		{
			// Returns one above the highest priority seen: for example a maximum of 4 gives 5 and
			// stores 5.
			return ++maxPriority;
		}

		internal void UpdateReferences(Formulas.ReferenceUpdate update)
		{
			// Passed by ref to every entry, so all entries add to the same list.
			RangeList removed = null;
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				entry.UpdateReferences(update, ref removed);
				if (!entry.HasAreas())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal List2<ConditionalFormat> GetFormats(int firstRow, int firstColumn, int lastRow, int lastColumn, CellFlag kinds, out CellFlag activeFlags)
		{
			// Merges any pending changes before collecting, so duplicate entries do not each add
			// their formats.
			Consolidate(1);
			List2<ConditionalFormat> result = null;
			activeFlags = CellFlag.None;
			// Returns null when none of the requested kinds are present or the rectangle is
			// invalid.
			if (HasFlags(kinds) && RangeUtil.IsValid(firstRow, firstColumn, lastRow, lastColumn))
			{
				for (int i = 0; i < count; i++)
					items[i].CollectFormats(firstRow, firstColumn, lastRow, lastColumn, ref result, kinds, ref activeFlags);
				if (result != null)
					result.Sort(this);
			}
			return result;
		}

		/// <summary>
		/// uniform stays true only when no entry, or exactly one entry, intersects the range and
		/// that entry covers all of it; single is the first entry whose areas match the range.
		/// </summary>
		internal void CollectFormats(CellRange range, List2<ConditionalFormat> formats, out ConditionalFormat.FormatEntry single, out bool uniform, int threshold)
		{
			Consolidate(threshold);
			// maxPriority is rebuilt from every entry, including those that miss the range, so
			// NextPriority stays above all of them.
			maxPriority = 0;
			single = null;
			uniform = true;
			bool found = false;
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				bool intersects = entry.Intersects(range);
				if (intersects)
				{
					if (found)
						uniform = false;
					else
					{
						found = true;
						if (!entry.Covers(range))
							uniform = false;
					}
					if (single == null && entry.Matches(range))
						single = entry;
				}
				entry.Collect(range, formats, intersects, ref maxPriority);
			}
			formats.Sort(this);
		}

		internal ConditionalFormat.FormatEntry FindEntry(CellRange range)
		{
			Consolidate(1);
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				if (entry.Matches(range))
					return entry;
			}
			return null;
		}

		/// <summary>
		/// Merges entries that CanMerge reports as mergeable and that the LookupSet finds equal,
		/// leaving overlapping entries as they are.
		/// </summary>
		internal void Consolidate(int threshold)
		{
			if (changeCount >= threshold && changeCount > 0)
			{
				if (count > 1)
				{
					// The scratch range lists are shared through the workbook, so they are cleared
					// before use.
					RangeList seen = worksheet.Book.GetScratchRanges();
					RangeList overlaps = worksheet.Book.GetScratchOverlaps();
					seen.Clear();
					overlaps.Clear();
					for (int i = 0; i < count; i++)
					{
						RangeList areas = items[i].GetAreas();
						// overlaps gathers the areas of each entry that meets an area of an
						// earlier entry.
						if (seen.Intersects(areas))
							overlaps.Add(areas);
						seen.Add(areas);
					}
					LookupSet<ConditionalFormat.FormatEntry>.ElementBase unique = new LookupSet<ConditionalFormat.FormatEntry>.ElementBase(count);
					int index = count;
					// Walks backwards so that Remove only shifts entries that have already been
					// visited.
					while (index-- > 0)
					{
						ConditionalFormat.FormatEntry entry = items[index];
						if (entry.CanMerge() && !overlaps.Intersects(entry.GetAreas()))
						{
							ConditionalFormat.FormatEntry existing = unique.GetOrAdd(entry);
							if (!ReferenceEquals(existing, entry))
							{
								// The earlier entry is merged into the one with the higher index
								// that was found first, then removed.
								existing.Merge(entry);
								Remove(entry);
							}
						}
					}
				}
				// The counter is reset even when there are fewer than two entries, since nothing
				// can merge.
				changeCount = 0;
			}
		}

		internal void MoveCells(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
		{
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				entry.MoveCells(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				if (!entry.HasAreas())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal bool IsUniform(CellRange range)
		{
			bool uniform = true;
			bool found = false;
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry entry = items[i];
				if (entry.Intersects(range))
				{
					if (found)
					{
						uniform = false;
						break;
					}
					found = true;
					if (!entry.Covers(range))
					{
						uniform = false;
						break;
					}
				}
			}
			return uniform;
		}

		/// <summary>
		/// Sets a one-column area: for example row 5, column 2 and rowCount 3 give rows 5 to 7 in
		/// column 2.
		/// </summary>
		internal ConditionalFormat.FormatEntry AddEntry(ConditionalFormat.FormatEntry entry, int row, int column, int rowCount)
		{
			ConditionalFormat.FormatEntry result = AddOrReuse(entry);
			result.SetArea(row, column, row + rowCount - 1, column);
			return result;
		}

		internal ConditionalFormat.FormatEntry AddOrReuse(ConditionalFormat.FormatEntry entry)
		{
			for (int i = 0; i < count; i++)
			{
				ConditionalFormat.FormatEntry existing = items[i];
				// If an equal entry exists, the given one is detached and the existing entry is
				// returned, so callers must use the return value.
				if (existing.IsSameAs(entry, false))
				{
					entry.Detach();
					return existing;
				}
			}
			Add(entry);
			return entry;
		}

		#region Interface support

		/// <summary>
		/// Each overload accepts only the condition types it handles and throws ArgumentException
		/// for any other.
		/// </summary>
		internal void PreValidateCore(FormatConditionType formatConditionType)
		{
			switch (formatConditionType)
			{
				case FormatConditionType.ColorScale:
				case FormatConditionType.Databar:
				case FormatConditionType.Top10:
				case FormatConditionType.IconSets:
				case FormatConditionType.UniqueValues:
				case FormatConditionType.BlanksCondition:
				case FormatConditionType.AboveAverageCondition:
				case FormatConditionType.NoBlanksCondition:
				case FormatConditionType.ErrorsCondition:
				case FormatConditionType.NoErrorsCondition:
					return;
			}
			throw new ArgumentException("Invalid conditional format type.");
		}

		/// <summary>
		/// The operator and formulas are not checked here.
		/// </summary>
		internal void PreValidateCore(FormatConditionType formatConditionType, ref FormatConditionOperator formatConditionOperator, string formula1, string formula2)
		{
			switch (formatConditionType)
			{
				case FormatConditionType.CellValue:
				case FormatConditionType.Expression:
					return;
			}
			throw new ArgumentException("Invalid conditional format type.");
		}

		internal void PreValidateCore(FormatConditionType formatConditionType, ContainsOperator contains, string textString)
		{
			if (formatConditionType != FormatConditionType.TextString)
				throw new ArgumentException("Invalid conditional format type.");

			if (contains == ContainsOperator.NotSet)
				throw new ArgumentException("Invalid text operator.");
		}
		internal void PreValidateCore(FormatConditionType formatConditionType, TimePeriods timePeriod)
		{
			if (formatConditionType != FormatConditionType.TimePeriod)
				throw new ArgumentException("Invalid conditional format type.");

			if (timePeriod == TimePeriods.NotSet)
				throw new ArgumentException("Invalid period operator.");
		}

		#endregion

		#region Auto Formula construction

		/// <summary>
		/// Builds formula text for the built-in condition types, based on the address of the
		/// range's first cell, then parses it as the result formula; CellValue and Expression use
		/// formula1 as the result and formula2 as the value formula.
		/// </summary>
		internal void GetOptimizedExpressionAutoFormulas(FormatConditionType type, FormatConditionOperator conditionOperator, ContainsOperator contains, TimePeriods timePeriodType,
			string formula1, string formula2, string textString, CellRange rng, out Formulas.ArgumentInfo resultAutoFormula, out Formulas.ArgumentInfo valueAutoFormula)
		{
			valueAutoFormula = null;
			int row = rng.Row;
			int column = rng.Column;
			GlobalizationPreferences globPrefs = worksheet.GetGlobalizationPreferences();
			string equal = null;
			Workbook tmp = worksheet.Book;
			switch (type)
			{
				case FormatConditionType.TextString:
					string cellReference = tmp.GetAddress(row, column);

					// The search text is parsed as a value formula and written back as text into
					// the shared workbook scratch buffer, which is cleared first.
					valueAutoFormula = ParseOptimizedAutoFormula(type, conditionOperator, textString, 2, row, column, false, false, globPrefs);
					tmp.scratch.SetLength(0);
					if (valueAutoFormula != null)
						tmp.engine.Transform(ref tmp.engine.GetState().arrayCore, worksheet, row, column, valueAutoFormula, tmp.GetCultureInfo(), ref tmp.scratch);

					// An empty result becomes an empty string literal, so the generated formula
					// stays valid.
					string testString = tmp.scratch.GetLength() != 0 ? tmp.scratch.ToString() : "\"\"";

					switch (contains)
					{
						case ContainsOperator.BeginsWith:
							// For example, with the address A1 and a test string T this gives
							// =LEFT(A1,LEN(T))=T.
							equal = "=LEFT(" + cellReference + ",LEN(" + testString + "))=" + testString; break;
						case ContainsOperator.EndsWith:
							equal = "=RIGHT(" + cellReference + ",LEN(" + testString + "))=" + testString; break;
						case ContainsOperator.DoesNotContain:
							equal = "=ISERROR(SEARCH(" + testString + "," + cellReference + "))"; break;
						// Contains and any other operator use the NOT(ISERROR(SEARCH(...))) form.
						default:
							equal = "=NOT(ISERROR(SEARCH(" + testString + "," + cellReference + ")))"; break;
					}
					break;
				case FormatConditionType.ErrorsCondition:
					equal = "=ISERROR(" + tmp.GetAddress(row, column) + ")";
					break;
				case FormatConditionType.NoErrorsCondition:
					equal = "=NOT(ISERROR(" + tmp.GetAddress(row, column) + "))";
					break;
				case FormatConditionType.BlanksCondition:
					// TRIM makes cells that hold only spaces count as blank.
					equal = "=LEN(TRIM(" + tmp.GetAddress(row, column) + "))=0";
					break;
				case FormatConditionType.NoBlanksCondition:
					equal = "=LEN(TRIM(" + tmp.GetAddress(row, column) + "))>0";
					break;
				case FormatConditionType.TimePeriod:
					string addressA1 = tmp.GetAddress(row, column);
					switch (timePeriodType)
					{
						case TimePeriods.Last7Days:
							// FLOOR(...,1) drops the time of day, so a date counts from today back
							// through the six days before it.
							equal = "=AND(TODAY()-FLOOR(" + addressA1 + ",1)<=6,FLOOR(" + addressA1 + ",1)<=TODAY())";
							break;
						case TimePeriods.LastMonth:
							equal = "=AND(MONTH(" + addressA1 + ")=MONTH(EDATE(TODAY(),0-1)),YEAR(" + addressA1 + ")=YEAR(EDATE(TODAY(),0-1)))";
							break;
						case TimePeriods.LastWeek:
							equal = "=AND(TODAY()-ROUNDDOWN(" + addressA1 + ",0)>=(WEEKDAY(TODAY())),TODAY()-ROUNDDOWN(" + addressA1 + ",0)<(WEEKDAY(TODAY())+7))";
							break;
						case TimePeriods.NextMonth:
							equal = "=AND(MONTH(" + addressA1 + ")=MONTH(EDATE(TODAY(),0+1)),YEAR(" + addressA1 + ")=YEAR(EDATE(TODAY(),0+1)))";
							break;
						case TimePeriods.NextWeek:
							equal = "=AND(ROUNDDOWN(" + addressA1 + ",0)-TODAY()>(7-WEEKDAY(TODAY())),ROUNDDOWN(" + addressA1 + ",0)-TODAY()<(15-WEEKDAY(TODAY())))";
							break;
						case TimePeriods.ThisMonth:
							equal = "=AND(MONTH(" + addressA1 + ")=MONTH(TODAY()),YEAR(" + addressA1 + ")=YEAR(TODAY()))";
							break;
						case TimePeriods.ThisWeek:
							equal = "=AND(TODAY()-ROUNDDOWN(" + addressA1 + ",0)<=WEEKDAY(TODAY())-1,ROUNDDOWN(" + addressA1 + ",0)-TODAY()<=7-WEEKDAY(TODAY()))";
							break;
						case TimePeriods.Today:
							equal = "=FLOOR(" + addressA1 + ",1)=TODAY()";
							break;
						case TimePeriods.Tomorrow:
							equal = "=FLOOR(" + addressA1 + ",1)=TODAY()+1";
							break;
						default:
							// Any period not listed above, including yesterday, compares the date
							// with TODAY()-1.
							equal = "=FLOOR(" + addressA1 + ",1)=TODAY()-1";
							break;
					}
					break;
				case FormatConditionType.CellValue:
				case FormatConditionType.Expression:
					valueAutoFormula = ParseOptimizedAutoFormula(type, conditionOperator, formula2, 2, row, column, false, false, globPrefs);
					break;
			}

			// Generated text is parsed with the eighth argument true; the caller's formula1 is
			// parsed with it false.
			if (equal != null)
				resultAutoFormula = ParseOptimizedAutoFormula(type, conditionOperator, equal, 1, row, column, false, true, globPrefs);
			else resultAutoFormula = ParseOptimizedAutoFormula(type, conditionOperator, formula1, 1, row, column, false, false, globPrefs);
		}

		#endregion
	}
}
