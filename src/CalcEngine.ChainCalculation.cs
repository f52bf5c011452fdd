/*
 * Runs formula recalculation over chains of linked cell ranges, with links kept in the shared
 * Chains array, addressed by integer index, and with 0 ending a child list. CalculateTree prepares
 * a chain's head list through CalculateChain and then, when parallel evaluation is off, evaluates
 * its depth slots through CalculateLinks, which runs row ranges in sequence or in parallel chunks.
 * During preparation CheckChain and SetActiveChain record in activeChain and pendingIndex where a
 * link must move. CalculateChain reads those fields, together with depth and isVolatileResult, and
 * resets them after each link. CalculateCircular repeats evaluation of a circular chain until
 * changes fall below a threshold or the iterations run out.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;

internal sealed partial class CalcEngine : ChainGroup
{
  internal partial struct CalcContext
  {
    private static object[] EmptyArgs = new object[0];
    /// <summary>
    /// Parallel to RomanNumeralValues: the symbol at each index has the value at the same index,
    /// from largest to smallest.
    /// </summary>
    private static readonly char[] RomanNumeralSymbols = new char[] { 'M', 'D', 'C', 'L', 'X', 'V', 'I' };
    private static readonly short[] RomanNumeralValues = new short[] { 1000, 500, 100, 50, 10, 5, 1 };

    /// <summary>
    /// Computed once when the type is initialized, with integer division, so with a frequency of
    /// 10,000,000 and 10,000 ticks per millisecond it holds 1000.
    /// </summary>
    internal static long StartMilliseconds = Clock.GetFrequency() / TimeSpan.TicksPerMillisecond;

    /// <summary>
    /// Prepares every link from the given index to the end of its child list and returns true as
    /// soon as HasExternalLinks does. Links whose level has reached the threshold are only marked
    /// Evaluated. Links whose preparation picks another chain are moved there, and the walk resumes
    /// after their parent.
    /// </summary>
    internal bool CalculateChain(int link)
    {
      CellColumn.ChainLink[] links = this.Chains;
      CalcChain root = this.GetCursor();
      if (this.HasExternalLinks())
        return true;
      // With on-demand calculation on a non-root chain the threshold is 1, so only level-0 links
      // are prepared. Otherwise links are prepared until their level reaches 6.
      bool trackDepth = !Engine.CalculationOnDemand || root.IsRoot();
      int threshold = trackDepth ? 6 : 1;
      int scan = link;
      // If every link from here on has reached the threshold, the method returns before any state
      // is reset.
      while (links[scan].GetLevel() >= threshold)
      {
        scan = links[scan].GetChildLink();
        if (scan == 0)
          return this.HasExternalLinks();
      }
      if (this.HasExternalLinks())
        return true;
      // Every link from the starting one to the end of the list is set back to None before the
      // main walk.
      int mark = link;
      do
      {
        links[mark].SetState(ChainLinkState.None);
        mark = links[mark].GetChildLink();
      } while (mark != 0);
      FormulaCore.PrepareMode mode = (FormulaCore.PrepareMode)(trackDepth ? 0 : 1);
      while (true)
      {
        if (links[link].GetLevel() < threshold)
        {
          if (this.HasExternalLinks())
            return true;
          // Start 10 and End 14 give a count of 5 rows.
          int first = links[link].Start;
          int count = links[link].End - first + 1;
          // The parent index lets the walk resume at the parent's next child once this link has
          // been moved to another chain.
          matchIndex = links[link].GetParentLink();
          this.ResetPosition(links[link].Owner, first);
          FormulaCore.Formula2 formula = links[link].GetFormula();
          // The non-short-circuit & makes CheckChain run, and perhaps set activeChain, before
          // Prepare. The link stays only if the combined flags equal 쀉|삾, which needs that value
          // from both calls.
          FormulaCore.Formula2.qw prepared = formula.IsVolatile() ? CheckChain(this.ActiveReferences.Shadowed) & formula.Prepare(ref this, count, mode, false) : formula.Prepare(ref this, count, mode, false);
          // A formula that reads no cell is diverted from nothing on the root chain, which is
          // emptied after each calculation; it goes to the chain of its column, as one reading its
          // own column does (Worksheet.AdvanceChain), where a full calculation reaches it.
          if (prepared == (FormulaCore.Formula2.qw.쀉 | FormulaCore.Formula2.qw.삾) && root.IsRoot())
            prepared = CheckChain(((ChannelCollection)this.ActiveReferences).GetOrCreate(this.Engine, this.CurrentColumn()));
          // The link stays on this chain: it is marked Evaluated, its level rises by one, and it
          // is filed into a depth slot of the root when depth is tracked.
          if (prepared == (FormulaCore.Formula2.qw.쀉 | FormulaCore.Formula2.qw.삾))
          {
            links[link].SetState(ChainLinkState.Evaluated);
            links[link].SetLevel(links[link].GetLevel() + 1);
            int next = links[link].GetChildLink();
            if (pendingIndex != 0)
            {
              // Slots go up to 254. With depth 254 the pendingIndex branch still inserts into slot
              // 254, but the other branch skips it because 255 is not below 255.
              if (trackDepth && depth < 255)
              {
                root.InsertInSlot(depth, link, pendingIndex);
                // The dirty flag is cleared only for a volatile result or when parallel evaluation
                // is off. Otherwise the link stays dirty.
                if (isVolatileResult || !RuntimeConfig.ParallelEnabled)
                  links[link].ClearDirty();
              }
              pendingIndex = 0;
            }
            else if (trackDepth && depth + 1 < 255)
            {
              root.AddToSlot(depth + 1, link);
              if (isVolatileResult || !RuntimeConfig.ParallelEnabled)
                links[link].ClearDirty();
            }
            isVolatileResult = false;
            // Setting depth to -1 and clearing the volatile flag keeps the next link from seeing
            // this link's values.
            depth = -1;
            link = next;
            if (next != 0)
              continue;
            return this.HasExternalLinks();
          }
          // The link index is read again from the head navigator before the link is moved.
          link = ChainHead.GetNodeLink();
          isVolatileResult = false;
          depth = -1;
          // Preparation picked another chain. The link's level is reset to 0 so that chain
          // prepares it again, the link is removed from the cursor, and it is inserted after
          // pendingIndex or appended while holding the target chain's lock.
          if (activeChain != null)
          {
            activeChain.MarkDirty();
            links[link].SetLevel(0);
            this.GetCursor().Remove(link);
            lock (activeChain)
            {
              if (pendingIndex != 0)
              {
                activeChain.InsertAfter(link, pendingIndex, true, true);
                pendingIndex = 0;
              }
              else
              {
                activeChain.Append(link, false);
              }
            }
            if (!cursor.IsRoot())
              this.GetCursor().MergeUpTo(activeChain, true);
            activeChain = null;
            hasDeferred = false;
            // The walk resumes at the parent's next child, or at the root head when the link had
            // no parent.
            link = matchIndex != 0 ? links[matchIndex].GetChildLink() : root.GetHead();
            if (link == 0)
              return this.HasExternalLinks();
            // Links still Deferred at the resume point are set to 쀉 up to the first link that is
            // not Deferred.
            int pending = link;
            while (links[pending].GetState() == ChainLinkState.Deferred)
            {
              links[pending].SetState(ChainLinkState.쀉);
              pending = links[pending].GetChildLink();
              if (pending == 0)
                break;
            }
            continue;
          }
          pendingIndex = 0;
          // A deferred link gets its level raised and the walk restarts from the parent, like a
          // moved link, but nothing is moved.
          if (hasDeferred)
          {
            hasDeferred = false;
            links[link].SetLevel(links[link].GetLevel() + 1);
            link = matchIndex != 0 ? links[matchIndex].GetChildLink() : root.GetHead();
            if (link == 0)
              return this.HasExternalLinks();
            int pending = link;
            while (links[pending].GetState() == ChainLinkState.Deferred)
            {
              links[pending].SetState(ChainLinkState.쀉);
              pending = links[pending].GetChildLink();
              if (pending == 0)
                break;
            }
            continue;
          }
          // The ordinary case: the level rises, and the code below marks the link Evaluated and
          // steps to its child.
          links[link].SetLevel(links[link].GetLevel() + 1);
        }
        links[link].SetState(ChainLinkState.Evaluated);
        if ((link = links[link].GetChildLink()) == 0)
          break;
      }
      return this.HasExternalLinks();
    }

    /// <summary>
    /// Finds the first link in the list whose next cursor row still lies within its range,
    /// positions the context there and resumes through ContinueChain. A link with next row 12 and
    /// End 10 is skipped. Returns false when no link has rows left.
    /// </summary>
    internal bool EvaluateFirstPending(int link)
    {
      CellColumn.ChainLink[] links = this.Chains;
      this.SetUnit(links[link].GetSource());
      do
      {
        int row = links[link].GetNextCursor();
        if (row <= links[link].End)
        {
          this.ResetPosition(links[link].Owner, row);
          SnapshotCell = ChainHead;
          SnapshotCell.Advance(link);
          return this.ContinueChain();
        }
        link = links[link].GetChildLink();
      } while (link != 0);
      return false;
    }

    /// <summary>
    /// Prepares the head list first. When parallel evaluation is off, it then evaluates the slots
    /// in order, stopping at the first empty slot. Within each slot it evaluates entries from index
    /// 1 on and returns true on the first one that reports external links.
    /// </summary>
    internal bool CalculateTree(CalcChain tree)
    {
      this.SetUnit(tree);
      int first = tree.GetHead();
      if (first != 0)
      {
        tree.ClearBitFive();
        if (CalculateChain(first))
          return true;
      }
      if (!RuntimeConfig.ParallelEnabled)
      {
        for (int i = 0; i < tree.slots.Length; i++)
        {
          int count = tree.slots[i].GetCount();
          CalcChain.Slot[] entries = tree.slots[i].GetItems();
          if (count == 0)
            break;
          tree.ClearBitFive();
          for (int j = 1; j < count; j++)
          {
            if (CalculateLinks(tree, entries[j].first))
              return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Filled on first use by RunParallel, so later runs reuse the same thread-local setup and
    /// release delegates.
    /// </summary>
    private void InitFrameDelegates()
    {
      frameFactory = FunctionContext.ForCurrentThread;
      frameAction = FunctionContext.Release;
    }

    /// <summary>
    /// Runs asyncBody count times through Parallel.For, with a per-thread state from frameFactory
    /// that frameAction releases. ownerId holds the calling thread's id for the duration and is
    /// restored when Parallel.For returns.
    /// </summary>
    internal bool RunParallel(int count, Func<int, ParallelLoopState, CompilerState, CompilerState> asyncBody)
    {
      int prevSequence = ownerId;
      ownerId = AsyncBridge.GetCurrentThreadId();
      if (frameAction == null)
        InitFrameDelegates();
      Parallel.For(0, count, frameFactory, asyncBody, frameAction);
      ownerId = prevSequence;
      return HasExternalLinks();
    }

    /// <summary>
    /// Evaluates the rows after each link's cursor up to its End, for this link and its children,
    /// then resets the cursor. With Cursor 4 and End 9 the count is 5 and rows 5 to 9 are
    /// evaluated. A count of 1 evaluates one cell, and a count of 0 or less evaluates nothing.
    /// </summary>
    internal bool CalculateLinks(CalcChain tree, int link)
    {
      ParallelChunkRunner runner = null;
      CellColumn.ChainLink[] links = this.Chains;
      // A ref into the array, so cursor resets write to the stored link. It is re-pointed at each
      // child below.
      ref CellColumn.ChainLink current = ref links[link];
      this.SetUnit(current.GetSource());
      while (true)
      {
        if (this.HasExternalLinks())
          return true;
        int row = current.Cursor;
        int count = current.End - row;
        row++;
        if (count > 1)
        {
          bool evaluate = true;
          if (RuntimeConfig.ParallelEnabled)
          {
            if (current.IsLive())
            {
              this.ResetPosition(current.Owner, row);
              // For live links CalibrateBatch may narrow row and count, and a count of 0 leaves
              // nothing to evaluate.
              this.CalibrateBatch(link, ref row, ref count);
              evaluate = count != 0;
            }
            if (evaluate)
            {
              int chunkSize = current.GetTag();
              // A tag of 65535 turns chunking off. With 1000 rows and a tag of 300, the range
              // splits into (1000+299)/300 = 4 chunks.
              if (count > chunkSize && chunkSize != 65535)
              {
                if (runner == null)
                {
                  // One runner is cached on the context and reused. Only its row, chunk size and
                  // link index change per call.
                  runner = cachedWorker;
                  if (runner == null)
                  {
                    runner = new ParallelChunkRunner();
                    cachedWorker = runner;
                  }
                  runner.links = links;
                }
                runner.startRow = row;
                runner.chunkSize = chunkSize;
                runner.linkIndex = link;
                if (RunParallel((count + chunkSize - 1) / chunkSize, runner.Body))
                  return true;
                evaluate = false;
              }
            }
          }
          if (evaluate)
          {
            this.ResetPosition(current.Owner, row);
            if (current.GetFormula().EvaluateRows(ref this, count))
              return true;
          }
        }
        else if (count == 1)
        {
          this.ResetPosition(current.Owner, row);
          current.GetFormula().EvaluateIntoCell(ref this);
        }
        current.ResetCursor();
        // An index of 0 or below ends the child list.
        if ((link = current.GetChildLink()) <= 0)
          break;
        current = ref links[link];
      }
      return this.HasExternalLinks();
    }

    /// <summary>
    /// Evaluates the remaining cells of a circular chain without checking for change. It is used
    /// once EvaluateIteration has seen a large change. If the node has a predecessor, evaluateAll
    /// is set so every later cell is evaluated. Otherwise the walk stops at the first cell that is
    /// not an end cell.
    /// </summary>
    private bool EvaluateRemaining(CellColumn.Navigator node)
    {
      if (node.HasPrevious())
        this.evaluateAll = true;
      while (true)
      {
        if (!node.SeekUnevaluated())
        {
          SnapshotCell.Detach();
          return false;
        }
        if (!(node.IsEnd() | this.evaluateAll))
          return false;
        // The successor is taken before evaluation, and the walk continues from that saved
        // position.
        SnapshotCell = node.Next();
        this.SetNavigator(in node);
        node.쭙();
        node.GetFormula().EvaluateIntoCell(ref this);
        node.짯();
        node.쪤();
        node = SnapshotCell;
        if (node.IsDetached())
          break;
        if (this.HasExternalLinks())
          return true;
      }
      return false;
    }

    /// <summary>
    /// Evaluates the chain once in order, comparing each numeric result with its value before
    /// evaluation. A change of at least TodaySerial(), such as 10 becoming 10.5 against a threshold
    /// of 0.001, sets bit seven on the chain, and CalculateCircular then runs another pass. Once
    /// bit seven is set, the rest goes to EvaluateRemaining.
    /// </summary>
    private bool EvaluateIteration(CellColumn.Navigator node)
    {
      while (true)
      {
        if (!node.SeekUnevaluated())
        {
          SnapshotCell.Detach();
          return false;
        }
        SnapshotCell = node.Next();
        if (node.GetChain().HasBitSeven())
          return EvaluateRemaining(node);
        double before = node.GetValueKind() == Worksheet.CellAlignmentKind.Number ? node.GetNumber() : 0d;
        this.SetNavigator(in node);
        node.쭙();
        node.GetFormula().EvaluateIntoCell(ref this);
        node.짯();
        node.쪤();
        Worksheet.CellAlignmentKind kind = node.GetValueKind();
        // A default result kind counts as a change when the previous number's magnitude was itself
        // at least the threshold.
        if (kind == default)
        {
          if (Math.Abs(before) >= TodaySerial())
            node.GetChain().SetBitSeven();
        }
        else if (kind == Worksheet.CellAlignmentKind.Number && Math.Abs(node.GetNumber() - before) >= TodaySerial())
        {
          node.GetChain().SetBitSeven();
        }
        node = SnapshotCell;
        if (node.IsDetached())
          break;
        if (this.HasExternalLinks())
          return true;
      }
      return false;
    }

    /// <summary>
    /// Resolves the common chain of the given chain and the current target, or the cursor when
    /// there is no target, in the head's column. A result equal to the current target clears
    /// pendingIndex. A new target keeps the index only when it is the passed chain itself.
    /// </summary>
    internal void SetActiveChain(CalcChain chain, int index)
    {
      CalcChain resolved = chain.FindCommon(activeChain == null ? this.GetCursor() : activeChain, ChainHead.GetColumn());
      if (ReferenceEquals(activeChain, resolved))
      {
        pendingIndex = 0;
        return;
      }
      activeChain = resolved;
      pendingIndex = ReferenceEquals(resolved, chain) ? index : 0;
    }

    /// <summary>
    /// Returns Prepared and records a target chain when the link must move. A chain of lower kind
    /// qualifies only when its kind class is higher than the cursor's, and any other chain that is
    /// not the cursor qualifies. Otherwise returns 쀉|삾, the value CalculateChain treats as staying.
    /// </summary>
    internal FormulaCore.Formula2.qw CheckChain(CalcChain chain)
    {
      if (chain.GetKind() < this.GetCursor().GetKind())
      {
        if (chain.GetKindClass() > this.GetCursor().GetKindClass())
        {
          SetActiveChain(chain, 0);
          return FormulaCore.Formula2.qw.Prepared;
        }
      }
      else if (!ReferenceEquals(chain, this.GetCursor()))
      {
        SetActiveChain(chain, 0);
        return FormulaCore.Formula2.qw.Prepared;
      }
      return FormulaCore.Formula2.qw.쀉 | FormulaCore.Formula2.qw.삾;
    }

    internal bool CalculateCircular(CalcChain chain)
    {
      CellColumn.Navigator node = chain.GetFirstCursor();
      if (!node.IsDetached())
      {
        chain.SetBitFive();
        CalcChain.MarkList(this.Chains, chain.GetHead());
        while (!node.IsDetached())
        {
          node.쑇();
          node.MoveNext();
        }
        // Without iteration there is a single pass: evaluateAll is true, and the decrement reaches
        // 0 after it. With iteration and a maximum of 100, there are at most 100 passes.
        iterationsLeft = Engine.Iteration ? Engine.MaxIterations : 1;
        CellColumn.Navigator remaining;
        do
        {
          this.evaluateAll = iterationsLeft == 1 || chain.HasBitFive();
          chain.ClearBitFive();
          if (EvaluateIteration(chain.GetFirstCursor()))
            return true;
          // No cell changed enough, so the values have settled.
          if (!chain.HasBitSeven())
            break;
          chain.ClearFlag8();
          if (--iterationsLeft == 0)
            break;
          // When bit five was set during the pass, the chain's items from the first non-end entry
          // are relinked before the next pass.
          if (chain.HasBitFive())
          {
            CellColumn.Navigator scan = chain.GetFirstCursor();
            while (!scan.IsDetached())
            {
              if (!scan.IsEnd())
              {
                CellColumn.Navigator next = scan.Next();
                if (next.IsDetached())
                  break;
                chain.RelinkItem(scan);
                while (!next.IsSamePosition(in scan))
                {
                  CellColumn.Navigator previous = next;
                  next = previous.Next();
                  if (!previous.IsEnd())
                    chain.RelinkItem(previous);
                }
                break;
              }
              scan.MoveNext();
            }
            chain.ClearFlag64();
          }
          chain.ClearBitFive();
          // Every cell is invalidated and the owner is marked dirty so the next pass evaluates
          // them again. The loop ends when the chain has no cursor left.
          chain.InvalidateAll(false);
          Owner.MarkDirty();
          remaining = chain.GetFirstCursor();
        } while (!remaining.IsDetached());
      }
      chain.ClearDirty();
      return false;
    }

    /// <summary>
    /// Both loops depend on UnwindToken lowering nodeCount, since each turn unwinds the top node.
    /// </summary>
    private void UnwindAll()
    {
      while (this.nodeCount > 0)
        this.nodes[this.nodeCount - 1].UnwindToken(ref this);
    }

    internal void UnwindTo(int level)
    {
      while (this.nodeCount > level)
        this.nodes[this.nodeCount - 1].UnwindToken(ref this);
    }

    /// <summary>
    /// Merges the cursor up to the chain, then moves the head cell and each operand-stack head,
    /// from the top down, into the chain. It stops at the first cell whose own chain has a higher
    /// kind. The current cell is taken into the chain unless 'Ớ' holds, or the move starts after it
    /// when it already belongs there.
    /// </summary>
    private void AttachChain(CalcChain chain)
    {
      this.GetCursor().MergeUpTo(chain, false);
      CellColumn.Navigator start;
      if (!ReferenceEquals(chain, CurrentCell.GetChain()))
      {
        start = CellColumn.Navigator.GetEmpty();
        if (!CurrentCell.Ớ())
        {
          SnapshotCell.쀉(in CurrentCell);
          chain.TakeItem(CurrentCell);
          chain.SetBitFive();
        }
      }
      else
      {
        start = CurrentCell;
        start.MoveNext();
      }
      ref CellColumn.Navigator position = ref ChainHead;
      int next = iterationCount - 1;
      do
      {
        ref Worksheet.ArrayGuard guard = ref position.GetCells()[position.GetDataIndex()];
        SnapshotCell.쀉(in position);
        CalcChain owner = guard.GetCalcChain(Engine);
        if (chain.GetKind() < owner.GetKind())
          break;
        chain.MoveItem(in start, in position);
        if (next < 0)
          break;
        position = ref operandStack[next--].Head;
      } while (!position.IsDetached());
      cursor = chain;
      chain.SetBitFive();
    }

    /// <summary>
    /// Walks the head and the operand-stack heads, moving each cell into its owner's chain at the
    /// given level. It continues while the next owner's kind class is below that level, and
    /// afterwards points the cursor at the head's chain.
    /// </summary>
    private void SplitChains(CalcChainKind level)
    {
      ref CellColumn.Navigator position = ref ChainHead;
      int next = iterationCount - 1;
      CellColumn.Navigator start = CellColumn.Navigator.GetEmpty();
      CalcChain owner = position.GetCells()[position.GetDataIndex()].GetCalcChain(Engine);
      do
      {
        SnapshotCell.쀉(in position);
        CalcChain split = owner.GetOwner()[level];
        owner.MergeUpTo(split, false);
        if (start.IsDetached() || !ReferenceEquals(start.GetChain(), split))
          start = split.GetFirstCursor();
        split.TransferItem(in start, in position);
        split.SetBitFive();
        if (next < 0)
          break;
        position = ref operandStack[next--].Head;
        if (position.IsDetached())
          break;
        owner = position.GetCells()[position.GetDataIndex()].GetCalcChain(Engine);
      } while ((int)owner.GetKindClass() < (int)level);
      cursor = ChainHead.GetChain();
    }

    /// <summary>
    /// The node count is read before the marker is pushed. A count of 0 means this is the outermost
    /// evaluation, and everything is unwound once it is scheduled.
    /// </summary>
    private void EvaluateCurrent()
    {
      PrepareCurrent();
      int count = NodeCount();
      this.PushToken((FormulaCore.Formula2)FormulaCore.ChainedFormula.EvaluationMarker);
      CurrentCell.GetFormula().ScheduleEvaluation(ref this);
      if (CurrentCell.GetChain().HasBitEight())
        CurrentCell.GetChain().SetBitSeven();
      if (count == 0)
        UnwindAll();
    }

    /// <summary>
    /// Folds FindCommon over the cursor and the chain of each operand-stack head from the top down.
    /// It recomputes only when the owner changes and stops at a detached head.
    /// </summary>
    private CalcChain ResolveChain(CalcChain chain)
    {
      CalcChain owner = this.GetCursor();
      chain = chain.FindCommon(owner, ChainHead.GetColumn());
      int next = iterationCount - 1;
      while (next >= 0)
      {
        ref CellColumn.Navigator position = ref operandStack[next--].Head;
        if (position.IsDetached())
          break;
        CalcChain candidate = position.GetCells()[position.GetDataIndex()].GetCalcChain(Engine);
        if (!ReferenceEquals(owner, candidate))
        {
          owner = candidate;
          chain = chain.FindCommon(owner, ChainHead.GetColumn());
        }
      }
      return chain;
    }

    private void EnsureValueCapacity(int minimum)
    {
      // The new size is the largest of 1.5 times the count, 4 and minimum. A count of 10 with
      // minimum 12 gives 15, and a count of 2 gives 4. The new entries are then filled, so the
      // count ends equal to the array length.
      int size = this.segmentCount * 3 / 2;
      if (size < 4)
        size = 4;
      if (size < minimum)
        size = minimum;
      global::ArrayUtil.Resize<FormulaCore.FormulaResult>(ref this.segments, size);
      while (this.segmentCount < this.segments.Length)
      {
        this.segments[this.segmentCount] = new FormulaCore.FormulaResult();
        this.segmentCount++;
      }
    }

    private void PrepareCurrent()
    {
      CurrentCell.Collapse();
      this.PushState();
      this.ResetStatus();
      this.SetNavigator(in CurrentCell);
      CurrentCell.쭙();
    }

    /// <summary>
    /// Calls 쓼 on the head and then on operand-stack heads downward until it reaches CurrentCell,
    /// which must be among them. The index is pre-decremented here, unlike in the other walks.
    /// </summary>
    private void ResetFrames()
    {
      ref CellColumn.Navigator position = ref ChainHead;
      int next = iterationCount;
      while (true)
      {
        position.GetCells()[position.GetDataIndex()].쓼();
        if (position.IsSamePosition(in CurrentCell))
          break;
        position = ref operandStack[--next].Head;
      }
    }

    /// <summary>
    /// Exposes count results starting at offset in the segment array to custom functions. Each
    /// indexed member throws IndexOutOfRangeException outside 0 to count-1, so with offset 8 and
    /// count 3, index 2 reads segment 10.
    /// </summary>
    private sealed class ArgumentBuffer : IArguments
    {
      private int offset;
      private int count;
      private CompilerState compiler;

      internal ArgumentBuffer(CompilerState threadName)
      {
        compiler = threadName;
      }

      internal void SetRange(int index, int length)
      {
        offset = index;
        count = length;
      }

      [SpecialName]
      private FormulaCore.FormulaResult[] GetValues()
      {
        // The array is read from the compiler state on each access rather than stored.
        return compiler.state.SegmentArray;
      }

      IValue IArguments.this[int index]
      {
        get
        {
          if (index >= 0 && index < count)
          {
            FormulaCore.FormulaResult value = GetValues()[offset + index];
            value.ResolveToSingleValue(ref compiler.state);
            return value;
          }
          throw new IndexOutOfRangeException();
        }
      }

      int IArguments.Count
      {
        get { return count; }
      }

      int IArguments.CurrentColumn
      {
        get { return compiler.state.CurrentColumn(); }
      }

      /// <summary>
      /// Returns null for a detached head. The finally block puts the navigator back on the head
      /// even when writing the text throws.
      /// </summary>
      string IArguments.CurrentFormula
      {
        get
        {
          CellColumn.Navigator head = compiler.state.ChainHead;
          if (head.IsDetached())
            return null;
          compiler.state.ResetCellState();
          try
          {
            꼖 engine = compiler.state.Engine;
            head.GetCells()[head.GetDataIndex()].WriteFormulaText(engine, ref compiler.state, head.GetRow(), ref compiler.state.formulaText, engine.GetReferenceStyle(), true);
            return compiler.state.formulaText.ToString();
          }
          finally
          {
            compiler.state.SetNavigator(in head);
          }
        }
      }

      int IArguments.CurrentRow
      {
        get { return compiler.state.CurrentRow(); }
      }

      string IArguments.CurrentFunctionName
      {
        get { return compiler.state.FunctionEntry != null ? compiler.state.FunctionEntry.GetNameText(true) : compiler.state.customFunctionName; }
      }

      IWorksheet IArguments.CurrentWorksheet
      {
        get { return compiler.state.ActiveReferences; }
      }

      void IArguments.ClearError()
      {
        compiler.state.ResetStatus();
      }

      void IArguments.GetArrayDimensions(int index, out int rowCount, out int columnCount)
      {
        // 1 by 1 is assigned before the bounds check, so the out values are set even when the
        // method throws.
        rowCount = columnCount = 1;
        if (index >= 0 && index < count)
        {
          GetValues()[offset + index].GetSize(ref rowCount, ref columnCount);
          return;
        }
        throw new IndexOutOfRangeException();
      }

      /// <summary>
      /// Returns false and leaves the refs unchanged unless the head holds a range formula. Row and
      /// column indexes get the range's minimum and maximum corners.
      /// </summary>
      bool IArguments.GetArrayFormulaInfo(ref int formulaRowIndex, ref int formulaColumnIndex, ref int rowIndex, ref int columnIndex)
      {
        if (!compiler.state.ChainHead.IsDetached())
        {
          FormulaCore.RangeFormula arrayFormula = compiler.state.ChainHead.GetFormula() as FormulaCore.RangeFormula;
          if (arrayFormula != null)
          {
            GridRect range = arrayFormula.GetRange();
            formulaRowIndex = range.MinRow;
            formulaColumnIndex = range.MinColumn;
            rowIndex = range.MaxRow;
            columnIndex = range.MaxColumn;
            return true;
          }
        }
        return false;
      }

      IValue IArguments.GetArrayValue(int index, int row, int column)
      {
        if (index >= 0 && index < count)
        {
          int rows = 1;
          int columns = 1;
          FormulaCore.FormulaResult value = GetValues()[offset + index];
          value.GetSize(ref rows, ref columns);
          if (row >= 0 && row < rows && column >= 0 && column < columns)
          {
            // The item is read into a freshly pushed slot, which is popped before that slot's
            // value is returned.
            compiler.state.PushSlot();
            FormulaCore.FormulaResult result = compiler.state.ActiveSegment;
            value.GetItem(ref compiler.state, row, column, (FormulaCore.CalcValue)result);
            compiler.state.PopSlot();
            return result;
          }
        }
        throw new IndexOutOfRangeException();
      }

      bool IArguments.GetLogical(int index)
      {
        if (index >= 0 && index < count)
          return GetValues()[offset + index].ToBool(ref compiler.state);
        throw new IndexOutOfRangeException();
      }

      double IArguments.GetNumber(int index)
      {
        if (index >= 0 && index < count)
          return GetValues()[offset + index].ToNumber(ref compiler.state);
        throw new IndexOutOfRangeException();
      }

      string IArguments.GetText(int index)
      {
        if (index >= 0 && index < count)
        {
          // Converts a copy in a pushed slot, so the stored argument keeps its type. Returns an
          // empty string when the converted value is not text.
          compiler.state.PushSlot();
          FormulaCore.FormulaResult value = compiler.state.ActiveSegment;
          value.SetOperator(ref compiler.state, GetValues()[offset + index], false);
          value.ConvertToText(ref compiler.state);
          compiler.state.PopSlot();
          if (!((FormulaCore.CalcValue)value).IsTextValue())
            return "";
          return value.dnp.ToString();
        }
        throw new IndexOutOfRangeException();
      }
    }

    /// <summary>
    /// Keeps a running sum and the last value added. On read, a sum far smaller than the last value
    /// counts as rounding residue. For 0.1 + 0.2 - 0.3 the sum is about 5.55e-17 against a last
    /// value of -0.3, binary exponents near -54 and -2, a gap below -49, so the result is 0.
    /// </summary>
    internal struct ResultSlot
    {
      private double sum;
      private double last;

      internal void CopyFrom(ref ResultSlot value)
      {
        sum = value.sum;
        last = value.last;
      }

      internal void ResetSum()
      {
        sum = 0d;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void Add(double value)
      {
        sum += value;
        last = value;
      }

      /// <summary>
      /// Both bulk overloads read the last element, so they expect at least one value. An empty
      /// range throws.
      /// </summary>
      internal void Add(Span<double> span)
      {
        double total = sum;
        for (int i = 0; i < span.Length; i++)
          total += span[i];
        sum = total;
        last = span[span.Length - 1];
      }

      internal void Add(double[] values, int offset, int count)
      {
        Span<double> span = values.AsSpan(offset, count);
        double total = sum;
        for (int i = 0; i < span.Length; i++)
          total += span[i];
        sum = total;
        last = span[span.Length - 1];
      }

      internal void ResetLast()
      {
        last = 0d;
      }

      internal double GetSum(ref CalcContext evaluationContext)
      {
        double magnitude = Math.Abs(sum);
        // NaN and infinity fail this test and report a Num error. Magnitudes below the smallest
        // normal double, including zero, give 0.
        if (magnitude <= double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014e-308)
          {
            int lastExponent = global::MathUtil.GetBinaryExponent(ref last);
            if (global::MathUtil.GetBinaryExponent(ref sum) - lastExponent >= -49 || last == 0d || last == -sum)
              return sum;
          }
          return 0d;
        }
        evaluationContext.ReportError(ValueError.Num);
        return 0d;
      }

      /// <summary>
      /// Writes the rounded sum like GetSum. When the context has already failed, or the sum
      /// overflows and sets Num, an error is written instead.
      /// </summary>
      internal void Store(ref CalcContext evaluationContext)
      {
        if (evaluationContext.IsSuccess())
        {
          double magnitude = Math.Abs(sum);
          if (magnitude <= double.MaxValue)
          {
            if (magnitude >= 2.2250738585072014e-308)
            {
              int lastExponent = global::MathUtil.GetBinaryExponent(ref last);
              if (global::MathUtil.GetBinaryExponent(ref sum) - lastExponent >= -49 || last == 0d || last == -sum)
              {
                evaluationContext.WriteNumber(sum);
                return;
              }
            }
            evaluationContext.WriteNumber(0d);
            return;
          }
          evaluationContext.lastError = ValueError.Num;
        }
        evaluationContext.WriteError();
      }
    }

    // Used to store async parallel execution state.
    private sealed class ParallelChunkRunner
    {
      internal int startRow;
      internal int chunkSize;
      internal CellColumn.ChainLink[] links;
      internal int linkIndex;
      /// <summary>
      /// Created once per runner, so RunParallel always receives the same delegate.
      /// </summary>
      internal readonly Func<int, ParallelLoopState, CompilerState, CompilerState> Body;

      internal ParallelChunkRunner()
      {
        Body = RunChunk;
      }

      /// <summary>
      /// Chunk i starts at startRow + i * chunkSize and is cut off at the link's End. With rows 5
      /// to 1004 and a chunk of 300, chunk 3 starts at 905 and covers 100 rows. Each thread
      /// evaluates with its own state, and a true result breaks the loop.
      /// </summary>
      private CompilerState RunChunk(int i, ParallelLoopState state, CompilerState threadName)
      {
        int row = startRow + i * chunkSize;
        int count = Math.Min(links[linkIndex].End - row + 1, chunkSize);
        threadName.state.Reset(links[linkIndex].Owner, row);
        if (threadName.state.ChainHead.GetFormula().EvaluateRows(ref threadName.state, count))
          state.Break();
        return threadName;
      }
    }

    private enum EvalOutcome
    {
      None,
      Partial,
      Complete,
      Aborted,
    }

    /// <summary>
    /// Holds a copy of the context's position and evaluation fields so nested evaluation can be
    /// undone. Column fields are stored as short, so they must fit in 16 bits.
    /// </summary>
    private struct StatementNode
    {
      internal CellColumn.Navigator Head;
      private CellColumn.CellCursor parseCursor;
      private int columnIndex;
      private short colBase;
      private int rowCount;
      private short colCount;
      private int currentRow;
      private short currentCol;
      private ResultSlot results;
      private FrameSlot frame;
      private Worksheet activeRefs;
      private CalcChain cursor;
      private int startRow;
      private short startCol;
      private int endRow;
      private short endCol;
      private bool hasResult;
      private ValueError lastError;
      private bool isNumeric;
      private bool isText;
      private bool isLogical;
      private bool isDate;

      internal void Save(ref CalcContext context)
      {
        Head.Assign(ref context.ChainHead);
        parseCursor.CopyFrom(ref context.ParseCursor);
        columnIndex = context.columnIndex;
        colBase = (short)context.colBase;
        rowCount = context.RowCount;
        colCount = (short)context.ColCount;
        currentRow = context.currentRow;
        currentCol = (short)context.currentCol;
        results = context.Results;
        frame = context.frame;
        activeRefs = context.activeRefs;
        cursor = context.cursor;
        startRow = context.StartRow;
        startCol = (short)context.StartCol;
        endRow = context.EndRow;
        endCol = (short)context.EndCol;
        lastError = context.lastError;
        hasResult = context.HasResult;
        isNumeric = context.IsNumeric();
        isText = context.IsText();
        isLogical = context.IsLogical();
        isDate = context.IsDate();
      }

      /// <summary>
      /// Writes everything back, taking the cursor from Head's chain when Head is attached. The
      /// four saved type flags go to inRange, forceRecalc, keepValue and dateFlag. Head, activeRefs
      /// and cursor are then cleared, so the node keeps no references after a restore.
      /// </summary>
      internal void Restore(ref CalcContext context)
      {
        context.ChainHead.Assign(ref Head);
        context.ParseCursor.CopyFrom(ref parseCursor);
        context.columnIndex = columnIndex;
        context.colBase = colBase;
        context.RowCount = rowCount;
        context.ColCount = colCount;
        context.SetRow(currentRow);
        context.SetColumn(currentCol);
        context.Results = results;
        context.frame = frame;
        context.activeRefs = activeRefs;
        context.cursor = !Head.IsDetached() ? Head.GetChain() : cursor;
        context.StartRow = startRow;
        context.StartCol = startCol;
        context.EndRow = endRow;
        context.EndCol = endCol;
        context.lastError = lastError;
        context.HasResult = hasResult;
        context.inRange = isNumeric;
        context.forceRecalc = isText;
        context.keepValue = isLogical;
        context.dateFlag = isDate;
        Head.Detach();
        activeRefs = null;
        cursor = null;
      }
    }
  }

  internal struct ChainPosition
  {
    internal CalcChain Chain;
    internal int Index;
  }

  internal enum CalcPhase
  {
    Idle,
    Running,
    Finished
  };
}
