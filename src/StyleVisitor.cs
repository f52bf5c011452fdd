/// <summary>
/// The format is passed by ref, so the visitor can replace the stored format in place instead of
/// a copy.
/// </summary>
internal delegate void StyleVisitor(ref CellFormat format);
