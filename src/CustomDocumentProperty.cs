/*
 * Represents one custom document property: a name, a value that is a string, DateTime, bool, int
 * or double, and the FormatWin collection that holds it in a table keyed on the name. Static
 * helpers check and normalize values (string length, dates truncated to whole seconds in UTC
 * within a fixed tick range, double checks), and the built-in properties use them too. Public
 * setters call CheckOpen, validate, and report changes through the collection's MarkChanged. Read
 * and Write convert the property to and from a "property" XML element whose child element carries
 * the typed value.
 */
using System;
using System.Diagnostics;

internal class CustomDocumentProperty
  : HashedItem<CustomDocumentProperty>
  , IBaseEquatable<CustomDocumentProperty>
  , SpreadsheetGear.IDocumentProperty
{
  private object propertyValue;
  /// <summary>
  /// Owning collection; null after Detach.
  /// </summary>
  private FormatWin collection;
  /// <summary>
  /// Key under which the collection's table stores this item, so it must not change while the item
  /// is in the table.
  /// </summary>
  private string propertyName;

  internal CustomDocumentProperty(FormatWin properties) { collection = properties; }

  /// <summary>
  /// Stores name and value as given, without validation.
  /// </summary>
  internal CustomDocumentProperty(FormatWin properties, string name, object value)
  {
    collection = properties;
    propertyName = name;
    propertyValue = value;
  }

  internal CustomDocumentProperty(FormatWin properties, StyleElementReader reader)
  {
    collection = properties;
    Read(reader);
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal Workbook GetWorkbook() { return collection.Workbook; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal DocumentPropertyKind GetValueType() { return ClassifyValue(propertyValue); }

  internal static System.DateTime TruncateToSeconds(System.DateTime value)
  {
    // Excel store datetimes without milliseconds, so we do too, avoids issues with being semantically different.
    long ticks = value.Ticks;
    // A second is 10,000,000 ticks; example: ticks 12,345,678,901 lose the remainder 5,678,901 and
    // become 12,340,000,000, and the Kind is kept.
    return new System.DateTime(ticks - (ticks % 10000000L), value.Kind);
  }

  internal const double MaxDoubleValue = 1.79769313486231E+308;

  internal const long FileTimeEpochTicks = 504911232000000000L;
  /// <summary>
  /// ValidateDate checks UTC ticks against these limits, inclusive at both ends; MinDate and
  /// MaxDate wrap them as UTC values for messages and local conversion.
  /// </summary>
  internal const long MinDateTicks = 599581440000000000L;
  internal const long MaxDateTicks = 3154748255990000000L;

  internal static readonly System.DateTime MinDate = new System.DateTime(MinDateTicks, System.DateTimeKind.Utc);
  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal static System.DateTime LocalMinDate() { return MinDate.ToLocalTime(); }
  internal static readonly System.DateTime MaxDate = new System.DateTime(MaxDateTicks, System.DateTimeKind.Utc);
  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal static System.DateTime LocalMaxDate() { return MaxDate.ToLocalTime(); }

  /// <summary>
  /// The value must not be null because its Length is read directly; a string exactly at the limit
  /// passes.
  /// </summary>
  internal static bool ValidateString(string value, bool isBuiltIn, bool throwOnError)
  {
    // Max length of 32767 for any string property.
    int maxLength = isBuiltIn ? 32767 : 32767;
    if (value.Length <= maxLength)
      return true;

    if (throwOnError)
    {
      string builtin = isBuiltIn ? "Built-in" : "Custom";
      throw new System.ArgumentException($"{builtin} property string length must be <= {maxLength} characters.");
    }
    return false;
  }

  internal static bool ValidateDouble(ref double value, bool throwOnError)
  {
    // The original is saved because ZeroIfNotNormal takes the value by reference, so the error
    // message shows the caller's number.
    double doub = value;
    if (MathUtil.ZeroIfNotNormal(ref value) && (Math.Abs(value) <= 1.79769313486231E+308))
      return true;

    if (throwOnError)
      throw new System.ArgumentException(doub.ToString("R") + " is not a supported double precision number.");
    return false;
  }

  internal static bool ValidateDate(ref System.DateTime value, bool throwOnError)
  {
    // Truncation comes first, then conversion of Local or Unspecified values to UTC, so the range
    // check and the caller's value both use normalized UTC ticks, even when the check fails.
    value = CustomDocumentProperty.TruncateToSeconds(value);
    if (value.Kind != System.DateTimeKind.Utc)
      value = value.ToUniversalTime();

    if ((value.Ticks < MinDateTicks) || (value.Ticks > MaxDateTicks))
    {
      if (throwOnError)
        throw new System.ArgumentException($"Document property dates must be between {MinDate.ToString()} and {MaxDate.ToString()} inclusive.");
      return false;
    }
    return true;
  }

  internal static System.DateTime Now()
  {
    return CustomDocumentProperty.TruncateToSeconds(System.DateTime.UtcNow);
  }

  string SpreadsheetGear.IDocumentProperty.Name
  {
    get
    {
      CheckOpen();
      return propertyName;
    }
    set
    {
      CheckOpen();
      // The comparison is ordinal, so a change of case alone still re-keys the item.
      if (propertyName != value)
      {
        collection.ValidateNewName(value);
        var ps = collection.GetTable();
        // The item is removed before the name changes and added back after, because its hash and
        // equality come from the name.
        ps.Remove(this);
        propertyName = value;
        ps.Add(this);
        MarkChanged();
      }
    }
  }

  object SpreadsheetGear.IDocumentProperty.Value
  {
    get
    {
      CheckOpen();
      return propertyValue;
    }
    set
    {
      CheckOpen();
      // Validate throws on null or unsupported types, so value is non-null by the Equals call;
      // dates and doubles may come back normalized.
      CustomDocumentProperty.Validate(ref value, false, true);
      if (!value.Equals(propertyValue))
      {
        propertyValue = value;
        MarkChanged();
      }
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal FormatWin GetCollection() { return collection; }

  SpreadsheetGear.IDocumentProperties SpreadsheetGear.IDocumentProperty.Parent
  {
    get { return collection; }
  }

  /// <summary>
  /// Detaches without any change notification, unlike Delete.
  /// </summary>
  internal void DeleteInternal()
  {
    collection.Remove(this);
    Detach();
  }

  void SpreadsheetGear.IDocumentProperty.Delete()
  {
    CheckOpen();
    // The collection is copied before Detach clears the field, so MarkChanged still reaches it.
    var props = collection;
    props.Remove(this);
    Detach();
    props.MarkChanged();
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal string GetName() { return propertyName; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal void SetName(string name) { propertyName = name; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal object GetValue() { return propertyValue; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal void SetValue(object value) { propertyValue = value; }

  [Conditional("DEBUG")]
  internal void AssertValid(bool A_0 = false)
  {
  }

  private void CheckOpen()
  {
    // Every public accessor goes through here, so the collection must be able to load its
    // properties.
    collection.EnsureLoaded();
  }

  private void MarkChanged()
  {
    collection.MarkChanged();
  }

  internal static DocumentPropertyKind ClassifyValue(object value)
  {
    // Null gives Null and any unsupported type gives Other.
    if (value is string)
      return DocumentPropertyKind.Text;
    if (value is System.DateTime)
      return DocumentPropertyKind.Date;
    if (value is bool)
      return DocumentPropertyKind.Boolean;
    if (value is int)
      return DocumentPropertyKind.Integer;
    if (value is double)
      return DocumentPropertyKind.Double;
    return (value == null) ? DocumentPropertyKind.Null : DocumentPropertyKind.Other;
  }

  internal static DocumentPropertyKind CheckValueType(object value)
  {
    var vt = ClassifyValue(value);
    // Kinds whose numeric value is 5 or more are rejected.
    if ((int)vt >= 5)
      ThrowInvalidType();
    return vt;
  }

  internal static void ThrowInvalidType()
  {
    throw new System.ArgumentException("Property must be System.String, System.DateTime, System.Boolean, System.Int32 or System.Double.");
  }

  internal static bool IsValid(object value, bool isBuiltIn)
  {
    object validated = value;
    // Checks a copy and also requires it to be unchanged, so a date that needs truncation or UTC
    // conversion counts as invalid even though Validate would accept it.
    return CustomDocumentProperty.Validate(ref validated, isBuiltIn, false) && value.Equals(validated);
  }

  internal static bool Validate(ref object value, bool isBuiltIn, bool throwOnError)
  {
    bool valid = true;
    switch (value)
    {
      // Null matches none of the typed cases and falls to the default branch.
      case string s: valid = CustomDocumentProperty.ValidateString(s, isBuiltIn, throwOnError); break;
      case DateTime d:
        valid = CustomDocumentProperty.ValidateDate(ref d, throwOnError);
        // The pattern variable is a copy, so a normalized date or double is boxed back into value
        // only when it differs.
        if (!d.Equals(value))
          value = d;
        break;
      case double dbl:
        valid = CustomDocumentProperty.ValidateDouble(ref dbl, throwOnError);
        if (!dbl.Equals(value))
          value = dbl;
        break;
      case int _:
      case bool _:
        break;
      default:
        if (throwOnError)
          ThrowInvalidType();
        valid = false;
        break;
    }
    return valid;
  }

  internal void SetCollection(FormatWin properties)
  {
    collection = properties;
  }

  internal void Detach()
  {
    collection = null;
  }

  private void Read(StyleElementReader xmlReader)
  {
    var loader = new CustomDocumentProperty.PropertyReader() { owner = this, reader = xmlReader };
    // Any element other than "property" is skipped, leaving name and value null.
    if (loader.reader.LocalName() == "property")
    {
      loader.reader.ForEachAttribute(loader.ReadAttribute);
      loader.reader.ReadChildren(OpenXmlPackage.DocPropsVTypesNamespace, loader.ReadValue);
    }
    else
      loader.reader.SkipElement();
    // A value that fails validation is dropped to null instead of failing the load.
    if ((propertyValue != null) && (!CustomDocumentProperty.Validate(ref propertyValue, false, false)))
      propertyValue = null;
  }

  internal void Write(XmlPartWriter writer, int propertyId)
  {
    writer.WriteStartElement("property");
    writer.WriteAttribute("fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
    // The pid comes from the caller, while the fmtid is the same constant for every property.
    writer.WriteIntAttribute("pid", propertyId);
    writer.WriteAttribute("name", propertyName);
    // A null or unsupported value writes the element with no value child.
    switch (GetValue())
    {
      case string s: writer.WritePreservedTextElement("vt", "lpwstr", s, false); break;
      case System.DateTime d: writer.WriteTextElement("vt", "filetime", BuiltinDocumentProperties.FormatDateTime(d)); break;
      case int i: writer.WriteIntTextElement("vt", "i4", i); break;
      case bool b: writer.WriteBoolValueElement("vt", "bool", b); break;
      case double d: writer.WriteDoubleElement("", d, true); break;
    }
    writer.WriteEndElement();
  }

  public override int GetHashCode()
  {
    // Hashes the name with HashIgnoreCase, and BaseEquals compares names with
    // FormatWin.NamesEqual, so the table finds items by name.
    return HashHelper.HashIgnoreCase(this.GetName());
  }

  int IBaseEquatable<CustomDocumentProperty>.GetBaseHashCode()
  {
    return GetBaseHashCode();
  }

  bool IBaseEquatable<CustomDocumentProperty>.BaseEquals(CustomDocumentProperty other)
  {
    return FormatWin.NamesEqual(this.GetName(), other.GetName());
  }

  private sealed class PropertyReader
  {
    public StyleElementReader reader;
    public CustomDocumentProperty owner;

    internal void ReadAttribute()
    {
      // Only the name attribute is kept; fmtid, pid and linkTarget are ignored, and any other
      // attribute goes to CheckAttribute.
      switch (reader.CurrentLocalName())
      {
        case "name": owner.propertyName = ((XmlPartReader)reader).GetValue(); break;
        case "fmtid": break;
        case "pid": break;
        case "linkTarget": break;
        default: ((XmlPartReader)reader).CheckAttribute(); break;
      }
    }

    internal void ReadValue()
    {
      try
      {
        // Unrecognized value element names are ignored, and if several recognized ones appear, the
        // last one read wins.
        switch (reader.LocalName())
        {
          case "lpwstr": owner.propertyValue = reader.ReadElementContent(); break;
          case "bool": owner.propertyValue = reader.GetReader().ReadElementContentAsBoolean(); break;
          case "i4": owner.propertyValue = reader.GetReader().ReadElementContentAsInt(); break;
          case "r8": owner.propertyValue = reader.GetReader().ReadElementContentAsDouble(); break;
          case "filetime": owner.propertyValue = BuiltinDocumentProperties.ReadDateTime(reader); break;
        }
      }
      catch { }
    }
  }
}
