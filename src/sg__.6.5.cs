using SpreadsheetGear;
using System;
using System.Xml.XPath;

internal partial class 壔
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

    internal static bool TryParseCode(霌 charInfo, ref EscapedNameBuffer text, ref 儍.쀉 code)
    {
        TextCursor lexer = new TextCursor(charInfo, text);
        if (lexer.鳮(ref code))
        {
            // On success, text is cut to the part the parser did not consume. The new length is
            // the old length minus the parser's remaining count.
            text.ꜳ(text.ꍷ() - lexer.Ꙅ());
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
        return 뽔(charInfo, ref text, 0, text.ꍷ(), allowLeadingDigit);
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
            char c = text.ꂪ(start);
            // A leading character that fails the first test is allowed only when allowLeadingDigit
            // is set and it passes the ꆙ check. Otherwise quoting is required.
            if (!霌.黌(c))
            {
                if (!allowLeadingDigit || !霌.ꆙ(c))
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
                if (霌.ꆙ(text.ꂪ(start + 1)))
                {
                    TextCursor lexer = new TextCursor(charInfo, text, start + 1, start + length);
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
                if (!霌.鷝(c))
                {
                    return true;
                }
                mayBeCellReference = NumberParser.鳮(c, previous, mayBeCellReference);
            }
            if (mayBeCellReference)
            {
                TextCursor lexer2 = new TextCursor(charInfo, text, start, start + length);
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

    internal static 叡 MaxOf(叡 first, 叡 second)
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
    private static void ReadNodeValue(ref CalcEngine.CalcContext state, 匬 result, System.Xml.XPath.XPathNavigator navigator, bool tolerateEmpty)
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
            TextCursor lexer = new TextCursor(霌.툥, result.TextValue);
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

    internal static int EvaluateInt(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.脭(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.罏(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, Formula2 argument, double defaultValue)
    {
        return argument.菺(ref state, ref defaultValue);
    }

    internal static bool EvaluateBool(ref CalcEngine.CalcContext state, Formula2 argument)
    {
        return argument.__n0e2b64342bceb48c16008896(ref state);
    }

    internal static int EvaluateInt(ref CalcEngine.CalcContext state, 凇 argument)
    {
        return argument.맟(ref state);
    }

    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, 凇 argument)
    {
        return argument.dmc(ref state);
    }

    /// <summary>
    /// defaultValue is not passed to dmc here, unlike the Formula2 overload.
    /// </summary>
    internal static double EvaluateDouble(ref CalcEngine.CalcContext state, 凇 argument, double defaultValue)
    {
        return argument.dmc(ref state);
    }

    internal static bool EvaluateBool(ref CalcEngine.CalcContext state, 凇 argument)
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
    internal partial class FunctionEntry : 侣
    {
        /// <summary>
        /// This is indexed by the FunctionId value cast to a byte. It holds 234 slots, so every id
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
        internal FunctionEntry(FunctionId id, int minArgs, int maxArgs, OperandClass returnKind, OperandClass defaultKind, OperandClass[] argumentKinds) : base(255, minArgs, maxArgs, returnKind, defaultKind, argumentKinds)
        {
            switch (id)
            {
                case FunctionId.Acot:
                case FunctionId.Acoth:
                case FunctionId.Aggregate:
                case FunctionId.Arabic:
                case FunctionId.AverageIf:
                case FunctionId.AverageIfs:
                case FunctionId.BahtText:
                case FunctionId.Base:
                case FunctionId.BetaDist:
                case FunctionId.BetaInv:
                case FunctionId.BinomDist:
                case FunctionId.BinomInv:
                case FunctionId.BinomDistRange:
                case FunctionId.BitAnd:
                case FunctionId.BitLShift:
                case FunctionId.BitOr:
                case FunctionId.BitRShift:
                case FunctionId.BitXor:
                case FunctionId.CeilingMath:
                case FunctionId.CeilingPrecise:
                case FunctionId.ChiSqDist:
                case FunctionId.ChiSqDistRt:
                case FunctionId.ChiSqInv:
                case FunctionId.ChiSqInvRt:
                case FunctionId.ChiSqTest:
                case FunctionId.CombinA:
                case FunctionId.Concat:
                case FunctionId.ConfidenceNorm:
                case FunctionId.ConfidenceT:
                case FunctionId.Cot:
                case FunctionId.Coth:
                case FunctionId.CountIfs:
                case FunctionId.CovarianceP:
                case FunctionId.CovarianceS:
                case FunctionId.Csc:
                case FunctionId.Csch:
                case FunctionId.CubeKpiMember:
                case FunctionId.CubeMember:
                case FunctionId.CubeMemberProperty:
                case FunctionId.CubeRankedMember:
                case FunctionId.CubeSet:
                case FunctionId.CubeSetCount:
                case FunctionId.CubeValue:
                case FunctionId.Days:
                case FunctionId.Decimal:
                case FunctionId.EncodeUrl:
                case FunctionId.ErfPrecise:
                case FunctionId.ErfcPrecise:
                case FunctionId.ExponDist:
                case FunctionId.FDist:
                case FunctionId.FDistRt:
                case FunctionId.FInv:
                case FunctionId.FInvRt:
                case FunctionId.FTest:
                case FunctionId.FilterXml:
                case FunctionId.FloorMath:
                case FunctionId.FloorPrecise:
                case FunctionId.ForecastEts:
                case FunctionId.ForecastEtsConfInt:
                case FunctionId.ForecastEtsSeasonality:
                case FunctionId.ForecastEtsStat:
                case FunctionId.ForecastLinear:
                case FunctionId.FormulaText:
                case FunctionId.Gamma:
                case FunctionId.GammaDist:
                case FunctionId.GammaInv:
                case FunctionId.GammaLnPrecise:
                case FunctionId.Gauss:
                case FunctionId.HypGeomDist:
                case FunctionId.IfError:
                case FunctionId.IfNa:
                case FunctionId.Ifs:
                case FunctionId.ImCosh:
                case FunctionId.ImCot:
                case FunctionId.ImCsc:
                case FunctionId.ImCsch:
                case FunctionId.ImSec:
                case FunctionId.ImSech:
                case FunctionId.ImSinh:
                case FunctionId.ImTan:
                case FunctionId.IsFormula:
                case FunctionId.IsoCeiling:
                case FunctionId.IsoWeekNum:
                case FunctionId.LogNormDist:
                case FunctionId.LogNormInv:
                case FunctionId.MaxIfs:
                case FunctionId.MinIfs:
                case FunctionId.ModeMult:
                case FunctionId.ModeSngl:
                case FunctionId.MUnit:
                case FunctionId.NegBinomDist:
                case FunctionId.NetworkDaysIntl:
                case FunctionId.NormDist:
                case FunctionId.NormInv:
                case FunctionId.NormSDist:
                case FunctionId.NormSInv:
                case FunctionId.NumberValue:
                case FunctionId.PDuration:
                case FunctionId.PercentileExc:
                case FunctionId.PercentileInc:
                case FunctionId.PercentRankExc:
                case FunctionId.PercentRankInc:
                case FunctionId.PermutationA:
                case FunctionId.Phi:
                case FunctionId.PoissonDist:
                case FunctionId.QuartileExc:
                case FunctionId.QuartileInc:
                case FunctionId.RankAvg:
                case FunctionId.RankEq:
                case FunctionId.Rri:
                case FunctionId.Rtd:
                case FunctionId.Sec:
                case FunctionId.Sech:
                case FunctionId.Sheet:
                case FunctionId.Sheets:
                case FunctionId.SkewP:
                case FunctionId.StDevP:
                case FunctionId.StDevS:
                case FunctionId.SumIfs:
                case FunctionId.Switch:
                case FunctionId.TextJoin:
                case FunctionId.TDist:
                case FunctionId.TDist2T:
                case FunctionId.TDistRt:
                case FunctionId.TInv:
                case FunctionId.TInv2T:
                case FunctionId.TTest:
                case FunctionId.UniChar:
                case FunctionId.Unicode:
                case FunctionId.VarP:
                case FunctionId.VarS:
                case FunctionId.WebService:
                case FunctionId.WeibullDist:
                case FunctionId.WorkdayIntl:
                case FunctionId.Xor:
                case FunctionId.ZTest:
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
            鳮(FunctionId.AverageIf, "AVERAGEIF");
            鳮(FunctionId.AverageIfs, "AVERAGEIFS");
            鳮(FunctionId.BetaDist, "BETA.DIST");
            鳮(FunctionId.BetaInv, "BETA.INV");
            鳮(FunctionId.BinomDist, "BINOM.DIST");
            鳮(FunctionId.BinomInv, "BINOM.INV");
            鳮(FunctionId.ChiSqDist, "CHISQ.DIST");
            鳮(FunctionId.ChiSqDistRt, "CHISQ.DIST.RT");
            鳮(FunctionId.ChiSqInv, "CHISQ.INV");
            鳮(FunctionId.ChiSqInvRt, "CHISQ.INV.RT");
            鳮(FunctionId.ChiSqTest, "CHISQ.TEST");
            鳮(FunctionId.ConfidenceNorm, "CONFIDENCE.NORM");
            鳮(FunctionId.ConfidenceT, "CONFIDENCE.T");
            鳮(FunctionId.CountIfs, "COUNTIFS");
            鳮(FunctionId.CovarianceP, "COVARIANCE.P");
            鳮(FunctionId.CovarianceS, "COVARIANCE.S");
            鳮(FunctionId.CubeKpiMember, "CUBEKPIMEMBER");
            鳮(FunctionId.CubeMember, "CUBEMEMBER");
            鳮(FunctionId.CubeMemberProperty, "CUBEMEMBERPROPERTY");
            鳮(FunctionId.CubeRankedMember, "CUBERANKEDMEMBER");
            鳮(FunctionId.CubeSet, "CUBESET");
            鳮(FunctionId.CubeSetCount, "CUBESETCOUNT");
            鳮(FunctionId.CubeValue, "CUBEVALUE");
            鳮(FunctionId.ErfPrecise, "ERF.PRECISE");
            鳮(FunctionId.ErfcPrecise, "ERFC.PRECISE");
            鳮(FunctionId.ExponDist, "EXPON.DIST");
            鳮(FunctionId.FDist, "F.DIST");
            鳮(FunctionId.FDistRt, "F.DIST.RT");
            鳮(FunctionId.FInv, "F.INV");
            鳮(FunctionId.FInvRt, "F.INV.RT");
            鳮(FunctionId.FTest, "F.TEST");
            鳮(FunctionId.FloorPrecise, "FLOOR.PRECISE");
            鳮(FunctionId.GammaDist, "GAMMA.DIST");
            鳮(FunctionId.GammaInv, "GAMMA.INV");
            鳮(FunctionId.GammaLnPrecise, "GAMMALN.PRECISE");
            鳮(FunctionId.HypGeomDist, "HYPGEOM.DIST");
            鳮(FunctionId.IfError, "IFERROR");
            鳮(FunctionId.LogNormDist, "LOGNORM.DIST");
            鳮(FunctionId.LogNormInv, "LOGNORM.INV");
            鳮(FunctionId.ModeMult, "MODE.MULT");
            鳮(FunctionId.ModeSngl, "MODE.SNGL");
            鳮(FunctionId.NegBinomDist, "NEGBINOM.DIST");
            鳮(FunctionId.NetworkDaysIntl, "NETWORKDAYS.INTL");
            鳮(FunctionId.NormDist, "NORM.DIST");
            鳮(FunctionId.NormInv, "NORM.INV");
            鳮(FunctionId.NormSDist, "NORM.S.DIST");
            鳮(FunctionId.NormSInv, "NORM.S.INV");
            鳮(FunctionId.PercentileExc, "PERCENTILE.EXC");
            鳮(FunctionId.PercentileInc, "PERCENTILE.INC");
            鳮(FunctionId.PercentRankExc, "PERCENTRANK.EXC");
            鳮(FunctionId.PercentRankInc, "PERCENTRANK.INC");
            鳮(FunctionId.PoissonDist, "POISSON.DIST");
            鳮(FunctionId.QuartileExc, "QUARTILE.EXC");
            鳮(FunctionId.QuartileInc, "QUARTILE.INC");
            鳮(FunctionId.RankAvg, "RANK.AVG");
            鳮(FunctionId.RankEq, "RANK.EQ");
            鳮(FunctionId.StDevP, "STDEV.P");
            鳮(FunctionId.StDevS, "STDEV.S");
            鳮(FunctionId.SumIfs, "SUMIFS");
            鳮(FunctionId.TDist, "T.DIST");
            鳮(FunctionId.TDist2T, "T.DIST.2T");
            鳮(FunctionId.TDistRt, "T.DIST.RT");
            鳮(FunctionId.TInv, "T.INV");
            鳮(FunctionId.TInv2T, "T.INV.2T");
            鳮(FunctionId.TTest, "T.TEST");
            鳮(FunctionId.VarP, "VAR.P");
            鳮(FunctionId.VarS, "VAR.S");
            鳮(FunctionId.WeibullDist, "WEIBULL.DIST");
            鳮(FunctionId.WorkdayIntl, "WORKDAY.INTL");
            鳮(FunctionId.ZTest, "Z.TEST");
            鳮(FunctionId.Acot, "ACOT");
            鳮(FunctionId.Acoth, "ACOTH");
            鳮(FunctionId.Arabic, "ARABIC");
            鳮(FunctionId.Asc, "ASC");
            鳮(FunctionId.BahtText, "BAHTTEXT");
            鳮(FunctionId.Base, "BASE");
            鳮(FunctionId.BinomDistRange, "BINOM.DIST.RANGE");
            鳮(FunctionId.BitAnd, "BITAND");
            鳮(FunctionId.BitLShift, "BITLSHIFT");
            鳮(FunctionId.BitOr, "BITOR");
            鳮(FunctionId.BitRShift, "BITRSHIFT");
            鳮(FunctionId.BitXor, "BITXOR");
            鳮(FunctionId.CeilingMath, "CEILING.MATH");
            鳮(FunctionId.CombinA, "COMBINA");
            鳮(FunctionId.Cot, "COT");
            鳮(FunctionId.Coth, "COTH");
            鳮(FunctionId.Csc, "CSC");
            鳮(FunctionId.Csch, "CSCH");
            鳮(FunctionId.Days, "DAYS");
            鳮(FunctionId.Dbcs, "DBCS");
            鳮(FunctionId.Decimal, "DECIMAL");
            鳮(FunctionId.EncodeUrl, "ENCODEURL");
            鳮(FunctionId.EuroConvert, "EUROCONVERT");
            鳮(FunctionId.FilterXml, "FILTERXML");
            鳮(FunctionId.FloorMath, "FLOOR.MATH");
            鳮(FunctionId.FormulaText, "FORMULATEXT");
            鳮(FunctionId.Gamma, "GAMMA");
            鳮(FunctionId.Gauss, "GAUSS");
            鳮(FunctionId.IfNa, "IFNA");
            鳮(FunctionId.IsFormula, "ISFORMULA");
            鳮(FunctionId.IsoCeiling, "ISO.CEILING");
            鳮(FunctionId.IsoWeekNum, "ISOWEEKNUM");
            鳮(FunctionId.MUnit, "MUNIT");
            鳮(FunctionId.NumberValue, "NUMBERVALUE");
            鳮(FunctionId.PDuration, "PDURATION");
            鳮(FunctionId.PermutationA, "PERMUTATIONA");
            鳮(FunctionId.Phi, "PHI");
            鳮(FunctionId.Rri, "RRI");
            鳮(FunctionId.Sec, "SEC");
            鳮(FunctionId.Sech, "SECH");
            鳮(FunctionId.Sheet, "SHEET");
            鳮(FunctionId.Sheets, "SHEETS");
            鳮(FunctionId.SkewP, "SKEW.P");
            鳮(FunctionId.UniChar, "UNICHAR");
            鳮(FunctionId.Unicode, "UNICODE");
            鳮(FunctionId.AccrInt, "ACCRINT");
            鳮(FunctionId.AccrIntM, "ACCRINTM");
            鳮(FunctionId.Aggregate, "AGGREGATE");
            鳮(FunctionId.AmorDegrc, "AMORDEGRC");
            鳮(FunctionId.AmorLinc, "AMORLINC");
            鳮(FunctionId.BesselI, "BESSELI");
            鳮(FunctionId.BesselJ, "BESSELJ");
            鳮(FunctionId.BesselK, "BESSELK");
            鳮(FunctionId.BesselY, "BESSELY");
            鳮(FunctionId.Bin2Dec, "BIN2DEC");
            鳮(FunctionId.Bin2Hex, "BIN2HEX");
            鳮(FunctionId.Bin2Oct, "BIN2OCT");
            鳮(FunctionId.Complex, "COMPLEX");
            鳮(FunctionId.Convert, "CONVERT");
            鳮(FunctionId.CoupDayBs, "COUPDAYBS");
            鳮(FunctionId.CoupDays, "COUPDAYS");
            鳮(FunctionId.CoupDaysNc, "COUPDAYSNC");
            鳮(FunctionId.CoupNcd, "COUPNCD");
            鳮(FunctionId.CoupNum, "COUPNUM");
            鳮(FunctionId.CoupPcd, "COUPPCD");
            鳮(FunctionId.CumIpmt, "CUMIPMT");
            鳮(FunctionId.CumPrinc, "CUMPRINC");
            鳮(FunctionId.Dec2Bin, "DEC2BIN");
            鳮(FunctionId.Dec2Hex, "DEC2HEX");
            鳮(FunctionId.Dec2Oct, "DEC2OCT");
            鳮(FunctionId.Delta, "DELTA");
            鳮(FunctionId.Disc, "DISC");
            鳮(FunctionId.DollarDe, "DOLLARDE");
            鳮(FunctionId.DollarFr, "DOLLARFR");
            鳮(FunctionId.Duration, "DURATION");
            鳮(FunctionId.EDate, "EDATE");
            鳮(FunctionId.Effect, "EFFECT");
            鳮(FunctionId.EoMonth, "EOMONTH");
            鳮(FunctionId.Erf, "ERF");
            鳮(FunctionId.Erfc, "ERFC");
            鳮(FunctionId.FactDouble, "FACTDOUBLE");
            鳮(FunctionId.FvSchedule, "FVSCHEDULE");
            鳮(FunctionId.Gcd, "GCD");
            鳮(FunctionId.GeStep, "GESTEP");
            鳮(FunctionId.Hex2Bin, "HEX2BIN");
            鳮(FunctionId.Hex2Dec, "HEX2DEC");
            鳮(FunctionId.Hex2Oct, "HEX2OCT");
            鳮(FunctionId.ImAbs, "IMABS");
            鳮(FunctionId.Imaginary, "IMAGINARY");
            鳮(FunctionId.ImArgument, "IMARGUMENT");
            鳮(FunctionId.ImConjugate, "IMCONJUGATE");
            鳮(FunctionId.ImCos, "IMCOS");
            鳮(FunctionId.ImDiv, "IMDIV");
            鳮(FunctionId.ImExp, "IMEXP");
            鳮(FunctionId.ImLn, "IMLN");
            鳮(FunctionId.ImLog10, "IMLOG10");
            鳮(FunctionId.ImLog2, "IMLOG2");
            鳮(FunctionId.ImPower, "IMPOWER");
            鳮(FunctionId.ImProduct, "IMPRODUCT");
            鳮(FunctionId.ImReal, "IMREAL");
            鳮(FunctionId.ImSin, "IMSIN");
            鳮(FunctionId.ImSqrt, "IMSQRT");
            鳮(FunctionId.ImSub, "IMSUB");
            鳮(FunctionId.ImSum, "IMSUM");
            鳮(FunctionId.IntRate, "INTRATE");
            鳮(FunctionId.IsEven, "ISEVEN");
            鳮(FunctionId.IsOdd, "ISODD");
            鳮(FunctionId.Lcm, "LCM");
            鳮(FunctionId.MDuration, "MDURATION");
            鳮(FunctionId.MRound, "MROUND");
            鳮(FunctionId.Multinomial, "MULTINOMIAL");
            鳮(FunctionId.NetworkDays, "NETWORKDAYS");
            鳮(FunctionId.Nominal, "NOMINAL");
            鳮(FunctionId.Oct2Bin, "OCT2BIN");
            鳮(FunctionId.Oct2Dec, "OCT2DEC");
            鳮(FunctionId.Oct2Hex, "OCT2HEX");
            鳮(FunctionId.OddFPrice, "ODDFPRICE");
            鳮(FunctionId.OddFYield, "ODDFYIELD");
            鳮(FunctionId.OddLPrice, "ODDLPRICE");
            鳮(FunctionId.OddLYield, "ODDLYIELD");
            鳮(FunctionId.Price, "PRICE");
            鳮(FunctionId.PriceDisc, "PRICEDISC");
            鳮(FunctionId.PriceMat, "PRICEMAT");
            鳮(FunctionId.Quotient, "QUOTIENT");
            鳮(FunctionId.RandBetween, "RANDBETWEEN");
            鳮(FunctionId.Received, "RECEIVED");
            鳮(FunctionId.SeriesSum, "SERIESSUM");
            鳮(FunctionId.SqlRequest, "SQL.REQUEST");
            鳮(FunctionId.SqrtPi, "SQRTPI");
            鳮(FunctionId.TBillEq, "TBILLEQ");
            鳮(FunctionId.TBillPrice, "TBILLPRICE");
            鳮(FunctionId.TBillYield, "TBILLYIELD");
            鳮(FunctionId.WebService, "WEBSERVICE");
            鳮(FunctionId.WeekNum, "WEEKNUM");
            鳮(FunctionId.Workday, "WORKDAY");
            鳮(FunctionId.Xirr, "XIRR");
            鳮(FunctionId.Xnpv, "XNPV");
            鳮(FunctionId.YearFrac, "YEARFRAC");
            鳮(FunctionId.Yield, "YIELD");
            鳮(FunctionId.YieldDisc, "YIELDDISC");
            鳮(FunctionId.YieldMat, "YIELDMAT");
            鳮(FunctionId.ImCosh, "IMCOSH");
            鳮(FunctionId.ImCot, "IMCOT");
            鳮(FunctionId.ImCsc, "IMCSC");
            鳮(FunctionId.ImCsch, "IMCSCH");
            鳮(FunctionId.ImSec, "IMSEC");
            鳮(FunctionId.ImSech, "IMSECH");
            鳮(FunctionId.ImSinh, "IMSINH");
            鳮(FunctionId.ImTan, "IMTAN");
            鳮(FunctionId.CeilingPrecise, "CEILING.PRECISE");
            鳮(FunctionId.Xor, "XOR");
            鳮(FunctionId.Rtd, "RTD");
            鳮(FunctionId.Concat, "CONCAT");
            鳮(FunctionId.ForecastEts, "FORECAST.ETS");
            鳮(FunctionId.ForecastEtsConfInt, "FORECAST.ETS.CONFINT");
            鳮(FunctionId.ForecastEtsSeasonality, "FORECAST.ETS.SEASONALITY");
            鳮(FunctionId.ForecastEtsStat, "FORECAST.ETS.STAT");
            鳮(FunctionId.ForecastLinear, "FORECAST.LINEAR");
            鳮(FunctionId.Ifs, "IFS");
            鳮(FunctionId.MinIfs, "MINIFS");
            鳮(FunctionId.MaxIfs, "MAXIFS");
            鳮(FunctionId.Switch, "SWITCH");
            鳮(FunctionId.TextJoin, "TEXTJOIN");
        }
    }
}
