/// <summary>
/// Kind of a calculation chain (readable name PoolType): a scope (column 4, worksheet 8, workbook
/// 12, engine 16) plus a class (determinant 0, volatile 1, circular 2). 鲴 takes the volatile and
/// circular kinds as the determinant kind plus 1 and plus 2, CalcChain orders chains by these
/// values, masks the class with 종 and the scope with 쳃, and refreshes volatile formulas only
/// below 17.
/// </summary>
internal enum 鵩
{
	/// <summary>Constant (a root chain).</summary>
	뽔 = 0,
	/// <summary>ColumnDeterminant.</summary>
	쀉 = 4,
	/// <summary>WorksheetDeterminant.</summary>
	삾 = 8,
	/// <summary>WorksheetVolatile.</summary>
	셳 = 9,
	/// <summary>WorksheetCircular.</summary>
	숨 = 10,
	/// <summary>WorkbookDeterminant.</summary>
	식 = 12,
	/// <summary>WorkbookVolatile.</summary>
	쎒 = 13,
	/// <summary>WorkbookCircular.</summary>
	쑇 = 14,
	/// <summary>EngineDeterminant.</summary>
	쓼 = 16,
	/// <summary>EngineVolatile.</summary>
	얱 = 17,
	/// <summary>EngineCircular.</summary>
	왦 = 18,
	/// <summary>Circular (the class bits).</summary>
	종 = 2,
	/// <summary>New.</summary>
	짯 = 20,
	/// <summary>The scope bits.</summary>
	쳃 = 28
}

/// <summary>
/// State bits of a calculation chain (readable name ChainFlags), kept in a byte by CalcChain. The
/// three low bits give the chain's class (鲴 builds its determinant, volatile and circular chains
/// with 삾, 셳 and 숨) and are the only ones a clear keeps; CalcChain tests 식 before it clears
/// 16 and 얱 before it clears 128, and clears 식 and 쎒 together (-49).
/// </summary>
[System.Flags]
internal enum 魊
{
	/// <summary>No caller shows a bit of its own.</summary>
	쀉 = 0,
	/// <summary>Determinant chain.</summary>
	삾 = 1,
	/// <summary>Volatile chain.</summary>
	셳 = 2,
	/// <summary>Circular chain.</summary>
	숨 = 4,
	/// <summary>Marked.</summary>
	쓼 = 8,
	/// <summary>Dirty.</summary>
	식 = 16,
	/// <summary>AllDirty.</summary>
	쎒 = 32,
	/// <summary>Changed.</summary>
	쑇 = 64,
	/// <summary>RecalcRequested.</summary>
	얱 = 128
}
