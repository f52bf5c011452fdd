/*
 * Lays out a cell's text runs and writes the resulting sizes back to the cell. Layout reduces the
 * cell's limits by margins taken for the tallest run font and decides limits, clipping and
 * direction from the cell's settings. It then feeds the runs through TextLines and derives text
 * and total sizes, rotating them for rotated text. Outer, rotated, content and margin values and
 * the line count are stored through base members. Anchors come from the cell's alignment and are
 * then adjusted for marked, stacked and rotated text.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class CellText : sg_秘
{
	private TextLines lines;

	/// <summary>
	/// Runs the layout only when 榓 is true, using the context from graphics.査.
	/// </summary>
	internal void Layout(sg_磈 graphics, sg_粀 state)
	{
		if (榓())
		{
			Layout(graphics.査(), state);
		}
	}

	internal float GetLineHeight(sg_碷 context)
	{
		return GetTallestFont(context, 棩()).梃();
	}

	internal virtual void Layout(sg_碷 context, sg_粀 state)
	{
		TextLines layout = GetLines();
		sg_础 style = 歍();
		sg_碦.abx textRuns = 棩();
		sg_粑 font = GetTallestFont(context, textRuns);
		sg_磪 margins = sg_硑.査(context, style, font.栮());
		float horizontalMargin = margins.栝() + margins.栮();
		float verticalMargin = margins.栿() + margins.査();
		float lineHeight = font.梃();
		bool sizeToContent = 楠();
		bool unbounded = 槆();
		bool rotated = 椋();
		bool stacked = 椾();
		bool marked = 検();
		int markIndex = marked ? 栝(0) : -1;
		bool wrapText = 槹();
		int angle = 樬();
		int lineCount = 1;
		float textWidth = 0f;
		float textHeight = 0f;
		float totalWidth = 0f;
		float totalHeight = 0f;
		float availableWidth;
		float availableHeight;
		// A limit of 0 means no limit: unbounded cells pass 0, and any limit still 0 later becomes
		// infinity.
		if (unbounded)
		{
			availableWidth = (availableHeight = 0f);
		}
		else
		{
			availableWidth = 棇();
			availableHeight = 梶();
		}
		// Margins are subtracted only from real limits. If either result is 0 or less, no text is
		// laid out and every size becomes 0.
		bool hasRoom = true;
		if (availableWidth != 0f)
		{
			availableWidth -= horizontalMargin;
			if (availableWidth <= 0f)
			{
				hasRoom = false;
			}
		}
		if (availableHeight != 0f)
		{
			availableHeight -= verticalMargin;
			if (availableHeight <= 0f)
			{
				hasRoom = false;
			}
		}
		float width;
		float height;
		float rotatedWidth;
		float rotatedHeight;
		float contentWidth;
		float contentHeight;
		float rotatedContentWidth;
		float rotatedContentHeight;
		if (hasRoom)
		{
			sg_簼 direction = sg_簼.査;
			bool clip;
			// Size-to-content layout never clips; stacked text drops the width limit, and bounded
			// rotated text has both limits adjusted for the angle. Otherwise height is unlimited
			// and clip is set.
			if (sizeToContent)
			{
				if (stacked)
				{
					availableWidth = 0f;
				}
				else if (!unbounded && rotated && !榤())
				{
					sg_硑.査(angle, ref availableWidth, ref availableHeight);
				}
				if (楱())
				{
					direction = ((!榵()) ? sg_簼.栝 : sg_簼.栌);
				}
				clip = false;
			}
			else
			{
				if (stacked)
				{
					availableWidth = (availableHeight = 0f);
				}
				else
				{
					availableHeight = 0f;
				}
				clip = true;
			}
			bool limitWidth = availableWidth > 0f;
			bool limitHeight = availableHeight > 0f;
			if (!limitWidth)
			{
				availableWidth = float.PositiveInfinity;
			}
			if (!limitHeight)
			{
				availableHeight = float.PositiveInfinity;
			}
			ResolveAnchors(GetHorizontalAnchor(), GetVerticalAnchor(), angle, rotated, stacked, marked, out var horizontalAnchor, out var verticalAnchor);
			layout.Begin(state, horizontalAnchor, verticalAnchor, direction, wrapText, stacked, clip, availableWidth, availableHeight);
			layout.AddText(context, state, textRuns, markIndex);
			layout.End(state);
			textWidth = layout.Width();
			if (stacked)
			{
				textWidth *= 1.5f;
			}
			textHeight = layout.Height();
			lineCount = Math.Max(layout.LineCount(), 1);
			梃(layout.IsTruncated());
			if (limitWidth)
			{
				textWidth = Math.Min(textWidth, availableWidth);
			}
			if (limitHeight)
			{
				textHeight = Math.Min(textHeight, availableHeight);
			}
			if (sizeToContent)
			{
				// The height is recomputed from the tallest font here and for unstacked, unwrapped
				// text; for example, 3 lines at 15 give 45.
				if (!textRuns.栝())
				{
					textHeight = lineHeight * (float)lineCount;
				}
				if (槨() && direction == sg_簼.栌)
				{
					if (lineCount > 1)
					{
						桡(false);
					}
					栝(!榵());
				}
			}
			else if (!stacked && !wrapText)
			{
				textHeight = lineHeight * (float)lineCount;
			}
			totalWidth = textWidth + horizontalMargin;
			totalHeight = textHeight + verticalMargin;
		}
		else
		{
			layout.Clear(state);
		}
		if (totalWidth == 0f && totalHeight == 0f)
		{
			float zero;
			rotatedContentWidth = (contentHeight = (contentWidth = (rotatedHeight = (rotatedWidth = (height = (width = (zero = 0f)))))));
			rotatedContentHeight = zero;
		}
		else
		{
			width = (rotatedWidth = totalWidth);
			height = (rotatedHeight = totalHeight);
			contentWidth = (rotatedContentWidth = textWidth);
			contentHeight = (rotatedContentHeight = textHeight);
			// Rotated sizes go through context.栌. Unless 楏 is true, the margin sums are rotated
			// too and split evenly, so 4 across becomes 2 on each side.
			if (rotated)
			{
				context.栌(angle, ref rotatedWidth, ref rotatedHeight);
				context.栌(angle, ref rotatedContentWidth, ref rotatedContentHeight);
				if (!楏())
				{
					float marginWidth = margins.栝() + margins.栮();
					float marginHeight = margins.栿() + margins.査();
					context.栌(angle, ref marginWidth, ref marginHeight);
					float half;
					margins.栝(half = marginWidth / 2f);
					margins.栌(half);
					margins.査(half = marginHeight / 2f);
					margins.栮(half);
				}
			}
		}
		桐(width);
		栿(height);
		栌(rotatedWidth);
		査(rotatedHeight);
		栌((double)contentWidth);
		査((double)contentHeight);
		栮(rotatedContentWidth);
		栝(rotatedContentHeight);
		査(margins);
		// Size-to-content cells round the rotated size up to whole units.
		if (sizeToContent)
		{
			((sg_祡) this).栿((int)Math.Ceiling(rotatedWidth));
			((sg_祡) this).栮((int)Math.Ceiling(rotatedHeight));
		}
		if (lineHeight > 0f)
		{
			査(lineCount);
		}
		else
		{
			査(0);
		}
		栿(false);
	}

	/// <summary>
	/// Picks the run font with the largest 梃 value, keeping the first on ties; returns null when
	/// there are no runs.
	/// </summary>
	private sg_粑 GetTallestFont(sg_碷 context, sg_碦.abx textRuns)
	{
		sg_粑 result = null;
		int count = textRuns.査();
		for (int i = 0; i < count; i++)
		{
			sg_粑 runFont = context.査(textRuns.査(i));
			if (result == null || runFont.梃() > result.梃())
			{
				result = runFont;
			}
		}
		return result;
	}

	/// <summary>
	/// Also resets the line list, so no lines from an earlier layout remain.
	/// </summary>
	internal override void 眎()
	{
		base.眎();
		if (lines != null)
		{
			lines.Reset();
		}
	}

	private TextLines GetLines()
	{
		if (lines == null)
		{
			lines = new TextLines();
		}
		return lines;
	}

	/// <summary>
	/// Any alignment not listed, such as Justify, maps to 査, the same anchor as Left.
	/// </summary>
	[SpecialName]
	protected sg_簫 GetHorizontalAnchor()
	{
		if (棺() == HAlign.Left)
		{
			return sg_簫.査;
		}
		if (棺() == HAlign.Center || 棺() == HAlign.CenterAcrossSelection || 棺() == HAlign.Distributed)
		{
			return sg_簫.栝;
		}
		if (棺() == HAlign.Right)
		{
			return sg_簫.栌;
		}
		return sg_簫.査;
	}

	/// <summary>
	/// Top and Justify share 査, Center and Distributed share 栝, and every other value uses 栌.
	/// </summary>
	[SpecialName]
	protected sg_簫 GetVerticalAnchor()
	{
		switch (檁())
		{
		case VAlign.Top:
		case VAlign.Justify:
			return sg_簫.査;
		case VAlign.Center:
		case VAlign.Distributed:
			return sg_簫.栝;
		default:
			return sg_簫.栌;
		}
	}

	/// <summary>
	/// Marked text always takes 査 and stacked text 栝 horizontally. Rotated text changes only when 槗
	/// is true: at 90 degrees the horizontal anchor follows the vertical one, at -90 degrees it is
	/// mirrored, and at other angles it is 栝. Unrotated justify alignment maps to 栮.
	/// </summary>
	protected void ResolveAnchors(sg_簫 horizontal, sg_簫 vertical, float angle, bool rotated, bool stacked, bool marked, out sg_簫 resultHorizontal, out sg_簫 resultVertical)
	{
		resultHorizontal = horizontal;
		resultVertical = vertical;
		if (marked)
		{
			resultHorizontal = sg_簫.査;
			return;
		}
		if (stacked)
		{
			resultHorizontal = sg_簫.栝;
			return;
		}
		if (rotated)
		{
			if (!槗())
			{
				return;
			}
			if (angle == 90f)
			{
				switch (vertical)
				{
				case sg_簫.査:
					resultHorizontal = sg_簫.査;
					break;
				case sg_簫.栝:
					resultHorizontal = sg_簫.栝;
					break;
				case sg_簫.栌:
					resultHorizontal = sg_簫.栌;
					break;
				}
			}
			else if (angle == -90f)
			{
				switch (vertical)
				{
				case sg_簫.査:
					resultHorizontal = sg_簫.栌;
					break;
				case sg_簫.栝:
					resultHorizontal = sg_簫.栝;
					break;
				case sg_簫.栌:
					resultHorizontal = sg_簫.査;
					break;
				}
			}
			else
			{
				resultHorizontal = sg_簫.栝;
			}
		}
		else
		{
			if (棺() == HAlign.Justify)
			{
				resultHorizontal = sg_簫.栮;
			}
			if (檁() == VAlign.Justify)
			{
				resultVertical = sg_簫.栮;
			}
		}
	}
}
