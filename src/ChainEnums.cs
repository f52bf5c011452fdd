/// <summary>
/// Kind of a calculation chain (readable name PoolType). The scoped kinds run column, worksheet,
/// workbook, engine, and within a scope determinant, volatile, circular: 鲴 takes the volatile
/// and circular kinds as the determinant kind plus 1 and plus 2, and CalcChain orders chains by
/// these values.
/// </summary>
internal enum 鵩
{
	/// <summary>Constant (a root chain).</summary>
	뽔,
	/// <summary>ColumnDeterminant.</summary>
	쀉,
	/// <summary>WorksheetDeterminant.</summary>
	삾,
	/// <summary>WorksheetVolatile.</summary>
	셳,
	/// <summary>WorksheetCircular.</summary>
	숨,
	/// <summary>WorkbookDeterminant.</summary>
	식,
	/// <summary>WorkbookVolatile.</summary>
	쎒,
	/// <summary>WorkbookCircular.</summary>
	쑇,
	/// <summary>EngineDeterminant.</summary>
	쓼,
	/// <summary>EngineVolatile.</summary>
	얱,
	/// <summary>EngineCircular.</summary>
	왦,
	/// <summary>Circular.</summary>
	종,
	/// <summary>New.</summary>
	짯,
	쳃
}

/// <summary>
/// State bits of a calculation chain (readable name ChainFlags), kept in a byte by CalcChain.
/// </summary>
[System.Flags]
internal enum 魊
{
	/// <summary>Suspended.</summary>
	셳 = 1,
	쀉 = 2,
	/// <summary>Dirty.</summary>
	식 = 4,
	삾 = 8,
	/// <summary>AllDirty.</summary>
	쎒 = 16,
	/// <summary>Changed.</summary>
	쑇 = 32,
	/// <summary>RecalcRequested.</summary>
	얱 = 64,
	/// <summary>Marked.</summary>
	쓼 = 128,
	/// <summary>Tracked.</summary>
	숨 = 256
}
