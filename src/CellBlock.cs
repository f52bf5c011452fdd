using System;
using System.Collections.Generic;

/// <summary>
/// Run-length store of cell formats over the indices 0..max (rows of a column, the columns):
/// runs that differ from the default format, sorted and apart. A default(CellBlock) covers all
/// rows with no format.
/// </summary>
internal struct CellBlock
{
	/// <summary>One run: the indices start..end (inclusive) hold format.</summary>
	internal struct Entry
	{
		private int start;
		private int end;
		private CellFormat format;

		internal Entry(int start, int end, CellFormat format)
		{
			this.start = start;
			this.end = end;
			this.format = format;
		}

		internal int GetStart()
		{
			return start;
		}

		internal int GetEnd()
		{
			return end;
		}

		internal CellFormat GetFormat()
		{
			return format;
		}

		internal int Start()
		{
			return start;
		}

		internal int End()
		{
			return end;
		}

		internal CellFormat Value()
		{
			return format;
		}

		internal void SetEnd(int end)
		{
			this.end = end;
		}

		internal void SetValue(CellFormat format)
		{
			this.format = format;
		}
	}

	private Entry[] entries;
	private int count;
	private CellFormat defaultValue;
	private CellFormat.CellFormatCollection formats;
	/// <summary>The last index less 1048575, so that a default(CellBlock) ends at the last row.</summary>
	private int lastOffset;

	private int Max
	{
		get { return lastOffset + 1048575; }
	}

	/// <summary>
	/// Starts the store with the workbook's formats, a default format (the store holds a reference
	/// on it, as on each run's) and the last index.
	/// </summary>
	internal void InitializeStore(CellFormat.CellFormatCollection formats, CellFormat value, int max)
	{
		this.formats = formats;
		value?.AddReference();
		defaultValue = value;
		lastOffset = max - 1048575;
		entries = null;
		count = 0;
	}

	internal void Initialize(CellFormat.CellFormatCollection formats, CellFormat value, int max)
	{
		InitializeStore(formats, value, max);
	}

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

	internal CellFormat GetFormat(int index)
	{
		int i = Find(index);
		return i >= 0 ? entries[i].GetFormat() : defaultValue;
	}

	internal CellFormat GetValue(int index)
	{
		return GetFormat(index);
	}

	internal CellFormat Get(int index)
	{
		return GetFormat(index);
	}

	internal CellFormat PeekValue(int index)
	{
		return GetFormat(index);
	}

	internal CellFormat GetDefaultFormat()
	{
		return defaultValue;
	}

	internal CellFormat GetDefault()
	{
		return defaultValue;
	}

	internal CellFormat DefaultValue()
	{
		return defaultValue;
	}

	/// <summary>
	/// Sets the default format (a reference taken on it, the old one's let go); runs that now equal
	/// it are dropped.
	/// </summary>
	internal void SetDefault(CellFormat value)
	{
		value?.AddReference();
		defaultValue?.Release();
		defaultValue = value;
		Fill(0, Max, false, null, false);
	}

	/// <summary>Drops every run: all indices take the default.</summary>
	internal void Clear()
	{
		entries = null;
		count = 0;
	}

	internal void Reset()
	{
		Clear();
	}

	/// <summary>Makes format the default of the store (a trailing run taken over as the column style).</summary>
	internal void ReplaceDefault(Worksheet worksheet, int column, CellFormat format)
	{
		SetDefault(format);
	}

	/// <summary>True when no run differs from the default.</summary>
	internal bool HasNoRuns()
	{
		return count == 0;
	}

	internal bool HasDefault()
	{
		return count == 0;
	}

	/// <summary>Removes length runs from the i-th on.</summary>
	internal void RemoveAt(int i, int length, bool release)
	{
		for (int k = i; release && k < i + length; k++)
		{
			entries[k].GetFormat()?.Release();
		}
		Array.Copy(entries, i + length, entries, i, count - i - length);
		count -= length;
	}

	/// <summary>Drops the unused slots after the runs.</summary>
	internal void Compact()
	{
		if (entries != null && entries.Length != count)
		{
			Array.Resize(ref entries, count);
		}
	}

	internal bool IsEmpty()
	{
		return count == 0;
	}

	/// <summary>The number of runs.</summary>
	internal int GetCount()
	{
		return count;
	}

	internal int Count()
	{
		return count;
	}

	/// <summary>The runs; 숨(i) gives the place of the i-th.</summary>
	internal Entry[] GetEntries()
	{
		return entries;
	}

	internal Entry[] Entries()
	{
		return entries;
	}

	internal int 숨(int i)
	{
		return i;
	}

	internal int IndexAt(int i)
	{
		return i;
	}

	/// <summary>The end of the last run, or -1 when there is none.</summary>
	internal int GetLastIndex()
	{
		return count > 0 ? entries[count - 1].GetEnd() : -1;
	}

	internal int LastIndex()
	{
		return GetLastIndex();
	}

	/// <summary>The run (or stretch of default) holding index; false when it holds the default.</summary>
	internal bool GetRun(int index, out int start, out int end, out CellFormat value)
	{
		int i = Find(index);
		if (i >= 0)
		{
			start = entries[i].GetStart();
			end = entries[i].GetEnd();
			value = entries[i].GetFormat();
			return true;
		}
		i = ~i;
		start = i > 0 ? entries[i - 1].GetEnd() + 1 : 0;
		end = i < count ? entries[i].GetStart() - 1 : Max;
		value = defaultValue;
		return false;
	}

	internal bool TryGetRun(int index, out int start, out int end, out CellFormat value)
	{
		return GetRun(index, out start, out end, out value);
	}

	/// <summary>The first index after the run holding index (max + 1 at the end).</summary>
	internal int GetRunEnd(int index)
	{
		GetRun(index, out int _, out int end, out CellFormat _);
		return end + 1;
	}

	internal int NextChange(int index)
	{
		return GetRunEnd(index);
	}

	internal int GetNextChange(int index)
	{
		return GetRunEnd(index);
	}

	/// <summary>Moves index to the start of the next run; false when no run follows.</summary>
	internal bool TryNextChange(ref int index)
	{
		int next = GetRunEnd(index);
		if (next > Max)
		{
			return false;
		}
		index = next;
		return true;
	}

	internal bool MoveNext(ref int index)
	{
		return TryNextChange(ref index);
	}

	/// <summary>Widens first..last over every run.</summary>
	internal void ExtendBounds(ref int first, ref int last)
	{
		if (count > 0)
		{
			first = Math.Min(first, entries[0].GetStart());
			last = Math.Max(last, entries[count - 1].GetEnd());
		}
	}

	/// <summary>Widens first..last over every run; false when there is none.</summary>
	internal bool TryExtendBounds(ref int first, ref int last)
	{
		ExtendBounds(ref first, ref last);
		return count > 0;
	}

	internal void ExtendNonDefaultBounds(ref int first, ref int last)
	{
		ExtendBounds(ref first, ref last);
	}

	/// <summary>True when every index in first..last holds the default.</summary>
	internal bool IsAllDefault(int first, int last)
	{
		GetRun(first, out int _, out int end, out CellFormat _);
		return Find(first) < 0 && end >= last;
	}

	internal bool 식(int first, int last)
	{
		return IsAllDefault(first, last);
	}

	/// <summary>True when some index in first..last holds the default.</summary>
	internal bool HasDefaultIn(int first, int last)
	{
		for (int index = first; index <= last; )
		{
			if (!GetRun(index, out int _, out int end, out CellFormat _))
			{
				return true;
			}
			index = end + 1;
		}
		return false;
	}

	/// <summary>Sets first..last to value.</summary>
	internal void SetFormat(int first, int last, CellFormat value)
	{
		Fill(first, last, true, value, false);
	}

	internal void SetRange(int first, int last, CellFormat value)
	{
		Fill(first, last, true, value, false);
	}

	internal void SetValue(int index, CellFormat value)
	{
		Fill(index, index, true, value, false);
	}

	internal void SetFormatAt(int index, CellFormat value)
	{
		Fill(index, index, true, value, false);
	}

	/// <summary>Puts value on the indices of first..last that hold the default.</summary>
	internal void SetWhereDefault(int first, int last, CellFormat value)
	{
		Fill(first, last, true, value, true);
	}

	/// <summary>Sets first..last back to the default.</summary>
	internal void ResetRange(int first, int last)
	{
		Fill(first, last, true, defaultValue, false);
	}

	internal void ClearRange(int first, int last)
	{
		ResetRange(first, last);
	}

	/// <summary>Copies the formats of source's first..last onto targetFirst..targetLast, repeating them.</summary>
	internal void CopyRepeated(ref CellBlock source, int first, int last, int targetFirst, int targetLast)
	{
		int length = last - first + 1;
		for (int index = targetFirst; index <= targetLast; )
		{
			int from = first + (index - targetFirst) % length;
			source.GetRun(from, out int _, out int end, out CellFormat value);
			int stop = Math.Min(targetLast, index + Math.Min(end, last) - from);
			Fill(index, stop, true, value == null ? null : formats.Share(value), false);
			index = stop + 1;
		}
	}

	internal void CopyFrom(ref CellBlock source)
	{
		this = source;
		defaultValue?.AddReference();
		entries = source.entries == null ? null : (Entry[])source.entries.Clone();
		for (int i = 0; i < count; i++)
		{
			entries[i].GetFormat()?.AddReference();
		}
	}

	/// <summary>
	/// Inserts count indices at first; the last ones fall off. They take the format at first - 1
	/// (the default at 0), keeping only the borders it shares with value, the format after them.
	/// </summary>
	internal void Insert(int first, int count, CellFormat.CellFormatCollection formats, CellFormat value)
	{
		CellFormat before = first > 0 ? GetFormat(first - 1) : defaultValue;
		if (before != null && value != null)
		{
			before = before.WithBordersOf(value);
		}
		Shift(first, count);
		Fill(first, Math.Min(first + count - 1, Max), true, before, false);
	}

	/// <summary>Deletes the indices first..first+count-1; the ones after move down.</summary>
	internal void Delete(int first, int count)
	{
		ResetRange(first, Math.Min(first + count - 1, Max));
		Shift(first, -count);
	}

	/// <summary>
	/// Rebuilds the runs: in first..last, when set, value goes on every index (or, onlyDefault, on
	/// those holding the default); runs that equal the default are left out, equal neighbours join.
	/// </summary>
	private void Fill(int first, int last, bool set, CellFormat value, bool onlyDefault)
	{
		List<Entry> result = new List<Entry>(count + 2);
		for (int i = 0; i < count && entries[i].GetStart() < first; i++)
		{
			result.Add(new Entry(entries[i].GetStart(), Math.Min(entries[i].GetEnd(), first - 1), entries[i].GetFormat()));
		}
		for (int index = first; index <= last; )
		{
			bool held = GetRun(index, out int _, out int end, out CellFormat old);
			end = Math.Min(end, last);
			Add(result, index, end, set && !(onlyDefault && held) ? value : old);
			index = end + 1;
		}
		for (int i = 0; i < count; i++)
		{
			if (entries[i].GetEnd() > last)
			{
				Add(result, Math.Max(entries[i].GetStart(), last + 1), entries[i].GetEnd(), entries[i].GetFormat());
			}
		}
		Replace(result.ToArray());
	}

	/// <summary>Takes runs as the store's: each run holds one reference on its format (new ones taken before old ones are let go).</summary>
	private void Replace(Entry[] runs)
	{
		Entry[] old = entries;
		int oldCount = count;
		foreach (Entry run in runs)
		{
			run.GetFormat()?.AddReference();
		}
		for (int i = 0; i < oldCount; i++)
		{
			old[i].GetFormat()?.Release();
		}
		entries = runs;
		count = runs.Length;
	}

	private void Add(List<Entry> result, int start, int end, CellFormat value)
	{
		if (value == defaultValue || start > end)
		{
			return;
		}
		int last = result.Count - 1;
		if (last >= 0 && result[last].GetEnd() + 1 == start && result[last].GetFormat() == value)
		{
			result[last] = new Entry(result[last].GetStart(), end, value);
		}
		else
		{
			result.Add(new Entry(start, end, value));
		}
	}

	/// <summary>Moves every index from first on by delta, dropping what leaves 0..max.</summary>
	private void Shift(int first, int delta)
	{
		List<Entry> result = new List<Entry>(count + 1);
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
				result.Add(new Entry(start, first - 1, entries[i].GetFormat()));
				start = first;
			}
			Add(result, Math.Max(start + delta, first), Math.Min(end + delta, Max), entries[i].GetFormat());
		}
		Replace(result.ToArray());
	}
}
