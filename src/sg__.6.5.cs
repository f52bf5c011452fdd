using SpreadsheetGear;
using System;
using System.Xml.XPath;

internal partial class sg_啌
{
    private static int GetDaysInMonth(int year, int month)
    {
        // The two helpers differ only in which leap-year test on sg_溁 picks the table. month must
        // be from 1 to 12.
        if (!sg_溁.黌(year))
        {
            return DaysInMonthCommon[month];
        }
        return DaysInMonthLeap[month];
    }

    private static int GetDaysInMonthAlternate(int year, int month)
    {
        if (!sg_溁.鷝(year))
        {
            return DaysInMonthCommon[month];
        }
        return DaysInMonthLeap[month];
    }

    internal static bool TryParseCode(sg_饳 charInfo, ref sg_ꝴ text, ref sg_啌.䬇.鷝 code)
    {
        NumberParser lexer = new NumberParser(charInfo, text);
        if (lexer.鳮(ref code))
        {
            // On success, text is cut to the part the parser did not consume. The new length is
            // the old length minus the parser's remaining count.
            text.ꜳ(text.ꍷ() - lexer.Ꙅ());
            return true;
        }
        return false;
    }

    internal static sg_啌.䬇.鷝 NormalizeCharCode(sg_啌.䬇.鷝 code)
    {
        // Codes at 96 and above map down by 64 and codes 64 to 95 map down by 32, so each upper
        // band folds onto the matching slot in the 32 to 63 band. For example, 100 becomes 36 and
        // 70 becomes 38. Codes below 64 are returned unchanged. The order matters: testing 64
        // first would send lowercase codes down by only 32.
        if ((int)code >= 96)
        {
            return (sg_啌.䬇.鷝)((int)code - 64);
        }
        if ((int)code >= 64)
        {
            return (sg_啌.䬇.鷝)((int)code - 32);
        }
        return code;
    }

    internal static bool IsLowerCaseCode(sg_啌.䬇.鷝 code)
    {
        return (int)code >= 96;
    }

    internal static bool IsLetterCode(sg_啌.䬇.鷝 code)
    {
        return IsLowerCaseCode(code) || IsUpperCaseCode(code);
    }

    internal static bool IsPrimaryKind(sg_啌.柸 flags)
    {
        // 16436 is 0x4034 and 16384 is 0x4000. The test is true only when bit 0x4000 is set and
        // bits 0x20, 0x10 and 0x04 are all clear.
        return (flags & (sg_啌.柸)16436) == (sg_啌.柸)16384;
    }

    internal static bool IsSecondaryKind(sg_啌.柸 flags)
    {
        // 16432 is 0x4030 and 16416 is 0x4020. The test is true only when bits 0x4000 and 0x20 are
        // set and bit 0x10 is clear. Bit 0x04 is not examined here, unlike in IsPrimaryKind.
        return (flags & (sg_啌.柸)16432) == (sg_啌.柸)16416;
    }

    internal static bool HasNoKindFlags(sg_啌.柸 flags)
    {
        return (flags & (sg_啌.柸.龻 | sg_啌.柸.ꆙ | sg_啌.柸.ꊈ)) == (sg_啌.柸)0;
    }

    internal static bool HasOnlyExtraFlag(sg_啌.柸 flags)
    {
        // This is true only when the ꑦ bit is set and none of 龻, ꆙ or ꊈ are set. Other bits
        // outside the mask do not affect the result.
        return (flags & (sg_啌.柸.龻 | sg_啌.柸.ꆙ | sg_啌.柸.ꊈ | sg_啌.柸.ꑦ)) == sg_啌.柸.ꑦ;
    }

    internal static bool IsLowRangeCode(sg_啌.䬇.鷝 code)
    {
        return (int)code < 32;
    }

    /// <summary>
    /// The code bands are below 32, 32 to 63, 64 to 95, and 96 and up. This helper and its siblings
    /// assume those boundaries, and NormalizeCharCode folds onto them.
    /// </summary>
    internal static bool IsUpperCaseCode(sg_啌.䬇.鷝 code)
    {
        return (int)code >= 32 && (int)code < 64;
    }

    internal static bool IsMidRangeCode(sg_啌.䬇.鷝 code)
    {
        return (int)code >= 64 && (int)code < 96;
    }

    internal static bool IsMidOrLowRangeCode(sg_啌.䬇.鷝 code)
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

    internal static bool NeedsQuoting(sg_饳 charInfo, ref sg_ꝴ text, bool allowLeadingDigit)
    {
        return NeedsQuoting(charInfo, ref text, 0, text.ꍷ(), allowLeadingDigit);
    }

    /// <summary>
    /// This returns true when the text from start to start plus length cannot stand unquoted. That
    /// happens when the first character is not accepted, when a later character is not accepted, or
    /// when the text would read as a cell reference. An empty range never needs quoting.
    /// </summary>
    internal static bool NeedsQuoting(sg_饳 charInfo, ref sg_ꝴ text, int start, int length, bool allowLeadingDigit)
    {
        if (length > 0)
        {
            char c = text.ꂪ(start);
            // A leading character that fails the first test is allowed only when allowLeadingDigit
            // is set and it passes the ꆙ check. Otherwise quoting is required.
            if (!sg_饳.黌(c))
            {
                if (!allowLeadingDigit || !sg_饳.ꆙ(c))
                {
                    return true;
                }
            }
            char c2 = charInfo.ꨀ(c);
            // A lone C or R after mapping, or C or R followed by a number the checks below accept,
            // needs quoting. Otherwise it could be read as a reference in R1C1 style.
            if (c2 == 'C' || c2 == 'R')
            {
                if (length == 1)
                {
                    return true;
                }
                if (sg_饳.ꆙ(text.ꂪ(start + 1)))
                {
                    NumberParser lexer = new NumberParser(charInfo, text, start + 1, start + length);
                    int number;
                    if (lexer.鳮(out number))
                    {
                        // The parsed number is 1-based, and the check below takes a 0-based index.
                        // So R5 is tested as row index 4.
                        number--;
                        if (((c2 == 'R') ? sg_鞕.黌(number) : sg_鞕.ꂪ(number)))
                        {
                            return true;
                        }
                    }
                }
            }
            bool mayBeCellReference = NumberParser.龻(c);
            // Every later character must pass the 鷝 test. mayBeCellReference tracks, character by
            // character, whether the text can still match an A1 reference shape.
            for (int j = 1; j < length; j++)
            {
                char previous = c;
                c = text.ꂪ(start + j);
                if (!sg_饳.鷝(c))
                {
                    return true;
                }
                mayBeCellReference = NumberParser.鳮(c, previous, mayBeCellReference);
            }
            if (mayBeCellReference)
            {
                NumberParser lexer2 = new NumberParser(charInfo, text, start, start + length);
                // The A1 parse is tried only when the shape tracking still allows a reference.
                // This avoids running a full parse for names that cannot match.
                if (lexer2.鳮(0, 0, out CellReference _, ReferenceStyle.A1))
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
        return sg_禵.ꍷ(x);
    }

    internal static double StandardNormalInverse(double probability)
    {
        return sg_禵.ꊈ(probability);
    }

    internal static sg_啌.仃 MaxOf(sg_啌.仃 first, sg_啌.仃 second)
    {
        // This compares by underlying integer value. Ties return first.
        if ((int)first < (int)second)
        {
            return second;
        }
        return first;
    }

    private static bool IsExtendedKind(sg_啌.觕 kind)
    {
        return (int)kind >= 11;
    }

    /// <summary>
    /// Attribute nodes give their own value. For other nodes the first text child is read, and the
    /// navigator is left on that child. A node with no text child counts as empty. Empty text sets
    /// a Value error on the result, and that error also goes to state unless tolerateEmpty is set.
    /// </summary>
    private static void ReadNodeValue(ref sg_煎.EvalState state, sg_啌.NumberResult result, System.Xml.XPath.XPathNavigator navigator, bool tolerateEmpty)
    {
        XPathNodeType nodeType = navigator.NodeType;
        if (nodeType != System.Xml.XPath.XPathNodeType.Attribute && !navigator.MoveToChild(System.Xml.XPath.XPathNodeType.Text))
        {
            navigator = null;
        }
        result.TextValue.ꑦ();
        if (navigator != null)
        {
            result.TextValue.ꆙ(navigator.Value);
            // Whitespace is trimmed only when no enclosing xml:space="preserve" applies.
            if (result.TextValue.鳮() && !IsSpacePreserved(navigator))
            {
                result.TextValue.노();
            }
        }
        if (result.TextValue.ꍷ() == 0)
        {
            result.龻(ValueError.Value);
            if (!tolerateEmpty)
            {
                state.鳮(ValueError.Value);
                return;
            }
        }
        else
        {
            NumberParser lexer = new NumberParser(sg_饳.툥, result.TextValue);
            lexer.꾚();
            // The parses are tried in order: plain number, then the forms that use state.eed(),
            // then a boolean. The first one that succeeds wins, so text that reads as a number is
            // never taken as a boolean.
            if (lexer.鳮(ref result.NumberValue, false, false) != NumberParser.MatchResult.ꠢ)
            {
                result.쟠();
                return;
            }
            int num = 0;
            if (lexer.鳮(ref result.NumberValue, ref num, state.eed(), -1, false))
            {
                result.쟠();
                return;
            }
            if (lexer.鳮(ref result.NumberValue, state.eed()))
            {
                result.쟠();
                return;
            }
            if (lexer.鳮(out bool flag))
            {
                // A boolean is accepted only when nothing follows it apart from what 덖 skips.
                // Otherwise the value falls through to 죏.
                lexer.덖();
                if (lexer.ꍷ())
                {
                    result.龻(flag);
                    return;
                }
            }
            result.죏();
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

    internal static int EvaluateInt(ref sg_煎.EvalState state, sg_啌.ArgumentInfo argument)
    {
        return argument.脭(ref state);
    }

    internal static double EvaluateDouble(ref sg_煎.EvalState state, sg_啌.ArgumentInfo argument)
    {
        return argument.罏(ref state);
    }

    internal static double EvaluateDouble(ref sg_煎.EvalState state, sg_啌.ArgumentInfo argument, double defaultValue)
    {
        return argument.菺(ref state, ref defaultValue);
    }

    internal static bool EvaluateBool(ref sg_煎.EvalState state, sg_啌.ArgumentInfo argument)
    {
        return argument.__n0e2b64342bceb48c16008896(ref state);
    }

    internal static int EvaluateInt(ref sg_煎.EvalState state, sg_啌.蟷 argument)
    {
        return argument.맟(ref state);
    }

    internal static double EvaluateDouble(ref sg_煎.EvalState state, sg_啌.蟷 argument)
    {
        return argument.dmc(ref state);
    }

    /// <summary>
    /// defaultValue is not passed to dmc here, unlike the ArgumentInfo overload.
    /// </summary>
    internal static double EvaluateDouble(ref sg_煎.EvalState state, sg_啌.蟷 argument, double defaultValue)
    {
        return argument.dmc(ref state);
    }

    internal static bool EvaluateBool(ref sg_煎.EvalState state, sg_啌.蟷 argument)
    {
        return argument.ꠢ(ref state);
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
    internal partial class FunctionEntry : sg_啌.䠺
    {
        /// <summary>
        /// This is indexed by the FunctionId value cast to a byte. It holds 234 slots, so every id
        /// must be below 234, and ids with no registered name read null.
        /// </summary>
        private static string[] FunctionNames;
        private sg_啌.FunctionEntry next;
        internal readonly byte FunctionIndex;
        internal readonly bool IsFutureFunction;
        /// <summary>
        /// IsFutureFunction marks ids that need the newer-function compatibility handling. Some
        /// names registered below, such as ASC, DBCS and the analysis functions, are deliberately
        /// not in this list.
        /// </summary>
        internal FunctionEntry(sg_啌.FunctionId id, int minArgs, int maxArgs, sg_盨 returnKind, sg_盨 defaultKind, sg_盨[] argumentKinds) : base(255, minArgs, maxArgs, returnKind, defaultKind, argumentKinds)
        {
            switch (id)
            {
                case sg_啌.FunctionId.Acot:
                case sg_啌.FunctionId.Acoth:
                case sg_啌.FunctionId.Aggregate:
                case sg_啌.FunctionId.Arabic:
                case sg_啌.FunctionId.AverageIf:
                case sg_啌.FunctionId.AverageIfs:
                case sg_啌.FunctionId.BahtText:
                case sg_啌.FunctionId.Base:
                case sg_啌.FunctionId.BetaDist:
                case sg_啌.FunctionId.BetaInv:
                case sg_啌.FunctionId.BinomDist:
                case sg_啌.FunctionId.BinomInv:
                case sg_啌.FunctionId.BinomDistRange:
                case sg_啌.FunctionId.BitAnd:
                case sg_啌.FunctionId.BitLShift:
                case sg_啌.FunctionId.BitOr:
                case sg_啌.FunctionId.BitRShift:
                case sg_啌.FunctionId.BitXor:
                case sg_啌.FunctionId.CeilingMath:
                case sg_啌.FunctionId.CeilingPrecise:
                case sg_啌.FunctionId.ChiSqDist:
                case sg_啌.FunctionId.ChiSqDistRt:
                case sg_啌.FunctionId.ChiSqInv:
                case sg_啌.FunctionId.ChiSqInvRt:
                case sg_啌.FunctionId.ChiSqTest:
                case sg_啌.FunctionId.CombinA:
                case sg_啌.FunctionId.Concat:
                case sg_啌.FunctionId.ConfidenceNorm:
                case sg_啌.FunctionId.ConfidenceT:
                case sg_啌.FunctionId.Cot:
                case sg_啌.FunctionId.Coth:
                case sg_啌.FunctionId.CountIfs:
                case sg_啌.FunctionId.CovarianceP:
                case sg_啌.FunctionId.CovarianceS:
                case sg_啌.FunctionId.Csc:
                case sg_啌.FunctionId.Csch:
                case sg_啌.FunctionId.CubeKpiMember:
                case sg_啌.FunctionId.CubeMember:
                case sg_啌.FunctionId.CubeMemberProperty:
                case sg_啌.FunctionId.CubeRankedMember:
                case sg_啌.FunctionId.CubeSet:
                case sg_啌.FunctionId.CubeSetCount:
                case sg_啌.FunctionId.CubeValue:
                case sg_啌.FunctionId.Days:
                case sg_啌.FunctionId.Decimal:
                case sg_啌.FunctionId.EncodeUrl:
                case sg_啌.FunctionId.ErfPrecise:
                case sg_啌.FunctionId.ErfcPrecise:
                case sg_啌.FunctionId.ExponDist:
                case sg_啌.FunctionId.FDist:
                case sg_啌.FunctionId.FDistRt:
                case sg_啌.FunctionId.FInv:
                case sg_啌.FunctionId.FInvRt:
                case sg_啌.FunctionId.FTest:
                case sg_啌.FunctionId.FilterXml:
                case sg_啌.FunctionId.FloorMath:
                case sg_啌.FunctionId.FloorPrecise:
                case sg_啌.FunctionId.ForecastEts:
                case sg_啌.FunctionId.ForecastEtsConfInt:
                case sg_啌.FunctionId.ForecastEtsSeasonality:
                case sg_啌.FunctionId.ForecastEtsStat:
                case sg_啌.FunctionId.ForecastLinear:
                case sg_啌.FunctionId.FormulaText:
                case sg_啌.FunctionId.Gamma:
                case sg_啌.FunctionId.GammaDist:
                case sg_啌.FunctionId.GammaInv:
                case sg_啌.FunctionId.GammaLnPrecise:
                case sg_啌.FunctionId.Gauss:
                case sg_啌.FunctionId.HypGeomDist:
                case sg_啌.FunctionId.IfError:
                case sg_啌.FunctionId.IfNa:
                case sg_啌.FunctionId.Ifs:
                case sg_啌.FunctionId.ImCosh:
                case sg_啌.FunctionId.ImCot:
                case sg_啌.FunctionId.ImCsc:
                case sg_啌.FunctionId.ImCsch:
                case sg_啌.FunctionId.ImSec:
                case sg_啌.FunctionId.ImSech:
                case sg_啌.FunctionId.ImSinh:
                case sg_啌.FunctionId.ImTan:
                case sg_啌.FunctionId.IsFormula:
                case sg_啌.FunctionId.IsoCeiling:
                case sg_啌.FunctionId.IsoWeekNum:
                case sg_啌.FunctionId.LogNormDist:
                case sg_啌.FunctionId.LogNormInv:
                case sg_啌.FunctionId.MaxIfs:
                case sg_啌.FunctionId.MinIfs:
                case sg_啌.FunctionId.ModeMult:
                case sg_啌.FunctionId.ModeSngl:
                case sg_啌.FunctionId.MUnit:
                case sg_啌.FunctionId.NegBinomDist:
                case sg_啌.FunctionId.NetworkDaysIntl:
                case sg_啌.FunctionId.NormDist:
                case sg_啌.FunctionId.NormInv:
                case sg_啌.FunctionId.NormSDist:
                case sg_啌.FunctionId.NormSInv:
                case sg_啌.FunctionId.NumberValue:
                case sg_啌.FunctionId.PDuration:
                case sg_啌.FunctionId.PercentileExc:
                case sg_啌.FunctionId.PercentileInc:
                case sg_啌.FunctionId.PercentRankExc:
                case sg_啌.FunctionId.PercentRankInc:
                case sg_啌.FunctionId.PermutationA:
                case sg_啌.FunctionId.Phi:
                case sg_啌.FunctionId.PoissonDist:
                case sg_啌.FunctionId.QuartileExc:
                case sg_啌.FunctionId.QuartileInc:
                case sg_啌.FunctionId.RankAvg:
                case sg_啌.FunctionId.RankEq:
                case sg_啌.FunctionId.Rri:
                case sg_啌.FunctionId.Rtd:
                case sg_啌.FunctionId.Sec:
                case sg_啌.FunctionId.Sech:
                case sg_啌.FunctionId.Sheet:
                case sg_啌.FunctionId.Sheets:
                case sg_啌.FunctionId.SkewP:
                case sg_啌.FunctionId.StDevP:
                case sg_啌.FunctionId.StDevS:
                case sg_啌.FunctionId.SumIfs:
                case sg_啌.FunctionId.Switch:
                case sg_啌.FunctionId.TextJoin:
                case sg_啌.FunctionId.TDist:
                case sg_啌.FunctionId.TDist2T:
                case sg_啌.FunctionId.TDistRt:
                case sg_啌.FunctionId.TInv:
                case sg_啌.FunctionId.TInv2T:
                case sg_啌.FunctionId.TTest:
                case sg_啌.FunctionId.UniChar:
                case sg_啌.FunctionId.Unicode:
                case sg_啌.FunctionId.VarP:
                case sg_啌.FunctionId.VarS:
                case sg_啌.FunctionId.WebService:
                case sg_啌.FunctionId.WeibullDist:
                case sg_啌.FunctionId.WorkdayIntl:
                case sg_啌.FunctionId.Xor:
                case sg_啌.FunctionId.ZTest:
                    IsFutureFunction = true;
                    break;
            }
            // This relies on the static constructor having filled FunctionNames before any
            // instance is built. The C# static constructor runs first, so that holds.
            FunctionIndex = (byte)id;
            ꑦ = FunctionNames[FunctionIndex];
        }

        /// <summary>
        /// Registration order does not matter, because each name goes into its own slot.
        /// Registering the same id twice keeps the later name.
        /// </summary>
        static FunctionEntry()
        {
            FunctionNames = new string[234];
            鳮(sg_啌.FunctionId.AverageIf, "AVERAGEIF");
            鳮(sg_啌.FunctionId.AverageIfs, "AVERAGEIFS");
            鳮(sg_啌.FunctionId.BetaDist, "BETA.DIST");
            鳮(sg_啌.FunctionId.BetaInv, "BETA.INV");
            鳮(sg_啌.FunctionId.BinomDist, "BINOM.DIST");
            鳮(sg_啌.FunctionId.BinomInv, "BINOM.INV");
            鳮(sg_啌.FunctionId.ChiSqDist, "CHISQ.DIST");
            鳮(sg_啌.FunctionId.ChiSqDistRt, "CHISQ.DIST.RT");
            鳮(sg_啌.FunctionId.ChiSqInv, "CHISQ.INV");
            鳮(sg_啌.FunctionId.ChiSqInvRt, "CHISQ.INV.RT");
            鳮(sg_啌.FunctionId.ChiSqTest, "CHISQ.TEST");
            鳮(sg_啌.FunctionId.ConfidenceNorm, "CONFIDENCE.NORM");
            鳮(sg_啌.FunctionId.ConfidenceT, "CONFIDENCE.T");
            鳮(sg_啌.FunctionId.CountIfs, "COUNTIFS");
            鳮(sg_啌.FunctionId.CovarianceP, "COVARIANCE.P");
            鳮(sg_啌.FunctionId.CovarianceS, "COVARIANCE.S");
            鳮(sg_啌.FunctionId.CubeKpiMember, "CUBEKPIMEMBER");
            鳮(sg_啌.FunctionId.CubeMember, "CUBEMEMBER");
            鳮(sg_啌.FunctionId.CubeMemberProperty, "CUBEMEMBERPROPERTY");
            鳮(sg_啌.FunctionId.CubeRankedMember, "CUBERANKEDMEMBER");
            鳮(sg_啌.FunctionId.CubeSet, "CUBESET");
            鳮(sg_啌.FunctionId.CubeSetCount, "CUBESETCOUNT");
            鳮(sg_啌.FunctionId.CubeValue, "CUBEVALUE");
            鳮(sg_啌.FunctionId.ErfPrecise, "ERF.PRECISE");
            鳮(sg_啌.FunctionId.ErfcPrecise, "ERFC.PRECISE");
            鳮(sg_啌.FunctionId.ExponDist, "EXPON.DIST");
            鳮(sg_啌.FunctionId.FDist, "F.DIST");
            鳮(sg_啌.FunctionId.FDistRt, "F.DIST.RT");
            鳮(sg_啌.FunctionId.FInv, "F.INV");
            鳮(sg_啌.FunctionId.FInvRt, "F.INV.RT");
            鳮(sg_啌.FunctionId.FTest, "F.TEST");
            鳮(sg_啌.FunctionId.FloorPrecise, "FLOOR.PRECISE");
            鳮(sg_啌.FunctionId.GammaDist, "GAMMA.DIST");
            鳮(sg_啌.FunctionId.GammaInv, "GAMMA.INV");
            鳮(sg_啌.FunctionId.GammaLnPrecise, "GAMMALN.PRECISE");
            鳮(sg_啌.FunctionId.HypGeomDist, "HYPGEOM.DIST");
            鳮(sg_啌.FunctionId.IfError, "IFERROR");
            鳮(sg_啌.FunctionId.LogNormDist, "LOGNORM.DIST");
            鳮(sg_啌.FunctionId.LogNormInv, "LOGNORM.INV");
            鳮(sg_啌.FunctionId.ModeMult, "MODE.MULT");
            鳮(sg_啌.FunctionId.ModeSngl, "MODE.SNGL");
            鳮(sg_啌.FunctionId.NegBinomDist, "NEGBINOM.DIST");
            鳮(sg_啌.FunctionId.NetworkDaysIntl, "NETWORKDAYS.INTL");
            鳮(sg_啌.FunctionId.NormDist, "NORM.DIST");
            鳮(sg_啌.FunctionId.NormInv, "NORM.INV");
            鳮(sg_啌.FunctionId.NormSDist, "NORM.S.DIST");
            鳮(sg_啌.FunctionId.NormSInv, "NORM.S.INV");
            鳮(sg_啌.FunctionId.PercentileExc, "PERCENTILE.EXC");
            鳮(sg_啌.FunctionId.PercentileInc, "PERCENTILE.INC");
            鳮(sg_啌.FunctionId.PercentRankExc, "PERCENTRANK.EXC");
            鳮(sg_啌.FunctionId.PercentRankInc, "PERCENTRANK.INC");
            鳮(sg_啌.FunctionId.PoissonDist, "POISSON.DIST");
            鳮(sg_啌.FunctionId.QuartileExc, "QUARTILE.EXC");
            鳮(sg_啌.FunctionId.QuartileInc, "QUARTILE.INC");
            鳮(sg_啌.FunctionId.RankAvg, "RANK.AVG");
            鳮(sg_啌.FunctionId.RankEq, "RANK.EQ");
            鳮(sg_啌.FunctionId.StDevP, "STDEV.P");
            鳮(sg_啌.FunctionId.StDevS, "STDEV.S");
            鳮(sg_啌.FunctionId.SumIfs, "SUMIFS");
            鳮(sg_啌.FunctionId.TDist, "T.DIST");
            鳮(sg_啌.FunctionId.TDist2T, "T.DIST.2T");
            鳮(sg_啌.FunctionId.TDistRt, "T.DIST.RT");
            鳮(sg_啌.FunctionId.TInv, "T.INV");
            鳮(sg_啌.FunctionId.TInv2T, "T.INV.2T");
            鳮(sg_啌.FunctionId.TTest, "T.TEST");
            鳮(sg_啌.FunctionId.VarP, "VAR.P");
            鳮(sg_啌.FunctionId.VarS, "VAR.S");
            鳮(sg_啌.FunctionId.WeibullDist, "WEIBULL.DIST");
            鳮(sg_啌.FunctionId.WorkdayIntl, "WORKDAY.INTL");
            鳮(sg_啌.FunctionId.ZTest, "Z.TEST");
            鳮(sg_啌.FunctionId.Acot, "ACOT");
            鳮(sg_啌.FunctionId.Acoth, "ACOTH");
            鳮(sg_啌.FunctionId.Arabic, "ARABIC");
            鳮(sg_啌.FunctionId.Asc, "ASC");
            鳮(sg_啌.FunctionId.BahtText, "BAHTTEXT");
            鳮(sg_啌.FunctionId.Base, "BASE");
            鳮(sg_啌.FunctionId.BinomDistRange, "BINOM.DIST.RANGE");
            鳮(sg_啌.FunctionId.BitAnd, "BITAND");
            鳮(sg_啌.FunctionId.BitLShift, "BITLSHIFT");
            鳮(sg_啌.FunctionId.BitOr, "BITOR");
            鳮(sg_啌.FunctionId.BitRShift, "BITRSHIFT");
            鳮(sg_啌.FunctionId.BitXor, "BITXOR");
            鳮(sg_啌.FunctionId.CeilingMath, "CEILING.MATH");
            鳮(sg_啌.FunctionId.CombinA, "COMBINA");
            鳮(sg_啌.FunctionId.Cot, "COT");
            鳮(sg_啌.FunctionId.Coth, "COTH");
            鳮(sg_啌.FunctionId.Csc, "CSC");
            鳮(sg_啌.FunctionId.Csch, "CSCH");
            鳮(sg_啌.FunctionId.Days, "DAYS");
            鳮(sg_啌.FunctionId.Dbcs, "DBCS");
            鳮(sg_啌.FunctionId.Decimal, "DECIMAL");
            鳮(sg_啌.FunctionId.EncodeUrl, "ENCODEURL");
            鳮(sg_啌.FunctionId.EuroConvert, "EUROCONVERT");
            鳮(sg_啌.FunctionId.FilterXml, "FILTERXML");
            鳮(sg_啌.FunctionId.FloorMath, "FLOOR.MATH");
            鳮(sg_啌.FunctionId.FormulaText, "FORMULATEXT");
            鳮(sg_啌.FunctionId.Gamma, "GAMMA");
            鳮(sg_啌.FunctionId.Gauss, "GAUSS");
            鳮(sg_啌.FunctionId.IfNa, "IFNA");
            鳮(sg_啌.FunctionId.IsFormula, "ISFORMULA");
            鳮(sg_啌.FunctionId.IsoCeiling, "ISO.CEILING");
            鳮(sg_啌.FunctionId.IsoWeekNum, "ISOWEEKNUM");
            鳮(sg_啌.FunctionId.MUnit, "MUNIT");
            鳮(sg_啌.FunctionId.NumberValue, "NUMBERVALUE");
            鳮(sg_啌.FunctionId.PDuration, "PDURATION");
            鳮(sg_啌.FunctionId.PermutationA, "PERMUTATIONA");
            鳮(sg_啌.FunctionId.Phi, "PHI");
            鳮(sg_啌.FunctionId.Rri, "RRI");
            鳮(sg_啌.FunctionId.Sec, "SEC");
            鳮(sg_啌.FunctionId.Sech, "SECH");
            鳮(sg_啌.FunctionId.Sheet, "SHEET");
            鳮(sg_啌.FunctionId.Sheets, "SHEETS");
            鳮(sg_啌.FunctionId.SkewP, "SKEW.P");
            鳮(sg_啌.FunctionId.UniChar, "UNICHAR");
            鳮(sg_啌.FunctionId.Unicode, "UNICODE");
            鳮(sg_啌.FunctionId.AccrInt, "ACCRINT");
            鳮(sg_啌.FunctionId.AccrIntM, "ACCRINTM");
            鳮(sg_啌.FunctionId.Aggregate, "AGGREGATE");
            鳮(sg_啌.FunctionId.AmorDegrc, "AMORDEGRC");
            鳮(sg_啌.FunctionId.AmorLinc, "AMORLINC");
            鳮(sg_啌.FunctionId.BesselI, "BESSELI");
            鳮(sg_啌.FunctionId.BesselJ, "BESSELJ");
            鳮(sg_啌.FunctionId.BesselK, "BESSELK");
            鳮(sg_啌.FunctionId.BesselY, "BESSELY");
            鳮(sg_啌.FunctionId.Bin2Dec, "BIN2DEC");
            鳮(sg_啌.FunctionId.Bin2Hex, "BIN2HEX");
            鳮(sg_啌.FunctionId.Bin2Oct, "BIN2OCT");
            鳮(sg_啌.FunctionId.Complex, "COMPLEX");
            鳮(sg_啌.FunctionId.Convert, "CONVERT");
            鳮(sg_啌.FunctionId.CoupDayBs, "COUPDAYBS");
            鳮(sg_啌.FunctionId.CoupDays, "COUPDAYS");
            鳮(sg_啌.FunctionId.CoupDaysNc, "COUPDAYSNC");
            鳮(sg_啌.FunctionId.CoupNcd, "COUPNCD");
            鳮(sg_啌.FunctionId.CoupNum, "COUPNUM");
            鳮(sg_啌.FunctionId.CoupPcd, "COUPPCD");
            鳮(sg_啌.FunctionId.CumIpmt, "CUMIPMT");
            鳮(sg_啌.FunctionId.CumPrinc, "CUMPRINC");
            鳮(sg_啌.FunctionId.Dec2Bin, "DEC2BIN");
            鳮(sg_啌.FunctionId.Dec2Hex, "DEC2HEX");
            鳮(sg_啌.FunctionId.Dec2Oct, "DEC2OCT");
            鳮(sg_啌.FunctionId.Delta, "DELTA");
            鳮(sg_啌.FunctionId.Disc, "DISC");
            鳮(sg_啌.FunctionId.DollarDe, "DOLLARDE");
            鳮(sg_啌.FunctionId.DollarFr, "DOLLARFR");
            鳮(sg_啌.FunctionId.Duration, "DURATION");
            鳮(sg_啌.FunctionId.EDate, "EDATE");
            鳮(sg_啌.FunctionId.Effect, "EFFECT");
            鳮(sg_啌.FunctionId.EoMonth, "EOMONTH");
            鳮(sg_啌.FunctionId.Erf, "ERF");
            鳮(sg_啌.FunctionId.Erfc, "ERFC");
            鳮(sg_啌.FunctionId.FactDouble, "FACTDOUBLE");
            鳮(sg_啌.FunctionId.FvSchedule, "FVSCHEDULE");
            鳮(sg_啌.FunctionId.Gcd, "GCD");
            鳮(sg_啌.FunctionId.GeStep, "GESTEP");
            鳮(sg_啌.FunctionId.Hex2Bin, "HEX2BIN");
            鳮(sg_啌.FunctionId.Hex2Dec, "HEX2DEC");
            鳮(sg_啌.FunctionId.Hex2Oct, "HEX2OCT");
            鳮(sg_啌.FunctionId.ImAbs, "IMABS");
            鳮(sg_啌.FunctionId.Imaginary, "IMAGINARY");
            鳮(sg_啌.FunctionId.ImArgument, "IMARGUMENT");
            鳮(sg_啌.FunctionId.ImConjugate, "IMCONJUGATE");
            鳮(sg_啌.FunctionId.ImCos, "IMCOS");
            鳮(sg_啌.FunctionId.ImDiv, "IMDIV");
            鳮(sg_啌.FunctionId.ImExp, "IMEXP");
            鳮(sg_啌.FunctionId.ImLn, "IMLN");
            鳮(sg_啌.FunctionId.ImLog10, "IMLOG10");
            鳮(sg_啌.FunctionId.ImLog2, "IMLOG2");
            鳮(sg_啌.FunctionId.ImPower, "IMPOWER");
            鳮(sg_啌.FunctionId.ImProduct, "IMPRODUCT");
            鳮(sg_啌.FunctionId.ImReal, "IMREAL");
            鳮(sg_啌.FunctionId.ImSin, "IMSIN");
            鳮(sg_啌.FunctionId.ImSqrt, "IMSQRT");
            鳮(sg_啌.FunctionId.ImSub, "IMSUB");
            鳮(sg_啌.FunctionId.ImSum, "IMSUM");
            鳮(sg_啌.FunctionId.IntRate, "INTRATE");
            鳮(sg_啌.FunctionId.IsEven, "ISEVEN");
            鳮(sg_啌.FunctionId.IsOdd, "ISODD");
            鳮(sg_啌.FunctionId.Lcm, "LCM");
            鳮(sg_啌.FunctionId.MDuration, "MDURATION");
            鳮(sg_啌.FunctionId.MRound, "MROUND");
            鳮(sg_啌.FunctionId.Multinomial, "MULTINOMIAL");
            鳮(sg_啌.FunctionId.NetworkDays, "NETWORKDAYS");
            鳮(sg_啌.FunctionId.Nominal, "NOMINAL");
            鳮(sg_啌.FunctionId.Oct2Bin, "OCT2BIN");
            鳮(sg_啌.FunctionId.Oct2Dec, "OCT2DEC");
            鳮(sg_啌.FunctionId.Oct2Hex, "OCT2HEX");
            鳮(sg_啌.FunctionId.OddFPrice, "ODDFPRICE");
            鳮(sg_啌.FunctionId.OddFYield, "ODDFYIELD");
            鳮(sg_啌.FunctionId.OddLPrice, "ODDLPRICE");
            鳮(sg_啌.FunctionId.OddLYield, "ODDLYIELD");
            鳮(sg_啌.FunctionId.Price, "PRICE");
            鳮(sg_啌.FunctionId.PriceDisc, "PRICEDISC");
            鳮(sg_啌.FunctionId.PriceMat, "PRICEMAT");
            鳮(sg_啌.FunctionId.Quotient, "QUOTIENT");
            鳮(sg_啌.FunctionId.RandBetween, "RANDBETWEEN");
            鳮(sg_啌.FunctionId.Received, "RECEIVED");
            鳮(sg_啌.FunctionId.SeriesSum, "SERIESSUM");
            鳮(sg_啌.FunctionId.SqlRequest, "SQL.REQUEST");
            鳮(sg_啌.FunctionId.SqrtPi, "SQRTPI");
            鳮(sg_啌.FunctionId.TBillEq, "TBILLEQ");
            鳮(sg_啌.FunctionId.TBillPrice, "TBILLPRICE");
            鳮(sg_啌.FunctionId.TBillYield, "TBILLYIELD");
            鳮(sg_啌.FunctionId.WebService, "WEBSERVICE");
            鳮(sg_啌.FunctionId.WeekNum, "WEEKNUM");
            鳮(sg_啌.FunctionId.Workday, "WORKDAY");
            鳮(sg_啌.FunctionId.Xirr, "XIRR");
            鳮(sg_啌.FunctionId.Xnpv, "XNPV");
            鳮(sg_啌.FunctionId.YearFrac, "YEARFRAC");
            鳮(sg_啌.FunctionId.Yield, "YIELD");
            鳮(sg_啌.FunctionId.YieldDisc, "YIELDDISC");
            鳮(sg_啌.FunctionId.YieldMat, "YIELDMAT");
            鳮(sg_啌.FunctionId.ImCosh, "IMCOSH");
            鳮(sg_啌.FunctionId.ImCot, "IMCOT");
            鳮(sg_啌.FunctionId.ImCsc, "IMCSC");
            鳮(sg_啌.FunctionId.ImCsch, "IMCSCH");
            鳮(sg_啌.FunctionId.ImSec, "IMSEC");
            鳮(sg_啌.FunctionId.ImSech, "IMSECH");
            鳮(sg_啌.FunctionId.ImSinh, "IMSINH");
            鳮(sg_啌.FunctionId.ImTan, "IMTAN");
            鳮(sg_啌.FunctionId.CeilingPrecise, "CEILING.PRECISE");
            鳮(sg_啌.FunctionId.Xor, "XOR");
            鳮(sg_啌.FunctionId.Rtd, "RTD");
            鳮(sg_啌.FunctionId.Concat, "CONCAT");
            鳮(sg_啌.FunctionId.ForecastEts, "FORECAST.ETS");
            鳮(sg_啌.FunctionId.ForecastEtsConfInt, "FORECAST.ETS.CONFINT");
            鳮(sg_啌.FunctionId.ForecastEtsSeasonality, "FORECAST.ETS.SEASONALITY");
            鳮(sg_啌.FunctionId.ForecastEtsStat, "FORECAST.ETS.STAT");
            鳮(sg_啌.FunctionId.ForecastLinear, "FORECAST.LINEAR");
            鳮(sg_啌.FunctionId.Ifs, "IFS");
            鳮(sg_啌.FunctionId.MinIfs, "MINIFS");
            鳮(sg_啌.FunctionId.MaxIfs, "MAXIFS");
            鳮(sg_啌.FunctionId.Switch, "SWITCH");
            鳮(sg_啌.FunctionId.TextJoin, "TEXTJOIN");
        }
    }
}
