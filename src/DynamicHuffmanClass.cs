/*
 * Finds repeated byte sequences in written data and passes literals and (distance, length) matches
 * to a DeflateBlockWriter. Input is copied into a 64 KiB circular window; Compress walks the
 * pending bytes, hashes the next five, follows a chain of earlier positions with that hash to find
 * the longest match, and records each consumed position in the chains. Chains live in 32768 slots
 * linked by _older and _newer with 0xffff as the end marker, and _hashHeads holds the newest slot
 * per hash. Acquire reuses or creates an instance and starts it on a stream; Release compresses
 * the rest, writes the final block and pools it.
 */
using System;
using System.IO;

internal class DynamicHuffmanClass
{
    /// <summary>
    /// _newer and _older link the slots of one hash from newest to oldest; _slotHash records the
    /// hash each slot was filed under so it can be unlinked when reused.
    /// </summary>
    private readonly ushort[] _newer;
    private readonly ushort[] _older;
    private readonly ushort[] _slotHash;
    /// <summary>
    /// _slot is the next slot to fill; _windowFull turns true once all 32768 are used, after which
    /// each new slot replaces the oldest.
    /// </summary>
    private int _slot;
    private bool _windowFull;
    private int _slotsUsed;
    private readonly ushort[] _hashHeads;
    private SlidingWindow _window;
    internal bool Finished;
    /// <summary>
    /// False after Release, so the next Compress first clears the hash heads left by the previous
    /// use.
    /// </summary>
    internal bool IsReset;
    internal DeflateBlockWriter Writer;
    private DynamicHuffmanClass _pooled;

    private static sg_泃<DynamicHuffmanClass> _pool = new sg_泃<DynamicHuffmanClass>(null);

    /// <summary>
    /// Consumes the current window byte and files its position under hash. Once all slots are used,
    /// the slot being reused is unlinked first, moving its hash head to the older neighbour if it
    /// was the newest, and the window slides instead of growing its history.
    /// </summary>
    private void InsertHash(int hash)
    {
        int slot = _slot;
        if (_windowFull)
        {
            int newer = _newer[slot];
            int older = _older[slot];
            if (older != 0xffff)
            {
                _newer[older] = (ushort)newer;
            }
            if (newer != 0xffff)
            {
                _older[newer] = (ushort)older;
            }
            else
            {
                int oldHash = _slotHash[slot];
                _hashHeads[oldHash] = (ushort)older;
            }
            _window.Slide();
            _slot = (slot + 1) & 0x7fff;
        }
        else
        {
            _window.Advance();
            _slotsUsed++;
            _slot = slot + 1;
            if (_slot == 0x8000)
            {
                _windowFull = true;
                _slot = 0;
            }
        }
        // The new slot becomes the head of its hash chain, pointing back at the previous head.
        int head = _hashHeads[hash];
        _hashHeads[hash] = (ushort)slot;
        if (head != 0xffff)
        {
            _newer[head] = (ushort)slot;
        }
        _older[slot] = (ushort)head;
        _newer[slot] = 0xffff;
        _slotHash[slot] = (ushort)hash;
    }

    /// <summary>
    /// Compresses until fewer than five bytes are pending, since a hash needs five, sends those
    /// last bytes as literals and writes the final block.
    /// </summary>
    private void Finish()
    {
        Finished = true;
        Compress(5);
        for (int remaining = _window.Lookahead(); remaining != 0; remaining--)
        {
            Writer.WriteLiteral(_window.CurrentByte());
            _window.Skip();
        }
        Writer.Finish();
    }

    /// <summary>
    /// Walks the chain from chainSlot through older, comparing each candidate with the bytes at
    /// position, and returns the longest match of at least 5 bytes (0 if none), capped at 258 and
    /// at maxLength, with its distance in distance. Candidates whose first five bytes match count
    /// as tries, and the search stops after 8.
    /// </summary>
    private static int FindMatch(byte[] data, int position, int maxLength, int chainSlot, int currentSlot, ushort[] older, ref int distance)
    {
        if (maxLength > 0x102)
        {
            maxLength = 0x102;
        }
        int best = 0;
        int tries = 0;
        int byte0 = data[position];
        int byte1 = data[(position + 1) & SlidingWindow.Mask];
        int byte2 = data[(position + 2) & SlidingWindow.Mask];
        int byte3 = data[(position + 3) & SlidingWindow.Mask];
        int byte4 = data[(position + 4) & SlidingWindow.Mask];
        do
        {
            // Distance comes from how many slots lie between the candidate and the current slot.
            // Example: current slot 10 and chain slot 7 give (7 + 32768 - 10) & 32767 = 32765, so
            // distance 3.
            int candidateDistance = 0x8000 - ((chainSlot + 0x8000 - currentSlot) & 0x7fff);
            int candidate = (position - candidateDistance) & SlidingWindow.Mask;
            // When neither span crosses the end of the buffer the bytes are read unmasked;
            // otherwise the loop below masks every index.
            if (position + maxLength <= SlidingWindow.Size && candidate + maxLength <= SlidingWindow.Size)
            {
                if (byte0 == data[candidate] && byte1 == data[candidate + 1] && byte2 == data[candidate + 2] && byte3 == data[candidate + 3] && byte4 == data[candidate + 4])
                {
                    // Checking the byte at the current best length first rejects candidates that
                    // cannot beat it before bytes 5 to best - 1 are compared.
                    bool longer = data[position + best] == data[candidate + best];
                    for (int i = 5; longer && i < best; i++)
                    {
                        longer = data[position + i] == data[candidate + i];
                    }
                    if (longer)
                    {
                        if (best == 0)
                        {
                            if (maxLength == 5)
                            {
                                distance = candidateDistance;
                                return 5;
                            }
                            best = 4;
                        }
                        best++;
                        distance = candidateDistance;
                        while (best != maxLength && data[position + best] == data[candidate + best])
                        {
                            best++;
                        }
                        if (best == maxLength)
                        {
                            return best;
                        }
                    }
                    if (++tries == 8)
                    {
                        return best;
                    }
                }
            }
            else
            {
                for (int i = 0; ; i++)
                {
                    if (i == maxLength)
                    {
                        distance = candidateDistance;
                        return maxLength;
                    }
                    if (data[(position + i) & SlidingWindow.Mask] != data[(candidate + i) & SlidingWindow.Mask])
                    {
                        if (i >= 5)
                        {
                            if (i > best)
                            {
                                best = i;
                                distance = candidateDistance;
                            }
                            if (++tries == 8)
                            {
                                return best;
                            }
                        }
                        break;
                    }
                }
            }
            chainSlot = older[chainSlot];
        }
        while (chainSlot != 0xffff);
        return best;
    }

    /// <summary>
    /// Clears only the hash heads that were filed, found through _slotHash, rather than all 65536
    /// entries.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < _slotsUsed; i++)
        {
            _hashHeads[_slotHash[i]] = 0xffff;
        }
        _slotsUsed = 0;
        _windowFull = false;
        IsReset = true;
    }

    /// <summary>
    /// Runs while at least minLookahead bytes are pending: a found match is sent and its bytes
    /// consumed, otherwise the current byte goes out as a literal and its position is hashed.
    /// </summary>
    private void Compress(int minLookahead)
    {
        if (!IsReset)
        {
            Reset();
        }
        int distance = 0;
        int length = 0;
        while (true)
        {
            int lookahead = _window.Lookahead();
            if (lookahead < minLookahead)
            {
                break;
            }
            int hash = _window.Hash();
            int head = _hashHeads[hash];
            if (head != 0xffff)
            {
                length = FindMatch(_window.Buffer, _window.Position, lookahead, head, _slot, _older, ref distance);
                if (length != 0)
                {
                    Writer.WriteMatch(distance, length);
                    // Hashing each matched position needs five bytes from the last of them, so
                    // length + 4 must not exceed the lookahead; length 6 inserts the current
                    // position then five more. Otherwise the matched bytes are skipped without
                    // hashing.
                    if (length + 5 - 1 <= lookahead)
                    {
                        InsertHash(hash);
                        length--;
                        do
                        {
                            InsertHash(_window.Hash());
                            length--;
                        }
                        while (length != 0);
                        continue;
                    }
                    do
                    {
                        _window.Skip();
                        length--;
                    }
                    while (length != 0);
                    continue;
                }
            }
            Writer.WriteLiteral(_window.CurrentByte());
            InsertHash(hash);
        }
    }

    /// <summary>
    /// Reuses an instance from the shared pool, under its lock, when one is there, otherwise
    /// allocates one, and starts it on stream.
    /// </summary>
    internal static DynamicHuffmanClass Acquire(Stream stream)
    {
        DynamicHuffmanClass item;
        lock (_pool.栝())
        {
            if (_pool.査(out item))
            {
                _pool.査(item._pooled);
                item._pooled = null;
            }
        }
        if (item == null)
        {
            item = new DynamicHuffmanClass();
        }
        item.Start(stream);
        return item;
    }

    private DynamicHuffmanClass()
    {
        _older = new ushort[0x8000];
        _newer = new ushort[0x8000];
        _slotHash = new ushort[0x8000];
        _window = default(SlidingWindow);
        // One head per 16-bit hash value, 0xffff meaning an empty chain.
        _hashHeads = new ushort[0x10000];
        for (int i = 0; i < _hashHeads.Length; i++)
        {
            _hashHeads[i] = ushort.MaxValue;
        }
        Writer = new DeflateBlockWriter();
    }

    /// <summary>
    /// Restarts slot numbering and the window for a new stream; the hash heads are cleared by the
    /// first Compress.
    /// </summary>
    private void Start(Stream stream)
    {
        Finished = false;
        _slot = 0;
        _window.Init();
        Writer.Reset(stream);
    }

    internal void NeedsInput(byte[] buffer, int offset, int count)
    {
        _window.Append(this, buffer, offset, count);
    }

    /// <summary>
    /// Finishes the compressed output, marks the hash heads stale and pushes the instance back to
    /// the pool, so it must be called once per Acquire.
    /// </summary>
    internal void Release()
    {
        Finish();
        IsReset = false;
        lock (_pool.栝())
        {
            _pool.査(out _pooled);
            _pool.査(this);
        }
    }

    /// <summary>
    /// Circular 65536-byte buffer: _position is the current byte, _history counts bytes kept behind
    /// it for matching, and _count counts all bytes held, so _count - _history are pending.
    /// </summary>
    private struct SlidingWindow
    {
        private const int Origin = 0;
        private const int MaxLookahead = 0x106;
        internal byte[] Bytes;
        private int _position;
        private int _history;
        private int _count;

        internal static int Size => 0x10000;

        internal static int Mask => Size - 1;

        /// <summary>
        /// Combines the five bytes from _position as a base-33 polynomial (33^4 = 1185921, 33^3 =
        /// 35937, 33^2 = 1089) and keeps the low 16 bits.
        /// </summary>
        internal int Hash()
        {
            byte[] data = Bytes;
            int p = _position;
            // Without wrapping around the end of the buffer the bytes can be read directly.
            if (p + 5 <= data.Length)
            {
                return (data[p] * 1185921 + data[p + 1] * 35937 + data[p + 2] * 1089 + data[p + 3] * 33 + data[p + 4]) & 0xffff;
            }
            return (data[p] * 1185921 + data[(p + 1) & Mask] * 35937 + data[(p + 2) & Mask] * 1089 + data[(p + 3) & Mask] * 33 + data[(p + 4) & Mask]) & 0xffff;
        }

        internal byte CurrentByte()
        {
            return Bytes[_position];
        }

        internal void Init()
        {
            if (Bytes == null)
            {
                Bytes = new byte[Size];
            }
            _count = _position = _history = 0;
        }

        /// <summary>
        /// Copies input just past the pending bytes in pieces that fit both the free space and the
        /// end of the buffer. With no space free it compresses until fewer than 262 bytes are
        /// pending; after copying, more than 2048 pending bytes also start compression.
        /// </summary>
        internal void Append(DynamicHuffmanClass compressor, byte[] data, int offset, int count)
        {
            while (count != 0)
            {
                int chunk = Math.Min(count, Size - _count);
                if (chunk == 0)
                {
                    compressor.Compress(MaxLookahead);
                }
                else
                {
                    // Example: position 60000 with 5000 pending gives target 65000, so only 536
                    // bytes are copied before the next piece starts at 0.
                    int target = (_position + (_count - _history)) & Mask;
                    if (target + chunk > Size)
                    {
                        chunk = Size - target;
                    }
                    sg_沐.査(data, offset, Bytes, target, chunk);
                    _count += chunk;
                    offset += chunk;
                    count -= chunk;
                }
            }
            if (_count - _history > 0x800)
            {
                compressor.Compress(MaxLookahead);
            }
        }

        internal int Position => _position;

        internal byte[] Buffer => Bytes;

        internal int MatchLength(int distance, int maxLength, int knownLength)
        {
            int current = _position;
            int candidate = (current - distance) & Mask;
            byte[] data = Bytes;
            if (current + maxLength <= Size && candidate + maxLength <= Size)
            {
                if (data[current] == data[candidate] && data[current + 1] == data[candidate + 1] && data[current + 2] == data[candidate + 2] && data[current + 3] == data[candidate + 3] && data[current + 4] == data[candidate + 4])
                {
                    if (data[current + knownLength] == data[candidate + knownLength])
                    {
                        for (int i = 5; i < maxLength; i++)
                        {
                            if (data[current + i] != data[candidate + i])
                            {
                                return i;
                            }
                        }
                    }
                    return 5;
                }
                return 0;
            }
            for (int i = 0; i < maxLength; i++)
            {
                if (data[(current + i) & Mask] != data[(candidate + i) & Mask])
                {
                    return i;
                }
            }
            return maxLength;
        }

        /// <summary>
        /// Pending bytes, capped at 262.
        /// </summary>
        internal int Lookahead()
        {
            return Math.Min(_count - _history, MaxLookahead);
        }

        /// <summary>
        /// Moves forward while dropping the oldest byte: history size stays the same and one fewer
        /// byte is held.
        /// </summary>
        internal void Slide()
        {
            _count--;
            _position = (_position + 1) & Mask;
        }

        /// <summary>
        /// Moves forward by growing the history by one byte.
        /// </summary>
        internal void Advance()
        {
            _history++;
            _position++;
        }

        /// <summary>
        /// Grows the history up to 32768 bytes, then slides.
        /// </summary>
        internal void Skip()
        {
            if (_history < 0x8000)
            {
                Advance();
                return;
            }
            Slide();
        }
    }
}
