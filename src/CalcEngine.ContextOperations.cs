using System.Runtime.CompilerServices;

internal sealed partial class CalcEngine : ChainGroup {
    internal partial struct CalcContext {
        /// <summary>
        /// Binary search over the column between StartRow and EndRow, returning an offset from
        /// StartRow or -1 with lastError set to NA. Multiplying the comparison by matchType flips
        /// the sense for descending data (matchType -1), so one loop serves both orders. Only
        /// entries of the lookup value's kind take part: a probe of another kind (or empty) moves
        /// to the nearest entry of that kind, first toward low, then toward high. On an exact hit
        /// the search walks to the last equal entry when matchType is 1 and to the first equal
        /// entry otherwise, so duplicates resolve to a fixed end of the run.
        /// V1 read the column through CellColumn cursor members that no build declares (entry
        /// compare with a 'comparable' flag, move to an entry of a kind); this reads the cells with
        /// CellColumn.CopyValueTo and compares with 凇.숨 instead.
        /// </summary>
        private int ApproximateMatch(FormulaCore.FormulaResult lookupValue, CellColumn cache, int matchType) {
            // start keeps the first row so that the answer is returned as an offset: with StartRow
            // 5 and a best row of 8, the method returns 3.
            int start = StartRow;
            int low = StartRow;
            int high = EndRow;
            // Only cells whose kind equals this one are compared, so a number lookup passes over
            // text, logical and empty cells in the column.
            FormulaCore.FormulaValueKind kind = lookupValue.GetResultKind();
            // One scratch slot is pushed for the probed cell's value. FindEntryOfKind fills it,
            // and the single PopSlot after the loop releases it on every path out.
            this.PushSlot();
            FormulaCore.FormulaResult cell = this.ActiveSegment;
            // found keeps the best row seen so far. With matchType 1 that is the last probe that
            // sorted before the lookup value.
            int found = -1;
            while (low <= high) {
                // Reset on each probe; after the loop, lastError is set again from found alone.
                lastError = SpreadsheetGear.ValueError.None;
                // Example: low 10 and high 20 give mid 15. The probe may then move off 15 to the
                // nearest entry of the right kind.
                int mid = (low + high) / 2;
                // Looks down from mid to low first, and the cell found there is left in cell for
                // the comparison below.
                int probe = FindEntryOfKind(cache, cell, mid, low, -1, kind);
                if (probe < 0) {
                    // Nothing of the kind lies between low and mid, so the upper half is tried
                    // from mid + 1. If that is empty too, no entries of the kind remain in the
                    // window, and the search ends with the best row found so far.
                    probe = FindEntryOfKind(cache, cell, mid + 1, high, 1, kind);
                    if (probe < 0) {
                        break;
                    }
                }
                // Worked case: ascending numbers 10, 20, 30 in rows 0 to 2, lookup 25, matchType
                // 1. Mid 1 holds 20, which sorts before 25, so found becomes 1 and low becomes 2.
                // Mid 2 holds 30, so high becomes 1, and the loop ends with offset 1.
                int comparison = cell.CompareWith(ref this, lookupValue) * matchType;
                if (comparison == 0) {
                    found = probe;
                    // On an exact hit the search leaves binary mode and walks linearly through the
                    // run of equal entries: upward to high for matchType 1, and downward to low
                    // otherwise.
                    int step = matchType == 1 ? 1 : -1;
                    int limit = matchType == 1 ? high : low;
                    while (true) {
                        // Each step reloads cell with the next entry of the kind, so the
                        // comparison on the next line checks that entry and not the earlier hit.
                        int next = FindEntryOfKind(cache, cell, found + step, limit, step, kind);
                        if (next < 0 || cell.CompareWith(ref this, lookupValue) != 0) {
                            break;
                        }
                        found = next;
                    }
                    break;
                }
                if (comparison < 0) {
                    // The probe lies before the lookup value in the active order: the answer is at
                    // or after it.
                    found = probe;
                    low = probe + 1;
                } else {
                    // The bounds move from probe, not from mid, because probe is the row that was
                    // actually compared.
                    high = probe - 1;
                }
            }
            this.PopSlot();
            // found stays -1 when every compared entry sorted after the lookup value, or when no
            // entry of its kind exists in the range.
            if (found < 0) {
                lastError = SpreadsheetGear.ValueError.NA;
                return -1;
            }
            lastError = SpreadsheetGear.ValueError.None;
            return found - start;
        }

        /// <summary>
        /// The first row from 'from' toward 'to' (step 1 or -1) whose cell holds a value of the
        /// given kind, its value left in cell; -1 when there is none.
        /// </summary>
        private int FindEntryOfKind(CellColumn cache, FormulaCore.FormulaResult cell, int from, int to, int step, FormulaCore.FormulaValueKind kind) {
            // The loop condition follows step, so the same code scans up or down. When from is
            // already past to (for example mid + 1 beyond high), the loop doesn't run and -1 comes
            // back.
            for (int row = from; step > 0 ? row <= to : row >= to; row += step) {
                // CopyValueTo takes no row argument, so the row to read is placed in ParseCursor
                // before each copy.
                ParseCursor.Row = row;
                cache.CopyValueTo(ref this, (FormulaCore.CalcValue)cell);
                // On a match the value stays in cell, which the caller compares next. On -1, cell
                // holds the last row read.
                if (((FormulaCore.CalcValue)cell).GetKind() == kind) {
                    return row;
                }
            }
            return -1;
        }

        /// <summary>
        /// Exact match (matchType 0) along the first column of lookupArray when vertical, or its
        /// first row otherwise. It returns the zero-based index of the first equal item, or -1 with
        /// lastError NA. Text against text is decided by the culture's criterion matching. Every
        /// other pair goes through CompareWith.
        /// </summary>
        private int ExactMatch(FormulaCore.FormulaResult lookupValue, FormulaCore.FormulaResult lookupArray, bool vertical) {
            int rows = 1;
            int columns = 1;
            lookupArray.GetSize(ref rows, ref columns);
            this.PushSlot();
            // flags stays 0 unless the lookup value is text. PrepareCriterion takes the lookup
            // text and flags by reference, and that prepared pair is used for every text
            // comparison in both loops.
            WorkbookCulture.ArgFlags flags = 0;
            if (((FormulaCore.CalcValue)lookupValue).IsTextValue()) {
                WorkbookCulture.PrepareCriterion(ref lookupValue.dnp, ref flags);
            }
            FormulaCore.FormulaResult candidate = this.ActiveSegment;
            if (vertical) {
                for (int row = 0; row < rows; row++) {
                    lookupArray.GetItem(ref this, row, 0, (FormulaCore.CalcValue)candidate);
                    // When both sides are text, only the criterion match decides. A text item that
                    // fails it is skipped by continue and never reaches CompareWith.
                    if (((FormulaCore.CalcValue)candidate).IsTextValue() && ((FormulaCore.CalcValue)lookupValue).IsTextValue()) {
                        if (DefaultContext.MatchesCriterion(ref lookupValue.dnp, ref candidate.dnp, flags)) {
                            lastError = SpreadsheetGear.ValueError.None;
                            this.PopSlot();
                            return row;
                        }
                        continue;
                    }
                    // An empty item doesn't count even when CompareWith reports it equal, so
                    // blanks are not found as matches.
                    if (candidate.CompareWith(ref this, lookupValue) == 0 && !((FormulaCore.CalcValue)candidate).IsEmpty()) {
                        lastError = SpreadsheetGear.ValueError.None;
                        this.PopSlot();
                        return row;
                    }
                }
            } else {
                // For a horizontal area reference, the column count is reduced by GetAreaCount(0)
                // - 1. With 5 columns and a count of 3, only columns 0 to 2 are scanned.
                if (((FormulaCore.CalcValue)lookupArray).GetKind() == FormulaCore.FormulaValueKind.AreaReference) {
                    int excess = lookupArray.GetAreaCount(0) - 1;
                    if (excess > 0) {
                        columns -= excess;
                    }
                }
                for (int column = 0; column < columns; column++) {
                    lookupArray.GetItem(ref this, 0, column, (FormulaCore.CalcValue)candidate);
                    if (((FormulaCore.CalcValue)candidate).IsTextValue() && ((FormulaCore.CalcValue)lookupValue).IsTextValue()) {
                        if (DefaultContext.MatchesCriterion(ref lookupValue.dnp, ref candidate.dnp, flags)) {
                            lastError = SpreadsheetGear.ValueError.None;
                            this.PopSlot();
                            return column;
                        }
                        continue;
                    }
                    if (candidate.CompareWith(ref this, lookupValue) == 0 && !((FormulaCore.CalcValue)candidate).IsEmpty()) {
                        lastError = SpreadsheetGear.ValueError.None;
                        this.PopSlot();
                        return column;
                    }
                }
            }
            // Reached only when no item matched, so the result is -1 with lastError NA.
            lastError = SpreadsheetGear.ValueError.NA;
            this.PopSlot();
            return -1;
        }

        /// <summary>
        /// Approximate match along one row or one column of lookupArray: with matchType 1 the last
        /// item not above the lookup value (ascending data), with -1 the last item not below it
        /// (descending data); items of another kind are passed over. -1 with NA when none.
        /// </summary>
        private int ApproximateMatchLine(FormulaCore.FormulaResult lookupValue, FormulaCore.FormulaResult lookupArray, bool vertical, int matchType) {
            // Sizes are read as in ExactMatch. Only the first column is walked when vertical, and
            // only the first row otherwise.
            int rows = 1;
            int columns = 1;
            lookupArray.GetSize(ref rows, ref columns);
            int count = vertical ? rows : columns;
            this.PushSlot();
            FormulaCore.FormulaResult candidate = this.ActiveSegment;
            int found = -1;
            // A linear scan that relies on the data being sorted in the direction matchType names.
            // It stops at the first item of the right kind that lies past the lookup value.
            for (int i = 0; i < count; i++) {
                lookupArray.GetItem(ref this, vertical ? i : 0, vertical ? 0 : i, (FormulaCore.CalcValue)candidate);
                // Items of a different kind from the lookup value neither stop the scan nor become
                // the answer.
                if (((FormulaCore.CalcValue)candidate).GetKind() != ((FormulaCore.CalcValue)lookupValue).GetKind()) {
                    continue;
                }
                // Example with ascending 1, 3, 5, lookup 4 and matchType 1: item 1 gives found 0,
                // item 3 gives found 1, and item 5 compares above 4 and stops the scan, so the
                // result is 1. With matchType -1 the product flips the sign, so the scan stops at
                // the first item below the value.
                if (candidate.CompareWith(ref this, lookupValue) * matchType > 0) {
                    break;
                }
                found = i;
            }
            this.PopSlot();
            // lastError is set here for both outcomes, so an NA left by an earlier call is cleared
            // on success.
            lastError = found < 0 ? SpreadsheetGear.ValueError.NA : SpreadsheetGear.ValueError.None;
            return found;
        }

        /// <summary>
        /// Exact match over a vertical column through the column's own lookups, returning an offset
        /// from StartRow or -1 with lastError NA.
        /// </summary>
        private int CachedMatch(FormulaCore.FormulaResult lookupValue, CellColumn cache) {
            // The lookup is routed by kind: text goes through FindMatch on its string part (dnp),
            // numbers through FindValue on the number part (dno), and anything else through
            // FindMatch on the whole result.
            int index = ((FormulaCore.CalcValue)lookupValue).IsTextValue() ? cache.FindMatch(ref this, ref lookupValue.dnp) : ((FormulaCore.CalcValue)lookupValue).IsNumberValue() ? cache.FindValue(ref this, lookupValue.dno) : cache.FindMatch(ref this, lookupValue);
            if (index >= 0) {
                lastError = SpreadsheetGear.ValueError.None;
                // The index is taken as a row and made relative to the range: row 12 in a range
                // starting at row 10 gives 2.
                return index - StartRow;
            }
            lastError = SpreadsheetGear.ValueError.NA;
            return -1;
        }

        /// <summary>
        /// MATCH dispatcher that returns a zero-based index into lookupArray, or -1 with an error
        /// set. A vertical area reference is searched through its CellColumn at StartCol, clamped
        /// to that column's row limit. Other references and arrays are read item by item. A single
        /// value can match only itself, and only when functionId is 28.
        /// </summary>
        internal int Match(FormulaCore.FormulaResult lookupValue, FormulaCore.FormulaResult lookupArray, bool vertical, int matchType, int functionId) {
            // The lookup value is first reduced to a single value. An error value in it becomes
            // the context's error, and the result is -1.
            lookupValue.ResolveToSingleValue(ref this);
            if (((FormulaCore.CalcValue)lookupValue).IsError()) {
                this.Error = ((FormulaCore.CalcValue)lookupValue).GetErrorCode();
                return -1;
            }
            // A failure raised while resolving ends the match with -1, leaving the error as it
            // stands.
            if (!IsSuccess()) {
                return -1;
            }
            // An empty lookup value is searched for as the number zero.
            if (((FormulaCore.CalcValue)lookupValue).IsEmpty()) {
                ((FormulaCore.CalcValue)lookupValue).SetZero();
            }
            FormulaCore.FormulaValueKind kind = lookupArray.GetResultKind();
            // Only a vertical search over an area reference uses the cached column at StartCol. A
            // horizontal area falls through to the switch and is read item by item.
            if (kind == FormulaCore.FormulaValueKind.AreaReference && vertical) {
                CellTable source;
                lookupArray.GetCells(ref this, out source);
                CellColumn cache = source.GetColumn(StartCol);
                // EndRow is clamped to the column's last stored row, and the clamp stays on the
                // context. With EndRow 1000 and a row limit of 100, EndRow becomes 99; if StartRow
                // is past that, the result is NA.
                if (EndRow >= cache.GetRowLimit()) {
                    EndRow = cache.GetRowLimit() - 1;
                    if (EndRow < StartRow) {
                        this.Error = SpreadsheetGear.ValueError.NA;
                        return -1;
                    }
                }
                // A nonzero matchType means a binary-search approximate match. Zero uses the
                // column's exact lookups.
                if (matchType != 0) {
                    return this.ApproximateMatch(lookupValue, cache, matchType);
                }
                return this.CachedMatch(lookupValue, cache);
            }
            switch (kind) {
            case FormulaCore.FormulaValueKind.AreaReference:
            case FormulaCore.FormulaValueKind.CellReference:
            case FormulaCore.FormulaValueKind.Array:
            case FormulaCore.FormulaValueKind.쟐:
            case FormulaCore.FormulaValueKind.종:
            case FormulaCore.FormulaValueKind.줺:
                // matchType 0 is exact; 1 and -1 go to the linear approximate scan.
                if (matchType == 0) {
                    return this.ExactMatch(lookupValue, lookupArray, vertical);
                }
                return this.ApproximateMatchLine(lookupValue, lookupArray, vertical, matchType);
            default:
                // The array is a single value rather than a range. Only functionId 28 lets it
                // match, returning index 0 when the lookup compares equal to the first item.
                if (functionId == 28 && lookupValue.CompareWithFirst(ref this, lookupArray) == 0) {
                    return 0;
                }
                // Otherwise text lookups give #VALUE! and lookups of other kinds give #N/A.
                this.Error = ((FormulaCore.CalcValue)lookupValue).IsTextValue() ? SpreadsheetGear.ValueError.Value : SpreadsheetGear.ValueError.NA;
                return -1;
            }
        }

        /// <summary>
        /// Remainder by floored division, so the result takes the sign of the divisor. Mod(-7, 3)
        /// has quotient -2.33 and floor -3, and returns -7 + 9 = 2; Mod(7, -3) returns -2.
        /// </summary>
        internal double Mod(double number, double divisor) {
            double quotient = number / divisor;
            double remainder = number - System.Math.Floor(quotient) * divisor;
            double magnitude = System.Math.Abs(remainder);
            // The quotient's magnitude must stay below the bound and the remainder must be finite;
            // a comparison with NaN is false, so NaN fails too. A zero divisor lands on #DIV/0!,
            // and any other failure on #NUM!.
            if (System.Math.Abs(quotient) < 1.1259e+12 && magnitude <= double.MaxValue) {
                // Remainders below the smallest normal double are returned as 0.
                if (magnitude >= 2.2250738585072014e-308) {
                    return remainder;
                }
                return 0d;
            }
            this.Error = divisor == 0d ? SpreadsheetGear.ValueError.Div0 : SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        /// <summary>
        /// Rounds away from zero to an odd integer: 2 gives 3, 3 stays 3, 1.5 gives 3, -2 gives -3,
        /// and -0.5 gives -1. Any value from 0 up to and including 1 gives 1.
        /// </summary>
        internal double RoundToOdd(double number) {
            if (number > 1d) {
                number = System.Math.Ceiling((number - 1d) * 0.5) * 2d + 1d;
            } else if (number < 0d) {
                number = System.Math.Ceiling((number - 1d) * -0.5) * -2d + 1d;
            } else {
                number = 1d;
            }
            return number;
        }

        /// <summary>
        /// Permutations of chosen items out of number, with both truncated by Floor, so Permut(5.7,
        /// 2) uses 5 and 2. Both floors must fit in an int, and chosen must be at most 171 and at
        /// most number; otherwise the result is #NUM!.
        /// </summary>
        internal double Permut(double number, double chosen) {
            double whole = System.Math.Floor(number);
            int total = (int)whole;
            if (total == whole) {
                whole = System.Math.Floor(chosen);
                int count = (int)whole;
                if (count == whole && count <= 171 && total >= count) {
                    if (count > 0) {
                        // For more than 12 chosen items with a total below 171, the answer is a
                        // quotient of factorials.
                        if (total < 171 && count > 12) {
                            return global::MathUtil.Factorial(total) / global::MathUtil.Factorial(total - count);
                        }
                        // Otherwise the product total·(total-1)·…·(total-count+1) is built
                        // directly. Permut(5, 2) starts at 5; count drops to 1 and multiplies by
                        // 4, then count reaches 0 and 20 is returned.
                        double product = total;
                        while ((count = count - 1) != 0) {
                            product *= total - count;
                        }
                        // An infinite product fails this test and falls through to #NUM!.
                        if (product <= double.MaxValue) {
                            return product;
                        }
                    } else if (count == 0) {
                        // Choosing zero items gives 1 for any non-negative total. A negative count
                        // reaches neither branch and gives #NUM!.
                        return 1d;
                    }
                }
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        internal void PopPair() {
            this.PopSlots(2);
        }

        internal void RestoreState() {
            // Pops the top StatementNode saved by PushState and lets it restore the context.
            // iterationCount is the depth of that stack, so each call must match an earlier
            // PushState.
            StatementNode[] states = operandStack;
            int index = iterationCount - 1;
            iterationCount = index;
            states[index].Restore(ref this);
        }

        internal void PopToken() {
            this.nodeCount--;
        }

        internal void PopSlot() {
            // No bounds check is made: each call must match a PushSlot, as the lookup routines do
            // on every exit.
            this.segmentIndex--;
        }

        /// <summary>
        /// The name of the custom function being calculated when no name entry (㬢) names it: a
        /// call through a defined name's text, or a built-in code with no node of its own
        /// (GenericFunction). IArguments.CurrentFunctionName reads 㬢 (request: fall back to this).
        /// </summary>
        internal string customFunctionName;

        /// <summary>Set while the context's own argument window (argumentSpec) is handed to a custom function.</summary>
        private bool argumentsInUse;

        /// <summary>
        /// The arguments of a custom function call (IArguments) over the slots first..first+count-1
        /// of the slot stack: the context's ArgumentBuffer (argumentSpec, made on first use); while
        /// it is handed out (a custom function calculated inside another's Evaluate), a new one.
        /// Give it back with ReleaseArguments.
        /// </summary>
        internal SpreadsheetGear.CustomFunctions.IArguments GetArguments(int first, int count) {
            ArgumentBuffer arguments;
            if (argumentsInUse) {
                // A nested custom function call made while the shared buffer is out gets its own
                // buffer, so the outer call's argument window isn't overwritten.
                arguments = new ArgumentBuffer(FunctionContext);
            } else {
                if (argumentSpec == null) {
                    argumentSpec = new ArgumentBuffer(FunctionContext);
                }
                arguments = argumentSpec;
                argumentsInUse = true;
            }
            // The window is set on each hand-out, so a reused buffer reflects only the current
            // call.
            arguments.SetRange(first, count);
            return arguments;
        }

        /// <summary>Ends a custom function call's use of the arguments GetArguments gave.</summary>
        internal void ReleaseArguments(SpreadsheetGear.CustomFunctions.IArguments arguments) {
            // Only the shared buffer clears the flag. Releasing a nested call's private buffer
            // leaves the outer call's hold in place.
            if (arguments == argumentSpec) {
                argumentsInUse = false;
            }
        }

        internal void PopSlots(int count) {
            this.segmentIndex -= count;
        }

        /// <summary>
        /// Set while a function is evaluated item by item over an array argument (the "jump" mode
        /// of VariableArgumentFunction.UpdateJumpOperators), so that a function inside it takes its array path too.
        /// </summary>
        private bool jumping;

        /// <summary>
        /// InJumpMode and IsJumping read the same field.
        /// </summary>
        internal bool InJumpMode() {
            return jumping;
        }

        internal bool IsJumping() {
            return jumping;
        }

        /// <summary>
        /// Sets the flag directly, so a caller can put back a value it read earlier with IsJumping.
        /// </summary>
        internal void RestoreIsJumping(bool value) {
            jumping = value;
        }

        /// <summary>
        /// Raises number to |exponent| through MathUtil.Power and takes the reciprocal for negative
        /// exponents.
        /// </summary>
        internal double Power(double number, double exponent) {
            double result = global::MathUtil.Power(number, System.Math.Abs(exponent));
            // With exponent 0, a nonzero base gives 1 and 0^0 gives #NUM!.
            if (exponent <= 0d) {
                if (exponent == 0d) {
                    if (number != 0d) {
                        return 1d;
                    }
                    this.Error = SpreadsheetGear.ValueError.Num;
                    return 0d;
                }
                // A zero power with a negative exponent, such as 0^-2, would divide by zero, so it
                // gives #DIV/0!.
                if (result == 0d) {
                    this.Error = SpreadsheetGear.ValueError.Div0;
                    return 0d;
                }
                // If the positive power overflowed, its reciprocal can't be taken, so Math.Pow
                // computes the negative power directly. For 10^-400, the power 10^400 overflows,
                // Math.Pow then yields 0, and 0 is returned.
                if (System.Math.Abs(result) < double.MaxValue) {
                    result = 1d / result;
                } else {
                    result = System.Math.Pow(number, exponent);
                }
            }
            // Infinite or NaN results give #NUM!; results below the smallest normal double return
            // 0.
            double magnitude = System.Math.Abs(result);
            if (magnitude <= double.MaxValue) {
                if (magnitude >= 2.2250738585072014e-308) {
                    return result;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        internal void PushPair() {
            this.PushSlots(2);
        }

        internal void SaveResults() {
            // Parks the current Results on referenceSet and starts an empty one; RestoreResults
            // must follow to get it back.
            referenceSet.Push(Results);
            Results = default(ResultSlot);
        }

        internal void RestoreResults() {
            Results = referenceSet.Pop();
        }

        internal void SaveFrame() {
            // SaveFrame and RestoreFrame must pair up on framePool.
            framePool.Push(frame);
        }

        internal void RestoreFrame() {
            frame = framePool.Pop();
        }

        internal void PushState() {
            // operandStack grows when full. iterationCount is the depth and operatorIndex the
            // capacity, which doubles with a floor of 64, so 0 becomes 64 and 64 becomes 128.
            if (iterationCount == operatorIndex) {
                StatementNode[] grown = new StatementNode[System.Math.Max(operatorIndex * 2, 64)];
                if (iterationCount > 0) {
                    global::ArrayUtil.Copy(operandStack, grown, iterationCount);
                }
                operandStack = grown;
                operatorIndex = grown.Length;
            }
            // Save takes its copy of the context first; only then are the fields below reset for
            // the nested evaluation. RestoreState later hands the context back to that node.
            operandStack[iterationCount++].Save(ref this);
            RowCount = 0;
            ColCount = 0;
            HasResult = false;
            inRange = false;
            forceRecalc = false;
            keepValue = false;
            dateFlag = false;
        }

        internal void PushToken(FormulaCore.Formula2 token) {
            // The token stack grows the same way: nodeCount is the depth and nodeStart the
            // capacity, which doubles with a floor of 256.
            if (this.nodeCount == this.nodeStart) {
                FormulaCore.Formula2[] grown = new FormulaCore.Formula2[System.Math.Max(this.nodeStart * 2, 256)];
                if (this.nodeCount > 0) {
                    global::ArrayUtil.Copy(this.nodes, grown, this.nodeCount);
                }
                this.nodes = grown;
                this.nodeStart = grown.Length;
            }
            this.nodes[this.nodeCount++] = token;
        }

        internal void ConvertTopToken() {
            // The top token must be a ChainedFormula, or the cast throws InvalidCastException. It
            // is replaced in place by the next formula in its chain without changing the depth.
            FormulaCore.ChainedFormula top = (FormulaCore.ChainedFormula)this.nodes[this.nodeCount - 1];
            this.nodes[this.nodeCount - 1] = top.GetNext();
        }

        /// <summary>
        /// The slot index segmentIndex is pre-incremented. Storage grows by calling
        /// EnsureValueCapacity once the index reaches the capacity segmentCount, so the top slot
        /// always stays inside the buffer.
        /// </summary>
        internal void PushSlot() {
            int top = this.segmentIndex + 1;
            this.segmentIndex = top;
            if (top == this.segmentCount) {
                this.EnsureValueCapacity(this.segmentCount + 1);
            }
        }

        internal void PushSlots(int count) {
            // Several slots may be added at once, so the test is >= rather than ==. With
            // segmentIndex 10, count 2 and capacity 12, the index becomes 12 and
            // EnsureValueCapacity(13) is requested.
            if ((this.segmentIndex += count) >= this.segmentCount) {
                this.EnsureValueCapacity(this.segmentIndex + 1);
            }
        }

        internal double ToRadians(double degrees) {
            // Multiplies by π/180; results below the smallest normal double are returned as 0.
            degrees *= 0.017453292519943295d;
            if (System.Math.Abs(degrees) >= 2.2250738585072014e-308) {
                return degrees;
            }
            return 0d;
        }

        /// <summary>
        /// REPT on text in place. Empty text is left unchanged and raises no error, whatever times
        /// is.
        /// </summary>
        internal void RepeatText(ref EscapedNameBuffer text, double times) {
            int length = text.CharCount();
            if (length != 0) {
                // times is truncated toward zero, so any value above -1 and below 32768 gives a
                // count from 0 to 32767. Other values give #VALUE!.
                if (times > -1d && times < 32768d) {
                    int count = (int)times;
                    if (count >= 2 && count <= 32767) {
                        // The repeated text must fit in 32767 characters. "ab" three times needs 6
                        // and passes, while a 20000-character text twice gives #VALUE!.
                        if (length * count <= 32767) {
                            // A one-character text is extended by count - 1 copies of that
                            // character in one call.
                            if (length == 1) {
                                text.AppendRepeated(text.GetChar(0), count - 1);
                                return;
                            }
                            // Otherwise capacity is reserved once, and the first length characters
                            // are appended count - 1 times: "ab" with count 3 is appended twice,
                            // giving "ababab".
                            text.EnsureCapacity(length * count);
                            while ((count = count - 1) > 0) {
                                text.AppendText(ref text, 0, length);
                            }
                            return;
                        }
                    } else {
                        // A count of 1 leaves the text as is, and a count of 0 empties it.
                        if (count == 1) {
                            return;
                        }
                        if (count == 0) {
                            text.Resize(0);
                            return;
                        }
                    }
                }
                this.Error = SpreadsheetGear.ValueError.Value;
            }
        }

        /// <summary>
        /// Builds a Roman numeral for number into text from the parallel RomanNumeralValues and
        /// RomanNumeralSymbols tables. It walks them from the first entry and, at each entry, takes
        /// how many times that value fits into what is left of number.
        /// </summary>
        internal void ToRoman(ref EscapedNameBuffer text, int number, int form) {
            text.Resize(0);
            for (int i = 0; i < RomanNumeralValues.Length; i++) {
                short value = RomanNumeralValues[i];
                char symbol = RomanNumeralSymbols[i];
                int count = number / value;
                switch (count) {
                case 0:
                    continue;
                case 1:
                    // At odd indexes, a single copy is skipped when the remainder reaches nine
                    // times the next entry's value, leaving it to the subtractive case at that
                    // next entry.
                    if ((i & 1) != 0 && number >= RomanNumeralValues[i + 1] * 9) {
                        continue;
                    }
                    text.삾(symbol);
                    number -= value;
                    continue;
                case 2:
                    text.AppendRepeated(symbol, 2);
                    number -= value + value;
                    continue;
                case 3:
                    text.AppendRepeated(symbol, 3);
                    number -= value * 3;
                    continue;
                case 4:
                // Counts 4 and 9 are written subtractively: the current symbol followed by a
                // larger one, one entry up for 4 and two entries up for 9.
                case 9:
                    int larger = i - 1;
                    if (count == 9) {
                        larger--;
                    }
                    // form allows up to that many steps further down the table for the smaller
                    // symbol. Each step is taken only while the larger value minus the next
                    // smaller value still fits in number. With form 0, no step is taken.
                    for (int step = 0; step < form && i + 1 < RomanNumeralValues.Length; step++, i++) {
                        if (RomanNumeralValues[larger] - RomanNumeralValues[i + 1] > number) {
                            break;
                        }
                    }
                    text.삾(RomanNumeralSymbols[i]);
                    text.삾(RomanNumeralSymbols[larger]);
                    // The remainder drops by the pair's value, which is the larger value minus the
                    // smaller.
                    number = number + RomanNumeralValues[i] - RomanNumeralValues[larger];
                    continue;
                }
                // Counts 5 to 8 are written as the symbol one entry up followed by count - 5
                // copies of the current symbol.
                text.삾(RomanNumeralSymbols[i - 1]);
                text.AppendRepeated(symbol, count - 5);
                number -= value * count;
            }
        }

        /// <summary>
        /// ROUND: digits at or below -309 give 0. At or above 325 the number is only normalized
        /// without places, since no double has that many significant decimals.
        /// </summary>
        internal double Round(double number, double digits) {
            if (digits > -309d) {
                if (digits < 325d) {
                    // Here digits is truncated by TruncateToInt, while the other rounding methods
                    // cast with (int).
                    int places = this.TruncateToInt(digits);
                    global::MathUtil.RoundToDecimalPlaces(ref number, places);
                    return number;
                }
                global::MathUtil.NormalizeInPlace(ref number);
                return number;
            }
            return 0d;
        }

        /// <summary>
        /// The same bounds as Round apply. For rounding mode AwayFromZero only, a nonzero number with
        /// very negative digits gives #NUM!.
        /// </summary>
        internal double Round(double number, double digits, global::MathUtil.RoundingMode mode) {
            if (digits > -309d) {
                if (digits < 325d) {
                    global::MathUtil.RoundWithMode(ref number, (int)digits, mode);
                    return number;
                }
                // Unlike the two-argument Round, digits at or above 325 return number without
                // normalizing.
                return number;
            }
            if (mode == global::MathUtil.RoundingMode.AwayFromZero && number != 0d) {
                this.Error = SpreadsheetGear.ValueError.Num;
            }
            return 0d;
        }

        internal double Sign(double number) {
            // NaN fails both comparisons and returns 0.
            if (!(number > 0d)) {
                if (!(number < 0d)) {
                    return 0d;
                }
                return -1d;
            }
            return 1d;
        }

        /// <summary>
        /// Records item as visited, returning false when it was seen already. wasKeeping and
        /// previousDepth hand back keepValue and depth as they were, for the caller to restore.
        /// </summary>
        internal bool TryMarkVisited(object item, ref int depth, out bool wasKeeping, out int previousDepth) {
            wasKeeping = keepValue;
            previousDepth = depth;
            // In single-cell mode, visited items are listed in argumentValues and compared by
            // reference. The first call starts the list with item and sets keepValue.
            if (InSingleCell) {
                if (!keepValue) {
                    if (argumentValues.Length == 0) {
                        argumentValues = new object[1];
                    }
                    argumentValues[0] = item;
                    argumentIndex = 1;
                    keepValue = true;
                    return true;
                }
                // Later calls scan the argumentIndex listed items, and a repeat returns false
                // without changing anything.
                int i = 0;
                do {
                    if (argumentValues[i] == item) {
                        return false;
                    }
                    i++;
                } while (i < argumentIndex);
                // The list doubles when full, so it grows 1, 2, 4 and so on.
                if (argumentIndex == argumentValues.Length) {
                    System.Array.Resize<object>(ref argumentValues, argumentIndex * 2);
                }
                argumentValues[argumentIndex++] = item;
                return true;
            }
            // Outside single-cell mode only the depth counts. A depth other than the current
            // iterationCount is replaced by it and true is returned; a second call at the same
            // depth returns false.
            if (previousDepth != iterationCount) {
                depth = iterationCount;
                keepValue = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs in two phases. With a formula and a depth that differs from iterationCount, it
        /// saves depth, nodeCount and the logical state on Values, records the current depth and
        /// NodeCount, sets keepValue and schedules the formula.
        /// </summary>
        internal void EvaluateNested(FormulaCore.Formula2 formula, ref int depth, ref int nodeCount, SpreadsheetGear.ValueError error) {
            if (formula != null && depth != iterationCount) {
                Values.BeginCollection();
                Values.PushInt(depth);
                Values.PushInt(nodeCount);
                Values.PushInt(this.IsLogical() ? 1 : 0);
                depth = iterationCount;
                nodeCount = NodeCount();
                keepValue = true;
                formula.ScheduleEvaluation(ref this);
                return;
            }
            // On a later call whose nodeCount equals NodeCount(), the three saved ints are popped
            // in reverse push order: the logical flag into keepValue, then nodeCount, then depth.
            // The top token is then popped.
            if (nodeCount > 0 && nodeCount == NodeCount()) {
                keepValue = Values.PopInt() != 0;
                nodeCount = Values.PopInt();
                depth = Values.PopInt();
                this.PopToken();
                return;
            }
            // Any other case drops the token and pushes one slot holding error.
            this.PopToken();
            this.PushSlot();
            ((FormulaCore.CalcValue)this.ActiveSegment).SetError(ref this, error);
        }

        internal bool ExchangeDateFlag() {
            // Returns the old flag and leaves the flag set.
            bool previous = dateFlag;
            dateFlag = true;
            return previous;
        }

        internal bool ParseLogical(ref EscapedNameBuffer text) {
            // Text that is neither the true text nor the false text gives #VALUE! and returns
            // false.
            if (DefaultContext.IsTrueText(ref text)) {
                return true;
            }
            if (DefaultContext.IsFalseText(ref text)) {
                return false;
            }
            this.Error = SpreadsheetGear.ValueError.Value;
            return false;
        }

        internal bool TryParseLogical(ref EscapedNameBuffer text, out bool value) {
            // Returns whether the text was recognized; value carries the truth value and is false
            // when the text was not recognized.
            if (DefaultContext.IsTrueText(ref text)) {
                return value = true;
            }
            value = false;
            if (DefaultContext.IsFalseText(ref text)) {
                return true;
            }
            return false;
        }

        internal bool TryParseDateSerial(ref EscapedNameBuffer text, ref double value) {
            int format = 0;
            TextCursor reader = new TextCursor(DefaultContext, text);
            reader.TrimEnd();
            // Only the whole-day part is kept, so a parsed 45000.75 gives 45000.
            if (reader.TryParseDateTime(ref value, ref format, this.IsDate1904, DateDayCount(), false)) {
                value = System.Math.Floor(value);
                return true;
            }
            return false;
        }

        internal double ParseNumber(ref EscapedNameBuffer text) {
            TextCursor reader = new TextCursor(DefaultContext, text);
            // hasEnded is set before parsing and cleared only on failure. A plain number is tried
            // first, then a date or time.
            hasEnded = true;
            reader.TrimEnd();
            // The parse writes into Accumulator, which is also returned, so the value is still
            // there after the call.
            if (reader.ParseNumber(ref Accumulator, false, false) != TextCursor.NumberFlags.Invalid) {
                return Accumulator;
            }
            int format = 0;
            // Text that is not a plain number but reads as a date or time yields its serial value.
            if (reader.TryParseDateTime(ref Accumulator, ref format, this.IsDate1904, DateDayCount(), false)) {
                return Accumulator;
            }
            hasEnded = false;
            this.Error = SpreadsheetGear.ValueError.Value;
            return 0d;
        }

        internal bool TryParseTimeFraction(ref EscapedNameBuffer text, ref double value) {
            int format = 0;
            TextCursor reader = new TextCursor(DefaultContext, text);
            reader.TrimEnd();
            if (reader.TryParseDateTime(ref value, ref format, this.IsDate1904, DateDayCount(), false)) {
                // Only the time-of-day fraction is kept, so a parsed 45000.75 gives 0.75.
                value = value - System.Math.Floor(value);
                return true;
            }
            return false;
        }

        internal double NextRandom() {
            return this.random.NextDoubleFine();
        }

        internal void ClearFlags() {
            dateFlag = inRange = forceRecalc = false;
        }

        internal void ClearDateFlag() {
            dateFlag = false;
        }

        internal bool IsDateInRange() {
            // True only when both dateFlag and inRange are set. ClearFlags resets both together
            // with forceRecalc.
            return dateFlag & inRange;
        }

        internal void SetDateRange(bool recalc) {
            // Sets both flags and records whether recalculation is forced.
            dateFlag = inRange = true;
            forceRecalc = recalc;
        }

        internal void SetLastError(SpreadsheetGear.ValueError error) {
            lastError = error;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteError() {
            // Each Write method stores into the guard and value slot at ChainHead's data index.
            // This one stores lastError there and then clears it, so a later write doesn't repeat
            // it.
            ChainHead.GetCells()[ChainHead.GetDataIndex()].SetError(Engine, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], lastError);
            lastError = SpreadsheetGear.ValueError.None;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteAccumulator() {
            ChainHead.GetCells()[ChainHead.GetDataIndex()].SetNumberResult(ref this, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], Accumulator);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteNumber(double value) {
            ChainHead.GetCells()[ChainHead.GetDataIndex()].SetNumberResult(ref this, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteErrorValue(SpreadsheetGear.ValueError error) {
            ref Worksheet.ArrayGuard slot = ref ChainHead.GetCells()[ChainHead.GetDataIndex()];
            꼖 engine = Engine;
            ref double value = ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()];
            // While the context is still successful the given error is stored; otherwise the
            // pending lastError takes its place. lastError is cleared either way.
            slot.SetError(engine, ref value, IsSuccess() ? error : lastError);
            lastError = SpreadsheetGear.ValueError.None;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteBoolean(bool value) {
            // WriteBoolean, WriteBlank and WriteText store their value only while IsSuccess holds,
            // and otherwise fall back to WriteError.
            if (IsSuccess()) {
                ChainHead.GetCells()[ChainHead.GetDataIndex()].SetLogical(Engine, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], value);
                return;
            }
            this.WriteError();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteBlank() {
            if (IsSuccess()) {
                ChainHead.GetCells()[ChainHead.GetDataIndex()].SetEmptyText(Engine, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()]);
                return;
            }
            this.WriteError();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteText(ref EscapedNameBuffer text) {
            if (IsSuccess()) {
                ChainHead.GetCells()[ChainHead.GetDataIndex()].SetText(Engine, ref text, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()]);
                return;
            }
            this.WriteError();
        }

        internal void SetDateFlag() {
            dateFlag = true;
        }

        /// <summary>
        /// Checks a sum already formed with addend. A sum below the smallest normal double returns
        /// 0, and an infinite or NaN sum is returned unchanged.
        /// </summary>
        internal double CleanSum(double sum, double addend) {
            double magnitude = System.Math.Abs(sum);
            if (magnitude <= double.MaxValue) {
                if (magnitude >= 2.2250738585072014e-308) {
                    int addendExponent = global::MathUtil.GetBinaryExponent(ref addend);
                    // A sum whose binary exponent is more than 49 below the addend's is returned
                    // as 0; for example, exponents -54 and -2 differ by -52. A zero addend, or one
                    // equal to -sum, keeps the sum.
                    if (global::MathUtil.GetBinaryExponent(ref sum) - addendExponent >= -49 || addend == 0d || addend == -sum) {
                        return sum;
                    }
                }
                return 0d;
            }
            return sum;
        }

        internal double Sec(double angle) {
            // Angles whose magnitude is at or above the bound give #NUM!, and results below the
            // smallest normal double return 0.
            if (System.Math.Abs(angle) < 1.34217728e+08) {
                angle = 1d / System.Math.Cos(angle);
                if (System.Math.Abs(angle) >= 2.2250738585072014e-308) {
                    return angle;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        internal double Sech(double number) {
            // For large |number| the exponentials overflow and the sum is infinite, so 0 is
            // returned directly.
            double sum = System.Math.Exp(number) + System.Math.Exp(-number);
            if (double.IsInfinity(sum)) {
                return 0d;
            }
            number = 2d / sum;
            double magnitude = System.Math.Abs(number);
            // 2/sum stays within 1 in magnitude for finite input, so only NaN fails here and gives
            // #NUM!.
            if (magnitude <= 1d) {
                if (magnitude >= 2.2250738585072014e-308) {
                    return number;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        internal double Sin(double angle) {
            // Same angle bound and flush to zero as Sec.
            if (System.Math.Abs(angle) < 1.34217728e+08) {
                angle = System.Math.Sin(angle);
                if (System.Math.Abs(angle) >= 2.2250738585072014e-308) {
                    return angle;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        internal double Sinh(double number) {
            // An overflow to infinity gives #NUM!.
            number = System.Math.Sinh(number);
            double magnitude = System.Math.Abs(number);
            if (magnitude <= double.MaxValue) {
                if (magnitude >= 2.2250738585072014e-308) {
                    return number;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        /// <summary>
        /// The difference is measured against the minuend's binary exponent. If it is more than 49
        /// below, it returns 0 unless either operand is 0. Overflow gives #NUM! and 0, and
        /// differences below the smallest normal double return 0.
        /// </summary>
        internal double Subtract(double minuend, double subtrahend) {
            double difference = minuend - subtrahend;
            double magnitude = System.Math.Abs(difference);
            if (magnitude <= double.MaxValue) {
                if (magnitude >= 2.2250738585072014e-308) {
                    int exponent = global::MathUtil.GetBinaryExponent(ref minuend);
                    if (global::MathUtil.GetBinaryExponent(ref difference) - exponent >= -49 || minuend == 0d || subtrahend == 0d) {
                        return difference;
                    }
                }
            } else {
                this.Error = SpreadsheetGear.ValueError.Num;
            }
            return 0d;
        }

        /// <summary>
        /// Static form of Subtract with no context to set an error on, so an infinite or NaN
        /// difference returns NaN for the caller to test.
        /// </summary>
        internal static double SubtractOrNaN(double minuend, double subtrahend) {
            double difference = minuend - subtrahend;
            double magnitude = System.Math.Abs(difference);
            if (magnitude <= double.MaxValue) {
                if (magnitude >= 2.2250738585072014e-308) {
                    int exponent = global::MathUtil.GetBinaryExponent(ref minuend);
                    if (global::MathUtil.GetBinaryExponent(ref difference) - exponent >= -49 || minuend == 0d || subtrahend == 0d) {
                        return difference;
                    }
                }
                return 0d;
            }
            return double.NaN;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteCurrent() {
            // Clears the cell to no value only when successful, and otherwise writes the error.
            // WriteCurrentUnchecked clears without the check.
            if (IsSuccess()) {
                ChainHead.GetCells()[ChainHead.GetDataIndex()].ClearToNone(Engine, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()]);
                return;
            }
            this.WriteError();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteCurrentUnchecked() {
            ChainHead.GetCells()[ChainHead.GetDataIndex()].ClearToNone(Engine, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()]);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void StoreResult(double value) {
            ChainHead.GetCells()[ChainHead.GetDataIndex()].SetNumber(ref this, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void MergeResult(double value) {
            // MergeResult and CombineResult pass value to the guard as StoreResult does, each
            // through a different guard member.
            ChainHead.GetCells()[ChainHead.GetDataIndex()].삾(ref this, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void CombineResult(double value) {
            ChainHead.GetCells()[ChainHead.GetDataIndex()].쀉(ref this, ref ChainHead.GetCellSlots()[ChainHead.GetDataIndex()], value);
        }

        internal void AddResults(double[] values, int count) {
            // Appends the first count values of the array to Results.
            Results.Add(values, 0, count);
        }

        internal void AddResults(double[] values, int start, int count) {
            Results.Add(values, start, count);
        }

        internal double Tan(double angle) {
            // Same angle bound and flush to zero as Sin.
            if (System.Math.Abs(angle) < 1.34217728e+08) {
                angle = System.Math.Tan(angle);
                if (System.Math.Abs(angle) >= 2.2250738585072014e-308) {
                    return angle;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        internal double Tanh(double number) {
            number = System.Math.Tanh(number);
            double magnitude = System.Math.Abs(number);
            // Math.Tanh stays within [-1, 1], so only NaN fails this test and gives #NUM!.
            if (magnitude <= 1d) {
                if (magnitude >= 2.2250738585072014e-308) {
                    return number;
                }
                return 0d;
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        /// <summary>
        /// Inverse of Student's t through the inverse beta distribution: x is taken at probability
        /// with parameters degrees/2 and 1/2, then t = sqrt(degrees·(1−x)/x). A probability outside
        /// [0, 1] or fewer than 1 degree gives #NUM!.
        /// </summary>
        internal double TInv(double probability, int degrees) {
            if (probability >= 0d && probability <= 1d && degrees > 0) {
                double result = BetaDistribution.InverseCumulative(probability, degrees * 0.5, 0.5);
                result = System.Math.Sqrt(degrees - degrees * result) / System.Math.Sqrt(result);
                if (result <= double.MaxValue) {
                    if (result >= 2.2250738585072014e-308) {
                        return result;
                    }
                    return 0d;
                }
                // An infinite or NaN t gives #NUM!, except at probability 1, which returns 0.
                if (probability == 1d) {
                    return 0d;
                }
            }
            this.Error = SpreadsheetGear.ValueError.Num;
            return 0d;
        }

        /// <summary>ROUNDDOWN: toward zero, with the bounds of Round.</summary>
        internal double RoundDown(double number, double digits) {
            if (digits > -309d) {
                if (digits < 325d) {
                    global::MathUtil.RoundWithMode(ref number, (int)digits, global::MathUtil.RoundingMode.TowardZero);
                    return number;
                }
                return number;
            }
            return 0d;
        }

        internal void CommitIndex() {
            // Writes the current row through the cell's guard, then pops the state saved by
            // PushState, which this call must follow.
            ChainHead.GetCells()[ChainHead.GetDataIndex()].쀉(Engine, ChainHead.GetRow());
            this.RestoreState();
        }

        internal double ZeroIfDenormal(double number) {
            // NaN fails the < test and passes through unchanged.
            if (!(System.Math.Abs(number) < 2.2250738585072014e-308)) {
                return number;
            }
            return 0d;
        }

        internal bool IsSingleCellMode => InSingleCell;

        internal int MaxRecursions => Engine.maxRecursions;

        internal void EmitEmpty() {
            emitter.WriteToken((FormulaCore.FormulaTokens.FormulaTokenCode)42);
            emitter.WriteZeros(4);
        }

        internal void EmitMemArea(FormulaCore.ExternSheetEntry area) {
            emitter.WriteToken((FormulaCore.FormulaTokens.FormulaTokenCode)60);
            emitter.WriteSheetEntry(area);
            emitter.WriteZeros(4);
        }

        internal bool FitsClassicGrid() {
            // True when the range fits within rows 0 to 65535 and columns 0 to 255.
            return EndRow <= 65535 && !(EndCol > 255);
        }

        /// <summary>
        /// Evaluates formula cells one after another along the chains, starting at ChainHead's
        /// link. It returns true as soon as HasExternalLinks reports links, and false when no next
        /// cell can be found.
        /// </summary>
        private bool ContinueChain() {
            CellColumn.ChainLink[] links = this.Chains;
            int linkIndex = ChainHead.GetNodeLink();
            while (true) {
                if (this.HasExternalLinks()) {
                    return true;
                }
                Worksheet.ArrayGuard[] guards = ChainHead.GetCells();
                int slot = ChainHead.GetDataIndex();
                // The guard is marked evaluating only for the duration of EvaluateIntoCell.
                guards[slot].MarkEvaluating();
                links[linkIndex].GetFormula().EvaluateIntoCell(ref this);
                guards[slot].ClearEvaluating();
                // After evaluation, the guard's CellIndex names the link to continue from, and
                // Chains is read again rather than reusing the copy taken before the call.
                linkIndex = guards[slot].CellIndex;
                links = this.Chains;
                links[linkIndex].짯(this.CurrentRow());
                if (!SnapshotCell.IsDetached()) {
                    SnapshotCell.SeekUnevaluated();
                }
                // Fast path: while the current row is before the link's End and the next
                // unevaluated cell is the very next row in the same column, ChainHead just steps
                // forward.
                if (this.CurrentRow() < links[linkIndex].End && this.CurrentRow() + 1 == SnapshotCell.GetRow() && (object)ChainHead.GetColumn() == (object)SnapshotCell.GetColumn()) {
                    ChainHead.StepForward();
                } else {
                    // Otherwise the child link is tried. If it starts at the snapshot's row in the
                    // snapshot's column, ChainHead moves to the snapshot, and the column fields
                    // and activeRefs are reloaded from it.
                    int nextLink = links[linkIndex].GetChildLink();
                    linkIndex = nextLink;
                    if (nextLink != 0 && links[linkIndex].Start == SnapshotCell.GetRow() && (object)links[linkIndex].Owner == (object)SnapshotCell.GetColumn()) {
                        ChainHead = SnapshotCell;
                        colBase = currentCol = ChainHead.GetEpoch();
                        activeRefs = ChainHead.GetWorksheet();
                    } else if (!SnapshotCell.IsDetached()) {
                        ChainHead = SnapshotCell;
                        colBase = currentCol = ChainHead.GetEpoch();
                        activeRefs = ChainHead.GetWorksheet();
                        linkIndex = ChainHead.GetNodeLink();
                        cursor = links[linkIndex].GetSource();
                    } else {
                        return false;
                    }
                }
                // Row fields are synced to the new head before the snapshot advances along its
                // node link.
                columnIndex = currentRow = ChainHead.GetRow();
                SnapshotCell.Advance(SnapshotCell.GetNodeLink());
            }
        }

        /// <summary>
        /// Evaluates rows of one link while timing them. It then stores a batch size in the link's
        /// tag and the pass count in its mode, and passes the last evaluated row to 짯.
        /// </summary>
        internal void CalibrateBatch(int linkIndex, ref int row, ref int remaining) {
            CellColumn.ChainLink[] links = this.Chains;
            int batchSize = links[linkIndex].GetTag();
            int passes = links[linkIndex].GetMode();
            // The first threshold is StartMilliseconds divided by the stored batch size; a stored
            // size of 0 gives no limit.
            long interval = batchSize != 0 ? StartMilliseconds / batchSize : long.MaxValue;
            long previousTime = Clock.GetTimestamp();
            while (true) {
                int current = row;
                currentRow = current;
                this.SetBaseRow(current);
                links[linkIndex].GetFormula().EvaluateIntoCell(ref this);
                row = row + 1;
                remaining = remaining - 1;
                passes++;
                ChainHead.StepForward();
                long now = Clock.GetTimestamp();
                long elapsed = now - previousTime;
                // The loop stops as soon as a row takes at least as long as the threshold.
                // Otherwise that row's time becomes the next threshold, so each row must beat the
                // previous one.
                if (elapsed >= interval) {
                    passes = 3;
                    break;
                }
                interval = elapsed;
                // The loop also stops when passes reaches 3 or no rows remain.
                if (passes == 3 || remaining == 0) {
                    break;
                }
                previousTime = now;
            }
            bool adjusted = false;
            if (interval != 0L) {
                // The new size is StartMilliseconds over the last threshold, at least 1, taken
                // only if larger and capped at 509. Example: with StartMilliseconds 1000, stored
                // size 10, and rows taking 20 then 25, the threshold goes 100 then 20 and the loop
                // breaks at 25. 1000/20 = 50 replaces 10.
                long size = System.Math.Max(StartMilliseconds / interval, 1L);
                if (size > batchSize) {
                    if (size < 509L) {
                        batchSize = (int)size;
                        adjusted = true;
                    } else {
                        batchSize = 509;
                    }
                }
            } else {
                // A zero threshold sets the size to 509 directly.
                batchSize = 509;
            }
            // Unless a size below the cap was adopted, passes is set to 3.
            if (!adjusted) {
                passes = 3;
            }
            // row has moved one past the last evaluated row, hence row - 1.
            links[linkIndex].짯(row - 1);
            links[linkIndex].SetTag(batchSize);
            links[linkIndex].SetMode(passes);
        }
    }
}
