/*
 * Interns strings and their formatting runs in a table split into 16 buckets, each a chained hash
 * set with a free list, and hands out int handles whose low 4 bits name the bucket and whose
 * higher bits name the slot. A string's hash picks the bucket from its top 4 bits. The bucket then
 * returns the handle of an equal entry or fills a free slot, growing its arrays when none is left.
 * Handles are later used to read, copy or adjust entries. The table loads from the XML sst element
 * and saves to it or to a binary record pair, with acc turning handles into output positions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace SpreadsheetGear._
{
	internal partial class sg_ꥒ
	{
		/// <summary>
		/// One bucket of the table, holding entry slots, the chain head per hash chain and byte
		/// storage shared by its entries; eni is the bucket's own index, baked into every handle it
		/// issues.
		/// </summary>
		internal class acb
		{
			internal readonly sg_ꥒ enh;

			internal readonly int eni;

			/// <summary>
			/// Index of the first free slot; slots link to each other through the same next field
			/// used for hash chains, and a value equal to entries.Length means no slot is free.
			/// </summary>
			private int freeHead;

			private sg_呝.mz[] entries;

			/// <summary>
			/// Each element is the slot index that starts a chain, or 134217727 for an empty chain;
			/// that value is also the slot-count cap, so index &lt;&lt; 4 in MakeHandle stays
			/// within a positive int.
			/// </summary>
			private int[] chainHeads;

			private sg_ឮ<byte, sg_ힿ> storage;

			[SpecialName]
			internal sg_뎗 鷝()
			{
				return enh.ꂪ();
			}

			[SpecialName]
			internal sg_呝.mz[] 黌()
			{
				return entries;
			}

			[SpecialName]
			internal byte[] 龻()
			{
				return storage.bbm;
			}

			[SpecialName]
			internal int ꂪ()
			{
				return freeHead;
			}

			/// <summary>
			/// Starts with 3 slots and 4 chains and reserves 1 byte of storage before any entry is
			/// added.
			/// </summary>
			internal acb(sg_ꥒ table, int bucketIndex)
			{
				enh = table;
				eni = bucketIndex;
				ꂪ(3);
				storage.ꊈ();
				龻(1);
			}

			internal void 鳮(int offset, int length)
			{
				storage.鳮(offset, length);
			}

			internal int 龻(int length)
			{
				return storage.鳮(length, (sg_헡)null);
			}

			/// <summary>
			/// Threads every slot onto the free list as i -&gt; i + 1, so the last slot points at
			/// Length and marks the list's end.
			/// </summary>
			internal void ꂪ(int capacity)
			{
				entries = new sg_呝.mz[capacity];
				for (int i = 0; i < entries.Length; i++)
				{
					entries[i].龻(i + 1);
				}
				chainHeads = new int[capacity * 4 / 3];
				for (int j = 0; j < chainHeads.Length; j++)
				{
					chainHeads[j] = 134217727;
				}
			}

			/// <summary>
			/// Empties the bucket in place, keeping array sizes: the free list restarts at slot 0
			/// and every chain becomes empty.
			/// </summary>
			internal void ꆙ()
			{
				freeHead = 0;
				for (int i = 0; i < entries.Length; i++)
				{
					entries[i].黌(i + 1);
				}
				for (int j = 0; j < chainHeads.Length; j++)
				{
					chainHeads[j] = 134217727;
				}
			}

			/// <summary>
			/// Clears the sign bit so the modulo is never negative, e.g. hash -5 gives 2147483643 %
			/// 4 = 3.
			/// </summary>
			internal int ꆙ(int hash)
			{
				return (hash & 2147483647) % chainHeads.Length;
			}

			/// <summary>
			/// Called only when the free list is empty, so every old slot is in use and must be
			/// relinked because the chain count changes.
			/// </summary>
			private void Grow()
			{
				int oldLength = entries.Length;
				// Grows by about 7/4, at least by one: 3 slots become 5, 1 slot becomes 2.
				int newLength = Math.Max(oldLength + 1, oldLength * 7 >> 2);
				if (newLength > 134217727)
				{
					newLength = 134217727;
				}
				if (oldLength >= newLength)
				{
					sg_ꥒ.ThrowTableFull();
				}
				ResizeEntries(newLength);
				ResizeChains(newLength);
				// The parallel path pushes each entry onto its chain with a compare-and-swap, so
				// chain order may differ from the serial path; lookups do not depend on that
				// order.
				if (sg_첋.axn)
				{
					Parallel.For(0, oldLength, RelinkEntry);
					return;
				}
				for (int i = 0; i < oldLength; i++)
				{
					int hash = entries[i].ꂪ(this, sg_ꥒ.MakeHandle(eni, i));
					int chain = ꆙ(hash);
					int next = chainHeads[chain];
					chainHeads[chain] = i;
					entries[i].鷝(next);
				}
			}

			private void ResizeChains(int capacity)
			{
				int[] heads = new int[capacity + (capacity >> 3)];
				chainHeads = heads;
				for (int i = 0; i < heads.Length; i++)
				{
					heads[i] = 134217727;
				}
			}

			/// <summary>
			/// New slots link i -&gt; i + 1, so after growth the free list runs from the old length
			/// to the new end.
			/// </summary>
			private void ResizeEntries(int capacity)
			{
				int index = entries.Length;
				Array.Resize(ref entries, capacity);
				for (sg_呝.mz[] resized = entries; index < resized.Length; index++)
				{
					resized[index].龻(index + 1);
				}
			}

			/// <summary>
			/// Looks up an entry from another table by its hash and returns a matching local
			/// handle, or copies the entry into a new slot, passing its runs through target.룰()
			/// first.
			/// </summary>
			internal int 鳮(sg_卮 target, sg_卮 source, ref sg_呝.mz entry, sg_ꥒ sourceTable, int sourceHandle, int hash)
			{
				int chain = ꆙ(hash);
				int index = chainHeads[chain];
				while (index != 134217727)
				{
					int candidate = sg_ꥒ.MakeHandle(eni, index);
					if (entries[index].鳮(this, candidate, ref entry, sourceTable.ꂪ(sourceHandle), sourceHandle))
					{
						return candidate;
					}
					index = entries[index].ꍷ();
				}
				// The chain is recomputed after Grow because the chain count, and so the modulo,
				// has changed.
				index = freeHead;
				if (index == entries.Length)
				{
					Grow();
					chain = ꆙ(hash);
				}
				// ꍷ reads the shared next link, so this pops the head of the free list.
				freeHead = entries[index].ꍷ();
				sg_ꝴ.abx[] runs = entry.鳮(sourceTable, sourceHandle);
				if (runs != null)
				{
					runs = target.룰().鳮(runs, source, false);
				}
				int handle = sg_ꥒ.MakeHandle(eni, index);
				// The new entry is linked in front of the chain's old head.
				entries[index].鳮(this, handle, ref entry, sourceTable.ꂪ(sourceHandle), runs, chainHeads[chain]);
				chainHeads[chain] = index;
				return handle;
			}

			/// <summary>
			/// Same find-or-insert as the cross-table overload, but for text with runs built in
			/// this table, so the runs are stored without remapping.
			/// </summary>
			internal int 鳮(ref sg_ꝴ text, sg_ꝴ.abx[] runs, bool textFlag, int hash)
			{
				int chain = ꆙ(hash);
				int index = chainHeads[chain];
				while (index != 134217727)
				{
					int candidate = sg_ꥒ.MakeHandle(eni, index);
					if (entries[index].鳮(this, candidate, ref text, textFlag, runs))
					{
						return candidate;
					}
					index = entries[index].ꍷ();
				}
				index = freeHead;
				if (index == entries.Length)
				{
					Grow();
					chain = ꆙ(hash);
				}
				freeHead = entries[index].ꍷ();
				int handle = sg_ꥒ.MakeHandle(eni, index);
				entries[index].鳮(this, handle, ref text, textFlag, runs, chainHeads[chain]);
				chainHeads[chain] = index;
				return handle;
			}

			/// <summary>
			/// Recomputes the hash from the stored entry to find its chain, unlinks the slot, and
			/// pushes it onto the free list; the handle must refer to a slot that is on a chain.
			/// </summary>
			internal void ꊈ(int handle)
			{
				int index = sg_ꥒ.黌(handle);
				int hash = entries[index].ꂪ(this, handle);
				int chain = ꆙ(hash);
				int current = chainHeads[chain];
				if (current == index)
				{
					chainHeads[chain] = entries[index].ꍷ();
				}
				else
				{
					// Walks the chain until the predecessor of the removed slot is found and
					// splices it out.
					while (true)
					{
						int next = entries[current].ꍷ();
						if (next == index)
						{
							entries[current].鷝(entries[index].ꍷ());
							break;
						}
						current = next;
					}
				}
				entries[index].鷝(freeHead);
				freeHead = index;
			}

			/// <summary>
			/// Relinks one old entry during a parallel Grow; the retry loop keeps concurrent pushes
			/// to the same chain from losing entries.
			/// </summary>
			private void RelinkEntry(int index)
			{
				int hash = entries[index].ꂪ(this, sg_ꥒ.MakeHandle(eni, index));
				int chain = ꆙ(hash);
				int next;
				do
				{
					next = chainHeads[chain];
				}
				while (Interlocked.CompareExchange(ref chainHeads[chain], index, next) != next);
				entries[index].鷝(next);
			}
		}

		/// <summary>
		/// Save-time map from handles to output positions, one acd per bucket, plus the unique and
		/// total counts written in the header.
		/// </summary>
		internal class acc
		{
			internal struct acd
			{
				private int start;

				private int firstRemapped;

				private du<int> remap;

				internal void 鳮(int startIndex, int remapFrom, ref du<int> remapIndices)
				{
					start = startIndex;
					firstRemapped = remapFrom;
					remap = remapIndices;
				}

				/// <summary>
				/// Slots below firstRemapped sit at start + index; later ones go through remap,
				/// e.g. start 10, firstRemapped 5: slot 3 gives 13, slot 7 gives 10 + remap[2].
				/// </summary>
				internal int 鳮(int handle)
				{
					int index = sg_ꥒ.黌(handle);
					if (index >= firstRemapped)
					{
						return start + remap.鷝(index - firstRemapped);
					}
					return start + index;
				}
			}

			private sg_ꥒ table;

			private int count;

			private long totalCount;

			private acd[] maps;

			[SpecialName]
			internal int 鳮()
			{
				return count;
			}

			[SpecialName]
			internal long 鷝()
			{
				return totalCount;
			}

			internal acc(sg_ꥒ owner)
			{
				table = owner;
				maps = new acd[16];
			}

			internal void 鳮(int bucketIndex, int startIndex, int remapFrom, ref du<int> remapIndices)
			{
				maps[bucketIndex].鳮(startIndex, remapFrom, ref remapIndices);
			}

			internal void 鳮(int uniqueCount, long total)
			{
				count = uniqueCount;
				totalCount = total;
			}

			internal int 鳮(int handle)
			{
				return maps[sg_ꥒ.BucketOf(handle)].鳮(handle);
			}
		}

		/// <summary>
		/// Where a block of eight strings begins in the output stream, written to the index record
		/// that follows the strings.
		/// </summary>
		private struct SstBlock
		{
			internal uint StreamPosition;

			internal short RecordOffset;
		}

		private Dictionary<int, sg_ꝴ.abx[]> extraRuns;

		private readonly sg_뎗 owner;

		private readonly acb[] buckets = new acb[16];

		private static void ThrowTableFull()
		{
			throw new InvalidOperationException("Operation would exceed string table limits.");
		}

		/// <summary>
		/// Handle layout: bucket in bits 0-3, slot index above, e.g. slot 5 in bucket 2 is (5
		/// &lt;&lt; 4) | 2 = 82.
		/// </summary>
		private static int BucketOf(int handle)
		{
			return handle & 0xF;
		}

		internal static int 黌(int handle)
		{
			return handle >> 4;
		}

		private static int MakeHandle(int bucketIndex, int index)
		{
			return (index << 4) | bucketIndex;
		}

		/// <summary>
		/// Uses the top 4 hash bits, so all entries of a bucket share them and the chain modulo
		/// spreads them by the remaining bits.
		/// </summary>
		private static int BucketOfHash(int hash)
		{
			return (int)((uint)hash >> 28);
		}

		[SpecialName]
		internal acb ꂪ(int handle)
		{
			return buckets[BucketOf(handle)];
		}

		private acb BucketForHash(int hash)
		{
			return buckets[BucketOfHash(hash)];
		}

		internal sg_ꥒ(sg_뎗 workbook)
		{
			owner = workbook;
			buckets = new acb[16];
			for (int i = 0; i < buckets.Length; i++)
			{
				buckets[i] = new acb(this, i);
			}
		}

		internal void 鷝()
		{
			for (int i = 0; i < buckets.Length; i++)
			{
				buckets[i].ꆙ();
			}
		}

		/// <summary>
		/// Handles from the same table are returned as they are; otherwise the source entry is
		/// interned here.
		/// </summary>
		internal int 鳮(sg_卮 target, sg_卮 source, int handle)
		{
			sg_ꥒ sourceTable = source.뽹();
			if (this != sourceTable)
			{
				return 鳮(target, source, ref sourceTable.Ꙅ(handle)[黌(handle)], sourceTable, handle);
			}
			return handle;
		}

		internal void ꆙ(int handle)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鳮(bucket, handle);
		}

		internal void 鳮(int handle, sg_徑 link, int position)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鳮(bucket, handle);
			if (link.dte != null)
			{
				link.dte.Ꙅ(position, link.dtf);
			}
		}

		internal int 鳮(sg_ꝴ text)
		{
			return 鳮(ref text, null);
		}

		internal int 鳮(ref sg_ꝴ text)
		{
			return 鳮(ref text, null);
		}

		internal int 鳮(sg_卮 target, sg_卮 source, ref sg_呝.mz entry, sg_ꥒ sourceTable, int sourceHandle)
		{
			int hash = entry.ꂪ(sourceTable.ꂪ(sourceHandle), sourceHandle);
			return BucketForHash(hash).鳮(target, source, ref entry, sourceTable, sourceHandle, hash);
		}

		internal int 鳮(ref sg_ꝴ text, sg_ꝴ.abx[] runs)
		{
			bool textFlag = text.ꂪ();
			int hash = sg_呝.mz.鳮(ref text, runs);
			return BucketForHash(hash).鳮(ref text, runs, textFlag, hash);
		}

		internal int 鳮(ref sg_ꝴ text, sg_ꝴ.abx[] runs, bool textFlag, int hash)
		{
			return BucketForHash(hash).鳮(ref text, runs, textFlag, hash);
		}

		internal void 鳮(sg_콘 part)
		{
			鳮(part.노());
		}

		/// <summary>
		/// Applies the entry's 鷝 step to each listed handle in list order, the same call ꕕ makes
		/// for one handle.
		/// </summary>
		internal void 鳮(du<int> handles)
		{
			int[] items = handles.鷝();
			int count = handles.鳮();
			for (int i = 0; i < count; i++)
			{
				int handle = items[i];
				acb bucket = ꂪ(handle);
				bucket.黌()[黌(handle)].鷝(bucket, handle);
			}
		}

		/// <summary>
		/// Returns handles in the order the si elements appear, so position i in the list is the
		/// file's string index i.
		/// </summary>
		internal du<int> 鳮(sg_턶 reader)
		{
			du<int> handles = default(du<int>);
			handles.黌();
			if (reader.룰().ReadToFollowing("sst", sg_콘.뫎))
			{
				int capacity = 7;
				string uniqueCount = reader.룰().GetAttribute("uniqueCount");
				if (uniqueCount != null)
				{
					int declared = int.Parse(uniqueCount);
					// uniqueCount only sizes the list; a value outside 0 to 134217727 falls back
					// to 7, while non-numeric text makes int.Parse throw.
					if (declared >= 0 && declared <= 134217727)
					{
						capacity = declared;
					}
				}
				handles.龻(capacity);
				sg_ꝴ text = sg_ꝴ.emq;
				sg_卮 context = reader.ꑦ().ꆙ();
				// text is reused for every item, and each parsed string is interned and appended,
				// so duplicates in the file map to one handle.
				reader.鷝(sg_콘.뫎, delegate
				{
					reader.龻("si");
					sg_ꝴ scratch;
					context.龻(out scratch);
					context.黌(scratch, reader, text);
					handles.鳮(鳮(ref text));
				});
			}
			return handles;
		}

		internal void 鳮(sg_툥 writer, acc saveMap)
		{
			XmlWriter xmlWriter = writer.ꆙ();
			xmlWriter.WriteStartElement("sst", sg_콘.뫎);
			xmlWriter.WriteAttributeString("uniqueCount", saveMap.鳮().ToString());
			sg_卮 context = writer.ꂪ().ꆙ();
			sg_뎗 workbook = context.bzn;
			// Writes in-use slots bucket by bucket in slot order; unused slots, where 龻() is
			// false, are skipped.
			for (int i = 0; i < buckets.Length; i++)
			{
				acb bucket = buckets[i];
				sg_呝.mz[] entries = bucket.黌();
				for (int j = 0; j < entries.Length; j++)
				{
					if (entries[j].龻())
					{
						entries[j].鷝(bucket, ref workbook.esb);
						context.룰().鳮(writer, "si", ref workbook.esb, entries[j].鳮(this, MakeHandle(i, j)));
					}
				}
			}
			xmlWriter.WriteEndElement();
		}

		internal void 鳮(int handle, ref sg_ꝴ text)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鷝(bucket, ref text);
		}

		internal string ꊈ(int handle)
		{
			acb bucket = ꂪ(handle);
			return bucket.黌()[黌(handle)].ꂪ(bucket);
		}

		internal object ꍷ(int handle)
		{
			acb bucket = ꂪ(handle);
			return bucket.黌()[黌(handle)].鳮(bucket, ꂪ());
		}

		internal void 鳮(int handle, sg_啌.up target)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鷝(bucket, target);
		}

		internal int 鳮(int handle, ref sg_煎.zp state, sg_啌.蟷 options)
		{
			acb bucket = ꂪ(handle);
			return bucket.黌()[黌(handle)].鳮(bucket, ref state, options);
		}

		internal void 鷝(int handle, sg_啌.up target)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鳮(bucket, target);
		}

		internal int ꑦ(int handle)
		{
			acb bucket = ꂪ(handle);
			if (bucket.黌()[黌(handle)].黌(bucket) != 0)
			{
				return 0;
			}
			return 1;
		}

		internal void 鷝(int handle, ref sg_ꝴ text)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].黌(bucket, ref text);
		}

		internal void ꕕ(int handle)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鷝(bucket, handle);
		}

		internal void 鷝(int handle, sg_徑 link, int position)
		{
			acb bucket = ꂪ(handle);
			bucket.黌()[黌(handle)].鷝(bucket, handle);
			if (link.dte != null)
			{
				link.dte.Ꙅ(position, link.dtf);
			}
		}

		/// <summary>
		/// Writes nothing when there are no unique strings; otherwise it writes the string record,
		/// then an index record with one entry per eight strings.
		/// </summary>
		internal void 鷝(sg_姷 writer)
		{
			acc saveMap = 黌();
			if (saveMap.鳮() == 0)
			{
				return;
			}
			writer.鳮(saveMap);
			writer.鳮(sg_姷.yj.傡);
			((sg_夈)writer).鷝((saveMap.鷝() > uint.MaxValue) ? uint.MaxValue : (uint)saveMap.鷝());
			((sg_夈)writer).鷝((uint)saveMap.鳮());
			// One block slot per eight strings plus one, e.g. 20 strings give 4 slots, of which 3
			// are used (at strings 0, 8 and 16).
			SstBlock[] blocks = new SstBlock[(saveMap.鳮() + 7) / 8 + 1];
			int blockCount = 0;
			int written = 0;
			for (int i = 0; i < buckets.Length; i++)
			{
				acb bucket = ꂪ(i);
				sg_呝.mz[] entries = bucket.黌();
				for (int j = 0; j < entries.Length; j++)
				{
					if (!entries[j].龻())
					{
						continue;
					}
					// Each eighth string records the stream position and the record offset plus 4.
					if ((written & 7) == 0)
					{
						blocks[blockCount].StreamPosition = writer.ꂪ();
						blocks[blockCount++].RecordOffset = (short)(writer.dqq() + 4);
					}
					entries[j].鷝(bucket, ref writer.dpu);
					sg_ꝴ text = writer.dpu;
					int length = text.ꍷ();
					sg_ꝴ.abx[] runs = entries[j].鳮(this, MakeHandle(i, j));
					// Reserves 3 bytes for plain text, or 5 when a 2-byte run count follows.
					writer.鷝((runs == null) ? 3 : 5);
					writer.딴(text.ꍷ());
					// Only the characters that fit before offset 8224 are checked, leaving room
					// for the flag byte and, for rich text, the 2-byte run count written before
					// the text.
					int firstChunk = Math.Min(length, 8224 - writer.dqq() - 1 - ((runs == null) ? 0 : 2));
					// Bit 0 is set unless text.鳮 holds over that first chunk; bit 3 marks rich
					// text.
					int flags = (text.鳮(0, firstChunk) ? 0 : 1);
					if (runs != null)
					{
						flags |= 8;
					}
					writer.노(flags);
					if (runs != null)
					{
						writer.딴(runs.Length);
					}
					writer.黌(length, flags, ref text);
					if (runs != null)
					{
						for (int k = 0; k < runs.Length; k++)
						{
							writer.鷝(4);
							writer.딴(runs[k].鷝());
							writer.鳮(runs[k].鳮());
						}
					}
					written++;
				}
			}
			writer.Ꙅ();
			writer.鳮(sg_姷.yj.쟠);
			// The index record starts with 8, the number of strings per block, then one position,
			// offset and zero per recorded block.
			writer.딴(8);
			for (int l = 0; l < blockCount; l++)
			{
				SstBlock block = blocks[l];
				((sg_夈)writer).鷝(block.StreamPosition);
				writer.딴(block.RecordOffset);
				writer.딴(0);
			}
			writer.Ꙅ();
		}

		internal sg_呝.mz[] Ꙅ(int handle)
		{
			return buckets[BucketOf(handle)].黌();
		}

		[SpecialName]
		internal bool 龻()
		{
			// Runs kept outside the entries; the dictionary is created on first add, and Add
			// throws on a duplicate handle.
			if (extraRuns != null)
			{
				return extraRuns.Count != 0;
			}
			return false;
		}

		internal sg_ꝴ.abx[] ꜳ(int handle)
		{
			return extraRuns[handle];
		}

		internal void ꠢ(int handle)
		{
			extraRuns.Remove(handle);
		}

		internal void 鳮(int handle, sg_ꝴ.abx[] runs)
		{
			if (extraRuns == null)
			{
				extraRuns = new Dictionary<int, sg_ꝴ.abx[]>();
			}
			extraRuns.Add(handle, runs);
		}

		[SpecialName]
		internal sg_뎗 ꂪ()
		{
			return owner;
		}
	}
}
