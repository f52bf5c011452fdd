/*
 * Per-thread xorshift generator with a multiplicative output step; Current lazily creates one
 * instance per thread, seeded from a shared atomic counter, so threads need no locks and start
 * from distinct states.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

internal class ThreadRandom
{
	private ulong state;

	private static long seedCounter;

	[ThreadStatic]
	private static ThreadRandom current;

	[SpecialName]
	internal static ThreadRandom Current()
	{
		ThreadRandom random = current;
		if (random == null)
		{
			random = (current = new ThreadRandom());
			random.Seed();
		}
		return random;
	}

	internal void Seed()
	{
		state = (ulong)Interlocked.Increment(ref seedCounter);
	}

	internal ulong NextULong()
	{
		ulong value = state ^ (state >> 12);
		value ^= value << 25;
		value ^= value >> 27;
		state = value;
		return value * 2685821657736338717L;
	}

	/// <summary>
	/// Keeps 31 bits, so maxValue must be positive and the result lies in [0, maxValue).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int Next(int maxValue)
	{
		return (int)(NextULong() & 0x7FFFFFFF) % maxValue;
	}
}
