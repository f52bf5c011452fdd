using System;

internal partial class 壔
{
	/// <summary>
	/// An array constant of a formula ({1,2;3,4}: the Compiler's array operand, the tArray token of
	/// DependencyNode): its values are a 剼 read from the text or the record's trailing data.
	/// </summary>
	internal sealed class ArrayLiteral : Formula2
	{
		private readonly 剼 array;

		internal ArrayLiteral(儍.쀉 code, 剼 array)
			: base(code, 0, 0)
		{
			this.array = array;
		}

		public override bool 壔(Formula2 other)
		{
			ArrayLiteral literal = other as ArrayLiteral;
			return literal != null && literal.턁() == 턁() && literal.array == array;
		}

		/// <summary>The constant array is the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, 凇 target)
		{
			target.SetTable(array);
		}

		internal override Formula2 Clone(䳏 context)
		{
			return this;
		}

		/// <summary>A constant has nothing to bind again.</summary>
		internal override void 浕(CalcEngine owner)
		{
		}
	}
}
