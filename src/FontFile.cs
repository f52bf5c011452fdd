/// <summary>
/// Key naming a font file by base name and style. Equality compares names through the stored
/// culture's name comparison plus the style. Set from FontProperties keeps only the bold and italic
/// bits, so underline or strikeout never give a distinct key.
/// </summary>
class FontFile
{
	internal WorkbookCulture charSet;

	internal string baseName;

	internal FontStyleFlags style;

	public override int GetHashCode()
	{
		return HashHelper.Combine(baseName.GetHashCode(), (int)style);
	}

	public override bool Equals(object obj)
	{
		FontFile other = obj as FontFile;
		return other != null && charSet.NamesEqual(other.baseName, baseName) && other.style == style;
	}

	internal void Set(WorkbookCulture charSet, string baseName, FontStyleFlags style)
	{
		this.charSet = charSet;
		this.baseName = baseName;
		this.style = style;
	}

	internal void Set(FontProperties fontProperties)
	{
		Set(fontProperties.fontNameComparer, fontProperties.name, fontProperties.style & (FontStyleFlags.Bold | FontStyleFlags.Italic));
	}

	internal FontFile()
	{
	}

	internal FontFile(FontFile other)
	{
		Set(other.charSet, other.baseName, other.style);
	}
}
