/*
 * Shared numeric helpers for IEEE doubles and 64-bit integers. They cover bit-level decomposition
 * and classification, power-of-ten scaling and rounding, order statistics, wide multiplication and
 * rounding division, checksums, continued-fraction approximation, Brent minimization, prime lookup
 * and two pseudo-random generators. The static constructor fills the prime, factorial and power
 * tables that GetPrime, Factorial, TryScaleByPow10 and Log10Floor read, and the golden-section
 * constants that MinimizeBrent uses. Median and Percentile call SelectNth, which calls Partition
 * repeatedly; for ranges of 1024 or more elements Partition samples extra pivot candidates from
 * the per-thread XorShiftRandom.Current. Exact decimal work is delegated to BigDecimal<ulong>, and
 * power-of-ten lookups to PowersOfTen and DecimalDivider. Per-thread state lives in thread-static
 * fields (the ToFraction buffer and each thread's generator), and generator seeds come from
 * counters advanced with Interlocked.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.X86;
using System.Threading;

#pragma warning disable 1591
#pragma warning disable 162
#pragma warning disable 618

internal static class MathUtil
{
    /// <summary>
    /// Powers of ten as compile-time constants: 10^0 to 10^9 for int and 10^0 to 10^18 for long.
    /// The series continues to 10^19 only as ulong, because 10^19 exceeds long.MaxValue.
    /// </summary>
    internal const int Pow10Int0 = 1;

    internal const int Pow10Int1 = 10;

    internal const int Pow10Int2 = 100;

    internal const int Pow10Int3 = 1000;

    internal const int Pow10Int4 = 10000;

    internal const int Pow10Int5 = 100000;

    internal const int Pow10Int6 = 1000000;

    internal const int Pow10Int7 = 10000000;

    internal const int Pow10Int8 = 100000000;

    internal const int Pow10Int9 = 1000000000;

    internal const long Pow10Long0 = 1L;

    internal const long Pow10Long1 = 10L;

    internal const long Pow10Long2 = 100L;

    internal const long Pow10Long3 = 1000L;

    internal const long Pow10Long4 = 10000L;

    internal const long Pow10Long5 = 100000L;

    internal const long Pow10Long6 = 1000000L;

    internal const long Pow10Long7 = 10000000L;

    internal const long Pow10Long8 = 100000000L;

    internal const long Pow10Long9 = 1000000000L;

    internal const long Pow10Long10 = 10000000000L;

    internal const long Pow10Long11 = 100000000000L;

    internal const long Pow10Long12 = 1000000000000L;

    internal const long Pow10Long13 = 10000000000000L;

    internal const long Pow10Long14 = 100000000000000L;

    internal const long Pow10Long15 = 1000000000000000L;

    internal const long Pow10Long16 = 10000000000000000L;

    internal const long Pow10Long17 = 100000000000000000L;

    internal const long Pow10Long18 = 1000000000000000000L;

    internal const ulong Pow10Ulong18 = 1000000000000000000uL;

    internal const ulong Pow10Ulong19 = 10000000000000000000uL;

    /// <summary>
    /// Only bit 63 is set. ClassifyDetailed compares the sign-plus-fraction bits of a zero-exponent
    /// double against this to recognise negative zero.
    /// </summary>
    internal const ulong HighBitUlong = 9223372036854775808uL;

    /// <summary>
    /// Range size at or above which Partition adds a randomly placed median-of-three sample before
    /// its usual pivot choice, and CreateRandom seeds the generator it returns.
    /// </summary>
    private const int RandomPivotThreshold = 1024;

    /// <summary>
    /// Per-thread scratch array for the continued-fraction terms in ToFraction. It grows by 18
    /// slots whenever it fills and is kept for the next call on the same thread, so concurrent
    /// calls on different threads never share it.
    /// </summary>
    [ThreadStatic]
    private static double[] fractionBuffer;

    /// <summary>
    /// Set in the static constructor to 0.5·(3 − √5) ≈ 0.381966, the fraction of an interval that
    /// MinimizeBrent uses for its starting point and for each golden-section step.
    /// </summary>
    private static readonly double GoldenRatioComplement;

    /// <summary>
    /// √double.Epsilon ≈ 2.2e-162, multiplied by |argMin| in MinimizeBrent to add a relative part
    /// to the caller's absolute tolerance.
    /// </summary>
    private static readonly double SqrtSmallestDouble;

    /// <summary>
    /// Every odd prime from 3 to 523 in ascending order. GetPrime walks this array by position for
    /// small candidates and uses it for trial division above that, so it must stay sorted and start
    /// at 3.
    /// </summary>
    private static short[] smallPrimes;

    internal const int DecimalDigitsDouble = 15;

    internal const int MaxRoundTripDigits = 22;

    /// <summary>
    /// Entry n holds n! for n = 0 to 170. 170! ≈ 7.26e306 is the last factorial below
    /// double.MaxValue, which is why Factorial returns infinity past the end.
    /// </summary>
    internal static readonly double[] FactorialTable;

    internal const ulong SignBitMask = 9223372036854775808uL;

    /// <summary>
    /// 2^53 − 1: every integer of this magnitude or less is exactly representable in a double.
    /// </summary>
    internal const ulong MaxSafeInteger = 9007199254740991uL;

    /// <summary>
    /// 2^52 − 1: it selects the 52 stored fraction bits of a double's bit pattern.
    /// </summary>
    internal const ulong MantissaMask = 4503599627370495uL;

    /// <summary>
    /// 2^52: the implicit leading one of a normal double. It is ORed onto the fraction bits to form
    /// the full 53-bit significand, and as a bit pattern it is the smallest positive normal value,
    /// so IsSubnormal uses it as an upper bound.
    /// </summary>
    internal const ulong ImplicitBit = 4503599627370496uL;

    internal const ulong MaxExactInteger = 9007199254740991uL;

    internal const int MantissaBits = 52;

    internal const int FractionBits = 52;

    internal const int ExponentBits = 11;

    /// <summary>
    /// Subtracted from the 11-bit stored exponent field to get the unbiased binary exponent; for
    /// example, 1.0 stores 1023 and 8.0 stores 1026.
    /// </summary>
    internal const int ExponentBias = 1023;

    internal const double MinNormalDouble = 2.2250738585072014E-308;

    internal const double MaxDouble = 1.7976931348623157E+308;

    internal const double DoubleEpsilon = 2.220446049250313E-16;

    internal const double FloatEpsilon = 1.4901161193847656E-08;

    internal const double LogPi = 1.1447298858494002;

    internal const double LnTen = 2.302585092994046;

    internal const double Log2Ten = 3.321928094887362;

    internal const double LnTwo = 0.6931471805599453;

    internal const double TwoPow32 = 4294967296.0;

    internal const double TwoPow64 = 1.8446744073709552E+19;

    internal const double MaxSingle = 3.402823669209385E+38;

    private const double LargeScale = 1.0E+308;

    internal const int MaxDecimalExponent = 308;

    private const double SmallScale = 1.0E-308;

    internal const int MinDecimalExponent = -308;

    internal const ulong Pow10UlongAlt19 = 10000000000000000000uL;

    internal const int MaxDigitsUlong = 19;

    internal const int UlongDigitCount = 20;

    internal const int MaxDigitsLong = 19;

    internal const int BillionInt = 1000000000;

    internal const int MaxDigitsInt = 9;

    internal const int IntDigitCount = 10;

    internal const int MaxDigitsUint = 9;

    /// <summary>
    /// 10^0 to 10^9 (ten entries), the correction table for Log10Floor(uint); index estimate + 1 is
    /// range-checked against its length.
    /// </summary>
    internal static uint[] Pow10Uints;

    /// <summary>
    /// 10^0 to 10^19 (twenty entries). 10^19 is the largest power of ten a ulong can hold, so
    /// TryScaleByPow10 treats any exponent of 20 or more as overflow or as a quotient of zero.
    /// </summary>
    internal static ulong[] Pow10Ulongs;

    /// <summary>
    /// 5^0 to 5^27 (28 entries); 5^27 ≈ 7.45e18 is the largest power of five below ulong.MaxValue.
    /// </summary>
    internal static ulong[] Pow5Ulongs;

    /// <summary>
    /// Twenty-nine decimal entries: the first twenty are 10^0 to 10^19 built from the integer
    /// constants above, and the remaining nine are given as raw low, middle and high words with
    /// scale 0.
    /// </summary>
    internal static decimal[] DecimalPowers10;

    /// <summary>
    /// Runs once before the class is first used, so every table below is filled before any method
    /// reads it.
    /// </summary>
    static MathUtil()
    {
        GoldenRatioComplement = 0.5 * (3.0 - Math.Sqrt(5.0));
        SqrtSmallestDouble = Math.Sqrt(double.Epsilon);
        smallPrimes = new short[]
        {
            3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73,
            79, 83, 89, 97, 101, 103, 107, 109, 113, 127, 131, 137, 139, 149, 151, 157, 163, 167, 173, 179,
            181, 191, 193, 197, 199, 211, 223, 227, 229, 233, 239, 241, 251, 257, 263, 269, 271, 277, 281, 283,
            293, 307, 311, 313, 317, 331, 337, 347, 349, 353, 359, 367, 373, 379, 383, 389, 397, 401, 409, 419,
            421, 431, 433, 439, 443, 449, 457, 461, 463, 467, 479, 487, 491, 499, 503, 509, 521, 523
        };
        FactorialTable = new double[]
        {
            1.0, 1.0, 2.0, 6.0, 24.0, 120.0, 720.0, 5040.0, 40320.0, 362880.0,
            3.6288e+06, 3.99168e+07, 4.790016e+08, 6.2270208e+09, 8.71782912e+10, 1.307674368e+12, 2.0922789888e+13, 3.55687428096e+14, 6.402373705728e+15, 1.21645100408832e+17,
            2.43290200817664e+18, 5.109094217170944e+19, 1.1240007277776077e+21, 2.585201673888498e+22, 6.204484017332394e+23, 1.5511210043330986e+25, 4.0329146112660565e+26, 1.0888869450418352e+28, 3.0488834461171387e+29, 8.841761993739702e+30,
            2.6525285981219107e+32, 8.222838654177922e+33, 2.631308369336935e+35, 8.683317618811886e+36, 2.9523279903960416e+38, 1.0333147966386145e+40, 3.7199332678990125e+41, 1.3763753091226346e+43, 5.230226174666011e+44, 2.0397882081197444e+46,
            8.159152832478977e+47, 3.345252661316381e+49, 1.40500611775288e+51, 6.041526306337383e+52, 2.658271574788449e+54, 1.1962222086548019e+56, 5.502622159812089e+57, 2.5862324151116818e+59, 1.2413915592536073e+61, 6.082818640342675e+62,
            3.0414093201713376e+64, 1.5511187532873822e+66, 8.065817517094388e+67, 4.2748832840600255e+69, 2.308436973392414e+71, 1.2696403353658276e+73, 7.109985878048635e+74, 4.0526919504877214e+76, 2.3505613312828785e+78, 1.3868311854568984e+80,
            8.32098711274139e+81, 5.075802138772248e+83, 3.146997326038794e+85, 1.98260831540444e+87, 1.2688693218588417e+89, 8.247650592082472e+90, 5.443449390774431e+92, 3.647111091818868e+94, 2.4800355424368305e+96, 1.711224524281413e+98,
            1.1978571669969892e+100, 8.504785885678623e+101, 6.1234458376886085e+103, 4.4701154615126844e+105, 3.307885441519386e+107, 2.48091408113954e+109, 1.8854947016660504e+111, 1.4518309202828587e+113, 1.1324281178206297e+115, 8.946182130782976e+116,
            7.156945704626381e+118, 5.797126020747368e+120, 4.753643337012842e+122, 3.945523969720659e+124, 3.314240134565353e+126, 2.81710411438055e+128, 2.4227095383672734e+130, 2.107757298379528e+132, 1.8548264225739844e+134, 1.650795516090846e+136,
            1.4857159644817615e+138, 1.352001527678403e+140, 1.2438414054641308e+142, 1.1567725070816416e+144, 1.087366156656743e+146, 1.032997848823906e+148, 9.916779348709496e+149, 9.619275968248212e+151, 9.426890448883248e+153, 9.332621544394415e+155,
            9.332621544394415e+157, 9.42594775983836e+159, 9.614466715035127e+161, 9.90290071648618e+163, 1.0299016745145628e+166, 1.081396758240291e+168, 1.1462805637347084e+170, 1.226520203196138e+172, 1.324641819451829e+174, 1.4438595832024937e+176,
            1.588245541522743e+178, 1.7629525510902446e+180, 1.974506857221074e+182, 2.2311927486598138e+184, 2.5435597334721877e+186, 2.925093693493016e+188, 3.393108684451898e+190, 3.969937160808721e+192, 4.684525849754291e+194, 5.574585761207606e+196,
            6.689502913449127e+198, 8.094298525273444e+200, 9.875044200833601e+202, 1.214630436702533e+205, 1.506141741511141e+207, 1.882677176888926e+209, 2.372173242880047e+211, 3.0126600184576594e+213, 3.856204823625804e+215, 4.974504222477287e+217,
            6.466855489220474e+219, 8.47158069087882e+221, 1.1182486511960043e+224, 1.4872707060906857e+226, 1.9929427461615188e+228, 2.6904727073180504e+230, 3.659042881952549e+232, 5.012888748274992e+234, 6.917786472619489e+236, 9.615723196941089e+238,
            1.3462012475717526e+241, 1.898143759076171e+243, 2.695364137888163e+245, 3.854370717180073e+247, 5.5502938327393044e+249, 8.047926057471992e+251, 1.1749972043909107e+254, 1.727245890454639e+256, 2.5563239178728654e+258, 3.80892263763057e+260,
            5.713383956445855e+262, 8.62720977423324e+264, 1.3113358856834524e+267, 2.0063439050956823e+269, 3.0897696138473508e+271, 4.789142901463394e+273, 7.471062926282894e+275, 1.1729568794264145e+278, 1.853271869493735e+280, 2.9467022724950384e+282,
            4.7147236359920616e+284, 7.590705053947219e+286, 1.2296942187394494e+289, 2.0044015765453026e+291, 3.287218585534296e+293, 5.423910666131589e+295, 9.003691705778438e+297, 1.503616514864999e+300, 2.5260757449731984e+302, 4.269068009004705e+304,
            7.257415615307999e+306
        };
        // The power tables are built in order of exponent, so index n holds the nth power and the
        // lookups index them directly by exponent.
        Pow10Uints = new uint[] { 1u, 10u, 100u, 1000u, 10000u, 100000u, 1000000u, 10000000u, 100000000u, 1000000000u };
        Pow10Ulongs = new ulong[]
        {
            1uL, 10uL, 100uL, 1000uL, 10000uL, 100000uL, 1000000uL, 10000000uL, 100000000uL, 1000000000uL,
            10000000000uL, 100000000000uL, 1000000000000uL, 10000000000000uL, 100000000000000uL, 1000000000000000uL, 10000000000000000uL, 100000000000000000uL, Pow10Ulong18, Pow10Ulong19
        };
        Pow5Ulongs = new ulong[]
        {
            1uL, 5uL, 25uL, 125uL, 625uL, 3125uL, 15625uL, 78125uL, 390625uL, 1953125uL,
            9765625uL, 48828125uL, 244140625uL, 1220703125uL, 6103515625uL, 30517578125uL, 152587890625uL, 762939453125uL, 3814697265625uL, 19073486328125uL,
            95367431640625uL, 476837158203125uL, 2384185791015625uL, 11920928955078125uL, 59604644775390625uL, 298023223876953125uL, 1490116119384765625uL, 7450580596923828125uL
        };
        DecimalPowers10 = new decimal[]
        {
            decimal.One,
            new decimal(10),
            new decimal(100),
            new decimal(1000),
            new decimal(10000),
            new decimal(100000),
            new decimal(1000000),
            new decimal(10000000),
            new decimal(100000000),
            new decimal(1000000000),
            new decimal(Pow10Long10),
            new decimal(Pow10Long11),
            new decimal(Pow10Long12),
            new decimal(Pow10Long13),
            new decimal(Pow10Long14),
            new decimal(Pow10Long15),
            new decimal(Pow10Long16),
            new decimal(Pow10Long17),
            new decimal(Pow10Long18),
            new decimal(Pow10Ulong19),
            new decimal(1661992960, 1808227885, 5, false, 0),
            new decimal(-559939584, 902409669, 54, false, 0),
            new decimal(-1304428544, 434162106, 542, false, 0),
            new decimal(-159383552, 46653770, 5421, false, 0),
            new decimal(-1593835520, 466537709, 54210, false, 0),
            new decimal(1241513984, 370409800, 542101, false, 0),
            new decimal(-469762048, -590869294, 5421010, false, 0),
            new decimal(-402653184, -1613725636, 54210108, false, 0),
            new decimal(268435456, 1042612833, 542101086, false, 0)
        };
    }

    /// <summary>
    /// Uses the C# % operator on doubles, so the result takes the dividend's sign: Modulo(-7, 3) is
    /// -1, not 2. Power relies on this only with a non-negative dividend.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Modulo(double dividend, double divisor)
    {
        return dividend % divisor;
    }

    /// <summary>
    /// Linear interpolation at a fractional position in an already sorted run of count elements
    /// starting at start. A fraction of 0 maps to the first element and 1 to the last. For example,
    /// count 5 and fraction 0.3 give position 1.2, so the result is v[1] + 0.2·(v[2] − v[1]).
    /// </summary>
    internal static double InterpolateSorted(double[] values, int start, int count, double fraction)
    {
        fraction *= (double)(count - 1);
        double floor = Math.Floor(fraction);
        int index = (int)floor;
        double weight = fraction - floor;
        // A weight that is zero, or negligible relative to the position, is treated as an exact
        // hit. This also stops fraction 1 from reading index + 1, one past the run's last element.
        if (weight <= fraction * 2.220446049250313E-16)
        {
            return values[start + index];
        }
        return values[start + index] + (values[start + index + 1] - values[start + index]) * weight;
    }

    /// <summary>
    /// Same interpolation as InterpolateSorted, but on unsorted data. SelectNth places the lower
    /// order statistic in position and reorders the caller's array in the process.
    /// </summary>
    internal static double Percentile(double[] values, int start, int count, double fraction)
    {
        fraction *= (double)(count - 1);
        double floor = Math.Floor(fraction);
        int index = (int)floor;
        int last = start + count - 1;
        // After SelectNth, every element after the selected position is at least as large as it,
        // so the next order statistic is simply the minimum of that tail.
        double lower = SelectNth(values, start, index, last);
        double weight = fraction - floor;
        // Example: count 5 and fraction 0.5 give position 2.0 and weight 0, so the third smallest
        // value is returned directly. Fraction 0.6 gives 2.4, which blends the third and fourth
        // smallest with weight 0.4.
        if (weight <= fraction * 2.220446049250313E-16)
        {
            return lower;
        }
        // The tail starts right after the selected element and runs to the inclusive end index
        // last.
        start += index + 1;
        double upper = MinInRange(values, start, last);
        return lower + (upper - lower) * weight;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void CopyDoubles(double[] source, int sourceIndex, double[] destination, int destinationIndex, int count)
    {
        // Buffer.BlockCopy works in bytes, so element indices and counts are scaled by the 8-byte
        // size of a double.
        Buffer.BlockCopy(source, sourceIndex * 8, destination, destinationIndex * 8, count * 8);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long DoubleToBits(double value)
    {
        return BitConverter.DoubleToInt64Bits(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong DoubleToUInt64Bits(double value)
    {
        return (ulong)BitConverter.DoubleToInt64Bits(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double BitsToDouble(long bits)
    {
        return BitConverter.Int64BitsToDouble(bits);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double UInt64BitsToDouble(ulong bits)
    {
        return BitConverter.Int64BitsToDouble((long)bits);
    }

    /// <summary>
    /// The value is reinterpreted as uint, so any negative input reports bit 31. Zero gives -1
    /// through the uint overload, because LeadingZeroCount(0) is 32.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int HighestBit(int value)
    {
        return HighestBit((uint)value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int TrailingZeroCount(ulong value)
    {
        return BitOperations.TrailingZeroCount(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int TrailingZeroCount(uint value)
    {
        return BitOperations.TrailingZeroCount(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int LeadingZeroCount(ulong value)
    {
        return BitOperations.LeadingZeroCount(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int LeadingZeroCount(uint value)
    {
        return BitOperations.LeadingZeroCount(value);
    }

    /// <summary>
    /// Index of the most significant set bit: 63 − leading zeros. Zero yields -1, and 1000 yields
    /// 9.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int HighestBit(ulong value)
    {
        return 63 - LeadingZeroCount(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int HighestBit(uint value)
    {
        return 31 - LeadingZeroCount(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong MultiplyWide(uint left, uint right)
    {
        return (ulong)left * (ulong)right;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static uint MultiplyHigh(uint left, uint right)
    {
        return (uint)((ulong)left * (ulong)right >> 32);
    }

    /// <summary>
    /// Returns the unbiased binary exponent read straight from the bit pattern, without normalising
    /// subnormals. ±0 gives -1, every subnormal gives -1023, infinities and NaNs give int.MaxValue,
    /// and 8.0 gives 3. The ref parameter is only read.
    /// </summary>
    internal static int GetBinaryExponent(ref double value)
    {
        long bits = DoubleToBits(value);
        uint low = (uint)bits;
        // Shifting the high word left by one drops the sign bit, so the exponent field sits in the
        // top 11 bits and both signs of a value are handled alike.
        uint high = (uint)(bits >> 32) << 1;
        if ((high | low) != 0)
        {
            // 4292870144 is 0x7FF00000 shifted left once, the all-ones exponent field in this
            // position. Anything below it is finite, and high >> 21 then extracts the biased
            // exponent.
            if (high < 4292870144u)
            {
                return (int)(high >> 21) - ExponentBias;
            }
            return int.MaxValue;
        }
        return -1;
    }

    /// <summary>
    /// True when the 52 fraction bits are all clear: for zeros, infinities and exact powers of two
    /// such as 0.5 or 1024.0.
    /// </summary>
    internal static bool HasZeroMantissa(double value)
    {
        return (DoubleToUInt64Bits(value) & 0xFFFFFFFFFFFFFu) == 0;
    }

    /// <summary>
    /// Fixed-point multiply-and-shift estimate of floor(n·log10 2). For example, 10 × 19728 =
    /// 197280, and 197280 &gt;&gt; 16 = 3. The arithmetic shift floors negative results too.
    /// Callers correct the estimate by one against a power-of-ten table.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Log10FromLog2(int exponent)
    {
        return exponent * 19728 >> 16;
    }

    /// <summary>
    /// Fixed-point estimate in the other direction. For example, 3 × 217705 = 653115, and 653115
    /// &gt;&gt; 16 = 9, so 10^3 lies just below 2^10.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Log2FromLog10(int exponent)
    {
        return exponent * 217705 >> 16;
    }

    /// <summary>
    /// Three-way comparison with an absolute tolerance taken from
    /// PowersOfTen.GetReciprocal(decimals). Differences within the tolerance compare equal. A NaN
    /// on either side makes the difference NaN, which fails the &gt; test, so the result is 0.
    /// </summary>
    internal static int CompareWithinDecimals(double left, double right, int decimals)
    {
        double difference = Math.Abs(left - right);
        double tolerance = PowersOfTen.GetReciprocal(decimals);
        if (difference > tolerance)
        {
            if (!(left < right))
            {
                return 1;
            }
            return -1;
        }
        return 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void Swap(ref double first, ref double second)
    {
        double temp = first;
        first = second;
        second = temp;
    }

    /// <summary>
    /// Linear scan over the inclusive range [start, end]. The pre-increment in the loop condition
    /// skips the element already taken as the initial minimum. A NaN element never replaces the
    /// current minimum, because its &lt; comparison is false.
    /// </summary>
    internal static double MinInRange(double[] values, int start, int end)
    {
        double min = values[start];
        while ((start = start + 1) <= end)
        {
            double value;
            if ((value = values[start]) < min)
            {
                min = value;
            }
        }
        return min;
    }

    /// <summary>
    /// Mirror of MinInRange for the maximum over the inclusive range [start, end], with the same
    /// treatment of NaN.
    /// </summary>
    internal static double MaxInRange(double[] values, int start, int end)
    {
        double max = values[start];
        while ((start = start + 1) <= end)
        {
            double value;
            if ((value = values[start]) > max)
            {
                max = value;
            }
        }
        return max;
    }

    /// <summary>
    /// Median of an unsorted run, found by quickselect, so the caller's array is reordered.
    /// </summary>
    internal static double Median(double[] values, int start, int count)
    {
        int last = start + count - 1;
        // Parsed as (count − 1) >> 1. For count 5 this is 2, the true middle; for count 4 it is 1,
        // the lower of the two middle positions.
        int half = count - 1 >> 1;
        double lower = SelectNth(values, start, half, last);
        // With an even count, the upper middle value is the smallest element after the selected
        // one. For example, count 4 averages the second and third smallest values.
        if ((count & 1) != 0)
        {
            return lower;
        }
        start += half + 1;
        double upper = MinInRange(values, start, last);
        return (lower + upper) * 0.5;
    }

    /// <summary>
    /// Quickselect over the inclusive range [left, right]: it returns the value that would sit at
    /// left + offset if the range were sorted, and leaves it at that index. Every element before
    /// that index is less than or equal to it, and every element after it is greater than or equal
    /// to it.
    /// </summary>
    internal static double SelectNth(double[] values, int left, int offset, int right)
    {
        offset += left;
        // Each pass keeps only the side of the pivot that contains the target index. The loop runs
        // while more than two elements remain, because Partition needs at least three.
        while (left + 1 < right)
        {
            int pivot = Partition(values, left, right);
            // When the pivot lands exactly on the target, both updates run, making left greater
            // than right. That ends the loop with the answer already at offset.
            if (pivot <= offset)
            {
                left = pivot + 1;
            }
            if (pivot >= offset)
            {
                right = pivot - 1;
            }
        }
        // A final pair is put in order directly; a single element, or an exact pivot hit, is
        // already in place.
        if (left + 1 == right)
        {
            if (values[left] > values[right])
            {
                Swap(ref values[left], ref values[right]);
            }
            return values[offset];
        }
        return values[offset];
    }

    /// <summary>
    /// Creates a separate generator instance. Below the threshold its state is left at the default
    /// rather than seeded.
    /// </summary>
    internal static XorShiftRandom CreateRandom(int count)
    {
        XorShiftRandom result = new XorShiftRandom();
        if (count >= RandomPivotThreshold)
        {
            result.Seed();
        }
        return result;
    }

    /// <summary>
    /// Median-of-three partition step. For example, 9, 5, 1 at left, middle and right end up as 5
    /// at left (the pivot), 1 at middle and 9 at right. The smallest of the three is then moved to
    /// left + 1 and the largest stays at right, so they bound the inner scans. Returns the pivot's
    /// final index, with nothing larger before it and nothing smaller after it.
    /// </summary>
    internal static int Partition(double[] values, int left, int right)
    {
        int middle = left + right >> 1;
        int pivot;
        // For large ranges, positions left + 1 + offset and right − 1 − offset, placed
        // symmetrically around the middle at a random distance, are ordered with the middle so
        // that the middle holds their median. This makes the following median-of-three pick a more
        // representative pivot.
        if (right - left >= RandomPivotThreshold)
        {
            int offset = XorShiftRandom.Current.Next(middle - left - 1);
            int low = left + 1 + offset;
            pivot = right - 1 - offset;
            if (values[middle] > values[pivot])
            {
                Swap(ref values[middle], ref values[pivot]);
            }
            if (values[low] > values[pivot])
            {
                Swap(ref values[low], ref values[pivot]);
            }
            if (values[low] > values[middle])
            {
                Swap(ref values[middle], ref values[low]);
            }
        }
        // These three compare-and-swaps leave the maximum of left, middle and right at right,
        // their median at left and the minimum at middle.
        if (values[middle] > values[right])
        {
            Swap(ref values[middle], ref values[right]);
        }
        if (values[left] > values[right])
        {
            Swap(ref values[left], ref values[right]);
        }
        if (values[middle] > values[left])
        {
            Swap(ref values[middle], ref values[left]);
        }
        Swap(ref values[middle], ref values[left + 1]);
        // Scanning starts after the pivot (at left) and the minimum sentinel (at left + 1), and
        // ends with the pivot swapped into the boundary index that the scan returns.
        pivot = PartitionRange(values, left + 1, right);
        Swap(ref values[left], ref values[pivot]);
        return pivot;
    }

    /// <summary>
    /// Hoare-style scan with the pivot stored just below low. The element at high is at least the
    /// pivot and the one at low is at most the pivot, so both inner scans stop without bounds
    /// checks. Returns the last index of the lower part.
    /// </summary>
    private static int PartitionRange(double[] values, int low, int high)
    {
        double pivot = values[low - 1];
        while (true)
        {
            // The pre-increment means the first element examined is low + 1. Elements smaller than
            // the pivot are skipped.
            double lowValue = values[low = low + 1];
            if (!(lowValue < pivot))
            {
                double highValue;
                do
                {
                    // Moves down past elements larger than the pivot. Equal elements stop both
                    // scans, which spreads runs of duplicates across both sides.
                    highValue = values[high = high - 1];
                }
                while (highValue > pivot);
                // Once the scans cross, high is the last slot holding a value no greater than the
                // pivot, which is where Partition places the pivot.
                if (low > high)
                {
                    break;
                }
                values[high] = lowValue;
                values[low] = highValue;
            }
        }
        return high;
    }

    /// <summary>
    /// Ordinary least-squares fit of ys against xs in two passes: means first, then centred sums,
    /// which avoids cancellation in large raw sums. When xs is null the x values are 1, 2, …,
    /// count. For example, ys {2, 4, 6} give mean x 2, mean y 4, Sxy 4 and Sxx 2, so the slope is 2
    /// and the intercept 0.
    /// </summary>
    internal static void LinearRegression(List<int> xs, List<double> ys, out double slope, out double intercept)
    {
        double sumY = 0.0;
        double sumX = 0.0;
        int count = ys.Count;
        for (int i = 0; i < count; i++)
        {
            // xs is indexed by the position in ys, so a non-null xs needs at least ys.Count
            // entries.
            sumX += ((xs != null) ? xs[i] : (i + 1));
            sumY += ys[i];
        }
        double meanY = sumY / (double)count;
        double meanX = sumX / (double)count;
        double sumSquaresY = 0.0;
        double sumSquaresX = 0.0;
        double sumProducts = 0.0;
        for (int j = 0; j < count; j++)
        {
            double deltaX = (double)((xs != null) ? xs[j] : (j + 1)) - meanX;
            double deltaY = ys[j] - meanY;
            sumProducts += deltaY * deltaX;
            sumSquaresY += deltaY * deltaY;
            sumSquaresX += deltaX * deltaX;
        }
        // An infinite or NaN sum of squared x deviations yields NaN for both outputs. Identical x
        // values make Sxx zero, and dividing a zero Sxy by it also gives NaN.
        slope = ((!(sumSquaresX <= double.MaxValue)) ? double.NaN : (sumProducts / sumSquaresX));
        intercept = ((!(sumSquaresX <= double.MaxValue)) ? double.NaN : (meanY - sumProducts / sumSquaresX * meanX));
    }

    /// <summary>
    /// Adler-32 checksum: sum1 starts at 1, and both sums are reduced modulo 65521 and packed as
    /// sum2 &lt;&lt; 16 | sum1. An empty range returns 1.
    /// </summary>
    internal static uint Adler32(byte[] data, int offset, int length)
    {
        uint sum1 = 1u;
        uint sum2 = 0u;
        while (length > 0)
        {
            // Reducing after each block of at most 5550 bytes keeps both running uint sums from
            // wrapping between reductions.
            int blockLength = ((length <= 5550) ? length : 5550);
            length -= blockLength;
            int remaining;
            do
            {
                sum1 += (uint)data[offset++];
                sum2 += sum1;
                remaining = blockLength - 1;
                blockLength = remaining;
            }
            while (remaining != 0);
            // The reduction happens once per block rather than once per byte. This gives the same
            // result because addition is compatible with the modulus, as long as no wrap occurs in
            // between.
            sum1 %= 65521u;
            sum2 %= 65521u;
        }
        return (sum2 << 16) | sum1;
    }

    /// <summary>
    /// Most-significant-bit-first CRC update with polynomial 0xAF and no reflection or final XOR,
    /// so the caller supplies the initial value and any finishing step. Each byte is XORed into the
    /// top eight bits and then shifted through eight unrolled steps. For example, crc 0 and byte
    /// 0x80 become 0xAF after the first step and 0x5780 after the remaining seven.
    /// </summary>
    internal static uint UpdateCrc(uint crc, byte[] data, int offset, int length)
    {
        for (; length != 0; length--)
        {
            // Shifting the byte left by 24 aligns it with bits 24–31. Each of the following steps
            // shifts left once and applies the polynomial when the bit shifted out was set.
            crc ^= (uint)(data[offset++] << 24);
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
            if ((crc & 0x80000000u) != 0)
            {
                crc = (crc << 1) ^ 0xAFu;
            }
            else
            {
                crc <<= 1;
            }
        }
        return crc;
    }

    /// <summary>
    /// Inclusive range test that accepts the bounds in either order. A NaN value fails both
    /// comparisons and returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsBetween(double value, double bound1, double bound2)
    {
        if (!(bound1 <= bound2))
        {
            return bound2 <= value && value <= bound1;
        }
        return bound1 <= value && value <= bound2;
    }

    /// <summary>
    /// Branch-free absolute value. sign is -1 for negatives and 0 otherwise, and (value + sign) ^
    /// sign negates only negatives: -5 becomes (-6) ^ -1 = 5. int.MinValue comes back unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Abs(int value)
    {
        int sign = value >> 31;
        return value + sign ^ sign;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long Abs(long value)
    {
        long sign = value >> 63;
        return value + sign ^ sign;
    }

    /// <summary>
    /// Three-way comparison in which NaN on either side, like equal values, returns 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Compare(ref double left, ref double right)
    {
        if (!(left > right))
        {
            if (!(left < right))
            {
                return 0;
            }
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Orders two doubles by their bit patterns, returning -1, 0 or 1. Values whose patterns differ
    /// by 128 or more are ordered from the bits alone. Closer neighbours are exactly equal or are
    /// resolved with BigDecimal.
    /// </summary>
    internal static int CompareApprox(double left, double right)
    {
        long leftBits = (long)DoubleToUInt64Bits(left);
        long rightBits = (long)DoubleToUInt64Bits(right);
        // Dropping the low six bits leaves a difference of at most 1 for patterns that are less
        // than 64 steps apart, so only such close neighbours reach the slower path.
        long difference = (leftBits >> 6) - (rightBits >> 6);
        if (Abs(difference) > 1)
        {
            // For same-sign positives, integer bit order matches numeric order. ANDing in both
            // sign bits flips the result when both values are negative, since larger magnitude
            // then means smaller value. sign is 0 or -1, so 2·sign + 1 is 1 or -1.
            int sign = (int)((difference ^ (leftBits & rightBits)) >> 63);
            return sign + sign + 1;
        }
        if (left == right)
        {
            return 0;
        }
        // For near neighbours, both values are brought to a common scale by BigDecimal before they are
        // compared.
        BigDecimal<ulong> leftValue;
        BigDecimal<ulong>.FromDouble(leftBits, out leftValue);
        BigDecimal<ulong> rightValue;
        BigDecimal<ulong>.FromDouble(rightBits, out rightValue);
        leftValue.AlignExponents(ref rightValue, true);
        int result = ((leftValue.GetMantissa() < rightValue.GetMantissa()) ? (-1) : ((leftValue.GetMantissa() <= rightValue.GetMantissa()) ? 0 : 1));
        if (!leftValue.IsPositive())
        {
            return -result;
        }
        return result;
    }

    /// <summary>
    /// Like CompareWithinDecimals, but the tolerance is scaled by the larger magnitude, so it is
    /// relative: digits 3 treats 1000 and 1000.5 as equal (the tolerance scales to 1), but not 1
    /// and 1.5.
    /// </summary>
    internal static int CompareRelative(double left, double right, int digits)
    {
        double difference = Math.Abs(left - right);
        double tolerance = Math.Max(Math.Abs(left), Math.Abs(right)) * PowersOfTen.GetReciprocal(digits);
        if (difference > tolerance)
        {
            if (!(left < right))
            {
                return 1;
            }
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Integer division truncates toward zero, so the remainder takes the dividend's sign: -7 and 2
    /// give quotient -3 and remainder -1. A zero divisor throws DivideByZeroException.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long RemainderWithQuotient(long dividend, long divisor, out long quotient)
    {
        quotient = dividend / divisor;
        return dividend - quotient * divisor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong RemainderWithQuotient(ulong dividend, ulong divisor, out ulong quotient)
    {
        quotient = dividend / divisor;
        return dividend - quotient * divisor;
    }

    /// <summary>
    /// Splits a double into sign, unbiased exponent and a significand in [1, 2) for normal values.
    /// For example, 6.0 gives false, 2 and 1.5. The implicit bit is always added, and the result is
    /// divided by 2^52.
    /// </summary>
    internal static void Decompose(double value, out bool negative, out int exponent, out double mantissa)
    {
        long bits = DoubleToBits(value);
        uint low = (uint)bits;
        uint high = (uint)(bits >> 32);
        // A zero high word means the sign bit and the exponent field are clear, and only the low
        // 32 fraction bits can be set. That covers +0 and the smallest subnormals, which are all
        // reported as zero.
        if (high != 0)
        {
            negative = (high & 0x80000000u) != 0;
            exponent = (int)(high >> 20 & 0x7FF) - ExponentBias;
            mantissa = (ImplicitBit | (ulong)(high & 0xFFFFF) << 32 | low) / 4.503599627370496E+15;
        }
        else
        {
            negative = false;
            exponent = 0;
            mantissa = 0.0;
        }
    }

    /// <summary>
    /// Integer form: value = mantissa × 2^(exponent − 52). For a normal value, the mantissa carries
    /// the implicit bit. For example, 6.0 gives exponent 2 and mantissa 3·2^51.
    /// </summary>
    internal static void Decompose(double value, out bool negative, out int exponent, out ulong mantissa)
    {
        long bits = DoubleToBits(value);
        uint low = (uint)bits;
        uint high = (uint)(bits >> 32);
        negative = (high & 0x80000000u) != 0;
        exponent = (int)(high >> 20 & 0x7FF) - ExponentBias;
        // The biased exponent field is nonzero, so the value is normal or non-finite. 0x100000 in
        // the high word is bit 52, the implicit one. Infinities and NaNs report exponent 1024.
        if (exponent > -1023)
        {
            mantissa = (ulong)(high & 0xFFFFF | 0x100000) << 32 | low;
            return;
        }
        // The remaining cases have a zero exponent field. Subnormals are scaled as if their
        // exponent were -1022 and have no implicit bit, so the same mantissa × 2^(exponent − 52)
        // formula still holds. The test includes the sign bit, so -0.0 also takes this branch,
        // with mantissa 0.
        if ((low | high) != 0)
        {
            exponent = -1022;
            mantissa = (ulong)(high & 0xFFFFF) << 32 | low;
        }
        else
        {
            exponent = 0;
            mantissa = 0uL;
        }
    }

    /// <summary>
    /// Table lookup for 0 to 170. Larger arguments overflow to +∞, and negative arguments give NaN.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Factorial(int value)
    {
        if (value >= 0)
        {
            if (value < FactorialTable.Length)
            {
                return FactorialTable[value];
            }
            return double.PositiveInfinity;
        }
        return double.NaN;
    }

    /// <summary>
    /// Approximates |value| by its continued-fraction convergents and keeps the last one whose
    /// denominator does not exceed maxDenominator; the sign is restored at the end. Example: 0.75
    /// with limit 100 produces 0/1, 1/1, then 3/4, and stops at the next step, leaving 3/4. Zero
    /// returns 0/1 immediately.
    /// </summary>
    internal static void ToFraction(double value, out double numerator, out double denominator, double maxDenominator)
    {
        numerator = 0.0;
        denominator = 1.0;
        if (value == 0.0)
        {
            return;
        }
        double[] terms = fractionBuffer;
        int capacity = ((terms != null) ? terms.Length : 0);
        bool negative = false;
        if (value < 0.0)
        {
            value = 0.0 - value;
            negative = true;
        }
        int count = 0;
        while (true)
        {
            // The buffer grows by 18 slots at a time and keeps the terms already computed. It is
            // saved back to the thread-static field, so later calls on this thread start with the
            // larger capacity.
            if (count == capacity)
            {
                double[] grown = new double[capacity + 18];
                if (count != 0)
                {
                    CopyDoubles(terms, 0, grown, 0, count);
                }
                terms = grown;
                fractionBuffer = terms;
                capacity = terms.Length;
            }
            double whole = Math.Floor(value);
            double term = whole;
            terms[count] = term;
            double convergentNumerator = term;
            double convergentDenominator = 1.0;
            // Rebuilds the convergent of [a0; a1, …, a_count] from the newest term backwards.
            // Starting from a_count/1, each earlier term a turns n/d into (a·n + d)/n. For terms
            // 0, 1, 3 this gives 3/1, then 4/3, then 3/4.
            int index = count;
            while (index != 0)
            {
                double previous = convergentNumerator;
                double coefficient = terms[index = index - 1];
                term = coefficient + 1.0 / term;
                convergentNumerator = coefficient * convergentNumerator + convergentDenominator;
                convergentDenominator = previous;
            }
            // The convergent that would exceed the limit is discarded, and the previous numerator
            // and denominator stay in the outputs.
            if (!(convergentDenominator <= maxDenominator))
            {
                break;
            }
            numerator = convergentNumerator;
            denominator = convergentDenominator;
            double remainder = value - whole;
            // A fractional part below double epsilon means the expansion has terminated to within
            // double precision; taking its reciprocal would only add noise.
            if (remainder < 2.220446049250313E-16)
            {
                break;
            }
            value = 1.0 / remainder;
            count++;
        }
        // The sign is applied only to a nonzero numerator, so the result never carries -0.0.
        if (negative && numerator != 0.0)
        {
            numerator = 0.0 - numerator;
        }
    }

    /// <summary>
    /// Returns floor(log10(value)) for positive finite values, and -1 for zero, negatives and NaN.
    /// </summary>
    internal static int DecimalExponent(double value)
    {
        if (value > 0.0)
        {
            return DecimalExponent(HighWord(ref value), ref value);
        }
        return -1;
    }

    /// <summary>
    /// The high word must be that of a positive value. 1072693248 is 0x3FF00000, the high word of
    /// 1.0, so the first branch handles values of 1 or more. Example: 1000 has binary exponent 9,
    /// which estimates 2, and 1000 is not below 10^3, so the result is 3.
    /// </summary>
    internal static int DecimalExponent(uint highWord, ref double value)
    {
        int exponent;
        if (highWord >= 1072693248u)
        {
            exponent = Log10FromLog2((int)(highWord >> 20) - ExponentBias);
            if (value >= PowersOfTen.Get(exponent + 1))
            {
                exponent++;
            }
            return exponent;
        }
        // For values below 1, the negated binary exponent gives a low estimate, and the loop
        // raises it until the value is no longer below 10^-exponent. Example: 0.05 starts at 1,
        // moves past 0.1 to 2, and returns -2.
        exponent = Log10FromLog2(ExponentBias - (int)(highWord >> 20));
        for (; value < PowersOfTen.GetReciprocal(exponent); exponent++)
        {
        }
        return -exponent;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static uint LowWord(ref double value)
    {
        return (uint)DoubleToBits(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static uint HighWord(ref double value)
    {
        return (uint)(DoubleToBits(value) >> 32);
    }

    /// <summary>
    /// Shifting left and then logically right on a uint clears the sign bit, leaving the high word
    /// of |value|.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static uint HighWordAbs(ref double value)
    {
        return (uint)(DoubleToBits(value) >> 32) << 1 >> 1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Hypot(double x, double y)
    {
        return Math.Sqrt(x * x + y * y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int DivRem(int dividend, int divisor, out int remainder)
    {
        return Math.DivRem(dividend, divisor, out remainder);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong QuotientWithRemainder(ulong dividend, ulong divisor, out ulong remainder)
    {
        ulong quotient = dividend / divisor;
        remainder = dividend - quotient * divisor;
        return quotient;
    }

    /// <summary>
    /// Dispatches to the DecimalDivider routine for each power from 0 to 19. Any other power,
    /// including negative ones, returns 0. For powers above 19 that matches the true quotient,
    /// because 10^20 exceeds every ulong.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong DivideByPow10(ulong value, int power)
    {
        switch (power)
        {
            case 0:
                return value;
            case 1:
                return DecimalDivider.DivideBy10(value);
            case 2:
                return DecimalDivider.DivideBy100(value);
            case 3:
                return DecimalDivider.DivideBy1000(value);
            case 4:
                return DecimalDivider.DivideBy10000(value);
            case 5:
                return DecimalDivider.DivideBy100000(value);
            case 6:
                return DecimalDivider.DivideBy1000000(value);
            case 7:
                return DecimalDivider.DivideBy10000000(value);
            case 8:
                return DecimalDivider.DivideBy100000000(value);
            case 9:
                return DecimalDivider.DivideBy1000000000(value);
            case 10:
                return DecimalDivider.DivideBy10000000000(value);
            case 11:
                return DecimalDivider.DivideBy100000000000(value);
            case 12:
                return DecimalDivider.DivideBy1000000000000(value);
            case 13:
                return DecimalDivider.DivideBy10000000000000(value);
            case 14:
                return DecimalDivider.DivideBy100000000000000(value);
            case 15:
                return DecimalDivider.DivideBy1000000000000000(value);
            case 16:
                return DecimalDivider.DivideBy10000000000000000(value);
            case 17:
                return DecimalDivider.DivideBy100000000000000000(value);
            case 18:
                return DecimalDivider.DivideBy1000000000000000000(value);
            case 19:
                return DecimalDivider.DivideBy10000000000000000000(value);
            default:
                return 0uL;
        }
    }

    /// <summary>
    /// Integer division with banker's rounding. Doubling the remainder compares it with half the
    /// divisor without a fractional value: 25/10 gives 2 (a tie, so the even quotient stays), 35/10
    /// gives 4, and 26/10 gives 3.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong DivideRoundHalfEven(ulong value, ulong divisor)
    {
        ulong quotient = value / divisor;
        ulong doubledRemainder = value - quotient * divisor << 1;
        if (doubledRemainder <= divisor && (doubledRemainder != divisor || (quotient & 1) == 0))
        {
            return quotient;
        }
        return quotient + 1;
    }

    /// <summary>
    /// Same dispatch as DivideByPow10, but every quotient is rounded half to even. Powers outside
    /// 0–19 return 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong DivideByPow10RoundHalfEven(ulong value, int power)
    {
        switch (power)
        {
            case 0:
                return value;
            case 1:
                return DivideRoundHalfEven(value, 10uL);
            case 2:
                return DivideRoundHalfEven(value, 100uL);
            case 3:
                return DivideRoundHalfEven(value, 1000uL);
            case 4:
                return DivideRoundHalfEven(value, 10000uL);
            case 5:
                return DivideRoundHalfEven(value, 100000uL);
            case 6:
                return DivideRoundHalfEven(value, 1000000uL);
            case 7:
                return DivideRoundHalfEven(value, 10000000uL);
            case 8:
                return DivideRoundHalfEven(value, 100000000uL);
            case 9:
                return DivideRoundHalfEven(value, 1000000000uL);
            case 10:
                return DivideRoundHalfEven(value, 10000000000uL);
            case 11:
                return DivideRoundHalfEven(value, 100000000000uL);
            case 12:
                return DivideRoundHalfEven(value, 1000000000000uL);
            case 13:
                return DivideRoundHalfEven(value, 10000000000000uL);
            case 14:
                return DivideRoundHalfEven(value, 100000000000000uL);
            case 15:
                return DivideRoundHalfEven(value, 1000000000000000uL);
            case 16:
                return DivideRoundHalfEven(value, 10000000000000000uL);
            case 17:
                return DivideRoundHalfEven(value, 100000000000000000uL);
            case 18:
                return DivideRoundHalfEven(value, Pow10Ulong18);
            case 19:
                return DivideRoundHalfEven(value, Pow10Ulong19);
            default:
                return 0uL;
        }
    }

    /// <summary>
    /// Rounds ties upward: 25/10 gives 3, while 24/10 gives 2, because twice the remainder (8) is
    /// below the divisor.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong DivideRoundHalfUp(ulong value, ulong divisor)
    {
        ulong quotient = value / divisor;
        if (value - quotient * divisor << 1 < divisor)
        {
            return quotient;
        }
        return quotient + 1;
    }

    /// <summary>
    /// Half-up counterpart of DivideByPow10RoundHalfEven, with the same range of 0 to 19 and 0
    /// otherwise.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong DivideByPow10RoundHalfUp(ulong value, int power)
    {
        switch (power)
        {
            case 0:
                return value;
            case 1:
                return DivideRoundHalfUp(value, 10uL);
            case 2:
                return DivideRoundHalfUp(value, 100uL);
            case 3:
                return DivideRoundHalfUp(value, 1000uL);
            case 4:
                return DivideRoundHalfUp(value, 10000uL);
            case 5:
                return DivideRoundHalfUp(value, 100000uL);
            case 6:
                return DivideRoundHalfUp(value, 1000000uL);
            case 7:
                return DivideRoundHalfUp(value, 10000000uL);
            case 8:
                return DivideRoundHalfUp(value, 100000000uL);
            case 9:
                return DivideRoundHalfUp(value, 1000000000uL);
            case 10:
                return DivideRoundHalfUp(value, 10000000000uL);
            case 11:
                return DivideRoundHalfUp(value, 100000000000uL);
            case 12:
                return DivideRoundHalfUp(value, 1000000000000uL);
            case 13:
                return DivideRoundHalfUp(value, 10000000000000uL);
            case 14:
                return DivideRoundHalfUp(value, 100000000000000uL);
            case 15:
                return DivideRoundHalfUp(value, 1000000000000000uL);
            case 16:
                return DivideRoundHalfUp(value, 10000000000000000uL);
            case 17:
                return DivideRoundHalfUp(value, 100000000000000000uL);
            case 18:
                return DivideRoundHalfUp(value, Pow10Ulong18);
            case 19:
                return DivideRoundHalfUp(value, Pow10Ulong19);
            default:
                return 0uL;
        }
    }

    /// <summary>
    /// Estimates how many leading decimal digits two doubles share, as floor(log10) of the larger
    /// minus floor(log10) of their difference. Example: 100 and 100.5 give 2 − (−1) = 3. Exactly
    /// equal values return 17, values of opposite sign (or zero against nonzero) return 0, and a
    /// NaN makes Math.Sign throw.
    /// </summary>
    internal static int MatchingDigits(double first, double second)
    {
        if (first == second)
        {
            return 17;
        }
        if (Math.Sign(first) != Math.Sign(second))
        {
            return 0;
        }
        first = Math.Abs(first);
        second = Math.Abs(second);
        double difference = Math.Abs(first - second);
        // When the difference falls below 1e-308 it may be subnormal, so both magnitudes are
        // multiplied by 1e308 to bring the difference back into the normal range. The digit count
        // is a difference of exponents, so the common scale leaves it unchanged.
        if (difference < 1.0E-308)
        {
            first *= 1.0E+308;
            second *= 1.0E+308;
            difference = Math.Abs(first - second);
        }
        double larger = Math.Max(first, second);
        // A difference as large as the larger value means not even the leading digit agrees.
        if (difference >= larger)
        {
            return 0;
        }
        return DecimalExponent(HighWord(ref larger), ref larger) - DecimalExponent(HighWord(ref difference), ref difference);
    }

    /// <summary>
    /// Clamps to the representable range, returning 0 below 10^-308 and +∞ above 10^308. Inside the
    /// range it reads PowersOfTen directly, using the reciprocal table for negative exponents.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Pow10(int exponent)
    {
        if (exponent < 0)
        {
            if (exponent < -308)
            {
                return 0.0;
            }
            return PowersOfTen.GetReciprocal(-exponent);
        }
        if (exponent > 308)
        {
            return double.PositiveInfinity;
        }
        return PowersOfTen.Get(exponent);
    }

    /// <summary>
    /// Builds 2^exponent directly from bits instead of calling Math.Pow. Above 1023 it returns +∞,
    /// and below -1074 it returns 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Pow2(int exponent)
    {
        if (exponent >= -1022)
        {
            if (exponent <= ExponentBias)
            {
                // A normal power of two has a zero fraction and a biased exponent field. For
                // example, exponent 3 stores 1026 << 52, which is 8.0.
                return BitsToDouble((long)(exponent + ExponentBias) << 52);
            }
            return double.PositiveInfinity;
        }
        // Subnormal powers of two have a single fraction bit, at position exponent + 1074.
        // Exponent -1074 sets bit 0, which is double.Epsilon.
        if (exponent >= -1074)
        {
            return BitsToDouble(1L << exponent + ExponentBias + 51);
        }
        return 0.0;
    }

    /// <summary>
    /// Brent's method on [lower, upper]: golden-section steps are combined with parabolic fits
    /// through the three best points. It returns the smallest function value found and writes its
    /// location to argMin. argMin is the best point so far, second the previous best and third the
    /// one before it. step and previousStep hold the last two moves, which decide whether a
    /// parabolic step is trusted.
    /// </summary>
    internal static double MinimizeBrent(double lower, double upper, double tolerance, out double argMin, ScalarFunction function)
    {
        double third;
        // The search starts at the golden-section point, about 38.2% of the way from lower to
        // upper. All three history points begin there, and the function is evaluated once.
        double second = third = argMin = lower + GoldenRatioComplement * (upper - lower);
        double step = 0.0;
        double previousStep = 0.0;
        double value = function(argMin);
        double valueAtSecond = value;
        double valueAtThird = value;
        while (true)
        {
            double middle = 0.5 * (lower + upper);
            // The tolerance combines the caller's absolute tolerance with a tiny term relative to
            // |argMin|. Twice that value is the stopping width used below.
            double tolerance1 = SqrtSmallestDouble * Math.Abs(argMin) + tolerance;
            double tolerance2 = 2.0 * tolerance1;
            // Stops when argMin is within tolerance2 − (upper − lower)/2 of the interval midpoint,
            // that is, when the bracket has shrunk to about 2·tolerance2 around argMin.
            if (!(Math.Abs(argMin - middle) > tolerance2 - 0.5 * (upper - lower)))
            {
                break;
            }
            double p = 0.0;
            double q = 0.0;
            double r = 0.0;
            // A parabola is fitted only after a large enough move. p/q is the offset from argMin
            // to the vertex of the parabola through argMin, second and third, and the sign is
            // moved into p so that q is non-negative.
            if (Math.Abs(previousStep) > tolerance1)
            {
                r = (argMin - second) * (value - valueAtThird);
                q = (argMin - third) * (value - valueAtSecond);
                p = (argMin - third) * q - (argMin - second) * r;
                q = 2.0 * (q - r);
                if (q > 0.0)
                {
                    p = 0.0 - p;
                }
                else
                {
                    q = 0.0 - q;
                }
                r = previousStep;
                previousStep = step;
            }
            double point;
            // The parabolic step is accepted only if it lands inside the bracket and is smaller
            // than half the move made two steps earlier. This guards against the slow progress or
            // oscillation of repeated parabolic steps.
            if (Math.Abs(p) < Math.Abs(0.5 * q * r) && p > q * (lower - argMin) && p < q * (upper - argMin))
            {
                step = p / q;
                point = argMin + step;
                // A trial point within tolerance2 of either end is replaced by a minimal move
                // toward the midpoint, so the function is not evaluated right at the boundary.
                if (point - lower < tolerance2 || upper - point < tolerance2)
                {
                    step = ((argMin < middle) ? tolerance1 : (0.0 - tolerance1));
                }
            }
            else
            {
                // Golden-section fallback: the step covers about 38.2% of the larger of the two
                // segments on either side of argMin.
                previousStep = ((argMin < middle) ? upper : lower);
                previousStep -= argMin;
                step = GoldenRatioComplement * previousStep;
            }
            // Each move is at least tolerance1, so the new point differs measurably from argMin
            // and the bracket always shrinks.
            if (Math.Abs(step) >= tolerance1)
            {
                point = argMin + step;
            }
            else if (step > 0.0)
            {
                point = argMin + tolerance1;
            }
            else
            {
                point = argMin - tolerance1;
            }
            double valueAtPoint = function(point);
            // On improvement, the bracket end behind the new point moves to the old best point,
            // and the history shifts down one place.
            if (valueAtPoint <= value)
            {
                if (point < argMin)
                {
                    upper = argMin;
                }
                else
                {
                    lower = argMin;
                }
                third = second;
                valueAtThird = valueAtSecond;
                second = argMin;
                valueAtSecond = value;
                argMin = point;
                value = valueAtPoint;
            }
            else
            {
                if (point < argMin)
                {
                    lower = point;
                }
                else
                {
                    upper = point;
                }
                // Otherwise, the new point tightens the bracket on its own side and enters the
                // history only if it beats second or third, or those coincide with argMin. This
                // keeps the three points distinct for the next parabola.
                if (valueAtPoint <= valueAtSecond || second == argMin)
                {
                    third = second;
                    valueAtThird = valueAtSecond;
                    second = point;
                    valueAtSecond = valueAtPoint;
                }
                else if (valueAtPoint <= valueAtThird || third == argMin || third == second)
                {
                    third = point;
                    valueAtThird = valueAtPoint;
                }
            }
        }
        return value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsOdd(ulong value)
    {
        return (value & 1) != 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsSubnormal(ref double value)
    {
        ulong magnitude = (ulong)(DoubleToBits(value) & long.MaxValue);
        return magnitude != 0 && magnitude < ImplicitBit;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNegativeZero(ref double value)
    {
        return DoubleToBits(value) == long.MinValue;
    }

    /// <summary>
    /// True when reference is infinite or NaN, or when value's binary exponent is at most 49 above
    /// reference's. For example, with reference 1.0 the test passes for 2^49 and fails for 2^50. A
    /// zero or subnormal reference always gives false.
    /// </summary>
    internal static bool IsWithinPrecision(double value, double reference)
    {
        double magnitude = Math.Abs(reference);
        if (magnitude <= double.MaxValue)
        {
            if (magnitude >= 2.2250738585072014E-308)
            {
                int exponent = GetBinaryExponent(ref value);
                if (GetBinaryExponent(ref reference) - exponent >= -49)
                {
                    return true;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// True for finite normal values of either sign and for +0.0. Subnormals, infinities, NaN and
    /// -0.0 fail, because only the all-zero bit pattern passes the fallback test.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNormalOrZero(ref double value)
    {
        double magnitude = Math.Abs(value);
        if (!(magnitude >= 2.2250738585072014E-308) || !(magnitude <= double.MaxValue))
        {
            return DoubleToBits(value) == 0;
        }
        return true;
    }

    /// <summary>
    /// True for the classes whose underlying value is at most 1, which include the -1 and +1 that
    /// Classify assigns to finite nonzero doubles by sign.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsOrdinaryClass(FloatClass kind)
    {
        // These predicates depend on the ordering of FloatClass's underlying sbyte values.
        return (sbyte)kind <= 1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNumberClass(FloatClass kind)
    {
        return (sbyte)kind <= 3;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNormalClass(FloatClass kind)
    {
        if (kind != FloatClass.Normal)
        {
            return kind == FloatClass.NegativeNormal;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsInfinityClass(FloatClass kind)
    {
        if (kind != FloatClass.PositiveInfinity)
        {
            return kind == FloatClass.NegativeInfinity;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNaNClass(FloatClass kind)
    {
        return (sbyte)kind >= 4;
    }

    /// <summary>
    /// Maps each class to a representative value: -1 or 1 for signed normals, double.Epsilon for
    /// subnormals, the matching infinity, and NaN for any class not listed.
    /// </summary>
    internal static double ClassToDouble(FloatClass kind)
    {
        return kind switch
        {
            FloatClass.NegativeNormal => -1.0,
            FloatClass.Zero => 0.0,
            FloatClass.Normal => 1.0,
            FloatClass.Subnormal => double.Epsilon,
            FloatClass.NegativeZero => 0.0,
            FloatClass.NegativeInfinity => double.NegativeInfinity,
            FloatClass.PositiveInfinity => double.PositiveInfinity,
            _ => double.NaN,
        };
    }

    /// <summary>
    /// Coarse classification: finite nonzero values, subnormals included, are mapped only by sign,
    /// and both zeros map to FloatClass.Zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static FloatClass Classify(double value)
    {
        long bits = BitConverter.DoubleToInt64Bits(value);
        long exponentBits = bits & 0x7FF0000000000000L;
        if (exponentBits != 0L)
        {
            if (exponentBits != 0x7FF0000000000000L)
            {
                // bits >> 63 is -1 for negatives and 0 otherwise, and ORing in 1 gives -1 or +1.
                // The result is cast directly to a FloatClass value.
                return (FloatClass)(sbyte)((int)(bits >> 63) | 1);
            }
        }
        else
        {
            // A zero exponent field with nonzero fraction bits is a subnormal, which this overload
            // reports like a normal value of the same sign.
            if ((bits & 0xFFFFFFFFFFFFFL) != 0L)
            {
                return (FloatClass)(sbyte)((int)(bits >> 63) | 1);
            }
            return FloatClass.Zero;
        }
        if ((bits & 0xFFFFFFFFFFFFFL) == 0L)
        {
            if (bits < 0L)
            {
                return FloatClass.NegativeInfinity;
            }
            return FloatClass.PositiveInfinity;
        }
        return FloatClass.NaN;
    }

    /// <summary>
    /// Detailed classification that, unlike Classify, separates subnormals and negative zero.
    /// Normal values, infinities and NaN are treated the same way in both.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static FloatClass ClassifyDetailed(double value)
    {
        long bits = BitConverter.DoubleToInt64Bits(value);
        long exponentBits = bits & 0x7FF0000000000000L;
        if (exponentBits != 0L)
        {
            if (exponentBits != 0x7FF0000000000000L)
            {
                return (FloatClass)(sbyte)((int)(bits >> 63) | 1);
            }
        }
        else
        {
            // The mask is ~0x7FF0000000000000 as a signed constant; it clears the exponent field
            // and keeps the sign and fraction. Zero means +0.0, the sign bit alone means -0.0, and
            // anything else is a subnormal of either sign.
            ulong signAndMantissa = (ulong)(bits & -9218868437227405313L);
            if (signAndMantissa == 0)
            {
                return FloatClass.Zero;
            }
            if (signAndMantissa == HighBitUlong)
            {
                return FloatClass.NegativeZero;
            }
            return FloatClass.Subnormal;
        }
        if ((bits & 0xFFFFFFFFFFFFFL) == 0L)
        {
            if (bits < 0L)
            {
                return FloatClass.NegativeInfinity;
            }
            return FloatClass.PositiveInfinity;
        }
        return FloatClass.NaN;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsOrdinary(double value)
    {
        return IsOrdinaryClass(ClassifyDetailed(value));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNumber(double value)
    {
        return IsNumberClass(ClassifyDetailed(value));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsNormal(double value)
    {
        return IsNormalClass(ClassifyDetailed(value));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Log(double value)
    {
        return Math.Log(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Log(double value, double newBase)
    {
        return Math.Log(value, newBase);
    }

    /// <summary>
    /// Corrects log(1 + x) for the rounding made when forming 1 + x. With x = 1e-17, the sum rounds
    /// to exactly 1.0, the log is 0, and the correction term −(0 − 1e-17)/1 returns 1e-17.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double LogOnePlus(double value)
    {
        double sum = value + 1.0;
        return Math.Log(sum) - (sum - 1.0 - value) / sum;
    }

    /// <summary>
    /// Applies the single-step NextDown count times; a count of zero or less returns value
    /// unchanged.
    /// </summary>
    internal static double NextDown(double value, int count)
    {
        for (int i = 0; i < count; i++)
        {
            value = NextDown(value);
        }
        return value;
    }

    /// <summary>
    /// Steps a positive double down by subtracting half an ulp of its binade first. At a power of
    /// two such as 1.0, that is exactly one ulp of the binade below, so 1.0 becomes 1 − 2^-53.
    /// </summary>
    internal static double NextDown(double value)
    {
        int exponent = GetBinaryExponent(ref value) - 53;
        double result = value - Pow2(exponent);
        // Elsewhere, the half-ulp subtraction is a tie that rounds to even. For 1.5, whose last
        // significand bit is 0, the tie returns 1.5 itself, so a full ulp (2^-52) is subtracted
        // instead.
        if (result == value)
        {
            result = value - Pow2(++exponent);
        }
        return result;
    }

    /// <summary>
    /// Returns 1 for min ≤ 0 and 2 for min = 1. Otherwise it returns the smallest prime strictly
    /// greater than min, because the candidate starts at the first odd number above min: min 3
    /// yields 5.
    /// </summary>
    internal static int GetPrime(int min)
    {
        if (min <= 0)
        {
            return 1;
        }
        if (min == 1)
        {
            return 2;
        }
        // (min + 1) | 1 is the smallest odd number greater than min: 2 → 3, 3 → 5, 4 → 5.
        min = min + 1 | 1;
        short[] primes = smallPrimes;
        int divisor;
        // Candidates up to 523, the last table entry, are answered from the table alone.
        if (min <= 523)
        {
            // A linear estimate of the candidate's position in smallPrimes, capped at the last
            // index. The two walks below correct it in either direction.
            int index = Math.Min((int)((double)min * 0.178977176925773 + 5.68229600786785), primes.Length - 1);
            int prime = primes[index];
            // Walking up stops before the end, because the candidate is at most 523 and 523 is the
            // last entry.
            if (prime < min)
            {
                while (true)
                {
                    prime = primes[index + 1];
                    if (prime >= min)
                    {
                        return prime;
                    }
                    index++;
                }
            }
            // Walks down while the next lower prime is still at least the candidate.
            // smallPrimes[0] is 3 and every candidate here is at least 3, so the walk stops before
            // index 0.
            while (true)
            {
                int lowerPrime = primes[index - 1];
                if (lowerPrime < min)
                {
                    return prime;
                }
                if (lowerPrime == min)
                {
                    return lowerPrime;
                }
                prime = lowerPrime;
                index--;
            }
        }
        // Trial division of successive odd candidates. A candidate is prime once the divisor's
        // square exceeds it. For example, 530 tries 531, 533, 535, 537 and 539 (each composite)
        // and returns 541.
        divisor = 0;
        while (true)
        {
            int i = 0;
            for (; i < primes.Length; i++)
            {
                divisor = primes[i];
                if (divisor * divisor > min)
                {
                    return min;
                }
                if (min / divisor * divisor == min)
                {
                    break;
                }
            }
            // When the table ran out without deciding, the candidate exceeds 523², and trial
            // division continues with odd divisors from 525 upward. The unsigned comparison keeps
            // the squared divisor from turning negative.
            if (i == primes.Length)
            {
                do
                {
                    divisor += 2;
                    if ((uint)(divisor * divisor) > (uint)min)
                    {
                        return min;
                    }
                }
                while (min / divisor * divisor != min);
            }
            min += 2;
        }
    }

    internal static double NextUp(double value, int count)
    {
        for (int i = 0; i < count; i++)
        {
            value = NextUp(value);
        }
        return value;
    }

    /// <summary>
    /// Adds one ulp of the value's binade: 1.0 becomes 1 + 2^-52. The step is sized for positive
    /// values.
    /// </summary>
    internal static double NextUp(double value)
    {
        int exponent = GetBinaryExponent(ref value) - 52;
        return value + Pow2(exponent);
    }

    /// <summary>
    /// Scales by 10^exponent through table lookups. Exponents beyond ±308 are split into a 1e308
    /// factor and the remainder: exponent 310 multiplies by 1e308 and then by 100. Negative
    /// exponents divide by the positive power rather than multiplying by a reciprocal.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double ScaleByPow10(double value, int exponent)
    {
        if (exponent < 0)
        {
            if (exponent < -308)
            {
                return value / 1.0E+308 / PowersOfTen.Get(-exponent - 308);
            }
            return value / PowersOfTen.Get(-exponent);
        }
        if (exponent > 308)
        {
            return value * 1.0E+308 * PowersOfTen.Get(exponent - 308);
        }
        return value * PowersOfTen.Get(exponent);
    }

    /// <summary>
    /// Same computation as ScaleByPow10, written as one expression that updates the argument in
    /// place.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void ScaleByPow10InPlace(ref double value, int exponent)
    {
        value = ((exponent >= 0) ? ((exponent <= 308) ? (value * PowersOfTen.Get(exponent)) : (value * 1.0E+308 * PowersOfTen.Get(exponent - 308))) : ((exponent >= -308) ? (value / PowersOfTen.Get(-exponent)) : (value / 1.0E+308 / PowersOfTen.Get(-exponent - 308))));
    }

    /// <summary>
    /// x^y with fast paths for integral y and Math.Pow as the fallback. The paths: table lookups
    /// for base 10, fixed multiplication chains for exponents 0–10, square-and-multiply for other
    /// integers, and real odd roots of negative bases.
    /// </summary>
    internal static double Power(double x, double y)
    {
        int integer = (int)y;
        if ((double)integer == y)
        {
            // Base 10 with an integral exponent within ±308 reads the power table through Pow10;
            // larger exponents go to Math.Pow.
            if (x == 10.0)
            {
                if (integer >= -308 && integer <= 308)
                {
                    return Pow10(integer);
                }
                return Math.Pow(x, y);
            }
            switch (integer)
            {
                // Any base to the power 0 gives 1, except a NaN base, which is returned unchanged.
                case 0:
                    if (!double.IsNaN(x))
                    {
                        return 1.0;
                    }
                    return x;
                case 1:
                    return x;
                case 2:
                    return x * x;
                case 3:
                    return x * x * x;
                case 4:
                    x *= x;
                    return x * x;
                case 5:
                    {
                        double square = x * x;
                        return x * square * square;
                    }
                case 6:
                    x = x * x * x;
                    return x * x;
                case 7:
                    {
                        double cube = x * x * x;
                        return x * cube * cube;
                    }
                case 8:
                    x *= x;
                    x *= x;
                    return x * x;
                case 9:
                    {
                        double fourth = x * x;
                        fourth *= fourth;
                        return x * fourth * fourth;
                    }
                case 10:
                    {
                        // x is squared first, so fourth holds x^4, and x^2 · x^4 · x^4 = x^10.
                        x *= x;
                        double fourth = x * x;
                        return x * fourth * fourth;
                    }
                // Square-and-multiply on |integer|. For 13 (binary 1101), the result collects x,
                // x^4 and x^8 while the factor is squared each step, giving x^13.
                default:
                    {
                        double factor = x;
                        double result = 1.0;
                        int remaining = Abs(integer);
                        while (true)
                        {
                            if ((remaining & 1) != 0)
                            {
                                result *= factor;
                            }
                            if ((remaining >>= 1) == 0)
                            {
                                break;
                            }
                            factor *= factor;
                        }
                        if (integer >= 0)
                        {
                            return result;
                        }
                        // A negative exponent takes the reciprocal. If the positive power
                        // overflowed to infinity, Math.Pow computes the result directly, which
                        // keeps tiny but nonzero results such as 2^-1074.
                        if (Math.Abs(result) < double.PositiveInfinity)
                        {
                            return 1.0 / result;
                        }
                        return Math.Pow(x, y);
                    }
            }
        }
        // A negative base with |y| < 1 has a real result only when y is the reciprocal of an odd
        // integer. For example, x = -8 and y = 1/3 give root 3, which is odd, so the result is
        // −(8^(1/3)) = −2. Other such exponents give NaN.
        if (x < 0.0 && Math.Abs(y) < 1.0)
        {
            double root = Math.Round(1.0 / y);
            if (1.0 / Math.Round(root) == y && Modulo(Math.Abs(root), 2.0) == 1.0)
            {
                return 0.0 - Math.Pow(0.0 - x, y);
            }
            return double.NaN;
        }
        return Math.Pow(x, y);
    }

    /// <summary>
    /// Binary exponent of reference minus that of value, for a finite normal reference; zero,
    /// subnormal, infinite or NaN references give 0.
    /// </summary>
    internal static int ExponentDifference(double value, double reference)
    {
        double magnitude = Math.Abs(reference);
        if (magnitude <= double.MaxValue && magnitude >= 2.2250738585072014E-308)
        {
            int exponent = GetBinaryExponent(ref value);
            return GetBinaryExponent(ref reference) - exponent;
        }
        return 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Truncate(double value)
    {
        return Math.Truncate(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double RoundAwayFromZero(double value)
    {
        return Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Rounds through BigDecimal: the decimal scale is shifted by decimals, the number is rounded
    /// to an integer, and the scale is shifted back before converting to double.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void RoundToDecimalPlaces(ref double value, int decimals)
    {
        BigDecimal<ulong> number;
        BigDecimal<ulong>.FromDouble(value, out number);
        number.ShiftScale(decimals);
        number.RoundToInteger();
        number.ShiftScale(-decimals);
        value = number.ToDouble();
    }

    /// <summary>
    /// Evaluated from the end point, so position = endPosition returns endValue exactly. Example:
    /// (0 at 0) to (10 at 5) at position 2 gives 10 − 3·2 = 4. Positions outside the range
    /// extrapolate, and equal end positions return endValue instead of dividing by zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double LinearInterpolate(double startValue, double startPosition, double endValue, double endPosition, double position)
    {
        if (endPosition == startPosition)
        {
            return endValue;
        }
        return endValue - (endPosition - position) * ((endValue - startValue) / (endPosition - startPosition));
    }

    /// <summary>
    /// Rounds to decimals places in the given mode by scaling by a power of ten, rounding to an
    /// integer and scaling back. A zero high word (+0.0 and positive values whose upper 32 bits are
    /// zero) is left unchanged. Negative values are rounded as magnitudes, with directed modes
    /// swapped.
    /// </summary>
    internal static void RoundWithMode(ref double value, int decimals, RoundingMode mode)
    {
        uint highWord = HighWord(ref value);
        if (highWord == 0)
        {
            return;
        }
        if ((highWord & 0x80000000u) == 0)
        {
            // Caps decimals so the scaled value keeps at most 15 significant digits. For example,
            // 123.456 has decimal exponent 2, so requests above 12 places are reduced to 12.
            int maxDecimals = -DecimalExponent(highWord, ref value) + 14;
            if (decimals > maxDecimals)
            {
                decimals = maxDecimals;
            }
            ScaleByPow10InPlace(ref value, decimals);
            // Floor and TowardZero first check whether the value is approximately equal to its
            // ceiling, using CompareApprox. If it is, a scaled result lying just below an integer
            // keeps that integer instead of dropping to the one below. Ceiling and AwayFromZero
            // use the mirror test. RoundingMode.None matches no case and only round-trips the
            // scaling.
            switch (mode)
            {
                case RoundingMode.Floor:
                case RoundingMode.TowardZero:
                    {
                        double ceiling = Math.Ceiling(value);
                        if (CompareApprox(ceiling, value) == 0)
                        {
                            value = ceiling;
                        }
                        else
                        {
                            value = Math.Floor(value);
                        }
                        break;
                    }
                case RoundingMode.HalfEven:
                    value = Math.Round(value);
                    break;
                case RoundingMode.HalfAwayFromZero:
                    // floor(v + 0.5) rounds ties upward, which for the non-negative values here is
                    // away from zero. Math.Round on the previous case uses its default of ties to
                    // even.
                    value = Math.Floor(value + 0.5);
                    break;
                case RoundingMode.AwayFromZero:
                case RoundingMode.Ceiling:
                    {
                        double floor = Math.Floor(value);
                        if (CompareApprox(floor, value) == 0)
                        {
                            value = floor;
                        }
                        else
                        {
                            value = Math.Ceiling(value);
                        }
                        break;
                    }
            }
            ScaleByPow10InPlace(ref value, -decimals);
            return;
        }
        // Works on the magnitude. highWord & 0x7FFFFFFF is the high word of −value. On a
        // magnitude, Ceiling and TowardZero round down, and Floor and AwayFromZero round up.
        value = 0.0 - value;
        int maxNegativeDecimals = -DecimalExponent(highWord & 0x7FFFFFFFu, ref value) + 14;
        if (decimals > maxNegativeDecimals)
        {
            decimals = maxNegativeDecimals;
        }
        ScaleByPow10InPlace(ref value, decimals);
        switch (mode)
        {
            case RoundingMode.TowardZero:
            case RoundingMode.Ceiling:
                {
                    double ceiling = Math.Ceiling(value);
                    if (CompareApprox(ceiling, value) == 0)
                    {
                        value = ceiling;
                    }
                    else
                    {
                        value = Math.Floor(value);
                    }
                    break;
                }
            case RoundingMode.HalfEven:
                value = Math.Round(value);
                break;
            case RoundingMode.HalfAwayFromZero:
                value = Math.Floor(value + 0.5);
                break;
            case RoundingMode.Floor:
            case RoundingMode.AwayFromZero:
                {
                    double floor = Math.Floor(value);
                    if (CompareApprox(floor, value) == 0)
                    {
                        value = floor;
                    }
                    else
                    {
                        value = Math.Ceiling(value);
                    }
                    break;
                }
        }
        // The sign is restored only for a nonzero result, so rounding a small negative value to
        // zero gives +0.0, not -0.0.
        if (value != 0.0)
        {
            ScaleByPow10InPlace(ref value, -decimals);
            value = 0.0 - value;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Normalize(double value)
    {
        NormalizeInPlace(ref value);
        return value;
    }

    /// <summary>
    /// Round-trips the value through BigDecimal&lt;ulong&gt;, so the result is whatever double that
    /// conversion produces for the decimal form of the input.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void NormalizeInPlace(ref double value)
    {
        BigDecimal<ulong> number;
        BigDecimal<ulong>.FromDouble(value, out number);
        value = number.ToDouble();
    }

    internal static void RoundSignificant(ref double value, int digits)
    {
        BigDecimal<ulong> number;
        BigDecimal<ulong>.FromDouble(value, out number);
        // 15 digits is treated as the natural precision of a double, so only the normalizing round
        // trip through BigDecimal is applied.
        if (digits != 15)
        {
            number.RoundToSignificantDigits(digits, RoundingMode.HalfAwayFromZero);
        }
        value = number.ToDouble();
    }

    /// <summary>
    /// Replaces the upper 32 bits and keeps the low word. For example, writing 0x3FF00000 over a
    /// value with a zero low word produces 1.0.
    /// </summary>
    internal static void SetHighWord(ref double value, uint highWord)
    {
        value = BitsToDouble((long)highWord << 32 | LowWord(ref value));
    }

    /// <summary>
    /// Leaves finite normal values unchanged and returns true. Zeros and subnormals become +0.0 and
    /// also return true. Infinities and NaN become 0.0 and return false.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool ZeroIfNotNormal(ref double value)
    {
        double magnitude = Math.Abs(value);
        if (magnitude <= double.MaxValue)
        {
            if (magnitude >= 2.2250738585072014E-308)
            {
                return true;
            }
            value = 0.0;
            return true;
        }
        value = 0.0;
        return false;
    }

    /// <summary>
    /// Scales both values by the same power of ten so that the larger magnitude falls in [1, 10),
    /// and returns the exponent such that original = scaled × 10^exponent. Example: 4500 and 20 are
    /// first scaled by 10^-2 to 45 and 0.2, then divided by 10 to 4.5 and 0.02, and the method
    /// returns 3.
    /// </summary>
    internal static int NormalizeExponentPair(ref double first, ref double second)
    {
        double magnitude = Math.Max(Math.Abs(first), Math.Abs(second));
        int exponent = DecimalExponent(HighWord(ref magnitude), ref magnitude);
        // A positive decimal exponent is reduced by one, so the scaled maximum lands in [10, 100)
        // and the single division below corrects it. A single correction step in either direction
        // is all the code allows.
        if (exponent > 0)
        {
            exponent--;
        }
        if (exponent != 0)
        {
            ScaleByPow10InPlace(ref first, -exponent);
            ScaleByPow10InPlace(ref second, -exponent);
        }
        magnitude = Math.Max(Math.Abs(first), Math.Abs(second));
        if (magnitude < 1.0)
        {
            first = first * 10.0;
            second = second * 10.0;
            exponent--;
        }
        else if (magnitude >= 10.0)
        {
            first = first / 10.0;
            second = second / 10.0;
            exponent++;
        }
        return exponent;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong StripTrailingZeros(ulong value, ref int exponent)
    {
        // Only a value that is a multiple of 10 is reduced, and it is always even, so the parity
        // test skips odd values without a division unless RuntimeInfo.Is64Bit() is true.
        while ((RuntimeInfo.Is64Bit() || (value & 1) == 0) && value >= 10)
        {
            ulong quotient = DecimalDivider.DivideBy10(value);
            // The quotient from DivideBy10 is multiplied back, so a value whose last digit is not zero
            // stops the loop with the value and exponent unchanged.
            if (quotient * 10 != value)
            {
                break;
            }
            value = quotient;
            exponent++;
        }
        return value;
    }

    /// <summary>
    /// Multiplies (positive exponent) or divides with truncation (negative exponent) by
    /// 10^|exponent| in place. It returns false on overflow: for example, 2e18 with exponent 1
    /// exceeds ulong.MaxValue / 10 and is left unchanged. An exponent of 20 or more saturates a
    /// nonzero value to ulong.MaxValue and returns false; zero stays zero and succeeds.
    /// </summary>
    internal static bool TryScaleByPow10(ref ulong value, int exponent)
    {
        if (exponent > 0)
        {
            if (exponent < Pow10Ulongs.Length)
            {
                // Comparing against MaxValue divided by the power detects overflow before the
                // multiplication, which would otherwise wrap silently in unchecked ulong
                // arithmetic.
                if (value > ulong.MaxValue / Pow10Ulongs[exponent])
                {
                    return false;
                }
                value = value * Pow10Ulongs[exponent];
            }
            else if (value != 0)
            {
                value = ulong.MaxValue;
                return false;
            }
        }
        else if (exponent < 0)
        {
            // A divisor of 10^20 or more is larger than any ulong, so the quotient is 0.
            if (-exponent < Pow10Ulongs.Length)
            {
                value = value / Pow10Ulongs[-exponent];
            }
            else
            {
                value = 0uL;
            }
        }
        return true;
    }

    /// <summary>
    /// floor(log10(value)) for a uint, or -1 for zero. The estimate from the highest set bit is at
    /// most one too low: 999 and 1000 both have bit 9 and estimate 2, and only 1000 reaches
    /// Pow10Uints[3], giving 3. The length check keeps index estimate + 1 inside the ten-entry
    /// table.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Log10Floor(uint value)
    {
        if (value != 0)
        {
            int estimate = Log10FromLog2(HighestBit(value));
            if (estimate + 1 < Pow10Uints.Length && value >= Pow10Uints[estimate + 1])
            {
                return estimate + 1;
            }
            return estimate;
        }
        return -1;
    }

    /// <summary>
    /// Full 128-bit product: the return value is the low 64 bits, and high receives the upper 64.
    /// With BMI2 the hardware instruction supplies the high half, and the low half is the ordinary
    /// wrapping multiply.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong MultiplyFull(ulong left, ulong right, out ulong high)
    {
        if (Bmi2.X64.IsSupported)
        {
            high = Bmi2.X64.MultiplyNoFlags(left, right);
            return left * right;
        }
        return MultiplyFullSoftware(left, right, out high);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ulong MultiplyFullSoftware(ulong left, ulong right, out ulong high)
    {
        // Schoolbook multiply on 32-bit halves. middle adds one cross product and two values below
        // 2^32, and the total is at most (2^32 − 1)² + 2·(2^32 − 1) = 2^64 − 1, so it never
        // overflows.
        if (IntPtr.Size == 8)
        {
            ulong leftHigh = left >> 32;
            ulong rightHigh = right >> 32;
            left = (uint)left;
            right = (uint)right;
            ulong highHigh = leftHigh * rightHigh;
            ulong lowHigh = left * rightHigh;
            ulong highLow = leftHigh * right;
            ulong lowLow = left * right;
            ulong middle = highLow + (lowLow >> 32) + (uint)lowHigh;
            high = highHigh + (middle >> 32) + (lowHigh >> 32);
            return middle << 32 | (uint)lowLow;
        }
        // The same four partial products, grouped for 32-bit processes so that each intermediate
        // sum adds at most a 32-bit value to a 64-bit product.
        uint leftLow32 = (uint)left;
        uint leftHigh32 = (uint)(left >> 32);
        uint rightLow32 = (uint)right;
        uint rightHigh32 = (uint)(right >> 32);
        ulong lowLowProduct = (ulong)leftLow32 * (ulong)rightLow32;
        ulong lowHighProduct = (ulong)leftLow32 * (ulong)rightHigh32;
        ulong highLowProduct = (ulong)leftHigh32 * (ulong)rightLow32;
        ulong highHighProduct = (ulong)leftHigh32 * (ulong)rightHigh32;
        ulong carry = highLowProduct + (uint)(lowLowProduct >> 32);
        ulong cross = lowHighProduct + (uint)carry;
        high = highHighProduct + (uint)(carry >> 32) + (uint)(cross >> 32);
        return cross << 32 | (uint)lowLowProduct;
    }

    /// <summary>
    /// Adds in place and returns the carry out (0 or 1). A wrapped sum is smaller than the addend:
    /// ulong.MaxValue + 1 leaves 0 and returns 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong AddWithCarry(ref ulong value, ulong addend)
    {
        return (uint)(((value = value + addend) < addend) ? 1 : 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AddWithCarry(ref ulong value, ulong addend, ref ulong carry)
    {
        if ((value = value + addend) < addend)
        {
            carry = carry + 1;
        }
    }

    /// <summary>
    /// High 64 bits of the 128-bit product, computed the same way as MultiplyFull but without the
    /// low half.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong MultiplyHigh(ulong left, ulong right)
    {
        if (Bmi2.X64.IsSupported)
        {
            return Bmi2.X64.MultiplyNoFlags(left, right);
        }
        return MultiplyHighSoftware(left, right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ulong MultiplyHighSoftware(ulong left, ulong right)
    {
        if (IntPtr.Size == 8)
        {
            ulong leftHigh = left >> 32;
            ulong rightHigh = right >> 32;
            left = (uint)left;
            right = (uint)right;
            ulong highHigh = leftHigh * rightHigh;
            ulong lowHigh = left * rightHigh;
            ulong highLow = leftHigh * right;
            ulong lowLow = left * right;
            ulong middle = highLow + (lowLow >> 32) + (uint)lowHigh;
            return highHigh + (middle >> 32) + (lowHigh >> 32);
        }
        uint leftLow32 = (uint)left;
        uint leftHigh32 = (uint)(left >> 32);
        uint rightLow32 = (uint)right;
        uint rightHigh32 = (uint)(right >> 32);
        ulong lowLowProduct = (ulong)leftLow32 * (ulong)rightLow32;
        ulong lowHighProduct = (ulong)leftLow32 * (ulong)rightHigh32;
        ulong highLowProduct = (ulong)leftHigh32 * (ulong)rightLow32;
        ulong highHighProduct = (ulong)leftHigh32 * (ulong)rightHigh32;
        uint lowCarry = (uint)(lowLowProduct >> 32);
        ulong sum = highLowProduct + lowCarry;
        uint sumLow = (uint)sum;
        uint sumHigh = (uint)(sum >> 32);
        uint crossHigh = (uint)(lowHighProduct + sumLow >> 32);
        return highHighProduct + sumHigh + crossHigh;
    }

    /// <summary>
    /// Shifts right and rounds half to even on the bits removed. Shift 2: 6 (1.5 after the shift)
    /// becomes 2, 10 (2.5) stays 2, and 7 (1.75) becomes 2. A shift of 0 returns the value
    /// unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong ShiftRightRoundHalfEven(ulong value, int shift)
    {
        if (shift != 0)
        {
            ulong mask = (1uL << shift) - 1;
            ulong half = 1uL << shift - 1;
            ulong remainder = value & mask;
            value >>= shift;
            if (remainder > half || (remainder == half && (value & 1) != 0))
            {
                value++;
            }
        }
        return value;
    }

    /// <summary>
    /// floor(log10(value)) for a ulong, or -1 for zero, corrected against Pow10Ulongs the same way
    /// as the uint overload; values of 10^19 or more return 19.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int Log10Floor(ulong value)
    {
        if (value != 0)
        {
            int estimate = Log10FromLog2(HighestBit(value));
            if (estimate + 1 < Pow10Ulongs.Length && value >= Pow10Ulongs[estimate + 1])
            {
                return estimate + 1;
            }
            return estimate;
        }
        return -1;
    }

    /// <summary>
    /// Number of decimal digits, with zero counted as one digit: 0 gives 1, 9 gives 1 and 10 gives
    /// 2.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int DigitCount(ulong value)
    {
        return Math.Max(1, Log10Floor(value) + 1);
    }

    /// <summary>
    /// Small 64-bit xorshift generator whose output is the state times an odd constant. The state
    /// stays at zero until Seed is called.
    /// </summary>
    internal class XorShiftRandom
    {
        private ulong state;

        private static long seedCounter;

        [ThreadStatic]
        private static XorShiftRandom current;

        /// <summary>
        /// Each thread gets its own instance, created and seeded on first access. Different threads
        /// therefore draw seeds 1, 2, 3, … from the shared counter and never share the state.
        /// </summary>
        internal static XorShiftRandom Current
        {
            get
            {
                XorShiftRandom random = current;
                if (random == null)
                {
                    current = random = new XorShiftRandom();
                    random.Seed();
                }
                return random;
            }
        }

        /// <summary>
        /// Seeds from a process-wide counter incremented atomically, so no two seeded instances
        /// start from the same state.
        /// </summary>
        internal void Seed()
        {
            state = (ulong)Interlocked.Increment(ref seedCounter);
        }

        /// <summary>
        /// Three shift-and-XOR steps advance the state, and the returned value is the new state
        /// multiplied by a constant, with the product wrapping modulo 2^64.
        /// </summary>
        internal ulong NextUInt64()
        {
            ulong value = state ^ state >> 12;
            value ^= value << 25;
            value ^= value >> 27;
            state = value;
            return value * 2685821657736338717uL;
        }

        /// <summary>
        /// Masks to 31 bits so the value is non-negative before the modulo. maxValue must be
        /// positive; zero throws DivideByZeroException.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int Next(int maxValue)
        {
            return ((int)NextUInt64() & int.MaxValue) % maxValue;
        }
    }

    /// <summary>
    /// Combined generator made of two third-order recurrences with separate moduli. Each new term
    /// comes from two of the three previous states, and the output is the difference of the two
    /// components wrapped into [0, Modulus1). The constructor is private, so instances come only
    /// from Create.
    /// </summary>
    internal class WellRandom
    {
        internal const int Mask25Bits = 33554431;

        internal const int ShiftBits25 = 25;

        internal const long UnitScale50 = 1125899906842624L;

        private int state1a;

        private int state1b;

        private int state1c;

        private int state2a;

        private int state2b;

        private int state2c;

        private static int seedCounter;

        private const int Modulus1 = 2147483647;

        private const int Modulus2 = 2145483479;

        private const int Multiplier12 = 63308;

        private const int Quotient12 = 33921;

        private const int Remainder12 = 12979;

        private const int Quotient13 = 11714;

        private const int Remainder13 = 2883;

        private const int Multiplier21 = 86098;

        private const int Quotient21 = 24919;

        private const int Remainder21 = 7417;

        private const int Quotient23 = 3976;

        private const int Remainder23 = 2071;

        private WellRandom()
        {
        }

        /// <summary>
        /// Seeds from the low and high halves of the current timestamp and from a process-wide
        /// counter, so two instances created in the same tick still get different third seeds.
        /// </summary>
        internal static WellRandom Create()
        {
            WellRandom random = new WellRandom();
            long seed = ElapsedTimer.GetTimestamp();
            random.Seed((int)seed, (int)(seed >> 32), Interlocked.Increment(ref seedCounter));
            return random;
        }

        /// <summary>
        /// Derives the second and third seed words by chaining HashHelper.Combine from the given
        /// seed.
        /// </summary>
        internal static WellRandom Create(int seed)
        {
            WellRandom random = new WellRandom();
            int second = HashHelper.Combine(seed);
            int third = HashHelper.Combine(second);
            random.Seed(seed, second, third);
            return random;
        }

        /// <summary>
        /// Each product is computed in the split form a·(s − k·q) − k·r, where k is an approximate
        /// quotient obtained by multiplying the state by a floating-point constant, and Wrap brings
        /// negative results back into range. The states then shift down one place, and the new
        /// values enter at state1a and state2a.
        /// </summary>
        internal int NextInt()
        {
            int k13 = (int)(state1c * 8.536793580331228E-05);
            int k23 = (int)(state2c * 0.00025150905432595576);
            int k12 = (int)(state1b * 2.9480262963945638E-05);
            int k21 = (int)(state2a * 4.013002126891127E-05);
            int term13 = Wrap(183326 * (state1c - k13 * Quotient13) - k13 * Remainder13, Modulus1);
            int term23 = Wrap(539608 * (state2c - k23 * Quotient23) - k23 * Remainder23, Modulus2);
            int term12 = Wrap(Multiplier12 * (state1b - k12 * Quotient12) - k12 * Remainder12, Modulus1);
            int term21 = Wrap(Multiplier21 * (state2a - k21 * Quotient21) - k21 * Remainder21, Modulus2);
            state1c = state1b;
            state2c = state2b;
            state1b = state1a;
            state2b = state2a;
            // The new component values are stored as they are computed. Their wrapped difference
            // is the output, a non-negative int below Modulus1.
            return Wrap((state1a = Wrap(term12 - term13, Modulus1)) - (state2a = Wrap(term21 - term23, Modulus2)), Modulus1);
        }

        internal byte[] NextBytes(int count, bool synchronized = false)
        {
            byte[] buffer = new byte[count];
            NextBytes(buffer, synchronized);
            return buffer;
        }

        /// <summary>
        /// Fills the buffer three bytes per draw from the low 24 bits, and fills a trailing one or
        /// two bytes from one further draw. When synchronized is true, the fill holds this
        /// instance's monitor so concurrent callers do not interleave state updates.
        /// </summary>
        internal void NextBytes(byte[] buffer, bool synchronized = false)
        {
            if (synchronized)
            {
                Monitor.Enter(this);
            }
            int index = 0;
            for (; buffer.Length - index >= 3; index += 3)
            {
                int value = NextInt();
                buffer[index] = (byte)value;
                buffer[index + 1] = (byte)(value >> 8);
                buffer[index + 2] = (byte)(value >> 16);
            }
            // The last draw supplies its bytes lowest first, and the shift happens only after a
            // byte has been written.
            if (index < buffer.Length)
            {
                int rest = NextInt();
                while (true)
                {
                    buffer[index] = (byte)rest;
                    if ((index = index + 1) == buffer.Length)
                    {
                        break;
                    }
                    rest >>= 8;
                }
            }
            if (synchronized)
            {
                Monitor.Exit(this);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int Next(int maxValue)
        {
            return NextInt() % maxValue;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int Next(int minValue, int maxValue)
        {
            return minValue + NextInt() % (maxValue - minValue);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal double NextDouble()
        {
            return (double)NextInt() * 4.656612875245797E-10;
        }

        internal ulong NextUInt64()
        {
            // The three draws are placed end to end: the first fills bits 0–23, the second bits
            // 24–47, and the third bits 48–63.
            return (ulong)(uint)(NextInt() & 0xFFFFFF) | (ulong)(uint)(NextInt() & 0xFFFFFF) << 24 | (ulong)(uint)(NextInt() & 0xFFFF) << 48;
        }

        /// <summary>
        /// Two 25-bit draws are combined into a 50-bit integer, with the first in bits 25–49, and
        /// then scaled. This gives more resolution than NextDouble, whose single draw carries fewer
        /// than 31 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal double NextDoubleFine()
        {
            ulong high = (ulong)(uint)(NextInt() & Mask25Bits) << ShiftBits25;
            uint low = (uint)(NextInt() & Mask25Bits);
            return (double)(long)(high | low) * 8.881784197001252E-16;
        }

        /// <summary>
        /// Mixes the three seed words, masks each to 31 bits, and replaces a zero third word with
        /// 12345. Each mixed word then feeds one state of the first component and, advanced once
        /// more, the matching state of the second.
        /// </summary>
        private void Seed(int first, int second, int third)
        {
            int mixed1 = HashHelper.Combine(first, second, third);
            int mixed2 = HashHelper.Combine(second, third, mixed1);
            int mixed3 = HashHelper.Combine(third, mixed1, mixed2);
            mixed1 &= Modulus1;
            mixed2 &= Modulus1;
            mixed3 &= Modulus1;
            if (mixed3 == 0)
            {
                mixed3 = 12345;
            }
            state1a = NextLcg(ref mixed1, Modulus1);
            state1b = NextLcg(ref mixed2, Modulus1);
            state1c = NextLcg(ref mixed3, Modulus1);
            state2a = NextLcg(ref mixed1, Modulus2);
            state2b = NextLcg(ref mixed2, Modulus2);
            state2c = NextLcg(ref mixed3, Modulus2);
        }

        /// <summary>
        /// value &gt;&gt; 31 is -1 for negatives and 0 otherwise, so the modulus is added only to
        /// negative inputs: Wrap(-5, 7) is 2 and Wrap(5, 7) is 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int Wrap(int value, int modulus)
        {
            return value + (value >> 31 & modulus);
        }

        /// <summary>
        /// Advances the shared seed word with a multiplicative step masked to 31 bits, then reduces
        /// it by the requested modulus. The ref parameter makes a second call on the same word
        /// continue the sequence.
        /// </summary>
        private static int NextLcg(ref int state, int modulus)
        {
            return (state = 69069 * state & Modulus1) % modulus;
        }
    }

    /// <summary>
    /// Ceiling and floor that snap to a neighbouring integer when the value is approximately equal
    /// to it, so representation noise such as a value a few ulps above an integer does not push the
    /// ceiling up a whole step.
    /// </summary>
    internal class FloatRounding
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double Ceiling(double value)
        {
            // The floor is accepted only if it is a normal value or +0.0 and CompareApprox finds
            // the value equal to it; otherwise the ordinary ceiling is returned.
            double floor = Math.Floor(value);
            if (MathUtil.IsNormalOrZero(ref floor) && MathUtil.CompareApprox(value, floor) == 0)
            {
                return floor;
            }
            return Math.Ceiling(value);
        }

        /// <summary>
        /// Mirror of Ceiling: a value approximately equal to its ceiling returns that ceiling
        /// instead of the integer below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double Floor(double value)
        {
            double ceiling = Math.Ceiling(value);
            if (MathUtil.IsNormalOrZero(ref ceiling) && MathUtil.CompareApprox(ceiling, value) == 0)
            {
                return ceiling;
            }
            return Math.Floor(value);
        }
    }

    /// <summary>
    /// Function of one double minimized by MinimizeBrent. It is called once at the start and then
    /// once per iteration.
    /// </summary>
    internal delegate double ScalarFunction(double value);

    /// <summary>
    /// Rounding directions for RoundWithMode. None matches no case there, so the value is only
    /// scaled by the power of ten and back.
    /// </summary>
    internal enum RoundingMode
    {
        None = 0,
        Floor = 1,
        TowardZero = 2,
        HalfEven = 3,
        HalfAwayFromZero = 4,
        AwayFromZero = 5,
        Ceiling = 6
    }
}
