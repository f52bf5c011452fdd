/*
 * Tests the file-format building blocks one at a time against known data or the .NET libraries.
 * These are the deflate writer and reader, the hash digests and HMAC, and compound file reading
 * and writing. They also cover the zip writer and reader, XML text escaping, BIFF text and block
 * reading, and the AES, RC4 and XOR ciphers. Most tests write data with one side and read it back
 * with the other. In several, that other side is System.IO.Compression,
 * System.Security.Cryptography or a file assembled by hand, so a fault on one side cannot hide
 * behind the same fault on the other. SampleData supplies a fixed, repeatable input shared by many
 * tests.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FilesTests
{
	private static byte[] SampleData()
	{
		// Runs of repeated text (matches) mixed with random bytes (literals); 150000 % 128 == 112,
		// the length at which a 128-byte-block digest needs a block of its own for the length.
		Random random = new Random(5);
		// The fixed seed 5 makes the random bytes the same on every run. In each 97-byte span, 60
		// bytes follow the repeating cycle 'a' to 'g' from i % 7 and the rest are random.
		byte[] data = new byte[150000];
		for (int i = 0; i < data.Length; i++)
			data[i] = (byte)(i % 97 < 60 ? 'a' + i % 7 : random.Next(256));
		return data;
	}

	[Fact]
	public void DeflateOutputInflatesWithSystemCompression()
	{
		byte[] data = SampleData();
		MemoryStream compressed = new MemoryStream();
		using (Stream deflate = DeflateWriteStream.wrap(compressed))
			deflate.Write(data, 0, data.Length);
		// Needing less than half the input size shows the repeated runs really became matches
		// rather than being stored.
		Assert.True(compressed.ToArray().Length < data.Length / 2);
		MemoryStream inflated = new MemoryStream();
		using (DeflateStream inflate = new DeflateStream(new MemoryStream(compressed.ToArray()), CompressionMode.Decompress))
			inflate.CopyTo(inflated);
		Assert.Equal(data, inflated.ToArray());
	}

	[Fact]
	public void InflatorReadsSystemCompressionOutput()
	{
		byte[] data = SampleData();
		MemoryStream compressed = new MemoryStream();
		using (DeflateStream deflate = new DeflateStream(compressed, CompressionLevel.Optimal, true))
			deflate.Write(data, 0, data.Length);
		compressed.Position = 0;
		MemoryStream inflated = new MemoryStream();
		// The expected uncompressed and compressed lengths are both passed to the reader up front.
		using (Stream inflate = DeflateInputStream.wrap(compressed, false, data.Length, compressed.Length))
			inflate.CopyTo(inflated);
		Assert.Equal(data, inflated.ToArray());
	}

	[Fact]
	public void DigestsMatchKnownValues()
	{
		byte[] abc = Encoding.ASCII.GetBytes("abc");
		Assert.Equal(Convert.FromHexString("a9993e364706816aba3e25717850c26c9cd0d89d"), HashDigest.Create("SHA-1").ComputeHash(abc));
		Assert.Equal(Convert.FromHexString("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f"), HashDigest.Create("SHA512").ComputeHash(abc));
		Assert.Throws<NotSupportedException>(() => HashDigest.Create("MD5"));
	}

	[Fact]
	public void IterateHashesTheCounterAfterTheHash()
	{
		// Round i hashes the previous 20-byte SHA-1 value followed by the four bytes of the
		// counter i. Running 50 rounds, counters 0 to 49, gives the value Iterate must produce.
		byte[] expected = SHA1.HashData(Encoding.ASCII.GetBytes("salt"));
		byte[] hash = (byte[])expected.Clone();
		for (uint i = 0; i < 50; i++)
		{
			byte[] block = new byte[24];
			expected.CopyTo(block, 0);
			BitConverter.GetBytes(i).CopyTo(block, 20);
			expected = SHA1.HashData(block);
		}
		// Iterate writes its result back into hash, which is why hash is compared after the call.
		HashDigest.Create("SHA1").Iterate(50, hash, false);
		Assert.Equal(expected, hash);
	}

	[Fact]
	public void HashStreamIsHmacOfTheStream()
	{
		byte[] data = SampleData();
		byte[] key = Encoding.ASCII.GetBytes("key");
		// HashStream with a key must equal HMAC-SHA512 over the whole stream.
		Assert.Equal(HMACSHA512.HashData(key, data), HashDigest.HashStream(new MemoryStream(data), key, "SHA512"));
	}

	[Fact]
	public void CompoundFileWrittenReadsBack()
	{
		byte[] data = SampleData();
		MemoryStream output = new MemoryStream();
		CompoundFile file = CompoundFile.Create(output);
		// Over the 4096-byte cutoff the stream goes to regular sectors, under it to the mini stream.
		CompoundFileStream workbook = file.CreateStream("Workbook", 512);
		workbook.Write(data, 0, data.Length);
		workbook.Close();
		CompoundFileStream summary = file.CreateStream("\u0005SummaryInformation", 512);
		summary.Write(data, 0, 1000);
		summary.Close();
		CompoundFileStream nested = file.CreateStorage("_VBA_PROJECT_CUR").CreateStream("dir", 512);
		nested.Write(data, 0, 10);
		nested.Close();
		// The output bytes are taken only after Release has been called on the file.
		file.Release();

		byte[] bytes = output.ToArray();
		Assert.True(CompoundFile.HasSignature(bytes));
		CompoundFile read = CompoundFile.Open(new MemoryStream(bytes));
		CompoundFileStream stream = read.OpenStream("Workbook", 512);
		byte[] back = new byte[stream.Length];
		Assert.Equal(data.Length, stream.Read(back, 0, back.Length));
		Assert.Equal(data, back);
		stream = read.OpenStream("\u0005SummaryInformation", 512);
		back = new byte[1000];
		stream.Read(back, 0, 1000);
		Assert.Equal(data.AsSpan(0, 1000).ToArray(), back);
		Assert.Equal(10, read.OpenStorage("_VBA_PROJECT_CUR").OpenStream("dir", 512).Length);
		// Opening a name that does not exist returns null rather than throwing.
		Assert.Null(read.OpenStream("Book", 512));
		// This is the 1000-byte summary stream. At Length - 2 only 2 bytes remain, fewer than the
		// 4 that ReadInt32 needs, so it throws.
		stream.Position = stream.Length - 2;
		Assert.Throws<EndOfStreamException>(() => stream.ReadInt32());
	}

	[Fact]
	public void CompoundFileStreamGrownToTheEndOfItsCacheWindowReadsZeros()
	{
		CompoundFileStream stream = CompoundFile.Create(new MemoryStream()).CreateStream("Workbook", 512);
		stream.Write(SampleData(), 0, 600);
		// Bytes 600 to 999 were never written; after the stream grows they must read as zeros.
		stream.SetLength(1000);
		stream.Position = 600;
		byte[] back = new byte[400];
		Assert.Equal(400, stream.Read(back, 0, 400));
		Assert.Equal(new byte[400], back);
	}

	[Fact]
	public void CompoundFileStreamGrownPastItsWrittenSectorsReadsZerosAcrossCacheWindows()
	{
		CompoundFileStream stream = CompoundFile.Create(new MemoryStream()).CreateStream("Workbook", 512);
		// 5000 bytes is past the 4096-byte cutoff, so growing to 8000 adds sectors that were never
		// written. The 3000 bytes read back must all be zeros.
		stream.Write(SampleData(), 0, 5000);
		stream.SetLength(8000);
		stream.Position = 5000;
		byte[] back = new byte[3000];
		Assert.Equal(3000, stream.Read(back, 0, 3000));
		Assert.Equal(new byte[3000], back);
	}

	/// <summary>A stream that returns at most 5 bytes a read, as network or decompressing streams may.</summary>
	internal sealed class ShortReadStream : MemoryStream
	{
		internal ShortReadStream(byte[] bytes) : base(bytes) { }

		public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 5));
	}

	[Fact]
	public void TheBiffReadAheadFillsABlockFromAStreamThatReturnsFewerBytesAtATime()
	{
		byte[] data = SampleData().AsSpan(0, 1000).ToArray();
		BiffStreamBase.BlockStreamReader reader = new BiffStreamBase.BlockStreamReader(new ShortReadStream(data), 1, 16384, 0);
		int start = 0, end = 0, slot = 0;
		reader.NextBlock(ref start, ref end, ref slot);
		// The buffer must hold all 1000 bytes between start and end. The reader therefore has to
		// keep reading, about 200 reads of 5 bytes, instead of stopping at the first short read.
		Assert.Equal(data, reader.Buffer.AsSpan(start, end - start).ToArray());
	}

	[Fact]
	public void CompoundFileWith4096ByteSectorsReadsBack()
	{
		// A version 4 file: the 512-byte header fills the whole first 4096-byte sector, then
		// sector 0 holds the FAT, sector 1 the directory and sectors 2 to 4 the stream.
		byte[] data = SampleData().AsSpan(0, 10000).ToArray();
		byte[] bytes = new byte[4096 * 6];
		BitConverter.TryWriteBytes(bytes.AsSpan(0), 16220472316735377360uL);
		// The header fields follow the compound file layout. Sector shift 12 at offset 30 gives
		// 2^12 = 4096-byte sectors, and offset 56 holds the 4096-byte mini stream cutoff.
		BitConverter.TryWriteBytes(bytes.AsSpan(24), (ushort)62);
		BitConverter.TryWriteBytes(bytes.AsSpan(26), (ushort)4);
		BitConverter.TryWriteBytes(bytes.AsSpan(28), (ushort)65534);
		BitConverter.TryWriteBytes(bytes.AsSpan(30), (ushort)12);
		BitConverter.TryWriteBytes(bytes.AsSpan(32), (ushort)6);
		BitConverter.TryWriteBytes(bytes.AsSpan(40), 1);
		BitConverter.TryWriteBytes(bytes.AsSpan(44), 1);
		BitConverter.TryWriteBytes(bytes.AsSpan(48), 1);
		BitConverter.TryWriteBytes(bytes.AsSpan(56), 4096);
		BitConverter.TryWriteBytes(bytes.AsSpan(60), -2);
		BitConverter.TryWriteBytes(bytes.AsSpan(68), -2);
		// The first entry of the sector list in the header is 0, which places the FAT in sector 0.
		// The remaining entries are -1, unused.
		for (int i = 76; i < 512; i += 4)
			BitConverter.TryWriteBytes(bytes.AsSpan(i), i == 76 ? 0 : -1);
		// In the FAT, -3 marks sector 0 as a FAT sector and -2 ends the directory chain at sector
		// 1. The stream's chain runs 2 → 3 → 4 → end, and unlisted sectors stay -1, free.
		int[] fat = { -3, -2, 3, 4, -2 };
		for (int i = 0; i < 1024; i++)
			BitConverter.TryWriteBytes(bytes.AsSpan(4096 + i * 4), i < fat.Length ? fat[i] : -1);
		for (int entry = 0; entry < 32; entry++)
		{
			// Sector 1 starts at 8192, and 32 directory entries of 128 bytes fill it. Each entry's
			// sibling and child fields default to -1, and the root's child is entry 1.
			int at = 8192 + entry * 128;
			string name = entry == 0 ? "Root Entry" : entry == 1 ? "Workbook" : null;
			BitConverter.TryWriteBytes(bytes.AsSpan(at + 68), -1);
			BitConverter.TryWriteBytes(bytes.AsSpan(at + 72), -1);
			BitConverter.TryWriteBytes(bytes.AsSpan(at + 76), entry == 0 ? 1 : -1);
			if (name == null)
				continue;
			Encoding.Unicode.GetBytes(name, bytes.AsSpan(at));
			// The name length is stored in bytes including the terminator: "Workbook" gives 8 * 2
			// + 2 = 18.
			BitConverter.TryWriteBytes(bytes.AsSpan(at + 64), (ushort)(name.Length * 2 + 2));
			bytes[at + 66] = (byte)(entry == 0 ? 5 : 2);
			bytes[at + 67] = 1;
			BitConverter.TryWriteBytes(bytes.AsSpan(at + 116), entry == 0 ? -2 : 2);
			// Workbook starts at sector 2 with 10000 bytes. That is above the 4096 cutoff, so it
			// lives in regular sectors, and 3 of them (12288 bytes) are needed.
			BitConverter.TryWriteBytes(bytes.AsSpan(at + 120), entry == 0 ? 0 : data.Length);
		}
		// Sector n begins at (n + 1) * 4096 because the header fills the first 4096 bytes, so
		// sector 2 is at 4096 * 3.
		data.CopyTo(bytes, 4096 * 3);

		CompoundFile read = CompoundFile.Open(new MemoryStream(bytes));
		CompoundFileStream stream = read.OpenStream("Workbook", 512);
		byte[] back = new byte[stream.Length];
		Assert.Equal(data.Length, stream.Read(back, 0, back.Length));
		Assert.Equal(data, back);
	}

	[Fact]
	public void CompoundFileWithoutSignatureIsCorrupt()
	{
		// 600 zero bytes are enough for a header but carry no signature, so opening fails with
		// this message.
		IOException error = Assert.Throws<IOException>(() => CompoundFile.Open(new MemoryStream(new byte[600])));
		Assert.Equal("Corrupt Compound Document", error.Message);
	}

	[Fact]
	public void ZipWrittenByListZipOpensWithZipArchive()
	{
		byte[] data = SampleData();
		MemoryStream output = new MemoryStream();
		ListZipWriter writer = new ListZipWriter(output);
		ListZip.Entry entry = writer.AddEntry("xl/worksheets/sheet1.xml");
		entry.GetWriteStream().Write(data, 0, data.Length);
		// Each entry is closed before the next is added, and the writer is closed before its
		// output is read.
		entry.Close();
		entry = writer.AddEntry("[Content_Types].xml");
		entry.GetWriteStream().Write(data, 0, 100);
		entry.Close();
		writer.Close();

		using (ZipArchive archive = new ZipArchive(new MemoryStream(output.ToArray()), ZipArchiveMode.Read))
		{
			Assert.Equal(2, archive.Entries.Count);
			MemoryStream sheet = new MemoryStream();
			using (Stream stream = archive.GetEntry("xl/worksheets/sheet1.xml").Open())
				stream.CopyTo(sheet);
			Assert.Equal(data, sheet.ToArray());
			Assert.Equal(100, archive.GetEntry("[Content_Types].xml").Length);
		}
	}

	[Fact]
	public void ListZipReaderFindsZipArchiveEntriesIgnoringCase()
	{
		byte[] data = SampleData();
		MemoryStream output = new MemoryStream();
		// The stream is left open so that output can still be read after the archive is disposed.
		using (ZipArchive archive = new ZipArchive(output, ZipArchiveMode.Create, true))
		{
			using (Stream stream = archive.CreateEntry("xl/styles.xml").Open())
				stream.Write(data, 0, data.Length);
			using (Stream stream = archive.CreateEntry("docProps/app.xml", CompressionLevel.NoCompression).Open())
				stream.Write(data, 0, 50);
		}
		output.Position = 0;
		ListZipReader reader = new ListZipReader(output);
		// A leading slash and different letter case still find "xl/styles.xml".
		ListZip.Entry styles = reader["/XL/Styles.xml"];
		Assert.Equal(ListZip.CompressionMethod.Deflated, styles.Method);
		MemoryStream back = new MemoryStream();
		styles.OpenRead().CopyTo(back);
		Assert.Equal(data, back.ToArray());
		Assert.Equal(ListZip.CompressionMethod.Stored, reader["docProps/app.xml"].Method);
		Assert.Null(reader["xl/workbook.xml"]);
		// 100 zero bytes are not a zip archive, so the reader throws with this message.
		IOException error = Assert.Throws<IOException>(() => new ListZipReader(new MemoryStream(new byte[100])));
		Assert.Equal("Corrupt Zip Archive", error.Message);
	}

	[Fact]
	public void XmlTextEscapesReadBackAsTheText()
	{
		// A control character becomes _xHHHH_; a literal _xHHHH_ keeps its text by escaping the '_'.
		string text = "a\u0001b_x0041_c";
		string escaped = EscapedNameBuffer.EscapeText(text);
		Assert.Equal("a_x0001_b_x005f_x0041_c", escaped);
		Assert.Equal(text, EscapedNameBuffer.UnescapeText(escaped));
		string plain = "tab\tand line\nfeed";
		// Tab and newline are left as they are, and text that needs no escaping comes back as the
		// same string instance.
		Assert.Same(plain, EscapedNameBuffer.EscapeText(plain));
	}

	[Fact]
	public void AesCipherDecryptsAPackageToItsStatedLength()
	{
		// EncryptedPackage layout: the 8-byte length, then AES-ECB blocks padded past it.
		byte[] key = new byte[16];
		for (int i = 0; i < key.Length; i++)
			key[i] = (byte)(i * 7);
		// The package is 21 bytes. It is padded to 32, two 16-byte AES blocks, so DecryptAll must
		// cut the output back to the stated length.
		byte[] package = Encoding.ASCII.GetBytes("PK\u0003\u0004 twenty-one bytes");
		byte[] padded = new byte[32];
		Array.Copy(package, padded, package.Length);
		MemoryStream stream = new MemoryStream();
		stream.Write(BitConverter.GetBytes((long)package.Length), 0, 8);
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			stream.Write(aes.EncryptEcb(padded, PaddingMode.None));
		}
		stream.Position = 0;
		using (AesCipher cipher = AesCipher.Create(key, false))
			Assert.Equal(package, cipher.DecryptAll(stream));
	}

	[Fact]
	public void BiffTextTakesOneAndTwoByteCharacters()
	{
		EscapedNameBuffer text = default(EscapedNameBuffer);
		// This takes two one-byte characters from offset 1: 'A' and 0xE9, which reads as 'é'.
		text.SetCompressed(new byte[] { 0, (byte)'A', 0xE9 }, 1, 2);
		// This appends one two-byte character, low byte first: 0x0416.
		text.AppendUnicode(new byte[] { 0x16, 0x04 }, 0, 1);
		Assert.Equal("A\u00e9\u0416", text.ToString());
		Assert.True(text.IsCompressible(0, 2));
		// IsCompressible with no range is false because U+0416 is above 255, while the first two
		// characters alone fit in one byte each.
		Assert.False(text.IsCompressible());
	}
	[Fact]
	public void Rc4CipherMatchesKnownKeystreamAndSkips()
	{
		byte[] data = Encoding.ASCII.GetBytes("Plaintext");
		new Rc4Cipher(Encoding.ASCII.GetBytes("Key")).Encrypt(data, 0, data.Length);
		Assert.Equal(Convert.FromHexString("BBF316E8D940AF0AD3"), data);
		// Skipping keystream bytes lines the cipher up with a later part of the same data.
		byte[] tail = Encoding.ASCII.GetBytes("text");
		Rc4Cipher skipped = new Rc4Cipher(Encoding.ASCII.GetBytes("Key"));
		// "Plaintext" from index 5 is "text". Skipping 5 keystream bytes makes the result match
		// the ciphertext bytes 5 to 8 computed above.
		skipped.Skip(5);
		skipped.Decrypt(tail, 0, tail.Length);
		Assert.Equal(data.AsSpan(5).ToArray(), tail);
	}

	[Fact]
	public void XorCipherDecryptUndoesEncryptFromAStreamPosition()
	{
		// The verifier is the XOR obfuscation's password hash ("test" gives CBEB).
		Assert.Equal(0xCBEB, XorPassword.GetVerifier(Encoding.ASCII.GetBytes("test"), true));
		byte[] password = Encoding.ASCII.GetBytes("abc");
		byte[] key = XorPassword.GetKeyArray(XorPassword.GetKey(password), password);
		byte[] data = Encoding.ASCII.GetBytes("records past the header");
		byte[] copy = (byte[])data.Clone();
		XorCipher cipher = new XorCipher(key);
		cipher.SetPosition(37);
		cipher.Encrypt(copy, 2, copy.Length);
		Assert.NotEqual(data, copy);
		// The key is lined up by stream position, so the same position is set again before
		// decrypting so that it undoes the encryption.
		cipher.SetPosition(37);
		cipher.Decrypt(copy, 2, copy.Length);
		Assert.Equal(data, copy);
	}

	[Fact]
	public void AnXlsKeepsTheSheetsScenarioProtection()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		// The sheet is protected with a password, then saved to a temporary .xls, reopened, and
		// deleted in the finally block.
		sheet.Protect("pw", true, true, true, false, false, false, false, false, false, false, false, false, false, false, false);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
			Assert.True(opened.ProtectContents);
			Assert.True(opened.ProtectDrawingObjects);
			Assert.True(opened.ProtectScenarios);
		}
		finally
		{
			File.Delete(path);
		}
	}
}
