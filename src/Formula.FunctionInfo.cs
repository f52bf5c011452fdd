internal partial class FormulaCore
{
	/// <summary>
	/// A built-in function of the table that CalcEngine's static constructor fills: its id, the
	/// least and most arguments it takes, the class of its result, and the class each argument is
	/// taken in.
	/// </summary>
	internal partial class FunctionInfo
	{
		internal readonly short Index;

		internal readonly int MinArgs;

		internal readonly int MaxArgs;

		/// <summary>Class of the result: a value class makes the value form of the token.</summary>
		internal readonly OperandClass ResultClass;

		private readonly OperandClass argumentClass;

		private readonly OperandClass[] argumentClasses;

		/// <summary>The function's name, where the entry carries one (see FunctionEntry).</summary>
		protected string name;

		internal FunctionInfo(int id, int minCount, int maxCount, OperandClass resultClass, OperandClass argumentClass, OperandClass[] argumentClasses)
		{
			Index = (short)id;
			MinArgs = minCount;
			MaxArgs = maxCount;
			ResultClass = resultClass;
			this.argumentClass = argumentClass;
			this.argumentClasses = argumentClasses;
			name = BuiltInName(id);
		}

		internal string GetName()
		{
			return name;
		}

		/// <summary>
		/// The per-position classes cover the leading arguments only; every later argument is
		/// taken in the function's common argument class.
		/// </summary>
		internal OperandClass GetArgumentClass(int index)
		{
			if (index < argumentClasses.Length)
			{
				return argumentClasses[index];
			}
			return argumentClass;
		}
	}
}
