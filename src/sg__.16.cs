using System;
using System.IO;
using SG.IO.Packaging;

internal partial class sg_팦 : sg_포
{
	internal partial class agz
	{
		internal static void 븹(sg_팦 group, sg_쌪.븹 writer)
		{
			writer.bnu(sg_쌪.빚.븹, 0);
			writer.bnu(sg_쌪.빚.빻, 0, 0);
			writer.빚(group.bwa);
			// One more than the entry count is written.
			writer.빚(group.뺜() + 1);
			writer.빚(group.뻞);
			writer.빚(group.bvz);
			for (int i = 0; i < group.뺜(); i++)
			{
				sg_팦.akf entry = group.bvy[i];
				if (entry != null)
				{
					writer.빚(entry.비());
					writer.빚(entry.븹());
				}
				else
				{
					// A missing entry still takes 8 bytes so later slots keep their positions.
					writer.비(8);
				}
			}
			writer.뺑();
			if (group.bvw != null && ((sg_앦<sg_팦.aha>.gy)group.bvw).빰() != 0)
			{
				// The child is written only when it holds blips, and only the low 12 bits of the
				// count go into the record.
				writer.bnu(sg_쌪.빚.비, ((sg_앦<sg_팦.aha>.gy)group.bvw).빰() & 4095);
				sg_팦.aha.ahb.ahd.븹(group.bvw, writer);
				writer.뺜();
			}
			if (group.뻓 != null)
			{
				sg_팼.aea.akx.븹(group.뻓, writer);
			}
			if (group.bvx != null)
			{
				group.bvx.븹(writer);
			}
			if (group.뻩 != null)
			{
				group.뻩.븹(writer);
			}
			writer.뺜();
		}
	}

	internal class aha : sg_옡<sg_팦.aha, sg_팦.aha.ahb>, sg_앛<sg_팦.aha>
	{
		private sg_팦.BlipType blipType;
		private sg_팦.BlipType blipTypeWindows;
		private sg_팦.BlipType blipTypeMac;
		private byte[] uid;
		private ushort tag;
		private uint size;
		private sg_팦.ake usage;
		private byte nameLength;
		private byte unused1;
		private byte unused2;
		private byte[] blipHeader;
		private byte[] blipData;
		private Uri partUri;
		private string relationshipId;
		private sg_팦.eu.ev.ew blipInfo;
		private bool metricsUnavailable;

		internal aha(sg_팦.aha.ahb owner) : base(owner)
		{
		}

		internal byte[] 뺲()
		{
			return this.blipHeader;
		}

		internal byte[] 뺧()
		{
			return this.blipData;
		}

		internal sg_퍝 뺜()
		{
			return base.뺜().비();
		}

		internal sg_팦.BlipType 뺑()
		{
			return this.blipType;
		}

		internal override sg_팦.aha 쇶()
		{
			return this;
		}

		internal override void 숌()
		{
			base.숌();
			this.uid = null;
			this.blipHeader = null;
			this.blipData = null;
		}

		internal override void 숗(sg_팦.aha source)
		{
			// Arrays are copied by reference. Part URI, relationship id, blip info and the metrics
			// flag are not copied.
			this.blipType = source.blipType;
			this.blipTypeWindows = source.blipTypeWindows;
			this.blipTypeMac = source.blipTypeMac;
			this.uid = source.uid;
			this.tag = source.tag;
			this.size = source.size;
			this.nameLength = source.nameLength;
			this.usage = source.usage;
			this.unused1 = source.unused1;
			this.unused2 = source.unused2;
			this.blipHeader = source.blipHeader;
			this.blipData = source.blipData;
			base.비();
		}

		public override int GetHashCode()
		{
			return sg_앱.븹(sg_앱.븹(sg_앱.븹(sg_앱.븹((int)this.blipType, (int)this.blipTypeWindows, (int)this.blipTypeMac, (int)this.tag), (int)this.size, (int)this.usage, (int)this.nameLength), (int)this.unused1, (int)this.unused2, HashBytes(this.uid, 7)), HashBytes(this.blipHeader, 13), HashBytes(this.blipData, 17));
		}

		private static int HashBytes(byte[] bytes, int seed)
		{
			if (bytes != null)
			{
				// Only the first 8 bytes are hashed, which stays consistent with the full-array
				// equality. Distinct seeds keep a null uid, header and data from hashing alike.
				return sg_앱.비(bytes, 0, Math.Min(bytes.Length, 8));
			}
			return sg_앱.븹(seed);
		}

		internal bool 븹(out double width, out double height, out double dpiX, out double dpiY)
		{
			// Defaults are 0 by 0 at 96 dpi. Types other than the four handled return false with
			// those defaults.
			int length = this.blipData.Length;
			width = height = 0d;
			dpiX = dpiY = 96d;
			bool found = false;
			double left, top;
			switch (this.blipType)
			{
				case sg_팦.BlipType.WindowsEnhancedMetafile:
					found = 비(this.뺆(), out left, out top, out width, out height, out dpiX, out dpiY);
					return found;
				case sg_팦.BlipType.WindowsMetafile:
					found = 븹(this.뺆(), out left, out top, out width, out height, out dpiX, out dpiY);
					return found;
				case sg_팦.BlipType.Jpeg:
				{
					// Offset 2 skips the start-of-image marker. Each segment length counts its own
					// two bytes, which is why the offset advances from the length field.
					int offset = 2;
					while (offset + 6 <= length && this.blipData[offset] == 255)
					{
						offset++;
						byte marker = this.blipData[offset];
						offset++;
						ushort segmentLength = (ushort)ReadInt16BigEndian(this.blipData, offset);
						if (marker == 224)
						{
							// In the APP0 segment, a units byte of 1 means the densities that
							// follow are dots per inch. Other units leave the 96 dpi default.
							if (offset + 14 <= length && this.blipData[offset + 9] == 1)
							{
								dpiX = ReadInt16BigEndian(this.blipData, offset + 10);
								dpiY = ReadInt16BigEndian(this.blipData, offset + 12);
							}
						}
						else if ((marker == 192 || marker == 194) && offset + 7 <= length)
						{
							// In the start-of-frame segments, height precedes width after the
							// one-byte sample precision.
							height = ReadInt16BigEndian(this.blipData, offset + 3);
							width = ReadInt16BigEndian(this.blipData, offset + 5);
							found = true;
							break;
						}
						offset += segmentLength;
					}
					return found;
				}
				case sg_팦.BlipType.Png:
				{
					// Skips the 8-byte PNG signature. Each chunk adds 12 bytes for length, type
					// and CRC, and a length that overruns the buffer ends the scan.
					int position = 8;
					while (position + 12 <= length)
					{
						int chunkLength = ReadInt32BigEndian(this.blipData, position);
						if (chunkLength < 0 || chunkLength > length - position - 12)
						{
							break;
						}
						byte type0 = this.blipData[position + 4];
						byte type1 = this.blipData[position + 5];
						byte type2 = this.blipData[position + 6];
						byte type3 = this.blipData[position + 7];
						if (type0 == 'I' && type1 == 'H' && type2 == 'D' && type3 == 'R' && position + 16 <= length)
						{
							width = ReadInt32BigEndian(this.blipData, position + 8);
							height = ReadInt32BigEndian(this.blipData, position + 12);
							found = true;
						}
						else
						{
							if (type0 == 'p' && type1 == 'H' && type2 == 'Y' && type3 == 's' && position + 17 <= length)
							{
								int pixelsPerUnitX = ReadInt32BigEndian(this.blipData, position + 8);
								int pixelsPerUnitY = ReadInt32BigEndian(this.blipData, position + 12);
								// The pixel densities are per metre only when the unit byte is 1,
								// and 0.0254 converts them to per inch. The scan ends here either
								// way, since IHDR always comes first.
								if (ReadByte(this.blipData, position + 16) != 1)
								{
									break;
								}
								dpiX = (int)Math.Round(pixelsPerUnitX * 0.0254);
								dpiY = (int)Math.Round(pixelsPerUnitY * 0.0254);
								break;
							}
							// Metadata chunks precede image data, so nothing useful follows IDAT.
							if (type0 == 'I' && type1 == 'D' && type2 == 'A' && type3 == 'T')
							{
								break;
							}
						}
						position += chunkLength + 12;
					}
					return found;
				}
			}
			return false;
		}

		private static byte ReadByte(byte[] buffer, int offset)
		{
			return buffer[offset];
		}

		private static short ReadInt16BigEndian(byte[] buffer, int offset)
		{
			return (short)(buffer[offset + 1] | buffer[offset] << 8);
		}

		private static short ReadInt16(byte[] buffer, int offset)
		{
			return (short)(buffer[offset] | buffer[offset + 1] << 8);
		}

		private static int ReadInt32BigEndian(byte[] buffer, int offset)
		{
			return buffer[offset + 3] | buffer[offset + 2] << 8 | buffer[offset + 1] << 16 | buffer[offset] << 24;
		}

		private static int ReadInt32(byte[] buffer, int offset)
		{
			return buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24;
		}

		private static int ReadLittleEndianInt32(byte[] buffer, int offset)
		{
			return ((buffer[offset + 3] << 8 | buffer[offset + 2]) << 8 | buffer[offset + 1]) << 8 | buffer[offset];
		}

		internal bool 븹(sg_팦.aha other)
		{
			return this.blipType == other.blipType && this.blipTypeWindows == other.blipTypeWindows && this.blipTypeMac == other.blipTypeMac && this.tag == other.tag && this.size == other.size && this.usage == other.usage && this.nameLength == other.nameLength && this.unused1 == other.unused1 && this.unused2 == other.unused2 && sg_욻.븹(this.uid, other.uid) && sg_욻.븹(this.blipHeader, other.blipHeader) && sg_욻.븹(this.blipData, other.blipData);
		}

		internal void 븹(sg_썀 workbook, byte[] data, sg_팦.BlipType type)
		{
			this.blipType = this.blipTypeWindows = this.blipTypeMac = type;
			this.tag = 255;
			this.unused2 = 0;
			this.unused1 = 0;
			this.usage = sg_팦.ake.븹;
			this.blipData = data;
			// The uid is the first 16 bytes of the digest, zero-padded if the digest is shorter.
			byte[] digest = new sg_햃().븹(data);
			this.uid = new byte[16];
			sg_쇠.븹(digest, this.uid, Math.Min(16, digest.Length));
			if (type == sg_팦.BlipType.WindowsEnhancedMetafile || type == sg_팦.BlipType.WindowsMetafile)
			{
				this.blipTypeMac = sg_팦.BlipType.MacintoshPict;
				this.blipHeader = new byte[58];
				this.blipHeader[0] = 96;
				this.blipHeader[1] = 33;
				this.blipHeader[2] = 27;
				this.blipHeader[3] = 240;
				if (type == sg_팦.BlipType.WindowsEnhancedMetafile)
				{
					this.blipHeader[0] = 64;
					this.blipHeader[1] = 61;
					this.blipHeader[2] = 26;
				}
				double left, top, width, height, dpiX, dpiY;
				if (workbook.삷().GetImageMetrics().븹(data, out left, out top, out width, out height, out dpiX, out dpiY))
				{
					double right = left + width;
					double bottom = top + height;
					// Converts pixels to EMUs at 914400 per inch. Example: 200 px at 96 dpi gives
					// 200 / 96 * 914400 = 1905000.
					int widthEmu = (int)Math.Ceiling(width / dpiX * 914400d);
					int heightEmu = (int)Math.Ceiling(height / dpiY * 914400d);
					bool compressed = true;
					int uncompressedLength = data.Length;
					uint checksum = sg_뻈.븹(data, 0, data.Length);
					sg_숸 buffer = new sg_숸();
					using (Stream deflateStream = sg_슼.븹(buffer))
					{
						deflateStream.Write(data, 0, data.Length);
					}
					int compressedLength = (int)buffer.Length;
					// Lays the data out like a zlib stream: two header bytes, the deflate output,
					// then the 32-bit checksum of the uncompressed data in big-endian order.
					data = new byte[2 + compressedLength + 4];
					data[0] = 120;
					data[1] = 1;
					buffer.Position = 0L;
					buffer.Read(data, 2, compressedLength);
					data[compressedLength + 2] = (byte)(checksum >> 24);
					data[compressedLength + 3] = (byte)(checksum >> 16);
					data[compressedLength + 4] = (byte)(checksum >> 8);
					data[compressedLength + 5] = (byte)checksum;
					this.blipData = data;
					// The record length excludes the first 8 header bytes. The total is stored at
					// offset 4, little-endian.
					WriteInt32(this.blipHeader, 4, this.blipHeader.Length + this.blipData.Length - 8);
					sg_쇠.븹(this.uid, 0, this.blipHeader, 8, 16);
					WriteInt32(this.blipHeader, 24, uncompressedLength);
					// Bounds are floored on the top-left and ceiled on the bottom-right so the
					// stored box covers fractional edges.
					WriteInt32(this.blipHeader, 28, (int)Math.Floor(left));
					WriteInt32(this.blipHeader, 32, (int)Math.Floor(top));
					WriteInt32(this.blipHeader, 36, (int)Math.Ceiling(right));
					WriteInt32(this.blipHeader, 40, (int)Math.Ceiling(bottom));
					WriteInt32(this.blipHeader, 44, widthEmu);
					WriteInt32(this.blipHeader, 48, heightEmu);
					WriteInt32(this.blipHeader, 52, this.blipData.Length);
					this.blipHeader[56] = (byte)(compressed ? 0 : 254);
					this.blipHeader[57] = 254;
				}
				else
				{
					// No metrics means the data stays uncompressed and the size fields at offsets
					// 24 to 52 stay zero.
					this.metricsUnavailable = true;
				}
			}
			else if (type == sg_팦.BlipType.Jpeg || type == sg_팦.BlipType.Png)
			{
				this.blipHeader = new byte[25];
				this.blipHeader[1] = 110;
				this.blipHeader[2] = 30;
				this.blipHeader[3] = 240;
				if (type == sg_팦.BlipType.Jpeg)
				{
					this.blipHeader[0] = 160;
					this.blipHeader[1] = 70;
					this.blipHeader[2] = 29;
				}
				WriteInt32(this.blipHeader, 4, this.blipHeader.Length + this.blipData.Length - 8);
				sg_쇠.븹(this.uid, 0, this.blipHeader, 8, 16);
				this.blipHeader[24] = 255;
			}
			this.size = (uint)(this.blipHeader.Length + this.blipData.Length);
			base.비();
		}

		internal static bool 빏(byte[] data, out double left, out double top, out double width, out double height, out double dpiX, out double dpiY)
		{
			// A leading 32-bit 1 selects the enhanced metafile parser. Anything else goes to the
			// older format.
			if (data.Length >= 4 && data[0] == 1 && data[1] == 0 && data[2] == 0 && data[3] == 0)
			{
				return 비(data, out left, out top, out width, out height, out dpiX, out dpiY);
			}
			return 븹(data, out left, out top, out width, out height, out dpiX, out dpiY);
		}

		internal static bool 비(byte[] data, out double left, out double top, out double width, out double height, out double dpiX, out double dpiY)
		{
			// The data must start with a 32-bit 1 and be at least 88 bytes, so every field read
			// below is in range.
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
				// The frame is in hundredths of a millimetre and is scaled by device pixels per
				// millimetre. Each result gets 1 added. Example: frame width 2000, 1920 px over
				// 508 mm, gives round(2000 * 3.7795 / 100) + 1 = 77.
				left = (float)Math.Round((double)(frameLeft * (deviceWidth / millimeterWidth) / 100f), MidpointRounding.AwayFromZero) + 1f;
				top = (float)Math.Round((double)(frameTop * (deviceHeight / millimeterHeight) / 100f), MidpointRounding.AwayFromZero) + 1f;
				width = (float)Math.Round((double)((frameRight - frameLeft) * (deviceWidth / millimeterWidth) / 100f), MidpointRounding.AwayFromZero) + 1f;
				height = (float)Math.Round((double)((frameBottom - frameTop) * (deviceHeight / millimeterHeight) / 100f), MidpointRounding.AwayFromZero) + 1f;
				// 0.03937 is inches per millimetre. Example: 1920 px over 508 mm gives 1920 / 20.0
				// = 96 dpi.
				dpiX = deviceWidth / (millimeterWidth * 0.03937);
				dpiY = deviceHeight / (millimeterHeight * 0.03937);
				return true;
			}
			left = top = width = height = dpiX = dpiY = 0d;
			return false;
		}

		internal static bool 븹(byte[] data, out double left, out double top, out double width, out double height, out double dpiX, out double dpiY)
		{
			bool found = false;
			left = top = width = height = dpiX = dpiY = 0d;
			// These four bytes are the placeable-metafile signature. The bounds and units-per-inch
			// follow at offsets 6 to 14.
			if (data.Length >= 16 && data[3] == 154 && data[2] == 198 && data[1] == 205 && data[0] == 215)
			{
				short boundsLeft = ReadInt16(data, 6);
				short boundsTop = ReadInt16(data, 8);
				short boundsRight = ReadInt16(data, 10);
				short boundsBottom = ReadInt16(data, 12);
				dpiX = dpiY = 96d;
				short unitsPerInch = ReadInt16(data, 14);
				// Example: bounds 0 to 2880 at 1440 units per inch give 2880 * 96 / 1440 = 192 px.
				width = Math.Round((boundsRight - boundsLeft) * (dpiX / unitsPerInch), MidpointRounding.AwayFromZero);
				height = Math.Round((boundsBottom - boundsTop) * (dpiY / unitsPerInch), MidpointRounding.AwayFromZero);
				found = true;
			}
			else if (data.Length > 0 && (data[0] == 1 || data[0] == 2))
			{
				// Standard metafile records start after the 18-byte header. Each record's size is
				// in 16-bit words, so it is doubled to get bytes.
				int offset = 18;
				int length = data.Length;
				int position = 0;
				int maxY = 0;
				int maxX = 0;
				int recordSize;
				for (; offset < length - 6; offset += recordSize)
				{
					recordSize = 2 * ReadInt32(data, offset);
					// A zero or negative size would never advance the offset, so the scan stops
					// there.
					if (recordSize <= 0)
					{
						break;
					}
					short function = ReadInt16(data, offset + 4);
					switch (function)
					{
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
				// Only the largest X and Y reached are tracked, so the extent assumes the drawing
				// starts at the origin. A scan that finds no positive coordinate reports failure.
				if (maxY > 0 && maxX > 0)
				{
					width = maxX;
					height = maxY;
					found = true;
				}
			}
			return found;
		}

		private static void WriteInt32(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}

		private static int GetInt32(byte[] buffer, int offset)
		{
			return buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24;
		}

		internal byte[] 뺆()
		{
			sg_팦.BlipType type = this.blipType;
			// A zero at header offset 56 marks metafile data as compressed. Only the creation path
			// writes 0 there on purpose.
			if ((type == sg_팦.BlipType.WindowsEnhancedMetafile || type == sg_팦.BlipType.WindowsMetafile) && this.blipHeader[56] == 0)
			{
				try
				{
					MemoryStream input = new MemoryStream(this.blipData);
					input.ReadByte();
					input.ReadByte();
					// Skips the two zlib header bytes written at creation. The length to inflate
					// comes from header offset 24, and exactly that many bytes must come out.
					// Otherwise, or on a checksum mismatch or any exception, null is returned and
					// the blip is not exported.
					Stream inflateStream = sg_싒.비(input, false, -1L, this.blipData.Length - 2);
					int expectedLength = GetInt32(this.blipHeader, 24);
					if (expectedLength < 0)
					{
						return null;
					}
					MemoryStream output = new MemoryStream();
					byte[] chunk = new byte[4096];
					int remaining = expectedLength;
					int read;
					while (remaining > 0 && (read = inflateStream.Read(chunk, 0, Math.Min(chunk.Length, remaining))) > 0)
					{
						output.Write(chunk, 0, read);
						remaining -= read;
					}
					if (remaining > 0)
					{
						return null;
					}
					byte[] result = output.ToArray();
					int last = this.blipData.Length;
					// The last four bytes of the stored data hold the checksum of the uncompressed
					// bytes, big-endian, as written at creation.
					if ((this.blipData[last - 4] << 24 | this.blipData[last - 3] << 16 | this.blipData[last - 2] << 8 | this.blipData[last - 1]) == (int)sg_뻈.븹(result, 0, result.Length))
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
			return this.blipData;
		}

		internal int 븹(sg_섄 package, int blipCount, int imageNumber)
		{
			string contentType;
			string extension;
			byte[] bytes = this.뺆();
			if (bytes == null)
			{
				return blipCount;
			}
			switch (this.blipType)
			{
				case sg_팦.BlipType.Png:
					contentType = "image/png";
					extension = ".png";
					break;
				case sg_팦.BlipType.Jpeg:
					contentType = "image/jpeg";
					extension = ".jpeg";
					break;
				case sg_팦.BlipType.WindowsEnhancedMetafile:
					contentType = "image/x-emf";
					extension = ".emf";
					break;
				case sg_팦.BlipType.WindowsMetafile:
					contentType = "image/x-wmf";
					extension = ".wmf";
					break;
				default:
					return blipCount;
			}
			((sg_옖<sg_팦.aha>)this).븹(blipCount = blipCount + 1);
			imageNumber = imageNumber + 1;
			string partName = string.Concat("/", sg_섄.bfj, "media/image", imageNumber.ToString(), extension);
			IPackagePart part = package.븹(partName, contentType);
			this.partUri = part.Uri;
			using (Stream stream = part.CreateStream())
			{
				stream.Write(bytes, 0, bytes.Length);
				stream.Close();
			}
			part.FinishCreatingStream();
			return blipCount;
		}

		internal void 빻()
		{
			this.partUri = null;
			this.relationshipId = null;
		}

		internal bool 빰()
		{
			return this.metricsUnavailable;
		}

		internal Uri 빚()
		{
			return this.partUri;
		}

		internal string 빏()
		{
			return this.relationshipId;
		}

		internal void 븹(string value)
		{
			this.relationshipId = value;
		}

		internal sg_팦.eu.ev.ew 비()
		{
			return this.blipInfo;
		}

		internal void 븹(sg_팦.eu.ev.ew value)
		{
			this.blipInfo = value;
		}

		int sg_앛<sg_팦.aha>.븹()
		{
			return this.븹();
		}

		bool sg_앛<sg_팦.aha>.썷(sg_팦.aha other)
		{
			return this.븹(other);
		}

		internal class ahb : sg_옡<sg_팦.aha, sg_팦.aha.ahb>.nj
		{
			private sg_퍝 kind;

			internal ahb(sg_쌵 workbook, int id, sg_퍝 kind) : base(workbook, id)
			{
				this.kind = kind;
			}

			internal sg_퍝 비()
			{
				return this.kind;
			}

			internal override sg_팦.aha 숭()
			{
				return new sg_팦.aha(this);
			}

			internal int 븹(sg_섄 package, int imageIndex)
			{
				int count = 0;
				this.븹(new Action<sg_팦.aha>(delegate(sg_팦.aha blip)
				{
					// The count is threaded through every blip, so skipped blips take neither an
					// index nor an image number. Names continue from imageIndex + 1.
					count = blip.븹(package, count, imageIndex + count);
				}));
				return imageIndex + count;
			}

			internal void 븹()
			{
				((sg_앦<sg_팦.aha>.gy)this).븹(new Action<sg_팦.aha>(delegate(sg_팦.aha blip)
				{
					blip.빻();
				}));
			}

			internal class ahd
			{
				internal static void 비(sg_팦.aha.ahb collection, sg_쌪.븹 reader)
				{
					sg_팦.aha blip = ((sg_옡<sg_팦.aha, sg_팦.aha.ahb>.nj)collection).븹();
					sg_팦.aha.ahc.비(blip, reader);
					blip = collection.빏(blip);
					((sg_썷)reader.뼊()).븹(reader.뻴()).비(blip);
				}

				internal static void 븹(sg_팦.aha.ahb collection, sg_쌪.븹 writer)
				{
					int index = 0;
					sg_쎂.qg savedRecordType = writer.뼊().빚();
					// The record type is swapped only while blips are written and restored
					// afterwards. Indexes assigned here are 0-based.
					writer.뼊().븹((sg_쎂.qg)((byte)collection.kind == 0 ? 60 : 2150));
					collection.븹(new Action<sg_팦.aha>(delegate(sg_팦.aha blip)
					{
						((sg_옖<sg_팦.aha>)blip).븹(index++);
						sg_팦.aha.ahc.븹(blip, writer);
					}));
					writer.뼊().븹(savedRecordType);
				}
			}
		}

		internal class ahc
		{
			internal static void 비(sg_팦.aha blip, sg_쌪.븹 reader)
			{
				blip.blipType = (sg_팦.BlipType)(byte)reader.뻩();
				blip.blipTypeWindows = (sg_팦.BlipType)reader.뺆();
				blip.blipTypeMac = (sg_팦.BlipType)reader.뺆();
				blip.uid = reader.빰(16);
				blip.tag = reader.빥();
				blip.size = reader.빚();
				reader.bnu(8);
				blip.usage = (sg_팦.ake)reader.뺆();
				blip.nameLength = reader.뺆();
				blip.unused1 = reader.뺆();
				blip.unused2 = reader.뺆();
				sg_팦.BlipType type = blip.blipType;
				if (type == sg_팦.BlipType.WindowsEnhancedMetafile || type == sg_팦.BlipType.WindowsMetafile)
				{
					blip.blipHeader = reader.빰(58);
					// Metafile headers are a fixed 58 bytes and JPEG and PNG headers 25. Other
					// types keep the whole remainder as header with no data, which the writer
					// accepts.
					blip.blipData = reader.빰(reader.뻿());
				}
				else if (type == sg_팦.BlipType.Jpeg || type == sg_팦.BlipType.Png)
				{
					blip.blipHeader = reader.빰(25);
					reader.빻((int)blip.size - 25);
					blip.blipData = reader.빰(reader.뻿());
				}
				else
				{
					blip.blipHeader = reader.빰(reader.뻿());
				}
				((sg_옡<sg_팦.aha, sg_팦.aha.ahb>)blip).비();
			}

			internal static void 븹(sg_팦.aha blip, sg_쌪.븹 writer)
			{
				writer.bnu(sg_쌪.빚.뺆, 2, (int)blip.blipType);
				writer.빥((int)blip.blipTypeWindows);
				writer.빥((int)blip.blipTypeMac);
				if (blip.uid != null)
				{
					writer.bnu(blip.uid);
				}
				else
				{
					writer.비(16);
				}
				writer.빏((int)blip.tag);
				writer.bnu(blip.size);
				// These two values occupy the 8 bytes the reader skips.
				writer.bnu(blip.뻩());
				writer.빚(0);
				writer.빥((int)blip.usage);
				writer.빥((int)blip.nameLength);
				writer.빥((int)blip.unused1);
				writer.빥((int)blip.unused2);
				writer.bnu(blip.blipHeader);
				if (blip.blipData != null)
				{
					writer.bnu(blip.blipData);
				}
				writer.뺑();
			}
		}
	}

	internal enum BlipType : byte
	{
		Error,
		Unknown,
		WindowsEnhancedMetafile,
		WindowsMetafile,
		MacintoshPict,
		Jpeg,
		Png,
		Dib,
	}

	[Flags]
	internal enum akn
	{
		븹 = 1,
		비 = 2,
		빏 = 4,
		빚 = 8,
		빥 = 0x10,
		빰 = 0x20,
		빻 = 0x40,
		뺆 = 0x80,
		뺑 = 0x100,
		뺜 = 0x200,
		뺧 = 0x400,
		뺲 = 0x800,
	}

	public enum akj
	{
		븹,
		비,
		빏,
		빚,
		빥,
		빰,
	}

	public enum akl
	{
		븹,
		비,
		빏,
	}

	internal enum akm : byte
	{
		븹,
		비,
		빏,
	}

	public enum akk
	{
		븹,
		비,
		빏,
	}

	internal class akf
	{
		private int identifier;
		private int count;

		internal int 비()
		{
			return this.identifier;
		}

		internal int 븹()
		{
			return this.count;
		}

		internal akf(int identifier, int count)
		{
			this.identifier = identifier;
			this.count = count;
		}

		internal void 븹(int value)
		{
			this.count++;
		}
	}

	internal class akg : sg_쌉<sg_팦>
	{
		private readonly sg_쌵 workbook;

		internal akg(sg_쌵 workbook)
		{
			this.workbook = workbook;
		}

		internal sg_팦 this[sg_퍝 kind]
		{
			get
			{
				int num = (byte)kind;
				sg_팦 result;
				// Kinds beyond the list yield null rather than throwing.
				if (num >= this.빰())
				{
					result = null;
				}
				else
				{
					result = this[num];
				}
				return result;
			}
		}

		internal sg_쌵 빥()
		{
			return this.workbook;
		}

		internal void 빚()
		{
			for (int i = 0; i < this.빰(); i++)
			{
				sg_팦 group = this[i];
				if (group != null)
				{
					group.빻();
				}
			}
		}

		internal void 빏()
		{
			for (int i = 0; i < this.빰(); i++)
			{
				sg_팦 group = this[i];
				if (group != null)
				{
					group.빰();
				}
			}
		}

		internal void 비()
		{
			for (int i = 0; i < this.빰(); i++)
			{
				sg_팦 group = this[i];
				if (group != null)
				{
					group.빚();
				}
			}
		}

		internal void 븹(sg_섄 package)
		{
			// Threads the image number across all groups so part names stay unique in the package.
			int num = 0;
			for (int i = 0; i < this.빰(); i++)
			{
				sg_팦 group = this[i];
				if (group != null)
				{
					num = group.븹(package, num);
				}
			}
		}

		internal void 븹()
		{
			for (int i = 0; i < this.빰(); i++)
			{
				sg_팦 group = this[i];
				if (group != null)
				{
					group.빏();
				}
			}
		}
	}

	internal enum ake : byte
	{
		븹,
		비,
	}

	internal enum akh
	{
		븹,
		비,
		빏,
		빚,
		빥,
		빰,
		빻,
		뺆,
		뺑,
		뺜,
	}

	internal enum aki
	{
		븹,
		비,
		빏,
		빚,
		빥,
		빰,
		빻,
		뺆,
		뺑,
		뺜,
		뺧,
	}
}
