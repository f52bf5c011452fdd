/// <summary>
/// Reads a cell value, passed by reference, from a source and returns a result of type T.
/// </summary>
internal delegate T CellValueReader<T>(sg_뎗 source, ref sg_呝.CellValue2 value);
