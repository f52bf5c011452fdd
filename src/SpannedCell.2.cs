internal partial class SpannedCell
{
	/// <summary>
	/// A list of SpannedCell that also implements ICellList, with each explicit member forwarding
	/// to the base list or to the cell itself.
	/// </summary>
	internal class SpannedCellList : 阷.UIList<SpannedCell>, ICellList
	{
		ISpannedCell ICellList.crr(int index)
		{
			return this[index];
		}

		void ICellList.crr(int index, ISpannedCell value)
		{
			// A null value stores null; otherwise the value's cta() result is stored.
			this[index] = value?.cta();
		}

		ꨈ.agd ICellList.crr()
		{
			// Always returns null.
			return null;
		}

		SpannedCellList ICellList.crs()
		{
			return this;
		}

		int ICellList.crt()
		{
			return Count;
		}

		internal override 阷 CreateUIElement()
		{
			return new SpannedCell();
		}

		internal SpannedCell AddCell(꿱 A_0)
		{
			// The argument is not read; a new cell is added through the base Add.
			return Add();
		}

		SpannedCell ICellList.crr(꿱 A_0)
		{
			return AddCell(A_0);
		}

		void ICellList.crr(int index, int count)
		{
			RemoveRange(index, count);
		}

		void ICellList.Reset(int newCount)
		{
			((阷.UIList<SpannedCell>)this).Reset(newCount);
		}
	}
}
