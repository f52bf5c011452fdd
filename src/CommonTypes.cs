/*
 * Shared declarations that the rest of the program compiles against: value enums, bit-flag enums,
 * small delegate shapes and interfaces, with no fields, no state and no executable logic. The
 * interfaces only fix which calls an implementer must supply. Data moves through them by return
 * values and by out and ref parameters, so callers see an implementer's writes directly.
 * IViewHost, IChartHost and IWorksheetView declare the same attach, detach, tool-creation,
 * transform and refresh members, so one class can serve as more than one of them. Most enum
 * members are named only by their number, so renumbering a member changes the meaning of every
 * cast or stored value. Flag enums mix single bits with precomputed unions, and each union is
 * traced where it is declared.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
/// <summary>
/// Backed by a byte. Casting an int variable that holds 258 to this type in unchecked code keeps
/// only the low eight bits, so the result is Value2.
/// </summary>
internal enum CommandCode : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
/// <summary>
/// Takes nothing and returns nothing. A lambda or method group converts to it, but an existing
/// System.Action instance does not, because delegate types with the same signature are still
/// distinct types.
/// </summary>
internal delegate void WorkItem();
/// <summary>
/// The single bits run from Font (bit 0) to EditText (bit 20). The three ValueN members at the end
/// are unions of those bits, so one mask can test several bits in a single step.
/// </summary>
[Flags]
internal enum ShapeFlags : int {
    None = 0,
    Font = 1,
    CheckedValue = 2,
    MixedValue = 4,
    DropDownLines = 8,
    CellLink = 16,
    InputRange = 32,
    ValueRange = 64,
    PageChange = 128,
    EditCaption = 256,
    Fill = 512,
    Rotate = 1024,
    TextAlignment = 2048,
    Line = 4096,
    Resize = 8192,
    TextMargins = 16384,
    Orientation = 32768,
    Crop = 65536,
    Placement = 131072,
    Shadow = 262144,
    Adjustments = 524288,
    EditText = 1048576,
    /// <summary>
    /// 378 = 2 + 8 + 16 + 32 + 64 + 256, that is CheckedValue | DropDownLines | CellLink |
    /// InputRange | ValueRange | EditCaption. The test (flags &amp; Value378) != 0 holds when any
    /// of those six bits is set.
    /// </summary>
    Value378 = 378,
    /// <summary>
    /// 24576 = 8192 + 16384, that is Resize | TextMargins. Because this union has its own name,
    /// (ShapeFlags.Resize | ShapeFlags.TextMargins).ToString() returns "Value24576" instead of
    /// listing the two bits.
    /// </summary>
    Value24576 = 24576,
    /// <summary>
    /// 51201 = 1 + 2048 + 16384 + 32768, that is Font | TextAlignment | TextMargins | Orientation.
    /// It shares TextMargins with Value24576, so the two masks overlap.
    /// </summary>
    Value51201 = 51201,
}
[Flags]
internal enum ChangeFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    /// <summary>
    /// 15 = Value1 | Value2 | Value4 | Value8, so All has every declared bit set and no other bit.
    /// </summary>
    All = 15,
}
/// <summary>
/// GetText must assign both out parameters before it returns. SetText takes the buffer by ref, so
/// an implementation can replace the caller's variable, or change it in place if EscapedNameBuffer
/// is a struct.
/// </summary>
internal interface Cell {
    /// <summary>
    /// SpecialName only sets a metadata flag. Implementers still write ordinary methods with
    /// exactly these names, and C# callers invoke them as methods, not as properties; this holds
    /// for every SpecialName member in these declarations.
    /// </summary>
    [SpecialName]
    Workbook GetWorkbook();
    [SpecialName]
    long GetChangeIndex();
    void GetText(out EscapedNameBuffer buffer, out EscapedNameBuffer.NameEntry[] entries);
    void SetText(ref EscapedNameBuffer buffer, EscapedNameBuffer.NameEntry[] entries);
}
internal interface LayerInfo {
    /// <summary>The layer's anchor point (V1 name 뽔: ShapeMarkerLayer.cs ShapeElement, Arrowhead.ArrowheadPair.cs call it so).</summary>
    PixelPoint 뽔();
}
/// <summary>
/// Attach, Detach, CreateTool, CreateLockedTool, Transform, GetMetrics, GetSelection and Refresh
/// have the same signatures as in IChartHost, and most of them also match IWorksheetView. A single
/// public method on a class therefore implicitly implements the matching member of each interface
/// the class lists.
/// </summary>
internal interface IViewHost {
    /// <summary>
    /// The two Invalidate overloads differ only in their flag enum, and a literal 0 converts to
    /// either one, so Invalidate(0) does not compile. Pass InvalidateFlags.None or ChangeFlags.None
    /// to choose an overload.
    /// </summary>
    void Invalidate(InvalidateFlags flags);
    void Invalidate(ChangeFlags flags);
    void Attach(object target);
    void Detach(object target);
    LockableShapeTool CreateTool(ShapeBase.ShapeCollection shapes, IShape shape);
    LockableShapeTool CreateLockedTool(ShapeBase.ShapeCollection shapes, IShape shape);
    IntRect Transform(IntRect rect, ShapeViewArea mapping);
    RenderDevice GetMetrics();
    bool IsVisible(IShape shape);
    ShapeSelection2 GetSelection();
    InvalidateFlags GetPendingInvalidation();
    IChartHost GetChartHost();
    /// <summary>
    /// The returned task can finish after the call returns, so its ChangeFlags are known only once
    /// it is awaited. GetChanges, by contrast, returns its ChangeFlags synchronously.
    /// </summary>
    Task<ChangeFlags> ProcessAsync(LockedObject lockedObject);
    ChangeFlags GetChanges();
    void SetSuspended(bool suspended);
    bool IsSelected(IShape shape);
    void Refresh();
}
internal enum PrintRegion : int {
    /// <summary>
    /// None is -1, so default(PrintRegion) is Body, not None. Fields and arrays start out as
    /// Body unless they are set to None explicitly. The names are the page printer's
    /// (PagePrinter.cs, which indexes its four views by them); their order is a guess.
    /// </summary>
    None = -1,
    Body = 0,
    TitleRows = 1,
    TitleColumns = 2,
    Corner = 3,
}
/// <summary>The part of a page being laid out or drawn (the page printer's names; order a guess).</summary>
internal enum PrintSection : int {
    /// <summary>
    /// Page is 0, so default(PrintSection), the slots of a new array and unset fields all read as
    /// Page.
    /// </summary>
    Page = 0,
    Header = 1,
    Body = 2,
    Footer = 3,
}
/// <summary>The print device of the page printer (its names are the printer's, by slot).</summary>
internal interface PrintContext {
    [SpecialName]
    RenderContext GetRenderContext();
    [SpecialName]
    bool IsCancellationRequested();
    [SpecialName]
    bool IgnoresHardMargins();
    [SpecialName]
    int GetPageNumber();
    [SpecialName]
    int GetPageCount();
    /// <summary>
    /// GetPageArea reports through three out parameters, and the implementation must assign each of
    /// them before it returns. Whether the hard margins are already applied to area is reported
    /// separately, by IgnoresHardMargins.
    /// </summary>
    void GetPageArea(out IntRect area, out int hardMarginX, out int hardMarginY);
    void InvalidateLayout();
}
internal enum ChartPart : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
/// <summary>
/// Only 0 and 1 are named. A cast such as (ToggleState)2 still compiles, but it yields an unnamed
/// value for which Enum.IsDefined returns false.
/// </summary>
internal enum ToggleState : int {
    Value0 = 0,
    Value1 = 1,
}
/// <summary>
/// The values run consecutively from 0 to 5, so casting any int in that range gives a named member.
/// </summary>
internal enum RenderStage : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
}
/// <summary>
/// Eleven single bits, 1 through 1024, plus the two unions Value755 and All.
/// </summary>
[Flags]
internal enum InvalidateFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    Value256 = 256,
    Value512 = 512,
    Value1024 = 1024,
    /// <summary>
    /// 755 = 1 + 2 + 16 + 32 + 64 + 128 + 512, so it leaves out Value4, Value8, Value256 and
    /// Value1024. Among the declared bits, flags &amp; ~Value755 keeps only those four.
    /// </summary>
    Value755 = 755,
    /// <summary>
    /// 2047 = 2^11 − 1, which covers every declared bit. Value755 is a subset of it, so (All &amp;
    /// Value755) == Value755.
    /// </summary>
    All = 2047,
}
/// <summary>
/// Each member except None holds one bit, so any of them can be combined with the | operator.
/// </summary>
[Flags]
internal enum TextFormatFlags : int {
    /// <summary>
    /// Because None is zero, flags.HasFlag(TextFormatFlags.None) is true for every value. To test
    /// for no bits set, compare flags == TextFormatFlags.None instead.
    /// </summary>
    None = 0,
    AutoSize = 1,
    삾 = 2,
    셳 = 4,
    숨 = 8,
    식 = 16,
    WordWrap = 32,
    ShrinkToFit = 64,
}
internal enum LayoutMode : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum TriState : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
/// <summary>
/// PairCallback and PairHandler have the same shape but are separate types. A lambda converts to
/// either one, but an instance of one must be wrapped, as in new PairHandler&lt;A,
/// B&gt;(callback.Invoke), before it can be passed where the other is expected.
/// </summary>
internal delegate void PairCallback<T1, T2>(T1 first, T2 second);
[Flags]
internal enum SideFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
}
[Flags]
internal enum EdgeFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
}
/// <summary>
/// Same shape as Func&lt;T&gt; but a distinct type, so a Func&lt;T&gt; must be wrapped, as in new
/// ValueFactory&lt;T&gt;(f.Invoke), before it can be passed where ValueFactory&lt;T&gt; is
/// declared.
/// </summary>
internal delegate T ValueFactory<T>();
internal enum AlignKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
/// <summary>
/// The same rule applies to MapFunc and CombineFunc. They have the shapes of the two- and
/// three-parameter Func types and convert from lambdas and method groups, but not from existing
/// Func instances.
/// </summary>
internal delegate TResult MapFunc<T, TResult>(T value);
internal enum OrientationKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal delegate TResult CombineFunc<T1, T2, TResult>(T1 first, T2 second);
internal enum DirectionKind : int {
    Value0 = 0,
    Value1 = 1,
}
internal interface IBufferFiller {
    /// <summary>
    /// TKey must be a non-nullable value type that implements IFreeListLimits. buffer and position
    /// are passed by ref, so any writes the implementation makes to them are visible to the caller
    /// after Fill returns.
    /// </summary>
    void Fill<TItem, TKey>(ref FreeListArray<TItem, TKey> buffer, TItem[] items, int start, int count, ref int position, int first, int last) where TKey : struct, IFreeListLimits;
}
internal enum PlacementKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal interface IKeyRange {
    [SpecialName]
    int GetStart();
    [SpecialName]
    int GetEnd();
}
internal enum AnchorKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}
/// <summary>
/// Besides the members it shares with IViewHost, it exposes the chart, the chart's format state,
/// its own bounds and AdjustPosition.
/// </summary>
internal interface IChartHost {
    [SpecialName]
    SpreadsheetGear.Charts.IChart GetChart();
    [SpecialName]
    ChartImpl.ChartFormatState GetFormatState();
    void Attach(object target);
    void Detach(object target);
    LockableShapeTool CreateTool(ShapeBase.ShapeCollection shapes, IShape shape);
    LockableShapeTool CreateLockedTool(ShapeBase.ShapeCollection shapes, IShape shape);
    IntRect GetBounds();
    IntRect Transform(IntRect rect, ShapeViewArea mapping);
    ShapeSelection2 GetSelection();
    RenderDevice GetMetrics();
    void Refresh();
    /// <summary>
    /// x and y are passed by ref, so the implementation adjusts the caller's coordinates in place
    /// for the given index instead of returning new values.
    /// </summary>
    void AdjustPosition(int index, ref int x, ref int y);
}
internal interface IHitTarget {
    /// <summary>
    /// GetBounds returns a ChartElementKind value. HitTest tests a single point given as two ints.
    /// </summary>
    [SpecialName]
    ChartElementKind GetBounds();
    void Draw(RenderContext context, SelectionHandles handles);
    bool HitTest(int x, int y);
}
/// <summary>
/// DefaultMember names Item only for reflection-based and late-bound callers. It gives the
/// interface no C# indexer, so C# code reaches elements through GetItem and SetItem.
/// </summary>
[DefaultMember("Item")]
internal interface IIndexedList<T> {
    [SpecialName]
    T GetItem(int index);
    [SpecialName]
    void SetItem(int index, T value);
    [SpecialName]
    int GetCount();
}
/// <summary>
/// The value is passed by ref, so assignments inside the callback reach the caller's variable. A
/// lambda must declare the parameter as ref, as in (ref T v) =&gt; v = default.
/// </summary>
internal delegate void RefAction<T>(ref T value);
// The readable copies of V1's row-item interfaces ICellLayoutItem (ILayoutRow) and ICellBlock (ILayoutRowList) that stood
// here had no caller and repeat CellTextLayout.cs: dropped. The block interfaces below are V1's ILayoutBlock and ILayoutBlockList
// (readable ILayoutBlock/ILayoutBlockList), named as their V1 implementers CellTextSegment and
// CellTextSegment.SegmentCollection (CellTextSegment.cs) and the block list of CellEntryAppearance.cs call them.
/// <summary>
/// A block of a row's cell items: its anchor, first and last column (쳃/쵸/츭), itself as a segment
/// (쾗), its underlying entry if any (컢), its outer box (큌), measuring and drawing.
/// </summary>
internal interface ILayoutBlock : ICellLayoutItem {
    [SpecialName]
    int GetAnchorRow();
    [SpecialName]
    int 쵸();
    [SpecialName]
    int 츭();
    [SpecialName]
    CellTextSegment GetSegment();
    [SpecialName]
    CellEntry GetEntry();
    IntRect GetOuterBounds();
    bool RefreshBlock(RenderPass state);
    void DrawBlock(RenderContext context, ScanContext target);
}
/// <summary>
/// The list of a row's blocks: its segments (쑇()), entries (쓼()), count (얱()), the block at an
/// index (쑇(int)) and its setter (쑇(int, ILayoutBlock)), the entry found for a pass (쑇(另)), shifting
/// (쑇(int, int)) and resetting.
/// </summary>
[DefaultMember("Item")]
internal interface ILayoutBlockList {
    [SpecialName]
    CellTextSegment.SegmentCollection GetSegments();
    [SpecialName]
    CellEntry.EntryList GetEntries();
    [SpecialName]
    int GetCount();
    [SpecialName]
    ILayoutBlock GetItem(int index);
    [SpecialName]
    void SetItem(int index, ILayoutBlock item);
    CellEntry AcquireEntry(RenderPass state);
    void RemoveBlocks(int start, int delta);
    void Reset(int count);
}
/// <summary>
/// Extends IDisposable, so callers can hold it in a using block. Save is a separate call, and the
/// interface does not state whether Dispose also saves.
/// </summary>
internal interface IPackage : IDisposable {
    void Save();
    IPackagePart CreatePart(Uri partUri, string contentType);
    Uri NormalizeUri(Uri partUri);
    void AddRelationship(Uri targetUri, string relationshipType, string id);
    IPackagePart GetPart(Uri partUri);
    IPackageRelationship GetRelationship(string id);
    Uri GetRelativeUri(Uri sourceUri, Uri targetUri);
    Uri ResolveUri(Uri sourceUri, Uri targetUri);
}
/// <summary>
/// IPackagePart and IPackageRelationship are public although IPackage is internal. Because
/// IPackagePart's public members return IPackageRelationship, that interface cannot be made less
/// accessible while IPackagePart stays public.
/// </summary>
public interface IPackagePart {
    [SpecialName]
    string GetContentType();
    [SpecialName]
    Uri GetUri();
    IPackagePart CreateRelatedPart(string name, string contentType, string relationshipType, string id);
    void AddRelationship(Uri targetUri, string relationshipType, string id);
    /// <summary>
    /// The two AddRelationship overloads differ only in taking a Uri or a string. A null literal as
    /// the first argument matches both and does not compile, so cast it to the intended type.
    /// </summary>
    void AddRelationship(string target, string relationshipType, string id);
    string ResolveTarget(string id);
    IPackageRelationship GetRelationship(string id);
    IPackageRelationship FindRelationshipByType(string relationshipType);
    Stream GetStream();
    Stream CreateStream();
    void Close();
}
/// <summary>
/// Backed by a short. The declared bits reach 4096 (bit 12) and bits 13 to 15 are unnamed; a value
/// with bit 15 set reads as negative when cast to short.
/// </summary>
[Flags]
internal enum ElementFlags : short {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    Value256 = 256,
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    Value4096 = 4096,
}
public interface IPackageRelationship {
    [SpecialName]
    Uri GetTargetUri();
    [SpecialName]
    string GetRelationshipType();
    string GetId();
}
[Flags]
internal enum UpdateFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum ScaleKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
[Flags]
internal enum PartFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    /// <summary>
    /// 15 = 1 | 2 | 4 | 8, so it leaves out Value16. The expression flags &amp; Value15 strips
    /// Value16 and keeps the other declared bits.
    /// </summary>
    Value15 = 15,
}
internal enum LineKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}
internal enum PaneKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal interface IWorksheetView {
    [SpecialName]
    bool IsActive();
    [SpecialName]
    bool IsFrozen();
    [SpecialName]
    int GetTopRow();
    [SpecialName]
    void SetTopRow(int row);
    [SpecialName]
    int GetLeftColumn();
    [SpecialName]
    void SetLeftColumn(int column);
    [SpecialName]
    bool IsVisible();
    [SpecialName]
    int GetZoom();
    [SpecialName]
    int GetRowCount();
    [SpecialName]
    int GetColumnCount();
    [SpecialName]
    int GetPaneIndex();
    [SpecialName]
    PaneKind GetPaneKind();
    [SpecialName]
    ShapeSelection2 GetSelection();
    // ScrollState GetScrollState(); (slot of the readable grid host, PrintRenderer's IGridHost;
    // ScrollState is declared in no build: left out until the grid host is joined)
    int GetVisibleRows(bool partial);
    int GetVisibleColumns(bool partial);
    [SpecialName]
    int GetFrozenRows();
    [SpecialName]
    int GetFrozenColumns();
    /// <summary>
    /// BeginUpdate and EndUpdate are declared as a pair, but the interface itself enforces neither
    /// balance nor nesting.
    /// </summary>
    void BeginUpdate();
    void EndUpdate();
    [SpecialName]
    IWorksheet GetWorksheet();
    [SpecialName]
    IWorksheetWindowInfo GetWindowInfo();
    [SpecialName]
    int GetSheetIndex();
    void Attach(object target);
    void Detach(object target);
    LockableShapeTool CreateTool(ShapeBase.ShapeCollection shapes, IShape shape);
    LockableShapeTool CreateLockedTool(ShapeBase.ShapeCollection shapes, IShape shape);
    IntRect Transform(IntRect rect, ShapeViewArea mapping);
    bool IsVisible(IShape shape);
    RenderDevice GetMetrics();
    /// <summary>
    /// rect is passed by ref, so the implementation changes the caller's GridRect in place for the
    /// given axis.
    /// </summary>
    void AdjustRect(ref GridRect rect, SheetViewLayout.Axis axis);
    /// <summary>
    /// The implementation must assign all three out parameters, so callers get color, width and
    /// visibility together from one call.
    /// </summary>
    void GetGridlineStyle(out Color color, out int width, out bool visible);
    void Refresh();
}
/// <summary>
/// ItemCallback, PairHandler and TripleHandler take one, two and three arguments and return
/// nothing. Like the other delegates here, they are distinct from the matching System.Action types.
/// </summary>
internal delegate void ItemCallback<T>(T item);
internal delegate void PairHandler<T1, T2>(T1 first, T2 second);
internal delegate void TripleHandler<T1, T2, T3>(T1 first, T2 second, T3 third);
internal enum SplitKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum FitKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum FlowKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum PatternKind : int {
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
}
// (A readable-only IResolver.TryResolve(LookupKey, out LookupResult) stood here: no caller, no
// implementer, and neither type is declared in any build: dropped.)
/// <summary>
/// The reader keeps an index cursor that Skip and the Read calls move forward.
/// </summary>
internal interface IValueReader {
    [SpecialName]
    bool IsEmpty();
    int Read(ref CharacterInfo item, int start, int count);
    void GetItem(int index, out CharacterInfo item);
    /// <summary>
    /// The two GetValue overloads differ only in the type of kind, int or ushort. The declared type
    /// of the caller's variable picks the overload, so out var cannot be used for that argument.
    /// </summary>
    void GetValue(int index, out int kind, out double number);
    void GetValue(int index, out ushort kind, out double number);
    void GetNumber(int index, out double number, out bool isValid);
    void Skip(int index, int count);
    /// <summary>
    /// row, column and position are passed by ref, so the caller sees any updates the
    /// implementation makes to them.
    /// </summary>
    int ReadBlock(ref int row, ref int column, CharacterInfo[] items, int start, int count, ref int position, int first, int last);
}
/// <summary>
/// AddRange takes a slice of the array, given by start and count, rather than the whole array.
/// </summary>
internal interface IValueSink {
    void Add(double value);
    void AddRange(double[] values, int start, int count);
}
/// <summary>
/// VisitItem and VisitName take their arguments by ref, so a visitor can change the caller's item
/// or name in place. These signatures do not enforce IsReadOnly.
/// </summary>
internal interface IReferenceVisitor {
    [SpecialName]
    bool IsActive();
    [SpecialName]
    bool IsReadOnly();
    void VisitIndex(int index);
    void VisitItem(ref CellColumn.ItemRef item);
    void VisitName(ref EscapedNameBuffer name);
}
[Flags]
internal enum StyleFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
}
internal enum MarkerKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
}
internal enum CapKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum JoinKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}
internal enum DashKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum SwitchKind : byte {
    Value0 = 0,
    Value1 = 1,
}
internal enum WrapKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum VerticalKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum HorizontalKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum OverflowKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
/// <summary>
/// The values are not consecutive (0, 7, 15, 23, 29, 36, 42), so adding to a member can give an
/// unnamed value. For example, Value7 + 1 is 8, for which Enum.IsDefined is false.
/// </summary>
internal enum StepLevel : int {
    Value0 = 0,
    Value7 = 7,
    Value15 = 15,
    Value23 = 23,
    Value29 = 29,
    Value36 = 36,
    Value42 = 42,
}
internal enum UnderlineKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum GrowthKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
[Flags]
internal enum MergeFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
}
/// <summary>
/// 255 covers the low eight bits, and six of those bits have no member. Formatting shows this:
/// (ChannelFlags)3 prints as "Value1, Value2", (ChannelFlags)4 prints as "4", and 255 prints as
/// "Value255".
/// </summary>
[Flags]
internal enum ChannelFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value255 = 255,
}
/// <summary>
/// Same layout as ChannelFlags: Value255 covers the low eight bits, and only Value1 through Value8
/// among them are named.
/// </summary>
[Flags]
internal enum ProtectFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value255 = 255,
}
internal enum ResizeKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum SnapKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum BorderStyleKind : int {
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
}
internal enum ArrowKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
}
/// <summary>
/// Value96 and Value96Alias share the value 96, so they compare equal and are interchangeable.
/// ToString on 96 returns one of the two names, and which one is not guaranteed.
/// </summary>
internal enum ColumnStep : int {
    Value0 = 0,
    Value32 = 32,
    Value64 = 64,
    Value96 = 96,
    Value96Alias = 96,
}
internal enum SymbolKind : int {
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
}
[Flags]
internal enum CopyFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
}
internal enum BreakKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum SheetKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
[Flags]
internal enum OptionFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    Value256 = 256,
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    Value4096 = 4096,
    Value8192 = 8192,
    Value16384 = 16384,
}
/// <summary>
/// Value3 = Value1 | Value2, so setting both single bits gives a value that ToString shows as
/// "Value3".
/// </summary>
[Flags]
internal enum SelectFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum FillPatternKind : int {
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
}
[Flags]
internal enum FeatureFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    Value256 = 256,
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    Value4096 = 4096,
    Value8192 = 8192,
    Value16384 = 16384,
    Value32768 = 32768,
    Value65536 = 65536,
    Value131072 = 131072,
    Value262144 = 262144,
    Value524288 = 524288,
    Value1048576 = 1048576,
    Value2097152 = 2097152,
    Value4194304 = 4194304,
    Value8388608 = 8388608,
}
internal enum SourceKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
[Flags]
internal enum ViewFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
}
/// <summary>
/// Adds a ColorSpec getter and setter to IBorder. IFontEx, IFormatColorEx and ITabEx follow the
/// same pattern for their own base interfaces.
/// </summary>
internal interface IBorderEx : IBorder {
    [SpecialName]
    ColorSpec GetColorValue();
    [SpecialName]
    void SetColorValue(ColorSpec value);
}
internal enum GradientKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
}
[Flags]
internal enum DirtyFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    Value256 = 256,
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    Value4096 = 4096,
}
internal interface IFontEx : IFont {
    [SpecialName]
    ColorSpec GetColorValue();
    [SpecialName]
    void SetColorValue(ColorSpec value);
}
internal enum LockKind : int {
    Value0 = 0,
    Value1 = 1,
}
internal interface IFormatColorEx : IFormatColor {
    [SpecialName]
    ColorSpec GetColorValue();
    [SpecialName]
    void SetColorValue(ColorSpec value);
}
internal enum ClipKind : int {
    Value0 = 0,
    Value1 = 1,
}
internal interface IFormatConditionEx : IFormatCondition {
    /// <summary>
    /// CopyFrom takes the base IFormatCondition, so any implementation of the base interface can be
    /// passed as the source.
    /// </summary>
    Worksheet.RuleComparer.ConditionalFormat GetConditionalFormat();
    void CopyFrom(IFormatCondition source);
}
internal enum ShadowKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
/// <summary>
/// Adds a gradient getter, main and pattern ColorSpec pairs, and Apply, which takes an
/// IGradientFillEdit.
/// </summary>
internal interface IInteriorEx : IInterior {
    [SpecialName]
    Fill.GradientFill GetGradient();
    [SpecialName]
    ColorSpec GetColorValue();
    [SpecialName]
    void SetColorValue(ColorSpec value);
    [SpecialName]
    ColorSpec GetPatternColorValue();
    [SpecialName]
    void SetPatternColorValue(ColorSpec value);
    void Apply(IGradientFillEdit data);
}
[Flags]
internal enum RefreshFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    /// <summary>
    /// 15 = Value1 | Value2 | Value4 | Value8, so All has every declared bit set, as in
    /// ChangeFlags.
    /// </summary>
    All = 15,
}
[Flags]
internal enum AxisFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    /// <summary>
    /// 3 = Value1 | Value2.
    /// </summary>
    Value3 = 3,
}
[Flags]
internal enum TraceFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
}
internal enum ZoomKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum ScrollKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}
/// <summary>
/// No member is 0, yet default(PriorityLevel) and unset fields are 0, which matches no name. Set a
/// field explicitly before treating it as a named level.
/// </summary>
internal enum PriorityLevel : int {
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
internal enum HatchKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
internal enum IndentStep : int {
    Value0 = 0,
    Value4 = 4,
}
internal enum PaneState : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
/// <summary>
/// Like KeyFlags and ButtonFlags, it has no zero member, so an empty value formats as "0" rather
/// than as a name.
/// </summary>
[Flags]
internal enum MouseFlags : int {
    Value1 = 1,
    Value2 = 2,
}
[Flags]
internal enum CellFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    All = 255,
}
internal enum CursorKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
internal interface IClipboardClient {
    void Release();
}
[Flags]
internal enum KeyFlags : int {
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
}
/// <summary>
/// GetCount returns a uint, so the count it reports cannot be negative. The interface does not
/// check that calls to Acquire and Release balance.
/// </summary>
internal interface IReferenceTracker {
    void Acquire();
    void Release();
    [SpecialName]
    uint GetCount();
}
[Flags]
internal enum ButtonFlags : int {
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
}
internal enum SortKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum FunctionKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
}
/// <summary>
/// None is -1, so default(ResultKind) is Value0, not None. A field meant to start as None must be
/// set to None explicitly.
/// </summary>
internal enum ResultKind : int {
    None = -1,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal interface ITabEx : ITab {
    [SpecialName]
    ColorSpec GetColorValue();
    [SpecialName]
    void SetColorValue(ColorSpec value);
}
internal enum LegendKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
internal enum WeightKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
internal enum PositionKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
/// <summary>
/// Backed by a byte, with eighteen consecutive members from 0 to 17. The values 18 to 255 fit in
/// storage but have no name.
/// </summary>
internal enum TokenKind : byte {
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
}
internal enum ValueKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum OperatorKind : byte {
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
}
internal enum TickKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}
internal enum ErrorKind : byte {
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
}
[Flags]
internal enum SearchFlags : int {
    None = 0,
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
}
internal enum OperandKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}
internal enum MatchKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum RecordKind : byte {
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
}
/// <summary>
/// Value5 and Value6 are skipped, so (ChartGroupKind)5 compiles but has no name, and Enum.IsDefined
/// reports false for it.
/// </summary>
internal enum ChartGroupKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value7 = 7,
}
/// <summary>
/// Only Value0 is declared, so every default value is that member; any other cast value has no
/// name.
/// </summary>
internal enum EmptyKind : int {
    Value0 = 0,
}
internal enum PairKind : int {
    Value0 = 0,
    Value1 = 1,
}
internal enum QuadKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum QuadrantKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}
internal enum UnitKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
}
/// <summary>
/// Value4 is skipped, so 5 follows 3 and a cast from 4 gives an unnamed value.
/// </summary>
internal enum StatusKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value5 = 5,
}
internal enum SegmentKind : byte {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
}
internal enum EndKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
internal enum WidthKind : int {
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}
