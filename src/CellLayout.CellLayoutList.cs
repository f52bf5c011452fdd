internal partial class CellLayout
{
    internal class CellLayoutList : 阷.UIList<CellLayout>, ICellStore
    {
        /// <summary>
        /// IsTextFrame returns the item's stored column, so this is the first item's column, or -1
        /// when the list is empty.
        /// </summary>
        internal int FirstRow() => Count > 0 ? First.IsTextFrame() : -1;

        internal int LastRow() => Count > 0 ? Last.IsTextFrame() : -1;

        int 귛.HeaderCollection.crh() => Count;

        귛.HeaderItem 귛.HeaderCollection.crh(int index) => this[index];

        int ICellStore.bxf() => FirstRow();

        int ICellStore.Ⱞ() => LastRow();

        CellGroup ICellStore.ⲇ() => Last;

        int ICellStore.Ⳡ() => Count;

        CellGroup ICellStore.bxf(int index) => this[index];

        /// <summary>
        /// SyncRows reads a column window and an offset from the node and returns early when
        /// node.reg() is false. A negative offset makes a forward pass that keeps items whose
        /// column is at or past firstColumn and packs them to the front. Example: columns 2, 5, 7
        /// with firstColumn 4 and offset -3 recycle the column-2 item, move the 5 and 7 items to
        /// slots 0 and 1, shift both, and leave Count at 2. Any other offset makes a backward pass
        /// that recycles items past lastColumn.
        /// </summary>
        internal void SyncRows(꿱 pgm)
        {
            뉠.SurfaceNode node = pgm.qvk().rat().rdh();
            if (!node.reg())
                return;
            int firstColumn = node.reo();
            int lastColumn = node.req();
            int offset = node.rek();
            if (offset < 0)
            {
                int num1 = 0;
                for (int index = 0; index < Count; ++index)
                {
                    CellLayout item = this[index];
                    if (item.IsTextFrame() >= firstColumn)
                    {
                        // num1 is the next packing slot, always at or before index; earlier slots
                        // were already emptied, so an item moves only when a gap precedes it.
                        int index1 = num1++;
                        CellLayout target = this[index1];
                        if (target != item)
                        {
                            target = item;
                            this[index1] = item;
                            // The old slot is nulled so the moved item is not held twice.
                            this[index] = null;
                        }
                        target.舍(offset, 0);
                    }
                    else
                    {
                        // Items that fall outside the window are recycled and their slot cleared
                        // before the count is trimmed.
                        AddRecyclable(item);
                        this[index] = null;
                    }
                }
                // Trims the list to the kept items, all of them now at the front.
                SetCount(num1);
            }
            else
            {
                for (int index = Count - 1; index >= 0; --index)
                {
                    CellLayout item = this[index];
                    if (item.IsTextFrame() <= lastColumn)
                    {
                        item.舍(offset, 0);
                    }
                    else
                    {
                        AddRecyclable(item);
                        this[index] = null;
                        // Count drops by one for each removal, so this relies on the items past
                        // lastColumn forming the tail of the list.
                        SetCount(Count - 1);
                    }
                }
            }
        }

        internal void Flush()
        {
        }

        internal override 阷 CreateUIElement() => new CellLayout();

        /// <summary>
        /// A row below pgm.qvl() is inserted at the index given by pgm.ⶒ(); any other row is
        /// appended at the end.
        /// </summary>
        internal CellLayout AppendRowAt(꿱 pgm, int row)
        {
            if (row < pgm.qvl())
            {
                int index = pgm.ⶒ();
                return Insert(index);
            }
            return Add();
        }

        /// <summary>
        /// The row, start and end arguments are not used. The loop stops at the first item whose
        /// NeedsRecalc is true, and an empty list gives false.
        /// </summary>
        internal bool AnyNeedsRecalc(꿱 pgm, int row, int start, int end)
        {
            for (int index = 0; index < Count; ++index)
            {
                if (this[index].NeedsRecalc(pgm))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The start and end arguments are not used; each item is visited once.
        /// </summary>
        internal void RefreshRows(꿱 pgm, int start, int end)
        {
            RenderContext navigator = pgm.㐭();
            뚌 state = pgm.ⲇ();
            BorderRenderer borders = pgm.qvi().ㅥ();
            놮 visibility = pgm.ㄌ();
            bool flag = pgm.ㅥ();
            芿 shapeAreaType = pgm.quz();
            bool includeRows = false;
            // For the Rows and Sheet area types, every item is rendered when the flag allows, and
            // the visibility check is skipped.
            if (shapeAreaType == 芿.Rows || shapeAreaType == 芿.Sheet)
                includeRows = true;
            for (int index = 0; index < Count; ++index)
            {
                CellLayout layout = this[index];
                // Items with a dirty value or a dirty format always get their border range drawn.
                // They are rendered only when pgm.ㅥ() is true.
                if (layout.Content())
                {
                    if (flag)
                        layout.RenderCell(navigator, state);
                    borders.DrawBorderRange(pgm, layout.byp());
                }
                else if (flag && (includeRows || visibility.rbx(layout.Row(), layout.IsTextFrame())))
                    layout.RenderCell(navigator, state);
            }
        }

        void 귛.HeaderCollection.Reset(int count)
        {
            Reset(count);
        }

        LayoutShape.LayoutShapeList 귛.HeaderCollection.bxf() => null;

        CellLayout.CellLayoutList 귛.HeaderCollection.Ⱞ() => this;

        void ICellStore.Reset(int count)
        {
            Reset(count);
        }

        void ICellStore.bxf(꿱 pgm) => SyncRows(pgm);

        void ICellStore.ⴹ() => Flush();

        CellLayout ICellStore.bxf(꿱 pgm, int row) => AppendRowAt(pgm, row);

        CellLayout.CellLayoutList ICellStore.ⶒ() => this;

        ꞙ.RichCellStore ICellStore.csy() => null;

        void ICellStore.bxf(int rowOffset, int columnOffset) => Offset(rowOffset, columnOffset);

        bool ICellStore.bxf(꿱 pgm, int row, int start, int end) => AnyNeedsRecalc(pgm, row, start, end);

        void ICellStore.bxf(꿱 pgm, int start, int end) => RefreshRows(pgm, start, end);

        public CellLayoutList()
        {
        }
    }
}
