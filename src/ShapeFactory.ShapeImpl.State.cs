internal partial class ShapeFactory : IDrawingNode {
    internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource {
        /// <summary>
        /// Adds increment to the current left position and clamps the result at zero, so the shape
        /// never moves past the sheet's left edge. For example, Left 10 with increment -25 gives
        /// Max(-15, 0) = 0. BeginChange(true) runs the validity, protection and editability checks
        /// before anything is written.
        /// </summary>
        void SpreadsheetGear.Shapes.IShape.IncrementLeft(double increment) {
                this.BeginChange(true);
                ((SpreadsheetGear.Shapes.IShape)this).Left = System.Math.Max(((SpreadsheetGear.Shapes.IShape)this).Left + increment, 0d);
            }
        /// <summary>
        /// Same as IncrementLeft but for the vertical position: Top 40 with increment -60 gives
        /// Max(-20, 0) = 0, so the shape stops at the top edge.
        /// </summary>
        void SpreadsheetGear.Shapes.IShape.IncrementTop(double increment) {
                this.BeginChange(true);
                ((SpreadsheetGear.Shapes.IShape)this).Top = System.Math.Max(((SpreadsheetGear.Shapes.IShape)this).Top + increment, 0d);
            }
        /// <summary>
        /// Scales the height by factor and moves the top edge so that the chosen edge or centre
        /// stays in place. Only pictures honour relativeToOriginalSize; they scale from the image's
        /// own size. With a locked aspect ratio, that path also computes a width and writes both
        /// sizes together.
        /// </summary>
        void SpreadsheetGear.Shapes.IShape.ScaleHeight(double factor, bool relativeToOriginalSize, SpreadsheetGear.Shapes.ScaleFrom scaleFrom) {
                this.BeginChange(true);
                SpreadsheetGear.Shapes.IShape shape = this;
                double oldTop = shape.Top;
                double newTop = oldTop;
                double oldHeight = shape.Height;
                // The 0.5 floor keeps the height positive. A zero or negative factor still leaves
                // a half-point-tall shape instead of collapsing or inverting it.
                double newHeight = System.Math.Max(oldHeight * factor, 0.5);
                double newWidth = 0d;
                // For any shape that is not a picture, relativeToOriginalSize is ignored and
                // scaling stays relative to the current height.
                if (relativeToOriginalSize && Type == SpreadsheetGear.Shapes.ShapeType.Picture) {
                    double pixelWidth, pixelHeight, dpiX, dpiY;
                    // Gets the image's pixel size and resolution from the worksheet's image
                    // handler so that its natural size can be expressed in points.
                    Worksheet.getZoomState().GetImageHandler().GetPictureSize(PictureFormat, out pixelWidth, out pixelHeight, out dpiX, out dpiY);
                    // Converts pixels to points (72 per inch) at the image's vertical DPI, then
                    // applies factor. For example, 192 pixels at 96 dpi is 144 points, and factor
                    // 0.5 gives 72.
                    newHeight = System.Math.Max(pixelHeight * 72d / dpiY * factor, 0.5);
                    // newWidth stays 0 unless this branch runs. That zero is the signal checked
                    // further down to choose the two-size write.
                    if (IsLockAspectRatio) {
                        newWidth = System.Math.Max(pixelWidth * 72d / dpiX * factor, 0.5);
                    }
                }
                // TopLeft keeps the top fixed. Middle shifts the top up by half the growth, and
                // any other value shifts it by the full growth so the bottom edge stays put. For
                // example, a height going from 100 to 150 with Middle moves the top up 25, and
                // with any other anchor up 50.
                if (scaleFrom != SpreadsheetGear.Shapes.ScaleFrom.TopLeft) {
                    if (scaleFrom == SpreadsheetGear.Shapes.ScaleFrom.Middle) {
                        newTop -= (newHeight - oldHeight) * 0.5;
                    } else {
                        newTop -= newHeight - oldHeight;
                    }
                }
                // The top is written only when it actually moved, and before the height, so the
                // repositioned frame gets the new size.
                if (oldTop != newTop) {
                    shape.Top = newTop;
                }
                // This path runs only for a picture with a locked aspect ratio in original-size
                // mode. The lock is cleared around the two writes and then restored, so both the
                // computed width and height are written as a pair. The return skips the
                // height-only write below.
                if (newWidth != 0d) {
                    bool lockAspectRatio = IsLockAspectRatio;
                    IsLockAspectRatio = false;
                    shape.Height = newHeight;
                    shape.Width = newWidth;
                    IsLockAspectRatio = lockAspectRatio;
                    return;
                }
                // The height is written only when scaling changed it.
                if (oldHeight != newHeight) {
                    shape.Height = newHeight;
                }
            }
        /// <summary>
        /// Mirror of ScaleHeight for the horizontal axis. It scales the width, optionally from a
        /// picture's natural size, and shifts the left edge according to scaleFrom.
        /// </summary>
        void SpreadsheetGear.Shapes.IShape.ScaleWidth(double factor, bool relativeToOriginalSize, SpreadsheetGear.Shapes.ScaleFrom scaleFrom) {
                this.BeginChange(true);
                SpreadsheetGear.Shapes.IShape shape = this;
                double oldLeft = shape.Left;
                double newLeft = oldLeft;
                double oldWidth = shape.Width;
                // Same 0.5-point floor as the height, so a factor of 0 or less leaves a
                // half-point-wide shape.
                double newWidth = System.Math.Max(oldWidth * factor, 0.5);
                double newHeight = 0d;
                if (relativeToOriginalSize && Type == SpreadsheetGear.Shapes.ShapeType.Picture) {
                    double pixelWidth, pixelHeight, dpiX, dpiY;
                    Worksheet.getZoomState().GetImageHandler().GetPictureSize(PictureFormat, out pixelWidth, out pixelHeight, out dpiX, out dpiY);
                    // Natural width in points is pixelWidth * 72 / dpiX. For example, 300 pixels
                    // at 150 dpi is 144 points before factor is applied.
                    newWidth = System.Math.Max(pixelWidth * 72d / dpiX * factor, 0.5);
                    if (IsLockAspectRatio) {
                        newHeight = System.Math.Max(pixelHeight * 72d / dpiY * factor, 0.5);
                    }
                }
                // Middle keeps the centre fixed by moving the left edge half the growth. Any value
                // other than TopLeft or Middle keeps the right edge fixed. For example, a width
                // going from 80 to 40 with Middle moves the left edge 20 to the right.
                if (scaleFrom != SpreadsheetGear.Shapes.ScaleFrom.TopLeft) {
                    if (scaleFrom == SpreadsheetGear.Shapes.ScaleFrom.Middle) {
                        newLeft -= (newWidth - oldWidth) * 0.5;
                    } else {
                        newLeft -= newWidth - oldWidth;
                    }
                }
                if (oldLeft != newLeft) {
                    shape.Left = newLeft;
                }
                // newHeight is non-zero only for a picture with a locked aspect ratio in
                // original-size mode. The lock is suspended while both sizes are written and then
                // restored to its previous value.
                if (newHeight != 0d) {
                    bool lockAspectRatio = IsLockAspectRatio;
                    IsLockAspectRatio = false;
                    shape.Height = newHeight;
                    shape.Width = newWidth;
                    IsLockAspectRatio = lockAspectRatio;
                    return;
                }
                if (oldWidth != newWidth) {
                    shape.Width = newWidth;
                }
            }
        /// <summary>
        /// Makes this shape the worksheet window's selection through a one-shape ShapeRange.
        /// replace is passed straight to SetSelection. Selection fails with
        /// InvalidOperationException when the shape's own chart or its owning chart protects
        /// selection.
        /// </summary>
        public void Select(bool replace) {
                this.CheckSheetValid();
                Worksheet.CheckShapeEditable(this);
                ChartImpl clientChart = ClientChart;
                // && binds tighter than ||. Either this shape hosts a chart whose ProtectSelection
                // is set, or the shape lives inside a chart whose selection is protected.
                if (HasChart && Chart.ProtectSelection || clientChart != null && clientChart.IsSelectionProtected()) {
                    throw new System.InvalidOperationException(Worksheet.cjn().ShapeSelectionProtected);
                }
                ((SpreadsheetGear.IWorksheetWindowInfo)Worksheet.GetWindowInfo()).SetSelection(new ShapeRange(Client, this), replace);
            }
        /// <summary>
        /// Moves the shape one step back in z-order within its own list. Grouped shapes reorder
        /// inside the parent group; top-level shapes reorder in the collection's list, which is
        /// created if it does not yet exist. A ZOrder change notification follows.
        /// BeginChange(false) skips the protection check here.
        /// </summary>
        public void SendBackward() {
                this.BeginChange(false);
                if (IsChild) {
                    _parentGroup.ChildShapes.SendBackward(this);
                } else {
                    _shapes.EnsureChildShapes(true).SendBackward(this);
                }
                this.NotifyChanged(ShapeChange.ZOrder);
            }
        /// <summary>
        /// Same routing as SendBackward but moves the shape to the back of its list, then notifies
        /// the ZOrder change.
        /// </summary>
        public void SendToBack() {
                this.BeginChange(false);
                if (IsChild) {
                    _parentGroup.ChildShapes.SendToBack(this);
                } else {
                    _shapes.EnsureChildShapes(true).SendToBack(this);
                }
                this.NotifyChanged(ShapeChange.ZOrder);
            }
        /// <summary>
        /// Binds the shape to its worksheet, collection and optional parent group, and starts an
        /// empty property list owned by this shape. When a collection is given and countShape is
        /// true, the collection's shape reference count rises by one. Clone always passes true.
        /// </summary>
        internal ShapeImpl(Worksheet worksheet, ShapeFactory.ShapeImpl.ShapeCollection shapes, ShapeFactory.ShapeImpl parentGroup, bool countShape = true) {
                _worksheet = worksheet;
                _shapes = shapes;
                _parentGroup = parentGroup;
                _properties = new global::ShapeProperty.ShapePropertyList(this);
                if (shapes != null & countShape) {
                    shapes.AddShapeRefs(1);
                }
            }
        internal ShapeFactory.ShapeImpl.ChildShapeCollection ChildShapes {
                get {
                    return _childShapes;
                }
            }
        /// <summary>
        /// The object that owns the shapes. Without a collection, the worksheet itself serves as
        /// the client handle; otherwise the collection's owner does, which may be a chart.
        /// </summary>
        internal ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle Client {
                get {
                    if (_shapes == null) {
                        ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle client = Worksheet;
                        return client;
                    }
                    return _shapes.GetOwner();
                }
            }
        /// <summary>
        /// Non-null only when the owning client is a chart. Protection checks use it to honour the
        /// chart's selection and formatting locks.
        /// </summary>
        internal ChartImpl ClientChart {
                get {
                    return (object)Client as ChartImpl;
                }
            }
        internal ShapeFactory.ShapeClientKind ClientType {
                get {
                    return Client.ClientType;
                }
            }
        /// <summary>
        /// Returns the obj record's value source, or None when the shape has no obj record.
        /// Autofilter and data-validation dropdowns are told apart this way.
        /// </summary>
        internal ObjRecord.ValueSourceKind InternalDropdownType {
                get {
                    if (_obj != null) {
                        return _obj.GetValueSource();
                    }
                    return ObjRecord.ValueSourceKind.None;
                }
            }
        internal bool IsAutoFilterDropdown {
                get {
                    if (_obj != null && _obj.GetValueSource() == ObjRecord.ValueSourceKind.AutoFilter) {
                        return true;
                    }
                    return false;
                }
            }
        public bool IsChild {
                get {
                    return (_flags & ShapeFactory.ShapeFlags.Child) != 0;
                }
            }
        internal bool IsGroup {
                get {
                    return (_flags & ShapeFactory.ShapeFlags.Group) != 0;
                }
            }
        internal bool IsPatriarch {
                get {
                    return (_flags & ShapeFactory.ShapeFlags.Patriarch) != 0;
                }
            }
        internal bool IsUnsupported {
                get {
                    return _unsupported;
                }
            }
        internal bool IsValid {
                get {
                    return (_flags & ShapeFactory.ShapeFlags.Deleted) == 0;
                }
            }
        /// <summary>
        /// True only when the shape lives in a chart and is either a form control itself or a group
        /// whose first-child chain ends in one.
        /// </summary>
        internal bool HasChartControl {
                get {
                    return Client.ClientType == ShapeFactory.ShapeClientKind.Chart && (ObjIsControl || GroupHasControl);
                }
            }
        private bool ObjIsControl {
                get {
                    return _obj != null && ShapeFactory.GetShapeType(_obj.GetObjType()) == SpreadsheetGear.Shapes.ShapeType.FormControl;
                }
            }
        /// <summary>
        /// Inspects only the first child, recursing through nested groups by first child. A group
        /// whose first child is a subgroup starting with a button returns true. A group whose
        /// control is not first returns false.
        /// </summary>
        private bool GroupHasControl {
                get {
                    return _childShapes != null && _childShapes.Count > 0 && (_childShapes.FirstShape.ObjIsControl || _childShapes.FirstShape.GroupHasControl);
                }
            }
        internal ShapeFactory.ShapeImpl.ShapeCollection ParentShapes {
                get {
                    return _shapes;
                }
            }
        /// <summary>
        /// Gives the list this shape is ordered in: the collection's list for top-level shapes, and
        /// the parent group's children for grouped shapes.
        /// </summary>
        internal ShapeFactory.ShapeImpl.ChildShapeCollection ParentShapesList {
                get {
                    if (_parentGroup == null) {
                        return _shapes.GetChildShapes();
                    }
                    return _parentGroup.ChildShapes;
                }
            }
        internal ShapeFactory.ShapeImpl Next {
                get {
                    return _next;
                }
            }
        internal ShapeFactory.ShapeImpl Prev {
                get {
                    return _prev;
                }
            }
        internal ShapeFactory.ShapeCode _Type {
                get {
                    return _type;
                }
                set {
                    _type = value;
                }
            }
        public Worksheet Worksheet {
                get {
                    return _worksheet;
                }
            }
        public Workbook Workbook {
                get {
                    return _worksheet.GetWorkbook();
                }
            }
        private void CheckSheetValid() {
                Worksheet.cjl();
            }
        /// <summary>
        /// The shared guard before edits. It runs Worksheet.cjl(), then the protection check only
        /// when asked, then CheckShapeEditable. Protection errors are therefore raised before
        /// editability errors.
        /// </summary>
        private void BeginChange(bool checkProtection = false) {
                Worksheet.cjl();
                if (checkProtection) {
                    this.CheckNotProtected();
                }
                Worksheet.CheckShapeEditable(this);
            }
        /// <summary>
        /// | binds tighter than &amp;&amp;, so when HasChart is true both GetProtectFormatting and
        /// IsEmbeddedInShapes run and embedded is always assigned. An embedded chart reports
        /// CannotEditEmbeddedChart even if formatting is also protected. With no chart, embedded
        /// stays false and an owning chart's formatting lock reports ChartFormattingProtected.
        /// </summary>
        private void CheckCanEdit() {
                bool embedded = false;
                if (HasChart && _chart.GetProtectFormatting() | (embedded = _chart.IsEmbeddedInShapes()) || ClientChart != null && ClientChart.IsFormattingProtected()) {
                    throw new System.InvalidOperationException(embedded ? Worksheet.cjn().CannotEditEmbeddedChart : Worksheet.cjn().ChartFormattingProtected);
                }
                Worksheet.CheckShapeEditable(this);
            }
        /// <summary>
        /// Embedding is checked before the owning chart's formatting lock, so a shape matching both
        /// gets CannotEditEmbeddedChart.
        /// </summary>
        private void CheckNotProtected() {
                if (HasChart && _chart.IsEmbeddedInShapes()) {
                    throw new System.InvalidOperationException(Worksheet.cjn().CannotEditEmbeddedChart);
                }
                if (ClientChart != null && ClientChart.IsFormattingProtected()) {
                    throw new System.InvalidOperationException(Worksheet.cjn().ChartFormattingProtected);
                }
            }
        /// <summary>
        /// Guard for text formatting edits. It uses CheckTextEditable rather than
        /// CheckShapeEditable and performs no protection check.
        /// </summary>
        private void BeginFormatChange() {
                Worksheet.cjl();
                Worksheet.CheckTextEditable(this);
            }
        /// <summary>
        /// Recomputes a group's box as the union of its children's anchors. For example, children
        /// spanning (0,0)-(10,10) and (5,-2)-(20,8) give left 0, top -2, right 20, bottom 10, width
        /// 20 and height 12. The group must have at least one child, since FirstShape is
        /// dereferenced without a check.
        /// </summary>
        private void UpdateGroupBounds() {
                ShapeFactory.ShapeImpl child = _childShapes.FirstShape;
                ShapeFactory.ShapeImpl.ChildAnchor anchor = child._childAnchor;
                double left = anchor.Left;
                double top = anchor.Top;
                double right = anchor.Right;
                double bottom = anchor.Bottom;
                while ((child = child.Next) != null) {
                    anchor = child._childAnchor;
                    if (anchor.Left < left) {
                        left = anchor.Left;
                    }
                    if (anchor.Top < top) {
                        top = anchor.Top;
                    }
                    if (anchor.Right > right) {
                        right = anchor.Right;
                    }
                    if (anchor.Bottom > bottom) {
                        bottom = anchor.Bottom;
                    }
                }
                double width = right - left;
                double height = bottom - top;
                // A client anchor means a top-level group. Its sheet bounds are replaced only when
                // one of the four values differs, and a Bounds notification follows.
                if (_clientAnchor != null) {
                    if (_clientAnchor.Left() != left || _clientAnchor.Top() != top || _clientAnchor.Width() != width || _clientAnchor.Height() != height) {
                        _clientAnchor.SetBounds(left, top, width, height);
                        this.NotifyChanged(ShapeChange.Bounds);
                        return;
                    }
                } else {
                    // A nested group has no client anchor. The parent's children are suspended to
                    // absolute bounds while this group's child anchor changes and the change
                    // propagates upward. On resume they are re-expressed relative to the possibly
                    // new parent box, so siblings do not visually move.
                    _parentGroup.SuspendChildAnchors();
                    // Propagation stops as soon as a level's child anchor reports that it did not
                    // change; otherwise the parent recomputes its own union.
                    if (_childAnchor.SetBounds(left, top, width, height)) {
                        this.NotifyChanged(ShapeChange.Bounds);
                        _parentGroup.UpdateGroupBounds();
                    }
                    _parentGroup.ResumeChildAnchors();
                }
            }
        /// <summary>
        /// Runs Suspend on every child. The delegate is created on first use and kept in a static
        /// field so later calls reuse it.
        /// </summary>
        private void SuspendChildAnchors() {
            _childShapes.ForEach(ShapeFactory.ShapeImpl.AnchorActions.resizeAction ?? (ShapeFactory.ShapeImpl.AnchorActions.resizeAction = new System.Action<ShapeFactory.ShapeImpl>(ShapeFactory.ShapeImpl.AnchorActions.Instance.Suspend)));
        }
        private void ResumeChildAnchors() {
            _childShapes.ForEach(ShapeFactory.ShapeImpl.AnchorActions.resumeAction ?? (ShapeFactory.ShapeImpl.AnchorActions.resumeAction = new System.Action<ShapeFactory.ShapeImpl>(ShapeFactory.ShapeImpl.AnchorActions.Instance.Resume)));
        }
        /// <summary>
        /// Cached delegates for SuspendChildAnchors and ResumeChildAnchors: a suspended child holds
        /// absolute bounds, a resumed one bounds relative to its group.
        /// </summary>
        internal sealed class AnchorActions {
            /// <summary>
            /// Single instance the cached Suspend and Resume delegates are bound to.
            /// </summary>
            internal static readonly AnchorActions Instance = new AnchorActions();
            internal static System.Action<ShapeFactory.ShapeImpl> resizeAction;
            internal static System.Action<ShapeFactory.ShapeImpl> resumeAction;
            internal void Suspend(ShapeFactory.ShapeImpl shape) {
                shape._childAnchor.Unbind(shape);
            }
            internal void Resume(ShapeFactory.ShapeImpl shape) {
                shape._childAnchor.ToGroupRelative(shape);
            }
        }
        /// <summary>
        /// Guard for operations that only make sense when the shapes belong to a worksheet rather
        /// than a chart.
        /// </summary>
        private void CheckWorksheetClient() {
                if (ClientType != ShapeFactory.ShapeClientKind.Worksheet) {
                    throw new System.InvalidOperationException("Operation is only valid on worksheets.");
                }
            }
        /// <summary>
        /// Reads only require the sheet check; no protection or editability rules apply.
        /// </summary>
        void IShapePropertySource.CheckRead() {
                Worksheet.cjl();
            }
        /// <summary>
        /// Property writes need the chart formatting and editability checks. The listed
        /// form-control types refuse any property write with CannotModifyControl. Other obj types,
        /// such as OptionButton, and shapes without an obj record pass.
        /// </summary>
        void IShapePropertySource.CheckWrite() {
                this.CheckCanEdit();
                if (_obj != null) {
                    switch (_obj.GetObjType()) {
                    case ObjRecord.ObjType.Button:
                    case ObjRecord.ObjType.Label:
                    case ObjRecord.ObjType.Spinner:
                    case ObjRecord.ObjType.ScrollBar:
                    case ObjRecord.ObjType.ListBox:
                    case ObjRecord.ObjType.GroupBox:
                    case ObjRecord.ObjType.ComboBox:
                        throw new System.InvalidOperationException(Workbook.GetWorkbookSetCulture().CannotModifyControl);
                    }
                }
            }
        /// <summary>
        /// Text edits go through BeginChange without the protection check.
        /// </summary>
        internal void BeginTextChange() {
                this.BeginChange(false);
            }
        void ITextBodySource.CheckRead() {
                Worksheet.cjl();
            }
        void ITextBodySource.CheckWrite() {
                this.BeginChange(false);
            }
        /// <summary>
        /// textOnly is not consulted; every text write uses the format-change guard with its
        /// text-editability check.
        /// </summary>
        void ITextBodySource.CheckTextWrite(bool textOnly) {
                this.BeginFormatChange();
            }
        internal bool HasStyle {
                get {
                    return _style != null;
                }
            }
        /// <summary>
        /// Lets the collection invalidate group state tied to a newly added obj type. A shape
        /// without a collection does nothing.
        /// </summary>
        internal void NotifyObjTypeAdded(ObjRecord.ObjType objType) {
                if (_shapes != null) {
                    _shapes.InvalidateGroupsFor(objType);
                }
            }
        /// <summary>
        /// Deep-copies the shape into a target collection and group. A patriarch copy gets fresh
        /// ids and becomes the collection's root. Other copies get ids allocated by obj type, value
        /// source and chart-control grouping, so a non-patriarch source must have an obj record
        /// here. Copying without a collection keeps the original ids. Chart, children, anchors,
        /// obj, text, properties and style are cloned onto the copy.
        /// </summary>
        internal ShapeFactory.ShapeImpl Clone(Worksheet worksheet, ShapeFactory.ShapeImpl.ShapeCollection shapes, ShapeFactory.ShapeImpl parentGroup) {
                ShapeFactory.ShapeImpl copy = new ShapeFactory.ShapeImpl(worksheet, shapes, parentGroup, true);
                int id, shapeID, objID;
                if (shapes != null) {
                    if (IsPatriarch) {
                        id = shapes.NextObjectId();
                        shapeID = shapes.NextShapeNumber();
                        objID = 0;
                        shapes.SetRootShape(copy);
                    } else {
                        // Only a group in a chart whose first-child chain holds a form control
                        // passes true to the id allocation.
                        bool groupHasControl = IsGroup && ClientType == ShapeFactory.ShapeClientKind.Chart && GroupHasControl;
                        shapes.AllocateIds(_obj.GetObjType(), _obj.GetValueSource(), groupHasControl, out id, out shapeID, out objID);
                    }
                } else {
                    id = _id;
                    shapeID = _shapeID;
                    objID = 0;
                }
                copy._id = id;
                copy._shapeID = shapeID;
                if (_chart != null) {
                    copy._chart = _chart.Clone(worksheet, copy);
                }
                if (_childShapes != null) {
                    // Children are cloned into the copy's own child list through the ref
                    // parameter. The parent group's child list, when there is one, is passed along
                    // with the target collection.
                    _childShapes.CloneTo(shapes, parentGroup != null ? parentGroup._childShapes : null, copy, ref copy._childShapes);
                }
                if (_clientAnchor != null) {
                    copy._clientAnchor = _clientAnchor.Clone(copy);
                }
                if (_childAnchor != null) {
                    // The copy receives a fresh child anchor that is then filled from this shape's
                    // anchor, rather than sharing the instance.
                    copy.EnsureChildAnchor().CopyFrom(_childAnchor);
                }
                if (_obj != null) {
                    copy._obj = _obj.Clone(copy, objID);
                }
                // Client data is assigned directly rather than cloned, and the flags are copied as
                // they are, including group, child and patriarch bits.
                copy._clientData = _clientData;
                copy._flags = _flags;
                if (_text != null) {
                    copy._text = _text.Clone(copy);
                }
                // Replaces the list the constructor created with a new one owned by the copy, then
                // fills it from this shape's properties.
                copy._properties = new global::ShapeProperty.ShapePropertyList(copy);
                copy._properties.CopyFrom(_properties);
                if (_style != null) {
                    copy._style = new ShapeStyle(_style);
                }
                copy._type = _type;
                copy._cachedSortedType = _cachedSortedType;
                return copy;
            }
        /// <summary>
        /// Compares names with the comparer from Worksheet.cjn() rather than plain string equality.
        /// </summary>
        internal bool NameEquals(string name) {
                return Worksheet.cjn().NamesEqual(Name, name);
            }
        /// <summary>
        /// Depth-first search: this shape first, then its children. ObjID is -1 when there is no
        /// obj record, so searching for -1 matches the first shape without one.
        /// </summary>
        internal ShapeFactory.ShapeImpl FindByObjID(int objID) {
                if (ObjID == objID) {
                    return this;
                }
                if (_childShapes != null) {
                    return _childShapes.FindByObjID(objID);
                }
                return null;
            }
        internal ShapeFactory.ShapeImpl FindByMsoID(int msoID) {
                if (MsoID == msoID) {
                    return this;
                }
                if (_childShapes != null) {
                    return _childShapes.FindByMsoID(msoID);
                }
                return null;
            }
        /// <summary>
        /// Matches only a name stored as the ShapeName property, using case-sensitive ordinal
        /// string.Equals. A shape whose name is not stored as that property is not found here.
        /// Children are searched after this shape.
        /// </summary>
        internal ShapeFactory.ShapeImpl FindByNameProperty(string name) {
                global::ShapeProperty property;
                int index;
                property = _properties.Find(global::ShapeProperty.PropertyId.ShapeName, out index);
                if (property != null && string.Equals(name, property.StringValue)) {
                    return this;
                }
                if (_childShapes != null) {
                    return _childShapes.FindByNameProperty(name);
                }
                return null;
            }
        /// <summary>
        /// Passes a formula adjustment down in a fixed order: children, obj formulas, chart
        /// references, the cell anchor and text references. Each part updates only if it exists.
        /// </summary>
        internal void AdjustReferences(FormulaCore.FormulaAdjuster request) {
                if (_childShapes != null) {
                    _childShapes.AdjustReferences(request);
                }
                if (_obj != null) {
                    _obj.UpdateReferences(request);
                }
                if (_chart != null) {
                    _chart.Remap(request);
                }
                if (_clientAnchor != null) {
                    _clientAnchor.ApplyRangeChange(request);
                }
                if (_text != null) {
                    _text.AdjustReferences(request, Worksheet);
                }
            }
        /// <summary>
        /// Post-order traversal: every descendant is visited before this shape.
        /// </summary>
        internal void ForEachShape(System.Action<ShapeFactory.ShapeImpl> action) {
                if (_childShapes != null) {
                    _childShapes.ForEachRecursive(action);
                }
                action.Invoke(this);
            }
        /// <summary>
        /// Re-activates state when the shape joins a sheet. Children come first, then the obj
        /// record is revalidated and the chart commits its cached state. Detach performs the
        /// reverse resets in the same order.
        /// </summary>
        internal void Attach() {
                if (_childShapes != null) {
                    _childShapes.Attach();
                }
                if (_obj != null) {
                    _obj.Revalidate();
                }
                if (_chart != null) {
                    _chart.CommitCachedState();
                }
            }
        internal void Detach() {
                if (_childShapes != null) {
                    _childShapes.Detach();
                }
                if (_obj != null) {
                    _obj.ResetRefresh();
                }
                if (_chart != null) {
                    _chart.ResetCachedState();
                }
            }
        internal bool IsComment {
                get {
                    return _obj != null && _obj.GetObjType() == ObjRecord.ObjType.Comment;
                }
            }
        /// <summary>
        /// Only comments with text whose FitShapeToText property is on have their size computed
        /// from the text.
        /// </summary>
        internal bool IsCalcAutoSizeText {
                get {
                    return IsComment && HasText && Properties.FitShapeToText;
                }
            }
        /// <summary>
        /// index is ignored; a single control text body is created on first use.
        /// </summary>
        TextBody ITextBodySource.GetTextBody(int index) {
                return this.EnsureControlText();
            }
        internal TextBody EnsureControlText() {
                if (_text != null) {
                    return _text;
                }
                // New control text starts locked, anchored in the middle and centred.
                return _text = new TextBody(this, (string)null, TextBody.TextFlags.LockText | TextBody.TextFlags.AnchorMiddle | TextBody.TextFlags.AlignCenter);
            }
        /// <summary>
        /// True when any child needs an update or the cell anchor has unresolved positions.
        /// </summary>
        internal bool NeedsLayoutUpdate() {
                return _childShapes != null && _childShapes.NeedsUpdate() || _clientAnchor != null && _clientAnchor.NeedsResolve();
            }
        /// <summary>
        /// Propagates a row or column insert or delete to children and invalidates the cell anchor.
        /// The chart is told whether this was an insert and whether rows moved so that its user
        /// shapes update.
        /// </summary>
        internal void OnCellsShifted(int firstRow, int firstColumn, int lastRow, int lastColumn, bool rows, bool insert, bool moveShapes) {
                if (_childShapes != null) {
                    _childShapes.OnCellsShifted(firstRow, firstColumn, lastRow, lastColumn, rows, insert, moveShapes);
                }
                if (_clientAnchor != null) {
                    _clientAnchor.InvalidateAfter(firstRow, firstColumn, lastRow, lastColumn, rows, insert, moveShapes);
                }
                this.NotifyChart(insert, rows);
            }
        /// <summary>
        /// first and second are passed through unchanged to children, the anchor and the chart.
        /// </summary>
        internal void OnSheetChanged(bool first, bool second) {
                if (_childShapes != null) {
                    _childShapes.OnSheetChanged(first, second);
                }
                if (_clientAnchor != null) {
                    _clientAnchor.Invalidate(first, second);
                }
                this.NotifyChart(first, second);
            }
        private void NotifyChart(bool first, bool second) {
            if (_chart != null) {
                _chart.UpdateUserShapes(first, second);
            }
        }
        internal ChartImpl EnsureChart() {
                if (_chart != null) {
                    return _chart;
                }
                return _chart = new ChartImpl(Worksheet, this);
            }
        /// <summary>
        /// Creates the child list on first use; the collection's constructor stores itself into
        /// _childShapes through the ref parameter.
        /// </summary>
        internal ShapeFactory.ShapeImpl.ChildShapeCollection EnsureChildShapes(ShapeFactory.ShapeImpl.ChildShapeCollection parentList) {
                if (_childShapes != null) {
                    return _childShapes;
                }
                new ShapeFactory.ShapeImpl.ChildShapeCollection(Client, parentList, ref _childShapes);
                return _childShapes;
            }
        /// <summary>
        /// Adds the on-screen pixel boxes of this shape and its children to sink for the visible
        /// cell range. Comments also add their note cell, and a popped-up comment is drawn beside
        /// its cell rather than at its anchor. Shapes without a cell anchor contribute nothing.
        /// </summary>
        internal void CollectBounds(ShapeBoundsSink sink, RenderDevice scale, bool showObjects, ref GridRect visibleRange, ref GridRect paneRange) {
                if (_clientAnchor == null) {
                    return;
                }
                // The anchor is brought current and resolved before its cell bounds are read, so
                // the row and column limits reflect the latest sizes.
                _clientAnchor.EnsureCurrent();
                _clientAnchor.ResolveAnchors();
                int firstRow = _clientAnchor.Row();
                int lastRow = _clientAnchor.BottomRow();
                int firstColumn = _clientAnchor.Column();
                int lastColumn = _clientAnchor.RightColumn();
                bool noteVisible = false;
                Comment note = Note;
                GridRect noteCell;
                noteCell = default(GridRect);
                ShapeFactory.ShapeImpl.GroupState poppedUp;
                bool isPoppedUp, visible;
                int noteRow, noteColumn;
                GridRect noteArea;
                if (note != null) {
                    noteRow = note.Row;
                    noteColumn = note.Column;
                    // A comment whose cell row or column is hidden contributes nothing at all, not
                    // even its note cell.
                    if (Worksheet.IsRowHidden(noteRow) || Worksheet.IsColumnHidden(noteColumn)) {
                        return;
                    }
                    noteCell = new GridRect(noteRow, noteColumn);
                    // The note cell widens to its merged area, and the test area also covers the
                    // comment's own cells. A comment whose cell is off-screen but whose box is
                    // visible still counts as visible.
                    Worksheet.ExpandMerged(ref noteCell);
                    noteArea = noteCell;
                    noteArea.Union(firstRow, firstColumn, lastRow, lastColumn);
                    if (visibleRange.Intersects(noteArea)) {
                        sink.Add(scale, this, noteCell);
                        noteVisible = true;
                    }
                }
                poppedUp = PoppedUp;
                isPoppedUp = poppedUp != ShapeFactory.ShapeImpl.GroupState.None;
                ObjRecord.ValueSourceKind dropdownType = InternalDropdownType;
                // AutoFilter dropdowns show when not hidden and in range. Data-validation
                // dropdowns show only while popped up. Comments show when popped up or when
                // unhidden, objects are shown and the note is visible. Every other shape needs
                // unhidden, objects shown and an intersection with the range.
                switch (dropdownType) {
                case ObjRecord.ValueSourceKind.AutoFilter:
                    visible = !Hidden && visibleRange.Intersects(firstRow, firstColumn, lastRow, lastColumn);
                    break;
                case ObjRecord.ValueSourceKind.DataValidation:
                    visible = isPoppedUp && visibleRange.Intersects(firstRow, firstColumn, lastRow, lastColumn);
                    break;
                default:
                    if (note != null) {
                        visible = isPoppedUp || !Hidden & showObjects & noteVisible;
                    } else {
                        visible = !Hidden & showObjects && visibleRange.Intersects(firstRow, firstColumn, lastRow, lastColumn);
                    }
                    break;
                }
                int left, top, width, outerWidth, height, outerHeight;
                // GetVisibleBounds can still reject a visible shape. In that case nothing is added
                // for it or its children.
                if (visible && _clientAnchor.GetVisibleBounds(scale, Worksheet, visibleRange.MinRow, visibleRange.MinColumn, out left, out top, out width, out height, out outerWidth, out outerHeight)) {
                    double lineWeight;
                    int lineWidthX, lineWidthY, outerLeft, outerTop;
                    // A popped-up comment is repositioned next to its note cell using the
                    // worksheet's comment offset. If the note cell was not visible, the shape is
                    // skipped entirely.
                    if (poppedUp == ShapeFactory.ShapeImpl.GroupState.Popup && note != null) {
                        if (!noteVisible) {
                            return;
                        }
                        double noteLeft, noteTop;
                        Worksheet.GetCommentOffset(_clientAnchor.Width(), _clientAnchor.Height(), ref noteCell, ref visibleRange, ref paneRange, out noteLeft, out noteTop);
                        left = scale.PointsToPixelsX(noteLeft);
                        top = scale.PointsToPixelsY(noteTop);
                    }
                    lineWeight = _properties.GetLine().GetWeight();
                    // The outer box grows by the line width in pixels plus one, split around the
                    // edge. If PointsToPixelsX returns 1, lineWidthX is 2, so the outer box starts
                    // one pixel further left and is two pixels wider.
                    lineWidthX = scale.PointsToPixelsX(lineWeight) + 1;
                    lineWidthY = scale.PointsToPixelsY(lineWeight) + 1;
                    outerLeft = left - lineWidthX / 2;
                    outerTop = top - lineWidthY / 2;
                    outerWidth += lineWidthX;
                    outerHeight += lineWidthY;
                    // A shape is added when its outer box has area, or when its note is visible
                    // even with an empty box. Children are positioned inside the inner bounds.
                    if ((outerWidth > 0 && outerHeight > 0) | noteVisible) {
                        IntRect bounds = new IntRect(left, top, width, height);
                        IntRect outerBounds = new IntRect(outerLeft, outerTop, outerWidth, outerHeight);
                        sink.Add(scale, this, bounds, outerBounds);
                        if (_childShapes != null) {
                            _childShapes.CollectBounds(sink, scale, ref bounds);
                        }
                    }
                }
            }
        /// <summary>
        /// Variant without a visible range. No comment or dropdown rules apply: a visible shape
        /// with an anchor adds its pixel box as both inner and outer bounds, then its children.
        /// </summary>
        internal void CollectBounds(ShapeBoundsSink sink, RenderDevice scale, bool showObjects) {
                if (!showObjects || Hidden || _clientAnchor == null) {
                    return;
                }
                int left, top, width, height;
                _clientAnchor.GetPixelOffsets(scale, out left, out top, out width, out height);
                IntRect bounds = new IntRect(left, top, width, height);
                sink.Add(scale, this, bounds, bounds);
                if (_childShapes != null) {
                    _childShapes.CollectBounds(sink, scale, ref bounds);
                }
            }
        /// <summary>
        /// Child anchors hold fractions of the parent box. For example, with a parent at (50,20)
        /// sized 200x100 and a child at left 0.25, top 0.5, width 0.5 and height 0.25, the child
        /// lands at (100,70) sized 100x25. A parent with zero width or height skips the child and
        /// all its descendants.
        /// </summary>
        internal void CollectChildBounds(ShapeBoundsSink sink, RenderDevice scale, ref IntRect parentBounds) {
                int parentWidth = parentBounds.GetWidth();
                int parentHeight = parentBounds.GetHeight();
                if (parentWidth > 0 && parentHeight > 0) {
                    int parentLeft = parentBounds.GetX();
                    int parentTop = parentBounds.GetY();
                    int left = parentLeft + (int)System.Math.Round(_childAnchor.GetFlippedLeft(this) * parentWidth);
                    int top = parentTop + (int)System.Math.Round(_childAnchor.GetFlippedTop(this) * parentHeight);
                    int width = (int)System.Math.Round(_childAnchor.Width * parentWidth);
                    int height = (int)System.Math.Round(_childAnchor.Height * parentHeight);
                    IntRect bounds = new IntRect(left, top, width, height);
                    sink.Add(scale, this, bounds, bounds);
                    if (_childShapes != null) {
                        _childShapes.CollectBounds(sink, scale, ref bounds);
                    }
                }
            }
        /// <summary>
        /// Accumulates layout statistics into the collection's LayoutState and widens printArea. It
        /// notes missing ids, counts non-group shapes, and counts non-internal form controls and
        /// option buttons. For worksheets it also records comment cell extents and adds comments
        /// printed in place and printable objects to the print area. _shapes must be non-null.
        /// </summary>
        internal void UpdateLayoutState(ref GridRect printArea) {
                ShapeFactory.ShapeImpl.ShapeCollection shapes = _shapes;
                // The ref local updates the field in place. Once any shape with id 0 sets it, it
                // stays true.
                ref bool needsIds = ref shapes.LayoutState.NeedsIds;
                needsIds = needsIds | _id == 0;
                if (!IsGroup) {
                    shapes.LayoutState.ShapeCount++;
                }
                // Chart clients only count controls. Cell extents and print areas apply to
                // non-chart clients.
                if (ClientType == ShapeFactory.ShapeClientKind.Chart) {
                    if (ObjIsControl && !_obj.IsInternal()) {
                        shapes.LayoutState.ControlCount += 1;
                        if (_obj.GetObjType() == ObjRecord.ObjType.OptionButton) {
                            shapes.LayoutState.OptionButtonCount += 1;
                        }
                    }
                } else {
                    ShapeFactory.ShapeImpl.ClientAnchor printAnchor = null;
                    Comment note = Note;
                    if (note != null) {
                        int row = note.Row;
                        int column = note.Column;
                        if (row < shapes.LayoutState.MinRow) {
                            shapes.LayoutState.MinRow = row;
                        }
                        if (row > shapes.LayoutState.MaxRow) {
                            shapes.LayoutState.MaxRow = row;
                        }
                        if (column < shapes.LayoutState.MinColumn) {
                            shapes.LayoutState.MinColumn = column;
                        }
                        if (column > shapes.LayoutState.MaxColumn) {
                            shapes.LayoutState.MaxColumn = column;
                        }
                        // Comments enter the print area only when the page setup prints comments
                        // in place. Their own box is added below, like other printable shapes.
                        if (Worksheet.GetPageSetup().PrintComments == SpreadsheetGear.PrintLocation.InPlace) {
                            printArea.Include(row, column);
                            printAnchor = _clientAnchor;
                        }
                    } else {
                        if (ObjIsControl && !_obj.IsInternal()) {
                            shapes.LayoutState.ControlCount += 1;
                            if (_obj.GetObjType() == ObjRecord.ObjType.OptionButton) {
                                shapes.LayoutState.OptionButtonCount += 1;
                            }
                        }
                        if (PrintObject) {
                            printAnchor = _clientAnchor;
                        }
                    }
                    // Printable boxes are skipped when the workbook hides drawing objects.
                    // Otherwise the resolved anchor cells are unioned into the print area.
                    if (printAnchor != null && Worksheet.GetWorkbook().DisplayDrawingObjects != SpreadsheetGear.DisplayDrawingObjects.Hide) {
                        printAnchor.EnsureCurrent();
                        printAnchor.ResolveAnchors();
                        printArea.Union(printAnchor.Row(), printAnchor.Column(), printAnchor.BottomRow(), printAnchor.RightColumn());
                    }
                }
                // Children are processed after this shape, and the chart resets its user-shape
                // layout against the same print area.
                if (_childShapes != null) {
                    _childShapes.UpdateLayoutState(ref printArea);
                }
                if (_chart != null) {
                    _chart.ResetUserShapeLayout(ref printArea);
                }
            }
        internal int ObjID {
                get {
                    if (_obj != null) {
                        return _obj.GetObjectId();
                    }
                    return -1;
                }
            }
        /// <summary>
        /// Creates the text body on first use. Comment shapes get a Comment body and all other
        /// types a plain TextBody.
        /// </summary>
        internal TextBody EnsureText() {
                if (_text != null) {
                    return _text;
                }
                return _text = Type != SpreadsheetGear.Shapes.ShapeType.Comment ? new TextBody(this, (string)null) : new Comment(this, (string)null);
            }
        /// <summary>
        /// notify is only passed on when removing the last child deletes this group.
        /// </summary>
        private void RemoveChild(ShapeFactory.ShapeImpl child, bool notify) {
                // Removing the last child clears the collection and deletes the group, which is then
                // empty.
                _childShapes.Remove(child);
                if (_childShapes.Count == 0) {
                    _childShapes = null;
                    this.Delete(notify);
                }
            }
        public void ClearUnsupported() {
                _unsupported = false;
            }
        public void MarkUnsupported() {
                _unsupported = true;
            }
        /// <summary>
        /// Maps a property category to a change notification. Text categories report Text and all
        /// others report Format. A Layout change with a cell anchor first switches a fit-to-text
        /// shape from MoveAndSize to Move placement, then resets the anchor's size.
        /// </summary>
        public void OnPropertyChanged(PropertyCategory category) {
                ShapeChange change = ShapeChange.Format;
                if (category != PropertyCategory.Text) {
                    if (category == PropertyCategory.Layout && _clientAnchor != null) {
                        if (Properties.FitShapeToText && _clientAnchor.GetPlacement() == SpreadsheetGear.Shapes.Placement.MoveAndSize) {
                            _clientAnchor.SetPlacement(SpreadsheetGear.Shapes.Placement.Move);
                        }
                        _clientAnchor.ResetSize();
                    }
                } else {
                    change = ShapeChange.Text;
                }
                this.NotifyChanged(change);
            }
        /// <summary>
        /// Makes sure this shape, its obj record and all descendants have ids before saving, then
        /// calls the chart's hdt().
        /// </summary>
        internal void PrepareForSave() {
                this.EnsureId();
                if (_obj != null) {
                    _obj.EnsureObjectId(this);
                }
                if (_childShapes != null) {
                    _childShapes.PrepareForSave();
                }
                if (_chart != null) {
                    _chart.hdt();
                }
            }
        /// <summary>
        /// Assigns the next object id once. A regular shape without a stored name whose id now
        /// differs from its shape number gets its current Name written as the ShapeName property.
        /// Name is read after _id has been set.
        /// </summary>
        private void EnsureId() {
                if (_id == 0) {
                    _id = ParentShapes.NextObjectId();
                    int index;
                    if (!IsPatriarch && InternalDropdownType == ObjRecord.ValueSourceKind.None && _id != _shapeID && _properties.Find(global::ShapeProperty.PropertyId.ShapeName, out index) == null) {
                        _properties.SetString(global::ShapeProperty.PropertyId.ShapeName, Name);
                    }
                }
            }
        /// <summary>
        /// Sets type-based defaults. Comments and lines use the per-type overload, auto shapes use
        /// ApplyAutoShapeDefaults, charts get fixed property values, and other types are left
        /// unchanged.
        /// </summary>
        private void ApplyDefaultProperties(bool isNew) {
                global::ShapeProperty.ShapePropertyList properties = _properties;
                SpreadsheetGear.Shapes.ShapeType type = Type;
                switch (type) {
                case SpreadsheetGear.Shapes.ShapeType.Comment:
                case SpreadsheetGear.Shapes.ShapeType.Line:
                    // Comments and lines use their type defaults.
                    this.ApplyDefaultProperties(type);
                    return;
                case SpreadsheetGear.Shapes.ShapeType.AutoShape:
                    this.ApplyAutoShapeDefaults(AutoShapeType);
                    return;
                case SpreadsheetGear.Shapes.ShapeType.Chart:
                    properties.SetUInt(global::ShapeProperty.PropertyId.ProtectionBooleans, 17039620u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217806u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillBooleans, 1048592u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.GroupBooleans, 131072u);
                    break;
                }
            }
        /// <summary>
        /// Sets fixed property values per auto-shape family, then replaces any existing style with
        /// a default one and writes its fill colour into the properties. Every branch sets the same
        /// TextBooleans value. Only the bracket, brace and arc family sets noFill, which is passed
        /// to the new style. The callout families differ only in which adjust values they set.
        /// </summary>
        internal void ApplyAutoShapeDefaults(SpreadsheetGear.Shapes.AutoShapeType autoShapeType) {
                bool noFill = false;
                global::ShapeProperty.ShapePropertyList properties = _properties;
                switch (autoShapeType) {
                case SpreadsheetGear.Shapes.AutoShapeType.Arc:
                case SpreadsheetGear.Shapes.AutoShapeType.DoubleBracket:
                case SpreadsheetGear.Shapes.AutoShapeType.DoubleBrace:
                case SpreadsheetGear.Shapes.AutoShapeType.LeftBracket:
                case SpreadsheetGear.Shapes.AutoShapeType.RightBracket:
                case SpreadsheetGear.Shapes.AutoShapeType.LeftBrace:
                case SpreadsheetGear.Shapes.AutoShapeType.RightBrace:
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217793u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillBooleans, 1048576u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.LineColor, 134217792u);
                    noFill = true;
                    break;
                case SpreadsheetGear.Shapes.AutoShapeType.UpArrow:
                case SpreadsheetGear.Shapes.AutoShapeType.DownArrow:
                case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow:
                case SpreadsheetGear.Shapes.AutoShapeType.VerticalScroll:
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextFlow, 5u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217793u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.LineColor, 134217792u);
                    break;
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1BorderandAccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2BorderandAccentBar:
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust2Value, 36720u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust4Value, 16200u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217793u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.LineColor, 134217792u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.CalloutBooleans, 786436u);
                    break;
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3BorderandAccentBar:
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust2Value, 36720u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust4Value, 16200u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust6Value, 16200u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217793u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.LineColor, 134217792u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.CalloutBooleans, 786436u);
                    break;
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4BorderandAccentBar:
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust2Value, 36720u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust4Value, 33480u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust6Value, 16200u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.Adjust8Value, 16200u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.FillColor, 134217793u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.LineColor, 134217792u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.CalloutBooleans, 786436u);
                    break;
                // Auto-shape types not listed above get protection, text anchor, text direction
                // and text flag defaults, with no colours set here.
                default:
                    properties.SetUInt(global::ShapeProperty.PropertyId.ProtectionBooleans, 262144u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.AnchorText, 1u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextDirection, 2u);
                    properties.SetUInt(global::ShapeProperty.PropertyId.TextBooleans, 524296u);
                    break;
                }
                // Runs for every auto-shape type, so any earlier style is discarded. The fill
                // colour is applied from the new style after the branch-specific values.
                _style = new ShapeStyle();
                _style.InitDefault(noFill);
                _style.ApplyFillColor(properties);
            }
    }
}
