/*
 * Keeps one worksheet's sheet-level state: protection flags and password, the selection mode,
 * per-window active-cell states, the row and column flag, width and format stores, merged areas,
 * and the formatting rules resolved through borderResolver. The constructor fills these stores
 * with their defaults, and resetState and disposeState release them again. Most members delegate
 * to those objects or to the workbook set (ckb), the workbook (ckd) and the column array (ckf).
 * Clearing methods run in a fixed order: merges, then row-height flags, then column, row and cell
 * formats. CopyFrom copies another sheet between the source workbook's BeginCopy and EndCopy, and
 * does its renaming between RegisterSheet and NotifySheetRenamed.
 */
using System;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	/// <summary>
	/// Creates the password holder only when the field is still null and text has at least one
	/// character. For null or "" it returns the current field, which may be null, so callers must
	/// handle a null result.
	/// </summary>
	internal ProtectionPassword GetAutoFilter2(string text)
	{
		if (autoFilter2 == null && text != null && text.Length != 0)
		{
			autoFilter2 = new ProtectionPassword(ckb);
		}
		return autoFilter2;
	}

	/// <summary>
	/// Unlike GetAutoFilter2, this never returns null: a missing holder is created on the sheet's
	/// workbook set.
	/// </summary>
	internal ProtectionPassword EnsureAutoFilter2()
	{
		if (autoFilter2 == null)
		{
			autoFilter2 = new ProtectionPassword(ckb);
		}
		return autoFilter2;
	}

	SpreadsheetGear.EnableSelection SpreadsheetGear.IWorksheet.EnableSelection
	{
		get
		{
			return enableSelection;
		}
		set
		{
			// The lock is verified before the comparison, even when the value does not change.
			lockWorkbook();
			// An unchanged value returns here, so no listener or sheet-change event fires.
			if (enableSelection != value)
			{
				enableSelection = value;
				// Listeners and the sheet-change event are reached only while contents are
				// protected; on an unprotected sheet the new value is just stored.
				if (this.GetProtectContents())
				{
					this.NotifyListeners(); // V1 쳃() (V0 뼊(): every window restricts its selection)
					this.OnSheetChanged(default(SheetChangeKind));
				}
			}
		}
	}

	/// <summary>
	/// Raw accessors with no lock check and no notifications; CopyFrom uses them to carry the value
	/// across.
	/// </summary>
	internal SpreadsheetGear.EnableSelection getEnableSelection()
	{
		return enableSelection;
	}

	internal void setEnableSelection(SpreadsheetGear.EnableSelection value)
	{
		enableSelection = value;
	}

	SpreadsheetGear.IProtection SpreadsheetGear.IWorksheet.Protection
	{
		get
		{
			// The interface and getProtection hand out the same WorksheetProtection object, so
			// changes made through either one are seen by both.
			return evalContext;
		}
	}

	internal WorksheetProtection getProtection()
	{
		return evalContext;
	}

	/// <summary>
	/// The set's lock check; then
	/// throws once the sheet's workbook is closed.
	/// </summary>
	internal void cjl()
	{
		ckb.VerifyLock();
		ckd.EnsureWorkbookOpen();
	}

	/// <summary>The workbook set's locale (V0 sg__.7.cs 삋 reads it through the workbook).</summary>
	internal WorkbookCulture cjn()
	{
		return ckb.GetLocale();
	}

	bool SpreadsheetGear.IWorksheet.ProtectionMode
	{
		get
		{
			// ProtectionMode is read and written only as the UserInterfaceOnly bit of the
			// protection object.
			return getProtection().HasAny(SheetProtectionFlags.UserInterfaceOnly);
		}
		set
		{
			getProtection().SetFlag(value, SheetProtectionFlags.UserInterfaceOnly, true);
		}
	}

	/// <summary>
	/// Is true when any of the flags is set, counting overrides. IsAllowed instead needs all of the
	/// flags and reads no overrides.
	/// </summary>
	internal bool IsProtected(SheetProtectionFlags flags)
	{
		return evalContext.HasAnyIncludingOverrides(flags);
	}

	internal bool IsAllowed(SheetProtectionFlags flags)
	{
		return evalContext.HasAll(flags);
	}

	/// <summary>
	/// PrepareRangeChange passes entireRows when the range spans columns 0 to 16383 and
	/// entireColumns when it spans rows 0 to 1048575. Each false argument ANDs a fixed mask into
	/// flags, so the bits it removes cannot count toward the result.
	/// </summary>
	internal bool IsProtected(SheetProtectionFlags flags, bool entireRows, bool entireColumns)
	{
		if (!entireRows)
		{
			flags &= (SheetProtectionFlags)4294967147u;
		}
		if (!entireColumns)
		{
			flags &= (SheetProtectionFlags)4294967221u;
		}
		return evalContext.HasAnyIncludingOverrides(flags);
	}

	public void Protect(string password, bool protectDrawingObjects, bool protectContents, bool protectScenarios, bool userInterfaceOnly, bool allowFormattingCells, bool allowFormattingColumns, bool allowFormattingRows, bool allowInsertingColumns, bool allowInsertingRows, bool allowInsertingHyperlinks, bool allowDeletingColumns, bool allowDeletingRows, bool allowSorting, bool allowFiltering, bool allowUsingPivotTables)
	{
		// Options start from SheetProtectionFlags.None, and each true argument ORs in its own flag. Arguments set to
		// false add nothing.
		SheetProtectionFlags protectMask = (SheetProtectionFlags)4026533887u;
		SheetProtectionFlags options = SheetProtectionFlags.None;
		AddFlag(SheetProtectionFlags.ProtectDrawingObjects, protectDrawingObjects, ref options);
		AddFlag(SheetProtectionFlags.ProtectContents, protectContents, ref options);
		AddFlag(SheetProtectionFlags.ProtectScenarios, protectScenarios, ref options);
		AddFlag(SheetProtectionFlags.UserInterfaceOnly, userInterfaceOnly, ref options);
		AddFlag(SheetProtectionFlags.AllowFormatCells, allowFormattingCells, ref options);
		AddFlag(SheetProtectionFlags.AllowFormatColumns, allowFormattingColumns, ref options);
		AddFlag(SheetProtectionFlags.AllowFormatRows, allowFormattingRows, ref options);
		AddFlag(SheetProtectionFlags.AllowInsertColumns, allowInsertingColumns, ref options);
		AddFlag(SheetProtectionFlags.AllowInsertRows, allowInsertingRows, ref options);
		AddFlag(SheetProtectionFlags.AllowInsertHyperlinks, allowInsertingHyperlinks, ref options);
		AddFlag(SheetProtectionFlags.AllowDeleteColumns, allowDeletingColumns, ref options);
		AddFlag(SheetProtectionFlags.AllowDeleteRows, allowDeletingRows, ref options);
		AddFlag(SheetProtectionFlags.AllowSort, allowSorting, ref options);
		AddFlag(SheetProtectionFlags.AllowFilter, allowFiltering, ref options);
		AddFlag(SheetProtectionFlags.AllowPivotTables, allowUsingPivotTables, ref options);
		// Protect and Unprotect both go through Update. Here it gets a fixed mask plus the
		// collected options and true for both trailing arguments; Unprotect passes the
		// ProtectionBits mask, None and false.
		getProtection().Update(password, protectMask, options, true, true);
	}

	private static void AddFlag(SheetProtectionFlags flag, bool enabled, ref SheetProtectionFlags options)
	{
		if (enabled)
		{
			options = options | flag;
		}
	}

	public void Unprotect(string password)
	{
		// Runs first, so it reads the contents-protection state before Update is asked to set the
		// ProtectionBits to None.
		UpdateProtectionFlags();
		getProtection().Update(password, SheetProtectionFlags.ProtectionBits, SheetProtectionFlags.None, false, true);
	}

	/// <summary>
	/// Copies the drawing-objects flag into IsEnabled and the scenarios flag into IsVisible. When
	/// contents are not protected, both are left as they are.
	/// </summary>
	internal void UpdateProtectionFlags()
	{
		if (this.GetProtectContents())
		{
			getProtection().IsEnabled = this.GetProtectDrawingObjects();
			getProtection().IsVisible = this.GetProtectScenarios();
		}
	}

	/// <summary>
	/// Hands the password holder to the caller and clears the three protect flags. The caller must
	/// keep the old flag values and give them back to RestoreAutoFilter2.
	/// </summary>
	internal void DetachAutoFilter2(ref ProtectionPassword saved)
	{
		saved = autoFilter2;
		autoFilter2 = null;
		this.SetProtectContents(false);
		this.SetProtectDrawingObjects(false);
		this.SetProtectScenarios(false);
	}

	/// <summary>
	/// Undoes DetachAutoFilter2: first goes to contents, second to drawing objects, third to
	/// scenarios, and the saved holder is put back.
	/// </summary>
	internal void RestoreAutoFilter2(bool first, bool second, bool third, ProtectionPassword saved)
	{
		this.SetProtectContents(first);
		this.SetProtectDrawingObjects(second);
		this.SetProtectScenarios(third);
		autoFilter2 = saved;
	}

	/// <summary>
	/// Builds only the base table on the workbook set; every field keeps its default until
	/// something else fills it.
	/// </summary>
	private Worksheet(꼖 workbookSet)
		: base(workbookSet)
	{
	}

	internal Worksheet(Workbook workbook, int index)
		: base(workbook, (ChainGroup)workbook)
	{
		// Keeps the sheet's position. resetState sets it to -1.
		cachedRowIndex = index;
		cellBlocks = emptyRowStyles;
		columnFlags = default(BlockSet);
		// Column flags cover columns 0 to 16383, start at 0 and hold no explicit entries.
		columnFlags.Initialize(0, 16383, (BlockSet.FormatBlockEntry[])null);
		columnWidths = default(BlockSet);
		columnWidths.Initialize(2340, 16383, (BlockSet.FormatBlockEntry[])null);
		columnStyles = default(CellBlock);
		// Column formats default to the workbook's default format, while the row format store
		// below starts with a null default.
		columnStyles.InitializeStore(workbook.GetCellFormats(), workbook.GetDefaultFormat(), 16383);
		borderResolver = new RuleComparer(this);
		comments = new CommentCollection(this);
		autoCalc = true;
		formulaQueue = new SlotTable<EscapedNameBuffer>();
		// Slot 0 of the formula queue holds the shared scratch buffer from the start.
		formulaQueue.Add(EscapedNameBuffer.SharedScratch);
		horizontalBreaks = new PageBreakCollection(this, false);
		dirtyState = new Outline2(this);
		rowFlags = default(BlockSet);
		// Row flags cover rows 0 to 1048575 and start at 0.
		rowFlags.Initialize(0, 1048575, (BlockSet.FormatBlockEntry[])null);
		rowFlags.bjw = true;
		columnHeights = default(BlockSet);
		columnHeights.Initialize(255, 1048575, (BlockSet.FormatBlockEntry[])null);
		cellFormats = default(CellBlock);
		cellFormats.InitializeStore(workbook.GetCellFormats(), (CellFormat)null, 1048575);
		codeName = EscapedNameBuffer.SharedScratch;
		dataValidations = new PageBreakCollection(this, true);
		꼖.EnsureLicensed(typeof(Worksheet), default(ProductKind));
		evalContext = new WorksheetProtection(this);
		cellStore = new CellStore(this);
		listeners.Initialize();
		// The first window state is both registered and made active, so activeSelection is never
		// null once construction is done.
		listeners.Add(activeSelection = new ActiveCellState(this));
		// Adds window states until there is one per workbook window. This must come before
		// SetActiveWindowState, whose index must already exist in listeners.
		EnsureWindowStates();
		SetActiveWindowState(workbook.windowInfo.Index);
		tabColor = ColorSpec.eeg;
		((ChainGroup)this).뽔(CalcChain.emptyNodes, 0);
		cellRules = new Hyperlink.ConditionalRules(this);
		dirty = true;
		꼖.CheckLicense();
	}

	internal CellFormat defaultRange()
	{
		return columnStyles.GetDefaultFormat();
	}

	internal EscapedNameBuffer defaultStyleRef()
	{
		return codeName;
	}

	/// <summary>
	/// Refreshes the rules and registers all comments. Chart shapes are refreshed only when the
	/// collection exists.
	/// </summary>
	internal void refreshRowsAndCells()
	{
		borderResolver.RefreshAll();
		comments.RegisterAll();
		if (getChartShapes() != null)
		{
			getChartShapes().RefreshAll(); // V1 왦()
		}
	}

	internal void ResolveFont(int row, int column, ref FontRecord.FontFlags fontFlags, ref SpreadsheetGear.UnderlineStyle underline, ref SpreadsheetGear.Color color, ref bool hasColor, ref bool found)
	{
		// The Resolve methods pass their ref arguments straight to borderResolver, so callers see
		// found and the other outputs as that object leaves them.
		borderResolver.ResolveFont(row, column, ref fontFlags, ref underline, ref color, ref hasColor, ref found);
	}

	internal void ResolveFormat(int row, int column, ref NumberFormat format, ref bool found)
	{
		borderResolver.ResolveNumberFormat(row, column, ref format, ref found);
	}

	internal void ResolveInterior(int row, int column, ref SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color color, ref SpreadsheetGear.Color patternColor, ref Fill.GradientFill gradient, ref bool found)
	{
		borderResolver.ResolveFill(row, column, ref pattern, ref color, ref patternColor, ref gradient, ref found);
	}

	internal void ResolveBorders(int row, int column, ref CellDataBar borders, ref CellIconState borderColors, ref bool hasBorders, ref bool found)
	{
		borderResolver.ResolveDataBarAndIcon(row, column, ref borders, ref borderColors, ref hasBorders, ref found);
	}

	/// V1 name of ResolveFormat (the conditional number format), as V1 callers use it
	internal void 뽔(int row, int column, ref NumberFormat format, ref bool found)
	{
		ResolveFormat(row, column, ref format, ref found);
	}

	/// V1 name of ResolveBorders (the cell's data bar and icon), as V1 callers use it
	internal void 뽔(int row, int column, ref CellDataBar borders, ref CellIconState borderColors, ref bool hasBorders, ref bool found)
	{
		ResolveBorders(row, column, ref borders, ref borderColors, ref hasBorders, ref found);
	}

	internal void ApplyAreaOperation(ref GridRect area, RuleComparer.AreaOperation operation)
	{
		// Unpacks the rectangle's corners into the four-int overload.
		ApplyAreaOperation(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, operation);
	}

	internal void ApplyAreaOperation(int firstRow, int firstColumn, int lastRow, int lastColumn, RuleComparer.AreaOperation operation)
	{
		// This overload starts the operation with BeginOperation. The one below uses
		// PushOperation, which also yields a change record.
		borderResolver.BeginOperation(firstRow, firstColumn, lastRow, lastColumn, operation);
	}

	internal void ApplyAreaOperation(int firstRow, int firstColumn, int lastRow, int lastColumn, RuleComparer.AreaOperation operation, out RuleComparer.CellChange change)
	{
		borderResolver.PushOperation(firstRow, firstColumn, lastRow, lastColumn, operation, out change);
	}

	/// V1 name of ApplyAreaOperation with the change record, as V1 callers (WorksheetImpl AutoFitRows) use it
	internal void 뽔(int firstRow, int firstColumn, int lastRow, int lastColumn, RuleComparer.AreaOperation operation, out RuleComparer.CellChange change)
	{
		ApplyAreaOperation(firstRow, firstColumn, lastRow, lastColumn, operation, out change);
	}

	internal void resetFormatting()
	{
		// Ends the operation begun through ApplyAreaOperation.
		borderResolver.EndOperation();
	}

	internal bool HasAreaOperation(RuleComparer.AreaOperation operation)
	{
		return borderResolver.HasFlag(operation);
	}

	internal void CommitChange(ref RuleComparer.CellChange change)
	{
		// Hands a change record to RestoreState; records like this come from the PushOperation
		// overload.
		borderResolver.RestoreState(ref change);
	}

	internal RenderDevice getZoomState()
	{
		// Uses the active window's formula-display flag and zoom.
		return ComputeZoomState(activeSelection.GetDisplayFormulas(), activeSelection.Zoom);
	}

	internal RenderDevice ComputeZoomState(bool flag, int zoom)
	{
		// The workbook set gets the previous render device and returns the one to keep. The field
		// is overwritten, and the column default width follows it.
		columnWidths2 = ckb.GetRenderCache(columnWidths2, ckd, flag, zoom);
		ApplyZoomState(columnWidths2);
		return columnWidths2;
	}

	internal void ApplyZoomState(RenderDevice state)
	{
		// The standard width from the render device becomes the default only while no custom
		// column width is set, so an explicit default is never replaced.
		if (!hasCustomColumnWidth)
		{
			columnWidths.SetDefaultValue(state.GetStandardColumnWidth());
		}
	}

	internal RowFlags getRowStyles()
	{
		// Values are kept as ints; the ushort cast keeps only the low 16 bits, so a stored 0x10100
		// reads as 0x0100.
		return (RowFlags)(ushort)rowFlags.GetDefaultValue();
	}

	internal RowFlags GetRowFlags(int row)
	{
		return (RowFlags)(ushort)rowFlags.GetValueAt(row);
	}

	internal void SetRowFlags(int row, RowFlags flags)
	{
		rowFlags.SetValueAt(row, (int)(ushort)flags);
	}

	internal ColumnFlags getColumnStyles()
	{
		return (ColumnFlags)(ushort)columnFlags.GetDefaultValue();
	}

	internal ColumnFlags GetColumnFlags(int column)
	{
		return (ColumnFlags)(ushort)columnFlags.GetValueAt(column);
	}

	internal void lockWorkbook()
	{
		ckb.VerifyLock();
	}

	internal bool isSheetProtected()
	{
		// The protection word's high bits (SheetProtectionFlags.ProtectionBits, the ones Unprotect clears) mark a protected sheet.
		return evalContext.HasAny(SheetProtectionFlags.ProtectionBits);
	}

	internal WorkbookCulture getWorkbookHost()
	{
		return ckb.GetLocale();
	}

	internal long cachedHash()
	{
		// Zero means no id yet. The first call takes a fresh id from the workbook set and later
		// calls return it; resetState puts it back to zero.
		if (changeStamp != 0L)
		{
			return changeStamp;
		}
		return changeStamp = ckb.NextUniqueId();
	}

	private PageSetup2 objectsHost()
	{
		// The page setup object is created on first use, so callers never get null.
		if (pageSetupData != null)
		{
			return pageSetupData;
		}
		return pageSetupData = new PageSetup2(this);
	}

	/// <summary>
	/// Precision as displayed (V0 쁪()/빰(bool), btz): number cells and formula results are rounded
	/// to what their number format shows (CellColumn.FlushRange, 戅 number sets with notify,
	/// ArrayGuard flag 삾). The field keeps its first name, autoRecalc.
	/// </summary>
	internal bool getSuspended()
	{
		return autoRecalc;
	}

	internal void setSuspended(bool value)
	{
		// Cells are reset on every call, even when the value does not change.
		autoRecalc = value;
		this.ResetCells();
	}

	internal EscapedNameBuffer getDefaultStyle()
	{
		return formatKey;
	}

	internal ShapeFactory.ShapeImpl.ShapeCollection getChartShapes()
	{
		return chartDrawing;
	}

	internal ShapeFactory.ShapeImpl.ShapeCollection getChartShapesBackup()
	{
		return chartManager;
	}

	internal SpreadsheetGear.ISheet getSheetImpl()
	{
		// The adapter is chosen once and cached until resetState clears it. A later change of the
		// hidden flag (GetHidden: V1 짯(), V3 GetIsHidden, V0 삖) does not switch it.
		if (sheetAdapter != null)
		{
			return sheetAdapter;
		}
		// Starting from this means a visible sheet of any other type is its own adapter.
		sheetAdapter = this;
		// Chart sheets get a ChartSheetImpl over their chart and module sheets a ModuleSheetImpl.
		// Other sheets get a SheetStandIn only when they are hidden at the moment of the first
		// call.
		switch (((SpreadsheetGear.ISheet)this).Type)
		{
		case SpreadsheetGear.SheetType.Chart:
			sheetAdapter = new ChartSheetImpl(this, this.GetChart());
			break;
		case SpreadsheetGear.SheetType.VisualBasicModule:
			sheetAdapter = new ModuleSheetImpl(this);
			break;
		default:
			if (GetHidden())
			{
				sheetAdapter = new SheetStandIn(this);
			}
			break;
		}
		return sheetAdapter;
	}

	internal void MergeCells(GridRect area)
	{
		// A merged area is inserted into cellStore; no overlap check is made here (see
		// CheckNotMerged).
		cellStore.Insert(area);
	}

	private bool IsWindowState(ActiveCellState state)
	{
		// The state must sit at its own index in listeners, so a state that was removed, or moved
		// without renumbering, does not count.
		return state.Index < listeners.GetCount() && state == listeners.GetItem(state.Index);
	}

	private void EnsureWindowStates()
	{
		// Only adds states; a sheet with more states than the workbook has windows keeps the
		// extras.
		int count = ckd.WindowInfos.Count;
		while (count > listeners.GetCount())
		{
			AddWindowState();
		}
	}

	internal void removeWindowRange(int index, int activeIndex)
	{
		// Removal shifts later states down. Each one is renumbered to its new position, so with
		// states 0 to 3 and index 1, the old states 2 and 3 become 1 and 2.
		listeners.RemoveAt(index);
		for (int i = index; i < listeners.GetCount(); i++)
		{
			listeners.GetItem(i).SetOutlineLevel(i);
		}
		// activeIndex is read after the removal, so it must use the new positions.
		activeSelection = listeners.GetItem(activeIndex);
	}

	internal ActiveCellState GetWindowState(int index)
	{
		return listeners.GetItem(index);
	}

	internal void SetActiveWindowState(int index)
	{
		activeSelection = listeners.GetItem(index);
	}

	internal ActiveCellState AddWindowState()
	{
		// The new state's index is the count before it is added, which is its position in
		// listeners.
		int index = listeners.GetCount();
		ActiveCellState state = new ActiveCellState(this);
		state.SetOutlineLevel(index);
		listeners.Add(state);
		return state;
	}

	internal bool GetMergeArea(ref GridRect area)
	{
		// Looks up the merge only by the area's top-left cell. When a merge is found, area is
		// replaced by the merged rectangle.
		return cellStore.TryGetArea(area.MinRow, area.MinColumn, ref area);
	}

	internal void CopyNameTo(ref EscapedNameBuffer buffer)
	{
		// Appends the sheet name, which CompareName and CopyFrom also treat as formatKey.
		buffer.AppendText(ref formatKey);
	}

	internal void AutoFitRowsIfNeeded()
	{
		// Fits the whole sheet, rows 0 to 1048575, but only when a custom layout is set or the
		// drawing collection has pending changes.
		if (hasCustomLayout || (chartDrawing != null && chartDrawing.HasPendingChanges()))
		{
			AutoFitRows(0, 1048575);
		}
	}

	internal void AutoFitRows(int row, int lastRow)
	{
		// A dirty sheet fits nothing.
		if (IsDirty)
		{
			return;
		}
		do
		{
			int start;
			int end;
			int flags;
			// Each pass takes the run of equal row flags that holds row, and the next pass starts
			// after that run's end.
			rowFlags.FindRun(row, out start, out end, out flags);
			// Runs with any of the bits 0x128 set are skipped. With runs 0-9 (flags 0) and 10-19
			// (flags 0x20), rows 0-9 are fitted and rows 10-19 are not.
			if (((ushort)flags & 0x128) == 0)
			{
				// The upper row is clamped to lastRow so a run reaching past the range is fitted
				// only up to lastRow.
				this.AutoFitRows(row, Math.Min(lastRow, end), end);
			}
			row = end + 1;
		}
		while (row <= lastRow);
	}

	internal void CheckNotMerged(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Any overlap with a merged area throws, not only full containment.
		if (cellStore.Intersects(firstRow, firstColumn, lastRow, lastColumn))
		{
			throw new InvalidOperationException("Unable to perform operation on merged cells.");
		}
	}

	internal bool HasUniformColumnStyle(CellFormat style)
	{
		// The column default must match first; after that each explicit column entry must match
		// too.
		if (columnStyles.GetDefaultFormat() != style)
		{
			return false;
		}
		for (int i = 0; i < columnStyles.GetCount(); i++)
		{
			if (columnStyles.GetEntries()[columnStyles.숨(i)].GetFormat() != style)
			{
				return false;
			}
		}
		return true;
	}

	internal bool HasLockedCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Each column is walked run by run: NextFormatChange moves row to the next format change,
		// so only one cell per run is read. The method returns at the first locked cell.
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			int row = firstRow;
			do
			{
				if (this.GetFormat(row, column).Locked())
				{
					return true;
				}
				this.NextFormatChange(ref row, column);
			}
			while (row <= lastRow);
		}
		return false;
	}

	internal CopyFlags PrepareRangeChange(bool notifyEdges, bool notifyAll, bool collectFlags, bool checkProtection, SheetProtectionFlags flags, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		ArrayFormulaCheck check = new ArrayFormulaCheck();
		check.firstRow = firstRow;
		check.firstColumn = firstColumn;
		check.lastRow = lastRow;
		check.lastColumn = lastColumn;
		// Throws only when all four hold: the check is asked for, contents are protected, none of
		// the flags counts after the whole-row and whole-column masking, and the range has a
		// locked cell.
		if (checkProtection && this.GetProtectContents() && !IsProtected(flags, check.lastColumn == 16383 & check.firstColumn == 0, check.lastRow == 1048575 & check.firstRow == 0) && HasLockedCells(check.firstRow, check.firstColumn, check.lastRow, check.lastColumn))
		{
			throw new InvalidOperationException(getWorkbookHost().RangeLockedOnProtectedSheet);
		}
		// Merge flags are collected only when asked for; otherwise the result is 0.
		CopyFlags result = (CopyFlags)(collectFlags ? (int)cellStore.GetMergeFlags(check.firstRow, check.firstColumn, check.lastRow, check.lastColumn) : 0);
		// Formulas are visited only when a notify option is set and formats have changed or a full
		// recalc is pending.
		if ((notifyEdges | notifyAll) & (formatsChanged | fullRecalcPending))
		{
			// Columns past ckf have no cells, so the visit stops at the last existing column.
			int last = Math.Min(check.lastColumn, ckf.Length - 1);
			int first = check.firstColumn;
			if (first <= last)
			{
				if (notifyAll)
				{
					for (int i = first; i <= last; i++)
					{
						NotifyColumnRows(ckf[i], check.firstRow, check.lastRow);
					}
				}
				else
				{
					// Only the range's border is visited. For rows 5-9 and columns 2-4, columns 2
					// and 4 are visited on rows 5-9 and column 3 only on rows 5 and 9.
					CellVisitor callback = new CellVisitor(check.Verify);
					// A range starting at column 0 has no left neighbour, so its first column is
					// not visited in full.
					if (first != 0)
					{
						NotifyColumnRows(ckf[first], check.firstRow, check.lastRow, callback);
						first++;
					}
					// The right column is visited in full only when it was not clamped to ckf and
					// is not column 16383.
					if (first <= last && last == check.lastColumn && last < 16383)
					{
						NotifyColumnRows(ckf[last], check.firstRow, check.lastRow, callback);
						last--;
					}
					for (int j = first; j <= last; j++)
					{
						CellColumn column = ckf[j];
						NotifyColumnRows(column, check.firstRow, check.firstRow, callback);
						// A one-row range visits that row once.
						if (check.lastRow > check.firstRow)
						{
							NotifyColumnRows(column, check.lastRow, check.lastRow, callback);
						}
					}
				}
			}
		}
		return result;
	}

	private static void CheckArrayFormula(꼖 workbookSet, ref ArrayGuard guard)
	{
		// Throws when the guard's formula test succeeds for the workbook set.
		if (guard.TestFormula(workbookSet))
		{
			throw new InvalidOperationException("Operation is invalid for array formulas or data tables.");
		}
	}

	private static void NotifyColumnRows(CellColumn column, int firstRow, int lastRow)
	{
		// This overload uses the shared default callback; the one below takes the caller's
		// callback.
		column.VisitFormulas(firstRow, lastRow, defaultCallback); // V1 뽔(int, int, CellVisitor) (guess)
	}

	private static void NotifyColumnRows(CellColumn column, int firstRow, int lastRow, CellVisitor callback)
	{
		column.VisitFormulas(firstRow, lastRow, callback);
	}

	internal void CheckSameWorkbook(SpreadsheetGear.ISheet sheet, string operation)
	{
		if (sheet.Workbook != ckd)
		{
			// The operation name opens the message, as in "Copy cannot be performed on multiple
			// workbooks."
			throw new InvalidOperationException(operation + " cannot be performed on multiple workbooks.");
		}
	}

	internal void RemoveCellAt(int row, int column)
	{
		// Columns at or past ckf's length have no cells, so nothing happens there.
		if (column < ckf.Length)
		{
			CellColumn cells = ckf[column];
			// The column is marked changed only when a cell was actually there.
			if (cells.IsOccupied(row))
			{
				cells.ClearRows(row, 1, true);
				this.MarkColumnChanged(column, false);
			}
		}
	}

	internal void ClearAll()
	{
		// Contents and rules go first. Formats, row-height flags and merges are then cleared over
		// the whole sheet with every option on.
		ClearRangeContents(0, 0, 1048575, 16383, true);
		ClearCellsInternal(0, 0, 1048575, 16383, true, true, true, true, true);
		borderResolver.Clear();
		comments.ClearAll(this);
		if (autoFilter != null)
		{
			// The false argument is passed to RemoveAutoFilter as it stands.
			this.RemoveAutoFilter(false);
		}
		DisposeRangeNodes();
		if (chartDrawing != null)
		{
			// Shapes are released before the reference is dropped, unlike clearChartShapes, which
			// drops it without ReleaseAll.
			chartDrawing.ReleaseAll(false);
			chartDrawing = null;
		}
	}

	internal void refreshChartShapes()
	{
		if (chartDrawing != null)
		{
			// Used ranges are refreshed before the pending layout is applied.
			this.RefreshUsedRanges();
			chartDrawing.ApplyPendingLayout(); // V1 쟐()
		}
	}

	internal void clearChartShapes()
	{
		if (chartDrawing != null)
		{
			chartDrawing = null;
		}
	}

	internal void clearChartShapesBackup()
	{
		if (chartManager != null)
		{
			chartManager = null;
		}
	}

	internal void resetState()
	{
		// Drops nearly every store and helper, and builds new rule and comment objects. Because
		// sheetAdapter and changeStamp are cleared, getSheetImpl and cachedHash work their values
		// out again on the next call.
		cachedRowIndex = -1;
		columnWidths2 = null;
		cellBlocks = null;
		columnFlags = default(BlockSet);
		columnWidths = default(BlockSet);
		columnStyles = default(CellBlock);
		borderResolver = new RuleComparer(this);
		comments = new CommentCollection(this);
		horizontalBreaks = null;
		changeStamp = 0L;
		formatKey = EscapedNameBuffer.SharedScratch;
		dirtyState = null;
		rowFlags = default(BlockSet);
		columnHeights = default(BlockSet);
		cellFormats = default(CellBlock);
		codeName = EscapedNameBuffer.SharedScratch;
		dataValidations = null;
		activeSelection = null;
		cellStore = null;
		listeners = default(StructList<ActiveCellState>);
		cellsRange = null;
		chartLink = null;
		chartDrawing = null;
		chartManager = null;
		sheetAdapter = null;
		pageSetupData = null;
		sharedRangeBackup = null;
		// The base table releases its cells last, after the sheet's own references are gone.
		base.ReleaseCells();
	}

	internal void UpdateRowHeightFlag(int row, int column)
	{
		// Nothing happens while recalculating; disposeState sets that flag before it tears things
		// down.
		if (Recalculating)
		{
			return;
		}
		RowFlags flags = (RowFlags)(ushort)rowFlags.GetValueAt(row);
		// Only rows carrying RowFlags.CustomFormat are handled.
		if ((flags & RowFlags.CustomFormat) == 0)
		{
			return;
		}
		ICommandManager handler = ckb.GetCommandManager();
		if (handler != null)
		{
			CellFormat style = this.GetFormat(row, column);
			// With a command manager, the flag is cleared and the height refitted only when the
			// cell wraps or rotates text; otherwise the row keeps its flag.
			if (style.WrapText() || style.HasTextRotation())
			{
				// The 0xFEFF mask keeps every low bit except 0x100.
				rowFlags.SetValueAt(row, (ushort)flags & 0xFEFF);
				handler.FitRowHeights(this, row, row);
			}
		}
		else
		{
			// With no command manager, the flag is cleared without any refit.
			rowFlags.SetValueAt(row, (ushort)flags & 0xFEFF);
		}
	}

	internal void ClearRowHeightFlags(int row, int lastRow)
	{
		// first starts past the last row and last before row 0, so first > last after the loop
		// means no run was cleared.
		int first = 1048576;
		int last = -1;
		do
		{
			int start;
			int end;
			int value;
			// The walk goes run by run. A flagged run is cleared from row to its end, clamped to
			// lastRow, so rows before row in that run keep the flag.
			rowFlags.FindRun(row, out start, out end, out value);
			RowFlags flags = (RowFlags)(ushort)value;
			if ((flags & RowFlags.CustomFormat) != 0)
			{
				if (end > lastRow)
				{
					end = lastRow;
				}
				rowFlags.FillRange(row, end, (ushort)flags & 0xFEFF);
				if (first > row)
				{
					first = row;
				}
				if (last < end)
				{
					last = end;
				}
			}
			row = end + 1;
		}
		while (row <= lastRow);
		// No flagged rows means no refit.
		if (first > last)
		{
			return;
		}
		ICommandManager handler = ckb.GetCommandManager();
		if (handler != null)
		{
			// A single refit covers the span from the lowest to the highest cleared row. With
			// flagged runs 10-19 and 50-59 that is rows 10 to 59, including the unflagged rows
			// between.
			handler.FitRowHeights(this, first, last);
		}
	}

	internal void ClearRangeContents(int firstRow, int firstColumn, int lastRow, int lastColumn, bool clearRules)
	{
		if (clearRules)
		{
			cellRules.RemoveInArea(firstRow, firstColumn, lastRow, lastColumn);
		}
		// Columns are marked changed using the caller's lastColumn, before it is clamped to the
		// existing columns.
		this.MarkColumnsChanged(firstColumn, lastColumn, false);
		CellColumn[] columns = ckf;
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}
		for (int i = firstColumn; i <= lastColumn; i++)
		{
			// Clears lastRow - firstRow + 1 rows starting at firstRow in each existing column.
			columns[i].ClearRows(firstRow, lastRow - firstRow + 1, true);
		}
	}

	internal void NotifyShapesOfRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		ShapeFactory.ShapeImpl.ShapeCollection shapes = chartDrawing;
		if (shapes != null)
		{
			// Only an existing drawing collection is told about the range.
			shapes.ShiftComments(firstRow, firstColumn, lastRow, lastColumn); // V1 쀉(4 ints)
		}
	}

	internal void UpdateRulesRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		borderResolver.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal void clearViews()
	{
		// Outline data is updated before the rules and used ranges are refreshed.
		dirtyState.Update(); // V1 삾(): the outline levels brought up to date (guess: Outline2's one uncalled no-argument member besides the lock check)
		borderResolver.RemoveRulesNeedingFormula();
		this.RefreshUsedRanges();
	}

	internal void InvalidateRules()
	{
		// The argument 1 is passed to MergeDuplicates as it stands.
		borderResolver.MergeDuplicates(1);
	}

	internal void AddRuleRange(CellRange range)
	{
		borderResolver.RemoveRange(range);
	}

	internal void ClearCommentsRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		comments.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal void ClearCellsInternal(int firstRow, int firstColumn, int lastRow, int lastColumn, bool clearRows, bool clearColumns, bool applyStyles, bool removeStyle, bool clearMerges)
	{
		if (clearMerges)
		{
			ClearMergedCells(firstRow, firstColumn, lastRow, lastColumn);
		}
		// Row-height flags are cleared even when no rows are being cleared.
		ClearRowHeightFlags(firstRow, lastRow);
		bool columnsChanged = false;
		// The target format is null when the style is being removed, and otherwise the workbook
		// default.
		CellFormat style = (removeStyle ? null : ckd.GetDefaultFormat());
		if (clearColumns)
		{
			// A full-width clear empties the column store and gives it the target format as its
			// default.
			if (firstColumn == 0 && lastColumn == 16383)
			{
				columnStyles.Clear();
				columnStyles.SetDefault(style);
			}
			else if (columnStyles.GetDefaultFormat() == style)
			{
				columnStyles.ResetRange(firstColumn, lastColumn);
			}
			else
			{
				columnsChanged = true;
				columnStyles.SetFormat(firstColumn, lastColumn, style);
			}
		}
		else
		{
			// Without clearing columns, they count as changed when the range has explicit entries
			// or the default is neither null nor the workbook default.
			columnsChanged = !columnStyles.IsAllDefault(firstColumn, lastColumn) || (columnStyles.GetDefaultFormat() != null && columnStyles.GetDefaultFormat() != ckd.GetDefaultFormat());
		}
		bool rowsChanged = false;
		if (clearRows)
		{
			// Row formats are reset to default unless columns changed. In that case rows get the
			// target format explicitly, so the column formats cannot show through.
			if (!columnsChanged)
			{
				cellFormats.ResetRange(firstRow, lastRow);
			}
			else
			{
				rowsChanged = true;
				cellFormats.SetFormat(firstRow, lastRow, style);
			}
		}
		else
		{
			rowsChanged = !cellFormats.IsAllDefault(firstRow, lastRow);
		}
		// When styles are not applied or nothing changed, only the per-cell blocks are reset,
		// within the columns that exist.
		if (!applyStyles || !(rowsChanged | columnsChanged))
		{
			if (lastColumn >= cellBlocks.Length)
			{
				lastColumn = cellBlocks.Length - 1;
			}
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				cellBlocks[i].ResetRange(firstRow, lastRow);
			}
			return;
		}
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			// Columns without a cell block are not reset; EnsureColumns below creates a block only
			// when one is needed.
			if (column < cellBlocks.Length)
			{
				cellBlocks[column].ResetRange(firstRow, lastRow);
			}
			if (rowsChanged)
			{
				int row = firstRow;
				do
				{
					CellFormat cellStyle = this.GetFormat(row, column);
					// GetRunEnd is treated as the first row after the run. With a run ending at 20
					// and lastRow 30, rows row to 19 get the format and the walk moves on to 20.
					int next = Math.Min(cellFormats.GetRunEnd(row), lastRow + 1);
					// Cells are written only where the resolved format differs (compared with !=),
					// so cells already in the target format keep no explicit entry.
					if (cellStyle != style)
					{
						this.EnsureColumns(column);
						cellBlocks[column].SetFormat(row, next - 1, style);
					}
					row = next;
				}
				while (row <= lastRow);
			}
			else if (!clearRows && columnStyles.GetFormat(column) != style)
			{
				this.EnsureColumns(column);
				cellBlocks[column].SetFormat(firstRow, lastRow, style);
			}
		}
	}

	internal void ClearMergedCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		cellStore.RemoveIntersecting(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal void ClearRuleArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		cellRules.RemoveInArea(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal void DisposeRangeNodes()
	{
		if (disposables != null)
		{
			// Only disposing a node can end the loop, so each Dispose must take its node out of
			// disposables.
			while (disposables.Count != 0)
			{
				disposables.First.Value.Dispose();
			}
		}
	}

	internal void disposeState()
	{
		// Setting Recalculating first makes UpdateRowHeightFlag return early during the teardown.
		Recalculating = true;
		CellColumn[] columns = ckf;
		foreach (CellColumn column in columns)
		{
			column.ReleaseSegments(); // V1 셳()
		}
		// The columns are replaced with the shared empty array after their segments are released.
		ckf = CellTable.emptyColumns;
		DisposeRangeNodes();
		if (chartDrawing != null)
		{
			chartDrawing.ReleaseAll(false);
			chartDrawing = null;
		}
		if (chartManager != null)
		{
			chartManager.ReleaseAll(false);
			chartManager = null;
		}
		borderResolver.Clear();
		comments.ClearAll(this);
		// resetState runs last, after the rules and comments are cleared, and builds new empty
		// ones.
		resetState();
	}

	internal int CompareName(EscapedNameBuffer name)
	{
		// Compares with the sheet name, ignoring case, under the workbook set's locale.
		return ckb.GetLocale().CompareIgnoreCase(ref formatKey, ref name);
	}

	/// <summary>The sheet holds data tables (their maker calls it): PrepareRangeChange checks edits against them, a copy calculates first.</summary>
	internal void markDirty()
	{
		fullRecalcPending = true;
	}

	/// <summary>V1 흞() (V0 뾯): the auto-filter's change notice calls it too (Worksheet.AutoFilter.cs NotifyChanged).</summary>
	internal void RefreshFiltersIfNeeded()
	{
		꼖 workbookSet = ckb;
		// & binds tighter than |, so this reads as filterDirty | (pending recalc & IsRecalcAllowed()).
		if (filterDirty | workbookSet.calcEngine.HasPendingRecalc() & workbookSet.IsRecalcAllowed())
		{
			// Marks every column, 0 to 16383, as changed.
			this.MarkColumnsChanged(0, 16383, false);
		}
	}

	private void RefreshIfPending()
	{
		// Only a pending refresh marks all columns changed.
		if (refreshPending)
		{
			this.MarkColumnsChanged(0, 16383, false);
		}
	}

	internal bool AdvanceChain(ref CalcEngine.CalcContext context, CellColumn column)
	{
		CalcChain nodes;
		// The chain is picked in this order: the current column's chain when the head column
		// matches, then this sheet's Primary when references point here, then the workbook's
		// Primary when its options are active, and last the owner's.
		if (context.ChainHead.GetColumn() == column)
		{
			nodes = ((ChannelCollection)context.ActiveReferences).GetOrCreate(context.Engine, context.CurrentColumn());
		}
		else if (context.ActiveReferences == this)
		{
			nodes = Primary;
		}
		else if (this.ckd == context.ActiveOptions)
		{
			nodes = this.ckd.Primary;
		}
		else
		{
			nodes = context.Owner.Primary;
		}
		if (context.activeChain == null)
		{
			// With no active chain, the pick is compared with the cursor's kind. Only a strictly
			// higher kind replaces it, using the head column, and pendingIndex starts again at 0.
			if ((int)nodes.GetKind() > (int)context.GetCursor().GetKind())
			{
				context.activeChain = nodes.FindCommon(context.GetCursor(), context.ChainHead.GetColumn());
				context.pendingIndex = 0;
				return true;
			}
		}
		else if ((int)nodes.GetKind() > (int)context.activeChain.GetKind())
		{
			context.activeChain = nodes.FindCommon(context.activeChain, (CellColumn)null);
			context.pendingIndex = 0;
			return true;
		}
		return false;
	}

	internal bool AdvanceChains(ref CalcEngine.CalcContext context, FormulaCore.Formula2 formula, FormulaCore.PrepareMode mode)
	{
		int endColumn = context.EndCol;
		if (context.ActiveReferences == this && context.CurrentColumn() >= context.StartCol && context.CurrentColumn() <= endColumn)
		{
			// A span over more than one column first tries the sheet-level chain, passing a null
			// column, and then the current column's chain.
			if ((endColumn > context.StartCol && AdvanceChain(ref context, null)) || AdvanceChain(ref context, ckf[context.CurrentColumn()]))
			{
				return true;
			}
		}
		else if (AdvanceChain(ref context, null))
		{
			return true;
		}
		// PrepareMode.삾 returns true here without the column scan.
		if (mode == FormulaCore.PrepareMode.삾)
		{
			return true;
		}
		// The scan stops at the last existing column.
		if (endColumn >= ckf.Length)
		{
			endColumn = ckf.Length - 1;
		}
		// As each column's scan (CheckDependencies): a nonzero mode returns at the first hit; mode
		// 0 records every column's hits, so a formula waits after the last link it depends on.
		bool found = false;
		for (int i = context.StartCol; i <= endColumn; i++)
		{
			if (ckf[i].CheckDependencies(ref context, formula, mode))
			{
				if (mode != FormulaCore.PrepareMode.뽔)
				{
					return true;
				}
				found = true;
			}
		}
		return found;
	}

	internal void InvalidateColumns(bool flag, int row, int firstColumn, int lastRow, int lastColumn)
	{
		// Pending cells are calculated only when some column in the range reports them.
		if (MarkColumnsDirty(flag, row, firstColumn, lastRow, lastColumn))
		{
			GetWorkbookSet().calcEngine.CalculatePending(false); // V1 셳(false): the marked cells are calculated (guess, as Worksheet.cs/_.15.cs call it)
		}
	}

	internal bool MarkColumnsDirty(bool flag, int row, int firstColumn, int lastRow, int lastColumn)
	{
		if (lastColumn > ckf.Length - 1)
		{
			lastColumn = ckf.Length - 1;
		}
		for (int i = firstColumn; i <= lastColumn; i++)
		{
			// Returns at the first column that reports pending cells. Columns past ckf are never
			// asked.
			if (ckf[i].HasPendingCells(flag, row, lastRow, false))
			{
				return true;
			}
		}
		return false;
	}

	internal void CopyFrom(Worksheet source)
	{
		// The source workbook stays in copy mode for the whole method; the finally block ends copy
		// mode even when an exception is thrown.
		source.ckd.BeginCopy();
		try
		{
			RangeChangeKind pasteMode = RangeChangeKind.뽔;
			hasCustomColumnWidth = source.hasCustomColumnWidth;
			// The default column width is copied before CopyRange, so copied widths are measured
			// against the same default.
			columnWidths.SetDefaultValue(source.columnWidths.GetDefaultValue());
			this.CopyRange(source, 0, 0, 1048575, 16383, 0, 0, 1048575, 16383, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, true, ref pasteMode, false, false, false, false, true);
			borderResolver.CopyFrom(source.borderResolver);
			comments.CopyFrom(source.comments);
			autoCalc = source.autoCalc;
			horizontalBreaks.CopyFrom(source.horizontalBreaks);
			SetHidden(source.GetHidden());
			// Starts the rename; NotifySheetRenamed ends it once formatKey holds the new name.
			RegisterSheet();
			EscapedNameBuffer name = ckb.addressBuffer;
			name.SetText(ref source.formatKey);
			// A copy within the same workbook, or a name already taken, gets a numbered suffix.
			if (ckd == source.ckd || ckd.FindSheetByName(name) != null)
			{
				int suffix = 2;
				while (true)
				{
					int length = name.CharCount();
					// An existing " (digits)" suffix is stripped first. Copying "Sales (2)" cuts
					// it to "Sales", tries "Sales (2)", which is taken, then settles on "Sales
					// (3)".
					if (length >= 3 && name.GetChar(length - 1) == ')' && char.IsDigit(name.GetChar(length - 2)))
					{
						for (int pos = length - 3; pos > 0; pos--)
						{
							char c = name.GetChar(pos);
							if (char.IsDigit(c))
							{
								continue;
							}
							if (c == '(' && name.GetChar(pos - 1) == ' ')
							{
								name.Resize(length = pos - 1);
								break;
							}
							break;
						}
					}
					name.식(" (");
					name.AppendInteger(suffix);
					name.삾(')');
					// The name is cut to 31 characters by removing characters from the end of the
					// base, so the suffix stays. A 30-character base plus " (2)" loses its last 3
					// base characters.
					int excess = name.CharCount() - 31;
					if (excess > 0)
					{
						name.RemoveRange(length - excess, excess);
					}
					if (ckd.FindSheetByName(name) == null)
					{
						break;
					}
					// Each retry starts again from the source name with the next number.
					name.SetText(ref source.formatKey);
					suffix++;
				}
			}
			if (source.autoFilter != null)
			{
				autoFilter = new AutoFilterImpl(this, source.autoFilter);
				autoFilterApplied = source.autoFilterApplied;
			}
			formatKey = new EscapedNameBuffer(ref name);
			NotifySheetRenamed();
			chartLink = null;
			dirtyState.CopyFrom(source.dirtyState);
			if (source.pageSetupData != null)
			{
				objectsHost().CopyFrom(source.pageSetupData);
			}
			autoRecalc = source.autoRecalc;
			// The source's password holder is rebuilt on this sheet's workbook set.
			autoFilter2 = ((source.autoFilter2 != null) ? new ProtectionPassword(ckb, source.autoFilter2) : null);
			evalContext.CopyFrom(source.getProtection());
			setEnableSelection(source.getEnableSelection());
			if (source.chartDrawing != null && source.chartDrawing.GetShapeCount() != 0)
			{
				chartDrawing = new ShapeFactory.ShapeImpl.ShapeCollection(this);
				chartDrawing.CopyFrom(source.chartDrawing);
			}
			if (source.chartManager != null && source.chartManager.GetShapeCount() != 0)
			{
				// The second shape collection is hosted by the page setup, which is created when
				// missing.
				chartManager = new ShapeFactory.ShapeImpl.ShapeCollection(objectsHost());
				chartManager.CopyFrom(source.chartManager);
			}
			isRightToLeft = source.isRightToLeft;
			showFormulas = source.showFormulas;
			visibility = source.visibility;
			dataValidations.CopyFrom(source.dataValidations);
			// Window states are copied pairwise only up to the smaller of the two counts.
			for (int i = 0; i < Math.Min(listeners.GetCount(), source.listeners.GetCount()); i++)
			{
				listeners.GetItem(i).CopyFrom(source.listeners.GetItem(i));
			}
			tabColor = source.tabColor;
		}
		finally
		{
			source.ckd.EndCopy();
		}
	}

	internal void RegisterSheet()
	{
		ckd.BeginSheetRename(this);
	}

	internal void NotifySheetRenamed()
	{
		ckd.EndSheetRename(this);
	}

	internal void RefreshDrawings(bool redraw)
	{
		if (chartDrawing == null)
		{
			return;
		}
		// Used ranges are refreshed only when redraw is asked for.
		if (redraw)
		{
			this.RefreshUsedRanges();
		}
		SpreadsheetGear.SheetType type = this.GetSheetKind();
		// Sheet kind 0 builds groups for the whole drawing collection. A chart sheet works only on
		// its last child shape's chart, and any other kind returns.
		if (type != 0)
		{
			if (type != SpreadsheetGear.SheetType.Chart)
			{
				return;
			}
			ShapeFactory.ShapeImpl.ChildShapeCollection shapes = chartDrawing.GetChildShapes();
			if (shapes == null)
			{
				return;
			}
			shapes.GetLast().ChartImpl.EnsureUserShapeGroups(redraw); // V1 쪤(): the chart sheet's chart shape, as GetChart() takes it
		}
		else
		{
			chartDrawing.EnsureGroupBuilder(redraw); // V1 삾(bool)
		}
	}

	internal void ApplyPendingLayout(bool redraw)
	{
		// Zero means no layout is pending.
		if (pageLayout == 0)
		{
			return;
		}
		if (this.IsPrimaryLayoutPending())
		{
			ResetComments(redraw);
		}
		if (this.IsSecondaryLayoutPending())
		{
			RefreshAutoFilter();
		}
		// Both pending parts are cleared only after both have been handled.
		pageLayout = 0;
	}

	internal bool HasWorkbook()
	{
		return ckd != null;
	}

	internal bool ContainsShape(SpreadsheetGear.Shapes.IShape shape)
	{
		return comments.IsDropDownShape(shape);
	}

	internal void OnShapeRemoved(ShapeFactory.ShapeImpl shape)
	{
		// Removing the comment drop-down shape rebuilds the drop-down without redrawing.
		if (comments.GetDropDownShape() == shape)
		{
			ResetComments(false);
		}
	}

	internal ShapeFactory.ShapeImpl GetCommentShape()
	{
		return comments.GetDropDownShape();
	}

	private void ResetComments(bool redraw)
	{
		// Also clears the primary pending flag, so ApplyPendingLayout is not needed for it
		// afterwards.
		comments.UpdateDropDown(redraw);
		ClearPrimaryLayoutPending(); // V1 얱()
	}

	private void RefreshAutoFilter()
	{
		if (autoFilter != null)
		{
			autoFilter.ShowButtons();
		}
		// The sheet is marked dirty up to the root even when there is no auto-filter.
		this.MarkDirtyToRoot();
	}
}
