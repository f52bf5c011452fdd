/*
 * Keeps two dictionaries in step so that a pair can be looked up from either side. Add writes to
 * both, so each first value and each second value must be unique.
 */
using System.Collections.Generic;

internal class BidirectionalMap<TFirst, TSecond>
{
	/// <summary>
	/// Pairs firsts[i] with seconds[i], so seconds must be at least as long as firsts.
	/// </summary>
	internal BidirectionalMap(TFirst[] firsts, TSecond[] seconds)
	{
		int count = firsts.Length;
		this.forward = new Dictionary<TFirst, TSecond>(count);
		this.reverse = new Dictionary<TSecond, TFirst>(count);
		for (int i = 0; i < firsts.Length; i++)
		{
			this.Add(firsts[i], seconds[i]);
		}
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException on a duplicate key in either direction.
	/// </summary>
	internal void Add(TFirst first, TSecond second)
	{
		this.forward.Add(first, second);
		this.reverse.Add(second, first);
	}

	internal bool Contains(TFirst first)
	{
		return this.forward.ContainsKey(first);
	}

	internal bool Contains(TSecond second)
	{
		return this.reverse.ContainsKey(second);
	}

	internal int Count
	{
		get
		{
			return this.forward.Count;
		}
	}

	internal TFirst this[TSecond second]
	{
		get
		{
			return this.reverse[second];
		}
	}

	internal TSecond this[TFirst first]
	{
		get
		{
			return this.forward[first];
		}
	}

	private Dictionary<TFirst, TSecond> forward;

	private Dictionary<TSecond, TFirst> reverse;
}
