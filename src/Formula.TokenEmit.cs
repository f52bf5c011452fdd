internal partial class FormulaCore
{
	/// <summary>
	/// What a node's emitter writes after the last operand of a function that jumps (IF, CHOOSE),
	/// before that operand's closing goto (V3 ITokenTail, its 鳮): a space attribute standing before the
	/// closing parenthesis must be written there, so that the goto still lands on the function
	/// token. The space attribute node (悛, Formula.ReferenceText.cs) is one: it passes itself to its operand.
	/// </summary>
	internal interface ITokenTail
	{
		void EmitTail(ref CalcEngine.CalcContext state);
	}

	internal abstract partial class Formula2
	{
		/// <summary>
		/// Writes the node's tokens into the context's token emitter (CalcContext.emitter, V1's
		/// 儍.셳), in token order: the operands first, then the node's own token
		/// (CalcEngine.Compile calls it on the top node).
		/// </summary>
		internal void Emit(ref CalcEngine.CalcContext state)
		{
			EmitTokens(ref state, null);
		}

		/// <summary>
		/// Writes the node's tokens (V3 蛇): every operand (妉), then the tail, when given, then the
		/// node's own token (EmitToken). IF and CHOOSE write their jumps themselves.
		/// </summary>
		internal virtual void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail)
		{
			int count = ChildCount();
			for (int i = 0; i < count; i++)
			{
				Formula2 operand = GetChild(i);
				if (operand != null)
				{
					operand.Emit(ref state);
				}
			}
			if (tail != null)
			{
				tail.EmitTail(ref state);
			}
			EmitToken(ref state);
		}

		/// <summary>
		/// Writes the node's own token: by default its code alone, which is the whole token of an
		/// operator (codes 0x03 to 0x15) and a missing argument (0x16). A node whose token carries
		/// data (a constant, a reference, a name, an attribute, an array) writes it in its
		/// override; until one does, writing it fails rather than giving a broken token stream.
		/// </summary>
		internal virtual void EmitToken(ref CalcEngine.CalcContext state)
		{
			int code = (int)GetCode();
			if (code < 0x03 || code > 0x16)
			{
				throw new System.NotSupportedException("The token of formula node " + GetType().Name + " (code " + code + ") is not written yet.");
			}
			state.emitter.WriteToken(GetCode());
		}

		/// <summary>
		/// The token of a function that takes a variable number of arguments (V3 똣): the node's
		/// code when it is one (FuncVar, of any class), else the FuncVar code of the node's class
		/// (the value class when it has none).
		/// </summary>
		internal FormulaTokens.FormulaTokenCode GetFuncVarCode()
		{
			int code = (int)GetCode();
			if ((code & 0x1F) == (int)FormulaTokens.FormulaTokenCode.FuncVar - 0x20)
			{
				return (FormulaTokens.FormulaTokenCode)code;
			}
			int tokenClass = code & 0x60;
			return (FormulaTokens.FormulaTokenCode)((tokenClass == 0 ? 0x40 : tokenClass) | ((int)FormulaTokens.FormulaTokenCode.FuncVar - 0x20));
		}

		/// <summary>
		/// A token code put in a class (the name its callers use, Formula.ExternSheetEntry.cs: a reference that cannot
		/// be moved becomes the #REF! token 43 or 61 of the reference's class): code's base (its low
		/// five bits) with the class bits of category (GetCategory: 0, 0x20, 0x40 or 0x60).
		/// </summary>
		internal static FormulaTokens.FormulaTokenCode GetBaseHashCode(FormulaTokens.FormulaTokenCode code, FormulaTokens.FormulaTokenCode category)
		{
			return (FormulaTokens.FormulaTokenCode)(((int)code & 0x1F) | ((int)category & 0x60));
		}

		/// <summary>
		/// Writes a function token: Func (fixed count: the function number) when the node's code
		/// is one, else FuncVar (the argument count, then the function number).
		/// </summary>
		internal void EmitFunctionToken(ref CalcEngine.CalcContext state, int functionId)
		{
			int code = (int)GetCode();
			if ((code & 0x1F) == (int)FormulaTokens.FormulaTokenCode.Func - 0x20)
			{
				state.emitter.WriteToken((FormulaTokens.FormulaTokenCode)code);
				state.emitter.WriteUInt16(functionId);
				return;
			}
			state.emitter.WriteToken(GetFuncVarCode());
			state.emitter.WriteByte(ChildCount());
			state.emitter.WriteUInt16(functionId);
		}
	}

	internal abstract partial class VariableArgumentFunction
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			EmitFunctionToken(ref state, GetFunctionNumber());
		}
	}

	internal abstract partial class FixedArgumentFunction
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			EmitFunctionToken(ref state, GetFunctionNumber());
		}
	}

	internal abstract partial class IfNode
	{
		internal override void EmitToken(ref CalcEngine.CalcContext state)
		{
			EmitFunctionToken(ref state, 蓩());
		}
	}
}
