/*
 * Reads and writes Open XML spreadsheet packages, and handles the password-encrypted form that
 * wraps such a package in a compound file. On load, a static factory opens the package from a
 * stream and 븹(졇, string, bool) finds the workbook part through the package's officeDocument
 * relationship. It then opens the theme, styles, shared-strings and property parts as readers and
 * hands them to the 쌵 constructor. On save, the writing factory creates the package and 뻓
 * registers the workbook and property parts, queues their writers and drains the queue before
 * finishing the package. Per-instance counters build numbered part names and relationship ids, a
 * small stack tracks context items, and several helpers are created on first use. DecryptStandard
 * and WriteEncryptionInfo read and write the same fixed header layout, while the nested bx and bz
 * classes write an encrypted package into a compound file.
 */
using RENNOTIA.IO.Packaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

/// <summary>
/// Each instance is bound to one package for either reading or writing. It owns the package and
/// storage it was created with and releases them in Dispose.
/// </summary>
internal class 섄 : IDisposable {
    /// <summary>
    /// FIFO of parts whose content is written during 뻓. It is created on the first enqueue, and the
    /// workbook part is always queued before 뻓 drains the queue.
    /// </summary>
    private Queue<PendingPart> pendingParts;
    /// <summary>
    /// Keyed by part Uri. It is created on first access through 뺽.
    /// </summary>
    private Dictionary<Uri, 팦.aha> cachedParts;
    /// <summary>
    /// Set only by the writing factory. 뺲 compares it with the macro-enabled format to pick the
    /// workbook content type.
    /// </summary>
    private SpreadsheetGear.FileFormat fileFormat;
    private 슐 package;
    /// <summary>
    /// The stream the package was opened from or created on. It is passed to every 숗 wrapper this
    /// class builds.
    /// </summary>
    private Stream sourceStream;
    private 졇 workbookSet;
    private 쓌.rr options;
    private 쌵 workbook;
    /// <summary>
    /// Read by 비(int) and handed to the workbook writer in WriteWorkbook.
    /// </summary>
    private 잭.ul indexMap;
    private 쀾 storage;
    private Uri workbookUri;
    private IPackagePart workbookPart;
    /// <summary>
    /// The five counters start at zero and are incremented before use, so each numbered part name
    /// begins at 1.
    /// </summary>
    private int drawingCount;
    private int vmlDrawingCount;
    private int chartCount;
    private int ctrlPropCount;
    private int commentsCount;
    private 샮 auxiliaryData;
    private 샹 auxiliaryInfo;
    /// <summary>
    /// Used as a stack with contextCount as its depth. Slots above the depth keep their 섏 objects
    /// so later pushes can reuse them.
    /// </summary>
    private 섏[] contextStack;
    private int contextCount;
    private 섥 auxiliaryCache;
    private 싾<int> indexTable;
    /// <summary>
    /// Path prefix shared by every generated part name, such as the workbook, comments, drawings
    /// and charts.
    /// </summary>
    internal static readonly string bfj = "xl/";
    internal 썬 bfk;

    /// <summary>
    /// Nulls each field after disposing it, so a second call does nothing.
    /// </summary>
    public void Dispose() {
        if (package != null) {
            package.Dispose();
            package = null;
        }
        if (storage != null) {
            storage.Dispose();
            storage = null;
        }
    }

    [SpecialName]
    internal 웜 뽁() {
        return 웜.솩;
    }

    [SpecialName]
    internal 쌵 뼶() {
        return workbook;
    }

    [SpecialName]
    internal void 븹(쌵 value) {
        workbook = value;
    }

    [SpecialName]
    internal 쀾 뼫() {
        return storage;
    }

    [SpecialName]
    internal IPackagePart 뼠() {
        return workbookPart;
    }

    [SpecialName]
    internal 졇 뼕() {
        return workbookSet;
    }

    /// <summary>
    /// Creates a package for writing on the output stream. Storage is created first so that it can
    /// still be disposed if package creation throws. On any failure, whatever was created is
    /// released through Dispose or 뼕, and the exception is rethrown. Only this factory sets
    /// fileFormat.
    /// </summary>
    internal static 섄 븹(Stream output, 쌵 owner, SpreadsheetGear.FileFormat format) {
        슐 createdPackage = null;
        쀾 createdStorage = null;
        try {
            createdStorage = new 쀾();
            createdPackage = GetPackageFactory().븹(output, FileMode.Create, FileAccess.ReadWrite, owner.뿼());
            return new 섄(createdPackage, owner.boi, createdStorage, output) { workbook = owner, fileFormat = format };
        } catch {
            if (createdStorage != null)
                createdStorage.Dispose();
            if (createdPackage != null)
                createdPackage.뼕();
            throw;
        }
    }

    /// <summary>
    /// Compares the first four bytes with a fixed signature. The array is indexed directly, so
    /// callers must pass at least four bytes; DecryptStandard checks the length before calling.
    /// </summary>
    internal static bool 븹(byte[] data) {
        return data[0] == 0x50 && data[1] == 0x4b && data[2] == 3 && data[3] == 4;
    }

    /// <summary>
    /// Decrypts the EncryptedPackage stream with the owner's password and opens the result with the
    /// reading factory. It returns null when the decrypted bytes lack the package signature or when
    /// that factory fails.
    /// </summary>
    internal static 섄 븹(콿 compoundFile, 쾕 encryptionInfo, 졇 owner) {
        쾕 encryptedPackage = compoundFile.븹("EncryptedPackage", 0);
        Stream stream = DecryptStandard((Stream)encryptionInfo, (Stream)encryptedPackage, owner.efu, owner);
        if (stream != null)
            return 섄.븹(stream, owner);
        else
            return null;
    }

    private static void ThrowInvalidEncryption() {
        throw new IOException("Unsupported or invalid Open XML encryption.");
    }

    /// <summary>
    /// Reached only for version 4.4 with the value 64. The rest of the info stream goes to 뻴, which
    /// is read before 퓞 decrypts the package.
    /// </summary>
    private static Stream DecryptAgile(Stream encryptionInfo, Stream encryptedPackage, 항 password, 졇 owner) {
        뻴 infoReader = new 뻴(encryptionInfo, 섄.븹(), owner.뼕());
        infoReader.뾃();
        퓞 decryptor = new 퓞(infoReader, owner, password);
        return decryptor.비(encryptedPackage);
    }

    /// <summary>
    /// Parses the header and verifier in order and throws through ThrowInvalidEncryption at the
    /// first value that does not match. A null password is replaced with 핸.뺧.
    /// </summary>
    private static Stream DecryptStandard(Stream encryptionInfo, Stream encryptedPackage, 항 password, 졇 owner) {
        if (항.븹(password, (항)null))
            password = 핸.뺧;
        byte[] buffer = new byte[4];
        encryptionInfo.Read(buffer, 0, 4);
        ushort versionMajor = BitConverter.ToUInt16(buffer, 0);
        ushort versionMinor = BitConverter.ToUInt16(buffer, 2);
        // Version routing: 4.4 followed by 64 goes to DecryptAgile, while 3.2 and 4.2 continue
        // here. For 4.4 with any other value, that dword has already been consumed, and the next
        // one is read as the flags. Every other version throws.
        if (versionMajor == 4 && versionMinor == 4) {
            encryptionInfo.Read(buffer, 0, 4);
            if (BitConverter.ToUInt32(buffer, 0) == 64u)
                return DecryptAgile(encryptionInfo, encryptedPackage, password, owner);
        } else if (versionMajor != 3 && versionMajor != 4 || versionMinor != 2)
            ThrowInvalidEncryption();
        encryptionInfo.Read(buffer, 0, 4);
        uint flags = BitConverter.ToUInt32(buffer, 0);
        if (flags != 36u)
            ThrowInvalidEncryption();
        encryptionInfo.Read(buffer, 0, 4);
        int headerSize = BitConverter.ToInt32(buffer, 0);
        // The lower bound of 20 covers the five dwords read from the header at offsets 0 to 16.
        // The upper bound subtracts the 12 bytes already read.
        if (headerSize < 20 || headerSize > encryptionInfo.Length - 12L)
            ThrowInvalidEncryption();
        byte[] header = new byte[headerSize];
        encryptionInfo.Read(header, 0, headerSize);
        // The flags repeated at the start of the header must equal the flags read before it.
        uint headerFlags = BitConverter.ToUInt32(header, 0);
        if (flags != headerFlags)
            ThrowInvalidEncryption();
        if (BitConverter.ToUInt32(header, 4) != 0u)
            ThrowInvalidEncryption();
        uint algorithmId = BitConverter.ToUInt32(header, 8);
        // Unsigned subtraction accepts only 26126 to 26128. A smaller value wraps, for example
        // 26125 - 26126 = 4294967295, which is greater than 2 and is rejected.
        if (algorithmId - 26126u > 2u)
            ThrowInvalidEncryption();
        if (BitConverter.ToUInt32(header, 12) != 32772u)
            ThrowInvalidEncryption();
        int keySize = BitConverter.ToInt32(header, 16);
        // The key size must match its algorithm id: 128 with 26126, 192 with 26127, and 256 with
        // 26128.
        switch (keySize) {
        case 128:
            if (algorithmId != 26126u)
                ThrowInvalidEncryption();
            break;
        case 192:
            if (algorithmId != 26127u)
                ThrowInvalidEncryption();
            break;
        case 256:
            if (algorithmId != 26128u)
                ThrowInvalidEncryption();
            break;
        default:
            ThrowInvalidEncryption();
            break;
        }
        // The rest of the stream must be exactly 72 bytes. It holds a dword of 16, a 16-byte salt
        // at offset 4 (which DeriveKey reads), the encrypted verifier at 20, a dword of 20 at 36,
        // and a 32-byte encrypted verifier hash at 40. For example, a 224-byte stream with a
        // 140-byte header leaves 224 - 140 - 12 = 72.
        long remainingSize = encryptionInfo.Length - headerSize - 12L;
        if (remainingSize != 72L)
            ThrowInvalidEncryption();
        int verifierSize = (int)remainingSize;
        byte[] verifier = new byte[verifierSize];
        encryptionInfo.Read(verifier, 0, verifierSize);
        if (BitConverter.ToUInt32(verifier, 0) != 16u)
            ThrowInvalidEncryption();
        byte[] encryptedVerifier = new byte[16];
        Array.Copy(verifier, 20, encryptedVerifier, 0, 16);
        if (BitConverter.ToUInt32(verifier, 36) != 20u)
            ThrowInvalidEncryption();
        byte[] encryptedVerifierHash = new byte[32];
        Array.Copy(verifier, 40, encryptedVerifierHash, 0, 32);
        // Checks the password before decrypting the package. It decrypts the verifier and its
        // hash, hashes the decrypted verifier, and compares that digest with the first
        // digest-length bytes of the decrypted hash. Any mismatch throws with the owner's 뾙
        // message.
        using (픊 hash = CreateHash()) {
            using (퓿 cipher = DeriveKey(hash, verifier, 4, password, keySize, false)) {
                byte[] decryptedVerifier = new byte[16];
                byte[] decryptedVerifierHash = new byte[32];
                cipher.븹(encryptedVerifier, 0, 16, decryptedVerifier, 0);
                cipher.븹(encryptedVerifierHash, 0, 32, decryptedVerifierHash, 0);
                byte[] expectedHash = hash.콓(decryptedVerifier);
                for (int index = 0; index < expectedHash.Length; ++index) {
                    if (expectedHash[index] != decryptedVerifierHash[index])
                        throw new InvalidOperationException(owner.뼕().뾙);
                }
                // The whole package is decrypted at once. The result becomes a MemoryStream only
                // when it starts with the package signature.
                byte[] decrypted = cipher.븹(encryptedPackage);
                if (decrypted.Length >= 4 && 섄.븹(decrypted))
                    return new MemoryStream(decrypted);
                return null;
            }
        }
    }

    /// <summary>
    /// Each call returns a fresh hash object, and callers dispose it through using.
    /// </summary>
    private static 픊 CreateHash() {
        return new 픫();
    }

    /// <summary>
    /// Hashes the salted password, passes the digest and 50000 to 쾫, then hashes a 24-byte buffer
    /// that 쇠.븹 fills from that result.
    /// </summary>
    private static byte[] HashPassword(픊 hash, byte[] saltedPassword) {
        byte[] result = hash.콓(saltedPassword);
        hash.쾫(50000U, result, true);
        byte[] finalInput = new byte[24];
        쇠.븹(result, finalInput, 20);
        return hash.콓(finalInput);
    }

    /// <summary>
    /// The password bytes are only available inside the callback given to 항.비. There the 16 salt
    /// bytes taken from saltOffset are prefixed to them, hashed, and the salted copy is cleared.
    /// The digest is then XORed into two 64-byte blocks, each with its own fixed fill byte. Each
    /// block is hashed, the two digests are joined, and the first keySize / 8 bytes become the key.
    /// </summary>
    private static 퓿 DeriveKey(픊 hash, byte[] saltSource, int saltOffset, 항 password, int keySize, bool forEncryption) {
        byte[] passwordHash = null;
        password.비(new 항.aph(passwordBytes => {
            byte[] saltedPassword = new byte[16 + passwordBytes.Length];
            Array.Copy(saltSource, saltOffset, saltedPassword, 0, 16);
            Array.Copy(passwordBytes, 0, saltedPassword, 16, passwordBytes.Length);
            passwordHash = HashPassword(hash, saltedPassword);
            Array.Clear(saltedPassword, 0, saltedPassword.Length);
        }));
        byte[] innerPad = new byte[64]{
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54,
            54, 54, 54, 54, 54, 54, 54, 54 };
        // The digest must not exceed 64 bytes, because it is XORed byte by byte into the start of
        // each 64-byte block.
        for (int index = 0; index < passwordHash.Length; ++index)
            innerPad[index] ^= passwordHash[index];
        byte[] outerPad = new byte[64]{
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92,
            92, 92, 92, 92, 92, 92, 92, 92 };
        for (int index = 0; index < passwordHash.Length; ++index)
            outerPad[index] ^= passwordHash[index];
        byte[] derived = new byte[passwordHash.Length * 2];
        byte[] innerHash = hash.콓(innerPad);
        byte[] outerHash = hash.콓(outerPad);
        Array.Copy(innerHash, derived, innerHash.Length);
        Array.Copy(outerHash, 0, derived, innerHash.Length, outerHash.Length);
        // For example, with a 20-byte digest the joined array is 40 bytes. A 128-bit key takes the
        // first 16 bytes, and a 256-bit key takes all 20 bytes of the first digest and 12 of the
        // second.
        byte[] key = new byte[keySize / 8];
        Array.Copy(derived, key, keySize / 8);
        return 퓿.븹(key, forEncryption);
    }

    /// <summary>
    /// Writes the layout DecryptStandard accepts: version, flags, header size, a 140-byte header,
    /// and a 72-byte verifier block, all little-endian. The returned cipher is created for
    /// encryption and stays open for the caller to dispose.
    /// </summary>
    private static 퓿 WriteEncryptionInfo(Stream output, 항 password, 뻈.j random) {
        byte[] buffer1 = new byte[4]{ 4, 0, 2, 0 };
        output.Write(buffer1, 0, 4);
        // Reuses the buffer. {4,0,2,0} becomes {36,0,0,0}, the dword 36 used as flags, and then
        // {140,0,0,0}, the header size.
        buffer1[0] = 36;
        buffer1[2] = 0;
        output.Write(buffer1, 0, 4);
        buffer1[0] = 140;
        output.Write(buffer1, 0, 4);
        // Header values match the checks on the read side: 36 at offset 0, bytes 14 and 102 at
        // offset 8 giving 14 + 102 * 256 = 26126, bytes 4 and 128 at offset 12 giving 32772, and
        // key size 128 at offset 16.
        byte[] buffer2 = new byte[140];
        buffer2[0] = 36;
        buffer2[8] = 14;
        buffer2[9] = 102;
        buffer2[12] = 4;
        buffer2[13] = 128;
        buffer2[16] = 128;
        buffer2[20] = 24;
        string str = "Microsoft Enhanced RSA and AES Cryptographic Provider";
        // Each character goes into every other byte starting at 32, so the high bytes stay zero.
        // The last character lands at 136, leaving 137 to 139 zero.
        for (int index = 0; index < str.Length; ++index)
            buffer2[32 + index * 2] = (byte)str[index];
        output.Write(buffer2, 0, buffer2.Length);
        // Total info size is 12 + 140 + 72 = 224, which is what DecryptStandard's size checks
        // require.
        byte[] verifierBlock = new byte[72];
        퓿 cipher;
        using (픊 hash = CreateHash()) {
            verifierBlock[0] = 16;
            // A random 16-byte salt is stored at offset 4, the same place DecryptStandard passes
            // to DeriveKey.
            byte[] salt = random.븹(16, true);
            Array.Copy(salt, 0, verifierBlock, 4, 16);
            byte[] verifier = random.븹(16, true);
            byte[] verifierHash = new byte[32];
            cipher = DeriveKey(hash, salt, 0, password, 128, true);
            byte[] encryptedVerifier = new byte[16];
            byte[] encryptedVerifierHash = new byte[32];
            byte[] computedHash = hash.콓(verifier);
            // The digest is copied into a zeroed 32-byte buffer, so a shorter digest is padded
            // with zeros before encryption.
            Array.Copy(computedHash, 0, verifierHash, 0, computedHash.Length);
            cipher.븹(verifier, 0, 16, encryptedVerifier, 0);
            cipher.븹(verifierHash, 0, 32, encryptedVerifierHash, 0);
            Array.Copy(encryptedVerifier, 0, verifierBlock, 20, 16);
            verifierBlock[36] = 20;
            Array.Copy(encryptedVerifierHash, 0, verifierBlock, 40, 32);
        }
        output.Write(verifierBlock, 0, verifierBlock.Length);
        return cipher;
    }

    /// <summary>
    /// Reading factory, with the same cleanup as the writing one. Any exception, including a
    /// malformed package, is swallowed and the method returns null.
    /// </summary>
    internal static 섄 븹(Stream input, 졇 owner) {
        슐 openedPackage = null;
        쀾 createdStorage = null;
        try {
            createdStorage = new 쀾();
            openedPackage = GetPackageFactory().븹(input, FileMode.Open, FileAccess.Read, owner.뼕());
            return new 섄(openedPackage, owner, createdStorage, input);
        } catch {
            if (createdStorage != null)
                createdStorage.Dispose();
            if (openedPackage != null)
                openedPackage.뼕();
            return null;
        }
    }

    /// <summary>
    /// Builds a 셆 around an instance that has no package, storage or source stream, only the
    /// workbook set and workbook.
    /// </summary>
    internal static 셆 븹(string name, 쌵 owner) {
        return new 셆(new 섄(null, owner.boi, null, null) { workbook = owner }, name);
    }

    internal IPackagePart 븹(Uri uri) {
        return this.package.뽢(uri);
    }

    /// <summary>
    /// Resolves the package-level officeDocument relationship against the root. When that
    /// relationship is absent, both fields are left as they are.
    /// </summary>
    internal void 뻴() {
        IPackageRelationship packageRelationship = this.package.뼶("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
        if (packageRelationship == null)
            return;
        this.workbookUri = this.package.뽗(new Uri("/", UriKind.Relative), packageRelationship.TargetUri);
        this.workbookPart = this.package.뽢(this.workbookUri);
    }

    /// <summary>
    /// Opens the workbook and returns it built from the related parts. Any other content type, or a
    /// missing workbook part, reaches 뻩, which always throws, so null is never actually returned.
    /// </summary>
    internal 쌵 븹(졇 owner, string fileName, bool keepVba) {
        this.뻴();
        if (this.workbookPart != null) {
            bool macroEnabled = false;
            // Because of short-circuit evaluation, macroEnabled is assigned only when the first
            // content type does not match. For the normal workbook type it stays false.
            if (this.workbookPart.ContentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml" || (macroEnabled = this.workbookPart.ContentType == "application/vnd.ms-excel.sheet.macroEnabled.main+xml")) {
                셆 theme = this.비(this.workbookPart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme");
                셆 styles = this.비(this.workbookPart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
                셆 sharedStrings = this.비(this.workbookPart, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
                셆 coreProperties = this.븹("http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties");
                셆 customProperties = this.븹("http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties");
                Stream vbaProject = null;
                // A VBA stream is read only for macro-enabled workbooks when the owner's ReadVBA
                // is on. When it is off, keepVba is forced to false, while non-macro workbooks
                // pass keepVba through unchanged.
                if (macroEnabled) {
                    if (owner.get_ReadVBA())
                        vbaProject = this.빏(this.workbookPart, "http://schemas.microsoft.com/office/2006/relationships/vbaProject");
                    else
                        keepVba = false;
                }
                셆 workbookReader = this.븹(this.workbookPart);
                try {
                    return new 쌵(owner, fileName, keepVba, workbookReader, theme, styles, sharedStrings, coreProperties, customProperties, vbaProject, macroEnabled);
                } finally {
                    if (theme != null)
                        theme.Dispose();
                    if (styles != null)
                        styles.Dispose();
                    if (sharedStrings != null)
                        sharedStrings.Dispose();
                    if (coreProperties != null)
                        coreProperties.Dispose();
                    if (customProperties != null)
                        customProperties.Dispose();
                    if (workbookReader != null)
                        workbookReader.Dispose();
                }
            }
        }
        this.뻩();
        return null;
    }

    /// <summary>
    /// A missing relationship returns null, while a relationship whose target part does not exist
    /// throws as a corrupt document.
    /// </summary>
    internal Stream 빏(IPackagePart part, string relationshipType) {
        IPackageRelationship relationshipByType = part.GetRelationshipByType(relationshipType);
        if (relationshipByType != null) {
            Uri targetUri = this.package.뽗(part.Uri, relationshipByType.TargetUri);
            part = this.package.뽢(targetUri);
            if (part != null)
                return part.GetStreamReader();
            this.뻩();
        }
        return null;
    }

    /// <summary>
    /// Returns null when the relationship is missing. A missing target part throws inside
    /// 븹(IPackagePart).
    /// </summary>
    internal 셆 비(IPackagePart part, string relationshipType) {
        IPackageRelationship relationshipByType = part.GetRelationshipByType(relationshipType);
        if (relationshipByType != null)
            return this.븹(this.package.뽢(this.package.뽗(part.Uri, relationshipByType.TargetUri)));
        else
            return null;
    }

    /// <summary>
    /// Same as 비(IPackagePart, string), but it looks up package-level relationships and resolves
    /// targets from the root.
    /// </summary>
    internal 셆 븹(string relationshipType) {
        IPackageRelationship relationship = this.package.뼶(relationshipType);
        if (relationship != null)
            return this.븹(this.package.뽢(this.package.뽗(new Uri("/", UriKind.Relative), relationship.TargetUri)));
        else
            return null;
    }

    /// <summary>
    /// Wraps the part's stream in 숗 along with storage and the source stream. A null part throws as
    /// a corrupt document.
    /// </summary>
    internal 셆 븹(IPackagePart part) {
        if (part != null)
            return new 셆(this, part, new 숗(part.GetStreamReader(), false, this.storage, this.sourceStream));
        this.뻩();
        return null;
    }

    internal Uri 븹(Uri baseUri, Uri relativeUri) {
        return this.package.뽗(baseUri, relativeUri);
    }

    /// <summary>
    /// Looks up by relationship id rather than type. The resolved part is returned through
    /// targetPart even when it is null, before 븹 throws for it.
    /// </summary>
    internal 셆 비(
      IPackagePart part,
      string relationshipId,
      out IPackagePart targetPart) {
        IPackageRelationship packageRelationship = part.GetRelationship(relationshipId);
        Uri targetUri = this.package.뽗(part.Uri, packageRelationship.TargetUri);
        targetPart = this.package.뽢(targetUri);
        return this.븹(targetPart);
    }

    /// <summary>
    /// Like 비 with an id, but it builds a 섰 instead of a 셆.
    /// </summary>
    internal 섰 븹(
      IPackagePart part,
      string relationshipId,
      out IPackagePart targetPart) {
        IPackageRelationship packageRelationship = part.GetRelationship(relationshipId);
        Uri targetUri = this.package.뽗(part.Uri, packageRelationship.TargetUri);
        part = this.package.뽢(targetUri);
        targetPart = part;
        if (part != null)
            return new 섰(this, part, new 숗(part.GetStreamReader(), false, this.storage, this.sourceStream));
        this.뻩();
        return null;
    }

    internal IPackageRelationship 븹(IPackagePart part, string relationshipId) {
        return part.GetRelationship(relationshipId);
    }

    /// <summary>
    /// Reads the table set through 븹(싾&lt;int&gt;).
    /// </summary>
    internal int 빚(int index) {
        return this.indexTable[index];
    }

    internal void 뻩() {
        throw new IOException("Corrupt OpenXML document.");
    }

    internal void 뻞() {
        throw new IOException("Unsupported OpenXML document.");
    }

    /// <summary>
    /// Adds a package-level relationship with the next id from the shared counter, then creates the
    /// part. Passing the counter by ref keeps ids rising across the workbook, core and custom
    /// relationships.
    /// </summary>
    private IPackagePart CreatePackagePart(string path, string relationshipType, string contentType, ref int relationshipCount) {
        Uri partUri = this.package.뽌(new Uri(path, UriKind.Relative));
        this.package.뼫(partUri, relationshipType, this.븹(ref relationshipCount));
        return this.package.뼠(partUri, contentType);
    }

    /// <summary>
    /// Save sequence. It registers with the workbook set and workbook, creates the workbook part
    /// and the optional property parts, queues their writers, drains the queue, and then finishes
    /// the package with 뼕. The finally block clears the registrations even when writing fails.
    /// </summary>
    internal void 뻓() {
        this.workbookSet.븹(this);
        try {
            this.workbook.븹(this);
            this.workbookUri = this.package.뽌(new Uri(섄.bfj + "workbook.xml", UriKind.Relative));
            // Ids come from 1, 2, 3 in order: the workbook relationship takes 1, core properties
            // 2, and custom properties 3, or 2 when there is no core part.
            int relationshipCount = 0;
            this.package.뼫(this.workbookUri, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", this.븹(ref relationshipCount));
            this.workbookPart = this.package.뼠(this.workbookUri, this.뺲() ? "application/vnd.ms-excel.sheet.macroEnabled.main+xml" : "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
            if (this.workbook.븹(true, false)) {
                IPackagePart corePart = this.CreatePackagePart("docProps/core.xml", "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties", "application/vnd.openxmlformats-package.core-properties+xml", ref relationshipCount);
                this.븹(corePart, new Action<셑>(this.WriteCoreProperties));
            }
            // The custom-properties part is created only when 섏().빚() is greater than 0.
            if (this.workbook.섏().빚() > 0) {
                IPackagePart customPart = this.CreatePackagePart("docProps/custom.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties", "application/vnd.openxmlformats-officedocument.custom-properties+xml", ref relationshipCount);
                this.븹(customPart, new Action<셑>(this.WriteCustomProperties));
            }
            // The workbook part is queued after the property parts, so its content is written
            // after theirs.
            this.븹(this.workbookPart, new Action<셑>(this.WriteWorkbook));
            // Drains until empty, so parts queued while earlier parts are being written are also
            // written in this save.
            while (this.pendingParts.Count != 0)
                this.pendingParts.Dequeue().Write(this);
            this.package.뼕();
        } finally {
            this.workbook.뼊();
            this.workbookSet.븹((섄)null);
            this.workbookSet.븹((썋.퐂)null);
        }
    }

    /// <summary>
    /// Creates a part at the given relative path without adding any relationship.
    /// </summary>
    internal IPackagePart 븹(string path, string contentType) {
        Uri partUri = new Uri(path, UriKind.Relative);
        return this.package.뼠(partUri, contentType);
    }

    /// <summary>
    /// Queues a writer that produces a complete XML document.
    /// </summary>
    internal void 븹(IPackagePart part, Action<셑> writeAction) {
        if (this.pendingParts == null)
            this.pendingParts = new Queue<PendingPart>(1);
        this.pendingParts.Enqueue(new XmlPart(part, writeAction));
    }

    /// <summary>
    /// Queues a writer that produces XML without a declaration.
    /// </summary>
    internal void 븹(IPackagePart part, Action<섻> writeAction) {
        if (this.pendingParts == null)
            this.pendingParts = new Queue<PendingPart>(1);
        this.pendingParts.Enqueue(new XmlFragmentPart(part, writeAction));
    }

    /// <summary>
    /// Queues a writer that receives the raw part stream.
    /// </summary>
    internal void 븹(IPackagePart part, Action<Stream> writeAction) {
        if (this.pendingParts == null)
            this.pendingParts = new Queue<PendingPart>(1);
        this.pendingParts.Enqueue(new StreamPart(part, writeAction));
    }

    /// <summary>
    /// Creates a part related to the given part, then queues it with the matching writer kind.
    /// </summary>
    internal void 븹(
      IPackagePart part,
      string path,
      string contentType,
      string relationshipType,
      string relationshipId,
      Action<셑> writeAction) {
        this.븹(part.CreateRelatedPart(path, contentType, relationshipType, relationshipId), writeAction);
    }

    internal void 븹(
      IPackagePart part,
      string path,
      string contentType,
      string relationshipType,
      string relationshipId,
      Action<섻> writeAction) {
        this.븹(part.CreateRelatedPart(path, contentType, relationshipType, relationshipId), writeAction);
    }

    internal void 븹(
      IPackagePart part,
      string path,
      string contentType,
      string relationshipType,
      string relationshipId,
      Action<Stream> writeAction) {
        this.븹(part.CreateRelatedPart(path, contentType, relationshipType, relationshipId), writeAction);
    }

    /// <summary>
    /// Maps a 0-based index to an id, so index 0 gives the same id as the first counter value.
    /// </summary>
    internal string 빏(int index) {
        return 셑.빏(index + 1);
    }

    /// <summary>
    /// Pre-increments the counter, so a counter at 0 yields the id for 1 and is left at 1.
    /// </summary>
    internal string 븹(ref int relationshipCount) {
        relationshipCount = relationshipCount + 1;
        return 셑.빏(relationshipCount);
    }

    /// <summary>
    /// The workbook set is dereferenced to copy its options, so it must not be null even in the
    /// package-less case.
    /// </summary>
    private 섄(슐 package, 졇 workbookSet, 쀾 storage, Stream sourceStream) {
        this.package = package;
        this.workbookSet = workbookSet;
        this.options = workbookSet.eew.뻴();
        this.storage = storage;
        this.sourceStream = sourceStream;
    }

    private static 슛 GetPackageFactory() {
        return 슛.bkb;
    }

    /// <summary>
    /// Created on first access and reused for the rest of the instance's life.
    /// </summary>
    [SpecialName]
    internal Dictionary<Uri, 팦.aha> 뺽() {
        if (this.cachedParts == null)
            this.cachedParts = new Dictionary<Uri, 팦.aha>();
        return this.cachedParts;
    }

    [SpecialName]
    internal bool 뺲() {
        return this.fileFormat == SpreadsheetGear.FileFormat.OpenXMLWorkbookMacroEnabled;
    }

    /// <summary>
    /// Delegates to indexMap, which is the same map the workbook writer receives.
    /// </summary>
    internal int 비(int index) {
        return this.indexMap.븹(index);
    }

    [SpecialName]
    internal 샮 뺧() {
        if (this.auxiliaryData == null)
            this.auxiliaryData = new 샮();
        return this.auxiliaryData;
    }

    /// <summary>
    /// Reports whether 뺧 has created the data yet, without creating it.
    /// </summary>
    [SpecialName]
    internal bool 뺜() {
        return this.auxiliaryData != null;
    }

    [SpecialName]
    internal 샹 뺑() {
        if (this.auxiliaryInfo == null)
            this.auxiliaryInfo = new 샹();
        return this.auxiliaryInfo;
    }

    /// <summary>
    /// Returns the entry on top of the stack, or null when the stack is empty or was never
    /// allocated.
    /// </summary>
    [SpecialName]
    internal 섏 뺆() {
        if (this.contextStack != null && this.contextCount - 1 >= 0 && this.contextCount - 1 < this.contextStack.Length)
            return this.contextStack[this.contextCount - 1];
        else
            return null;
    }

    /// <summary>
    /// Pushing the object that is already on top does nothing, so repeated pushes collapse into
    /// one. When full, capacity doubles with a minimum of 2 (0 to 2, 2 to 4, 4 to 8), and an
    /// existing 섏 in the slot is reused.
    /// </summary>
    internal void 비(팦.eu.ev.ew item) {
        섏 current = this.뺆();
        if (current != null && (object)current.뻈() == (object)item)
            return;
        if (this.contextStack == null || this.contextCount == this.contextStack.Length) {
            섏[] grown = new 섏[Math.Max(2, this.contextCount * 2)];
            if (this.contextCount != 0)
                쇠.븹((Array)this.contextStack, (Array)grown, this.contextCount);
            this.contextStack = grown;
        }
        int index = this.contextCount;
        this.contextCount = index + 1;
        current = this.contextStack[index];
        if (current == null) {
            current = new 섏();
            this.contextStack[index] = current;
        }
        current.븹(item);
    }

    /// <summary>
    /// Pops only when the top entry holds this same item; otherwise nothing changes. Since repeated
    /// pushes collapse, pushing A twice and popping A once empties the stack.
    /// </summary>
    internal void 븹(팦.eu.ev.ew item) {
        섏 current = this.뺆();
        if (current == null || (object)current.뻈() != (object)item)
            return;
        current.븹((팦.eu.ev.ew)null);
        --this.contextCount;
    }

    [SpecialName]
    internal 섥 빻() {
        if (this.auxiliaryCache == null)
            this.auxiliaryCache = new 섥();
        return this.auxiliaryCache;
    }

    /// <summary>
    /// Each call takes the next number, for example xl/comments1.xml and then xl/comments2.xml.
    /// </summary>
    internal string 빰() {
        this.commentsCount = this.commentsCount + 1;
        return 섄.bfj + "comments" + this.commentsCount.ToString() + ".xml";
    }

    internal string 빥() {
        this.ctrlPropCount = this.ctrlPropCount + 1;
        return 섄.bfj + "ctrlProps/ctrlProp" + this.ctrlPropCount.ToString() + ".xml";
    }

    /// <summary>
    /// The name comes only from drawingCount: the first call gives xl/drawings/drawing1.xml.
    /// </summary>
    internal string 븹(int index) {
        this.drawingCount = this.drawingCount + 1;
        return 섄.bfj + "drawings/drawing" + this.drawingCount.ToString() + ".xml";
    }

    internal string 빚() {
        this.vmlDrawingCount = this.vmlDrawingCount + 1;
        return 섄.bfj + "drawings/vmlDrawing" + this.vmlDrawingCount.ToString() + ".vml";
    }

    internal string 빏() {
        this.chartCount = this.chartCount + 1;
        return 섄.bfj + "charts/chart" + this.chartCount.ToString() + ".xml";
    }

    [SpecialName]
    internal 싾<int> 비() {
        return this.indexTable;
    }

    internal void 븹(싾<int> value) {
        this.indexTable = value;
    }

    private static string AddName(NameTable nameTable, string name) {
        return nameTable.Add(name);
    }

    /// <summary>
    /// Builds a fresh NameTable on every call and preloads it with the namespace strings.
    /// NameTable.Add returns the stored instance when a string is already present, so the identical
    /// constants share one entry.
    /// </summary>
    internal static XmlReaderSettings 븹() {
        NameTable nameTable = new NameTable();
        AddName(nameTable, 섄.뽌);
        AddName(nameTable, 섄.뽗);
        AddName(nameTable, 섄.뽭);
        AddName(nameTable, 섄.뾙);
        AddName(nameTable, 섄.뾤);
        AddName(nameTable, 섄.뾯);
        AddName(nameTable, 섄.뾺);
        AddName(nameTable, 섄.뿐);
        AddName(nameTable, 섄.뿛);
        AddName(nameTable, 섄.뿦);
        AddName(nameTable, 섄.뿱);
        AddName(nameTable, 섄.뿼);
        AddName(nameTable, 섄.쀇);
        AddName(nameTable, 섄.쀒);
        AddName(nameTable, 섄.쀝);
        AddName(nameTable, 섄.쀨);
        AddName(nameTable, 섄.쀳);
        AddName(nameTable, 섄.쀾);
        AddName(nameTable, 섄.쁉);
        AddName(nameTable, 섄.쁔);
        AddName(nameTable, 섄.쁟);
        AddName(nameTable, 섄.쁪);
        AddName(nameTable, 섄.쁵);
        AddName(nameTable, 섄.삀);
        AddName(nameTable, 섄.삋);
        AddName(nameTable, 섄.삖);
        AddName(nameTable, 섄.삡);
        AddName(nameTable, 섄.사);
        XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
        xmlReaderSettings.NameTable = nameTable;
        return xmlReaderSettings;
    }
    /// <summary>
    /// Several of these fields hold the same main spreadsheet namespace string.
    /// </summary>
    internal static readonly string 뽌 = "http://schemas.openxmlformats.org/drawingml/2006/chart";
    internal static readonly string 뽗 = "http://schemas.microsoft.com/office/drawing/2014/chartex";
    internal static readonly string 뽢 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 뽭 = "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";
    internal static readonly string 뽸 = "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex";
    internal static readonly string 뾃 = "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex";
    internal static readonly string 뾎 = "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex";
    internal static readonly string 뾙 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 뾤 = "http://schemas.openxmlformats.org/drawingml/2006/main";
    internal static readonly string 뾯 = "http://schemas.microsoft.com/office/2006/encryption";
    internal static readonly string 뾺 = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
    internal static readonly string 뿅 = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac";
    internal static readonly string 뿐 = "http://schemas.microsoft.com/office/drawing/2010/main";
    internal static readonly string 뿛 = "http://schemas.microsoft.com/office/excel/2006/main";
    internal static readonly string 뿦 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 뿱 = "http://schemas.openxmlformats.org/markup-compatibility/2006";
    internal static readonly string 뿼 = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    internal static readonly string 쀇 = "http://schemas.openxmlformats.org/package/2006/content-types";
    internal static readonly string 쀒 = "http://schemas.openxmlformats.org/package/2006/relationships";
    internal static readonly string 쀝 = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
    internal static readonly string 쀨 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 쀳 = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
    internal static readonly string 쀾 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 쁉 = "http://schemas.openxmlformats.org/drawingml/2006/main";
    internal static readonly string 쁔 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 쁟 = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal static readonly string 쁪 = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
    internal static readonly string 쁵 = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
    internal static readonly string 삀 = "http://purl.org/dc/elements/1.1/";
    internal static readonly string 삋 = "http://purl.org/dc/terms/";
    internal static readonly string 삖 = "http://purl.org/dc/dcmitype/";
    internal static readonly string 삡 = "http://www.w3.org/2001/XMLSchema-instance";
    internal static readonly string 사 = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
    internal static readonly string[] 삷 = new string[2]
    {
        섄.뾺,
        섄.뿛
    };
    internal static readonly string[] 샂 = new string[3]
    {
        섄.쁔,
        섄.뾺,
        섄.뿛
    };
    internal static readonly string[] 샍 = new string[2]
    {
        섄.쁟,
        섄.뿱
    };
    internal static readonly string[] 샘 = new string[3]
    {
        섄.쀳,
        섄.뽭,
        섄.뿱
    };
    internal static readonly string[] 샣 = new string[3]
    {
        섄.쀳,
        섄.뾤,
        섄.뽭
    };
    internal static readonly string[] 샮 = new string[2]
    {
        섄.쀳,
        섄.뽭
    };

    /// <summary>
    /// This and the next two methods are the write callbacks that 뻓 queues for the core, custom and
    /// workbook parts.
    /// </summary>
    private void WriteCoreProperties(셑 writer) {
        this.workbook.빏(writer);
    }

    private void WriteCustomProperties(셑 writer) {
        this.workbook.비(writer);
    }

    private void WriteWorkbook(셑 writer) {
        this.workbook.뿛().븹(writer, this.indexMap);
    }

    /// <summary>
    /// Writes a password-encrypted package into a compound file on the output stream. The info
    /// stream is written at initialization, and the package content later through the cipher
    /// returned by WriteEncryptionInfo.
    /// </summary>
    internal class bx : 읶 {
        private 졇 workbookSet;
        private 쓌.rr options;
        private Stream output;
        private 항 password;
        private 콿 compoundFile;
        private Stream encryptingStream;
        private 쾕 packageStream;
        private 쾕 infoStream;
        private volatile bool initialized;
        private 퓿 cipher;
        private Exception initError;

        internal bx(졇 workbookSet, Stream output, 항 password) {
            this.workbookSet = workbookSet;
            this.options = workbookSet.eew.뻴();
            this.output = output;
            this.password = password;
        }

        /// <summary>
        /// Runs under a lock, and initialized is set before the work starts, so initialization is
        /// attempted once. With throwOnError false, a failure is stored and rethrown by the next
        /// call; with true, it propagates.
        /// </summary>
        internal void 븹(bool throwOnError) {
            lock (this) {
                if (!this.initialized) {
                    try {
                        this.initialized = true;
                        this.compoundFile = 콿.비(this.output);
                        this.infoStream = this.compoundFile.비("EncryptionInfo", 0);
                        this.packageStream = this.compoundFile.비("EncryptedPackage", 0);
                        // The random source comes from the options copied in the constructor.
                        this.cipher = 섄.WriteEncryptionInfo((Stream)this.infoStream, this.password, this.options.dnk.숗);
                        this.infoStream.Close();
                        this.encryptingStream = this.cipher.비((Stream)this.packageStream);
                    } catch (Exception ex) {
                        if (throwOnError)
                            throw;
                        else
                            this.initError = ex;
                    }
                } else if (this.initError != null)
                    throw this.initError;
            }
        }

        /// <summary>
        /// Writes the 8-byte content length unencrypted, then the content through the cipher, then
        /// zero padding to a multiple of 16. For example, a length of 100 gives 16 - 4 = 12 zero
        /// bytes, while 96 gives a count of 16 and no padding.
        /// </summary>
        internal void 븹(숸 content) {
            try {
                this.븹(true);
                byte[] bytes = BitConverter.GetBytes(content.Length);
                this.packageStream.Write(bytes, 0, 8);
                long length = content.Length;
                content.븹(this.encryptingStream, true);
                int count = 16 - (int)(length % 16L);
                if (count < 16) {
                    while (count > 0) {
                        this.encryptingStream.WriteByte((byte)0);
                        --count;
                    }
                }
            } finally {
                if (this.encryptingStream != null)
                    this.encryptingStream.Dispose();
                if (this.cipher != null)
                    this.cipher.Dispose();
                this.compoundFile.뼕();
            }
        }

        /// <summary>
        /// Lets initialization run early without throwing; any error is deferred to the next call
        /// of 븹.
        /// </summary>
        void 읶.앦() {
            if (this.initialized)
                return;
            this.븹(false);
        }
    }

    /// <summary>
    /// Encrypts through 퓞. Call 븹() to get the stream that receives the package, then 븹(뻈.j) to
    /// finish. Eight zero bytes are reserved at the start for the length, which is filled in at the
    /// end.
    /// </summary>
    internal class bz {
        private Stream output;
        private 퓞 encryptor;
        private 콿 compoundFile;
        private 쾕 packageStream;
        private 쾕 infoStream;
        private 퓞.aov encryptingStream;

        internal bz(뻈.j random, Stream output, 항 password, 퓞 encryptor) {
            this.output = output;
            this.encryptor = encryptor;
            encryptor.븹(random);
        }

        internal Stream 븹() {
            this.compoundFile = 콿.비(this.output);
            this.infoStream = this.compoundFile.비("EncryptionInfo", 0);
            this.packageStream = this.compoundFile.비("EncryptedPackage", 0);
            this.packageStream.Write(new byte[8], 0, 8);
            // The segment starts at offset 8, so the encrypted data follows the reserved length
            // bytes.
            쉎 segment = new 쉎(this.packageStream, 8L, 0L, this);
            this.encryptingStream = new 퓞.aov(segment, this.encryptor, 0L);
            return this.encryptingStream;
        }

        /// <summary>
        /// The length is read before the stream is closed. The stream is then rewound to write it
        /// over the reserved bytes, and the encryptor writes the info stream before both streams
        /// and the compound file are closed.
        /// </summary>
        internal void 븹(뻈.j random) {
            byte[] sizeBytes = new byte[8];
            쇠.븹(sizeBytes, 0, this.encryptingStream.Length);
            this.encryptingStream.Close();
            this.packageStream.Position = 0L;
            this.packageStream.Write(sizeBytes, 0, 8);
            this.encryptor.븹((Stream)this.packageStream, (Stream)this.infoStream, random);
            this.packageStream.Close();
            this.infoStream.Close();
            this.compoundFile.뼕();
            this.encryptor.뺆();
        }
    }

    /// <summary>
    /// A queued part whose Write runs once, when 뻓 dequeues it.
    /// </summary>
    private abstract class PendingPart {
        protected IPackagePart part;
        internal abstract void Write(섄 owner);
        internal PendingPart(IPackagePart part) {
            this.part = part;
        }
    }

    private class XmlPart : PendingPart {
        private Action<셑> writeAction;
        internal XmlPart(IPackagePart part, Action<셑> writeAction) : base(part) {
            this.writeAction = writeAction;
        }
        /// <summary>
        /// The writer is disposed when the using block ends, before FinishCreatingStream is called.
        /// 뺜 runs before the callback writes any content.
        /// </summary>
        internal override void Write(섄 owner) {
            Stream output = new 숗(this.part.CreateStream(), true, owner.storage, owner.sourceStream);
            셑 writer = new 셑(owner, this.part, XmlWriter.Create(output), output, 1);
            using (writer) {
                writer.뺜();
                this.writeAction(writer);
            }
            this.part.FinishCreatingStream();
        }
    }

    private class XmlFragmentPart : PendingPart {
        private Action<섻> writeAction;
        internal XmlFragmentPart(IPackagePart part, Action<섻> writeAction) : base(part) {
            this.writeAction = writeAction;
        }
        internal override void Write(섄 owner) {
            Stream output = new 숗(this.part.CreateStream(), true, owner.storage, owner.sourceStream);
            // The XML declaration is omitted, and unlike XmlPart, 뺜 is not called.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            섻 writer = new 섻(owner, this.part, XmlWriter.Create(output, settings), output, 1);
            using (writer) {
                this.writeAction(writer);
            }
            this.part.FinishCreatingStream();
        }
    }

    private class StreamPart : PendingPart {
        private Action<Stream> writeAction;
        internal StreamPart(IPackagePart part, Action<Stream> writeAction) : base(part) {
            this.writeAction = writeAction;
        }
        /// <summary>
        /// The stream is handed to the callback without a 숗 wrapper and is disposed before the part
        /// is finished.
        /// </summary>
        internal override void Write(섄 owner) {
            using (Stream output = this.part.CreateStream()) {
                this.writeAction(output);
            }
            this.part.FinishCreatingStream();
        }
    }
}
