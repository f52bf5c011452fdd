/// <summary>
/// Computes a 32-bit FNV-1a hash of a string, and declares the shared enumerations, callback
/// delegates and small interfaces that the rest of the program uses for areas, packages,
/// formatting, formula evaluation and workbook views. Only the hash class contains executable code;
/// everything else is a declaration. The flag enumerations are combined with bitwise OR, and
/// several of them define named masks that are exact unions of their single bits. Most enumerations
/// have a member with value zero, which is what an uninitialized field of that type holds.
/// </summary>
internal sealed class Fnv1aHash {
    /// <summary>
    /// Returns 0 for null. For an empty string the loop never runs and the result is the offset
    /// basis 2166136261, so null and empty strings hash to different values.
    /// </summary>
    internal static uint Compute(string text) {
        uint num = 0u;
        if (text != null) {
            // Starts from the 32-bit FNV offset basis.
            num = 2166136261u;
            for (int i = 0; i < text.Length; i++) {
                // XORs each UTF-16 code unit in whole, without splitting it into bytes, then
                // multiplies by the FNV prime; in the default unchecked context the uint product
                // wraps modulo 2^32. Example for "a": 2166136261 XOR 97 = 2166136228, and
                // multiplying that by 16777619 and keeping the low 32 bits gives 0xE40C292C.
                num = ((uint)text[i] ^ num) * 16777619;
            }
        }
        return num;
    }
}
internal enum LockMode {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3
}
internal interface IAreaSource {
    /// <summary>
    /// Methods marked with SpecialNameAttribute are still declared here as ordinary methods, so
    /// callers invoke them with parentheses.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    AreaOwner GetOwner();

    [System.Runtime.CompilerServices.SpecialName]
    bool HasRows();

    [System.Runtime.CompilerServices.SpecialName]
    bool HasColumns();

    [System.Runtime.CompilerServices.SpecialName]
    int GetRowCount();

    [System.Runtime.CompilerServices.SpecialName]
    int GetColumnCount();

    /// <summary>
    /// Gives its three results through out parameters, so every implementation must assign area,
    /// row and column before it returns.
    /// </summary>
    void GetArea(out CellArea area, out int row, out int column);

    void Release();
}
/// <summary>
/// Has the same shape as Func&lt;TInput, TResult&gt;, but the two delegate types are distinct and
/// cannot be assigned to each other without wrapping.
/// </summary>
internal delegate TResult Selector<TInput, TResult>(TInput input);
internal delegate TResult Combiner<TFirst, TSecond, TResult>(TFirst first, TSecond second);
internal interface ISegmentMerger {
    /// <summary>
    /// The struct constraint on TBounds lets calls to IRangeBounds members on that type parameter
    /// run without boxing. Because segments and position are passed by ref, the caller sees any
    /// changes the merger makes to the buffer and to the position.
    /// </summary>
    void Merge<T, TBounds>(ref SegmentBuffer<T, TBounds> segments, T[] items, int start, int count, ref int position, int low, int high) where TBounds : struct, IRangeBounds;
}
internal interface IRangeBounds {
    [System.Runtime.CompilerServices.SpecialName]
    int GetFirst();

    [System.Runtime.CompilerServices.SpecialName]
    int GetLast();
}
internal interface IIndexedAccess<T> {
    /// <summary>
    /// Requires both a getter and a setter, so read-only collections cannot implement this
    /// interface without throwing from the setter.
    /// </summary>
    T this[int index] {
        get;
        set;
    }
}
/// <summary>
/// Takes the item by ref, so a handler can change a struct element in place rather than a copy of
/// it.
/// </summary>
internal delegate void RefAction<T>(ref T item);
/// <summary>
/// Extends IDisposable, so holders of a writer are expected to dispose of it, for example with a
/// using statement.
/// </summary>
internal interface IPackageWriter : System.IDisposable {
    void Save();

    RENNOTIA.IO.Packaging.IPackagePart CreatePart(System.Uri partUri, string contentType);

    System.Uri ResolvePartUri(System.Uri partUri);

    void AddRelationship(System.Uri targetUri, string relationshipType, string id);

    RENNOTIA.IO.Packaging.IPackagePart GetPart(System.Uri partUri);

    RENNOTIA.IO.Packaging.IPackageRelationship GetRelationship(string id);

    System.Uri GetRelativeUri(System.Uri sourceUri, System.Uri targetUri);

    System.Uri ResolveUri(System.Uri sourceUri, System.Uri targetUri);
}
internal delegate void SimpleAction();
internal delegate void ItemAction<T>(T item);
internal delegate void PairAction<TFirst, TSecond>(TFirst first, TSecond second);
internal enum CellDataKind {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10,
    Option11 = 11,
    Option12 = 12,
    Option13 = 13,
    Option14 = 14,
    Option15 = 15
}
internal interface IDoubleSink {
    void Add(double value);

    /// <summary>
    /// The start and count parameters select a slice of values, which lets a caller pass part of a
    /// larger buffer.
    /// </summary>
    void AddRange(double[] values, int start, int count);
}
internal interface IEvaluationTarget {
    [System.Runtime.CompilerServices.SpecialName]
    bool IsComplete();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsEmpty();

    void Skip(int count);

    /// <summary>
    /// Passes the entry by ref, so the implementation writes into the caller's entry directly.
    /// </summary>
    void ReadNumber(ref EvaluationStack.NumberEntry entry);

    void ReadValue(ref ValueEntry entry);
}
/// <summary>
/// The byte base type limits storage to one byte, so values from 0 to 255 fit.
/// </summary>
internal enum ErrorKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6
}
internal enum ScanOrder {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3
}
internal enum ColumnStep {
    /// <summary>
    /// Only the listed values have names; any other int can still be cast to this type without
    /// error and simply has no name.
    /// </summary>
    Step0 = 0,
    Step7 = 7,
    Step15 = 15,
    Step23 = 23,
    Step29 = 29,
    Step36 = 36,
    Step42 = 42
}
internal enum TriState {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2
}
internal enum PatternKind {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10,
    Option11 = 11,
    Option12 = 12,
    Option13 = 13,
    Option14 = 14,
    Option15 = 15
}
internal enum BitShift {
    Shift0 = 0,
    Shift32 = 32,
    Shift64 = 64,
    Shift96 = 96,
    /// <summary>
    /// Shift96 and Shift96Alternate share the value 96, so they compare equal, and turning 96 back
    /// into a name can return either one.
    /// </summary>
    Shift96Alternate = 96
}
internal interface IItemFilter<T> {
    /// <summary>
    /// Count is a method rather than a property, so implementations may compute it on each call.
    /// </summary>
    int Count();

    bool Accepts(T item);
}
internal interface IBorderExtended : SpreadsheetGear.IBorder {
    [System.Runtime.CompilerServices.SpecialName]
    ColorInfo GetColorInfo();

    [System.Runtime.CompilerServices.SpecialName]
    void SetColorInfo(ColorInfo value);
}
internal interface IFontExtended : SpreadsheetGear.IFont {
    [System.Runtime.CompilerServices.SpecialName]
    ColorInfo GetColorInfo();

    [System.Runtime.CompilerServices.SpecialName]
    void SetColorInfo(ColorInfo value);
}
internal interface IInteriorExtended : SpreadsheetGear.IInterior {
    [System.Runtime.CompilerServices.SpecialName]
    FillFormat.FillData GetFillData();

    [System.Runtime.CompilerServices.SpecialName]
    ColorInfo GetColorInfo();

    [System.Runtime.CompilerServices.SpecialName]
    void SetColorInfo(ColorInfo value);

    [System.Runtime.CompilerServices.SpecialName]
    ColorInfo GetPatternColorInfo();

    [System.Runtime.CompilerServices.SpecialName]
    void SetPatternColorInfo(ColorInfo value);

    /// <summary>
    /// Copies from an InteriorSettings value rather than from another interface instance.
    /// </summary>
    void CopyFrom(InteriorSettings settings);
}
internal enum BorderIndex {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6
}
internal enum Quadrant {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3
}
[System.Flags]
internal enum EdgeFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    /// <summary>
    /// All is 0xFF, the OR of Bit0 through Bit7.
    /// </summary>
    All = 0xFF
}
internal interface IResettable {
    void Reset();
}
internal interface IChangeTracker {
    void BeginUpdate();

    void EndUpdate();

    [System.Runtime.CompilerServices.SpecialName]
    uint GetVersion();
}
internal enum RecordKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4
}
internal enum TokenKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10,
    Option11 = 11,
    Option12 = 12,
    Option13 = 13,
    Option14 = 14,
    Option15 = 15,
    Option16 = 16,
    Option17 = 17
}
internal enum OperatorKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10
}
internal enum ChartElementKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10,
    Option11 = 11
}
internal enum LineStyleKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6
}
internal enum MarkerKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9
}
internal enum EmptyKind {
    Option0 = 0
}
internal enum PlacementKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3
}
internal enum FillKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5
}
internal enum GradientKind : byte {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8
}
[System.Flags]
internal enum ChangeFlags {
    /// <summary>
    /// No member has the value zero, so default(ChangeFlags) has no name. Mask7 is Bit0|Bit1|Bit2
    /// and Mask6 is Bit1|Bit2.
    /// </summary>
    Mask7 = 7,
    Mask6 = 6,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40,
    Bit7 = 0x80
}
internal enum StateBits : uint
{
    None = 0u,
    Bit0 = 1u,
    Bit1 = 2u,
    Bit2 = 4u,
    Bit3 = 8u,
    Bit4 = 0x10u,
    Bit5 = 0x20u,
    Bit6 = 0x40u,
    Bit7 = 0x80u,
    Bit8 = 0x100u,
    Bit9 = 0x200u,
    Bit10 = 0x400u,
    /// <summary>
    /// LowMask 0x7FF is the OR of Bit0 through Bit10.
    /// </summary>
    LowMask = 0x7FFu,
    /// <summary>
    /// Combination148 is Bit2|Bit4|Bit7 (4+16+128) and Combination74 is Bit1|Bit3|Bit6 (2+8+64);
    /// the two share no bits.
    /// </summary>
    Combination148 = 0x94u,
    Combination74 = 0x4Au,
    Bit31 = 0x80000000u,
    Bit30 = 0x40000000u,
    Bit29 = 0x20000000u,
    Bit28 = 0x10000000u,
    /// <summary>
    /// HighMask 0x70000000 covers Bit28, Bit29 and Bit30, but not Bit31.
    /// </summary>
    HighMask = 0x70000000u
}

internal interface IInvalidatable {
    void Invalidate();
}

/// <summary>
/// Like RefAction, each ref handler here works on the caller's storage, so changes to a struct
/// entry persist after the call.
/// </summary>
internal delegate void CellEntryHandler(ref CellEntry entry);
internal delegate T CellValueFunc<T>(CalcContext context, ref CellTable.Entry entry);
internal delegate void CellValueAction(CalcContext context, ref CellTable.Entry entry);
/// <summary>
/// The optional start and end parameters on the delegate let callers invoke it with two arguments,
/// in which case both default to 0.
/// </summary>
internal delegate void ArgumentHandler(ref EvaluationStack.ArgumentEntry entry, int index, int start = 0, int end = 0);
internal delegate void StackEntryHandler(ref EvaluationStack.StackEntry entry);
internal delegate void IntPairHandler(ref int first, ref int second);
/// <summary>
/// Members without explicit values are numbered 0 through 3 in declaration order.
/// </summary>
internal enum Direction {
    Option0,
    Option1,
    Option2,
    Option3
}
[System.Flags]
internal enum UpdateFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8
}
internal enum Choice3 {
    Option0,
    Option1,
    Option2
}
internal enum AxisKind {
    Option0,
    Option1,
    Option2,
    Option3
}
internal enum OrientationKind {
    Option0,
    Option1,
    Option2
}
internal enum SheetIndexKind {
    /// <summary>
    /// None is -1, so a zero-initialized SheetIndexKind is Option0, not None.
    /// </summary>
    None = -1,
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7
}

[System.Flags]
internal enum ProtectionFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40,
    Bit7 = 0x80,
    /// <summary>
    /// LowMask 0xFF covers Bit0 through Bit7 and leaves out Bit8.
    /// </summary>
    LowMask = 0xFF,
    Bit8 = 0x100
}
internal enum AnchorKind {
    Option0,
    Option1,
    Option2,
    Option3
}
internal enum BinaryChoice {
    Option0,
    Option1
}

[System.Flags]
internal enum OptionFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40,
    Bit7 = 0x80,
    Bit8 = 0x100,
    Bit9 = 0x200,
    Bit10 = 0x400,
    Bit11 = 0x800,
    Bit12 = 0x1000,
    Bit13 = 0x2000
}

internal enum UnitKind {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10
}
internal enum CommandKind {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
    Option7,
    Option8,
    Option9,
    Option10,
    Option11,
    Option12,
    Option13,
    Option14,
    Option15,
    Option16,
    Option17,
    Option18,
    Option19
}
[System.Flags]
internal enum LayoutFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20
}
internal enum CornerKind {
    Option0,
    Option1,
    Option2,
    Option3
}
internal enum ShapeKind {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
    Option7,
    Option8,
    Option9,
    Option10,
    Option11,
    Option12,
    Option13,
    Option14,
    Option15,
    Option16,
    Option17,
    Option18,
    Option19,
    Option20,
    Option21,
    Option22,
    Option23,
    Option24,
    Option25,
    Option26,
    Option27,
    Option28
}
internal interface IStyleHolder {
    StyleInfo GetStyle();

    void SetStyle(StyleInfo style);
}
internal interface IChartPointSink {
    void AddPoint(ChartLayout.Series series, double x, double y, bool visible);
}
[System.Flags]
internal enum FeatureFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40,
    Bit7 = 0x80,
    Bit8 = 0x100,
    Bit9 = 0x200,
    Bit10 = 0x400,
    Bit11 = 0x800,
    Bit12 = 0x1000,
    Bit13 = 0x2000,
    Bit14 = 0x4000,
    Bit15 = 0x8000,
    Bit16 = 0x10000,
    Bit17 = 0x20000,
    Bit18 = 0x40000,
    Bit19 = 0x80000,
    Bit20 = 0x100000,
    /// <summary>
    /// Combination378 is Bit1|Bit3|Bit4|Bit5|Bit6|Bit8 (2+8+16+32+64+256). Combination24576 is
    /// Bit13|Bit14. Combination51201 is Bit0|Bit11|Bit14|Bit15 (1+2048+16384+32768).
    /// </summary>
    Combination378 = 0x17A,
    Combination24576 = 0x6000,
    Combination51201 = 0xC801
}
[System.Flags]
internal enum RefreshFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    /// <summary>
    /// All is 0xF, the OR of Bit0 through Bit3.
    /// </summary>
    All = 0xF
}
internal interface IDrawingSource {
    Drawing GetDrawing();
}
internal interface IWorkbookViewHost {
    void Invalidate(ViewParts parts);

    void Refresh(RefreshFlags flags);

    void BeginEdit(object source);

    void EndEdit(object source);

    ShapeView CreateShapeView(ShapeHost.Kind kind, SpreadsheetGear.Shapes.IShape shape);

    ShapeView GetShapeView(ShapeHost.Kind kind, SpreadsheetGear.Shapes.IShape shape);

    CellArea Move(CellArea area, Direction direction);

    SelectionInfo GetSelection();

    bool IsShapeSelected(SpreadsheetGear.Shapes.IShape shape);

    ScrollState GetScrollState();

    ViewParts GetInvalidParts();

    ViewOptions GetOptions();

    /// <summary>
    /// Returns the refresh flags through a Task, so callers await the result rather than reading it
    /// on return.
    /// </summary>
    System.Threading.Tasks.Task<RefreshFlags> RefreshAsync(RefreshRequest request);

    RefreshFlags GetPendingRefresh();

    void SetEnabled(bool enabled);

    bool IsShapeVisible(SpreadsheetGear.Shapes.IShape shape);

    void Update();
}
internal enum ViewKind {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6
}
internal enum ScrollKind {
    Option0,
    Option1,
    Option2
}
internal enum SelectionKind {
    Option0,
    Option1,
    Option2,
    Option3
}
internal enum ToggleKind {
    Option0,
    Option1
}
internal enum CursorKind {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5
}
[System.Flags]
internal enum ViewParts {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40,
    Bit7 = 0x80,
    Bit8 = 0x100,
    Bit9 = 0x200,
    Bit10 = 0x400,
    /// <summary>
    /// Combination755 (0x2F3) is Bit0|Bit1|Bit4|Bit5|Bit6|Bit7|Bit9; it leaves out Bit2, Bit3, Bit8
    /// and Bit10.
    /// </summary>
    Combination755 = 0x2F3,
    /// <summary>
    /// All is 0x7FF, the OR of Bit0 through Bit10.
    /// </summary>
    All = 0x7FF
}

[System.Flags]
internal enum HeaderFlags {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40
}
internal enum PaneKind {
    Option0,
    Option1,
    Option2,
    Option3
}
internal enum SplitKind {
    Option0,
    Option1,
    Option2
}

[System.Flags]
internal enum ScrollBarFlags {
    /// <summary>
    /// No member names Bit0|Bit1 together; that combination is the value 3.
    /// </summary>
    None = 0,
    Bit0 = 1,
    Bit1 = 2
}

[System.Flags]
internal enum GridFlags {
    None = 0,
    /// <summary>
    /// No member names the full set of bits, which is the value 15.
    /// </summary>
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8
}
internal enum ZoomKind {
    Option0,
    Option1,
    Option2
}
internal enum TabKind {
    Option0,
    Option1,
    Option2
}
internal enum ModeKind {
    Option0,
    Option1
}
internal enum FreezeKind {
    Option0,
    Option1,
    Option2
}
internal enum ActionKind {
    /// <summary>
    /// Numbered 0 through 6 in declaration order.
    /// </summary>
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6
}
