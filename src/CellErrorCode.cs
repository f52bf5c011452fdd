/// <summary>
/// The error code byte a cell value carries in the binary file format (#NULL! 0x00, #DIV/0! 0x07,
/// #VALUE! 0x0F, #REF! 0x17, #NAME? 0x1D, #NUM! 0x24, #N/A 0x2A). Worksheet.ToErrorCode and
/// Worksheet.ToValueError convert between it and ValueError.
/// </summary>
internal enum CellErrorCode : byte
{
	/// <summary>#NULL!</summary>
	Null = 0x00,
	/// <summary>#DIV/0!</summary>
	Div0 = 0x07,
	/// <summary>#VALUE!</summary>
	Value = 0x0F,
	/// <summary>#REF!</summary>
	Ref = 0x17,
	/// <summary>#NAME?</summary>
	Name = 0x1D,
	/// <summary>#NUM!</summary>
	Num = 0x24,
	/// <summary>#N/A</summary>
	NA = 0x2A,
}
