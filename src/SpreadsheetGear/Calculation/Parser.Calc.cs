/*
 * Implements evaluation helpers on the RT state: exact lookups over arrays and cell stores,
 * numeric wrappers that flush subnormal results to zero and turn overflow or domain failures into
 * error codes, text parsing, and the loops that run formula chains. Most helpers share state
 * through RT fields. doe holds the pending error that the Store methods consume and clear. 쉙
 * counts the value stack. dqo and dqp form the saved-state stack. dnl is the cursor whose current
 * slot receives each result. Several calls must be paired in order: SaveState with RestoreState,
 * PushFormula with PopFormula, BeginNumberList with EndNumberList, and SaveFrame with
 * RestoreFrame.
 */
using System;
using System.Runtime.CompilerServices;
namespace SpreadsheetGear.Calculation
{
  using SpreadsheetGear;
  #region class CalculationFunctions

    internal sealed partial class CalculationFunctions : WorksheetFunctionBase {

    #region struct RT
    internal partial struct RT {

      #region Member Functions
      #region Lookup Functions
      /// <summary>
      /// Scans the items of lookupArray in order and returns the zero-based position of the first
      /// item equal to lookupValue, or -1. The outcome is also recorded in doe: None when a match
      /// is found, NA when none is.
      /// </summary>
      private int MatchExact(Eval.Operand lookupValue, Eval.Operand lookupArray, bool byRows) {
        int rows = 1;
        int columns = 1;
        lookupArray.GetSize(ref rows, ref columns);
        // Reserves one stack slot that GetItem overwrites with each item in turn; both return
        // paths Pop it so the stack depth is unchanged on exit.
        Push();
        TextComparison.Options options = TextComparison.Options.None;
        if (lookupValue.IsText()) {
          // The lookup text is prepared once before the loop, so every comparison reuses the same
          // prepared text and options.
          TextComparison.Prepare(ref lookupValue.Text, ref options);
        }
        Eval.Operand item = Top();
        int count = rows;
        if (!byRows) {
          count = columns;
          // In column mode, a reference's column count is reduced by GetCount(0) minus one when
          // that is positive; for example, 5 columns with GetCount(0) of 3 scans only 3 positions.
          if (lookupArray.GetKind() == Eval.OperandKind.Reference) {
            int excess = lookupArray.GetCount(0) - 1;
            if (excess > 0)
              count -= excess;
          }
        }
        for (int i = 0; i < count; i++) {
          if (byRows)
            lookupArray.GetItem(ref this, i, 0, item);
          else
            lookupArray.GetItem(ref this, 0, i, item);
          // Text is compared with text through the locale's equality using the prepared options;
          // every other pairing needs CompareTo to return 0 and a non-empty item, so empty cells
          // never match.
          bool found = item.IsText() && lookupValue.IsText()
            ? Locale().TextEquals(ref lookupValue.Text, ref item.Text, options)
            : item.CompareTo(ref this, lookupValue) == 0 && !item.IsEmpty();
          if (found) {
            doe = ValueError.None;
            Pop();
            return i;
          }
        }
        doe = ValueError.NA;
        Pop();
        return -1;
      }

      /// <summary>
      /// Searches a single cell store with a text, number or general search chosen by the lookup
      /// value's type, and returns the hit relative to dnx; for example, a find at 7 with dnx of 5
      /// returns 2.
      /// </summary>
      private int MatchExact(Eval.Operand lookupValue, CellStore cells) {
        int found = lookupValue.IsText() ? cells.Find(ref this, ref lookupValue.Text)
          : lookupValue.IsNumber() ? cells.FindNumber(ref this, lookupValue.Number)
          : cells.Find(ref this, lookupValue);
        if (found >= 0) {
          doe = ValueError.None;
          return found - dnx;
        }
        doe = ValueError.NA;
        return -1;
      }

      /// <summary>
      /// Resolves the lookup value and sends the work to an exact or approximate search by the kind
      /// of lookupArray and by matchType, where 0 means exact. Returns a zero-based position or -1
      /// after setting an error.
      /// </summary>
      internal int Match(Eval.Operand lookupValue, Eval.Operand lookupArray, bool byRows, int matchType, int functionId) {
        lookupValue.Resolve(ref this);
        if (lookupValue.IsError()) {
          SetError(lookupValue.ErrorValue());
          return -1;
        }
        if (!IsOk())
          return -1;
        // A blank lookup value becomes zero, so it is searched for as the number 0.
        if (lookupValue.IsEmpty())
          lookupValue.SetZero();
        switch (lookupArray.Kind()) {
          // Only references searched by rows use the cell-store path; references searched by
          // columns fall through to the general operand search below.
          case Eval.OperandKind.Reference when byRows:
            CellStoreSet cellSet;
            lookupArray.GetCells(ref this, out cellSet);
            CellStore cells = cellSet[dny];
            // dnz is clamped to the last cell in the store; if that leaves it below dnx, no cells
            // are in range and the result is NA.
            if (dnz >= cells.Count()) {
              dnz = cells.Count() - 1;
              if (dnz < dnx) {
                SetError(ValueError.NA);
                return -1;
              }
            }
            if (matchType != 0)
              return MatchApproximate(lookupValue, cells, matchType);
            return MatchExact(lookupValue, cells);
          case Eval.OperandKind.Reference:
          case Eval.OperandKind.Array:
          case Eval.OperandKind.Area:
          case Eval.OperandKind.Union:
          case Eval.OperandKind.ExternalArea:
          case Eval.OperandKind.Name:
            if (matchType == 0)
              return MatchExact(lookupValue, lookupArray, byRows);
            return MatchApproximate(lookupValue, lookupArray, byRows, matchType);
          default:
            // A single non-range value can still match at position 0 for function id 28; otherwise
            // text lookups report Value and all others NA.
            if (functionId == 28 && lookupValue.CompareFirst(ref this, lookupArray) == 0)
              return 0;
            SetError(lookupValue.IsText() ? ValueError.Value : ValueError.NA);
            return -1;
        }
      }
      #endregion // Lookup Functions

      #region Simple Functions
      /// <summary>
      /// Returns a remainder that takes the sign of b. For a = -7 and b = 3, div is -2.33,
      /// Math.Floor gives -3, and the result is -7 + 9 = 2.
      /// </summary>
      internal double Mod(double a, double b) {
        double div = a / b;
        double i = a - Math.Floor(div) * b;
        double abs_i = Math.Abs(i);
        // A quotient of magnitude 1.1259E+12 or more, or a non-finite remainder, is rejected with
        // Div0 when b is zero and Num otherwise; a remainder below the smallest normal double is
        // returned as 0.
        if (Math.Abs(div) < 1.1259E+12 && abs_i <= Double.MaxValue) {
          if (abs_i >= 2.2250738585072014E-308)
            return i;
          return 0.0;
        }
        SetError((b == 0.0) ? ValueError.Div0 : ValueError.Num);
        return 0.0;
      }

      /// <summary>
      /// Rounds away from zero to the next odd integer: 2.2 gives 3 and -2.2 gives -3; every value
      /// from 0 to 1 inclusive gives 1.
      /// </summary>
      internal double RoundUpToOdd(double x) {
        if (x > 1.0)
          x = Math.Ceiling((x - 1.0) * 0.5) * 2.0 + 1.0;
        else if (x < 0.0)
          x = Math.Ceiling((x - 1.0) * -0.5) * -2.0 + 1.0;
        else
          x = 1.0;
        return x;
      }

      /// <summary>
      /// Both arguments are floored and must already be whole numbers. It needs y at most 171 and x
      /// at least y, and it returns the number of ordered selections of y from x; any failure sets
      /// Num.
      /// </summary>
      internal double Permut(double x, double y) {
        double fx = Math.Floor(x);
        int ix = (int)fx;

        if (ix == fx) {
          double fy = Math.Floor(y);
          int iy = (int)fy;
          if (iy == fy && iy <= 171 && ix >= iy) {
            if (iy > 0) {
              // When y is above 12 and x is below 171, the ratio of factorials is used; otherwise
              // the product is built term by term.
              if (ix < 171 && iy > 12)
                return MathUtil.Factorial(ix) / MathUtil.Factorial(ix - iy);
              double i = ix;
              // Multiplies x down to x - y + 1. For x = 5 and y = 3 the steps are 5, then 5*3 =
              // 15, then 15*4 = 60.
              while (--iy != 0)
                i *= ix - iy;
              if (i <= Double.MaxValue)
                return i;
            }
            else if (iy == 0)
              return 1.0;
          }
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      internal void PopTwo()
      {
        Pop(2);
      }

      internal void RestoreState()
      {
        dqo[--dqp].Restore(ref this);
      }

      internal void PopFormula()
      {
        숭--;
      }

      internal void Pop()
      {
        쉙--;
      }

      internal void Pop(int count)
      {
        쉙 -= count;
      }

      /// <summary>
      /// Computes x to the power |y| first and takes the reciprocal for negative y. 0^0 gives Num
      /// and 0 raised to a negative power gives Div0.
      /// </summary>
      internal double Power(double x, double y)
      {
        double result = MathUtil.Power(x, Math.Abs(y));
        if (y <= 0.0)
        {
          if (y == 0.0)
          {
            if (x != 0.0)
              return 1.0;
            SetError(ValueError.Num);
            return 0.0;
          }
          if (result == 0.0)
          {
            SetError(ValueError.Div0);
            return 0.0;
          }
          // If |x|^|y| overflowed, the reciprocal would underflow, so Math.Pow computes the value
          // directly instead.
          if (Math.Abs(result) < Double.MaxValue)
            result = 1.0 / result;
          else
            result = Math.Pow(x, y);
        }
        double magnitude = Math.Abs(result);
        if (magnitude <= Double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014E-308)
            return result;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      internal void PushTwo()
      {
        Push(2);
      }

      /// <summary>
      /// Saves the current number list dnt and starts an empty one; EndNumberList brings the saved
      /// list back, so the two calls must nest.
      /// </summary>
      internal void BeginNumberList()
      {
        dox.Push(dnt);
        dnt.Reset();
      }

      internal void EndNumberList()
      {
        dnt = dox.Pop();
      }

      /// <summary>
      /// Saves doy on doz; RestoreFrame pops it back, so calls must nest.
      /// </summary>
      internal void SaveFrame()
      {
        doz.Push(doy);
      }

      internal void RestoreFrame()
      {
        doy = doz.Pop();
      }

      /// <summary>
      /// Pushes a snapshot of the evaluation state onto dqo, growing the array by doubling with a
      /// minimum of 64 entries, then clears the per-evaluation counters and flags for the new
      /// level.
      /// </summary>
      internal void SaveState()
      {
        if (dqp == dqq)
        {
          RT.SavedState[] grown = new RT.SavedState[Math.Max(dqq * 2, 64)];
          if (dqp > 0)
            ArrayUtil.Copy(dqo, grown, dqp);
          dqo = grown;
          dqq = grown.Length;
        }
        dqo[dqp++].Save(ref this);
        // Resets are done after Save so the snapshot keeps the caller's values and RestoreState
        // brings them back.
        dnp = 0;
        dnq = 0;
        dog = false;
        dop = false;
        doq = false;
        dor = false;
        dos = false;
      }

      /// <summary>
      /// Pushes formula onto the 숢 stack, doubling capacity with a minimum of 256 when 숭 reaches 숸.
      /// </summary>
      internal void PushFormula(Eval.Formula formula)
      {
        if (숭 == 숸)
        {
          Eval.Formula[] grown = new Eval.Formula[Math.Max(숸 * 2, 256)];
          if (숭 > 0)
            ArrayUtil.Copy(숢, grown, 숭);
          숢 = grown;
          숸 = grown.Length;
        }
        숢[숭++] = formula;
      }

      /// <summary>
      /// Replaces the top formula with its successor; the top entry must be an Eval.ChainedFormula
      /// or the cast throws.
      /// </summary>
      internal void AdvanceFormula()
      {
        Eval.ChainedFormula chained = (Eval.ChainedFormula)(object)숢[숭 - 1];
        숢[숭 - 1] = chained.Next();
      }

      /// <summary>
      /// 쉙 is the value-stack count; the stack grows when the count reaches capacity 쉤.
      /// </summary>
      internal void Push()
      {
        if (++쉙 == 쉤)
          GrowStack(쉤 + 1);
      }

      internal void Push(int count)
      {
        // A multi-slot push can pass capacity by more than one, so growth is sized from the new
        // count.
        if ((쉙 += count) >= 쉤)
          GrowStack(쉙 + 1);
      }

      /// <summary>
      /// Multiplies by the degrees-to-radians factor and flushes results below the smallest normal
      /// double to 0.
      /// </summary>
      internal double Radians(double x)
      {
        x *= 0.017453292519943295;
        if (Math.Abs(x) >= 2.2250738585072014E-308)
          return x;
        return 0.0;
      }

      /// <summary>
      /// Repeats the text in place. Empty text is returned unchanged with no error, and the total
      /// length may not exceed 32767.
      /// </summary>
      internal void Repeat(ref TextBuilder text, double times)
      {
        int length = text.Length();
        if (length == 0)
          return;
        // times is truncated toward zero, so -0.5 gives count 0 and clears the text, and 1.9 gives
        // count 1 and leaves it unchanged; values outside the open range from -1 to 32768 give
        // Value.
        if (times > -1.0 && times < 32768.0)
        {
          int count = (int)times;
          if (count >= 2 && count <= 32767)
          {
            if (length * count <= 32767)
            {
              if (length == 1)
              {
                text.Append(text[0], count - 1);
                return;
              }
              // Capacity is reserved up front, then the first length characters are appended count
              // - 1 times; for example "ab" with times 3 gives "ababab".
              text.EnsureCapacity(length * count, true);
              while (--count > 0)
                text.Append(ref text, 0, length);
              return;
            }
          }
          else
          {
            // Here count is below 2: a count of 1 keeps the text and 0 clears it. A count from 2
            // to 32767 whose total length is over 32767 falls through to the Value error.
            if (count == 1)
              return;
            if (count == 0)
            {
              text.SetLength(0);
              return;
            }
          }
        }
        SetError(ValueError.Value);
      }

      /// <summary>
      /// Builds the text by walking the parallel tables dpb (values) and dpa (letters) and emitting
      /// letters by how many times each value fits into the remaining number. form widens how far
      /// the subtractive pairing may reach.
      /// </summary>
      internal void Roman(ref TextBuilder text, int number, int form)
      {
        text.SetLength(0);
        for (int i = 0; i < dpb.Length; i++)
        {
          short value = dpb[i];
          char letter = dpa[i];
          int count = number / value;
          switch (count)
          {
            case 0:
              continue;
            case 1:
              // At odd table positions, a single letter is skipped when the remainder is at least
              // nine times the next value, so the next entry's subtractive case handles it.
              if ((i & 1) != 0 && number >= dpb[i + 1] * 9)
                continue;
              text.Append(letter);
              number -= value;
              continue;
            case 2:
              text.Append(letter, 2);
              number -= value + value;
              continue;
            case 3:
              text.Append(letter, 3);
              number -= value * 3;
              continue;
            // A count of 4 pairs with the entry one position up and a count of 9 with the entry
            // two positions up. The smaller letter is written first and the number is reduced by
            // the difference.
            case 4:
            case 9:
              int larger = i - 1;
              if (count == 9)
                larger--;
              // Each step of form moves the smaller letter one entry further down the table, but
              // only while the pair's difference stays within the remaining number.
              for (int step = 0; step < form && i + 1 < dpb.Length; step++, i++)
              {
                if (dpb[larger] - dpb[i + 1] > number)
                  break;
              }
              text.Append(dpa[i]);
              text.Append(dpa[larger]);
              number = number + dpb[i] - dpb[larger];
              continue;
          }
          // Counts from 5 to 8 emit the previous table letter followed by count - 5 copies of the
          // current letter.
          text.Append(dpa[i - 1]);
          text.Append(letter, count - 5);
          number -= value * count;
        }
      }

      /// <summary>
      /// Digits between -309 and 325 are truncated and used for rounding. Digits of 325 or more
      /// only clean the number, and digits of -309 or less return 0.
      /// </summary>
      internal double Round(double number, double digits)
      {
        if (digits > -309.0)
        {
          if (digits < 325.0)
          {
            int places = TruncateToInt(digits);
            MathUtil.Round(ref number, places);
            return number;
          }
          MathUtil.Clean(ref number);
          return number;
        }
        return 0.0;
      }

      /// <summary>
      /// With a rounding mode, digits of 325 or more return the number unchanged, and digits at or
      /// below -309 return 0. Up mode also flags Num for a nonzero number.
      /// </summary>
      internal double Round(double number, double digits, MathUtil.RoundMode mode)
      {
        if (digits > -309.0)
        {
          if (digits < 325.0)
            MathUtil.Round(ref number, (int)digits, mode);
          return number;
        }
        if (mode == MathUtil.RoundMode.Up && number != 0.0)
          SetError(ValueError.Num);
        return 0.0;
      }

      internal double Sign(double x)
      {
        if (x > 0.0)
          return 1.0;
        if (x < 0.0)
          return -1.0;
        return 0.0;
      }

      /// <summary>
      /// Records that source was visited and returns true if this is the first visit. With dph set,
      /// visited sources are kept in dou with a count of dov, and the array doubles when full.
      /// Without it, mark is compared with the state depth dqp. wasMarked and previousMark report
      /// dor and mark as they were before the call.
      /// </summary>
      internal bool MarkVisited(object source, ref int mark, out bool wasMarked, out int previousMark)
      {
        wasMarked = dor;
        previousMark = mark;
        if (dph)
        {
          if (!dor)
          {
            if (dou.Length == 0)
              dou = new object[1];
            dou[0] = source;
            dov = 1;
            dor = true;
            return true;
          }
          int i = 0;
          do
          {
            if (dou[i] == source)
              return false;
            i++;
          } while (i < dov);
          if (dov == dou.Length)
            Array.Resize(ref dou, dov * 2);
          dou[dov++] = source;
          return true;
        }
        // In depth mode, a mark equal to the current depth means it was already visited at this
        // level.
        if (previousMark != dqp)
        {
          mark = dqp;
          dor = true;
          return true;
        }
        return false;
      }

      /// <summary>
      /// Steps a formula call. On entry it saves mark, depth and the reference flag on dpk and
      /// evaluates the formula. A later call at the same stack depth restores them in reverse
      /// order. Any other case pops the formula and pushes error as the result.
      /// </summary>
      internal void CallFormula(Eval.Formula formula, ref int mark, ref int depth, ValueError error)
      {
        if (formula != null && mark != dqp)
        {
          dpk.Reserve();
          dpk.Push(mark);
          dpk.Push(depth);
          dpk.Push(ReferenceFlag() ? 1 : 0);
          mark = dqp;
          depth = StackDepth();
          dor = true;
          formula.Evaluate(ref this);
          return;
        }
        // The three dpk values are popped in the reverse order of the pushes above.
        if (depth > 0 && depth == StackDepth())
        {
          dor = dpk.Pop() != 0;
          depth = dpk.Pop();
          mark = dpk.Pop();
          PopFormula();
          return;
        }
        PopFormula();
        Push();
        Top().SetError(ref this, error);
      }

      /// <summary>
      /// Sets dos and returns its previous value, so only the first caller since ClearSeen or
      /// ClearFlags gets false.
      /// </summary>
      internal bool ExchangeSeen()
      {
        bool seen = dos;
        dos = true;
        return seen;
      }

      internal bool ParseBoolean(ref TextBuilder text)
      {
        if (Locale().IsTrueText(ref text))
          return true;
        if (Locale().IsFalseText(ref text))
          return false;
        SetError(ValueError.Value);
        return false;
      }

      /// <summary>
      /// Unlike ParseBoolean, an unrecognized text sets no error and simply returns false.
      /// </summary>
      internal bool TryParseBoolean(ref TextBuilder text, out bool value)
      {
        if (Locale().IsTrueText(ref text))
          return value = true;
        value = false;
        return Locale().IsFalseText(ref text);
      }

      /// <summary>
      /// Parses trimmed text as a date-time and keeps only the whole-day part; for example 45000.75
      /// becomes 45000.
      /// </summary>
      internal bool TryParseDate(ref TextBuilder text, ref double value)
      {
        int kind = 0;
        TextParser parser = new TextParser(Locale(), text);
        parser.Trim();
        if (parser.ParseDateTime(ref value, ref kind, DateBase(), CenturyCutoff(), false))
        {
          value = Math.Floor(value);
          return true;
        }
        return false;
      }

      /// <summary>
      /// Tries a plain number first and then a date-time, leaving the result in dpt. dpz is set
      /// before parsing and cleared only on failure, together with the Value error.
      /// </summary>
      internal double ParseNumber(ref TextBuilder text)
      {
        TextParser parser = new TextParser(Locale(), text);
        dpz = true;
        parser.Trim();
        if (parser.ParseNumber(ref dpt, false, false) != TextParser.Result.Failed)
          return dpt;
        int kind = 0;
        if (parser.ParseDateTime(ref dpt, ref kind, DateBase(), CenturyCutoff(), false))
          return dpt;
        dpz = false;
        SetError(ValueError.Value);
        return 0.0;
      }

      /// <summary>
      /// Keeps only the fractional, time-of-day part; for example 45000.75 becomes 0.75.
      /// </summary>
      internal bool TryParseTime(ref TextBuilder text, ref double value)
      {
        int kind = 0;
        TextParser parser = new TextParser(Locale(), text);
        parser.Trim();
        if (parser.ParseDateTime(ref value, ref kind, DateBase(), CenturyCutoff(), false))
        {
          value = value - Math.Floor(value);
          return true;
        }
        return false;
      }

      internal double NextRandom()
      {
        return 숗.NextDouble();
      }

      internal void ClearFlags()
      {
        dos = dop = doq = false;
      }

      internal void ClearSeen()
      {
        dos = false;
      }

      internal bool IsSeenAndFlagged()
      {
        return dos & dop;
      }

      internal void SetFlags(bool value)
      {
        dos = dop = true;
        doq = value;
      }

      internal void SetPendingError(ValueError error)
      {
        doe = error;
      }

      /// <summary>
      /// Writes the pending error doe into the current slot of dnl and clears it, so each pending
      /// error is stored once.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreError()
      {
        dnl.Slots()[dnl.Position()].SetError(dpc, ref dnl.Numbers()[dnl.Position()], doe);
        doe = ValueError.None;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreResult()
      {
        dnl.Slots()[dnl.Position()].SetNumber(ref this, ref dnl.Numbers()[dnl.Position()], dpt);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreNumber(double value)
      {
        dnl.Slots()[dnl.Position()].SetNumber(ref this, ref dnl.Numbers()[dnl.Position()], value);
      }

      /// <summary>
      /// When no error is pending, the given error is stored; otherwise the pending doe takes
      /// precedence. Either way doe is cleared.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreError(ValueError error)
      {
        dnl.Slots()[dnl.Position()].SetError(dpc, ref dnl.Numbers()[dnl.Position()], IsOk() ? error : doe);
        doe = ValueError.None;
      }

      /// <summary>
      /// This and the other guarded Store methods write the value only when IsOk reports success;
      /// otherwise they store the pending error.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreBoolean(bool value)
      {
        if (IsOk())
        {
          dnl.Slots()[dnl.Position()].SetBoolean(dpc, ref dnl.Numbers()[dnl.Position()], value);
          return;
        }
        StoreError();
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreEmpty()
      {
        if (IsOk())
        {
          dnl.Slots()[dnl.Position()].SetEmpty(dpc, ref dnl.Numbers()[dnl.Position()]);
          return;
        }
        StoreError();
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreText(ref TextBuilder text)
      {
        if (IsOk())
        {
          dnl.Slots()[dnl.Position()].SetText(dpc, ref text, ref dnl.Numbers()[dnl.Position()]);
          return;
        }
        StoreError();
      }

      internal void SetSeen()
      {
        dos = true;
      }

      /// <summary>
      /// Returns the sum unless it is subnormal or zero, in which case it returns 0; a non-finite
      /// sum passes through. A finite normal sum whose exponent is more than 49 below the operand's
      /// also becomes 0, unless the operand is zero or exactly cancels the sum.
      /// </summary>
      internal double CleanSum(double sum, double operand)
      {
        double magnitude = Math.Abs(sum);
        if (magnitude <= Double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014E-308)
          {
            int exponent = MathUtil.Exponent(ref operand);
            if (MathUtil.Exponent(ref sum) - exponent >= -49 || operand == 0.0 || operand == -sum)
              return sum;
          }
          return 0.0;
        }
        return sum;
      }

      /// <summary>
      /// Inputs of magnitude 1.34217728E+08 or more give Num; tiny results flush to 0. Sin and Tan
      /// below use the same limits.
      /// </summary>
      internal double Secant(double x)
      {
        if (Math.Abs(x) < 1.34217728E+08)
        {
          x = 1.0 / Math.Cos(x);
          if (Math.Abs(x) >= 2.2250738585072014E-308)
            return x;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      /// <summary>
      /// If either exponential overflows, the sum is infinite and 0 is returned, without the
      /// magnitude check below.
      /// </summary>
      internal double Sech(double x)
      {
        double sum = Math.Exp(x) + Math.Exp(-x);
        if (Double.IsInfinity(sum))
          return 0.0;
        x = 2.0 / sum;
        double magnitude = Math.Abs(x);
        if (magnitude <= 1.0)
        {
          if (magnitude >= 2.2250738585072014E-308)
            return x;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      internal double Sin(double x)
      {
        if (Math.Abs(x) < 1.34217728E+08)
        {
          x = Math.Sin(x);
          if (Math.Abs(x) >= 2.2250738585072014E-308)
            return x;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      internal double Sinh(double x)
      {
        x = Math.Sinh(x);
        double magnitude = Math.Abs(x);
        if (magnitude <= Double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014E-308)
            return x;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      /// <summary>
      /// Subtracts with the same small-residue rule as CleanSum, measured against a's exponent
      /// unless a or b is zero. Overflow sets Num, and an underflowing difference becomes 0.
      /// </summary>
      internal double Subtract(double a, double b)
      {
        double difference = a - b;
        double magnitude = Math.Abs(difference);
        if (magnitude <= Double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014E-308)
          {
            int exponent = MathUtil.Exponent(ref a);
            if (MathUtil.Exponent(ref difference) - exponent >= -49 || a == 0.0 || b == 0.0)
              return difference;
          }
        }
        else
        {
          SetError(ValueError.Num);
        }
        return 0.0;
      }

      /// <summary>
      /// Static form of Subtract that reports overflow by returning NaN instead of setting an
      /// error.
      /// </summary>
      internal static double SubtractOrNaN(double a, double b)
      {
        double difference = a - b;
        double magnitude = Math.Abs(difference);
        if (magnitude <= Double.MaxValue)
        {
          if (magnitude >= 2.2250738585072014E-308)
          {
            int exponent = MathUtil.Exponent(ref a);
            if (MathUtil.Exponent(ref difference) - exponent >= -49 || a == 0.0 || b == 0.0)
              return difference;
          }
          return 0.0;
        }
        return Double.NaN;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreMissing()
      {
        if (IsOk())
        {
          dnl.Slots()[dnl.Position()].SetMissing(dpc, ref dnl.Numbers()[dnl.Position()]);
          return;
        }
        StoreError();
      }

      /// <summary>
      /// Stores Missing even when an error is pending, and leaves doe untouched.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void ForceStoreMissing()
      {
        dnl.Slots()[dnl.Position()].SetMissing(dpc, ref dnl.Numbers()[dnl.Position()]);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreCheckedNumber(double value)
      {
        dnl.Slots()[dnl.Position()].SetCheckedNumber(ref this, ref dnl.Numbers()[dnl.Position()], value);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreDate(double value)
      {
        dnl.Slots()[dnl.Position()].SetDate(ref this, ref dnl.Numbers()[dnl.Position()], value);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      internal void StoreTime(double value)
      {
        dnl.Slots()[dnl.Position()].SetTime(ref this, ref dnl.Numbers()[dnl.Position()], value);
      }

      /// <summary>
      /// Appends values to the current number list dnt, which BeginNumberList may have replaced.
      /// </summary>
      internal void AddNumbers(double[] values, int count)
      {
        dnt.Add(values, 0, count);
      }

      internal void AddNumbers(double[] values, int start, int count)
      {
        dnt.Add(values, start, count);
      }

      internal double Tan(double x)
      {
        if (Math.Abs(x) < 1.34217728E+08)
        {
          x = Math.Tan(x);
          if (Math.Abs(x) >= 2.2250738585072014E-308)
            return x;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      internal double Tanh(double x)
      {
        x = Math.Tanh(x);
        double magnitude = Math.Abs(x);
        if (magnitude <= 1.0)
        {
          if (magnitude >= 2.2250738585072014E-308)
            return x;
          return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      /// <summary>
      /// Computes the inverse t value from the inverse beta with degreesOfFreedom/2 and 0.5 as
      /// sqrt(df*(1 - r))/sqrt(r). A probability outside 0 to 1 or degrees of freedom below 1 gives
      /// Num.
      /// </summary>
      internal double TInverse(double probability, int degreesOfFreedom)
      {
        if (probability >= 0.0 && probability <= 1.0 && degreesOfFreedom > 0)
        {
          double result = Statistics.InverseBeta(probability, degreesOfFreedom * 0.5, 0.5);
          result = Math.Sqrt(degreesOfFreedom - degreesOfFreedom * result) / Math.Sqrt(result);
          if (result <= Double.MaxValue)
          {
            if (result >= 2.2250738585072014E-308)
              return result;
            return 0.0;
          }
          // A non-finite result is reported as 0 when probability is exactly 1 and as Num
          // otherwise.
          if (probability == 1.0)
            return 0.0;
        }
        SetError(ValueError.Num);
        return 0.0;
      }

      /// <summary>
      /// Same digit limits as Round, using RoundMode.Down; digits of -309 or less return 0 with no
      /// error.
      /// </summary>
      internal double RoundDown(double number, double digits)
      {
        if (digits > -309.0)
        {
          if (digits < 325.0)
            MathUtil.Round(ref number, (int)digits, MathUtil.RoundMode.Down);
          return number;
        }
        return 0.0;
      }

      /// <summary>
      /// Writes dnl's row into the current slot and then pops the saved state, so a SaveState must
      /// come before it.
      /// </summary>
      internal void StoreFrameResult()
      {
        dnl.Slots()[dnl.Position()].SetRow(dpc, dnl.Row());
        RestoreState();
      }

      internal double FlushDenormal(double x)
      {
        return Math.Abs(x) < 2.2250738585072014E-308 ? 0.0 : x;
      }

      internal bool TracksVisited => dph;

      internal int Generation => dpc.Generation;

      /// <summary>
      /// Writes the opcode and then skips 4 positions in dqd; EmitArgument does the same after
      /// writing its argument.
      /// </summary>
      internal void EmitReturn()
      {
        dqd.Write(Eval.Emitter.Code.Return);
        dqd.Skip(4);
      }

      internal void EmitArgument(Eval.Argument argument)
      {
        dqd.Write(Eval.Emitter.Code.Argument);
        dqd.Write(argument);
        dqd.Skip(4);
      }

      /// <summary>
      /// True only when dnz is at most 65535 and doa is at most 255.
      /// </summary>
      internal bool IsWithinLegacyLimits()
      {
        return dnz <= 65535 && !(doa > 255);
      }
      #endregion // Simple Functions

      #region Formula Execution
      /// <summary>
      /// Runs formulas cell by cell, using dnl as the current cursor and dpr as a lookahead one
      /// cell further on. Returns true if cancelled and false once dpr has no further cells.
      /// </summary>
      private bool RunFormulas()
      {
        CellStore.FormulaEntry[] entries = Formulas();
        int index = dnl.FormulaIndex();
        while (true)
        {
          if (IsCancelled())
            return true;
          ValueStore.Slot[] slots = dnl.Slots();
          int position = dnl.Position();
          // Execution is bracketed on the slot, and the formula index is read back from the slot
          // afterwards because execution can change it.
          slots[position].BeginFormula();
          entries[index].Formula().Execute(ref this);
          slots[position].EndFormula();
          // Formulas() is fetched again because executing a formula can replace the entries array.
          index = slots[position].FormulaIndex();
          entries = Formulas();
          entries[index].SetLastRow(CurrentRow());
          if (!dpr.IsAtEnd())
            dpr.MoveNext();
          // The same entry continues when its row range covers the next row and dpr sits on that
          // row of the same owner.
          if (CurrentRow() < entries[index].LastRow && CurrentRow() + 1 == dpr.Row()
            && object.ReferenceEquals(dnl.Owner(), dpr.Owner()))
          {
            dnl.Advance();
          }
          else
          {
            // Otherwise execution moves to the next chained entry if dpr is at its first row.
            // Failing that, it takes whatever formula dpr holds, or stops at the end.
            index = entries[index].Next();
            if (index != 0 && entries[index].FirstRow == dpr.Row()
              && object.ReferenceEquals(entries[index].Owner, dpr.Owner()))
            {
              dnl = dpr;
              dno = dns = dnl.Column();
              dnu = dnl.Values();
            }
            else if (!dpr.IsAtEnd())
            {
              dnl = dpr;
              dno = dns = dnl.Column();
              dnu = dnl.Values();
              index = dnl.FormulaIndex();
              dnv = entries[index].Chain();
            }
            else
            {
              return false;
            }
          }
          // dnn and dnr follow the cursor's row, and dpr is re-seeked so it stays one cell ahead.
          dnn = dnr = dnl.Row();
          dpr.Seek(dpr.FormulaIndex());
        }
      }

      /// <summary>
      /// Executes up to three rows of a formula entry, timing each run with Clock.Ticks, and
      /// derives a new batch size from dqh divided by the last elapsed time. row and remaining are
      /// advanced for the caller.
      /// </summary>
      internal void MeasureFormula(int index, ref int row, ref int remaining)
      {
        CellStore.FormulaEntry[] entries = Formulas();
        int batch = entries[index].BatchSize();
        int runs = entries[index].RunCount();
        long limit = batch != 0 ? dqh / batch : long.MaxValue;
        long start = Clock.Ticks();
        while (true)
        {
          dnr = row;
          SetRow(row);
          entries[index].Formula().Execute(ref this);
          row = row + 1;
          remaining = remaining - 1;
          runs++;
          dnl.Advance();
          long now = Clock.Ticks();
          long elapsed = now - start;
          // A run that takes at least as long as the current limit ends measuring and fixes runs
          // at 3; otherwise the limit shrinks to this run's time.
          if (elapsed >= limit)
          {
            runs = 3;
            break;
          }
          limit = elapsed;
          if (runs == 3 || remaining == 0)
            break;
          start = now;
        }
        // For example, dqh of 1000 and a limit of 40 give 25 per batch; that value is adopted when
        // it exceeds the old batch and is below 509. A larger value is capped at 509 and measuring
        // stops.
        if (limit != 0L)
        {
          long perBatch = Math.Max(dqh / limit, 1L);
          if (perBatch > batch && perBatch < 509L)
          {
            batch = (int)perBatch;
          }
          else
          {
            if (perBatch > batch)
              batch = 509;
            runs = 3;
          }
        }
        else
        {
          // A run too fast to time gives the maximum batch of 509 and stops measuring.
          batch = 509;
          runs = 3;
        }
        entries[index].SetLastRow(row - 1);
        entries[index].SetBatchSize(batch);
        entries[index].SetRunCount(runs);
      }

      /// <summary>
      /// Calculates the entries linked from index through Next(), where 0 ends the chain. A full
      /// calculation allows up to 6 passes per entry and an on-demand one allows 1. Returns true if
      /// cancelled.
      /// </summary>
      internal bool CalculateChain(int index)
      {
        CellStore.FormulaEntry[] entries = Formulas();
        CalcChain chain = Chain();
        if (IsCancelled())
          return true;
        bool fullCalc = !dpc.CalculationOnDemand || chain.IsActive();
        int maxPasses = fullCalc ? 6 : 1;
        bool pending = false;
        int probe = index;
        // The chain is calculated only if at least one linked entry still has passes left;
        // otherwise it returns at once.
        do
        {
          if (entries[probe].PassCount() < maxPasses)
          {
            pending = true;
            break;
          }
          probe = entries[probe].Next();
        } while (probe != 0);
        if (!pending)
          return IsCancelled();
        if (IsCancelled())
          return true;
        // Every linked entry is marked Dirty before any entry is calculated.
        int dirty = index;
        do
        {
          entries[dirty].SetState(CellState.Dirty);
          dirty = entries[dirty].Next();
        } while (dirty != 0);
        Eval.CycleMode mode = fullCalc ? Eval.CycleMode.Iterate : Eval.CycleMode.Single;
        while (true)
        {
          if (entries[index].PassCount() < maxPasses)
          {
            if (IsCancelled())
              return true;
            int firstRow = entries[index].FirstRow;
            int rowCount = entries[index].LastRow - firstRow + 1;
            doj = entries[index].Dependent();
            MoveTo(entries[index].Owner, firstRow);
            Eval.Formula formula = entries[index].Formula();
            // For sheet-dependent formulas the sheet-bounds check is combined bitwise with the
            // calculation status, so a failed check changes the status.
            Eval.Formula.Status status = formula.UsesSheet()
              ? CheckSheet(Worksheet().Bounds) & formula.Calculate(ref this, rowCount, mode, false)
              : formula.Calculate(ref this, rowCount, mode, false);
            // Success requires exactly the Calculated and Stored flags. The entry then gains a
            // pass and is re-added to the chain, as a cycle when dol is set, with 255 as the upper
            // limit.
            if (status == (Eval.Formula.Status.Calculated | Eval.Formula.Status.Stored))
            {
              entries[index].SetState(CellState.Calculated);
              entries[index].SetPassCount(entries[index].PassCount() + 1);
              int next = entries[index].Next();
              if (dol != 0)
              {
                if (fullCalc && dok < 255)
                {
                  chain.AddCycle(dok, index, dol);
                  if (doi || !CalcSettings.Sequential)
                    entries[index].ClearDirty();
                }
                dol = 0;
              }
              else if (fullCalc && dok + 1 < 255)
              {
                chain.Add(dok + 1, index);
                if (doi || !CalcSettings.Sequential)
                  entries[index].ClearDirty();
              }
              doi = false;
              dok = -1;
              index = next;
              if (next != 0)
                continue;
              return IsCancelled();
            }
            // The calculation stopped part way, so the current entry is re-read from the cursor.
            index = dnl.FormulaIndex();
            doi = false;
            dok = -1;
            // When doo is set, the entry's pass count is reset and it is moved out of the chain
            // into doo while doo's lock is held. Unless dnv is active, doo is merged back into the
            // chain, and the run restarts after doj or at the chain head.
            if (doo != null)
            {
              doo.Prepare();
              entries[index].SetPassCount(0);
              Chain().Remove(index);
              lock (doo)
              {
                if (dol != 0)
                {
                  doo.AddRange(index, dol, true, true);
                  dol = 0;
                }
                else
                {
                  doo.Insert(index, false);
                }
              }
              if (!dnv.IsActive())
                Chain().Merge(doo, true);
              doo = null;
              doh = false;
              // On restart, consecutive Waiting entries from the restart point are set to Ready.
              index = doj != 0 ? entries[doj].Next() : chain.First();
              if (index != 0)
              {
                int waiting = index;
                while (entries[waiting].State() == CellState.Waiting)
                {
                  entries[waiting].SetState(CellState.Ready);
                  if ((waiting = entries[waiting].Next()) == 0)
                    break;
                }
                continue;
              }
              return IsCancelled();
            }
            dol = 0;
            // When doh is set, the entry uses up a pass and the run restarts after doj or at the
            // chain head.
            if (doh)
            {
              doh = false;
              entries[index].SetPassCount(entries[index].PassCount() + 1);
              index = doj != 0 ? entries[doj].Next() : chain.First();
              if (index == 0)
                return IsCancelled();
              int waiting = index;
              while (entries[waiting].State() == CellState.Waiting)
              {
                entries[waiting].SetState(CellState.Ready);
                if ((waiting = entries[waiting].Next()) == 0)
                  break;
              }
              continue;
            }
            // In any other incomplete case the entry uses up a pass and is still marked
            // Calculated; an entry with no passes left is also marked Calculated.
            entries[index].SetPassCount(entries[index].PassCount() + 1);
          }
          entries[index].SetState(CellState.Calculated);
          if ((index = entries[index].Next()) == 0)
            break;
        }
        return IsCancelled();
      }
      #endregion // Formula Execution
      #endregion // Member Functions
    }
    #endregion //struct RT
  }
  #endregion // class CalculationFunctions
}
