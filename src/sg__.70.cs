/*
 * Reads and writes spreadsheet workbooks stored as Open XML packages, including password-encrypted
 * ones wrapped in a compound storage with "EncryptionInfo" and "EncryptedPackage" streams. On
 * load, the static openers build a package over a stream, 迵 finds the workbook part, and
 * 裷(context, name, readMacros) resolves its theme, styles, shared-string and optional VBA parts
 * and builds the workbook from them. On save, 鈎 creates the workbook part and then drains a queue
 * of deferred part writes; each write may enqueue further parts. Encrypted input is checked and
 * decrypted by DecryptStandard, which hands off to DecryptAgile for one header variant. The nested
 * bo and bp classes produce encrypted output in the two layouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using rp = Root.Reports;
using SpreadsheetGear;
using SpreadsheetGear.IO.Packaging;

/// <summary>
/// One instance serves either a read or a write session: the package, stream tracker and base
/// stream are shared by every part reader and writer it creates.
/// </summary>
internal class sg_꺹 : IDisposable
{
	/// <summary>
	/// Folder prefix for every part name this class builds, so parts land under names such as
	/// "xl/workbook.xml" and "xl/charts/chart1.xml".
	/// </summary>
	internal static readonly string azq = "xl/";
	/// <summary>
	/// Several of these constants hold the same namespace string; only the names added in 裷() go
	/// into the shared name table, where equal strings collapse to one entry.
	/// </summary>
	internal static readonly string azs = "http://schemas.openxmlformats.org/drawingml/2006/chart";
	internal static readonly string azt = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string azu = "http://schemas.openxmlformats.org/drawingml/2006/main";
	internal static readonly string 餌 = "http://schemas.microsoft.com/office/2006/encryption";
	internal static readonly string 馿 = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
	internal static readonly string 驲 = "http://schemas.microsoft.com/office/excel/2006/main";
	internal static readonly string 鬥 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string 鯘 = "http://schemas.openxmlformats.org/markup-compatibility/2006";
	internal static readonly string 鲋 = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
	internal static readonly string 鴾 = "http://schemas.openxmlformats.org/package/2006/content-types";
	internal static readonly string 鷱 = "http://schemas.openxmlformats.org/package/2006/relationships";
	internal static readonly string 麤 = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
	internal static readonly string 齗 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string ꀊ = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
	internal static readonly string ꂽ = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string ꅰ = "http://schemas.openxmlformats.org/drawingml/2006/main";
	internal static readonly string ꈣ = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
	internal static readonly string ꋖ = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

	/// <summary>
	/// FIFO of deferred part writes; it stays null until the first enqueue and is drained only by
	/// 鈎.
	/// </summary>
	private Queue<PendingPart> pendingParts;
	
	/// <summary>
	/// Created on first access through 鋁, so read sessions that never ask for it allocate nothing.
	/// </summary>
	private Dictionary<Uri, sg_쳊.df> partLookup;
	
	private FileFormat fileFormat;
	
	private sg_裷 package;
	
	private Stream baseStream;
	
	private sg_樯 context;
	
	private sg_㟗.zd settings;
	
	private sg_ⅷ workbook;
	
	private sg_找.abu sharedStrings;
	
	private sg_ꖢ streamTracker;
	
	private Uri workbookUri;
	
	private IPackagePart workbookPart;
	
	/// <summary>
	/// Counter behind 雳; it is incremented before use, so the first drawing part is numbered 1.
	/// </summary>
	private int drawingCount;
	
	private int chartCount;
	
	private sg_굓 cacheA;
	
	private sg_긆 cacheB;
	
	private sg_꽬 cacheC;
	
	/// <summary>
	/// Set from outside through 裷(sg_쥋&lt;int&gt;); 裷(int) dereferences it, so the setter must run
	/// first.
	/// </summary>
	private sg_쥋<int> indexMap;

	internal xf azr;

	private sg_꺹(sg_裷 package, sg_樯 context, sg_ꖢ streamTracker, Stream baseStream)
	{
		this.package = package;
		this.context = context;
		settings = context.enn.鲋();
		this.streamTracker = streamTracker;
		this.baseStream = baseStream;
	}

	/// <summary>
	/// Each field is nulled after disposal, so a second Dispose call does nothing.
	/// </summary>
	public void Dispose()
	{
		if (package != null)
		{
			package.Dispose();
			package = null;
		}
		if (streamTracker != null)
		{
			streamTracker.Dispose();
			streamTracker = null;
		}
	}

	internal bool 裷(string text, out double value)
	{
		return sg_诃.裷(text, out value);
	}

	internal sg_嚛 诃()
	{
		return sg_嚛.뎞;
	}

	internal sg_ⅷ 豶()
	{
		return workbook;
	}

	internal void 裷(sg_ⅷ value)
	{
		workbook = value;
	}

	internal sg_ꖢ 贩()
	{
		return streamTracker;
	}

	internal IPackagePart 跜()
	{
		return workbookPart;
	}

	internal sg_樯 躏()
	{
		return context;
	}

	/// <summary>
	/// Opens a package for writing. If any step throws, the tracker and any half-built package are
	/// released and the exception is rethrown to the caller.
	/// </summary>
	internal static sg_꺹 裷(Stream stream, sg_ⅷ workbook, FileFormat fileFormat)
	{
		sg_裷 package = null;
		sg_ꖢ tracker = null;
		sg_꺹 result;
		try
		{
			tracker = new sg_ꖢ();
			package = GetPackageFactory().跜(stream, FileMode.Create, FileAccess.ReadWrite, workbook.ꂽ());
			result = new sg_꺹(package, workbook.byn, tracker, stream)
			{
				workbook = workbook,
				fileFormat = fileFormat
			};
		}
		catch
		{
			if (tracker != null)
			{
				tracker.Dispose();
			}
			if (package != null)
			{
				package.躏();
			}
			throw;
		}
		return result;
	}

	/// <summary>
	/// Compares the first four bytes against a fixed signature; the caller must supply at least
	/// four bytes or indexing throws.
	/// </summary>
	internal static bool 裷(byte[] data)
	{
		return data[0] == 80 && data[1] == 75 && data[2] == 3 && data[3] == 4;
	}

	/// <summary>
	/// Decrypts the "EncryptedPackage" stream with the context's password and opens the plaintext
	/// as a package; returns null when decryption yields no usable package.
	/// </summary>
	internal static sg_꺹 裷(ahw storage, sg_ꡪ infoStream, sg_樯 context)
	{
		sg_ꡪ packageStream = storage.親("EncryptedPackage", 0);
		Stream stream = DecryptStandard(infoStream, packageStream, context.eom, context);
		if (stream != null)
		{
			return 裷(stream, context);
		}
		return null;
	}

	private static void ThrowInvalidEncryption()
	{
		throw new IOException("Unsupported or invalid Open XML encryption.");
	}

	private static Stream DecryptAgile(Stream infoStream, Stream packageStream, sg_ⲣ password, sg_樯 context)
	{
		sg_诃 reader = new sg_诃(infoStream, 裷(), context.꽬());
		reader.麤();
		amq decryptor = new amq(reader, context, password);
		return decryptor.親(packageStream);
	}

	/// <summary>
	/// Validates the encryption header field by field and throws IOException on any mismatch. The
	/// 4.4 version with the value 64 that follows is passed to DecryptAgile; otherwise a
	/// fixed-layout header and a 72-byte verifier are checked, and the password is verified before
	/// the package is decrypted.
	/// </summary>
	private static Stream DecryptStandard(Stream infoStream, Stream packageStream, sg_ⲣ password, sg_樯 context)
	{
		// A missing password is replaced with sg_ⵖ.迵 so that decryption can still be tried.
		if (sg_ⲣ.裷(password, (sg_ⲣ)null))
		{
			password = sg_ⵖ.迵;
		}
		byte[] buffer = new byte[4];
		infoStream.Read(buffer, 0, 4);
		ushort majorVersion = BitConverter.ToUInt16(buffer, 0);
		ushort minorVersion = BitConverter.ToUInt16(buffer, 2);
		// Accepted versions are 3.2, 4.2 and 4.4. A 4.4 header whose next value is not 64 falls
		// through and is parsed like the others, starting with the following four bytes.
		if (majorVersion == 4 && minorVersion == 4)
		{
			infoStream.Read(buffer, 0, 4);
			if (BitConverter.ToUInt32(buffer, 0) == 64U)
			{
				return DecryptAgile(infoStream, packageStream, password, context);
			}
		}
		else if ((majorVersion != 3 && majorVersion != 4) || minorVersion != 2)
		{
			ThrowInvalidEncryption();
		}
		infoStream.Read(buffer, 0, 4);
		uint flags = BitConverter.ToUInt32(buffer, 0);
		if (flags != 36U)
		{
			ThrowInvalidEncryption();
		}
		infoStream.Read(buffer, 0, 4);
		int headerSize = BitConverter.ToInt32(buffer, 0);
		// The header must hold at least the five uint fields read below (20 bytes) and fit in the
		// stream after the 12 bytes already consumed.
		if (headerSize < 20 || headerSize > infoStream.Length - 12)
		{
			ThrowInvalidEncryption();
		}
		byte[] header = new byte[headerSize];
		infoStream.Read(header, 0, headerSize);
		uint headerFlags = BitConverter.ToUInt32(header, 0);
		if (flags != headerFlags)
		{
			ThrowInvalidEncryption();
		}
		if (BitConverter.ToUInt32(header, 4) != 0U)
		{
			ThrowInvalidEncryption();
		}
		uint algorithmId = BitConverter.ToUInt32(header, 8);
		// Unsigned wraparound makes this a range check: values below 26126 wrap to huge numbers,
		// so only 26126, 26127 and 26128 pass.
		if (algorithmId - 26126U > 2U)
		{
			ThrowInvalidEncryption();
		}
		if (BitConverter.ToUInt32(header, 12) != 32772U)
		{
			ThrowInvalidEncryption();
		}
		// Each key size is tied to one algorithm value: 128 needs 26126, 192 needs 26127 and 256
		// needs 26128. Any other size is rejected.
		int keySize = BitConverter.ToInt32(header, 16);
		if (keySize != 128)
		{
			if (keySize != 192)
			{
				if (keySize != 256)
				{
					ThrowInvalidEncryption();
				}
				else if (algorithmId != 26128U)
				{
					ThrowInvalidEncryption();
				}
			}
			else if (algorithmId != 26127U)
			{
				ThrowInvalidEncryption();
			}
		}
		else if (algorithmId != 26126U)
		{
			ThrowInvalidEncryption();
		}
		// Exactly 72 bytes must follow the header; these are the verifier block written by
		// WriteEncryptionInfo.
		long remaining = infoStream.Length - headerSize - 12;
		if (remaining != 72)
		{
			ThrowInvalidEncryption();
		}
		int verifierSize = (int)remaining;
		byte[] verifier = new byte[verifierSize];
		infoStream.Read(verifier, 0, verifierSize);
		// Verifier layout: size 16 at offset 0, a 16-byte salt at 4, the encrypted verifier at 20,
		// size 20 at 36 and a 32-byte encrypted verifier hash at 40.
		if (BitConverter.ToUInt32(verifier, 0) != 16U)
		{
			ThrowInvalidEncryption();
		}
		byte[] encryptedVerifier = new byte[16];
		Array.Copy(verifier, 20, encryptedVerifier, 0, 16);
		if (BitConverter.ToUInt32(verifier, 36) != 20U)
		{
			ThrowInvalidEncryption();
		}
		byte[] encryptedVerifierHash = new byte[32];
		Array.Copy(verifier, 40, encryptedVerifierHash, 0, 32);
		Stream result;
		// The salt starts at offset 4 of the verifier block. The password is correct only when
		// hashing the decrypted verifier reproduces the decrypted hash over the hash's own length;
		// otherwise the context's message is thrown.
		using (ane hasher = CreateHasher())
		{
			using (anc cipher = CreateCipher(hasher, verifier, 4, password, keySize, false))
			{
				byte[] decryptedVerifier = new byte[16];
				byte[] decryptedVerifierHash = new byte[32];
				cipher.裷(encryptedVerifier, 0, 16, decryptedVerifier, 0);
				cipher.裷(encryptedVerifierHash, 0, 32, decryptedVerifierHash, 0);
				byte[] verifierHash = hasher.쾒(decryptedVerifier);
				for (int i = 0; i < verifierHash.Length; i++)
				{
					if (verifierHash[i] != decryptedVerifierHash[i])
					{
						throw new InvalidOperationException(context.꽬().egj);
					}
				}
				// A correct password can still produce a plaintext without the expected leading
				// signature; in that case null is returned instead of a stream.
				byte[] decrypted = cipher.親(packageStream);
				if (decrypted.Length >= 4 && 裷(decrypted))
				{
					return new MemoryStream(decrypted);
				}
				result = null;
			}
		}
		return result;
	}

	private static ane CreateHasher()
	{
		return new anh();
	}

	/// <summary>
	/// Hashes salt plus password, passes the result to 폄 with the count 50000, and then hashes a
	/// 24-byte block filled from that hash by sg_뤶.裷.
	/// </summary>
	private static byte[] DeriveHash(ane hasher, byte[] input)
	{
		byte[] hash = hasher.쾒(input);
		hasher.폄(50000U, hash, true);
		byte[] block = new byte[24];
		sg_뤶.裷(hash, block, 20);
		return hasher.쾒(block);
	}

	/// <summary>
	/// The key is derived inside the password callback, so passwordHash is set only once the
	/// callback runs, and the combined salt-plus-password buffer is cleared right after hashing.
	/// Two 64-byte constant buffers are each XORed with the hash, hashed and concatenated, and the
	/// leading keyBits/8 bytes become the key: for 128 bits, the first 16 bytes.
	/// </summary>
	private static anc CreateCipher(ane hasher, byte[] salt, int saltOffset, sg_ⲣ password, int keyBits, bool forEncryption)
	{
		byte[] passwordHash = null;
		password.裷(new sg_ⲣ.ano(passwordBytes =>
		{
			byte[] input = new byte[16 + passwordBytes.Length];
			Array.Copy(salt, saltOffset, input, 0, 16);
			Array.Copy(passwordBytes, 0, input, 16, passwordBytes.Length);
			passwordHash = DeriveHash(hasher, input);
			Array.Clear(input, 0, input.Length);
		}));
		byte[] innerPad = new byte[] { 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54, 54 };
		for (int i = 0; i < passwordHash.Length; i++)
		{
			innerPad[i] ^= passwordHash[i];
		}
		byte[] outerPad = new byte[]
		{
			92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92,
			92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92, 92,
			92, 92, 92, 92
		};
		for (int j = 0; j < passwordHash.Length; j++)
		{
			outerPad[j] ^= passwordHash[j];
		}
		// derived is twice the hash length, so the truncation below needs keyBits/8 to be no
		// larger than that.
		byte[] derived = new byte[passwordHash.Length * 2];
		byte[] innerHash = hasher.쾒(innerPad);
		byte[] outerHash = hasher.쾒(outerPad);
		Array.Copy(innerHash, derived, innerHash.Length);
		Array.Copy(outerHash, 0, derived, innerHash.Length, outerHash.Length);
		byte[] key = new byte[keyBits / 8];
		Array.Copy(derived, key, keyBits / 8);
		return anc.裷(key, forEncryption);
	}

	/// <summary>
	/// Writes the fixed-layout header that DecryptStandard accepts and returns the 128-bit cipher,
	/// which the caller then uses for the package body.
	/// </summary>
	private static anc WriteEncryptionInfo(Stream output, sg_ⲣ password, sg_贩.i random)
	{
		// Little-endian fields: version 4.2, flags 36, then a header size of 140.
		byte[] buffer = new byte[4];
		buffer[0] = 4;
		buffer[2] = 2;
		output.Write(buffer, 0, 4);
		buffer[0] = 36;
		buffer[2] = 0;
		output.Write(buffer, 0, 4);
		buffer[0] = 140;
		output.Write(buffer, 0, 4);
		// Bytes 14 and 102 at offset 8 read back as 26126, and bytes 4 and 128 at offset 12 as
		// 32772. Together with key size 128 at offset 16, these are the exact values
		// DecryptStandard requires.
		byte[] header = new byte[140];
		header[0] = 36;
		header[8] = 14;
		header[9] = 102;
		header[12] = 4;
		header[13] = 128;
		header[16] = 128;
		header[20] = 24;
		// Characters are stored one byte per UTF-16 unit from offset 32. The 53 characters end at
		// offset 137, so the last two bytes of the 140-byte header stay zero.
		string text = "Microsoft Enhanced RSA and AES Cryptographic Provider";
		for (int i = 0; i < text.Length; i++)
		{
			header[32 + i * 2] = (byte)text[i];
		}
		output.Write(header, 0, header.Length);
		// Built to the same 72-byte layout that DecryptStandard checks, with a random salt and a
		// random verifier whose hash is zero-padded to 32 bytes before encryption.
		byte[] verifier = new byte[72];
		anc result;
		using (ane hasher = CreateHasher())
		{
			verifier[0] = 16;
			byte[] salt = random.裷(16, true);
			Array.Copy(salt, 0, verifier, 4, 16);
			byte[] plainVerifier = random.裷(16, true);
			byte[] plainVerifierHash = new byte[32];
			// The same cipher encrypts the verifier and is returned for the package. Only the
			// hasher is disposed here; the caller owns the cipher.
			anc cipher = CreateCipher(hasher, salt, 0, password, 128, true);
			byte[] encryptedVerifier = new byte[16];
			byte[] encryptedVerifierHash = new byte[32];
			byte[] hash = hasher.쾒(plainVerifier);
			Array.Copy(hash, 0, plainVerifierHash, 0, hash.Length);
			cipher.裷(plainVerifier, 0, 16, encryptedVerifier, 0);
			cipher.裷(plainVerifierHash, 0, 32, encryptedVerifierHash, 0);
			Array.Copy(encryptedVerifier, 0, verifier, 20, 16);
			verifier[36] = 20;
			Array.Copy(encryptedVerifierHash, 0, verifier, 40, 32);
			result = cipher;
		}
		output.Write(verifier, 0, verifier.Length);
		return result;
	}

	/// <summary>
	/// A null factory is reported as a failure to load the extension assembly.
	/// </summary>
	private static sg_親 GetPackageFactory()
	{
		sg_親 factory = sg_親.裷();
		if (factory != null)
		{
			return factory;
		}
		throw new InvalidOperationException("Unable to read and write Open XML workbooks because SpreadsheetGear.Extensions.Dotnet3.dll can not be loaded.");
	}

	/// <summary>
	/// Unlike the write opener, any failure here is swallowed after cleanup and reported as a null
	/// result.
	/// </summary>
	internal static sg_꺹 裷(Stream stream, sg_樯 context)
	{
		sg_裷 package = null;
		sg_ꖢ tracker = null;
		sg_꺹 result;
		try
		{
			tracker = new sg_ꖢ();
			package = GetPackageFactory().跜(stream, FileMode.Open, FileAccess.Read, context.꽬());
			result = new sg_꺹(package, context, tracker, stream);
		}
		catch
		{
			if (tracker != null)
			{
				tracker.Dispose();
			}
			if (package != null)
			{
				package.躏();
			}
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Builds an instance with no package, tracker or stream, only the workbook and its context, so
	/// the returned reader must not resolve package parts.
	/// </summary>
	internal static sg_뀟 裷(string text, sg_ⅷ workbook)
	{
		return new sg_뀟(new sg_꺹(null, workbook.byn, null, null) { workbook = workbook }, text);
	}

	internal IPackagePart 裷(Uri uri)
	{
		return package.鍴(uri);
	}

	internal Uri 裷(Uri baseUri, Uri targetUri)
	{
		return package.鋁(baseUri, targetUri);
	}

	internal IPackageRelationship 詝(IPackagePart part, string id)
	{
		return part.GetRelationship(id);
	}

	/// <summary>
	/// A missing relationship yields null, but a relationship whose target part is absent throws
	/// through 邨 as a corrupt document. Targets resolve relative to the source part's URI.
	/// </summary>
	internal sg_뀟 親(IPackagePart part, string relationshipType)
	{
		IPackageRelationship relationshipByType = part.GetRelationshipByType(relationshipType);
		if (relationshipByType != null)
		{
			Uri uri = package.鋁(part.Uri, relationshipByType.TargetUri);
			part = package.鍴(uri);
			if (part != null)
			{
				Stream stream = new sg_밂(part.GetStreamReader(), false, streamTracker, baseStream);
				return new sg_뀟(this, part, stream);
			}
			邨();
		}
		return null;
	}

	/// <summary>
	/// Resolves by relationship id. targetPart is set before the null check, so the caller sees a
	/// null part when the document is corrupt and 邨 throws.
	/// </summary>
	internal sg_뀟 裷(IPackagePart part, string id, out IPackagePart targetPart)
	{
		IPackageRelationship relationship = part.GetRelationship(id);
		Uri uri = package.鋁(part.Uri, relationship.TargetUri);
		part = package.鍴(uri);
		targetPart = part;
		if (part != null)
		{
			Stream stream = new sg_밂(part.GetStreamReader(), false, streamTracker, baseStream);
			return new sg_뀟(this, part, stream);
		}
		邨();
		return null;
	}

	internal int 裷(int index)
	{
		return indexMap.親(index);
	}

	/// <summary>
	/// Same resolution as 親, but it returns the part's raw stream without the sg_밂 tracking
	/// wrapper.
	/// </summary>
	internal Stream 裷(IPackagePart part, string relationshipType)
	{
		IPackageRelationship relationshipByType = part.GetRelationshipByType(relationshipType);
		if (relationshipByType != null)
		{
			Uri uri = package.鋁(part.Uri, relationshipByType.TargetUri);
			part = package.鍴(uri);
			if (part != null)
			{
				return part.GetStreamReader();
			}
			邨();
		}
		return null;
	}

	internal void 邨()
	{
		throw new IOException("Corrupt OpenXML document.");
	}

	internal void 酛()
	{
		throw new IOException("Unsupported OpenXML document.");
	}

	/// <summary>
	/// Fails as corrupt unless the workbook part exists and has one of the two accepted content
	/// types.
	/// </summary>
	internal sg_ⅷ 裷(sg_樯 context, string name, bool readMacros)
	{
		迵();
		if (workbookPart != null)
		{
			bool macroEnabled = false;
			// The assignment runs only when the first comparison fails, so macroEnabled is true
			// only for the macro-enabled content type.
			if (workbookPart.ContentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"
				|| (macroEnabled = workbookPart.ContentType == "application/vnd.ms-excel.sheet.macroEnabled.main+xml"))
			{
				sg_뀟 themeReader = 親(workbookPart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme");
				sg_뀟 stylesReader = 親(workbookPart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
				sg_뀟 sharedStringsReader = 親(workbookPart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
				Stream stream = null;
				// For a macro-enabled workbook when context.ReadVBA is off, the VBA part is not
				// opened and readMacros is forced false.
				if (macroEnabled)
				{
					if (context.ReadVBA)
					{
						stream = 裷(workbookPart, "http://schemas.microsoft.com/office/2006/relationships/vbaProject");
					}
					else
					{
						readMacros = false;
					}
				}
				sg_뀟 workbookReader = 轂();
				try
				{
					// The four readers are disposed in finally, whether or not the workbook
					// constructor throws.
					return new sg_ⅷ(context, name, readMacros, workbookReader, themeReader, stylesReader, sharedStringsReader, stream, macroEnabled);
				}
				finally
				{
					if (themeReader != null)
					{
						themeReader.Dispose();
					}
					if (stylesReader != null)
					{
						stylesReader.Dispose();
					}
					if (sharedStringsReader != null)
					{
						sharedStringsReader.Dispose();
					}
					if (workbookReader != null)
					{
						workbookReader.Dispose();
					}
				}
			}
		}
		邨();
		return null;
	}

	internal sg_뀟 轂()
	{
		Stream stream = new sg_밂(workbookPart.GetStreamReader(), false, streamTracker, baseStream);
		return new sg_뀟(this, workbookPart, stream);
	}

	/// <summary>
	/// Looks up the package-level officeDocument relationship resolved against "/"; if absent,
	/// workbookPart stays null and the caller reports corruption.
	/// </summary>
	internal void 迵()
	{
		IPackageRelationship relationship = package.邨("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
		if (relationship != null)
		{
			workbookUri = package.鋁(new Uri("/", UriKind.Relative), relationship.TargetUri);
			workbookPart = package.鍴(workbookUri);
		}
	}

	/// <summary>
	/// Registers this writer on the context for the length of the save, and clears that
	/// registration in finally even on failure.
	/// </summary>
	internal void 鈎()
	{
		context.裷(this);
		try
		{
			workbook.裷(this);
			workbookUri = package.鈎(new Uri(azq + "workbook.xml", UriKind.Relative));
			package.迵(workbookUri, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", "rId1");
			workbookPart = package.轂(workbookUri, 鍴() ? "application/vnd.ms-excel.sheet.macroEnabled.main+xml" : "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
			裷(workbookPart, WriteWorkbookParts);
			// Count is checked on every pass, so parts enqueued while another part is being
			// written (styles, sheets, drawings) are also written. The enqueue just above
			// guarantees pendingParts is not null here.
			while (pendingParts.Count != 0)
			{
				pendingParts.Dequeue().Write(this);
			}
			package.躏();
		}
		finally
		{
			workbook.꺹();
			context.裷((sg_꺹)null);
			context.裷((rp.棅)null);
		}
	}
	
	/// <summary>
	/// Queues the theme and styles, the shared strings only when there are any, the VBA part only
	/// for macro-enabled output when workbook.놅() is true, then one part per sheet.
	/// </summary>
	private void WriteWorkbookParts(sg_냒 writer)
	{
		writer.親(豶().ꐼ() + 1);
		writer.裷(workbookPart, azq + "theme/theme1.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", "application/vnd.openxmlformats-officedocument.theme+xml", new Action<sg_냒>(workbook.轂));
		writer.裷(workbookPart, azq + "styles.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml", new Action<sg_냒>(workbook.躏));
		// This assignment is what 詝 later uses, so 詝 only works once this method has run.
		sharedStrings = 豶().ꋖ().詝();
		if (sharedStrings.裷() != 0)
		{
			writer.裷(workbookPart, azq + "sharedStrings.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings", "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml", new Action<sg_냒>(WriteSharedStrings));
		}
		if (鍴() && workbook.놅())
		{
			writer.裷(workbookPart, azq + "vbaProject.bin", "http://schemas.microsoft.com/office/2006/relationships/vbaProject", "application/vnd.ms-office.vbaProject", new Action<Stream>(workbook.裷));
		}
		// Worksheets and chartsheets are numbered separately. Example: sheets [Worksheet, Chart,
		// Worksheet] give worksheets/sheet1.xml, chartsheets/sheet1.xml and worksheets/sheet2.xml.
		int worksheetCount = 0;
		int chartsheetCount = 0;
		for (int i = 0; i < 豶().ꐼ(); i++)
		{
			string partName;
			int partNumber;
			string relationshipType;
			string contentType;
			Action<sg_냒> writeAction;
			switch (workbook.詝(i).Type)
			{
			case SheetType.VisualBasicModule:
				continue;
			case SheetType.Chart:
				partName = "chartsheets/sheet";
				partNumber = (chartsheetCount = chartsheetCount + 1);
				relationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";
				contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
				writeAction = workbook.詝(i).鐧;
				break;
			default:
				partName = "worksheets/sheet";
				partNumber = (worksheetCount = worksheetCount + 1);
				relationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
				contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
				writeAction = workbook.詝(i).铚;
				break;
			}
			// Relationship ids come from the sheet index, not the part number: the example above
			// yields rId1, rId2 and rId3. A skipped module sheet leaves a gap in the ids.
			裷(workbookPart, azq + partName + partNumber + ".xml", relationshipType, contentType, 親(i), writeAction);
		}
		workbook.詝(writer);
	}

	private void WriteSharedStrings(sg_냒 writer)
	{
		workbook.ꋖ().裷(writer, sharedStrings);
	}

	internal IPackagePart 裷(string partUri, string contentType)
	{
		Uri uri = new Uri(partUri, UriKind.Relative);
		return package.轂(uri, contentType);
	}

	private static string AddName(XmlNameTable nameTable, string name)
	{
		return nameTable.Add(name);
	}

	/// <summary>
	/// Pre-atomizes the namespace strings in a fresh NameTable, so readers built from these
	/// settings share one string instance per namespace.
	/// </summary>
	internal static XmlReaderSettings 裷()
	{
		NameTable nameTable = new NameTable();
		AddName(nameTable, azs);
		AddName(nameTable, azu);
		AddName(nameTable, 餌);
		AddName(nameTable, 馿);
		AddName(nameTable, 驲);
		AddName(nameTable, 鬥);
		AddName(nameTable, 鯘);
		AddName(nameTable, 鲋);
		AddName(nameTable, 鴾);
		AddName(nameTable, 鷱);
		AddName(nameTable, 麤);
		AddName(nameTable, 齗);
		AddName(nameTable, ꀊ);
		AddName(nameTable, ꂽ);
		AddName(nameTable, ꅰ);
		AddName(nameTable, ꈣ);
		AddName(nameTable, ꋖ);
		return new XmlReaderSettings
		{
			NameTable = nameTable
		};
	}

	internal Dictionary<Uri, sg_쳊.df> 鋁()
	{
		if (partLookup == null)
		{
			partLookup = new Dictionary<Uri, sg_쳊.df>();
		}
		return partLookup;
	}

	internal bool 鍴()
	{
		FileFormat format = fileFormat;
		return format == FileFormat.OpenXMLWorkbookMacroEnabled;
	}

	/// <summary>
	/// Maps an index through the shared-string table built in WriteWorkbookParts; it fails if
	/// called before that.
	/// </summary>
	internal int 詝(int index)
	{
		return sharedStrings.裷(index);
	}

	internal sg_굓 鐧()
	{
		if (cacheA == null)
		{
			cacheA = new sg_굓();
		}
		return cacheA;
	}

	/// <summary>
	/// Reports whether cacheA has been created, without creating it as 鐧 would.
	/// </summary>
	internal bool 铚()
	{
		return cacheA != null;
	}

	internal sg_긆 閍()
	{
		if (cacheB == null)
		{
			cacheB = new sg_긆();
		}
		return cacheB;
	}

	internal sg_꽬 陀()
	{
		if (cacheC == null)
		{
			cacheC = new sg_꽬();
		}
		return cacheC;
	}

	/// <summary>
	/// Each call consumes a number, so a caller that discards the name leaves a gap in the
	/// numbering.
	/// </summary>
	internal string 雳()
	{
		drawingCount++;
		return azq + "drawings/drawing" + drawingCount + ".xml";
	}

	internal string 鞦()
	{
		chartCount++;
		return azq + "charts/chart" + chartCount + ".xml";
	}

	internal sg_쥋<int> 顙()
	{
		return indexMap;
	}

	internal void 裷(sg_쥋<int> value)
	{
		indexMap = value;
	}

	internal void 裷(IPackagePart sourcePart, string partUri, string relationshipType, string contentType, string relationshipId, Action<sg_냒> writeAction)
	{
		IPackagePart part = sourcePart.CreateRelatedPart(partUri, relationshipType, contentType, relationshipId);
		裷(part, writeAction);
	}

	internal void 裷(IPackagePart sourcePart, string partUri, string relationshipType, string contentType, string relationshipId, Action<Stream> writeAction)
	{
		IPackagePart part = sourcePart.CreateRelatedPart(partUri, relationshipType, contentType, relationshipId);
		裷(part, writeAction);
	}

	/// <summary>
	/// Work is only queued here, never run; the part is written later when 鈎 drains the queue.
	/// </summary>
	internal void 裷(IPackagePart part, Action<sg_냒> writeAction)
	{
		if (pendingParts == null)
		{
			pendingParts = new Queue<PendingPart>(1);
		}
		pendingParts.Enqueue(new XmlPendingPart(part, writeAction));
	}

	internal void 裷(IPackagePart part, Action<Stream> writeAction)
	{
		if (pendingParts == null)
		{
			pendingParts = new Queue<PendingPart>(1);
		}
		pendingParts.Enqueue(new StreamPendingPart(part, writeAction));
	}

	/// <summary>
	/// Example: index 0 gives "rId1" and index 4 gives "rId5".
	/// </summary>
	internal string 親(int index)
	{
		return "rId" + (index + 1);
	}

	/// <summary>
	/// A queued part together with how to fill it; Write must complete the part's stream through
	/// FinishCreatingStream.
	/// </summary>
	private abstract class PendingPart
	{
		protected IPackagePart part;

		internal abstract void Write(sg_꺹 owner);

		internal PendingPart(IPackagePart part)
		{
			this.part = part;
		}
	}

	private class XmlPendingPart : PendingPart
	{
		private Action<sg_냒> writeAction;

		internal XmlPendingPart(IPackagePart part, Action<sg_냒> writeAction) : base(part)
		{
			this.writeAction = writeAction;
		}

		internal override void Write(sg_꺹 owner)
		{
			// The using block ends the XML writer before FinishCreatingStream is called on the
			// part.
			Stream stream = new sg_밂(part.CreateStream(), true, owner.streamTracker, owner.baseStream);
			sg_냒 writer = new sg_냒(owner, part, XmlWriter.Create(stream), stream, 1);
			using (writer)
			{
				writeAction(writer);
			}
			part.FinishCreatingStream();
		}
	}

	private class StreamPendingPart : PendingPart
	{
		private Action<Stream> writeAction;

		internal StreamPendingPart(IPackagePart part, Action<Stream> writeAction) : base(part)
		{
			this.writeAction = writeAction;
		}

		internal override void Write(sg_꺹 owner)
		{
			// The raw stream is disposed before the part is finished, as in the XML variant.
			using (Stream stream = part.CreateStream())
			{
				writeAction(stream);
			}
			part.FinishCreatingStream();
		}
	}

	/// <summary>
	/// Encrypted output in the fixed-header layout. Setup is deferred until the first write or
	/// until 娚 is called, and a setup failure can be stored and rethrown later.
	/// </summary>
	internal class bo : sg_廿
	{
		private sg_樯 context;

		private sg_㟗.zd settings;

		private Stream output;

		private sg_ⲣ password;

		private ahw storage;

		private Stream encryptedStream;

		private sg_ꡪ packageStream;

		private sg_ꡪ infoStream;

		/// <summary>
		/// Volatile so that 娚 can check it outside the lock; the actual start is decided under the
		/// lock in 裷(bool).
		/// </summary>
		private volatile bool started;

		private anc cipher;

		private Exception failure;

		internal bo(sg_樯 context, Stream output, sg_ⲣ password)
		{
			this.context = context;
			settings = context.enn.鲋();
			this.output = output;
			this.password = password;
		}

		internal void 裷(bool throwOnError)
		{
			lock (this)
			{
				if (!started)
				{
					try
					{
						// Set before the attempt, so a failed setup is never retried; later calls
						// instead rethrow the stored failure.
						started = true;
						storage = ahw.親(output);
						infoStream = storage.裷("EncryptionInfo", 0);
						packageStream = storage.裷("EncryptedPackage", 0);
						cipher = WriteEncryptionInfo(infoStream, password, settings.dxi.엌);
						infoStream.Close();
						encryptedStream = cipher.裷(packageStream);
						return;
					}
					catch (Exception exception)
					{
						if (throwOnError)
						{
							throw exception;
						}
						failure = exception;
						return;
					}
				}
				if (failure != null)
				{
					throw failure;
				}
			}
		}

		/// <summary>
		/// Writes the plaintext length as 8 unencrypted bytes, then the encrypted body, zero-padded
		/// to a multiple of 16. The storage is finalized in finally even on failure.
		/// </summary>
		internal void 裷(sg_븛 source)
		{
			try
			{
				裷(true);
				byte[] lengthBytes = BitConverter.GetBytes(source.Length);
				packageStream.Write(lengthBytes, 0, 8);
				long length = source.Length;
				source.裷(encryptedStream, true);
				// Example: length 100 leaves remainder 4 and adds 12 zero bytes; length 96 gives
				// padding 16, so nothing is added.
				int padding = 16 - (int)(length % 16L);
				if (padding < 16)
				{
					for (; padding > 0; padding--)
					{
						encryptedStream.WriteByte(0);
					}
				}
			}
			finally
			{
				if (encryptedStream != null)
				{
					encryptedStream.Dispose();
				}
				if (cipher != null)
				{
					cipher.Dispose();
				}
				storage.鐧();
			}
		}

		/// <summary>
		/// Starts setup without throwing; any error is stored and rethrown on the next write.
		/// </summary>
		void sg_廿.娚()
		{
			if (!started)
			{
				裷(false);
			}
		}
	}

	/// <summary>
	/// Encrypted output through amq. The caller writes the plaintext into the stream from 裷(), then
	/// calls 裷(random) to finish.
	/// </summary>
	internal class bp
	{
		private Stream output;

		private amq encryptor;

		private ahw storage;

		private sg_ꡪ packageStream;

		private sg_ꡪ infoStream;

		private amq.ams encryptedStream;

		internal bp(sg_贩.i random, Stream output, sg_ⲣ password, amq encryptor)
		{
			this.output = output;
			this.encryptor = encryptor;
			encryptor.裷(random);
		}

		internal Stream 裷()
		{
			storage = ahw.親(output);
			infoStream = storage.裷("EncryptionInfo", 0);
			packageStream = storage.裷("EncryptedPackage", 0);
			// Reserves 8 bytes for the length; the segment starts at offset 8 so the encrypted
			// data follows the placeholder.
			packageStream.Write(new byte[8], 0, 8);
			sg_뾁 segment = new sg_뾁(packageStream, 8L, 0L, this);
			encryptedStream = new amq.ams(segment, encryptor, 0L);
			return encryptedStream;
		}

		/// <summary>
		/// The length is read before the encrypted stream is closed, then written over the
		/// placeholder at position 0. The encryptor then writes into both streams, and the storage
		/// is finalized.
		/// </summary>
		internal void 裷(sg_贩.i random)
		{
			byte[] lengthBytes = new byte[8];
			sg_뤶.裷(lengthBytes, 0, encryptedStream.Length);
			encryptedStream.Close();
			packageStream.Position = 0L;
			packageStream.Write(lengthBytes, 0, 8);
			encryptor.裷(packageStream, infoStream, random);
			packageStream.Close();
			infoStream.Close();
			storage.鐧();
			encryptor.跜();
		}
	}
}
