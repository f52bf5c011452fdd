internal partial class FormulaCore
{
	// The token and text writers of the constant nodes (no build holds the
	// nodes' writers): the token is the code and the value as the file format stores it (Num: 8 IEEE
	// bytes, Int: 16 bits, Bool: one byte, Err: the error's byte code, Str: a short-count string, as
	// the token reader (儍.삾 / DependencyNode.ParseFormula) reads them back); the text is the value
	// in the context's culture (DefaultContext, as the list separator): numbers with 15 significant
	// digits as a General number shows them (guess), TRUE/FALSE and error texts as the culture names
	// them, text in double quotes with inner quotes doubled.

	internal partial class NumberLiteral
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			double number = value;
			state.emitter.WriteDouble(ref number);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.AppendDouble(value, 15, state.DefaultContext);
		}
	}

	internal partial class IntegerLiteral
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteUInt16(value);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	internal partial class BoolValue
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteByte(value ? 1 : 0);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식(state.DefaultContext.LogicalText(value));
		}
	}

	internal partial class ErrorValue
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			state.emitter.WriteByte((int)Worksheet.ToErrorCode(error));
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식(state.DefaultContext.ErrorText(error));
		}
	}

	internal partial class TextConstant
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			state.emitter.WriteToken(GetCode());
			EscapedNameBuffer buffer = new EscapedNameBuffer(text);
			state.emitter.WriteString(ref buffer, true);
		}

		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.삾('"');
			text.식(this.text.Replace("\"", "\"\""));
			text.삾('"');
		}
	}
}
