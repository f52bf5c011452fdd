/*
 * Draws one worksheet view by coordinating a set of layers (background fills, row cells, merged
 * cells, shape elements, adorners, headers, outline) over a shared RenderPass and SheetGrid. Each
 * entry point brackets its work with renderPass.Begin and End. Painting first runs PrepareCore,
 * which attaches the layers to the context, updates the grid and invalidation tracker, and redraws
 * cells only when the view state asks for a rebuild. Value updates and cell drawing run between
 * BeginVisibleCalc and EndVisibleCalc, which can limit calculation to the visible rows and then
 * restore the saved calculation. The class also converts between view and host coordinates using
 * the origin and split sizes, and it serves as the shape layout sink and view host, forwarding
 * most host calls to the owner or the view state.
 */
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class WorksheetRenderer : IShapeLayoutSink, IViewHost {
    private readonly ViewOwner owner;
    private readonly RenderPass renderPass;
    private readonly LayoutElement layoutElement;
    private readonly HeaderLayer headers;
    private readonly OutlineLayer outline;
    private readonly AdornerLayer adorners;
    private readonly CellLayers.BackgroundLayer background;
    private readonly RowElement.ElementList rowElements;
    private readonly ShapeBase.ShapeCollection shapes;
    private readonly MergedCellLayer mergedCells;
    private readonly ShapeElementLayer shapeElements;
    private readonly SheetGrid grid;
    /// <summary>
    /// Set only in Arrange, where its leading sides are offset by the outline and header sizes; the
    /// Content accessors below read it.
    /// </summary>
    private 헹 contentBounds;
    /// <summary>
    /// Host-space origin of the whole view, taken from the bounds given to Arrange; the coordinate
    /// conversions add or remove it.
    /// </summary>
    private int originX;
    private int originY;

    /// <summary>
    /// Every layer is created up front, and all except the layout element and the background layer
    /// receive this instance so they can reach the grid, owner and view state through it.
    /// </summary>
    internal WorksheetRenderer(ViewOwner viewOwner) {
        owner = viewOwner;
        renderPass = new RenderPass(this);
        layoutElement = new LayoutElement();
        headers = new HeaderLayer(this);
        outline = new OutlineLayer(this);
        adorners = new AdornerLayer(this);
        background = new CellLayers.BackgroundLayer();
        rowElements = new RowElement.ElementList(this);
        shapes = new ShapeBase.ShapeCollection(this);
        mergedCells = new MergedCellLayer(this);
        shapeElements = new ShapeElementLayer(this);
        grid = new SheetGrid(this);
    }

    /// <summary>
    /// Positions past the grid's ViewLeft are shifted by the split width, then the origin is added.
    /// With ViewLeft 40, split width 5 and origin 10, x 50 becomes 65, while x 30 becomes only 40.
    /// </summary>
    internal int ToHostX(int x) {
        if (x > Grid().ViewLeft())
            x += SplitWidth();

        return x + OriginX();
    }

    internal int ToHostY(int y) {
        if (y > Grid().ViewTop())
            y += SplitHeight();

        return y + OriginY();
    }

    /// <summary>
    /// Reverses ToHostX: the origin is removed first, then the split width if the result is still
    /// past ViewLeft, so with the numbers above 65 maps back to 50.
    /// </summary>
    internal int FromHostX(int x) {
        x -= OriginX();

        if (x > Grid().ViewLeft())
            x -= SplitWidth();

        return x;
    }

    /// <summary>
    /// Same steps as FromHostX, using the origin's y value, ViewTop and the split height.
    /// </summary>
    internal int FromHostY(int y) {
        y -= OriginY();

        if (y > Grid().ViewTop())
            y -= SplitHeight();

        return y;
    }

    internal int SplitWidth() => Owner().GetSplitWidth();

    internal int SplitHeight() => Owner().GetSplitHeight();

    internal CellLayers.BackgroundLayer Background() => background;

    internal AdornerLayer Adorners() => adorners;

    internal HeaderLayer Headers() => headers;

    internal ViewState State() => renderPass.State();

    internal MergedCellLayer MergedCells() => mergedCells;

    internal OutlineLayer Outline() => outline;

    internal RenderPass Pass() => renderPass;

    internal InvalidationTracker InvalidRegion() => State().InvalidRegion();

    internal 헹 ContentBounds() => contentBounds;

    internal int ContentLeft() => contentBounds.숨();

    internal int ContentTop() => contentBounds.삾();

    internal int ContentHeight() => contentBounds.식();

    internal int ContentWidth() => contentBounds.쎒();

    /// <summary>
    /// Content extent from contentBounds less the owner's split height; ScrollableWidth does the
    /// same with the split width.
    /// </summary>
    internal int ScrollableHeight() => contentBounds.식() - SplitHeight();

    internal int ScrollableWidth() => contentBounds.쎒() - SplitWidth();

    internal int ContentBottom() => contentBounds.쀉();

    internal int ContentRight() => contentBounds.셳();

    internal ViewOwner Owner() => owner;

    internal SheetGrid Grid() => grid;

    internal RowElement.ElementList Rows() => rowElements;

    internal ShapeBase.ShapeCollection Shapes() => shapes;

    internal SpreadsheetGear.IWorkbookSet WorkbookSet() => Worksheet().WorkbookSet;

    internal SpreadsheetGear.IWorksheet Worksheet() => Owner().GetWorksheet();

    /// <summary>
    /// Casts the interface to the concrete Worksheet type, so it throws InvalidCastException if the
    /// owner returns another implementation.
    /// </summary>
    internal Worksheet SheetImpl() => (Worksheet)Worksheet();

    /// <summary>
    /// Returns whether any row or merged-cell value changed. The non-short-circuit | runs both
    /// updates even when rows already report a change, and the finally restores the saved
    /// calculation even if an update throws.
    /// </summary>
    internal bool UpdateValues(RenderContext context) {
        var executionState = BeginVisibleCalc();

        try {
            renderPass.Begin(context);
            // The pass's mode is copied into its options as a PaintMode before the layers update.
            renderPass.Options().SetPaintMode((PaintMode)renderPass.Mode());

            var changed = Rows().UpdateValues(renderPass) | MergedCells().UpdateValues(renderPass);

            // After a change with visible gridlines, a fixed cell span starting at row 0, column 0
            // is invalidated and the gridlines are refreshed.
            if (changed && Grid().Gridlines().Visible()) {
                Grid().InvalidateCells(InvalidRegion(), 0, 0, 1048575, 16383, false);
                Grid().Gridlines().Refresh();
            }

            renderPass.End();
            return changed;
        }
        finally { EndVisibleCalc(executionState); }
    }

    /// <summary>
    /// Measures rows with a null render context after resetting pass state; dirty-row tracking is
    /// suspended for the measure and resumed before End.
    /// </summary>
    internal bool MeasureRows() {
        renderPass.Begin((RenderContext)null);
        renderPass.ResetState();
        renderPass.DirtyRows().Suspend();
        bool r = Rows().Measure(renderPass);
        renderPass.DirtyRows().Resume();
        renderPass.End();
        return r;
    }

    /// <summary>
    /// The layout element becomes the context root, then layers attach in a fixed order.
    /// PrepareCore calls this on every prepare, before the grid and invalidation updates.
    /// </summary>
    internal void AttachLayers(RenderContext context) {
        context.SetRoot(layoutElement);
        background.AddUIElement(context);
        shapeElements.Attach(context);
        rowElements.AddUIElement(context);
        mergedCells.Attach(context);
        adorners.Attach(context);
        headers.Attach(context);
        outline.Attach(context);
    }

    internal void Invalidate() => Pass().Invalidate();

    /// <summary>
    /// Clears the pass first, then the shapes with the true flag.
    /// </summary>
    internal void Clear(RenderContext context) {
        Pass().Clear();
        Shapes().Clear(context, true);
    }

    /// <summary>
    /// Blocking prepare: PrepareCore runs with no lock object and is waited on, then rows are
    /// prepared and their result returned, all between Begin and End.
    /// </summary>
    internal bool Prepare(RenderContext context) {
        renderPass.Begin(context);
        TaskHelpers.Wait(PrepareCore((LockedObject)null, renderPass));
        bool r = Rows().Prepare(renderPass);
        renderPass.End();
        return r;
    }

    internal int OriginX() => originX;

    private void SetOriginX(int value) => originX = value;

    internal int OriginY() => originY;

    private void SetOriginY(int value) => originY = value;

    /// <summary>
    /// Equals ContentRight minus OriginX, so it covers the outline and header offsets that Arrange
    /// adds to contentBounds.
    /// </summary>
    internal int ViewWidth() => contentBounds.셳() - OriginX();

    internal int ViewHeight() => contentBounds.쀉() - OriginY();

    /// <summary>
    /// Origin takes bounds.숨 and bounds.삾, and contentBounds' left and top are set past the outline
    /// plus header sizes. Outline, headers and shapes are then arranged at running offsets from
    /// zero, so outlineWidth 12 and headerWidth 30 put headers at offset 12 and shapes at 42. The
    /// gridlines refresh for the new bounds, and everything, headers included, is invalidated so
    /// the next paint redraws it all.
    /// </summary>
    internal void Arrange(헹 bounds, int headerWidth, int headerHeight, int outlineWidth, int outlineHeight) {
        SetOriginX(bounds.숨());
        SetOriginY(bounds.삾());
        contentBounds.SetLeft(bounds.숨() + outlineWidth + headerWidth);
        contentBounds.SetTop(bounds.삾() + outlineHeight + headerHeight);
        contentBounds.SetRight(bounds.셳());
        contentBounds.SetBottom(bounds.쀉());
        Grid().Gridlines().Refresh();

        var startColumn = 0;
        var startRow = 0;
        outline.Arrange(startColumn, startRow, outlineWidth, outlineHeight);
        startColumn += outlineWidth;
        startRow += outlineHeight;

        headers.Arrange(startColumn, startRow, headerWidth, headerHeight);
        startColumn += headerWidth;
        startRow += headerHeight;

        shapes.Arrange(startColumn, startRow, contentBounds.쎒(), contentBounds.식());
        InvalidRegion().InvalidateAll();
        InvalidRegion().InvalidateHeaders();
    }

    /// <summary>
    /// PaintCore runs under the lock; End is called only after that awaited work completes.
    /// </summary>
    internal async Task PaintAsync(LockedObject lockedObject, RenderContext context) {
        renderPass.Begin(context);
        await TaskHelpers.RunLocked(context, lockedObject, PaintCore(lockedObject, renderPass));
        renderPass.End();
    }

    internal async Task PrepareAsync(LockedObject lockedObject, RenderContext context) {
        renderPass.Begin(context);
        await TaskHelpers.RunLocked(context, lockedObject, PrepareCore(lockedObject, renderPass));
        renderPass.End();
    }

    /// <summary>
    /// Does not touch renderPass, so PaintCore can call it while the pass is already begun.
    /// </summary>
    internal Task PaintShapesAsync(LockedObject lockedObject, RenderContext context) {
        return TaskHelpers.RunLocked(context, lockedObject, shapes.PaintAsync(lockedObject, context));
    }

    /// <summary>
    /// Shared by Prepare, PrepareAsync and PaintCore. The grid is updated from the selection's
    /// viewport, and then the invalidation tracker is fed both the pass and the grid. Cells and
    /// adorners are redrawn only when the state needs a rebuild, after which the state is marked
    /// Done; outline and headers are prepared on every call. Returns the locked shape-preparation
    /// task, which Prepare waits on and the other callers await.
    /// </summary>
    private Task PrepareCore(LockedObject lockedObject, RenderPass pass) {
        var r = pass.GetSelection();

        AttachLayers(r);
        grid.Update(r.Viewport());
        InvalidRegion().Update(pass);
        InvalidRegion().Update(Grid());

        if (State().NeedsRebuild()) {
            // Drawing runs inside the visible-calc bracket, and the rebuild is marked Done only
            // after adorners are updated.
            var executionState = BeginVisibleCalc();
            DrawCells(pass);
            adorners.Update(pass);
            EndVisibleCalc(executionState);
            State().SetRebuildState(RebuildState.Done);
        }

        outline.Prepare(pass);

        headers.Prepare(r);

        return TaskHelpers.RunLocked(r, lockedObject, shapes.PrepareAsync(lockedObject, r));
    }

    /// <summary>
    /// Walks visible rows and columns in order. Plain cells are drawn through their row element and
    /// merge areas through the merged-cell layer, and background fills are queued for patterned
    /// interiors. top and left accumulate span sizes starting from ViewTop and ViewLeft, so each
    /// cell's position is the sum of the sizes before it.
    /// </summary>
    private void DrawCells(RenderPass pass) {
        var r = pass.GetSelection();

        // Layers and pass state are reset and begun before the loop; the matching EndDraw calls
        // come at the end of the method.
        background.Reset(0);
        rowElements.BeginDraw(pass);
        mergedCells.BeginDraw(pass);
        pass.ResetState();

        var worksheet = pass.Worksheet();
        IRange visibleRange = pass.GetCellRange();
        var rowSpans = grid.Rows();
        var columnSpans = grid.Columns();
        var gridlines = grid.Gridlines();
        var gridlinesVisible = gridlines.Visible();
        var fillCells = pass.FillsCells();
        // Filled by the gridlines with the range they cover; while gridlines are visible, plain
        // cells inside it are not drawn.
        GridRect coveredRange = default;
        gridlines.GetCoveredRange(ref coveredRange, true, false);
        // The mask gates only the drawing of cell contents; fills below are worked out for every
        // visible cell.
        var mask = InvalidRegion().CellMask();
        var rowCount = rowSpans.Count();
        var columnCount = columnSpans.Count();
        var top = grid.ViewTop();

        for (var visibleRowIndex = 0; visibleRowIndex < rowCount; ++visibleRowIndex) {
            var rowBounds = rowSpans.Get(visibleRowIndex);
            var row = rowBounds.Index();
            var left = grid.ViewLeft();
            var height = rowBounds.Size();
            var rowElement = rowElements[visibleRowIndex];

            rowElement.Begin(pass, row, top, height);

            int width;

            // left advances by the previous column's width in the increment, and width is always
            // set in the body before the increment reads it.
            for (var visibleColumnIndex = 0; visibleColumnIndex < columnCount; left += width, ++visibleColumnIndex) {
                var columnBounds = columnSpans.Get(visibleColumnIndex);
                var column = columnBounds.Index();
                width = columnBounds.Size();
                var range = visibleRange[row, column];
                // For an unmerged cell the merge area is the same object as the cell range, so
                // reference inequality marks a merged cell.
                var mergedRange = pass.GetMergeArea(range);
                var merged = !ReferenceEquals(range, mergedRange);
                헹 cellClientBounds;
                var mergedRow = 0;
                var lastMergedRow = 0;

                // A merged cell is formatted from the top-left cell of its merge area, and its
                // bounds cover the whole area. Several visible cells of one area can reach this
                // branch, so Draw may be called once for each of them when the mask contains the
                // area.
                if (merged) {
                    mergedRow = mergedRange.Row;
                    var mergedColumn = mergedRange.Column;
                    // A merge starting at row 4 and spanning 3 rows gives lastMergedRow 6.
                    lastMergedRow = mergedRow + mergedRange.RowCount - 1;
                    var lastMergedColumn = mergedColumn + mergedRange.ColumnCount - 1;
                    range = visibleRange[mergedRow, mergedColumn];
                    cellClientBounds = grid.GetRangeBounds(mergedRange, true, SheetGrid.Axis.Both);

                    if (mask.Contains(mergedRow, mergedColumn, lastMergedRow, lastMergedColumn))
                        mergedCells.Draw(pass, range, mergedRow, mergedColumn, lastMergedRow, lastMergedColumn, ref cellClientBounds);
                }
                else {
                    cellClientBounds = new 헹(left, top, width, height);

                    if (mask.Contains(row, column) && !(gridlinesVisible && coveredRange.Contains(row, column)))
                        rowElement.DrawCell(pass, range, column, ref cellClientBounds);
                }

                var interior = range.Interior as InteriorImpl;
                var pattern = interior.Pattern;
                var gradient = interior.GetGradient();
                var color = InteriorHelper.GetColor(interior);
                var patternColor = InteriorHelper.GetPatternColor(interior);
                var patternChanged = false;

                // Conditional formatting may replace pattern, colors and gradient in place, and
                // sets patternChanged when the pattern changed.
                worksheet.ApplyConditionalFormat(range.Row, range.Column, ref pattern, ref color, ref patternColor, ref gradient, ref patternChanged);

                // A changed pattern marks dirty rows: the cell's row, or the first and last rows
                // of a merge area. EndVisibleCalc checks these rows to decide whether to restart a
                // pending background recalc.
                if (patternChanged) {
                    if (!merged)
                        pass.DirtyRows().Add(range.Row);
                    else {
                        pass.DirtyRows().Add(mergedRow);
                        pass.DirtyRows().Add(lastMergedRow);
                    }
                }

                // Fills are skipped when the pass does not fill cells or the pattern is None; the
                // bounds are adjusted by one before any fill.
                if (fillCells && pattern != Pattern.None) {
                    var x = cellClientBounds.쎒();
                    cellClientBounds.셳(x + 1);
                    x = cellClientBounds.식();
                    cellClientBounds.삾(x + 1);

                    // Solid fills are skipped for empty or transparent colors, both gradient kinds
                    // use the gradient, and every other pattern builds a brush from both colors.
                    if (pattern == Pattern.Solid) {
                        if (!color.IsEmptyOrTransparent)
                            background.FillSolid(color, ref cellClientBounds, merged);
                    }
                    else if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
                        background.FillGradient(gradient, ref cellClientBounds, merged);
                    else {
                        var brush = InteriorHelper.CreatePatternBrush(pattern, ref color, ref patternColor);

                        // A patterned fill is drawn when the main color is visible, or, for a
                        // Cells selection kind only, when just the pattern color is visible.
                        if (!color.IsEmptyOrTransparent || pass.GetSelectionKind() == SelectionKind.Cells && !patternColor.IsEmptyOrTransparent)
                            background.FillPattern(brush, patternColor, color, ref cellClientBounds, merged);
                    }
                }
            }

            rowElement.End(pass);
            // The next row starts below this one.
            top += height;
        }

        // Gridlines refresh after all cells are drawn. The layers end in the reverse of their
        // begin order, and the background is finished last.
        gridlines.Refresh();
        mergedCells.EndDraw(pass);
        rowElements.EndDraw(pass);
        background.Finish(r);
    }

    /// <summary>
    /// Prepares first, then paints either everything or only the invalid parts, and in both cases
    /// clears the invalid region at the end. A full repaint marks the background, row and
    /// merged-cell surfaces dirty and paints them clipped to the visible grid, then paints headers,
    /// adorners and shapes unclipped. A partial repaint decides from the selection kind and the
    /// recorded changes whether cells and headers need painting.
    /// </summary>
    private async Task PaintCore(LockedObject lockedObject, RenderPass pass) {
        var r = pass.GetSelection();

        await TaskHelpers.RunLocked(r, lockedObject, PrepareCore(lockedObject, pass));

        if (r.IsFullRepaint()) {
            r.SetClip(grid.VisibleBounds());
            background.Surface.SetDirty(true);
            background.Paint(r);

            rowElements.Surface.SetDirty(true);
            rowElements.Paint(pass);
            ((LayerBase)mergedCells).SetDirty(true);
            mergedCells.Paint(pass);

            r.ResetClip();

            headers.Paint(r);

            adorners.Paint(r);
            await TaskHelpers.RunLocked(r, lockedObject, PaintShapesAsync(lockedObject, r));
        }
        else {
            var hasCells = InvalidRegion().HasCells();
            var layoutChanged = grid.Rows().IsChanged() || grid.Columns().IsChanged();
            bool paintCells, paintHeaders;
            var kind = pass.GetSelectionKind();

            // For Cells or any kind other than Rows or Columns, cells paint only when invalid
            // cells exist, while headers also repaint on a row or column layout change. For Rows
            // or Columns, both follow either condition. With no invalid cells but a changed column
            // layout, a Cells kind repaints headers only, while a Columns kind repaints both.
            if (kind == SelectionKind.Cells || (kind != SelectionKind.Rows && kind != SelectionKind.Columns)) {
                paintCells = hasCells;
                paintHeaders = hasCells | layoutChanged;
            }
            else
                paintCells = paintHeaders = hasCells | layoutChanged;

            // Before any partial painting, the clip is set to a rectangle built from 0,0 and the
            // grid's scrolled values.
            r.SetClip(new 헹(0, 0, grid.ScrolledLeft(), grid.ScrolledTop()));

            if (paintCells) {
                // The clip is narrowed to the invalid rectangles, and the layout element is
                // rendered beneath the cell layers. Shape elements are painted here, which a full
                // repaint does not do.
                r.ClipToRects(InvalidRegion().Rects());
                UpdateLayoutElement(r);
                background.Paint(r);
                shapeElements.Paint(r);
                rowElements.Paint(pass);
                mergedCells.Paint(pass);
                adorners.Paint(r);
                r.ResetClip();
            }

            if (paintHeaders)
                headers.Paint(r);

            // Outline paints on every partial repaint, whatever the flags say.
            outline.Paint(pass);
            r.ResetClip();
        }

        // Clearing after painting means the next paint sees only invalidations made after this
        // one.
        InvalidRegion().Clear();
    }

    /// <summary>
    /// When row headers show, left moves in by one and width shrinks by one, so the right edge
    /// stays put; column headers adjust top and height the same way. The element is then rendered
    /// with the window system brush.
    /// </summary>
    private void UpdateLayoutElement(RenderContext context) {
        layoutElement.SetBounds(grid.ViewLeft(), grid.ViewTop(), grid.RowScrollOffset(), grid.ColumnScrollOffset());
        int value;

        if (headers.ShowsRowHeaders()) {
            value = layoutElement.Left();
            layoutElement.SetLeft(value + 1);
            value = layoutElement.Width();
            layoutElement.SetWidth(value - 1);
        }

        if (headers.ShowsColumnHeaders()) {
            value = layoutElement.Top();
            layoutElement.SetTop(value + 1);
            value = layoutElement.Height();
            layoutElement.SetHeight(value - 1);
        }

        var brush = context.GetBrush(SystemColor.Window);
        layoutElement.Render(context, brush, null);
    }

    /// <summary>
    /// Reverses BeginVisibleCalc: clears the calc range when one was set, restores the saved
    /// calculation, and restarts a pending recalc if background calculation is on and drawing
    /// marked rows dirty. Both methods check CalculatesWholeSheet, so the clear matches the set
    /// only while that answer stays the same between the two calls.
    /// </summary>
    private void EndVisibleCalc(Calculation calculation) {
        var worksheet = SheetImpl();
        var settings = worksheet.Calc;

        if (!Grid().CalculatesWholeSheet())
            worksheet.ClearCalcRange();

        settings.SetCalculation(calculation);

        if (settings.BackgroundCalculation && renderPass.DirtyRows().Any()) {
            var engine = settings.calcEngine;

            if (engine.HasPendingRecalc())
                engine.RestartRecalc();
        }
    }

    /// <summary>
    /// Returns the current calculation for EndVisibleCalc to restore. Unless the grid calculates
    /// the whole sheet, the calc range is set to the visible rows across columns 0 to 16383, after
    /// ExpandRows has had the chance to widen the row bounds for merged cells.
    /// </summary>
    private Calculation BeginVisibleCalc() {
        var worksheet = SheetImpl();
        var calculation = worksheet.Calc.GetCalculation();

        if (!Grid().CalculatesWholeSheet()) {
            var firstRow = Grid().FirstRow();
            var lastRow = Grid().LastRow();
            MergedCells().ExpandRows(ref firstRow, ref lastRow);
            worksheet.SetCalcRange(firstRow, 0, lastRow, 16383, Worksheet.RuleComparer.AreaOperation.All);
        }

        return calculation;
    }

    /// <summary>
    /// The IViewHost members forward either to the view state held by the render pass or to the
    /// owner.
    /// </summary>
    void IViewHost.SetStatus(ViewStatus status) => State().SetStatus(status);

    void IViewHost.AddChanges(ChangeFlags changes) => State().AddChanges(changes);

    void IViewHost.AttachChild(object child) => Owner().AttachChild(child);

    void IViewHost.DetachChild(object child) => Owner().DetachChild(child);

    LockableShapeTool IViewHost.CreateShapeTool(ShapeBase.ShapeCollection collection, IShape shape) => Owner().CreateShapeTool(collection, shape);

    LockableShapeTool IViewHost.CreateTextTool(ShapeBase.ShapeCollection collection, IShape shape) => Owner().CreateTextTool(collection, shape);

    헹 IViewHost.TransformBounds(헹 bounds, BoundsKind kind) => Owner().TransformBounds(bounds, kind);

    DrawingSurface IViewHost.AcquireSurface() => Owner().AcquireSurface();

    void IViewHost.ReleaseSurface() => Owner().ReleaseSurface();

    bool IViewHost.IsShapeSelected(IShape shape) => Owner().IsShapeSelected(shape);

    ShapeSelection2 IViewHost.GetShapeSelection() => Owner().GetShapeSelection();

    ViewStatus IViewHost.GetStatus() => State().Status();

    /// <summary>
    /// No popup host is offered; callers always get null.
    /// </summary>
    PopupHost IViewHost.GetPopupHost() => null;

    /// <summary>
    /// Syncs shapes only when a lock object is given; with null it does nothing. The returned task
    /// is already complete in both cases.
    /// </summary>
    private Task SyncShapesAsync(LockedObject lockedObject) {
        if (lockedObject != null)
            SheetImpl().SyncShapes(false);

        return TaskHelpers.CompletedTask;
    }

    /// <summary>
    /// After the optional shape sync, returns the state's change flags.
    /// </summary>
    async Task<ChangeFlags> IViewHost.RefreshAsync(LockedObject lockedObject) {
        await SyncShapesAsync(lockedObject);
        return State().Changes();
    }

    ChangeFlags IViewHost.GetChanges() => State().Changes();

    /// <summary>
    /// Placed shape elements are cleared first. If the grid has a visible range, the worksheet lays
    /// out shapes for it and for an owner-expanded range, with this instance as the layout sink.
    /// The surface is released in finally even if layout throws, and with no visible range no
    /// surface is acquired.
    /// </summary>
    void IViewHost.LayoutShapes(bool force) {
        shapeElements.Clear();
        GridRect visibleRange = default;

        if (Grid().TryGetVisibleRange(ref visibleRange, SheetGrid.Axis.Both)) {
            var surface = Owner().AcquireSurface();

            try {
                var expandedRange = visibleRange;
                Owner().ExpandRange(ref expandedRange, SheetGrid.Axis.Both);
                SheetImpl().LayoutShapes(this, surface, ref visibleRange, ref expandedRange, force);
            }
            finally { Owner().ReleaseSurface(); }
        }
    }

    /// <summary>
    /// A comment prints only when the page setup prints comments InPlace; other shapes use their
    /// own PrintObject flag.
    /// </summary>
    bool IViewHost.IsShapePrinted(IShape shape) {
        if (shape.Type != ShapeType.Comment)
            return shape.PrintObject;

        return Worksheet().PageSetup.PrintComments == PrintLocation.InPlace;
    }

    /// <summary>
    /// Placement by grid range goes straight to the shape element layer.
    /// </summary>
    void IShapeLayoutSink.PlaceShape(DrawingSurface surface, IShape shape, GridRect range) {
        shapeElements.Place(surface, shape, range);
    }

    /// <summary>
    /// For a popped-up comment when the owner clamps comments, a bounds.삾() value below two points
    /// in surface pixels is offset up to that minimum, and the same offset is applied to the anchor
    /// through 뽔; a minimum of 3 and a value of 1 give an offset of 2.
    /// </summary>
    void IShapeLayoutSink.PlaceShape(DrawingSurface surface, IShape shape, 헹 bounds, 헹 anchorBounds) {
        var isComment = shape.Type == ShapeType.Comment;

        if (isComment && ((ShapeFactory.ShapeImpl)shape).PoppedUp == ShapeFactory.ShapeImpl.GroupState.Shown && Owner().ClampsComments()) {
            var minimumTop = surface.PointsToPixels(2d);

            if (bounds.삾() < minimumTop) {
                var offset = minimumTop - bounds.삾();
                bounds.뽔(0, offset);
                anchorBounds.뽔(0, offset);
            }
        }

        var placed = shapes.Place(shape, bounds, anchorBounds);

        // Place may return null, in which case no layer is set. A placed comment is linked to the
        // active shape element only when that element holds this same shape; every other shape
        // gets a null layer.
        if (placed != null) {
            LayerInfo layer = null;

            if (isComment) {
                var element = shapeElements.ActiveElement();

                if (element != null && ReferenceEquals(element.Shape(), shape))
                    layer = element;
            }

            placed.SetLayer(layer);
        }
    }
}
