/*
 * Holds an embedded image record with its collection, and part of a drawing shape. The record
 * keeps type codes, a 16-byte digest, a type-specific header (梥) and image bytes (梶). The
 * workbook-facing 査 builds these from raw bytes, compressing metafile data and filling header
 * fields; dk reads and writes the same layout in binary form, and 栝 recovers the raw bytes. To
 * save to a package, the collection walks its records in order and passes a running image number
 * along, so each record writes one media part and keeps its Uri until 査() clears it. The shape
 * part exposes position, size, flip, lock and form control state, taken from its own anchor or,
 * inside a group, scaled from the parent group.
 */
using System;
using System.IO;
using System.Reflection;
using SpreadsheetGear.Shapes;

internal partial class sg_湬 : sg_潼
{
	internal partial class de : sg_瑕<sg_湬.de, sg_湬.de.df>, sg_獸<sg_湬.de>
	{
		/// <summary>
		/// Copies every stored field from source, assigning array references rather than cloning
		/// them, then calls 漸 as the other field-changing methods here do.
		/// </summary>
		internal override void 椭(sg_湬.de source)
		{
			this.bde = source.bde;
			this.bdf = source.bdf;
			this.bdg = source.bdg;
			this.bdh = source.bdh;
			this.bdi = source.bdi;
			this.bdj = source.bdj;
			this.bdl = source.bdl;
			this.bdk = source.bdk;
			this.bdm = source.bdm;
			this.梔 = source.梔;
			this.梥 = source.梥;
			this.梶 = source.梶;
			base.漸();
		}
		public override int GetHashCode()
		{
			// Folds the scalar fields and all three byte arrays into one hash through nested 査
			// calls; each array adds only its first bytes through 栮.
			return sg_玚.査(sg_玚.査(sg_玚.査(sg_玚.査((int)this.bde, (int)this.bdf, (int)this.bdg, (int)this.bdi), (int)this.bdj, (int)this.bdk, (int)this.bdl), (int)this.bdm, (int)this.梔, sg_湬.de.栮(this.bdh, 7)), sg_湬.de.栮(this.梥, 13), sg_湬.de.栮(this.梶, 17));
		}
		/// <summary>
		/// Hashes at most the first 8 bytes, so a 3-byte array hashes bytes 0 to 2. A null array
		/// hashes its seed instead, and the seed differs per field (7, 13, 17), so null digest,
		/// header and data don't hash alike.
		/// </summary>
		private static int 栮(byte[] data, int seed)
		{
			if (data != null)
			{
				return sg_玚.栌(data, 0, Math.Min(data.Length, 8));
			}
			return sg_玚.査(seed);
		}
		/// <summary>
		/// Reads size and resolution from 梶 as a chunked image, only for type 桡. It returns true
		/// once a size chunk is seen; when the data holds no size or density chunk, the outputs
		/// stay 0 by 0 pixels at 96 dpi.
		/// </summary>
		internal bool 査(out float pixelWidth, out float pixelHeight, out float dpiX, out float dpiY)
		{
			pixelWidth = (pixelHeight = 0f);
			dpiX = (dpiY = 96f);
			if (this.bde != sg_湬.ez.桡)
			{
				return false;
			}
			bool found = false;
			int length = this.梶.Length;
			// Each chunk is a 4-byte big-endian length, a 4-byte type, the payload and 4 more
			// bytes, hence 12 bytes beyond the payload; the scan starts past 8 leading bytes.
			int chunkOverhead = 12;
			int offset = 8;
			while (offset + chunkOverhead <= length)
			{
				// Example: a length of 13 at offset 8 moves the next chunk to 8 + 13 + 12 = 33.
				int chunkLength = sg_湬.de.栌(this.梶, offset);
				if (chunkLength < 0 || chunkLength > length - offset - chunkOverhead)
				{
					break;
				}
				byte b = this.梶[offset + 4];
				byte b2 = this.梶[offset + 5];
				byte b3 = this.梶[offset + 6];
				byte b4 = this.梶[offset + 7];
				// This chunk's payload starts with width, then height, each a big-endian 32-bit
				// value; scanning goes on after it.
				if (b == 73 && b2 == 72 && b3 == 68 && b4 == 82)
				{
					pixelWidth = (float)sg_湬.de.栌(this.梶, offset + 8);
					pixelHeight = (float)sg_湬.de.栌(this.梶, offset + 12);
					found = true;
				}
				else
				{
					if (b == 112 && b2 == 72 && b3 == 89 && b4 == 115)
					{
						// With unit byte 1 the per-unit counts become dpi: 3780 × 0.0254 = 96.012,
						// rounded to 96. Any other unit keeps 96, and the scan stops here either
						// way.
						int pixelsPerUnitX = sg_湬.de.栌(this.梶, offset + 8);
						int pixelsPerUnitY = sg_湬.de.栌(this.梶, offset + 12);
						byte unit = sg_湬.de.栝(this.梶, offset + 16);
						if (unit == 1)
						{
							dpiX = (float)((int)Math.Round((double)pixelsPerUnitX * 0.0254));
							dpiY = (float)((int)Math.Round((double)pixelsPerUnitY * 0.0254));
						}
						break;
					}
					// Reaching this chunk type stops the scan, so a size or density chunk after it
					// is never read.
					if (b == 73 && b2 == 68 && b3 == 65 && b4 == 84)
					{
						break;
					}
				}
				// A negative length, or one running past the end, ends the scan above, so the
				// offset only moves forwards.
				offset += chunkLength + chunkOverhead;
			}
			return found;
		}
		private static byte 栝(byte[] data, int offset)
		{
			return data[offset];
		}
		/// <summary>
		/// Reads a big-endian 32-bit integer: bytes 00 00 01 00 give 256. A value with the top bit
		/// set comes out negative, which the scan above treats as a stop.
		/// </summary>
		private static int 栌(byte[] data, int offset)
		{
			return (int)data[offset + 3] | (int)data[offset + 2] << 8 | (int)data[offset + 1] << 16 | (int)data[offset] << 24;
		}
		/// <summary>
		/// Compares the same fields GetHashCode mixes, with the three arrays compared through
		/// sg_畔.査 rather than by reference.
		/// </summary>
		internal bool 査(sg_湬.de other)
		{
			return this.bde == other.bde && this.bdf == other.bdf && this.bdg == other.bdg && (int)this.bdi == (int)other.bdi && this.bdj == other.bdj && this.bdk == other.bdk && (int)this.bdl == (int)other.bdl && (int)this.bdm == (int)other.bdm && (int)this.梔 == (int)other.梔 && sg_畔.査(this.bdh, other.bdh) && sg_畔.査(this.梥, other.梥) && sg_畔.査(this.梶, other.梶);
		}
		/// <summary>
		/// Builds a record from raw image bytes. All three type codes start as imageType, and the
		/// digest slot takes at most the first 16 bytes of sg_萁's output; the header layout depends
		/// on the type, and bdj ends as header length plus stored data length.
		/// </summary>
		internal void 査(sg_炌 workbook, byte[] imageData, sg_湬.ez imageType)
		{
			this.bde = (this.bdf = (this.bdg = imageType));
			this.bdi = 255;
			this.梔 = (this.bdm = 0);
			this.bdk = sg_湬.ey.査;
			this.梶 = imageData;
			byte[] digest = new sg_萁().査(imageData);
			this.bdh = new byte[16];
			sg_沐.査(digest, this.bdh, Math.Min(16, digest.Length));
			switch (imageType)
			{
			// Metafile types get a 58-byte header and 栿 as the third type code; the two types
			// differ only in the first three fixed bytes.
			case sg_湬.ez.栝:
			case sg_湬.ez.栮:
			{
				this.bdg = sg_湬.ez.栿;
				this.梥 = new byte[58];
				this.梥[0] = 96;
				this.梥[1] = 33;
				this.梥[2] = 27;
				this.梥[3] = 240;
				if (imageType == sg_湬.ez.栝)
				{
					this.梥[0] = 64;
					this.梥[1] = 61;
					this.梥[2] = 26;
				}
				float left;
				float top;
				float width;
				float height;
				float dpiX;
				float dpiY;
				// When the workbook can't measure the metafile, 棺 is set (reported by 栿()), and
				// the header keeps only its fixed bytes while the data stays uncompressed.
				if (!workbook.檒().査(imageData, out left, out top, out width, out height, out dpiX, out dpiY))
				{
					this.棺 = true;
					break;
				}
				float right = left + width;
				float bottom = top + height;
				// Sizes become EMUs at 914400 per inch: width 200 at 96 dpi gives ceil(200 / 96 ×
				// 914400) = 1905000.
				int emuWidth = (int)Math.Ceiling((double)width / (double)dpiX * 914400.0);
				int emuHeight = (int)Math.Ceiling((double)height / (double)dpiY * 914400.0);
				// compressed is always true here, so byte 56 is written as 0, the value 栝() checks
				// before decompressing.
				bool compressed = true;
				int originalLength = imageData.Length;
				// The checksum covers the uncompressed bytes and is taken before imageData is
				// replaced, so 栝() can check what it decompresses.
				uint checksum = sg_桡.査(imageData, 0, imageData.Length);
				sg_洇 compressedData = new sg_洇();
				Stream stream = sg_淓.査(compressedData);
				try
				{
					stream.Write(imageData, 0, imageData.Length);
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
				}
				// Length is read only after the stream is disposed, so any output written on
				// disposal is counted.
				int compressedLength = (int)compressedData.Length;
				// Stored layout: 2 fixed bytes, the compressed bytes, then the 4-byte checksum
				// high byte first; 1000 compressed bytes give a 1006-byte array.
				imageData = new byte[2 + compressedLength + 4];
				imageData[0] = 120;
				imageData[1] = 1;
				compressedData.Position = 0L;
				compressedData.Read(imageData, 2, compressedLength);
				imageData[compressedLength + 2] = (byte)(checksum >> 24);
				imageData[compressedLength + 3] = (byte)(checksum >> 16);
				imageData[compressedLength + 4] = (byte)(checksum >> 8);
				imageData[compressedLength + 5] = (byte)checksum;
				this.梶 = imageData;
				// Header fields are little-endian: bytes 4–7 hold header plus data length minus 8,
				// 8–23 the digest, 24 the uncompressed length that 栝() allocates, 28–43 the bounds
				// rounded outward, 44–51 the EMU size and 52 the stored length.
				sg_湬.de.査(this.梥, 4, this.梥.Length + this.梶.Length - 8);
				sg_沐.査(this.bdh, 0, this.梥, 8, 16);
				sg_湬.de.査(this.梥, 24, originalLength);
				sg_湬.de.査(this.梥, 28, (int)Math.Floor((double)left));
				sg_湬.de.査(this.梥, 32, (int)Math.Floor((double)top));
				sg_湬.de.査(this.梥, 36, (int)Math.Ceiling((double)right));
				sg_湬.de.査(this.梥, 40, (int)Math.Ceiling((double)bottom));
				sg_湬.de.査(this.梥, 44, emuWidth);
				sg_湬.de.査(this.梥, 48, emuHeight);
				sg_湬.de.査(this.梥, 52, this.梶.Length);
				this.梥[56] = (byte)((!compressed) ? 254 : 0);
				this.梥[57] = 254;
				break;
			}
			case sg_湬.ez.桐:
			case sg_湬.ez.桡:
				// Bitmap types get a 25-byte header with the same length field at 4, the digest at
				// 8 and 255 in its last byte; 梶 keeps the raw bytes.
				this.梥 = new byte[25];
				this.梥[1] = 110;
				this.梥[2] = 30;
				this.梥[3] = 240;
				if (imageType == sg_湬.ez.桐)
				{
					this.梥[0] = 160;
					this.梥[1] = 70;
					this.梥[2] = 29;
				}
				sg_湬.de.査(this.梥, 4, this.梥.Length + this.梶.Length - 8);
				sg_沐.査(this.bdh, 0, this.梥, 8, 16);
				this.梥[24] = 255;
				break;
			}
			this.bdj = (uint)(this.梥.Length + this.梶.Length);
			base.漸();
		}
		/// <summary>
		/// Writes value little-endian, low byte first: 256 gives 00 01 00 00.
		/// </summary>
		private static void 査(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}
		/// <summary>
		/// Reads little-endian, the reverse of the writer above and unlike 栌, which reads high byte
		/// first.
		/// </summary>
		private static int 査(byte[] buffer, int offset)
		{
			return (int)buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
		}
		/// <summary>
		/// For compressed metafile records, skips the two leading bytes and decompresses through
		/// sg_淵 into an array sized by header offset 24. It checks the trailing big-endian
		/// checksum, returning null on mismatch or any exception. All other records return 梶
		/// itself.
		/// </summary>
		internal byte[] 栝()
		{
			if ((this.bde == sg_湬.ez.栝 || this.bde == sg_湬.ez.栮) && this.梥[56] == 0)
			{
				try
				{
					MemoryStream baseStream = new MemoryStream(this.梶);
					baseStream.ReadByte();
					baseStream.ReadByte();
					Stream stream = sg_淵.栌(baseStream, false, -1L, this.梶.Length - 2);
					byte[] array = new byte[sg_湬.de.査(this.梥, 24)];
					stream.Read(array, 0, array.Length);
					if (((int)this.梶[this.梶.Length - 4] << 24 | (int)this.梶[this.梶.Length - 3] << 16 | (int)this.梶[this.梶.Length - 2] << 8 | (int)this.梶[this.梶.Length - 1]) == (int)sg_桡.査(array, 0, array.Length))
					{
						return array;
					}
					return null;
				}
				catch
				{
					return null;
				}
			}
			return this.梶;
		}
		/// <summary>
		/// Writes one media part and returns the running image number. When 栝() gives null or the
		/// type has no content type, imageIndex comes back unchanged and no part is made. Example:
		/// imageIndex 0 with a PNG record makes image1.png, stores 1 through 梃 and returns 1.
		/// </summary>
		internal int 査(sg_殑 package, int imageIndex)
		{
			byte[] data = this.栝();
			if (data == null)
			{
				return imageIndex;
			}
			string contentType;
			string extension;
			switch (this.bde)
			{
			case sg_湬.ez.桡:
				contentType = "image/png";
				extension = ".png";
				break;
			case sg_湬.ez.桐:
				contentType = "image/jpeg";
				extension = ".jpeg";
				break;
			case sg_湬.ez.栝:
				contentType = "image/x-emf";
				extension = ".emf";
				break;
			case sg_湬.ez.栮:
				contentType = "image/x-wmf";
				extension = ".wmf";
				break;
			default:
				return imageIndex;
			}
			imageIndex = imageIndex + 1;
			this.梃(imageIndex);
			string partName = string.Concat(new object[]
			{
				"/",
				sg_殑.avj,
				"media/image",
				imageIndex,
				extension
			});
			SpreadsheetGear.IO.Packaging.IPackagePart packagePart = package.査(partName, contentType);
			// Kept so 桐() can return it until 栮() clears it.
			this.棇 = packagePart.Uri;
			Stream stream = packagePart.CreateStream();
			try
			{
				stream.Write(data, 0, data.Length);
				sg_测.査(stream);
			}
			finally
			{
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}
			// Runs only after the stream has been written, passed to sg_测.査 and disposed.
			packagePart.FinishCreatingStream();
			return imageIndex;
		}
		/// <summary>
		/// df.査() calls this for every record through the cached dj delegate.
		/// </summary>
		internal void 栮()
		{
			this.棇 = null;
			this.棘 = null;
		}
		internal bool 栿()
		{
			return this.棺;
		}
		internal Uri 桐()
		{
			return this.棇;
		}
		internal string 桡()
		{
			return this.棘;
		}
		internal void 査(string value)
		{
			this.棘 = value;
		}
		internal int 桲()
		{
			return this.棩;
		}
		internal void 査(int value)
		{
			this.棩 = value;
		}
		int sg_獸<sg_湬.de>.査()
		{
			return this.査();
		}
		bool sg_獸<sg_湬.de>.狟(sg_湬.de other)
		{
			return this.査(other);
		}
		internal class df : sg_瑕<sg_湬.de, sg_湬.de.df>.ff
		{
			internal df(sg_灻 owner, int capacity) : base(owner, capacity)
			{
			}
			internal override sg_湬.de 椾()
			{
				return new sg_湬.de(this);
			}
			/// <summary>
			/// Numbering starts at 0 and each record's return feeds the next, so written parts are
			/// numbered 1, 2, 3 in walk order, and skipped records use no number.
			/// </summary>
			internal void 査(sg_殑 package)
			{
				sg_湬.de.df.di writer = new sg_湬.de.df.di();
				writer.栌 = package;
				writer.bdo = 0;
				this.査(new Action<sg_湬.de>(writer.査));
			}
			internal void 査()
			{
				// The delegate is created once and cached in dj.bdq.
				this.栌(sg_湬.de.df.dj.bdq ?? (sg_湬.de.df.dj.bdq = new Action<sg_湬.de>(sg_湬.de.df.dj.bdp.査)));
			}

			internal class dg
			{
				/// <summary>
				/// A fresh record from 棺 is filled by dk.栌, and the value 栿 returns for it, rather
				/// than the filled record itself, is what gets registered with the reader.
				/// </summary>
				internal static void 栌(sg_湬.de.df collection, sg_湛.査 reader)
				{
					sg_湬.de record = collection.棺();
					sg_湬.de.dk.栌(record, reader);
					record = collection.栿(record);
					reader.bco().dbd.dbc.査(record);
				}
				/// <summary>
				/// Writes records in walk order, giving each a zero-based index through 梃 first;
				/// package saving numbers from 1 instead.
				/// </summary>
				internal static void 査(sg_湬.de.df collection, sg_湛.査 writer)
				{
					sg_湬.de.df.dg.dh state = new sg_湬.de.df.dg.dh();
					state.栌 = writer;
					state.bdn = 0;
					collection.査(new Action<sg_湬.de>(state.査));
				}

				/// <summary>
				/// Carries the writer and running index between per-record callbacks.
				/// </summary>
				private sealed class dh
				{
					public int bdn;

					public sg_湛.査 栌;

					internal void 査(sg_湬.de record)
					{
						sg_湬.de target = record;
						int index = this.bdn;
						this.bdn = index + 1;
						target.梃(index);
						sg_湬.de.dk.査(record, this.栌);
					}
				}
			}

			/// <summary>
			/// Carries the package and the running image number between calls to record.査.
			/// </summary>
			private sealed class di
			{
				public int bdo;

				public sg_殑 栌;

				internal void 査(sg_湬.de record)
				{
					this.bdo = record.査(this.栌, this.bdo);
				}
			}

			[Serializable]
			internal sealed class dj
			{
				public static Action<sg_湬.de> bdq;

				public static readonly sg_湬.de.df.dj bdp = new sg_湬.de.df.dj();

				internal void 査(sg_湬.de record)
				{
					record.栮();
				}
			}
		}

		internal class dk
		{
			/// <summary>
			/// Reads fields in the order dk.査 writes them, skipping 8 bytes where the writer puts
			/// 湊() and a 0. The header length depends on the first type code, and 漸 runs once all
			/// fields are set.
			/// </summary>
			internal static void 栌(sg_湬.de record, sg_湛.査 reader)
			{
				record.bde = (sg_湬.ez)reader.栝();
				record.bdf = (sg_湬.ez)reader.梥();
				record.bdg = (sg_湬.ez)reader.梥();
				record.bdh = reader.栌(16);
				record.bdi = reader.棘();
				record.bdj = reader.棩();
				reader.桡(8);
				record.bdk = (sg_湬.ey)reader.梥();
				record.bdl = reader.梥();
				record.bdm = reader.梥();
				record.梔 = reader.梥();
				switch (record.bde)
				{
				case sg_湬.ez.栝:
				case sg_湬.ez.栮:
					record.梥 = reader.栌(58);
					record.梶 = reader.栌(reader.栌());
					break;
				case sg_湬.ez.桐:
				case sg_湬.ez.桡:
					record.梥 = reader.栌(25);
					// The record length is set from bdj (which counts the 25-byte header) before the
					// rest of the record is read as the image bytes.
					reader.bco((int)record.bdj - 25);
					record.梶 = reader.栌(reader.栌());
					break;
				// Unknown types read everything as a length-prefixed header, leaving 梶 as it was.
				default:
					record.梥 = reader.栌(reader.栌());
					break;
				}
				record.漸();
			}
			internal static void 査(sg_湬.de record, sg_湛.査 writer)
			{
				writer.bco(sg_湛.栝.桲, 2, (int)record.bde);
				writer.栝((int)record.bdf);
				writer.栝((int)record.bdg);
				// A null digest takes writer.桐(16) instead, keeping the 16-byte slot the reader
				// expects.
				if (record.bdh != null)
				{
					writer.bco(record.bdh);
				}
				else
				{
					writer.桐(16);
				}
				writer.栿((int)record.bdi);
				writer.bco(record.bdj);
				writer.bco(record.湊());
				writer.栮(0);
				writer.栝((int)record.bdk);
				writer.栝((int)record.bdl);
				writer.栝((int)record.bdm);
				writer.栝((int)record.梔);
				writer.bco(record.梥);
				if (record.梶 != null)
				{
					writer.bco(record.梶);
				}
				writer.梔();
			}
		}
	}
	[DefaultMember("Item")]
	internal partial class dl : IShape, sg_澍, sg_潚, sg_潼, sg_湽.fi, sg_澞
	{
		private sg_湬.dl bdr;

		private sg_湬.dl bds;

		private sg_絿 bdt;

		private sg_湬.dl.eu bdu;

		/// <summary>
		/// When set, position and size come from it directly; when null, they are scaled from bdw
		/// against the parent bek.
		/// </summary>
		private sg_湬.dl.eo bdv;

		private sg_湬.dl.es bdw;

		private sg_湛.栌 bdx;

		/// <summary>
		/// Bit flags; the 桡 bit holds horizontal flip.
		/// </summary>
		private sg_湬.fd bdy;

		private int bdz;

		/// <summary>
		/// When null, FormControlType is None, Locked is false and ControlFormat is null.
		/// </summary>
		private sg_濑 bea;

		private sg_溎.fs beb;

		private sg_湽 bec;

		private sg_湬.fe bed;

		private bool bee;

		private sg_瀷 bef;

		private int beg;

		private bool beh;

		/// <summary>
		/// Set by 栮() and cleared after 栿() runs beb.櫸().
		/// </summary>
		private bool bei;

		private readonly sg_炌 bej;

		/// <summary>
		/// Parent used by Left and Height when bdv is null.
		/// </summary>
		private sg_湬.dl bek;

		private sg_湬.dl.dn bel;

		private bool bem;

		private sg_湬.dl.ev ben;

		private sg_湬.dl.ew beo;

		[System.Runtime.CompilerServices.SpecialName]
		sg_溎.fs sg_潚.査(int index)
		{
			return this.beb;
		}

		/// <summary>
		/// The shape is a one-item collection of itself: the index is ignored and Count is 1.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		sg_湬.dl sg_澍.栌(int index)
		{
			return this;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public sg_溎.fs 楏()
		{
			return this.beb;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public sg_瀷 楠()
		{
			return this.bef;
		}

		public SpreadsheetGear.Charts.IChart Chart
		{
			get
			{
				return this.bdt;
			}
		}

		public int Count
		{
			get
			{
				return 1;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		bool sg_湽.fi.査()
		{
			return false;
		}

		public bool IsDisposed
		{
			get
			{
				return this.bem || this.bej.IsDisposed;
			}
		}

		bool sg_湽.fi.査(bool value)
		{
			return false;
		}

		/// <summary>
		/// Chooses the sheet collection: comments use 概, buttons and non-control shapes use 榵, and
		/// other form controls use 榓.
		/// </summary>
		sg_狟 sg_湽.fi.栌(bool value)
		{
			sg_灻 sheet = this.榤();
			ShapeType type = this.Type;
			if (type == ShapeType.Comment)
			{
				return sheet.概();
			}
			if (type != ShapeType.FormControl)
			{
				return sheet.榵();
			}
			sg_濑.ib controlType = this.梥().槨();
			if (controlType == sg_濑.ib.桲)
			{
				return sheet.榵();
			}
			return sheet.榓();
		}

		string sg_湽.fi.栌()
		{
			return null;
		}

		void sg_湽.fi.査(out double value, out bool isSet, out bool isDefault)
		{
			value = 0.0;
			isSet = false;
			isDefault = true;
		}

		void sg_湽.fi.査(double value, bool flag)
		{
		}

		void sg_湽.fi.査(sg_狟 value)
		{
		}

		internal void 栮()
		{
			this.bei = true;
		}

		/// <summary>
		/// Runs beb.櫸() once per 栮() mark, however many changes came between.
		/// </summary>
		internal void 栿()
		{
			if (this.bei)
			{
				this.beb.櫸();
				this.bei = false;
			}
		}

		/// <summary>
		/// The pending flush in 栿 runs before the change is reported to 榓().
		/// </summary>
		public void 楱(sg_璻 change)
		{
			this.栿();
			this.榓().査((sg_澍)this, change);
		}

		internal void 査(double left, double top, double width, double height)
		{
			this.bdv.査(left, top, width, height);
		}

		public override string ToString()
		{
			return this.Name;
		}

		public AutoShapeType AutoShapeType
		{
			get
			{
				// 0 means no primitive type: NotPrimitive when bdu is null, Mixed otherwise.
				if (this.bed == 0)
				{
					if (this.bdu == null)
					{
						return AutoShapeType.NotPrimitive;
					}
					return AutoShapeType.Mixed;
				}
				else
				{
					return sg_湬.栝(this.bed);
				}
			}
			set
			{
				this.榵();
				this.bed = sg_湬.査(value);
				this.楱(sg_璻.al);
			}
		}

		public SpreadsheetGear.IRange BottomRightCell
		{
			get
			{
				this.榵();
				sg_湬.dl.eo anchor = this.檒();
				return this.榓().Cells[anchor.棇(), anchor.桲()];
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal sg_灈 桐()
		{
			if (this.bec != null)
			{
				return this.bec.栮();
			}
			return null;
		}

		public IControlFormat ControlFormat
		{
			get
			{
				this.榵();
				if (this.bea != null && this.bea.梶())
				{
					return new sg_湬.dl.er(this, false);
				}
				return null;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool 概()
		{
			this.榵();
			return this.bea != null && this.bea.概();
		}

		/// <summary>
		/// Same as ControlFormat but skips 榵 and passes true to er.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal IControlFormat 桡()
		{
			if (this.bea != null && this.bea.梶())
			{
				return new sg_湬.dl.er(this, true);
			}
			return null;
		}

		public IFillFormat Fill
		{
			get
			{
				this.榵();
				return new sg_滴(this, false);
			}
		}

		/// <summary>
		/// FormControlType's getter is the reverse mapping; any value outside the ten listed, None
		/// included, throws.
		/// </summary>
		internal static sg_濑.ib 査(FormControlType controlType)
		{
			switch (controlType)
			{
			case FormControlType.ButtonControl:
				return sg_濑.ib.桲;
			case FormControlType.CheckBox:
				return sg_濑.ib.梥;
			case FormControlType.DropDown:
				return sg_濑.ib.椾;
			case FormControlType.EditBox:
				return sg_濑.ib.棇;
			case FormControlType.GroupBox:
				return sg_濑.ib.椭;
			case FormControlType.Label:
				return sg_濑.ib.棘;
			case FormControlType.ListBox:
				return sg_濑.ib.検;
			case FormControlType.OptionButton:
				return sg_濑.ib.梶;
			case FormControlType.ScrollBar:
				return sg_濑.ib.椋;
			case FormControlType.Spinner:
				return sg_濑.ib.棺;
			}
			throw new ArgumentOutOfRangeException("Invalid FormControlType.");
		}

		public FormControlType FormControlType
		{
			get
			{
				this.榵();
				if (this.bea != null)
				{
					switch (this.bea.槨())
					{
					case sg_濑.ib.桲:
						return FormControlType.ButtonControl;
					case sg_濑.ib.梥:
						return FormControlType.CheckBox;
					case sg_濑.ib.椾:
						return FormControlType.DropDown;
					case sg_濑.ib.棇:
						return FormControlType.EditBox;
					case sg_濑.ib.椭:
						return FormControlType.GroupBox;
					case sg_濑.ib.棘:
						return FormControlType.Label;
					case sg_濑.ib.検:
						return FormControlType.ListBox;
					case sg_濑.ib.梶:
						return FormControlType.OptionButton;
					case sg_濑.ib.椋:
						return FormControlType.ScrollBar;
					case sg_濑.ib.棺:
						return FormControlType.Spinner;
					}
				}
				return FormControlType.None;
			}
		}

		public IGroupShapes GroupItems
		{
			get
			{
				this.榵();
				if (this.棺() != null)
				{
					return new sg_湬.dl.et(this.棺());
				}
				return null;
			}
		}

		public bool HasChart
		{
			get
			{
				return this.bdt != null;
			}
		}

		public double Height
		{
			get
			{
				this.榵();
				if (this.bdv != null)
				{
					return this.bdv.梃();
				}
				// Inside a group, the parent's Height is scaled by this shape's extent over the
				// parent's: 500 / 1000 × 72 = 36.
				double parentHeight = this.bek.Height;
				return (double)this.bdw.栌() / (double)this.bek.bdw.桲() * parentHeight;
			}
			set
			{
				this.榵();
				if (this.bdv != null)
				{
					bool changed = false;
					// Width is scaled by the same factor first: height 50 to 100 with width 80
					// makes width 160. The change fires if either setter reports one; with no
					// anchor the value is ignored.
					if (this.LockAspectRatio)
					{
						changed = this.bdv.栌(this.bdv.棘() * (value / this.bdv.梃()));
					}
					changed |= this.bdv.査(value);
					if (changed)
					{
						this.楱(sg_璻.aj);
					}
				}
			}
		}

		public bool HorizontalFlip
		{
			get
			{
				// Reads the flip bit without calling 榵, as 桲() does.
				return (this.bdy & sg_湬.fd.桡) != 0;
			}
			set
			{
				this.榵();
				if (value)
				{
					this.bdy |= sg_湬.fd.桡;
				}
				else
				{
					this.bdy &= ~sg_湬.fd.桡;
				}
				this.楱(sg_璻.al);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 桲()
		{
			return (this.bdy & sg_湬.fd.桡) != 0;
		}

		/// <summary>
		/// Sets or clears the flip bit like HorizontalFlip's setter, but without 榵 or a change
		/// notice.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void 栮(bool value)
		{
			if (value)
			{
				this.bdy |= sg_湬.fd.桡;
				return;
			}
			this.bdy &= ~sg_湬.fd.桡;
		}

		int IShape.ID
		{
			get
			{
				return this.beg;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int 梔()
		{
			return this.bdz;
		}

		public double Left
		{
			get
			{
				this.榵();
				if (this.bdv != null)
				{
					return this.bdv.棩();
				}
				// Inside a group: parent left plus the offset from the parent's origin over its
				// extent, times parent width: 10 + (300 − 100) / 1000 × 100 = 30.
				double left = this.bek.Left;
				double parentWidth = this.bek.Width;
				return left + (double)(this.bdw.栿() - this.bek.bdw.梥()) / (double)this.bek.bdw.梔() * parentWidth;
			}
			set
			{
				this.榵();
				// A notice is raised only when the anchor reports a change; with no anchor the
				// value is dropped.
				if (this.bdv != null && this.bdv.栝(value))
				{
					this.楱(sg_璻.aj);
				}
			}
		}

		public ILineFormat Line
		{
			get
			{
				return new sg_澯(this);
			}
		}

		/// <summary>
		/// Default for LockAspectRatio: pictures pass a nonzero default, other shapes 0.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private uint 査()
		{
			if (this.Type != ShapeType.Picture)
			{
				return 0u;
			}
			return 8388736u;
		}

		public bool LockAspectRatio
		{
			get
			{
				this.榵();
				// Reads mask 128 of property 127, passing 査() as the default.
				return this.楏().査((sg_溎.検)127, 128u, this.査());
			}
			set
			{
				this.榵();
				this.楏().査((sg_溎.検)127, 128u, value);
				this.楱(sg_璻.aa);
			}
		}

		public bool Locked
		{
			get
			{
				this.榵();
				if (this.bea != null)
				{
					// Getter and setter both call bea.榤() first; the setter raises aa only when
					// the value differs.
					this.bea.榤();
					return this.bea.榵();
				}
				return false;
			}
			set
			{
				this.榵();
				if (this.bea != null)
				{
					this.bea.榤();
					if (this.bea.榵() != value)
					{
						this.bea.栌(value);
						this.楱(sg_璻.aa);
					}
				}
			}
		}
	}
}
