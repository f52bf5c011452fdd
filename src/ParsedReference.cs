using System;
using SpreadsheetGear;

#nullable disable

/// <summary>
/// Result of parsing an optional workbook and sheet prefix and then a range or name in a formula.
/// </summary>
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
  internal AreaReferencePtg Book;
  internal AreaEndPtg FirstSheetRef;
  internal AreaEndPtg LastSheetRef;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsResolved() => this.Resolved;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool HasName() => !this.Name.IsEmpty();

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsNameEmpty() => this.Name.IsEmpty();

  /// <summary>
  /// Makes the reference point at a single sheet, which marks it as a 3D reference.
  /// </summary>
  internal void SetSheet(Worksheet worksheet)
  {
    worksheet.GetName(out this.FirstSheet);
    this.LastSheet.Clear();
    this.Resolved = true;
  }

  /// <summary>
  /// On every false return the cursor goes back to where it started, so a caller can try another
  /// form of reference. Some fields may already have been cleared.
  /// </summary>
  internal bool TryParsePrefix(Workbook workbook, ref TextCursor text, ReferenceStyle style)
  {
    int start = text.GetPosition();
    this.Path.Clear();
    this.ObjectName.Clear();
    this.FirstSheet.Clear();
    this.LastSheet.Clear();
    TextCursor part;
    if (text.Peek() == '\'')
    {
      if (!text.TryReadQuoted(out part))
      {
        text.SetPosition(start);
        return false;
      }
      // A quoted part followed by a topic makes an external reference, and the quoted text becomes
      // the path.
      if (!this.Resolved && this.TryParseTopic(ref text))
      {
        this.Path = part;
        return true;
      }
      if (!text.TryConsume('!'))
      {
        text.SetPosition(start);
        return false;
      }
      // In a quoted part, a bracket form splits into path, then the book inside the brackets, then
      // sheet text. An empty name between the brackets fails.
      int open = part.IndexOf('[');
      if (open >= 0)
      {
        if (open > 0)
        {
          part.Slice(out this.Path, 0, open);
          part.Advance(open);
        }
        part.SkipChar();
        int close = part.IndexOf(']');
        if (close <= 0)
        {
          text.SetPosition(start);
          return false;
        }
        part.Slice(out this.ObjectName, 0, close);
        part.Advance(close + 1);
      }
      else
      {
        // With no brackets, the scan runs back to the last slash or backslash. Text up to and
        // including that slash is the path, and the rest becomes the object name. When there is no
        // slash the whole part stays as the sheet text.
        int index = part.RemainingLength();
        while (index > 0)
        {
          char ch = part.CharAt(index - 1);
          if (ch != '\\' && ch != '/')
          {
            --index;
          }
          else
          {
            part.Slice(out this.Path, 0, index);
            part.Slice(out this.ObjectName, index, part.RemainingLength() - index);
            part.Advance(part.RemainingLength());
            break;
          }
        }
      }
      // A colon splits the text into first and last sheets. A leading colon or an empty last sheet
      // is rejected.
      int colon = part.IndexOf(':');
      if (colon < 0)
      {
        part.TakeRest(out this.FirstSheet);
        return true;
      }
      if (colon > 0)
      {
        part.Slice(out this.FirstSheet, 0, colon);
        part.Slice(out this.LastSheet, colon + 1, part.RemainingLength() - (colon + 1));
        if (!this.LastSheet.IsEmpty())
          return true;
      }
      this.FirstSheet.Clear();
      text.SetPosition(start);
      return false;
    }
    if (text.TryConsume('['))
    {
      int close = text.FindClosing('[', ']');
      if (close <= 0)
      {
        text.SetPosition(start);
        return false;
      }
      text.Slice(out this.ObjectName, 0, close);
      text.Advance(close + 1);
      OpenXmlPackage package = workbook.workbookSet.GetOpenXmlPackage();
      if (!this.Resolved && package != null)
      {
        int position = this.ObjectName.GetPosition();
        int index;
        // A book written only as a number is read as a 1-based index into the package's external
        // links. For example, "[2]" selects entry 1.
        bool isIndex = this.ObjectName.TryReadInt32(out index) && this.ObjectName.IsEmpty();
        this.ObjectName.SetPosition(position);
        if (isIndex)
        {
          --index;
          if (index >= 0 && index < package.WorkbookPart.ExternalReferences.Count && package.WorkbookPart.ExternalReferences.Get(index).IsWorkbookLink() && this.TryParseItem(ref text))
            return true;
        }
      }
    }
    if (text.TryReadIdentifier(out part))
    {
      part.TakeRest(out this.FirstSheet);
      if (text.TryConsume(':'))
      {
        CellPosition cell;
        // A first part that parses as a cell means the colon belongs to a range such as A1:B2 and
        // not a sheet span, so the prefix is dropped.
        if (this.FirstSheet.TryReadCell(0, 0, out cell, style) || !text.TryReadIdentifier(out part))
        {
          this.FirstSheet.Clear();
          text.SetPosition(start);
          return false;
        }
        part.TakeRest(out this.LastSheet);
      }
    }
    else if (this.ObjectName.TotalLength() == 0)
    {
      text.SetPosition(start);
      return false;
    }
    // A book with no sheet, such as "[x]!", succeeds without resolving. When a sheet is named, its
    // book must resolve.
    if (text.TryConsume('!') && (this.FirstSheet.IsEmpty() || this.TryResolveBook(workbook)))
      return true;
    this.FirstSheet.Clear();
    this.LastSheet.Clear();
    text.SetPosition(start);
    return false;
  }

  internal bool TryParseTopic(ref TextCursor text)
  {
    int start = text.GetPosition();
    if (text.TryConsume('|') && text.TryReadQuoted(out this.ObjectName) && this.ObjectName.RemainingLength() != 0 && this.TryParseItem(ref text))
      return true;
    text.SetPosition(start);
    return false;
  }

  internal bool TryParseItem(ref TextCursor text)
  {
    int start = text.GetPosition();
    if (text.TryConsume('!') && text.TryReadQuoted(out this.Name) && this.Name.RemainingLength() != 0)
    {
      this.IsExternal = true;
      return true;
    }
    text.SetPosition(start);
    return false;
  }

  internal PtgKind Parse(
    Workbook workbook,
    ref TextCursor text,
    int row,
    int column,
    ReferenceStyle style,
    bool relaxed)
  {
    int start = text.GetPosition();
    if (this.TryParsePrefix(workbook, ref text, style))
    {
      // External references return at once, and the name read by TryParseItem is kept.
      if (this.IsExternal)
        return PtgKind.External;
      this.Resolved = true;
    }
    this.Name.Clear();
    if (text.TryReadRange(row, column, out this.Range, style, false, relaxed))
    {
      if (workbook.workbookSet.clampRanges)
        this.Range.Clamp();
      return this.Range.IsRange() ? (this.Resolved ? PtgKind.Area3d : PtgKind.Area) : (this.Resolved ? PtgKind.Ref3d : PtgKind.Ref);
    }
    if (text.TryReadName(out this.Name))
    {
      if (text.Peek() == '|')
      {
        this.Path = this.Name;
        return !this.TryParseTopic(ref text) ? PtgKind.None : PtgKind.External;
      }
      // A name with a sheet span is invalid, since a span of sheets cannot qualify a name.
      return !this.LastSheet.IsEmpty() ? PtgKind.None : (this.Resolved ? PtgKind.NameX : PtgKind.Name);
    }
    ValueError error;
    // A #REF! error counts only after a prefix, which gives a 3D error reference.
    if (this.Resolved && text.TryReadError(out error) && error == ValueError.Ref)
      return PtgKind.RefErr3d;
    text.SetPosition(start);
    return PtgKind.None;
  }

  internal void AppendName(ref EscapedNameBuffer buffer) => this.Name.AppendTo(ref buffer);

  /// <summary>
  /// Returns null for any reference to another book, to no sheet, or to a span of sheets.
  /// </summary>
  internal Worksheet FindWorksheet(Workbook workbook)
  {
    return !this.ObjectName.IsEmpty() || this.FirstSheet.IsEmpty() || !this.LastSheet.IsEmpty() ? (Worksheet) null : workbook.FindWorksheet(this.FirstSheet);
  }

  /// <summary>
  /// A failed lookup resets Book so that a later call tries again. Each book found is added to the
  /// workbook set's link list.
  /// </summary>
  internal bool TryResolveBook(Workbook workbook)
  {
    if (this.Book == null)
    {
      if (!this.ObjectName.IsEmpty())
      {
        if (!this.Path.IsEmpty())
        {
          // Path and book name are joined into one name before the lookup, and Path is then
          // cleared.
          EscapedNameBuffer buffer = new EscapedNameBuffer(this.Path.RemainingLength() + this.ObjectName.RemainingLength());
          this.Path.AppendTo(ref buffer);
          this.Path.Clear();
          this.ObjectName.AppendNameTo(ref buffer);
          this.ObjectName = new TextCursor(this.ObjectName.Origin(), buffer);
        }
        this.Book = workbook.FindBook(this.ObjectName, false);
        if (this.Book == null)
          return false;
        workbook.workbookSet.links.books.Add((LinkTarget) this.Book);
        if (!this.FirstSheet.IsEmpty())
        {
          this.FirstSheetRef = this.Book.FindSheet(this.FirstSheet);
          if (this.FirstSheetRef == null)
          {
            this.Book = (AreaReferencePtg) null;
            return false;
          }
          if (!this.LastSheet.IsEmpty())
          {
            this.LastSheetRef = this.Book.FindSheet(this.LastSheet);
            if (this.LastSheetRef == null)
            {
              this.Book = (AreaReferencePtg) null;
              this.FirstSheetRef = (AreaEndPtg) null;
              return false;
            }
          }
          else
            this.LastSheetRef = this.FirstSheetRef;
        }
      }
      else
      {
        this.Book = workbook.workbookSet.GetSelfBook();
        if (this.Book == null)
        {
          this.Book = workbook.CreateSelfBook(false);
          workbook.workbookSet.links.books.Add((LinkTarget) this.Book);
        }
        this.FirstSheetRef = this.Book.FindSheet(this.FirstSheet);
        if (this.FirstSheetRef != null)
        {
          this.LastSheetRef = this.LastSheet.TotalLength() != 0 ? this.Book.FindSheet(this.LastSheet) : this.FirstSheetRef;
          if (this.LastSheetRef == null)
          {
            this.Book = (AreaReferencePtg) null;
            this.FirstSheetRef = (AreaEndPtg) null;
            return false;
          }
        }
        else
        {
          if (this.LastSheet.TotalLength() != 0)
          {
            this.Book = (AreaReferencePtg) null;
            return false;
          }
          // When a sheet name matches no sheet in the current book, it is tried as a book name
          // instead. This is not allowed when a last sheet is given.
          this.Book = workbook.FindBook(this.FirstSheet, false);
          if (this.Book == null)
            return false;
          workbook.workbookSet.links.books.Add((LinkTarget) this.Book);
        }
      }
    }
    return true;
  }
}
