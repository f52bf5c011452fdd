/*
 * Keeps a deduplicated table of strings with optional formatting runs, split into 16 buckets
 * chosen by the top four bits of each string's hash, and gives each string an int index whose low
 * four bits name the bucket and whose higher bits name the slot. Each bucket holds an entry array
 * threaded by a free list, plus separate hash chains, so an insert first searches its chain and
 * takes a free slot, growing if none is left, only on a miss. Strings arrive from an XML "sst"
 * part, from a binary record stream, or by copying from another table. Before saving, 빏 builds a
 * ul map that turns sparse indices into consecutive positions, and both writers walk buckets and
 * slots in that same order so the positions agree.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;


namespace SpreadsheetGear
{
internal class sg_잭
{
	/// <summary>
	/// One bucket of the table. Unused entries form a free list starting at freeSlot and linked
	/// through each entry's next value; used entries hang off chainHeads, which are chosen by hash
	/// modulo the head count. 134217727 ends a chain and is also the largest allowed entry count.
	/// </summary>
	internal class uk
	{
		internal readonly sg_잭 eac;

		internal readonly int ead;

		private int freeSlot;

		private sg_썀.ha[] entries;

		private int[] chainHeads;

		private sg_솞<byte, sg_솓> data;

		/// <summary>
		/// Starts with three entries, so the free list runs 0→1→2→3, and a free slot equal to the
		/// entry count means the list is used up; 3*4/3 gives four chain heads.
		/// </summary>
		internal uk(sg_잭 owner, int bucketIndex)
		{
			eac = owner;
			ead = bucketIndex;
			빰(3);
			data.빏();
			빻(1);
		}

		internal sg_졇 빰()
		{
			return eac.븹();
		}

		internal sg_썀.ha[] 빥()
		{
			return entries;
		}

		internal byte[] 빚()
		{
			return data.bhw;
		}

		internal int 빏()
		{
			return freeSlot;
		}

		internal void 븹(int offset, int length)
		{
			data.븹(offset, length);
		}

		internal int 빻(int length)
		{
			return data.븹(length, (sg_셽)null);
		}

		internal void 빰(int capacity)
		{
			entries = new sg_썀.ha[capacity];
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i].븹(i + 1);
			}
			// The head array is kept about a third larger than the entry array, which keeps chains
			// short.
			chainHeads = new int[capacity * 4 / 3];
			for (int j = 0; j < chainHeads.Length; j++)
			{
				chainHeads[j] = 134217727;
			}
		}

		/// <summary>
		/// Empties the bucket without shrinking it: every slot goes back on the free list in order
		/// and every chain is cut.
		/// </summary>
		internal void 비()
		{
			freeSlot = 0;
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i].비(i + 1);
			}
			for (int j = 0; j < chainHeads.Length; j++)
			{
				chainHeads[j] = 134217727;
			}
		}

		internal int 빥(int hash)
		{
			// Masking off the sign bit keeps the modulo result non-negative for negative hashes.
			return (hash & int.MaxValue) % chainHeads.Length;
		}

		/// <summary>
		/// Grows by about 7/4, at least by one: 16 becomes 28, and 1 becomes 2 because 7&gt;&gt;2
		/// is 1. Once the cap is reached the new length equals the old one and the table-full
		/// exception is thrown.
		/// </summary>
		private void Grow()
		{
			int oldLength = entries.Length;
			int newLength = Math.Max(oldLength + 1, oldLength * 7 >> 2);
			if (newLength > 134217727)
			{
				newLength = 134217727;
			}
			if (oldLength >= newLength)
			{
				sg_잭.ThrowTableFull();
			}
			// The head count changes with the size, so every old entry is rehashed and pushed onto
			// its new chain. New slots from oldLength onward join the free list, and freeSlot,
			// which equalled oldLength, stays valid.
			ResizeEntries(newLength);
			ResetChainHeads(newLength);
			if (sg_샣.븹)
			{
				// The concurrent path pushes entries onto chains with compare-and-swap, so chain
				// order may differ from the sequential loop; lookups do not depend on that order.
				Parallel.For(0, oldLength, new Action<int>(LinkEntryConcurrently));
				return;
			}
			for (int i = 0; i < oldLength; i++)
			{
				int hash = entries[i].븹(this, sg_잭.MakeIndex(ead, i));
				int head = 빥(hash);
				int next = chainHeads[head];
				chainHeads[head] = i;
				entries[i].빏(next);
			}
		}

		private void ResetChainHeads(int length)
		{
			// Heads are length plus one eighth here, e.g. 28 entries give 31 heads, a different
			// ratio from the 4/3 used by 빰.
			int[] heads = new int[length + (length >> 3)];
			chainHeads = heads;
			for (int i = 0; i < heads.Length; i++)
			{
				heads[i] = 134217727;
			}
		}

		private void ResizeEntries(int length)
		{
			int oldLength = entries.Length;
			Array.Resize(ref entries, length);
			sg_썀.ha[] array = entries;
			for (int i = oldLength; i < array.Length; i++)
			{
				array[i].븹(i + 1);
			}
		}

		/// <summary>
		/// Copies an entry from another table into this bucket. If an equal entry is already on the
		/// chain, its index is returned; otherwise a slot is taken from the free list and the
		/// source runs are re-mapped through target before the entry is stored.
		/// </summary>
		internal int 븹(sg_쌵 target, sg_쌵 source, ref sg_썀.ha entry, sg_잭 sourceTable, int sourceIndex, int hash)
		{
			int head = 빥(hash);
			for (int slot = chainHeads[head]; slot != 134217727; slot = entries[slot].븹())
			{
				int index = sg_잭.MakeIndex(ead, slot);
				if (entries[slot].븹(this, index, ref entry, sourceTable[sourceIndex], sourceIndex))
				{
					return index;
				}
			}
			int newSlot = freeSlot;
			if (newSlot == entries.Length)
			{
				Grow();
				// Grow replaces chainHeads with a longer array, so the head computed before it
				// would point into the wrong chain.
				head = 빥(hash);
				newSlot = freeSlot;
			}
			freeSlot = entries[newSlot].븹();
			sg_잗.ug[] runs = entry.븹(sourceTable, sourceIndex);
			if (runs != null)
			{
				runs = target.쀨().븹(runs, source, false);
			}
			int newIndex = sg_잭.MakeIndex(ead, newSlot);
			// The new entry takes the old chain head as its next link and then becomes the head
			// itself, so insertion is at the front.
			entries[newSlot].븹(this, newIndex, ref entry, sourceTable[sourceIndex], runs, chainHeads[head]);
			chainHeads[head] = newSlot;
			return newIndex;
		}

		/// <summary>
		/// Same find-or-insert as the copying overload, but for text and runs given directly, with
		/// the hash and flag already worked out by the caller.
		/// </summary>
		internal int 븹(ref sg_잗 text, sg_잗.ug[] runs, bool textFlag, int hash)
		{
			int head = 빥(hash);
			for (int slot = chainHeads[head]; slot != 134217727; slot = entries[slot].븹())
			{
				int index = sg_잭.MakeIndex(ead, slot);
				if (entries[slot].븹(this, index, ref text, textFlag, runs))
				{
					return index;
				}
			}
			int newSlot = freeSlot;
			if (newSlot == entries.Length)
			{
				Grow();
				head = 빥(hash);
				newSlot = freeSlot;
			}
			freeSlot = entries[newSlot].븹();
			int newIndex = sg_잭.MakeIndex(ead, newSlot);
			entries[newSlot].븹(this, newIndex, ref text, textFlag, runs, chainHeads[head]);
			chainHeads[head] = newSlot;
			return newIndex;
		}

		/// <summary>
		/// Unlinks the entry from its hash chain and then pushes its slot onto the front of the
		/// free list. The loop expects the slot to be on its chain.
		/// </summary>
		internal void 비(int index)
		{
			int slot = sg_잭.뺲(index);
			int hash = entries[slot].븹(this, index);
			int head = 빥(hash);
			int current = chainHeads[head];
			if (current == slot)
			{
				chainHeads[head] = entries[slot].븹();
			}
			else
			{
				while (true)
				{
					int next = entries[current].븹();
					if (next == slot)
					{
						break;
					}
					current = next;
				}
				entries[current].빏(entries[slot].븹());
			}
			entries[slot].빏(freeSlot);
			freeSlot = slot;
		}

		/// <summary>
		/// Run once per old slot during a concurrent grow; the retry loop repeats until no other
		/// thread has changed the head between the read and the swap.
		/// </summary>
		private void LinkEntryConcurrently(int slot)
		{
			int hash = entries[slot].븹(this, sg_잭.MakeIndex(ead, slot));
			int head = 빥(hash);
			int next;
			do
			{
				next = chainHeads[head];
			}
			while (Interlocked.CompareExchange(ref chainHeads[head], slot, next) != next);
			entries[slot].빏(next);
		}
	}

	/// <summary>
	/// Maps table indices to consecutive zero-based positions that take only used entries into
	/// account, together with the number of used entries and a summed total, all filled in by
	/// sg_잭.빏.
	/// </summary>
	internal class ul
	{
		/// <summary>
		/// Per-bucket map: slots below directCount sit at start plus slot, and later slots look up
		/// their position in offsets, whose first element belongs to slot directCount.
		/// </summary>
		internal struct um
		{
			private int start;

			private int directCount;

			private sg_싾<int> offsets;

			internal void 븹(int firstIndex, int count, ref sg_싾<int> indexOffsets)
			{
				start = firstIndex;
				directCount = count;
				offsets = indexOffsets;
			}

			/// <summary>
			/// E.g. with used slots 0, 1 and 3, directCount is 3 and offsets[0] is 2, so slot 3
			/// maps to start+2. Unused slots map to int.MinValue-based values.
			/// </summary>
			internal int 븹(int index)
			{
				int slot = sg_잭.뺲(index);
				if (slot < directCount)
				{
					return start + slot;
				}
				return start + offsets[slot - directCount];
			}
		}

		private sg_잭 owner;

		private int count;

		private long totalLength;

		private um[] maps;

		internal int 비()
		{
			return count;
		}

		internal long 븹()
		{
			return totalLength;
		}

		internal ul(sg_잭 table)
		{
			owner = table;
			maps = new um[16];
		}

		internal void 븹(int bucket, int firstIndex, int count, ref sg_싾<int> indexOffsets)
		{
			maps[bucket].븹(firstIndex, count, ref indexOffsets);
		}

		internal void 븹(int uniqueCount, long length)
		{
			count = uniqueCount;
			totalLength = length;
		}

		internal int 븹(int index)
		{
			return maps[sg_잭.BucketOf(index)].븹(index);
		}
	}

	/// <summary>
	/// State for one XML load: ReadElement runs once per child element of "sst", and each string's
	/// index is appended to indices in document order.
	/// </summary>
	private sealed class un
	{
		public sg_셆 reader;

		public sg_잭 owner;

		public sg_싾<int> indices;

		public sg_쌵 book;

		public sg_잗 text;

		internal void ReadElement()
		{
			switch (reader.LocalName())
			{
			case "si":
			{
				book.쀨().비(reader, ref text, out sg_잗.ug[] runs);
				bool textFlag = text.뼠();
				int hash = sg_썀.ha.븹(ref text, runs);
				uk bucket = owner.BucketForHash(hash);
				// The free slot is noted before the insert; a new entry always lands there even
				// after a grow, so any other slot means an existing equal string was matched.
				int freeSlot = bucket.빏();
				int index = bucket.븹(ref text, runs, textFlag, hash);
				int slot = sg_잭.뺲(index);
				// For a matched string the freshly parsed runs were not stored, so 빏 is called on
				// each run's value.
				if (slot != freeSlot && runs != null)
				{
					for (int i = 0; i < runs.Length; i++)
					{
						((sg_옡<sg_쓸, sg_쓸.sj>)(object)runs[i].비()).빏();
					}
				}
				bucket.빥()[slot].빚(bucket);
				indices.빰(index);
				break;
			}
			case "extLst":
				((XmlPartReader)(object)reader).SkipElement();
				break;
			default:
				((XmlPartReader)(object)reader).SkipIgnorable();
				break;
			}
		}
	}

	/// <summary>
	/// Position of every eighth written string, recorded for the index record that follows the
	/// strings.
	/// </summary>
	private struct uj
	{
		internal uint StreamPosition;

		internal short BlockOffset;
	}

	/// <summary>
	/// Created on the first add. Add throws on a duplicate key, and the lookup throws when a key is
	/// missing.
	/// </summary>
	private Dictionary<int, sg_잗.ug[]> extraRuns;

	private readonly sg_졇 owner;

	private readonly uk[] buckets;

	internal sg_잭(sg_졇 owner)
	{
		this.owner = owner;
		buckets = new uk[16];
		for (int i = 0; i < buckets.Length; i++)
		{
			buckets[i] = new uk(this, i);
		}
	}

	internal sg_잭.uk this[int index]
	{
		get
		{
			return buckets[BucketOf(index)];
		}
	}

	private static void ThrowTableFull()
	{
		throw new InvalidOperationException("Operation would exceed string table limits.");
	}

	private static int BucketOf(int index)
	{
		return index & 0xF;
	}

	internal static int 뺲(int index)
	{
		return index >> 4;
	}

	/// <summary>
	/// E.g. bucket 3 and slot 5 give (5&lt;&lt;4)|3 = 83; BucketOf(83) is 3 and 뺲(83) is 5.
	/// </summary>
	private static int MakeIndex(int bucket, int slot)
	{
		return (slot << 4) | bucket;
	}

	/// <summary>
	/// The top four bits choose the bucket, e.g. a hash of 0xF0000001 goes to bucket 15; the chain
	/// within the bucket then uses hash modulo the head count.
	/// </summary>
	private static int BucketOfHash(int hash)
	{
		return (int)((uint)hash >> 28);
	}

	private uk BucketForHash(int hash)
	{
		return buckets[BucketOfHash(hash)];
	}

	internal void 빚()
	{
		for (int i = 0; i < buckets.Length; i++)
		{
			buckets[i].비();
		}
	}

	/// <summary>
	/// Indices already belong to this table when source shares it; otherwise the entry is copied
	/// over and receives a new index here.
	/// </summary>
	internal int 븹(sg_쌵 target, sg_쌵 source, int index)
	{
		sg_잭 sourceTable = source.뿛();
		if (this != sourceTable)
		{
			return 븹(target, source, ref sourceTable.빏(index)[뺲(index)], sourceTable, index);
		}
		return index;
	}

	internal void 뺆(int index)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].빥(bucket, index);
	}

	/// <summary>
	/// Same entry call as 뺆, then tells the cell's dfg about the position when dfg is present.
	/// </summary>
	internal void 비(int index, sg_쏏 cell, int position)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].빥(bucket, index);
		if (cell.dfg != null)
		{
			cell.dfg.뾙(position, cell.dfh);
		}
	}

	internal int 븹(sg_잗 text)
	{
		return 븹(ref text);
	}

	internal int 븹(ref sg_잗 text)
	{
		return 븹(ref text, null);
	}

	internal int 븹(sg_쌵 target, sg_쌵 source, ref sg_썀.ha entry, sg_잭 sourceTable, int sourceIndex)
	{
		int hash = entry.븹(sourceTable[sourceIndex], sourceIndex);
		uk bucket = buckets[BucketOfHash(hash)];
		return bucket.븹(target, source, ref entry, sourceTable, sourceIndex, hash);
	}

	internal int 븹(ref sg_잗 text, sg_잗.ug[] runs)
	{
		bool textFlag = text.뼠();
		int hash = sg_썀.ha.븹(ref text, runs);
		uk bucket = buckets[BucketOfHash(hash)];
		return bucket.븹(ref text, runs, textFlag, hash);
	}

	internal int 븹(ref sg_잗 text, sg_잗.ug[] runs, bool textFlag, int hash)
	{
		uk bucket = buckets[BucketOfHash(hash)];
		return bucket.븹(ref text, runs, textFlag, hash);
	}

	/// <summary>
	/// Reads strings from binary records after skipping four bytes and reading a count. When a
	/// record runs out of bytes the reader moves to the next record: one of type 뽗 continues the
	/// same string slot (i-- retries it), and any other type stops the read, truncates the result
	/// to the strings read so far and clears complete.
	/// </summary>
	internal sg_싾<int> 븹(sg_쎂 reader, ref bool complete)
	{
		reader.뺜(4);
		int count = ((sg_썷)reader).뺆();
		sg_싾<int> result = default(sg_싾<int>);
		result.빏(count);
		result.빥(count);
		sg_잗 text = sg_잗.dzn;
		for (int i = 0; i < count; i++)
		{
			if (reader.뽁() == 0)
			{
				reader.뺆();
				if (reader.뻞() != sg_쎂.qg.뽗)
				{
					complete = false;
					result.빥(i);
					break;
				}
				i--;
			}
			else
			{
				int length = ((sg_썷)reader).빰();
				int options = ((sg_썷)reader).뺲();
				int runCount = 0;
				// Option bit 8 means a run count follows, and bit 4 means an extension block
				// follows; the extension is skipped after the text and runs are read.
				if ((options & 8) != 0)
				{
					runCount = ((sg_썷)reader).빰();
				}
				int extensionSize = 0;
				if ((options & 4) != 0)
				{
					extensionSize = ((sg_썷)reader).뺆();
				}
				reader.비(length, options, ref text);
				sg_잗.ug[] runs = reader.븹(ref runCount, length);
				if (extensionSize != 0)
				{
					reader.뺜(extensionSize);
				}
				int index = 븹(ref text, runs);
				uk bucket = this[index];
				bucket.빥()[뺲(index)].빥(bucket, index);
				result[i] = index;
			}
		}
		return result;
	}

	internal void 븹(sg_섄 part)
	{
		븹(part.비());
	}

	/// <summary>
	/// Calls 빚 on the entry for every listed index; a repeated index gets it called more than once.
	/// </summary>
	internal void 븹(sg_싾<int> indices)
	{
		int[] items = indices.뺑();
		int count = indices.뺜();
		for (int i = 0; i < count; i++)
		{
			int index = items[i];
			uk bucket = this[index];
			bucket.빥()[뺲(index)].빚(bucket, index);
		}
	}

	internal sg_싾<int> 븹(sg_셆 reader)
	{
		un loader = new un();
		loader.reader = reader;
		loader.owner = this;
		loader.indices = default(sg_싾<int>);
		loader.indices.빻();
		// Capacity defaults to 7 when uniqueCount is missing; a negative count is ignored and a
		// large one is capped. int.Parse throws on a non-numeric value.
		if (loader.reader.GetReader().ReadToFollowing("sst", sg_섄.쀨))
		{
			int capacity = 7;
			string uniqueCount = loader.reader.GetReader().GetAttribute("uniqueCount");
			if (uniqueCount != null)
			{
				int parsedCount = int.Parse(uniqueCount);
				if (parsedCount >= 0)
				{
					capacity = Math.Min(parsedCount, 134217727);
				}
			}
			loader.indices.빚(capacity);
			loader.text = sg_잗.dzn;
			loader.book = loader.reader.뼶().뼶();
			loader.reader.비(sg_섄.쀨, new SimpleCallback(loader.ReadElement));
		}
		return loader.indices;
	}

	/// <summary>
	/// Visits buckets and slots in the same order as 빏, so each written "si" gets the position that
	/// ul gives its index.
	/// </summary>
	internal void 븹(XmlPartWriter writer, ul stats)
	{
		XmlWriter xmlWriter = writer.GetXmlWriter();
		xmlWriter.WriteStartElement("sst", sg_섄.쀨);
		xmlWriter.WriteAttributeString("uniqueCount", stats.비().ToString());
		sg_쌵 book = writer.GetPackageWriter().뼶();
		sg_졇 workbook = book.boi;
		for (int i = 0; i < buckets.Length; i++)
		{
			uk bucket = buckets[i];
			sg_썀.ha[] array = bucket.빥();
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j].빥())
				{
					array[j].비(bucket, ref workbook.efc);
					book.쀨().븹(writer, "si", ref workbook.efc, array[j].븹(this, MakeIndex(i, j)));
				}
			}
		}
		xmlWriter.WriteEndElement();
	}

	internal void 비(int index, ref sg_잗 text)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].비(bucket, ref text);
	}

	internal string 빻(int index)
	{
		uk bucket = this[index];
		return bucket.빥()[뺲(index)].븹(bucket);
	}

	internal object 빰(int index)
	{
		uk bucket = this[index];
		return bucket.빥()[뺲(index)].븹(bucket, 븹());
	}

	internal void 비(int index, sg_썋.썷 target)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].븹(bucket, target);
	}

	internal int 븹(int index, ref sg_쓌.rs state, sg_썋.켑 options)
	{
		uk bucket = this[index];
		return bucket.빥()[뺲(index)].븹(bucket, ref state, options);
	}

	internal void 븹(int index, sg_썋.썷 target)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].비(bucket, target);
	}

	internal int 빥(int index)
	{
		uk bucket = this[index];
		// Gives 1 when the entry's 빏 value is zero, otherwise 0.
		return (bucket.빥()[뺲(index)].빏(bucket) == 0) ? 1 : 0;
	}

	internal void 븹(int index, ref sg_잗 text)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].븹(bucket, ref text);
	}

	internal void 빚(int index)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].빚(bucket, index);
	}

	/// <summary>
	/// Unlike the 비 overload, this one does not check cell.dfg for null.
	/// </summary>
	internal void 븹(int index, sg_쏏 cell, int position)
	{
		uk bucket = this[index];
		bucket.빥()[뺲(index)].빚(bucket, index);
		cell.dfg.뾙(position, cell.dfh);
	}

	/// <summary>
	/// Builds the index-to-position map. count is the next position; while used slots stay packed
	/// from slot 0, firstIndex + j equals count and no offsets are stored. At the first gap,
	/// directCount becomes that slot, and from then on every used slot gets an offset. Gaps after
	/// the first one are padded with int.MinValue so that offsets stays aligned with slot -
	/// directCount.
	/// </summary>
	internal ul 빏()
	{
		ul stats = new ul(this);
		int count = 0;
		long totalLength = 0L;
		for (int i = 0; i < buckets.Length; i++)
		{
			int firstIndex = count;
			int directCount = int.MaxValue;
			uk bucket = buckets[i];
			sg_썀.ha[] array = bucket.빥();
			sg_싾<int> offsets = default(sg_싾<int>);
			offsets.빻();
			int gap = 0;
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j].빥())
				{
					if (directCount != int.MaxValue)
					{
						while (gap-- != 0)
						{
							offsets.빰(int.MinValue);
						}
					}
					if (firstIndex + j != count)
					{
						if (j < directCount)
						{
							directCount = j;
						}
						offsets.빰(count - firstIndex);
					}
					count++;
					totalLength += array[j].비(bucket);
					gap = 0;
				}
				else
				{
					gap++;
				}
			}
			stats.븹(i, firstIndex, directCount, ref offsets);
		}
		stats.븹(count, totalLength);
		return stats;
	}

	/// <summary>
	/// Writes nothing when no entry is used. Otherwise it writes the summed total (-1 if it exceeds
	/// uint range), the unique count and the strings, and then a second record listing one block
	/// per eight strings.
	/// </summary>
	internal void 븹(sg_쎂 writer)
	{
		ul stats = 빏();
		if (stats.비() == 0)
		{
			return;
		}
		writer.븹(stats);
		writer.비(sg_쎂.qg.쏥);
		((sg_썷)writer).븹((uint)((stats.븹() <= uint.MaxValue) ? ((int)(uint)stats.븹()) : (-1)));
		((sg_썷)writer).븹((uint)stats.비());
		// One block per eight strings, rounded up, plus one spare; e.g. 17 strings use 3 of 4
		// blocks.
		uj[] blocks = new uj[(stats.비() + 7) / 8 + 1];
		int blockCount = 0;
		int written = 0;
		for (int i = 0; i < buckets.Length; i++)
		{
			uk bucket = this[i];
			sg_썀.ha[] entries = bucket.빥();
			for (int j = 0; j < entries.Length; j++)
			{
				if (entries[j].빥())
				{
					// Every eighth string records the stream position and the offset within the
					// record (current offset plus 4) where it begins.
					if ((written & 7) == 0)
					{
						blocks[blockCount].StreamPosition = writer.뺜();
						blocks[blockCount++].BlockOffset = (short)(writer.뼠() + 4);
					}
					entries[j].비(bucket, ref writer.dcx);
					sg_잗 text = writer.dcx;
					int length = text.뻿();
					sg_잗.ug[] runs = entries[j].븹(this, MakeIndex(i, j));
					writer.빥((runs != null) ? 5 : 3);
					((sg_썷)writer).빚(text.뻿());
					// Only the part of the text that fits before 8224 bytes, less the option byte
					// and any two-byte run count, is tested by 빻. Bit 1 is set when that test
					// fails, and bit 8 marks runs.
					int fitLength = Math.Min(length, 8224 - writer.뼠() - 1 - ((runs != null) ? 2 : 0));
					int flags = ((!text.빻(0, fitLength)) ? 1 : 0);
					if (runs != null)
					{
						flags |= 8;
					}
					writer.뺆(flags);
					if (runs != null)
					{
						((sg_썷)writer).빚(runs.Length);
					}
					writer.븹(length, flags, ref text);
					if (runs != null)
					{
						int r = 0;
						while (true)
						{
							if (r < runs.Length)
							{
								writer.빥(4);
								((sg_썷)writer).빚(runs[r].븹());
								writer.븹(runs[r].비());
								r++;
								continue;
							}
							break;
						}
					}
					written++;
				}
			}
		}
		writer.빏();
		writer.비(sg_쎂.qg.쁔);
		((sg_썷)writer).빚(8);
		int k = 0;
		// Each block is written as a position, an offset and a zero, after the strings-per-block
		// value of 8.
		while (true)
		{
			if (k < blockCount)
			{
				uj block = blocks[k];
				((sg_썷)writer).븹(block.StreamPosition);
				((sg_썷)writer).빚((int)block.BlockOffset);
				((sg_썷)writer).빚(0);
				k++;
				continue;
			}
			break;
		}
		writer.빏();
	}

	internal sg_썀.ha[] 빏(int index)
	{
		return buckets[BucketOf(index)].빥();
	}

	internal bool 비()
	{
		if (extraRuns != null)
		{
			return extraRuns.Count != 0;
		}
		return false;
	}

	internal sg_잗.ug[] 비(int key)
	{
		return extraRuns[key];
	}

	internal void 븹(int key)
	{
		extraRuns.Remove(key);
	}

	internal void 븹(int key, sg_잗.ug[] runs)
	{
		if (extraRuns == null)
		{
			extraRuns = new Dictionary<int, sg_잗.ug[]>();
		}
		extraRuns.Add(key, runs);
	}

	internal sg_졇 븹()
	{
		return owner;
	}
}
}
