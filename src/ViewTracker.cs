/*
 * Records where a sheet view stood at one moment, so later checks can tell whether its rows,
 * columns, scroll offsets or panes changed. Save copies the top row, left column, scroll offsets
 * and pane values from the view and its host. BeginTracking loads each AxisTracker with the view's
 * current visible range. Callers then move a tracker's current ends, offset, pending count and
 * ChangeCount through the trackers handed out by GetRowTracker and GetColumnTracker. The query
 * methods compare these values against the initial ones or the saved ones. SelectionState
 * separately keeps the selected areas and the active cell, and copies the area list aside before
 * each change to it.
 */
using System;
using System.Diagnostics;

internal class ViewTracker
{
	/// <summary>
	/// The live view is read by every comparison; it is set once, in the constructor.
	/// </summary>
	private SheetViewLayout view;

	/// <summary>
	/// Cleared to IntRect.fvz by both Reset and BeginTracking; GetAdjustedPosition shifts a copy of
	/// it by one axis offset.
	/// </summary>
	private IntRect position;

	/// <summary>
	/// The six saved fields are filled only by Save and zeroed by Reset, so ScrollChanged and
	/// PaneChanged compare against zeros until Save has run.
	/// </summary>
	private int savedLayoutRow;

	private int savedLayoutColumn;

	private int savedRowScrollOffset;

	private int savedColumnScrollOffset;

	private int savedPaneRow;

	private int savedPaneColumn;

	/// <summary>
	/// The same two tracker objects are re-initialized, never replaced, so references taken through
	/// GetRowTracker or GetColumnTracker stay current across Reset and BeginTracking.
	/// </summary>
	private AxisTracker rowTracker = new AxisTracker();

	private AxisTracker columnTracker = new AxisTracker();

	internal ViewTracker(SheetViewLayout view)
	{
		this.view = view;
	}

	/// <summary>
	/// Calls to this method exist only in DEBUG builds; it reads values and runs the queries,
	/// discards every result and changes nothing.
	/// </summary>
	[Conditional("DEBUG")]
	internal void CheckState()
	{
		this.rowTracker.GetStartDelta();
		this.columnTracker.GetStartDelta();
		this.rowTracker.GetOffset();
		this.columnTracker.GetOffset();
		this.rowTracker.GetPending();
		this.columnTracker.GetPending();
		AxisTracker obj = this.rowTracker;
		_ = obj.ChangeCount;
		obj = this.columnTracker;
		_ = obj.ChangeCount;
		if (this.HasMoved())
		{
			if (!this.HasPendingChanges())
			{
				return;
			}
			this.RowsMoved();
			this.ColumnsMoved();
		}
		else
		{
			this.HasChanges();
		}
	}

	internal void Reset()
	{
		this.position = IntRect.fvz;
		this.savedLayoutRow = (this.savedLayoutColumn = 0);
		this.savedRowScrollOffset = (this.savedColumnScrollOffset = 0);
		this.savedPaneRow = (this.savedPaneColumn = 0);
		// Passing zero for every argument makes the initial, current and alternate ranges equal,
		// so HasMoved stays false until a start is changed.
		this.rowTracker.Initialize(0, 0, 0, 0);
		this.columnTracker.Initialize(0, 0, 0, 0);
	}

	internal void Save()
	{
		IWorksheetViewHost layout = this.view.SheetWindow();
		this.savedLayoutRow = layout.GetTopRow(false);
		this.savedLayoutColumn = layout.GetLeftColumn(false);
		this.savedRowScrollOffset = this.view.RowScrollOffset();
		this.savedColumnScrollOffset = this.view.ColumnScrollOffset();
		this.savedPaneRow = layout.bmg();
		this.savedPaneColumn = layout.bmh();
	}

	/// <summary>
	/// Should run after Save when both are used, so that the saved offsets and the tracked ranges
	/// describe the same moment.
	/// </summary>
	internal void BeginTracking()
	{
		this.position = IntRect.fvz;
		// With AllowOverflow, both start arguments are FirstRow and both end arguments are
		// LastRow, so the alternate range equals the initial one. Otherwise, for example, shown
		// rows 10..40 with full rows 11..39 give an initial range of 10..40 and an alternate range
		// of 11..39.
		if (this.view.SheetWindow().bmd() == LastLineFit.AllowOverflow)
		{
			this.rowTracker.Initialize(this.view.FirstRow(), this.view.FirstRow(), this.view.LastRow(), this.view.LastRow());
			this.columnTracker.Initialize(this.view.FirstColumn(), this.view.FirstColumn(), this.view.LastColumn(), this.view.LastColumn());
		}
		else
		{
			this.rowTracker.Initialize(this.view.FirstShownRow(), this.view.FirstFullRow(), this.view.LastShownRow(), this.view.LastFullRow());
			this.columnTracker.Initialize(this.view.FirstShownColumn(), this.view.FirstFullColumn(), this.view.LastShownColumn(), this.view.LastFullColumn());
		}
	}

	/// <summary>
	/// Columns are checked only when rows have not moved.
	/// </summary>
	internal bool HasMoved()
	{
		if (!this.RowsMoved())
		{
			return this.ColumnsMoved();
		}
		return true;
	}

	internal bool RowsMoved()
	{
		return this.rowTracker.HasMoved();
	}

	internal bool ColumnsMoved()
	{
		return this.columnTracker.HasMoved();
	}

	internal AxisTracker GetRowTracker()
	{
		return this.rowTracker;
	}

	internal AxisTracker GetColumnTracker()
	{
		return this.columnTracker;
	}

	internal bool HasPendingChanges()
	{
		if (!this.rowTracker.HasPending())
		{
			return this.columnTracker.HasPending();
		}
		return true;
	}

	internal bool HasChanges()
	{
		if (!this.rowTracker.HasChanges())
		{
			return this.columnTracker.HasChanges();
		}
		return true;
	}

	/// <summary>
	/// True when either axis offset differs from its saved value; the column offset is compared
	/// only when the row offsets match.
	/// </summary>
	internal bool ScrollChanged()
	{
		if (this.savedRowScrollOffset == this.view.RowScrollOffset())
		{
			return this.savedColumnScrollOffset != this.view.ColumnScrollOffset();
		}
		return true;
	}

	internal bool RowScrollChanged()
	{
		return this.savedRowScrollOffset != this.view.RowScrollOffset();
	}

	internal bool ColumnScrollChanged()
	{
		return this.savedColumnScrollOffset != this.view.ColumnScrollOffset();
	}

	internal bool PaneChanged()
	{
		// The two host pane values are compared with the savedPaneRow and savedPaneColumn fields
		// captured by Save.
		IWorksheetViewHost obj = this.view.SheetWindow();
		if (this.savedPaneRow == obj.bmg())
		{
			return this.savedPaneColumn != obj.bmh();
		}
		return true;
	}

	internal IntRect GetPosition()
	{
		return this.position;
	}

	internal void SetPosition(IntRect value)
	{
		this.position = value;
	}

	internal int GetSavedLayoutRow()
	{
		return this.savedLayoutRow;
	}

	internal int GetSavedLayoutColumn()
	{
		return this.savedLayoutColumn;
	}

	internal int GetSavedRowScrollOffset()
	{
		return this.savedRowScrollOffset;
	}

	internal int GetSavedColumnScrollOffset()
	{
		return this.savedColumnScrollOffset;
	}

	/// <summary>
	/// Applies at most one axis offset: when rows have moved, the column offset is ignored even if
	/// columns moved too. For example, Y 100 with a row offset of 20 gives Y 120 and leaves X
	/// unchanged.
	/// </summary>
	internal IntRect GetAdjustedPosition()
	{
		IntRect result = this.position;
		if (this.RowsMoved())
		{
			result.SetY(result.GetY() + this.rowTracker.GetOffset());
		}
		else if (this.ColumnsMoved())
		{
			result.SetX(result.GetX() + this.columnTracker.GetOffset());
		}
		return result;
	}

	internal bool TryGetRange(ref GridRect range, bool original, bool alternate)
	{
		int firstRow;
		int firstColumn;
		int lastRow;
		int lastColumn;
		// original with alternate selects the alternate range, original alone selects the initial
		// range, and otherwise the current range is used; alternate is ignored when original is
		// false.
		if (original)
		{
			if (alternate)
			{
				firstRow = this.rowTracker.GetAlternateStart();
				firstColumn = this.columnTracker.GetAlternateStart();
				lastRow = this.rowTracker.GetAlternateEnd();
				lastColumn = this.columnTracker.GetAlternateEnd();
			}
			else
			{
				firstRow = this.rowTracker.GetInitialStart();
				firstColumn = this.columnTracker.GetInitialStart();
				lastRow = this.rowTracker.GetInitialEnd();
				lastColumn = this.columnTracker.GetInitialEnd();
			}
		}
		else
		{
			firstRow = this.rowTracker.GetCurrentStart();
			firstColumn = this.columnTracker.GetCurrentStart();
			lastRow = this.rowTracker.GetCurrentEnd();
			lastColumn = this.columnTracker.GetCurrentEnd();
		}
		// Negative ends are clamped to 0, so a tracker left at -1 contributes row or column 0.
		firstRow = Math.Max(firstRow, 0);
		firstColumn = Math.Max(firstColumn, 0);
		lastRow = Math.Max(lastRow, 0);
		lastColumn = Math.Max(lastColumn, 0);
		// When this check fails, range is left exactly as the caller passed it and false is
		// returned.
		bool valid = 関.뽔(firstRow, firstColumn, lastRow, lastColumn);
		if (valid)
		{
			range.Set(firstRow, firstColumn, lastRow, lastColumn);
		}
		return valid;
	}

	/// <summary>
	/// Range record for one axis. The initial and alternate ends are written only by Initialize;
	/// the current ends, offset and pending count can be changed through setters.
	/// </summary>
	internal class AxisTracker
	{
		private int currentStart;

		private int initialStart;

		private int alternateStart;

		private int currentEnd;

		private int initialEnd;

		private int alternateEnd;

		private int offset;

		private int pending;

		/// <summary>
		/// Reset to zero by Initialize; any nonzero value, including a negative one, makes
		/// HasChanges true.
		/// </summary>
		internal int ChangeCount;

		internal void Initialize(int start, int alternateStart, int end, int alternateEnd)
		{
			this.offset = 0;
			this.pending = 0;
			this.ChangeCount = 0;
			// The current ends start equal to the initial ends, which is the baseline
			// GetStartDelta measures against.
			this.currentStart = (this.initialStart = start);
			this.currentEnd = (this.initialEnd = end);
			this.alternateStart = alternateStart;
			this.alternateEnd = alternateEnd;
		}

		internal bool HasChanges()
		{
			return this.ChangeCount != 0;
		}

		internal bool HasPending()
		{
			// Only a positive pending count counts; zero or a negative value means nothing is
			// pending.
			return this.GetPending() > 0;
		}

		internal bool HasMoved()
		{
			// Only the start is compared, so a change to the end alone does not count as movement.
			// Because the delta is absolute, an initial start of 5 and a current start of 3 give
			// 2, which counts as moved.
			return this.GetStartDelta() > 0;
		}

		internal int GetStartDelta()
		{
			return ArrayUtil.Abs(this.currentStart - this.initialStart);
		}

		internal int GetOffset()
		{
			return this.offset;
		}

		internal void SetOffset(int value)
		{
			this.offset = value;
		}

		internal int GetPending()
		{
			return this.pending;
		}

		internal void SetPending(int value)
		{
			this.pending = value;
		}

		internal int GetCurrentStart()
		{
			return this.currentStart;
		}

		internal void SetCurrentStart(int value)
		{
			this.currentStart = value;
		}

		internal int GetCurrentEnd()
		{
			return this.currentEnd;
		}

		internal void SetCurrentEnd(int value)
		{
			this.currentEnd = value;
		}

		internal int GetInitialStart()
		{
			return this.initialStart;
		}

		internal int GetAlternateStart()
		{
			return this.alternateStart;
		}

		internal int GetInitialEnd()
		{
			return this.initialEnd;
		}

		internal int GetAlternateEnd()
		{
			return this.alternateEnd;
		}
	}
}
/// <summary>
/// Holds the selected areas, the active cell and the active area and pane indices, and keeps the
/// list and the cell as they were before the last change.
/// </summary>
internal class SelectionState
{
	private GridRect activeCell;

	private GridRect previousActiveCell;

	private AreaList areas;

	/// <summary>
	/// Copied from areas just before AddArea, SelectSingle or SetArea changes the list; Clear
	/// empties it as well.
	/// </summary>
	private AreaList previousAreas;

	/// <summary>
	/// The rectangle that CandidateInAreas looks for; it is set only through SetCandidate.
	/// </summary>
	private GridRect candidate;

	private int activeAreaIndex;

	private int activePaneIndex;

	private bool flagged;

	internal SelectionState()
	{
		this.areas = new AreaList(1);
		this.previousAreas = new AreaList(1);
	}

	internal GridRect GetActiveCell()
	{
		return this.activeCell;
	}

	internal int GetActiveAreaIndex()
	{
		return this.activeAreaIndex;
	}

	internal void SetActiveAreaIndex(int index)
	{
		this.activeAreaIndex = index;
	}

	internal int GetActivePaneIndex()
	{
		return this.activePaneIndex;
	}

	internal void SetActivePaneIndex(int index)
	{
		this.activePaneIndex = index;
	}

	internal bool HasAreas()
	{
		return this.GetAreaCount() > 0;
	}

	internal bool IsFlagged()
	{
		return this.flagged;
	}

	internal void SetFlagged(bool value)
	{
		this.flagged = value;
	}

	/// <summary>
	/// Linear scan using IsSameAs; it returns false at once when the list is empty.
	/// </summary>
	internal bool CandidateInAreas()
	{
		int index = 0;
		while (true)
		{
			if (index < this.GetAreaCount())
			{
				if (!this.areas.GetItem(index).IsSameAs(this.candidate))
				{
					index++;
					continue;
				}
				break;
			}
			return false;
		}
		return true;
	}

	internal AreaList GetAreas()
	{
		return this.areas;
	}

	internal int GetAreaCount()
	{
		return this.areas.GetCount();
	}

	internal void SetCandidate(GridRect range)
	{
		this.candidate = range;
	}

	internal void AddArea(GridRect range)
	{
		this.AddArea(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	internal void AddArea(int row1, int column1, int row2, int column2)
	{
		this.previousAreas.CopyFrom(this.areas);
		this.areas.Add(row1, column1, row2, column2);
	}

	/// <summary>
	/// Returns whether any area existed before both lists were emptied.
	/// </summary>
	internal bool Clear()
	{
		int count = this.GetAreaCount();
		this.areas.Clear(1);
		this.previousAreas.Clear(1);
		return count > 0;
	}

	internal bool SetActiveCell(GridRect range)
	{
		return this.SetActiveCell(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	internal bool SetActiveCell(int row1, int column1, int row2, int column2)
	{
		// The comparison uses the arguments as passed; Normalize runs only after they are stored,
		// and previousActiveCell changes only on a real change.
		bool changed = !this.activeCell.IsSameAs(row1, column1, row2, column2);
		if (changed)
		{
			this.previousActiveCell = this.activeCell;
			this.activeCell.Set(row1, column1, row2, column2);
			this.activeCell.Normalize();
		}
		return changed;
	}

	internal bool SelectSingle(GridRect range)
	{
		return this.SelectSingle(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	private bool SelectSingle(int row1, int column1, int row2, int column2)
	{
		bool changed;
		// Exactly one matching area means no change. Any other count, zero included, forces
		// previousAreas to be replaced and the list to be reduced to this single area.
		if (this.GetAreaCount() == 1)
		{
			changed = !this.areas.GetFirst().IsSameAs(row1, column1, row2, column2);
		}
		else
		{
			changed = true;
		}
		if (changed)
		{
			this.previousAreas.CopyFrom(this.areas);
			this.areas.Clear(1);
			this.areas.Add(row1, column1, row2, column2);
		}
		return changed;
	}

	internal void LoadFrom(SpreadsheetGear.IWorksheetWindowInfo windowInfo)
	{
		// Clear runs first, and each AddArea copies the list before adding, so previousAreas ends
		// up holding every area except the last one.
		this.Clear();
		SpreadsheetGear.IRange rangeSelection = windowInfo.RangeSelection;
		int areaCount = rangeSelection.AreaCount;
		for (int i = 0; i < areaCount; i++)
		{
			this.AddArea(ApiHelper.ToGridRect(rangeSelection.GetArea(i)));
		}
		// The active cell becomes the whole merged region that contains the window's active cell,
		// not just that single cell.
		GridRect mergeArea = ApiHelper.ToGridRect(windowInfo.ActiveCell.MergeArea);
		this.SetActiveCell(mergeArea);
		this.SetActiveAreaIndex(windowInfo.ActiveCellAreaIndex);
		this.SetActivePaneIndex(windowInfo.ActivePane.Index);
	}

	/// <summary>
	/// The index is not checked here, so it must be within the list's range.
	/// </summary>
	internal bool SetArea(int index, int row1, int column1, int row2, int column2)
	{
		bool changed = !this.areas.GetItem(index).IsSameAs(row1, column1, row2, column2);
		if (changed)
		{
			this.previousAreas.CopyFrom(this.areas);
			this.areas.SetItem(index, row1, column1, row2, column2);
		}
		return changed;
	}

	internal bool SetActiveArea(GridRect range)
	{
		return this.SetArea(this.GetActiveAreaIndex(), range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	internal bool SetLastArea(GridRect range)
	{
		// Uses count - 1, so the list must hold at least one area.
		return this.SetArea(this.GetAreaCount() - 1, range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	internal bool IsValidFor(SpreadsheetGear.IWorksheetWindowInfo windowInfo)
	{
		// Both indices are checked only against upper bounds: the pane index against the window's
		// pane count and the area index against the number of stored areas.
		if (this.GetActivePaneIndex() < windowInfo.Panes.Count)
		{
			return this.GetActiveAreaIndex() < this.GetAreaCount();
		}
		return false;
	}
}
