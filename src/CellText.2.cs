/*
 * Lays out cell text as lines of glyph runs and measures the result. MeasuredCellText first tries
 * a single measurement from the font, and otherwise configures the base CellText and runs a full
 * layout. TextLines takes characters one at a time and hands each to the current TextLine, which
 * wraps, breaks or truncates against the width and height limits. A TextLine groups glyphs into
 * TextRun values that share a font and color. One sg_粀 state object is passed through every call
 * and holds the index of the run being filled, the last break candidate and the glyph buffer, so a
 * single layout must use one state throughout.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class CellText
{
	/// <summary>
	/// Measures text for a cell without a prior layout; the style passed to Measure is kept so the
	/// 盽 override returns it while the layout runs.
	/// </summary>
	internal class MeasuredCellText : CellText
	{
		private sg_础 style = sg_础.楏;

		[SpecialName]
		internal override sg_础 盽()
		{
			return style;
		}

		/// <summary>
		/// Adds the sum of two margin values, taken for style sg_础.概, to the font's 梃 value and
		/// converts the total through context.栌.
		/// </summary>
		internal int GetRowHeight(RenderDevice context, sg_础 cellStyle, FontRecord format)
		{
			sg_粑 font = GetFont(context, format);
			sg_磪 margins = sg_硑.査(context, sg_础.概, font.栮());
			float rowHeight = font.梃() + (margins.栿() + margins.査());
			return context.栌((double)rowHeight);
		}

		/// <summary>
		/// A limit of zero or less means no limit. Unstacked text first tries the font's direct
		/// measurement. The full layout runs only if that measurement returns false or the text is
		/// stacked.
		/// </summary>
		internal void Measure(RenderDevice context, sg_粀 state, sg_础 cellStyle, FontRecord format, string text, bool stacked, bool option, float maxWidth, float maxHeight, out float width, out float height)
		{
			style = cellStyle;
			width = (height = 0f);
			float availableWidth = maxWidth;
			float availableHeight = maxHeight;
			bool limitWidth = availableWidth > 0f;
			bool limitHeight = availableHeight > 0f;
			if (!stacked)
			{
				sg_粑 font = GetFont(context, format);
				sg_磪 margins = sg_硑.査(context, cellStyle, font.栮());
				float horizontalMargin = margins.栝() + margins.栮();
				float verticalMargin = margins.栿() + margins.査();
				if (limitWidth)
				{
					availableWidth -= horizontalMargin;
					// A width limit at or below the margin total returns 0 by 0; for example,
					// maxWidth 4 with margins 2 and 3 leaves -1.
					if (availableWidth <= 0f)
					{
						return;
					}
				}
				else
				{
					availableWidth = float.PositiveInfinity;
				}
				if (limitHeight)
				{
					availableHeight -= verticalMargin;
					if (availableHeight <= 0f)
					{
						return;
					}
				}
				else
				{
					availableHeight = float.PositiveInfinity;
				}
				// On success the size is clamped to the reduced limits and the margins are added
				// back; for example, text 50 wide with 40 available and margins 2 and 3 gives 45.
				if (font.査(text, out width, out height, availableWidth))
				{
					if (limitWidth)
					{
						width = Math.Min(width, availableWidth);
					}
					if (limitHeight)
					{
						height = Math.Min(height, availableHeight);
					}
					width += horizontalMargin;
					height += verticalMargin;
					return;
				}
			}
			// The full layout gets the original limits rather than the margin-reduced ones, with 0
			// for no limit. Width and height written by a failed measurement above are replaced by
			// the layout's results.
			availableWidth = (limitWidth ? maxWidth : 0f);
			availableHeight = (limitHeight ? maxHeight : 0f);
			// 眎 resets the base state and, through the override in CellText, also resets the
			// TextLines before the new format and text are set.
			眎();
			査(format);
			査(text);
			if (stacked)
			{
				栌(byte.MaxValue);
			}
			栌(availableWidth);
			査(availableHeight);
			Layout(context, state);
			width = 棇();
			height = 梶();
		}

		/// <summary>
		/// Follows the same reset, configure and layout sequence for pre-split runs, passing 0 as
		/// the height limit.
		/// </summary>
		internal void Measure(RenderDevice context, sg_粀 state, sg_础 cellStyle, EscapedNameBuffer.yk[] runs, ref EscapedNameBuffer text, sg_瞅 format, float maxWidth, out float width, out float height)
		{
			style = cellStyle;
			眎();
			査(ref text, runs, format.栿());
			栌(format.棩());
			栌(maxWidth);
			査(0f);
			Layout(context, state);
			width = 棇();
			height = 梶();
		}

		/// <summary>
		/// Reuses the font object cached on the format when both values it was created for match
		/// the device's 梶 and 桡 and it is an sg_粳. Otherwise it calls 程 on the old cache and stores
		/// a new one on the format, so later calls with the same device skip construction.
		/// </summary>
		private sg_粑 GetFont(RenderDevice context, FontRecord format)
		{
			sg_碄 cache = format.椾();
			if (cache != null)
			{
				if (cache.査 == context.梶() && cache.栌 == context.桡() && cache is sg_粳 cachedFont)
				{
					return cachedFont.査();
				}
				cache.程();
			}
			sg_粳 newFont = new sg_粳(context, format);
			format.査(newFont);
			return newFont.査();
		}
	}

	/// <summary>
	/// Holds one output line: its runs, the committed width of runs already closed off, and the
	/// font with the largest 梃 value, which gives the line its height.
	/// </summary>
	internal class TextLine
	{
		private sg_渗<TextRun> runs;

		/// <summary>
		/// Font used for the next run started on this line; Break sets it to null once the
		/// remaining runs have moved to the next line.
		/// </summary>
		private sg_粑 font;

		private sg_粑 tallestFont;

		private Color color;

		/// <summary>
		/// Sum of the trimmed widths of committed runs; the open run's width is added only by
		/// WidthWith.
		/// </summary>
		private float width;

		[SpecialName]
		internal int Count()
		{
			return runs.査();
		}

		[SpecialName]
		internal TextRun[] Runs()
		{
			return runs.栌();
		}

		[SpecialName]
		internal float Height()
		{
			return tallestFont.梃();
		}

		[SpecialName]
		internal float Width()
		{
			return width;
		}

		internal TextLine()
		{
			runs.栝();
		}

		/// <summary>
		/// With justification, a glyph that is not a space (栝 false), following a run that ends in
		/// spaces, commits that run and inserts SeparatorRun to mark the word boundary.
		/// </summary>
		internal void AddChar(sg_粀 state, ref sg_籍 glyph, bool justify)
		{
			if (justify && !glyph.栝() && Count() > 0 && Runs()[Count() - 1].HasTrailingSpace())
			{
				CommitRun(state);
				runs.査(TextRun.SeparatorRun);
			}
			// When state holds no open run, a new empty run with the line's font and color is
			// appended. Its index, which is the count before appending, is recorded in state.
			if (!state.栌())
			{
				state.栌(Count());
				TextRun run = TextRun.Empty;
				run.SetFont(font, color);
				runs.査(run);
			}
			int index = state.桐();
			Runs()[index].AddChar(state, ref glyph, out var isBreak);
			// A break candidate records in state the run index, the tallest font so far, and the
			// committed width plus the run's width up to the break; Break restores the width and
			// tallest font from these values.
			if (isBreak)
			{
				state.査(index);
				state.査(tallestFont);
				state.査(width + state.梃());
			}
		}

		/// <summary>
		/// Closes the last run. A run committed before it was closed contributed its full width,
		/// because TrimmedWidth drops trailing spaces only for closed runs, so its trailing width
		/// is subtracted here. An open run is committed afterwards with its trimmed width.
		/// </summary>
		internal void Finish(sg_粀 state)
		{
			if (Count() > 0)
			{
				Runs()[Count() - 1].Close();
				if (!state.栌())
				{
					width -= Runs()[Count() - 1].TrailingWidth();
				}
			}
			CommitRun(state);
		}

		/// <summary>
		/// Splits the line at the last recorded break. With no break (index -1) the whole line is
		/// finished and nextLine is null.
		/// </summary>
		internal void Break(sg_粀 state, out TextLine nextLine)
		{
			int index = state.栮();
			if (index != -1)
			{
				Runs()[index].Split(state, out var rest);
				width = state.栿();
				tallestFont = state.桡();
				nextLine = new TextLine();
				state.梥();
				if (!rest.IsEmpty())
				{
					nextLine.AddRun(state, ref rest);
				}
				int count = Count();
				// Runs after the broken one move to the next line in order, except a separator
				// directly after it. For example, runs A, separator, B broken inside A leave A's
				// head here and give the next line A's tail, then B.
				int next = index + 1;
				for (int i = next; i < count; i++)
				{
					TextRun run = Runs()[i];
					if (i > next || !run.IsSeparator())
					{
						nextLine.AddRun(state, ref run);
					}
				}
				// If nothing moved, the next line still inherits this line's font and color.
				if (nextLine.font == null)
				{
					nextLine.SetFont(state, font, color);
				}
				if (next < count)
				{
					runs.査(next, count - next);
				}
				font = null;
			}
			else
			{
				nextLine = null;
				Finish(state);
			}
		}

		/// <summary>
		/// Gives the width the line would have if the open run were committed now, using that run's
		/// full width including trailing spaces.
		/// </summary>
		internal float WidthWith(sg_粀 state)
		{
			float result = Width();
			if (state.栌())
			{
				result += Runs()[state.桐()].Width();
			}
			return result;
		}

		/// <summary>
		/// Commits the open run first, so the next character starts a new run with the new font;
		/// the tallest font can only grow.
		/// </summary>
		internal void SetFont(sg_粀 state, sg_粑 newFont, Color newColor)
		{
			CommitRun(state);
			font = newFont;
			color = newColor;
			if (tallestFont == null || newFont.梃() > tallestFont.梃())
			{
				tallestFont = newFont;
			}
		}

		internal void ReleaseGlyphs(sg_籯 glyphs)
		{
			for (int i = 0; i < Count(); i++)
			{
				Runs()[i].ReleaseGlyphs(glyphs);
			}
		}

		/// <summary>
		/// Appends a run as the open run, taking the font and color from it and updating the
		/// tallest font.
		/// </summary>
		private void AddRun(sg_粀 state, ref TextRun run)
		{
			SetFont(state, run.GetFont(), run.GetColor());
			state.栌(Count());
			runs.査(run);
		}

		/// <summary>
		/// Adds the open run's trimmed width to the line width before calling 梔 on state; with no
		/// open run, nothing changes.
		/// </summary>
		private void CommitRun(sg_粀 state)
		{
			if (state.栌())
			{
				width += Runs()[state.桐()].TrimmedWidth();
				state.梔();
			}
		}
	}

	/// <summary>
	/// A span of glyphs sharing one font and color, addressed by start and length in a glyph
	/// buffer, with its width and its width up to the last break candidate.
	/// </summary>
	internal struct TextRun
	{
		[Flags]
		private enum RunFlags : byte
		{
			None = 0,
			Shaped = 1,
			Closed = 2,
			Separator = 4,
			TrailingSpace = 8,
			BreakAtSpace = 0x10,
			Marked = 0x20
		}

		/// <summary>
		/// Default-valued run; SeparatorRun differs only by the Separator flag, set in the static
		/// constructor.
		/// </summary>
		internal static readonly TextRun Empty;

		internal static readonly TextRun SeparatorRun;

		private sg_粑 font;

		private Color color;

		/// <summary>
		/// Width at the last break: before the first of a group of trailing spaces, or including a
		/// dash.
		/// </summary>
		private float breakWidth;

		private float width;

		private int start;

		/// <summary>
		/// Stored as ushort, so run lengths must stay within 0 to 65535.
		/// </summary>
		private ushort length;

		private RunFlags flags;

		[SpecialName]
		internal sg_粑 GetFont()
		{
			return font;
		}

		[SpecialName]
		internal int Start()
		{
			return start;
		}

		[SpecialName]
		internal void SetStart(int value)
		{
			start = value;
		}

		[SpecialName]
		internal int Length()
		{
			return length;
		}

		[SpecialName]
		internal void SetLength(int value)
		{
			length = (ushort)value;
		}

		[SpecialName]
		internal Color GetColor()
		{
			return color;
		}

		[SpecialName]
		internal bool IsEmpty()
		{
			return Length() == 0;
		}

		[SpecialName]
		internal bool IsMarked()
		{
			return (flags & RunFlags.Marked) != 0;
		}

		[SpecialName]
		internal void SetMarked(bool value)
		{
			if (value)
			{
				flags |= RunFlags.Marked;
			}
			else
			{
				flags &= ~RunFlags.Marked;
			}
		}

		[SpecialName]
		internal bool IsSeparator()
		{
			return (flags & RunFlags.Separator) != 0;
		}

		[SpecialName]
		internal void SetSeparator(bool value)
		{
			if (value)
			{
				flags |= RunFlags.Separator;
			}
			else
			{
				flags &= ~RunFlags.Separator;
			}
		}

		[SpecialName]
		internal bool HasTrailingSpace()
		{
			return (flags & RunFlags.TrailingSpace) != 0;
		}

		[SpecialName]
		internal void SetTrailingSpace(bool value)
		{
			if (value)
			{
				flags |= RunFlags.TrailingSpace;
			}
			else
			{
				flags &= ~RunFlags.TrailingSpace;
			}
		}

		[SpecialName]
		internal float LineHeight()
		{
			return font.梃();
		}

		/// <summary>
		/// Closed runs that end in spaces report breakWidth, while open runs report their full
		/// width. For example, 'ab ' with advances 5, 5 and 3 has width 13 and trimmed width 10, so
		/// TrailingWidth is 3.
		/// </summary>
		[SpecialName]
		internal float TrimmedWidth()
		{
			if (HasClosedTrailingSpace())
			{
				return breakWidth;
			}
			return Width();
		}

		[SpecialName]
		internal float TrailingWidth()
		{
			return Width() - TrimmedWidth();
		}

		[SpecialName]
		internal float Width()
		{
			return width;
		}

		[SpecialName]
		private bool IsClosed()
		{
			return (flags & RunFlags.Closed) != 0;
		}

		[SpecialName]
		private bool IsShaped()
		{
			return (flags & RunFlags.Shaped) != 0;
		}

		[SpecialName]
		private void SetShaped(bool value)
		{
			if (value)
			{
				flags |= RunFlags.Shaped;
			}
			else
			{
				flags &= ~RunFlags.Shaped;
			}
		}

		[SpecialName]
		private bool IsBreakAtSpace()
		{
			return (flags & RunFlags.BreakAtSpace) != 0;
		}

		[SpecialName]
		private void SetBreakAtSpace(bool value)
		{
			if (value)
			{
				flags |= RunFlags.BreakAtSpace;
			}
			else
			{
				flags &= ~RunFlags.BreakAtSpace;
			}
		}

		[SpecialName]
		private bool HasClosedTrailingSpace()
		{
			if (IsClosed())
			{
				return HasTrailingSpace();
			}
			return false;
		}

		static TextRun()
		{
			SeparatorRun.SetSeparator(true);
		}

		internal void AddChar(sg_粀 state, ref sg_籍 glyph, out bool isBreak)
		{
			isBreak = false;
			float newWidth = width + glyph.eqf;
			// For a space, breakWidth is set only at the first of consecutive spaces, while the
			// break position moves past each space; isBreak is raised every time.
			if (glyph.栝())
			{
				if (!HasTrailingSpace())
				{
					state.栌(breakWidth = width);
					SetTrailingSpace(true);
				}
				state.栝(Length() + 1);
				SetBreakAtSpace(true);
				isBreak = true;
			}
			else
			{
				UnicodeCategory category = glyph.査();
				// A dash is a break candidate whose breakWidth includes the dash, and a split
				// there leaves no trailing space.
				if (category == UnicodeCategory.DashPunctuation)
				{
					state.栌(breakWidth = newWidth);
					state.栝(Length() + 1);
					SetBreakAtSpace(false);
					isBreak = true;
				}
				else if (HasTrailingSpace())
				{
					// A non-space after spaces updates the split width in state to include those
					// spaces without creating a new break. A split at the last space therefore
					// gives this part the spaces and measures the rest from after them.
					state.栌(width);
				}
				SetTrailingSpace(false);
			}
			width = newWidth;
			// The advance is added to width either way. Only when state.栝 is true is the glyph
			// stored through the buffer, whose 査 returns the run's new start, and counted in
			// Length.
			if (state.栝())
			{
				sg_籯 glyphs = state.査();
				if (glyphs != null)
				{
					SetStart(glyphs.査(ref glyph, Start(), Length()));
					SetShaped(true);
				}
				SetLength(Length() + 1);
			}
		}

		/// <summary>
		/// Cuts the run at state.桲. For example, 'ab cde' with advances 5, 5, 3, 5, 5, 5, broken at
		/// 3 with split width 13, leaves this run 3 glyphs 13 wide (trimmed to 10 after Close) and
		/// a rest of 3 glyphs 15 wide. A break at or past the end gives an empty rest, and the run
		/// is closed either way.
		/// </summary>
		internal void Split(sg_粀 state, out TextRun rest)
		{
			int count = Length();
			int breakAt = state.桲();
			if (breakAt < count)
			{
				rest = Empty;
				int restLength = count - breakAt;
				int restStart = Start() + breakAt;
				float splitWidth = state.梃();
				rest.SetFont(font, color);
				rest.SetShaped(IsShaped());
				rest.SetStart(restStart);
				rest.SetLength(restLength);
				rest.width = width - splitWidth;
				width = splitWidth;
				SetLength(Length() - restLength);
				if (IsBreakAtSpace())
				{
					SetTrailingSpace(true);
				}
			}
			else
			{
				rest = Empty;
			}
			Close();
		}

		/// <summary>
		/// First drops closed trailing spaces back to breakWidth. With fill, it widens the run by
		/// one space width per gap. Otherwise it removes glyphs from the end, replacing each
		/// advance with a space width and spending one gap each, until gaps or remaining run out or
		/// stopAtStart reaches the first glyph. It then drops any spaces before that point and adds
		/// the leftover gaps. For example, space 3, 2 gaps, remaining 4 and a last glyph 5 wide
		/// give remaining -1, width down 2, then up 3. Returns false if the walk passes the start
		/// without stopping.
		/// </summary>
		internal bool Expand(sg_籯 glyphs, ref sg_籍 space, ref int gaps, ref float remaining, bool fill, bool stopAtStart)
		{
			int first = Start();
			int index = first + Length();
			float advance;
			bool isSpace;
			if (HasClosedTrailingSpace())
			{
				while (--index >= first)
				{
					glyphs.査(index, out advance, out isSpace);
					if (!isSpace)
					{
						break;
					}
					SetLength(Length() - 1);
				}
				width = breakWidth;
				SetTrailingSpace(false);
			}
			float spaceWidth = space.eqf;
			if (fill)
			{
				width += spaceWidth * (float)gaps;
				gaps = 0;
				return true;
			}
			index = first + Length();
			while (--index >= first)
			{
				glyphs.査(index, out advance, out isSpace);
				remaining -= advance;
				width -= advance - spaceWidth;
				gaps = gaps - 1;
				SetLength(Length() - 1);
				if (!(gaps == 0 || remaining <= 0f || (stopAtStart && index == first)))
				{
					continue;
				}
				while (--index >= first)
				{
					glyphs.査(index, out advance, out isSpace);
					if (!isSpace)
					{
						break;
					}
					SetLength(Length() - 1);
					width -= advance;
				}
				width += spaceWidth * (float)gaps;
				gaps = 0;
				return true;
			}
			return false;
		}

		internal float Draw(sg_磈 graphics, sg_籯 glyphs, float x, float y)
		{
			return Draw(graphics, glyphs, GetFont(), x, y);
		}

		/// <summary>
		/// The underline uses the run's own font metrics and the strike line uses drawFont's. Left
		/// edges are truncated and right edges rounded up. Returns the trimmed width, so trailing
		/// spaces of a closed run add no advance.
		/// </summary>
		internal float Draw(sg_磈 graphics, sg_籯 glyphs, sg_粑 drawFont, float x, float y)
		{
			float ascent = drawFont.査();
			if (GetFont().桡())
			{
				sg_礌 underlinePen = graphics.窵(GetColor(), GetFont().梥());
				int left = (int)x;
				int right = (int)Math.Ceiling(x + Width());
				int lineY = (int)(y + ascent - GetFont().梔());
				graphics.竗(underlinePen, left, lineY, right, lineY);
			}
			if (GetFont().桲())
			{
				sg_礌 strikePen = graphics.窵(GetColor(), drawFont.棇());
				int strikeLeft = (int)x;
				int strikeRight = (int)Math.Ceiling(x + Width());
				int strikeY = (int)Math.Ceiling(y + ascent - drawFont.梶());
				graphics.竗(strikePen, strikeLeft, strikeY, strikeRight, strikeY);
			}
			GetFont().査(graphics, glyphs, ref this, x, y, ascent);
			return TrimmedWidth();
		}

		internal void Close()
		{
			flags |= RunFlags.Closed;
		}

		internal void SetFont(sg_粑 newFont, Color newColor)
		{
			font = newFont;
			color = newColor;
		}

		/// <summary>
		/// Runs are equal when length, font reference, flags and color match and every glyph id
		/// matches; advances are not compared.
		/// </summary>
		internal bool SameAs(sg_籯 glyphs, sg_籯 otherGlyphs, ref TextRun other)
		{
			if (length == other.length && object.ReferenceEquals(font, other.font) && flags == other.flags && color == other.color)
			{
				for (int i = 0; i < Length(); i++)
				{
					short glyph;
					float advance;
					glyphs.査(i + Start(), out glyph, out advance);
					short otherGlyph;
					float otherAdvance;
					otherGlyphs.査(i + other.Start(), out otherGlyph, out otherAdvance);
					if (glyph != otherGlyph)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only shaped runs have glyphs in the buffer; these are handed back through 査, and the run
		/// is reset to empty and unshaped.
		/// </summary>
		internal void ReleaseGlyphs(sg_籯 glyphs)
		{
			if (IsShaped())
			{
				glyphs.査(Start(), Length());
				int empty;
				SetLength(empty = 0);
				SetStart(empty);
				SetShaped(false);
			}
		}

		/// <summary>
		/// Unshaped runs return index unchanged; for shaped runs, the buffer updates start and
		/// length.
		/// </summary>
		internal int CopyGlyphs(sg_籯 glyphs, sg_籍[] source, int index, int end, ref int position, int from, int to)
		{
			if (IsShaped())
			{
				int count = Length();
				index = glyphs.査(ref start, ref count, source, index, end, ref position, from, to);
				SetLength(count);
			}
			return index;
		}
	}

	/// <summary>
	/// Builds the lines for one layout by calling Begin, then AddText, then End. Lines join the
	/// base collection as they are created, while lineCount counts only lines accepted under the
	/// height limit.
	/// </summary>
	internal class TextLines : 咖<TextLine>
	{
		private TextLine currentLine;

		private sg_粑 font;

		private Color color;

		private sg_簫 horizontalAnchor;

		private sg_簫 verticalAnchor;

		private sg_簼 direction;

		private float maxWidth;

		private float maxHeight;

		private float width;

		private float height;

		private int lineCount;

		private bool clip;

		private bool stacked;

		private bool wrap;

		/// <summary>
		/// truncated records that text was dropped; done makes AddText return after the current
		/// character.
		/// </summary>
		private bool truncated;

		private bool done;

		[SpecialName]
		internal int LineCount()
		{
			return lineCount;
		}

		[SpecialName]
		internal float Height()
		{
			return height;
		}

		[SpecialName]
		internal float Width()
		{
			return width;
		}

		[SpecialName]
		internal sg_簫 HorizontalAnchor()
		{
			return horizontalAnchor;
		}

		[SpecialName]
		internal bool IsTruncated()
		{
			return truncated;
		}

		[SpecialName]
		private bool HasCurrentLine()
		{
			return currentLine != null;
		}

		internal void Reset()
		{
			棘();
			lineCount = 0;
			width = (height = 0f);
			done = false;
			truncated = false;
			currentLine = null;
			font = null;
		}

		/// <summary>
		/// Returns glyphs to the state's buffer when there is one and its 査 is true, then resets.
		/// </summary>
		internal void Clear(sg_粀 state)
		{
			sg_籯 glyphs = state.査();
			if (glyphs != null && glyphs.査())
			{
				ReleaseGlyphs(glyphs);
			}
			Reset();
		}

		internal void Begin(sg_粀 state, sg_簫 horizontal, sg_簫 vertical, sg_簼 textDirection, bool wrapText, bool stackedText, bool clipLastLine, float availableWidth, float availableHeight)
		{
			Clear(state);
			horizontalAnchor = horizontal;
			verticalAnchor = vertical;
			direction = textDirection;
			wrap = wrapText;
			stacked = stackedText;
			clip = clipLastLine;
			maxWidth = availableWidth;
			maxHeight = availableHeight;
		}

		internal void AddText(RenderDevice context, sg_粀 state, sg_碦.abx textRuns, int markIndex)
		{
			// Anchor 栮 is the one ResolveAnchors picks for HAlign.Justify on unrotated text.
			bool justify = HorizontalAnchor() == sg_簫.栮;
			int charIndex = 0;
			int runCount = textRuns.査();
			for (int i = 0; i < runCount; i++)
			{
				sg_碦 run = textRuns.査(i);
				string text = run.桐();
				int length = text.Length;
				sg_粑 runFont = context.査(run);
				SetFont(state, runFont, run.査());
				for (int j = 0; j < length; j++)
				{
					char ch = text[j];
					switch (ch)
					{
					default:
					{
						sg_籍 glyph;
						font.栌(ch, out glyph);
						// Tells state whether this character is other than the marked one;
						// charIndex counts every character except tabs.
						state.査(markIndex != charIndex);
						float glyphWidth = glyph.eqf;
						float lineWidth = glyphWidth;
						if (HasCurrentLine())
						{
							lineWidth += currentLine.WidthWith(state);
						}
						// Spaces are accepted even past the width limit. A glyph that does not fit
						// wraps the line and is added only if it fits alone, so a glyph wider than
						// maxWidth is dropped. Without wrapping, the text is truncated instead.
						if (lineWidth <= maxWidth || glyph.栝())
						{
							GetCurrentLine(state).AddChar(state, ref glyph, justify);
						}
						else if (wrap)
						{
							WrapLine(state);
							if (glyphWidth <= maxWidth)
							{
								GetCurrentLine(state).AddChar(state, ref glyph, justify);
							}
						}
						else
						{
							truncated = true;
							done = true;
						}
						break;
					}
					case '\r':
					{
						// CR LF counts as one break; without wrapping, line breaks are skipped.
						int next = j + 1;
						if (next < length && text[next] == '\n')
						{
							j++;
						}
						if (wrap)
						{
							NewLine(state, true);
						}
						break;
					}
					case '\n':
						if (wrap)
						{
							NewLine(state, true);
						}
						break;
					case '\t':
						// Tabs are skipped entirely and do not advance charIndex or start a
						// stacked line.
						continue;
					}
					if (done)
					{
						return;
					}
					// Stacked text puts each character on its own line.
					if (stacked)
					{
						NewLine(state, false);
					}
					charIndex++;
				}
			}
		}

		internal void End(sg_粀 state)
		{
			FinishLine(state);
			font = null;
			done = true;
		}

		internal void NewLine(sg_粀 state, bool startNext)
		{
			// Makes sure a line exists first, so an empty line between breaks still adds its
			// height.
			GetCurrentLine(state);
			FinishLine(state);
			if (startNext)
			{
				GetCurrentLine(state);
			}
		}

		internal void SetFont(sg_粀 state, sg_粑 newFont, Color newColor)
		{
			font = newFont;
			color = newColor;
			// The font is stored for lines created later, and the current line (created if needed)
			// starts a new run.
			GetCurrentLine(state).SetFont(state, newFont, newColor);
		}

		internal void ReleaseGlyphs(sg_籯 glyphs)
		{
			for (int i = 0; i < 梶(); i++)
			{
				桐(i).ReleaseGlyphs(glyphs);
			}
		}

		private void CommitLine()
		{
			float newWidth = Math.Max(width, currentLine.Width());
			float newHeight = height + currentLine.Height();
			if (lineCount == 0 || newHeight <= maxHeight)
			{
				width = newWidth;
				height = newHeight;
				lineCount++;
				return;
			}
			if (clip)
			{
				width = newWidth;
				height = maxHeight;
				lineCount++;
			}
			else
			{
				truncated = true;
			}
			done = true;
		}

		private void FinishLine(sg_粀 state)
		{
			if (HasCurrentLine())
			{
				currentLine.Finish(state);
				CommitLine();
				currentLine = null;
			}
		}

		/// <summary>
		/// Breaks at the last recorded break and continues on the carried-over line. With no break
		/// point the line is finished, and the next character creates a new line.
		/// </summary>
		private void WrapLine(sg_粀 state)
		{
			if (HasCurrentLine())
			{
				currentLine.Break(state, out var nextLine);
				CommitLine();
				currentLine = nextLine;
				if (currentLine != null)
				{
					base.査(currentLine);
				}
			}
		}

		/// <summary>
		/// Creates and registers a line lazily with the current font; state.梥 is called for each
		/// new line, as Break does.
		/// </summary>
		private TextLine GetCurrentLine(sg_粀 state)
		{
			if (!HasCurrentLine())
			{
				currentLine = new TextLine();
				state.梥();
				currentLine.SetFont(state, font, color);
				base.査(currentLine);
			}
			return currentLine;
		}
	}
}
