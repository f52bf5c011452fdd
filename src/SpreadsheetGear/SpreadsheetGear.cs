/*
 * Declares the shared types for the rest of the assembly: internal enums of numbered states and
 * bit flags, delegates that pass their main argument by reference, and interfaces for style sets,
 * shapes, fills, colors, byte streams, workbook creation and view hosting. Nothing here holds
 * state or runs code, so behavior comes from whatever implements these interfaces or invokes these
 * delegates. Several flag enums mix single bits with named multi-bit masks, so a field is read by
 * masking and shifting rather than by comparing whole values.
 */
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
/// The 28 members run from 0 to 27 with no gaps, so any int in that range casts to a named member;
/// a value outside it is still legal for the type but has no name.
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
/// Powers of two from 1 to 16 plus None, so any mix of the five bits is a value from 0 to 31.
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
/// <summary>
/// Three single bits, so the largest combination is 7.
/// </summary>
[Flags]
internal enum RefreshFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4
}
/// <summary>
/// default(TriState) is Value0, because an enum's default is always 0.
/// </summary>
internal enum TriState
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
/// <summary>
/// No member equals 0, so default(FormatFlags) prints as "0". Mask1792 is 256 + 512 + 1024, bits 8
/// to 10, which have no single-bit names; (value &amp; Mask1792) &gt;&gt; 8 reads that field as 0
/// to 7, e.g. 0x300 &amp; 1792 = 768, and 768 &gt;&gt; 8 = 3.
/// </summary>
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
    Mask1792 = 1792,
    Flag2048 = 2048,
    Flag4096 = 4096,
    Flag8192 = 8192,
    Flag16384 = 16384
}
/// <summary>
/// All is 15, the four low bits together, and there are no single-bit members to name them apart.
/// </summary>
[Flags]
internal enum MaskFlags
{
    All = 15
}
/// <summary>
/// Mask28 is 4 + 8 + 16, the three bits between Flag2 and Flag32, so (value &amp; Mask28) &gt;&gt;
/// 2 gives a number from 0 to 7.
/// </summary>
[Flags]
internal enum BorderFlags
{
    Flag1 = 1,
    Flag2 = 2,
    Mask28 = 28,
    Flag32 = 32
}
/// <summary>
/// Bit value 8 has no member while 1, 2, 4, 16 and 32 do; a value with bit 8 set is still allowed
/// by the type but has no name.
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
/// <summary>
/// Mask7 is Flag1 | Flag2 | Flag4 and Mask6 is Flag2 | Flag4, so they overlap the single bits:
/// HasFlag(Mask6) is true only when both 2 and 4 are set, and ToString on 7 prints "Mask7" rather
/// than three flag names.
/// </summary>
[Flags]
internal enum AlignmentFlags
{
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
/// Members are not in numeric order, and Value3 and Value3Alt both equal 3, so they compare equal,
/// cannot both be case labels in one switch, and ToString on 3 may return either name.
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
    Value3Alt = 3,
    Value4 = 4,
    Value8 = 8,
    Value12 = 12,
    Value16 = 16,
    Value28 = 28,
    Value128 = 128
}
/// <summary>
/// Backed by uint so Bit31, 2147483648, fits without going negative. Mask2047 is Flag1 through
/// Flag1024 together, the low eleven bits; Mask148 (128 + 16 + 4) and Mask74 (64 + 8 + 2) are
/// disjoint subsets of them.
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
    Mask2047 = 2047u,
    Mask148 = 148u,
    Mask74 = 74u,
    Bit31 = 2147483648u,
    Bit30 = 1073741824u,
    Bit29 = 536870912u,
    Bit28 = 268435456u,
    /// <summary>
    /// HighBits is Bit30 + Bit29 + Bit28 = 1879048192, bits 28 to 30, and leaves Bit31 out, so
    /// masking with HighBits drops Bit31.
    /// </summary>
    HighBits = 1879048192u
}
/// <summary>
/// Release is its only member; the interface is not System.IDisposable, so a using statement will
/// not call it.
/// </summary>
interface IDisposableObject
{
    void Release();
}
/// <summary>
/// Resolve hands back two results for one StyleKey through out parameters, a StyleRecord and a
/// StyleIndex; Contains takes the same key type.
/// </summary>
internal interface IStyleSet
{
    string GetName(int index);

    [System.Runtime.CompilerServices.SpecialName]
    StyleCollection GetCollection();

    [System.Runtime.CompilerServices.SpecialName]
    StyleTable GetTable();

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
/// The entry is passed by ref, so a visitor can modify or reassign the caller's StyleEntry variable
/// itself.
/// </summary>
internal delegate void StyleVisitor(ref StyleEntry entry);
/// <summary>
/// Mixes single bits with masks: Mask31 covers bits 0 to 4, Mask28 bits 2 to 4, Mask224 bits 5 to
/// 7, Mask96 bits 5 and 6, Mask768 bits 8 and 9. Value1 to Value6 and Value30 lie inside Mask31,
/// and Value5 and Value5Alt share 5. Example: for 0x65, value &amp; Mask31 is 5 and value &amp;
/// Mask224 is 96.
/// </summary>
[Flags]
enum TextFlags
{
    Mask31 = 31,
    Flag16 = 16,
    Mask28 =28,
    Mask224= 224,
    Value5 =5,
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
/// The guard goes by ref, so the callee can change the caller's ArrayGuard variable while returning
/// a separate T.
/// </summary>
internal delegate T Selector<T>(ViewSession session, ref ArrayGuard guard);
/// <summary>
/// Same parameters as Selector&lt;T&gt;, with no result.
/// </summary>
delegate void SelectorAction(ViewSession session, ref ArrayGuard guard);
/// <summary>
/// start and end default to 0, so an invocation that omits them passes 0 for both.
/// </summary>
delegate void LinkVisitor(ref ChainLink link, int index, int start = 0, int end = 0);
internal delegate void NavigatorVisitor(ref Navigator navigator);
/// <summary>
/// Stored in one byte because of the byte base type.
/// </summary>
internal enum BinaryState : byte
{
    Off = 0,
    On = 1
}
/// <summary>
/// Both bounds are by ref, so one call can move either end of the caller's range, e.g. first 3 and
/// last 9 can come back as 4 and 8.
/// </summary>
delegate void RangeAdjuster(ref int first, ref int last);
/// <summary>
/// 54 members, 0 through 53, in a byte, so 202 byte values have no name.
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
/// No explicit values, so the members get 0, 1 and 2 in declaration order; inserting a member
/// earlier would renumber the later ones.
/// </summary>
enum SortState : byte
{
    Value0 ,
    Value1 ,
    Value2
}
/// <summary>
/// Adds a ColorValue getter and setter to the public IColorFormat, so an implementer must satisfy
/// both interfaces.
/// </summary>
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
/// <summary>
/// SetGradient sets path kind, alignment, angle and stops in one call. PathKind and Angle each have
/// Get, Set and Has methods, while Alignment has Get and Set only.
/// </summary>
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
/// <summary>
/// The two Render overloads place a shape either between two AnchorPoints or inside a GridRect.
/// </summary>
internal interface IShapeRenderer
{
    void Render(RenderContext context, IShape shape, AnchorPoint from, AnchorPoint to);
    void Render(RenderContext context, IShape shape, GridRect bounds);
}
/// <summary>
/// Inherits GetItem, Count, Clear and Refresh from IShapePropertyCollection, and adds GetShape,
/// which returns the nested ShapeFactory.ShapeImpl type, and Accept for a ShapeVisitor.
/// </summary>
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
/// <summary>
/// Clear has two overloads, one without arguments and one taking a bool.
/// </summary>
internal interface ITextBodyCollection
{
    void Clear();
    void Refresh();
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
/// None is -1, so default(ValueKind) is Value0, not None.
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
    /// All is 255, Flag1 through Flag128 together; Flag256 lies outside it, so All | Flag256 is 511
    /// and value &amp; ~All keeps only Flag256.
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
/// <summary>
/// Each creation method has an overload that also takes a CultureInfo, for workbooks and for
/// workbook sets alike.
/// </summary>
internal interface IWorkbookFactory : SpreadsheetGear.IFactory
{
    IWorkbook CreateWorkbook();
    IWorkbook CreateWorkbook(CultureInfo culture);
    IWorkbook CreateWorkbook(string fileName);
    IWorkbook CreateWorkbook(string fileName, CultureInfo culture);
    IWorkbookSet CreateWorkbookSet();
    IWorkbookSet CreateWorkbookSet(CultureInfo culture);
}
/// <summary>
/// Write has three overloads, a whole byte array, an int, and a slice given by offset and count;
/// Read takes the same slice form.
/// </summary>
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
/// The sbyte base lets None be -1 while Value0 to Value6 fit; default(CellSide) is Value0, not
/// None.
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
/// <summary>
/// IViewHost is also reached through IControlHost, so an implementer writes its members once.
/// </summary>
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

    /// <summary>
    /// Most asynchronous operations here take a LockedObject as their first argument, the same type
    /// the function given to RunLocked receives.
    /// </summary>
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
    /// <summary>
    /// The result type T is the result type of the function passed in.
    /// </summary>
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
/// The values skip 3 and 5, so casting those numbers gives unnamed values.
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
/// No member equals 2.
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
/// Implicit values 0, 1 and 2, so Flag1 | Flag2 is 3 and has no name.
/// </summary>
[Flags]
internal enum HitTestFlags:int
{
    None ,
    Flag1 ,
    Flag2 
}
