using System;
using System.Diagnostics;

internal class CustomDocumentProperty
  : HashedItem<CustomDocumentProperty>
  , IBaseEquatable<CustomDocumentProperty>
  , SpreadsheetGear.IDocumentProperty
{
  private object propertyValue;
  private FormatWin collection;
  private string propertyName;

  internal CustomDocumentProperty(FormatWin A_0) { collection = A_0; }

  internal CustomDocumentProperty(FormatWin A_0, string A_1, object A_2)
  {
    collection = A_0;
    propertyName = A_1;
    propertyValue = A_2;
  }

  internal CustomDocumentProperty(FormatWin A_0, StyleElementReader A_1)
  {
    collection = A_0;
    Read(A_1);
  }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal Workbook GetWorkbook() { return collection.Workbook; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal DocumentPropertyKind GetValueType() { return ClassifyValue(propertyValue); }

  internal static System.DateTime TruncateToSeconds(System.DateTime A_0)
  {
    // Excel store datetimes without milliseconds, so we do too, avoids issues with being semantically different.
    long ticks = A_0.Ticks;
    return new System.DateTime(ticks - (ticks % 10000000L), A_0.Kind);
  }

  internal const double MaxDoubleValue = 1.79769313486231E+308;

  internal const long FileTimeEpochTicks = 504911232000000000L;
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

  internal static bool ValidateString(string A_0, bool A_1, bool A_2)
  {
    // Max length of 32767 for any string property.
    int maxLength = A_1 ? 32767 : 32767;
    if (A_0.Length <= maxLength)
      return true;

    if (A_2)
    {
      string builtin = A_1 ? "Built-in" : "Custom";
      throw new System.ArgumentException($"{builtin} property string length must be <= {maxLength} characters.");
    }
    return false;
  }

  internal static bool ValidateDouble(ref double A_0, bool A_1)
  {
    double doub = A_0;
    if (MathUtil.ZeroIfNotNormal(ref A_0) && (Math.Abs(A_0) <= 1.79769313486231E+308))
      return true;

    if (A_1)
      throw new System.ArgumentException(doub.ToString("R") + " is not a supported double precision number.");
    return false;
  }

  internal static bool ValidateDate(ref System.DateTime A_0, bool A_1)
  {
    A_0 = CustomDocumentProperty.TruncateToSeconds(A_0);
    if (A_0.Kind != System.DateTimeKind.Utc)
      A_0 = A_0.ToUniversalTime();

    if ((A_0.Ticks < MinDateTicks) || (A_0.Ticks > MaxDateTicks))
    {
      if (A_1)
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
      if (propertyName != value)
      {
        collection.ValidateNewName(value);
        var ps = collection.GetTable();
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

  internal void DeleteInternal()
  {
    collection.Remove(this);
    Detach();
  }

  void SpreadsheetGear.IDocumentProperty.Delete()
  {
    CheckOpen();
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
  internal void SetName(string A_0) { propertyName = A_0; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal object GetValue() { return propertyValue; }

  [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  internal void SetValue(object A_0) { propertyValue = A_0; }

  [Conditional("DEBUG")]
  internal void AssertValid(bool A_0 = false)
  {
  }

  private void CheckOpen()
  {
    collection.EnsureLoaded();
  }

  private void MarkChanged()
  {
    collection.MarkChanged();
  }

  internal static DocumentPropertyKind ClassifyValue(object A_0)
  {
    if (A_0 is string)
      return DocumentPropertyKind.Text;
    if (A_0 is System.DateTime)
      return DocumentPropertyKind.Date;
    if (A_0 is bool)
      return DocumentPropertyKind.Boolean;
    if (A_0 is int)
      return DocumentPropertyKind.Integer;
    if (A_0 is double)
      return DocumentPropertyKind.Double;
    return (A_0 == null) ? DocumentPropertyKind.Null : DocumentPropertyKind.Other;
  }

  internal static DocumentPropertyKind CheckValueType(object A_0)
  {
    var vt = ClassifyValue(A_0);
    if ((int)vt >= 5)
      ThrowInvalidType();
    return vt;
  }

  internal static void ThrowInvalidType()
  {
    throw new System.ArgumentException("Property must be System.String, System.DateTime, System.Boolean, System.Int32 or System.Double.");
  }

  internal static bool IsValid(object A_0, bool A_1)
  {
    object validated = A_0;
    return CustomDocumentProperty.Validate(ref validated, A_1, false) && A_0.Equals(validated);
  }

  internal static bool Validate(ref object A_0, bool A_1, bool A_2)
  {
    bool valid = true;
    switch (A_0)
    {
      case string s: valid = CustomDocumentProperty.ValidateString(s, A_1, A_2); break;
      case DateTime d:
        valid = CustomDocumentProperty.ValidateDate(ref d, A_2);
        if (!d.Equals(A_0))
          A_0 = d;
        break;
      case double dbl:
        valid = CustomDocumentProperty.ValidateDouble(ref dbl, A_2);
        if (!dbl.Equals(A_0))
          A_0 = dbl;
        break;
      case int _:
      case bool _:
        break;
      default:
        if (A_2)
          ThrowInvalidType();
        valid = false;
        break;
    }
    return valid;
  }

  internal void SetCollection(FormatWin A_0)
  {
    collection = A_0;
  }

  internal void Detach()
  {
    collection = null;
  }

  private void Read(StyleElementReader A_0)
  {
    var loader = new CustomDocumentProperty.PropertyReader() { owner = this, reader = A_0 };
    if (loader.reader.LocalName() == "property")
    {
      loader.reader.ForEachAttribute(loader.ReadAttribute);
      loader.reader.ReadChildren(OpenXmlPackage.DocPropsVTypesNamespace, loader.ReadValue);
    }
    else
      loader.reader.SkipElement();
    if ((propertyValue != null) && (!CustomDocumentProperty.Validate(ref propertyValue, false, false)))
      propertyValue = null;
  }

  internal void Write(XmlPartWriter A_0, int A_1)
  {
    A_0.WriteStartElement("property");
    A_0.WriteAttribute("fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
    A_0.WriteIntAttribute("pid", A_1);
    A_0.WriteAttribute("name", propertyName);
    switch (GetValue())
    {
      case string s: A_0.WritePreservedTextElement("vt", "lpwstr", s, false); break;
      case System.DateTime d: A_0.WriteTextElement("vt", "filetime", BuiltinDocumentProperties.FormatDateTime(d)); break;
      case int i: A_0.WriteIntTextElement("vt", "i4", i); break;
      case bool b: A_0.WriteBoolValueElement("vt", "bool", b); break;
      case double d: A_0.WriteDoubleElement("", d, true); break;
    }
    A_0.WriteEndElement();
  }

  public override int GetHashCode()
  {
    return HashHelper.HashIgnoreCase(this.GetName());
  }

  int IBaseEquatable<CustomDocumentProperty>.GetBaseHashCode()
  {
    return GetBaseHashCode();
  }

  bool IBaseEquatable<CustomDocumentProperty>.BaseEquals(CustomDocumentProperty A_0)
  {
    return FormatWin.NamesEqual(this.GetName(), A_0.GetName());
  }

  private sealed class PropertyReader
  {
    public StyleElementReader reader;
    public CustomDocumentProperty owner;

    internal void ReadAttribute()
    {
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
