using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear;

internal sealed partial class CalcEngine : ChainGroup
{
	internal CompilerState GetFrame()
	{
		CompilerState frame;
		if (!frameStack.TryGet(out frame))
		{
			frameStack.Set(frame = new CompilerState(this));
		}
		return frame;
	}
	internal CompilerState RentFrame()
	{
		// Pops from a lock-protected free list of frames. When the list is empty, a fresh frame is
		// created outside the lock and marked as single-cell.
		lock (this)
		{
			CompilerState frame;
			if ((frame = currentFrame) != null)
			{
				currentFrame = frame.next;
				frame.next = null;
				return frame;
			}
		}
		CompilerState created = new CompilerState(this);
		created.state.InSingleCell = true;
		return created;
	}
	internal void ReturnFrame(CompilerState frame)
	{
		lock (this)
		{
			frame.next = currentFrame;
			currentFrame = frame;
		}
	}
	private void EnterFrameScope()
	{
		if (RuntimeConfig.ParallelEnabled)
		{
			// While a scope is active, frames are pooled in currentFrame. Entering takes this
			// thread's saved list and clears the slot so the same list is not taken twice.
			// ExitFrameScope stores it back.
			frameQueue.TryGet(out currentFrame);
			frameQueue.Set(null);
		}
	}
	private void ExitFrameScope()
	{
		if (RuntimeConfig.ParallelEnabled)
		{
			frameQueue.Set(currentFrame);
			currentFrame = null;
		}
	}
	private static void RegisterKernel(int id, int minCount, int maxCount, OperandClass resultType, OperandClass argumentType, OperandClass[] argumentTypes)
	{
		FormulaCore.FunctionInfo kernel = new FormulaCore.FunctionInfo(id, minCount, maxCount, resultType, argumentType, argumentTypes);
		FormatTables[id] = kernel;
		if (id == 255)
		{
			DefaultFormat = kernel;
			return;
		}
		FormatKind.Add(kernel);
	}
	/// <summary>
	/// Runs last in the static constructor: adds the functions given by argument counts alone, then
	/// makes every defined function findable by name.
	/// </summary>
	private static void Commit(ref FormulaCore.FunctionEntry.ResultFactory factory)
	{
		FormulaCore.RegisterArgumentCounts(ref factory);
		factory.Commit(ref FormatKind);
	}
	[SpecialName]
	internal CellColumn.ChainLink[] GetChainLinks()
	{
		return Host.GetChains();
	}
	internal CompilerState ProcessNode(int index, ParallelLoopState loopState, CompilerState frame)
	{
		// Runs as a Parallel.For body with thread-local state. A true result means the calculation
		// stopped, so Break prevents further iterations from starting.
		if (frame.state.CalculateTree(nodes[index]))
		{
			loopState.Break();
		}
		return frame;
	}
	internal CompilerState ProcessRange(int index, ParallelLoopState loopState, CompilerState frame)
	{
		if (frame.state.CalculateLinks(ranges[index].Chain, ranges[index].Index))
		{
			loopState.Break();
		}
		return frame;
	}
	private void InitParallel()
	{
		if (RuntimeConfig.ParallelEnabled)
		{
			frameQueue = new ThreadSlot<CompilerState>(null);
			parallelBody = this.ProcessNode;
			parallelReduce = this.ProcessRange;
		}
	}
	internal bool RunFullCalc()
	{
		CompilerState frame = this.GetFrame();
		this.Calculate(this, ref frame.state);
		frame.state.ResetCellState();
		frame.state.SnapshotCell.Detach();
		return this.IsCancelled();
	}
	[SpecialName]
	internal bool IsCancelled()
	{
		return Host.IsCancelRequested();
	}
	internal bool CalculateRoot(ref CalcContext context)
	{
		RefreshChains();
		if (RootUnit.HasBitTwo())
		{
			context.ClearFlags();
			context.ResetStatus();
			EnterFrameScope();
			try
			{
				context.EnterRecalc();
				if (context.CalculateTree(RootUnit))
				{
					return true;
				}
				if (RuntimeConfig.ParallelEnabled)
				{
					int pass = 0;
					while (true)
					{
						// lastVersion doubles as the number of ranges collected by AddRange in the
						// current pass, so it has to be zeroed before each collection.
						lastVersion = 0;
						if (!RootUnit.CollectRanges(this, pass))
						{
							break;
						}
						if (lastVersion > 1)
						{
							if (context.RunParallel(lastVersion, parallelReduce))
							{
								return true;
							}
						}
						else if (context.CalculateLinks(ranges[0].Chain, ranges[0].Index))
						{
							return true;
						}
						pass++;
					}
				}
				context.ExitRecalc();
				return this.EvaluateNode(ref context, RootUnit);
			}
			finally
			{
				context.ResetCellState();
				ExitFrameScope();
			}
		}
		return false;
	}
	private void AddNode(CalcChain unit)
	{
		// The array capacity doubles. This assumes nodes starts with a non-zero length, or
		// doubling would leave it empty.
		if (dirtyCount == nodes.Length)
		{
			Array.Resize(ref nodes, dirtyCount * 2);
		}
		nodes[dirtyCount++] = unit;
	}
	internal void AddRange(CalcChain unit, int offset)
	{
		if (lastVersion == ranges.Length)
		{
			Array.Resize(ref ranges, lastVersion * 2);
		}
		ranges[lastVersion].Chain = unit;
		ranges[lastVersion++].Index = offset;
	}
	internal bool Calculate(ChainGroup group, ref CalcContext context)
	{
		CalcChain[] units = null;
		if (this.CalculateRoot(ref context))
		{
			return true;
		}
		if (group == null)
		{
			return false;
		}
		EnterFrameScope();
		try
		{
			for (int i = 0; i < Passes.Length; i++)
			{
				CalcChainKind level = Passes[i];
				// Passes are ordered by level, so the loop stops once it passes the level of the
				// group's tail because no deeper units can exist.
				if (level > group.Circular.GetKind())
				{
					break;
				}
				dirtyCount = 0;
				context.EnterRecalc();
				// CollectNodes refills nodes starting from dirtyCount 0. units is read afterwards
				// because AddNode may replace the array when it grows it.
				this.CollectNodes(group, ref context, level);
				units = nodes;
				if (this.IsCancelled())
				{
					return true;
				}
				int count = dirtyCount;
				if (count == 0)
				{
					continue;
				}
				// Checks only the first unit of the batch. All units gathered at one level are
				// assumed to share this flag. Such units are evaluated directly one at a time, and
				// their caches are released straight away.
				if (units[0].HasBitEight())
				{
					context.ExitRecalc();
					for (int j = 0; j < count; j++)
					{
						CalcChain unit = units[j];
						if (context.CalculateCircular(unit))
						{
							return true;
						}
						if (unit.GetParentChain() != null)
						{
							unit.GetParentChain().ClearDirty();
						}
					}
					continue;
				}
				if (RuntimeConfig.ParallelEnabled && count > 1)
				{
					if (context.RunParallel(count, parallelBody))
					{
						return true;
					}
				}
				else
				{
					for (int k = 0; k < count; k++)
					{
						if (context.CalculateTree(units[k]))
						{
							return true;
						}
					}
				}
				if (RuntimeConfig.ParallelEnabled)
				{
					for (int pass = 0; true; pass++)
					{
						int kept = 0;
						lastVersion = 0;
						for (int m = 0; m < count; m++)
						{
							CalcChain unit = units[m];
							// A unit leaves the working set only after it reports no ranges for
							// this pass and has nothing pending. The survivors are compacted in
							// place at the front of units, and their order is kept.
							if (!unit.CollectRanges(this, pass) && unit.GetHead() == 0)
							{
								unit.ClearDirty();
							}
							else
							{
								if (kept < m)
								{
									units[kept] = unit;
								}
								kept++;
							}
						}
						count = kept;
						// More than one collected range is run in parallel and then the loop moves
						// to the next pass. Exactly one range is evaluated inline. Zero ranges end
						// the pass loop.
						if (lastVersion > 1)
						{
							if (context.RunParallel(lastVersion, parallelReduce))
							{
								return true;
							}
							continue;
						}
						// Reaching this point means zero ranges when lastVersion is not 1, so no
						// unit produced further work.
						if (lastVersion != 1)
						{
							break;
						}
						if (context.CalculateLinks(ranges[0].Chain, ranges[0].Index))
						{
							return true;
						}
					}
				}
				context.ExitRecalc();
				for (int n = 0; n < count; n++)
				{
					if (this.EvaluateNode(ref context, units[n]))
					{
						return true;
					}
				}
			}
		}
		finally
		{
			ExitFrameScope();
			// Clears the pooled arrays up to the first null slot so that evaluated units are not
			// kept alive between calculations. This relies on the used entries being packed at the
			// front.
			for (int i = 0; units != null && i < units.Length && units[i] != null; i++)
			{
				units[i] = null;
			}
			for (int i = 0; i < ranges.Length && ranges[i].Chain != null; i++)
			{
				ranges[i].Chain = null;
			}
		}
		return false;
	}
	private void CollectNodes(ChainGroup group, ref CalcContext context, CalcChainKind level)
	{
		if (this.IsCancelled())
		{
			return;
		}
		// Levels below the primary recurse into dirty child groups, or add each dirty leaf unit.
		// An empty unit is cleared rather than queued so that it drops out of later passes.
		if (level < group.Primary.GetKind())
		{
			int count;
			if ((count = group.GetCount()) != 0)
			{
				ChainGroup[] groups;
				if ((groups = group.GetChildren()) != null)
				{
					for (int i = 0; i < count; i++)
					{
						ChainGroup child;
						if ((child = groups[i]).IsMarkedDirty())
						{
							this.CollectNodes(child, ref context, level);
						}
					}
					return;
				}
				CalcChain[] units = group.GetChannels();
				for (int j = 0; j < count; j++)
				{
					CalcChain unit;
					if ((unit = units[j]).HasBitTwo())
					{
						if (!unit.IsEmptyNode())
						{
							this.AddNode(unit);
						}
						else
						{
							unit.ClearDirty();
						}
					}
				}
				return;
			}
		}
		else if (level == group.Primary.GetKind())
		{
			if (group.Primary.HasBitTwo())
			{
				if (!group.Primary.IsEmptyNode())
				{
					this.AddNode(group.Primary);
				}
				else
				{
					group.Primary.ClearDirty();
				}
			}
		}
		else if (level == group.Shadowed.GetKind())
		{
			if (group.Shadowed.HasBitTwo())
			{
				if (!group.Shadowed.IsEmptyNode())
				{
					this.AddNode(group.Shadowed);
				}
				else
				{
					group.Shadowed.ClearDirty();
				}
			}
		}
		else if (!group.Circular.IsEmptyNode())
		{
			this.AddNode(group.Circular);
		}
		else
		{
			group.Circular.ClearDirty();
			// With its last list empty the group itself is clean (ChainGroup.IsMarkedDirty is what CollectNodes asks
			// before it visits a group), so later collections stop visiting it.
			group.ClearDirty();
		}
	}
	private bool EvaluateNode(ref CalcContext context, CalcChain unit)
	{
		int pending;
		if ((pending = unit.GetHead()) != 0)
		{
			unit.ClearBitFive();
			context.SetUnit(unit);
			if (context.CalculateChain(pending))
			{
				return true;
			}
		}
		unit.ClearDirty();
		return false;
	}
	internal bool Recalculate(bool nested)
	{
		if (base.IsMarkedDirty())
		{
			if (!nested)
			{
				FlushPending();
				BeginCalc();
			}
			try
			{
				this.GetFrame().state.ClearFlags();
				this.GetFrame().state.ResetStatus();
				// Rules run only after a full calculation that was not cancelled. Any true result,
				// whether from cancellation or stopping, still notifies pending navigators.
				if (this.RunFullCalc() || this.RunRules() || !nested && this.RunDataTables())
				{
					this.NotifyNavigators();
					return true;
				}
			}
			finally
			{
				if (!nested)
				{
					EndCalc();
				}
			}
		}
		return false;
	}
	private void NotifyNavigators()
	{
#if CALC_UNCALLED_READABLE
		// The queue is never filled (AttachNavigator, the only writer, is uncalled), and the queued
		// objects are the other readable copy's calculation observers (IsAlive, IsChanged, GetOwner,
		// GetTarget, GetRule), not the cell pointer CellColumn.Navigator: the loops stay out.
		LinkedListNode<CellColumn.Navigator> node;
		// Drains the whole queue. A navigator is reset and its owner notified only when it is
		// still alive and has changed.
		while ((node = navigators.First) != null)
		{
			navigators.RemoveFirst();
			CellColumn.Navigator navigator;
			if ((navigator = node.Value).IsAlive() && navigator.IsChanged())
			{
				navigator.Reset();
				navigator.GetOwner().Notify(navigator.GetTarget(), false);
			}
		}
#else
		navigators.Clear();
#endif
	}
	private bool RunRules()
	{
		LinkedListNode<CellColumn.Navigator> node = navigators.First;
		if (node == null)
		{
			return false;
		}
#if CALC_UNCALLED_READABLE
		// See NotifyNavigators: the queue is never filled.
		phase = CalcPhase.Running;
		try
		{
			CompilerState frame = this.GetFrame();
			do
			{
				CellColumn.Navigator navigator = node.Value;
				壔.Rule rule = (壔.Rule)(object)navigator.GetRule();
				frame.state.SetNavigator(in navigator);
				// A true result stops with the current navigator still first in the queue. A
				// processed navigator is removed only after it applies successfully.
				if (rule.Apply(ref frame.state, navigator))
				{
					return true;
				}
				this.navigators.RemoveFirst();
				navigator.Reset();
				node = this.navigators.First;
			}
			while (node != null);
			phase = CalcPhase.Finished;
			// Applying rules can change cells, so one more full calculation runs under the
			// Finished phase. The phase always returns to Idle.
			return this.RunFullCalc();
		}
		finally
		{
			phase = CalcPhase.Idle;
		}
#else
		return false;
#endif
	}
	private void BeginCalc()
	{
		hasPending = false;
		phase = CalcPhase.Idle;
		hasPendingCalc = true;
		Host.BeginSuspend();
	}
	private void EndCalc()
	{
		Host.EndSuspend();
		hasPendingCalc = false;
	}
	private FormulaCore.FunctionEntry ParseResult(ref TextCursor cursor, bool unused)
	{
		int position = cursor.Position;
		cursor.SkipSpaces();
		FormulaCore.FunctionEntry result = NumberStyle.Create(cursor);
		// Parses a number without consuming input: the cursor position is restored whatever Create
		// read.
		cursor.Position = position;
		return result;
	}
	[SpecialName]
	internal bool IsCalculating()
	{
		return hasPendingCalc;
	}
	[SpecialName]
	internal CalcPhase GetPhase()
	{
		return phase;
	}
#if CALC_UNCALLED_READABLE
	// Uncalled; the rule tables (壔.AreaRef.RuleTable) are declared nowhere.
	internal bool HasRule(Worksheet sheet, int row, int column)
	{
		if (LocalRules.Contains(sheet, row, column))
		{
			return true;
		}
		if (ExternalRules.Contains(sheet, row, column))
		{
			return true;
		}
		return false;
	}
#endif
	[SpecialName]
	internal int GetRecalcDepth()
	{
		return recalcDepth;
	}
	internal void BumpVersion()
	{
		if (!autoRecalc)
		{
			autoRecalc = true;
			// The counter wraps before it reaches int.MaxValue. Counters and host versions are
			// reset together so that any version stamped before the wrap cannot compare as newer
			// than the restarted depth, which begins at 1.
			if (++recalcDepth == int.MaxValue)
			{
				recalcDepth = 1;
				ResetCounters();
				Host.ResetGenerations();
			}
		}
	}
	/// <summary>
	/// Called when the recalculation depth wraps (BumpVersion). No build holds a body: the engine
	/// keeps no other counter stamped with the depth (the stamps live with their callers, charts and
	/// validations, which compare them for inequality and so refresh once more at worst), and the
	/// formula generation stamps are reset by the workbook set (ResetGenerations) right after.
	/// </summary>
	private void ResetCounters()
	{
		lastVersion = 0;
	}
	internal int CommitVersion()
	{
		if (autoRecalc)
		{
			autoRecalc = false;
		}
		return recalcDepth;
	}
	internal struct FrameSlot
	{
		internal CellRule Rule;
		internal FormulaCore.FormulaResult Source;
		internal FormulaCore.FormulaResult Target;
		internal double Count;
		internal short Column;
		internal bool CollectValues;
		internal bool CollectAndCount;
		internal void Init(FormulaCore.FormulaResult source, FormulaCore.FormulaResult target, bool collectValues, bool collectAndCount)
		{
			Source = source;
			Target = target;
			CollectValues = collectValues;
			CollectAndCount = collectAndCount;
			Count = 0.0;
		}
		internal bool VisitMatch(ref CalcContext context, int index)
		{
			// This only counts and emits. A return of true tells the caller to handle the value
			// itself when there is no target column and values are being collected.
			Count += 1.0;
			if (Target != null)
			{
#if CALC_UNCALLED_READABLE
				// Unreached: a target column is set only by FrameSlot.Init, which nothing calls; its walker
				// (Walker, 凇.GetWalker, 凇.GetSheet/FirstColumn) is the readable copy's and declared nowhere.
				Target.GetWalker(ref context, index, Column).Emit(ref context);
#endif
				return false;
			}
			return CollectValues || CollectAndCount;
		}
		internal void VisitBlock(ref CalcContext context, int offset, int length)
		{
			Count += length;
			if (Target != null)
			{
				int startRow = context.StartRow;
				int endRow = context.EndRow;
				// Narrows the context to the matching block in the target column for the visit,
				// then restores the caller's row bounds.
#if CALC_UNCALLED_READABLE
				// Unreached: a target column is set only by FrameSlot.Init, which nothing calls; its walker
				// (Walker, 凇.GetWalker, 凇.GetSheet/FirstColumn) is the readable copy's and declared nowhere.
				context.StartRow = Target.drf + offset;
				context.EndRow = context.StartRow + length - 1;
				Target.GetSheet().GetColumn(Target.FirstColumn + Column).Visit(ref context);
#endif
				context.StartRow = startRow;
				context.EndRow = endRow;
			}
		}
		internal bool CountMatch(ref CalcContext context, int index)
		{
			if (Target != null)
			{
#if CALC_UNCALLED_READABLE
				// Unreached: a target column is set only by FrameSlot.Init, which nothing calls; its walker
				// (Walker, 凇.GetWalker, 凇.GetSheet/FirstColumn) is the readable copy's and declared nowhere.
				if (Target.GetWalker(ref context, index, Column).Test(ref context))
				{
					Count += 1.0;
				}
#endif
				return false;
			}
			return true;
		}
	}
	internal struct RangeCursor
	{
		internal CellRule RuleState;
		internal BlockMap Blocks;
		internal double Total;
		internal int Index;
		internal struct BlockMap
		{
			private RangeBitSet[] blockSets;
			private int rowCount;
			private int columnCount;
			private const int MaxIndex = int.MaxValue - 1;
			private int runStart;
			private int runEnd;
			private int currentColumn;
			private RangeBitSet current;
			internal void Seek(int column, ref int first, ref int last)
			{
				currentColumn = column;
				if (blockSets != null)
				{
					current = blockSets[column];
					if (current.Count > 0)
					{
						int run = current.Map(0);
						// Trims first and last to skip set runs that touch either end of the
						// column. In single-row mode, a marked column is made into an empty span
						// where first 1 is greater than last -1.
						if (current.Blocks[run].Start == 0)
						{
							first = current.Blocks[run].End + 1;
						}
						run = current.Map(current.Count - 1);
						if (current.Blocks[run].End == last)
						{
							last = current.Blocks[run].Start - 1;
						}
					}
				}
				else if (current.GetValue(column))
				{
					first = 1;
					last = -1;
				}
			}
			internal int NextBlock(int start, ref int offset, int end)
			{
				if (blockSets != null)
				{
					start += offset;
					int runIndex;
					int runLast;
					bool isSet;
					current.GetInterval(start, out runIndex, out runLast, out isSet);
					// The length is capped by the remaining span. When the run at start is set, it
					// is skipped and the following unset run is measured. A return of 0 means the
					// span is used up.
					int length = Math.Min(runLast - start + 1, end - offset);
					if (isSet)
					{
						offset = offset + length;
						if (offset == end)
						{
							return 0;
						}
						start += length;
						current.GetInterval(start, out runIndex, out runLast, out isSet);
						length = Math.Min(runLast - start + 1, end - offset);
					}
					return offset + length;
				}
				if (current.GetValue(currentColumn))
				{
					offset = 1;
					return 0;
				}
				return 1;
			}
			internal void Resize(int rows, int columns)
			{
				// The first call chooses the layout: more than one row gets one bit set per
				// column, while a single row uses one set indexed by column. Later calls only grow
				// or shrink the column count.
				if (rowCount == 0 && columnCount == 0)
				{
					if (rows > 1)
					{
						RangeBitSet[] sets = new RangeBitSet[columns];
						for (int i = 0; i < sets.Length; i++)
						{
							sets[i].Reset(false, MaxIndex);
						}
						blockSets = sets;
					}
					else
					{
						current.Reset(false, MaxIndex);
					}
					rowCount = rows;
					columnCount = columns;
				}
				else if (columns < columnCount)
				{
					columnCount = columns;
				}
				else if (blockSets != null)
				{
					if (columns > blockSets.Length)
					{
						Array.Resize(ref blockSets, columns);
					}
					while (columnCount < columns)
					{
						RangeBitSet[] sets = blockSets;
						int index = columnCount;
						columnCount = index + 1;
						sets[index].Reset(false, MaxIndex);
					}
				}
				else
				{
					if (columnCount < columns)
					{
						current.SetRange(columnCount, columns - 1, false);
					}
					columnCount = columns;
				}
				// A runEnd of -2 means no open run, so a row of -1 can never look contiguous with
				// it.
				runEnd = -2;
			}
			private static int CountBits(ref RangeBitSet set)
			{
				int total = 0;
				for (int i = 0; i < set.Count; i++)
				{
					RangeBitSet.RangeBit run = set.Blocks[set.Map(i)];
					total += run.End - run.Start + 1;
				}
				return total;
			}
			internal int CountBefore(ref RangeBitSet set)
			{
				int total = 0;
				for (int i = 0; i < set.Count; i++)
				{
					RangeBitSet.RangeBit run = set.Blocks[set.Map(i)];
					if (run.Start > columnCount)
					{
						break;
					}
					if (run.End < columnCount)
					{
						total += run.End - run.Start + 1;
						continue;
					}
					// Counts only the part of the run below columnCount. For example, a run of
					// 3..9 with columnCount 5 adds 2.
					total += columnCount - run.Start;
					break;
				}
				return total;
			}
			internal double CountAll()
			{
				if (blockSets != null)
				{
					double total = 0.0;
					for (int i = 0; i < columnCount; i++)
					{
						total += CountBits(ref blockSets[i]);
					}
					return total;
				}
				return CountBefore(ref current);
			}
			internal void SetRange(int row, int column, int count)
			{
				if (blockSets != null)
				{
					blockSets[column].SetRange(row, row + count - 1, true);
				}
				else
				{
					current.Set(column, true);
				}
			}
			internal void Select(int column)
			{
				currentColumn = column;
				if (blockSets != null)
				{
					current = blockSets[column];
				}
			}
			internal void Mark(int row)
			{
				if (blockSets != null)
				{
					// Contiguous rows extend the open run. A gap writes the finished run to the
					// set before a new run starts. Flush must be called to write out the last run.
					if (row != runEnd + 1)
					{
						if (runEnd >= 0)
						{
							current.SetRange(runStart, runEnd, true);
						}
						runStart = row;
					}
					runEnd = row;
				}
				else
				{
					current.Set(currentColumn, true);
				}
			}
			internal void MarkRange(int row, int count)
			{
				if (blockSets != null)
				{
					if (row != runEnd + 1)
					{
						if (runEnd >= 0)
						{
							current.SetRange(runStart, runEnd, true);
						}
						runStart = row;
					}
					runEnd = row + count - 1;
				}
				else
				{
					current.Set(currentColumn, true);
				}
			}
			internal void Flush(int column)
			{
				if (blockSets != null)
				{
					if (runEnd >= 0)
					{
						current.SetRange(runStart, runEnd, true);
						runEnd = -2;
					}
					// Writes the working copy back, because current holds the column's set by
					// value.
					blockSets[column] = current;
				}
			}
		}
	}
	internal struct CellRule
	{
		internal FormulaCore.FormulaResult Cell;
		internal FormulaCore.FormulaResult Scratch;
		internal bool IsActive;
		internal bool IsZero;
		internal bool IsTerminal;
		internal bool IsEligible;
		private bool isStrict;
		private WorkbookCulture.ArgFlags flags;
		private byte comparison;
		private byte mask;
		private const byte LessBit = 1;
		private const byte EqualBit = 2;
		private const byte GreaterBit = 4;
		internal void Restore()
		{
			if (IsActive && !((FormulaCore.CalcValue)Cell).IsTextValue())
			{
				((FormulaCore.CalcValue)Cell).MarkText();
				if (IsZero)
				{
					// Puts the parsed operator symbol back in front of the text so the operand
					// reads as it did before Init stripped it.
					Cell.dnp.Insert(0, FormulaCore.SymbolFor(GetComparison()));
				}
			}
		}
		internal void Init(ref CalcContext context, FormulaCore.FormulaResult operand, bool strict, WorkbookCulture.ArgFlags argumentFlags)
		{
			Cell = operand;
			isStrict = strict;
			flags = argumentFlags;
			SetComparison(FormulaCore.FormulaTokens.FormulaTokenCode.EQ);
			operand.ResolveToSingleValue(ref context);
			IsActive = ((FormulaCore.CalcValue)operand).IsTextValue();
			IsZero = false;
			IsTerminal = false;
			Scratch = null;
			if (IsActive)
			{
				SetComparison(FormulaCore.ParseComparison(context.DefaultContext, ref operand.dnp, GetComparison(), out IsZero));
				((FormulaCore.CalcValue)operand).Parse(ref context, FormulaCore.CalcValue.ConvertFlags.AllowAny);
				if (((FormulaCore.CalcValue)operand).IsTextValue())
				{
					// A strict equality test on text becomes an exact match when the criterion
					// text is empty or has no operator marker.
					if (strict && GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.EQ && (Cell.dnp.Length() == 0 || !IsZero))
					{
						flags |= WorkbookCulture.ArgFlags.ExactMatch;
					}
					WorkbookCulture.PrepareCriterion(ref operand.dnp, ref flags);
					// An empty text left after the operator marker makes the criterion terminal,
					// which Accepts and the Equal tests use to reject a match.
					if (IsZero && operand.dnp.Length() == 0)
					{
						IsTerminal = true;
					}
				}
			}
			else
			{
				operand.dnp.SetLength(0);
				// The readable copy's IsPending/Resolve (declared nowhere): an empty criterion counts
				// as 0, as a blank criterion cell does in the sheet functions (guess).
				if (((FormulaCore.CalcValue)operand).IsEmpty())
				{
					((FormulaCore.CalcValue)operand).ZeroIfEmpty();
				}
			}
			mask = MaskFor(GetComparison());
			this.UpdateEligibility();
		}
		/// <summary>
		/// Builds a three-bit mask where bit 0 accepts less, bit 1 accepts equal and bit 2 accepts
		/// greater. For example, LessOrEqual is 1|2 = 3 and NotEqual is 1|4 = 5. Any unlisted
		/// operator is treated as Greater (4).
		/// </summary>
		internal static byte MaskFor(FormulaCore.FormulaTokens.FormulaTokenCode op)
		{
			return op switch
			{
				FormulaCore.FormulaTokens.FormulaTokenCode.LT => 1, 
				FormulaCore.FormulaTokens.FormulaTokenCode.LE => 3, 
				FormulaCore.FormulaTokens.FormulaTokenCode.NE => 5, 
				FormulaCore.FormulaTokens.FormulaTokenCode.EQ => 2, 
				FormulaCore.FormulaTokens.FormulaTokenCode.GE => 6, 
				_ => 4, 
			};
		}
		internal void UpdateEligibility()
		{
			IsEligible = this.ComputeEligibility();
		}
		[SpecialName]
		internal bool HasTextMatch()
		{
			if (this.IsTextOperand())
			{
				return GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE;
			}
			return false;
		}
		internal bool MatchCell(SharedStringTable.StringBucket bucket, ref CalcContext context, ref Worksheet.CellRecord record)
		{
			if (this.IsTextOperand())
			{
				if (GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.EQ)
				{
					if (Cell.dnp.Length() == 0)
					{
						// With an empty criterion text, an empty cell matches only when there was
						// no operator marker. In strict mode, a marked empty criterion never
						// matches a non-empty cell.
						if (record.GetLength(bucket) == 0)
						{
							return !IsZero;
						}
						if (isStrict && IsZero)
						{
							return false;
						}
					}
					return record.MatchesPattern(ref context, bucket, ref Cell.dnp, flags);
				}
				if (GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.NE)
				{
					if (record.GetLength(bucket) == 0 && Cell.dnp.Length() == 0)
					{
						return IsZero;
					}
					return !record.MatchesPattern(ref context, bucket, ref Cell.dnp, flags);
				}
				record.CopyTo(bucket, ref context.formulaText);
				int order = context.DefaultContext.CompareIgnoreCase(ref context.formulaText, ref Cell.dnp);
				if (!this.TestSign(order))
				{
					return false;
				}
				// An empty criterion text never satisfies an ordering comparison, even after the
				// sign test passes.
				if (Cell.dnp.Length() == 0)
				{
					return false;
				}
			}
			else if (Cell != null)
			{
				if (!IsActive && Cell.GetKind() == FormulaCore.FormulaValueKind.Error)
				{
					return false;
				}
				if (GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.EQ)
				{
					if (Scratch == null)
					{
						Scratch = new FormulaCore.FormulaResult();
					}
					record.CopyTo(bucket, ref context.formulaText);
					Scratch.dnp = context.formulaText;
					((FormulaCore.CalcValue)Scratch).MarkText();
					// Parsing the cell text as an expression may set an error in the context, so
					// the previous error is restored and the comparison leaves no side effect.
					ValueError saved = context.Error;
					((FormulaCore.CalcValue)Scratch).Parse(ref context, FormulaCore.CalcValue.ConvertFlags.AllowNonEmpty);
					int result = Scratch.CompareWith(ref context, Cell);
					context.SetLastError(saved);
					// A terminal criterion never matches under Equal, even when the comparison
					// returns 0.
					if (result != 0 || IsTerminal)
					{
						return false;
					}
				}
				else if (GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE)
				{
					return false;
				}
			}
			return true;
		}
		internal bool MatchText(ref CalcContext context, ref EscapedNameBuffer text)
		{
			if (this.IsTextOperand())
			{
				if (GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.EQ)
				{
					if (Cell.dnp.Length() == 0)
					{
						if (text.Length() == 0)
						{
							return !IsZero;
						}
						if (isStrict && IsZero)
						{
							return false;
						}
					}
					return context.DefaultContext.MatchesCriterion(ref Cell.dnp, ref text, flags);
				}
				if (GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.NE)
				{
					if (text.Length() == 0 && Cell.dnp.Length() == 0)
					{
						return IsZero;
					}
					return !context.DefaultContext.MatchesCriterion(ref Cell.dnp, ref text, flags);
				}
				int order = context.DefaultContext.CompareIgnoreCase(ref text, ref Cell.dnp);
				if (!this.TestSign(order))
				{
					return false;
				}
				if (Cell.dnp.Length() == 0)
				{
					return false;
				}
			}
			else if (Cell != null)
			{
				if (!IsActive && Cell.GetKind() == FormulaCore.FormulaValueKind.Error)
				{
					return false;
				}
				if (GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.EQ)
				{
					if (Scratch == null)
					{
						Scratch = new FormulaCore.FormulaResult();
					}
					Scratch.dnp = text;
					((FormulaCore.CalcValue)Scratch).MarkText();
					ValueError saved = context.Error;
					((FormulaCore.CalcValue)Scratch).Parse(ref context, FormulaCore.CalcValue.ConvertFlags.AllowNonEmpty);
					int result = Scratch.CompareWith(ref context, Cell);
					context.SetLastError(saved);
					if (result != 0 || IsTerminal)
					{
						return false;
					}
				}
				else if (GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE)
				{
					return false;
				}
			}
			return true;
		}
		internal void MatchNumbers(ref CalcContext context, double[] data, int start, int length, ref FrameSlot slot, int index)
		{
			Span<double> values = data.AsSpan(start, length);
			if (this.IsNumberOperand())
			{
				double target = Cell.dno;
				if (slot.Target == null)
				{
					if (slot.CollectValues)
					{
						foreach (double value in values)
						{
							if (this.TestOrder(MathUtil.CompareApprox(value, target)) != 0)
							{
								context.Results.Add(value);
							}
						}
					}
					else if (slot.CollectAndCount)
					{
						foreach (double value in values)
						{
							if (this.TestOrder(MathUtil.CompareApprox(value, target)) != 0)
							{
								context.Results.Add(value);
								slot.Count++;
							}
						}
					}
					else
					{
						foreach (double value in values)
						{
							if (this.TestOrder(MathUtil.CompareApprox(value, target)) != 0)
							{
								slot.Count++;
							}
						}
					}
					return;
				}
#if CALC_UNCALLED_READABLE
				// Unreached: a target column is set only by FrameSlot.Init, which nothing calls; its walker
				// (Walker, 凇.GetWalker, 凇.GetSheet/FirstColumn) is the readable copy's and declared nowhere.
				Walker walker = slot.Target.GetWalker(ref context, index, slot.Column);
				int origin = context.ParseCursor.Row;
				if (slot.CollectValues)
				{
					for (int i = 0; i < values.Length; i++)
					{
						if (this.TestOrder(MathUtil.CompareApprox(values[i], target)) != 0)
						{
							// Moves the parse cursor forward by the gap between the current match
							// index and where the cursor already sits, so the walker emits the row
							// paired with values[i]. The cursor only ever moves forward, so
							// indices must rise.
							context.ParseCursor.Advance(i - (context.ParseCursor.Row - origin));
							walker.Emit(ref context);
						}
					}
					return;
				}
				for (int j = 0; j < values.Length; j++)
				{
					if (this.TestOrder(MathUtil.CompareApprox(values[j], target)) != 0)
					{
						context.ParseCursor.Advance(j - (context.ParseCursor.Row - origin));
						if (walker.Test(ref context))
						{
							slot.Count++;
						}
					}
				}
#endif
				return;
			}
			// A non-number criterion can match numbers only through NotEqual. A literal error
			// criterion that did not come from text parsing matches nothing.
			if ((IsActive || !((FormulaCore.CalcValue)Cell).IsError()) && this.GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.NE)
			{
				if (slot.Target != null)
				{
#if CALC_UNCALLED_READABLE
				// Unreached: a target column is set only by FrameSlot.Init, which nothing calls; its walker
				// (Walker, 凇.GetWalker, 凇.GetSheet/FirstColumn) is the readable copy's and declared nowhere.
					Walker walker = slot.Target.GetWalker(ref context, index, slot.Column);
					if (slot.CollectValues)
					{
						for (int k = 0; k < values.Length; k++)
						{
							walker.Emit(ref context);
							// The walker and the parse cursor step together. Every value matches
							// NotEqual against a non-number criterion, so each row is emitted and
							// the cursor advances once per value.
							context.ParseCursor.Advance();
						}
						return;
					}
					for (int l = 0; l < values.Length; l++)
					{
						if (walker.Test(ref context))
						{
							slot.Count++;
						}
						context.ParseCursor.Advance();
					}
#endif
					return;
				}
				// With no target, all values match, so the whole span is added at once. The count
				// is skipped only in pure collect mode, which mirrors the per-value branches
				// above.
				if (slot.CollectValues | slot.CollectAndCount)
				{
					context.Results.Add(values);
				}
				if (!slot.CollectValues)
				{
					slot.Count += length;
				}
			}
		}
		internal bool MatchNumber(ref CalcContext context, double value)
		{
			if (this.IsNumberOperand())
			{
				return this.TestOrder(MathUtil.CompareApprox(value, Cell.dno)) != 0;
			}
			if (Cell != null)
			{
				if (GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE || (!IsActive && ((FormulaCore.CalcValue)Cell).IsError()))
				{
					return false;
				}
			}
			return true;
		}
		internal bool MatchEmpty(ref CalcContext context)
		{
			if (this.IsNumberOperand())
			{
				// An empty cell compares as zero, so its order against the criterion is
				// -sign(target). For a target of 5, empty compares as less (-1), so it matches
				// "<5" but not ">5".
				int order = -Math.Sign(Cell.dno);
				return this.TestOrder(order) != 0;
			}
			if (Cell != null)
			{
				if (GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE || (!IsActive && ((FormulaCore.CalcValue)Cell).IsError()))
				{
					return false;
				}
			}
			return true;
		}
		internal bool MatchBoolean(ref CalcContext context, bool value)
		{
			if (Cell != null)
			{
				if (((FormulaCore.CalcValue)Cell).IsBool())
				{
					ValueError saved = context.Error;
					int order = -Cell.CompareWithLogical(ref context, value);
					context.SetLastError(saved);
					if (!this.TestSign(order))
					{
						return false;
					}
				}
				else if (GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE || (!IsActive && ((FormulaCore.CalcValue)Cell).IsError()))
				{
					return false;
				}
			}
			return true;
		}
		internal bool MatchError(ref CalcContext context, ValueError value)
		{
			if (Cell != null)
			{
				if (((FormulaCore.CalcValue)Cell).IsError())
				{
					ValueError saved = context.Error;
					int order = -Cell.CompareWithError(ref context, value);
					context.SetLastError(saved);
					if (!this.TestSign(order))
					{
						return false;
					}
				}
				else if (GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE)
				{
					return false;
				}
			}
			return true;
		}
		private bool ComputeEligibility()
		{
			if (Cell != null)
			{
				FormulaCore.FormulaValueKind kind = Cell.GetKind();
				if (kind == FormulaCore.FormulaValueKind.Text)
				{
					switch (GetComparison())
					{
					case FormulaCore.FormulaTokens.FormulaTokenCode.EQ:
						// An empty Equal criterion is eligible unless strict mode requires the
						// operator marker. A non-empty NotEqual criterion is also eligible.
						// Ordered text comparisons never are.
						return Cell.dnp.Length() == 0 && (!isStrict || IsZero);
					case FormulaCore.FormulaTokens.FormulaTokenCode.NE:
						return Cell.dnp.Length() != 0;
					default:
						return false;
					}
				}
				if (kind == FormulaCore.FormulaValueKind.Error)
				{
					return IsActive && GetComparison() == FormulaCore.FormulaTokens.FormulaTokenCode.NE;
				}
				// Kind 0 and NotEqual stay eligible. Every other kind with another operator does
				// not.
				if (kind != 0 && GetComparison() != FormulaCore.FormulaTokens.FormulaTokenCode.NE)
				{
					return false;
				}
			}
			return true;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int TestOrder(int order)
		{
			// Here the caller must pass an order of -1, 0 or 1. A larger magnitude would shift
			// past the three mask bits and the test would fail. Use TestSign for values that come
			// from CompareText or CompareBool.
			return (1 << (order + 1)) & mask;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private bool TestSign(int order)
		{
			// Maps the sign of order to 0, 1 or 2 without branching: a negative order gives 0,
			// zero gives 1 and a positive order gives 2. For example, order -7 becomes sign 0 and
			// is tested against the Less bit.
			int sign = 1 + (order >> 31) - (-order >> 31);
			return ((1 << sign) & mask) != 0;
		}
		private bool Accepts(int order)
		{
			switch (GetComparison())
			{
			case FormulaCore.FormulaTokens.FormulaTokenCode.LT:
				if (order >= 0)
				{
					return false;
				}
				break;
			case FormulaCore.FormulaTokens.FormulaTokenCode.LE:
				if (order > 0)
				{
					return false;
				}
				break;
			case FormulaCore.FormulaTokens.FormulaTokenCode.NE:
				if (order == 0 && !IsTerminal)
				{
					return false;
				}
				break;
			case FormulaCore.FormulaTokens.FormulaTokenCode.EQ:
				if (order != 0 || IsTerminal)
				{
					return false;
				}
				break;
			case FormulaCore.FormulaTokens.FormulaTokenCode.GE:
				if (order < 0)
				{
					return false;
				}
				break;
			default:
				if (order <= 0)
				{
					return false;
				}
				break;
			}
			return true;
		}
		[SpecialName]
		internal FormulaCore.FormulaTokens.FormulaTokenCode GetComparison()
		{
			return (FormulaCore.FormulaTokens.FormulaTokenCode)comparison;
		}
		[SpecialName]
		internal void SetComparison(FormulaCore.FormulaTokens.FormulaTokenCode op)
		{
			comparison = (byte)op;
		}
		[SpecialName]
		private bool IsTextOperand()
		{
			if (Cell != null)
			{
				return ((FormulaCore.CalcValue)Cell).IsTextValue();
			}
			return false;
		}
		[SpecialName]
		private bool IsNumberOperand()
		{
			if (Cell != null)
			{
				return ((FormulaCore.CalcValue)Cell).IsNumberValue();
			}
			return false;
		}
	}
	internal partial struct FormulaParser
	{
		private bool isBusy;
		private OperandClass operatorState;
		private bool hasRangeContext;
		private int columnOffset;
		private Worksheet filter;
		private CalcEngine compiler;
		private CompilerState compilerState;
		private ValueError error;
		private bool hasError;
		private FormulaScope contextKind;
		private bool allowsExternal;
		private FormulaCore.FunctionInfo currentFunction;
		private int kernelIndex;
		private FormulaCore.FormulaTokens.FormulaTokenCode currentOp;
		private bool inArgumentList;
		private bool boolValue;
		private double numberValue;
		private bool allowsFullReference;
		private int depth;
		private ParsedReference cursor;
		private ReferenceStyle referenceStyle;
		private int rowOffset;
		private TextCursor lexer;
		private int operandCount;
		private ushort parenDepth;
		private byte mode;
		private ExecState execState;
		private bool isComplete;
		private FormulaCore.Formula2[] formulas;
		private TextCursor savedLexer;
		private Workbook workbook;
		private Worksheet sheet;
	}
}
