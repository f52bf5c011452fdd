/*
 * Models a shape that shows text, holding flag bits, margins, offsets, padding, alignment,
 * orientation, and a collection of text runs with their line layout. SetDefaults gives the
 * starting flags, one run and centered alignment. The text setters fill the runs and then call
 * InvalidateAutoSize, which resets the orientation to the default and zeroes margins, offsets,
 * padding and fill. Because of that, margins or offsets set before the text are lost when the text
 * changes. The flag setters set one bit, or clear it with a complement mask.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

class TextShape : ShapeBase
{
	/// <summary>
	/// A bit set of TextShapeFlags; each negative constant used below is the bitwise complement of
	/// a single bit, so ANDing with it clears only that bit.
	/// </summary>
	private TextShapeFlags flags;
	private FloatPair horizontalMargins;
	private FloatPair verticalMargins;
	private DoublePair offsets;
	private FloatPair padding;
	private ShapeFill fill;
	private HAlign horizontalAlignment;
	private VAlign verticalAlignment;
	private int orientation;
	private int layoutWidth;
	private int index;
	private int version;
	private TextRun.Collection runs;
	internal LineLayout lines;

	internal float GetTopMargin()
	{
		return verticalMargins.GetFirst();
	}

	internal void SetTopMargin(float value)
	{
		verticalMargins.SetFirst(value);
	}

	internal float GetBottomMargin()
	{
		return verticalMargins.GetSecond();
	}

	internal void SetBottomMargin(float value)
	{
		verticalMargins.SetSecond(value);
	}

	internal void SetPaddingStart(float value)
	{
		padding.SetFirst(value);
	}

	internal void SetPaddingEnd(float value)
	{
		padding.SetSecond(value);
	}

	internal void SetColor(Color color)
	{
		GetMainRun().SetColor(color);
	}

	/// <summary>
	/// The main run is the first run; SetColor, both SetFont overloads, HasText and the plain
	/// string SetText act only on it.
	/// </summary>
	internal TextRun GetMainRun()
	{
		return GetRuns().GetFirst();
	}

	internal TextRun.Collection GetRuns()
	{
		return runs;
	}

	internal HAlign GetHorizontalAlignment()
	{
		return horizontalAlignment;
	}

	internal void SetHorizontalAlignment(HAlign value)
	{
		horizontalAlignment = value;
	}

	/// <summary>
	/// True for nonzero angles from -90 to 90; the stacked value 255 and any other value outside
	/// that range do not count as rotations. For example, 45 is rotated, while 0 and 255 are not.
	/// </summary>
	internal bool IsRotated()
	{
		return orientation != 0 && orientation >= -90 && orientation <= 90;
	}

	internal bool HasLines()
	{
		return GetLineCount() > 0;
	}

	internal bool HasText()
	{
		return GetMainRun().HasText();
	}

	internal bool IsStacked()
	{
		return orientation == 255;
	}

	internal bool IsAutoMargins()
	{
		return (flags & TextShapeFlags.AutoMargins) != 0;
	}

	internal bool IsLinesVisible()
	{
		return (flags & TextShapeFlags.LinesVisible) != 0;
	}

	internal void SetLinesVisible(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.LinesVisible;
		}
		else
		{
			flags &= (TextShapeFlags)(-2);
		}
	}

	internal void SetAutoText(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.AutoText;
		}
		else
		{
			flags &= (TextShapeFlags)(-3);
		}
	}

	internal void SetAutoTextBackground(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.AutoTextBackground;
		}
		else
		{
			flags &= (TextShapeFlags)(-5);
		}
	}

	internal bool IsDistributedAlignment()
	{
		return (flags & TextShapeFlags.DistributedAlignment) != 0;
	}

	internal void SetDistributedAlignment(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.DistributedAlignment;
		}
		else
		{
			flags &= (TextShapeFlags)(-1025);
		}
	}

	internal bool IsDefaultOrientation()
	{
		return (flags & TextShapeFlags.DefaultOrientation) != 0;
	}

	/// <summary>
	/// Turning the flag on also clears a second bit with its own mask; turning it off clears one
	/// bit only.
	/// </summary>
	internal void SetDefaultOrientation(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.DefaultOrientation;
			flags &= (TextShapeFlags)(-8193);
		}
		else
		{
			flags &= (TextShapeFlags)(-4097);
		}
	}

	internal bool IsDefaultOrientationWithText()
	{
		return IsDefaultOrientation() && HasText();
	}

	internal bool IsVerticalText()
	{
		return (flags & TextShapeFlags.VerticalText) != 0;
	}

	internal void SetVerticalText(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.VerticalText;
		}
		else
		{
			flags &= (TextShapeFlags)(-9);
		}
	}

	internal bool IsRightToLeft()
	{
		return (flags & TextShapeFlags.RightToLeft) != 0;
	}

	internal void SetRightToLeft(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.RightToLeft;
		}
		else
		{
			flags &= (TextShapeFlags)(-17);
		}
	}

	internal bool IsShowKeyShape()
	{
		return (flags & TextShapeFlags.ShowKeyShape) != 0;
	}

	internal void SetShowKeyShape(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.ShowKeyShape;
		}
		else
		{
			flags &= (TextShapeFlags)(-33);
		}
	}

	internal bool IsOvertypeMode()
	{
		return (flags & TextShapeFlags.OvertypeMode) != 0;
	}

	internal bool IsAutomaticSize()
	{
		return (flags & TextShapeFlags.AutomaticSize) != 0;
	}

	internal void SetAutomaticSize(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.AutomaticSize;
		}
		else
		{
			flags &= (TextShapeFlags)(-129);
		}
	}

	/// <summary>
	/// Word wrap counts only while text is enabled, whatever the WordWrap bit holds.
	/// </summary>
	internal bool IsWordWrap()
	{
		if (!IsTextEnabled())
		{
			return false;
		}
		return (flags & TextShapeFlags.WordWrap) != 0;
	}

	internal void SetWordWrap(bool value)
	{
		if (value)
		{
			flags |= TextShapeFlags.WordWrap;
		}
		else
		{
			flags &= (TextShapeFlags)(-257);
		}
	}

	internal bool IsTextEnabled()
	{
		return (flags & TextShapeFlags.TextEnabled) != 0;
	}

	internal int GetIndex()
	{
		return index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	internal void SetFill(ShapeFill value)
	{
		fill = value;
	}

	internal void SetOrientation(int value)
	{
		orientation = value;
	}

	/// <summary>
	/// The rotation is the orientation negated, so an orientation of 45 gives -45.
	/// </summary>
	internal int GetRotation()
	{
		return -orientation;
	}

	internal int GetLineCount()
	{
		return lines.GetLineCount();
	}

	internal string GetText()
	{
		return GetRuns().GetText();
	}

	/// <summary>
	/// Replaces the main run's text and then resets the auto-size state, dropping any margins set
	/// earlier.
	/// </summary>
	internal void SetText(string value)
	{
		GetMainRun().SetText(value);
		InvalidateAutoSize();
	}

	internal float GetLeftMargin()
	{
		return horizontalMargins.GetFirst();
	}

	internal void SetLeftMargin(float value)
	{
		horizontalMargins.SetFirst(value);
	}

	internal float GetRightMargin()
	{
		return horizontalMargins.GetSecond();
	}

	internal void SetRightMargin(float value)
	{
		horizontalMargins.SetSecond(value);
	}

	internal void SetOffsetX(double value)
	{
		offsets.SetFirst(value);
	}

	internal void SetOffsetY(double value)
	{
		offsets.SetSecond(value);
	}

	internal override ShapeKind GetShapeKind()
	{
		return ShapeKind.SPECIAL;
	}

	internal VAlign GetVerticalAlignment()
	{
		return verticalAlignment;
	}

	internal void SetVerticalAlignment(VAlign value)
	{
		verticalAlignment = value;
	}

	internal int GetLineStart(int line)
	{
		return lines.GetLineStart(line);
	}

	internal override void Initialize()
	{
		base.Initialize();
		SetDefaults();
	}

	/// <summary>
	/// Keeps the flags and runs but resets the auto-size state, unlike Initialize, which reapplies
	/// all defaults.
	/// </summary>
	internal override void Reset()
	{
		base.Reset();
		InvalidateAutoSize();
	}

	/// <summary>
	/// Runs after every text change; any margins, offsets, padding or fill set before it are lost.
	/// </summary>
	internal void InvalidateAutoSize()
	{
		SetDefaultOrientation(true);
		horizontalMargins = FloatPair.Zero;
		verticalMargins = FloatPair.Zero;
		offsets = DoublePair.Default;
		padding = FloatPair.Zero;
		fill = ShapeFill.Default;
	}

	/// <summary>
	/// Reuses the existing run collection and trims it to one run; the starting flags are set only
	/// here.
	/// </summary>
	internal void SetDefaults()
	{
		flags = TextShapeFlags.AutoText | TextShapeFlags.AutoTextBackground | TextShapeFlags.WordWrap | TextShapeFlags.TextEnabled | TextShapeFlags.DefaultOrientation;
		if (runs == null)
		{
			runs = new TextRun.Collection(this);
		}
		runs.SetCount(1);
		lines.Reset();
		horizontalAlignment = HAlign.Center;
		verticalAlignment = VAlign.Center;
		orientation = 0;
		layoutWidth = int.MinValue;
		index = 0;
		version = 0;
	}

	internal void SetFont(IFont font)
	{
		GetMainRun().SetFont(font);
	}

	internal void SetFont(FontAttributes font)
	{
		GetMainRun().SetFont(font);
	}

	/// <summary>
	/// Reads the rich text and its runs from the frame and applies them without normalizing.
	/// </summary>
	internal void SetText(ITextFrame textFrame)
	{
		RichText text;
		RichText.Run[] textRuns;
		ShapeUtil.GetRichText(textFrame, out text, out textRuns);
		SetText(ref text, textRuns, false);
	}

	/// <summary>
	/// Applies the font to the runs before the text is split among them.
	/// </summary>
	internal void SetText(ref RichText text, RichText.Run[] textRuns, FontAttributes font)
	{
		ShapeUtil.ApplyFont(ref textRuns, font);
		SetText(ref text, textRuns, false);
	}

	/// <summary>
	/// Trailing runs that start at or past the text end are dropped first. Run j then covers from
	/// where run j-1 ended (0 for the first run) to the offset of run j+1, and the last run extends
	/// to the text end. For example, a length of 10 with offsets 0, 4 and 10 leaves two runs of 4
	/// and 6 characters.
	/// </summary>
	internal void SetText(ref RichText text, RichText.Run[] textRuns, bool normalize)
	{
		int num = textRuns.Length;
		int num2 = text.GetLength();
		while (num > 1 && textRuns[num - 1].GetOffset() >= num2)
		{
			num--;
		}
		if (num > 1)
		{
			GetRuns().SetCount(num);
			int i = 0;
			for (int j = 0; j < num; j++)
			{
				int num3 = j + 1;
				int num4 = ((num3 >= num) ? num2 : textRuns[num3].GetOffset());
				int num5 = num4 - i;
				TextRun run = GetRuns().GetItem(j);
				run.SetFont(textRuns[j].GetFont());
				string part = text.Substring(i, num5);
				// Each part is normalized on its own, after it is cut at the run offsets.
				if (normalize)
				{
					part = StringUtil.Normalize(part);
				}
				run.SetText(part);
				i = num4;
			}
			InvalidateAutoSize();
		}
		else
		{
			// With at most one run left, the whole text goes to the main run with the first run's
			// font, so textRuns must hold at least one entry.
			GetRuns().SetCount(1);
			SetFont(textRuns[0].GetFont());
			string text2 = text.ToString();
			if (normalize)
			{
				text2 = StringUtil.Normalize(text2);
			}
			SetText(text2);
		}
	}
}
