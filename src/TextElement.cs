/// <summary>
/// Holds the state of one chart text item: option bits, alignment, rotation, an optional anchor X,
/// ordering and indent, measured layout geometry, and a paragraph list whose first run backs the
/// font, color and single-text accessors. The paragraph list exists only after Initialize has run
/// ResetDefaults, so the text accessors depend on that call. Text changes go through ResetLayout,
/// which marks layout as pending and clears the measured geometry. LoadRuns splits a character
/// buffer into formatted runs at the positions given by its entries.
/// </summary>
internal abstract class TextElement : LayoutElement {
	private TextElementFlags flags;

	/// <summary>
	/// Offset, top and side each pack two floats: X backs the matching ...Value accessor and Y the
	/// ...Spread accessor.
	/// </summary>
	private FloatPoint offset;

	private FloatPoint top;

	/// <summary>
	/// X holds the height and Y holds the width, as read by TextHeight and TextWidth.
	/// </summary>
	private DoublePoint textSize;

	private FloatPoint side;

	private TextMargins extent;

	private SpreadsheetGear.HAlign horizontalAlignment;

	private SpreadsheetGear.VAlign verticalAlignment;

	/// <summary>
	/// Nonzero values from -90 to 90 count as a small rotation, -90 and 90 as a quarter turn, and
	/// 255 is singled out by IsAutoRotation.
	/// </summary>
	private int rotation;

	/// <summary>
	/// int.MinValue means no anchor is set.
	/// </summary>
	private int anchorX;

	private int order;

	private int indent;

	private TextElementRun.ParagraphList paragraphs;

	/// <summary>
	/// Its padding count and padding positions serve as the line count and the line starts.
	/// </summary>
	internal NumberFormat.FormatOutput lineLayout;

	[System.Runtime.CompilerServices.SpecialName]
	internal override UIElementKind GetElementKind() => UIElementKind.ChartText;

	[System.Runtime.CompilerServices.SpecialName]
	internal int AnchorX() => anchorX;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAnchorX(int value)
	{
		anchorX = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float TopValue() => top.X;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopValue(float value)
	{
		top.X = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float TopSpread() => top.Y;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopSpread(float value)
	{
		top.Y = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float SideValue() => side.X;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSideValue(float value)
	{
		side.X = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float SideSpread() => side.Y;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSideSpread(float value)
	{
		side.Y = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasAnchorX() => anchorX != int.MinValue;

	internal bool IsOverflowing(float areaLeft, float areaTop, float areaWidth, float areaHeight, double x, double y)
	{
		// Reports overflow only while option C is set. Option A or a small rotation then counts as
		// overflow outright; otherwise the text box at (x, y) is checked against all four area
		// edges. For example, with left 0 and width 100, x 80 with TextWidth 30 overflows because
		// 110 > 100.
		if (IsOptionC())
		{
			if (IsOptionA() || HasSmallRotation())
			{
				return true;
			}
			return x < (double)areaLeft || y < (double)areaTop || x + this.TextWidth() > (double)(areaLeft + areaWidth) || y + this.TextHeight() > (double)(areaTop + areaHeight);
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Indent() => indent;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetIndent(int value)
	{
		indent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Caption() => TextState().GetCaption();

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Color FillColor() => TextRun().GetColor();

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFillColor(SpreadsheetGear.Color value)
	{
		TextRun().SetColor(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string FontName() => TextRun().GetFontName();

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontName(string value)
	{
		TextRun().SetFontName(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int TextLength() => TextState().GetTextLength();

	/// <summary>
	/// The single-run accessors for font, color, text and editability read and write only this
	/// first run.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal TextElementRun TextRun() => TextState().GetFirstRun();

	[System.Runtime.CompilerServices.SpecialName]
	internal TextElementRun.ParagraphList TextState() => paragraphs;

	[System.Runtime.CompilerServices.SpecialName]
	internal double FontSize() => TextRun().GetFontSize();

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontSize(double value)
	{
		TextRun().SetFontSize(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontStyleFlags FontStyle() => TextRun().GetFontStyle();

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontStyle(FontStyleFlags value)
	{
		TextRun().SetFontStyle(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.HAlign HorizontalAlignment() => horizontalAlignment;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHorizontalAlignment(SpreadsheetGear.HAlign value)
	{
		horizontalAlignment = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.VAlign VerticalAlignment() => verticalAlignment;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetVerticalAlignment(SpreadsheetGear.VAlign value)
	{
		verticalAlignment = value;
	}

	[System.Diagnostics.Conditional("DEBUG")]
	internal void AssertValid()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasText() => TextLength() > 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSmallRotation() => rotation != 0 && rotation >= -90 && rotation <= 90;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsQuarterTurn() => rotation == -90 || rotation == 90;

	/// <summary>
	/// True when the line layout holds at least one entry; TrimmedText uses this to decide whether
	/// to drop the last character.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasMultipleLines() => this.LineCount() > 0;

	/// <summary>
	/// Checks the first run's own text, not the whole paragraph list.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEditable() => TextRun().HasText();

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsAutoRotation() => rotation == 255;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionL() => (flags & TextElementFlags.쟐) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionL(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.쟐;
		}
		else
		{
			flags &= ~TextElementFlags.쟐;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionA() => (flags & TextElementFlags.쀉) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionA(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.쀉;
		}
		else
		{
			flags &= ~TextElementFlags.쀉;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionB() => (flags & TextElementFlags.삾) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionB(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.삾;
		}
		else
		{
			flags &= ~TextElementFlags.삾;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionC() => (flags & TextElementFlags.셳) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionC(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.셳;
		}
		else
		{
			flags &= ~TextElementFlags.셳;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionD() => (flags & TextElementFlags.줺) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionD(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.줺;
		}
		else
		{
			flags &= ~TextElementFlags.줺;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionE() => (flags & TextElementFlags.윛) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionE(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.윛;
		}
		else
		{
			flags &= ~TextElementFlags.윛;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsAvailable() => true;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayoutPending() => (flags & TextElementFlags.LayoutPending) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLayoutPending(bool value)
	{
		// Setting the pending bit also clears option D, so a layout reset always turns D off.
		if (value)
		{
			flags |= TextElementFlags.LayoutPending;
			flags &= ~TextElementFlags.줺;
		}
		else
		{
			flags &= ~TextElementFlags.LayoutPending;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEditablePending() => this.IsLayoutPending() && IsEditable();

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionG() => (flags & TextElementFlags.숨) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionG(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.숨;
		}
		else
		{
			flags &= ~TextElementFlags.숨;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionH() => (flags & TextElementFlags.식) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionH(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.식;
		}
		else
		{
			flags &= ~TextElementFlags.식;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionI() => (flags & TextElementFlags.쎒) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionI(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.쎒;
		}
		else
		{
			flags &= ~TextElementFlags.쎒;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionJ() => (flags & TextElementFlags.쑇) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionJ(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.쑇;
		}
		else
		{
			flags &= ~TextElementFlags.쑇;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionK() => (flags & TextElementFlags.쓼) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionK(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.쓼;
		}
		else
		{
			flags &= ~TextElementFlags.쓼;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionM()
	{
		// Reads as false whenever option N is clear, even if M's own bit is set, because
		// SetOptionM writes the bit without checking N.
		if (!this.IsOptionN())
		{
			return false;
		}
		return (flags & TextElementFlags.얱) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionM(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.얱;
		}
		else
		{
			flags &= ~TextElementFlags.얱;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOptionN() => (flags & TextElementFlags.왦) != 0;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOptionN(bool value)
	{
		if (value)
		{
			flags |= TextElementFlags.왦;
		}
		else
		{
			flags &= ~TextElementFlags.왦;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Order() => order;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOrder(int value)
	{
		order = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TextMargins Extent() => extent;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetExtent(TextMargins value)
	{
		extent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Rotation() => rotation;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRotation(int value)
	{
		rotation = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string TrimmedText()
	{
		// When line layout entries exist, the final character of the text is removed; otherwise
		// the text is returned unchanged.
		string text = this.Text();
		if (HasMultipleLines())
		{
			int lastIndex = text.Length - 1;
			text = text.Remove(lastIndex, 1);
		}
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int NegatedRotation() => -rotation;

	[System.Runtime.CompilerServices.SpecialName]
	internal int LineCount() => lineLayout.GetPaddingCount();

	[System.Runtime.CompilerServices.SpecialName]
	internal string Text() => TextState().GetText();

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetText(string value)
	{
		// Replaces only the first run's text, and then ResetLayout discards geometry measured for
		// the old text.
		TextRun().SetText(value);
		this.ResetLayout();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float OffsetValue() => offset.X;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOffsetValue(float value)
	{
		offset.X = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float OffsetSpread() => offset.Y;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOffsetSpread(float value)
	{
		offset.Y = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double TextHeight() => textSize.X;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTextHeight(double value)
	{
		textSize.X = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double TextWidth() => textSize.Y;

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTextWidth(double value)
	{
		textSize.Y = value;
	}

	internal virtual void GetMargins(RenderPassState context, out int left, out int top, out int right, out int bottom)
	{
		// The base version reports the element's own X, Y, width and height through the four
		// outputs; subclasses may override it.
		left = base.GetX();
		top = base.GetY();
		right = base.GetWidth();
		bottom = base.GetHeight();
	}

	internal override void CopyFrom(UIElement source)
	{
		base.CopyFrom(source);
		// source must be a TextElement, because its fields are read through this as cast; the
		// layout geometry is copied along with everything else.
		TextElement other = source as TextElement;
		paragraphs.CopyFrom(other.paragraphs);
		lineLayout.CopyFrom(ref other.lineLayout);
		flags = other.flags;
		offset = other.offset;
		top = other.top;
		textSize = other.textSize;
		side = other.side;
		extent = other.extent;
		horizontalAlignment = other.horizontalAlignment;
		verticalAlignment = other.verticalAlignment;
		rotation = other.rotation;
		anchorX = other.anchorX;
		order = other.order;
		indent = other.indent;
	}

	internal int LineStart(int line)
	{
		return lineLayout.GetPaddingPosition(line);
	}

	internal override void Initialize()
	{
		base.Initialize();
		// ResetDefaults creates the paragraph list on first use, so this must run before any text
		// accessor is used.
		this.ResetDefaults();
	}

	internal override void Reset()
	{
		base.Reset();
		// ResetLayout leaves text, runs, alignment and all flags except pending and D unchanged.
		this.ResetLayout();
	}

	internal void ResetLayout()
	{
		// Extent is set to TextMargins.fvd, unlike the other geometry, which is set to Empty.
		this.SetLayoutPending(value: true);
		offset = FloatPoint.Empty;
		top = FloatPoint.Empty;
		textSize = DoublePoint.Empty;
		side = FloatPoint.Empty;
		extent = TextMargins.fvd;
	}

	internal void ResetDefaults()
	{
		// Uses assignment rather than OR, so any option set earlier is cleared here.
		flags = TextElementFlags.삾 | TextElementFlags.셳 | TextElementFlags.얱 | TextElementFlags.왦 | TextElementFlags.LayoutPending;
		// The list is built once, with a reference to this element, and reused across later
		// resets.
		if (paragraphs == null)
		{
			paragraphs = new TextElementRun.ParagraphList(this);
		}
		// Later resets trim the list back to a single run.
		paragraphs.SetRunCount(1);
		lineLayout.Reset();
		horizontalAlignment = SpreadsheetGear.HAlign.Center;
		verticalAlignment = SpreadsheetGear.VAlign.Center;
		rotation = 0;
		anchorX = int.MinValue;
		order = 0;
		indent = 0;
	}

	internal override void Offset(int delta, int count)
	{
		base.Offset(delta, count);
		// The sentinel is skipped so that an unset anchor isn't shifted into a real coordinate.
		if (this.HasAnchorX())
		{
			anchorX += delta;
		}
	}

	internal void SetFont(string fontName, double size, FontStyleFlags style, SpreadsheetGear.Color color)
	{
		TextRun().SetFormat(fontName, size, style, color);
	}

	internal void LoadFont(SpreadsheetGear.IFont font)
	{
		TextRun().LoadFont(font);
	}

	internal void ApplyFont(SpreadsheetGear.IFont font)
	{
		TextRun().ApplyFont(font);
	}

	/// <summary>
	/// Loads the record into the first run; LoadRuns uses this in its single-run case.
	/// </summary>
	internal void ApplyFormat(FontRecord format)
	{
		TextRun().LoadFont(format);
	}

	internal void LoadTextFrame(SpreadsheetGear.Shapes.ITextFrame textFrame)
	{
		// Text-frame runs are loaded without CRLF conversion.
		RenderColors.GetTextRuns(textFrame, out var buffer, out var entries);
		this.LoadRuns(ref buffer, entries, decode: false);
	}

	internal void LoadRuns(ref EscapedNameBuffer buffer, EscapedNameBuffer.NameEntry[] entries, FontRecord format)
	{
		// Prepends a default entry built from format, then loads as the overload below does,
		// without CRLF conversion.
		RenderColors.PrependDefaultRun(ref entries, format);
		this.LoadRuns(ref buffer, entries, decode: false);
	}

	internal void LoadRuns(ref EscapedNameBuffer buffer, EscapedNameBuffer.NameEntry[] entries, bool decode)
	{
		// entries must hold at least one entry, since the single-run path reads entries[0].
		int count = entries.Length;
		int length = buffer.CharCount();
		// Trailing entries at or past the buffer end would give empty runs, so they are dropped
		// while at least one entry is kept. For example, length 10 with entries at 0, 4 and 10
		// leaves two runs, [0, 4) and [4, 10).
		while (count > 1 && entries[count - 1].GetPosition() >= length)
		{
			count--;
		}
		if (count > 1)
		{
			TextState().SetRunCount(count);
			int start = 0;
			// The first run starts at 0 whatever entries[0]'s position is, and each run ends at
			// the next entry's position or at the buffer end.
			for (int i = 0; i < count; i++)
			{
				int next = i + 1;
				int end = ((next < count) ? entries[next].GetPosition() : length);
				int runLength = end - start;
				TextElementRun run = TextState().GetRun(i);
				run.LoadFont(entries[i].GetFont());
				string text = buffer.Substring(start, runLength);
				if (decode)
				{
					text = Utilities.ConvertToCrLf(text);
				}
				run.SetText(text);
				start = end;
			}
			// Layout is reset once after all runs are loaded; the single-run path gets the same
			// reset through SetText.
			this.ResetLayout();
			return;
		}
		TextState().SetRunCount(1);
		// Single run: the format comes from the first entry and the whole buffer becomes the text.
		this.ApplyFormat(entries[0].GetFont());
		string wholeText = buffer.ToString();
		if (decode)
		{
			wholeText = Utilities.ConvertToCrLf(wholeText);
		}
		this.SetText(wholeText);
	}

	/// <summary>
	/// Sets nothing up itself; Initialize, through ResetDefaults, creates the paragraph list and
	/// sets the defaults.
	/// </summary>
	protected TextElement()
	{
	}
}

/// <summary>
/// TextElement's option and state bits (its flags field); 삾, 셳, 얱, 왦 and 종 are set by ResetDefaults.
/// </summary>
[System.Flags]
internal enum TextElementFlags
{
	쀉 = 1,
	삾 = 2,
	셳 = 4,
	숨 = 8,
	식 = 0x10,
	쎒 = 0x20,
	쑇 = 0x40,
	쓼 = 0x80,
	얱 = 0x100,
	왦 = 0x200,
	윛 = 0x400,
	쟐 = 0x800,
	LayoutPending = 0x1000,
	줺 = 0x2000
}
