using System;
using System.Collections.Generic;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal partial class CellStore : IComparer<GridRect>
	{
		internal void OffsetAreas(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
		{
			if (this.GetCount() != 0)
			{
				bool needsSort = false;
				GridRect[] cells = this.areas.Storage;
				// Start the scan maxWidth - 1 before A_0 so that areas beginning before A_0 are
				// still checked.
				int index = this.FindFirstFromRow(A_0 - this.maxWidth + 1);
				while (index < cells.Length)
				{
					GridRect area = cells[index];
					if (area.Intersects(A_0, A_1, A_2, A_3))
					{
						this.version++;
						int lastRow = area.MaxRow + A_4;
						int lastColumn = area.MaxColumn + A_5;
						// An area pushed wholly before A_0 or A_1 by the shift is deleted rather
						// than kept with its bounds inverted.
						if (lastRow >= A_0 && lastColumn >= A_1)
						{
							cells[index].Set(area.MinRow + A_4, area.MinColumn + A_5, lastRow, lastColumn);
							if (index > 0)
							{
								int previous = this.areas.PreviousPhysical(index);
								// Only the area just before is compared. A single flag is set here
								// so the list is sorted once at the end, not after every moved
								// area.
								if (previous >= 0 && cells[previous].CompareTo(ref cells[index]) > 0)
								{
									needsSort = true;
								}
							}
						}
						else
						{
							int slot = this.areas.ToLogical(index);
							this.areas.RemoveAt(slot);
							// Removing the area frees its slot, so the next live index comes from
							// the slot itself. The continue skips the normal advance, which would
							// otherwise pass over an area.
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

		internal void 뽔(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
		{
			if (this.GetCount() != 0)
			{
				bool needsSort = false;
				GridRect[] cells = this.areas.Storage;
				int index = this.FindFirstFromRow(A_0 - this.maxWidth + 1);
				// The scan stops at the first area that starts after A_2. Later areas cannot lie
				// inside the shifted block.
				while (index < cells.Length && cells[index].MinRow <= A_2)
				{
					// Take the next index before moving the area. The move can put this area out
					// of order, and the scan must still go on to its old neighbour.
					int next = this.areas.NextPhysical(index);
					if (cells[index].Intersects(A_0, A_1, A_2, A_3))
					{
						this.version++;
						cells[index].Offset(A_4, A_5);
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
					// After a removal, the pair to compare next is recomputed from the freed slot.
					// A chain of three or more adjacent matches then collapses into one.
					previous = this.areas.ToPhysical(slot - 1);
					current = this.areas.ToPhysical(slot);
					count = this.areas.ToPhysical(this.areas.Count);
				}
				else
				{
					previous = current++;
				}
			}
		}

		internal void WriteBinary(BiffRecordStream A_0)
		{
			int total = 0;
			GridRect[] cells = this.areas.Storage;
			// The legacy format keeps rows 0..65535 and columns 0..255. Only areas that start
			// inside that row range and pass 셳 are counted.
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
				// No record holds more than 1027 areas. For example, 2500 areas are written as
				// records of 1027, 1027 and 446.
				int batch = Math.Min(total - written, 1027);
				if (batch == 0)
				{
					break;
				}
				A_0.BeginRecord(BiffRecordStream.RecordType.MergeCells);
				((BiffStreamBase)A_0).WriteUInt16(batch);
				do
				{
					GridRect area = cells[index];
					index = this.areas.NextPhysical(index);
					if (area.FitsSmallGrid())
					{
						((BiffStreamBase)A_0).WriteUInt16(area.MinRow);
						((BiffStreamBase)A_0).WriteUInt16(Math.Min(area.MaxRow, 65535));
						((BiffStreamBase)A_0).WriteUInt16(area.MinColumn);
						((BiffStreamBase)A_0).WriteUInt16(Math.Min(area.MaxColumn, 255));
						written++;
						batch--;
					}
				}
				while (batch != 0);
				A_0.EndRecord();
			}
		}

		internal void WriteXml(XmlPartWriter A_0)
		{
			int index = this.areas.ToPhysical(0);
			GridRect[] cells = this.areas.Storage;
			// With no areas, no mergeCells element is written at all.
			if (index < cells.Length)
			{
				A_0.WriteStartElement("mergeCells");
				A_0.WriteIntAttribute("count", this.GetCount());
				do
				{
					A_0.WriteStartElement("mergeCell");
					A_0.WriteRangeAttribute("ref", ref cells[index]);
					A_0.WriteEndElement();
					index = this.areas.NextPhysical(index);
				}
				while (index < cells.Length);
				A_0.WriteEndElement();
			}
		}

		int IComparer<GridRect>.Compare(GridRect A_0, GridRect A_1)
		{
			return A_0.CompareTo(ref A_1);
		}

		internal struct MergeAreaCursor
		{
			internal int NextStart;

			private Worksheet.CellStore owner;

			private int position;

			internal void Start(Worksheet.CellStore A_0, int A_1)
			{
				// int.MaxValue in NextStart means no area is left to reach.
				this.NextStart = int.MaxValue;
				if (A_0.GetCount() != 0)
				{
					this.owner = A_0;
					GridRect[] cells = A_0.areas.Storage;
					int index = A_0.FindFirstFromRow(A_1 - A_0.maxWidth + 1);
					if (index < cells.Length)
					{
						this.position = index;
						this.NextStart = cells[this.position].MinRow;
					}
				}
			}

			internal void GetColumnSpan(int A_0, int A_1, out int A_2, out int A_3)
			{
				GridRect[] cells = this.owner.areas.Storage;
				int index = this.position;
				// The loop has no end check. It must only be called for a cell known to lie in
				// some area.
				while (!cells[index].Contains(A_0, A_1))
				{
					index = this.owner.areas.NextPhysical(index);
				}
				A_2 = cells[index].MinColumn;
				A_3 = cells[index].MaxColumn;
			}

			/// <summary>
			/// This moves the cursor past areas that end above row A_0, but never past one that
			/// could still cover a later column of that row. Column matching then scans ahead
			/// without moving the cursor. A_2 is set only when a covering area is found. The result
			/// is true when that area spans more than one row.
			/// </summary>
			internal bool MoveToCovering(int A_0, int A_1, ref bool A_2)
			{
				GridRect[] cells = this.owner.areas.Storage;
				int index = this.position;
				int firstRow = this.NextStart;
				int lastRow = cells[index].MaxRow;
				int firstColumn = cells[index].MinColumn;
				int lastColumn = cells[index].MaxColumn;
				while (lastRow < A_0)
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
					if (firstRow > A_0)
					{
						return false;
					}
				}
				while (lastRow < A_0 || lastColumn < A_1 || firstColumn > A_1)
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
					if (firstRow > A_0)
					{
						return false;
					}
				}
				A_2 = true;
				return firstRow < lastRow;
			}
		}
	}

	internal partial class RuleComparer : IComparer<Worksheet.RuleComparer.ConditionalFormat>
	{
		private Worksheet.RuleComparer.CellChange state;

		private int lastRevision;

		private long lastTicks;

		private int dirtyCount;

		internal const int MinLevel = 1;

		internal const int MaxLevel = 40;

		private int itemCount;

		private int version;

		private Worksheet.RuleComparer.ConditionalFormat.ConditionRule[] items;

		private Worksheet sheet;

		private Worksheet.RuleComparer.AreaOperation 왦;

		internal RuleComparer(Worksheet A_0)
		{
			this.sheet = A_0;
		}

		internal void Add(Worksheet.RuleComparer.ConditionalFormat.ConditionRule A_0)
		{
			// Each added rule counts toward the next duplicate merge in 쀉(int).
			this.dirtyCount++;
			if (this.items == null || this.itemCount == this.items.Length)
			{
				// Capacity grows by about 1.7 times, with a minimum of 3. For example 0 becomes 3,
				// 3 becomes 5, 5 becomes 8, and 10 becomes 17.
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule[] grown = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule[Math.Max(3, this.itemCount * 17 / 10)];
				if (this.items != null)
				{
					global::ArrayUtil.Copy(this.items, grown, this.itemCount);
				}
				this.items = grown;
			}
			this.items[this.itemCount++] = A_0;
		}

		internal void RefreshAll()
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				this.items[i].RefreshAll();
			}
		}

		internal void RemoveRulesNeedingFormula()
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				if (this.items[i].AnyNeedsFormula())
				{
					// 셳 moves later items down by one, so i is stepped back to revisit this index.
					this.RemoveAt(i);
					i--;
				}
			}
			this.MergeDuplicates(1);
		}

		internal void RemoveArea(int A_0, int A_1, int A_2, int A_3)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.RemoveArea(A_0, A_1, A_2, A_3);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		internal void RemoveRange(Worksheet.CellRange A_0)
		{
			for (int i = 0; i < A_0.GetAreaCount(); i++)
			{
				GridRect area = A_0.GetAreaRect(i);
				this.RemoveArea(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
			}
		}

		internal void RemoveAreas(AreaGrid A_0)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.RemoveAreas(A_0);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		internal void Clear()
		{
			while (this.itemCount != 0)
			{
				this.items[--this.itemCount].ReleaseFormats();
			}
		}

		internal void CopyFrom(Worksheet.RuleComparer A_0)
		{
			int count = A_0.itemCount;
			if (count != 0)
			{
				this.items = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule[count];
				// Copying a whole sheet maps the full XML grid: rows 0..1048575 and columns
				// 0..16383.
				GridRect wholeSheet = new GridRect(0, 0, 1048575, 16383);
				FormulaCore.CopyContext eFormat = new FormulaCore.CopyContext(A_0.sheet, this.sheet, false, wholeSheet, wholeSheet, true, false);
				for (int i = 0; i < count; i++)
				{
					this.items[i] = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule(this.sheet);
					this.items[i].CopyFrom(eFormat, A_0.items[i], true);
					this.itemCount++;
				}
			}
		}

		internal void CopyRange(FormulaCore.CopyContext A_0, Worksheet.RuleComparer A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8, int A_9)
		{
			int count = A_1.itemCount;
			if (count != 0)
			{
				if (A_0 == null)
				{
					A_0 = new FormulaCore.CopyContext(A_1.sheet, this.sheet, false, new GridRect(A_2, A_3, A_4, A_5), new GridRect(A_6, A_7, A_8, A_9), false, false);
				}
				FastList<Worksheet.RuleComparer.ConditionalFormat> added = null;
				for (int i = 0; i < count; i++)
				{
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule source = A_1.items[i];
					if (source.뽔(A_2, A_3, A_4, A_5))
					{
						Worksheet.RuleComparer.ConditionalFormat.ConditionRule target = source;
						// When copying within the same collection, the source rules are moved in
						// place rather than cloned.
						if ((object)A_1 != (object)this)
						{
							target = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule(this.sheet);
							target.CopyFrom(A_0, source, false);
							if (added == null)
							{
								added = new FastList<Worksheet.RuleComparer.ConditionalFormat>();
							}
							target.CopyFormatsTo(added);
							this.Add(target);
						}
						target.CopyAreas(source, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9);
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

		internal void RemoveAt(int A_0)
		{
			this.items[A_0].ReleaseFormats();
			if (A_0 + 1 < this.itemCount)
			{
				global::ArrayUtil.Copy(this.items, A_0 + 1, this.items, A_0, this.itemCount - (A_0 + 1));
			}
			// The freed last slot is set to null so it no longer holds a reference to the removed
			// rule.
			this.items[--this.itemCount] = null;
		}

		internal void Remove(Worksheet.RuleComparer.ConditionalFormat.ConditionRule A_0)
		{
			int index = 0;
			// The rule must be in the list. There is no bound check, and a missing rule runs past
			// itemCount.
			while ((object)this.items[index] != (object)A_0)
			{
				index++;
			}
			this.RemoveAt(index);
		}

		internal void OffsetAreas(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.OffsetAreas(A_0, A_1, A_2, A_3, A_4, A_5);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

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

		internal void PushOperation(int A_0, int A_1, int A_2, int A_3, Worksheet.RuleComparer.AreaOperation A_4, out Worksheet.RuleComparer.CellChange A_5)
		{
			this.ReturnCellTable();
			// The previous state goes back to the caller so it can be restored later with 뽔(ref
			// CellChange).
			A_5 = this.state;
			this.state = default(Worksheet.RuleComparer.CellChange);
			this.BeginOperation(A_0, A_1, A_2, A_3, A_4);
		}

		internal void BeginOperation(int A_0, int A_1, int A_2, int A_3, Worksheet.RuleComparer.AreaOperation A_4)
		{
			this.state.Operation = A_4;
			// 385 selects bits 0, 7 and 8. The coordinates are remapped through the sheet only
			// when both the operation and 왦 carry one of these bits.
			if (((ushort)A_4 & (ushort)this.왦 & 385) != 0)
			{
				A_0 = this.sheet.VisibleRowBefore(A_0);
				A_1 = this.sheet.VisibleColumnBefore(A_1);
				A_2 = this.sheet.VisibleRowAfter(A_2);
				A_3 = this.sheet.VisibleColumnAfter(A_3);
			}
			this.state.entries = this.GetFormatsInArea(A_0, A_1, A_2, A_3, A_4, out this.state.FoundOperations);
			if (this.state.entries != null)
			{
				꼖 workbook = this.sheet.ckb;
				CalcEngine calc = workbook.calcEngine;
				// The cached per-cell results are dropped when the calc engine's revision has
				// moved and no recalc is pending, or when the workbook id differs from the one
				// last seen. lastRevision is stored only when nothing is pending, so a pending
				// recalc is checked again on the next call.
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

		internal void EndOperation()
		{
			this.ReturnCellTable();
			this.state.entries = null;
			this.state.Operation = Worksheet.RuleComparer.AreaOperation.뽔;
		}

		internal void RestoreState(ref Worksheet.RuleComparer.CellChange A_0)
		{
			this.state = A_0;
			if (this.state.HasOperation())
			{
				this.TakeCellTable();
			}
		}

		private void ReturnCellTable()
		{
			if (this.state.Table != null)
			{
				// The cell table goes back to 쀉 so that only one state holds it at a time.
				this.state.TableSlot.Return(this.state.Table);
				this.state.Table = null;
			}
		}

		private void TakeCellTable()
		{
			this.state.Table = this.state.TableSlot.Get();
			if (this.state.Table != null)
			{
				// After taking the table, 쀉's reference is cleared so the table is not shared.
				this.state.TableSlot.Set(null);
			}
		}

		private Worksheet.RuleComparer.CellContext EvaluateCell(int A_0, int A_1, ref bool A_2)
		{
			Worksheet.RuleComparer.CellContext context = null;
			while (this.state.entries != null)
			{
				if (this.state.Table != null)
				{
					context = this.state.Table.Find(A_0, A_1);
					if (context != null)
					{
						break;
					}
				}
				int count = this.state.entries.GetCount();
				for (int i = 0; i < count; i++)
				{
					Worksheet.RuleComparer.ConditionalFormat format = this.state.entries.GetItem(i);
					if (format.Owner().Contains(A_0, A_1))
					{
						if (context == null)
						{
							context = new Worksheet.RuleComparer.CellContext(A_0, A_1);
							// Computed contexts are cached only for the 줺 operation. Other
							// operations evaluate the cell again on every call.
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
							// A matching stop-if-true rule keeps lower-priority formats from
							// applying to this cell.
							if (format.StopIfTrue2())
							{
								break;
							}
						}
					}
				}
				// This loop body runs at most once. The while serves only as a breakable block.
				break;
			}
			if (context != null)
			{
				// The result is marked volatile when a format asked for it or a recalc is still
				// pending, so the caller knows it may change.
				A_2 = context.IsVolatile || ((CellTable)this.sheet).GetCalcEngine().HasPendingRecalc();
			}
			return context;
		}

		internal int 뽔(int A_0, int A_1, int A_2)
		{
			int result = A_1 + 1;
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.삾 | Worksheet.RuleComparer.AreaOperation.셳 | Worksheet.RuleComparer.AreaOperation.식)) != 0)
			{
				int count = this.state.entries.GetCount();
				for (int i = 0; i < count; i++)
				{
					// Each format's grid can change the bound. The loop stops early once the
					// result equals A_0.
					result = this.state.entries.GetItem(i).Owner().GetAreas().FindFirstRowInColumn(A_0, result - 1, A_2);
					if (result == A_0)
					{
						break;
					}
				}
			}
			return result;
		}

		internal void ResolveDataBarAndIcon(int A_0, int A_1, ref CellDataBar A_2, ref CellIconState A_3, ref bool A_4, ref bool A_5)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.삾 | Worksheet.RuleComparer.AreaOperation.셳)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_5);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						// The first format with a data bar supplies the bar, and the first with an
						// icon set supplies the icon. Later ones are ignored for that part.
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
									dataBar.FillBarInfo(context, ref A_2, ref A_4);
									pending &= ~Worksheet.RuleComparer.SheetPart.DataBar;
								}
							}
							if ((pending & Worksheet.RuleComparer.SheetPart.IconSet) != 0)
							{
								Worksheet.RuleComparer.ConditionalFormat.ConditionRule2.IconSetRule iconSet = format.IconSetSettings();
								if (iconSet != null)
								{
									iconSet.FillIconInfo(context, ref A_3, ref A_4);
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

		internal void ResolveFont(int A_0, int A_1, ref FontRecord.FontFlags A_2, ref SpreadsheetGear.UnderlineStyle A_3, ref SpreadsheetGear.Color A_4, ref bool A_5, ref bool A_6)
		{
			if ((this.state.FoundOperations & Worksheet.RuleComparer.AreaOperation.윛) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_6);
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
							formats.GetItem(i).ApplyFont(ref pending, ref A_2, ref A_3, ref A_4, ref A_5);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		internal void ResolveNumberFormat(int A_0, int A_1, ref NumberFormat A_2, ref bool A_3)
		{
			if ((this.state.FoundOperations & Worksheet.RuleComparer.AreaOperation.식) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_3);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						bool pending = true;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyGradient(ref pending, ref A_2);
							if (!pending)
							{
								break;
							}
						}
					}
				}
			}
		}

		internal void ResolveFill(int A_0, int A_1, ref SpreadsheetGear.Pattern A_2, ref SpreadsheetGear.Color A_3, ref SpreadsheetGear.Color A_4, ref Fill.GradientFill A_5, ref bool A_6)
		{
			if ((this.state.FoundOperations & Worksheet.RuleComparer.AreaOperation.왦) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_6);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						Fill.FillFlags pending = Fill.FillFlags.All;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyInterior(context, ref pending, ref A_2, ref A_3, ref A_4, ref A_5);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		internal void 뽔(int A_0, int A_1, ref BorderLine A_2, ref bool A_3, ref BorderLine A_4, ref bool A_5, ref SpreadsheetGear.Pattern A_6, ref bool A_7)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.쀉 | Worksheet.RuleComparer.AreaOperation.쓼 | Worksheet.RuleComparer.AreaOperation.얱)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_7);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						CellBorderSet.BorderFlags pending = CellBorderSet.BorderFlags.Left | CellBorderSet.BorderFlags.Top;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyEdgeBorders(ref pending, ref A_2, ref A_3, ref A_4, ref A_5, ref A_6);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		internal void 쀉(int A_0, int A_1, ref BorderLine A_2, ref bool A_3, ref SpreadsheetGear.Pattern A_4, ref bool A_5)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.쀉 | Worksheet.RuleComparer.AreaOperation.쓼 | Worksheet.RuleComparer.AreaOperation.얱)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_5);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						CellBorderSet.BorderFlags pending = CellBorderSet.BorderFlags.Bottom;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyHorizontalBorder(ref pending, ref A_2, ref A_3, ref A_4);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		internal void 뽔(int A_0, int A_1, ref BorderLine A_2, ref bool A_3, ref SpreadsheetGear.Pattern A_4, ref bool A_5)
		{
			if ((this.state.FoundOperations & (Worksheet.RuleComparer.AreaOperation.쀉 | Worksheet.RuleComparer.AreaOperation.쓼 | Worksheet.RuleComparer.AreaOperation.얱)) != 0)
			{
				Worksheet.RuleComparer.CellContext context = this.EvaluateCell(A_0, A_1, ref A_5);
				if (context != null)
				{
					FastList<Worksheet.RuleComparer.ConditionalFormat> formats = context.GetFormats();
					if (formats != null)
					{
						CellBorderSet.BorderFlags pending = CellBorderSet.BorderFlags.Right;
						int count = formats.GetCount();
						for (int i = 0; i < count; i++)
						{
							formats.GetItem(i).ApplyVerticalBorder(ref pending, ref A_2, ref A_3, ref A_4);
							if (pending == 0)
							{
								break;
							}
						}
					}
				}
			}
		}

		internal void RaiseVersion(int A_0)
		{
			// The version only ever rises. A lower value is ignored.
			if (A_0 > this.version)
			{
				this.version = A_0;
			}
		}

		internal int NextVersion()
		{
			return ++this.version;
		}

		internal void AdjustFormulas(FormulaCore.FormulaAdjuster A_0)
		{
			// isModified is cleared for every rule first. The second pass then skips any rule
			// marked during that pass.
			for (int i = 0; i < this.itemCount; i++)
			{
				this.items[i].isModified = false;
			}
			for (int j = 0; j < this.itemCount; j++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[j];
				if (!rule.isModified)
				{
					rule.AdjustFormulas(A_0);
					if (!rule.HasRange())
					{
						this.RemoveAt(j);
						j--;
					}
				}
			}
		}

		internal FastList<Worksheet.RuleComparer.ConditionalFormat> GetFormatsInArea(int A_0, int A_1, int A_2, int A_3, Worksheet.RuleComparer.AreaOperation A_4, out Worksheet.RuleComparer.AreaOperation A_5)
		{
			// Pending duplicate merges are applied before collecting, and the result is sorted by
			// this comparer's priority.
			this.MergeDuplicates(1);
			FastList<Worksheet.RuleComparer.ConditionalFormat> formats = null;
			A_5 = Worksheet.RuleComparer.AreaOperation.뽔;
			if (this.HasFlag(A_4) && 関.뽔(A_0, A_1, A_2, A_3))
			{
				for (int i = 0; i < this.itemCount; i++)
				{
					this.items[i].CollectFormats(A_0, A_1, A_2, A_3, ref formats, A_4, ref A_5);
				}
				if (formats != null)
				{
					formats.Sort(this);
				}
			}
			return formats;
		}

		internal void 뽔(Worksheet.CellRange A_0, FastList<Worksheet.RuleComparer.ConditionalFormat> A_1, out Worksheet.RuleComparer.ConditionalFormat.ConditionRule A_2, out bool A_3, int A_4)
		{
			this.MergeDuplicates(A_4);
			// version starts at 0 and each rule may raise it through the ref argument.
			this.version = 0;
			A_2 = null;
			A_3 = true;
			bool found = false;
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				bool intersects = rule.삾(A_0);
				if (intersects)
				{
					if (found)
					{
						// A_3 stays true only when exactly one rule intersects the range and that
						// rule passes 셳. A_2 gets the first intersecting rule that passes 쀉.
						A_3 = false;
					}
					else
					{
						found = true;
						if (!rule.Intersects(A_0))
						{
							A_3 = false;
						}
					}
					if (A_2 == null && rule.ContainsRange(A_0))
					{
						A_2 = rule;
					}
				}
				rule.CollectFormatsAndMaxPriority(A_0, A_1, intersects, ref this.version);
			}
			A_1.Sort(this);
		}

		internal Worksheet.RuleComparer.ConditionalFormat.ConditionRule 쀉(Worksheet.CellRange A_0)
		{
			this.MergeDuplicates(1);
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				if (rule.ContainsRange(A_0))
				{
					return rule;
				}
			}
			return null;
		}

		internal void MergeDuplicates(int A_0)
		{
			// Merging runs only when at least A_0 rules have been added since the last merge, and
			// at least one has. With A_0 = 1, any add triggers it.
			if (this.dirtyCount >= A_0 && this.dirtyCount > 0)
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
						// Grids that hit one already seen are recorded in duplicates. Rules whose
						// grid touches a duplicate are left unmerged.
						if (seen.Overlaps(grid))
						{
							duplicates.UnionWith(grid);
						}
						seen.UnionWith(grid);
					}
					HashedItem<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>.ItemHashSet unique = new HashedItem<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>.ItemHashSet(this.itemCount);
					int index = this.itemCount;
					// The walk goes back to front. Removing a rule then shifts only entries that
					// have already been visited.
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
									// The rule being visited is folded into the equal rule found
									// earlier and then removed.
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

		internal void 뽔(int A_0)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				this.items[i].ShiftPriorities(A_0);
			}
		}

		internal void 뽔(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
		{
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				rule.뽔(A_0, A_1, A_2, A_3, A_4, A_5);
				if (!rule.HasRange())
				{
					this.RemoveAt(i);
					i--;
				}
			}
		}

		internal bool 뽔(Worksheet.CellRange A_0)
		{
			bool result = true;
			bool found = false;
			for (int i = 0; i < this.itemCount; i++)
			{
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.items[i];
				if (rule.삾(A_0))
				{
					if (found)
					{
						result = false;
						break;
					}
					else
					{
						found = true;
						if (!rule.Intersects(A_0))
						{
							result = false;
							break;
						}
					}
				}
			}
			return result;
		}

		internal Worksheet.RuleComparer.ConditionalFormat.ConditionRule AddWithColumnArea(Worksheet.RuleComparer.ConditionalFormat.ConditionRule A_0, int A_1, int A_2, int A_3)
		{
			Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = this.AddOrFindEqual(A_0);
			// The area is one column wide, with rows A_1 to A_1 + A_3 - 1. For example A_1 = 4 and
			// A_3 = 3 give rows 4 to 6.
			rule.AddArea(A_1, A_2, A_1 + A_3 - 1, A_2);
			return rule;
		}

		internal Worksheet.RuleComparer.ConditionalFormat.ConditionRule AddOrFindEqual(Worksheet.RuleComparer.ConditionalFormat.ConditionRule A_0)
		{
			int index = 0;
			while (true)
			{
				if (index == this.itemCount)
				{
					this.Add(A_0);
					break;
				}
				else
				{
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule existing = this.items[index];
					if (existing.IsEquivalent(A_0, false))
					{
						// When an equal rule already exists, the incoming one is released and the
						// existing one is returned in its place.
						A_0.ReleaseFormats();
						A_0 = existing;
						break;
					}
					else
					{
						index++;
					}
				}
			}
			return A_0;
		}

		internal void ValidateCondition(SpreadsheetGear.FormatConditionType A_0)
		{
			// Only these types are valid with no operator or operand. Any other type throws
			// ArgumentException.
			switch (A_0)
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

		internal void ValidateCondition(SpreadsheetGear.FormatConditionType A_0, ref SpreadsheetGear.FormatConditionOperator A_1, string A_2, string A_3)
		{
			SpreadsheetGear.FormatConditionType formatConditionType = A_0;
			if (formatConditionType == SpreadsheetGear.FormatConditionType.CellValue || formatConditionType == SpreadsheetGear.FormatConditionType.Expression)
			{
				return;
			}
			throw new ArgumentException("Invalid conditional format type.");
		}

		internal void ValidateCondition(SpreadsheetGear.FormatConditionType A_0, SpreadsheetGear.ContainsOperator A_1, string A_2)
		{
			if (A_0 != SpreadsheetGear.FormatConditionType.TextString)
			{
				throw new ArgumentException("Invalid conditional format type.");
			}
			if (A_1 == SpreadsheetGear.ContainsOperator.None)
			{
				throw new ArgumentException("Invalid text operator.");
			}
		}

		internal void ValidateCondition(SpreadsheetGear.FormatConditionType A_0, SpreadsheetGear.TimePeriods A_1)
		{
			if (A_0 != SpreadsheetGear.FormatConditionType.TimePeriod)
			{
				throw new ArgumentException("Invalid conditional format type.");
			}
			if (A_1 == SpreadsheetGear.TimePeriods.None)
			{
				throw new ArgumentException("Invalid period operator.");
			}
		}
	}
}
