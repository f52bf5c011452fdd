internal partial class CellColumn : IStorageRelocator {
    internal partial struct CellCursor {

        [System.Diagnostics.Conditional("DEBUG")]
        internal void 쀉(CellColumn block) {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool 뽔() {
            // A cell counts as a formula only when the kind field is Formula exactly.
            return this.Kind == CellColumn.CellKind.Formula;
        }
        internal void 뽔(CellColumn block) {
            block.Cells.Items[Column].RecalculateIfNeeded(block.Dependencies(), Row);
        }
    }
    /// <summary>
    /// Points into the shared string table as an owner plus a raw index. The bucket and the entry
    /// position within it are both derived from that index.
    /// </summary>
    internal struct ItemRef {
        private SharedStringTable owner;
        private int index;
        public override string ToString() {
            SharedStringTable.StringBucket bucket = this.쑇();
            return bucket.Records[this.식()].GetString(bucket);
        }
        internal ItemRef(SharedStringTable table) {
            owner = table;
            index = 0;
        }
        internal bool 뽔(ref EscapedNameBuffer buffer) {
            SharedStringTable.StringBucket bucket = this.쑇();
            return bucket.Records[this.식()].EqualsChars(bucket, this.숨(), ref buffer);
        }
        internal ItemRef(SharedStringTable table, int itemIndex) {
            owner = table;
            index = itemIndex;
        }
        internal void 뽔(ref CellColumn.ItemRef other) {
            owner = other.owner;
            index = other.index;
        }
        internal void 뽔(SharedStringTable table, int itemIndex) {
            owner = table;
            index = itemIndex;
        }
        internal void 뽔(int itemIndex) {
            index = itemIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal SharedStringTable 쓼() {
            return owner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal SharedStringTable.StringBucket 쑇() {
            return owner[index];
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.CellRecord[] 쎒() {
            return owner.GetRecords(index);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 식() {
            return SharedStringTable.GetLocalIndex(index);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 숨() {
            return index;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal EscapedNameBuffer.NameEntry[] 셳() {
            return this.쑇().Records[this.식()].GetEntries(owner, this.숨());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 삾() {
            SharedStringTable.StringBucket bucket = this.쑇();
            return bucket.Records[this.식()].GetLength(bucket);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 쀉() {
            // Valid only with an owner and an entry position inside the bucket's record array.
            return owner != null && this.식() < this.쎒().Length;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        internal void 뽔() {
        }
    }

    /// <summary>
    /// Addresses one cell by block, row (start) and cached array slot (current). A null owner marks
    /// an empty navigator or a finished walk.
    /// </summary>
    internal struct Navigator {
        private CellColumn owner;
        private int start;
        private int current;
        private static CellColumn.Navigator Empty;

        static Navigator() {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetNodeIndex() {
            return GetNodes()[GetNodeLink()].GetLevel();
        }
        public override string ToString() {
            if (owner == null) {
                return "null";
            }
            string name = "???";
            if (this.쎒() != null) {
                name = this.쎒().Name.ToString();
            }

            EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
            buffer.식(name);
            buffer.삾('!');
            꼖.AppendColumnName(this.쾗(), ref buffer);
            // Rows are stored zero-based but shown one-based.
            buffer.왦(this.턁() + 1);
            return buffer.ToString();
        }
        internal Navigator(CellColumn block, int row) {
            owner = block;
            start = row;
            current = block.GetDataIndex(row);
        }
        internal Navigator(CellColumn block, int row, int slot) {
            owner = block;
            start = row;
            current = slot;
        }
        internal void Write() {
            this.폕()[this.퉫()].쀉(this.찎(), this.턁());
        }
        internal bool 뽔(ref Worksheet.ArrayGuard guard, ref double number) {
            return this.폕()[this.퉫()].IsIdentical(ref this.팠()[this.퉫()], ref guard, ref number);
        }
        internal void 셳(ref CellColumn.Navigator other) {
            this = other;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.CellAlignmentKind GetKind() {
            return this.폕()[this.퉫()].윛();
        }
        internal void 쀉(out EscapedNameBuffer buffer) {
            this.폕()[this.퉫()].GetTextBuffer(this.찎(), ref this.팠()[this.퉫()], out buffer);
        }
        internal void 뽔(CellColumn block, ref CellColumn.CellCursor cursor) {
            owner = block;
            start = cursor.Row;
            current = cursor.Column;
        }
        internal void 뽔(CellColumn block, int row) {
            owner = block;
            start = row;
            current = block.GetDataIndex(row);
        }
        /// <summary>
        /// Call this after the block's layout changes. It recomputes the slot from the row, because
        /// current is a cached position into the cell arrays.
        /// </summary>
        internal void Refresh() {
            current = owner.GetDataIndex(start);
        }
        public override bool Equals(object obj) {
            if (obj is CellColumn.Navigator) {
                CellColumn.Navigator other = (CellColumn.Navigator)obj;
                return this.삾(in other);
            }
            return false;
        }
        internal void Remove() {
            this.폕()[this.퉫()].Release(this.찎());
        }
        public override int GetHashCode() {
            return 繍.뽔(this.톶().GetHashCode(), this.턁());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool 삾(in CellColumn.Navigator other) {
            return start == other.start && (object)owner == (object)other.owner;
        }
        internal void Store() {
            this.폕()[this.퉫()].SetEmptyText(this.찎(), ref this.팠()[this.퉫()]);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetNodeLink() {
            return this.폕()[this.퉫()].CellIndex;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.ChainLink[] GetNodes() {
            return this.찎().GetChains();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 矰 GetState() {
            bool found;
            return this.폕()[this.퉫()].GetDependencyKind(this.찎(), out found);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal double GetNumber() {
            return this.팠()[this.퉫()];
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.CellAlignmentKind GetValueKind() {
            return this.폕()[this.퉫()].GetValueKind();
        }
        internal void MoveNext() {
            this.셳(GetNodeLink());
        }
        internal void 쀉(in CellColumn.Navigator other) {
            if ((object)owner == (object)other.owner && start == other.start) {
                MoveNext();
            }
        }
        /// <summary>
        /// Advances one row along the run chain. Inside the current run it steps start and current
        /// together. At the run's last row it follows the next link. A negative link is an encoded
        /// slot in the source tree's slot lists, and zero means no successor.
        /// </summary>
        internal void 셳(int link) {
            CellColumn.ChainLink[] links = GetNodes();
            if (this.턁() < links[link].End) {
                start++;
                current++;
                return;
            }
            int next = links[link].헴();

            // A next link of zero or below is not a direct index into the link array. Zero ends
            // the walk. Negative values name a slot list entry, and that entry supplies the next
            // run.
            if (next <= 0) {
                if (next != 0) {
                    int generation = (int)links[link].Generation;

                    CalcChain tree = links[link].폕();

                    CalcChain.Slot.SlotList[] lists = tree.slots;

                    // Negative links encode slot positions. For example, next = -3 reads slot 4 of
                    // the same generation's list. When that slot is past the list's length, the
                    // walk moves to slot 1 of the following generation.
                    int slotIndex = -next + 1;
                    if (slotIndex < lists[generation].GetCount()) {
                        next = lists[generation].GetItems()[slotIndex].first;
                    } else {
                        int following = generation + 1;
                        generation = following;

                        if (following < lists.Length && lists[generation].GetCount() != 0) {
                            next = lists[generation].GetItems()[1].first;
                        } else {
                            // When there is no further slot or generation, the tree itself
                            // supplies the next run. If it gives zero, the navigator is cleared so
                            // that 흞 reports the end.
                            next = tree.GetHead();

                            if (next == 0) {
                                this.헴();
                                return;
                            }
                        }
                    }
                } else {
                    this.헴();
                    return;
                }
            }

            // Jumping to a new run starts at its first row. The slot is looked up again because
            // the new run may sit in a different block.
            start = links[next].Start;
            owner = links[next].Owner;
            current = owner.GetDataIndex(start);
        }
        /// <summary>
        /// This is a simpler forward step that only follows positive child links, skipping runs
        /// until one starts at or before its End. It never consults the slot lists.
        /// </summary>
        internal void 삾(int link) {
            CellColumn.ChainLink[] links = GetNodes();
            if (this.턁() >= links[link].End) {
                while ((link = links[link].헴()) != 0) {
                    start = links[link].GetNextCursor();

                    if (start <= links[link].End) {
                        owner = links[link].Owner;
                        current = owner.GetDataIndex(start);
                        return;
                    }
                }
                this.헴();
                return;
            }
            start++;
            current++;
        }
        internal void MovePrevious() {
            this.쀉(GetNodeLink());
        }
        /// <summary>
        /// This mirrors 셳 backwards. Inside a run it steps down a row. At the run's Start it
        /// follows the parent link, where negative values are decoded through the slot lists and
        /// zero asks the tree for its last list.
        /// </summary>
        internal void 쀉(int link) {
            CellColumn.ChainLink[] links = GetNodes();
            if (this.턁() > links[link].Start) {
                start--;
                current--;
                return;
            }
            int previous = links[link].픿();

            if (previous <= 0) {
                if (previous != 0) {
                    int generation = (int)links[link].Generation;

                    CalcChain.Slot.SlotList[] lists = links[link].폕().slots;

                    // The decoding mirrors the forward step. For example, previous = -3 reads slot
                    // 2. A slot index of 0 or less falls back to the last slot of the previous
                    // generation, and at generation 0 the walk ends.
                    int slotIndex = -previous - 1;
                    if (slotIndex > 0) {
                        previous = lists[generation].GetItems()[slotIndex].last;
                    } else if ((generation = generation - 1) >= 0) {
                        previous = lists[generation].GetItems()[lists[generation].GetCount() - 1].last;
                    } else {
                        this.헴();
                        return;
                    }
                } else if (!links[link].IsActive()) {
                    CalcChain tree = links[link].폕();

                    int lastList = tree.GetLastUsedSlot();

                    CalcChain.Slot.SlotList[] lists = tree.slots;

                    if (lastList >= 0) {
                        previous = lists[lastList].GetItems()[lists[lastList].GetCount() - 1].last;
                    } else {
                        this.헴();
                        return;
                    }
                } else {
                    this.헴();
                    return;
                }
            }

            // A backward jump lands on the last row of the previous run, not its first row.
            owner = links[previous].Owner;
            start = links[previous].End;
            current = owner.GetDataIndex(start);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator Next() {
            CellColumn.Navigator next = this;
            next.셳(GetNodeLink());
            return next;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasPrevious() {
            // Looks at the cell before this one, either in the same run or at the end of the
            // parent run. It reports whether that cell is not an end marker.
            int link = GetNodeLink();
            Worksheet.ArrayGuard[] cells = this.폕();
            int slot = this.퉫();
            CellColumn.ChainLink[] links = GetNodes();
            if (this.턁() > links[link].Start) {
                slot--;
            } else if (links[link].픿() != 0) {
                CellColumn.Navigator last = links[links[link].픿()].ToEndCursor();
                cells = last.폕();
                slot = last.퉫();
            }
            return !cells[slot].종();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasMore() {
            int link = GetNodeLink();

            CellColumn.ChainLink[] links = GetNodes();

            return this.턁() > links[link].Start || links[link].픿() != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator ᾏ() {
            CellColumn.Navigator previous = this;
            previous.쀉(GetNodeLink());
            return previous;
        }
        /// <summary>CalcContext.AttachChain: the cell is not moved into another chain when this is true. ArrayGuard.쳃() is declared nowhere.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool Ớ() {
            return this.폕()[this.퉫()].IsEvaluating();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetGear.ValueError ḥ() {
            // Error codes are stored in the numeric slot as doubles and are read back through an
            // int cast.
            return (SpreadsheetGear.ValueError)(int)this.팠()[this.퉫()];
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void 뽔(SpreadsheetGear.ValueError error) {
            this.폕()[this.퉫()].SetError(this.찎(), ref this.팠()[this.퉫()], error);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool ᵰ() {
            return !(this.팠()[this.퉫()] == 0d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void 뽔(bool value) {
            this.폕()[this.퉫()].SetLogical(this.찎(), ref this.팠()[this.퉫()], value);
        }
        internal void 뽔(ref EscapedNameBuffer buffer) {
            this.폕()[this.퉫()].SetText(this.쎒(), ref buffer, ref this.팠()[this.퉫()]);
        }
        internal void Clear() {
            if (this.폕()[this.퉫()].윛() != Worksheet.CellAlignmentKind.Number) {
                this.폕()[this.퉫()].SetNumberKind(this.찎(), ref this.팠()[this.퉫()]);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsEmpty() {
            return this.폕()[this.퉫()].IsPrecisionAsDisplayed();
        }
        internal void 삾(ref CalcEngine.CalcContext context) {
            context.ParseCursor.SetRow(this.톶(), this.턁());
            this.폕()[this.퉫()].RefreshValue(ref context);
        }
        internal void Reset() {
            this.폕()[this.퉫()].쓼();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsEnd() {
            return this.폕()[this.퉫()].종();
        }
        internal int CountRun() {
            return this.폕()[this.퉫()].EnsureOwnLink(this.찎(), this.턁());
        }
        internal int CountItems() {
            return this.폕()[this.퉫()].SplitLinkAt(this.찎(), this.턁());
        }
        /// <summary>
        /// Gives the cell its own chain link before it is evaluated out of turn (CalcContext.PrepareCurrent):
        /// V1 calls ArrayGuard.쓼(book, row), declared nowhere; ArrayGuard.쑇 splits the single row off
        /// a shared link, which is what the evaluation needs (guess).
        /// </summary>
        internal void Collapse() {
            this.폕()[this.퉫()].EnsureOwnLink(this.찎(), this.턁());
        }
        internal int GetRunKind() {
            return this.폕()[this.퉫()].SplitLinkAfter(this.찎(), this.턁());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasNext() {
            return this.폕()[this.퉫()].쎒(this.찎());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 흞() {
            return owner == null;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 횩() {
            return this.폕()[this.퉫()].IsVolatile(this.찎());
        }
        internal void 헴() {
            owner = null;
        }
        internal void 픿() {
            this.폕()[this.퉫()].RecalculateIfNeeded(this.찎(), this.턁());
        }
        internal object 풊() {
            return this.폕()[this.퉫()].GetBoxedValue(this.찎(), this.턁(), ref this.팠()[this.퉫()]);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet.ArrayGuard[] 폕() {
            return owner.Cells.Items;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal double[] 팠() {
            return owner.CellSlots.Items;
        }
        internal void 뽔(int offset) {
            start += offset;
            current += offset;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 퉫() {
            return current;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn 톶() {
            return owner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 턁() {
            return start;
        }
        internal bool 쀉(ref CalcEngine.CalcContext context) {
            return this.폕()[this.퉫()].쑇(ref context);
        }
        /// <summary>
        /// Positions the navigator just after the run's evaluation Cursor. It returns true at once
        /// when the cursor already lies before this row. Otherwise it walks child runs until one
        /// has unevaluated rows. It clears the navigator and returns false when the chain runs out.
        /// </summary>
        internal bool 큌() {
            CellColumn.ChainLink[] links = GetNodes();
            while (true) {
                int cursor = links[GetNodeLink()].Cursor;
                if (cursor < this.턁()) {
                    return true;
                }
                if (cursor < links[GetNodeLink()].End) {
                    // For example, with Cursor = 7 and start = 5, the offset is 3 and the
                    // navigator moves to row 8.
                    this.뽔(cursor - this.턁() + 1);
                    return true;
                }
                int next = links[GetNodeLink()].헴();
                if (next == 0) {
                    break;
                }
                this.뽔(links[next].Owner, links[next].Start);
            }
            this.헴();
            return false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 쾗() {
            return owner.Epoch;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 컢() {
            return this.폕()[this.퉫()].셳();
        }
        internal void 츭() {
            this.폕()[this.퉫()].삾();
        }
        internal void 쵸() {
            this.폕()[this.퉫()].쀉();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 坪 쳃() {
            return owner.Workbook();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 꼖 찎() {
            return owner.Dependencies();
        }
        internal void 쭙() {
            this.폕()[this.퉫()].MarkEvaluating();
        }
        internal void 쪤() {
            this.폕()[this.퉫()].ClearEvaluating();
        }
        internal void 뽔(壔.CalcValue value) {
            this.폕()[this.퉫()].StoreResult(this.찎(), value, this.턁(), ref this.팠()[this.퉫()]);
        }
        internal void 짯() {
            GetNodes()[GetNodeLink()].짯(this.턁());
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 줺() {
            return GetNodes()[GetNodeLink()].쟐(this.턁());
        }
        internal void 뽔(ref CalcEngine.CalcContext context, ref EscapedNameBuffer buffer, SpreadsheetGear.ReferenceStyle style, bool flag) {
            this.폕()[this.퉫()].WriteFormulaText(this.찎(), ref context, this.턁(), ref buffer, style, flag);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool 종() {
            return this.폕()[this.퉫()].숨(this.찎(), this.턁());
        }
        internal bool 쟐() {
            return this.폕()[this.퉫()].셳(this.찎(), this.턁());
        }

        internal bool 윛() {
            return this.폕()[this.퉫()].셳(this.찎(), this.턁());
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static CellColumn.Navigator 왦() {
            return Empty;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalcChain 얱() {
            return this.폕()[this.퉫()].GetCalcChain(this.찎());
        }
        internal void 쓼() {
            this.폕()[this.퉫()].셳(this.찎());
        }
        internal void 쑇() {
            this.폕()[this.퉫()].쑇();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet 쎒() {
            return owner.Context;
        }
        internal T 뽔<T>(Selector<T> selector) {
            return selector.Invoke(this.찎(), ref this.폕()[this.퉫()]);
        }
        internal void 뽔(CellVisitor action) {
            action.Invoke(this.찎(), ref this.폕()[this.퉫()]);
        }
        internal void 뽔(ref CellColumn.Navigator other) {
            start = other.start;
            current = other.current;
        }
        internal void 식() {
            start++;
            current++;
        }
        internal void 숨() {
            start--;
            current--;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 셳() {
            if (!owner.HasCells()) {
                return false;
            }
            return owner.Segments.Storage[this.톶().FindSegmentIndex(start)].IsFormulaAt(start, current);
        }
        internal void 뽔(ref CalcEngine.CalcContext context) {
            this.폕()[this.퉫()].Evaluate(ref context);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 壔.Formula2 삾() {
            return this.폕()[this.퉫()].GetFormula(this.찎());
        }
        internal void 뽔(壔.Formula2 formula) {
            this.폕()[this.퉫()].SetFormula(this.찎(), this.턁(), formula);
        }
        internal void 쀉() {
            this.폕()[this.퉫()].ClearToNone(this.찎(), ref this.팠()[this.퉫()]);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        internal void 뽔() {
        }
    }
    internal partial struct ChainLink {
        internal const int MaxFlag = 3;
        internal const int MaxDepth = 6;
        internal const int MinFlag = 0;
        internal const int MaxByte = 255;
        private CalcChain source;
        internal CellColumn Owner;
        private 壔.Formula2 style;
        internal int Cursor;
        internal int Start;
        internal int End;
        private int parentLink;
        private int childLink;
        internal ushort Tag;
        internal byte Flags;
        internal byte Generation;
        public override string ToString() {
            if (Owner != null) {
                EscapedNameBuffer buffer = default(EscapedNameBuffer);

                buffer.삾('[');
                buffer.식(Owner.Workbook().Name.ToString());
                buffer.삾(']');
                buffer.식(Owner.Context.Name.ToString());
                buffer.삾('!');
                this.찎().AppendAreaAddress(new GridRect(Start, this.큌(), End, this.큌()), 0, 0, false, false, false, false, false, SpreadsheetGear.ReferenceStyle.A1, ref buffer);
                return buffer.ToString();
            }
            return "NULL";
        }
        internal void 뽔(CellColumn block, int first, int last, int cursor, 壔.Formula2 formula) {
            Owner = block;
            style = formula;
            Start = first;
            End = last;
            this.SetCursor(cursor);
            childLink = (parentLink = 0);
            this.윛();
        }
        internal void 뽔(ref CellColumn.ChainLink other, int link, int first, int last) {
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
            this = default(CellColumn.ChainLink);
        }
        internal bool IsEmpty() {
            return Owner == null && style == null && source == null && this.GetMode() == 0 && this.GetTag() == 0 && this.NeedsUpdate() == false && this.GetLevel() == 0 && this.GetState() == 玲.뽔;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator ToCursor() {
            return new CellColumn.Navigator(Owner, Start);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool 뽔(ref CalcEngine.CalcContext context) {
            // This packs three signed differences into one OR. The result is negative when any of
            // them is negative, which means the cursor lags the parse row or the context is ahead
            // in either coordinate.
            return (Cursor - context.ParseCursor.Row | (int)context.GetCursor().GetKind() - (int)this.폕().GetKind() | (int)context.GetCursor().GetKindClass() - (int)this.폕().GetKindClass()) < 0;
        }
        internal bool 쳃(int row) {
            return Cursor < row;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.Navigator ToEndCursor() {
            return new CellColumn.Navigator(Owner, End);
        }
        internal void Flush() {
            this.SetLevel(5);
        }
        internal bool 찎(int row) {
            return row >= Start && row <= End;
        }
        internal bool 삾(CellColumn.Navigator position) {
            return false;
        }
        internal void ResetCursor() {
            Cursor = End;
        }
        internal void 삾(int link, int row) {
            this.쀉(link, row, row);
        }
        /// <summary>
        /// Removes rows first..last from this run. If they cover the whole run, the link is
        /// unhooked, released and returned to the registry. If they cover one end, the run is
        /// trimmed. If they fall strictly inside, the run is split in two.
        /// </summary>
        internal void 쀉(int link, int first, int last) {
            if (first <= Start) {
                if (last >= End) {
                    if (this.폕() != null) {
                        this.폕().Remove(link);
                    }
                    꼖 engine = this.찎();
                    // The formula is released before Reset wipes the reference to it. Reversing
                    // this order would lose it.
                    this.퉫().ReleaseUse(engine.calcEngine);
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
            // When splitting, the larger remaining half keeps the original link, and a new link
            // takes the smaller half. For example, a run of 10..20 with rows 12..13 removed has 2
            // rows in front and 7 after, so a new link takes 14..20.
            if (first - Start >= End - last) {
                this.쀉(link, last + 1, first - 1, Owner.FindSegmentIndex(last + 1));
                return;
            }
            this.뽔(link, first - 1, last + 1, Owner.FindSegmentIndex(first));
        }
        /// <summary>
        /// Splits off rows splitStart..End into a new link that shares this run's formula. The
        /// reference count is raised through 啋 for the second holder. The original run is cut back
        /// to keepEnd.
        /// </summary>
        internal void 쀉(int link, int splitStart, int keepEnd, int segment) {
            int created = this.찎().sheetRegistry.Allocate();
            CellColumn.ChainLink[] links = this.찎().GetChains();
            links[created].뽔(Owner, splitStart, End, Cursor, this.퉫());
            this.퉫().AddUse();
            links[link].SetEnd(keepEnd);
            links[created].DetachCells(created, segment);
            if (this.폕() != null) {
                this.폕().InsertAfter(created, link, false, false);
            }
        }
        internal void 뽔(int link, int splitEnd, int keepStart, int segment) {
            int created = this.찎().sheetRegistry.Allocate();
            CellColumn.ChainLink[] links = this.찎().GetChains();
            // The front piece ends at splitEnd, so its Cursor is capped there. This keeps Cursor
            // from pointing past the piece's End.
            links[created].뽔(Owner, Start, splitEnd, System.Math.Min(Cursor, splitEnd), this.퉫());
            this.퉫().AddUse();
            links[link].SetStart(keepStart);
            links[created].DetachCells(created, segment);
            if (this.폕() != null) {
                this.폕().InsertBefore(created, link, false, false);
            }
        }
        internal void 쭙(int offset) {
            Start -= offset;
            End -= offset;
            Cursor -= offset;
        }
        internal void 쪤(int offset) {
            Start += offset;
            End += offset;
            Cursor += offset;
        }
        internal CellColumn.Navigator 쀉(CellColumn.Navigator position) {
            if (position.턁() < End) {
                position.식();
                return position;
            }
            if (this.헴() != 0) {
                return this.쾗()[this.헴()].ToCursor();
            }
            return CellColumn.Navigator.왦();
        }
        internal CellColumn.Navigator 뽔(CellColumn.Navigator position) {
            if (position.턁() > Start) {
                position.숨();
                return position;
            }
            if (this.픿() != 0) {
                return this.쾗()[this.픿()].ToEndCursor();
            }
            return default(CellColumn.Navigator);
        }
        internal void 짯(int row) {
            Cursor = row;
        }
        internal void Begin() {
            if (this.퉫().IsMarked()) {
                this.SetLevel(0);
                Cursor = Start - 1;
            }
        }
        internal void Rewind() {
            // Start - 1 means no row of the run is evaluated yet.
            Cursor = Start - 1;
        }
        internal void Clean() {
            Rewind();
            this.폕().MarkDirty();
        }
        internal int 흞() {
            int next = childLink;
            Cursor = Start - 1;
            return next;
        }
        internal void 횩() {
            this.퉫().Refresh();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 헴() {
            return childLink;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void 줺(int link) {
            childLink = link;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 픿() {
            return parentLink;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void 종(int link) {
            parentLink = link;
        }
        /// <summary>
        /// Moves the run under a new tree with Generation 255 and no flags. It then tries to merge
        /// with its parent and child neighbours, and returns the link that survives, which may not
        /// be the link passed in.
        /// </summary>
        internal int 쀉(CalcChain tree, int link) {
            this.SetLevel(0);
            source = tree;
            Generation = 255;
            this.퉫().Refresh();
            int merged = this.픿();
            int next = this.헴();
            CellColumn.ChainLink[] links = this.쾗();
            if (merged > 0 && links[merged].얱(link)) {
                merged = links[merged].쀉(merged, link);
            } else {
                merged = link;
            }
            if (next > 0 && links[merged].얱(next)) {
                merged = links[merged].쀉(merged, next);
            }
            return merged;
        }
        internal void 뽔(CalcChain tree, int link, bool resetFlags) {
            if (resetFlags) {
                this.SetLevel(0);
            }
            Cursor = Start - 1;
            source = tree;
            Generation = 255;
            this.퉫().Refresh();
            this.쓼(link);
        }
        internal void 뽔(CalcChain tree) {
            source = tree;
            Generation = 255;
        }
        /// <summary>
        /// Takes the link out of its slot generation as its run joins the chain's main list
        /// (CalcChain.Slot.Splice), where links carry Generation 255, and sets its pass count back
        /// to 0, as MergeSlots does for the links already there (every link ends at level 0).
        /// </summary>
        internal void 쟐() {
            this.SetLevel(0);
            Generation = 255;
        }
        /// <summary>Clears the dirty bit once the run has been recorded in its chain's slots.</summary>
        internal void 얱() {
            this.SetDirty(false);
        }
        internal void 뽔(CalcChain tree, bool rewind, int generation) {
            if (rewind) {
                Cursor = Start - 1;
            }
            source = tree;
            Generation = (byte)generation;
        }
        internal void 뽔(CalcChain tree, int generation) {
            source = tree;
            Generation = (byte)generation;
        }
        internal void 풊() {
            source = null;
            ref CellColumn.ChainLink self = ref this;

            this.줺(0);
            self.종(0);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalcChain 폕() {
            return source;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 戅 팠() {
            return Owner.Owner;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 壔.Formula2 퉫() {
            return style;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void 뽔(壔.Formula2 formula) {
            formula.AddUse();
            style.ReleaseUse(this.쳃());
            style = formula;
            this.윛();
        }
        internal bool 쟐(int row) {
            return Start == row || Cursor + 1 == row;
        }
        /// <summary>
        /// Rebinds the run to a block and clamps Cursor below the limit, so that evaluation never
        /// points past the valid rows, and no lower than Start - 1 (SetCursor), before the run.
        /// </summary>
        internal void 뽔(CellColumn block, int limit, int last) {
            Owner = block;
            if (Cursor >= limit) {
                this.SetCursor(limit - 1);
            }
            if ((int)this.폕().GetKind() <= 4) {
                if (this.폕().GetKind() == CalcChainKind.ColumnDeterminant) {
                    ((ChannelCollection)block.Context).GetOrCreate(block.Dependencies(), block.Epoch).TakeItem(this.ToCursor());
                    return;
                }
                this.폕().SetBitSixAndNotify();
            }
        }
        /// <summary>
        /// Collapses the run to a single row when that row lies outside it. The Cursor is set
        /// before the row, so the row counts as not yet evaluated.
        /// </summary>
        internal void 윛(int row) {
            if (this.찎(row) == false) {
                Start = row;
                End = row;
                Cursor = row - 1;
                if (this.폕().IsRoot()) {
                    this.폕().SetBitSixAndNotify();
                }
            }
        }
        internal void 톶() {
            if (this.퉫() != null) {
                source = null;
                Cursor = Start - 1;
                childLink = (parentLink = 0);
                Generation = 0;
                this.SetState(玲.뽔);
            }
        }
        internal void 왦(int link) {
            if (this.폕() == null) {
                this.쳃().QueueNewFormulaLink(link);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 턁() {
            return Start == End;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 큌() {
            return Owner.Epoch;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CellColumn.ChainLink[] 쾗() {
            return Owner.Dependencies().GetChains();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool 컢() {
            return Cursor == End;
        }
        /// <summary>
        /// Two runs can merge only when they are adjacent, meaning the other run starts right after
        /// End. They must also share the block, formula, tree and generation, and the merged extent
        /// must stay within one segment. The evaluation cursors must also line up, so that no gap
        /// of unevaluated rows is hidden.
        /// </summary>
        internal bool 얱(int link) {
            ref CellColumn.ChainLink other = ref this.쾗()[link];
            if (other.Start - 1 == End && (object)other.Owner == (object)Owner && (object)other.퉫() == (object)this.퉫() && (object)other.폕() == (object)this.폕() && other.Generation == Generation) {
                if (other.Cursor <= End || this.컢()) {
                    int segment = Owner.FindSegmentIndex(Start);
                    int segmentEnd = Owner.Segments.Storage[segment].GetLastIndex();
                    return other.End <= segmentEnd;
                }
            }
            return false;
        }
        /// <summary>
        /// Merges two adjacent runs. The longer run survives and takes the other's range, flags and
        /// chain links. The shorter one is reset and its link is freed. The surviving link is
        /// returned.
        /// </summary>
        internal int 쀉(int link, int otherLink) {
            꼖 engine = this.찎();
            CalcEngine calc = engine.calcEngine;
            this.퉫().ReleaseUse(calc);
            CellColumn.ChainLink[] links = engine.GetChains();
            ref CellColumn.ChainLink other = ref links[otherLink];
            if (End - Start >= other.End - other.Start) {
                // Whether this run was fully evaluated is captured before End grows. Only then may
                // the other run's Cursor be adopted.
                bool atEnd = this.IsAtEnd();
                End = other.End;
                if (atEnd) {
                    Cursor = other.Cursor;
                }
                if (this.GetLevel() < other.GetLevel()) {
                    this.SetLevel(other.GetLevel());
                }
                other.쑇(link);
                this.줺(other.헴());
                if (this.헴() > 0) {
                    links[this.헴()].종(link);
                } else if (this.헴() == 0) {
                    this.폕().SetTail(link);
                } else {
                    // A negative child link points into a slot list. That slot's last entry must
                    // be redirected to the surviving link, or the walk in 셳 would reach a freed
                    // link.
                    this.폕().slots[(int)Generation].GetItems()[-this.헴()].last = link;
                }
                other.Reset();
                engine.sheetRegistry.Free(otherLink);
                return link;
            }
            other.Start = Start;
            if (!this.IsAtEnd()) {
                other.Cursor = Cursor;
            }
            if (other.GetLevel() < this.GetLevel()) {
                other.SetLevel(this.GetLevel());
            }
            this.쑇(otherLink);
            int parent = this.픿();
            other.종(parent);
            if (parent > 0) {
                links[parent].줺(otherLink);
            } else if (parent == 0) {
                this.폕().SetHead(otherLink);
            } else {
                // In the same way, the parent's slot entry or tree head must name the surviving
                // link.
                this.폕().slots[(int)Generation].GetItems()[-parent].first = otherLink;
            }
            Reset();
            engine.sheetRegistry.Free(link);
            return otherLink;
        }
        internal int 쓼(int link) {
            int merged = this.픿();
            int next = this.헴();
            CellColumn.ChainLink[] links = this.쾗();
            if (merged > 0 && links[merged].얱(link)) {
                merged = links[merged].쀉(merged, link);
            } else {
                merged = link;
            }
            if (next > 0 && links[merged].얱(next)) {
                merged = links[merged].쀉(merged, next);
            }
            return merged;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int 츭() {
            return End - Start + 1;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 坪 쵸() {
            return Owner.Workbook();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalcEngine 쳃() {
            return Owner.Calculator();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal 꼖 찎() {
            return Owner.Dependencies();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet 쭙() {
            return Owner.Context;
        }
        /// <summary>
        /// Grows the run by one row at either edge, but only for the same formula object and when
        /// the run is not marked by 종. It returns false otherwise, and the caller then needs a new
        /// run.
        /// </summary>
        internal bool 뽔(int row, 壔.Formula2 formula) {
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
        internal void 뽔(CellVisitor action) {
            this.뽔(Start, End, Owner.FindSegmentIndex(Start), action);
        }
        internal void 뽔(int first, int last, CellVisitor action) {
            this.뽔(first, last, Owner.FindSegmentIndex(first), action);
        }
        /// <summary>
        /// Applies the action to each cell from first to last, inclusive. The rows are converted to
        /// offsets within one segment, so the range must not cross a segment boundary.
        /// </summary>
        internal void 뽔(int first, int last, int segmentIndex, CellVisitor action) {
            CellColumn.Segment segment = Owner.Segments.Storage[segmentIndex];
            int position = first - segment.FirstIndex;
            int end = last - segment.FirstIndex;
            Worksheet.ArrayGuard[] cells = Owner.Cells.Items;
            while (position <= end) {
                action.Invoke(this.찎(), ref cells[segment.DataOffset + position++]);
            }
        }
        internal void 쑇(int link) {
            this.DetachCells(link, Owner.FindSegmentIndex(Start));
        }
    }
}
