using System;

/// <summary>
/// The pooled items (sheet references, names) that a formula parse looked up or created
/// (CalcEngine.Position): each is held with a reference of its own until the parse ends, when
/// Reset lets them go again.
/// </summary>
internal struct PendingWork
{
	private IReferenceCounted[] items;

	private int count;

	/// <summary>Holds the item (覝.뽔) until Reset.</summary>
	internal void Add(IReferenceCounted item)
	{
		if (items == null)
		{
			items = new IReferenceCounted[8];
		}
		else if (count == items.Length)
		{
			Array.Resize(ref items, count * 2);
		}
		item.AddRef();
		items[count++] = item;
	}

	internal int Count()
	{
		return count;
	}

	/// <summary>Lets every held item go (覝.쀉), the last first.</summary>
	internal void Reset()
	{
		while (count > 0)
		{
			count--;
			items[count].ReleaseRef();
			items[count] = null;
		}
	}
}
