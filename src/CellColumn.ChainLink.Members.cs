internal partial class CellColumn
{
	internal partial struct ChainLink
	{
		/// <summary>
		/// The cell at row leaves the run's evaluated part (the readable copy's slot Detach, right
		/// before the cell's pending flag is cleared): when the cursor already passed the row, it is
		/// set back to the row before it, so the run evaluates that row again.
		/// </summary>
		internal void MarkRowUnevaluated(int row)
		{
			if (Cursor >= row)
			{
				this.SetCursor(row - 1);
			}
		}
	}
}
