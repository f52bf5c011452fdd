/*
 * Pseudo-random generator that combines two third-order recurrences, one modulo 2147483647 and one
 * modulo 2145483479, and outputs the difference of their newest terms. Create seeds the six state
 * words through HashMixer and a short LCG, and every other output is assembled from successive
 * Next calls. Instances are mutable and unlocked, except NextBytes when synchronized is true.
 */
using System.Runtime.CompilerServices;
using System.Threading;

internal class CombinedRandom
{
	private int x0;

	private int x1;

	private int x2;

	private int y0;

	private int y1;

	private int y2;

	private static int instanceCounter;

	private CombinedRandom()
	{
	}

	internal static CombinedRandom Create()
	{
		CombinedRandom random = new CombinedRandom();
		long timestamp = Timestamp.Read();
		// The timestamp's two halves plus a process-wide counter, incremented atomically, give
		// instances created in the same tick different seeds.
		random.Seed((int)timestamp, (int)(timestamp >> 32), Interlocked.Increment(ref instanceCounter));
		return random;
	}

	internal static CombinedRandom Create(int seed)
	{
		CombinedRandom random = new CombinedRandom();
		// The same seed always yields the same sequence; the other two seed words come from
		// repeated mixing.
		int second = HashMixer.Mix(seed);
		int third = HashMixer.Mix(second);
		random.Seed(seed, second, third);
		return random;
	}

	internal int Next()
	{
		int quotientX2 = (int)((double)x2 * 8.5367935803312276E-05);
		int quotientY2 = (int)((double)y2 * 0.00025150905432595576);
		int quotientX1 = (int)((double)x1 * 2.9480262963945638E-05);
		int quotientY0 = (int)((double)y0 * 4.0130021268911271E-05);
		// Schrage-style decomposition of each modulus as multiplier·q + r (183326·11714 + 2883 =
		// 2147483647), using the quotients above that approximate x / q via 1/q, keeps products in
		// int range; Wrap lifts negative results by the modulus.
		quotientX2 = Wrap(183326 * (x2 - quotientX2 * 11714) - quotientX2 * 2883, 2147483647);
		quotientY2 = Wrap(539608 * (y2 - quotientY2 * 3976) - quotientY2 * 2071, 2145483479);
		quotientX1 = Wrap(63308 * (x1 - quotientX1 * 33921) - quotientX1 * 12979, 2147483647);
		quotientY0 = Wrap(86098 * (y0 - quotientY0 * 24919) - quotientY0 * 7417, 2145483479);
		x2 = x1;
		y2 = y1;
		x1 = x0;
		y1 = y0;
		// The output is the wrapped difference of the newest terms, so it lies in [0, 2147483646].
		return Wrap((x0 = Wrap(quotientX1 - quotientX2, 2147483647)) - (y0 = Wrap(quotientY0 - quotientY2, 2145483479)), 2147483647);
	}

	internal byte[] NextBytes(int count, bool synchronized = false)
	{
		byte[] buffer = new byte[count];
		NextBytes(buffer, synchronized);
		return buffer;
	}

	internal void NextBytes(byte[] buffer, bool synchronized = false)
	{
		if (synchronized)
		{
			Monitor.Enter(this);
		}
		int i;
		// Next gives at most 31 bits, so each call fills three bytes; a tail of one or two bytes
		// takes the low bytes of one more call.
		for (i = 0; buffer.Length - i >= 3; i += 3)
		{
			int value = Next();
			buffer[i] = (byte)value;
			buffer[i + 1] = (byte)(value >> 8);
			buffer[i + 2] = (byte)(value >> 16);
		}
		if (i < buffer.Length)
		{
			int value = Next();
			while (true)
			{
				buffer[i] = (byte)value;
				if (++i == buffer.Length)
				{
					break;
				}
				value >>= 8;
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
		return Next() % maxValue;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int Next(int minValue, int maxValue)
	{
		return minValue + Next() % (maxValue - minValue);
	}

	internal ulong NextULong()
	{
		return (ulong)(uint)(Next() & 0xFFFFFF) | ((ulong)(uint)(Next() & 0xFFFFFF) << 24) | ((ulong)(uint)(Next() & 0xFFFF) << 48);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal double NextDouble()
	{
		ulong high = (ulong)(uint)(Next() & 0x1FFFFFF) << 25;
		uint low = (uint)(Next() & 0x1FFFFFF);
		// Two 25-bit draws form a 50-bit integer, which the factor scales into [0, 1).
		return (double)(long)(high | low) * 8.8817841970012523E-16;
	}

	private void Seed(int first, int second, int third)
	{
		int a = HashMixer.Mix(first, second, third);
		int b = HashMixer.Mix(second, third, a);
		int c = HashMixer.Mix(third, a, b);
		a &= 0x7FFFFFFF;
		b &= 0x7FFFFFFF;
		c &= 0x7FFFFFFF;
		// A zero state would stay zero under NextLcg, so c is forced nonzero.
		if (c == 0)
		{
			c = 12345;
		}
		x0 = NextLcg(ref a, 2147483647);
		x1 = NextLcg(ref b, 2147483647);
		x2 = NextLcg(ref c, 2147483647);
		y0 = NextLcg(ref a, 2145483479);
		y1 = NextLcg(ref b, 2145483479);
		y2 = NextLcg(ref c, 2145483479);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int Wrap(int value, int modulus)
	{
		// Adds modulus only when value is negative, mapping (-modulus, modulus) into [0, modulus).
		return value + ((value >> 31) & modulus);
	}

	private static int NextLcg(ref int state, int modulus)
	{
		return (state = (69069 * state) & 0x7FFFFFFF) % modulus;
	}
}
