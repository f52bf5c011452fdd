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

		internal int GetStart()
		{
			return start;
		}

		internal int GetEnd()
		{
			return end;
		}

		internal int GetValue()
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
	internal void Initialize(int value, int max, FormatBlockEntry[] runs)
	{
		defaultValue = value;
		maxIndex = max;
		entries = runs ?? new FormatBlockEntry[0];
		count = entries.Length;
	}

	internal void Set(int value, int max, FormatBlockEntry[] runs)
	{
		Initialize(value, max, runs);
	}

	/// <summary>The index of the run holding index, or the complement of where it would go.</summary>
	private int Find(int index)
	{
		int low = 0;
		int high = count - 1;
		while (low <= high)
		{
			int middle = (low + high) >> 1;
			if (entries[middle].GetEnd() < index)
			{
				low = middle + 1;
			}
			else if (entries[middle].GetStart() > index)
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

	internal int GetValueAt(int index)
	{
		int i = Find(index);
		return i >= 0 ? entries[i].GetValue() : defaultValue;
	}

	internal int GetValue(int index)
	{
		return GetValueAt(index);
	}

	internal int Get(int index)
	{
		return GetValueAt(index);
	}

	internal int GetEntry(int index)
	{
		return GetValueAt(index);
	}

	internal int 찎(int index)
	{
		return GetValueAt(index);
	}

	internal int ꊈ(int index)
	{
		return GetValueAt(index);
	}

	internal int GetDefaultValue()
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

	internal void SetDefaultValue(int value)
	{
		defaultValue = value;
		Update(0, maxIndex, -1, 0);
	}

	internal void SetDefault(int value)
	{
		SetDefaultValue(value);
	}

	internal void ꍷ(int value)
	{
		SetDefaultValue(value);
	}

	/// <summary>The last index.</summary>
	internal int GetMaxIndex()
	{
		return maxIndex;
	}

	internal int 뺽()
	{
		return maxIndex;
	}

	/// <summary>The number of runs.</summary>
	internal int GetRunCount()
	{
		return count;
	}

	/// <summary>The runs; the first 짯() are in use.</summary>
	internal FormatBlockEntry[] GetRuns()
	{
		return entries;
	}

	/// <summary>The run (or stretch of default) holding index.</summary>
	internal void FindRun(int index, out int start, out int end, out int value)
	{
		int i = Find(index);
		if (i >= 0)
		{
			start = entries[i].GetStart();
			end = entries[i].GetEnd();
			value = entries[i].GetValue();
			return;
		}
		i = ~i;
		start = i > 0 ? entries[i - 1].GetEnd() + 1 : 0;
		end = i < count ? entries[i].GetStart() - 1 : maxIndex;
		value = defaultValue;
	}

	internal void GetRun(int index, out int start, out int end, out int value)
	{
		FindRun(index, out start, out end, out value);
	}

	internal void 븹(int index, out int start, out int end, out int value)
	{
		FindRun(index, out start, out end, out value);
	}

	/// <summary>Reads the run holding index into entry; position is the caller's cursor.</summary>
	internal void ReadRun(int index, ref int position, ref FormatBlockEntry entry)
	{
		FindRun(index, out int start, out int end, out int value);
		entry = new FormatBlockEntry(start, end, value);
		int i = Find(index);
		position = i >= 0 ? i : ~i;
	}

	/// <summary>The first index after the run holding index (maxIndex + 1 at the end).</summary>
	internal int GetNextChange(int index)
	{
		FindRun(index, out int _, out int end, out int _);
		return end + 1;
	}

	internal int FindNextChange(int index)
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
			if ((entries[i].GetValue() & mask) != 0)
			{
				if (entries[i].GetStart() < first)
				{
					first = entries[i].GetStart();
				}
				if (entries[i].GetEnd() > last)
				{
					last = entries[i].GetEnd();
				}
			}
		}
	}

	/// <summary>Sets each value in first..last to (value &amp; andMask) | orMask.</summary>
	internal void UpdateRange(int first, int last, int andMask, int orMask)
	{
		List<FormatBlockEntry> result = new List<FormatBlockEntry>(count + 2);
		for (int i = 0; i < count && entries[i].GetStart() < first; i++)
		{
			result.Add(new FormatBlockEntry(entries[i].GetStart(), Math.Min(entries[i].GetEnd(), first - 1), entries[i].GetValue()));
		}
		for (int index = first; index <= last; )
		{
			FindRun(index, out int _, out int end, out int value);
			end = Math.Min(end, last);
			Add(result, index, end, (value & andMask) | orMask);
			index = end + 1;
		}
		for (int i = 0; i < count; i++)
		{
			if (entries[i].GetEnd() > last)
			{
				Add(result, Math.Max(entries[i].GetStart(), last + 1), entries[i].GetEnd(), entries[i].GetValue());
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
		if (last >= 0 && result[last].GetEnd() + 1 == start && result[last].GetValue() == value)
		{
			result[last] = new FormatBlockEntry(result[last].GetStart(), end, value);
		}
		else
		{
			result.Add(new FormatBlockEntry(start, end, value));
		}
	}

	internal void 鷝(int first, int last, int andMask, int orMask)
	{
		UpdateRange(first, last, andMask, orMask);
	}

	internal void Update(int first, int last, int andMask, int orMask)
	{
		UpdateRange(first, last, andMask, orMask);
	}

	/// <summary>Sets (set true) or clears the bits in first..last.</summary>
	internal void SetOrClearBits(int first, int last, int bits, bool set)
	{
		UpdateRange(first, last, set ? -1 : ~bits, set ? bits : 0);
	}

	internal void SetBits(int first, int last, int bits, bool set)
	{
		SetOrClearBits(first, last, bits, set);
	}

	/// <summary>
	/// Keeps the bits of mask in first..last and adds those of bits, as the callers set the
	/// default (GetDefault() &amp; mask | bits).
	/// </summary>
	internal void SetBits(int first, int last, int mask, int bits)
	{
		UpdateRange(first, last, mask, bits);
	}

	internal void SetRange(int first, int last, int value)
	{
		UpdateRange(first, last, 0, value);
	}

	internal void FillRange(int first, int last, int value)
	{
		UpdateRange(first, last, 0, value);
	}

	internal void Set(int index, int value)
	{
		UpdateRange(index, index, 0, value);
	}

	internal void SetRun(int first, int last, int value)
	{
		UpdateRange(first, last, 0, value);
	}

	internal void 븹(int first, int last, int value)
	{
		UpdateRange(first, last, 0, value);
	}

	internal void SetValueAt(int index, int value)
	{
		UpdateRange(index, index, 0, value);
	}

	internal void SetValue(int index, int value)
	{
		UpdateRange(index, index, 0, value);
	}

	/// <summary>Drops every run: all indices take the default.</summary>
	internal void ClearRuns()
	{
		entries = new FormatBlockEntry[0];
		count = 0;
	}

	internal void Clear()
	{
		ClearRuns();
	}

	internal void Reset(int value, int max)
	{
		Initialize(value, max, null);
	}

	/// <summary>Copies the values of source's first..last onto targetFirst..targetLast, repeating them.</summary>
	internal void CopyFrom(ref BlockSet source, int first, int last, int targetFirst, int targetLast)
	{
		CopyFrom(ref source, first, last, targetFirst, targetLast, -1);
	}

	/// <summary>As the copy above, but only the bits of mask are copied; the others stay.</summary>
	internal void CopyFrom(ref BlockSet source, int first, int last, int targetFirst, int targetLast, int mask)
	{
		int length = last - first + 1;
		for (int index = targetFirst; index <= targetLast; )
		{
			int from = first + (index - targetFirst) % length;
			source.FindRun(from, out int _, out int end, out int value);
			int stop = Math.Min(targetLast, index + Math.Min(end, last) - from);
			UpdateRange(index, stop, ~mask, value & mask);
			index = stop + 1;
		}
	}

	/// <summary>Inserts count indices at first, holding the value first had; the last ones fall off.</summary>
	internal void InsertRange(int first, int count)
	{
		int value = GetValueAt(first);
		Shift(first, count);
		UpdateRange(first, Math.Min(first + count - 1, maxIndex), 0, value);
	}

	/// <summary>Deletes the indices first..first+count-1; the ones after move down and the end takes the default.</summary>
	internal void DeleteRange(int first, int count)
	{
		UpdateRange(first, Math.Min(first + count - 1, maxIndex), 0, defaultValue);
		Shift(first, -count);
	}

	/// <summary>Moves every index from first on by delta, dropping what leaves 0..maxIndex.</summary>
	private void Shift(int first, int delta)
	{
		List<FormatBlockEntry> result = new List<FormatBlockEntry>(count + 1);
		for (int i = 0; i < count; i++)
		{
			int start = entries[i].GetStart();
			int end = entries[i].GetEnd();
			if (end < first)
			{
				result.Add(entries[i]);
				continue;
			}
			if (start < first)
			{
				result.Add(new FormatBlockEntry(start, first - 1, entries[i].GetValue()));
				start = first;
			}
			start = Math.Max(start + delta, first);
			end = Math.Min(end + delta, maxIndex);
			Add(result, start, end, entries[i].GetValue());
		}
		entries = result.ToArray();
		this.count = entries.Length;
	}
}
