/// <summary>
/// Kind of a document property value; the five storable kinds come first, so a kind of 5 or more
/// (no value, or a type a property cannot hold) is refused.
/// </summary>
internal enum DocumentPropertyKind
{
  Integer,
  Boolean,
  Date,
  Text,
  Double,
  Null,
  Other,
}

/// <summary>
/// What changed in a workbook, as its change notification (坪.쀉, 坪.뽔) is told.
/// </summary>
internal enum WorkbookChangeKind
{
  뽔,
  DocumentProperties,
}
