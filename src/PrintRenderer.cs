internal abstract partial class PrintRenderer : ObjectBase {
    internal abstract partial class SectionBase : LayoutElement {
        /// <summary>
        /// Both lists start empty here and are refilled on every Paint call. textBoxes holds the
        /// text layouts, including the clones made for picture placement. shapes holds one picture
        /// element for each &amp;G code met.
        /// </summary>
        internal SectionBase(PrintRenderer owner) {
            this.owner = owner;
            textBoxes = new CellLayoutList();
            shapes = new BorderElementList();
        }
        /// <summary>
        /// The setup is fetched from the owner on every call, never cached. Header and footer text
        /// and pictures therefore always reflect the owner's current page setup.
        /// </summary>
        internal SpreadsheetGear.IPageSetup PageSetup() {
            return Owner().GetPageSetup();
        }
        internal PrintRenderer Owner() {
            return owner;
        }
        /// <summary>
        /// Expands the header or footer code strings for the left, center and right positions and
        /// lays each one out as its own text box inside GetRect(). Owner().BeginSection and
        /// EndSection bracket the whole paint. They run even when all three strings are empty.
        /// </summary>
        internal override void Paint(RenderContext context) {
            Owner().BeginSection(context, true, Kind());
            // Both lists are reset before any Add call. Later, RemoveUIElements with
            // TrimMode.Unused runs after the last Add, so together they bracket every element
            // handed out during this paint.
            textBoxes.Reset(0);
            shapes.Reset(0);
            RenderDevice metrics = context.Metrics();
            LayoutCursor cursor = textBoxes.Cursor();
            string leftText = LeftText();
            string centerText = CenterText();
            string rightText = RightText();
            // When all three strings are empty, nothing is built or drawn. The lists are still
            // trimmed and the section is still ended below.
            if (leftText.Length + centerText.Length + rightText.Length != 0) {
                SpreadsheetGear.HAlign alignment;
                SpreadsheetGear.VAlign verticalAlignment = VerticalAlignment();
                // The builder, the picture and textBeforePicture live outside the position loop.
                // The builder is cleared with SetLength(0) before each non-empty text, so no
                // characters carry over from one position to the next.
                TextBuilder builder = TextBuilder.Empty;
                SpreadsheetGear.Printing.IGraphic picture = null;
                string textBeforePicture = null;
                // Position 0 is left, 1 is center and 2 is right. Each case sets the text, the
                // horizontal alignment and the picture that a &G code in that text will use.
                for (int position = 0; position < 3; position++) {
                    string text;
                    PictureElement pictureElement = null;
                    switch (position) {
                    case 0:
                        text = leftText;
                        alignment = SpreadsheetGear.HAlign.Left;
                        // Only HeaderSection takes header pictures. Any other section type,
                        // FooterSection included, reads the footer pictures.
                        if (this is HeaderSection) {
                            picture = PageSetup().LeftHeaderPicture;
                        } else {
                            picture = PageSetup().LeftFooterPicture;
                        }
                        break;
                    case 1:
                        text = centerText;
                        alignment = SpreadsheetGear.HAlign.Center;
                        if (this is HeaderSection) {
                            picture = PageSetup().CenterHeaderPicture;
                        } else {
                            picture = PageSetup().CenterFooterPicture;
                        }
                        break;
                    default:
                        text = rightText;
                        alignment = SpreadsheetGear.HAlign.Right;
                        if (this is HeaderSection) {
                            picture = PageSetup().RightHeaderPicture;
                        } else {
                            picture = PageSetup().RightFooterPicture;
                        }
                        break;
                    }
                    // A position with empty text creates no text box. Any picture set for that
                    // position is then never drawn, because only a &G code inside the text places
                    // it.
                    if (text.Length != 0) {
                        builder.SetLength(0);
                        WorkbookState workbook = Owner().GetWorkbook();
                        CodeMapper mapper = workbook.GetCodeMapper();
                        // The font name, size and style restart from the workbook default for each
                        // position. Codes in the left text never affect the center or right text.
                        FontInfo font = workbook.DefaultFont();
                        string fontName = font.FaceName();
                        // SizeTwips is divided by 20 to get points, so a default font of 220 twips
                        // gives a size of 11.
                        float fontSize = font.SizeTwips() / 20f;
                        FontStyleFlags fontStyle = FontStyleFlags.Regular;
                        for (int i = 0; i < text.Length; i++) {
                            char ch = text[i];
                            // Ordinary characters are copied unchanged. Only '&' starts a code.
                            if (ch != '&') {
                                builder.AppendChar(ch);
                                continue;
                            }
                            // A lone '&' as the last character is dropped without output.
                            if (i + 1 >= text.Length) {
                                continue;
                            }
                            ch = text[++i];
                            // The code letter is matched after mapper.Normalize. The digit test
                            // further down reads the raw ch, not the normalized value.
                            switch (mapper.Normalize(ch)) {
                            case 'P': {
                                // The page number may carry an offset written as a sign followed
                                // by digits. For "&P+2" on page 5, 7 is appended. For "&P-10" on
                                // page 3, -7 is appended, with no lower limit. A sign not followed
                                // by a digit is left in the text as a literal.
                                int pageNumber = Owner().State().PageNumber();
                                if (i + 2 < text.Length) {
                                    bool add = text[i + 1] == '+';
                                    if ((add || text[i + 1] == '-') && char.IsDigit(text[i + 2])) {
                                        int delta = text[i + 2] - '0';
                                        i += 2;
                                        while (i + 1 < text.Length && char.IsDigit(text[i + 1])) {
                                            delta = delta * 10 + (text[++i] - '0');
                                        }
                                        if (add) {
                                            pageNumber += delta;
                                        } else {
                                            pageNumber -= delta;
                                        }
                                    }
                                }
                                builder.AppendNumber(pageNumber);
                                continue;
                            }
                            // Bold, italic and underline take effect only while nothing has yet
                            // been appended for this position. "&B&IText" gives bold italic.
                            // "Text&B" consumes the code but leaves the style unchanged.
                            case 'B':
                                if (builder.Length() == 0) {
                                    fontStyle |= FontStyleFlags.Bold;
                                }
                                continue;
                            case 'I':
                                if (builder.Length() == 0) {
                                    fontStyle |= FontStyleFlags.Italic;
                                }
                                continue;
                            case 'U':
                                if (builder.Length() == 0) {
                                    fontStyle |= FontStyleFlags.Underline;
                                }
                                continue;
                            // "&&" yields a single '&' in the output.
                            case '&':
                                builder.AppendChar(ch);
                                continue;
                            case 'D':
                                // The date and time use the short patterns of the render device's
                                // formatting culture. They are taken when the section paints, not
                                // when the workbook was saved.
                                builder.AppendText(System.DateTime.Today.ToString(metrics.Formatting().Culture.DateTimeFormat.ShortDatePattern));
                                continue;
                            case 'T':
                                builder.AppendText(System.DateTime.Now.ToString(metrics.Formatting().Culture.DateTimeFormat.ShortTimePattern));
                                continue;
                            // &F inserts the workbook name, &A the worksheet name and &N the total
                            // page count, all read at paint time.
                            case 'F':
                                builder.AppendText(workbook.Name);
                                continue;
                            case 'A':
                                builder.AppendText(Owner().Worksheet().Name);
                                continue;
                            case 'N':
                                builder.AppendNumber(Owner().State().PageCount());
                                continue;
                            // The text built so far is saved as the split point that
                            // LayoutTextWithPicture later uses to divide the line around the
                            // picture. The element's frame is the position's picture size
                            // converted from points to pixels. A second &G in the same text adds
                            // another element, but only the last one reaches the layout.
                            case 'G':
                                textBeforePicture = builder.ToString();
                                pictureElement = shapes.Add();
                                pictureElement.SetFrame(0, 0, metrics.PointsToPixelsX(picture.Width), metrics.PointsToPixelsY(picture.Height));
                                pictureElement.ClearBoundsFlag(false);
                                pictureElement.SetBorder(metrics.GetGraphicBorder(picture));
                                continue;
                            // A quoted run such as &"Serif,Bold Italic" sets the font name and
                            // style, but only while no text has been appended yet. An empty name
                            // or "-" keeps the default face, and unrecognised style words are
                            // ignored. The run is consumed either way. Without a closing quote,
                            // the code falls through and "&\"" stays in the text as a literal.
                            case '"': {
                                int closing = text.IndexOf('"', i + 1);
                                if (closing >= 0) {
                                    if (builder.Length() == 0) {
                                        string[] parts = text.Substring(i + 1, closing - i - 1).Split(',', System.StringSplitOptions.None);
                                        if (parts.Length != 0) {
                                            if (parts[0].Length != 0 && parts[0] != "-") {
                                                fontName = parts[0];
                                            }
                                            for (int part = 1; part < parts.Length; part++) {
                                                switch (parts[part].ToUpper()) {
                                                case "BOLD":
                                                    fontStyle |= FontStyleFlags.Bold;
                                                    break;
                                                case "ITALIC":
                                                    fontStyle |= FontStyleFlags.Italic;
                                                    break;
                                                case "BOLD ITALIC":
                                                    fontStyle |= FontStyleFlags.Bold | FontStyleFlags.Italic;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    i = closing;
                                    continue;
                                }
                                break;
                            }
                            }
                            // Digits after '&' set the font size when no text has been appended
                            // yet. "&14" gives 14. Accumulation stops once the size reaches 1000,
                            // so "&12345" sets 1234 and leaves "5" as plain text.
                            if (char.IsDigit(ch)) {
                                int size = ch - '0';
                                while (i + 1 < text.Length && size < 1000 && char.IsDigit(ch = text[i + 1])) {
                                    i++;
                                    size = size * 10 + (ch - '0');
                                }
                                if (builder.Length() == 0) {
                                    fontSize = size;
                                }
                            } else {
                                // Unknown codes pass through literally, so "&Q" stays "&Q" in the
                                // output.
                                builder.AppendChar('&');
                                builder.AppendChar(ch);
                            }
                        }
                        // Each non-empty position gets a fresh box from the pool. It is configured
                        // with the alignment chosen for the position, the section's vertical
                        // alignment and the font gathered while expanding the codes.
                        CellLayout textBox = textBoxes.Add();
                        textBox.Initialize();
                        textBox.SetHorizontalAlignment(alignment);
                        textBox.SetVerticalAlignment(verticalAlignment);
                        textBox.SetText(builder.ToString());
                        textBox.SetFont(fontName, (double)fontSize, fontStyle, SpreadsheetGear.Colors.Black);
                        textBox.SetRect(GetRect());
                        textBox.Render(context, cursor);
                        // Without a picture, the box is drawn directly. With one,
                        // LayoutTextWithPicture re-lays the same box and may add clone boxes
                        // around the picture.
                        if (pictureElement == null) {
                            textBox.RenderCell(context, cursor);
                        } else {
                            LayoutTextWithPicture(context, picture, textBox, pictureElement, cursor, textBeforePicture);
                        }
                    }
                }
            }
            // Layouts and picture elements not handed out by Add during this paint are trimmed
            // here. This happens before the owner's section is ended.
            textBoxes.RemoveUIElements(context, TrimMode.Unused);
            shapes.RemoveUIElements(context, TrimMode.Unused);
            Owner().EndSection(context, true, Kind());
        }
        /// <summary>
        /// Places one picture inside a position's text. The text before the picture and the text
        /// after it are each split into full-width lines and a single line sharing the picture's
        /// row. The row is positioned as a group by the box's horizontal alignment, and the picture
        /// is drawn last.
        /// </summary>
        private void LayoutTextWithPicture(RenderContext context, SpreadsheetGear.Printing.IGraphic picture, CellLayout textBox, PictureElement pictureElement, LayoutCursor cursor, string textBefore) {
            int pictureHeight, pictureWidth;
            // When the element has bounds, their size wins over the frame size that the &G code
            // set.
            if (pictureElement.HasBounds()) {
                pictureHeight = pictureElement.Bounds().Height();
                pictureWidth = pictureElement.Bounds().Width();
            } else {
                pictureHeight = pictureElement.Height();
                pictureWidth = pictureElement.Width();
            }
            // textBefore is always a prefix of the box text, because the builder only appends
            // after the snapshot. For "Page 3 of 9" with &G after "Page 3", textAfter is " of 9".
            string textAfter = textBox.Content().Substring(textBefore.Length, textBox.Content().Length - textBefore.Length);
            헹 area = textBox.GetRect();
            // For a bottom-aligned section, the picture's top is the section rect's Y plus its
            // height minus the picture height. Otherwise the picture starts at the section rect's
            // Y.
            int pictureTop = textBox.VerticalAlign() == SpreadsheetGear.VAlign.Bottom ? GetRect().Y() + GetRect().Height() - pictureHeight : GetRect().Y();
            헹 pictureRect;
            pictureRect = default(헹);
            // With no text on either side, only the picture is placed. Centered, it sits at
            // area.쓼() + area.쎒()/2 − pictureWidth/2, so with 0, 600 and 100 it lands at 250.
            // Right-aligned, it lands at 500.
            if (string.IsNullOrEmpty(textBefore) && string.IsNullOrEmpty(textAfter)) {
                switch (textBox.HorizontalAlign()) {
                case SpreadsheetGear.HAlign.Center:
                    pictureRect = new 헹(area.쓼() + area.쎒() / 2 - pictureWidth / 2, pictureTop, pictureWidth, pictureHeight);
                    break;
                case SpreadsheetGear.HAlign.Right:
                    pictureRect = new 헹(area.쓼() + area.쎒() - pictureWidth, pictureTop, pictureWidth, pictureHeight);
                    break;
                default:
                    pictureRect = new 헹(area.쓼(), pictureTop, pictureWidth, pictureHeight);
                    break;
                }
                DrawPicture(context, pictureElement, pictureRect, picture);
                return;
            }
            SpreadsheetGear.VAlign verticalAlignment = textBox.VerticalAlign();
            string linesBefore = null;
            string lineBefore = null;
            string lineAfter = null;
            string linesAfter = null;
            // beforeBox is the original box itself, not a copy. It is switched to top-aligned word
            // wrap to hold the full lines above the picture.
            CellLayout beforeBox = textBox;
            beforeBox.SetWordWrap(true);
            beforeBox.SetVerticalAlignment(SpreadsheetGear.VAlign.Top);
            // The two single-line clones hold the text to the left and to the right of the picture
            // on its row. The multiline clone holds whatever wraps below the picture. All three
            // come from the same pool and are trimmed after Paint.
            CellLayout besideBeforeBox = CloneTextBox(textBox, SpreadsheetGear.VAlign.Top, false);
            CellLayout besideAfterBox = CloneTextBox(textBox, SpreadsheetGear.VAlign.Top, false);
            CellLayout afterBox = CloneTextBox(textBox, SpreadsheetGear.VAlign.Top, true);
            SplitBeforePicture(context, beforeBox, cursor, pictureWidth, textBefore, out linesBefore, out lineBefore);
            beforeBox.SetText(linesBefore);
            beforeBox.Render(context, cursor);
            besideBeforeBox.SetText(lineBefore);
            besideBeforeBox.Render(context, cursor);
            // The width left for the after line is area.쎒() minus the picture width minus
            // besideBeforeBox.Bottom(), as measured after the before line was rendered.
            SplitAfterPicture(context, afterBox, cursor, (int)(area.쎒() - pictureWidth - besideBeforeBox.Bottom()), textAfter, out linesAfter, out lineAfter);
            besideAfterBox.SetText(lineAfter);
            besideAfterBox.Render(context, cursor);
            afterBox.SetText(linesAfter);
            afterBox.Render(context, cursor);
            int pictureY;
            // For bottom alignment, area is rebuilt from beforeBox.Top(), the picture height and
            // afterBox.Top(), plus 1. The block is placed at area.쑇() + area.식() − totalHeight.
            if (verticalAlignment == SpreadsheetGear.VAlign.Bottom) {
                int totalHeight = (int)(beforeBox.Top() + pictureHeight + afterBox.Top()) + 1;
                area = new 헹(area.쓼(), area.쑇() + area.식() - totalHeight, area.쎒(), totalHeight);
            }
            // Each of the four parts is placed and drawn only when its text is non-empty.
            if (!string.IsNullOrEmpty(linesBefore)) {
                beforeBox.SetRect(area);
                beforeBox.RenderCell(context, cursor);
            }
            // The picture row starts below the before lines, offset by beforeBox.Top() from
            // area.쑇().
            pictureY = (int)(area.쑇() + beforeBox.Top());
            if (!string.IsNullOrEmpty(lineBefore)) {
                int left;
                // The line's top is the lower edge of the picture minus the line box's own Top(),
                // so the text row lines up with the bottom of the picture.
                int top = (int)(area.쑇() + beforeBox.Top() + pictureHeight - (int)besideBeforeBox.Top());
                int width = area.쎒() - pictureWidth - (int)besideAfterBox.Bottom();
                int height = area.식();
                // Centering moves the whole row: before line, picture and after line. With
                // area.쎒() 600, before 100, after 150 and picture 50, left is area.쓼() + 150, and
                // the picture starts at left + 101.
                switch (besideBeforeBox.HorizontalAlign()) {
                case SpreadsheetGear.HAlign.Center:
                    left = (int)(area.쓼() + (area.쎒() - besideBeforeBox.Bottom() - besideAfterBox.Bottom() - pictureWidth) / 2f);
                    besideBeforeBox.SetRect(new 헹(left, top, width, height));
                    // Once the row has been centred or right-aligned by position, the box itself
                    // is drawn left-aligned so that its alignment does not shift the text a second
                    // time.
                    besideBeforeBox.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
                    pictureRect = new 헹((int)(left + besideBeforeBox.Bottom() + 1f), pictureY, pictureWidth, pictureHeight);
                    break;
                case SpreadsheetGear.HAlign.Right:
                    left = (int)(area.쓼() + area.쎒() - besideBeforeBox.Bottom() - besideAfterBox.Bottom() - pictureWidth);
                    besideBeforeBox.SetRect(new 헹(left, top, width, height));
                    besideBeforeBox.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
                    pictureRect = new 헹((int)(left + besideBeforeBox.Bottom() + 1f), pictureY, pictureWidth, pictureHeight);
                    break;
                default:
                    left = area.쓼();
                    besideBeforeBox.SetRect(new 헹(left, top, width, height));
                    pictureRect = new 헹((int)(left + besideBeforeBox.Bottom() + 1f), pictureY, pictureWidth, pictureHeight);
                    break;
                }
                besideBeforeBox.Render(context, cursor);
                besideBeforeBox.RenderCell(context, cursor);
            }
            // The after line starts right after the picture. Centered, with the same numbers as
            // above, it starts at area.쓼() + 150 + 100 + 50 = area.쓼() + 300.
            if (!string.IsNullOrEmpty(lineAfter)) {
                int left;
                int top = (int)(area.쑇() + beforeBox.Top() + pictureHeight - (int)besideAfterBox.Top());
                int width = area.쎒() - pictureWidth - (int)besideBeforeBox.Bottom();
                int height = area.식();
                switch (besideAfterBox.HorizontalAlign()) {
                case SpreadsheetGear.HAlign.Center:
                    left = (int)(area.쓼() + (area.쎒() - besideBeforeBox.Bottom() - besideAfterBox.Bottom() - pictureWidth) / 2f + besideBeforeBox.Bottom() + pictureWidth);
                    besideAfterBox.SetRect(new 헹(left, top, width, height));
                    besideAfterBox.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
                    // pictureRect is taken from the after line only when there is no before line.
                    // The picture then sits one pixel left of the after text.
                    if (string.IsNullOrEmpty(lineBefore)) {
                        pictureRect = new 헹(left - pictureWidth - 1, pictureY, pictureWidth, pictureHeight);
                    }
                    break;
                case SpreadsheetGear.HAlign.Right:
                    left = (int)(area.쓼() + area.쎒() - besideAfterBox.Bottom());
                    besideAfterBox.SetRect(new 헹(left, top, width, height));
                    besideAfterBox.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
                    if (string.IsNullOrEmpty(lineBefore)) {
                        pictureRect = new 헹(left - pictureWidth - 1, pictureY, pictureWidth, pictureHeight);
                    }
                    break;
                default:
                    left = area.쓼() + (int)besideBeforeBox.Bottom() + pictureWidth;
                    besideAfterBox.SetRect(new 헹(left, top, width, height));
                    if (string.IsNullOrEmpty(lineBefore)) {
                        pictureRect = new 헹(left - pictureWidth - 1, pictureY, pictureWidth, pictureHeight);
                    }
                    break;
                }
                besideAfterBox.Render(context, cursor);
                besideAfterBox.RenderCell(context, cursor);
            }
            if (!string.IsNullOrEmpty(linesAfter)) {
                // The remaining lines start under the picture row, at beforeBox.Top() +
                // pictureHeight, and use the full area width.
                afterBox.SetRect(new 헹(area.쓼(), (int)(area.쑇() + beforeBox.Top() + pictureHeight), area.쎒(), (int)(afterBox.Top() + 1f)));
                afterBox.RenderCell(context, cursor);
            }
            DrawPicture(context, pictureElement, pictureRect, picture);
        }
        /// <summary>
        /// Positions the element at rect and draws it. A cropped graphic is drawn in its full size
        /// but shifted and clipped so that only the uncropped part shows. The border attached at
        /// &amp;G time is released in every case.
        /// </summary>
        private void DrawPicture(RenderContext context, PictureElement element, 헹 rect, SpreadsheetGear.Printing.IGraphic graphic) {
            element.SetLocation(rect.쓼(), rect.쑇());
            // For a 100 pt picture cropped 10 pt on the left and 20 pt on the right, the frame is
            // 130 pt wide, in pixels, and starts 10 pt left of rect.
            if ((graphic as ShapeImpl.GraphicImpl).IsCropped()) {
                RenderDevice metrics = context.Metrics();
                int cropLeft = metrics.PointsToPixelsX(graphic.CropLeft);
                int cropTop = metrics.PointsToPixelsY(graphic.CropTop);
                element.SetFrame(rect.쓼() - cropLeft, rect.쑇() - cropTop, metrics.PointsToPixelsX(graphic.Width + graphic.CropLeft + graphic.CropRight), metrics.PointsToPixelsY(graphic.Height + graphic.CropTop + graphic.CropBottom));
                // For an image target, the bounds are given relative to the frame, as the crop
                // offsets. Otherwise they are the absolute rect position.
                if (context.GetTarget(this) == RenderTarget.Image) {
                    element.SetBounds(cropLeft, cropTop, metrics.PointsToPixelsX(graphic.Width), metrics.PointsToPixelsY(graphic.Height));
                } else {
                    element.SetBounds(rect.쓼(), rect.쑇(), metrics.PointsToPixelsX(graphic.Width), metrics.PointsToPixelsY(graphic.Height));
                }
                // PushElement and PopElement bracket the clip and the draw, so the clip applies
                // only to this element.
                context.PushElement(element);
                context.ApplyClip(element);
                element.Draw(context);
                context.PopElement();
            } else {
                element.Draw(context);
            }
            element.ReleaseBorder();
        }
        /// <summary>
        /// Splits text into the lines that fill the full width and a last line that must also leave
        /// room for the picture on its row. Each measurement renders the text in a box of width
        /// int.MaxValue so that nothing wraps, then compares the box's Bottom() with the limit.
        /// </summary>
        private void SplitBeforePicture(RenderContext context, CellLayout textBox, LayoutCursor cursor, int pictureWidth, string text, out string lines, out string lastLine) {
            int maxWidth = textBox.Width();
            헹 rect = textBox.GetRect();
            textBox.SetRect(new 헹(rect.쓼(), rect.쑇(), int.MaxValue, rect.식()));
            lines = null;
            lastLine = null;
            textBox.SetText(text);
            textBox.Render(context, cursor);
            // If the whole text fits in one line of the full width, it all becomes lastLine and
            // lines stays null.
            if (textBox.Bottom() <= maxWidth) {
                lastLine = text;
            } else {
                System.Collections.Generic.List<string> fullLines = new System.Collections.Generic.List<string>();
                string current = null;
                // Words are split on single spaces, so runs of spaces give empty words. The lines
                // are rebuilt with single spaces.
                string[] words = text.Split(' ', System.StringSplitOptions.None);
                ((TextFrame)textBox).SetText((string)null);
                TextBuilder line = new TextBuilder("");
                for (int i = 0; i < words.Length; i++) {
                    if (line.Length() > 0) {
                        line.AppendText(" ");
                    }
                    line.AppendText(words[i]);
                    textBox.SetText(line.ToString());
                    textBox.SetRect(new 헹(rect.쓼(), rect.쑇(), int.MaxValue, rect.식()));
                    textBox.Render(context, cursor);
                    // Greedy fill: while the growing line still fits, current remembers it. On
                    // overflow, the previous fitting line is stored and a new line starts with the
                    // overflowing word.
                    if (textBox.Bottom() <= maxWidth) {
                        current = textBox.Content();
                    } else {
                        fullLines.Add(current);
                        line.SetLength(0);
                        line.AppendText(words[i]);
                        textBox.SetText(line.ToString());
                        current = textBox.Content();
                    }
                }
                // The final partial line has to fit beside the picture, so the limit shrinks by
                // the picture width. If the line no longer fits, it joins the full lines and
                // lastLine stays null.
                maxWidth -= pictureWidth;
                textBox.SetText(current);
                textBox.SetRect(new 헹(rect.쓼(), rect.쑇(), int.MaxValue, rect.식()));
                textBox.Render(context, cursor);
                if (textBox.Bottom() <= maxWidth) {
                    lastLine = current;
                } else {
                    fullLines.Add(current);
                }
                // The full lines are rejoined with single spaces into one string. The word-wrapped
                // beforeBox re-breaks this string when it is drawn.
                foreach (string fullLine in fullLines) {
                    lines = string.IsNullOrEmpty(lines) ? fullLine : string.Concat(lines, " ", fullLine);
                }
            }
            // The box's original rect is restored after all the measuring, so the caller sees it
            // unchanged.
            textBox.SetRect(rect);
        }
        /// <summary>
        /// Finds the longest word prefix of text that fits within maxWidth, to sit right of the
        /// picture. The rest, with leading whitespace trimmed, goes to the lines below. Measurement
        /// works the same way as in SplitBeforePicture.
        /// </summary>
        private void SplitAfterPicture(RenderContext context, CellLayout textBox, LayoutCursor cursor, int maxWidth, string text, out string lines, out string firstLine) {
            헹 rect = textBox.GetRect();
            textBox.SetRect(new 헹(rect.쓼(), rect.쑇(), int.MaxValue, rect.식()));
            lines = null;
            textBox.SetText(text);
            textBox.Render(context, cursor);
            if (textBox.Bottom() <= maxWidth) {
                firstLine = text;
            } else {
                string fitting = null;
                string[] words = text.Split(' ', System.StringSplitOptions.None);
                ((TextFrame)textBox).SetText((string)null);
                // Words are added one at a time to the box's own content. The loop stops at the
                // first word that makes the line overflow.
                for (int i = 0; i < words.Length; i++) {
                    textBox.SetText(string.IsNullOrEmpty(textBox.Content()) ? words[i] : string.Concat(textBox.Content(), " ", words[i]));
                    textBox.SetRect(new 헹(rect.쓼(), rect.쑇(), int.MaxValue, rect.식()));
                    textBox.Render(context, cursor);
                    if (!(textBox.Bottom() <= maxWidth)) {
                        break;
                    }
                    fitting = textBox.Content();
                }
                firstLine = fitting;
                // If even the first word does not fit, firstLine is null and all of the text goes
                // below the picture.
                if (firstLine == null) {
                    lines = text;
                } else if (firstLine.Length < text.Length) {
                    // The +1 skips the space that joined firstLine to the next word. For "ab cd
                    // ef" with firstLine "ab", lines becomes "cd ef".
                    lines = text.Substring(firstLine.Length + 1);
                    lines = lines.TrimStart();
                }
            }
            textBox.SetRect(rect);
        }
        /// <summary>
        /// Takes a new box from the same pool, so it is trimmed with the others after Paint.
        /// Horizontal alignment, rect and font come from the source. The text and vertical
        /// alignment are not copied.
        /// </summary>
        private CellLayout CloneTextBox(CellLayout source, SpreadsheetGear.VAlign verticalAlignment = SpreadsheetGear.VAlign.Top, bool multiline = true) {
            CellLayout clone = textBoxes.Add();
            clone.Initialize();
            clone.SetMultiline(multiline);
            clone.SetWordWrap(true);
            clone.SetHorizontalAlignment(source.HorizontalAlign());
            clone.SetVerticalAlignment(verticalAlignment);
            clone.SetRect(source.GetRect());
            clone.SetFont(source.FontName(), source.FontSize(), source.FontStyle(), SpreadsheetGear.Colors.Black);
            return clone;
        }
        /// <summary>
        /// The footer reads the three footer strings from the page setup and aligns its text to the
        /// bottom of the section rect.
        /// </summary>
        internal class FooterSection : SectionBase {
            internal FooterSection(PrintRenderer owner) : base(owner) {
            }
            internal override string CenterText() {
                return PageSetup().CenterFooter;
            }
            internal override string LeftText() {
                return PageSetup().LeftFooter;
            }
            internal override string RightText() {
                return PageSetup().RightFooter;
            }
            internal override SectionKind Kind() {
                return SectionKind.Footer;
            }
            internal override SpreadsheetGear.VAlign VerticalAlignment() {
                return SpreadsheetGear.VAlign.Bottom;
            }
        }
        /// <summary>
        /// The header reads the three header strings and aligns to the top. Paint also picks header
        /// pictures for this type only.
        /// </summary>
        internal class HeaderSection : SectionBase {
            internal HeaderSection(PrintRenderer owner) : base(owner) {
            }
            internal override string CenterText() {
                return PageSetup().CenterHeader;
            }
            internal override string LeftText() {
                return PageSetup().LeftHeader;
            }
            internal override string RightText() {
                return PageSetup().RightHeader;
            }
            internal override SectionKind Kind() {
                return SectionKind.Header;
            }
            internal override SpreadsheetGear.VAlign VerticalAlignment() {
                return SpreadsheetGear.VAlign.Top;
            }
        }
    }
    internal partial class ChartPrinter : PrintRenderer, IChartHost {
        /// <summary>
        /// The chart's parent sheet supplies the worksheet, the window info and the page setup for
        /// the base renderer.
        /// </summary>
        internal ChartPrinter(SpreadsheetGear.Charts.IChart chart, PrintOptions options) : base(((ChartImpl)chart).ParentSheet(), ((ChartImpl)chart).ParentSheet().GetWindowInfo(), chart.PageSetup, options) {
            this.chart = chart;
        }
        /// <summary>
        /// A chart always prints as exactly one page.
        /// </summary>
        protected override void Paginate(RenderContext context) {
            PreparePage(context);
            pageCount = 1;
        }
        /// <summary>
        /// Scales the chart to fit the page area and draws it. Zoom is divided by the fit scale
        /// only for this call and then restored, with state invalidated on each change. For a page
        /// zoom of 100 and a chart twice the page size, drawing runs at zoom 50.
        /// </summary>
        protected override bool RenderPage(RenderContext context, bool measureOnly) {
            RenderDevice metrics = context.Metrics();
            ChartImpl.ChartArea chartArea = ChartObject().Area();
            ChartView view = new ChartView(this);
            view.DrawState().Invalidate(RefreshFlags.All);
            double widthPoints = chartArea.WidthPoints();
            double heightPoints = chartArea.HeightPoints();
            int width = metrics.PointsToPixelsX(widthPoints);
            int height = metrics.PointsToPixelsY(heightPoints);
            헹 chartRect = new 헹(0, 0, width, height);
            헹 fitted;
            float scale;
            FitRect(chartRect, pageArea, out fitted, out scale);
            // Integer truncation applies here. A scale of 3 at a zoom of 100 gives 33.
            int zoom = (int)(context.Zoom() / scale);
            // The zoom is restored after drawing, so pagination and later pages see the original
            // zoom.
            int savedZoom = zoomLevel;
            if (zoom != zoomLevel) {
                zoomLevel = zoom;
                State().Invalidate();
            }
            SetOffsetX(fitted.쓼());
            SetOffsetY(fitted.쑇());
            view.SetLayoutSize(fitted.쎒(), fitted.식());
            // OffsetX and OffsetY come from the fitted position. The translation is undone after
            // both draws.
            if (HasOffset()) {
                context.Translate(OffsetX(), OffsetY());
            }
            Draw(context);
            view.Draw(context);
            if (HasOffset()) {
                context.Translate(-OffsetX(), -OffsetY());
            }
            if (savedZoom != zoomLevel) {
                zoomLevel = savedZoom;
                State().Invalidate();
            }
            // Returning false reports that no further page follows.
            return false;
        }
        protected override void ResetPosition() {
        }
        private SpreadsheetGear.Charts.IChart Chart() {
            return chart;
        }
        private ChartImpl ChartObject() {
            return (ChartImpl)Chart();
        }
        /// <summary>
        /// Fits source inside bounds while keeping its aspect ratio, then centers it. A chart of
        /// 800×600 in a page of 400×400 gets scale 2 and size 400×300, placed 50 down from the page
        /// top.
        /// </summary>
        private void FitRect(헹 source, 헹 bounds, out 헹 result, out float scale) {
            float width = source.쎒();
            float height = source.식();
            float maxWidth = bounds.쎒();
            float maxHeight = bounds.식();
            FloatSize size;
            ComputeScale(width, height, maxWidth, maxHeight, out size, out scale);
            float fittedWidth = size.Width();
            float fittedHeight = size.Height();
            float x = bounds.쓼() + System.Math.Abs(fittedWidth - maxWidth) / 2f;
            float y = bounds.쑇() + System.Math.Abs(fittedHeight - maxHeight) / 2f;
            FloatRect rect = new FloatRect(x, y, fittedWidth, fittedHeight);
            result = PixelRect.FromRect(rect);
        }
        /// <summary>
        /// The larger of the two ratios wins, so both sides fit. A source smaller than the bounds
        /// gets a scale below 1 and is enlarged: 200×100 in 400×400 gives scale 0.5 and size
        /// 400×200.
        /// </summary>
        private void ComputeScale(float width, float height, float maxWidth, float maxHeight, out FloatSize size, out float scale) {
            scale = System.Math.Max(width / maxWidth, height / maxHeight);
            size = new FloatSize(width / scale, height / scale);
        }
        /// <summary>
        /// The chart host members below only supply the chart and the metrics. Selection,
        /// scrolling, shape views and change notifications are empty or return null, since a
        /// printed chart is never edited.
        /// </summary>
        SpreadsheetGear.Charts.IChart IChartHost.GetChart() {
            return Chart();
        }
        ChartImpl.SelectionInfo IChartHost.GetSelection() {
            return null;
        }
        void IChartHost.OnChanged(object value) {
        }
        void IChartHost.OnSelected(object value) {
        }
        ShapeView IChartHost.CreateShapeView(ShapeCollection collection, SpreadsheetGear.Shapes.IShape shape) {
            return null;
        }
        ShapeView IChartHost.FindShapeView(ShapeCollection collection, SpreadsheetGear.Shapes.IShape shape) {
            return null;
        }
        헹 IChartHost.GetVisibleRect() {
            return PixelRect.Empty;
        }
        헹 IChartHost.ConvertRect(헹 rect, RectConversion conversion) {
            return rect;
        }
        ScrollState IChartHost.GetScrollState() {
            return null;
        }
        RenderDevice IChartHost.GetMetrics() {
            return Context().Metrics();
        }
        void IChartHost.Refresh() {
        }
        void IChartHost.AdjustOffset(int index, ref int x, ref int y) {
        }
    }
    internal partial class SheetPrinter : PrintRenderer, IGridHost {
        /// <summary>
        /// Sets up the printed grid and the title rows and columns for the range. A range of entire
        /// columns or entire rows is cut to the worksheet's used range in that direction.
        /// </summary>
        internal SheetPrinter(SpreadsheetGear.IRange range, PrintOptions options, bool repeatTitles) : base(range.Worksheet, range.Worksheet.WindowInfo, range.Worksheet.PageSetup, options) {
            SpreadsheetGear.IWorksheet worksheet = range.Worksheet;
            int lastRow = range.Row + range.RowCount - 1;
            int lastColumn = range.Column + range.ColumnCount - 1;
            SpreadsheetGear.IRange usedRange = null;
            // For whole columns, the last printed row comes from the used range instead of the
            // sheet's end.
            if (range.IsEntireColumns) {
                usedRange = ((Worksheet)worksheet).UsedRange();
                lastRow = usedRange.Row + usedRange.RowCount - 1;
            }
            if (range.IsEntireRows) {
                if (usedRange == null) {
                    usedRange = ((Worksheet)worksheet).UsedRange();
                }
                lastColumn = usedRange.Column + usedRange.ColumnCount - 1;
            }
            // One view is created for each pass kind. CurrentView picks a view by the integer
            // value of passKind, and each view's selection is cleared so that none is printed.
            titleRows = new System.Collections.Generic.List<GridView>(4);
            SpreadsheetGear.IName printTitles;
            for (int i = 0; i < 4; i++) {
                GridView view = new GridView(this);
                view.Selection().Clear();
                titleRows.Add(view);
            }
            pageGrid = new CellRange(range.Row, range.Column, lastRow, lastColumn);
            this.repeatTitles = repeatTitles;
            // When titles repeat, the grid starts at row 0 and column 0.
            if (repeatTitles) {
                pageGrid.SetFirstRow(0);
                pageGrid.SetFirstColumn(0);
            }
            // The Print_Titles name may list at most one area of whole rows and one area of whole
            // columns.
            printTitles = worksheet.Names["Print_Titles"];
            if (printTitles != null) {
                range = printTitles.RefersToRange;
                if (range != null) {
                    for (int i = 0; i < range.AreaCount; i++) {
                        SpreadsheetGear.IRange area = range.GetArea(i);
                        // An area of entire columns is taken as the title columns only while none
                        // have been set yet. An area covering the whole sheet is both entire rows
                        // and entire columns, so it fails this check and reaches the exception.
                        if (area.IsEntireColumns && titleColumnCount == 0) {
                            if (!area.IsEntireRows) {
                                titleColumnStart = area.Column;
                                titleColumnCount = area.ColumnCount;
                                continue;
                            }
                        } else if (area.IsEntireRows && titleRowCount == 0) {
                            titleRowStart = area.Row;
                            titleRowCount = area.RowCount;
                            continue;
                        }
                        // Any other area shape, or a second area of the same kind, stops
                        // construction with InvalidOperationException.
                        throw new System.InvalidOperationException(string.Format("Invalid print title: {0}.", (object)area.Address));
                    }
                }
            }
        }
        internal PrintPass PassKind() {
            return passKind;
        }
        internal 헹 PassArea() {
            return passArea;
        }
        /// <summary>
        /// Lays out title areas and counts the pages by walking the grid page by page. With
        /// FitToPages set, it repeats the whole layout while it searches for the zoom between 10
        /// and 100 that meets the pages-tall and pages-wide limits. pageCount is the product of the
        /// two counts.
        /// </summary>
        protected override void Paginate(RenderContext context) {
            RenderDevice metrics = context.Metrics();
            SpreadsheetGear.IPageSetup pageSetup = GetPageSetup();
            int maxZoom = 100;
            int minZoom = 10;
            bool headings;
            int pagesTall, pagesWide;
            // Each pass of this loop fully redoes the layout at the current zoomLevel, starting
            // from ResetPosition.
            while (true) {
                ResetPosition();
                PreparePage(context);
                printArea = pageArea;
                headings = pageSetup.PrintHeadings;
                // The heading width is measured for LastPrintedRow, which covers the lowest
                // printed row, whether body or title.
                int headingWidth = headings ? metrics.GetRowHeaderWidth(LastPrintedRow()) : 0;
                bool growColumns, nextColumnStarted;
                rowHeadingWidth = headingWidth;
                pageRowHeadingWidth = headingWidth;
                int headingHeight = headings ? metrics.ColumnHeadingHeight() : 0;
                columnHeadingHeight = headingHeight;
                pageColumnHeadingHeight = headingHeight;
                // All three title rects start equal to the page area and are then cut down to the
                // title sizes.
                headerRect = rowTitleRect = columnTitleRect = printArea;
                // With both title rows and title columns, the corner pass measures the top-left
                // block. printArea is then moved right and down by that block's width and height.
                if (titleRowCount != 0) {
                    if (titleColumnCount != 0) {
                        MeasurePass(context, PrintPass.Corner, printArea, rowHeadingWidth, columnHeadingHeight);
                        int titleWidth = CurrentLayout().MeasuredWidth() + rowHeadingWidth;
                        int titleHeight = CurrentLayout().MeasuredHeight() + columnHeadingHeight;
                        int remainingWidth = printArea.Width() - titleWidth;
                        int remainingHeight = printArea.Height() - titleHeight;
                        columnTitleRect.SetWidth(titleWidth);
                        headerRect.SetWidth(titleWidth);
                        rowTitleRect.SetHeight(titleHeight);
                        headerRect.SetHeight(titleHeight);
                        // Subtracting 1 makes the body start on the title block's last pixel, so
                        // their borders share one line.
                        int left = headerRect.Right() - 1;
                        printArea.SetX(left);
                        rowTitleRect.SetX(left);
                        printArea.SetWidth(remainingWidth);
                        rowTitleRect.SetWidth(remainingWidth);
                        int top = headerRect.Bottom() - 1;
                        printArea.SetY(top);
                        columnTitleRect.SetY(top);
                        printArea.SetHeight(remainingHeight);
                        columnTitleRect.SetHeight(remainingHeight);
                        // With both kinds of title present, the headings are drawn with the
                        // titles, not on each body page.
                        pageRowHeadingWidth = pageColumnHeadingHeight = 0;
                    } else {
                        // With title rows only, the body starts under the measured row band and
                        // page column headings are dropped.
                        MeasurePass(context, PrintPass.TitleRows, printArea, rowHeadingWidth, columnHeadingHeight);
                        rowTitleRect.SetHeight(CurrentLayout().MeasuredHeight() + columnHeadingHeight);
                        printArea.SetY(rowTitleRect.Bottom() - 1);
                        printArea.SetHeight(printArea.Height() - rowTitleRect.Height());
                        pageColumnHeadingHeight = 0;
                    }
                } else if (titleColumnCount != 0) {
                    MeasurePass(context, PrintPass.TitleColumns, printArea, rowHeadingWidth, columnHeadingHeight);
                    columnTitleRect.SetWidth(CurrentLayout().MeasuredWidth() + rowHeadingWidth);
                    printArea.SetX(columnTitleRect.Right() - 1);
                    printArea.SetWidth(printArea.Width() - columnTitleRect.Width());
                    pageRowHeadingWidth = 0;
                }
                // When titles or margins leave no room for the body, pagination stops with this
                // exception, not with a zero page count.
                if (printArea.Width() <= 0 || printArea.Height() <= 0) {
                    throw new System.Exception("Page margins or titles are too large for paper.");
                }
                pagesTall = 1;
                pagesWide = 1;
                growColumns = repeatTitles;
                nextColumnStarted = false;
                // Simulates printing. pagesTall counts the row pages of the first column strip.
                // After that strip, only the first row of each further strip is measured, and
                // pagesWide counts those strips.
                while (!IsDone()) {
                    헹 area = printArea;
                    int areaHeadingWidth = pageRowHeadingWidth;
                    int areaHeadingHeight = pageColumnHeadingHeight;
                    // A page above the title rows does not repeat them. Its body area takes over
                    // the row-title band and uses the full column heading height.
                    if (currentRow < titleRowStart) {
                        areaHeadingHeight = columnHeadingHeight;
                        area.숨(rowTitleRect.Y());
                        area.삾(area.식() + rowTitleRect.Height());
                    }
                    if (currentColumn < titleColumnStart) {
                        areaHeadingWidth = rowHeadingWidth;
                        area.식(columnTitleRect.X());
                        area.셳(area.쎒() + columnTitleRect.Width());
                    }
                    // When titles repeat, the grid is widened one column at a time while
                    // TryMeasurePass still succeeds. Each success restarts the rows and resets
                    // pagesTall.
                    if (growColumns && pageGrid.LastColumn() < 16383) {
                        currentColumn = pageGrid.LastColumn();
                        if (TryMeasurePass(context, PrintPass.Body, area, areaHeadingWidth, areaHeadingHeight)) {
                            currentRow = pageGrid.FirstRow();
                            pageGrid.SetLastColumn(currentColumn + 1);
                            pagesTall = 1;
                            continue;
                        }
                    } else {
                        MeasurePass(context, PrintPass.Body, area, areaHeadingWidth, areaHeadingHeight);
                    }
                    currentRow = CurrentLayout().NextRow();
                    // The first time this branch runs, it only rewinds to the first column without
                    // counting. Each later step moves to the layout's NextColumn and adds a page
                    // across. The walk ends past the last column.
                    if (currentRow > pageGrid.LastRow() || nextColumnStarted) {
                        growColumns = false;
                        bool wasStarted = nextColumnStarted;
                        if (!nextColumnStarted) {
                            currentColumn = pageGrid.FirstColumn();
                            nextColumnStarted = true;
                        } else {
                            currentColumn = CurrentLayout().NextColumn();
                        }
                        currentRow = pageGrid.FirstRow();
                        if (currentColumn > pageGrid.LastColumn()) {
                            break;
                        }
                        if (wasStarted) {
                            pagesWide++;
                        }
                    } else {
                        pagesTall++;
                    }
                }
                // Without FitToPages, the first layout is final at the current zoom.
                if (!pageSetup.FitToPages) {
                    break;
                }
                // A limit of 0 means no limit in that direction. Too many pages lowers the
                // ceiling, and a fit raises the floor.
                if (pagesTall > pageSetup.FitToPagesTall && pageSetup.FitToPagesTall > 0 || pagesWide > pageSetup.FitToPagesWide && pageSetup.FitToPagesWide > 0) {
                    maxZoom = System.Math.Max(zoomLevel - 1, minZoom);
                } else {
                    minZoom = zoomLevel;
                }
                if (minZoom == zoomLevel && maxZoom == zoomLevel) {
                    break;
                }
                // Binary search: at zoom 100 with too many pages, the ceiling becomes 99 and the
                // next try is (10+99)/2 = 54. If 54 fits, the next try is 76. When floor and
                // ceiling are adjacent, the ceiling is tried.
                zoomLevel = minZoom + 1 == maxZoom ? maxZoom : (minZoom + maxZoom) / 2;
                State().Invalidate();
            }
            // For example, 3 pages tall by 2 wide gives 6 pages.
            pageCount = pagesWide * pagesTall;
        }
        /// <summary>
        /// Draws the page at currentRow and currentColumn, then advances them by the page order. It
        /// returns false after the last page. With measureOnly set, the layout and centering
        /// offsets are computed and the position advances, but nothing is drawn.
        /// </summary>
        protected override bool RenderPage(RenderContext context, bool measureOnly) {
            bool hasMore = true;
            SpreadsheetGear.IPageSetup pageSetup = GetPageSetup();
            헹 rowTitles = rowTitleRect;
            헹 columnTitles = columnTitleRect;
            헹 body = printArea;
            int headingWidth = pageRowHeadingWidth;
            int headingHeight = pageColumnHeadingHeight;
            int rowTitleCount = titleRowCount;
            int columnTitleCount = titleColumnCount;
            int value;
            // A page above the title rows draws no row titles. Its body and the column-title band
            // take over the row-title band.
            if (currentRow < titleRowStart) {
                headingHeight = columnHeadingHeight;
                value = rowTitles.쑇();
                body.숨(value);
                columnTitles.숨(value);
                value = body.식() + rowTitles.식();
                body.삾(value);
                columnTitles.삾(value);
                rowTitleCount = 0;
            }
            if (currentColumn < titleColumnStart) {
                headingWidth = rowHeadingWidth;
                value = columnTitleRect.X();
                body.식(value);
                rowTitles.식(value);
                value = body.쎒() + columnTitleRect.Width();
                body.셳(value);
                rowTitles.셳(value);
                columnTitleCount = 0;
            }
            SetOffsetY(0);
            SetOffsetX(0);
            // The body is measured first, so the centering below can use its content size.
            MeasurePass(context, PrintPass.Body, body, headingWidth, headingHeight);
            // The centering offset is half the spare space, never negative. A width of 1000 with
            // 700 of content and a 50 heading gives an X offset of 125.
            if (pageSetup.CenterHorizontally || pageSetup.CenterVertically) {
                if (pageSetup.CenterHorizontally) {
                    SetOffsetX(System.Math.Max((printArea.Width() - (CurrentLayout().ContentWidth() + headingWidth)) / 2, 0));
                }
                if (pageSetup.CenterVertically) {
                    SetOffsetY(System.Math.Max((printArea.Height() - (CurrentLayout().ContentHeight() + headingHeight)) / 2, 0));
                }
            }
            if (!measureOnly) {
                if (base.HasOffset()) {
                    context.Translate(base.OffsetX(), base.OffsetY());
                }
                Draw(context);
                // The corner, title rows and title columns are drawn before the body, each in its
                // own view and rect, with the headings placed as Paginate decided.
                if (rowTitleCount != 0) {
                    if (columnTitleCount != 0) {
                        RenderPass(context, PrintPass.Corner, headerRect, rowHeadingWidth, columnHeadingHeight);
                        RenderPass(context, PrintPass.TitleRows, rowTitleRect, 0, columnHeadingHeight);
                        RenderPass(context, PrintPass.TitleColumns, columnTitleRect, rowHeadingWidth, 0);
                    } else {
                        RenderPass(context, PrintPass.TitleRows, rowTitles, rowHeadingWidth, columnHeadingHeight);
                    }
                } else if (columnTitleCount != 0) {
                    RenderPass(context, PrintPass.TitleColumns, columnTitles, rowHeadingWidth, columnHeadingHeight);
                }
                RenderPass(context, PrintPass.Body, body, headingWidth, headingHeight);
                // A black box is drawn from the header rect's corner to the body layout's right
                // and bottom edges when gridlines or headings are printed.
                if (pageSetup.PrintGridlines || pageSetup.PrintHeadings) {
                    퉰 pen = context.CreatePen(SpreadsheetGear.Colors.Black, context.LineWidth());
                    context.DrawBox(pen, (int)(headerRect.X() + 0.5f), (int)(headerRect.Y() + 0.5f), CurrentLayout().Right() - headerRect.X(), CurrentLayout().Bottom() - headerRect.Y());
                }
                if (base.HasOffset()) {
                    context.Translate(-base.OffsetX(), -base.OffsetY());
                }
            }
            // DownThenOver walks down the rows of a column strip before moving across. The other
            // order walks across the columns of a row band first.
            if (pageSetup.Order == SpreadsheetGear.Order.DownThenOver) {
                currentRow = CurrentLayout().NextRow();
                if (currentRow > pageGrid.LastRow()) {
                    currentRow = pageGrid.FirstRow();
                    currentColumn = CurrentLayout().NextColumn();
                    if (currentColumn > pageGrid.LastColumn()) {
                        hasMore = false;
                    }
                }
            } else {
                currentColumn = CurrentLayout().NextColumn();
                if (currentColumn > pageGrid.LastColumn()) {
                    currentColumn = pageGrid.FirstColumn();
                    currentRow = CurrentLayout().NextRow();
                    if (currentRow > pageGrid.LastRow()) {
                        hasMore = false;
                    }
                }
            }
            return hasMore;
        }
        /// <summary>
        /// Every walk starts at the first row and first column of the printed grid.
        /// </summary>
        protected override void ResetPosition() {
            currentRow = pageGrid.FirstRow();
            currentColumn = pageGrid.FirstColumn();
        }
        /// <summary>
        /// For the body section, passKind goes back to None at its start and end, so host queries
        /// outside a pass do not see the last pass kind.
        /// </summary>
        protected override void OnBeginSection(RenderContext context, bool draw, SectionKind kind) {
            if (kind == SectionKind.Body) {
                passKind = PrintPass.None;
            }
            base.BeginSection(context, draw, kind);
        }
        protected override void EndSection(RenderContext context, bool draw, SectionKind kind) {
            if (kind == SectionKind.Body) {
                passKind = PrintPass.None;
            }
            base.EndSection(context, draw, kind);
        }
        /// <summary>
        /// The view is chosen by the integer value of the current pass kind, so SetPass must set
        /// passKind before any view is used.
        /// </summary>
        private GridView CurrentView() {
            return titleRows[(int)PassKind()];
        }
        /// <summary>
        /// The larger of the grid's last row and the last title row.
        /// </summary>
        private int LastPrintedRow() {
            return System.Math.Max(pageGrid.LastRow(), titleRowStart + titleRowCount - 1);
        }
        private GridLayout CurrentLayout() {
            return CurrentView().Layout();
        }
        /// <summary>
        /// The pass kind is stored before CurrentView is called, since that call depends on it. The
        /// view is then given the new viewport, fully invalidated and cleared of selection.
        /// </summary>
        private void SetPass(PrintPass pass, 헹 area, int headingWidth, int headingHeight) {
            passKind = pass;
            passArea = area;
            CurrentView().SetViewport(area, headingWidth, headingHeight, 0, 0);
            CurrentView().Surface().Invalidate(GridParts.All, GridLayers.All, RefreshFlags.All);
            CurrentView().Selection().Clear();
        }
        /// <summary>
        /// Measures the pass's layout without drawing. PushState and PopState with false bracket
        /// the measurement.
        /// </summary>
        private void MeasurePass(RenderContext context, PrintPass pass, 헹 area, int headingWidth, int headingHeight) {
            SetPass(pass, area, headingWidth, headingHeight);
            PushState(context, false);
            CurrentLayout().Measure(context.Metrics());
            PopState(context, false);
        }
        /// <summary>
        /// Same as MeasurePass, but returns whether the view's TryMeasure succeeded. Pagination
        /// uses that result to decide whether one more column fits.
        /// </summary>
        private bool TryMeasurePass(RenderContext context, PrintPass pass, 헹 area, int headingWidth, int headingHeight) {
            SetPass(pass, area, headingWidth, headingHeight);
            PushState(context, false);
            bool fits = CurrentView().TryMeasure(context);
            PopState(context, false);
            return fits;
        }
        /// <summary>
        /// The view draws at its own origin, so the context is translated by the area's position
        /// and translated back afterwards. The async render is waited on synchronously.
        /// </summary>
        private void RenderPass(RenderContext context, PrintPass pass, 헹 area, int headingWidth, int headingHeight) {
            SetPass(pass, area, headingWidth, headingHeight);
            PushState(context, true);
            context.Translate(area.쓼(), area.쑇());
            AsyncRunner.RunSync(CurrentView().RenderAsync((RenderRequest)null, context));
            context.Translate(-area.쓼(), -area.쑇());
            PopState(context, true);
        }
        헹 IGridHost.ConvertRect(헹 rect, RectConversion conversion) {
            return rect;
        }
        RenderDevice IGridHost.GetMetrics() {
            return Context().Metrics();
        }
        void IGridHost.Refresh() {
        }
        bool IGridHost.IsEditing() {
            return false;
        }
        bool IGridHost.DisplayZeros() {
            return base.Worksheet().WindowInfo.DisplayZeros;
        }
        /// <summary>
        /// Title passes start at the first title column. A body page at or past the titles skips
        /// them: with title columns 0 and 1 and currentColumn 0, the body starts at 2.
        /// </summary>
        int IGridHost.ScrollColumn() {
            switch (passKind) {
            case PrintPass.Corner:
            case PrintPass.TitleColumns:
                return titleColumnStart;
            default:
                if (currentColumn >= titleColumnStart) {
                    return System.Math.Max(currentColumn, titleColumnStart + titleColumnCount);
                }
                return currentColumn;
            }
        }
        void IGridHost.SetScrollColumn(int column) {
        }
        /// <summary>
        /// Works the same way as ScrollColumn, for rows.
        /// </summary>
        int IGridHost.ScrollRow() {
            if (passKind == PrintPass.Corner || passKind == PrintPass.TitleRows) {
                return titleRowStart;
            }
            if (currentRow >= titleRowStart) {
                return System.Math.Max(currentRow, titleRowStart + titleRowCount);
            }
            return currentRow;
        }
        void IGridHost.SetScrollRow(int row) {
        }
        bool IGridHost.IsPrinting() {
            return true;
        }
        /// <summary>
        /// Title passes end at the last title column. The body stops before the next manual column
        /// break, capped at the grid's last column, unless fitting is limited to a number of pages
        /// wide. In that case, breaks are ignored.
        /// </summary>
        int IGridHost.LastVisibleColumn() {
            switch (passKind) {
            case PrintPass.Corner:
            case PrintPass.TitleColumns:
                return titleColumnStart + titleColumnCount - 1;
            default:
                if (!GetPageSetup().FitToPages || GetPageSetup().FitToPagesWide == 0) {
                    return System.Math.Min(((Worksheet)base.Worksheet()).ColumnBreaks().NextBreak(currentColumn, 16384) - 1, pageGrid.LastColumn());
                }
                return pageGrid.LastColumn();
            }
        }
        /// <summary>
        /// Works the same way for rows, using the row breaks and FitToPagesTall.
        /// </summary>
        int IGridHost.LastVisibleRow() {
            if (passKind == PrintPass.Corner || passKind == PrintPass.TitleRows) {
                return titleRowStart + titleRowCount - 1;
            }
            if (!GetPageSetup().FitToPages || GetPageSetup().FitToPagesTall == 0) {
                return System.Math.Min(((Worksheet)base.Worksheet()).RowBreaks().NextBreak(currentRow, 1048576) - 1, pageGrid.LastRow());
            }
            return pageGrid.LastRow();
        }
        /// <summary>
        /// Body passes start at the grid's first column even when scrolling begins later.
        /// </summary>
        int IGridHost.FirstVisibleColumn() {
            switch (passKind) {
            case PrintPass.Corner:
            case PrintPass.TitleColumns:
                return titleColumnStart;
            default:
                return pageGrid.FirstColumn();
            }
        }
        int IGridHost.FirstVisibleRow() {
            if (passKind == PrintPass.Corner || passKind == PrintPass.TitleRows) {
                return titleRowStart;
            }
            return pageGrid.FirstRow();
        }
        ViewMode IGridHost.GetViewMode() {
            return ViewMode.Normal;
        }
        ScrollState IGridHost.GetScrollState() {
            return null;
        }
        FreezeInfo IGridHost.GetFreezeInfo() {
            return null;
        }
        int IGridHost.GetSplitColumn(bool scaled) {
            return 0;
        }
        int IGridHost.GetSplitRow(bool scaled) {
            return 0;
        }
        int IGridHost.ActiveRow() {
            return 0;
        }
        int IGridHost.ActiveColumn() {
            return 0;
        }
        void IGridHost.BeginUpdate() {
        }
        void IGridHost.EndUpdate() {
        }
        SpreadsheetGear.IWorksheet IGridHost.GetWorksheet() {
            return base.Worksheet();
        }
        SpreadsheetGear.IWorksheetWindowInfo IGridHost.GetWindowInfo() {
            return WindowInfo();
        }
        /// <summary>
        /// Returns the zoom currently in force, including the trial zooms set by Paginate's search.
        /// </summary>
        int IGridHost.GetZoom() {
            return zoomLevel;
        }
        void IGridHost.OnChanged(object value) {
        }
        void IGridHost.OnSelected(object value) {
        }
        ShapeView IGridHost.CreateShapeView(ShapeCollection collection, SpreadsheetGear.Shapes.IShape shape) {
            return null;
        }
        ShapeView IGridHost.FindShapeView(ShapeCollection collection, SpreadsheetGear.Shapes.IShape shape) {
            return null;
        }
        bool IGridHost.IsShapeSelected(SpreadsheetGear.Shapes.IShape shape) {
            return false;
        }
        void IGridHost.AdjustRange(ref CellRange range, GridLayout.Region region) {
        }
        /// <summary>
        /// Gridlines print in the window text color with width -1 and follow the page setup's
        /// PrintGridlines setting.
        /// </summary>
        void IGridHost.GetGridlineSettings(out SpreadsheetGear.Color color, out int width, out bool visible) {
            color = SpreadsheetGear.SystemColors.WindowText;
            width = -1;
            visible = GetPageSetup().PrintGridlines;
        }
    }
}
