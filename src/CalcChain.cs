/*
 * Keeps an ordered list of formula cell links for calculation, stored as indices into a shared
 * ChainLink array taken from the store, where 0 means no link. Each chain has a main doubly linked
 * list (head and tail) and, per generation, slot lists of short sublists whose end links hold the
 * negated slot position instead of 0. AddToSlot and InsertInSlot put nodes into slots, and
 * MergeSlots folds every sublist, generation by generation, in front of the main list; RemoveAll
 * and RefreshFormulas merge first so one main-list walk reaches every node. Chains are ordered by
 * kind, then order, and MergeChain, GetParentChain and FindCommon climb through the owner groups'
 * Primary, Shadowed and Circular chains. A flags byte tracks dirty and pending state, and
 * MarkDirty pushes dirtiness to the owner group.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

internal class CalcChain
{
	/// <summary>
	/// Bounds of one sublist: its first and last link indices, both 0 when empty. The sublist's end
	/// links carry the negated position of this Slot in its SlotList, which is how Remove and the
	/// insert methods find the Slot to update.
	/// </summary>
	internal struct Slot
	{
		/// <summary>
		/// Slots for one generation. Position 0 of items is kept unused so every live Slot sits at
		/// 1 or more and its negated position is a negative link; count is therefore 0 or one more
		/// than the number of Slots.
		/// </summary>
		internal struct SlotList
		{
			private int count;

			private Slot[] items;

			/// <summary>
			/// Shared zero-length array installed by Reset, so Add can read items.Length before
			/// anything is allocated.
			/// </summary>
			private static Slot[] emptyItems = new Slot[0];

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
			internal Slot[] GetItems()
			{
				return items;
			}

			internal void Add(CalcChain chain, int generation, int index)
			{
				// Position 0 is reserved on first use: count goes from 0 to 2 and the new Slot
				// lands at 1. Growth doubles, or jumps to count if that is larger: from the empty
				// array the length becomes Max(2, 0) = 2, and with length 2 and count 3 it becomes
				// 4.
				int slot = count++;
				if (slot == 0)
				{
					slot = 1;
					count = 2;
				}
				if (slot >= items.Length)
				{
					Array.Resize(ref items, Math.Max(count, items.Length * 2));
				}
				items[slot].Init(chain, generation, slot, index);
			}

			/// <summary>
			/// Only swaps in the shared empty array; count is left as it is.
			/// </summary>
			internal void Reset()
			{
				items = emptyItems;
			}

			[Conditional("DEBUG")]
			internal void AssertValid()
			{
			}
		}

		internal int first;

		internal int last;

		[SpecialName]
		internal bool IsEmpty()
		{
			return first == 0;
		}

		internal void Reset()
		{
			first = (last = 0);
		}

		/// <summary>
		/// Moves this sublist onto the end of the list given by head and tail, then empties the
		/// Slot. The walk calls JoinMainList on each node and stops after the last one, whose child
		/// link is the negative slot marker. The new tail's child link is then set to 0, and the
		/// assignment first = (last = 0) both clears the Slot and supplies that 0.
		/// </summary>
		internal void Splice(CellColumn.ChainLink[] links, ref int head, ref int tail)
		{
			int index = first;
			int next;
			do
			{
				links[index].JoinMainList();
				next = links[index].GetChildLink();
				index = next;
			}
			while (next > 0);
			if (head != 0)
			{
				links[tail].SetChildLink(first);
				links[first].SetParentLink(tail);
			}
			else
			{
				head = first;
				links[head].SetParentLink(0);
			}
			tail = last;
			links[tail].SetChildLink(first = (last = 0));
		}

		/// <summary>
		/// Starts a one-node sublist at position slotIndex: both links of the node become
		/// -slotIndex (position 3 gives -3 and -3), and the node is tagged with this chain and
		/// generation.
		/// </summary>
		internal void Init(CalcChain chain, int generation, int slotIndex, int index)
		{
			CellColumn.ChainLink[] links = chain.GetLinks();
			first = (last = index);
			links[index].SetChildLink(-slotIndex);
			links[index].SetParentLink(-slotIndex);
			links[index].SetSource(chain, generation);
		}
	}

	private byte flags;

	private readonly byte kind;

	/// <summary>
	/// Secondary sort key for CompareTo; as a ushort it keeps only the low 16 bits of the
	/// constructor's order, so 70000 becomes 4464.
	/// </summary>
	private readonly ushort order;

	/// <summary>
	/// Index of the first main-list link, 0 when the main list is empty; tail holds the last one.
	/// </summary>
	private int head;

	private int tail;

	private ChainGroup owner;

	private 꼖 store;

	/// <summary>
	/// Slot lists indexed by generation. MergeSlots, ForEach, ForEachRange and IsEmptyNode stop at
	/// the first list whose count is 0, so generations in use are expected to start at 0 without
	/// gaps.
	/// </summary>
	internal Slot.SlotList[] slots = emptySlots;

	private static Slot.SlotList[] emptySlots;

	internal static readonly CalcChain[] emptyNodes;

	internal CalcChain(꼖 store, ChainGroup owner, CalcChainKind kind, ChainFlags flags, int order)
	{
		this.store = store;
		this.owner = owner;
		this.kind = (byte)kind;
		this.flags = (byte)flags;
		this.order = (ushort)order;
		head = (tail = 0);
	}

	[SpecialName]
	internal bool HasBitOne()
	{
		return (ReadFlags() & ChainFlags.None) != 0;
	}

	[SpecialName]
	internal ChainFlags GetFlags()
	{
		return ReadFlags();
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
	internal CellColumn.ChainLink[] GetLinks()
	{
		return store.GetChains();
	}

	[Conditional("DEBUG")]
	internal void AssertState(bool value)
	{
	}

	/// <summary>
	/// Folds all slot sublists, in generation then position order, into one list placed in front of
	/// the existing main list: generation 0 holding sublists A and B plus a main list M gives A, B,
	/// M. Each slot list's count is set to 0 once consumed. The count check is repeated inside the
	/// try because another thread may have merged between the first check and taking the lock.
	/// </summary>
	internal void MergeSlots(bool synchronize = false)
	{
		if (slots.Length == 0 || slots[0].GetCount() == 0)
		{
			return;
		}
		if (synchronize)
		{
			// Locks on the chain instance itself; the finally releases it only when it was taken.
			Monitor.Enter(this);
		}
		try
		{
			CellColumn.ChainLink[] links = GetLinks();
			int count = slots[0].GetCount();
			if (count == 0)
			{
				return;
			}
			int mergedHead = 0;
			int mergedTail = 0;
			int slot = 0;
			// Starts at position 1 because position 0 of each SlotList is unused.
			int item = 1;
			while (true)
			{
				slots[slot].GetItems()[item].Splice(links, ref mergedHead, ref mergedTail);
				if (++item == count)
				{
					slots[slot].SetCount(0);
					if (++slot == slots.Length)
					{
						break;
					}
					if ((count = slots[slot].GetCount()) == 0)
					{
						break;
					}
					item = 1;
				}
			}
			// The old main list is linked behind the merged nodes; at least one sublist was
			// spliced, so mergedTail is a real link.
			links[mergedTail].SetChildLink(head);
			int index = head;
			if (index != 0)
			{
				links[index].SetParentLink(mergedTail);
				// Old main-list nodes get level 0; when there was no main list, the merged tail
				// becomes the chain's tail.
				do
				{
					links[index].SetLevel(0);
					index = links[index].GetChildLink();
				}
				while (index != 0);
			}
			else
			{
				tail = mergedTail;
			}
			head = mergedHead;
			MarkDirty();
		}
		finally
		{
			if (synchronize)
			{
				Monitor.Exit(this);
			}
		}
	}

	internal void MergeUpTo(CalcChain target, bool synchronize = false)
	{
		MergeChain(this, target, synchronize);
	}

	/// <summary>
	/// Turns the starting chain's kind into a step from 0 to 8, then merges, step by step, the
	/// chains reached from it: remainder 0 takes Primary (of the own owner at step 0, otherwise of
	/// the current owner's Parent), remainder 1 takes the current owner's Shadowed and remainder 2
	/// its Circular. The walk stops after merging target or after step 8. A WorksheetVolatile chain
	/// starts at step 2, so owner.Circular is merged first, then the parent group's Primary, and so
	/// on. Kinds not listed merge nothing.
	/// </summary>
	private static void MergeChain(CalcChain chain, CalcChain target, bool synchronize = false)
	{
		int step;
		switch (chain.GetKind())
		{
		case CalcChainKind.ColumnDeterminant:
			step = 0;
			break;
		case CalcChainKind.WorksheetDeterminant:
			step = 1;
			break;
		case CalcChainKind.WorksheetVolatile:
			step = 2;
			break;
		case CalcChainKind.WorksheetCircular:
			step = 3;
			break;
		case CalcChainKind.WorkbookDeterminant:
			step = 4;
			break;
		case CalcChainKind.WorkbookVolatile:
			step = 5;
			break;
		case CalcChainKind.WorkbookCircular:
			step = 6;
			break;
		case CalcChainKind.EngineDeterminant:
			step = 7;
			break;
		case CalcChainKind.EngineVolatile:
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
				chain = (step == 0) ? chain.owner.Primary : chain.owner.Parent.Primary;
				break;
			case 1:
				chain = chain.owner.Shadowed;
				break;
			default:
				chain = chain.owner.Circular;
				break;
			}
			chain.MergeSlots(synchronize);
			if (chain == target)
			{
				break;
			}
		}
	}

	/// <summary>
	/// After a merge the slot sublists come before the main list, so when any slot is in use the
	/// first node is generation 0, position 1; otherwise it is head. With neither, the empty
	/// navigator is returned.
	/// </summary>
	[SpecialName]
	internal CellColumn.Navigator GetFirstCursor()
	{
		int index = head;
		if (slots.Length != 0 && slots[0].GetCount() != 0)
		{
			index = slots[0].GetItems()[1].first;
		}
		if (index != 0)
		{
			return store.GetChains()[index].ToCursor();
		}
		return CellColumn.Navigator.GetEmpty();
	}

	[SpecialName]
	internal bool HasBitSeven()
	{
		return (ReadFlags() & ChainFlags.Marked) != 0;
	}

	[SpecialName]
	internal bool HasBitEight()
	{
		return (ReadFlags() & ChainFlags.Circular) != 0;
	}

	[SpecialName]
	internal bool IsRoot()
	{
		return ReadKind() == CalcChainKind.Constant;
	}

	[SpecialName]
	internal bool HasBitThree()
	{
		return (ReadFlags() & ChainFlags.Determinant) != 0;
	}

	[SpecialName]
	internal bool HasBitFour()
	{
		return (ReadFlags() & ChainFlags.AllDirty) != 0;
	}

	[SpecialName]
	internal bool HasBitFive()
	{
		return (ReadFlags() & ChainFlags.Changed) != 0;
	}

	/// <summary>
	/// Checks only slot list 0, relying on slots being filled from generation 0 upward.
	/// </summary>
	[SpecialName]
	internal bool IsEmptyNode()
	{
		if (head != 0)
		{
			return false;
		}
		if (slots.Length != 0 && slots[0].GetCount() != 0)
		{
			return false;
		}
		return true;
	}

	[SpecialName]
	internal bool HasBitTwo()
	{
		return (ReadFlags() & ChainFlags.Dirty) != 0;
	}

	[SpecialName]
	internal bool HasBitSix()
	{
		return (ReadFlags() & ChainFlags.RecalcRequested) != 0;
	}

	[SpecialName]
	internal bool HasBitZero()
	{
		return (ReadFlags() & ChainFlags.Volatile) != 0;
	}

	[SpecialName]
	internal bool IsBitOneSet()
	{
		return (ReadFlags() & ChainFlags.None) != 0;
	}

	[SpecialName]
	internal int GetTail()
	{
		return tail;
	}

	[SpecialName]
	internal void SetTail(int value)
	{
		tail = value;
	}

	/// <summary>
	/// The main list is last in merged order, so a non-zero tail wins; otherwise the last Slot of
	/// the highest used generation supplies the end.
	/// </summary>
	[SpecialName]
	internal CellColumn.Navigator GetLastCursor()
	{
		if (tail != 0)
		{
			return GetLinks()[tail].ToEndCursor();
		}
		if (slots.Length != 0 && slots[0].GetCount() != 0)
		{
			int slot = GetLastUsedSlot();
			int last = slots[slot].GetCount() - 1;
			return GetLinks()[slots[slot].GetItems()[last].last].ToEndCursor();
		}
		return CellColumn.Navigator.GetEmpty();
	}

	/// <summary>
	/// A ColumnDeterminant maps to its own group's Primary; the other listed kinds map to the
	/// matching chain of the owner's Parent. Every other kind, including both engine kinds, returns
	/// null.
	/// </summary>
	[SpecialName]
	internal CalcChain GetParentChain()
	{
		switch (GetKind())
		{
		case CalcChainKind.ColumnDeterminant:
			return owner.Primary;
		case CalcChainKind.WorksheetDeterminant:
			return owner.Parent.Primary;
		case CalcChainKind.WorksheetVolatile:
			return owner.Parent.Shadowed;
		case CalcChainKind.WorksheetCircular:
			return owner.Parent.Circular;
		case CalcChainKind.WorkbookDeterminant:
			return owner.Parent.Primary;
		case CalcChainKind.WorkbookVolatile:
			return owner.Parent.Shadowed;
		case CalcChainKind.WorkbookCircular:
			return owner.Parent.Circular;
		default:
			return null;
		}
	}

	[SpecialName]
	internal ChainGroup GetOwner()
	{
		return owner;
	}

	[SpecialName]
	internal CalcChainKind GetKindGroup()
	{
		return ReadKind() & CalcChainKind.ScopeMask;
	}

	[SpecialName]
	internal CalcChainKind GetKind()
	{
		return ReadKind();
	}

	[SpecialName]
	internal CalcChainKind GetKindClass()
	{
		return ReadKind() & CalcChainKind.Circular;
	}

	internal void SetBitSix()
	{
		SetFlags(ReadFlags() | ChainFlags.RecalcRequested);
	}

	internal void SetBitFive()
	{
		SetFlags(ReadFlags() | ChainFlags.Changed);
	}

	/// <summary>
	/// Unlinks index from the main list and appends it after the current tail; it reads only
	/// main-list links and does not handle negative slot markers.
	/// </summary>
	internal void MoveToEnd(int index)
	{
		CellColumn.ChainLink[] links = GetLinks();
		int next = links[index].GetChildLink();
		int previous = links[index].GetParentLink();
		if (previous != 0)
		{
			links[previous].SetChildLink(next);
		}
		else
		{
			head = next;
		}
		links[next].SetParentLink(previous);
		links[tail].SetChildLink(index);
		links[index].SetParentLink(tail);
		links[index].SetChildLink(0);
		tail = index;
	}

	/// <summary>
	/// Takes over the other chain's whole main list, leaving its slots untouched and its head and
	/// tail at 0. Every moved node is retagged to this chain before the list is linked after this
	/// chain's tail; the chain is then flagged dirty and MarkDirtyToRoot runs on store.calcEngine
	/// as a ChainGroup.
	/// </summary>
	internal void AppendFrom(CalcChain other)
	{
		int first = other.head;
		if (first == 0)
		{
			return;
		}
		CellColumn.ChainLink[] links = GetLinks();
		int last = other.tail;
		other.SetTail(0);
		other.SetHead(0);
		int index = first;
		while (true)
		{
			links[index].SetSource(this);
			if (index == last)
			{
				break;
			}
			index = links[index].GetChildLink();
		}
		int oldTail = tail;
		if (oldTail != 0)
		{
			links[oldTail].SetChildLink(first);
			links[first].SetParentLink(oldTail);
		}
		else
		{
			head = first;
		}
		tail = last;
		SetDirtyFlag();
		((ChainGroup)store.calcEngine).MarkDirtyToRoot();
	}

	/// <summary>
	/// Adds index at the end of the main list, or as its only node when head is 0, then passes it
	/// to 뽔 with the dirty argument and marks the chain dirty.
	/// </summary>
	internal void Append(int index, bool dirty)
	{
		CellColumn.ChainLink[] links = GetLinks();
		if (head == 0)
		{
			head = (tail = index);
		}
		else
		{
			links[tail].SetChildLink(index);
			links[index].SetParentLink(tail);
			tail = index;
		}
		links[index].뽔(this, index, dirty);
		MarkDirty();
	}

	[Conditional("ALWAYSASSERTVALID")]
	internal void AssertCursor(CellColumn.Navigator cursor)
	{
	}

	[Conditional("ALWAYSASSERTVALID")]
	internal void AssertContains(int index)
	{
		bool found = false;
		ForEach(item => found |= item == index);
	}

	[Conditional("DEBUG")]
	internal void ResetLinkGuards()
	{
		CellColumn.ChainLink[] nodes = GetLinks();
		ForEach(index => nodes[index].ForEachCell((꼖 engine, ref Worksheet.ArrayGuard guard) => guard.ClearEvaluating()));
	}

	internal void ForEachLink(CellVisitor callback)
	{
		ForEach(index => GetLinks()[index].ForEachCell(callback));
	}

	/// <summary>
	/// Orders by kind value first, then by order; equal kinds with orders 3 and 7 give -4.
	/// </summary>
	internal int CompareTo(CalcChain other)
	{
		int result = (int)GetKind() - (int)other.GetKind();
		if (result == 0)
		{
			return GetOrder() - other.GetOrder();
		}
		return result;
	}

	/// <summary>
	/// The loop ends only when the cursor becomes detached, so VisitCell must advance the cursor.
	/// </summary>
	internal void Visit(FormulaCore.FormulaAdjuster visitor)
	{
		CellColumn.Navigator cursor = GetFirstCursor();
		while (!cursor.IsDetached())
		{
			visitor.VisitCell(ref cursor);
		}
	}

	/// <summary>
	/// Each listed kind resolves to its owner's Circular chain; any other kind, such as a circular
	/// one, returns this chain.
	/// </summary>
	internal CalcChain GetSibling()
	{
		CalcChain result = default(CalcChain);
		switch (GetKind())
		{
		case CalcChainKind.ColumnDeterminant:
		case CalcChainKind.WorksheetVolatile:
			result = owner.Circular;
			break;
		case CalcChainKind.WorksheetDeterminant:
			result = owner.Circular;
			break;
		case CalcChainKind.WorkbookDeterminant:
			result = owner.Circular;
			break;
		case CalcChainKind.WorkbookVolatile:
			result = owner.Circular;
			break;
		case CalcChainKind.EngineDeterminant:
			result = owner.Circular;
			break;
		case CalcChainKind.EngineVolatile:
			result = owner.Circular;
			break;
		default:
			result = this;
			break;
		}
		return result;
	}

	/// <summary>
	/// Climbs from both chains until they meet. When they share an owner, the result is the later
	/// of the two kinds, or the owner's Primary if the kinds are equal. Otherwise the side with the
	/// smaller kind climbs through GetParentChain, both climb on equal kinds, and a root other
	/// chain is replaced by what the context's ChannelCollection returns for its store and epoch.
	/// </summary>
	internal CalcChain FindCommon(CalcChain other, CellColumn context)
	{
		CalcChain chain = this;
		while (chain != other)
		{
			if (chain.owner == other.owner)
			{
				if (chain.GetKind() != other.GetKind())
				{
					chain = Later(chain, other);
				}
				else
				{
					chain = chain.owner.Primary;
				}
				break;
			}
			if (chain.GetKind() < other.GetKind())
			{
				chain = chain.GetParentChain();
				continue;
			}
			if (other.GetKind() < chain.GetKind())
			{
				if (!other.IsRoot())
				{
					other = other.GetParentChain();
				}
				else
				{
					other = ((ChannelCollection)context.Context).GetOrCreate(other.store, context.Epoch);
				}
			}
			else
			{
				chain = chain.GetParentChain();
				other = other.GetParentChain();
			}
		}
		return chain;
	}

	/// <summary>
	/// True for the same chain. Otherwise kinds are compared only when other has no owner, or when
	/// other's owner is this owner or one of its ancestors; every other pairing returns false.
	/// </summary>
	internal bool Precedes(CalcChain other)
	{
		ChainGroup current = GetOwner();
		ChainGroup otherOwner = other.GetOwner();
		if (this == other)
		{
			return true;
		}
		if (otherOwner == null)
		{
			return GetKind() < other.GetKind();
		}
		while (current != null)
		{
			if (current == otherOwner)
			{
				return GetKind() < other.GetKind();
			}
			current = current.Parent;
		}
		return false;
	}

	/// <summary>
	/// Ties return second.
	/// </summary>
	internal static CalcChain Later(CalcChain first, CalcChain second)
	{
		if (first.GetKind() <= second.GetKind())
		{
			return second;
		}
		return first;
	}

	internal void MoveItem(in CellColumn.Navigator position, in CellColumn.Navigator item)
	{
		CellColumn.Navigator cursor = item;
		if (cursor.GetChain() == this)
		{
			ReorderItem(position, item);
			return;
		}
		TransferItem(position, item);
	}

	/// <summary>
	/// Removes the node from whatever chain it is tagged with, then appends it when the position is
	/// detached; otherwise it links the node just before the position's node, making it head when
	/// that node had no parent. The node is passed to 뽔 marked dirty.
	/// </summary>
	internal void TransferItem(in CellColumn.Navigator position, in CellColumn.Navigator item)
	{
		CellColumn.Navigator cursor = item;
		int index = cursor.CountRun();
		GetLinks()[index].GetSource().Remove(index);
		cursor = position;
		if (cursor.IsDetached())
		{
			Append(index, true);
			return;
		}
		cursor = position;
		int target = cursor.CountItems();
		CellColumn.ChainLink[] links = GetLinks();
		int previous = links[target].GetParentLink();
		links[target].SetParentLink(index);
		links[index].SetChildLink(target);
		links[index].SetParentLink(previous);
		if (previous != 0)
		{
			links[previous].SetChildLink(index);
		}
		else
		{
			head = index;
		}
		links[index].뽔(this, index, true);
	}

	/// <summary>
	/// A detached position moves the node to the end without marking it dirty, and the same
	/// position changes nothing. Otherwise the node is unlinked, with head or tail updated at the
	/// ends, and relinked in front of the position's node, after which MergeWithNeighbours runs on
	/// it.
	/// </summary>
	internal void ReorderItem(in CellColumn.Navigator position, in CellColumn.Navigator item)
	{
		CellColumn.Navigator cursor = item;
		int index = cursor.CountRun();
		cursor = position;
		if (cursor.IsDetached())
		{
			Remove(index);
			Append(index, false);
			return;
		}
		cursor = item;
		if (cursor.IsSamePosition(position))
		{
			return;
		}
		cursor = position;
		int target = cursor.CountItems();
		CellColumn.ChainLink[] links = GetLinks();
		int next = links[index].GetChildLink();
		int previous = links[index].GetParentLink();
		if (previous != 0)
		{
			links[previous].SetChildLink(next);
		}
		else
		{
			head = next;
		}
		if (next != 0)
		{
			links[next].SetParentLink(previous);
		}
		else
		{
			tail = previous;
		}
		previous = links[target].GetParentLink();
		links[target].SetParentLink(index);
		if (previous != 0)
		{
			links[previous].SetChildLink(index);
		}
		else
		{
			head = index;
		}
		links[index].SetChildLink(target);
		links[index].SetParentLink(previous);
		links[index].MergeWithNeighbours(index);
	}

	/// <summary>
	/// Detaches index and starts a new single-node Slot for it in the given generation. The slots
	/// array grows to the larger of generation + 1 and double its length, capped at 256: 0 lists
	/// and generation 3 give 4, and 4 lists and generation 5 give 8. So generation must stay below
	/// 256, and new lists are Reset so their items start as the shared empty array.
	/// </summary>
	internal void AddToSlot(int generation, int index)
	{
		Remove(index);
		int length = slots.Length;
		if (generation >= length)
		{
			Array.Resize(ref slots, Math.Min(Math.Max(generation + 1, slots.Length * 2), 256));
			while (length < slots.Length)
			{
				slots[length++].Reset();
			}
		}
		slots[generation].Add(this, generation, index);
	}

	internal void InsertInSlot(int generation, int index, int after)
	{
		Remove(index);
		CellColumn.ChainLink[] links = GetLinks();
		int next = links[after].GetChildLink();
		links[index].SetParentLink(after);
		links[index].SetChildLink(next);
		// A negative next is a slot marker, so after ended that Slot and index becomes its last; a
		// next of 0 means after was the main-list tail.
		if (next > 0)
		{
			links[next].SetParentLink(index);
		}
		else if (next != 0)
		{
			slots[generation].GetItems()[-next].last = index;
		}
		else
		{
			tail = index;
		}
		links[after].SetChildLink(index);
		links[index].SetSource(this, generation);
	}

	/// <summary>
	/// Scans down from the last generation and returns the highest one whose count is not 0, or -1
	/// when there is none; counts 3, 2, 0, 0 give 1.
	/// </summary>
	internal int GetLastUsedSlot()
	{
		int index = slots.Length;
		int previous;
		do
		{
			previous = index - 1;
			index = previous;
		}
		while (previous >= 0 && slots[index].GetCount() == 0);
		return index;
	}

	/// <summary>
	/// Unlinks index and relinks it just before target, updating tail when index was last and head
	/// when target was first.
	/// </summary>
	internal void MoveBefore(int target, int index)
	{
		CellColumn.ChainLink[] links = GetLinks();
		int previous = links[index].GetParentLink();
		int next = links[index].GetChildLink();
		links[previous].SetChildLink(next);
		if (next != 0)
		{
			links[next].SetParentLink(previous);
		}
		else
		{
			tail = previous;
		}
		previous = links[target].GetParentLink();
		links[target].SetParentLink(index);
		if (previous != 0)
		{
			links[previous].SetChildLink(index);
		}
		else
		{
			head = index;
		}
		links[index].SetChildLink(target);
		links[index].SetParentLink(previous);
	}

	/// <summary>
	/// Empties every Slot, every slot list and the main list without touching the links themselves
	/// or freeing the items arrays.
	/// </summary>
	internal void Clear()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			ref Slot.SlotList list = ref slots[i];
			for (int j = 1; j < list.GetCount(); j++)
			{
				list.GetItems()[j].Reset();
			}
			list.SetCount(0);
		}
		head = (tail = 0);
		// Only the three lowest flag bits survive.
		flags = (byte)((int)GetFlags() & 7);
	}

	/// <summary>
	/// Visits each slot node with its generation and Slot position, then each main-list node with
	/// 0, 0. Unlike ForEach it covers every slot list instead of stopping at the first empty one,
	/// and each sublist walk stops at its negative end marker.
	/// </summary>
	internal void ForEachLinkRef(ChainLinkVisitor visitor)
	{
		CellColumn.ChainLink[] links = GetLinks();
		for (int i = 0; i < slots.Length; i++)
		{
			ref Slot.SlotList list = ref slots[i];
			for (int j = 1; j < list.GetCount(); j++)
			{
				int index = list.GetItems()[j].first;
				while (index > 0)
				{
					ref CellColumn.ChainLink link = ref links[index];
					visitor(ref link, index, i, j);
					index = link.GetChildLink();
				}
			}
		}
		int current = GetHead();
		while (current != 0)
		{
			ref CellColumn.ChainLink link = ref links[current];
			visitor(ref link, current, 0, 0);
			current = link.GetChildLink();
		}
	}

	/// <summary>
	/// Slots are merged first, except for a root chain, so the main-list walk sees every slotted
	/// node; the child link is read before Remove because Remove detaches the node.
	/// </summary>
	internal void RemoveAll(Workbook source)
	{
		if (!IsRoot())
		{
			MergeSlots(false);
		}
		CellColumn.ChainLink[] links = GetLinks();
		int i = GetHead();
		while (i != 0)
		{
			int index = i;
			i = links[i].GetChildLink();
			// The object casts make this a reference comparison, bypassing any equality operator
			// on Workbook.
			if ((object)links[index].GetWorkbook() == (object)source)
			{
				Remove(index);
			}
		}
	}

	/// <summary>
	/// Moves the cursor's node from its current chain to the end of this one, marked dirty.
	/// </summary>
	internal void TakeItem(CellColumn.Navigator item)
	{
		int index = item.CountRun();
		GetLinks()[index].GetSource().Remove(index);
		Append(index, true);
	}

	/// <summary>
	/// Moves the node to the end of this chain without marking it dirty.
	/// </summary>
	internal void RelinkItem(CellColumn.Navigator item)
	{
		int index = item.CountRun();
		Remove(index);
		Append(index, false);
	}

	internal void RemoveItem(CellColumn.Navigator item)
	{
		Remove(item.CountRun());
	}

	internal void RemoveRange(CellColumn.Navigator item, int count)
	{
		if (count == 1)
		{
			Remove(item.CountRun());
			return;
		}
		item.CountItems();
		item.MoveBy(count - 1);
		Remove(item.GetRunKind());
	}

	/// <summary>
	/// Links index after after and gives it after's generation. If after ended a Slot (negative
	/// child link), index becomes that Slot's last and inherits the same marker; if after was the
	/// main-list tail, index becomes tail. With dirty set, MergeWithNeighbours runs on the new
	/// node.
	/// </summary>
	internal void InsertAfter(int index, int after, bool dirty, bool value)
	{
		CellColumn.ChainLink[] links = GetLinks();
		links[index].SetParentLink(after);
		int next = links[after].GetChildLink();
		byte generation = links[after].Generation;
		if (next == 0)
		{
			tail = index;
		}
		else if (next > 0)
		{
			links[index].SetChildLink(next);
			links[next].SetParentLink(index);
		}
		else
		{
			slots[generation].GetItems()[-next].last = index;
			links[index].SetChildLink(next);
		}
		links[after].SetChildLink(index);
		links[index].SetSource(this, value, generation);
		if (dirty)
		{
			links[index].MergeWithNeighbours(index);
		}
	}

	/// <summary>
	/// Mirror of InsertAfter: a negative parent link on before means it began a Slot, so index
	/// becomes that Slot's first and takes over the marker, while a parent of 0 makes index the
	/// head.
	/// </summary>
	internal void InsertBefore(int index, int before, bool dirty, bool value)
	{
		CellColumn.ChainLink[] links = GetLinks();
		links[index].SetChildLink(before);
		int previous = links[before].GetParentLink();
		int generation = links[before].Generation;
		if (previous == 0)
		{
			head = index;
		}
		else if (previous > 0)
		{
			links[index].SetParentLink(previous);
			links[previous].SetChildLink(index);
		}
		else
		{
			slots[generation].GetItems()[-previous].first = index;
			links[index].SetParentLink(previous);
		}
		links[before].SetParentLink(index);
		links[index].SetSource(this, value, generation);
		if (dirty)
		{
			links[index].MergeWithNeighbours(index);
		}
	}

	/// <summary>
	/// Unlinks index from a slot sublist or the main list. Each side is handled by its sign: a
	/// positive link names a neighbour, a negative one names the Slot whose first or last must
	/// change, and 0 means head or tail.
	/// </summary>
	internal void Remove(int index)
	{
		CellColumn.ChainLink[] links = GetLinks();
		int next = links[index].GetChildLink();
		int previous = links[index].GetParentLink();
		// The AND of two ints is negative only when both are negative, which marks the only node
		// of a Slot: -3 & -3 = -3, while 5 & -2 = 4. In that case all slots are merged and the now
		// non-negative links are read again.
		if ((next & previous) < 0)
		{
			MergeSlots(false);
			next = links[index].GetChildLink();
			previous = links[index].GetParentLink();
		}
		if (previous > 0)
		{
			links[previous].SetChildLink(next);
		}
		else if (previous != 0)
		{
			slots[links[index].Generation].GetItems()[-previous].first = next;
		}
		else
		{
			head = next;
		}
		if (next > 0)
		{
			links[next].SetParentLink(previous);
		}
		else if (next != 0)
		{
			slots[links[index].Generation].GetItems()[-next].last = previous;
		}
		else
		{
			tail = previous;
		}
		links[index].Detach();
	}

	internal void ClearFlag64()
	{
		// -65 is ~64, so only the bit with value 64 is cleared; the masks below work the same way
		// (-17 clears 16, -33 clears 32, -129 clears 128, -49 clears 16 and 32, -9 clears 8).
		SetFlags(ReadFlags() & (ChainFlags)(-65));
	}

	internal void ClearDirty()
	{
		SetFlags(ReadFlags() & (ChainFlags)(-17));
	}

	internal void ClearBitFive()
	{
		SetFlags(ReadFlags() & (ChainFlags)(-33));
	}

	internal void ClearBitSix()
	{
		SetFlags(ReadFlags() & (ChainFlags)(-129));
	}

	internal void ClearDirtyAndBitFive()
	{
		SetFlags(ReadFlags() & (ChainFlags)(-49));
	}

	internal void ClearFlag8()
	{
		SetFlags(ReadFlags() & (ChainFlags)(-9));
	}

	/// <summary>
	/// Returns false when the generation has no slot list or an empty one; otherwise it passes the
	/// first link of every Slot there, from position 1 up, to handler.AddRange.
	/// </summary>
	internal bool CollectRanges(CalcEngine handler, int generation)
	{
		if (generation < slots.Length)
		{
			int count = slots[generation].GetCount();
			if (count != 0)
			{
				Slot[] items = slots[generation].GetItems();
				// The parallel form of CalculateTree's slot loop, which clears the same bit before
				// each slot (찎); the chain's own dirty bit is cleared once nothing is left.
				ClearBitFive();
				for (int i = 1; i < count; i++)
				{
					handler.AddRange(this, items[i].first);
				}
				return true;
			}
		}
		return false;
	}

	internal void SetBitSeven()
	{
		SetFlags(ReadFlags() | ChainFlags.Marked);
	}

	internal void SetBitFour()
	{
		SetFlags(ReadFlags() | ChainFlags.AllDirty);
	}

	internal void MarkPendingClean()
	{
		// Sets Changed and Dirty and clears the bit with value 16 in a single write.
		SetFlags((ReadFlags() | ChainFlags.Changed | ChainFlags.Dirty) & (ChainFlags)(-17));
	}

	internal void MarkPending()
	{
		// Same as MarkPendingClean, but without setting Dirty.
		SetFlags((ReadFlags() | ChainFlags.Changed) & (ChainFlags)(-17));
	}

	internal void Invalidate(bool merge)
	{
		// This chain's nodes are invalidated first, then the kind and merge flag are passed to the
		// owner's 뽔.
		InvalidateAll(merge);
		if (owner != null)
		{
			owner.뽔(ReadKind(), merge);
		}
	}

	internal void SetBitSixAndNotify()
	{
		SetBitSix();
		if (owner != null)
		{
			owner.MarkPending();
		}
	}

	internal void MarkDirty()
	{
		SetFlags(ReadFlags() | ChainFlags.Dirty);
		// MarkDirtyToRoot is called only when the owner is not yet marked, so an owner that is
		// already marked is not walked again.
		if (owner != null && !owner.IsMarkedDirty())
		{
			owner.MarkDirtyToRoot();
		}
	}

	/// <summary>
	/// Passes each Slot's first and last by reference, then head and tail, so the visitor can
	/// rewrite the boundaries in place; it stops at the first empty slot list.
	/// </summary>
	internal void ForEachRange(ChainRunAction visitor)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			int count = slots[i].GetCount();
			if (count == 0)
			{
				break;
			}
			for (int j = 1; j < count; j++)
			{
				ref Slot reference = ref slots[i].GetItems()[j];
				visitor(ref reference.first, ref reference.last);
			}
		}
		if (head != 0)
		{
			visitor(ref head, ref tail);
		}
	}

	/// <summary>
	/// Calls action on each node index: slot sublists in generation order, stopping at the first
	/// empty generation, then the main list. A sublist walk ends at its negative marker, and the
	/// main list at 0.
	/// </summary>
	internal void ForEach(Action<int> action)
	{
		CellColumn.ChainLink[] links = GetLinks();
		for (int i = 0; i < slots.Length; i++)
		{
			int count = slots[i].GetCount();
			if (count == 0)
			{
				break;
			}
			for (int j = 1; j < count; j++)
			{
				int index = slots[i].GetItems()[j].first;
				int next;
				do
				{
					action(index);
					next = links[index].GetChildLink();
					index = next;
				}
				while (next > 0);
			}
		}
		int current = head;
		while (current != 0)
		{
			action(current);
			current = links[current].GetChildLink();
		}
	}

	internal void SetDirtyFlag()
	{
		SetFlags(ReadFlags() | ChainFlags.Dirty);
	}

	internal void RefreshIfBitSix()
	{
		// The request bit is cleared before invalidating, and no merge is done.
		if (HasBitSix())
		{
			ClearBitSix();
			Invalidate(false);
		}
	}

	internal void InvalidateAll(bool merge)
	{
		if (merge)
		{
			MergeSlots(false);
		}
		// No work is done when Dirty and AllDirty are both already set; otherwise both are set,
		// ClearBitSix runs, and 흞 is applied to every slot node and main-list node.
		if ((ReadFlags() & (ChainFlags.Dirty | ChainFlags.AllDirty)) != (ChainFlags.Dirty | ChainFlags.AllDirty))
		{
			SetFlags(ReadFlags() | (ChainFlags.Dirty | ChainFlags.AllDirty));
			ClearBitSix();
			CellColumn.ChainLink[] links = GetLinks();
			for (int i = 0; i < slots.Length; i++)
			{
				int count = slots[i].GetCount();
				if (count == 0)
				{
					break;
				}
				for (int j = 1; j < count; j++)
				{
					MarkRun(links, slots[i].GetItems()[j].first);
				}
			}
			if (head != 0)
			{
				MarkList(links, head);
			}
		}
	}

	/// <summary>
	/// The value returned by 흞 is the next index to visit; a sublist ends at its negative marker,
	/// so the loop runs only while the index is positive.
	/// </summary>
	private static void MarkRun(CellColumn.ChainLink[] links, int index)
	{
		do
		{
			index = links[index].흞();
		}
		while (index > 0);
	}

	/// <summary>
	/// Stops only at 0, the main list's end marker.
	/// </summary>
	internal static void MarkList(CellColumn.ChainLink[] links, int index)
	{
		do
		{
			index = links[index].흞();
		}
		while (index != 0);
	}

	/// <summary>
	/// Merges slots so the main-list walk reaches every node. A context-dependent formula is
	/// rebound; if that flips the bit with value 4096 and the formula is not an array or data-table
	/// formula, it is wrapped in an interned SingleValueNode when the old flags lacked 종, or else
	/// replaced by child 0. Those nodes, and dynamic formulas in chains whose kind value is below
	/// 17, get Begin, a column-changed mark on their worksheet, and the chain's Dirty flag.
	/// </summary>
	internal void RefreshFormulas()
	{
		MergeSlots(false);
		CellColumn.ChainLink[] links = GetLinks();
		CalcEngine engine = store.calcEngine;
		int index = GetHead();
		while (index != 0)
		{
			FormulaCore.Formula2 formula = links[index].GetFormula();
			bool refresh = false;
			if (formula.DependsOnContext())
			{
				FormulaCore.NodeFlags oldState = formula.GetFlags();
				formula.Rebind(engine);
				// XOR of the old and new flags isolates the bits that Rebind changed.
				if ((((ushort)oldState ^ (ushort)formula.GetFlags()) & 4096) != 0 && !FormulaCore.Formula2.IsArrayOrDataTable(formula.GetArrayFormulaFlags()))
				{
					if ((oldState & FormulaCore.NodeFlags.종) == 0)
					{
						formula = engine.InternAlways((FormulaCore.Formula2)new FormulaCore.SingleValueNode(formula));
					}
					else
					{
						formula = formula.GetChild(0);
					}
					links[index].SetFormula(formula);
				}
				refresh = true;
			}
			else if ((int)GetKind() < 17 && formula.IsDynamic())
			{
				refresh = true;
			}
			if (refresh)
			{
				links[index].Begin();
				links[index].GetWorksheet().MarkColumnChanged(links[index].GetEpoch(), true);
				if (!HasBitTwo())
				{
					SetDirtyFlag();
				}
			}
			index = links[index].GetChildLink();
		}
	}

	[SpecialName]
	private int GetOrder()
	{
		return order;
	}

	[SpecialName]
	private CalcChainKind ReadKind()
	{
		return (CalcChainKind)kind;
	}

	[SpecialName]
	private ChainFlags ReadFlags()
	{
		return (ChainFlags)flags;
	}

	[SpecialName]
	private void SetFlags(ChainFlags value)
	{
		flags = (byte)value;
	}

	/// <summary>
	/// The static constructor runs before any instance is created, so the slots field initializer
	/// gets the shared empty array.
	/// </summary>
	static CalcChain()
	{
		emptySlots = new Slot.SlotList[0];
		emptyNodes = new CalcChain[0];
	}
}
