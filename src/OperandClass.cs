/// <summary>
/// Class of a function argument or of an operand (V1 also 碥, V0 sg_씙, ArgumentClass in the
/// readable function table). The values follow the order that the builds share; 뽔, 삾 and 얱
/// have no readable name in any copy.
/// </summary>
internal enum OperandClass
{
	뽔 = 0,
	삾 = 2,
	Value = 3,
	Reference = 4,
	Array = 5,
	ArrayValue = 6,
	Condition = 7,
	Any = 8,
	얱 = 9,
	ArrayInput = 10,
	Range = 11,
	RepeatedReference = 12,
	ReferenceValue = 13,
	LookupValue = 15
}

/// <summary>
/// Class in which an operand's value is taken once its argument class is applied (see
/// 狽.FormulaParser.AdjustValueClass): a reference, a single value or an array.
/// </summary>
internal enum OperandValueClass
{
	/// <summary>Reference.</summary>
	Reference = 1,
	/// <summary>Value.</summary>
	Value = 2,
	/// <summary>Array.</summary>
	Array = 3
}

/// <summary>
/// What a formula is parsed or adjusted for: Cell (0) for a cell's own formula, Default (1) for the
/// formulas of conditional formats and data validation; with Array (2) the parser adds no implicit
/// wrapper and the compiler takes operands as arrays.
/// </summary>
internal enum FormulaScope
{
	Cell = 0,
	Default = 1,
	Array = 2
}
