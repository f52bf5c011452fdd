/*
 * Keeps formula entries, held as indices into a shared entry array, in a doubly linked main list
 * plus per-level segment lists, and moves them between chains. Index 0 ends the main list, while a
 * segment's first and last entries point to the negative of the segment's slot, so every link
 * change branches on the sign of a neighbour. Consolidate folds all segments back into the main
 * list ahead of the existing entries, and several walks and removals call it first so they only
 * see the main list. Status bits live in one byte, and setting Dirty through MarkDirty notifies
 * the owning group.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using RENNOTIA.SS;

internal class FormulaChain
{
	/// <summary>
	/// Raw ChainFlags bits kept in one byte; the casts in the constructor and SetStoredFlags keep
	/// only the low eight bits.
	/// </summary>
	private byte flags;

	/// <summary>
	/// Pool type cast to a byte; its numeric order ranks chains in FindCommonChain, GetOuter and
	/// RebindExpressions.
	/// </summary>
	private readonly byte poolType;

	private readonly ushort ordinal;

	/// <summary>
	/// Index of the first main-list entry; 0 means the main list is empty, so index 0 cannot be a
	/// main-list entry.
	/// </summary>
	private int head;

	/// <summary>
	/// Index of the last main-list entry, 0 when the main list is empty.
	/// </summary>
	private int tail;

	private ChainGroup group;

	private EntryStore store;

	/// <summary>
	/// One bucket per level, indexed by level; shared and empty until AddToLevel grows it, up to
	/// 256 buckets, so Length 0 means no segments.
	/// </summary>
	internal Segment.Bucket[] levels = EmptyLevels;

	private static Segment.Bucket[] EmptyLevels = new Segment.Bucket[0];

	internal static readonly FormulaChain[] EmptyChains = new FormulaChain[0];

	/// <summary>
	/// Starts with an empty main list; levels stays the shared empty array until AddToLevel grows
	/// it.
	/// </summary>
	internal FormulaChain(EntryStore store, ChainGroup group, PoolType poolType, ChainFlags flags, int ordinal)
	{
		this.store = store;
		this.group = group;
		this.poolType = (byte)poolType;
		this.flags = (byte)flags;
		this.ordinal = (ushort)ordinal;
		head = tail = 0;
	}

	[SpecialName]
	internal ChainFlags GetFlags()
	{
		return GetStoredFlags();
	}

	[SpecialName]
	internal int GetHead()
	{
		return head;
	}

	[SpecialName]
	internal void SetHead(int value)
	{
		head = value;
	}

	[SpecialName]
	internal FormulaTable.Entry[] GetEntries()
	{
		return store.GetEntries();
	}

	/// <summary>
	/// Moves the segments of each level, in level then slot order, into one run placed in front of
	/// the current main list, resetting each bucket count to 0. Scanning stops at the first level
	/// whose count is 0, so levels after it are left alone. With lockChain set the work holds this
	/// chain's monitor; the outer check runs unlocked and the count is read again inside.
	/// </summary>
	internal void Consolidate(bool lockChain = false)
	{
		if (levels.Length != 0 && levels[0].GetCount() != 0)
		{
			if (lockChain)
			{
				Monitor.Enter(this);
			}
			try
			{
				FormulaTable.Entry[] entries = GetEntries();
				int count = levels[0].GetCount();
				if (count != 0)
				{
					int newHead = 0;
					int newTail = 0;
					int level = 0;
					int segment = 1;
					while (true)
					{
						// Slot 0 is never used, so slots run from 1 to count - 1; Flush appends
						// the segment's run to newHead/newTail and empties it.
						levels[level].GetSegments()[segment].Flush(entries, ref newHead, ref newTail);
						segment++;
						if (segment == count)
						{
							levels[level].SetCount(0);
							level++;
							if (level == levels.Length)
							{
								break;
							}
							count = levels[level].GetCount();
							if (count == 0)
							{
								break;
							}
							segment = 1;
						}
					}
					// Links the old main list after the flushed run; when head is 0 this just ends
					// the new list with 0.
					entries[newTail].SetNext(head);
					int current = head;
					if (current != 0)
					{
						entries[current].SetPrevious(newTail);
						do
						{
							// Old main-list entries are set to level 0, while Flush cleared the
							// level of the flushed ones.
							entries[current].SetLevel(0);
							current = entries[current].GetNext();
						}
						while (current != 0);
					}
					else
					{
						// With no old main list the flushed run's tail becomes the chain's tail;
						// otherwise tail already points at the old last entry.
						tail = newTail;
					}
					head = newHead;
					MarkDirty();
				}
			}
			finally
			{
				if (lockChain)
				{
					Monitor.Exit(this);
				}
			}
		}
	}

	/// <summary>
	/// Consolidates the chains ranked after this one, walking up the group hierarchy, and stops
	/// once last has been consolidated.
	/// </summary>
	internal void ConsolidateThrough(FormulaChain last, bool lockChains = false)
	{
		ConsolidateFollowing(this, last, lockChains);
	}

	/// <summary>
	/// Maps the start chain's pool type to a step 0 to 8; each step moves to the next chain in
	/// column, worksheet, workbook, engine order and consolidates it, so the start chain itself is
	/// not consolidated. Step % 3 picks Determinant, Volatile or Circular, and steps 3 and 6 climb
	/// to the parent group. Example: a WorksheetVolatile chain starts at step 2 with its group's
	/// Circular chain, then the parent's Determinant at step 3, up to the engine Circular chain at
	/// step 8 unless last comes first. Other pool types do nothing.
	/// </summary>
	private static void ConsolidateFollowing(FormulaChain chain, FormulaChain last, bool lockChains = false)
	{
		int step;
		switch (chain.GetPoolType())
		{
		case PoolType.ColumnDeterminant:
			step = 0;
			break;
		case PoolType.WorksheetDeterminant:
			step = 1;
			break;
		case PoolType.WorksheetVolatile:
			step = 2;
			break;
		case PoolType.WorksheetCircular:
			step = 3;
			break;
		case PoolType.WorkbookDeterminant:
			step = 4;
			break;
		case PoolType.WorkbookVolatile:
			step = 5;
			break;
		case PoolType.WorkbookCircular:
			step = 6;
			break;
		case PoolType.EngineDeterminant:
			step = 7;
			break;
		case PoolType.EngineVolatile:
			step = 8;
			break;
		default:
			return;
		}
		for (; step < 9; step++)
		{
			switch (step % 3)
			{
			case 0:
				chain = step == 0 ? chain.group.Determinant : chain.group.Parent.Determinant;
				break;
			case 1:
				chain = chain.group.Volatile;
				break;
			default:
				chain = chain.group.Circular;
				break;
			}
			chain.Consolidate(lockChains);
			if (chain == last)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Returns a cursor on the entry a consolidated walk would start at: level 0 slot 1's head when
	/// segments exist, else the main-list head, else an empty cursor.
	/// </summary>
	[SpecialName]
	internal FormulaTable.Cursor GetFirst()
	{
		int first = head;
		if (levels.Length != 0 && levels[0].GetCount() != 0)
		{
			first = levels[0].GetSegments()[1].Head;
		}
		if (first != 0)
		{
			return store.GetEntries()[first].GetCursor();
		}
		return FormulaTable.Cursor.GetEmpty();
	}

	[SpecialName]
	internal bool IsMarked()
	{
		return (GetStoredFlags() & ChainFlags.Marked) != 0;
	}

	[SpecialName]
	internal bool IsTracked()
	{
		return (GetStoredFlags() & ChainFlags.Tracked) != 0;
	}

	[SpecialName]
	internal bool IsConstant()
	{
		return GetStoredPoolType() == PoolType.Constant;
	}

	[SpecialName]
	internal bool IsChanged()
	{
		return (GetStoredFlags() & ChainFlags.Changed) != 0;
	}

	/// <summary>
	/// Reports empty only when both the main list and level 0 are empty; higher levels are not
	/// checked, matching Consolidate, which treats an empty level 0 as no segments at all.
	/// </summary>
	[SpecialName]
	internal bool IsEmpty()
	{
		if (head != 0)
		{
			return false;
		}
		if (levels.Length != 0 && levels[0].GetCount() != 0)
		{
			return false;
		}
		return true;
	}

	[SpecialName]
	internal bool IsDirty()
	{
		return (GetStoredFlags() & ChainFlags.Dirty) != 0;
	}

	[SpecialName]
	internal bool IsRecalcRequested()
	{
		return (GetStoredFlags() & ChainFlags.RecalcRequested) != 0;
	}

	[SpecialName]
	internal bool IsSuspended()
	{
		return (GetStoredFlags() & ChainFlags.Suspended) != 0;
	}

	[SpecialName]
	internal void SetTail(int value)
	{
		tail = value;
	}

	/// <summary>
	/// Maps each pool type to the next wider chain: a column chain's own group Determinant,
	/// otherwise the same kind in the parent group; engine, constant and other types return null.
	/// </summary>
	[SpecialName]
	internal FormulaChain GetParent()
	{
		switch (GetPoolType())
		{
		case PoolType.ColumnDeterminant:
			return group.Determinant;
		case PoolType.WorksheetDeterminant:
			return group.Parent.Determinant;
		case PoolType.WorksheetVolatile:
			return group.Parent.Volatile;
		case PoolType.WorksheetCircular:
			return group.Parent.Circular;
		case PoolType.WorkbookDeterminant:
			return group.Parent.Determinant;
		case PoolType.WorkbookVolatile:
			return group.Parent.Volatile;
		case PoolType.WorkbookCircular:
			return group.Parent.Circular;
		default:
			return null;
		}
	}

	[SpecialName]
	internal ChainGroup GetGroup()
	{
		return group;
	}

	[SpecialName]
	internal PoolType GetPoolType()
	{
		return GetStoredPoolType();
	}

	[SpecialName]
	internal PoolType GetPoolKind()
	{
		return GetStoredPoolType() & PoolType.Circular;
	}

	internal void RequestRecalc()
	{
		SetStoredFlags(GetStoredFlags() | ChainFlags.RecalcRequested);
	}

	/// <summary>
	/// Moves other's main list as one run onto the end of this chain's main list; other's segments
	/// are untouched. other is emptied first, then each moved entry, from its old head to its old
	/// tail, is re-pointed at this chain before linking.
	/// </summary>
	internal void Absorb(FormulaChain other)
	{
		int first = other.head;
		if (first != 0)
		{
			FormulaTable.Entry[] entries = GetEntries();
			int last = other.tail;
			other.SetTail(0);
			other.SetHead(0);
			int current = first;
			while (true)
			{
				entries[current].SetChain(this);
				if (current == last)
				{
					break;
				}
				current = entries[current].GetNext();
			}
			int oldTail = tail;
			if (oldTail != 0)
			{
				entries[oldTail].SetNext(first);
				entries[first].SetPrevious(oldTail);
			}
			else
			{
				head = first;
			}
			tail = last;
			// Sets Dirty without MarkDirty's group check, then notifies through the store's engine
			// cast to ChainGroup.
			SetDirtyFlag();
			((ChainGroup)store.Engine).NotifyChanged();
		}
	}

	/// <summary>
	/// Links entry after the main-list tail, or makes it head and tail of an empty list, then
	/// attaches it with transferred passed through. The entry must already be unlinked from any
	/// list.
	/// </summary>
	internal void Append(int entry, bool transferred)
	{
		FormulaTable.Entry[] entries = GetEntries();
		if (head == 0)
		{
			head = tail = entry;
		}
		else
		{
			entries[tail].SetNext(entry);
			entries[entry].SetPrevious(tail);
			tail = entry;
		}
		entries[entry].Attach(this, entry, transferred);
		MarkDirty();
	}

	/// <summary>
	/// Applies action to each entry in segment-then-main-list order, fetching the entry array again
	/// for each index.
	/// </summary>
	internal void ForEach(EntryAction action)
	{
		ForEachIndex(index => GetEntries()[index].Apply(action));
	}

	/// <summary>
	/// Relies on visitor.Visit advancing or emptying the cursor; a visitor that leaves it unchanged
	/// keeps the loop running.
	/// </summary>
	internal void Visit(Expr.Visitor visitor)
	{
		FormulaTable.Cursor cursor = GetFirst();
		while (!cursor.IsEmpty())
		{
			visitor.Visit(ref cursor);
		}
	}

	/// <summary>
	/// Non-circular pool types, engine ones included, use their group's Circular chain; circular,
	/// constant and any other types return this chain.
	/// </summary>
	internal FormulaChain GetCircularChain()
	{
		FormulaChain chain;
		switch (GetPoolType())
		{
		case PoolType.ColumnDeterminant:
		case PoolType.WorksheetDeterminant:
		case PoolType.WorksheetVolatile:
		case PoolType.WorkbookDeterminant:
		case PoolType.WorkbookVolatile:
		case PoolType.EngineDeterminant:
		case PoolType.EngineVolatile:
			chain = group.Circular;
			break;
		default:
			chain = this;
			break;
		}
		return chain;
	}

	/// <summary>
	/// Climbs both chains until they meet or share a group. The one with the lower pool type is
	/// lifted with GetParent, and equal types lift both; a constant other is replaced by the chain
	/// the owner gives for its store and the table key. In a shared group, differing types give the
	/// higher-ranked chain and equal types give the group's Determinant.
	/// </summary>
	internal FormulaChain FindCommonChain(FormulaChain other, FormulaTable formulas)
	{
		FormulaChain chain = this;
		while (chain != other)
		{
			if (chain.group == other.group)
			{
				if (chain.GetPoolType() != other.GetPoolType())
				{
					chain = GetOuter(chain, other);
					break;
				}
				chain = chain.group.Determinant;
				break;
			}
			if (chain.GetPoolType() < other.GetPoolType())
			{
				chain = chain.GetParent();
			}
			else if (other.GetPoolType() < chain.GetPoolType())
			{
				if (!other.IsConstant())
				{
					other = other.GetParent();
				}
				else
				{
					other = ((ChainProvider)formulas.Owner).GetChain(other.store, formulas.Key);
				}
			}
			else
			{
				chain = chain.GetParent();
				other = other.GetParent();
			}
		}
		return chain;
	}

	/// <summary>
	/// Returns whichever chain has the higher pool type; on a tie second wins.
	/// </summary>
	internal static FormulaChain GetOuter(FormulaChain first, FormulaChain second)
	{
		if (first.GetPoolType() <= second.GetPoolType())
		{
			return second;
		}
		return first;
	}

	/// <summary>
	/// Moves item before position, or to the end when position is empty: reorders within this
	/// chain, or takes it from its owner.
	/// </summary>
	internal void Move(in FormulaTable.Cursor position, in FormulaTable.Cursor item)
	{
		if (item.GetChain() == this)
		{
			Reorder(in position, in item);
			return;
		}
		Transfer(in position, in item);
	}

	/// <summary>
	/// Unlinks the entry from the chain that holds it, splices it just before position's entry,
	/// making it head when that entry had no predecessor, and attaches it with transferred set. The
	/// predecessor link is treated only as 0 or an index, so position is taken to be on the main
	/// list.
	/// </summary>
	internal void Transfer(in FormulaTable.Cursor position, in FormulaTable.Cursor item)
	{
		int entry = item.GetIndex();
		GetEntries()[entry].GetChain().Remove(entry);
		if (!position.IsEmpty())
		{
			int before = position.Locate();
			FormulaTable.Entry[] entries = GetEntries();
			int previous = entries[before].GetPrevious();
			entries[before].SetPrevious(entry);
			entries[entry].SetNext(before);
			entries[entry].SetPrevious(previous);
			if (previous != 0)
			{
				entries[previous].SetNext(entry);
			}
			else
			{
				head = entry;
			}
			entries[entry].Attach(this, entry, true);
			return;
		}
		Append(entry, true);
	}

	/// <summary>
	/// Does nothing when item and position are the same; otherwise unlinks the entry, fixing head
	/// or tail if it sat at an end, relinks it before position and touches it. An empty position
	/// sends it to the end through Remove and Append.
	/// </summary>
	internal void Reorder(in FormulaTable.Cursor position, in FormulaTable.Cursor item)
	{
		int entry = item.GetIndex();
		if (!position.IsEmpty())
		{
			if (!item.IsSame(in position))
			{
				int before = position.Locate();
				FormulaTable.Entry[] entries = GetEntries();
				int next = entries[entry].GetNext();
				int previous = entries[entry].GetPrevious();
				if (previous != 0)
				{
					entries[previous].SetNext(next);
				}
				else
				{
					head = next;
				}
				if (next != 0)
				{
					entries[next].SetPrevious(previous);
				}
				else
				{
					tail = previous;
				}
				previous = entries[before].GetPrevious();
				entries[before].SetPrevious(entry);
				if (previous != 0)
				{
					entries[previous].SetNext(entry);
				}
				else
				{
					head = entry;
				}
				entries[entry].SetNext(before);
				entries[entry].SetPrevious(previous);
				entries[entry].Touch(entry);
			}
		}
		else
		{
			Remove(entry);
			Append(entry, false);
		}
	}

	/// <summary>
	/// Removes entry from its list and starts a new single-entry segment for it at level. levels
	/// grows to at least level + 1, doubling when that is larger, capped at 256: length 0 with
	/// level 2 becomes 3, length 4 with level 5 becomes 8.
	/// </summary>
	internal void AddToLevel(int level, int entry)
	{
		Remove(entry);
		int count = levels.Length;
		if (level >= count)
		{
			Array.Resize<Segment.Bucket>(ref levels, Math.Min(Math.Max(level + 1, levels.Length * 2), 256));
			while (count < levels.Length)
			{
				// New buckets get the shared empty segment array, since Add reads segments.Length
				// and a default bucket holds null.
				levels[count++].Reset();
			}
		}
		levels[level].Add(this, level, entry);
	}

	/// <summary>
	/// Places entry right after after, in after's run, and attaches it at the given level.
	/// </summary>
	internal void InsertInLevel(int level, int entry, int after)
	{
		Remove(entry);
		FormulaTable.Entry[] entries = GetEntries();
		int next = entries[after].GetNext();
		entries[entry].SetPrevious(after);
		entries[entry].SetNext(next);
		// A negative next means `after` ended a segment, so that segment's tail moves to the new
		// entry; a next of 0 means `after` was the main-list tail.
		if (next > 0)
		{
			entries[next].SetPrevious(entry);
		}
		else if (next != 0)
		{
			levels[level].GetSegments()[-next].Tail = entry;
		}
		else
		{
			tail = entry;
		}
		entries[after].SetNext(entry);
		entries[entry].Attach(this, level);
	}

	/// <summary>
	/// Returns the highest level index whose bucket has segments, or -1 when none has; with no
	/// levels the loop reaches -1 at once.
	/// </summary>
	internal int GetTopLevel()
	{
		int level = levels.Length;
		do
		{
			level--;
		}
		while (level >= 0 && levels[level].GetCount() == 0);
		return level;
	}

	/// <summary>
	/// Moves entry just before before. entry is taken to have a predecessor, since its previous
	/// link is written through directly; a next of 0 moves tail back to that predecessor.
	/// </summary>
	internal void MoveBefore(int before, int entry)
	{
		FormulaTable.Entry[] entries = GetEntries();
		int previous = entries[entry].GetPrevious();
		int next = entries[entry].GetNext();
		entries[previous].SetNext(next);
		if (next != 0)
		{
			entries[next].SetPrevious(previous);
		}
		else
		{
			tail = previous;
		}
		previous = entries[before].GetPrevious();
		entries[before].SetPrevious(entry);
		if (previous != 0)
		{
			entries[previous].SetNext(entry);
		}
		else
		{
			head = entry;
		}
		entries[entry].SetNext(before);
		entries[entry].SetPrevious(previous);
	}

	/// <summary>
	/// Empties the segments of each level and the main list without detaching entries, then keeps
	/// only the lowest three flag bits.
	/// </summary>
	internal void Clear()
	{
		for (int level = 0; level < levels.Length; level++)
		{
			ref Segment.Bucket bucket = ref levels[level];
			for (int segment = 1; segment < bucket.GetCount(); segment++)
			{
				bucket.GetSegments()[segment].Clear();
			}
			bucket.SetCount(0);
		}
		head = tail = 0;
		flags = (byte)((int)GetFlags() & 7);
	}

	/// <summary>
	/// Visits segment entries first with their level and slot, then main-list entries with level 0
	/// and slot 0. Unlike ForEachSegment it scans every level even past an empty one; a segment
	/// walk stops at the negative end link.
	/// </summary>
	internal void ForEachEntry(EntryVisitor visitor)
	{
		FormulaTable.Entry[] entries = GetEntries();
		for (int level = 0; level < levels.Length; level++)
		{
			ref Segment.Bucket bucket = ref levels[level];
			for (int segment = 1; segment < bucket.GetCount(); segment++)
			{
				int index = bucket.GetSegments()[segment].Head;
				while (index > 0)
				{
					ref FormulaTable.Entry entry = ref entries[index];
					visitor.Invoke(ref entry, index, level, segment);
					index = entry.GetNext();
				}
			}
		}
		int current = GetHead();
		while (current != 0)
		{
			ref FormulaTable.Entry mainEntry = ref entries[current];
			visitor.Invoke(ref mainEntry, current, 0, 0);
			current = mainEntry.GetNext();
		}
	}

	/// <summary>
	/// Non-constant chains are consolidated first so segment entries also lie on the main list; the
	/// walk then removes each main-list entry of sheet. next is read before Remove because Remove
	/// detaches the entry.
	/// </summary>
	internal void RemoveSheet(SheetData sheet)
	{
		if (!IsConstant())
		{
			Consolidate(false);
		}
		FormulaTable.Entry[] entries = GetEntries();
		int next;
		for (int index = GetHead(); index != 0; index = next)
		{
			next = entries[index].GetNext();
			if (entries[index].GetSheetData() == sheet)
			{
				Remove(index);
			}
		}
	}

	/// <summary>
	/// Pulls the cursor's entry out of its current chain and appends it here marked as transferred.
	/// </summary>
	internal void TakeOver(FormulaTable.Cursor cursor)
	{
		int entry = cursor.GetIndex();
		GetEntries()[entry].GetChain().Remove(entry);
		Append(entry, true);
	}

	/// <summary>
	/// Moves the cursor's entry to the end of this chain; Append gets transferred false.
	/// </summary>
	internal void MoveToEnd(FormulaTable.Cursor cursor)
	{
		int entry = cursor.GetIndex();
		Remove(entry);
		Append(entry, false);
	}

	internal void Remove(FormulaTable.Cursor cursor)
	{
		Remove(cursor.GetIndex());
	}

	/// <summary>
	/// An offset of 1 means the cursor's own entry; otherwise the cursor is located and skips
	/// offset - 1 entries. Example: offset 3 removes the entry two places after the cursor's.
	/// </summary>
	internal void Remove(FormulaTable.Cursor cursor, int offset)
	{
		if (offset == 1)
		{
			Remove(cursor.GetIndex());
			return;
		}
		cursor.Locate();
		cursor.Skip(offset - 1);
		Remove(cursor.GetCurrentIndex());
	}

	/// <summary>
	/// Links entry right after after, in after's run and level. A next of 0 makes entry the
	/// main-list tail; a negative next means after closed a segment, so entry takes over that
	/// segment's tail and its end link. Touch runs only when touch is set.
	/// </summary>
	internal void InsertAfter(int entry, int after, bool touch, bool transferred)
	{
		FormulaTable.Entry[] entries = GetEntries();
		entries[entry].SetPrevious(after);
		int next = entries[after].GetNext();
		byte level = entries[after].Level;
		if (next == 0)
		{
			tail = entry;
		}
		else if (next > 0)
		{
			entries[entry].SetNext(next);
			entries[next].SetPrevious(entry);
		}
		else
		{
			levels[level].GetSegments()[-next].Tail = entry;
			entries[entry].SetNext(next);
		}
		entries[after].SetNext(entry);
		entries[entry].Attach(this, transferred, level);
		if (touch)
		{
			entries[entry].Touch(entry);
		}
	}

	/// <summary>
	/// Mirror of InsertAfter: a previous of 0 makes entry the main-list head, and a negative
	/// previous means before opened a segment, so entry becomes that segment's head and carries its
	/// start link.
	/// </summary>
	internal void InsertBefore(int entry, int before, bool touch, bool transferred)
	{
		FormulaTable.Entry[] entries = GetEntries();
		entries[entry].SetNext(before);
		int previous = entries[before].GetPrevious();
		int level = entries[before].Level;
		if (previous == 0)
		{
			head = entry;
		}
		else if (previous > 0)
		{
			entries[entry].SetPrevious(previous);
			entries[previous].SetNext(entry);
		}
		else
		{
			levels[level].GetSegments()[-previous].Head = entry;
			entries[entry].SetPrevious(previous);
		}
		entries[before].SetPrevious(entry);
		entries[entry].Attach(this, transferred, level);
		if (touch)
		{
			entries[entry].Touch(entry);
		}
	}

	/// <summary>
	/// Unlinks entry by the sign of each link: positive is a neighbour, negative is a segment end
	/// in the entry's level, 0 is a main-list end. Detach runs last.
	/// </summary>
	internal void Remove(int entry)
	{
		FormulaTable.Entry[] entries = GetEntries();
		int next = entries[entry].GetNext();
		int previous = entries[entry].GetPrevious();
		// The AND of two ints is negative only when both are, that is, entry is a segment's only
		// member. Removing it in place would set that segment's Head to -slot rather than 0, so
		// the chain is consolidated first and the links, now on the main list, are read again.
		if ((next & previous) < 0)
		{
			Consolidate(false);
			next = entries[entry].GetNext();
			previous = entries[entry].GetPrevious();
		}
		if (previous > 0)
		{
			entries[previous].SetNext(next);
		}
		else if (previous != 0)
		{
			levels[entries[entry].Level].GetSegments()[-previous].Head = next;
		}
		else
		{
			head = next;
		}
		if (next > 0)
		{
			entries[next].SetPrevious(previous);
		}
		else if (next != 0)
		{
			levels[entries[entry].Level].GetSegments()[-next].Tail = previous;
		}
		else
		{
			tail = previous;
		}
		entries[entry].Detach();
	}

	/// <summary>
	/// Each ClearBit method clears the ChainFlags bit of the value in its name and keeps the rest.
	/// </summary>
	internal void ClearBit64()
	{
		SetStoredFlags(GetStoredFlags() & ~(ChainFlags)64);
	}

	internal void ClearBit16()
	{
		SetStoredFlags(GetStoredFlags() & ~(ChainFlags)16);
	}

	internal void ClearBit32()
	{
		SetStoredFlags(GetStoredFlags() & ~(ChainFlags)32);
	}

	internal void ClearBit128()
	{
		SetStoredFlags(GetStoredFlags() & ~(ChainFlags)128);
	}

	internal void ClearBit8()
	{
		SetStoredFlags(GetStoredFlags() & ~(ChainFlags)8);
	}

	/// <summary>
	/// Enqueues the head of each segment at level, clearing bit 16 first; returns false when the
	/// level doesn't exist or has no segments.
	/// </summary>
	internal bool EnqueueLevel(CalcEngine engine, int level)
	{
		if (level < levels.Length)
		{
			int count = levels[level].GetCount();
			if (count != 0)
			{
				Segment[] segments = levels[level].GetSegments();
				ClearBit16();
				for (int segment = 1; segment < count; segment++)
				{
					engine.Enqueue(this, segments[segment].Head);
				}
				return true;
			}
		}
		return false;
	}

	internal void Mark()
	{
		SetStoredFlags(GetStoredFlags() | ChainFlags.Marked);
	}

	/// <summary>
	/// Sets Changed and Dirty and clears bit 16 in one write; unlike MarkDirty it does not notify
	/// the group.
	/// </summary>
	internal void MarkChangedAndDirty()
	{
		SetStoredFlags((GetStoredFlags() | ChainFlags.Changed | ChainFlags.Dirty) & ~(ChainFlags)16);
	}

	internal void MarkChanged()
	{
		SetStoredFlags((GetStoredFlags() | ChainFlags.Changed) & ~(ChainFlags)16);
	}

	/// <summary>
	/// Marks this chain's entries dirty, then has the group invalidate by this chain's pool type;
	/// consolidate goes to both.
	/// </summary>
	internal void Invalidate(bool consolidate)
	{
		InvalidateAll(consolidate);
		if (group != null)
		{
			group.Invalidate(GetStoredPoolType(), consolidate);
		}
	}

	internal void RequestRecalcAndNotify()
	{
		RequestRecalc();
		if (group != null)
		{
			group.RequestRecalc();
		}
	}

	/// <summary>
	/// Sets Dirty and notifies the group only while the group does not report itself notified.
	/// </summary>
	internal void MarkDirty()
	{
		SetStoredFlags(GetStoredFlags() | ChainFlags.Dirty);
		if (group != null && !group.IsNotified())
		{
			group.NotifyChanged();
		}
	}

	/// <summary>
	/// Passes each segment's Head and Tail, then the main list's, by reference so the visitor can
	/// relink them in place. Stops at the first level with no segments; the main list is skipped
	/// when empty.
	/// </summary>
	internal void ForEachSegment(SegmentVisitor visitor)
	{
		for (int level = 0; level < levels.Length; level++)
		{
			int count = levels[level].GetCount();
			if (count == 0)
			{
				break;
			}
			for (int segment = 1; segment < count; segment++)
			{
				ref Segment current = ref levels[level].GetSegments()[segment];
				visitor.Invoke(ref current.Head, ref current.Tail);
			}
		}
		if (head != 0)
		{
			visitor.Invoke(ref head, ref tail);
		}
	}

	/// <summary>
	/// Calls action for each index, segments first, then the main list. Segment walks are do-while
	/// and stop at the first link that is not positive, so each listed segment must hold an entry.
	/// </summary>
	internal void ForEachIndex(Action<int> action)
	{
		FormulaTable.Entry[] entries = GetEntries();
		for (int level = 0; level < levels.Length; level++)
		{
			int count = levels[level].GetCount();
			if (count == 0)
			{
				break;
			}
			for (int segment = 1; segment < count; segment++)
			{
				int index = levels[level].GetSegments()[segment].Head;
				do
				{
					action.Invoke(index);
					index = entries[index].GetNext();
				}
				while (index > 0);
			}
		}
		int current = head;
		while (current != 0)
		{
			action.Invoke(current);
			current = entries[current].GetNext();
		}
	}

	/// <summary>
	/// Sets Dirty only, without notifying the group.
	/// </summary>
	internal void SetDirtyFlag()
	{
		SetStoredFlags(GetStoredFlags() | ChainFlags.Dirty);
	}

	/// <summary>
	/// Clears bit 128 and invalidates without consolidating, only when a recalculation was
	/// requested.
	/// </summary>
	internal void ProcessRecalcRequest()
	{
		if (IsRecalcRequested())
		{
			ClearBit128();
			Invalidate(false);
		}
	}

	/// <summary>
	/// Returns at once when Dirty and AllDirty are both set. Otherwise sets both, clears bit 128
	/// and marks each entry dirty, segments level by level up to the first empty level, then the
	/// main list.
	/// </summary>
	internal void InvalidateAll(bool consolidate)
	{
		if (consolidate)
		{
			Consolidate(false);
		}
		if ((GetStoredFlags() & (ChainFlags.Dirty | ChainFlags.AllDirty)) != (ChainFlags.Dirty | ChainFlags.AllDirty))
		{
			SetStoredFlags(GetStoredFlags() | (ChainFlags.Dirty | ChainFlags.AllDirty));
			ClearBit128();
			FormulaTable.Entry[] entries = GetEntries();
			for (int level = 0; level < levels.Length; level++)
			{
				int count = levels[level].GetCount();
				if (count == 0)
				{
					break;
				}
				for (int segment = 1; segment < count; segment++)
				{
					InvalidateSegment(entries, levels[level].GetSegments()[segment].Head);
				}
			}
			if (head != 0)
			{
				InvalidateList(entries, head);
			}
		}
	}

	/// <summary>
	/// Segment runs end at a negative link, so the walk stops at the first link that is not
	/// positive.
	/// </summary>
	private static void InvalidateSegment(FormulaTable.Entry[] entries, int index)
	{
		do
		{
			index = entries[index].MarkDirtyAndGetNext();
		}
		while (index > 0);
	}

	/// <summary>
	/// Main-list runs end at 0, so only a 0 link stops this walk; index must be nonzero.
	/// </summary>
	internal static void InvalidateList(FormulaTable.Entry[] entries, int index)
	{
		do
		{
			index = entries[index].MarkDirtyAndGetNext();
		}
		while (index != 0);
	}

	/// <summary>
	/// Consolidates so all entries are on the main list, then rebinds each expression that asks for
	/// it. If rebinding flips the array-formula flag and the result is not an array, an unwrapped
	/// expression is wrapped in an interned WrapperNode and a wrapped one is replaced by its first
	/// child. Rebound entries, and volatile ones in pools ranked below EngineDeterminant, get their
	/// value reset, their cell marked dirty and the chain's Dirty bit set.
	/// </summary>
	internal void RebindExpressions()
	{
		Consolidate(false);
		FormulaTable.Entry[] entries = GetEntries();
		CalcEngine engine = store.Engine;
		int index = GetHead();
		while (index != 0)
		{
			Expr.Node expression = entries[index].GetExpression();
			bool changed = false;
			if (expression.NeedsRebind())
			{
				Expr.NodeFlags oldFlags = expression.GetFlags();
				expression.Rebind(engine);
				if (((oldFlags ^ expression.GetFlags()) & Expr.NodeFlags.ArrayFormula) != 0 && !Expr.Node.IsArrayResult(expression.GetResultType()))
				{
					if ((oldFlags & Expr.NodeFlags.Wrapped) == 0)
					{
						expression = engine.Intern(new Expr.WrapperNode(expression));
					}
					else
					{
						expression = expression[0];
					}
					entries[index].SetExpression(expression);
				}
				changed = true;
			}
			else if (GetPoolType() < PoolType.EngineDeterminant && expression.IsVolatile())
			{
				changed = true;
			}
			if (changed)
			{
				entries[index].ResetValue();
				entries[index].GetSheet().MarkDirty(entries[index].GetCell(), true);
				if (!IsDirty())
				{
					SetDirtyFlag();
				}
			}
			index = entries[index].GetNext();
		}
	}

	[SpecialName]
	private PoolType GetStoredPoolType()
	{
		return (PoolType)poolType;
	}

	[SpecialName]
	private ChainFlags GetStoredFlags()
	{
		return (ChainFlags)flags;
	}

	[SpecialName]
	private void SetStoredFlags(ChainFlags value)
	{
		flags = (byte)value;
	}

	/// <summary>
	/// A run of entries in one level slot, given by its first and last indices; a Head of 0 means
	/// the slot is empty.
	/// </summary>
	internal struct Segment
	{
		internal int Head;

		internal int Tail;

		[SpecialName]
		internal bool IsEmpty()
		{
			return Head == 0;
		}

		internal void Clear()
		{
			Head = Tail = 0;
		}

		/// <summary>
		/// Clears the level of each entry up to the negative end link, appends the run to the list
		/// given by listHead and listTail, and ends that list with 0. The run's negative start and
		/// end links are replaced by real links or 0, and the segment is left empty.
		/// </summary>
		internal void Flush(FormulaTable.Entry[] entries, ref int listHead, ref int listTail)
		{
			int current = Head;
			do
			{
				entries[current].ClearLevel();
				current = entries[current].GetNext();
			}
			while (current > 0);
			if (listHead != 0)
			{
				entries[listTail].SetNext(Head);
				entries[Head].SetPrevious(listTail);
			}
			else
			{
				listHead = Head;
				entries[listHead].SetPrevious(0);
			}
			listTail = Tail;
			entries[listTail].SetNext(Head = Tail = 0);
		}

		/// <summary>
		/// Makes entry the sole member of the segment in slot, with both links set to -slot so
		/// walks and unlinks can tell a segment end from the main list's 0.
		/// </summary>
		internal void Start(FormulaChain chain, int level, int slot, int entry)
		{
			FormulaTable.Entry[] entries = chain.GetEntries();
			Head = Tail = entry;
			entries[entry].SetNext(-slot);
			entries[entry].SetPrevious(-slot);
			entries[entry].Attach(chain, level);
		}

		/// <summary>
		/// Segments of one level; slot 0 stays unused so -slot is never 0, and count - 1 is the
		/// last slot in use.
		/// </summary>
		internal struct Bucket
		{
			private int count;

			private Segment[] segments;

			private static Segment[] EmptySegments = new Segment[0];

			[SpecialName]
			internal int GetCount()
			{
				return count;
			}

			[SpecialName]
			internal void SetCount(int value)
			{
				count = value;
			}

			[SpecialName]
			internal Segment[] GetSegments()
			{
				return segments;
			}

			internal void Add(FormulaChain chain, int level, int entry)
			{
				// The first Add on an empty bucket takes slot 1 and sets count to 2. The array
				// grows to the larger of count and twice its length: 0 becomes 2 on the first add,
				// 2 becomes 4 on the second.
				int slot = count++;
				if (slot == 0)
				{
					slot = 1;
					count = 2;
				}
				if (slot >= segments.Length)
				{
					Array.Resize<Segment>(ref segments, Math.Max(count, segments.Length * 2));
				}
				segments[slot].Start(chain, level, slot, entry);
			}

			/// <summary>
			/// Gives the bucket the shared empty array without touching count; Array.Resize in Add
			/// allocates a new array, so the shared one stays empty.
			/// </summary>
			internal void Reset()
			{
				segments = EmptySegments;
			}

			/// <summary>
			/// Calls are compiled only in DEBUG builds, and the body is empty.
			/// </summary>
			[Conditional("DEBUG")]
			internal void Validate()
			{
			}
		}
	}
}
