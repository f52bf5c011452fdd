internal partial class CellColumn : IStorageRelocator {
    internal partial struct CellCursor {

        /// <summary>
        /// Because of the Conditional attribute, the compiler drops calls to this empty method
        /// unless DEBUG is defined where the call is compiled.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal void 쀉(CellColumn block) {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsFormula() {
            // A cell counts as a formula only when the kind field is Formula exactly.
            return this.Kind == CellColumn.CellKind.Formula;
        }
        /// <summary>
        /// Column is used as the index into Cells.Items, not as a sheet column, and Row is passed
        /// along. Navigator.MoveTo(block, ref cursor) treats a cursor the same way: Column becomes
        /// the data index.
        /// </summary>
        internal void 뽔(CellColumn block) {
            block.Cells.Items[Column].RecalculateIfNeeded(block.Dependencies(), Row);
        }
    }
    /// <summary>
    /// Pairs a SharedStringTable with an item index. The bucket is table[index], and the record
    /// inside that bucket sits at SharedStringTable.GetLocalIndex(index). Every accessor below
    /// resolves the item through those two steps.
    /// </summary>
    internal struct ItemRef {
        private SharedStringTable owner;
        private int index;
        public override string ToString() {
            SharedStringTable.StringBucket bucket = this.GetBucket();
            // The bucket is fetched once and passed back to the record, because the record reads
            // its characters out of the bucket.
            return bucket.Records[this.GetLocalIndex()].GetString(bucket);
        }
        /// <summary>
        /// Starts at item 0 of the table.
        /// </summary>
        internal ItemRef(SharedStringTable table) {
            owner = table;
            index = 0;
        }
        internal bool EqualsText(ref EscapedNameBuffer buffer) {
            SharedStringTable.StringBucket bucket = this.GetBucket();
            // Unlike ToString, this also passes the full index, not only the local one.
            return bucket.Records[this.GetLocalIndex()].EqualsChars(bucket, this.GetIndex(), ref buffer);
        }
        internal ItemRef(SharedStringTable table, int itemIndex) {
            owner = table;
            index = itemIndex;
        }
        /// <summary>
        /// Copies both the table and the index, so the two references then name the same item.
        /// </summary>
        internal void Assign(ref CellColumn.ItemRef other) {
            owner = other.owner;
            index = other.index;
        }
        internal void Set(SharedStringTable table, int itemIndex) {
            owner = table;
            index = itemIndex;
        }
        /// <summary>
        /// Keeps the current table and only moves to another item in it.
        /// </summary>
        internal void SetIndex(int itemIndex) {
            index = itemIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal SharedStringTable GetTable() {
            return owner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal SharedStringTable.StringBucket GetBucket() {
            return owner[index];
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.CellRecord[] GetRecords() {
            return owner.GetRecords(index);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetLocalIndex() {
            return SharedStringTable.GetLocalIndex(index);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetIndex() {
            return index;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal EscapedNameBuffer.NameEntry[] GetEntries() {
            return this.GetBucket().Records[this.GetLocalIndex()].GetEntries(owner, this.GetIndex());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetLength() {
            SharedStringTable.StringBucket bucket = this.GetBucket();
            return bucket.Records[this.GetLocalIndex()].GetLength(bucket);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsValid() {
            // The null check comes first, so GetRecords is not called when there is no table. Only
            // the upper bound of the local index is tested.
            return owner != null && this.GetLocalIndex() < this.GetRecords().Length;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        internal void 뽔() {
        }
    }

    /// <summary>
    /// A position in a column. owner is the CellColumn, start is the row, and current is the data
    /// index into owner.Cells.Items and owner.CellSlots.Items. Stepping moves start and current
    /// together, so consecutive rows must map to consecutive slots. ChainLink.CanMerge keeps a link
    /// within one segment for this reason. A Navigator with a null owner is detached.
    /// </summary>
    internal struct Navigator {
        private CellColumn owner;
        private int start;
        private int current;
        /// <summary>
        /// Never assigned here, so it stays default: owner is null and IsDetached reports true.
        /// </summary>
        private static CellColumn.Navigator Empty;

        static Navigator() {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetNodeIndex() {
            // Returns the level (GetLevel) of the chain link that owns the current cell, not a
            // position. The link index comes from the cell's CellIndex.
            return GetNodes()[GetNodeLink()].GetLevel();
        }
        /// <summary>
        /// Detached navigators print "null". Otherwise the result is sheet name (or "???"), '!',
        /// the column name for the owner's Epoch, and the row plus one, so row 4 is printed as 5.
        /// </summary>
        public override string ToString() {
            if (owner == null) {
                return "null";
            }
            string name = "???";
            if (this.GetWorksheet() != null) {
                name = this.GetWorksheet().Name.ToString();
            }

            EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
            buffer.식(name);
            buffer.삾('!');
            꼖.AppendColumnName(this.GetEpoch(), ref buffer);
            buffer.AppendInteger(this.GetRow() + 1);
            return buffer.ToString();
        }
        /// <summary>
        /// The data index is looked up from the row, so the two always start out matching.
        /// </summary>
        internal Navigator(CellColumn block, int row) {
            owner = block;
            start = row;
            current = block.GetDataIndex(row);
        }
        /// <summary>
        /// Takes the slot as given. The caller must pass the data index that belongs to row in
        /// block.
        /// </summary>
        internal Navigator(CellColumn block, int row, int slot) {
            owner = block;
            start = row;
            current = slot;
        }
        /// <summary>
        /// Like most members below, this reads the ArrayGuard at the current data index and hands
        /// it this column's GetDependencies() and the row. The owner must be attached, or GetCells
        /// dereferences null.
        /// </summary>
        internal void Write() {
            this.GetCells()[this.GetDataIndex()].쀉(this.GetDependencies(), this.GetRow());
        }
        internal bool 뽔(ref Worksheet.ArrayGuard guard, ref double number) {
            return this.GetCells()[this.GetDataIndex()].IsIdentical(ref this.GetCellSlots()[this.GetDataIndex()], ref guard, ref number);
        }
        internal void Assign(ref CellColumn.Navigator other) {
            // A whole-struct copy: owner, row and data index all come from other.
            this = other;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.CellAlignmentKind GetKind() {
            return this.GetCells()[this.GetDataIndex()].윛();
        }
        internal void 쀉(out EscapedNameBuffer buffer) {
            this.GetCells()[this.GetDataIndex()].GetTextBuffer(this.GetDependencies(), ref this.GetCellSlots()[this.GetDataIndex()], out buffer);
        }
        /// <summary>
        /// Row comes from the cursor and the data index comes from cursor.Column as stored; neither
        /// is recomputed.
        /// </summary>
        internal void MoveTo(CellColumn block, ref CellColumn.CellCursor cursor) {
            owner = block;
            start = cursor.Row;
            current = cursor.Column;
        }
        internal void MoveTo(CellColumn block, int row) {
            owner = block;
            start = row;
            current = block.GetDataIndex(row);
        }
        internal void Refresh() {
            // Recomputes the data index from the row. After the column's storage has shifted, the
            // slot matches the row again.
            current = owner.GetDataIndex(start);
        }
        public override bool Equals(object obj) {
            // Equality is by position only, through IsSamePosition. It matches GetHashCode, which
            // also uses just the owner and the row.
            if (obj is CellColumn.Navigator) {
                CellColumn.Navigator other = (CellColumn.Navigator)obj;
                return this.IsSamePosition(in other);
            }
            return false;
        }
        internal void Remove() {
            this.GetCells()[this.GetDataIndex()].Release(this.GetDependencies());
        }
        public override int GetHashCode() {
            return HashHelper.Combine(this.GetColumn().GetHashCode(), this.GetRow());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool IsSamePosition(in CellColumn.Navigator other) {
            // Compares the row and the owner by reference. The data index is not compared, since
            // it follows from the row.
            return start == other.start && (object)owner == (object)other.owner;
        }
        internal void Store() {
            this.GetCells()[this.GetDataIndex()].SetEmptyText(this.GetDependencies(), ref this.GetCellSlots()[this.GetDataIndex()]);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetNodeLink() {
            return this.GetCells()[this.GetDataIndex()].CellIndex;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.ChainLink[] GetNodes() {
            return this.GetDependencies().GetChains();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaScope GetState() {
            bool found;
            return this.GetCells()[this.GetDataIndex()].GetDependencyKind(this.GetDependencies(), out found);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal double GetNumber() {
            return this.GetCellSlots()[this.GetDataIndex()];
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.CellAlignmentKind GetValueKind() {
            return this.GetCells()[this.GetDataIndex()].GetValueKind();
        }
        internal void MoveNext() {
            // Steps forward through the link that owns the current cell.
            this.Advance(GetNodeLink());
        }
        internal void 쀉(in CellColumn.Navigator other) {
            // Advances only when other stands on exactly the same row of the same column.
            if ((object)owner == (object)other.owner && start == other.start) {
                MoveNext();
            }
        }
        /// <summary>
        /// Moves to the next cell in calculation order. Inside the link (row below End) it steps
        /// one row. Otherwise it follows the child link. A positive child is the next link. A child
        /// of 0 ends the walk and detaches. A negative child -k means this link is the last of slot
        /// k in its generation's list.
        /// </summary>
        internal void Advance(int link) {
            CellColumn.ChainLink[] links = GetNodes();
            if (this.GetRow() < links[link].End) {
                start++;
                current++;
                return;
            }
            int next = links[link].GetChildLink();

            if (next <= 0) {
                if (next != 0) {
                    int generation = (int)links[link].Generation;

                    CalcChain tree = links[link].GetSource();

                    CalcChain.Slot.SlotList[] lists = tree.slots;

                    // For a child of -k this is slot k + 1. Example: a child of -2 in generation 0
                    // gives slot 3. If lists[0] holds only 3 entries, the walk continues in
                    // generation 1.
                    int slotIndex = -next + 1;
                    if (slotIndex < lists[generation].GetCount()) {
                        next = lists[generation].GetItems()[slotIndex].first;
                    } else {
                        int following = generation + 1;
                        generation = following;

                        if (following < lists.Length && lists[generation].GetCount() != 0) {
                            // Index 1 is taken as the first entry of a slot list. Bounds checks
                            // against GetCount treat the valid entries as 1 to count - 1.
                            next = lists[generation].GetItems()[1].first;
                        } else {
                            // Once the slot lists are exhausted, the walk continues at the chain's
                            // head. A head of 0 means there is nothing left.
                            next = tree.GetHead();

                            if (next == 0) {
                                this.Detach();
                                return;
                            }
                        }
                    }
                } else {
                    this.Detach();
                    return;
                }
            }

            // Lands on the first row of the next link, which may lie in another column. The data
            // index is therefore looked up again in that column.
            start = links[next].Start;
            owner = links[next].Owner;
            current = owner.GetDataIndex(start);
        }
        /// <summary>
        /// Another forward step. Inside the link it moves one row. At the end, it walks child links
        /// and takes each one's GetNextCursor as the row, accepting the first link where that row
        /// is still within End. The loop stops only on a child of 0, and then the navigator
        /// detaches.
        /// </summary>
        internal void 삾(int link) {
            CellColumn.ChainLink[] links = GetNodes();
            if (this.GetRow() >= links[link].End) {
                while ((link = links[link].GetChildLink()) != 0) {
                    start = links[link].GetNextCursor();

                    if (start <= links[link].End) {
                        owner = links[link].Owner;
                        current = owner.GetDataIndex(start);
                        return;
                    }
                }
                this.Detach();
                return;
            }
            start++;
            current++;
        }
        /// <summary>
        /// Steps backward through the link that owns the current cell.
        /// </summary>
        internal void MovePrevious() {
            this.Retreat(GetNodeLink());
        }
        /// <summary>
        /// Mirror of Advance. A negative parent -k means this link is the first of slot k in its
        /// generation. It moves to the last link of slot k - 1, or else to the last entry of the
        /// previous generation. A parent of 0 on an inactive link continues from the last used
        /// slot. The walk lands on the End row of the previous link.
        /// </summary>
        internal void Retreat(int link) {
            CellColumn.ChainLink[] links = GetNodes();
            if (this.GetRow() > links[link].Start) {
                start--;
                current--;
                return;
            }
            int previous = links[link].GetParentLink();

            if (previous <= 0) {
                if (previous != 0) {
                    int generation = (int)links[link].Generation;

                    CalcChain.Slot.SlotList[] lists = links[link].GetSource().slots;

                    // For a parent of -3 this is slot 2. Slot index 0 is not used as an entry, so
                    // reaching it falls back to the previous generation.
                    int slotIndex = -previous - 1;
                    if (slotIndex > 0) {
                        previous = lists[generation].GetItems()[slotIndex].last;
                    } else if ((generation = generation - 1) >= 0) {
                        previous = lists[generation].GetItems()[lists[generation].GetCount() - 1].last;
                    } else {
                        this.Detach();
                        return;
                    }
                } else if (!links[link].IsActive()) {
                    CalcChain tree = links[link].GetSource();

                    int lastList = tree.GetLastUsedSlot();

                    CalcChain.Slot.SlotList[] lists = tree.slots;

                    if (lastList >= 0) {
                        previous = lists[lastList].GetItems()[lists[lastList].GetCount() - 1].last;
                    } else {
                        this.Detach();
                        return;
                    }
                } else {
                    this.Detach();
                    return;
                }
            }

            // Lands on the last row of the previous link and looks up its data index in that
            // link's column.
            owner = links[previous].Owner;
            start = links[previous].End;
            current = owner.GetDataIndex(start);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator Next() {
            // Works on a copy of the struct, so this navigator stays where it is.
            CellColumn.Navigator next = this;
            next.Advance(GetNodeLink());
            return next;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasPrevious() {
            // Finds the previous cell, either one row up in the same link or the End row of the
            // parent link, and reports whether that cell is not 종(). At a link's Start with no
            // parent, the current cell itself is tested.
            int link = GetNodeLink();
            Worksheet.ArrayGuard[] cells = this.GetCells();
            int slot = this.GetDataIndex();
            CellColumn.ChainLink[] links = GetNodes();
            if (this.GetRow() > links[link].Start) {
                slot--;
            } else if (links[link].GetParentLink() != 0) {
                CellColumn.Navigator last = links[links[link].GetParentLink()].ToEndCursor();
                cells = last.GetCells();
                slot = last.GetDataIndex();
            }
            return !cells[slot].종();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasMore() {
            int link = GetNodeLink();

            CellColumn.ChainLink[] links = GetNodes();

            // True when the row is past the link's Start or the link has any nonzero parent, that
            // is, when some cell comes before this one.
            return this.GetRow() > links[link].Start || links[link].GetParentLink() != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator ᾏ() {
            // Like Next, this moves a copy backwards and leaves this navigator unchanged.
            CellColumn.Navigator previous = this;
            previous.Retreat(GetNodeLink());
            return previous;
        }
        /// <summary>CalcContext.AttachChain: the cell is not moved into another chain when this is true. ArrayGuard.IsEvaluating() is declared nowhere.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool Ớ() {
            return this.GetCells()[this.GetDataIndex()].IsEvaluating();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.ValueError ḥ() {
            // The slot's double is read as an error code: truncated to int, then cast to
            // ValueError.
            return (SpreadsheetGear.ValueError)(int)this.GetCellSlots()[this.GetDataIndex()];
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetError(SpreadsheetGear.ValueError error) {
            this.GetCells()[this.GetDataIndex()].SetError(this.GetDependencies(), ref this.GetCellSlots()[this.GetDataIndex()], error);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool ᵰ() {
            // True for any nonzero slot value. NaN also counts as true, because NaN == 0 is false.
            return !(this.GetCellSlots()[this.GetDataIndex()] == 0d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void 뽔(bool value) {
            this.GetCells()[this.GetDataIndex()].SetLogical(this.GetDependencies(), ref this.GetCellSlots()[this.GetDataIndex()], value);
        }
        internal void 뽔(ref EscapedNameBuffer buffer) {
            this.GetCells()[this.GetDataIndex()].SetText(this.GetWorksheet(), ref buffer, ref this.GetCellSlots()[this.GetDataIndex()]);
        }
        internal void Clear() {
            // Leaves a cell that is already of Number kind untouched, and only switches the
            // others.
            if (this.GetCells()[this.GetDataIndex()].윛() != Worksheet.CellAlignmentKind.Number) {
                this.GetCells()[this.GetDataIndex()].SetNumberKind(this.GetDependencies(), ref this.GetCellSlots()[this.GetDataIndex()]);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsEmpty() {
            return this.GetCells()[this.GetDataIndex()].IsPrecisionAsDisplayed();
        }
        internal void 삾(ref CalcEngine.CalcContext context) {
            // The parse cursor is pointed at this column and row before the refresh, so the
            // refresh runs with this cell as the current one.
            context.ParseCursor.SetRow(this.GetColumn(), this.GetRow());
            this.GetCells()[this.GetDataIndex()].RefreshValue(ref context);
        }
        internal void Reset() {
            this.GetCells()[this.GetDataIndex()].쓼();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsEnd() {
            return this.GetCells()[this.GetDataIndex()].종();
        }
        internal int CountRun() {
            // Despite its name, this returns the result of EnsureOwnLink for this row.
            return this.GetCells()[this.GetDataIndex()].EnsureOwnLink(this.GetDependencies(), this.GetRow());
        }
        internal int CountItems() {
            // Returns what SplitLinkAt gives for this row; the name does not describe a count.
            return this.GetCells()[this.GetDataIndex()].SplitLinkAt(this.GetDependencies(), this.GetRow());
        }
        /// <summary>
        /// Gives the cell its own chain link before it is evaluated out of turn (CalcContext.PrepareCurrent):
        /// V1 calls ArrayGuard.ToBoolean(book, row), declared nowhere; ArrayGuard.쑇 splits the single row off
        /// a shared link, which is what the evaluation needs (guess).
        /// </summary>
        internal void Collapse() {
            this.GetCells()[this.GetDataIndex()].EnsureOwnLink(this.GetDependencies(), this.GetRow());
        }
        internal int GetRunKind() {
            // Returns what SplitLinkAfter gives for this row.
            return this.GetCells()[this.GetDataIndex()].SplitLinkAfter(this.GetDependencies(), this.GetRow());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasNext() {
            return this.GetCells()[this.GetDataIndex()].쎒(this.GetDependencies());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsDetached() {
            return owner == null;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 횩() {
            return this.GetCells()[this.GetDataIndex()].IsVolatile(this.GetDependencies());
        }
        internal void Detach() {
            // Only the owner is cleared, so start and current keep their last values. IsDetached
            // tests only the owner.
            owner = null;
        }
        internal void 픿() {
            this.GetCells()[this.GetDataIndex()].RecalculateIfNeeded(this.GetDependencies(), this.GetRow());
        }
        internal object 풊() {
            return this.GetCells()[this.GetDataIndex()].GetBoxedValue(this.GetDependencies(), this.GetRow(), ref this.GetCellSlots()[this.GetDataIndex()]);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.ArrayGuard[] GetCells() {
            // Every cell accessor goes through here, so they all require an attached owner.
            return owner.Cells.Items;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal double[] GetCellSlots() {
            return owner.CellSlots.Items;
        }
        internal void MoveBy(int offset) {
            // Shifts row and slot by the same amount. The caller must keep the result inside the
            // same link, where slots are consecutive.
            start += offset;
            current += offset;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetDataIndex() {
            return current;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn GetColumn() {
            return owner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetRow() {
            return start;
        }
        internal bool 쀉(ref CalcEngine.CalcContext context) {
            return this.GetCells()[this.GetDataIndex()].쑇(ref context);
        }
        /// <summary>
        /// Moves to the first cell its link has not evaluated yet. Cursor is the link's last
        /// evaluated row. If the current row is already past Cursor, it stays put and returns true.
        /// If the link still has unevaluated rows, it jumps to Cursor + 1. Otherwise it moves to
        /// the child link's Start and tests again. With no child left it detaches and returns
        /// false.
        /// </summary>
        internal bool SeekUnevaluated() {
            CellColumn.ChainLink[] links = GetNodes();
            while (true) {
                int cursor = links[GetNodeLink()].Cursor;
                if (cursor < this.GetRow()) {
                    return true;
                }
                if (cursor < links[GetNodeLink()].End) {
                    // Example: row 10, Cursor 14, End 20 gives MoveBy(5), which lands on row 15,
                    // the first unevaluated row.
                    this.MoveBy(cursor - this.GetRow() + 1);
                    return true;
                }
                int next = links[GetNodeLink()].GetChildLink();
                if (next == 0) {
                    break;
                }
                // After the move, GetNodeLink reads the new cell's link, so the next pass tests
                // that link.
                this.MoveTo(links[next].Owner, links[next].Start);
            }
            this.Detach();
            return false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetEpoch() {
            return owner.Epoch;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 컢() {
            return this.GetCells()[this.GetDataIndex()].셳();
        }
        internal void 츭() {
            this.GetCells()[this.GetDataIndex()].삾();
        }
        internal void 쵸() {
            this.GetCells()[this.GetDataIndex()].쀉();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Workbook GetWorkbook() {
            return owner.Workbook();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 꼖 GetDependencies() {
            return owner.Dependencies();
        }
        internal void 쭙() {
            this.GetCells()[this.GetDataIndex()].MarkEvaluating();
        }
        internal void 쪤() {
            this.GetCells()[this.GetDataIndex()].ClearEvaluating();
        }
        internal void 뽔(FormulaCore.CalcValue value) {
            this.GetCells()[this.GetDataIndex()].StoreResult(this.GetDependencies(), value, this.GetRow(), ref this.GetCellSlots()[this.GetDataIndex()]);
        }
        internal void 짯() {
            GetNodes()[GetNodeLink()].짯(this.GetRow());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 줺() {
            return GetNodes()[GetNodeLink()].쟐(this.GetRow());
        }
        internal void 뽔(ref CalcEngine.CalcContext context, ref EscapedNameBuffer buffer, SpreadsheetGear.ReferenceStyle style, bool flag) {
            this.GetCells()[this.GetDataIndex()].WriteFormulaText(this.GetDependencies(), ref context, this.GetRow(), ref buffer, style, flag);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool 종() {
            return this.GetCells()[this.GetDataIndex()].숨(this.GetDependencies(), this.GetRow());
        }
        internal bool 쟐() {
            return this.GetCells()[this.GetDataIndex()].셳(this.GetDependencies(), this.GetRow());
        }

        internal bool 윛() {
            return this.GetCells()[this.GetDataIndex()].셳(this.GetDependencies(), this.GetRow());
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static CellColumn.Navigator GetEmpty() {
            return Empty;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalcChain GetChain() {
            return this.GetCells()[this.GetDataIndex()].GetCalcChain(this.GetDependencies());
        }
        internal void 쓼() {
            this.GetCells()[this.GetDataIndex()].셳(this.GetDependencies());
        }
        internal void 쑇() {
            this.GetCells()[this.GetDataIndex()].쑇();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet GetWorksheet() {
            return owner.Context;
        }
        internal T 뽔<T>(Selector<T> selector) {
            // The cell is passed by ref, so the selector can change it in place.
            return selector.Invoke(this.GetDependencies(), ref this.GetCells()[this.GetDataIndex()]);
        }
        internal void 뽔(CellVisitor action) {
            action.Invoke(this.GetDependencies(), ref this.GetCells()[this.GetDataIndex()]);
        }
        internal void CopyPosition(ref CellColumn.Navigator other) {
            // Copies row and slot but keeps this navigator's own owner. The caller must make sure
            // other points into the same column.
            start = other.start;
            current = other.current;
        }
        internal void StepForward() {
            start++;
            current++;
        }
        internal void StepBack() {
            start--;
            current--;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsFormula() {
            // A column without cells has no formulas. Otherwise the segment that holds the row
            // decides, given both the row and its data index.
            if (!owner.HasCells()) {
                return false;
            }
            return owner.Segments.Storage[this.GetColumn().FindSegmentIndex(start)].IsFormulaAt(start, current);
        }
        internal void Evaluate(ref CalcEngine.CalcContext context) {
            this.GetCells()[this.GetDataIndex()].Evaluate(ref context);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaCore.Formula2 GetFormula() {
            return this.GetCells()[this.GetDataIndex()].GetFormula(this.GetDependencies());
        }
        internal void SetFormula(FormulaCore.Formula2 formula) {
            this.GetCells()[this.GetDataIndex()].SetFormula(this.GetDependencies(), this.GetRow(), formula);
        }
        internal void 쀉() {
            this.GetCells()[this.GetDataIndex()].ClearToNone(this.GetDependencies(), ref this.GetCellSlots()[this.GetDataIndex()]);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        internal void 뽔() {
        }
    }
    internal partial struct ChainLink {
        /// <summary>
        /// Limits used with the link's level, mode and flag fields elsewhere. Flush sets level 5,
        /// below MaxDepth.
        /// </summary>
        internal const int MaxFlag = 3;
        internal const int MaxDepth = 6;
        internal const int MinFlag = 0;
        internal const int MaxByte = 255;
        /// <summary>
        /// The CalcChain this link is in. It is null when the link is outside any chain; see
        /// Detach, 톶 and 왦.
        /// </summary>
        private CalcChain source;
        /// <summary>
        /// The column whose cells Start to End belong to.
        /// </summary>
        internal CellColumn Owner;
        /// <summary>
        /// The formula the run shares. It is use-counted: AddUse when it is stored, ReleaseUse when
        /// a link drops it.
        /// </summary>
        private FormulaCore.Formula2 style;
        /// <summary>
        /// Last evaluated row of the run. Start - 1 means nothing is evaluated yet (Rewind), and
        /// End means the run is done (IsFullyEvaluated).
        /// </summary>
        internal int Cursor;
        /// <summary>
        /// Start and End bound the run inclusively; GetRowCount is End - Start + 1.
        /// </summary>
        internal int Start;
        internal int End;
        /// <summary>
        /// Indexes into the chains array, with 0 for none. A negative value -k refers to slot k of
        /// source.slots[Generation] instead of another link; see Advance, Retreat and Merge.
        /// </summary>
        private int parentLink;
        private int childLink;
        internal ushort Tag;
        internal byte Flags;
        internal byte Generation;
        /// <summary>
        /// Prints "[book]sheet!" plus the A1 area from Start to End in the Epoch column, or "NULL"
        /// for an unowned link.
        /// </summary>
        public override string ToString() {
            if (Owner != null) {
                EscapedNameBuffer buffer = default(EscapedNameBuffer);

                buffer.삾('[');
                buffer.식(Owner.Workbook().Name.ToString());
                buffer.삾(']');
                buffer.식(Owner.Context.Name.ToString());
                buffer.삾('!');
                this.GetDependencies().AppendAreaAddress(new GridRect(Start, this.GetEpoch(), End, this.GetEpoch()), 0, 0, false, false, false, false, false, SpreadsheetGear.ReferenceStyle.A1, ref buffer);
                return buffer.ToString();
            }
            return "NULL";
        }
        /// <summary>
        /// Takes no use on formula by itself. SplitAfter and SplitBefore call AddUse right after
        /// Initialize.
        /// </summary>
        internal void Initialize(CellColumn block, int first, int last, int cursor, FormulaCore.Formula2 formula) {
            Owner = block;
            style = formula;
            Start = first;
            End = last;
            this.SetCursor(cursor);
            childLink = (parentLink = 0);
            this.ResetState();
        }
        /// <summary>
        /// Copies tag, mode, state, formula and Cursor from other, then takes its own use on the
        /// shared formula. 쑇 then runs DetachCells for this link over the new rows.
        /// </summary>
        internal void InitializeFrom(ref CellColumn.ChainLink other, int link, int first, int last) {
            Owner = other.Owner;
            this.SetTag(other.GetTag());
            this.SetMode(other.GetMode());
            this.SetState(other.GetState());
            style = other.style;
            Start = first;
            End = last;
            this.SetCursor(other.Cursor);
            childLink = (parentLink = 0);
            style.AddUse();
            this.쑇(link);
        }
        internal void Reset() {
            // Zeros every field, which leaves source null, both links 0 and Generation 0.
            this = default(CellColumn.ChainLink);
        }
        internal bool IsEmpty() {
            // Checks ownership, formula, chain and the state fields. Start, End, Cursor and the
            // links are not part of the test.
            return Owner == null && style == null && source == null && this.GetMode() == 0 && this.GetTag() == 0 && this.NeedsUpdate() == false && this.GetLevel() == 0 && this.GetState() == ChainLinkState.None;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator ToCursor() {
            return new CellColumn.Navigator(Owner, Start);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool 뽔(ref CalcEngine.CalcContext context) {
            // The three differences are OR-ed together, and the result is negative when any one of
            // them is negative. Example: Cursor 5 with a parse row of 7 gives -2, so the result is
            // true whatever the kinds are. It is false only when all three differences are zero or
            // more.
            return (Cursor - context.ParseCursor.Row | (int)context.GetCursor().GetKind() - (int)this.GetSource().GetKind() | (int)context.GetCursor().GetKindClass() - (int)this.GetSource().GetKindClass()) < 0;
        }
        internal bool IsCursorBefore(int row) {
            return Cursor < row;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator ToEndCursor() {
            return new CellColumn.Navigator(Owner, End);
        }
        internal void Flush() {
            this.SetLevel(5);
        }
        internal bool Contains(int row) {
            return row >= Start && row <= End;
        }
        /// <summary>
        /// Always returns false; position is not used.
        /// </summary>
        internal bool 삾(CellColumn.Navigator position) {
            return false;
        }
        internal void ResetCursor() {
            // Marks the whole run as evaluated.
            Cursor = End;
        }
        internal void RemoveRow(int link, int row) {
            this.RemoveRows(link, row, row);
        }
        /// <summary>
        /// Four cases. If the removed rows cover the whole run, the link leaves its chain and gives
        /// up its formula use, and its index is freed. If they cover the head, Start moves to last
        /// + 1. If they cover the tail, End moves to first - 1. If they fall in the middle, 뽔
        /// splits the run.
        /// </summary>
        internal void RemoveRows(int link, int first, int last) {
            if (first <= Start) {
                if (last >= End) {
                    if (this.GetSource() != null) {
                        this.GetSource().Remove(link);
                    }
                    // The engine and the formula are read before Reset, because Reset clears Owner
                    // and style, which both lookups need.
                    꼖 engine = this.GetDependencies();
                    this.GetFormula().ReleaseUse(engine.calcEngine);
                    Reset();
                    engine.sheetRegistry.Free(link);
                    return;
                }
                this.SetStart(last + 1);
                return;
            } else {
                if (last >= End) {
                    this.SetEnd(first - 1);
                    return;
                }
                this.뽔(link, first, last);
                return;
            }
        }
        internal void 뽔(int link, int first, int last) {
            // Example: Start 10, End 20, removing 12 to 14. That leaves 2 rows before and 6 after,
            // so SplitBefore gives a new link rows 10 to 11 and this link keeps 15 to 20. The
            // larger side stays in the existing link.
            if (first - Start >= End - last) {
                this.SplitAfter(link, last + 1, first - 1, Owner.FindSegmentIndex(last + 1));
                return;
            }
            this.SplitBefore(link, first - 1, last + 1, Owner.FindSegmentIndex(first));
        }
        internal void SplitAfter(int link, int splitStart, int keepEnd, int segment) {
            // The new link takes rows splitStart to End and this link's Cursor unchanged. This
            // link is cut down to keepEnd. The new link's cells are moved to it by DetachCells,
            // and if this link is in a chain, the new link follows it there.
            int created = this.GetDependencies().sheetRegistry.Allocate();
            CellColumn.ChainLink[] links = this.GetDependencies().GetChains();
            links[created].Initialize(Owner, splitStart, End, Cursor, this.GetFormula());
            this.GetFormula().AddUse();
            links[link].SetEnd(keepEnd);
            links[created].DetachCells(created, segment);
            if (this.GetSource() != null) {
                this.GetSource().InsertAfter(created, link, false, false);
            }
        }
        internal void SplitBefore(int link, int splitEnd, int keepStart, int segment) {
            int created = this.GetDependencies().sheetRegistry.Allocate();
            CellColumn.ChainLink[] links = this.GetDependencies().GetChains();
            // The new link's Cursor is clamped to splitEnd, so it never claims rows beyond its own
            // End.
            links[created].Initialize(Owner, Start, splitEnd, System.Math.Min(Cursor, splitEnd), this.GetFormula());
            this.GetFormula().AddUse();
            links[link].SetStart(keepStart);
            links[created].DetachCells(created, segment);
            if (this.GetSource() != null) {
                this.GetSource().InsertBefore(created, link, false, false);
            }
        }
        internal void ShiftUp(int offset) {
            // The run and its Cursor move together, so the same rows stay evaluated after the
            // shift.
            Start -= offset;
            End -= offset;
            Cursor -= offset;
        }
        internal void ShiftDown(int offset) {
            Start += offset;
            End += offset;
            Cursor += offset;
        }
        internal CellColumn.Navigator 쀉(CellColumn.Navigator position) {
            // Next position: one row down inside the run, else the child link's Start, else the
            // empty, detached Navigator.
            if (position.GetRow() < End) {
                position.StepForward();
                return position;
            }
            if (this.GetChildLink() != 0) {
                return this.GetChains()[this.GetChildLink()].ToCursor();
            }
            return CellColumn.Navigator.GetEmpty();
        }
        internal CellColumn.Navigator 뽔(CellColumn.Navigator position) {
            // Previous position: one row up, else the parent's End, else a default Navigator,
            // which is detached.
            if (position.GetRow() > Start) {
                position.StepBack();
                return position;
            }
            if (this.GetParentLink() != 0) {
                return this.GetChains()[this.GetParentLink()].ToEndCursor();
            }
            return default(CellColumn.Navigator);
        }
        internal void 짯(int row) {
            // Records row as the last evaluated row.
            Cursor = row;
        }
        internal void Begin() {
            // Only a marked formula resets the level and rewinds the run; otherwise nothing
            // changes.
            if (this.GetFormula().IsMarked()) {
                this.SetLevel(0);
                Cursor = Start - 1;
            }
        }
        internal void Rewind() {
            Cursor = Start - 1;
        }
        internal void Clean() {
            // Needs a non-null source, which is marked dirty after the rewind.
            Rewind();
            this.GetSource().MarkDirty();
        }
        internal int 흞() {
            // The child link is read before Cursor is rewound and is returned to the caller.
            int next = childLink;
            Cursor = Start - 1;
            return next;
        }
        internal void RefreshFormula() {
            this.GetFormula().Refresh();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetChildLink() {
            return childLink;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetChildLink(int link) {
            childLink = link;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetParentLink() {
            return parentLink;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetParentLink(int link) {
            parentLink = link;
        }
        /// <summary>
        /// Joins tree as a main-list link (Generation 255) at level 0, then tries to merge with the
        /// parent and then the child. It returns the index of the link that survives. Cursor is
        /// left as it is, unlike 뽔(tree, ...), which rewinds it.
        /// </summary>
        internal int MoveToTree(CalcChain tree, int link) {
            this.SetLevel(0);
            source = tree;
            Generation = 255;
            this.GetFormula().Refresh();
            // The neighbours are read into locals first, because Merge may Reset this link.
            int merged = this.GetParentLink();
            int next = this.GetChildLink();
            CellColumn.ChainLink[] links = this.GetChains();
            // Example: a parent with rows 1 to 4 and this link with rows 5 to 9 can merge, since 5
            // - 1 equals the parent's End. After that, the child is tested against whichever link
            // survived, not against this.
            if (merged > 0 && links[merged].CanMerge(link)) {
                merged = links[merged].Merge(merged, link);
            } else {
                merged = link;
            }
            if (next > 0 && links[merged].CanMerge(next)) {
                merged = links[merged].Merge(merged, next);
            }
            return merged;
        }
        internal void 뽔(CalcChain tree, int link, bool resetFlags) {
            if (resetFlags) {
                this.SetLevel(0);
            }
            // Rewinds first, then records the chain and merges with the neighbours as MoveToTree
            // does.
            Cursor = Start - 1;
            source = tree;
            Generation = 255;
            this.GetFormula().Refresh();
            this.MergeWithNeighbours(link);
        }
        internal void SetSource(CalcChain tree) {
            source = tree;
            Generation = 255;
        }
        /// <summary>
        /// Takes the link out of its slot generation as its run joins the chain's main list
        /// (CalcChain.Slot.Splice), where links carry Generation 255, and sets its pass count back
        /// to 0, as MergeSlots does for the links already there (every link ends at level 0).
        /// </summary>
        internal void JoinMainList() {
            this.SetLevel(0);
            Generation = 255;
        }
        /// <summary>Clears the dirty bit once the run has been recorded in its chain's slots.</summary>
        internal void ClearDirty() {
            this.SetDirty(false);
        }
        internal void SetSource(CalcChain tree, bool rewind, int generation) {
            // Casting generation to byte keeps only its low 8 bits, so 256 would be stored as 0.
            if (rewind) {
                Cursor = Start - 1;
            }
            source = tree;
            Generation = (byte)generation;
        }
        internal void SetSource(CalcChain tree, int generation) {
            source = tree;
            Generation = (byte)generation;
        }
        internal void Detach() {
            // Clears the chain and both links. Generation, Cursor and the formula stay as they
            // are.
            source = null;
            ref CellColumn.ChainLink self = ref this;

            this.SetChildLink(0);
            self.SetParentLink(0);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalcChain GetSource() {
            return source;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellTable GetCellTable() {
            return Owner.Owner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaCore.Formula2 GetFormula() {
            return style;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFormula(FormulaCore.Formula2 formula) {
            // The new formula gains its use before the old one loses one. Assigning the same
            // formula therefore does not drop its count to zero in between.
            formula.AddUse();
            style.ReleaseUse(this.GetCalcEngine());
            style = formula;
            this.ResetState();
        }
        internal bool 쟐(int row) {
            // Example: Start 10, Cursor 12. Rows 10 and 13 return true, other rows false.
            return Start == row || Cursor + 1 == row;
        }
        /// <summary>
        /// Rebinds the run to a block and clamps Cursor below the limit, so that evaluation never
        /// points past the valid rows, and no lower than Start - 1 (SetCursor), before the run.
        /// </summary>
        internal void Rebind(CellColumn block, int limit, int last) {
            Owner = block;
            if (Cursor >= limit) {
                this.SetCursor(limit - 1);
            }
            // Needs a non-null source. Only source kinds up to 4 react. A ColumnDeterminant source
            // hands the run's start cursor to the column's ChannelCollection entry. The others
            // call SetBitSixAndNotify.
            if ((int)this.GetSource().GetKind() <= 4) {
                if (this.GetSource().GetKind() == CalcChainKind.ColumnDeterminant) {
                    ((ChannelCollection)block.Context).GetOrCreate(block.Dependencies(), block.Epoch).TakeItem(this.ToCursor());
                    return;
                }
                this.GetSource().SetBitSixAndNotify();
            }
        }
        internal void CollapseTo(int row) {
            // A row inside the run changes nothing. Otherwise the run becomes that single row,
            // marked unevaluated with Cursor at row - 1.
            if (this.Contains(row) == false) {
                Start = row;
                End = row;
                Cursor = row - 1;
                if (this.GetSource().IsRoot()) {
                    this.GetSource().SetBitSixAndNotify();
                }
            }
        }
        internal void 톶() {
            // Takes the link out of chain bookkeeping only when it has a formula. Owner, Start,
            // End and the formula are kept.
            if (this.GetFormula() != null) {
                source = null;
                Cursor = Start - 1;
                childLink = (parentLink = 0);
                Generation = 0;
                this.SetState(ChainLinkState.None);
            }
        }
        internal void 왦(int link) {
            // Queues the link with the calc engine only while it has no chain yet.
            if (this.GetSource() == null) {
                this.GetCalcEngine().QueueNewFormulaLink(link);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsSingleRow() {
            return Start == End;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetEpoch() {
            return Owner.Epoch;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.ChainLink[] GetChains() {
            return Owner.Dependencies().GetChains();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsFullyEvaluated() {
            return Cursor == End;
        }
        internal bool CanMerge(int link) {
            ref CellColumn.ChainLink other = ref this.GetChains()[link];
            // A merge needs the other run to start right after End, in the same column, with the
            // same formula instance, chain and generation.
            if (other.Start - 1 == End && (object)other.Owner == (object)Owner && (object)other.GetFormula() == (object)this.GetFormula() && (object)other.GetSource() == (object)this.GetSource() && other.Generation == Generation) {
                // Either the other run has evaluated none of its rows (its Cursor is still at or
                // below this End), or this run is finished. Either way, the merged Cursor still
                // marks one contiguous evaluated prefix. Example: this run 10 to 20 with Cursor 15
                // merges with 21 to 30 at Cursor 20, but not at Cursor 23.
                if (other.Cursor <= End || this.IsFullyEvaluated()) {
                    int segment = Owner.FindSegmentIndex(Start);
                    int segmentEnd = Owner.Segments.Storage[segment].GetLastIndex();
                    // The merged run must end inside the segment that holds Start, so the data
                    // indices for its rows stay consecutive.
                    return other.End <= segmentEnd;
                }
            }
            return false;
        }
        internal int Merge(int link, int otherLink) {
            꼖 engine = this.GetDependencies();
            CalcEngine calc = engine.calcEngine;
            // Two links share the formula and one disappears, so one use is released first.
            this.GetFormula().ReleaseUse(calc);
            CellColumn.ChainLink[] links = engine.GetChains();
            ref CellColumn.ChainLink other = ref links[otherLink];
            // The longer run survives, and this one wins ties. Example: this run 10 to 20 against
            // 21 to 23, so this run keeps its slot and End becomes 23.
            if (End - Start >= other.End - other.Start) {
                bool atEnd = this.IsAtEnd();
                End = other.End;
                if (atEnd) {
                    // The merged Cursor comes from other only when IsAtEnd holds for this link.
                    Cursor = other.Cursor;
                }
                if (this.GetLevel() < other.GetLevel()) {
                    this.SetLevel(other.GetLevel());
                }
                // The other run's cells move to this link through DetachCells, and this link takes
                // over the other's child. Its back-reference is then repointed: the child's
                // parent, the chain tail, or slot -child's last entry.
                other.쑇(link);
                this.SetChildLink(other.GetChildLink());
                if (this.GetChildLink() > 0) {
                    links[this.GetChildLink()].SetParentLink(link);
                } else if (this.GetChildLink() == 0) {
                    this.GetSource().SetTail(link);
                } else {
                    this.GetSource().slots[(int)Generation].GetItems()[-this.GetChildLink()].last = link;
                }
                other.Reset();
                engine.sheetRegistry.Free(otherLink);
                return link;
            }
            // Here other survives. It grows back to this Start and keeps its own Cursor only when
            // this link IsAtEnd. This link's cells move to it, and the head reference is
            // repointed: the parent's child, the chain head, or slot -parent's first entry.
            other.Start = Start;
            if (!this.IsAtEnd()) {
                other.Cursor = Cursor;
            }
            if (other.GetLevel() < this.GetLevel()) {
                other.SetLevel(this.GetLevel());
            }
            this.쑇(otherLink);
            int parent = this.GetParentLink();
            other.SetParentLink(parent);
            if (parent > 0) {
                links[parent].SetChildLink(otherLink);
            } else if (parent == 0) {
                this.GetSource().SetHead(otherLink);
            } else {
                this.GetSource().slots[(int)Generation].GetItems()[-parent].first = otherLink;
            }
            // This link is zeroed and freed after the merge. The caller must carry on with the
            // returned index, not this.
            Reset();
            engine.sheetRegistry.Free(link);
            return otherLink;
        }
        internal int MergeWithNeighbours(int link) {
            // Same merge order as MoveToTree, first with the parent and then with the child,
            // without changing chain or level.
            int merged = this.GetParentLink();
            int next = this.GetChildLink();
            CellColumn.ChainLink[] links = this.GetChains();
            if (merged > 0 && links[merged].CanMerge(link)) {
                merged = links[merged].Merge(merged, link);
            } else {
                merged = link;
            }
            if (next > 0 && links[merged].CanMerge(next)) {
                merged = links[merged].Merge(merged, next);
            }
            return merged;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetRowCount() {
            return End - Start + 1;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Workbook GetWorkbook() {
            return Owner.Workbook();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalcEngine GetCalcEngine() {
            return Owner.Calculator();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 꼖 GetDependencies() {
            return Owner.Dependencies();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet GetWorksheet() {
            return Owner.Context;
        }
        internal bool TryExtend(int row, FormulaCore.Formula2 formula) {
            // Only the same formula instance on an inactive link can grow, and only by one row at
            // either end. Example: Start 10, End 20 accepts row 9 or row 21 and refuses row 15.
            // Cursor is left unchanged.
            if ((object)style == (object)formula && this.IsActive() == false) {
                if (row == Start - 1) {
                    Start = row;
                    return true;
                }
                if (row == End + 1) {
                    End = row;
                    return true;
                }
            }
            return false;
        }
        internal void ForEachCell(CellVisitor action) {
            this.ForEachCell(Start, End, Owner.FindSegmentIndex(Start), action);
        }
        internal void ForEachCell(int first, int last, CellVisitor action) {
            this.ForEachCell(first, last, Owner.FindSegmentIndex(first), action);
        }
        internal void ForEachCell(int first, int last, int segmentIndex, CellVisitor action) {
            // Rows map to cell positions through the segment: DataOffset + (row - FirstIndex).
            // Example: FirstIndex 100, DataOffset 40, rows 102 to 104 visit cells 42 to 44. first
            // and last must lie in that one segment.
            CellColumn.Segment segment = Owner.Segments.Storage[segmentIndex];
            int position = first - segment.FirstIndex;
            int end = last - segment.FirstIndex;
            Worksheet.ArrayGuard[] cells = Owner.Cells.Items;
            while (position <= end) {
                action.Invoke(this.GetDependencies(), ref cells[segment.DataOffset + position++]);
            }
        }
        internal void 쑇(int link) {
            // Passes this link's index to DetachCells for the segment that holds Start.
            this.DetachCells(link, Owner.FindSegmentIndex(Start));
        }
    }
}
