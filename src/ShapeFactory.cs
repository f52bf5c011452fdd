/*
 * Hands out shape IDs to drawings in blocks of 1024, tracks drawing and shape counts, owns the
 * picture (blip) store and default shape properties, and translates between shape codes, shape
 * types, auto shape types and preset geometry names. A drawing first gets a block from
 * AllocateBlock or CreateBlock, which return the block's first ID. RecordShapeId later maps an ID
 * back to its block by shifting, so the block must exist before any of its IDs are recorded. The
 * static code tables are parallel arrays filled through the Register overloads, which all end in
 * the six-argument one. The interfaces and enums describe the nodes, shape lists and property and
 * text sources that drawing code passes around.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal partial class ShapeFactory : IDrawingNode
{
  /// <summary>
  /// BlockMask, BlockShift and BlockSize describe the same 1024-ID block.
  /// </summary>
  private const int BlockMask = 1023;
  private const int BlockShift = 10;
  private const int BlockSize = 1024;
  /// <summary>
  /// English Metric Units: 914400 per inch, so 914400 / 72 = 12700 per point.
  /// </summary>
  internal const int EmusPerInch = 914400;
  internal const int EmusPerPoint = 12700;
  internal const bool ApplyDefaults = true;
  /// <summary>Size of the tables indexed by shape code: one past the highest code, TextBox (202).</summary>
  private const int ShapeCodeCount = 203;
  private static readonly byte[] DefaultOptionData;
  private static readonly byte[] DefaultRecordB;
  /// <summary>
  /// These four arrays are indexed by shape code and written only by the six-argument Register. For
  /// a code past the end, the Get helpers return a fallback instead of indexing.
  /// </summary>
  private static readonly SpreadsheetGear.Shapes.ShapeType[] ShapeTypes;
  private static readonly SpreadsheetGear.Shapes.AutoShapeType[] AutoShapeTypes;
  private static readonly string[] PresetGeometryNames;
  private static readonly string[] DisplayNames;
  /// <summary>
  /// Maps each preset name registered with addToLookup back to its code. Dictionary.Add throws if
  /// the same name is registered twice.
  /// </summary>
  private static readonly Dictionary<string, byte> NameToId;
  /// <summary>
  /// Indexed by AutoShapeType value. Each slot holds the code last registered for that type, and
  /// GetShapeCode reads it.
  /// </summary>
  private static readonly ShapeFactory.ShapeCode[] AutoShapeCodes;
  /// <summary>
  /// Indexed by ObjRecord.ObjType value. GetShapeType(ObjType) does no range check.
  /// </summary>
  private static readonly SpreadsheetGear.Shapes.ShapeType[] ObjTypeShapes;
  private const int ShapeTypeCount = 203;
  private readonly ShapeFactory.Blip.BlipCollection blipStore;
  private DrawingRecords.RawRecord cachedBuffer;
  /// <summary>
  /// Slot i belongs to one drawing and covers IDs (i + 1) * 1024 to (i + 1) * 1024 + 1023. A null
  /// slot is free, and AllocateBlock may reuse it.
  /// </summary>
  private ShapeFactory.IdBlock[] idBlocks;
  private int drawingCount;
  /// <summary>
  /// Holds one past the highest ID passed to RecordShapeId, or 0 before any.
  /// </summary>
  private int maxShapeId;
  private readonly global::ShapeProperty.ShapePropertyList defaultProperties;
  private int shapeCount;
  /// <summary>
  /// Stays null when the constructor is called with applyDefaults false.
  /// </summary>
  private DrawingRecords.RawRecord defaultRecord;
  private readonly ShapeFactory.DocumentContext context;
  private WorkbookFormat format;

  internal ShapeFactory(ShapeFactory.DocumentContext context, WorkbookFormat format, bool applyDefaults)
  {
    this.context = context;
    this.format = format;
    // The blip store is created before the early return, so it exists even without defaults.
    this.blipStore = new ShapeFactory.Blip.BlipCollection(this.context.GetSerializerContext(), 0, this.format);
    this.defaultProperties = new global::ShapeProperty.ShapePropertyList((IDrawingNode) this);
    // Without defaults, the property list stays empty and defaultRecord stays null.
    if (!applyDefaults)
      return;
    byte[] data;
    if (this.format == WorkbookFormat.Biff)
    {
      data = ShapeFactory.DefaultRecordB;
    }
    else
    {
      // Only the non-Biff path puts the text, fill and line defaults on the property list.
      this.defaultProperties.SetUInt(global::ShapeProperty.PropertyId.TextBooleanProperties, 524296U);
      this.defaultProperties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217793U);
      this.defaultProperties.SetUInt(global::ShapeProperty.PropertyId.LineColor, 134217792U);
      data = ShapeFactory.DefaultOptionData;
    }
    // Both formats end with a split menu colours record of four colours; only the colours differ
    // by format.
    this.defaultRecord = new DrawingRecords.RawRecord(4, DrawingRecords.RecordType.SplitMenuColors, data, 0);
  }

  [SpecialName]
  internal int GetBlockCount()
  {
    return this.idBlocks == null ? 0 : this.idBlocks.Length;
  }

  [SpecialName]
  internal int GetShapeCount() => this.shapeCount;

  internal void DecrementDrawingCount(int drawingId) => --this.drawingCount;

  internal ShapeFactory.IdBlock GetIdBlock(int index)
  {
    // Returns null for an index at or past the end and for a free slot inside the array. A
    // negative index throws.
    return this.GetBlockCount() <= index ? (ShapeFactory.IdBlock) null : this.idBlocks[index];
  }

  internal int AllocateBlock(int minShapeId, int drawingId)
  {
    // If no free slot fits, the loop leaves slot at the count, so a new block is appended.
    int slot = this.GetBlockCount();
    for (int index = 0; index < slot; ++index)
    {
      // A free slot qualifies only if its first ID is above minShapeId. For example, with
      // minShapeId 2000, slot 0 (first ID 1024) is skipped and slot 1 (first ID 2048) is taken.
      if (this.idBlocks[index] == null && index + 1 << BlockShift > minShapeId)
      {
        slot = index;
        break;
      }
    }
    return this.CreateBlock(drawingId, slot);
  }

  internal int CreateBlock(int drawingId, int index)
  {
    int count = this.GetBlockCount();
    int length = index + 1;
    // Grows the array to exactly index + 1. Any slots between the old end and index stay null,
    // which means free.
    if (count < length)
    {
      ShapeFactory.IdBlock[] blocks = new ShapeFactory.IdBlock[length];
      if (this.idBlocks != null)
        Array.Copy((Array) this.idBlocks, (Array) blocks, count);
      this.idBlocks = blocks;
    }
    // Replaces any block already at this index, and the new block has no IDs registered yet.
    this.idBlocks[index] = new ShapeFactory.IdBlock(drawingId, (byte) 0);
    // The block's first ID: index 2 gives 3 << 10 = 3072.
    return index + 1 << BlockShift;
  }

  internal int GetNextDrawingId()
  {
    // Returns one more than the highest drawing ID among the live blocks. Blocks with IDs 1 and 3
    // give 4, and no blocks give 1.
    int next = 1;
    for (int count = this.GetBlockCount(), index = 0; index < count; ++index)
    {
      ShapeFactory.IdBlock block = this.idBlocks[index];
      if (block != null && next <= block.GetDrawingId())
        next = block.GetDrawingId() + 1;
    }
    return next;
  }

  internal void CollectBlips() => this.blipStore.GC();

  internal void PrepareForSave()
  {
    // Only OpenXml sheets get their chart-shape IDs prepared, and only there does an empty chart
    // sheet get a 320 by 240 chart at the origin.
    if (this.format == WorkbookFormat.OpenXml)
    {
      Workbook workbook = this.GetWorkbook();
      for (int index = 0; index < workbook.GetSheetCountInternal(); ++index)
      {
        Worksheet sheet = workbook.GetSheet(index);
        ShapeFactory.ShapeImpl.ShapeCollection shapes = sheet.getChartShapes();
        if (shapes != null)
        {
          shapes.PrepareIds();
          if (sheet.Type == SpreadsheetGear.SheetType.Chart && shapes.GetShapeCount() == 0L)
            shapes.CreateChart(0.0, 0.0, 320.0, 240.0);
        }
      }
    }
    // Unreferenced blips are collected for every format.
    this.blipStore.GC();
  }

  internal void RecordShapeId(int shapeId, int count)
  {
    // shapeId 3075 with maxShapeId 3000 sets it to 3076. An ID below the current maximum leaves it
    // unchanged.
    if (shapeId >= this.maxShapeId)
      this.maxShapeId = shapeId + 1;
    // This is the inverse of CreateBlock: 3075 >> 10 = 3, minus 1 gives slot 2. An ID under 1024,
    // or one in a slot with no block, fails here.
    int index = (shapeId >> BlockShift) - 1;
    this.idBlocks[index].Register(count);
  }

  internal void IncrementDrawingCount() => ++this.drawingCount;

  internal void AddShapeCount(int count) => this.shapeCount += count;

  internal void Complete()
  {
  }

  internal int WriteBlips(OpenXmlPackage package, int index)
  {
    // Passes the part index through the blip store and returns what it gives back, so the caller
    // can continue numbering parts.
    if (this.blipStore != null)
      index = this.blipStore.WriteImageParts(package, index);
    return index;
  }

  internal void ResetBlips()
  {
    if (this.blipStore == null)
      return;
    this.blipStore.ClearSavedParts();
  }

  private static SpreadsheetGear.Shapes.ShapeType GetShapeType(ObjRecord.ObjType objType) => ShapeFactory.ObjTypeShapes[(int) objType];

  /// <summary>
  /// Picture counts as a control only for Biff.
  /// </summary>
  private static bool IsControl(ObjRecord.ObjType objType, WorkbookFormat format)
  {
    switch (objType)
    {
      case ObjRecord.ObjType.Button:
      case ObjRecord.ObjType.CheckBox:
      case ObjRecord.ObjType.OptionButton:
      case ObjRecord.ObjType.EditBox:
      case ObjRecord.ObjType.Label:
      case ObjRecord.ObjType.DialogBox:
      case ObjRecord.ObjType.Spinner:
      case ObjRecord.ObjType.ScrollBar:
      case ObjRecord.ObjType.ListBox:
      case ObjRecord.ObjType.GroupBox:
      case ObjRecord.ObjType.ComboBox:
      case ObjRecord.ObjType.Comment:
        return true;
      case ObjRecord.ObjType.Picture:
        return format == WorkbookFormat.Biff;
      default:
        return false;
    }
  }

  private static void GetMargins(ObjRecord record, out float horizontal, out float vertical)
  {
    // A missing record gets the 4-point margins of a plain shape.
    if (record != null)
      ShapeFactory.GetMargins(record.GetObjType(), out horizontal, out vertical);
    else
      horizontal = vertical = 4f;
  }

  private static void GetMargins(ObjRecord.ObjType objType, out float horizontal, out float vertical)
  {
    // default(WorkbookFormat) is Biff, so a Picture counts as a control here and, like the other
    // controls, gets zero margins.
    if (ShapeFactory.IsControl(objType, default(WorkbookFormat)))
    {
      horizontal = vertical = 0.0f;
    }
    else
    {
      horizontal = 4f;
      vertical = 4f;
    }
  }

  private static ObjRecord.ObjType GetObjType(SpreadsheetGear.Shapes.AutoShapeType autoShapeType)
  {
    switch (autoShapeType)
    {
      case SpreadsheetGear.Shapes.AutoShapeType.Rectangle:
        return ObjRecord.ObjType.Rectangle;
      case SpreadsheetGear.Shapes.AutoShapeType.Oval:
        return ObjRecord.ObjType.Oval;
      case SpreadsheetGear.Shapes.AutoShapeType.Arc:
        return ObjRecord.ObjType.Arc;
      default:
        // Every other auto shape type maps to the generic drawing object type.
        return ObjRecord.ObjType.MSODrawing;
    }
  }

  private static void Register(int code, SpreadsheetGear.Shapes.ShapeType shapeType)
  {
    ShapeFactory.Register(code, shapeType, (string) null);
  }

  private static void Register(int code, SpreadsheetGear.Shapes.ShapeType shapeType, string presetName)
  {
    // Overloads that give only a shape type record AutoShapeType.Mixed.
    ShapeFactory.Register(code, shapeType, SpreadsheetGear.Shapes.AutoShapeType.Mixed, presetName, (string) null, true);
  }

  private static void Register(int code, SpreadsheetGear.Shapes.AutoShapeType autoShapeType)
  {
    ShapeFactory.Register(code, autoShapeType, (string) null);
  }

  private static void Register(int code, SpreadsheetGear.Shapes.AutoShapeType autoShapeType, string presetName)
  {
    ShapeFactory.Register(code, autoShapeType, presetName, (string) null);
  }

  private static void Register(int code, SpreadsheetGear.Shapes.AutoShapeType autoShapeType, string presetName, string displayName)
  {
    // Overloads that give only an auto shape type record ShapeType.AutoShape. Every overload
    // passes addToLookup true.
    ShapeFactory.Register(code, SpreadsheetGear.Shapes.ShapeType.AutoShape, autoShapeType, presetName, displayName, true);
  }

  private static void Register(
    int code,
    SpreadsheetGear.Shapes.ShapeType shapeType,
    SpreadsheetGear.Shapes.AutoShapeType autoShapeType)
  {
    ShapeFactory.Register(code, shapeType, autoShapeType, (string) null);
  }

  private static void Register(
    int code,
    SpreadsheetGear.Shapes.ShapeType shapeType,
    SpreadsheetGear.Shapes.AutoShapeType autoShapeType,
    string presetName)
  {
    ShapeFactory.Register(code, shapeType, autoShapeType, presetName, (string) null);
  }

  private static void Register(
    int code,
    SpreadsheetGear.Shapes.ShapeType shapeType,
    SpreadsheetGear.Shapes.AutoShapeType autoShapeType,
    string presetName,
    string displayName)
  {
    ShapeFactory.Register(code, shapeType, autoShapeType, presetName, displayName, true);
  }

  private static void Register(
    int code,
    SpreadsheetGear.Shapes.ShapeType shapeType,
    SpreadsheetGear.Shapes.AutoShapeType autoShapeType,
    string presetName,
    string displayName,
    bool addToLookup)
  {
    ShapeFactory.ShapeTypes[code] = shapeType;
    ShapeFactory.AutoShapeTypes[code] = autoShapeType;
    ShapeFactory.PresetGeometryNames[code] = presetName;
    ShapeFactory.DisplayNames[code] = displayName;
    // A null preset name is never added to the lookup.
    if (presetName != null & addToLookup)
      ShapeFactory.NameToId.Add(presetName, (byte) code);
    // Enum values outside AutoShapeCodes are skipped. A later code registered for the same auto
    // shape type overwrites the earlier one.
    int index = (int) autoShapeType;
    if (index < 0 || index >= ShapeFactory.AutoShapeCodes.Length)
      return;
    ShapeFactory.AutoShapeCodes[index] = (ShapeFactory.ShapeCode) (byte) code;
  }

  private static ShapeFactory.ShapeCode GetShapeCode(SpreadsheetGear.Shapes.AutoShapeType autoShapeType)
  {
    // Types past the table give NotPrimitive.
    return (int) autoShapeType >= ShapeFactory.AutoShapeCodes.Length ? ShapeFactory.ShapeCode.NotPrimitive : ShapeFactory.AutoShapeCodes[(int) autoShapeType];
  }

  private static SpreadsheetGear.Shapes.AutoShapeType GetAutoShapeType(ShapeFactory.ShapeCode code)
  {
    return (byte) code >= ShapeFactory.AutoShapeTypes.Length ? SpreadsheetGear.Shapes.AutoShapeType.NotPrimitive : ShapeFactory.AutoShapeTypes[(int) (byte) code];
  }

  private static string GetDisplayName(ShapeFactory.ShapeCode code) => (byte) code >= ShapeFactory.DisplayNames.Length ? (string) null : ShapeFactory.DisplayNames[(int) (byte) code];

  private static string GetPresetName(ShapeFactory.ShapeCode code) => (byte) code >= ShapeFactory.PresetGeometryNames.Length ? (string) null : ShapeFactory.PresetGeometryNames[(int) (byte) code];

  private static ShapeFactory.ShapeCode LookupPreset(ShapeFactory.ShapeImpl shape, string presetName)
  {
    byte code;
    // presetName must not be null, because Dictionary.TryGetValue throws on a null key. An unknown
    // name marks the shape unsupported and yields NotPrimitive.
    if (!ShapeFactory.NameToId.TryGetValue(presetName, out code))
    {
      shape.MarkUnsupported();
      return ShapeFactory.ShapeCode.NotPrimitive;
    }
    return (ShapeFactory.ShapeCode) code;
  }

  private static SpreadsheetGear.Shapes.ShapeType GetShapeType(ShapeFactory.ShapeCode code)
  {
    return (byte) code >= ShapeFactory.ShapeTypes.Length ? SpreadsheetGear.Shapes.ShapeType.AutoShape : ShapeFactory.ShapeTypes[(int) (byte) code];
  }
}

/// <summary>
/// A node of the drawing tree (the shape factory, a shape, a chart format) that knows its style
/// and workbook and hears about property changes.
/// </summary>
internal interface IDrawingNode
{
  ShapeStyle GetStyle();

  Workbook GetWorkbook();

  /// <summary>
  /// LookupPreset calls this on a shape whose preset name has no code.
  /// </summary>
  void MarkUnsupported();

  void OnPropertyChanged(PropertyCategory category);
}

/// <summary>
/// One or more shapes seen as a list; IsShape is true for a single shape and false for a range.
/// </summary>
internal interface IShapeList
{
  ShapeFactory.ShapeImpl this[int index] { get; }

  int Count { get; }

  bool IsShape { get; }

  void NotifyChanged(ShapeChange change);
}

/// <summary>
/// The property lists of one or more shapes, with the checks to run before reading or writing
/// them.
/// </summary>
internal interface IShapePropertySource
{
  ShapeProperty.ShapePropertyList this[int index] { get; }

  int Count { get; }

  ShapeStyle GetStyle();

  Workbook GetWorkbook();

  void CheckRead();

  void CheckWrite();
}

/// <summary>
/// The text bodies of one or more shapes, with the checks to run before reading or changing
/// them.
/// </summary>
internal interface ITextBodySource
{
  TextBody GetTextBody(int index);

  int Count { get; }

  void CheckRead();

  void CheckWrite();

  void CheckTextWrite(bool value);

  void NotifyChanged(ShapeChange change);
}

/// <summary>
/// What changed on a shape, passed to NotifyChanged and on to the sheet and workbook. Only
/// Position and Size invalidate the cell anchor.
/// </summary>
internal enum ShapeChange
{
  All,
  Added,
  Deleted,
  Grouped,
  Bounds,
  Position,
  Size,
  Layout,
  Format,
  Text,
  Locks,
  Name,
  Print,
  PoppedUp,
  ZOrder,
  // Hidden names the sheet compares with: on either the shape leaves its parent's list.
  싈,
  쎒
}

/// <summary>
/// The kind of shape property that changed: fill, line, layout (size, margins, auto size) or
/// text.
/// </summary>
internal enum PropertyCategory
{
  Fill,
  Line,
  Layout,
  Text
}

/// <summary>
/// The key of a workbook's shape factories (one factory per value). Biff (0) is the key of the
/// sheets' own drawings; OpenXml (1) is the key the page setup uses for header and footer
/// pictures, whose names lose their extension and which get no fill or line defaults.
/// </summary>
internal enum WorkbookFormat : byte
{
  /// <summary>
  /// As value 0, Biff is default(WorkbookFormat), which GetMargins relies on when it passes no
  /// format.
  /// </summary>
  Biff,
  OpenXml
}
