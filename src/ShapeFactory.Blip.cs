internal partial class ShapeFactory : IDrawingNode {
    internal partial class Blip : SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>, IBaseEquatable<ShapeFactory.Blip> {
        // The BSE record fields in record order, then the image header and data, the package
        // relationship id and the client that owns the picture.
        internal ShapeFactory.ImageFormat kindPrimary;
        internal ShapeFactory.ImageFormat kindSecondary;
        internal ShapeFactory.ImageFormat kindTertiary;
        internal byte[] keyBytes;
        internal ushort flagsWord;
        internal uint totalSize;
        internal ShapeFactory.SmallKind storageMode;
        internal byte flagByte1;
        internal byte flagByte2;
        internal byte flagByte3;
        internal byte[] headerBytes;
        internal byte[] imageBytes;
        /// <summary>
        /// Set through SetRelationshipId and cleared together with partName by ClearSavedPart;
        /// CopyFrom and ContentEquals ignore it.
        /// </summary>
        private string relationshipId;
        /// <summary>
        /// Not copied by CopyFrom and not part of ContentEquals or GetHashCode.
        /// </summary>
        private ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle clientHandle;
        /// <summary>
        /// Set by WriteImagePart to the Uri of the media part it created; blips that method skips
        /// keep whatever value they had.
        /// </summary>
        private System.Uri partName;
        /// <summary>
        /// Set only by SetImage; Reset and CopyFrom leave it unchanged.
        /// </summary>
        private bool metricsUnavailable;

        internal Blip(ShapeFactory.Blip.BlipCollection owner) : base(owner) {
        }

        /// <summary>
        /// Reads the size of a metafile picture from its header: data starting 1, 0, 0, 0 is an
        /// enhanced metafile, anything else is tried as a placeable or plain Windows metafile.
        /// </summary>
        internal static bool ReadAnyMetafileSize(byte[] data, out double left, out double top, out double width, out double height, out double dpiX, out double dpiY)
        {
            // Data shorter than four bytes goes to ReadMetafileSize, which returns false for empty
            // data.
            if (data.Length >= 4 && data[0] == 1 && data[1] == 0 && data[2] == 0 && data[3] == 0)
            {
                return ReadEnhancedMetafileSize(data, out left, out top, out width, out height, out dpiX, out dpiY);
            }
            return ReadMetafileSize(data, out left, out top, out width, out height, out dpiX, out dpiY);
        }

        /// <summary>
        /// Needs at least 88 bytes and a 32-bit 1 at offset 0. The frame rectangle is read at
        /// offsets 24 to 36, and the device size in pixels at 72 and 76 and in millimetres at 80
        /// and 84. Frame values are scaled by pixels per millimetre, divided by 100, rounded half
        /// away from zero and increased by 1. A frame 5000 wide on a 1920-pixel, 508-millimetre
        /// device gives 5000 * 3.7795 / 100 = 188.98, rounded 189, width 190.
        /// </summary>
        private static bool ReadEnhancedMetafileSize(byte[] data, out double left, out double top, out double width, out double height, out double dpiX, out double dpiY)
        {
            if (data.Length >= 88 && ReadInt32(data, 0) == 1)
            {
                int frameLeft = ReadLittleEndianInt32(data, 24);
                int frameTop = ReadLittleEndianInt32(data, 28);
                int frameRight = ReadLittleEndianInt32(data, 32);
                int frameBottom = ReadLittleEndianInt32(data, 36);
                float deviceWidth = ReadInt32(data, 72);
                float deviceHeight = ReadInt32(data, 76);
                float millimeterWidth = ReadInt32(data, 80);
                float millimeterHeight = ReadInt32(data, 84);
                left = (float)System.Math.Round((double)(frameLeft * (deviceWidth / millimeterWidth) / 100f), System.MidpointRounding.AwayFromZero) + 1f;
                top = (float)System.Math.Round((double)(frameTop * (deviceHeight / millimeterHeight) / 100f), System.MidpointRounding.AwayFromZero) + 1f;
                width = (float)System.Math.Round((double)((frameRight - frameLeft) * (deviceWidth / millimeterWidth) / 100f), System.MidpointRounding.AwayFromZero) + 1f;
                height = (float)System.Math.Round((double)((frameBottom - frameTop) * (deviceHeight / millimeterHeight) / 100f), System.MidpointRounding.AwayFromZero) + 1f;
                // 0.03937 converts millimetres to inches: 1920 / (508 * 0.03937) is about 96.0.
                // With a zero millimetre size, the float division gives infinity or NaN and the
                // method still returns true.
                dpiX = deviceWidth / (millimeterWidth * 0.03937);
                dpiY = deviceHeight / (millimeterHeight * 0.03937);
                return true;
            }
            // Every output is 0 on failure, so callers must check the result before using the
            // size.
            left = top = width = height = dpiX = dpiY = 0d;
            return false;
        }

        private static bool ReadMetafileSize(byte[] data, out double left, out double top, out double width, out double height, out double dpiX, out double dpiY)
        {
            bool found = false;
            left = top = width = height = dpiX = dpiY = 0d;
            // A 16-byte header that begins with the four bytes 215, 205, 198, 154 carries its
            // bounds at offsets 6 to 12 and units per inch at 14. The size is scaled to a fixed 96
            // dpi: bounds 0 to 2880 at 1440 units per inch give 2880 * 96 / 1440 = 192.
            if (data.Length >= 16 && data[3] == 154 && data[2] == 198 && data[1] == 205 && data[0] == 215)
            {
                short boundsLeft = ReadInt16(data, 6);
                short boundsTop = ReadInt16(data, 8);
                short boundsRight = ReadInt16(data, 10);
                short boundsBottom = ReadInt16(data, 12);
                dpiX = dpiY = 96d;
                short unitsPerInch = ReadInt16(data, 14);
                width = System.Math.Round((boundsRight - boundsLeft) * (dpiX / unitsPerInch), System.MidpointRounding.AwayFromZero);
                height = System.Math.Round((boundsBottom - boundsTop) * (dpiY / unitsPerInch), System.MidpointRounding.AwayFromZero);
                found = true;
            }
            else if (data.Length > 0 && (data[0] == 1 || data[0] == 2))
            {
                int offset = 18;
                int length = data.Length;
                int position = 0;
                int maxY = 0;
                int maxX = 0;
                int recordSize;
                // Stops when fewer than six bytes remain, the room needed for a record's size and
                // function fields.
                for (; offset < length - 6; offset += recordSize)
                {
                    // The size field counts 16-bit words, so 5 means 10 bytes. A zero or negative
                    // size ends the scan, because offset would otherwise never advance.
                    recordSize = 2 * ReadInt32(data, offset);
                    if (recordSize <= 0)
                    {
                        break;
                    }
                    // Unlisted function numbers are skipped by their size without being read.
                    short function = ReadInt16(data, offset + 4);
                    switch (function)
                    {
                        // A point count at offset + 6 is followed by that many x,y pairs of 16-bit
                        // values.
                        case 804:
                        case 805:
                        {
                            position = offset + 6;
                            short pointCount = ReadInt16(data, position);
                            position += 2;
                            for (int i = 0; i < pointCount; i++)
                            {
                                short x = ReadInt16(data, position);
                                short y = ReadInt16(data, position + 2);
                                if (x > maxX)
                                {
                                    maxX = x;
                                }
                                if (y > maxY)
                                {
                                    maxY = y;
                                }
                                position += 4;
                            }
                            break;
                        }
                        // Holds a polygon count, then one point count per polygon, then all
                        // points. With 2 polygons and the count at p, the point counts sit at p +
                        // 2 and p + 4, and the points start at p + 6.
                        case 1336:
                        {
                            position = offset + 6;
                            short polygonCount = ReadInt16(data, position);
                            int[] pointCounts = new int[(int)polygonCount];
                            for (int i = 0; i < polygonCount; i++)
                            {
                                position += 2;
                                pointCounts[i] = ReadInt16(data, position);
                            }
                            position += 2;
                            for (int i = 0; i < polygonCount; i++)
                            {
                                for (int j = 0; j < pointCounts[i]; j++)
                                {
                                    short x = ReadInt16(data, position);
                                    short y = ReadInt16(data, position + 2);
                                    if (x > maxX)
                                    {
                                        maxX = x;
                                    }
                                    if (y > maxY)
                                    {
                                        maxY = y;
                                    }
                                    position += 4;
                                }
                            }
                            break;
                        }
                        // The 16-bit fields at offset + 14 and offset + 16 are taken as bottom and
                        // right.
                        case 2071:
                        {
                            short bottom = ReadInt16(data, offset + 14);
                            if (bottom > maxY)
                            {
                                maxY = bottom;
                            }
                            short right = ReadInt16(data, offset + 16);
                            if (right > maxX)
                            {
                                maxX = right;
                            }
                            break;
                        }
                        // y sits at offset + 6 and x at offset + 8.
                        case 531:
                        case 1048:
                        {
                            short y = ReadInt16(data, offset + 6);
                            if (y > maxY)
                            {
                                maxY = y;
                            }
                            short x = ReadInt16(data, offset + 8);
                            if (x > maxX)
                            {
                                maxX = x;
                            }
                            break;
                        }
                        // Height, width, y and x are read at offsets 14 to 20; the far edges y +
                        // height and x + width feed the maxima, so y 10 with height 90 gives 100.
                        case 2338:
                        case 2368:
                        {
                            short destinationHeight = ReadInt16(data, offset + 14);
                            short destinationWidth = ReadInt16(data, offset + 16);
                            short destinationY = ReadInt16(data, offset + 18);
                            short destinationX = ReadInt16(data, offset + 20);
                            if (destinationY + destinationHeight > maxY)
                            {
                                maxY = destinationY + destinationHeight;
                            }
                            if (destinationX + destinationWidth > maxX)
                            {
                                maxX = destinationX + destinationWidth;
                            }
                            break;
                        }
                    }
                }
                // Both maxima must be positive, so a scan that finds coordinates on only one axis
                // returns false with a zero size.
                if (maxY > 0 && maxX > 0)
                {
                    width = maxX;
                    height = maxY;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Little-endian and sign-extended by the short cast: bytes 255, 255 give -1 and bytes 0, 1
        /// give 256.
        /// </summary>
        private static short ReadInt16(byte[] buffer, int offset)
        {
            return (short)(buffer[offset] | buffer[offset + 1] << 8);
        }

        /// <summary>
        /// Little-endian: bytes 1, 0, 0, 0 give 1, the value the enhanced-metafile check expects at
        /// offset 0.
        /// </summary>
        private static int ReadInt32(byte[] buffer, int offset)
        {
            return buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24;
        }

        /// <summary>
        /// Builds the same little-endian value as ReadInt32, starting from the highest byte.
        /// </summary>
        private static int ReadLittleEndianInt32(byte[] buffer, int offset)
        {
            return ((buffer[offset + 3] << 8 | buffer[offset + 2]) << 8 | buffer[offset + 1]) << 8 | buffer[offset];
        }

        /// <summary>
        /// Reads the picture's pixel size and resolution from its data: metafiles from their
        /// headers, JPEG from the JFIF and start-of-frame segments, PNG from the IHDR and pHYs
        /// chunks. The resolution stays 96 dpi when the data gives none.
        /// </summary>
        internal bool ReadImageSize(out double width, out double height, out double dpiX, out double dpiY)
        {
            // imageBytes must be set, because its length is read before the format is checked.
            int length = this.imageBytes.Length;
            width = height = 0d;
            dpiX = dpiY = 96d;
            bool found = false;
            double left, top;
            switch (this.kindPrimary)
            {
                case ShapeFactory.ImageFormat.WindowsEnhancedMetafile:
                    // Metafiles are measured on GetImageData's result, so a compressed metafile is
                    // inflated first; the left and top outputs are discarded.
                    found = ReadEnhancedMetafileSize(this.GetImageData(), out left, out top, out width, out height, out dpiX, out dpiY);
                    return found;
                case ShapeFactory.ImageFormat.WindowsMetafile:
                    found = ReadMetafileSize(this.GetImageData(), out left, out top, out width, out height, out dpiX, out dpiY);
                    return found;
                case ShapeFactory.ImageFormat.Jpeg:
                {
                    // Starts after the two-byte start-of-image marker. Each step needs a 255 byte
                    // at offset and six bytes ahead; any other byte ends the scan with found
                    // false.
                    int offset = 2;
                    while (offset + 6 <= length && this.imageBytes[offset] == 255)
                    {
                        offset++;
                        byte marker = this.imageBytes[offset];
                        offset++;
                        // The big-endian segment length counts its own two bytes, so adding it to
                        // offset, which now points at that field, lands on the next marker: a
                        // marker at 2 with length 16 moves offset from 4 to 20. The ushort cast
                        // keeps lengths above 32767 positive.
                        ushort segmentLength = (ushort)ReadInt16BigEndian(this.imageBytes, offset);
                        if (marker == 224)
                        {
                            // Relative to the length field, the units byte is at + 9 (1 meaning
                            // dots per inch) and the horizontal and vertical densities are at + 10
                            // and + 12; other units leave 96 dpi.
                            if (offset + 14 <= length && this.imageBytes[offset + 9] == 1)
                            {
                                dpiX = ReadInt16BigEndian(this.imageBytes, offset + 10);
                                dpiY = ReadInt16BigEndian(this.imageBytes, offset + 12);
                            }
                        }
                        else if ((marker == 192 || marker == 194) && offset + 7 <= length)
                        {
                            height = ReadInt16BigEndian(this.imageBytes, offset + 3);
                            width = ReadInt16BigEndian(this.imageBytes, offset + 5);
                            found = true;
                            break;
                        }
                        offset += segmentLength;
                    }
                    return found;
                }
                case ShapeFactory.ImageFormat.Png:
                {
                    // Skips the 8-byte PNG signature. Each chunk is a 4-byte length, a 4-byte
                    // type, the data and a 4-byte CRC, 12 bytes plus the data.
                    int position = 8;
                    while (position + 12 <= length)
                    {
                        int chunkLength = ReadInt32BigEndian(this.imageBytes, position);
                        // Rejects a negative length or a chunk that runs past the end: at position
                        // 8 in a 100-byte image the length may be at most 80.
                        if (chunkLength < 0 || chunkLength > length - position - 12)
                        {
                            break;
                        }
                        byte type0 = this.imageBytes[position + 4];
                        byte type1 = this.imageBytes[position + 5];
                        byte type2 = this.imageBytes[position + 6];
                        byte type3 = this.imageBytes[position + 7];
                        // Width and height are big-endian 32-bit values at the start of the IHDR
                        // data.
                        if (type0 == 'I' && type1 == 'H' && type2 == 'D' && type3 == 'R' && position + 16 <= length)
                        {
                            width = ReadInt32BigEndian(this.imageBytes, position + 8);
                            height = ReadInt32BigEndian(this.imageBytes, position + 12);
                            found = true;
                        }
                        else
                        {
                            // Unit byte 1 means pixels per metre, and multiplying by 0.0254 gives
                            // dpi: 3780 gives 96.012, rounded 96. Any other unit keeps 96 dpi.
                            // Either way this chunk ends the scan.
                            if (type0 == 'p' && type1 == 'H' && type2 == 'Y' && type3 == 's' && position + 17 <= length)
                            {
                                int pixelsPerUnitX = ReadInt32BigEndian(this.imageBytes, position + 8);
                                int pixelsPerUnitY = ReadInt32BigEndian(this.imageBytes, position + 12);
                                if (this.imageBytes[position + 16] != 1)
                                {
                                    break;
                                }
                                dpiX = (int)System.Math.Round(pixelsPerUnitX * 0.0254);
                                dpiY = (int)System.Math.Round(pixelsPerUnitY * 0.0254);
                                break;
                            }
                            // The scan stops at the first image-data chunk, so resolution chunks
                            // after it are never examined.
                            if (type0 == 'I' && type1 == 'D' && type2 == 'A' && type3 == 'T')
                            {
                                break;
                            }
                        }
                        // Advances past the length, type and CRC fields (12 bytes) plus the data.
                        position += chunkLength + 12;
                    }
                    return found;
                }
            }
            // Other formats, such as MacintoshPict or Dib, give false with a zero size and 96 dpi.
            return false;
        }

        /// <summary>
        /// Big-endian: bytes 1, 0 give 256.
        /// </summary>
        private static short ReadInt16BigEndian(byte[] buffer, int offset)
        {
            return (short)(buffer[offset + 1] | buffer[offset] << 8);
        }

        /// <summary>
        /// Big-endian: bytes 0, 0, 14, 196 give 3780.
        /// </summary>
        private static int ReadInt32BigEndian(byte[] buffer, int offset)
        {
            return buffer[offset + 3] | buffer[offset + 2] << 8 | buffer[offset + 1] << 16 | buffer[offset] << 24;
        }

        /// <summary>
        /// The picture's data: a compressed metafile (header byte 56 is 0) is inflated and checked
        /// against the length in the header and the Adler-32 sum at its end, giving null when
        /// either fails; any other picture is returned as stored.
        /// </summary>
        internal byte[] GetImageData()
        {
            ShapeFactory.ImageFormat type = this.kindPrimary;
            // Indexing byte 56 assumes the 58-byte metafile header that SectionFieldCodec.Read and
            // SetImage both give metafile blips.
            if ((type == ShapeFactory.ImageFormat.WindowsEnhancedMetafile || type == ShapeFactory.ImageFormat.WindowsMetafile) && this.headerBytes[56] == 0)
            {
                try
                {
                    System.IO.MemoryStream input = new System.IO.MemoryStream(this.imageBytes);
                    // Skips the two bytes that SetImage writes in front of the deflated data.
                    input.ReadByte();
                    input.ReadByte();
                    System.IO.Stream inflateStream = DeflateInputStream.wrap(input, false, -1L, this.imageBytes.Length - 2);
                    // Offset 24 holds the uncompressed length that SetImage writes there.
                    int expectedLength = ReadInt32(this.headerBytes, 24);
                    if (expectedLength < 0)
                    {
                        return null;
                    }
                    System.IO.MemoryStream output = new System.IO.MemoryStream();
                    byte[] chunk = new byte[4096];
                    int remaining = expectedLength;
                    int read;
                    // Reads at most the expected length in 4096-byte steps; the Min keeps the last
                    // read from going past it, and a read of 0 ends the loop early.
                    while (remaining > 0 && (read = inflateStream.Read(chunk, 0, System.Math.Min(chunk.Length, remaining))) > 0)
                    {
                        output.Write(chunk, 0, read);
                        remaining -= read;
                    }
                    // Inflated data shorter than the header says gives null.
                    if (remaining > 0)
                    {
                        return null;
                    }
                    byte[] result = output.ToArray();
                    int last = this.imageBytes.Length;
                    // The last four bytes are a big-endian Adler-32 of the uncompressed data, as
                    // SetImage appends it; casting the computed uint to int lets sums with the top
                    // bit set compare equal.
                    if ((this.imageBytes[last - 4] << 24 | this.imageBytes[last - 3] << 16 | this.imageBytes[last - 2] << 8 | this.imageBytes[last - 1]) == (int)MathUtil.Adler32(result, 0, result.Length))
                    {
                        return result;
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
            // Returns the stored array itself, so callers must not change its contents.
            return this.imageBytes;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetRelationshipId(string value) {
            this.relationshipId = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle GetClientHandle() {
            return this.clientHandle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetClientHandle(ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle value) {
            this.clientHandle = value;
        }

        /// <summary>
        /// Lets code in the generic SharedItem base get this blip typed as Blip.
        /// </summary>
        internal override ShapeFactory.Blip GetSelf()
        {
            return this;
        }

        /// <summary>
        /// Drops only the three byte arrays after the base reset; kinds, flags, sizes, the
        /// relationship id and the part name keep their values.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            this.keyBytes = null;
            this.headerBytes = null;
            this.imageBytes = null;
        }

        /// <summary>
        /// Copies the content fields used by ContentEquals and GetHashCode. The byte arrays are
        /// shared by reference, not cloned, so a change to one blip's array contents shows in the
        /// other. The relationship id, client handle, part name and metricsUnavailable are not
        /// copied.
        /// </summary>
        internal override void CopyFrom(ShapeFactory.Blip source)
        {
            this.kindPrimary = source.kindPrimary;
            this.kindSecondary = source.kindSecondary;
            this.kindTertiary = source.kindTertiary;
            this.keyBytes = source.keyBytes;
            this.flagsWord = source.flagsWord;
            this.totalSize = source.totalSize;
            this.flagByte1 = source.flagByte1;
            this.storageMode = source.storageMode;
            this.flagByte2 = source.flagByte2;
            this.flagByte3 = source.flagByte3;
            this.headerBytes = source.headerBytes;
            this.imageBytes = source.imageBytes;
            MarkModified();
        }

        /// <summary>
        /// Mixes every field that ContentEquals compares, so equal blips hash alike; ItemHashSet
        /// needs this because it picks a bucket with GetHashCode and matches with BaseEquals, which
        /// calls ContentEquals. Any field change alters the hash, so a blip must not be changed
        /// while it is stored in such a set.
        /// </summary>
        public override int GetHashCode()
        {
            return HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine((int)this.kindPrimary, (int)this.kindSecondary, (int)this.kindTertiary, (int)this.flagsWord), (int)this.totalSize, (int)this.storageMode, (int)this.flagByte1), (int)this.flagByte2, (int)this.flagByte3, HashBytes(this.keyBytes, 7)), HashBytes(this.headerBytes, 13), HashBytes(this.imageBytes, 17));
        }

        /// <summary>
        /// Only the first 8 bytes are hashed, so images that differ later share a hash and
        /// ContentEquals tells them apart. A null array contributes a value derived from its seed
        /// (7, 13 or 17, one per array).
        /// </summary>
        private static int HashBytes(byte[] bytes, int seed)
        {
            if (bytes != null)
            {
                return HashHelper.HashBytes(bytes, 0, System.Math.Min(bytes.Length, 8));
            }
            return HashHelper.Combine(seed);
        }

        /// <summary>
        /// Arrays are compared by Utilities.AreEqual over their contents, and the save state
        /// (relationship id, part name, client handle) is ignored, so two pictures with the same
        /// data and record fields count as one.
        /// </summary>
        internal bool ContentEquals(ShapeFactory.Blip other)
        {
            return this.kindPrimary == other.kindPrimary && this.kindSecondary == other.kindSecondary && this.kindTertiary == other.kindTertiary && this.flagsWord == other.flagsWord && this.totalSize == other.totalSize && this.storageMode == other.storageMode && this.flagByte1 == other.flagByte1 && this.flagByte2 == other.flagByte2 && this.flagByte3 == other.flagByte3 && Utilities.AreEqual(this.keyBytes, other.keyBytes) && Utilities.AreEqual(this.headerBytes, other.headerBytes) && Utilities.AreEqual(this.imageBytes, other.imageBytes);
        }

        /// <summary>
        /// Fills the blip from image data: the key is the MD4 hash of the data, metafiles are
        /// deflated behind a 58-byte header (when their size cannot be read the blip is marked, see
        /// 숨), JPEG and PNG keep their data behind a 25-byte header.
        /// </summary>
        internal void SetImage(Worksheet worksheet, byte[] data, ShapeFactory.ImageFormat type)
        {
            // All three kinds start as the given type; metafiles change the third kind below.
            this.kindPrimary = this.kindSecondary = this.kindTertiary = type;
            this.flagsWord = 255;
            this.flagByte3 = 0;
            this.flagByte2 = 0;
            this.storageMode = ShapeFactory.SmallKind.뽔;
            this.imageBytes = data;
            // The key is the MD4 of the original data and is taken before any compression, so the
            // same picture always gets the same key.
            byte[] digest = new Md4Hash().ComputeHash(data);
            this.keyBytes = new byte[16];
            ArrayUtil.Copy(digest, this.keyBytes, System.Math.Min(16, digest.Length));
            if (type == ShapeFactory.ImageFormat.WindowsEnhancedMetafile || type == ShapeFactory.ImageFormat.WindowsMetafile)
            {
                this.kindTertiary = ShapeFactory.ImageFormat.MacintoshPict;
                // Metafiles get a 58-byte header. Its first four bytes differ between the two
                // metafile formats, with byte 3 shared.
                this.headerBytes = new byte[58];
                this.headerBytes[0] = 96;
                this.headerBytes[1] = 33;
                this.headerBytes[2] = 27;
                this.headerBytes[3] = 240;
                if (type == ShapeFactory.ImageFormat.WindowsEnhancedMetafile)
                {
                    this.headerBytes[0] = 64;
                    this.headerBytes[1] = 61;
                    this.headerBytes[2] = 26;
                }
                double left, top, width, height, dpiX, dpiY;
                // The size comes from the image handler of the worksheet's zoom state; when it is
                // known, the data is compressed and the header filled.
                if (worksheet.getZoomState().GetImageHandler().GetImageDimensions(data, out left, out top, out width, out height, out dpiX, out dpiY))
                {
                    double right = left + width;
                    double bottom = top + height;
                    // Converts pixels to inches and then to 914400 units per inch: 190 pixels at
                    // 96 dpi gives 190 * 9525 = 1809750.
                    int widthEmu = (int)System.Math.Ceiling(width / dpiX * 914400d);
                    int heightEmu = (int)System.Math.Ceiling(height / dpiY * 914400d);
                    // Always true here, so byte 56 gets 0, the mark GetImageData reads as
                    // compressed.
                    bool compressed = true;
                    int uncompressedLength = data.Length;
                    // The checksum covers the uncompressed data, which is what GetImageData checks
                    // the inflated bytes against.
                    uint checksum = MathUtil.Adler32(data, 0, data.Length);
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    // The deflate stream is disposed at the end of the using block before
                    // buffer.Length is read.
                    using (System.IO.Stream deflateStream = DeflateWriteStream.wrap(buffer))
                    {
                        deflateStream.Write(data, 0, data.Length);
                    }
                    int compressedLength = (int)buffer.Length;
                    // The stored layout is two leading bytes, the deflated data and a 4-byte
                    // big-endian checksum: 1000 deflated bytes give 1006.
                    data = new byte[2 + compressedLength + 4];
                    data[0] = 120;
                    data[1] = 1;
                    buffer.Position = 0L;
                    buffer.Read(data, 2, compressedLength);
                    data[compressedLength + 2] = (byte)(checksum >> 24);
                    data[compressedLength + 3] = (byte)(checksum >> 16);
                    data[compressedLength + 4] = (byte)(checksum >> 8);
                    data[compressedLength + 5] = (byte)checksum;
                    this.imageBytes = data;
                    // Offset 4 holds the size after the first 8 bytes: 58 + 1006 - 8 = 1056. The
                    // key follows at 8, the uncompressed length at 24, bounds at 28 to 40, sizes
                    // at 44 and 48, the stored length at 52, and flag bytes at 56 and 57.
                    WriteInt32(this.headerBytes, 4, this.headerBytes.Length + this.imageBytes.Length - 8);
                    ArrayUtil.Copy(this.keyBytes, 0, this.headerBytes, 8, 16);
                    WriteInt32(this.headerBytes, 24, uncompressedLength);
                    // Bounds are widened outward: left 0.4 with width 10.2 gives right 10.6,
                    // stored as 0 and 11.
                    WriteInt32(this.headerBytes, 28, (int)System.Math.Floor(left));
                    WriteInt32(this.headerBytes, 32, (int)System.Math.Floor(top));
                    WriteInt32(this.headerBytes, 36, (int)System.Math.Ceiling(right));
                    WriteInt32(this.headerBytes, 40, (int)System.Math.Ceiling(bottom));
                    WriteInt32(this.headerBytes, 44, widthEmu);
                    WriteInt32(this.headerBytes, 48, heightEmu);
                    WriteInt32(this.headerBytes, 52, this.imageBytes.Length);
                    this.headerBytes[56] = (byte)(compressed ? 0 : 254);
                    this.headerBytes[57] = 254;
                }
                else
                {
                    // The data stays uncompressed, and the header keeps only its first four bytes
                    // set.
                    this.metricsUnavailable = true;
                }
            }
            else if (type == ShapeFactory.ImageFormat.Jpeg || type == ShapeFactory.ImageFormat.Png)
            {
                // JPEG and PNG get a 25-byte header. JPEG overwrites bytes 0 to 2, and PNG keeps
                // byte 0 at 0.
                this.headerBytes = new byte[25];
                this.headerBytes[1] = 110;
                this.headerBytes[2] = 30;
                this.headerBytes[3] = 240;
                if (type == ShapeFactory.ImageFormat.Jpeg)
                {
                    this.headerBytes[0] = 160;
                    this.headerBytes[1] = 70;
                    this.headerBytes[2] = 29;
                }
                // For 5000 bytes of PNG data this stores 25 + 5000 - 8 = 5017.
                WriteInt32(this.headerBytes, 4, this.headerBytes.Length + this.imageBytes.Length - 8);
                ArrayUtil.Copy(this.keyBytes, 0, this.headerBytes, 8, 16);
                this.headerBytes[24] = 255;
            }
            // SectionFieldCodec.Read later uses totalSize - 25 to fix the length of a JPEG or PNG
            // record.
            this.totalSize = (uint)(this.headerBytes.Length + this.imageBytes.Length);
            MarkModified();
        }

        /// <summary>
        /// Little-endian, the inverse of ReadInt32: 1056 becomes 32, 4, 0, 0.
        /// </summary>
        private static void WriteInt32(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }

        /// <summary>
        /// Writes the image to a media part of the package and keeps the part's name; blips whose
        /// data cannot be read or whose format has no part type are skipped. Returns the blip count.
        /// </summary>
        internal int WriteImagePart(OpenXmlPackage package, int blipCount, int imageNumber)
        {
            string contentType;
            string extension;
            // Metafiles are written inflated, through GetImageData; unreadable data gets no part
            // and no slot, and the count is returned unchanged.
            byte[] bytes = this.GetImageData();
            if (bytes == null)
            {
                return blipCount;
            }
            switch (this.kindPrimary)
            {
                case ShapeFactory.ImageFormat.Png:
                    contentType = "image/png";
                    extension = ".png";
                    break;
                case ShapeFactory.ImageFormat.Jpeg:
                    contentType = "image/jpeg";
                    extension = ".jpeg";
                    break;
                case ShapeFactory.ImageFormat.WindowsEnhancedMetafile:
                    contentType = "image/x-emf";
                    extension = ".emf";
                    break;
                case ShapeFactory.ImageFormat.WindowsMetafile:
                    contentType = "image/x-wmf";
                    extension = ".wmf";
                    break;
                default:
                    return blipCount;
            }
            ((IndexedItem<ShapeFactory.Blip>)this).SetSlotIndex(blipCount = blipCount + 1);
            // The part number continues from the number passed in: with imageNumber 3 and a PNG,
            // the part is named image4.png under the workbook media folder.
            imageNumber = imageNumber + 1;
            string partName = string.Concat("/", OpenXmlPackage.xlDir, "media/image", imageNumber.ToString(), extension);
            SpreadsheetGear.IO.Packaging.IPackagePart part = package.CreatePart(partName, contentType);
            this.partName = part.Uri;
            // The stream is written and closed inside the using block, and the part is finished
            // only after that.
            using (System.IO.Stream stream = part.CreateStream())
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
            part.FinishCreatingStream();
            return blipCount;
        }

        /// <summary>
        /// Forgets the media part and relationship of the last save.
        /// </summary>
        internal void ClearSavedPart()
        {
            this.partName = null;
            this.relationshipId = null;
        }

        /// <summary>
        /// True when a metafile's size could not be read from its data.
        /// </summary>
        internal bool MetricsUnavailable()
        {
            return this.metricsUnavailable;
        }

        internal System.Uri GetPartName()
        {
            return this.partName;
        }

        internal string GetRelationshipId()
        {
            return this.relationshipId;
        }

        int IBaseEquatable<ShapeFactory.Blip>.GetBaseHashCode() {
            return GetBaseHashCode();
        }

        bool IBaseEquatable<ShapeFactory.Blip>.BaseEquals(ShapeFactory.Blip other) {
            return this.ContentEquals(other);
        }

        /// <summary>
        /// A pool of shared blips for one workbook format; the format key chooses the continuation
        /// record type used when the pool is written.
        /// </summary>
        internal class BlipCollection : SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>.Pool {
            private WorkbookFormat childKey;
            internal BlipCollection(Workbook owner, int initialSize, WorkbookFormat key) : base(owner, initialSize) {
                childKey = key;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal WorkbookFormat GetFormat() {
                return childKey;
            }

            /// <summary>
            /// Each new blip is created with this pool as its owner.
            /// </summary>
            internal override ShapeFactory.Blip CreateItem() {
                return new ShapeFactory.Blip(this);
            }

            /// <summary>
            /// Writes every blip's media part and returns the base plus the number of parts
            /// written. With base 2 and three blips of which the second is unreadable, the first
            /// gets slot 1 and image3, the third gets slot 2 and image4, and the result is 4.
            /// </summary>
            internal int WriteImageParts(OpenXmlPackage part, int baseSize) {
                SizeAccumulator accumulator = new SizeAccumulator();
                accumulator.Package = part;
                accumulator.BaseSize = baseSize;
                accumulator.RunningTotal = 0;

                // Slot and image numbers follow ForEachOrdered's order.
                this.ForEachOrdered(new System.Action<ShapeFactory.Blip>(accumulator.WriteImagePart));
                return accumulator.BaseSize + accumulator.RunningTotal;
            }

            internal void ClearSavedParts() {
                // The delegate is created once and kept in a static field, so repeated calls reuse
                // it.
                ForEachUnordered(ShapeFactory.Blip.BlipCollection.SectionFinalizer.CachedAction ?? (ShapeFactory.Blip.BlipCollection.SectionFinalizer.CachedAction = new System.Action<ShapeFactory.Blip>(ShapeFactory.Blip.BlipCollection.SectionFinalizer.Instance.ClearSavedPart)));
            }

            internal class SectionSerializer {
                /// <summary>
                /// The spare blip is filled completely before Intern, because interning compares
                /// content. The blip Intern returns, not necessarily the one read, is added to the
                /// stream's blip list and referenced.
                /// </summary>
                internal static void Read(ShapeFactory.Blip.BlipCollection collection, DrawingRecords.DrawingStream reader) {
                    ShapeFactory.Blip blip = collection.TakeSpare();
                    ShapeFactory.Blip.SectionFieldCodec.Read(blip, reader);
                    blip = collection.Intern(blip);
                    ((BiffStreamBase)reader.Stream).GetBlipList(reader.Context).AddAndReference(blip);
                }

                internal static void Write(ShapeFactory.Blip.BlipCollection collection, DrawingRecords.DrawingStream writer) {
                    ChildWriteState state = new ChildWriteState();
                    state.Writer = writer;
                    state.Index = 0;
                    BiffRecordStream.RecordType previous = state.Writer.Stream.ContinuationType;
                    // The continuation type depends on whether the format key's byte is 0 and is
                    // restored once all blips are written.
                    state.Writer.Stream.ContinuationType = (BiffRecordStream.RecordType)((byte)collection.childKey == 0 ? 60 : 2150);
                    
                    collection.ForEachOrdered(new System.Action<ShapeFactory.Blip>(state.WriteBlip));
                    state.Writer.Stream.ContinuationType = previous;
                }

                private sealed class ChildWriteState {
                    public int Index;
                    public DrawingRecords.DrawingStream Writer;

                    /// <summary>
                    /// Gives each blip a 0-based slot in write order before its record is written.
                    /// </summary>
                    internal void WriteBlip(ShapeFactory.Blip blip) {
                        ShapeFactory.Blip item = blip;
                        int index = Index;
                        Index = index + 1;
                        ((IndexedItem<ShapeFactory.Blip>)item).SetSlotIndex(index);
                        ShapeFactory.Blip.SectionFieldCodec.Write(blip, this.Writer);
                    }
                }
            }

            [System.Serializable]
            private sealed class SectionFinalizer {
                /// <summary>
                /// Filled by ClearSavedParts on first use.
                /// </summary>
                public static System.Action<ShapeFactory.Blip> CachedAction;
                public static readonly SectionFinalizer Instance = new SectionFinalizer();
                /// <summary>
                /// Clears the blip's media part and relationship from the last save.
                /// </summary>
                internal void ClearSavedPart(ShapeFactory.Blip blip) {
                    blip.ClearSavedPart();
                }
            }

            private sealed class SizeAccumulator {
                public int RunningTotal;
                public OpenXmlPackage Package;
                public int BaseSize;
                /// <summary>
                /// The running total is passed as the blip count and the base plus that total as
                /// the image number, so parts are numbered from the base + 1 onward.
                /// </summary>
                internal void WriteImagePart(ShapeFactory.Blip blip) {
                    RunningTotal = blip.WriteImagePart(this.Package, RunningTotal, BaseSize + RunningTotal);
                }
            }
        }

        internal class SectionFieldCodec {
            internal static void Read(ShapeFactory.Blip blip, DrawingRecords.DrawingStream reader) {
                // The primary kind comes from the record instance, which Write sets from
                // kindPrimary.
                blip.kindPrimary = (ShapeFactory.ImageFormat)(byte)reader.RecordInstance;
                blip.kindSecondary = (ShapeFactory.ImageFormat)reader.ReadByte();
                blip.kindTertiary = (ShapeFactory.ImageFormat)reader.ReadByte();
                blip.keyBytes = reader.ReadBytes(16);
                blip.flagsWord = reader.ReadUInt16();
                blip.totalSize = reader.ReadUInt32();
                // Skips the 8 bytes that Write fills with the reference count and a zero, so the
                // reference count is not read back.
                reader.SkipBytes(8);
                blip.storageMode = (ShapeFactory.SmallKind)reader.ReadByte();
                blip.flagByte1 = reader.ReadByte();
                blip.flagByte2 = reader.ReadByte();
                blip.flagByte3 = reader.ReadByte();
                ShapeFactory.ImageFormat format = blip.kindPrimary;
                // Metafile formats carry a fixed 58-byte header. Jpeg and Png carry a 25-byte
                // header, and totalSize minus 25 is passed on before the image bytes are read. Any
                // other format keeps its whole payload in headerBytes and leaves imageBytes unset.
                switch (format) {
                    case ShapeFactory.ImageFormat.WindowsEnhancedMetafile:
                    case ShapeFactory.ImageFormat.WindowsMetafile:
                        blip.headerBytes = reader.ReadBytes(58);
                        blip.imageBytes = reader.ReadBytes(reader.RecordLength);
                        break;
                    case ShapeFactory.ImageFormat.Jpeg:
                    case ShapeFactory.ImageFormat.Png:
                        blip.headerBytes = reader.ReadBytes(25);
                        reader.FixTruncatedLength((int)blip.totalSize - 25);
                        blip.imageBytes = reader.ReadBytes(reader.RecordLength);
                        break;
                    default:
                        blip.headerBytes = reader.ReadBytes(reader.RecordLength);
                        break;
                }
                ((SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>)blip).MarkModified();
            }

            internal static void Write(ShapeFactory.Blip blip, DrawingRecords.DrawingStream writer) {
                // The record instance carries the primary kind, and the fields that follow are
                // written in the order Read reads them.
                writer.BeginRecord(DrawingRecords.RecordType.Bse, 2, (int)(byte)blip.kindPrimary);
                writer.WriteByte((int)(byte)blip.kindSecondary);
                writer.WriteByte((int)(byte)blip.kindTertiary);
                // A missing key is written as 16 bytes produced by writer.WritePadding(16), so the record
                // layout stays fixed.
                if (blip.keyBytes != null) {
                    writer.WriteBytes(blip.keyBytes);
                } else {
                    writer.WritePadding(16);
                }
                writer.WriteInt16((int)blip.flagsWord);
                writer.WriteUInt32(blip.totalSize);
                // The reference count and a zero fill the 8 bytes that Read skips.
                writer.WriteUInt32(blip.GetReferenceCount());
                writer.WriteInt32(0);
                writer.WriteByte((int)(byte)blip.storageMode);
                writer.WriteByte((int)blip.flagByte1);
                writer.WriteByte((int)blip.flagByte2);
                writer.WriteByte((int)blip.flagByte3);
                // headerBytes is written without a null check, so every blip written must have a
                // header. imageBytes is optional, matching Read's default case, which leaves it
                // unset.
                writer.WriteBytes(blip.headerBytes);
                if (blip.imageBytes != null) {
                    writer.WriteBytes(blip.imageBytes);
                }
                writer.EndRecord();
            }
        }
    }

    /// <summary>
    /// Pairs a starting drawing id with a count; Register adds one to the count.
    /// </summary>
    internal class IdBlock {
        private int startValue;
        private int endValue;

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetDrawingId() {
            return this.startValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetDrawingId(int value) {
            this.startValue = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetIdCount() {
            return this.endValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetIdCount(int value) {
            this.endValue = value;
        }

        internal IdBlock(
            int start,
            int end) {
            startValue = start;
            endValue = end;
        }

        internal void Register(int value) {
            endValue++;
        }
    }

    [System.Reflection.DefaultMember("Item")]
    internal class DocumentContext : FastList<ShapeFactory> {
        private readonly Workbook serializerContext;

        internal DocumentContext(Workbook context) {
            this.serializerContext = context;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ShapeFactory GetFactory(WorkbookFormat key) {
            // Keys past the end of the list give null instead of an exception.
            int index = ((byte)key);
            if (index >= this.GetCount()) {
                return null;
            }

            return this.GetItem(index);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFactory(WorkbookFormat key, ShapeFactory value) {
            this.SetItem((int)(byte)key, value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Workbook GetSerializerContext() {
            return this.serializerContext;
        }

        internal void CollectBlips() {
            for (int index = 0; index < this.GetCount(); index++) {
                ShapeFactory factory = this.GetItem(index);
                if (factory != null) factory.CollectBlips();
            }
        }

        internal void PrepareForSave() {
            for (int index = 0; index < this.GetCount(); index++) {
                ShapeFactory factory = this.GetItem(index);
                if (factory != null) factory.PrepareForSave();
            }
        }

        /// <summary>
        /// Pads the list with nulls up to the key's index before creating the factory: key 2 on an
        /// empty list adds three nulls and then stores a new factory at index 2.
        /// </summary>
        internal ShapeFactory GetOrCreateFactory(WorkbookFormat key, bool flag) {
            int index = ((byte)key);
            while (this.GetCount() <= index) this.Add((ShapeFactory)null);
            ShapeFactory factory = this.GetItem(index);
            if (factory == null) this.SetItem(index, factory = new ShapeFactory(this, key, flag));
            return factory;
        }

        internal void Complete() {
            for (int index = 0; index < this.GetCount(); index++) {
                ShapeFactory factory = this.GetItem(index);
                if (factory != null) factory.Complete();
            }
        }

        /// <summary>
        /// The offset returned by each factory is passed to the next in index order, so image
        /// numbering runs on across factories.
        /// </summary>
        internal void WriteBlips(OpenXmlPackage part) {
            int offset = 0;
            for (int index = 0; index < this.GetCount(); index++) {
                ShapeFactory factory = this.GetItem(index);
                if (factory != null) offset = factory.WriteBlips(part, offset);
            }
        }

        internal void ResetBlips() {
            for (int index = 0; index < this.GetCount(); index++) {
                ShapeFactory factory = this.GetItem(index);
                if (factory != null) factory.ResetBlips();
            }
        }
    }

    internal enum SmallKind : byte {
        뽔 = 0,
        쀉 = 1,
    }

    /// <summary>
    /// Stored as one byte in a blip's kind fields. Only values 2, 3, 5 and 6 are measured, decoded
    /// and written as parts, and value 4 serves as the third kind of metafile blips.
    /// </summary>
    internal enum ImageFormat : byte {
        Error = 0,
        Unknown = 1,
        WindowsEnhancedMetafile = 2,
        WindowsMetafile = 3,
        MacintoshPict = 4,
        Jpeg = 5,
        Png = 6,
        Dib = 7,
    }

    internal enum ErrorCode {
        Solid = 0,
        Pattern = 1,
        Texture = 2,
        Picture = 3,
        Shade = 4,
        ShadeCenter = 5,
        ShadeShape = 6,
        ShadeScale = 7,
        ShadeTitle = 8,
        Background = 9,
    }

    internal enum StatusCode {
        Solid = 0,
        DashSys = 1,
        DotSys = 2,
        DashDotSys = 3,
        DashDotDotSys = 4,
        Dot = 5,
        Dash = 6,
        LongDash = 7,
        DashDot = 8,
        LongDashDot = 9,
        LongDashDotDot = 10,
    }

    /// <summary>OfficeArt line-end (arrowhead) style, as stored in the binary line properties.</summary>
    public enum SortOrder2 {
        None = 0,
        Triangle = 1,
        Stealth = 2,
        Diamond = 3,
        Oval = 4,
        Open = 5,
    }

    /// <summary>OfficeArt line-end (arrowhead) width.</summary>
    public enum FillStyle {
        Narrow = 0,
        Medium = 1,
        Wide = 2,
    }

    /// <summary>OfficeArt line-end (arrowhead) length.</summary>
    public enum ScaleMode {
        Short = 0,
        Medium = 1,
        Long = 2,
    }

    internal enum AnchorKind {
        뽔 = 0,
        쀉 = 1,
        삾 = 2,
        셳 = 3,
    }

    internal enum EdgeKind {
        뽔 = 0,
        쀉 = 1,
        삾 = 2,
        셳 = 3,
        숨 = 4,
    }

    internal enum ShapeClientKind : byte {
        Chart = 0,
        쀉 = 1,
        Worksheet = 2,
    }

    /// <summary>
    /// A shape's OfficeArt FSP flags.
    /// </summary>
    [System.Flags]
    internal enum ShapeFlags {
        Group = 1,
        Child = 2,
        Patriarch = 4,
        Deleted = 8,
        OleShape = 16,
        HaveMaster = 32,
        FlipH = 64,
        FlipV = 128,
        Connector = 256,
        HaveAnchor = 512,
        Background = 1024,
        HaveShapeType = 2048,
    }

    internal enum 짯 {
        뽔 = 0,
        쀉 = 1,
        삾 = 2,
        셳 = 3,
        숨 = 4,
    }

    internal enum ShapeCode : byte {
        NotPrimitive = 0,
        Rectangle = 1,
        RoundedRectangle = 2,
        Oval = 3,
        Diamond = 4,
        IsoscelesTriangle = 5,
        RightTriangle = 6,
        Parallelogram = 7,
        Trapezoid = 8,
        Hexagon = 9,
        Octagon = 10,
        Cross = 11,
        Star5Point = 12,
        RightArrow = 13,
        줺 = 14,
        Pentagon = 15,
        Cube = 16,
        Balloon = 17,
        찎 = 18,
        Arc = 19,
        Line = 20,
        Plaque = 21,
        Can = 22,
        Donut = 23,
        큌 = 24,
        턁 = 25,
        톶 = 26,
        퉫 = 27,
        팠 = 28,
        폕 = 29,
        풊 = 30,
        픿 = 31,
        StraightConnector1 = 32,
        횩 = 33,
        흞 = 34,
        Code35 = 35,
        Code36 = 36,
        Code37 = 37,
        Code38 = 38,
        Code39 = 39,
        Code40 = 40,
        Code41 = 41,
        Code42 = 42,
        Code43 = 43,
        ᵰ = 44,
        ḥ = 45,
        Ớ = 46,
        ᾏ = 47,
        Code48 = 48,
        Code49 = 49,
        Code50 = 50,
        Code51 = 51,
        Code52 = 52,
        Code53 = 53,
        Code54 = 54,
        Code55 = 55,
        Code56 = 56,
        Code57 = 57,
        Code58 = 58,
        Code59 = 59,
        Code60 = 60,
        Code61 = 61,
        Code62 = 62,
        Code63 = 63,
        Code64 = 64,
        Code65 = 65,
        Code66 = 66,
        Code67 = 67,
        Code68 = 68,
        Code69 = 69,
        Code70 = 70,
        Explosion1 = 71,
        Explosion2 = 72,
        LightningBolt = 73,
        Code74 = 74,
        PictureFrame = 75,
        QuadArrow = 76,
        LeftArrowCallout = 77,
        RightArrowCallout = 78,
        UpArrowCallout = 79,
        DownArrowCallout = 80,
        LeftRightArrowCallout = 81,
        UpDownArrowCallout = 82,
        QuadArrowCallout = 83,
        Bevel = 84,
        LeftBracket = 85,
        RightBracket = 86,
        LeftBrace = 87,
        RightBrace = 88,
        LeftUpArrow = 89,
        BentUpArrow = 90,
        BentArrow = 91,
        Star24Point = 92,
        StripedRightArrow = 93,
        NotchedRightArrow = 94,
        BlockArc = 95,
        SmileyFace = 96,
        VerticalScroll = 97,
        HorizontalScroll = 98,
        CircularArrow = 99,
        䔈 = 100,
        UTurnArrow = 101,
        CurvedRightArrow = 102,
        CurvedLeftArrow = 103,
        CurvedUpArrow = 104,
        CurvedDownArrow = 105,
        CloudCallout = 106,
        CurvedDownRibbon = 107,
        CurvedUpRibbon = 108,
        FlowchartProcess = 109,
        FlowchartDecision = 110,
        FlowchartData = 111,
        FlowchartPredefinedProcess = 112,
        FlowchartInternalStorage = 113,
        FlowchartDocument = 114,
        FlowchartMultidocument = 115,
        FlowchartTerminator = 116,
        FlowchartPreparation = 117,
        FlowchartManualInput = 118,
        FlowchartManualOperation = 119,
        FlowchartConnector = 120,
        FlowchartCard = 121,
        FlowchartPunchedTape = 122,
        FlowchartSummingJunction = 123,
        FlowchartOr = 124,
        FlowchartCollate = 125,
        FlowchartSort = 126,
        FlowchartExtract = 127,
        FlowchartMerge = 128,
        妉 = 129,
        FlowchartStoredData = 130,
        FlowchartSequentialAccessStorage = 131,
        FlowchartMagneticDisk = 132,
        FlowchartDirectAccessStorage = 133,
        FlowchartDisplay = 134,
        FlowchartDelay = 135,
        幼 = 136,
        弱 = 137,
        忦 = 138,
        悛 = 139,
        慐 = 140,
        戅 = 141,
        抺 = 142,
        捯 = 143,
        搤 = 144,
        擙 = 145,
        斎 = 146,
        晃 = 147,
        書 = 148,
        枭 = 149,
        桢 = 150,
        椗 = 151,
        槌 = 152,
        檁 = 153,
        欶 = 154,
        毫 = 155,
        沠 = 156,
        浕 = 157,
        渊 = 158,
        溿 = 159,
        潴 = 160,
        瀩 = 161,
        烞 = 162,
        熓 = 163,
        版 = 164,
        狽 = 165,
        玲 = 166,
        瑧 = 167,
        甜 = 168,
        痑 = 169,
        皆 = 170,
        眻 = 171,
        矰 = 172,
        碥 = 173,
        祚 = 174,
        稏 = 175,
        FlowchartAlternateProcess = 176,
        FlowchartOffpageConnector = 177,
        LineCallout1NoBorder = 178,
        LineCallout1AccentBar = 179,
        LineCallout1 = 180,
        LineCallout1BorderandAccentBar = 181,
        LeftRightUpArrow = 182,
        Sun = 183,
        Moon = 184,
        DoubleBracket = 185,
        DoubleBrace = 186,
        Star4Point = 187,
        DoubleWave = 188,
        ActionButtonCustom = 189,
        ActionButtonHome = 190,
        ActionButtonHelp = 191,
        ActionButtonInformation = 192,
        ActionButtonForwardorNext = 193,
        ActionButtonBackorPrevious = 194,
        ActionButtonEnd = 195,
        ActionButtonBeginning = 196,
        ActionButtonReturn = 197,
        ActionButtonDocument = 198,
        ActionButtonSound = 199,
        ActionButtonMovie = 200,
        HostControl = 201,
        TextBox = 202,
    }
}
