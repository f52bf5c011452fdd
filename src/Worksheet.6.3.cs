/*
 * Extends the nested CellValue2 struct of Worksheet with three groups of operations. The first
 * splits, trims and moves entries in the slot array returned by book.쵺(), where each slot carries
 * the bounds duh and dui and a sheet in dtu. TrimStart, TrimEnd, IsolateIndex and DuplicateRange
 * get a new slot from book.erw.鷝() and divide the range between it and the current slot. The
 * second group reads the cell's kind from 렁() and turns it into numbers, text, booleans, hashes,
 * comparison codes or writes on an evaluation context. Most of those call 낉(ref context) first,
 * while the Unresolved, Direct, Raw and Loose twins skip that call. The third group copies cells
 * between sheets through CopyCell and CopyCellRecord.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet
{
	internal partial struct CellValue2
	{
		/// <summary>
		/// Calls TrimStart only when ꍷ(index) on the current slot is false, and drops the slot
		/// index that TrimStart returns.
		/// </summary>
		internal void EnsureStartsAt(sg_뎗 book, int index)
		{
			if (!book.쵺()[GetIndex()].ꍷ(index))
				TrimStart(book, index);
		}
		/// <summary>
		/// When 곍() on the current slot is false, a fresh slot is handed the bounds index..index,
		/// and the current slot and this cell are then updated through 鳮. The result is read from
		/// GetIndex() again, not taken from the saved current, so it reflects whatever index the
		/// cell holds after those calls.
		/// </summary>
		internal int IsolateIndex(sg_뎗 book, int index)
		{
			int current = GetIndex();
			if (!book.쵺()[current].곍())
			{
				int state = book.erw.鷝();
				sg_徑.CellSlot[] states = book.쵺();

				states[state].鳮(ref states[current], state, index, index);
				states[current].鳮(current, index);

				// The array is read again after the slot calls so that the final call works on the
				// array as it stands after the changes.
				states = book.쵺();
				this.鳮(states, state, current, false, false);
			}
			return GetIndex();
		}
		/// <summary>
		/// Splits the current slot so that some slot begins exactly at index, and returns that
		/// slot. If duh already equals index, nothing changes.
		/// </summary>
		internal int TrimStart(sg_뎗 book, int index)
		{
			int current = GetIndex();
			sg_徑.CellSlot[] states = book.쵺();
			if (states[current].duh != index)
			{
				// A slot is allocated before the split, and the array is read again so that the
				// writes below go to the array as it stands after the allocation.
				int state = book.erw.鷝();
				states = book.쵺();
				// The new slot takes the shorter side. With duh=10, dui=20 and index=16, 6 >= 4,
				// so the new slot is given 16..20 and is returned. With index=12, 2 < 8, so the
				// new slot is given 10..11, duh of the current slot becomes 12, and current is
				// returned.
				if (index - states[current].duh >= states[current].dui - index)
				{
					states[state].鳮(ref states[current], state, index, states[current].dui);
					states[current].ꤑ(index - 1);

					// The owner from ꨀ() is told about both slots only when one exists. The two
					// branches call different members on it (鳮 or 鷝), matching which slot holds
					// the front part.
					if (states[current].ꨀ() != null)
						states[current].ꨀ().鳮(state, current, false, false);

					return state;
				}
				else
				{
					states[state].鳮(ref states[current], state, states[current].duh, index - 1);
					states[current].duh = index;

					if (states[current].ꨀ() != null)
						states[current].ꨀ().鷝(state, current, false, false);

					return current;
				}
			}
			return GetIndex();
		}
		/// <summary>
		/// Mirrors TrimStart for the end of the range: it returns the slot whose range ends at
		/// index, or GetIndex() when dui already equals index.
		/// </summary>
		internal int TrimEnd(sg_뎗 book, int index)
		{
			int current = GetIndex();
			sg_徑.CellSlot[] states = book.쵺();
			if (states[current].dui != (index))
			{
				int state;
				// With duh=10 and dui=20: for index=14, 5 >= 5, so the new slot is given 15..20
				// and current, which is passed 14, is returned. For index=12, 3 < 7, so the new
				// slot is given 10..12, duh of the current slot becomes 13, and the new slot is
				// returned.
				if ((index) + 1 - states[current].duh >= states[current].dui - ((index) + 1))
				{
					state = book.erw.鷝();
					states = book.쵺();
					states[state].鳮(ref states[current], state, (index) + 1, states[current].dui);
					states[current].ꤑ(index);
					if (states[current].ꨀ() != null)
						states[current].ꨀ().鳮(state, current, false, false);

					return current;
				}
				else
				{
					state = book.erw.鷝();
					states = book.쵺();
					states[state].鳮(ref states[current], state, states[current].duh, index);
					states[current].duh = (index) + 1;
					if (states[current].ꨀ() != null)
						states[current].ꨀ().鷝(state, current, false, false);

					return state;
				}
			}
			return GetIndex();
		}
		internal bool IsEmpty() { return 렁() == CellKind.鳮; }
		internal bool IsNumeric() { return 렁() == CellKind.鷝; }
		internal bool HasSpan(sg_뎗 book) { return book.쵺()[GetIndex()].곍(); }
		internal bool IsRepeated() { return (Flags() & CellFlags.龻) != 0; }
		/// <summary>
		/// True when either flag on the owner from GetOwner is set, or when 셗() holds on ꂪ(book).
		/// </summary>
		internal bool IsLocked(sg_뎗 book) 
		{
			sg_鴯 formula = GetOwner(book);
			return formula.ꤑ() || formula.ꍷ() || ꂪ(book).셗();  
		}
		internal bool IsSet() { return 黌(); }
		internal void SetBoolean(sg_뎗 book, bool value)
		{
			this.鳮(book, CellKind.龻);
			this.鳮(value);
		}
		internal int IntValue() { return (int)NumericValue; }
		internal bool ContainsIndex(sg_뎗 book, int index) { return book.쵺()[GetIndex()].鳮(index); }
		/// <summary>
		/// Like ContainsIndex, but also true whenever 룰() holds, even if the slot does not contain
		/// index.
		/// </summary>
		internal bool IsInRange(sg_뎗 book, int index) { return book.쵺()[GetIndex()].鳮(index) || 룰(); }
		/// <summary>
		/// Writes a computed result into the cell only when the cell's slot contains index. Either
		/// way, result.옂() runs at the end.
		/// </summary>
		internal void StoreResult(sg_뎗 book, sg_啌.NumberResult result, int index)
		{
			if (ContainsIndex(book, index))
			{
				switch (result.쌵())
				{
					case sg_啌.觕.鷝:
						double dValue = result.NumberValue;
						// A zero number is stored as the empty kind, which reads as the number 0.
						if (dValue != 0)
						{
							// A nonzero number sets kindCode to 1 directly, next to the value.
							kindCode = 1;
							NumericValue = dValue;
						}
						else
						{
							this.鳮(book, CellKind.鳮);
							NumericValue = 0;
						}
						break;
					// Booleans, text and the fourth result type each go through their own setter.
					// Result types that are not listed leave the cell as it is.
					case sg_啌.觕.龻: SetBoolean(book, result.뽹()); break;
					case sg_啌.觕.黌: 鳮(곍(book), ref result.TextValue); break;
					case sg_啌.觕.ꂪ: 鳮(book, result.렁()); break;
				}

				// After any store, the owner's flag is set through 鷝(true), but only if ꑦ()
				// reports it as not yet set.
				sg_鴯 owner = GetOwner(book);
				if (!owner.ꑦ())
					owner.鷝(true);
			}
			result.옂();
		}
		internal double GetNumber() { return NumericValue; }
		internal bool IsMarked() { return (Flags() & CellFlags.黌) != 0; }
		internal void SetMarked(bool value)
		{
			if (value)
				this.鳮(Flags() | CellFlags.黌);
			else
				this.鳮(Flags() & ~CellFlags.黌);
		}
		internal sg_鴯 GetOwner(sg_뎗 book) { return book.쵺()[itemIndex].ꨀ(); }
		internal CellKind ValueKind() { return 렁(); }
		#region GetText methods
		/// <summary>
		/// Writes '=' and the formatted formula into text after clearing it. A leading '{' is
		/// written only when 룰() holds on ꂪ(book).
		/// </summary>
		internal void FormatFormula(sg_뎗 book, ref sg_煎.EvalState context, int index, ref sg_ꝴ text, ReferenceStyle style, bool arrayBraces)
		{
			text.ꆙ(0);
			if (arrayBraces)
			{
				if (ꂪ(book).룰())
					text.ꂪ('{');
				else
					arrayBraces = false;
			}
			text.龻('=');
			book.erv.鳮(ref context, new sg_徑.CellRecordPointer(GetCellData(book), index), ꂪ(book), style, ref text);
			if (arrayBraces)
				text.龻('}');
		}
		#endregion
		#region Get*Value* methods

		/// <summary>
		/// Hashes the cell by kind. The empty kind and the blank-text kind Kind5 both hash to 0. An
		/// error is reported to the context before its hash is taken.
		/// </summary>
		internal int GetValueHash(ref sg_煎.EvalState context)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = sg_啌.蟷.鳮(ref NumericValue); break;
				case CellKind.鳮: result = 0; break;
				case CellKind.黌: result = sg_啌.蟷.鳮(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result = 0; break;
				case CellKind.龻: result = sg_啌.蟷.鳮(IsSet()); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = sg_啌.蟷.鳮(GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Returns fixed codes: -2 for empty and numeric kinds, -1 for text kinds, and 1 for errors
		/// after the error is reported. A boolean yields IntValue(), minus one when adjust is set,
		/// so a stored 1 with adjust gives 0.
		/// </summary>
		internal int CompareToBoolean(ref sg_煎.EvalState context, bool adjust)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鳮:
				case CellKind.鷝:
					result = -2; break;
				case CellKind.黌:
				case CellKind.Kind5:
					result = -1; break;
				case CellKind.龻:
					result = IntValue() - (adjust ? 1 : 0); break;
				case CellKind.Kind4:
					context.鳮(GetErrorValue());
					result = 1; break;
			}
			return result;
		}
		/// <summary>
		/// Compares the cell with value. The empty kind compares as 0, so value=5 gives -1 and
		/// value=-3 gives 1. Non-numeric kinds get the fixed codes 1 for text, 2 for boolean and 3
		/// for error.
		/// </summary>
		internal int CompareToNumber(ref sg_煎.EvalState context, ref double value)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = MathFunctions.鳮(ref NumericValue, ref value); break;
				case CellKind.鳮: result = 0 < value ? -1 : 0 > value ? 1 : 0; break;
				case CellKind.黌:
				case CellKind.Kind5: result = 1; break;
				case CellKind.龻: result = 2; break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = 3; break;
			}
			return result;
		}
		/// <summary>
		/// Same codes as CompareToNumber, but 낉 is not called first, and numbers are compared
		/// through MathFunctions.鷝 instead of MathFunctions.鳮.
		/// </summary>
		internal int CompareToNumberUnresolved(ref sg_煎.EvalState context, ref double value)
		{
			int result = 0;
			switch (렁())
			{
				case CellKind.鷝: result = MathFunctions.鷝(ref NumericValue, ref value); break;
				case CellKind.鳮: result = 0 < value ? -1 : 0 > value ? 1 : 0; break;
				case CellKind.黌:
				case CellKind.Kind5: result = 1; break;
				case CellKind.龻: result = 2; break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = 3; break;
			}
			return result;
		}
		/// <summary>
		/// Empty and numeric kinds give -1, booleans give 1 and errors give 2. Text kinds are
		/// compared against text, with Kind5 compared as sg_ꝴ.emq.
		/// </summary>
		internal int CompareToText(ref sg_煎.EvalState context, ref sg_ꝴ text)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鳮:
				case CellKind.鷝: result = -1; break;
				case CellKind.黌: result = context.맟().黌(ref 鷝(context.ecd)[鷝()], ref text); break;
				case CellKind.Kind5: result = sg_ꝴ.emq.ꂪ(ref text); break;
				case CellKind.龻: result = 1; break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = 2; break;
			}
			return result;
		}
		/// <summary>
		/// Each branch negates the call made on the argument's side, which flips the sign of that
		/// result. An error gives -1 after it is reported.
		/// </summary>
		internal int CompareToArgument(ref sg_煎.EvalState context, sg_啌.ArgumentInfo argument)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result =   -argument.攫(ref context, ref NumericValue); break;
				case CellKind.鳮: result =  -argument.昚(ref context); break;
				case CellKind.黌: result =  -argument.殴(ref context, ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result =   -argument.鳮(ref context, sg_ꝴ.emq); break;
				case CellKind.龻: result =    -argument.櫅(ref context, IsSet()); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = -1; break;
			}
			return result;
		}
		/// <summary>
		/// Each kind is passed to the matching overload on value, and the sign is flipped. Errors
		/// are both reported to the context and compared.
		/// </summary>
		internal int CompareToValue(ref sg_煎.EvalState context, sg_啌.蟷 value)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = -value.鳮(ref context, ref NumericValue); break;
				case CellKind.鳮: result = -value.龻(ref context); break;
				case CellKind.黌: result = -value.鳮(ref context, ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result = -value.鳮(ref context, sg_ꝴ.emq); break;
				case CellKind.龻: result = -value.鳮(ref context, IsSet()); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = -value.鳮(ref context, GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Differs from CompareToValue only in the numeric case, which calls value.鷝 instead of
		/// value.鳮.
		/// </summary>
		internal int CompareToValueStrict(ref sg_煎.EvalState context, sg_啌.蟷 value)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = -value.鷝(ref context, ref NumericValue); break;
				case CellKind.鳮: result = -value.龻(ref context); break;
				case CellKind.黌: result = -value.鳮(ref context, ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result = -value.鳮(ref context, sg_ꝴ.emq); break;
				case CellKind.龻: result = -value.鳮(ref context, IsSet()); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = -value.鳮(ref context, GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Same as CompareToValue without the leading 낉 call.
		/// </summary>
		internal int CompareToValueUnresolved(ref sg_煎.EvalState context, sg_啌.蟷 value)
		{
			int result = 0;
			switch (렁())
			{
				case CellKind.鷝: result =   -value.鳮(ref context, ref NumericValue); break;
				case CellKind.鳮: result =  -value.龻(ref context); break;
				case CellKind.黌: result =  -value.鳮(ref context, ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result =   -value.鳮(ref context, sg_ꝴ.emq); break;
				case CellKind.龻: result =    -value.鳮(ref context, IsSet()); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = -value.鳮(ref context, GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Same as CompareToValueStrict without the leading 낉 call.
		/// </summary>
		internal int CompareToValueStrictUnresolved(ref sg_煎.EvalState context, sg_啌.蟷 value)
		{
			int result = 0;
			switch (렁())
			{
				case CellKind.鷝: result =  -value.鷝(ref context, ref NumericValue); break;
				case CellKind.鳮: result =  -value.龻(ref context); break;
				case CellKind.黌: result =  -value.鳮(ref context, ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result =   -value.鳮(ref context, sg_ꝴ.emq); break;
				case CellKind.龻: result =    -value.鳮(ref context, IsSet()); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = -value.鳮(ref context, GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Numbers give their sign as -1, 0 or 1, and the empty kind gives 0. The other kinds give
		/// the same fixed codes as CompareToNumber.
		/// </summary>
		internal int SignOf(ref sg_煎.EvalState context)
		{
			int result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = NumericValue > 0.0 ? 1 : NumericValue < 0.0 ? -1 : 0; break;
				case CellKind.鳮: result = 0; break;
				case CellKind.黌:
				case CellKind.Kind5: result = 1; break;
				case CellKind.龻: result = 2; break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); result = 3; break;
			}
			return result;
		}
		internal int IsBlankValue(ref sg_煎.EvalState context)
		{
			int result = 0;
			낉(ref context);
			if (렁() == CellKind.Kind5)
				result = 1;
			return result;
		}
		/// <summary>
		/// Same test as IsBlankValue, but with no context and no 낉 call.
		/// </summary>
		internal int BlankTextFlag()
		{
			int result = 0;
			if (렁() == CellKind.Kind5)
				result = 1;
			return result;
		}
		/// <summary>
		/// A boolean writes 1d or nothing when context.ecl.ꂪ() holds, and otherwise is passed on as
		/// a boolean. Text kinds write only under that same condition.
		/// </summary>
		internal void CopyValueTo(ref sg_煎.EvalState context)
		{
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: context.궼(NumericValue); break;
				case CellKind.鳮: context.쪭(); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); if (context.ecl.ꂪ()) context.쪭(); break;
				case CellKind.黌:
				case CellKind.Kind5: if (context.ecl.ꂪ()) context.쪭(); break;
				case CellKind.龻: if (context.ecl.ꂪ()) if (IsSet()) context.궼(1d); else context.쪭(); else context.鷝(IsSet()); break;
			}
		}
		/// <summary>
		/// Text kinds are first stored into value, which must then be a NumberResult at runtime or
		/// the cast throws, and are then converted by dayCount. An error kind never reaches
		/// dayCount.
		/// </summary>
		internal void ApplyDayCount(ref sg_煎.EvalState context, sg_啌.蟷 value, sg_啌.DayCountBase dayCount)
		{
			switch (렁())
			{
				case CellKind.鷝: dayCount.仃(ref context, NumericValue); break;
				case CellKind.鳮: dayCount.仃(ref context, 0.0); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); if (context.ecl.ꂪ()) context.쪭(); break;
				case CellKind.黌:
				case CellKind.Kind5: StoreIntoRaw(ref context, (sg_啌.NumberResult)value); dayCount.仃(ref context, dayCount.ꂪ(ref context, value)); break;
				case CellKind.龻: dayCount.傡(ref context, IsSet()); break;
			}
		}
		/// <summary>
		/// The empty kind adds 0d and a boolean adds ValueError.Value. An error adds whatever
		/// context.낉() returns once the error has been reported.
		/// </summary>
		internal void AccumulateValue(ref sg_煎.EvalState context, sg_啌.蟷 value, ref sg_啌.콘 accumulator)
		{
			switch (렁())
			{
				case CellKind.鷝: accumulator.鳮(NumericValue); break;
				case CellKind.鳮: accumulator.鳮(0d); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); accumulator.鳮(context.낉()); break;
				case CellKind.黌:
				case CellKind.Kind5: StoreIntoRaw(ref context, (sg_啌.NumberResult)value); accumulator.鳮(ref context, value.셗()); break;
				case CellKind.龻: accumulator.鳮(ValueError.Value); break;
			}
		}
		#endregion
		/// <summary>
		/// Same branches as CopyValueTo, without the leading 낉 call.
		/// </summary>
		internal void WriteNumberOrBlank(ref sg_煎.EvalState context)
		{
			switch (렁())
			{
				case CellKind.鷝: context.궼(NumericValue); break;
				case CellKind.鳮: context.쪭(); break;
				case CellKind.Kind4: context.鳮(GetErrorValue());	if (context.ecl.ꂪ()) context.쪭(); break;
				case CellKind.黌:
				case CellKind.Kind5: if (context.ecl.ꂪ()) context.쪭(); break;
				case CellKind.龻: if (context.ecl.ꂪ()) if (IsSet()) context.궼(1d); else context.쪭(); else context.鷝(IsSet()); break;
			}
		}
		/// <summary>
		/// Only the numeric and empty kinds touch context.ecl. Every other kind leaves it
		/// unchanged.
		/// </summary>
		internal void WriteFlagState(ref sg_煎.EvalState context)
		{
			if (렁() == CellKind.鷝)
				context.ecl.黌(NumericValue);
			else if (렁() == CellKind.鳮)
				context.ecl.ꊈ();
		}
		/// <summary>
		/// Returns the stored error for the error kind and ValueError.None for every other kind.
		/// </summary>
		internal ValueError ErrorOrNone()
		{
			switch (렁())
			{
				case CellKind.Kind4: return GetErrorValue(); 
				default: return ValueError.None;
			}
		}
		/// <summary>
		/// Builds the text in book.esb, which is cleared first, using the book's reference style
		/// and the context at book.erv.뜒().eao.
		/// </summary>
		internal void GetFormulaText(sg_뎗 book, int index, bool arrayBraces, out sg_ꝴ text)
		{
			book.esb.ꆙ(0);
			this.FormatFormula(book, ref book.erv.뜒().eao, index, ref book.esb, book.덖(), arrayBraces);
			text = book.esb;
		}
		/// <summary>
		/// Recalculates first, so the filter sees the current value. The empty kind matches as 0d,
		/// and both text kinds go to MatchesRange. A kind that is not listed never matches.
		/// </summary>
		internal bool MatchesFilter(sg_뎗 book, int index, AutoFilterImpl.ColumnFilter.ColumnFilterBase filter)
		{
			Recalculate(book, index);
			int fcn = 龻(book);
			switch (렁())
			{
				case CellKind.鷝: return filter.MatchesNumber(index, fcn, NumericValue);
				case CellKind.鳮: return filter.MatchesNumber(index, fcn, 0d);
				case CellKind.黌: return filter.MatchesRange(index, fcn, 鷝(book)[鷝()]);
				case CellKind.Kind5: return filter.MatchesRange(index, fcn, sg_ꝴ.emq);
				case CellKind.龻: return filter.MatchesBoolean(index, fcn, IsSet());
				case CellKind.Kind4: return filter.MatchesError(index, fcn, GetErrorValue());
			}
			return false;
		}
		/// <summary>
		/// A nonzero number is true and the empty kind is false. The blank-text kind Kind5 and
		/// errors report an error and return false.
		/// </summary>
		internal bool ToBoolean(ref sg_煎.EvalState context)
		{
			bool result = false;
			낉(ref context);
			switch (렁())
			{
				case CellKind.龻: result = IsSet() ? true : false; break;
				case CellKind.鷝: result = NumericValue == 0 ? false : true; break;
				case CellKind.鳮: result = false; break;
				case CellKind.黌: result = context.鷝(ref 鷝(context.ecd)[鷝()]) ? true : false; break;
				case CellKind.Kind5: context.鳮(ValueError.Value); break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// A boolean converts to 1.0 or 0.0, and text goes through context.黌. Kind5 and errors
		/// report an error and return 0.
		/// </summary>
		internal double ToNumber(ref sg_煎.EvalState context)
		{
			double result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = NumericValue; break;
				case CellKind.鳮: result = 0.0; break;
				case CellKind.黌: result = context.黌(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: context.鳮(ValueError.Value); break;
				case CellKind.龻: result = IsSet() ? 1.0 : 0.0; break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Numbers are written through text.鳮 with the argument 15. The empty kind goes through
		/// text.ꂪ('0'), and Kind5 and errors clear the text.
		/// </summary>
		internal void ToText(ref sg_煎.EvalState context, ref sg_ꝴ text)
		{
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: text.ꆙ(0); text.鳮(NumericValue, 15, context.맟()); break;
				case CellKind.鳮: text.ꂪ('0'); break;
				case CellKind.龻: text.ꆙ(context.맟().鳮(IsSet())); break;
				case CellKind.黌: text.ꆙ(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: text.ꆙ(0); break;
				case CellKind.Kind4: text.ꆙ(0); context.鳮(GetErrorValue()); break;
			}
		}
		/// <summary>
		/// StoreInto, StoreIntoDirect and StoreIntoRaw share the same branches. Only this one calls
		/// 낉 first.
		/// </summary>
		internal void StoreInto(ref sg_煎.EvalState context, sg_啌.NumberResult result)
		{
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result.鷝(NumericValue); break;
				case CellKind.鳮: result.쪭(); break;
				case CellKind.黌: result.黌(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result.웱(); break;
				case CellKind.龻: result.龻(IsSet()); break;
				case CellKind.Kind4: result.鷝(ref context, GetErrorValue()); break;
			}
		}
		internal void StoreIntoDirect(ref sg_煎.EvalState context, sg_啌.NumberResult result)
		{
			switch (렁())
			{
				case CellKind.鷝: result.鷝(NumericValue); break;
				case CellKind.鳮: result.쪭(); break;
				case CellKind.黌: result.黌(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result.웱(); break;
				case CellKind.龻: result.龻(IsSet()); break;
				case CellKind.Kind4: result.鷝(ref context, GetErrorValue()); break;
			}
		}
		internal void StoreIntoRaw(ref sg_煎.EvalState context, sg_啌.NumberResult result)
		{
			switch (렁())
			{
				case CellKind.鷝: result.鷝(NumericValue); break;
				case CellKind.鳮: result.쪭(); break;
				case CellKind.黌: result.黌(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result.웱(); break;
				case CellKind.龻: result.龻(IsSet()); break;
				case CellKind.Kind4: result.鷝(ref context, GetErrorValue()); break;
			}
		}
		/// <summary>
		/// When 덖 holds, 뉧 runs first. If context.쐤() grows during that call, the method returns
		/// false and writes nothing into result.
		/// </summary>
		internal bool TryStoreInto(ref sg_煎.EvalState context, sg_啌.NumberResult result)
		{
			if (덖(ref context))
			{
				int old = context.쐤();
				뉧(ref context);
				if (old < context.쐤())
					return false;
			}

			switch (렁())
			{
				case CellKind.鷝: result.鷝(NumericValue); break;
				case CellKind.鳮: result.쪭(); break;
				case CellKind.黌: result.黌(ref 鷝(context.ecd)[鷝()]); break;
				case CellKind.Kind5: result.웱(); break;
				case CellKind.龻: result.龻(IsSet()); break;
				case CellKind.Kind4: result.鷝(ref context, GetErrorValue()); break;
			}
			return true;
		}
		/// <summary>
		/// The empty kind reports the same type as numbers, and Kind5 the same as text. Any kind
		/// that is not listed falls back to the error type.
		/// </summary>
		internal sg_啌.觕 GetResultType(ref sg_煎.EvalState context)
		{
			낉(ref context);
			switch (렁())
			{
				case CellKind.鳮:
				case CellKind.鷝: return sg_啌.觕.鷝;
				case CellKind.黌: 
				case CellKind.Kind5: return sg_啌.觕.黌;
				case CellKind.龻: return sg_啌.觕.龻;
				case CellKind.Kind4: return sg_啌.觕.ꂪ;
			}
			return sg_啌.觕.ꂪ;
		}
		/// <summary>
		/// Unlike ToNumber, booleans also give 0 here. Text, boolean and Kind5 report
		/// ValueError.Value only when context.ecr is set.
		/// </summary>
		internal double ToNumberStrict(ref sg_煎.EvalState context)
		{
			double result = 0;
			낉(ref context);
			switch (렁())
			{
				case CellKind.鷝: result = GetNumber(); break;
				case CellKind.鳮: result = 0.0; break;
				case CellKind.黌: 
				case CellKind.龻: 
				case CellKind.Kind5:
					if (context.ecr)
						context.鳮(ValueError.Value);
					result = 0;
					break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); break;
			}
			return result;
		}
		/// <summary>
		/// Copies NumericValue of count cells whatever their kind, reading from cells[start] and
		/// writing from target[offset]. A count of 0 copies nothing.
		/// </summary>
		internal static void CopyNumbers(CellValue2[] cells, int start, double[] target, int offset, int count)
		{
			for (int i = 0; i < count; i++)
				target[offset + i] = cells[start + i].GetNumber();
		}
		/// <summary>
		/// Same as ToNumberStrict without the leading 낉 call.
		/// </summary>
		internal double ToNumberLoose(ref sg_煎.EvalState context)
		{
			double result = 0;
			switch (렁())
			{
				case CellKind.鷝: result = GetNumber(); break;
				case CellKind.鳮: result = 0.0; break;
				case CellKind.黌: 
				case CellKind.Kind5:
				case CellKind.龻:
					if (context.ecr)
						context.鳮(ValueError.Value);
					result = 0;
					break;
				case CellKind.Kind4: context.鳮(GetErrorValue()); break;
			}
			return result;
		}
		internal bool IsTrue()
		{
			bool result = false;
			if (ValueKind() == CellKind.龻 && IsSet() == true)
				result = true;
			return result;
		}
		internal double NumberOrZero()
		{
			double result = 0;
			if (ValueKind() == CellKind.鷝)
				result = NumericValue;
			return result;
		}
		/// <summary>
		/// Only the two text kinds can match, and Kind5 is matched as sg_ꝴ.emq. Every other kind
		/// returns false.
		/// </summary>
		internal bool MatchesText(ref sg_煎.EvalState context, ref sg_ꝴ text, sg_饳.TextMatcher matcher)
		{
			if (렁() == CellKind.黌)
				return context.맟().鳮(ref text, ref 鷝(context.ecd)[鷝()], matcher);
			else if (렁() == CellKind.Kind5)
				return context.맟().鳮(ref text, ref sg_ꝴ.emq, matcher);
			return false;
		}
		internal sg_ꝴ GetText(sg_뎗 book)
		{
			if (렁() == CellKind.黌)
				return 鷝(book)[鷝()];
			return sg_ꝴ.emq;
		}
		/// <summary>
		/// Unlike GetText, reads the text entry without checking the kind.
		/// </summary>
		internal void ReadText(sg_뎗 book, out sg_ꝴ text)
		{
			text = 鷝(book)[鷝()];
		}
		#region operate on the state array and duplicate a range
		/// <summary>
		/// Shifts both bounds by delta, so a slot spanning 5..9 with delta=3 becomes 8..12. The
		/// slot is then moved to sheet, and ꜳ(book) runs last.
		/// </summary>
		internal void Offset(sg_徑 sheet, int delta)
		{
			sg_뎗 book = sheet.ꊈ();
			sg_徑.CellSlot[] list = book.쵺();

			list[GetIndex()].duh += delta;
			list[GetIndex()].dui += delta;
			list[GetIndex()].dtu = sheet;
			ꜳ(book);
		}
		internal void UpdateSlot(sg_徑 sheet, int index)
		{
			sheet.ꊈ().쵺()[GetIndex()].ꑦ(index);
		}

		/// <summary>
		/// Acts only when the slot's dtu is not sheet. A range that lies wholly inside first..last
		/// just moves to sheet. A range that reaches outside is narrowed to the overlap, and that
		/// part is moved into a new child slot.
		/// </summary>
		internal int DuplicateRange(sg_徑 sheet, int first, int last, CellValue2[] cells, int offset)
		{
			int current = GetIndex();
			sg_뎗 book = sheet.ꊈ();
			sg_徑.CellSlot[] states = book.쵺();
			int min = states[current].duh;
			int max = states[current].dui;

			if (!ReferenceEquals(states[current].dtu, sheet))
			{
				if (min < first || max > last)
				{
					// With a slot spanning 3..10 and first=5, last=20, the overlap becomes 5..10,
					// and six cells starting at cells[offset] are pointed at the child.
					if (first < min)
						first = min;

					if (last > max)
						last = max;

					int child = book.erw.鷝();

					states = book.쵺();

					states[child].鳮(sheet, first, last, -1, states[current].ꯞ());

					for (int j = first; j <= last; j++)
					{
						cells[offset].itemIndex = child;

						// Each cell is repointed to the child, and 뜒() runs on the child for every
						// cell whose Ꙅ() holds.
						if (cells[offset].Ꙅ())
							states[child].뜒();
						offset++;
					}

					states[child].ꯞ().灟();

					states[current].鳮(current, first, last);

					states = book.쵺();
					this.鳮(states, child, current, false, true);
				}
				else
				{
					states[GetIndex()].dtu = sheet;
				}
			}
			// Returns the slot's original dui plus one, 11 in the example above, whether or not a
			// split happened.
			return max + 1;
		}
		/// <summary>
		/// Copies this cell into cell on the target. A cell that already has a nonzero slot index
		/// first goes through Ꙅ at the destination position.
		/// </summary>
		internal int CopyCell(sg_徑 source, int rowOrColSrc, sg_徑 target, int rowOrColDst, sg_啌.䕭 linker, ref CellValue2 cell, int position, bool shared)
		{
			sg_뎗 book = target.ꊈ();

			if (cell.GetIndex() != 0)
				cell.Ꙅ(book, rowOrColDst);

			sg_啌.ArgumentInfo RR = ꂪ(source.ꊈ());
			// With a linker, RR is replaced by the linker's result. A null result aborts the copy
			// with NotImplementedException.
			if (linker != null)
			{
				Worksheet destWS = target.dte;
				sg_痹 documetSettings = 鳮(source.ꊈ(), out var dynamicArray);
				sg_啌.ArgumentInfo RRL = linker.鳮(RR, rowOrColSrc, source.dtf, rowOrColDst, target.dtf, documetSettings, destWS, dynamicArray);
				if (RRL == null)
					throw new NotImplementedException("Cannot copy cells with TABLE(...)");

				RR = RRL;
			}

			cell.鳮(target.dte, target.鳮(rowOrColDst, RR), source.dte, ref this);

			if (linker != null)
				linker.黌().노();

			// When shared is set, a slot without an owner from ꨀ() is passed to target.ꂪ().鳮.
			// Otherwise dtz of the slot is set to 255.
			if (shared)
			{
				int state = cell.GetIndex();
				if (book.쵺()[state].ꨀ() == null)
					target.ꂪ().鳮(state);
			}
			else
			{
				book.쵺()[cell.GetIndex()].dtz = 255;
			}
			return cell.GetIndex();
		}

		
		/// <summary>
		/// Same first step as CopyCell, then copies with the given record and no linker or slot
		/// bookkeeping.
		/// </summary>
		internal void CopyCellRecord(sg_徑 source, int sourceIndex, sg_徑 target, int targetIndex, ref CellValue2 cell, int record)
		{
			if (cell.GetIndex() != 0)
				cell.Ꙅ(target.ꊈ(), targetIndex);

			cell.鳮(target.dte, record, source.dte, ref this);
		}
		/// <summary>
		/// Recalculates first. Numbers add to sum and count, while the empty kind adds only to
		/// count. For cells holding 4, empty and text, sum gains 4 and count gains 2.
		/// </summary>
		internal void AccumulateSum(sg_뎗 book, int index, ref double sum, ref int count)
		{
			Recalculate(book, index);
			switch (ValueKind())
			{
				case CellKind.鷝: sum += GetNumber(); count++; break;
				case CellKind.鳮: count++; break;
			}
		}
		#endregion
	}
}
