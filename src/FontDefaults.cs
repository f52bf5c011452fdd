/// <summary>
/// Holds fixed font data: per-script theme font pairs for major and minor text, a list of font
/// names, and two maps that turn one font name into another. Everything is built once in the static
/// constructor. Each Try method does a single exact-key dictionary lookup, and neither feeds into
/// the other. Dictionary.Add throws on a repeated key, and a throw inside the static constructor
/// leaves the whole class unusable, so every key added must be new.
/// </summary>
internal class FontDefaults {
    /// <summary>
    /// Each row pairs a four-letter script code in column 0 with a font name in column 1.
    /// MinorFonts uses the same 29 codes in the same order, so row i of one table matches row i of
    /// the other.
    /// </summary>
    internal static string[,] MajorFonts;
    internal static string[,] MinorFonts;
    private static readonly System.Collections.Generic.Dictionary<string, string> localizedFontNames;
    private static readonly System.Collections.Generic.Dictionary<string, string> truncatedFontNames;
    internal static readonly string[] KnownFonts;
    /// <summary>
    /// Exact, case-sensitive match with the default comparer. An unknown name returns false and
    /// leaves englishName null. The result is not looked up again.
    /// </summary>
    internal static bool TryGetEnglishName(string localizedName, out string englishName)
    {
        return localizedFontNames.TryGetValue(localizedName, out englishName);
    }
    /// <summary>
    /// Exact, case-sensitive lookup in the family map, one step only: "Cascadia Mono Light" gives
    /// "Cascadia Code", and that result is not looked up again. A null name throws
    /// ArgumentNullException from the dictionary.
    /// </summary>
    internal static bool TryGetFamilyName(string name, out string familyName)
    {
        return truncatedFontNames.TryGetValue(name, out familyName);
    }
    static FontDefaults()
    {
        // The declared [29, 2] shape must match the initializer exactly or the code does not
        // compile, so adding a script row means raising the count too.
        MajorFonts = new string[29, 2]
        {
            { "Jpan", "游ゴシック Light" },
            { "Hang", "맑은 고딕" },
            { "Hans", "宋体" },
            { "Hant", "新細明體" },
            { "Arab", "Times New Roman" },
            { "Hebr", "Times New Roman" },
            { "Thai", "Tahoma" },
            { "Ethi", "Nyala" },
            { "Beng", "Vrinda" },
            { "Gujr", "Shruti" },
            { "Khmr", "MoolBoran" },
            { "Knda", "Tunga" },
            { "Guru", "Raavi" },
            { "Cans", "Euphemia" },
            { "Cher", "Plantagenet Cherokee" },
            { "Yiii", "Microsoft Yi Baiti" },
            { "Tibt", "Microsoft Himalaya" },
            { "Thaa", "MV Boli" },
            { "Deva", "Mangal" },
            { "Telu", "Gautami" },
            { "Taml", "Latha" },
            { "Syrc", "Estrangelo Edessa" },
            { "Orya", "Kalinga" },
            { "Mlym", "Kartika" },
            { "Laoo", "DokChampa" },
            { "Sinh", "Iskoola Pota" },
            { "Mong", "Mongolian Baiti" },
            { "Viet", "Times New Roman" },
            { "Uigh", "Microsoft Uighur" }
        };
        // Differs from the major table in only five rows. Jpan drops the Light weight, Arab, Hebr
        // and Viet use Arial instead of Times New Roman, and Khmr uses DaunPenh instead of
        // MoolBoran.
        MinorFonts = new string[29, 2]
        {
            { "Jpan", "游ゴシック" },
            { "Hang", "맑은 고딕" },
            { "Hans", "宋体" },
            { "Hant", "新細明體" },
            { "Arab", "Arial" },
            { "Hebr", "Arial" },
            { "Thai", "Tahoma" },
            { "Ethi", "Nyala" },
            { "Beng", "Vrinda" },
            { "Gujr", "Shruti" },
            { "Khmr", "DaunPenh" },
            { "Knda", "Tunga" },
            { "Guru", "Raavi" },
            { "Cans", "Euphemia" },
            { "Cher", "Plantagenet Cherokee" },
            { "Yiii", "Microsoft Yi Baiti" },
            { "Tibt", "Microsoft Himalaya" },
            { "Thaa", "MV Boli" },
            { "Deva", "Mangal" },
            { "Telu", "Gautami" },
            { "Taml", "Latha" },
            { "Syrc", "Estrangelo Edessa" },
            { "Orya", "Kalinga" },
            { "Mlym", "Kartika" },
            { "Laoo", "DokChampa" },
            { "Sinh", "Iskoola Pota" },
            { "Mong", "Mongolian Baiti" },
            { "Viet", "Arial" },
            { "Uigh", "Microsoft Uighur" }
        };
        // The order is close to but not strictly alphabetical: "Segoe UI" follows "Segoe UI
        // Symbol", and "Comic Sans MS" precedes "Cascadia Code ExtraLight". Searches must
        // therefore scan rather than binary-search. The size 41 must match the number of names.
        KnownFonts = new string[41]
        {
            "Arial", "Batang", "Calibri", "Cambria", "Cambria Math", "Comic Sans MS", "Cascadia Code ExtraLight", "Courier New", "Ebrima", "Gadugi",
            "Javanese Text", "Leelawadee UI", "Malgun Gothic", "Meiryo UI", "Microsoft Himalaya", "Microsoft JhengHei", "Microsoft JhengHei UI", "Microsoft New Tai Lue", "Microsoft PhagsPa", "Microsoft Tai Le",
            "Microsoft YaHei", "Microsoft Yi Baiti", "MingLiU-ExtB", "Mongolian Baiti", "MS Gothic", "MS Mincho", "MV Boli", "Myanmar Text", "Nirmala UI", "PMingLiU",
            "PMingLiU-ExtB", "Segoe UI Emoji", "Segoe UI Historic", "Segoe UI Symbol", "Segoe UI", "SimSun", "SimSun-ExtB", "Sylfaen", "Tahoma", "Times New Roman",
            "Yu Gothic"
        };
        // Keys are names written in Korean, Japanese or Chinese script, plus one Latin key; values
        // are English family names. The default string comparer is ordinal and case-sensitive, so
        // full-width forms such as "ＭＳ ゴシック" match only when given with the same full-width
        // characters.
        localizedFontNames = new System.Collections.Generic.Dictionary<string, string>();
        localizedFontNames.Add("Aptos", "Bierstadt");
        localizedFontNames.Add("바탕", "Batang");
        localizedFontNames.Add("바탕체", "BatangChe");
        localizedFontNames.Add("BIZ UDゴシック", "BIZ UDGothic");
        localizedFontNames.Add("BIZ UD明朝 Medium", "BIZ UDMincho Medium");
        localizedFontNames.Add("BIZ UDPゴシック", "BIZ UDPGothic");
        localizedFontNames.Add("BIZ UDP明朝 Medium", "BIZ UDPMincho Medium");
        localizedFontNames.Add("等线", "DengXian");
        localizedFontNames.Add("等线 Light", "DengXian Light");
        localizedFontNames.Add("標楷體", "DFKai-SB");
        localizedFontNames.Add("돋움", "Dotum");
        localizedFontNames.Add("돋움체", "DotumChe");
        localizedFontNames.Add("仿宋", "FangSong");
        localizedFontNames.Add("굴림", "Gulim");
        localizedFontNames.Add("굴림체", "GulimChe");
        localizedFontNames.Add("궁서", "Gungsuh");
        localizedFontNames.Add("궁서체", "GungsuhChe");
        localizedFontNames.Add("楷体", "KaiTi");
        localizedFontNames.Add("맑은 고딕", "Malgun Gothic");
        localizedFontNames.Add("맑은 고딕 Semilight", "Malgun Gothic Semilight");
        localizedFontNames.Add("メイリオ", "Meiryo");
        localizedFontNames.Add("微軟正黑體", "Microsoft JhengHei");
        localizedFontNames.Add("微軟正黑體 Light", "Microsoft JhengHei Light");
        localizedFontNames.Add("微软雅黑", "Microsoft YaHei");
        localizedFontNames.Add("微软雅黑 Light", "Microsoft YaHei Light");
        localizedFontNames.Add("細明體", "MingLiU");
        localizedFontNames.Add("細明體-ExtB", "MingLiU-ExtB");
        localizedFontNames.Add("細明體_HKSCS", "MingLiU_HKSCS");
        localizedFontNames.Add("細明體_HKSCS-ExtB", "MingLiU_HKSCS-ExtB");
        localizedFontNames.Add("ＭＳ ゴシック", "MS Gothic");
        localizedFontNames.Add("ＭＳ 明朝", "MS Mincho");
        localizedFontNames.Add("ＭＳ Ｐゴシック", "MS PGothic");
        localizedFontNames.Add("ＭＳ Ｐ明朝", "MS PMincho");
        localizedFontNames.Add("新宋体", "NSimSun");
        localizedFontNames.Add("新細明體", "PMingLiU");
        localizedFontNames.Add("新細明體-ExtB", "PMingLiU-ExtB");
        localizedFontNames.Add("黑体", "SimHei");
        localizedFontNames.Add("宋体", "SimSun");
        localizedFontNames.Add("UD デジタル 教科書体 N-B", "UD Digi Kyokasho N-B");
        localizedFontNames.Add("UD デジタル 教科書体 N-R", "UD Digi Kyokasho N-R");
        localizedFontNames.Add("UD デジタル 教科書体 NK-B", "UD Digi Kyokasho NK-B");
        localizedFontNames.Add("UD デジタル 教科書体 NK-R", "UD Digi Kyokasho NK-R");
        localizedFontNames.Add("UD デジタル 教科書体 NP-B", "UD Digi Kyokasho NP-B");
        localizedFontNames.Add("UD デジタル 教科書体 NP-R", "UD Digi Kyokasho NP-R");
        localizedFontNames.Add("游ゴシック", "Yu Gothic");
        localizedFontNames.Add("游ゴシック Light", "Yu Gothic Light");
        localizedFontNames.Add("游ゴシック Medium", "Yu Gothic Medium");
        localizedFontNames.Add("游明朝", "Yu Mincho");
        localizedFontNames.Add("游明朝 Demibold", "Yu Mincho Demibold");
        localizedFontNames.Add("游明朝 Light", "Yu Mincho Light");
        // Maps variant names to a base family. Several keys are exactly 31 characters long, such
        // as "Bahnschrift SemiBold SemiConden" and "Segoe UI Variable Text Semiligh", so only that
        // exact shortened form matches, not the full name. Other entries fold weights or related
        // families together: all nine Cascadia entries give "Cascadia Code".
        truncatedFontNames = new System.Collections.Generic.Dictionary<string, string>();
        truncatedFontNames.Add("Bahnschrift SemiBold SemiConden", "Bahnschrift SemiBold");
        truncatedFontNames.Add("Bahnschrift SemiLight SemiConde", "Bahnschrift SemiLight");
        truncatedFontNames.Add("Berlin Sans FB Demi", "Berlin Sans FB");
        truncatedFontNames.Add("Cascadia Code ExtraLight", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Code Light", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Code SemiBold", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Code SemiLight", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Mono", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Mono ExtraLight", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Mono Light", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Mono SemiBold", "Cascadia Code");
        truncatedFontNames.Add("Cascadia Mono SemiLight", "Cascadia Code");
        truncatedFontNames.Add("Franklin Gothic Demi Cond", "Franklin Gothic Demi");
        truncatedFontNames.Add("Franklin Gothic Medium Cond", "Franklin Gothic Medium");
        truncatedFontNames.Add("Gill Sans Ultra Bold Condensed", "Gill Sans Ultra Bold");
        // These Korean pairs map one family to a different family, not to a shorter form of the
        // same name.
        truncatedFontNames.Add("GulimChe", "DotumChe");
        truncatedFontNames.Add("GungsuhChe", "BatangChe");
        truncatedFontNames.Add("MingLiU_HKSCS-ExtB", "MingLiU-ExtB");
        truncatedFontNames.Add("Segoe UI Variable Display Semib", "Segoe UI Variable Display");
        truncatedFontNames.Add("Segoe UI Variable Display Semil", "Segoe UI Variable Display");
        truncatedFontNames.Add("Segoe UI Variable Small Semibol", "Segoe UI Variable Small");
        truncatedFontNames.Add("Segoe UI Variable Small Semilig", "Segoe UI Variable Small");
        truncatedFontNames.Add("Segoe UI Variable Text Semiligh", "Segoe UI Variable Text");
    }
}
