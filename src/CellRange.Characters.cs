/*
 * Gives character-level access to one cell's rich text, and font and fill views over a range whose
 * values are cached and refreshed from the cells. CharacterRange reads and replaces a span of the
 * text at the range's Row and Column, and moves the string's font runs so they stay on the same
 * characters. FontRunEditor walks the runs under a span: BeginEdit hands out an editable font
 * copy, ApplyEditedFont splices it in, and MoveNext advances, committing once the span's end is
 * passed. CharactersFont loads the first font under its owner and merges the rest, clearing a
 * Defined flag wherever fonts disagree; the owner's EnsureCurrent rebuilds it when the worksheet's
 * cachedHash stamp changes. Its setters and Interior2's setters rewrite each affected font or fill
 * and then raise a Format change.
 */
using System;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class CellRange : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
    {
        /// <summary>
        /// Base of a range's format view and of its character spans: the range they stand for, and
        /// the refresh of the values they cache from its cells.
        /// </summary>
        internal abstract class RangeBase
        {
            /// <summary>
            /// Returns the range whose cells back the cached values; CharacterRange returns the
            /// range it was constructed with.
            /// </summary>
            internal abstract Worksheet.CellRange GetRange();

            /// <summary>
            /// Rebuilds cached values when they may be stale. CharactersFont calls this on its
            /// owner before every property read, so an override must leave the font fields matching
            /// the cells.
            /// </summary>
            internal abstract void EnsureCurrent();
        }

        internal sealed partial class CellFormatAccess : Worksheet.CellRange.RangeBase
        {
            internal sealed partial class CharacterRange : Worksheet.CellRange.RangeBase, SpreadsheetGear.ICharacters
            {
                /// <summary>
                /// Range given to the constructor. Its Row and Column pick the cell whose string is
                /// read and written, and it also supplies the worksheet, the workbook set, access
                /// checks and change notification.
                /// </summary>
                private readonly Worksheet.CellRange dbw;

                /// <summary>
                /// Font view returned by Font; EnsureCurrent fills its fields from the fonts that
                /// lie under this span.
                /// </summary>
                private readonly Worksheet.CellRange.CellFormatAccess.CharactersFont dbx;

                /// <summary>
                /// Zero-based start offset of the span. It may lie past the end of the string, in
                /// which case Count is 0 and Text reads as empty.
                /// </summary>
                private readonly int dby;

                /// <summary>
                /// Requested span length; readers clamp it to the characters left after the start,
                /// so a length running past the end covers only the characters that exist.
                /// </summary>
                private readonly int dbz;

                /// <summary>
                /// Worksheet cachedHash value seen at the last full EnsureCurrent; when the current
                /// value differs, dbx is rebuilt.
                /// </summary>
                private long stamp;

                public SpreadsheetGear.IWorkbookSet WorkbookSet => dbw.GetWorkbookSet();

                /// <summary>
                /// Number of the span's characters that exist in the string. For a 10-character
                /// string, start 7 and length 5, this gives min(5, 10 - 7) = 3. A start at or past
                /// the end, a hidden formula on a protected sheet, or a non-text cell all give 0
                /// and do not throw.
                /// </summary>
                public int Count
                {
                    get
                    {
                        // Runs the range's CheckAccess before any cell data is read.
                        EnsureValid();
                        if (!IsHidden())
                        {
                            int stringIndex = GetStringIndex();
                            if (stringIndex != -1)
                            {
                                // The string index selects a bucket in the sheet's
                                // SharedStringTable, and GetLocalIndex selects the record within
                                // it; the record's GetLength also needs that bucket.
                                SharedStringTable.StringBucket bucket = dbw.worksheet.ckc[stringIndex];
                                int length = bucket.Records[SharedStringTable.GetLocalIndex(stringIndex)].GetLength(bucket);
                                if (dby < length)
                                {
                                    return System.Math.Min(dbz, length - dby);
                                }
                            }
                        }
                        return 0;
                    }
                }

                /// <summary>
                /// Returns the same CharactersFont instance on every read; its values refresh
                /// lazily when one of its properties is read.
                /// </summary>
                public SpreadsheetGear.IFont Font => dbx;

                public string Text
                {
                    get
                    {
                        EnsureValid();
                        // When contents are protected and the cell's formula is hidden, the span
                        // reads as empty text, even for a non-text cell, instead of throwing.
                        if (!IsHidden())
                        {
                            int stringIndex = GetStringIndex();
                            // Unlike Count, which returns 0 here, reading Text from a cell with no
                            // string index throws.
                            if (stringIndex == -1)
                            {
                                throw new System.InvalidOperationException("Cell must be a text cell.");
                            }
                            // The substring below is cut from the workbook set's shared
                            // addressBuffer as this call leaves it, so the length and substring
                            // are read from it straight after.
                            dbw.worksheet.ckc.AddDependencies(stringIndex, ref dbw.GetWorkbookSet().addressBuffer);
                            int length = dbw.GetWorkbookSet().addressBuffer.CharCount();
                            // A start at or past the end gives an empty string. Otherwise the span
                            // is clamped: length 10, start 8 and span 5 give the two characters at
                            // offsets 8 and 9.
                            if (dby < length)
                            {
                                return dbw.GetWorkbookSet().addressBuffer.Substring(dby, System.Math.Min(dbz, length - dby));
                            }
                        }
                        return "";
                    }
                    set
                    {
                        EnsureValid();
                        // PrepareChange runs with SheetProtectionFlags.None before the null and
                        // text-cell checks, so it has already been called when a non-text cell is
                        // rejected.
                        dbw.PrepareChange(false, false, false, true, SheetProtectionFlags.None);
                        // A null value is treated as empty text, so assigning null removes the
                        // span's characters.
                        if (value == null)
                        {
                            value = "";
                        }
                        int stringIndex = GetStringIndex();
                        if (stringIndex == -1)
                        {
                            // Same condition as the getter's text-cell check, thrown here without
                            // a message.
                            throw new System.InvalidOperationException();
                        }
                        // The current string is copied into the shared scratch buffer because the
                        // new text is assembled elsewhere from pieces of it. runs receives the
                        // string's font runs, or null when the record has none.
                        EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
                        SharedStringTable table = dbw.worksheet.ckc;
                        SharedStringTable.StringBucket bucket = table[stringIndex];
                        int slot = SharedStringTable.GetLocalIndex(stringIndex);
                        bucket.Records[slot].CopyTo(bucket, ref buffer);
                        EscapedNameBuffer.NameEntry[] runs = bucket.Records[slot].GetEntries(table, stringIndex);
                        // Clamping keeps the edit inside the string. With a 5-character string,
                        // start 8 and length 3 give start 5 and removed 0, so the value is
                        // appended at the end.
                        int start = System.Math.Min(dby, buffer.CharCount());
                        int removed = System.Math.Min(dbz, buffer.CharCount() - start);
                        int inserted = value.Length;
                        関.쟐(buffer.CharCount() - removed + inserted);
                        // The new text is built in the addressBuffer of this object: the prefix
                        // [0, start), then value, then every character from start + removed to the
                        // old end.
                        꼖 workbookSet = dbw.worksheet.ckb;
                        workbookSet.addressBuffer.SetText(ref buffer, 0, start);
                        workbookSet.addressBuffer.식(value);
                        workbookSet.addressBuffer.AppendText(ref buffer, start + removed, buffer.CharCount() - (start + removed));
                        // When the length does not change, every run position still fits the new
                        // text, so the original runs and their count are passed on unchanged.
                        int runCount = 0;
                        if (runs != null)
                        {
                            runCount = runs.Length;
                            if (inserted != removed)
                            {
                                // Runs before start keep their positions. The first run at or
                                // after start triggers a rebuild of that run and all later ones
                                // into adjusted, after which the for loop exits through the break.
                                for (int i = 0; i < runs.Length; i++)
                                {
                                    if (runs[i].GetPosition() >= start)
                                    {
                                        // adjusted is sized for the original count because runs
                                        // are only kept, shifted or dropped, never added. runCount
                                        // tells SetRichText how many entries are used.
                                        EscapedNameBuffer.NameEntry[] adjusted = new EscapedNameBuffer.NameEntry[runs.Length];
                                        global::ArrayUtil.Copy(runs, adjusted, i);
                                        int count = i;
                                        do
                                        {
                                            EscapedNameBuffer.NameEntry run = runs[i];
                                            // A run starting inside the replaced characters is
                                            // kept only if its start still falls inside the
                                            // inserted text; otherwise the characters it began on
                                            // are gone and the run is dropped.
                                            if (run.GetPosition() < start + removed)
                                            {
                                                if (run.GetPosition() < start + inserted)
                                                {
                                                    adjusted[count++] = new EscapedNameBuffer.NameEntry(run.GetPosition(), run.GetFont());
                                                }
                                            }
                                            else
                                            {
                                                // Runs after the replaced part move by inserted
                                                // minus removed. Replacing the first 6 characters of
                                                // "Hello World" with "Hi " moves a run at 6 to 3,
                                                // and it then starts on "World" in "Hi World".
                                                int shifted = run.GetPosition() - (removed - inserted);
                                                // A run that would move to offset 0 is not stored as
                                                // a run. For example, deleting the first 6
                                                // characters moves a run at 6 to 0. Its font is set
                                                // on the cursor's current cell format instead, but
                                                // only when it is a different instance from that
                                                // cell's font.
                                                if (shifted != 0)
                                                {
                                                    adjusted[count++] = new EscapedNameBuffer.NameEntry(shifted, run.GetFont());
                                                }
                                                else
                                                {
                                                    Worksheet.CellRange.CellCursor cursor = new Worksheet.CellRange.CellCursor(GetRange(), false);
                                                    if (!object.ReferenceEquals(cursor.GetCurrentCell().Font(), run.GetFont()))
                                                    {
                                                        cursor.GetEditableCell().SetFont(run.GetFont());
                                                        cursor.GetCellCache().SetApplyFont(true);
                                                        cursor.MoveNext();
                                                    }
                                                }
                                            }
                                            i++;
                                        }
                                        while (i < runs.Length);
                                        // From here on only the first count entries of adjusted
                                        // hold runs.
                                        runs = adjusted;
                                        runCount = count;
                                        break;
                                    }
                                }
                            }
                        }
                        // The worksheet receives the new text with runs and runCount, and then a
                        // Data change is raised on the range.
                        SetRichText(ref workbookSet.addressBuffer, runs, runCount);
                        dbw.OnChanged(RangeChangeKind.Data);
                    }
                }

                /// <summary>
                /// Clears the span through the Text setter; characters before and after it stay,
                /// and runs after it shift left.
                /// </summary>
                public void Delete()
                {
                    Text = "";
                }

                /// <summary>
                /// Goes through the Text setter, so text replaces the span's current characters;
                /// with a zero-length span it is inserted at the start offset.
                /// </summary>
                public void Insert(string text)
                {
                    Text = text;
                }

                /// <summary>
                /// Stores the range and the span as given, without validating them; the font view
                /// is created once here with this span as its owner.
                /// </summary>
                internal CharacterRange(Worksheet.CellRange range, int start, int length)
                {
                    dbw = range;
                    dby = start;
                    dbz = length;
                    dbx = new Worksheet.CellRange.CellFormatAccess.CharactersFont(this);
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal int GetStringIndex()
                {
                    CellColumn column = ((CellTable)dbw.worksheet).GetColumn(dbw.Column);
                    int segmentIndex = column.FindSegmentIndex(dbw.Row);
                    CellColumn.Segment segment = column.Segments.Storage[segmentIndex];
                    if (segment.Kind == CellColumn.CellKind.Text)
                    {
                        int offset = dbw.Row - segment.FirstIndex;
                        // A row beyond the segment's length has no stored value there, so it
                        // counts as non-text.
                        if (offset < segment.Length)
                        {
                            return column.IntValues.Items[segment.DataOffset + offset];
                        }
                    }
                    return -1;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override Worksheet.CellRange GetRange()
                {
                    return dbw;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal int GetStart()
                {
                    return dby;
                }

                /// <summary>
                /// Rebuilds dbx from the fonts under the span only when the sheet's cachedHash
                /// differs from the stored stamp. The first font found is loaded and later ones are
                /// merged, so each Defined flag ends up true only where all those fonts agree.
                /// </summary>
                internal override void EnsureCurrent()
                {
                    Worksheet sheet = dbw.worksheet;
                    if (stamp == sheet.cachedHash())
                    {
                        return;
                    }
                    // A hidden formula on a protected sheet is treated as having no runs, so the
                    // view then shows only the cell's own font.
                    EscapedNameBuffer.NameEntry[] runs = (IsHidden() ? null : sheet.GetNameEntries(dbw.Row, dbw.Column));
                    bool loaded = false;
                    // The cell font applies when there are no runs, or when the span starts before
                    // the first run so that some of its characters fall under no run.
                    if (runs == null || dby < runs[0].GetPosition())
                    {
                        dbx.Load(sheet.GetFont(dbw.Row, dbw.Column));
                        loaded = true;
                    }
                    if (runs != null)
                    {
                        for (int i = 0; i < runs.Length; i++)
                        {
                            // A run starting at or after the span's end cannot reach into the
                            // span, so the scan stops at it.
                            if (dby + dbz <= runs[i].GetPosition())
                            {
                                break;
                            }
                            // A run overlaps the span when it is the last run or the next run
                            // starts after the span's start. Example: runs at 0 (A) and 5 (B) with
                            // span start 3 and length 4: A is loaded, then B is merged.
                            if (i + 1 == runs.Length || dby < runs[i + 1].GetPosition())
                            {
                                FontRecord font = runs[i].GetFont();
                                if (loaded)
                                {
                                    dbx.Merge(font);
                                    continue;
                                }
                                dbx.Load(font);
                                loaded = true;
                            }
                        }
                    }
                    // The stamp is stored after the rebuild, so the cached values and the stamp
                    // describe the same state.
                    stamp = sheet.cachedHash();
                }

                /// <summary>
                /// Count and Text call this first; Font and WorkbookSet do not.
                /// </summary>
                internal void EnsureValid()
                {
                    dbw.CheckAccess();
                }

                /// <summary>
                /// Writes text and the first runCount entries of runs to the cell at the range's
                /// Row and Column. Both the Text setter and FontRunEditor.Commit finish through
                /// here.
                /// </summary>
                internal void SetRichText(ref EscapedNameBuffer text, EscapedNameBuffer.NameEntry[] runs, int runCount)
                {
                    dbw.worksheet.SetRichText(dbw.Row, dbw.Column, ref text, runs, runCount);
                }

                [System.Runtime.CompilerServices.SpecialName]
                private bool IsHidden()
                {
                    if (!dbw.worksheet.GetProtectContents())
                    {
                        return false;
                    }
                    return dbw.FormulaHidden;
                }

                /// <summary>
                /// Walks the font runs under a span so a caller can change the font run by run.
                /// BeginEdit returns an editable copy of the current font, ApplyEditedFont splices
                /// it into the run list, and MoveNext steps to the next run, committing once it
                /// passes the end. Each entry in an array this editor owns holds a reference on its
                /// font. Because this is a struct, a copy duplicates all this state, so it should
                /// be used through one variable.
                /// </summary>
                internal struct FontRunEditor
                {
                    /// <summary>
                    /// Shared string index of the cell, or -1 for a non-text cell, in which case no
                    /// runs are read.
                    /// </summary>
                    private int stringIndex;
                    private Worksheet.CellRange.CellFormatAccess.CharacterRange owner;
                    /// <summary>
                    /// Offset where the part now being edited begins; it starts at the span's start
                    /// and then moves to successive run starts.
                    /// </summary>
                    private int position;
                    /// <summary>
                    /// Index of the run that contains position; it is 0 when position lies before
                    /// the first run and runCount when position is past the last run's start.
                    /// </summary>
                    private int runIndex;
                    /// <summary>
                    /// Exclusive end of the span, clipped to the text length.
                    /// </summary>
                    private int end;
                    /// <summary>
                    /// Font in effect at position; it becomes null once MoveNext passes the end.
                    /// </summary>
                    private FontRecord currentFont;
                    /// <summary>
                    /// Copy returned by BeginEdit and waiting for ApplyEditedFont; null at all
                    /// other times.
                    /// </summary>
                    private FontRecord editedFont;
                    /// <summary>
                    /// Non-null once the editor holds its own run array; Commit writes back only in
                    /// that case.
                    /// </summary>
                    private EscapedNameBuffer.NameEntry[] ownedRuns;
                    private readonly Worksheet.CellRange range;
                    private int runCount;
                    /// <summary>
                    /// Run list being edited. It starts as the string record's own entries and is
                    /// swapped for an owned copy before this editor changes an entry.
                    /// </summary>
                    private EscapedNameBuffer.NameEntry[] runs;
                    /// <summary>
                    /// The cell's characters, copied into the shared scratch buffer; its length
                    /// bounds end and the tail runs.
                    /// </summary>
                    private EscapedNameBuffer text;
                    internal FontRunEditor(Worksheet.CellRange.CellFormatAccess.CharacterRange characters)
                    {
                        owner = characters;
                        range = characters.dbw;
                        position = characters.dby;
                        end = characters.dby + characters.dbz;
                        runCount = 0;
                        editedFont = (currentFont = null);
                        ownedRuns = (runs = null);
                        text = EscapedNameBuffer.SharedScratch;
                        stringIndex = characters.GetStringIndex();
                        if (stringIndex != -1)
                        {
                            SharedStringTable table = range.worksheet.ckc;
                            SharedStringTable.StringBucket bucket = table[stringIndex];
                            int slot = SharedStringTable.GetLocalIndex(stringIndex);
                            bucket.Records[slot].CopyTo(bucket, ref text);
                            runs = bucket.Records[slot].GetEntries(table, stringIndex);
                            if (runs != null)
                            {
                                runCount = runs.Length;
                            }
                            // Before any run is matched, the cell format's font counts as current,
                            // since it is the font of the characters before the first run.
                            currentFont = range.worksheet.GetFormat(range.Row, range.Column).Font();
                        }
                        // Clipping example: a span starting at 4 with length 10 on an 8-character
                        // string ends at 8.
                        if (end > text.CharCount())
                        {
                            end = text.CharCount();
                        }
                        // Finds the run holding position. With runs at 0, 4 and 9, position 6
                        // gives runIndex 1, position 9 gives runIndex 2, and position 12 exhausts
                        // the loop with runIndex 3 (runCount) and the last run's font.
                        runIndex = 0;
                        while (runIndex < runCount)
                        {
                            if (runs[runIndex].GetPosition() <= position)
                            {
                                currentFont = runs[runIndex].GetFont();
                                if (runs[runIndex].GetPosition() == position)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Position lies before the first run, so runIndex stays 0 with the
                                // cell font; ApplyEditedFont recognises this case because runs[0]
                                // starts after position.
                                if (runIndex == 0)
                                {
                                    break;
                                }
                                // Steps back to the last run starting before position, whose font
                                // was taken on the previous pass.
                                runIndex--;
                                break;
                            }
                            runIndex++;
                        }
                    }

                    [System.Runtime.CompilerServices.SpecialName]
                    internal Worksheet GetWorksheet()
                    {
                        return range.worksheet;
                    }

                    [System.Runtime.CompilerServices.SpecialName]
                    internal FontRecord GetCurrentFont()
                    {
                        // Null after MoveNext has passed the span's end.
                        return currentFont;
                    }

                    /// <summary>
                    /// Writes the edited runs back through the owner, then releases the references
                    /// this editor holds. Without an owned array, nothing was edited and nothing is
                    /// written.
                    /// </summary>
                    internal void Commit()
                    {
                        if (ownedRuns != null)
                        {
                            int last = 0;
                            // Neighbouring runs that use the same font instance collapse into one:
                            // [(0,A),(3,A),(5,B)] becomes [(0,A),(5,B)], and the dropped entry's
                            // reference is released. Fonts are compared by reference, so equal but
                            // separate instances stay separate runs.
                            for (int i = 1; i < ownedRuns.Length; i++)
                            {
                                FontRecord font = ownedRuns[last].GetFont();
                                if (!object.ReferenceEquals(font, ownedRuns[i].GetFont()))
                                {
                                    ownedRuns[++last] = ownedRuns[i];
                                }
                                else
                                {
                                    ((SharedItem<FontRecord, FontRecord.FontTable>)(object)font).Release();
                                }
                            }
                            int count = last + 1;
                            // SetRichText receives only count entries; array slots past count are
                            // ignored.
                            owner.SetRichText(ref text, ownedRuns, count);
                            // Once the text is written, the editor's references on the kept runs
                            // are dropped.
                            for (int i = 0; i < count; i++)
                            {
                                ((SharedItem<FontRecord, FontRecord.FontTable>)(object)ownedRuns[i].GetFont()).Release();
                            }
                            // Clearing ownedRuns makes a second Commit do nothing.
                            ownedRuns = null;
                        }
                    }

                    /// <summary>
                    /// Adds a run at end with the given font when no run starts at or before end.
                    /// Example: with no runs and 10 characters, end 4 gives the single run (4,
                    /// font). Nothing is added when end equals the text length or the first run
                    /// starts at or before end.
                    /// </summary>
                    internal void AddTrailingFont(FontRecord font)
                    {
                        if (runCount == 0)
                        {
                            if (end < text.CharCount())
                            {
                                int size = (runCount = 1);
                                runs = (ownedRuns = new EscapedNameBuffer.NameEntry[size]);
                                runs[0].Set(end, font);
                                ((SharedItem<FontRecord, FontRecord.FontTable>)(object)font).AddReference();
                            }
                        }
                        else if (runs[0].GetPosition() > end)
                        {
                            int size = runCount + 1;
                            ownedRuns = new EscapedNameBuffer.NameEntry[size];
                            global::ArrayUtil.Copy(runs, 0, ownedRuns, 1, runCount);
                            runs = ownedRuns;
                            runs[0].Set(end, font);
                            runCount++;
                            // Every entry in the new owned array takes a reference, since Commit
                            // releases one reference for each kept entry.
                            for (int i = 0; i < runCount; i++)
                            {
                                ((SharedItem<FontRecord, FontRecord.FontTable>)(object)runs[i].GetFont()).AddReference();
                            }
                        }
                    }

                    /// <summary>
                    /// Gives the characters from position up to limit the edited font, splitting
                    /// runs so that characters past limit keep currentFont; limit starts at end.
                    /// The loop body runs at most once because every path ends in break, and it is
                    /// skipped when BeginEdit has not supplied a font.
                    /// </summary>
                    internal void ApplyEditedFont()
                    {
                        int limit = end;
                        while (editedFont != null)
                        {
                            // editedFont is replaced by the Intern result, so the reference
                            // comparisons below and in Commit see that instance.
                            editedFont = range.worksheet.ckd.ᾏ().Intern(editedFont);
                            if (runIndex < runCount)
                            {
                                // Position is inside a run that began earlier, so a new run
                                // starting at position is needed after it. Example: runs
                                // [(0,A),(8,B)] on 10 characters, span 2 to 5: (2,E) is inserted,
                                // then the split further down adds (5,A), giving
                                // [(0,A),(2,E),(5,A),(8,B)].
                                if (runs[runIndex].GetPosition() < position)
                                {
                                    runIndex++;
                                    // When the following run already uses the edited font, its
                                    // start moves back to position and limit becomes the start of
                                    // the run after it, or the text length, so that run is not
                                    // split again below.
                                    if (runIndex < runCount && object.ReferenceEquals(runs[runIndex].GetFont(), editedFont))
                                    {
                                        runs[runIndex].SetPosition(position);
                                        limit = ((runCount > runIndex + 1) ? runs[runIndex + 1].GetPosition() : text.CharCount());
                                    }
                                    else
                                    {
                                        // The new run goes in at runIndex with its own reference;
                                        // runs from runIndex onward move up one slot.
                                        ownedRuns = new EscapedNameBuffer.NameEntry[runCount + 1];
                                        global::ArrayUtil.Copy(runs, ownedRuns, runIndex);
                                        ownedRuns[runIndex].Set(position, editedFont);
                                        ((SharedItem<FontRecord, FontRecord.FontTable>)(object)editedFont).AddReference();
                                        if (runIndex < runCount)
                                        {
                                            global::ArrayUtil.Copy(runs, runIndex, ownedRuns, runIndex + 1, runCount - runIndex);
                                        }
                                        runCount++;
                                        runs = ownedRuns;
                                    }
                                }
                                else if (runs[runIndex].GetPosition() > position)
                                {
                                    // A split run is needed when the span ends before the first
                                    // run starts, so that the characters between limit and that
                                    // run keep currentFont.
                                    int split = ((limit < runs[runIndex].GetPosition()) ? 1 : 0);
                                    if (object.ReferenceEquals(runs[0].GetFont(), editedFont) && split == 0)
                                    {
                                        runs[0].SetPosition(position);
                                        limit = ((runCount > 1) ? runs[1].GetPosition() : text.CharCount());
                                    }
                                    else
                                    {
                                        ownedRuns = new EscapedNameBuffer.NameEntry[runCount + 1 + split];
                                        ownedRuns[0].Set(position, editedFont);
                                        ((SharedItem<FontRecord, FontRecord.FontTable>)(object)editedFont).AddReference();
                                        if (split != 0)
                                        {
                                            ownedRuns[1].Set(limit, currentFont);
                                            ((SharedItem<FontRecord, FontRecord.FontTable>)(object)currentFont).AddReference();
                                        }
                                        global::ArrayUtil.Copy(runs, 0, ownedRuns, 1 + split, runCount);
                                        runCount += 1 + split;
                                        runs = ownedRuns;
                                    }
                                }
                            }
                            // Position is at or past the last run's start, or there are no runs,
                            // so the edited run is appended. Example: no runs, 10 characters, cell
                            // font C, span 2 to 5 gives [(2,E),(5,C)]. runIndex set to runCount
                            // makes the next MoveNext finish the walk.
                            if (runIndex == runCount)
                            {
                                // A tail run is added only when text continues past limit.
                                int tail = ((limit < text.CharCount()) ? 1 : 0);
                                ownedRuns = new EscapedNameBuffer.NameEntry[runCount + 1 + tail];
                                if (runs != null)
                                {
                                    global::ArrayUtil.Copy(runs, ownedRuns, runCount);
                                }
                                runs = ownedRuns;
                                runs[runCount].Set(position, editedFont);
                                ((SharedItem<FontRecord, FontRecord.FontTable>)(object)editedFont).AddReference();
                                if (tail != 0)
                                {
                                    runs[runCount + 1].Set(limit, currentFont);
                                    ((SharedItem<FontRecord, FontRecord.FontTable>)(object)currentFont).AddReference();
                                }
                                runCount += 1 + tail;
                                runIndex = runCount;
                                break;
                            }
                            // The current run reaches past limit, either because the next run
                            // starts after limit or because this is the last run and text
                            // continues. A run at limit with currentFont keeps those characters as
                            // they were. Example: the last run (2,B) of 10 characters, edited from
                            // 2 to 5, gains (5,B).
                            if (runIndex + 1 < runCount && runs[runIndex + 1].GetPosition() > limit || (runIndex + 1 == runCount && limit < text.CharCount()))
                            {
                                ownedRuns = new EscapedNameBuffer.NameEntry[runCount + 1];
                                global::ArrayUtil.Copy(runs, ownedRuns, runIndex + 1);
                                global::ArrayUtil.Copy(runs, runIndex + 1, ownedRuns, runIndex + 2, runCount - runIndex - 1);
                                runs = ownedRuns;
                                runs[runIndex + 1].SetPosition(limit);
                                runs[runIndex + 1].SetFont(currentFont);
                                ((SharedItem<FontRecord, FontRecord.FontTable>)(object)currentFont).AddReference();
                                runCount++;
                            }
                            ((SharedItem<FontRecord, FontRecord.FontTable>)(object)editedFont).AddReference();
                            ((SharedItem<FontRecord, FontRecord.FontTable>)(object)runs[runIndex].GetFont()).Release();
                            runs[runIndex].SetFont(editedFont);
                            break;
                        }
                        // Cleared so that a repeated call without BeginEdit changes nothing.
                        editedFont = null;
                    }

                    /// <summary>
                    /// Before the first edit, copies the shared run entries into an owned array,
                    /// taking a reference for each, so in-place changes never touch the string
                    /// record's entries. Then it returns an editable copy of currentFont.
                    /// </summary>
                    internal FontRecord BeginEdit()
                    {
                        if (runCount != 0 && ownedRuns == null)
                        {
                            ownedRuns = new EscapedNameBuffer.NameEntry[runCount];
                            for (int i = 0; i < runCount; i++)
                            {
                                ownedRuns[i] = runs[i];
                                ((SharedItem<FontRecord, FontRecord.FontTable>)(object)ownedRuns[i].GetFont()).AddReference();
                            }
                            runs = ownedRuns;
                        }
                        // The copy comes from CreateCopy, so the caller can change it without
                        // affecting the stored font; ApplyEditedFont later interns it and stores
                        // it.
                        return editedFont = range.worksheet.ckd.ᾏ().CreateCopy(currentFont);
                    }

                    /// <summary>
                    /// Advances position to the next run start inside the span and takes that run's
                    /// font. Past the span, it commits and sets currentFont to null.
                    /// </summary>
                    internal void MoveNext()
                    {
                        // When the span starts at 0 before the first run, the first step moves to
                        // that run's start without changing runIndex, since runIndex 0 already
                        // names that run.
                        if (position == 0 && runCount != 0 && runs[0].GetPosition() != 0)
                        {
                            position = runs[0].GetPosition();
                            if (position < end)
                            {
                                currentFont = runs[0].GetFont();
                                return;
                            }
                        }
                        // A run starting at or after end lies outside the span, so the walk ends.
                        int next = ++runIndex;
                        if (next < runCount)
                        {
                            position = runs[runIndex].GetPosition();
                            if (position < end)
                            {
                                currentFont = runs[runIndex].GetFont();
                                return;
                            }
                        }
                        // Pending edits are written before the current font is cleared.
                        Commit();
                        currentFont = null;
                    }
                }
            }

            /// <summary>
            /// Font properties for a span or a range, each with a Defined flag. Load sets every
            /// value and flag from one font, and Merge clears a flag wherever another font differs.
            /// Getters refresh through the owner first. Setters walk the owner's fonts with
            /// RangeEnumerator2, rewrite those whose value differs or that have no own font, and
            /// raise a Format change only when something was rewritten.
            /// </summary>
            internal sealed class CharactersFont : IStoredFontColor, SpreadsheetGear.IFont
            {
                /// <summary>
                /// Each value holds the first loaded font's setting; it applies to the whole owner
                /// only while its Defined flag is still true.
                /// </summary>
                internal bool bold;
                internal bool boldDefined;
                internal ColorSpec color;
                internal bool colorDefined;
                /// <summary>
                /// Size in twentieths of a point: 11 pt is stored as 220.
                /// </summary>
                internal int sizeTwips;
                internal bool sizeDefined;
                internal bool italic;
                internal bool italicDefined;
                internal string name;
                internal bool nameDefined;
                internal bool outline;
                internal bool outlineDefined;
                internal bool shadow;
                internal bool shadowDefined;
                internal bool strikethrough;
                internal bool strikethroughDefined;
                internal bool subscript;
                internal bool subscriptDefined;
                internal bool superscript;
                internal bool superscriptDefined;
                internal SpreadsheetGear.UnderlineStyle underline;
                internal bool underlineDefined;
                /// <summary>
                /// Span or range that supplies the range and the EnsureCurrent refresh.
                /// </summary>
                private Worksheet.CellRange.RangeBase owner;
                /// <summary>
                /// Refreshes both views and then compares every value and every flag. Names use
                /// string equality here, which is case-sensitive, unlike the comparison in Merge.
                /// </summary>
                internal bool Matches(Worksheet.CellRange.CellFormatAccess.CharactersFont other)
                {
                    Refresh();
                    other.Refresh();
                    return bold == other.bold && boldDefined == other.boldDefined && ColorSpec.AreEqual(color, other.color) && colorDefined == other.colorDefined && sizeTwips == other.sizeTwips && sizeDefined == other.sizeDefined && italic == other.italic && italicDefined == other.italicDefined && name == other.name && nameDefined == other.nameDefined && outline == other.outline && outlineDefined == other.outlineDefined && shadow == other.shadow && shadowDefined == other.shadowDefined && strikethrough == other.strikethrough && strikethroughDefined == other.strikethroughDefined && subscript == other.subscript && subscriptDefined == other.subscriptDefined && superscript == other.superscript && superscriptDefined == other.superscriptDefined && underline == other.underline && underlineDefined == other.underlineDefined;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal Worksheet.CellRange.RangeBase GetOwner()
                {
                    return owner;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal Workbook GetWorkbook()
                {
                    return owner.GetRange().worksheet.ckd;
                }

                public SpreadsheetGear.IWorkbookSet WorkbookSet => owner.GetRange().GetWorkbookSet();

                public bool Bold
                {
                    get
                    {
                        Refresh();
                        return bold;
                    }
                    set
                    {
                        CheckWorkbook();
                        // A font is also rewritten when it already has the value but HasOwnFont is
                        // false, so the value ends up set explicitly.
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsBold() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetBold(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            // NotifyChangedAndAutoFit also invalidates the range's rows; the
                            // colour, outline and shadow setters raise only the Format change.
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool BoldDefined
                {
                    get
                    {
                        Refresh();
                        return boldDefined;
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                public ColorSpec GetInternalColor()
                {
                    Refresh();
                    return color;
                }

                [System.Runtime.CompilerServices.SpecialName]
                public void SetInternalColor(ColorSpec value)
                {
                    CheckWorkbook();
                    Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                    bool changed = false;
                    while (iterator.GetFont() != null)
                    {
                        if (ColorSpec.AreDifferent(iterator.GetFont().GetColor(), value) || !iterator.HasOwnFont())
                        {
                            iterator.GetEditableFont().SetColor(value);
                            iterator.MarkChanged();
                            changed = true;
                        }
                        iterator.MoveNext();
                    }
                    if (changed)
                    {
                        NotifyChanged();
                    }
                }

                public SpreadsheetGear.Color Color
                {
                    get
                    {
                        // Converts the cached ColorSpec to a display colour for this workbook,
                        // passing true as the flag.
                        return GetInternalColor().GetDisplayColor(GetWorkbook(), true);
                    }
                    set
                    {
                        CheckWorkbook();
                        // Transparent colours are allowed when converting value to a ColorSpec.
                        SetInternalColor(ColorSpec.FromColor(value, bAllowTransparent: true));
                    }
                }

                public bool ColorDefined
                {
                    get
                    {
                        Refresh();
                        return colorDefined;
                    }
                }

                public int ColorIndex
                {
                    get
                    {
                        Refresh();
                        return color.GetColorIndex(GetWorkbook(), true);
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        // The colour is built once from the index and then compared against each
                        // font in turn.
                        ColorSpec newColor = ColorSpec.FromForegroundColorIndex(value);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (ColorSpec.AreDifferent(iterator.GetFont().GetColor(), newColor) || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetColor(newColor);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                }

                public bool Italic
                {
                    get
                    {
                        Refresh();
                        return italic;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsItalic() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetItalic(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool ItalicDefined
                {
                    get
                    {
                        Refresh();
                        return this.italicDefined;
                    }
                }

                public string Name
                {
                    get
                    {
                        Refresh();
                        return this.name;
                    }
                    set
                    {
                        CheckWorkbook();
                        関.쀉(value);
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            // Names are compared with the workbook set's locale NamesEqual, so a
                            // name that counts as equal there leaves a font unchanged.
                            if (!this.GetWorkbook().workbookSet.GetLocale().NamesEqual(iterator.GetFont().GetName(), value) || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetName(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool NameDefined
                {
                    get
                    {
                        Refresh();
                        return this.nameDefined;
                    }
                }

                public bool OutlineFont
                {
                    get
                    {
                        Refresh();
                        return this.outline;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsOutline() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetOutline(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                }

                public bool OutlineFontDefined
                {
                    get
                    {
                        Refresh();
                        return this.outlineDefined;
                    }
                }

                public bool Shadow
                {
                    get
                    {
                        Refresh();
                        return this.shadow;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsShadow() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetShadow(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                }

                public bool ShadowDefined
                {
                    get
                    {
                        Refresh();
                        return this.shadowDefined;
                    }
                }

                public double Size
                {
                    get
                    {
                        Refresh();
                        // Converts twips to points: 230 twips read back as 11.5.
                        return (double)sizeTwips / 20.0;
                    }
                    set
                    {
                        CheckWorkbook();
                        // Rounds to whole twips before storing, so 10.26 pt becomes 205 twips,
                        // which reads back as 10.25 pt.
                        double rounded = System.Math.Round(value * 20.0);
                        関.뽔(rounded);
                        int twips = (int)rounded;
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().GetSize() != twips || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetSize(twips);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool SizeDefined
                {
                    get
                    {
                        Refresh();
                        return sizeDefined;
                    }
                }

                public bool Strikethrough
                {
                    get
                    {
                        Refresh();
                        return this.strikethrough;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsStrikethrough() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetStrikethrough(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool StrikethroughDefined
                {
                    get
                    {
                        Refresh();
                        return this.strikethroughDefined;
                    }
                }

                public bool Subscript
                {
                    get
                    {
                        Refresh();
                        return this.subscript;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsSubscript() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetSubscript(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool SubscriptDefined
                {
                    get
                    {
                        Refresh();
                        return this.subscriptDefined;
                    }
                }

                public bool Superscript
                {
                    get
                    {
                        Refresh();
                        return this.superscript;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().IsSuperscript() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetSuperscript(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool SuperscriptDefined
                {
                    get
                    {
                        Refresh();
                        return this.superscriptDefined;
                    }
                }

                public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
                {
                    get
                    {
                        Refresh();
                        return color.GetSchemeIndex();
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            // Each font keeps its own scaled tint while its scheme index changes,
                            // so fonts with different tints stay different.
                            ColorSpec newColor = ColorSpec.FromTheme(value, iterator.GetFont().GetColor().GetScaledTint());
                            if (ColorSpec.AreDifferent(iterator.GetFont().GetColor(), newColor) || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetColor(newColor);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                }

                public double TintAndShade
                {
                    get
                    {
                        Refresh();
                        // Tint of the cached colour; it means something across the owner only
                        // while ColorDefined is true.
                        return color.GetTint();
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            // Only theme colours are changed; fonts with any other colour kind are
                            // skipped and never count as changed.
                            if (iterator.GetFont().GetColor().GetKind() == ColorSpec.ColorKind.Theme)
                            {
                                // value goes through ScaleTint and is cast to int before the theme
                                // colour is rebuilt with the font's own scheme index.
                                ColorSpec newColor = ColorSpec.FromTheme(iterator.GetFont().GetColor().GetSchemeIndex(), (int)ColorSpec.ScaleTint(value));
                                if (ColorSpec.AreDifferent(iterator.GetFont().GetColor(), newColor) || !iterator.HasOwnFont())
                                {
                                    iterator.GetEditableFont().SetColor(newColor);
                                    iterator.MarkChanged();
                                    changed = true;
                                }
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                }

                public SpreadsheetGear.UnderlineStyle Underline
                {
                    get
                    {
                        Refresh();
                        return this.underline;
                    }
                    set
                    {
                        CheckWorkbook();
                        Worksheet.CellRange.RangeEnumerator2 iterator = new Worksheet.CellRange.RangeEnumerator2(this);
                        bool changed = false;
                        while (iterator.GetFont() != null)
                        {
                            if (iterator.GetFont().GetUnderline() != value || !iterator.HasOwnFont())
                            {
                                iterator.GetEditableFont().SetUnderline(value);
                                iterator.MarkChanged();
                                changed = true;
                            }
                            iterator.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChangedAndAutoFit();
                        }
                    }
                }

                public bool UnderlineDefined
                {
                    get
                    {
                        Refresh();
                        return this.underlineDefined;
                    }
                }

                /// <summary>
                /// The owner is kept for the view's lifetime and is used for every refresh and
                /// every notification.
                /// </summary>
                internal CharactersFont(Worksheet.CellRange.RangeBase owner)
                {
                    this.owner = owner;
                }

                /// <summary>
                /// Only clears flags and never changes values, so after a mismatch a property still
                /// shows the first loaded font's value while its Defined flag reads false. Example:
                /// Load of a bold font and then Merge of a plain one leaves bold true and
                /// boldDefined false.
                /// </summary>
                internal void Merge(FontRecord font)
                {
                    if (bold != font.IsBold())
                    {
                        boldDefined = false;
                    }
                    if (ColorSpec.AreDifferent(color, font.GetColor()))
                    {
                        colorDefined = false;
                    }
                    if (sizeTwips != font.GetSize())
                    {
                        sizeDefined = false;
                    }
                    if (italic != font.IsItalic())
                    {
                        this.italicDefined = false;
                    }
                    // Names use the WorkbookCulture.Invariant comparison, not reference or ordinal equality.
                    if (WorkbookCulture.Invariant.CompareIgnoreCase(this.name, font.GetName()) != 0)
                    {
                        this.nameDefined = false;
                    }
                    if (this.outline != font.IsOutline())
                    {
                        this.outlineDefined = false;
                    }
                    if (this.shadow != font.IsShadow())
                    {
                        this.shadowDefined = false;
                    }
                    if (this.strikethrough != font.IsStrikethrough())
                    {
                        this.strikethroughDefined = false;
                    }
                    if (this.subscript != font.IsSubscript())
                    {
                        this.subscriptDefined = false;
                    }
                    if (this.superscript != font.IsSuperscript())
                    {
                        this.superscriptDefined = false;
                    }
                    if (this.underline != font.GetUnderline())
                    {
                        this.underlineDefined = false;
                    }
                }

                /// <summary>
                /// Sets every value from font and marks all of them defined; EnsureCurrent calls
                /// this for the first font it finds under the span.
                /// </summary>
                internal void Load(FontRecord font)
                {
                    bold = font.IsBold();
                    boldDefined = true;
                    color = font.GetColor();
                    colorDefined = true;
                    sizeTwips = font.GetSize();
                    sizeDefined = true;
                    italic = font.IsItalic();
                    this.italicDefined = true;
                    this.name = font.GetName();
                    this.nameDefined = true;
                    this.outline = font.IsOutline();
                    this.outlineDefined = true;
                    this.shadow = font.IsShadow();
                    this.shadowDefined = true;
                    this.strikethrough = font.IsStrikethrough();
                    this.strikethroughDefined = true;
                    this.subscript = font.IsSubscript();
                    this.subscriptDefined = true;
                    this.superscript = font.IsSuperscript();
                    this.superscriptDefined = true;
                    this.underline = font.GetUnderline();
                    this.underlineDefined = true;
                }

                /// <summary>
                /// Asks the owner to rebuild its cached values when they are stale; every getter
                /// calls this before reading a field.
                /// </summary>
                private void Refresh()
                {
                    owner.EnsureCurrent();
                }

                private void CheckWorkbook()
                {
                    // Every setter calls this before it walks any fonts.
                    this.GetWorkbook().EnsureWorkbookOpen();
                }

                private void NotifyChanged()
                {
                    // Raises a Format change on the owner's range without invalidating rows.
                    owner.GetRange().OnChanged(RangeChangeKind.Format);
                }

                private void NotifyChangedAndAutoFit()
                {
                    Worksheet.CellRange range = owner.GetRange();
                    // The rows are invalidated before the Format change is raised.
                    range.InvalidateRows();
                    range.OnChanged(RangeChangeKind.Format);
                }
            }

            internal sealed partial class Interior2 : IStoredInterior, SpreadsheetGear.IInterior
            {
                /// <summary>
                /// Cached fill values for the owner's cells, each paired with a Defined flag; the
                /// getters call Refresh before reading them.
                /// </summary>
                internal ColorSpec CellColor;
                internal bool CellColorDefined;
                internal SpreadsheetGear.Pattern PatternKind;
                internal bool PatternKindDefined;
                internal ColorSpec PatternColorValue;
                internal bool PatternColorValueDefined;
                internal Fill.GradientFill GradientValue;
                internal bool GradientValueDefined;
                internal readonly Worksheet.CellRange.CellFormatAccess Owner;
                /// <summary>
                /// Workbook used to convert colours and to copy and intern fills.
                /// </summary>
                private readonly Workbook workbook;

                [System.Runtime.CompilerServices.SpecialName]
                public SpreadsheetGear.IWorkbookSet 셳()
                {
                    return workbook.WorkbookSet;
                }

                public SpreadsheetGear.Color Color
                {
                    get
                    {
                        Refresh();
                        // The flag passed to GetDisplayColor is true for every pattern except
                        // Solid.
                        return CellColor.GetDisplayColor(workbook, PatternKind != SpreadsheetGear.Pattern.Solid);
                    }
                    set
                    {
                        CheckWorkbook();
                        // PrepareChange runs once with AllowFormatCells before any cell is
                        // visited.
                        Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
                        bool changed = false;
                        Worksheet.CellRange.CellCursor cursor = new Worksheet.CellRange.CellCursor(Owner.dbn, false);
                        while (cursor.GetCurrentCell() != null)
                        {
                            SpreadsheetGear.Pattern pattern = cursor.GetCurrentCell().Fill().GetPattern();
                            // The new colour is built per cell, because its form depends on that
                            // cell's current pattern (Fill.삾).
                            ColorSpec newColor = ColorSpec.FromColor(value, Fill.IsPatterned(pattern));
                            // A cell is rewritten when its fill colour differs or its format does
                            // not apply a fill. The fill is copied, given the colour, interned in
                            // the workbook's fill table and set with ApplyFill turned on.
                            if (ColorSpec.AreDifferent(cursor.GetCurrentCell().Fill().GetColor(), newColor) || !cursor.GetCurrentCell().ApplyFill())
                            {
                                CellFormat format = cursor.GetEditableCell();
                                Fill fill = workbook.GetFills().CreateCopy(format.Fill());
                                fill.ApplyColor(newColor);
                                format.SetFill(workbook.GetFills().Intern(fill));
                                format.SetApplyFill(true);
                                changed = true;
                            }
                            cursor.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                public ColorSpec bdu()
                {
                    // Raw cached fill colour, without display conversion.
                    Refresh();
                    return CellColor;
                }

                [System.Runtime.CompilerServices.SpecialName]
                public void bdv(ColorSpec color)
                {
                    CheckWorkbook();
                    // An empty colour clears the pattern through the Pattern setter instead of
                    // colouring any cells.
                    if (!color.IsEmpty())
                    {
                        Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
                        bool changed = false;
                        Worksheet.CellRange.CellCursor cursor = new Worksheet.CellRange.CellCursor(Owner.dbn, false);
                        while (cursor.GetCurrentCell() != null)
                        {
                            SpreadsheetGear.Pattern pattern = cursor.GetCurrentCell().Fill().GetPattern();
                            // A cell whose pattern has the enum's zero value is rewritten even
                            // when its colour already matches.
                            if (ColorSpec.AreDifferent(cursor.GetCurrentCell().Fill().GetColor(), color) || !cursor.GetCurrentCell().ApplyFill() || pattern == 0)
                            {
                                CellFormat format = cursor.GetEditableCell();
                                Fill fill = workbook.GetFills().CreateCopy(format.Fill());
                                fill.ApplyColor(color);
                                format.SetFill(workbook.GetFills().Intern(fill));
                                format.SetApplyFill(true);
                                changed = true;
                            }
                            cursor.MoveNext();
                        }
                        if (changed)
                        {
                            NotifyChanged();
                        }
                    }
                    else
                    {
                        Pattern = SpreadsheetGear.Pattern.None;
                    }
                }

                public bool ColorDefined
                {
                    get
                    {
                        Refresh();
                        return CellColorDefined;
                    }
                }

                public int ColorIndex
                {
                    get
                    {
                        Refresh();
                        // Converts the cached colour to an index, with the same Solid-pattern flag
                        // the Color getter uses.
                        return CellColor.GetColorIndex(workbook, PatternKind != SpreadsheetGear.Pattern.Solid);
                    }
                    set
                    {
                        CheckWorkbook();
                        // A value of -2 sets the pattern to None instead of assigning an index.
                        if (value != -2)
                        {
                            Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
                            bool changed = false;
                            Worksheet.CellRange.CellCursor cursor = new Worksheet.CellRange.CellCursor(Owner.dbn, false);
                            while (cursor.GetCurrentCell() != null)
                            {
                                SpreadsheetGear.Pattern pattern = cursor.GetCurrentCell().Fill().GetPattern();
                                // The index is read as a foreground colour when the cell's pattern
                                // is patterned and as a background colour otherwise, so different
                                // cells can receive different ColorSpec values.
                                ColorSpec newColor = (Fill.IsPatterned(pattern) ? ColorSpec.FromForegroundColorIndex(value) : ColorSpec.FromBackgroundColorIndex(value));
                                if (ColorSpec.AreDifferent(cursor.GetCurrentCell().Fill().GetColor(), newColor) || !cursor.GetCurrentCell().ApplyFill() || pattern == 0)
                                {
                                    CellFormat format = cursor.GetEditableCell();
                                    Fill fill = workbook.GetFills().CreateCopy(format.Fill());
                                    fill.ApplyColor(newColor);
                                    format.SetFill(workbook.GetFills().Intern(fill));
                                    format.SetApplyFill(true);
                                    changed = true;
                                }
                                cursor.MoveNext();
                            }
                            if (changed)
                            {
                                NotifyChanged();
                            }
                        }
                        else
                        {
                            Pattern = SpreadsheetGear.Pattern.None;
                        }
                    }
                }

                public SpreadsheetGear.IGradient Gradient
                {
                    get
                    {
                        Refresh();
                        // A new view wrapping this interior is created on each read. Only the
                        // linear and rectangular gradient patterns produce one; any other pattern
                        // gives null.
                        switch (PatternKind)
                        {
                            case SpreadsheetGear.Pattern.LinearGradient:
                                return new Worksheet.CellRange.CellFormatAccess.Interior2.GradientBase.LinearGradient2(this);
                            case SpreadsheetGear.Pattern.RectangularGradient:
                                return new Worksheet.CellRange.CellFormatAccess.Interior2.GradientBase.RectangularGradient(this);
                            default:
                                return null;
                        }
                    }
                }
            }
        }
    }
}
