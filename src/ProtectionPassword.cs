/// <summary>
/// Holds one protection state and its password verifier, which may be a salted hash, a legacy
/// 16-bit hash or a PasswordKey entered through TryChangeProtection, and computes a missing form on
/// demand. TryChangeProtection checks a supplied password against whichever verifier is stored. On
/// a match it remembers the key and sets the protected flag. WriteAttributes writes the salted form
/// when one exists or can be computed from the key, and otherwise the legacy hash. Hashing goes
/// through the static helpers below: LegacyPasswordHash and CodePagePasswordHash give the 16-bit
/// form, and PasswordHasher gives the salted form.
/// </summary>
internal class ProtectionPassword {
    private 꼖 workbook;
    private string algorithmName;
    private byte[] saltValue;
    private uint spinCount;
    private byte[] hashValue;
    private PasswordKey password;
    private ushort legacyHash;
    private bool isProtected;
    internal ProtectionPassword(꼖 workbook) {
        this.workbook = workbook;
    }
    /// <summary>
    /// Copies field by field; the hash and salt arrays are shared with source by reference, not
    /// duplicated.
    /// </summary>
    internal ProtectionPassword(꼖 workbook, ProtectionPassword source) {
        this.workbook = workbook;
        legacyHash = source.legacyHash;
        algorithmName = source.algorithmName;
        hashValue = source.hashValue;
        saltValue = source.saltValue;
        spinCount = source.spinCount;
        password = source.password;
        isProtected = source.isProtected;
    }
    internal void Clear() {
        legacyHash = 0;
        algorithmName = null;
        hashValue = null;
        saltValue = null;
        spinCount = 0u;
        password = null;
        isProtected = false;
    }
    internal bool IsEmpty() {
        return legacyHash == 0 && algorithmName == null && hashValue == null && saltValue == null && spinCount == 0u && password == null && !isProtected;
    }
    [System.Diagnostics.Conditional("DEBUG")]
    internal void AssertValid() {
    }
    /// <summary>
    /// Prefers the salted form, which needs algorithmName, hashValue, saltValue and a nonzero
    /// spinCount. Otherwise a nonzero legacyHash is used, and with neither it returns null rather
    /// than an unprotected instance.
    /// </summary>
    internal static ProtectionPassword Create(꼖 workbook, string algorithmName, byte[] hashValue, byte[] saltValue, uint spinCount, ushort legacyHash) {
        ProtectionPassword result = null;
        if (algorithmName != null && hashValue != null && saltValue != null && spinCount > 0u) {
            (result = new ProtectionPassword(workbook)).SetHash(algorithmName, hashValue, saltValue, spinCount);
        } else if (legacyHash != 0) {
            (result = new ProtectionPassword(workbook)).SetLegacyHash(legacyHash);
        }
        return result;
    }
    internal void SetHash(string algorithmName, byte[] hashValue, byte[] saltValue, uint spinCount) {
        this.algorithmName = algorithmName;
        this.hashValue = hashValue;
        this.saltValue = saltValue;
        this.spinCount = spinCount;
        isProtected = true;
    }
    /// <summary>
    /// Returns 0 while unprotected, even if a hash is stored. When a key is known but no legacy
    /// hash is stored, the hash is computed once and cached. Since legacyHash is 0 at that point,
    /// ComputeLegacyHash never reaches the code-page branch, so the null plain text goes unused.
    /// </summary>
    internal ushort GetLegacyHash() {
        if (isProtected) {
            if (legacyHash == 0 && password != null) {
                legacyHash = this.ComputeLegacyHash(password, null);
            }
            return legacyHash;
        }
        return 0;
    }
    internal byte[] GetHashValue() {
        if (isProtected) {
            // Computing from the key also fixes the salt, algorithm and spin count if no salt was
            // set yet (see ComputeHash).
            if (hashValue == null && password != null) {
                hashValue = this.ComputeHash(password);
            }
            return hashValue;
        }
        return null;
    }
    internal void SetLegacyHash(ushort hash) {
        legacyHash = hash;
        isProtected = true;
    }
    /// <summary>
    /// Returns whether the password is accepted for the requested change. The finally block nulls
    /// the caller's passwordText on every exit, including the early returns.
    /// </summary>
    internal bool TryChangeProtection(ref string passwordText, out bool stateChanged, bool protect) {
        try {
            stateChanged = false;
            // With null or empty text, the call succeeds only when the state is currently
            // unprotected, whatever protect asks, and it changes nothing.
            if (passwordText != null && passwordText.Length != 0) {
                // This is set from the requested direction before the password is checked. It can
                // be true even when the method then returns false, for example when unprotecting
                // with a wrong password.
                stateChanged = isProtected != protect;
                PasswordKey candidate = new PasswordKey(passwordText);
                if (candidate.KeyEquals(password)) {
                    isProtected = protect;
                    return true;
                }
                if (isProtected) {
                    // Once a key is remembered, only that key passes; the stored hashes are not
                    // checked again.
                    if (password != null) {
                        return false;
                    }
                    // The salted hash takes priority over the legacy hash. On a match the key is
                    // remembered, so later checks and writes use it directly.
                    if (hashValue != null) {
                        if (Utilities.AreEqual(hashValue, this.ComputeHash(candidate))) {
                            password = candidate;
                            isProtected = protect;
                            return true;
                        }
                        return false;
                    }
                    // Falls back to the 16-bit hash. ComputeLegacyHash also accepts the code-page
                    // variant when the plain hash differs from the stored one.
                    if (legacyHash == this.ComputeLegacyHash(candidate, passwordText)) {
                        password = candidate;
                        isProtected = protect;
                        return true;
                    }
                    return false;
                }
                // From the unprotected state, protecting wipes any old verifier and starts over
                // with the new key, whose hashes are computed later. Unprotecting with a password
                // just succeeds.
                if (protect) {
                    this.Clear();
                    stateChanged = true;
                    password = candidate;
                    isProtected = protect;
                }
                return true;
            }
            return !isProtected;
        } finally {
            passwordText = null;
        }
    }
    internal bool IsProtected() {
        return isProtected;
    }
    /// <summary>
    /// forWorkbook selects the workbook-prefixed attribute names. A remembered key with no stored
    /// hash is hashed here first, so the legacy attribute is written only when no salted hash
    /// exists or can be made.
    /// </summary>
    internal void WriteAttributes(XmlPartWriter writer, bool forWorkbook) {
        if (password != null && hashValue == null) {
            hashValue = this.ComputeHash(password);
        }
        if (hashValue != null) {
            writer.WriteEncodedAttribute(forWorkbook ? "workbookAlgorithmName" : "algorithmName", algorithmName);
            writer.WriteAttribute(forWorkbook ? "workbookHashValue" : "hashValue", System.Convert.ToBase64String(hashValue));
            writer.WriteAttribute(forWorkbook ? "workbookSaltValue" : "saltValue", System.Convert.ToBase64String(saltValue));
            writer.WriteAttribute(forWorkbook ? "workbookSpinCount" : "spinCount", spinCount.ToString());
            return;
        }
        if (legacyHash != 0) {
            writer.WriteAttribute(forWorkbook ? "workbookPassword" : "password", XmlPartWriter.ToHex((int)legacyHash));
        }
    }
    internal void Unprotect() {
        isProtected = false;
    }
    internal void Protect() {
        isProtected = true;
    }
    /// <summary>
    /// Returns the XOR hash of the key's single-byte data unless a nonzero stored hash disagrees
    /// with it. In that case the hash of plainText in the current ANSI code page is tried, and it
    /// is returned if it matches the stored value.
    /// </summary>
    internal ushort ComputeLegacyHash(PasswordKey value, string plainText = null) {
        ushort hash = (ushort)LegacyPasswordHash.Compute(value, false);
        if (hash != legacyHash && legacyHash != 0) {
            ushort alternateHash = (ushort)CodePagePasswordHash.Compute(plainText);
            if (legacyHash == alternateHash) {
                hash = alternateHash;
            }
        }
        return hash;
    }
    /// <summary>
    /// The first call without a salt fixes the salted parameters: 16 random bytes from the calc
    /// engine's random source, SHA-512 and 100000 spins. Later calls reuse them until SetHash or
    /// Clear replaces them.
    /// </summary>
    internal byte[] ComputeHash(PasswordKey value) {
        if (saltValue == null) {
            CalcEngine.CompilerState compilerState = workbook.calcEngine.GetFrame();
            saltValue = compilerState.state.random.NextBytes(16, true);
            algorithmName = "SHA-512";
            spinCount = 100000u;
        }
        return PasswordHasher.Hash(value, algorithmName, saltValue, spinCount);
    }
}
/// <summary>
/// The legacy 16-bit sheet-protection hash of a password's single-byte characters (the XOR
/// verifier).
/// </summary>
internal static class LegacyPasswordHash {
    internal static int Compute(PasswordKey value, bool verifier) {
        int hash = 0;
        // The hash is captured inside the callback, so the result stays 0 if GetSingleByteKeyData
        // never invokes it.
        value.GetSingleByteKeyData(bytes => hash = XorPassword.GetVerifier(bytes, verifier));
        return hash;
    }
}
/// <summary>
/// The legacy hash of the plain text's bytes in the system's ANSI code page, for hashes written
/// from non-Latin passwords.
/// </summary>
internal static class CodePagePasswordHash {
    internal static int Compute(string plainText) {
        System.Text.Encoding encoding;
        try {
            // Falls back to ASCII when no encoding is available for the current culture's ANSI
            // code page. plainText must not be null, because Encoding.GetBytes throws
            // ArgumentNullException for null.
            encoding = System.Text.Encoding.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
        } catch {
            encoding = System.Text.Encoding.ASCII;
        }
        return XorPassword.GetVerifier(encoding.GetBytes(plainText), false);
    }
}
/// <summary>
/// The salted sheet-protection hash: H(salt + password), then rehashed spinCount times with the
/// round number after the hash.
/// </summary>
internal static class PasswordHasher {
    internal static byte[] Hash(PasswordKey value, string algorithmName, byte[] saltValue, uint spinCount) {
        byte[] hash = null;
        using (HashDigest digest = HashDigest.Create(algorithmName)) {
            // The digest is disposed at the end of the using block, so both the first hash and the
            // Iterate step must stay inside it.
            value.GetKeyData(bytes => hash = digest.ComputeHash(ArrayUtil.Concat(saltValue, bytes)));
            digest.Iterate(spinCount, hash, false);
        }
        return hash;
    }
}
