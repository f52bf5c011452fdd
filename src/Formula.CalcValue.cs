using System;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;

internal partial class FormulaCore
{
	internal partial class CalcValue : SpreadsheetGear.CustomFunctions.IValue
	{
		internal bool dnn;

		internal double dno;

		internal EscapedNameBuffer dnp;

		private byte dnq;

		private byte dnr;

		private readonly bool isFixed;

		ValueError IValue.Error
		{
			get
			{
				return GetErrorCode();
			}
			set
			{
				if (value > ValueError.None && value <= ValueError.NA)
				{
					SetValue(value);
					return;
				}
				throw new InvalidOperationException("Invalid ValueError");
			}
		}

		bool IValue.IsEmpty => GetKind() == FormulaValueKind.Empty;

		bool IValue.IsError => GetKind() == FormulaValueKind.Error;

		bool IValue.IsNumber => GetKind() == FormulaValueKind.Number;

		bool IValue.IsLogical => GetKind() == FormulaValueKind.Logical;

		bool IValue.IsText => GetKind() == FormulaValueKind.Text;

		bool IValue.Logical
		{
			get
			{
				return dnn;
			}
			set
			{
				SetValue(value);
			}
		}

		double IValue.Number
		{
			get
			{
				return dno;
			}
			set
			{
				SetValueChecked(value);
			}
		}

		string IValue.Text
		{
			get
			{
				return dnp.ToString();
			}
			set
			{
				// Null or text over 32767 characters is stored as #VALUE! instead of throwing.
				if (value != null && value.Length <= 32767)
				{
					dnp.SetText(value);
					SetKind(FormulaValueKind.Text);
				}
				else
				{
					SetValue(ValueError.Value);
				}
			}
		}

		SpreadsheetGear.CustomFunctions.ValueType IValue.Type => (SpreadsheetGear.CustomFunctions.ValueType)GetKind();

		public virtual void SetArray(double[,] numbers)
		{
			throw new InvalidOperationException();
		}

		public virtual void SetArray(object[,] values)
		{
			throw new InvalidOperationException();
		}

		void IValue.SetEmpty()
		{
			SetKind(FormulaValueKind.Empty);
		}

		internal CalcValue(bool isFixed)
		{
			this.isFixed = isFixed;
			dnp = new EscapedNameBuffer(0);
		}

		[Flags]
		internal enum ConvertFlags
		{
			SkipLeading = 1,
			Number = 2,
			Bool = 4,
			Error = 8,
			AllowAny = 0xF,
			AllowNonEmpty = 0xE
		}

		internal void SetValue(ValueError error)
		{
			SetErrorCode(error);
			SetKind(FormulaValueKind.Error);
		}

		internal bool IsFixed()
		{
			return isFixed;
		}

		internal bool IsEmpty()
		{
			return GetKind() == FormulaValueKind.Empty;
		}

		internal bool IsError()
		{
			return GetKind() == FormulaValueKind.Error;
		}

		internal bool IsNumberValue()
		{
			return GetKind() == FormulaValueKind.Number;
		}

		internal bool IsBool()
		{
			return GetKind() == FormulaValueKind.Logical;
		}

		internal bool IsSimple()
		{
			// Relies on the kind codes for the simple kinds being numbered 4 or below; any kind
			// above that is handled by the default branches that call back into the derived type.
			return (int)GetKind() <= 4;
		}

		internal bool IsTextValue()
		{
			return GetKind() == FormulaValueKind.Text;
		}

		internal void SetFromCode(int code)
		{
			if (CellColumn.IsBooleanCode(code))
			{
				SetValue(CellColumn.ToBoolean(code));
			}
			else
			{
				SetValue(CellColumn.ToValueError(code));
			}
		}

		internal void SetFromCode(ref CalcEngine.CalcContext state, int code)
		{
			if (CellColumn.IsBooleanCode(code))
			{
				SetValue(CellColumn.ToBoolean(code));
			}
			else
			{
				SetError(ref state, CellColumn.ToValueError(code));
			}
		}

		internal bool GetBool()
		{
			return dnn;
		}

		internal void SetValue(bool value)
		{
			dnn = value;
			SetKind(FormulaValueKind.Logical);
		}

		internal double GetNumber()
		{
			return dno;
		}

		internal void SetValue(double value)
		{
			dno = value;
			SetKind(FormulaValueKind.Number);
		}

		internal EscapedNameBuffer GetText()
		{
			return dnp;
		}

		internal FormulaValueKind GetKind()
		{
			return (FormulaValueKind)dnr;
		}

		internal void SetKind(FormulaValueKind kind)
		{
			dnr = (byte)kind;
		}

		internal FormulaValueKind Kind()
		{
			return GetKind();
		}

		internal void CopyFrom(CalcValue other)
		{
			switch (other.Kind())
			{
			case FormulaValueKind.Number:
				SetValue(other.GetNumber());
				break;
			case FormulaValueKind.Logical:
				SetValue(other.GetBool());
				break;
			case FormulaValueKind.Text:
				SetValue(ref other.dnp);
				break;
			case FormulaValueKind.Error:
				SetValue(other.GetErrorCode());
				break;
			default:
				SetEmpty();
				break;
			}
		}

		internal void ApplyTo(ref CalcEngine.CalcContext state)
		{
			if (Kind() == FormulaValueKind.Number)
			{
				state.AddNumber(dno);
				return;
			}
			if (Kind() == FormulaValueKind.Error)
			{
				state.ReportError(GetErrorCode());
			}
			if (state.Values.IsNumericMode())
			{
				if (Kind() == FormulaValueKind.Logical)
				{
					if (GetBool())
					{
						state.AddNumber(1.0);
					}
					else
					{
						state.FlushState();
					}
				}
				else if (Kind() != FormulaValueKind.Empty)
				{
					state.FlushState();
				}
			}
			else if (Kind() == FormulaValueKind.Logical)
			{
				state.AddBool(GetBool());
			}
		}

		internal void AccumulateTo(ref CalcEngine.CalcContext state)
		{
			switch (Kind())
			{
			case FormulaValueKind.Number:
				state.Values.AddNumber(dno);
				break;
			case FormulaValueKind.Text:
				state.Values.CountText(1);
				break;
			case FormulaValueKind.Logical:
				state.Values.CountLogical();
				break;
			case FormulaValueKind.Error:
				state.Values.AddError(ref state, GetErrorCode());
				break;
			}
		}

#if V0_NO_V1_CALLER // V3 copy: no caller in any build file; 콘 (= V0 struct 삋, the array writer of CellColumn.Calculation.cs WriteArray(ref ArrayWriter2)) is declared nowhere
		internal void WriteTo(ref CalcEngine.CalcContext state, ref 콘 target)
		{
			if (Kind() == 匱.쀉)
			{
				target.鳮(dno);
				return;
			}
			if (Kind() == 匱.삾)
			{
				target.鳮(ref state, GetText());
				return;
			}
			// The error is both reported to the state and written to the target.
			if (Kind() == 匱.숨)
			{
				state.삾(큌());
				target.鳮(큌());
				return;
			}
			if (Kind() == 匱.셳)
			{
				// A boolean cannot be written here, so a Value error is reported and the target
				// receives the stored error code, not the boolean.
				state.삾(ValueError.Value);
				target.鳮(큌());
				return;
			}
			if (Kind() == 匱.뽔)
			{
				target.鳮(0.0);
			}
		}
#endif

		internal void ZeroIfEmpty()
		{
			if (IsEmpty())
			{
				SetZero();
			}
		}

		internal bool ValueEquals(CalcValue other)
		{
			if (Kind() != other.Kind())
			{
				return false;
			}
			switch (GetKind())
			{
			case FormulaValueKind.Number:
				if (dno != other.dno)
				{
					return false;
				}
				break;
			case FormulaValueKind.Logical:
				if (dnn != other.dnn)
				{
					// A non-empty text equals another only when the text comparison matches; kinds
					// outside these cases (empty) compare equal once the kinds agree.
					return false;
				}
				break;
			case FormulaValueKind.Text:
				if (!dnp.ContentEquals(ref other.dnp))
				{
					return false;
				}
				break;
			case FormulaValueKind.Error:
				if (GetErrorCode() != other.GetErrorCode())
				{
					return false;
				}
				break;
			}
			return true;
		}

		internal int ComputeHash()
		{
			switch (Kind())
			{
			case FormulaValueKind.Number:
				return HashHelper.Combine((int)GetKind(), ref dno);
			case FormulaValueKind.Logical:
				return HashHelper.Combine((int)GetKind(), dnn ? 1 : 0);
			case FormulaValueKind.Text:
				return HashHelper.Combine((int)GetKind(), dnp.GetHashCode());
			case FormulaValueKind.Error:
				return HashHelper.Combine((int)GetKind(), (int)GetErrorCode());
			default:
				return HashHelper.Combine(0, 7);
			}
		}

		internal int ToInt(ref CalcEngine.CalcContext state)
		{
			return state.TruncateToInt(ToNumber(ref state));
		}

		internal int ToIntInRange(ref CalcEngine.CalcContext state, int minimum, int maximum)
		{
			// The state clamps or converts the number first; a result still outside the range
			// reports a Value error and falls back to the minimum.
			int value = state.TruncateToInt(ToNumber(ref state));
			if (value >= minimum && value <= maximum)
			{
				return value;
			}
			state.ReportError(ValueError.Value);
			return minimum;
		}

		internal int ToIntInRangeOr(ref CalcEngine.CalcContext state, int minimum, int maximum, int defaultValue)
		{
			// An empty value takes the default without any conversion or error.
			if (Kind() == FormulaValueKind.Empty)
			{
				return defaultValue;
			}
			return ToIntInRange(ref state, minimum, maximum);
		}

		internal bool ToBool(ref CalcEngine.CalcContext state)
		{
			// The default branch lets the derived type resolve itself into one of the simple
			// kinds, then the loop re-examines the new kind; it only ends once a simple kind is
			// reached.
			while (true)
			{
				switch (Kind())
				{
				case FormulaValueKind.Logical:
					return dnn;
				case FormulaValueKind.Number:
					return dno != 0.0;
				case FormulaValueKind.Text:
					return state.ParseLogical(ref dnp);
				case FormulaValueKind.Error:
					state.ReportError(GetErrorCode());
					return false;
				case FormulaValueKind.Empty:
					return false;
				default:
					((FormulaResult)(object)this).ResolveToSingleValue(ref state);
					break;
				}
			}
		}

		internal bool ToBoolOr(ref CalcEngine.CalcContext state, bool defaultValue)
		{
			// An empty value takes the default rather than the false that ToBool would give.
			if (Kind() == FormulaValueKind.Empty)
			{
				return defaultValue;
			}
			return ToBool(ref state);
		}

#if V0_NO_V1_CALLER // V3 copy: no caller in any file (by name and argument count); its flag ecr (report #VALUE! for text) is no V1 CalcContext member
		internal void ReadNumber(ref CalcEngine.CalcContext state, ref double value)
		{
			if (Kind() == 匱.쀉)
			{
				value = dno;
				return;
			}
			// Every non-number yields zero; an error passes its own code to the state, other kinds
			// report a Value error only when the state's flag asks for it.
			value = 0.0;
			if (Kind() != 匱.숨)
			{
				if (state.ecr)
				{
					state.삾(ValueError.Value);
				}
			}
			else
			{
				state.삾(큌());
			}
		}
#endif

		internal double ToNumber(ref CalcEngine.CalcContext state)
		{
			while (true)
			{
				switch (Kind())
				{
				case FormulaValueKind.Logical:
					if (!dnn)
					{
						return 0.0;
					}
					return 1.0;
				case FormulaValueKind.Number:
					return dno;
				case FormulaValueKind.Text:
					return state.ParseNumber(ref dnp);
				case FormulaValueKind.Error:
					state.ReportError(GetErrorCode());
					return 0.0;
				case FormulaValueKind.Empty:
					return 0.0;
				default:
					((FormulaResult)(object)this).ResolveToSingleValue(ref state);
					break;
				}
			}
		}

		internal void ToText(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text)
		{
			while (true)
			{
				switch (Kind())
				{
				case FormulaValueKind.Text:
					text.SetText(ref dnp);
					break;
				case FormulaValueKind.Error:
					state.ReportError(GetErrorCode());
					text.Resize(0);
					break;
				case FormulaValueKind.Empty:
				case FormulaValueKind.Number:
				case FormulaValueKind.Logical:
					text.Resize(0);
					FormatTo(ref state, ref text, false);
					break;
				default:
					((FormulaResult)(object)this).ResolveToSingleValue(ref state);
					continue;
				}
				break;
			}
		}

		internal void CopyTo(ref CalcEngine.CalcContext state, CalcValue target)
		{
			while (true)
			{
				switch (Kind())
				{
				case FormulaValueKind.Number:
					target.SetValue(dno);
					break;
				case FormulaValueKind.Logical:
					target.SetValue(GetBool());
					break;
				case FormulaValueKind.Text:
					target.SetValue(ref dnp);
					break;
				case FormulaValueKind.Error:
					target.SetError(ref state, GetErrorCode());
					break;
				case FormulaValueKind.Empty:
					target.SetEmpty();
					break;
				default:
					((FormulaResult)(object)this).ResolveToSingleValue(ref state);
					continue;
				}
				break;
			}
		}

		internal void ConvertToNumber(ref CalcEngine.CalcContext state)
		{
			switch (Kind())
			{
			case FormulaValueKind.Text:
			{
				// Text parsing may report an error into the state; the saved error is restored
				// afterwards so converting in place leaves the state's error as it was.
				ValueError savedError = state.Error;
				SetValue(state.ParseNumber(ref dnp));
				state.ReportError(savedError);
				break;
			}
			case FormulaValueKind.Logical:
				SetValue(dnn ? 1.0 : 0.0);
				break;
			// An NA error is kept as it is; every other error becomes zero.
			case FormulaValueKind.Error:
				if (GetErrorCode() != ValueError.NA)
				{
					SetZero();
				}
				break;
			case FormulaValueKind.Empty:
			case FormulaValueKind.Number:
				break;
			default:
				SetZero();
				break;
			}
		}

		internal void ReadFrom(StyleElementReader reader)
		{
			// The text is read first, then tried in turn as a number, an error and a boolean; only
			// if none matches is it kept as text.
			꼖 data = reader.GetPackage().WorkbookSet;
			reader.ReadElementTextInto(ref data.addressBuffer);
			TextCursor parser = new TextCursor(reader.GetDefaultMode(), data.addressBuffer);
			if (parser.TryParseNumber(ref dno))
			{
				SetKind(FormulaValueKind.Number);
				return;
			}
			ValueError error;
			if (parser.TryParseError(out error))
			{
				SetValue(error);
				return;
			}
			if (parser.TryParseBoolean(out dnn))
			{
				SetKind(FormulaValueKind.Logical);
				return;
			}
			dnp.SetText(ref data.addressBuffer);
			SetKind(FormulaValueKind.Text);
		}

		internal void ReadFrom(BiffRecordStream reader)
		{
			switch (reader.ReadByte())
			{
			// Type tag 1 is a number, 2 text, 4 a boolean and 16 an error; booleans and errors are
			// followed by 7 bytes that are skipped, matching the padding written by WriteTo.
			case 1:
				if (reader.TryReadNumber())
				{
					SetKind(FormulaValueKind.Number);
					dno = reader.DoubleValue;
				}
				else
				{
					// A number the reader rejects is stored as a Num error.
					SetValue(ValueError.Num);
				}
				break;
			case 2:
			{
				int length = reader.ReadUInt16();
				int flags = reader.ReadByte();
				dnp = new EscapedNameBuffer(length);
				reader.ReadStringBody(length, flags, ref dnp);
				SetKind(FormulaValueKind.Text);
				break;
			}
			case 16:
				SetValue(Worksheet.ToValueError((CellErrorCode)reader.ReadByte()));
				reader.Skip(7);
				break;
			case 4:
				SetValue(reader.ReadByte() != 0);
				reader.Skip(7);
				break;
			default:
				reader.OnCorruptData();
				break;
			}
		}

		internal void ReadNumberFrom(BiffRecordStream reader, int code)
		{
			SetKind(FormulaValueKind.Number);
			// The kind is set to number first, so it stays a number unless the read fails and
			// SetValue replaces it with a Num error.
			if (reader.TryPeekNumber(code))
			{
				dno = reader.DoubleValue;
			}
			else
			{
				SetValue(ValueError.Num);
			}
		}

		internal void SetEmpty()
		{
			SetKind(FormulaValueKind.Empty);
		}

		internal void SetEmptyText()
		{
			SetKind(FormulaValueKind.Text);
			dnp.Resize(0);
		}

		internal void SetErrorFrom(ref CalcEngine.CalcContext state)
		{
			SetErrorCode(state.Error);
			SetKind(FormulaValueKind.Error);
		}

		internal void SetError(ref CalcEngine.CalcContext state, ValueError error)
		{
			SetErrorCode(error);
			state.ReportError(error);
			SetKind(FormulaValueKind.Error);
		}

		/// <summary>
		/// Stores the value as a formula cell's result: V1's guard setters write the cell's value
		/// slot (the double beside the guard in its column), so the slot is passed with the guard.
		/// </summary>
		internal void StoreTo(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double value)
		{
			switch (Kind())
			{
			case FormulaValueKind.Number:
				cell.SetNumber(ref state, ref value, dno);
				break;
			case FormulaValueKind.Logical:
				cell.SetLogical(state.Engine, ref value, GetBool());
				break;
			case FormulaValueKind.Text:
				cell.SetText(state.Engine, ref dnp, ref value);
				break;
			case FormulaValueKind.Error:
				cell.SetError(state.Engine, ref value, GetErrorCode());
				break;
			default:
				cell.ClearToNone(state.Engine, ref value);
				break;
			}
		}

		internal void MarkNumber()
		{
			SetKind(FormulaValueKind.Number);
		}

		internal void MarkText()
		{
			SetKind(FormulaValueKind.Text);
		}

		internal void SetValue(ref EscapedNameBuffer text)
		{
			dnp.SetText(ref text);
			SetKind(FormulaValueKind.Text);
		}

		internal void SetValue(string text)
		{
			// Empty strings become empty text, not an empty value; text over 32767 characters
			// becomes a Value error.
			if (text.Length == 0)
			{
				SetEmptyText();
			}
			else if (text.Length <= 32767)
			{
				MarkText();
				dnp.SetText(text);
			}
			else
			{
				SetValue(ValueError.Value);
			}
		}

		internal object ToObject()
		{
			switch (Kind())
			{
			case FormulaValueKind.Number:
				return dno;
			case FormulaValueKind.Logical:
				return dnn;
			case FormulaValueKind.Text:
				return dnp.ToString();
			// Empty values fall into this branch too and return the stored error code.
			default:
				return GetErrorCode();
			}
		}

		internal bool TrySetObject(object value)
		{
			// Only these four exact types are accepted; any other object, including other numeric
			// types, returns false and leaves the value unchanged.
			if (value is double num)
			{
				SetValue(num);
				return true;
			}
			if (value is string)
			{
				SetValue(value.ToString());
				return true;
			}
			if (value is bool)
			{
				SetValue((bool)value);
				return true;
			}
			if (value is ValueError)
			{
				SetValue((ValueError)value);
				return true;
			}
			return false;
		}

		internal void SetValueChecked(double value)
		{
			SetKind(FormulaValueKind.Number);
			double num = Math.Abs(value);
			// Magnitudes above the largest finite double (infinity) and NaN fail this test and
			// become a Num error; nonzero values below the smallest normal double are flushed to
			// zero, so 1e-310 is stored as 0.
			if (num <= 1.7976931348623157E+308)
			{
				if (num < 2.2250738585072014E-308)
				{
					dno = 0.0;
				}
				else
				{
					dno = value;
				}
			}
			else
			{
				SetValue(ValueError.Num);
			}
		}

		/// <summary>
		/// Same range rule as SetValueChecked, but applied to the stored number and with the Num
		/// error also reported to the state.
		/// </summary>
		internal void Normalize(ref CalcEngine.CalcContext state)
		{
			SetKind(FormulaValueKind.Number);
			double num = Math.Abs(dno);
			if (num <= 1.7976931348623157E+308)
			{
				if (num < 2.2250738585072014E-308)
				{
					dno = 0.0;
				}
			}
			else
			{
				SetError(ref state, ValueError.Num);
			}
		}

		internal void SetNumber(ref CalcEngine.CalcContext state, double value)
		{
			dno = value;
			Normalize(ref state);
		}

		internal void SetValue(ref CalcEngine.CalcContext state, ref double value)
		{
			dno = value;
			Normalize(ref state);
		}

		internal void SetZero()
		{
			dno = 0.0;
			SetKind(FormulaValueKind.Number);
		}

		internal void Accumulate(ref CalcEngine.CalcContext state)
		{
			if (Kind() == FormulaValueKind.Number)
			{
				state.Results.Add(dno);
			}
			else if (Kind() == FormulaValueKind.Error)
			{
				state.ReportError(GetErrorCode());
			}
		}

		internal void Parse(ref CalcEngine.CalcContext state, ConvertFlags flags)
		{
			Parse(state.DefaultContext, state.IsDate1904, flags, state.DateDayCount());
		}

		internal void Parse(WorkbookCulture format, bool option, ConvertFlags flags, int position = -1)
		{
			// The whole text is tried as a number first; only when that fails is it parsed again
			// from the start under the flags.
			TextCursor parser = new TextCursor(format, dnp);
			parser.SkipSpaces();
			if (parser.ParseNumber(ref dno, false, false) != TextCursor.NumberFlags.Invalid && parser.IsAtEndAfterSpaces())
			{
				SetKind(FormulaValueKind.Number);
				return;
			}
			int consumed = 0;
			parser.Position = 0;
			if ((flags & ConvertFlags.SkipLeading) != 0)
			{
				parser.SkipSpaces();
			}
			if ((flags & ConvertFlags.Number) != 0 && parser.TryParseDateTime(ref dno, ref consumed, option, position, false))
			{
				SetKind(FormulaValueKind.Number);
			}
			else if ((flags & ConvertFlags.Bool) != 0 && parser.TryParseBoolean(out dnn))
			{
				// A boolean or error match only changes the kind when the parser reports that
				// nothing remains; otherwise the value stays text, though the error code is
				// already overwritten.
				if (parser.IsAtEndAfterSpaces())
				{
					SetKind(FormulaValueKind.Logical);
				}
			}
			else
			{
				ValueError error;
				if ((flags & ConvertFlags.Error) != 0 && parser.TryParseError(out error))
				{
					SetErrorCode(error);
					if (parser.IsAtEndAfterSpaces())
					{
						SetKind(FormulaValueKind.Error);
					}
				}
			}
		}

		internal void FormatTo(ref CalcEngine.CalcContext state, ref EscapedNameBuffer text, bool shareText)
		{
			FormatTo(state.DefaultContext, ref text, shareText);
		}

		internal void FormatTo(WorkbookCulture format, ref EscapedNameBuffer text, bool shareText)
		{
			switch (Kind())
			{
			case FormulaValueKind.Number:
				// Numbers are formatted with 15 significant digits.
				text.AppendDouble(dno, 15, format);
				break;
			case FormulaValueKind.Logical:
				text.SetText(format.LogicalText(GetBool()));
				break;
			case FormulaValueKind.Text:
				// With shareText the existing text is reused; otherwise it is copied.
				if (shareText)
				{
					// The buffer is a struct over a character array: sharing takes the same array.
					text = dnp;
				}
				else
				{
					text.SetText(ref dnp);
				}
				break;
			case FormulaValueKind.Error:
				text.SetText(format.ErrorText(GetErrorCode()));
				break;
			}
		}

		internal void WriteTo(ref FormulaTokens.TokenWriter writer)
		{
			switch (Kind())
			{
			case FormulaValueKind.Number:
				writer.WriteByte(1);
				writer.WriteDouble(ref dno);
				break;
			case FormulaValueKind.Logical:
				writer.WriteByte(4);
				writer.WriteByte(GetBool() ? 1 : 0);
				writer.WriteZeros(7);
				break;
			case FormulaValueKind.Text:
				writer.WriteByte(2);
				writer.WriteString(ref dnp, false);
				break;
			// Every kind not listed, including empty, is written as an error record using the
			// stored error code.
			default:
				writer.WriteByte(16);
				writer.WriteByte((int)Worksheet.ToErrorCode(GetErrorCode()));
				writer.WriteZeros(7);
				break;
			}
		}

		internal ValueError GetErrorCode()
		{
			return (ValueError)dnq;
		}

		internal void SetErrorCode(ValueError error)
		{
			dnq = (byte)error;
		}
	}

	/// <summary>
	/// Holds one formula of a rule, validation or condition value: the formula it holds keeps a
	/// use (啋) until another one takes its place.
	/// </summary>
	internal sealed class FormulaSlot
	{
		private Formula2 formula;

		internal Formula2 GetFormula()
		{
			return formula;
		}

		/// <summary>
		/// Taking a new formula adds a use to it before the old one is released, so holding the
		/// same formula again keeps it alive.
		/// </summary>
		internal void SetFormula(CalcEngine engine, Formula2 value)
		{
			if (!ReferenceEquals(formula, value))
			{
				if (value != null)
				{
					value.AddUse();
				}
				if (formula != null)
				{
					formula.ReleaseUse(engine);
				}
				formula = value;
			}
		}

		/// <summary>Lets go of the held formula (its use is released), as holding null does.</summary>
		internal void Release(꼖 workbookSet)
		{
			SetFormula(workbookSet.calcEngine, null);
		}
	}

	internal abstract partial class Formula2 : IdentityBase, IBaseEquatable<Formula2>
	{
		protected NodeFlags options;

		private readonly byte childCount;

		private uint visitCount;

		private byte reserved;

		/// <summary>The token code of the node (턁).</summary>
		private FormulaTokens.FormulaTokenCode code;

		public abstract bool BaseEquals(Formula2 other);

		internal abstract void Calc(ref CalcEngine.CalcContext state, FormulaResult target);

		internal abstract Formula2 Clone(FormulaAdjuster context);

		/// <summary>Binds the node again to the engine's names and sheets (readable Rebind); callers first ask 흞.</summary>
		internal abstract void Rebind(CalcEngine owner);

		internal Formula2(FormulaTokens.FormulaTokenCode code, NodeFlags flags, int children)
		{
			this.code = code;
			if (IsLowerCaseCode(code))
			{
				flags |= NodeFlags.종;
			}
			options = flags;
			childCount = (byte)children;
		}

		/// <summary>
		/// The hash comes from the node code alone, so nodes that differ only in their children can
		/// share a hash.
		/// </summary>
		public override int GetHashCode()
		{
			return (int)code;
		}

		/// <summary>
		/// Inherited flags are filtered differently depending on whether this node's own flags
		/// carry the one bit tested here.
		/// </summary>
		internal Formula2(FormulaTokens.FormulaTokenCode code, NodeFlags flags, NodeFlags inheritedFlags, int children)
		{
			this.code = code;
			if (IsLowerCaseCode(code))
			{
				flags |= NodeFlags.종;
			}
			if ((flags & NodeFlags.쑇) != 0)
			{
				flags |= inheritedFlags & NodeFlags.숨;
			}
			else
			{
				flags |= inheritedFlags & NodeFlags.쳃;
			}
			options = flags;
			childCount = (byte)children;
		}

		internal virtual Formula2 GetChild(int index)
		{
			return null;
		}

		internal virtual void SetChild(int index, Formula2 child)
		{
		}

		internal int ChildCount()
		{
			return childCount;
		}

		internal virtual GridRect GetRange()
		{
			return default(GridRect);
		}

		internal virtual void SetRange(GridRect range)
		{
		}

		internal NodeFlags GetFlags()
		{
			return options;
		}

		internal bool HasLowerCaseFlag()
		{
			return (GetFlags() & NodeFlags.종) != 0;
		}

		internal bool IsMarked()
		{
			return (GetFlags() & NodeFlags.셳) != 0;
		}

		internal bool IsDynamic()
		{
			return (GetFlags() & (NodeFlags.쀉 | NodeFlags.삾 | NodeFlags.셳)) != 0;
		}

		/// <summary>
		/// True when this node, or any node below it, has this type and more than one child.
		/// </summary>
		internal bool HasMultiArgument()
		{
			byte count = childCount;
			if (count > 1 && this is VariableArgumentFunction)
			{
				return true;
			}
			for (int i = 0; i < count; i++)
			{
				if (GetChild(i).HasMultiArgument())
				{
					return true;
				}
			}
			return false;
		}

		internal bool HasCompoundArgument()
		{
			byte count = childCount;
			if (count > 1 && (this is VariableArgumentFunction || (count > 2 && this is FixedArgumentFunction)))
			{
				return true;
			}
			for (int i = 0; i < count; i++)
			{
				if (GetChild(i).HasCompoundArgument())
				{
					return true;
				}
			}
			return false;
		}

		internal bool IsSimpleChain()
		{
			if (!IsDynamic())
			{
				return false;
			}
			// Under this option only chains through a two-child node or a single-child wrapper are
			// followed; any other shape ends the chain as not simple.
			if ((GetFlags() & (NodeFlags)16384) != 0)
			{
				if (ChildCount() == 2 && this is BinaryNode)
				{
					return GetChild(0).IsSimpleChain() && GetChild(1).IsSimpleChain();
				}
				if (ChildCount() == 1 && (this is UnaryNode || this is ParenNode))
				{
					return GetChild(0).IsSimpleChain();
				}
				return false;
			}
			if (ChildCount() == 0)
			{
				return true;
			}
			return GetChild(0).IsSimpleChain();
		}

		/// <summary>
		/// Whether the formula reads differently at each place it stands: it holds a relative
		/// reference (V1 퉫; the readable validation copy's HasRelativeReferences). References answer
		/// for themselves, other nodes through their children.
		/// </summary>
		internal virtual bool HasRelativeReferences()
		{
			for (int i = 0; i < ChildCount(); i++)
			{
				if (GetChild(i).HasRelativeReferences())
				{
					return true;
				}
			}
			return false;
		}

		internal bool DependsOnContext()
		{
			if ((GetFlags() & (NodeFlags.삾 | NodeFlags.셳 | NodeFlags.줺)) != 0)
			{
				return true;
			}
			if (IsComposite())
			{
				// V3 let two node kinds answer for themselves here (畋.ꆙ(), 呝.ꍷ(); no V1 type is
				// known for either): their children are asked like any other node's (guess).
				for (int i = 0; i < ChildCount(); i++)
				{
					if (GetChild(i).DependsOnContext())
					{
						return true;
					}
				}
			}
			return false;
		}

		internal virtual bool TryGetRange(Worksheet sheet, ref GridRect range)
		{
			return false;
		}

		internal bool CanContain()
		{
			return (options & NodeFlags.쭙) != 0;
		}

		internal bool IsComposite()
		{
			return (options & NodeFlags.쀉) != 0;
		}

		internal FormulaTokens.FormulaTokenCode GetCode()
		{
			return code;
		}

		internal bool IsLowerCase()
		{
			// Unary and wrapper nodes are looked through to their only child, so the answer comes
			// from the first node that is neither.
			if (!(this is UnaryNode) && !(this is ParenNode))
			{
				return IsLowerCaseCode(GetCode());
			}
			return GetChild(0).IsLowerCase();
		}

		internal bool IsLetter()
		{
			if (!(this is UnaryNode) && !(this is ParenNode))
			{
				return IsLetterCode(GetCode());
			}
			return GetChild(0).IsLetter();
		}

		internal static bool HasState(NodeState state)
		{
			return state != 0;
		}

		internal virtual NodeState GetState()
		{
			return 0;
		}

		internal bool HasPrimaryState()
		{
			return (GetState() & NodeState.뽔) != 0;
		}

		internal bool UsesArrays()
		{
			// V3 tested its own flag layout (鷝); in V1 a node is taken as an array unless its
			// result is taken whole (NodeFlags.쟐), as GetEvalResult reads the same flag (guess).
			return (GetFlags() & NodeFlags.쟐) == 0;
		}

#if V0_NO_V1_CALLER // V3 copy: no caller in any file (by name and argument count); V3's token test is no V1 member
		internal bool AcceptsRanges()
		{
			return 鳮(GetFlags());
		}
#endif

		internal bool IsAlwaysIncluded()
		{
			// Nodes that are not range nodes are always included, so Contains returns true without
			// checking the position.
			return (GetFlags() & NodeFlags.숨) != 0 || !IsRangeCode();
		}

		internal bool Contains(int row, int column)
		{
			bool result = IsAlwaysIncluded();
			if (!result)
			{
				result = ContainsCore(row, column);
			}
			return result;
		}

		internal static qw GetEvalResult(NodeFlags flags)
		{
			if ((flags & NodeFlags.쟐) != 0)
			{
				return qw.Prepared;
			}
			return qw.쀉 | qw.삾;
		}

		internal virtual qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode context, bool force = false)
		{
			// V3 answered 쀉 | 삾 for an array node (UsesArrays) before the line below; both answers
			// are now the same, and the operands are checked for either.
			// V3 told the state here (state.ꊈ(), no V1 member holds it; guess: nothing to record,
			// a node with no dependency check of its own lets the chain go on, as CheckChain's 쀉 | 삾)
			// when its operands do: each operand is checked (a reference asks its sheet's chains,
			// Worksheet.AdvanceChains), and any operand that diverts the link diverts it, as the
			// operator and function copies (Formula.BetaToColumnFunctions.cs, IndexFunction) combine theirs with &.
			qw result = qw.쀉 | qw.삾;
			for (int i = 0; i < ChildCount(); i++)
			{
				result &= GetChild(i).Prepare(ref state, index, context, false);
			}
			return result;
		}

		protected virtual bool ContainsCore(int row, int column)
		{
			for (int i = 0; i < ChildCount(); i++)
			{
				if (GetChild(i).CanContain() && GetChild(i).ContainsCore(row, column))
				{
					return true;
				}
			}
			return false;
		}

		internal bool IsOperatorNode()
		{
			if (!(this is UnaryNode) && !(this is ParenNode))
			{
				// Operator and constant tokens have codes below 32 (V3 黌).
				return IsLowRangeCode(GetCode());
			}
			return GetChild(0).IsOperatorNode();
		}

		internal bool HasSecondaryState()
		{
			return (GetState() & NodeState.쀉) != 0;
		}

#if V0_NO_V1_CALLER // V3 copy: no caller in any file (by name and argument count); V3's token test is no V1 member
		internal bool IsArrayCode()
		{
			return 鷝(턁());
		}
#endif

		/// <summary>
		/// A cell or area reference token of any class (V3 鳮(code); guess: the tokens whose node
		/// tests positions, see IsAlwaysIncluded).
		/// </summary>
		internal bool IsRangeCode()
		{
			switch (NormalizeCharCode(GetCode()))
			{
			case FormulaTokens.FormulaTokenCode.Ref:
			case FormulaTokens.FormulaTokenCode.Area:
			case FormulaTokens.FormulaTokenCode.ᰆ:
			case FormulaTokens.FormulaTokenCode.AreaN:
			case FormulaTokens.FormulaTokenCode.ᾏ:
			case FormulaTokens.FormulaTokenCode.Area3d:
				return true;
			}
			return false;
		}

		internal bool IsVolatile()
		{
			if ((options & (NodeFlags.쀉 | NodeFlags.삾 | NodeFlags.셳 | NodeFlags.쪤)) != 0)
			{
				return true;
			}
			Formula2 node = this;
			while (true)
			{
				FormulaTokens.FormulaTokenCode code = NormalizeCharCode(node.code);
				if (code == FormulaTokens.FormulaTokenCode.Func)
				{
					// V3 asked the function node (죏()); V1's volatile functions carry
					// NodeFlags.삾 (VolatileFunction), tested above, so a function is not volatile here.
					return false;
				}
				int value = (int)code;
				// These node codes make the chain volatile even when no option flag is set.
				if (value == 42 || value == 43 || value == 60 || value == 61)
				{
					return true;
				}
				if (!(node is UnaryNode) && !(node is ParenNode))
				{
					break;
				}
				node = node.GetChild(0);
			}
			return false;
		}

		internal bool IsSpecial()
		{
			return (GetFlags() & NodeFlags.줺) != 0;
		}

		internal Formula2 GetOperand()
		{
			switch (GetCode())
			{
			case FormulaTokens.FormulaTokenCode.Tbl:
				return null;
			case FormulaTokens.FormulaTokenCode.Exp:
				return GetChild(0);
			default:
				if (this is SingleValueNode)
				{
					return GetChild(0);
				}
				return this;
			}
		}

		internal uint VisitCount()
		{
			return visitCount;
		}

		internal FormulaTokens.FormulaTokenCode GetCategory()
		{
			// Keeps only bits 5 and 6 of the node code, so the category is one of 0, 32, 64 or 96:
			// the operand class bits of a token code (0x20 reference, 0x40 value, 0x60 array), which
			// callers (Formula.ExternSheetEntry.cs) put back on another code such as 43 (a #REF! reference).
			return (FormulaTokens.FormulaTokenCode)((int)GetCode() & 96);
		}

		internal virtual void AddUse()
		{
			// Children are visited only on the first visit, so a shared subtree is walked once
			// while its count still records every visit.
			if (visitCount++ == 0)
			{
				for (int i = 0; i < ChildCount(); i++)
				{
					GetChild(i).AddUse();
				}
			}
		}

		/// <summary>
		/// Releases a use that 啋 added: the last one releases the children and drops the node from
		/// the engine's shared nodes (CalcEngine.Intern).
		/// </summary>
		internal virtual void ReleaseUse(CalcEngine owner)
		{
			if (--visitCount == 0)
			{
				for (int i = 0; i < ChildCount(); i++)
				{
					GetChild(i).ReleaseUse(owner);
				}
				owner.RemoveDirtyCell(this);
			}
		}

		internal void Refresh()
		{
			if (ChildCount() == 0)
			{
				// V3 refreshed one leaf kind here (樗.ꆙ(); no V1 type is known for it): a leaf has
				// nothing to refresh in V1 (guess).
				return;
			}
			for (int i = 0; i < childCount; i++)
			{
				// Only children that carry the mark are refreshed; unmarked subtrees are skipped
				// completely.
				if (GetChild(i).IsMarked())
				{
					GetChild(i).Refresh();
				}
			}
		}

		internal virtual void AddBool(ref CalcEngine.CalcContext state, bool value)
		{
		}

		internal virtual void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
		}

		internal virtual void ArrayValue(ref CalcEngine.CalcContext state, double[] values, int start, int count)
		{
			for (int i = 0; i < count; i++)
			{
				PostProcess(ref state, values[start + i]);
			}
		}

		internal virtual void ArrayValue(ref CalcEngine.CalcContext state, Worksheet.ArrayGuard[] values, int start, int count)
		{
			// V3's guards held their numbers (궼()); V1's ArrayGuard holds none (the column keeps the
			// numbers in its double[] slots, handed over through ArrayValue(double[])), as
			// StatsContext.AddValues(ArrayGuard[]) says too.
			if (count > 0)
			{
				throw new System.NotSupportedException("ArrayGuard[] values carry no numbers in V1; pass the column's double[] slots.");
			}
		}

		internal virtual void PostProcess(ref CalcEngine.CalcContext state)
		{
		}

		internal virtual void Complete(ref CalcEngine.CalcContext state)
		{
			PostProcess(ref state);
		}

		internal virtual void EvaluateInto(ref CalcEngine.CalcContext state, FormulaResult target, CalcValue result)
		{
			FormulaResult current = state.ActiveSegment;
			// When the target is already the current one, evaluation goes straight into the result
			// without pushing a new one.
			if ((object)target == (object)current)
			{
				CalcFromStack(ref state, state.SegmentIndex, result);
				return;
			}
			// A new one is pushed and filled from the target; it must be popped after evaluation
			// whichever branch runs.
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			value.SetOperator(ref state, target, true);
			if ((object)result != (object)current)
			{
				CalcFromStack(ref state, state.SegmentIndex, result);
			}
			else
			{
				CalcFromStack(ref state, state.SegmentIndex, value);
				value.CopyTo(ref state, result);
			}
			state.PopSlot();
		}
	}
}
