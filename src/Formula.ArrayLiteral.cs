using System;

internal partial class FormulaCore
{
	/// <summary>
	/// An array constant of a formula ({1,2;3,4}: the Compiler's array operand, the tArray token of
	/// DependencyNode): its values are a 剼 read from the text or the record's trailing data.
	/// </summary>
	internal sealed class ArrayLiteral : Formula2
	{
		private readonly ValueTable array;

		internal ArrayLiteral(FormulaTokens.FormulaTokenCode code, ValueTable array)
			: base(code, 0, 0)
		{
			this.array = array;
		}

		public override bool BaseEquals(Formula2 other)
		{
			ArrayLiteral literal = other as ArrayLiteral;
			return literal != null && literal.GetCode() == GetCode() && literal.array == array;
		}

		/// <summary>The constant array is the result.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetTable(array);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		/// <summary>A constant has nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}

		/// <summary>
		/// The items in braces, row by row, with the context's array column separator (줺)
		/// between the items of a row and its row separator (종) between rows, as the Compiler
		/// reads them; each item as its constant node writes it (an empty one as nothing).
		/// </summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.삾('{');
			for (int row = 0; row < array.Rows; row++)
			{
				if (row != 0)
				{
					text.삾(state.DefaultContext.ArrayRowSeparator());
				}
				for (int column = 0; column < array.Columns; column++)
				{
					if (column != 0)
					{
						text.삾(state.DefaultContext.ArrayColumnSeparator());
					}
					CalcValue item = array.GetItemAt(column, row);
					switch (item.GetKind())
					{
					case FormulaValueKind.Number:
						text.AppendDouble(item.dno, 15, state.DefaultContext);
						break;
					case FormulaValueKind.Text:
						text.삾('"');
						text.식(item.dnp.ToString().Replace("\"", "\"\""));
						text.삾('"');
						break;
					case FormulaValueKind.Logical:
						text.식(state.DefaultContext.LogicalText(item.dnn));
						break;
					case FormulaValueKind.Error:
						text.식(state.DefaultContext.ErrorText(item.GetErrorCode()));
						break;
					}
				}
			}
			text.삾('}');
		}

		/// <summary>
		/// The token and its 7 unused bytes; the values go to the data that follows the tokens
		/// (the context's opState) as the token reader (DependencyNode) and 剼 read them back: the
		/// last column (a byte) and the last row (16 bits), then row by row, each row's items in
		/// turn, a type byte and 8 bytes (a number, a logical or an error code in the first byte, nothing
		/// when empty) or a text as a BIFF8 string.
		/// </summary>
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			for (int i = 0; i < 7; i++)
			{
				state.emitter.WriteByte(0);
			}
			state.opState.WriteByte(array.Columns - 1);
			state.opState.WriteUInt16(array.Rows - 1);
			for (int row = 0; row < array.Rows; row++)
			{
				for (int column = 0; column < array.Columns; column++)
				{
					CalcValue item = array.GetItemAt(column, row);
					int type;
					int first = 0;
					switch (item.GetKind())
					{
					case FormulaValueKind.Number:
						state.opState.WriteByte(0x01);
						state.opState.WriteDouble(ref item.dno);
						continue;
					case FormulaValueKind.Text:
						state.opState.WriteByte(0x02);
						state.opState.WriteString(ref item.dnp, false);
						continue;
					case FormulaValueKind.Logical:
						type = 0x04;
						first = item.dnn ? 1 : 0;
						break;
					case FormulaValueKind.Error:
						type = 0x10;
						first = (int)Worksheet.ToErrorCode(item.GetErrorCode());
						break;
					default:
						type = 0x00;
						break;
					}
					state.opState.WriteByte(type);
					state.opState.WriteByte(first);
					for (int i = 1; i < 8; i++)
					{
						state.opState.WriteByte(0);
					}
				}
			}
		}
	}
}
