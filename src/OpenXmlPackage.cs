/*
 * Reads and writes spreadsheet workbooks stored as Open XML zip packages, including packages
 * wrapped in a compound file and encrypted with a password. On load, CreateFrom opens the zip,
 * decrypting it first when given a compound file. ReadWorkbook then finds the workbook part
 * through the root officeDocument relationship and hands readers for the theme, styles, shared
 * strings and document properties to the Workbook constructor. On save, CreateForWrite opens an
 * empty zip and Save creates the workbook part and queues write jobs; each job may queue further
 * parts (sheets, drawings, charts), and the same loop drains them in first-in order. While either
 * direction runs, the workbook set points at this package through SetCurrentPackage, and a finally
 * block clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using SpreadsheetGear;

/// <summary>
/// One instance serves a single load or a single save. Lazily built helpers (blips, part context,
/// chart converter, write cache) and the per-kind part counters live for that one pass. Dispose
/// releases the zip store and the worker queue.
/// </summary>
internal class OpenXmlPackage : IDisposable
{
	/// <summary>
	/// Names of the two compound-file streams that hold an encrypted package; CreateFrom and the
	/// nested writers use the same text as literals.
	/// </summary>
	internal const string EncryptedPackageStreamName = "EncryptedPackage";
	internal const string EncryptionInfoStreamName = "EncryptionInfo";

	/// <summary>
	/// FIFO queue of parts still to be written during Save; stays null until the first
	/// AddPartWriteJob call, and jobs may add to it while it is being drained.
	/// </summary>
	private Queue<PartWriteJob> writeJobs;
	private Dictionary<Uri, ShapeFactory.Blip> blips;
	private FileFormat fileFormat;
	/// <summary>
	/// The zip store: opened for reading by CreateFrom, opened for creating by CreateForWrite, and
	/// null for the parser-only instance made by CreateReader.
	/// </summary>
	private IPackageStore zip;
	/// <summary>
	/// The stream the package came from or goes to; it is handed to every PartStream so part I/O is
	/// tied to the outer stream and the worker queue.
	/// </summary>
	private Stream packageStream;
	private 꼖 workbookSet;
	/// <summary>
	/// Taken from the calc engine at construction, so each instance holds the frame that was
	/// current when it was created.
	/// </summary>
	private CalcEngine.CompilerState compilerState;
	private Workbook workbook;
	/// <summary>
	/// Built in WriteWorkbook before any sheet job runs; GetSharedStringIndex maps indexes through
	/// it, so it must be set before sheet parts are written.
	/// </summary>
	private SharedStringTable.TableSummary sharedStringSummary;
	private WorkerQueue workerQueue;
	private Uri workbookUri;
	private SpreadsheetGear.IO.Packaging.IPackagePart workbookPart;
	/// <summary>
	/// Per-kind counters for generated part names; each New...PartUri method pre-increments its own
	/// counter, so numbering starts at 1 and kinds do not share numbers.
	/// </summary>
	private int drawingIndex;
	private int vmlDrawingIndex;
	private int chartIndex;
	private int chartExIndex;
	private int chartStyleIndex;
	private int chartColorsIndex;
	private int ctrlPropIndex;
	private int commentsIndex;
	private PartContext partContext;
	private ChartConverter chartConverter;
	/// <summary>
	/// Stack of shape registries with shapeRegistryCount as its depth; slots above the depth keep
	/// their old registry objects so a later push can reuse them.
	/// </summary>
	private ShapeRegistry[] shapeRegistries;
	private int shapeRegistryCount;
	private WriteCache writeCache;
	/// <summary>
	/// Set through SetSheetIndexMap and read by GetSheetIndex and SheetIndexMap.
	/// </summary>
	private StructList<int> sheetIndexMap;
	internal WriteState writeState;
	/// <summary>The style tables read so far, by file index (cellXfs, fonts, fills, ...).</summary>
	internal WorkbookPools StyleTables;

	/// <summary>
	/// Fixed class-id strings kept as constants; nothing in this class reads them.
	/// </summary>
	internal const string ChartClassId = "{78C0D931-6437-407d-A8EE-F0AAD7539E65}";
	internal const string ImageClassId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
	internal const string DrawingClassId = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";
	internal const string ShapeClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
	internal const string ControlClassId = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
	internal const string EmbeddedClassId = "{91240B29-F687-4F45-9708-019B960494DF}";
	/// <summary>
	/// Content-type and relationship-type strings are compared with ordinary string equality (see
	/// ReadWorkbook), so they must match the package text exactly.
	/// </summary>
	internal const string ChartContentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
	internal const string ChartExContentType = "application/vnd.ms-office.chartex+xml";
	internal const string ChartStyleContentType = "application/vnd.ms-office.chartstyle+xml";
	internal const string ChartColorStyleContentType = "application/vnd.ms-office.chartcolorstyle+xml";
	internal const string ChartShapesContentType = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
	internal const string ChartsheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
	internal const string CommentsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
	internal const string ControlPropertiesContentType = "application/vnd.ms-excel.controlproperties+xml";
	internal const string DrawingContentType = "application/vnd.openxmlformats-officedocument.drawing+xml";
	internal const string VmlDrawingContentType = "application/vnd.openxmlformats-officedocument.vmlDrawing";
	internal const string EmfContentType = "image/x-emf";
	internal const string ExternalLinkContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";
	internal const string JpegContentType = "image/jpeg";
	internal const string PngContentType = "image/png";
	internal const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";
	internal const string SharedStringsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
	internal const string StylesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
	internal const string ThemeContentType = "application/vnd.openxmlformats-officedocument.theme+xml";
	internal const string VbaProjectContentType = "application/vnd.ms-office.vbaProject";
	internal const string XmlContentType = "application/xml";
	internal const string WmfContentType = "image/x-wmf";
	internal const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
	internal const string MacroWorkbookContentType = "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
	internal const string BinaryMacroWorkbookContentType = "application/vnd.ms-excel.sheet.binary.macroEnabled.main";
	internal const string WorksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
	internal const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";
	internal const string CustomPropertiesContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";
	internal const string ChartRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
	internal const string ChartExRelationshipType = "http://schemas.microsoft.com/office/2014/relationships/chartEx";
	internal const string ChartStyleRelationshipType = "http://schemas.microsoft.com/office/2011/relationships/chartStyle";
	internal const string ChartColorStyleRelationshipType = "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle";
	internal const string ChartUserShapesRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes";
	internal const string ChartsheetRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";
	internal const string CommentsRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
	internal const string ControlPropertiesRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp";
	internal const string DrawingRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
	internal const string VmlDrawingRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
	internal const string ExternalLinkStartupRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlStartup";
	internal const string ExternalLinkPathMissingRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing";
	internal const string ExternalLinkPathRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";
	internal const string ExternalLinkLibraryRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlLibrary";
	internal const string ExternalLinkRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink";
	internal const string ImageRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
	internal const string HyperlinkRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
	internal const string OleObjectRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";
	internal const string SharedStringsRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
	internal const string StylesRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
	internal const string ThemeRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
	internal const string VbaProjectRelationshipType = "http://schemas.microsoft.com/office/2006/relationships/vbaProject";
	internal const string OfficeDocumentRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
	internal const string WorksheetRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
	internal const string CorePropertiesRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
	internal const string CustomPropertiesRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";

	/// <summary>
	/// Each member is nulled after disposal, so a second Dispose call finds nothing left to
	/// release. The package stream itself is not disposed here.
	/// </summary>
	public void Dispose()
	{
		if (zip != null)
		{
			zip.Dispose();
			zip = null;
		}
		if (workerQueue != null)
		{
			workerQueue.Dispose();
			workerQueue = null;
		}
	}

	internal WorkbookFormat Kind => WorkbookFormat.OpenXml;

	internal Workbook Workbook
	{
		get => workbook;
		set => workbook = value;
	}

	internal WorkerQueue WorkerQueue => workerQueue;

	internal SpreadsheetGear.IO.Packaging.IPackagePart WorkbookPart => workbookPart;

	internal 꼖 WorkbookSet => workbookSet;

	/// <summary>
	/// Opens an empty zip on newStream with the workbook set's culture. The package then carries
	/// the workbook and target format that Save and IsMacroEnabled read.
	/// </summary>
	internal static OpenXmlPackage CreateForWrite(Stream newStream, Workbook workbook, FileFormat fileFormat)
	{
		IPackageStore newZip = null;
		WorkerQueue queue = null;
		// If opening the zip or building the package fails, the queue and zip made so far are
		// released before the exception is rethrown, so the caller sees the original error.
		try
		{
			queue = new WorkerQueue();
			newZip = GetZipFactory().Open(newStream, FileMode.Create, FileAccess.ReadWrite, workbook.GetWorkbookSetCulture());
			return new OpenXmlPackage(newZip, workbook.workbookSet, queue, newStream)
			{
				workbook = workbook,
				fileFormat = fileFormat
			};
		}
		catch
		{
			queue?.Dispose();
			newZip?.Close();
			throw;
		}
	}

	/// <summary>
	/// Compares the first four bytes with the zip local-file signature. The array must hold at
	/// least four bytes, which is why the decrypt path checks the length first.
	/// </summary>
	internal static bool IsZip(byte[] bytes)
	{
		return bytes[0] == 0x50 && bytes[1] == 0x4b && bytes[2] == 0x03 && bytes[3] == 0x04;
	}

	/// <summary>
	/// Decrypts the EncryptedPackage stream with the key material held in the workbook set's
	/// nameCache, then opens the plain bytes as a package. Returns null when decryption produces
	/// something that is not a zip, or when CreateFrom(Stream) fails.
	/// </summary>
	internal static OpenXmlPackage CreateFrom(CompoundFile cfb, CompoundFileStream encryptionInfoStream, 꼖 workbookSet)
	{
		CompoundFileStream encryptedPackageStream = cfb.OpenStream("EncryptedPackage", 0);
		Stream unencryptedPackageStream = DecodeStandardOffice2007Encryption(encryptionInfoStream, encryptedPackageStream, workbookSet.nameCache, workbookSet);
		if (unencryptedPackageStream != null)
			return CreateFrom(unencryptedPackageStream, workbookSet);
		return null;
	}

	static void ThrowUnsupportedEncryption() => throw new IOException("Unsupported or invalid Open XML encryption.");

	/// <summary>
	/// The info stream has already been read past its version and flag fields when it gets here;
	/// the agile info object parses the remaining XML description with the shared reader settings.
	/// </summary>
	static Stream AgileDecrypt(Stream encryptionInfo, Stream encryptedPackage, PasswordKey passwords, 꼖 workbookSet)
	{
		AgileEncryptionInfo info = new AgileEncryptionInfo(encryptionInfo, ReadXmlSettings(), workbookSet.GetLocale());
		info.ReopenStream();
		AgileEncryption encryption = new AgileEncryption(info, workbookSet, passwords);
		return encryption.Decrypt(encryptedPackage);
	}

	/// <summary>
	/// Parses the EncryptionInfo stream: a version pair, then either the agile XML form or the
	/// standard binary header and verifier. It checks the password against the verifier and only
	/// then decrypts the whole package into memory. Any header value outside the accepted set
	/// throws IOException, and a wrong password throws InvalidOperationException with the locale's
	/// message.
	/// </summary>
	static Stream DecodeStandardOffice2007Encryption(Stream infoStream, Stream streamOfEncryptedData, PasswordKey passwords, 꼖 workbookSet)
	{
		// With no password given, the library's default password is tried, so files encrypted with
		// that default open without prompting.
		if (PasswordKey.IsEqual(passwords, null))
			passwords = RecordCipher.DefaultPassword;
		byte[] uintBuffer = new byte[4];
		infoStream.Read(uintBuffer, 0, 4);
		// Both version fields are little-endian 16-bit values from the first four bytes; 4.4
		// selects the agile branch, while 3.2 or 4.2 fall through to the standard layout.
		ushort majorVersion = BitConverter.ToUInt16(uintBuffer, 0);
		ushort minorVersion = BitConverter.ToUInt16(uintBuffer, 2);
		if (majorVersion == 4 && minorVersion == 4)
		{
			infoStream.Read(uintBuffer, 0, 4);
			if (BitConverter.ToUInt32(uintBuffer, 0) == 0x40) // EncryptionInfoAgileData
				return AgileDecrypt(infoStream, streamOfEncryptedData, passwords, workbookSet);
		} else if (!((majorVersion == 3 || majorVersion == 4) && minorVersion == 2))
			ThrowUnsupportedEncryption();

		// EncryptionInfoStandard
		infoStream.Read(uintBuffer, 0, 4);
		// The flags value is read once before the header and again as the header's first field;
		// both copies must be 36.
		uint reservedFlag = BitConverter.ToUInt32(uintBuffer, 0);
		if (reservedFlag != 36)
			ThrowUnsupportedEncryption();
		infoStream.Read(uintBuffer, 0, 4);
		// A header of at least 20 bytes covers the five 32-bit fields read below (offsets 0 to
		// 19). The upper bound leaves room for the 12 bytes already consumed.
		int headerSize = BitConverter.ToInt32(uintBuffer, 0);
		if (headerSize < 20 || headerSize > infoStream.Length - 12)
			ThrowUnsupportedEncryption();
		byte[] encryptionHeaderBytes = new byte[headerSize];
		infoStream.Read(encryptionHeaderBytes, 0, headerSize);
		uint encryptionHeaderFlags = BitConverter.ToUInt32(encryptionHeaderBytes, 0);
		if (reservedFlag != encryptionHeaderFlags) // the two reserved flags should be the same
			ThrowUnsupportedEncryption();
		if (BitConverter.ToUInt32(encryptionHeaderBytes, 4) != 0)
			ThrowUnsupportedEncryption(); // SHOULD be zero
		uint algId = BitConverter.ToUInt32(encryptionHeaderBytes, 8);
		// Unsigned wrap-around makes this a range test: 0x660E gives 0, 0x6610 gives 2, and 0x660D
		// wraps to 0xFFFFFFFF, so only the three listed ids pass.
		if (algId - 0x660Eu > 2)
			ThrowUnsupportedEncryption(); // AES-128, AES-192 or AES-256
		if (BitConverter.ToUInt32(encryptionHeaderBytes, 12) != 0x8004u) // AES always coupled with SHA1
			ThrowUnsupportedEncryption();
		int keyBits = BitConverter.ToInt32(encryptionHeaderBytes, 16);
		// The declared key size must agree with the algorithm id. For example, keyBits 192 passes
		// only with algId 0x660F, and any other size is rejected.
		switch (keyBits)
		{
		case 128:
			if (algId != 0x660Eu)
				ThrowUnsupportedEncryption();
			break;
		case 192:
			if (algId != 0x660Fu)
				ThrowUnsupportedEncryption();
			break;
		case 256:
			if (algId != 0x6610u)
				ThrowUnsupportedEncryption();
			break;
		default:
			ThrowUnsupportedEncryption();
			break;
		}
		// The verifier block must be exactly what remains after the header: 4-byte salt size,
		// 16-byte salt, 16-byte encrypted verifier, 4-byte hash size and 32-byte encrypted hash,
		// 72 bytes in all. The writer's 140-byte header gives a 224-byte stream.
		int remainingHeaderSize = (int)infoStream.Length - headerSize - 12;
		if (remainingHeaderSize != 72)
			ThrowUnsupportedEncryption();
		byte[] encryptionVerifierBytes = new byte[remainingHeaderSize];
		infoStream.Read(encryptionVerifierBytes, 0, remainingHeaderSize);
		if (BitConverter.ToUInt32(encryptionVerifierBytes, 0) != 16)
			ThrowUnsupportedEncryption();
		// The encrypted verifier sits at offset 20, right after the salt that starts at offset 4.
		byte[] encryptedVerifier = new byte[16];
		Array.Copy(encryptionVerifierBytes, 20, encryptedVerifier, 0, encryptedVerifier.Length);
		if (BitConverter.ToUInt32(encryptionVerifierBytes, 36) != 20)
			ThrowUnsupportedEncryption();
		// The hash is 20 bytes but is stored encrypted in 32 bytes, padded to a whole number of
		// 16-byte cipher blocks.
		byte[] encryptedVerifierHash = new byte[32];
		Array.Copy(encryptionVerifierBytes, 40, encryptedVerifierHash, 0, encryptedVerifierHash.Length);

		using (HashDigest crypto = CreateStandardOffice2007Crypto())
		{
			using AesCipher cipher = CreateCipherForStandardOffice2007Encryption(crypto, encryptionVerifierBytes, 4, passwords, keyBits, false);
			byte[] decryptedVerifier = new byte[16];
			byte[] decryptedVerifierHash = new byte[32];
			cipher.Transform(encryptedVerifier, 0, encryptedVerifier.Length, decryptedVerifier, 0);
			cipher.Transform(encryptedVerifierHash, 0, encryptedVerifierHash.Length, decryptedVerifierHash, 0);
			// Only the first 20 bytes are compared (the SHA-1 length), so the 12 padding bytes of
			// the decrypted hash are ignored. A mismatch means the password produced the wrong
			// key.
			byte[] decryptedHash = crypto.ComputeHash(decryptedVerifier);
			for (int i = 0; i < decryptedHash.Length; i++)
				if (decryptedHash[i] != decryptedVerifierHash[i])
					throw new InvalidOperationException(workbookSet.GetLocale().InvalidPasswordMessage);
			// The whole package is decrypted into one byte array, and it is accepted only if it
			// starts like a zip.
			byte[] bytes = cipher.DecryptAll(streamOfEncryptedData);
			if (bytes.Length >= 4 && IsZip(bytes))
				return new MemoryStream(bytes);
			return null;
		}
	}

	/// <summary>
	/// Standard encryption always uses SHA-1 here, both for key derivation and for the verifier
	/// hash.
	/// </summary>
	static HashDigest CreateStandardOffice2007Crypto()
	{
		return new Sha1Digest();
	}

	/// <summary>
	/// Hashes salt plus password, passes that hash with the fixed count 50000 to Iterate, then
	/// hashes the (possibly updated) 20-byte value followed by four zero bytes. The result is the
	/// 20-byte base key that the cipher builder expands.
	/// </summary>
	static byte[] DeriveKeyStandardOffice2007(HashDigest crypto, byte[] saltAndPassword)
	{
		byte[] initialHash = crypto.ComputeHash(saltAndPassword);
		crypto.Iterate(50000u, initialHash, true); // iteration count, see spec
		byte[] finalData = new byte[24];
		// Only 20 bytes are copied into the 24-byte buffer, so the last four bytes stay zero
		// before the final hash.
		ArrayUtil.Copy(initialHash, finalData, 20);
		return crypto.ComputeHash(finalData);
	}

	/// <summary>
	/// Builds an AES cipher from the password, a 16-byte salt taken at startIndex, and the key
	/// size. The reader passes the verifier block with startIndex 4; the writer passes a bare salt
	/// with startIndex 0. The encrypt flag chooses direction.
	/// </summary>
	static AesCipher CreateCipherForStandardOffice2007Encryption(HashDigest crypto, byte[] salt, int startIndex, PasswordKey passwords, int keyBits, bool encrypt)
	{
		byte[] hashFinalized = null;
		// The password bytes are only available inside the callback; the salted copy is cleared as
		// soon as the hash is taken, so no plain password buffer outlives the call.
		passwords.GetKeyData(passwordBytes =>
		{
			byte[] saltAndPassword = new byte[16 + passwordBytes.Length];
			Array.Copy(salt, startIndex, saltAndPassword, 0, 16);
			Array.Copy(passwordBytes, 0, saltAndPassword, 16, passwordBytes.Length);
			hashFinalized = DeriveKeyStandardOffice2007(crypto, saltAndPassword);
			Array.Clear(saltAndPassword, 0, saltAndPassword.Length);
		});
		byte[] blockKey = new byte[]
		{
			0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36,
			0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36,
			0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36,
			0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36, 0x36
		};
		// Only the first 20 bytes (the SHA-1 length) of each 64-byte buffer are mixed with the
		// derived hash; the rest keep their fill value.
		for (int i = 0; i < hashFinalized.Length; i++)
			blockKey[i] ^= hashFinalized[i];
		byte[] blockKeyX = new byte[]
		{
			0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C,
			0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C,
			0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C,
			0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C, 0x5C
		};
		for (int i = 0; i < hashFinalized.Length; i++)
			blockKeyX[i] ^= hashFinalized[i];
		// The two 20-byte digests are joined into 40 bytes, and the key is their first keyBits/8
		// bytes: 16 for 128 bits, 24 for 192, 32 for 256. All three fit within the 40 bytes.
		byte[] dataEncrypted = new byte[hashFinalized.Length * 2];
		byte[] hashx1 = crypto.ComputeHash(blockKey);
		byte[] hashx2 = crypto.ComputeHash(blockKeyX);
		Array.Copy(hashx1, dataEncrypted, hashx1.Length);
		Array.Copy(hashx2, 0, dataEncrypted, hashx1.Length, hashx2.Length);
		byte[] finalCryptedData = new byte[keyBits / 8];
		Array.Copy(dataEncrypted, finalCryptedData, keyBits / 8);
		return AesCipher.Create(finalCryptedData, encrypt);
	}

	/// <summary>
	/// Writes a standard-encryption info stream that the reader above accepts: version 4.2, flags
	/// 36, a 140-byte header naming AES-128 with SHA-1, and a 72-byte verifier. It returns the
	/// encrypting cipher made from the same password and salt, which is then used for the package
	/// data.
	/// </summary>
	static AesCipher WriteStandardOffice2007EncryptionInfo(Stream stream, PasswordKey passwords, MathUtil.WellRandom random)
	{
		byte[] uints = new byte[4];
		// The 16-bit fields are written as little-endian bytes, so bytes 4, 0, 2, 0 give major 4
		// and minor 2.
		uints[0] = 4; // VersionMajor
		uints[2] = 2; // VersionMinor
		stream.Write(uints, 0, 4);
		uints[0] = 36; // EncryptionHeaderFlags
		// The buffer is reused, so the byte set for the minor version must be cleared before
		// writing the 32-bit flags value.
		uints[2] = 0;
		stream.Write(uints, 0, 4); // UInt32 - 0x24
		// Only byte 0 changes here; bytes 1 to 3 are already zero, so this writes the 32-bit value
		// 140.
		uints[0] = 140; // HeaderSize
		stream.Write(uints, 0, 4); // UInt32 - 0x8C

		{ // EncryptionHeader
			const string CSPName = "Microsoft Enhanced RSA and AES Cryptographic Provider";
			byte[] headerData = new byte[140];
			headerData[0] = 36;
			// Each two-byte pair is a little-endian value: 14,102 is 0x660E and 4,128 is 0x8004,
			// the same values the reader checks at offsets 8 and 12.
			headerData[8] = 14; // AlgID = AES-128
			headerData[9] = 102;
			headerData[12] = 4; // AlgIDHash = SHA1
			headerData[13] = 128;
			headerData[16] = 128; // KeyBits
			headerData[20] = 24; // ProviderType
			// The provider name is stored as UTF-16LE from offset 32. Its 53 characters take 106
			// bytes, ending at 137, so the last two header bytes stay zero.
			for (int i = 0; i < CSPName.Length; i++)
				headerData[32 + i * 2] = (byte)CSPName[i];
			stream.Write(headerData, 0, headerData.Length);
		}

		// EncryptionVerifier
		byte[] verifier = new byte[72];
		using (HashDigest crypto = CreateStandardOffice2007Crypto())
		{
			verifier[0] = 16; // SaltSize - 16 random bytes of salt
			// Both salt and verifier come from the system cryptographic random generator, so each
			// save gets a new salt and verifier.
			byte[] salt = RandomNumberGenerator.GetBytes(16);
			Array.Copy(salt, 0, verifier, 4, 16);
			byte[] verifierBytes = RandomNumberGenerator.GetBytes(16);
			// The 20-byte SHA-1 hash is copied into a 32-byte zero-filled buffer, so encryption
			// sees two whole 16-byte blocks, matching the 32 bytes the reader decrypts.
			byte[] verifierHash = new byte[32]; // verifier hash (SHA1 is 20 bytes so we have to pad to 32)
			AesCipher encryptor = CreateCipherForStandardOffice2007Encryption(crypto, salt, 0, passwords, 128, true);
			byte[] verifierBytesEncrypted = new byte[16];
			byte[] verifierHashEncrypted = new byte[32];
			byte[] realHash = crypto.ComputeHash(verifierBytes);
			Array.Copy(realHash, 0, verifierHash, 0, realHash.Length);
			encryptor.Transform(verifierBytes, 0, verifierBytes.Length, verifierBytesEncrypted, 0);
			encryptor.Transform(verifierHash, 0, verifierHash.Length, verifierHashEncrypted, 0);
			Array.Copy(verifierBytesEncrypted, 0, verifier, 20, 16);
			verifier[36] = 20; // write verifier hash size = SHA1 length = 20 bytes
			Array.Copy(verifierHashEncrypted, 0, verifier, 40, 32);
			stream.Write(verifier, 0, verifier.Length);
			// The digest is disposed when this block ends, but the returned cipher stays open and
			// is owned by the caller.
			return encryptor;
		}
	}

	/// <summary>
	/// Unlike CreateForWrite, any failure here is swallowed: the partial queue and zip are released
	/// and null is returned. Callers therefore treat null as "not a readable package" rather than
	/// expecting an exception.
	/// </summary>
	internal static OpenXmlPackage CreateFrom(Stream stream, 꼖 workbookSet)
	{
		IPackageStore newZip = null;
		WorkerQueue queue = null;
		try
		{
			queue = new WorkerQueue();
			newZip = GetZipFactory().Open(stream, FileMode.Open, FileAccess.Read, workbookSet.GetLocale());
			return new OpenXmlPackage(newZip, workbookSet, queue, stream);
		}
		catch
		{
			queue?.Dispose();
			newZip?.Close();
			return null;
		}
	}

	internal static StyleElementReader CreateReader(string xml, Workbook workbook)
	{
		// Builds a package with no zip, queue or stream, so the reader can parse a loose XML
		// string against the workbook. Only members that do not touch the zip can be used on it.
		return new StyleElementReader(new OpenXmlPackage(null, workbook.workbookSet, null, null) { workbook = workbook }, xml);
	}

	internal SpreadsheetGear.IO.Packaging.IPackagePart GetPart(Uri uri)
	{
		return zip.GetPart(uri);
	}

	/// <summary>
	/// Resolves the root officeDocument relationship against "/" to find the workbook part. When
	/// there is no such relationship, workbookPart stays null and ReadWorkbook reports a corrupt
	/// document.
	/// </summary>
	internal void Init()
	{
		SpreadsheetGear.IO.Packaging.IPackageRelationship officeDocumentRelationship = zip.GetRelationship(OfficeDocumentRelationshipType);
		if (officeDocumentRelationship != null)
		{
			workbookUri = zip.CombineUri(new Uri("/", UriKind.Relative), officeDocumentRelationship.TargetUri);
			workbookPart = zip.GetPart(workbookUri);
		}
	}

	internal Workbook ReadWorkbook(꼖 workbookSet, string fileName, bool readMacros)
	{
		Init();
		if (workbookPart != null)
		{
			bool isMacroEnabled = false;
			// Because of short-circuit evaluation, isMacroEnabled is assigned only when the plain
			// workbook type does not match, so it is true only for the macro-enabled type. The
			// binary macro type matches neither and ends in MissingPart.
			if (workbookPart.ContentType == WorkbookContentType || (isMacroEnabled = workbookPart.ContentType == MacroWorkbookContentType))
			{
				StyleElementReader theme = OpenRelatedReader(workbookPart, ThemeRelationshipType);
				StyleElementReader styles = OpenRelatedReader(workbookPart, StylesRelationshipType);
				StyleElementReader sharedStrings = OpenRelatedReader(workbookPart, SharedStringsRelationshipType);
				StyleElementReader core = OpenRootReader(CorePropertiesRelationshipType);
				StyleElementReader custom = OpenRootReader(CustomPropertiesRelationshipType);
				Stream vbaProject = null;
				// If the set is not reading VBA, the macro project is not opened and readMacros is
				// forced off, so the workbook is built without macros.
				if (isMacroEnabled)
				{
					if (workbookSet.ReadVBA)
						vbaProject = OpenRelatedStream(workbookPart, VbaProjectRelationshipType);
					else
						readMacros = false;
				}
				StyleElementReader workbookReader = OpenReader(workbookPart);
				// As while the package is written (Save): its formulas' text names other books by
				// their links' numbers ("[1]Sheet1!A1", ParsedReference).
				workbookSet.SetCurrentPackage(this);
				try
				{
					return new Workbook(workbookSet, fileName, readMacros, workbookReader, theme, styles, sharedStrings, core, custom, vbaProject, isMacroEnabled);
				}
				finally
				{
					workbookSet.SetCurrentPackage(null);
					theme?.Dispose();
					styles?.Dispose();
					sharedStrings?.Dispose();
					core?.Dispose();
					custom?.Dispose();
					workbookReader?.Dispose();
				}
			}
		}
		// MissingPart always throws, so the return below is never reached; it exists because the
		// method must return on every path.
		MissingPart();
		return null;
	}

	/// <summary>
	/// A missing relationship is optional and gives null, but a relationship whose target part is
	/// absent is treated as corruption and throws.
	/// </summary>
	internal Stream OpenRelatedStream(SpreadsheetGear.IO.Packaging.IPackagePart part, string relationshipType)
	{
		SpreadsheetGear.IO.Packaging.IPackageRelationship relationship = part.GetRelationshipByType(relationshipType);
		if (relationship != null)
		{
			Uri partUri = zip.CombineUri(part.Uri, relationship.TargetUri);
			part = zip.GetPart(partUri);
			if (part != null)
				return part.GetStreamReader();
			MissingPart();
		}
		return null;
	}

	/// <summary>
	/// Same rule as OpenRelatedStream: no relationship gives null, while a relationship pointing at
	/// a missing part throws inside OpenReader.
	/// </summary>
	internal StyleElementReader OpenRelatedReader(SpreadsheetGear.IO.Packaging.IPackagePart part, string relationshipType)
	{
		SpreadsheetGear.IO.Packaging.IPackageRelationship relationship = part.GetRelationshipByType(relationshipType);
		if (relationship != null)
		{
			Uri partUri = zip.CombineUri(part.Uri, relationship.TargetUri);
			return OpenReader(zip.GetPart(partUri));
		}
		return null;
	}

	/// <summary>
	/// Resolves package-level relationships against the root "/" instead of a part's URI; used for
	/// the core and custom property parts.
	/// </summary>
	internal StyleElementReader OpenRootReader(string relationshipType)
	{
		SpreadsheetGear.IO.Packaging.IPackageRelationship relationship = zip.GetRelationship(relationshipType);
		if (relationship != null)
		{
			Uri partUri = zip.CombineUri(new Uri("/", UriKind.Relative), relationship.TargetUri);
			return OpenReader(zip.GetPart(partUri));
		}
		return null;
	}

	/// <summary>
	/// Each reader gets its own PartStream bound to the worker queue and the outer package stream.
	/// A null part always throws, so callers that return the result never see null for a present
	/// relationship.
	/// </summary>
	internal StyleElementReader OpenReader(SpreadsheetGear.IO.Packaging.IPackagePart part)
	{
		if (part != null)
		{
			Stream stream = new PartStream(part.GetStreamReader(), false, workerQueue, packageStream);
			return new StyleElementReader(this, part, stream);
		}
		MissingPart();
		return null;
	}

	internal Uri ResolveUri(Uri baseUri, Uri target)
	{
		return zip.CombineUri(baseUri, target);
	}

	/// <summary>
	/// GetRelationship is used here instead of GetRelationshipByType, so the relationship is treated as
	/// required.
	/// </summary>
	internal StyleElementReader OpenRequiredRelatedReader(SpreadsheetGear.IO.Packaging.IPackagePart part, string relationshipType, out SpreadsheetGear.IO.Packaging.IPackagePart relatedPart)
	{
		// The target is combined with the source part's URI, so relative targets such as
		// "../drawings/drawing1.xml" resolve from the sheet's folder.
		SpreadsheetGear.IO.Packaging.IPackageRelationship relationship = part.GetRelationship(relationshipType);
		Uri partUri = zip.CombineUri(part.Uri, relationship.TargetUri);
		// relatedPart is assigned before OpenReader runs, so the out value is set even when the
		// part is missing and OpenReader throws.
		relatedPart = zip.GetPart(partUri);
		return OpenReader(relatedPart);
	}

	internal DrawingPartReader OpenRelatedDrawingReader(SpreadsheetGear.IO.Packaging.IPackagePart part, string relationshipType, out SpreadsheetGear.IO.Packaging.IPackagePart relatedPart)
	{
		// Same resolution as OpenRequiredRelatedReader, but it returns a drawing reader;
		// relatedPart receives the resolved part or null just before a missing part throws.
		SpreadsheetGear.IO.Packaging.IPackageRelationship relationship = part.GetRelationship(relationshipType);
		Uri partUri = zip.CombineUri(part.Uri, relationship.TargetUri);
		part = zip.GetPart(partUri);
		relatedPart = part;
		if (part != null)
		{
			Stream stream = new PartStream(part.GetStreamReader(), false, workerQueue, packageStream);
			return new DrawingPartReader(this, part, stream);
		}
		MissingPart();
		return null;
	}

	internal SpreadsheetGear.IO.Packaging.IPackageRelationship GetRelationship(SpreadsheetGear.IO.Packaging.IPackagePart part, string relationshipType)
	{
		return part.GetRelationship(relationshipType);
	}

	internal int GetSheetIndex(int index)
	{
		// Translates an index through the map installed by SetSheetIndexMap; it must be called
		// only after that map is set.
		return sheetIndexMap.GetItem(index);
	}

	/// <summary>
	/// Throws a generic corrupt-document IOException; used wherever a required part or relationship
	/// target cannot be found.
	/// </summary>
	internal void MissingPart() { throw new IOException("Corrupt OpenXML document."); }
	/// <summary>
	/// Notes that the reader met content it drops (a chart part with no chart, a picture with no
	/// object); the load goes on.
	/// </summary>
	internal void NoteDroppedContent() { hasDroppedContent = true; }
	private bool hasDroppedContent;
	internal void UnsupportedPart(string msg) { throw new IOException(msg); }
	internal void UnsupportedDocumentType() { throw new IOException("Unsupported OpenXML document."); }

	/// <summary>
	/// Creates a part at a root-relative path and its package relationship, taking the relationship
	/// id from the shared counter. Save passes its own counter, so root ids are numbered in the
	/// order parts are added.
	/// </summary>
	private SpreadsheetGear.IO.Packaging.IPackagePart AddRootPart(string folderPath, string relationshipType, string contentType, ref int partIndex)
	{
		Uri partUri = zip.ResolveUri(new Uri(folderPath, UriKind.Relative));
		zip.CreateRelationship(partUri, relationshipType, FormatRelationshipId(ref partIndex));
		return zip.CreatePart(partUri, contentType);
	}

	/// <summary>
	/// Writes the whole workbook into the zip. The workbook relationship always takes id 1; core
	/// and custom properties follow only when present. The workbook part job is queued last among
	/// these, and the sheets, theme and styles it adds are drained by the same loop. The zip is
	/// closed only when every job succeeds.
	/// </summary>
	internal void Save()
	{
		workbookSet.SetCurrentPackage(this);
		try
		{
			workbook.BeginWrite(this);
			workbookUri = zip.ResolveUri(new Uri(xlDir + "workbook.xml", UriKind.Relative));
			int count = 0;
			// count starts at 0 and is pre-incremented, so the workbook relationship gets id
			// number 1; core properties then get 2, and custom properties get 3, or 2 when there
			// are no core properties.
			zip.CreateRelationship(workbookUri, OfficeDocumentRelationshipType, FormatRelationshipId(ref count));
			workbookPart = zip.CreatePart(workbookUri, IsMacroEnabled ? MacroWorkbookContentType : WorkbookContentType);
			if (workbook.HasCoreProperties(true, false))
				AddPartWriteJob(AddRootPart("docProps/core.xml", CorePropertiesRelationshipType, CorePropertiesContentType, ref count), new Action<XmlPartWriter>(WriteCoreProperties));
			if (workbook.GetCustomDocumentProperties().LoadedCount > 0)
				AddPartWriteJob(AddRootPart("docProps/custom.xml", CustomPropertiesRelationshipType, CustomPropertiesContentType, ref count), new Action<XmlPartWriter>(WriteCustomProperties));
			AddPartWriteJob(workbookPart, new Action<XmlPartWriter>(WriteWorkbook));

			// Jobs can queue more jobs while running (WriteWorkbook queues one per sheet), so the
			// loop re-tests Count instead of iterating a snapshot. The queue is never null here
			// because the workbook job was just added.
			while (writeJobs.Count != 0)
				writeJobs.Dequeue().Write(this);
			zip.Close();
		}
		finally
		{
			workbook.EndWrite();
			workbookSet.SetCurrentPackage(null);
			workbookSet.SetCurrentAreaReference(null);
		}
	}

	/// <summary>
	/// The relative path goes straight to the zip, unlike AddRootPart, which first resolves it
	/// through zip.ResolveUri.
	/// </summary>
	internal SpreadsheetGear.IO.Packaging.IPackagePart CreatePart(string folderPath, string contentType)
	{
		return zip.CreatePart(new Uri(folderPath, UriKind.Relative), contentType);
	}

	/// <summary>
	/// The three overloads differ only in the writer the callback receives: an XML part writer, a
	/// VML shape writer without XML declaration, or the raw part stream.
	/// </summary>
	internal void AddPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart packagePart, Action<XmlPartWriter> xmlWrite)
	{
		writeJobs ??= new Queue<PartWriteJob>(1);
		writeJobs.Enqueue(new XmlPartWriteJob(packagePart, xmlWrite));
	}

	internal void AddPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart packagePart, Action<VmlShapeWriter> writeDrawing)
	{
		writeJobs ??= new Queue<PartWriteJob>(1);
		writeJobs.Enqueue(new XmlWriterPartWriteJob(packagePart, writeDrawing));
	}

	internal void AddPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart packagePart, Action<Stream> streamWrite)
	{
		writeJobs ??= new Queue<PartWriteJob>(1);
		writeJobs.Enqueue(new StreamPartWriteJob(packagePart, streamWrite));
	}

	/// <summary>
	/// The related part and its relationship, with the given id, are created now; only the content
	/// is deferred to the queued job. The relationship therefore exists before the workbook element
	/// that refers to it is written.
	/// </summary>
	internal void AddPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart packagePart, string folderPath, string relationshipType, string contentType, string relationshipId, Action<XmlPartWriter> xmlWrite)
	{
		SpreadsheetGear.IO.Packaging.IPackagePart createdPart = packagePart.CreateRelatedPart(folderPath, relationshipType, contentType, relationshipId);
		AddPartWriteJob(createdPart, xmlWrite);
	}

	internal void AddPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart packagePart, string folderPath, string relationshipType, string contentType, string relationshipId, Action<VmlShapeWriter> writeDrawing)
	{
		SpreadsheetGear.IO.Packaging.IPackagePart createdPart = packagePart.CreateRelatedPart(folderPath, relationshipType, contentType, relationshipId);
		AddPartWriteJob(createdPart, writeDrawing);
	}

	internal void AddPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart packagePart, string folderPath, string relationshipType, string contentType, string relationshipId, Action<Stream> streamWrite)
	{
		SpreadsheetGear.IO.Packaging.IPackagePart createdPart = packagePart.CreateRelatedPart(folderPath, relationshipType, contentType, relationshipId);
		AddPartWriteJob(createdPart, streamWrite);
	}

	/// <summary>
	/// SpreadsheetGear.IO.Packaging.IPackageRelationship ids are 1-based; index 0 becomes id 1.
	/// </summary>
	internal string FormatRelationshipId(int i)
	{
		return XmlPartWriter.FormatRelationshipId(i + 1);
	}

	/// <summary>
	/// Pre-increments the caller's counter and formats the new value, so a counter at 0 yields id 1
	/// and is left at 1 for the next call.
	/// </summary>
	internal string FormatRelationshipId(ref int count)
	{
		return XmlPartWriter.FormatRelationshipId(++count);
	}

	private OpenXmlPackage(IPackageStore zip, 꼖 workbookSet, WorkerQueue workerQueue, Stream stream)
	{
		this.zip = zip;
		this.workbookSet = workbookSet;
		// The compiler frame is captured here even for the parser-only instance from CreateReader,
		// so a workbook set with a calc engine is required in every case.
		this.compilerState = workbookSet.calcEngine.GetFrame();
		this.workerQueue = workerQueue;
		this.packageStream = stream;
	}

	private static ZipFactory GetZipFactory()
	{
		return ZipFactory.Instance;
	}

	/// <summary>
	/// Created on first access and kept for the rest of the load or save, keyed by part URI.
	/// </summary>
	internal Dictionary<Uri, ShapeFactory.Blip> Blips
	{
		get
		{
			if (blips == null)
				blips = new Dictionary<Uri, ShapeFactory.Blip>();
			return blips;
		}
	}

	internal FileFormat FileFormat => fileFormat;

	/// <summary>
	/// Derived only from the format given to CreateForWrite, so on a read package it is false
	/// unless the format field was set.
	/// </summary>
	internal bool IsMacroEnabled => fileFormat == SpreadsheetGear.FileFormat.OpenXMLWorkbookMacroEnabled;

	internal int GetSharedStringIndex(int index)
	{
		return sharedStringSummary.Map(index);
	}

	internal PartContext PartContext
	{
		get
		{
			if (partContext == null)
				partContext = new PartContext();
			return partContext;
		}
	}

	/// <summary>
	/// Tests for an existing context without creating one, unlike the PartContext property.
	/// </summary>
	internal bool HasPartContext => partContext != null;

	internal ChartConverter ChartConverter
	{
		get
		{
			if (chartConverter == null)
				chartConverter = new ChartConverter();
			return chartConverter;
		}
	}

	/// <summary>
	/// Returns the top of the registry stack, or null when the stack is empty or was never
	/// allocated.
	/// </summary>
	internal ShapeRegistry CurrentShapeRegistry
	{
		get
		{
			if (shapeRegistries != null)
			{
				int index = shapeRegistryCount - 1;
				if (index >= 0 && index < shapeRegistries.Length)
					return shapeRegistries[index];
			}
			return null;
		}
	}

	/// <summary>
	/// Pushing the handle that is already on top is ignored, so repeated pushes for one collection
	/// keep a single entry that one pop removes. Capacity doubles with a minimum of 2 (0, 2, 4, 8),
	/// and slots keep their registry objects after a pop so later pushes reuse them.
	/// </summary>
	internal void PushShapeRegistry(ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle handle)
	{
		ShapeRegistry registry = CurrentShapeRegistry;
		if (registry != null && ReferenceEquals(registry.GetClientHandle(), handle))
			return;
		if (shapeRegistries == null || shapeRegistryCount == shapeRegistries.Length)
		{
			ShapeRegistry[] grown = new ShapeRegistry[Math.Max(2, shapeRegistryCount * 2)];
			if (shapeRegistryCount != 0)
				ArrayUtil.Copy(shapeRegistries, grown, shapeRegistryCount);
			shapeRegistries = grown;
		}
		int index = shapeRegistryCount++;
		registry = shapeRegistries[index];
		if (registry == null)
		{
			registry = new ShapeRegistry();
			shapeRegistries[index] = registry;
		}
		registry.SetClientHandle(handle);
	}

	/// <summary>
	/// Pops only when the top registry belongs to this handle; a pop for any other handle leaves
	/// the stack unchanged. The popped registry drops its handle but stays in its slot for reuse.
	/// </summary>
	internal void PopShapeRegistry(ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle handle)
	{
		ShapeRegistry registry = CurrentShapeRegistry;
		if (registry != null && ReferenceEquals(registry.GetClientHandle(), handle))
		{
			registry.SetClientHandle(null);
			shapeRegistryCount--;
		}
	}

	internal WriteCache WriteCache
	{
		get
		{
			if (writeCache == null)
				writeCache = new WriteCache();
			return writeCache;
		}
	}

	/// <summary>
	/// Each generator pre-increments its own counter, so the first comments part is
	/// "xl/comments1.xml" and the second "xl/comments2.xml", independent of the other part kinds.
	/// </summary>
	internal string NewCommentsPartUri()
	{
		return xlDir + "comments" + (++commentsIndex).ToString() + ".xml";
	}
	internal string NewControlPropertiesPartUri()
	{
		return xlDir + "ctrlProps/ctrlProp" + (++ctrlPropIndex).ToString() + ".xml";
	}
	/// <summary>
	/// The name comes from drawingIndex alone; the argument does not change it.
	/// </summary>
	internal string NewDrawingPartUri(int i)
	{
		return xlDir + "drawings/drawing" + (++drawingIndex).ToString() + ".xml";
	}
	internal string NewVmlDrawingPartUri()
	{
		return xlDir + "drawings/vmlDrawing" + (++vmlDrawingIndex).ToString() + ".vml";
	}
	internal string NewChartPartUri()
	{
		return xlDir + "charts/chart" + (++chartIndex).ToString() + ".xml";
	}
	internal string NewChartExPartUri()
	{
		return xlDir + "charts/chartEx" + (++chartExIndex).ToString() + ".xml";
	}
	internal string NewChartStylePartUri()
	{
		return xlDir + "charts/style" + (++chartStyleIndex).ToString() + ".xml";
	}
	internal string NewChartColorsPartUri()
	{
		return xlDir + "charts/colors" + (++chartColorsIndex).ToString() + ".xml";
	}

	internal StructList<int> SheetIndexMap => sheetIndexMap;

	internal void SetSheetIndexMap(StructList<int> map)
	{
		sheetIndexMap = map;
	}

	static string GetUri(NameTable nt, string stringToAdd)
	{
		return nt.Add(stringToAdd);
	}

	/// <summary>
	/// Adds every namespace used by the readers to one NameTable, so the parsed names are atomized
	/// and can be compared by reference. Several constants hold the same text, and the table
	/// returns one instance for all of them.
	/// </summary>
	internal static XmlReaderSettings ReadXmlSettings()
	{
		NameTable nt = new NameTable();
		GetUri(nt, ChartNamespace);
		GetUri(nt, ChartExNamespace);
		GetUri(nt, ChartDrawingNamespace);
		GetUri(nt, SpreadsheetNamespace);
		GetUri(nt, DrawingNamespace);
		GetUri(nt, EncryptionNamespace);
		GetUri(nt, X14Namespace);
		GetUri(nt, A14Namespace);
		GetUri(nt, XmNamespace);
		GetUri(nt, WorkbookNamespace);
		GetUri(nt, MarkupCompatibilityNamespace);
		GetUri(nt, RelationshipsNamespace);
		GetUri(nt, ContentTypesNamespace);
		GetUri(nt, PackageRelationshipsNamespace);
		GetUri(nt, PasswordKeyEncryptorNamespace);
		GetUri(nt, SharedStringsNamespace);
		GetUri(nt, SpreadsheetDrawingNamespace);
		GetUri(nt, StylesNamespace);
		GetUri(nt, ThemeNamespace);
		GetUri(nt, CommentsNamespace);
		GetUri(nt, WorksheetNamespace);
		GetUri(nt, DocPropsVTypesNamespace);
		GetUri(nt, CorePropertiesNamespace);
		GetUri(nt, DcNamespace);
		GetUri(nt, DcTermsNamespace);
		GetUri(nt, DcmiTypeNamespace);
		GetUri(nt, XsiNamespace);
		GetUri(nt, CustomPropertiesNamespace);
		GetUri(nt, DrawingPartReader.VmlNamespaceUri);
		GetUri(nt, DrawingPartReader.OfficeNamespaceUri);
		GetUri(nt, DrawingPartReader.ExcelNamespaceUri);
		return new XmlReaderSettings { NameTable = nt };
	}

	/// <summary>
	/// Folder prefix for all workbook parts written by Save and the New...PartUri methods.
	/// </summary>
	internal static readonly string xlDir = "xl/";
	internal static readonly string ChartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";
	internal static readonly string ChartExNamespace = "http://schemas.microsoft.com/office/drawing/2014/chartex";
	internal static readonly string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string ChartDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";
	internal static readonly string ChartEx2015Namespace = "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex";
	internal static readonly string ChartEx201510Namespace = "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex";
	internal static readonly string ChartEx2016Namespace = "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex";
	internal static readonly string SpreadsheetNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string DrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
	internal static readonly string EncryptionNamespace = "http://schemas.microsoft.com/office/2006/encryption";
	internal static readonly string X14Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
	internal static readonly string X14AcNamespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac";
	internal static readonly string A14Namespace = "http://schemas.microsoft.com/office/drawing/2010/main";
	internal static readonly string XmNamespace = "http://schemas.microsoft.com/office/excel/2006/main";
	internal static readonly string WorkbookNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";
	internal static readonly string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
	internal static readonly string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";
	internal static readonly string PackageRelationshipsNamespace = "http://schemas.openxmlformats.org/package/2006/relationships";
	internal static readonly string PasswordKeyEncryptorNamespace = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
	internal static readonly string SharedStringsNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
	internal static readonly string StylesNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string ThemeNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
	internal static readonly string CommentsNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string WorksheetNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string DocPropsVTypesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
	internal static readonly string CorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
	internal static readonly string DcNamespace = "http://purl.org/dc/elements/1.1/";
	internal static readonly string DcTermsNamespace = "http://purl.org/dc/terms/";
	internal static readonly string DcmiTypeNamespace = "http://purl.org/dc/dcmitype/";
	internal static readonly string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
	internal static readonly string CustomPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
	/// <summary>
	/// Namespace groups passed together to readers and writers.
	/// </summary>
	internal static readonly string[] ExtensionNamespaces = new string[] { X14Namespace, XmNamespace };
	internal static readonly string[] CommentsExtensionNamespaces = new string[] { CommentsNamespace, X14Namespace, XmNamespace };
	internal static readonly string[] WorksheetNamespaces = new string[] { WorksheetNamespace, MarkupCompatibilityNamespace };
	internal static readonly string[] DrawingCompatibilityNamespaces = new string[] { SpreadsheetDrawingNamespace, ChartDrawingNamespace, MarkupCompatibilityNamespace };
	internal static readonly string[] DrawingNamespaces = new string[] { SpreadsheetDrawingNamespace, DrawingNamespace, ChartDrawingNamespace };
	internal static readonly string[] ShapeNamespaces = new string[] { SpreadsheetDrawingNamespace, ChartDrawingNamespace };

	private void WriteCoreProperties(XmlPartWriter writer)
	{
		workbook.WriteCoreProperties(writer);
	}

	private void WriteCustomProperties(XmlPartWriter writer)
	{
		workbook.WriteCustomProperties(writer);
	}

	/// <summary>
	/// Sheets use relationship ids 1 to N through FormatRelationshipId(i), so the writer's next id
	/// starts at N+1 for theme, styles and the rest. With three sheets, the sheets take ids 1 to 3
	/// and the theme gets the next id the writer hands out.
	/// </summary>
	private void WriteWorkbook(XmlPartWriter writer)
	{
		writer.SetNextRelationshipId(workbook.GetSheetCountInternal() + 1);
		writer.WriteRelatedPart(workbookPart, xlDir + "theme/theme1.xml", ThemeRelationshipType, ThemeContentType, new Action<XmlPartWriter>(workbook.WriteTheme));
		writer.WriteRelatedPart(workbookPart, xlDir + "styles.xml", StylesRelationshipType, StylesContentType, new Action<XmlPartWriter>(workbook.WriteStyles));
		// Built here, before any sheet job runs, because sheet writers map string indexes through
		// it; when its count is zero no shared-strings part is written.
		sharedStringSummary = workbook.GetExternalLinksInternal().CreateIndexMap();
		if (sharedStringSummary.Count != 0)
			writer.WriteRelatedPart(workbookPart, xlDir + "sharedStrings.xml", SharedStringsRelationshipType, SharedStringsContentType, new Action<XmlPartWriter>(WriteSharedStrings));
		// The VBA binary is written only when the target format is macro-enabled and the workbook
		// has a project, so saving a macro book as a plain workbook drops it.
		if (IsMacroEnabled && workbook.HasVbaProject())
			writer.WriteRelatedPart(workbookPart, xlDir + "vbaProject.bin", VbaProjectRelationshipType, VbaProjectContentType, new Action<Stream>(workbook.WriteVbaProject));
		int worksheetCount = 0;
		int chartSheetCount = 0;
		// Worksheets and chart sheets are numbered separately, while the relationship id follows
		// the sheet's position. For sheets [worksheet, VBA module, chart], the worksheet is
		// worksheets/sheet1.xml with id 1, the module is skipped, and the chart is
		// chartsheets/sheet1.xml with id 3.
		for (int i = 0; i < workbook.GetSheetCountInternal(); i++)
		{
			string folder;
			int number;
			string relationshipType, contentType;
			Action<XmlPartWriter> write;
			switch (workbook.GetSheet(i).Type)
			{
			case SheetType.VisualBasicModule:
				continue;
			case SheetType.Chart:
				folder = "chartsheets/sheet";
				number = ++chartSheetCount;
				relationshipType = ChartsheetRelationshipType;
				contentType = ChartsheetContentType;
				write = new Action<XmlPartWriter>(workbook.GetSheet(i).writeChartsheet);
				break;
			default:
				folder = "worksheets/sheet";
				number = ++worksheetCount;
				relationshipType = WorksheetRelationshipType;
				contentType = WorksheetContentType;
				write = new Action<XmlPartWriter>(workbook.GetSheet(i).writeWorksheet);
				break;
			}
			// The sheet part is only queued here; its content is written after this method
			// returns, when Save's loop reaches it.
			AddPartWriteJob(workbookPart, xlDir + folder + number.ToString() + ".xml", relationshipType, contentType, FormatRelationshipId(i), write);
		}
		// The workbook element is written after all sheet relationships exist, so it can refer to
		// them by id.
		workbook.WriteWorkbookElement(writer);
	}

	void WriteSharedStrings(XmlPartWriter writer)
	{
		workbook.GetExternalLinksInternal().Save(writer, sharedStringSummary);
	}

	/// <summary>
	/// Produces a standard-encrypted compound file around a finished package. Start lays out the
	/// compound file, writes the encryption info and opens the encrypting stream. Write then emits
	/// the length prefix, the encrypted data and padding, and releases everything.
	/// </summary>
	internal class EncryptedPackageWriter : IDisposableObject
	{
		private 꼖 workbookSet;
		private CalcEngine.CompilerState compilerState;
		private Stream output;
		private PasswordKey passwords;
		private CompoundFile compoundFile;
		private Stream encryptingStream;
		private CompoundFileStream encryptedPackageStream;
		private CompoundFileStream encryptionInfoStream;
		/// <summary>
		/// Read without the lock in Run as a quick test; Start tests it again under the lock before
		/// doing any work.
		/// </summary>
		private volatile bool started;
		private AesCipher cipher;
		private Exception startException;

		internal EncryptedPackageWriter(꼖 workbookSet, Stream output, PasswordKey passwords)
		{
			this.workbookSet = workbookSet;
			this.compilerState = workbookSet.calcEngine.GetFrame();
			this.output = output;
			this.passwords = passwords;
		}

		internal void Start(bool throwOnError)
		{
			// The lock makes Start run its setup at most once. started is set before the work, so
			// a failed first attempt is not retried: a later call rethrows the stored exception
			// instead.
			lock (this)
			{
				if (!started)
				{
					try
					{
						started = true;
						compoundFile = CompoundFile.Create(output);
						encryptionInfoStream = compoundFile.CreateStream("EncryptionInfo", 0);
						encryptedPackageStream = compoundFile.CreateStream("EncryptedPackage", 0);
						cipher = WriteStandardOffice2007EncryptionInfo(encryptionInfoStream, passwords, compilerState.state.random);
						encryptionInfoStream.Close();
						encryptingStream = cipher.CreateEncryptingStream(encryptedPackageStream);
						return;
					}
					catch (Exception ex)
					{
						// When called with throwOnError false, the failure is kept and surfaces
						// from the next Start call, such as the one at the top of Write.
						if (throwOnError)
							throw;
						startException = ex;
						return;
					}
				}
				if (startException != null)
					throw startException;
			}
		}

		/// <summary>
		/// Writes the plain package length as an 8-byte prefix before the encrypted bytes, then
		/// pads the encrypted data with zeros to a 16-byte boundary. For length 1000, 1000 % 16 is
		/// 8, so 8 zero bytes follow; for 1024 the result is 16 and nothing is added.
		/// </summary>
		internal void Write(SeekableStream package)
		{
			try
			{
				Start(true);
				byte[] sizeBytes = BitConverter.GetBytes(package.Length);
				// BitConverter.GetBytes on a long yields exactly 8 bytes in the machine's byte
				// order, and they are written to the package stream directly, not through the
				// cipher.
				encryptedPackageStream.Write(sizeBytes, 0, 8);
				long length = package.Length;
				package.WriteTo(encryptingStream, true);
				int padding = 16 - (int)(length % 16L);
				if (padding < 16)
				{
					for (; padding > 0; padding--)
						encryptingStream.WriteByte(0);
				}
			}
			finally
			{
				encryptingStream?.Dispose();
				cipher?.Dispose();
				compoundFile.Release();
			}
		}

		/// <summary>
		/// Begins the setup without throwing if it has not started yet; any error is stored for the
		/// later Write call to raise.
		/// </summary>
		void IDisposableObject.Run()
		{
			if (!started)
				Start(false);
		}
	}

	/// <summary>
	/// Agile counterpart of the writer above. Open returns a stream the caller writes the plain
	/// package into, and Close fills in the length prefix and the encryption info. Open must come
	/// before Close.
	/// </summary>
	internal class EncryptedPackageOutput
	{
		private Stream output;
		private AgileEncryption encryption;
		private CompoundFile compoundFile;
		private CompoundFileStream encryptedPackageStream;
		private CompoundFileStream encryptionInfoStream;
		private AgileEncryption.EncryptedStream encryptedStream;

		internal EncryptedPackageOutput(MathUtil.WellRandom random, Stream output, PasswordKey passwords, AgileEncryption encryption)
		{
			this.output = output;
			this.encryption = encryption;
			// The encryption is initialized with the random source at construction, before Open
			// makes any stream.
			encryption.Initialize(random);
		}

		internal Stream Open()
		{
			compoundFile = CompoundFile.Create(output);
			encryptionInfoStream = compoundFile.CreateStream("EncryptionInfo", 0);
			encryptedPackageStream = compoundFile.CreateStream("EncryptedPackage", 0);
			// Eight zero bytes hold the place of the length prefix; the offset stream makes the
			// encrypted data start after them.
			encryptedPackageStream.Write(new byte[8], 0, 8);
			OffsetStream packageData = new OffsetStream(encryptedPackageStream, 8L, 0L, this);
			encryptedStream = new AgileEncryption.EncryptedStream(packageData, encryption, 0L);
			return encryptedStream;
		}

		internal void Close(MathUtil.WellRandom random)
		{
			byte[] sizeBytes = new byte[8];
			// The length is taken before the encrypted stream is closed, then written over the
			// placeholder at position 0 once the data is complete.
			ArrayUtil.WriteLittleEndian(sizeBytes, 0, encryptedStream.Length);
			encryptedStream.Close();
			encryptedPackageStream.Position = 0L;
			encryptedPackageStream.Write(sizeBytes, 0, 8);
			// The info is written after the package data, and it receives the finished package
			// stream as well as the info stream.
			encryption.WriteEncryptionInfo(encryptedPackageStream, encryptionInfoStream, random);
			encryptedPackageStream.Close();
			encryptionInfoStream.Close();
			compoundFile.Release();
			// Clear runs last, after both streams are closed and the compound file is released.
			encryption.Clear();
		}
	}

	/// <summary>
	/// A queued unit of Save work: the target part is fixed when the job is made, and Write
	/// produces its content when the queue reaches it.
	/// </summary>
	private abstract class PartWriteJob
	{
		protected SpreadsheetGear.IO.Packaging.IPackagePart part;

		internal abstract void Write(OpenXmlPackage package);

		internal PartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart part)
		{
			this.part = part;
		}
	}

	private class XmlPartWriteJob : PartWriteJob
	{
		private Action<XmlPartWriter> write;

		internal XmlPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart part, Action<XmlPartWriter> write) : base(part)
		{
			this.write = write;
		}

		/// <summary>
		/// The writer is disposed, flushing all XML, before FinishCreatingStream is called, so the
		/// part is completed only with its full content. Every XML part gets a declaration before
		/// the callback writes.
		/// </summary>
		internal override void Write(OpenXmlPackage package)
		{
			Stream stream = new PartStream(part.CreateStream(), true, package.workerQueue, package.packageStream);
			XmlPartWriter writer = new XmlPartWriter(package, part, XmlWriter.Create(stream), stream, 1);
			using (writer)
			{
				writer.WriteXmlDeclaration();
				write(writer);
			}
			part.FinishCreatingStream();
		}
	}

	private class XmlWriterPartWriteJob : PartWriteJob
	{
		private Action<VmlShapeWriter> write;

		internal XmlWriterPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart part, Action<VmlShapeWriter> write) : base(part)
		{
			this.write = write;
		}

		internal override void Write(OpenXmlPackage package)
		{
			Stream stream = new PartStream(part.CreateStream(), true, package.workerQueue, package.packageStream);
			// VML parts are written without an XML declaration, so the callback controls the
			// part's first bytes.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			VmlShapeWriter writer = new VmlShapeWriter(package, part, XmlWriter.Create(stream, settings), stream, 1);
			using (writer)
			{
				write(writer);
			}
			part.FinishCreatingStream();
		}
	}

	private class StreamPartWriteJob : PartWriteJob
	{
		private Action<Stream> write;

		internal StreamPartWriteJob(SpreadsheetGear.IO.Packaging.IPackagePart part, Action<Stream> write) : base(part)
		{
			this.write = write;
		}

		/// <summary>
		/// The callback writes raw bytes straight to the part stream, with no PartStream wrapper or
		/// XML writer; the stream is closed before the part is finished.
		/// </summary>
		internal override void Write(OpenXmlPackage package)
		{
			using (Stream stream = part.CreateStream())
			{
				write(stream);
			}
			part.FinishCreatingStream();
		}
	}
}
