internal partial class FormulaCore
{
	/// <summary>
	/// An owner of a formula (a defined name, a chart series) whose formula the engine may replace.
	/// </summary>
	internal interface IFormulaOwner
	{
		void ReplaceFormula(CalcEngine engine, Formula2 formula);
	}
}
