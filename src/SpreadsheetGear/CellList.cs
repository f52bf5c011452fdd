/*
 * Stores a value for every integer index from 0 up to a limit as a sorted list of non-overlapping,
 * inclusive runs (Segment), and any index outside all runs reads as the default value. The runs
 * live in a gap buffer: segments holds segmentCount logical entries plus a gap of gapLength empty
 * slots starting at logical position gapStart, and Phys maps a logical position to its array slot,
 * so runs inserted or removed near the gap move little data. A cursor (Position, with its copy in
 * current) remembers the last run visited. The indexer setter, ClearRange, Delete and the other
 * edits first call Seek to place the cursor, then write each change to both current and the array
 * slot. Values compare by reference, a value gains an AddRef when it gains a run and a Release
 * when a run is dropped, and MergeAdjacent and RemoveSegments fold touching runs that hold the
 * same value.
 */
using System;
using System.Diagnostics;

namespace SpreadsheetGear
{
	// Optimized storage of a set of cells.
	//
	// Internally, we store a list of "segments", each with an associated value,
	// that defines the set of cells.  We look for contiguous runs of equal value.
	internal struct CellList
	{
		// Private members:
		private int position;
		/// <summary>
		/// Highest index the list covers; a hole that reaches the end extends to it, and Insert
		/// cuts runs pushed past it.
		/// </summary>
		private int limit;
		/// <summary>
		/// Logical position where the gap begins; logical entries at or after it sit gapLength
		/// slots further along in segments.
		/// </summary>
		private int gapStart;
		private int gapLength;
		private int segmentCount;
		/// <summary>
		/// Copy of the run at Position; because it is a struct copy, every edit must also be
		/// written to segments[Phys(Position)] or the two drift apart.
		/// </summary>
		internal Segment current;
		private Segment[] segments;
		/// <summary>
		/// Value reported for indexes that no run covers; a null passed to the setters clears
		/// indexes rather than being stored.
		/// </summary>
		private sg_졝 defaultValue;
		internal const bool DebugChecks = false;
		/// <summary>
		/// Table that CopyFrom shares with the copy and that CopyRange passes each source value
		/// through before storing it.
		/// </summary>
		private sg_졝.xc valueTable;
		/// <summary>
		/// Shared zero-length array, so an empty list allocates nothing until its first run is
		/// added.
		/// </summary>
		private static Segment[] emptySegments = new Segment[0];

		// Returns the value at the specified iRow.
		internal sg_졝 GetValue(int index)
		{
			// Plain binary search over logical positions that reads through Phys and leaves the
			// cursor alone, unlike the indexer; with runs [0,4] and [10,12], index 7 narrows to
			// nothing and returns defaultValue.
			int high = segmentCount - 1;
			if (high >= 0)
			{
				int low = 0;
				while (true)
				{
					// Parsed as (low + high) >> 1, because + binds tighter than the shift.
					int mid = low + high >> 1;
					int slot = Phys(mid);
					if (index > segments[slot].Last)
					{
						if (mid >= high)
						{
							break;
						}
						low = mid + 1;
					}
					else
					{
						if (index >= segments[slot].First)
						{
							return segments[slot].Value;
						}
						if (mid <= low)
						{
							break;
						}
						high = mid - 1;
					}
				}
			}
			return defaultValue;
		}

		// Accesses the value at the specified iRow.
		internal sg_졝 this[int index]
		{
			get
			{
				// Seek moves the cursor, so reading in index order costs one or two steps per
				// lookup.
				if (!Seek(index))
				{
					return defaultValue;
				}
				return current.Value;
			}
			set
			{
				int neighbor;
				int next;
				while (true)
				{
					// Fast path for writing past the last run. A value equal to the last run's, at
					// the index just after it, extends that run by one; a null is ignored;
					// anything else is appended as a new single-index run.
					if (Position == segmentCount - 1 && index > current.Last)
					{
						if (index == current.Last + 1 && (object)value == (object)current.Value)
						{
							next = current.Last + 1;
							current.Last = next;
							segments[Phys(Position)].Last = next;
							return;
						}
						if (IsNull(value))
						{
							return;
						}
						// Puts the gap after the last entry with room for one, so the new run
						// takes the gap's first slot.
						MoveGap(segmentCount, 1);
						segmentCount++;
						gapStart++;
						gapLength--;
						current.Last = index;
						current.First = index;
						current.Value = value;
						AddRef(value);
						Position = Position + 1;
						segments[Position] = current;
						return;
					}
					// The index is in a hole. A null leaves the hole as it is. Otherwise the code
					// tries, in order, to grow the cursor run forward or backward by one, or the
					// next or previous run, and adds a new single-index run only if none of these
					// fits.
					if (!Seek(index))
					{
						if (!IsNull(value))
						{
							if (segmentCount > 0)
							{
								if (index == current.Last + 1 && (object)current.Value == (object)value)
								{
									next = current.Last + 1;
									current.Last = next;
									segments[Phys(Position)].Last = next;
									if (Position + 1 >= segmentCount)
									{
										return;
									}
									neighbor = Phys(Position + 1);
									if (current.Last + 1 != segments[neighbor].First || (object)value != (object)segments[neighbor].Value)
									{
										return;
									}
									// Growing forward can close the hole to the next run; when
									// that run holds the same value, the two are folded together.
									MergeAdjacent();
									return;
								}
								if (index == current.First - 1 && (object)current.Value == (object)value)
								{
									next = current.First - 1;
									current.First = next;
									segments[Phys(Position)].First = next;
									if (Position <= 0)
									{
										return;
									}
									neighbor = Phys(Position - 1);
									if (current.First != segments[neighbor].Last + 1 || (object)value != (object)segments[neighbor].Value)
									{
										return;
									}
									MergeAdjacent();
									return;
								}
								if (Position + 1 < segmentCount)
								{
									neighbor = Phys(Position + 1);
									if (index + 1 == segments[neighbor].First && (object)value == (object)segments[neighbor].Value)
									{
										segments[neighbor].First = segments[neighbor].First - 1;
										return;
									}
								}
								if (Position > 0)
								{
									neighbor = Phys(Position - 1);
									if (index - 1 == segments[neighbor].Last && (object)value == (object)segments[neighbor].Value)
									{
										segments[neighbor].Last = segments[neighbor].Last + 1;
										return;
									}
								}
							}
							// OpenSlots adds a slot at Position+1, and the cursor run is copied
							// into it. The new run then goes after the cursor run when index lies
							// past it, or overwrites the original slot when index comes before it,
							// leaving the copy as its successor. A segmentCount of 1 here means
							// the list was empty.
							OpenSlots(1);
							if (Position + 1 < Count)
							{
								segments[Phys(Position + 1)] = current;
							}
							if (segmentCount != 1 && index > current.Last)
							{
								Position = Position + 1;
							}
							current.Last = index;
							current.First = index;
							AddRef(value);
							current.Value = value;
							segments[Phys(Position)] = current;
						}
						return;
					}
					// The index is covered; the same reference means nothing changes.
					if ((object)current.Value == (object)value)
					{
						return;
					}
					// A one-index run simply takes the new value and merges with equal neighbors,
					// or, for null, is removed.
					if (current.First == current.Last)
					{
						if (!IsNull(value))
						{
							AddRef(value);
							Release(current.Value);
							current.Value = value;
							segments[Phys(Position)].Value = value;
							MergeAdjacent();
							return;
						}
						RemoveCurrent();
						return;
					}
					// Changing a run's first index. If the previous run ends just before and holds
					// the value, that index moves to it. Otherwise [index+1, Last] is split off
					// after the run, keeping the old value's existing hold, and the cursor run
					// becomes the single new index.
					if (index == current.First)
					{
						if (Position > 0)
						{
							neighbor = Phys(Position - 1);
							if (segments[neighbor].Last + 1 == index && (object)segments[neighbor].Value == (object)value)
							{
								int old = Position;
								Position = old - 1;
								int oldSlot = Phys(old);
								segments[oldSlot].First = segments[oldSlot].First + 1;
								segments[neighbor].Last = segments[neighbor].Last + 1;
								current = segments[neighbor];
								return;
							}
						}
						if (!IsNull(value))
						{
							OpenSlots(1);
							SetSegment(Position + 1, index + 1, current.Last, current.Value);
							current.Last = index;
							AddRef(value);
							current.Value = value;
							segments[Phys(Position)] = current;
							return;
						}
						// Clearing the first index shrinks the run from the front. The loop then
						// runs again, finds index in a hole with a null value, and returns.
						next = current.First + 1;
						current.First = next;
						segments[Phys(Position)].First = next;
					}
					else
					{
						// An index that is neither end of its run is an interior index, handled
						// after the loop.
						if (index != current.Last)
						{
							break;
						}
						// Changing the last index mirrors the first-index case, using the next
						// run.
						if (Position + 1 < segmentCount)
						{
							neighbor = Phys(Position + 1);
							if (segments[neighbor].First - 1 == index && (object)segments[neighbor].Value == (object)value)
							{
								int old = Position;
								Position = old + 1;
								int oldSlot = Phys(old);
								segments[oldSlot].Last = segments[oldSlot].Last - 1;
								segments[neighbor].First = segments[neighbor].First - 1;
								current = segments[neighbor];
								return;
							}
						}
						if (!IsNull(value))
						{
							OpenSlots(1);
							int slot = Phys(Position);
							segments[slot].Last = segments[slot].Last - 1;
							current.First = index;
							AddRef(value);
							current.Value = value;
							Position = Position + 1;
							segments[Phys(Position)] = current;
							return;
						}
						// Clearing the last index shrinks the run from the back, then loops to
						// return as above.
						next = current.Last - 1;
						current.Last = next;
						segments[Phys(Position)].Last = next;
					}
				}
				// Interior change: open two slots, cut the run to [First, index-1], insert the new
				// single index, and put [index+1, Last] after it. The tail gets an extra AddRef
				// because the old value now has two runs. Example: run [0,9] of A, set 4 to B,
				// gives [0,3] A, [4,4] B, [5,9] A.
				if (!IsNull(value))
				{
					OpenSlots(2);
					segments[Phys(Position)].Last = index - 1;
					Position = Position + 1;
					SetSegment(Position + 1, index + 1, current.Last, current.Value);
					AddRef(current.Value);
					OnSegmentAdded(Position + 1);
					current.Last = index;
					current.First = index;
					AddRef(value);
					current.Value = value;
					segments[Phys(Position)] = current;
					return;
				}
				// Interior clear: cut the run to [First, index-1] and add [index+1, Last] with the
				// same value, which gains an AddRef for its second run.
				OpenSlots(1);
				segments[Phys(Position)].Last = index - 1;
				Position = Position + 1;
				current.First = index + 1;
				segments[Phys(Position)] = current;
				AddRef(current.Value);
				OnSegmentAdded(Position);
			}
		}

		internal int Count
		{
			get
			{
				return segmentCount;
			}
		}

		/// <summary>
		/// Rewrites the runs in one pass over runs and holes in order. Each stretch goes to
		/// RebuildRun with its old value (defaultValue for holes), and the output is packed from
		/// position 0. An old run's value is released only after RebuildRun has stored its
		/// replacement, so a value carried into the output is not released before it is re-added.
		/// Does nothing when newValue is already the default reference, and never changes
		/// defaultValue itself.
		/// </summary>
		internal void Rebuild(sg_썀 source, int column, sg_졝 newValue)
		{
			if ((object)defaultValue == (object)newValue)
			{
				return;
			}
			int next = 0;
			int written = 0;
			sg_싾<Segment> grown = default(sg_싾<Segment>);
			grown.빻();
			for (int i = 0; i < segmentCount; i++)
			{
				Segment segment = segments[Phys(i)];
				if (segment.First > next)
				{
					RebuildRun(source, column, next, segment.First - 1, defaultValue, newValue, Phys(i), ref written, ref grown);
				}
				RebuildRun(source, column, segment.First, segment.Last, segment.Value, newValue, Phys(i), ref written, ref grown);
				Release(segment.Value);
				next = segment.Last + 1;
			}
			// Trailing hole up to Limit. The last array slot is passed as its read position, since
			// no unread run follows it.
			if (next < Limit)
			{
				RebuildRun(source, column, next, Limit, defaultValue, newValue, segments.Length - 1, ref written, ref grown);
			}
			if (grown.뺜() != 0)
			{
				segments = grown.뺑();
			}
			// The output is packed, so the gap becomes everything after the written runs, and the
			// cursor returns to the first run.
			gapStart = segmentCount = written;
			gapLength = segments.Length - written;
			Position = 0;
			if (segmentCount != 0)
			{
				current = segments[0];
			}
		}

		/// <summary>
		/// With a source, splits [first, last] at the run ends that source.븹 reports and recurses
		/// without a source for each piece. A null value falls back to a value from the source, and
		/// when 븹 returns true the replacement also comes from the source.
		/// </summary>
		internal void RebuildRun(sg_썀 source, int column, int first, int last, sg_졝 value, sg_졝 newValue, int slot, ref int written, ref sg_싾<Segment> grown)
		{
			Segment[] target;
			if (source != null)
			{
				do
				{
					sg_졝 runValue = value;
					sg_졝 runNewValue = newValue;
					int runEnd;
					sg_졝 sourceValue;
					if (source.븹(first, out runEnd, out sourceValue))
					{
						runNewValue = sourceValue;
						if (runValue == null)
						{
							runValue = sourceValue;
						}
					}
					else if (runValue == null)
					{
						runValue = source.뺑(column);
					}
					RebuildRun(null, 0, first, Math.Min(last, runEnd), runValue, runNewValue, slot, ref written, ref grown);
					first = runEnd + 1;
				}
				while (first <= last);
				return;
			}
			// Without a source, a stretch whose value is the same reference as newValue is left
			// out of the output.
			if ((object)value == (object)newValue)
			{
				return;
			}
			target = ((grown.뺜() != 0) ? grown.뺑() : segments);
			// slot is the array position of the run still being read. Once written passes it,
			// writing into segments would overwrite runs not yet read, so output switches to grown
			// from here on.
			if (written > slot && grown.뺜() == 0)
			{
				grown.빚(written + 1);
				grown.빥(written);
				target = grown.뺑();
				sg_쇠.븹(segments, target, written);
			}
			// A stretch that touches the previous output run and has the same value extends that
			// run, so the output stays merged.
			if (written != 0 && (object)target[written - 1].Value == (object)value && target[written - 1].Last + 1 == first)
			{
				target[written - 1].Last = last;
				return;
			}
			AddRef(value);
			if (grown.뺜() != 0)
			{
				grown.빰(new Segment(first, last, value));
			}
			else
			{
				target[written].Set(first, last, value);
			}
			written++;
		}

		internal sg_졝 DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				// The new value is added before the old one is released, so reassigning the
				// current default does not release it before re-adding it.
				AddRefIfAny(value);
				ReleaseIfAny(DefaultValue);
				defaultValue = value;
			}
		}

		internal int LastIndex
		{
			get
			{
				// Returns -1 when empty; otherwise the final run's Last, which can be below Limit.
				if (segmentCount != 0)
				{
					return segments[Phys(segmentCount - 1)].Last;
				}
				return -1;
			}
		}

		internal int MaxIndex
		{
			get
			{
				return Limit;
			}
		}

		internal void Clear()
		{
			// Releases every run value and the default but keeps the array, turning all of it into
			// gap for reuse.
			for (int i = 0; i < segmentCount; i++)
			{
				ReleaseSegment(ref segments[Phys(i)]);
			}
			DefaultValue = null;
			current = default(Segment);
			Position = gapStart = gapLength = 0;
			segmentCount = 0;
			if (segments != null)
			{
				gapLength = segments.Length;
			}
		}

		/// <summary>
		/// Removes all coverage in [first, last] so those indexes read as the default. It first
		/// trims a run that starts before first, splitting it when the run also extends past last.
		/// It then counts the whole runs inside the range, trims the run that straddles last, and
		/// removes the counted runs in one RemoveSegments call.
		/// </summary>
		internal void ClearRange(int first, int last)
		{
			if (0 == Count)
			{
				return;
			}
			if (Seek(first) && first > current.First)
			{
				// Split case, for example run [0,9] cleared over [3,5]: a new run [6,9] with the
				// same value and an AddRef goes after it, and the original is cut to [0,2].
				if (current.Last > last)
				{
					OpenSlots(1);
					AddRef(current.Value);
					SetSegment(Position + 1, last + 1, current.Last, current.Value);
					OnSegmentAdded(Position + 1);
				}
				int end = first - 1;
				current.Last = end;
				segments[Phys(Position)].Last = end;
			}
			// If the cursor run ends before first (a run just trimmed, or the run before a hole),
			// start from the next run; if there is none, nothing remains to clear.
			if (current.Last < first)
			{
				if (Position + 1 == Count)
				{
					return;
				}
				Position = Position + 1;
				current = segments[Phys(Position)];
			}
			int start = Position;
			int removed = 0;
			while (true)
			{
				// A run that ends past last either lies wholly after the range or straddles it and
				// loses its front.
				if (last < current.Last)
				{
					if (last < current.First)
					{
						break;
					}
					int begin = last + 1;
					current.First = begin;
					segments[Phys(Position)].First = begin;
					break;
				}
				removed++;
				if (Position + 1 >= Count)
				{
					break;
				}
				Position = Position + 1;
				current = segments[Phys(Position)];
			}
			RemoveSegments(start, removed, true);
		}

		/// <summary>
		/// Folds the cursor run into a touching neighbor that holds the same reference, then
		/// repeats with the run that RemoveCurrent leaves under the cursor, so a chain of equal
		/// touching runs collapses into one.
		/// </summary>
		internal void MergeAdjacent()
		{
			while (true)
			{
				int neighbor;
				if (Position > 0)
				{
					neighbor = Phys(Position - 1);
					if (segments[neighbor].Last == current.First - 1 && (object)segments[neighbor].Value == (object)current.Value)
					{
						segments[neighbor].Last = current.Last;
						RemoveCurrent();
						continue;
					}
				}
				if (Position + 1 >= segmentCount)
				{
					break;
				}
				neighbor = Phys(Position + 1);
				if (segments[neighbor].First != current.Last + 1 || (object)segments[neighbor].Value != (object)current.Value)
				{
					break;
				}
				segments[neighbor].First = current.First;
				RemoveCurrent();
			}
		}

		internal CellList Clone()
		{
			CellList result = default(CellList);
			result.CopyFrom(ref this);
			return result;
		}

		/// <summary>
		/// Makes this list a packed copy of source with the gap at the end. It reuses the array
		/// when large enough and shares source's valueTable. Each copied value has 빻 called on it,
		/// as AddRef does, since both lists now hold it.
		/// </summary>
		internal void CopyFrom(ref CellList source)
		{
			segmentCount = 0;
			Position = 0;
			Limit = source.Limit;
			if (segments == null || segments.Length < source.segmentCount)
			{
				segments = ((source.segmentCount != 0) ? new Segment[source.Count] : emptySegments);
			}
			segmentCount = gapStart = source.segmentCount;
			gapLength = segments.Length - segmentCount;
			valueTable = source.valueTable;
			DefaultValue = source.defaultValue;
			for (int i = 0; i < segmentCount; i++)
			{
				segments[i] = source.segments[source.Phys(i)];
				((sg_옡<sg_졝, sg_졝.xc>)segments[i].Value).빻();
			}
			if (segmentCount != 0)
			{
				current = segments[0];
			}
		}

		/// <summary>
		/// Fills [destFirst, destLast] from source's [sourceFirst, sourceLast] one run or hole at a
		/// time, wrapping to sourceFirst when the source range runs out, so a short source repeats.
		/// Example: source 10..12 into 0..7 fills 0..2 and 3..5 from 10..12, and 6..7 from 10..11.
		/// </summary>
		internal void CopyRange(ref CellList source, int sourceFirst, int sourceLast, int destFirst, int destLast)
		{
			int sourceIndex = sourceFirst;
			while (destFirst <= destLast)
			{
				sg_졝 value;
				int next;
				if (source.Seek(sourceIndex))
				{
					next = Math.Min(sourceLast + 1, source.current.Last + 1);
					value = source.current.Value;
				}
				else
				{
					next = sourceIndex;
					// In a hole, the piece ends where the next source run starts, or at
					// sourceLast+1 if no run follows, and it carries source's default.
					if (source.NextRunStart(ref next))
					{
						if (next > sourceLast)
						{
							next = sourceLast + 1;
						}
					}
					else
					{
						next = sourceLast + 1;
					}
					value = source.defaultValue;
				}
				if (next - sourceIndex > destLast - destFirst + 1)
				{
					next = sourceIndex + destLast - destFirst + 1;
				}
				int length = next - sourceIndex;
				// Values pass through this list's valueTable first. A result equal to this list's
				// default clears the span instead of being stored.
				if (value != null)
				{
					value = valueTable.비(value);
				}
				if ((object)value != (object)defaultValue)
				{
					SetRange(destFirst, destFirst + length - 1, value);
				}
				else
				{
					ClearRange(destFirst, destFirst + length - 1);
				}
				destFirst += length;
				sourceIndex = next;
				if (sourceIndex > sourceLast)
				{
					sourceIndex = sourceFirst;
				}
			}
		}

		/// <summary>
		/// Removes count indexes starting at index and moves later runs down by count. A run
		/// starting before index keeps its head and loses only the deleted part: [2,9] with index 5
		/// and count 3 becomes [2,6]. Each later run is shifted, removed if nothing is left, and
		/// merged into the previous run when they now touch with the same value.
		/// </summary>
		internal void Delete(int index, int count)
		{
			bool more;
			if (Seek(index))
			{
				if (current.First < index)
				{
					int end = current.Last - count;
					if (end < index - 1)
					{
						end = index - 1;
					}
					current.Last = end;
					segments[Phys(Position)] = current;
					if (Position + 1 == Count)
					{
						return;
					}
					Position = Position + 1;
					current = segments[Phys(Position)];
				}
			}
			else if (Count != 0)
			{
				if (current.Last < index)
				{
					if (Position + 1 == Count)
					{
						return;
					}
					Position = Position + 1;
					current = segments[Phys(Position)];
				}
			}
			else
			{
				return;
			}
			// Places the gap just before the cursor, so the RemoveCurrent calls below move few
			// entries.
			MoveGap(Position, 0);
			do
			{
				// more is read before the step, because RemoveCurrent itself moves the cursor onto
				// the following run.
				more = Position + 1 < Count;
				int first = current.First - count;
				int last = current.Last - count;
				// Clamp example: run [6,8] with index 5 and count 3 shifts to [3,5] and clamps to
				// [5,5]; 6 and 7 were deleted and 8 lands on 5.
				if (first < index)
				{
					first = index;
				}
				if (first <= last)
				{
					if (Position == 0 || segments[Phys(Position - 1)].Last + 1 < first || (object)segments[Phys(Position - 1)].Value != (object)current.Value)
					{
						current.First = first;
						current.Last = last;
						segments[Phys(Position)] = current;
						if (more)
						{
							Position = Position + 1;
							current = segments[Phys(Position)];
						}
					}
					else
					{
						segments[Phys(Position - 1)].Last = last;
						RemoveCurrent();
					}
				}
				else
				{
					RemoveCurrent();
				}
			}
			while (more);
			// A removal at the end can leave Position past the last run, so it is pointed at the
			// final run, or reset when the list is empty.
			if (Position >= Count)
			{
				if (Count != 0)
				{
					Position = Count - 1;
					current = segments[Phys(Position)];
					return;
				}
				current = default(Segment);
				Position = 0;
			}
		}

		internal void MoveTo(int segmentIndex)
		{
			if (Position != segmentIndex)
			{
				Position = segmentIndex;
				current = segments[Phys(segmentIndex)];
			}
		}

		/// <summary>
		/// Reloads current from the array after slots were edited directly, clamping Position into
		/// range.
		/// </summary>
		internal void SyncCurrent()
		{
			if (Count != 0)
			{
				if (Position >= Count)
				{
					Position = Count - 1;
				}
				current = segments[Phys(Position)];
			}
			else
			{
				Position = 0;
				current = default(Segment);
			}
		}

		/// <summary>
		/// On a miss, reports the hole around index with the default value, bounded by the
		/// neighboring runs or by 0 and Limit. This relies on Seek leaving the cursor on a run that
		/// borders the hole. Example: runs [2,4] and [8,9] with index 6 give 5..7.
		/// </summary>
		internal bool TryGetRun(int index, out int first, out int last, out sg_졝 value)
		{
			if (Seek(index))
			{
				first = current.First;
				last = current.Last;
				value = current.Value;
				return true;
			}
			first = 0;
			last = Limit;
			value = DefaultValue;
			if (Count != 0)
			{
				if (index < current.First)
				{
					last = current.First - 1;
					if (0 != Position)
					{
						first = segments[Phys(Position - 1)].Last + 1;
					}
				}
				else
				{
					first = current.Last + 1;
					if (Position + 1 < Count)
					{
						last = segments[Phys(Position + 1)].First - 1;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same as the overload above, without the value.
		/// </summary>
		internal bool TryGetRun(int index, out int first, out int last)
		{
			if (Seek(index))
			{
				first = current.First;
				last = current.Last;
				return true;
			}
			first = 0;
			last = Limit;
			if (Count != 0)
			{
				if (index < current.First)
				{
					last = current.First - 1;
					if (0 != Position)
					{
						first = segments[Phys(Position - 1)].Last + 1;
					}
				}
				else
				{
					first = current.Last + 1;
					if (Position + 1 < Count)
					{
						last = segments[Phys(Position + 1)].First - 1;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Like TryGetRun, but uses a cursor the caller owns in segmentIndex and segment, so
		/// Position is untouched; on a miss, segment becomes a hole run holding DefaultValue.
		/// segmentIndex must be a valid position when the list is not empty, because SeekFrom reads
		/// that slot first.
		/// </summary>
		internal bool FindRun(int index, ref int segmentIndex, ref Segment segment)
		{
			if (SeekFrom(index, ref segmentIndex, ref segment))
			{
				return true;
			}
			if (Count != 0)
			{
				if (index < segment.First)
				{
					segment = new Segment((0 != segmentIndex) ? (segments[Phys(segmentIndex - 1)].Last + 1) : 0, segment.First - 1, DefaultValue);
				}
				else
				{
					segment = new Segment(segment.Last + 1, (segmentIndex + 1 < Count) ? (segments[Phys(segmentIndex + 1)].First - 1) : Limit, DefaultValue);
				}
			}
			else
			{
				segment = new Segment(0, Limit, DefaultValue);
			}
			return false;
		}

		/// <summary>
		/// Returns the cursor run's Last; value is not consulted.
		/// </summary>
		internal int GetCurrentLast(sg_졝 value)
		{
			return current.Last;
		}

		/// <summary>
		/// Moves index to the First of the next run: the run after the one covering index, or the
		/// run that ends the hole. Returns false, leaving index unchanged, when no such run exists.
		/// </summary>
		internal bool NextRunStart(ref int index)
		{
			if (Seek(index))
			{
				if (Position + 1 < segmentCount)
				{
					Position = Position + 1;
					current = segments[Phys(Position)];
					index = current.First;
					return true;
				}
				return false;
			}
			if (index > current.Last && Position + 1 < segmentCount)
			{
				Position = Position + 1;
				current = segments[Phys(Position)];
			}
			if (current.First > index)
			{
				index = current.First;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first index after the run or hole holding index; a hole that reaches the
		/// end, or an empty list, gives Limit+1.
		/// </summary>
		internal int NextBoundary(int index)
		{
			if (Seek(index))
			{
				return current.Last + 1;
			}
			if (index > current.Last)
			{
				if (Position + 1 < segmentCount)
				{
					Position = Position + 1;
					current = segments[Phys(Position)];
					return current.First;
				}
			}
			else if (Position < segmentCount)
			{
				return current.First;
			}
			return Limit + 1;
		}

		/// <summary>
		/// Raw array, gap slots included; entries must be read through Phys, and only the first
		/// segmentCount logical positions hold runs.
		/// </summary>
		internal Segment[] Segments
		{
			get
			{
				return segments;
			}
		}

		/// <summary>
		/// Widens [first, last] to include the first and last runs; both stay unchanged when the
		/// list is empty.
		/// </summary>
		internal void ExpandBounds(ref int first, ref int last)
		{
			if (segmentCount == 0)
			{
				return;
			}
			int value = segments[Phys(0)].First;
			if (value < first)
			{
				first = value;
			}
			value = segments[Phys(segmentCount - 1)].Last;
			if (value > last)
			{
				last = value;
			}
		}

		/// <summary>
		/// Widens only to the outermost runs whose value returns true from 뿛, scanning inward from
		/// each end; returns false and changes nothing when no run qualifies.
		/// </summary>
		internal bool ExpandBoundsMarked(ref int first, ref int last)
		{
			int low = 0;
			int high = segmentCount - 1;
			while (low <= high && !segments[Phys(low)].Value.뿛())
			{
				low++;
			}
			if (low > high)
			{
				return false;
			}
			while (high > low && !segments[Phys(high)].Value.뿛())
			{
				high--;
			}
			int value = segments[Phys(low)].First;
			if (value < first)
			{
				first = value;
			}
			value = segments[Phys(high)].Last;
			if (value > last)
			{
				last = value;
			}
			return true;
		}

		/// <summary>
		/// Widens to the outermost runs whose value is not the default reference; runs can hold
		/// that reference, since the indexer stores it like any other value.
		/// </summary>
		internal void ExpandBoundsNonDefault(ref int first, ref int last)
		{
			for (int i = 0; i < segmentCount; i++)
			{
				Segment segment = segments[Phys(i)];
				if ((object)segment.Value == (object)defaultValue)
				{
					continue;
				}
				if (segment.First < first)
				{
					first = segment.First;
				}
				// Searches back from the end for the last such run; at worst it stops at i, which
				// is already known to qualify.
				for (int j = segmentCount - 1; j >= i; j--)
				{
					segment = segments[Phys(j)];
					if ((object)segment.Value != (object)defaultValue)
					{
						break;
					}
				}
				if (segment.Last > last)
				{
					last = segment.Last;
				}
				break;
			}
		}

		/// <summary>
		/// Resets to an empty list with no array of its own; maxIndex becomes Limit, the highest
		/// index.
		/// </summary>
		internal void Initialize(sg_졝.xc table, sg_졝 initialDefault, int maxIndex)
		{
			valueTable = table;
			segments = emptySegments;
			segmentCount = 0;
			current = default(Segment);
			DefaultValue = initialDefault;
			Limit = maxIndex;
			Position = gapStart = gapLength = 0;
		}

		/// <summary>
		/// Opens count indexes at index and moves later runs up by count. A run that covers index
		/// and starts before it only has its Last moved, so it stretches over the new indexes with
		/// its value. With Limit 99 and count 3, [95,98] becomes [98,101] and is cut to [98,99],
		/// while [97,99] would become [100,102] and be removed along with all later runs.
		/// </summary>
		internal void Insert(int index, int count)
		{
			Segment[] array = segments;
			if (index > Limit)
			{
				return;
			}
			if (!Seek(index))
			{
				if (Count == 0)
				{
					return;
				}
				if (index > current.Last)
				{
					if (Position + 1 == Count)
					{
						return;
					}
					Position = Position + 1;
					current = array[Phys(Position)];
				}
			}
			int i = Position;
			int slot = Phys(i);
			if (current.First >= index)
			{
				current.First = current.First + count;
			}
			int last = current.Last + count;
			array[slot].First = current.First;
			array[slot].Last = last;
			// Walks array slots directly, jumping over the gap when the slot reaches gapStart,
			// instead of calling Phys each time.
			while (last <= Limit && ++i < Count)
			{
				if (++slot == gapStart)
				{
					slot += gapLength;
				}
				array[slot].First = array[slot].First + count;
				last = array[slot].Last + count;
				array[slot].Last = last;
			}
			if (last > Limit)
			{
				if (array[slot].First <= Limit)
				{
					array[slot].Last = Limit;
					i++;
				}
				if (i < Count)
				{
					RemoveSegments(i, Count - i, true);
				}
			}
			// Slots were edited in place, so current is reloaded.
			SyncCurrent();
		}

		/// <summary>
		/// Stores a copy of current at logical position index by moving the gap there and taking
		/// its first slot; the cursor then points at it.
		/// </summary>
		internal void InsertCurrent(int index)
		{
			MoveGap(index, 1);
			int slot = gapStart++;
			Position = slot;
			segments[slot] = current;
			gapLength--;
			segmentCount++;
		}

		/// <summary>
		/// After Insert, sets the new indexes from the index just before them: if that index is
		/// covered, they get current.Value.빥(extra); otherwise they are cleared. With index 0 only
		/// Insert runs.
		/// </summary>
		internal void InsertFill(int index, int count, sg_졝.xc table, sg_졝 extra)
		{
			Insert(index, count);
			if (index > 0)
			{
				if (Seek(index - 1))
				{
					sg_졝 value = current.Value.빥(extra);
					SetRange(index, index + count - 1, value);
					return;
				}
				ClearRange(index, index + count - 1);
			}
		}

		internal bool IsEmpty()
		{
			return Count == 0;
		}

		/// <summary>
		/// True when [first, last] lies inside one run or one hole, judged by the bounds TryGetRun
		/// reports for first.
		/// </summary>
		internal bool IsSingleRun(int first, int last)
		{
			int runFirst;
			int runLast;
			TryGetRun(first, out runFirst, out runLast);
			if (runFirst <= first)
			{
				return !(runLast < last);
			}
			return false;
		}

		/// <summary>
		/// False only when first is covered and runs follow each other without gaps past last.
		/// Example: runs [0,4] and [5,9] give false for 2..8 but true for 2..12.
		/// </summary>
		internal bool HasDefaultIn(int first, int last)
		{
			if (Count != 0 && Seek(first))
			{
				int i = Position;
				int slot = Phys(i);
				do
				{
					first = segments[slot].Last + 1;
					if (first > last)
					{
						return false;
					}
					if (++i == Count)
					{
						break;
					}
					slot = Phys(i);
				}
				while (first == segments[slot].First);
			}
			return true;
		}

		/// <summary>
		/// Returns the first uncovered index in [first, last], hopping from run to touching run, or
		/// last+1 when the whole range is covered. Example: runs [2,4], [5,7] and [10,12] with
		/// 3..20 give 8.
		/// </summary>
		internal int FirstDefault(int first, int last)
		{
			if (Count != 0)
			{
				while (Seek(first))
				{
					first = current.Last + 1;
					if (first > last)
					{
						return last + 1;
					}
				}
			}
			return first;
		}

		/// <summary>
		/// Stores value only in the uncovered stretches of [first, last], leaving covered indexes
		/// as they were; each pass finds the next hole and ends it at the next run or at last.
		/// </summary>
		internal void FillDefaults(int first, int last, sg_졝 value)
		{
			do
			{
				int start = FirstDefault(first, last);
				if (start > last)
				{
					break;
				}
				int end = Math.Min(NextBoundary(start) - 1, last);
				SetRange(start, end, value);
				first = end + 1;
			}
			while (first <= last);
		}

		/// <summary>
		/// True when no run meets [first, last]; the search starts from Position but uses a local
		/// cursor, so the list's cursor does not move.
		/// </summary>
		internal bool IsAllDefault(int first, int last)
		{
			if (Count != 0)
			{
				int segmentIndex = Position;
				Segment segment = default(Segment);
				if (SeekFrom(first, ref segmentIndex, ref segment))
				{
					return false;
				}
				if (first > segment.Last)
				{
					return segmentIndex + 1 >= Count || last < segments[Phys(segmentIndex + 1)].First;
				}
				return last < segment.First;
			}
			return true;
		}

		/// <summary>
		/// Sets first through the indexer, which handles splits and merges. It then stretches that
		/// run to last, counts the runs it now covers whole, trims the one it reaches into, and
		/// removes the covered runs, merging neighbors. A null value clears the range instead.
		/// </summary>
		internal void SetRange(int first, int last, sg_졝 value)
		{
			if (!IsNull(value))
			{
				this[first] = value;
				// Seeks again, because some indexer paths grow a neighbor run without moving the
				// cursor onto it.
				Seek(first);
				if (last <= current.Last)
				{
					return;
				}
				current.Last = last;
				segments[Phys(Position)].Last = last;
				if (Position + 1 == Count)
				{
					return;
				}
				Position = Position + 1;
				current = segments[Phys(Position)];
				int start = Position;
				int removed = 0;
				while (last >= current.Last)
				{
					removed++;
					if (Position + 1 >= Count)
					{
						RemoveSegments(start, removed, true);
						return;
					}
					Position = Position + 1;
					current = segments[Phys(Position)];
				}
				if (last >= current.First)
				{
					int begin = last + 1;
					current.First = begin;
					segments[Phys(Position)].First = begin;
				}
				RemoveSegments(start, removed, true);
			}
			else
			{
				ClearRange(first, last);
			}
		}

		/// <summary>
		/// Sets value from index toward last, but stops at the end of the run or hole holding
		/// index, and passes back the end reached in index. Example: with run [0,9] of A, SetRun(3,
		/// 20, B) clips last to 9; the indexer makes [0,2] A, [3,3] B, [4,9] A; the B run grows to
		/// [3,9]; the A tail is trimmed to nothing and removed; and index becomes 9.
		/// </summary>
		internal void SetRun(ref int index, int last, sg_졝 value)
		{
			if (segmentCount != 0)
			{
				if (Seek(index))
				{
					last = Math.Min(last, current.Last);
				}
				else if (index < current.First)
				{
					last = Math.Min(last, current.First - 1);
				}
				else if (Position + 1 < segmentCount)
				{
					last = Math.Min(last, segments[Phys(Position + 1)].First - 1);
				}
			}
			this[index] = value;
			if (index >= last)
			{
				return;
			}
			index = last;
			if (last <= current.Last)
			{
				return;
			}
			current.Last = last;
			segments[Phys(Position)].Last = last;
			if (Position + 1 >= segmentCount)
			{
				return;
			}
			int nextFirst = segments[Phys(Position + 1)].First;
			// The grown run can overlap or touch the next run. An overlap trims the next run's
			// front, removing the run if nothing is left, and MergeAdjacent then folds equal
			// touching runs.
			if (last + 1 >= nextFirst)
			{
				if (last >= nextFirst)
				{
					segments[Phys(Position + 1)].First = last + 1;
					if (last >= segments[Phys(Position + 1)].Last)
					{
						Position = Position + 1;
						current = segments[Phys(Position)];
						RemoveCurrent();
					}
				}
				MergeAdjacent();
			}
		}

		internal void SetIfNotDefault(int index, sg_졝 value)
		{
			if ((object)value != (object)defaultValue)
			{
				this[index] = value;
			}
		}

		[Conditional("DEBUG")]
		internal void Validate(int level = 4)
		{
		}

		/// <summary>
		/// Calls 빻 on the value through sg_옡. Release calls 빏 the same way, and the list pairs the
		/// two as values gain and lose runs. The IfAny forms skip null.
		/// </summary>
		internal void AddRef(sg_졝 value)
		{
			((sg_옡<sg_졝, sg_졝.xc>)value).빻();
		}

		internal void AddRefIfAny(sg_졝 value)
		{
			if (value != null)
			{
				((sg_옡<sg_졝, sg_졝.xc>)value).빻();
			}
		}

		internal void ReleaseIfAny(sg_졝 value)
		{
			if (value != null)
			{
				((sg_옡<sg_졝, sg_졝.xc>)value).빏();
			}
		}

		/// <summary>
		/// Grows the array when segmentCount+extra entries will not fit. The new size is the larger
		/// of the needed count and 1.5 times the current count capped at Limit+1: 10 runs, extra 1
		/// and Limit 1000 give 15.
		/// </summary>
		private void EnsureCapacity(int extra, int gapPosition)
		{
			if (segmentCount + extra <= segments.Length)
			{
				return;
			}
			int size = Math.Max(segmentCount + extra, Math.Min((int)(segmentCount * 1.5), Limit + 1));
			// When the gap already sits at the end, or there is none, a resize is enough and the
			// new space becomes a gap at the end; MoveGap relocates it afterward if needed.
			if (gapStart == segmentCount || gapLength == 0)
			{
				Array.Resize(ref segments, size);
				gapStart = segmentCount;
				gapLength = segments.Length - segmentCount;
			}
			else
			{
				// Otherwise copies into a new array in three blocks, placing the enlarged gap at
				// gapPosition directly, so a following MoveGap finds it already there.
				Segment[] array = new Segment[size];
				int added = size - segments.Length;
				int newGap = gapLength + added;
				// First block: entries before both the old gap and the new gap position, copied
				// unchanged.
				int length = Math.Min(gapStart, gapPosition);
				if (length != 0)
				{
					sg_쇠.븹(segments, array, length);
				}
				int from = length;
				int to = length;
				// Second block: entries between the two gap positions, which cross the gap and
				// change side.
				if (gapStart < gapPosition)
				{
					length = Math.Min(gapPosition - length, segmentCount - length);
					from += gapLength;
					if (0 < length)
					{
						sg_쇠.븹(segments, from, array, to, length);
					}
					from += length;
					to += length + newGap;
				}
				else
				{
					length = Math.Min(gapStart - length, segmentCount - length);
					to += newGap;
					if (0 < length)
					{
						sg_쇠.븹(segments, from, array, to, length);
					}
					to += length;
					from += length + gapLength;
				}
				// Third block: everything after both positions, keeping its place relative to the
				// end of the gap.
				if (segmentCount > from - gapLength)
				{
					sg_쇠.븹(segments, from, array, to, segmentCount - (from - gapLength));
				}
				segments = array;
				gapStart = gapPosition;
				gapLength += added;
			}
		}

		private void OnSegmentAdded(int index)
		{
		}

		/// <summary>
		/// Maps a logical position to its array slot: with gapStart 3 and gapLength 5, positions 0
		/// to 2 stay put and position 3 is slot 8.
		/// </summary>
		internal int Phys(int index)
		{
			if (index >= gapStart)
			{
				return index + gapLength;
			}
			return index;
		}

		internal bool MoveFirst()
		{
			if (Count != 0)
			{
				if (Position != 0)
				{
					Position = 0;
					current = segments[Phys(0)];
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Advances the cursor by one run; at the end it returns false and leaves the cursor on the
		/// last run.
		/// </summary>
		internal bool MoveNext()
		{
			if (Position + 1 < segmentCount)
			{
				Position = Position + 1;
				current = segments[Phys(Position)];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves the cursor to the run containing index and returns true. It first tries the cursor
		/// run and its neighbor in index's direction, which keeps ascending or descending scans
		/// cheap, and otherwise halves the remaining low..high range. On false, the cursor rests on
		/// a run bordering the hole that holds index, which TryGetRun, NextRunStart and
		/// NextBoundary read. An empty list returns false and leaves the cursor untouched.
		/// </summary>
		internal bool Seek(int index)
		{
			int high = segmentCount - 1;
			if (high >= 0)
			{
				int low = 0;
				while (true)
				{
					if (index > current.Last)
					{
						if (Position + 1 < segmentCount)
						{
							Position = Position + 1;
							current = segments[Phys(Position)];
							if (index <= current.Last)
							{
								return index >= current.First;
							}
						}
						low = Position + 1;
					}
					else
					{
						if (!(index < current.First))
						{
							break;
						}
						if (Position > 0)
						{
							Position = Position - 1;
							current = segments[Phys(Position)];
							if (index >= current.First)
							{
								return index <= current.Last;
							}
						}
						high = Position - 1;
					}
					if (low > high)
					{
						return false;
					}
					Position = (low + high) / 2;
					current = segments[Phys(Position)];
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same search as Seek, run on a caller-supplied position and copy, leaving Position and
		/// current alone.
		/// </summary>
		private bool SeekFrom(int index, ref int segmentIndex, ref Segment segment)
		{
			int high = segmentCount - 1;
			if (high >= 0)
			{
				int low = 0;
				segment = segments[Phys(segmentIndex)];
				while (true)
				{
					if (index > segment.Last)
					{
						if (segmentIndex + 1 < segmentCount)
						{
							segmentIndex = segmentIndex + 1;
							segment = segments[Phys(segmentIndex)];
							if (index <= segment.Last)
							{
								return index >= segment.First;
							}
						}
						low = segmentIndex + 1;
					}
					else
					{
						if (!(index < segment.First))
						{
							break;
						}
						if (segmentIndex > 0)
						{
							segmentIndex = segmentIndex - 1;
							segment = segments[Phys(segmentIndex)];
							if (index >= segment.First)
							{
								return index <= segment.Last;
							}
						}
						high = segmentIndex - 1;
					}
					if (low > high)
					{
						return false;
					}
					segmentIndex = (low + high) / 2;
					segment = segments[Phys(segmentIndex)];
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes a new run at a logical position; the caller decides whether its value needs an
		/// AddRef.
		/// </summary>
		private void SetSegment(int index, int first, int last, sg_졝 value)
		{
			segments[Phys(index)] = new Segment(first, last, value);
		}

		/// <summary>
		/// Creates count new logical positions right after the cursor by moving the gap to
		/// Position+1 and taking count slots from its front. Entries from Position+1 onward shift
		/// up by count, and callers must fill the new positions. When Position equals Count, the
		/// gap is grown instead.
		/// </summary>
		private void OpenSlots(int count)
		{
			if (Position == Count)
			{
				EnsureCapacity(count, count);
			}
			else
			{
				MoveGap(Position + 1, count);
			}
			segmentCount += count;
			gapStart += count;
			gapLength -= count;
		}

		/// <summary>
		/// Makes room for extra more entries, then shifts entries across the gap one at a time
		/// until it starts at logical index, clearing the value of each slot it vacates. Example:
		/// gapStart 5, gapLength 2 and index 3 move slots 3 and 4 to slots 5 and 6.
		/// </summary>
		private void MoveGap(int index, int extra)
		{
			EnsureCapacity(extra, index);
			if (gapStart == index)
			{
				return;
			}
			if (0 != gapLength)
			{
				if (index < gapStart)
				{
					int i = gapStart - index;
					while (i-- != 0)
					{
						segments[index + gapLength + i] = segments[index + i];
						segments[index + i].ClearValue();
					}
				}
				else
				{
					int moved = index - gapStart;
					for (int j = 0; j < moved; j++)
					{
						segments[gapStart + j] = segments[gapStart + gapLength + j];
						segments[gapStart + gapLength + j].ClearValue();
					}
				}
			}
			gapStart = index;
		}

		private bool IsNull(sg_졝 value)
		{
			return value == null;
		}

		/// <summary>
		/// Releases the run's value and nulls it, so the slot no longer holds it.
		/// </summary>
		internal void ReleaseSegment(ref Segment segment)
		{
			((sg_옡<sg_졝, sg_졝.xc>)segment.Value).빏();
			segment.Value = null;
		}

		internal void Release(sg_졝 value)
		{
			((sg_옡<sg_졝, sg_졝.xc>)value).빏();
		}

		/// <summary>
		/// Releases the cursor run and absorbs its slot into the gap. The gap is first made to
		/// touch the slot: a gap just before it takes the slot through gapLength++, and a gap just
		/// after it takes the slot by moving gapStart down. Afterward the cursor sits on the run
		/// that followed, or on the new last run when the removed run was last.
		/// </summary>
		private void RemoveCurrent()
		{
			ReleaseSegment(ref segments[Phys(Position)]);
			if (Position + 1 < segmentCount)
			{
				if (Position < gapStart - 1)
				{
					MoveGap(Position + 1, 0);
				}
				else if (Position > gapStart)
				{
					MoveGap(Position, 0);
				}
				// The gap now begins at the removed slot, whichever side it was on.
				gapStart = Position;
			}
			else
			{
				MoveGap(Position + 1, 0);
				gapStart--;
				if (Position != 0)
				{
					Position = Position - 1;
				}
			}
			segmentCount--;
			gapLength++;
			if (segmentCount != 0)
			{
				current = segments[Phys(Position)];
				return;
			}
			current = default(Segment);
			Position = 0;
		}

		/// <summary>
		/// Releases count runs from start and absorbs them into the gap, as RemoveCurrent does for
		/// one. With resync, the cursor lands on the run after the removed block, or on the last
		/// run, and MergeAdjacent joins runs that the removal left touching with the same value.
		/// </summary>
		internal void RemoveSegments(int start, int count, bool resync = true)
		{
			for (int i = 0; i < count; i++)
			{
				ReleaseSegment(ref segments[Phys(start + i)]);
			}
			if (start < gapStart)
			{
				MoveGap(start + count, 0);
			}
			else if (start > gapStart)
			{
				MoveGap(start, 0);
			}
			gapStart = start;
			segmentCount -= count;
			gapLength += count;
			if (resync)
			{
				if (Count == 0)
				{
					current = default(Segment);
					Position = 0;
				}
				else
				{
					Position = start;
					if (Position == Count)
					{
						Position = Count - 1;
					}
					current = segments[Phys(Position)];
					MergeAdjacent();
				}
			}
		}

		private int Position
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

		private int Limit
		{
			get
			{
				return limit;
			}
			set
			{
				limit = value;
			}
		}

		// Implementation detail of CellList: a block of equal value.
		internal struct Segment
		{
			// Private members:
			private int first;
			/// <summary>
			/// first and last are both inclusive, so a run of one index has first equal to last.
			/// </summary>
			private int last;
			private sg_졝 value;

			// Constructor:
			internal Segment(int first, int last, sg_졝 value)
			{
				this.first = first;
				this.last = last;
				this.value = value;
			}

			internal void Set(int first, int last, sg_졝 value)
			{
				First = first;
				Last = last;
				Value = value;
			}

			internal bool Matches(Segment other)
			{
				// Requires equal bounds plus reference identity of Value, the same identity the
				// list uses when merging.
				return First == other.First && Last == other.Last && (object)Value == (object)other.Value;
			}

			internal bool Matches(ref Segment other)
			{
				return First == other.First && Last == other.Last && (object)Value == (object)other.Value;
			}

			/// <summary>
			/// Used by MoveGap, so vacated gap slots keep no value.
			/// </summary>
			internal void ClearValue()
			{
				Value = null;
			}

			internal bool HasSameValue(ref Segment other)
			{
				return (object)Value == (object)other.Value;
			}

			internal int First
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
				}
			}

			internal int Last
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
				}
			}

			internal sg_졝 Value
			{
				get
				{
					return value;
				}
				set
				{
					this.value = value;
				}
			}
		}
	}
}
