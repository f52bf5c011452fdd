/*
 * Holds the outline, page-break and page-setup state that a worksheet keeps for grouping and
 * printing. Each part reads and writes its own binary records or XML elements, and raises
 * OutlineOrPageBreaks on the owning worksheet when a public setter changes something. Outline2
 * keeps cached level counts and visible level counts for rows and columns. It recomputes them only
 * after MarkRowsChanged or MarkColumnsChanged, and WriteRecord runs Update before it writes them
 * out. PageBreakCollection keeps its breaks sorted by position, so AddBreak, Shift and
 * GetNextBreak can depend on that order. PageSetup2 stores margins in inches and exposes them in
 * points.
 */
using System;
using System.Text;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal sealed partial class Outline2 : SpreadsheetGear.IOutline
    {
        /// <summary>
        /// The column setting is kept in the ApplyStyles flag: true reads back as Right and false
        /// as Left.
        /// </summary>
        public SpreadsheetGear.SummaryColumn SummaryColumn
        {
            get
            {
                this.EnsureValid();
                if (!ApplyStyles)
                {
                    return SpreadsheetGear.SummaryColumn.Left;
                }
                return SpreadsheetGear.SummaryColumn.Right;
            }
            set
            {
                this.EnsureValid();
                this.owner.CheckProtection(SheetProtectionFlags.None);
                // The flag becomes true whenever the enum's numeric value is nonzero, and the
                // change event fires only when the flag actually flips.
                if (ApplyStyles != ((uint)(int)value != 0))
                {
                    ApplyStyles = !ApplyStyles;
                    this.owner.OnSheetChanged(SheetChangeKind.OutlineOrPageBreaks);
                }
            }
        }

        /// <summary>
        /// The row setting is kept in the SummaryBelow flag, which ComputeLevels also receives as
        /// its direction for rows.
        /// </summary>
        public SpreadsheetGear.SummaryRow SummaryRow
        {
            get
            {
                this.EnsureValid();
                if (!SummaryBelow)
                {
                    return SpreadsheetGear.SummaryRow.Above;
                }
                return SpreadsheetGear.SummaryRow.Below;
            }
            set
            {
                this.EnsureValid();
                this.owner.CheckProtection(SheetProtectionFlags.None);
                if (SummaryBelow != ((uint)(int)value != 0))
                {
                    SummaryBelow = !SummaryBelow;
                    this.owner.OnSheetChanged(SheetChangeKind.OutlineOrPageBreaks);
                }
            }
        }

        /// <summary>
        /// The table is indexed by an outline level, which ComputeLevels takes from the low three
        /// bits of a flag value, so the index is always between 0 and 7.
        /// </summary>
        private static readonly byte[] levelMasks = new byte[]
        {
            1, 3, 7, 15, 31, 63, 127, 255
        };

        /// <summary>
        /// Applies the requested row and column levels to the owner's flag sets, and checks format
        /// permission only for the directions whose level count is positive.
        /// </summary>
        public void ShowLevels(int rowLevels, int columnLevels)
        {
            this.EnsureValid();
            this.owner.CheckFormatPermission((rowLevels > 0), (columnLevels > 0), false, false);
            // The non-short-circuit | makes both ApplyOutlineLevel calls run even when the first
            // one already reports a change; the event is raised once if either reports one.
            if (this.owner.ApplyOutlineLevel(ref this.owner.rowFlags, rowLevels, this.owner.dirtyState.SummaryBelow) | this.owner.ApplyOutlineLevel(ref this.owner.columnFlags, columnLevels, this.owner.dirtyState.ApplyStyles))
            {
                this.owner.OnSheetChanged(SheetChangeKind.OutlineOrPageBreaks);
            }
        }

        /// <summary>
        /// Returns the cached visible column level count after recomputing it, but only if the
        /// columns were marked as changed.
        /// </summary>
        internal int ColumnLevels
        {
            get
            {
                this.EnsureValid();
                this.UpdateColumns();
                return (int)this.visibleColumnLevels;
            }
        }

        internal int RowLevels
        {
            get
            {
                this.UpdateRows();
                return (int)this.visibleRowLevels;
            }
        }

        /// <summary>
        /// Both direction flags start as true, so a new outline reads back as SummaryRow.Below and
        /// SummaryColumn.Right.
        /// </summary>
        internal Outline2(Worksheet worksheet)
        {
            this.owner = worksheet;
            SummaryBelow = (ApplyStyles = true);
        }

        internal void EnsureValid()
        {
            this.owner.cjl();
        }

        /// <summary>
        /// Copies the cached counts and the dirty and changed flags as well, so the copy recomputes
        /// exactly when the source would have.
        /// </summary>
        internal void CopyFrom(Worksheet.Outline2 source)
        {
            Expanded = source.Expanded;
            SummaryBelow = source.SummaryBelow;
            ApplyStyles = source.ApplyStyles;
            this.rowLevels = source.rowLevels;
            this.columnLevels = source.columnLevels;
            this.visibleRowLevels = source.visibleRowLevels;
            this.visibleColumnLevels = source.visibleColumnLevels;
            this.rowsChanged = source.rowsChanged;
            this.columnsChanged = source.columnsChanged;
            RowLevelsChanged = source.RowLevelsChanged;
            AutoStyle = source.AutoStyle;
        }

        /// <summary>
        /// Always forces the next UpdateColumns to recompute, while AutoStyle only accumulates the
        /// changed argument. For example, MarkColumnsChanged(false) on an outline whose AutoStyle
        /// is false leads ComputeLevels to return zero counts.
        /// </summary>
        internal void MarkColumnsChanged(bool changed)
        {
            this.columnsChanged = true;
            AutoStyle |= changed;
        }

        /// <summary>
        /// The row counterpart of MarkColumnsChanged; RowLevelsChanged is the flag that
        /// ComputeLevels checks before it scans rows.
        /// </summary>
        internal void MarkRowsChanged(bool changed)
        {
            this.rowsChanged = true;
            RowLevelsChanged |= changed;
        }

        /// <summary>
        /// Reads four unsigned 16-bit values in the same order WriteRecord writes them.
        /// </summary>
        internal void ReadRecord(BiffRecordStream record)
        {
            this.rowLevels = ((BiffStreamBase)record).ReadUInt16();
            this.columnLevels = ((BiffStreamBase)record).ReadUInt16();
            this.visibleRowLevels = ((BiffStreamBase)record).ReadUInt16();
            this.visibleColumnLevels = ((BiffStreamBase)record).ReadUInt16();
            // Clearing both dirty flags keeps the values just read until the next Mark call,
            // instead of recomputing them from the flag sets.
            this.rowsChanged = (this.columnsChanged = false);
        }

        internal void Update()
        {
            this.UpdateRows();
            this.UpdateColumns();
        }

        internal void UpdateRows()
        {
            if (this.rowsChanged)
            {
                this.ComputeLevels(ref this.owner.rowFlags, out this.rowLevels, out this.visibleRowLevels, ref RowLevelsChanged, SummaryBelow);
                this.rowsChanged = false;
            }
        }

        internal void UpdateColumns()
        {
            if (this.columnsChanged)
            {
                this.ComputeLevels(ref this.owner.columnFlags, out this.columnLevels, out this.visibleColumnLevels, ref AutoStyle, ApplyStyles);
                this.columnsChanged = false;
            }
        }

        /// <summary>
        /// Update runs first, so the written counts reflect any row or column changes marked since
        /// the last computation.
        /// </summary>
        internal void WriteRecord(BiffRecordStream record)
        {
            this.Update();
            ((BiffStreamBase)record).WriteUInt16((int)this.rowLevels);
            ((BiffStreamBase)record).WriteUInt16((int)this.columnLevels);
            ((BiffStreamBase)record).WriteUInt16((int)this.visibleRowLevels);
            ((BiffStreamBase)record).WriteUInt16((int)this.visibleColumnLevels);
        }

        /// <summary>
        /// Walks the runs of equal values in a row or column flag set. Forward walks run from index
        /// 0 and backward walks from the maximum index. The walk tracks the highest outline level
        /// and rewrites bit 16 of some entries. levelCount comes out as the highest level plus one.
        /// recordSize comes out as 5 plus 12 for each level. Both are 0 when changed is false or no
        /// level above 0 exists.
        /// </summary>
        private void ComputeLevels(ref BlockSet flags, out ushort recordSize, out ushort levelCount, ref bool changed, bool forward)
        {
            recordSize = 0;
            levelCount = 0;
            // Nothing is scanned unless the changed flag was raised, and the outputs stay at zero
            // in that case.
            if (!changed)
            {
                return;
            }
            int index = (forward ? 0 : flags.GetMaxIndex());
            int previousLevel = 0;
            int openLevels = 0;
            while (true)
            {
                int first;
                int last;
                int value;
                // FindRun returns the bounds of the run of equal values that contains index,
                // together with that value.
                flags.FindRun(index, out first, out last, out value);
                // -17 clears bit 16, so each entry starts without that bit and gets it back only
                // through the level-drop logic below.
                int newValue = value & -17;
                int level = value & 7;
                byte mask = levelMasks[level];
                // Entries with bit 8 clear add their level mask to openLevels.
                if ((value & 8) == 0)
                {
                    openLevels |= mask;
                }
                // When the level drops below the previous entry's level, only this single entry is
                // handled, because first and last are narrowed to index further down.
                if (level < previousLevel)
                {
                    // closedLevels holds the mask bits above the current level, which is the set
                    // being closed at this step.
                    int closedLevels = mask ^ byte.MaxValue;
                    // Only when none of the closing levels are open does the entry get bit 16. If
                    // bit 8 is set, the entry instead keeps its original value, including any bit
                    // 16 it already had.
                    if ((openLevels & closedLevels) == 0)
                    {
                        if ((value & 8) == 0)
                        {
                            newValue |= 16;
                        }
                        else
                        {
                            newValue = value;
                        }
                    }
                    // Removes the closed levels from openLevels so the next drop starts from the
                    // levels still open.
                    openLevels &= ~closedLevels;
                    last = (first = index);
                }
                else if (level > (int)levelCount)
                {
                    // Only entries whose level does not drop can raise the maximum, which is
                    // enough because a dropping entry is below a level already seen.
                    levelCount = (ushort)level;
                }
                // Only the part of the run that has not been visited yet is rewritten: index to
                // last when walking forward, or first to index when walking backward.
                if (newValue != value)
                {
                    if (forward)
                    {
                        first = index;
                    }
                    else
                    {
                        last = index;
                    }
                    flags.FillRange(first, last, newValue);
                }
                // Moves to the entry just past the run in the walking direction and stops at
                // either end of the flag set.
                if (forward)
                {
                    if ((index = last + 1) > flags.GetMaxIndex())
                    {
                        break;
                    }
                }
                else if ((index = first - 1) < 0)
                {
                    break;
                }
                previousLevel = level;
            }
            // A set whose entries all sit at level 0 has no outline, so the changed flag is
            // cleared and both outputs stay at zero.
            if (levelCount == 0)
            {
                changed = false;
                return;
            }
            int headerSize = 5;
            // Levels are counted from zero, so a maximum level of 2 gives 3 levels, and recordSize
            // becomes 5 + 3 * 12 = 41.
            levelCount = (ushort)(levelCount + 1);
            recordSize = (ushort)(headerSize + levelCount * 12);
        }
	}

	/// <summary>
	/// A single class serves both horizontal and vertical breaks, and isVertical picks which one.
	/// Breaks are kept in ascending position order in a growable array whose live length is count.
	/// </summary>
	internal sealed class PageBreakCollection : SpreadsheetGear.IHPageBreaks, SpreadsheetGear.IVPageBreaks
	{
		/// <summary>
		/// Each break has a position plus a minExtent..maxExtent span along the other axis. owner
		/// is null once the break has been deleted.
		/// </summary>
		internal class PageBreak2 : SpreadsheetGear.IHPageBreak, SpreadsheetGear.IVPageBreak
		{
			/// <summary>
			/// Full means the break spans from 0 to the orientation's limit, which is 1048575 for
			/// vertical breaks and 16383 for horizontal ones. Any narrower span is Partial.
			/// </summary>
			public SpreadsheetGear.PageBreakExtent Extent
			{
				get
				{
					if (minExtent != 0 || maxExtent != (owner.isVertical ? 1048575 : 16383))
					{
						return SpreadsheetGear.PageBreakExtent.Partial;
					}
					return SpreadsheetGear.PageBreakExtent.Full;
				}
			}

			public SpreadsheetGear.IRange Location
			{
				get
				{
					this.EnsureValid();
					return this.CreateRange(owner);
				}
				// Moves a break by deleting it and adding a break at the new location in the
				// captured collection, because Delete clears owner.
				set
				{
					Worksheet.PageBreakCollection collection = owner;
					Delete();
					try
					{
						collection.AddAt(value);
					}
					catch (Exception)
					{
						// If adding the new location throws, the old location is added back from
						// this instance's unchanged fields and the exception is rethrown.
						collection.AddAt(this.CreateRange(collection));
						throw;
					}
					this.NotifyChanged();
				}
			}

			private int minExtent;

			private int maxExtent;

			private Worksheet.PageBreakCollection owner;

			private int position;

			/// <summary>
			/// Finds this instance by reference and removes it. The change notification is raised
			/// before owner is cleared, because NotifyChanged does nothing once owner is null.
			/// </summary>
			public void Delete()
			{
				this.EnsureValid();
				for (int i = 0; i < owner.count; i++)
				{
					if (owner.breaks[i] == this)
					{
						owner.RemoveAt(i);
						this.NotifyChanged();
						owner = null;
						return;
					}
				}
			}

			internal PageBreak2(Worksheet.PageBreakCollection collection, int position, int minExtent, int maxExtent)
			{
				owner = collection;
				this.position = position;
				this.minExtent = minExtent;
				this.maxExtent = maxExtent;
			}

			internal int MinExtent
			{
				get
				{
					return minExtent;
				}
				set
				{
					minExtent = value;
				}
			}

			internal int MaxExtent
			{
				get
				{
					return maxExtent;
				}
				set
				{
					maxExtent = value;
				}
			}

			internal int Position
			{
				get
				{
					return position;
				}
				set
				{
					position = value;
				}
			}

			internal void EnsureValid()
			{
				owner.worksheet.cjl();
			}

			/// <summary>
			/// Clamps the written maximum to the format limit, so a full-width horizontal break of
			/// 0..16383 is written as 0..255.
			/// </summary>
			internal void GetRecordValues(int maxPosition, int maxExtentLimit, out int breakPosition, out int breakMin, out int breakMax)
			{
				breakPosition = position;
				breakMin = minExtent;
				breakMax = Math.Min(maxExtent, maxExtentLimit);
			}

			/// <summary>
			/// Vertical breaks put the position in the second and fourth GridRect arguments and the
			/// extent in the first and third; horizontal breaks do the reverse.
			/// </summary>
			private SpreadsheetGear.IRange CreateRange(Worksheet.PageBreakCollection collection)
			{
				if (collection.isVertical)
				{
					return new Worksheet.CellRange(collection.worksheet, new GridRect(minExtent, position, maxExtent, position));
				}
				return new Worksheet.CellRange(collection.worksheet, new GridRect(position, minExtent, position, maxExtent));
			}

			/// <summary>
			/// Checks only the position and the minimum extent; an oversized maximum is clamped
			/// later by GetRecordValues.
			/// </summary>
			internal bool FitsWithin(int maxPosition, int maxExtentLimit)
			{
				return position <= maxPosition && !(minExtent > maxExtentLimit);
			}

			private void NotifyChanged()
			{
				if (owner != null)
				{
					owner.NotifyChanged();
				}
			}

			/// <summary>
			/// Compares position and both extents, and Shift uses this to drop adjacent duplicates.
			/// </summary>
			internal bool SameAs(Worksheet.PageBreakCollection.PageBreak2 other)
			{
				return position == other.position && minExtent == other.minExtent && maxExtent == other.maxExtent;
			}
		}

		/// <summary>
		/// Holds the per-call state of an XML break read, and gives the attribute and element
		/// callbacks access to the reader, the target collection and the limits.
		/// </summary>
		private sealed class PageBreakReader
		{
			public StyleElementReader Reader;

			public Worksheet.PageBreakCollection Owner;

			public int MaxExtent;

			public int MaxId;

			/// <summary>
			/// manualBreakCount presizes the break array, and AddBreak grows it if more breaks
			/// arrive. The count attribute is accepted but not used.
			/// </summary>
			internal void ReadAttribute()
			{
				switch (this.Reader.CurrentLocalName())
				{
				case "manualBreakCount":
					this.Owner.breaks = new Worksheet.PageBreakCollection.PageBreak2[((XmlPartReader)this.Reader).ReadInt()];
					return;
				case "count":
					break;
				default:
					((XmlPartReader)this.Reader).CheckAttribute();
					break;
				}
			}

			/// <summary>
			/// Every brk element starts from zero or false attribute values, so an element without
			/// min, max or man reads as 0, 0 or false.
			/// </summary>
			internal void ReadElement()
			{
				Worksheet.PageBreakCollection.PageBreakAttributes attributes = new Worksheet.PageBreakCollection.PageBreakAttributes();
				attributes.Parent = this;
				if (this.Reader.LocalName() == "brk")
				{
					attributes.Id = 0;
					attributes.Min = 0;
					attributes.Max = 0;
					attributes.Manual = false;
					attributes.PivotBreak = false;
					this.Reader.ForEachAttribute(new SimpleCallback(attributes.ReadAttribute));
					// A break with min 0 whose max is above the limit is treated as full width and
					// clamped to MaxExtent, for example max 16384 becomes 16383 for row breaks.
					if (attributes.Min == 0 && attributes.Max > this.MaxExtent)
					{
						attributes.Max = this.MaxExtent;
					}
					// Only manual, non-pivot breaks with an in-range id and 0 <= min <= max <=
					// MaxExtent are added. An id of 0 passes this test, but AddBreak then throws
					// ArgumentOutOfRangeException.
					if (attributes.Manual && !attributes.PivotBreak && attributes.Id >= 0 && attributes.Id <= this.MaxId && attributes.Min >= 0 && attributes.Min <= attributes.Max && attributes.Max <= this.MaxExtent)
					{
						this.Owner.AddBreak(attributes.Id, attributes.Min, attributes.Max);
						return;
					}
				}
				else
				{
					((XmlPartReader)this.Reader).SkipIgnorable();
				}
			}
		}

		/// <summary>
		/// Collects the attributes of one brk element; unknown attribute names go to
		/// CheckAttribute.
		/// </summary>
		private sealed class PageBreakAttributes
		{
			public int Id;

			public int Min;

			public int Max;

			public bool Manual;

			public bool PivotBreak;

			public Worksheet.PageBreakCollection.PageBreakReader Parent;

			internal void ReadAttribute()
			{
				switch (this.Parent.Reader.CurrentLocalName())
				{
				default:
					((XmlPartReader)this.Parent.Reader).CheckAttribute();
					break;
				case "id":
					this.Id = ((XmlPartReader)this.Parent.Reader).ReadInt();
					break;
				case "min":
					this.Min = ((XmlPartReader)this.Parent.Reader).ReadInt();
					break;
				case "max":
					this.Max = ((XmlPartReader)this.Parent.Reader).ReadInt();
					break;
				case "man":
					this.Manual = ((XmlPartReader)this.Parent.Reader).ReadBoolean();
					break;
				case "pt":
					this.PivotBreak = ((XmlPartReader)this.Parent.Reader).ReadBoolean();
					break;
				}
			}
		}

		/// <summary>
		/// A shared zero-length array is used for empty collections. AddBreak never writes into it,
		/// because count == Length triggers a new array first.
		/// </summary>
		private static Worksheet.PageBreakCollection.PageBreak2[] emptyBreaks = new Worksheet.PageBreakCollection.PageBreak2[0];

		private Worksheet.PageBreakCollection.PageBreak2[] breaks;

		private int count;

		private bool isVertical;

		private Worksheet worksheet;

		SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.this[int index]
		{
			get
			{
				this.EnsureValid();
				return this[index];
			}
		}

		SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.this[int index]
		{
			get
			{
				this.EnsureValid();
				return this[index];
			}
		}

		/// <summary>
		/// A horizontal break goes at the location's row and spans the full extent of 0..16383. If
		/// a break already exists at that row, it is widened and returned instead.
		/// </summary>
		SpreadsheetGear.IHPageBreak SpreadsheetGear.IHPageBreaks.Add(SpreadsheetGear.IRange location)
		{
			this.EnsureValid();
			Worksheet.PageBreakCollection.PageBreak2 pageBreak = this.AddBreak(location.Row, 0, 16383);
			this.NotifyChanged();
			return pageBreak;
		}

		/// <summary>
		/// A vertical break goes at the location's column and spans 0..1048575.
		/// </summary>
		SpreadsheetGear.IVPageBreak SpreadsheetGear.IVPageBreaks.Add(SpreadsheetGear.IRange location)
		{
			this.EnsureValid();
			Worksheet.PageBreakCollection.PageBreak2 pageBreak = this.AddBreak(location.Column, 0, 1048575);
			this.NotifyChanged();
			return pageBreak;
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		internal PageBreakCollection(Worksheet worksheet, bool isVertical)
		{
			this.worksheet = worksheet;
			this.isVertical = isVertical;
			breaks = emptyBreaks;
		}

		/// <summary>
		/// The bound is count, not the array length, so unused trailing slots also throw
		/// IndexOutOfRangeException.
		/// </summary>
		internal Worksheet.PageBreakCollection.PageBreak2 this[int index]
		{
			get
			{
				if (index >= 0 && index < count)
				{
					return breaks[index];
				}
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Adds a full-extent break at the row or column of the location, depending on orientation,
		/// without raising a change notification.
		/// </summary>
		internal Worksheet.PageBreakCollection.PageBreak2 AddAt(SpreadsheetGear.IRange location)
		{
			if (!isVertical)
			{
				return this.AddBreak(location.Row, 0, 16383);
			}
			return this.AddBreak(location.Column, 0, 1048575);
		}

		/// <summary>
		/// Row edits pass 1048575 as the clamp limit and column edits pass 16383, and deletions use
		/// a negative delta.
		/// </summary>
		internal void InsertRows(int start, int amount)
		{
			this.Shift(start, amount, 1048575);
		}

		internal void InsertColumns(int start, int amount)
		{
			this.Shift(start, amount, 16383);
		}

		internal void DeleteRows(int start, int amount)
		{
			this.Shift(start, -amount, 1048575);
		}

		internal void DeleteColumns(int start, int amount)
		{
			this.Shift(start, -amount, 16383);
		}

		/// <summary>
		/// Moves every break at or after start by delta, with clamping at limit. Breaks at or after
		/// the deleted block keep their order. For example, deleting 5 rows at 10 moves a break at
		/// 20 to 15 and one at 12 to 7.
		/// </summary>
		private void Shift(int start, int delta, int limit)
		{
			for (int i = 0; i < count; i++)
			{
				Worksheet.PageBreakCollection.PageBreak2 pageBreak = breaks[i];
				if (pageBreak.Position >= start)
				{
					int newPosition = pageBreak.Position + delta;
					if (newPosition > limit)
					{
						newPosition = limit;
					}
					pageBreak.Position = newPosition;
					// Breaks that land before start because they were inside the deleted block,
					// land at 0, or exactly match the previous break are removed. The index is
					// stepped back so the next entry is not skipped.
					if (newPosition < start || newPosition == 0 || (i > 0 && pageBreak.SameAs(breaks[i - 1])))
					{
						this.RemoveAt(i);
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Closes the gap by shifting later entries left and clears the freed last slot so the
		/// array holds no stale reference.
		/// </summary>
		private void RemoveAt(int index)
		{
			Array.Copy(breaks, index + 1, breaks, index, count - (index + 1));
			breaks[--count] = null;
		}

		/// <summary>
		/// Keeps the array sorted by position. A new position is inserted before the first larger
		/// one, and an existing position is widened to the union of both extents. For example, an
		/// existing 10..50 combined with 0..16383 becomes 0..16383.
		/// </summary>
		internal Worksheet.PageBreakCollection.PageBreak2 AddBreak(int position, int minExtent, int maxExtent)
		{
			// Position 0 is rejected because a break sits before its row or column, and nothing
			// can come before the first one.
			if (position == 0)
			{
				throw new ArgumentOutOfRangeException("Page break cannot be before first row/column.");
			}
			// Capacity grows to (count + 1) * 5 / 3 before the search, even when the call only
			// widens an existing break. Starting from empty, the sizes go 1, 3, 6, 11.
			if (count == breaks.Length)
			{
				Worksheet.PageBreakCollection.PageBreak2[] array = new Worksheet.PageBreakCollection.PageBreak2[(count + 1) * 5 / 3];
				Array.Copy(breaks, array, count);
				breaks = array;
			}
			int previous = -1;
			for (int i = 0; i < count; i++)
			{
				Worksheet.PageBreakCollection.PageBreak2 existing = breaks[i];
				if (position > previous && position < existing.Position)
				{
					Worksheet.PageBreakCollection.PageBreak2 inserted = new Worksheet.PageBreakCollection.PageBreak2(this, position, minExtent, maxExtent);
					Array.Copy(breaks, i, breaks, i + 1, count - i);
					breaks[i] = inserted;
					count++;
					return inserted;
				}
				if (position == existing.Position)
				{
					if (minExtent < existing.MinExtent)
					{
						existing.MinExtent = minExtent;
					}
					if (maxExtent > existing.MaxExtent)
					{
						existing.MaxExtent = maxExtent;
					}
					return existing;
				}
				previous = existing.Position;
			}
			// Reached when the position is larger than every existing break, or when the
			// collection is empty.
			Worksheet.PageBreakCollection.PageBreak2 appended = new Worksheet.PageBreakCollection.PageBreak2(this, position, minExtent, maxExtent);
			breaks[count] = appended;
			count++;
			return appended;
		}

		internal void EnsureValid()
		{
			worksheet.cjl();
		}

		/// <summary>
		/// Makes new break objects owned by this collection, so later edits do not touch the
		/// source.
		/// </summary>
		internal void CopyFrom(Worksheet.PageBreakCollection source)
		{
			breaks = new Worksheet.PageBreakCollection.PageBreak2[source.count];
			for (int i = 0; i < breaks.Length; i++)
			{
				Worksheet.PageBreakCollection.PageBreak2 pageBreak = source.breaks[i];
				breaks[i] = new Worksheet.PageBreakCollection.PageBreak2(this, pageBreak.Position, pageBreak.MinExtent, pageBreak.MaxExtent);
			}
			count = source.count;
			isVertical = source.isVertical;
		}

		/// <summary>
		/// Binary search for the smallest break position strictly greater than position, which
		/// depends on the sorted order. With breaks 5, 10, 20, position 10 gives 20, and position
		/// 25 gives defaultValue.
		/// </summary>
		internal int GetNextBreak(int position, int defaultValue)
		{
			int low = 0;
			int high = count - 1;
			int result = defaultValue;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				int middlePosition = breaks[middle].Position;
				if (middlePosition <= position)
				{
					low = middle + 1;
				}
				else
				{
					result = middlePosition;
					high = middle - 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Compacts the array in place, drops every break at that exact position, and nulls the
		/// vacated slots.
		/// </summary>
		internal void RemoveBreaksAt(int position)
		{
			int kept = 0;
			for (int i = 0; i < count; i++)
			{
				Worksheet.PageBreakCollection.PageBreak2 pageBreak = breaks[i];
				breaks[i] = null;
				if (pageBreak.Position != position)
				{
					breaks[kept++] = pageBreak;
				}
			}
			count = kept;
		}

		internal void Clear()
		{
			breaks = emptyBreaks;
			count = 0;
		}

		/// <summary>
		/// Reads a 16-bit count followed by position, min and max triples. Entries outside the
		/// binary format's limits are skipped, and only accepted entries advance count.
		/// </summary>
		internal void ReadRecord(BiffRecordStream record)
		{
			int total = ((BiffStreamBase)record).ReadUInt16();
			Worksheet.PageBreakCollection.PageBreak2[] array = new Worksheet.PageBreakCollection.PageBreak2[total];
			for (int i = 0; i < total; i++)
			{
				int position = ((BiffStreamBase)record).ReadUInt16();
				int minExtent = ((BiffStreamBase)record).ReadUInt16();
				int maxExtent = ((BiffStreamBase)record).ReadUInt16();
				// Breaks at position 0 and breaks with an inverted extent are dropped.
				if (position == 0 || minExtent > maxExtent)
				{
					continue;
				}
				if (isVertical)
				{
					if (position > 255)
					{
						continue;
					}
					// A full-height vertical break in the binary record (min 0, max 65535 or more)
					// is widened to the in-memory full extent of 1048575.
					if (minExtent == 0 && maxExtent >= 65535)
					{
						maxExtent = 1048575;
					}
					else if (maxExtent > 65535)
					{
						continue;
					}
				}
				else
				{
					if (position > 65535)
					{
						continue;
					}
					// In the same way, a full-width horizontal break (min 0, max 255 or more)
					// becomes 0..16383.
					if (minExtent == 0 && maxExtent >= 255)
					{
						maxExtent = 16383;
					}
					else if (maxExtent > 255)
					{
						continue;
					}
				}
				array[count++] = new Worksheet.PageBreakCollection.PageBreak2(this, position, minExtent, maxExtent);
			}
			breaks = array;
		}

		/// <summary>
		/// Horizontal breaks are limited to position 65535 and extent 255, and vertical breaks to
		/// position 255 and extent 65535. The fitting breaks are counted first because the count is
		/// written before the entries.
		/// </summary>
		internal void WriteRecord(BiffRecordStream record)
		{
			int written = 0;
			int maxPosition = 65535;
			int maxExtent = 255;
			if (isVertical)
			{
				maxPosition = 255;
				maxExtent = 65535;
			}
			for (int i = 0; i < count; i++)
			{
				if (breaks[i].FitsWithin(maxPosition, maxExtent))
				{
					written++;
				}
			}
			// When no break fits, no record is written at all.
			if (written != 0)
			{
				record.BeginRecord(isVertical ? BiffRecordStream.RecordType.VerticalPageBreaks : BiffRecordStream.RecordType.HorizontalPageBreaks);
				((BiffStreamBase)record).WriteUInt16(written);
				for (int j = 0; j < count; j++)
				{
					Worksheet.PageBreakCollection.PageBreak2 pageBreak = breaks[j];
					if (pageBreak.FitsWithin(maxPosition, maxExtent))
					{
						pageBreak.GetRecordValues(maxPosition, maxExtent, out var position, out var min, out var max);
						((BiffStreamBase)record).WriteUInt16(position);
						((BiffStreamBase)record).WriteUInt16(min);
						((BiffStreamBase)record).WriteUInt16(max);
					}
				}
				record.EndRecord();
			}
		}

		/// <summary>
		/// Row breaks take their id up to 1048575 and their extent up to 16383, and column breaks
		/// the reverse. These match the limits AddAt uses for each orientation.
		/// </summary>
		internal void ReadXml(StyleElementReader reader, bool rows)
		{
			PageBreakReader state = new PageBreakReader();
			state.Reader = reader;
			state.Owner = this;
			state.MaxId = (rows ? 1048575 : 16383);
			state.MaxExtent = (rows ? 16383 : 1048575);
			state.Reader.ForEachAttribute(new SimpleCallback(state.ReadAttribute));
			state.Reader.ReadChildren(new SimpleCallback(state.ReadElement));
		}

		internal void WriteXml(XmlPartWriter writer, bool rows)
		{
			// An empty collection writes no element. Both count attributes get count, because
			// every stored break is written as manual.
			if (count != 0)
			{
				writer.WriteStartElement(rows ? "rowBreaks" : "colBreaks");
				writer.WriteIntAttribute("count", count);
				writer.WriteIntAttribute("manualBreakCount", count);
				for (int i = 0; i < count; i++)
				{
					Worksheet.PageBreakCollection.PageBreak2 pageBreak = breaks[i];
					int position = pageBreak.Position;
					int min = pageBreak.MinExtent;
					int max = pageBreak.MaxExtent;
					writer.WriteStartElement("brk");
					writer.WriteIntAttribute("id", position);
					// A zero min or max is omitted, which the reader's zero defaults restore on
					// load.
					if (min != 0)
					{
						writer.WriteIntAttribute("min", min);
					}
					if (max != 0)
					{
						writer.WriteIntAttribute("max", max);
					}
					writer.WriteBoolAttribute("man", true);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private void NotifyChanged()
		{
			worksheet.OnSheetChanged(SheetChangeKind.OutlineOrPageBreaks);
		}
    }

	internal sealed partial class PageSetup2 : SpreadsheetGear.IPageSetup, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
	{
		/// <summary>
		/// The following fields store page-setup values directly; the public properties below wrap
		/// them with access checks and change notification.
		/// </summary>
		internal ushort PrintFlags;

		/// <summary>
		/// Margins are stored in inches; the matching properties convert to and from points at 72
		/// per inch.
		/// </summary>
		internal double BottomMarginInches;

		internal bool CenterHorizontal;

		internal bool CenterVertical;

		internal ushort ArrangeCount;

		internal ushort OptionsMask;

		internal bool GridlinesSet;

		internal int FirstPage;

		internal bool FitToPagesEnabled;

		internal ushort TallPages;

		internal ushort WidePages;

		/// <summary>
		/// Indexed by section: 0 is left, 1 is center and 2 is right, matching the section
		/// constants below.
		/// </summary>
		internal string[] FooterTexts;

		internal double FooterMarginInches;

		internal string[] HeaderTexts;

		internal double HeaderMarginInches;

		internal double LeftMarginInches;

		internal SpreadsheetGear.PaperSize PaperSizeValue;

		internal byte[] PrinterSettings;

		internal bool PrintGridlinesValue;

		internal bool PrintHeadingsValue;

		internal ushort PrintQualityValue;

		internal ushort PrintQualityVerticalValue;

		internal double RightMarginInches;

		internal double TopMarginInches;

		internal int ZoomValue;

		private ChartImpl graphicsOwner;

		private const int LeftSection = 0;

		private const int CenterSection = 1;

		private const int RightSection = 2;

		/// <summary>
		/// Used by PrintArea and PrintTitleColumns for range parsing and for the defined names they
		/// add or delete.
		/// </summary>
		private readonly Worksheet worksheet;

		/// <summary>
		/// Each setter below follows the same pattern: it calls CheckAccess, compares the new value
		/// with the old one, and calls MarkChanged only on a real change.
		/// </summary>
		public bool BlackAndWhite
		{
			get
			{
				return this.IsBlackAndWhite();
			}
			set
			{
				this.CheckAccess();
				if (this.IsBlackAndWhite() != value)
				{
					this.SetBlackAndWhite(value);
					this.MarkChanged();
				}
			}
		}

		public double BottomMargin
		{
			get
			{
				// Inches are converted to points, so 0.75 inches reads as 54.
				return BottomMarginInches * 72.0;
			}
			set
			{
				this.CheckAccess();
				// The value is converted to inches before the comparison, so setting 54 stores
				// 0.75 and is a no-op when 0.75 is already stored.
				value /= 72.0;
				if (BottomMarginInches != value)
				{
					BottomMarginInches = value;
					this.MarkChanged();
				}
			}
		}

		public string CenterFooter
		{
			get
			{
				this.CheckAccess();
				return FooterTexts[1];
			}
			set
			{
				this.CheckAccess();
				// SetText takes the array slot by reference, so it can update the stored text in
				// place.
				this.SetText(ref FooterTexts[1], value);
			}
		}

		public SpreadsheetGear.Printing.IGraphic CenterFooterPicture
		{
			get
			{
				return this.GetPicture("CF");
			}
		}

		public string CenterHeader
		{
			get
			{
				this.CheckAccess();
				return HeaderTexts[1];
			}
			set
			{
				this.CheckAccess();
				this.SetText(ref HeaderTexts[1], value);
			}
		}

		public SpreadsheetGear.Printing.IGraphic CenterHeaderPicture
		{
			get
			{
				return this.GetPicture("CH");
			}
		}

		public bool CenterHorizontally
		{
			get
			{
				return CenterHorizontal;
			}
			set
			{
				this.CheckAccess();
				if (CenterHorizontal != value)
				{
					CenterHorizontal = value;
					this.MarkChanged();
				}
			}
		}

		public bool CenterVertically
		{
			get
			{
				return CenterVertical;
			}
			set
			{
				this.CheckAccess();
				if (CenterVertical != value)
				{
					CenterVertical = value;
					this.MarkChanged();
				}
			}
		}

		public bool Draft
		{
			get
			{
				return this.IsDraft();
			}
			set
			{
				this.CheckAccess();
				if (this.IsDraft() != value)
				{
					this.SetDraft(value);
					this.MarkChanged();
				}
			}
		}

		/// <summary>
		/// A page number of 0 means no explicit first page. The getter returns 0 whenever the use
		/// flag is off, whatever FirstPage still holds.
		/// </summary>
		public int FirstPageNumber
		{
			get
			{
				if (!this.UsesFirstPageNumber())
				{
					return 0;
				}
				return FirstPage;
			}
			set
			{
				this.CheckAccess();
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(string.Format("IPageSetup.FirstPageNumber must be between 0 and {0}.", int.MaxValue));
				}
				// Setting 0 only clears the use flag and leaves FirstPage untouched.
				if (value == 0)
				{
					if (this.UsesFirstPageNumber())
					{
						this.SetUseFirstPageNumber(false);
						this.MarkChanged();
					}
				}
				else if (!this.UsesFirstPageNumber() || FirstPage != value)
				{
					this.SetUseFirstPageNumber(true);
					FirstPage = value;
					this.MarkChanged();
				}
			}
		}

		public bool FitToPages
		{
			get
			{
				return FitToPagesEnabled;
			}
			set
			{
				this.CheckAccess();
				if (FitToPagesEnabled != value)
				{
					FitToPagesEnabled = value;
					this.MarkChanged();
				}
			}
		}

		/// <summary>
		/// A nonzero page count turns fit-to-pages on. Zero turns it off only when the width count
		/// is also zero. For example, with WidePages 2, setting 0 here keeps fitting enabled.
		/// </summary>
		public int FitToPagesTall
		{
			get
			{
				return TallPages;
			}
			set
			{
				this.CheckAccess();
				ValidateFitToPages(value);
				bool flag = FitToPagesEnabled;
				if (value != 0)
				{
					flag = true;
				}
				else if (WidePages == 0)
				{
					flag = false;
				}
				// Also marks a change when only the enabled flag flips, as when clearing the last
				// nonzero count turns fitting off.
				if (TallPages != value || flag != FitToPagesEnabled)
				{
					FitToPagesEnabled = flag;
					TallPages = (ushort)value;
					this.MarkChanged();
				}
			}
		}

		/// <summary>
		/// The width counterpart of FitToPagesTall, with the roles of the two counts swapped.
		/// </summary>
		public int FitToPagesWide
		{
			get
			{
				return WidePages;
			}
			set
			{
				this.CheckAccess();
				ValidateFitToPages(value);
				bool flag = FitToPagesEnabled;
				if (value != 0)
				{
					flag = true;
				}
				else if (TallPages == 0)
				{
					flag = false;
				}
				if (WidePages != value || flag != FitToPagesEnabled)
				{
					FitToPagesEnabled = flag;
					WidePages = (ushort)value;
					this.MarkChanged();
				}
			}
		}

		public double FooterMargin
		{
			get
			{
				return FooterMarginInches * 72.0;
			}
			set
			{
				this.CheckAccess();
				value /= 72.0;
				if (FooterMarginInches != value)
				{
					FooterMarginInches = value;
					this.MarkChanged();
				}
			}
		}

		public double HeaderMargin
		{
			get
			{
				return HeaderMarginInches * 72.0;
			}
			set
			{
				this.CheckAccess();
				value /= 72.0;
				if (HeaderMarginInches != value)
				{
					HeaderMarginInches = value;
					this.MarkChanged();
				}
			}
		}

		public string LeftFooter
		{
			get
			{
				this.CheckAccess();
				return FooterTexts[0];
			}
			set
			{
				this.CheckAccess();
				this.SetText(ref FooterTexts[0], value);
			}
		}

		public SpreadsheetGear.Printing.IGraphic LeftFooterPicture
		{
			get
			{
				return this.GetPicture("LF");
			}
		}

		public string LeftHeader
		{
			get
			{
				this.CheckAccess();
				return HeaderTexts[0];
			}
			set
			{
				this.CheckAccess();
				this.SetText(ref HeaderTexts[0], value);
			}
		}

		public SpreadsheetGear.Printing.IGraphic LeftHeaderPicture
		{
			get
			{
				return this.GetPicture("LH");
			}
		}

		public double LeftMargin
		{
			get
			{
				return LeftMarginInches * 72.0;
			}
			set
			{
				this.CheckAccess();
				value /= 72.0;
				if (LeftMarginInches != value)
				{
					LeftMarginInches = value;
					this.MarkChanged();
				}
			}
		}

		public SpreadsheetGear.Order Order
		{
			get
			{
				return this.GetOrder();
			}
			set
			{
				this.CheckAccess();
				if (this.GetOrder() != value)
				{
					this.SetOrder(value);
					this.MarkChanged();
				}
			}
		}

		/// <summary>
		/// EnsurePrinterDefaults runs before the orientation is read or compared, in both the
		/// getter and the setter.
		/// </summary>
		public SpreadsheetGear.PageOrientation Orientation
		{
			get
			{
				this.CheckAccess();
				this.EnsurePrinterDefaults();
				return this.GetOrientation();
			}
			set
			{
				this.CheckAccess();
				this.EnsurePrinterDefaults();
				if (this.GetOrientation() != value)
				{
					this.SetOrientation(value);
					this.MarkChanged();
				}
			}
		}

		public int PrintQuality
		{
			get
			{
				this.CheckAccess();
				this.EnsurePrinterDefaults();
				return (int)PrintQualityValue;
			}
			set
			{
				this.CheckAccess();
				// The round trip through ushort rejects anything outside 0..65535. For example,
				// 70000 becomes 4464 and -1 becomes 65535, and both differ from the input.
				if ((int)(ushort)value != value)
				{
					throw new ArgumentOutOfRangeException("PrintQuality must be between 0 and 65535.");
				}
				this.EnsurePrinterDefaults();
				// Setting 0 also resets the vertical quality to 0, so the setter still counts as a
				// change when the horizontal quality is already 0 but the vertical one is not.
				if ((int)PrintQualityValue != value || (value == 0 && this.PrintQualityVerticalValue != 0))
				{
					PrintQualityValue = (ushort)value;
					if (value == 0)
					{
						this.PrintQualityVerticalValue = 0;
					}
					this.MarkChanged();
				}
			}
		}

		public int PrintQualityVertical
		{
			get
			{
				this.CheckAccess();
				this.EnsurePrinterDefaults();
				return (int)this.PrintQualityVerticalValue;
			}
			set
			{
				this.CheckAccess();
				if ((int)(ushort)value != value)
				{
					throw new ArgumentOutOfRangeException("PrintQualityVertical must be between 0 and 65535.");
				}
				this.EnsurePrinterDefaults();
				if ((int)this.PrintQualityVerticalValue != value)
				{
					this.PrintQualityVerticalValue = (ushort)value;
					this.MarkChanged();
				}
			}
		}

		public SpreadsheetGear.PaperSize PaperSize
		{
			get
			{
				this.CheckAccess();
				this.EnsurePrinterDefaults();
				return PaperSizeValue;
			}
			set
			{
				this.CheckAccess();
				this.EnsurePrinterDefaults();
				if (PaperSizeValue != value)
				{
					PaperSizeValue = value;
					this.MarkChanged();
				}
			}
		}

		public SpreadsheetGear.PrintLocation PrintComments
		{
			get
			{
				return this.GetPrintComments();
			}
			set
			{
				this.CheckAccess();
				if (this.GetPrintComments() != value)
				{
					this.SetPrintComments(value);
					this.MarkChanged();
				}
			}
		}

		public SpreadsheetGear.PrintErrors PrintErrors
		{
			get
			{
				return this.GetPrintErrors();
			}
			set
			{
				this.CheckAccess();
				if (this.GetPrintErrors() != value)
				{
					this.SetPrintErrors(value);
					this.MarkChanged();
				}
			}
		}

		public bool PrintGridlines
		{
			get
			{
				return PrintGridlinesValue;
			}
			set
			{
				this.CheckAccess();
				// GridlinesSet makes the first assignment count as a change even when the value is
				// the same, and from then on the setting is recorded as explicit.
				if (PrintGridlinesValue != value || !GridlinesSet)
				{
					PrintGridlinesValue = value;
					GridlinesSet = true;
					this.MarkChanged();
				}
			}
		}

		public bool PrintHeadings
		{
			get
			{
				return PrintHeadingsValue;
			}
			set
			{
				this.CheckAccess();
				if (PrintHeadingsValue != value)
				{
					PrintHeadingsValue = value;
					this.MarkChanged();
				}
			}
		}

		public bool PrintNotes
		{
			get
			{
				// True for every print location other than NoComments.
				return !(this.GetPrintComments() == SpreadsheetGear.PrintLocation.NoComments);
			}
			set
			{
				// Goes through PrintComments, so the access check and change notification apply.
				// True maps to AsDisplayed.
				this.PrintComments = (!value) ? SpreadsheetGear.PrintLocation.NoComments : SpreadsheetGear.PrintLocation.AsDisplayed;
			}
		}

		/// <summary>
		/// Print area is stored as a worksheet-level defined name under the name string from
		/// cjn().ezl.
		/// </summary>
		public string PrintArea
		{
			get
			{
				this.CheckAccess();
				try
				{
					// Any exception while evaluating the name, or a null range, makes the getter
					// return an empty string.
					SpreadsheetGear.IRange range = this.worksheet.EvaluateRange(this.worksheet.cjn().ezl);
					if (range != null)
					{
						return range.Address;
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				this.CheckAccess();
				// A non-empty value must parse as an A1 range, otherwise ArgumentException is
				// thrown. The name is then added with "=" followed by the parsed range's address.
				if (value != null && value.Length != 0)
				{
					SpreadsheetGear.IRange range = this.worksheet.ParseRange(value, SpreadsheetGear.ReferenceStyle.A1);
					if (range == null)
					{
						throw new ArgumentException("Invalid print area: '" + value + "'.");
					}
					this.worksheet.Names.Add(this.worksheet.cjn().ezl, "=" + range.Address, SpreadsheetGear.ReferenceStyle.A1);
					return;
				}
				// A null or empty value deletes the print area name if one exists; setting it with
				// no name present does nothing.
				SpreadsheetGear.IName name = this.worksheet.Names[this.worksheet.cjn().ezl];
				if (name != null)
				{
					name.Delete();
				}
			}
		}

		/// <summary>
		/// Title columns share a single defined name with title rows. The getter keeps only the
		/// areas that span entire columns and joins them with the list separator.
		/// </summary>
		public string PrintTitleColumns
		{
			get
			{
				this.CheckAccess();
				try
				{
					SpreadsheetGear.IRange range = this.worksheet.ParseRange(this.worksheet.cjn().ezm, SpreadsheetGear.ReferenceStyle.A1);
					if (range != null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						for (int i = 0; i < range.AreaCount; i++)
						{
							SpreadsheetGear.IRange area = range.GetArea(i);
							if (area.IsEntireColumns)
							{
								if (stringBuilder.Length != 0)
								{
									stringBuilder.Append(this.worksheet.cjn().ListSeparator());
								}
								stringBuilder.Append(area.Address);
							}
						}
						return stringBuilder.ToString();
					}
				}
				catch
				{
				}
				return "";
			}
			set
			{
				this.CheckAccess();
				SpreadsheetGear.IRange range = null;
				if (value != null && value.Length != 0)
				{
					range = this.worksheet.ParseRange(value, SpreadsheetGear.ReferenceStyle.A1);
					// Only a single area that is not whole rows is accepted; otherwise
					// ArgumentException is thrown.
					if (range == null || range.AreaCount != 1 || range.IsEntireRows)
					{
						throw new ArgumentException("Invalid print title columns: '" + value + "'.");
					}
				}
				꼖 workbookSettings = this.worksheet.ckb;
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append('=');
				if (range != null)
				{
					if (!range.IsEntireColumns)
					{
						// A partial range is widened to its entire columns, so a value such as
						// B2:C5 stores the whole of columns B through C.
						range = range.EntireColumn;
					}
					stringBuilder.Append(range.Address);
				}
				// The current title rows are read before the name is replaced and then appended
				// after the columns, separated by the list separator from ckb's locale, so setting
				// the columns keeps the rows.
				string text = this.PrintTitleRows;
				if (text.Length != 0)
				{
					if (stringBuilder.Length > 1)
					{
						stringBuilder.Append(workbookSettings.GetLocale().ListSeparator());
					}
					stringBuilder.Append(text);
				}
				// A builder of length 1 holds only "=", which means there are neither columns nor
				// rows. In that case the shared name is deleted instead of being written.
				if (stringBuilder.Length > 1)
				{
					this.worksheet.Names.Add(this.worksheet.cjn().ezm, stringBuilder.ToString(), SpreadsheetGear.ReferenceStyle.A1);
					return;
				}
				SpreadsheetGear.IName name = this.worksheet.Names[this.worksheet.cjn().ezm];
				if (name != null)
				{
					name.Delete();
				}
			}
		}
	}
}
