/*
 * Reads and writes nested drawing records over a BiffRecordStream. Each record starts with an
 * 8-byte header that packs type, instance and version into one 32-bit word and is followed by a
 * 32-bit body length. While reading, DrawingStream counts the bytes left in the current record and
 * in its enclosing container. While writing, it emits a zero length placeholder that EndRecord or
 * EndContainer patches once the body size is known. SaveState/RestoreState bracket a container
 * being read and BeginContainer/EndContainer bracket one being written, both pushing onto stacks
 * indexed by one shared depth. GroupFrame maps child coordinates to fractions of a group's bounds,
 * and RawRecord carries a record body unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

class DrawingRecords {
    internal class DrawingStream {
        private BiffRecordStream stream;
        private int recordLength;
        private int parentLength;
        private int recordInstance;
        private SavedState[] savedStates;
        /// <summary>
        /// Stream offset of the current record's length placeholder; together with lengthMark it
        /// tells EndRecord where to patch the length.
        /// </summary>
        private uint lengthPosition;
        private RecordCipher.StreamPosition lengthMark;
        private int depth;
        private RecordType recordType;
        private int recordVersion;
        /// <summary>
        /// Stack of outer write positions, pushed by BeginContainer and popped by EndContainer.
        /// </summary>
        private SavedSegment[] savedSegments;
        private ShapeFactory.ShapeClientKind context;
        internal ShapeFactory.ShapeImpl currentShape;
        internal ShapeFactory.ShapeImpl previousShape;
        internal ShapeFactory.ShapeImpl activeShape;
        internal GroupFrame frame;
        /// <summary>
        /// Each value is either a single shape or, once a second shape shares that id, a FastList
        /// of them.
        /// </summary>
        private Dictionary<ushort, object> shapesById;
        private ShapeFactory.ShapeImpl.ChildShapeCollection activeLayer;

        internal DrawingStream(BiffRecordStream stream, ShapeFactory.ShapeClientKind context) {
            this.stream = stream;
            this.context = context;
        }

        internal BiffRecordStream Stream {
            get { return stream; }
        }

        internal int RecordLength {
            get { return recordLength; }
        }

        internal ShapeFactory.ShapeClientKind Context {
            get { return context; }
        }

        internal int RecordInstance {
            get { return recordInstance; }
        }

        internal bool HasError {
            get { return stream.RemainingLength() != 0; }
        }

        internal bool IsContainer {
            // A version nibble of 15 marks a record whose body is a sequence of child records.
            get { return recordVersion == 15; }
        }

        internal bool AtContainerEnd {
            // While reading, each child header subtracts its full size from parentLength, so zero
            // means no further children remain in the container.
            get { return depth != 0 && parentLength == 0; }
        }

        internal RecordType RecordType {
            get { return recordType; }
        }

        internal int Depth {
            get { return depth; }
        }

        internal int RecordVersion {
            get { return recordVersion; }
        }

        [Conditional("DEBUG")]
        internal void TraceRecord(string message) {
        }

        [Conditional("DEBUG")]
        internal void LogMessage(string message) {
        }

        /// <summary>
        /// Shapes with a null Obj are not registered. The key is ObjID cut to 16 bits, so ids that
        /// differ only above bit 15 share one entry.
        /// </summary>
        internal void RegisterShape(ShapeFactory.ShapeImpl shape) {
            if (shapesById == null) {
                shapesById = new Dictionary<ushort, object>();
            }
            if (shape.Obj != null) {
                ushort id = (ushort)shape.ObjID;
                object existing;
                if (shapesById.TryGetValue(id, out existing)) {
                    FastList<ShapeFactory.ShapeImpl> list;
                    ShapeFactory.ShapeImpl single = existing as ShapeFactory.ShapeImpl;
                    if (single != null) {
                        list = new FastList<ShapeFactory.ShapeImpl>(2);
                        list.Add(single);
                        shapesById[id] = list;
                    } else {
                        list = existing as FastList<ShapeFactory.ShapeImpl>;
                    }
                    list.Add(shape);
                } else {
                    shapesById.Add(id, shape);
                }
            }
        }

        /// <summary>
        /// Shapes sharing an id are handed out one per call in registration order. Each returned
        /// entry is nulled so the next call gets the following shape; once all are taken, null.
        /// </summary>
        internal ShapeFactory.ShapeImpl FindShape(ushort id) {
            object entry;
            if (shapesById != null && shapesById.TryGetValue(id, out entry)) {
                // A lone registered shape is returned on every call and is never removed.
                ShapeFactory.ShapeImpl shape = entry as ShapeFactory.ShapeImpl;
                if (shape != null) {
                    return shape;
                }
                FastList<ShapeFactory.ShapeImpl> list = entry as FastList<ShapeFactory.ShapeImpl>;
                // Scans from the start for the first entry not yet handed out. If every entry is
                // null, the last candidate is null and null is returned.
                int index = 0;
                ShapeFactory.ShapeImpl candidate;
                do {
                    candidate = list.GetItem(index++);
                    shape = candidate;
                } while (candidate == null && index < list.GetCount());
                if (candidate != null) {
                    list.SetItem(index - 1, null);
                }
                return shape;
            }
            return null;
        }

        internal void ClearShapes() {
            if (shapesById != null) {
                shapesById.Clear();
            }
        }

        /// <summary>
        /// Undoes SaveState: pops the parent length, frame, active shape and layer saved when the
        /// container was entered.
        /// </summary>
        internal void RestoreState() {
            depth--;
            savedStates[depth].Restore(this);
        }

        /// <summary>
        /// Children added their sizes to parentLength, so that sum becomes the container's length.
        /// For example, one child with 10 data bytes gives 8 + 10 = 18. Restoring the segment
        /// brings back the outer total and this container's placeholder, so EndRecord patches 18
        /// there and adds it to the outer total.
        /// </summary>
        internal void EndContainer() {
            recordLength = parentLength;
            depth--;
            savedSegments[depth].Restore(this);
            this.EndRecord();
        }

        /// <summary>
        /// An empty body skips the patch because the placeholder already holds zero. This also
        /// leaves parentLength unchanged, since its header's 8 bytes were counted by BeginRecord.
        /// </summary>
        internal void EndRecord() {
            if (recordLength != 0) {
                parentLength += recordLength;
                this.Stream.PatchEncryptedUInt32(ref lengthMark, lengthPosition, (uint)recordLength);
            }
        }

        /// <summary>
        /// Accepts a longer length only when it agrees in the low 16 bits. For example, a current
        /// length of 4660 (0x1234) may become 70196 (0x11234), but not 5000.
        /// </summary>
        internal void FixTruncatedLength(int length) {
            if (length > recordLength && (length & 65535) == (recordLength & 65535)) {
                recordLength = length;
            }
        }

        /// <summary>
        /// Each read checks the bytes left in the record; on shortfall it signals corrupt data,
        /// consumes nothing and returns null or 0.
        /// </summary>
        internal byte[] ReadBytes(int count) {
            if (count >= 0 && recordLength >= count) {
                recordLength -= count;
                return stream.ReadBytes(count);
            }
            this.MarkError();
            return null;
        }

        internal byte ReadByte() {
            if (recordLength >= 1) {
                recordLength--;
                return ((BiffStreamBase)stream).ReadByte();
            }
            this.MarkError();
            return 0;
        }

        internal int ReadInt32() {
            if (recordLength >= 4) {
                recordLength -= 4;
                return ((BiffStreamBase)stream).ReadInt32();
            }
            this.MarkError();
            return 0;
        }

        /// <summary>
        /// Example header 0xF004000F gives type 61444 (SpContainer), instance 0 and version 15. A
        /// negative length is reported and treated as 0.
        /// </summary>
        internal void ReadHeader() {
            uint header = ((BiffStreamBase)stream).ReadUInt32();
            int length = ((BiffStreamBase)stream).ReadInt32();
            if (length < 0) {
                this.MarkError();
                length = 0;
            }
            // The header's 8 bytes and the body both count against the enclosing container's
            // remaining bytes.
            parentLength -= length + 8;
            recordType = (RecordType)((header >> 16) & 65535);
            recordVersion = (int)(header & 15);
            recordInstance = (int)((header >> 4) & 4095);
            recordLength = length;
        }

        internal ushort ReadUInt16() {
            if (recordLength >= 2) {
                recordLength -= 2;
                return ((BiffStreamBase)stream).ReadUInt16();
            }
            this.MarkError();
            return 0;
        }

        internal uint ReadUInt32() {
            if (recordLength >= 4) {
                recordLength -= 4;
                return ((BiffStreamBase)stream).ReadUInt32();
            }
            this.MarkError();
            return 0;
        }

        /// <summary>
        /// Writers do no bounds checks; they only add the bytes written to the body size EndRecord
        /// will patch in.
        /// </summary>
        internal void WriteBytes(byte[] data) {
            stream.Write(data);
            recordLength += data.Length;
        }

        internal void WriteByte(int value) {
            stream.WriteByte(value);
            recordLength++;
        }

        internal void WriteInt32(int value) {
            stream.WriteInt32(value);
            recordLength += 4;
        }

        internal void WriteInt16(int value) {
            ((BiffStreamBase)stream).WriteUInt16(value);
            recordLength += 2;
        }

        internal void WriteUInt32(uint value) {
            ((BiffStreamBase)stream).WriteUInt32(value);
            recordLength += 4;
        }

        internal void WritePadding(int count) {
            ((BiffStreamBase)stream).WriteZeros(count);
            recordLength += count;
        }

        internal void SkipBytes(int count) {
            if (count >= 0 && recordLength >= count) {
                recordLength -= count;
                stream.Skip(count);
            } else {
                this.MarkError();
            }
        }

        /// <summary>
        /// Enters a container that is being read. The container's body length becomes the budget
        /// its children's headers draw down, and recordLength starts at 0 for the first ReadHeader.
        /// </summary>
        internal void SaveState() {
            if (savedStates == null || depth == savedStates.Length) {
                // Capacity starts at 4 and doubles when full (4, 8, 16); only the first depth
                // entries are copied.
                SavedState[] grown = new SavedState[Math.Max(4, depth * 2)];
                if (depth != 0) {
                    ArrayUtil.Copy(savedStates, grown, depth);
                }
                savedStates = grown;
            }
            savedStates[depth++] = new SavedState(this);
            parentLength = recordLength;
            recordLength = 0;
        }

        /// <summary>
        /// Packs the header as type &lt;&lt; 16 | instance &lt;&lt; 4 | version, so SpContainer
        /// with version 15 and instance 0 writes 0xF004000F.
        /// </summary>
        internal void BeginRecord(RecordType type, int version, int instance) {
            ((BiffStreamBase)stream).WriteUInt32((uint)(int)type << 16 | (uint)(instance << 4) | (uint)version);
            stream.EnsureSpace(4);
            // Records where the zero length goes, so EndRecord can later overwrite it with the
            // real body size.
            lengthPosition = this.Stream.StreamOffset();
            this.Stream.GetStreamPosition(ref lengthMark);
            this.Stream.WriteInt32(0);
            // Counts the header in the enclosing total; the body size is added later by EndRecord.
            parentLength += 8;
            recordLength = 0;
        }

        /// <summary>
        /// The segment is pushed after BeginRecord, so it holds this container's placeholder
        /// position and an outer total that already includes the 8 header bytes. Resetting
        /// parentLength to 0 lets children sum only their own sizes.
        /// </summary>
        internal void BeginContainer(RecordType type, int instance) {
            if (savedSegments == null || depth == savedSegments.Length) {
                SavedSegment[] grown = new SavedSegment[Math.Max(4, depth * 2)];
                if (depth != 0) {
                    ArrayUtil.Copy(savedSegments, grown, depth);
                }
                savedSegments = grown;
            }
            this.BeginRecord(type, 15, instance);
            savedSegments[depth++] = new SavedSegment(this);
            parentLength = 0;
        }

        internal void MarkError() {
            stream.OnCorruptData();
        }

        internal ShapeFactory.ShapeImpl.ChildShapeCollection ActiveLayer {
            get { return activeLayer; }
            // Clearing the layer unwinds every saved level; the loop stops when depth reaches 0.
            set {
                if (value == null) {
                    while (depth != 0) {
                        this.RestoreState();
                    }
                }
                activeLayer = value;
            }
        }

        /// <summary>
        /// Reader state saved on entering a container and restored on leaving it.
        /// </summary>
        private struct SavedState {
            private int parentLength;
            private GroupFrame frame;
            private ShapeFactory.ShapeImpl activeShape;
            private ShapeFactory.ShapeImpl.ChildShapeCollection activeLayer;

            internal SavedState(DrawingStream owner) {
                parentLength = owner.parentLength;
                this.frame = owner.frame;
                this.activeShape = owner.activeShape;
                this.activeLayer = owner.ActiveLayer;
            }

            internal void Restore(DrawingStream owner) {
                owner.parentLength = parentLength;
                owner.frame = this.frame;
                owner.activeShape = this.activeShape;
                owner.activeLayer = this.activeLayer;
            }
        }

        /// <summary>
        /// Writer state for an open container: the outer running total and where to patch this
        /// container's length.
        /// </summary>
        private struct SavedSegment {
            private int parentLength;
            private uint lengthPosition;
            private RecordCipher.StreamPosition lengthMark;

            internal SavedSegment(DrawingStream owner) {
                parentLength = owner.parentLength;
                this.lengthPosition = owner.lengthPosition;
                this.lengthMark = owner.lengthMark;
            }

            internal void Restore(DrawingStream owner) {
                owner.parentLength = parentLength;
                owner.lengthPosition = this.lengthPosition;
                owner.lengthMark = this.lengthMark;
            }
        }
    }

    /// <summary>
    /// Bounds of a shape group. After Read, Right and Bottom hold width and height rather than
    /// edges.
    /// </summary>
    internal class GroupFrame {
        private double left;
        private double top;
        private double right;
        private double bottom;
        private GroupFrame parent;

        internal GroupFrame(GroupFrame parent) {
            this.Parent = parent;
        }

        internal double Left {
            get { return left; }
            set { left = value; }
        }

        internal double Top {
            get { return top; }
            set { top = value; }
        }

        internal double Right {
            get { return right; }
            set { right = value; }
        }

        internal double Bottom {
            get { return bottom; }
            set { bottom = value; }
        }

        internal GroupFrame Parent {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Example: edges 100, 200, 600, 700 give Left 100, Top 200, Right 500 and Bottom 500.
        /// </summary>
        internal void Read(DrawingStream reader) {
            this.Left = (double)reader.ReadInt32();
            this.Top = (double)reader.ReadInt32();
            this.Right = reader.ReadInt32() - this.Left;
            this.Bottom = reader.ReadInt32() - this.Top;
        }

        /// <summary>
        /// Converts child edges to fractions of the group. With the frame above, x1 = 350 gives
        /// (350 - 100) / 500 = 0.5.
        /// </summary>
        internal void ApplyChildAnchor(DrawingStream reader, ShapeFactory.ShapeImpl shape) {
            double x1 = reader.ReadInt32() - this.Left;
            double y1 = reader.ReadInt32() - this.Top;
            double x2 = reader.ReadInt32() - this.Left;
            double y2 = reader.ReadInt32() - this.Top;
            ShapeFactory.ShapeImpl.ChildAnchor anchor = shape.EnsureChildAnchor();
            // A zero or negative width or height leaves that pair of anchor values as they were,
            // which avoids dividing by zero.
            if (this.Right > 0.0) {
                anchor.Left = x1 / this.Right;
                anchor.Right = x2 / this.Right;
            }
            if (this.Bottom > 0.0) {
                anchor.Top = y1 / this.Bottom;
                anchor.Bottom = y2 / this.Bottom;
            }
            anchor.Clamp();
        }
    }

    /// <summary>
    /// Holds one record's header fields and body bytes so the record can be written back unchanged.
    /// </summary>
    internal class RawRecord {
        private byte[] data;
        private int instance;
        private RecordType type;
        private int version;

        internal RawRecord(DrawingStream reader) {
            this.instance = reader.RecordInstance;
            this.type = reader.RecordType;
            // Takes all bytes still unread in the current record, so it must be built right after
            // ReadHeader to capture the whole body.
            this.data = reader.ReadBytes(reader.RecordLength);
            this.version = reader.RecordVersion;
        }

        internal RawRecord(int instance, RecordType type, byte[] data, int version) {
            this.instance = instance;
            this.type = type;
            this.data = data;
            this.version = version;
        }

        internal void Write(DrawingStream writer) {
            writer.BeginRecord(this.type, this.version, this.instance);
            // Null data, as from a failed read, writes a header with a zero length.
            if (this.data != null) {
                writer.WriteBytes(this.data);
            }
            writer.EndRecord();
        }
    }

    /// <summary>
    /// Values are the record type codes stored in the high 16 bits of each header.
    /// </summary>
    internal enum RecordType {
        DggContainer = 61440,
        BStoreContainer = 61441,
        DgContainer = 61442,
        SpgrContainer = 61443,
        SpContainer = 61444,
        SolverContainer = 61445,
        Dgg = 61446,
        Bse = 61447,
        Dg = 61448,
        Spgr = 61449,
        Sp = 61450,
        Opt = 61451,
        ClientTextbox = 61453,
        Anchor = 61454,
        ChildAnchor = 61455,
        ClientAnchor = 61456,
        ClientData = 61457,
        ConnectorRule = 61458,
        ArcRule = 61460,
        CalloutRule = 61463,
        BlipEmf = 61466,
        BlipWmf = 61467,
        BlipPict = 61468,
        BlipJpeg = 61469,
        BlipPng = 61470,
        BlipDib = 61471,
        BlipOther = 61472,
        RegroupItems = 61720,
        Selection = 61721,
        ColorMru = 61722,
        DeletedPspl = 61725,
        SplitMenuColors = 61726,
        SecondaryOpt = 61729,
        TertiaryOpt = 61730
    }
}
