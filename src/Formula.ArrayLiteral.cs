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

		/// <summary>
		/// The items in braces, with the separators the parser reads (Compiler.ParseArrayLiteral:
		/// 霌.줺 between columns, 霌.종 between rows), each written as its constant node writes it
		/// (Formula.ConstantOutput.cs).
		/// </summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, 庢 tail, ref EscapedNameBuffer text)
		{
			霌 context = state.DefaultContext;
			text.삾('{');
			for (int row = 0; row < array.Rows; row++)
			{
				for (int column = 0; column < array.Columns; column++)
				{
					if (row > 0 || column > 0)
					{
						text.삾(column > 0 ? context.줺() : context.종());
					}
					匬 item = array.셳(column, row);
					switch (item.GetKind())
					{
					case 匱.쀉:
						text.AppendDouble(item.GetNumber(), 15, context);
						break;
					case 匱.삾:
						text.삾('"');
						text.식(item.GetText().ToString().Replace("\"", "\"\""));
						text.삾('"');
						break;
					case 匱.셳:
						text.식(context.뽔(item.줺()));
						break;
					case 匱.숨:
						text.식(context.ErrorText(item.큌()));
						break;
					}
				}
			}
			text.삾('}');
		}
	}
}
