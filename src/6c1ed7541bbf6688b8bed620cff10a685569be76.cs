/// <summary>
/// Visits a cell value from a source, passed by reference so the visitor can change the caller's
/// copy.
/// </summary>
internal delegate void CellValueVisitor(sg_뎗 source, ref sg_呝.CellValue2 value);
