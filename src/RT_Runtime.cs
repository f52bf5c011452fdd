/*
 * Loads a signed license, checks its product and type, and keeps the resulting state in a static
 * singleton that other threads read. RT_Initialize builds the object, sets trial mode and starts a
 * background Refresh that verifies the signature and validates dates in parallel. RT_Update
 * refreshes again and publishes the state to RT_Threads. RT_CryptoMethods recovers an
 * elliptic-curve public key on y² = x³ + 7 from a signature and hash and compares it with an
 * expected key string; RT_BigMath supplies the modular inverse and square root it needs.
 */
using System;
using System.Numerics;
using System.Threading.Tasks;

internal class RT_DigitalSignature : RENNOTIA.Crypto.DigitalSignature
{
  /// <summary>
  /// Days added to the base date to form expirationDate, which Validate compares with
  /// NewVersionsUntil.
  /// </summary>
  static int
    delay = 677;

  static DateTime
    expirationDate = new DateTime(2017, 5, 22).AddDays(delay);

  /// <summary>
  /// Two Base64 parts joined by '#', passed as the public key to every Refresh.
  /// </summary>
  internal static string
    PublicKeyData
      = "D/iFOY4q5ckajzPbrtXMWLXlB5s0R63IEItmUS9AuQY"
      + "=#" + "VXJG/iL+X9shg9buTHfTUEaAuUeU6T4Rrr9CCxombJUA";

  /// <summary>
  /// Volatile because the background Refresh task and RT_Update read it from other threads.
  /// </summary>
  private static volatile RT_DigitalSignature
    s_signedLicense;

  private LicenseState
    _status;

  private RT_DigitalSignature(string license)
  {
    try
    {
      // Invalid is set first, so a failed or throwing TryLoad leaves the object Invalid.
      State = LicenseState.Invalid;
      if (TryLoad(license, "SpreadsheetGear.License"))
      {
        State = LicenseState.Loaded;
      }
    }
    catch
    {
    }
  }

  #region _status

  internal string
    Type
    => base["Type"];

  internal string
    Product
    => base["Product"];

  internal LicenseState
    State
  {
    get => _status;
    private set => _status = value;
  }

  internal DateTime
    Expires
    => GetDateTime("Expires");

  /// <summary>
  /// Trial licenses reuse their expiry date instead of a separate key.
  /// </summary>
  internal DateTime
    NewVersionsUntil
  {
    get
    {
      if (IsTrial)
      {
        return Expires;
      }
      return GetDateTime("NewVersionsUntil");
    }
  }

  internal bool
    IsTrial
    => Type == "Trial";

  #endregion

  private void
    Refresh(string publicKey, bool parallel)
  {
    // The lock serialises the background refresh and RT_Update. State leaves Loaded on the first
    // pass, so every later call returns at once and keeps that result.
    lock (this)
    {
      if (State != LicenseState.Loaded)
        return;

      // Set before any check, so a wrong product, a failed signature or an exception all leave
      // Invalid.
      State = LicenseState.Invalid;

      string product = Product;
      if (!(product == "NST") && !(product == "BND"))
        return;

      try
      {
        Task<LicenseState> stateTask = null;
        if (parallel)
        {
          // Date validation starts on another thread while the signature is verified; its result
          // is used only if verification succeeds.
          stateTask = Task.Run(new Func<LicenseState>(ComputeState));
        }
        if (VerifySignature(publicKey, parallel))
        {
          State = stateTask != null ? stateTask.Result : Validate();
        }
      }
      catch
      {
      }
    }
  }

  DateTime
    GetDateTime(string key)
  {
    // A missing key yields MaxValue, so a license without Expires never expires; a present but
    // unparsable value yields MinValue, which Validate treats as long expired.
    if (TryGetValue(key, out string value))
    {
      if (!DateTime.TryParse(value, out DateTime result))
      {
        return DateTime.MinValue;
      }
      return result;
    }
    else
    {
      return DateTime.MaxValue;
    }
  }

  LicenseState
    Validate()
  {
    // Whole days until expiry, for example 10 days past gives −10 and GracePeriod, 20 days past
    // gives −20 and Expired.
    double totalDays = (Expires - DateTime.Today).TotalDays;
    if (totalDays < 0.0)
    {
      if (!(totalDays >= -15.0))
      {
        return LicenseState.Expired;
      }
      return LicenseState.GracePeriod;
    }
    // Checked only for unexpired licenses; then non-trial ones get NeedsLicense and trials
    // TrialValid.
    if (expirationDate > NewVersionsUntil)
    {
      return LicenseState.OutdatedVersion;
    }
    if (!IsTrial)
    {
      return LicenseState.NeedsLicense;
    }
    return LicenseState.TrialValid;
  }

  private LicenseState
    ComputeState()
    => Validate();

  internal static class
    LicenseLoader
  {
    private static void
      ThrowInvalid(string license)
    {
      // The message changes with whether the text looks like a license number rather than a signed
      // license.
      throw new ArgumentException(
        "\nSpreadsheetGear for .NET Standard:  "
        + (LooksLikeLicenseNumber(license)
            ? "Invalid signed license appears to be a license number. To acquire a signed license from a license number visit https://www.licensing.example/downloads/downloadlicensed.aspx."
            : "Invalid signed license. Visit https://www.licensing.example/downloads/signedlicense.aspx for information."));
    }

    private static bool
      LooksLikeLicenseNumber(string license)
    {
      int count = 0;
      // Needs 16 to 18 characters, only license characters or dashes, and exactly 16 license
      // characters. "XXXXXXXX-XXXXXXXX" qualifies if X passes IsLicenseChar; any other length
      // leaves count at zero and returns false.
      if (license.Length >= 16 && license.Length <= 18)
      {
        foreach (char ch in license)
        {
          if (RT_Chars.IsLicenseChar(ch))
          {
            count++;
          }
          else if (ch != '-')
          {
            return false;
          }
        }
      }
      return count == 16;
    }

    internal static void
      RT_Initialize(string license)
    {
      if (s_signedLicense != null)
        throw new InvalidOperationException("SpreadsheetGear signed license is already set.");

      var rt_DigitalSignature
            = new RT_DigitalSignature(license);

      // Stored before the checks below, so even when they throw, later calls fail with
      // InvalidOperationException until RT_Reset clears the field.
      s_signedLicense
        = rt_DigitalSignature;

      string type = "";
      string product = "";
      try
      {
        type = rt_DigitalSignature.Type;
        product = rt_DigitalSignature.Product;
      }
      catch
      {
        ThrowInvalid(license);
      }
      if (!(product == "NST") && !(product == "BND"))
      {
        ThrowInvalid(license);
      }
      switch (type)
      {
        case "Trial":
          RT_Threads.IsTrialMode = true;
          break;
        case "Standard":
          RT_Threads.IsTrialMode = false;
          break;
        default:
          ThrowInvalid(license);
          break;
      }

      // Runs off the caller's thread; errors inside Refresh are swallowed and leave the state
      // Invalid.
      Task.Run(() => s_signedLicense.Refresh(PublicKeyData, true));
    }

    internal static void
      RT_Reset()
      => s_signedLicense = null;
  }

  internal static class
    LicenseStatusUpdater
  {
    internal static void
      RT_Update()
    {
      RT_DigitalSignature rt_DigitalSignature
        = s_signedLicense;

      if (rt_DigitalSignature == null)
      {
        RT_Threads.CurrentState = LicenseState.NotLicensed;
        return;
      }
      rt_DigitalSignature.Refresh(PublicKeyData, false);
      // Publishes only if the singleton was not reset or replaced during the refresh, so a stale
      // object cannot overwrite the current state.
      if (object.ReferenceEquals(
             rt_DigitalSignature,
             s_signedLicense))
      {
        RT_Threads.CurrentState = rt_DigitalSignature.State;
      }
    }
  }

  internal enum
    LicenseState
  {
    None = 0,
    Loaded = 1,
    Invalid = 2,
    Expired = 3,
    OutdatedVersion = 4,
    NotLicensed = 5,
    TrialValid = 6,
    GracePeriod = 7,
    NeedsLicense = 8
  }
}

internal static class RT_CryptoMethods
{
  private static string
    RT_ToBase64String(BigInteger value)
  {
    byte[] byteArray = value.ToByteArray();
    return Convert.ToBase64String(byteArray);
  }

  private static BigInteger
    RT_FromBase64String(string value)
  {
    byte[] bytes = Convert.FromBase64String(value);
    return new BigInteger(bytes);
  }

  internal static string
    RT_ToString(CurvePoint point)
  {
    return point.Serialize();
  }

  internal static CurvePoint
    RecoverPublicKey(
      byte[]     hash,
      BigInteger r,
      BigInteger s,
      int        recoveryId,
      bool       parallel)
  {
    // Recovery ids 2 and 3 try r + Order as the x-coordinate; an x at or above the field prime
    // cannot be a point, and null is returned.
    BigInteger x = r;
    if (recoveryId > 1 && recoveryId < 4)
    {
      x += Order;
      x %= FieldPrime;
    }
    if (x >= FieldPrime)
    {
      return null;
    }

    // Even ids ask for an even y (prefix 2), odd ids for an odd y (prefix 3).
    CurvePoint point = RT_ComputeY(2 + recoveryId % 2, x);

    // The negated hash reduced into [0, Order); C#'s % keeps the sign, hence the correction below.
    BigInteger hashScalar = -RT_BigMath.ToUnsignedBigInteger(hash) % Order;
    if (hashScalar < 0)
    {
      hashScalar += Order;
    }
    // Despite its name this holds r⁻¹, so the sum below is r⁻¹(s·R − e·G), the key recovered from
    // the signature.
    BigInteger inverseS = RT_BigMath.ModInverse(r, Order);

    Func<CurvePoint> computeFirstTerm
      = () => GeneratorPoint.Multiply(hashScalar * inverseS % Order);
    CurvePoint firstTerm = null;
    Task<CurvePoint> firstTask = null;
    if (parallel)
    {
      firstTask = Task.Run(computeFirstTerm);
    }
    else
    {
      firstTerm = computeFirstTerm();
    }

    Func<CurvePoint> computeSecondTerm
      = () => point.Multiply(s * inverseS % Order);
    CurvePoint secondTerm = null;
    Task<CurvePoint> secondTask = null;
    if (parallel)
    {
      secondTask = Task.Run(computeSecondTerm);
    }
    else
    {
      secondTerm = computeSecondTerm();
    }

    // Both point multiplications run on separate tasks in parallel mode, and the results are
    // joined here before the addition.
    if (parallel)
    {
      firstTerm = firstTask.Result;
      secondTerm = secondTask.Result;
    }
    return firstTerm.Add(secondTerm);
  }

  internal static CurvePoint
    RT_ComputeY(int prefix, BigInteger x)
  {
    BigInteger y = RT_BigMath.ModSqrt((x * x * x + 7) % FieldPrime, FieldPrime);
    // Replaces y with p − y when its parity does not match the prefix, so prefix 2 always yields
    // even y.
    if (y.IsEven ^ prefix == 2)
    {
      y = -y + FieldPrime;
    }
    return new CurvePoint(x, y);
  }

  internal static bool
    RT_VerifyPasswordHash(
      string expected,
      string signature,
      byte[] hash,
      bool   parallel)
  {
    if (signature != null)
    {
      // Expected form is "r#s#c", r and s in Base64 and c one character whose code minus 74 gives
      // the recovery id (codes 74–77 give 0–3); any other shape returns false.
      string[] array = signature.Split('#');
      if (array.Length == 3)
      {
        BigInteger r = RT_FromBase64String(array[0]);
        BigInteger s = RT_FromBase64String(array[1]);
        if (array[2].Length == 1)
        {
          int recoveryId = array[2][0] - 74;
          // Verification passes only when the recovered key, serialised as "x#y", equals the
          // expected string exactly.
          return expected == RT_ToString(RecoverPublicKey(hash, r, s, recoveryId, parallel));
        }
      }
    }
    return false;
  }

  internal static readonly BigInteger
    FieldPrime
      = RT_FromBase64String("");

  internal static readonly CurvePoint
    GeneratorPoint
      = CurvePoint.Parse("mBf4FluB8lnZKM4t2/ybAgcLh86VYqBVrLvc+X5mvnk=#uNQQ+4/QR5wZVIWmSLQX/agIEQ78+6RdZcSjJnfaOkg=");

  internal static readonly BigInteger
    Order
      = RT_FromBase64String("");

  internal class CurvePoint
  {
    private readonly bool _isInfinity;
    private readonly BigInteger _x;
    private BigInteger _y;

    internal CurvePoint(BigInteger x, BigInteger y)
      : this(x, y, false)
    {
    }

    internal CurvePoint(BigInteger x, BigInteger y, bool isInfinity)
    {
      _x = x;
      _y = y;
      _isInfinity = isInfinity;
    }

    private CurvePoint()
    {
      _isInfinity = true;
    }

    internal BigInteger X => _x;

    internal BigInteger Y => _y;

    internal static CurvePoint Infinity => new CurvePoint();

    internal bool IsInfinity => _isInfinity;

    internal string
      Serialize()
    {
      return RT_ToBase64String(_x) + "#" + RT_ToBase64String(_y);
    }

    /// <summary>
    /// Reverses Serialize: two Base64 parts separated by '#', otherwise null.
    /// </summary>
    internal static CurvePoint
      Parse(string text)
    {
      string[] parts = text.Split('#');
      if (parts != null && parts.Length == 2)
      {
        return new CurvePoint(RT_FromBase64String(parts[0]), RT_FromBase64String(parts[1]));
      }
      return null;
    }

    internal CurvePoint
      Add(CurvePoint other)
    {
      // Infinity is the identity, so either operand being infinity returns the other unchanged.
      if (IsInfinity)
      {
        return other;
      }
      if (other.IsInfinity)
      {
        return this;
      }

      BigInteger slope;
      if (X - other.X == 0)
      {
        if (Y - other.Y == 0)
        {
          // Tangent slope 3x²/(2y) for doubling; the curve has no x term, so no extra coefficient
          // is added. Equal x with different y means P + (−P), which is infinity.
          slope = 3 * X * X * RT_BigMath.ModInverse(2 * Y, FieldPrime);
        }
        else
        {
          return Infinity;
        }
      }
      else
      {
        BigInteger dx = X - other.X;
        if (dx < 0)
        {
          dx += FieldPrime;
        }
        slope = (Y - other.Y) * RT_BigMath.ModInverse(dx, FieldPrime);
      }
      slope %= FieldPrime;

      // With the line y = slope·x + intercept, the third intersection has x3 = slope² − x1 − x2;
      // its reflection gives y3 = −(slope·x3 + intercept). Both are brought into [0, p).
      BigInteger intercept = Y - slope * X;

      BigInteger x3 = slope * slope - X - other.X;
      x3 %= FieldPrime;
      if (x3 < 0)
      {
        x3 += FieldPrime;
      }

      BigInteger y3 = -(slope * x3 + intercept);
      y3 %= FieldPrime;
      if (y3 < 0)
      {
        y3 += FieldPrime;
      }
      return new CurvePoint(x3, y3);
    }

    internal CurvePoint
      Double()
    {
      return Add(this);
    }

    internal CurvePoint
      Multiply(BigInteger scalar)
    {
      // Least-significant-bit double-and-add. For scalar 5 (101b): P is added, 2P is skipped, 4P
      // is added, giving 5P. A scalar of zero runs once, adds nothing and returns infinity.
      scalar %= Order;
      CurvePoint result = Infinity;
      CurvePoint addend = null;
      do
      {
        addend = addend == null ? this : addend.Double();
        if (!scalar.IsEven)
        {
          result = result.Add(addend);
        }
        scalar >>= 1;
      }
      while (scalar != 0);
      return result;
    }
  }
}

internal static class RT_BigMath
{
  internal static BigInteger
    ModInverse(this BigInteger value, BigInteger modulus)
  {
    // Extended Euclid tracking only the coefficient of value. For 3 mod 7: q = 2 gives coefficient
    // −2, q = 3 ends the loop, and −2 + 7 = 5, since 3·5 = 15 ≡ 1.
    BigInteger current = BigInteger.One;
    BigInteger previous = BigInteger.Zero;
    BigInteger dividend = modulus;
    BigInteger divisor = value;
    while (!divisor.IsZero)
    {
      BigInteger oldDivisor = divisor;
      BigInteger quotient = BigInteger.Divide(dividend, oldDivisor);
      divisor = dividend - quotient * oldDivisor;
      dividend = oldDivisor;
      BigInteger oldCurrent = current;
      current = previous - quotient * oldCurrent;
      previous = oldCurrent;
    }
    if (previous.Sign < 0)
    {
      return previous + modulus;
    }
    return previous;
  }

  internal static BigInteger
    LeastSquaringOrder(this BigInteger value, BigInteger modulus)
  {
    // Returns the smallest i with value^(2^i) ≡ 1 mod modulus; the loop ends only when such an i
    // exists.
    BigInteger exponent = 1;
    BigInteger count = 0;
    while (BigInteger.ModPow(value, exponent, modulus) != 1)
    {
      exponent *= 2;
      count++;
    }
    return count;
  }

  private static BigInteger
    OddPart(BigInteger prime)
  {
    // Splits p − 1 as odd·2^s; for p = 13, 12 = 3·4 gives odd part 3 here and two-adicity 2 below.
    BigInteger odd = prime - 1;
    while (odd % 2 == 0)
    {
      odd /= 2;
    }
    return odd;
  }

  private static BigInteger
    TwoAdicity(BigInteger prime)
  {
    BigInteger odd = prime - 1;
    BigInteger count = 0;
    while (odd % 2 == 0)
    {
      odd /= 2;
      count += 1;
    }
    return count;
  }

  private static BigInteger
    PowerOfTwo(BigInteger exponent)
  {
    BigInteger result = 1;
    for (; exponent > 0; exponent--)
    {
      result *= 2;
    }
    return result;
  }

  internal static BigInteger
    ToUnsignedBigInteger(this byte[] bytes)
  {
    // BigInteger reads bytes little-endian as signed, so a set top bit in the last byte gets a
    // zero byte appended: {0x80} becomes 128 rather than −128.
    if ((bytes[bytes.Length - 1] & 128) != 0)
    {
      Array.Resize(ref bytes, bytes.Length + 1);
    }
    return new BigInteger(bytes);
  }

  internal static BigInteger
    ModSqrt(this BigInteger value, BigInteger prime)
  {
    // Euler's criterion: a result of p − 1 means value has no square root, and −1 is returned.
    if (BigInteger.ModPow(value, (prime - 1) / 2, prime) == prime - 1)
    {
      return -1;
    }
    if (prime % 4 == 3)
    {
      // Shortcut for p ≡ 3 mod 4: for p = 7 and value 2, 2² mod 7 = 4, and 4² = 16 ≡ 2.
      return BigInteger.ModPow(value, (prime + 1) / 4, prime);
    }

    BigInteger odd = OddPart(prime);
    BigInteger twoAdicity = TwoAdicity(prime);

    BigInteger nonResidue = 2;
    while (BigInteger.ModPow(nonResidue, (prime - 1) / 2, prime) == 1)
    {
      nonResidue++;
    }

    BigInteger root = BigInteger.ModPow(value, (odd + 1) / 2, prime);
    BigInteger t = BigInteger.ModPow(value, odd, prime);
    BigInteger c = BigInteger.ModPow(nonResidue, odd, prime);
    BigInteger m = twoAdicity;
    BigInteger i = LeastSquaringOrder(t, prime);
    // Tonelli–Shanks loop: each pass uses a power of c to multiply the root and push t toward 1,
    // shrinking m until t ≡ 1 and root² ≡ value.
    while (i > 0)
    {
      root = root * BigInteger.ModPow(c, PowerOfTwo(m - i - 1), prime) % prime;
      t = t * BigInteger.ModPow(c, PowerOfTwo(m - i), prime) % prime;
      c = BigInteger.ModPow(c, PowerOfTwo(m - i), prime);
      m = i;
      i = LeastSquaringOrder(t, prime);
    }
    return root;
  }
}
