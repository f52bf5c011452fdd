/*
 * Worksheet keeps one sheet's cell columns together with its autofilter, page-break, protection,
 * tab-colour and window settings, and exposes them through the public sheet interfaces. Most
 * public members first call cjl(), then run any protection check, change state, and finally raise
 * OnSheetChanged or the workbook's NotifyChanging/NotifyEdited pair. Autofilter creation runs
 * through ExpandToCurrentRegion, which grows a selection to the surrounding block of data with the
 * ExtendUp/ExtendDown and column-scan helpers. The Evaluate* methods and the IValues text and
 * formula setters all write into the shared ckb.formulaBuffer before parsing, so each call
 * overwrites whatever text the previous one left there.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Shapes;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	#region Class Members

	/// <summary>
	/// Null while the sheet has no autofilter; AutoFilterMode and AutoFilter both report this field
	/// directly.
	/// </summary>
	private AutoFilterImpl				autoFilter;
	/// <summary>
	/// Set by ApplyFilterCriteria, recomputed by UpdateAutoFilterApplied and cleared by
	/// RemoveAutoFilter.
	/// </summary>
	private bool						autoFilterApplied;
	/// <summary>
	/// Created lazily by RegisterBucket; ForEachBucket visits nothing while it is still null.
	/// </summary>
	private CellKey.BucketMap			bucketMap;
	private readonly WorksheetProtection				evalContext;
	private ProtectionPassword						autoFilter2;
	private EnableSelection				enableSelection;
	internal bool						Recalculating;
	private bool						fullRecalcPending;
	private bool						filterDirty;
	private bool						refreshPending;
	internal const double				BaseRowHeight		= 9.0;
	internal const double				BaseRowOffset		= -5.0;
	internal const double				BasePadding			= 2.0;
	/// <summary>
	/// Built on first use of Cells as the whole grid, rows 0 to 1048575 and columns 0 to 16383.
	/// </summary>
	private CellRange					cellsRange;
	private CellBlock[]					cellBlocks;
	private BlockSet					columnFlags;
	/// <summary>
	/// Its default value holds the standard column width in column units, which StandardWidth
	/// converts to and from characters.
	/// </summary>
	internal BlockSet					columnWidths;
	private CellBlock					columnStyles;
	private RuleComparer				borderResolver;
	private CommentCollection			comments;
	/// <summary>
	/// Backing field for DisplayAutomaticPageBreaks.
	/// </summary>
	private bool						autoCalc;
	private RenderDevice							columnWidths2;
	private bool						hasCustomColumnWidth;
	private PageBreakCollection			horizontalBreaks;
	/// <summary>
	/// Returned by Index as this sheet's position.
	/// </summary>
	private int							cachedRowIndex;
	private bool						hidden;
	private CellStore					cellStore;
	private long						changeStamp;
	/// <summary>
	/// Holds the sheet name; Name, ToString, equality and the hash code all read it.
	/// </summary>
	private EscapedNameBuffer			formatKey;
	/// <summary>
	/// Created lazily by Names from the workbook's defined names.
	/// </summary>
	internal FormulaCore.DefinedName.CellReferenceState.NameStore chartLink;
	private Outline2					dirtyState;
	private PageSetup2					pageSetupData;
	private bool						autoRecalc;
	private bool						formatsChanged;
	private SlotTable<EscapedNameBuffer>		formulaQueue;
	private BlockSet					rowFlags;
	internal BlockSet					columnHeights;
	private bool						hasCustomLayout;
	private CellBlock					cellFormats;
	private ShapeFactory.ShapeImpl.ShapeCollection chartDrawing;
	private ShapeFactory.ShapeImpl.ShapeCollection chartManager;
	private PageLayout					pageLayout;
	internal bool						IsDirty;
	private ISheet						sheetAdapter;
	/// <summary>
	/// Backing field for TransitionExpEval.
	/// </summary>
	private bool						isRightToLeft;
	/// <summary>
	/// Backing field for TransitionFormEntry.
	/// </summary>
	private bool						showFormulas;
	private SheetType					sheetKind;
	/// <summary>
	/// The range object UsedRange hands out; built once from dimension and then reused.
	/// </summary>
	private CellRange					sharedRangeBackup;
	private StructList<ActiveCellState>			listeners;
	private GridRect					storedRange;
	private GridRect					lastRange;
	private GridRect					dataRange;
	private bool						dirty;
	private bool						pendingRefresh;
	private GridRect					dimension;
	private SheetVisibility				visibility;
	private PageBreakCollection			dataValidations;
	private ActiveCellState				activeSelection;
	private Hyperlink.ConditionalRules			cellRules;
	internal EscapedNameBuffer			codeName;
	internal ColorSpec							tabColor;
	private LinkedList<CellRange.RangeNode> disposables;
	private bool						drawingBusy;
	private const int					DirtyCellsFlag		= 7;
	private const int					DirtyLayoutFlag		= 8;
	private const int					DirtyNamesFlag		= 16;
	private const int					DirtyFormatFlag		= 32;

	internal bool IsAutoFilterApplied() => autoFilterApplied;
	private bool HasAppliedFilter() => autoFilterApplied;

	/// <summary>
	/// The third argument is true only for the first criteria applied since the filter state was
	/// last cleared.
	/// </summary>
	internal void ApplyFilterCriteria(int row, int column, int field, AutoFilterImpl.AutoFilterColumn.CriteriaBase criteria)
	{
		base.GetColumn(column).ApplyFilter(row, field, !autoFilterApplied, criteria);
		autoFilterApplied = true;
	}
	internal void UpdateAutoFilterApplied() => autoFilterApplied = autoFilter != null && autoFilter.HasActiveFilter();
	internal AutoFilterImpl GetAutoFilter() => autoFilter;
	internal void DetachShape(ShapeFactory.ShapeImpl shape) => autoFilter?.ReleaseShape(shape);
	internal bool IsFilterShape(ShapeFactory.ShapeImpl shape) => autoFilter != null && autoFilter.OwnsShape(shape);

	/// <summary>
	/// Returns the value count from before collection began, so a caller can later pass it to
	/// RestoreValues to drop what was collected. A column past the end of ckf has no storage: the
	/// collection is begun but nothing is added. Pending formula cells in the rows are calculated
	/// first so the collected values are current.
	/// </summary>
	private int LoadColumnValues(ref CalcEngine.CalcContext context, int column, int firstRow, int lastRow)
	{
		int count = context.Values.GetCount();
		context.Values.BeginCollection();
		if (column < ckf.Length)
		{
			context.StartRow = firstRow;
			context.EndRow = lastRow;
			if (ckf[column].HasPendingCells(false, firstRow, lastRow, false))
			{
				ckb.calcEngine.CalculatePending(false);
			}
			ckf[column].CollectValues(ref context);
			context.Values.RestoreStart(count);
		}
		return count;
	}
	/// <summary>
	/// Averages one column over firstRow..lastRow, for example values 2 and 4 give sum 6, count 2,
	/// result 3. An inverted or all-non-numeric range leaves count at 0 and throws.
	/// </summary>
	private double ComputeAverage(int column, int firstRow, int lastRow)
	{
		double sum = 0.0;
		int count = 0;
		if (firstRow <= lastRow)
		{
			AccumulateColumns(firstRow, column, lastRow, column, ref sum, ref count);
		}
		if (count == 0)
		{
			throw new InvalidOperationException("Dynamic averages require at least one numeric value.");
		}
		return sum / (double)count;
	}

	private void RestoreValues(ref CalcEngine.CalcContext context, int count)
	{
		context.Values.RestoreCount(count);
	}

	#region Autofilter

	internal AutoFilterImpl.AutoFilterColumn GetFilterColumn(int index) => autoFilter?.GetColumnAt(index);

	/// <summary>
	/// The range is captured before the filter is dropped so its change notification can still be
	/// raised afterwards. The defined name under cjn().ezn, the same one TryGetFilterDatabase
	/// reads, is deleted as well.
	/// </summary>
	private void RemoveAutoFilter(bool clear)
	{
		CellRange range = autoFilter.GetRange();
		autoFilter.Remove(clear);
		autoFilter = null;
		autoFilterApplied = false;
		IName name = Names[cjn().ezn];
		name?.Delete();
		MarkPending();
		range.OnChanged(RangeChangeKind.AutoFilter);
	}
	/// <summary>
	/// Succeeds only when that name exists and its formula is an area reference; area then comes
	/// from its first area. Otherwise area is default and the result is false.
	/// </summary>
	private bool TryGetFilterDatabase(out FormulaCore.DefinedName name, out GridRect area)
	{
		name = (FormulaCore.DefinedName)(object)Names[cjn().ezn];
		if (name != null)
		{
			FormulaCore.ExternalAreaReferenceNode reference = name.GetFormula() as FormulaCore.ExternalAreaReferenceNode;
			if (reference != null)
			{
				reference.GetAreaAt(0, 0, out area);
				return true;
			}
		}

		area = default(GridRect);
		return false;
	}
	/// <summary>
	/// When the region around area holds no data, no filter is created and autoFilter keeps its
	/// previous value.
	/// </summary>
	private void CreateAutoFilter(GridRect area)
	{
		if (ExpandToCurrentRegion(ref area))
		{
			autoFilter = new AutoFilterImpl(this, area);
			autoFilter.DefineFilterDatabase();
		}
	}
	/// <summary>
	/// An existing filter over a different range is removed and rebuilt over the new area before
	/// the criteria are set. If SetFilter throws, a filter created by this call is removed again,
	/// but one rebuilt over a new range is kept.
	/// </summary>
	private void ApplyAutoFilter(GridRect area, int field, object criteria1, AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
	{
		bool hadFilter = autoFilter != null;
		if (!hadFilter)
		{
			CreateAutoFilter(area);
		}
		else if (!autoFilter.IsRange(area))
		{
			RemoveAutoFilter(true);
			CreateAutoFilter(area);
		}
		if (autoFilter != null)
		{
			try
			{
				autoFilter.SetFilter(field, criteria1, filterOperator, criteria2, visibleDropDown);
			}
			catch
			{
				if (!hadFilter && autoFilter != null)
				{
					RemoveAutoFilter(true);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Columns past the end of the array have no storage and count as empty.
	/// </summary>
	private static bool ColumnHasData(CellColumn[] columns, int column, int firstRow, int lastRow)
	{
		if (column < columns.Length)
		{
			return columns[column].HasAny(firstRow, lastRow);
		}
		return false;
	}
	/// <summary>
	/// Columns past the array end are dropped from the scan; if none remain, the result is false.
	/// </summary>
	private static bool RowHasData(CellColumn[] columns, int row, int firstColumn, int lastColumn)
	{
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}

		while (firstColumn <= lastColumn)
		{
			if (columns[firstColumn].IsOccupied(row))
			{
				return true;
			}
			firstColumn++;
		}
		return false;
	}
	/// <summary>
	/// Moves row upward through occupied cells: in each column, while the row just above current
	/// falls inside a stored segment, current jumps to that segment's first row. The pass over all
	/// columns repeats until no column moves current, because a jump in one column can reach data
	/// in a column checked earlier. For example, starting at 6 with rows 4-6 filled in one column
	/// and rows 1-3 in the next, the first pass reaches 4 and then 1.
	/// </summary>
	private static bool ExtendUp(CellColumn[] columns, ref int row, int firstColumn, int lastColumn)
	{
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}

		int current = row;
		int previous;
		do
		{
			previous = current;
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				CellColumn column = columns[i];
				// Columns whose GetRowLimit() lies below current are skipped in this pass.
				if (current <= column.GetRowLimit())
				{
					while (current != 0)
					{
						int segment = column.FindSegmentIndex(current - 1);
						// The row above is outside the found segment, so this column has no data
						// directly above current.
						if (current - 1 > column.Segments.Storage[segment].GetLastIndex())
						{
							break;
						}

						current = column.Segments.Storage[segment].FirstIndex;
					}
				}
			}
		}
		while (current != previous);
		// Returns true only when row actually moved.
		if (current != row)
		{
			row = current;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Mirrors ExtendUp toward higher rows. Chained cells jump to the chain end, and plain segments
	/// jump to their last row, until the next row is empty (CellKind.Empty) or the chain test stops it.
	/// </summary>
	private static bool ExtendDown(CellColumn[] columns, ref int row, int firstColumn, int lastColumn)
	{
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}

		int current = row;
		int previous;
		do
		{
			previous = current;
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				CellColumn column = columns[i];
				while (true)
				{
					int segment = column.FindSegmentIndex(current + 1);
					CellColumn.CellKind kind = column.GetKind(current + 1, segment);
					if (kind == CellColumn.CellKind.Empty)
					{
						break;
					}

					if (kind == CellColumn.CellKind.Formula)
					{
						// Locates the cell entry for row current+1: the segment's DataOffset plus
						// that row's offset from the segment's first row.
						int link = column.Cells.Items[column.Segments.Storage[segment].DataOffset + (current + 1 - column.Segments.Storage[segment].FirstIndex)].CellIndex;
						CellColumn.ChainLink[] links = column.ChainLinks();
						// The region stops before a formula cell whose formula calls subtotal,
						// leaving that row outside it.
						if (links[link].GetFormula().CallsSubtotal())
						{
							break;
						}

						current = links[link].End;
					}
					else
					{
						current = column.Segments.Storage[segment].GetLastIndex();
					}
				}
			}
		}
		while (current != previous);
		if (current != row)
		{
			row = current;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Highest last-used row across the columns, taken from GetRowLimit() minus one. The caller must keep
	/// firstColumn and lastColumn inside the array.
	/// </summary>
	private static int GetLastRow(CellColumn[] columns, int firstColumn, int lastColumn)
	{
		int lastRow = columns[firstColumn].GetRowLimit() - 1;
		while (++firstColumn <= lastColumn)
		{
			int columnLastRow = columns[firstColumn].GetRowLimit() - 1;
			if (lastRow < columnLastRow)
			{
				lastRow = columnLastRow;
			}
		}
		return lastRow;
	}
	/// <summary>
	/// Grows the area to the contiguous block of non-empty cells around it, then trims empty edge
	/// rows and columns. Returns false and leaves the area unchanged when the result has no data.
	/// Only the bottom edge grows when the area is not a single cell; top, left and right stay fixed then.
	/// </summary>
	internal bool ExpandToCurrentRegion(ref GridRect area)
	{
		// Only a single-cell area grows upward, left and right; any other area can only grow at
		// the bottom.
		bool expand = area.IsSingleCell;
		bool extendTop = expand;
		bool extendBottom = true;
		bool extendLeft = expand;
		bool extendRight = expand;
		CellColumn[] columns = ckf;
		int top = area.MinRow;
		int bottom = area.MaxRow;
		int left = area.MinColumn;
		int right = area.MaxColumn;
		// Growing any edge re-arms the others, since new rows can reveal data in neighbouring
		// columns and new columns can reveal data above or below. The loop ends once a full round
		// moves nothing.
		do
		{
			if (extendTop)
			{
				if (ExtendUp(columns, ref top, left, right))
				{
					// After vertical growth, the sides are rechecked only for a single-cell start.
					extendLeft = (extendRight = expand);
				}

				extendTop = false;
			}
			if (extendBottom)
			{
				if (ExtendDown(columns, ref bottom, left, right))
				{
					extendLeft = (extendRight = expand);
				}

				extendBottom = false;
			}
			if (extendLeft)
			{
				while (left != 0 && ColumnHasData(columns, left - 1, top, bottom))
				{
					left--;
					extendTop = expand;
					extendBottom = true;
				}
				extendLeft = false;
			}
			if (extendRight)
			{
				while (right < columns.Length - 1 && ColumnHasData(columns, right + 1, top, bottom))
				{
					right++;
					extendTop = expand;
					extendBottom = true;
				}
				extendRight = false;
			}
		}
		while (extendTop | extendBottom | extendLeft | extendRight);
		// Clamps right to the last stored column before the trim loop indexes the array.
		if (right >= columns.Length)
		{
			right = columns.Length - 1;
		}
		// Skips leading empty columns; at the first column with data, it trims empty columns on
		// the right, caps bottom at the last used row, then trims empty rows from top and bottom.
		// Starting from one cell inside a block filled at rows 2-4, columns 1-2 with nothing
		// touching it, the result is rows 2-4, columns 1-2.
		while (left <= right)
		{
			if (ColumnHasData(columns, left, top, bottom))
			{
				while (right > left && !ColumnHasData(columns, right, top, bottom))
				{
					right--;
				}

				int lastRow = GetLastRow(columns, left, right);
				if (bottom > lastRow)
				{
					bottom = lastRow;
				}

				// Ends at the first row with data, since column left was found to hold data
				// between top and bottom.
				while (!RowHasData(columns, top, left, right))
				{
					top++;
				}

				while (bottom > top && !RowHasData(columns, bottom, left, right))
				{
					bottom--;
				}
				break;
			}
			left++;
		}
		// If no column had data, left has passed right, and area is left unchanged.
		if (top <= bottom && left <= right)
		{
			area.Set(top, left, bottom, right);
			return true;
		}
		return false;
	}

	#endregion

	#region Factory

	public IFactory Factory
	{
		get
		{
			return 꼖.GetFactory();
		}
	}

	/// <summary>
	/// The callback is wrapped in a DeferredAction whose Run is called for each key, in no set
	/// order.
	/// </summary>
	internal void ForEachBucket(Action<BucketVisit> action)
	{
		DeferredAction deferred = new DeferredAction();
		deferred.Callback = action;
		if (bucketMap != null)
		{
			deferred.Visit = new BucketVisit(this);
			bucketMap.ForEachUnordered(new Action<CellKey>(deferred.Run));
		}
	}
	/// <summary>
	/// The map is created once, with a second null check under a lock on this so two threads cannot
	/// both create it. The find-or-add of the bucket at (row, column) runs under the map's own
	/// lock, while bucket.Add runs after that lock is released.
	/// </summary>
	internal void RegisterBucket(int row, int column, LinkedEntryList entry, bool flag)
	{
		if (bucketMap == null)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (bucketMap == null)
				{
					bucketMap = new CellKey.BucketMap();
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}
		BucketRange bucket = null;
		CellKey.BucketMap map = bucketMap;
		bool mapLockTaken = false;
		try
		{
			Monitor.Enter(map, ref mapLockTaken);
			bucket = (BucketRange)(object)bucketMap.Find(row, column);
			if (bucket == null)
			{
				bucket = new BucketRange(row, column);
				bucketMap.Add(bucket);
			}
		}
		finally
		{
			if (mapLockTaken)
			{
				Monitor.Exit(map);
			}
		}
		bucket.Add(ckb, entry, flag);
	}
	#endregion

	#region ISheet

	/// <summary>
	/// The copy goes into the workbook of the target sheet, which may not be this sheet's workbook,
	/// at the slot right after it. Structure protection is checked and NotifyChanging raised before
	/// insertion, and NotifyEdited after the contents are copied.
	/// </summary>
	public ISheet CopyAfter(ISheet sheet)
	{
		cjl();
		関.뽔(sheet, "sheet");
		Workbook workbook = (Workbook)(object)sheet.Workbook;
		workbook.CheckStructureProtection();
		workbook.NotifyChanging(WorkbookChangingKind.Sheets);
		Worksheet copy = workbook.InsertNewSheet(sheet.Index + 1, Type);
		copy.CopyFrom(this);
		workbook.NotifyEdited((WorkbookChangeKind)0);
		return Workbook.SheetCollection.GetSheetInterface(copy);
	}

	/// <summary>
	/// Inserts at the target's own index, so the copy takes that slot and the target moves one
	/// place later.
	/// </summary>
	public ISheet CopyBefore(ISheet sheet)
	{
		cjl();
		関.뽔(sheet, "sheet");
		Workbook workbook = (Workbook)(object)sheet.Workbook;
		workbook.CheckStructureProtection();
		workbook.NotifyChanging(WorkbookChangingKind.Sheets);
		Worksheet copy = workbook.InsertNewSheet(sheet.Index, Type);
		copy.CopyFrom(this);
		workbook.NotifyEdited((WorkbookChangeKind)0);
		return Workbook.SheetCollection.GetSheetInterface(copy);
	}

	public IRange EvaluateRange(string formula)
	{
		cjl();
		関.왦(formula.Length);
		return ParseRange(formula, ckb.GetReferenceStyle());
	}
	/// <summary>
	/// Parses list-separated references; returns null unless every item parses and the text ends
	/// right after the last one. An empty or unparsable first item also gives null.
	/// </summary>
	public IRange[] EvaluateRanges(string formula)
	{
		cjl();
		関.왦(formula.Length);
		ckb.formulaBuffer.SetText(formula);
		TextCursor cursor = new TextCursor(cjn(), ckb.formulaBuffer);
		List<IRange> list = new List<IRange>();
		while (true)
		{
			IRange item = ParseRange(ref cursor, (CalcEngine.FormulaParser.ExecState)1, ckb.GetReferenceStyle());
			if (item == null)
			{
				break;
			}
			list.Add(item);
			cursor.SkipWhitespace();
			if (cursor.AtEnd)
			{
				return list.ToArray();
			}
			if (!cursor.SkipListSeparator())
			{
				break;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns null when the text does not evaluate or when anything other than whitespace follows
	/// the evaluated formula.
	/// </summary>
	public object EvaluateValue(string formula)
	{
		cjl();
		関.왦(formula.Length);
		ckb.formulaBuffer.SetText(formula);
		TextCursor cursor = new TextCursor(cjn(), ckb.formulaBuffer);
		object result = EvaluateFormula(ref cursor, (CalcEngine.FormulaParser.ExecState)2);
		if (result != null)
		{
			cursor.SkipWhitespace();
			if (!cursor.AtEnd)
			{
				result = null;
			}
		}
		return result;
	}
	/// <summary>
	/// Same list rules as EvaluateRanges: any failed item or missing separator yields null for the
	/// whole call.
	/// </summary>
	public object[] EvaluateValues(string formula)
	{
		cjl();
		関.왦(formula.Length);
		ckb.formulaBuffer.SetText(formula);
		TextCursor cursor = new TextCursor(cjn(), ckb.formulaBuffer);
		List<object> list = new List<object>();
		while (true)
		{
			object item = EvaluateFormula(ref cursor, (CalcEngine.FormulaParser.ExecState)1);
			if (item == null)
			{
				break;
			}
			list.Add(item);
			cursor.SkipWhitespace();
			if (cursor.AtEnd)
			{
				return list.ToArray();
			}
			if (!cursor.SkipListSeparator())
			{
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Gives the workbook text in brackets followed by the sheet name; a disposed or unnamed sheet
	/// gives the fixed invalid marker.
	/// </summary>
	public override string ToString()
	{
		if (ckd != null && formatKey.IsAllocated() && formatKey.CharCount() != 0)
		{
			return "[" + ckd.ToString() + "]" + formatKey.ToString();
		}
		return "#InvalidIWorksheet!";
	}

	public override bool Equals(object obj)
	{
		Worksheet other = obj as Worksheet;
		return other != null && IsSameSheet(other);
	}
	/// <summary>
	/// Names are compared case-insensitively with the workbook set's locale; a sheet with an empty
	/// name equals only itself.
	/// </summary>
	internal bool IsSameSheet(Worksheet other)
	{
		if (this == other)
		{
			return true;
		}
		if (formatKey.CharCount() == 0)
		{
			return false;
		}

		return ckb.GetLocale().EqualsIgnoreCase(ref formatKey, ref other.formatKey);
	}
	/// <summary>
	/// Hashes the name ignoring case, so it agrees with IsSameSheet for named sheets.
	/// </summary>
	public override int GetHashCode()
	{
		return formatKey.GetHashIgnoreCase();
	}

	public IAutoFilter AutoFilter => autoFilter;

	#region Autofilter

	/// <summary>
	/// Only false can be assigned; setting false removes the filter, clearing it, and does nothing
	/// when none exists.
	/// </summary>
	public bool AutoFilterMode
	{
		get
		{
			return autoFilter != null;
		}
		set
		{
			cjl();
			CheckProtection(SheetProtectionFlags.None);
			if (value)
			{
				throw new InvalidOperationException("AutoFilterMode cannot be set to true, Use IRange.AutoFilter().");
			}
			if (autoFilter != null)
			{
				RemoveAutoFilter(true);
			}
		}
	}

	#endregion

	/// <summary>
	/// Stays null if first read after the sheet is disposed.
	/// </summary>
	public IRange Cells
	{
		get
		{
			if (cellsRange == null)
			{
				if (ckd != null)
				{
					cellsRange = new CellRange(this, new GridRect(0, 0, 1048575, 16383));
				}
			}
			return cellsRange;
		}
	}

	/// <summary>
	/// Comments and Shapes both return the object from GetChartDrawing.
	/// </summary>
	public IComments Comments => GetChartDrawing();

	public bool DisplayAutomaticPageBreaks
	{
		get
		{
			return autoCalc;
		}
		set
		{
			cjl();
			if (autoCalc != value)
			{
				autoCalc = value;
				OnSheetChanged((SheetChangeKind)3);
			}
		}
	}
	public IHPageBreaks HPageBreaks => horizontalBreaks;
	internal PageBreakCollection GetHPageBreaks() => horizontalBreaks;

	public IHyperlinks Hyperlinks => cellRules;

	public bool IsDisposed => ckd == null;

	public int Index => cachedRowIndex;

	/// <summary>
	/// The setter allows assigning a name already held by this sheet, but not one held by another
	/// sheet. After storing the new text it notifies the rename, invalidates the primary
	/// calculation state and raises the sheet change.
	/// </summary>
	public string Name
	{
		get
		{
			return formatKey.ToString();
		}
		set
		{
			cjl();
			ckd.CheckStructureProtection();
			関.셳(value);
			ISheet sheet = ckd.Sheets[value];
			if (sheet != null && sheet != this)
			{
				throw new InvalidOperationException("Cannot give two sheets the same name.");
			}

			RegisterSheet();
			formatKey.SetTextIfNotNull(value);
			NotifySheetRenamed();
			base.GetCalcEngine().Primary.Invalidate(true);
			OnSheetChanged((SheetChangeKind)1);
		}
	}

	/// <summary>
	/// Rewrites '[' as '(' and ']' as ')' in the sheet name, so "Q[1]" becomes "Q(1)", building the
	/// result in ckb.addressBuffer. If nothing was replaced nothing happens; if another sheet
	/// already has the new name it throws, otherwise the rename follows the same steps as the Name
	/// setter.
	/// </summary>
	internal void FixSheetNameForOpenXml()
	{
		ckb.addressBuffer.Resize(0);
		int length = formatKey.CharCount();
		bool changed = false;
		for (int i = 0; i < length; i++)
		{
			char value = formatKey.GetChar(i);
			switch (value)
			{
			case '[':
				value = '(';
				changed = true;
				break;
			case ']':
				value = ')';
				changed = true;
				break;
			}

			ckb.addressBuffer.삾(value);
		}
		if (changed)
		{
			if (ckd.FindSheetByName(ckb.addressBuffer) != null)
			{
				throw new InvalidOperationException("Cannot fix sheet name for Open XML.");
			}

			RegisterSheet();
			formatKey.SetText(ref ckb.addressBuffer);
			NotifySheetRenamed();
			base.GetCalcEngine().Primary.Invalidate(true);
			OnSheetChanged((SheetChangeKind)1);
		}
	}

	public INames Names
	{
		get
		{
			if (chartLink == null)
			{
				if (ckd != null)
				{
					chartLink = ckd.GetDefinedNamesInternal().CreateNameStore(this);
				}
			}
			return chartLink;
		}
	}

	public IOutline Outline
	{
		get
		{
			return dirtyState;
		}
	}

	IPageSetup SpreadsheetGear.IWorksheet.PageSetup => objectsHost();
	internal PageSetup2 GetPageSetup() => objectsHost();

	public bool TransitionExpEval
	{
		get
		{
			return isRightToLeft;
		}
		set
		{
			cjl();
			if (isRightToLeft != value)
			{
				isRightToLeft = value;
				OnSheetChanged((SheetChangeKind)3);
			}
		}
	}
	public bool TransitionFormEntry
	{
		get
		{
			return showFormulas;
		}
		set
		{
			cjl();
			if (showFormulas != value)
			{
				showFormulas = value;
				OnSheetChanged((SheetChangeKind)3);
			}
		}
	}

	/// <summary>
	/// Public protection setters pass true as SetFlag's last argument and the internal setters pass
	/// false.
	/// </summary>
	bool SpreadsheetGear.IWorksheet.ProtectContents
	{
		get
		{
			return getProtection().HasAny(SheetProtectionFlags.ProtectContents);
		}
		set
		{
			getProtection().SetFlag(value, SheetProtectionFlags.ProtectContents, true);
		}
	}
	internal bool GetProtectContents() => getProtection().HasAny(SheetProtectionFlags.ProtectContents);
	internal void SetProtectContents(bool value) => getProtection().SetFlag(value, SheetProtectionFlags.ProtectContents, false);
	/// <summary>
	/// Unlike GetProtectContents, this also consults overrides through HasAnyIncludingOverrides.
	/// </summary>
	internal bool GetProtectContentsEffective() => getProtection().HasAnyIncludingOverrides(SheetProtectionFlags.ProtectContents);

	bool SpreadsheetGear.IWorksheet.ProtectDrawingObjects
	{
		get
		{
			return getProtection().HasAny(SheetProtectionFlags.ProtectDrawingObjects);
		}
		set
		{
			getProtection().SetFlag(value, SheetProtectionFlags.ProtectDrawingObjects, true);
		}
	}
	internal bool GetProtectDrawingObjects() => getProtection().HasAny(SheetProtectionFlags.ProtectDrawingObjects);
	internal void SetProtectDrawingObjects(bool value) => getProtection().SetFlag(value, SheetProtectionFlags.ProtectDrawingObjects, false);

	bool SpreadsheetGear.IWorksheet.ProtectScenarios
	{
		get
		{
			return getProtection().HasAny(SheetProtectionFlags.ProtectScenarios);
		}
		set
		{
			getProtection().SetFlag(value, SheetProtectionFlags.ProtectScenarios, true);
		}
	}
	internal bool GetProtectScenarios() => getProtection().HasAny(SheetProtectionFlags.ProtectScenarios);
	internal void SetProtectScenarios(bool value) => getProtection().SetFlag(value, SheetProtectionFlags.ProtectScenarios, false);
	internal bool GetProtectionOption() => getProtection().HasAny(SheetProtectionFlags.ProtectionBits);

	public IRange Range => Cells;
	public IShapes Shapes => GetChartDrawing();

	/// <summary>The flags of columns that have none of their own.</summary>
	internal ColumnFlags cjk() => (ColumnFlags)(ushort)columnFlags.GetDefaultValue();

	/// <summary>
	/// Returns 0 when the default column flags mark columns hidden; otherwise converts the default
	/// width from column units to characters.
	/// </summary>
	public double StandardWidth
	{
		get
		{
			cjl();
			if ((cjk() & ColumnFlags.Hidden) != 0)
			{
				return 0.0;
			}
			RenderDevice widths = getZoomState();
			int width = columnWidths.GetDefaultValue();
			return widths.ColumnUnitsToCharacters(width);
		}
		set
		{
			cjl();
			// An equal value is still written when no custom width was recorded yet, so
			// hasCustomColumnWidth becomes true.
			if (value != StandardWidth || !hasCustomColumnWidth)
			{
				関.삾(value);
				int width = getZoomState().CharactersToColumnUnits(value);
				columnWidths.SetDefaultValue(width);
				hasCustomColumnWidth = true;
				OnSheetChanged((SheetChangeKind)3);
			}
		}
	}

	public ITab Tab => this;
	public SheetType Type => GetSheetKind();

	/// <summary>
	/// Used ranges are refreshed on every read, but the returned object is created once from
	/// dimension and then reused.
	/// </summary>
	public IRange UsedRange
	{
		get
		{
			cjl();
			RefreshUsedRanges();
			if (sharedRangeBackup != null)
			{
				return sharedRangeBackup;
			}
			return sharedRangeBackup = new CellRange(this, dimension);
		}
	}

	/// <summary>
	/// Unlike UsedRange, builds a new range from storedRange on every call.
	/// </summary>
	internal IRange GetUsedRangeInternal()
	{
		RefreshUsedRanges();
		return new CellRange(this, storedRange);
	}

	/// <summary>
	/// Making the sheet visible also selects it. Hiding, whether Hidden or VeryHidden, needs at
	/// least one other visible sheet and throws otherwise; unknown values throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public SheetVisibility Visible
	{
		get
		{
			return visibility;
		}
		set
		{
			cjl();
			if (visibility == value)
			{
				return;
			}

			ckd.CheckStructureProtection();
			switch (value)
			{
			case SheetVisibility.Visible:
			{
				visibility = value;
				Select();
				OnSheetChanged((SheetChangeKind)4);
				break;
			}
			case SheetVisibility.Hidden:
			case SheetVisibility.VeryHidden:
			{
				for (int i = 0; i != ckd.GetSheetCountInternal(); i++)
				{
					Worksheet sheet = ckd.GetSheet(i);
					if (sheet != this && sheet.Visible == SheetVisibility.Visible)
					{
						visibility = value;
						ckd.OnSheetHidden();
						ckd.EnsureVisibleActiveSheets();
						OnSheetChanged((SheetChangeKind)4);
						return;
					}
				}
				throw new InvalidOperationException("Unable to hide the last visible sheet.");
			}
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
	}

	public IVPageBreaks VPageBreaks => dataValidations;
	internal PageBreakCollection GetVPageBreaks() => dataValidations;

	SpreadsheetGear.IWorksheetWindowInfo SpreadsheetGear.IWorksheet.WindowInfo => activeSelection;
	internal ActiveCellState GetWindowInfo() => activeSelection;

	SpreadsheetGear.IWorkbook SpreadsheetGear.ISheet.Workbook => ckd;
	internal Workbook GetWorkbook() => ckd;
	SpreadsheetGear.IWorkbookSet SpreadsheetGear.ISheet.WorkbookSet => ckb;
	internal 꼖 GetWorkbookSet() => ckb;

	#endregion

	internal CommentCollection GetDrawingLayer() => comments;

	/// <summary>
	/// Whether every cell of area, which lies wholly in the validation entry, passes its rule.
	/// </summary>
	internal bool AreaPassesValidation(GridRect area, CommentCollection.ChartEntry entry)
	{
		// Scans column by column and stops at the first cell that fails.
		for (int column = area.MinColumn; column <= area.MaxColumn; column++)
		{
			CellColumn cells = GetColumn(column);
			for (int row = area.MinRow; row <= area.MaxRow; row++)
			{
				if (!entry.IsValid(cells, row))
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Row sets are told apart from column sets by their maximum index and checked against
	/// different protection flags. Bit 16 is cleared on the neighbour after last or before first,
	/// within bounds. Each run met from first onward is clipped to last; runs sharing a bit with
	/// 0x17 are rewritten through UpdateRange and their flags gathered in combined. A run 5-20 with
	/// last 10 is clipped to 10, and index 11 ends the loop.
	/// </summary>
	public void ResetBlockFlags(ref BlockSet blocks, int first, int last, bool after)
	{
		cjl();
		CheckProtection((SheetProtectionFlags)(IsRowSet(ref blocks) ? 4u : 2u));
		if (after)
		{
			if (last < blocks.GetMaxIndex())
			{
				blocks.SetOrClearBits(last + 1, last + 1, 16, false);
			}
		}
		else if (first > 0)
		{
			blocks.SetOrClearBits(first - 1, first - 1, 16, false);
		}
		int combined = 0;
		int index = first;
		do
		{
			blocks.FindRun(index, out int start, out int end, out int flags);
			if (end > last)
			{
				end = last;
			}

			if ((flags & 0x17) != 0)
			{
				combined |= flags;
				blocks.UpdateRange(index, end, -32, 0);
			}
			index = end + 1;
		}
		while (index <= last);
		// A refresh runs only when bit 8 was set in some rewritten run.
		if ((combined & 8) != 0)
		{
			if (IsRowSet(ref blocks))
			{
				RefreshFiltersIfNeeded();
			}
			else
			{
				RefreshIfPending();
			}
		}
	}

	/// <summary>
	/// Only the row set reaches 1048575, the last row index of the grid.
	/// </summary>
	private static bool IsRowSet(ref BlockSet blocks)
	{
		return blocks.GetMaxIndex() == 1048575;
	}

	#endregion

	public void Delete()
	{
		cjl();
		Workbook workbook = ckd;
		workbook.CheckStructureProtection();
		workbook.NotifyChanging(WorkbookChangingKind.Sheets);
		workbook.RemoveSheets(Index, Index);
		workbook.EnsureVisibleActiveSheets();
		workbook.NotifyEdited((WorkbookChangeKind)0);
	}

	/// <summary>
	/// Does nothing when the target is this sheet. When this sheet lies after the target the
	/// destination is one past it: with this sheet at 4 and the target at 1, index becomes 2.
	/// </summary>
	public ISheet MoveAfter(ISheet sheet)
	{
		cjl();
		this.CheckSameWorkbook(sheet, "Move sheet");
		ckd.CheckStructureProtection();
		int index = sheet.Index;
		if (index != Index)
		{
			ckd.NotifyChanging(WorkbookChangingKind.Sheets);
			if (Index > sheet.Index)
			{
				index++;
			}

			ckd.MoveSheet(this, index);
			ckd.NotifyEdited((WorkbookChangeKind)0);
		}
		return Workbook.SheetCollection.GetSheetInterface(this);
	}

	/// <summary>
	/// When this sheet lies before the target the destination drops by one: with this sheet at 1
	/// and the target at 4, index becomes 3.
	/// </summary>
	public ISheet MoveBefore(ISheet sheet)
	{
		cjl();
		this.CheckSameWorkbook(sheet, "Move sheet");
		ckd.CheckStructureProtection();
		int index = sheet.Index;
		if (index != Index)
		{
			ckd.NotifyChanging(WorkbookChangingKind.Sheets);
			if (Index < sheet.Index)
			{
				index--;
			}

			ckd.MoveSheet(this, index);
			ckd.NotifyEdited((WorkbookChangeKind)0);
		}
		return Workbook.SheetCollection.GetSheetInterface(this);
	}

	public void Select()
	{
		cjl();
		ckd.SetActiveSheet(this);
	}

	#region Color

	/// <summary>
	/// Like the other tab colour setters, raises the change only when the new colour differs from
	/// the stored one.
	/// </summary>
	SpreadsheetGear.Color ITab.Color
	{
		get
		{
			cjl();
			return tabColor.GetDisplayColor(ckd, false);
		}
		set
		{
			cjl();
			ColorSpec color = ColorSpec.FromColor(value, false);
			if (ColorSpec.AreDifferent(tabColor, color))
			{
				tabColor = color;
				OnSheetChanged((SheetChangeKind)2);
			}
		}
	}

	int ITab.ColorIndex
	{
		get
		{
			cjl();
			return ColorIndexConverter.FromFileIndex(tabColor.GetFilePaletteIndex(ckd, false));
		}
		set
		{
			cjl();
			ColorSpec color = ColorSpec.FromBackgroundColorIndex(value);
			if (ColorSpec.AreDifferent(tabColor, color))
			{
				tabColor = color;
				OnSheetChanged((SheetChangeKind)2);
			}
		}
	}

	SpreadsheetGear.Themes.ColorSchemeIndex ITab.ThemeColor
	{
		get
		{
			cjl();
			return tabColor.GetSchemeIndex();
		}
		set
		{
			cjl();
			ColorSpec color = ColorSpec.FromTheme(value, tabColor.GetScaledTint());
			if (ColorSpec.AreDifferent(color, tabColor))
			{
				tabColor = color;
				OnSheetChanged((SheetChangeKind)2);
			}
		}
	}

	/// <summary>
	/// Ignored unless the tab colour is a theme colour; the value is scaled before the theme colour
	/// is rebuilt.
	/// </summary>
	double ITab.TintAndShade
	{
		get
		{
			cjl();
			return tabColor.GetTint();
		}
		set
		{
			cjl();
			if (tabColor.GetKind() == ColorSpec.ColorKind.Theme)
			{
				ColorSpec color = ColorSpec.FromTheme(tabColor.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value));
				if (ColorSpec.AreDifferent(tabColor, color))
				{
					tabColor = color;
					OnSheetChanged((SheetChangeKind)2);
				}
			}
		}
	}

	internal ColorSpec GetTabColor() => tabColor;

	ColorSpec ITabColorOwner.GetSheetTabColor()
	{
		cjl();
		return tabColor;
	}

	void ITabColorOwner.SetSheetTabColor(ColorSpec color)
	{
		cjl();
		if (ColorSpec.AreDifferent(tabColor, color))
		{
			tabColor = color;
			OnSheetChanged((SheetChangeKind)2);
		}
	}
	#endregion

	IValue IValues.this[int row, int column] => base.GetValue(row, column);

	#region IValues

	/// <summary>
	/// column2 is clamped to the last stored column, since later columns hold no numbers.
	/// </summary>
	void IValues.ForEachNumber(int row1, int column1, int row2, int column2, Action<double> action)
	{
		if (column2 + 1 > ckf.Length)
		{
			column2 = ckf.Length - 1;
		}

		while (column1 <= column2)
		{
			ckf[column1++].ForEachNumber(row1, row2, action);
		}
	}
	/// <summary>
	/// An empty cell is left alone and raises no change.
	/// </summary>
	void IValues.Clear(int row, int column)
	{
		if (column < ckf.Length)
		{
			CellColumn cells = ckf[column];
			if (cells.IsOccupied(row))
			{
				cells.ClearRows(row, 1, true);
				MarkColumnChanged(column, false);
				OnCellChanged(row, column, false);
			}
		}
	}

	/// <summary>
	/// Clears an occupied cell and marks its column changed, as an empty text value does; an
	/// empty cell is left as it is.
	/// </summary>
	internal void ClearCell(int row, int column)
	{
		if (column < ckf.Length)
		{
			CellColumn cells = ckf[column];
			if (cells.IsOccupied(row))
			{
				cells.ClearRows(row, 1, true);
				MarkColumnChanged(column, false);
			}
		}
	}

	bool IValues.IsValidNumber(double number)
	{
		return global::MathUtil.IsNormalOrZero(ref number);
	}
	void IValues.SetError(int row, int column, ValueError error)
	{
		base.SetError(row, column, error);
		MarkColumnChanged(column, false);
		OnCellChanged(row, column, false);
	}

	private void SetFormulaCell(int row, int column, FormulaCore.Formula2 formula)
	{
		base.EnsureColumns(column)[column].SetFormula(row, formula, true);
	}
	/// <summary>
	/// EndParse runs only after a formula was parsed and stored.
	/// </summary>
	private bool TryParseFormula(ref TextCursor cursor, int row, int column, ReferenceStyle referenceStyle)
	{
		FormulaCore.Formula2 formula = base.GetCalcEngine().Parse(ref cursor, this, row, column, FormulaScope.Cell, referenceStyle, this, (CalcEngine.FormulaParser.ExecState)2, false, false, true, false);
		if (formula == null)
		{
			return false;
		}
		SetFormulaCell(row, column, formula);
		base.GetCalcEngine().EndParse();
		return true;
	}
	/// <summary>
	/// Reads ckb.formulaBuffer, so the caller must fill it first; one leading '=' is skipped and a
	/// parse failure throws.
	/// </summary>
	private void ParseFormulaCell(int row, int column)
	{
		TextCursor cursor = new TextCursor(cjn(), ckb.formulaBuffer);
		cursor.Skip('=');
		if (!TryParseFormula(ref cursor, row, column, ckb.GetReferenceStyle()))
		{
			throw new ArgumentException("Invalid cell formula.");
		}
		// Formula writes pass true to MarkColumnChanged, while the value setters pass false.
		MarkColumnChanged(column, true);
		OnCellChanged(row, column, false);
	}
	void IValues.SetFormula(int row, int column, string formula)
	{
		ckb.formulaBuffer.SetText(formula);
		ParseFormulaCell(row, column);
	}
	void IValues.SetFormula(int row, int column, StringBuilder formula)
	{
		ckb.formulaBuffer.SetText(formula);
		ParseFormulaCell(row, column);
	}
	void IValues.SetLogical(int row, int column, bool value)
	{
		base.SetLogical(row, column, value);
		MarkColumnChanged(column, false);
		OnCellChanged(row, column, false);
	}
	void IValues.SetNumber(int row, int column, double value)
	{
		base.SetNumber(row, column, value, true);
		MarkColumnChanged(column, false);
		OnCellChanged(row, column, false);
	}

	internal void ResetDrawings()
	{
		chartDrawing?.DetachAll();
		comments.InvalidateCaches();
	}

	void IValues.SetText(int row, int column, string text)
	{
		ckb.formulaBuffer.SetText(text);
		SetTextCell(row, column, ref ckb.formulaBuffer);
		MarkColumnChanged(column, false);
		OnCellChanged(row, column, false);
	}

	/// <summary>
	/// The text is added to the workbook's GetExternalLinksInternal list and the cell stores the
	/// result of that Add.
	/// </summary>
	private void SetTextCell(int row, int column, ref EscapedNameBuffer text)
	{
		base.SetSharedText(row, column, ckd.GetExternalLinksInternal().Add(ref text));
	}

	void IValues.SetText(int row, int column, StringBuilder text)
	{
		ckb.formulaBuffer.SetText(text);
		base.SetSharedText(row, column, ckd.GetExternalLinksInternal().Add(ref ckb.formulaBuffer));
		MarkColumnChanged(column, false);
		OnCellChanged(row, column, false);
	}

	/// <summary>
	/// NaN and infinities fail, since their magnitude does not compare at or below double.MaxValue.
	/// Values below the smallest normal double are flushed to zero and accepted, so 1e-310 becomes
	/// 0 and the call returns true.
	/// </summary>
	bool IValues.ValidateNumber(ref double number)
	{
		double magnitude = Math.Abs(number);
		if (magnitude <= double.MaxValue)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				return true;
			}
			number = 0.0;
			return true;
		}
		return false;
	}
	#endregion
}
