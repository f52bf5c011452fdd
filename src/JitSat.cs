/// <summary>
/// Compresses bytes into a raw deflate bit stream. DeflateCompressor holds input in a 65536-byte
/// ring buffer and finds repeats of at least five bytes through hash chains over the last 32768
/// positions. It passes each literal or back-reference to DeflateEncoder, which queues them as a
/// compact symbol stream and counts how often each symbol occurs. When the queue fills or input
/// ends, the encoder builds Huffman code lengths, picks whichever of dynamic or fixed codes costs
/// fewer bits, and writes the block least-significant-bit first through a 4096-byte buffer. Callers
/// use Create, then Write any number of times, then Close; Close emits the final block and parks
/// the instance in a shared pool, and its hash heads are reset lazily on the next use.
/// </summary>
internal class DeflateEncoder {
    private const int LiteralLengthSymbolCount = 286;
    private const int EndOfBlockSymbol = 256;
    private const int MaxBits = 16;
    private const int WindowSize = 32768;
    /// <summary>
    /// Holds the fewer than 8 bits still waiting to form a whole byte between WriteBits calls;
    /// bitCount says how many of its low bits are valid.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    private System.IO.Stream output;
    private int outputLength;
    private const int OutputBufferSize = 4096;
    private bool isFinal;
    /// <summary>
    /// Queued block content: each byte is 1 for a match, 0 as an escape followed by a literal 0 or
    /// 1, or any other value as that literal itself.
    /// </summary>
    private byte[] symbols;
    private int symbolCount;
    /// <summary>
    /// Match details in the same order as the 1 markers in symbols; WriteSymbols consumes them in
    /// step with those markers.
    /// </summary>
    private DeflateEncoder.SymbolRecord[] matches;
    private int matchCount;
    private static DeflateEncoder.HuffmanTables fixedTables;
    /// <summary>
    /// Maps a match length 3..258 to its entry in lengthCodes, so AddMatch finds the code by a
    /// single lookup.
    /// </summary>
    private static byte[] lengthCodeIndex;
    private static byte[] distanceCodeIndex;
    /// <summary>
    /// Order in which the 19 code-length code lengths go into a dynamic block header, so that
    /// trailing zeros can be trimmed.
    /// </summary>
    private static byte[] codeLengthOrder;
    private static readonly DeflateEncoder.CodeRange[] lengthCodes;
    private static readonly DeflateEncoder.CodeRange[] distanceCodes;
    private byte[] outputBuffer = new byte[OutputBufferSize];
    private int[] literalFrequencies = new int[286];
    private int[] distanceFrequencies = new int[30];
    private int[] codeLengthFrequencies = new int[19];
    private DeflateEncoder.HuffmanTables dynamicTables = new DeflateEncoder.HuffmanTables(true);
    /// <summary>
    /// Both buffers hold 32768 entries; FlushIfFull writes a block at 32767 symbol bytes, and one
    /// escaped literal adds at most 2, so the symbol buffer never overflows.
    /// </summary>
    internal DeflateEncoder() {
        this.symbols = new byte[32768];
        this.matches = new DeflateEncoder.SymbolRecord[32768];
    }
    /// <summary>
    /// Prepares for a new stream without touching the frequency counters, which WriteBlock already
    /// zeroes after each block.
    /// </summary>
    internal void Reset(System.IO.Stream stream) {
        this.isFinal = false;
        output = stream;
        this.symbolCount = this.matchCount = bitCount = this.outputLength = 0;
    }
    /// <summary>
    /// Writes the final block with its final-block bit set, pads the last partial byte with zero
    /// bits, copies any buffered bytes to the stream, and drops the stream reference; a block is
    /// written even if nothing was queued.
    /// </summary>
    internal void Finish() {
        this.isFinal = true;
        this.Flush();
        if (bitCount != 0) {
            this.WriteBits(0u, 8 - bitCount);
        }
        if (this.outputLength != 0) {
            output.Write(this.outputBuffer, 0, this.outputLength);
        }
        output = null;
    }
    /// <summary>
    /// Appends the low count bits of value after the pending bits, least significant first, and
    /// moves each finished byte into outputBuffer, copying that buffer to the stream whenever it is
    /// full.
    /// </summary>
    internal void WriteBits(uint value, int count) {
        // Shifting by up to 7 pending bits could push a long code past 32 bits, so the low 16 bits
        // go out first. Example: bitCount 7 and count 28 gives 35, so 16 bits are written and the
        // remaining 12 follow.
        if (bitCount + count > 32) {
            this.WriteBits(value & 65535u, 16);
            value >>= 16;
            count -= 16;
        }
        value = bitBuffer | value << bitCount;
        count += bitCount;
        // Drains whole bytes only, so afterwards bitCount is always below 8.
        for (; count >= 8; count -= 8) {
            if (this.outputLength == this.outputBuffer.Length) {
                output.Write(this.outputBuffer, 0, this.outputLength);
                this.outputLength = 0;
            }
            this.outputBuffer[this.outputLength++] = (byte)value;
            value >>= 8;
        }
        bitBuffer = value;
        bitCount = count;
    }
    /// <summary>
    /// Writes whatever is queued as a non-final block, or as the final one when called from Finish.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void Flush() {
        this.WriteBlock();
    }
    /// <summary>
    /// Counts the byte for the literal code table and queues it. Bytes 0 and 1 would clash with the
    /// escape and match markers, so they are stored as a 0 escape followed by the value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void AddLiteral(byte value) {
        this.literalFrequencies[(int)value]++;
        if (value >= 2) {
            this.symbols[this.symbolCount++] = value;
        } else {
            this.symbols[this.symbolCount] = 0;
            this.symbols[this.symbolCount + 1] = value;
            this.symbolCount += 2;
        }
        this.FlushIfFull();
    }
    /// <summary>
    /// The threshold of 32767 leaves room for the two-byte escaped form in the 32768-byte buffer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void FlushIfFull() {
        if (this.symbolCount >= 32767) {
            this.WriteBlock();
        }
    }
    /// <summary>
    /// Turns a match into its deflate length and distance codes plus extra-bit values and counts
    /// both codes. Example: length 20 maps to code 269 with 2 extra bits and value 20-19=1;
    /// distance 100 maps to code 13 with 5 extra bits and value 100-97=3.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void AddMatch(int distance, int length) {
        DeflateEncoder.CodeRange lengthRange = lengthCodes[(int)lengthCodeIndex[length]];
        this.literalFrequencies[lengthRange.Code]++;
        DeflateEncoder.CodeRange distanceRange = distanceCodes[(int)distanceCodeIndex[distance]];
        this.distanceFrequencies[distanceRange.Code]++;
        this.symbols[this.symbolCount++] = 1;
        this.matches[this.matchCount++] = new DeflateEncoder.SymbolRecord(lengthRange.Code, lengthRange.ExtraBits, length - lengthRange.Min, distanceRange.Code, distanceRange.ExtraBits, distance - distanceRange.Min);
        this.FlushIfFull();
    }
    /// <summary>
    /// Chooses between dynamic and fixed Huffman codes by counting the exact bits each would need
    /// for the queued symbols, writes the block header, any tables, the symbols and an end-of-block
    /// code, then clears the queue and the counters.
    /// </summary>
    private void WriteBlock() {
        DeflateEncoder.HuffmanTables tables = this.dynamicTables;
        // The end-of-block symbol is written once per block, so it needs a code even when nothing
        // else was queued.
        this.literalFrequencies[256] = 1;
        tables.Build(tables.Literals, this.literalFrequencies, 15);
        tables.Build(tables.Distances, this.distanceFrequencies, 15);
        // At least 257 literal/length and 1 distance entry are always sent, because the header
        // fields store these counts minus 257 and minus 1.
        int literalCount = tables.Literals.UsedCount(257);
        int distanceCount = tables.Distances.UsedCount(1);
        DeflateEncoder.RunLengthEncoder runLength;
        runLength = default(DeflateEncoder.RunLengthEncoder);
        // First pass of the run-length encoder: counts how often each code-length symbol will be
        // used and returns the total of their extra bits. The Write call below must replay exactly
        // the same sequence.
        int extraBits = runLength.CountFrequencies(tables, literalCount, distanceCount, this.codeLengthFrequencies);
        tables.Build(tables.CodeLengths, this.codeLengthFrequencies, 7);
        int codeLengthCount = 19;
        // Drops trailing zero-length entries in header order but keeps at least 4, because the
        // 4-bit field stores the count minus 4.
        for (; codeLengthCount > 4 && tables.CodeLengths.Lengths[(int)codeLengthOrder[codeLengthCount - 1]] == 0; codeLengthCount--) {
        }
        // 17 bits cover the 3-bit block header and the 5-, 5- and 4-bit count fields written
        // below; each code-length entry then costs 3 bits.
        int dynamicCost = 17;
        dynamicCost += 3 * codeLengthCount;
        dynamicCost += extraBits;
        int fixedCost;
        DeflateEncoder.HuffmanTables fixedSet;
        bool useDynamic;
        DeflateEncoder.HuffmanTables chosen;
        for (int i = 0; i < this.codeLengthFrequencies.Length; i++) {
            dynamicCost += tables.CodeLengths.Lengths[i] * this.codeLengthFrequencies[i];
        }
        dynamicCost += tables.Literals.Lengths[256];
        // A fixed block needs only the 3-bit header before the symbols.
        fixedCost = 3;
        fixedSet = fixedTables;
        fixedCost += fixedSet.Literals.Lengths[256];
        AddCosts(this.literalFrequencies, tables.Literals.Lengths, fixedSet.Literals.Lengths, ref dynamicCost, ref fixedCost);
        AddCosts(this.distanceFrequencies, tables.Distances.Lengths, fixedSet.Distances.Lengths, ref dynamicCost, ref fixedCost);
        // Ties go to fixed codes, which avoid sending tables.
        useDynamic = fixedCost > dynamicCost;
        chosen = useDynamic ? tables : fixedSet;
        // Header bits: 1 if this is the last block, then block type 2 for dynamic or 1 for fixed
        // codes.
        this.WriteBits((uint)(this.isFinal != false ? 1 : 0), 1);
        this.WriteBits((uint)(useDynamic ? 2 : 1), 2);
        if (useDynamic) {
            this.WriteBits((uint)(literalCount - 257), 5);
            this.WriteBits((uint)(distanceCount - 1), 5);
            this.WriteBits((uint)(codeLengthCount - 4), 4);
            for (int i = 0; i < codeLengthCount; i++) {
                this.WriteBits((uint)tables.CodeLengths.Lengths[(int)codeLengthOrder[i]], 3);
            }
            // Second pass of the run-length encoder, emitting the same symbols that
            // CountFrequencies counted.
            runLength.Write(this, literalCount, distanceCount);
        }
        this.WriteSymbols(chosen);
        this.WriteBits((uint)chosen.Literals.Codes[256], (int)chosen.Literals.Lengths[256]);
        // Resetting the counts here lets the next block start empty without Reset being called
        // again.
        this.symbolCount = this.matchCount = 0;
        ArrayHelper.Clear(this.literalFrequencies);
        ArrayHelper.Clear(this.distanceFrequencies);
        ArrayHelper.Clear(this.codeLengthFrequencies);
    }
    /// <summary>
    /// Adds the bit cost of the same symbol frequencies under two code-length tables in one pass.
    /// Only frequencies.Length entries are read, so the 288-entry fixed table is read only up to
    /// 286.
    /// </summary>
    private static void AddCosts(int[] frequencies, byte[] firstLengths, byte[] secondLengths, ref int firstCost, ref int secondCost) {
        int first = 0;
        int second = 0;
        for (int i = 0; i < frequencies.Length; i++) {
            int frequency = frequencies[i];
            first += firstLengths[i] * frequency;
            second += secondLengths[i] * frequency;
        }
        firstCost = firstCost + first;
        secondCost = secondCost + second;
    }
    /// <summary>
    /// Replays the queued symbols with the chosen tables, walking symbols and matches in parallel.
    /// </summary>
    private void WriteSymbols(DeflateEncoder.HuffmanTables tables) {
        int matchIndex = 0;
        byte[] buffer = this.symbols;
        int[] literalCodes = tables.Literals.Codes;
        byte[] literalLengths = tables.Literals.Lengths;
        int[] distanceTableCodes = tables.Distances.Codes;
        byte[] distanceLengths = tables.Distances.Lengths;
        for (int i = 0; i < this.symbolCount; i++) {
            byte value = buffer[i];
            DeflateEncoder.SymbolRecord match;
            int bits;
            DeflateEncoder.BlockKind kind = (DeflateEncoder.BlockKind)value;
            if (kind == DeflateEncoder.BlockKind.Match) {
                match = this.matches[matchIndex++];
                bits = literalLengths[match.LengthCode];
                // Code and extra bits are merged into one WriteBits call: the bit-reversed Huffman
                // code takes the low bits and the extra value sits just above it. Example: a 7-bit
                // code with 2 extra bits writes 9 bits.
                this.WriteBits((uint)(literalCodes[match.LengthCode] | match.LengthExtra << bits), bits + match.LengthExtraBits);
                bits = distanceLengths[match.DistanceCode];
                this.WriteBits((uint)(distanceTableCodes[match.DistanceCode] | match.DistanceExtra << bits), bits + match.DistanceExtraBits);
                continue;
            }
            // An escape means the real literal is the next byte, so the index skips over it.
            if (kind == DeflateEncoder.BlockKind.Escape) {
                value = buffer[i = i + 1];
            }
            this.WriteBits((uint)literalCodes[(int)value], (int)literalLengths[(int)value]);
        }
    }
    /// <summary>
    /// Builds the shared lookup tables once: the length and distance code ranges, the direct index
    /// arrays derived from them, and the fixed Huffman tables.
    /// </summary>
    static DeflateEncoder() {
        codeLengthOrder = new byte[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
        // Each entry is code, extra-bit count, smallest and largest value it covers; the values a
        // code covers equal Min plus every number its extra bits can hold.
        lengthCodes = new DeflateEncoder.CodeRange[]
        {
            new(257, 0, 3, 3),
            new(258, 0, 4, 4),
            new(259, 0, 5, 5),
            new(260, 0, 6, 6),
            new(261, 0, 7, 7),
            new(262, 0, 8, 8),
            new(263, 0, 9, 9),
            new(264, 0, 10, 10),
            new(265, 1, 11, 12),
            new(266, 1, 13, 14),
            new(267, 1, 15, 16),
            new(268, 1, 17, 18),
            new(269, 2, 19, 22),
            new(270, 2, 23, 26),
            new(271, 2, 27, 30),
            new(272, 2, 31, 34),
            new(273, 3, 35, 42),
            new(274, 3, 43, 50),
            new(275, 3, 51, 58),
            new(276, 3, 59, 66),
            new(277, 4, 67, 82),
            new(278, 4, 83, 98),
            new(279, 4, 99, 114),
            new(280, 4, 115, 130),
            new(281, 5, 131, 162),
            new(282, 5, 163, 194),
            new(283, 5, 195, 226),
            new(284, 5, 227, 257),
            new(285, 0, 258, 258),
        };
        distanceCodes = new DeflateEncoder.CodeRange[]
        {
            new(0, 0, 1, 1),
            new(1, 0, 2, 2),
            new(2, 0, 3, 3),
            new(3, 0, 4, 4),
            new(4, 1, 5, 6),
            new(5, 1, 7, 8),
            new(6, 2, 9, 12),
            new(7, 2, 13, 16),
            new(8, 3, 17, 24),
            new(9, 3, 25, 32),
            new(10, 4, 33, 48),
            new(11, 4, 49, 64),
            new(12, 5, 65, 96),
            new(13, 5, 97, 128),
            new(14, 6, 129, 192),
            new(15, 6, 193, 256),
            new(16, 7, 257, 384),
            new(17, 7, 385, 512),
            new(18, 8, 513, 768),
            new(19, 8, 769, 1024),
            new(20, 9, 1025, 1536),
            new(21, 9, 1537, 2048),
            new(22, 10, 2049, 3072),
            new(23, 10, 3073, 4096),
            new(24, 11, 4097, 6144),
            new(25, 11, 6145, 8192),
            new(26, 12, 8193, 12288),
            new(27, 12, 12289, 16384),
            new(28, 13, 16385, 24576),
            new(29, 13, 24577, 32768),
        };
        // Index 0..258; only 3..258 are filled, and the distance array below covers 1..32768.
        lengthCodeIndex = new byte[259];
        for (int i = 0; i < lengthCodes.Length; i++) {
            DeflateEncoder.CodeRange range = lengthCodes[i];
            for (int value = range.Min; value <= range.Max; value++) {
                lengthCodeIndex[value] = (byte)i;
            }
        }
        distanceCodeIndex = new byte[32769];
        for (int i = 0; i < distanceCodes.Length; i++) {
            DeflateEncoder.CodeRange range = distanceCodes[i];
            for (int value = range.Min; value <= range.Max; value++) {
                distanceCodeIndex[value] = (byte)i;
            }
        }
        // Fixed tables are built last because their constructor needs no other static state.
        fixedTables = new DeflateEncoder.HuffmanTables(false);
    }
    /// <summary>
    /// Turns the literal/length and distance code-length arrays into code-length alphabet symbols:
    /// 0..15 for a literal length, 16 to repeat the previous length 3..6 times, 17 for 3..10 zeros
    /// and 18 for 11..138 zeros. The struct stays stateful between the two arrays, so the previous
    /// length carries across the boundary.
    /// </summary>
    private struct RunLengthEncoder {
        internal int symbol;
        internal int previous;
        internal int extraValue;
        internal int extraBits;
        internal void Reset() {
            this.previous = -1;
        }
        /// <summary>
        /// Resets the counts and the previous length, then runs Next over both arrays; the sum
        /// returned is the extra bits that Write will emit.
        /// </summary>
        internal int CountFrequencies(DeflateEncoder.HuffmanTables tables, int literalCount, int distanceCount, int[] frequencies) {
            ArrayHelper.Clear(frequencies);
            this.Reset();
            return this.Count(tables.Literals.Lengths, literalCount, frequencies) + this.Count(tables.Distances.Lengths, distanceCount, frequencies);
        }
        private int Count(byte[] lengths, int count, int[] frequencies) {
            int index = 0;
            int total = 0;
            // A do-while is safe because both counts are at least 1, as WriteBlock guarantees.
            do {
                this.Next(lengths, ref index, count);
                frequencies[symbol]++;
                total += this.extraBits;
            } while (index < count);
            return total;
        }
        internal void Write(DeflateEncoder encoder, int literalCount, int distanceCount) {
            this.Reset();
            DeflateEncoder.HuffmanTables tables = encoder.dynamicTables;
            this.Write(tables.Literals.Lengths, literalCount, encoder);
            this.Write(tables.Distances.Lengths, distanceCount, encoder);
        }
        /// <summary>
        /// Writes each symbol with the dynamic code-length code and then its extra bits, if any.
        /// </summary>
        private void Write(byte[] lengths, int count, DeflateEncoder encoder) {
            int index = 0;
            DeflateEncoder.CodeTable table = encoder.dynamicTables.CodeLengths;
            do {
                this.Next(lengths, ref index, count);
                encoder.WriteBits((uint)table.Codes[symbol], (int)table.Lengths[symbol]);
                if (this.extraBits != 0) {
                    encoder.WriteBits((uint)this.extraValue, this.extraBits);
                }
            } while (index < count);
        }
        /// <summary>
        /// Reads one run starting at index, sets symbol, extraBits and extraValue, and moves index
        /// past the run. Example: lengths 5,5,5,5,5 with no previous length first give a plain 5;
        /// the next call sees the previous length 5, finds a run of 4 and gives symbol 16 with
        /// extra value 1.
        /// </summary>
        internal void Next(byte[] lengths, ref int index, int count) {
            int last = this.previous;
            int length = lengths[index];
            this.previous = symbol = length;
            this.extraBits = 0;
            // Zero runs may reach 138 through symbol 18. A repeat of the previous nonzero length
            // may reach 6 through symbol 16. Any other length has nothing to repeat, so it is sent
            // alone.
            int maxRun = length == 0 ? 138 : length == last ? 6 : 1;
            // Runs never cross the end of the current array.
            if (maxRun > count - index) {
                maxRun = count - index;
            }
            int run = 1;
            for (; run < maxRun && lengths[index + run] == length; run++) {
            }
            // Runs shorter than 3 cannot use a repeat symbol, so only one length is consumed and
            // the rest are handled by later calls.
            if (run < 3) {
                run = 1;
            } else if (length == 0) {
                if (run <= 10) {
                    symbol = 17;
                    this.extraBits = 3;
                    this.extraValue = run - 3;
                } else {
                    symbol = 18;
                    this.extraBits = 7;
                    this.extraValue = run - 11;
                }
            } else {
                symbol = 16;
                this.extraBits = 2;
                this.extraValue = run - 3;
            }
            index = index + run;
        }
    }
    /// <summary>
    /// Packed form of one match; the narrow fields fit since length extras stay below 32 and
    /// distance extras below 8192.
    /// </summary>
    private struct SymbolRecord {
        private readonly ushort lengthCode;
        private readonly byte lengthExtraBits;
        private readonly byte lengthExtra;
        private readonly byte distanceCode;
        private readonly byte distanceExtraBits;
        private readonly ushort distanceExtra;
        internal int LengthCode {
            get { return lengthCode; }
        }
        internal int LengthExtraBits {
            get { return lengthExtraBits; }
        }
        internal int LengthExtra {
            get { return lengthExtra; }
        }
        internal int DistanceCode {
            get { return distanceCode; }
        }
        internal int DistanceExtraBits {
            get { return distanceExtraBits; }
        }
        internal int DistanceExtra {
            get { return distanceExtra; }
        }
        internal SymbolRecord(int lengthCode, int lengthExtraBits, int lengthExtra, int distanceCode, int distanceExtraBits, int distanceExtra) {
            this.lengthCode = (ushort)lengthCode;
            this.lengthExtraBits = (byte)lengthExtraBits;
            this.lengthExtra = (byte)lengthExtra;
            this.distanceCode = (byte)distanceCode;
            this.distanceExtraBits = (byte)distanceExtraBits;
            this.distanceExtra = (ushort)distanceExtra;
        }
    }
    /// <summary>
    /// One deflate length or distance code and the range of values it covers.
    /// </summary>
    private struct CodeRange {
        private ushort code;
        private ushort extraBits;
        private ushort min;
        private ushort max;
        internal int Code {
            get { return code; }
        }
        internal int ExtraBits {
            get { return extraBits; }
        }
        internal int Min {
            get { return min; }
        }
        internal int Max {
            get { return max; }
        }
        internal CodeRange(int code, int extraBits, int min, int max) {
            this.code = (ushort)code;
            this.extraBits = (ushort)extraBits;
            this.min = (ushort)min;
            this.max = (ushort)max;
        }
    }
    /// <summary>
    /// Per-symbol code lengths and codes for one alphabet; the codes are stored bit-reversed so
    /// WriteBits can emit them least significant bit first.
    /// </summary>
    internal class CodeTable {
        private readonly byte[] lengths;
        private readonly int[] codes;
        internal byte[] Lengths {
            get { return lengths; }
        }
        internal int[] Codes {
            get { return codes; }
        }
        internal CodeTable(int size) {
            lengths = new byte[size];
            codes = new int[size];
        }
        /// <summary>
        /// Returns the table size minus trailing zero-length entries, never less than minimum.
        /// </summary>
        internal int UsedCount(int minimum) {
            byte[] values = lengths;
            int count = values.Length;
            for (; count > minimum && values[count - 1] == 0; count--) {
            }
            return count;
        }
    }
    /// <summary>
    /// Array-based binary min-heap of symbol/weight pairs used to build Huffman trees; Pop assumes
    /// the heap is not empty.
    /// </summary>
    private struct MinHeap {
        private DeflateEncoder.MinHeap.HeapNode[] nodes;
        private int count;
        internal int Count {
            get { return count; }
        }
        internal void Clear() {
            count = 0;
        }
        internal MinHeap(int capacity) {
            nodes = new DeflateEncoder.MinHeap.HeapNode[capacity];
            count = 0;
        }
        private static int Parent(int index) {
            return (index - 1) / 2;
        }
        private static int LeftChild(int index) {
            return index * 2 + 1;
        }
        private static int RightChild(int index) {
            return index * 2 + 2;
        }
        /// <summary>
        /// Appends at the end and swaps upward while the new weight is smaller than its parent's.
        /// </summary>
        internal void Push(int symbol, int weight) {
            int index = count;
            nodes[count++] = new DeflateEncoder.MinHeap.HeapNode(weight, symbol);
            {
                int parent;
                for (; index > 0; index = parent) {
                    parent = Parent(index);
                    if (nodes[index].Weight >= nodes[parent].Weight) {
                        break;
                    }
                    DeflateEncoder.MinHeap.HeapNode swap = nodes[index];
                    nodes[index] = nodes[parent];
                    nodes[parent] = swap;
                }
            }
        }
        /// <summary>
        /// Moves the last node into the root and sifts it down toward the smaller child, choosing
        /// the right child when the two weights are equal.
        /// </summary>
        internal DeflateEncoder.MinHeap.HeapNode Pop() {
            count--;
            int index, left, right, smallest;
            DeflateEncoder.MinHeap.HeapNode top = nodes[0];
            nodes[0] = nodes[count];
            index = 0;
            while (true) {
                left = LeftChild(index);
                right = RightChild(index);
                if (left >= count) {
                    break;
                }
                if (right >= count || nodes[left].Weight < nodes[right].Weight) {
                    smallest = left;
                } else {
                    smallest = right;
                }
                if (nodes[index].Weight <= nodes[smallest].Weight) {
                    break;
                }
                DeflateEncoder.MinHeap.HeapNode swap = nodes[index];
                nodes[index] = nodes[smallest];
                nodes[smallest] = swap;
                index = smallest;
            }
            return top;
        }
        internal struct HeapNode {
            internal int Weight;
            internal int Symbol;
            internal HeapNode(int weight, int symbol) {
                this.Weight = weight;
                this.Symbol = symbol;
            }
        }
    }
    /// <summary>
    /// Holds the literal/length, distance and code-length tables plus scratch arrays for building
    /// them. A dynamic instance is rebuilt each block; the fixed one is filled once with the
    /// standard fixed lengths.
    /// </summary>
    internal class HuffmanTables {
        /// <summary>
        /// Tree nodes: 286 leaves at most plus at most 285 merged nodes, numbered from 286 upward.
        /// </summary>
        private const int NodeCount = 571;
        internal readonly DeflateEncoder.CodeTable Literals;
        internal readonly DeflateEncoder.CodeTable Distances;
        internal readonly DeflateEncoder.CodeTable CodeLengths;
        private int[] parents;
        private int[] depths;
        private int[] lengthCounts;
        private int[] nextCodes;
        private DeflateEncoder.MinHeap heap;
        internal HuffmanTables(bool dynamic) {
            this.parents = new int[571];
            this.depths = new int[571];
            // 286 covers the largest alphabet; each merge pops two and pushes one, so the heap
            // never grows past its initial fill.
            this.heap = new DeflateEncoder.MinHeap(286);
            lengthCounts = new int[16];
            this.nextCodes = new int[16];
            int literalSize = dynamic ? 286 : 288;
            this.Literals = new DeflateEncoder.CodeTable(literalSize);
            this.Distances = new DeflateEncoder.CodeTable(30);
            this.CodeLengths = new DeflateEncoder.CodeTable(19);
            // Fixed lengths: 8 bits for symbols 0-143, 9 for 144-255, 7 for 256-279, 8 for
            // 280-287, and 5 for every distance.
            if (!dynamic) {
                byte[] lengths = this.Literals.Lengths;
                for (int i = 0; i < lengths.Length; i++) {
                    lengths[i] = (byte)(i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8);
                }
                this.AssignCodes(this.Literals);
                lengths = this.Distances.Lengths;
                for (int i = 0; i < lengths.Length; i++) {
                    lengths[i] = 5;
                }
                this.AssignCodes(this.Distances);
            }
        }
        /// <summary>
        /// Derives code lengths from the frequencies, capped at maxBits, then assigns canonical
        /// codes; the frequency array may be changed in place.
        /// </summary>
        internal void Build(DeflateEncoder.CodeTable table, int[] frequencies, int maxBits) {
            this.BuildLengths(frequencies, table.Lengths, maxBits);
            this.AssignCodes(table);
        }
        internal void AssignCodes(DeflateEncoder.CodeTable table) {
            this.AssignCodes(table.Lengths, table.Codes, lengthCounts, this.nextCodes);
        }
        /// <summary>
        /// Assigns canonical Huffman codes: symbols of equal length get consecutive codes in symbol
        /// order, and shorter lengths come first. Example: lengths 2,1,3,3 give codes 10, 0, 110
        /// and 111, which are stored reversed as 1, 0, 3 and 7.
        /// </summary>
        private void AssignCodes(byte[] lengths, int[] codes, int[] counts, int[] next) {
            ArrayHelper.Clear(counts);
            int code;
            for (int i = 0; i < lengths.Length; i++) {
                int length = lengths[i];
                counts[length]++;
            }
            code = 0;
            // next[bits] becomes the first code of each length, shifted left once per length step
            // as the canonical scheme requires.
            for (int bits = 1; bits < 16; bits++) {
                next[bits] = code;
                code += counts[bits];
                code <<= 1;
            }
            for (int i = 0; i < lengths.Length; i++) {
                int length = lengths[i];
                code = next[length]++;
                codes[i] = 0;
                // Reverses the code bit by bit so the most significant bit leaves first under
                // least-significant-first output; zero-length symbols get code 0.
                for (int bit = 0; bit < length; bit++) {
                    codes[i] = codes[i] << 1 | code & 1;
                    code >>= 1;
                }
            }
        }
        /// <summary>
        /// Builds a Huffman tree by repeatedly merging the two lightest nodes and sets each
        /// symbol's length to its depth. Unused symbols get length 0.
        /// </summary>
        private void ComputeLengths(int[] frequencies, byte[] lengths) {
            ArrayHelper.Clear(this.parents);
            this.heap.Clear();
            int nextNode;
            for (int i = 0; i < frequencies.Length; i++) {
                if (frequencies[i] > 0) {
                    this.heap.Push(i, frequencies[i]);
                }
            }
            // Merged nodes are numbered from 286 upward, so a parent entry of 0 can safely mean
            // "no parent".
            nextNode = 286;
            while (this.heap.Count > 1) {
                DeflateEncoder.MinHeap.HeapNode first = this.heap.Pop();
                DeflateEncoder.MinHeap.HeapNode second = this.heap.Pop();
                this.parents[first.Symbol] = this.parents[second.Symbol] = nextNode;
                this.heap.Push(nextNode, first.Weight + second.Weight);
                nextNode++;
            }
            ArrayHelper.Clear(this.depths);
            {
                int node = nextNode - 1;
                // Each parent is numbered above its children, so walking downward from the node
                // just below the root fills a parent's depth before its children read it. The root
                // keeps depth 0.
                while (node-- != 0) {
                    if (this.parents[node] != 0) {
                        this.depths[node] = 1 + this.depths[this.parents[node]];
                    }
                }
                for (int i = 0; i < lengths.Length; i++) {
                    lengths[i] = (byte)System.Math.Min(this.depths[i], 255);
                }
            }
        }
        /// <summary>
        /// Computes lengths and, if any exceeds maxBits, raises every used frequency by the same
        /// amount and rebuilds once. Bringing the weights closer together gives a flatter tree.
        /// </summary>
        private void BuildLengths(int[] frequencies, byte[] lengths, int maxBits) {
            int used = 0;
            int limit, total, minimum, spare, increment, i;
            for (i = 0; i < frequencies.Length; i++) {
                if (frequencies[i] != 0) {
                    used++;
                }
            }
            // A lone symbol would get depth 0; adding a dummy symbol 0 or 1 gives both a 1-bit
            // code.
            if (used == 1) {
                if (frequencies[0] == 0) {
                    frequencies[0] = 1;
                } else {
                    frequencies[1] = 1;
                }
                used = 2;
            }
            this.ComputeLengths(frequencies, lengths);
            int index = 0;
            while (true) {
                if (index == lengths.Length) {
                    return;
                }
                if (lengths[index] > maxBits) {
                    break;
                }
                index++;
            }
            // Target ratio between total and smallest weight: 2584 for 15-bit limits and 55 for
            // any other limit, which here means 7.
            limit = maxBits == 15 ? 2584 : 55;
            total = 0;
            minimum = int.MaxValue;
            for (int j = 0; j < frequencies.Length; j++) {
                int frequency = frequencies[j];
                if (frequency != 0) {
                    if (frequency < minimum) {
                        minimum = frequency;
                    }
                    total += frequency;
                }
            }
            int excess = total - minimum * limit;
            spare = limit - used;
            // Rounds the increment up. Example: limit 55, 19 used symbols, total 10000 and
            // smallest 1 give excess 9945, spare 36 and an increment of 277.
            increment = (excess + spare - 1) / spare;
            for (int j = 0; j < frequencies.Length; j++) {
                if (frequencies[j] != 0) {
                    frequencies[j] += increment;
                }
            }
            this.ComputeLengths(frequencies, lengths);
        }
    }
    /// <summary>
    /// Marker values written into the symbol buffer.
    /// </summary>
    private enum BlockKind : byte {
        Escape = 0,
        Match = 1,
        Literal = 2,
    }
}

/// <summary>
/// Finds back-references in the input and feeds literals and matches to its DeflateEncoder.
/// </summary>
internal class DeflateCompressor {
    private const int WindowSize = 32768;
    private const int HashSize = 65536;
    private const int MaxChainLength = 8;
    private const int MinMatch = 5;
    /// <summary>
    /// End-of-chain sentinel; chain slots only go up to 32767, so 65535 never clashes with a real
    /// slot.
    /// </summary>
    private const int NoLink = 65535;
    /// <summary>
    /// One link per window position slot, forming doubly linked lists per hash bucket; the newest
    /// entry is the bucket head and Previous points to older entries.
    /// </summary>
    private readonly DeflateCompressor.ChainLink[] chain;
    /// <summary>
    /// Chain slot that the current byte will take; it wraps at 32768.
    /// </summary>
    private int position;
    /// <summary>
    /// Set once all 32768 slots are filled; from then on each Insert first unlinks the oldest entry
    /// in the slot it reuses.
    /// </summary>
    private bool wrapped;
    /// <summary>
    /// Number of slots filled before the first wrap, so ResetChains clears only heads that may be
    /// set.
    /// </summary>
    private int chainCount;
    private readonly ushort[] hashHeads;
    private DeflateCompressor.SlidingWindow window;
    internal bool finished;
    /// <summary>
    /// False after Close; the next Process clears the hash heads before searching.
    /// </summary>
    internal bool prepared;
    internal DeflateEncoder encoder;
    /// <summary>
    /// Links pooled instances into a free list.
    /// </summary>
    private DeflateCompressor nextFree;
    /// <summary>
    /// Records the current byte's position under hash and advances the window by exactly one byte;
    /// Process relies on one Insert per consumed byte. When slots wrap, the reused slot holds the
    /// oldest position and is unlinked first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void Insert(int hash) {
        int index = this.position;
        DeflateCompressor.ChainLink[] links = this.chain;
        ref DeflateCompressor.ChainLink link = ref links[index];
        ushort[] heads = this.hashHeads;
        int previous;
        if (this.wrapped) {
            if (link.Previous != DeflateCompressor.NoLink) {
                links[(int)link.Previous].Next = link.Next;
            }
            if (link.Next != DeflateCompressor.NoLink) {
                links[(int)link.Next].Previous = link.Previous;
            } else {
                // An entry without a newer neighbour is its bucket's head, so the head falls back
                // to the older entry.
                heads[(int)link.Hash] = link.Previous;
            }
            // Once wrapped, history stays at 32768 bytes, so the oldest byte drops out as position
            // moves on.
            this.window.Slide();
            this.position = index + 1 & 32767;
        } else {
            this.window.Advance();
            this.chainCount++;
            this.position = this.position + 1;
            if (this.position == 32768) {
                this.wrapped = true;
                this.position = 0;
            }
        }
        // Pushes the slot onto the front of its bucket's list, linking it to the previous head in
        // both directions.
        previous = heads[hash];
        heads[hash] = (ushort)index;
        link.Previous = (ushort)previous;
        link.Next = DeflateCompressor.NoLink;
        link.Hash = (ushort)hash;
        if (previous != DeflateCompressor.NoLink) {
            links[previous].Next = (ushort)index;
        }
    }
    /// <summary>
    /// Processes everything that still has 5 bytes ahead, sends the last 0 to 4 bytes as literals,
    /// and writes the final block.
    /// </summary>
    private void Complete() {
        this.finished = true;
        this.Process(5);
        for (int remaining = this.window.Available(); remaining != 0; remaining--) {
            this.encoder.AddLiteral(this.window.Current());
            this.window.Step();
        }
        this.encoder.Finish();
    }
    /// <summary>
    /// Walks a hash chain from candidate toward older entries and returns the longest match of at
    /// least 5 bytes, or 0, setting distance for it. The walk stops early at maxLength or after 8
    /// candidates whose 5-byte prefix matched.
    /// </summary>
    private static int FindMatch(byte[] data, int start, int maxLength, int candidate, int current, DeflateCompressor.ChainLink[] links, ref int distance) {
        if (maxLength > 258) {
            maxLength = 258;
        }
        int best = 0;
        int tries = 0;
        int first = data[start];
        int second = data[start + 1 & DeflateCompressor.SlidingWindow.Mask];
        int third = data[start + 2 & DeflateCompressor.SlidingWindow.Mask];
        int fourth = data[start + 3 & DeflateCompressor.SlidingWindow.Mask];
        int fifth = data[start + 4 & DeflateCompressor.SlidingWindow.Mask];
        do {
            // Converts a chain slot into a distance. Example: current 100 and candidate 90 give
            // distance 10; a candidate equal to current, the oldest slot, gives 32768.
            int offset = 32768 - (candidate + 32768 - current & 32767);
            int other = start - offset & DeflateCompressor.SlidingWindow.Mask;
            // When neither run crosses the ring buffer's end, bytes are compared without masking.
            if (start + maxLength <= DeflateCompressor.SlidingWindow.Size & other + maxLength <= DeflateCompressor.SlidingWindow.Size) {
                // The 16-bit hash can collide, so the first five bytes are checked directly.
                if (first == data[other] && second == data[other + 1] && third == data[other + 2] && fourth == data[other + 3] && fifth == data[other + 4]) {
                    // Quick reject: a candidate differing at offset best cannot beat the current
                    // best.
                    if (data[start + best] == data[other + best]) {
                        // Confirms bytes 5 up to best also match before extending past them.
                        int k = 5;
                        while (k < best && data[start + k] == data[other + k]) {
                            k++;
                        }
                        if (k >= best) {
                            if (best == 0) {
                                // With only 5 bytes allowed, the first full prefix match is
                                // already the longest possible.
                                if (maxLength == 5) {
                                    distance = offset;
                                    return 5;
                                }
                                best = 4;
                            }
                            best++;
                            distance = offset;
                            while (best != maxLength && data[start + best] == data[other + best]) {
                                best++;
                            }
                            if (best == maxLength) {
                                return best;
                            }
                        }
                    }
                    if ((tries = tries + 1) == 8) {
                        return best;
                    }
                }
            } else {
                // Slow path for runs that wrap around the ring buffer: every index is masked.
                int k = 0;
                while (k != maxLength && data[start + k & DeflateCompressor.SlidingWindow.Mask] == data[other + k & DeflateCompressor.SlidingWindow.Mask]) {
                    k++;
                }
                if (k == maxLength) {
                    distance = offset;
                    return maxLength;
                }
                if (k >= 5) {
                    if (k > best) {
                        best = k;
                        distance = offset;
                    }
                    if ((tries = tries + 1) == 8) {
                        return best;
                    }
                }
            }
            // Moves to the next older entry in the same bucket.
            candidate = (int)links[candidate].Previous;
        } while (candidate != DeflateCompressor.NoLink);
        return best;
    }
    /// <summary>
    /// Clears only buckets recorded in used slots instead of all 65536 heads. Stale links need no
    /// clearing, because before the next wrap Insert overwrites every field of a slot it takes.
    /// </summary>
    private void ResetChains() {
        for (int count = this.chainCount, i = 0; i < count; i++) {
            this.hashHeads[(int)this.chain[i].Hash] = DeflateCompressor.NoLink;
        }
        this.chainCount = 0;
        this.wrapped = false;
        this.prepared = true;
    }
    /// <summary>
    /// Encodes from the window until fewer than minLookahead bytes are pending: 262 while input
    /// streams in, so a full-length match always fits, and 5 at the end.
    /// </summary>
    private void Process(int minLookahead) {
        if (!this.prepared) {
            this.ResetChains();
        }
        int distance = 0;
        int length = 0;
        while (true) {
            int available = this.window.Available();
            if (available < minLookahead) {
                break;
            }
            int hash = this.window.Hash();
            int candidate = this.hashHeads[hash];
            if (candidate != DeflateCompressor.NoLink) {
                // A match found here is always 5 to 258 bytes long.
                if ((length = FindMatch(this.window.Buffer, this.window.Position, available, candidate, this.position, this.chain, ref distance)) != 0) {
                    this.encoder.AddMatch(distance, length);
                    // Every position inside the match is hashed, and each hash reads 5 bytes, so
                    // the last one needs length+4 bytes available. With minLookahead 262 this
                    // always holds; it can fail only during Complete.
                    if (length + 5 - 1 <= available) {
                        while (true) {
                            this.Insert(hash);
                            if ((length = length - 1) == 0) {
                                break;
                            }
                            hash = this.window.Hash();
                        }
                        continue;
                    }
                    // Near the end, the match bytes are skipped without entering them into the
                    // chains.
                    do {
                        this.window.Step();
                    } while (--length != 0);
                    continue;
                }
            }
            this.encoder.AddLiteral(this.window.Current());
            this.Insert(hash);
        }
    }
    /// <summary>
    /// Reuses a pooled instance when one is available, otherwise allocates one, and binds it to the
    /// output stream.
    /// </summary>
    internal static DeflateCompressor Create(System.IO.Stream output) {
        DeflateCompressor compressor;
        lock (pool.SyncRoot()) {
            if (pool.TryTake(out compressor)) {
                pool.Set(compressor.nextFree);
                compressor.nextFree = null;
            }
        }
        if (compressor == null) {
            compressor = new DeflateCompressor();
        }
        compressor.Reset(output);
        return compressor;
    }
    /// <summary>
    /// Heads start at NoLink so a fresh instance needs no ResetChains work, though prepared stays
    /// false until the first Process.
    /// </summary>
    private DeflateCompressor() {
        this.chain = new DeflateCompressor.ChainLink[32768];
        this.window = default(DeflateCompressor.SlidingWindow);
        this.hashHeads = new ushort[65536];
        for (int i = 0; i < this.hashHeads.Length; i++) {
            this.hashHeads[i] = DeflateCompressor.NoLink;
        }
        this.encoder = new DeflateEncoder();
    }
    /// <summary>
    /// Chain state is left for ResetChains on the first Process call.
    /// </summary>
    private void Reset(System.IO.Stream output) {
        this.finished = false;
        this.position = 0;
        this.window.Reset();
        this.encoder.Reset(output);
    }
    /// <summary>
    /// Copies input into the window; encoding happens inside Append whenever enough data is
    /// pending.
    /// </summary>
    internal void Write(byte[] data, int offset, int count) {
        this.window.Append(this, data, offset, count);
    }
    /// <summary>
    /// Finishes the stream, marks the chains for a lazy reset and pushes this instance onto the
    /// pool's free list; it must not be used again until Create returns it.
    /// </summary>
    internal void Close() {
        this.Complete();
        this.prepared = false;
        lock (pool.SyncRoot()) {
            pool.TryTake(out this.nextFree);
            pool.Set(this);
        }
    }
    private static ObjectSlot<DeflateCompressor> pool = new ObjectSlot<DeflateCompressor>(null);
    /// <summary>
    /// Ring buffer of 65536 bytes: up to 32768 already-encoded history bytes behind position,
    /// followed by pending lookahead.
    /// </summary>
    private struct SlidingWindow {
        private const int InitialPosition = 0;
        private const int MinLookahead = 262;
        internal byte[] buffer;
        /// <summary>
        /// Index of the next byte to encode.
        /// </summary>
        private int position;
        /// <summary>
        /// Count of encoded bytes kept behind position, capped at 32768 by Step and Slide.
        /// </summary>
        private int history;
        /// <summary>
        /// History plus pending bytes currently stored.
        /// </summary>
        private int length;
        internal static int Size {
            get { return 65536; }
        }
        internal static int Mask {
            get { return Size - 1; }
        }
        /// <summary>
        /// Hashes the 5 bytes at position as a base-33 polynomial (33^4=1185921 down to 1), keeping
        /// the low 16 bits as the bucket index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal int Hash() {
            byte[] data = buffer;
            int index = position;
            return data[index] * 1185921 + data[index + 1 & Mask] * 35937 + data[index + 2 & Mask] * 1089 + data[index + 3 & Mask] * 33 + data[index + 4 & Mask] & 65535;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal byte Current() {
            return buffer[position];
        }
        /// <summary>
        /// The buffer is allocated once and kept when a pooled instance is reused.
        /// </summary>
        internal void Reset() {
            if (buffer == null) {
                buffer = new byte[Size];
            }
            length = position = history = 0;
        }
        /// <summary>
        /// Copies data in pieces that stop at the free space and the physical end of the buffer.
        /// When the buffer is full it encodes down to fewer than 262 pending bytes, which frees
        /// space by sliding.
        /// </summary>
        internal void Append(DeflateCompressor compressor, byte[] data, int offset, int count) {
            while (count != 0) {
                int chunk = System.Math.Min(count, Size - length);
                if (chunk == 0) {
                    compressor.Process(262);
                } else {
                    // Writes just after the pending bytes. Example: position 100, length 500 and
                    // history 100 give start 500.
                    int start = position + (length - history) & Mask;
                    if (start + chunk > Size) {
                        chunk = Size - start;
                    }
                    ArrayHelper.Copy(data, offset, buffer, start, chunk);
                    length += chunk;
                    offset += chunk;
                    count -= chunk;
                }
            }
            // Encoding is deferred until more than 2048 bytes are pending, so small writes are
            // batched.
            if (length - history > 2048) {
                compressor.Process(262);
            }
        }
        internal int Position {
            get { return position; }
        }
        internal byte[] Buffer {
            get { return buffer; }
        }
        /// <summary>
        /// Pending bytes, capped at 262 because no match can use more.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal int Available() {
            return System.Math.Min(length - history, 262);
        }
        /// <summary>
        /// Drops the oldest history byte and moves position on, masked around the ring.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal void Slide() {
            length--;
            position = position + 1 & Mask;
        }
        /// <summary>
        /// Grows history; used only before history reaches 32768, while position still needs no
        /// mask.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal void Advance() {
            history++;
            position++;
        }
        /// <summary>
        /// Consumes one byte without touching the hash chains, growing history until it reaches
        /// 32768 and sliding after that.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal void Step() {
            if (history < 32768) {
                this.Advance();
                return;
            }
            this.Slide();
        }
        internal enum WindowEvent : byte {
            None = 0,
            Advanced = 1,
            Slid = 2,
        }
    }
    /// <summary>
    /// Previous is the older entry in the same bucket, Next the newer one, and Hash the bucket,
    /// which is kept for unlinking and for ResetChains.
    /// </summary>
    private struct ChainLink {
        internal ushort Previous;
        internal ushort Next;
        internal ushort Hash;
    }
}
