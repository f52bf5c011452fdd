/*
 * Keeps two sheet-level collections: CellStore, a row-ordered store of merged-cell rectangles, and
 * RuleComparer, the sheet's list of conditional-format rules. CellStore shifts or deletes its
 * rectangles when blocks of cells move, re-sorts and deduplicates them, writes them as BIFF
 * MergeCells records or an XML mergeCells element, and offers a cursor that walks areas row by row
 * during a cell scan. RuleComparer owns a growable rule array; removals and area edits delete any
 * rule left without a range, and MergeDuplicates folds equal rules together before lookups.
 * Per-cell queries need BeginOperation or PushOperation first, which gathers the formats touching
 * an area into the shared state field; the Resolve methods then evaluate cells through
 * EvaluateCell, and EndOperation or RestoreState releases that state.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal partial class CellStore : IComparer<GridRect>
	{
		/// <summary>
		/// Moves each area that intersects the block by rowOffset and columnOffset, rewriting it in
		/// place, or deletes it when its shifted far corner lands before minRow or minColumn. Only
		/// the far corner is tested: with minRow 5, an area on rows 5 to 6 and rowOffset -3 gets
		/// lastRow 3, which is below 5, so it is removed. Order is checked only against the
		/// previous used slot, and a single sort runs at the end if any pair came out inverted.
		/// </summary>
		internal void OffsetAreas(int minRow, int minColumn, int maxRow, int maxColumn, int rowOffset, int columnOffset)
		{
			if (this.GetCount() != 0)
			{
				bool needsSort = false;
				// Storage is indexed by physical slot, and NextPhysical steps between used slots;
				// a step that reaches cells.Length or beyond ends the walk.
				GridRect[] cells = this.areas.Storage;
				// Start the scan maxWidth - 1 before minRow so that areas beginning before minRow are
				// still checked.
				int index = this.FindFirstFromRow(minRow - this.maxWidth + 1);
				// Unlike the other shift method, this scan does not stop after maxRow; it walks to
				// the end of storage.
				while (index < cells.Length)
				{
					GridRect area = cells[index];
					if (area.Intersects(minRow, minColumn, maxRow, maxColumn))
					{
						// Bumped once for every touched area, whether it ends up moved or removed.
						this.version++;
						int lastRow = area.MaxRow + rowOffset;
						int lastColumn = area.MaxColumn + columnOffset;
						// An area pushed wholly before minRow or minColumn by the shift is deleted rather
						// than kept with its bounds inverted.
						if (lastRow >= minRow && lastColumn >= minColumn)
						{
							cells[index].Set(area.MinRow + rowOffset, area.MinColumn + columnOffset, lastRow, lastColumn);
							// Slot 0 has no predecessor to compare with, and PreviousPhysical can
							// return a negative value when no earlier slot is in use.
							if (index > 0)
							{
								int previous = this.areas.PreviousPhysical(index);
								if (previous >= 0 && cells[previous].CompareTo(ref cells[index]) > 0)
								{
									needsSort = true;
								}
							}
						}
						else
						{
							// RemoveAt takes a logical position, so the physical slot is mapped to
							// logical and back; after removal that logical position holds the
							// following area, so the loop continues without advancing.
							int slot = this.areas.ToLogical(index);
							this.areas.RemoveAt(slot);
							index = this.areas.ToPhysical(slot);
							continue;
						}
					}
					index = this.areas.NextPhysical(index);
				}
				if (needsSort)
				{
					this.SortAndRemoveDuplicates();
				}
			}
		}

		/// <summary>
		/// Offsets each area that intersects the block by the two offsets, in place, and never
		/// deletes any. The scan starts at the same candidate as OffsetAreas, maxWidth - 1 rows
		/// before minRow. The next slot is read before the offset, so the walk follows storage
		/// order as it stood, and each moved area is compared only with that following slot; one
		/// sort at the end restores order if any comparison found an inversion.
		/// </summary>
		internal void 뽔(int minRow, int minColumn, int maxRow, int maxColumn, int rowOffset, int columnOffset)
		{
			if (this.GetCount() != 0)
			{
				bool needsSort = false;
				GridRect[] cells = this.areas.Storage;
				int index = this.FindFirstFromRow(minRow - this.maxWidth + 1);
				// The scan stops at the first area that starts after maxRow. Later areas cannot lie
				// inside the shifted block.
				while (index < cells.Length && cells[index].MinRow <= maxRow)
				{
					int next = this.areas.NextPhysical(index);
					if (cells[index].Intersects(minRow, minColumn, maxRow, maxColumn))
					{
						this.version++;
						cells[index].Offset(rowOffset, columnOffset);
						if (next < cells.Length && cells[index].CompareTo(ref cells[next]) > 0)
						{
							needsSort = true;
						}
					}
					index = next;
				}
				if (needsSort)
				{
					this.SortAndRemoveDuplicates();
				}
			}
		}

		/// <summary>
		/// Sorts the areas with this store as comparer, so identical rectangles become adjacent,
		/// then deletes each area identical to the one before it, keeping the first. After a
		/// removal, previous and current are re-derived from logical positions because physical and
		/// logical positions can differ, and count is recomputed as the physical position of the
		/// logical end. Example: sorted A, A, B removes the second A, leaves previous on the first
		/// A and moves current to B.
		/// </summary>
		internal void SortAndRemoveDuplicates()
		{
			this.areas.Sort(this);
			GridRect[] cells = this.areas.Storage;
			int count = this.areas.Count;
			int previous = 0;
			int current = 1;
			while (current < count)
			{
				if (cells[previous].IsSameAs(ref cells[current]))
				{
					int slot = this.areas.ToLogical(current);
					this.areas.RemoveAt(slot);
					previous = this.areas.ToPhysical(slot - 1);
					current = this.areas.ToPhysical(slot);
					count = this.areas.ToPhysical(this.areas.Count);
				}
				else
				{
					// No duplicate here, so the pair simply moves forward by one.
					previous = current++;
				}
			}
		}

		/// <summary>
		/// Writes the merged areas as BIFF MergeCells records. A first pass counts the areas that
		/// pass FitsSmallGrid, ending at the first area whose MinRow exceeds 65535. The second pass
		/// writes records of at most 1027 areas, each a UInt16 count followed by four UInt16 values
		/// per area: first row, last row, first column, last column, with the last row clamped to
		/// 65535 and the last column to 255. Example: 2,500 fitting areas give records of 1027,
		/// 1027 and 446 areas.
		/// </summary>
		internal void WriteBinary(BiffRecordStream writer)
		{
			int total = 0;
			GridRect[] cells = this.areas.Storage;
			for (int i = this.areas.ToPhysical(0); i < cells.Length && cells[i].MinRow <= 65535; i = this.areas.NextPhysical(i))
			{
				if (cells[i].FitsSmallGrid())
				{
					total++;
				}
			}
			int index = this.areas.ToPhysical(0);
			int written = 0;
			while (true)
			{
				// batch reaches 0 once every counted area is written, which also ends the loop
				// immediately when total is 0, so an empty store writes no record.
				int batch = Math.Min(total - written, 1027);
				if (batch == 0)
				{
					break;
				}
				writer.BeginRecord(BiffRecordStream.RecordType.MergeCells);
				((BiffStreamBase)writer).WriteUInt16(batch);
				// Non-fitting areas are stepped over without being written, and batch falls only
				// for written ones, so each record holds exactly the count written at its start.
				do
				{
					GridRect area = cells[index];
					index = this.areas.NextPhysical(index);
					if (area.FitsSmallGrid())
					{
						((BiffStreamBase)writer).WriteUInt16(area.MinRow);
						((BiffStreamBase)writer).WriteUInt16(Math.Min(area.MaxRow, 65535));
						((BiffStreamBase)writer).WriteUInt16(area.MinColumn);
						((BiffStreamBase)writer).WriteUInt16(Math.Min(area.MaxColumn, 255));
						written++;
						batch--;
					}
				}
				while (batch != 0);
				writer.EndRecord();
			}
		}

		/// <summary>
		/// Writes one mergeCells element with a count attribute and a mergeCell child carrying a
		/// ref range attribute for every stored area, with no size filter as in the binary path. An
		/// empty store writes nothing at all.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer)
		{
			int index = this.areas.ToPhysical(0);
			GridRect[] cells = this.areas.Storage;
			if (index < cells.Length)
			{
				writer.WriteStartElement("mergeCells");
				writer.WriteIntAttribute("count", this.GetCount());
				do
				{
					writer.WriteStartElement("mergeCell");
					writer.WriteRangeAttribute("ref", ref cells[index]);
					writer.WriteEndElement();
					index = this.areas.NextPhysical(index);
				}
				while (index < cells.Length);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Adapts GridRect.CompareTo to IComparer so the store itself can be passed to areas.Sort.
		/// </summary>
		int IComparer<GridRect>.Compare(GridRect x, GridRect y)
		{
			return x.CompareTo(ref y);
		}

		/// <summary>
		/// Cursor over a CellStore's areas for a scan that moves down the rows. NextStart is the
		/// first row of the area at the cursor, or int.MaxValue when none remains, so a caller can
		/// skip rows above it. Start must run first, since the other methods read the owner and
		/// position it sets.
		/// </summary>
		internal struct MergeAreaCursor
		{
			internal int NextStart;

			private Worksheet.CellStore owner;

			private int position;

			/// <summary>
			/// Positions the cursor on the first area that could still reach row, starting maxWidth
			/// - 1 rows above it. An empty store or no candidate leaves NextStart at int.MaxValue
			/// and the owner unset.
			/// </summary>
			internal void Start(Worksheet.CellStore store, int row)
			{
				this.NextStart = int.MaxValue;
				if (store.GetCount() != 0)
				{
					this.owner = store;
					GridRect[] cells = store.areas.Storage;
					int index = store.FindFirstFromRow(row - store.maxWidth + 1);
					if (index < cells.Length)
					{
						this.position = index;
						this.NextStart = cells[this.position].MinRow;
					}
				}
			}

			/// <summary>
			/// Scans forward from the cursor, without moving it, to the area that contains the cell
			/// and returns that area's column bounds. The loop has no end check, so it relies on
			/// such an area existing, such as one MoveToCovering has just reported as found.
			/// </summary>
			internal void GetColumnSpan(int row, int column, out int firstColumn, out int lastColumn)
			{
				GridRect[] cells = this.owner.areas.Storage;
				int index = this.position;
				while (!cells[index].Contains(row, column))
				{
					index = this.owner.areas.NextPhysical(index);
				}
				firstColumn = cells[index].MinColumn;
				lastColumn = cells[index].MaxColumn;
			}

			/// <summary>
			/// This moves the cursor past areas that end above row row, but never past one that
			/// could still cover a later column of that row. Column matching then scans ahead
			/// without moving the cursor. found is set only when a covering area is found. The result
			/// is true when that area spans more than one row.
			/// </summary>
			internal bool MoveToCovering(int row, int column, ref bool found)
			{
				GridRect[] cells = this.owner.areas.Storage;
				int index = this.position;
				// NextStart always equals the MinRow of the area at position, so it serves as the
				// first row without another read.
				int firstRow = this.NextStart;
				int lastRow = cells[index].MaxRow;
				int firstColumn = cells[index].MinColumn;
				int lastColumn = cells[index].MaxColumn;
				// This first loop does move the cursor, updating position and NextStart at each
				// step.
				while (lastRow < row)
				{
					index = this.owner.areas.NextPhysical(index);
					this.position = index;
					if (index >= cells.Length)
					{
						this.NextStart = int.MaxValue;
						return false;
					}
					firstRow = cells[index].MinRow;
					this.NextStart = firstRow;
					lastRow = cells[index].MaxRow;
					firstColumn = cells[index].MinColumn;
					lastColumn = cells[index].MaxColumn;
					// The next area starts below row, so nothing at or after the cursor can cover
					// the cell.
					if (firstRow > row)
					{
						return false;
					}
				}
				// From here only the local index moves; position keeps the first area that can
				// still reach row.
				while (lastRow < row || lastColumn < column || firstColumn > column)
				{
					index = this.owner.areas.NextPhysical(index);
					if (index >= cells.Length)
					{
						return false;
					}
					firstRow = cells[index].MinRow;
					lastRow = cells[index].MaxRow;
					firstColumn = cells[index].MinColumn;
					lastColumn = cells[index].MaxColumn;
					if (firstRow > row)
					{
						return false;
					}
				}
				found = true;
				// Example: an area on rows 3 to 5 covering row 4, column 2 sets found and returns
				// true; a single-row area on row 4 sets found but returns false.
				return firstRow < lastRow;
			}
		}
	}

	internal partial class RuleComparer : IComparer<Worksheet.RuleComparer.ConditionalFormat>
	{
		/// <summary>
		/// State of the current operation: the operation, the formats collected for it, the
		/// operations they carry, and the cell-context table.
		/// </summary>
		private Worksheet.RuleComparer.CellChange state;

		/// <summary>
		/// Calc engine version stored by CommitVersion at the last cache reset in BeginOperation.
		/// </summary>
		private int lastRevision;

		/// <summary>
		/// Workbook NextUniqueId value at the last cache reset; ClearCellCache sets it to 0.
		/// </summary>
		private long lastTicks;

		/// <summary>
		/// Number of Add calls since MergeDuplicates last ran.
		/// </summary>
		private int dirtyCount;

		internal const int MinLevel = 1;

		internal const int MaxLevel = 40;

		/// <summary>
		/// Number of used slots in items; slots from itemCount on are not read.
		/// </summary>
		private int itemCount;

		/// <summary>
		/// Running counter raised by RaiseVersion and NextVersion, and reset to 0 before
		/// CollectFormatsAndMaxPriority raises it in the range query.
		/// </summary>
		private int version;

		private Worksheet.RuleComparer.ConditionalFormat.ConditionRule[] items;

		private Worksheet sheet;

		/// <summary>
		/// Flags ANDed with each operation and a fixed mask in BeginOperation to decide whether the
		/// area is widened to neighbouring visible rows and columns.
		/// </summary>
		private Worksheet.RuleComparer.AreaOperation 왦;

		internal RuleComparer(Worksheet sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>
		/// Appends without checking for equal rules and marks the collection dirty for the next
		/// MergeDuplicates. A full array grows to itemCount * 17 / 10, at least 3: 0 or 2 items
		/// give 3 slots, 3 give 5, 10 give 17.
		/// </summary>
		internal void Add(Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule)
		{
			this.dirtyCount++;
			if (this.items == null || this.itemCount == this.items.Length)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule[] grown = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule[Math.Max(3, this.itemCount * 17 / 10)];
				if (this.items != null)
				{
					global::ArrayUtil.Copy(this.items, grown, this.itemCount);
				}
				this.items = grown;
			}
			this.items[this.itemCount++] = rule;
		}

		internal void RefreshAll()
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				this.items[i].RefreshAll();
			}
		}

		/// <summary>
		/// Deletes each rule for which AnyNeedsFormula is true; i steps back so the rule shifted
		/// into the freed slot is still checked. Merging then runs at threshold 1.
		/// </summary>
		internal void RemoveRulesNeedingFormula()
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				if (this.items[i].AnyNeedsFormula())
				{
					this.RemoveAt(i);
					i--;
				}
			}
			this.MergeDuplicates(1);
		}

		/// <summary>
		/// Clears the block from each rule and deletes any rule left with no range, stepping i back
		/// after each deletion.
		/// </summary>
		internal void RemoveArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Runs RemoveArea once for each area of the range.
		/// </summary>
		internal void RemoveRange(Worksheet.CellRange range)
		{
			for (int i = 0; i < range.GetAreaCount(); i++)
			{
				GridRect area = range.GetAreaRect(i);
				this.RemoveArea(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
			}
		}

		internal void RemoveAreas(AreaGrid grid)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.RemoveAreas(grid);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Releases formats from the last rule to the first; the array is kept and its slots are
		/// not nulled.
		/// </summary>
		internal void Clear()
		{
			while (this.itemCount != 0)
			{
				this.items[--this.itemCount].ReleaseFormats();
			}
		}

		/// <summary>
		/// Fills this empty collection with fresh copies of the source rules bound to this sheet,
		/// using a copy context whose source and destination both span the whole sheet, rows 0 to
		/// 1048575 and columns 0 to 16383. itemCount counts up from its current value, so this
		/// expects no rules to be present; an empty source changes nothing.
		/// </summary>
		internal void CopyFrom(Worksheet.RuleComparer source)
		{
			int count = source.itemCount;
			if (count != 0)
			{
				this.items = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule[count];
				GridRect wholeSheet = new GridRect(0, 0, 1048575, 16383);
				FormulaCore.CopyContext eFormat = new FormulaCore.CopyContext(source.sheet, this.sheet, false, wholeSheet, wholeSheet, true, false);
				for (int i = 0; i < count; i++)
				{
					this.items[i] = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule(this.sheet);
					this.items[i].CopyFrom(eFormat, source.items[i], true);
					this.itemCount++;
				}
			}
		}

		/// <summary>
		/// For each source rule that 뽔 accepts for the source block, the destination block is added
		/// through CopyAreas. When source and destination collections are the same, the rule itself
		/// takes the new areas; otherwise a copy bound to this sheet is added and its formats are
		/// gathered for priority assignment. A context built from the two blocks is used when the
		/// caller passes none.
		/// </summary>
		internal void CopyRange(FormulaCore.CopyContext context, Worksheet.RuleComparer sourceRules, int srcFirstRow, int srcFirstColumn, int srcLastRow, int srcLastColumn, int dstFirstRow, int dstFirstColumn, int dstLastRow, int dstLastColumn)
		{
			int count = sourceRules.itemCount;
			if (count != 0)
			{
				if (context == null)
				{
					context = new FormulaCore.CopyContext(sourceRules.sheet, this.sheet, false, new GridRect(srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn), new GridRect(dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn), false, false);
				}
				FastList<Worksheet.RuleComparer.ConditionalFormat> added = null;
				for (int i = 0; i < count; i++)
				{
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule source = sourceRules.items[i];
					if (source.뽔(srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn))
					{
						Worksheet.RuleComparer.ConditionalFormat.ConditionRule target = source;
						if ((object)sourceRules != (object)this)
						{
							target = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule(this.sheet);
							target.CopyFrom(context, source, false);
							if (added == null)
							{
								added = new FastList<Worksheet.RuleComparer.ConditionalFormat>();
							}
							target.CopyFormatsTo(added);
							this.Add(target);
						}
						target.CopyAreas(source, srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn, dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn);
					}
				}
				if (added != null)
				{
					// New rules get their priority (AssignPriority) in the order set by the sheet's comparer, not
					// in copy order.
					added.Sort((IComparer<Worksheet.RuleComparer.ConditionalFormat>)this.sheet.borderResolver);
					for (int i = 0; i < added.GetCount(); i++)
					{
						added.GetItem(i).AssignPriority();
					}
				}
			}
		}

		/// <summary>
		/// Releases the rule's formats, shifts later rules down one slot to keep their order, and
		/// nulls the freed last slot.
		/// </summary>
		internal void RemoveAt(int index)
		{
			this.items[index].ReleaseFormats();
			if (index + 1 < this.itemCount)
			{
				global::ArrayUtil.Copy(this.items, index + 1, this.items, index, this.itemCount - (index + 1));
			}
			this.items[--this.itemCount] = null;
		}

		/// <summary>
		/// Finds the rule by reference, not by equivalence, and expects it to be present.
		/// </summary>
		internal void Remove(Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule)
		{
			int index = 0;
			while ((object)this.items[index] != (object)rule)
			{
				index++;
			}
			this.RemoveAt(index);
		}

		/// <summary>
		/// Shifts each rule's areas and deletes rules whose areas all fell away.
		/// </summary>
		internal void OffsetAreas(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.OffsetAreas(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Clears cached cell contexts, either the table the current state holds or, when it holds
		/// none, the one parked in the slot, and zeroes lastTicks.
		/// </summary>
		internal void ClearCellCache()
		{
			this.lastTicks = 0L;
			if (this.state.Table != null)
			{
				this.state.Table.Clear();
				return;
			}
			Worksheet.RuleComparer.CellContext.CellKeyTable table = this.state.TableSlot.Get();
			if (table != null)
			{
				table.Clear();
			}
		}

		/// <summary>
		/// Saves the current state into previous and starts a nested operation from a blank state;
		/// the caller later passes previous to RestoreState. The table is returned to its slot
		/// first, so the saved state holds none and RestoreState can take it again.
		/// </summary>
		internal void PushOperation(int firstRow, int firstColumn, int lastRow, int lastColumn, Worksheet.RuleComparer.AreaOperation operation, out Worksheet.RuleComparer.CellChange previous)
		{
			this.ReturnCellTable();
			previous = this.state;
			this.state = default(Worksheet.RuleComparer.CellChange);
			this.BeginOperation(firstRow, firstColumn, lastRow, lastColumn, operation);
		}

		/// <summary>
		/// Records the operation, widens the area to neighbouring visible rows and columns when the
		/// flag test passes, then collects formats. When any are found, cached contexts are reset
		/// and every rule's TrackChanges runs if the workbook id moved, or if the calc engine's
		/// depth differs from lastRevision with no recalc pending; the cell table is then taken for
		/// the operation.
		/// </summary>
		internal void BeginOperation(int firstRow, int firstColumn, int lastRow, int lastColumn, Worksheet.RuleComparer.AreaOperation operation)
		{
			this.state.Operation = operation;
			if (((ushort)operation & (ushort)this.왦 & 385) != 0)
			{
				firstRow = this.sheet.VisibleRowBefore(firstRow);
				firstColumn = this.sheet.VisibleColumnBefore(firstColumn);
				lastRow = this.sheet.VisibleRowAfter(lastRow);
				lastColumn = this.sheet.VisibleColumnAfter(lastColumn);
			}
			this.state.entries = this.GetFormatsInArea(firstRow, firstColumn, lastRow, lastColumn, operation, out this.state.FoundOperations);
			if (this.state.entries != null)
			{
				꼖 workbook = this.sheet.ckb;
				CalcEngine calc = workbook.calcEngine;
				// && binds tighter than ||, so a changed NextUniqueId alone is enough to reset.
				if (calc.GetRecalcDepth() != this.lastRevision && !calc.HasPendingRecalc() || this.lastTicks != workbook.NextUniqueId())
				{
					this.ClearCellCache();
					for (int i = 0; i < this.itemCount; i++)
					{
						this.items[i].TrackChanges();
					}
					if (!calc.HasPendingRecalc())
					{
						this.lastRevision = calc.CommitVersion();
					}
					this.lastTicks = workbook.NextUniqueId();
				}
				this.TakeCellTable();
			}
		}

		/// <summary>
		/// Returns the table to its slot and leaves the state with no formats and the same empty
		/// operation value GetFormatsInArea starts from.
		/// </summary>
		internal void EndOperation()
		{
			this.ReturnCellTable();
			this.state.entries = null;
			this.state.Operation = Worksheet.RuleComparer.AreaOperation.뽔;
		}

		/// <summary>
		/// Takes the cell table back only when the restored state has an operation.
		/// </summary>
		internal void RestoreState(ref Worksheet.RuleComparer.CellChange saved)
		{
			this.state = saved;
			if (this.state.HasOperation())
			{
				this.TakeCellTable();
			}
		}

		/// <summary>
		/// Parks the state's table in the slot so a later operation can reuse it.
		/// </summary>
		private void ReturnCellTable()
		{
			if (this.state.Table != null)
			{
				this.state.TableSlot.Return(this.state.Table);
				this.state.Table = null;
			}
		}

		/// <summary>
		/// Empties the slot after taking the table, so only one state holds it at a time.
		/// </summary>
		private void TakeCellTable()
		{
			this.state.Table = this.state.TableSlot.Get();
			if (this.state.Table != null)
			{
				this.state.TableSlot.Set(null);
			}
		}

		/// <summary>
		/// Builds or fetches the evaluated context for one cell. The while loop runs at most once
		/// and serves as a block to break out of. A context cached in the table is returned as is;
		/// otherwise each collected format whose rule contains the cell is evaluated in sorted
		/// order, true ones are recorded, and the walk ends at a true format whose StopIfTrue2
		/// holds. Returns null when no formats were collected or none covers the cell.
		/// </summary>
		private Worksheet.RuleComparer.CellContext EvaluateCell(int row, int column, ref bool isVolatile)
		{
			Worksheet.RuleComparer.CellContext context = null;
			while (this.state.entries != null)
			{
				if (this.state.Table != null)
				{
					context = this.state.Table.Find(row, column);
					if (context != null)
					{
						break;
					}
				}
				int count = this.state.entries.GetCount();
				for (int i = 0; i < count; i++)
				{
					Worksheet.RuleComparer.ConditionalFormat format = this.state.entries.GetItem(i);
					if (format.Owner().Contains(row, column))
					{
						if (context == null)
						{
							context = new Worksheet.RuleComparer.CellContext(row, column);
							// Contexts are cached for reuse only under operation 줺; others are
							// built fresh each call.
							if (this.state.Operation == Worksheet.RuleComparer.AreaOperation.줺)
							{
								if (this.state.Table == null)
								{
									this.state.Table = new Worksheet.RuleComparer.CellContext.CellKeyTable();
								}
								this.state.Table.Add(context);
							}
						}
						if (format.Owner().HasDependencies())
						{
							context.IsVolatile = true;
						}
						if (format.Evaluate(context))
						{
							context.AddFormat(format);
							if (format.StopIfTrue2())
							{
								break;
							}
						}
					}
				}
				break;
			}
			if (context != null)
			{
				// isVolatile is set only when a context exists, and is true if any covering rule
				// has dependencies or a recalc is pending.
				isVolatile = context.IsVolatile || ((CellTable)this.sheet).GetCalcEngine().HasPendingRecalc();
			}
			return context;
		}

		/// <summary>
		/// Returns lastRow + 1 unless the collected operations include one of the three tested
		/// bits. Otherwise each format's area grid is searched in the column from firstRow to one
		/// less than the current result, and the result takes each search's answer. Example:
		/// firstRow 10, lastRow 20 starts at 21; if one grid answers 15, the next searches rows 10
		/// to 14.
		/// </summary>
		internal int 뽔(int firstRow, int lastRow, int column)
		{
			int result = lastRow + 1;
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.삾 | Worksheet.RuleComparer.AreaOperation.셳 | Worksheet.RuleComparer.AreaOperation.식)) != 0)
			{
				int count = this.state.entries.GetCount();
				for (int i = 0; i < count; i++)
				{
					// Each format's grid can change the bound. The loop stops early once the
					// result equals firstRow.
					result = this.state.entries.GetItem(i).Owner().GetAreas().FindFirstRowInColumn(firstRow, result - 1, column);
					if (result == firstRow)
					{
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The first format in priority order that has data bar settings fills barInfo, and the
		/// first with icon-set settings fills iconInfo; each pending bit is cleared when taken, and
		/// the walk stops once both are filled.
		/// </summary>
		internal void ResolveDataBarAndIcon(int row, int column, ref CellDataBar barInfo, ref CellIconState iconInfo, ref bool showText, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.삾 | Worksheet.RuleComparer.AreaOperation.셳)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						Worksheet.RuleComparer.SheetPart pending = Worksheet.RuleComparer.SheetPart.DataBar | Worksheet.RuleComparer.SheetPart.IconSet;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							Worksheet.RuleComparer.ConditionalFormat format = formats.GetItem(i);
							if ((pending & Worksheet.RuleComparer.SheetPart.DataBar) != 0)
							{
								Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.DataBarRule dataBar = format.DataBarSettings();
								if (dataBar != null)
								{
									dataBar.FillBarInfo(context, ref barInfo, ref showText);
									pending &= ~Worksheet.RuleComparer.SheetPart.DataBar;
								}
							}
							if ((pending & Worksheet.RuleComparer.SheetPart.IconSet) != 0)
							{
								Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule iconSet = format.IconSetSettings();
								if (iconSet != null)
								{
									iconSet.FillIconInfo(context, ref iconInfo, ref showText);
									pending &= ~Worksheet.RuleComparer.SheetPart.IconSet;
								}
							}
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when the collected formats carry the font operation; the cell's matching
		/// formats come from EvaluateCell.
		/// </summary>
		internal void ResolveFont(int row, int column, ref FontRecord.FontFlags fontFlags, ref SpreadsheetGear.UnderlineStyle underline, ref SpreadsheetGear.Color color, ref bool hasColor, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & Worksheet.RuleComparer.AreaOperation.윛) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						// Formats come in priority order. Each one clears the font flags it sets,
						// so a higher-priority format wins, and the walk ends when nothing is
						// left.
						// The five parts a conditional format may set: the bits ConditionalFormat.ApplyFont
						// (Worksheet.RuleComparer.cs) tests and clears (V1 皆.FontFlags 쭙 찎 쳃 쾗 턁, order assumed).
						FontRecord.FontFlags pending = FontRecord.FontFlags.BoldSet | FontRecord.FontFlags.ItalicSet | FontRecord.FontFlags.StrikethroughSet | FontRecord.FontFlags.UnderlineSet | FontRecord.FontFlags.ColorSet;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyFont(ref pending, ref fontFlags, ref underline, ref color, ref hasColor);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A single flag tracks whether a number format is still open; the first format whose
		/// ApplyGradient clears it decides the result.
		/// </summary>
		internal void ResolveNumberFormat(int row, int column, ref NumberFormat numberFormat, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & Worksheet.RuleComparer.AreaOperation.식) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						bool pending = true;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyGradient(ref pending, ref numberFormat);
							if (!pending)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts with every fill part pending; ApplyInterior clears the parts each format sets, so
		/// the highest-priority format wins each part.
		/// </summary>
		internal void ResolveFill(int row, int column, ref SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color color, ref SpreadsheetGear.Color patternColor, ref Fill.GradientFill gradient, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & Worksheet.RuleComparer.AreaOperation.왦) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						Fill.FillFlags pending = Fill.FillFlags.All;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyInterior(context, ref pending, ref pattern, ref color, ref patternColor, ref gradient);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Resolves the left and top edges into firstBorder and secondBorder; each format clears
		/// the edges it sets, so the first format to set an edge wins it.
		/// </summary>
		internal void 뽔(int row, int column, ref BorderLine firstBorder, ref bool firstSet, ref BorderLine secondBorder, ref bool secondSet, ref SpreadsheetGear.Pattern pattern, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.쀉 | Worksheet.RuleComparer.AreaOperation.쓼 | Worksheet.RuleComparer.AreaOperation.얱)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						CellBorderSet.BorderFlags pending = CellBorderSet.BorderFlags.Left | CellBorderSet.BorderFlags.Top;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyEdgeBorders(ref pending, ref firstBorder, ref firstSet, ref secondBorder, ref secondSet, ref pattern);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same gate as the other border methods, resolving only the bottom edge.
		/// </summary>
		internal void 쀉(int row, int column, ref BorderLine border, ref bool borderSet, ref SpreadsheetGear.Pattern pattern, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.쀉 | Worksheet.RuleComparer.AreaOperation.쓼 | Worksheet.RuleComparer.AreaOperation.얱)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						CellBorderSet.BorderFlags pending = CellBorderSet.BorderFlags.Bottom;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyHorizontalBorder(ref pending, ref border, ref borderSet, ref pattern);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same gate as the other border methods, resolving only the right edge.
		/// </summary>
		internal void 뽔(int row, int column, ref BorderLine border, ref bool borderSet, ref SpreadsheetGear.Pattern pattern, ref bool isVolatile)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.쀉 | Worksheet.RuleComparer.AreaOperation.쓼 | Worksheet.RuleComparer.AreaOperation.얱)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(row, column, ref isVolatile);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						CellBorderSet.BorderFlags pending = CellBorderSet.BorderFlags.Right;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyVerticalBorder(ref pending, ref border, ref borderSet, ref pattern);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps the larger value: with version 5, RaiseVersion(3) changes nothing and
		/// RaiseVersion(8) sets 8.
		/// </summary>
		internal void RaiseVersion(int version)
		{
			if (version > this.version)
			{
				this.version = version;
			}
		}

		/// <summary>
		/// Pre-increment, so the returned value is the new one.
		/// </summary>
		internal int NextVersion()
		{
			return ++this.version;
		}

		/// <summary>
		/// Clears isModified on every rule first, then adjusts each rule whose flag is still clear,
		/// so a rule flagged during the loop is skipped. Rules left with no range are deleted.
		/// </summary>
		internal void AdjustFormulas(FormulaCore.FormulaAdjuster adjuster)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				this.items[i].isModified = false;
			}
			for (int j = 0; j < this.itemCount; j++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[j];
				if (!rule.isModified)
				{
					rule.AdjustFormulas(adjuster);
					if (!rule.HasRange())
					{
						this.RemoveAt(j);
						j--;
					}
				}
			}
		}

		/// <summary>
		/// Merges duplicates first, then, when the operation passes HasFlag and the area passes
		/// 関.뽔, gathers formats from every rule and sorts them with this collection as comparer.
		/// Returns null when nothing was gathered; foundOperations collects the operations the
		/// gathered formats carry.
		/// </summary>
		internal FastList<Worksheet.RuleComparer.ConditionalFormat> GetFormatsInArea(int firstRow, int firstColumn, int lastRow, int lastColumn, Worksheet.RuleComparer.AreaOperation operation, out Worksheet.RuleComparer.AreaOperation foundOperations)
		{
			this.MergeDuplicates(1);
			FastList<Worksheet.RuleComparer.ConditionalFormat> formats = null;
			foundOperations = Worksheet.RuleComparer.AreaOperation.뽔;
			if (this.HasFlag(operation) && 関.뽔(firstRow, firstColumn, lastRow, lastColumn))
			{
				for (int i = 0; i < this.itemCount; i++)
				{
					this.items[i].CollectFormats(firstRow, firstColumn, lastRow, lastColumn, ref formats, operation, ref foundOperations);
				}
				if (formats != null)
				{
					formats.Sort(this);
				}
			}
			return formats;
		}

		/// <summary>
		/// Merges at the given threshold, resets version to 0, and lets every rule add its formats
		/// for the range into formats, sorted at the end. uniform turns false once a second rule
		/// passes 삾 or the first such rule fails Intersects; single is the first rule passing 삾
		/// whose ContainsRange also holds.
		/// </summary>
		internal void 뽔(Worksheet.CellRange range, FastList<Worksheet.RuleComparer.ConditionalFormat> formats, out Worksheet.RuleComparer.ConditionalFormat.ConditionRule single, out bool uniform, int threshold)
		{
			this.MergeDuplicates(threshold);
			this.version = 0;
			single = null;
			uniform = true;
			bool found = false;
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				bool intersects = rule.삾(range);
				if (intersects)
				{
					if (found)
					{
						// uniform stays true only when exactly one rule intersects the range and that
						// rule passes 셳. single gets the first intersecting rule that passes 쀉.
						uniform = false;
					}
					else
					{
						found = true;
						if (!rule.Intersects(range))
						{
							uniform = false;
						}
					}
					if (single == null && rule.ContainsRange(range))
					{
						single = rule;
					}
				}
				rule.CollectFormatsAndMaxPriority(range, formats, intersects, ref this.version);
			}
			formats.Sort(this);
		}

		/// <summary>
		/// Returns the first rule whose ContainsRange holds for the range, or null.
		/// </summary>
		internal Worksheet.RuleComparer.ConditionalFormat.ConditionRule 쀉(Worksheet.CellRange range)
		{
			this.MergeDuplicates(1);
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				if (rule.ContainsRange(range))
				{
					return rule;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs at most once per batch of adds and clears dirtyCount even when there are fewer than
		/// two rules. The workbook's shared grids record every area seen and every area covered by
		/// more than one rule; only rules with no handlers and no area in that overlap can merge.
		/// The walk runs backward, so removing a rule shifts only slots already visited; a rule
		/// whose equal was kept earlier in the walk gives it its areas and is removed.
		/// </summary>
		internal void MergeDuplicates(int threshold)
		{
			// Merging runs only when at least threshold rules have been added since the last merge, and
			// at least one has. With threshold = 1, any add triggers it.
			if (this.dirtyCount >= threshold && this.dirtyCount > 0)
			{
				if (this.itemCount > 1)
				{
					AreaGrid seen = this.sheet.ckb.GetPrimaryGrid();
					AreaGrid duplicates = this.sheet.ckb.GetSecondaryGrid();
					seen.Clear();
					duplicates.Clear();
					for (int i = 0; i < this.itemCount; i++)
					{
						AreaGrid grid = this.items[i].GetAreas();
						if (seen.Overlaps(grid))
						{
							duplicates.UnionWith(grid);
						}
						seen.UnionWith(grid);
					}
					HashedItem<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>.ItemHashSet unique = new HashedItem<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>.ItemHashSet(this.itemCount);
					int index = this.itemCount;
					while (index-- > 0)
					{
						Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[index];
						if (rule.HasNoRuleHandlers())
						{
							AreaGrid grid = rule.GetAreas();
							if (!duplicates.Overlaps(grid))
							{
								Worksheet.RuleComparer.ConditionalFormat.ConditionRule existing = unique.AddIfNeeded(rule);
								if ((object)existing != (object)rule)
								{
									existing.AddAreas(rule);
									this.Remove(rule);
								}
							}
						}
					}
				}
				this.dirtyCount = 0;
			}
		}

		/// <summary>
		/// Passes minPriority to each rule's ShiftPriorities.
		/// </summary>
		internal void 뽔(int minPriority)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				this.items[i].ShiftPriorities(minPriority);
			}
		}

		/// <summary>
		/// Applies the shift to each rule and deletes rules whose range is gone, stepping i back
		/// after each deletion.
		/// </summary>
		internal void 뽔(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.뽔(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// True when no rule passes 삾, or exactly one does and it also passes Intersects; stops at
		/// the first failure.
		/// </summary>
		internal bool 뽔(Worksheet.CellRange range)
		{
			bool result = true;
			bool found = false;
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				if (rule.삾(range))
				{
					if (found)
					{
						result = false;
						break;
					}
					else
					{
						found = true;
						if (!rule.Intersects(range))
						{
							result = false;
							break;
						}
					}
				}
			}
			return result;
		}

		internal Worksheet.RuleComparer.ConditionalFormat.ConditionRule AddWithColumnArea(Worksheet.RuleComparer.ConditionalFormat.ConditionRule incoming, int firstRow, int column, int rowCount)
		{
			// The rule added to may be an equal one already present, which is what the caller gets
			// back.
			Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.AddOrFindEqual(incoming);
			// The area is one column wide, with rows firstRow to firstRow + rowCount - 1. For example firstRow = 4 and
			// rowCount = 3 give rows 4 to 6.
			rule.AddArea(firstRow, column, firstRow + rowCount - 1, column);
			return rule;
		}

		/// <summary>
		/// Returns the first present rule equivalent to the incoming one, releasing the incoming
		/// rule's formats, or appends the incoming rule and returns it. Callers must use the
		/// returned rule afterwards.
		/// </summary>
		internal Worksheet.RuleComparer.ConditionalFormat.ConditionRule AddOrFindEqual(Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule)
		{
			int index = 0;
			while (true)
			{
				if (index == this.itemCount)
				{
					this.Add(rule);
					break;
				}
				else
				{
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule existing = this.items[index];
					if (existing.IsEquivalent(rule, false))
					{
						rule.ReleaseFormats();
						rule = existing;
						break;
					}
					else
					{
						index++;
					}
				}
			}
			return rule;
		}

		/// <summary>
		/// Accepts only the ten listed types; any other throws ArgumentException.
		/// </summary>
		internal void ValidateCondition(SpreadsheetGear.FormatConditionType type)
		{
			switch (type)
			{
				case SpreadsheetGear.FormatConditionType.ColorScale:
				case SpreadsheetGear.FormatConditionType.Databar:
				case SpreadsheetGear.FormatConditionType.Top10:
				case SpreadsheetGear.FormatConditionType.IconSets:
				case SpreadsheetGear.FormatConditionType.UniqueValues:
				case SpreadsheetGear.FormatConditionType.BlanksCondition:
				case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
				case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
				case SpreadsheetGear.FormatConditionType.ErrorsCondition:
				case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
				{
					return;
				}
				default:
				{
					throw new ArgumentException("Invalid conditional format type.");
				}
			}
		}

		/// <summary>
		/// Accepts only CellValue or Expression; the operator and formulas are not checked here.
		/// </summary>
		internal void ValidateCondition(SpreadsheetGear.FormatConditionType type, ref SpreadsheetGear.FormatConditionOperator conditionOperator, string formula1, string formula2)
		{
			SpreadsheetGear.FormatConditionType formatConditionType = type;
			if (formatConditionType == SpreadsheetGear.FormatConditionType.CellValue || formatConditionType == SpreadsheetGear.FormatConditionType.Expression)
			{
				return;
			}
			throw new ArgumentException("Invalid conditional format type.");
		}

		/// <summary>
		/// Requires TextString and a text operator other than None.
		/// </summary>
		internal void ValidateCondition(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.ContainsOperator textOperator, string text)
		{
			if (type != SpreadsheetGear.FormatConditionType.TextString)
			{
				throw new ArgumentException("Invalid conditional format type.");
			}
			if (textOperator == SpreadsheetGear.ContainsOperator.None)
			{
				throw new ArgumentException("Invalid text operator.");
			}
		}

		/// <summary>
		/// Requires TimePeriod and a period other than None.
		/// </summary>
		internal void ValidateCondition(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.TimePeriods timePeriod)
		{
			if (type != SpreadsheetGear.FormatConditionType.TimePeriod)
			{
				throw new ArgumentException("Invalid conditional format type.");
			}
			if (timePeriod == SpreadsheetGear.TimePeriods.None)
			{
				throw new ArgumentException("Invalid period operator.");
			}
		}
	}
}
