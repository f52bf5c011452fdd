/*
 * Turns a sequence of literal bytes and (distance, length) matches into DEFLATE blocks written to
 * a Stream. WriteLiteral and WriteMatch record symbols into objbuf and rleptr and tally symbol
 * frequencies. When the symbol buffer nears full, or on Finish, Block builds dynamic Huffman
 * tables from those tallies through Codes and estimates the block's size with them and with the
 * fixed tables. It then emits the block header and replays the recorded symbols through WriteBits,
 * which packs bits LSB-first into outputBuffer and writes it to the stream each time it fills.
 * Reset must come before the first symbol, and Finish last, to close the final block and write out
 * the buffer.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class DeflateEncoder
{
	/// <summary>
	/// Pending bits that do not yet fill a byte; after every WriteBits call fewer than 8 remain
	/// here.
	/// </summary>
	private uint bitBuffer;
	private int bitCount;
	private Stream output;
	private int outputPos;
	private bool isFinal;
	/// <summary>
	/// Recorded symbols of the current block: one byte per literal, an Escape byte followed by the
	/// value for literals 0 and 1, or a Match byte whose details are the next entry of rleptr.
	/// </summary>
	private byte[] objbuf;
	private int litpos;
	private MatchRecord[] rleptr;
	private int rlepos;
	/// <summary>
	/// Fixed-code tables shared by every encoder, built once in the static constructor.
	/// </summary>
	private static Codes stc;
	private static byte[] s_len2code;
	private static byte[] s_dist2code;
	private static byte[] s_hufOrder;
	private static readonly LengthCode[] s_lenCodes;
	private static readonly LengthCode[] s_dstCodes;
	private byte[] outputBuffer = new byte[4096];
	/// <summary>
	/// Per-block frequency tallies for literal/length symbols 0–285, distance codes 0–29 and
	/// code-length symbols 0–18; Block clears them after each block.
	/// </summary>
	private int[] litCounts = new int[286];
	private int[] dstCounts = new int[30];
	private int[] hufCounts = new int[19];
	private Codes dtc = new Codes(true);

	internal DeflateEncoder()
	{
		objbuf = new byte[32768];
		rleptr = new MatchRecord[32768];
	}

	internal void Reset(Stream stream)
	{
		isFinal = false;
		output = stream;
		litpos = rlepos = bitCount = outputPos = 0;
	}

	/// <summary>
	/// Marks the block as final and emits it, pads the last partial byte with zero bits, and writes
	/// out what outputBuffer holds. output is dropped afterwards, so Reset is needed before reuse.
	/// </summary>
	internal void Finish()
	{
		isFinal = true;
		FlushBlock();
		if (bitCount != 0)
		{
			WriteBits(0u, 8 - bitCount);
		}
		if (outputPos != 0)
		{
			output.Write(outputBuffer, 0, outputPos);
		}
		output = null;
	}

	/// <summary>
	/// Appends the low count bits LSB-first. bitCount is at most 7 on entry, so up to 25 new bits
	/// fit the 32-bit accumulator; longer writes send their low 16 bits first by recursion.
	/// Example: bitCount 7 and count 28 make 35, so 16 bits go out first and 7 + 12 = 19 remain to
	/// pack. Whole bytes move to outputBuffer, which reaches the stream only when full or on
	/// Finish.
	/// </summary>
	internal void WriteBits(uint bits, int count)
	{
		if (bitCount + count > 32)
		{
			WriteBits(bits & 65535u, 16);
			bits >>= 16;
			count -= 16;
		}
		bits = bitBuffer | bits << bitCount;
		count += bitCount;
		while (count >= 8)
		{
			if (outputPos == outputBuffer.Length)
			{
				output.Write(outputBuffer, 0, outputPos);
				outputPos = 0;
			}
			outputBuffer[outputPos++] = (byte)bits;
			bits >>= 8;
			count -= 8;
		}
		bitBuffer = bits;
		bitCount = count;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void FlushBlock()
	{
		Block();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void WriteLiteral(byte b)
	{
		// Literals 0 and 1 equal the SymbolType marker values, so they are stored behind an Escape
		// byte. The 32767 threshold in CheckBlockFull keeps this two-byte store inside the
		// 32768-byte objbuf.
		litCounts[b]++;
		if (b >= 2)
		{
			objbuf[litpos++] = b;
		}
		else
		{
			objbuf[litpos] = (byte)SymbolType.Escape;
			objbuf[litpos + 1] = b;
			litpos += 2;
		}
		CheckBlockFull();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void CheckBlockFull()
	{
		if (litpos >= 32767)
		{
			Block();
		}
	}

	/// <summary>
	/// Maps length (3–258) and distance (1–32768) to their codes through the lookup tables and
	/// records each code with the offset inside its range. Example: length 20 falls in code 269
	/// (19–22, 2 extra bits) with extra value 1; distance 100 falls in code 13 (97–128, 5 extra
	/// bits) with extra value 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void WriteMatch(int distance, int length)
	{
		LengthCode lenCode = s_lenCodes[s_len2code[length]];
		litCounts[lenCode.CodeValue()]++;
		LengthCode dstCode = s_dstCodes[s_dist2code[distance]];
		dstCounts[dstCode.CodeValue()]++;
		objbuf[litpos++] = (byte)SymbolType.Match;
		rleptr[rlepos++] = new MatchRecord(lenCode.CodeValue(), lenCode.ExtraBits(), length - lenCode.MinInclusive(), dstCode.CodeValue(), dstCode.ExtraBits(), distance - dstCode.MinInclusive());
		CheckBlockFull();
	}

	/// <summary>
	/// Writes the current block with whichever coding the size estimate favours, then empties the
	/// buffers for the next block.
	/// </summary>
	private void Block()
	{
		Codes dynamicCodes = dtc;
		// One end-of-block symbol is counted so that it gets a code in the dynamic table.
		litCounts[256] = 1;
		// Literal/length and distance codes are limited to 15 bits; the code-length tree below is
		// limited to 7 bits because its lengths are sent in 3-bit fields.
		dynamicCodes.Init(dynamicCodes.lithuf, litCounts, 15);
		dynamicCodes.Init(dynamicCodes.dsthuf, dstCounts, 15);
		// Trailing unused codes are left out of the header, but at least 257 literal/length
		// lengths and 1 distance length are sent.
		int numLitLen = dynamicCodes.lithuf.GetMinCode(257);
		int numDist = dynamicCodes.dsthuf.GetMinCode(1);
		CodeLengthWriter lengthWriter = default(CodeLengthWriter);
		// Run-length codes both length arrays into hufCounts and returns the total extra bits the
		// run symbols need.
		int extraBits = lengthWriter.Init(dynamicCodes, numLitLen, numDist, hufCounts);
		dynamicCodes.Init(dynamicCodes.hufhuf, hufCounts, 7);
		// Code-length lengths are sent in s_hufOrder order, so trailing zeros in that order are
		// trimmed, keeping at least 4.
		int numHuf = 19;
		while (numHuf > 4 && dynamicCodes.hufhuf.CodeBits()[s_hufOrder[numHuf - 1]] == 0)
		{
			numHuf--;
		}
		// Dynamic header cost: 3 header bits plus the 5+5+4-bit counts, 3 bits per code-length
		// length, then the run-coded lengths. Extra bits of matches are left out of both totals
		// since they are the same under either coding.
		int dynamicBits = 17;
		dynamicBits += 3 * numHuf;
		dynamicBits += extraBits;
		for (int i = 0; i < hufCounts.Length; i++)
		{
			dynamicBits += dynamicCodes.hufhuf.CodeBits()[i] * hufCounts[i];
		}
		dynamicBits += dynamicCodes.lithuf.CodeBits()[256];
		int staticBits = 3;
		Codes fixedCodes = stc;
		staticBits += fixedCodes.lithuf.CodeBits()[256];
		CountBits(litCounts, dynamicCodes.lithuf.CodeBits(), fixedCodes.lithuf.CodeBits(), ref dynamicBits, ref staticBits);
		CountBits(dstCounts, dynamicCodes.dsthuf.CodeBits(), fixedCodes.dsthuf.CodeBits(), ref dynamicBits, ref staticBits);
		// A tie picks the fixed tables.
		bool useDynamic = staticBits > dynamicBits;
		Codes codes = useDynamic ? dynamicCodes : fixedCodes;
		// Block header: final flag, then type 1 for fixed or 2 for dynamic codes.
		WriteBits(isFinal ? 1u : 0u, 1);
		WriteBits(useDynamic ? 2u : 1u, 2);
		if (useDynamic)
		{
			WriteBits((uint)(numLitLen - 257), 5);
			WriteBits((uint)(numDist - 1), 5);
			WriteBits((uint)(numHuf - 4), 4);
			for (int j = 0; j < numHuf; j++)
			{
				WriteBits(dynamicCodes.hufhuf.CodeBits()[s_hufOrder[j]], 3);
			}
			lengthWriter.Write(this, numLitLen, numDist);
		}
		Write(codes);
		WriteBits((uint)codes.lithuf.CodeValue()[256], codes.lithuf.CodeBits()[256]);
		litpos = rlepos = 0;
		ArrayUtil.Clear(litCounts);
		ArrayUtil.Clear(dstCounts);
		ArrayUtil.Clear(hufCounts);
	}

	/// <summary>
	/// Adds each symbol's frequency times its code length under the dynamic tables and under the
	/// fixed tables to the two running totals.
	/// </summary>
	private static void CountBits(int[] counts, byte[] codeBits, byte[] stcCodeBits, ref int dynamicBits, ref int staticBits)
	{
		int dynamicSum = 0;
		int staticSum = 0;
		for (int i = 0; i < counts.Length; i++)
		{
			int count = counts[i];
			dynamicSum += codeBits[i] * count;
			staticSum += stcCodeBits[i] * count;
		}
		dynamicBits += dynamicSum;
		staticBits += staticSum;
	}

	/// <summary>
	/// Replays objbuf in order; each Match byte consumes the next MatchRecord, so objbuf and rleptr
	/// must stay in step. A match's Huffman code and its extra bits go out in one WriteBits call by
	/// shifting the extra value above the code's length.
	/// </summary>
	private void Write(Codes codes)
	{
		int matchIndex = 0;
		byte[] symbols = objbuf;
		int[] litValues = codes.lithuf.CodeValue();
		byte[] litBits = codes.lithuf.CodeBits();
		int[] dstValues = codes.dsthuf.CodeValue();
		byte[] dstBits = codes.dsthuf.CodeBits();
		for (int i = 0; i < litpos; i++)
		{
			byte symbol = symbols[i];
			if (symbol == (byte)SymbolType.Match)
			{
				MatchRecord match = rleptr[matchIndex++];
				int bits = litBits[match.LitCode];
				WriteBits((uint)(litValues[match.LitCode] | match.LitVal << bits), bits + match.LitBits);
				bits = dstBits[match.DstCode];
				WriteBits((uint)(dstValues[match.DstCode] | match.DstVal << bits), bits + match.DstBits);
				continue;
			}
			if (symbol == (byte)SymbolType.Escape)
			{
				symbol = symbols[++i];
			}
			WriteBits((uint)litValues[symbol], litBits[symbol]);
		}
	}

	/// <summary>
	/// s_hufOrder is the order in which code-length lengths are sent. s_len2code and s_dist2code
	/// map each length 3–258 and distance 1–32768 to the index of its entry in s_lenCodes or
	/// s_dstCodes, by filling every value of each entry's inclusive range.
	/// </summary>
	static DeflateEncoder()
	{
		s_hufOrder = new byte[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
		s_lenCodes = new LengthCode[] { new LengthCode(257, 0, 3, 3), new LengthCode(258, 0, 4, 4), new LengthCode(259, 0, 5, 5), new LengthCode(260, 0, 6, 6), new LengthCode(261, 0, 7, 7), new LengthCode(262, 0, 8, 8), new LengthCode(263, 0, 9, 9), new LengthCode(264, 0, 10, 10), new LengthCode(265, 1, 11, 12), new LengthCode(266, 1, 13, 14), new LengthCode(267, 1, 15, 16), new LengthCode(268, 1, 17, 18), new LengthCode(269, 2, 19, 22), new LengthCode(270, 2, 23, 26), new LengthCode(271, 2, 27, 30), new LengthCode(272, 2, 31, 34), new LengthCode(273, 3, 35, 42), new LengthCode(274, 3, 43, 50), new LengthCode(275, 3, 51, 58), new LengthCode(276, 3, 59, 66), new LengthCode(277, 4, 67, 82), new LengthCode(278, 4, 83, 98), new LengthCode(279, 4, 99, 114), new LengthCode(280, 4, 115, 130), new LengthCode(281, 5, 131, 162), new LengthCode(282, 5, 163, 194), new LengthCode(283, 5, 195, 226), new LengthCode(284, 5, 227, 257), new LengthCode(285, 0, 258, 258) };
		s_dstCodes = new LengthCode[] { new LengthCode(0, 0, 1, 1), new LengthCode(1, 0, 2, 2), new LengthCode(2, 0, 3, 3), new LengthCode(3, 0, 4, 4), new LengthCode(4, 1, 5, 6), new LengthCode(5, 1, 7, 8), new LengthCode(6, 2, 9, 12), new LengthCode(7, 2, 13, 16), new LengthCode(8, 3, 17, 24), new LengthCode(9, 3, 25, 32), new LengthCode(10, 4, 33, 48), new LengthCode(11, 4, 49, 64), new LengthCode(12, 5, 65, 96), new LengthCode(13, 5, 97, 128), new LengthCode(14, 6, 129, 192), new LengthCode(15, 6, 193, 256), new LengthCode(16, 7, 257, 384), new LengthCode(17, 7, 385, 512), new LengthCode(18, 8, 513, 768), new LengthCode(19, 8, 769, 1024), new LengthCode(20, 9, 1025, 1536), new LengthCode(21, 9, 1537, 2048), new LengthCode(22, 10, 2049, 3072), new LengthCode(23, 10, 3073, 4096), new LengthCode(24, 11, 4097, 6144), new LengthCode(25, 11, 6145, 8192), new LengthCode(26, 12, 8193, 12288), new LengthCode(27, 12, 12289, 16384), new LengthCode(28, 13, 16385, 24576), new LengthCode(29, 13, 24577, 32768) };
		s_len2code = new byte[259];
		for (int i = 0; i < s_lenCodes.Length; i++)
		{
			LengthCode code = s_lenCodes[i];
			for (int j = code.MinInclusive(); j <= code.MaxInclusive(); j++)
			{
				s_len2code[j] = (byte)i;
			}
		}
		s_dist2code = new byte[32769];
		for (int i = 0; i < s_dstCodes.Length; i++)
		{
			LengthCode code = s_dstCodes[i];
			for (int j = code.MinInclusive(); j <= code.MaxInclusive(); j++)
			{
				s_dist2code[j] = (byte)i;
			}
		}
		stc = new Codes(false);
	}

	/// <summary>
	/// Run-length codes the code lengths: symbols 0–15 send a length directly, 16 repeats the
	/// previous length 3–6 times (2 extra bits), 17 sends 3–10 zeros (3 extra bits) and 18 sends
	/// 11–138 zeros (7 extra bits). Count and Write walk the arrays with the same Next steps from
	/// the same Reset state, so the symbols written are the ones whose frequencies built the
	/// code-length tree.
	/// </summary>
	private struct CodeLengthWriter
	{
		internal int symbol;
		internal int previous;
		internal int extraValue;
		internal int extraBits;

		internal void Reset()
		{
			// -1 equals no length, so the first nonzero length cannot be sent as a repeat.
			previous = -1;
		}

		internal int Init(Codes codes, int numLitLen, int numDist, int[] counts)
		{
			ArrayUtil.Clear(counts);
			Reset();
			// previous carries over from the literal/length array into the distance array, while
			// each run stops at its own array's end.
			return Count(codes.lithuf.CodeBits(), numLitLen, counts) + Count(codes.dsthuf.CodeBits(), numDist, counts);
		}

		private int Count(byte[] lengths, int numInArray, int[] counts)
		{
			int ndx = 0;
			int total = 0;
			do
			{
				Next(lengths, ref ndx, numInArray);
				counts[symbol]++;
				total += extraBits;
			}
			while (ndx < numInArray);
			return total;
		}

		internal void Write(DeflateEncoder encoder, int numLitLen, int numDist)
		{
			Reset();
			Codes codes = encoder.dtc;
			Write(codes.lithuf.CodeBits(), numLitLen, encoder);
			Write(codes.dsthuf.CodeBits(), numDist, encoder);
		}

		private void Write(byte[] lengths, int numInArray, DeflateEncoder encoder)
		{
			int ndx = 0;
			HuffmanTable huf = encoder.dtc.hufhuf;
			do
			{
				Next(lengths, ref ndx, numInArray);
				encoder.WriteBits((uint)huf.CodeValue()[symbol], huf.CodeBits()[symbol]);
				if (extraBits != 0)
				{
					encoder.WriteBits((uint)extraValue, extraBits);
				}
			}
			while (ndx < numInArray);
		}

		/// <summary>
		/// Picks the symbol for the lengths at ndx and moves ndx past them. A nonzero length
		/// repeats only when it equals the previous one, so its first occurrence is sent directly.
		/// Example: lengths 5,5,5,5,5 give symbol 5, then symbol 16 with extra value 1 for the
		/// other four. Runs shorter than 3 fall back to one direct length.
		/// </summary>
		internal void Next(byte[] lengths, ref int ndx, int numInArray)
		{
			int last = previous;
			int value = lengths[ndx];
			previous = symbol = value;
			extraBits = 0;
			int maxRun = value == 0 ? 138 : value == last ? 6 : 1;
			if (maxRun > numInArray - ndx)
			{
				maxRun = numInArray - ndx;
			}
			int run = 1;
			while (run < maxRun && lengths[ndx + run] == value)
			{
				run++;
			}
			if (run < 3)
			{
				run = 1;
			}
			else if (value == 0)
			{
				if (run <= 10)
				{
					symbol = 17;
					extraBits = 3;
					extraValue = run - 3;
				}
				else
				{
					symbol = 18;
					extraBits = 7;
					extraValue = run - 11;
				}
			}
			else
			{
				symbol = 16;
				extraBits = 2;
				extraValue = run - 3;
			}
			ndx += run;
		}
	}

	/// <summary>
	/// One match: length code with its extra-bit count and value, distance code with its extra-bit
	/// count and value. The length extra value fits a byte (at most 5 bits) and the distance extra
	/// value a ushort (at most 13 bits).
	/// </summary>
	private struct MatchRecord
	{
		private readonly ushort litCode;
		private readonly byte litBits;
		private readonly byte litVal;
		private readonly byte dstCode;
		private readonly byte dstBits;
		private readonly ushort dstVal;

		internal int LitCode
		{
			get
			{
				return this.litCode;
			}
		}

		internal int LitBits
		{
			get
			{
				return this.litBits;
			}
		}

		internal int LitVal
		{
			get
			{
				return this.litVal;
			}
		}

		internal int DstCode
		{
			get
			{
				return this.dstCode;
			}
		}

		internal int DstBits
		{
			get
			{
				return this.dstBits;
			}
		}

		internal int DstVal
		{
			get
			{
				return this.dstVal;
			}
		}

		internal MatchRecord(int lc, int lb, int lv, int dc, int db, int dv)
		{
			this.litCode = (ushort)lc;
			this.litBits = (byte)lb;
			this.litVal = (byte)lv;
			this.dstCode = (byte)dc;
			this.dstBits = (byte)db;
			this.dstVal = (ushort)dv;
		}
	}

	/// <summary>
	/// One length or distance code with its extra-bit count and the inclusive range of values it
	/// covers.
	/// </summary>
	private struct LengthCode
	{
		private ushort m_CodeValue;
		private ushort m_ExtraBits;
		private ushort m_MinInclusive;
		private ushort m_MaxInclusive;

		internal int CodeValue()
		{
			return this.m_CodeValue;
		}

		internal int ExtraBits()
		{
			return this.m_ExtraBits;
		}

		internal int MinInclusive()
		{
			return this.m_MinInclusive;
		}

		internal int MaxInclusive()
		{
			return this.m_MaxInclusive;
		}

		internal LengthCode(int codeValue, int extraBits, int minInclusive, int maxInclusive)
		{
			this.m_CodeValue = (ushort)codeValue;
			this.m_ExtraBits = (ushort)extraBits;
			this.m_MinInclusive = (ushort)minInclusive;
			this.m_MaxInclusive = (ushort)maxInclusive;
		}
	}

	/// <summary>
	/// Code lengths and bit-reversed code values for each symbol of one alphabet.
	/// </summary>
	internal class HuffmanTable
	{
		private readonly byte[] m_CodeBits;

		private readonly int[] m_CodeValue;

		internal byte[] CodeBits()
		{
			return this.m_CodeBits;
		}

		internal int[] CodeValue()
		{
			return this.m_CodeValue;
		}

		internal HuffmanTable(int numValues)
		{
			this.m_CodeBits = new byte[numValues];
			m_CodeValue = new int[numValues];
		}

		/// <summary>
		/// Returns the number of entries left after trimming trailing zero lengths, never fewer
		/// than minCode.
		/// </summary>
		internal int GetMinCode(int minCode)
		{
			byte[] bits = m_CodeBits;
			int count = bits.Length;
			while (count > minCode && bits[count - 1] == 0)
			{
				count--;
			}
			return count;
		}
	}

	/// <summary>
	/// Binary min-heap on Priority in a fixed array; equal priorities come out in no set order.
	/// </summary>
	private struct MinHeap
	{
		private MinHeap.Item[] m_Heap;
		private int m_Count;

		internal int Count()
		{
			return this.m_Count;
		}

		internal void Reset()
		{
			this.m_Count = 0;
		}

		internal MinHeap(int capacity)
		{
			this.m_Heap = new Item[capacity];
			m_Count = 0;
		}

		private static int GetParent(int i)
		{
			return (i - 1) / 2;
		}

		private static int GetLeft(int i)
		{
			return i * 2 + 1;
		}

		private static int GetRight(int i)
		{
			return i * 2 + 2;
		}

		internal void Heap_Add(int value, int priority)
		{
			int num = this.m_Count;
			this.m_Heap[this.m_Count++] = new Item(priority, value);
			while (num > 0)
			{
				int parent = GetParent(num);
				if (this.m_Heap[num].Priority >= this.m_Heap[parent].Priority)
				{
					break;
				}
				Item item = this.m_Heap[num];
				this.m_Heap[num] = this.m_Heap[parent];
				this.m_Heap[parent] = item;
				num = parent;
			}
		}

		internal Item Heap_GetMin()
		{
			int num;
			this.m_Count--;
			Item min = this.m_Heap[0];
			this.m_Heap[0] = this.m_Heap[this.m_Count];
			int num1 = 0;
			while (true)
			{
				int left = GetLeft(num1);
				int right = GetRight(num1);
				if (left >= this.m_Count)
				{
					break;
				}
				if (right >= this.m_Count || this.m_Heap[left].Priority < this.m_Heap[right].Priority)
				{
					num = left;
				}
				else
				{
					num = right;
				}
				if (this.m_Heap[num1].Priority <= this.m_Heap[num].Priority)
				{
					break;
				}
				Item item = this.m_Heap[num1];
				this.m_Heap[num1] = this.m_Heap[num];
				this.m_Heap[num] = item;
				num1 = num;
			}
			return min;
		}

		internal struct Item
		{
			internal int Priority;
			internal int Value;
			internal Item(int pri, int val)
			{
				Priority = pri;
				Value = val;
			}
		}
	}

	internal class Codes
	{
		internal readonly HuffmanTable lithuf;
		internal readonly HuffmanTable dsthuf;
		internal readonly HuffmanTable hufhuf;
		private int[] parents;
		private int[] depths;
		private int[] cntArr;
		private int[] codeArr;
		private MinHeap heap;

		/// <summary>
		/// With isCompress false, the tables get the fixed lengths (literal/length 0–143: 8 bits,
		/// 144–255: 9, 256–279: 7, 280–287: 8; every distance 5 bits). With true, they start empty
		/// and are filled per block through Init(table, counts, maxLen).
		/// </summary>
		internal Codes(bool isCompress)
		{
			// Room for 286 leaves plus up to 285 internal tree nodes.
			parents = new int[571];
			depths = new int[571];
			heap = new MinHeap(286);
			cntArr = new int[16];
			codeArr = new int[16];
			int num = (isCompress ? 286 : 288);
			lithuf = new HuffmanTable(num);
			dsthuf = new HuffmanTable(30);
			hufhuf = new HuffmanTable(19);
			if (!isCompress)
			{
				byte[] codeBits = lithuf.CodeBits();
				for (int i = 0; i < codeBits.Length; i++)
				{
					codeBits[i] = (byte)(i < 144 ? 8 : (i < 256 ? 9 : (i < 280 ? 7 : 8)));
				}
				Init(lithuf);
				codeBits = dsthuf.CodeBits();
				for (int j = 0; j < codeBits.Length; j++)
				{
					codeBits[j] = 5;
				}
				Init(dsthuf);
			}
		}

		internal void Init(HuffmanTable table, int[] counts, int maxLen)
		{
			Restrict(counts, table.CodeBits(), maxLen);
			Init(table);
		}

		internal void Init(HuffmanTable table)
		{
			Init(table.CodeBits(), table.CodeValue(), cntArr, codeArr);
		}

		/// <summary>
		/// Assigns canonical codes: codes of one length are consecutive and follow all shorter
		/// codes, then each is bit-reversed because WriteBits emits LSB-first while Huffman codes
		/// are read from their top bit. Example: lengths 2,1,3,3 give 10, 0, 110, 111, stored as
		/// 01, 0, 011, 111. Zero-length symbols get value 0 and take no bits.
		/// </summary>
		private void Init(byte[] codeLens, int[] codeValues, int[] cntLens, int[] nextCodes)
		{
			ArrayUtil.Clear(cntLens);
			for (int i = 0; i < codeLens.Length; i++)
			{
				int num = codeLens[i];
				cntLens[num]++;
			}
			int num1 = 0;
			for (int j = 1; j < 16; j++)
			{
				nextCodes[j] = num1;
				num1 = num1 + cntLens[j];
				num1 = num1 << 1;
			}
			for (int k = 0; k < codeLens.Length; k++)
			{
				int num2 = codeLens[k];
				num1 = nextCodes[num2]++;
				codeValues[k] = 0;
				for (int l = 0; l < num2; l++)
				{
					codeValues[k] = codeValues[k] << 1 | num1 & 1;
					num1 = num1 >> 1;
				}
			}
		}

		/// <summary>
		/// Builds the tree by merging the two least frequent nodes; internal nodes are numbered
		/// from 286 up, so a parent's index exceeds its children's. Walking indices downward thus
		/// sets each parent's depth before its children's, and a leaf's depth is its code length;
		/// unused symbols and the root keep depth 0.
		/// </summary>
		private void Init(int[] N, byte[] codes)
		{
			ArrayUtil.Clear(parents);
			this.heap.Reset();
			for (int i = 0; i < N.Length; i++)
			{
				if (N[i] > 0)
				{
					heap.Heap_Add(i, N[i]);
				}
			}
			int num = 286;
			while (this.heap.Count() > 1)
			{
				MinHeap.Item first = heap.Heap_GetMin();
				MinHeap.Item second = heap.Heap_GetMin();
				this.parents[first.Value] = (this.parents[second.Value] = num);
				heap.Heap_Add(num, first.Priority + second.Priority);
				num++;
			}
			ArrayUtil.Clear(this.depths);
			int num1 = num - 1;
			while (num1-- != 0)
			{
				if (this.parents[num1] != 0)
				{
					this.depths[num1] = 1 + this.depths[this.parents[num1]];
				}
			}
			for (int j = 0; j < codes.Length; j++)
			{
				codes[j] = (byte)Math.Min(this.depths[j], 255);
			}
		}

		/// <summary>
		/// With only one used symbol, a second one (symbol 0, or 1 if 0 is the used one) gets count
		/// 1 so codes have length 1 instead of 0. Counts are changed in place.
		/// </summary>
		private void Restrict(int[] N, byte[] codeLens, int MaxCodeLen)
		{
			int flag = 0;
			for (int i = 0; i < N.Length; i++)
			{
				if (N[i] != 0)
				{
					flag++;
				}
			}
			if (flag == 1)
			{
				if (N[0] == 0)
				{
					N[0] = 1;
				}
				else
				{
					N[1] = 1;
				}
				flag = 2;
			}
			Init(N, codeLens);
			int j = 0;
			while (true)
			{
				if (j == codeLens.Length)
				{
					return;
				}
				if (codeLens[j] > MaxCodeLen)
				{
					break;
				}
				j++;
			}
			// If a length exceeds MaxCodeLen, every nonzero count is raised by one amount and the
			// tree rebuilt once. Example with MaxCodeLen 15, total 10000, smallest count 1 and 20
			// used symbols: (10000 − 2584 + 2563) / 2564 = 3 is added to each.
			int num = (MaxCodeLen == 15 ? 2584 : 55);
			int num1 = 0;
			int flag1 = int.MaxValue;
			for (int k = 0; k < N.Length; k++)
			{
				int num2 = N[k];
				if (num2 != 0)
				{
					if (num2 < flag1)
					{
						flag1 = num2;
					}
					num1 = num1 + num2;
				}
			}
			int num3 = num1 - flag1 * num;
			int num4 = num - flag;
			int num5 = (num3 + num4 - 1) / num4;
			for (int l = 0; l < N.Length; l++)
			{
				if (N[l] != 0)
				{
					N[l] = N[l] + num5;
				}
			}
			Init(N, codeLens);
		}
	}

	/// <summary>
	/// Marker values stored in objbuf; they equal literal bytes 0 and 1, hence the escaping in
	/// WriteLiteral.
	/// </summary>
	private enum SymbolType : byte
	{
		Escape,
		Match,
		Literal
	}
}
