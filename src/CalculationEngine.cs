internal sealed partial class CalcEngine : ChainGroup
{
	internal readonly FormulaCore.Formula2 EmptyArgument = new FormulaCore.BlankNode();

	internal readonly FormulaCore.ErrorValue[] ErrorValues = new FormulaCore.ErrorValue[7]
	{
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.Null),
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.Div0),
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.Value),
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.Ref),
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.Name),
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.Num),
		new FormulaCore.ErrorValue(SpreadsheetGear.ValueError.NA)
	};

	internal readonly FormulaCore.BoolValue FalseValue = new FormulaCore.BoolValue(false);

	internal readonly FormulaCore.BoolValue TrueValue = new FormulaCore.BoolValue(true);

	internal const bool NoFlag = false;

	internal const bool YesFlag = true;

	internal static bool SuppressAdjust;

	internal DependencyTracker Tracker;

	internal static System.Nullable<System.DateTime> FixedNow;

	internal static readonly OperandClass[] Templates;

	internal readonly 꼖 Host;

	internal readonly FormulaCore.IntegerLiteral ZeroValue = new FormulaCore.IntegerLiteral.Zero();

	internal readonly FormulaCore.BlankNode blankValue = new FormulaCore.BlankNode();

	internal CalcChain ColumnRange;

	internal CalcChain RootUnit;

	internal static FormulaCore.FunctionInfo[] FormatTables;

	internal static FormulaCore.FunctionInfo DefaultFormat;

	internal static FormulaCore.FunctionInfo.KernelQueue FormatKind;

	internal static FormulaCore.FunctionEntry.ResultFactory NumberStyle;

	internal readonly FormulaCore.Formula2[] cells;

	internal readonly CalcEngine.FormulaParser.OperatorInfo Context;

	internal PendingWork Position;

	internal CalcEngine.FormulaParser Scope;

	private ThreadSlot<CalcEngine.CompilerState> frameStack;

	private ThreadSlot<CalcEngine.CompilerState> frameQueue;

	private CalcEngine.CompilerState currentFrame;

	private CalcChain[] nodes = new CalcChain[1];

	private System.Func<int, System.Threading.Tasks.ParallelLoopState, CalcEngine.CompilerState, CalcEngine.CompilerState> parallelBody;

	private System.Func<int, System.Threading.Tasks.ParallelLoopState, CalcEngine.CompilerState, CalcEngine.CompilerState> parallelReduce;

	private static readonly CalcChainKind[] Passes;

	private CalcEngine.ChainPosition[] ranges = new CalcEngine.ChainPosition[1];

	internal int Iteration;

	private int dirtyCount;

	private int lastVersion;

	internal static bool IsLoading;

	private bool needsRefresh;

	private System.Collections.Generic.Dictionary<string, SpreadsheetGear.CustomFunctions.Function> functionsByName;

	private SpreadsheetGear.CustomFunctions.Function wildcardFunction;

	private bool isEvaluating;

	private bool isSuspended;

	private double ticksBase;

	private int baseYear;

	private bool hasPending;

	private bool hasPendingCalc;

	private bool externalRefsDirty;

	internal bool isRebinding;

	/// <summary>On while a move of cells (壔.丹) sets its moved formulas: what a name that it moves
	/// changes is calculated after the move (壔.另.SetFormula).</summary>
	internal bool isMoving;

	private System.Collections.Generic.LinkedList<CellColumn.Navigator> navigators;

	private double todaySerial;

	private int recalcDepth;

	private bool autoRecalc;

	private bool needsFullRecalc;

	private HashedItem<FormulaCore.Formula2>.ItemHashSet dirtyCells;

	/// <summary>The defined names interned by InternName (V1 names the type 偘 there; the readable copy's NameNode, and the
	/// other readable copy's Formula.Definition: the defined name, 另, the only 糣 class of its kind).</summary>
	private HashedItem<FormulaCore.DefinedName>.ItemHashSet definedNameCache;

	private CalcEngine.CalcPhase phase;

#if CALC_UNCALLED_READABLE
	// Uncalled (only CalcEngine.HasRule reads them, and nothing calls HasRule); no build declares the table type.
	internal 壔.AreaRef.RuleTable LocalRules;

	internal 壔.AreaRef.RuleTable ExternalRules;
#endif

	internal DependencyTracker GetTracker()
	{
		if (Tracker == null)
		{
			Tracker = new DependencyTracker(Host);
		}
		return Tracker;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsRecalcActive()
	{
		return isEvaluating;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasPendingRecalc()
	{
		if (!Host.NeverRecalc)
		{
			this.EnsureUpToDate();
			return base.IsMarkedDirty();
		}
		return false;
	}

	internal CalcEngine(꼖 workbook)
		: base(workbook, (ChainGroup)null, CalcChainKind.EngineDeterminant)
	{
		Host = workbook;
		Context = new CalcEngine.FormulaParser.OperatorInfo(workbook.GetLocale().ListSeparator().ToString(), CalcEngine.FormulaParser.OperatorInfo.OperatorCategory.Binary, FormulaCore.FormulaTokens.FormulaTokenCode.Union);
		functionsByName = new System.Collections.Generic.Dictionary<string, SpreadsheetGear.CustomFunctions.Function>();
		frameStack = new ThreadSlot<CalcEngine.CompilerState>(null);
		// The recalculation depth starts at 1.
		recalcDepth = 1;
		autoRecalc = true;
		cells = new FormulaCore.Formula2[512];
		dirtyCells = new HashedItem<FormulaCore.Formula2>.ItemHashSet(7);
		definedNameCache = new HashedItem<FormulaCore.DefinedName>.ItemHashSet(7);
		ColumnRange = new CalcChain(workbook, this, CalcChainKind.New, ChainFlags.None, 0);
		RootUnit = new CalcChain(workbook, this, CalcChainKind.Constant, ChainFlags.None, 0);
		Position = default(PendingWork);
		Scope = default(CalcEngine.FormulaParser);
		this.navigators = new System.Collections.Generic.LinkedList<CellColumn.Navigator>();
		this.InitParallel();
	}

	internal void RegisterFunction(SpreadsheetGear.CustomFunctions.Function function)
	{
		// The name "*" registers the fallback used by FindFunction for unknown names. Registering
		// any other name twice throws from Dictionary.Add.
		if (!function.Name.Equals("*"))
		{
			functionsByName.Add(function.Name.ToUpper(), function);
		}
		else
		{
			wildcardFunction = function;
		}
		// Formulas already compiled may have bound to the previous function set, so they are
		// discarded and every cell is recalculated.
		if (Host.GetWorksheetCount() != 0)
		{
			// The readable copy clears the compiled formulas and marks them all for a rebuild
			// (ClearCompiled, MarkAllDirty; declared nowhere): V1 asks for the full recalculation
			// that rebinds them, as Clear(Function) does when a function is removed.
			this.SetNeedsFullRecalc();
			base.InvalidateAll();
		}
	}

#if CALC_UNCALLED_READABLE
	// Uncalled; CalcChain has no MarkColumn.
	internal void InvalidateColumn(int column)
	{
		ColumnRange.MarkColumn(column, true);
	}
#endif

	/// <summary>
	/// Queues a chain link that belongs to no chain yet on the chain of new formulas (ColumnRange,
	/// kind 짯); ChainLink.뽔(CellColumn, int, int) later hands such links to their column's chain.
	/// </summary>
	internal void QueueNewFormulaLink(int link)
	{
		ColumnRange.Append(link, true);
	}

	internal void AddDirtyCell(FormulaCore.Formula2 formula)
	{
		dirtyCells.Add(formula);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal object GetNavigators()
	{
		return this.navigators;
	}

#if CALC_UNCALLED_READABLE
	// Uncalled (Attach/Detach/IsAttached are members of the other readable copy's observer, not of CellColumn.Navigator).
	internal void AttachNavigator(CellColumn.Navigator navigator)
	{
		// Detaching first keeps a navigator from appearing twice in the list.
		if (navigator.IsAttached())
		{
			this.DetachNavigator(navigator);
		}
		this.navigators.AddLast(navigator);
		navigator.Attach();
	}

	internal void DetachNavigator(CellColumn.Navigator navigator)
	{
		this.navigators.Remove(navigator);
		navigator.Detach();
	}
#endif

	internal void AddDefinedName(FormulaCore.DefinedName name)
	{
		definedNameCache.Add(name);
	}

	internal void Calculate(bool silent, bool force)
	{
		if (!Host.NeverRecalc)
		{
			Host.isRecalcRequested = true;
			base.InvalidateVolatile();
			if (!silent)
			{
				// Refreshed first, as CalculatePending (the background run of a silent call) does, so
				// formulas entered since the last calculation join the root chain (RefreshChains).
				this.EnsureUpToDate();
				this.Recalculate(force);
				Host.RaiseEndCalculate(CalculationEndReason.숨);
			}
		}
		else
		{
			this.Refresh();
		}
	}

	internal void CalculateFull(bool silent, bool force)
	{
		if (!Host.NeverRecalc)
		{
			if (Tracker != null)
			{
				Tracker.Reset();
			}
			Host.isRecalcRequested = true;
			base.InvalidateAll();
			if (!silent)
			{
				this.EnsureUpToDate();
				this.Recalculate(force);
				Host.RaiseEndCalculate(CalculationEndReason.숨);
			}
		}
		else
		{
			this.Refresh();
		}
	}

	/// <summary>
	/// The readable copy's full rebuild (declared nowhere): the dependency cache is reset, every
	/// defined name is rebound and every sheet's calculation reset (the full-recalculation request
	/// that EnsureUpToDate carries out), then everything is recalculated as CalculateFull does.
	/// </summary>
	private void RebuildAndCalculate()
	{
		this.SetNeedsFullRecalc();
		this.EnsureUpToDate();
		this.CalculateFull(false, false);
	}

	/// <summary>
	/// Called at the end of EnsureUpToDate when the workbook recalculates. No build holds a body: the
	/// volatile cells are invalidated by Calculate (ChainGroup.InvalidateVolatile) already, so nothing is left to do here.
	/// </summary>
	private void ApplyVolatile(ref CalcEngine.CalcContext context)
	{
	}

	internal void CalculateRebuild()
	{
		if (!Host.NeverRecalc)
		{
			this.RebuildAndCalculate();
		}
		else
		{
			this.Refresh();
		}
	}

	internal void CalculatePending(bool force)
	{
		if (!Host.NeverRecalc)
		{
			if (!force)
			{
				this.EnsureUpToDate();
			}
			// The Calculated event is raised only when there was work to do and
			// CompleteCalculation returned false.
			if (base.IsMarkedDirty() && !this.Recalculate(force))
			{
				Host.RaiseEndCalculate(CalculationEndReason.숨);
			}
		}
		else
		{
			this.Refresh();
		}
	}

#if CALC_UNCALLED_READABLE
	// Uncalled; CalcContext has no Track (the other readable copy's SetObserver).
	internal void CalculateNavigator(CellColumn.Navigator navigator, bool nested)
	{
		if (!Host.NeverRecalc)
		{
			// Nested calls reuse the outer caller's evaluation scope, so they neither refresh nor
			// enter or exit evaluation.
			if (!nested)
			{
				this.EnsureUpToDate();
				this.BeginCalc();
			}
			try
			{
				this.GetFrame().state.Track(navigator);
				if (!this.HasPendingRecalc())
				{
					Host.RaiseEndCalculate(账.숨);
				}
				return;
			}
			finally
			{
				if (!nested)
				{
					this.EndCalc();
				}
			}
		}
		this.Refresh();
	}
#endif

	internal string EvaluateToText(Worksheet sheet, FormulaCore.Formula2 formula, int row, int column)
	{
		// The flag makes IsRecalcActive report true while the text is produced. It is always
		// cleared, even when evaluation throws.
		isEvaluating = true;
		try
		{
			FormulaCore.FormulaResult result = this.Evaluate(sheet, formula, row, column, true);
			CalcEngine.CompilerState frame = this.GetFrame();
			ref CalcEngine.CalcContext context = ref frame.state;
			// The result was resolved to a single value by Evaluate (resolve: true); its text is read
			// through the value's own conversion (凇 is a 匬).
			EscapedNameBuffer text = default(EscapedNameBuffer);
			result.ToText(ref context, ref text);
			if (frame.state.IsSuccess())
			{
				return text.ToString();
			}
			return null;
		}
		finally
		{
			isEvaluating = false;
		}
	}

	internal FormulaCore.FormulaResult Evaluate(Worksheet sheet, FormulaCore.Formula2 formula, int row, int column, bool resolve = false)
	{
		CalcEngine.CompilerState frame = this.GetFrame();
		if (!Host.NeverRecalc)
		{
			this.EnsureUpToDate();
		}
		else
		{
			this.Refresh();
		}
		this.BeginCalc();
		try
		{
			frame.state.ExitRecalc();
			frame.state.SetSheet(sheet);
			frame.state.SetUnit(base.Primary);
			ref CalcEngine.CalcContext rowContext = ref frame.state;
			int value;
			frame.state.SetRow(value = row);
			rowContext.SetBaseRow(value);
			ref CalcEngine.CalcContext columnContext = ref frame.state;
			frame.state.SetColumn(value = column);
			columnContext.SetBaseColumn(value);
			frame.state.PushSlot();
			FormulaCore.FormulaResult result = frame.state.ActiveSegment;
			frame.state.ResetStatus();
			formula.Calc(ref frame.state, result);
			// An error recorded in the context is copied onto the result, so callers see it as the
			// formula's value.
			if (frame.state.HasError)
			{
				result.SetErrorFrom(ref frame.state);
			}
			if (resolve)
			{
				result.ResolveToSingleValue(ref frame.state);
			}
			// Sheet and unit are cleared so the shared frame holds no reference after this call.
			frame.state.SetSheet((Worksheet)null);
			frame.state.SetUnit((CalcChain)null);
			frame.state.PopSlot();
			return result;
		}
		finally
		{
			this.EndCalc();
		}
	}

	internal void EvaluateForChart(Worksheet sheet, FormulaCore.Formula2 formula, ChartSeries.ChartCache cache, bool flag, int index)
	{
		CalcEngine.CompilerState frame = this.GetFrame();
		if (!Host.NeverRecalc)
		{
			this.EnsureUpToDate();
		}
		else
		{
			this.Refresh();
		}
		this.BeginCalc();
		try
		{
			frame.state.ExitRecalc();
			frame.state.SetSheet(sheet);
			frame.state.SetUnit(base.Primary);
			ref CalcEngine.CalcContext baseRowContext = ref frame.state;
			ref CalcEngine.CalcContext rowContext = ref frame.state;
			ref CalcEngine.CalcContext baseColumnContext = ref frame.state;
			int row;
			int baseColumn;
			int column;
			// Chart formulas are evaluated at cell origin zero for both the base and the current
			// row and column.
			frame.state.SetColumn(column = 0);
			baseColumnContext.SetBaseColumn(baseColumn = column);
			rowContext.SetRow(row = baseColumn);
			baseRowContext.SetBaseRow(row);
			frame.state.PushSlot();
			FormulaCore.FormulaResult result = frame.state.ActiveSegment;
			frame.state.ResetStatus();
			formula.Calc(ref frame.state, result);
			if (frame.state.HasError)
			{
				result.SetErrorFrom(ref frame.state);
			}
			result.WriteTo(ref frame.state, cache, flag, index);
			frame.state.SetSheet((Worksheet)null);
			frame.state.SetUnit((CalcChain)null);
			frame.state.PopSlot();
		}
		finally
		{
			this.EndCalc();
		}
	}

	internal void OptimizeCells(int start, int count)
	{
		if (SuppressAdjust)
		{
			return;
		}
		int constantCount = 0;
		int foldableCount = 0;
		int wrapCount = 0;
		for (int index = start; index < start + count; index++)
		{
			FormulaCore.NodeFlags flags = cells[index].GetFlags();
			if (FormulaCore.HasConstantFlag(flags))
			{
				constantCount++;
			}
			if (FormulaCore.HasFoldFlag(flags))
			{
				foldableCount++;
			}
			if (FormulaCore.HasWrapFlag(flags))
			{
				wrapCount++;
			}
		}
		// Rewriting is skipped when nothing is foldable, or every cell is already constant, and no
		// wrapping applies either. Wrapping is skipped when nothing wraps, or when all of several
		// cells wrap; a single wrapping cell is still wrapped.
		if (foldableCount <= 0 || constantCount >= count)
		{
			if (wrapCount <= 0 || (count != 1 && wrapCount >= count))
			{
				return;
			}
		}
		for (int position = start; position < start + count; position++)
		{
			FormulaCore.Formula2 formula = cells[position];
			// Only the first successful fold is applied; the break below also ends wrapping for
			// the cells after it.
			if ((formula.GetFlags() & FormulaCore.FoldableFlags) != 0 && FormulaCore.HasFoldFlag(formula.GetFlags()))
			{
				CalcEngine.CompilerState frame = this.GetFrame();
				frame.state.ResetStatus();
				double value = formula.EvaluateNumber(ref frame.state);
				if (frame.state.IsSuccess())
				{
					// A zero result gets its own ScaledNode.Zero form instead of a ScaledNode that
					// carries 0.0.
					if (value != 0.0)
					{
						cells[position] = this.Intern(new FormulaCore.ScaledNode(formula, value));
					}
					else
					{
						cells[position] = this.Intern(new FormulaCore.ScaledNode.Zero(formula));
					}
					break;
				}
			}
			if (FormulaCore.HasWrapFlag(formula.GetFlags()))
			{
				cells[position] = this.Intern(new FormulaCore.WrappedNode(formula));
			}
		}
	}

	internal void Refresh()
	{
		this.EnsureUpToDate();
	}

	internal void EnsureUpToDate()
	{
		this.FlushPending();
		this.RefreshExternalReferences();
		// A full recalculation also handles everything a plain refresh needs. Both flags are
		// cleared afterwards whichever branch ran.
		if (needsFullRecalc)
		{
			int sheetCount = Host.GetWorksheetCount();
			for (int sheetIndex = 0; sheetIndex < sheetCount; sheetIndex++)
			{
				Workbook sheet = Host.GetWorkbook(sheetIndex);
				// isRebinding is true only while defined names are rebuilt, and it is reset before
				// the per-sheet ResetCalc loop runs.
				this.isRebinding = true;
				sheet.GetDefinedNamesInternal().ResetAll();
				sheet.GetDefinedNamesInternal().UpdateAll();
				this.isRebinding = false;
				int innerCount = sheet.GetSheetCountInternal();
				for (int innerIndex = 0; innerIndex < innerCount; innerIndex++)
				{
					sheet.GetSheet(innerIndex).ResetCells();
				}
			}
			RootUnit.Clear();
			// ClearAll, not ResetAll: ResetAll cleared every chain, so after a full rebuild
			// (CalculateFullRebuild, function registration) B1 "=C1+1" no longer followed C1.
			// ClearAll keeps the links and marks the tree dirty (guess by effect).
			base.ClearAll();
			Primary.Invalidate(true);
		}
		else if (needsRefresh)
		{
			// The readable copy's base.Reset() after a calculation (RefreshChains set needsRefresh):
			// the engine's own chains take back their depth slots (ChainGroup.식), keeping their links and
			// marking nothing. ResetAll cleared every chain, so a formula moved onto its sheet's chain
			// was dropped; ClearAll marked the tree dirty again after every
			// calculation, so HasPendingRecalc never settled and chart series never refreshed
			// (guess by effect).
			RootUnit.Clear();
			base.식();
		}
		needsRefresh = false;
		needsFullRecalc = false;
		if (!Host.NeverRecalc)
		{
			// Volatile handling is applied only when the workbook recalculates.
			this.ApplyVolatile(ref this.GetFrame().state);
		}
	}

	internal void RefreshExternalReferences()
	{
		if (this.externalRefsDirty)
		{
			int sheetCount = Host.GetWorksheetCount();
#if CALC_UNCALLED_READABLE
			// Nothing sets externalRefsDirty, and the external link list (AreaReferencePtg.xa) has no Rebuild.
			for (int sheetIndex = 0; sheetIndex < sheetCount; sheetIndex++)
			{
				Host.GetWorkbook(sheetIndex).GetExternalReferencesInternal().Rebuild();
			}
#endif
			this.externalRefsDirty = false;
		}
	}

	internal bool IsDirtyCell(FormulaCore.Formula2 formula)
	{
		// While suspended, no cell counts as dirty and no name as cached.
		if (!isSuspended)
		{
			return dirtyCells.Contains(formula);
		}
		return false;
	}

	internal bool IsCachedName(FormulaCore.DefinedName name)
	{
		if (!isSuspended)
		{
			// Reference equality is used: the name counts as cached only if this exact instance is
			// the one stored.
			return (object)definedNameCache[name] == name;
		}
		return false;
	}

	internal bool TryFoldPair(ref FormulaCore.Formula2 left, ref FormulaCore.Formula2 right, int index, out bool leftConstant, out bool rightConstant, ref double value)
	{
		if (SuppressAdjust)
		{
			leftConstant = (rightConstant = false);
			return false;
		}
		bool rightWraps = FormulaCore.HasWrapFlag(right.GetFlags());
		if (FormulaCore.HasWrapFlag(left.GetFlags()))
		{
			// Only the side that wraps is wrapped and written back to cells[index]; when both
			// sides wrap, neither is changed.
			if (!rightWraps)
			{
				left = (cells[index] = this.Intern(new FormulaCore.WrappedNode(left)));
			}
		}
		else if (rightWraps)
		{
			right = (cells[index] = this.Intern(new FormulaCore.WrappedNode(right)));
		}
		leftConstant = left.IsConstant();
		rightConstant = right.IsConstant();
		// Folding happens only when exactly one side is constant. If both or neither are constant,
		// the method returns false and value is left unchanged.
		if (leftConstant == rightConstant)
		{
			return false;
		}
		CalcEngine.CompilerState frame = this.GetFrame();
		ref CalcEngine.CalcContext context = ref frame.state;
		FormulaCore.Formula2 formula = (leftConstant ? left : right);
		context.ResetStatus();
		value = formula.EvaluateNumber(ref context);
		return frame.state.IsSuccess();
	}

	internal SpreadsheetGear.CustomFunctions.Function FindFunction(string name)
	{
		SpreadsheetGear.CustomFunctions.Function function;
		// Lookup upper-cases the name, as RegisterFunction does, so names match in any case.
		if (functionsByName.TryGetValue(name.ToUpper(), out function))
		{
			return function;
		}
		return wildcardFunction;
	}

	internal FormulaCore.BoolValue GetBoolValue(bool value)
	{
		if (!value)
		{
			return FalseValue;
		}
		return TrueValue;
	}

	internal FormulaCore.ErrorValue GetErrorValue(SpreadsheetGear.ValueError error)
	{
		// ErrorValues is ordered Null, Div0, Value, Ref, Name, Num, NA, so the error's numeric
		// value minus one is its index. An error value of zero or above seven throws
		// IndexOutOfRangeException.
		return ErrorValues[(int)(error - 1)];
	}

	internal FormulaCore.Formula2 GetIntValue(int value)
	{
		if (value == 0)
		{
			return ZeroValue;
		}
		return new FormulaCore.IntegerLiteral(value);
	}

	internal FormulaCore.Formula2 GetNumberValue(double value)
	{
		// The cast truncates toward zero, so only whole numbers from 0 through 65535 compare equal
		// and become shared integer nodes. For example, 3.0 gives GetIntValue(3), while 3.5 and -2
		// become NumberValue nodes.
		ushort small = (ushort)value;
		if (small == value)
		{
			return this.GetIntValue((int)small);
		}
		return new FormulaCore.NumberLiteral(value);
	}

#if CALC_UNCALLED_READABLE
	// Uncalled: these three repeat DependencyNode's BIFF parse (CreateAreaReference(token, sheet, ..),
	// 뽔(length, record[, area])); CellBlock is BiffRecordStream there, ParseMode is 矰, RefFlags the relative flags.
	internal 壔.Formula2 CreateAreaReference(Worksheet sheet, int firstSheet, int lastSheet, int firstRow, int firstColumn, int lastRow, int lastColumn, RefFlags rowFlags, RefFlags columnFlags, bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute)
	{
		return new 壔.AreaRef(sheet, firstRow, firstColumn, lastRow, lastColumn, rowFlags, columnFlags, firstRowAbsolute, firstColumnAbsolute, lastRowAbsolute, lastColumnAbsolute);
	}

	internal 壔.Formula2 ParseSharedFormula(int tokenIndex, CellBlock block, GridRect range)
	{
		壔.Formula2 formula = this.ParseFormula(tokenIndex, block, (壔.䭥)null, false, false, ParseMode.Shared, block.GetSheet(), false, false, true, !range.IsSingleCell);
		return new 壔.忦(block.GetSheet(), range, formula);
	}

	internal 壔.Formula2 ParseFormula(int tokenIndex, CellBlock block)
	{
		return this.ParseFormula(tokenIndex, block, (壔.䭥)null, false, false, ParseMode.Normal, block.GetSheet(), false, false, true, false);
	}
#endif

	internal FormulaCore.Formula2 ParseFormula(ref TextCursor cursor, Worksheet sheet, int row, int column, SpreadsheetGear.ReferenceStyle style)
	{
		return this.Parse(ref cursor, sheet, row, column, FormulaScope.Cell, style, sheet, (CalcEngine.FormulaParser.ExecState)2, false, false, true, false);
	}

	internal FormulaCore.Formula2 ParseSharedFormula(ref TextCursor cursor, Worksheet sheet, GridRect range, SpreadsheetGear.ReferenceStyle style)
	{
		FormulaCore.Formula2 formula = this.Parse(ref cursor, sheet, range.MinRow, range.MinColumn, FormulaScope.Array, style, sheet, CalcEngine.FormulaParser.ExecState.Suspended, false, false, true, !range.IsSingleCell);
		if (formula == null)
		{
			return null;
		}
		return new FormulaCore.RangeFormula(sheet, range, formula);
	}

#if CALC_UNCALLED_READABLE
	// Uncalled: EncodeRow/EncodeColumn (the BIFF writer's relative offsets) and RebindBlock, which
	// DependencyNode's 뽔(BiffRecordStream) repeats in V1 terms.
	private static int EncodeRow(bool absolute, int row, CellBlock block)
	{
		if (absolute)
		{
			// Absolute rows above 32767 get 983040 added, for example 40000 becomes 1023040. Rows
			// at or below 32767 are stored unchanged.
			if (row > 32767)
			{
				return row + 983040;
			}
			return row;
		}
		// Relative rows are stored as an offset from the block's base row, masked to 20 bits. A
		// row two above the base therefore becomes 0xFFFFE.
		return (row - block.GetBaseRow()) & 0xFFFFF;
	}

	private static int EncodeColumn(bool absolute, int column, CellBlock block)
	{
		if (absolute)
		{
			// Absolute columns above 127 get 16128 added, for example 200 becomes 16328. Columns
			// at or below 127 are stored unchanged.
			if (column > 127)
			{
				return column + 16128;
			}
			return column;
		}
		// Relative columns are stored as an offset from the block's base column, masked to 14
		// bits, so a negative offset wraps, for example -1 becomes 0x3FFF.
		return (column - block.GetBaseColumn()) & 0x3FFF;
	}

	internal void RebindBlock(CellBlock block)
	{
		if (block.IsDirty)
		{
			return;
		}
		this.isRebinding = true;
		SlotList<壔.CellSlot, 壔.CellSlot.CellReferenceState> slots = block.Cache.Slots;
		// This runs in two passes: every formula that needs it is unbound first, and only then are
		// the marked ones rebound. That way no rebind runs while a neighbouring formula in the
		// block is still bound.
		for (int index = 0; index < block.BlockLength; index++)
		{
			壔.CellSlot slot = slots.Get(index);
			slot.marked = false;
			壔.Formula2 formula = slot.GetFormula();
			if (formula != null && formula.NeedsRebind())
			{
				slot.marked = true;
				formula.Unbind();
			}
		}
		for (int index = 0; index < block.BlockLength; index++)
		{
			壔.CellSlot slot = slots.Get(index);
			if (slot.marked)
			{
				slot.marked = false;
				slot.GetFormula().Rebind(this);
			}
		}
		// Clearing the flag marks the block as no longer streaming and also ends the rebinding
		// state in one step.
		block.IsStreaming = (this.isRebinding = false);
	}
#endif

	internal static System.DateTime GetNow()
	{
		// A FixedNow value pins the clock for every engine, because the field is static.
		if (!FixedNow.HasValue)
		{
			return System.DateTime.Now;
		}
		return FixedNow.Value;
	}

	private void EnsureToday()
	{
		// This uses double-checked locking, so the clock is read only once until hasPending is
		// cleared. Later calls reuse the cached date even if the real date changes.
		if (this.hasPending)
		{
			return;
		}
		lock (this)
		{
			if (!this.hasPending)
			{
				System.DateTime dateTime = CalcEngine.GetNow();
				ticksBase = DateTimeUtil.FromTicks(dateTime.Ticks, false);
				baseYear = dateTime.Year;
				// The whole-day part of the serial is today's date. For example, a serial of
				// 45000.75 gives 45000.
				this.todaySerial = System.Math.Floor(ticksBase);
				this.hasPending = true;
			}
		}
	}
}

/// <summary>Hands a chain's first and last link index by reference (CellStore's link compaction rewrites them).</summary>
internal delegate void RangeAdjuster(ref int first, ref int last);

internal sealed partial class CalcEngine
{
	/// <summary>
	/// Hands the first/last link index of every chain the engine holds to the adjuster (CellStore.cs
	/// compacts the chain-link array and rewrites them). Written from its caller (no build holds it):
	/// the new-formula chain, the root unit and the queued units, each with its slots' runs. Empty
	/// chains (head 0 or less) are skipped.
	/// </summary>
	internal void RemapLinks(RangeAdjuster adjuster)
	{
		RemapChain(ColumnRange, adjuster);
		RemapChain(RootUnit, adjuster);
		for (int i = 0; i < dirtyCount; i++)
		{
			if (nodes[i] != ColumnRange && nodes[i] != RootUnit)
			{
				RemapChain(nodes[i], adjuster);
			}
		}
	}

	private static void RemapChain(CalcChain chain, RangeAdjuster adjuster)
	{
		if (chain == null)
		{
			return;
		}
		int head = chain.GetHead();
		int tail = chain.GetTail();
		if (head > 0)
		{
			adjuster(ref head, ref tail);
			chain.SetHead(head);
			chain.SetTail(tail);
		}
		for (int s = 0; s < chain.slots.Length; s++)
		{
			CalcChain.Slot[] items = chain.slots[s].GetItems();
			int count = chain.slots[s].GetCount();
			for (int i = 0; i < count; i++)
			{
				if (items[i].first > 0)
				{
					adjuster(ref items[i].first, ref items[i].last);
				}
			}
		}
	}
}
