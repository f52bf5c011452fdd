/*
 * Reads and writes a compound document: a 512-byte header followed by fixed-size sectors, linked
 * into chains by a FAT whose own sectors are listed in a DIFAT, with small streams kept in 64-byte
 * mini sectors inside the root entry's stream. One FileState is shared by the root CompoundFile
 * and every storage opened beneath it, and it holds the header bytes, the cached FAT, the
 * directory tree, and the lazily created mini stream and mini FAT streams. Stream objects move
 * data through ReadChain and WriteChain, which follow chains with GetNextSector. New sectors come
 * from AllocateSector. Nothing is written back until Release on the root calls FileState.Close,
 * which saves the directory, flushes the FAT and DIFAT, and writes the header last.
 */
using System;
using System.IO;

internal class CompoundFile
{
    /// <summary>
    /// Cache of FAT sectors, one byte array per FAT sector, indexed by sector number. Each FAT
    /// sector holds sectorSize/4 little-endian entries, and each entry gives the next sector in a
    /// chain.
    /// </summary>
    private class FatTable
    {
        private byte[] currentBlock;

        /// <summary>
        /// Sparse cache: a null slot means that FAT sector has not been read or created yet. Flush
        /// writes slots from index 0 up to the first null.
        /// </summary>
        private byte[][] blocks;

        /// <summary>
        /// Index into blocks of currentBlock, or -1 before anything is loaded. It lets repeated
        /// lookups in one FAT sector skip LoadBlock's work.
        /// </summary>
        private int currentBlockIndex;

        private DifatTable difat;

        private readonly FileState state;

        private readonly CompoundFile file;

        internal FatTable(CompoundFile file)
        {
            this.file = file;
            state = file.state;
            difat = new DifatTable(file, this);
            // A writable file starts with 32 slots and grows on demand. A read-only file sizes the
            // array from the header's FAT sector count, clamped to between 0 and the number of
            // sectors the file length can hold, so a bad header cannot force a huge allocation.
            blocks = new byte[file.IsWritable() ? 32 : Math.Max(0, Math.Min(file.GetFatSectorCount(), file.GetMaxSectorCount()))][];
            currentBlockIndex = -1;
        }

        internal int this[int sector]
        {
            get
            {
                LoadBlock(sector);
                // With 512-byte sectors, entry 200 sits at byte 800, which is block 800/512 = 1 at
                // offset 800 % 512 = 288.
                int offset = sector * 4 % GetBlockSize();
                return BitConverter.ToInt32(currentBlock, offset);
            }
            set
            {
                LoadBlock(sector);
                int offset = sector * 4 % GetBlockSize();
                ArrayUtil.WriteLittleEndian(currentBlock, offset, value);
            }
        }

        /// <summary>
        /// Writes every loaded FAT sector to the sector the DIFAT assigns it, then flushes the
        /// DIFAT. It stores the number written in the header, so the header must be written after
        /// this.
        /// </summary>
        internal void Flush()
        {
            int count = 0;
            while (count != blocks.Length)
            {
                byte[] block = blocks[count];
                if (block == null)
                {
                    break;
                }
                int sector = difat[count];
                file.WriteSector(block, sector);
                count++;
            }
            difat.Flush();
            file.SetFatSectorCount(count);
        }

        private int GetBlockSize()
        {
            return file.GetSectorSize();
        }

        /// <summary>
        /// Makes currentBlock the FAT sector that holds the given entry, growing the cache, reading
        /// the sector from disk, or creating a new FAT sector when the DIFAT has none for it.
        /// </summary>
        private void LoadBlock(int sector)
        {
            int blockIndex = sector * 4 / GetBlockSize();
            if (blockIndex != currentBlockIndex)
            {
                if (blockIndex >= blocks.Length)
                {
                    // Grows to at least double, so a run of new FAT sectors does not copy the
                    // array each time.
                    byte[][] grown = new byte[Math.Max(blockIndex + 1, blocks.Length * 2)][];
                    ArrayUtil.Copy(blocks, 0, grown, 0, blocks.Length);
                    blocks = grown;
                }
                byte[] block;
                currentBlock = (block = blocks[blockIndex]);
                if (block == null)
                {
                    blocks[blockIndex] = (currentBlock = new byte[GetBlockSize()]);
                    int fatSector = difat[blockIndex];
                    // The DIFAT returns -1 when it has no FAT sector for this block yet, including
                    // when the DIFAT chain ends before this index.
                    if (fatSector != -1)
                    {
                        file.ReadSector(currentBlock, fatSector);
                    }
                    else if (state.isWritable)
                    {
                        // Every byte is 0xFF, so every entry of the fresh FAT sector reads as -1,
                        // the free marker that the mini FAT allocator also looks for.
                        for (int i = 0; i < currentBlock.Length; i++)
                        {
                            currentBlock[i] = byte.MaxValue;
                        }
                        fatSector = state.AllocateSector();
                        // The new sector's own entry may fall in this very block, so
                        // currentBlockIndex is set first to let the write below land in the fresh
                        // buffer without reloading it.
                        currentBlockIndex = blockIndex;
                        // Marks the new sector in the FAT as a FAT sector (-3). This write may
                        // load or create another block and move currentBlock, which is why
                        // LoadBlock is called again afterward for the entry that was asked for.
                        this[fatSector] = -3;
                        difat[blockIndex] = fatSector;
                        LoadBlock(sector);
                    }
                    else
                    {
                        // A read-only file whose DIFAT lists no sector for a needed FAT block
                        // cannot be read any further.
                        CompoundFile.ThrowCorrupt();
                    }
                }
                currentBlockIndex = blockIndex;
            }
        }

        /// <summary>
        /// DIFAT: the list of the sectors that hold the FAT. The first 109 entries live in the
        /// header from byte 76 (76 + 109 * 4 = 512). Later entries live in a chain of DIFAT
        /// sectors, each holding (sectorSize - 4)/4 entries with its last 4 bytes linking to the
        /// next DIFAT sector.
        /// </summary>
        private struct DifatTable
        {
            private byte[] currentBlock;

            private byte[][] blocks;

            private int currentBlockIndex;

            private readonly FatTable fat;

            private readonly FileState state;

            private readonly CompoundFile file;

            internal DifatTable(CompoundFile file, FatTable fat)
            {
                this.file = file;
                this.fat = fat;
                state = file.state;
                currentBlock = null;
                // Clamped like the FAT cache, so a bad DIFAT count in the header cannot force a
                // huge array.
                blocks = new byte[Math.Max(0, Math.Min(file.GetDifatSectorCount(), file.GetMaxSectorCount()))][];
                currentBlockIndex = -1;
            }

            internal int this[int index]
            {
                get
                {
                    if (index < 109)
                    {
                        return BitConverter.ToInt32(state.header, index * 4 + 76);
                    }
                    index -= 109;
                    if (!LoadBlock(index, false))
                    {
                        // A missing DIFAT sector reads as -1, which FatTable.LoadBlock treats as
                        // "no FAT sector yet".
                        return -1;
                    }
                    // Each DIFAT sector stores 127 entries when sectors are 512 bytes. Overall
                    // index 239 becomes 130 here, which is block 520/508 = 1 at byte 520 % 508 =
                    // 12, the fourth entry of the second DIFAT sector.
                    return BitConverter.ToInt32(currentBlock, index * 4 % (GetBlockSize() - 4));
                }
                set
                {
                    if (index < 109)
                    {
                        ArrayUtil.WriteLittleEndian(state.header, index * 4 + 76, value);
                        return;
                    }
                    index -= 109;
                    LoadBlock(index, true);
                    ArrayUtil.WriteLittleEndian(currentBlock, index * 4 % (GetBlockSize() - 4), value);
                }
            }

            /// <summary>
            /// Writes the loaded DIFAT sectors in chain order, starting at the header's first DIFAT
            /// sector and following each block's tail link. It stops at the first block never
            /// loaded.
            /// </summary>
            internal void Flush()
            {
                int sector = file.GetFirstDifatSector();
                for (int i = 0; i < blocks.Length; i++)
                {
                    byte[] block = blocks[i];
                    if (block == null)
                    {
                        break;
                    }
                    file.WriteSector(block, sector);
                    sector = BitConverter.ToInt32(block, GetBlockSize() - 4);
                }
            }

            private int GetBlockSize()
            {
                return file.GetSectorSize();
            }

            /// <summary>
            /// Walks the DIFAT chain from its start, or from the current block when the target lies
            /// ahead, until the block for index is loaded. It returns false only when the chain
            /// ends and create is false. When create is true, it extends the chain.
            /// </summary>
            private bool LoadBlock(int index, bool create)
            {
                int blockIndex = index * 4 / (GetBlockSize() - 4);
                // The chain links only forward, so going back means starting again from the
                // header's first DIFAT sector.
                if (blockIndex < currentBlockIndex)
                {
                    currentBlockIndex = -1;
                }
                while (currentBlockIndex < blockIndex)
                {
                    int sector = currentBlockIndex == -1 ? file.GetFirstDifatSector() : BitConverter.ToInt32(currentBlock, GetBlockSize() - 4);
                    bool isNew = false;
                    // -2 ends a chain. In a read-only file, needing a DIFAT sector past the end is
                    // treated as corruption even for a lookup.
                    if (sector == -2)
                    {
                        if (!state.isWritable)
                        {
                            CompoundFile.ThrowCorrupt();
                        }
                        if (!create)
                        {
                            return false;
                        }
                        sector = state.AllocateSector();
                        // The new sector is linked either from the tail of the previous DIFAT
                        // block or, for the first one, from the header.
                        if (currentBlockIndex != -1)
                        {
                            ArrayUtil.WriteLittleEndian(currentBlock, GetBlockSize() - 4, sector);
                        }
                        else
                        {
                            file.SetFirstDifatSector(sector);
                        }
                        file.SetDifatSectorCount(file.GetDifatSectorCount() + 1);
                        isNew = true;
                    }
                    currentBlockIndex++;
                    if (currentBlockIndex >= blocks.Length)
                    {
                        byte[][] grown = new byte[Math.Max(currentBlockIndex + 1, blocks.Length * 2)][];
                        ArrayUtil.Copy(blocks, 0, grown, 0, blocks.Length);
                        blocks = grown;
                    }
                    byte[] block;
                    currentBlock = (block = blocks[currentBlockIndex]);
                    if (block == null)
                    {
                        blocks[currentBlockIndex] = (currentBlock = new byte[GetBlockSize()]);
                        if (!isNew)
                        {
                            file.ReadSector(currentBlock, sector);
                        }
                        else
                        {
                            // A new DIFAT sector starts with every entry -1 (no FAT sector) and a
                            // tail of -2, so it is the last link of the chain.
                            for (int i = 0; i < currentBlock.Length; i++)
                            {
                                currentBlock[i] = byte.MaxValue;
                            }
                            ArrayUtil.WriteLittleEndian(currentBlock, GetBlockSize() - 4, -2);
                            // Marks the sector as a DIFAT sector (-4) in the FAT. That can reach
                            // back into this DIFAT through FatTable.LoadBlock and move
                            // currentBlock, so the block for index is reloaded afterward without
                            // creating anything.
                            fat[sector] = -4;
                            LoadBlock(index, false);
                        }
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// In-memory copy of the directory: an array of 128-byte entries. The children of each storage
    /// form a binary search tree linked through left and right sibling indexes and ordered by
    /// CompareNames.
    /// </summary>
    private class DirectoryTree
    {
        private DirectoryEntry[] entries;

        /// <summary>
        /// Scratch list filled by Collect and emptied by GetChildren after each use.
        /// </summary>
        private System.Collections.Generic.List<DirectoryEntry> collected;

        internal DirectoryEntry this[int index]
        {
            get
            {
                return entries[index];
            }
        }

        internal DirectoryTree(CompoundFile file, CompoundFileStream stream)
        {
            if (file.IsWritable())
            {
                stream.SetLength(file.GetSectorSize());
                // A new file starts with one sector of entries, four when sectors are 512 bytes.
                // Entry 0 becomes the root and every other entry is marked Invalid, which Add
                // treats as free.
                entries = new DirectoryEntry[file.GetSectorSize() / 128];
                string name = "RootEntry";
                DirectoryEntry.FontFamily type = DirectoryEntry.FontFamily.Root;
                for (int i = 0; i < entries.Length; i++)
                {
                    entries[i] = new DirectoryEntry(name, i, type);
                    name = "";
                    type = DirectoryEntry.FontFamily.Invalid;
                }
            }
            else
            {
                // Any trailing bytes of less than 128 after the last whole entry are ignored.
                entries = new DirectoryEntry[stream.Length / 128];
                stream.Position = 0L;
                for (int j = 0; j < entries.Length; j++)
                {
                    entries[j] = new DirectoryEntry(stream, j);
                }
            }
            collected = new System.Collections.Generic.List<DirectoryEntry>();
        }

        /// <summary>
        /// Takes the first Invalid entry, or grows the directory stream by one sector when none is
        /// free, then links it into the parent's child tree and gives it the name and type.
        /// </summary>
        internal DirectoryEntry Add(CompoundFile parent, string name, DirectoryEntry.FontFamily type)
        {
            int index = 0;
            while (true)
            {
                if (index == entries.Length)
                {
                    // The grown stream and array stay the same size, length/128 entries. The new
                    // entries are Invalid, so the loop's next look at entries[index] succeeds.
                    CompoundFileStream directoryStream = parent.state.directoryStream;
                    int length = (int)directoryStream.Length;
                    length += parent.GetSectorSize();
                    directoryStream.SetLength(length);
                    DirectoryEntry[] grown = new DirectoryEntry[length / 128];
                    ArrayUtil.Copy(entries, 0, grown, 0, entries.Length);
                    for (int i = entries.Length; i < grown.Length; i++)
                    {
                        grown[i] = new DirectoryEntry("", i, DirectoryEntry.FontFamily.Invalid);
                    }
                    entries = grown;
                }
                DirectoryEntry entry = entries[index];
                if (entry.EntryType == DirectoryEntry.FontFamily.Invalid)
                {
                    DirectoryEntry parentEntry = parent.GetEntry();
                    // An empty storage takes the new entry as the root of its child tree.
                    if (parentEntry.ChildId == -1)
                    {
                        parentEntry.ChildId = index;
                    }
                    else
                    {
                        DirectoryEntry node = this[parentEntry.ChildId];
                        while (true)
                        {
                            int comparison = CompareNames(name, node.Name);
                            if (comparison == 0)
                            {
                                // A name equal to an existing sibling under CompareNames is
                                // rejected. Names differing only in letter case count as equal
                                // here.
                                CompoundFile.ThrowCorrupt();
                            }
                            else if (comparison < 0)
                            {
                                if (node.LeftSiblingId == -1)
                                {
                                    node.LeftSiblingId = index;
                                    break;
                                }
                                node = this[node.LeftSiblingId];
                            }
                            else
                            {
                                if (node.RightSiblingId == -1)
                                {
                                    node.RightSiblingId = index;
                                    break;
                                }
                                node = this[node.RightSiblingId];
                            }
                        }
                    }
                    entry.Name = name;
                    entry.EntryType = type;
                    return entry;
                }
                index++;
            }
        }

        internal DirectoryEntry Find(CompoundFile parent, string name, DirectoryEntry.FontFamily type)
        {
            return Find(parent.GetEntry().ChildId, name, type);
        }

        /// <summary>
        /// Rewrites every entry, free ones included, from the start of the directory stream.
        /// </summary>
        internal void Save(CompoundFileStream stream)
        {
            stream.Position = 0L;
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].Write(stream);
            }
            stream.Flush();
        }

        /// <summary>
        /// Returns the children in tree order, that is ascending by CompareNames. The scratch list
        /// is cleared so the next call starts empty.
        /// </summary>
        internal DirectoryEntry[] GetChildren(DirectoryEntry entry)
        {
            Collect(entry.ChildId);
            DirectoryEntry[] result = new DirectoryEntry[collected.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = collected[i];
            }
            collected.Clear();
            return result;
        }

        /// <summary>
        /// Orders names first by length and then by upper-cased characters. So "B" sorts before
        /// "AA", and "ab" equals "AB".
        /// </summary>
        internal static int CompareNames(string first, string second)
        {
            if (first.Length != second.Length)
            {
                return first.Length - second.Length;
            }
            for (int i = 0; i < first.Length; i++)
            {
                char firstChar = char.ToUpperInvariant(first[i]);
                char secondChar = char.ToUpperInvariant(second[i]);
                if (firstChar != secondChar)
                {
                    return firstChar - secondChar;
                }
            }
            return 0;
        }

        /// <summary>
        /// In-order walk of a sibling tree without recursion. It pushes left links, pops, then
        /// moves right. An index outside the array or one seen twice means a malformed or cyclic
        /// tree and throws.
        /// </summary>
        private void Collect(int index)
        {
            bool[] visited = new bool[entries.Length];
            System.Collections.Generic.Stack<int> pending = new System.Collections.Generic.Stack<int>();
            while (index != -1 || pending.Count > 0)
            {
                while (index != -1)
                {
                    if (index < 0 || index >= entries.Length || visited[index])
                    {
                        CompoundFile.ThrowCorrupt();
                    }
                    visited[index] = true;
                    pending.Push(index);
                    index = entries[index].LeftSiblingId;
                }
                DirectoryEntry entry = entries[pending.Pop()];
                collected.Add(entry);
                index = entry.RightSiblingId;
            }
        }

        /// <summary>
        /// Binary search down a sibling tree. The step count is capped at the number of entries, so
        /// a cyclic tree throws instead of looping forever.
        /// </summary>
        private DirectoryEntry Find(int index, string name, DirectoryEntry.FontFamily type)
        {
            int steps = 0;
            while (index != -1)
            {
                if (++steps > entries.Length)
                {
                    CompoundFile.ThrowCorrupt();
                }
                DirectoryEntry entry = entries[index];
                int comparison = CompareNames(name, entry.Name);
                if (comparison == 0)
                {
                    // A matching name of the other type (a storage looked up as a stream, or the
                    // reverse) yields null, just as a missing name does.
                    if (entry.EntryType != type)
                    {
                        return null;
                    }
                    return entry;
                }
                index = comparison < 0 ? entry.LeftSiblingId : entry.RightSiblingId;
            }
            return null;
        }
    }

    /// <summary>
    /// State shared by the root file and all of its storages: the header bytes, the FAT, the
    /// directory, the mini streams, and the underlying stream with a cached position and length
    /// used to skip redundant seeks.
    /// </summary>
    private class FileState
    {
        internal bool isWritable;

        internal FatTable fat;

        internal DirectoryTree directory;

        internal CompoundFileStream directoryStream;

        internal readonly byte[] header;

        internal CompoundFileStream miniStreamCache;

        internal CompoundFileStream miniFatStream;

        /// <summary>
        /// Set by the root constructor from the header shifts before any sector is read or
        /// allocated.
        /// </summary>
        internal int miniSectorSize;

        /// <summary>
        /// Allocation hint for the mini FAT: no free mini sector lies below this index.
        /// AllocateSector raises it and FreeChain lowers it.
        /// </summary>
        internal int nextFreeSector;

        internal int sectorSize;

        /// <summary>
        /// Cleared by Close, so a second Close does not close the original stream again.
        /// </summary>
        private bool closeStream;

        private readonly Stream originalStream;

        /// <summary>
        /// Kept as unsigned 32-bit values, so file offsets past 4 GiB are not represented.
        /// </summary>
        private uint length;

        private readonly Stream stream;

        private uint position;

        /// <summary>
        /// Byte offset where the next new sector starts. A new file starts right after the 512-byte
        /// header. An opened file starts at its current length.
        /// </summary>
        private uint allocationEnd;

        internal FileState(Stream stream, bool isWritable, bool closeStream)
        {
            originalStream = stream;
            // A stream that cannot seek is replaced by a SeekableStream: an empty one when
            // writing, which Close copies out, or a full in-memory copy when reading.
            if (!stream.CanSeek)
            {
                if (isWritable)
                {
                    stream = new SeekableStream();
                }
                else
                {
                    stream = SeekableStream.FromStream(stream);
                }
            }
            this.stream = stream;
            this.isWritable = isWritable;
            this.closeStream = closeStream;
            header = new byte[512];
            position = (uint)stream.Position;
            length = (uint)stream.Length;
            allocationEnd = (isWritable ? 512u : length);
        }

        internal int AllocateSector()
        {
            // Sectors are numbered from the end of the 512-byte header. With 512-byte sectors, the
            // first call returns 0 and moves allocationEnd to 1024, and the next call returns 1.
            int result = (int)((ulong)(allocationEnd - 512u) / (ulong)sectorSize);
            allocationEnd += (uint)sectorSize;
            return result;
        }

        internal void Close(CompoundFile file)
        {
            // The order matters. The mini FAT and directory are finished first, then fat.Flush
            // writes the FAT and DIFAT and updates the header's FAT sector count, and only then is
            // the header written.
            if (isWritable)
            {
                if (miniStreamCache != null)
                {
                    miniStreamCache.Close();
                }
                if (miniFatStream != null)
                {
                    miniFatStream.Close();
                    file.SetFirstMiniFatSector(miniFatStream.GetStartSector());
                    // Rounds up to whole sectors: a 1000-byte mini FAT with 512-byte sectors
                    // counts as 2.
                    file.SetMiniFatSectorCount((int)((miniFatStream.Length + sectorSize - 1) / sectorSize));
                }
                directory.Save(directoryStream);
                directoryStream.Close();
                file.SetFirstDirectorySector(directoryStream.GetStartSector());
                fat.Flush();
                Write(header, 0, 512, 0u);
            }
            // Only a writable file wrapped in a SeekableStream copies its memory contents back to
            // the caller's stream, and it flushes that stream afterward.
            if (isWritable && stream != originalStream)
            {
                ((SeekableStream)stream).WriteTo(originalStream, true);
            }
            if (closeStream)
            {
                originalStream.Close();
            }
            isWritable = (closeStream = false);
        }

        /// <summary>
        /// Reads count bytes at filePosition. A shortfall smaller than one sector, left after at
        /// least one byte was read, is padded with the byte value 170. So a file ending 100 bytes
        /// into a 512-byte sector read still returns 512. Any larger shortfall, or reading nothing,
        /// throws.
        /// </summary>
        internal int Read(byte[] buffer, int offset, int count, uint filePosition)
        {
            int read = 0;
            if (filePosition < length)
            {
                if (position != filePosition)
                {
                    stream.Position = filePosition;
                    position = filePosition;
                }
                read = stream.ReadAtLeast(new Span<byte>(buffer, offset, count), count, false);
                filePosition += (uint)read;
                count -= read;
                offset += read;
                position += (uint)read;
            }
            if (count > 0)
            {
                if (read == 0 || count >= sectorSize)
                {
                    CompoundFile.ThrowCorrupt();
                }
                for (int i = offset; i < offset + count; i++)
                {
                    buffer[i] = 170;
                }
                read += count;
            }
            return read;
        }

        /// <summary>
        /// Writing past the current end first extends the stream to filePosition, so the gap
        /// between them becomes part of the file.
        /// </summary>
        internal void Write(byte[] buffer, int offset, int count, uint filePosition)
        {
            if (filePosition > length)
            {
                stream.SetLength(filePosition);
                length = filePosition;
            }
            if (position != filePosition)
            {
                stream.Position = filePosition;
                position = filePosition;
            }
            stream.Write(buffer, offset, count);
            position += (uint)count;
            if (position > length)
            {
                length = position;
            }
        }

        internal uint GetLength()
        {
            return length;
        }
    }

    /// <summary>
    /// Cached result of GetChildren, computed once per CompoundFile object.
    /// </summary>
    private DirectoryEntry[] children;

    /// <summary>
    /// Null only for the root file, the one that owns the FileState and the underlying stream.
    /// </summary>
    private readonly CompoundFile parent;

    /// <summary>
    /// Index of this storage's directory entry. It is 0 for the root.
    /// </summary>
    private readonly int entryIndex;

    private readonly FileState state;

    internal DirectoryEntry[] GetChildren()
    {
        if (children == null)
        {
            children = state.directory.GetChildren(GetEntry());
        }
        return children;
    }

    /// <summary>
    /// Only the root closes the shared state. Releasing a child storage does nothing.
    /// </summary>
    internal void Release()
    {
        if (parent == null)
        {
            state.Close(this);
        }
    }

    internal CompoundFile CreateStorage(string name)
    {
        DirectoryEntry entry = state.directory.Add(this, name, DirectoryEntry.FontFamily.Storage);
        // create is passed as true, but a non-null parent makes the constructor share the parent's
        // state, so no new header is written.
        return new CompoundFile(null, this, entry.Index, true, false);
    }

    internal CompoundFileStream CreateStream(string name, int bufferSize)
    {
        DirectoryEntry entry = state.directory.Add(this, name, DirectoryEntry.FontFamily.Stream);
        // A new stream starts as an empty chain (-2) of length 0 in mini sectors.
        return new CompoundFileStream(this, entry, -2, GetMiniSectorSize(), 0, bufferSize);
    }

    internal CompoundFile OpenStorage(string name)
    {
        DirectoryEntry entry = state.directory.Find(this, name, DirectoryEntry.FontFamily.Storage);
        if (entry == null)
        {
            return null;
        }
        // Refuses a storage whose entry is this storage or one of its ancestors, which would make
        // a cycle in the storage hierarchy.
        for (CompoundFile ancestor = this; ancestor != null; ancestor = ancestor.parent)
        {
            if (ancestor.entryIndex == entry.Index)
            {
                ThrowCorrupt();
            }
        }
        return new CompoundFile(null, this, entry.Index, false, false);
    }

    internal CompoundFileStream OpenStream(string name, int bufferSize)
    {
        DirectoryEntry entry = state.directory.Find(this, name, DirectoryEntry.FontFamily.Stream);
        if (entry == null)
        {
            return null;
        }
        // Streams of at least the cutoff size (4096 in new files) are stored in regular sectors.
        // Smaller ones live in the mini stream.
        return new CompoundFileStream(this, entry, entry.StartSector, (entry.Size >= GetMiniStreamCutoff()) ? GetSectorSize() : GetMiniSectorSize(), entry.Size, bufferSize);
    }

    internal static CompoundFile Create(Stream stream)
    {
        return new CompoundFile(stream, null, 0, true, false);
    }

    internal static bool HasSignature(byte[] data)
    {
        // Compares the first 8 bytes of data, read little-endian, with the same signature value
        // the constructor writes into new headers.
        return BitConverter.ToUInt64(data, 0) == 16220472316735377360uL;
    }

    internal static CompoundFile Open(Stream stream)
    {
        return new CompoundFile(stream, null, 0, false, false);
    }

    internal bool IsWritable()
    {
        return state.isWritable;
    }

    internal int GetFatSectorCount()
    {
        return BitConverter.ToInt32(state.header, 44);
    }

    internal void SetFatSectorCount(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 44, value);
    }

    internal int GetMiniStreamCutoff()
    {
        return BitConverter.ToInt32(state.header, 56);
    }

    internal void SetMiniStreamCutoff(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 56, value);
    }

    internal int GetMiniSectorSize()
    {
        return state.miniSectorSize;
    }

    internal int GetSectorSize()
    {
        return state.sectorSize;
    }

    /// <summary>
    /// Appends a new sector to a chain whose last sector is previousSector, or starts a new chain
    /// when previousSector is -2. The new sector is always marked as the chain's end.
    /// </summary>
    internal int AllocateSector(int sectorSize, int previousSector)
    {
        int result = 0;
        if (sectorSize == GetSectorSize())
        {
            result = state.AllocateSector();
            if (previousSector != -2)
            {
                state.fat[previousSector] = result;
            }
            state.fat[result] = -2;
        }
        else
        {
            // Mini sectors are found by scanning the mini FAT for a free (-1) entry, starting at
            // the nextFreeSector hint.
            CompoundFileStream miniFat = GetMiniFat();
            int count = (int)(miniFat.Length / 4);
            result = state.nextFreeSector;
            miniFat.Position = result * 4;
            while (true)
            {
                if (result == count)
                {
                    // At the end of the mini FAT, it grows by one regular sector of free entries,
                    // which is 128 entries when sectors are 512 bytes, and the scan continues at
                    // the first of them.
                    miniFat.SetLength(miniFat.Length + GetSectorSize());
                    for (int i = 0; i < GetSectorSize() / 4; i++)
                    {
                        miniFat.WriteInt32(-1);
                    }
                    miniFat.Position = result * 4;
                }
                if (miniFat.ReadInt32() == -1)
                {
                    miniFat.Position = result * 4;
                    miniFat.WriteInt32(-2);
                    // The mini stream must cover the new mini sector. With 64-byte mini sectors,
                    // mini sector 5 needs at least 384 bytes.
                    if (GetMiniStream().Length < (result + 1) * GetMiniSectorSize())
                    {
                        GetMiniStream().SetLength((result + 1) * GetMiniSectorSize());
                    }
                    break;
                }
                result++;
            }
            state.nextFreeSector = result + 1;
            if (previousSector != -2)
            {
                miniFat.Position = previousSector * 4;
                miniFat.WriteInt32(result);
            }
        }
        return result;
    }

    /// <summary>
    /// Marks every mini sector of a chain free (-1) and lowers the allocation hint to the lowest
    /// freed sector. It walks the mini FAT only, so it applies to chains of mini sectors.
    /// </summary>
    internal void FreeChain(int sector)
    {
        CompoundFileStream miniFat = GetMiniFat();
        int next;
        for (int current = sector; current != -2; current = next)
        {
            if (current < state.nextFreeSector)
            {
                state.nextFreeSector = current;
            }
            miniFat.Position = current * 4;
            next = miniFat.ReadInt32();
            miniFat.Position = current * 4;
            miniFat.WriteInt32(-1);
        }
    }

    internal int GetNextSector(int sectorSize, int sector)
    {
        if (sectorSize == GetSectorSize())
        {
            return state.fat[sector];
        }
        CompoundFileStream miniFat = GetMiniFat();
        miniFat.Position = sector * 4;
        return miniFat.ReadInt32();
    }

    /// <summary>
    /// The buffer length decides the storage. A buffer of one full sector reads regular sector n at
    /// file offset (n + 1) * sectorSize, just past the header. Any other length is taken as a mini
    /// sector read from the mini stream.
    /// </summary>
    internal void ReadSector(byte[] buffer, int sector)
    {
        try
        {
            if (buffer.Length == GetSectorSize())
            {
                if (state.Read(buffer, 0, buffer.Length, (uint)(buffer.Length + sector * buffer.Length)) != buffer.Length)
                {
                    ThrowCorrupt();
                }
                return;
            }
            CompoundFileStream miniStream = GetMiniStream();
            miniStream.Position = sector * buffer.Length;
            if (miniStream.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                ThrowCorrupt();
            }
        }
        catch (Exception exception)
        {
            ThrowCorrupt(exception);
        }
    }

    /// <summary>
    /// Reads count bytes at position within a chain. currentSector and currentIndex are a cursor
    /// the caller keeps between calls, so sequential reads do not walk the chain from its start
    /// each time.
    /// </summary>
    internal void ReadChain(byte[] buffer, int offset, int count, int position, int startSector, ref int currentSector, ref int currentIndex, int sectorSize)
    {
        int targetIndex = position / sectorSize;
        // The chain links only forward, so a seek backward restarts from startSector.
        if (currentIndex > targetIndex)
        {
            currentIndex = -1;
        }
        while (currentIndex != targetIndex)
        {
            currentSector = ((currentIndex == -1) ? startSector : GetNextSector(sectorSize, currentSector));
            currentIndex++;
        }
        int sector = currentSector;
        int next = sector;
        while (count > 0)
        {
            int sectorOffset = position % sectorSize;
            int chunk = sectorSize - sectorOffset;
            // Merges sectors that follow each other on disk into one read. For example, with
            // 512-byte sectors, position 100 and count 1000, the first chunk is 412 bytes, and if
            // the next two sectors are consecutive it grows to 924 and then 1436 bytes before it
            // is cut to 1000.
            while (chunk < count)
            {
                next = GetNextSector(sectorSize, next);
                if (currentSector + 1 != next)
                {
                    // next now holds the first sector that is not consecutive, and it is where the
                    // following pass of the loop reads from.
                    break;
                }
                chunk += sectorSize;
                currentSector = next;
                currentIndex++;
            }
            if (chunk > count)
            {
                chunk = count;
            }
            if (sectorSize == GetSectorSize())
            {
                // Regular sectors are addressed from the end of the header, as in ReadSector.
                if (state.Read(buffer, offset, chunk, (uint)(sectorSize + sector * sectorSize + sectorOffset)) != chunk)
                {
                    ThrowCorrupt();
                }
            }
            else
            {
                CompoundFileStream miniStream = GetMiniStream();
                miniStream.Position = sector * sectorSize + sectorOffset;
                if (miniStream.Read(buffer, offset, chunk) != chunk)
                {
                    ThrowCorrupt();
                }
            }
            if ((count -= chunk) == 0)
            {
                break;
            }
            offset += chunk;
            position += chunk;
            sector = (currentSector = next);
            currentIndex++;
        }
    }

    internal static void ThrowCorrupt()
    {
        throw new IOException("Corrupt Compound Document");
    }

    internal static void ThrowCorrupt(Exception innerException)
    {
        throw new IOException("Corrupt Compound Document", innerException);
    }

    internal static void ThrowEndOfStream()
    {
        throw new EndOfStreamException();
    }

    /// <summary>
    /// A compound document that holds no workbook stream this library reads.
    /// </summary>
    internal static void ThrowUnsupportedFormat()
    {
        throw new IOException("Unsupported compound document: no workbook stream.");
    }

    /// <summary>
    /// Mirror of ReadSector: a full-sector buffer goes to the file at (sector + 1) * sectorSize,
    /// and any other length goes to the mini stream. Failures are rethrown as the corrupt-document
    /// error.
    /// </summary>
    internal void WriteSector(byte[] buffer, int sector)
    {
        try
        {
            if (buffer.Length == GetSectorSize())
            {
                state.Write(buffer, 0, buffer.Length, (uint)(buffer.Length + sector * buffer.Length));
                return;
            }
            CompoundFileStream miniStream = GetMiniStream();
            miniStream.Position = sector * buffer.Length;
            miniStream.Write(buffer, 0, buffer.Length);
        }
        catch (Exception exception)
        {
            ThrowCorrupt(exception);
        }
    }

    /// <summary>
    /// Same cursor handling and merging of consecutive sectors as ReadChain, but writing. It never
    /// allocates, so every sector the range touches must already be linked into the chain.
    /// </summary>
    internal void WriteChain(byte[] buffer, int offset, int count, int position, int startSector, ref int currentSector, ref int currentIndex, int sectorSize)
    {
        int targetIndex = position / sectorSize;
        if (currentIndex > targetIndex)
        {
            currentIndex = -1;
        }
        while (currentIndex != targetIndex)
        {
            currentSector = ((currentIndex == -1) ? startSector : GetNextSector(sectorSize, currentSector));
            currentIndex++;
        }
        int sector = currentSector;
        int next = sector;
        while (count > 0)
        {
            int sectorOffset = position % sectorSize;
            int chunk = sectorSize - sectorOffset;
            while (chunk < count)
            {
                next = GetNextSector(sectorSize, next);
                if (currentSector + 1 != next)
                {
                    break;
                }
                chunk += sectorSize;
                currentSector = next;
                currentIndex++;
            }
            if (chunk > count)
            {
                chunk = count;
            }
            if (sectorSize == GetSectorSize())
            {
                state.Write(buffer, offset, chunk, (uint)(sectorSize + sector * sectorSize + sectorOffset));
            }
            else
            {
                CompoundFileStream miniStream = GetMiniStream();
                miniStream.Position = sector * sectorSize + sectorOffset;
                miniStream.Write(buffer, offset, chunk);
            }
            if ((count -= chunk) == 0)
            {
                break;
            }
            offset += chunk;
            position += chunk;
            sector = (currentSector = next);
            currentIndex++;
        }
    }

    /// <summary>
    /// The root instance (parent == null) builds the shared state. It either writes a fresh header
    /// or reads and checks the existing one, then loads the FAT and the directory. Child storages
    /// just share their parent's state.
    /// </summary>
    private CompoundFile(Stream stream, CompoundFile parent, int entryIndex, bool create, bool closeStream)
    {
        this.entryIndex = entryIndex;
        this.parent = parent;
        if (parent == null)
        {
            state = new FileState(stream, create, closeStream);
            bool valid = false;
            try
            {
                if (create)
                {
                    SetSignature(16220472316735377360uL);
                    SetByteOrder(65534);
                    SetMinorVersion(62);
                    SetMajorVersion(3);
                    // New files use 512-byte sectors (shift 9) and 64-byte mini sectors (shift 6).
                    SetSectorShift(9);
                    SetMiniSectorShift(6);
                    SetFirstDirectorySector(-2);
                    SetMiniStreamCutoff(4096);
                    SetFirstMiniFatSector(-2);
                    SetFirstDifatSector(-2);
                    // Fills the 109 header DIFAT slots with 0xFF, so each reads as -1 and no FAT
                    // sector exists yet.
                    for (int i = 76; i < 512; i++)
                    {
                        state.header[i] = byte.MaxValue;
                    }
                    valid = true;
                }
                else if (state.Read(state.header, 0, 512, 0u) == 512 && GetSignature() == 16220472316735377360uL && GetByteOrder() == 65534)
                {
                    valid = true;
                }
            }
            catch
            {
            }
            if (!valid)
            {
                ThrowCorrupt();
            }
            // Only 512-byte or 4096-byte sectors with 64-byte mini sectors are accepted.
            if ((GetSectorShift() != 9 && GetSectorShift() != 12) || GetMiniSectorShift() != 6)
            {
                ThrowCorrupt();
            }
            state.sectorSize = 1 << GetSectorShift();
            state.miniSectorSize = 1 << GetMiniSectorShift();
            // The FAT must exist before the directory chain can be followed by
            // CountDirectorySectors.
            state.fat = new FatTable(this);
            CompoundFileStream directoryStream = new CompoundFileStream(this, null, GetFirstDirectorySector(), GetSectorSize(), SectorsToBytes(CountDirectorySectors()), 512);
            state.directory = new DirectoryTree(this, directoryStream);
            if (IsWritable())
            {
                state.directoryStream = directoryStream;
            }
            else
            {
                // A read-only file holds the parsed entries in memory and keeps no directory
                // stream. A writable one keeps it for Save on close.
                directoryStream.Close();
            }
        }
        else
        {
            state = parent.state;
        }
    }

    private int GetMiniFatSectorCount()
    {
        return BitConverter.ToInt32(state.header, 64);
    }

    private void SetMiniFatSectorCount(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 64, value);
    }

    private int GetFirstMiniFatSector()
    {
        return BitConverter.ToInt32(state.header, 60);
    }

    private void SetFirstMiniFatSector(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 60, value);
    }

    private ulong GetSignature()
    {
        return BitConverter.ToUInt64(state.header, 0);
    }

    private void SetSignature(ulong value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 0, (long)value);
    }

    private CompoundFileStream GetMiniStream()
    {
        if (state.miniStreamCache == null)
        {
            DirectoryEntry root = GetRootEntry();
            // The mini stream is the root entry's own chain of regular sectors. When reading, its
            // buffer is no larger than the stream.
            int bufferSize = (!IsWritable()) ? Math.Min(root.Size, 512) : 512;
            state.miniStreamCache = new CompoundFileStream(this, root, root.StartSector, GetSectorSize(), root.Size, bufferSize);
        }
        return state.miniStreamCache;
    }

    private CompoundFileStream GetMiniFat()
    {
        if (state.miniFatStream == null)
        {
            int count = GetMiniFatSectorCount();
            // The header's mini FAT sector count is checked against the file length before it is
            // used as a size.
            if (count < 0 || count > GetMaxSectorCount())
            {
                ThrowCorrupt();
            }
            int length = SectorsToBytes(count);
            // A read-only mini FAT gets a buffer as large as the whole table.
            int bufferSize = (!IsWritable()) ? length : 512;
            state.miniFatStream = new CompoundFileStream(this, null, GetFirstMiniFatSector(), GetSectorSize(), length, bufferSize);
        }
        return state.miniFatStream;
    }

    private void SetMinorVersion(ushort value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 24, value);
    }

    private void SetMajorVersion(ushort value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 26, value);
    }

    private ushort GetByteOrder()
    {
        return BitConverter.ToUInt16(state.header, 28);
    }

    private void SetByteOrder(ushort value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 28, value);
    }

    private ushort GetSectorShift()
    {
        return BitConverter.ToUInt16(state.header, 30);
    }

    private void SetSectorShift(ushort value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 30, value);
    }

    private ushort GetMiniSectorShift()
    {
        return BitConverter.ToUInt16(state.header, 32);
    }

    private void SetMiniSectorShift(ushort value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 32, value);
    }

    private int GetDifatSectorCount()
    {
        return BitConverter.ToInt32(state.header, 72);
    }

    private void SetDifatSectorCount(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 72, value);
    }

    private int GetFirstDifatSector()
    {
        return BitConverter.ToInt32(state.header, 68);
    }

    private void SetFirstDifatSector(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 68, value);
    }

    private int GetFirstDirectorySector()
    {
        return BitConverter.ToInt32(state.header, 48);
    }

    private void SetFirstDirectorySector(int value)
    {
        ArrayUtil.WriteLittleEndian(state.header, 48, value);
    }

    private DirectoryEntry GetRootEntry()
    {
        return state.directory[0];
    }

    private DirectoryEntry GetEntry()
    {
        return state.directory[entryIndex];
    }

    /// <summary>
    /// Counts the directory chain by following the FAT. A count above the number of sectors the
    /// file can hold means the chain loops, and it throws.
    /// </summary>
    private int CountDirectorySectors()
    {
        int count = 0;
        int sector = GetFirstDirectorySector();
        int maxCount = (int)((long)state.GetLength() / (long)GetSectorSize());
        int next;
        for (; sector != -2; sector = next)
        {
            count++;
            next = GetNextSector(GetSectorSize(), sector);
            if (count > maxCount)
            {
                ThrowCorrupt();
            }
        }
        return count;
    }

    private int SectorsToBytes(int count)
    {
        // With shift 9, 3 sectors are 3 << 9 = 1536 bytes.
        return count << GetSectorShift();
    }

    private int GetMaxSectorCount()
    {
        // Upper bound on sector numbers, derived from the file length. It is used to reject
        // impossible counts from the header.
        return (int)((long)state.GetLength() / (long)GetSectorSize());
    }
}

/// <summary>
/// Memory copy of a stream that cannot seek: a compound file is read from and written to it, and
/// the written copy goes to the original stream when the file closes.
/// </summary>
internal class SeekableStream : MemoryStream
{
    internal static Stream FromStream(Stream stream)
    {
        SeekableStream copy = new SeekableStream();
        stream.CopyTo(copy);
        // Rewound so reads start from the first copied byte.
        copy.Position = 0;
        return copy;
    }

    internal void WriteTo(Stream stream, bool flush)
    {
        // MemoryStream.WriteTo copies the whole buffer whatever the current Position is.
        WriteTo(stream);
        if (flush)
        {
            stream.Flush();
        }
    }
}
