/*
 * Stores a run-length encoded sequence of WorkbookValue over indices 0 to LastIndex, where every
 * index not covered by a run reads as the default value. Runs are kept sorted and non-overlapping
 * in a gap buffer: _values holds _beforeGap runs, then _gapSize free slots, then the rest, and
 * GetIndex maps a run's logical position to its slot. Most operations first place a cursor
 * (_cachedEntry and CachedEntryIndex) with IsIndexInEntry, edit the runs next to it, and then call
 * MergeWithNeighbors or RemoveEntries to join touching runs with equal values. Inserting moves the
 * gap to the edit point with MoveGapTo or InsertEntries, and deleting widens the gap. Because
 * _cachedEntry is a copy of a stored struct, each edit writes both the copy and the slot.
 */
using System;
using System.Diagnostics;

namespace SpreadsheetGear
{
	/// <summary>
	/// Copying this struct copies the reference to _values, so two copies share and can corrupt the
	/// same run storage; TakeFrom reinitializes its source for this reason.
	/// </summary>
	internal struct RLEArray
	{
		/// <summary>
		/// Logical position of the cursor run, from 0 to EntryCount-1 whenever runs exist.
		/// </summary>
		private int       _cachedEntryIndex;
		/// <summary>
		/// Highest valid index; the default value covers everything from the last run's end up to
		/// here.
		/// </summary>
		private int       _lastIndex;
		/// <summary>
		/// Number of runs stored before the gap, which is also the slot where the gap begins.
		/// </summary>
		private int       _beforeGap;
		/// <summary>
		/// Free slots between the two halves; runs at logical position _beforeGap or later live
		/// gapSize slots further on.
		/// </summary>
		private int       _gapSize;
		private int       _entryCount;
		/// <summary>
		/// A by-value copy of the run at CachedEntryIndex; after changing it, the same change must
		/// be written to its slot, and after slot edits it must be reloaded.
		/// </summary>
		internal Entry    _cachedEntry;
		private Entry[]   _values;
		/// <summary>
		/// Value seen at any index that no run covers.
		/// </summary>
		private WorkbookValue _defaultValue;

		internal const bool ValidationEnabled = false;

		/// <summary>
		/// Shared zero-length array for empty instances; EnsureCapacity replaces it with a new
		/// array before the first write.
		/// </summary>
		private static Entry[] s_emptyEntries = new Entry[0];

		/// <summary>
		/// One run: the inclusive index span Index..Last, all holding Value.
		/// </summary>
		internal struct Entry
		{
			private int _index;
			private int _last;
			internal WorkbookValue Value;

			internal Entry(int index, int last, WorkbookValue value)
			{
				_index = index;
				_last = last;
				Value = value;
			}

			internal void Reset(int index, int last, WorkbookValue value)
			{
				Index = index;
				Last = last;
				Value = value;
			}

			internal bool Equals(Entry entry)
			{
				return Index == entry.Index && Last == entry.Last && WorkbookValue.Equals(Value, entry.Value);
			}

			internal bool Equals(ref Entry entry)
			{
				return Index == entry.Index && Last == entry.Last && Value.Equals(ref entry.Value);
			}

			internal void Free()
			{
				Value.Free();
			}

			/// <summary>
			/// Compares only the values and ignores where the two runs lie.
			/// </summary>
			internal bool EqualsCellValue(ref Entry entry)
			{
				return Value.Equals(ref entry.Value);
			}

			internal int Index
			{
				get { return _index; }
				set { _index = value; }
			}

			internal int Last
			{
				get { return _last; }
				set { _last = value; }
			}

			/// <summary>
			/// Moves both bounds by delta and separately shifts references held inside the value by
			/// valueDelta.
			/// </summary>
			internal void Offset(int delta, int valueDelta)
			{
				_index += delta;
				_last += delta;
				Value.ShiftReferences(valueDelta);
			}

			internal void CopyFrom(ref Entry entry)
			{
				_index = entry._index;
				_last = entry._last;
				Value.CopyFrom(ref entry.Value);
			}
		}

		/// <summary>
		/// Joins touching runs with equal values among positions first-1 through first+count. For
		/// example, with [0-2 A][3-5 A][6 B], MergeEntries(1, 0) starts at 0, merges into [0-5 A][6
		/// B], then stops because A differs from B.
		/// </summary>
		internal void MergeEntries(int first, int count)
		{
			// The last pair that can be compared is entryCount-2 and entryCount-1, so lookup never
			// lets first+1 run past the final run.
			int lookup = Math.Min(first + count, _entryCount - 2);
			// Starting one run earlier catches a merge across the left edge of the touched range.
			if (first > 0)
				first--;
			int i = GetIndex(first);
			while (first <= lookup)
			{
				int j = GetIndex(first + 1);
				if (_values[i].Last + 1 == _values[j].Index && _values[i].Value.Equals(ref _values[j].Value))
				{
					_values[i].Last = _values[j].Last;
					// DeleteCachedEntry moves the gap, so the slot of run first must be looked up
					// again afterwards.
					MoveToEntry(first + 1);
					DeleteCachedEntry();
					lookup--;
					i = GetIndex(first);
				}
				else
				{
					first++;
					i = j;
				}
			}
		}

		/// <summary>
		/// Compares runs pairwise in logical order; the defaults and LastIndex of the two arrays
		/// are not compared.
		/// </summary>
		internal bool Equals(ref RLEArray array)
		{
			if (EntryCount != array.EntryCount)
				return false;

			for (int i = 0; i < EntryCount; i++)
				if (!_values[GetIndex(i)].Equals(ref array._values[array.GetIndex(i)]))
					return false;

			return true;
		}

		internal void OffsetEntries(int delta, int valueDelta)
		{
			if (_entryCount != 0)
			{
				for (int i = 0; i < _entryCount; i++)
					_values[GetIndex(i)].Offset(delta, valueDelta);

				// The loop edited only the stored slots, so the cursor copy is reloaded to match
				// them.
				_cachedEntry = _values[GetIndex(CachedEntryIndex)];
			}
		}

		/// <summary>
		/// Binary search that, unlike IsIndexInEntry, leaves the cursor untouched. For runs
		/// [2-4][8-9], index 6 ends between them and the default is returned.
		/// </summary>
		internal WorkbookValue FindValue(int index)
		{
			int high = _entryCount - 1;
			if (high >= 0)
			{
				int low = 0;
				while (true)
				{
					int mid = (low + high) >> 1;
					int arrayIndex = GetIndex(mid);
					if (index > _values[arrayIndex].Last)
					{
						if (mid >= high)
							break;
						low = mid + 1;
					}
					else
					{
						if (index >= _values[arrayIndex].Index)
							return _values[arrayIndex].Value;
						if (mid <= low)
							break;
						high = mid - 1;
					}
				}
			}
			return _defaultValue;
		}

		internal WorkbookValue this[int index]
		{
			get
			{
				// Even a read moves the cursor, because IsIndexInEntry repositions it.
				if (!IsIndexInEntry(index))
					return _defaultValue;
				return _cachedEntry.Value;
			}
			// Writes one index, keeping runs minimal: it extends a touching equal run, shifts a
			// boundary between two runs, or splits a run into two or three pieces, so that no two
			// adjacent runs hold equal values.
			set
			{
				int neighbor;
				int bound;
				bool inEntry;
				while (true)
				{
					// Fast path for writing past the final run, which handles filling a row or
					// column in order.
					if (CachedEntryIndex == _entryCount - 1 && index > _cachedEntry.Last)
					{
						if (index == _cachedEntry.Last + 1 && WorkbookValue.Equals(value, _cachedEntry.Value))
						{
							bound = _cachedEntry.Last + 1;
							_cachedEntry.Last = bound;
							_values[GetIndex(CachedEntryIndex)].Last = bound;
							return;
						}
						if (IsClearingValue(value))
							return;
						// Puts the gap at the end with room for one, so the new run's slot comes
						// just before the gap and needs no GetIndex mapping.
						MoveGapTo(_entryCount, 1);
						_entryCount++;
						_beforeGap++;
						_gapSize--;
						_cachedEntry.Last = index;
						_cachedEntry.Index = index;
						_cachedEntry.Value = value;
						AddRef(value);
						CachedEntryIndex = CachedEntryIndex + 1;
						_values[CachedEntryIndex] = _cachedEntry;
						return;
					}

					// When index lies in no run, the cursor is left on a run beside it, and the
					// code after the loop handles the insert.
					inEntry = IsIndexInEntry(index);
					if (!inEntry)
						break;

					if (WorkbookValue.Equals(_cachedEntry.Value, value))
						return;

					// A single-cell run is simply given the new value, then merged with any equal
					// neighbour it now touches.
					if (_cachedEntry.Index == _cachedEntry.Last)
					{
						if (!IsClearingValue(value))
						{
							AddRef(value);
							ReleaseValue(_cachedEntry.Value);
							_values[GetIndex(CachedEntryIndex)].Value = _cachedEntry.Value = value;
							MergeWithNeighbors();
							return;
						}
						DeleteCachedEntry();
						return;
					}

					// Index is the first cell of a longer run: either the previous run takes the
					// cell over, or a new run is inserted for the rest of this one.
					if (index == _cachedEntry.Index)
					{
						if (CachedEntryIndex > 0)
						{
							neighbor = GetIndex(CachedEntryIndex - 1);
							// For example, with [0-2 B][3-6 A], setting 3 to B gives [0-3 B][4-6
							// A], and the cursor moves to the previous run.
							if (_values[neighbor].Last + 1 == index && WorkbookValue.Equals(_values[neighbor].Value, value))
							{
								int current = CachedEntryIndex;
								CachedEntryIndex = current - 1;
								_values[GetIndex(current)].Index++;
								_values[neighbor].Last++;
								_cachedEntry = _values[neighbor];
								return;
							}
						}
						if (!IsClearingValue(value))
						{
							// The slot opened after the cursor receives the tail index+1..Last
							// with the old value, and the cursor run shrinks to the single cell
							// index.
							InsertEntries(1);
							SetEntry(CachedEntryIndex + 1, index + 1, _cachedEntry.Last, _cachedEntry.Value);
							_cachedEntry.Last = index;
							AddRef(value);
							_cachedEntry.Value = value;
							_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
							return;
						}
						bound = _cachedEntry.Index + 1;
						_cachedEntry.Index = bound;
						_values[GetIndex(CachedEntryIndex)].Index = bound;
					}
					else
					{
						// An index strictly inside a run leaves the loop and is handled by the
						// three-way split below.
						if (index != _cachedEntry.Last)
							break;
						if (CachedEntryIndex + 1 < _entryCount)
						{
							neighbor = GetIndex(CachedEntryIndex + 1);
							// Mirror of the start case: the following run grows down by one cell,
							// and this run loses its last cell.
							if (_values[neighbor].Index - 1 == index && WorkbookValue.Equals(_values[neighbor].Value, value))
							{
								int current = CachedEntryIndex;
								CachedEntryIndex = current + 1;
								_values[GetIndex(current)].Last--;
								_values[neighbor].Index--;
								_cachedEntry = _values[neighbor];
								return;
							}
						}
						if (!IsClearingValue(value))
						{
							InsertEntries(1);
							_values[GetIndex(CachedEntryIndex)].Last--;
							_cachedEntry.Index = index;
							AddRef(value);
							_cachedEntry.Value = value;
							CachedEntryIndex = CachedEntryIndex + 1;
							_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
							return;
						}
						bound = _cachedEntry.Last - 1;
						_cachedEntry.Last = bound;
						_values[GetIndex(CachedEntryIndex)].Last = bound;
					}
				}

				if (inEntry)
				{
					// Split the cached entry around the index.
					if (!IsClearingValue(value))
					{
						// Splits a run, for example [0-9 A] set 4 to B, into [0-3 A][4 B][5-9 A];
						// the two new slots follow the cursor.
						InsertEntries(2);
						_values[GetIndex(CachedEntryIndex)].Last = index - 1;
						CachedEntryIndex = CachedEntryIndex + 1;
						SetEntry(CachedEntryIndex + 1, index + 1, _cachedEntry.Last, _cachedEntry.Value);
						AddRef(_cachedEntry.Value);
						// The right piece receives its own clone so that it does not share its
						// value object with the left piece.
						CloneValueAt(CachedEntryIndex + 1);
						_cachedEntry.Last = index;
						_cachedEntry.Index = index;
						AddRef(value);
						_cachedEntry.Value = value;
						_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
						return;
					}
					InsertEntries(1);
					_values[GetIndex(CachedEntryIndex)].Last = index - 1;
					CachedEntryIndex = CachedEntryIndex + 1;
					_cachedEntry.Index = index + 1;
					_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
					AddRef(_cachedEntry.Value);
					CloneValueAt(CachedEntryIndex);
					return;
				}

				if (IsClearingValue(value))
					return;

				// Here index lies in a gap, and the cursor run sits on one side of it, so four
				// adjoining cases are checked before a new run is inserted.
				if (_entryCount > 0)
				{
					// Growing the cursor run by one may close the gap to the next run, in which
					// case the two are merged.
					if (index == _cachedEntry.Last + 1 && WorkbookValue.Equals(_cachedEntry.Value, value))
					{
						bound = _cachedEntry.Last + 1;
						_cachedEntry.Last = bound;
						_values[GetIndex(CachedEntryIndex)].Last = bound;
						if (CachedEntryIndex + 1 >= _entryCount)
							return;
						neighbor = GetIndex(CachedEntryIndex + 1);
						if (_cachedEntry.Last + 1 != _values[neighbor].Index || !WorkbookValue.Equals(value, _values[neighbor].Value))
							return;
						MergeWithNeighbors();
						return;
					}
					if (index == _cachedEntry.Index - 1 && WorkbookValue.Equals(_cachedEntry.Value, value))
					{
						bound = _cachedEntry.Index - 1;
						_cachedEntry.Index = bound;
						_values[GetIndex(CachedEntryIndex)].Index = bound;
						if (CachedEntryIndex <= 0)
							return;
						neighbor = GetIndex(CachedEntryIndex - 1);
						if (_cachedEntry.Index != _values[neighbor].Last + 1 || !WorkbookValue.Equals(value, _values[neighbor].Value))
							return;
						MergeWithNeighbors();
						return;
					}
					// The cursor may be on the run before the gap, so the next run can also be
					// extended down to index.
					if (CachedEntryIndex + 1 < _entryCount)
					{
						neighbor = GetIndex(CachedEntryIndex + 1);
						if (index + 1 == _values[neighbor].Index && WorkbookValue.Equals(value, _values[neighbor].Value))
						{
							_values[neighbor].Index--;
							return;
						}
					}
					if (CachedEntryIndex > 0)
					{
						neighbor = GetIndex(CachedEntryIndex - 1);
						if (index - 1 == _values[neighbor].Last && WorkbookValue.Equals(value, _values[neighbor].Value))
						{
							_values[neighbor].Last++;
							return;
						}
					}
				}

				// The slot after the cursor first receives a copy of the cursor run; if index lies
				// after that run the cursor steps into the new slot, otherwise the original slot
				// is overwritten, so the new run lands on the correct side.
				InsertEntries(1);
				if (CachedEntryIndex + 1 < EntryCount)
					_values[GetIndex(CachedEntryIndex + 1)] = _cachedEntry;
				// With a single run the cursor copy is a blank Entry, so its Last says nothing
				// about position, and the cursor must stay at 0.
				if (_entryCount != 1 && index > _cachedEntry.Last)
					CachedEntryIndex = CachedEntryIndex + 1;
				_cachedEntry.Last = index;
				_cachedEntry.Index = index;
				AddRef(value);
				_cachedEntry.Value = value;
				_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
			}
		}

		internal int EntryCount
		{
			get { return _entryCount; }
		}

		/// <summary>
		/// Rebuilds the runs so that every index keeps its visible value under a new default. Gaps
		/// that showed the old default become explicit runs, and runs equal to the new default are
		/// dropped. For example, with LastIndex 9, default X and [3-5 A], a new default A gives
		/// [0-2 X][6-9 X].
		/// </summary>
		internal void ReplaceDefaultValue(WorksheetData sheet, int sheetIndex, WorkbookValue newDefault)
		{
			if (WorkbookValue.Equals(_defaultValue, newDefault))
				return;

			int next = 0;
			int count = 0;
			StructList<Entry> list = default(StructList<Entry>);
			list.Initialize();
			for (int i = 0; i < _entryCount; i++)
			{
				Entry entry = _values[GetIndex(i)];
				// The gap before this run showed the old default, so it now needs an explicit run.
				if (entry.Index > next)
					AddRebuiltEntry(sheet, sheetIndex, next, entry.Index - 1, _defaultValue, newDefault, GetIndex(i), ref count, ref list);
				AddRebuiltEntry(sheet, sheetIndex, entry.Index, entry.Last, entry.Value, newDefault, GetIndex(i), ref count, ref list);
				ReleaseValue(entry.Value);
				next = entry.Last + 1;
			}
			// The trailing gap up to LastIndex; the final slot is passed as the read position
			// because no stored run remains to be read.
			if (next <= LastIndex)
				AddRebuiltEntry(sheet, sheetIndex, next, LastIndex, _defaultValue, newDefault, _values.Length - 1, ref count, ref list);

			if (list.Count != 0)
				_values = list.Items;
			// The rebuilt runs are contiguous from slot 0, so the gap is everything after them.
			_beforeGap = _entryCount = count;
			_gapSize = _values.Length - count;
			CachedEntryIndex = 0;
			_defaultValue = newDefault;
			if (_entryCount != 0)
				_cachedEntry = _values[0];
		}

		/// <summary>
		/// Appends one rebuilt run, writing into _values in place until the write position would
		/// overtake the slot still being read; from then on it writes into list instead.
		/// </summary>
		internal void AddRebuiltEntry(WorksheetData sheet, int sheetIndex, int first, int last, WorkbookValue value, WorkbookValue newDefault, int sourceIndex, ref int count, ref StructList<Entry> list)
		{
			if (WorkbookValue.Equals(value, newDefault))
				return;

			Entry[] target = list.Count != 0 ? list.Items : _values;
			// Switches to list once count passes sourceIndex, copying the runs already written
			// there so that unread runs are not overwritten.
			if (count > sourceIndex && list.Count == 0)
			{
				list.EnsureCapacity(count + 1);
				list.SetCount(count);
				target = list.Items;
				ArrayUtils.Copy(_values, target, count);
			}
			// A touching previous output with an equal value is extended rather than adding
			// another run.
			if (count != 0 && WorkbookValue.Equals(target[count - 1].Value, value) && target[count - 1].Last + 1 == first)
			{
				target[count - 1].Last = last;
				return;
			}
			AddRef(value);
			if (list.Count != 0)
				list.Add(new Entry(first, last, value));
			else
				target[count].Reset(first, last, value);
			count = count + 1;
		}

		internal WorkbookValue DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// The old default is freed before being replaced, so callers hand ownership of the
				// new value to the array.
				ValidateType(value);
				Free(DefaultValue);
				_defaultValue = value;
			}
		}

		/// <summary>
		/// Returns -1 when there are no runs.
		/// </summary>
		internal int LastUsedIndex
		{
			get
			{
				if (_entryCount != 0)
					return _values[GetIndex(_entryCount - 1)].Last;
				return -1;
			}
		}

		internal int MaxIndex
		{
			get { return LastIndex; }
		}

		/// <summary>
		/// Drops all runs but keeps the array as one large gap; the default and LastIndex stay as
		/// they were.
		/// </summary>
		internal void Clear()
		{
			_cachedEntry = new Entry();
			CachedEntryIndex = _beforeGap = _gapSize = 0;
			_entryCount = 0;
			if (_values != null)
				_gapSize = _values.Length;
		}

		/// <summary>
		/// Resets first..last to the default. A run starting before first is cut at first-1, and if
		/// it extends past last its tail is split off first. Whole runs inside the range are
		/// removed, and a run overlapping last is trimmed to start at last+1. For example, [0-9 A]
		/// with ClearValues(3, 5) gives [0-2 A][6-9 A].
		/// </summary>
		internal void ClearValues(int first, int last)
		{
			if (EntryCount != 0)
			{
				if (IsIndexInEntry(first) && first > _cachedEntry.Index)
				{
					if (_cachedEntry.Last > last)
					{
						// The tail last+1..Last becomes its own run with a cloned value, so it
						// does not share the value of the shortened head.
						InsertEntries(1);
						AddRef(_cachedEntry.Value);
						SetEntry(CachedEntryIndex + 1, last + 1, _cachedEntry.Last, _cachedEntry.Value);
						CloneValueAt(CachedEntryIndex + 1);
					}
					_cachedEntry.Last = first - 1;
					_values[GetIndex(CachedEntryIndex)].Last = first - 1;
				}

				// The cursor may sit on a run entirely before first; the walk must start at the
				// following run.
				if (_cachedEntry.Last < first)
				{
					if (CachedEntryIndex + 1 == EntryCount)
						return;
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				}

				int startEntry = CachedEntryIndex;
				int removeCount = 0;
				// Counts runs that end at or before last; the first run reaching past last only
				// has its start moved.
				while (true)
				{
					if (last < _cachedEntry.Last)
					{
						if (last < _cachedEntry.Index)
							break;
						_cachedEntry.Index = last + 1;
						_values[GetIndex(CachedEntryIndex)].Index = last + 1;
						break;
					}
					removeCount++;
					if (CachedEntryIndex + 1 >= EntryCount)
						break;
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				}
				// Removal also merges around the removed block.
				RemoveEntries(startEntry, removeCount, true);
			}
		}

		internal void RemoveCachedEntry()
		{
			RemoveEntries(CachedEntryIndex, 1, true);
		}

		internal void AddToLasts(int amount)
		{
			// The cursor copy is updated by hand because the loop only changes the stored slots.
			_cachedEntry.Last = _cachedEntry.Last + amount;
			for (int i = 0; i < _entryCount; i++)
				_values[GetIndex(i)].Last = _values[GetIndex(i)].Last + amount;
		}

		internal void OffsetValues(int amount)
		{
			// The cursor copy's data offset is adjusted directly, while the stored values go
			// through OffsetData.
			_cachedEntry.Value.Data.Offset = _cachedEntry.Value.Data.Offset + amount;
			for (int i = 0; i < _entryCount; i++)
				_values[GetIndex(i)].Value.OffsetData(amount);
		}

		/// <summary>
		/// Overlays the runs of array onto this one. Indices covered only by array get a copy of
		/// its value, and indices covered by both keep this array's run, split at array's run
		/// boundaries, with array's value combined in through MergeFill. Indices covered only by
		/// this array are left alone.
		/// </summary>
		internal void MergeFrom(ref RLEArray array)
		{
			// With nothing to merge into, the result is simply a copy.
			if (EntryCount == 0)
			{
				CopyFrom(ref array);
				return;
			}

			int entryCount = array.EntryCount;
			int entry = 0;
			// start and end hold the bounds of this array's current run; both become int.MaxValue
			// when there is no run at or after zfirst.
			int start = -1, end = -1;
			for (int i = 0; i < entryCount; i++)
			{
				Entry zentry = array.Entries[array.GetIndex(i)];

				int zfirst = zentry.Index;
				int zlast = zentry.Last;
				zentry.Value.EnsureOwned();

				while (zfirst <= zlast)
				{
					// zfirst has moved past the tracked run, so the cursor is placed on the run
					// containing zfirst or on the next run.
					if (zfirst > end)
					{
						IsIndexInEntry(zfirst);
						entry = CachedEntryIndex;
						start = _cachedEntry.Index;
						end = _cachedEntry.Last;
						if (zfirst > end)
						{
							if (NextEntry())
							{
								entry = CachedEntryIndex;
								start = _cachedEntry.Index;
								end = _cachedEntry.Last;
							}
							else
							{
								entry = _entryCount;
								start = end = int.MaxValue;
							}
						}
					}
					else if (zlast < start && CachedEntryIndex > 0 && zfirst <= _values[GetIndex(CachedEntryIndex - 1)].Last)
					{
						// The incoming piece ends before the tracked run but reaches into the
						// previous one, so tracking moves back a run.
						MoveToEntry(CachedEntryIndex - 1);
						entry = CachedEntryIndex;
						start = _cachedEntry.Index;
						end = _cachedEntry.Last;
					}
					int current = entry;

					// The part before the tracked run is uncovered here and is inserted as a new
					// run carrying array's value.
					if (zfirst < start)
					{
						int actualLast = Math.Min(start - 1, zlast);
						InsertEntry(entry++, ref zentry.Value, zfirst, actualLast);
						zfirst = actualLast + 1;
						if (zfirst > zlast)
						{
							MergeWithNeighbors();
							if (start != int.MaxValue)
							{
								entry = CachedEntryIndex;
								start = _cachedEntry.Index;
								end = _cachedEntry.Last;
								break;
							}
							entry = _entryCount;
							break;
						}
						MoveToEntry(entry);
					}

					// The overlap is isolated first: the parts of this run before zfirst and after
					// zlast are inserted as separate runs holding copies of the run's value.
					if (zfirst <= end && zlast >= start)
					{
						int updateEntry = entry++;
						WorkbookValue clonedValue;
						if (start != zfirst || end != zlast)
						{
							// InsertEntry builds each new run inside _cachedEntry, so the run's
							// own value is saved here and restored after the splits.
							clonedValue = _cachedEntry.Value;
							if (start < zfirst)
							{
								InsertEntry(updateEntry, ref clonedValue, start, zfirst - 1);
								updateEntry = entry++;
								start = zfirst;
							}

							if (end > zlast)
							{
								InsertEntry(entry++, ref clonedValue, zlast + 1, end);
								end = zlast;
							}

							_cachedEntry.Value = clonedValue;
						}
						_cachedEntry.Index = start;
						_cachedEntry.Last = end;
						// The overlapping run now covers exactly start..end, and only then is
						// array's value combined into it.
						_cachedEntry.Value.MergeFill(ref zentry.Value);
						CachedEntryIndex = updateEntry;
						_values[GetIndex(updateEntry)] = _cachedEntry;
						zfirst = end + 1;
					}
					// Splitting and inserting can leave touching equal runs, which are joined
					// here.
					MergeEntries(current, entry - current);
				}
			}
		}

		/// <summary>
		/// Builds the new run in _cachedEntry, resetting its value to the default's kind before
		/// copying, and inserts it at entryIndex; the cursor then points to it.
		/// </summary>
		private void InsertEntry(int entryIndex, ref WorkbookValue value, int first, int last)
		{
			_cachedEntry.Value.Reset(false, _defaultValue.GetKind());
			_cachedEntry.Value.CopyFrom(ref value);
			_cachedEntry.Index = first;
			_cachedEntry.Last = last;
			InsertEntryAt(entryIndex);
		}

		/// <summary>
		/// Repeats until the cursor run touches no equal neighbour. After DeleteCachedEntry the
		/// cursor sits on the run that followed, or on the new last run, so the loop keeps checking
		/// from the merged position.
		/// </summary>
		internal void MergeWithNeighbors()
		{
			while (true)
			{
				int num;
				if (CachedEntryIndex > 0)
				{
					num = GetIndex(CachedEntryIndex - 1);
					if (_values[num].Last == _cachedEntry.Index - 1 && WorkbookValue.Equals(_values[num].Value, _cachedEntry.Value))
					{
						_values[num].Last = _cachedEntry.Last;
						DeleteCachedEntry();
						continue;
					}
				}
				if (CachedEntryIndex + 1 >= _entryCount)
					break;
				num = GetIndex(CachedEntryIndex + 1);
				if (_values[num].Index != _cachedEntry.Last + 1 || !WorkbookValue.Equals(_values[num].Value, _cachedEntry.Value))
					break;
				_values[num].Index = _cachedEntry.Index;
				DeleteCachedEntry();
			}
		}

		internal RLEArray Clone()
		{
			RLEArray result = default(RLEArray);
			// CopyFrom does not copy the default, so it is set here first.
			result._defaultValue = _defaultValue;
			result.CopyFrom(ref this);
			return result;
		}

		/// <summary>
		/// Copies LastIndex and the runs in logical order into slots 0..n-1, putting the gap at the
		/// end; the existing array is reused if it is large enough. The default is not copied.
		/// </summary>
		internal void CopyFrom(ref RLEArray array)
		{
			_entryCount = 0;
			CachedEntryIndex = 0;
			LastIndex = array.LastIndex;
			if (_values == null || _values.Length < array._entryCount)
				_values = array._entryCount != 0 ? new Entry[array.EntryCount] : s_emptyEntries;
			_entryCount = _beforeGap = array._entryCount;
			_gapSize = _values.Length - _entryCount;
			for (int i = 0; i < _entryCount; i++)
				_values[i].CopyFrom(ref array._values[array.GetIndex(i)]);
			if (_entryCount != 0)
				_cachedEntry = _values[0];
		}

		/// <summary>
		/// Copies source indices iFirst..iLast into iStart..iEnd, one uniform span at a time,
		/// repeating the source pattern when the target is longer. For example, a source of 0-1
		/// copied into 0-5 writes the two-cell pattern three times.
		/// </summary>
		internal void CopyRange(ref RLEArray array, int iFirst, int iLast, int iStart, int iEnd)
		{
			// A full-range copy also takes on the source's default.
			if (iFirst == 0 && iStart == 0 && iLast == LastIndex && iEnd == LastIndex)
				_defaultValue = array._defaultValue;
			int i = iFirst;
			while (iStart <= iEnd)
			{
				WorkbookValue value;
				int num;
				if (array.IsIndexInEntry(i))
				{
					num = Math.Min(iLast + 1, array._cachedEntry.Last + 1);
					value = array._cachedEntry.Value;
				}
				else
				{
					num = i;
					if (array.FindNextEntryStart(ref num))
					{
						if (num > iLast)
							num = iLast + 1;
					}
					else
						num = iLast + 1;
					value = array._defaultValue;
				}
				// Clips the span so that it does not run past the end of the target range.
				if (num - i > iEnd - iStart + 1)
					num = i + iEnd - iStart + 1;
				int num2 = num - i;
				if (WorkbookValue.NotEquals(value, _defaultValue))
					SetValues(iStart, iStart + num2 - 1, value);
				else
					ClearValues(iStart, iStart + num2 - 1);
				iStart += num2;
				i = num;
				// Wraps to the start of the source range, which produces the repeating pattern.
				if (i > iLast)
					i = iFirst;
			}
		}

		/// <summary>
		/// Walks both arrays' runs side by side and returns true at the first overlapping span
		/// whose two values Intersects. Both cursors are moved.
		/// </summary>
		internal bool Intersects(ref RLEArray array)
		{
			if (!MoveToFirstEntry() || !array.MoveToFirstEntry())
				return false;

			int end = _cachedEntry.Last, start = _cachedEntry.Index;
			int aEnd = array._cachedEntry.Last, aStart = array._cachedEntry.Index;

			while (true)
			{
				if (aEnd < start)
				{
					// Moves the other array's cursor to the run at or after start; if that array
					// has no run left, nothing more can overlap.
					if (!array.IsIndexInEntry(start) && array._cachedEntry.Last < start && array.CachedEntryIndex + 1 == array._entryCount)
						return false;
					aStart = array._cachedEntry.Index;
					aEnd = array._cachedEntry.Last;
				}
				else if (end < aStart)
				{
					if (!IsIndexInEntry(aStart) && _cachedEntry.Last < aStart && CachedEntryIndex + 1 == _entryCount)
						return false;
					start = _cachedEntry.Index;
					end = _cachedEntry.Last;
				}
				else
				{
					if (_cachedEntry.Value.Intersects(ref array._cachedEntry.Value))
						break;
					// Values don't intersect here, so whichever run ends first is skipped past by
					// moving the other side's start beyond it.
					if (aEnd < end)
						start = aEnd + 1;
					else if (end < aEnd)
						aStart = end + 1;
					else
						start = aStart = end + 1;
				}
			}
			return true;
		}

		internal void TakeFrom(ref RLEArray array)
		{
			// After the struct copy both instances share _values, so the source is reset to an
			// empty array with the same default and LastIndex.
			this = array;
			array.Initialize(_defaultValue, LastIndex);
		}

		/// <summary>
		/// Deletes index positions first..first+count-1 and moves later runs down by count. Runs
		/// inside the deleted block disappear, partly covered runs are clipped, and runs that meet
		/// with equal values are merged. For example, [0-9 A][12-15 B] with RemoveIndices(5, 4)
		/// gives [0-5 A][8-11 B].
		/// </summary>
		internal void RemoveIndices(int first, int count)
		{
			bool hasMore;
			if (IsIndexInEntry(first))
			{
				if (_cachedEntry.Index < first)
				{
					// A run straddling first loses up to count cells, but never ends before
					// first-1.
					int last = _cachedEntry.Last - count;
					if (last < first - 1)
						last = first - 1;
					_cachedEntry.Last = last;
					_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
					if (CachedEntryIndex + 1 == EntryCount)
						return;
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				}
			}
			else if (EntryCount != 0)
			{
				if (_cachedEntry.Last < first)
				{
					if (CachedEntryIndex + 1 == EntryCount)
						return;
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				}
			}
			else
				return;

			// Puts the gap at the cursor, next to the runs the loop below shifts and deletes.
			MoveGapTo(CachedEntryIndex, 0);
			do
			{
				hasMore = CachedEntryIndex + 1 < EntryCount;
				int actualFirst = _cachedEntry.Index - count;
				int actualLast = _cachedEntry.Last - count;
				// A run starting inside the deleted block is clipped to begin at first.
				if (actualFirst < first)
					actualFirst = first;
				if (actualFirst <= actualLast)
				{
					// The shifted run is kept unless it now touches an equal previous run, in
					// which case the previous run absorbs it.
					if (CachedEntryIndex == 0 || _values[GetIndex(CachedEntryIndex - 1)].Last + 1 < actualFirst || WorkbookValue.NotEquals(_values[GetIndex(CachedEntryIndex - 1)].Value, _cachedEntry.Value))
					{
						_cachedEntry.Index = actualFirst;
						_cachedEntry.Last = actualLast;
						_values[GetIndex(CachedEntryIndex)] = _cachedEntry;
						if (hasMore)
							_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
					}
					else
					{
						_values[GetIndex(CachedEntryIndex - 1)].Last = actualLast;
						DeleteCachedEntry();
					}
				}
				else
					DeleteCachedEntry();
			}
			while (hasMore);

			// Deleting the final run can leave the cursor past the end, so it is clamped or reset.
			if (CachedEntryIndex >= EntryCount)
			{
				if (EntryCount != 0)
				{
					_cachedEntry = _values[GetIndex(CachedEntryIndex = EntryCount - 1)];
					return;
				}
				_cachedEntry = new Entry();
				CachedEntryIndex = 0;
			}
		}

		internal void MoveToEntry(int i)
		{
			// The cursor is only reloaded when it actually moves.
			if (CachedEntryIndex != i)
				_cachedEntry = _values[GetIndex(CachedEntryIndex = i)];
		}

		/// <summary>
		/// Call this after editing _values slots directly, so the cursor copy matches its slot
		/// again.
		/// </summary>
		internal void RefreshCachedEntry()
		{
			if (EntryCount != 0)
			{
				if (CachedEntryIndex >= EntryCount)
					CachedEntryIndex = EntryCount - 1;
				_cachedEntry = _values[GetIndex(CachedEntryIndex)];
				return;
			}
			CachedEntryIndex = 0;
			_cachedEntry = new Entry();
		}

		/// <summary>
		/// Returns the run containing index, or reports the default gap around it, whose bounds
		/// come from the runs on either side of wherever IsIndexInEntry left the cursor.
		/// </summary>
		internal bool GetEntryForIndex(int index, out int first, out int last, out WorkbookValue value)
		{
			if (IsIndexInEntry(index))
			{
				first = _cachedEntry.Index;
				last = _cachedEntry.Last;
				value = _cachedEntry.Value;
				return true;
			}
			first = 0;
			last = LastIndex;
			value = DefaultValue;
			if (EntryCount != 0)
			{
				// The cursor run lies after index, so the gap ends just before it and starts after
				// the previous run.
				if (index < _cachedEntry.Index)
				{
					last = _cachedEntry.Index - 1;
					if (CachedEntryIndex != 0)
						first = _values[GetIndex(CachedEntryIndex - 1)].Last + 1;
				}
				else
				{
					first = _cachedEntry.Last + 1;
					if (CachedEntryIndex + 1 < EntryCount)
						last = _values[GetIndex(CachedEntryIndex + 1)].Index - 1;
				}
			}
			return false;
		}

		internal bool GetEntryForIndex(int index, out int first, out int last)
		{
			if (IsIndexInEntry(index))
			{
				first = _cachedEntry.Index;
				last = _cachedEntry.Last;
				return true;
			}
			first = 0;
			last = LastIndex;
			if (EntryCount != 0)
			{
				if (index < _cachedEntry.Index)
				{
					last = _cachedEntry.Index - 1;
					if (CachedEntryIndex != 0)
						first = _values[GetIndex(CachedEntryIndex - 1)].Last + 1;
				}
				else
				{
					first = _cachedEntry.Last + 1;
					if (CachedEntryIndex + 1 < EntryCount)
						last = _values[GetIndex(CachedEntryIndex + 1)].Index - 1;
				}
			}
			return false;
		}

		/// <summary>
		/// Same as GetEntryForIndex, but uses entryIndex as the starting point for the search
		/// instead of the cursor, leaves the cursor alone, and returns the gap as a synthetic
		/// default Entry.
		/// </summary>
		internal bool GetEntryAt(int index, ref int entryIndex, ref Entry entry)
		{
			if (FindEntry(index, ref entryIndex, ref entry))
				return true;
			if (EntryCount != 0)
			{
				if (index < entry.Index)
					entry = new Entry(entryIndex != 0 ? _values[GetIndex(entryIndex - 1)].Last + 1 : 0, entry.Index - 1, DefaultValue);
				else
					entry = new Entry(entry.Last + 1, entryIndex + 1 < EntryCount ? _values[GetIndex(entryIndex + 1)].Index - 1 : LastIndex, DefaultValue);
			}
			else
				entry = new Entry(0, LastIndex, DefaultValue);
			return false;
		}

		internal int GetCachedLast(WorkbookValue value)
		{
			return _cachedEntry.Last;
		}

		/// <summary>
		/// Moves first to the start of the next run after it; returns false if no run begins later.
		/// </summary>
		internal bool FindNextEntryStart(ref int first)
		{
			if (IsIndexInEntry(first))
			{
				if (CachedEntryIndex + 1 < _entryCount)
				{
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
					first = _cachedEntry.Index;
					return true;
				}
				return false;
			}
			if (first > _cachedEntry.Last && CachedEntryIndex + 1 < _entryCount)
				_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
			if (_cachedEntry.Index > first)
			{
				first = _cachedEntry.Index;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the exclusive end of the uniform span containing first: the run end plus one,
		/// the start of the next run for a gap, or LastIndex+1.
		/// </summary>
		internal int GetEndIndex(int first)
		{
			if (IsIndexInEntry(first))
				return _cachedEntry.Last + 1;
			if (first > _cachedEntry.Last)
			{
				if (CachedEntryIndex + 1 < _entryCount)
				{
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
					return _cachedEntry.Index;
				}
			}
			else if (CachedEntryIndex < _entryCount)
				return _cachedEntry.Index;
			return LastIndex + 1;
		}

		/// <summary>
		/// The raw slot array, including gap slots; callers must map positions through GetIndex.
		/// </summary>
		internal Entry[] Entries
		{
			get { return _values; }
		}

		internal void Initialize(WorkbookValue defaultValue, int lastIndex)
		{
			_values = s_emptyEntries;
			_entryCount = 0;
			_cachedEntry = new Entry();
			// Set through the property, so the value is validated and the previous default is
			// freed.
			DefaultValue = defaultValue;
			LastIndex = lastIndex;
			CachedEntryIndex = _beforeGap = _gapSize = 0;
		}

		/// <summary>
		/// Moves runs at or after first up by count; a run straddling first keeps its start and
		/// grows. Runs pushed past LastIndex are truncated or removed. For example, with LastIndex
		/// 9, [3-5 A][8-9 B] and ShiftIndices(4, 2), the result is [3-7 A].
		/// </summary>
		internal void ShiftIndices(int first, int count)
		{
			Entry[] entries = _values;
			if (first > LastIndex)
				return;
			if (!IsIndexInEntry(first))
			{
				if (EntryCount != 0)
				{
					if (first > _cachedEntry.Last)
					{
						if (CachedEntryIndex + 1 == EntryCount)
							return;
						_cachedEntry = entries[GetIndex(++CachedEntryIndex)];
					}
				}
				else
					return;
			}
			int entryIndex = CachedEntryIndex;
			int arrayIndex = GetIndex(entryIndex);
			if (_cachedEntry.Index >= first)
				_cachedEntry.Index = _cachedEntry.Index + count;
			int end = _cachedEntry.Last + count;
			entries[arrayIndex].Index = _cachedEntry.Index;
			entries[arrayIndex].Last = end;
			// Steps through slots directly, jumping over the gap when the slot reaches _beforeGap,
			// and stops once a run passes LastIndex.
			while (end <= LastIndex && ++entryIndex < EntryCount)
			{
				if (++arrayIndex == _beforeGap)
					arrayIndex += _gapSize;
				entries[arrayIndex].Index = entries[arrayIndex].Index + count;
				end = entries[arrayIndex].Last = entries[arrayIndex].Last + count;
			}
			if (end > LastIndex)
			{
				// A run that only partly overflows is clipped at LastIndex; every run after it is
				// dropped.
				if (entries[arrayIndex].Index <= LastIndex)
				{
					entries[arrayIndex].Last = LastIndex;
					entryIndex++;
				}
				if (entryIndex < EntryCount)
					RemoveEntries(entryIndex, EntryCount - entryIndex, true);
			}
			RefreshCachedEntry();
		}

		/// <summary>
		/// Opens a slot at entryIndex, stores _cachedEntry in it, and makes it the cursor run.
		/// </summary>
		internal void InsertEntryAt(int entryIndex)
		{
			MoveGapTo(entryIndex, 1);
			int arrayIndex = _beforeGap++;
			CachedEntryIndex = arrayIndex;
			_values[arrayIndex] = _cachedEntry;
			_gapSize--;
			_entryCount++;
		}

		/// <summary>
		/// New cells take the value of the cell just before them when it lies in a run; cells
		/// inserted at 0 read as the default.
		/// </summary>
		internal void InsertIndices(int first, int count)
		{
			ShiftIndices(first, count);
			if (first > 0)
			{
				if (IsIndexInEntry(first - 1))
				{
					SetValues(first, first + count - 1, _cachedEntry.Value);
					return;
				}
				ClearValues(first, first + count - 1);
			}
		}

		internal bool IsEmpty()
		{
			return EntryCount == 0;
		}

		/// <summary>
		/// True when first..last falls inside one run or one default gap.
		/// </summary>
		internal bool HasSameValue(int first, int last)
		{
			int rangeFirst, rangeLast;
			GetEntryForIndex(first, out rangeFirst, out rangeLast);
			return rangeFirst <= first && rangeLast >= last;
		}

		/// <summary>
		/// True if any index in first..last reads as the default. Starting from the run holding
		/// first, it follows touching runs. For example, [0-2][3-5] with range 1..5 returns false,
		/// while [0-2][4-5] returns true at 3.
		/// </summary>
		internal bool HasDefaultInRange(int first, int last)
		{
			if (EntryCount != 0 && IsIndexInEntry(first))
			{
				int j = CachedEntryIndex;
				int i = GetIndex(j);
				do
				{
					first = _values[i].Last + 1;
					if (first > last)
						return false;
					if (++j == EntryCount)
						break;
					i = GetIndex(j);
				}
				while (first == _values[i].Index);
			}
			return true;
		}

		/// <summary>
		/// Skips over consecutive runs from first; returns last+1 if the whole range is covered.
		/// </summary>
		internal int FindFirstDefaultIndex(int first, int last)
		{
			if (EntryCount != 0)
			{
				while (IsIndexInEntry(first))
				{
					first = _cachedEntry.Last + 1;
					if (first > last)
						return last + 1;
				}
			}
			return first;
		}

		/// <summary>
		/// Writes value only into default cells of first..last, one gap at a time, and leaves
		/// existing runs as they are.
		/// </summary>
		internal void FillDefaultValues(int first, int last, WorkbookValue value)
		{
			do
			{
				int num = FindFirstDefaultIndex(first, last);
				if (num > last)
					break;
				int last2 = Math.Min(GetEndIndex(num) - 1, last);
				SetValues(num, last2, value);
				first = last2 + 1;
			} while (first <= last);
		}

		/// <summary>
		/// Uses FindEntry so that the cursor is not moved.
		/// </summary>
		internal bool IsRangeDefault(int first, int last)
		{
			if (EntryCount != 0)
			{
				int index = CachedEntryIndex;
				Entry entry = default(Entry);
				if (FindEntry(first, ref index, ref entry))
					return false;

				if (first > entry.Last)
					return index + 1 >= EntryCount || last < _values[GetIndex(index + 1)].Index;
				return last < entry.Index;
			}
			return true;
		}

		/// <summary>
		/// Writes first through the indexer, then extends that run to last and absorbs later runs.
		/// For example, [0-2 A][4-6 B][8-9 C] with SetValues(1, 7, D) gives [0 A][1-7 D][8-9 C].
		/// </summary>
		internal void SetValues(int first, int last, WorkbookValue value)
		{
			if (!IsClearingValue(value))
			{
				this[first] = value;
				// The indexer may leave the cursor on a neighbouring run, so the run holding first
				// is found again.
				IsIndexInEntry(first);
				if (last <= _cachedEntry.Last)
					return;
				_cachedEntry.Last = last;
				_values[GetIndex(CachedEntryIndex)].Last = last;
				if (CachedEntryIndex + 1 == EntryCount)
					return;
				_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				int index = CachedEntryIndex;
				int entries = 0;
				bool reachedEnd = false;
				// Runs ending at or before last are removed entirely; the run that reaches past
				// last only has its start moved.
				while (last >= _cachedEntry.Last)
				{
					entries++;
					if (CachedEntryIndex + 1 >= EntryCount)
					{
						reachedEnd = true;
						break;
					}
					_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				}
				if (!reachedEnd && last >= _cachedEntry.Index)
				{
					_cachedEntry.Index = last + 1;
					_values[GetIndex(CachedEntryIndex)].Index = last + 1;
				}
				RemoveEntries(index, entries, true);
				return;
			}
			ClearValues(first, last);
		}

		/// <summary>
		/// Replaces the value of the whole run holding first, not only first..last, then merges
		/// with equal neighbours.
		/// </summary>
		internal void ReplaceValue(int first, int last, WorkbookValue value)
		{
			if (first != _cachedEntry.Index)
				IsIndexInEntry(first);
			_values[GetIndex(CachedEntryIndex)].Value = value;
			_cachedEntry.Value = value;
			MergeWithNeighbors();
		}

		/// <summary>
		/// For callers that edited _cachedEntry.Value in place; the value is written back to its
		/// slot and merged.
		/// </summary>
		internal void StoreCachedValue()
		{
			_values[GetIndex(CachedEntryIndex)].Value = _cachedEntry.Value;
			MergeWithNeighbors();
		}

		/// <summary>
		/// Sets value from first to last, but only within the single uniform span that holds first.
		/// On return, first holds the last index written, so the caller can continue from the next
		/// index.
		/// </summary>
		internal void SetValueRun(ref int first, int last, WorkbookValue value)
		{
			if (_entryCount != 0)
			{
				if (IsIndexInEntry(first))
					last = Math.Min(last, _cachedEntry.Last);
				else if (first < _cachedEntry.Index)
					last = Math.Min(last, _cachedEntry.Index - 1);
				else if (CachedEntryIndex + 1 < _entryCount)
					last = Math.Min(last, _values[GetIndex(CachedEntryIndex + 1)].Index - 1);
			}
			this[first] = value;
			if (first < last)
			{
				first = last;
				if (last > _cachedEntry.Last)
				{
					_cachedEntry.Last = last;
					_values[GetIndex(CachedEntryIndex)].Last = last;
					if (CachedEntryIndex + 1 < _entryCount)
					{
						int nextIndex = _values[GetIndex(CachedEntryIndex + 1)].Index;
						// If the extended run reaches the next run, that run is trimmed, and
						// deleted if fully covered, before merging.
						if (last + 1 >= nextIndex)
						{
							if (last >= nextIndex)
							{
								_values[GetIndex(CachedEntryIndex + 1)].Index = last + 1;
								if (last >= _values[GetIndex(CachedEntryIndex + 1)].Last)
								{
									_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
									DeleteCachedEntry();
								}
							}
							MergeWithNeighbors();
						}
					}
				}
			}
		}

		internal void SetValue(int index, WorkbookValue value)
		{
			// A value equal to the default is never stored, so writing the default over an
			// existing run leaves that run unchanged.
			if (WorkbookValue.NotEquals(value, _defaultValue))
				this[index] = value;
		}

		[Conditional("DEBUG")]
		private void ValidateGapEntries()
		{
			if (_values != null)
				_ = _values.Length;
		}

		[Conditional("DEBUG")]
		internal void Validate(int recurseDepth = 4)
		{
		}

		// Called after inserting a value into our storage.
		internal void AddRef(WorkbookValue value)
		{
		}

		// Validate any value being inserted into our type.
		internal void ValidateType(WorkbookValue value)
		{
		}

		// Called before removing a value from our storage.
		internal void Free(WorkbookValue value)
		{
		}

		/// <summary>
		/// Grows storage for count more runs, to at least 1.5 times the run count but no more than
		/// LastIndex+1 slots, unless more are needed. For example, 10 runs, 1 needed and LastIndex
		/// 1000 give max(11, min(15, 1001)) = 15. When copying is needed, the gap is placed at
		/// gapPosition during the copy.
		/// </summary>
		private void EnsureCapacity(int count, int gapPosition)
		{
			if (_entryCount + count > _values.Length)
			{
				int capacity = Math.Max(_entryCount + count, Math.Min((int)(_entryCount * 1.5), LastIndex + 1));
				// If the gap is already at the end, or empty, a plain resize keeps the order, and
				// the gap becomes the new tail.
				if (_beforeGap == _entryCount || _gapSize == 0)
				{
					Array.Resize<Entry>(ref _values, capacity);
					_beforeGap = _entryCount;
					_gapSize = _values.Length - _entryCount;
					return;
				}
				Entry[] array = new Entry[capacity];
				int addToGapSize = capacity - _values.Length;
				int newGapSize = _gapSize + addToGapSize;
				int num2 = Math.Min(_beforeGap, gapPosition);
				if (num2 != 0)
					ArrayUtils.Copy(_values, array, num2);
				// The copy has three stages: runs before both gap positions, runs between the old
				// and new gap positions, and the remaining runs after the new, larger gap.
				int num3 = num2;
				int num4 = num2;
				if (_beforeGap < gapPosition)
				{
					num2 = Math.Min(gapPosition - num2, _entryCount - num2);
					num3 += _gapSize;
					if (num2 > 0)
						ArrayUtils.Copy(_values, num3, array, num4, num2);
					num3 += num2;
					num4 += num2 + newGapSize;
				}
				else
				{
					num2 = Math.Min(_beforeGap - num2, _entryCount - num2);
					num4 += newGapSize;
					if (num2 > 0)
						ArrayUtils.Copy(_values, num3, array, num4, num2);
					num4 += num2;
					num3 += num2 + _gapSize;
				}
				if (_entryCount > num3 - _gapSize)
					ArrayUtils.Copy(_values, num3, array, num4, _entryCount - (num3 - _gapSize));
				_values = array;
				_beforeGap = gapPosition;
				_gapSize += addToGapSize;
			}
		}

		/// <summary>
		/// Gives the run its own clone of its value, and refreshes the cursor copy when the run is
		/// the cursor run.
		/// </summary>
		private void CloneValueAt(int entryIndex)
		{
			WorkbookValue workbookValue = _values[GetIndex(entryIndex)].Value.Clone();
			_values[GetIndex(entryIndex)].Value = workbookValue;
			if (entryIndex == CachedEntryIndex)
				_cachedEntry.Value = _values[GetIndex(entryIndex)].Value;
		}

		/// <summary>
		/// Maps a logical run position to its slot. For example, with _beforeGap 3 and _gapSize 2,
		/// run 3 is in slot 5.
		/// </summary>
		internal int GetIndex(int i)
		{
			if (i >= _beforeGap)
				return i + _gapSize;
			return i;
		}

		internal bool MoveToFirstEntry()
		{
			if (EntryCount != 0)
			{
				if (CachedEntryIndex != 0)
					_cachedEntry = _values[GetIndex(CachedEntryIndex = 0)];
				return true;
			}
			return false;
		}

		internal bool NextEntry()
		{
			if (CachedEntryIndex + 1 < _entryCount)
			{
				_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds whether index lies in a run, moving the cursor as it searches. It tries the cursor
		/// run and its immediate neighbour first, which makes sequential access cheap, then
		/// bisects. When it returns false, the cursor rests on a run beside the gap holding index.
		/// </summary>
		internal bool IsIndexInEntry(int index)
		{
			int high = _entryCount - 1;
			if (high >= 0)
			{
				int low = 0;
				while (true)
				{
					// low and high shrink to exclude every run already ruled out, so the loop ends
					// once they cross.
					if (index > _cachedEntry.Last)
					{
						if (CachedEntryIndex + 1 < _entryCount)
						{
							_cachedEntry = _values[GetIndex(++CachedEntryIndex)];
							if (index <= _cachedEntry.Last)
								return index >= _cachedEntry.Index;
						}
						low = CachedEntryIndex + 1;
					}
					else if (index < _cachedEntry.Index)
					{
						if (CachedEntryIndex > 0)
						{
							_cachedEntry = _values[GetIndex(--CachedEntryIndex)];
							if (index >= _cachedEntry.Index)
								return index <= _cachedEntry.Last;
						}
						high = CachedEntryIndex - 1;
					}
					else
						return true;
					if (low > high)
						return false;
					CachedEntryIndex = (low + high) / 2;
					_cachedEntry = _values[GetIndex(CachedEntryIndex)];
				}
			}
			return false;
		}

		/// <summary>
		/// The same search as IsIndexInEntry, but on a caller-owned position and entry copy, so the
		/// cursor is not affected.
		/// </summary>
		private bool FindEntry(int index, ref int entryIndex, ref Entry entry)
		{
			int high = _entryCount - 1;
			if (high >= 0)
			{
				int low = 0;
				entry = _values[GetIndex(entryIndex)];
				while (true)
				{
					if (index > entry.Last)
					{
						if (entryIndex + 1 < _entryCount)
						{
							entry = _values[GetIndex(++entryIndex)];
							if (index <= entry.Last)
								return index >= entry.Index;
						}
						low = entryIndex + 1;
					}
					else if (index < entry.Index)
					{
						if (entryIndex > 0)
						{
							entry = _values[GetIndex(--entryIndex)];
							if (index >= entry.Index)
								return index <= entry.Last;
						}
						high = entryIndex - 1;
					}
					else
						return true;
					if (low > high)
						return false;
					entryIndex = (low + high) / 2;
					entry = _values[GetIndex(entryIndex)];
				}
			}
			return false;
		}

		private void SetEntry(int entryIndex, int first, int last, WorkbookValue value)
		{
			_values[GetIndex(entryIndex)] = new Entry(first, last, value);
		}

		/// <summary>
		/// Opens count slots right after the cursor by moving the gap there and taking slots from
		/// its front. When the cursor equals EntryCount, as for an empty array, only capacity is
		/// ensured.
		/// </summary>
		private void InsertEntries(int count)
		{
			if (CachedEntryIndex == EntryCount)
				EnsureCapacity(count, count);
			else
				MoveGapTo(CachedEntryIndex + 1, count);
			_entryCount += count;
			_beforeGap += count;
			_gapSize -= count;
		}

		/// <summary>
		/// Makes room for count more runs, then moves runs across the gap until it begins at
		/// logical position index; each vacated slot is freed after its run is copied.
		/// </summary>
		private void MoveGapTo(int index, int count)
		{
			EnsureCapacity(count, index);
			if (_beforeGap != index)
			{
				if (_gapSize != 0)
				{
					if (index < _beforeGap)
					{
						// Moving the gap left copies runs from the highest one down, because
						// source and destination can overlap when the gap is smaller than the
						// block.
						int i = _beforeGap - index;
						while (i-- != 0)
						{
							_values[index + _gapSize + i] = _values[index + i];
							_values[index + i].Free();
						}
					}
					else
					{
						// Moving the gap right copies runs upward from the lowest one, for the
						// same overlap reason.
						for (int i = index - _beforeGap, j = 0; j < i; j++)
						{
							_values[_beforeGap + j] = _values[_beforeGap + _gapSize + j];
							_values[_beforeGap + _gapSize + j].Free();
						}
					}
				}
				_beforeGap = index;
			}
		}

		private bool IsClearingValue(WorkbookValue value)
		{
			return false;
		}

		// Called after inserting a value into our storage.
		internal void AddRef(ref Entry entry)
		{
		}

		// Called before removing a value from our storage.
		internal void ReleaseValue(WorkbookValue value)
		{
		}

		/// <summary>
		/// Removes the cursor run by making its slot part of the gap. The cursor then refers to the
		/// run that followed, or steps back when the last run was removed.
		/// </summary>
		private void DeleteCachedEntry()
		{
			if (CachedEntryIndex + 1 < _entryCount)
			{
				// The gap is brought next to the cursor slot, so changing _beforeGap and _gapSize
				// alone is enough to absorb it.
				if (CachedEntryIndex < _beforeGap - 1)
					MoveGapTo(CachedEntryIndex + 1, 0);
				else if (CachedEntryIndex > _beforeGap)
					MoveGapTo(CachedEntryIndex, 0);
				_beforeGap = CachedEntryIndex;
			}
			else
			{
				MoveGapTo(CachedEntryIndex + 1, 0);
				_beforeGap--;
				if (CachedEntryIndex != 0)
					CachedEntryIndex = CachedEntryIndex - 1;
			}
			_entryCount--;
			_gapSize++;
			if (_entryCount != 0)
			{
				_cachedEntry = _values[GetIndex(CachedEntryIndex)];
				return;
			}
			_cachedEntry = new Entry();
			CachedEntryIndex = 0;
		}

		/// <summary>
		/// Removes count runs from start by putting them next to the gap and widening it. With
		/// merge set, the cursor goes to the run after them (or the new last run) and joins any
		/// equal runs the removal made touch.
		/// </summary>
		internal void RemoveEntries(int start, int count, bool merge = true)
		{
			// Removed runs end up directly before the gap when start lies before it, or directly
			// after it otherwise.
			if (start < _beforeGap)
				MoveGapTo(start + count, 0);
			else if (start > _beforeGap)
				MoveGapTo(start, 0);
			_beforeGap = start;
			_entryCount -= count;
			_gapSize += count;
			if (merge)
			{
				if (EntryCount == 0)
				{
					_cachedEntry = new Entry();
					CachedEntryIndex = 0;
					return;
				}
				CachedEntryIndex = start;
				if (CachedEntryIndex == EntryCount)
					CachedEntryIndex = EntryCount - 1;
				_cachedEntry = _values[GetIndex(CachedEntryIndex)];
				MergeWithNeighbors();
			}
		}

		private int CachedEntryIndex
		{
			get { return _cachedEntryIndex; }
			set { _cachedEntryIndex = value; }
		}

		private int LastIndex
		{
			get { return _lastIndex; }
			set { _lastIndex = value; }
		}
	}
}
