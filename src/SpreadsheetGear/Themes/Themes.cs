namespace SpreadsheetGear.Themes
{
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
