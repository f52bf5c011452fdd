internal partial class FormulaCore
{
	/// <summary>
	/// A call of a function the engine has no node of its own for (CalcEngine.CreateFunction's
	/// default case; no build declares the class): the node keeps its arguments and function
	/// number, so the formula reads, writes (Emit: Func/FuncVar with that number) and shows as
	/// it was entered. It calculates as a call by name (EvaluateCustomFunction) of a custom
	/// function registered under the built-in's name (侣.BuiltInName of its code), else the one
	/// registered as "*" (CalcEngine.FindFunction falls back to it): guess, the engine does not
	/// know the function, so the wildcard serves it as it serves unknown names. #NAME? when none
	/// is registered or the code has no name.
	/// </summary>
	internal sealed class GenericFunction : VariableArgumentFunction
	{
		internal GenericFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			string name = FunctionInfo.BuiltInName(djj);
			SpreadsheetGear.CustomFunctions.Function function = name != null ? state.Owner.FindFunction(name) : null;
			if (function == null)
			{
				((CalcValue)result).SetError(ref state, SpreadsheetGear.ValueError.Name);
				return;
			}
			EvaluateCustomFunction(ref state, function, null, name, dji, result);
		}
	}
}
