using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Reflection;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Themes;

/// <summary>
/// Members are numbered densely from 0 to 27, so the values can serve as array indices or a switch
/// range. Inserting a member mid-list renumbers every later member.
/// </summary>
internal enum ElementKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    Value22 = 22,
    Value23 = 23,
    Value24 = 24,
    Value25 = 25,
    Value26 = 26,
    Value27 = 27
}
/// <summary>
/// Each named member is a single bit and can be combined with others. None (0) means no bits are
/// set.
/// </summary>
[Flags]
internal enum UpdateFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16
}
[Flags]
internal enum RefreshFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4
}
internal enum TriState
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
[Flags]
internal enum FormatFlags
{
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag64 = 64,
    Flag128 = 128,
    /// <summary>
    /// Mask1792 covers bits 256, 512 and 1024 (256 + 512 + 1024 = 1792), which no single-bit member
    /// names. Test it as a field, as in (value &amp; Mask1792), not as one flag.
    /// </summary>
    Mask1792 = 1792,
    Flag2048 = 2048,
    Flag4096 = 4096,
    Flag8192 = 8192,
    Flag16384 = 16384
}
[Flags]
internal enum MaskFlags
{
    /// <summary>
    /// All (15) spans the low four bits (1 + 2 + 4 + 8), although this enum names no single bits.
    /// </summary>
    All = 15
}
[Flags]
internal enum BorderFlags
{
    Flag1 = 1,
    Flag2 = 2,
    /// <summary>
    /// Mask28 is the three-bit field 4 + 8 + 16. Values inside it are read after masking, so they
    /// must not be tested as separate flags.
    /// </summary>
    Mask28 = 28,
    Flag32 = 32
}
/// <summary>
/// Bit 8 is skipped between Flag4 and Flag16. A new member placed there would not overlap any
/// existing one.
/// </summary>
[Flags]
internal enum StyleFlags
{
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag16 = 16,
    Flag32 = 32
}
internal enum Toggle
{
    Off = 0,
    On = 1
}
[Flags]
internal enum AlignmentFlags
{
    /// <summary>
    /// Mask7 (1 + 2 + 4) overlaps Flag1, Flag2 and Flag4, and Mask6 (2 + 4) is a subset of it.
    /// Checking (value &amp; Mask6) == Mask6 needs both Flag2 and Flag4, while a check against
    /// Mask7 also takes in Flag1.
    /// </summary>
    Mask7 = 7,
    Mask6 = 6,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag64 = 64,
    Flag128 = 128
}
internal enum ScrollMode
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4
}
/// <summary>
/// Members are not in numeric order, and the values skip around, so no range check over this enum
/// is meaningful.
/// </summary>
internal enum RecordKind
{
    Value0 = 0,
    Value5 = 5,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    /// <summary>
    /// Value3Alt has the same value as Value3 (3). The two compare equal, and ToString or
    /// Enum.GetName may return either name for 3.
    /// </summary>
    Value3Alt = 3,
    Value4 = 4,
    Value8 = 8,
    Value12 = 12,
    Value16 = 16,
    /// <summary>
    /// Value28 and Value128 sit far outside the rest of the range, so a byte-sized switch or table
    /// must allow for them.
    /// </summary>
    Value28 = 28,
    Value128 = 128
}
/// <summary>
/// The enum is backed by uint so that Bit31 (2147483648) fits. Casting it to int gives a negative
/// number.
/// </summary>
internal enum CellFlags : uint
{
    None = 0u,
    Flag1 = 1u,
    Flag2 = 2u,
    Flag4 = 4u,
    Flag8 = 8u,
    Flag16 = 16u,
    Flag32 = 32u,
    Flag64 = 64u,
    Flag128 = 128u,
    Flag256 = 256u,
    Flag512 = 512u,
    Flag1024 = 1024u,
    /// <summary>
    /// Mask2047 covers the eleven low bits, Flag1 through Flag1024 (2^11 - 1 = 2047).
    /// </summary>
    Mask2047 = 2047u,
    /// <summary>
    /// Mask148 is 128 + 16 + 4, and Mask74 is 64 + 8 + 2. The two masks share no bits and both lie
    /// within Mask2047.
    /// </summary>
    Mask148 = 148u,
    Mask74 = 74u,
    Bit31 = 2147483648u,
    Bit30 = 1073741824u,
    Bit29 = 536870912u,
    Bit28 = 268435456u,
    /// <summary>
    /// HighBits is 1879048192, which is Bit30 + Bit29 + Bit28. It excludes Bit31, so (value &amp;
    /// HighBits) never reads the top bit.
    /// </summary>
    HighBits = 1879048192u
}
interface IDisposableObject
{
    void Release();
}
internal interface IStyleSet
{
    string GetName(int index);

    /// <summary>
    /// SpecialName marks these methods with the metadata flag normally used for property accessors.
    /// They are still called as plain methods from C#.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    StyleCollection GetCollection();

    [System.Runtime.CompilerServices.SpecialName]
    StyleTable GetTable();

    /// <summary>
    /// Both results come back through out parameters, so callers always receive a record and an
    /// index together for the given key.
    /// </summary>
    void Resolve(StyleKey key, out StyleRecord record, out StyleIndex index);
    [System.Runtime.CompilerServices.SpecialName]
    bool IsModified();
    bool Contains(StyleKey key);
    void Write(StyleWriter writer);
}
interface IAsyncRunner
{
    Task RunAsync();
}

/// <summary>
/// The entry is passed by ref, so the visitor can change the stored struct in place instead of a
/// copy.
/// </summary>
internal delegate void StyleVisitor(ref StyleEntry entry);
/// <summary>
/// Several members overlap or repeat. Value5 and Value5Alt are both 5, and Mask28 and Mask31
/// contain Flag16 and Flag8. The small values 1 to 6 and 30 read as numbers inside Mask31, not as
/// independent flags.
/// </summary>
[Flags]
enum TextFlags
{
    Mask31 = 31,
    Flag16 = 16,
    Mask28 =28,
    /// <summary>
    /// Mask224 (32 + 64 + 128) is a three-bit field. Mask96 (32 + 64) is its lower two bits, and
    /// Flag128 is its top bit.
    /// </summary>
    Mask224= 224,
    Value5 =5,
    /// <summary>
    /// Mask768 is Flag256 + Flag512.
    /// </summary>
    Mask768 = 768,
    Flag8 = 8,
    Value1  =1 ,
    Value2 =2,
    Value3 =3,
    Value4 =4,
    Value5Alt =5,
    Value6 =6,
    Value30 =30,
    Flag32 =32,
    Flag64 =64,
    Mask96 =96,
    Flag128  =128 ,
    Flag256 =256,
    Flag512  =512
}
/// <summary>
/// The guard is passed by ref, so any changes the selector makes to it are seen by the caller after
/// the call.
/// </summary>
internal delegate T Selector<T>(ViewSession session, ref ArrayGuard guard);
delegate void SelectorAction(ViewSession session, ref ArrayGuard guard);
/// <summary>
/// start and end default to 0 when a caller omits them.
/// </summary>
delegate void LinkVisitor(ref ChainLink link, int index, int start = 0, int end = 0);
internal delegate void NavigatorVisitor(ref Navigator navigator);
/// <summary>
/// The enum is byte-backed to keep fields of this type to one byte.
/// </summary>
internal enum BinaryState : byte
{
    Off = 0,
    On = 1
}
/// <summary>
/// Both bounds are passed by ref, so the adjuster can widen or narrow the range in place.
/// </summary>
delegate void RangeAdjuster(ref int first, ref int last);
/// <summary>
/// The enum is byte-backed with a dense range 0 to 53, so any byte value above 53 is not a named
/// member.
/// </summary>
internal enum TokenKind : byte
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    Value22 = 22,
    Value23 = 23,
    Value24 = 24,
    Value25 = 25,
    Value26 = 26,
    Value27 = 27,
    Value28 = 28,
    Value29 = 29,
    Value30 = 30,
    Value31 = 31,
    Value32 = 32,
    Value33 = 33,
    Value34 = 34,
    Value35 = 35,
    Value36 = 36,
    Value37 = 37,
    Value38 = 38,
    Value39 = 39,
    Value40 = 40,
    Value41 = 41,
    Value42 = 42,
    Value43 = 43,
    Value44 = 44,
    Value45 = 45,
    Value46 = 46,
    Value47 = 47,
    Value48 = 48,
    Value49 = 49,
    Value50 = 50,
    Value51 = 51,
    Value52 = 52,
    Value53 = 53
}
enum UpdateState : byte
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
internal interface IHandlerHost
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();

    [System.Runtime.CompilerServices.SpecialName]
    void SetEnabled(bool enabled);
    void ForEach(Action<HandlerItem> action);
}
/// <summary>
/// No values are given, so C# numbers the members 0, 1 and 2 in order. Reordering the members
/// changes their stored values.
/// </summary>
enum SortState : byte
{
    Value0 ,
    Value1 ,
    Value2
}
internal interface IExtendedColorFormat : SpreadsheetGear.Shapes.IColorFormat
{
    [System.Runtime.CompilerServices.SpecialName]
    ColorValue GetColorValue();

    [System.Runtime.CompilerServices.SpecialName]
    void SetColorValue(ColorValue value);
}
internal interface IColorHolder
{
    [System.Runtime.CompilerServices.SpecialName]
    ColorValue GetColor();

    [System.Runtime.CompilerServices.SpecialName]
    void SetColor(ColorValue value);

    [System.Runtime.CompilerServices.SpecialName]
    bool HasColor();
}
internal interface IExtendedFillFormat : SpreadsheetGear.Shapes.IFillFormat
{
    void SetGradient(GradientPathKind pathKind, RectAlignment alignment, double angle, IEnumerable<GradientStop> stops);
    void ClearGradient();
    void SetPresetGradient(SpreadsheetGear.Shapes.PresetGradientType presetType);

    [System.Runtime.CompilerServices.SpecialName]
    GradientPathKind GetPathKind();

    [System.Runtime.CompilerServices.SpecialName]
    void SetPathKind(GradientPathKind value);

    [System.Runtime.CompilerServices.SpecialName]
    bool HasPathKind();

    [System.Runtime.CompilerServices.SpecialName]
    RectAlignment GetAlignment();

    [System.Runtime.CompilerServices.SpecialName]
    void SetAlignment(RectAlignment value);

    [System.Runtime.CompilerServices.SpecialName]
    double GetAngle();

    [System.Runtime.CompilerServices.SpecialName]
    void SetAngle(double value);

    [System.Runtime.CompilerServices.SpecialName]
    bool HasAngle();
}
/// <summary>
/// DefaultMember("Item") names Item as the default member for late-bound and COM callers.
/// </summary>
[DefaultMember("Item")]
internal interface IShapePropertyCollection
{
    [System.Runtime.CompilerServices.SpecialName]
    ShapePropertyList GetItem(int index);
    int Count { get; }
    void Clear();
    void Refresh();
}
internal enum ChangeKind : byte
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
enum AnchorKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3
}
internal interface IChangeSink
{
    void Notify(ChangeKind kind);
    void Flush();
}
enum PlacementKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
[Flags]
internal enum InvalidateFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8
}
internal interface IShapeRenderer
{
    void Render(RenderContext context, IShape shape, AnchorPoint from, AnchorPoint to);
    void Render(RenderContext context, IShape shape, GridRect bounds);
}
[DefaultMember("Item")]
internal interface IShapeCollection : IShapePropertyCollection
{
    [System.Runtime.CompilerServices.SpecialName]
    ShapeFactory.ShapeImpl GetShape(int index);

    void Accept(ShapeVisitor visitor);
}
internal enum ZOrderKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3
}
internal interface ITextBodyCollection
{
    void Clear();
    void Refresh();
    /// <summary>
    /// The overload with a bool exists alongside the parameterless Clear. Callers choose between
    /// them by passing force.
    /// </summary>
    void Clear(bool force);
    TextBody GetItem(int index);
    void Accept(ShapeVisitor visitor);
    int Count { get; }
}
enum OrientationKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
/// <summary>
/// None is -1, so a zero-initialised field reads as Value0, not None.
/// </summary>
enum ValueKind
{
    None = -1,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7
}
[Flags]
enum ProtectionFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag64 =64,
    Flag128 =128,
    /// <summary>
    /// All (255) covers Flag1 through Flag128 only. Flag256 lies outside it, so setting All does
    /// not set Flag256.
    /// </summary>
    All = 255,
    Flag256 = 256
}
enum MergeKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3
}
enum VisibilityKind
{
    Value0 = 0,
    Value1 = 1
}
[Flags]
internal enum OptionFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 =32,
    Flag64 =64,
    Flag128 =128,
    Flag256 = 256,
    Flag512 = 512,
    Flag1024 = 1024,
    Flag2048 = 2048,
    Flag4096 = 4096,
    Flag8192 = 8192
}
enum PatternKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10
}
enum DashKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19
}
[Flags]
enum BorderSides : int
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32
}
enum ScrollDirection
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3
}
enum FunctionKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    Value22 = 22,
    Value23 = 23,
    Value24 = 24,
    Value25 = 25,
    Value26 = 26,
    Value27 = 27,
    Value28 = 28
}
enum CompareResult
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
internal enum ToggleState : byte
{
    Value0 = 0,
    Value1 = 1
}
internal interface IWorkbookFactory : SpreadsheetGear.IFactory
{
    IWorkbook CreateWorkbook();
    IWorkbook CreateWorkbook(CultureInfo culture);
    IWorkbook CreateWorkbook(string fileName);
    IWorkbook CreateWorkbook(string fileName, CultureInfo culture);
    IWorkbookSet CreateWorkbookSet();
    IWorkbookSet CreateWorkbookSet(CultureInfo culture);
}
internal interface IByteStream
{
    void Write(byte[] buffer);
    void Write(int value);
    void Write(byte[] buffer, int offset, int count);
    void Read(byte[] buffer, int offset, int count);
    void Skip(int count);
    void Flush();
    IByteStream Clone();
}
/// <summary>
/// The enum is sbyte-backed so that None can be -1. The default value 0 is Value0, not None.
/// </summary>
internal enum CellSide : sbyte
{
    None = -1,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6
}
internal interface IPainterHost
{
    [System.Runtime.CompilerServices.SpecialName]
    bool HasPainter();
    Painter GetPainter();
    void SetPainter(Painter painter);
}
internal interface ITextLayout
{
    void Layout(TextSegment segment, double width, double height, bool wrap);
}
internal interface IViewHost
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsVisible();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsFocused();

    [System.Runtime.CompilerServices.SpecialName]
    FloatPoint GetOrigin();

    [System.Runtime.CompilerServices.SpecialName]
    void SetOrigin(FloatPoint origin);
    void Invalidate();
}
internal interface IControlHost : IViewHost
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsHandleCreated();
    bool InvokeRequired { get; }
    void BeginInvoke(Delegate method, object[] args);
}
internal interface IShapeSelectionHandler
{
    bool Select(List<IShape> shapes);
}
internal interface IUpdateScope
{
    void BeginUpdate();
    void EndUpdate();
}
internal interface IWorkbookViewHost : IControlHost, IViewHost
{
    [System.Runtime.CompilerServices.SpecialName]
    ViewOptions GetOptions();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsReadOnly();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsEditing();

    [System.Runtime.CompilerServices.SpecialName]
    LockedObject GetLock();

    [System.Runtime.CompilerServices.SpecialName]
    void SetLock(LockedObject lockedObject);

    [System.Runtime.CompilerServices.SpecialName]
    ViewSession GetSession();

    [System.Runtime.CompilerServices.SpecialName]
    ViewSession GetActiveSession();

    [System.Runtime.CompilerServices.SpecialName]
    bool CanEdit();

    [System.Runtime.CompilerServices.SpecialName]
    bool CanSelect();

    [System.Runtime.CompilerServices.SpecialName]
    bool CanScroll();

    [System.Runtime.CompilerServices.SpecialName]
    bool CanResize();

    [System.Runtime.CompilerServices.SpecialName]
    ViewSettings GetSettings();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsFrozen();

    [System.Runtime.CompilerServices.SpecialName]
    IWorkbook GetWorkbook();

    [System.Runtime.CompilerServices.SpecialName]
    ISheet GetActiveSheet();

    [System.Runtime.CompilerServices.SpecialName]
    IChartSheet GetChartSheet();

    [System.Runtime.CompilerServices.SpecialName]
    IChartSheetWindowInfo GetChartSheetWindowInfo();

    [System.Runtime.CompilerServices.SpecialName]
    SheetViewState GetSheetViewState();

    [System.Runtime.CompilerServices.SpecialName]
    IWorksheet GetWorksheet();

    [System.Runtime.CompilerServices.SpecialName]
    IWorksheetWindowInfo GetWorksheetWindowInfo();

    [System.Runtime.CompilerServices.SpecialName]
    IShapeRange GetShapeSelection();

    [System.Runtime.CompilerServices.SpecialName]
    IRange GetSelectedRange();

    [System.Runtime.CompilerServices.SpecialName]
    IRange GetActiveCell();

    [System.Runtime.CompilerServices.SpecialName]
    SelectionState GetSelectionState();

    Task RefreshAsync(LockedObject lockedObject, bool force);
    void BeginRefresh();
    void EndRefresh();
    RenderContext CreateRenderContext();
    Task<bool> ActivateSheetAsync(LockedObject lockedObject, ISheet sheet, int index);
    Task SetWorkbookAsync(LockedObject lockedObject, IWorkbook workbook);
    void ExecuteCommand(CommandCode command);
    Task ExecuteCommandAsync(LockedObject lockedObject, CommandId command);
    Task ExecuteCommandAsync(LockedObject lockedObject, object argument, SheetContext context);
    Task CommitAsync(LockedObject lockedObject);
    Task CancelAsync(LockedObject lockedObject);

    [System.Runtime.CompilerServices.SpecialName]
    ViewMetrics GetMetrics();
    void SetActiveSheet(ISheet sheet);
    T RunLocked<T>(LockOperation operation, Func<LockedObject, T> function);
    Task UpdateAsync(LockedObject lockedObject);
}
internal enum EditMode
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5
}
/// <summary>
/// The values are not contiguous: 3 and 5 are skipped. A range check such as value &lt;= Value7
/// would accept unnamed values.
/// </summary>
internal enum SelectionMode
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value6 = 6,
    Value7 = 7
}
internal enum CursorKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3
}
/// <summary>
/// Value2 is skipped, so 2 is not a named member.
/// </summary>
internal enum DragMode
{
    Value0 = 0,
    Value1 = 1,
    Value3 =3,
    Value4  =4 ,
    Value5 =5
}
/// <summary>
/// Values are implicit, so None is 0, Flag1 is 1 and Flag2 is 2. Each named flag is still a
/// distinct bit.
/// </summary>
[Flags]
internal enum HitTestFlags:int
{
    None ,
    Flag1 ,
    Flag2 
}

namespace SpreadsheetGear
{
    /// <summary>
    /// The values do not follow the declaration order. The four average members are 0 to 3, and the
    /// standard-deviation members are 4 and 5. The names must stay mapped to these exact numbers.
    /// </summary>
    public enum AboveBelow
    {
        AboveAverage = 0,
        AboveStdDev = 4,
        BelowAverage = 1,
        BelowStdDev = 5,
        EqualAboveAverage = 2,
        EqualBelowAverage = 3
    }
    public enum AutoFillType
    {
        FillCopy = 0,
        FillDays = 1,
        FillDefault = 2,
        FillFormats = 3,
        FillMonths = 4,
        FillSeries = 5,
        FillValues = 6,
        FillWeekdays = 7,
        FillYears = 8,
        GrowthTrend = 9,
        LinearTrend = 10
    }
    public enum AutoFilterDateTimeGrouping
    {
        Year = 0,
        Month = 1,
        Day = 2,
        Hour = 3,
        Minute = 4,
        Second = 5
    }
    public enum AutoFilterOperator
    {
        Custom = 0,
        And = 1,
        Bottom10Items = 2,
        Bottom10Percent = 3,
        AutomaticFontColor = 4,
        CellColor = 5,
        Dynamic = 6,
        FontColor = 7,
        Icon = 8,
        NoFill = 9,
        NoIcon = 10,
        Values = 11,
        Or = 12,
        Top10Items = 13,
        Top10Percent = 14
    }
    public enum BorderWeight
    {
        Hairline = 0,
        Thin = 1,
        Medium = 2,
        Thick = 3
    }
    public enum BordersIndex
    {
        DiagonalDown = 0,
        DiagonalUp = 1,
        EdgeBottom = 2,
        EdgeLeft = 3,
        EdgeRight = 4,
        EdgeTop = 5,
        InsideHorizontal = 6,
        InsideVertical = 7
    }
    /// <summary>
    /// The enum is backed by short, so conversions to and from int must cast explicitly.
    /// </summary>
    public enum Calculation : short
    {
        Manual = 0,
        Automatic = 1,
        SemiAutomatic = 2
    }
    public enum ConditionValueTypes
    {
        /// <summary>
        /// None is -1, so default(ConditionValueTypes) is Number, not None.
        /// </summary>
        None = -1,
        Number = 0,
        LowestValue = 1,
        HighestValue = 2,
        Percent = 3,
        Formula = 4,
        Percentile = 5,
        AutomaticMin = 6,
        AutomaticMax = 7
    }
    /// <summary>
    /// The members are declared out of numeric order. None is 0 and therefore the default.
    /// </summary>
    public enum ContainsOperator
    {
        BeginsWith = 3,
        Contains = 1,
        DoesNotContain = 2,
        EndsWith = 4,
        None = 0
    }
    public enum DataBarAxisPosition
    {
        Automatic = 0,
        Midpoint = 1,
        None = 2
    }
    public enum DataBarBorderType
    {
        None = 0,
        Solid = 1
    }
    public enum DataBarFillType
    {
        Solid = 0,
        Gradient = 1
    }
    public enum DataBarNegativeColorType
    {
        Color = 0,
        SameAsPositive = 1
    }
    public enum DataSeriesDate
    {
        Day = 0,
        Month = 1,
        Weekday = 2,
        Year = 3
    }
    public enum DataSeriesType
    {
        AutoFill = 0,
        Chronological = 1,
        DataSeriesLinear = 2,
        Growth = 3
    }
    public enum DeleteShiftDirection
    {
        Left = 0,
        Up = 1
    }
    public enum DisplayDrawingObjects
    {
        /// <summary>
        /// Hide is 2 and Placeholders is 1, even though Hide is declared first.
        /// </summary>
        DisplayShapes = 0,
        Hide = 2,
        Placeholders = 1
    }
    public enum DupeUnique
    {
        Unique = 0,
        Duplicate = 1
    }
    /// <summary>
    /// Values are grouped by period kind, not by name: 1 to 16 are relative periods, 17 to 32 are
    /// quarters and months, and 33 and 34 are the averages. The alphabetical order here hides that
    /// grouping.
    /// </summary>
    public enum DynamicFilterCriteria
    {
        AboveAverage = 33,
        AllDatesInPeriodApril = 24,
        AllDatesInPeriodAugust = 28,
        AllDatesInPeriodDecember = 32,
        AllDatesInPeriodFebruary = 22,
        AllDatesInPeriodJanuary = 21,
        AllDatesInPeriodJuly = 27,
        AllDatesInPeriodJune = 26,
        AllDatesInPeriodMarch = 23,
        AllDatesInPeriodMay = 25,
        AllDatesInPeriodNovember = 31,
        AllDatesInPeriodOctober = 30,
        AllDatesInPeriodQuarter1 = 17,
        AllDatesInPeriodQuarter2 = 18,
        AllDatesInPeriodQuarter3 = 19,
        AllDatesInPeriodQuarter4 = 20,
        AllDatesInPeriodSeptember = 29,
        BelowAverage = 34,
        LastMonth = 8,
        LastQuarter = 11,
        LastWeek = 5,
        LastYear = 14,
        NextMonth = 9,
        NextQuarter = 12,
        NextWeek = 6,
        NextYear = 15,
        ThisMonth = 7,
        ThisQuarter = 10,
        ThisWeek = 4,
        ThisYear = 13,
        Today = 1,
        Tomorrow = 3,
        YearToDate = 16,
        Yesterday = 2
    }
    public enum EnableSelection
    {
        NoRestrictions = 0,
        UnlockedCells = 1,
        NoSelection = 2
    }
    public delegate void EndCalculateEventHandler(object sender, EndCalculateEventArgs e);
    /// <summary>
    /// Value 1 is unused. XLS97 shares 0 with Excel8, so Excel8.ToString() may yield either name.
    /// </summary>
    public enum FileFormat
    {
        Excel8 = 0,
        OpenXMLWorkbook = 2,
        [Obsolete("Use FileFormat.Excel8")]
        XLS97 = 0,
        CSV = 3,
        UnicodeText = 4,
        OpenXMLWorkbookMacroEnabled = 5
    }
    public enum FindLookIn
    {
        Formulas = 0,
        Values = 1
    }
    /// <summary>
    /// The values pair related operators: Between and NotBetween are 1 and 2, Equal and NotEqual
    /// are 3 and 4, Greater and Less are 5 and 6, and GreaterEqual and LessEqual are 7 and 8.
    /// </summary>
    public enum FormatConditionOperator
    {
        None = 0,
        Between = 1,
        Equal = 3,
        Greater = 5,
        GreaterEqual = 7,
        Less = 6,
        LessEqual = 8,
        NotBetween = 2,
        NotEqual = 4
    }
    /// <summary>
    /// The numbering has gaps (7, 14 and 15 are absent), so casting an arbitrary int may give an
    /// unnamed value.
    /// </summary>
    public enum FormatConditionType
    {
        None = 0,
        AboveAverageCondition = 12,
        BlanksCondition = 10,
        CellValue = 1,
        ColorScale = 3,
        Databar = 4,
        ErrorsCondition = 16,
        Expression = 2,
        IconSets = 6,
        NoBlanksCondition = 13,
        NoErrorsCondition = 17,
        TextString = 9,
        TimePeriod = 11,
        Top10 = 5,
        UniqueValues = 8
    }
    public enum HAlign
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterAcrossSelection = 6,
        Distributed = 7
    }
    public interface IAboveAverage
    {
        AboveBelow AboveBelow { get; set; }
        int NumStdDev { get; set; }
    }
    public interface IAreas : IEnumerable
    {
        int Count { get; }
        IWorkbookSet WorkbookSet { get; }
    }
    public interface IAutoFilter
    {
        IFilters Filters { get; }
        IRange Range { get; }
        void ApplyFilter();
        void ShowAllData();
    }
    public interface IBorder
    {
        Color Color { get; set; }
        bool ColorDefined { get; }
        int ColorIndex { get; set; }
        LineStyle LineStyle { get; set; }
        bool LineStyleDefined { get; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        BorderWeight Weight { get; set; }
        bool WeightDefined { get; }
        IWorkbookSet WorkbookSet { get; }
    }
    public interface IBorders
    {
        IWorkbookSet WorkbookSet { get; }
        Color Color { get; set; }
        bool ColorDefined { get; }
        int ColorIndex { get; set; }
        int Count { get; }
        LineStyle LineStyle { get; set; }
        bool LineStyleDefined { get; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        BorderWeight Weight { get; set; }
        bool WeightDefined { get; }
    }
    public interface IBuiltinDocumentProperties : IDocumentProperties
    {
        string Title { get; set; }
        string Subject { get; set; }
        string Author { get; set; }
        string Keywords { get; set; }
        string Comments { get; set; }
        string LastAuthor { get; set; }
        /// <summary>
        /// These properties are nullable, so null represents a property that is absent, distinct
        /// from 0 or a default date.
        /// </summary>
        int? RevisionNumber { get; set; }
        DateTime? LastPrintDate { get; set; }
        DateTime? CreationDate { get; set; }
        DateTime? LastSaveTime { get; set; }
        string Category { get; set; }
        string ContentStatus { get; set; }
        string Language { get; set; }
        string DocumentVersion { get; set; }
        void InitializeDefaults();
    }
    public interface ICharacters
    {
        int Count { get; }
        IFont Font { get; }
        string Text { get; set; }
        IWorkbookSet WorkbookSet { get; }
        void Delete();
        void Insert(string text);
    }
    public interface IChartSheet : ISheet, IPrintable, IFactoryChild
    {
        IChart Chart { get; }
        bool ProtectContents { get; set; }
        bool ProtectDrawingObjects { get; set; }
        bool ProtectionMode { get; set; }
        IChartSheetWindowInfo WindowInfo { get; }
        IChartSheetWindowInfos WindowInfos { get; }
        /// <summary>
        /// All parameters are optional. Calling Protect() with no password protects both drawing
        /// objects and contents, with userInterfaceOnly set to false.
        /// </summary>
        void Protect(string password = null, bool protectDrawingObjects = true, bool protectContents = true, bool userInterfaceOnly = false);
        void Unprotect(string password = null);
    }
    public interface IChartSheetWindowInfo
    {
        IChartSheet ChartSheet { get; }
        int Index { get; }
        IShapeRange ShapeSelection { get; set; }
        int Zoom { get; set; }
        bool ZoomToFit { get; set; }
        void SetSelection(IShapeRange selection, bool replace);
    }
    public interface IChartSheetWindowInfos
    {
        IChartSheetWindowInfo this[int index] { get; }
        IChartSheet ChartSheet { get; }
        int Count { get; }
    }
    public interface IChartSheets : IEnumerable
    {
        int Count { get; }
        IWorkbookSet WorkbookSet { get; }
        IChartSheet Add();
        IChartSheet AddAfter(ISheet sheet);
        IChartSheet AddBefore(ISheet sheet);
        bool Contains(IChartSheet chartSheet);
    }
    public interface IColorScale
    {
        IColorScaleCriteria ColorScaleCriteria { get; }
        string Formula { get; set; }
    }
    public interface IColorScaleCriteria
    {
        IColorScaleCriterion this[int index] { get; }
        int Count { get; }
    }
    public interface IColorScaleCriterion
    {
        IFormatColor FormatColor { get; }
        int Index { get; }
        ConditionValueTypes Type { get; set; }
        object Value { get; set; }
    }
    public interface IColorStop
    {
        Color Color { get; set; }
        double Position { get; set; }
        ColorSchemeIndex ThemeColor { get; set; }
        double TintAndShade { get; set; }
        void Delete();
    }
    public interface IColorStops
    {
        IColorStop this[int index] { get; }
        int Count { get; }
        IColorStop Add(double position);
        void Clear();
    }
    public interface IColors
    {
        int Count { get; }
    }
    public interface IComment
    {
        string Author { get; set; }
        IShape Shape { get; }
        bool Visible { get; set; }
    }
    public interface IComments
    {
        IComment this[int index] { get; }
        int Count { get; }
        ISheet Sheet { get; }
    }
    public interface IConditionValue
    {
        ConditionValueTypes Type { get; }
        object Value { get; }
        void Modify(ConditionValueTypes newType, object newValue);
    }
    public interface IDataBarBorder
    {
        IFormatColor Color { get; }
        DataBarBorderType Type { get; set; }
    }
    public interface IDatabar
    {
        IFormatColor AxisColor { get; }
        DataBarAxisPosition AxisPosition { get; set; }
        IDataBarBorder BarBorder { get; }
        IFormatColor BarColor { get; }
        DataBarFillType BarFillType { get; set; }
        string Formula { get; set; }
        IConditionValue MaxPoint { get; }
        IConditionValue MinPoint { get; }
        INegativeBarFormat NegativeBarFormat { get; }
        int PercentMax { get; set; }
        int PercentMin { get; set; }
        bool ShowValue { get; set; }
    }
}
