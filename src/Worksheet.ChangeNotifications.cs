/*
 * Forwards worksheet edits to the notifier ckd; most of the On methods zero changeStamp and set
 * dirty before forwarding. Shape-list changes first do autofilter or validation cleanup, then go
 * to the sheet's own listeners, and NotifyListeners asks each listener to restrict its selection.
 * Thin wrappers pass cell queries to cellStore, and bit 8 of rowFlags decides whether a row counts
 * as hidden.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	/// <summary>
	/// Walks rowSet runs from first to last and, only inside runs without bit 8, scans flagSet runs
	/// for any nonzero flags. Example: rows 0-4 clear and 5-9 with bit 8, first 0, last 9: flagSet
	/// is checked over 0-4 only, and 5-9 are skipped.
	/// </summary>
	bool HasFlagsInVisibleRows(ref BlockSet rowSet, ref BlockSet flagSet, int first, int last)
	{
		do
		{
			rowSet.FindRun(first, out var cur, out  var end, out  var flags);
			int num = first;
			first = end + 1;
			if ((flags & 8) == 0)
			{
				// The inner scan stops at last or at the row run's end, whichever comes first.
				int num2 = Math.Min(last, end);
				do
				{
					flagSet.FindRun(num, out cur, out end, out flags);
					if (flags != 0)
					{
						return true;
					}
					num = end + 1;
				}
				while (num <= num2);
			}
		}
		while (first <= last);
		return false;
	}

	internal bool IsCellSet(int row, int column)
	{
		return cellStore.IsMerged(row, column);
	}

	internal bool IsCellMarked(int row, int column)
	{
		return cellStore.IsInMultiCellArea(row, column);
	}

	internal bool IsAreaMarked(int row1, int column1, int row2, int column2)
	{
		return cellStore.IntersectsMultiCellArea(row1, column1, row2, column2);
	}

	internal bool TryGetCellMark(int row, int column, out bool mark)
	{
		return cellStore.IsInMultiRowArea(row, column, out mark);
	}

	internal bool IsCellFlagged(int row, int column)
	{
		return cellStore.IsCoveredCell(row, column);
	}

	internal bool IsRowHidden(int row)
	{
		return (rowFlags.GetValueAt(row) & 8) != 0;
	}

	internal bool IsRowVisible(int row)
	{
		return (rowFlags.GetValueAt(row) & 8) == 0;
	}

	internal void OnChartChanged(SpreadsheetGear.Charts.IChart chart, ChartChangeKind change)
	{
		// Charts zero the stamp but leave dirty unchanged.
		changeStamp = 0L;
		ckd.NotifyChartChanged(chart, change);
	}

	internal void OnShapeChanged(IShapeList shape, ShapeChange change)
	{
		// Only lists that are not a single shape (IsShape false) reset the change stamp and mark the sheet dirty;
		// the workbook is notified either way.
		if (!shape.IsShape)
		{
			changeStamp = 0L;
			dirty = true;
		}
		// For these two change kinds, the groups of the first shape's parent are invalidated
		// before ckd is told.
		if (change == ShapeChange.싈 || change == ShapeChange.쎒)
		{
			shape[0].ParentShapes.InvalidateGroups(shape);
		}
		ckd.NotifyShapeChanged(shape, change);
	}

	internal void Invalidate(bool recalculate)
	{
		changeStamp = 0L;
		// The stamp is always cleared; cells are reset only when a recalculation is asked for and
		// autoRecalc is on.
		if (recalculate && autoRecalc)
		{
			this.ResetCells();
		}
	}

	internal void OnShapeListChanged(IShapeList shape, bool added, ObjRecord.ValueSourceKind kind)
	{
		switch (kind)
		{
		case ObjRecord.ValueSourceKind.AutoFilter:
			this.DetachShape((ShapeFactory.ShapeImpl)(object)shape);
			break;
		case ObjRecord.ValueSourceKind.DataValidation:
			comments.ForgetDropDownShape((ShapeFactory.ShapeImpl)(object)shape);
			break;
		}
		// Every listener hears OnShapesRemoved, and the added flag tells it which way the list
		// changed.
		for (int i = 0; i < listeners.GetCount(); i++)
		{
			listeners.GetItem(i).OnShapesRemoved(shape, added);
		}
	}

	internal void OnRangeChanged(SpreadsheetGear.IRange range, RangeChangeKind change)
	{
		changeStamp = 0L;
		dirty = true;
		ckd.NotifyRangeChanged(range, change);
	}

	internal void OnRangeChanged(SpreadsheetGear.IRange range)
	{
		// Layout is marked pending before the shared overload clears the stamp, sets dirty and
		// notifies ckd.
		this.SetPrimaryLayoutPending();
		this.OnRangeChanged(range, RangeChangeKind.뤵);
	}

	internal void NotifyListeners()
	{
		for (int i = 0; i < listeners.GetCount(); i++)
		{
			listeners.GetItem(i).RestrictSelection();
		}
	}

	internal void OnSheetChanged(SheetChangeKind change)
	{
		changeStamp = 0L;
		dirty = true;
		ckd.NotifySheetChanged(this, change);
	}

	internal void OnCellChanged(int row, int column, bool flag)
	{
		changeStamp = 0L;
		dirty = true;
		ckd.NotifyValueChanged(this, row, column, flag);
	}

	internal void OnAreaChanged(int row1, int column1, int row2, int column2, bool inserted)
	{
		changeStamp = 0L;
		dirty = true;
		ckd.NotifyValueChanged(this, row1, column1, row2, column2, inserted);
	}

	internal void OnAreaChanged(ref GridRect area, bool inserted)
	{
		changeStamp = 0L;
		dirty = true;
		// Gives the rectangle's bounds to the same notification as the four-integer overload.
		ckd.NotifyValueChanged(this, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, inserted);
	}

	internal void OnActiveCellChanged(ActiveCellState state, WindowChangeKind change)
	{
		changeStamp = 0L;
		dirty = true;
		ckd.NotifyWindowInfoChanged(state, change);
	}
}
