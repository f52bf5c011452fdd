/*
 * Keeps a workbook's built-in document properties as DocumentProperty entries in one list sorted
 * by property id, where GetOrAdd creates entries on demand and Find locates them. Interface
 * getters and setters call CheckOpen, then go through the Get and Set helpers, which validate with
 * CustomDocumentProperty's static checks and call MarkChanged only when the stored value changes.
 * Count, IsEmpty and the integer indexer count only entries whose value is non-null, a number held
 * in activeCount. Read and Write map the entries to and from the core-properties XML element, and
 * SetDefaults fills in the author and dates.
 */
using System;
using System.Xml;
using SpreadsheetGear;

internal class BuiltinDocumentProperties
  : SpreadsheetGear.IBuiltinDocumentProperties
  , SpreadsheetGear.IDocumentProperties
{
  /// <summary>
  /// Owning workbook, through which every open check and change notification goes; Detach sets it
  /// to null.
  /// </summary>
  private Workbook workbook;
  /// <summary>
  /// Entries are kept in ascending GetIndex order, which Find and GetOrAdd rely on to stop early;
  /// an entry may exist while holding a null value.
  /// </summary>
  private StructList<DocumentProperty> items;
  /// <summary>
  /// Number of entries with a non-null value, as assumed by Count, IsEmpty and the integer indexer;
  /// within this class it changes only through IncrementCount and DecrementCount.
  /// </summary>
  private int activeCount;

  internal BuiltinDocumentProperties(Workbook parent)
  {
    workbook = parent;
    // Prepares the list before any Find or GetOrAdd reads or inserts into it.
    items.Initialize();
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal int GetCount() { return activeCount; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal bool IsEmpty() { return (activeCount == 0); }

  int SpreadsheetGear.IDocumentProperties.Count
  {
    get
    {
      CheckOpen();
      return activeCount;
    }
  }

  SpreadsheetGear.IWorkbook SpreadsheetGear.IDocumentProperties.Parent
  {
    get { return workbook; }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Title
  {
    get { return GetString(BuiltinPropertyIds.FirstId); }
    set { SetString(BuiltinPropertyIds.FirstId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Subject
  {
    get { return GetString(BuiltinPropertyIds.SubjectId); }
    set { SetString(BuiltinPropertyIds.SubjectId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Author
  {
    get { return GetString(BuiltinPropertyIds.AuthorId); }
    set { SetString(BuiltinPropertyIds.AuthorId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Keywords
  {
    get { return GetString(BuiltinPropertyIds.KeywordsId); }
    set { SetString(BuiltinPropertyIds.KeywordsId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Comments
  {
    get { return GetString(BuiltinPropertyIds.CommentsId); }
    set { SetString(BuiltinPropertyIds.CommentsId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.LastAuthor
  {
    get { return GetString(BuiltinPropertyIds.LastAuthorId); }
    set { SetString(BuiltinPropertyIds.LastAuthorId, value); }
  }

  System.Nullable<int> SpreadsheetGear.IBuiltinDocumentProperties.RevisionNumber
  {
    get { return GetInt(BuiltinPropertyIds.RevisionNumberId); }
    set { SetRevisionNumber(value); }
  }

  System.Nullable<System.DateTime> SpreadsheetGear.IBuiltinDocumentProperties.LastPrintDate
  {
    get { return GetDate(BuiltinPropertyIds.LastPrintDateId); }
    set { SetDate(BuiltinPropertyIds.LastPrintDateId, value); }
  }

  System.Nullable<System.DateTime> SpreadsheetGear.IBuiltinDocumentProperties.CreationDate
  {
    get { return GetDate(BuiltinPropertyIds.CreationDateId); }
    set { SetDate(BuiltinPropertyIds.CreationDateId, value); }
  }

  System.Nullable<System.DateTime> SpreadsheetGear.IBuiltinDocumentProperties.LastSaveTime
  {
    get { return GetDate(BuiltinPropertyIds.LastSaveTimeId); }
    set { SetDate(BuiltinPropertyIds.LastSaveTimeId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.ContentStatus
  {
    get { return GetString(BuiltinPropertyIds.ContentStatusId); }
    set { SetString(BuiltinPropertyIds.ContentStatusId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Category
  {
    get { return GetString(BuiltinPropertyIds.CategoryId); }
    set { SetString(BuiltinPropertyIds.CategoryId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.Language
  {
    get { return GetString(BuiltinPropertyIds.LanguageId); }
    set { SetString(BuiltinPropertyIds.LanguageId, value); }
  }

  string SpreadsheetGear.IBuiltinDocumentProperties.DocumentVersion
  {
    get { return GetString(BuiltinPropertyIds.DocumentVersionId); }
    set { SetString(BuiltinPropertyIds.DocumentVersionId, value); }
  }

  void SpreadsheetGear.IDocumentProperties.Clear()
  {
    CheckOpen();
    ClearAll();
  }

  /// <summary>
  /// Entries stay in the list with their values cleared, so later lookups still find them; nothing
  /// happens and no change is reported when no entry holds a value.
  /// </summary>
  internal void ClearAll()
  {
    if (!IsEmpty())
    {
      int count = items.GetCount();
      var properties = items.GetItems();
      for (int i = 0; i < count; ++i)
        properties[i].ClearValue();
      MarkChanged();
    }
  }

  internal void IncrementCount()
  {
    ++activeCount;
  }

  internal void DecrementCount()
  {
    --activeCount;
  }

  void SpreadsheetGear.IBuiltinDocumentProperties.InitializeDefaults()
  {
    CheckOpen();
    ClearAll();
    // ClearAll runs first, so the author check and creation-date check in SetDefaults both find
    // null and reset to the current user and time.
    SetDefaults(true, false);
  }

  internal void SetDefaults(bool notify, bool saving)
  {
    // Starting from saving means a save always counts as a change, because it rewrites the last
    // author and save time; example: saving with author and creation date already set still
    // notifies.
    bool fChanged = saving;
    // At most four entries are added below: author, last author, creation date and last save time.
    items.EnsureCapacity(4);

    var author = GetOrAdd(BuiltinPropertyIds.AuthorId);
    // The literal is used only when the workbook set supplies no user name.
    var user = workbook.workbookSet.GetUserName() ?? "SpreadsheetGear User";
    if (author.GetValue() == null)
    {
      author.LoadValue(user);
      fChanged = true;
    }
    if (saving)
      GetOrAdd(BuiltinPropertyIds.LastAuthorId).LoadValue(user);

    var created = GetOrAdd(BuiltinPropertyIds.CreationDateId);
    // The timestamp is needed only when saving (for last save time) or when the creation date is
    // missing; otherwise it stays null and is never stored.
    object now = saving || (created.GetValue() == null) ? (object)CustomDocumentProperty.Now() : null;
    if (created.GetValue() == null)
    {
      created.SetValue(now);
      fChanged = true;
    }
    if (saving)
      GetOrAdd(BuiltinPropertyIds.LastSaveTimeId).SetValue(now);

    if (fChanged && notify)
      NotifyChanged();
  }

  private string GetString(int propertyId)
  {
    CheckOpen();
    // Returns null both when no entry exists and when the entry is empty; the cast assumes the
    // entry holds a string.
    return (string)Find(propertyId)?.GetValue();
  }

  private int? GetInt(int propertyId)
  {
    CheckOpen();
    var property = Find(propertyId);
    var val = (property == null) ? null : property.GetValue();
    return (val == null) ? (int?)null : (int?)val;
  }

  /// <summary>
  /// A non-null value is length-checked before GetOrAdd, so an over-long string throws without
  /// adding an entry; null never creates an entry and only clears an existing one.
  /// </summary>
  private void SetString(int propertyId, string value)
  {
    CheckOpen();
    DocumentProperty property;
    if (value != null)
    {
      CustomDocumentProperty.ValidateString(value, true, true);
      property = GetOrAdd(propertyId);
    }
    else
      property = Find(propertyId);
    if (property != null && property.StoreValue((object)value))
      MarkChanged();
  }

  private void SetRevisionNumber(int? value)
  {
    CheckOpen();
    DocumentProperty revision;
    // Null only clears an existing entry; a value creates the entry if needed and is checked with
    // ValidateRevisionNumber.
    if (value.HasValue)
    {
      revision = GetOrAdd(BuiltinPropertyIds.RevisionNumberId);
      DocumentProperty.ValidateRevisionNumber(value.Value, true);
    }
    else
    {
      revision = Find(BuiltinPropertyIds.RevisionNumberId);
    }
    if ((revision != null) && revision.StoreValue((object)value))
      MarkChanged();
  }

  private System.DateTime? GetDate(int propertyId)
  {
    CheckOpen();
    var val = Find(propertyId)?.GetValue();
    return (val == null) ? (DateTime?)null : (DateTime?)val;
  }

  private void SetDate(int propertyId, System.DateTime? value)
  {
    CheckOpen();
    bool fChanged = false;
    if (value.HasValue)
    {
      var dateTime = value.Value;
      // ValidateDate truncates to whole seconds and converts to UTC before the range check, so the
      // stored value is normalized; example: a local time with 750 ms is stored in UTC with the
      // milliseconds dropped.
      CustomDocumentProperty.ValidateDate(ref dateTime, true);
      fChanged = GetOrAdd(propertyId).StoreValue(dateTime);
    }
    else
    {
      var property = Find(propertyId);
      if (property != null)
        fChanged = property.ClearValue();
    }
    if (fChanged)
      MarkChanged();
  }

  internal void UpdateLastPrintDate()
  {
    // Skipped when no property has a value.
    if (!IsEmpty())
    {
      GetOrAdd(BuiltinPropertyIds.LastPrintDateId).LoadValue(CustomDocumentProperty.Now());
      NotifyChanged();
    }
  }

  internal void Detach()
  {
    workbook = null;
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal ref StructList<DocumentProperty> GetProperties()
  {
    // Returned by reference, so callers work on this field's list itself rather than on a copy.
    return ref items;
  }

  internal bool HasProperties(bool inSummaryInformation)
  {
    var count = items.GetCount();
    var properties = items.GetItems();
    for (int i = 0; i < count; ++i)
    {
      var property = properties[i];
      // BuiltinDefinitions is indexed by property id; example: if only Category holds a value,
      // HasProperties(true) returns false and HasProperties(false) returns true.
      if ((property.GetValue() != null) && (BuiltinDefinitions[property.GetIndex()].InSummaryInformation == inSummaryInformation))
        return true;
    }
    return false;
  }

  internal DocumentProperty Find(int propertyId)
  {
    var count = items.GetCount();
    var properties = items.GetItems();
    for (int i = 0; i < count; ++i)
    {
      var property = properties[i];
      // Because the list is sorted, the first entry with an id at or past the target decides;
      // example: ids [0, 2, 8] and Find(5) stops at 8 and returns null.
      if (property.GetIndex() >= propertyId)
      {
        if (property.GetIndex() == propertyId)
          return property;
        break;
      }
    }
    return null;
  }

  internal DocumentProperty GetOrAdd(int propertyId)
  {
    var count = items.GetCount();
    var properties = items.GetItems();
    int index;
    // The scan leaves index at the sorted insertion point; example: ids [0, 2, 8] and GetOrAdd(5)
    // stops at position 2, so the list becomes [0, 2, 5, 8].
    for (index = 0; index < count; ++index)
    {
      var property = properties[index];
      if (property.GetIndex() >= propertyId)
      {
        if (property.GetIndex() == propertyId)
          return property;
        break;
      }
    }
    var newProperty = new DocumentProperty(workbook, propertyId);
    items.Insert(index, newProperty);
    return newProperty;
  }

  SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.this[int index]
  {
    get
    {
      CheckOpen();
      // The index counts only entries holding values, so it is checked against activeCount rather
      // than the list length.
      if ((index < 0) || (index >= activeCount))
        throw new System.IndexOutOfRangeException("index");

      var properties = items.GetItems();
      int count = items.GetCount();
      for (int i = 0; i < count; ++i)
      {
        var property = properties[i];
        if (property.GetValue() != null)
        {
          // Empty entries are skipped; example: [Title empty, Author set, Created set] with index
          // 1 skips Title, decrements past Author and returns Created.
          if (index-- == 0)
            return property;
        }
      }
      return null;
    }
  }

  internal DocumentProperty GetOrAdd(string name, bool throwIfInvalid)
  {
    var count = BuiltinDefinitions.Length;
    for (int i = 0; i < count; ++i)
    {
      // The definition's position in BuiltinDefinitions serves as the property id passed to
      // GetOrAdd.
      if (FormatWin.NamesEqual(BuiltinDefinitions[i].Name, name))
        return GetOrAdd(i);
    }

    if (throwIfInvalid)
      throw new System.ArgumentException("'" + name + "' is not a valid built-in document property name.");

    return null;
  }

  SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.this[string name]
  {
    get
    {
      CheckOpen();
      // A valid name creates an empty entry if none exists, while an unknown name returns null
      // instead of throwing.
      return GetOrAdd(name, false);
    }
  }

  internal void CheckOpen()
  {
    workbook.EnsureWorkbookOpen();
  }

  internal void MarkChanged()
  {
    workbook.NotifyEdited(WorkbookChangeKind.DocumentProperties);
  }

  internal void NotifyChanged()
  {
    workbook.NotifyChanged(WorkbookChangeKind.DocumentProperties);
  }

  SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.Add(string name, object value)
  {
    CheckOpen();
    // An unknown name throws here; a name whose entry already holds a value is reported as a
    // duplicate; a null value is rejected before AssignValue.
    var property = GetOrAdd(name, true);
    if (property.GetValue() != null)
      FormatWin.ThrowDuplicate(name);
    else if (value == null)
      throw new System.ArgumentNullException("value");
    property.AssignValue(value);
    return property;
  }

  internal struct BuiltinPropertyDefinition
  {
    internal readonly string Name;
    internal readonly DocumentPropertyKind Type;
    internal readonly byte Pid;
    /// <summary>
    /// Separates the summary-information properties from the rest, as HasProperties tests; Pid
    /// values repeat across the two groups (Title and Category both use 2).
    /// </summary>
    internal readonly bool InSummaryInformation;

    internal BuiltinPropertyDefinition(string name, DocumentPropertyKind type, int pid, bool inSummaryInformation = true)
    {
      // Pid is stored as a byte, so the cast keeps only the low eight bits of the given number.
      this.Name = name; this.Type = type; this.Pid = (byte)pid; this.InSummaryInformation = inSummaryInformation;
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal static int DefinitionCount() { return BuiltinDefinitions.Length; }

  internal static readonly System.DateTime BaseDate = new System.DateTime(1899, 12, 31, 0, 0, 0, System.DateTimeKind.Utc);

  internal static System.DateTime ReadDateTime(StyleElementReader reader)
  {
    // Parses the element text as an XML date and returns it in UTC.
    return System.Xml.XmlConvert.ToDateTime(((XmlPartReader)reader).ReadText(), System.Xml.XmlDateTimeSerializationMode.Utc);
  }

  /// <summary>
  /// Array position is the property id, so entries must stay in the same order as
  /// BuiltinPropertyIds, and the 14 entries match its Count.
  /// </summary>
  internal static readonly BuiltinDocumentProperties.BuiltinPropertyDefinition[] BuiltinDefinitions =
  {
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Title",           DocumentPropertyKind.Text,  2),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Subject",         DocumentPropertyKind.Text,  3),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Author",          DocumentPropertyKind.Text,  4),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Keywords",        DocumentPropertyKind.Text,  5),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Comments",        DocumentPropertyKind.Text,  6),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Last author",     DocumentPropertyKind.Text,  8),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Revision number", DocumentPropertyKind.Integer,  9),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Last print date", DocumentPropertyKind.Date, 11),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Creation date",   DocumentPropertyKind.Date, 12),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Last save time",  DocumentPropertyKind.Date, 13),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Category",        DocumentPropertyKind.Text, 2, false),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Content status",  DocumentPropertyKind.Text, 27, false),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Language",        DocumentPropertyKind.Text, 28, false),
    new BuiltinDocumentProperties.BuiltinPropertyDefinition("Document version",DocumentPropertyKind.Text, 29, false),
  };

  private void WriteString(XmlPartWriter writer, string prefix, string name, int propertyId)
  {
    // An entry that is missing or empty writes nothing, so unset properties are left out of the
    // XML.
    object value = Find(propertyId)?.GetValue();
    if (value != null)
      writer.WritePreservedTextElement(prefix, name, (string)value, false);
  }

  private void WriteInt(XmlPartWriter writer, string prefix, string name, int propertyId)
  {
    object value = Find(propertyId)?.GetValue();
    if (value != null)
      writer.WriteIntTextElement(prefix, name, (int)value);
  }

  internal static string FormatDateTime(System.DateTime dateTime)
  {
    // Always serialized in UTC mode, matching ReadDateTime on the way back in.
    return System.Xml.XmlConvert.ToString(dateTime, System.Xml.XmlDateTimeSerializationMode.Utc);
  }

  private void WriteDate(XmlPartWriter writer, string prefix, string name, int propertyId)
  {
    object value = Find(propertyId)?.GetValue();
    if (value != null)
      writer.WriteTextElement(prefix, name, FormatDateTime((DateTime)value));
  }

  private void WriteW3cDate(XmlPartWriter writer, string name, int propertyId)
  {
    object value = Find(propertyId)?.GetValue();
    if (value != null)
    {
      // Built element by element so the xsi:type attribute can be added to the dcterms element
      // before its text.
      writer.WriteStartElement("dcterms", name, OpenXmlPackage.DcTermsNamespace);
      writer.GetXmlWriter().WriteAttributeString("xsi", "type", OpenXmlPackage.XsiNamespace, "dcterms:W3CDTF");
      var str = FormatDateTime((DateTime)value);
      writer.GetXmlWriter().WriteString(str);
      writer.WriteEndElement();
    }
  }

  /// <summary>
  /// Child elements of coreProperties are accepted from any of these namespaces.
  /// </summary>
  private static readonly string[] CoreNamespaces =
  {
    OpenXmlPackage.CorePropertiesNamespace,
    OpenXmlPackage.DcNamespace, OpenXmlPackage.DcTermsNamespace,
    OpenXmlPackage.DcmiTypeNamespace, OpenXmlPackage.XsiNamespace
  };

  internal void Read(StyleElementReader reader)
  {
    var loader = new BuiltinDocumentProperties.CoreReader() { Reader = reader, Owner = this };
    // When no coreProperties element follows, nothing is loaded and the list is left as it was.
    if (loader.Reader.GetReader().ReadToFollowing("coreProperties", OpenXmlPackage.CorePropertiesNamespace))
      loader.Reader.ReadChildren(CoreNamespaces, loader.ReadElement);
  }

  internal void Write(XmlPartWriter partWriter)
  {
    System.Xml.XmlWriter writer = partWriter.GetXmlWriter();
    // Prefixes are declared once on the root so the child elements can use the dc, dcterms,
    // dcmitype and xsi prefixes.
    writer.WriteStartElement("cp", "coreProperties", OpenXmlPackage.CorePropertiesNamespace);
    writer.WriteAttributeString("xmlns", "dc", null, OpenXmlPackage.DcNamespace);
    writer.WriteAttributeString("xmlns", "dcterms", null, OpenXmlPackage.DcTermsNamespace);
    writer.WriteAttributeString("xmlns", "dcmitype", null, OpenXmlPackage.DcmiTypeNamespace);
    writer.WriteAttributeString("xmlns", "xsi", null, OpenXmlPackage.XsiNamespace);
    // The literal ids 0 through 13 are the BuiltinPropertyIds values in order, so elements are
    // written in id order.
    WriteString(partWriter, "dc", "title", 0);
    WriteString(partWriter, "dc", "subject", 1);
    WriteString(partWriter, "dc", "creator", 2);
    WriteString(partWriter, "cp", "keywords", 3);
    WriteString(partWriter, "dc", "description", 4);
    WriteString(partWriter, "cp", "lastModifiedBy", 5);
    WriteInt(partWriter, "cp", "revision", 6);
    WriteDate(partWriter, "cp", "lastPrinted", 7);
    WriteW3cDate(partWriter, "created", 8);
    WriteW3cDate(partWriter, "modified", 9);
    WriteString(partWriter, "cp", "category", 10);
    WriteString(partWriter, "cp", "contentStatus", 11);
    WriteString(partWriter, "dc", "language", 12);
    WriteString(partWriter, "cp", "version", 13);
    writer.WriteEndElement();
  }

  private sealed class CoreReader
  {
    public StyleElementReader Reader;
    public BuiltinDocumentProperties Owner;

    internal void ReadElement()
    {
      // XML names differ from property names here: creator maps to Author, description to Comments
      // and lastModifiedBy to LastAuthor.
      switch (Reader.LocalName())
      {
        case "title": Owner.GetOrAdd(BuiltinPropertyIds.FirstId).LoadValue(Reader.ReadElementContent()); break;
        case "subject": Owner.GetOrAdd(BuiltinPropertyIds.SubjectId).LoadValue(Reader.ReadElementContent()); break;
        case "creator": Owner.GetOrAdd(BuiltinPropertyIds.AuthorId).LoadValue(Reader.ReadElementContent()); break;
        case "keywords": Owner.GetOrAdd(BuiltinPropertyIds.KeywordsId).LoadValue(Reader.ReadElementContent()); break;
        case "description": Owner.GetOrAdd(BuiltinPropertyIds.CommentsId).LoadValue(Reader.ReadElementContent()); break;
        case "lastModifiedBy": Owner.GetOrAdd(BuiltinPropertyIds.LastAuthorId).LoadValue(Reader.ReadElementContent()); break;
        case "revision":
          ((XmlPartReader)Reader).ReadTextToParser();
          int revision;
          // A revision that fails to parse is skipped, so the property stays unset rather than
          // making the load fail.
          if (DocumentProperty.TryParseRevisionNumber(Reader.valueParser, out revision))
            Owner.GetOrAdd(BuiltinPropertyIds.RevisionNumberId).SetValue((object)revision);
          break;
        case "language": Owner.GetOrAdd(BuiltinPropertyIds.LanguageId).LoadValue(Reader.ReadElementContent()); break;
        case "version": Owner.GetOrAdd(BuiltinPropertyIds.DocumentVersionId).LoadValue(Reader.ReadElementContent()); break;
        case "lastPrinted": Owner.GetOrAdd(BuiltinPropertyIds.LastPrintDateId).LoadValue(ReadDateTime(Reader)); break;
        case "created": Owner.GetOrAdd(BuiltinPropertyIds.CreationDateId).LoadValue(ReadDateTime(Reader)); break;
        case "modified": Owner.GetOrAdd(BuiltinPropertyIds.LastSaveTimeId).LoadValue(ReadDateTime(Reader)); break;
        case "category": Owner.GetOrAdd(BuiltinPropertyIds.CategoryId).LoadValue(Reader.ReadElementContent()); break;
        case "contentStatus": Owner.GetOrAdd(BuiltinPropertyIds.ContentStatusId).LoadValue(Reader.ReadElementContent()); break;
        // contentType and identifier are accepted but discarded; any other element name makes the
        // part fail as corrupt.
        case "contentType": break;
        case "identifier": break;
        default: Reader.FailCorrupt(); break;
      }
    }
  }
}
