/*
 * Lays out and draws printed pages for either a worksheet cell range or a single chart.
 * PagePrinter holds the worksheet, the page setup and the print context. It turns margins into
 * page and printable pixel bounds and frames every page in Page and Body sections, painting the
 * header before the abstract RenderBody and the footer after it. HeaderFooterRenderer expands the
 * & codes in the left, center and right strings into page numbers, dates, names, font changes and
 * an optional picture. RangePagePrinter splits a range into pages, searches zoom for fit-to-pages
 * and answers its grid views as their host, while ChartPagePrinter scales one chart onto one page.
 * Paginate has to run before RenderPage, because it fills the bounds, zoom and page count that
 * rendering reads.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;
 /// <summary>
 /// Base for printing one sheet's pages. Derived classes supply PaginateCore, RenderBody and
 /// ResetPosition, and this class owns the margin layout, the section bracketing and the header and
 /// footer renderers.
 /// </summary>
 internal abstract class PagePrinter : UIElement.Appearance {
 private readonly SpreadsheetGear.IWorksheet worksheet;
 private readonly SpreadsheetGear.IWorksheetWindowInfo windowInfo;
 private readonly SpreadsheetGear.IPageSetup pageSetup;
 private readonly PrintContext printContext;
 /// <summary>
 /// Both renderers are built in the constructor around this printer. RenderPage paints the header
 /// before the body and the footer after it.
 /// </summary>
 private readonly PagePrinter.HeaderFooterRenderer.HeaderRenderer header;
 private readonly PagePrinter.HeaderFooterRenderer.FooterRenderer footer;
 /// <summary>
 /// LayoutPage fills both: pageBounds is the device page area from the print context, and
 /// printableBounds is that area with the four margins removed.
 /// </summary>
 private IntRect pageBounds;
 private IntRect printableBounds;
 private PrintSection currentSection;
 /// <summary>
 /// Unprintable device margins in pixels, reported by GetPageArea. LayoutPage uses them as a floor
 /// for every margin, and RenderPage moves the origin by them when the context honours them.
 /// </summary>
 private int hardMarginX;
 private int hardMarginY;
 /// <summary>
 /// Zeroed by LayoutPage and then set by the derived PaginateCore.
 /// </summary>
 private int pageCount;
 /// <summary>
 /// Starts at the page setup Zoom. RangePagePrinter changes it while searching for fit-to-pages,
 /// and ChartPagePrinter swaps it only for the length of one render.
 /// </summary>
 private int zoom;
 /// <summary>
 /// Extra shift of the page content, used for centering or fitting. It is applied to the render
 /// context before painting and subtracted again afterwards.
 /// </summary>
 private int offsetX;
 private int offsetY;
 protected abstract void ResetPosition();
 protected abstract void PaginateCore(RenderContext context);
 protected abstract bool RenderBody(RenderContext context, bool measureOnly);
 /// <summary>
 /// The zoom is read through GetPageSetup, so it is taken from the setup after
 /// ApiHelper.InitializePrinterDefaults has processed it.
 /// </summary>
 internal PagePrinter(SpreadsheetGear.IWorksheet worksheet, SpreadsheetGear.IWorksheetWindowInfo windowInfo, SpreadsheetGear.IPageSetup pageSetup, PrintContext printContext) {
 this.worksheet = worksheet;
 this.windowInfo = windowInfo;
 this.pageSetup = pageSetup;
 this.printContext = printContext;
 zoom = this.GetPageSetup().Zoom;
 header = new PagePrinter.HeaderFooterRenderer.HeaderRenderer(this);
 footer = new PagePrinter.HeaderFooterRenderer.FooterRenderer(this);
 }
 internal int GetOffsetX() {
 return offsetX;
 }
 internal void SetOffsetX(int value) {
 offsetX = value;
 }
 internal int GetOffsetY() {
 return offsetY;
 }
 internal void SetOffsetY(int value) {
 offsetY = value;
 }
 internal IntRect GetPageBounds() {
 return this.pageBounds;
 }
 internal IntRect GetPrintableBounds() {
 return this.printableBounds;
 }
 internal SpreadsheetGear.IPageSetup GetPageSetup() {
 // Passes the stored setup through ApiHelper.InitializePrinterDefaults and returns the result.
 // Every reader in this document uses this method rather than the raw field.
 return ApiHelper.InitializePrinterDefaults(this.GetRawPageSetup());
 }
 internal PrintSection GetCurrentSection() {
 return this.currentSection;
 }
 internal int GetPageCount() {
 return pageCount;
 }
 internal SpreadsheetGear.IWorkbook GetWorkbook() {
 return this.GetWorksheet().Workbook;
 }
 internal Workbook GetWorkbookImpl() {
 return this.GetWorkbook() as Workbook;
 }
 internal SpreadsheetGear.IWorkbookSet GetWorkbookSet() {
 return this.GetWorkbook().WorkbookSet;
 }
 internal SpreadsheetGear.IWorksheet GetWorksheet() {
 return worksheet;
 }
 internal Worksheet GetWorksheetImpl() {
 return (Worksheet)this.GetWorksheet();
 }
 internal int GetZoom() {
 return zoom;
 }
 internal void SetZoom(int value) {
 zoom = value;
 }
 /// <summary>
 /// Runs pagination with rendering set to false, so every surface is set up for measuring only.
 /// </summary>
 internal void Paginate(RenderContext context) {
 // Sections are entered Page then Body and left in reverse order. Each Enter and Leave records the
 // current section and pairs SetSurface with ResetSurface.
 this.EnterSection(context, false, PrintSection.Page);
 this.EnterSection(context, false, PrintSection.Body);
 this.PaginateCore(context);
 this.LeaveSection(context, false, PrintSection.Body);
 this.LeaveSection(context, false, PrintSection.Page);
 }
 /// <summary>
 /// Draws one page in the order header, body, footer and returns RenderBody's result. For
 /// RangePagePrinter that result is true while pages remain. With measureOnly the header and footer
 /// are still painted, and only RenderBody receives the flag.
 /// </summary>
 internal bool RenderPage(RenderContext context, bool measureOnly = false) {
 this.EnterSection(context, true, PrintSection.Page);
 // When the context honours hard margins and at least one is non-zero, the origin is moved by
 // minus the hard margins for the whole page. It is moved back after the footer, so the offset is
 // balanced before the Page section is left.
 bool shiftOrigin = !this.IgnoresHardMargins() && this.HasHardMargins();
 if (shiftOrigin) {
 context.SetOffset(-this.hardMarginX, -this.hardMarginY);
 }
 header.Paint(context);
 this.EnterSection(context, true, PrintSection.Body);
 bool result = this.RenderBody(context, measureOnly);
 this.LeaveSection(context, true, PrintSection.Body);
 footer.Paint(context);
 if (shiftOrigin) {
 context.SetOffset(this.hardMarginX, this.hardMarginY);
 }
 this.LeaveSection(context, true, PrintSection.Page);
 return result;
 }
 internal void Reset() {
 this.ResetPosition();
 }
 private RenderContext GetRenderContext() {
 return this.GetContext().GetRenderContext();
 }
 /// <summary>
 /// True when either centering or fitting offset is non-zero. It decides whether a SetOffset pair
 /// is needed around painting.
 /// </summary>
 private bool HasOffset() {
 return offsetX != 0 || offsetY != 0;
 }
 private bool HasHardMargins() {
 return this.hardMarginX != 0 || this.hardMarginY != 0;
 }
 private bool IsCancellationRequested() {
 return this.GetContext().IsCancellationRequested();
 }
 private bool IgnoresHardMargins() {
 return this.GetContext().IgnoresHardMargins();
 }
 private SpreadsheetGear.IPageSetup GetRawPageSetup() {
 return pageSetup;
 }
 private PrintContext GetContext() {
 return printContext;
 }
 private SpreadsheetGear.IWorksheetWindowInfo GetWindowInfo() {
 return windowInfo;
 }
 /// <summary>
 /// Recomputes the page geometry for the device. Each margin from the setup is converted by dpi
 /// times 1/72 and rounded, then raised to at least the matching hard margin. Example: LeftMargin
 /// 54 at 96 dpi gives round(54*96/72) = 72 pixels, and with a hard margin of 20 it stays 72.
 /// </summary>
 private void LayoutPage(RenderContext context) {
 pageCount = 0;
 double dpiX = context.GetDpiX();
 double dpiY = context.GetDpiY();
 this.GetContext().GetPageArea(out this.pageBounds, out this.hardMarginX, out this.hardMarginY);
 SpreadsheetGear.IPageSetup setup = this.GetPageSetup();
 int leftMargin = System.Math.Max((int)System.Math.Round(setup.LeftMargin * dpiX * 0.013888888888888888), this.hardMarginX);
 int rightMargin = System.Math.Max((int)System.Math.Round(setup.RightMargin * dpiX * 0.013888888888888888), this.hardMarginX);
 int topMargin = System.Math.Max((int)System.Math.Round(setup.TopMargin * dpiY * 0.013888888888888888), this.hardMarginY);
 int bottomMargin = System.Math.Max((int)System.Math.Round(setup.BottomMargin * dpiY * 0.013888888888888888), this.hardMarginY);
 int headerMargin = System.Math.Max((int)System.Math.Round(setup.HeaderMargin * dpiY * 0.013888888888888888), this.hardMarginY);
 int footerMargin = System.Math.Max((int)System.Math.Round(setup.FooterMargin * dpiY * 0.013888888888888888), this.hardMarginY);
 // The header and footer boxes take the whole page before printableBounds is shrunk, so their
 // height still starts from the full page. Their width and height are narrowed below.
 this.printableBounds = this.pageBounds;
 header.SetPixelBox(this.printableBounds);
 footer.SetPixelBox(this.printableBounds);
 this.printableBounds.SetX(this.printableBounds.GetLeft() + leftMargin);
 this.printableBounds.SetY(this.printableBounds.GetTop() + topMargin);
 this.printableBounds.SetWidth(this.printableBounds.GetWidth() - (leftMargin + rightMargin));
 this.printableBounds.SetHeight(this.printableBounds.GetHeight() - (topMargin + bottomMargin));
 // The header is given the printable left edge and width, its row is set to the header margin, and
 // its height loses that margin.
 header.SetColumn(this.printableBounds.GetLeft());
 header.SetRow(headerMargin);
 header.SetColumnCount(this.printableBounds.GetWidth());
 header.SetRowCount(header.GetRowCount() - headerMargin);
 // The footer keeps the page box's top row and loses footerMargin from its height. Its bottom edge
 // therefore sits footerMargin above the page bottom, where its bottom-aligned text is placed.
 footer.SetColumn(this.printableBounds.GetLeft());
 footer.SetColumnCount(this.printableBounds.GetWidth());
 footer.SetRowCount(footer.GetRowCount() - footerMargin);
 }
 /// <summary>
 /// Records the section being left and calls ResetSurface. RangePagePrinter overrides this and
 /// clears its current region first.
 /// </summary>
 protected virtual void LeaveSection(RenderContext context, bool rendering, PrintSection section) {
 this.currentSection = section;
 this.ResetSurface(context, rendering);
 }
 /// <summary>
 /// Records the section being entered and sets the surface for rendering or for measuring.
 /// </summary>
 protected virtual void EnterSection(RenderContext context, bool rendering, PrintSection section) {
 this.currentSection = section;
 base.SetSurface(context, rendering);
 }
 /// <summary>
 /// Paints one header or footer band. Subclasses choose only the three page setup strings, the
 /// section and the vertical alignment. Paint builds one TextBlock for each non-empty part from a
 /// pooled list.
 /// </summary>
 internal abstract class HeaderFooterRenderer : LayoutElement {
 private readonly PagePrinter printer;
 /// <summary>
 /// Both pools are truncated at the start of each Paint and released at its end, so elements are
 /// reused from page to page.
 /// </summary>
 private readonly TextBlock.LayoutList textElements;
 private readonly PictureRenderer.PictureList pictures;
 internal abstract string GetCenterText();
 internal abstract string GetLeftText();
 internal abstract string GetRightText();
 internal abstract PrintSection GetSection();
 internal abstract SpreadsheetGear.VAlign GetVerticalAlignment();
 internal HeaderFooterRenderer(PagePrinter printer) {
 this.printer = printer;
 textElements = new TextBlock.LayoutList();
 this.pictures = new PictureRenderer.PictureList();
 }
 internal SpreadsheetGear.IPageSetup GetPageSetup() {
 return this.GetPrinter().GetPageSetup();
 }
 internal PagePrinter GetPrinter() {
 return printer;
 }
 /// <summary>
 /// Brackets the band in its own section, then scans each part's &amp; codes into plain text and
 /// font settings before fitting and drawing it.
 /// </summary>
 internal override void Paint(RenderContext context) {
 this.GetPrinter().EnterSection(context, true, this.GetSection());
 textElements.Truncate(0);
 this.pictures.Truncate(0);
 RenderDevice metrics = context.GetDevice();
 ScanContext cache = textElements.State;
 string leftText = this.GetLeftText();
 string centerText = this.GetCenterText();
 string rightText = this.GetRightText();
 // When all three strings are empty, nothing is built and only the section enter and leave happen.
 if (leftText.Length + centerText.Length + rightText.Length != 0) {
 SpreadsheetGear.HAlign alignment;
 SpreadsheetGear.VAlign verticalAlignment = this.GetVerticalAlignment();
 // A shared scratch buffer. It is cleared for each part before scanning, and its content is copied
 // out with ToString when the element is given its text.
 EscapedNameBuffer text = EscapedNameBuffer.SharedScratch;
 // Holds the picture for the current part. It comes from the header or footer picture property,
 // depending on this renderer's runtime type.
 SpreadsheetGear.Printing.IGraphic graphic = null;
 string textBeforePicture = null;
 // Parts 0, 1 and 2 are the left, center and right strings, aligned Left, Center and Right.
 for (int part = 0; part < 3; part++) {
 string source;
 PictureRenderer picture = null;
 switch (part) {
 case 0:
 source = leftText;
 alignment = SpreadsheetGear.HAlign.Left;
 if (this is PagePrinter.HeaderFooterRenderer.HeaderRenderer) {
 graphic = this.GetPageSetup().LeftHeaderPicture;
 } else {
 graphic = this.GetPageSetup().LeftFooterPicture;
 }
 break;
 case 1:
 source = centerText;
 alignment = SpreadsheetGear.HAlign.Center;
 if (this is PagePrinter.HeaderFooterRenderer.HeaderRenderer) {
 graphic = this.GetPageSetup().CenterHeaderPicture;
 } else {
 graphic = this.GetPageSetup().CenterFooterPicture;
 }
 break;
 default:
 source = rightText;
 alignment = SpreadsheetGear.HAlign.Right;
 if (this is PagePrinter.HeaderFooterRenderer.HeaderRenderer) {
 graphic = this.GetPageSetup().RightHeaderPicture;
 } else {
 graphic = this.GetPageSetup().RightFooterPicture;
 }
 break;
 }
 // An empty part produces no element, so its picture is not drawn even when one is set.
 if (source.Length != 0) {
 text.SetLength(0);
 Workbook workbook = this.GetPrinter().GetWorkbookImpl();
 WorkbookCulture culture = workbook.GetWorkbookSetCulture();
 // Each part starts from the workbook default font. The stored size is divided by 20, so 220 gives
 // 11.
 FontRecord normalStyle = workbook.GetDefaultFont();
 string fontName = normalStyle.GetName();
 float fontSize = normalStyle.GetSize() / 20f;
 FontStyleFlags fontStyle = FontStyleFlags.None;
 TextBlock element;
 // Plain characters are copied as they are, and & starts a code. A lone & at the very end of the
 // string is dropped.
 for (int i = 0; i < source.Length; i++) {
 char c = source[i];
 if (c != '&') {
 text.Append(c);
 } else if (i + 1 < source.Length) {
 c = source[++i];
 // Codes are upper-cased through the workbook culture before matching, so &p selects the same
 // field as &P.
 char code = culture.ToUpper(c);
 switch (code) {
 // &P inserts the page number, adjusted by an optional +N or -N suffix of any number of digits.
 // Example: &P+10 on page 3 appends 13 and leaves i on the last digit. A sign with no digit after
 // it is left in place and copied later as plain text.
 case 'P':
 int pageNumber = this.GetPrinter().GetContext().GetPageNumber();
 if (i + 2 < source.Length) {
 bool add;
 if ((add = source[i + 1] == '+') || source[i + 1] == '-') {
 if (char.IsDigit(source[i + 2])) {
 // Subtracting 48, the character code of '0', turns a digit character into its value.
 int delta = source[i + 2] - 48;
 i += 2;
 while (i + 1 < source.Length && char.IsDigit(source[i + 1])) {
 delta = delta * 10 + (source[++i] - 48);
 }
 if (add) {
 pageNumber += delta;
 } else {
 pageNumber -= delta;
 }
 }
 }
 }
 text.AppendInteger(pageNumber);
 continue;
 // Style codes take effect only before any text exists in this part. After that they are consumed
 // and ignored, because each part gets one font for all of its text.
 case 'B':
 if (text.GetLength() != 0) {
 continue;
 }
 fontStyle |= FontStyleFlags.Bold;
 continue;
 case 'I':
 if (text.GetLength() != 0) {
 continue;
 }
 fontStyle |= FontStyleFlags.Italic;
 continue;
 case 'U':
 if (text.GetLength() != 0) {
 continue;
 }
 fontStyle |= FontStyleFlags.Underline;
 continue;
 // && yields one literal ampersand.
 case '&':
 text.Append(c);
 continue;
 // &D and &T format today's date and the current time with the workbook set culture's short
 // patterns, taken through the device.
 case 'D':
 text.Append(System.DateTime.Today.ToString(metrics.GetWorkbookSet().Culture.DateTimeFormat.ShortDatePattern));
 continue;
 case 'T':
 text.Append(System.DateTime.Now.ToString(metrics.GetWorkbookSet().Culture.DateTimeFormat.ShortTimePattern));
 continue;
 // &F gives the workbook name, &A the worksheet name and &N the total page count from the print
 // context.
 case 'F':
 text.Append(workbook.Name);
 continue;
 case 'A':
 text.Append(this.GetPrinter().GetWorksheet().Name);
 continue;
 case 'N':
 text.AppendInteger(this.GetPrinter().GetContext().GetPageCount());
 continue;
 // &G marks where the picture goes. The text gathered so far is saved as textBeforePicture, and a
 // pooled PictureRenderer is sized from the graphic's point width and height, converted to pixels.
 case 'G':
 textBeforePicture = text.ToString();
 picture = this.pictures.Acquire();
 picture.SetBounds(new IntRect(0, 0, metrics.PointsToPixelsX(graphic.Width), metrics.PointsToPixelsY(graphic.Height)));
 picture.SetSource(metrics.CreateGraphicRenderer(graphic));
 continue;
 // &"Name,Style" sets the font. The quoted run is always skipped, but it changes the font only if
 // no text precedes it. An empty name or - keeps the current name. Style words are matched in
 // upper case, and unknown ones are ignored. Example: &"Arial,Bold Italic" sets Arial and adds
 // Bold and Italic.
 case '"':
 int closingQuote = source.IndexOf('"', i + 1);
 if (closingQuote >= 0) {
 if (text.GetLength() == 0) {
 string[] fontParts = source.Substring(i + 1, closingQuote - i - 1).Split(',', System.StringSplitOptions.None);
 if (fontParts.Length != 0) {
 if (fontParts[0].Length != 0 && fontParts[0] != "-") {
 fontName = fontParts[0];
 }
 for (int partIndex = 1; partIndex < fontParts.Length; partIndex++) {
 switch (fontParts[partIndex].ToUpper()) {
 case "REGULAR":
 continue;
 case "BOLD":
 fontStyle |= FontStyleFlags.Bold;
 continue;
 case "ITALIC":
 fontStyle |= FontStyleFlags.Italic;
 continue;
 case "BOLD ITALIC":
 break;
 default:
 continue;
 }
 fontStyle |= FontStyleFlags.Bold | FontStyleFlags.Italic;
 }
 }
 }
 i = closingQuote;
 continue;
 }
 // Without a closing quote, control reaches the literal branch below, so &" stays in the text as
 // written.
 break;
 }
 // &nn sets the font size in points, but only before any text. Digits are taken until the size
 // reaches 1000 or more. Example: &12345 reads 1234 and leaves 5 as text. Any other unknown code
 // is kept literally, as & followed by the character.
 if (char.IsDigit(c)) {
 int size = c - 48;
 for (; i + 1 < source.Length && size < 1000 && char.IsDigit(c = source[i + 1]); size = size * 10 + (c - 48)) {
 i++;
 }
 if (text.GetLength() == 0) {
 fontSize = size;
 }
 } else {
 text.Append('&');
 text.Append(c);
 }
 }
 }
 // Each element covers the whole band and gets the part's alignment, text and font. It is fitted
 // once, then drawn directly or laid out around the picture.
 element = textElements.Acquire();
 element.ResetDefaults();
 element.SetHorizontalAlignment(alignment);
 element.SetVerticalAlignment(verticalAlignment);
 element.SetText(text.ToString());
 element.SetFont(fontName, (double)fontSize, fontStyle, SpreadsheetGear.Colors.Black);
 element.SetBounds(this.GetBounds());
 element.FitToElement(context, cache);
 // picture is declared per part, so only an &G inside this same part triggers the picture layout.
 if (picture == null) {
 element.Draw(context, cache);
 } else {
 this.RenderWithPicture(context, graphic, element, picture, cache, textBeforePicture);
 }
 }
 }
 }
 // The elements are released after all three parts are drawn, and the section is left last so the
 // enter and leave calls pair up.
 textElements.Release(context, UIElementsMode.Paint);
 this.pictures.Release(context, UIElementsMode.Paint);
 this.GetPrinter().LeaveSection(context, true, this.GetSection());
 }
 /// <summary>
 /// Places the part's text around its picture. Wrapped lines of the text before &amp;G go above it,
 /// the last of those lines sits to its left, the first line after &amp;G sits to its right, and
 /// the rest goes below. With no text on either side, the picture alone is aligned in the band.
 /// </summary>
 private void RenderWithPicture(RenderContext context, SpreadsheetGear.Printing.IGraphic graphic, TextBlock element, PictureRenderer picture, ScanContext cache, string textBeforePicture) {
 int pictureHeight;
 int pictureWidth;
 // The picture size comes from its destination rectangle if one is set; otherwise from the bounds
 // given at &G.
 if (picture.HasDestinationRect()) {
 pictureHeight = picture.GetDestinationRect().GetHeight();
 pictureWidth = picture.GetDestinationRect().GetWidth();
 } else {
 pictureHeight = picture.GetRowCount();
 pictureWidth = picture.GetColumnCount();
 }
 // The text after the picture is the element text without the prefix captured at &G. Example: text
 // "Logo Co." with "Logo " captured leaves "Co.".
 string textAfterPicture = element.Text().Substring(textBeforePicture.Length, element.Text().Length - textBeforePicture.Length);
 IntRect bounds = element.GetPixelBox();
 // A bottom-aligned band, the footer, puts a lone picture at the band bottom; otherwise it goes at
 // the band top.
 int alignedTop = element.VerticalAlignment() == SpreadsheetGear.VAlign.Bottom ? this.GetTop() + this.GetRowCount() - pictureHeight : this.GetTop();
 IntRect pictureBounds;
 pictureBounds = default(IntRect);
 if (string.IsNullOrEmpty(textBeforePicture) && string.IsNullOrEmpty(textAfterPicture)) {
 switch (element.HorizontalAlignment()) {
 case SpreadsheetGear.HAlign.Center:
 // Centered: band left 100 and width 600 with a 200-pixel picture gives a left edge of 100 + 300 -
 // 100 = 300.
 pictureBounds = new IntRect(bounds.GetLeft() + bounds.GetWidth() / 2 - pictureWidth / 2, alignedTop, pictureWidth, pictureHeight);
 break;
 case SpreadsheetGear.HAlign.Right:
 pictureBounds = new IntRect(bounds.GetLeft() + bounds.GetWidth() - pictureWidth, alignedTop, pictureWidth, pictureHeight);
 break;
 default:
 pictureBounds = new IntRect(bounds.GetLeft(), alignedTop, pictureWidth, pictureHeight);
 break;
 }
 this.DrawPicture(context, picture, pictureBounds, graphic);
 return;
 }
 SpreadsheetGear.VAlign verticalAlignment = element.VerticalAlignment();
 string leadingLines = null;
 string lastLeadingLine = null;
 string firstTrailingLine = null;
 string trailingLines = null;
 // The part's own element is reused for the lines above the picture, switched to auto-size and top
 // alignment. Three more pooled elements hold the line left of the picture, the line right of it
 // and the lines below.
 TextBlock leading = element;
 leading.SetAutoSize(true);
 leading.SetVerticalAlignment(SpreadsheetGear.VAlign.Top);
 TextBlock lastLeading = this.CreateLineElement(element, SpreadsheetGear.VAlign.Top, false);
 TextBlock firstTrailing = this.CreateLineElement(element, SpreadsheetGear.VAlign.Top, false);
 TextBlock trailing = this.CreateLineElement(element, SpreadsheetGear.VAlign.Top, true);
 this.SplitLeadingText(context, leading, cache, pictureWidth, textBeforePicture, out leadingLines, out lastLeadingLine);
 leading.SetText(leadingLines);
 leading.FitToElement(context, cache);
 lastLeading.SetText(lastLeadingLine);
 lastLeading.FitToElement(context, cache);
 // The first line after the picture gets what is left of the band width after the picture and the
 // last leading line.
 this.SplitTrailingText(context, trailing, cache, (int)(bounds.GetWidth() - pictureWidth - lastLeading.TextWidth()), textAfterPicture, out trailingLines, out firstTrailingLine);
 firstTrailing.SetText(firstTrailingLine);
 firstTrailing.FitToElement(context, cache);
 trailing.SetText(trailingLines);
 trailing.FitToElement(context, cache);
 int pictureTop;
 // For bottom alignment the drawing box is moved up so the leading lines, the picture and the
 // trailing lines end at the band bottom. Example: band top 900, height 100, leading 20, picture
 // 40 and no trailing lines give a total of 61 and a box top of 939.
 if (verticalAlignment == SpreadsheetGear.VAlign.Bottom) {
 int totalHeight = (int)(leading.TextHeight() + pictureHeight + trailing.TextHeight()) + 1;
 bounds = new IntRect(bounds.GetLeft(), bounds.GetTop() + bounds.GetHeight() - totalHeight, bounds.GetWidth(), totalHeight);
 }
 if (!string.IsNullOrEmpty(leadingLines)) {
 leading.SetPixelBox(bounds);
 leading.Draw(context, cache);
 }
 // The picture starts directly below the lines above it.
 pictureTop = (int)(bounds.GetTop() + leading.TextHeight());
 if (!string.IsNullOrEmpty(lastLeadingLine)) {
 int lineLeft;
 // The line left of the picture is placed so its bottom lines up with the picture's bottom.
 int lineTop = (int)(bounds.GetTop() + leading.TextHeight() + pictureHeight - (int)lastLeading.TextHeight());
 int lineWidth = bounds.GetWidth() - pictureWidth - (int)firstTrailing.TextWidth();
 int lineHeight = bounds.GetHeight();
 switch (lastLeading.HorizontalAlignment()) {
 case SpreadsheetGear.HAlign.Center:
 lineLeft = (int)(bounds.GetLeft() + (bounds.GetWidth() - lastLeading.TextWidth() - firstTrailing.TextWidth() - pictureWidth) / 2f);
 lastLeading.SetPixelBox(new IntRect(lineLeft, lineTop, lineWidth, lineHeight));
 lastLeading.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
 pictureBounds = new IntRect((int)(lineLeft + lastLeading.TextWidth() + 1f), pictureTop, pictureWidth, pictureHeight);
 break;
 case SpreadsheetGear.HAlign.Right:
 lineLeft = (int)(bounds.GetLeft() + bounds.GetWidth() - lastLeading.TextWidth() - firstTrailing.TextWidth() - pictureWidth);
 lastLeading.SetPixelBox(new IntRect(lineLeft, lineTop, lineWidth, lineHeight));
 lastLeading.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
 pictureBounds = new IntRect((int)(lineLeft + lastLeading.TextWidth() + 1f), pictureTop, pictureWidth, pictureHeight);
 break;
 default:
 lineLeft = bounds.GetLeft();
 lastLeading.SetPixelBox(new IntRect(lineLeft, lineTop, lineWidth, lineHeight));
 pictureBounds = new IntRect((int)(lineLeft + lastLeading.TextWidth() + 1f), pictureTop, pictureWidth, pictureHeight);
 break;
 }
 lastLeading.FitToElement(context, cache);
 lastLeading.Draw(context, cache);
 }
 // The first line after the picture sets the picture's position only when no line stands to its
 // left. The picture then ends one pixel before this line.
 if (!string.IsNullOrEmpty(firstTrailingLine)) {
 int lineLeft;
 int lineTop = (int)(bounds.GetTop() + leading.TextHeight() + pictureHeight - (int)firstTrailing.TextHeight());
 int lineWidth = bounds.GetWidth() - pictureWidth - (int)lastLeading.TextWidth();
 int lineHeight = bounds.GetHeight();
 switch (firstTrailing.HorizontalAlignment()) {
 case SpreadsheetGear.HAlign.Center:
 // Centered, the line starts after the centered group's leading line and picture. With the numbers
 // above, that is 150 + 100 + 120 = 370.
 lineLeft = (int)(bounds.GetLeft() + (bounds.GetWidth() - lastLeading.TextWidth() - firstTrailing.TextWidth() - pictureWidth) / 2f + lastLeading.TextWidth() + pictureWidth);
 firstTrailing.SetPixelBox(new IntRect(lineLeft, lineTop, lineWidth, lineHeight));
 firstTrailing.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
 if (string.IsNullOrEmpty(lastLeadingLine)) {
 pictureBounds = new IntRect(lineLeft - pictureWidth - 1, pictureTop, pictureWidth, pictureHeight);
 }
 break;
 case SpreadsheetGear.HAlign.Right:
 lineLeft = (int)(bounds.GetLeft() + bounds.GetWidth() - firstTrailing.TextWidth());
 firstTrailing.SetPixelBox(new IntRect(lineLeft, lineTop, lineWidth, lineHeight));
 firstTrailing.SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
 if (string.IsNullOrEmpty(lastLeadingLine)) {
 pictureBounds = new IntRect(lineLeft - pictureWidth - 1, pictureTop, pictureWidth, pictureHeight);
 }
 break;
 default:
 lineLeft = bounds.GetLeft() + (int)lastLeading.TextWidth() + pictureWidth;
 firstTrailing.SetPixelBox(new IntRect(lineLeft, lineTop, lineWidth, lineHeight));
 if (string.IsNullOrEmpty(lastLeadingLine)) {
 pictureBounds = new IntRect(lineLeft - pictureWidth - 1, pictureTop, pictureWidth, pictureHeight);
 }
 break;
 }
 firstTrailing.FitToElement(context, cache);
 firstTrailing.Draw(context, cache);
 }
 // The remaining trailing lines span the full width directly below the picture.
 if (!string.IsNullOrEmpty(trailingLines)) {
 trailing.SetPixelBox(new IntRect(bounds.GetLeft(), (int)(bounds.GetTop() + leading.TextHeight() + pictureHeight), bounds.GetWidth(), (int)(trailing.TextHeight() + 1f)));
 trailing.Draw(context, cache);
 }
 // The picture is drawn after all the text.
 this.DrawPicture(context, picture, pictureBounds, graphic);
 }
 /// <summary>
 /// Moves the picture to the bounds and paints it. A cropped picture gets the bounds of its full,
 /// uncropped image, shifted left and up by the crop, plus a destination rectangle of the cropped
 /// size. Its painting is wrapped in a group on the context.
 /// </summary>
 private void DrawPicture(RenderContext context, PictureRenderer picture, IntRect bounds, SpreadsheetGear.Printing.IGraphic graphic) {
 picture.SetColumn(bounds.GetLeft());
 picture.SetRow(bounds.GetTop());
 if ((graphic as ShapeFactory.ShapeImpl.PictureGraphic).PictureFormat.IsCropped()) {
 RenderDevice metrics = context.GetDevice();
 int cropLeft = metrics.PointsToPixelsX(graphic.CropLeft);
 int cropTop = metrics.PointsToPixelsY(graphic.CropTop);
 // Example: bounds left 300 with a left crop of 20 pixels puts the full image's left edge at 280.
 picture.SetBounds(new IntRect(bounds.GetLeft() - cropLeft, bounds.GetTop() - cropTop, metrics.PointsToPixelsX(graphic.Width + graphic.CropLeft + graphic.CropRight), metrics.PointsToPixelsY(graphic.Height + graphic.CropTop + graphic.CropBottom)));
 // The destination origin is the crop offsets in the RenderPassState.셳 state, and the bounds
 // position otherwise.
 if (context.GetGraphicsState(this) == RenderPassState.셳) {
 picture.SetDestinationRect(cropLeft, cropTop, metrics.PointsToPixelsX(graphic.Width), metrics.PointsToPixelsY(graphic.Height));
 } else {
 picture.SetDestinationRect(bounds.GetLeft(), bounds.GetTop(), metrics.PointsToPixelsX(graphic.Width), metrics.PointsToPixelsY(graphic.Height));
 }
 context.BeginGroup();
 context.EndSeries(picture);
 picture.Paint(context);
 context.EndGroup();
 } else {
 picture.Paint(context);
 }
 // Released after painting so the pooled renderer can be acquired again.
 picture.Release();
 }
 /// <summary>
 /// Splits the text before the picture into full lines and one last line beside the picture. Width
 /// is measured in an element widened to int.MaxValue so that wrapping cannot affect TextWidth. If
 /// the whole text fits the band width, it all becomes the last line. Otherwise words are packed
 /// greedily into band-width lines, and the final line stays beside the picture only if it fits the
 /// width left after the picture.
 /// </summary>
 private void SplitLeadingText(RenderContext context, TextBlock element, ScanContext cache, int pictureWidth, string text, out string leadingLines, out string lastLine) {
 int availableWidth = element.GetColumnCount();
 IntRect bounds = element.GetPixelBox();
 element.SetPixelBox(new IntRect(bounds.GetLeft(), bounds.GetTop(), int.MaxValue, bounds.GetHeight()));
 leadingLines = null;
 lastLine = null;
 element.SetText(text);
 element.FitToElement(context, cache);
 if (element.TextWidth() <= availableWidth) {
 lastLine = text;
 } else {
 System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
 string line = null;
 string[] words = text.Split(' ', System.StringSplitOptions.None);
 element.SetText(null);
 EscapedNameBuffer buffer = new EscapedNameBuffer("");
 for (int i = 0; i < words.Length; i++) {
 if (buffer.GetLength() > 0) {
 buffer.Append(" ");
 }
 buffer.Append(words[i]);
 element.SetText(buffer.ToString());
 element.SetPixelBox(new IntRect(bounds.GetLeft(), bounds.GetTop(), int.MaxValue, bounds.GetHeight()));
 element.FitToElement(context, cache);
 if (element.TextWidth() <= availableWidth) {
 line = element.Text();
 } else {
 lines.Add(line);
 buffer.SetLength(0);
 buffer.Append(words[i]);
 element.SetText(buffer.ToString());
 line = element.Text();
 }
 }
 availableWidth -= pictureWidth;
 element.SetText(line);
 element.SetPixelBox(new IntRect(bounds.GetLeft(), bounds.GetTop(), int.MaxValue, bounds.GetHeight()));
 element.FitToElement(context, cache);
 if (element.TextWidth() <= availableWidth) {
 lastLine = line;
 } else {
 lines.Add(line);
 }
 // Full lines are joined back with single spaces into one string for the element drawn above the
 // picture.
 foreach (string fullLine in lines) {
 leadingLines = string.IsNullOrEmpty(leadingLines) ? fullLine : leadingLines + " " + fullLine;
 }
 }
 // The element's original box is restored after all the measuring.
 element.SetPixelBox(bounds);
 }
 /// <summary>
 /// Takes as many leading words as fit into availableWidth as the line beside the picture, and the
 /// rest, with leading spaces trimmed, as the remainder below. If not even the first word fits,
 /// firstLine is null and everything is remainder. Example: "alpha beta gamma" with only "alpha
 /// beta" fitting gives remainder "gamma".
 /// </summary>
 private void SplitTrailingText(RenderContext context, TextBlock element, ScanContext cache, int availableWidth, string text, out string remainder, out string firstLine) {
 IntRect bounds = element.GetPixelBox();
 element.SetPixelBox(new IntRect(bounds.GetLeft(), bounds.GetTop(), int.MaxValue, bounds.GetHeight()));
 remainder = null;
 element.SetText(text);
 element.FitToElement(context, cache);
 if (element.TextWidth() <= availableWidth) {
 firstLine = text;
 } else {
 string line = null;
 string[] words = text.Split(' ', System.StringSplitOptions.None);
 element.SetText(null);
 for (int i = 0; i < words.Length; i++) {
 element.SetText(string.IsNullOrEmpty(element.Text()) ? words[i] : element.Text() + " " + words[i]);
 element.SetPixelBox(new IntRect(bounds.GetLeft(), bounds.GetTop(), int.MaxValue, bounds.GetHeight()));
 element.FitToElement(context, cache);
 if (!(element.TextWidth() <= availableWidth)) {
 break;
 }
 line = element.Text();
 }
 firstLine = line;
 if (firstLine == null) {
 remainder = text;
 } else if (firstLine.Length < text.Length) {
 remainder = text.Substring(firstLine.Length + 1);
 remainder = remainder.TrimStart();
 }
 }
 element.SetPixelBox(bounds);
 }
 /// <summary>
 /// Builds a pooled element that copies the source's horizontal alignment, box and font and passes
 /// wrapText to SetOptionM. The trailing-lines element passes true, and the two single-line
 /// elements pass false.
 /// </summary>
 private TextBlock CreateLineElement(TextBlock source, SpreadsheetGear.VAlign verticalAlignment = SpreadsheetGear.VAlign.Top, bool wrapText = true) {
 TextBlock element = textElements.Acquire();
 element.ResetDefaults();
 element.SetOptionM(wrapText);
 element.SetAutoSize(true);
 element.SetHorizontalAlignment(source.HorizontalAlignment());
 element.SetVerticalAlignment(verticalAlignment);
 element.SetPixelBox(source.GetPixelBox());
 element.SetFont(source.FontName(), source.FontSize(), source.FontStyle(), SpreadsheetGear.Colors.Black);
 return element;
 }
 /// <summary>
 /// Supplies the footer strings, the Footer section and bottom alignment.
 /// </summary>
 internal class FooterRenderer : PagePrinter.HeaderFooterRenderer {
 internal FooterRenderer(PagePrinter printer) : base(printer) {
 }
 internal override string GetCenterText() {
 return this.GetPageSetup().CenterFooter;
 }
 internal override string GetLeftText() {
 return this.GetPageSetup().LeftFooter;
 }
 internal override string GetRightText() {
 return this.GetPageSetup().RightFooter;
 }
 internal override PrintSection GetSection() {
 return PrintSection.Footer;
 }
 internal override SpreadsheetGear.VAlign GetVerticalAlignment() {
 return SpreadsheetGear.VAlign.Bottom;
 }
 }
 /// <summary>
 /// Supplies the header strings, the Header section and top alignment.
 /// </summary>
 internal class HeaderRenderer : PagePrinter.HeaderFooterRenderer {
 internal HeaderRenderer(PagePrinter printer) : base(printer) {
 }
 internal override string GetCenterText() {
 return this.GetPageSetup().CenterHeader;
 }
 internal override string GetLeftText() {
 return this.GetPageSetup().LeftHeader;
 }
 internal override string GetRightText() {
 return this.GetPageSetup().RightHeader;
 }
 internal override PrintSection GetSection() {
 return PrintSection.Header;
 }
 internal override SpreadsheetGear.VAlign GetVerticalAlignment() {
 return SpreadsheetGear.VAlign.Top;
 }
 }
 }
 /// <summary>
 /// Prints one chart as a single page, scaled to fit the printable area and centered in it. The
 /// IChartHost members give the chart renderer a minimal host.
 /// </summary>
 internal class ChartPagePrinter : PagePrinter, IChartHost {
 private readonly SpreadsheetGear.Charts.IChart chart;
 /// <summary>
 /// The chart is cast to ChartImpl to reach its sheet and the sheet's window info.
 /// </summary>
 internal ChartPagePrinter(SpreadsheetGear.Charts.IChart chart, PrintContext printContext) : base(((ChartImpl)chart).GetSheet(), ((ChartImpl)chart).GetSheet().GetWindowInfo(), chart.PageSetup, printContext) {
 this.chart = chart;
 }
 protected override void PaginateCore(RenderContext context) {
 base.LayoutPage(context);
 // A chart always takes exactly one page.
 pageCount = 1;
 }
 /// <summary>
 /// Renders the chart into the fitted box and returns false, since no page follows.
 /// </summary>
 protected override bool RenderBody(RenderContext context, bool measureOnly) {
 RenderDevice metrics = context.GetDevice();
 ChartImpl.ChartAreaImpl chartArea = this.GetChartImpl().GetChartArea();
 ChartRenderer renderer = new ChartRenderer(this);
 // Every part of the newly created renderer is flagged as pending before it renders.
 renderer.Dirty.Add((PendingParts)InvalidateFlags.All, ChangeFlags.All);
 double chartWidth = chartArea.GetWidth();
 double chartHeight = chartArea.GetHeight();
 int widthPixels = metrics.PointsToPixelsX(chartWidth);
 int heightPixels = metrics.PointsToPixelsY(chartHeight);
 IntRect chartBounds = new IntRect(0, 0, widthPixels, heightPixels);
 IntRect fittedBounds;
 float scale;
 // Example: a 1000 by 500 pixel chart in an 800 by 800 area gives scale 1.25, a fitted size of 800
 // by 400 placed 200 pixels down, and a zoom of 80 when the context zoom is 100.
 this.FitToBounds(chartBounds, this.printableBounds, out fittedBounds, out scale);
 int fittedZoom = (int)(context.GetZoom() / scale);
 int savedZoom = zoom;
 // The fitted zoom is swapped in only for this render and restored after it. Layout is invalidated
 // on each change, so the print context lays out again for the new value.
 if (fittedZoom != zoom) {
 zoom = fittedZoom;
 base.GetContext().InvalidateLayout();
 }
 this.SetOffsetX(fittedBounds.GetLeft());
 base.SetOffsetY(fittedBounds.GetTop());
 renderer.SetSize(fittedBounds.GetWidth(), fittedBounds.GetHeight());
 if (base.HasOffset()) {
 context.SetOffset(this.GetOffsetX(), this.GetOffsetY());
 }
 this.Paint(context);
 renderer.Render(context);
 if (base.HasOffset()) {
 context.SetOffset(-this.GetOffsetX(), -this.GetOffsetY());
 }
 if (savedZoom != zoom) {
 zoom = savedZoom;
 base.GetContext().InvalidateLayout();
 }
 return false;
 }
 protected override void ResetPosition() {
 }
 private SpreadsheetGear.Charts.IChart GetChart() {
 return chart;
 }
 private ChartImpl GetChartImpl() {
 return (ChartImpl)this.GetChart();
 }
 /// <summary>
 /// Centers the scaled size in the target. Each axis is offset by half the absolute difference,
 /// which is zero along the limiting axis.
 /// </summary>
 private void FitToBounds(IntRect source, IntRect target, out IntRect fitted, out float scale) {
 float width = source.GetWidth();
 float height = source.GetHeight();
 float targetWidth = target.GetWidth();
 float targetHeight = target.GetHeight();
 FloatPoint size;
 this.ScaleToFit(width, height, targetWidth, targetHeight, out size, out scale);
 float fittedWidth = size.X;
 float fittedHeight = size.Y;
 float left = target.GetLeft() + System.Math.Abs(fittedWidth - targetWidth) / 2f;
 float top = target.GetTop() + System.Math.Abs(fittedHeight - targetHeight) / 2f;
 FloatRect rect = new FloatRect(left, top, fittedWidth, fittedHeight);
 fitted = IntRect.FromRect(rect);
 }
 /// <summary>
 /// The scale is the larger of the two ratios, so the result always fits the target. A chart
 /// smaller than the target gets a scale below 1 and is enlarged.
 /// </summary>
 private void ScaleToFit(float width, float height, float targetWidth, float targetHeight, out FloatPoint size, out float scale) {
 scale = System.Math.Max(width / targetWidth, height / targetHeight);
 size = new FloatPoint(width / scale, height / scale);
 }
 SpreadsheetGear.Charts.IChart IChartHost.GetChart() {
 return this.GetChart();
 }
 ChartImpl.ChartFormatState IChartHost.GetFormatState() {
 // Of these host members, only GetChart and GetMetrics supply data. The rest return null, pass the
 // bounds through unchanged or do nothing.
 return null;
 }
 void IChartHost.Attach(object shape) {
 }
 void IChartHost.Detach(object shape) {
 }
 LockableShapeTool IChartHost.CreateTool(ShapeBase.ShapeCollection shapes, SpreadsheetGear.Shapes.IShape shape) {
 return null;
 }
 LockableShapeTool IChartHost.CreateLockedTool(ShapeBase.ShapeCollection shapes, SpreadsheetGear.Shapes.IShape shape) {
 return null;
 }
 IntRect IChartHost.GetBounds() {
 return IntRect.fvz;
 }
 IntRect IChartHost.Transform(IntRect bounds, ShapeViewArea adjustment) {
 return bounds;
 }
 ShapeSelection2 IChartHost.GetSelection() {
 return null;
 }
 RenderDevice IChartHost.GetMetrics() {
 // Metrics come from the device of the print context's render context.
 return base.GetRenderContext().GetDevice();
 }
 void IChartHost.Refresh() {
 }
 void IChartHost.AdjustPosition(int index, ref int x, ref int y) {
 }
 }
 /// <summary>
 /// Prints a cell range. Four GridViews, indexed by the integer value of the current region, draw
 /// the corner, title rows, title columns and body. Pagination walks currentRow and currentColumn
 /// across the print area, and the IWorksheetViewHost members give each view limits that depend on
 /// currentRegion.
 /// </summary>
 internal class RangePagePrinter : PagePrinter, IWorksheetViewHost {
 private readonly System.Collections.Generic.List<GridView> views;
 /// <summary>
 /// The rows and columns to print. MaxColumn grows while expandColumns widens the first strip.
 /// </summary>
 private GridRect printArea;
 /// <summary>
 /// Title and body boxes, recomputed on every pagination pass because they depend on zoom and
 /// headings.
 /// </summary>
 private IntRect titleCornerBounds;
 private IntRect titleRowsBounds;
 private IntRect titleColumnsBounds;
 private IntRect bodyBounds;
 private IntRect currentBounds;
 private PrintRegion currentRegion;
 private bool expandColumns;
 /// <summary>
 /// Title rows and columns from Print_Titles. The counts stay zero when no titles are defined.
 /// </summary>
 private int titleFirstRow;
 private int titleRowCount;
 private int titleFirstColumn;
 private int titleColumnCount;
 /// <summary>
 /// The first cell of the page being measured or rendered. ResetPosition sets it and RenderBody
 /// advances it.
 /// </summary>
 private int currentRow;
 private int currentColumn;
 /// <summary>
 /// Heading sizes used when PrintHeadings is on. The body copies are zeroed when titles already
 /// carry the headings.
 /// </summary>
 private int rowHeadingWidth;
 private int columnHeadingHeight;
 private int bodyHeadingWidth;
 private int bodyHeadingHeight;
 /// <summary>
 /// A range of entire columns or entire rows is cut to the used range, so printing columns A:C
 /// stops at the last used row. Print_Titles may hold one entire-columns area and one entire-rows
 /// area. Any other area, a second area of the same kind, or an area that is both throws
 /// InvalidOperationException.
 /// </summary>
 internal RangePagePrinter(SpreadsheetGear.IRange range, PrintContext printContext, bool expandColumns) : base(range.Worksheet, range.Worksheet.WindowInfo, range.Worksheet.PageSetup, printContext) {
 SpreadsheetGear.IWorksheet sheet = range.Worksheet;
 int lastRow = range.Row + range.RowCount - 1;
 int lastColumn = range.Column + range.ColumnCount - 1;
 SpreadsheetGear.IRange usedRange = null;
 if (range.IsEntireColumns) {
 usedRange = ((Worksheet)sheet).GetUsedRangeInternal();
 lastRow = usedRange.Row + usedRange.RowCount - 1;
 }
 if (range.IsEntireRows) {
 if (usedRange == null) {
 usedRange = ((Worksheet)sheet).GetUsedRangeInternal();
 }
 lastColumn = usedRange.Column + usedRange.ColumnCount - 1;
 }
 views = new System.Collections.Generic.List<GridView>(4);
 SpreadsheetGear.IName printTitles;
 for (int i = 0; i < 4; i++) {
 GridView view = new GridView(base.GetWorksheetImpl(), this);
 views.Add(view);
 }
 printArea = new GridRect(range.Row, range.Column, lastRow, lastColumn);
 this.expandColumns = expandColumns;
 // When expanding columns, printing starts at the first row and column.
 if (expandColumns) {
 printArea.MinRow = 0;
 printArea.MinColumn = 0;
 }
 printTitles = sheet.Names["Print_Titles"];
 if (printTitles != null) {
 SpreadsheetGear.IRange titles = printTitles.RefersToRange;
 if (titles != null) {
 for (int i = 0; i < titles.AreaCount; i++) {
 SpreadsheetGear.IRange area = titles.GetArea(i);
 if (area.IsEntireColumns && titleColumnCount == 0) {
 if (!area.IsEntireRows) {
 titleFirstColumn = area.Column;
 titleColumnCount = area.ColumnCount;
 continue;
 }
 } else if (area.IsEntireRows && this.titleRowCount == 0) {
 this.titleFirstRow = area.Row;
 this.titleRowCount = area.RowCount;
 continue;
 }
 throw new System.InvalidOperationException(string.Format("Invalid print title: {0}.", (object)area.Address));
 }
 }
 }
 }
 internal PrintRegion GetCurrentRegion() {
 return this.currentRegion;
 }
 internal IntRect GetCurrentBounds() {
 return this.currentBounds;
 }
 /// <summary>
 /// Counts the pages. With FitToPages on, the whole layout is repeated as a binary search on zoom
 /// between 10 and 100, keeping the largest zoom whose page counts meet FitToPagesTall and
 /// FitToPagesWide. A zero limit places no bound on that axis. Example: starting at 100 with too
 /// many pages, zoom tries 54, then 76 if 54 fits.
 /// </summary>
 protected override void PaginateCore(RenderContext context) {
 RenderDevice metrics = context.GetDevice();
 SpreadsheetGear.IPageSetup setup = base.GetPageSetup();
 int maxZoom = 100;
 int minZoom = 10;
 bool printHeadings;
 int pagesDown, pagesAcross;
 while (true) {
 // Each pass restarts at the first cell and lays the page out again, because the zoom may have
 // changed.
 this.ResetPosition();
 base.LayoutPage(context);
 bodyBounds = base.printableBounds;
 printHeadings = setup.PrintHeadings;
 bool expanding, firstStripDone;
 // The row heading width is measured for the largest row number that will print.
 bodyHeadingWidth = rowHeadingWidth = printHeadings ? metrics.GetRowHeaderWidth(this.GetMaxRow()) : 0;
 bodyHeadingHeight = columnHeadingHeight = printHeadings ? metrics.GetDefaultRowHeight() : 0;
 // All title boxes start as the full body box and are carved down below.
 titleCornerBounds = titleRowsBounds = this.titleColumnsBounds = bodyBounds;
 if (this.titleRowCount != 0) {
 if (titleColumnCount != 0) {
 // With both title kinds, the corner is measured first. Its size fixes the title column width and
 // the title row height, and the body takes the lower-right remainder, starting one pixel inside
 // the corner's edges. The body drops its own headings because the titles carry them.
 this.MeasureRegion(context, PrintRegion.Corner, bodyBounds, rowHeadingWidth, columnHeadingHeight);
 int titleWidth = this.GetView().ViewRight() + rowHeadingWidth;
 int titleHeight = this.GetView().ViewBottom() + columnHeadingHeight;
 int remainingWidth = bodyBounds.GetWidth() - titleWidth;
 int remainingHeight = bodyBounds.GetHeight() - titleHeight;
 this.titleColumnsBounds.SetWidth(titleWidth);
 titleCornerBounds.SetWidth(titleWidth);
 titleRowsBounds.SetHeight(titleHeight);
 titleCornerBounds.SetHeight(titleHeight);
 bodyBounds.SetX(titleCornerBounds.GetRight() - 1);
 titleRowsBounds.SetX(bodyBounds.GetLeft());
 bodyBounds.SetWidth(remainingWidth);
 titleRowsBounds.SetWidth(remainingWidth);
 bodyBounds.SetY(titleCornerBounds.GetBottom() - 1);
 this.titleColumnsBounds.SetY(bodyBounds.GetTop());
 bodyBounds.SetHeight(remainingHeight);
 this.titleColumnsBounds.SetHeight(remainingHeight);
 bodyHeadingWidth = bodyHeadingHeight = 0;
 } else {
 this.MeasureRegion(context, PrintRegion.TitleRows, bodyBounds, rowHeadingWidth, columnHeadingHeight);
 titleRowsBounds.SetHeight(this.GetView().ViewBottom() + columnHeadingHeight);
 bodyBounds.SetY(titleRowsBounds.GetBottom() - 1);
 bodyBounds.SetHeight(bodyBounds.GetHeight() - titleRowsBounds.GetHeight());
 bodyHeadingHeight = 0;
 }
 } else if (titleColumnCount != 0) {
 this.MeasureRegion(context, PrintRegion.TitleColumns, bodyBounds, rowHeadingWidth, columnHeadingHeight);
 this.titleColumnsBounds.SetWidth(this.GetView().ViewRight() + rowHeadingWidth);
 bodyBounds.SetX(this.titleColumnsBounds.GetRight() - 1);
 bodyBounds.SetWidth(bodyBounds.GetWidth() - this.titleColumnsBounds.GetWidth());
 bodyHeadingWidth = 0;
 }
 // Throws when margins and titles leave no room for the body.
 if (bodyBounds.GetWidth() <= 0 || bodyBounds.GetHeight() <= 0) {
 throw new System.Exception("Page margins or titles are too large for paper.");
 }
 pagesDown = 1;
 pagesAcross = 1;
 expanding = this.expandColumns;
 firstStripDone = false;
 // Runs the page walk without drawing until it is cancelled or every strip is done. pagesDown is
 // counted over the first strip only. Each later strip is measured at its first row and adds one
 // to pagesAcross, and the total is their product.
 while (!base.IsCancellationRequested()) {
 IntRect pageBody = bodyBounds;
 int headingWidth = bodyHeadingWidth;
 int headingHeight = bodyHeadingHeight;
 // A page above the title rows does not repeat them. The body takes their space and uses the full
 // column heading height.
 if (currentRow < this.titleFirstRow) {
 headingHeight = columnHeadingHeight;
 pageBody.SetY(titleRowsBounds.GetTop());
 pageBody.SetHeight(pageBody.GetHeight() + titleRowsBounds.GetHeight());
 }
 if (currentColumn < titleFirstColumn) {
 headingWidth = rowHeadingWidth;
 pageBody.SetX(this.titleColumnsBounds.GetLeft());
 pageBody.SetWidth(pageBody.GetWidth() + this.titleColumnsBounds.GetWidth());
 }
 // While expanding, the first strip tries to take in more columns. As long as the area up to
 // MaxColumn still fits, MaxColumn grows by one and the rows restart. 16383 is the highest column
 // this allows.
 if (expanding && printArea.MaxColumn < 16383) {
 currentColumn = printArea.MaxColumn;
 if (this.RegionFits(context, PrintRegion.Body, pageBody, headingWidth, headingHeight)) {
 currentRow = printArea.MinRow;
 printArea.MaxColumn = currentColumn + 1;
 pagesDown = 1;
 continue;
 }
 } else {
 this.MeasureRegion(context, PrintRegion.Body, pageBody, headingWidth, headingHeight);
 }
 // The next page's first row comes from the view just measured.
 currentRow = this.GetView().GetNextRow();
 if (currentRow > printArea.MaxRow || firstStripDone) {
 expanding = false;
 bool countStrip = firstStripDone;
 if (!firstStripDone) {
 currentColumn = printArea.MinColumn;
 firstStripDone = true;
 } else {
 currentColumn = this.GetView().GetNextColumn();
 }
 currentRow = printArea.MinRow;
 if (currentColumn > printArea.MaxColumn) {
 break;
 }
 if (countStrip) {
 pagesAcross++;
 }
 } else {
 pagesDown++;
 }
 }
 // Without fit-to-pages a single pass is enough.
 if (!setup.FitToPages) {
 break;
 }
 if (pagesDown > setup.FitToPagesTall && setup.FitToPagesTall > 0 || pagesAcross > setup.FitToPagesWide && setup.FitToPagesWide > 0) {
 maxZoom = System.Math.Max(zoom - 1, minZoom);
 } else {
 minZoom = zoom;
 }
 if (minZoom == zoom && maxZoom == zoom) {
 break;
 }
 // When min and max are adjacent, max is taken, because the midpoint would repeat min and the
 // search would not advance.
 zoom = minZoom + 1 == maxZoom ? maxZoom : (minZoom + maxZoom) / 2;
 base.GetContext().InvalidateLayout();
 }
 // pageCount assumes every strip has as many pages down as the first strip.
 pageCount = pagesAcross * pagesDown;
 }
 /// <summary>
 /// Lays out the page at currentRow and currentColumn, draws it unless measureOnly is set, then
 /// advances by the page order. Returns whether any page remains. The position advances even when
 /// only measuring.
 /// </summary>
 protected override bool RenderBody(RenderContext context, bool measureOnly) {
 bool morePages = true;
 SpreadsheetGear.IPageSetup setup = base.GetPageSetup();
 context.GetDevice();
 IntRect rowTitles = titleRowsBounds;
 IntRect columnTitles = this.titleColumnsBounds;
 IntRect body = bodyBounds;
 int headingWidth = bodyHeadingWidth;
 int headingHeight = bodyHeadingHeight;
 int titleRows = this.titleRowCount;
 int titleColumns = titleColumnCount;
 // Pages above or left of the titles widen the body over the title space. Setting the title count
 // to zero stops those titles from being drawn on this page.
 if (currentRow < this.titleFirstRow) {
 headingHeight = columnHeadingHeight;
 body.SetY(rowTitles.GetTop());
 columnTitles.SetY(rowTitles.GetTop());
 body.SetHeight(body.GetHeight() + rowTitles.GetHeight());
 columnTitles.SetHeight(body.GetHeight());
 titleRows = 0;
 }
 if (currentColumn < titleFirstColumn) {
 headingWidth = rowHeadingWidth;
 body.SetX(this.titleColumnsBounds.GetLeft());
 rowTitles.SetX(this.titleColumnsBounds.GetLeft());
 body.SetWidth(body.GetWidth() + this.titleColumnsBounds.GetWidth());
 rowTitles.SetWidth(body.GetWidth());
 titleColumns = 0;
 }
 base.SetOffsetY(0);
 this.SetOffsetX(0);
 this.MeasureRegion(context, PrintRegion.Body, body, headingWidth, headingHeight);
 // Centering offsets come from the measured content. Example: a body 700 pixels wide with a
 // measured extent plus heading of 500 gives offsetX 100. Negative results clamp to 0.
 if (setup.CenterHorizontally | setup.CenterVertically) {
 if (setup.CenterHorizontally) {
 this.SetOffsetX(System.Math.Max((bodyBounds.GetWidth() - (this.GetView().RowScrollOffset() + headingWidth)) / 2, 0));
 }
 if (setup.CenterVertically) {
 base.SetOffsetY(System.Math.Max((bodyBounds.GetHeight() - (this.GetView().ColumnScrollOffset() + headingHeight)) / 2, 0));
 }
 }
 if (!measureOnly) {
 if (base.HasOffset()) {
 context.SetOffset(base.GetOffsetX(), base.GetOffsetY());
 }
 this.Paint(context);
 // Titles are drawn before the body, and the corner only when both title kinds exist.
 if (titleRows != 0) {
 if (titleColumns != 0) {
 this.RenderRegion(context, PrintRegion.Corner, titleCornerBounds, rowHeadingWidth, columnHeadingHeight);
 this.RenderRegion(context, PrintRegion.TitleRows, titleRowsBounds, 0, columnHeadingHeight);
 this.RenderRegion(context, PrintRegion.TitleColumns, this.titleColumnsBounds, rowHeadingWidth, 0);
 } else {
 this.RenderRegion(context, PrintRegion.TitleRows, rowTitles, rowHeadingWidth, columnHeadingHeight);
 }
 } else if (titleColumns != 0) {
 this.RenderRegion(context, PrintRegion.TitleColumns, columnTitles, rowHeadingWidth, columnHeadingHeight);
 }
 this.RenderRegion(context, PrintRegion.Body, body, headingWidth, headingHeight);
 // A black box is drawn from the corner's top-left to the view's content right and bottom edges.
 if (setup.PrintGridlines || setup.PrintHeadings) {
 RenderPen pen = context.CreatePen(SpreadsheetGear.Colors.Black, context.GetLineScale());
 context.DrawBox(pen, (int)(titleCornerBounds.GetLeft() + 0.5f), (int)(titleCornerBounds.GetTop() + 0.5f), this.GetView().ContentRight() - titleCornerBounds.GetLeft(), this.GetView().ContentBottom() - titleCornerBounds.GetTop());
 }
 if (base.HasOffset()) {
 context.SetOffset(-base.GetOffsetX(), -base.GetOffsetY());
 }
 }
 // DownThenOver steps down the rows and then moves to the next column strip. The other order steps
 // across the columns first. morePages turns false past the last strip.
 if (setup.Order == SpreadsheetGear.Order.DownThenOver) {
 currentRow = this.GetView().GetNextRow();
 if (currentRow > printArea.MaxRow) {
 currentRow = printArea.MinRow;
 currentColumn = this.GetView().GetNextColumn();
 if (currentColumn > printArea.MaxColumn) {
 morePages = false;
 }
 }
 } else {
 currentColumn = this.GetView().GetNextColumn();
 if (currentColumn > printArea.MaxColumn) {
 currentColumn = printArea.MinColumn;
 currentRow = this.GetView().GetNextRow();
 if (currentRow > printArea.MaxRow) {
 morePages = false;
 }
 }
 }
 return morePages;
 }
 /// <summary>
 /// Moves back to the first cell of the print area.
 /// </summary>
 protected override void ResetPosition() {
 currentRow = printArea.MinRow;
 currentColumn = printArea.MinColumn;
 }
 /// <summary>
 /// For the enum's default section value, the current region is cleared before the base records the
 /// section.
 /// </summary>
 protected override void EnterSection(RenderContext context, bool rendering, PrintSection section) {
 if (section == default(PrintSection)) {
 this.currentRegion = PrintRegion.None;
 }
 base.EnterSection(context, rendering, section);
 }
 protected override void LeaveSection(RenderContext context, bool rendering, PrintSection section) {
 if (section == default(PrintSection)) {
 this.currentRegion = PrintRegion.None;
 }
 base.LeaveSection(context, rendering, section);
 }
 private GridView GetCurrentView() {
 return views[(int)this.GetCurrentRegion()];
 }
 /// <summary>
 /// Includes the title rows, so the heading width fits the largest row number printed.
 /// </summary>
 private int GetMaxRow() {
 return System.Math.Max(printArea.MaxRow, this.titleFirstRow + this.titleRowCount - 1);
 }
 private SheetViewLayout GetView() {
 return this.GetCurrentView().GetLayout();
 }
 /// <summary>
 /// Makes the region current, gives its view an outer origin and a content origin shifted by the
 /// headings, and flags a full layout.
 /// </summary>
 private void PrepareRegion(PrintRegion region, IntRect bounds, int headingWidth, int headingHeight) {
 this.currentRegion = region;
 this.currentBounds = bounds;
 this.GetCurrentView().SetBounds(bounds.GetLeft(), bounds.GetTop(), bounds.GetLeft() + headingWidth, bounds.GetTop() + headingHeight, bounds.GetWidth() - headingWidth, bounds.GetHeight() - headingHeight);
 this.GetCurrentView().GetScroller().AddFlags(InvalidatedViewParts.Layout, ChangeFlags.All, (PendingParts)InvalidateFlags.All);
 }
 /// <summary>
 /// Updates the view's layout with rendering off, so later calls such as GetNextRow and ViewRight
 /// read fresh values.
 /// </summary>
 private void MeasureRegion(RenderContext context, PrintRegion region, IntRect bounds, int headingWidth, int headingHeight) {
 this.PrepareRegion(region, bounds, headingWidth, headingHeight);
 this.SetSurface(context, false);
 this.GetView().UpdateLayout(context.GetDevice());
 this.ResetSurface(context, false);
 }
 /// <summary>
 /// Asks the view whether its content fits its viewport, again with rendering off.
 /// </summary>
 private bool RegionFits(RenderContext context, PrintRegion region, IntRect bounds, int headingWidth, int headingHeight) {
 this.PrepareRegion(region, bounds, headingWidth, headingHeight);
 this.SetSurface(context, false);
 bool fits = this.GetCurrentView().FitsInViewport(context);
 this.ResetSurface(context, false);
 return fits;
 }
 /// <summary>
 /// Paints the view in region-local coordinates by offsetting to the region's top-left, then
 /// restores the offset and the surface.
 /// </summary>
 private void RenderRegion(RenderContext context, PrintRegion region, IntRect bounds, int headingWidth, int headingHeight) {
 this.PrepareRegion(region, bounds, headingWidth, headingHeight);
 this.SetSurface(context, true);
 context.SetOffset(bounds.GetLeft(), bounds.GetTop());
 this.GetCurrentView().Paint(context);
 context.SetOffset(-bounds.GetLeft(), -bounds.GetTop());
 this.ResetSurface(context, true);
 }
 /// <summary>
 /// Returns the device of the print context's render context.
 /// </summary>
 RenderDevice IWorksheetViewHost.Ớ() {
 return base.GetRenderContext().GetDevice();
 }
 void IWorksheetViewHost.ᾏ() {
 }
 /// <summary>
 /// Title regions start at the first title column. The body starts at currentColumn, but jumps past
 /// the title columns when currentColumn lies at or after their start. Example: titles in columns 1
 /// and 2 with currentColumn 1 give 3, and currentColumn 0 gives 0.
 /// </summary>
 int IWorksheetViewHost.GetLeftColumn() {
 switch (this.currentRegion) {
 case PrintRegion.Corner:
 case PrintRegion.TitleColumns:
 return titleFirstColumn;
 default:
 if (currentColumn >= titleFirstColumn) {
 return System.Math.Max(currentColumn, titleFirstColumn + titleColumnCount);
 }
 return currentColumn;
 }
 }
 void IWorksheetViewHost.SetLeftColumn(int column) {
 }
 /// <summary>
 /// The row counterpart of GetLeftColumn, built from the title rows and currentRow.
 /// </summary>
 int IWorksheetViewHost.GetTopRow() {
 switch (this.currentRegion) {
 case PrintRegion.Corner:
 case PrintRegion.TitleRows:
 return this.titleFirstRow;
 default:
 if (currentRow >= this.titleFirstRow) {
 return System.Math.Max(currentRow, this.titleFirstRow + this.titleRowCount);
 }
 return currentRow;
 }
 }
 void IWorksheetViewHost.SetTopRow(int row) {
 }
 /// <summary>
 /// Title regions end at their last title column. Unless fit-to-pages sets a page width, the body
 /// stops one column before the next vertical page break after currentColumn, capped at MaxColumn.
 /// Example: a next break of 10 gives 9.
 /// </summary>
 int IWorksheetViewHost.GetLastColumnLimit() {
 switch (this.currentRegion) {
 case PrintRegion.Corner:
 case PrintRegion.TitleColumns:
 return titleFirstColumn + titleColumnCount - 1;
 default:
 if (!base.GetPageSetup().FitToPages || base.GetPageSetup().FitToPagesWide == 0) {
 return System.Math.Min(((Worksheet)base.GetWorksheet()).GetVPageBreaks().GetNextBreak(currentColumn, 16384) - 1, printArea.MaxColumn);
 }
 return printArea.MaxColumn;
 }
 }
 /// <summary>
 /// The row counterpart, using horizontal page breaks and FitToPagesTall.
 /// </summary>
 int IWorksheetViewHost.GetLastRowLimit() {
 switch (this.currentRegion) {
 case PrintRegion.Corner:
 case PrintRegion.TitleRows:
 return this.titleFirstRow + this.titleRowCount - 1;
 default:
 if (!base.GetPageSetup().FitToPages || base.GetPageSetup().FitToPagesTall == 0) {
 return System.Math.Min(((Worksheet)base.GetWorksheet()).GetHPageBreaks().GetNextBreak(currentRow, 1048576) - 1, printArea.MaxRow);
 }
 return printArea.MaxRow;
 }
 }
 /// <summary>
 /// Title regions begin at the first title column, and any other region at the print area's first
 /// column.
 /// </summary>
 int IWorksheetViewHost.GetFirstColumnLimit() {
 switch (this.currentRegion) {
 case PrintRegion.Corner:
 case PrintRegion.TitleColumns:
 return titleFirstColumn;
 default:
 return printArea.MinColumn;
 }
 }
 /// <summary>
 /// Returns the row counterpart of GetFirstColumnLimit's values: the first title row for the corner
 /// and title rows, and the print area's first row otherwise.
 /// </summary>
 int IWorksheetViewHost.bmc() {
 switch (this.currentRegion) {
 case PrintRegion.Corner:
 case PrintRegion.TitleRows:
 return this.titleFirstRow;
 default:
 return printArea.MinRow;
 }
 }
 /// <summary>
 /// Always answers LastLineFit.WholeLinesOnly.
 /// </summary>
 LastLineFit IWorksheetViewHost.bmd() {
 return LastLineFit.WholeLinesOnly;
 }
 /// <summary>
 /// These members and the ones below return 0 or do nothing for a printed page.
 /// </summary>
 int IWorksheetViewHost.GetLeftColumn(bool frozen) {
 return 0;
 }
 int IWorksheetViewHost.GetTopRow(bool frozen) {
 return 0;
 }
 int IWorksheetViewHost.bmh() {
 return 0;
 }
 int IWorksheetViewHost.bmg() {
 return 0;
 }
 void IWorksheetViewHost.ᰆ() {
 }
 void IWorksheetViewHost.bmi() {
 }
 SpreadsheetGear.IWorksheet IWorksheetViewHost.bmj() {
 return base.GetWorksheet();
 }
 /// <summary>
 /// Gridlines use the window-text system color with index -1, and they are visible only when the
 /// page setup prints gridlines.
 /// </summary>
 void IWorksheetViewHost.GetGridlineSettings(out SpreadsheetGear.Color color, out int colorIndex, out bool visible) {
 color = SpreadsheetGear.SystemColors.WindowText;
 colorIndex = -1;
 visible = base.GetPageSetup().PrintGridlines;
 }
 }
 }
