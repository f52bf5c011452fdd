partial class Worksheet
{
	/// <summary>
	/// Cell key that also holds the dependent and precedent collections for that cell.
	/// </summary>
	internal class BucketRange : Worksheet.CellKey
	{
		private 㵁 dependents;

		private 㵁 precedents;

		internal 㵁 Dependents
		{
			get
			{
				return this.dependents;
			}
		}

		internal 㵁 Precedents
		{
			get
			{
				return this.precedents;
			}
		}

		internal BucketRange(int row, int column) : base(row, column)
		{
		}

		internal void Add(꼖 engine, 㵁 item, bool isDependent)
		{
			// Links are only recorded when the engine flag is set; otherwise the call does
			// nothing.
			if (engine.䑓)
			{
				if (isDependent)
				{
					this.dependents.뽔(item);
					return;
				}
				this.precedents.뽔(item);
			}
		}
	}
}

/// <summary>
/// A bucket's list of linked entries (a cell's dependents or precedents): a value held in the
/// bucket's fields, empty until the first entry is added.
/// </summary>
internal struct 㵁
{
	private System.Collections.Generic.List<㵁> items;

	internal void 뽔(㵁 item)
	{
		if (items == null)
		{
			items = new System.Collections.Generic.List<㵁>();
		}
		items.Add(item);
	}
}
