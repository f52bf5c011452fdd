/*
 * Holds the state and editing of one drawing shape on a sheet. The shape is either placed by a
 * client anchor, which ties it to cells, or by a child anchor, which places it as a share of its
 * parent group. Public IShape members usually check the sheet, call BeginChange, write through
 * internal setters such as SetLeft or SetWidth, and then call NotifyChanged. NotifyChanged drops
 * any marked relation table, invalidates the client anchor on Position and Size changes, and then
 * passes the change to the client. Edits to a group child are wrapped in the parent's
 * SuspendChildAnchors, UpdateGroupBounds and ResumeChildAnchors calls. Name generation,
 * visibility, z-order, deletion and state refresh also pass through the same fields.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class ShapeFactory : IDrawingNode
{
    internal partial class ShapeImpl : IShape, IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource
    {
        /// <summary>
        /// Returns the shape's own _properties field, so the text body reads and writes the same
        /// property list that the shape's fill, flip and lock members use.
        /// </summary>
        ShapeProperty.ShapePropertyList TextBody.ITextBodyHost.GetShapeProperties() { return _properties; }

        /// <summary>
        /// The text body finds its sheet through this shape's Worksheet, so a shape moved to
        /// another sheet gives its text the new one.
        /// </summary>
        Worksheet TextBody.ITextBodyHost.GetSheet() { return this.Worksheet; }

        /// <summary>A change to the text is a Text change of the shape.</summary>
        void TextBody.ITextBodyHost.NotifyChanged(TextBody.ChangeKind kind) { this.NotifyChanged(ShapeChange.Text); }

        /// <summary>
        /// Returns true if any field has changed.
        /// </summary>
        internal bool SetBounds(double left, double top, double width, double height, bool lockAspectRatio, bool horizontalFlip, bool verticalFlip, bool setSize)
        {
            // Flip and aspect flags are applied before position and size; a locked ratio is
            // lifted while SetWidth and SetHeight run, so neither rescales the other side.
            bool modified = false;

            // Each flag is written only when it differs from the stored one, so modified counts
            // real changes and not calls. Calling with the current flags and bounds returns false
            // and sends nothing.
            if (IsLockAspectRatio != lockAspectRatio)
            {
                IsLockAspectRatio = lockAspectRatio;
                modified = true;
            }

            if (IsHorizontalFlip != horizontalFlip)
            {
                IsHorizontalFlip = horizontalFlip;
                modified = true;
            }

            if (IsVerticalFlip != verticalFlip)
            {
                IsVerticalFlip = verticalFlip;
                modified = true;
            }

            // SetLeft and SetTop handle both client-anchored shapes and group children. Each
            // returns whether it moved anything, and the results are ORed in so one true result is
            // kept.
            modified |= this.SetLeft(left);
            modified |= this.SetTop(top);

            // With setSize false only the flags and the position change, and the current width and
            // height stay as they are.
            if (setSize)
            {
                if (lockAspectRatio)
                    IsLockAspectRatio = false;
                modified |= this.SetWidth(width);
                modified |= this.SetHeight(height);
                // The lock is restored from the requested value, which was already stored above,
                // so the shape ends with the flag the caller asked for.
                if (lockAspectRatio)
                    IsLockAspectRatio = true;
            }

            // A single Layout change covers every field written above. The client hears about the
            // call once, not once per field.
            if (modified)
            {
                this.NotifyChanged(ShapeChange.Layout);
            }

            return modified;
        }

        /// <summary>
        /// Records that the shape carries a relation table that the next change must remove.
        /// FlushMetroBlob consumes this mark.
        /// </summary>
        internal void MarkMetroBlob()
        {
            _hasMetroBlob = true;
        }

        internal void FlushMetroBlob()
        {
            // Only a marked shape loses its relation table. The mark is then cleared, so later
            // flushes do nothing until MarkMetroBlob is called again.
            if (_hasMetroBlob)
            {
                _properties.RemoveRelationTable();
                _hasMetroBlob = false;
            }
        }

        public void NotifyChanged(ShapeChange change)
        {
            // The flush comes first for every change kind, so a marked relation table does not
            // outlive any edit reported through this method.
            this.FlushMetroBlob();

            switch (change)
            {
                // Only Position and Size invalidate the client anchor. Layout, Format and the
                // other kinds skip this step, and a group child has no client anchor to
                // invalidate.
                case ShapeChange.Position:
                case ShapeChange.Size:
                    if (_clientAnchor != null)
                    {
                        _clientAnchor.Invalidate(true, true);
                    }
                    break;
            }

            // The client is told last, after the anchor has been marked for any position or size
            // change.
            Client.Update(this, change);
        }

        #region IShape Members

        /// <summary>
        /// A single shape acts as a one-item shape list. Index 0 is the shape itself, and any other
        /// index, negative ones included, throws IndexOutOfRangeException.
        /// </summary>
        public IShape this[int index]
        {
            get
            {
                if (index == 0)
                    return this;
                throw new IndexOutOfRangeException();
            }
        }

        #endregion

        #region Public String representation.

        /// <summary>
        /// Printing a shape shows its stored name or, when none is stored, the generated one such
        /// as a type name plus a number.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion  /* End of Public String representation */

        public AutoShapeType AutoShapeType
        {
            get
            {
                // A _type of 0 marks a shape with no preset geometry. A group reports the type its
                // child shapes give, and a shape with no children reports NotPrimitive.
                if (_type == 0)
                {
                    if (_childShapes == null)
                        return AutoShapeType.NotPrimitive;
                    return _childShapes.GetAutoShapeType();
                }
                return ShapeFactory.GetAutoShapeType(_type);
            }
            set
            {
                this.BeginChange(false);
                // Only shapes whose Type is AutoShape accept a new geometry. For any other shape
                // the culture's message is thrown after BeginChange has already run. The new code
                // is stored raw in _type and reported as a Format change.
                if (this.Type != ShapeType.AutoShape)
                    throw new InvalidOperationException(Workbook.GetWorkbookSetCulture().ShapeNotAutoShape);
                _type = ShapeFactory.GetShapeCode(value);
                this.NotifyChanged(ShapeChange.Format);
            }
        }

        public IRange BottomRightCell
        {
            get
            {
                this.CheckSheetValid();
                // The anchor is brought current before its bottom row and right column are read,
                // so the cell follows the latest layout and not a stale one.
                this.GetClientAnchor().EnsureCurrent();
                ShapeImpl.ClientAnchor clientAnchor = this.GetClientAnchor();
                return this.Worksheet.Cells[clientAnchor.BottomRow(), clientAnchor.RightColumn()];
            }
        }

        internal Comment Note
        {
            // A shape counts as a note only when its text object is a Comment. For any other text,
            // or no text, the cast yields null.
            get { return _text as Comment; }
        }

        public IControlFormat ControlFormat
        {
            get
            {
                this.CheckSheetValid();
                // A control format exists only when the control record is a form control. A new
                // wrapper is built on every read and passes false, while InternalControlFormat
                // passes true.
                if (_obj != null && _obj.IsFormControl())
                    return new ShapeImpl.ControlFormat2(this, false);
                return null;
            }
        }

        public bool IsInternalControl
        {
            get
            {
                this.CheckSheetValid();
                // A shape with no control record reports false.
                return _obj != null && _obj.IsInternal();
            }
        }

        internal IControlFormat InternalControlFormat
        {
            get
            {
                // Works like ControlFormat but passes true and skips CheckSheetValid.
                if (_obj != null && _obj.IsFormControl())
                    return new ShapeImpl.ControlFormat2(this, true);
                return null;
            }
        }

        public IFillFormat Fill
        {
            get
            {
                this.CheckSheetValid();
                // A group has no fill of its own, so the fill of the range over its child items is
                // returned.
                if (this.IsGroup)
                    return this.GroupItems.Range.Fill;
                return new ShapeFillFormat(this, false);
            }
        }

        /// <summary>
        /// Maps a form control type to the control record type, the reverse of the FormControlType
        /// getter. DropDown maps to ComboBox and ButtonControl maps to Button. None, or any other
        /// value, throws ArgumentOutOfRangeException.
        /// </summary>
        static internal ObjRecord.ObjType ToObjType(FormControlType type)
        {
            switch (type)
            {
                case FormControlType.ButtonControl:
                    return ObjRecord.ObjType.Button;
                case FormControlType.CheckBox:
                    return ObjRecord.ObjType.CheckBox;
                case FormControlType.DropDown:
                    return ObjRecord.ObjType.ComboBox;
                case FormControlType.EditBox:
                    return ObjRecord.ObjType.EditBox;
                case FormControlType.GroupBox:
                    return ObjRecord.ObjType.GroupBox;
                case FormControlType.Label:
                    return ObjRecord.ObjType.Label;
                case FormControlType.ListBox:
                    return ObjRecord.ObjType.ListBox;
                case FormControlType.OptionButton:
                    return ObjRecord.ObjType.OptionButton;
                case FormControlType.ScrollBar:
                    return ObjRecord.ObjType.ScrollBar;
                case FormControlType.Spinner:
                    return ObjRecord.ObjType.Spinner;
                default:
                    throw new ArgumentOutOfRangeException("Invalid FormControlType.");
            }
        }

        public FormControlType FormControlType
        {
            get
            {
                this.CheckSheetValid();
                // A shape with no control record, or a record of any type not listed below,
                // reports None.
                if (_obj != null)
                {
                    switch (_obj.GetObjType())
                    {
                        case ObjRecord.ObjType.Button:
                            return FormControlType.ButtonControl;
                        case ObjRecord.ObjType.CheckBox:
                            return FormControlType.CheckBox;
                        case ObjRecord.ObjType.ComboBox:
                            return FormControlType.DropDown;
                        case ObjRecord.ObjType.EditBox:
                            return FormControlType.EditBox;
                        case ObjRecord.ObjType.GroupBox:
                            return FormControlType.GroupBox;
                        case ObjRecord.ObjType.Label:
                            return FormControlType.Label;
                        case ObjRecord.ObjType.ListBox:
                            return FormControlType.ListBox;
                        case ObjRecord.ObjType.OptionButton:
                            return FormControlType.OptionButton;
                        case ObjRecord.ObjType.ScrollBar:
                            return FormControlType.ScrollBar;
                        case ObjRecord.ObjType.Spinner:
                            return FormControlType.Spinner;
                    }
                }
                return FormControlType.None;
            }
        }

        public IGroupShapes GroupItems
        {
            get
            {
                this.CheckSheetValid();
                // Only groups have child shapes. A new wrapper is built over them on each read,
                // and any other shape returns null.
                if (this.ChildShapes != null)
                    return new ShapeImpl.GroupItemsImpl(this.ChildShapes);
                return null;
            }
        }

        internal DoubleRectangle Bounds
        {
            // Built from the internal Left, Top, Width and Height. For a group child this means
            // the flipped position resolved in the parent's frame.
            get { return new DoubleRectangle(this.Left, this.Top, this.Width, this.Height); }
        }

        internal ChartImpl ChartImpl
        {
            get { return _chart; }
        }

        public bool HasChart
        {
            get { return _chart != null; }
        }

        internal double ChildHeight
        {
            // The child anchor keeps height as a share of the parent group's height. For example,
            // 0.25 of a group 200 high gives 50. The parent's Height may come from its own parent
            // in turn, so nested shares multiply down the chain.
            get { return _childAnchor.Height * _parentGroup.Height; }
        }

        internal double Height
        {
            // Top-level shapes read their height from the client anchor. Group children have no
            // client anchor, so they derive it from the parent.
            get { return _clientAnchor == null ? this.ChildHeight : _clientAnchor.Height(); } 
        }

        /// <summary>
        /// Brings the client anchor up to date before a resize and resolves the width and the
        /// height that the resize reads (a locked ratio reads both).
        /// </summary>
        private void PrepareResize(bool width, bool height)
        {
            _clientAnchor.EnsureCurrent();
            // SetHeight passes the lock as the width flag, and SetWidth passes it as the height
            // flag. The other side is resolved only when a locked ratio is about to rescale it.
            if (width)
                _clientAnchor.ResolveWidth();
            if (height)
                _clientAnchor.ResolveHeight(true);
        }

        internal bool SetHeight(double height)
        {
            bool modified = false;

            if (_clientAnchor != null)
            {
                // The height is always resolved. The width is resolved only under a locked ratio,
                // because only then is it read to rescale.
                this.PrepareResize(this.IsLockAspectRatio, true);
                if (this.IsLockAspectRatio)
                {
                    // Under a locked ratio the width is scaled by the new height over the old
                    // height. For example, 100 wide by 50 high set to height 100 becomes 200 wide.
                    // With an old height of 0 the ratio has no value, so the width is set to the
                    // new height instead.
                    if (_clientAnchor.Height() == 0)
                        modified = _clientAnchor.SetWidth(height);
                    else
                        modified = _clientAnchor.SetWidth(_clientAnchor.Width() * (height / _clientAnchor.Height()));
                }
                // Any change turns off fit-to-text, so the explicit size is kept as set.
                modified |= _clientAnchor.SetHeight(height);
                if (modified)
                    _properties.FitShapeToText = false;
            }
            else 
            {
                // A group child compares against its current derived height. An equal value
                // changes nothing, and the method returns false.
                double currentChildHeight = ChildHeight;

                if (height != currentChildHeight)
                {
                    // Only the bottom edge moves by the difference, so the top edge stays where it
                    // is. For example, going from 40 to 55 moves the bottom by 15.
                    double adjust = height - currentChildHeight;

                    // Child edits are bracketed by Suspend/ResumeChildAnchors; before the children
                    // are made relative again the group recomputes its own bounds from all of them.
                    this._parentGroup.SuspendChildAnchors();

                    ShapeImpl.ChildAnchor childAnchor = _childAnchor;
                    childAnchor.Bottom = childAnchor.Bottom + adjust;

                    this._parentGroup.UpdateGroupBounds();
                    this._parentGroup.ResumeChildAnchors();

                    modified = true;
                }
            }

            // After a real height change the control record updates its scroll orientation. Shapes
            // without a record skip this step.
            if (modified && _obj != null)
                _obj.UpdateScrollOrientation();

            return modified;
        }

        double IShape.Height
        {
            get 
            {
                this.CheckSheetValid();
                return this.Height;
            }
            set 
            {
                // Size and position setters pass true to BeginChange, while the flip, name, lock
                // and placement setters pass false.
                this.BeginChange(true);
                if (this.SetHeight(value))
                {
                    // Only client-anchored shapes recompute their bounds here, because group
                    // children were already handled through the parent group inside SetHeight.
                    // Layout is sent only when the height really changed.
                    if (_clientAnchor != null)
                        _clientAnchor.ComputeBounds();
                    this.NotifyChanged(ShapeChange.Layout);
                }
            }
        }

        public bool HorizontalFlip
        {
            get { return this.IsHorizontalFlip; } 
            set 
            { 
                // Unlike SetBounds, this setter sends Format even when the flip value is
                // unchanged.
                this.BeginChange(false);
                this.IsHorizontalFlip = value;
                this.NotifyChanged(ShapeChange.Format);
            }
        }

        internal bool IsHorizontalFlip
        {
            // Flips are stored as bits in _flags and not in the property list.
            get { return (_flags & ShapeFlags.FlipH) != 0; }
            set
            {
                if (value)
                    _flags |= ShapeFlags.FlipH;
                else
                    _flags &= ~ShapeFlags.FlipH;
            }
        }

        internal bool IsParentGroupHorizontalFlip
        {
            get
            {
                // Combines the flips of every ancestor group with XOR and leaves out the shape's
                // own flip. Two flipped ancestors cancel to false, and one gives true. A shape
                // with no parent returns false.
                if (_parentGroup != null)
                {
                    ShapeImpl cur = _parentGroup;
                    bool hflip = cur.IsHorizontalFlip;
                    while (cur._parentGroup != null)
                    {
                        cur = cur._parentGroup;
                        hflip = hflip != cur.IsHorizontalFlip;
                    }
                    return hflip;
                }
                return false;
            }
        }

        int IShape.ID
        {
            // The public ID is _shapeID, which is not the _id value that MsoID returns.
            get { return _shapeID; }
        }

        internal int MsoID
        {
            get { return _id; }
        }

        internal int ShapeID
        {
            get { return _shapeID; }
        }

        internal double GetChildLeft(bool flipped)
        {
            // The anchor offset is a share of the parent's width, added to the parent's left. For
            // example, a parent at 100 with width 200 and offset 0.25 gives 150. When flipped is
            // true, the anchor's flipped left for this shape is used as the offset.
            double offset = flipped ? _childAnchor.GetFlippedLeft(this) : _childAnchor.Left;
            return _parentGroup.Left + offset * _parentGroup.Width;
        }

        internal double Left
        {
            // Group children report the flipped left, the same value that SetLeft compares
            // against.
            get { return _clientAnchor == null ? this.GetChildLeft(true) : _clientAnchor.Left(); }
        }

        internal bool SetLeft(double left)
        {
            if (_clientAnchor != null)
            {
                return _clientAnchor.SetLeft(left);
            }
            else
            {
                // The comparison uses the flipped left that Left returns, so writing back the
                // value Left read changes nothing and returns false.
                double currentLeft = this.GetChildLeft(true);

                if (left != currentLeft)
                {
                    // Both the left and right edges move by the difference, so the width is kept.
                    // For example, moving from 150 to 170 shifts both edges by 20.
                    double adjust = left - currentLeft;

                    this._parentGroup.SuspendChildAnchors();

                    ShapeImpl.ChildAnchor childAnchor = _childAnchor;
                    childAnchor.Left = childAnchor.Left + adjust;
                    childAnchor = _childAnchor;
                    childAnchor.Right = childAnchor.Right + adjust;

                    this._parentGroup.UpdateGroupBounds();
                    this._parentGroup.ResumeChildAnchors();

                    return true;
                }
            }

            return false;
        }

        double IShape.Left
        {
            get
            {
                this.CheckSheetValid();
                double result = this.Left;
                // For a chart's shapes (종.뽔) the control's x offset is taken off on read and added
                // back on write, so a value read and written back does not move the shape.
                if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
                {
                    float dummy, yOffset;
                    ShapeFactory.GetMargins(Obj, out dummy, out yOffset);
                    result -= dummy;
                }
                return result;
            }
            set 
            {
                this.BeginChange(true);
                if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
                {
                    float dummy, yOffset;
                    ShapeFactory.GetMargins(Obj, out dummy, out yOffset);
                    value += dummy;
                }
                // The value passed on already includes the chart offset. Bounds are recomputed and
                // Layout is sent only when the position really changed.
                if (this.SetLeft(value))
                {
                    if (_clientAnchor != null)
                        _clientAnchor.ComputeBounds();
                    this.NotifyChanged(ShapeChange.Layout);
                }
            }
        }

        public ILineFormat Line
        {
            get
            {
                this.CheckSheetValid();
                // A group has no line of its own, so the line of the range over its child items is
                // returned.
                if (this.IsGroup)
                    return this.GroupItems.Range.Line;
                return new ShapeLineFormat(this);
            }
        }

        private uint LockDefault
        {
            get 
            {
                // This value is the default passed when the protection flags are read. Pictures
                // get a nonzero default, and every other type gets 0.
                if (Type == ShapeType.Picture)
                {
                    // Pictures lock their aspect ratio by default.
                    return 0x800080u;
                }
                else
                    return 0u;
            }
        }

        public bool LockAspectRatio
        {
            get
            {
                this.CheckSheetValid();
                return this.IsLockAspectRatio;
            }
            set
            {
                this.BeginChange(false);
                this.IsLockAspectRatio = value;
                this.NotifyChanged(ShapeChange.Locks);
            }
        }

        internal bool IsLockAspectRatio
        {
            // Reads bit 0x80 of the protection flags, with LockDefault as the third argument. A
            // picture's default 0x800080 has bit 0x80 set, which gives the locked default that
            // pictures have.
            get { return this.Properties.HasFlag(ShapeProperty.PropertyId.ProtectionFlags, 0x80u, this.LockDefault); }
            set { this.Properties.SetFlag(ShapeProperty.PropertyId.ProtectionFlags, 0x80u, value); }
        }

        internal bool Locked
        {
            // Internal callers read the record's lock without the internal-control check. Shapes
            // without a record report unlocked.
            get { return _obj == null ? false : _obj.IsLocked(); }
        }

        bool IShape.Locked
        {
            get
            {
                this.CheckSheetValid();
                if (_obj != null)
                {
                    // An internal control's lock is neither read nor written.
                    _obj.ThrowIfInternal();
                    return _obj.IsLocked();
                }
                return false;
            }
            set
            {
                this.CheckSheetValid();
                if (_obj != null)
                {
                    // The sheet must allow this shape to be edited, and internal controls throw,
                    // before anything is written. Locks is sent only when the value actually
                    // changes.
                    this.Worksheet.CheckShapeEditable(this);
                    _obj.ThrowIfInternal();
                    if (_obj.IsLocked() != value)
                    {
                        _obj.SetLocked(value);
                        this.NotifyChanged(ShapeChange.Locks);
                    }
                }
            }
        }

        public string Name
        {
            get
            {
                this.CheckSheetValid();
                string name = null;
                int complex_size = 0;
                ShapeProperty op;
                // A stored, non-empty ShapeName takes priority. Otherwise a name is built from the
                // shape's kind plus NameID.
                op = _properties.Find(ShapeProperty.PropertyId.ShapeName, out complex_size);
                
                if (op != null)
                    name = op.StringValue;

                // An empty name counts as absent. Because the setter stores null as an empty
                // string, clearing the name brings back the generated one.
                if (name == null || name.Length == 0)
                {
                    // spaceBeforeCaps makes the loop below insert separater before each capital
                    // that follows a lowercase letter. separater starts as a space, and only the
                    // flowchart cases change it.
                    bool spaceBeforeCaps = true;
                    string separater = " ";

                    string name_;
                    // Shapes whose control record maps to a non-AutoShape type use the record's
                    // default name, and a Text record keeps that name unsplit. A shape with a
                    // _type of 0 is named Group when it has child shapes and Freeform otherwise.
                    if (_obj != null && ShapeFactory.GetShapeType(_obj.GetObjType()) != ShapeType.AutoShape)
                    {
                        name_ = _obj.GetDefaultName();
                        spaceBeforeCaps = _obj.GetObjType() != ObjRecord.ObjType.Text;
                    }
                    else if (_type == 0)
                        name_ = _childShapes != null ? "Group" : "Freeform";
                    else
                    {
                        AutoShapeType at = ShapeFactory.GetAutoShapeType(_type);
                        switch (at)
                        {
                            // Rectangle, Oval and Arc use the geometry enum name directly and skip
                            // the shape-type lookup.
                            case AutoShapeType.Rectangle:
                            case AutoShapeType.Oval:
                            case AutoShapeType.Arc:
                                name_ = at.ToString();
                                break;

                            default:
                                // Other geometries use the shape-type name unless that type is
                                // AutoShape or Callout. Those use the geometry name below, with
                                // hand-written forms where splitting by capitals alone would not
                                // give the wanted text.
                                ShapeType t = ShapeFactory.GetShapeType(_type);
                                switch (t)
                                {
                                    default:
                                        name_ = t.ToString();
                                        break;

                                    case ShapeType.AutoShape:
                                    case ShapeType.Callout:
                                        switch (at)
                                        {
                                            // These strings are still split. A capital after a
                                            // hyphen, a quote or a space gets no extra space, so
                                            // "Left-RightArrow" becomes "Left-Right Arrow".
                                            case AutoShapeType.NoSymbol:
                                                name_ = "\"No\" Symbol";
                                                break;
                                            case AutoShapeType.LeftRightArrow:
                                                name_ = "Left-RightArrow";
                                                break;
                                            case AutoShapeType.LeftUpArrow:
                                                name_ = "Left-UpArrow";
                                                break;
                                            case AutoShapeType.UpDownArrow:
                                                name_ = "Up-DownArrow";
                                                break;
                                            case AutoShapeType.LeftRightUpArrow:
                                                name_ = "Left-Right-UpArrow";
                                                break;
                                            case AutoShapeType.BentUpArrow:
                                                name_ = "Bent-UpArrow";
                                                break;
                                            case AutoShapeType.LeftRightArrowCallout:
                                                name_ = "Left-Right Arrow Callout";
                                                break;
                                            case AutoShapeType.UpDownArrowCallout:
                                                name_ = "Up-Down Arrow Callout";
                                                break;
                                            case AutoShapeType.FlowchartOffpageConnector:
                                                name_ = "Flowchart: Off-pageConnector";
                                                break;
                                            case AutoShapeType.FlowchartProcess:
                                            case AutoShapeType.FlowchartAlternateProcess:
                                            case AutoShapeType.FlowchartDecision:
                                            case AutoShapeType.FlowchartData:
                                            case AutoShapeType.FlowchartPredefinedProcess:
                                            case AutoShapeType.FlowchartInternalStorage:
                                            case AutoShapeType.FlowchartDocument:
                                            case AutoShapeType.FlowchartMultidocument:
                                            case AutoShapeType.FlowchartTerminator:
                                            case AutoShapeType.FlowchartPreparation:
                                            case AutoShapeType.FlowchartManualInput:
                                            case AutoShapeType.FlowchartManualOperation:
                                            case AutoShapeType.FlowchartConnector:
                                            case AutoShapeType.FlowchartCard:
                                            case AutoShapeType.FlowchartPunchedTape:
                                            case AutoShapeType.FlowchartSummingJunction:
                                            case AutoShapeType.FlowchartOr:
                                            case AutoShapeType.FlowchartCollate:
                                            case AutoShapeType.FlowchartSort:
                                            case AutoShapeType.FlowchartExtract:
                                            case AutoShapeType.FlowchartMerge:
                                            case AutoShapeType.FlowchartStoredData:
                                            case AutoShapeType.FlowchartDelay:
                                            case AutoShapeType.FlowchartSequentialAccessStorage:
                                            case AutoShapeType.FlowchartMagneticDisk:
                                            case AutoShapeType.FlowchartDirectAccessStorage:
                                            case AutoShapeType.FlowchartDisplay:
                                                // The first break uses ": " and later breaks use a
                                                // space. For example, FlowchartAlternateProcess
                                                // becomes "Flowchart: Alternate Process".
                                                separater = ": ";
                                                name_ = at.ToString();
                                                break;
                                            case AutoShapeType.Star4Point:
                                                // Digits are not lowercase, so "4-PointStar" splits
                                                // only before Star and becomes "4-Point Star".
                                                name_ = "4-PointStar";
                                                break;
                                            case AutoShapeType.Star5Point:
                                                name_ = "5-PointStar";
                                                break;
                                            case AutoShapeType.Star8Point:
                                                name_ = "8-PointStar";
                                                break;
                                            case AutoShapeType.Star16Point:
                                                name_ = "16-PointStar";
                                                break;
                                            case AutoShapeType.Star24Point:
                                                name_ = "24-PointStar";
                                                break;
                                            case AutoShapeType.Star32Point:
                                                name_ = "32-PointStar";
                                                break;
                                            case AutoShapeType.UTurnArrow:
                                                name_ = "U-TurnArrow";
                                                break;
                                            case AutoShapeType.ActionButtonBackorPrevious:
                                                // Every capital in these strings follows a space, so
                                                // the splitting leaves them unchanged.
                                                name_ = "Action Button: Back or Previous";
                                                break;
                                            case AutoShapeType.ActionButtonBeginning:
                                                name_ = "Action Button: Beginning";
                                                break;
                                            case AutoShapeType.ActionButtonCustom:
                                                name_ = "Action Button: Custom";
                                                break;
                                            case AutoShapeType.ActionButtonDocument:
                                                name_ = "Action Button: Document";
                                                break;
                                            case AutoShapeType.ActionButtonEnd:
                                                name_ = "Action Button: End";
                                                break;
                                            case AutoShapeType.ActionButtonForwardorNext:
                                                name_ = "Action Button: Forward or Next";
                                                break;
                                            case AutoShapeType.ActionButtonHelp:
                                                name_ = "Action Button: Help";
                                                break;
                                            case AutoShapeType.ActionButtonHome:
                                                name_ = "Action Button: Home";
                                                break;
                                            case AutoShapeType.ActionButtonInformation:
                                                name_ = "Action Button: Information";
                                                break;
                                            case AutoShapeType.ActionButtonMovie:
                                                name_ = "Action Button: Movie";
                                                break;
                                            case AutoShapeType.ActionButtonReturn:
                                                name_ = "Action Button: Return";
                                                break;
                                            case AutoShapeType.ActionButtonSound:
                                                name_ = "Action Button: Sound";
                                                break;
                                            default:
                                                name_ = at.ToString();
                                                break;
                                        }
                                        break;
                                }
                                break;
                        }
                    }

                    꼖 builder = this.Worksheet.GetWorkbookSet();
                    // The buffer belongs to the workbook set and is reused by other callers, so it
                    // is cleared first and the result is copied out with ToString at the end.
                    builder.addressBuffer.Clear();
                    if (spaceBeforeCaps)
                    {
                        WorkbookCulture type = builder.GetLocale();
                        for (int i = 0; i < name_.Length; i++)
                        {
                            char ch = name_[i];
                            // A space is added only when i is above 0 and the previous character
                            // is lowercase, so a run of capitals stays together. Upper and lower
                            // case are judged by the workbook culture.
                            if (0 < i && type.IsUpper(ch) &&
                                type.IsLower(builder.addressBuffer.CharAt(builder.addressBuffer.GetLength() - 1)))
                            {
                                builder.addressBuffer.식(separater);
                                separater = " ";
                            }
                            builder.addressBuffer.삾(ch);
                        }
                    }
                    else
                    {
                        builder.addressBuffer.식(name_);
                    }
                    // Every generated name ends with a space and NameID, for example "Rectangle 3"
                    // or "Group 2".
                    builder.addressBuffer.삾(' ');
                    builder.addressBuffer.AppendInteger(this.NameID);
                    name = builder.addressBuffer.ToString();
                }
                return name;
            }
            set
            {
                this.BeginChange(false);
                // Null is stored as an empty string, which the getter treats as no name.
                if (value == null)
                    value = "";
                _properties.SetString(ShapeProperty.PropertyId.ShapeName, value);
                this.NotifyChanged(ShapeChange.Name);
            }
        }

        internal string STShapeName
        {
            // Works like Name, but the fallback joins the display name for _type with NameID and
            // does no splitting. When there is no display name, the full Name getter runs instead.
            get
            {
                string result = null;
                int complex_size = 0;
                ShapeProperty op;
                op = _properties.Find(ShapeProperty.PropertyId.ShapeName, out complex_size);

                if (op != null)
                    result = op.StringValue;

                if (result == null || result.Length == 0)
                {
                    String type = ShapeFactory.GetDisplayName(_type);
                    if (type != null)
                    {
                        꼖 builder = this.Worksheet.GetWorkbookSet();
                        builder.addressBuffer.Clear();
                        builder.addressBuffer.식(type);
                        builder.addressBuffer.삾(' ');
                        builder.addressBuffer.AppendInteger(this.NameID);
                        result = builder.addressBuffer.ToString();
                    }
                    else result = Name;
                }
                return result;
            }
        }

        private int NameID
        {
            get
            {
                // Chooses the number used in generated names. A positive ObjID comes first. Next
                // is _shapeID minus one, so 5 gives 4. Otherwise the low ten bits of _id are used,
                // so 1025 & 1023 gives 1.
                const int MAX_SHAPE_NUMBERS = 1023;
                int test = this.ObjID;
                if (test > 0)
                    return test;
                if (_shapeID > 0)
                    return _shapeID - 1;
                return _id & MAX_SHAPE_NUMBERS;
            }
        }

        public IShape ParentGroup
        {
            get { return _parentGroup; }
        }

        public IPictureFormat PictureFormat
        {
            get 
            {
                // Built on the first read of a picture and cached in _pictureFormatImpl. A
                // non-picture shape with nothing cached gets null.
                if (this.Type == ShapeType.Picture && _pictureFormatImpl == null)
                    _pictureFormatImpl = new ShapeImpl.PictureFormat2(this);
                return _pictureFormatImpl;
            }
        }

        internal ObjRecord Obj 
        {
            get { return _obj; }
        }

        internal bool HasText
        {
            get { return _text != null; }
        }

        public Placement Placement
        {
            get
            {
                this.CheckSheetValid();
                if (_clientAnchor != null)
                    return _clientAnchor.GetPlacement();
                // Without a client anchor, group children report MoveAndSize and any other shape
                // reports FreeFloating.
                if (this.IsChild)
                    return Placement.MoveAndSize;
                return Placement.FreeFloating;
            }
            set
            {
                this.BeginChange(false);
                // A shape without a client anchor ignores the new placement and sends no change.
                if (_clientAnchor != null)
                {
                    // Switching to MoveAndSize turns off fit-to-text before the placement is
                    // stored.
                    if (value == Placement.MoveAndSize)
                        _properties.FitShapeToText = false;
                    _clientAnchor.SetPlacement(value);
                    this.NotifyChanged(ShapeChange.Layout);
                }
            }
        }

        bool IShape.PrintObject
        {
            get
            {
                this.CheckSheetValid();
                return this.PrintObject;
            }
            set
            {
                this.BeginChange(false);
                this.PrintObject = value;
            }
        }

        internal bool PrintObject
        {
            // Shapes without a control record report that they print, and setting the flag on
            // them has no effect.
            get { return _obj == null || _obj.IsPrintable(); }
            set
            {
                // Print is sent only when the record's flag actually changes.
                if (_obj != null && _obj.IsPrintable() != value)
                {
                    _obj.SetPrintable(value);
                    this.NotifyChanged(ShapeChange.Print);
                }
            }
        }

        public ISheet Sheet
        {
            get { return Worksheet.getSheetImpl(); }
        }

        public ITextFrame TextFrame
        {
            // Each read wraps the shape in a new ShapeTextFrame.
            get { return new ShapeTextFrame(this); }
        }

        internal double GetChildTop(bool flipped)
        {
            // Works like GetChildLeft on the vertical axis: the offset times the parent's height,
            // added to the parent's top.
            double offset = flipped ? _childAnchor.GetFlippedTop(this) : _childAnchor.Top;
            return _parentGroup.Top + offset * _parentGroup.Height;
        }

        internal double Top
        {
            get { return _clientAnchor == null ? this.GetChildTop(true) : _clientAnchor.Top(); }
        }

        internal bool SetTop(double top)
        {
            if (_clientAnchor != null)
            {
                return _clientAnchor.SetTop(top);
            }
            else
            {
                // The comparison uses the flipped top that Top returns, so writing back the value
                // that was read changes nothing.
                double currentTop = this.GetChildTop(true);
                if (top != currentTop)
                {
                    // The top and bottom edges move together by the difference, so the height is
                    // kept.
                    double adjust = top - currentTop;

                    this._parentGroup.SuspendChildAnchors();

                    ShapeImpl.ChildAnchor childAnchor = _childAnchor;
                    childAnchor.Top = childAnchor.Top + adjust;
                    childAnchor = _childAnchor;
                    childAnchor.Bottom = childAnchor.Bottom + adjust;

                    this._parentGroup.UpdateGroupBounds();
                    this._parentGroup.ResumeChildAnchors();

                    return true;
                }
            }
            return false;
        }

        double IShape.Top
        {
            get 
            {
                this.CheckSheetValid();
                double result = this.Top;
                // The chart's y offset is taken off on read and added back on write, in the same
                // way Left handles the x offset.
                if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
                {
                    float xOffset, dummy;
                    ShapeFactory.GetMargins(Obj, out xOffset, out dummy);
                    result -= dummy;
                }
                return result;
            }
            set 
            {
                this.BeginChange(true);
                if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
                {
                    float xOffset, dummy;
                    ShapeFactory.GetMargins(Obj, out xOffset, out dummy);
                    value += dummy;
                }
                if (this.SetTop(value))
                {
                    if (_clientAnchor != null)
                        _clientAnchor.ComputeBounds();
                    this.NotifyChanged(ShapeChange.Layout);
                }
                
            }
        }

        public IRange TopLeftCell
        {
            get
            {
                this.CheckSheetValid();
                // The anchor is brought current before its row and column are read, in the same
                // way as BottomRightCell.
                this.GetClientAnchor().EnsureCurrent();
                ShapeImpl.ClientAnchor clientAnchor = this.GetClientAnchor();
                return this.Worksheet.Cells[clientAnchor.Row(), clientAnchor.Column()];
            }
        }

        internal ShapeFactory.ShapeCode RawType
        {
            // Raw access to the shape code. Setting it skips BeginChange and sends no change,
            // unlike the AutoShapeType setter.
            get { return _type; }
            set { _type = value; }
        }

        public ShapeType Type
        {
            get
            {
                this.CheckSheetValid();
                // A _type of 0 reports FreeForm without child shapes and Group with them.
                if (_type == 0)
                {
                    if (_childShapes == null)
                        return ShapeType.FreeForm;
                    return ShapeType.Group;
                }
                ShapeType type = ShapeFactory.GetShapeType(_type);
                // A callout-coded shape counts as a Callout only when it carries geometry
                // adjustments, and as an AutoShape otherwise. This check runs before the control
                // record lookup.
                if (type == ShapeType.Callout)
                {
                    if (this.Properties.HasGeometryAdjustments())
                        return ShapeType.Callout;
                    return ShapeType.AutoShape;
                }
                // Otherwise a control record's type takes priority over the type given by the
                // shape code.
                if (_obj != null)
                    return ShapeFactory.GetShapeType(_obj.GetObjType());
                return type;
            }
        }

        public bool VerticalFlip
        {
            get { return this.IsVerticalFlip; } 
            set 
            { 
                this.BeginChange(false);
                // Like HorizontalFlip, this setter sends Format even when the value is unchanged.
                this.IsVerticalFlip = value;
                this.NotifyChanged(ShapeChange.Format);
            }
        }

        internal bool IsVerticalFlip
        {
            get { return (_flags & ShapeFlags.FlipV) != 0; }
            set
            {
                if (value)
                    _flags |= ShapeFlags.FlipV;
                else
                    _flags &= ~ShapeFlags.FlipV;
            }
        }

        internal bool IsParentGroupVerticalFlip
        {
            get
            {
                // Combines the vertical flips of every ancestor with XOR, as
                // IsParentGroupHorizontalFlip does, and leaves out the shape's own flip.
                if (_parentGroup != null)
                {
                    ShapeImpl cur = _parentGroup;
                    bool vflip = cur.IsVerticalFlip;
                    while (cur._parentGroup != null)
                    {
                        cur = cur._parentGroup;
                        vflip = vflip != cur.IsVerticalFlip;
                    }
                    return vflip;
                }
                return false;
            }
        }

        public bool Visible
        {
            get
            {
                this.CheckSheetValid();
                Comment note = this.Note;
                // A hidden note reports invisible before the shape's own hidden flag is read.
                if (note != null && !note.Visible)
                    return false;
                this.Client.Update(false);
                return !this.Hidden;
            }
            set
            {
                this.CheckSheetValid();
                // Visibility cannot be set either way on a chart embedded in shapes.
                if (this.HasChart && _chart.IsEmbeddedInShapes())
                    throw new InvalidOperationException(this.Worksheet.cjn().CannotHideEmbeddedChart);
                // Hidden equal to the requested value means the state must change: the shape is
                // hidden and asked to show, or shown and asked to hide. In every other case
                // nothing is written or sent.
                if (this.Hidden == value)
                {
                    this.SetVisible(value);
                    this.NotifyChanged(ShapeChange.Layout);
                }
            }
        }

        /// <summary>Whether a comment is hidden, popped up beside its cell, or shown open.</summary>
        internal enum GroupState
        {
            None,
            Popup,
            Shown,
            /// <summary>
            /// Open shares Shown's value, so the two compare equal.
            /// </summary>
            Open = Shown
        }

        internal GroupState PoppedUp {
            get { return _poppedUp; }
            set
            {
                // A change is sent only when the state actually differs.
                if (this.PoppedUp != value)
                {
                    _poppedUp = value;
                    this.NotifyChanged(ShapeChange.PoppedUp);
                }
            }
        }

        internal bool Hidden
        {
            // Bit 2 of the group shape flags marks the shape as hidden, and 33281u is the default
            // passed to HasFlag.
            get { return this.Properties.HasFlag(ShapeProperty.PropertyId.GroupShapeFlags, 2u, 33281u); }
        }

        internal void SetVisible(bool visible)
        {
            // Making the shape visible clears the bit, and hiding it sets the bit.
            this.Properties.SetFlag(ShapeProperty.PropertyId.GroupShapeFlags, 2u, !visible);
        }

        internal double ChildWidth
        {
            // Width is stored as a share of the parent group's width, in the same way as
            // ChildHeight.
            get { return _childAnchor.Width * this._parentGroup.Width; }
        }

        internal double Width
        {
            get { return _clientAnchor == null ? this.ChildWidth : _clientAnchor.Width(); }
        }

        internal bool SetWidth(double width)
        {
            bool modified = false;

            if (_clientAnchor != null)
            {
                // The width is always resolved. The height is resolved only under a locked ratio,
                // because only then is it rescaled.
                this.PrepareResize(true, this.IsLockAspectRatio);
                if (this.IsLockAspectRatio)
                {
                    // Under a locked ratio the height is scaled by the new width over the old
                    // width. For example, 200 wide by 100 high set to width 100 gives height 50.
                    // With an old width of 0 the height is set to the new width value.
                    if (_clientAnchor.Width() == 0)
                        modified = _clientAnchor.SetHeight(width);
                    else
                        modified = _clientAnchor.SetHeight(_clientAnchor.Height() * (width / _clientAnchor.Width())); 
                }
                modified |= _clientAnchor.SetWidth(width);
                if (modified)
                    _properties.FitShapeToText = false;
            }
            else
            {
                double currentChildWidth = ChildWidth;

                if (width != currentChildWidth)
                {
                    double adjust = width - currentChildWidth;

                    this._parentGroup.SuspendChildAnchors();

                    ShapeImpl.ChildAnchor childAnchor = _childAnchor;
                    // Only the right edge moves by the difference, so the left edge stays fixed.
                    // For example, a width going from 60 to 80 moves the right edge by 20.
                    childAnchor.Right = childAnchor.Right + adjust;

                    this._parentGroup.UpdateGroupBounds();
                    this._parentGroup.ResumeChildAnchors();

                    modified = true;
                }
            }

            // After a real width change the control record updates its scroll orientation, in the
            // same way as SetHeight.
            if (modified && _obj != null)
                _obj.UpdateScrollOrientation();

            return modified;
        }

        double IShape.Width
        {
            get
            {
                this.CheckSheetValid();
                return this.Width;
            }
            set
            {
                this.BeginChange(true);
                if (this.SetWidth(value))
                {
                    // Only client-anchored shapes recompute their bounds here. Layout is sent only
                    // when the width really changed.
                    if (_clientAnchor != null)
                        _clientAnchor.ComputeBounds();
                    this.NotifyChanged(ShapeChange.Layout);
                }
            }
        }

        public int ZOrderPosition
        {
            get
            {
                this.CheckSheetValid();
                // The position is this shape's index in the sheet's shape list as
                // EnsureChildShapes(true) returns it.
                return _shapes.EnsureChildShapes(true).IndexOf(this);
            }
        }

        public void BringForward()
        {
            this.BeginChange(false);
            // A group child moves within its parent's child list, and any other shape moves within
            // the sheet's shape list.
            if (this.IsChild)
            {
                this._parentGroup.ChildShapes.BringForward(this);
            }
            else
            {
                this._shapes.EnsureChildShapes(true).BringForward(this);
            }
            this.NotifyChanged(ShapeChange.ZOrder);
        }

        public void BringToFront()
        {
            this.BeginChange(false);
            // Moves the shape in the same list BringForward uses, then sends ZOrder.
            if (this.IsChild)
            {
                this._parentGroup.ChildShapes.BringToFront(this);
            }
            else
            {
                this._shapes.EnsureChildShapes(true).BringToFront(this);
            }
            this.NotifyChanged(ShapeChange.ZOrder);
        }

        public void Delete()
        {
            this.BeginChange(false);
            // The public call always notifies. Internal callers such as RefreshState can delete
            // quietly through Delete(false).
            this.Delete(true);
        }

        internal void Delete(bool notify)
        {
            // The client is told first, while the shape still has all its state. Deleted is sent
            // next and needs _properties for the blob flush, so both steps come before the links
            // are dropped below.
            this.Client.Update(this, notify, InternalDropdownType);
            if (notify)
            {
                this.NotifyChanged(ShapeChange.Deleted);
            }
            // The Deleted flag is set before the parts are released, so the shape is marked even
            // while its children are being removed.
            _flags |= ShapeFlags.Deleted;

            if (_text != null)
            {
                _text.Detach();
            }

            if (_chart != null)
            {
                _chart.Destroy(notify);
            }

            if (_obj != null)
            {
                _obj.Release(notify);
            }

            if (_properties != null)
            {
                // Each property is asked to release its blip before the property list is dropped.
                for (int i = 0; i < _properties.Count; i++)
                {
                    _properties[i].ReleaseBlip();
                }
            }

            // The parent is saved first because the nested Delete calls below can change this
            // shape's links.
            ShapeImpl oldParentGroup = this._parentGroup;

            if (_childShapes != null && _childShapes.Count != 0)
            {
                // The last child is deleted repeatedly until _childShapes is null. Within this
                // code only Delete sets it to null, so removing the final child must end with this
                // group being deleted as well.
                do
                    _childShapes.GetLast().Delete(notify);
                while (_childShapes != null);
            }
            else 
            {
                // Only a childless shape is detached from its parent group here; the parent may
                // then drop itself once its own child list empties.
                // (This copy also cleared a selected index on the shape list here; V1's
                // ShapeCollection keeps no selection (the views' ShapeSelection2 does) and no
                // build's twin has that step, so it is left out.)
                if (oldParentGroup != null)
                    oldParentGroup.RemoveChild(this, notify);
            }

            // Every link is dropped so the deleted shape holds no parent, list, properties,
            // record, chart or text.
            this._parentGroup = null;
            this._shapes = null;  
            this._childShapes = null;
            this._properties = null;
            this._obj = null;
            this._chart = null;
            this._text = null;

            this._disposed = true;
        }

        internal void RefreshState()
        {
            // Unsupported shapes are deleted without any notifications.
            if (_unsupported)
            {
                this.Delete(false);
            }
            else
            {
                ShapeImpl oldParentGroup = this._parentGroup;

                if (this._childShapes != null)
                {
                    // A group refreshes its child bounds. Sort keys are recomputed only for a
                    // nested group whose client is a chart.
                    this._childShapes.RefreshBounds();
                    if (oldParentGroup != null && this.Client.ClientType == ShapeFactory.ShapeClientKind.Chart)
                    {
                        this._childShapes.RecomputeSortKeys();
                    }
                }

                if (this._chart != null)
                {
                    this._chart.hds();
                }

                if (this._clientAnchor != null)
                {
                    // Client-anchored shapes then recompute their anchor ratios.
                    this._clientAnchor.ComputeRatios();
                }
            }
        }
    }
}
