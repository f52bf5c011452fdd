internal partial class SpannedCell : CellLayout, ISpannedCell, CellGroup
{
	/// <summary>
	/// The span accessors read and write qhe and qhf directly, with no range check.
	/// </summary>
	internal int RowSpan()
	{
		return qhe;
	}

	internal void SetRowSpan(int A_0)
	{
		qhe = A_0;
	}

	internal int ColumnSpan()
	{
		return qhf;
	}

	internal void SetColumnSpan(int value)
	{
		qhf = value;
	}

	internal 鄀 Bounds()
	{
		return byp();
	}

	internal override bool 膴()
	{
		// Always returns true for this cell type.
		return true;
	}

	int ISpannedCell.ⶒ()
	{
		return Row();
	}

	int ISpannedCell.csy()
	{
		return RowSpan();
	}

	int ISpannedCell.csz()
	{
		return ColumnSpan();
	}

	ꨈ ISpannedCell.ctb()
	{
		// Always returns null.
		return null;
	}

	SpannedCell ISpannedCell.cta()
	{
		// Returns the cell itself, which is what the list's setter stores.
		return this;
	}

	鄀 ISpannedCell.ctc()
	{
		return Bounds();
	}

	bool ISpannedCell.ⲇ(꿱 value)
	{
		// Forwards to NeedsRecalc, while ⶒ, csy and csz forward to the row and span accessors.
		return NeedsRecalc(value);
	}

	void ISpannedCell.cab(RenderContext A_0, 뚌 A_1)
	{
		// Rendering goes straight to RenderCell with both arguments.
		RenderCell(A_0, A_1);
	}
}
