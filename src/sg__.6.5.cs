using SpreadsheetGear;
using System;
using System.Xml.XPath;

internal partial class 壔
{
    private static int GetDaysInMonth(int year, int month)
    {
        // The two helpers differ only in which leap-year test of DateTimeUtil picks the table. month must
        // be from 1 to 12.
        if (!DateTimeUtil.IsLeapYear(year))
        {
            return DaysInMonthCommon[month];
        }
        return DaysInMonthLeap[month];
    }

    private static int GetDaysInMonthAlternate(int year, int month)
    {
        if (!DateTimeUtil.IsExcelLeapYear(year))
        {
            return DaysInMonthCommon[month];
        }
        return DaysInMonthLeap[month];
    }

    internal static bool TryParseCode(霌 charInfo, ref EscapedNameBuffer text, ref 儍.쀉 code)
    {
        TextCursor lexer = new TextCursor(charInfo, text);
        if (lexer.TryParseComparison(ref code))
        {
            // On success, text is cut to the part the parser did not consume. The new length is
            // the old length minus the parser's remaining count.
            text.SetLength(text.GetLength() - lexer.Remaining);
            return true;
        }
        return false;
    }

    internal static 儍.쀉 NormalizeCharCode(儍.쀉 code)
    {
        // Codes at 96 and above map down by 64 and codes 64 to 95 map down by 32, so each upper
        // band folds onto the matching slot in the 32 to 63 band. For example, 100 becomes 36 and
        // 70 becomes 38. Codes below 64 are returned unchanged. The order matters: testing 64
        // first would send lowercase codes down by only 32.
        if ((int)code >= 96)
        {
            return (儍.쀉)((int)code - 64);
        }
        if ((int)code >= 64)
        {
            return (儍.쀉)((int)code - 32);
        }
        return code;
    }

    internal static bool IsLowerCaseCode(儍.쀉 code)
    {
        return (int)code >= 96;
    }

    internal static bool IsLetterCode(儍.쀉 code)
    {
        return IsLowerCaseCode(code) || IsUpperCaseCode(code);
    }

    internal static bool IsPrimaryKind(NodeFlags flags)
    {
        // 16436 is 0x4034 and 16384 is 0x4000. The test is true only when bit 0x4000 is set and
        // bits 0x20, 0x10 and 0x04 are all clear.
        return (flags & (NodeFlags)16436) == (NodeFlags)16384;
    }

    internal static bool IsSecondaryKind(NodeFlags flags)
    {
        // 16432 is 0x4030 and 16416 is 0x4020. The test is true only when bits 0x4000 and 0x20 are
        // set and bit 0x10 is clear. Bit 0x04 is not examined here, unlike in IsPrimaryKind.
        return (flags & (NodeFlags)16432) == (NodeFlags)16416;
    }

    internal static bool HasNoKindFlags(NodeFlags flags)
    {
        return (flags & (NodeFlags.셳 | NodeFlags.식 | NodeFlags.쎒)) == (NodeFlags)0;
    }

    internal static bool HasOnlyExtraFlag(NodeFlags flags)
    {
        // This is true only when the ꑦ bit is set and none of 龻, ꆙ or ꊈ are set. Other bits
        // outside the mask do not affect the result.
        return (flags & (NodeFlags.셳 | NodeFlags.식 | NodeFlags.쎒 | NodeFlags.쓼)) == NodeFlags.쓼;
    }

    internal static bool IsLowRangeCode(儍.쀉 code)
    {
        return (int)code < 32;
    }

    /// <summary>
    /// The code bands are below 32, 32 to 63, 64 to 95, and 96 and up. This helper and its siblings
    /// assume those boundaries, and NormalizeCharCode folds onto them.
    /// </summary>
    internal static bool IsUpperCaseCode(儍.쀉 code)
    {
        return (int)code >= 32 && (int)code < 64;
    }

    internal static bool IsMidRangeCode(儍.쀉 code)
    {
        return (int)code >= 64 && (int)code < 96;
    }

    internal static bool IsMidOrLowRangeCode(儍.쀉 code)
    {
        return IsMidRangeCode(code) || IsLowRangeCode(code);
    }

    internal static double LogNormalDensity(double x, double mean, double standardDeviation)
    {
        // This is the lognormal density, 1/(x·σ·√(2π))·exp(−(ln x − μ)²/(2σ²)). x must be greater
        // than 0 for the log to be defined. For example, with x = 1, μ = 0 and σ = 1, the result
        // is about 0.3989.
        return 1d / System.Math.Sqrt(2 * System.Math.PI * x * x * standardDeviation * standardDeviation) * System.Math.Exp(-0.5 * System.Math.Pow((System.Math.Log(x) - mean) / standardDeviation, 2));
    }

    internal static bool 뽔(霌 charInfo, ref EscapedNameBuffer text, bool allowLeadingDigit)
    {
        return 뽔(charInfo, ref text, 0, text.GetLength(), allowLeadingDigit);
    }

    /// <summary>
    /// This returns true when the text from start to start plus length cannot stand unquoted. That
    /// happens when the first character is not accepted, when a later character is not accepted, or
    /// when the text would read as a cell reference. An empty range never needs quoting.
    /// </summary>
    internal static bool 뽔(霌 charInfo, ref EscapedNameBuffer text, int start, int length, bool allowLeadingDigit)
    {
        if (length > 0)
        {
            char c = text.CharAt(start);
            // A leading character that is no name start is allowed only when allowLeadingDigit
            // is set and it is a digit. Otherwise quoting is required.
            if (!霌.IsNameStart(c))
            {
                if (!allowLeadingDigit || !霌.IsDigit(c))
                {
                    return true;
                }
            }
            char c2 = charInfo.ToUpper(c);
            // A lone C or R after mapping, or C or R followed by a number the checks below accept,
            // needs quoting. Otherwise it could be read as a reference in R1C1 style.
            if (c2 == 'C' || c2 == 'R')
            {
                if (length == 1)
                {
                    return true;
                }
                if (霌.IsDigit(text.CharAt(start + 1)))
                {
                    TextCursor lexer = new TextCursor(charInfo, text, start + 1, start + length);
                    int number;
                    if (lexer.TryReadInteger(out number))
                    {
                        // The parsed number is 1-based, and the check below takes a 0-based index.
                        // So R5 is tested as row index 4.
                        number--;
                        if (((c2 == 'R') ? 関.삾(number) : 関.식(number)))
                        {
                            return true;
                        }
                    }
                }
            }
            bool mayBeCellReference = TextCursor.IsAsciiLetter(c);
            // Every later character must be a name character. mayBeCellReference tracks, character by
            // character, whether the text can still match an A1 reference shape.
            for (int j = 1; j < length; j++)
            {
                char previous = c;
                c = text.CharAt(start + j);
                if (!霌.IsNameChar(c))
                {
                    return true;
                }
                mayBeCellReference = TextCursor.IsSameKind(c, previous, mayBeCellReference);
            }
            if (mayBeCellReference)
            {
                TextCursor lexer2 = new TextCursor(charInfo, text, start, start + length);
                // The A1 parse is tried only when the shape tracking still allows a reference.
                // This avoids running a full parse for names that cannot match.
                if (lexer2.TryParseCell(0, 0, out 龈 _, ReferenceStyle.A1))
                {
                    return true;
                }
            }
        }
        return false;
    }

    internal static double NormalDistribution(double x, double mean, double standardDeviation)
    {
        return StandardNormalDistribution((x - mean) / standardDeviation);
    }

    internal static double NormalInverse(double probability, double mean, double standardDeviation)
    {
        // This inverts the standard form and then undoes the standardisation. For example,
        // probability 0.5 with mean 10 and σ 2 gives 10.
        return StandardNormalInverse(probability) * standardDeviation + mean;
    }

    internal static double StandardNormalDensity(double x)
    {
        // 0.3989422804014327 is 1/√(2π). So at x = 0 the density is about 0.3989.
        return System.Math.Exp(-(x * x) * 0.5) * 0.3989422804014327;
    }

    internal static double NormalDensity(double x, double mean, double standardDeviation)
    {
        // Dividing by σ keeps the rescaled density integrating to 1. For example, with x = mean
        // and σ = 2, the result is about 0.1995.
        return StandardNormalDensity((x - mean) / standardDeviation) / standardDeviation;
    }

    internal static double StandardNormalDistribution(double x)
    {
        return global::NormalDistribution.Cumulative(x);
    }

    internal static double StandardNormalInverse(double probability)
    {
        return global::NormalDistribution.InverseCumulative(probability);
    }

    internal static PrepareMode MaxOf(PrepareMode first, PrepareMode second)
    {
        // This compares by underlying integer value. Ties return first.
        if ((int)first < (int)second)
        {
            return second;
        }
        return first;
    }

    private static bool IsExtendedKind(匱 kind)
    {
        return (int)kind >= 11;
    }

    /// <summary>
    /// Attribute nodes give their own value. For other nodes the first text child is read, and the
    /// navigator is left on that child. A node with no text child counts as empty. Empty text sets
    /// a Value error on the result, and that error also goes to state unless tolerateEmpty is set.
    /// </summary>
    private static void ReadNodeValue(ref CalcEngine.CalcContext state, CalcValue result, System.Xml.XPath.XPathNavigator navigator, bool tolerateEmpty)
    {
        XPathNodeType nodeType = navigator.NodeType;
        if (nodeType != System.Xml.XPath.XPathNodeType.Attribute && !navigator.MoveToChild(System.Xml.XPath.XPathNodeType.Text))
        {
            navigator = null;
        }
        result.dnp.쭙();
        if (navigator != null)
        {
            result.dnp.식(navigator.Value);
            // Whitespace is trimmed only when no enclosing xml:space="preserve" applies.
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
            TextCursor lexer = new TextCursor(霌.屝, result.dnp);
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
            result.MarkText();
        }
    }

    /// <summary>
    /// This walks up from the current node to the root and uses the nearest xml:space attribute on
    /// an element. An explicit "default" stops the search with false. With no attribute anywhere,
    /// the result is false. The navigator passed in is moved, so callers must not rely on its
    /// position afterwards.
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
            navigator.MoveToParent();
        }
        return false;
    }

    internal static int EvaluateInt(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.脭(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.EvaluateNumber(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, Formula2 argument, double defaultValue)
    {
        return argument.菺(ref state, ref defaultValue);
    }

    internal static bool EvaluateBool(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.敛(ref state);
    }

    internal static int EvaluateInt(ref CalcEngine.CalcContext state, 凇 argument)
    {
        return argument.ToInt(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, 凇 argument)
    {
        return argument.ToNumber(ref state);
    }

    /// <summary>
    /// defaultValue is not passed to dmc here, unlike the Formula2 overload.
    /// </summary>
    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, 凇 argument, double defaultValue)
    {
        return argument.ToNumber(ref state);
    }

    internal static bool EvaluateBool(ref CalcEngine.CalcContext state, 凇 argument)
    {
        return argument.ToBool(ref state);
    }

    /// <summary>
    /// Index 0 is a placeholder so that months index as 1 to 12 directly. The leap table differs
    /// from the common table only in February.
    /// </summary>
    private static byte[] DaysInMonthCommon = new byte[]{0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    private static byte[] DaysInMonthLeap = new byte[]{0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    /// <summary>
    /// Rows 0 and 6 are all zeros. Rows 1 to 5 each hold 1 to 5 in a rotated order in columns 1 to
    /// 5, and columns 0 and 6 are zero.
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
    /// <summary>
    /// Entry n has the top n bits of a 48-bit field set. For example, entry 1 is 2^47 and entry 2
    /// is 2^47 + 2^46. Entries 48 and above all equal 2^48 − 1, the full 48-bit mask, so indexes
    /// past 48 saturate.
    /// </summary>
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
    internal partial class FunctionEntry : 侣
    {
        /// <summary>
        /// This is indexed by the ATFuncNum value cast to a byte. It holds 234 slots, so every id
        /// must be below 234, and ids with no registered name read null.
        /// </summary>
        private static string[] FunctionNames;
        private FunctionEntry next;
        internal readonly byte FunctionIndex;
        internal readonly bool IsFutureFunction;
        /// <summary>
        /// IsFutureFunction marks ids that need the newer-function compatibility handling. Some
        /// names registered below, such as ASC, DBCS and the analysis functions, are deliberately
        /// not in this list.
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
            // This relies on the static constructor having filled FunctionNames before any
            // instance is built. The C# static constructor runs first, so that holds.
            FunctionIndex = (byte)id;
            name = FunctionNames[FunctionIndex];
        }

        /// <summary>
        /// Registration order does not matter, because each name goes into its own slot.
        /// Registering the same id twice keeps the later name.
        /// </summary>
        static FunctionEntry()
        {
            FunctionNames = new string[234];
            鳮(CalcEngine.ATFuncNum.AVERAGEIF, "AVERAGEIF");
            鳮(CalcEngine.ATFuncNum.AVERAGEIFS, "AVERAGEIFS");
            鳮(CalcEngine.ATFuncNum.BETA_DIST, "BETA.DIST");
            鳮(CalcEngine.ATFuncNum.BETA_INV, "BETA.INV");
            鳮(CalcEngine.ATFuncNum.BINOM_DIST, "BINOM.DIST");
            鳮(CalcEngine.ATFuncNum.BINOM_INV, "BINOM.INV");
            鳮(CalcEngine.ATFuncNum.CHISQ_DIST, "CHISQ.DIST");
            鳮(CalcEngine.ATFuncNum.CHISQ_DIST_RT, "CHISQ.DIST.RT");
            鳮(CalcEngine.ATFuncNum.CHISQ_INV, "CHISQ.INV");
            鳮(CalcEngine.ATFuncNum.CHISQ_INV_RT, "CHISQ.INV.RT");
            鳮(CalcEngine.ATFuncNum.CHISQ_TEST, "CHISQ.TEST");
            鳮(CalcEngine.ATFuncNum.CONFIDENCE_NORM, "CONFIDENCE.NORM");
            鳮(CalcEngine.ATFuncNum.CONFIDENCE_T, "CONFIDENCE.T");
            鳮(CalcEngine.ATFuncNum.COUNTIFS, "COUNTIFS");
            鳮(CalcEngine.ATFuncNum.COVARIANCE_P, "COVARIANCE.P");
            鳮(CalcEngine.ATFuncNum.COVARIANCE_S, "COVARIANCE.S");
            鳮(CalcEngine.ATFuncNum.CUBEKPIMEMBER, "CUBEKPIMEMBER");
            鳮(CalcEngine.ATFuncNum.CUBEMEMBER, "CUBEMEMBER");
            鳮(CalcEngine.ATFuncNum.CUBEMEMBERPROPERTY, "CUBEMEMBERPROPERTY");
            鳮(CalcEngine.ATFuncNum.CUBERANKEDMEMBER, "CUBERANKEDMEMBER");
            鳮(CalcEngine.ATFuncNum.CUBESET, "CUBESET");
            鳮(CalcEngine.ATFuncNum.CUBESETCOUNT, "CUBESETCOUNT");
            鳮(CalcEngine.ATFuncNum.CUBEVALUE, "CUBEVALUE");
            鳮(CalcEngine.ATFuncNum.ERF_PRECISE, "ERF.PRECISE");
            鳮(CalcEngine.ATFuncNum.ERFC_PRECISE, "ERFC.PRECISE");
            鳮(CalcEngine.ATFuncNum.EXPON_DIST, "EXPON.DIST");
            鳮(CalcEngine.ATFuncNum.F_DIST, "F.DIST");
            鳮(CalcEngine.ATFuncNum.F_DIST_RT, "F.DIST.RT");
            鳮(CalcEngine.ATFuncNum.F_INV, "F.INV");
            鳮(CalcEngine.ATFuncNum.F_INV_RT, "F.INV.RT");
            鳮(CalcEngine.ATFuncNum.F_TEST, "F.TEST");
            鳮(CalcEngine.ATFuncNum.FLOOR_PRECISE, "FLOOR.PRECISE");
            鳮(CalcEngine.ATFuncNum.GAMMA_DIST, "GAMMA.DIST");
            鳮(CalcEngine.ATFuncNum.GAMMA_INV, "GAMMA.INV");
            鳮(CalcEngine.ATFuncNum.GAMMALN_PRECISE, "GAMMALN.PRECISE");
            鳮(CalcEngine.ATFuncNum.HYPGEOM_DIST, "HYPGEOM.DIST");
            鳮(CalcEngine.ATFuncNum.IFERROR, "IFERROR");
            鳮(CalcEngine.ATFuncNum.LOGNORM_DIST, "LOGNORM.DIST");
            鳮(CalcEngine.ATFuncNum.LOGNORM_INV, "LOGNORM.INV");
            鳮(CalcEngine.ATFuncNum.MODE_MULT, "MODE.MULT");
            鳮(CalcEngine.ATFuncNum.MODE_SNGL, "MODE.SNGL");
            鳮(CalcEngine.ATFuncNum.NEGBINOM_DIST, "NEGBINOM.DIST");
            鳮(CalcEngine.ATFuncNum.NETWORKDAYS_INTL, "NETWORKDAYS.INTL");
            鳮(CalcEngine.ATFuncNum.NORM_DIST, "NORM.DIST");
            鳮(CalcEngine.ATFuncNum.NORM_INV, "NORM.INV");
            鳮(CalcEngine.ATFuncNum.NORM_S_DIST, "NORM.S.DIST");
            鳮(CalcEngine.ATFuncNum.NORM_S_INV, "NORM.S.INV");
            鳮(CalcEngine.ATFuncNum.PERCENTILE_EXC, "PERCENTILE.EXC");
            鳮(CalcEngine.ATFuncNum.PERCENTILE_INC, "PERCENTILE.INC");
            鳮(CalcEngine.ATFuncNum.PERCENTRANK_EXC, "PERCENTRANK.EXC");
            鳮(CalcEngine.ATFuncNum.PERCENTRANK_INC, "PERCENTRANK.INC");
            鳮(CalcEngine.ATFuncNum.POISSON_DIST, "POISSON.DIST");
            鳮(CalcEngine.ATFuncNum.QUARTILE_EXC, "QUARTILE.EXC");
            鳮(CalcEngine.ATFuncNum.QUARTILE_INC, "QUARTILE.INC");
            鳮(CalcEngine.ATFuncNum.RANK_AVG, "RANK.AVG");
            鳮(CalcEngine.ATFuncNum.RANK_EQ, "RANK.EQ");
            鳮(CalcEngine.ATFuncNum.STDEV_P, "STDEV.P");
            鳮(CalcEngine.ATFuncNum.STDEV_S, "STDEV.S");
            鳮(CalcEngine.ATFuncNum.SUMIFS, "SUMIFS");
            鳮(CalcEngine.ATFuncNum.T_DIST, "T.DIST");
            鳮(CalcEngine.ATFuncNum.T_DIST_2T, "T.DIST.2T");
            鳮(CalcEngine.ATFuncNum.T_DIST_RT, "T.DIST.RT");
            鳮(CalcEngine.ATFuncNum.T_INV, "T.INV");
            鳮(CalcEngine.ATFuncNum.T_INV_2T, "T.INV.2T");
            鳮(CalcEngine.ATFuncNum.T_TEST, "T.TEST");
            鳮(CalcEngine.ATFuncNum.VAR_P, "VAR.P");
            鳮(CalcEngine.ATFuncNum.VAR_S, "VAR.S");
            鳮(CalcEngine.ATFuncNum.WEIBULL_DIST, "WEIBULL.DIST");
            鳮(CalcEngine.ATFuncNum.WORKDAY_INTL, "WORKDAY.INTL");
            鳮(CalcEngine.ATFuncNum.Z_TEST, "Z.TEST");
            鳮(CalcEngine.ATFuncNum.ACOT, "ACOT");
            鳮(CalcEngine.ATFuncNum.ACOTH, "ACOTH");
            鳮(CalcEngine.ATFuncNum.ARABIC, "ARABIC");
            鳮(CalcEngine.ATFuncNum.ASC, "ASC");
            鳮(CalcEngine.ATFuncNum.BAHTTEXT, "BAHTTEXT");
            鳮(CalcEngine.ATFuncNum.BASE, "BASE");
            鳮(CalcEngine.ATFuncNum.BINOM_DIST_RANGE, "BINOM.DIST.RANGE");
            鳮(CalcEngine.ATFuncNum.BITAND, "BITAND");
            鳮(CalcEngine.ATFuncNum.BITLSHIFT, "BITLSHIFT");
            鳮(CalcEngine.ATFuncNum.BITOR, "BITOR");
            鳮(CalcEngine.ATFuncNum.BITRSHIFT, "BITRSHIFT");
            鳮(CalcEngine.ATFuncNum.BITXOR, "BITXOR");
            鳮(CalcEngine.ATFuncNum.CEILING_MATH, "CEILING.MATH");
            鳮(CalcEngine.ATFuncNum.COMBINA, "COMBINA");
            鳮(CalcEngine.ATFuncNum.COT, "COT");
            鳮(CalcEngine.ATFuncNum.COTH, "COTH");
            鳮(CalcEngine.ATFuncNum.CSC, "CSC");
            鳮(CalcEngine.ATFuncNum.CSCH, "CSCH");
            鳮(CalcEngine.ATFuncNum.DAYS, "DAYS");
            鳮(CalcEngine.ATFuncNum.DBCS, "DBCS");
            鳮(CalcEngine.ATFuncNum.DECIMAL, "DECIMAL");
            鳮(CalcEngine.ATFuncNum.ENCODEURL, "ENCODEURL");
            鳮(CalcEngine.ATFuncNum.EUROCONVERT, "EUROCONVERT");
            鳮(CalcEngine.ATFuncNum.FILTERXML, "FILTERXML");
            鳮(CalcEngine.ATFuncNum.FLOOR_MATH, "FLOOR.MATH");
            鳮(CalcEngine.ATFuncNum.FORMULATEXT, "FORMULATEXT");
            鳮(CalcEngine.ATFuncNum.GAMMA, "GAMMA");
            鳮(CalcEngine.ATFuncNum.GAUSS, "GAUSS");
            鳮(CalcEngine.ATFuncNum.IFNA, "IFNA");
            鳮(CalcEngine.ATFuncNum.ISFORMULA, "ISFORMULA");
            鳮(CalcEngine.ATFuncNum.ISO_CEILING, "ISO.CEILING");
            鳮(CalcEngine.ATFuncNum.ISOWEEKNUM, "ISOWEEKNUM");
            鳮(CalcEngine.ATFuncNum.MUNIT, "MUNIT");
            鳮(CalcEngine.ATFuncNum.NUMBERVALUE, "NUMBERVALUE");
            鳮(CalcEngine.ATFuncNum.PDURATION, "PDURATION");
            鳮(CalcEngine.ATFuncNum.PERMUTATIONA, "PERMUTATIONA");
            鳮(CalcEngine.ATFuncNum.PHI, "PHI");
            鳮(CalcEngine.ATFuncNum.RRI, "RRI");
            鳮(CalcEngine.ATFuncNum.SEC, "SEC");
            鳮(CalcEngine.ATFuncNum.SECH, "SECH");
            鳮(CalcEngine.ATFuncNum.SHEET, "SHEET");
            鳮(CalcEngine.ATFuncNum.SHEETS, "SHEETS");
            鳮(CalcEngine.ATFuncNum.SKEW_P, "SKEW.P");
            鳮(CalcEngine.ATFuncNum.UNICHAR, "UNICHAR");
            鳮(CalcEngine.ATFuncNum.UNICODE, "UNICODE");
            鳮(CalcEngine.ATFuncNum.ACCRINT, "ACCRINT");
            鳮(CalcEngine.ATFuncNum.ACCRINTM, "ACCRINTM");
            鳮(CalcEngine.ATFuncNum.AGGREGATE, "AGGREGATE");
            鳮(CalcEngine.ATFuncNum.AMORDEGRC, "AMORDEGRC");
            鳮(CalcEngine.ATFuncNum.AMORLINC, "AMORLINC");
            鳮(CalcEngine.ATFuncNum.BESSELI, "BESSELI");
            鳮(CalcEngine.ATFuncNum.BESSELJ, "BESSELJ");
            鳮(CalcEngine.ATFuncNum.BESSELK, "BESSELK");
            鳮(CalcEngine.ATFuncNum.BESSELY, "BESSELY");
            鳮(CalcEngine.ATFuncNum.BIN2DEC, "BIN2DEC");
            鳮(CalcEngine.ATFuncNum.BIN2HEX, "BIN2HEX");
            鳮(CalcEngine.ATFuncNum.BIN2OCT, "BIN2OCT");
            鳮(CalcEngine.ATFuncNum.COMPLEX, "COMPLEX");
            鳮(CalcEngine.ATFuncNum.CONVERT, "CONVERT");
            鳮(CalcEngine.ATFuncNum.COUPDAYBS, "COUPDAYBS");
            鳮(CalcEngine.ATFuncNum.COUPDAYS, "COUPDAYS");
            鳮(CalcEngine.ATFuncNum.COUPDAYSNC, "COUPDAYSNC");
            鳮(CalcEngine.ATFuncNum.COUPNCD, "COUPNCD");
            鳮(CalcEngine.ATFuncNum.COUPNUM, "COUPNUM");
            鳮(CalcEngine.ATFuncNum.COUPPCD, "COUPPCD");
            鳮(CalcEngine.ATFuncNum.CUMIPMT, "CUMIPMT");
            鳮(CalcEngine.ATFuncNum.CUMPRINC, "CUMPRINC");
            鳮(CalcEngine.ATFuncNum.DEC2BIN, "DEC2BIN");
            鳮(CalcEngine.ATFuncNum.DEC2HEX, "DEC2HEX");
            鳮(CalcEngine.ATFuncNum.DEC2OCT, "DEC2OCT");
            鳮(CalcEngine.ATFuncNum.DELTA, "DELTA");
            鳮(CalcEngine.ATFuncNum.DISC, "DISC");
            鳮(CalcEngine.ATFuncNum.DOLLARDE, "DOLLARDE");
            鳮(CalcEngine.ATFuncNum.DOLLARFR, "DOLLARFR");
            鳮(CalcEngine.ATFuncNum.DURATION, "DURATION");
            鳮(CalcEngine.ATFuncNum.EDATE, "EDATE");
            鳮(CalcEngine.ATFuncNum.EFFECT, "EFFECT");
            鳮(CalcEngine.ATFuncNum.EOMONTH, "EOMONTH");
            鳮(CalcEngine.ATFuncNum.ERF, "ERF");
            鳮(CalcEngine.ATFuncNum.ERFC, "ERFC");
            鳮(CalcEngine.ATFuncNum.FACTDOUBLE, "FACTDOUBLE");
            鳮(CalcEngine.ATFuncNum.FVSCHEDULE, "FVSCHEDULE");
            鳮(CalcEngine.ATFuncNum.GCD, "GCD");
            鳮(CalcEngine.ATFuncNum.GESTEP, "GESTEP");
            鳮(CalcEngine.ATFuncNum.HEX2BIN, "HEX2BIN");
            鳮(CalcEngine.ATFuncNum.HEX2DEC, "HEX2DEC");
            鳮(CalcEngine.ATFuncNum.HEX2OCT, "HEX2OCT");
            鳮(CalcEngine.ATFuncNum.IMABS, "IMABS");
            鳮(CalcEngine.ATFuncNum.IMAGINARY, "IMAGINARY");
            鳮(CalcEngine.ATFuncNum.IMARGUMENT, "IMARGUMENT");
            鳮(CalcEngine.ATFuncNum.IMCONJUGATE, "IMCONJUGATE");
            鳮(CalcEngine.ATFuncNum.IMCOS, "IMCOS");
            鳮(CalcEngine.ATFuncNum.IMDIV, "IMDIV");
            鳮(CalcEngine.ATFuncNum.IMEXP, "IMEXP");
            鳮(CalcEngine.ATFuncNum.IMLN, "IMLN");
            鳮(CalcEngine.ATFuncNum.IMLOG10, "IMLOG10");
            鳮(CalcEngine.ATFuncNum.IMLOG2, "IMLOG2");
            鳮(CalcEngine.ATFuncNum.IMPOWER, "IMPOWER");
            鳮(CalcEngine.ATFuncNum.IMPRODUCT, "IMPRODUCT");
            鳮(CalcEngine.ATFuncNum.IMREAL, "IMREAL");
            鳮(CalcEngine.ATFuncNum.IMSIN, "IMSIN");
            鳮(CalcEngine.ATFuncNum.IMSQRT, "IMSQRT");
            鳮(CalcEngine.ATFuncNum.IMSUB, "IMSUB");
            鳮(CalcEngine.ATFuncNum.IMSUM, "IMSUM");
            鳮(CalcEngine.ATFuncNum.INTRATE, "INTRATE");
            鳮(CalcEngine.ATFuncNum.ISEVEN, "ISEVEN");
            鳮(CalcEngine.ATFuncNum.ISODD, "ISODD");
            鳮(CalcEngine.ATFuncNum.LCM, "LCM");
            鳮(CalcEngine.ATFuncNum.MDURATION, "MDURATION");
            鳮(CalcEngine.ATFuncNum.MROUND, "MROUND");
            鳮(CalcEngine.ATFuncNum.MULTINOMIAL, "MULTINOMIAL");
            鳮(CalcEngine.ATFuncNum.NETWORKDAYS, "NETWORKDAYS");
            鳮(CalcEngine.ATFuncNum.NOMINAL, "NOMINAL");
            鳮(CalcEngine.ATFuncNum.OCT2BIN, "OCT2BIN");
            鳮(CalcEngine.ATFuncNum.OCT2DEC, "OCT2DEC");
            鳮(CalcEngine.ATFuncNum.OCT2HEX, "OCT2HEX");
            鳮(CalcEngine.ATFuncNum.ODDFPRICE, "ODDFPRICE");
            鳮(CalcEngine.ATFuncNum.ODDFYIELD, "ODDFYIELD");
            鳮(CalcEngine.ATFuncNum.ODDLPRICE, "ODDLPRICE");
            鳮(CalcEngine.ATFuncNum.ODDLYIELD, "ODDLYIELD");
            鳮(CalcEngine.ATFuncNum.PRICE, "PRICE");
            鳮(CalcEngine.ATFuncNum.PRICEDISC, "PRICEDISC");
            鳮(CalcEngine.ATFuncNum.PRICEMAT, "PRICEMAT");
            鳮(CalcEngine.ATFuncNum.QUOTIENT, "QUOTIENT");
            鳮(CalcEngine.ATFuncNum.RANDBETWEEN, "RANDBETWEEN");
            鳮(CalcEngine.ATFuncNum.RECEIVED, "RECEIVED");
            鳮(CalcEngine.ATFuncNum.SERIESSUM, "SERIESSUM");
            鳮(CalcEngine.ATFuncNum.SQL_REQUEST, "SQL.REQUEST");
            鳮(CalcEngine.ATFuncNum.SQRTPI, "SQRTPI");
            鳮(CalcEngine.ATFuncNum.TBILLEQ, "TBILLEQ");
            鳮(CalcEngine.ATFuncNum.TBILLPRICE, "TBILLPRICE");
            鳮(CalcEngine.ATFuncNum.TBILLYIELD, "TBILLYIELD");
            鳮(CalcEngine.ATFuncNum.WEBSERVICE, "WEBSERVICE");
            鳮(CalcEngine.ATFuncNum.WEEKNUM, "WEEKNUM");
            鳮(CalcEngine.ATFuncNum.WORKDAY, "WORKDAY");
            鳮(CalcEngine.ATFuncNum.XIRR, "XIRR");
            鳮(CalcEngine.ATFuncNum.XNPV, "XNPV");
            鳮(CalcEngine.ATFuncNum.YEARFRAC, "YEARFRAC");
            鳮(CalcEngine.ATFuncNum.YIELD, "YIELD");
            鳮(CalcEngine.ATFuncNum.YIELDDISC, "YIELDDISC");
            鳮(CalcEngine.ATFuncNum.YIELDMAT, "YIELDMAT");
            鳮(CalcEngine.ATFuncNum.IMCOSH, "IMCOSH");
            鳮(CalcEngine.ATFuncNum.IMCOT, "IMCOT");
            鳮(CalcEngine.ATFuncNum.IMCSC, "IMCSC");
            鳮(CalcEngine.ATFuncNum.IMCSCH, "IMCSCH");
            鳮(CalcEngine.ATFuncNum.IMSEC, "IMSEC");
            鳮(CalcEngine.ATFuncNum.IMSECH, "IMSECH");
            鳮(CalcEngine.ATFuncNum.IMSINH, "IMSINH");
            鳮(CalcEngine.ATFuncNum.IMTAN, "IMTAN");
            鳮(CalcEngine.ATFuncNum.CEILING_PRECISE, "CEILING.PRECISE");
            鳮(CalcEngine.ATFuncNum.XOR, "XOR");
            鳮(CalcEngine.ATFuncNum.RTD, "RTD");
            鳮(CalcEngine.ATFuncNum.CONCAT, "CONCAT");
            鳮(CalcEngine.ATFuncNum.FORECAST_ETS, "FORECAST.ETS");
            鳮(CalcEngine.ATFuncNum.FORECAST_ETS_CONFINT, "FORECAST.ETS.CONFINT");
            鳮(CalcEngine.ATFuncNum.FORECAST_ETS_SEASONALITY, "FORECAST.ETS.SEASONALITY");
            鳮(CalcEngine.ATFuncNum.FORECAST_ETS_STAT, "FORECAST.ETS.STAT");
            鳮(CalcEngine.ATFuncNum.FORECAST_LINEAR, "FORECAST.LINEAR");
            鳮(CalcEngine.ATFuncNum.IFS, "IFS");
            鳮(CalcEngine.ATFuncNum.MINIFS, "MINIFS");
            鳮(CalcEngine.ATFuncNum.MAXIFS, "MAXIFS");
            鳮(CalcEngine.ATFuncNum.SWITCH, "SWITCH");
            鳮(CalcEngine.ATFuncNum.TEXTJOIN, "TEXTJOIN");
        }

        /// <summary>Puts the name of a function into the slot of its id.</summary>
        private static void 鳮(CalcEngine.ATFuncNum id, string name)
        {
            FunctionNames[(byte)id] = name;
        }

        /// <summary>
        /// The add-in and newer functions, chained as CalcEngine's static constructor defines them
        /// and found by name once CalcEngine.Commit has run.
        /// </summary>
        internal struct ResultFactory
        {
            private FunctionEntry first;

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

            internal void Define(CalcEngine.ATFuncNum id, int minArgs, int maxArgs, OperandClass returnKind, OperandClass defaultKind, OperandClass[] argumentKinds)
            {
                FunctionEntry entry = new FunctionEntry(id, minArgs, maxArgs, returnKind, defaultKind, argumentKinds);
                entry.next = first;
                first = entry;
            }

            /// <summary>Indexes every defined entry by its name (case-insensitive). The kernel table keeps the built-in functions only: an entry found there would skip the name node its id-255 call reads.</summary>
            internal void Commit(ref 侣.KernelQueue kernels)
            {
                byName = new System.Collections.Generic.Dictionary<string, FunctionEntry>(StringComparer.OrdinalIgnoreCase);
                for (FunctionEntry entry = first; entry != null; entry = entry.next)
                {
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
                if (byName != null && byName.TryGetValue(cursor.ToString(), out entry))
                {
                    return entry;
                }
                return null;
            }
        }
    }

    internal partial class 侣
    {
        /// <summary>The functions of the table that carry a name, found by name (case-insensitive).</summary>
        internal struct KernelQueue
        {
            private System.Collections.Generic.Dictionary<string, 侣> byName;

            internal void Add(侣 kernel)
            {
                string text = kernel.뽔();
                if (text == null)
                {
                    return;
                }
                if (byName == null)
                {
                    byName = new System.Collections.Generic.Dictionary<string, 侣>(StringComparer.OrdinalIgnoreCase);
                }
                byName[text] = kernel;
            }

            internal 侣 Lookup(TextCursor name)
            {
                侣 kernel;
                if (byName != null && byName.TryGetValue(name.ToString(), out kernel))
                {
                    return kernel;
                }
                return null;
            }
        }
    }
}
