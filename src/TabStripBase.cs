/*
 * Lays out, paints and scrolls a workbook's row of sheet tabs and its four scroll buttons.
 * TabStripBase owns a SheetNavigator, which builds SheetTab objects into a SheetTabList, and a
 * ScrollButtonSet of ScrollButton objects. The concrete subclass supplies the strip bounds, font
 * size, flat style, tab hit testing, invalidation and the RefreshState they all share. Navigator
 * changes only mark layout in that RefreshState; the next DrawTabs call rebuilds the tabs from the
 * first visible index, filling either forward or, when a chosen sheet must end at the right edge,
 * backward and then reordered. Scroll buttons call into the navigator and then ask the strip to
 * repaint.
 */
using System;
using System.Threading.Tasks;

internal abstract class TabStripBase : UIElement.Appearance
{
    private readonly WorkbookHost _host;
    private SheetNavigator _navigator;
    private ScrollButtonSet _scrollButtons;
    private LayoutElement _area;

    /// <summary>
    /// Outer rectangle of the whole strip; a scroll button invalidates all of it when a click
    /// actually changes the first visible tab.
    /// </summary>
    internal abstract Rect StripBounds { get; set; }
    internal abstract double FontSize { get; }
    internal abstract bool UseFlatStyle { get; }

    /// <summary>
    /// Shared refresh flags: SheetNavigator sets layout here when its bounds or first index change,
    /// and clears the layout and active-sheet reasons after rebuilding the tabs.
    /// </summary>
    protected abstract RefreshState Refresh { get; }
    /// <summary>
    /// Shape test used by SheetTab.HitTest, so the subclass decides which points fall inside a
    /// tab's outline.
    /// </summary>
    internal abstract bool IsTabHit(SheetTab tab, DpiScaler scaler, int x, int y);
    /// <summary>
    /// Called by SheetNavigator.SetFirstIndex only when the first visible index really changed,
    /// after layout has been marked.
    /// </summary>
    internal abstract void OnFirstIndexChanged(UpdateFlags flags);
    /// <summary>
    /// Used by the scroll buttons to repaint either their own bounds or the whole strip.
    /// </summary>
    protected abstract void Invalidate(Rect bounds, UpdateFlags flags);

    protected TabStripBase(WorkbookHost host)
    {
        _host = host;
        Init();
    }

    /// <summary>
    /// Creates the navigator, the scroll buttons and the area, each bound back to this strip;
    /// calling it again replaces all three, dropping any tabs laid out so far.
    /// </summary>
    protected void Init()
    {
        _navigator = new SheetNavigator(this);
        _scrollButtons = new ScrollButtonSet(this);
        _area = new LayoutElement();
    }

    internal WorkbookHost Host
    {
        get { return _host; }
    }

    internal SheetNavigator Navigator
    {
        get { return _navigator; }
    }

    internal ScrollButtonSet ScrollButtons
    {
        get { return _scrollButtons; }
    }

    internal LayoutElement Area
    {
        get { return _area; }
    }

    /// <summary>
    /// One laid-out tab. Layout fills it from a SheetView and records its outline, Offset slides it
    /// sideways, and Draw paints the outline and then the text.
    /// </summary>
    internal class SheetTab : TabElement
    {
        private readonly SheetTabList _owner;
        private SheetView _sheetView;
        /// <summary>
        /// Four corners of the tab shape, written by Layout and shifted by Offset; the array is
        /// created once and reused on every layout.
        /// </summary>
        private IntPoint[] _outline;

        internal SheetTab(SheetTabList owner)
        {
            _owner = owner;
            _outline = new IntPoint[4];
        }

        /// <summary>
        /// Horizontal step from this tab's left edge to the next tab's left edge, which is shorter
        /// than the width so neighbours overlap: with width 60, overhang 0 and margin 8, the step
        /// is 60 - round(10) = 50.
        /// </summary>
        internal int GetAdvance(DpiScaler scaler)
        {
            return Width + (int)GetTextMetrics().Overhang - (int)Math.Round(Navigator.GetMargin(scaler) * 1.25);
        }

        internal IntPoint[] Outline
        {
            get { return _outline; }
        }

        internal TabStripBase Strip
        {
            get { return Navigator.Strip; }
        }

        internal SheetNavigator Navigator
        {
            get { return _owner.Navigator; }
        }

        internal override ElementKind Kind
        {
            get { return ElementKind.SheetTab; }
        }

        internal SheetView SheetView
        {
            get { return _sheetView; }
        }

        internal bool HitTest(DpiScaler scaler, int x, int y)
        {
            return Strip.IsTabHit(this, scaler, x, y);
        }

        /// <summary>
        /// Matches by sheet index rather than by object, so any ISheet with the same index counts
        /// as this tab's sheet.
        /// </summary>
        internal bool Represents(SpreadsheetGear.ISheet sheet)
        {
            return SheetView.Sheet.Index == sheet.Index;
        }

        /// <summary>
        /// Binds the tab to a sheet view, sets its text and colour, measures it, builds its outline
        /// at (x, y), and returns the advance the caller adds to find the next tab's x.
        /// </summary>
        internal int Layout(RenderContext context, GlyphLayout layout, SheetView view, string fontName, double fontSize, int x, int y, int height)
        {
            _sheetView = view;
            SetHighlighted(view.IsSelected);
            SetWrapText(false);
            SetShrinkToFit(false);

            SpreadsheetGear.ITab tab = view.Tab;
            SpreadsheetGear.Color textColor = SpreadsheetGear.SystemColors.WindowText;
            // Only an unselected tab whose ColorIndex is not -2 gets contrasting text; selected
            // tabs and other tabs keep the system window-text colour.
            if (!IsHighlighted && tab.ColorIndex != -2)
            {
                SpreadsheetGear.Color tabColor = tab.Color;
                // Picks dark text on light tab colours: R=G=B=200 sums to 600 and gives black,
                // while R=G=B=128 sums to exactly 384 and gives white.
                if (tabColor.R + tabColor.G + tabColor.B > 384)
                {
                    textColor = SpreadsheetGear.Colors.Black;
                }
                else
                {
                    textColor = SpreadsheetGear.Colors.White;
                }
            }

            SetFont(fontName, fontSize, TextStyle.Regular, textColor);
            SetText(view.Name);

            // The margin is 0 in flat style, so the tab then has no slanted sides.
            int inset = Navigator.GetMargin(context.GetScaler());
            int doubleInset = inset * 2;
            Measure(context, layout);
            // Width is the measured text extent from TopSpread plus one margin on each side, read
            // after Measure has run on this layout.
            int width = (int)TopSpread() + doubleInset;

            // Builds a trapezoid that is wide at the top and narrow at the bottom: with x=0, y=0,
            // margin 8, width 60 and height 20 the points are (0,0), (8,20), (52,20), (60,0).
            _outline[0].SetX(x);
            _outline[0].SetY(y);
            _outline[1].SetX(x + inset);
            _outline[1].SetY(y + height);
            _outline[2].SetX(x + width - inset);
            _outline[2].SetY(y + height);
            _outline[3].SetX(x + width);
            _outline[3].SetY(y);

            // The element bounds are one pixel shorter than the outline's height.
            SetBounds(x, y, width, height - 1);
            return GetAdvance(context.GetScaler());
        }

        internal override void Draw(RenderContext context, GlyphLayout layout)
        {
            더 brush;
            퉰 pen;
            // A selected tab uses the system selected-tab brush and pen; any other tab uses its
            // own colour when ColorIndex is not -2, otherwise the plain system tab brush.
            if (IsHighlighted)
            {
                brush = context.GetSystemBrush(BrushKind.SelectedTab);
                pen = context.GetSystemPen(PenKind.SelectedTabBorder);
            }
            else
            {
                SpreadsheetGear.ITab tab = SheetView.Tab;
                if (tab.ColorIndex == -2)
                {
                    brush = context.GetSystemBrush(BrushKind.Tab);
                }
                else
                {
                    brush = context.GetBrush(tab.Color, false);
                }
                pen = context.GetSystemPen(PenKind.TabBorder);
            }

            // The shape is filled first so the text drawn by the base class lands on top of it.
            base.FillOutline(context, brush, pen);
            if (context.ShouldRenderText())
            {
                base.Draw(context, layout);
            }
        }

        /// <summary>
        /// Moves the outline and the left edge by the same amount so they stay together;
        /// ArrangeFrom uses this to reposition tabs without laying them out again.
        /// </summary>
        internal void Offset(int delta)
        {
            for (int i = 0; i < _outline.Length; i++)
            {
                ref IntPoint point = ref _outline[i];
                point.SetX(point.X + delta);
            }
            SetLeft(Left + delta);
        }

        /// <summary>
        /// Ordered list of the tabs currently laid out. It also serves as the glyph source for the
        /// one shared text layout, collecting glyphs from every tab's text.
        /// </summary>
        internal class SheetTabList : UIElement.UIList<SheetTab>, IGlyphSource
        {
            private readonly SheetNavigator _navigator;
            private readonly GlyphLayout _textLayout;
            private ValueList<Glyph> _glyphs;

            internal SheetTabList(SheetNavigator navigator)
            {
                _navigator = navigator;
                _textLayout = new GlyphLayout();
                _glyphs.Initialize();
            }

            internal SheetNavigator Navigator
            {
                get { return _navigator; }
            }

            internal GlyphLayout TextLayout
            {
                get { return _textLayout; }
            }

            internal override UIElement CreateUIElement()
            {
                return new SheetTab(this);
            }

            internal bool ContainsPoint(int x, int y)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Contains(x, y))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Finishes a backward fill, in which tabs were added from the target sheet toward
            /// earlier sheets. It can drop the last-added (earliest) tab, reverses the list so
            /// sheets run in ascending order, and repacks the tabs from left by their advances.
            /// </summary>
            internal void ArrangeFrom(DpiScaler scaler, int left, bool dropLast)
            {
                if (dropLast)
                {
                    SetCount(Count - 1);
                }

                // Before this the list runs from later sheets to earlier ones, for example sheets
                // 5, 4, 3; after it the order is 3, 4, 5, matching left-to-right placement.
                Reverse();
                for (int i = 0; i < Count; i++)
                {
                    SheetTab tab = this[i];
                    tab.Offset(left - tab.Left);
                    left += tab.GetAdvance(scaler);
                }
            }

            /// <summary>
            /// Scans from the last tab to the first and returns the first tab whose shape contains
            /// the point, or null.
            /// </summary>
            internal SheetTab HitTest(DpiScaler scaler, int x, int y)
            {
                int count = Count;
                while (count-- > 0)
                {
                    SheetTab tab = this[count];
                    if (tab.HitTest(scaler, x, y))
                    {
                        return tab;
                    }
                }

                return null;
            }

            /// <summary>
            /// Scans from the end and returns the tab for the sheet with the same index, or null
            /// when that sheet has no laid-out tab.
            /// </summary>
            internal SheetTab Find(SpreadsheetGear.ISheet sheet)
            {
                int count = Count;
                while (count-- > 0)
                {
                    SheetTab tab = this[count];
                    if (tab.Represents(sheet))
                    {
                        return tab;
                    }
                }

                return null;
            }

            /// <summary>
            /// Paints only the tabs whose highlight state matches, from last to first, so
            /// unselected and selected tabs can be painted in separate passes.
            /// </summary>
            internal void Draw(RenderContext context, bool highlighted)
            {
                int count = Count;
                while (count-- > 0)
                {
                    SheetTab tab = this[count];
                    if (tab.IsHighlighted == highlighted)
                    {
                        tab.Draw(context, TextLayout);
                    }
                }
            }

            /// <summary>
            /// Clearing the glyphs together with the list and pointing the shared layout back at
            /// this list keeps glyph indexes from the previous layout out of the new one.
            /// </summary>
            internal override void Reset(int capacity)
            {
                base.Reset(capacity);
                _glyphs.Clear();
                _textLayout.SetSource(this);
            }

            bool IGlyphSource.IsRightToLeft
            {
                get { return false; }
            }

            /// <summary>
            /// Appends the glyph and returns the given cluster when any flag is set, otherwise the
            /// new glyph's index in the store.
            /// </summary>
            int IGlyphSource.AddGlyph(ref Glyph glyph, int cluster, int flags)
            {
                _glyphs.Add(glyph);
                if (flags != 0)
                {
                    return cluster;
                }

                return _glyphs.Count - 1;
            }

            void IGlyphSource.GetGlyph(int index, out Glyph glyph)
            {
                glyph = _glyphs.Get(index);
            }

            /// <summary>
            /// Reads straight from the backing array, so the index must be one returned by AddGlyph
            /// since the last Reset.
            /// </summary>
            void IGlyphSource.GetMetrics(int index, out int codePoint, out double value)
            {
                Glyph[] items = _glyphs.GetItems();
                codePoint = items[index].CodePoint;
                value = items[index].NumericValue;
            }

            void IGlyphSource.GetCharMetrics(int index, out ushort charValue, out double value)
            {
                Glyph[] items = _glyphs.GetItems();
                charValue = items[index].CharValue;
                value = items[index].NumericValue;
            }

            void IGlyphSource.GetAdvance(int index, out double value, out bool isValid)
            {
                Glyph[] items = _glyphs.GetItems();
                value = items[index].NumericValue;
                isValid = items[index].IsValid();
            }

            void IGlyphSource.SetFlags(int index, int flags)
            {
            }

            int IGlyphSource.BreakLine(ref int start, ref int end, Glyph[] glyphs, int first, int count, ref int width, int maxWidth, int flags)
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Decides which sheets get tabs. It keeps the first visible sheet index and, on demand,
    /// rebuilds the tab list to fill its bounds from that index, either forward or backward so that
    /// a chosen sheet ends at the right edge.
    /// </summary>
    internal class SheetNavigator
    {
        private readonly TabStripBase _strip;
        private readonly SheetTab.SheetTabList _tabs;
        private Rect _bounds;
        /// <summary>
        /// When set, the next layout starts at the first index and walks toward earlier sheets
        /// until the width is used, then continues forward; Layout clears it once that backward
        /// pass stops.
        /// </summary>
        private bool _fillBackward;
        /// <summary>
        /// Index in the workbook's sheet list of the leftmost tab; Layout clamps it to the last
        /// sheet and moves it during backward fills.
        /// </summary>
        private int _firstIndex;

        internal SheetNavigator(TabStripBase strip)
        {
            _strip = strip;
            _tabs = new SheetTab.SheetTabList(this);
            _firstIndex = 0;
        }

        internal bool IsFlat
        {
            get { return _strip.UseFlatStyle; }
        }

        internal Rect Bounds
        {
            get { return _bounds; }
            set
            {
                // Layout is only marked when the rectangle really changes, so setting the same
                // bounds again does not trigger a rebuild.
                if (Rect.AreDifferent(_bounds, value))
                {
                    _bounds = value;
                    Refresh.Invalidate(RefreshReason.Layout);
                }
            }
        }

        internal RefreshState Refresh
        {
            get { return _strip.Refresh; }
        }

        /// <summary>
        /// After a layout this is the tab for FirstIndex, because tabs are kept in ascending sheet
        /// order.
        /// </summary>
        internal SheetTab FirstTab
        {
            get { return _tabs[0]; }
        }

        internal int FirstIndex
        {
            get { return _firstIndex; }
        }

        /// <summary>
        /// Scaled margin of 8 for slanted tabs, and 0 in flat style; it sets the tab slant, the tab
        /// overlap and the room kept free during a backward fill.
        /// </summary>
        internal int GetMargin(DpiScaler scaler)
        {
            if (!IsFlat)
            {
                return scaler.Scale(8);
            }

            return 0;
        }

        internal TabStripBase Strip
        {
            get { return _strip; }
        }

        internal int VisibleCount
        {
            get { return _tabs.Count; }
        }

        internal void Clear(RenderContext context)
        {
            _tabs.Clear(context, ReleaseMode.All);
        }

        /// <summary>
        /// Returns the sheet after the active one, or null when the active sheet is the last one.
        /// </summary>
        internal SheetView NextSheet()
        {
            SheetViewCollection sheets = _strip.Host.Sheets;
            int active = sheets.ActiveIndex;
            if (active < sheets.Count - 1)
            {
                return sheets.GetSheet(active + 1);
            }

            return null;
        }

        /// <summary>
        /// Returns the sheet before the active one, or null when the active sheet is the first one.
        /// </summary>
        internal SheetView PreviousSheet()
        {
            SheetViewCollection sheets = _strip.Host.Sheets;
            int active = sheets.ActiveIndex;
            if (active > 0)
            {
                return sheets.GetSheet(active - 1);
            }

            return null;
        }

        /// <summary>
        /// Checks the navigator bounds first, so points outside them never reach the per-tab shape
        /// test.
        /// </summary>
        internal SheetTab TabAt(int x, int y)
        {
            if (Bounds.Contains(x, y))
            {
                DpiScaler scaler = _strip.Host.GetScaler();
                return _tabs.HitTest(scaler, x, y);
            }

            return null;
        }

        internal SheetTab GetTab(int index)
        {
            return _tabs[index];
        }

        internal SheetView SheetAt(int x, int y)
        {
            SheetTab tab = TabAt(x, y);
            if (tab == null)
            {
                return null;
            }

            return tab.SheetView;
        }

        /// <summary>
        /// Brings the tab list up to date before painting the unselected tabs; selected tabs are
        /// left to DrawActiveTab, so the caller can paint them in a later pass.
        /// </summary>
        internal void DrawTabs(RenderContext context)
        {
            Layout(context);
            _tabs.Draw(context, false);
        }

        internal void DrawActiveTab(RenderContext context)
        {
            _tabs.Draw(context, true);
        }

        /// <summary>
        /// Works out a new first index for a scroll-button click and applies it through
        /// SetFirstIndex. It returns true only if the index changed.
        /// </summary>
        internal bool Scroll(bool forward, bool toEnd, UpdateFlags flags)
        {
            int first = 0;
            int last = _strip.Host.Sheets.Count - 1;
            int target = _firstIndex;
            if (forward)
            {
                // Scrolling forward does nothing once the last sheet's tab already fits, so the
                // strip cannot scroll past its end.
                if (!LastTabFits)
                {
                    if (toEnd)
                    {
                        // Scrolling to the end fills backward from the last sheet, so the last tab
                        // sits at the right edge and earlier tabs fill the space to its left.
                        _fillBackward = true;
                    }
                    target = toEnd ? last : _firstIndex + 1;
                }
            }
            else
            {
                target = toEnd ? first : _firstIndex - 1;
            }

            // Keeps the target within the sheet range; with 5 sheets, going back from index 0
            // gives -1, which clamps to 0, and with no sheets the target ends at -1.
            if (target < first)
            {
                target = first;
            }
            if (target > last)
            {
                target = last;
            }

            return SetFirstIndex(target, flags);
        }

        internal Task ActivateNextAsync(LockedObject lockedObject)
        {
            SheetView sheet = NextSheet();
            if (sheet != null)
            {
                return sheet.ActivateAsync(lockedObject, true);
            }

            return TaskHelpers.CompletedTask;
        }

        internal Task ActivatePreviousAsync(LockedObject lockedObject)
        {
            SheetView sheet = PreviousSheet();
            if (sheet != null)
            {
                return sheet.ActivateAsync(lockedObject, true);
            }

            return TaskHelpers.CompletedTask;
        }

        /// <summary>
        /// Marks layout and notifies the strip only when the index changes; the return value tells
        /// callers such as ScrollButton.MouseDown whether to repaint the whole strip.
        /// </summary>
        internal bool SetFirstIndex(int index, UpdateFlags flags)
        {
            if (_firstIndex != index)
            {
                _firstIndex = index;
                Refresh.Invalidate(RefreshReason.Layout);
                _strip.OnFirstIndexChanged(flags);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing for a sheet the workbook's sheet list does not contain, where IndexOf gives
        /// a negative index.
        /// </summary>
        internal void EnsureVisible(SpreadsheetGear.ISheet sheet, UpdateFlags flags)
        {
            int index = _strip.Host.Sheets.IndexOf(sheet);
            if (index >= 0)
            {
                EnsureVisible(index, flags);
            }
        }

        /// <summary>
        /// A sheet to the left of the first tab becomes the first tab. A sheet at or past the last
        /// visible slot becomes the anchor of a backward fill, so it ends up at the right edge.
        /// </summary>
        internal void EnsureVisible(int index, UpdateFlags flags)
        {
            if (index < _firstIndex)
            {
                SetFirstIndex(index, flags);
                return;
            }

            // With first index 3 and 4 tabs visible, index 6 gives 6 - 3 + 1 = 4 >= 4 and the
            // strip refills backward; index 5 gives 3 and leaves the tabs as they are.
            if (index - _firstIndex + 1 >= VisibleCount)
            {
                _fillBackward = true;
                SetFirstIndex(index, flags);
            }
        }

        internal bool ContainsTab(int x, int y)
        {
            return Bounds.Contains(x, y) && _tabs.ContainsPoint(x, y);
        }

        /// <summary>
        /// True only when at least one tab is laid out, the last tab shows the workbook's last
        /// sheet, and that tab's right edge is within the navigator bounds.
        /// </summary>
        private bool LastTabFits
        {
            get
            {
                if (VisibleCount != 0)
                {
                    SheetTab lastTab = _tabs[VisibleCount - 1];
                    SheetViewCollection sheets = _strip.Host.Sheets;
                    if (ReferenceEquals(lastTab.SheetView, sheets.GetSheet(sheets.Count - 1)) && lastTab.Left + lastTab.Width <= _bounds.Left + _bounds.Width)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Rebuilds the tabs lazily, only when layout is marked or the active sheet changed. It
        /// first moves the first index so the active sheet's tab will show, then lays tabs out from
        /// that index across the bounds.
        /// </summary>
        private void Layout(RenderContext context)
        {
            if (Refresh.NeedsLayout | Refresh.ActiveSheetChanged)
            {
                WorkbookHost host = _strip.Host;
                SheetViewCollection sheets = host.Sheets;
                if (Refresh.ActiveSheetChanged)
                {
                    int active = sheets.ActiveIndex;
                    // The active sheet lies left of the visible tabs, so it becomes the first tab.
                    if (active < _firstIndex)
                    {
                        _firstIndex = active;
                        Refresh.Invalidate(RefreshReason.Layout);
                    }
                    else if (active - _firstIndex + 1 >= VisibleCount)
                    {
                        // The active sheet is at or past the last visible slot. It only scrolls
                        // when that slot is cut off or is not the workbook's last sheet; the new
                        // active sheet then becomes the right-hand anchor of a backward fill.
                        if (!LastTabFits)
                        {
                            _firstIndex = active;
                            _fillBackward = true;
                            Refresh.Invalidate(RefreshReason.Layout);
                        }
                    }
                    else if (VisibleCount > 1 && active - _firstIndex + 2 == VisibleCount && _tabs[VisibleCount - 2].Right + GetMargin(context.GetScaler()) > _bounds.Right)
                    {
                        // The active sheet is the second-to-last visible tab, but that tab plus
                        // one margin crosses the right edge, so it too becomes the anchor of a
                        // backward fill.
                        _firstIndex = active;
                        _fillBackward = true;
                        Refresh.Invalidate(RefreshReason.Layout);
                    }
                    // The active-sheet reason is cleared whether or not the first index moved, so
                    // the same change is not handled twice.
                    Refresh.Clear(RefreshReason.ActiveSheet);
                }

                if (Refresh.NeedsLayout)
                {
                    // Empties the tab list, its glyph store and the text layout's source before
                    // the tabs are rebuilt.
                    _tabs.Reset(0);
                    GlyphLayout layout = _tabs.TextLayout;
                    // Keeps the first index valid after sheets have been removed; with no sheets
                    // it becomes -1 and no tabs are built.
                    _firstIndex = Math.Min(_firstIndex, sheets.Count - 1);
                    if (_firstIndex >= 0)
                    {
                        int top = _bounds.Top;
                        int height = _bounds.Height;
                        int used = 0;
                        string fontName = FontDefaults.GetFontName(host.WorkbookSet);
                        double fontSize = Strip.FontSize;
                        // In a backward fill the first index drops by one for each step while i
                        // rises by one, so i + first index stays at the anchor sheet; after the
                        // fill the forward indexes carry on from the sheet after the anchor.
                        for (int i = 0; i + _firstIndex < sheets.Count; i++)
                        {
                            // Backward filling always takes the current first index, which the
                            // step below lowers; forward filling takes first index + i.
                            int index = _firstIndex;
                            if (!_fillBackward)
                            {
                                index += i;
                            }

                            SheetView view = sheets.GetSheet(index);
                            SheetTab tab = _tabs.Add();
                            int x = _bounds.Left + used;
                            // Each tab is placed at the running offset; during a backward fill
                            // these positions are only provisional until ArrangeFrom repacks the
                            // tabs.
                            int advance = tab.Layout(context, layout, view, fontName, fontSize, x, top, height);
                            used += advance;
                            // Worked example, width 200, margin 8, reserve 16, every advance 50,
                            // anchor sheet 5: sheets 5, 4, 3 use 150. Sheet 2 brings it to 200,
                            // and 200 + 16 > 200, so sheet 2 is dropped and the first index
                            // becomes 3. The tabs are reordered to 3, 4, 5, and forward filling
                            // then adds sheet 6 at offset 150 and stops.
                            if (_fillBackward)
                            {
                                int reserve = GetMargin(context.GetScaler()) * 2;
                                int previous = _firstIndex - 1;
                                _firstIndex = previous;
                                // The backward fill stops at the first sheet or when the next tab
                                // would leave less than two margins free; the decrement is undone
                                // so the first index points at the last sheet added.
                                if (previous < 0 || used + reserve > _bounds.Width)
                                {
                                    _firstIndex++;
                                    bool dropLast = false;
                                    // If the tab just added already leaves no room, it is dropped,
                                    // and i and used are rolled back so the forward pass continues
                                    // right after the anchor sheet. At least one tab is always
                                    // kept.
                                    if (used + reserve >= _bounds.Width && VisibleCount > 1)
                                    {
                                        dropLast = true;
                                        _firstIndex++;
                                        i--;
                                        used -= advance;
                                    }
                                    _tabs.ArrangeFrom(context.GetScaler(), _bounds.Left, dropLast);
                                    _fillBackward = false;
                                }
                            }
                            else if (used >= _bounds.Width)
                            {
                                // The tab that crosses the right edge stays in the list, so it is
                                // drawn partly clipped and the next sheet does not get a tab.
                                break;
                            }
                        }
                    }

                    // Releases the UI resources of list entries the new layout did not use, and
                    // then marks layout as done.
                    _tabs.RemoveUIElements(context, ReleaseMode.Unused);
                    Refresh.Clear(RefreshReason.Layout);
                }
            }
        }
    }

    /// <summary>
    /// The four scroll buttons, in the order first, previous, next, last. They share the strip's
    /// flat-style setting and pass mouse input to each button.
    /// </summary>
    internal class ScrollButtonSet
    {
        private readonly TabStripBase _strip;
        private ScrollButton[] _buttons;

        internal ScrollButtonSet(TabStripBase strip)
        {
            _strip = strip;
            _buttons = new ScrollButton[4];
            // Index 0 falls to the default case and becomes First, so the order is First,
            // Previous, Next, Last.
            for (int i = 0; i < Count; i++)
            {
                ScrollDirection direction;
                switch (i)
                {
                    case 1:
                        direction = ScrollDirection.Previous;
                        break;
                    case 2:
                        direction = ScrollDirection.Next;
                        break;
                    case 3:
                        direction = ScrollDirection.Last;
                        break;
                    default:
                        direction = ScrollDirection.First;
                        break;
                }
                _buttons[i] = new ScrollButton(this, direction);
            }
        }

        internal int Count
        {
            get { return _buttons.Length; }
        }

        internal bool UseFlatStyle
        {
            get { return Strip.UseFlatStyle; }
        }

        internal TabStripBase Strip
        {
            get { return _strip; }
        }

        internal bool Contains(int x, int y)
        {
            for (int i = 0; i < Count; i++)
            {
                if (_buttons[i].Contains(x, y))
                    return true;
            }
            return false;
        }

        internal void Clear(RenderContext context)
        {
            for (int i = 0; i < Count; i++)
            {
                _buttons[i].Remove(context);
            }
        }

        internal void Draw(RenderContext context)
        {
            for (int i = 0; i < Count; i++)
            {
                _buttons[i].Render(context);
            }
        }

        /// <summary>
        /// The first button under the point handles the press and the rest are skipped; the return
        /// value says whether any button took it.
        /// </summary>
        internal bool MouseDown(int x, int y)
        {
            for (int i = 0; i < Count; i++)
            {
                if (_buttons[i].MouseDown(x, y))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Every button gets the move, so the old button loses its hover and the new one gains it.
        /// </summary>
        internal void MouseMove(int x, int y)
        {
            for (int i = 0; i < Count; i++)
            {
                _buttons[i].MouseMove(x, y);
            }
        }

        internal void MouseLeave()
        {
            for (int i = 0; i < Count; i++)
            {
                _buttons[i].SetHover(false);
            }
        }

        /// <summary>
        /// Places the buttons side by side and returns the x just past the last one. Flat style
        /// adds a 1-pixel gap, so with x=0 and width 16 the lefts are 0, 17, 34, 51 and 68 is
        /// returned. Otherwise the buttons start one pixel in, with no gap: 1, 17, 33, 49,
        /// returning 65.
        /// </summary>
        internal int Arrange(int x, int y, int width, int height)
        {
            int left = x;
            int top = y;
            int spacing = 1;
            if (!UseFlatStyle)
            {
                left++;
                top++;
                spacing = 0;
            }

            for (int i = 0; i < Count; i++)
            {
                _buttons[i].SetBounds(left, top, width, height);
                left += width + spacing;
            }

            return left;
        }
    }

    /// <summary>
    /// One scroll button. Its direction decides both the navigator call made on a press and the
    /// arrow shape, with an end bar for First and Last, that SetBounds precomputes for drawing.
    /// </summary>
    internal class ScrollButton : LayoutElement
    {
        private readonly ScrollButtonSet _owner;
        private readonly ScrollDirection _direction;
        private readonly IntPoint[] _arrow;
        private IntBounds _endLine;

        internal ScrollButton(ScrollButtonSet owner, ScrollDirection direction)
        {
            _owner = owner;
            _arrow = new IntPoint[3];
            _direction = direction;
        }

        internal bool UseFlatStyle
        {
            get { return _owner.UseFlatStyle; }
        }

        internal bool IsToEnd
        {
            get { return _direction == ScrollDirection.First || _direction == ScrollDirection.Last; }
        }

        internal bool IsForward
        {
            get { return _direction == ScrollDirection.Next || _direction == ScrollDirection.Last; }
        }

        internal IntPoint[] Arrow
        {
            get { return _arrow; }
        }

        internal IntBounds EndLine
        {
            get { return _endLine; }
        }

        internal ScrollDirection Direction
        {
            get { return _direction; }
        }

        internal override ElementKind Kind
        {
            get { return ElementKind.ScrollButton; }
        }

        internal bool MouseMove(int x, int y)
        {
            return SetHover(Contains(x, y));
        }

        internal void Remove(RenderContext context)
        {
            Release(context, ReleaseMode.All);
        }

        /// <summary>
        /// A hover change also clears the pressed state and repaints the button at once; it returns
        /// whether anything changed.
        /// </summary>
        internal bool SetHover(bool value)
        {
            if (IsHighlighted != value)
            {
                SetHighlighted(value);
                SetPressed(false);
                _owner.Strip.Invalidate(Bounds, UpdateFlags.Repaint | UpdateFlags.Immediate);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for any press inside the button, even when the navigator could not scroll,
        /// so the press is not passed on.
        /// </summary>
        internal bool MouseDown(int x, int y)
        {
            if (Contains(x, y))
            {
                Rect dirty = Rect.Empty;
                TabStripBase strip = _owner.Strip;
                // A real scroll changes which tabs are shown, so the whole strip is repainted
                // rather than just the button.
                if (strip.Navigator.Scroll(IsForward, IsToEnd, UpdateFlags.None))
                {
                    dirty = strip.StripBounds;
                }

                // The first press also marks the button pressed, repainting at least the button
                // itself when no scroll took place.
                if (!IsPressed)
                {
                    SetPressed(true);
                    if (dirty.IsEmpty)
                    {
                        dirty = Bounds;
                    }
                }

                if (!dirty.IsEmpty)
                {
                    strip.Invalidate(dirty, UpdateFlags.Repaint | UpdateFlags.Immediate);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the arrow triangle and end bar whenever the bounds change. Example, width 16
        /// and height 16 at (0,0): size = max(2, 4) = 4 and inset = 6, giving tip (6,8) and base
        /// points (10,4) and (10,12) for a backward arrow.
        /// </summary>
        internal override void SetBounds(int x, int y, int width, int height)
        {
            base.SetBounds(x, y, width, height);
            int size = Math.Max(2, width * 25 / 100);
            int inset = (width - size) / 2;
            int tipX = x + inset;
            int baseX = tipX + size;
            int middleY = y + height / 2;
            int topY = middleY - size;
            int bottomY = middleY + size;
            // Forward arrows point right, so tip and base trade places; in the example the tip
            // moves to x=10 and the base to x=6.
            if (IsForward)
            {
                int swap = tipX;
                tipX = baseX;
                baseX = swap;
            }

            _arrow[0].SetX(tipX);
            _arrow[0].SetY(middleY);
            _arrow[1].SetX(baseX);
            _arrow[1].SetY(topY);
            _arrow[2].SetX(baseX);
            _arrow[2].SetY(bottomY);

            // First and Last buttons also get a vertical bar one pixel beyond the tip (x=11
            // forward, x=4 backward in the example), running from topY+1 to bottomY-1; other
            // buttons leave the bar unchanged.
            if (IsToEnd)
            {
                int lineX = IsForward ? tipX + 1 : tipX - 2;
                _endLine.Set(lineX, topY + 1, lineX, bottomY - 1);
            }
        }
    }
}
