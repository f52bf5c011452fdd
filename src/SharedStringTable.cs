using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal class SharedStringTable
{
    // Internal variables.
    internal const int NullIndex = 0x7FFFFFF;
    /// <summary>
    /// Local indices must stay at or below this value so that NullIndex (one higher) can serve as a
    /// sentinel.
    /// </summary>
    internal const int MaxIndex = 0x7FFFFFE;
    internal const int EmptySlot = 0x7FFFFFF;
    internal const int EndMarker = 0x7FFFFFF;
    internal const int InvalidIndex = -1;

    // Private variables.
    private const int ShardCount = 16;
    private const int ShardMask = ShardCount - 1;
    private const int ShardBits = 4;
    private const int SignMask = 0x7FFFFFFF; // Set bit only in signed mask.
    private const BiffRecordStream.RecordType BlockIndexRecord = (BiffRecordStream.RecordType)255;
    private Dictionary<int, EscapedNameBuffer.NameEntry[]> pendingArguments;     // Used when loading workbook to store temporary result.
    private readonly 꼖 workbookSet;
    private readonly StringBucket[] shards;

    #region Methods

    private static void ThrowCapacityExceeded()
    {
        throw new InvalidOperationException("Operation would exceed string table limits.");
    }

    /// <summary>
    /// Gets the shard for the specified index.
    /// </summary>
    private static int GetShard(int index)
    {
        return index & ShardMask;
    }

    /// <summary>
    /// Gets the index within its shard for the specified index.
    /// </summary>
    internal static int GetLocalIndex(int index)
    {
        // Strips the low four shard bits. For example, index 83 is local index 5 in shard 3.
        return index >> ShardBits;
    }

    /// <summary>
    /// Create an index from a shard and an index within that shard.
    /// </summary>
    private static int MakeIndex(int shard, int localIndex)
    {
        // Inverse of GetShard and GetLocalIndex. Shard 3 with local index 5 gives (5 << 4) | 3 =
        // 83, so indices from different shards never collide.
        return (localIndex << ShardBits) | shard;
    }

    /// <summary>
    /// Gets the shard for the specified hash code.
    /// </summary>
    private static int GetHashShard(int hashCode)
    {
        // The shard is chosen from the top four bits of the hash, while GetBucket reduces the low
        // 31 bits modulo the bucket count. The two choices therefore use mostly different bits of
        // the hash.
        return (int)((uint)hashCode >> 28);
    }
    #endregion
    /// <summary>
    /// Get the shard holding strings with the specified hash code.
    /// </summary>
    private StringBucket GetShardForHash(int hashCode)
    {
        return this.shards[GetHashShard(hashCode)];
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharedStringTable"/> class.
    /// </summary>
    internal SharedStringTable(꼖 workbookSet)
    {
        this.workbookSet = workbookSet;
        this.shards = new StringBucket[ShardCount];
        for (var shard = 0; shard < this.shards.Length; shard++)
            this.shards[shard] = new StringBucket(this, shard);
    }

    /// <summary>
    /// Gets the shard for the specified index.
    /// </summary>
    internal StringBucket this[int index] => this.shards[GetShard(index)];

    /// <summary>
    /// Gets the unique string count.
    /// </summary>
    internal int UniqueCount
    {
        get
        {
            var result = 0;
            for (var shard = 0; shard < this.shards.Length; shard++)
                result += this.shards[shard].UniqueCount;
            return result;
        }
    }

    /// <summary>
    /// Release all strings.
    /// </summary>
    internal void ReleaseAll()
    {
        for (var shard = 0; shard < this.shards.Length; shard++)
            this.shards[shard].ReleaseAll();
    }

    /// <summary>
    /// Copy string from one string table to another.
    /// </summary>
    internal int Copy(Workbook target, Workbook source, int index)
    {
        var table = source.GetExternalLinksInternal();
        // Copying within the same table needs no new entry, so the index is returned unchanged.
        if (this != table)
            return Copy(target, source, ref table.GetRecords(index)[GetLocalIndex(index)], table, index);
        return index;
    }

    /// <summary>
    /// Add a reference to the specified string index.
    /// </summary>
    internal void AddReference(int index)
    {
        var shard = this[index];
        shard.Records[GetLocalIndex(index)].AddReference(shard, index);
    }

    /// <summary>
    /// Add a reference to the specified string index and notify the worksheet's context.
    /// </summary>
    /// <param name="index">The string index.</param>
    /// <param name="sheet">The worksheet.</param>
    /// <param name="cell">The linear index of the cell referencing the string.</param>
    internal void AddReference(int index, CellColumn sheet, int cell)
    {
        var shard = this[index];
        shard.Records[GetLocalIndex(index)].AddReference(shard, index);

        // The context is optional here; the cell is only notified when it exists.
        if (null != sheet.Context)
            sheet.Context.UpdateRowHeightFlag(cell, sheet.Epoch);
    }

    /// <summary>
    /// Update and return the index for the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    internal int Add(EscapedNameBuffer value)
    {
        return this.Add(ref value, null);
    }
    internal int Add(ref EscapedNameBuffer value)
    {
        return this.Add(ref value, null);
    }

    /// <summary>
    /// Update and return the index for the specified value copied from another string table.
    /// </summary>
    /// <param name="target">The destination table parent workbook.</param>
    /// <param name="source">The source table parent workbook.</param>
    /// <param name="record">The record of the source string.</param>
    /// <param name="sourceTable">The source string table.</param>
    /// <param name="sourceIndex">The source string index.</param>
    internal int Copy(Workbook target, Workbook source, ref Worksheet.CellRecord record, SharedStringTable sourceTable, int sourceIndex)
    {
        var hashcode = record.GetHash(sourceTable[sourceIndex], sourceIndex);
        return this.GetShardForHash(hashcode).Copy(target, source, ref record, sourceTable, sourceIndex, hashcode);
    }

    /// <summary>
    /// Update and return the index for the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="arguments">The formula arguments (can be <b>null</b>).</param>
    internal int Add(ref EscapedNameBuffer value, EscapedNameBuffer.NameEntry[] arguments)
    {
        // Whether every character fits in one byte: the shard stores and compares such text as bytes.
        var identicalToNormalForm = value.IsCompressible();
        var hashcode = Worksheet.CellRecord.ComputeHash(ref value, arguments);
        return this.GetShardForHash(hashcode).Add(ref value, arguments, identicalToNormalForm, hashcode);
    }

    /// <summary>
    /// Update and return the index for the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="arguments">The formula arguments (can be <b>null</b>).</param>
    /// <param name="identicalToNormalForm">If value <b>true</b>, every character of the string fits in one byte (EscapedNameBuffer.IsCompressible).</param>
    /// <param name="hashCode">The hash code.</param>
    internal int Add(ref EscapedNameBuffer value, EscapedNameBuffer.NameEntry[] arguments, bool identicalToNormalForm, int hashCode)
    {
        return this.GetShardForHash(hashCode).Add(ref value, arguments, identicalToNormalForm, hashCode);
    }

    /// <summary>
    /// Read the shared string table from the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="complete">Set to <b>false</b> when the table ends before all strings are read.</param>
    internal StructList<int> ReadBinary(BiffRecordStream reader, ref bool complete)
    {
        reader.Skip(4);
        var count = ((BiffStreamBase)reader).ReadInt32();
        var result = new StructList<int>();
        result.Initialize(count);
        result.SetCount(count);
        var value = EscapedNameBuffer.SharedScratch;
        for (var index = 0; index < count; index++)
        {
            // A zero here means the current record has run out before all declared strings were
            // read.
            if (0 == reader.RemainingLength())
            {
                reader.ReadRecordHeader();
                // A continuation record means the string data carries on in the next record, so
                // the same index is retried.
                if (reader.CurrentRecordType == BiffRecordStream.RecordType.Continue)
                {
                    index--;
                    continue;
                }

                // Any other record type ends the table early. The result is cut to the strings
                // actually read, and the caller is told through the complete flag.
                complete = false;
                result.SetCount(index);
                break;
            }
            int length = ((BiffStreamBase)reader).ReadUInt16();
            int attributes = ((BiffStreamBase)reader).ReadByte();
            var runs = 0;
            if (0 != (attributes & 8))
                runs = ((BiffStreamBase)reader).ReadUInt16();
            var offset = 0;
            if ((attributes & 4) != 0)
                offset = ((BiffStreamBase)reader).ReadInt32();
            reader.ReadStringBody(length, attributes, ref value);
            var args = reader.ReadRuns(ref runs, length);
            // Skips trailing bytes that belong to the string but are not part of its text or runs.
            if (0 != offset)
                reader.Skip(offset);
            var resultIndex = this.Add(ref value, args);
            var table = this[resultIndex];
            // Each string read counts as one reference for the index it maps to, including
            // duplicates that collapse onto an existing entry.
            table.Records[GetLocalIndex(resultIndex)].AddReference(table, resultIndex);
            result.SetItem(index, resultIndex);
        }
        return result;
    }

    /// <summary>
    /// Dump shared string table status.
    /// </summary>
    internal void Dump()
    {
        long uniqueStringCount = 0;
        long allStringCount = 0;
        long unusedStringCount = 0;
        long totalLength = 0;
        long totalHeapSize = 0;

        for (var shard = 0; shard < shards.Length; shard++)
            shards[shard].Dump(ref uniqueStringCount, ref allStringCount, ref unusedStringCount, ref totalLength, ref totalHeapSize);

        StatsLog.WriteLine($"unique={uniqueStringCount} total={allStringCount} unusedCells={unusedStringCount} totalLength={totalLength} totalHeapSize={totalHeapSize}");
    }

    /// <summary>
    /// Load the string table from the specified document part.
    /// </summary>
    internal void Load(OpenXmlPackage package)
    {
        Load(package.SheetIndexMap);
    }

    /// <summary>
    /// Update the references of the strings held in the specified table.
    /// </summary>
    internal void Load(StructList<int> indices)
    {
        var values = indices.GetItems();
        for (int count = indices.GetCount(), index = 0; index < count; index++)
        {
            var value = values[index];
            var table = this[value];
            table.Records[GetLocalIndex(value)].ReleaseReference(table, value);
        }
    }

    /// <summary>
    /// Load the string table from the provided document part.
    /// </summary>
    /// <param name="reader">The XML document part containing the string table.</param>
    internal StructList<int> Load(StyleElementReader reader)
    {
        var state = new SharedStringReader();
        state.Reader = reader;
        state.Table = this;
        state.Indices = new StructList<int>();
        state.Indices.Initialize();

        if (reader.GetReader().ReadToFollowing("sst", OpenXmlPackage.SharedStringsNamespace))
        {
            // Used when the uniqueCount attribute is missing or out of range. int.Parse still
            // throws if the attribute is present but not numeric.
            var capacity = 7;
            var attribute = reader.GetReader().GetAttribute("uniqueCount");
            if (null != attribute)
            {
                var declared = int.Parse(attribute);
                // A declared count is only a capacity hint, so negative or oversized values are
                // ignored rather than trusted.
                if (declared >= 0 && declared <= MaxIndex)
                    capacity = declared;
            }
            state.Indices.EnsureCapacity(capacity);
            state.Value = EscapedNameBuffer.SharedScratch;
            state.Workbook = reader.GetPackage().Workbook;

            reader.ReadChildren(OpenXmlPackage.SharedStringsNamespace, new SimpleCallback(state.OnElement));
        }
        return state.Indices;
    }

    internal void Load(System.Xml.XmlReader reader)
    {
    }

    /// <summary>
    /// Save the string table to the specified document.
    /// </summary>
    /// <param name="context">The writing context.</param>
    /// <param name="map">An instance responsible for creating remapped indices during the write operation.</param>
    internal void Save(XmlPartWriter context, TableSummary map)
    {
        var writer = context.GetXmlWriter();
        writer.WriteStartElement("sst", OpenXmlPackage.SharedStringsNamespace);
        // The count comes from the remapping table, so only strings that are still used are
        // declared.
        writer.WriteAttributeString("uniqueCount", map.Count.ToString());

        var owner = context.GetPackageWriter().Workbook;
        var set = owner.workbookSet;

        for (var shard = 0; shard < shards.Length; shard++)
        {
            var t = shards[shard];
            var s = t.Records;
            for (var y = 0; y < s.Length; y++)
                if (!s[y].IsEmpty)
                {
                    s[y].CopyTo(t, ref set.addressBuffer);
                    // Records are written in shard order and then local order, which is the same
                    // order CreateIndexMap numbers them in. The written position therefore matches
                    // the remapped index.
                    owner.ᾏ().WriteRichText(context, "si", ref set.addressBuffer, s[y].GetEntries(this, MakeIndex(shard, y)));
                }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Replaces value's text with the text of string index.
    /// </summary>
    internal void AddDependencies(int index, ref EscapedNameBuffer value)
    {
        var t = this[index];
        t.Records[GetLocalIndex(index)].CopyTo(t, ref value);
    }

    /// <summary>Appends the text of string index to value.</summary>
    internal void AppendTo(int index, ref EscapedNameBuffer value)
    {
        var t = this[index];
        t.Records[GetLocalIndex(index)].AppendTo(t, ref value);
    }

    /// <summary>
    /// Gets the string value for the specified index.
    /// </summary>
    internal string GetString(int index)
    {
        var table = this[index];
        return table.Records[GetLocalIndex(index)].GetString(table);
    }

    /// <summary>
    /// Get the computed value for the formula at the specified index.
    /// </summary>
    internal object GetComputedValue(int index)
    {
        var table = this[index];
        return table.Records[GetLocalIndex(index)].GetValue(table, this.WorkbookSet);
    }

    /// <summary>
    /// Set the computed value for the formula at the specified index.
    /// </summary>
    internal void SetComputedValue(int index, FormulaCore.CalcValue value)
    {
        var table = this[index];
        table.Records[GetLocalIndex(index)].LoadInto(table, value);
    }
    /// <summary>
    /// Evaluate the formula at the specified index.
    /// </summary>
    internal int Evaluate(int index, ref CalcEngine.CalcContext context, FormulaCore.FormulaResult options)
    {
        var table = this[index];
        return table.Records[GetLocalIndex(index)].CompareWithValue(table, ref context, options);
    }
    /// <summary>
    /// Set the computed value for the formula at the specified index but don't store the value to the string-table, just attach it to a cell.
    /// </summary>
    internal void AttachComputedValue(int index, FormulaCore.CalcValue value)
    {
        var table = this[index];
        table.Records[GetLocalIndex(index)].CopyInto(table, value);
    }

    internal int GetUnusedFlag(int index)
    {
        var table = this[index];
        // Returns 1 when the entry has no references and 0 otherwise.
        return table.Records[GetLocalIndex(index)].GetReferenceCount(table) == 0 ? 1 : 0;
    }
    /// <summary>
    /// Update the provided formula value to include references to all the formula's
    /// dependency strings but don't store the value to the string-table, just attach it to a cell.
    /// </summary>
    internal void AttachDependencies(int index, ref EscapedNameBuffer value)
    {
        var table = this[index];
        table.Records[GetLocalIndex(index)].WriteTo(table, ref value);
    }

    /// <summary>
    /// Release the reference a cell holds to the specified string.
    /// </summary>
    internal void ReleaseReference(int index)
    {
        var shard = this[index];
        shard.Records[GetLocalIndex(index)].ReleaseReference(shard, index);
    }

    /// <summary>
    /// Release the reference a cell holds to the specified string and notify the worksheet's context.
    /// </summary>
    internal void ReleaseReference(int index, CellColumn sheet, int cell)
    {
        var shard = this[index];
        shard.Records[GetLocalIndex(index)].ReleaseReference(shard, index);
        if (null != sheet.Context)
            sheet.Context.UpdateRowHeightFlag(cell, sheet.Epoch);
    }

    /// <summary>
    /// Create a map of the indices after removing strings with no references.
    /// </summary>
    /// <returns>A remapping table.</returns>
    internal TableSummary CreateIndexMap()
    {
        // New indices are dense and global. Shard 0's used strings come first, then shard 1's, and
        // so on, with unused slots squeezed out.
        var result = new TableSummary(this);
        var index = 0;
        long stringLength = 0;

        // For each string index, remap to new index.
        for (var shard = 0; shard < shards.Length; shard++)
        {
            // Every used string in this shard is renumbered starting from indexBase.
            var indexBase = index;
            // Holds the first local index whose new position differs from indexBase plus that
            // local index. It stays int.MaxValue if no used entry in the shard moves.
            var emptyTableIndex = int.MaxValue;
            var t = shards[shard];

            var s = t.Records;
            var gap = default(StructList<int>);
            gap.Initialize();
            var gapSize = 0;
            for (var i = 0; i < s.Length; i++)
                if (!s[i].IsEmpty)
                {
                    // Once the map has started, the unused slots skipped since the last used entry
                    // are filled with int.MinValue. This keeps map offsets aligned with local
                    // indices.
                    if (emptyTableIndex != int.MaxValue)
                    {
                        while (0 != gapSize--)
                            gap.Add(item: int.MinValue);
                    }
                    // For example, with used, unused, used at locals 0, 1 and 2, local 2 becomes
                    // new index base+1. The map starts at local 2 and holds the entry 1.
                    if (indexBase + i != index)
                    {
                        if (i < emptyTableIndex) emptyTableIndex = i;
                        gap.Add(item: index - indexBase);
                    }
                    ++index;
                    stringLength += s[i].GetLength(t);
                    gapSize = 0;
                }
                else ++gapSize;
            result.SetChunk(shard, indexBase, emptyTableIndex, ref gap);
        }

        result.SetTotals(index, stringLength);
        return result;
    }

    /// <summary>
    /// Save the string table to the specified document.
    /// </summary>
    internal void Save(BiffRecordStream writer)
    {
        var table = CreateIndexMap();
        // An empty table writes nothing at all, not even the header record.
        if (0 == table.Count)
            return;

        writer.SetTableSummary(table);
        writer.BeginRecord(BiffRecordStream.RecordType.Sst);
        ((BiffStreamBase)writer).WriteUInt32(table.TotalLength <= uint.MaxValue ? (uint)table.TotalLength : uint.MaxValue);
        ((BiffStreamBase)writer).WriteUInt32((uint)table.Count);

        // One entry per block of eight strings, rounded up, plus one spare. For example, 17
        // strings give 3 + 1 = 4 entries.
        var info = new PendingRecord[(table.Count + 8 - 1) / 8 + 1];
        var bucket = 0;
        var run = 0;
        for (var shard = 0; shard < shards.Length; shard++)
        {
            var t = this[shard];
            var s = t.Records;
            for (var y = 0; y < s.Length; y++)
                if (!s[y].IsEmpty)
                {
                    // Every eighth written string starts a new block, and its stream position is
                    // recorded for the index record written after the strings.
                    if ((run & (8 - 1)) == 0)
                    {
                        info[bucket].Offset = writer.StreamOffset();
                        info[bucket++].Length = (short)(writer.CurrentRecordLength() + 4);
                    }
                    s[y].CopyTo(t, ref writer.TextBuilder);
                    var value = writer.TextBuilder;
                    var total = value.CharCount();

                    var args = s[y].GetEntries(this, MakeIndex(shard, y));

                    writer.EnsureSpace(null != args ? 5 : 3);
                    ((BiffStreamBase)writer).WriteUInt16(value.CharCount());

                    // Limits the text in this record so the string fits within the 8 * 1028 byte
                    // record limit. Two more bytes are reserved when a run count follows.
                    var count = Math.Min(total, (8 * 1028) - writer.CurrentRecordLength() - 1 - (null != args ? 2 : 0));
                    var copy = value.IsCompressible(0, count);

                    // The low attribute bit records whether the copied text needed wide
                    // characters. Bit 8 marks that runs follow, matching the bit ReadBinary
                    // checks.
                    var attr = copy ? 0 : 1;
                    if (null != args)
                        attr |= 8;
                    writer.WriteByte(attr);

                    if (null != args)
                        ((BiffStreamBase)writer).WriteUInt16(args.Length);

                    writer.WriteStringBody(total, attr, ref value);

                    if (null != args)
                    {
                        for (var a = 0; a < args.Length; a++)
                        {
                            writer.EnsureSpace(4);
                            ((BiffStreamBase)writer).WriteUInt16(args[a].GetPosition());
                            writer.WriteFontIndex(args[a].GetFont());
                        }
                    }
                    ++run;
                }
        }
        writer.EndRecord();

        // The index record lists the offset and length of each eight-string block, in the order
        // they were written.
        writer.BeginRecord(BlockIndexRecord);
        ((BiffStreamBase)writer).WriteUInt16(8);
        for (var t = 0; t < bucket; t++)
        {
            var entry = info[t];
            ((BiffStreamBase)writer).WriteUInt32(entry.Offset);
            ((BiffStreamBase)writer).WriteUInt16((int)entry.Length);
            ((BiffStreamBase)writer).WriteUInt16(0);
        }
        writer.EndRecord();
    }

    /// <summary>
    /// Gets the records of the shard holding the specified string index.
    /// </summary>
    /// <param name="index">The string index.</param>
    internal Worksheet.CellRecord[] GetRecords(int index)
    {
        return shards[GetShard(index)].Records;
    }

    internal bool HasPendingArguments
    {
        get { return null != pendingArguments && pendingArguments.Count != 0; }
    }

    /// <summary>
    /// Get stored formula arguments for loading workbook.
    /// </summary>
    internal EscapedNameBuffer.NameEntry[] GetPendingArguments(int index)
    {
        // Throws if no arguments were stored for the index. Check HasPendingArguments and the key
        // first.
        return pendingArguments[index];
    }

    /// <summary>
    /// Remove formula arguments for loading workbook.
    /// </summary>
    internal void RemovePendingArguments(int index)
    {
        pendingArguments.Remove(index);
    }

    /// <summary>
    /// Store formula arguments for loading workbook.
    /// </summary>
    internal void AddPendingArguments(int index, EscapedNameBuffer.NameEntry[] arguments)
    {
        if (null == pendingArguments)
            pendingArguments = new Dictionary<int, EscapedNameBuffer.NameEntry[]>();
        // Dictionary.Add throws if arguments were already stored for this index.
        pendingArguments.Add(index, arguments);
    }

    /// <summary>
    /// Gets the parent workbook set.
    /// </summary>
    internal 꼖 WorkbookSet
    {
        get { return workbookSet; }
    }
    #region StringBucket

    internal class StringBucket
    {
        #region Variables

        internal readonly SharedStringTable Owner;  // Cached parent string table.
        internal readonly int BucketIndex;          // Cached index of this shard.
        /// <summary>
        /// Head of a singly linked free list threaded through unused records. It equals
        /// records.Length when no free slot is left.
        /// </summary>
        private int freeHead;                       // Entry in records linked list of empty strings we can reuse.
        private Worksheet.CellRecord[] records;            // Entry for each string (either a string or a list item).
        /// <summary>
        /// Each bucket holds the local index of the first record in its chain, or EndMarker if the
        /// chain is empty.
        /// </summary>
        private int[] buckets;                      // Entry for each hashtable bucket - indices into records.
        private FreeListArray<byte, MaxGridLimits> storage;               // Storage for all strings in the shard.

        #endregion Variables

        #region Initialization

        internal StringBucket(SharedStringTable owner, int bucketIndex)
        {
            this.Owner = owner;
            this.BucketIndex = bucketIndex;

            // Starts small; Grow expands the records as strings are added.
            this.Initialize(3);

            this.storage.Clear();

            // Reserves one byte of storage before any string is stored.
            this.Allocate(1);
        }

        #endregion Initialization

        #region Properties

        internal 꼖 WorkbookSet
        {
            get { return this.Owner.WorkbookSet; }
        }

        internal Worksheet.CellRecord[] Records
        {
            get { return this.records; }
        }

        internal byte[] Storage
        {
            get { return this.storage.Items; }
        }

        internal int FreeHead
        {
            get { return this.freeHead; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Update the current shard's storage.
        /// </summary>
        internal void UpdateStorage(int first, int second)
        {
            this.storage.Free(first, second);
        }

        /// <summary>
        /// Store data into the current shard, returning its location.
        /// </summary>
        /// <param name="length">The length of the value to store, in bytes.</param>
        internal int Allocate(int length)
        {
            return this.storage.Allocate(length, (IStorageRelocator)null);
        }

        /// <summary>
        /// Initialize the structure.
        /// </summary>
        /// <param name="capacity">The new size.</param>
        internal void Initialize(int capacity)
        {
            // Create string table.
            this.records = new Worksheet.CellRecord[capacity];

            // Populate empty strings list.
            for (var i = 0; i < this.records.Length; i++)
                this.records[i].SetFlags(i + 1);

            // Create buckets.
            this.buckets = new int[capacity * 4 / 3];
            for (var i = 0; i < this.buckets.Length; i++)
                this.buckets[i] = EndMarker;
        }

        /// <summary>
        /// Dump shared string table status.
        /// </summary>
        internal void Dump(ref long uniqueCount, ref long allCount, ref long unusedCount, ref long totalLength, ref long heapSize)
        {
            var uniqueStringCount = 0L;
            var totalStringLength = 0L;
            var unusedStringCount = 0L;
            var stringLength = 0L;

            heapSize += this.storage.Items.Length;

            for (var i = 0; i < this.records.Length; i++)
                if (!this.records[i].IsEmpty)
                {
                    ++uniqueStringCount;
                    totalStringLength += this.records[i].GetLength(this);
                    stringLength += this.records[i].GetReferenceCount(this);
                }
                else ++unusedStringCount;
            uniqueCount += uniqueStringCount;
            allCount += totalStringLength;
            unusedCount += unusedStringCount;
            totalLength += stringLength;

            var longestList = 0;
            int emptyBuckets = 0;
            for (var i = 0; i < this.buckets.Length; i++)
            {
                var index = this.buckets[i];

                if (index == EndMarker)
                {
                    ++emptyBuckets;
                }
                else
                {
                    // Count the length of the list.
                    var length = 1;
                    while (EndMarker != (index = this.records[index].Link))
                        ++length;

                    if (length > longestList)
                        longestList = length;
                }
            }

            StatsLog.WriteLine($"    [{this.BucketIndex}] unique={uniqueStringCount} ({(double)uniqueStringCount / (double)this.records.Length}%) length={stringLength} buckets: empty={(double)emptyBuckets / (double)this.buckets.Length}% max={longestList}");
        }

        /// <summary>
        /// Gets the unique string count.
        /// </summary>
        internal int UniqueCount
        {
            get
            {
                var result = 0;
                for (var index = 0; index < this.records.Length; index++)
                    if (!this.records[index].IsEmpty)
                        ++result;
                return result;
            }
        }

        /// <summary>
        /// Release all strings.
        /// </summary>
        internal void ReleaseAll()
        {
            // The storage bytes are not reclaimed here; only the free list and the chains are
            // reset.
            this.freeHead = 0;

            // Populate empty strings list.
            for (var i = 0; i < this.records.Length; i++)
                this.records[i].Clear(i + 1);

            // Clear buckets.
            for (var i = 0; i < this.buckets.Length; i++)
                this.buckets[i] = EndMarker;
        }

        /// <summary>
        /// Clear the sign of the specified hash code and map it to a bucket index.
        /// </summary>
        /// <param name="hashCode">The source hash code.</param>
        internal int GetBucket(int hashCode)
        {
            // Clearing the sign bit keeps the modulo result non-negative.
            return (hashCode & SignMask) % this.buckets.Length;
        }

        /// <summary>
        /// Grow the structure.
        /// </summary>
        private void Grow()
        {
            // Calculate old and new table sizes.
            var oldSize = this.records.Length;
            // Grows by about 7/4, and always by at least one. For example, 3 becomes max(4, 5) =
            // 5, and 4 becomes 7.
            var newSize = Math.Max(oldSize + 1, (oldSize * 7) >> 2);
            // Capped so that no local index reaches the NullIndex sentinel. Once the cap is hit,
            // the next call throws because the size cannot grow.
            if (newSize > NullIndex) newSize = NullIndex;
            if (oldSize >= newSize) SharedStringTable.ThrowCapacityExceeded();

            // Resize the table.
            this.ResizeRecords(newSize);

            // Create new buckets.
            this.CreateBuckets(newSize);

            // Use multiple threads if enabled to speed up the computation.
            if (RuntimeConfig.ParallelEnabled)
                Parallel.For(0, oldSize, this.InsertConcurrent);
            else
            {
                for (var i = 0; i < oldSize; i++)
                {
                    var hashcode = records[i].GetHash(this, SharedStringTable.MakeIndex(BucketIndex, i));
                    var bucket = this.GetBucket(hashcode);
                    var head = buckets[bucket];
                    buckets[bucket] = i;
                    records[i].Link = head;
                }
            }
        }

        /// <summary>
        /// Create empty buckets.
        /// </summary>
        private void CreateBuckets(int size)
        {
            // Gives about nine buckets for every eight records. For example, 16 records give 18
            // buckets.
            var created = new int[size + (size >> 3)];
            buckets = created;

            for (var index = 0; index < created.Length; index++)
                created[index] = EndMarker;
        }

        /// <summary>
        /// Resize the records.
        /// </summary>
        private void ResizeRecords(int size)
        {
            var index = records.Length;
            Array.Resize(ref records, size);
            // New slots are linked in ascending order, and the last one points past the end. The
            // old tail, which pointed at the old length, now continues into them.
            for (var table = records; index < table.Length; index++)
                table[index].SetFlags(index + 1);
        }

        /// <summary>
        /// Update and return the index for the specified value.
        /// </summary>
        /// <param name="target">The parent workbook of the table being copied to.</param>
        /// <param name="source">The parent workbook of the table being copied from.</param>
        /// <param name="record">The record of the source string.</param>
        /// <param name="sourceTable">The string table being copied from.</param>
        /// <param name="sourceIndex">The source string index.</param>
        /// <param name="hashCode">The hash code.</param>
        internal int Copy(Workbook target, Workbook source, ref Worksheet.CellRecord record, SharedStringTable sourceTable, int sourceIndex, int hashCode)
        {
            // Find string if it already exists.
            int index;
            var bucket = GetBucket(hashCode);
            var iterator = buckets[bucket];
            while (iterator != EndMarker)
            {
                index = SharedStringTable.MakeIndex(BucketIndex, iterator);
                if (records[iterator].EqualsRecord(this, index, ref record, sourceTable[sourceIndex], sourceIndex))
                    return index;
                iterator = records[iterator].Link;
            }

            // Check table size and resize if needed.
            iterator = freeHead;
            // The free list is empty, so the table must grow before a slot can be taken.
            if (iterator == records.Length)
            {
                Grow();
                // Grow changed the bucket count, so the bucket computed before it is stale.
                bucket = GetBucket(hashCode);
            }

            // Create unique string entry.
            freeHead = records[iterator].Link;
            var args = record.GetEntries(sourceTable, sourceIndex);
            if (null != args)
                args = target.ᾏ().CopyRuns(args, source, false);
            index = SharedStringTable.MakeIndex(BucketIndex, iterator);
            // The new record becomes the head of its chain, linking to the previous head.
            records[iterator].Store(this, index, ref record, sourceTable[sourceIndex], args, buckets[bucket]);
            buckets[bucket] = iterator;

            return index;
        }

        /// <summary>
        /// Update and return the index for the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="arguments">The formula arguments (can be <b>null</b>).</param>
        /// <param name="identicalToNormalForm">If value <b>true</b>, every character of the string fits in one byte (EscapedNameBuffer.IsCompressible).</param>
        /// <param name="hashCode">The hash code.</param>
        internal int Add(ref EscapedNameBuffer value, EscapedNameBuffer.NameEntry[] arguments, bool identicalToNormalForm, int hashCode)
        {
            int index;
            var bucket = GetBucket(hashCode);
            var iterator = buckets[bucket];
            // Walks the chain and returns an existing entry equal to the value, so identical
            // strings share one index.
            while (iterator != EndMarker)
            {
                index = SharedStringTable.MakeIndex(BucketIndex, iterator);
                if (records[iterator].Matches(this, index, ref value, identicalToNormalForm, arguments))
                    return index;
                iterator = records[iterator].Link;
            }
            iterator = freeHead;
            if (iterator == records.Length)
            {
                Grow();
                // Grow changed the bucket count, so the bucket computed before it is stale.
                bucket = GetBucket(hashCode);
            }
            freeHead = records[iterator].Link;
            index = SharedStringTable.MakeIndex(BucketIndex, iterator);
            records[iterator].Store(this, index, ref value, identicalToNormalForm, arguments, buckets[bucket]);
            // A new entry always takes the slot that was freeHead before the call.
            // SharedStringReader relies on this to tell new entries from existing ones.
            buckets[bucket] = iterator;
            return index;
        }

        /// <summary>
        /// Release the ownership of a string slot.
        /// </summary>
        /// <param name="index">The string index.</param>
        internal void Remove(int index)
        {
            // Unlink string.
            var local = SharedStringTable.GetLocalIndex(index);
            // The hash has to be recomputed to find the chain the record is linked into.
            var hashcode = records[local].GetHash(this, index);

            var bucket = GetBucket(hashcode);
            var previous = buckets[bucket];
            if (previous == local)
            {
                // Head of list.
                buckets[bucket] = records[local].Link;
            }
            else
            {
                // Locate previous - just walk the list since we don't store a back pointer.
                while (true)
                {
                    // The loop has no end check, so the record must actually be linked in this
                    // chain.
                    var current = records[previous].Link;
                    if (current == local)
                    {
                        records[previous].Link = records[local].Link;
                        break;
                    }
                    previous = current;
                }
            }

            // Save this slot as empty for future use.
            records[local].Link = freeHead;
            freeHead = local;
        }

        /// <summary>
        /// Add the string records[localIndex] to its bucket.
        /// </summary>
        private void InsertConcurrent(int localIndex)
        {
            var hashcode = records[localIndex].GetHash(this, SharedStringTable.MakeIndex(BucketIndex, localIndex));
            var bucket = GetBucket(hashcode);
            int head;
            do
            {
                head = buckets[bucket];
            }
            while (System.Threading.Interlocked.CompareExchange(ref buckets[bucket], localIndex, head) != head);
            // The record's next link is set after it is published as the head, so it must not be
            // read before all insertions finish.
            records[localIndex].Link = head;
        }
        #endregion
    }

    #endregion StringBucket

    #region TableSummary

    internal class TableSummary
    {
        private SharedStringTable table;
        private int count;
        private long totalLength;
        private IndexChunk[] chunks;

        internal int Count
        {
            get { return count; }
        }

        internal long TotalLength
        {
            get { return this.totalLength; }
        }

        /// <summary>
        /// Create a <see cref="TableSummary"/> instance.
        /// </summary>
        /// <param name="table">The string table this maps.</param>
        internal TableSummary(SharedStringTable table)
        {
            this.table = table;
            // One chunk per shard, filled by CreateIndexMap.
            this.chunks = new IndexChunk[ShardCount];
        }

        /// <summary>
        /// Set the remapping data for a specified shard.
        /// </summary>
        /// <param name="shard">The shard.</param>
        /// <param name="baseIndex">The gap between this shard's index and indices from previous shards.</param>
        /// <param name="firstGap">The index of the first empty string within the shard or int.MaxValue if all strings are used.</param>
        /// <param name="map">The empty string map for this shard.</param>
        internal void SetChunk(int shard, int baseIndex, int firstGap, ref StructList<int> map)
        {
            this.chunks[shard].Set(baseIndex, firstGap, ref map);
        }

        internal void SetTotals(int count, long totalLength)
        {
            this.count = count;
            this.totalLength = totalLength;
        }

        /// <summary>
        /// Remap the specified index.
        /// </summary>
        /// <param name="index">The index to map.</param>
        internal int Map(int index)
        {
            return this.chunks[GetShard(index)].Map(index);
        }

        /// <summary>
        /// A structure containing the remapping data for a single shard.
        /// </summary>
        internal struct IndexChunk
        {
            private int baseIndex;
            private int firstGap;
            private StructList<int> map;

            /// <summary>
            /// Set the remapping data for the shard.
            /// </summary>
            /// <param name="baseIndex">The gap between this shard's base index and indices from previous shards.</param>
            /// <param name="firstGap">The index of the first empty string within the shard or int.MaxValue if all strings are used.</param>
            /// <param name="map">The empty string map for this shard.</param>
            internal void Set(int baseIndex, int firstGap, ref StructList<int> map)
            {
                this.baseIndex = baseIndex;
                this.firstGap = firstGap;
                this.map = map;
            }

            /// <summary>
            /// Remap the specified index.
            /// </summary>
            /// <param name="index">The index to map.</param>
            internal int Map(int index)
            {
                var local = SharedStringTable.GetLocalIndex(index);
                // Locals before the first moved entry keep their order, so they map to base plus
                // local. Later locals use the gap map, which holds int.MinValue for slots that are
                // unused.
                return local < this.firstGap ? baseIndex + local : baseIndex + this.map.GetItem(local - this.firstGap);
            }
        }
    }

    #endregion TableSummary

    private sealed class SharedStringReader
    {
        public StyleElementReader Reader;
        public SharedStringTable Table;
        public StructList<int> Indices;
        public Workbook Workbook;
        public EscapedNameBuffer Value;

        internal void OnElement()
        {
            string name = Reader.LocalName();
            switch (name)
            {
                case "si":
                    {
                        Workbook.ᾏ().ReadRichText(Reader, ref Value, out var args);
                        var identicalToNormalForm = Value.IsCompressible();
                        var hashcode = Worksheet.CellRecord.ComputeHash(ref Value, args);
                        var t = Table.GetShardForHash(hashcode);
                        // Captured before Add. A returned slot other than this one means the
                        // string matched an existing entry instead of taking a new slot.
                        var freeHead = t.FreeHead;
                        var tableIndex = t.Add(ref Value, args, identicalToNormalForm, hashcode);
                        var local = SharedStringTable.GetLocalIndex(tableIndex);
                        // When the value already existed, the freshly parsed arguments are not
                        // stored with it, and each of them is handled here.
                        if (local != freeHead && null != args)
                        {
                            for (var i = 0; i < args.Length; i++)
                                ((SharedItem<FontRecord, FontRecord.FontTable>)args[i].GetFont()).Release();
                        }
                        t.Records[local].IncrementReference(t);
                        // Indices follow document order, so the n-th si element maps to the n-th
                        // entry, duplicates included.
                        Indices.Add(item: tableIndex);
                        break;
                    }
                case "extLst":
                    // Extension content is skipped as a whole.
                    Reader.SkipElement();
                    break;
                default:
                    ((XmlPartReader)Reader).SkipIgnorable();
                    break;
            }
        }
    }

    /// <summary>
    /// Position and length of a block of eight strings in the binary stream.
    /// </summary>
    private struct PendingRecord
    {
        internal uint Offset;
        internal short Length;
    }
}
