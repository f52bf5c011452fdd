/// <summary>
/// Holds static font-name data that the static constructor builds once. There are two tables that
/// pair a four-letter script code with a font name, and a list of common font names. There is also
/// a map from localized font names to English names, and a map from style-variant names to family
/// names. The two Try methods are exact-key lookups in those maps and report a miss by returning
/// false. The static constructor runs before any of the static fields is first read, so no lookup
/// sees an unfilled table.
/// </summary>
internal class FontNameTable {
    internal const int WhiteSquareCodePoint = 9633;
    internal const int WhiteSquareFallbackCodePoint = 9633;
    internal const int MaxCodePoint = 1114111;
    internal const int MaxPrivateUseCodePoint = 1114109;
    internal const string YuGothic = "游ゴシック";
    internal static string[,] MajorScriptFonts;
    internal static string[,] MinorScriptFonts;
    /// <summary>
    /// Uses the default string comparer, so a lookup hits only on the exact spelling and case of a
    /// key.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> localizedToEnglishNames;
    /// <summary>
    /// Several keys are exactly 31 characters long and stop mid-word. A lookup on such an entry
    /// hits only when the caller passes the name in that same 31-character form; the full style
    /// name misses.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> styleNameToFamily;
    internal static readonly string[] CommonFontNames;
    /// <summary>
    /// On a miss, englishName is set to null. A null localizedName throws ArgumentNullException
    /// from the Dictionary.
    /// </summary>
    internal static bool TryGetEnglishName(string localizedName, out string englishName) {
        return localizedToEnglishNames.TryGetValue(localizedName, out englishName);
    }
    /// <summary>
    /// Does a single lookup: a family name returned here is not looked up again, so chains of
    /// entries are not followed.
    /// </summary>
    internal static bool TryGetFamilyName(string styleName, out string familyName) {
        return styleNameToFamily.TryGetValue(styleName, out familyName);
    }
    static FontNameTable() {
        // Each row is {script code, font name}, with column 0 the code and column 1 the font. Both
        // tables list the same 29 codes in the same order, and they differ only in the Jpan, Arab,
        // Hebr, Khmr and Viet rows.
        MajorScriptFonts = new string[,]{{"Jpan", "游ゴシック Light"}, {"Hang", "맑은 고딕"}, {"Hans", "宋体"}, {"Hant", "新細明體"}, {"Arab", "Times New Roman"}, {"Hebr", "Times New Roman"}, {"Thai", "Tahoma"}, {"Ethi", "Nyala"}, {"Beng", "Vrinda"}, {"Gujr", "Shruti"}, {"Khmr", "MoolBoran"}, {"Knda", "Tunga"}, {"Guru", "Raavi"}, {"Cans", "Euphemia"}, {"Cher", "Plantagenet Cherokee"}, {"Yiii", "Microsoft Yi Baiti"}, {"Tibt", "Microsoft Himalaya"}, {"Thaa", "MV Boli"}, {"Deva", "Mangal"}, {"Telu", "Gautami"}, {"Taml", "Latha"}, {"Syrc", "Estrangelo Edessa"}, {"Orya", "Kalinga"}, {"Mlym", "Kartika"}, {"Laoo", "DokChampa"}, {"Sinh", "Iskoola Pota"}, {"Mong", "Mongolian Baiti"}, {"Viet", "Times New Roman"}, {"Uigh", "Microsoft Uighur"}};
        // The Jpan row uses the YuGothic constant, which is also a key in localizedToEnglishNames,
        // so a lookup of this entry's font hits that map.
        MinorScriptFonts = new string[,]{{"Jpan", FontNameTable.YuGothic}, {"Hang", "맑은 고딕"}, {"Hans", "宋体"}, {"Hant", "新細明體"}, {"Arab", "Arial"}, {"Hebr", "Arial"}, {"Thai", "Tahoma"}, {"Ethi", "Nyala"}, {"Beng", "Vrinda"}, {"Gujr", "Shruti"}, {"Khmr", "DaunPenh"}, {"Knda", "Tunga"}, {"Guru", "Raavi"}, {"Cans", "Euphemia"}, {"Cher", "Plantagenet Cherokee"}, {"Yiii", "Microsoft Yi Baiti"}, {"Tibt", "Microsoft Himalaya"}, {"Thaa", "MV Boli"}, {"Deva", "Mangal"}, {"Telu", "Gautami"}, {"Taml", "Latha"}, {"Syrc", "Estrangelo Edessa"}, {"Orya", "Kalinga"}, {"Mlym", "Kartika"}, {"Laoo", "DokChampa"}, {"Sinh", "Iskoola Pota"}, {"Mong", "Mongolian Baiti"}, {"Viet", "Arial"}, {"Uigh", "Microsoft Uighur"}};
        // The list is not in strict alphabetical order, so code that searches it needs a linear
        // scan rather than a binary search.
        CommonFontNames = new string[]{"Arial", "Batang", "Calibri", "Cambria", "Cambria Math", "Comic Sans MS", "Cascadia Code ExtraLight", "Courier New", "Ebrima", "Gadugi", "Javanese Text", "Leelawadee UI", "Malgun Gothic", "Meiryo UI", "Microsoft Himalaya", "Microsoft JhengHei", "Microsoft JhengHei UI", "Microsoft New Tai Lue", "Microsoft PhagsPa", "Microsoft Tai Le", "Microsoft YaHei", "Microsoft Yi Baiti", "MingLiU-ExtB", "Mongolian Baiti", "MS Gothic", "MS Mincho", "MV Boli", "Myanmar Text", "Nirmala UI", "PMingLiU", "PMingLiU-ExtB", "Segoe UI Emoji", "Segoe UI Historic", "Segoe UI Symbol", "Segoe UI", "SimSun", "SimSun-ExtB", "Sylfaen", "Tahoma", "Times New Roman", "Yu Gothic"};
        localizedToEnglishNames = new System.Collections.Generic.Dictionary<string, string>(){{ "Aptos", "Bierstadt" }, { "바탕", "Batang" }, { "바탕체", "BatangChe" }, { "BIZ UDゴシック", "BIZ UDGothic" }, { "BIZ UD明朝 Medium", "BIZ UDMincho Medium" }, { "BIZ UDPゴシック", "BIZ UDPGothic" }, { "BIZ UDP明朝 Medium", "BIZ UDPMincho Medium" }, { "等线", "DengXian" }, { "等线 Light", "DengXian Light" }, { "標楷體", "DFKai-SB" }, { "돋움", "Dotum" }, { "돋움체", "DotumChe" }, { "仿宋", "FangSong" }, { "굴림", "Gulim" }, { "굴림체", "GulimChe" }, { "궁서", "Gungsuh" }, { "궁서체", "GungsuhChe" }, { "楷体", "KaiTi" }, { "맑은 고딕", "Malgun Gothic" }, { "맑은 고딕 Semilight", "Malgun Gothic Semilight" }, { "メイリオ", "Meiryo" }, { "微軟正黑體", "Microsoft JhengHei" }, { "微軟正黑體 Light", "Microsoft JhengHei Light" }, { "微软雅黑", "Microsoft YaHei" }, { "微软雅黑 Light", "Microsoft YaHei Light" }, { "細明體", "MingLiU" }, { "細明體-ExtB", "MingLiU-ExtB" }, { "細明體_HKSCS", "MingLiU_HKSCS" }, { "細明體_HKSCS-ExtB", "MingLiU_HKSCS-ExtB" }, { "ＭＳ ゴシック", "MS Gothic" }, { "ＭＳ 明朝", "MS Mincho" }, { "ＭＳ Ｐゴシック", "MS PGothic" }, { "ＭＳ Ｐ明朝", "MS PMincho" }, { "新宋体", "NSimSun" }, { "新細明體", "PMingLiU" }, { "新細明體-ExtB", "PMingLiU-ExtB" }, { "黑体", "SimHei" }, { "宋体", "SimSun" }, { "UD デジタル 教科書体 N-B", "UD Digi Kyokasho N-B" }, { "UD デジタル 教科書体 N-R", "UD Digi Kyokasho N-R" }, { "UD デジタル 教科書体 NK-B", "UD Digi Kyokasho NK-B" }, { "UD デジタル 教科書体 NK-R", "UD Digi Kyokasho NK-R" }, { "UD デジタル 教科書体 NP-B", "UD Digi Kyokasho NP-B" }, { "UD デジタル 教科書体 NP-R", "UD Digi Kyokasho NP-R" }, { FontNameTable.YuGothic, "Yu Gothic" }, { "游ゴシック Light", "Yu Gothic Light" }, { "游ゴシック Medium", "Yu Gothic Medium" }, { "游明朝", "Yu Mincho" }, { "游明朝 Demibold", "Yu Mincho Demibold" }, { "游明朝 Light", "Yu Mincho Light" }};
        styleNameToFamily = new System.Collections.Generic.Dictionary<string, string>(){{ "Bahnschrift SemiBold SemiConden", "Bahnschrift SemiBold" }, { "Bahnschrift SemiLight SemiConde", "Bahnschrift SemiLight" }, { "Berlin Sans FB Demi", "Berlin Sans FB" }, { "Cascadia Code ExtraLight", "Cascadia Code" }, { "Cascadia Code Light", "Cascadia Code" }, { "Cascadia Code SemiBold", "Cascadia Code" }, { "Cascadia Code SemiLight", "Cascadia Code" }, { "Cascadia Mono", "Cascadia Code" }, { "Cascadia Mono ExtraLight", "Cascadia Code" }, { "Cascadia Mono Light", "Cascadia Code" }, { "Cascadia Mono SemiBold", "Cascadia Code" }, { "Cascadia Mono SemiLight", "Cascadia Code" }, { "Franklin Gothic Demi Cond", "Franklin Gothic Demi" }, { "Franklin Gothic Medium Cond", "Franklin Gothic Medium" }, { "Gill Sans Ultra Bold Condensed", "Gill Sans Ultra Bold" }, { "GulimChe", "DotumChe" }, { "GungsuhChe", "BatangChe" }, { "MingLiU_HKSCS-ExtB", "MingLiU-ExtB" }, { "Segoe UI Variable Display Semib", "Segoe UI Variable Display" }, { "Segoe UI Variable Display Semil", "Segoe UI Variable Display" }, { "Segoe UI Variable Small Semibol", "Segoe UI Variable Small" }, { "Segoe UI Variable Small Semilig", "Segoe UI Variable Small" }, { "Segoe UI Variable Text Semiligh", "Segoe UI Variable Text" }};
    }
}
