using System.Collections.Generic;

/// <summary>
/// The engine's side of a cell read or cleared outside a running calculation (the cell's
/// ArrayGuard in Worksheet.MergedCells.cs). The readable copy's CalculateNavigator (CalculationEngine.cs, kept out
/// there as uncalled) tracks the one cell through the frame's observer hook, which no V1 type
/// has; here the cell is brought up to date by calculating what is pending, as the sheet's column
/// loads do (CalculatePending).
/// </summary>
internal sealed partial class CalcEngine
{
	/// <summary>
	/// Brings the cell at the navigator up to date. Nested (a calculation already holds the engine:
	/// IsCalculating) reuses the caller's scope, so it neither refreshes nor enters or exits the
	/// calculation. The Calculated event is raised only when there was work to do and the
	/// calculation was not cancelled.
	/// </summary>
	internal void CalculateCellAt(CellColumn.Navigator navigator, bool nested)
	{
		if (Host.NeverRecalc)
		{
			this.Refresh();
			return;
		}
		if (!nested)
		{
			this.EnsureUpToDate();
		}
		if (base.IsMarkedDirty() && !this.Recalculate(nested))
		{
			Host.RaiseEndCalculate(CalculationEndReason.숨);
		}
	}

	/// <summary>
	/// A watched cell (ArrayGuard flag 숨) is cleared: its navigator leaves the engine's queue of
	/// watched cells (the readable copy's Unschedule).
	/// </summary>
	internal void ForgetNavigator(CellColumn.Navigator navigator)
	{
		LinkedListNode<CellColumn.Navigator> node = navigators.First;
		while (node != null)
		{
			LinkedListNode<CellColumn.Navigator> next = node.Next;
			if (node.Value.Equals(navigator))
			{
				navigators.Remove(node);
			}
			node = next;
		}
	}
}
