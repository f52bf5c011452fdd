/*
 * Static numeric helpers for doubles and 64-bit integers: bit-level reading of the IEEE 754
 * layout, decimal exponents and rounding, tolerant comparisons, quickselect-based median,
 * least-squares fitting, one-dimensional minimization, continued-fraction approximation, checksums
 * and 128-bit multiplication. Many routines feed each other: Log10OfPowerOfTwo and the power
 * tables drive DecimalExponent and FloorLog10, DecimalExponent caps the digits in Round,
 * CompareUlps decides near-integer cases in Round, and Median depends on Select and Partition
 * leaving the array partially ordered. The only per-thread state is the continued-fraction scratch
 * buffer and the random source Partition draws from.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RENNOTIA;

internal static class NumberUtility
{
	/// <summary>
	/// Scratch space for ContinuedFraction's partial quotients, one buffer per thread so concurrent
	/// calls never share it; grown by 18 slots whenever full and kept for later calls.
	/// </summary>
	[ThreadStatic]
	private static double[] continuedFractionTerms;

	/// <summary>
	/// (3 - √5) / 2 ≈ 0.381966, the fraction of the larger bracket segment Minimize steps into when
	/// it falls back to golden-section search.
	/// </summary>
	private static readonly double goldenSectionRatio = 0.5 * (3.0 - Math.Sqrt(5.0));

	/// <summary>
	/// Square root of double.Epsilon, the smallest positive subnormal, so about 2.2e-162; Minimize
	/// multiplies |minimum| by it for the relative part of its tolerance.
	/// </summary>
	private static readonly double sqrtEpsilon = Math.Sqrt(double.Epsilon);

	/// <summary>
	/// The 98 odd primes from 3 to 523, ascending; NextPrime reads answers up to 523 from here and
	/// uses the same entries as its first trial divisors above that.
	/// </summary>
	private static short[] smallPrimes = new short[]
	{
		3, 5, 7, 11, 13, 17, 19, 23, 29, 31,
		37, 41, 43, 47, 53, 59, 61, 67, 71, 73,
		79, 83, 89, 97, 101, 103, 107, 109, 113, 127,
		131, 137, 139, 149, 151, 157, 163, 167, 173, 179,
		181, 191, 193, 197, 199, 211, 223, 227, 229, 233,
		239, 241, 251, 257, 263, 269, 271, 277, 281, 283,
		293, 307, 311, 313, 317, 331, 337, 347, 349, 353,
		359, 367, 373, 379, 383, 389, 397, 401, 409, 419,
		421, 431, 433, 439, 443, 449, 457, 461, 463, 467,
		479, 487, 491, 499, 503, 509, 521, 523
	};

	/// <summary>
	/// n! as a double for n = 0 to 170, the last factorial below double.MaxValue; Factorial returns
	/// infinity past the end.
	/// </summary>
	internal static readonly double[] Factorials = new double[]
	{
		1.0, 1.0, 2.0, 6.0, 24.0, 120.0, 720.0, 5040.0, 40320.0, 362880.0,
		3628800.0, 39916800.0, 479001600.0, 6227020800.0, 87178291200.0, 1307674368000.0, 20922789888000.0, 355687428096000.0, 6402373705728000.0, 1.21645100408832E+17,
		2.43290200817664E+18, 5.109094217170944E+19, 1.1240007277776077E+21, 2.585201673888498E+22, 6.204484017332394E+23, 1.5511210043330986E+25, 4.0329146112660565E+26, 1.0888869450418352E+28, 3.0488834461171387E+29, 8.841761993739702E+30,
		2.6525285981219107E+32, 8.222838654177922E+33, 2.631308369336935E+35, 8.683317618811886E+36, 2.9523279903960416E+38, 1.0333147966386145E+40, 3.7199332678990125E+41, 1.3763753091226346E+43, 5.230226174666011E+44, 2.0397882081197444E+46,
		8.159152832478977E+47, 3.345252661316381E+49, 1.40500611775288E+51, 6.041526306337383E+52, 2.658271574788449E+54, 1.1962222086548019E+56, 5.502622159812089E+57, 2.5862324151116818E+59, 1.2413915592536073E+61, 6.082818640342675E+62,
		3.0414093201713376E+64, 1.5511187532873822E+66, 8.065817517094388E+67, 4.2748832840600255E+69, 2.308436973392414E+71, 1.2696403353658276E+73, 7.109985878048635E+74, 4.0526919504877214E+76, 2.3505613312828785E+78, 1.3868311854568984E+80,
		8.32098711274139E+81, 5.075802138772248E+83, 3.146997326038794E+85, 1.98260831540444E+87, 1.2688693218588417E+89, 8.247650592082472E+90, 5.443449390774431E+92, 3.647111091818868E+94, 2.4800355424368305E+96, 1.711224524281413E+98,
		1.1978571669969892E+100, 8.504785885678623E+101, 6.1234458376886085E+103, 4.4701154615126844E+105, 3.307885441519386E+107, 2.48091408113954E+109, 1.8854947016660504E+111, 1.4518309202828587E+113, 1.1324281178206297E+115, 8.946182130782976E+116,
		7.156945704626381E+118, 5.797126020747368E+120, 4.753643337012842E+122, 3.945523969720659E+124, 3.314240134565353E+126, 2.81710411438055E+128, 2.4227095383672734E+130, 2.107757298379528E+132, 1.8548264225739844E+134, 1.650795516090846E+136,
		1.4857159644817615E+138, 1.352001527678403E+140, 1.2438414054641308E+142, 1.1567725070816416E+144, 1.087366156656743E+146, 1.032997848823906E+148, 9.916779348709496E+149, 9.619275968248212E+151, 9.426890448883248E+153, 9.332621544394415E+155,
		9.332621544394415E+157, 9.42594775983836E+159, 9.614466715035127E+161, 9.90290071648618E+163, 1.0299016745145628E+166, 1.081396758240291E+168, 1.1462805637347084E+170, 1.226520203196138E+172, 1.324641819451829E+174, 1.4438595832024937E+176,
		1.588245541522743E+178, 1.7629525510902446E+180, 1.974506857221074E+182, 2.2311927486598138E+184, 2.5435597334721877E+186, 2.925093693493016E+188, 3.393108684451898E+190, 3.969937160808721E+192, 4.684525849754291E+194, 5.574585761207606E+196,
		6.689502913449127E+198, 8.094298525273444E+200, 9.875044200833601E+202, 1.214630436702533E+205, 1.506141741511141E+207, 1.882677176888926E+209, 2.372173242880047E+211, 3.0126600184576594E+213, 3.856204823625804E+215, 4.974504222477287E+217,
		6.466855489220474E+219, 8.47158069087882E+221, 1.1182486511960043E+224, 1.4872707060906857E+226, 1.9929427461615188E+228, 2.6904727073180504E+230, 3.659042881952549E+232, 5.012888748274992E+234, 6.917786472619489E+236, 9.615723196941089E+238,
		1.3462012475717526E+241, 1.898143759076171E+243, 2.695364137888163E+245, 3.854370717180073E+247, 5.5502938327393044E+249, 8.047926057471992E+251, 1.1749972043909107E+254, 1.727245890454639E+256, 2.5563239178728654E+258, 3.80892263763057E+260,
		5.713383956445855E+262, 8.62720977423324E+264, 1.3113358856834524E+267, 2.0063439050956823E+269, 3.0897696138473508E+271, 4.789142901463394E+273, 7.471062926282894E+275, 1.1729568794264145E+278, 1.853271869493735E+280, 2.9467022724950384E+282,
		4.7147236359920616E+284, 7.590705053947219E+286, 1.2296942187394494E+289, 2.0044015765453026E+291, 3.287218585534296E+293, 5.423910666131589E+295, 9.003691705778438E+297, 1.503616514864999E+300, 2.5260757449731984E+302, 4.269068009004705E+304,
		7.257415615307999E+306
	};

	/// <summary>
	/// 10^0 through 10^9, every power of ten that fits in a uint; FloorLog10(uint) reads entry
	/// digits + 1 to correct its estimate.
	/// </summary>
	internal static uint[] UInt32PowersOfTen = new uint[]
	{
		1u, 10u, 100u, 1000u, 10000u, 100000u, 1000000u, 10000000u, 100000000u, 1000000000u
	};

	/// <summary>
	/// 10^0 through 10^19, every power of ten that fits in a ulong.
	/// </summary>
	internal static ulong[] UInt64PowersOfTen = new ulong[]
	{
		1uL, 10uL, 100uL, 1000uL, 10000uL, 100000uL, 1000000uL, 10000000uL, 100000000uL, 1000000000uL,
		10000000000uL, 100000000000uL, 1000000000000uL, 10000000000000uL, 100000000000000uL, 1000000000000000uL, 10000000000000000uL, 100000000000000000uL, 1000000000000000000uL, 10000000000000000000uL
	};

	/// <summary>
	/// 5^0 through 5^27, every power of five that fits in a ulong.
	/// </summary>
	internal static ulong[] PowersOfFive = new ulong[]
	{
		1uL, 5uL, 25uL, 125uL, 625uL, 3125uL, 15625uL, 78125uL, 390625uL, 1953125uL,
		9765625uL, 48828125uL, 244140625uL, 1220703125uL, 6103515625uL, 30517578125uL, 152587890625uL, 762939453125uL, 3814697265625uL, 19073486328125uL,
		95367431640625uL, 476837158203125uL, 2384185791015625uL, 11920928955078125uL, 59604644775390625uL, 298023223876953125uL, 1490116119384765625uL, 7450580596923828125uL
	};

	/// <summary>
	/// 10^0 through 10^28, the largest power of ten within decimal's range.
	/// </summary>
	internal static decimal[] DecimalPowersOfTen = new decimal[]
	{
		1m, 10m, 100m, 1000m, 10000m, 100000m, 1000000m, 10000000m, 100000000m, 1000000000m,
		10000000000m, 100000000000m, 1000000000000m, 10000000000000m, 100000000000000m, 1000000000000000m, 10000000000000000m, 100000000000000000m, 1000000000000000000m, 10000000000000000000m,
		100000000000000000000m, 1000000000000000000000m, 10000000000000000000000m, 100000000000000000000000m, 1000000000000000000000000m, 10000000000000000000000000m, 100000000000000000000000000m, 1000000000000000000000000000m, 10000000000000000000000000000m
	};

	/// <summary>
	/// Objective for Minimize, called once at the starting point and once per iteration.
	/// </summary>
	internal delegate double ScalarFunction(double x);

	/// <summary>
	/// Direction used by Round; None matches no case there, so Round only scales by 10^digits and
	/// back.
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

	/// <summary>
	/// C# % on doubles truncates the quotient, so the result takes the dividend's sign: -5 % 2 is
	/// -1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Remainder(double dividend, double divisor)
	{
		return dividend % divisor;
	}

	/// <summary>
	/// Linear interpolation between order statistics of an already sorted range, at position
	/// fraction·(count - 1). For count 5 and fraction 0.3 the position is 1.2, so the result is
	/// v[1] + 0.2·(v[2] - v[1]).
	/// </summary>
	internal static double Percentile(double[] sortedValues, int start, int count, double fraction)
	{
		fraction *= (double)(count - 1);
		double position = Math.Floor(fraction);
		int index = (int)position;
		double weight = fraction - position;
		// A weight that is zero or only rounding noise returns the element directly, which also
		// keeps fraction 1 from reading one past the range's end.
		if (weight <= fraction * 2.220446049250313E-16)
		{
			return sortedValues[start + index];
		}
		return sortedValues[start + index] + (sortedValues[start + index + 1] - sortedValues[start + index]) * weight;
	}

	/// <summary>
	/// Buffer.BlockCopy counts bytes, so every index and length is multiplied by the 8 bytes of a
	/// double.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void CopyDoubles(double[] source, int sourceIndex, double[] destination, int destinationIndex, int count)
	{
		Buffer.BlockCopy(source, sourceIndex * 8, destination, destinationIndex * 8, count * 8);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long ToBits(double value)
	{
		return BitConverter.DoubleToInt64Bits(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong ToUnsignedBits(double value)
	{
		return (ulong)BitConverter.DoubleToInt64Bits(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double FromBits(long bits)
	{
		return BitConverter.Int64BitsToDouble(bits);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double FromUnsignedBits(ulong bits)
	{
		return BitConverter.Int64BitsToDouble((long)bits);
	}

	/// <summary>
	/// Negative ints are read as their unsigned bit pattern, so any negative value gives 31; zero
	/// gives -1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int HighestBit(int value)
	{
		return HighestBit((uint)value);
	}

	/// <summary>
	/// The low word decides unless it is zero; an all-zero value reaches 32 + 32 = 64.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int TrailingZeroCount(ulong value)
	{
		uint low = (uint)value;
		if (low != 0)
		{
			return TrailingZeroCount(low);
		}
		return 32 + TrailingZeroCount((uint)(value >> 32));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int TrailingZeroCount(uint value)
	{
		if (value == 0)
		{
			return 32;
		}
		// value & -value keeps only the lowest set bit; as a double that power of two is exact, so
		// its biased exponent minus 1023 is the bit index. For 12 the lowest bit is 4, stored with
		// exponent 1025, giving 2.
		return (int)((uint)(ToBits((double)(uint)((long)value & -(long)value)) >> 32) >> 20) - 1023;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int LeadingZeroCount(ulong value)
	{
		uint high = (uint)(value >> 32);
		if (high == 0)
		{
			return 32 + LeadingZeroCount((uint)value);
		}
		return LeadingZeroCount(high);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int LeadingZeroCount(uint value)
	{
		if (value == 0)
		{
			return 32;
		}
		// The long constant is the bit pattern of 4503599627370496.0, the number subtracted right
		// after; placing value in its low fraction bits and subtracting leaves value exactly as a
		// double, whose exponent is the index of the highest set bit. For 1 that index is 0,
		// giving 31.
		return 31 - ((int)((uint)(ToBits(FromBits(4841369599423283200L | value) - 4503599627370496.0) >> 32) >> 20) - 1023);
	}

	/// <summary>
	/// Index of the highest set bit; zero gives -1 because LeadingZeroCount returns the full width.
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

	/// <summary>
	/// Unbiased binary exponent from the raw bits: -1 for ±0, int.MaxValue for infinity and NaN,
	/// -1023 for subnormals, otherwise floor(log2 |value|), e.g. 3 for 8.0 or -8.0. The ref
	/// parameter is only read.
	/// </summary>
	internal static int BinaryExponent(ref double value)
	{
		long bits = ToBits(value);
		uint low = (uint)bits;
		// Shifting the high word left by one drops the sign bit, so both signs share one path and
		// the exponent lands in the top 11 bits.
		uint high = (uint)(bits >> 32) << 1;
		if ((high | low) != 0)
		{
			// 4292870144 is the all-ones exponent field after that shift; anything at or above it
			// is infinity or NaN.
			if (high < 4292870144u)
			{
				return (int)(high >> 21) - 1023;
			}
			return int.MaxValue;
		}
		return -1;
	}

	/// <summary>
	/// True when all 52 fraction bits are clear: zeros, infinities and exact powers of two of
	/// either sign.
	/// </summary>
	internal static bool HasZeroMantissa(double value)
	{
		return (ToUnsignedBits(value) & 0xFFFFFFFFFFFFFuL) == 0;
	}

	/// <summary>
	/// 19728 / 65536 ≈ 0.30103 ≈ log10 2, so this is floor(exponent·log10 2) for moderate
	/// exponents; the arithmetic shift floors negatives too. For 10, 197280 &gt;&gt; 16 = 3, and
	/// 1024 has 4 digits.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int Log10OfPowerOfTwo(int exponent)
	{
		return (exponent * 19728) >> 16;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Swap(ref double first, ref double second)
	{
		double temporary = first;
		first = second;
		second = temporary;
	}

	/// <summary>
	/// Smallest value in values[start..end], end inclusive; start must index a valid element, and
	/// NaN entries never win the &lt; test.
	/// </summary>
	internal static double Minimum(double[] values, int start, int end)
	{
		double minimum = values[start];
		while (++start <= end)
		{
			double value;
			if ((value = values[start]) < minimum)
			{
				minimum = value;
			}
		}
		return minimum;
	}

	/// <summary>
	/// Median found by quickselect rather than sorting, so the range is reordered in place.
	/// </summary>
	internal static double Median(double[] values, int start, int count)
	{
		int end = start + count - 1;
		int half = (count - 1) >> 1;
		// After Select, the element at rank half is in its sorted position and nothing after it is
		// smaller, so for odd counts it is the median.
		double lowerMedian = Select(values, start, half, end);
		if ((count & 1) != 0)
		{
			return lowerMedian;
		}
		// For even counts the upper median is the smallest element after the lower one. With count
		// 4, half is 1: the second smallest is selected, then the minimum of the last two
		// positions is the third smallest.
		start += half + 1;
		double upperMedian = Minimum(values, start, end);
		return (lowerMedian + upperMedian) * 0.5;
	}

	/// <summary>
	/// Quickselect over the inclusive range [start, end] with rank relative to start. Each
	/// Partition puts a pivot at its final sorted index and the search keeps only the side holding
	/// rank, stopping when the pivot lands on it or two elements remain, which are ordered
	/// directly.
	/// </summary>
	internal static double Select(double[] values, int start, int rank, int end)
	{
		rank += start;
		while (start + 1 < end)
		{
			int pivotIndex = Partition(values, start, end);
			if (pivotIndex <= rank)
			{
				start = pivotIndex + 1;
			}
			if (pivotIndex >= rank)
			{
				end = pivotIndex - 1;
			}
		}
		if (start + 1 == end)
		{
			if (values[start] > values[end])
			{
				Swap(ref values[start], ref values[end]);
			}
			return values[rank];
		}
		return values[rank];
	}

	/// <summary>
	/// Median-of-three partition of values[left..right] inclusive, needing at least three elements;
	/// returns the pivot's final index with nothing larger to its left and nothing smaller to its
	/// right.
	/// </summary>
	internal static int Partition(double[] values, int left, int right)
	{
		int middle = (left + right) >> 1;
		// For ranges of 1024 or more, a random pair of positions mirrored from both ends is
		// ordered with the middle, making the middle a median of three sampled values so
		// repetitive patterns are less likely to yield poor pivots.
		if (right - left >= 1024)
		{
			int offset = ThreadRandom.Current().Next(middle - left - 1);
			int lower = left + 1 + offset;
			int upper = right - 1 - offset;
			if (values[middle] > values[upper])
			{
				Swap(ref values[middle], ref values[upper]);
			}
			if (values[lower] > values[upper])
			{
				Swap(ref values[lower], ref values[upper]);
			}
			if (values[lower] > values[middle])
			{
				Swap(ref values[middle], ref values[lower]);
			}
		}
		// These three swaps leave values[middle] ≤ values[left] ≤ values[right]: left holds the
		// pivot, and the larger value at right stops the upward scan.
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
		// Moving the smallest of the three to left + 1 gives the downward scan a stop value no
		// larger than the pivot, so neither scan needs a bounds check.
		Swap(ref values[middle], ref values[left + 1]);
		int boundary = PartitionAroundPivot(values, left + 1, right);
		// The pivot, parked at left during the scan, moves into the gap between the two sides.
		Swap(ref values[left], ref values[boundary]);
		return boundary;
	}

	/// <summary>
	/// Hoare-style scan around the pivot at values[low - 1]: low moves right past smaller elements,
	/// high moves left past larger ones, and out-of-place pairs are exchanged. Returns where high
	/// stops, which is the pivot's slot; depends on Partition's sentinels at both ends.
	/// </summary>
	private static int PartitionAroundPivot(double[] values, int low, int high)
	{
		double pivot = values[low - 1];
		while (true)
		{
			double leftValue = values[++low];
			if (!(leftValue < pivot))
			{
				double rightValue;
				do
				{
					rightValue = values[--high];
				}
				while (rightValue > pivot);
				if (low > high)
				{
					break;
				}
				values[high] = leftValue;
				values[low] = rightValue;
			}
		}
		return high;
	}

	/// <summary>
	/// Ordinary least-squares fit y = slope·x + intercept. A null xValues means x runs 1, 2, …,
	/// count; otherwise xValues needs at least yValues.Count entries. Means come first and the
	/// product sums use centred values, avoiding the cancellation of a single-pass formula.
	/// </summary>
	internal static void LinearRegression(List<int> xValues, List<double> yValues, out double slope, out double intercept)
	{
		double sumY = 0.0;
		double sumX = 0.0;
		int count = yValues.Count;
		for (int i = 0; i < count; i++)
		{
			sumX += (double)((xValues != null) ? xValues[i] : (i + 1));
			sumY += yValues[i];
		}
		double meanY = sumY / (double)count;
		double meanX = sumX / (double)count;
		double sumXX = 0.0;
		double sumXY = 0.0;
		for (int j = 0; j < count; j++)
		{
			double deltaX = (double)((xValues != null) ? xValues[j] : (j + 1)) - meanX;
			double deltaY = yValues[j] - meanY;
			sumXY += deltaY * deltaX;
			sumXX += deltaX * deltaX;
		}
		// An infinite or NaN sum of squares gives NaN for both outputs; with no points or all x
		// equal, sumXY and sumXX are both 0, so 0 / 0 is NaN as well.
		slope = ((sumXX <= double.MaxValue) ? (sumXY / sumXX) : double.NaN);
		intercept = ((sumXX <= double.MaxValue) ? (meanY - sumXY / sumXX * meanX) : double.NaN);
	}

	/// <summary>
	/// Adler-32 of count bytes from offset: sum1 starts at 1, sum2 accumulates the running sum1,
	/// both reduced modulo 65521 and packed as sum2 &lt;&lt; 16 | sum1. An empty range returns 1.
	/// </summary>
	internal static uint Adler32(byte[] data, int offset, int count)
	{
		uint sum1 = 1u;
		uint sum2 = 0u;
		while (count > 0)
		{
			// Blocks of at most 5550 bytes keep sum2 within a uint until the next reduction.
			int blockLength = ((count > 5550) ? 5550 : count);
			count -= blockLength;
			do
			{
				sum1 += data[offset++];
				sum2 += sum1;
			}
			while (--blockLength != 0);
			sum1 %= 65521u;
			sum2 %= 65521u;
		}
		return (sum2 << 16) | sum1;
	}

	/// <summary>
	/// Continues a most-significant-bit-first CRC over count bytes with generator constant 0xAF,
	/// starting from the caller's crc; no reflection and no initial or final XOR happen here, so
	/// calls chain by passing the previous result.
	/// </summary>
	internal static uint UpdateCrc32(uint crc, byte[] data, int offset, int count)
	{
		while (count != 0)
		{
			// Each byte enters the top 8 bits, then eight unrolled steps each shift out one bit
			// and XOR in the generator when that bit was set.
			crc ^= (uint)(data[offset++] << 24);
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			crc = (((crc & 0x80000000u) != 0) ? ((crc << 1) ^ 0xAFu) : (crc << 1));
			count--;
		}
		return crc;
	}

	/// <summary>
	/// Inclusive range test that accepts the bounds in either order.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsBetween(double value, double first, double second)
	{
		if (!(first <= second))
		{
			return second <= value && value <= first;
		}
		return first <= value && value <= second;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int AbsoluteValue(int value)
	{
		// sign is 0 or -1; adding -1 and flipping all bits negates a negative without a branch.
		// The minimum value maps to itself because its magnitude does not fit; the long overload
		// works the same way.
		int sign = value >> 31;
		return (value + sign) ^ sign;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static long AbsoluteValue(long value)
	{
		long sign = value >> 63;
		return (value + sign) ^ sign;
	}

	/// <summary>
	/// NaN on either side gives 0, as if equal.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int Compare(ref double first, ref double second)
	{
		if (first > second)
		{
			return 1;
		}
		if (first < second)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Comparison that treats nearly equal doubles as equal: 0 when they match, otherwise -1 or 1
	/// in numeric order.
	/// </summary>
	internal static int CompareUlps(double first, double second)
	{
		long firstBits = (long)ToUnsignedBits(first);
		long secondBits = (long)ToUnsignedBits(second);
		// Dropping the low 6 bits groups neighbouring bit patterns into blocks of 64; blocks more
		// than one apart mean the values are clearly different and the bit order decides.
		long difference = (firstBits >> 6) - (secondBits >> 6);
		if (AbsoluteValue(difference) > 1)
		{
			// For positive doubles bit order is numeric order; when both are negative it is
			// reversed, and the AND of the sign bits flips the difference's sign to undo that.
			// -2.0 against -1.0 gives a positive difference with both sign bits set, so the result
			// is -1.
			int sign = (int)((difference ^ (firstBits & secondBits)) >> 63);
			return sign + sign + 1;
		}
		// Close values are decided by exact equality, then by significands brought to a common
		// scale by NumberParts.Align, with the order flipped for negatives.
		if (first == second)
		{
			return 0;
		}
		NumberParts<ulong>.FromBits(firstBits, out NumberParts<ulong> left);
		NumberParts<ulong>.FromBits(secondBits, out NumberParts<ulong> right);
		left.Align(ref right, true);
		int order = ((left.Significand() < right.Significand()) ? (-1) : ((left.Significand() > right.Significand()) ? 1 : 0));
		if (!left.IsNonNegative())
		{
			return -order;
		}
		return order;
	}

	/// <summary>
	/// Relative comparison: values within 10^-digits of the larger magnitude count as equal. With
	/// digits 6, 1.0000001 and 1.0 differ by 1e-7, under the threshold of about 1e-6, so the result
	/// is 0; NaN also gives 0.
	/// </summary>
	internal static int CompareWithTolerance(double first, double second, int digits)
	{
		double difference = Math.Abs(first - second);
		double threshold = Math.Max(Math.Abs(first), Math.Abs(second)) * PowersOfTen.GetReciprocal(digits);
		if (difference > threshold)
		{
			if (!(first < second))
			{
				return 1;
			}
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// n above 170 overflows double and returns infinity; negative n returns NaN.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Factorial(int n)
	{
		if (n >= 0)
		{
			if (n < Factorials.Length)
			{
				return Factorials[n];
			}
			return double.PositiveInfinity;
		}
		return double.NaN;
	}

	/// <summary>
	/// Rational approximation numerator/denominator of value with denominator at most
	/// maxDenominator, built from continued-fraction convergents. 0 yields 0/1; negative values are
	/// approximated by magnitude and the numerator negated.
	/// </summary>
	internal static void ContinuedFraction(double value, out double numerator, out double denominator, double maxDenominator)
	{
		numerator = 0.0;
		denominator = 1.0;
		if (value == 0.0)
		{
			return;
		}
		double[] terms = continuedFractionTerms;
		int capacity = ((terms != null) ? terms.Length : 0);
		bool negative = false;
		if (value < 0.0)
		{
			value = -value;
			negative = true;
		}
		// Each pass stores the next partial quotient and rebuilds the convergent by folding all
		// stored terms from the newest back to the first.
		for (int i = 0; ; i++)
		{
			if (i == capacity)
			{
				// The buffer grows by 18 slots with the terms found so far copied over, and is
				// stored back for later calls on this thread.
				double[] larger = new double[capacity + 18];
				if (i != 0)
				{
					CopyDoubles(terms, 0, larger, 0, i);
				}
				terms = larger;
				continuedFractionTerms = terms;
				capacity = terms.Length;
			}
			double wholePart = Math.Floor(value);
			terms[i] = wholePart;
			double currentNumerator = wholePart;
			double currentDenominator = 1.0;
			int j = i;
			while (j != 0)
			{
				double previousNumerator = currentNumerator;
				double earlierTerm = terms[--j];
				currentNumerator = earlierTerm * currentNumerator + currentDenominator;
				currentDenominator = previousNumerator;
			}
			// A convergent whose denominator exceeds the limit is dropped and the previous one
			// kept. For 0.75 the convergents are 0/1, 1/1 and 3/4: limit 10 gives 3/4, limit 3
			// gives 1/1.
			if (!(currentDenominator <= maxDenominator))
			{
				break;
			}
			numerator = currentNumerator;
			denominator = currentDenominator;
			double fraction = value - wholePart;
			// A fractional part below machine epsilon means the stored terms already represent the
			// value.
			if (fraction < 2.220446049250313E-16)
			{
				break;
			}
			value = 1.0 / fraction;
		}
		if (negative && numerator != 0.0)
		{
			numerator = -numerator;
		}
	}

	/// <summary>
	/// floor(log10 value) for positive values; zero, negatives and NaN return -1.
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
	/// floor(log10 value) for a positive value passed with its sign-clear high word:
	/// Log10OfPowerOfTwo on the binary exponent gives an estimate that power-of-ten comparisons
	/// correct.
	/// </summary>
	internal static int DecimalExponent(uint highWord, ref double value)
	{
		// 1072693248 is 1023 << 20, the high word of 1.0, so this branch handles value ≥ 1, where
		// the estimate can only be one too low.
		if (highWord >= 1072693248)
		{
			int exponent = Log10OfPowerOfTwo((int)(highWord >> 20) - 1023);
			if (value >= PowersOfTen.Get(exponent + 1))
			{
				exponent++;
			}
			return exponent;
		}
		// Below 1 the estimate comes from the negated exponent and is raised until value reaches
		// 10^-n. For 0.05 the exponent is -5, the estimate 1; 0.05 < 0.1 raises it to 2, and 0.05
		// ≥ 0.01 ends at -2.
		int negativeExponent = Log10OfPowerOfTwo(1023 - (int)(highWord >> 20));
		while (value < PowersOfTen.GetReciprocal(negativeExponent))
		{
			negativeExponent++;
		}
		return -negativeExponent;
	}

	/// <summary>
	/// Upper 32 bits: sign, 11 exponent bits and the top 20 fraction bits.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static uint HighWord(ref double value)
	{
		return (uint)(ToBits(value) >> 32);
	}

	/// <summary>
	/// The remainder reuses the quotient by multiply-and-subtract instead of a second division.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong DivRem(ulong dividend, ulong divisor, out ulong remainder)
	{
		ulong result = dividend / divisor;
		remainder = dividend - result * divisor;
		return result;
	}

	/// <summary>
	/// Truncating division by 10^exponent through per-constant FastDivision routines; exponents
	/// outside 0 to 19 return 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong DivideByPowerOfTen(ulong value, int exponent)
	{
		return exponent switch
		{
			0 => value, 
			1 => FastDivision.DivideBy1E1(value), 
			2 => FastDivision.DivideBy1E2(value), 
			3 => FastDivision.DivideBy1E3(value), 
			4 => FastDivision.DivideBy1E4(value), 
			5 => FastDivision.DivideBy1E5(value), 
			6 => FastDivision.DivideBy1E6(value), 
			7 => FastDivision.DivideBy1E7(value), 
			8 => FastDivision.DivideBy1E8(value), 
			9 => FastDivision.DivideBy1E9(value), 
			10 => FastDivision.DivideBy1E10(value), 
			11 => FastDivision.DivideBy1E11(value), 
			12 => FastDivision.DivideBy1E12(value), 
			13 => FastDivision.DivideBy1E13(value), 
			14 => FastDivision.DivideBy1E14(value), 
			15 => FastDivision.DivideBy1E15(value), 
			16 => FastDivision.DivideBy1E16(value), 
			17 => FastDivision.DivideBy1E17(value), 
			18 => FastDivision.DivideBy1E18(value), 
			19 => FastDivision.DivideBy1E19(value), 
			_ => 0uL, 
		};
	}

	/// <summary>
	/// Rounds to nearest with ties to even by comparing twice the remainder with the divisor: 25/10
	/// gives 2, 35/10 gives 4, 26/10 gives 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong DivideRoundHalfEven(ulong dividend, ulong divisor)
	{
		ulong quotient = dividend / divisor;
		ulong doubledRemainder = dividend - quotient * divisor << 1;
		if (doubledRemainder <= divisor && (doubledRemainder != divisor || (quotient & 1) == 0L))
		{
			return quotient;
		}
		return quotient + 1;
	}

	/// <summary>
	/// The switch passes each power of ten as a constant divisor; exponents outside 0 to 19 return
	/// 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong DivideRoundHalfEven(ulong value, int exponent)
	{
		switch (exponent)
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
			return DivideRoundHalfEven(value, 1000000000000000000uL);
		case 19:
			return DivideRoundHalfEven(value, 10000000000000000000uL);
		default:
			return 0uL;
		}
	}

	/// <summary>
	/// Rounds to nearest with ties upward: 25/10 gives 3, 24/10 gives 2.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong DivideRoundHalfUp(ulong dividend, ulong divisor)
	{
		ulong quotient = dividend / divisor;
		if (((dividend - quotient * divisor) << 1) < divisor)
		{
			return quotient;
		}
		return quotient + 1;
	}

	/// <summary>
	/// Same constant dispatch as the half-even overload; exponents outside 0 to 19 return 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong DivideRoundHalfUp(ulong value, int exponent)
	{
		switch (exponent)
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
			return DivideRoundHalfUp(value, 1000000000000000000uL);
		case 19:
			return DivideRoundHalfUp(value, 10000000000000000000uL);
		default:
			return 0uL;
		}
	}

	/// <summary>
	/// Leading decimal digits two doubles share, taken as the decimal exponent of the larger
	/// magnitude minus that of their difference: 100 and 101 differ by 1, giving 2 - 0 = 2. Equal
	/// values report 17; different signs, including zero against nonzero, report 0.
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
		// A difference below 1e-308 is recomputed after scaling both values by 1e308, which keeps
		// their ratio while moving the difference out of the subnormal range.
		if (difference < 1E-308)
		{
			first *= 1E+308;
			second *= 1E+308;
			difference = Math.Abs(first - second);
		}
		double larger = Math.Max(first, second);
		// A difference at least as large as the larger value means not even the first digit
		// agrees.
		if (difference >= larger)
		{
			return 0;
		}
		return DecimalExponent(HighWord(ref larger), ref larger) - DecimalExponent(HighWord(ref difference), ref difference);
	}

	/// <summary>
	/// Exponents below -308 return 0 and above 308 return infinity instead of reaching past the
	/// PowersOfTen range.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double PowerOfTen(int exponent)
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
	/// Builds 2^exponent as bits: -1022 to 1023 set the biased exponent with a zero fraction, -1074
	/// to -1023 give subnormals with one fraction bit at position exponent + 1074 (so -1074 is the
	/// smallest positive double), lower is 0 and higher is infinity.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double PowerOfTwo(int exponent)
	{
		if (exponent >= -1022)
		{
			if (exponent <= 1023)
			{
				return FromBits((long)(exponent + 1023) << 52);
			}
			return double.PositiveInfinity;
		}
		if (exponent >= -1074)
		{
			return FromBits(1L << (exponent + 1023 + 51));
		}
		return 0.0;
	}

	/// <summary>
	/// Brent's one-dimensional minimizer on [lower, upper]: parabolic interpolation through the
	/// three best points when it behaves, golden-section steps otherwise. Returns the smallest
	/// function value found and its abscissa through minimum; the result is the true minimum only
	/// if the function is unimodal on the interval, and tolerance is the absolute part of the
	/// stopping width.
	/// </summary>
	internal static double Minimize(double lower, double upper, double tolerance, out double minimum, ScalarFunction function)
	{
		double step;
		double previousStep;
		double middle;
		double p;
		double q;
		double r;
		double tolerance1;
		double tolerance2;
		double candidate;
		double v;
		double w;
		// minimum holds the best point so far, w the second best and v the previous w; all start
		// at the golden-section point of the interval.
		v = (w = (minimum = lower + goldenSectionRatio * (upper - lower)));
		step = (previousStep = 0.0);
		double fx = function(minimum);
		double fu;
		double fv = fx;
		double fw = fx;
		while (true)
		{
			middle = 0.5 * (lower + upper);
			tolerance1 = sqrtEpsilon * Math.Abs(minimum) + tolerance;
			tolerance2 = 2.0 * tolerance1;
			// This is max(minimum - lower, upper - minimum) ≤ 2·tolerance1 rearranged around the
			// midpoint, so the loop ends once the bracket is that tight around minimum.
			if (!(Math.Abs(minimum - middle) > tolerance2 - 0.5 * (upper - lower)))
			{
				break;
			}
			p = (q = (r = 0.0));
			// A parabola through minimum, w and v is fitted only when the step before last
			// exceeded tolerance1; p / q is the offset to its vertex, with q made non-negative.
			if (Math.Abs(previousStep) > tolerance1)
			{
				r = (minimum - w) * (fx - fv);
				q = (minimum - v) * (fx - fw);
				p = (minimum - v) * q - (minimum - w) * r;
				q = 2.0 * (q - r);
				if (q > 0.0)
				{
					p = -p;
				}
				else
				{
					q = -q;
				}
				r = previousStep;
				previousStep = step;
			}
			// The parabolic step is accepted only if it is shorter than half the step before last
			// and lands inside the bracket; otherwise a golden-section step goes into the larger
			// part of the bracket.
			if (Math.Abs(p) < Math.Abs(0.5 * q * r) && p > q * (lower - minimum) && p < q * (upper - minimum))
			{
				step = p / q;
				candidate = minimum + step;
				// A point within 2·tolerance1 of either end is replaced by a step of tolerance1
				// towards the middle.
				if (candidate - lower < tolerance2 || upper - candidate < tolerance2)
				{
					step = ((minimum < middle) ? tolerance1 : (-tolerance1));
				}
			}
			else
			{
				previousStep = ((minimum < middle) ? upper : lower);
				previousStep -= minimum;
				step = goldenSectionRatio * previousStep;
			}
			// Steps shorter than tolerance1 are lengthened to it, so the function is never
			// evaluated at a point indistinguishable from minimum.
			if (Math.Abs(step) >= tolerance1)
			{
				candidate = minimum + step;
			}
			else if (step > 0.0)
			{
				candidate = minimum + tolerance1;
			}
			else
			{
				candidate = minimum - tolerance1;
			}
			fu = function(candidate);
			// An improvement becomes the new minimum, the old minimum closes the bracket on the
			// far side, and w and v shift down one place.
			if (fu <= fx)
			{
				if (candidate < minimum)
				{
					upper = minimum;
				}
				else
				{
					lower = minimum;
				}
				v = w;
				fv = fw;
				w = minimum;
				fw = fx;
				minimum = candidate;
				fx = fu;
				continue;
			}
			// A worse point shrinks the bracket on its own side and can still replace w or v as
			// second or third best.
			if (candidate < minimum)
			{
				lower = candidate;
			}
			else
			{
				upper = candidate;
			}
			if (fu <= fw || w == minimum)
			{
				v = w;
				fv = fw;
				w = candidate;
				fw = fu;
			}
			else if (fu <= fv || v == minimum || v == w)
			{
				v = candidate;
				fv = fu;
			}
		}
		return fx;
	}

	/// <summary>
	/// Only -0.0 has the sign bit as its single set bit, which equals long.MinValue; == alone
	/// cannot tell it from 0.0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsNegativeZero(ref double value)
	{
		return ToBits(value) == long.MinValue;
	}

	/// <summary>
	/// True when reference is infinite or NaN, false when it is zero or subnormal, and otherwise
	/// true only if reference's binary exponent is at most 49 below value's. Value 2^60 with
	/// reference 1 gives a gap of 60, so false; value 2^40 gives true.
	/// </summary>
	internal static bool IsSignificantRelativeTo(double value, double reference)
	{
		double magnitude = Math.Abs(reference);
		if (magnitude <= double.MaxValue)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				int valueExponent = BinaryExponent(ref value);
				if (BinaryExponent(ref reference) - valueExponent >= -49)
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// True for normal finite values and +0.0; -0.0, subnormals, infinities and NaN give false,
	/// since the bit test accepts only the all-zero pattern.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsNormalOrZero(ref double value)
	{
		double magnitude = Math.Abs(value);
		if (magnitude >= 2.2250738585072014E-308 && magnitude <= double.MaxValue)
		{
			return true;
		}
		return ToBits(value) == 0;
	}

	/// <summary>
	/// These range tests depend on the numeric order of NumberState (≤ 1 ordinary, ≤ 3 finite, ≥ 4
	/// special); reordering that enum changes what they accept.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsOrdinary(NumberState state)
	{
		return (sbyte)state <= 1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsFinite(NumberState state)
	{
		return (sbyte)state <= 3;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsInfinity(NumberState state)
	{
		if (state != NumberState.PositiveInfinity)
		{
			return state == NumberState.NegativeInfinity;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsSpecial(NumberState state)
	{
		return (sbyte)state >= 4;
	}

	/// <summary>
	/// Representative double per state: ±1 for signed ordinary numbers, the smallest positive
	/// subnormal for Underflow, and positive 0.0 for both zero states.
	/// </summary>
	internal static double ToDouble(NumberState state)
	{
		switch (state)
		{
		case NumberState.NegativeNumber:
			return -1.0;
		case NumberState.Zero:
			return 0.0;
		case NumberState.PositiveNumber:
			return 1.0;
		case NumberState.Underflow:
			return double.Epsilon;
		case NumberState.NegativeZero:
			return 0.0;
		case NumberState.NegativeInfinity:
			return double.NegativeInfinity;
		case NumberState.PositiveInfinity:
			return double.PositiveInfinity;
		default:
			return double.NaN;
		}
	}

	/// <summary>
	/// Sorts a double by its exponent field: a zero exponent is a zero of either sign or a
	/// subnormal, all ones is infinity or NaN, anything else is an ordinary number; subnormals
	/// count as ordinary here.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static NumberState Classify(double value)
	{
		long bits = BitConverter.DoubleToInt64Bits(value);
		long exponentBits = bits & 0x7FF0000000000000L;
		if (exponentBits == 0L)
		{
			if ((bits & 0xFFFFFFFFFFFFFL) != 0)
			{
				// bits >> 63 is -1 for a set sign bit and 0 otherwise, so OR-ing in 1 yields state
				// value -1 or 1.
				return (NumberState)(sbyte)((int)(bits >> 63) | 1);
			}
			return NumberState.Zero;
		}
		// The constant equals the exponent mask itself, so this tests for the all-ones exponent of
		// infinity and NaN.
		if (exponentBits != 9218868437227405312L)
		{
			return (NumberState)(sbyte)((int)(bits >> 63) | 1);
		}
		if ((bits & 0xFFFFFFFFFFFFFL) != 0)
		{
			return NumberState.NaN;
		}
		if (bits < 0)
		{
			return NumberState.NegativeInfinity;
		}
		return NumberState.PositiveInfinity;
	}

	/// <summary>
	/// Same as Classify except for a zero exponent: subnormals become Underflow and -0.0 becomes
	/// NegativeZero.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static NumberState ClassifyWithUnderflow(double value)
	{
		long bits = BitConverter.DoubleToInt64Bits(value);
		long exponentBits = bits & 0x7FF0000000000000L;
		if (exponentBits == 0L)
		{
			// Masking with the complement of the exponent field keeps sign and fraction;
			// 9223372036854775808 is the sign bit alone, the pattern of -0.0.
			ulong remainingBits = (ulong)(bits & -9218868437227405313L);
			if (remainingBits == 0L)
			{
				return NumberState.Zero;
			}
			if (remainingBits == 9223372036854775808uL)
			{
				return NumberState.NegativeZero;
			}
			return NumberState.Underflow;
		}
		if (exponentBits != 9218868437227405312L)
		{
			return (NumberState)(sbyte)((int)(bits >> 63) | 1);
		}
		if ((bits & 0xFFFFFFFFFFFFFL) != 0)
		{
			return NumberState.NaN;
		}
		if (bits < 0)
		{
			return NumberState.NegativeInfinity;
		}
		return NumberState.PositiveInfinity;
	}

	/// <summary>
	/// Uses ClassifyWithUnderflow, so subnormal and -0.0 inputs are judged by where Underflow and
	/// NegativeZero sit in NumberState.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsOrdinaryNumber(double value)
	{
		return IsOrdinary(ClassifyWithUnderflow(value));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsFiniteNumber(double value)
	{
		return IsFinite(ClassifyWithUnderflow(value));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double NaturalLog(double value)
	{
		return Math.Log(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Log(double value, double newBase)
	{
		return Math.Log(value, newBase);
	}

	/// <summary>
	/// log(1 + value) corrected for the rounding in forming 1 + value: (onePlus - 1 - value) /
	/// onePlus is that relative error. For 1e-20, onePlus rounds to 1, Math.Log gives 0, and the
	/// correction returns 1e-20.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double LogOnePlus(double value)
	{
		double onePlus = value + 1.0;
		return Math.Log(onePlus) - (onePlus - 1.0 - value) / onePlus;
	}

	/// <summary>
	/// Applies NextDown count times; count 0 or less returns value.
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
	/// Next smaller double for nonzero finite values. Subtracting 2^(e-53), half a unit in the last
	/// place, is exact just below a power of two: 1.0 becomes 1 - 2^-53. Elsewhere the subtraction
	/// is a tie rounded to even; when it rounds back to value, as for 1.5, a full unit 2^(e-52) is
	/// subtracted.
	/// </summary>
	internal static double NextDown(double value)
	{
		int exponent = BinaryExponent(ref value) - 53;
		double result = value - PowerOfTwo(exponent);
		if (result == value)
		{
			result = value - PowerOfTwo(++exponent);
		}
		return result;
	}

	/// <summary>
	/// Smallest prime above minimum (for hash table sizing), with 1 returned for input of 0 or less.
	/// </summary>
	internal static int NextPrime(int minimum)
	{
		if (minimum <= 0)
		{
			return 1;
		}
		if (minimum == 1)
		{
			return 2;
		}
		// Strictly above minimum and odd: 10 becomes 11 and 11 becomes 13, so a prime input is
		// never returned itself.
		minimum = (minimum + 1) | 1;
		short[] primes = smallPrimes;
		if (minimum <= 523)
		{
			// Up to 523 the answer is in the table; the linear formula picks a starting index near
			// it, capped at the last entry, and the loops walk up or down to the first prime not
			// below the candidate.
			int index = Math.Min((int)((double)minimum * 0.178977176925773 + 5.68229600786785), primes.Length - 1);
			int candidate;
			if ((candidate = primes[index]) < minimum)
			{
				while (true)
				{
					candidate = primes[index + 1];
					if (candidate >= minimum)
					{
						break;
					}
					index++;
				}
			}
			else
			{
				while (true)
				{
					int previous = primes[index - 1];
					if (previous < minimum)
					{
						break;
					}
					if (previous == minimum)
					{
						return previous;
					}
					candidate = previous;
					index--;
				}
			}
			return candidate;
		}
		// Above 523 odd candidates are tried in turn, dividing by the table primes and then by
		// every odd number past 523; a candidate is prime once the divisor squared exceeds it. For
		// 600 the candidate 601 has no divisor up to 23 and 29² > 601, so 601 is returned.
		int divisor = 0;
		while (true)
		{
			int i;
			for (i = 0; i < primes.Length; i++)
			{
				divisor = primes[i];
				if (divisor * divisor > minimum)
				{
					return minimum;
				}
				if (minimum / divisor * divisor == minimum)
				{
					break;
				}
			}
			if (i == primes.Length)
			{
				do
				{
					divisor += 2;
					// The unsigned comparison makes a square that wrapped past int.MaxValue count
					// as larger than the candidate.
					if ((uint)(divisor * divisor) > (uint)minimum)
					{
						return minimum;
					}
				}
				while (minimum / divisor * divisor != minimum);
			}
			minimum += 2;
		}
	}

	/// <summary>
	/// Applies NextUp count times; count 0 or less returns value.
	/// </summary>
	internal static double NextUp(double value, int count)
	{
		for (int i = 0; i < count; i++)
		{
			value = NextUp(value);
		}
		return value;
	}

	/// <summary>
	/// Adds 2^(e-52), one unit in the last place at the value's binary exponent: 1.0 becomes 1 +
	/// 2^-52.
	/// </summary>
	internal static double NextUp(double value)
	{
		int exponent = BinaryExponent(ref value) - 52;
		return value + PowerOfTwo(exponent);
	}

	/// <summary>
	/// Multiplies by 10^exponent, or divides by 10^-exponent for negatives. Exponents beyond ±308
	/// are split into 1e308 and the rest, e.g. 320 multiplies by 1e308 and then 1e12.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void ScaleByPowerOfTen(ref double value, int exponent)
	{
		value = ((exponent >= 0) ? ((exponent <= 308) ? (value * PowersOfTen.Get(exponent)) : (value * 1E+308 * PowersOfTen.Get(exponent - 308))) : ((exponent >= -308) ? (value / PowersOfTen.Get(-exponent)) : (value / 1E+308 / PowersOfTen.Get(-exponent - 308))));
	}

	/// <summary>
	/// Integer exponents take fast paths: base 10 uses the power-of-ten table, 0 to 10 use fixed
	/// multiplication chains, other integers use square-and-multiply. Non-integer exponents go to
	/// Math.Pow, except that a negative base with exponent 1/k for odd k gives a real odd root.
	/// </summary>
	internal static double Power(double value, double exponent)
	{
		int integerExponent = (int)exponent;
		if (integerExponent == exponent)
		{
			if (value == 10.0 && integerExponent >= -308 && integerExponent <= 308)
			{
				return PowerOfTen(integerExponent);
			}
			switch (integerExponent)
			{
			case 0:
				// x^0 is 1 for every x except NaN, which is passed through.
				if (!double.IsNaN(value))
				{
					return 1.0;
				}
				return value;
			case 1:
				return value;
			case 2:
				return value * value;
			case 3:
				return value * value * value;
			case 4:
				value *= value;
				return value * value;
			case 5:
			{
				double square = value * value;
				return value * square * square;
			}
			case 6:
				value = value * value * value;
				return value * value;
			case 7:
			{
				double cube = value * value * value;
				return value * cube * cube;
			}
			case 8:
				value *= value;
				value *= value;
				return value * value;
			case 9:
			{
				double fourth = value * value;
				fourth *= fourth;
				return value * fourth * fourth;
			}
			case 10:
			{
				value *= value;
				double fourth = value * value;
				return value * fourth * fourth;
			}
			default:
			{
				double factor = value;
				double result = 1.0;
				int remaining;
				// Square-and-multiply over the bits of |exponent|: for 13, binary 1101, the result
				// is value·value^4·value^8.
				for (remaining = AbsoluteValue(integerExponent); remaining != 0; remaining >>= 1)
				{
					if ((remaining & 1) != 0)
					{
						result *= factor;
					}
					factor *= factor;
				}
				if (integerExponent >= 0)
				{
					return result;
				}
				// A negative exponent takes the reciprocal, unless the positive power overflowed
				// or is NaN; then the switch is left and Math.Pow computes the result directly.
				if (!(Math.Abs(result) < double.PositiveInfinity))
				{
					break;
				}
				return 1.0 / result;
			}
			}
		}
		// A negative base with |exponent| < 1 is accepted only for exponents 1/k with odd k:
		// Power(-8, 1/3.0) finds k = 3 and returns -(8^(1/3)) ≈ -2. Even roots and other fractions
		// give NaN.
		if (value < 0.0 && Math.Abs(exponent) < 1.0)
		{
			double root = Math.Round(1.0 / exponent);
			if (1.0 / Math.Round(root) == exponent && Remainder(Math.Abs(root), 2.0) == 1.0)
			{
				return -Math.Pow(-value, exponent);
			}
			return double.NaN;
		}
		return Math.Pow(value, exponent);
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
	/// Scales the NumberParts by 10^digits, rounds to an integer and scales back before converting,
	/// so the rounding happens on that representation rather than on a scaled double.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void RoundToDigits(ref double value, int digits)
	{
		NumberParts<ulong>.FromDouble(value, out NumberParts<ulong> parts);
		parts.ScaleByPowerOfTen(digits);
		parts.RoundToInteger();
		parts.ScaleByPowerOfTen(-digits);
		value = parts.ToDouble();
	}

	/// <summary>
	/// Linear interpolation at x on the line through (startX, startY) and (endX, endY), with y
	/// before x in each pair; equal x coordinates return endY instead of dividing by zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Interpolate(double startY, double startX, double endY, double endX, double x)
	{
		if (endX == startX)
		{
			return endY;
		}
		return endY - (endX - x) * ((endY - startY) / (endX - startX));
	}

	/// <summary>
	/// Rounds in place to digits decimal places: scale by 10^digits, round to an integer per mode,
	/// scale back. Negative values are handled as magnitudes with the direction groups swapped, so
	/// Floor on -2.341 with 2 digits takes the ceiling of 234.1 and yields -2.35.
	/// </summary>
	internal static void Round(ref double value, int digits, RoundingMode mode)
	{
		uint highWord = HighWord(ref value);
		// A zero high word means +0.0 or a tiny positive subnormal, returned unchanged.
		if (highWord == 0)
		{
			return;
		}
		if ((highWord & 0x80000000u) == 0)
		{
			// digits is capped so the scaled value keeps at most about 15 significant digits:
			// 12345.6 has decimal exponent 4, allowing at most 10.
			int maximumDigits = -DecimalExponent(highWord, ref value) + 14;
			if (digits > maximumDigits)
			{
				digits = maximumDigits;
			}
			ScaleByPowerOfTen(ref value, digits);
			switch (mode)
			{
			case RoundingMode.Floor:
			case RoundingMode.TowardZero:
			{
				double ceiling = Math.Ceiling(value);
				// The ceiling wins when CompareUlps rates it equal to the value, so a product such
				// as 0.29·100 = 28.999999999999996 that it deems equal to 29 is not floored to 28.
				if (CompareUlps(ceiling, value) == 0)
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
				// Math.Round without a mode rounds ties to even; the next case uses floor(x +
				// 0.5), which is half away from zero on a non-negative value.
				value = Math.Round(value);
				break;
			case RoundingMode.HalfAwayFromZero:
				value = Math.Floor(value + 0.5);
				break;
			case RoundingMode.AwayFromZero:
			case RoundingMode.Ceiling:
			{
				double floor = Math.Floor(value);
				if (CompareUlps(floor, value) == 0)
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
			ScaleByPowerOfTen(ref value, -digits);
			return;
		}
		// From here value is a magnitude, so Floor and AwayFromZero round it up while TowardZero
		// and Ceiling round it down.
		value = -value;
		// Clearing the sign bit of the saved high word lets DecimalExponent read the magnitude's
		// exponent.
		int maximumNegativeDigits = -DecimalExponent(highWord & 0x7FFFFFFFu, ref value) + 14;
		if (digits > maximumNegativeDigits)
		{
			digits = maximumNegativeDigits;
		}
		ScaleByPowerOfTen(ref value, digits);
		switch (mode)
		{
		case RoundingMode.TowardZero:
		case RoundingMode.Ceiling:
		{
			double ceiling = Math.Ceiling(value);
			if (CompareUlps(ceiling, value) == 0)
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
			if (CompareUlps(floor, value) == 0)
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
		// A zero result is left as +0.0 rather than negated.
		if (value != 0.0)
		{
			ScaleByPowerOfTen(ref value, -digits);
			value = -value;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Normalize(double value)
	{
		Normalize(ref value);
		return value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Normalize(ref double value)
	{
		NumberParts<ulong>.FromDouble(value, out NumberParts<ulong> parts);
		value = parts.ToDouble();
	}

	internal static void RoundToSignificantDigits(ref double value, int digits)
	{
		NumberParts<ulong>.FromDouble(value, out NumberParts<ulong> parts);
		// digits 15 skips rounding but still round-trips through NumberParts; other counts round
		// half away from zero.
		if (digits != 15)
		{
			parts.Round(digits, RoundingMode.HalfAwayFromZero);
		}
		value = parts.ToDouble();
	}

	/// <summary>
	/// Zeros and subnormals become +0.0 with true; infinities and NaN become 0.0 with false; normal
	/// values pass unchanged with true.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool MakeFiniteOrZero(ref double value)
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
	/// Strips factors of ten, adding one to exponent for each: 12300 with exponent 0 becomes 123
	/// with exponent 2. Without fast division an odd value ends the loop at once, as it cannot be
	/// divisible by 10.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong RemoveTrailingZeros(ulong value, ref int exponent)
	{
		while ((ProcessorFeatures.HasFastDivision() || (value & 1) == 0) && value >= 10)
		{
			ulong quotient = FastDivision.DivideBy1E1(value);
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
	/// floor(log10 value): the estimate from the highest set bit is at most one too low and one
	/// table comparison corrects it. For 1000, bit 9 gives (9·19728) &gt;&gt; 16 = 2, and 1000 ≥
	/// 10^3 raises it to 3. Zero returns -1; the bounds check keeps the index inside the table.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int FloorLog10(uint value)
	{
		if (value != 0)
		{
			int digits = Log10OfPowerOfTwo(HighestBit(value));
			if (digits + 1 < UInt32PowersOfTen.Length && value >= UInt32PowersOfTen[digits + 1])
			{
				return digits + 1;
			}
			return digits;
		}
		return -1;
	}

	/// <summary>
	/// Full 128-bit product: the low 64 bits are returned and the high 64 bits come back through
	/// high.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong Multiply(ulong left, ulong right, out ulong high)
	{
		return MultiplyCore(left, right, out high);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static ulong MultiplyCore(ulong left, ulong right, out ulong high)
	{
		// Schoolbook multiply on 32-bit halves. middle cannot overflow: highTimesLow is at most
		// (2^32 - 1)^2 and each added term at most 2^32 - 1, summing to exactly 2^64 - 1.
		if (IntPtr.Size == 8)
		{
			ulong leftHigh = left >> 32;
			ulong rightHigh = right >> 32;
			left = (uint)left;
			right = (uint)right;
			ulong highProduct = leftHigh * rightHigh;
			ulong lowTimesHigh = left * rightHigh;
			ulong highTimesLow = leftHigh * right;
			ulong lowProduct = left * right;
			ulong middle = highTimesLow + (lowProduct >> 32) + (uint)lowTimesHigh;
			high = highProduct + (middle >> 32) + (lowTimesHigh >> 32);
			return (middle << 32) | (uint)lowProduct;
		}
		// Same partial products for 32-bit processes, with carries taken from the upper halves of
		// carry and sum.
		uint leftLowWord = (uint)left;
		uint leftHighWord = (uint)(left >> 32);
		uint rightLowWord = (uint)right;
		uint rightHighWord = (uint)(right >> 32);
		ulong lowLow = (ulong)leftLowWord * rightLowWord;
		ulong lowHigh = (ulong)leftLowWord * rightHighWord;
		ulong highLow = (ulong)leftHighWord * rightLowWord;
		ulong highHigh = (ulong)leftHighWord * rightHighWord;
		ulong carry = highLow + (uint)(lowLow >> 32);
		ulong sum = lowHigh + (uint)carry;
		high = highHigh + (uint)(carry >> 32) + (uint)(sum >> 32);
		return (sum << 32) | (uint)lowLow;
	}

	/// <summary>
	/// Unsigned addition wrapped exactly when the new sum is smaller than the addend; that carry is
	/// returned as 0 or 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong AddCarry(ref ulong sum, ulong addend)
	{
		return ((sum += addend) < addend) ? 1uL : 0uL;
	}

	/// <summary>
	/// Adds addend to the low word of a 128-bit pair and carries into high.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void AddCarry(ref ulong low, ulong addend, ref ulong high)
	{
		if ((low += addend) < addend)
		{
			high++;
		}
	}

	/// <summary>
	/// High 64 bits of the 128-bit product, using Multiply's arithmetic without forming the low
	/// half.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong MultiplyHigh(ulong left, ulong right)
	{
		return MultiplyHighCore(left, right);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static ulong MultiplyHighCore(ulong left, ulong right)
	{
		if (IntPtr.Size == 8)
		{
			ulong leftHigh = left >> 32;
			ulong rightHigh = right >> 32;
			left = (uint)left;
			right = (uint)right;
			ulong highProduct = leftHigh * rightHigh;
			ulong lowTimesHigh = left * rightHigh;
			ulong highTimesLow = leftHigh * right;
			ulong lowProduct = left * right;
			ulong middle = highTimesLow + (lowProduct >> 32) + (uint)lowTimesHigh;
			return highProduct + (middle >> 32) + (lowTimesHigh >> 32);
		}
		uint leftLowWord = (uint)left;
		uint leftHighWord = (uint)(left >> 32);
		uint rightLowWord = (uint)right;
		uint rightHighWord = (uint)(right >> 32);
		ulong lowLow = (ulong)leftLowWord * rightLowWord;
		ulong lowHigh = (ulong)leftLowWord * rightHighWord;
		ulong highLow = (ulong)leftHighWord * rightLowWord;
		ulong highHigh = (ulong)leftHighWord * rightHighWord;
		ulong carry = highLow + (uint)(lowLow >> 32);
		uint carryLow = (uint)carry;
		uint carryHigh = (uint)(carry >> 32);
		uint overflow = (uint)((lowHigh + carryLow) >> 32);
		return highHigh + carryHigh + overflow;
	}

	/// <summary>
	/// Divides by 2^shift rounding to nearest, ties to even: for 6 and shift 2 the remainder 2
	/// equals half and the quotient 1 is odd, so 1.5 becomes 2. shift must stay within 0 to 63,
	/// since C# masks the shift count.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong ShiftRightRoundHalfEven(ulong value, int shift)
	{
		if (shift != 0)
		{
			ulong mask = (1uL << shift) - 1;
			ulong half = 1uL << (shift - 1);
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
	/// Same estimate-and-correct scheme over the ulong table; zero returns -1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int FloorLog10(ulong value)
	{
		if (value != 0)
		{
			int digits = Log10OfPowerOfTwo(HighestBit(value));
			if (digits + 1 < UInt64PowersOfTen.Length && value >= UInt64PowersOfTen[digits + 1])
			{
				return digits + 1;
			}
			return digits;
		}
		return -1;
	}

	/// <summary>
	/// At least 1, so 0 counts as one digit.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int DigitCount(ulong value)
	{
		return Math.Max(1, FloorLog10(value) + 1);
	}
}
