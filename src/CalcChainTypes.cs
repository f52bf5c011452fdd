/// <summary>
/// Kind of a calculation chain (readable name PoolType): a scope (column 4, worksheet 8, workbook
/// 12, engine 16) plus a class (determinant 0, volatile 1, circular 2). ChainGroup takes the volatile and
/// circular kinds as the determinant kind plus 1 and plus 2, CalcChain orders chains by these
/// values, masks the class with 종 and the scope with 쳃, and refreshes volatile formulas only
/// below 17.
/// </summary>
internal enum CalcChainKind
{
	/// <summary>Constant (a root chain).</summary>
	Constant = 0,
	/// <summary>ColumnDeterminant.</summary>
	ColumnDeterminant = 4,
	/// <summary>WorksheetDeterminant.</summary>
	WorksheetDeterminant = 8,
	/// <summary>WorksheetVolatile.</summary>
	WorksheetVolatile = 9,
	/// <summary>WorksheetCircular.</summary>
	WorksheetCircular = 10,
	/// <summary>WorkbookDeterminant.</summary>
	WorkbookDeterminant = 12,
	/// <summary>WorkbookVolatile.</summary>
	WorkbookVolatile = 13,
	/// <summary>WorkbookCircular.</summary>
	WorkbookCircular = 14,
	/// <summary>EngineDeterminant.</summary>
	EngineDeterminant = 16,
	/// <summary>EngineVolatile.</summary>
	EngineVolatile = 17,
	/// <summary>EngineCircular.</summary>
	EngineCircular = 18,
	/// <summary>Circular (the class bits).</summary>
	Circular = 2,
	/// <summary>New.</summary>
	New = 20,
	/// <summary>The scope bits.</summary>
	ScopeMask = 28
}

/// <summary>
/// State bits of a calculation chain (readable name ChainFlags), kept in a byte by CalcChain. The
/// three low bits give the chain's class (ChainGroup builds its determinant, volatile and circular chains
/// with 삾, 셳 and 숨) and are the only ones a clear keeps; CalcChain tests 식 before it clears
/// 16 and 얱 before it clears 128, and clears 식 and 쎒 together (-49).
/// </summary>
[System.Flags]
internal enum ChainFlags
{
	/// <summary>No caller shows a bit of its own.</summary>
	None = 0,
	/// <summary>Determinant chain.</summary>
	Determinant = 1,
	/// <summary>Volatile chain.</summary>
	Volatile = 2,
	/// <summary>Circular chain.</summary>
	Circular = 4,
	/// <summary>Marked.</summary>
	Marked = 8,
	/// <summary>Dirty.</summary>
	Dirty = 16,
	/// <summary>AllDirty.</summary>
	AllDirty = 32,
	/// <summary>Changed.</summary>
	Changed = 64,
	/// <summary>RecalcRequested.</summary>
	RecalcRequested = 128
}
