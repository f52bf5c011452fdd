using System.Collections.Generic;
using System.Text;

/// <summary>
/// V1 TextElementRun (V6 褁; readable map: TextRun): one run of a text element's text, with its font name,
/// style, size and colour. No build holds the class; written from its callers: TextElement (the V1
/// hidden names below), RenderDevice.GetFont(TextElementRun) (쓼 name, 식 style, 쑇 size) and TextBlock (Text, 종
/// colour, the paragraph list). The font readers repeat ChartUtil.GetFontStyle/GetFontColor (ChartUtil is not built).
/// </summary>
internal sealed class TextElementRun
{
	private string fontName = "Calibri";
	private double fontSize = 10d;
	private FontStyleFlags fontStyle;
	private SpreadsheetGear.Color color = SpreadsheetGear.SystemColors.WindowText;
	private string text = string.Empty;

	internal string Text => text;

	/// <summary>Font name.</summary>
	internal string GetFontName() => fontName;

	internal void SetFontName(string value)
	{
		fontName = value;
	}

	/// <summary>Font size in points.</summary>
	internal double GetFontSize() => fontSize;

	internal void SetFontSize(double value)
	{
		fontSize = value;
	}

	internal FontStyleFlags GetFontStyle() => fontStyle;

	internal void SetFontStyle(FontStyleFlags value)
	{
		fontStyle = value;
	}

	/// <summary>Text colour.</summary>
	internal SpreadsheetGear.Color GetColor() => color;

	internal void SetColor(SpreadsheetGear.Color value)
	{
		color = value;
	}

	/// <summary>
	/// Whether the run holds text (TextElement.IsEditable; readable copy TextShape.HasText:
	/// GetMainRun().HasText()), which the cell's measuring step waits on.
	/// </summary>
	internal bool HasText() => text.Length > 0;

	/// <summary>Sets the text; null becomes empty.</summary>
	internal void SetText(string value)
	{
		text = value ?? string.Empty;
	}

	internal void SetFormat(string name, double size, FontStyleFlags style, SpreadsheetGear.Color textColor)
	{
		fontName = name;
		fontSize = size;
		fontStyle = style;
		color = textColor;
	}

	/// <summary>
	/// Takes name, size, style and colour from the font (TextElement.LoadFont). TextElement.ApplyFont
	/// calls 뽔(IFont), which no build shows to differ: both take the whole font.
	/// </summary>
	internal void LoadFont(SpreadsheetGear.IFont font)
	{
		fontName = font.Name;
		fontSize = font.Size;
		fontStyle = FontStyleFlags.Regular;
		if (font.Bold)
			fontStyle |= FontStyleFlags.Bold;
		if (font.Italic)
			fontStyle |= FontStyleFlags.Italic;
		if (font.Strikethrough)
			fontStyle |= FontStyleFlags.Strikeout;
		if (font.Underline == SpreadsheetGear.UnderlineStyle.Single)
			fontStyle |= FontStyleFlags.Underline;
		// Colour index -1 is automatic: window text.
		color = font.ColorIndex == -1 ? SpreadsheetGear.SystemColors.WindowText : font.Color;
	}

	internal void ApplyFont(SpreadsheetGear.IFont font)
	{
		LoadFont(font);
	}

	/// <summary>Takes the format of a font record (size in twentieths of a point).</summary>
	internal void LoadFont(FontRecord format)
	{
		fontName = format.GetName();
		fontSize = format.GetSize() / 20d;
		fontStyle = FontStyleFlags.Regular;
		if (format.IsBold())
			fontStyle |= FontStyleFlags.Bold;
		if (format.IsItalic())
			fontStyle |= FontStyleFlags.Italic;
		if (format.IsStrikethrough())
			fontStyle |= FontStyleFlags.Strikeout;
		if (format.GetUnderline() == SpreadsheetGear.UnderlineStyle.Single)
			fontStyle |= FontStyleFlags.Underline;
		Workbook workbook = format.GetWorkbook();
		color = format.GetColor().GetColorIndex(workbook, true) == -1 ? SpreadsheetGear.SystemColors.WindowText : format.GetColor().GetDisplayColor(workbook, true);
	}

	internal void CopyFrom(TextElementRun other)
	{
		fontName = other.fontName;
		fontSize = other.fontSize;
		fontStyle = other.fontStyle;
		color = other.color;
		text = other.text;
	}

	/// <summary>
	/// The runs of one text element, at least one after 쀉(1) (TextElement.ResetDefaults).
	/// </summary>
	internal sealed class ParagraphList
	{
		private readonly TextElement owner;
		private readonly List<TextElementRun> runs = new List<TextElementRun>();

		internal ParagraphList(TextElement owner)
		{
			this.owner = owner;
		}

		internal int Count => runs.Count;

		/// <summary>Run index.</summary>
		internal TextElementRun GetRun(int index) => runs[index];

		/// <summary>The first run, which carries the element's single font.</summary>
		internal TextElementRun GetFirstRun() => runs[0];

		/// <summary>
		/// Sets the number of runs. Run 0 stays; added runs start with the first run's format and
		/// no text (TextElement.LoadRuns then sets each run's format and text).
		/// </summary>
		internal void SetRunCount(int count)
		{
			if (runs.Count == 0)
				runs.Add(new TextElementRun());
			if (count < 1)
				count = 1;
			if (runs.Count > count)
				runs.RemoveRange(count, runs.Count - count);
			while (runs.Count < count)
			{
				TextElementRun run = new TextElementRun();
				run.CopyFrom(runs[0]);
				run.text = string.Empty;
				runs.Add(run);
			}
		}

		/// <summary>Copies the other list's runs (TextElement.CopyFrom), not sharing them.</summary>
		internal void CopyFrom(ParagraphList other)
		{
			runs.Clear();
			foreach (TextElementRun source in other.runs)
			{
				TextElementRun run = new TextElementRun();
				run.CopyFrom(source);
				runs.Add(run);
			}
		}

		/// <summary>The whole text: the runs' texts joined.</summary>
		internal string GetText()
		{
			if (runs.Count == 1)
				return runs[0].text;
			StringBuilder builder = new StringBuilder();
			foreach (TextElementRun run in runs)
				builder.Append(run.text);
			return builder.ToString();
		}

		/// <summary>
		/// TextElement.Caption(); no caller reads it and no build shows how it differs from the
		/// whole text, which it returns.
		/// </summary>
		internal string GetCaption() => GetText();

		/// <summary>
		/// TextBlock's layout: true when a run's font differs from the first
		/// run's in name, size or style, so lines may differ in height. Judgment from the one caller:
		/// no build holds the member.
		/// </summary>
		internal bool HasVariableLineHeights
		{
			get
			{
				TextElementRun first = runs[0];
				for (int i = 1; i < runs.Count; i++)
				{
					TextElementRun run = runs[i];
					if (run.fontSize != first.fontSize || run.fontStyle != first.fontStyle || run.fontName != first.fontName)
						return true;
				}
				return false;
			}
		}

		/// <summary>Total text length over all runs.</summary>
		internal int GetTextLength()
		{
			int length = 0;
			foreach (TextElementRun run in runs)
				length += run.text.Length;
			return length;
		}
	}
}
