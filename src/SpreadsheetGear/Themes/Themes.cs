namespace SpreadsheetGear.Themes
{
    /// <summary>
    /// The colours follow the theme's colour scheme order (dark 1, light 1, dark 2, light 2, the six
    /// accents, the two hyperlink colours) from 0, so Accent1 + n is the (n + 1)th accent. The
    /// theme number of a cell format lists light before dark and is mapped before use. None (-1)
    /// is no scheme colour.
    /// </summary>
    public enum ColorSchemeIndex
    {
        None = -1,
        Text1 = 0,
        Background1 = 1,
        Text2 = 2,
        Background2 = 3,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9,
        Hyperlink = 10,
        FollowedHyperlink = 11,
    }

    /// <summary>
    /// There is no zero member, so default(FontLanguageIndex) is an unnamed 0; valid values are
    /// 1-3.
    /// </summary>
    public enum FontLanguageIndex
    {
        Latin = 1,
        EastAsian = 2,
        ComplexScript = 3,
    }

    public interface IColor
    {
        Color RGB { get; }
        ColorSchemeIndex ColorSchemeIndex { get; }
    }

    /// <summary>
    /// Colours are indexed by ColorSchemeIndex, not by position, even though Count is exposed.
    /// </summary>
    public interface IColorScheme
    {
        IColor this[ColorSchemeIndex index] { get; }
        int Count { get; }
    }

    public interface IEffectScheme
    {
    }

    /// <summary>
    /// A font scheme holds two font sets, major and minor, which match the Major and Minor members
    /// of ThemeFont.
    /// </summary>
    public interface IFontScheme
    {
        IThemeFonts MajorFont { get; }
        IThemeFonts MinorFont { get; }
    }

    public interface ITheme
    {
        IColorScheme ColorScheme { get; }
        IEffectScheme EffectScheme { get; }
        IFontScheme FontScheme { get; }
    }

    public interface IThemeFont
    {
        string Name { get; }
    }

    public interface IThemeFonts
    {
        int Count { get; }
    }

    /// <summary>
    /// None (0) is the default and selects no theme font.
    /// </summary>
    public enum ThemeFont
    {
        None = 0,
        Major = 1,
        Minor = 2,
    }
}
