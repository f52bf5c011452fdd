using System;

internal partial class FormulaCore
{
	internal abstract partial class Formula2
	{
		/// <summary>
		/// What the formula of a cell is: an array formula or a data table; a plain formula is
		/// neither (the array formula node gives its own).
		/// </summary>
		internal virtual ArrayFormulaFlags GetArrayFormulaFlags()
		{
			return 0;
		}

		/// <summary>
		/// Takes the node's token off the context's node stack when an evaluation is abandoned
		/// (CalcContext.UnwindAll/UnwindTo call it until the stack is down to their level, so each
		/// call pops one token); a node that saved state with its token restores it first.
		/// </summary>
		internal virtual void UnwindToken(ref CalcEngine.CalcContext state)
		{
			state.PopToken();
		}

		/// <summary>True for an array formula or a data table (flags of 屝).</summary>
		internal static bool IsArrayOrDataTable(ArrayFormulaFlags flags)
		{
			return flags != 0;
		}

		/// <summary>
		/// Evaluates the formula for count rows of a chain run, from the context's current cell on
		/// (CalcContext.ResetPosition puts it on the first); true when calculation is to stop.
		/// </summary>
		internal virtual bool EvaluateRows(ref CalcEngine.CalcContext state, int count)
		{
			while (true)
			{
				EvaluateIntoCell(ref state);
				if (--count == 0 || state.HasExternalLinks())
				{
					break;
				}
				state.Advance();
			}
			return state.HasExternalLinks();
		}
	}
}
