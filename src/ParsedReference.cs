/*
 * Parses the prefix and body of a formula reference, picks a token kind for it, and can resolve
 * book and sheet names against the workbook's external-reference links. Parse first calls
 * TryParsePrefix, which fills Path, ObjectName, FirstSheet and LastSheet from forms such as
 * 'dir\[Book]Sheet1:Sheet3'! or [Book]Sheet1!. It then tries a cell range, a name or a Ref error
 * on the rest. TryResolveBook turns the stored names into Book and sheet links and keeps them in
 * Book. Each failing step puts the cursor back where it started, so the caller can try another
 * reading.
 */
using System;
using SpreadsheetGear;

#nullable disable

internal struct ParsedReference
{
  internal TextCursor ObjectName;
  internal bool Resolved;
  internal bool IsExternal;
  internal TextCursor Name;
  internal TextCursor Path;
  internal GridRect Range;
  internal TextCursor FirstSheet;
  internal TextCursor LastSheet;
  internal FormulaCore.AreaReferencePtg Book;
  internal FormulaCore.AreaReferencePtg.AreaEndPtg FirstSheetRef;
  internal FormulaCore.AreaReferencePtg.AreaEndPtg LastSheetRef;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsResolved() => this.Resolved;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool HasName() => !this.Name.AtEnd;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsNameEmpty() => this.Name.AtEnd;

  /// <summary>
  /// Points the reference at one worksheet and marks it Resolved. That makes TryParsePrefix skip
  /// the topic and numbered-link forms and makes Parse choose the 3-D token kinds.
  /// </summary>
  internal void SetSheet(Worksheet worksheet)
  {
    worksheet.CreateCursor(out this.FirstSheet);
    this.LastSheet.Reset();
    this.Resolved = true;
  }

  internal bool TryParsePrefix(Workbook workbook, ref TextCursor text, ReferenceStyle style)
  {
    // Every failing branch below resets text to this position before returning false.
    int start = text.Position;
    this.Path.Reset();
    this.ObjectName.Reset();
    this.FirstSheet.Reset();
    this.LastSheet.Reset();
    TextCursor part;
    if (text.Current == '\'')
    {
      if (!text.TryReadQuotedName(out part))
      {
        text.Position = start;
        return false;
      }
      // Form 'name'|'topic'!'item': the quoted text before '|' becomes Path, and TryParseItem sets
      // IsExternal.
      if (!this.Resolved && this.TryParseTopic(ref text))
      {
        this.Path = part;
        return true;
      }
      if (!text.Skip('!'))
      {
        text.Position = start;
        return false;
      }
      // With brackets, text before '[' is the path and text inside is the book.
      // 'dir\[Book.xls]Sheet1' gives Path dir\ and ObjectName Book.xls and leaves Sheet1. An empty
      // book as in '[]Sheet1' fails.
      int open = part.IndexOf('[');
      if (open >= 0)
      {
        if (open > 0)
        {
          part.Slice(out this.Path, 0, open);
          part.Advance(open);
        }
        part.Advance();
        int close = part.IndexOf(']');
        if (close <= 0)
        {
          text.Position = start;
          return false;
        }
        part.Slice(out this.ObjectName, 0, close);
        part.Advance(close + 1);
      }
      else
      {
        // Without brackets, the scan runs back to the last '\' or '/'. 'C:\dir\Book.xls' gives
        // Path C:\dir\ and ObjectName Book.xls and consumes all of part. With no separator, the
        // whole part is kept as sheet text.
        int index = part.Remaining;
        while (index > 0)
        {
          char ch = part[index - 1];
          if (ch != '\\' && ch != '/')
          {
            --index;
          }
          else
          {
            part.Slice(out this.Path, 0, index);
            part.Slice(out this.ObjectName, index, part.Remaining - index);
            part.Advance(part.Remaining);
            break;
          }
        }
      }
      // A colon marks a sheet span: Sheet1:Sheet3 sets both ends, while a leading colon or an
      // empty last sheet fails.
      int colon = part.IndexOf(':');
      if (colon < 0)
      {
        part.Clone(out this.FirstSheet);
        return true;
      }
      if (colon > 0)
      {
        part.Slice(out this.FirstSheet, 0, colon);
        part.Slice(out this.LastSheet, colon + 1, part.Remaining - (colon + 1));
        if (!this.LastSheet.AtEnd)
          return true;
      }
      this.FirstSheet.Reset();
      text.Position = start;
      return false;
    }
    if (text.Skip('['))
    {
      // A result of 0 or less fails, which covers an empty book name such as [].
      int close = text.IndexOfClosing('[', ']');
      if (close <= 0)
      {
        text.Position = start;
        return false;
      }
      text.Slice(out this.ObjectName, 0, close);
      text.Advance(close + 1);
      OpenXmlPackage package = workbook.workbookSet.GetOpenXmlPackage();
      if (!this.Resolved && package != null)
      {
        int position = this.ObjectName.Position;
        int index;
        // A bare number is a 1-based index into the ordered links, so [2] picks links[1]. The
        // cursor is rewound so that ObjectName still holds the digits if this branch is not taken.
        bool isIndex = this.ObjectName.TryReadInteger(out index) && this.ObjectName.AtEnd;
        this.ObjectName.Position = position;
        if (isIndex)
        {
          --index;
          // The file's links are the workbook's link pool in file order (read before the formulas);
          // an add-in link is not a book (guess: the pool order is the file order).
          FormulaCore.AreaReferencePtg[] links = workbook.GetExternalReferencesInternal().GetValuesOrdered();
          if (index >= 0 && index < links.Length && !links[index].IsAddIn() && this.TryParseItem(ref text))
            return true;
        }
      }
    }
    if (text.TryReadName(out part))
    {
      part.Clone(out this.FirstSheet);
      if (text.Skip(':'))
      {
        CellAddress cell;
        // If the text before ':' reads as a cell, as in A1:B2, it is a range and not a sheet span,
        // so the prefix is rejected.
        if (this.FirstSheet.TryParseCell(0, 0, out cell, style) || !text.TryReadName(out part))
        {
          this.FirstSheet.Reset();
          text.Position = start;
          return false;
        }
        part.Clone(out this.LastSheet);
      }
    }
    else if (this.ObjectName.Remaining == 0)
    {
      text.Position = start;
      return false;
    }
    // A prefix must end in '!'. With no sheet, as in [Book]!, it is accepted without looking up
    // the book.
    if (text.Skip('!') && (this.FirstSheet.AtEnd || this.TryResolveBook(workbook)))
      return true;
    this.FirstSheet.Reset();
    this.LastSheet.Reset();
    text.Position = start;
    return false;
  }

  internal bool TryParseTopic(ref TextCursor text)
  {
    int start = text.Position;
    if (text.Skip('|') && text.TryReadQuotedName(out this.ObjectName) && this.ObjectName.Remaining != 0 && this.TryParseItem(ref text))
      return true;
    text.Position = start;
    return false;
  }

  internal bool TryParseItem(ref TextCursor text)
  {
    int start = text.Position;
    if (text.Skip('!') && text.TryReadQuotedName(out this.Name) && this.Name.Remaining != 0)
    {
      this.IsExternal = true;
      return true;
    }
    text.Position = start;
    return false;
  }

  internal FormulaCore.FormulaTokens.FormulaTokenCode Parse(
    Workbook workbook,
    ref TextCursor text,
    int row,
    int column,
    ReferenceStyle style,
    bool relaxed)
  {
    int start = text.Position;
    if (this.TryParsePrefix(workbook, ref text, style))
    {
      // External topic or item forms return at once. Any other prefix makes the reference
      // Resolved, so the 3-D kinds are chosen below.
      if (this.IsExternal)
        return FormulaCore.FormulaTokens.FormulaTokenCode.Ớ;
      this.Resolved = true;
    }
    this.Name.Reset();
    if (text.TryParseRange(row, column, out this.Range, style, false, relaxed))
    {
      // The other build clamped the range here under a set option; V1's set holds no such option
      // and TryParseRange already keeps the range on the grid (guess: dropped).
      return this.Range.IsRange ? (this.Resolved ? FormulaCore.FormulaTokens.FormulaTokenCode.Area3d : FormulaCore.FormulaTokens.FormulaTokenCode.Area) : (this.Resolved ? FormulaCore.FormulaTokens.FormulaTokenCode.ᾏ : FormulaCore.FormulaTokens.FormulaTokenCode.Ref);
    }
    // A name followed by '|' starts the topic form. A name after a sheet span gives 뽔; after a
    // single-sheet prefix it gives Ớ.
    if (text.TryReadName(out this.Name))
    {
      if (text.Current == '|')
      {
        this.Path = this.Name;
        return !this.TryParseTopic(ref text) ? FormulaCore.FormulaTokens.FormulaTokenCode.뽔 : FormulaCore.FormulaTokens.FormulaTokenCode.Ớ;
      }
      return !this.LastSheet.AtEnd ? FormulaCore.FormulaTokens.FormulaTokenCode.뽔 : (this.Resolved ? FormulaCore.FormulaTokens.FormulaTokenCode.Ớ : FormulaCore.FormulaTokens.FormulaTokenCode.Name);
    }
    ValueError error;
    // After a prefix, only the Ref error value is accepted, and it gives RefErr3d.
    if (this.Resolved && text.TryParseError(out error) && error == ValueError.Ref)
      return FormulaCore.FormulaTokens.FormulaTokenCode.RefErr3d;
    text.Position = start;
    return FormulaCore.FormulaTokens.FormulaTokenCode.뽔;
  }

  internal void AppendName(ref EscapedNameBuffer buffer) => this.Name.CopyTo(ref buffer);

  internal Worksheet FindWorksheet(Workbook workbook)
  {
    // Finds a sheet only for a plain single-sheet prefix: no book name and no LastSheet.
    return !this.ObjectName.AtEnd || this.FirstSheet.AtEnd || !this.LastSheet.AtEnd ? (Worksheet) null : workbook.FindWorksheet(this.FirstSheet);
  }

  /// <summary>
  /// A failed lookup resets Book so that a later call tries again. (The other build also added each
  /// book found to a 'used links' list of the set; V1 holds none: the formula that interns the
  /// reference holds the link.)
  /// </summary>
  internal bool TryResolveBook(Workbook workbook)
  {
    // A Book found by an earlier call is kept, and the method returns true without any lookup.
    if (this.Book == null)
    {
      if (!this.ObjectName.AtEnd)
      {
        // Path and book are joined into one name for the lookup, and Path is cleared so a later
        // call does not join them twice.
        if (!this.Path.AtEnd)
        {
          EscapedNameBuffer buffer = new EscapedNameBuffer(this.Path.Remaining + this.ObjectName.Remaining);
          this.Path.CopyTo(ref buffer);
          this.Path.Reset();
          this.ObjectName.CopyTo(ref buffer);
          this.ObjectName = new TextCursor(this.ObjectName.Locale, buffer);
        }
        this.Book = workbook.GetExternalReferencesInternal().FindBook(this.ObjectName, false);
        if (this.Book == null)
          return false;
        // Sheet links are looked up in that book. When no last sheet was given, LastSheetRef
        // copies FirstSheetRef.
        if (!this.FirstSheet.AtEnd)
        {
          this.FirstSheetRef = this.Book.FindSheet(this.FirstSheet);
          if (this.FirstSheetRef == null)
          {
            this.Book = (FormulaCore.AreaReferencePtg) null;
            return false;
          }
          if (!this.LastSheet.AtEnd)
          {
            this.LastSheetRef = this.Book.FindSheet(this.LastSheet);
            if (this.LastSheetRef == null)
            {
              this.Book = (FormulaCore.AreaReferencePtg) null;
              this.FirstSheetRef = (FormulaCore.AreaReferencePtg.AreaEndPtg) null;
              return false;
            }
          }
          else
            this.LastSheetRef = this.FirstSheetRef;
        }
      }
      else
      {
        // The workbook's own link, made on first use.
        this.Book = workbook.GetExternalReferencesInternal().GetSelfBook(true);
        // A prefix without a book names sheets of this workbook first.
        this.FirstSheetRef = this.Book.FindSheet(this.FirstSheet);
        if (this.FirstSheetRef != null)
        {
          this.LastSheetRef = this.LastSheet.Remaining != 0 ? this.Book.FindSheet(this.LastSheet) : this.FirstSheetRef;
          if (this.LastSheetRef == null)
          {
            this.Book = (FormulaCore.AreaReferencePtg) null;
            this.FirstSheetRef = (FormulaCore.AreaReferencePtg.AreaEndPtg) null;
            return false;
          }
        }
        else
        {
          // If no such sheet exists, a lone name is tried as a book name, as in Other!x. A span
          // whose first sheet is unknown fails.
          if (this.LastSheet.Remaining != 0)
          {
            this.Book = (FormulaCore.AreaReferencePtg) null;
            return false;
          }
          this.Book = workbook.GetExternalReferencesInternal().FindBook(this.FirstSheet, false);
          if (this.Book == null)
            return false;
        }
      }
    }
    return true;
  }
}
