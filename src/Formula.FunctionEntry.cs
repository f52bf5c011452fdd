/*
 * Holds static helpers for FormulaCore. They cover character-code range tests and folding, masked
 * node-flag tests, normal and lognormal distribution math, and a check for whether a name must be
 * quoted in formula text. They also turn an XPath node's text into a number, date, boolean or text
 * value, and wrap evaluation for Formula2 and FormulaResult arguments. FunctionEntry describes a
 * function by its CalcEngine.ATFuncNum id: its static constructor fills a 234-slot name table, and
 * each instance reads its name from that table and marks a fixed set of ids as future functions.
 * ResultFactory chains entries as they are defined and, once Commit has built its dictionary,
 * finds them by name. KernelQueue is a separate case-insensitive name index for FunctionInfo
 * objects.
 */
using SpreadsheetGear;
using System;
using System.Xml.XPath;

internal partial class FormulaCore
{
    private static int GetDaysInMonth(int year, int month)
    {
        // The two helpers differ only in which leap-year test of DateTimeUtil picks the table. month must
        // be from 1 to 12.
        if (!DateTimeUtil.IsLeapYear(year))
        {
            // Both tables keep a 0 in slot 0, so month indexes them directly. A month of 0 reads
            // 0, while 13 or more, or a negative month, throws IndexOutOfRangeException.
            return DaysInMonthCommon[month];
        }
        return DaysInMonthLeap[month];
    }

    /// <summary>
    /// Uses the same tables and month range as GetDaysInMonth, but IsExcelLeapYear decides the leap
    /// year. The two methods can therefore return different February lengths for any year on which
    /// the two tests disagree.
    /// </summary>
    private static int GetDaysInMonthAlternate(int year, int month)
    {
        if (!DateTimeUtil.IsExcelLeapYear(year))
        {
            return DaysInMonthCommon[month];
        }
        return DaysInMonthLeap[month];
    }

    /// <summary>
    /// Runs TryParseComparison on a cursor over the whole buffer. On success the buffer length is
    /// cut to the characters the cursor consumed: with a length of 5 and 3 characters left unread,
    /// SetLength is given 2. On failure text keeps its length, and code holds whatever
    /// TryParseComparison left in it.
    /// </summary>
    internal static bool TryParseCode(WorkbookCulture charInfo, ref EscapedNameBuffer text, ref FormulaTokens.FormulaTokenCode code)
    {
        TextCursor lexer = new TextCursor(charInfo, text);
        if (lexer.TryParseComparison(ref code))
        {
            text.SetLength(text.GetLength() - lexer.Remaining);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Folds the two upper ranges onto 32..63. Codes of 96 and above lose 64, codes from 64 to 95
    /// lose 32, and codes below 64 come back unchanged. For example, 100 becomes 36, 70 becomes 38
    /// and 20 stays 20. Codes of 128 and above also lose only 64, so they stay at 64 or higher.
    /// </summary>
    internal static FormulaTokens.FormulaTokenCode NormalizeCharCode(FormulaTokens.FormulaTokenCode code)
    {
        if ((int)code >= 96)
        {
            return (FormulaTokens.FormulaTokenCode)((int)code - 64);
        }
        if ((int)code >= 64)
        {
            return (FormulaTokens.FormulaTokenCode)((int)code - 32);
        }
        return code;
    }

    /// <summary>
    /// Only a lower bound is tested, so every code from 96 upward counts as lower case here,
    /// including codes beyond 127.
    /// </summary>
    internal static bool IsLowerCaseCode(FormulaTokens.FormulaTokenCode code)
    {
        return (int)code >= 96;
    }

    /// <summary>
    /// True for 32..63 and for 96 upward; 0..31 and 64..95 are not letters here. For example, 40
    /// and 100 give true, while 70 and 10 give false.
    /// </summary>
    internal static bool IsLetterCode(FormulaTokens.FormulaTokenCode code)
    {
        return IsLowerCaseCode(code) || IsUpperCaseCode(code);
    }

    /// <summary>
    /// Masks flags with a fixed pattern and requires an exact match. Bits outside the mask are
    /// ignored, but every bit inside it must equal the target value, so an extra bit inside the
    /// mask makes the test fail.
    /// </summary>
    internal static bool IsPrimaryKind(NodeFlags flags)
    {
        return (flags & (NodeFlags)16436) == (NodeFlags)16384;
    }

    /// <summary>
    /// Same exact-match form as IsPrimaryKind, with its own mask and target value; bits outside
    /// this mask do not affect the result.
    /// </summary>
    internal static bool IsSecondaryKind(NodeFlags flags)
    {
        return (flags & (NodeFlags)16432) == (NodeFlags)16416;
    }

    /// <summary>
    /// True only when none of 셳, 식 and 쎒 is set; any other bits in flags do not matter.
    /// </summary>
    internal static bool HasNoKindFlags(NodeFlags flags)
    {
        return (flags & (NodeFlags.셳 | NodeFlags.식 | NodeFlags.쎒)) == (NodeFlags)0;
    }

    /// <summary>
    /// True only when 쓼 is set and 셳, 식 and 쎒 are all clear. Other bits are ignored, so a value
    /// with 쓼 plus unrelated bits still passes.
    /// </summary>
    internal static bool HasOnlyExtraFlag(NodeFlags flags)
    {
        return (flags & (NodeFlags.셳 | NodeFlags.식 | NodeFlags.쎒 | NodeFlags.쓼)) == NodeFlags.쓼;
    }

    /// <summary>
    /// Only the upper bound is tested, so a negative code cast into the enum also counts as low
    /// range.
    /// </summary>
    internal static bool IsLowRangeCode(FormulaTokens.FormulaTokenCode code)
    {
        return (int)code < 32;
    }

    /// <summary>
    /// The range tests split codes at 32, 64 and 96: low below 32, upper case from 32 to 63, mid
    /// from 64 to 95, and lower case from 96 upward.
    /// </summary>
    internal static bool IsUpperCaseCode(FormulaTokens.FormulaTokenCode code)
    {
        return (int)code >= 32 && (int)code < 64;
    }

    internal static bool IsMidRangeCode(FormulaTokens.FormulaTokenCode code)
    {
        return (int)code >= 64 && (int)code < 96;
    }

    /// <summary>
    /// True for every code below 32 and for 64..95, which are exactly the codes that IsLetterCode
    /// rejects.
    /// </summary>
    internal static bool IsMidOrLowRangeCode(FormulaTokens.FormulaTokenCode code)
    {
        return IsMidRangeCode(code) || IsLowRangeCode(code);
    }

    /// <summary>
    /// Computes the lognormal density 1/(x·σ·√(2π))·exp(−½((ln x − mean)/σ)²), with x and σ folded
    /// under one square root. Since both are squared there and in the exponent, a negative
    /// standardDeviation gives the same result as its absolute value. For x of 0 the first factor
    /// is infinite and the exponential is 0, so the product is NaN. A negative x makes Math.Log
    /// return NaN.
    /// </summary>
    internal static double LogNormalDensity(double x, double mean, double standardDeviation)
    {
        return 1d / System.Math.Sqrt(2 * System.Math.PI * x * x * standardDeviation * standardDeviation) * System.Math.Exp(-0.5 * System.Math.Pow((System.Math.Log(x) - mean) / standardDeviation, 2));
    }

    /// <summary>
    /// Checks the whole buffer by passing its full length to the ranged overload.
    /// </summary>
    internal static bool NeedsQuoting(WorkbookCulture charInfo, ref EscapedNameBuffer text, bool allowLeadingDigit)
    {
        return NeedsQuoting(charInfo, ref text, 0, text.GetLength(), allowLeadingDigit);
    }

    /// <summary>
    /// Reports whether the length characters from start must be quoted. It returns true for any of
    /// these: a first character that cannot open a name, a lone C or R, a C or R followed by digits
    /// that 関 accepts, a later character that is not a name character, or a whole range that parses
    /// as an A1 cell reference. An empty range returns false.
    /// </summary>
    internal static bool NeedsQuoting(WorkbookCulture charInfo, ref EscapedNameBuffer text, int start, int length, bool allowLeadingDigit)
    {
        if (length > 0)
        {
            char c = text.CharAt(start);
            // A leading character that is no name start is allowed only when allowLeadingDigit
            // is set and it is a digit. Otherwise quoting is required.
            if (!WorkbookCulture.IsNameStart(c))
            {
                if (!allowLeadingDigit || !WorkbookCulture.IsDigit(c))
                {
                    return true;
                }
            }
            // Upper-casing through charInfo lets a lower-case c or r take the same path as C and
            // R.
            char c2 = charInfo.ToUpper(c);
            if (c2 == 'C' || c2 == 'R')
            {
                // A single C or R on its own always needs quoting, before any digits are examined.
                if (length == 1)
                {
                    return true;
                }
                // For text such as R5, the digits after the letter are read as an integer and
                // lowered by one before 関's test. So R5 passes 4 to 삾, and C5 passes 4 to 식.
                if (WorkbookCulture.IsDigit(text.CharAt(start + 1)))
                {
                    TextCursor lexer = new TextCursor(charInfo, text, start + 1, start + length);
                    int number;
                    // The cursor stops at start + length, so digits past the range are never read.
                    // If no integer can be read, this check is skipped and the character loop
                    // below still runs.
                    if (lexer.TryReadInteger(out number))
                    {
                        number--;
                        if (((c2 == 'R') ? 関.삾(number) : 関.식(number)))
                        {
                            return true;
                        }
                    }
                }
            }
            // The A1 test can apply only when the first character is an ASCII letter. A digit or
            // non-ASCII first character leaves the flag false for the whole loop unless IsSameKind
            // changes it.
            bool mayBeCellReference = TextCursor.IsAsciiLetter(c);
            // Every later character must be a name character. mayBeCellReference tracks, character by
            // character, whether the text can still match an A1 reference shape.
            for (int j = 1; j < length; j++)
            {
                // previous keeps the character before the new c, so IsSameKind receives the new
                // character, its predecessor and the flag so far.
                char previous = c;
                c = text.CharAt(start + j);
                if (!WorkbookCulture.IsNameChar(c))
                {
                    return true;
                }
                mayBeCellReference = TextCursor.IsSameKind(c, previous, mayBeCellReference);
            }
            // Only a range still marked as reference-shaped pays for a full parse. If TryParseCell
            // accepts it as an A1 reference, the name would be read as a cell and must be quoted.
            // The parsed address is discarded.
            if (mayBeCellReference)
            {
                TextCursor lexer2 = new TextCursor(charInfo, text, start, start + length);
                if (lexer2.TryParseCell(0, 0, out CellAddress _, ReferenceStyle.A1))
                {
                    return true;
                }
            }
        }
        // Reached for an empty range and for text that passed every test above.
        return false;
    }

    /// <summary>
    /// Standardises x as (x − mean)/σ before calling the standard cumulative function. With mean 10
    /// and σ 2, an x of 14 is looked up at 2.
    /// </summary>
    internal static double NormalDistribution(double x, double mean, double standardDeviation)
    {
        return StandardNormalDistribution((x - mean) / standardDeviation);
    }

    /// <summary>
    /// Scales the standard inverse back to the requested distribution. For probability 0.5 the
    /// standard normal inverse is 0, so the result is mean.
    /// </summary>
    internal static double NormalInverse(double probability, double mean, double standardDeviation)
    {
        return StandardNormalInverse(probability) * standardDeviation + mean;
    }

    internal static double StandardNormalDensity(double x)
    {
        // Multiplies exp(−x²/2) by the constant 1/√(2π); at x = 0 the result is that constant,
        // about 0.3989.
        return System.Math.Exp(-(x * x) * 0.5) * 0.3989422804014327;
    }

    internal static double NormalDensity(double x, double mean, double standardDeviation)
    {
        // Dividing by σ rescales the standard density. With mean 0 and σ 2, an x of 2 gives
        // StandardNormalDensity(1) / 2.
        return StandardNormalDensity((x - mean) / standardDeviation) / standardDeviation;
    }

    internal static double StandardNormalDistribution(double x)
    {
        // The global:: prefix is needed because FormulaCore has its own method named
        // NormalDistribution, which would otherwise hide the type of that name.
        return global::NormalDistribution.Cumulative(x);
    }

    internal static double StandardNormalInverse(double probability)
    {
        return global::NormalDistribution.InverseCumulative(probability);
    }

    /// <summary>
    /// Compares by the underlying integer value and returns the larger one. On a tie, first is
    /// returned.
    /// </summary>
    internal static PrepareMode MaxOf(PrepareMode first, PrepareMode second)
    {
        if ((int)first < (int)second)
        {
            return second;
        }
        return first;
    }

    /// <summary>
    /// Any kind whose integer value is 11 or more counts as extended; there is no upper bound.
    /// </summary>
    private static bool IsExtendedKind(FormulaValueKind kind)
    {
        return (int)kind >= 11;
    }

    /// <summary>
    /// Converts the text of an XPath node into result. An attribute is read directly. Any other
    /// node is read through its first text child, and a node without one is treated as empty. Empty
    /// text sets result to ValueError.Value; unless tolerateEmpty is set, it also records that
    /// error in state.Error, while with tolerateEmpty the error lives only in result. Non-empty
    /// text ends up as a number, a boolean or text.
    /// </summary>
    private static void ReadNodeValue(ref CalcEngine.CalcContext state, CalcValue result, System.Xml.XPath.XPathNavigator navigator, bool tolerateEmpty)
    {
        XPathNodeType nodeType = navigator.NodeType;
        // XPathNavigator is a class, so a successful MoveToChild moves the very object the caller
        // passed; from here on it points at the text child.
        if (nodeType != System.Xml.XPath.XPathNodeType.Attribute && !navigator.MoveToChild(System.Xml.XPath.XPathNodeType.Text))
        {
            navigator = null;
        }
        // result.dnp is reused as the text buffer. Clearing it first matters: without this, a node
        // with no text would still see old characters and skip the empty case.
        result.dnp.Clear();
        if (navigator != null)
        {
            result.dnp.식(navigator.Value);
            // Outer white space is trimmed unless the nearest xml:space setting, found while
            // walking towards the root, is preserve.
            if (result.dnp.HasOuterWhiteSpace() && !IsSpacePreserved(navigator))
            {
                result.dnp.TrimWhiteSpace();
            }
        }
        if (result.dnp.GetLength() == 0)
        {
            result.SetValue(ValueError.Value);
            if (!tolerateEmpty)
            {
                state.Error = ValueError.Value;
                return;
            }
        }
        else
        {
            // The cursor uses WorkbookCulture.Invariant, so parsing does not follow any workbook's
            // culture settings.
            TextCursor lexer = new TextCursor(WorkbookCulture.Invariant, result.dnp);
            lexer.TrimEnd();
            // The parses are tried in order: plain number, then the forms that use state.IsDate1904,
            // then a boolean. The first one that succeeds wins, so text that reads as a number is
            // never taken as a boolean.
            if (lexer.ParseNumber(ref result.dno, false, false) != TextCursor.NumberFlags.Invalid)
            {
                result.MarkNumber();
                return;
            }
            int num = 0;
            if (lexer.TryParseDateTime(ref result.dno, ref num, state.IsDate1904, -1, false))
            {
                result.MarkNumber();
                return;
            }
            if (lexer.TryParseIsoDateTime(ref result.dno, state.IsDate1904))
            {
                result.MarkNumber();
                return;
            }
            if (lexer.TryParseBoolean(out bool flag))
            {
                // A boolean is accepted only when nothing follows it apart from spaces.
                // Otherwise the value falls through to MarkText.
                lexer.SkipSpaces();
                if (lexer.AtEnd)
                {
                    result.SetValue(flag);
                    return;
                }
            }
            // Text that none of the parses accepts stays in result.dnp and is marked as text.
            result.MarkText();
        }
    }

    /// <summary>
    /// Walks from the navigator's node towards the root and lets the nearest element that carries
    /// xml:space decide. preserve gives true and default gives false; any other value is passed
    /// over as if the attribute were absent. Reaching the root without a decision gives false. The
    /// navigator is moved upward in place, so after the call it no longer points at the starting
    /// node.
    /// </summary>
    private static bool IsSpacePreserved(System.Xml.XPath.XPathNavigator navigator)
    {
        while (true)
        {
            XPathNodeType nodeType = navigator.NodeType;
            if (nodeType == System.Xml.XPath.XPathNodeType.Root)
            {
                break;
            }
            if (nodeType == System.Xml.XPath.XPathNodeType.Element && navigator.HasAttributes)
            {
                // The namespace is the reserved XML one, so only xml:space matches. GetAttribute
                // returns an empty string when the attribute is missing, and that matches neither
                // value, so the walk goes on.
                string attribute = navigator.GetAttribute("space", "http://www.w3.org/XML/1998/namespace");
                if (attribute == "default")
                {
                    return false;
                }
                if (attribute == "preserve")
                {
                    return true;
                }
            }
            // From a text or attribute node, MoveToParent goes to the owning element, so the
            // starting node's own element is checked next.
            navigator.MoveToParent();
        }
        return false;
    }

    /// <summary>
    /// The Evaluate helpers only forward to the argument's own method together with state. This
    /// gives one call shape for Formula2 and FormulaResult arguments and leaves all error handling
    /// to those members.
    /// </summary>
    internal static int EvaluateInt(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.EvaluateAsInt(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.EvaluateNumber(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, Formula2 argument, double defaultValue)
    {
        // defaultValue is passed by reference to EvaluateNumberOr, but it is this method's own
        // copy, so the caller's variable is never changed.
        return argument.EvaluateNumberOr(ref state, ref defaultValue);
    }

    internal static bool EvaluateBool(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.EvaluateAsBool(ref state);
    }

    internal static int EvaluateInt(ref CalcEngine.CalcContext state, FormulaResult argument)
    {
        return argument.ToInt(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, FormulaResult argument)
    {
        return argument.ToNumber(ref state);
    }

    /// <summary>
    /// An empty value (an omitted argument) gives defaultValue, as the Formula2 overload does.
    /// </summary>
    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, FormulaResult argument, double defaultValue)
    {
        // IsEmpty is tested before any conversion, so ToNumber never runs for an empty value and
        // state is not touched in that case.
        return argument.IsEmpty() ? defaultValue : argument.ToNumber(ref state);
    }

    internal static bool EvaluateBool(ref CalcEngine.CalcContext state, FormulaResult argument)
    {
        return argument.ToBool(ref state);
    }

    /// <summary>
    /// Indexed by month from 1 to 12; slot 0 holds 0 so a month number needs no offset.
    /// </summary>
    private static byte[] DaysInMonthCommon = new byte[]{0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    /// <summary>
    /// Differs from DaysInMonthCommon only in the February slot.
    /// </summary>
    private static byte[] DaysInMonthLeap = new byte[]{0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    /// <summary>
    /// Seven rows of seven bytes each; the first and last rows are left all zero by new byte[7].
    /// </summary>
    internal static byte[][] WeekdayOrderTable = new byte[][]
    {
        new byte[7],
        new byte[]{0, 1, 2, 3, 4, 5, 0},
        new byte[]{0, 5, 1, 2, 3, 4, 0},
        new byte[]{0, 4, 5, 1, 2, 3, 0},
        new byte[]{0, 3, 4, 5, 1, 2, 0},
        new byte[]{0, 2, 3, 4, 5, 1, 0},
        new byte[7]
    };
    private static double DefaultScale = 1.0;
    internal static long[] BitMaskTable = new long[]
    {
        0L,
        140737488355328L,
        211106232532992L,
        246290604621824L,
        263882790666240L,
        272678883688448L,
        277076930199552L,
        279275953455104L,
        280375465082880L,
        280925220896768L,
        281200098803712L,
        281337537757184L,
        281406257233920L,
        281440616972288L,
        281457796841472L,
        281466386776064L,
        281470681743360L,
        281472829227008L,
        281473902968832L,
        281474439839744L,
        281474708275200L,
        281474842492928L,
        281474909601792L,
        281474943156224L,
        281474959933440L,
        281474968322048L,
        281474972516352L,
        281474974613504L,
        281474975662080L,
        281474976186368L,
        281474976448512L,
        281474976579584L,
        281474976645120L,
        281474976677888L,
        281474976694272L,
        281474976702464L,
        281474976706560L,
        281474976708608L,
        281474976709632L,
        281474976710144L,
        281474976710400L,
        281474976710528L,
        281474976710592L,
        281474976710624L,
        281474976710640L,
        281474976710648L,
        281474976710652L,
        281474976710654L,
        281474976710655L,
        281474976710655L,
        281474976710655L,
        281474976710655L,
        281474976710655L,
        281474976710655L
    };
    internal partial class FunctionEntry : FunctionInfo
    {
        /// <summary>
        /// This is indexed by the ATFuncNum value cast to a byte. It holds 234 slots, so every id
        /// must be below 234, and ids with no registered name read null.
        /// </summary>
        private static string[] FunctionNames;
        /// <summary>
        /// Link to the entry defined just before this one in ResultFactory's chain; null ends the
        /// chain.
        /// </summary>
        private FunctionEntry next;
        /// <summary>
        /// The base FunctionInfo is built with 255 for every FunctionEntry, so this field is where
        /// an entry keeps its own id as a byte.
        /// </summary>
        internal readonly byte FunctionIndex;
        /// <summary>
        /// Set only by the switch in the constructor; for every id the switch does not list it
        /// stays false.
        /// </summary>
        internal readonly bool IsFutureFunction;
        /// <summary>
        /// The static constructor has filled FunctionNames before this runs, so name comes from
        /// that table. An id with no registered name gets a null name, and ResultFactory.Commit
        /// then leaves the entry out of its index. The future switch and the name table are
        /// separate lists, so a new function may need entries in both. ASC, DBCS and ACCRINT, for
        /// instance, have names but are not marked future.
        /// </summary>
        internal FunctionEntry(CalcEngine.ATFuncNum id, int minArgs, int maxArgs, OperandClass returnKind, OperandClass defaultKind, OperandClass[] argumentKinds) : base(255, minArgs, maxArgs, returnKind, defaultKind, argumentKinds)
        {
            switch (id)
            {
                case CalcEngine.ATFuncNum.ACOT:
                case CalcEngine.ATFuncNum.ACOTH:
                case CalcEngine.ATFuncNum.AGGREGATE:
                case CalcEngine.ATFuncNum.ARABIC:
                case CalcEngine.ATFuncNum.AVERAGEIF:
                case CalcEngine.ATFuncNum.AVERAGEIFS:
                case CalcEngine.ATFuncNum.BAHTTEXT:
                case CalcEngine.ATFuncNum.BASE:
                case CalcEngine.ATFuncNum.BETA_DIST:
                case CalcEngine.ATFuncNum.BETA_INV:
                case CalcEngine.ATFuncNum.BINOM_DIST:
                case CalcEngine.ATFuncNum.BINOM_INV:
                case CalcEngine.ATFuncNum.BINOM_DIST_RANGE:
                case CalcEngine.ATFuncNum.BITAND:
                case CalcEngine.ATFuncNum.BITLSHIFT:
                case CalcEngine.ATFuncNum.BITOR:
                case CalcEngine.ATFuncNum.BITRSHIFT:
                case CalcEngine.ATFuncNum.BITXOR:
                case CalcEngine.ATFuncNum.CEILING_MATH:
                case CalcEngine.ATFuncNum.CEILING_PRECISE:
                case CalcEngine.ATFuncNum.CHISQ_DIST:
                case CalcEngine.ATFuncNum.CHISQ_DIST_RT:
                case CalcEngine.ATFuncNum.CHISQ_INV:
                case CalcEngine.ATFuncNum.CHISQ_INV_RT:
                case CalcEngine.ATFuncNum.CHISQ_TEST:
                case CalcEngine.ATFuncNum.COMBINA:
                case CalcEngine.ATFuncNum.CONCAT:
                case CalcEngine.ATFuncNum.CONFIDENCE_NORM:
                case CalcEngine.ATFuncNum.CONFIDENCE_T:
                case CalcEngine.ATFuncNum.COT:
                case CalcEngine.ATFuncNum.COTH:
                case CalcEngine.ATFuncNum.COUNTIFS:
                case CalcEngine.ATFuncNum.COVARIANCE_P:
                case CalcEngine.ATFuncNum.COVARIANCE_S:
                case CalcEngine.ATFuncNum.CSC:
                case CalcEngine.ATFuncNum.CSCH:
                case CalcEngine.ATFuncNum.CUBEKPIMEMBER:
                case CalcEngine.ATFuncNum.CUBEMEMBER:
                case CalcEngine.ATFuncNum.CUBEMEMBERPROPERTY:
                case CalcEngine.ATFuncNum.CUBERANKEDMEMBER:
                case CalcEngine.ATFuncNum.CUBESET:
                case CalcEngine.ATFuncNum.CUBESETCOUNT:
                case CalcEngine.ATFuncNum.CUBEVALUE:
                case CalcEngine.ATFuncNum.DAYS:
                case CalcEngine.ATFuncNum.DECIMAL:
                case CalcEngine.ATFuncNum.ENCODEURL:
                case CalcEngine.ATFuncNum.ERF_PRECISE:
                case CalcEngine.ATFuncNum.ERFC_PRECISE:
                case CalcEngine.ATFuncNum.EXPON_DIST:
                case CalcEngine.ATFuncNum.F_DIST:
                case CalcEngine.ATFuncNum.F_DIST_RT:
                case CalcEngine.ATFuncNum.F_INV:
                case CalcEngine.ATFuncNum.F_INV_RT:
                case CalcEngine.ATFuncNum.F_TEST:
                case CalcEngine.ATFuncNum.FILTERXML:
                case CalcEngine.ATFuncNum.FLOOR_MATH:
                case CalcEngine.ATFuncNum.FLOOR_PRECISE:
                case CalcEngine.ATFuncNum.FORECAST_ETS:
                case CalcEngine.ATFuncNum.FORECAST_ETS_CONFINT:
                case CalcEngine.ATFuncNum.FORECAST_ETS_SEASONALITY:
                case CalcEngine.ATFuncNum.FORECAST_ETS_STAT:
                case CalcEngine.ATFuncNum.FORECAST_LINEAR:
                case CalcEngine.ATFuncNum.FORMULATEXT:
                case CalcEngine.ATFuncNum.GAMMA:
                case CalcEngine.ATFuncNum.GAMMA_DIST:
                case CalcEngine.ATFuncNum.GAMMA_INV:
                case CalcEngine.ATFuncNum.GAMMALN_PRECISE:
                case CalcEngine.ATFuncNum.GAUSS:
                case CalcEngine.ATFuncNum.HYPGEOM_DIST:
                case CalcEngine.ATFuncNum.IFERROR:
                case CalcEngine.ATFuncNum.IFNA:
                case CalcEngine.ATFuncNum.IFS:
                case CalcEngine.ATFuncNum.IMCOSH:
                case CalcEngine.ATFuncNum.IMCOT:
                case CalcEngine.ATFuncNum.IMCSC:
                case CalcEngine.ATFuncNum.IMCSCH:
                case CalcEngine.ATFuncNum.IMSEC:
                case CalcEngine.ATFuncNum.IMSECH:
                case CalcEngine.ATFuncNum.IMSINH:
                case CalcEngine.ATFuncNum.IMTAN:
                case CalcEngine.ATFuncNum.ISFORMULA:
                case CalcEngine.ATFuncNum.ISO_CEILING:
                case CalcEngine.ATFuncNum.ISOWEEKNUM:
                case CalcEngine.ATFuncNum.LOGNORM_DIST:
                case CalcEngine.ATFuncNum.LOGNORM_INV:
                case CalcEngine.ATFuncNum.MAXIFS:
                case CalcEngine.ATFuncNum.MINIFS:
                case CalcEngine.ATFuncNum.MODE_MULT:
                case CalcEngine.ATFuncNum.MODE_SNGL:
                case CalcEngine.ATFuncNum.MUNIT:
                case CalcEngine.ATFuncNum.NEGBINOM_DIST:
                case CalcEngine.ATFuncNum.NETWORKDAYS_INTL:
                case CalcEngine.ATFuncNum.NORM_DIST:
                case CalcEngine.ATFuncNum.NORM_INV:
                case CalcEngine.ATFuncNum.NORM_S_DIST:
                case CalcEngine.ATFuncNum.NORM_S_INV:
                case CalcEngine.ATFuncNum.NUMBERVALUE:
                case CalcEngine.ATFuncNum.PDURATION:
                case CalcEngine.ATFuncNum.PERCENTILE_EXC:
                case CalcEngine.ATFuncNum.PERCENTILE_INC:
                case CalcEngine.ATFuncNum.PERCENTRANK_EXC:
                case CalcEngine.ATFuncNum.PERCENTRANK_INC:
                case CalcEngine.ATFuncNum.PERMUTATIONA:
                case CalcEngine.ATFuncNum.PHI:
                case CalcEngine.ATFuncNum.POISSON_DIST:
                case CalcEngine.ATFuncNum.QUARTILE_EXC:
                case CalcEngine.ATFuncNum.QUARTILE_INC:
                case CalcEngine.ATFuncNum.RANK_AVG:
                case CalcEngine.ATFuncNum.RANK_EQ:
                case CalcEngine.ATFuncNum.RRI:
                case CalcEngine.ATFuncNum.RTD:
                case CalcEngine.ATFuncNum.SEC:
                case CalcEngine.ATFuncNum.SECH:
                case CalcEngine.ATFuncNum.SHEET:
                case CalcEngine.ATFuncNum.SHEETS:
                case CalcEngine.ATFuncNum.SKEW_P:
                case CalcEngine.ATFuncNum.STDEV_P:
                case CalcEngine.ATFuncNum.STDEV_S:
                case CalcEngine.ATFuncNum.SUMIFS:
                case CalcEngine.ATFuncNum.SWITCH:
                case CalcEngine.ATFuncNum.TEXTJOIN:
                case CalcEngine.ATFuncNum.T_DIST:
                case CalcEngine.ATFuncNum.T_DIST_2T:
                case CalcEngine.ATFuncNum.T_DIST_RT:
                case CalcEngine.ATFuncNum.T_INV:
                case CalcEngine.ATFuncNum.T_INV_2T:
                case CalcEngine.ATFuncNum.T_TEST:
                case CalcEngine.ATFuncNum.UNICHAR:
                case CalcEngine.ATFuncNum.UNICODE:
                case CalcEngine.ATFuncNum.VAR_P:
                case CalcEngine.ATFuncNum.VAR_S:
                case CalcEngine.ATFuncNum.WEBSERVICE:
                case CalcEngine.ATFuncNum.WEIBULL_DIST:
                case CalcEngine.ATFuncNum.WORKDAY_INTL:
                case CalcEngine.ATFuncNum.XOR:
                case CalcEngine.ATFuncNum.Z_TEST:
                    IsFutureFunction = true;
                    break;
            }
            // The byte cast keeps only the low eight bits of id. The same cast is used when the
            // table is filled, so both sides agree on the slot.
            FunctionIndex = (byte)id;
            name = FunctionNames[FunctionIndex];
        }

        static FunctionEntry()
        {
            // The array must exist before the first SetFunctionName call, because every call
            // writes into it.
            FunctionNames = new string[234];
            // Each call writes the slot of its id, so if an id were registered twice the name set
            // last would remain.
            SetFunctionName(CalcEngine.ATFuncNum.AVERAGEIF, "AVERAGEIF");
            SetFunctionName(CalcEngine.ATFuncNum.AVERAGEIFS, "AVERAGEIFS");
            SetFunctionName(CalcEngine.ATFuncNum.BETA_DIST, "BETA.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.BETA_INV, "BETA.INV");
            SetFunctionName(CalcEngine.ATFuncNum.BINOM_DIST, "BINOM.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.BINOM_INV, "BINOM.INV");
            SetFunctionName(CalcEngine.ATFuncNum.CHISQ_DIST, "CHISQ.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.CHISQ_DIST_RT, "CHISQ.DIST.RT");
            SetFunctionName(CalcEngine.ATFuncNum.CHISQ_INV, "CHISQ.INV");
            SetFunctionName(CalcEngine.ATFuncNum.CHISQ_INV_RT, "CHISQ.INV.RT");
            SetFunctionName(CalcEngine.ATFuncNum.CHISQ_TEST, "CHISQ.TEST");
            SetFunctionName(CalcEngine.ATFuncNum.CONFIDENCE_NORM, "CONFIDENCE.NORM");
            SetFunctionName(CalcEngine.ATFuncNum.CONFIDENCE_T, "CONFIDENCE.T");
            SetFunctionName(CalcEngine.ATFuncNum.COUNTIFS, "COUNTIFS");
            SetFunctionName(CalcEngine.ATFuncNum.COVARIANCE_P, "COVARIANCE.P");
            SetFunctionName(CalcEngine.ATFuncNum.COVARIANCE_S, "COVARIANCE.S");
            SetFunctionName(CalcEngine.ATFuncNum.CUBEKPIMEMBER, "CUBEKPIMEMBER");
            SetFunctionName(CalcEngine.ATFuncNum.CUBEMEMBER, "CUBEMEMBER");
            SetFunctionName(CalcEngine.ATFuncNum.CUBEMEMBERPROPERTY, "CUBEMEMBERPROPERTY");
            SetFunctionName(CalcEngine.ATFuncNum.CUBERANKEDMEMBER, "CUBERANKEDMEMBER");
            SetFunctionName(CalcEngine.ATFuncNum.CUBESET, "CUBESET");
            SetFunctionName(CalcEngine.ATFuncNum.CUBESETCOUNT, "CUBESETCOUNT");
            SetFunctionName(CalcEngine.ATFuncNum.CUBEVALUE, "CUBEVALUE");
            SetFunctionName(CalcEngine.ATFuncNum.ERF_PRECISE, "ERF.PRECISE");
            SetFunctionName(CalcEngine.ATFuncNum.ERFC_PRECISE, "ERFC.PRECISE");
            SetFunctionName(CalcEngine.ATFuncNum.EXPON_DIST, "EXPON.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.F_DIST, "F.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.F_DIST_RT, "F.DIST.RT");
            SetFunctionName(CalcEngine.ATFuncNum.F_INV, "F.INV");
            SetFunctionName(CalcEngine.ATFuncNum.F_INV_RT, "F.INV.RT");
            SetFunctionName(CalcEngine.ATFuncNum.F_TEST, "F.TEST");
            SetFunctionName(CalcEngine.ATFuncNum.FLOOR_PRECISE, "FLOOR.PRECISE");
            SetFunctionName(CalcEngine.ATFuncNum.GAMMA_DIST, "GAMMA.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.GAMMA_INV, "GAMMA.INV");
            SetFunctionName(CalcEngine.ATFuncNum.GAMMALN_PRECISE, "GAMMALN.PRECISE");
            SetFunctionName(CalcEngine.ATFuncNum.HYPGEOM_DIST, "HYPGEOM.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.IFERROR, "IFERROR");
            SetFunctionName(CalcEngine.ATFuncNum.LOGNORM_DIST, "LOGNORM.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.LOGNORM_INV, "LOGNORM.INV");
            SetFunctionName(CalcEngine.ATFuncNum.MODE_MULT, "MODE.MULT");
            SetFunctionName(CalcEngine.ATFuncNum.MODE_SNGL, "MODE.SNGL");
            SetFunctionName(CalcEngine.ATFuncNum.NEGBINOM_DIST, "NEGBINOM.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.NETWORKDAYS_INTL, "NETWORKDAYS.INTL");
            SetFunctionName(CalcEngine.ATFuncNum.NORM_DIST, "NORM.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.NORM_INV, "NORM.INV");
            SetFunctionName(CalcEngine.ATFuncNum.NORM_S_DIST, "NORM.S.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.NORM_S_INV, "NORM.S.INV");
            SetFunctionName(CalcEngine.ATFuncNum.PERCENTILE_EXC, "PERCENTILE.EXC");
            SetFunctionName(CalcEngine.ATFuncNum.PERCENTILE_INC, "PERCENTILE.INC");
            SetFunctionName(CalcEngine.ATFuncNum.PERCENTRANK_EXC, "PERCENTRANK.EXC");
            SetFunctionName(CalcEngine.ATFuncNum.PERCENTRANK_INC, "PERCENTRANK.INC");
            SetFunctionName(CalcEngine.ATFuncNum.POISSON_DIST, "POISSON.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.QUARTILE_EXC, "QUARTILE.EXC");
            SetFunctionName(CalcEngine.ATFuncNum.QUARTILE_INC, "QUARTILE.INC");
            SetFunctionName(CalcEngine.ATFuncNum.RANK_AVG, "RANK.AVG");
            SetFunctionName(CalcEngine.ATFuncNum.RANK_EQ, "RANK.EQ");
            SetFunctionName(CalcEngine.ATFuncNum.STDEV_P, "STDEV.P");
            SetFunctionName(CalcEngine.ATFuncNum.STDEV_S, "STDEV.S");
            SetFunctionName(CalcEngine.ATFuncNum.SUMIFS, "SUMIFS");
            SetFunctionName(CalcEngine.ATFuncNum.T_DIST, "T.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.T_DIST_2T, "T.DIST.2T");
            SetFunctionName(CalcEngine.ATFuncNum.T_DIST_RT, "T.DIST.RT");
            SetFunctionName(CalcEngine.ATFuncNum.T_INV, "T.INV");
            SetFunctionName(CalcEngine.ATFuncNum.T_INV_2T, "T.INV.2T");
            SetFunctionName(CalcEngine.ATFuncNum.T_TEST, "T.TEST");
            SetFunctionName(CalcEngine.ATFuncNum.VAR_P, "VAR.P");
            SetFunctionName(CalcEngine.ATFuncNum.VAR_S, "VAR.S");
            SetFunctionName(CalcEngine.ATFuncNum.WEIBULL_DIST, "WEIBULL.DIST");
            SetFunctionName(CalcEngine.ATFuncNum.WORKDAY_INTL, "WORKDAY.INTL");
            SetFunctionName(CalcEngine.ATFuncNum.Z_TEST, "Z.TEST");
            SetFunctionName(CalcEngine.ATFuncNum.ACOT, "ACOT");
            SetFunctionName(CalcEngine.ATFuncNum.ACOTH, "ACOTH");
            SetFunctionName(CalcEngine.ATFuncNum.ARABIC, "ARABIC");
            SetFunctionName(CalcEngine.ATFuncNum.ASC, "ASC");
            SetFunctionName(CalcEngine.ATFuncNum.BAHTTEXT, "BAHTTEXT");
            SetFunctionName(CalcEngine.ATFuncNum.BASE, "BASE");
            SetFunctionName(CalcEngine.ATFuncNum.BINOM_DIST_RANGE, "BINOM.DIST.RANGE");
            SetFunctionName(CalcEngine.ATFuncNum.BITAND, "BITAND");
            SetFunctionName(CalcEngine.ATFuncNum.BITLSHIFT, "BITLSHIFT");
            SetFunctionName(CalcEngine.ATFuncNum.BITOR, "BITOR");
            SetFunctionName(CalcEngine.ATFuncNum.BITRSHIFT, "BITRSHIFT");
            SetFunctionName(CalcEngine.ATFuncNum.BITXOR, "BITXOR");
            SetFunctionName(CalcEngine.ATFuncNum.CEILING_MATH, "CEILING.MATH");
            SetFunctionName(CalcEngine.ATFuncNum.COMBINA, "COMBINA");
            SetFunctionName(CalcEngine.ATFuncNum.COT, "COT");
            SetFunctionName(CalcEngine.ATFuncNum.COTH, "COTH");
            SetFunctionName(CalcEngine.ATFuncNum.CSC, "CSC");
            SetFunctionName(CalcEngine.ATFuncNum.CSCH, "CSCH");
            SetFunctionName(CalcEngine.ATFuncNum.DAYS, "DAYS");
            SetFunctionName(CalcEngine.ATFuncNum.DBCS, "DBCS");
            SetFunctionName(CalcEngine.ATFuncNum.DECIMAL, "DECIMAL");
            SetFunctionName(CalcEngine.ATFuncNum.ENCODEURL, "ENCODEURL");
            SetFunctionName(CalcEngine.ATFuncNum.EUROCONVERT, "EUROCONVERT");
            SetFunctionName(CalcEngine.ATFuncNum.FILTERXML, "FILTERXML");
            SetFunctionName(CalcEngine.ATFuncNum.FLOOR_MATH, "FLOOR.MATH");
            SetFunctionName(CalcEngine.ATFuncNum.FORMULATEXT, "FORMULATEXT");
            SetFunctionName(CalcEngine.ATFuncNum.GAMMA, "GAMMA");
            SetFunctionName(CalcEngine.ATFuncNum.GAUSS, "GAUSS");
            SetFunctionName(CalcEngine.ATFuncNum.IFNA, "IFNA");
            SetFunctionName(CalcEngine.ATFuncNum.ISFORMULA, "ISFORMULA");
            SetFunctionName(CalcEngine.ATFuncNum.ISO_CEILING, "ISO.CEILING");
            SetFunctionName(CalcEngine.ATFuncNum.ISOWEEKNUM, "ISOWEEKNUM");
            SetFunctionName(CalcEngine.ATFuncNum.MUNIT, "MUNIT");
            SetFunctionName(CalcEngine.ATFuncNum.NUMBERVALUE, "NUMBERVALUE");
            SetFunctionName(CalcEngine.ATFuncNum.PDURATION, "PDURATION");
            SetFunctionName(CalcEngine.ATFuncNum.PERMUTATIONA, "PERMUTATIONA");
            SetFunctionName(CalcEngine.ATFuncNum.PHI, "PHI");
            SetFunctionName(CalcEngine.ATFuncNum.RRI, "RRI");
            SetFunctionName(CalcEngine.ATFuncNum.SEC, "SEC");
            SetFunctionName(CalcEngine.ATFuncNum.SECH, "SECH");
            SetFunctionName(CalcEngine.ATFuncNum.SHEET, "SHEET");
            SetFunctionName(CalcEngine.ATFuncNum.SHEETS, "SHEETS");
            SetFunctionName(CalcEngine.ATFuncNum.SKEW_P, "SKEW.P");
            SetFunctionName(CalcEngine.ATFuncNum.UNICHAR, "UNICHAR");
            SetFunctionName(CalcEngine.ATFuncNum.UNICODE, "UNICODE");
            SetFunctionName(CalcEngine.ATFuncNum.ACCRINT, "ACCRINT");
            SetFunctionName(CalcEngine.ATFuncNum.ACCRINTM, "ACCRINTM");
            SetFunctionName(CalcEngine.ATFuncNum.AGGREGATE, "AGGREGATE");
            SetFunctionName(CalcEngine.ATFuncNum.AMORDEGRC, "AMORDEGRC");
            SetFunctionName(CalcEngine.ATFuncNum.AMORLINC, "AMORLINC");
            SetFunctionName(CalcEngine.ATFuncNum.BESSELI, "BESSELI");
            SetFunctionName(CalcEngine.ATFuncNum.BESSELJ, "BESSELJ");
            SetFunctionName(CalcEngine.ATFuncNum.BESSELK, "BESSELK");
            SetFunctionName(CalcEngine.ATFuncNum.BESSELY, "BESSELY");
            SetFunctionName(CalcEngine.ATFuncNum.BIN2DEC, "BIN2DEC");
            SetFunctionName(CalcEngine.ATFuncNum.BIN2HEX, "BIN2HEX");
            SetFunctionName(CalcEngine.ATFuncNum.BIN2OCT, "BIN2OCT");
            SetFunctionName(CalcEngine.ATFuncNum.COMPLEX, "COMPLEX");
            SetFunctionName(CalcEngine.ATFuncNum.CONVERT, "CONVERT");
            SetFunctionName(CalcEngine.ATFuncNum.COUPDAYBS, "COUPDAYBS");
            SetFunctionName(CalcEngine.ATFuncNum.COUPDAYS, "COUPDAYS");
            SetFunctionName(CalcEngine.ATFuncNum.COUPDAYSNC, "COUPDAYSNC");
            SetFunctionName(CalcEngine.ATFuncNum.COUPNCD, "COUPNCD");
            SetFunctionName(CalcEngine.ATFuncNum.COUPNUM, "COUPNUM");
            SetFunctionName(CalcEngine.ATFuncNum.COUPPCD, "COUPPCD");
            SetFunctionName(CalcEngine.ATFuncNum.CUMIPMT, "CUMIPMT");
            SetFunctionName(CalcEngine.ATFuncNum.CUMPRINC, "CUMPRINC");
            SetFunctionName(CalcEngine.ATFuncNum.DEC2BIN, "DEC2BIN");
            SetFunctionName(CalcEngine.ATFuncNum.DEC2HEX, "DEC2HEX");
            SetFunctionName(CalcEngine.ATFuncNum.DEC2OCT, "DEC2OCT");
            SetFunctionName(CalcEngine.ATFuncNum.DELTA, "DELTA");
            SetFunctionName(CalcEngine.ATFuncNum.DISC, "DISC");
            SetFunctionName(CalcEngine.ATFuncNum.DOLLARDE, "DOLLARDE");
            SetFunctionName(CalcEngine.ATFuncNum.DOLLARFR, "DOLLARFR");
            SetFunctionName(CalcEngine.ATFuncNum.DURATION, "DURATION");
            SetFunctionName(CalcEngine.ATFuncNum.EDATE, "EDATE");
            SetFunctionName(CalcEngine.ATFuncNum.EFFECT, "EFFECT");
            SetFunctionName(CalcEngine.ATFuncNum.EOMONTH, "EOMONTH");
            SetFunctionName(CalcEngine.ATFuncNum.ERF, "ERF");
            SetFunctionName(CalcEngine.ATFuncNum.ERFC, "ERFC");
            SetFunctionName(CalcEngine.ATFuncNum.FACTDOUBLE, "FACTDOUBLE");
            SetFunctionName(CalcEngine.ATFuncNum.FVSCHEDULE, "FVSCHEDULE");
            SetFunctionName(CalcEngine.ATFuncNum.GCD, "GCD");
            SetFunctionName(CalcEngine.ATFuncNum.GESTEP, "GESTEP");
            SetFunctionName(CalcEngine.ATFuncNum.HEX2BIN, "HEX2BIN");
            SetFunctionName(CalcEngine.ATFuncNum.HEX2DEC, "HEX2DEC");
            SetFunctionName(CalcEngine.ATFuncNum.HEX2OCT, "HEX2OCT");
            SetFunctionName(CalcEngine.ATFuncNum.IMABS, "IMABS");
            SetFunctionName(CalcEngine.ATFuncNum.IMAGINARY, "IMAGINARY");
            SetFunctionName(CalcEngine.ATFuncNum.IMARGUMENT, "IMARGUMENT");
            SetFunctionName(CalcEngine.ATFuncNum.IMCONJUGATE, "IMCONJUGATE");
            SetFunctionName(CalcEngine.ATFuncNum.IMCOS, "IMCOS");
            SetFunctionName(CalcEngine.ATFuncNum.IMDIV, "IMDIV");
            SetFunctionName(CalcEngine.ATFuncNum.IMEXP, "IMEXP");
            SetFunctionName(CalcEngine.ATFuncNum.IMLN, "IMLN");
            SetFunctionName(CalcEngine.ATFuncNum.IMLOG10, "IMLOG10");
            SetFunctionName(CalcEngine.ATFuncNum.IMLOG2, "IMLOG2");
            SetFunctionName(CalcEngine.ATFuncNum.IMPOWER, "IMPOWER");
            SetFunctionName(CalcEngine.ATFuncNum.IMPRODUCT, "IMPRODUCT");
            SetFunctionName(CalcEngine.ATFuncNum.IMREAL, "IMREAL");
            SetFunctionName(CalcEngine.ATFuncNum.IMSIN, "IMSIN");
            SetFunctionName(CalcEngine.ATFuncNum.IMSQRT, "IMSQRT");
            SetFunctionName(CalcEngine.ATFuncNum.IMSUB, "IMSUB");
            SetFunctionName(CalcEngine.ATFuncNum.IMSUM, "IMSUM");
            SetFunctionName(CalcEngine.ATFuncNum.INTRATE, "INTRATE");
            SetFunctionName(CalcEngine.ATFuncNum.ISEVEN, "ISEVEN");
            SetFunctionName(CalcEngine.ATFuncNum.ISODD, "ISODD");
            SetFunctionName(CalcEngine.ATFuncNum.LCM, "LCM");
            SetFunctionName(CalcEngine.ATFuncNum.MDURATION, "MDURATION");
            SetFunctionName(CalcEngine.ATFuncNum.MROUND, "MROUND");
            SetFunctionName(CalcEngine.ATFuncNum.MULTINOMIAL, "MULTINOMIAL");
            SetFunctionName(CalcEngine.ATFuncNum.NETWORKDAYS, "NETWORKDAYS");
            SetFunctionName(CalcEngine.ATFuncNum.NOMINAL, "NOMINAL");
            SetFunctionName(CalcEngine.ATFuncNum.OCT2BIN, "OCT2BIN");
            SetFunctionName(CalcEngine.ATFuncNum.OCT2DEC, "OCT2DEC");
            SetFunctionName(CalcEngine.ATFuncNum.OCT2HEX, "OCT2HEX");
            SetFunctionName(CalcEngine.ATFuncNum.ODDFPRICE, "ODDFPRICE");
            SetFunctionName(CalcEngine.ATFuncNum.ODDFYIELD, "ODDFYIELD");
            SetFunctionName(CalcEngine.ATFuncNum.ODDLPRICE, "ODDLPRICE");
            SetFunctionName(CalcEngine.ATFuncNum.ODDLYIELD, "ODDLYIELD");
            SetFunctionName(CalcEngine.ATFuncNum.PRICE, "PRICE");
            SetFunctionName(CalcEngine.ATFuncNum.PRICEDISC, "PRICEDISC");
            SetFunctionName(CalcEngine.ATFuncNum.PRICEMAT, "PRICEMAT");
            SetFunctionName(CalcEngine.ATFuncNum.QUOTIENT, "QUOTIENT");
            SetFunctionName(CalcEngine.ATFuncNum.RANDBETWEEN, "RANDBETWEEN");
            SetFunctionName(CalcEngine.ATFuncNum.RECEIVED, "RECEIVED");
            SetFunctionName(CalcEngine.ATFuncNum.SERIESSUM, "SERIESSUM");
            SetFunctionName(CalcEngine.ATFuncNum.SQL_REQUEST, "SQL.REQUEST");
            SetFunctionName(CalcEngine.ATFuncNum.SQRTPI, "SQRTPI");
            SetFunctionName(CalcEngine.ATFuncNum.TBILLEQ, "TBILLEQ");
            SetFunctionName(CalcEngine.ATFuncNum.TBILLPRICE, "TBILLPRICE");
            SetFunctionName(CalcEngine.ATFuncNum.TBILLYIELD, "TBILLYIELD");
            SetFunctionName(CalcEngine.ATFuncNum.WEBSERVICE, "WEBSERVICE");
            SetFunctionName(CalcEngine.ATFuncNum.WEEKNUM, "WEEKNUM");
            SetFunctionName(CalcEngine.ATFuncNum.WORKDAY, "WORKDAY");
            SetFunctionName(CalcEngine.ATFuncNum.XIRR, "XIRR");
            SetFunctionName(CalcEngine.ATFuncNum.XNPV, "XNPV");
            SetFunctionName(CalcEngine.ATFuncNum.YEARFRAC, "YEARFRAC");
            SetFunctionName(CalcEngine.ATFuncNum.YIELD, "YIELD");
            SetFunctionName(CalcEngine.ATFuncNum.YIELDDISC, "YIELDDISC");
            SetFunctionName(CalcEngine.ATFuncNum.YIELDMAT, "YIELDMAT");
            SetFunctionName(CalcEngine.ATFuncNum.IMCOSH, "IMCOSH");
            SetFunctionName(CalcEngine.ATFuncNum.IMCOT, "IMCOT");
            SetFunctionName(CalcEngine.ATFuncNum.IMCSC, "IMCSC");
            SetFunctionName(CalcEngine.ATFuncNum.IMCSCH, "IMCSCH");
            SetFunctionName(CalcEngine.ATFuncNum.IMSEC, "IMSEC");
            SetFunctionName(CalcEngine.ATFuncNum.IMSECH, "IMSECH");
            SetFunctionName(CalcEngine.ATFuncNum.IMSINH, "IMSINH");
            SetFunctionName(CalcEngine.ATFuncNum.IMTAN, "IMTAN");
            SetFunctionName(CalcEngine.ATFuncNum.CEILING_PRECISE, "CEILING.PRECISE");
            SetFunctionName(CalcEngine.ATFuncNum.XOR, "XOR");
            SetFunctionName(CalcEngine.ATFuncNum.RTD, "RTD");
            SetFunctionName(CalcEngine.ATFuncNum.CONCAT, "CONCAT");
            SetFunctionName(CalcEngine.ATFuncNum.FORECAST_ETS, "FORECAST.ETS");
            SetFunctionName(CalcEngine.ATFuncNum.FORECAST_ETS_CONFINT, "FORECAST.ETS.CONFINT");
            SetFunctionName(CalcEngine.ATFuncNum.FORECAST_ETS_SEASONALITY, "FORECAST.ETS.SEASONALITY");
            SetFunctionName(CalcEngine.ATFuncNum.FORECAST_ETS_STAT, "FORECAST.ETS.STAT");
            SetFunctionName(CalcEngine.ATFuncNum.FORECAST_LINEAR, "FORECAST.LINEAR");
            SetFunctionName(CalcEngine.ATFuncNum.IFS, "IFS");
            SetFunctionName(CalcEngine.ATFuncNum.MINIFS, "MINIFS");
            SetFunctionName(CalcEngine.ATFuncNum.MAXIFS, "MAXIFS");
            SetFunctionName(CalcEngine.ATFuncNum.SWITCH, "SWITCH");
            SetFunctionName(CalcEngine.ATFuncNum.TEXTJOIN, "TEXTJOIN");
        }

        /// <summary>Puts the name of a function into the slot of its id.</summary>
        private static void SetFunctionName(CalcEngine.ATFuncNum id, string name)
        {
            // Uses the same byte cast as the constructor, so the slot written here is the one the
            // constructor later reads.
            FunctionNames[(byte)id] = name;
        }

        /// <summary>
        /// The add-in and newer functions, chained as CalcEngine's static constructor defines them
        /// and found by name once CalcEngine.Commit has run.
        /// </summary>
        internal struct ResultFactory
        {
            /// <summary>
            /// Newest defined entry. Each Define pushes onto the front, so the chain runs from the
            /// last defined entry back to the first.
            /// </summary>
            private FunctionEntry first;

            /// <summary>
            /// Null until Commit runs, which makes Create return null for every name before then.
            /// </summary>
            private System.Collections.Generic.Dictionary<string, FunctionEntry> byName;

            /// <summary>A function given by its argument counts alone takes the classes of the add-in kernel (255).</summary>
            internal void Add(CalcEngine.ATFuncNum id, int minArgs, int maxArgs)
            {
                Define(id, minArgs, maxArgs, OperandClass.Value, OperandClass.RepeatedReference, CalcEngine.Templates);
            }

            internal void Add(CalcEngine.ATFuncNum id, int minArgs, int maxArgs, OperandClass returnKind, OperandClass defaultKind, OperandClass[] argumentKinds)
            {
                Define(id, minArgs, maxArgs, returnKind, defaultKind, argumentKinds);
            }

            /// <summary>
            /// The entry is built at once, so its name and future flag are fixed here.
            /// ResultFactory is a struct, so Define on a copy links the entry only into that copy;
            /// callers must work on the stored instance.
            /// </summary>
            internal void Define(CalcEngine.ATFuncNum id, int minArgs, int maxArgs, OperandClass returnKind, OperandClass defaultKind, OperandClass[] argumentKinds)
            {
                FunctionEntry entry = new FunctionEntry(id, minArgs, maxArgs, returnKind, defaultKind, argumentKinds);
                entry.next = first;
                first = entry;
            }

            /// <summary>Indexes every defined entry by its name (case-insensitive). The kernel table keeps the built-in functions only: an entry found there would skip the name node its id-255 call reads.</summary>
            internal void Commit(ref FunctionInfo.KernelQueue kernels)
            {
                // Each Commit builds a fresh dictionary from the whole chain. Entries defined
                // after a Commit can be found only once Commit runs again.
                byName = new System.Collections.Generic.Dictionary<string, FunctionEntry>(StringComparer.OrdinalIgnoreCase);
                for (FunctionEntry entry = first; entry != null; entry = entry.next)
                {
                    // The chain runs newest first, and a name already present is skipped. So when
                    // two entries share a name, compared case-insensitively, the one defined last
                    // is the one indexed. Entries with a null name are left out.
                    if (entry.name != null && !byName.ContainsKey(entry.name))
                    {
                        byName.Add(entry.name, entry);
                    }
                }
            }

            /// <summary>The entry whose name the cursor holds, or null.</summary>
            internal FunctionEntry Create(TextCursor cursor)
            {
                FunctionEntry entry;
                // The cursor's ToString is the key. Because the dictionary ignores case, SUMIFS
                // and sumifs find the same entry.
                if (byName != null && byName.TryGetValue(cursor.ToString(), out entry))
                {
                    return entry;
                }
                return null;
            }
        }
    }

    internal partial class FunctionInfo
    {
        /// <summary>The functions of the table that carry a name, found by name (case-insensitive).</summary>
        internal struct KernelQueue
        {
            /// <summary>
            /// Created on the first Add of a named kernel, so Lookup returns null until then.
            /// </summary>
            private System.Collections.Generic.Dictionary<string, FunctionInfo> byName;

            internal void Add(FunctionInfo kernel)
            {
                string text = kernel.GetName();
                if (text == null)
                {
                    // A kernel without a name could never be found by name, so it is not stored.
                    return;
                }
                if (byName == null)
                {
                    byName = new System.Collections.Generic.Dictionary<string, FunctionInfo>(StringComparer.OrdinalIgnoreCase);
                }
                // Assigning through the indexer replaces any earlier kernel of the same name,
                // compared case-insensitively, so the kernel added last wins.
                byName[text] = kernel;
            }

            internal FunctionInfo Lookup(TextCursor name)
            {
                FunctionInfo kernel;
                // Uses the same case-insensitive comparison as Add, so a name in any letter case
                // finds the stored kernel.
                if (byName != null && byName.TryGetValue(name.ToString(), out kernel))
                {
                    return kernel;
                }
                return null;
            }
        }
    }
}
