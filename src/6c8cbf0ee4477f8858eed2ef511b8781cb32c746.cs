/// <summary>
/// Visits a cell record pointer passed by reference, so the visitor can change the caller's
/// pointer.
/// </summary>
internal delegate void CellRecordVisitor(ref sg_徑.CellRecordPointer pointer);
