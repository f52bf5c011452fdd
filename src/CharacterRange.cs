/*
 * Exposes part of a cell's rich text, given by a start and a length, as an editable character
 * range with a font view tied to the formatting runs under it. Each access reads the cell's text
 * and its runs fresh, and each change writes them back whole through SetText, after a read or
 * write check through the guard. CharacterFont caches the formatting of the runs in the range.
 * Revalidate refreshes that cache only when the cell's change index moves, and it marks a property
 * undefined when runs in the range disagree. The font setters drive FormatRunCursor, which walks
 * the overlapping runs, splits runs at the range edges, swaps in an interned font and merges equal
 * neighbours before writing back.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// Provides access to a range of characters within a cell's text.
/// </summary>
internal sealed class CharacterRange : ICharacters
{

/// <summary>
/// The cell whose text and runs the members read and replace. Runs are (position, font) entries,
/// and each font applies from its position up to the next run's position.
/// </summary>
readonly Cell m_bi;
/// <summary>
/// Supplies the read and write checks run before text and font access.
/// </summary>
readonly ShapeTextFrame m_Guard;
readonly CharacterFont m_Font;
/// <summary>
/// Start and length are stored as requested and are not clamped, so each reader clamps them against
/// the current text length.
/// </summary>
readonly int m_Start;
readonly int m_Length;
/// <summary>
/// Cell change index seen at the last Revalidate, letting it skip recomputing the font while the
/// cell is unchanged.
/// </summary>
long m_ShapeChangeIndex;

//-----------
// WorkbookSet

/// <summary>
/// Gets the workbook set.
/// </summary>
public IWorkbookSet WorkbookSet { get { return m_bi.GetWorkbook().workbookSet; } }

//------
// Count

/// <summary>
/// Gets the number of characters in the range.
/// </summary>
public int Count
{
    get
    {
        ValidateWorkbookSet();
        EscapedNameBuffer Sprite;
        EscapedNameBuffer.NameEntry[] Spans;
        m_bi.GetText(out Sprite, out Spans);
        // Clamped to the text remaining after m_Start: with 8 characters, start 5 and length 10
        // this gives min(3, 10) = 3.
        return Math.Min(Sprite.GetLength() - m_Start, m_Length);
    }
}

//-----
// Font

/// <summary>
/// Gets the font of the characters.
/// </summary>
public IFont Font { get { return m_Font; } }

/// <summary>
/// Font in effect at m_Start: the font of the last run starting at or before m_Start, falling back
/// to the first run. With runs at 0 (A), 5 (B) and 10 (C) and m_Start 7, the loop stops before C
/// and returns B.
/// </summary>
internal FontRecord StartFont
{
    get
    {
        EscapedNameBuffer Sprite;
        EscapedNameBuffer.NameEntry[] Spans;
        m_bi.GetText(out Sprite, out Spans);
        FontRecord Result = Spans[0].GetFont();
        for (int i = 1; i < Spans.Length && Spans[i].GetPosition() <= m_Start; i++)
            Result = Spans[i].GetFont();
        return Result;
    }
}

//-----
// Text

/// <summary>
/// Gets or sets the text of the characters.
/// </summary>
public string Text
{
    get
    {
        ValidateWorkbookSet();
        EscapedNameBuffer.NameEntry[] Spans;
        EscapedNameBuffer Sprite;
        m_bi.GetText(out Sprite, out Spans);
        // A start at or past the end yields an empty string instead of calling Substring.
        return (m_Start < Sprite.GetLength()) 
            ? Sprite.Substring(m_Start, Math.Min(m_Length, Sprite.GetLength() - m_Start))
            : "";
    }
    set
    {
        // Checks writing with non-strict validation, unlike the font setters, which pass true
        // through Prepare.
        ValidateWorkbookSet(false);
        EscapedNameBuffer.NameEntry[] Charas;
        EscapedNameBuffer Sprite; 
        m_bi.GetText(out Sprite, out Charas);

        bool IsEmpty = Sprite.GetLength() == 0;
        if (value == null)
            value = "";

        // Both edges of the replaced span are clamped to the current text, so a range starting
        // past the end appends the value: text length 5, start 8 and length 3 give OldStart 5 and
        // OldLength 0.
        int OldStart = Math.Min(m_Start, Sprite.GetLength());
        int OldLength = Math.Min(m_Length, Sprite.GetLength() - OldStart);
        int NewLength = value.Length;
        関.쟐(Sprite.GetLength() - OldLength + NewLength);

        // The new text is assembled in the workbook set's address buffer as the prefix before
        // OldStart, then the value, then the suffix after the replaced span, and that buffer is
        // what SetText receives at the end.
        꼖 Proxy = m_bi.GetWorkbook().workbookSet;
        Proxy.addressBuffer.SetText(ref Sprite, 0, OldStart);
        Proxy.addressBuffer.Append(value);
        Proxy.addressBuffer.AppendText(ref Sprite, OldStart + OldLength, Sprite.GetLength() - (OldStart + OldLength));

        // Runs only move when the length changes; with equal lengths the existing run array is
        // written back unchanged.
        if (Charas != null && NewLength != OldLength)
        {
            for (int i = 0; i < Charas.Length; i++)
            {
                // Determine if this range is one of those runs that are affected by the
                // replaced range.
                if (Charas[i].GetPosition() >= OldStart)
                {
                    // The first run at or after OldStart starts the rebuild. Earlier runs are
                    // copied as they are, and the new array is sized to the old count because this
                    // rebuild never adds runs.
                    EscapedNameBuffer.NameEntry [] NewRanges = new EscapedNameBuffer.NameEntry[Charas.Length];

                    Array.Copy(Charas, NewRanges, i);

                    int NewRangeCount = i;
                    for (int j = i; j < Charas.Length; j++)
                    {
                        EscapedNameBuffer.NameEntry Chara = Charas[j];
                        // A run starting inside the replaced span survives only if it still falls
                        // inside the inserted text. The first run of a text that was empty is
                        // treated the same way, even though OldLength is zero there.
                        if (Chara.GetPosition() < OldStart + OldLength || (j == 0 && IsEmpty))
                        {
                            
                            if (Chara.GetPosition() < OldStart + NewLength)
                            {
                                NewRanges[NewRangeCount++] = new EscapedNameBuffer.NameEntry(Chara.GetPosition(), Chara.GetFont());
                                Chara.GetFont().AddReference();
                            }
                        }
                        else
                        {
                            // Runs after the replaced span shift by the length change, and one
                            // landing on the previous kept run's start replaces it. Example:
                            // "Hello World" with runs 0 (A) and 6 (B), with start 0 and length 5
                            // replaced by "Hi": A stays at 0 and B moves to 6 - (5 - 2) = 3.
                            int NewStart = Chara.GetPosition() - (OldLength - NewLength);
                            if (NewRangeCount > 0 && NewStart == NewRanges[NewRangeCount - 1].GetPosition())
                                NewRangeCount--;
                            NewRanges[NewRangeCount++] = new EscapedNameBuffer.NameEntry(NewStart, Chara.GetFont());
                            Chara.GetFont().AddReference();
                        }
                        
                        // Each old run from i on gives up its font reference. Each kept entry took
                        // its own reference just above, so the counts balance and dropped runs
                        // lose theirs.
                        Chara.GetFont().Release();
                    }

                    // Trim the array when runs were dropped or merged.
                    if (NewRangeCount < Charas.Length)
                    {
                        Charas = new EscapedNameBuffer.NameEntry[NewRangeCount];
                        Array.Copy(NewRanges, Charas, NewRangeCount);
                        break;
                    }

                    Charas = NewRanges;
                    break;
                }
            }
        }

        // Stores the assembled text with the rebuilt runs, or with the original runs when none
        // moved.
        m_bi.SetText(ref Proxy.addressBuffer, Charas);
    }
}

//------
// Clear

/// <summary>
/// Deletes the characters.
/// </summary>
public void Delete() { Text = ""; }

/// <summary>
/// Replaces the characters with the specified text.
/// </summary>
/// <param name="text">The text to insert in place of the characters.</param>
public void Insert(string text) { Text = text; }

//-----------
// Constructor

/// <summary>
/// Constructs a CharacterRange object.
/// </summary>
/// <param name="bi">The cell holding the text.</param>
/// <param name="start">The start of the characters.</param>
/// <param name="length">The length of the characters.</param>
/// <param name="guard">Guards access to the workbook set.</param>
internal CharacterRange(Cell bi, int start, int length, ShapeTextFrame guard)
{
    m_bi = bi;
    m_Start = start;
    m_Length = length;
    m_Guard = guard;
    // The font view is created once and keeps a back reference to this range, which it uses to
    // revalidate and to find the runs to edit.
    m_Font = new CharacterFont(bi.GetWorkbook(), this);
}

//------------
// Revalidate

internal void Revalidate()
{
    // Recomputes m_Font only when the cell changed since the last call; the font getters call this
    // on every read.
    if (m_ShapeChangeIndex == m_bi.GetChangeIndex())
        return;

    ValidateWorkbookSet();

    EscapedNameBuffer.NameEntry[] Charas;
    EscapedNameBuffer Sprite;
    m_bi.GetText(out Sprite, out Charas);
    bool MadeValid = false;
    if (Charas != null)
    {
        int Start = Math.Min(Sprite.GetLength(), m_Start);
        int Length = Math.Min(Sprite.GetLength() - Start, m_Length);
        for (int i = 0; i < Charas.Length; i++)
        {
            // Stops at the first run starting at or after the range end, but only once a font has
            // been copied, so an empty range still takes the run covering its start.
            if (Start + Length <= Charas[i].GetPosition() && MadeValid)
                break;
            // A run overlaps when it is the last run or the next run starts after Start. Example:
            // runs at 0 (A), 4 (B) and 8 (C) with Start 5 and Length 2. A is skipped because B
            // starts at 4, B is copied, and C ends the loop since 7 <= 8, so every property stays
            // defined.
            if (i + 1 == Charas.Length || Start < Charas[i + 1].GetPosition()) // This range is in our range.
            {
                FontRecord Src = Charas[i].GetFont();
                if (MadeValid)
                    m_Font.UpdateStructure(Src);
                else
                {
                    // The first overlapping run fills every value and marks it defined; later runs
                    // can only clear flags.
                    m_Font.CopyStructureFrom(Src);
                    MadeValid = true;
                }
            }
        }
    }

    m_ShapeChangeIndex = m_bi.GetChangeIndex();
}

/// <summary>
/// Read check through the guard.
/// </summary>
private void ValidateWorkbookSet() { m_Guard.ValidateRead(); }

/// <summary>
/// Write check through the guard, with strict passed as given.
/// </summary>
private void ValidateWorkbookSet(bool strict) { m_Guard.ValidateWrite(strict); }

//--------------------
// struct FormatRunCursor

internal struct FormatRunCursor
{
    #region Implementation

    /// <summary>
    /// m_Start is the start of the segment being visited, and m_End is the range end clamped to the
    /// text. m_SpansIndex points at the run whose font is m_Current.
    /// </summary>
    CharacterRange m_Characters;
    int        m_Start,
               m_End,
               m_SpansIndex,
               m_SpanCount;
    FontRecord  m_Current;
    FontRecord  m_NewFont;
    /// <summary>
    /// Set by BeginEdit, which tells Commit there is something to write back. Apply may replace it
    /// with a grown array that also becomes m_Spans.
    /// </summary>
    EscapedNameBuffer.NameEntry[] m_NewSpans;
    EscapedNameBuffer.NameEntry[] m_Spans;
    EscapedNameBuffer m_Sprite;

    /// <summary>
    /// Positions the cursor on the run covering the range start by walking forward while runs start
    /// at or before m_Start, stopping on an exact match or stepping back one when it overshoots. If
    /// every run starts before m_Start, the index ends at m_SpanCount with m_Current holding the
    /// last run's font, which Apply treats as an append. With no runs, or a first run starting
    /// after m_Start, m_Current stays null and the setters' loops do not run.
    /// </summary>
    internal FormatRunCursor(CharacterRange.CharacterFont cfi)
    {
        this.m_Characters = cfi.Characters;
        this.m_Start = this.m_Characters.m_Start;
        this.m_End = this.m_Characters.m_Start + this.m_Characters.m_Length;
        this.m_SpanCount = 0;
        this.m_NewFont = this.m_Current = null;
        this.m_NewSpans = this.m_Spans = null;
        this.m_Characters.m_bi.GetText(out this.m_Sprite, out this.m_Spans);
        if (this.m_Spans != null)
            this.m_SpanCount = this.m_Spans.Length;
        // The end is clamped so split points never exceed the text length.
        if (this.m_End > this.m_Sprite.GetLength())
            this.m_End = this.m_Sprite.GetLength();
        m_SpansIndex = 0;
        while (m_SpansIndex < m_SpanCount)
        {
            if (m_Spans[m_SpansIndex].GetPosition() <= m_Start)
            {
                this.m_Current = this.m_Spans[m_SpansIndex].GetFont();
                if (m_Spans[m_SpansIndex].GetPosition() == m_Start)
                    break;
            }
            else
            {
                if (m_SpansIndex == 0)
                    break;
                --m_SpansIndex;
                break;
            }
            ++m_SpansIndex;
        }
    }

    internal FontRecord Current { get { return m_Current; } }

    /// <summary>
    /// Writes the edited run array back once per walk. Kept entries are compacted toward the front
    /// by comparing font references, which matches equal fonts because Apply interns them. For
    /// example, runs 0 (A), 3 (B), 6 (B), 9 (A) become 0 (A), 3 (B), 9 (A), and the dropped entry's
    /// font reference is released.
    /// </summary>
    internal void Commit()
    {
        if (m_NewSpans != null)
        {
            // Remove duplicates
            int NewCount = 0;
            for (int i = 1; i < m_NewSpans.Length; ++i)
            {
                EscapedNameBuffer.NameEntry Range = m_NewSpans[i];
                // Adjacent runs are merged when they refer to the very same font object.
                bool SkipFontOverride = (Range.GetPosition() == m_NewSpans[NewCount].GetPosition() && Range.GetPosition() == m_Sprite.GetLength());

                // An entry that has the same position as the last kept entry, where that position
                // is the text end, is kept even when the font is the same.
                if (((object)Range.GetFont()) != m_NewSpans[NewCount].GetFont() || SkipFontOverride)
                    m_NewSpans[++NewCount] = Range;
                else
                    Range.GetFont().Release();
            }
            // NewCount indexes the last kept entry, so the count is one more.
            int Length = NewCount + 1;
            if (m_NewSpans.Length != Length)
            {
                EscapedNameBuffer.NameEntry[] NewRuns = new EscapedNameBuffer.NameEntry[Length];
                Array.Copy(m_NewSpans, NewRuns, Length);
                m_NewSpans = NewRuns;
            }
            m_Characters.m_bi.SetText(ref m_Sprite, m_NewSpans);
            // Cleared so a later Commit, from MoveNext or from a caller, writes nothing.
            m_NewSpans = null;
        }
    }

    /// <summary>
    /// Places the font from BeginEdit on the segment starting at m_Start and ending at the next run
    /// start or at m_End, whichever comes first. The while loop runs at most once and uses break to
    /// leave early. m_NewFont is cleared at the end either way, so Apply without a fresh BeginEdit
    /// does nothing. Afterwards m_SpansIndex points at the run carrying the new font, so MoveNext
    /// continues after it.
    /// </summary>
    internal void Apply()
    {
        while (m_NewFont != null)
        {
            // When the range starts at the text start and no run sits at position zero, these
            // branches either add a run at m_End carrying m_Current and leave, or leave at once.
            // They leave at once when there are no runs and the range reaches the text end, or
            // when the first run starts after zero but not past m_End.
            if (m_Start == 0)
            {
                if (m_SpanCount == 0)
                {
                    if (m_End >= m_Sprite.GetLength())
                        break;
                    m_Spans =
                    m_NewSpans = new EscapedNameBuffer.NameEntry[m_SpanCount = 1];
                    m_Spans[0].Set(m_End, m_Current);
                    m_Current.AddReference();
                    break;
                }
                else if (m_Spans[0].GetPosition() > m_End)
                {
                    m_NewSpans = new EscapedNameBuffer.NameEntry[m_SpanCount + 1];
                    Array.Copy(m_Spans, 0, m_NewSpans, 1, m_SpanCount);
                    m_Spans = m_NewSpans;
                    m_Spans[0].Set(m_End, m_Current);
                    m_Current.AddReference();
                    ++m_SpanCount;
                    break;
                }
                else if (m_Spans[0].GetPosition() != 0)
                    break;
            }
            // Interning makes the edited copy the shared font object for its formatting, which the
            // reference comparisons here and in Commit rely on.
            m_NewFont = m_Characters.m_bi.GetWorkbook().GetFonts().Intern(m_NewFont);
            if (m_SpansIndex < m_SpanCount)
            {
                // The covering run began before m_Start, so the new font needs a run of its own
                // starting at m_Start.
                if (m_Spans[m_SpansIndex].GetPosition() < m_Start)
                {
                    ++m_SpansIndex;
                    // If the following run already uses the new font, it is pulled back to m_Start
                    // instead of inserting a run.
                    if (m_SpansIndex < m_SpanCount && (object)m_Spans[m_SpansIndex].GetFont() == m_NewFont)
                        m_Spans[m_SpansIndex].SetPosition(m_Start);
                    else
                    {
                        // When the range ends before the following run, a second run at m_End
                        // restores m_Current for the text after the range. Example: runs 0 (A) and
                        // 10 (C), a range from 3 to 6 and new font B give 0 (A), 3 (B), 6 (A), 10
                        // (C).
                        bool MakeAndInsertPostTextSpan = m_End < m_Spans[m_SpansIndex].GetPosition();
                        m_NewSpans = new EscapedNameBuffer.NameEntry[m_SpanCount + 1 + (MakeAndInsertPostTextSpan ? 1 : 0)];
                        Array.Copy(m_Spans, m_NewSpans, m_SpansIndex);
                        m_NewSpans[m_SpansIndex].Set(m_Start, m_NewFont);
                        m_NewFont.AddReference();
                        if (MakeAndInsertPostTextSpan)
                        {
                            m_NewSpans[m_SpansIndex + 1].Set(m_End, m_Current);
                            m_Current.AddReference();
                        }
                        if (m_SpansIndex < m_SpanCount)
                            Array.Copy(m_Spans, m_SpansIndex, m_NewSpans, m_SpansIndex + 1 + (MakeAndInsertPostTextSpan ? 1 : 0), m_SpanCount - m_SpansIndex);
                        m_SpanCount += 1 + (MakeAndInsertPostTextSpan ? 1 : 0);
                        m_Spans = m_NewSpans;
                    }
                }
                else if (m_Spans[m_SpansIndex].GetPosition() > m_Start)
                {
                    // A run at the cursor starting after m_Start leaves the text from m_Start
                    // uncovered. The first run is extended back to m_Start when it already has the
                    // new font and no gap would remain; otherwise a new-font run is prepended,
                    // plus a run at m_End with m_Current if needed.
                    bool MakeAndInsertPostTextSpan = m_End < m_Spans[m_SpansIndex].GetPosition();
                    if ((object)m_Spans[0].GetFont() == m_NewFont && !MakeAndInsertPostTextSpan)
                        m_Spans[0].SetPosition(m_Start);
                    else
                    {
                        m_NewSpans = new EscapedNameBuffer.NameEntry[m_SpanCount + 1  + (MakeAndInsertPostTextSpan ? 1 : 0)];
                        m_NewSpans[0].Set(m_Start, m_NewFont);
                        m_NewFont.AddReference();
                        if (MakeAndInsertPostTextSpan)
                        {
                            m_NewSpans[1].Set(m_End, m_Current);
                            m_Current.AddReference();
                        }
                        Array.Copy(m_Spans, 0, m_NewSpans, 1 + (MakeAndInsertPostTextSpan ? 1 : 0), m_SpanCount);
                        m_SpanCount += 1 + (MakeAndInsertPostTextSpan ? 1 : 0);
                        m_Spans = m_NewSpans;
                    }
                }
            }
            // The range begins after the last run starts, so the new font is appended as a final
            // run. A run at m_End with m_Current follows it when the text continues past the
            // range, and the index moves to the end so MoveNext commits.
            if (m_SpansIndex == m_SpanCount)
            {
                bool MakeAndInsertPostTextSpan = m_End < m_Sprite.GetLength();
                m_NewSpans = new EscapedNameBuffer.NameEntry[m_SpanCount + 1 + (MakeAndInsertPostTextSpan ? 1 : 0)];
                if (m_Spans != null)
                    Array.Copy(m_Spans, m_NewSpans, m_SpanCount);
                m_Spans = m_NewSpans;
                m_Spans[m_SpanCount].Set(m_Start, m_NewFont);
                m_NewFont.AddReference();
                if (MakeAndInsertPostTextSpan)
                {
                    m_Spans[m_SpanCount + 1].Set(m_End, m_Current);
                    m_Current.AddReference();
                }
                m_SpanCount += 1 + (MakeAndInsertPostTextSpan ? 1 : 0);
                m_SpansIndex = m_SpanCount;
                break;
            }
            // The run at the cursor starts at m_Start here. If it reaches past m_End, it is split
            // by inserting a copy of it at m_End, which takes its own reference to the old font.
            // Example: one run 0 (A) over 10 characters and a range from 0 to 4 give 0 (A), 4 (A),
            // and the lines below turn the first entry into 0 (B).
            if (m_SpansIndex + 1 < m_SpanCount && m_Spans[m_SpansIndex + 1].GetPosition() > m_End || m_SpansIndex + 1 == m_SpanCount && m_End < m_Sprite.GetLength())
            {
                m_NewSpans = new EscapedNameBuffer.NameEntry[m_SpanCount + 1];
                Array.Copy(m_Spans, m_NewSpans, m_SpansIndex + 1);
                Array.Copy(m_Spans, m_SpansIndex, m_NewSpans, m_SpansIndex + 1, m_SpanCount - m_SpansIndex);
                m_Spans = m_NewSpans;
                m_Spans[m_SpansIndex + 1].SetPosition(m_End);
                m_Spans[m_SpansIndex + 1].GetFont().AddReference();
                ++m_SpanCount;
            }
            // Swaps the font at the cursor, taking the new reference before releasing the old one,
            // so the count never dips when the run already holds the new font.
            m_NewFont.AddReference();
            m_Spans[m_SpansIndex].GetFont().Release();
            m_Spans[m_SpansIndex].SetFont(m_NewFont);
            break;
        }
        m_NewFont = null;
    }

    /// <summary>
    /// Starts an edit of the current segment. It marks the run array for Commit and returns a copy
    /// of m_Current from the workbook's font table, which the caller changes before calling Apply.
    /// </summary>
    internal FontRecord BeginEdit()
    {
        m_NewSpans = m_Spans;
        return m_NewFont = m_Characters.m_bi.GetWorkbook().GetFonts().CreateCopy(m_Current);
    }

    /// <summary>
    /// Advances to the next run if it starts before m_End, making its start the new segment start.
    /// Otherwise it commits pending edits and sets Current to null, which ends the setters' loops.
    /// A run that Apply inserted at m_End starts exactly at m_End and so ends the walk.
    /// </summary>
    internal void MoveNext()
    {
        ++m_SpansIndex;
        if (m_SpansIndex < m_SpanCount)
        {
            m_Start = m_Spans[m_SpansIndex].GetPosition();
            if (m_Start < m_End)
            {
                m_Current = m_Spans[m_SpansIndex].GetFont();
                return;
            }
        }
        Commit();
        m_Current = null;
    }

    #endregion
}

//-------------------
// class CharacterFont

internal sealed class CharacterFont : IStoredFontColor, IFont
{
    #region Implementation

    /// <summary>
    /// Font view of a CharacterRange. Getters return values cached by the range's Revalidate, and
    /// setters rewrite the runs under the range.
    /// </summary>
    internal CharacterFont(Workbook workbook, CharacterRange ch)
    { m_Workbook = workbook; m_Ch = ch; }

    public IWorkbookSet WorkbookSet { get { return m_Workbook.WorkbookSet; } }

    internal CharacterRange Characters { get { return m_Ch; } }

    private void Revalidate() { this.m_Ch.Revalidate(); }
    /// <summary>
    /// Strict write check, called by each setter before it builds a cursor.
    /// </summary>
    private void Prepare() { this.m_Ch.ValidateWorkbookSet(true); }

    /// <summary>
    /// Cached values filled by CopyStructureFrom. Each Defined flag stays true while every
    /// overlapping run agrees with the first.
    /// </summary>
    internal bool m_Bold;
    internal bool boldDefined;
    /// <include file='RangeDoc.xml' path='//Member[@name="Bold"]/*' />
    public bool Bold
    {
        get { Revalidate(); return m_Bold; }    
        // Each run overlapping the range is visited once. Only runs whose value differs are
        // copied, changed and reapplied, and MoveNext commits after the last run. The other
        // setters follow the same pattern.
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsBold() != value)
                {
                    Enum.BeginEdit().SetBold(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="BoldDefined"]/*' />
    public bool BoldDefined { get { Revalidate(); return boldDefined; } }

    internal bool colorDefined;
    internal ColorSpec color;
    public ColorSpec InternalColor
    {
        get { Revalidate(); return color; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                // ColorSpec.AreDifferent decides which runs change.
                if (ColorSpec.AreDifferent(Enum.Current.GetColor(), value))
                {
                    Enum.BeginEdit().SetColor(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    ColorSpec IStoredFontColor.GetInternalColor() { return InternalColor; }

    void IStoredFontColor.SetInternalColor(ColorSpec color) { InternalColor = color; }

    /// <include file='RangeDoc.xml' path='//Member[@name="Color"]/*' />
    public SpreadsheetGear.Color Color 
    { 
        // Read through InternalColor, which revalidates.
        get { return InternalColor.GetDisplayColor(m_Workbook, true); }
        set
        {   
            // Prepare runs here and again inside the InternalColor setter.
            Prepare();
            InternalColor = ColorSpec.FromColor(value, true);
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="ColorDefined"]/*' />
    public bool ColorDefined { get { Revalidate(); return colorDefined; } }

    /// <include file='RangeDoc.xml' path='//Member[@name="ColorIndex"]/*' />
    public int ColorIndex 
    { 
        get { Revalidate(); return color.GetColorIndex(m_Workbook, true); }
        set 
        {
            Prepare();
            // The index is turned into a foreground color spec once, and runs are compared with it
            // as in InternalColor.
            ColorSpec spec = ColorSpec.FromForegroundColorIndex(value);

            CharacterRange.FormatRunCursor range = new CharacterRange.FormatRunCursor(this);
            while (range.Current != null)
            {
                if (ColorSpec.AreDifferent(range.Current.GetColor(), spec))
                {
                    range.BeginEdit().SetColor(spec);
                    range.Apply();
                }
                range.MoveNext();
            }
        }
    }

    internal bool m_ItalicDefined;
    internal bool m_Italic;
    /// <include file='RangeDoc.xml' path='//Member[@name="Italic"]/*' />
    public bool Italic 
    { 
        get { Revalidate(); return m_Italic; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsItalic() != value)
                {
                    Enum.BeginEdit().SetItalic(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="ItalicDefined"]/*' />
    public bool ItalicDefined { get { Revalidate(); return m_ItalicDefined; } }

    internal bool m_NameDefined;
    internal string m_Name;
    /// <include file='RangeDoc.xml' path='//Member[@name="Name"]/*' />
    public string Name 
    { 
        get { Revalidate(); return m_Name; }
        set
        {
            Prepare();
            関.쀉(value);
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                // Compared with the workbook set locale's NamesEqual, while UpdateStructure uses a
                // case-insensitive compare with the default culture.
                if (!m_Workbook.workbookSet.GetLocale().NamesEqual(Enum.Current.GetName(), value))
                {
                    Enum.BeginEdit().SetName(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="NameDefined"]/*' />
    public bool NameDefined { get { Revalidate(); return m_NameDefined; } }

    internal bool m_OutlineFontDefined;
    internal bool m_OutlineFont;
    /// <include file='RangeDoc.xml' path='//Member[@name="OutlineFont"]/*' />
    public bool OutlineFont 
    { 
        get { Revalidate(); return m_OutlineFont; }    
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsOutline() != value)
                {
                    Enum.BeginEdit().SetOutline(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="OutlineFontDefined"]/*' />
    public bool OutlineFontDefined { get { Revalidate(); return m_OutlineFontDefined; } }

    internal bool m_ShadowDefined;
    internal bool m_Shadow;
    /// <include file='RangeDoc.xml' path='//Member[@name="Shadow"]/*' />
    public bool Shadow 
    { 
        get { Revalidate(); return m_Shadow; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsShadow() != value)
                {
                    Enum.BeginEdit().SetShadow(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="ShadowDefined"]/*' />
    public bool ShadowDefined { get { Revalidate(); return m_ShadowDefined; } }

    internal bool m_SizeDefined;
    internal int m_Size;
    /// <include file='RangeDoc.xml' path='//Member[@name="Size"]/*' />
    public double Size 
    { 
        // Size is held in twentieths of a point, so 220 reads as 11.0.
        get { Revalidate(); return m_Size / 20.0; }
        set
        {
            Prepare();
            // Rounded to the nearest twentieth: 10.53 becomes 210.6, which is stored as 211.
            double NewSize = Math.Round(value * 20.0);
            関.뽔(NewSize);
            int NewSizeInt = (int)NewSize;
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.GetSize() != NewSizeInt)
                {
                    Enum.BeginEdit().SetSize(NewSizeInt);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="SizeDefined"]/*' />
    public bool SizeDefined { get { Revalidate(); return m_SizeDefined; } }

    internal bool m_StrikethroughDefined;
    internal bool m_Strikethrough;
    /// <include file='RangeDoc.xml' path='//Member[@name="Strikethrough"]/*' />
    public bool Strikethrough 
    { 
        get { Revalidate(); return m_Strikethrough; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsStrikethrough() != value)
                {
                    Enum.BeginEdit().SetStrikethrough(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="StrikethroughDefined"]/*' />
    public bool StrikethroughDefined { get { Revalidate(); return m_StrikethroughDefined; } }

    internal bool m_SubscriptDefined;
    internal bool m_Subscript;
    /// <include file='RangeDoc.xml' path='//Member[@name="Subscript"]/*' />
    public bool Subscript 
    { 
        get { Revalidate(); return m_Subscript; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsSubscript() != value)
                {
                    Enum.BeginEdit().SetSubscript(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="SubscriptDefined"]/*' />
    public bool SubscriptDefined { get { Revalidate(); return m_SubscriptDefined; } }

    internal bool m_SuperscriptDefined;
    internal bool m_Superscript;
    /// <include file='RangeDoc.xml' path='//Member[@name="Superscript"]/*' />
    public bool Superscript 
    { 
        get { Revalidate(); return m_Superscript; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.IsSuperscript() != value)
                {
                    Enum.BeginEdit().SetSuperscript(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="SuperscriptDefined"]/*' />
    public bool SuperscriptDefined { get { Revalidate(); return m_SuperscriptDefined; } }

    /// <include file='RangeDoc.xml' path='//Member[@name="ThemeColor"]/*' />
    public ColorSchemeIndex ThemeColor 
    { 
        get { Revalidate(); return color.GetSchemeIndex(); }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                // Each run keeps its own scaled tint and takes the new scheme index, so different
                // runs can end up with different specs.
                ColorSpec u = ColorSpec.FromTheme(value, Enum.Current.GetColor().GetScaledTint());
                if (ColorSpec.AreDifferent(Enum.Current.GetColor(), u))
                {
                    Enum.BeginEdit().SetColor(u);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="TintAndShade"]/*' />
    public double TintAndShade 
    { 
        get { Revalidate(); return color.GetTint(); }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                // Each run keeps its scheme index and takes the new scaled tint. A run is changed
                // only when the result is a theme color spec that differs from its current color.
                ColorSpec u = ColorSpec.FromTheme(Enum.Current.GetColor().GetSchemeIndex(), (int)ColorSpec.ScaleTint(value));
                if (u.GetKind() == ColorSpec.ColorKind.Theme && ColorSpec.AreDifferent(Enum.Current.GetColor(), u))
                {
                    Enum.BeginEdit().SetColor(u);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    internal bool m_UnderlineDefined;
    internal UnderlineStyle m_Underline;
    /// <include file='RangeDoc.xml' path='//Member[@name="Underline"]/*' />
    public UnderlineStyle Underline 
    { 
        get { Revalidate(); return m_Underline; }
        set
        {
            Prepare();
            CharacterRange.FormatRunCursor Enum = new CharacterRange.FormatRunCursor(this);
            while (Enum.Current != null)
            {
                if (Enum.Current.GetUnderline() != value)
                {
                    Enum.BeginEdit().SetUnderline(value);
                    Enum.Apply();
                }
                Enum.MoveNext();
            }
        }
    }

    /// <include file='RangeDoc.xml' path='//Member[@name="UnderlineDefined"]/*' />
    public bool UnderlineDefined { get { Revalidate(); return m_UnderlineDefined; } }

    /// <summary>
    /// Called for each overlapping run after the first. It only clears Defined flags where the run
    /// differs from the cached values and never updates the values, so they keep the first run's
    /// settings.
    /// </summary>
    internal void UpdateStructure(FontRecord src)
    {
        if (m_Bold != src.IsBold())
            boldDefined = false;

        if (ColorSpec.AreDifferent(color, src.GetColor()))
            colorDefined = false;

        if (m_Size != src.GetSize())
            m_SizeDefined = false;

        if (m_Italic != src.IsItalic())
            m_ItalicDefined = false;

        // Names that differ only in case count as equal here.
        if (WorkbookCulture.Default.CompareIgnoreCase(m_Name, src.GetName()) != 0)
            m_NameDefined = false;

        if (m_OutlineFont != src.IsOutline())
            m_OutlineFontDefined = false;

        if (m_Shadow != src.IsShadow())
            m_ShadowDefined = false;

        if (m_Strikethrough != src.IsStrikethrough())
            m_StrikethroughDefined = false;

        if (m_Subscript != src.IsSubscript())
            m_SubscriptDefined = false;

        if (m_Superscript != src.IsSuperscript())
            m_SuperscriptDefined = false;

        if (m_Underline != src.GetUnderline())
            m_UnderlineDefined = false;
    }

    /// <summary>
    /// Takes every value from the first overlapping run and marks each one defined, resetting flags
    /// cleared by an earlier pass.
    /// </summary>
    internal void CopyStructureFrom(FontRecord src)
    {
        m_Bold = src.IsBold();
        boldDefined = true;
        this.color = src.GetColor();
        colorDefined = true;
        m_Size = src.GetSize();
        m_SizeDefined = true;
        m_Italic = src.IsItalic();
        m_ItalicDefined = true;
        m_Name = src.GetName();
        m_NameDefined = true;
        m_OutlineFont = src.IsOutline();
        m_OutlineFontDefined = true;
        m_Shadow = src.IsShadow();
        m_ShadowDefined = true;
        m_Strikethrough = src.IsStrikethrough();
        m_StrikethroughDefined = true;
        m_Subscript = src.IsSubscript();
        m_SubscriptDefined = true;
        m_Superscript = src.IsSuperscript();
        m_SuperscriptDefined = true;
        m_Underline = src.GetUnderline();
        m_UnderlineDefined = true;
    }

    internal readonly CharacterRange m_Ch;
    private readonly Workbook m_Workbook;

    #endregion
}

}
