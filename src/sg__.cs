/*
 * Draws and drives a row of worksheet tabs with four scroll buttons beside it. The abstract
 * control owns one tab strip, one button group and one extra element. Subclasses supply the
 * rectangle, the font size, the layout flags and invalidation. The strip keeps the index of the
 * first visible tab. When its layout flags ask, it rebuilds the tab elements left to right, or
 * backward from an anchor tab that must end up rightmost. Each tab element builds a slanted
 * outline, picks text and fill colors from its tab, and reports where the next tab starts. Button
 * presses scroll the strip, and painting must run the unselected pass, which also performs layout,
 * before the selected pass.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

/// <summary>
/// Base for a tab bar control. The constructor binds the view; subclasses decide hit geometry,
/// layout flags and repainting.
/// </summary>
internal abstract class sg_뿦 : sg_쬨.t {
    private readonly sg_뽗 view;
    private sg_뿦.z tabStrip;
    private sg_뿦.aa scrollButtons;
    private sg_쪤 element;

    internal abstract sg_쪃 Rect {
        get;
        set;
    }

    /// <summary>
    /// Point size passed to every tab's text layout.
    /// </summary>
    internal abstract double FontSizePoints {
        get;
    }

    /// <summary>
    /// Content-control mode sets the tab slant to 0 and changes how the scroll buttons are spaced.
    /// </summary>
    internal abstract bool IsContentControl {
        get;
    }

    /// <summary>
    /// Flags the strip reads and sets to decide when to make the active tab visible and when to
    /// rebuild its elements.
    /// </summary>
    protected abstract sg_뾎 LayoutDetail {
        get;
    }

    /// <summary>
    /// Tab elements forward their point hit tests here, passing the graphics object.
    /// </summary>
    internal abstract bool Hit(sg_뿦.u tab, sg_즽 g, int x, int y);
    internal abstract void InvalidateGUI(sg_뾃 flags);
    protected abstract void InvalidateGUI(sg_쪃 rect, sg_뾃 flags);

    protected sg_뿦(sg_뽗 view) {
        this.view = view;
        빥();
    }

    /// <summary>
    /// Replaces the strip, buttons and element with new instances, so calling it again discards any
    /// laid-out tabs and resets the first visible index to 0.
    /// </summary>
    protected void 빥() {
        tabStrip = new sg_뿦.z(this);
        scrollButtons = new sg_뿦.aa(this);
        element = new sg_쪤();
    }

    [SpecialName]
    internal sg_뽗 빚() {
        return view;
    }

    [SpecialName]
    internal sg_뿦.z 빏() {
        return tabStrip;
    }

    [SpecialName]
    internal sg_뿦.aa 비() {
        return scrollButtons;
    }

    [SpecialName]
    internal sg_쪤 븹() {
        return element;
    }

    /// <summary>
    /// One laid-out tab: it remembers which workbook tab it shows and holds a four-point outline
    /// that the layout method fills in.
    /// </summary>
    internal class u : sg_컥 {
        private readonly sg_뿦.u.v owner;
        private sg_쀇 tab;
        private sg_쩢[] outline;

        internal u(sg_뿦.u.v owner) {
            this.owner = owner;
            outline = new sg_쩢[4];
        }

        /// <summary>
        /// Advance to the next tab's left edge: two of the element's extents summed, less
        /// round(slant × 1.25). With a slant of 8 that takes off 10, pulling the next tab to the
        /// left.
        /// </summary>
        internal int 븹(sg_즽 g) {
            return ((sg_쪤)this).빏() + (int)뻿().비() - (int)Math.Round(비().븹(g) * 1.25);
        }

        [SpecialName]
        internal sg_쩢[] 빚() {
            return outline;
        }

        [SpecialName]
        internal sg_뿦 빏() {
            return 비().빥();
        }

        [SpecialName]
        internal sg_뿦.z 비() {
            return owner.비();
        }

        internal override sg_쥏 UIElementType {
            get {
                return sg_쥏.뻴;
            }
        }

        [SpecialName]
        internal sg_쀇 븹() {
            return tab;
        }

        internal bool 븹(sg_즽 g, int x, int y) {
            return 빏().Hit(this, g, x, y);
        }

        /// <summary>
        /// Lays out this element for one tab at (x, y) and returns the advance for the next tab.
        /// The tab, selection flag and text are set before measuring, because the width is the
        /// measured text plus one slant on each side.
        /// </summary>
        internal int 븹(sg_짞 context, sg_켑 metrics, sg_쀇 tab, string cultureName, double fontSizePoints, int x, int y, int height) {
            this.tab = tab;
            ((sg_쬨)this).비(tab.뽁());
            뺧(false);
            비(false);
            SpreadsheetGear.ITab sheetTab = tab.뺲();
            SpreadsheetGear.Color foregroundColor = SpreadsheetGear.SystemColors.WindowText;
            int slant, doubleSlant, width;
            // Only an unselected tab whose ColorIndex is not -2 gets contrast text; selected tabs
            // and other tabs keep the window text color.
            if (!((sg_쬨)this).비() && sheetTab.ColorIndex != -2) {
                SpreadsheetGear.Color color = sheetTab.Color;
                // A channel sum above 384 counts as light: (200, 200, 10) sums to 410 and gets
                // black text, while (100, 150, 120) sums to 370 and gets white.
                if (color.R + color.G + color.B > 384) {
                    foregroundColor = SpreadsheetGear.Colors.Black;
                }
                else {
                    foregroundColor = SpreadsheetGear.Colors.White;
                }
            }

            븹(cultureName, fontSizePoints, sg_죀.븹, foregroundColor);
            ((sg_쬒)this).븹(tab.뻞());
            // The slant comes from the strip: g.뺆(8) for a normal control and 0 for a content
            // control, which turns the outline into a plain rectangle.
            slant = 비().븹(context.뺧());
            doubleSlant = slant * 2;
            빏(context, metrics);
            width = (int)쁔() + doubleSlant;
            // The outline is a trapezoid wider at the top: top corners at x and x + width, bottom
            // corners pulled in by the slant. With x 0, slant 6, width 50 and height 20 the points
            // are (0,0), (6,20), (44,20), (50,0).
            outline[0].비(x);
            outline[0].븹(y);
            outline[1].비(x + slant);
            outline[1].븹(y + height);
            outline[2].비(x + width - slant);
            outline[2].븹(y + height);
            outline[3].비(x + width);
            outline[3].븹(y);
            // Bounds get a height one less than the given height, while the outline's bottom
            // points sit at the full height.
            빚(x, y, width, height - 1);
            return 븹(context.뺧());
        }

        /// <summary>
        /// Fill and border follow state: selected tabs use one fixed brush and pen. Unselected tabs
        /// use the tab color when ColorIndex is not -2, and a default brush otherwise.
        /// </summary>
        internal override void 비(sg_짞 context, sg_켑 metrics) {
            sg_졾 backgroundBrush;
            sg_쩗 borderPen;
            if (((sg_쬨)this).비()) {
                backgroundBrush = context.GetBrush(sg_줮.뻴);
                borderPen = context.GetPen(sg_줣.뺑);
            }
            else {
                SpreadsheetGear.ITab sheetTab = 븹().뺲();
                if (sheetTab.ColorIndex == -2) {
                    backgroundBrush = context.GetBrush(sg_줮.뻩);
                }
                else {
                    backgroundBrush = context.GetBrush(sheetTab.Color, false);
                }

                borderPen = context.GetPen(sg_줣.뺆);
            }

            base.Paint(context, backgroundBrush, borderPen);
            // The base class's second drawing step runs only when the context's 뺲() flag is set.
            if (context.뺲()) {
                base.비(context, metrics);
            }
        }

        /// <summary>
        /// Slides the whole tab horizontally by offset, moving every outline point and the
        /// element's x together so the shape and the bounds stay aligned.
        /// </summary>
        internal void 븹(int offset) {
            for (int index = 0; index < outline.Length; index++) {
                ref sg_쩢 point = ref outline[index];
                point.비(point.빏() + offset);
            }

            ((sg_쪤)this).비(((sg_쪤)this).비() + offset);
        }

        /// <summary>
        /// Ordered collection of tab elements for the strip. It also acts as the entry store behind
        /// the shared sg_켑 metrics object through the sg_컻 callbacks.
        /// </summary>
        internal class v : sg_쬨.w<sg_뿦.u>, sg_컻 {
            private readonly sg_뿦.z owner;
            private readonly sg_켑 metrics;
            private sg_싾<sg_컏> entries;

            internal v(sg_뿦.z owner) {
                this.owner = owner;
                metrics = new sg_켑();
                entries.빻();
            }

            [SpecialName]
            internal sg_뿦.z 비() {
                return owner;
            }

            [SpecialName]
            internal sg_켑 븹() {
                return metrics;
            }

            internal override sg_쬨 CreateUIElement() {
                return new sg_뿦.u(this);
            }

            internal bool 븹(int x, int y) {
                for (int index = 0; index < 뺲(); index++) {
                    if (this[index].븹(x, y)) {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Repositions the kept elements after a backward fit. It optionally drops the last
            /// element and runs the collection's 빚() step. It then moves each element so its x
            /// equals the running left, and adds that element's advance.
            /// </summary>
            internal void 븹(sg_즽 g, int left, bool removeLast) {
                if (removeLast) {
                    비(뺲() - 1);
                }

                빚();
                for (int index = 0; index < 뺲(); index++) {
                    sg_뿦.u tab = this[index];
                    // The offset is the target minus the current x, so 븹(int) puts the element
                    // exactly at left.
                    tab.븹(left - ((sg_쪤)tab).비());
                    left += tab.븹(g);
                }
            }

            /// <summary>
            /// Scans from the highest index down and returns the first element that reports a hit,
            /// or null when none does.
            /// </summary>
            internal sg_뿦.u 븹(sg_즽 g, int x, int y) {
                int index = 뺲();
                while (index-- > 0) {
                    sg_뿦.u tab = this[index];
                    if (tab.븹(g, x, y)) {
                        return tab;
                    }
                }

                return null;
            }

            /// <summary>
            /// Paints, from the last element to the first, only those whose selection flag equals
            /// selected. The strip calls this with false and then with true, so the selected tab is
            /// drawn over its neighbors.
            /// </summary>
            internal void 븹(sg_짞 context, bool selected) {
                int index = 뺲();
                while (index-- > 0) {
                    sg_뿦.u tab = this[index];
                    if (((sg_쬨)tab).비() == selected) {
                        tab.비(context, 븹());
                    }
                }
            }

            /// <summary>
            /// Resetting the count also empties the entry store and rebinds the metrics object to
            /// this collection.
            /// </summary>
            internal override void 빏(int count) {
                base.빏(count);
                entries.빰();
                metrics.비((sg_컻)this);
            }

            [SpecialName]
            bool sg_컻.뻓() {
                return false;
            }

            /// <summary>
            /// Appends the entry. In mode 0 it returns the new entry's position (count − 1); in any
            /// other mode it returns the caller's index unchanged.
            /// </summary>
            int sg_컻.뻓(ref sg_컏 entry, int index, int mode) {
                entries.빰(entry);
                if (mode != 0) {
                    return index;
                }

                return entries.뺜() - 1;
            }

            /// <summary>
            /// These readers return fields of the stored entry at index, a position handed out by
            /// the append callback above.
            /// </summary>
            void sg_컻.뻓(int index, out int value, out double size) {
                sg_컏[] array = entries.뺑();
                value = array[index].fih;
                size = array[index].fii;
            }

            void sg_컻.뻓(int index, out ushort value, out double size) {
                sg_컏[] array = entries.뺑();
                value = array[index].fij;
                size = array[index].fii;
            }

            void sg_컻.뻓(int index, out double size, out bool flag) {
                sg_컏[] array = entries.뺑();
                size = array[index].fii;
                flag = array[index].븹();
            }

            void sg_컻.뻓(int index, int value) {
            }

            int sg_컻.뻓(ref int start, ref int end, sg_컏[] items, int offset, int count, ref int position, int limit, int flags) {
                return -1;
            }
        }
    }

    /// <summary>
    /// Tab strip. It holds its bounds and the index of the first visible workbook tab. It also
    /// holds fitFromEnd, which makes the next rebuild lay tabs out backward from firstIndex so that
    /// tab ends up rightmost.
    /// </summary>
    internal class z {
        private readonly sg_뿦 owner;
        private readonly sg_뿦.u.v tabs;
        private sg_쪃 bounds;
        private bool fitFromEnd;
        private int firstIndex;

        internal z(sg_뿦 owner) {
            this.owner = owner;
            tabs = new sg_뿦.u.v(this);
            firstIndex = 0;
        }

        [SpecialName]
        internal bool 뺆() {
            return owner.IsContentControl;
        }

        [SpecialName]
        internal sg_쪃 빻() {
            return bounds;
        }

        /// <summary>
        /// A changed rectangle marks the layout for rebuild; an equal one leaves the flags alone.
        /// </summary>
        [SpecialName]
        internal void 븹(sg_쪃 rect) {
            if (sg_쪃.빏(bounds, rect)) {
                bounds = rect;
                빰().븹(sg_뾯.비);
            }
        }

        [SpecialName]
        internal sg_뾎 빰() {
            return owner.LayoutDetail;
        }

        internal int 븹(sg_즽 g) {
            if (!뺆()) {
                return g.뺆(8);
            }

            return 0;
        }

        [SpecialName]
        internal sg_뿦 빥() {
            return owner;
        }

        [SpecialName]
        internal int 빚() {
            return tabs.뺲();
        }

        internal void 빚(sg_짞 context) {
            tabs.비(context, sg_쥄.빚);
        }

        /// <summary>
        /// Returns the tab after the active one in the view's tab list, or null when the active tab
        /// is last.
        /// </summary>
        internal sg_쀇 빏() {
            sg_쀒 tabList = owner.빚().뽌();
            int index = tabList.뺑();
            if (index < tabList.뺆() - 1) {
                return tabList[index + 1];
            }

            return null;
        }

        /// <summary>
        /// Returns the tab before the active one, or null when the active tab is first.
        /// </summary>
        internal sg_쀇 비() {
            sg_쀒 tabList = owner.빚().뽌();
            int index = tabList.뺑();
            if (index > 0) {
                return tabList[index - 1];
            }

            return null;
        }

        /// <summary>
        /// The hit test is limited to the strip's bounds; inside them, the elements are asked using
        /// the view's graphics object.
        /// </summary>
        internal sg_뿦.u 빏(int x, int y) {
            if (빻().빏(x, y)) {
                sg_즽 g = owner.빚().뽭();
                return tabs.븹(g, x, y);
            }

            return null;
        }

        internal sg_뿦.u 븹(int index) {
            return tabs[index];
        }

        internal sg_쀇 비(int x, int y) {
            sg_뿦.u tab = 빏(x, y);
            if (tab == null) {
                return null;
            }

            return tab.븹();
        }

        /// <summary>
        /// Layout happens here, at the start of the unselected pass, so this must run before
        /// 비(context) paints the selected tab.
        /// </summary>
        internal void 빏(sg_짞 context) {
            븹(context);
            tabs.븹(context, false);
        }

        internal void 비(sg_짞 context) {
            tabs.븹(context, true);
        }

        /// <summary>
        /// Scrolls by one tab or to an end. Forward changes nothing once the last tab already fits,
        /// because index stays firstIndex and 비 returns false. Forward-to-end sets fitFromEnd so
        /// the last tab lands at the right edge. The result is clamped to [0, last]; backward from
        /// 0 stays at 0.
        /// </summary>
        internal bool 븹(bool forward, bool toEnd, sg_뾃 flags) {
            int first = 0;
            int last = owner.빚().뽌().뺆() - 1;
            int index = firstIndex;
            if (forward) {
                if (!븹()) {
                    if (toEnd) {
                        fitFromEnd = true;
                    }

                    index = toEnd ? last : firstIndex + 1;
                }
            }
            else {
                index = toEnd ? first : firstIndex - 1;
            }

            if (index < first) {
                index = first;
            }

            if (index > last) {
                index = last;
            }

            return 비(index, flags);
        }

        /// <summary>
        /// Activates the next tab, or returns sg_판.ggu when there is none.
        /// </summary>
        internal Task 비(sg_팅 args) {
            sg_쀇 next = 빏();
            if (next != null) {
                return next.븹(args, true);
            }

            return sg_판.ggu;
        }

        internal Task 븹(sg_팅 args) {
            sg_쀇 previous = 비();
            if (previous != null) {
                return previous.븹(args, true);
            }

            return sg_판.ggu;
        }

        /// <summary>
        /// Only a real change of firstIndex marks the layout for rebuild and invalidates the
        /// control. The return value tells callers whether anything scrolled.
        /// </summary>
        internal bool 비(int index, sg_뾃 flags) {
            if (firstIndex != index) {
                firstIndex = index;
                빰().븹(sg_뾯.비);
                owner.InvalidateGUI(flags);
                return true;
            }

            return false;
        }

        internal void 븹(SpreadsheetGear.ISheet sheet, sg_뾃 flags) {
            int index = owner.빚().뽌().븹(sheet);
            if (index >= 0) {
                븹(index, flags);
            }
        }

        /// <summary>
        /// Brings a tab into view. A tab before firstIndex becomes first; one at or past the last
        /// laid-out slot becomes the anchor of a backward fit. For example, with firstIndex 2 and 4
        /// elements, index 5 gives 5 − 2 + 1 = 4 ≥ 4, while index 3 gives 2 and nothing moves.
        /// </summary>
        internal void 븹(int index, sg_뾃 flags) {
            if (index < firstIndex) {
                비(index, flags);
                return;
            }

            if (index - firstIndex + 1 >= 빚()) {
                fitFromEnd = true;
                비(index, flags);
            }
        }

        /// <summary>
        /// True only for a point inside the bounds that also hits an element.
        /// </summary>
        internal bool 븹(int x, int y) {
            return 빻().빏(x, y) && tabs.븹(x, y);
        }

        [SpecialName]
        private bool 븹() {
            if (빚() != 0) {
                sg_뿦.u lastElement = tabs[빚() - 1];
                sg_쀒 tabList = owner.빚().뽌();
                if (ReferenceEquals(lastElement.븹(), tabList[tabList.뺆() - 1]) && ((sg_쪤)lastElement).비() + ((sg_쪤)lastElement).빏() <= bounds.뺑() + bounds.빻()) {
                    return true;
                }
            }

            return false;
        }

        private void 븹(sg_짞 context) {
            // Flag 빰 asks that the active tab be made visible and can set the rebuild flag. Flag 빻
            // then rebuilds the elements.
            if (빰().빻() | 빰().빰()) {
                sg_뽗 view = owner.빚();
                sg_쀒 tabList = view.뽌();
                if (빰().빰()) {
                    int activeIndex = tabList.뺑();
                    if (activeIndex < firstIndex) {
                        firstIndex = activeIndex;
                        빰().븹(sg_뾯.비);
                    }
                    else if (activeIndex - firstIndex + 1 >= 빚()) {
                        if (!븹()) {
                            firstIndex = activeIndex;
                            fitFromEnd = true;
                            빰().븹(sg_뾯.비);
                        }
                    }
                    else if (빚() > 1 && activeIndex - firstIndex + 2 == 빚() && ((sg_쪤)tabs[빚() - 2]).빥() + 븹(context.뺧()) > bounds.빚()) {
                        firstIndex = activeIndex;
                        fitFromEnd = true;
                        빰().븹(sg_뾯.비);
                    }

                    빰().비(sg_뾯.빏);
                }

                if (빰().빻()) {
                    tabs.빏(0);
                    sg_켑 metrics = tabs.븹();
                    // Clamped because tabs may have been removed; with no tabs firstIndex becomes
                    // −1 and no elements are built.
                    firstIndex = Math.Min(firstIndex, tabList.뺆() - 1);
                    if (firstIndex >= 0) {
                        int top = bounds.뺆();
                        int height = bounds.빰();
                        int usedWidth = 0;
                        string cultureName = sg_쥚.븹((SpreadsheetGear.IWorkbookSet)view.뺜());
                        double fontSizePoints = 빥().FontSizePoints;
                        // Normal mode builds firstIndex, firstIndex+1, … until the used width
                        // reaches the strip width. In fit-from-end mode, index stays at firstIndex
                        // while firstIndex drops after each tab, so tabs are built right to left
                        // from the anchor.
                        for (int i = 0; i + firstIndex < tabList.뺆(); i++) {
                            int index = firstIndex;
                            if (!fitFromEnd) {
                                index += i;
                            }

                            sg_쀇 tab = tabList[index];
                            sg_뿦.u tabElement = tabs.빻();
                            int left = bounds.뺑() + usedWidth;
                            int tabWidth = tabElement.븹(context, metrics, tab, cultureName, fontSizePoints, left, top, height);
                            usedWidth += tabWidth;
                            if (fitFromEnd) {
                                int margin = 븹(context.뺧()) * 2;
                                // A backward fit stops when it passes the first tab or when the
                                // width plus a margin of two slants overflows. firstIndex++ undoes
                                // the decrement that produced no tab.
                                if (--firstIndex < 0 || usedWidth + margin > bounds.빻()) {
                                    firstIndex++;
                                    bool removeLast = false;
                                    // An overflowing tab is removed, and firstIndex and i step
                                    // back so the loop continues in normal mode right of the
                                    // anchor. With 10 tabs and anchor 5, tabs 5, 4 and 3 are built
                                    // and 3 overflows. firstIndex ends at 4, i becomes 2, and the
                                    // next index is 4 + 2 = 6.
                                    if (usedWidth + margin >= bounds.빻() && 빚() > 1) {
                                        removeLast = true;
                                        firstIndex++;
                                        i--;
                                        usedWidth -= tabWidth;
                                    }

                                    // Elements were placed in build order, so they are
                                    // repositioned from the strip's left edge before normal layout
                                    // resumes.
                                    tabs.븹(context.뺧(), bounds.뺑(), removeLast);
                                    fitFromEnd = false;
                                }
                            }
                            else if (usedWidth >= bounds.빻()) {
                                // The clipped last tab is kept; the loop stops after it.
                                break;
                            }
                        }
                    }

                    ((sg_쬨.w<sg_뿦.u>)tabs).븹(context, sg_쥄.비);
                    빰().비(sg_뾯.비);
                }
            }
        }
    }

    /// <summary>
    /// Four scroll buttons in fixed order: back to the start, back one, forward one, forward to the
    /// end, as the direction checks in ab work out.
    /// </summary>
    internal class aa {
        private readonly sg_뿦 owner;
        private sg_뿦.ab[] buttons;

        internal aa(sg_뿦 owner) {
            this.owner = owner;
            buttons = new sg_뿦.ab[4];
            for (int i = 0; i < 빚(); i++) {
                sg_줂 direction;
                // Index 0 takes the default direction. With ab's checks, buttons 0 and 3 jump to
                // an end, and buttons 2 and 3 move forward.
                switch (i) {
                    case 1:
                        direction = sg_줂.빚;
                        break;
                    case 2:
                        direction = sg_줂.빏;
                        break;
                    case 3:
                        direction = sg_줂.비;
                        break;
                    default:
                        direction = sg_줂.븹;
                        break;
                }

                buttons[i] = new sg_뿦.ab(this, direction);
            }
        }

        [SpecialName]
        internal int 빚() {
            return buttons.Length;
        }

        [SpecialName]
        internal bool 빏() {
            return 비().IsContentControl;
        }

        [SpecialName]
        internal sg_뿦 비() {
            return owner;
        }

        internal bool 빏(int x, int y) {
            for (int i = 0; i < 빚(); i++) {
                if (((sg_쪤)buttons[i]).븹(x, y)) {
                    return true;
                }
            }

            return false;
        }

        internal void 비(sg_짞 context) {
            for (int i = 0; i < 빚(); i++) {
                buttons[i].븹(context);
            }
        }

        internal void 븹(sg_짞 context) {
            for (int i = 0; i < 빚(); i++) {
                buttons[i].Paint(context);
            }
        }

        /// <summary>
        /// Press handling stops at the first button that takes the press.
        /// </summary>
        internal bool 비(int x, int y) {
            for (int i = 0; i < 빚(); i++) {
                if (buttons[i].븹(x, y)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hover update: every button recomputes its hover state from the point.
        /// </summary>
        internal void 븹(int x, int y) {
            for (int i = 0; i < 빚(); i++) {
                buttons[i].비(x, y);
            }
        }

        /// <summary>
        /// Clears the hover flag on every button.
        /// </summary>
        internal void 븹() {
            for (int i = 0; i < 빚(); i++) {
                buttons[i].븹(false);
            }
        }

        /// <summary>
        /// Lays the buttons side by side and returns the x just past the last one, including
        /// spacing. Content controls start at (x, y) with a gap of 1; others start one pixel in
        /// with no gap. With x 0 and width 16 that gives 0, 17, 34, 51 (returning 68), or 1, 17,
        /// 33, 49 (returning 65).
        /// </summary>
        internal int 븹(int x, int y, int width, int height) {
            int left = x;
            int top = y;
            int spacing = 1;
            if (!빏()) {
                left++;
                top++;
                spacing = 0;
            }

            for (int i = 0; i < 빚(); i++) {
                buttons[i].빚(left, top, width, height);
                left += width + spacing;
            }

            return left;
        }
    }

    /// <summary>
    /// One scroll button: it holds its direction, a three-point arrow, and an end bar used by the
    /// jump-to-end buttons.
    /// </summary>
    internal class ab : sg_쪤 {
        private readonly sg_뿦.aa owner;
        private readonly sg_줂 direction;
        private readonly sg_쩢[] arrow;
        private sg_쪯 endLine;

        internal ab(sg_뿦.aa owner, sg_줂 direction) {
            this.owner = owner;
            arrow = new sg_쩢[3];
            this.direction = direction;
        }

        [SpecialName]
        internal bool 빚() {
            // True for the jump-to-end buttons (the default direction or sg_줂.비).
            return direction == default(sg_줂) || direction == sg_줂.비;
        }

        [SpecialName]
        internal bool 빏() {
            // True for the forward buttons.
            return direction == sg_줂.빏 || direction == sg_줂.비;
        }

        [SpecialName]
        internal sg_쩢[] 비() {
            return arrow;
        }

        [SpecialName]
        internal sg_쪯 븹() {
            return endLine;
        }

        internal override sg_쥏 UIElementType {
            get {
                return sg_쥏.뻿;
            }
        }

        /// <summary>
        /// Hover: sets the state flag to whether the point lies inside the button.
        /// </summary>
        internal bool 비(int x, int y) {
            return 븹(base.븹(x, y));
        }

        internal void 븹(sg_짞 context) {
            RemoveUIElements(context, sg_쥄.빚);
        }

        /// <summary>
        /// Changing the flag also clears the pressed flag and invalidates only this button. It
        /// returns false when the flag already had that value.
        /// </summary>
        internal bool 븹(bool value) {
            if (((sg_쬨)this).비() != value) {
                ((sg_쬨)this).비(value);
                ((sg_쬨)this).빏(false);
                owner.비().InvalidateGUI(빰(), sg_뾃.비 | sg_뾃.빏);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Press: scrolls the strip in this button's direction. If firstIndex changed, the whole
        /// control is repainted; otherwise only this button is, when it newly turns pressed. A miss
        /// returns false and changes nothing.
        /// </summary>
        internal bool 븹(int x, int y) {
            if (base.븹(x, y)) {
                sg_쪃 invalidRect = sg_쪃.emz;
                sg_뿦 control = owner.비();
                if (control.빏().븹(빏(), 빚(), sg_뾃.븹)) {
                    invalidRect = control.Rect;
                }

                if (!((sg_쬨)this).빏()) {
                    ((sg_쬨)this).빏(true);
                    if (invalidRect.븹()) {
                        invalidRect = 빰();
                    }
                }

                if (!invalidRect.븹()) {
                    control.InvalidateGUI(invalidRect, sg_뾃.비 | sg_뾃.빏);
                }

                return true;
            }

            return false;
        }

        internal override void 빚(int x, int y, int width, int height) {
            base.빚(x, y, width, height);
            // The arrow's half-height is a quarter of the width, at least 2. Width 16 gives size 4
            // and inset 6, so the tip is at x+6, the base at x+10, and the base spans middle−4 to
            // middle+4.
            int size = Math.Max(2, width * 25 / 100);
            int inset = (width - size) / 2;
            int tipX = x + inset;
            int baseX = tipX + size;
            int middleY = y + height / 2;
            int topY = middleY - size;
            int bottomY = middleY + size;
            // Arrows point left by default; forward buttons swap tip and base so they point right.
            if (빏()) {
                int swap = tipX;
                tipX = baseX;
                baseX = swap;
            }

            arrow[0].비(tipX);
            arrow[0].븹(middleY);
            arrow[1].비(baseX);
            arrow[1].븹(topY);
            arrow[2].비(baseX);
            arrow[2].븹(bottomY);
            if (빚()) {
                // The end bar sits just outside the tip, one pixel right of it for forward and two
                // left for backward. It is one pixel shorter than the base at each end.
                int lineX = 빏() ? tipX + 1 : tipX - 2;
                endLine.븹(lineX, topY + 1, lineX, bottomY - 1);
            }
        }
    }
}
