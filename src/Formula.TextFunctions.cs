using System;
using System.Text;
using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>The value of an argument as text (a number in its General form), evaluated into a scratch slot.</summary>
	internal static string EvaluateText(ref CalcEngine.CalcContext state, Formula2 argument)
	{
		state.PushSlot();
		FormulaResult value = state.ActiveSegment;
		argument.Calc(ref state, value);
		EscapedNameBuffer text = default(EscapedNameBuffer);
		value.ToText(ref state, ref text);
		state.PopSlot();
		return text.ToString();
	}

	/// <summary>A function of one text: the argument is taken as text, an error of the state becomes the result.</summary>
	internal abstract class UnaryTextFunction : uw
	{
		internal UnaryTextFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument)
			: base(kind, (NodeFlags)16512, argument)
		{
		}

		protected abstract void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target);

		/// <summary>
		/// The argument goes into a slot of its own (EvaluateIntoSlot); its error is the result, an
		/// array result is spread, else 柸 gives it (CalcFromSlots), as UnaryMathFunction does.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int first = state.SegmentIndex + 1;
			bool spread = EvaluateIntoSlot(ref state, djk);
			CalcFromSlots(ref state, first, 1, spread, target);
		}

		/// <summary>The function of the operand's value, taken as text; an error of the state becomes the result.</summary>
		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue result)
		{
			EscapedNameBuffer text = default(EscapedNameBuffer);
			value.ToText(ref state, ref text);
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			Compute(ref state, text.ToString(), result);
		}
	}

	/// <summary>LEN (32) and LENB (211): the number of characters.</summary>
	internal sealed class LenFunction : UnaryTextFunction
	{
		private readonly int functionId;

		internal LenFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument, int functionId) : base(kind, argument)
		{
			this.functionId = functionId;
		}

		internal override int GetFunctionNumber() { return functionId; }

		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target)
		{
			target.SetNumber(ref state, text.Length);
		}
	}

	/// <summary>CODE (121): the code of the first character; empty text gives #VALUE!.</summary>
	internal sealed class CodeFunction : UnaryTextFunction
	{
		internal CodeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 121; }
		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target)
		{
			if (text.Length == 0)
			{
				target.SetError(ref state, ValueError.Value);
				return;
			}
			target.SetNumber(ref state, text[0]);
		}
	}

	/// <summary>CHAR (111): the character of a code from 1 to 255 (a fraction is cut off); other codes give #VALUE!.</summary>
	internal sealed class CharFunction : uw
	{
		internal CharFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, (NodeFlags)16512, argument) { }
		internal override int GetFunctionNumber() { return 111; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: CHAR spread over an array (柸 for each item).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult operand, CalcValue target)
		{
			double value = operand.ToNumber(ref state);
			if (!state.HasError && (value < 1.0 || value >= 256.0))
			{
				state.Error = ValueError.Value;
			}
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetValue(((char)(int)value).ToString());
		}
	}

	internal sealed class LowerFunction : UnaryTextFunction
	{
		internal LowerFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 112; }
		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target) { target.SetValue(text.ToLowerInvariant()); }
	}

	internal sealed class UpperFunction : UnaryTextFunction
	{
		internal UpperFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 113; }
		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target) { target.SetValue(text.ToUpperInvariant()); }
	}

	/// <summary>PROPER: a letter after a non-letter upper case, every other letter lower case.</summary>
	internal sealed class ProperFunction : UnaryTextFunction
	{
		internal ProperFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 114; }
		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target)
		{
			StringBuilder result = new StringBuilder(text.Length);
			bool afterLetter = false;
			foreach (char c in text)
			{
				result.Append(afterLetter ? char.ToLowerInvariant(c) : char.ToUpperInvariant(c));
				afterLetter = char.IsLetter(c);
			}
			target.SetValue(result.ToString());
		}
	}

	/// <summary>TRIM: spaces at either end dropped, runs of spaces inside cut to one.</summary>
	internal sealed class TrimFunction : UnaryTextFunction
	{
		internal TrimFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 118; }
		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target)
		{
			StringBuilder result = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (c != ' ' || (result.Length != 0 && result[result.Length - 1] != ' '))
				{
					result.Append(c);
				}
			}
			if (result.Length != 0 && result[result.Length - 1] == ' ')
			{
				result.Length--;
			}
			target.SetValue(result.ToString());
		}
	}

	/// <summary>CLEAN: the control characters 0 to 31 dropped.</summary>
	internal sealed class CleanFunction : UnaryTextFunction
	{
		internal CleanFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 162; }
		protected override void Compute(ref CalcEngine.CalcContext state, string text, CalcValue target)
		{
			StringBuilder result = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (c >= ' ')
				{
					result.Append(c);
				}
			}
			target.SetValue(result.ToString());
		}
	}

	/// <summary>EXACT(text1, text2): equal texts, case counting.</summary>
	internal sealed class ExactFunction : BinaryFunction
	{
		internal ExactFunction(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right) : base(kind, (NodeFlags)16512, left, right) { }
		internal override int GetFunctionNumber() { return 117; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: EXACT spread over an array (搼 for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult leftValue, FormulaResult rightValue, CalcValue target)
		{
			EscapedNameBuffer text = default(EscapedNameBuffer);
			leftValue.ToText(ref state, ref text);
			string left = text.ToString();
			rightValue.ToText(ref state, ref text);
			string right = text.ToString();
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetValue(string.Equals(left, right, StringComparison.Ordinal));
		}
	}

	/// <summary>REPT(text, count): the text repeated (CalcContext.RepeatText).</summary>
	internal sealed class ReptFunction : BinaryFunction
	{
		internal ReptFunction(FormulaTokens.FormulaTokenCode kind, Formula2 text, Formula2 count) : base(kind, (NodeFlags)16512, text, count) { }
		internal override int GetFunctionNumber() { return 30; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: REPT spread over an array (搼 for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult textValue, FormulaResult countValue, CalcValue target)
		{
			EscapedNameBuffer text = default(EscapedNameBuffer);
			textValue.ToText(ref state, ref text);
			double count = countValue.ToNumber(ref state);
			if (!state.HasError)
			{
				state.RepeatText(ref text, count);
			}
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetValue(ref text);
		}
	}

	/// <summary>A function of an argument array whose values it takes as text or numbers, one by one.</summary>
	internal abstract class TextArgumentsFunction : VariableArgumentFunction
	{
		private readonly bool fixedArity;

		internal TextArgumentsFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId, bool fixedArity)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
			this.fixedArity = fixedArity;
		}

		/// <summary>The result from the arguments' values in the slots from index on; an error it reports to the state becomes the result.</summary>
		protected abstract void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target);

		/// <summary>The value of argument (its slot index + argument) as text.</summary>
		protected string Text(ref CalcEngine.CalcContext state, int index, int argument)
		{
			EscapedNameBuffer text = default(EscapedNameBuffer);
			state.SegmentArray[index + argument].ToText(ref state, ref text);
			return text.ToString();
		}

		/// <summary>The whole part of argument (its slot index + argument), or the default where it is not given.</summary>
		protected double Whole(ref CalcEngine.CalcContext state, int index, int argument, double defaultValue)
		{
			return argument < dji.Length ? Math.Floor(state.SegmentArray[index + argument].ToNumber(ref state)) : defaultValue;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: the function spread over an array (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			Compute(ref state, index, result);
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
			}
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return fixedArity ? CloneFixedArity(context) : base.Clone(context);
		}
	}

	/// <summary>LEFT (115), RIGHT (116), LEFTB (208), RIGHTB (209): the first or last count characters (default 1).</summary>
	internal sealed class SubstringFunction : TextArgumentsFunction
	{
		internal SubstringFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId) : base(kind, arguments, functionId, false) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			string text = Text(ref state, index, 0);
			double count = Whole(ref state, index, 1, 1.0);
			if (state.HasError)
			{
				return;
			}
			if (count < 0.0)
			{
				state.Error = ValueError.Value;
				return;
			}
			int length = (int)Math.Min(count, text.Length);
			bool fromEnd = djj == 116 || djj == 209;
			target.SetValue(fromEnd ? text.Substring(text.Length - length) : text.Substring(0, length));
		}
	}

	/// <summary>MID (31) and MIDB (210): count characters from a one-based start; a start below 1 or a negative count is #VALUE!.</summary>
	internal sealed class MidFunction : TextArgumentsFunction
	{
		internal MidFunction(FormulaTokens.FormulaTokenCode kind, Formula2 text, Formula2 start, Formula2 count, int functionId) : base(kind, new Formula2[] { text, start, count }, functionId, true) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			string text = Text(ref state, index, 0);
			double start = Whole(ref state, index, 1, 1.0);
			double count = Whole(ref state, index, 2, 0.0);
			if (state.HasError)
			{
				return;
			}
			if (start < 1.0 || count < 0.0)
			{
				state.Error = ValueError.Value;
				return;
			}
			if (start > text.Length)
			{
				target.SetValue(string.Empty);
				return;
			}
			int first = (int)start - 1;
			target.SetValue(text.Substring(first, (int)Math.Min(count, text.Length - first)));
		}
	}

	/// <summary>REPLACE (119) and REPLACEB (207): count characters from a one-based start replaced by the new text.</summary>
	internal sealed class ReplaceFunction : TextArgumentsFunction
	{
		internal ReplaceFunction(FormulaTokens.FormulaTokenCode kind, Formula2 text, Formula2 start, Formula2 count, Formula2 newText, int functionId) : base(kind, new Formula2[] { text, start, count, newText }, functionId, true) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			string text = Text(ref state, index, 0);
			double start = Whole(ref state, index, 1, 1.0);
			double count = Whole(ref state, index, 2, 0.0);
			string newText = Text(ref state, index, 3);
			if (state.HasError)
			{
				return;
			}
			if (start < 1.0 || count < 0.0)
			{
				state.Error = ValueError.Value;
				return;
			}
			int first = (int)Math.Min(start - 1.0, text.Length);
			int removed = (int)Math.Min(count, text.Length - first);
			target.SetValue(text.Substring(0, first) + newText + text.Substring(first + removed));
		}
	}

	/// <summary>
	/// SUBSTITUTE(text, old, new [, instance]): every occurrence of the old text, or only the
	/// instance-th; an instance below 1 is #VALUE!, an empty old text changes nothing.
	/// </summary>
	internal sealed class SubstituteFunction : TextArgumentsFunction
	{
		internal SubstituteFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 120, false) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			string text = Text(ref state, index, 0);
			string oldText = Text(ref state, index, 1);
			string newText = Text(ref state, index, 2);
			double instance = Whole(ref state, index, 3, 0.0);
			if (state.HasError)
			{
				return;
			}
			if (dji.Length > 3 && instance < 1.0)
			{
				state.Error = ValueError.Value;
				return;
			}
			if (oldText.Length == 0)
			{
				target.SetValue(text);
				return;
			}
			if (dji.Length <= 3)
			{
				target.SetValue(text.Replace(oldText, newText, StringComparison.Ordinal));
				return;
			}
			int position = -1;
			for (double found = 0.0; found < instance; found++)
			{
				position = text.IndexOf(oldText, position + 1, StringComparison.Ordinal);
				if (position < 0)
				{
					target.SetValue(text);
					return;
				}
			}
			target.SetValue(text.Substring(0, position) + newText + text.Substring(position + oldText.Length));
		}
	}

	/// <summary>
	/// FIND (124, FINDB 205: case counts, no wildcards) and SEARCH (82, SEARCHB 206: case ignored,
	/// ? and * match any character or run, ~ takes the next one as it stands): the one-based
	/// position of the text from a start (default 1); not found, or a start outside the text, is
	/// #VALUE!.
	/// </summary>
	internal sealed class FindFunction : TextArgumentsFunction
	{
		internal FindFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId) : base(kind, arguments, functionId, false) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			string find = Text(ref state, index, 0);
			string within = Text(ref state, index, 1);
			double start = Whole(ref state, index, 2, 1.0);
			if (state.HasError)
			{
				return;
			}
			if (start < 1.0 || start > within.Length + (find.Length == 0 ? 1 : 0))
			{
				state.Error = ValueError.Value;
				return;
			}
			int first = (int)start - 1;
			int position;
			if (djj == 124 || djj == 205)
			{
				position = within.IndexOf(find, first, StringComparison.Ordinal);
			}
			else
			{
				System.Text.RegularExpressions.Match match = new System.Text.RegularExpressions.Regex(WildcardPattern(find), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant).Match(within, first);
				position = match.Success ? match.Index : -1;
			}
			if (position < 0)
			{
				state.Error = ValueError.Value;
				return;
			}
			target.SetNumber(ref state, position + 1);
		}

		private static string WildcardPattern(string find)
		{
			StringBuilder pattern = new StringBuilder();
			for (int i = 0; i < find.Length; i++)
			{
				char c = find[i];
				if (c == '~' && i + 1 < find.Length)
				{
					pattern.Append(System.Text.RegularExpressions.Regex.Escape(find[++i].ToString()));
				}
				else if (c == '?')
				{
					pattern.Append('.');
				}
				else if (c == '*')
				{
					pattern.Append(".*?");
				}
				else
				{
					pattern.Append(System.Text.RegularExpressions.Regex.Escape(c.ToString()));
				}
			}
			return pattern.ToString();
		}
	}

	/// <summary>CONCATENATE(text, ...): the texts joined.</summary>
	internal sealed class ConcatenateFunction : TextArgumentsFunction
	{
		internal ConcatenateFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 336, false) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < dji.Length && !state.HasError; i++)
			{
				result.Append(Text(ref state, index, i));
			}
			if (!state.HasError)
			{
				target.SetValue(result.ToString());
			}
		}
	}
	/// <summary>
	/// ROMAN(number [, form]): the whole part 0..3999 in Roman numerals, form 0 (classic, the
	/// default or TRUE) to 4 (simplest, or FALSE) (CalcContext.ToRoman); others are #VALUE!.
	/// </summary>
	internal sealed class RomanFunction : TextArgumentsFunction
	{
		internal RomanFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 354, false) { }

		protected override void Compute(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double number = Whole(ref state, index, 0, 0.0);
			double form = 0.0;
			if (dji.Length > 1)
			{
				// A logical form is TRUE = classic (0), FALSE = simplest (4).
				FormulaResult value = state.SegmentArray[index + 1];
				value.ResolveToSingleValue(ref state);
				form = value.IsBool() ? (value.ToBool(ref state) ? 0.0 : 4.0) : Math.Floor(value.ToNumber(ref state));
			}
			if (state.HasError)
			{
				return;
			}
			if (number < 0.0 || number > 3999.0 || form < 0.0 || form > 4.0)
			{
				state.Error = ValueError.Value;
				return;
			}
			EscapedNameBuffer text = default(EscapedNameBuffer);
			state.ToRoman(ref text, (int)number, (int)form);
			target.SetValue(ref text);
		}
	}
	/// <summary>
	/// VALUE (33), DATEVALUE (140) and TIMEVALUE (141) of a text: a number (or a date or time)
	/// through CalcContext.ParseNumber, the day serial through TryParseDateSerial, the fraction
	/// of a day through TryParseTimeFraction; text that does not parse is #VALUE!. VALUE takes a
	/// number or an empty value as it stands; a logical value is #VALUE!.
	/// </summary>
	internal abstract class ParseTextFunction : uw
	{
		internal ParseTextFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument)
			: base(kind, (NodeFlags)16512, argument)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: the text parsed for each item of an array (柸).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult value, CalcValue target)
		{
			value.ResolveToSingleValue(ref state);
			double number = 0.0;
			if (value.IsTextValue())
			{
				EscapedNameBuffer text = default(EscapedNameBuffer);
				value.ToText(ref state, ref text);
				number = Parse(ref state, ref text);
			}
			else if (value.IsBool() || GetFunctionNumber() != 33 && !value.IsError())
			{
				state.Error = ValueError.Value;
			}
			else
			{
				number = value.ToNumber(ref state);
			}
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetNumber(ref state, number);
		}

		protected abstract double Parse(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text);
	}

	internal sealed class ValueFunction : ParseTextFunction
	{
		internal ValueFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 33; }
		protected override double Parse(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text) { return state.ParseNumber(ref text); }
	}

	internal sealed class DateValueFunction : ParseTextFunction
	{
		internal DateValueFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 140; }
		protected override double Parse(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			double serial = 0.0;
			if (!state.TryParseDateSerial(ref text, ref serial))
			{
				state.Error = ValueError.Value;
			}
			return serial;
		}
	}

	internal sealed class TimeValueFunction : ParseTextFunction
	{
		internal TimeValueFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument) : base(kind, argument) { }
		internal override int GetFunctionNumber() { return 141; }
		protected override double Parse(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			double fraction = 0.0;
			if (!state.TryParseTimeFraction(ref text, ref fraction))
			{
				state.Error = ValueError.Value;
			}
			return fraction;
		}
	}
	/// <summary>HYPERLINK(link [, friendly name]): the cell shows the friendly name where given, else the link.</summary>
	internal sealed class HyperlinkFunction : VariableArgumentFunction
	{
		internal HyperlinkFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, (NodeFlags)16512, arguments, 359) { }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			dji[dji.Length > 1 ? 1 : 0].Calc(ref state, target);
			target.ResolveToSingleValue(ref state);
		}
	}

	/// <summary>
	/// TEXT (48): the value formatted with the format text, which is parsed into the state's spare
	/// number format (CalcContext.SpareText) and applied as a cell's format would be (General with
	/// up to 11 digits); a format text that does not parse gives #VALUE!.
	/// </summary>
	internal sealed class TextFunction : BinaryFunction
	{
		internal TextFunction(FormulaTokens.FormulaTokenCode kind, Formula2 value, Formula2 format) : base(kind, (NodeFlags)16512, value, format) { }

		internal override int GetFunctionNumber() { return 48; }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: TEXT spread over an array (搼 for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValues(ref CalcEngine.CalcContext state, FormulaResult value, FormulaResult formatValue, CalcValue target)
		{
			value.CopyTo(ref state, target);
			state.PushSlot();
			FormulaResult format = state.ActiveSegment;
			formatValue.ToText(ref state, ref format.dnp);
			if (state.HasError)
			{
				state.PopSlot();
				target.SetErrorFrom(ref state);
				return;
			}
			NumberFormat numberFormat = state.SpareText;
			TextCursor cursor = new TextCursor(state.DefaultContext, format.dnp);
			state.PushSlot();
			bool parsed = numberFormat.Parse(state.Engine, ref cursor, ref state.ActiveSegment.dnp, false);
			state.PopSlot();
			state.PopSlot();
			if (!parsed)
			{
				target.SetError(ref state, ValueError.Value);
				return;
			}
			numberFormat.FormatValue(state.ActiveOptions, target, ref state.textBuffer, 11, true);
			target.SetValue(ref state.textBuffer.text);
		}
	}

	/// <summary>
	/// DOLLAR (13), FIXED (14), USDOLLAR (204): the number rounded to decimals places (2 when left
	/// out; a negative count rounds left of the point) as text, with group separators (FIXED: unless
	/// no_commas) and, for DOLLAR, the culture's currency symbol in front and negatives in
	/// parentheses (USDOLLAR: "$"). Decimals above 127: #VALUE!. The text comes from a number format
	/// made for it and applied as TEXT applies one.
	/// </summary>
	internal sealed class DollarFormatFunction : VariableArgumentFunction
	{
		internal DollarFormatFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId) : base(kind, (NodeFlags)16512, arguments, functionId) { }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: the function spread over an array (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double number = state.SegmentArray[index].ToNumber(ref state);
			double decimals = 2.0;
			if (ChildCount() > 1)
			{
				FormulaResult argument = state.SegmentArray[index + 1];
				if (!(GetChild(1) is BlankNode))
				{
					decimals = Math.Truncate(argument.ToNumber(ref state));
				}
			}
			bool fixedFormat = GetFunctionNumber() == 14;
			bool noCommas = fixedFormat && ChildCount() > 2 && state.SegmentArray[index + 2].ToBoolOr(ref state, false);
			if (!state.HasError && decimals > 127.0)
			{
				state.Error = ValueError.Value;
			}
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			string body = (noCommas ? "0" : "#,##0") + (decimals > 0.0 ? "." + new string('0', (int)decimals) : "");
			string format = body;
			if (!fixedFormat)
			{
				string symbol = "\"" + (GetFunctionNumber() == 204 ? "$" : state.DefaultContext.CurrencySymbol()) + "\"";
				format = symbol + body + ";(" + symbol + body + ")";
			}
			target.SetValue(state.Round(number, decimals));
			NumberFormat numberFormat = state.SpareText;
			TextCursor cursor = new TextCursor(WorkbookCulture.Invariant, format);
			state.PushSlot();
			bool parsed = numberFormat.Parse(state.Engine, ref cursor, ref state.ActiveSegment.dnp, false);
			state.PopSlot();
			if (!parsed)
			{
				target.SetError(ref state, ValueError.Value);
				return;
			}
			numberFormat.FormatValue(state.ActiveOptions, target, ref state.textBuffer, 11, true);
			target.SetValue(ref state.textBuffer.text);
		}
	}

	/// <summary>
	/// ADDRESS (219): row and column (whole numbers from 1) as a reference's text, absolute as
	/// abs_num says (1 both, 2 row, 3 column, 4 neither), in A1 style unless a1 is FALSE (then the
	/// relative parts are offsets R[row]C[column]), after the sheet text and '!' when given
	/// (quoted where the name needs it); anything out of range is #VALUE!.
	/// </summary>
	internal sealed class AddressFunction : VariableArgumentFunction
	{
		internal AddressFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, (NodeFlags)16512, arguments, 219) { }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: ADDRESS spread over an array (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double row = Math.Truncate(state.SegmentArray[index].ToNumber(ref state));
			double column = Math.Truncate(state.SegmentArray[index + 1].ToNumber(ref state));
			double mode = dji.Length > 2 && !(dji[2] is BlankNode) ? Math.Truncate(state.SegmentArray[index + 2].ToNumber(ref state)) : 1.0;
			bool a1 = dji.Length <= 3 || state.SegmentArray[index + 3].ToBoolOr(ref state, dji[3] is BlankNode);
			state.PushSlot();
			FormulaResult sheet = state.ActiveSegment;
			if (dji.Length > 4)
			{
				state.SegmentArray[index + 4].ToText(ref state, ref sheet.dnp);
			}
			else
			{
				sheet.dnp.Resize(0);
			}
			if (!state.HasError && !(row >= 1.0 && row <= 1048576.0 && column >= 1.0 && column <= 16384.0 && mode >= 1.0 && mode <= 4.0))
			{
				state.Error = ValueError.Value;
			}
			if (state.HasError)
			{
				state.PopSlot();
				target.SetErrorFrom(ref state);
				return;
			}
			bool rowAbsolute = mode == 1.0 || mode == 2.0;
			bool columnAbsolute = mode == 1.0 || mode == 3.0;
			target.SetValue("");
			if (sheet.dnp.CharCount() != 0)
			{
				bool quote = global::FormulaCore.NeedsQuoting(state.DefaultContext, ref sheet.dnp, false);
				if (quote)
				{
					target.dnp.삾('\'');
				}
				target.dnp.AppendText(ref sheet.dnp);
				if (quote)
				{
					target.dnp.삾('\'');
				}
				target.dnp.삾(state.DefaultContext.eyz);
			}
			state.PopSlot();
			// A1 and absolute parts are written one-based from a zero-based index; relative R1C1
			// parts are written as the offset from base 0, so the numbers themselves.
			int rowIndex = a1 || rowAbsolute ? (int)row - 1 : (int)row;
			int columnIndex = a1 || columnAbsolute ? (int)column - 1 : (int)column;
			state.Engine.AppendCellReference(rowIndex, columnIndex, 0, 0, rowAbsolute, columnAbsolute, false, false, a1 ? ReferenceStyle.A1 : ReferenceStyle.R1C1, ref target.dnp);
		}
	}
}
