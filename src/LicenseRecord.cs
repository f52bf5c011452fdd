/*
 * Keeps one process-wide signed license record, checks its Type and Product when it is set, and
 * verifies its signature on a background task before a status is reported. The constructor leaves
 * the record at Unknown when parsing finds a signature, and at Evaluation otherwise.
 * ValidateInvalidValid moves an Unknown record to a status taken from its dates once the signature
 * matches the public key. LicenseState.Update copies that state into CurrentStatus. Cryptology
 * recovers a public key point from the signature and the license digest, using IntUtilMath for
 * modular inverses and square roots.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;

/// <summary>
/// The dictionary entries are the parsed license fields; the volatile Instance field makes a
/// replaced or cleared record visible to other threads.
/// </summary>
internal class LicenseRecord : License
{
  /// <summary>
  /// IsLicensed treats the range Trial through Valid as licensed, so the numeric order of these
  /// values matters.
  /// </summary>
  internal enum LicenseStatus : byte
  {
    NotSet = 0,
    Unknown = 1,
    Evaluation = 2,
    Expired = 3,
    OutdatedVersion = 4,
    Missing = 5,
    Trial = 6,
    ExpiredGracePeriod = 7,
    Valid = 8,
  }

  internal const string LicenseSectionName = "SpreadsheetGear.License";
  internal const string TypeKey = "Type";
  internal const string HashKey = "Hash";
  internal const string ProductKey = "Product";
  internal const string NewVersionsUntilKey = "NewVersionsUntil";
  internal const string ExpiresKey = "Expires";
  internal const string CompanyKey = "Company";
  internal const string EmailKey = "Email";
  internal const string StandardValue = "Standard";
  internal const string TrialValue = "Trial";

  internal const string NST = "NST";
  internal const string ENG = "ENG";
  internal const string WIN = "WIN"; // Desktop
  internal const string BND = "BND"; // Bundle

  LicenseStatus _State;
  /// <summary>
  /// The raw text is kept so that setting the same license again can be recognized and ignored.
  /// </summary>
  readonly string SignedLicense;
  static volatile LicenseRecord Instance;

  LicenseRecord(string signedLicense)
  {
    // Any exception, such as a duplicate key while parsing, is swallowed and leaves the state at
    // Evaluation.
    try
    {
      SetState(LicenseStatus.Evaluation);
      SignedLicense = signedLicense;
      if (IsValid(signedLicense, LicenseSectionName))
        SetState(LicenseStatus.Unknown);
    }
    catch
    {
    }
  }

  bool Equals(string encodedLicense)
  {
    return string.Equals(encodedLicense, SignedLicense);
  }

  void ValidateInvalidValid(string publicKey)
  {
    // The lock serializes the background task started by SetSignedLicense with
    // LicenseState.Update. Only a record still at Unknown is checked, and it first drops to
    // Evaluation, so a failed or throwing check stays there and later calls do nothing.
    lock (this)
    {
      if (State == LicenseStatus.Unknown)
      {
        SetState(LicenseStatus.Evaluation);
        string product = Product;
        if (product != null && product.Length == 3)
        {
          try
          {
            if (IsValidSignature(publicKey))
              SetState(GetLicenseState());
          }
          catch
          {
          }
        }
      }
    }
  }
  private LicenseStatus GetLicenseState()
  {
    // Checks run in order: expiry, then version date, then trial. Expiring five days ago gives -5
    // days, which is inside the 15-day window, so ExpiredGracePeriod; twenty days ago gives
    // Expired. An unexpired license whose NewVersionsUntil is before LibraryBuildDate is
    // OutdatedVersion.
    double daysToExpiration = (Expires - DateTime.Today).TotalDays;
    if (daysToExpiration < 0.0)
    {
      if (daysToExpiration >= -15.0)
        return LicenseStatus.ExpiredGracePeriod;
      return LicenseStatus.Expired;
    }
    if (LibraryBuildDate > NewVersionsUntil)
      return LicenseStatus.OutdatedVersion;
    if (!IsTrial)
      return LicenseStatus.Valid;
    return LicenseStatus.Trial;
  }

  #region Properties

  /// <summary>
  /// These indexer reads throw KeyNotFoundException when the field is absent; SetSignedLicense
  /// catches that for Type and Product.
  /// </summary>
  internal string Type { get { return this[TypeKey]; } }
  internal string Hash { get { return this[HashKey]; } }
  internal string Product { get { return this[ProductKey]; } }
  internal bool WinDesktopOrBundle { get { return Product == WIN || Product == BND || IsTrial; } }
  internal LicenseStatus State { get { return _State; } }
  void SetState(LicenseStatus value)
  {
    _State = value;
  }
  /// <summary>
  /// ExpiredGracePeriod counts as licensed here, while Expired and OutdatedVersion do not.
  /// </summary>
  internal bool IsLicensed { get { return State >= LicenseStatus.Trial && State <= LicenseStatus.Valid; } }

  internal string ErrorMessageWhyInvalid
  {
    get
    {
      return IsLicensed ? null : "Invalid License";
    }
  }

  internal string Company { get { return this[CompanyKey]; } }
  internal string Email { get { return this[EmailKey]; } }
  internal DateTime Expires { get { return GetDateField(ExpiresKey); } }
  internal DateTime NewVersionsUntil
  {
    // A trial uses its Expires date as the new-versions limit.
    get { return !IsTrial ? GetDateField(NewVersionsUntilKey) : Expires; }
  }
  internal bool IsTrial { get { return Type == TrialValue; } }

  #endregion

  /// <summary>
  /// A missing field reads as DateTime.MaxValue, so it never expires, but a present field that
  /// fails current-culture parsing reads as MinValue, which counts as expired.
  /// </summary>
  private DateTime GetDateField(string key)
  {
    string dateStr;
    if (TryGetValue(key, out dateStr))
    {
      DateTime dateTime;
      return DateTime.TryParse(dateStr, out dateTime) ? dateTime : DateTime.MinValue;
    }
    return DateTime.MaxValue;
  }

  /// <summary>
  /// With no record set, error stays null and the check passes.
  /// </summary>
  internal static void CheckProduct(ProductKind kind, System.Type type, out string error)
  {
    error = null;
    Instance?.CheckProductCore(kind, type, out error);
  }

  private void CheckProductCore(ProductKind kind, System.Type type, out string error)
  {
    error = null;
    string product = Product;
    // Only the WindowsDesktop kind is restricted, and trial licenses pass for every kind.
    if (kind == ProductKind.WindowsDesktop && !IsTrial && product != WIN && product != BND)
      error = type.Assembly.GetName().Name + " requires either a SpreadsheetGear for Windows Desktop or SpreadsheetGear Bundle signed license.";
  }

  static int GraceDays = 3407;
  /// <summary>
  /// GetLicenseState compares this date with NewVersionsUntil.
  /// </summary>
  readonly internal static DateTime LibraryBuildDate = new DateTime(2017, 5, 22).AddDays(GraceDays);
  /// <summary>
  /// Two base64 coordinates joined by '#', compared as a string with the point recovered in
  /// Cryptology.ValidateSignature.
  /// </summary>
  internal static string PublicKeyParams = "D/iFOY4q5ckajzPbrtXMWLXlB5s0R63IEItmUS9AuQY=#VXJG/iL+X9shg9buTHfTUEaAuUeU6T4Rrr9CCxombJUA";
  /// <summary>
  /// Serializes SetSignedLicense calls; validation locks the record itself instead.
  /// </summary>
  static object _Lock = new object();

  internal static class LicenseRegistry
  {
    internal const string ErrorPrefix = "\nSpreadsheetGear:  ";
    internal const string ExpiredTrialMessage = "Expired trial license. To purchase visit https://www.vendor.example/purchase.";
    internal const string ExpiredVersionMessage = "Subscription expired before this version was released. To upgrade visit https://www.vendor.example/purchase.";
    internal const string InvalidSignedMessage = "Invalid signed license. Visit https://www.vendor.example/downloads/signed-license for information.";
    internal const string LicenseNumberMessage = "Invalid signed license appears to be a license number. To acquire a signed license from a license number visit https://www.vendor.example/downloads/licensed.";
    internal const string FreeUseMessage = "\nSpreadsheetGear:  Free use is limited to 1,000 rows x 100 columns x 10 worksheets x 3 workbooks. Visit https://www.vendor.example/downloads/signed-license for more information.";

    private static void ThrowInvalid(string signedLicense)
    {
      throw new ArgumentException(ErrorPrefix + (LooksLikeLicenseNumber(signedLicense) ? LicenseNumberMessage : InvalidSignedMessage));
    }

    private static bool IsHexDigit(char ch)
    {
      return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
    }

    /// <summary>
    /// True only for 16 to 18 characters made of exactly 16 hex digits plus dashes:
    /// "01234567-89ABCDEF" qualifies, but any other character, or a length outside the range, gives
    /// false.
    /// </summary>
    private static bool LooksLikeLicenseNumber(string value)
    {
      int hexDigits = 0;
      if (value.Length >= 16 && value.Length <= 18)
      {
        foreach (char ch in value)
        {
          if (IsHexDigit(ch))
            ++hexDigits;
          else if (ch != '-')
            return false;
        }
      }
      return hexDigits == 16;
    }

    internal static bool IsCurrent(string signedLicense)
    {
      // Instance is read once so a concurrent Clear cannot null it between the null test and the
      // comparison.
      LicenseRecord licenseRecord = Instance;
      return licenseRecord != null && licenseRecord.Equals(signedLicense);
    }

    internal static void SetSignedLicense(string value)
    {
      // Setting the same text again returns quietly, while different text throws until Clear or
      // LicenseState.Reset empties Instance.
      lock (_Lock)
      {
        LicenseRecord licenseRecord = Instance;
        if (licenseRecord != null)
        {
          if (licenseRecord.Equals(value))
            return;
          throw new InvalidOperationException("SpreadsheetGear signed license is already set.");
        }
        LicenseRecord license = new LicenseRecord(value);
        licenseRecord = license;
        Instance = license;
        string type = "";
        string product = "";
        try
        {
          type = licenseRecord.Type;
          product = licenseRecord.Product;
        }
        catch
        {
          ThrowInvalid(value);
        }
        // Product must be one of the four three-letter codes and Type must be Trial or Standard;
        // anything else throws ArgumentException. IsTrialLicense is set before the signature has
        // been checked.
        if (product != NST && product != BND && product != ENG && product != WIN)
          ThrowInvalid(value);
        switch (type)
        {
          case TrialValue:
            LicenseState.IsTrialLicense = true;
            break;
          case StandardValue:
            LicenseState.IsTrialLicense = false;
            break;
          default:
            ThrowInvalid(value);
            break;
        }
        // GetLicenseState can be expensive.
        Task.Run(() => Instance.ValidateInvalidValid(PublicKeyParams));
      }
    }

    /// <summary>
    /// Only drops the record; unlike LicenseState.Reset, the flags and CurrentStatus keep their
    /// values.
    /// </summary>
    internal static void Clear()
    {
      Instance = null;
    }
  }

  /// <summary>
  /// Process-wide flags; CurrentStatus changes only through Update and Reset.
  /// </summary>
  internal static class LicenseState
  {
    internal static bool IsTrialLicense;
    internal static bool IsDisabled;
    internal static LicenseStatus CurrentStatus;

    internal static LicenseRecord Current { get { return Instance; } }

    internal static void Disable()
    {
      IsDisabled = true;
    }

    internal static void Reset()
    {
      IsTrialLicense = IsDisabled = false;
      CurrentStatus = LicenseStatus.NotSet;
      Instance = null;
      SpreadsheetGear.Factory.ResetSignedLicense();
    }

    internal static void Update()
    {
      // Instance is read once so that the record validated is the one compared below.
      LicenseRecord licenseRecord = Instance;
      if (IsDisabled)
      {
        CurrentStatus = LicenseStatus.Valid;
        関.뽔(false);
        return;
      }
      // With no record set, the status is Missing.
      if (licenseRecord == null)
      {
        CurrentStatus = LicenseStatus.Missing;
        return;
      }
      // Runs synchronously; if the background task already finished, the Unknown check makes this
      // a no-op.
      licenseRecord.ValidateInvalidValid(PublicKeyParams);
      // The state is published only if Instance was not replaced or cleared during validation.
      if ((object)licenseRecord == (object)Instance)
        CurrentStatus = licenseRecord.State;
    }
  }
}

/// <summary>
/// Arithmetic on the curve y² = x³ + 7 with coordinates reduced by Modulus and scalars and
/// signature values bounded by N. Scalars travel as base64 of BigInteger little-endian
/// two's-complement bytes, and points as "x#y".
/// </summary>
static class Cryptology
{
  static string ToBase64String(BigInteger value)
  {
    return Convert.ToBase64String(value.ToByteArray());
  }
  static BigInteger FromBase64String(string str)
  {
    return new BigInteger(Convert.FromBase64String(str));
  }

  static internal string GetBase64String(EcPoint point)
  {
    return point.ToBase64String();
  }

  /// <summary>
  /// Malformed text returns false with point null; a parsed point with a coordinate outside 1 to
  /// N-1 returns false but point stays set.
  /// </summary>
  static internal bool TryParsePoint(string str, out EcPoint point)
  {
    try
    {
      point = EcPoint.FromBase64String(str);
      if (point != null)
        return IsValid(point);
    }
    catch
    {
    }
    point = null;
    return false;
  }

  static internal bool IsInRange(BigInteger value)
  {
    return value >= BigInteger.One && value < N;
  }

  static internal bool IsValid(string str)
  {
    EcPoint point;
    return TryParsePoint(str, out point) && IsValid(point);
  }

  static internal bool IsValid(EcPoint point)
  {
    return IsInRange(point.X) && IsInRange(point.Y);
  }

  internal static EcPoint GetPublicKeyPoint(byte[] data, BigInteger r, BigInteger s, int selector)
  {
    // Selectors 2 and 3 move the candidate x to (r + N) mod Modulus, selectors 0 and 1 keep x = r,
    // and the parity of the selector picks the y root.
    BigInteger x = r;
    if (selector > 1 && selector < 4)
    {
      x += N;
      x %= Modulus;
    }
    if (x >= Modulus)
      return null;
    EcPoint publicKeyPoint = GetPublicKeyPoint(2 + selector % 2, x);
    // The digest is read as an unsigned integer and negated; C# % keeps the sign, so -5 % 7 gives
    // -5, and adding 7 lifts it to 2.
    BigInteger minusHash = -data.ToBigInt() % N;
    if (minusHash < 0L)
      minusHash += N;
    BigInteger rInverse = IntUtilMath.Inverse(r, N);
    BigInteger u1 = minusHash * rInverse % N;
    // Computes u1·G + u2·R with u1 = -e·r⁻¹ and u2 = s·r⁻¹ mod N, which is r⁻¹·(s·R − e·G), the
    // key that would verify this signature.
    EcPoint point = Generator.Multiply(u1);
    BigInteger u2 = s * rInverse % N;
    EcPoint point2 = publicKeyPoint.Multiply(u2);
    return point.Add(point2);
  }

  static internal EcPoint GetPublicKeyPoint(int selector, BigInteger x)
  {
    // Solves y² = x³ + 7 mod Modulus; selector 2 keeps the even root and 3 the odd one, flipping y
    // to Modulus - y when the parity disagrees.
    BigInteger y = IntUtilMath.SquareRootMod((x * x * x + 7) % Modulus, Modulus);
    if (y.IsEven ^ selector == 2)
      y = -y + Modulus;
    return new EcPoint(x, y);
  }

  static internal bool VerifySignature(EcPoint publicKey, byte[] data, BigInteger r, BigInteger s)
  {
    // ECDSA check: accepts when the x of e·s⁻¹·G + r·s⁻¹·Q, reduced by N, equals r; an r or s
    // outside 1 to N-1 fails at once.
    if (r >= BigInteger.One && r < N && s >= BigInteger.One && s < N)
    {
      BigInteger hash = data.ToBigInt();
      BigInteger sInverse = IntUtilMath.Inverse(s, N);
      BigInteger u1 = hash * sInverse % N;
      BigInteger u2 = r * sInverse % N;
      return Generator.Multiply(u1).Add(publicKey.Multiply(u2)).X % N == r;
    }
    return false;
  }

  static internal bool ValidateSignature(string publicKey, string signature, byte[] data)
  {
    if (signature != null)
    {
      // The signature must be "r#s#c" with a one-character c whose code minus 74 is the selector.
      // Invalid base64 throws to the caller. The recovered key's text must equal publicKey
      // exactly, so both must use the same BigInteger byte form.
      string[] parts = signature.Split('#');
      if (parts.Length == 3)
      {
        BigInteger r = FromBase64String(parts[0]);
        BigInteger s = FromBase64String(parts[1]);
        if (parts[2].Length == 1)
        {
          int selector = parts[2][0] - 74;
          return publicKey == GetBase64String(GetPublicKeyPoint(data, r, s, selector));
        }
      }
    }
    return false;
  }

  static internal readonly BigInteger Modulus = FromBase64String("AOTOW2ol3KaOj0G1DJGC//ZKh/QtVM6O7lQYTiECokst");
  static internal readonly EcPoint Generator = EcPoint.FromBase64String("mBf4FluB8lnZKM4t2/ybAgcLh86VYqBVrLvc+X5mvnk=#uNQQ+4/QR5wZVIWmSLQX/agIEQ78+6RdZcSjJnfaOkg=");
  static internal readonly BigInteger N = FromBase64String("AOTNW2oJECqw/vSjDAFG85TuicYggnyFOeVCNuQWBY7i");

  /// <summary>
  /// Affine point with a flag for the point at infinity; y is writable only so that Negative can
  /// change its own copy.
  /// </summary>
  internal class EcPoint
  {
    readonly bool infinity;
    readonly BigInteger x;
    BigInteger y;

    internal EcPoint(BigInteger x, BigInteger y)
      : this(x, y, false)
    {
    }

    internal EcPoint(BigInteger x, BigInteger y, bool infinity)
    {
      this.x = x;
      this.y = y;
      this.infinity = infinity;
    }

    internal bool Equals(EcPoint point)
    {
      return infinity == point.infinity && x == point.x && y == point.y;
    }

    /// <summary>
    /// The infinity point leaves x and y at zero, and each read of Infinity builds a new one.
    /// </summary>
    private EcPoint()
    {
      this.infinity = true;
    }

    internal BigInteger X
    {
      get { return x; }
    }
    internal BigInteger Y
    {
      get { return y; }
    }
    internal static EcPoint Infinity
    {
      get { return new EcPoint(); }
    }
    internal bool IsInfinity
    {
      get { return infinity; }
    }

    internal EcPoint Copy()
    {
      return new EcPoint(x, y, infinity);
    }
    internal string ToBase64String()
    {
      return Cryptology.ToBase64String(x) + "#" + Cryptology.ToBase64String(y);
    }
    internal static EcPoint FromBase64String(string str)
    {
      // Text without exactly one '#' yields null; invalid base64 throws FormatException.
      string[] strArray = str.Split('#');
      if (strArray != null && strArray.Length == 2)
        return new EcPoint(Cryptology.FromBase64String(strArray[0]), Cryptology.FromBase64String(strArray[1]));
      return null;
    }
    internal EcPoint Negative()
    {
      EcPoint point = Copy();
      point.y = -point.y + Cryptology.Modulus;
      return point;
    }
    internal EcPoint Subtract(EcPoint point)
    {
      return Add(point.Negative());
    }
    internal EcPoint Add(EcPoint point)
    {
      // Infinity is handled first. Equal points are doubled with slope 3x²/(2y), and the same x
      // with a different y gives infinity; otherwise the chord slope (y1 - y2)/(x1 - x2) is used.
      if (IsInfinity)
        return point;
      if (point.IsInfinity)
        return this;
      BigInteger slope;
      if (X - point.X == 0L)
      {
        if (Y - point.Y == 0L)
          slope = 3 * X * X * IntUtilMath.Inverse(2 * Y, Cryptology.Modulus);
        else
          return Infinity;
      }
      else
      {
        BigInteger deltaX = X - point.X;
        if (deltaX < 0L)
          deltaX += Cryptology.Modulus;
        slope = (Y - point.Y) * IntUtilMath.Inverse(deltaX, Cryptology.Modulus);
      }
      slope %= Cryptology.Modulus;
      // The third point on the line y = slope·x + intercept is reflected, and each result is
      // lifted into 0 to Modulus-1 because C# % can return negatives.
      BigInteger intercept = Y - slope * X;
      BigInteger x3 = slope * slope - X - point.X;
      x3 %= Cryptology.Modulus;
      if (x3 < 0L)
        x3 += Cryptology.Modulus;
      BigInteger y3 = -(slope * x3 + intercept);
      y3 %= Cryptology.Modulus;
      if (y3 < 0L)
        y3 += Cryptology.Modulus;
      return new EcPoint(x3, y3);
    }
    internal EcPoint Twice()
    {
      return Add(this);
    }
    internal EcPoint Multiply(BigInteger value)
    {
      // Double-and-add from the lowest bit: addend runs through P, 2P, 4P and so on, and is added
      // when the bit is set. For 6 (binary 110), 2P and 4P are added to give 6P. A zero scalar
      // makes one pass and returns infinity.
      value %= Cryptology.N;
      EcPoint result = Infinity;
      EcPoint addend = null;
      BigInteger shifted;
      do
      {
        addend = addend == null ? this : addend.Twice();
        if (!value.IsEven)
          result = result.Add(addend);
        shifted = value >> 1;
        value = shifted;
      }
      while (shifted != 0L);
      return result;
    }
  }
}

static class IntUtilMath
{
  /// <summary>
  /// Extended Euclid tracking only the coefficient of value. For Inverse(3, 7), previous ends at -2
  /// and is lifted to 5, and 3·5 = 15 ≡ 1. A zero value returns zero.
  /// </summary>
  static internal BigInteger Inverse(this BigInteger value, BigInteger rem)
  {
    BigInteger current = BigInteger.One;
    BigInteger previous = BigInteger.Zero;
    BigInteger divisor = rem;
    BigInteger remainder = value;
    while (!remainder.IsZero)
    {
      BigInteger temp = remainder;
      BigInteger quotient = BigInteger.Divide(divisor, temp);
      remainder = divisor - quotient * temp;
      divisor = temp;
      temp = current;
      current = previous - quotient * temp;
      previous = temp;
    }
    return previous.Sign < 0 ? (previous + rem) : previous;
  }
  static internal bool BitSet(this BigInteger value, int bitno)
  {
    return !(value >> bitno).IsEven;
  }
  /// <summary>
  /// Counts shifts until zero, so 5 gives 3 and zero gives 1.
  /// </summary>
  static internal int CalcBitLength(this BigInteger value)
  {
    int num = 0;
    do
    {
      ++num;
    }
    while ((value = value >> 1) != 0);
    return num;
  }

  /// <summary>
  /// Returns the smallest k with e^(2^k) ≡ 1 mod q, so e = 1 gives 0.
  /// </summary>
  static internal BigInteger BitLength(this BigInteger e, BigInteger q)
  {
    BigInteger bigInteger1 = (BigInteger)1L;
    BigInteger bigInteger2 = (BigInteger)0L;
    while (BigInteger.ModPow(e, bigInteger1, q) != 1L)
    {
      bigInteger1 *= (BigInteger)2L;
      bigInteger2 += (BigInteger)1L;
    }
    return bigInteger2;
  }
  /// <summary>
  /// OddPart and TwoAdicity split value - 1 as oddPart·2^twoAdicity: 13 gives 12 = 3·2², so 3 and
  /// 2.
  /// </summary>
  static BigInteger OddPart(BigInteger value)
  {
    BigInteger BitLength = value - (BigInteger)1L;
    BigInteger powerof2 = (BigInteger)0L;
    while (BitLength % (BigInteger)2L == 0L)
    {
      BitLength /= (BigInteger)2L;
      powerof2 += (BigInteger)1L;
    }
    return BitLength;
  }
  static BigInteger TwoAdicity(BigInteger value)
  {
    BigInteger BitLength = value - (BigInteger)1L;
    BigInteger powerof2 = (BigInteger)0L;
    while (BitLength % (BigInteger)2L == 0L)
    {
      BitLength /= (BigInteger)2L;
      powerof2 += (BigInteger)1L;
    }
    return powerof2;
  }

  static BigInteger PowerOfTwo(BigInteger exponent)
  {
    BigInteger pow = BigInteger.One;
    for (; exponent > 0L; --exponent)
      pow *= 2L;
    return pow;
  }

  /// <summary>
  /// The BigInteger byte constructor reads little-endian two's complement, so a zero byte is
  /// appended when the top byte's high bit is set: {0x80} becomes 128, not -128. Array.Resize
  /// replaces only the local array.
  /// </summary>
  static internal BigInteger ToBigInt(this byte[] bytes)
  {
    if (((int)bytes[bytes.Length - 1] & 0x80) != 0)
      Array.Resize<byte>(ref bytes, bytes.Length + 1);
    return new BigInteger(bytes);
  }

  static internal BigInteger SquareRootMod(this BigInteger value, BigInteger mod)
  {
    // Euler's criterion returns -1 for a non-square. When mod ≡ 3 (mod 4), the root is
    // value^((mod+1)/4); for mod 7 and value 2 that is 2² = 4, and 4² = 16 ≡ 2. Other moduli use
    // Tonelli–Shanks, with the smallest non-residue found by counting up from 2.
    if (BigInteger.ModPow(value, (mod - (BigInteger)1L) / (BigInteger)2L, mod) == mod - (BigInteger)1L)
      return (BigInteger)(-1);
    if (mod % (BigInteger)4L == 3L)
      return BigInteger.ModPow(value, (mod + (BigInteger)1L) / (BigInteger)4L, mod);
    BigInteger oddPart = OddPart(mod);
    BigInteger twoAdicity = TwoAdicity(mod);
    BigInteger nonResidue;
    for (nonResidue = (BigInteger)2L; BigInteger.ModPow(nonResidue, (mod - (BigInteger)1L) / (BigInteger)2L, mod) == 1L; ++nonResidue)
    {
    }
    BigInteger root = BigInteger.ModPow(value, (oddPart + (BigInteger)1L) / (BigInteger)2L, mod);
    BigInteger t = BigInteger.ModPow(value, oddPart, mod);
    BigInteger c = BigInteger.ModPow(nonResidue, oddPart, mod);
    BigInteger m = twoAdicity;
    BigInteger i = t.BitLength(mod);
    // Each round takes the least i with t^(2^i) ≡ 1, corrects root and t with powers of c, and
    // shrinks m to i until t reaches 1.
    while (i > 0L)
    {
      root = root * BigInteger.ModPow(c, PowerOfTwo(m - i - (BigInteger)1L), mod) % mod;
      t = t * BigInteger.ModPow(c, PowerOfTwo(m - i), mod) % mod;
      c = BigInteger.ModPow(c, PowerOfTwo(m - i), mod);
      m = i;
      i = t.BitLength(mod);
    }
    return root;
  }
}
