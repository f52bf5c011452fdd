using System;
using System.Xml;
using SpreadsheetGear;

internal class BuiltinDocumentProperties
  : SpreadsheetGear.IBuiltinDocumentProperties
  , SpreadsheetGear.IDocumentProperties
{
  private Workbook workbook;
  private StructList<DocumentProperty> items;
  private int activeCount;

  internal BuiltinDocumentProperties(Workbook A_0)
  {
    workbook = A_0;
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
    SetDefaults(true, false);
  }

  internal void SetDefaults(bool A_0, bool A_1)
  {
    bool fChanged = A_1;
    items.EnsureCapacity(4);

    var author = GetOrAdd(BuiltinPropertyIds.AuthorId);
    var user = workbook.workbookSet.GetUserName() ?? "SpreadsheetGear User";
    if (author.GetValue() == null)
    {
      author.LoadValue(user);
      fChanged = true;
    }
    if (A_1)
      GetOrAdd(BuiltinPropertyIds.LastAuthorId).LoadValue(user);

    var created = GetOrAdd(BuiltinPropertyIds.CreationDateId);
    object now = A_1 || (created.GetValue() == null) ? (object)CustomDocumentProperty.Now() : null;
    if (created.GetValue() == null)
    {
      created.SetValue(now);
      fChanged = true;
    }
    if (A_1)
      GetOrAdd(BuiltinPropertyIds.LastSaveTimeId).SetValue(now);

    if (fChanged && A_0)
      NotifyChanged();
  }

  private string GetString(int A_0)
  {
    CheckOpen();
    return (string)Find(A_0)?.GetValue();
  }

  private int? GetInt(int A_0)
  {
    CheckOpen();
    var property = Find(A_0);
    var val = (property == null) ? null : property.GetValue();
    return (val == null) ? (int?)null : (int?)val;
  }

  private void SetString(int A_0, string A_1)
  {
    CheckOpen();
    DocumentProperty property;
    if (A_1 != null)
    {
      CustomDocumentProperty.ValidateString(A_1, true, true);
      property = GetOrAdd(A_0);
    }
    else
      property = Find(A_0);
    if (property != null && property.StoreValue((object)A_1))
      MarkChanged();
  }

  private void SetRevisionNumber(int? A_0)
  {
    CheckOpen();
    DocumentProperty revision;
    if (A_0.HasValue)
    {
      revision = GetOrAdd(BuiltinPropertyIds.RevisionNumberId);
      DocumentProperty.ValidateRevisionNumber(A_0.Value, true);
    }
    else
    {
      revision = Find(BuiltinPropertyIds.RevisionNumberId);
    }
    if ((revision != null) && revision.StoreValue((object)A_0))
      MarkChanged();
  }

  private System.DateTime? GetDate(int A_0)
  {
    CheckOpen();
    var val = Find(A_0)?.GetValue();
    return (val == null) ? (DateTime?)null : (DateTime?)val;
  }

  private void SetDate(int A_0, System.DateTime? A_1)
  {
    CheckOpen();
    bool fChanged = false;
    if (A_1.HasValue)
    {
      var dateTime = A_1.Value;
      CustomDocumentProperty.ValidateDate(ref dateTime, true);
      fChanged = GetOrAdd(A_0).StoreValue(dateTime);
    }
    else
    {
      var property = Find(A_0);
      if (property != null)
        fChanged = property.ClearValue();
    }
    if (fChanged)
      MarkChanged();
  }

  internal void UpdateLastPrintDate()
  {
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
    return ref items;
  }

  internal bool HasProperties(bool A_0)
  {
    var count = items.GetCount();
    var properties = items.GetItems();
    for (int i = 0; i < count; ++i)
    {
      var property = properties[i];
      if ((property.GetValue() != null) && (BuiltinDefinitions[property.GetIndex()].InSummaryInformation == A_0))
        return true;
    }
    return false;
  }

  internal DocumentProperty Find(int A_0)
  {
    var count = items.GetCount();
    var properties = items.GetItems();
    for (int i = 0; i < count; ++i)
    {
      var property = properties[i];
      if (property.GetIndex() >= A_0)
      {
        if (property.GetIndex() == A_0)
          return property;
        break;
      }
    }
    return null;
  }

  internal DocumentProperty GetOrAdd(int A_0)
  {
    var count = items.GetCount();
    var properties = items.GetItems();
    int index;
    for (index = 0; index < count; ++index)
    {
      var property = properties[index];
      if (property.GetIndex() >= A_0)
      {
        if (property.GetIndex() == A_0)
          return property;
        break;
      }
    }
    var newProperty = new DocumentProperty(workbook, A_0);
    items.Insert(index, newProperty);
    return newProperty;
  }

  SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.this[int index]
  {
    get
    {
      CheckOpen();
      if ((index < 0) || (index >= activeCount))
        throw new System.IndexOutOfRangeException("index");

      var properties = items.GetItems();
      int count = items.GetCount();
      for (int i = 0; i < count; ++i)
      {
        var property = properties[i];
        if (property.GetValue() != null)
        {
          if (index-- == 0)
            return property;
        }
      }
      return null;
    }
  }

  internal DocumentProperty GetOrAdd(string A_0, bool A_1)
  {
    var count = BuiltinDefinitions.Length;
    for (int i = 0; i < count; ++i)
    {
      if (FormatWin.NamesEqual(BuiltinDefinitions[i].Name, A_0))
        return GetOrAdd(i);
    }

    if (A_1)
      throw new System.ArgumentException("'" + A_0 + "' is not a valid built-in document property name.");

    return null;
  }

  SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.this[string name]
  {
    get
    {
      CheckOpen();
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

  SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.Add(string A_0, object A_1)
  {
    CheckOpen();
    var property = GetOrAdd(A_0, true);
    if (property.GetValue() != null)
      FormatWin.ThrowDuplicate(A_0);
    else if (A_1 == null)
      throw new System.ArgumentNullException("value");
    property.AssignValue(A_1);
    return property;
  }

  internal struct BuiltinPropertyDefinition
  {
    internal readonly string Name;
    internal readonly DocumentPropertyKind Type;
    internal readonly byte Pid;
    internal readonly bool InSummaryInformation;

    internal BuiltinPropertyDefinition(string A_0, DocumentPropertyKind A_1, int A_2, bool A_3 = true)
    {
      this.Name = A_0; this.Type = A_1; this.Pid = (byte)A_2; this.InSummaryInformation = A_3;
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal static int DefinitionCount() { return BuiltinDefinitions.Length; }

  internal static readonly System.DateTime BaseDate = new System.DateTime(1899, 12, 31, 0, 0, 0, System.DateTimeKind.Utc);

  internal static System.DateTime ReadDateTime(StyleElementReader A_0)
  {
    return System.Xml.XmlConvert.ToDateTime(((XmlPartReader)A_0).ReadText(), System.Xml.XmlDateTimeSerializationMode.Utc);
  }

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

  private void WriteString(XmlPartWriter A_0, string A_1, string A_2, int A_3)
  {
    object value = Find(A_3)?.GetValue();
    if (value != null)
      A_0.WritePreservedTextElement(A_1, A_2, (string)value, false);
  }

  private void WriteInt(XmlPartWriter A_0, string A_1, string A_2, int A_3)
  {
    object value = Find(A_3)?.GetValue();
    if (value != null)
      A_0.WriteIntTextElement(A_1, A_2, (int)value);
  }

  internal static string FormatDateTime(System.DateTime A_0)
  {
    return System.Xml.XmlConvert.ToString(A_0, System.Xml.XmlDateTimeSerializationMode.Utc);
  }

  private void WriteDate(XmlPartWriter A_0, string A_1, string A_2, int A_3)
  {
    object value = Find(A_3)?.GetValue();
    if (value != null)
      A_0.WriteTextElement(A_1, A_2, FormatDateTime((DateTime)value));
  }

  private void WriteW3cDate(XmlPartWriter A_0, string A_1, int A_2)
  {
    object value = Find(A_2)?.GetValue();
    if (value != null)
    {
      A_0.WriteStartElement("dcterms", A_1, OpenXmlPackage.DcTermsNamespace);
      A_0.GetXmlWriter().WriteAttributeString("xsi", "type", OpenXmlPackage.XsiNamespace, "dcterms:W3CDTF");
      var str = FormatDateTime((DateTime)value);
      A_0.GetXmlWriter().WriteString(str);
      A_0.WriteEndElement();
    }
  }

  private static readonly string[] CoreNamespaces =
  {
    OpenXmlPackage.CorePropertiesNamespace,
    OpenXmlPackage.DcNamespace, OpenXmlPackage.DcTermsNamespace,
    OpenXmlPackage.DcmiTypeNamespace, OpenXmlPackage.XsiNamespace
  };

  internal void Read(StyleElementReader A_0)
  {
    var loader = new BuiltinDocumentProperties.CoreReader() { Reader = A_0, Owner = this };
    if (loader.Reader.GetReader().ReadToFollowing("coreProperties", OpenXmlPackage.CorePropertiesNamespace))
      loader.Reader.ReadChildren(CoreNamespaces, loader.ReadElement);
  }

  internal void Write(XmlPartWriter A_0)
  {
    System.Xml.XmlWriter writer = A_0.GetXmlWriter();
    writer.WriteStartElement("cp", "coreProperties", OpenXmlPackage.CorePropertiesNamespace);
    writer.WriteAttributeString("xmlns", "dc", null, OpenXmlPackage.DcNamespace);
    writer.WriteAttributeString("xmlns", "dcterms", null, OpenXmlPackage.DcTermsNamespace);
    writer.WriteAttributeString("xmlns", "dcmitype", null, OpenXmlPackage.DcmiTypeNamespace);
    writer.WriteAttributeString("xmlns", "xsi", null, OpenXmlPackage.XsiNamespace);
    WriteString(A_0, "dc", "title", 0);
    WriteString(A_0, "dc", "subject", 1);
    WriteString(A_0, "dc", "creator", 2);
    WriteString(A_0, "cp", "keywords", 3);
    WriteString(A_0, "dc", "description", 4);
    WriteString(A_0, "cp", "lastModifiedBy", 5);
    WriteInt(A_0, "cp", "revision", 6);
    WriteDate(A_0, "cp", "lastPrinted", 7);
    WriteW3cDate(A_0, "created", 8);
    WriteW3cDate(A_0, "modified", 9);
    WriteString(A_0, "cp", "category", 10);
    WriteString(A_0, "cp", "contentStatus", 11);
    WriteString(A_0, "dc", "language", 12);
    WriteString(A_0, "cp", "version", 13);
    writer.WriteEndElement();
  }

  private sealed class CoreReader
  {
    public StyleElementReader Reader;
    public BuiltinDocumentProperties Owner;

    internal void ReadElement()
    {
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
        case "contentType": break;
        case "identifier": break;
        default: Reader.FailCorrupt(); break;
      }
    }
  }
}
