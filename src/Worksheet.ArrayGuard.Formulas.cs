partial class Worksheet
{
    internal partial struct ArrayGuard
    {
        /// <summary>
        /// Index of this cell's link in the array that GetChains returns. InitializeFormula,
        /// SetFormula, SetFormulas and SetFormulaBlock point it at a newly allocated link.
        /// InitializeEmpty, CopyFrom and Attach take it from the caller.
        /// </summary>
        private int cellIndex;
        /// <summary>
        /// Raw bits exposed through Flags. Every initializer shown sets it to 2 when the sheet
        /// reports getSuspended(), and to 0 otherwise.
        /// </summary>
        private byte flags;
        /// <summary>
        /// CopyFrom sets this to 1 when it copies a number. The other initializers shown set it to
        /// 0.
        /// </summary>
        private byte complexFlag;

        internal SpreadsheetGear.ValueError GetErrorValue(ref double value)
        {
            // For an error cell, the double value slot holds the error's integer code, so it is
            // cast back through int to the enum. SetErrorValue and SetError write it the same way.
            return (SpreadsheetGear.ValueError)(int)value;
        }

        internal void SetErrorValue(ref double value, SpreadsheetGear.ValueError error)
        {
            value = (int)error;
        }

        internal void SetError(꼖 engine, ref double value, SpreadsheetGear.ValueError error)
        {
            // The kind is marked as Error first, and then the code is written to the value slot in
            // the form GetErrorValue reads.
            this.SetValueKind(engine, CellAlignmentKind.Error, ref value);
            value = (int)error;
        }

        internal SpreadsheetGear.ValueError GetError(ref CellColumn.Navigator navigator, ref double value)
        {
            // Recalculating first makes the kind test below see the current result. Every kind
            // other than Error yields ValueError.None.
            this.RecalculateIfNeeded(navigator.GetDependencies(), navigator.GetRow());
            if (this.GetValueKind() != CellAlignmentKind.Error)
            {
                return SpreadsheetGear.ValueError.None;
            }
            return this.GetErrorValue(ref value);
        }

        internal string GetFormulaText(ref CellColumn.Navigator navigator)
        {
            꼖 engine = navigator.GetWorksheet().ckb;
            // The engine's shared address buffer is emptied first. Otherwise the formula text
            // would be appended after whatever the buffer last held.
            engine.addressBuffer.Resize(0);
            this.WriteFormulaText(engine, ref engine.calcEngine.GetFrame().state, navigator.GetRow(), ref engine.addressBuffer, engine.GetReferenceStyle(), false);
            return engine.addressBuffer.ToString();
        }

        internal bool GetLogical(ref CellColumn.Navigator navigator, ref double value)
        {
            this.RecalculateIfNeeded(navigator.GetDependencies(), navigator.GetRow());
            // ToLogical is reached only when the kind is Logical; every other kind returns false.
            return this.GetValueKind() == CellAlignmentKind.Logical && this.ToLogical(ref value);
        }

        internal double GetNumber(ref CellColumn.Navigator navigator, ref double value)
        {
            this.RecalculateIfNeeded(navigator.GetDependencies(), navigator.GetRow());
            // Number returns the stored slot. None, an empty cell, reads as 0.0. Text, empty text,
            // logical and error cells all give NaN.
            if (this.GetValueKind() == CellAlignmentKind.Number)
            {
                return value;
            }
            if (this.GetValueKind() == CellAlignmentKind.None)
            {
                return 0.0;
            }
            return double.NaN;
        }

        internal string GetText(ref CellColumn.Navigator navigator, ref double value)
        {
            this.RecalculateIfNeeded(navigator.GetDependencies(), navigator.GetRow());
            if (this.GetValueKind() == CellAlignmentKind.Text)
            {
                // For a text cell the value slot holds an index into the sheet's formulaQueue
                // items, where the string itself is kept.
                return this.GetFormulas(navigator.GetWorksheet())[this.GetStringIndex(ref value)].ToString();
            }
            // EmptyText gives "" while every other non-text kind gives null, so callers can tell
            // an empty string from no text.
            if (this.GetValueKind() == CellAlignmentKind.EmptyText)
            {
                return "";
            }
            return null;
        }

        internal int GetStringIndex(ref double value)
        {
            // Any kind other than Text returns 0, so the value slot is read as an index only when
            // it holds one.
            if (this.GetValueKind() != CellAlignmentKind.Text)
            {
                return 0;
            }
            return (int)value;
        }

        private EscapedNameBuffer[] GetEngineFormulas(꼖 engine)
        {
            return this.GetWorksheet(engine).formulaQueue.Items;
        }

        internal EscapedNameBuffer[] GetFormulas(Worksheet sheet)
        {
            return sheet.formulaQueue.Items;
        }

        private SlotTable<EscapedNameBuffer> GetFormulaQueue(Worksheet sheet)
        {
            return sheet.formulaQueue;
        }

        internal SpreadsheetGear.Advanced.Cells.ValueType GetValueType(꼖 engine, int index)
        {
            this.RecalculateIfNeeded(engine, index);
            // None maps to Number, so an empty cell reports a numeric type. Every kind not listed
            // falls to Error. GetCellValueType repeats this mapping for the public ValueType enum.
            switch (this.GetValueKind())
            {
            case CellAlignmentKind.None:
            case CellAlignmentKind.Number:
                return SpreadsheetGear.Advanced.Cells.ValueType.Number;
            case CellAlignmentKind.Text:
            case CellAlignmentKind.EmptyText:
                return SpreadsheetGear.Advanced.Cells.ValueType.Text;
            case CellAlignmentKind.Logical:
                return SpreadsheetGear.Advanced.Cells.ValueType.Logical;
            default:
                return SpreadsheetGear.Advanced.Cells.ValueType.Error;
            }
        }

        internal SpreadsheetGear.ValueType GetCellValueType(꼖 engine, int index)
        {
            this.RecalculateIfNeeded(engine, index);
            switch (this.GetValueKind())
            {
            case CellAlignmentKind.None:
            case CellAlignmentKind.Number:
                return SpreadsheetGear.ValueType.Number;
            case CellAlignmentKind.Text:
            case CellAlignmentKind.EmptyText:
                return SpreadsheetGear.ValueType.Text;
            case CellAlignmentKind.Logical:
                return SpreadsheetGear.ValueType.Logical;
            default:
                return SpreadsheetGear.ValueType.Error;
            }
        }

        internal void GetFormulaText(ref CellColumn.Navigator navigator, System.Text.StringBuilder builder)
        {
            꼖 engine = navigator.GetWorksheet().ckb;
            // As in the string overload, the shared buffer is emptied before writing. Here the
            // text is appended to the caller's builder instead of being returned.
            engine.addressBuffer.Resize(0);
            this.WriteFormulaText(navigator.GetDependencies(), ref engine.calcEngine.GetFrame().state, navigator.GetRow(), ref engine.addressBuffer, engine.GetReferenceStyle(), false);
            engine.addressBuffer.AppendTo(builder);
        }

        internal void GetText(ref CellColumn.Navigator navigator, ref double value, System.Text.StringBuilder builder, int index)
        {
            this.RecalculateIfNeeded(navigator.GetDependencies(), index);
            // The builder is cleared first, so for every kind except Text, including EmptyText,
            // the caller gets an empty builder.
            builder.Length = 0;
            if (this.GetValueKind() == CellAlignmentKind.Text)
            {
                this.GetFormulas(navigator.GetWorksheet())[this.GetStringIndex(ref value)].AppendTo(builder);
            }
        }

        internal void InitializeEmpty(Worksheet sheet, int index, ref double value)
        {
            // The slot is zeroed and complexFlag cleared, which makes the cell read as kind None
            // with value 0.
            value = 0.0;
            this.cellIndex = index;
            this.flags = (byte)(sheet.getSuspended() ? 2 : 0);
            this.complexFlag = 0;
        }

        internal void CopyFrom(Worksheet sheet, int index, ref double value, Worksheet source, ref Worksheet.ArrayGuard other, ref double otherValue)
        {
            this.cellIndex = index;
            this.flags = (byte)(sheet.getSuspended() ? 2 : 0);
            // The copy follows the kind of the source guard. Numbers copy the raw double. Empty
            // text, logical and error cells go through the matching setter on this sheet's
            // workbook set.
            switch (other.GetValueKind())
            {
            case CellAlignmentKind.None:
                this.complexFlag = 0;
                value = 0.0;
                return;
            case CellAlignmentKind.Number:
                this.complexFlag = 1;
                value = otherValue;
                return;
            case CellAlignmentKind.Text:
                // The source's string index refers to the source sheet's own formula table. So the
                // text is fetched from that table and stored again through SetText for this sheet;
                // the index itself is not copied.
                this.SetText(sheet, ref other.GetFormulas(source)[other.GetStringIndex(ref otherValue)], ref value);
                return;
            case CellAlignmentKind.EmptyText:
                this.SetEmptyText(sheet.GetWorkbookSet(), ref value);
                return;
            case CellAlignmentKind.Logical:
                this.SetLogical(sheet.GetWorkbookSet(), ref value, other.ToLogical(ref otherValue));
                return;
            default:
                this.SetError(sheet.GetWorkbookSet(), ref value, other.GetErrorValue(ref otherValue));
                return;
            }
        }

        internal void InitializeFormula(CellColumn owner, int row, FormulaCore.Formula2 formula, ref double value)
        {
            꼖 engine = owner.Dependencies();
            // A new link is allocated and given a one-row span: start and end are both row, with
            // row - 1 as the fourth argument. The caller's value slot is then zeroed.
            this.cellIndex = engine.sheetRegistry.Allocate();
            engine.GetChains()[this.cellIndex].Initialize(owner, row, row, row - 1, formula);
            value = 0.0;
            this.flags = (byte)(owner.Context.getSuspended() ? 2 : 0);
            this.complexFlag = 0;
        }

        internal bool IsFlagged
        {
            get
            {
                return this.IsEvaluating();
            }
        }

        internal void Refresh(꼖 engine)
        {
            engine.GetChains()[this.CellIndex].MergeWithNeighbours(this.CellIndex);
        }

        internal CellFlags Flags
        {
            get
            {
                return (CellFlags)this.flags;
            }
        }

        internal int CellIndex
        {
            get
            {
                return this.cellIndex;
            }
        }

        internal void Attach(CellColumn.ChainLink[] links, int index)
        {
            this.cellIndex = index;
            // Only a cell whose kind lies beyond Number (text, empty text, logical or error) marks
            // the link it attaches to as dirty.
            if (this.HasPayload)
            {
                links[index].MarkDirty();
            }
        }

        internal bool HasPayload
        {
            get
            {
                // This relies on the enum order putting None and Number at or below Number.
                // HasPayload and IsSimple are exact complements.
                return this.GetValueKind() > CellAlignmentKind.Number;
            }
        }

        internal bool IsSimple
        {
            get
            {
                return this.GetValueKind() <= CellAlignmentKind.Number;
            }
        }

        internal int GetSpan(꼖 engine)
        {
            // Returns the link's epoch, not a row count.
            return engine.GetChains()[this.cellIndex].GetEpoch();
        }

        internal void Evaluate(ref CalcEngine.CalcContext context)
        {
            context.Engine.GetChains()[this.cellIndex].GetFormula().EvaluateIntoCell(ref context);
        }

        internal FormulaCore.Formula2 GetFormula(꼖 engine)
        {
            return engine.GetChains()[this.CellIndex].GetFormula();
        }

        internal void Release(꼖 engine)
        {
            this.쑇();
            engine.GetChains()[this.CellIndex].왦(this.CellIndex);
        }

        internal void SetFormula(꼖 engine, int row, FormulaCore.Formula2 formula)
        {
            int index = this.CellIndex;
            CellColumn.ChainLink[] links = engine.GetChains();
            // A link that covers only this row takes the new formula in place. It then merges with
            // neighbouring links.
            if (links[index].IsSingleRow())
            {
                links[index].SetFormula(formula);
                links[index].MergeWithNeighbours(index);
                return;
            }
            // Otherwise this row is split off. A new one-row link gets the formula and the guard
            // is pointed at it. The formula gains a use for that link, the row is removed from the
            // old link, and the calc chain is told where the new link sits. links is fetched again
            // after Allocate and after RemoveRow, so later indexing uses the array GetChains
            // returns after those calls.
            int newIndex = engine.sheetRegistry.Allocate();
            links = engine.GetChains();
            links[newIndex].Initialize(links[index].Owner, row, row, row - 1, formula);
            if (this.HasPayload)
            {
                links[newIndex].MarkDirty();
            }
            this.cellIndex = newIndex;
            formula.AddUse();
            links[index].RemoveRow(index, row);
            links = engine.GetChains();
            this.NotifyMoved(links, newIndex, index, true, true);
        }

        internal int SetFormulas(꼖 engine, Worksheet.ArrayGuard[] items, int start, int row, int count, FormulaCore.Formula2 formula)
        {
            int index = this.CellIndex;
            CellColumn.ChainLink[] links = engine.GetChains();
            // A link that starts at row and spans exactly count rows is reused in place.
            if (links[index].Start == row && links[index].GetRowCount() == count)
            {
                links[index].SetFormula(formula);
                links[index].MergeWithNeighbours(index);
            }
            else
            {
                // Otherwise count is clamped to the rows left in the current link from row onward.
                // Example: link rows 10..20, row 15, count 10 gives available 6. A new link then
                // spans 15..20 and 6 is returned, leaving the caller 4 rows to handle against the
                // next link.
                int available = links[index].End - row + 1;
                if (count > available)
                {
                    count = available;
                }
                int newIndex = engine.sheetRegistry.Allocate();
                links = engine.GetChains();
                links[newIndex].Initialize(links[index].Owner, row, row + count - 1, row - 1, formula);
                formula.AddUse();
                links[index].RemoveRows(index, row, row + count - 1);
                links = engine.GetChains();
                // Every guard in the moved range is pointed at the new link, and each one that
                // holds a payload marks that link dirty.
                for (int i = 0; i < count; i++)
                {
                    items[start + i].cellIndex = newIndex;
                    if (items[start + i].HasPayload)
                    {
                        links[newIndex].MarkDirty();
                    }
                }
                this.NotifyMoved(links, newIndex, index, true, true);
            }
            return count;
        }

        internal int SetFormulaBlock(꼖 engine, int row, int count, FormulaCore.Formula2 formula)
        {
            int index = this.CellIndex;
            CellColumn.ChainLink[] links = engine.GetChains();
            // Unlike SetFormulas, count is never clamped and is returned unchanged. Whether the
            // new link starts dirty depends on the old link's NeedsUpdate, not on this guard's
            // payload.
            if (links[index].Start != row || links[index].GetRowCount() != count)
            {
                links[index].뽔(index, row, row + count - 1);
                int newIndex = engine.sheetRegistry.Allocate();
                links = engine.GetChains();
                links[newIndex].Initialize(links[index].Owner, row, row + count - 1, row - 1, formula);
                if (links[index].NeedsUpdate())
                {
                    links[newIndex].MarkDirty();
                }
                this.cellIndex = newIndex;
                formula.AddUse();
                links[index].RemoveRows(index, row, row + count - 1);
                links = engine.GetChains();
                this.NotifyMoved(links, newIndex, index, true, true);
            }
            return count;
        }

        private void NotifyMoved(CellColumn.ChainLink[] links, int newIndex, int oldIndex, bool first, bool second)
        {
            // If the old link has no source chain, nothing is notified. Otherwise the new link is
            // placed before the old one when it ends before the old link's Start, as that Start
            // stands after the removal, and after it in every other case.
            CalcChain listener = links[oldIndex].GetSource();
            if (listener != null)
            {
                if (links[newIndex].End < links[oldIndex].Start)
                {
                    listener.InsertBefore(newIndex, oldIndex, first, second);
                    return;
                }
                listener.InsertAfter(newIndex, oldIndex, first, second);
            }
        }

        internal static FormulaScope GetDependencyKind(FormulaCore.Formula2 formula, out bool flag)
        {
            if (formula.IsArrayOrDataTable())
            {
                // 쵸() holds for array formulas and data tables (壔.䶉) alike; the copies cast to the
                // array node only. A data table is a block like a multi-cell array formula: the
                // same kind, flag = the block holds more than one cell (guess).
                FormulaCore.RangeFormula array = formula as FormulaCore.RangeFormula;
                if (array != null)
                    flag = !array.IsSingleCell();
                else
                    flag = formula is FormulaCore.DataTableFormula table && !table.GetResultRange().IsSingleCell;
                // Both arrays and data tables get Array scope. flag is true when the block covers
                // more than one cell.
                return FormulaScope.Array;
            }
            // Ordinary formulas get Cell scope, and flag is false for them.
            flag = false;
            return FormulaScope.Cell;
        }

        internal FormulaScope GetDependencyKind(꼖 engine, out bool flag)
        {
            return Worksheet.ArrayGuard.GetDependencyKind(this.GetFormula(engine), out flag);
        }

        internal CellAlignmentKind Kind
        {
            get
            {
                return this.GetValueKind();
            }
        }

        internal bool TestFormula(꼖 engine)
        {
            // Unlike the static GetDependencyKind, this tests the formula's array flags rather
            // than the formula object's type.
            return FormulaCore.Formula2.IsArrayOrDataTable(this.GetFormula(engine).GetArrayFormulaFlags());
        }

        internal void EnsureRow(꼖 engine, int row)
        {
            if (!engine.GetChains()[this.CellIndex].쟐(row))
            {
                this.SplitLinkAt(engine, row);
            }
        }
    }
}
