/*
 * Stores and reads one cell's value in a compact record, and keeps a sorted index of merged areas
 * for a worksheet. CellValue2 holds a kind code, a flag byte, an item index that picks a slot in
 * the workbook's cell-slot array, and one double. Depending on the kind, that double holds the
 * number, the text-list index, the logical value or the error code. Readers first bring the cell
 * up to date (Recalculate from outside an evaluation, EnsureCalculated inside one), then switch on
 * the kind to pass the value to a writer, a boxed object, a result, an argument or an aggregate.
 * MergeAreaIndex keeps areas ordered in a gap buffer and uses the largest row count it has seen to
 * decide where each row scan must begin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

internal partial class Worksheet : 戅, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, 豱, SpreadsheetGear.ITab, 糣<Worksheet>
{
    internal partial struct CellValue2
    {
        /// <summary>
        /// Bits kept in flagBits and read back through Flags. Each setter below ORs in or masks out
        /// a single bit and leaves the other bits as they were.
        /// </summary>
        [Flags]
        internal enum CellFlags : int
        {
            None = 0,
            Pending = 1,
            Bound = 2,
            Marked = 4,
            LockedFlag = 8,
            ReservedFlags = 65504
        }

        /// <summary>
        /// Writes 0.0 for a Kind0 cell and the stored number for a Kind1 cell. Any other kind
        /// writes nothing, so the writer only ever receives numeric entries.
        /// </summary>
        internal void AddNumberTo(NumberWriter writer)
        {
            Worksheet.CellKind kind = this.GetValueKind();
            if (kind != Worksheet.CellKind.Kind0)
            {
                if (kind != Worksheet.CellKind.Kind1)
                {
                    return;
                }
                writer.Write(this.GetNumber());
            }
            else
            {
                writer.Write(0.0);
            }
        }

        /// <summary>
        /// Handles the non-numeric kinds that AddNumberTo skips. Text is passed by reference
        /// straight from the sheet's text array, and logicals and errors go through
        /// CellStore.Encode. Numeric kinds and Kind5 fall to the default case and write nothing.
        /// </summary>
        internal void WriteValue(Workbook workbook, CellValueWriter writer)
        {
            switch (this.GetValueKind())
            {
                case Worksheet.CellKind.Kind2:
                    writer.WriteText(ref this.GetTextArray(workbook)[this.GetTextIndex()]);
                    return;
                case Worksheet.CellKind.Kind3:
                    writer.WriteEncoded(CellStore.Encode(this.GetLogical()));
                    return;
                case Worksheet.CellKind.Kind4:
                    writer.WriteEncoded(CellStore.Encode(this.GetError()));
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Recalculates before reading the kind, so the answer reflects a pending formula result
        /// rather than the last stored value.
        /// </summary>
        internal Worksheet.CellKind PrepareKind(Workbook workbook, int cellIndex)
        {
            this.Recalculate(workbook, cellIndex);
            return this.GetValueKind();
        }

        /// <summary>
        /// Recalculates, then boxes the value. Kind1 boxes NumericValue and Kind0 returns the
        /// shared boxed zero. Kind2 converts its text buffer to a string, and Kind5 yields an empty
        /// string rather than null. Kind3 boxes the logical, and every remaining kind is treated as
        /// an error.
        /// </summary>
        internal object GetValueObject(Workbook workbook, int cellIndex)
        {
            this.Recalculate(workbook, cellIndex);
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    return BoxedValues.Box(this.NumericValue);
                case Worksheet.CellKind.Kind0:
                    return BoxedValues.Zero;
                case Worksheet.CellKind.Kind2:
                    return this.GetTextArray(workbook)[this.GetTextIndex()].ToString();
                case Worksheet.CellKind.Kind5:
                    return "";
                case Worksheet.CellKind.Kind3:
                    return BoxedValues.Box(this.GetLogical());
                default:
                    return BoxedValues.Box(this.GetError());
            }
        }

        /// <summary>
        /// Writes this value into cell index of the target store, passing notify to each setter.
        /// Text is never shared between stores: it is added to the target's own text table. Any
        /// kind not matched by a case, Kind4 included, falls through to the error setter after the
        /// switch.
        /// </summary>
        internal void CopyTo(CellStore source, CellStore target, int index, bool notify)
        {
            Worksheet.CellKind kind = this.GetKind();
            switch (kind)
            {
                case Worksheet.CellKind.Kind1:
                    target.SetValue(index, this.NumericValue, notify);
                    return;
                case Worksheet.CellKind.Kind0:
                    target.SetValue(index, 0.0, notify);
                    return;
                case Worksheet.CellKind.Kind2:
                case Worksheet.CellKind.Kind5:
                    {
                        // Both text kinds produce a table entry in the target; Kind5 adds
                        // TextBuffer.Empty. The entry is attached to the target cell before its
                        // index is written into that cell.
                        TextTable table = target.GetTextTable();
                        int textIndex = table.Add((this.GetKind() == Worksheet.CellKind.Kind2) ? this.GetTextArray(source.sheet)[this.GetTextIndex()] : TextBuffer.Empty);
                        table.Attach(textIndex, target, index);
                        target.SetTextIndex(index, textIndex, notify);
                        return;
                    }
                case Worksheet.CellKind.Kind3:
                    target.SetValue(index, this.GetLogical(), notify);
                    return;
            }
            target.SetValue(index, this.GetError(), notify);
        }

        /// <summary>
        /// Fills a calculation result. Passing recalculate as false skips the extra pass for a
        /// caller that has already brought the cell up to date. Text is assigned into the result's
        /// own buffer and then marked as text. Kind5 becomes an empty result, which is distinct
        /// from the 0.0 given for Kind0.
        /// </summary>
        internal void GetResult(Workbook workbook, int cellIndex, CalcValues.NumberResult result, bool recalculate)
        {
            if (recalculate)
            {
                this.Recalculate(workbook, cellIndex);
            }
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    result.SetNumber(this.NumericValue);
                    return;
                case Worksheet.CellKind.Kind0:
                    result.SetNumber(0.0);
                    return;
                case Worksheet.CellKind.Kind2:
                    result.TextValue.Assign(ref this.GetTextArray(workbook)[this.GetTextIndex()]);
                    result.MarkText();
                    return;
                case Worksheet.CellKind.Kind5:
                    result.SetEmpty();
                    return;
                case Worksheet.CellKind.Kind3:
                    result.SetValue(this.GetLogical());
                    return;
            }
            result.SetValue(this.GetError());
        }

        /// <summary>
        /// Succeeds only for the two numeric kinds, and Kind0 yields 0.0. For text, logical, Kind5
        /// and error cells, number is left untouched, so the caller's initial value survives a
        /// false return.
        /// </summary>
        internal bool TryGetNumber(Workbook workbook, int cellIndex, ref double number, bool recalculate)
        {
            if (recalculate)
            {
                this.Recalculate(workbook, cellIndex);
            }
            if (this.GetKind() == Worksheet.CellKind.Kind1)
            {
                number = this.NumericValue;
                return true;
            }
            if (this.GetKind() == Worksheet.CellKind.Kind0)
            {
                number = 0.0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the slot needs no calculation, or when calculating it left the state's
        /// change count unchanged. The count must be read before CalculateNow runs for the
        /// comparison to mean anything.
        /// </summary>
        internal bool ClearIfStale(ref CalcEngine.EvalState state)
        {
            int changeCount = state.GetChangeCount();
            if (!this.NeedsCalculation(ref state))
            {
                return true;
            }
            this.CalculateNow(ref state);
            return changeCount == state.GetChangeCount();
        }

        /// <summary>
        /// Wraps the value as a calculation argument. Kind0 and Kind5 reuse the engine's shared
        /// zero and empty-text arguments instead of creating new ones. Text is copied out through
        /// GetText and paired with the slot's text context.
        /// </summary>
        internal CalcValues.ArgumentInfo CreateArgument(Workbook workbook)
        {
            CalcEngine engine = workbook.calcEngine;
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    return engine.CreateArgument(this.NumericValue);
                case Worksheet.CellKind.Kind0:
                    return engine.ZeroArgument;
                case Worksheet.CellKind.Kind2:
                    {
                        TextBuffer text = default(TextBuffer);
                        this.GetText(workbook, out text);
                        return engine.CreateArgument(ref text, this.GetTextContext(workbook));
                    }
                case Worksheet.CellKind.Kind5:
                    return engine.EmptyTextArgument;
                case Worksheet.CellKind.Kind3:
                    return engine.CreateLogicalArgument(this.GetLogical());
                default:
                    return engine.CreateArgument(this.GetError());
            }
        }

        /// <summary>
        /// Releases what the cell holds, then resets it. A Locked cell is first taken off the
        /// engine's schedule. A nonzero aux index names a text entry, which is removed from the
        /// owning sheet. Then kind and item index go to zero and the slot is reset. The slot index
        /// and slot array are fetched once at the start and reused after the fields are cleared.
        /// </summary>
        internal void Clear(Workbook workbook, int cellIndex)
        {
            int slotIndex = this.GetSlotIndex();
            CellStore.CellSlot[] slots = workbook.GetCellSlots();
            if (this.IsLocked())
            {
                workbook.calcEngine.Unschedule(new CellStore.CellRecordPointer(slots[slotIndex].store, cellIndex));
            }
            int auxIndex = this.GetAuxIndex();
            if (auxIndex != 0)
            {
                slots[slotIndex].GetWorksheet().texts.Remove(auxIndex);
            }
            this.kindCode = 0;
            this.itemIndex = 0;
            slots[slotIndex].Reset(slotIndex, cellIndex);
        }

        internal void ClearPending()
        {
            this.SetFlags(this.Flags() & ~CellFlags.Pending);
        }

        internal void InvalidateSlot(Workbook workbook)
        {
            workbook.GetCellSlots()[this.GetSlotIndex()].Invalidate();
        }

        internal void SetMarked()
        {
            this.SetFlags(this.Flags() | CellFlags.Marked);
        }

        internal void ClearMarked()
        {
            this.SetFlags(this.Flags() & ~CellFlags.Marked);
        }

        /// <summary>
        /// Goes through SetKind, so a cell that held text releases its entry and the slot is marked
        /// changed. The double keeps its old contents.
        /// </summary>
        internal void SetBlank(Workbook workbook)
        {
            this.SetKind(workbook, Worksheet.CellKind.Kind5);
        }

        internal void SetPending()
        {
            this.SetFlags(this.Flags() | CellFlags.Pending);
        }

        /// <summary>
        /// Brings this cell up to date in the current evaluation, then writes its value into target
        /// through target's own setters. Those setters release or reuse target's text entry as
        /// needed. Text is copied into target's sheet rather than shared by index. Kinds outside
        /// the six cases leave target unchanged.
        /// </summary>
        internal void CopyValueTo(ref CalcEngine.EvalState state, ref CellValue2 target)
        {
            this.EnsureCalculated(ref state);
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    {
                        target.SetRawNumber(ref state, this.NumericValue);
                        return;
                    }
                case Worksheet.CellKind.Kind0:
                    {
                        target.ClearNumber(state.workbook);
                        return;
                    }
                case Worksheet.CellKind.Kind2:
                    {
                        target.SetText(target.GetWorksheet(state.workbook), ref this.GetTextArray(state.workbook)[this.GetTextIndex()]);
                        return;
                    }
                case Worksheet.CellKind.Kind5:
                    {
                        target.SetBlank(state.workbook);
                        return;
                    }
                case Worksheet.CellKind.Kind3:
                    {
                        target.SetLogical(state.workbook, this.GetLogical());
                        return;
                    }
                case Worksheet.CellKind.Kind4:
                    {
                        target.SetError(state.workbook, this.GetError());
                        return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// Detaches cellIndex from the cell's slot and clears only the Pending bit; the other flags
        /// stay as they were.
        /// </summary>
        internal void Detach(Workbook workbook, int cellIndex)
        {
            workbook.GetCellSlots()[this.GetSlotIndex()].Detach(cellIndex);
            this.ClearPending();
        }

        /// <summary>
        /// Stores the state's default number using the same rules as SetNumber, so an invalid state
        /// records its error instead of the number.
        /// </summary>
        internal void SetDefaultNumber(ref CalcEngine.EvalState state)
        {
            this.SetNumber(ref state, state.defaultNumber);
        }

        /// <summary>
        /// Stores a computed number. If the state is not valid, the cell becomes Kind4 with the
        /// state's error, and that error is cleared on the state. A nonzero value switches the kind
        /// to Kind1, releasing any text. If Bound is set, the value then passes through the sheet's
        /// binding, which may rewrite it. Zero becomes Kind0, and a cell already Kind0 is left
        /// untouched. Example: writing 0.0 to a Kind1 cell holding 5 leaves Kind0 with NumericValue
        /// 0.
        /// </summary>
        internal void SetNumber(ref CalcEngine.EvalState state, double value)
        {
            if (state.IsValid())
            {
                if (value != 0.0)
                {
                    if (this.GetKind() != Worksheet.CellKind.Kind1)
                    {
                        this.MarkNumeric(state.workbook);
                    }
                    this.NumericValue = value;
                    if ((this.Flags() & CellFlags.Bound) != CellFlags.None)
                    {
                        this.BindItem(state.workbook, state.GetItemIndex());
                        return;
                    }
                }
                else if (this.GetKind() != Worksheet.CellKind.Kind0)
                {
                    this.ClearKind(state.workbook);
                    this.NumericValue = 0.0;
                    return;
                }
            }
            else
            {
                this.SetKind(state.workbook, Worksheet.CellKind.Kind4);
                this.SetError(state.GetError());
                state.ClearError();
            }
        }

        /// <summary>
        /// Applies the same nonzero, zero and Bound rules as SetNumber, but has no validity check.
        /// Any error on the state is neither recorded here nor cleared.
        /// </summary>
        internal void StoreNumber(ref CalcEngine.EvalState state, double value)
        {
            if (value != 0.0)
            {
                if (this.GetKind() != Worksheet.CellKind.Kind1)
                {
                    this.MarkNumeric(state.workbook);
                }
                this.NumericValue = value;
                if ((this.Flags() & CellFlags.Bound) != CellFlags.None)
                {
                    this.BindItem(state.workbook, state.GetItemIndex());
                    return;
                }
            }
            else if (this.GetKind() != Worksheet.CellKind.Kind0)
            {
                this.ClearKind(state.workbook);
                this.NumericValue = 0.0;
            }
        }

        /// <summary>
        /// Range-checks the value before storing it. Magnitudes above double.MaxValue become the
        /// Num error; this includes infinities and NaN, because every comparison with NaN is false.
        /// Magnitudes below the smallest normal double are flushed to zero, and exact zero takes
        /// that same path. Example: 1E-310 is subnormal, so a Kind1 cell becomes Kind0 with 0.0. An
        /// invalid state takes precedence over all of this.
        /// </summary>
        internal void SetCheckedNumber(ref CalcEngine.EvalState state, double value)
        {
            double abs = Math.Abs(value);
            if (state.IsValid())
            {
                if (abs <= 1.7976931348623157E+308)
                {
                    if (abs >= 2.2250738585072014E-308)
                    {
                        if (this.GetKind() != Worksheet.CellKind.Kind1)
                        {
                            this.MarkNumeric(state.workbook);
                        }
                        this.NumericValue = value;
                        if ((this.Flags() & CellFlags.Bound) != CellFlags.None)
                        {
                            this.BindItem(state.workbook, state.GetItemIndex());
                            return;
                        }
                    }
                    else if (this.GetKind() != Worksheet.CellKind.Kind0)
                    {
                        this.ClearKind(state.workbook);
                        this.NumericValue = 0.0;
                        return;
                    }
                }
                else
                {
                    // The out-of-range case stores Num but leaves any error on the state alone.
                    this.SetKind(state.workbook, Worksheet.CellKind.Kind4);
                    this.SetError(SpreadsheetGear.ValueError.Num);
                }
                return;
            }
            // An invalid state stores the state's error and then clears it, as SetNumber does.
            this.SetKind(state.workbook, Worksheet.CellKind.Kind4);
            this.SetError(state.GetError());
            state.ClearError();
        }

        /// <summary>
        /// Stores any value as Kind1, including zero and out-of-range values. Only the Bound path,
        /// through BindItem, can turn a zero result into Kind0.
        /// </summary>
        internal void SetRawNumber(ref CalcEngine.EvalState state, double value)
        {
            if (this.GetKind() != Worksheet.CellKind.Kind1)
            {
                this.MarkNumeric(state.workbook);
            }
            this.NumericValue = value;
            if ((this.Flags() & CellFlags.Bound) != CellFlags.None)
            {
                this.BindItem(state.workbook, state.GetItemIndex());
            }
        }

        /// <summary>
        /// Looks up the binding for the state's item index and this cell's key, and lets it rewrite
        /// NumericValue in place. A result of exactly zero drops the kind code to Kind0 directly.
        /// Every caller shown has already set Kind1, so there is no text entry to release.
        /// </summary>
        internal void BindItem(Workbook workbook, int index)
        {
            this.GetWorksheet(workbook).GetBinding(index, this.GetItemKey(workbook)).Apply(ref this.NumericValue);
            if (this.NumericValue == 0.0)
            {
                this.kindCode = 0;
            }
        }

        /// <summary>
        /// Does nothing when the kind is unchanged. Otherwise it marks the slot changed and, when
        /// leaving Kind2, releases the text entry before writing the new code. The double keeps its
        /// old contents, so a caller that needs a value, such as an error, sets it afterwards.
        /// </summary>
        internal void SetKind(Workbook workbook, Worksheet.CellKind kind)
        {
            if (this.GetKind() == kind)
            {
                return;
            }
            CellStore.CellSlot[] slots = workbook.GetCellSlots();
            slots[this.GetSlotIndex()].MarkChanged();
            if (this.GetKind() == Worksheet.CellKind.Kind2)
            {
                this.ReleaseText(slots[this.GetSlotIndex()].GetWorksheet());
            }
            this.kindCode = (byte)kind;
        }

        private void ReleaseText(Worksheet sheet)
        {
            sheet.texts.Release(this.GetTextIndex());
        }

        /// <summary>
        /// Switches to Kind1 and releases the text entry when leaving Kind2. Unlike SetKind, it
        /// does not mark the slot changed.
        /// </summary>
        internal void MarkNumeric(Workbook workbook)
        {
            if (this.GetKind() == Worksheet.CellKind.Kind2)
            {
                this.ReleaseText(this.GetWorksheet(workbook));
            }
            this.kindCode = 1;
        }

        /// <summary>
        /// Like MarkNumeric but targets Kind0. NumericValue is not reset here, which is why callers
        /// write 0.0 next.
        /// </summary>
        internal void ClearKind(Workbook workbook)
        {
            if (this.GetKind() == Worksheet.CellKind.Kind2)
            {
                this.ReleaseText(this.GetWorksheet(workbook));
            }
            this.kindCode = 0;
        }

        /// <summary>
        /// An empty string makes the cell Kind5 instead of storing a zero-length text entry.
        /// Otherwise EnsureTextCapacity supplies an entry of at least the string's length, and the
        /// characters are assigned into it.
        /// </summary>
        internal void SetText(Workbook workbook, string text)
        {
            int length = text.Length;
            if (length == 0)
            {
                this.SetKind(workbook, Worksheet.CellKind.Kind5);
                return;
            }
            Worksheet sheet = this.GetWorksheet(workbook);
            int index = this.EnsureTextCapacity(sheet, length);
            this.GetTextArray(sheet)[index].Assign(text);
        }

        /// <summary>
        /// A cell that already holds text reuses its own entry, and the storage is replaced only
        /// when its capacity is below length. For example, a 10-character entry is kept for a
        /// 6-character string. Any other kind gets a fresh buffer appended to the sheet's text list
        /// and switches to Kind2, with the new index stored in the double. The slot's style entry
        /// is then marked changed. The returned index is where the caller writes the characters.
        /// </summary>
        internal int EnsureTextCapacity(Worksheet sheet, int length)
        {
            ItemList<TextBuffer> texts = this.GetTextList(sheet);
            int index;
            if (this.GetKind() == Worksheet.CellKind.Kind2)
            {
                index = this.GetTextIndex();
                TextBuffer text = texts.Get(index);
                if (text.GetCapacity() < length)
                {
                    text.SetStorage(TextBuffer.Allocate(length));
                    texts.Set(index, text);
                }
            }
            else
            {
                TextBuffer item = default(TextBuffer);
                item.SetStorage(TextBuffer.Allocate(length));
                index = texts.Add(item);
                this.kindCode = 2;
                this.SetTextIndex(index);
                sheet.GetCellStyles()[this.GetSlotIndex()].MarkChanged();
            }
            return index;
        }

        internal void SetText(Workbook workbook, ref TextBuffer text)
        {
            this.SetText(this.GetWorksheet(workbook), ref text);
        }

        /// <summary>
        /// Buffer overload with the same rule that an empty value becomes Kind5. The workbook
        /// SetKind needs is taken from the sheet.
        /// </summary>
        internal void SetText(Worksheet sheet, ref TextBuffer text)
        {
            int length = text.GetLength();
            if (length == 0)
            {
                this.SetKind(sheet.GetWorkbook(), Worksheet.CellKind.Kind5);
                return;
            }
            int index = this.EnsureTextCapacity(sheet, length);
            this.GetTextArray(sheet)[index].Assign(ref text);
        }

        /// <summary>
        /// Writes zero and releases any text first. A cell that is already Kind0 is left alone.
        /// </summary>
        internal void ClearNumber(Workbook workbook)
        {
            if (this.GetKind() != Worksheet.CellKind.Kind0)
            {
                this.ClearKind(workbook);
                this.NumericValue = 0.0;
            }
        }

        /// <summary>
        /// skipHidden takes precedence. When it is set, only hidden rows are skipped and the
        /// filtered setting is never consulted.
        /// </summary>
        internal bool CanSkip(ref CalcEngine.EvalState state)
        {
            if (state.aggregate.skipHidden)
            {
                return this.GetRowState(state.workbook).IsHidden();
            }
            return state.aggregate.skipFiltered && this.GetRowState(state.workbook).IsFiltered();
        }

        /// <summary>
        /// Feeds one value into the state's aggregate after EnsureCalculated. Kind0 counts as the
        /// number 0, and both text kinds count as one text. Anything not numeric, logical or text
        /// is passed on as an error.
        /// </summary>
        internal void LoadOperand(ref CalcEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    state.aggregate.AddNumber(this.NumericValue);
                    return;
                case Worksheet.CellKind.Kind0:
                    state.aggregate.AddNumber(0.0);
                    return;
                case Worksheet.CellKind.Kind3:
                    state.aggregate.AddLogical();
                    return;
                case Worksheet.CellKind.Kind2:
                case Worksheet.CellKind.Kind5:
                    state.aggregate.AddTexts(1);
                    return;
                default:
                    state.aggregate.AddError(ref state, this.GetError());
                    return;
            }
        }

        /// <summary>
        /// Recalculates, then calls back only for numeric cells, with 0.0 for Kind0. Every other
        /// kind produces no call.
        /// </summary>
        internal void VisitNumber(Workbook workbook, int cellIndex, Action<double> callback)
        {
            this.Recalculate(workbook, cellIndex);
            if (this.GetKind() == Worksheet.CellKind.Kind1)
            {
                callback(this.NumericValue);
                return;
            }
            if (this.GetKind() == Worksheet.CellKind.Kind0)
            {
                callback(0.0);
                return;
            }
        }

        /// <summary>
        /// Hands the current value to the setter after EnsureCalculated and returns the setter's
        /// answer. Kind0 uses the setter's overload that takes no value. Kind5 is passed as an
        /// empty text buffer, so the setter receives text rather than a missing value.
        /// </summary>
        internal bool ApplySetter(ref CalcEngine.EvalState state, ref CalcEngine.ValueSetter setter)
        {
            this.EnsureCalculated(ref state);
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    return setter.Set(ref state, this.NumericValue);
                case Worksheet.CellKind.Kind0:
                    return setter.Set(ref state);
                case Worksheet.CellKind.Kind2:
                    {
                        return setter.Set(ref state, ref this.GetTextArray(state.workbook)[this.GetTextIndex()]);
                    }
                case Worksheet.CellKind.Kind5:
                    {
                        TextBuffer empty = TextBuffer.Empty;
                        return setter.Set(ref state, ref empty);
                    }
                case Worksheet.CellKind.Kind3:
                    return setter.Set(ref state, this.GetLogical());
            }
            return setter.Set(ref state, this.GetError());
        }

        /// <summary>
        /// Same dispatch as the overload above, but without EnsureCalculated, and text is read from
        /// the given sheet instead of being found through the workbook. The value used is whatever
        /// is stored at the moment of the call.
        /// </summary>
        internal bool ApplySetter(ref CalcEngine.EvalState state, Worksheet sheet, ref CalcEngine.ValueSetter setter)
        {
            switch (this.GetKind())
            {
                case Worksheet.CellKind.Kind1:
                    return setter.Set(ref state, this.NumericValue);
                case Worksheet.CellKind.Kind0:
                    return setter.Set(ref state);
                case Worksheet.CellKind.Kind2:
                    {
                        return setter.Set(ref state, ref this.GetTextArray(sheet)[this.GetTextIndex()]);
                    }
                case Worksheet.CellKind.Kind5:
                    {
                        TextBuffer empty = TextBuffer.Empty;
                        return setter.Set(ref state, ref empty);
                    }
                case Worksheet.CellKind.Kind3:
                    return setter.Set(ref state, this.GetLogical());
            }
            return setter.Set(ref state, this.GetError());
        }

        /// <summary>
        /// Adds a Kind1 value to the running sum after EnsureCalculated, and reports Kind0 to the
        /// sum as a blank. An error is recorded on the state; text, logical and Kind5 cells are
        /// ignored.
        /// </summary>
        internal void Accumulate(ref CalcEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            Worksheet.CellKind kind = this.GetKind();
            if (kind == Worksheet.CellKind.Kind1)
            {
                state.sum.Add(this.NumericValue);
                return;
            }
            if (kind == Worksheet.CellKind.Kind0)
            {
                state.sum.AddBlank();
                return;
            }
            if (kind != Worksheet.CellKind.Kind4)
            {
                return;
            }
            state.SetError(this.GetError());
        }

        /// <summary>
        /// Like Accumulate, but also reports whether the cell contributed to the sum. An error cell
        /// records its error and still returns false.
        /// </summary>
        internal bool TryAccumulate(ref CalcEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            Worksheet.CellKind kind = this.GetKind();
            if (kind == Worksheet.CellKind.Kind1)
            {
                state.sum.Add(this.NumericValue);
                return true;
            }
            if (kind == Worksheet.CellKind.Kind0)
            {
                state.sum.AddBlank();
                return true;
            }
            if (kind == Worksheet.CellKind.Kind4)
            {
                state.SetError(this.GetError());
            }
            return false;
        }

        /// <summary>
        /// Like Accumulate but with no EnsureCalculated, so it reads whatever value is currently
        /// stored.
        /// </summary>
        internal void AccumulateStored(ref CalcEngine.EvalState state)
        {
            Worksheet.CellKind kind = this.GetKind();
            if (kind == Worksheet.CellKind.Kind1)
            {
                state.sum.Add(this.NumericValue);
                return;
            }
            if (kind == Worksheet.CellKind.Kind0)
            {
                state.sum.AddBlank();
                return;
            }
            if (kind != Worksheet.CellKind.Kind4)
            {
                return;
            }
            state.SetError(this.GetError());
        }

        /// <summary>
        /// Does nothing when the calc mode is 0, NeverRecalc is set, or calculation is disabled in
        /// the engine's options. Otherwise it begins a calculation if none is running. The cell is
        /// scheduled only when its slot reports dependents at cellIndex or the Locked flag is set.
        /// calculating tells Schedule whether a calculation was already running before this call.
        /// </summary>
        internal void Recalculate(Workbook workbook, int cellIndex)
        {
            if (workbook.GetCalcMode() == 0 || workbook.NeverRecalc)
            {
                return;
            }
            CalcEngine engine = workbook.calcEngine;
            if (!engine.GetSettings().options.calculation.IsEnabled())
            {
                return;
            }
            bool calculating = engine.IsCalculating();
            if (!calculating)
            {
                engine.BeginCalculation();
            }
            CellStore.CellSlot[] slots = workbook.GetCellSlots();
            if (slots[this.GetSlotIndex()].HasDependents(cellIndex) || this.IsLocked())
            {
                engine.Schedule(new CellStore.CellRecordPointer(slots[this.GetSlotIndex()].store, cellIndex), calculating);
            }
        }

        /// <summary>
        /// Compares all four fields. The double is compared with ==, so two NaN values are unequal
        /// and 0.0 equals -0.0. Text cells compare by text index, not by content.
        /// </summary>
        internal bool ValueEquals(ref CellValue2 other)
        {
            return this.itemIndex == other.itemIndex && this.flagBits == other.flagBits && this.NumericValue == other.NumericValue && this.kindCode == other.kindCode;
        }

        /// <summary>
        /// Skips all work while the state is suspended. Otherwise the slot state decides, so a cell
        /// that is already current is not calculated again.
        /// </summary>
        internal void EnsureCalculated(ref CalcEngine.EvalState state)
        {
            if (state.IsSuspended())
            {
                return;
            }
            if (state.GetSlotStates()[this.GetSlotIndex()].NeedsCalculation(ref state))
            {
                this.Calculate(ref state);
            }
        }

        /// <summary>
        /// Resolves the cell's store through itemIndex in the workbook's slot array.
        /// </summary>
        internal CellStore GetCellData(Workbook workbook)
        {
            return workbook.GetCellSlots()[this.itemIndex].store;
        }

        private void CalculateCell(ref CalcEngine.EvalState state)
        {
            state.calculator.Calculate(this.GetCellData(state.workbook), ref state.context);
        }

        [Conditional("DEBUG")]
        private void AssertState(ref CalcEngine.EvalState state)
        {
        }

        /// <summary>
        /// Runs the calculator on the cell's store, then lets the state complete this record. The
        /// record is passed by reference, so Complete works on the record itself rather than a
        /// copy.
        /// </summary>
        internal void Calculate(ref CalcEngine.EvalState state)
        {
            this.CalculateCell(ref state);
            state.Complete(ref this);
        }

        /// <summary>
        /// Performs the same two steps as Calculate, with the calculator call written inline.
        /// </summary>
        internal void CalculateNow(ref CalcEngine.EvalState state)
        {
            state.calculator.Calculate(this.GetCellData(state.workbook), ref state.context);
            state.Complete(ref this);
        }

        internal bool NeedsCalculation(ref CalcEngine.EvalState state)
        {
            return state.GetSlotStates()[this.GetSlotIndex()].NeedsCalculation(ref state);
        }

        internal Worksheet.CellKind GetKind()
        {
            return (Worksheet.CellKind)this.kindCode;
        }

        private CellFlags Flags()
        {
            return (CellFlags)this.flagBits;
        }

        private void SetFlags(CellFlags flags)
        {
            this.flagBits = (byte)flags;
        }

        /// <summary>
        /// The Locked bit makes Clear take the cell off the schedule and makes Recalculate schedule
        /// the cell even when its slot has no dependents.
        /// </summary>
        internal bool IsLocked()
        {
            return (this.Flags() & CellFlags.LockedFlag) != CellFlags.None;
        }

        internal void SetLocked()
        {
            this.SetFlags(this.Flags() | CellFlags.LockedFlag);
        }

        internal void ClearLocked()
        {
            this.SetFlags(this.Flags() & ~CellFlags.LockedFlag);
        }

        internal Worksheet GetWorksheet(Workbook workbook)
        {
            return workbook.GetCellSlots()[this.itemIndex].GetWorksheet();
        }

        private TextContext GetTextContext(Workbook workbook)
        {
            return workbook.GetCellSlots()[this.itemIndex].GetTextContext();
        }

        /// <summary>
        /// Error and logical values share the double. An error is stored as its enum value
        /// converted to a double, and a logical is stored as 1.0 or 0.0 and read back as nonzero.
        /// </summary>
        private SpreadsheetGear.ValueError GetStoredError()
        {
            return (SpreadsheetGear.ValueError)this.NumericValue;
        }

        private void SetError(SpreadsheetGear.ValueError error)
        {
            this.NumericValue = (double)((int)error);
        }

        private bool GetStoredLogical()
        {
            return this.NumericValue != 0.0;
        }

        private void SetLogical(bool value)
        {
            this.NumericValue = (value ? 1.0 : 0.0);
        }

        /// <summary>
        /// A number adds to both the sum and the count, while Kind0 adds to the count only. An
        /// error is recorded on the state and not counted, and other kinds are ignored. There is no
        /// EnsureCalculated here, so the stored value is used.
        /// </summary>
        internal void Count(ref CalcEngine.EvalState state, ref CalcEngine.CellCounter counter)
        {
            Worksheet.CellKind kind = this.GetKind();
            if (kind == Worksheet.CellKind.Kind1)
            {
                state.sum.Add(this.NumericValue);
                counter.count += 1.0;
                return;
            }
            if (kind == Worksheet.CellKind.Kind0)
            {
                counter.count += 1.0;
                return;
            }
            if (kind != Worksheet.CellKind.Kind4)
            {
                return;
            }
            state.SetError(this.GetError());
        }

        /// <summary>
        /// The text index lives in the double. The conversion back is exact for any int index
        /// written by SetTextIndex.
        /// </summary>
        private int GetTextIndex()
        {
            return (int)this.NumericValue;
        }

        private void SetTextIndex(int index)
        {
            this.NumericValue = (double)index;
        }

        private bool IsPending()
        {
            return (this.Flags() & CellFlags.Pending) != CellFlags.None;
        }
    }

    [DefaultMember("Item")]
    internal partial class MergeAreaIndex : IComparer<global::CellRange>
    {
        /// <summary>
        /// Sheet that owns the areas. It is used to build result ranges and, in ExpandToAdjacent,
        /// to check whether an area's top-left cell holds a value.
        /// </summary>
        private Worksheet owner;

        /// <summary>
        /// Gap buffer of areas. items is the physical array, gapStart and gapLength mark an unused
        /// run inside it, and Next steps over that run. The scans below stop at the first area
        /// whose first row is past their range, so first rows must not decrease along the items.
        /// </summary>
        private MergedAreaList<global::CellRange> areas;

        /// <summary>
        /// Largest row count of any area added through Append or Insert; removals and shifts here
        /// never lower it. Scans start at first row top - baseRow + 1, so a tall area that begins
        /// above top is still tested. Example: with baseRow 4 and top 20 the scan starts at row 17,
        /// which reaches an area spanning rows 17 to 20.
        /// </summary>
        private int baseRow;

        /// <summary>
        /// Increased once for every area appended, inserted, removed by RemoveIntersecting, or
        /// shifted or dropped by Shift. GetMatchCount exposes the total.
        /// </summary>
        private int matchCount;

        internal MergeAreaIndex(Worksheet sheet)
        {
            this.owner = sheet;
            this.areas.Initialize();
        }

        internal global::CellRange GetArea(int index)
        {
            return this.areas.Get(index);
        }

        internal int GetMatchCount()
        {
            return this.matchCount;
        }

        internal int GetCount()
        {
            return this.areas.GetCount();
        }

        internal void Reserve(int capacity)
        {
            this.areas.Reserve(capacity);
        }

        /// <summary>
        /// Adds the area at the end without the ordered search that Insert uses, so the list stays
        /// ordered only if areas arrive in CompareTo order. It still updates baseRow and
        /// matchCount.
        /// </summary>
        internal void Append(global::CellRange area)
        {
            this.matchCount++;
            if (area.GetRowCount() > this.baseRow)
            {
                this.baseRow = area.GetRowCount();
            }
            this.areas.Add(area);
        }

        /// <summary>
        /// Classifies a rectangle against the merged areas. It throws if any intersecting area
        /// extends outside the rectangle. An area equal to the rectangle returns Exact and Merged
        /// at once. Otherwise the result is Merged if some area lies inside, and None if no area
        /// meets the rectangle.
        /// </summary>
        internal Worksheet.CopyFlags GetCopyFlags(int top, int left, int bottom, int right)
        {
            Worksheet.CopyFlags result = Worksheet.CopyFlags.None;
            if (this.GetCount() != 0)
            {
                global::CellRange[] items = this.areas.items;
                for (int index = this.FindFirstIndex(top - this.baseRow + 1); index < items.Length; index = this.areas.Next(index))
                {
                    if (items[index].GetFirstRow() > bottom)
                    {
                        break;
                    }
                    if (items[index].Intersects(top, left, bottom, right))
                    {
                        if (!items[index].IsWithin(top, left, bottom, right))
                        {
                            throw new InvalidOperationException("Operation is not valid for a partial merged cell.");
                        }
                        if (items[index].IsSame(top, left, bottom, right))
                        {
                            return Worksheet.CopyFlags.Exact | Worksheet.CopyFlags.Merged;
                        }
                        result = Worksheet.CopyFlags.Merged;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Grows the bounds to cover every area. It walks the physical items on both sides of the
        /// gap directly, without Next.
        /// </summary>
        internal void ExpandToAll(ref int top, ref int left, ref int bottom, ref int right)
        {
            global::CellRange[] items = this.areas.items;
            int index = 0;
            while (index < this.areas.gapStart)
            {
                items[index].Union(ref top, ref left, ref bottom, ref right);
                index++;
            }
            index += this.areas.gapLength;
            while (index < items.Length)
            {
                items[index].Union(ref top, ref left, ref bottom, ref right);
                index++;
            }
        }

        /// <summary>
        /// Adds each area that intersects range to result, creating result on first use, so it
        /// stays null when nothing matches. With skipExisting set, an area is skipped if it meets
        /// any area already in result.
        /// </summary>
        internal void CollectIntersecting(ref MergeAreaIndex result, global::CellRange range, bool skipExisting)
        {
            if (this.GetCount() != 0)
            {
                global::CellRange[] items = this.areas.items;
                for (int index = this.FindFirstIndex(range.GetFirstRow() - this.baseRow + 1); index < items.Length; index = this.areas.Next(index))
                {
                    if (items[index].GetFirstRow() > range.GetLastRow())
                    {
                        break;
                    }
                    if (items[index].Intersects(range.GetFirstRow(), range.GetFirstColumn(), range.GetLastRow(), range.GetLastColumn()))
                    {
                        if (result == null)
                        {
                            result = new MergeAreaIndex(this.owner);
                        }
                        if (!skipExisting || !result.Intersects(items[index].GetFirstRow(), items[index].GetFirstColumn(), items[index].GetLastRow(), items[index].GetLastColumn()))
                        {
                            result.Insert(items[index]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes one forward pass, unioning each intersecting area into the bounds. Because the
        /// bounds grow during the pass, later areas are tested against the enlarged rectangle.
        /// range is rewritten, and true returned, only when the bounds actually changed.
        /// </summary>
        internal bool ExpandRange(ref global::CellRange range)
        {
            bool result = false;
            if (this.GetCount() != 0)
            {
                global::CellRange[] items = this.areas.items;
                int index = this.FindFirstIndex(range.GetFirstRow() - this.baseRow + 1);
                int top = range.GetFirstRow();
                int left = range.GetFirstColumn();
                int bottom = range.GetLastRow();
                int right = range.GetLastColumn();
                while (index < items.Length)
                {
                    if (items[index].GetFirstRow() > bottom)
                    {
                        break;
                    }
                    if (items[index].Intersects(top, left, bottom, right))
                    {
                        items[index].Union(ref top, ref left, ref bottom, ref right);
                    }
                    index = this.areas.Next(index);
                }
                if (!range.IsSame(top, left, bottom, right))
                {
                    range.Set(top, left, bottom, right);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Also unions areas that merely touch the bounds, meaning within one row or column, but
        /// only when the owner reports a value at that area's top-left cell.
        /// </summary>
        internal void ExpandToAdjacent(ref int top, ref int left, ref int bottom, ref int right)
        {
            if (this.GetCount() == 0)
            {
                return;
            }
            global::CellRange[] items = this.areas.items;
            for (int index = this.FindFirstIndex(top - this.baseRow + 1); index < items.Length; index = this.areas.Next(index))
            {
                // The scan stops only past bottom + 1. Example: with bottom 10, an area starting
                // at row 11 is still considered, and one starting at row 12 ends the scan.
                if (items[index].GetFirstRow() - 1 > bottom)
                {
                    break;
                }
                if (items[index].GetLastRow() + 1 >= top && items[index].GetFirstColumn() - 1 <= right && items[index].GetLastColumn() + 1 >= left && this.owner.HasCellValue(items[index].GetFirstRow(), items[index].GetFirstColumn()))
                {
                    items[index].Union(ref top, ref left, ref bottom, ref right);
                }
            }
        }

        /// <summary>
        /// Returns true when no area overlaps range. Otherwise it returns whether the first
        /// overlapping area found lies entirely within range; later areas are not examined.
        /// </summary>
        internal bool ContainsWholeAreas(global::CellRange range)
        {
            if (this.GetCount() == 0)
            {
                return true;
            }
            global::CellRange[] items = this.areas.items;
            for (int index = this.FindFirstIndex(range.GetFirstRow() - 1); index < items.Length; index = this.areas.Next(index))
            {
                if (items[index].GetFirstRow() > range.GetLastRow())
                {
                    break;
                }
                if (items[index].Overlaps(range))
                {
                    return items[index].IsWithin(range);
                }
            }
            return true;
        }

        internal bool IsMerged(int row, int column)
        {
            return this.IndexOf(row, column) >= 0;
        }

        /// <summary>
        /// True only when the cell lies in an area covering more than one cell.
        /// </summary>
        internal bool IsMultiCellMerged(int row, int column)
        {
            int index = this.IndexOf(row, column);
            return index >= 0 && this.areas.items[index].GetCellCount() != 1;
        }

        internal bool ContainsMultiCellMerge(int top, int left, int bottom, int right)
        {
            if (this.GetCount() != 0)
            {
                global::CellRange[] items = this.areas.items;
                for (int index = this.FindFirstIndex(top - this.baseRow + 1); index < items.Length; index = this.areas.Next(index))
                {
                    if (items[index].GetFirstRow() > bottom)
                    {
                        break;
                    }
                    if (items[index].Intersects(top, left, bottom, right) && items[index].GetCellCount() != 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True for a merged cell other than its area's top-left corner.
        /// </summary>
        internal bool IsInsideMergeNotTopLeft(int row, int column)
        {
            int index = this.IndexOf(row, column);
            return index >= 0 && (this.areas.items[index].GetFirstRow() != row || this.areas.items[index].GetFirstColumn() != column);
        }

        internal bool Intersects(int top, int left, int bottom, int right)
        {
            if (this.GetCount() != 0)
            {
                global::CellRange[] items = this.areas.items;
                for (int index = this.FindFirstIndex(top - this.baseRow + 1); index < items.Length; index = this.areas.Next(index))
                {
                    if (items[index].GetFirstRow() > bottom)
                    {
                        break;
                    }
                    if (items[index].Intersects(top, left, bottom, right))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the given range unchanged when its first cell is not merged. Otherwise it wraps
        /// the whole area as a new range on the owner.
        /// </summary>
        internal SpreadsheetGear.IRange GetMergeArea(SpreadsheetGear.IRange range)
        {
            int index = this.IndexOf(range.Row, range.Column);
            if (index < 0)
            {
                return range;
            }
            SpreadsheetGear.IRange result = new Worksheet.CellRange(this.owner, this.areas.items[index]);
            return result;
        }

        internal bool TryGetArea(int row, int column, ref global::CellRange area)
        {
            int index = this.IndexOf(row, column);
            if (index >= 0)
            {
                area = this.areas.items[index];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the physical index of the first area in scan order that contains the cell, or
        /// -1. The scan starts baseRow - 1 rows above the cell and stops once first rows pass it.
        /// </summary>
        internal int IndexOf(int row, int column)
        {
            if (this.GetCount() != 0)
            {
                global::CellRange[] items = this.areas.items;
                for (int index = this.FindFirstIndex(row - this.baseRow + 1); index < items.Length; index = this.areas.Next(index))
                {
                    if (items[index].GetFirstRow() > row)
                    {
                        break;
                    }
                    if (items[index].GetLastRow() >= row && items[index].GetLastColumn() >= column && items[index].GetFirstColumn() <= column)
                    {
                        return index;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Binary search over physical positions for the first area whose first row is at least
        /// row; it returns items.Length when there is none. The segment before the gap is searched
        /// if its last item starts at or below row, and otherwise the segment after the gap. An
        /// empty later segment ends the search at once.
        /// </summary>
        private int FindFirstIndex(int row)
        {
            global::CellRange[] items = this.areas.items;
            int low = 0;
            int high = this.areas.gapStart - 1;
            if (high < 0 || items[high].GetFirstRow() < row)
            {
                low = this.areas.gapStart + this.areas.gapLength;
                high = items.Length - 1;
                if (low > high)
                {
                    return items.Length;
                }
            }
            int middle;
            while (true)
            {
                middle = low + high >> 1;
                if (items[middle].GetFirstRow() > row)
                {
                    high = middle - 1;
                    if (high >= low)
                    {
                        continue;
                    }
                    return middle;
                }
                if (items[middle].GetFirstRow() < row)
                {
                    low = middle + 1;
                    if (low <= high)
                    {
                        continue;
                    }
                    // When every item up to middle starts above row, the answer is the next
                    // physical item, and Next skips over the gap.
                    return this.areas.Next(middle);
                }
                // On an equal first row, the search keeps moving left while the previous item has
                // the same first row, so the first of a run is returned.
                if (middle <= low || items[middle - 1].GetFirstRow() != row)
                {
                    break;
                }
                high = middle - 1;
            }
            return middle;
        }

        /// <summary>
        /// Finds the insertion point with an upper-bound binary search on CompareTo, so an area
        /// equal to existing ones goes after them. It updates baseRow and matchCount as Append
        /// does.
        /// </summary>
        internal void Insert(global::CellRange area)
        {
            this.matchCount++;
            if (area.GetRowCount() > this.baseRow)
            {
                this.baseRow = area.GetRowCount();
            }
            int low = 0;
            int high = this.GetCount() - 1;
            while (low <= high)
            {
                int middle = low + high >> 1;
                if (area.CompareTo(this.areas.Get(middle)) < 0)
                {
                    high = middle - 1;
                }
                else
                {
                    low = middle + 1;
                }
            }
            this.areas.Insert(low, ref area);
        }

        /// <summary>
        /// Starts from top - baseRow + 1, so areas whose first row is above top but which reach
        /// into the range are tested too.
        /// </summary>
        internal void RemoveIntersecting(int top, int left, int bottom, int right)
        {
            if (this.GetCount() == 0)
            {
                return;
            }
            global::CellRange[] items = this.areas.items;
            int index = this.FindFirstIndex(top - this.baseRow + 1);
            while (index < items.Length && items[index].GetFirstRow() <= bottom)
            {
                if (items[index].Intersects(top, left, bottom, right))
                {
                    // Removal may move the gap, so the loop keeps the logical position and maps it
                    // back to a physical index. After the removal, that logical index names the
                    // item that followed the removed one.
                    int logicalIndex = this.areas.ToLogicalIndex(index);
                    this.areas.RemoveRange(logicalIndex, 1);
                    this.matchCount++;
                    index = this.areas.ToPhysicalIndex(logicalIndex);
                }
                else
                {
                    index = this.areas.Next(index);
                }
            }
        }

        /// <summary>
        /// Copies areas lying wholly inside the source rectangle and repeats them across the target
        /// rectangle as tiles the size of the source. Areas only partly inside the source are not
        /// copied. Each copy goes through Insert, which keeps the order.
        /// </summary>
        internal void CopyFrom(MergeAreaIndex source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight)
        {
            if (source.GetCount() == 0)
            {
                return;
            }
            global::CellRange[] items = source.areas.items;
            int index = source.FindFirstIndex(sourceTop - source.baseRow + 1);
            if (index >= items.Length)
            {
                return;
            }
            Buffer<global::CellRange> buffer;
            buffer = default(Buffer<global::CellRange>);
            buffer.Initialize();
            while (items[index].GetFirstRow() <= sourceBottom)
            {
                if (items[index].IsWithin(sourceTop, sourceLeft, sourceBottom, sourceRight))
                {
                    buffer.Add(items[index]);
                }
                index = source.areas.Next(index);
                if (index >= items.Length)
                {
                    break;
                }
            }
            if (buffer.GetCount() == 0)
            {
                return;
            }
            global::CellRange[] found = buffer.GetItems();
            // Tiles step by the source height and width. Example: with source rows 1 to 2 and
            // target rows 10 to 15, copies start at rows 10, 12 and 14, with row offsets 9, 11 and
            // 13.
            for (int row = targetTop; row <= targetBottom; row += sourceBottom - sourceTop + 1)
            {
                for (int column = targetLeft; column <= targetRight; column += sourceRight - sourceLeft + 1)
                {
                    for (int k = 0; k < buffer.GetCount(); k++)
                    {
                        global::CellRange area = found[k];
                        area.Offset(row - sourceTop, column - sourceLeft);
                        this.Insert(area);
                    }
                }
            }
        }

        /// <summary>
        /// Moves every area that intersects the rectangle by the given offsets. An area whose moved
        /// last row falls above top, or whose moved last column falls left of left, is removed
        /// instead. Both outcomes count in matchCount.
        /// </summary>
        internal void Shift(int top, int left, int bottom, int right, int rowOffset, int columnOffset)
        {
            if (this.GetCount() == 0)
            {
                return;
            }
            global::CellRange[] items = this.areas.items;
            int index = this.FindFirstIndex(top - this.baseRow + 1);
            while (index < items.Length)
            {
                global::CellRange area = items[index];
                if (area.Intersects(top, left, bottom, right))
                {
                    this.matchCount++;
                    int lastRow = area.GetLastRow() + rowOffset;
                    int lastColumn = area.GetLastColumn() + columnOffset;
                    // Example: with top 5 and rowOffset -4, an area ending at row 8 would end at
                    // row 4, which is above top, so it is removed.
                    if (lastRow >= top && lastColumn >= left)
                    {
                        items[index].Set(area.GetFirstRow() + rowOffset, area.GetFirstColumn() + columnOffset, lastRow, lastColumn);
                    }
                    else
                    {
                        int logicalIndex = this.areas.ToLogicalIndex(index);
                        this.areas.RemoveRange(logicalIndex, 1);
                        index = this.areas.ToPhysicalIndex(logicalIndex);
                        continue;
                    }
                }
                index = this.areas.Next(index);
            }
        }
    }
}
