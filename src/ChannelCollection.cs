using System;

/// <summary>
/// Collection of items created lazily by index, so every slot below the largest requested index is
/// filled.
/// </summary>
internal class ChannelCollection : ChainGroup
{
	private readonly byte itemKind;

	protected ChannelCollection()
	{
	}

	internal ChannelCollection(꼖 workbook, ChainGroup parent, CalcChainKind kind, CalcChainKind itemKind) : base(workbook, parent, kind)
	{
		this.itemKind = (byte)itemKind;
	}

	internal CalcChain GetOrCreate(꼖 workbook, int index)
	{
		return (index < this.GetCount()) ? this.GetChannels()[index] : this.CreateUpTo(workbook, index);
	}

	internal CalcChain GetOrNull(int index)
	{
		return (index < this.GetCount()) ? this.GetChannels()[index] : null;
	}

	/// <summary>
	/// Puts the item at from at index to and the item at to at from, so a column's chain (keyed by
	/// the column's index, its Epoch) goes with the column when columns are inserted or deleted.
	/// Nothing moves while from has no item.
	/// </summary>
	internal void MoveChain(꼖 workbook, int from, int to)
	{
		if (from < this.GetCount())
		{
			CalcChain item = base.Channels[from];
			CalcChain other = GetOrCreate(workbook, to);
			base.Channels[from] = other;
			base.Channels[to] = item;
		}
	}

	private CalcChainKind GetItemKind()
	{
		return (CalcChainKind)this.itemKind;
	}

	/// <summary>
	/// Grows the array when needed, then creates every missing item up to and including index.
	/// </summary>
	private CalcChain CreateUpTo(꼖 workbook, int index)
	{
		CalcChain[] array = base.Channels;
		bool flag = index >= array.Length;
		if (flag)
		{
			// Capacity at least doubles to keep growth amortised; for example a length of 5 with
			// index 6 gives 11.
			int capacity = Math.Max(index + 1, array.Length * 2 + 1);
			// Capacity never goes above 16384; an index at or past that limit cannot be stored.
			bool flag2 = capacity > 16384;
			if (flag2)
			{
				capacity = 16384;
			}
			array = new CalcChain[capacity];
			ArrayUtil.Copy((Array)base.Channels, (Array)array, (int)this.Count2);
			base.Channels = array;
		}
		ChannelCollection self;
		ushort current;
		do
		{
			array[(int)this.Count2] = new CalcChain(workbook, this, this.GetItemKind(), ChainFlags.Determinant, this.Count2);
			self = this;
			current = this.Count2;
			self.Count2 = (ushort)(current + 1);
		}
		while (current != index);
		return array[index];
	}
}
