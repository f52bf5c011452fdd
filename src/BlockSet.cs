using System;
using System.Collections.Generic;

/// <summary>
/// Run-length store of int values over the indices 0..max (rows, columns, code points): runs that
/// differ from the default value, sorted and apart; every index outside them has the default.
/// </summary>
internal struct BlockSet
{
	/// <summary>One run: the indices start..end (inclusive) hold value.</summary>
	internal struct FormatBlockEntry
	{
		private int start;
		private int end;
		private int value;

		internal FormatBlockEntry(int start, int end, int value)
		{
			this.start = start;
			this.end = end;
			this.value = value;
		}

		internal int 삾()
		{
			return start;
		}

		internal int 쀉()
		{
			return end;
		}

		internal int 뽔()
		{
			return value;
		}
	}

	private FormatBlockEntry[] entries;
	private int count;
	private int defaultValue;
	private int maxIndex;
	internal bool bjw;

	/// <summary>Starts the store with a default value, the last index and the runs (or null).</summary>
	internal void 뽔(int value, int max, FormatBlockEntry[] runs)
	{
		defaultValue = value;
		maxIndex = max;
		entries = runs ?? new FormatBlockEntry[0];
		count = entries.Length;
	}

	internal void Set(int value, int max, FormatBlockEntry[] runs)
	{
		뽔(value, max, runs);
	}

	/// <summary>The index of the run holding index, or the complement of where it would go.</summary>
	private int Find(int index)
	{
		int low = 0;
		int high = count - 1;
		while (low <= high)
		{
			int middle = (low + high) >> 1;
			if (entries[middle].쀉() < index)
			{
				low = middle + 1;
			}
			else if (entries[middle].삾() > index)
			{
				high = middle - 1;
			}
			else
			{
				return middle;
			}
		}
		return ~low;
	}

	internal int 쭙(int index)
	{
		int i = Find(index);
		return i >= 0 ? entries[i].뽔() : defaultValue;
	}

	internal int GetValue(int index)
	{
		return 쭙(index);
	}

	internal int Get(int index)
	{
		return 쭙(index);
	}

	internal int GetEntry(int index)
	{
		return 쭙(index);
	}

	internal int 찎(int index)
	{
		return 쭙(index);
	}

	internal int ꊈ(int index)
	{
		return 쭙(index);
	}

	internal int 줺()
	{
		return defaultValue;
	}

	internal int GetDefault()
	{
		return defaultValue;
	}

	internal int DefaultFlags()
	{
		return defaultValue;
	}

	internal int ꆙ()
	{
		return defaultValue;
	}

	internal void 쪤(int value)
	{
		defaultValue = value;
		Update(0, maxIndex, -1, 0);
	}

	internal void SetDefault(int value)
	{
		쪤(value);
	}

	internal void ꍷ(int value)
	{
		쪤(value);
	}

	/// <summary>The last index.</summary>
	internal int 쟐()
	{
		return maxIndex;
	}

	internal int 뺽()
	{
		return maxIndex;
	}

	/// <summary>The number of runs.</summary>
	internal int 짯()
	{
		return count;
	}

	/// <summary>The runs; the first 짯() are in use.</summary>
	internal FormatBlockEntry[] 쑇()
	{
		return entries;
	}

	/// <summary>The run (or stretch of default) holding index.</summary>
	internal void 뽔(int index, out int start, out int end, out int value)
	{
		int i = Find(index);
		if (i >= 0)
		{
			start = entries[i].삾();
			end = entries[i].쀉();
			value = entries[i].뽔();
			return;
		}
		i = ~i;
		start = i > 0 ? entries[i - 1].쀉() + 1 : 0;
		end = i < count ? entries[i].삾() - 1 : maxIndex;
		value = defaultValue;
	}

	internal void GetRun(int index, out int start, out int end, out int value)
	{
		뽔(index, out start, out end, out value);
	}

	internal void 븹(int index, out int start, out int end, out int value)
	{
		뽔(index, out start, out end, out value);
	}

	/// <summary>Reads the run holding index into entry; position is the caller's cursor.</summary>
	internal void 쀉(int index, ref int position, ref FormatBlockEntry entry)
	{
		뽔(index, out int start, out int end, out int value);
		entry = new FormatBlockEntry(start, end, value);
		int i = Find(index);
		position = i >= 0 ? i : ~i;
	}

	/// <summary>The first index after the run holding index (maxIndex + 1 at the end).</summary>
	internal int GetNextChange(int index)
	{
		뽔(index, out int _, out int end, out int _);
		return end + 1;
	}

	internal int 종(int index)
	{
		return GetNextChange(index);
	}

	internal int Ꙅ(int index)
	{
		return GetNextChange(index);
	}

	internal int NextRun(int index)
	{
		return GetNextChange(index);
	}

	/// <summary>Moves index to the start of the next run; false when no run follows.</summary>
	internal bool TryNextChange(ref int index)
	{
		int next = GetNextChange(index);
		if (next > maxIndex)
		{
			return false;
		}
		index = next;
		return true;
	}

	/// <summary>Widens first..last over every run whose value has a bit of mask.</summary>
	internal void ExtendBounds(ref int first, ref int last, int mask)
	{
		for (int i = 0; i < count; i++)
		{
			if ((entries[i].뽔() & mask) != 0)
			{
				if (entries[i].삾() < first)
				{
					first = entries[i].삾();
				}
				if (entries[i].쀉() > last)
				{
					last = entries[i].쀉();
				}
			}
		}
	}

	/// <summary>Sets each value in first..last to (value &amp; andMask) | orMask.</summary>
	internal void 쀉(int first, int last, int andMask, int orMask)
	{
		List<FormatBlockEntry> result = new List<FormatBlockEntry>(count + 2);
		for (int i = 0; i < count && entries[i].삾() < first; i++)
		{
			result.Add(new FormatBlockEntry(entries[i].삾(), Math.Min(entries[i].쀉(), first - 1), entries[i].뽔()));
		}
		for (int index = first; index <= last; )
		{
			뽔(index, out int _, out int end, out int value);
			end = Math.Min(end, last);
			Add(result, index, end, (value & andMask) | orMask);
			index = end + 1;
		}
		for (int i = 0; i < count; i++)
		{
			if (entries[i].쀉() > last)
			{
				Add(result, Math.Max(entries[i].삾(), last + 1), entries[i].쀉(), entries[i].뽔());
			}
		}
		entries = result.ToArray();
		count = entries.Length;
	}

	/// <summary>Appends a run, joining it to an equal neighbour and leaving out default values.</summary>
	private void Add(List<FormatBlockEntry> result, int start, int end, int value)
	{
		if (value == defaultValue || start > end)
		{
			return;
		}
		int last = result.Count - 1;
		if (last >= 0 && result[last].쀉() + 1 == start && result[last].뽔() == value)
		{
			result[last] = new FormatBlockEntry(result[last].삾(), end, value);
		}
		else
		{
			result.Add(new FormatBlockEntry(start, end, value));
		}
	}

	internal void 鷝(int first, int last, int andMask, int orMask)
	{
		쀉(first, last, andMask, orMask);
	}

	internal void Update(int first, int last, int andMask, int orMask)
	{
		쀉(first, last, andMask, orMask);
	}

	/// <summary>Sets (set true) or clears the bits in first..last.</summary>
	internal void 뽔(int first, int last, int bits, bool set)
	{
		쀉(first, last, set ? -1 : ~bits, set ? bits : 0);
	}

	internal void SetBits(int first, int last, int bits, bool set)
	{
		뽔(first, last, bits, set);
	}

	/// <summary>
	/// Keeps the bits of mask in first..last and adds those of bits, as the callers set the
	/// default (GetDefault() &amp; mask | bits).
	/// </summary>
	internal void SetBits(int first, int last, int mask, int bits)
	{
		쀉(first, last, mask, bits);
	}

	internal void SetRange(int first, int last, int value)
	{
		쀉(first, last, 0, value);
	}

	internal void 뽔(int first, int last, int value)
	{
		쀉(first, last, 0, value);
	}

	internal void Set(int index, int value)
	{
		쀉(index, index, 0, value);
	}

	internal void SetRun(int first, int last, int value)
	{
		쀉(first, last, 0, value);
	}

	internal void 븹(int first, int last, int value)
	{
		쀉(first, last, 0, value);
	}

	internal void 윛(int index, int value)
	{
		쀉(index, index, 0, value);
	}

	internal void 삾(int index, int value)
	{
		쀉(index, index, 0, value);
	}

	/// <summary>Drops every run: all indices take the default.</summary>
	internal void 윛()
	{
		entries = new FormatBlockEntry[0];
		count = 0;
	}

	internal void Clear()
	{
		윛();
	}

	internal void Reset(int value, int max)
	{
		뽔(value, max, null);
	}

	/// <summary>Copies the values of source's first..last onto targetFirst..targetLast, repeating them.</summary>
	internal void 뽔(ref BlockSet source, int first, int last, int targetFirst, int targetLast)
	{
		뽔(ref source, first, last, targetFirst, targetLast, -1);
	}

	/// <summary>As the copy above, but only the bits of mask are copied; the others stay.</summary>
	internal void 뽔(ref BlockSet source, int first, int last, int targetFirst, int targetLast, int mask)
	{
		int length = last - first + 1;
		for (int index = targetFirst; index <= targetLast; )
		{
			int from = first + (index - targetFirst) % length;
			source.뽔(from, out int _, out int end, out int value);
			int stop = Math.Min(targetLast, index + Math.Min(end, last) - from);
			쀉(index, stop, ~mask, value & mask);
			index = stop + 1;
		}
	}

	/// <summary>Inserts count indices at first, holding the value first had; the last ones fall off.</summary>
	internal void InsertRange(int first, int count)
	{
		int value = 쭙(first);
		Shift(first, count);
		쀉(first, Math.Min(first + count - 1, maxIndex), 0, value);
	}

	/// <summary>Deletes the indices first..first+count-1; the ones after move down and the end takes the default.</summary>
	internal void 얱(int first, int count)
	{
		쀉(first, Math.Min(first + count - 1, maxIndex), 0, defaultValue);
		Shift(first, -count);
	}

	/// <summary>Moves every index from first on by delta, dropping what leaves 0..maxIndex.</summary>
	private void Shift(int first, int delta)
	{
		List<FormatBlockEntry> result = new List<FormatBlockEntry>(count + 1);
		for (int i = 0; i < count; i++)
		{
			int start = entries[i].삾();
			int end = entries[i].쀉();
			if (end < first)
			{
				result.Add(entries[i]);
				continue;
			}
			if (start < first)
			{
				result.Add(new FormatBlockEntry(start, first - 1, entries[i].뽔()));
				start = first;
			}
			start = Math.Max(start + delta, first);
			end = Math.Min(end + delta, maxIndex);
			Add(result, start, end, entries[i].뽔());
		}
		entries = result.ToArray();
		this.count = entries.Length;
	}
}
