/// <summary>
/// Holds a sheet or workbook protection password in one of two stored forms: a salted, iterated
/// hash with its algorithm name, salt and spin count, or a 16-bit legacy hash. It also keeps the
/// plain candidate once one has been accepted. Create picks the form from loaded values,
/// ApplyPassword checks or sets a password and changes the protected flag, and Write emits
/// whichever form is present, computing the salted hash from a held password first when none is
/// stored.
/// </summary>
internal class ProtectionPassword
{
	private sg_졇 workbookSet;

	private string algorithmName;

	private byte[] salt;

	private uint spinCount;

	private byte[] hash;

	private sg_항 password;

	private ushort legacyHash;

	private bool isProtected;

	internal ProtectionPassword(sg_졇 A_0)
	{
		workbookSet = A_0;
	}

	/// <summary>
	/// Copies references, so the hash and salt arrays and the password object are shared with A_1.
	/// </summary>
	internal ProtectionPassword(sg_졇 A_0, ProtectionPassword A_1)
	{
		workbookSet = A_0;
		legacyHash = A_1.legacyHash;
		algorithmName = A_1.algorithmName;
		hash = A_1.hash;
		salt = A_1.salt;
		spinCount = A_1.spinCount;
		password = A_1.password;
		isProtected = A_1.isProtected;
	}

	internal void Clear()
	{
		legacyHash = 0;
		algorithmName = null;
		hash = null;
		salt = null;
		spinCount = 0u;
		password = null;
		isProtected = false;
	}

	/// <summary>
	/// The salted form wins when name, hash and salt are all non-null and the spin count is
	/// positive. Otherwise a non-zero legacy hash is used, and with neither the result is null. For
	/// example, spin count 0 with legacy value 0x1234 takes the legacy path.
	/// </summary>
	internal static ProtectionPassword Create(sg_졇 A_0, string A_1, byte[] A_2, byte[] A_3, uint A_4, ushort A_5)
	{
		ProtectionPassword protectionPassword = null;
		if (A_1 != null && A_2 != null && A_3 != null && A_4 > 0)
		{
			(protectionPassword = new ProtectionPassword(A_0)).SetHash(A_1, A_2, A_3, A_4);
		}
		else if (A_5 != 0)
		{
			(protectionPassword = new ProtectionPassword(A_0)).SetLegacyHash(A_5);
		}
		return protectionPassword;
	}

	internal void SetHash(string A_0, byte[] A_1, byte[] A_2, uint A_3)
	{
		algorithmName = A_0;
		hash = A_1;
		salt = A_2;
		spinCount = A_3;
		isProtected = true;
	}

	internal ushort GetLegacyHash()
	{
		if (isProtected)
		{
			if (legacyHash == 0 && sg_항.비(password, null))
			{
				legacyHash = ComputeLegacyHash(password, null);
			}
			return legacyHash;
		}
		return 0;
	}

	internal byte[] GetHash()
	{
		if (isProtected)
		{
			if (hash == null && sg_항.비(password, null))
			{
				hash = ComputeHash(password);
			}
			return hash;
		}
		return null;
	}

	internal void SetLegacyHash(ushort A_0)
	{
		legacyHash = A_0;
		isProtected = true;
	}

	/// <summary>
	/// A_2 is the wanted protected state, and A_1 reports whether that differs from the current
	/// one. A null or empty string succeeds only when unprotected. While protected, the candidate
	/// must match the held password, the salted hash or the legacy hash. While unprotected it is
	/// accepted, and with A_2 true it replaces all stored data. The finally block nulls the
	/// caller's string on every path.
	/// </summary>
	internal bool ApplyPassword(ref string A_0, out bool A_1, bool A_2)
	{
		try
		{
			A_1 = false;
			if (A_0 != null && A_0.Length != 0)
			{
				A_1 = isProtected != A_2;
				sg_항 candidate = new sg_항(A_0);
				if (candidate.븹(password))
				{
					isProtected = A_2;
					return true;
				}
				if (isProtected)
				{
					if (sg_항.비(password, null))
					{
						return false;
					}
					if (hash != null)
					{
						if (sg_욻.븹(hash, ComputeHash(candidate)))
						{
							password = candidate;
							isProtected = A_2;
							return true;
						}
						return false;
					}
					if (legacyHash == ComputeLegacyHash(candidate, A_0))
					{
						password = candidate;
						isProtected = A_2;
						return true;
					}
					return false;
				}
				if (A_2)
				{
					this.Clear();
					A_1 = true;
					password = candidate;
					isProtected = A_2;
				}
				return true;
			}
			return !isProtected;
		}
		finally
		{
			A_0 = null;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsProtected()
	{
		return isProtected;
	}

	internal void Write(sg_셑 A_0, bool A_1)
	{
		if (sg_항.비(password, null) && hash == null)
		{
			hash = ComputeHash(password);
		}
		if (hash != null)
		{
			A_0.빻(A_1 ? "workbookAlgorithmName" : "algorithmName", algorithmName);
			A_0.뺆(A_1 ? "workbookHashValue" : "hashValue", System.Convert.ToBase64String(hash));
			A_0.뺆(A_1 ? "workbookSaltValue" : "saltValue", System.Convert.ToBase64String(salt));
			A_0.뺆(A_1 ? "workbookSpinCount" : "spinCount", spinCount.ToString());
		}
		else if (legacyHash != 0)
		{
			A_0.뺆(A_1 ? "workbookPassword" : "password", sg_셑.비(legacyHash));
		}
	}

	internal ushort ComputeLegacyHash(sg_항 A_0, string A_1 = null)
	{
		// A second hash from the raw string is tried only when the first disagrees with a non-zero
		// stored value, and it is kept only if it equals that value. GetLegacyHash passes null
		// here.
		ushort result = (ushort)sg_핗.븹(A_0, false);
		if (result != legacyHash && legacyHash != 0)
		{
			ushort num = (ushort)sg_쌵.비(A_1);
			if (legacyHash == num)
			{
				result = num;
			}
		}
		return result;
	}

	internal byte[] ComputeHash(sg_항 A_0)
	{
		// Without a salt, a fresh 16-byte salt is made and SHA-512 with 100000 spins is chosen. An
		// existing salt keeps the stored algorithm and spin count, so a loaded hash is recomputed
		// with its own settings.
		if (salt == null)
		{
			sg_쓌.rr context = workbookSet.eew.뻴();
			salt = context.dnk.숗.븹(16, true);
			algorithmName = "SHA-512";
			spinCount = 100000u;
		}
		return sg_픊.븹(A_0, algorithmName, salt, spinCount);
	}
}
