/// <summary>
/// Reads and writes a stream of records, each an 8-byte header (a packed type/instance/version word
/// and a body length) followed by the body. When reading, ReadHeader loads a header, and the Read
/// and Skip methods count the body down in length, calling ReportCorrupt instead of reading past
/// it. When writing, BeginRecord emits a header with a zero length, each Write method adds to
/// length, and FinishRecord passes the saved start and final length to the stream. Containers nest
/// through per-depth stacks of ReadState or WriteState that share one depth counter. Record holds a
/// single record's raw body for copying.
/// </summary>
internal class OfficeArtRecords
{
    internal class RecordStream
    {
        private sg_烲 stream;

        /// <summary>
        /// When reading, the body bytes of the current record not yet consumed; when writing, the
        /// body bytes emitted since BeginRecord.
        /// </summary>
        private int length;

        /// <summary>
        /// When reading, the bytes left in the enclosing container; when writing, the bytes,
        /// headers included, written so far inside the open container.
        /// </summary>
        private int containerLength;

        private int instance;

        private ReadState[] readStates;

        private uint recordStart;

        private sg_菰.ajq lengthMarker;

        /// <summary>
        /// Shared by the read and write stacks, so a single stream should not mix reading and
        /// writing containers.
        /// </summary>
        private int depth;

        private RecordType recordType;

        private int version;

        private WriteState[] writeStates;

        internal sg_湬.dl rootContext;

        internal sg_湬.dl currentContext;

        internal sg_湬.dl extraContext;

        private sg_湬.dl.eu handler;
        internal RecordStream(sg_烲 source)
        {
            stream = source;
        }
        internal sg_烲 GetStream()
        {
            return stream;
        }
        internal int GetLength()
        {
            return length;
        }
        internal int GetInstance()
        {
            return instance;
        }
        internal bool IsStreamFlagged()
        {
            return stream.棘() != 0;
        }
        internal bool IsContainerEnd()
        {
            // A container is exhausted once ReadHeader has subtracted every child's body plus its
            // 8-byte header from containerLength.
            return depth != 0 && containerLength == 0;
        }
        internal RecordType GetRecordType()
        {
            return recordType;
        }
        internal int GetVersion()
        {
            return version;
        }
        internal void EndContainer()
        {
            depth--;
            readStates[depth].Restore(this);
        }

        internal void EndWriteContainer()
        {
            // The container's own body length is everything its children added to containerLength,
            // headers included.
            length = containerLength;
            depth--;
            // Restoring brings back the outer containerLength and this container's own header
            // position, so FinishRecord adds the total to the parent.
            writeStates[depth].Restore(this);
            FinishRecord();
        }
        internal void FinishRecord()
        {
            // A zero length leaves the placeholder written by BeginRecord in place, and the parent
            // total is unchanged.
            if (length != 0)
            {
                containerLength += length;
                GetStream().査(ref lengthMarker, recordStart, (uint)length);
            }
        }
        internal void ExtendLength(int newLength)
        {
            // Only a larger value with the same low 16 bits is accepted: with length 0x10005,
            // 0x20005 is taken but 0x10006 is ignored.
            if (newLength > length && (newLength & 65535) == (length & 65535))
            {
                length = newLength;
            }
        }
        internal byte[] ReadBytes(int count)
        {
            if (length >= count)
            {
                length -= count;
                return stream.梃(count);
            }
            ReportCorrupt();
            return null;
        }
        internal byte ReadByte()
        {
            if (length >= 1)
            {
                length--;
                return stream.榤();
            }
            ReportCorrupt();
            return 0;
        }
        internal int ReadInt32()
        {
            if (length >= 4)
            {
                length -= 4;
                return stream.槨();
            }
            ReportCorrupt();
            return 0;
        }
        internal void ReadHeader()
        {
            uint num = stream.樛();
            int num2 = stream.槨();
            // Each child costs its body plus 8 header bytes from the enclosing container's budget.
            containerLength -= num2 + 8;
            // The header word splits as type in bits 16–31, instance in bits 4–15 and version in
            // bits 0–3; for example, 0xF004000F gives SpContainer (61444), instance 0, version 15.
            recordType = (OfficeArtRecords.RecordType)(int)(num >> 16 & 65535u);
            version = (int)(num & 15u);
            instance = (int)(num >> 4 & 4095u);
            length = num2;
        }
        internal ushort ReadUInt16()
        {
            if (length >= 2)
            {
                length -= 2;
                return stream.樊();
            }
            ReportCorrupt();
            return 0;
        }
        internal uint ReadUInt32()
        {
            if (length >= 4)
            {
                length -= 4;
                return stream.樛();
            }
            ReportCorrupt();
            return 0u;
        }
        internal void WriteBytes(byte[] data)
        {
            stream.査(data);
            length += data.Length;
        }
        internal void WriteByte(int value)
        {
            stream.楱(value);
            length++;
        }
        internal void WriteInt32(int value)
        {
            stream.榓(value);
            length+=4;
        }
        internal void WriteInt16(int value)
        {
            stream.榵(value);
            length+=2;
        }
        internal void WriteUInt32(uint value)
        {
            ((sg_烡)stream).栌(value);
            length+=4;
        }
        internal void WritePadding(int count)
        {
            stream.槆(count);
            length += count;
        }
        internal void Skip(int count)
        {
            if (length >= count)
            {
                length -= count;
                stream.楏(count);
                return;
            }
            ReportCorrupt();
        }
        internal void BeginContainer()
        {
            if (readStates == null || depth == readStates.Length)
            {
                // The stack starts at 4 entries and doubles when full (4, then 8, 16), copying the
                // live entries first.
                ReadState[] array = new ReadState[System.Math.Max(4, depth * 2)];
                if (depth != 0)
                {
                    sg_沐.査(readStates, array, depth);
                }
                readStates = array;
            }
            readStates[depth++] = new ReadState(this);
            // The container's body length becomes its child budget, and length is zeroed so reads
            // cannot go past the next child header.
            containerLength = length;
            length = 0;
        }
        internal void BeginRecord(RecordType type, int recordVersion, int recordInstance)
        {
            ((sg_烡)stream).栌((uint)((int)type << 16 | recordInstance << 4 | recordVersion));
            stream.栌(4);
            recordStart = GetStream().栿();
            GetStream().査(ref lengthMarker);
            GetStream().榓(0);
            // The 8 header bytes count toward the enclosing container at once, and the body length
            // is added later by FinishRecord.
            containerLength += 8;
            length = 0;
        }
        internal void BeginWriteContainer(RecordType type, int recordInstance)
        {
            if (writeStates == null || depth == writeStates.Length)
            {
                WriteState[] array = new WriteState[System.Math.Max(4, depth * 2)];
                if (depth != 0)
                {
                    sg_沐.査(writeStates, array, depth);
                }
                writeStates = array;
            }
            // Version 15 marks a container. The header is written before the state is saved, so
            // the saved recordStart and lengthMarker are this container's own.
            BeginRecord(type, 15, recordInstance);
            writeStates[depth++] = new WriteState(this);
            // Children start counting from zero, and EndWriteContainer turns that count into this
            // container's length.
            containerLength = 0;
        }
        internal void ReportCorrupt()
        {
            stream.痾();
        }
        internal sg_湬.dl.eu GetHandler()
        {
            return handler;
        }
        internal void SetHandler(sg_湬.dl.eu value)
        {
            if (value == null)
            {
                // Clearing the handler unwinds every open container, leaving the outermost saved
                // context and handler in place.
                while (depth != 0)
                {
                    EndContainer();
                }
            }
            handler = value;
        }

        /// <summary>
        /// One entry per open read container: the parent's remaining budget together with the
        /// context and handler to restore on EndContainer.
        /// </summary>
        private struct ReadState
        {
            private int containerLength;
            private sg_湬.dl context;
            private sg_湬.dl.eu handler;
            internal ReadState(OfficeArtRecords.RecordStream owner)
            {
                containerLength = owner.containerLength;
                context = owner.currentContext;
                handler = owner.GetHandler();
            }
            internal void Restore(OfficeArtRecords.RecordStream owner)
            {
                owner.containerLength = containerLength;
                owner.currentContext = context;
                owner.handler = handler;
            }
        }

        /// <summary>
        /// One entry per open write container: the parent's running total and this container's
        /// header position, used to fill in its length on close.
        /// </summary>
        private struct WriteState
        {
            private int containerLength;

            private uint recordStart;

            private sg_菰.ajq lengthMarker;
            internal WriteState(OfficeArtRecords.RecordStream owner)
            {
                containerLength = owner.containerLength;
                recordStart = owner.recordStart;
                lengthMarker = owner.lengthMarker;
            }
            internal void Restore(OfficeArtRecords.RecordStream owner)
            {
                owner.containerLength = containerLength;
                owner.recordStart = recordStart;
                owner.lengthMarker = lengthMarker;
            }
        }
    }

    internal class Record
    {
        private byte[] data;

        private int instance;

        private RecordType type;

        private int version;
        internal Record(OfficeArtRecords.RecordStream source)
        {
            instance = source.GetInstance();
            type = source.GetRecordType();
            // The whole remaining body is taken. ReadBytes reports corruption and returns null if
            // the body is too short.
            data = source.ReadBytes(source.GetLength());
            version = source.GetVersion();
        }
        internal Record(int recordInstance, RecordType recordType, byte[] recordData, int recordVersion)
        {
            instance = recordInstance;
            type = recordType;
            data = recordData;
            version = recordVersion;
        }
        internal void Write(OfficeArtRecords.RecordStream target)
        {
            target.BeginRecord(type, version, instance);
            // With null data the record is written with an empty body, and its zero length stays
            // as written by BeginRecord.
            if (data != null)
            {
                target.WriteBytes(data);
            }
            target.FinishRecord();
        }
    }

    /// <summary>
    /// The values are the 16-bit type field of the header word. Members without an explicit value
    /// follow the previous one by one, so Sp is 61450 and ChildAnchor is 61455.
    /// </summary>
    internal enum RecordType
    {
        DggContainer = 61440,
        BStoreContainer,
        DgContainer,
        SpgrContainer,
        SpContainer,
        SolverContainer,
        Dgg,
        Bse,
        Dg,
        Spgr,
        Sp,
        Opt,
        ClientTextbox = 61453,
        Anchor,
        ChildAnchor,
        ClientAnchor,
        ClientData,
        ConnectorRule,
        ArcRule = 61460,
        CalloutRule = 61463,
        BlipEmf = 61466,
        BlipWmf,
        BlipPict,
        BlipJpeg,
        BlipPng,
        BlipDib,
        BlipReserved,
        RegroupItems = 61720,
        Selection,
        ColorMru,
        DeletedPspl = 61725,
        SplitMenuColors,
        SecondaryOpt = 61729,
        TertiaryOpt
    }
}
