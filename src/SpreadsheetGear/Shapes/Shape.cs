/*
 * Holds the workbook-level shape object and its nested Impl, which models one drawing shape on a
 * sheet and answers the public IShape members. A shape is placed either by its own sheet anchor
 * or, inside a group, by a child anchor whose edges are fractions of the parent group's box. The
 * Left, Top and Height setters work through SetLeft, SetTop and SetHeight, then apply a sheet
 * anchor and raise one TRANSFORM update. UpdateInternal first rebuilds any dirty property table,
 * then invalidates the sheet anchor for geometry changes and finally notifies the shape
 * collection. Most public getters call _CacheTransformedExtentsAnchor before reading state, and
 * Name builds a readable default when no name is stored.
 */
using System;
using System.IO;

using SG.IO.Packaging;
using SpreadsheetGear.Charts;

namespace SpreadsheetGear.Shapes
{
	internal partial class Shape : IDrawingObject {

		#region Images ...
		/// <summary>
		/// LoadImage adds each image it reads to the collection of the Shape that
		/// reader.Drawings.GetShape returns.
		/// </summary>
		internal ImageFile.Collection Images {
			get { return bvw; }
		}
		#endregion

		#region WorkbookSet ...
		internal WorkbookSetImpl WorkbookSet {
			get { return 뻴.WorkbookSet; }
		}
		#endregion

		#region Implementation of IDrawingObject ...
		/// <summary>
		/// As a drawing object this outer shape reports no container, and Notify ignores every
		/// notification it receives.
		/// </summary>
		ShapeContainer IDrawingObject.Container {
			get { return null; }
		}
		WorkbookSetImpl IDrawingObject.WorkbookSet {
			get { return this.WorkbookSet; }
		}
		void IDrawingObject.Notify(DrawingNotification notification) {
		}
		#endregion

		#region Shape.Impl ...
		internal partial class Impl : IShape, IFactoryChild, IShapeList, IPropertyTableList, IDrawingObject, ShapeText.IOwner, IShapeNode {

			#region Fields ...
			private Impl _previous;
			private Impl _next;
			private ChartImpl _chart;
			private GroupFormula _formula;
			/// <summary>
			/// Set for shapes placed on the sheet; when it is null the shape is a group child and
			/// _childAnchor gives its position relative to _parent_group.
			/// </summary>
			private Anchor _anchor;
			private ChildAnchor _childAnchor;
			private StyleSheet.Entry _style;
			/// <summary>
			/// Bit flags; HorizontalFlipped reads and writes the HORIZONTAL_FLIPPED bit here.
			/// </summary>
			private FLAGS _flags;
			private int _drawingId;
			/// <summary>
			/// Form control info; when non-null it takes part in Type, the default name, Locked and
			/// PrintObject.
			/// </summary>
			private FormControlInfo _freeform;
			private ShapeProperty.Table _properties;
			private ShapeText _text;
			/// <summary>
			/// The value none marks a group when _formula is set, and a freeform otherwise.
			/// </summary>
			private xfrm_SHAPE_TYPE _shape_type;
			private bool _hidden;
			private ShapeContainer _container;
			private int _id;
			private bool _selected;
			/// <summary>
			/// Set by MarkPropertiesDirty and cleared by FlushProperties once the table is rebuilt.
			/// </summary>
			private bool _propertiesDirty;
			private GroupFormula.State _formulaState;
			private readonly DrawingImpl _drawing;
			/// <summary>
			/// Null for top-level shapes; every child-anchor position and size is computed from
			/// this group's box.
			/// </summary>
			private Impl _parent_group;
			private Attachment _attachment;
			private bool _disposed;
			/// <summary>
			/// Created lazily by the PictureFormat getter and reused afterwards.
			/// </summary>
			private PictureFormatWrapper _picture_format;
			private EffectFormat _effectFormat;
			#endregion

			#region Static helpers ...
			/// <summary>
			/// A sheet-anchored shape returns its own anchor; a group child gets a new anchor built
			/// from its child anchor, with BeginTransform and EndTransform around CreateAnchor, and
			/// that anchor is not stored on the shape.
			/// </summary>
			private static Anchor GetTransformedAnchor(Impl shape) {
				Anchor anchor = shape._anchor;
				if (anchor == null) {
					ChildAnchor child_anchor = shape._childAnchor;
					child_anchor.BeginTransform(shape);
					anchor = child_anchor.CreateAnchor(shape);
					child_anchor.EndTransform(shape);
				}
				return anchor;
			}

			/// <summary>
			/// Form control info takes precedence over the stored shape type.
			/// </summary>
			private static ShapeType GetShapeType(Impl shape) {
				if (shape._freeform == null)
					return Shape.xfrm_SHAPE_TYPE_to_ShapeType(shape._shape_type);
				return Shape.OBJECT_FORM_CONTROL_TYPE_to_ShapeType(shape._freeform.FormControlType);
			}

			/// <summary>
			/// True only for shapes with text whose form control is a button, check box, option
			/// button, label, group or dialog; a shape without form control info always gives
			/// false.
			/// </summary>
			private static bool HasCaptionText(Impl shape) {
				if (shape.HasText) {
					FormControlInfo control = shape.FormControl;
					if (control != null) {
						switch (control.FormControlType) {
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.button:
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.checkbox:
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.radio:
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.label:
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.group:
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.dialog:
								return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Images are cached per package URI in reader.ImagesByUri, so a part shared by several
			/// shapes is read once, and each shape then adds its own reference.
			/// </summary>
			private static void LoadImage(Impl shape, PackageReader reader, WorkbookImpl workbook, Uri uri) {
				ImageFile image;
				if (!reader.ImagesByUri.TryGetValue(uri, out image)) {
					IPackagePart part = reader.GetPart(uri);
					BlipType blip_type;
					// The part's content type picks the blip type; any other content type marks
					// the shape unsupported, and no image is cached or attached.
					switch (part.ContentType) {
						case "image/png":
							blip_type = BlipType.Png;
							break;
						case "image/jpeg":
							blip_type = BlipType.Jpeg;
							break;
						case "image/x-emf":
							blip_type = BlipType.WindowsEnhancedMetafile;
							break;
						case "image/x-wmf":
							blip_type = BlipType.WindowsMetafile;
							break;
						default:
							shape.MarkUnsupported();
							return;
					}
					ImageFile.Collection images = reader.Drawings.GetShape(workbook, true).bvw;
					image = ((SharedItem<ImageFile, ImageFile.Collection>.IItemFactory)images).CreateItem();
					byte[] bytes;
					// Stream.Read may return fewer bytes than asked, so reading loops until the
					// buffer is full; a read of zero ends the loop and leaves the rest of the
					// buffer zeroed.
					using (Stream stream = part.GetStreamReader()) {
						bytes = new byte[stream.Length];
						int offset = 0;
						while (offset < bytes.Length) {
							int read = stream.Read(bytes, offset, bytes.Length - offset);
							if (read <= 0)
								break;
							offset += read;
						}
					}
					image.Initialize(shape.ParentSheet, bytes, blip_type);
					// The item that Add returns is the one cached under the URI and referenced
					// from here on.
					image = images.Add(image);
					reader.ImagesByUri.Add(uri, image);
				}
				// An invalid image, whether cached or just read, marks the shape unsupported and
				// gets no reference or BlipImage property.
				if (image.IsInvalid) {
					shape.MarkUnsupported();
					return;
				}
				((SharedItem<ImageFile, ImageFile.Collection>)image).AddReference();
				shape._properties.Add(new ShapeProperty(ShapeProperty.ID.BlipImage, image));
			}
			#endregion

			#region Implementation of IFactoryChild ...
			IFactory IFactoryChild.Factory {
				get { return FactoryImpl.Singleton; }
			}
			#endregion

			#region Indexers ...
			/// <summary>
			/// Impl serves as a one-item list of itself: these indexers ignore the index and return
			/// this shape or its table, in line with Count being 1.
			/// </summary>
			ShapeProperty.Table IPropertyTableList.this[int index] {
				get { return _properties; }
			}
			Impl IShapeList.this[int index] {
				get { return this; }
			}
			#endregion

			#region Properties ...
			public ShapeProperty.Table Properties {
				get { return _properties; }
			}
			#endregion

			#region Container ...
			public ShapeContainer Container {
				get { return _container; }
			}
			#endregion

			#region Chart ...
			public IChart Chart {
				get { return _chart; }
			}
			#endregion

			#region Count ...
			public int Count {
				get { return 1; }
			}
			#endregion

			#region IsReadOnly ...
			bool ShapeText.IOwner.IsReadOnly {
				get { return false; }
			}
			#endregion

			#region IsDisposed ...
			/// <summary>
			/// A shape counts as disposed when it or its owning drawing has been disposed.
			/// </summary>
			public bool IsDisposed {
				get { return _disposed || _drawing.IsDisposed; }
			}
			#endregion

			#region Implementation of ShapeText.IOwner ...
			/// <summary>
			/// Assigns and returns in one step: only form controls are clickable, and is_control
			/// always equals the result.
			/// </summary>
			bool ShapeText.IOwner.IsClickable(bool hover, out bool is_control) {
				return is_control = Type == ShapeType.FormControl;
			}
			/// <summary>
			/// Comments get the comment cursor and form controls the control cursor, except
			/// buttons, which use the default; hover is not consulted.
			/// </summary>
			SheetCursor ShapeText.IOwner.GetCursor(bool hover) {
				WorkbookSetImpl workbook_set = WorkbookSet;
				switch (Type) {
					case ShapeType.Comment:
						return workbook_set.CommentCursor;
					case ShapeType.FormControl:
						if (FormControl.FormControlType == FormControlInfo.OBJECT_FORM_CONTROL_TYPE.button)
							return workbook_set.DefaultCursor;
						return workbook_set.ControlCursor;
					default:
						return workbook_set.DefaultCursor;
				}
			}
			string ShapeText.IOwner.GetToolTip() {
				return null;
			}
			/// <summary>
			/// Text is always reported as unrotated, horizontal and wrapping; SetTextRotation and
			/// SetCursor discard what they are given.
			/// </summary>
			void ShapeText.IOwner.GetTextRotation(out double rotation, out bool vertical, out bool wrap) {
				rotation = 0d;
				vertical = false;
				wrap = true;
			}
			void ShapeText.IOwner.SetTextRotation(double rotation, bool vertical) {
			}
			void ShapeText.IOwner.SetCursor(SheetCursor cursor) {
			}
			#endregion

			#region SetBounds ...
			internal bool SetBounds(double left, double top, double width, double height) {
				// The non-short-circuit | makes all four setters run even after one reports a
				// change; with || the later sides would be skipped.
				bool changed = SetLeft(left) | SetTop(top) | SetWidth(width) | SetHeight(height);
				if (changed)
					UpdateInternal(UP.TRANSFORM);
				return changed;
			}

			/// <summary>
			/// Applies the lock and flip flags and the position, then the size only when set_size
			/// is true, and raises a single TRANSFORM update if anything changed.
			/// </summary>
			internal bool SetBounds(double left, double top, double width, double height, bool lock_aspect_ratio, bool horizontal_flip, bool vertical_flip, bool set_size) {
				bool changed = false;
				if (LockAspectRatioInternal != lock_aspect_ratio) {
					LockAspectRatioInternal = lock_aspect_ratio;
					changed = true;
				}
				if (HorizontalFlipped != horizontal_flip) {
					HorizontalFlipped = horizontal_flip;
					changed = true;
				}
				if (VerticalFlipped != vertical_flip) {
					VerticalFlipped = vertical_flip;
					changed = true;
				}
				changed |= SetLeft(left);
				changed |= SetTop(top);
				if (set_size) {
					// A locked ratio is lifted while both sides are set, so neither rescales the other.
					if (lock_aspect_ratio)
						LockAspectRatioInternal = false;
					changed |= SetWidth(width);
					changed |= SetHeight(height);
					// Restores the lock that was lifted above, so the final flag matches
					// lock_aspect_ratio.
					if (lock_aspect_ratio)
						LockAspectRatioInternal = true;
				}
				if (changed)
					UpdateInternal(UP.TRANSFORM);
				return changed;
			}
			#endregion

			#region Updates ...
			/// <summary>
			/// Defers the rebuild of the property table until FlushProperties, which UpdateInternal
			/// calls first.
			/// </summary>
			internal void MarkPropertiesDirty() {
				_propertiesDirty = true;
			}

			internal void FlushProperties() {
				if (_propertiesDirty) {
					_properties.Rebuild();
					_propertiesDirty = false;
				}
			}

			/// <summary>
			/// The properties are flushed before listeners are notified, so they see the rebuilt
			/// table; only TRANSFORM and SHAPE changes invalidate the sheet anchor.
			/// </summary>
			public void UpdateInternal(UP change) {
				FlushProperties();
				if ((change == UP.TRANSFORM || change == UP.SHAPE) && _anchor != null)
					_anchor.Invalidate();
				ShapeCollection.Notify((IShapeList)this, change);
			}
			#endregion

			#region Indexer ...
			/// <summary>
			/// Index 0 is the only valid index; anything else throws IndexOutOfRangeException.
			/// </summary>
			public IShape this[int index] {
				get {
					if (index == 0)
						return this;
					throw new IndexOutOfRangeException();
				}
			}
			#endregion

			#region ToString ...
			public override string ToString() {
				return Name;
			}
			#endregion

			#region Public IShape Properties

			#region AutoShapeType ...
			public AutoShapeType AutoShapeType
			{
				// A stored shape type maps directly; with none, a group reports its formula's type
				// and a freeform reports NotPrimitive.
				get {
					if (_shape_type != xfrm_SHAPE_TYPE.none)
						return Shape.xfrm_SHAPE_TYPE_to_AutoShapeType(_shape_type);
					else if (_formula == null)
						return AutoShapeType.NotPrimitive;
					else 
						return _formula.AutoShapeType;
				}			
				set {
					_CanUpdate(false);
					// Throws unless Type is AutoShape, so this setter cannot change callouts, form
					// controls, pictures or groups.
					if (Type != SpreadsheetGear.Shapes.ShapeType.AutoShape)
						throw new InvalidOperationException(WorkbookSet.Messages.ERR_SHAPE_IS_NOT_AUTOSHAPE);
					_shape_type = Shape.AutoShapeType_to_xfrm_SHAPE_TYPE(value);
					UpdateInternal(UP.SHAPE);
				}
			}
			#endregion

			#region BottomRightCell ...
			public IRange BottomRightCell
			{
				// Returns the parent-sheet cell at the bottom row and right column of the
				// transformed extents anchor.
				get {
					_CacheTransformedExtentsAnchor();
					CacheTransformedExtentsAnchor();
					Anchor anchor = TransformedExtentsAnchor;
					return ParentSheet.Cells[anchor.BottomRow, anchor.RightColumn];
				}
			}
			#endregion

			#region TextContent ...
			internal ShapeTextContent TextContent {
				get {
					// Null when the shape has no text.
					return (_text != null) 
						? _text.Content 
						: null;
				}
			}
			#endregion

			#region ControlFormat ...
			public IControlFormat ControlFormat
			{
				get {
					_CacheTransformedExtentsAnchor();
					// Only shapes whose form control info is a form control get a wrapper;
					// ControlFormatInternal builds the same wrapper with true in place of false.
					return (_freeform != null && _freeform._IsFormControl)
						? new ControlFormatWrapper(this, false)
						: null;
				}
			}
			#endregion

			#region DoCustomPartSerialization ...
			public bool DoCustomPartSerialization {
				get {
					_CacheTransformedExtentsAnchor();						
					return _freeform != null && _freeform._DoCustomPartSerialization;
				}
			}
			#endregion

			#region ControlFormatInternal ...
			internal IControlFormat ControlFormatInternal
			{
				get {
					return (_freeform != null && _freeform._IsFormControl)
						? new ControlFormatWrapper(this, true)
						: null;
				}
			}
			#endregion

			#region Fill ...
			public IFillFormat Fill {
				get {
					_CacheTransformedExtentsAnchor();		
					// A group gives the fill of the range of its items; any other shape wraps
					// itself.
					return _IsGroupItem 
						? GroupItems.Range.Fill 
						: new FillFormatWrapper(this, false);
				}
			}
			#endregion

			#region FormControlType ...
			internal static FormControlInfo.OBJECT_FORM_CONTROL_TYPE
				FormControlType_To_OBJECT_FORM_CONTROL_TYPE(FormControlType value) {
				// Maps the public enum to the internal control type; a value with no case here,
				// such as None, throws ArgumentOutOfRangeException.
				switch (value) {
					case FormControlType.ButtonControl:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.button;
					case FormControlType.CheckBox:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.checkbox;
					case FormControlType.DropDown:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.drop;
					case FormControlType.EditBox:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.edit;
					case FormControlType.GroupBox:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.group;
					case FormControlType.Label:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.label;
					case FormControlType.ListBox:						
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.list;
					case FormControlType.OptionButton:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.radio;
					case FormControlType.ScrollBar:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.scroll;
					case FormControlType.Spinner:
						return FormControlInfo.OBJECT_FORM_CONTROL_TYPE.spinner;
				}
				throw new ArgumentOutOfRangeException("Invalid FormControlType.");
			}

			public FormControlType FormControlType
			{
				get {
					_CacheTransformedExtentsAnchor();					
					// The reverse mapping; shapes without form control info, and internal types
					// with no case here such as note or dialog, read as None.
					if (_freeform != null) {
						switch (_freeform.FormControlType) {						
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.button:
								return FormControlType.ButtonControl;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.checkbox:
								return FormControlType.CheckBox;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.drop:
								return FormControlType.DropDown;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.edit:
								return FormControlType.EditBox;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.group:
								return FormControlType.GroupBox;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.label:
								return FormControlType.Label;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.list:							
								return FormControlType.ListBox;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.radio:
								return FormControlType.OptionButton;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.scroll:
								return FormControlType.ScrollBar;
							case FormControlInfo.OBJECT_FORM_CONTROL_TYPE.spinner:
								return FormControlType.Spinner;
						}
					}
					return FormControlType.None;
				}
			}
			#endregion		

			#region GroupItems ...
			public IGroupShapes GroupItems {
				get {
					_CacheTransformedExtentsAnchor();
					// Null for shapes that have no child shapes.
					return _ChildShapesImpl != null
						? new GroupShapesWrapper(_ChildShapesImpl)
						: null;
				}
			}
			#endregion

			#region Bounds ...
			internal ShapeRect Bounds {
				get { return new ShapeRect(LeftInternal, TopInternal, WidthInternal, HeightInternal); }
			}
			#endregion
			
			#region ChartInternal ...
			internal ChartImpl ChartInternal
			{
				get	{
					return _chart;
				}
			}
			#endregion

			#region HasChart ...
			public bool HasChart { 
				get {
					return _chart != null;
				}
			}
			#endregion

			#region Height ...
			/// <summary>
			/// Child-anchor heights are fractions of the parent's height: 0.25 in a parent 200 high
			/// gives 50.
			/// </summary>
			internal double ChildAnchorHeight {
				get { return _childAnchor.Height * _parent_group.HeightInternal; }
			}

			internal double HeightInternal {
				get {
					if (_anchor != null)
						return _anchor.Height;
					return ChildAnchorHeight;
				}
			}

			internal bool SetHeight(double value) {
				bool changed = false;
				// Sheet-anchored shapes with a locked ratio scale the width first: width 100,
				// height 50 and a new height of 75 give width 100 × 75 / 50 = 150; a current
				// height of zero gives no ratio, so the width becomes the new height.
				if (_anchor != null) {
					UpdateAspectRatio(LockAspectRatioInternal, true);
					if (LockAspectRatioInternal) {
						if (_anchor.Height == 0d)
							changed = _anchor.SetWidth(value);
						else
							changed = _anchor.SetWidth(_anchor.Width * (value / _anchor.Height));
					}
					changed |= _anchor.SetHeight(value);
					// Any change turns auto-size off.
					if (changed)
						_properties.SetAutoSize(false);
				} else {
					// For a group child the difference is added to the bottom edge only, and the
					// parent recalculates its extents between BeginChildUpdate and EndChildUpdate.
					double height = ChildAnchorHeight;
					if (value != height) {
						double delta = value - height;
						_parent_group.BeginChildUpdate();
						_childAnchor.Bottom += delta;
						_parent_group.RecalculateExtents();
						_parent_group.EndChildUpdate();
						changed = true;
					}
				}
				// Form control info is told about every successful resize, whichever anchor kind
				// moved.
				if (changed && _freeform != null)
					_freeform.OnSizeChanged();
				return changed;
			}

			double IShape.Height {
				get {
					_CacheTransformedExtentsAnchor();
					return HeightInternal;
				}
				// Nothing is applied or raised when SetHeight reports no change; otherwise a sheet
				// anchor is applied before the TRANSFORM update.
				set {
					_CanUpdate(true);			
					if (SetHeight(value)) {
						if (_anchor != null)
							_anchor.Apply();
						UpdateInternal(UP.TRANSFORM);
					}
				}
			}
			#endregion

			#region HorizontalFlip ...
			public bool HorizontalFlip { 
				get { return HorizontalFlipped; }
				set {
					// Raises a SHAPE update even when the value is unchanged.
					_CanUpdate(false);
					HorizontalFlipped = value;
					UpdateInternal(UP.SHAPE);
				}
			}
			#endregion
			
			#region HorizontalFlipped...
			internal bool HorizontalFlipped
			{
				get {return (_flags & FLAGS.HORIZONTAL_FLIPPED) != 0;}
				set {
					if (value)
						_flags |= FLAGS.HORIZONTAL_FLIPPED;
					else
						_flags &= ~FLAGS.HORIZONTAL_FLIPPED;
				}
			}
			#endregion

			#region Flipped...
			internal bool Flipped
			{	
				// XORs HorizontalFlipped up the chain of parent groups, leaving out this shape's
				// own flag; two flipped ancestors cancel out, and a top-level shape gives false.
				get {
					if (_parent_group==null) return false;
					Impl p = _parent_group;
					bool ret = p.HorizontalFlipped;
					while (p._parent_group != null) {
						p = p._parent_group;
						ret = ret != p.HorizontalFlipped;
					}
					return ret;
				}
			}
			#endregion

			#region ID ...
			int IShape.ID { get { return _id; } }

			internal int DrawingId {
				get {return _drawingId;}
			}

			internal int Id {
				get {return _id;}
			}
			#endregion

			#region Left ...
			/// <summary>
			/// Converts the fractional child left to the sheet: parent left 100, parent width 200
			/// and child left 0.25 give 100 + 0.25 × 200 = 150; transformed selects the child
			/// anchor's transformed left.
			/// </summary>
			internal double GetChildLeft(bool transformed) {
				double left = transformed ? _childAnchor.GetTransformedLeft(this) : _childAnchor.Left;
				return _parent_group.LeftInternal + left * _parent_group.WidthInternal;
			}

			internal double LeftInternal {
				get {
					if (_anchor != null)
						return _anchor.Left;
					return GetChildLeft(true);
				}
			}

			/// <summary>
			/// A group child shifts Left and Right by the same delta, so its width is kept.
			/// </summary>
			internal bool SetLeft(double value) {
				if (_anchor != null)
					return _anchor.SetLeft(value);
				double left = GetChildLeft(true);
				if (value != left) {
					double delta = value - left;
					_parent_group.BeginChildUpdate();
					_childAnchor.Left += delta;
					_childAnchor.Right += delta;
					_parent_group.RecalculateExtents();
					_parent_group.EndChildUpdate();
					return true;
				}
				return false;
			}

			double IShape.Left {
				get {
					_CacheTransformedExtentsAnchor();
					double ret = LeftInternal;
					// In relative anchor units the form control's left inset is subtracted on read
					// and added on write, so a value read and written back stays the same.
					if (AnchorUnitType == ANCHOR_UNIT_TYPE.relative) {
						float inset_left, inset_top;
						Shape.GetRelativeInsets(FormControl, out inset_left, out inset_top);
						ret -= inset_left;
					}
					return ret;
				}
				set {
					_CanUpdate(true);
					if (AnchorUnitType == ANCHOR_UNIT_TYPE.relative) {
						float inset_left, inset_top;
						Shape.GetRelativeInsets(FormControl, out inset_left, out inset_top);
						value += inset_left;
					}
					if (SetLeft(value)) {
						if (_anchor != null)
							_anchor.Apply();
						UpdateInternal(UP.TRANSFORM);
					}
				}
			}
			#endregion

			#region Line ...
			public ILineFormat Line {
				get {
					_CacheTransformedExtentsAnchor();		
					return _IsGroupItem 
						? GroupItems.Range.Line 
						: new LineFormatWrapper(this);
				}
			}
			#endregion

			#region LockAspectRatio ...
			/// <summary>
			/// Passed to GetFlag as the default for ProtectionBooleans; only pictures get a
			/// non-zero default.
			/// </summary>
			private uint DefaultLockFlags {
				get {
					if (Type != ShapeType.Picture)
						return 0u;
					return 0x00800080u;
				}
			}

			public bool LockAspectRatio {
				get {
					_CacheTransformedExtentsAnchor();
					return LockAspectRatioInternal;
				}
				set {
					_CanUpdate(false);
					LockAspectRatioInternal = value;
					// Raises a LOCK update even when the value is unchanged.
					UpdateInternal(UP.LOCK);
				}
			}

			internal bool LockAspectRatioInternal {
				// Lock aspect ratio is bit 128 of the ProtectionBooleans property.
				get { return Properties.GetFlag(ShapeProperty.ID.ProtectionBooleans, 128u, DefaultLockFlags); }
				set { Properties.SetFlag(ShapeProperty.ID.ProtectionBooleans, 128u, value); }
			}
			#endregion

			#region Locked ...
			internal bool IsControlLocked {
				get { return _freeform != null && _freeform.Locked; }
			}

			bool IShape.Locked {
				// Shapes without form control info read as unlocked and ignore sets; _CacheDetails
				// runs before Locked is read or compared.
				get {
					_CacheTransformedExtentsAnchor();						
					if (_freeform == null) return false;
					_freeform._CacheDetails();
					return _freeform.Locked;
				}
				set {
					_CacheTransformedExtentsAnchor();
					if (_freeform != null) {
						// OnShapeChanging fires even when the value turns out unchanged, while the
						// LOCK update fires only on a real change.
						ParentSheet.OnShapeChanging(this);
						_freeform._CacheDetails();
						if (_freeform.Locked != value) {
							_freeform.Locked = value;						
							UpdateInternal(UP.LOCK);
						}
					}
				}
			}
			#endregion

			#region Name ...
			public string Name {
				get {					
					_CacheTransformedExtentsAnchor();						
					string the_name = null;
					int index;
					// A stored non-empty name wins; otherwise a default name is built from the
					// shape's kind and ShapeNumber.
					ShapeProperty name_property = _properties.Find(ShapeProperty.ID.Name, out index);
					if (name_property != null) the_name = name_property.StringValue;
					if (the_name == null || the_name.Length==0) {				
						String primary_word = null;
						string secondary_words = " ";
						bool add_spaces = true;
						// Form controls not mapped to AutoShape take their control's default name,
						// and notes skip the word splitting below.
						if (_freeform != null && Shape.OBJECT_FORM_CONTROL_TYPE_to_ShapeType(_freeform.FormControlType) != ShapeType.AutoShape) {
							primary_word = _freeform.DefaultName;
							if (_freeform.FormControlType == FormControlInfo.OBJECT_FORM_CONTROL_TYPE.note)
								add_spaces = false;
						} else if (_shape_type==xfrm_SHAPE_TYPE.none) {
							primary_word = _formula != null 
								? "Group" 
								: "Freeform";
						} else {
							AutoShapeType auto_shape_type = Shape.xfrm_SHAPE_TYPE_to_AutoShapeType(_shape_type);
							// Rectangle, Oval and Arc use their enum name as it stands.
							switch (auto_shape_type) {
								case AutoShapeType.Rectangle:								
								case AutoShapeType.Oval:
								case AutoShapeType.Arc:									
									primary_word = auto_shape_type.ToString();
									break;
								default:
									ShapeType shape_type = Shape.xfrm_SHAPE_TYPE_to_ShapeType(_shape_type);
									switch (shape_type) {
										case ShapeType.AutoShape:
										case ShapeType.Callout:
											// Special spellings keep hyphens and punctuation;
											// since splitting only adds a space after a lower-case
											// letter, Left-RightArrow becomes "Left-Right Arrow".
											switch (auto_shape_type) {
												case AutoShapeType.NoSymbol:
													primary_word = "\"No\" Symbol";
													break;
												case AutoShapeType.LeftRightArrow:
													primary_word = "Left-RightArrow";
													break;
												case AutoShapeType.LeftUpArrow:
													primary_word = "Left-UpArrow";
													break;
												case AutoShapeType.UpDownArrow:
													primary_word = "Up-DownArrow";
													break;
												case AutoShapeType.LeftRightUpArrow:
													primary_word = "Left-Right-UpArrow";
													break;
												case AutoShapeType.BentUpArrow:
													primary_word = "Bent-UpArrow";
													break;
												case AutoShapeType.LeftRightArrowCallout:
													primary_word = "Left-Right Arrow Callout";
													break;
												case AutoShapeType.UpDownArrowCallout:
													primary_word = "Up-Down Arrow Callout";
													break;
												case AutoShapeType.FlowchartOffpageConnector:
													primary_word = "Flowchart: Off-pageConnector";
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
													// Flowchart names get ": " at their first word
													// break, after which the separator goes back to a
													// space, so FlowchartDecision becomes "Flowchart:
													// Decision".
													secondary_words = ": ";
													primary_word = auto_shape_type.ToString();
													break;
												case AutoShapeType.Star4Point:
													primary_word = "4-PointStar";
													break;
												case AutoShapeType.Star5Point:
													primary_word = "5-PointStar";
													break;
												case AutoShapeType.Star8Point:
													primary_word = "8-PointStar";
													break;
												case AutoShapeType.Star16Point:
													primary_word = "16-PointStar";
													break;
												case AutoShapeType.Star24Point:
													primary_word = "24-PointStar";
													break;
												case AutoShapeType.Star32Point:
													primary_word = "32-PointStar";
													break;
												case AutoShapeType.UTurnArrow:
													primary_word = "U-TurnArrow";
													break;
												case AutoShapeType.ActionButtonBackorPrevious:
													primary_word = "Action Button: Back or Previous";
													break;
												case AutoShapeType.ActionButtonBeginning:
													primary_word = "Action Button: Beginning";
													break;
												case AutoShapeType.ActionButtonCustom:
													primary_word = "Action Button: Custom";
													break;
												case AutoShapeType.ActionButtonDocument:
													primary_word = "Action Button: Document";
													break;
												case AutoShapeType.ActionButtonEnd:
													primary_word = "Action Button: End";
													break;
												case AutoShapeType.ActionButtonForwardorNext:
													primary_word = "Action Button: Forward or Next";
													break;
												case AutoShapeType.ActionButtonHelp:
													primary_word = "Action Button: Help";
													break;
												case AutoShapeType.ActionButtonHome:
													primary_word = "Action Button: Home";
													break;
												case AutoShapeType.ActionButtonInformation:
													primary_word = "Action Button: Information";
													break;
												case AutoShapeType.ActionButtonMovie:
													primary_word = "Action Button: Movie";
													break;				
												case AutoShapeType.ActionButtonReturn:
													primary_word = "Action Button: Return";
													break;
												case AutoShapeType.ActionButtonSound:													
													primary_word = "Action Button: Sound";
													break;
												default:
													primary_word = auto_shape_type.ToString();
													break;
											}
											break;
										default:
											// Other shape types use their ShapeType name.
											primary_word = shape_type.ToString();
											break;
									}
									break;
							}
						}

						// Now I know what the first part of the name of the shape should be...

						// Get a buffer to help form the name of the shape...
						FactoryImpl factory = ParentSheet.Factory;
						// The factory's shared NameBuilder is cleared before use, and the result
						// is copied out with ToString at the end.
						CharBuffer buffer = factory.NameBuilder;
					
						// Clear that buffer before using it...
						buffer.Clear();

						// Splits camel case: a separator goes before each upper-case letter that
						// follows a lower-case one, so 4-PointStar with ShapeNumber 3 becomes
						// "4-Point Star 3".
						if (add_spaces) {
							// Get the worksheet Char Comparer...
							CharComparer comparer = factory.CharComparer;

							// Go through each character...
							for (int j=0; j<primary_word.Length; j++) {
								char c = primary_word[j];
								// An upper case character that follows a lower case one starts a new word...
								if (j != 0 && comparer.IsUpper(c) && comparer.IsLower(buffer[buffer.Count-1])) {
									buffer.Append(secondary_words);
									secondary_words = " ";							
								}
								buffer.Append(c);
							}
						} else
							buffer.Append(primary_word);

						// The name ends with a space and the shape number...
						buffer.Append(' ');
						buffer.Append(ShapeNumber);
					
						the_name = buffer.ToString();
					}					
					return the_name;
				}
				set {
					_CanUpdate(false);
					// A null name is stored as empty, which makes the getter fall back to the
					// default name.
					if (value==null)
						value = "";
					_properties.SetValue(ShapeProperty.ID.Name, value);
					UpdateInternal(UP.NAME);
				}
			}
			#endregion
			
			#region ShapeNumber ...
			/// <summary>
			/// Uses a positive stored number first, then id minus one, and otherwise the low ten
			/// bits of the drawing id: 2051 &amp; 1023 gives 3.
			/// </summary>
			private int ShapeNumber
			{
				get {
					int ret = StoredShapeNumber;
					if (ret > 0)
						return ret;
					if (_id > 0) 
						return _id-1;					
					return _drawingId & 1023;
				}
			}
			#endregion			

			#region ParentGroup ...
			public IShape ParentGroup {
				get {return _parent_group;}
			}
			#endregion

			#region PictureFormat ...
			public IPictureFormat PictureFormat {
				get {
					// Only create the PictureFormat when it is needed...
					if (Type==ShapeType.Picture && _picture_format==null) 
						_picture_format = new PictureFormatWrapper(this);					
					return _picture_format;
				}
			}
			#endregion

			#region FormControl ...
			internal FormControlInfo FormControl {
				get {return _freeform;}
			}
			#endregion

			#region HasText ...
			internal bool HasText {
				get {return _text != null;}
			}
			#endregion
						
			#region Placement ...
			public Placement Placement {
				get {
					_CacheTransformedExtentsAnchor();
					// Sheet-anchored shapes report their anchor's placement; shapes that IsChild
					// marks as children report MoveAndSize, and the rest FreeFloating.
					return _anchor!=null 
						? _anchor.Placement 
						: IsChild
							? SpreadsheetGear.Shapes.Placement.MoveAndSize
							: SpreadsheetGear.Shapes.Placement.FreeFloating;
				}
				set {
					_CanUpdate(false);					
					// Shapes without a sheet anchor ignore the set; MoveAndSize also turns
					// auto-size off.
					if (_anchor!=null) {
						if (value == SpreadsheetGear.Shapes.Placement.MoveAndSize)							
							_properties.SetAutoSize(false);
						_anchor.Placement = value;
						UpdateInternal(UP.TRANSFORM);
					}
				}
			}
			#endregion
			
			#region PrintObject ...
			bool IShape.PrintObject {
				get {
					_CacheTransformedExtentsAnchor();
					return PrintObjectInternal;
				}
				set {
					_CanUpdate(false);
					PrintObjectInternal = value;
				}
			}

			internal bool PrintObjectInternal {
				// Shapes without form control info report that they print, and setting the flag
				// on them has no effect.
				get { return _freeform == null || _freeform.PrintObject; }
				set {
					// Only a real change on a shape with form control info raises a PRINT update.
					if (_freeform != null && _freeform.PrintObject != value) {
						_freeform.PrintObject = value;
						UpdateInternal(UP.PRINT);
					}
				}
			}
			#endregion
				
			#region Sheet ...
			public ISheet Sheet {
				get {
					return ParentSheet.SheetWrapper;
				}
			}
			#endregion
			
			#region TextFrame ...
			public ITextFrame TextFrame {
				get {
					// Each call returns a new wrapper.
					return new TextFrameWrapper(this);
				}
			}
			#endregion

			#region Top ...
			/// <summary>
			/// Same conversion as GetChildLeft, using the parent's top and height.
			/// </summary>
			internal double GetChildTop(bool transformed) {
				double top = transformed ? _childAnchor.GetTransformedTop(this) : _childAnchor.Top;
				return _parent_group.TopInternal + top * _parent_group.HeightInternal;
			}

			internal double TopInternal {
				get {
					if (_anchor != null)
						return _anchor.Top;
					return GetChildTop(true);
				}
			}

			/// <summary>
			/// A group child shifts Top and Bottom by the same delta, so its height is kept.
			/// </summary>
			internal bool SetTop(double value) {
				if (_anchor != null)
					return _anchor.SetTop(value);
				double top = GetChildTop(true);
				if (value != top) {
					double delta = value - top;
					_parent_group.BeginChildUpdate();
					_childAnchor.Top += delta;
					_childAnchor.Bottom += delta;
					_parent_group.RecalculateExtents();
					_parent_group.EndChildUpdate();
					return true;
				}
				return false;
			}

			double IShape.Top {
				get {
					_CacheTransformedExtentsAnchor();
					double ret = TopInternal;
					// The top inset is subtracted on read and added on write, matching
					// IShape.Left.
					if (AnchorUnitType == ANCHOR_UNIT_TYPE.relative) {
						float inset_left, inset_top;
						Shape.GetRelativeInsets(FormControl, out inset_left, out inset_top);
						ret -= inset_top;
					}
					return ret;
				}
				set {
					_CanUpdate(true);
					if (AnchorUnitType == ANCHOR_UNIT_TYPE.relative) {
						float inset_left, inset_top;
						Shape.GetRelativeInsets(FormControl, out inset_left, out inset_top);
						value += inset_top;
					}
					if (SetTop(value)) {
						if (_anchor != null)
							_anchor.Apply();
						UpdateInternal(UP.TRANSFORM);
					}
				}
			}
			#endregion

			#region TopLeftCell ...
			public IRange TopLeftCell
			{
				// Returns the parent-sheet cell at the top row and left column of the transformed
				// extents anchor.
				get {
					_CacheTransformedExtentsAnchor();
					CacheTransformedExtentsAnchor();
					Anchor anchor = TransformedExtentsAnchor;
					return ParentSheet.Cells[anchor.TopRow, anchor.LeftColumn];
				}
			}
			#endregion
			
			#region Type ...
			public ShapeType Type {
				get {
					_CacheTransformedExtentsAnchor();
					// The order matters: none gives Group or FreeForm, and a callout type is
					// checked before form control info, so it reports AutoShape without adjust
					// values and Callout with them.
					if (_shape_type==xfrm_SHAPE_TYPE.none) {
						if (_formula!=null)
							return ShapeType.Group;
						return ShapeType.FreeForm;
					}
					ShapeType ret = Shape.xfrm_SHAPE_TYPE_to_ShapeType(_shape_type);
					if (ret == ShapeType.Callout) {
						if (!Properties.HasAdjustValues)
							return ShapeType.AutoShape;
						return ShapeType.Callout;
					}
					// For any other stored type, form control info overrides the mapped type.
					if (_freeform != null)
						return Shape.OBJECT_FORM_CONTROL_TYPE_to_ShapeType(_freeform.FormControlType);
					return ret;
				}
			}
			#endregion		

			#endregion
				
		}
		#endregion

	}
}
