using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

/// <summary>
/// The XML of an agile (4.4) EncryptionInfo stream: the key data and the password key encryptor.
/// </summary>
internal sealed class AgileEncryptionInfo : XmlPartReader
{
	/// <summary>
	/// Parsed from the keyData element. It carries the salt, block size and hash used for segment
	/// IVs, and has no encrypted verifier fields.
	/// </summary>
	internal AgileEncryption.Parameters KeyData;
	/// <summary>
	/// Parsed from the password encryptedKey element. It holds the spin count, the encrypted
	/// verifier and the encrypted package key.
	/// </summary>
	internal AgileEncryption.Parameters PasswordEncryptor;

	internal AgileEncryptionInfo(Stream stream, XmlReaderSettings settings, WorkbookCulture locale)
		: base(stream, settings, locale)
	{
	}

	/// <summary>
	/// Reads the keyData and the password encryptedKey elements; other elements are passed over.
	/// </summary>
	internal void Read()
	{
		XmlReader reader = GetReader();
		// A repeated element overwrites the earlier one, so the last occurrence wins.
		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element)
				continue;
			if (reader.LocalName == "keyData" && reader.NamespaceURI == OpenXmlPackage.EncryptionNamespace)
				KeyData = AgileEncryption.Parameters.Read(reader);
			else if (reader.LocalName == "encryptedKey" && reader.NamespaceURI == OpenXmlPackage.PasswordKeyEncryptorNamespace)
				PasswordEncryptor = AgileEncryption.Parameters.Read(reader);
		}
		// Both elements are required, so a file with only one of them is rejected here rather than
		// failing later on a null.
		if (KeyData == null || PasswordEncryptor == null)
			throw new IOException("Unsupported or invalid Open XML encryption.");
	}
}

/// <summary>
/// Agile encryption of an Open XML package: the package key is AES-encrypted under a key derived
/// from the password (salted, spun hash), and the package is AES-CBC encrypted in 4096-byte
/// segments, each with an IV hashed from the key data salt and the segment number.
/// </summary>
internal sealed class AgileEncryption
{
	/// <summary>
	/// Decrypt and EncryptedStream both cut the package at this length, so they must agree on
	/// segment boundaries and numbering.
	/// </summary>
	private const int SegmentLength = 4096;
	private static readonly byte[] VerifierInputBlockKey = { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
	private static readonly byte[] VerifierValueBlockKey = { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
	private static readonly byte[] KeyValueBlockKey = { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
	private static readonly byte[] IntegrityKeyBlockKey = { 0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6 };
	private static readonly byte[] IntegrityValueBlockKey = { 0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33 };

	private readonly 꼖 workbookSet;
	private readonly PasswordKey passwords;
	private Parameters keyData;
	private Parameters passwordKey;
	private byte[] packageKey;

	/// <summary>
	/// The attributes of a keyData or encryptedKey element.
	/// </summary>
	internal sealed class Parameters
	{
		internal int SpinCount;
		internal int BlockSize;
		internal int KeyBits;
		internal int HashSize;
		internal string HashAlgorithm;
		internal byte[] Salt;
		internal byte[] VerifierHashInput;
		internal byte[] VerifierHashValue;
		internal byte[] KeyValue;

		internal static Parameters Read(XmlReader reader)
		{
			Parameters result = new Parameters();
			result.SpinCount = ReadInt(reader, "spinCount");
			result.BlockSize = ReadInt(reader, "blockSize");
			result.KeyBits = ReadInt(reader, "keyBits");
			result.HashSize = ReadInt(reader, "hashSize");
			result.HashAlgorithm = reader.GetAttribute("hashAlgorithm");
			result.Salt = ReadBytes(reader, "saltValue");
			result.VerifierHashInput = ReadBytes(reader, "encryptedVerifierHashInput");
			result.VerifierHashValue = ReadBytes(reader, "encryptedVerifierHashValue");
			result.KeyValue = ReadBytes(reader, "encryptedKeyValue");
			// Only AES in CBC mode is accepted, and a missing attribute compares unequal, so it is
			// rejected too.
			if (reader.GetAttribute("cipherAlgorithm") != "AES" || reader.GetAttribute("cipherChaining") != "ChainingModeCBC")
				throw new IOException("Unsupported or invalid Open XML encryption.");
			return result;
		}

		private static int ReadInt(XmlReader reader, string name)
		{
			string value = reader.GetAttribute(name);
			// A missing attribute reads as 0, which is how keyData ends up with no spin count.
			// Non-numeric text makes XmlConvert throw.
			return value == null ? 0 : XmlConvert.ToInt32(value);
		}

		private static byte[] ReadBytes(XmlReader reader, string name)
		{
			string value = reader.GetAttribute(name);
			// A missing attribute reads as null, so keyData has no encrypted verifier or key
			// values.
			return value == null ? null : Convert.FromBase64String(value);
		}

		internal void Write(XmlWriter writer)
		{
			// keyData has a spin count of 0, so this attribute is left out for it.
			if (SpinCount != 0)
				writer.WriteAttributeString("spinCount", XmlConvert.ToString(SpinCount));
			// Salt must be set, because its length is written unconditionally.
			writer.WriteAttributeString("saltSize", XmlConvert.ToString(Salt.Length));
			writer.WriteAttributeString("blockSize", XmlConvert.ToString(BlockSize));
			writer.WriteAttributeString("keyBits", XmlConvert.ToString(KeyBits));
			writer.WriteAttributeString("hashSize", XmlConvert.ToString(HashSize));
			writer.WriteAttributeString("cipherAlgorithm", "AES");
			writer.WriteAttributeString("cipherChaining", "ChainingModeCBC");
			writer.WriteAttributeString("hashAlgorithm", HashAlgorithm);
			writer.WriteAttributeString("saltValue", Convert.ToBase64String(Salt));
			// keyData has no KeyValue, so only the password encryptor writes these three values,
			// and always as a set.
			if (KeyValue != null)
			{
				writer.WriteAttributeString("encryptedVerifierHashInput", Convert.ToBase64String(VerifierHashInput));
				writer.WriteAttributeString("encryptedVerifierHashValue", Convert.ToBase64String(VerifierHashValue));
				writer.WriteAttributeString("encryptedKeyValue", Convert.ToBase64String(KeyValue));
			}
		}
	}

	/// <summary>
	/// Reads the info when it is given (to decrypt); without it, Initialize makes new keys (to
	/// encrypt).
	/// </summary>
	internal AgileEncryption(AgileEncryptionInfo info, 꼖 workbookSet, PasswordKey passwords)
	{
		this.workbookSet = workbookSet;
		this.passwords = passwords;
		if (info != null)
		{
			info.Read();
			keyData = info.KeyData;
			passwordKey = info.PasswordEncryptor;
		}
	}

	private static byte[] Hash(string algorithm, byte[] first, byte[] second)
	{
		using (HashDigest digest = HashDigest.Create(algorithm))
		{
			return digest.ComputeHash(ArrayUtil.Concat(first, second));
		}
	}

	/// <summary>
	/// Cuts a value to length, or pads it with the given byte.
	/// </summary>
	private static byte[] Fit(byte[] value, int length, byte pad)
	{
		byte[] result = new byte[length];
		for (int i = 0; i < length; i++)
			result[i] = i < value.Length ? value[i] : pad;
		return result;
	}

	/// <summary>
	/// The spun password hash: H(salt + password), then rehashed spinCount times with the round
	/// number in front.
	/// </summary>
	private byte[] HashPassword(Parameters parameters)
	{
		byte[] hash = null;
		using (HashDigest digest = HashDigest.Create(parameters.HashAlgorithm))
		{
			// The rounds start from the digest's own state, so the first hash is made by it.
			passwords.GetKeyData(passwordBytes =>
			{
				hash = digest.ComputeHash(ArrayUtil.Concat(parameters.Salt, passwordBytes));
			});
			// hash is assigned only inside the callback, so GetKeyData must have run it before
			// returning, or Iterate gets null.
			digest.Iterate((uint)parameters.SpinCount, hash, true);
		}
		return hash;
	}

	private static byte[] PasswordBlockKey(Parameters parameters, byte[] passwordHash, byte[] blockKey)
	{
		// The hash is cut to the key length, e.g. 64 SHA-512 bytes to 32 for a 256-bit key.
		// Padding with 0x36 applies only when the hash is shorter, e.g. 20 SHA-1 bytes padded to
		// 32.
		return Fit(Hash(parameters.HashAlgorithm, passwordHash, blockKey), parameters.KeyBits / 8, 0x36);
	}

	private static byte[] Transform(byte[] key, byte[] iv, byte[] data, bool encrypt)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			// There is no padding, so data must be a whole number of cipher blocks. Every caller
			// ensures this by its sizes or by rounding up.
			return encrypt ? aes.EncryptCbc(data, iv, PaddingMode.None) : aes.DecryptCbc(data, iv, PaddingMode.None);
		}
	}

	private byte[] SegmentIV(byte[] blockKey)
	{
		return Fit(Hash(keyData.HashAlgorithm, keyData.Salt, blockKey), keyData.BlockSize, 0x36);
	}

	private byte[] SegmentIV(int segment)
	{
		// The segment number is hashed as its 4 bytes in platform byte order, and it must match
		// the order in which EncryptedStream wrote the segments.
		return SegmentIV(BitConverter.GetBytes(segment));
	}

	/// <summary>
	/// Checks the password against the verifier and returns the decrypted package; a wrong
	/// password throws.
	/// </summary>
	internal Stream Decrypt(Stream encryptedPackage)
	{
		byte[] passwordHash = HashPassword(passwordKey);
		// With a 16-byte salt and 16-byte blocks the IV is the salt itself. A shorter salt is
		// padded with 0x36.
		byte[] iv = Fit(passwordKey.Salt, passwordKey.BlockSize, 0x36);
		byte[] verifierInput = Transform(PasswordBlockKey(passwordKey, passwordHash, VerifierInputBlockKey), iv, passwordKey.VerifierHashInput, false);
		byte[] verifierValue = Transform(PasswordBlockKey(passwordKey, passwordHash, VerifierValueBlockKey), iv, passwordKey.VerifierHashValue, false);
		byte[] expected;
		using (HashDigest digest = HashDigest.Create(passwordKey.HashAlgorithm))
		{
			// Only the first salt-length bytes of the decrypted verifier input were hashed when it
			// was made, e.g. 16 of 16.
			expected = digest.ComputeHash(Fit(verifierInput, passwordKey.Salt.Length, 0));
		}
		// Only the hash length is compared, because the whole-block decrypt can leave extra bytes
		// in verifierValue, e.g. 20 SHA-1 bytes in 32 decrypted.
		for (int i = 0; i < expected.Length; i++)
		{
			if (expected[i] != verifierValue[i])
				throw new InvalidOperationException(workbookSet.GetLocale().InvalidPasswordMessage);
		}
		byte[] key = Transform(PasswordBlockKey(passwordKey, passwordHash, KeyValueBlockKey), iv, passwordKey.KeyValue, false);
		// The decrypted key is whole blocks, so it is cut to the key length, e.g. 32 bytes for 256
		// bits.
		packageKey = Fit(key, keyData.KeyBits / 8, 0);

		byte[] sizeBytes = new byte[8];
		// The package starts with its plaintext length as 8 bytes in platform byte order, and the
		// segments follow.
		encryptedPackage.Read(sizeBytes, 0, 8);
		long size = BitConverter.ToInt64(sizeBytes, 0);
		MemoryStream result = new MemoryStream();
		byte[] segment = new byte[SegmentLength];
		// Segments are read until the stated length is reached, so a length of 0 reads none.
		for (int index = 0; result.Length < size; index++)
		{
			int count = 0;
			for (int read; count < SegmentLength && (read = encryptedPackage.Read(segment, count, SegmentLength - count)) > 0; )
				count += read;
			// Segments are whole cipher blocks; a stream that ends early is corrupt.
			if (count == 0 || count % keyData.BlockSize != 0)
				throw new IOException("Corrupt OpenXML document.");
			byte[] data = new byte[count];
			Array.Copy(segment, data, count);
			byte[] plain = Transform(packageKey, SegmentIV(index), data, false);
			// The padding of the last segment is trimmed. For example, a 5000-byte package has
			// segments of 4096 and 912 bytes, and only 904 of the 912 are kept.
			result.Write(plain, 0, (int)Math.Min(plain.Length, size - result.Length));
		}
		// The stream is rewound so the caller reads from the start.
		result.Position = 0;
		return result;
	}

	/// <summary>
	/// Makes the salts, the package key and the verifier of a new encryption (SHA-512, AES-256).
	/// </summary>
	internal void Initialize(MathUtil.WellRandom random)
	{
		// keyData gets no spin count, so it is written without one. Both salts are 16 bytes, equal
		// to the block size, so each IV is its salt.
		keyData = new Parameters { BlockSize = 16, KeyBits = 256, HashSize = 64, HashAlgorithm = "SHA512", Salt = random.NextBytes(16) };
		passwordKey = new Parameters { SpinCount = 100000, BlockSize = 16, KeyBits = 256, HashSize = 64, HashAlgorithm = "SHA512", Salt = random.NextBytes(16) };
		packageKey = random.NextBytes(32);
		// The input is 16 bytes, the salt length, so Decrypt's cut to the salt length keeps all of
		// it. The 64-byte SHA-512 hash and the 32-byte key are also whole blocks.
		byte[] verifierInput = random.NextBytes(16);
		byte[] passwordHash = HashPassword(passwordKey);
		byte[] iv = Fit(passwordKey.Salt, passwordKey.BlockSize, 0x36);
		passwordKey.VerifierHashInput = Transform(PasswordBlockKey(passwordKey, passwordHash, VerifierInputBlockKey), iv, verifierInput, true);
		byte[] verifierHash;
		using (HashDigest digest = HashDigest.Create(passwordKey.HashAlgorithm))
		{
			verifierHash = digest.ComputeHash(verifierInput);
		}
		passwordKey.VerifierHashValue = Transform(PasswordBlockKey(passwordKey, passwordHash, VerifierValueBlockKey), iv, verifierHash, true);
		passwordKey.KeyValue = Transform(PasswordBlockKey(passwordKey, passwordHash, KeyValueBlockKey), iv, packageKey, true);
	}

	/// <summary>
	/// Writes the EncryptionInfo stream (version 4.4 and the XML), with the HMAC of the encrypted
	/// package as its data integrity.
	/// </summary>
	internal void WriteEncryptionInfo(CompoundFileStream encryptedPackage, CompoundFileStream encryptionInfo, MathUtil.WellRandom random)
	{
		byte[] hmacKey = random.NextBytes(keyData.HashSize);
		// The HMAC covers the whole encrypted package from its start, so the package must be fully
		// written before this call.
		encryptedPackage.Position = 0;
		byte[] hmacValue = HashDigest.HashStream(encryptedPackage, hmacKey, keyData.HashAlgorithm);
		// The 64-byte HMAC key and value are whole blocks, and each uses its own block key for the
		// IV.
		byte[] encryptedHmacKey = Transform(packageKey, SegmentIV(IntegrityKeyBlockKey), hmacKey, true);
		byte[] encryptedHmacValue = Transform(packageKey, SegmentIV(IntegrityValueBlockKey), hmacValue, true);

		byte[] header = { 4, 0, 4, 0, 0x40, 0, 0, 0 };
		encryptionInfo.Write(header, 0, header.Length);
		// CloseOutput is false, so disposing the writer leaves encryptionInfo open for its owner.
		XmlWriterSettings settings = new XmlWriterSettings { CloseOutput = false };
		using (XmlWriter writer = XmlWriter.Create(encryptionInfo, settings))
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement("encryption", OpenXmlPackage.EncryptionNamespace);
			// The p prefix is declared on the root, so the nested encryptedKey element uses it.
			writer.WriteAttributeString("xmlns", "p", null, OpenXmlPackage.PasswordKeyEncryptorNamespace);
			writer.WriteStartElement("keyData", OpenXmlPackage.EncryptionNamespace);
			keyData.Write(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("dataIntegrity", OpenXmlPackage.EncryptionNamespace);
			writer.WriteAttributeString("encryptedHmacKey", Convert.ToBase64String(encryptedHmacKey));
			writer.WriteAttributeString("encryptedHmacValue", Convert.ToBase64String(encryptedHmacValue));
			writer.WriteEndElement();
			writer.WriteStartElement("keyEncryptors", OpenXmlPackage.EncryptionNamespace);
			writer.WriteStartElement("keyEncryptor", OpenXmlPackage.EncryptionNamespace);
			writer.WriteAttributeString("uri", OpenXmlPackage.PasswordKeyEncryptorNamespace);
			writer.WriteStartElement("p", "encryptedKey", OpenXmlPackage.PasswordKeyEncryptorNamespace);
			passwordKey.Write(writer);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}

	/// <summary>
	/// Wipes the package key.
	/// </summary>
	internal void Clear()
	{
		// The array is zeroed in place before the reference is dropped, so every holder of the
		// same array sees zeros.
		if (packageKey != null)
			Array.Clear(packageKey, 0, packageKey.Length);
		packageKey = null;
	}

	/// <summary>
	/// Encrypts what is written to it into output, one 4096-byte segment at a time; the last
	/// segment is padded with zeros to a whole block when the stream closes.
	/// </summary>
	internal sealed class EncryptedStream : Stream
	{
		private readonly Stream output;
		private readonly AgileEncryption encryption;
		private readonly byte[] segment = new byte[SegmentLength];
		/// <summary>
		/// Counts bytes buffered but not yet encrypted. It is always below SegmentLength after
		/// Write returns.
		/// </summary>
		private int used;
		private int index;
		private long length;

		internal EncryptedStream(Stream output, AgileEncryption encryption, long position)
		{
			this.output = output;
			this.encryption = encryption;
			// Length starts at the given position, so Position and Length include bytes written
			// before this stream.
			this.length = position;
		}

		public override bool CanRead => false;
		public override bool CanSeek => false;
		public override bool CanWrite => true;
		public override long Length => length;

		public override long Position
		{
			get => length;
			set => throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int chunk = Math.Min(count, SegmentLength - used);
				Array.Copy(buffer, offset, segment, used, chunk);
				used += chunk;
				offset += chunk;
				count -= chunk;
				length += chunk;
				if (used == SegmentLength)
					WriteSegment();
			}
		}

		private void WriteSegment()
		{
			int blockSize = encryption.keyData.BlockSize;
			// Rounds up to whole blocks, e.g. 100 used bytes with 16-byte blocks become 112, the
			// last 12 zero.
			int size = (used + blockSize - 1) / blockSize * blockSize;
			byte[] data = new byte[size];
			Array.Copy(segment, data, used);
			// index rises once per segment, matching the segment numbers Decrypt uses for IVs.
			byte[] encrypted = Transform(encryption.packageKey, encryption.SegmentIV(index++), data, true);
			output.Write(encrypted, 0, encrypted.Length);
			used = 0;
		}

		protected override void Dispose(bool disposing)
		{
			// The partial last segment is written only here, so a stream that is never disposed
			// loses it.
			if (disposing && used > 0)
				WriteSegment();
			if (disposing)
				output.Flush();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Encrypting a partial segment here would end it short of 4096 bytes and shift every later
		/// segment.
		/// </summary>
		public override void Flush()
		{
		}

		public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
	}
}
