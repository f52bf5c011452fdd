/*
 * Turns a sequence of literal bytes and (distance, length) matches into deflate blocks written to
 * an output stream. WriteLiteral and WriteMatch buffer compact symbols and count code frequencies.
 * When the symbol buffer nears capacity, or on Finish, WriteBlock builds Huffman code lengths from
 * those counts, estimates the size of a dynamic block against the built-in fixed codes, writes the
 * cheaper one and starts a new block. Bits go through WriteBits into a 4096-byte buffer that is
 * copied to the stream when full and at Finish. Reset must come before writing, and Finish ends
 * the data and detaches the stream.
 */
using System;
using System.IO;

internal class DeflateBlockWriter
{
    /// <summary>
    /// Pending bits that do not yet form a whole byte, low bits first; WriteBits leaves _bitCount
    /// below 8 after each call.
    /// </summary>
    private uint _bitBuffer;
    private int _bitCount;
    private Stream _output;
    private int _outputCount;
    private bool _isFinalBlock;
    /// <summary>
    /// Symbol stream of the current block, one byte per item: a byte of 2 or more is that literal,
    /// 1 marks the next entry of _matches, and 0 escapes a literal 0 or 1 stored in the following
    /// byte.
    /// </summary>
    private byte[] _symbols;
    private int _symbolCount;
    /// <summary>
    /// Matches in the order their marker bytes appear in _symbols; each match also adds one symbol
    /// byte, so _matchCount never exceeds _symbolCount.
    /// </summary>
    private Match[] _matches;
    private int _matchCount;
    private static HuffmanTrees s_fixedTrees;
    /// <summary>
    /// Lookup from a match length (3 to 258) or distance (1 to 32768) to the index of its entry in
    /// s_lengthCodes or s_distanceCodes, filled by the static constructor.
    /// </summary>
    private static byte[] s_lengthCodeIndex;
    private static byte[] s_distanceCodeIndex;
    /// <summary>
    /// Order in which the deflate format sends the 19 code-length code lengths; trailing zero
    /// entries in this order are left out of the header.
    /// </summary>
    private static byte[] s_codeLengthOrder = new byte[] { 0x10, 0x11, 0x12, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
    private static readonly CodeRange[] s_lengthCodes;
    private static readonly CodeRange[] s_distanceCodes;
    /// <summary>
    /// Staging area for output bytes: _outputCount says how many are filled, and that prefix is
    /// written to _output when the buffer is full and at Finish.
    /// </summary>
    private byte[] _outputBuffer = new byte[4096];
    /// <summary>
    /// Per-block counts for 286 literal/length symbols, 30 distance codes and 19 code-length
    /// symbols, used both to build the dynamic trees and to price the block.
    /// </summary>
    private int[] _literalFrequencies = new int[286];
    private int[] _distanceFrequencies = new int[30];
    private int[] _codeLengthFrequencies = new int[19];
    /// <summary>
    /// Shared by every block of this writer, so building a new block overwrites the previous
    /// block's codes.
    /// </summary>
    private HuffmanTrees _dynamicTrees = new HuffmanTrees(true);

    internal DeflateBlockWriter()
    {
        _symbols = new byte[0x8000];
        _matches = new Match[0x8000];
    }

    static DeflateBlockWriter()
    {
        // Each entry gives a length symbol, its count of extra bits and the lengths it covers;
        // symbol 269, for example, covers 19 to 22 with 2 extra bits holding length minus 19.
        s_lengthCodes = new CodeRange[]
        {
            new CodeRange(257, 0, 3, 3), new CodeRange(258, 0, 4, 4), new CodeRange(259, 0, 5, 5), new CodeRange(260, 0, 6, 6),
            new CodeRange(261, 0, 7, 7), new CodeRange(262, 0, 8, 8), new CodeRange(263, 0, 9, 9), new CodeRange(264, 0, 10, 10),
            new CodeRange(265, 1, 11, 12), new CodeRange(266, 1, 13, 14), new CodeRange(267, 1, 15, 16), new CodeRange(268, 1, 17, 18),
            new CodeRange(269, 2, 19, 22), new CodeRange(270, 2, 23, 26), new CodeRange(271, 2, 27, 30), new CodeRange(272, 2, 31, 34),
            new CodeRange(273, 3, 35, 42), new CodeRange(274, 3, 43, 50), new CodeRange(275, 3, 51, 58), new CodeRange(276, 3, 59, 66),
            new CodeRange(277, 4, 67, 82), new CodeRange(278, 4, 83, 98), new CodeRange(279, 4, 99, 114), new CodeRange(280, 4, 115, 130),
            new CodeRange(281, 5, 131, 162), new CodeRange(282, 5, 163, 194), new CodeRange(283, 5, 195, 226), new CodeRange(284, 5, 227, 257),
            new CodeRange(285, 0, 258, 258)
        };
        s_distanceCodes = new CodeRange[]
        {
            new CodeRange(0, 0, 1, 1), new CodeRange(1, 0, 2, 2), new CodeRange(2, 0, 3, 3), new CodeRange(3, 0, 4, 4),
            new CodeRange(4, 1, 5, 6), new CodeRange(5, 1, 7, 8), new CodeRange(6, 2, 9, 12), new CodeRange(7, 2, 13, 16),
            new CodeRange(8, 3, 17, 24), new CodeRange(9, 3, 25, 32), new CodeRange(10, 4, 33, 48), new CodeRange(11, 4, 49, 64),
            new CodeRange(12, 5, 65, 96), new CodeRange(13, 5, 97, 128), new CodeRange(14, 6, 129, 192), new CodeRange(15, 6, 193, 256),
            new CodeRange(16, 7, 257, 384), new CodeRange(17, 7, 385, 512), new CodeRange(18, 8, 513, 768), new CodeRange(19, 8, 769, 1024),
            new CodeRange(20, 9, 1025, 1536), new CodeRange(21, 9, 1537, 2048), new CodeRange(22, 10, 2049, 3072), new CodeRange(23, 10, 3073, 4096),
            new CodeRange(24, 11, 4097, 6144), new CodeRange(25, 11, 6145, 8192), new CodeRange(26, 12, 8193, 12288), new CodeRange(27, 12, 12289, 16384),
            new CodeRange(28, 13, 16385, 24576), new CodeRange(29, 13, 24577, 32768)
        };
        // Sized so that length 258 is a valid index; entries 0 to 2 are left at zero.
        s_lengthCodeIndex = new byte[259];
        for (int i = 0; i < s_lengthCodes.Length; i++)
        {
            CodeRange range = s_lengthCodes[i];
            for (int length = range.Min; length <= range.Max; length++)
            {
                s_lengthCodeIndex[length] = (byte)i;
            }
        }
        s_distanceCodeIndex = new byte[32769];
        for (int i = 0; i < s_distanceCodes.Length; i++)
        {
            CodeRange range = s_distanceCodes[i];
            for (int distance = range.Min; distance <= range.Max; distance++)
            {
                s_distanceCodeIndex[distance] = (byte)i;
            }
        }
        // The fixed trees never change, so one static instance serves every writer.
        s_fixedTrees = new HuffmanTrees(false);
    }

    /// <summary>
    /// Binds the writer to a new stream and empties the symbol, match, bit and output buffers.
    /// </summary>
    internal void Reset(Stream output)
    {
        _isFinalBlock = false;
        _output = output;
        _symbolCount = _matchCount = _bitCount = _outputCount = 0;
    }

    /// <summary>
    /// Writes pending symbols as the last block with the final-block bit set, pads the partial byte
    /// with zero bits so the data ends on a byte boundary, writes the staged bytes and drops the
    /// stream. A block is written even with no symbols pending; it holds just its header, tables if
    /// dynamic, and end-of-block code.
    /// </summary>
    internal void Finish()
    {
        _isFinalBlock = true;
        FlushBlock();
        if (_bitCount != 0)
        {
            WriteBits(0u, 8 - _bitCount);
        }
        if (_outputCount != 0)
        {
            _output.Write(_outputBuffer, 0, _outputCount);
        }
        _output = null;
    }

    /// <summary>
    /// Appends the low count bits of value after the pending bits, least significant first, and
    /// moves each completed byte to the output buffer, emptying that buffer to the stream when it
    /// is full. Example: with 3 bits pending and a 5-bit value, the value is shifted left by 3, the
    /// total reaches 8, one byte is stored and nothing stays pending.
    /// </summary>
    internal void WriteBits(uint value, int count)
    {
        // The shifted value must fit in 32 bits, so a write that would exceed that sends the low
        // 16 bits first; with at most 7 bits pending, any count up to 32 then fits.
        if (_bitCount + count > 0x20)
        {
            WriteBits(value & 0xffff, 0x10);
            value >>= 0x10;
            count -= 0x10;
        }
        value = _bitBuffer | (value << _bitCount);
        count += _bitCount;
        for (; count >= 8; count -= 8)
        {
            if (_outputCount == _outputBuffer.Length)
            {
                _output.Write(_outputBuffer, 0, _outputCount);
                _outputCount = 0;
            }
            _outputBuffer[_outputCount++] = (byte)value;
            value >>= 8;
        }
        _bitBuffer = value;
        _bitCount = count;
    }

    internal void FlushBlock()
    {
        WriteBlock();
    }

    /// <summary>
    /// Bytes 0 and 1 would collide with the escape and match markers, so they are stored as a 0
    /// followed by the byte, taking two slots.
    /// </summary>
    internal void WriteLiteral(byte value)
    {
        _literalFrequencies[value]++;
        if (value >= 2)
        {
            _symbols[_symbolCount++] = value;
        }
        else
        {
            _symbols[_symbolCount] = 0;
            _symbols[_symbolCount + 1] = value;
            _symbolCount += 2;
        }
        FlushIfFull();
    }

    /// <summary>
    /// Flushes once 32767 symbol bytes are used; every call leaves at most 32766 in use, so the
    /// next write, which adds at most two bytes, stays inside the 32768-byte _symbols array.
    /// </summary>
    internal void FlushIfFull()
    {
        if (_symbolCount >= 0x7fff)
        {
            WriteBlock();
        }
    }

    /// <summary>
    /// Stores a match marker and a Match holding each code with its extra-bit count and offset from
    /// the range start. Example: length 20 and distance 100 give length symbol 269 with 2 extra
    /// bits of value 1, and distance code 13 with 5 extra bits of value 3.
    /// </summary>
    internal void WriteMatch(int distance, int length)
    {
        CodeRange lengthCode = s_lengthCodes[s_lengthCodeIndex[length]];
        _literalFrequencies[lengthCode.Code]++;
        CodeRange distanceCode = s_distanceCodes[s_distanceCodeIndex[distance]];
        _distanceFrequencies[distanceCode.Code]++;
        _symbols[_symbolCount++] = 1;
        _matches[_matchCount++] = new Match(lengthCode.Code, lengthCode.ExtraBits, length - lengthCode.Min, distanceCode.Code, distanceCode.ExtraBits, distance - distanceCode.Min);
        FlushIfFull();
    }

    /// <summary>
    /// Builds dynamic literal/length and distance trees from this block's counts, run-length codes
    /// their lengths and builds a code-length tree for those, then totals the bit cost of the block
    /// both ways and writes the smaller form. Symbol and match counts return to zero afterwards.
    /// </summary>
    private void WriteBlock()
    {
        HuffmanTrees trees = _dynamicTrees;
        // The end-of-block symbol 256 occurs exactly once per block, so it is counted before
        // building to make sure it gets a code.
        _literalFrequencies[0x100] = 1;
        trees.Build(trees.Literals, _literalFrequencies, 15);
        trees.Build(trees.Distances, _distanceFrequencies, 15);
        // Trailing unused codes are not sent, but the header needs at least 257 literal/length
        // lengths and 1 distance length, hence the minimums.
        int literalCount = trees.Literals.UsedLength(0x101);
        int distanceCount = trees.Distances.UsedLength(1);
        CodeLengthEncoder encoder = default(CodeLengthEncoder);
        // Returns the total extra bits the repeat codes need and fills _codeLengthFrequencies with
        // how often each code-length symbol occurs.
        int repeatBits = encoder.CountFrequencies(trees, literalCount, distanceCount, _codeLengthFrequencies);
        trees.Build(trees.CodeLengths, _codeLengthFrequencies, 7);
        // Trims trailing zero lengths in transmission order, keeping at least 4 because the header
        // stores this count minus 4.
        int codeLengthCount = 0x13;
        while (codeLengthCount > 4 && trees.CodeLengths.Lengths[s_codeLengthOrder[codeLengthCount - 1]] == 0)
        {
            codeLengthCount--;
        }
        // 17 header bits (3 block bits plus the 5, 5 and 4 bit counts), then 3 bits per sent
        // code-length length, the repeat extra bits and the Huffman-coded lengths themselves.
        int dynamicSize = 0x11;
        dynamicSize += 3 * codeLengthCount;
        dynamicSize += repeatBits;
        for (int i = 0; i < _codeLengthFrequencies.Length; i++)
        {
            dynamicSize += trees.CodeLengths.Lengths[i] * _codeLengthFrequencies[i];
        }
        dynamicSize += trees.Literals.Lengths[0x100];
        // A fixed block costs only its 3 header bits plus its coded symbols.
        int fixedSize = 3;
        HuffmanTrees fixedTrees = s_fixedTrees;
        fixedSize += fixedTrees.Literals.Lengths[0x100];
        AddCosts(_literalFrequencies, trees.Literals.Lengths, fixedTrees.Literals.Lengths, ref dynamicSize, ref fixedSize);
        AddCosts(_distanceFrequencies, trees.Distances.Lengths, fixedTrees.Distances.Lengths, ref dynamicSize, ref fixedSize);
        // Ties go to the fixed codes, which need no tables.
        bool useDynamic = fixedSize > dynamicSize;
        HuffmanTrees chosen = useDynamic ? trees : fixedTrees;
        // Block header: the final-block bit, then type 1 for fixed codes or 2 for dynamic codes.
        WriteBits((uint)(_isFinalBlock ? 1 : 0), 1);
        WriteBits((uint)(useDynamic ? 2 : 1), 2);
        if (useDynamic)
        {
            // Counts are sent as offsets from their minimums: literal count minus 257, distance
            // count minus 1, code-length count minus 4.
            WriteBits((uint)(literalCount - 0x101), 5);
            WriteBits((uint)(distanceCount - 1), 5);
            WriteBits((uint)(codeLengthCount - 4), 4);
            for (int j = 0; j < codeLengthCount; j++)
            {
                WriteBits((uint)trees.CodeLengths.Lengths[s_codeLengthOrder[j]], 3);
            }
            // Replays the same run-length sequence that CountFrequencies priced, so every symbol
            // written has a code in the code-length tree.
            encoder.WriteLengths(this, literalCount, distanceCount);
        }
        WriteSymbols(chosen);
        WriteBits((uint)chosen.Literals.Codes[0x100], chosen.Literals.Lengths[0x100]);
        _symbolCount = _matchCount = 0;
        sg_沐.査(_literalFrequencies);
        sg_沐.査(_distanceFrequencies);
        sg_沐.査(_codeLengthFrequencies);
    }

    /// <summary>
    /// Adds each symbol's count times its code length under both the dynamic and the fixed tables;
    /// extra bits are equal under both and are left out.
    /// </summary>
    private static void AddCosts(int[] frequencies, byte[] dynamicLengths, byte[] fixedLengths, ref int dynamicSize, ref int fixedSize)
    {
        int dynamicCost = 0;
        int fixedCost = 0;
        for (int i = 0; i < frequencies.Length; i++)
        {
            int frequency = frequencies[i];
            dynamicCost += dynamicLengths[i] * frequency;
            fixedCost += fixedLengths[i] * frequency;
        }

        dynamicSize = dynamicSize + dynamicCost;
        fixedSize = fixedSize + fixedCost;
    }

    /// <summary>
    /// Walks the symbol bytes in order, taking the next Match at each match marker and the
    /// following byte after each escape, and writes the codes of the given trees.
    /// </summary>
    private void WriteSymbols(HuffmanTrees trees)
    {
        int matchIndex = 0;
        byte[] symbols = _symbols;
        int[] literalCodes = trees.Literals.Codes;
        byte[] literalLengths = trees.Literals.Lengths;
        int[] distanceCodes = trees.Distances.Codes;
        byte[] distanceLengths = trees.Distances.Lengths;
        for (int i = 0; i < _symbolCount; i++)
        {
            byte symbol = symbols[i];
            SymbolKind kind = (SymbolKind)symbol;
            if (kind == SymbolKind.Match)
            {
                Match match = _matches[matchIndex++];
                int bits = literalLengths[match.LengthCode];
                // The Huffman code sits in the low bits with the extra bits just above it, so one
                // WriteBits call sends both in the order they are read back.
                WriteBits((uint)(literalCodes[match.LengthCode] | (match.LengthExtra << bits)), bits + match.LengthExtraBits);
                bits = distanceLengths[match.DistanceCode];
                WriteBits((uint)(distanceCodes[match.DistanceCode] | (match.DistanceExtra << bits)), bits + match.DistanceExtraBits);
                continue;
            }
            if (kind == SymbolKind.Escape)
            {
                symbol = symbols[++i];
            }
            WriteBits((uint)literalCodes[symbol], literalLengths[symbol]);
        }
    }

    /// <summary>
    /// Run-length codes a list of code lengths: 0 to 15 stand for a length, 16 repeats the previous
    /// length 3 to 6 times, 17 repeats zero 3 to 10 times and 18 repeats zero 11 to 138 times.
    /// Symbol, ExtraBits and RepeatValue describe the item last produced by Next, and Previous
    /// carries over from the literal table into the distance table.
    /// </summary>
    private struct CodeLengthEncoder
    {
        internal int Symbol;
        internal int Previous;
        internal int RepeatValue;
        internal int ExtraBits;

        internal void Reset()
        {
            Previous = -1;
        }

        /// <summary>
        /// Starts with no previous length, so the first literal length cannot be sent as a repeat;
        /// WriteLengths starts the same way.
        /// </summary>
        internal int CountFrequencies(HuffmanTrees trees, int literalCount, int distanceCount, int[] frequencies)
        {
            sg_沐.査(frequencies);
            Reset();
            return Count(trees.Literals.Lengths, literalCount, frequencies) + Count(trees.Distances.Lengths, distanceCount, frequencies);
        }

        /// <summary>
        /// Steps through count lengths, tallying each item's symbol and summing the extra bits of
        /// its repeat; runs do not cross the end of the table.
        /// </summary>
        private int Count(byte[] lengths, int count, int[] frequencies)
        {
            int position = 0;
            int extraBits = 0;
            do
            {
                Next(lengths, ref position, count);
                frequencies[Symbol]++;
                extraBits += ExtraBits;
            }
            while (position < count);
            return extraBits;
        }

        internal void WriteLengths(DeflateBlockWriter writer, int literalCount, int distanceCount)
        {
            Reset();
            HuffmanTrees trees = writer._dynamicTrees;
            Write(trees.Literals.Lengths, literalCount, writer);
            Write(trees.Distances.Lengths, distanceCount, writer);
        }

        private void Write(byte[] lengths, int count, DeflateBlockWriter writer)
        {
            int position = 0;
            HuffmanTable codeLengths = writer._dynamicTrees.CodeLengths;
            do
            {
                Next(lengths, ref position, count);
                writer.WriteBits((uint)codeLengths.Codes[Symbol], codeLengths.Lengths[Symbol]);
                if (ExtraBits != 0)
                {
                    writer.WriteBits((uint)RepeatValue, ExtraBits);
                }
            }
            while (position < count);
        }

        /// <summary>
        /// Reads the run starting at position and moves position past it. Example: lengths
        /// 8,8,8,8,8 give 8 first, since nothing precedes it, then symbol 16 with RepeatValue 1 for
        /// the other four; seven zeros give symbol 17 with RepeatValue 4.
        /// </summary>
        internal void Next(byte[] lengths, ref int position, int count)
        {
            int previous = Previous;
            int length = lengths[position];
            Previous = Symbol = length;
            ExtraBits = 0;
            // Zeros may repeat up to 138 times; a nonzero length may repeat up to 6 times only
            // when it equals the length before it and is otherwise sent singly. The run is also
            // clipped at the end of the table.
            int maxRun = length == 0 ? 138 : (length == previous ? 6 : 1);
            if (maxRun > count - position)
            {
                maxRun = count - position;
            }
            int run = 1;
            while (run < maxRun && lengths[position + run] == length)
            {
                run++;
            }
            // Runs shorter than 3 cannot use a repeat code, so one length is sent and the rest are
            // handled by later calls.
            if (run < 3)
            {
                run = 1;
            }
            else if (length == 0)
            {
                if (run <= 10)
                {
                    Symbol = 17;
                    ExtraBits = 3;
                    RepeatValue = run - 3;
                }
                else
                {
                    Symbol = 18;
                    ExtraBits = 7;
                    RepeatValue = run - 11;
                }
            }
            else
            {
                Symbol = 16;
                ExtraBits = 2;
                RepeatValue = run - 3;
            }
            position = position + run;
        }
    }

    /// <summary>
    /// Compact record of one match: length extras stay below 32 and distance extras at most 8191,
    /// so a byte and a ushort hold them.
    /// </summary>
    private struct Match
    {
        private readonly ushort _lengthCode;
        private readonly byte _lengthExtraBits;
        private readonly byte _lengthExtra;
        private readonly byte _distanceCode;
        private readonly byte _distanceExtraBits;
        private readonly ushort _distanceExtra;

        internal int LengthCode => _lengthCode;

        internal int LengthExtraBits => _lengthExtraBits;

        internal int LengthExtra => _lengthExtra;

        internal int DistanceCode => _distanceCode;

        internal int DistanceExtraBits => _distanceExtraBits;

        internal int DistanceExtra => _distanceExtra;

        internal Match(int lengthCode, int lengthExtraBits, int lengthExtra, int distanceCode, int distanceExtraBits, int distanceExtra)
        {
            _lengthCode = (ushort)lengthCode;
            _lengthExtraBits = (byte)lengthExtraBits;
            _lengthExtra = (byte)lengthExtra;
            _distanceCode = (byte)distanceCode;
            _distanceExtraBits = (byte)distanceExtraBits;
            _distanceExtra = (ushort)distanceExtra;
        }
    }

    /// <summary>
    /// A deflate code with its number of extra bits and the inclusive range of values it covers.
    /// </summary>
    private struct CodeRange
    {
        private ushort _code;
        private ushort _extraBits;
        private ushort _min;
        private ushort _max;

        internal int Code => _code;

        internal int ExtraBits => _extraBits;

        internal int Min => _min;

        internal int Max => _max;

        internal CodeRange(int code, int extraBits, int min, int max)
        {
            _code = (ushort)code;
            _extraBits = (ushort)extraBits;
            _min = (ushort)min;
            _max = (ushort)max;
        }
    }

    internal class HuffmanTable
    {
        private readonly byte[] _lengths;
        private readonly int[] _codes;

        internal byte[] Lengths => _lengths;

        internal int[] Codes => _codes;

        internal HuffmanTable(int size)
        {
            _lengths = new byte[size];
            _codes = new int[size];
        }

        /// <summary>
        /// Returns the table size with trailing zero lengths removed, but not below minimum.
        /// </summary>
        internal int UsedLength(int minimum)
        {
            byte[] lengths = _lengths;
            int count = lengths.Length;
            while (count > minimum && lengths[count - 1] == 0)
            {
                count--;
            }
            return count;
        }
    }

    /// <summary>
    /// Binary min-heap keyed on Priority; Dequeue returns the smallest entry and expects a nonempty
    /// queue.
    /// </summary>
    private struct PriorityQueue
    {
        private Entry[] _items;
        private int _count;

        internal int Count => _count;

        internal void Clear()
        {
            _count = 0;
        }

        internal PriorityQueue(int capacity)
        {
            _items = new Entry[capacity];
            _count = 0;
        }

        private static int Parent(int index)
        {
            return (index - 1) / 2;
        }

        private static int LeftChild(int index)
        {
            return index * 2 + 1;
        }

        private static int RightChild(int index)
        {
            return index * 2 + 2;
        }

        /// <summary>
        /// Sifts the new entry up while it is smaller than its parent.
        /// </summary>
        internal void Enqueue(int value, int priority)
        {
            int index = _count;
            _items[_count++] = new Entry(priority, value);
            while (index > 0)
            {
                int parent = Parent(index);
                if (_items[index].Priority >= _items[parent].Priority)
                {
                    break;
                }
                Entry swap = _items[index];
                _items[index] = _items[parent];
                _items[parent] = swap;
                index = parent;
            }
        }

        /// <summary>
        /// Moves the last entry to the root and sifts it down toward the smaller child; on a tie
        /// the right child is taken.
        /// </summary>
        internal Entry Dequeue()
        {
            _count--;
            Entry first = _items[0];
            _items[0] = _items[_count];
            int index = 0;
            while (true)
            {
                int left = LeftChild(index);
                int right = RightChild(index);
                if (left >= _count)
                {
                    break;
                }
                int smaller = (right >= _count || _items[left].Priority < _items[right].Priority) ? left : right;
                if (_items[index].Priority <= _items[smaller].Priority)
                {
                    break;
                }
                Entry swap = _items[index];
                _items[index] = _items[smaller];
                _items[smaller] = swap;
                index = smaller;
            }
            return first;
        }

        internal struct Entry
        {
            internal int Priority;
            internal int Value;

            internal Entry(int priority, int value)
            {
                Priority = priority;
                Value = value;
            }
        }
    }

    /// <summary>
    /// Holds the literal/length, distance and code-length tables plus scratch space for building
    /// them. The fixed variant gets 288 literal codes with set lengths; the dynamic variant gets
    /// 286 and is rebuilt per block through Build.
    /// </summary>
    internal class HuffmanTrees
    {
        internal readonly HuffmanTable Literals;
        internal readonly HuffmanTable Distances;
        internal readonly HuffmanTable CodeLengths;
        private int[] _parents;
        private int[] _depths;
        private int[] _lengthCounts;
        private int[] _nextCodes;
        private PriorityQueue _queue;

        internal HuffmanTrees(bool dynamic)
        {
            // Leaves use their symbol index and internal nodes take indexes from 286 up, so 571
            // entries cover 286 leaves and 285 internal nodes.
            _parents = new int[571];
            _depths = new int[571];
            _queue = new PriorityQueue(0x11e);
            _lengthCounts = new int[0x10];
            _nextCodes = new int[0x10];
            int literalCount = dynamic ? 0x11e : 0x120;
            Literals = new HuffmanTable(literalCount);
            Distances = new HuffmanTable(30);
            CodeLengths = new HuffmanTable(0x13);
            if (!dynamic)
            {
                byte[] lengths = Literals.Lengths;
                for (int i = 0; i < lengths.Length; i++)
                {
                    // Fixed literal lengths are 8 bits for 0 to 143, 9 for 144 to 255, 7 for 256
                    // to 279 and 8 for 280 to 287; every fixed distance code is 5 bits.
                    lengths[i] = (byte)((i < 0x90) ? 8 : ((i < 0x100) ? 9 : ((i < 280) ? 7 : 8)));
                }
                AssignCodes(Literals);
                lengths = Distances.Lengths;
                for (int i = 0; i < lengths.Length; i++)
                {
                    lengths[i] = 5;
                }
                AssignCodes(Distances);
            }
        }

        internal void Build(HuffmanTable table, int[] frequencies, int maxBits)
        {
            BuildLimitedLengths(frequencies, table.Lengths, maxBits);
            AssignCodes(table);
        }

        internal void AssignCodes(HuffmanTable table)
        {
            AssignCodes(table.Lengths, table.Codes, _lengthCounts, _nextCodes);
        }

        /// <summary>
        /// Assigns canonical codes: counts symbols per length, gives each length a starting code
        /// just past all shorter codes, then numbers symbols of equal length in symbol order.
        /// Example: lengths 2,1,3,3 give codes 10, 0, 110 and 111.
        /// </summary>
        private void AssignCodes(byte[] lengths, int[] codes, int[] lengthCounts, int[] nextCodes)
        {
            sg_沐.査(lengthCounts);
            for (int i = 0; i < lengths.Length; i++)
            {
                lengthCounts[lengths[i]]++;
            }
            int code = 0;
            for (int bits = 1; bits < 0x10; bits++)
            {
                nextCodes[bits] = code;
                code += lengthCounts[bits];
                code <<= 1;
            }
            for (int i = 0; i < lengths.Length; i++)
            {
                int length = lengths[i];
                code = nextCodes[length]++;
                codes[i] = 0;
                // Bits are stored reversed because WriteBits sends the least significant bit first
                // while Huffman codes are read most significant first, so 110 is stored as 011.
                for (int bit = 0; bit < length; bit++)
                {
                    codes[i] = (codes[i] << 1) | (code & 1);
                    code >>= 1;
                }
            }
        }

        /// <summary>
        /// Builds a Huffman tree by repeatedly joining the two least frequent nodes and recording
        /// each node's parent, then sets each symbol's length to its depth. Symbols with zero
        /// frequency never get a parent here.
        /// </summary>
        private void BuildLengths(int[] frequencies, byte[] lengths)
        {
            sg_沐.査(_parents);
            _queue.Clear();
            for (int i = 0; i < frequencies.Length; i++)
            {
                if (frequencies[i] > 0)
                {
                    _queue.Enqueue(i, frequencies[i]);
                }
            }
            // Internal node numbers start at 286, past every symbol index, so a parent value of 0
            // can mean no parent.
            int node = 0x11e;
            while (_queue.Count > 1)
            {
                PriorityQueue.Entry first = _queue.Dequeue();
                PriorityQueue.Entry second = _queue.Dequeue();
                _parents[first.Value] = _parents[second.Value] = node;
                _queue.Enqueue(node, first.Priority + second.Priority);
                node++;
            }
            sg_沐.査(_depths);
            // Parents are numbered after their children, so walking from high to low indexes sets
            // each parent's depth before its children read it; the loop starts just below the
            // root, the node created last.
            int index = node - 1;
            while (index-- != 0)
            {
                if (_parents[index] != 0)
                {
                    _depths[index] = 1 + _depths[_parents[index]];
                }
            }
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = (byte)Math.Min(_depths[i], 0xff);
            }
        }

        private void BuildLimitedLengths(int[] frequencies, byte[] lengths, int maxBits)
        {
            int used = 0;
            for (int i = 0; i < frequencies.Length; i++)
            {
                if (frequencies[i] != 0)
                {
                    used++;
                }
            }
            // A single used symbol would form a one-node tree of depth 0, so a dummy symbol 0 or 1
            // with count 1 is added to give two 1-bit codes; this changes the caller's frequency
            // array.
            if (used == 1)
            {
                if (frequencies[0] == 0)
                {
                    frequencies[0] = 1;
                }
                else
                {
                    frequencies[1] = 1;
                }
                used = 2;
            }
            BuildLengths(frequencies, lengths);
            bool tooLong = false;
            for (int i = 0; i < lengths.Length; i++)
            {
                if (lengths[i] > maxBits)
                {
                    tooLong = true;
                    break;
                }
            }
            if (!tooLong)
            {
                return;
            }
            // When any length exceeds maxBits, every used count is raised by the same increment to
            // flatten the tree and the lengths are built once more. Example: maxBits 15, total
            // 10000, smallest 1 and 10 used symbols give excess 7416, divisor 2574 and increment
            // 3.
            int ratio = (maxBits == 15) ? 0xa18 : 0x37;
            int total = 0;
            int smallest = int.MaxValue;
            for (int i = 0; i < frequencies.Length; i++)
            {
                int frequency = frequencies[i];
                if (frequency != 0)
                {
                    if (frequency < smallest)
                    {
                        smallest = frequency;
                    }
                    total += frequency;
                }
            }
            int excess = total - (smallest * ratio);
            int divisor = ratio - used;
            int increment = (excess + divisor - 1) / divisor;
            for (int i = 0; i < frequencies.Length; i++)
            {
                if (frequencies[i] != 0)
                {
                    frequencies[i] += increment;
                }
            }
            BuildLengths(frequencies, lengths);
        }
    }

    /// <summary>
    /// Marker values in _symbols; any byte of 2 or more is a literal in its own right.
    /// </summary>
    private enum SymbolKind : byte
    {
        Escape = 0,
        Match = 1,
        Literal = 2
    }
}
