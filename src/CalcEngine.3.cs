/*
 * Holds the per-workbook calculation engine: shared constant nodes, parser options, custom
 * functions, observers and the entry points that recalculate or evaluate formulas. Every
 * calculation entry point first checks workbook.NeverRecalc and, when it is set, only calls
 * UpdateWithoutRecalc, which refreshes volatile state. Direct evaluation sets up the current
 * EvalContext state, evaluates one node into a pooled value, then clears sheet and pool before
 * leaving. EnterCalc and ExitCalc always bracket evaluation in a try/finally so the pair stays
 * balanced even when evaluation throws. During parsing, OptimizeArguments and FoldOperands rewrite
 * entries of the shared nodes buffer in place to fold constants and coerce text to numbers.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal sealed partial class CalcEngine : CalcPool
{
  /// <summary>
  /// When set, OptimizeArguments does nothing and FoldOperands reports no folding with both
  /// constant flags false.
  /// </summary>
  internal static bool disableOptimization;
  internal CalcCache calcCache;
  /// <summary>
  /// When it has a value, GetNow returns it instead of the system clock, so NOW and TODAY serials
  /// come from this fixed time.
  /// </summary>
  internal static DateTime? nowOverride;
  internal static readonly FunctionDescriptor[] functionDescriptors;
  internal readonly Workbook workbook;
  internal readonly CalcEngine.Parser.Options parserOptions;
  internal FormulaPool newPool;
  internal FormulaPool constantPool;
  internal static Formula.FunctionEntry[] functionEntries;
  internal static Formula.FunctionEntry unknownFunction;
  internal static Formula.FunctionEntry.Lookup functionLookup;
  internal static Formula.Operators.Table operatorTable;
  internal PendingWork pendingWork;
  internal CalcEngine.Parser parser;
  private ContextPool<CalcEngine.EvalContext> contextPool;
  private ContextPool<CalcEngine.EvalContext> spareContextPool;
  private CalcEngine.EvalContext mainContext;
  /// <summary>
  /// Scratch buffer of parsed argument nodes; OptimizeArguments and FoldOperands replace its
  /// entries by index.
  /// </summary>
  internal readonly Formula.Node[] nodes;
  private Func<int, ParallelLoopState, CalcEngine.EvalContext, CalcEngine.EvalContext> parallelBody;
  private Func<int, ParallelLoopState, CalcEngine.EvalContext, CalcEngine.EvalContext> parallelFinalBody;
  private static readonly RENNOTIA.SS.PoolType[] poolTypes;
  internal int calcGeneration;
  private int poolCount;
  private int workerCount;
  internal static bool useParallel;
  private bool parallelRunning;
  private Dictionary<string, SpreadsheetGear.CustomFunctions.Function> customFunctions;
  private SpreadsheetGear.CustomFunctions.Function defaultCustomFunction;
  private bool evaluatingText;
  private bool abortRequested;
  private double nowSerial;
  private int nowYear;
  private bool nowCaptured;
  private bool iterationEnabled;
  private bool iterationConverged;
  internal bool rebinding;
  private LinkedList<CalcObservers.Observer> observers;
  private double todaySerial;
  private int threadCount;
  private bool autoThreadCount;
  private bool calculationCanceled;
  private HashTable<Formula.Node>.Set registeredNodes;
  private HashTable<Formula.Definition>.Set registeredDefinitions;
  private CalcEngine.Statistics statistics;
  internal Formula.AreaNode.Link areaListHead;
  internal Formula.AreaNode.Link areaListTail;

  /// <summary>
  /// Creates the cache on first use only; RebuildAndCalculate clears it only if it already exists.
  /// </summary>
  internal CalcCache GetCalcCache()
  {
    if (calcCache == null)
    {
      calcCache = new CalcCache(workbook);
    }
    return calcCache;
  }

  internal readonly Formula.EmptyNode emptyNode = new Formula.EmptyNode.Shared();
  /// <summary>
  /// GetError indexes this array by error value minus one, so its order must follow the ValueError
  /// values with the value 1 in the first slot.
  /// </summary>
  internal readonly Formula.ErrorNode[] errorNodes = new Formula.ErrorNode[]
  {
    new Formula.ErrorNode(SpreadsheetGear.ValueError.Null),
    new Formula.ErrorNode(SpreadsheetGear.ValueError.Div0),
    new Formula.ErrorNode(SpreadsheetGear.ValueError.Value),
    new Formula.ErrorNode(SpreadsheetGear.ValueError.Ref),
    new Formula.ErrorNode(SpreadsheetGear.ValueError.Name),
    new Formula.ErrorNode(SpreadsheetGear.ValueError.Num),
    new Formula.ErrorNode(SpreadsheetGear.ValueError.NA)
  };
  internal readonly Formula.BoolNode falseNode = new Formula.BoolNode(false);
  internal readonly Formula.BoolNode trueNode = new Formula.BoolNode(true);
  internal readonly Formula.IntNode zeroNode = new Formula.IntNode.Zero();
  internal readonly Formula.MissingNode missingNode = new Formula.MissingNode();
  private FormulaPool[] pools = new FormulaPool[1];
  private CalcEngine.WorkerState[] workers = new CalcEngine.WorkerState[1];

  /// <summary>
  /// Starts with one thread and automatic thread count, a 512-slot node buffer and separate pools
  /// for new and constant formulas, then runs Initialize last so it sees these fields set.
  /// </summary>
  internal CalcEngine(Workbook workbook) : base(workbook, (CalcPool)null, RENNOTIA.SS.PoolType.EngineDeterminant)
  {
    this.workbook = workbook;
    parserOptions = new CalcEngine.Parser.Options(workbook.GetWorkbookSet().GetCulture(), CalcEngine.Parser.Options.Mode.Default, Formula.FunctionTable.Kind.Default);
    customFunctions = new Dictionary<string, SpreadsheetGear.CustomFunctions.Function>();
    contextPool = new ContextPool<CalcEngine.EvalContext>(null);
    threadCount = 1;
    autoThreadCount = true;
    nodes = new Formula.Node[512];
    registeredNodes = new HashTable<Formula.Node>.Set(7);
    registeredDefinitions = new HashTable<Formula.Definition>.Set(7);
    newPool = new FormulaPool(workbook, this, RENNOTIA.SS.PoolType.New, FormulaPoolKind.Default, 0);
    constantPool = new FormulaPool(workbook, this, RENNOTIA.SS.PoolType.Constant, FormulaPoolKind.Default, 0);
    pendingWork = default(PendingWork);
    parser = default(CalcEngine.Parser);
    observers = new LinkedList<CalcObservers.Observer>();
    Initialize();
  }

  internal bool IsEvaluatingText
  {
    get { return evaluatingText; }
  }

  /// <summary>
  /// Reading this property is not free of effects: it refreshes volatile state before collecting
  /// dirty cells, and reports false whenever the workbook never recalculates.
  /// </summary>
  internal bool HasDirtyCells
  {
    get
    {
      if (!workbook.NeverRecalc)
      {
        UpdateVolatileState();
        return base.CollectDirty();
      }
      return false;
    }
  }

  /// <summary>
  /// A name of "*" replaces the fallback function; any other name is stored upper-cased, and
  /// Dictionary.Add throws if that upper-cased name is already present. When worksheets exist,
  /// function caches are reset and all formulas rebuilt so existing formulas bind to the new
  /// function.
  /// </summary>
  internal void AddCustomFunction(SpreadsheetGear.CustomFunctions.Function function)
  {
    if (!function.Name.Equals("*"))
    {
      customFunctions.Add(function.Name.ToUpper(), function);
    }
    else
    {
      defaultCustomFunction = function;
    }
    if (workbook.GetWorksheetCount() != 0)
    {
      ResetFunctionCache();
      RebuildFormulas();
      base.MarkAllForRebuild();
    }
  }

  internal void ReleaseNew(int index)
  {
    newPool.Release(index, true);
  }

  internal void RegisterNode(Formula.Node node)
  {
    registeredNodes.Add(node);
  }

  internal object Observers
  {
    get { return observers; }
  }

  /// <summary>
  /// Adding an already attached observer first removes it, so re-adding moves it to the end of the
  /// list instead of duplicating it.
  /// </summary>
  internal void AddObserver(CalcObservers.Observer observer)
  {
    if (observer.IsAttached())
    {
      RemoveObserver(observer);
    }
    observers.AddLast(observer);
    observer.Attach();
  }

  internal void RemoveObserver(CalcObservers.Observer observer)
  {
    observers.Remove(observer);
    observer.Detach();
  }

  /// <summary>
  /// Marks every cell dirty but keeps parsed formulas; when deferred is true only the marking and
  /// calcRequested are done and the Calculated event is not raised.
  /// </summary>
  internal void CalculateFull(bool deferred, bool nested)
  {
    if (!workbook.NeverRecalc)
    {
      workbook.calcRequested = true;
      base.MarkAllDirty();
      if (!deferred)
      {
        RunCalculation(nested);
        workbook.RaiseEvent(WorkbookEvent.Calculated);
      }
    }
    else
    {
      UpdateWithoutRecalc();
    }
  }

  /// <summary>
  /// Unlike CalculateFull, this clears the calculation cache and marks all formulas for rebuild,
  /// not just for recalculation.
  /// </summary>
  internal void RebuildAndCalculate(bool deferred, bool nested)
  {
    if (!workbook.NeverRecalc)
    {
      if (calcCache != null)
      {
        calcCache.Clear();
      }
      workbook.calcRequested = true;
      base.MarkAllForRebuild();
      if (!deferred)
      {
        RunCalculation(nested);
        workbook.RaiseEvent(WorkbookEvent.Calculated);
      }
    }
    else
    {
      UpdateWithoutRecalc();
    }
  }

  internal void Calculate()
  {
    if (!workbook.NeverRecalc)
    {
      CalculateCore();
      return;
    }
    UpdateWithoutRecalc();
  }

  /// <summary>
  /// Nested calls skip the volatile refresh because the outer call already did it. The Calculated
  /// event is raised only when dirty cells were collected and RunCalculation returned false.
  /// </summary>
  internal void CalculateDirty(bool nested)
  {
    if (!workbook.NeverRecalc)
    {
      if (!nested)
      {
        UpdateVolatileState();
      }
      if (base.CollectDirty() && !RunCalculation(nested))
      {
        workbook.RaiseEvent(WorkbookEvent.Calculated);
      }
    }
    else
    {
      UpdateWithoutRecalc();
    }
  }

  /// <summary>
  /// Outside a nested call this opens and closes its own calc scope. The event is raised only if no
  /// dirty cells remain after the observer is set.
  /// </summary>
  internal void CalculateObserver(CalcObservers.Observer observer, bool nested)
  {
    if (!workbook.NeverRecalc)
    {
      if (!nested)
      {
        UpdateVolatileState();
        EnterCalc();
      }
      try
      {
        GetContext().state.SetObserver(observer);
        if (!HasDirtyCells)
        {
          workbook.RaiseEvent(WorkbookEvent.Calculated);
        }
      }
      finally
      {
        if (!nested)
        {
          ExitCalc();
        }
      }
    }
    else
    {
      UpdateWithoutRecalc();
    }
  }

  /// <summary>
  /// The flag is reset in finally so IsEvaluatingText never stays true after an exception; null is
  /// returned when conversion to text fails.
  /// </summary>
  internal string EvaluateToText(Sheet sheet, Formula.Node node, int row, int column)
  {
    evaluatingText = true;
    try
    {
      Formula.Value value = Evaluate(sheet, node, row, column, true);
      CalcEngine.EvalContext context = GetContext();
      value.ConvertToText(ref context.state);
      if (context.state.Succeeded())
      {
        return value.content.ToString();
      }
      return null;
    }
    finally
    {
      evaluatingText = false;
    }
  }

  /// <summary>
  /// Evaluates at the given cell position, using it as both current and origin row and column. With
  /// finish set, the value is finished before the state is cleared.
  /// </summary>
  internal Formula.Value Evaluate(Sheet sheet, Formula.Node node, int row, int column, bool finish = false)
  {
    CalcEngine.EvalContext context = GetContext();
    if (!workbook.NeverRecalc)
    {
      UpdateVolatileState();
    }
    else
    {
      UpdateWithoutRecalc();
    }
    EnterCalc();
    try
    {
      // The order matters: a frame is pushed and the error cleared before evaluation so a stale
      // error from earlier work is not read as this node's result.
      context.state.Begin();
      context.state.SetSheet(sheet);
      context.state.SetPool(pool);
      context.state.SetRow(row);
      context.state.SetOriginRow(row);
      context.state.SetColumn(column);
      context.state.SetOriginColumn(column);
      context.state.PushFrame();
      Formula.Value value = context.state.NewValue();
      context.state.ClearError();
      node.EvaluateInto(ref context.state, value);
      // An array result needs its size copied from the state, since the node wrote its elements
      // without knowing how the value is sized.
      if (context.state.IsArrayResult())
      {
        ((Formula.ArrayValue)value).SetSize(context.state.GetArraySize());
      }
      if (finish)
      {
        value.Finish(ref context.state);
      }
      context.state.SetSheet((Sheet)null);
      context.state.SetPool((FormulaPool)null);
      context.state.End();
      return value;
    }
    finally
    {
      ExitCalc();
    }
  }

  /// <summary>
  /// Same setup as Evaluate but positioned at row 0, column 0, and the result is copied into target
  /// instead of being returned.
  /// </summary>
  internal void EvaluateInto(Sheet sheet, Formula.Node node, Range.Target target, bool isArrayFormula, int options)
  {
    CalcEngine.EvalContext context = GetContext();
    if (!workbook.NeverRecalc)
    {
      UpdateVolatileState();
    }
    else
    {
      UpdateWithoutRecalc();
    }
    EnterCalc();
    try
    {
      context.state.Begin();
      context.state.SetSheet(sheet);
      context.state.SetPool(pool);
      context.state.SetColumn(0);
      context.state.SetOriginColumn(0);
      context.state.SetRow(0);
      context.state.SetOriginRow(0);
      context.state.PushFrame();
      Formula.Value value = context.state.NewValue();
      context.state.ClearError();
      node.EvaluateInto(ref context.state, value);
      if (context.state.IsArrayResult())
      {
        ((Formula.ArrayValue)value).SetSize(context.state.GetArraySize());
      }
      value.CopyTo(ref context.state, target, isArrayFormula, options);
      context.state.SetSheet((Sheet)null);
      context.state.SetPool((FormulaPool)null);
      context.state.End();
    }
    finally
    {
      ExitCalc();
    }
  }

  /// <summary>
  /// Works on nodes[first] up to nodes[first + count - 1], counting number, foldable and text
  /// arguments before deciding whether to rewrite any.
  /// </summary>
  internal void OptimizeArguments(int first, int count)
  {
    if (!disableOptimization)
    {
      int numberCount = 0;
      int foldableCount = 0;
      int textCount = 0;
      for (int i = first; i < first + count; i++)
      {
        Formula.NodeFlags flags = nodes[i].GetFlags();
        if (Formula.IsNumber(flags))
        {
          numberCount++;
        }
        if (Formula.IsFoldable(flags))
        {
          foldableCount++;
        }
        if (Formula.IsText(flags))
        {
          textCount++;
        }
      }
      // Rewriting happens when some argument is foldable but not all are numbers, or some are text
      // and either there is one argument or not all are text. Example: two arguments, one text and
      // one number, gives textCount 1 < 2, so the loop runs.
      if ((foldableCount > 0 && numberCount < count) || (textCount > 0 && (count == 1 || textCount < count)))
      {
        for (int i = first; i < first + count; i++)
        {
          Formula.Node node = nodes[i];
          // A constant foldable node is evaluated once and replaced by an interned folded number,
          // with a dedicated node when the result is 0.
          if ((node.GetFlags() & Formula.NodeFlags.Constant) != 0 && Formula.IsFoldable(node.GetFlags()))
          {
            CalcEngine.EvalContext context = GetContext();
            context.state.ClearError();
            double number = node.EvaluateNumber(ref context.state);
            if (context.state.Succeeded())
            {
              if (number != 0d)
              {
                nodes[i] = Intern(new Formula.FoldedNumber(node, number));
                // The method returns after folding one argument, so arguments after it in the
                // range are not examined in this call.
                return;
              }
              nodes[i] = Intern(new Formula.FoldedNumber.Zero(node));
              return;
            }
          }
          // A text argument that was not folded is wrapped so it is coerced to a number when
          // evaluated.
          if (Formula.IsText(node.GetFlags()))
          {
            nodes[i] = Intern(new Formula.NumberCoercion(node));
          }
        }
      }
    }
  }

  internal void UpdateWithoutRecalc()
  {
    UpdateVolatileState();
  }

  /// <summary>
  /// When exactly one side is text, that side is wrapped in a number coercion and written back both
  /// to the ref parameter and to nodes[index].
  /// </summary>
  internal bool FoldOperands(ref Formula.Node left, ref Formula.Node right, int index, out bool leftConstant, out bool rightConstant, ref double value)
  {
    if (disableOptimization)
    {
      leftConstant = rightConstant = false;
      return false;
    }
    bool rightIsText = Formula.IsText(right.GetFlags());
    if (Formula.IsText(left.GetFlags()))
    {
      if (!rightIsText)
      {
        left = nodes[index] = Intern(new Formula.NumberCoercion(left));
      }
    }
    else if (rightIsText)
    {
      right = nodes[index] = Intern(new Formula.NumberCoercion(right));
    }
    leftConstant = left.IsConstant();
    rightConstant = right.IsConstant();
    // Folding only applies when exactly one operand is constant; both constant or both variable
    // returns false. Example: left constant 2, right a cell reference gives value 2 and returns
    // true if evaluating 2 raised no error.
    if (leftConstant == rightConstant)
    {
      return false;
    }
    CalcEngine.EvalContext context = GetContext();
    context.state.ClearError();
    value = (leftConstant ? left : right).EvaluateNumber(ref context.state);
    return context.state.Succeeded();
  }

  /// <summary>
  /// The lookup upper-cases the name. Names stored by AddCustomFunction are upper-cased too, so
  /// the lookup ignores case. An unknown name returns the "*" function, or null if none is set.
  /// </summary>
  internal SpreadsheetGear.CustomFunctions.Function FindCustomFunction(string name)
  {
    SpreadsheetGear.CustomFunctions.Function function;
    if (customFunctions.TryGetValue(name.ToUpper(), out function))
    {
      return function;
    }
    return defaultCustomFunction;
  }

  internal Formula.BoolNode GetBool(bool value)
  {
    if (!value)
    {
      return falseNode;
    }
    return trueNode;
  }

  /// <summary>
  /// Example: the ValueError value 2 reads errorNodes[1], the Div0 node.
  /// </summary>
  internal Formula.ErrorNode GetError(SpreadsheetGear.ValueError error)
  {
    return errorNodes[(int)error - 1];
  }

  internal Formula.Node GetInteger(int value)
  {
    if (value == 0)
    {
      return zeroNode;
    }
    return new Formula.IntNode(value);
  }

  /// <summary>
  /// Whole values that survive a round trip through ushort become integer nodes: 3.0 gives an
  /// IntNode of 3, 0.0 gives the shared zero node, and 3.5 gives a NumberNode.
  /// </summary>
  internal Formula.Node GetNumber(double value)
  {
    ushort small = (ushort)value;
    if (small == value)
    {
      return GetInteger(small);
    }
    return new Formula.NumberNode(value);
  }

  internal Formula.Node CreateArea(Sheet sheet, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, SheetRef firstSheet, SheetRef lastSheet, bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute)
  {
    return new Formula.AreaNode(sheet, firstRow, firstColumn, lastRow, lastColumn, firstSheet, lastSheet, firstRowAbsolute, firstColumnAbsolute, lastRowAbsolute, lastColumnAbsolute);
  }

  /// <summary>
  /// Parses as shared, and a relative anchor cell is passed as true to the last flag; the result is
  /// wrapped with the block's sheet and the anchor cell.
  /// </summary>
  internal Formula.Node ParseAnchored(int formulaIndex, CellBlock block, CellAddress cell)
  {
    Formula.Node node = ParseFormula(formulaIndex, block, (Formula.Scope)null, false, false, ParseOption.Shared, block.GetSheet(), false, false, true, !cell.IsAbsolute());
    return new Formula.AnchoredNode(block.GetSheet(), cell, node);
  }

  internal Formula.Node ParseFormula(int formulaIndex, CellBlock block)
  {
    return ParseFormula(formulaIndex, block, (Formula.Scope)null, false, false, ParseOption.Normal, block.GetSheet(), false, false, true, false);
  }

  internal Formula.Node ParseFormula(ref FormulaReader reader, Sheet sheet, int row, int column, SpreadsheetGear.ReferenceStyle style)
  {
    return ParseFormula(ref reader, sheet, row, column, ParseOption.Normal, style, sheet, CalcEngine.Parser.Target.Formula, false, false, true, false);
  }

  /// <summary>
  /// Returns null when parsing fails instead of wrapping a null node.
  /// </summary>
  internal Formula.Node ParseAnchored(ref FormulaReader reader, Sheet sheet, CellAddress cell, SpreadsheetGear.ReferenceStyle style)
  {
    Formula.Node node = ParseFormula(ref reader, sheet, cell.GetRow(), cell.GetColumn(), ParseOption.Shared, style, sheet, CalcEngine.Parser.Target.Formula, false, false, true, !cell.IsAbsolute());
    if (node == null)
    {
      return null;
    }
    return new Formula.AnchoredNode(sheet, cell, node);
  }

  /// <summary>
  /// Absolute rows above 32767 get 983040 added, e.g. 40000 becomes 1023040; smaller absolute rows
  /// pass through unchanged.
  /// </summary>
  private static int EncodeRow(bool absolute, int row, CellBlock block)
  {
    if (absolute)
    {
      if (row > 32767)
      {
        return row + 983040;
      }
      return row;
    }
    // A relative row is the offset from the block's row kept to its low 20 bits, so an offset of
    // -1 becomes 1048575.
    return (row - block.GetRow()) & 1048575;
  }

  /// <summary>
  /// Same scheme for columns: absolute columns above 127 get 16128 added, and relative offsets are
  /// kept to 14 bits, so -1 becomes 16383.
  /// </summary>
  private static int EncodeColumn(bool absolute, int column, CellBlock block)
  {
    if (absolute)
    {
      if (column > 127)
      {
        return column + 16128;
      }
      return column;
    }
    return (column - block.GetColumn()) & 16383;
  }

  /// <summary>
  /// Frozen blocks are left untouched. The rebinding flag stays true for the whole pass and is
  /// cleared with the block's needsRebind at the end.
  /// </summary>
  internal void RebindBlock(CellBlock block)
  {
    if (!block.frozen)
    {
      rebinding = true;
      IndexedList<Formula.Cell, Formula.Cell.Comparer> cells = block.table.items;
      for (int i = 0; i < block.count; i++)
      {
        Formula.Cell cell = cells[i];
        cell.marked = false;
        Formula.Node node = cell.GetNode();
        if (node != null && node.NeedsRebind())
        {
          cell.marked = true;
          node.Unbind();
        }
      }
      // Every marked node is unbound in the first pass before any is rebound here, so no Rebind
      // call runs while other cells of the block are still bound.
      for (int i = 0; i < block.count; i++)
      {
        Formula.Cell cell = cells[i];
        if (cell.marked)
        {
          cell.marked = false;
          cell.GetNode().Rebind(this);
        }
      }
      block.needsRebind = rebinding = false;
    }
  }

  internal static DateTime GetNow()
  {
    if (!nowOverride.HasValue)
    {
      return DateTime.Now;
    }
    return nowOverride.Value;
  }

  /// <summary>
  /// Checks the flag, then checks it again under the lock so only one thread computes the serials
  /// and the others reuse them.
  /// </summary>
  private void CaptureNow()
  {
    if (!nowCaptured)
    {
      lock (this)
      {
        if (!nowCaptured)
        {
          DateTime now = GetNow();
          nowSerial = DateSerial.FromTicks(now.Ticks, false);
          nowYear = now.Year;
          // TODAY is the whole-day part of the NOW serial, so a time of noon on a date yields that
          // date's serial with no fraction.
          todaySerial = Math.Floor(nowSerial);
          nowCaptured = true;
        }
      }
    }
  }
}
