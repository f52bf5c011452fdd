/*
 * Configures a text frame's formatting for measuring the smallest box its text needs, then
 * measures it. Setup runs in two passes that must go in order. The formatting pass takes a shape
 * text frame, or a font plus characters. It centres the text at the top, applies the orientation
 * and derives wrap, auto-size and spacing settings from the flags. The measuring pass then applies
 * maximum sizes and measures with the drawing and measure contexts, and the combined overloads run
 * both passes back to back.
 */
using System;

namespace SpreadsheetGear.Drawing.CustomShapes
{
    internal abstract class TextFrameMinimumSize : TextFrameFormatting, ILayoutItem
    {
        #region Init
        /// <summary>
        /// Base state is reset first and the text frame loaded next, so the flag pass below sees
        /// the auto-size and word-wrap values as they stand after that load.
        /// </summary>
        internal void Init(SpreadsheetGear.Shapes.ITextFrame itf, int orientation, TextFrameMinimumSizeFlags flags)
        {
            base.Init();
            Init(itf);
            Init(orientation, flags);
        }

        internal void Init(SpreadsheetGear.IFont font, string chars, int orientation, TextFrameMinimumSizeFlags flags)
        {
            base.Init();
            Init(font);
            Init(chars);
            Init(orientation, flags);
        }

        private void Init(int orientation, TextFrameMinimumSizeFlags flags)
        {
            SetHAlign(SpreadsheetGear.HAlign.Center);
            SetVAlign(SpreadsheetGear.VAlign.Top);
            SetOrientation(orientation);

            // Current auto-size and word-wrap values are read before they are overwritten below,
            // so either one being on keeps both on.
            bool autoSize = GetAutoSize();
            bool wordWrap = GetWordWrap();
            bool wordsAreVisible = false;
            bool spacesAreVisible = (flags & TextFrameMinimumSizeFlags.Spaces) != 0;
            // Width makes words visible outright. Otherwise TextEntries scans the characters and
            // stops at the first whitespace or dash punctuation, so "Q1-Q2" counts as having words
            // and "Total" does not.
            if ((flags & TextFrameMinimumSizeFlags.Width) != 0)
                wordsAreVisible = true;
            else if ((flags & TextFrameMinimumSizeFlags.TextEntries) != 0)
            {
                string text = GetChars();
                for (int i = 0; !wordsAreVisible && i < text.Length; i++)
                {
                    char ch = text[i];
                    if (char.IsWhiteSpace(ch))
                        wordsAreVisible = true;
                    else
                    {
                        var category = NumberUtil.GetUnicodeCategory(ch);
                        if (category == System.Globalization.UnicodeCategory.DashPunctuation)
                            wordsAreVisible = true;
                    }
                }
                // Text with no break point under the Height flag shows spaces instead, e.g.
                // "Total" with TextEntries and Height set.
                if (!wordsAreVisible && (flags & TextFrameMinimumSizeFlags.Height) != 0)
                    spacesAreVisible = true;
            }

            // Example: no words, with auto-size and wrap both off, gives false, so auto-size and
            // wrap stay off and auto-spacing is turned on.
            bool charsAreVisible = wordsAreVisible || autoSize || wordWrap;

            SetAutoSize(charsAreVisible);
            SetWordWrap(charsAreVisible);
            SetAutoSpace(!charsAreVisible || spacesAreVisible);
            SetTextOverflow((flags & TextFrameMinimumSizeFlags.TextNoWrap) != 0);
            SetClipText((flags & TextFrameMinimumSizeFlags.Clip) != 0);
            // End-of-line height is used unless the EOLHeight flag is set.
            SetUseEndOfLineHeight((flags & TextFrameMinimumSizeFlags.EOLHeight) == 0);
            SetSpacesAreVisible(spacesAreVisible);
        }

        internal void Init(DrawingContext drawingContext, MeasureContext measureContext, float maxHeight, float maxWidth)
        {
            // Maximum sizes are applied only to wrapped text; unwrapped text ignores them.
            if (IsWordWrapEnabled())
            {
                SetMaxHeight(maxHeight);
                SetMaxWidth(maxWidth);
            }
            SetMinVisibleChars(!IsMaxSizeEnforced() || (maxHeight == 0f && maxWidth == 0f));
            Init(drawingContext, measureContext);
            // Unwrapped text takes its size from the measured text, rounded up to whole units,
            // e.g. a text width of 37.2 becomes 38.
            if (!IsWordWrapEnabled())
            {
                SetWidth((int)Math.Ceiling(GetTextWidth()));
                SetHeight((int)Math.Ceiling(GetTextHeight()));
            }
        }
        /// <summary>
        /// Formatting runs before measuring so the settings chosen from the flags are in place when
        /// the text is measured.
        /// </summary>
        internal void Init(DrawingContext drawingContext, MeasureContext measureContext, SpreadsheetGear.Shapes.ITextFrame itf, int orientation, float maxHeight, float maxWidth, TextFrameMinimumSizeFlags flags)
        {
            Init(itf, orientation, flags);
            Init(drawingContext, measureContext, maxHeight, maxWidth);
        }

        internal void Init(DrawingContext drawingContext, MeasureContext measureContext, SpreadsheetGear.IFont font, string chars, int orientation, float maxHeight, float maxWidth, TextFrameMinimumSizeFlags flags)
        {
            Init(font, chars, orientation, flags);
            Init(drawingContext, measureContext, maxHeight, maxWidth);
        }
        #endregion
        protected TextFrameMinimumSize() { }
    }
}
