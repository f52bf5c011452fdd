internal partial class 壔
{
	/// <summary>
	/// A call of a function the engine has no node of its own for (CalcEngine.CreateFunction's
	/// default case; no build declares the class): the node keeps its arguments and function
	/// number, so the formula reads, writes (Emit: Func/FuncVar with that number) and shows as
	/// it was entered. Guess from the callers: its value is #NAME?, as for a function that is not
	/// known; an argument's error is not looked at.
	/// </summary>
	internal sealed class GenericFunction : 櫅
	{
		internal GenericFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 result)
		{
			((匬)result).SetError(ref state, SpreadsheetGear.ValueError.Name);
		}
	}
}
