/// <summary>
/// Called for the array guard of a chain link, with the workbook set.
/// </summary>
internal delegate void CellVisitor(꼖 engine, ref Worksheet.ArrayGuard guard);

/// <summary>
/// Called for each link of a chain with its index, and the slot and entry of its run (0, 0 for
/// links of the main list).
/// </summary>
internal delegate void ChainLinkVisitor(ref CellColumn.ChainLink link, int index, int slot, int entry);

/// <summary>
/// Called for each run of a chain with its first and last link index.
/// </summary>
internal delegate void ChainRunAction(ref int first, ref int last);
