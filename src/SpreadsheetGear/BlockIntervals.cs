/*
 * Keeps a sorted list of non-overlapping runs of positions, each an inclusive Start to End
 * RangeBit, in a gap buffer: the blocks array holds count blocks in logical order, gapSize free
 * slots begin at gapStart, and Map turns a logical block index into an array slot. A cursor made
 * of currentIndex and the cached copy currentBlock is shared state that InRange, MoveFirst,
 * MoveNext and MoveTo position and that most edits read and write through, so a change to the
 * cursor block must reach both the copy and its array slot. Edits open room by moving or growing
 * the gap and close it by widening the gap over removed slots, after which MergeSame joins
 * touching runs of equal value. Positions in no block read as the default value. Operations such
 * as SetRange, ClearRange, Union, InsertSpace and RemoveRange are built from these steps.
 */
using System;
using System.Diagnostics;

	/// <summary>
	/// Sorted runs of set positions, kept in a block array with a gap to make
	/// inserting and removing blocks cheap.
	/// </summary>
	internal struct RangeBitSet
	{
		/// <summary>
		/// Logical index of the cursor block; it is 0 when there are no blocks.
		/// </summary>
		private int currentIndex;
		/// <summary>
		/// Highest valid position; GetNextTransition returns one past it and InsertSpace cuts
		/// blocks off at it.
		/// </summary>
		private int maxIndex;
		/// <summary>
		/// Array slot where the gap begins, which is also the logical index of the first block
		/// stored after the gap.
		/// </summary>
		private int gapStart;
		/// <summary>
		/// Number of free slots in the gap; code that changes count changes gapSize by the opposite
		/// amount, so count plus gapSize matches the array length.
		/// </summary>
		private int gapSize;
		private int count;
		/// <summary>
		/// Cached copy of the block at the cursor. As a struct copy, a change to it does not reach
		/// the array, so the code writes both it and blocks[Map(CurrentBlockIndex)], and
		/// SyncCurrent reloads it after changes made only in the array.
		/// </summary>
		internal RangeBit currentBlock;
		/// <summary>
		/// Blocks in Start order with the gap somewhere among them; read them only through Map.
		/// </summary>
		private RangeBit[] blocks;
		internal const bool BlockValue = true;

		internal RangeBitSet(bool defaultValue, int maxIndex, int start, int end, bool value)
		{
			this.maxIndex = maxIndex;
			currentIndex = gapSize = 0;
			// The single block fills the one-slot array, so there is no gap yet: gapStart is 1 and
			// gapSize 0.
			count = gapStart = 1;
			currentBlock = new RangeBit(start, end, value);
			blocks = new RangeBit[1];
			blocks[0] = currentBlock;
		}

		internal void MakeEmpty()
		{
			this.blocks = null;
		}

		/// <summary>
		/// Moves the end of every block by the given amount.
		/// </summary>
		internal void GrowBlocks(int amount)
		{
			// currentBlock is a separate copy, so its End is moved as well as the stored ones; the
			// loop goes through Map so gap slots are skipped.
			this.currentBlock.End += amount;
			for (int i = 0; i < this.count; i++)
			{
				this.blocks[Map(i)].End += amount;
			}
		}

		/// <summary>
		/// Equal means the same count and the same blocks in logical order; where each side keeps
		/// its gap does not matter, as each side is read through its own Map. Two empty sets
		/// compare equal.
		/// </summary>
		internal bool Compare(ref RangeBitSet iCompareRef)
		{
			if (count != iCompareRef.count)
				return false;
			int iNumber = count;
			// The last block is checked first, so sets with different extents fail fast; the loop
			// then covers blocks 0 to count - 2, or block 0 alone when count is 1.
			if (iNumber > 1)
			{
				iNumber--;
				if (this.blocks[Map(iNumber)].Compare(iCompareRef.blocks[iCompareRef.Map(iNumber)]) == false)
					return false;
			}
			for (int i = 0; i < iNumber; i++)
			{
				if (this.blocks[Map(i)].Compare(iCompareRef.blocks[iCompareRef.Map(i)]) == false)
					return false;
			}
			return true;
		}

		public static bool operator ==(RangeBitSet iLHS, RangeBitSet iRHS)
		{
			return iLHS.Compare(ref iRHS);
		}

		public static bool operator !=(RangeBitSet iLHS, RangeBitSet iRHS)
		{
			return !iLHS.Compare(ref iRHS);
		}

		public override bool Equals(object obj) 
		{
			// as yields null for any obj that is not a RangeBitSet.
			return (obj as RangeBitSet? != null && this == (RangeBitSet)obj); 
		}

		public override int GetHashCode() 
		{ 
			return base.GetHashCode(); 
		}

		/// <summary>
		/// Adds the blocks of iOther to this collection.
		/// </summary>
		internal void Union(ref RangeBitSet iOther)
		{
			// Merges two sorted run lists with a cursor on each. iOther blocks that fall wholly in
			// a gap between blocks of this set are not copied one by one: _copyStart marks the
			// first pending iOther block, and InsertFrom copies the whole pending span at once
			// when a block of this set is passed or the end is reached. iOther blocks that overlap
			// or touch a block of this set are merged through SetRange.
			MoveFirst();
			iOther.MoveFirst();

			int _copyStart = 0;
			int iCollectionIndex = 0;
			// End of the block before this set's cursor; an iOther block must start past
			// _previousEnd + 1 to fit in the gap, otherwise it touches that earlier block and is
			// merged instead.
			int _previousEnd = int.MinValue;
			while (true)
			{
				if (_previousEnd + 1 < iOther.currentBlock.Start)
				{
					// The iOther block ends at least two positions before this block starts, so it
					// stays pending in the gap. If it is iOther's last block, the pending span is
					// inserted before this set's cursor after the loop.
					if (iOther.currentBlock.End + 1 < this.currentBlock.Start)
					{
						if (iOther.CurrentBlockIndex + 1 == iOther.count)
						{
							iCollectionIndex = CurrentBlockIndex;
							break;
						}
						// Moves iOther's cursor toward the start of this block without copying
						// anything yet.
						iOther.InRange(this.currentBlock.Start - 1);
						continue;
					}
					// This block ends well before the iOther block: what is pending goes in front
					// of it, then this set's cursor moves toward the iOther block.
					if (this.currentBlock.End + 1 < iOther.currentBlock.Start)
					{
						if (iOther.CurrentBlockIndex != _copyStart)
						{
							InsertFrom(ref iOther, _copyStart, CurrentBlockIndex, iOther.CurrentBlockIndex - _copyStart);
							_copyStart = iOther.CurrentBlockIndex;
						}
						// With no more blocks in this set, every remaining iOther block lies after
						// its end, so the loop ends and the rest are appended at index count.
						if (CurrentBlockIndex + 1 == this.count)
						{
							iCollectionIndex = this.count;
							break;
						}
						InRange(iOther.currentBlock.Start);
						if (this.currentBlock.End + 1 < iOther.currentBlock.Start)
						{
							MoveNext();
						}
						iCollectionIndex = CurrentBlockIndex;
						if (iCollectionIndex > 0)
						{
							_previousEnd = this.blocks[Map(iCollectionIndex - 1)].End;
						}
						continue;
					}
				}
				// Overlap or adjacency: pending blocks are inserted first so indexes stay in order
				// before SetRange changes this set.
				if (iOther.CurrentBlockIndex != _copyStart)
				{
					InsertFrom(ref iOther, _copyStart, CurrentBlockIndex, iOther.CurrentBlockIndex - _copyStart);
				}
				// SetRange is called only when the iOther block reaches past this block on either
				// side; one wholly inside it adds nothing.
				if (iOther.currentBlock.Start < this.currentBlock.Start ||
					iOther.currentBlock.End > this.currentBlock.End)
				{
					SetRange(iOther.currentBlock.Start, iOther.currentBlock.End, true);
				}
				if (iOther.MoveNext() == false)
				{
					return;
				}
				_copyStart = iOther.CurrentBlockIndex;
				iCollectionIndex = CurrentBlockIndex;
				if (iCollectionIndex > 0)
				{
					_previousEnd = this.blocks[Map(iCollectionIndex - 1)].End;
				}
			}
			InsertFrom(ref iOther, _copyStart, iCollectionIndex, iOther.count - _copyStart);
		}

		/// <summary>
		/// Copies _count blocks of iOther, starting at _iStart, into this collection at iCollectionIndex.
		/// </summary>
		private void InsertFrom(ref RangeBitSet iOther, int _iStart, int iCollectionIndex, int _count)
		{
			// MoveGap puts the gap at iCollectionIndex with at least _count slots, so the copied
			// blocks land straight in the gap's first slots.
			MoveGap(iCollectionIndex, _count);
			int _index = iOther.Map(_iStart);
			// _firstPart counts the source blocks that sit before iOther's gap. When the span
			// straddles that gap it is copied in two pieces, skipping gapSize slots; e.g. gapStart
			// 3, gapSize 2, _iStart 1 and _count 4 copy slots 1-2 and then 5-6. Otherwise the span
			// is contiguous and one copy does.
			int _firstPart = iOther.gapStart - _index;
			if (_firstPart > 0 && _firstPart < _count)
			{
				ArrayUtil.Copy(iOther.blocks, _index, this.blocks, this.gapStart, _firstPart);
				_index += iOther.gapSize;
			}
			else
			{
				_firstPart = 0;
			}
			ArrayUtil.Copy(iOther.blocks, _index + _firstPart, this.blocks, this.gapStart + _firstPart, _count - _firstPart);

			this.count += _count;
			gapStart += _count;
			gapSize -= _count;
			// The cursor goes to the block just after the inserted span, or to the last block when
			// the span was appended at the end.
			CurrentBlockIndex = Math.Min(iCollectionIndex + _count, this.count - 1);
			this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
		}

		/// <summary>
		/// Moves every block by the given amount.
		/// </summary>
		internal void Offset(int amount)
		{
			// Shifts both ends of each stored block, and of the cached copy separately.
			this.currentBlock.Offset(amount);
			for (int i = 0; i < this.count; i++)
			{
				this.blocks[Map(i)].Offset(amount);
			}
		}

		/// <summary>
		/// Looks up a value without moving the current block.
		/// </summary>
		internal bool GetValue(int index)
		{
			// Plain binary search over logical block indexes that never moves the cursor. E.g.
			// blocks 2-4 and 8-9 with index 6: middle 0 ends at 4, so low becomes 1; middle 1
			// starts at 8 with middle equal to low, so the loop stops and the default is returned.
			int high = this.count - 1;
			if (high >= 0)
			{
				int low = 0;
				while (true)
				{
					int middle = (low + high) >> 1;
					int position = Map(middle);
					if (index > this.blocks[position].End)
					{
						if (middle >= high)
							break;
						low = middle + 1;
					}
					else
					{
						if (index >= this.blocks[position].Start)
							return this.blocks[position].BitVal;
						if (middle <= low)
							break;
						high = middle - 1;
					}
				}
			}
			return BitVal;
		}

		internal bool this[int index]
		{
			get
			{
				// InRange moves the cursor onto the block holding index, or next to where it would
				// be.
				if (!InRange(index))
					return BitVal;
				return this.currentBlock.BitVal;
			}
			set
			{
				// Storing the default value means removing index from any block.
				if (BitVal == value)
				{
					ClearRange(index, index);
					return;
				}
				int neighbour;
				bool outside = false;
				while (true)
				{
					// Fast path for appending: the cursor is on the last block and index lies past
					// it. The block grows by one when index is right after it; otherwise a
					// one-position block is appended.
					if (CurrentBlockIndex == this.count - 1 && index > this.currentBlock.End)
					{
						if (index == this.currentBlock.End + 1 && value == this.currentBlock.BitVal)
						{
							this.currentBlock.End = this.currentBlock.End + 1;
							this.blocks[Map(CurrentBlockIndex)].End = this.currentBlock.End;
							return;
						}
						if (SkipValue(value))
							return;
						MoveGap(this.count, 1);
						this.count++;
						gapStart++;
						gapSize--;
						this.currentBlock.End = index;
						this.currentBlock.Start = index;
						this.currentBlock.BitVal = value;
						Diff(value);
						CurrentBlockIndex = CurrentBlockIndex + 1;
						// After MoveGap(count, 1) and the gapStart increment, the new block's
						// index is below gapStart, where slot and index match, so no Map is
						// needed.
						this.blocks[CurrentBlockIndex] = this.currentBlock;
						return;
					}
					if (!InRange(index))
					{
						outside = true;
						break;
					}
					// index is already in a block with this value.
					if (this.currentBlock.BitVal == value)
						return;
					if (this.currentBlock.Start == this.currentBlock.End)
					{
						if (!SkipValue(value))
						{
							Diff(value);
							NoteValue(this.currentBlock.BitVal);
							this.currentBlock.BitVal = value;
							this.blocks[Map(CurrentBlockIndex)].BitVal = value;
							MergeSame();
							return;
						}
						RemoveCurrent();
						return;
					}
					// index is the first position of a longer block. If the previous block ends at
					// index - 1 with the new value, the boundary just moves by one and the cursor
					// goes to that neighbour; otherwise the block splits into index alone and
					// index + 1 to End.
					if (index == this.currentBlock.Start)
					{
						if (CurrentBlockIndex > 0)
						{
							neighbour = Map(CurrentBlockIndex - 1);
							if (this.blocks[neighbour].End + 1 == index && this.blocks[neighbour].BitVal == value)
							{
								int oldIndex = CurrentBlockIndex;
								CurrentBlockIndex = oldIndex - 1;
								this.blocks[Map(oldIndex)].Start += 1;
								this.blocks[neighbour].End += 1;
								this.currentBlock = this.blocks[neighbour];
								return;
							}
						}
						if (!SkipValue(value))
						{
							// The new slot after the cursor takes the tail with the old value, and
							// the cursor block shrinks to index.
							InsertAfterCurrent(1);
							SetBlock(CurrentBlockIndex + 1, index + 1, this.currentBlock.End, this.currentBlock.BitVal);
							this.currentBlock.End = index;
							Diff(value);
							this.currentBlock.BitVal = value;
							this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
							return;
						}
						this.currentBlock.Start = this.currentBlock.Start + 1;
						this.blocks[Map(CurrentBlockIndex)].Start = this.currentBlock.Start;
					}
					else
					{
						// index is neither the first nor the last position of the block, so the
						// loop leaves for the split below.
						if (index != this.currentBlock.End)
							break;
						// Mirror of the start case: move the boundary into the next block, or
						// split index off as a new block after the cursor.
						if (CurrentBlockIndex + 1 < this.count)
						{
							neighbour = Map(CurrentBlockIndex + 1);
							if (this.blocks[neighbour].Start - 1 == index && this.blocks[neighbour].BitVal == value)
							{
								int oldIndex = CurrentBlockIndex;
								CurrentBlockIndex = oldIndex + 1;
								this.blocks[Map(oldIndex)].End -= 1;
								this.blocks[neighbour].Start -= 1;
								this.currentBlock = this.blocks[neighbour];
								return;
							}
						}
						if (!SkipValue(value))
						{
							InsertAfterCurrent(1);
							this.blocks[Map(CurrentBlockIndex)].End -= 1;
							this.currentBlock.Start = index;
							Diff(value);
							this.currentBlock.BitVal = value;
							CurrentBlockIndex = CurrentBlockIndex + 1;
							this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
							return;
						}
						this.currentBlock.End = this.currentBlock.End - 1;
						this.blocks[Map(CurrentBlockIndex)].End = this.currentBlock.End;
					}
				}

				// index is in no block; the cursor rests on the block InRange stopped at, which
				// lies just before or just after index.
				if (outside)
				{
					if (SkipValue(value))
						return;
					if (this.count > 0)
					{
						// First try to grow the cursor block by one at either end, then let
						// MergeSame join it with the neighbour it may now touch.
						if (index == this.currentBlock.End + 1 && this.currentBlock.BitVal == value)
						{
							this.currentBlock.End = this.currentBlock.End + 1;
							this.blocks[Map(CurrentBlockIndex)].End = this.currentBlock.End;
							if (CurrentBlockIndex + 1 >= this.count)
								return;
							neighbour = Map(CurrentBlockIndex + 1);
							if (this.currentBlock.End + 1 != this.blocks[neighbour].Start || value != this.blocks[neighbour].BitVal)
								return;
							MergeSame();
							return;
						}
						if (index == this.currentBlock.Start - 1 && this.currentBlock.BitVal == value)
						{
							this.currentBlock.Start = this.currentBlock.Start - 1;
							this.blocks[Map(CurrentBlockIndex)].Start = this.currentBlock.Start;
							if (CurrentBlockIndex <= 0)
								return;
							neighbour = Map(CurrentBlockIndex - 1);
							if (this.currentBlock.Start != this.blocks[neighbour].End + 1 || value != this.blocks[neighbour].BitVal)
								return;
							MergeSame();
							return;
						}
						// Otherwise try to grow a neighbour of the cursor block; only the array
						// changes because the cursor is not on that neighbour.
						if (CurrentBlockIndex + 1 < this.count)
						{
							neighbour = Map(CurrentBlockIndex + 1);
							if (index + 1 == this.blocks[neighbour].Start && value == this.blocks[neighbour].BitVal)
							{
								this.blocks[neighbour].Start -= 1;
								return;
							}
						}
						if (CurrentBlockIndex > 0)
						{
							neighbour = Map(CurrentBlockIndex - 1);
							if (index - 1 == this.blocks[neighbour].End && value == this.blocks[neighbour].BitVal)
							{
								this.blocks[neighbour].End += 1;
								return;
							}
						}
					}
					// A new one-position block is needed. The slot opened after the cursor first
					// gets a copy of the cursor block. If index lies after that block, the cursor
					// moves to the new slot and the copy is overwritten, giving block then new; if
					// before, the cursor slot is overwritten and the copy remains, giving new then
					// block. In an empty set the single slot takes the new block.
					InsertAfterCurrent(1);
					if (CurrentBlockIndex + 1 < Count)
					{
						this.blocks[Map(CurrentBlockIndex + 1)] = this.currentBlock;
					}
					if (this.count != 1 && index > this.currentBlock.End)
					{
						CurrentBlockIndex = CurrentBlockIndex + 1;
					}
					this.currentBlock.End = index;
					this.currentBlock.Start = index;
					Diff(value);
					this.currentBlock.BitVal = value;
					this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
					return;
				}

				// The index lies inside the current block, so the block is split.
				if (!SkipValue(value))
				{
					// Two slots open after the cursor: the old block keeps Start to index - 1, the
					// next slot holds index alone and the one after holds index + 1 to the old
					// End, e.g. block 3-9 with index 5 gives 3-4, 5-5 and 6-9. currentBlock still
					// holds the old End when SetBlock reads it.
					InsertAfterCurrent(2);
					this.blocks[Map(CurrentBlockIndex)].End = index - 1;
					CurrentBlockIndex = CurrentBlockIndex + 1;
					SetBlock(CurrentBlockIndex + 1, index + 1, this.currentBlock.End, this.currentBlock.BitVal);
					Diff(this.currentBlock.BitVal);
					OnBlockInserted(CurrentBlockIndex + 1);
					this.currentBlock.End = index;
					this.currentBlock.Start = index;
					Diff(value);
					this.currentBlock.BitVal = value;
					this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
					return;
				}
				InsertAfterCurrent(1);
				this.blocks[Map(CurrentBlockIndex)].End = index - 1;
				CurrentBlockIndex = CurrentBlockIndex + 1;
				this.currentBlock.Start = index + 1;
				this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
				Diff(this.currentBlock.BitVal);
				OnBlockInserted(CurrentBlockIndex);
			}
		}

		internal int Count
		{
			get { return this.count; }
		}

		/// <summary>
		/// Re-encodes the blocks for a new default value.
		/// </summary>
		internal void SetDefaultValue(SheetContext context, int position, bool newDefault)
		{
			// Returns at once when the default is unchanged. Otherwise the set is rewritten so
			// that it stores the runs whose value differs from newDefault: the loop walks every
			// block and every gap between blocks, which held the old default, and AppendRange
			// keeps only the differing runs, joining touching ones.
			if (BitVal == newDefault)
				return;
			int _next = 0;
			int _written = 0;
			StructList<RangeBit> builder = default(StructList<RangeBit>);
			builder.Initialize();
			for (int i = 0; i < this.count; i++)
			{
				RangeBit block = this.blocks[Map(i)];
				if (block.Start > _next)
				{
					// The positions from _next up to this block held the old default.
					AppendRange(context, position, _next, block.Start - 1, BitVal, newDefault, Map(i), ref _written, ref builder);
				}
				AppendRange(context, position, block.Start, block.End, block.BitVal, newDefault, Map(i), ref _written, ref builder);
				NoteValue(block.BitVal);
				_next = block.End + 1;
			}
			// The tail after the last block held the old default too; the last array slot is
			// passed as the read index since nothing is read after it.
			if (_next < MaxIndex)
			{
				AppendRange(context, position, _next, MaxIndex, BitVal, newDefault, this.blocks.Length - 1, ref _written, ref builder);
			}
			if (builder.GetCount() != 0)
			{
				this.blocks = builder.GetItems();
			}
			// The new blocks are packed from slot 0, so the gap is everything after them and the
			// cursor restarts at 0.
			gapStart = this.count = _written;
			gapSize = this.blocks.Length - _written;
			CurrentBlockIndex = 0;
			BitVal = newDefault;
			if (this.count != 0)
			{
				this.currentBlock = this.blocks[0];
			}
		}

		internal void AppendRange(SheetContext context, int position, int start, int end, bool value, bool newDefault, int readIndex, ref int written, ref StructList<RangeBit> builder)
		{
			// Runs equal to the new default are dropped.
			if (value == newDefault)
				return;
			RangeBit[] target = builder.GetCount() != 0 ? builder.GetItems() : this.blocks;
			// Writes go back into blocks in place while written has not passed the slot being
			// read. Once it has, the blocks written so far are copied into builder and all further
			// writes go there, so unread blocks are not overwritten.
			if (written > readIndex && builder.GetCount() == 0)
			{
				// Writing would overtake reading, so continue in a separate array.
				builder.EnsureCapacity(written + 1);
				builder.SetCount(written);
				target = builder.GetItems();
				ArrayUtil.Copy(this.blocks, target, written);
			}
			// A run that starts right after the last written run with the same value extends it
			// instead of adding a block.
			if (written != 0 && target[written - 1].BitVal == value && target[written - 1].End + 1 == start)
			{
				target[written - 1].End = end;
				return;
			}
			Diff(value);
			if (builder.GetCount() != 0)
			{
				builder.Add(new RangeBit(start, end, value));
			}
			else
			{
				target[written].Set(start, end, value);
			}
			written = written + 1;
		}

		internal bool DefaultValue
		{
			get { return BitVal; }
			set
			{
				Merge(value);
				ToggleMerge(DefaultValue);
				BitVal = value;
			}
		}

		/// <summary>
		/// The end of the last block, or -1 when there are no blocks.
		/// </summary>
		internal int LastIndex
		{
			get
			{
				if (this.count != 0)
					return this.blocks[Map(this.count - 1)].End;
				return -1;
			}
		}

		internal int UpperBound
		{
			get { return MaxIndex; }
		}

		internal void Clear()
		{
			this.currentBlock = default(RangeBit);
			CurrentBlockIndex = gapStart = gapSize = 0;
			this.count = 0;
			if (this.blocks != null)
			{
				// The array is kept for reuse and becomes one big gap.
				gapSize = this.blocks.Length;
			}
		}

		/// <summary>
		/// Remove the range from the blocks.
		/// count can change because blocks may be removed or merged.
		/// </summary>
		internal void ClearRange(int start, int end)
		{
			if (Count != 0)
			{
				// If start falls inside the cursor block after its Start, that block keeps Start
				// to start - 1, and when it also runs past end its tail end + 1 to End is first
				// split off into a new block after it. E.g. block 2-9 with range 4-6 becomes 2-3
				// and 7-9, and no block is removed.
				if (InRange(start) && start > this.currentBlock.Start)
				{
					if (this.currentBlock.End > end)//have to split the current block
					{
						InsertAfterCurrent(1);
						Diff(this.currentBlock.BitVal);
						SetBlock(CurrentBlockIndex + 1, end + 1, this.currentBlock.End, this.currentBlock.BitVal);
						OnBlockInserted(CurrentBlockIndex + 1);
					}
					this.currentBlock.End = start - 1;
					this.blocks[Map(CurrentBlockIndex)].End = start - 1;
				}
				// If the cursor block ends before start, the first block that can be affected is
				// the next one; with none, there is nothing to clear.
				if (this.currentBlock.End < start)
				{
					if (CurrentBlockIndex + 1 == Count)
						return;
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				}
				int _index = CurrentBlockIndex;
				int _count = 0;
				// Counts blocks ending at or before end; a block starting after end stops the
				// loop, and one that straddles end keeps end + 1 onward.
				while (true)
				{
					if (end < this.currentBlock.End)
					{
						if (end < this.currentBlock.Start)
							break;
						this.currentBlock.Start = end + 1;
						this.blocks[Map(CurrentBlockIndex)].Start = end + 1;
						break;
					}
					_count++;
					if (CurrentBlockIndex + 1 >= Count)
						break;
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				}
				// RemoveBlocks also merges the blocks that meet across the removed span.
				RemoveBlocks(_index, _count, true);
			}
		}

		internal void MergeSame()
		{
			// Joins the cursor block with touching neighbours of the same value until neither side
			// matches. After RemoveCurrent the cursor index names the following block, or the
			// previous one when the last was removed, and the loop checks again from there.
			while (true)
			{
				int neighbour;
				if (CurrentBlockIndex > 0)
				{
					neighbour = Map(CurrentBlockIndex - 1);
					if (this.blocks[neighbour].End == this.currentBlock.Start - 1 && this.blocks[neighbour].BitVal == this.currentBlock.BitVal)
					{
						this.blocks[neighbour].End = this.currentBlock.End;
						RemoveCurrent();
						continue;
					}
				}
				if (CurrentBlockIndex + 1 >= this.count)
					break;
				neighbour = Map(CurrentBlockIndex + 1);
				if (this.blocks[neighbour].Start != this.currentBlock.End + 1 || this.blocks[neighbour].BitVal != this.currentBlock.BitVal)
					break;
				this.blocks[neighbour].Start = this.currentBlock.Start;
				RemoveCurrent();
			}
		}

		internal RangeBitSet DeepCopy()
		{
			// A new struct has a null array, so DeepCopySelf allocates one.
			RangeBitSet _dest = new RangeBitSet();
			_dest.DeepCopySelf(ref this);
			return _dest;
		}

		internal void DeepCopySelf(ref RangeBitSet iCompareRef)
		{
			this.count = 0;
			CurrentBlockIndex = 0;
			MaxIndex = iCompareRef.MaxIndex;
			// The existing array is reused when big enough; an empty source gets the shared empty
			// array.
			if (this.blocks == null || this.blocks.Length < iCompareRef.count)
				this.blocks = iCompareRef.count != 0 ? new RangeBit[iCompareRef.Count] : EmptyBlocks;
			this.count = this.gapStart = iCompareRef.count;
			this.gapSize = this.blocks.Length - this.count;
			// The copy is packed: blocks before the source gap come first, then those after it, so
			// the gap ends up at the end and gapStart equals count.
			ArrayUtil.Copy(iCompareRef.blocks, this.blocks, iCompareRef.gapStart);
			if (this.count > iCompareRef.gapStart)
				ArrayUtil.Copy(iCompareRef.blocks, iCompareRef.gapStart + iCompareRef.gapSize, this.blocks, iCompareRef.gapStart, this.count - iCompareRef.gapStart);
			if (this.count != 0)
				this.currentBlock = this.blocks[0];
		}

		/// <summary>
		/// Copies the range _intersectionStart - _intersectionEnd of iCompareRef into
		/// _iStart - _iEnd, repeating the source range when the target is longer.
		/// </summary>
		internal void DeepCopySelf(ref RangeBitSet iCompareRef, int _intersectionStart, int _intersectionEnd, int _iStart, int _iEnd)
		{
			// When both ranges cover every position, the default value is taken over too.
			if (_intersectionStart == 0 && _iStart == 0 && _intersectionEnd == MaxIndex && _iEnd == MaxIndex)
				BitVal = iCompareRef.BitVal;

			int _blockEndIndex;

			int _intersectCur = _intersectionStart;
			// Walks the target in runs. For source position _intersectCur it finds the exclusive
			// end of the run holding it, a block or the gap up to the next block, cut at
			// _intersectionEnd + 1 and at the target space left, and writes that run with SetRange
			// or ClearRange. The source position wraps to _intersectionStart after its end, so the
			// source repeats; e.g. source 0-1 with only position 1 in a block, copied into 0-4,
			// sets positions 1 and 3.
			while (_iStart <= _iEnd)
			{
				bool _blockBitVal;
				if (iCompareRef.InRange(_intersectCur))
				{
					_blockEndIndex = Math.Min(_intersectionEnd + 1, iCompareRef.currentBlock.End + 1);
					_blockBitVal = iCompareRef.currentBlock.BitVal;
				}
				else
				{
					_blockEndIndex = _intersectCur;
					if (iCompareRef.MoveToNextInterval(ref _blockEndIndex))
					{
						if (_blockEndIndex > _intersectionEnd)
							_blockEndIndex = _intersectionEnd + 1;
					}
					else
						_blockEndIndex = _intersectionEnd + 1;
					_blockBitVal = iCompareRef.BitVal;
				}

				if (_blockEndIndex - _intersectCur > _iEnd - _iStart + 1)
					_blockEndIndex = _intersectCur + _iEnd - _iStart + 1;

				// Extend the interval or create a new one.

				int _blockBitCount = _blockEndIndex - _intersectCur;
				if (_blockBitVal != this.BitVal)
					SetRange(_iStart, _iStart + _blockBitCount - 1, _blockBitVal);
				else
					ClearRange(_iStart, _iStart + _blockBitCount - 1);

				_iStart += _blockBitCount;
				_intersectCur = _blockEndIndex;
				if (_intersectCur > _intersectionEnd)
					_intersectCur = _intersectionStart;
			}
		}

		/// <summary>
		/// Whether any block of this collection overlaps a block of iCompareRef.
		/// </summary>
		internal bool Intersects(ref RangeBitSet iCompareRef)
		{
			// Sweeps both sets with their cursors. When one side's block ends before the other's
			// starts, that side's cursor moves with InRange toward the other block's Start, and
			// the result is false once that side has no block left to reach it. Blocks overlap
			// when neither ends before the other starts.
			if (!MoveFirst() || !iCompareRef.MoveFirst())
				return false;
			int _bEnd = this.currentBlock.End;
			int _bStart = this.currentBlock.Start;
			int _cEnd = iCompareRef.currentBlock.End;
			int _cStart = iCompareRef.currentBlock.Start;
			while (true)
			{
				if (_cEnd < _bStart)
				{
					if (!iCompareRef.InRange(_bStart) && iCompareRef.CurrentBlockIndex + 1 == iCompareRef.count && iCompareRef.currentBlock.End < _bStart)
						return false;
					_cStart = iCompareRef.currentBlock.Start;
					_cEnd = iCompareRef.currentBlock.End;
				}
				else
				{
					if (_bEnd >= _cStart)
						break;
					if (!InRange(_cStart) && CurrentBlockIndex + 1 == this.count && this.currentBlock.End < _cStart)
						return false;
					_bStart = this.currentBlock.Start;
					_bEnd = this.currentBlock.End;
				}
			}
			return true;
		}

		/// <summary>
		/// Takes over the contents of iCompareRef and leaves it empty.
		/// </summary>
		internal void TakeFrom(ref RangeBitSet iCompareRef)
		{
			// Copying the struct shares iCompareRef's array; Reset then gives the source the empty
			// array so only this set holds the blocks. Reset gets this set's default and maximum,
			// just copied from the source.
			this = iCompareRef;
			iCompareRef.Reset(BitVal, MaxIndex);
		}

		/// <summary>
		/// Deletes amount positions at start, moving the later blocks to the left.
		/// </summary>
		internal void RemoveRange(int start, int amount)
		{
			bool more;
			// A block holding start that begins before it loses up to amount positions from its
			// end, never below start - 1; e.g. block 2-9 with start 5 and amount 3 becomes 2-6.
			// The cursor then moves to the following block, which the loop shifts.
			if (InRange(start))
			{
				if (this.currentBlock.Start < start)
				{
					int newEnd = this.currentBlock.End - amount;
					if (newEnd < start - 1)
						newEnd = start - 1;
					this.currentBlock.End = newEnd;
					this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
					if (CurrentBlockIndex + 1 == Count)
						return;
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				}
			}
			else if (Count != 0)
			{
				// start is in no block; the first block to shift is the one after start.
				if (this.currentBlock.End < start)
				{
					if (CurrentBlockIndex + 1 == Count)
						return;
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				}
			}
			else
			{
				return;
			}
			MoveGap(CurrentBlockIndex, 0);
			do
			{
				// Each later block moves left by amount; a Start pushed below start is clamped to
				// start, so block 6-8 with start 5 and amount 3 keeps only 5-5, and a block left
				// empty is removed. A moved block that now touches the block before it with the
				// same value is joined into it. more is read first because RemoveCurrent changes
				// count and the cursor.
				more = CurrentBlockIndex + 1 < Count;
				int newStart = this.currentBlock.Start - amount;
				int newEnd = this.currentBlock.End - amount;
				if (newStart < start)
					newStart = start;
				if (newStart <= newEnd)
				{
					if (CurrentBlockIndex == 0 ||
						this.blocks[Map(CurrentBlockIndex - 1)].End + 1 < newStart ||
						this.blocks[Map(CurrentBlockIndex - 1)].BitVal != this.currentBlock.BitVal)
					{
						this.currentBlock.Start = newStart;
						this.currentBlock.End = newEnd;
						this.blocks[Map(CurrentBlockIndex)] = this.currentBlock;
						if (more)
						{
							CurrentBlockIndex = CurrentBlockIndex + 1;
							this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
						}
					}
					else
					{
						this.blocks[Map(CurrentBlockIndex - 1)].End = newEnd;
						RemoveCurrent();
					}
				}
				else
				{
					RemoveCurrent();
				}
			} while (more);
			// Puts the cursor back on a valid block, or clears it when nothing remains.
			if (CurrentBlockIndex >= Count)
			{
				if (Count != 0)
				{
					CurrentBlockIndex = Count - 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
					return;
				}
				this.currentBlock = default(RangeBit);
				CurrentBlockIndex = 0;
			}
		}

		internal void MoveTo(int blockIndex)
		{
			if (CurrentBlockIndex != blockIndex)
			{
				CurrentBlockIndex = blockIndex;
				this.currentBlock = this.blocks[Map(blockIndex)];
			}
		}

		internal void SyncCurrent()
		{
			// Reloads the cached copy after changes made only in the array, clamping the cursor to
			// the last block.
			if (Count != 0)
			{
				if (CurrentBlockIndex >= Count)
					CurrentBlockIndex = Count - 1;
				this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				return;
			}
			CurrentBlockIndex = 0;
			this.currentBlock = default(RangeBit);
		}

		/// <summary>
		/// Gets the run, set or unset, that holds index.
		/// </summary>
		internal bool GetInterval(int index, out int start, out int end, out bool value)
		{
			if (InRange(index))
			{
				start = this.currentBlock.Start;
				end = this.currentBlock.End;
				value = this.currentBlock.BitVal;
				return true;
			}
			// index is in no block: the run is the gap around it, bounded by the neighbours of the
			// block InRange left the cursor on. E.g. blocks 2-4 and 8-9 with index 6 give 5-7 and
			// the default value.
			start = 0;
			end = MaxIndex;
			value = DefaultValue;
			if (Count != 0)
			{
				if (index < this.currentBlock.Start)
				{
					end = this.currentBlock.Start - 1;
					if (CurrentBlockIndex != 0)
						start = this.blocks[Map(CurrentBlockIndex - 1)].End + 1;
				}
				else
				{
					start = this.currentBlock.End + 1;
					if (CurrentBlockIndex + 1 < Count)
						end = this.blocks[Map(CurrentBlockIndex + 1)].Start - 1;
				}
			}
			return false;
		}

		internal bool GetInterval(int index, out int start, out int end)
		{
			// Same as the overload above, without the value.
			if (InRange(index))
			{
				start = this.currentBlock.Start;
				end = this.currentBlock.End;
				return true;
			}
			start = 0;
			end = MaxIndex;
			if (Count != 0)
			{
				if (index < this.currentBlock.Start)
				{
					end = this.currentBlock.Start - 1;
					if (CurrentBlockIndex != 0)
						start = this.blocks[Map(CurrentBlockIndex - 1)].End + 1;
				}
				else
				{
					start = this.currentBlock.End + 1;
					if (CurrentBlockIndex + 1 < Count)
						end = this.blocks[Map(CurrentBlockIndex + 1)].Start - 1;
				}
			}
			return false;
		}

		/// <summary>
		/// Like GetInterval, but searches from blockIndex without moving the current block.
		/// </summary>
		internal bool GetBlock(int index, ref int blockIndex, ref RangeBit block)
		{
			// FindFrom leaves blockIndex and block on the block holding index or on a neighbour of
			// it, from which the gap bounds are built as in GetInterval.
			if (FindFrom(index, ref blockIndex, ref block))
				return true;
			if (Count != 0)
			{
				if (index < block.Start)
				{
					block = new RangeBit(blockIndex != 0 ? this.blocks[Map(blockIndex - 1)].End + 1 : 0, block.Start - 1, DefaultValue);
				}
				else
				{
					block = new RangeBit(block.End + 1, blockIndex + 1 < Count ? this.blocks[Map(blockIndex + 1)].Start - 1 : MaxIndex, DefaultValue);
				}
			}
			else
			{
				// With no blocks the whole position range is one default run.
				block = new RangeBit(0, MaxIndex, DefaultValue);
			}
			return false;
		}

		internal int GetCurrentEnd(bool value)
		{
			return this.currentBlock.End;
		}

		/// <summary>
		/// Moves index to the start of the next block after it.
		/// </summary>
		internal bool MoveToNextInterval(ref int index)
		{
			// When index is in a block, the target is the next block's Start; with no next block,
			// index is left as it was and false is returned.
			if (InRange(index))
			{
				if (CurrentBlockIndex + 1 < this.count)
				{
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
					index = this.currentBlock.Start;
					return true;
				}
				return false;
			}
			// Otherwise the next block is the one after the cursor when index lies past the cursor
			// block, or the cursor block itself when index lies before it.
			if (index > this.currentBlock.End && CurrentBlockIndex + 1 < this.count)
			{
				CurrentBlockIndex = CurrentBlockIndex + 1;
				this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
			}
			if (this.currentBlock.Start > index)
			{
				index = this.currentBlock.Start;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The first index after index where the value changes.
		/// </summary>
		internal int GetNextTransition(int index)
		{
			// Inside a block the value changes after its End; in a gap it changes at the next
			// block's Start; past the last block, or with no blocks, MaxIndex + 1 is returned.
			if (InRange(index))
				return this.currentBlock.End + 1;
			if (index > this.currentBlock.End)
			{
				if (CurrentBlockIndex + 1 < this.count)
				{
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
					return this.currentBlock.Start;
				}
			}
			else if (CurrentBlockIndex < this.count)
			{
				return this.currentBlock.Start;
			}
			return MaxIndex + 1;
		}

		internal RangeBit[] Blocks
		{
			// The raw array, gap slots included, so callers must read it through Map and count.
			get { return this.blocks; }
		}

		internal void Reset(bool defaultValue, int maxIndex)
		{
			// Empty sets share the static empty array until the first insert grows it through
			// EnsureCapacity.
			this.blocks = EmptyBlocks;
			this.count = 0;
			this.currentBlock = default(RangeBit);
			DefaultValue = defaultValue;
			MaxIndex = maxIndex;
			CurrentBlockIndex = gapStart = gapSize = 0;
		}

		/// <summary>
		/// Inserts amount positions at start, moving the later blocks to the right.
		/// Blocks moved past the maximum index are cut off.
		/// </summary>
		internal void InsertSpace(int start, int amount)
		{
			RangeBit[] items = this.blocks;
			if (start > MaxIndex)
				return;
			// Finds the first block that ends at or after start; with none there is nothing to
			// move.
			if (!InRange(start))
			{
				if (Count == 0)
					return;
				if (start > this.currentBlock.End)
				{
					if (CurrentBlockIndex + 1 == Count)
						return;
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = items[Map(CurrentBlockIndex)];
				}
			}
			int blockIndex = CurrentBlockIndex;
			int position = Map(blockIndex);
			// A block that begins at or after start moves whole; a block holding start keeps its
			// Start and grows by amount, so the inserted positions take its value.
			if (this.currentBlock.Start >= start)
				this.currentBlock.Start += amount;
			int end = this.currentBlock.End + amount;
			items[position].Start = this.currentBlock.Start;
			items[position].End = end;
			// Steps through array slots directly, jumping over the gap when a slot reaches
			// gapStart, and stops early at the first block whose new End passes MaxIndex.
			while (end <= MaxIndex && ++blockIndex < Count)
			{
				if (++position == gapStart)
					position += gapSize;
				items[position].Start += amount;
				end = items[position].End + amount;
				items[position].End = end;
			}
			// That block is cut to MaxIndex if it still starts within range, and every block after
			// it is removed; e.g. with MaxIndex 99, block 95-98 shifted by 3 becomes 98-99.
			if (end > MaxIndex)
			{
				if (items[position].Start <= MaxIndex)
				{
					items[position].End = MaxIndex;
					blockIndex++;
				}
				if (blockIndex < Count)
					RemoveBlocks(blockIndex, Count - blockIndex, true);
			}
			SyncCurrent();
		}

		/// <summary>
		/// Inserts the current block as a new block at blockIndex.
		/// </summary>
		internal void InsertCurrentAt(int blockIndex)
		{
			// MoveGap leaves gapStart at blockIndex with a free slot there; that slot lies before
			// the new gap, where index and slot match, so no Map is needed.
			MoveGap(blockIndex, 1);
			CurrentBlockIndex = gapStart++;
			this.blocks[CurrentBlockIndex] = this.currentBlock;
			gapSize--;
			this.count++;
		}

		/// <summary>
		/// Inserts positions and gives them the value of the position before them.
		/// </summary>
		internal void InsertRange(int start, int amount)
		{
			// InsertSpace stretches a block holding start and shifts those after it. The new
			// positions then get the value of start - 1: set when start - 1 is in a block, cleared
			// otherwise. At start 0 there is no earlier position and nothing more is done.
			InsertSpace(start, amount);
			if (start > 0)
			{
				if (InRange(start - 1))
				{
					SetRange(start, start + amount - 1, this.currentBlock.BitVal);
					return;
				}
				ClearRange(start, start + amount - 1);
			}
		}

		internal bool IsEmpty()
		{
			return Count == 0;
		}

		/// <summary>
		/// Whether start - end lies within a single run.
		/// </summary>
		internal bool IsUniform(int start, int end)
		{
			int runStart, runEnd;
			// GetInterval gives the run, block or gap, around start; the range is uniform when end
			// does not pass that run's end.
			GetInterval(start, out runStart, out runEnd);
			return runStart <= start && !(runEnd < end);
		}

		/// <summary>
		/// Whether start - end holds a position that is not in a block.
		/// </summary>
		internal bool HasUnset(int start, int end)
		{
			// If start is in no block the answer is true at once. Otherwise the walk follows
			// blocks that begin right after the previous one ends; once a block's end reaches end
			// the range is covered and the answer is false, and any gap before that gives true.
			if (Count != 0 && InRange(start))
			{
				int blockIndex = CurrentBlockIndex;
				int position = Map(blockIndex);
				do
				{
					start = this.blocks[position].End + 1;
					if (start > end)
						return false;
					if (++blockIndex == Count)
						break;
					position = Map(blockIndex);
				} while (start == this.blocks[position].Start);
			}
			return true;
		}

		/// <summary>
		/// The first position from start that is not in a block, or end + 1.
		/// </summary>
		internal int FindUnset(int start, int end)
		{
			if (Count != 0)
			{
				// Jumps from block end to block end while the next position is still in a block;
				// e.g. block 2-4 with start 3 gives 5, or end + 1 when end is below 5.
				while (InRange(start))
				{
					start = this.currentBlock.End + 1;
					if (start > end)
						return end + 1;
				}
			}
			return start;
		}

		/// <summary>
		/// Sets every position in start - end that is not in a block.
		/// </summary>
		internal void FillUnset(int start, int end, bool value)
		{
			do
			{
				// Each pass finds the first position in no block, ends the run just before the
				// next transition or at end, and sets it; e.g. blocks 2-3 and 6-7 over 0-9 set
				// 0-1, 4-5 and 8-9 in three passes.
				int first = FindUnset(start, end);
				if (first > end)
					break;
				int last = Math.Min(GetNextTransition(first) - 1, end);
				SetRange(first, last, value);
				start = last + 1;
			} while (start <= end);
		}

		/// <summary>
		/// Whether no block touches start - end.
		/// </summary>
		internal bool IsRangeClear(int start, int end)
		{
			if (Count != 0)
			{
				// Searches from the cursor with FindFrom, which leaves the cursor alone. When
				// start is in no block, block is a neighbour: if start lies after it, the range is
				// clear when there is no next block or end is before the next block's Start; if
				// before, when end is before its Start.
				int blockIndex = CurrentBlockIndex;
				RangeBit block = default(RangeBit);
				if (FindFrom(start, ref blockIndex, ref block))
					return false;
				if (start > block.End)
					return blockIndex + 1 >= Count || end < this.blocks[Map(blockIndex + 1)].Start;
				return end < block.Start;
			}
			return true;
		}

		internal void SetRange(int start, int end, bool value)
		{
			// Setting the default value is the same as clearing the range.
			if (BitVal == value)
			{
				ClearRange(start, end);
				return;
			}
			if (!SkipValue(value))
			{
				// The indexer puts start in a block, possibly by extending a neighbour, and
				// InRange moves the cursor onto it. That block is stretched to end, blocks wholly
				// covered are counted, and a block straddling end starts at end + 1. E.g. blocks
				// 1-2, 4-5 and 7-9 with range 0-7: 1-2 becomes 0-7, 4-5 is removed, 7-9 becomes
				// 8-9, and the merge in RemoveBlocks leaves 0-9.
				this[start] = value;
				InRange(start);
				if (end <= this.currentBlock.End)
					return;
				this.currentBlock.End = end;
				this.blocks[Map(CurrentBlockIndex)].End = end;
				if (CurrentBlockIndex + 1 == Count)
					return;
				CurrentBlockIndex = CurrentBlockIndex + 1;
				this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				int _index = CurrentBlockIndex;
				int _count = 0;
				bool trim = true;
				while (true)
				{
					if (end < this.currentBlock.End)
						break;
					_count++;
					if (CurrentBlockIndex + 1 >= Count)
					{
						// Every following block lies within the range, so none is left to trim.
						trim = false;
						break;
					}
					CurrentBlockIndex = CurrentBlockIndex + 1;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				}
				if (trim && end >= this.currentBlock.Start)
				{
					this.currentBlock.Start = end + 1;
					this.blocks[Map(CurrentBlockIndex)].Start = end + 1;
				}
				RemoveBlocks(_index, _count, true);
				return;
			}
			ClearRange(start, end);
		}

		/// <summary>
		/// Sets the run from start up to end, limited by the neighbouring runs,
		/// and moves start to the end of what was set.
		/// </summary>
		internal void SetRun(ref int start, int end, bool value)
		{
			if (this.count != 0)
			{
				// end is first limited to the run start lies in: its block, or the gap before the
				// cursor block or before the next block. Then start is set, and when more than one
				// position is asked for, start becomes the last position handled and the block is
				// stretched to end; if that reaches the next block, it is trimmed or removed and
				// equal neighbours are merged.
				if (InRange(start))
					end = Math.Min(end, this.currentBlock.End);
				else if (start < this.currentBlock.Start)
					end = Math.Min(end, this.currentBlock.Start - 1);
				else if (CurrentBlockIndex + 1 < this.count)
					end = Math.Min(end, this.blocks[Map(CurrentBlockIndex + 1)].Start - 1);
			}
			this[start] = value;
			if (start < end)
			{
				start = end;
				if (end > this.currentBlock.End)
				{
					this.currentBlock.End = end;
					this.blocks[Map(CurrentBlockIndex)].End = end;
					if (CurrentBlockIndex + 1 < this.count)
					{
						int nextStart = this.blocks[Map(CurrentBlockIndex + 1)].Start;
						if (end + 1 >= nextStart)
						{
							if (end >= nextStart)
							{
								this.blocks[Map(CurrentBlockIndex + 1)].Start = end + 1;
								if (end >= this.blocks[Map(CurrentBlockIndex + 1)].End)
								{
									CurrentBlockIndex = CurrentBlockIndex + 1;
									this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
									RemoveCurrent();
								}
							}
							MergeSame();
						}
					}
				}
			}
		}

		internal void Set(int index, bool _bitVal)
		{
			// The indexer is called only when _bitVal differs from the default, so passing the
			// default leaves any block holding index as it is.
			if (this.BitVal != _bitVal)
				this[index] = _bitVal;
		}

		[Conditional("DEBUG")]
		private void TestAssert()
		{
			if (blocks != null)
			{
				int length = blocks.Length;
			}
		}

		[Conditional("DEBUG")]
		internal void Validate(int max_block_count = 4)
		{
		}

		internal void Diff(bool _bitVal)
		{
		}

		internal void Merge(bool _bitVal)
		{
		}

		internal void ToggleMerge(bool _bitVal)
		{
		}

		private void EnsureCapacity(int iNewCount, int iNewIndex)
		{
			// Grows only when count plus iNewCount blocks no longer fit. The new size is at least
			// that need and otherwise about one and a half times count, but not above MaxIndex +
			// 1, the most blocks the positions allow.
			if (this.count + iNewCount > this.blocks.Length)
			{
				int _newBlockCount = Math.Max(this.count + iNewCount, Math.Min(
					(int)(this.count * 1.5), MaxIndex + 1));
				// With the gap at the end, or no gap at all, every block sits at its own index, so
				// a plain resize works and the new room becomes a gap at the end.
				if (this.gapStart == this.count || gapSize == 0)
				{
					Array.Resize(ref this.blocks, _newBlockCount);
					this.gapStart = this.count;
					gapSize = this.blocks.Length - this.count;
					return;
				}
				// Otherwise blocks go into a new array with the gap, larger by the added slots,
				// placed at iNewIndex, so the MoveGap that follows has nothing to move. E.g. count
				// 4 in 5 slots, gapStart 1, gapSize 1, adding 2 at index 3 with MaxIndex at least
				// 5: blocks 0-2 go to slots 0-2, slots 3-4 are the gap and block 3 goes to slot 5.
				RangeBit[] _newBlocks = new RangeBit[_newBlockCount];

				int _addedBlockCount = _newBlockCount - this.blocks.Length;

				//new gap size for blocks
				int _newGapSize = gapSize + _addedBlockCount;

				int _blocksToCopyCount = Math.Min(gapStart, iNewIndex);
				if (_blocksToCopyCount != 0)
				{
					ArrayUtil.Copy(this.blocks, _newBlocks, _blocksToCopyCount);
				}

				int _oldArrayIndex = _blocksToCopyCount;
				int _newArrayIndex = _blocksToCopyCount;
				// Old gap before iNewIndex: the blocks between the two gap positions are read from
				// after the old gap, then the new gap is skipped.
				if (gapStart < iNewIndex)//blocks are to the left of the split
				{
					_blocksToCopyCount = Math.Min(iNewIndex - _blocksToCopyCount, this.count - _blocksToCopyCount);
					_oldArrayIndex += gapSize;
					if (_blocksToCopyCount > 0)
					{
						ArrayUtil.Copy(this.blocks, _oldArrayIndex, _newBlocks, _newArrayIndex, _blocksToCopyCount);
					}
					_oldArrayIndex += _blocksToCopyCount;
					_newArrayIndex += _blocksToCopyCount + _newGapSize;
				}
				else
				{
					// Old gap at or after iNewIndex: the new gap comes first and the blocks up to
					// the old gap follow it.
					_blocksToCopyCount = Math.Min(gapStart - _blocksToCopyCount, this.count - _blocksToCopyCount);
					_newArrayIndex += _newGapSize;
					if (_blocksToCopyCount > 0)
					{
						ArrayUtil.Copy(this.blocks, _oldArrayIndex, _newBlocks, _newArrayIndex, _blocksToCopyCount);
					}
					_newArrayIndex += _blocksToCopyCount;
					_oldArrayIndex += _blocksToCopyCount + gapSize;
				}
				// The blocks left after both gaps are copied in one piece.
				if (this.count > _oldArrayIndex - gapSize)
				{
					ArrayUtil.Copy(this.blocks, _oldArrayIndex, _newBlocks, _newArrayIndex, this.count - (_oldArrayIndex - gapSize));
				}
				this.blocks = _newBlocks;
				gapStart = iNewIndex;
				gapSize += _addedBlockCount;
			}
		}

		private void OnBlockInserted(int blockIndex)
		{
		}

		/// <summary>
		/// Maps a block index to its position in the array, skipping the gap.
		/// </summary>
		internal int Map(int blockIndex)
		{
			// E.g. gapStart 2 and gapSize 3: blocks 0 and 1 sit in slots 0 and 1, block 2 in slot
			// 5.
			if (blockIndex >= gapStart)
				return blockIndex + gapSize;
			return blockIndex;
		}

		internal bool MoveFirst()
		{
			// Returns false for an empty set and leaves the cursor alone.
			if (Count != 0)
			{
				if (CurrentBlockIndex != 0)
				{
					CurrentBlockIndex = 0;
					this.currentBlock = this.blocks[Map(0)];
				}
				return true;
			}
			return false;
		}

		internal bool MoveNext()
		{
			if (CurrentBlockIndex + 1 < this.count)
			{
				CurrentBlockIndex = CurrentBlockIndex + 1;
				this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches for the block holding index, starting from the current block,
		/// and leaves the current block at or near it.
		/// </summary>
		internal bool InRange(int index)
		{
			// Searches from the cursor: it first tries the block next to it in the direction of
			// index, so in-order and nearby lookups take one step, and only then bisects the
			// remaining indexes. It returns whether index is in a block; when it is not, the
			// cursor rests on a block bordering where index falls, which the indexer, GetInterval
			// and others use to find the gap around index. With no blocks it returns false without
			// moving.
			int high = this.count - 1;
			if (high >= 0)
			{
				int low = 0;
				while (true)
				{
					if (index > this.currentBlock.End)
					{
						if (CurrentBlockIndex + 1 < this.count)
						{
							CurrentBlockIndex = CurrentBlockIndex + 1;
							this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
							if (index <= this.currentBlock.End)
								return index >= this.currentBlock.Start;
						}
						low = CurrentBlockIndex + 1;
					}
					else if (index < this.currentBlock.Start)
					{
						if (CurrentBlockIndex > 0)
						{
							CurrentBlockIndex = CurrentBlockIndex - 1;
							this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
							if (index >= this.currentBlock.Start)
								return index <= this.currentBlock.End;
						}
						high = CurrentBlockIndex - 1;
					}
					else
					{
						return true;
					}
					if (low > high)
						return false;
					CurrentBlockIndex = (low + high) / 2;
					this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				}
			}
			return false;
		}

		private bool FindFrom(int index, ref int blockIndex, ref RangeBit block)
		{
			// Same search as InRange, on the caller's blockIndex and block instead of the cursor;
			// blockIndex must be a valid index when there are blocks, as its block is read first.
			int high = this.count - 1;
			if (high >= 0)
			{
				int low = 0;
				block = this.blocks[Map(blockIndex)];
				while (true)
				{
					if (index > block.End)
					{
						if (blockIndex + 1 < this.count)
						{
							blockIndex = blockIndex + 1;
							block = this.blocks[Map(blockIndex)];
							if (index <= block.End)
								return index >= block.Start;
						}
						low = blockIndex + 1;
					}
					else if (index < block.Start)
					{
						if (blockIndex > 0)
						{
							blockIndex = blockIndex - 1;
							block = this.blocks[Map(blockIndex)];
							if (index >= block.Start)
								return index <= block.End;
						}
						high = blockIndex - 1;
					}
					else
					{
						return true;
					}
					if (low > high)
						return false;
					blockIndex = (low + high) / 2;
					block = this.blocks[Map(blockIndex)];
				}
			}
			return false;
		}

		private void SetBlock(int blockIndex, int iNewStart, int iNewEnd, bool _bitVal)
		{
			this.blocks[Map(blockIndex)] = new RangeBit(iNewStart, iNewEnd, _bitVal);
		}

		/// <summary>
		/// Makes room for new blocks right after the current block.
		/// </summary>
		private void InsertAfterCurrent(int amount)
		{
			// Opens amount slots right after the cursor and counts them as blocks at once; their
			// contents are stale until the caller writes them. When the cursor index equals Count,
			// as in an empty set, only capacity is ensured.
			if (CurrentBlockIndex == Count)
			{
				EnsureCapacity(amount, amount);
			}
			else
			{
				MoveGap(CurrentBlockIndex + 1, amount);
			}
			this.count += amount;
			gapStart += amount;
			gapSize -= amount;
		}

		private void MoveGap(int blockIndex, int amount)
		{
			// Makes room for amount blocks, then slides blocks so the gap begins at blockIndex.
			// Moving left, blocks from blockIndex up to the old gap shift right by gapSize; moving
			// right, blocks after the old gap shift left into it. E.g. a gap at 4 of size 2 moved
			// to 2 sends blocks 2-3 from slots 2-3 to slots 4-5.
			EnsureCapacity(amount, blockIndex);
			if (gapStart != blockIndex)
			{
				if (gapSize != 0)
				{
					if (blockIndex < gapStart)
					{
						ArrayUtil.Copy(this.blocks, blockIndex, this.blocks, blockIndex + gapSize, gapStart - blockIndex);
					}
					else
					{
						ArrayUtil.Copy(this.blocks, gapStart + gapSize, this.blocks, gapStart, blockIndex - gapStart);
					}
				}
				gapStart = blockIndex;
			}
		}

		private bool SkipValue(bool _bitVal)
		{
			return false;
		}

		internal void CheckBlock(ref RangeBit block)
		{
		}

		internal void NoteValue(bool _bitVal)
		{
		}

		private void RemoveCurrent()
		{
			// Removes the cursor block by bringing the gap next to it and widening the gap by one
			// over its slot. For a block that is not last, the cursor index stays and now names
			// the following block; for the last block the cursor steps back one unless it is 0.
			// The cached copy is then reloaded, or cleared when no blocks remain.
			if (CurrentBlockIndex + 1 < this.count)
			{
				if (CurrentBlockIndex < gapStart - 1)
				{
					MoveGap(CurrentBlockIndex + 1, 0);
				}
				else if (CurrentBlockIndex > gapStart)
				{
					MoveGap(CurrentBlockIndex, 0);
				}
				gapStart = CurrentBlockIndex;
			}
			else
			{
				MoveGap(CurrentBlockIndex + 1, 0);
				gapStart--;
				if (CurrentBlockIndex != 0)
				{
					CurrentBlockIndex = CurrentBlockIndex - 1;
				}
			}
			this.count--;
			gapSize++;
			if (this.count != 0)
			{
				this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				return;
			}
			this.currentBlock = default(RangeBit);
			CurrentBlockIndex = 0;
		}

		internal void RemoveBlocks(int blockIndex, int amount, bool merge = true)
		{
			// Like RemoveCurrent for a span: the gap is moved to touch the span and widened over
			// its amount slots. With merge set, the cursor goes to the block that followed the
			// span, or to the last block, and MergeSame joins blocks that meet across it.
			if (blockIndex < gapStart)
			{
				MoveGap(blockIndex + amount, 0);
			}
			else if (blockIndex > gapStart)
			{
				MoveGap(blockIndex, 0);
			}
			gapStart = blockIndex;
			this.count -= amount;
			gapSize += amount;
			if (merge)
			{
				if (Count == 0)
				{
					this.currentBlock = default(RangeBit);
					CurrentBlockIndex = 0;
					return;
				}
				CurrentBlockIndex = blockIndex;
				if (CurrentBlockIndex == Count)
				{
					CurrentBlockIndex = Count - 1;
				}
				this.currentBlock = this.blocks[Map(CurrentBlockIndex)];
				MergeSame();
			}
		}

		private int CurrentBlockIndex
		{
			get { return this.currentIndex; }
			set { this.currentIndex = value; }
		}

		private int MaxIndex
		{
			get { return this.maxIndex; }
			set { this.maxIndex = value; }
		}

		private bool BitVal
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Shared zero-length array for empty sets; EnsureCapacity replaces it before any block is
		/// written.
		/// </summary>
		private static RangeBit[] EmptyBlocks = new RangeBit[0];

		/// <summary>
		/// One run of positions from Start to End, both inclusive, as the End + 1 adjacency checks
		/// throughout assume.
		/// </summary>
		internal struct RangeBit
		{
			private int start;
			private int end;

			internal RangeBit(int start, int end, bool bitVal)
			{
				this.start = start;
				this.end = end;
			}

			internal void Set(int start, int end, bool bitVal)
			{
				Start = start;
				End = end;
				BitVal = bitVal;
			}

			internal bool Compare(RangeBit other)
			{
				return Start == other.Start && End == other.End && BitVal == other.BitVal;
			}

			internal bool SameRange(ref RangeBit other)
			{
				return Start == other.Start && End == other.End;
			}

			internal void Touch()
			{
			}

			internal bool SameValue(ref RangeBit other)
			{
				return BitVal == other.BitVal;
			}

			internal int Start
			{
				get { return this.start; }
				set { this.start = value; }
			}

			internal int End
			{
				get { return this.end; }
				set { this.end = value; }
			}

			internal bool BitVal
			{
				get { return true; }
				set { }
			}

			internal void Offset(int amount)
			{
				this.start += amount;
				this.end += amount;
			}
		}
	}
