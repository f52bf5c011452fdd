partial class Worksheet
{
	/// <summary>
	/// Cell key that also holds the dependent and precedent collections for that cell.
	/// </summary>
	internal class BucketRange : Worksheet.CellKey
	{
		private LinkedEntryList dependents;

		private LinkedEntryList precedents;

		internal LinkedEntryList Dependents
		{
			get
			{
				return this.dependents;
			}
		}

		internal LinkedEntryList Precedents
		{
			get
			{
				return this.precedents;
			}
		}

		internal BucketRange(int row, int column) : base(row, column)
		{
		}

		internal void Add(꼖 engine, LinkedEntryList item, bool isDependent)
		{
			// Links are only recorded when the engine flag is set; otherwise the call does
			// nothing.
			if (engine.䑓)
			{
				if (isDependent)
				{
					this.dependents.Add(item);
					return;
				}
				this.precedents.Add(item);
			}
		}
	}
}

/// <summary>
/// A bucket's list of linked entries (a cell's dependents or precedents): a value held in the
/// bucket's fields, empty until the first entry is added.
/// </summary>
internal struct LinkedEntryList
{
	private System.Collections.Generic.List<LinkedEntryList> items;

	internal void Add(LinkedEntryList item)
	{
		if (items == null)
		{
			items = new System.Collections.Generic.List<LinkedEntryList>();
		}
		items.Add(item);
	}
}
