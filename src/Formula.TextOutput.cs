internal partial class FormulaCore
{
	internal abstract partial class Formula2
	{
		/// <summary>
		/// Appends the node's formula text (CalcEngine.WriteFormula calls it on the top node, with
		/// no tail, after placing the context on the formula's cell): by default an operator with
		/// its operands (binary: left, symbol, right; + and - before, % after their operand;
		/// parentheses around theirs; a missing argument nothing), the tail (as 蛇 takes it, guess:
		/// the text of what stands after the last operand) before a closing parenthesis. A node
		/// whose text carries data (a constant, a reference, a name, an array) writes it in its
		/// override; until one does, writing it fails rather than giving wrong text. No build
		/// holds the text writer of the nodes; the operator symbols are the file format's.
		/// </summary>
		internal virtual void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			int code = (int)GetCode();
			string symbol = OperatorSymbol(ref state, code);
			if (symbol != null && ChildCount() == 2)
			{
				GetChild(0).AppendText(ref state, null, ref text);
				text.식(symbol);
				GetChild(1).AppendText(ref state, null, ref text);
				return;
			}
			switch (code)
			{
			case 0x12:
			case 0x13:
				text.삾(code == 0x12 ? '+' : '-');
				GetChild(0).AppendText(ref state, null, ref text);
				return;
			case 0x14:
				GetChild(0).AppendText(ref state, null, ref text);
				text.삾('%');
				return;
			case 0x15:
				text.삾('(');
				GetChild(0).AppendText(ref state, tail, ref text);
				text.삾(')');
				return;
			case 0x16:
				return;
			}
			throw new System.NotSupportedException("The text of formula node " + GetType().Name + " (code " + code + ") is not written yet.");
		}

		/// <summary>The symbol of a binary operator code (0x03 to 0x11), or null.</summary>
		internal static string OperatorSymbol(ref CalcEngine.CalcContext state, int code)
		{
			switch (code)
			{
			case 0x03: return "+";
			case 0x04: return "-";
			case 0x05: return "*";
			case 0x06: return "/";
			case 0x07: return "^";
			case 0x08: return "&";
			case 0x09: return "<";
			case 0x0A: return "<=";
			case 0x0B: return "=";
			case 0x0C: return ">=";
			case 0x0D: return ">";
			case 0x0E: return "<>";
			case 0x0F: return " ";
			case 0x10: return state.DefaultContext.ListSeparator().ToString();
			case 0x11: return ":";
			default: return null;
			}
		}

		/// <summary>
		/// Appends a function call: its name (the built-in name of functionId; 侣.BuiltInName), then
		/// the operands in parentheses, separated by the context's list separator; the tail stands
		/// before the closing parenthesis.
		/// </summary>
		internal void AppendFunctionText(ref CalcEngine.CalcContext state, int functionId, ITokenTail tail, ref EscapedNameBuffer text)
		{
			string name = FunctionInfo.BuiltInName(functionId);
			if (name == null)
			{
				throw new System.NotSupportedException("Function " + functionId + " has no built-in name.");
			}
			text.식(name);
			text.삾('(');
			char separator = state.DefaultContext.ListSeparator();
			int count = ChildCount();
			for (int i = 0; i < count; i++)
			{
				if (i > 0)
				{
					text.삾(separator);
				}
				Formula2 operand = GetChild(i);
				if (operand != null)
				{
					operand.AppendText(ref state, null, ref text);
				}
			}
			text.삾(')');
		}
	}

	internal abstract partial class VariableArgumentFunction
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			AppendFunctionText(ref state, GetFunctionNumber(), tail, ref text);
		}
	}

	internal abstract partial class FixedArgumentFunction
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			AppendFunctionText(ref state, GetFunctionNumber(), tail, ref text);
		}
	}

	internal abstract partial class IfNode
	{
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			AppendFunctionText(ref state, 蓩(), tail, ref text);
		}
	}
}
