/*
 * Stores an integer for every position from 0 to an upper bound as a sorted list of
 * non-overlapping inclusive runs; positions no run covers read as a default value. The runs live
 * in a gap buffer: logical run indices map to array slots through PhysicalIndex, and MoveGap,
 * InsertRuns, RemoveCurrent and RemoveRuns move the gap to wherever runs are added or dropped, so
 * edits near each other stay cheap. Most methods share a cursor plus a cached copy of its run
 * (current): Seek moves it, and edits write each change both to current and to the array slot.
 * Range operations such as SetRange, ClearRange, Remove, Shift, CopyRange and MergeRange are built
 * from the indexer setter, Seek and the gap primitives, and several finish by fusing touching runs
 * of equal value.
 */
using System;
using System.Diagnostics;

/// <summary>
/// A value type holding a reference to the run array, so copying the struct shares that array while
/// count, cursor and gap fields diverge; Clone gives the copy an array of its own.
/// </summary>
internal struct RunMap {
    /// <summary>
    /// Logical run index of the run cached in current, not an array slot; convert it with
    /// PhysicalIndex before touching runs.
    /// </summary>
    private int cursor;

    /// <summary>
    /// Largest addressable position; TryGetRun's trailing default stretch, NextBoundary's fallback
    /// of UpperBound + 1 and the clipping in Shift all use it.
    /// </summary>
    private int upperBound;

    /// <summary>
    /// Logical run index where the unused slots begin; runs with an index at or after it sit
    /// gapLength slots further along in the array.
    /// </summary>
    private int gapStart;

    private int gapLength;

    /// <summary>
    /// Number of live runs, not the array length; slots inside the gap hold stale data.
    /// </summary>
    private int count;

    /// <summary>
    /// Copy of runs[PhysicalIndex(Cursor)]. Run is a struct, so changing current leaves the array
    /// untouched; edits therefore write the same field to both, and skipping either side leaves the
    /// cache and the array disagreeing.
    /// </summary>
    internal RunMap.Run current;

    private RunMap.Run[] runs;

    /// <summary>
    /// Value reported for every position that no run covers.
    /// </summary>
    private int defaultValue;

    /// <summary>
    /// When set, writing the default through the indexer or SetRange clears those positions instead
    /// of storing a run that carries the default.
    /// </summary>
    internal bool treatDefaultAsEmpty;

    /// <summary>
    /// Shared zero-length array used when there are no runs to hold.
    /// </summary>
    private static RunMap.Run[] emptyRuns = new RunMap.Run[0];

    /// <summary>
    /// One stretch of positions Start..End, both inclusive, sharing Value; a single position has
    /// Start == End.
    /// </summary>
    internal struct Run {
        private int start;

        private int end;

        private int value;

        internal Run(int start, int end, int value)
        {
            this.start = start;
            this.end = end;
            this.value = value;
        }

        internal void Set(int start, int end, int value)
        {
            this.Start = start;
            this.End = end;
            this.Value = value;
        }

        internal int Start
        {
            get { return this.start; }
            set { this.start = value; }
        }

        internal int End
        {
            get { return this.end; }
            set { this.end = value; }
        }

        internal int Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Compares all three fields; the ref overload does the same without copying its argument.
        /// </summary>
        internal bool Matches(RunMap.Run other)
        {
            return this.Start == other.Start && this.End == other.End && this.Value == other.Value;
        }

        internal bool Matches(ref RunMap.Run other)
        {
            return this.Start == other.Start && this.End == other.End && this.Value == other.Value;
        }

        internal void Verify()
        {
        }

        /// <summary>
        /// Compares only the values and ignores the bounds.
        /// </summary>
        internal bool HasSameValue(ref RunMap.Run other)
        {
            return this.Value == other.Value;
        }
    }

    /// <summary>
    /// Binary search over logical run indices that, unlike Seek, leaves the cursor alone. With runs
    /// [0-4:7] and [10-12:3], Lookup(11) probes run 0, finds 11 &gt; 4, then probes run 1 and
    /// returns 3. Lookup(6) probes run 0 and then run 1, lands before its Start with middle &lt;=
    /// low, and returns defaultValue.
    /// </summary>
    internal int Lookup(int index)
    {
        int high = this.count - 1;
        if (high >= 0)
        {
            int low = 0;
            while (true)
            {
                int middle = (low + high) >> 1;
                int position = this.PhysicalIndex(middle);
                if (index > this.runs[position].End)
                {
                    if (middle >= high)
                    {
                        break;
                    }
                    low = middle + 1;
                }
                else
                {
                    if (index >= this.runs[position].Start)
                    {
                        return this.runs[position].Value;
                    }
                    if (middle <= low)
                    {
                        break;
                    }
                    high = middle - 1;
                }
            }
        }
        return this.defaultValue;
    }

    internal int this[int index]
    {
        // Moves the shared cursor through Seek; Lookup reads without moving it.
        get
        {
            if (!this.Seek(index))
            {
                return this.defaultValue;
            }
            return this.current.Value;
        }
        // Writing one position picks among these cases: appending past the last run, filling a
        // default gap (growing a neighbouring run, fusing two runs, or inserting a one-position
        // run), and overwriting inside a run (changing a one-position run, handing the position to
        // a matching neighbour, or splitting the run into two or three pieces).
        set
        {
            if (this.treatDefaultAsEmpty && this.defaultValue == value)
            {
                this.ClearRange(index, index);
                return;
            }
            while (true)
            {
                // Fast path for sequential appends, taken without seeking. If the last run is
                // [3-5:2], setting 6 to 2 grows it to [3-6:2], and setting 8 to 2 appends [8-8:2].
                if (this.Cursor == this.count - 1 && index > this.current.End)
                {
                    if (index == this.current.End + 1 && value == this.current.Value)
                    {
                        this.current.End = this.current.End + 1;
                        this.runs[this.PhysicalIndex(this.Cursor)].End = this.current.End;
                        return;
                    }
                    if (this.IsSkippedValue(value))
                    {
                        return;
                    }
                    // MoveGap(count, 1) places the gap after every run with room for one more;
                    // raising count and gapStart by one then claims its first slot as the new last
                    // run.
                    this.MoveGap(this.count, 1);
                    this.count++;
                    this.gapStart++;
                    this.gapLength--;
                    this.current.End = index;
                    this.current.Start = index;
                    this.current.Value = value;
                    this.OnValueAdded(value);
                    this.Cursor++;
                    this.runs[this.Cursor] = this.current;
                    return;
                }
                // From here index lies in a default gap, and Seek left the cursor on a run
                // bordering that gap, which the neighbour checks below rely on.
                if (!this.Seek(index))
                {
                    if (this.IsSkippedValue(value))
                    {
                        return;
                    }
                    if (this.count > 0)
                    {
                        // Index sits just past the cursor run and the value matches, so the run
                        // grows by one, and if that closes the gap to a next run of the same value
                        // the two are fused. Example: [0-2:1],[4-6:1], setting 3 to 1 gives
                        // [0-3:1], and MergeAdjacent then makes [0-6:1].
                        if (index == this.current.End + 1 && this.current.Value == value)
                        {
                            this.current.End = this.current.End + 1;
                            this.runs[this.PhysicalIndex(this.Cursor)].End = this.current.End;
                            if (this.Cursor + 1 < this.count)
                            {
                                int next = this.PhysicalIndex(this.Cursor + 1);
                                if (this.current.End + 1 == this.runs[next].Start && value == this.runs[next].Value)
                                {
                                    this.MergeAdjacent();
                                }
                            }
                            return;
                        }
                        // Mirror of the case above: the run grows one position downward and may
                        // fuse with the previous run.
                        if (index == this.current.Start - 1 && this.current.Value == value)
                        {
                            this.current.Start = this.current.Start - 1;
                            this.runs[this.PhysicalIndex(this.Cursor)].Start = this.current.Start;
                            if (this.Cursor > 0)
                            {
                                int previous = this.PhysicalIndex(this.Cursor - 1);
                                if (this.current.Start == this.runs[previous].End + 1 && value == this.runs[previous].Value)
                                {
                                    this.MergeAdjacent();
                                }
                            }
                            return;
                        }
                        // The cursor run may lie on the far side of the gap, so the runs on the
                        // other side of it get the same grow-by-one test.
                        if (this.Cursor + 1 < this.count)
                        {
                            int next = this.PhysicalIndex(this.Cursor + 1);
                            if (index + 1 == this.runs[next].Start && value == this.runs[next].Value)
                            {
                                this.runs[next].Start = this.runs[next].Start - 1;
                                return;
                            }
                        }
                        if (this.Cursor > 0)
                        {
                            int previous = this.PhysicalIndex(this.Cursor - 1);
                            if (index - 1 == this.runs[previous].End && value == this.runs[previous].Value)
                            {
                                this.runs[previous].End = this.runs[previous].End + 1;
                                return;
                            }
                        }
                    }
                    // No neighbour can absorb the position, so a one-position run is inserted.
                    // InsertRuns opens a slot after the cursor and the current run is copied into
                    // it. If index lies before that run, the new run takes the cursor's old slot;
                    // otherwise the cursor advances into the new slot. Example: [5-6:1] with the
                    // cursor on it, setting 2 to 9 gives [2-2:9],[5-6:1].
                    this.InsertRuns(1);
                    if (this.Cursor + 1 < this.Count)
                    {
                        this.runs[this.PhysicalIndex(this.Cursor + 1)] = this.current;
                    }
                    // Count 1 here means the map was empty before the insert; current then holds
                    // no real run and the cursor must stay on run 0.
                    if (this.count != 1 && index > this.current.End)
                    {
                        this.Cursor++;
                    }
                    this.current.End = index;
                    this.current.Start = index;
                    this.OnValueAdded(value);
                    this.current.Value = value;
                    this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
                    return;
                }
                // Index is inside the cursor run; an equal value changes nothing.
                if (this.current.Value == value)
                {
                    return;
                }
                // A one-position run only needs its value replaced; MergeAdjacent then fuses it
                // with touching neighbours that now match.
                if (this.current.Start == this.current.End)
                {
                    if (!this.IsSkippedValue(value))
                    {
                        this.OnValueAdded(value);
                        this.OnValueRemoved(this.current.Value);
                        this.current.Value = value;
                        this.runs[this.PhysicalIndex(this.Cursor)].Value = value;
                        this.MergeAdjacent();
                        return;
                    }
                    this.RemoveCurrent();
                    return;
                }
                // Changing a run's first position: a touching previous run with the target value
                // takes the position and this run shrinks by one. Otherwise the run splits into
                // [index] with the new value and [index+1..End] with the old one. Example:
                // [0-1:4],[2-5:1], setting 2 to 4 gives [0-2:4],[3-5:1] with the cursor on the
                // first run.
                if (index == this.current.Start)
                {
                    if (this.Cursor > 0)
                    {
                        int previous = this.PhysicalIndex(this.Cursor - 1);
                        if (this.runs[previous].End + 1 == index && this.runs[previous].Value == value)
                        {
                            int runIndex = this.Cursor;
                            this.Cursor = runIndex - 1;
                            int position = this.PhysicalIndex(runIndex);
                            this.runs[position].Start = this.runs[position].Start + 1;
                            this.runs[previous].End = this.runs[previous].End + 1;
                            this.current = this.runs[previous];
                            return;
                        }
                    }
                    if (!this.IsSkippedValue(value))
                    {
                        this.InsertRuns(1);
                        // Fills the slot InsertRuns just opened after the cursor with the
                        // remainder of the old run.
                        this.WriteRun(this.Cursor + 1, index + 1, this.current.End, this.current.Value);
                        this.current.End = index;
                        this.OnValueAdded(value);
                        this.current.Value = value;
                        this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
                        return;
                    }
                    this.current.Start = this.current.Start + 1;
                    this.runs[this.PhysicalIndex(this.Cursor)].Start = this.current.Start;
                    continue;
                }
                // An index strictly inside the run is handled after the loop by a three-way split.
                if (index != this.current.End)
                {
                    break;
                }
                // Changing a run's last position mirrors the first-position case: a touching next
                // run with the target value takes it, or a new run [index..index] is inserted
                // after the shortened run.
                if (this.Cursor + 1 < this.count)
                {
                    int next = this.PhysicalIndex(this.Cursor + 1);
                    if (this.runs[next].Start - 1 == index && this.runs[next].Value == value)
                    {
                        int runIndex = this.Cursor;
                        this.Cursor = runIndex + 1;
                        int position = this.PhysicalIndex(runIndex);
                        this.runs[position].End = this.runs[position].End - 1;
                        this.runs[next].Start = this.runs[next].Start - 1;
                        this.current = this.runs[next];
                        return;
                    }
                }
                if (!this.IsSkippedValue(value))
                {
                    this.InsertRuns(1);
                    int position = this.PhysicalIndex(this.Cursor);
                    this.runs[position].End = this.runs[position].End - 1;
                    this.current.Start = index;
                    this.OnValueAdded(value);
                    this.current.Value = value;
                    this.Cursor++;
                    this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
                    return;
                }
                this.current.End = this.current.End - 1;
                this.runs[this.PhysicalIndex(this.Cursor)].End = this.current.End;
            }
            // Three-way split: the run keeps Start..index-1, a new run holds index, and a run with
            // the old value covers index+1..End. Example: [0-9:1], setting 5 to 2 gives
            // [0-4:1],[5-5:2],[6-9:1] with the cursor on the middle run.
            if (!this.IsSkippedValue(value))
            {
                this.InsertRuns(2);
                this.runs[this.PhysicalIndex(this.Cursor)].End = index - 1;
                this.Cursor++;
                this.WriteRun(this.Cursor + 1, index + 1, this.current.End, this.current.Value);
                this.OnValueAdded(this.current.Value);
                this.OnRunAdded(this.Cursor + 1);
                this.current.End = index;
                this.current.Start = index;
                this.OnValueAdded(value);
                this.current.Value = value;
                this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
                return;
            }
            this.InsertRuns(1);
            this.runs[this.PhysicalIndex(this.Cursor)].End = index - 1;
            this.Cursor++;
            this.current.Start = index + 1;
            this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
            this.OnValueAdded(this.current.Value);
            this.OnRunAdded(this.Cursor);
        }
    }

    internal int Count
    {
        get { return this.count; }
    }

    /// <summary>
    /// Rebuilds the run list for a new default. Every stretch the old default covered becomes an
    /// explicit run of the old default, runs already holding the new default are dropped, and
    /// AppendRun joins touching output runs of equal value. Example with upper bound 9, default 0
    /// and one run [3-4:5]: switching the default to 5 yields [0-2:0],[5-9:0]. Afterwards the gap
    /// sits after the last run and the cursor is on run 0.
    /// </summary>
    internal void ReplaceDefaultValue(sg_썀 context, int argument, int newDefault)
    {
        if (this.defaultValue == newDefault)
        {
            return;
        }
        int next = 0;
        int written = 0;
        sg_싾<RunMap.Run> buffer = default(sg_싾<RunMap.Run>);
        buffer.빻();
        // Runs are read in logical order and output is written from slot 0 upward; the physical
        // slot passed as sourcePosition tells AppendRun which slot is still to be read.
        for (int i = 0; i < this.count; i++)
        {
            RunMap.Run run = this.runs[this.PhysicalIndex(i)];
            if (run.Start > next)
            {
                this.AppendRun(context, argument, next, run.Start - 1, this.defaultValue, newDefault, this.PhysicalIndex(i), ref written, ref buffer);
            }
            this.AppendRun(context, argument, run.Start, run.End, run.Value, newDefault, this.PhysicalIndex(i), ref written, ref buffer);
            this.OnValueRemoved(run.Value);
            next = run.End + 1;
        }
        // The tail after the last run, up to UpperBound, also held the old default.
        if (next <= this.UpperBound)
        {
            this.AppendRun(context, argument, next, this.UpperBound, this.defaultValue, newDefault, this.runs.Length - 1, ref written, ref buffer);
        }
        // Whichever array holds the output, written becomes the new count and every slot after it
        // forms one gap at the end.
        if (buffer.뺜() != 0)
        {
            this.runs = buffer.뺑();
        }
        this.gapStart = (this.count = written);
        this.gapLength = this.runs.Length - written;
        this.Cursor = 0;
        this.defaultValue = newDefault;
        if (this.count != 0)
        {
            this.current = this.runs[0];
        }
    }

    /// <summary>
    /// Adds first..last with value to the rebuilt list at slot written, unless value equals
    /// newDefault. Output overwrites this.runs in place while written stays at or before
    /// sourcePosition; once written passes it, writing in place would hit runs not yet read, so
    /// target switches to the array from buffer.
    /// </summary>
    internal void AppendRun(sg_썀 context, int argument, int first, int last, int value, int newDefault, int sourcePosition, ref int written, ref sg_싾<RunMap.Run> buffer)
    {
        if (value == newDefault)
        {
            return;
        }
        RunMap.Run[] target = (buffer.뺜() != 0) ? buffer.뺑() : this.runs;
        if (written > sourcePosition && buffer.뺜() == 0)
        {
            buffer.빚(written + 1);
            buffer.빥(written);
            target = buffer.뺑();
            sg_쇠.븹(this.runs, target, written);
        }
        // A piece that starts right after the previous output and has the same value only extends
        // it: previous output [0-2:0] followed by piece 3..4 with value 0 gives [0-4:0].
        if (written != 0 && target[written - 1].Value == value && target[written - 1].End + 1 == first)
        {
            target[written - 1].End = last;
            return;
        }
        this.OnValueAdded(value);
        if (buffer.뺜() != 0)
        {
            buffer.빰(new RunMap.Run(first, last, value));
        }
        else
        {
            target[written].Set(first, last, value);
        }
        written++;
    }

    /// <summary>
    /// Setting the property only changes what uncovered positions read as. Unlike
    /// ReplaceDefaultValue, existing runs are kept, so a run already equal to the new default stays
    /// explicit.
    /// </summary>
    internal int DefaultValue
    {
        get { return this.defaultValue; }
        set
        {
            this.OnDefaultAdded(value);
            this.OnDefaultRemoved(this.DefaultValue);
            this.defaultValue = value;
        }
    }

    /// <summary>
    /// End of the last run, or -1 when there are no runs; positions after it read as the default.
    /// </summary>
    internal int LastIndex
    {
        get
        {
            if (this.count != 0)
            {
                return this.runs[this.PhysicalIndex(this.count - 1)].End;
            }
            return -1;
        }
    }

    internal int MaxIndex
    {
        get { return this.UpperBound; }
    }

    /// <summary>
    /// Drops every run but keeps the array, which becomes one gap starting at 0; defaultValue and
    /// the upper bound are untouched.
    /// </summary>
    internal void Clear()
    {
        this.current = default(RunMap.Run);
        this.count = (this.Cursor = (this.gapStart = (this.gapLength = 0)));
        if (this.runs != null)
        {
            this.gapLength = this.runs.Length;
        }
    }

    /// <summary>
    /// Makes first..last read as the default. A run starting before first is cut at first-1, and if
    /// it also reaches past last its tail becomes a new run from last+1. Runs lying wholly inside
    /// the range are then counted, a run reaching past last is trimmed to start at last+1, and
    /// RemoveRuns drops the counted runs and merges at the seam. Example: [0-9:1] cleared from 3 to
    /// 5 becomes [0-2:1],[6-9:1].
    /// </summary>
    internal void ClearRange(int first, int last)
    {
        if (this.Count != 0)
        {
            if (this.Seek(first) && first > this.current.Start)
            {
                if (this.current.End > last)
                {
                    this.InsertRuns(1);
                    this.OnValueAdded(this.current.Value);
                    this.WriteRun(this.Cursor + 1, last + 1, this.current.End, this.current.Value);
                    this.OnRunAdded(this.Cursor + 1);
                }
                this.current.End = first - 1;
                this.runs[this.PhysicalIndex(this.Cursor)].End = this.current.End;
            }
            // Moves to the first run ending at or after first; if there is none, nothing in the
            // range is covered.
            if (this.current.End < first)
            {
                if (this.Cursor + 1 == this.Count)
                {
                    return;
                }
                this.Cursor++;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            }
            // Runs from firstRun onward that end at or before last are counted for removal,
            // stopping at the first run that extends past last or at the last run.
            int firstRun = this.Cursor;
            int removed = 0;
            while (true)
            {
                if (last < this.current.End)
                {
                    if (last >= this.current.Start)
                    {
                        this.current.Start = last + 1;
                        this.runs[this.PhysicalIndex(this.Cursor)].Start = this.current.Start;
                    }
                    break;
                }
                removed++;
                if (this.Cursor + 1 >= this.Count)
                {
                    break;
                }
                this.Cursor++;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            }
            this.RemoveRuns(firstRun, removed, true);
        }
    }

    /// <summary>
    /// Fuses the cursor run with the previous run, and then with the next, whenever they touch and
    /// hold the same value, and repeats until neither does. After a fusion with the previous run,
    /// RemoveCurrent leaves the cursor on the following run (or on the fused run if it was last),
    /// so the loop re-checks from there. Fusing with the next run first stretches that run back to
    /// current.Start and then removes current.
    /// </summary>
    internal void MergeAdjacent()
    {
        while (true)
        {
            if (this.Cursor > 0)
            {
                int previous = this.PhysicalIndex(this.Cursor - 1);
                if (this.runs[previous].End == this.current.Start - 1 && this.runs[previous].Value == this.current.Value)
                {
                    this.runs[previous].End = this.current.End;
                    this.RemoveCurrent();
                    continue;
                }
            }
            if (this.Cursor + 1 >= this.count)
            {
                break;
            }
            int next = this.PhysicalIndex(this.Cursor + 1);
            if (this.runs[next].Start != this.current.End + 1 || this.runs[next].Value != this.current.Value)
            {
                break;
            }
            this.runs[next].Start = this.current.Start;
            this.RemoveCurrent();
        }
    }

    /// <summary>
    /// Builds a new instance through CopyFrom; because the result starts with no array, it gets one
    /// of its own.
    /// </summary>
    internal RunMap Clone()
    {
        RunMap result = default(RunMap);
        result.CopyFrom(ref this);
        return result;
    }

    /// <summary>
    /// Gives this map source's run count and upper bound, with its own gap placed after those runs
    /// and the cursor on run 0. The existing array is reused if it is long enough; otherwise a new
    /// one of exactly source.Count slots is made, or emptyRuns when source is empty. defaultValue
    /// and treatDefaultAsEmpty keep this instance's values.
    /// </summary>
    internal void CopyFrom(ref RunMap source)
    {
        this.count = 0;
        this.Cursor = 0;
        this.UpperBound = source.UpperBound;
        if (this.runs == null || this.runs.Length < source.count)
        {
            this.runs = ((source.count != 0) ? new RunMap.Run[source.Count] : RunMap.emptyRuns);
        }
        this.count = (this.gapStart = source.count);
        this.gapLength = this.runs.Length - this.count;
        // sg_쇠.븹 is called once for the runs before source's gap and, if any remain, once more for
        // those after it.
        sg_쇠.븹(source.runs, this.runs, source.gapStart);
        if (this.count > source.gapStart)
        {
            sg_쇠.븹(source.runs, source.gapStart + source.gapLength, this.runs, source.gapStart, this.count - source.gapStart);
        }
        if (this.count != 0)
        {
            this.current = this.runs[0];
        }
    }

    /// <summary>
    /// Writes source's values for sourceFirst..sourceLast into targetFirst..targetLast, repeating
    /// the source range from its start when the target is longer. Each step takes one uniform piece
    /// of source (a run or a default gap), clipped to the source range and to the target space
    /// left. It stores that piece with SetRange, or with ClearRange when the value equals this
    /// map's default. Example: source values A,B at 0..1 copied to 0..5 give A,B,A,B,A,B. Only a
    /// whole-map copy also takes source's default.
    /// </summary>
    internal void CopyRange(ref RunMap source, int sourceFirst, int sourceLast, int targetFirst, int targetLast)
    {
        if (sourceFirst == 0 && targetFirst == 0 && sourceLast == this.UpperBound && targetLast == this.UpperBound)
        {
            this.defaultValue = source.defaultValue;
        }
        int sourceIndex = sourceFirst;
        while (targetFirst <= targetLast)
        {
            int sourceNext;
            int value;
            if (source.Seek(sourceIndex))
            {
                sourceNext = Math.Min(sourceLast + 1, source.current.End + 1);
                value = source.current.Value;
            }
            else
            {
                // In a gap, the piece runs up to the next source run, or to the end of the source
                // range if no run follows.
                sourceNext = sourceIndex;
                if (source.FindNextRunStart(ref sourceNext))
                {
                    if (sourceNext > sourceLast)
                    {
                        sourceNext = sourceLast + 1;
                    }
                }
                else
                {
                    sourceNext = sourceLast + 1;
                }
                value = source.defaultValue;
            }
            // Clips the piece so it does not run past targetLast.
            if (sourceNext - sourceIndex > targetLast - targetFirst + 1)
            {
                sourceNext = sourceIndex + targetLast - targetFirst + 1;
            }
            int length = sourceNext - sourceIndex;
            if (value != this.defaultValue)
            {
                this.SetRange(targetFirst, targetFirst + length - 1, value);
            }
            else
            {
                this.ClearRange(targetFirst, targetFirst + length - 1);
            }
            targetFirst += length;
            sourceIndex = sourceNext;
            if (sourceIndex > sourceLast)
            {
                sourceIndex = sourceFirst;
            }
        }
    }

    /// <summary>
    /// Deletes length positions starting at index and pulls everything after them left by length. A
    /// run straddling index keeps its part before index plus whatever of it lies past the removed
    /// span. Each later run moves left, is clipped to start no earlier than index, is dropped if
    /// nothing of it remains, and is folded into the previous run when they then touch with equal
    /// values. Example: [0-4:1],[6-9:2] with Remove(2, 3) gives [0-1:1],[3-6:2].
    /// </summary>
    internal void Remove(int index, int length)
    {
        bool more;
        if (this.Seek(index))
        {
            if (this.current.Start < index)
            {
                int end = this.current.End - length;
                if (end < index - 1)
                {
                    end = index - 1;
                }
                this.current.End = end;
                this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
                if (this.Cursor + 1 == this.Count)
                {
                    return;
                }
                this.Cursor++;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            }
        }
        else if (this.Count != 0)
        {
            if (this.current.End < index)
            {
                if (this.Cursor + 1 == this.Count)
                {
                    return;
                }
                this.Cursor++;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            }
        }
        else
        {
            return;
        }
        // With the gap just before the cursor run, a RemoveCurrent on that run only widens the
        // gap.
        this.MoveGap(this.Cursor, 0);
        do
        {
            more = this.Cursor + 1 < this.Count;
            int start = this.current.Start - length;
            int end = this.current.End - length;
            if (start < index)
            {
                start = index;
            }
            if (start <= end)
            {
                // The test also folds in a run whose clipped start does not lie past the previous
                // run's end, not only one that starts right after it.
                if (this.Cursor != 0 && this.runs[this.PhysicalIndex(this.Cursor - 1)].End + 1 >= start && this.runs[this.PhysicalIndex(this.Cursor - 1)].Value == this.current.Value)
                {
                    this.runs[this.PhysicalIndex(this.Cursor - 1)].End = end;
                    this.RemoveCurrent();
                }
                else
                {
                    this.current.Start = start;
                    this.current.End = end;
                    this.runs[this.PhysicalIndex(this.Cursor)] = this.current;
                    if (more)
                    {
                        this.Cursor++;
                        this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                    }
                }
            }
            else
            {
                this.RemoveCurrent();
            }
        }
        while (more);
        // After removals the cursor may point one past the last run; it is pulled back, or reset
        // when no runs are left.
        if (this.Cursor >= this.Count)
        {
            if (this.Count != 0)
            {
                this.Cursor = this.Count - 1;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            }
            else
            {
                this.current = default(RunMap.Run);
                this.Cursor = 0;
            }
        }
    }

    /// <summary>
    /// Places the cursor on a logical run index; runIndex must be below Count.
    /// </summary>
    internal void MoveTo(int runIndex)
    {
        if (this.Cursor != runIndex)
        {
            this.Cursor = runIndex;
            this.current = this.runs[this.PhysicalIndex(runIndex)];
        }
    }

    /// <summary>
    /// Reloads current from the array and clamps the cursor into range; Shift relies on it after
    /// editing array slots directly.
    /// </summary>
    internal void ResetCurrent()
    {
        if (this.Count != 0)
        {
            if (this.Cursor >= this.Count)
            {
                this.Cursor = this.Count - 1;
            }
            this.current = this.runs[this.PhysicalIndex(this.Cursor)];
        }
        else
        {
            this.Cursor = 0;
            this.current = default(RunMap.Run);
        }
    }

    /// <summary>
    /// On a hit, returns the covering run. On a miss, returns false with the bounds of the default
    /// stretch holding index, taken from the run Seek left the cursor on and its neighbour on the
    /// other side of the gap. Example: runs [2-3] and [8-9] with index 5 give 4..7 and the default
    /// value; with no runs the stretch is 0..UpperBound.
    /// </summary>
    internal bool TryGetRun(int index, out int first, out int last, out int value)
    {
        if (this.Seek(index))
        {
            first = this.current.Start;
            last = this.current.End;
            value = this.current.Value;
            return true;
        }
        first = 0;
        last = this.UpperBound;
        value = this.DefaultValue;
        if (this.Count != 0)
        {
            if (index < this.current.Start)
            {
                last = this.current.Start - 1;
                if (this.Cursor != 0)
                {
                    first = this.runs[this.PhysicalIndex(this.Cursor - 1)].End + 1;
                }
            }
            else
            {
                first = this.current.End + 1;
                if (this.Cursor + 1 < this.Count)
                {
                    last = this.runs[this.PhysicalIndex(this.Cursor + 1)].Start - 1;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same as the overload above, without the value.
    /// </summary>
    internal bool TryGetRun(int index, out int first, out int last)
    {
        if (this.Seek(index))
        {
            first = this.current.Start;
            last = this.current.End;
            return true;
        }
        first = 0;
        last = this.UpperBound;
        if (this.Count != 0)
        {
            if (index < this.current.Start)
            {
                last = this.current.Start - 1;
                if (this.Cursor != 0)
                {
                    first = this.runs[this.PhysicalIndex(this.Cursor - 1)].End + 1;
                }
            }
            else
            {
                first = this.current.End + 1;
                if (this.Cursor + 1 < this.Count)
                {
                    last = this.runs[this.PhysicalIndex(this.Cursor + 1)].Start - 1;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Like TryGetRun, but searches from the caller's runIndex instead of the shared cursor,
    /// leaving Cursor and current untouched, and updates runIndex and run to the run reached. When
    /// Count is nonzero, runIndex must already be a valid run index, because the search reads that
    /// run first. On a miss, run is replaced by the surrounding default stretch.
    /// </summary>
    internal bool TryGetRunAt(int index, ref int runIndex, ref RunMap.Run run)
    {
        if (this.Seek(index, ref runIndex, ref run))
        {
            return true;
        }
        if (this.Count != 0)
        {
            if (index < run.Start)
            {
                run = new RunMap.Run((runIndex != 0) ? (this.runs[this.PhysicalIndex(runIndex - 1)].End + 1) : 0, run.Start - 1, this.DefaultValue);
            }
            else
            {
                run = new RunMap.Run(run.End + 1, (runIndex + 1 < this.Count) ? (this.runs[this.PhysicalIndex(runIndex + 1)].Start - 1) : this.UpperBound, this.DefaultValue);
            }
        }
        else
        {
            run = new RunMap.Run(0, this.UpperBound, this.DefaultValue);
        }
        return false;
    }

    internal int GetCurrentEnd(int index)
    {
        return this.current.End;
    }

    /// <summary>
    /// Sets index to the start of the first run beginning after index and returns true, or returns
    /// false with index unchanged when no run follows. Inside a run, that is the next run; in a
    /// gap, it is the run bounding the gap from above.
    /// </summary>
    internal bool FindNextRunStart(ref int index)
    {
        if (this.Seek(index))
        {
            if (this.Cursor + 1 < this.count)
            {
                this.Cursor++;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                index = this.current.Start;
                return true;
            }
            return false;
        }
        if (index > this.current.End && this.Cursor + 1 < this.count)
        {
            this.Cursor++;
            this.current = this.runs[this.PhysicalIndex(this.Cursor)];
        }
        if (this.current.Start > index)
        {
            index = this.current.Start;
            return true;
        }
        return false;
    }

    /// <summary>
    /// First position after index where the value can change: the end of the covering run plus one,
    /// else the start of the following run, else UpperBound + 1. With runs [2-3],[8-9],
    /// NextBoundary(2) is 4, NextBoundary(5) is 8 and NextBoundary(10) is UpperBound + 1; an empty
    /// map always gives UpperBound + 1.
    /// </summary>
    internal int NextBoundary(int index)
    {
        if (this.Seek(index))
        {
            return this.current.End + 1;
        }
        if (index > this.current.End)
        {
            if (this.Cursor + 1 < this.count)
            {
                this.Cursor++;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                return this.current.Start;
            }
        }
        else if (this.Cursor < this.count)
        {
            return this.current.Start;
        }
        return this.UpperBound + 1;
    }

    /// <summary>
    /// The raw array, gap slots included; index it through PhysicalIndex.
    /// </summary>
    internal RunMap.Run[] Runs
    {
        get { return this.runs; }
    }

    /// <summary>
    /// Takes the bits of first where mask is set and the bits of second elsewhere: first 0b1100,
    /// second 0b1010 and mask 0b0110 give 0b0100 | 0b1000 = 0b1100.
    /// </summary>
    private static int Blend(int first, int second, int mask)
    {
        return (first & mask) | (second & ~mask);
    }

    /// <summary>
    /// Like CopyRange, but each written value is Blend(source value, target value, mask): bits set
    /// in mask come from source and the rest of the target value is kept. Example with mask 0xF0:
    /// source 0xAB over target 0x12 writes 0xA2. A whole-map merge blends the two defaults the same
    /// way.
    /// </summary>
    internal void MergeRange(ref RunMap source, int sourceFirst, int sourceLast, int targetFirst, int targetLast, int mask)
    {
        if (sourceFirst == 0 && targetFirst == 0 && sourceLast == this.UpperBound && targetLast == this.UpperBound)
        {
            this.defaultValue = RunMap.Blend(source.defaultValue, this.defaultValue, mask);
        }
        int sourceIndex = sourceFirst;
        while (targetFirst <= targetLast)
        {
            int sourceNext;
            int sourceValue;
            if (source.Seek(sourceIndex))
            {
                sourceNext = Math.Min(sourceLast + 1, source.current.End + 1);
                sourceValue = source.current.Value;
            }
            else
            {
                sourceNext = sourceIndex;
                if (source.FindNextRunStart(ref sourceNext))
                {
                    if (sourceNext > sourceLast)
                    {
                        sourceNext = sourceLast + 1;
                    }
                }
                else
                {
                    sourceNext = sourceLast + 1;
                }
                sourceValue = source.defaultValue;
            }
            if (sourceNext - sourceIndex > targetLast - targetFirst + 1)
            {
                sourceNext = sourceIndex + targetLast - targetFirst + 1;
            }
            int targetNext;
            int targetValue;
            if (this.Seek(targetFirst))
            {
                targetNext = Math.Min(targetLast + 1, this.current.End + 1);
                targetValue = this.current.Value;
            }
            else
            {
                targetNext = targetFirst;
                if (this.FindNextRunStart(ref targetNext))
                {
                    if (targetNext > targetLast)
                    {
                        targetNext = targetLast + 1;
                    }
                }
                else
                {
                    targetNext = targetLast + 1;
                }
                targetValue = this.defaultValue;
            }
            if (targetNext - targetFirst > targetLast - targetFirst + 1)
            {
                targetNext = targetFirst + targetLast - targetFirst + 1;
            }
            // The step is the shorter of the two uniform pieces, so each SetRange or ClearRange
            // writes one blended value, and source advances by the same length.
            int length = Math.Min(sourceNext - sourceIndex, targetNext - targetFirst);
            int value = RunMap.Blend(sourceValue, targetValue, mask);
            if (value != this.defaultValue)
            {
                this.SetRange(targetFirst, targetFirst + length - 1, value);
            }
            else
            {
                this.ClearRange(targetFirst, targetFirst + length - 1);
            }
            targetFirst += length;
            sourceIndex += length;
            if (sourceIndex > sourceLast)
            {
                sourceIndex = sourceFirst;
            }
        }
    }

    /// <summary>
    /// Widens first..last to take in runs that carry a bit of mask and start before first or end
    /// after last. Scanning forward, the first run that either carries such a bit or starts at or
    /// after first decides: if it starts before first, first drops to its start. Scanning backward,
    /// the first run that carries a bit or ends at or before last may likewise raise last. Example:
    /// runs [0-3:1],[5-9:0], mask 1, range 2..7 becomes 0..7.
    /// </summary>
    internal void GetExtent(ref int first, ref int last, int mask)
    {
        for (int i = 0; i < this.count; i++)
        {
            int flags = this.runs[this.PhysicalIndex(i)].Value & mask;
            int start = this.runs[this.PhysicalIndex(i)].Start;
            if (flags != 0 || start >= first)
            {
                if (start < first)
                {
                    first = start;
                }
                for (int j = this.count - 1; j >= i; j--)
                {
                    int lastFlags = this.runs[this.PhysicalIndex(j)].Value & mask;
                    int end = this.runs[this.PhysicalIndex(j)].End;
                    if (lastFlags != 0 || end <= last)
                    {
                        if (end > last)
                        {
                            last = end;
                        }
                        return;
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Takes initialRuns itself as the run array, without copying it, with every slot a live run
    /// and an empty gap at 0, so the array must already be sorted and non-overlapping. The cursor
    /// starts on run 0, and the default is set through the DefaultValue property.
    /// </summary>
    internal void Initialize(int initialDefault, int maxIndex, RunMap.Run[] initialRuns = null)
    {
        if (initialRuns == null)
        {
            initialRuns = RunMap.emptyRuns;
        }
        this.runs = initialRuns;
        this.count = initialRuns.Length;
        this.current = ((initialRuns.Length != 0) ? initialRuns[0] : default(RunMap.Run));
        this.DefaultValue = initialDefault;
        this.UpperBound = maxIndex;
        this.Cursor = (this.gapStart = (this.gapLength = 0));
    }

    /// <summary>
    /// Moves every position from index onward right by amount, without giving the opened positions
    /// a value. A run starting at or after index moves whole, a run straddling index keeps its
    /// start and is stretched, and runs pushed past UpperBound are cut back to it or dropped.
    /// Example with UpperBound 20: [0-4:1],[8-9:2] shifted at 2 by 3 gives [0-7:1],[11-12:2].
    /// </summary>
    internal void Shift(int index, int amount)
    {
        RunMap.Run[] array = this.runs;
        if (index > this.UpperBound)
        {
            return;
        }
        if (!this.Seek(index))
        {
            if (this.Count == 0)
            {
                return;
            }
            if (index > this.current.End)
            {
                if (this.Cursor + 1 == this.Count)
                {
                    return;
                }
                this.Cursor++;
                this.current = array[this.PhysicalIndex(this.Cursor)];
            }
        }
        int runIndex = this.Cursor;
        int position = this.PhysicalIndex(runIndex);
        if (this.current.Start >= index)
        {
            this.current.Start = this.current.Start + amount;
        }
        int end = this.current.End + amount;
        array[position].Start = this.current.Start;
        array[position].End = end;
        // Walks later runs by array slot, jumping over the gap when the next slot would be
        // gapStart, and stops once a run ends past UpperBound.
        while (end <= this.UpperBound && ++runIndex < this.Count)
        {
            if (++position == this.gapStart)
            {
                position += this.gapLength;
            }
            array[position].Start = array[position].Start + amount;
            array[position].End = array[position].End + amount;
            end = array[position].End;
        }
        // A run that crossed UpperBound but still starts inside the bound is kept, clipped to end
        // at it; that run is dropped otherwise, and so is every run after it.
        if (end > this.UpperBound)
        {
            if (array[position].Start <= this.UpperBound)
            {
                array[position].End = this.UpperBound;
                runIndex++;
            }
            if (runIndex < this.Count)
            {
                this.RemoveRuns(runIndex, this.Count - runIndex, true);
            }
        }
        this.ResetCurrent();
    }

    /// <summary>
    /// Inserts a copy of current as logical run runIndex, pushing later runs back, and leaves the
    /// cursor on it; current must fit between its new neighbours.
    /// </summary>
    internal void InsertCurrentAt(int runIndex)
    {
        this.MoveGap(runIndex, 1);
        int position = this.gapStart++;
        this.Cursor = position;
        this.runs[position] = this.current;
        this.gapLength--;
        this.count++;
    }

    /// <summary>
    /// Opens amount positions at index via Shift and gives them the value of position index-1, or
    /// clears them if that position is uncovered. Example: [0-4:1] with Insert(5, 2) gives [0-6:1].
    /// At index 0, Shift already leaves the new positions uncovered.
    /// </summary>
    internal void Insert(int index, int amount)
    {
        this.Shift(index, amount);
        if (index > 0)
        {
            if (this.Seek(index - 1))
            {
                this.SetRange(index, index + amount - 1, this.current.Value);
            }
            else
            {
                this.ClearRange(index, index + amount - 1);
            }
        }
    }

    internal bool IsEmpty()
    {
        return this.Count == 0;
    }

    /// <summary>
    /// True when first..last lies inside a single run or a single default stretch, judged from the
    /// stretch that holds first.
    /// </summary>
    internal bool IsUniform(int first, int last)
    {
        int start;
        int end;
        this.TryGetRun(first, out start, out end);
        return start <= first && end >= last;
    }

    /// <summary>
    /// Returns false only when a chain of touching runs, starting at the run that holds first,
    /// reaches past last. Example: with [0-3],[4-6], the range 1..5 gives false and 1..8 gives
    /// true, since 7 is uncovered.
    /// </summary>
    internal bool ContainsDefault(int first, int last)
    {
        if (this.Count != 0 && this.Seek(first))
        {
            int runIndex = this.Cursor;
            int position = this.PhysicalIndex(runIndex);
            do
            {
                first = this.runs[position].End + 1;
                if (first > last)
                {
                    return false;
                }
                if (++runIndex == this.Count)
                {
                    break;
                }
                position = this.PhysicalIndex(runIndex);
            }
            while (first == this.runs[position].Start);
        }
        return true;
    }

    /// <summary>
    /// Hops from run to run while first is covered; returns the first uncovered position, or last +
    /// 1 if the range is covered to its end.
    /// </summary>
    internal int FindFirstDefault(int first, int last)
    {
        if (this.Count != 0)
        {
            while (this.Seek(first))
            {
                first = this.current.End + 1;
                if (first > last)
                {
                    return last + 1;
                }
            }
        }
        return first;
    }

    /// <summary>
    /// Gives value to every uncovered position in first..last and leaves existing runs alone; each
    /// hole ends just before the next run start found by NextBoundary.
    /// </summary>
    internal void FillDefaults(int first, int last, int value)
    {
        do
        {
            int start = this.FindFirstDefault(first, last);
            if (start > last)
            {
                break;
            }
            int end = Math.Min(this.NextBoundary(start) - 1, last);
            this.SetRange(start, end, value);
            first = end + 1;
        }
        while (first <= last);
    }

    /// <summary>
    /// True when no run overlaps first..last. Searches from the cursor with a local index, so the
    /// shared cursor does not move. On a miss, the run found borders the gap holding first, and the
    /// range must end before the start of the next run.
    /// </summary>
    internal bool IsRangeDefault(int first, int last)
    {
        if (this.Count != 0)
        {
            int runIndex = this.Cursor;
            RunMap.Run run = default(RunMap.Run);
            if (this.Seek(first, ref runIndex, ref run))
            {
                return false;
            }
            if (first > run.End)
            {
                return runIndex + 1 >= this.Count || last < this.runs[this.PhysicalIndex(runIndex + 1)].Start;
            }
            return last < run.Start;
        }
        return true;
    }

    /// <summary>
    /// Sets or clears the bits of flag over the range: flag 4 switched on turns 3 into 7, and
    /// switched off turns 7 into 3.
    /// </summary>
    internal void SetFlag(int first, int last, int flag, bool on)
    {
        int andMask = ~flag;
        int orMask = on ? flag : 0;
        this.ApplyMask(first, last, andMask, orMask);
    }

    /// <summary>
    /// Steps through the range one uniform stretch at a time, using NextBoundary, and rewrites a
    /// stretch as (old &amp; andMask) | orMask only where that changes it, so unchanged stretches
    /// keep their run structure.
    /// </summary>
    internal void ApplyMask(int first, int last, int andMask, int orMask)
    {
        while (first <= last)
        {
            int oldValue = this[first];
            int next = Math.Min(this.NextBoundary(first), last + 1);
            int newValue = (oldValue & andMask) | orMask;
            if (newValue != oldValue)
            {
                this.SetRange(first, next - 1, newValue);
            }
            first = next;
        }
    }

    /// <summary>
    /// Example: [0-2:1],[4-5:2],[7-9:3] with SetRange(1, 8, 2) first splits to [0:1],[1:2],[2:1].
    /// The [1:2] run then stretches to 8, [2:1] and [4-5:2] are eaten, and [7-9:3] is trimmed to
    /// [9:3], giving [0:1],[1-8:2],[9:3].
    /// </summary>
    internal void SetRange(int first, int last, int value)
    {
        if (this.treatDefaultAsEmpty && this.defaultValue == value)
        {
            this.ClearRange(first, last);
            return;
        }
        if (this.IsSkippedValue(value))
        {
            this.ClearRange(first, last);
            return;
        }
        // The indexer settles the first position, splitting or merging as needed; the run holding
        // it is then stretched to last, and the runs it now covers are removed or trimmed.
        this[first] = value;
        this.Seek(first);
        if (last <= this.current.End)
        {
            return;
        }
        this.current.End = last;
        this.runs[this.PhysicalIndex(this.Cursor)].End = last;
        if (this.Cursor + 1 == this.Count)
        {
            return;
        }
        this.Cursor++;
        this.current = this.runs[this.PhysicalIndex(this.Cursor)];
        int firstRun = this.Cursor;
        int removed = 0;
        while (true)
        {
            if (last < this.current.End)
            {
                if (last >= this.current.Start)
                {
                    this.current.Start = last + 1;
                    this.runs[this.PhysicalIndex(this.Cursor)].Start = this.current.Start;
                }
                break;
            }
            removed++;
            if (this.Cursor + 1 >= this.Count)
            {
                break;
            }
            this.Cursor++;
            this.current = this.runs[this.PhysicalIndex(this.Cursor)];
        }
        this.RemoveRuns(firstRun, removed, true);
    }

    /// <summary>
    /// Sets value from index up to last, but no further than the end of the uniform stretch holding
    /// index; on return, index is the last position written, and is left unchanged if only one
    /// position was written. When the stretched run reaches the next run, that run is trimmed or
    /// dropped and equal neighbours are merged.
    /// </summary>
    internal void SetSpan(ref int index, int last, int value)
    {
        if (this.count != 0)
        {
            if (this.Seek(index))
            {
                last = Math.Min(last, this.current.End);
            }
            else if (index < this.current.Start)
            {
                last = Math.Min(last, this.current.Start - 1);
            }
            else if (this.Cursor + 1 < this.count)
            {
                last = Math.Min(last, this.runs[this.PhysicalIndex(this.Cursor + 1)].Start - 1);
            }
        }
        this[index] = value;
        if (index < last)
        {
            index = last;
            if (last > this.current.End)
            {
                this.current.End = last;
                this.runs[this.PhysicalIndex(this.Cursor)].End = last;
                if (this.Cursor + 1 < this.count)
                {
                    int nextStart = this.runs[this.PhysicalIndex(this.Cursor + 1)].Start;
                    if (last + 1 >= nextStart)
                    {
                        if (last >= nextStart)
                        {
                            this.runs[this.PhysicalIndex(this.Cursor + 1)].Start = last + 1;
                            if (last >= this.runs[this.PhysicalIndex(this.Cursor + 1)].End)
                            {
                                this.Cursor++;
                                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                                this.RemoveCurrent();
                            }
                        }
                        this.MergeAdjacent();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A value equal to the default is ignored rather than written, so a position already holding a
    /// run value keeps it.
    /// </summary>
    internal void SetIfNotDefault(int index, int value)
    {
        if (value != this.defaultValue)
        {
            this[index] = value;
        }
    }

    [Conditional("DEBUG")]
    private void CheckConsistency()
    {
        if (this.runs != null)
        {
            _ = this.runs.Length;
        }
    }

    [Conditional("DEBUG")]
    internal void DebugCheck(int level = 4)
    {
    }

    internal void OnValueAdded(int value)
    {
    }

    internal void OnDefaultAdded(int value)
    {
    }

    internal void OnDefaultRemoved(int value)
    {
    }

    /// <summary>
    /// Grows the array when count + extra runs would not fit. When the gap is not at the end, a new
    /// array is filled so that its gap already starts at gapPosition and is growth slots longer,
    /// which spares MoveGap a second move. Every run-adding path reads runs.Length here, so the map
    /// must first be set up by Initialize or CopyFrom.
    /// </summary>
    private void EnsureCapacity(int extra, int gapPosition)
    {
        if (this.count + extra > this.runs.Length)
        {
            // Example: count 10, extra 1, UpperBound 99 gives max(11, min(15, 100)) = 15 slots.
            // The UpperBound + 1 cap matches the fact that there cannot be more runs than
            // positions; with count 0 the size is just extra.
            int size = Math.Max(this.count + extra, Math.Min((int)((double)this.count * 1.5), this.UpperBound + 1));
            // With the gap at the end or empty, a plain resize suffices, and every slot past the
            // runs becomes the gap.
            if (this.gapStart == this.count || this.gapLength == 0)
            {
                Array.Resize<RunMap.Run>(ref this.runs, size);
                this.gapStart = this.count;
                this.gapLength = this.runs.Length - this.count;
            }
            else
            {
                RunMap.Run[] array = new RunMap.Run[size];
                int growth = size - this.runs.Length;
                int newGapLength = this.gapLength + growth;
                int length = Math.Min(this.gapStart, gapPosition);
                if (length != 0)
                {
                    sg_쇠.븹(this.runs, array, length);
                }
                int source = length;
                int target = length;
                if (this.gapStart < gapPosition)
                {
                    length = Math.Min(gapPosition - length, this.count - length);
                    source += this.gapLength;
                    if (length > 0)
                    {
                        sg_쇠.븹(this.runs, source, array, target, length);
                    }
                    source += length;
                    target += length + newGapLength;
                }
                else
                {
                    length = Math.Min(this.gapStart - length, this.count - length);
                    target += newGapLength;
                    if (length > 0)
                    {
                        sg_쇠.븹(this.runs, source, array, target, length);
                    }
                    target += length;
                    source += length + this.gapLength;
                }
                if (this.count > source - this.gapLength)
                {
                    sg_쇠.븹(this.runs, source, array, target, this.count - (source - this.gapLength));
                }
                this.runs = array;
                this.gapStart = gapPosition;
                this.gapLength += growth;
            }
        }
    }

    private void OnRunAdded(int runIndex)
    {
    }

    /// <summary>
    /// Example: with gapStart 3 and gapLength 5, run 2 is in slot 2 and run 3 is in slot 8.
    /// </summary>
    internal int PhysicalIndex(int runIndex)
    {
        return (runIndex < this.gapStart) ? runIndex : (runIndex + this.gapLength);
    }

    /// <summary>
    /// Returns false when there are no runs; otherwise puts the cursor on run 0.
    /// </summary>
    internal bool MoveFirst()
    {
        if (this.Count != 0)
        {
            if (this.Cursor != 0)
            {
                this.Cursor = 0;
                this.current = this.runs[this.PhysicalIndex(0)];
            }
            return true;
        }
        return false;
    }

    internal bool MoveNext()
    {
        if (this.Cursor + 1 < this.count)
        {
            this.Cursor++;
            this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the run covering index, moving the cursor and current to it, or returns false if index
    /// is uncovered. It first tests the cursor run and the one neighbour toward index, which makes
    /// sequential access cheap, and only then bisects, shrinking low and high around each probed
    /// run. On false, the cursor stays on the last run examined, beside the gap that holds index;
    /// TryGetRun and the indexer setter read the gap from there. With no runs it returns false
    /// without touching the cursor.
    /// </summary>
    internal bool Seek(int index)
    {
        int high = this.count - 1;
        if (high >= 0)
        {
            int low = 0;
            while (true)
            {
                if (index > this.current.End)
                {
                    if (this.Cursor + 1 < this.count)
                    {
                        this.Cursor++;
                        this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                        if (index <= this.current.End)
                        {
                            return index >= this.current.Start;
                        }
                    }
                    low = this.Cursor + 1;
                }
                else if (index < this.current.Start)
                {
                    if (this.Cursor > 0)
                    {
                        this.Cursor--;
                        this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                        if (index >= this.current.Start)
                        {
                            return index <= this.current.End;
                        }
                    }
                    high = this.Cursor - 1;
                }
                else
                {
                    return true;
                }
                if (low > high)
                {
                    return false;
                }
                this.Cursor = (low + high) / 2;
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
            }
        }
        return false;
    }

    /// <summary>
    /// Same search on a caller-owned runIndex and run, leaving Cursor and current untouched.
    /// </summary>
    private bool Seek(int index, ref int runIndex, ref RunMap.Run run)
    {
        int high = this.count - 1;
        if (high >= 0)
        {
            int low = 0;
            run = this.runs[this.PhysicalIndex(runIndex)];
            while (true)
            {
                if (index > run.End)
                {
                    if (runIndex + 1 < this.count)
                    {
                        run = this.runs[this.PhysicalIndex(++runIndex)];
                        if (index <= run.End)
                        {
                            return index >= run.Start;
                        }
                    }
                    low = runIndex + 1;
                }
                else if (index < run.Start)
                {
                    if (runIndex > 0)
                    {
                        run = this.runs[this.PhysicalIndex(--runIndex)];
                        if (index >= run.Start)
                        {
                            return index <= run.End;
                        }
                    }
                    high = runIndex - 1;
                }
                else
                {
                    return true;
                }
                if (low > high)
                {
                    return false;
                }
                runIndex = (low + high) / 2;
                run = this.runs[this.PhysicalIndex(runIndex)];
            }
        }
        return false;
    }

    private void WriteRun(int runIndex, int start, int end, int value)
    {
        this.runs[this.PhysicalIndex(runIndex)] = new RunMap.Run(start, end, value);
    }

    /// <summary>
    /// Opens amount logical slots right after the cursor, pushing later runs back; the slots hold
    /// stale data until the caller writes them. When the cursor equals Count, as with no runs, only
    /// capacity is ensured.
    /// </summary>
    private void InsertRuns(int amount)
    {
        if (this.Cursor == this.Count)
        {
            this.EnsureCapacity(amount, amount);
        }
        else
        {
            this.MoveGap(this.Cursor + 1, amount);
        }
        this.count += amount;
        this.gapStart += amount;
        this.gapLength -= amount;
    }

    /// <summary>
    /// Moves the gap so it starts at logical index position, after ensuring room for extra more
    /// runs. With an empty gap only gapStart changes, because logical and array indices then
    /// coincide.
    /// </summary>
    private void MoveGap(int position, int extra)
    {
        this.EnsureCapacity(extra, position);
        if (this.gapStart != position)
        {
            if (this.gapLength != 0)
            {
                if (position < this.gapStart)
                {
                    int length = this.gapStart - position;
                    sg_쇠.븹(this.runs, position, this.runs, position + this.gapLength, length);
                }
                else
                {
                    int length = position - this.gapStart;
                    sg_쇠.븹(this.runs, this.gapStart + this.gapLength, this.runs, this.gapStart, length);
                }
            }
            this.gapStart = position;
        }
    }

    private bool IsSkippedValue(int value)
    {
        return false;
    }

    internal void OnRunChanged(ref RunMap.Run run)
    {
    }

    internal void OnValueRemoved(int value)
    {
    }

    /// <summary>
    /// Deletes the cursor run by making its slot part of the gap: the gap is first moved beside the
    /// run, a step skipped when it already touches it, and then gapStart and gapLength are
    /// adjusted. The cursor then names the following run, or steps back one when the last run was
    /// removed; with no runs left it resets to 0.
    /// </summary>
    private void RemoveCurrent()
    {
        if (this.Cursor + 1 < this.count)
        {
            if (this.Cursor < this.gapStart - 1)
            {
                this.MoveGap(this.Cursor + 1, 0);
            }
            else if (this.Cursor > this.gapStart)
            {
                this.MoveGap(this.Cursor, 0);
            }
            this.gapStart = this.Cursor;
        }
        else
        {
            this.MoveGap(this.Cursor + 1, 0);
            this.gapStart--;
            if (this.Cursor != 0)
            {
                this.Cursor--;
            }
        }
        this.count--;
        this.gapLength++;
        if (this.count != 0)
        {
            this.current = this.runs[this.PhysicalIndex(this.Cursor)];
        }
        else
        {
            this.current = default(RunMap.Run);
            this.Cursor = 0;
        }
    }

    /// <summary>
    /// Drops amount runs from runIndex by moving the gap beside them and widening it over them.
    /// Example: with gapStart 5, RemoveRuns(2, 2) moves the gap to 4 and then sets gapStart to 2,
    /// so slots 2 and 3 join it. With merge, the cursor lands on the run that followed, or on the
    /// new last run, and MergeAdjacent fuses the seam.
    /// </summary>
    internal void RemoveRuns(int runIndex, int amount, bool merge = true)
    {
        if (runIndex < this.gapStart)
        {
            this.MoveGap(runIndex + amount, 0);
        }
        else if (runIndex > this.gapStart)
        {
            this.MoveGap(runIndex, 0);
        }
        this.gapStart = runIndex;
        this.count -= amount;
        this.gapLength += amount;
        if (merge)
        {
            if (this.Count == 0)
            {
                this.current = default(RunMap.Run);
                this.Cursor = 0;
            }
            else
            {
                this.Cursor = runIndex;
                if (this.Cursor == this.Count)
                {
                    this.Cursor = this.Count - 1;
                }
                this.current = this.runs[this.PhysicalIndex(this.Cursor)];
                this.MergeAdjacent();
            }
        }
    }

    private int Cursor
    {
        get { return this.cursor; }
        set { this.cursor = value; }
    }

    private int UpperBound
    {
        get { return this.upperBound; }
        set { this.upperBound = value; }
    }
}
