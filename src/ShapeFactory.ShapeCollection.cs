/*
 * Builds and configures a sheet's drawing shapes. The nested ShapeImpl methods fill a shape's
 * property list with fixed defaults for comments, lines and form controls. They also move a shape
 * between a top-level client anchor and a group-relative child anchor when grouping and
 * ungrouping. ShapeCollection is the sheet's shape list: most Add methods check the sheet is
 * editable, call CreateShape (which uses NewShape to allocate ids and build the anchor and object
 * record, then appends the shape), apply per-type properties, and finish with
 * Place(ShapeChange.Added). The comment helpers forward to the comment collection, and each treats
 * a missing collection as having no comments.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Themes;

internal partial class ShapeFactory : IDrawingNode
{
	internal partial class ShapeImpl : IShape, IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource
	{
		/// <summary>
		/// Only ShapeType.Comment and ShapeType.Line are handled; any other type leaves the list
		/// untouched. The comment branch calls ResetToProperties before writing its values, while
		/// the line branch writes into the existing list without a reset.
		/// </summary>
		internal void ApplyDefaultProperties(ShapeType type)
		{
			ShapeProperty.ShapePropertyList properties = _properties;
			if (type == ShapeType.Comment)
			{
				properties.ResetToProperties();
				properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
				properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 524296u);
				properties.SetUInt(ShapeProperty.PropertyId.ConnectionSiteType, 0u);
				properties.SetUInt(ShapeProperty.PropertyId.FillColor, 134217808u);
				properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217808u);
				properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1048592u);
				properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217809u);
				properties.SetUInt(ShapeProperty.PropertyId.ShadowColor, 134217809u);
				properties.SetUInt(ShapeProperty.PropertyId.ShadowBooleans, 196609u);
				properties.SetUInt(ShapeProperty.PropertyId.GroupBooleans, 131074u);
			}
			else if (type == ShapeType.Line)
			{
				properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 524296u);
				properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1048576u);
				properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217792u);
				// A line always gets a fresh default style, and any earlier _style is discarded;
				// ApplyFillColor then receives the same property list that was just written.
				_style = new ShapeStyle();
				_style.InitDefault(true);
				_style.ApplyFillColor(properties);
			}
		}

		/// <summary>
		/// With replace true, the Text set and GroupBooleans are removed first, so text settings of
		/// the shape's previous control type do not survive. Per-type protection and text values
		/// are written next, and ApplyControlFormat is always called last with the same arguments.
		/// A type not in the switch gets nothing here and reaches the default case there, which
		/// does nothing.
		/// </summary>
		internal void ApplyControlProperties(ObjRecord.ObjType type, bool replace)
		{
			ShapeProperty.ShapePropertyList properties = _properties;
			if (replace)
			{
				properties.RemoveSet(ShapeProperty.PropertySet.Text);
				properties.RemoveProperty(ShapeProperty.PropertyId.GroupBooleans);
			}

			switch (type)
			{
				case ObjRecord.ObjType.Button:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 16777472u);
					properties.SetUInt(ShapeProperty.PropertyId.WrapText, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 1703944u);
					break;
				case ObjRecord.ObjType.CheckBox:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 16777472u);
					properties.SetUInt(ShapeProperty.PropertyId.WrapText, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 1703944u);
					properties.SetUInt(ShapeProperty.PropertyId.GeometryBooleans, 2687017u);
					// When replacing, check boxes keep whatever ShadowBooleans they already had;
					// the value is only written on first setup.
					if (!replace)
						properties.SetUInt(ShapeProperty.PropertyId.ShadowBooleans, 131072u);
					break;
				case ObjRecord.ObjType.ListBox:
				// List and combo boxes share these values and, unlike buttons and labels, set
				// neither WrapText nor TextDirection.
				case ObjRecord.ObjType.ComboBox:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 17039620u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 524296u);
					properties.SetUInt(ShapeProperty.PropertyId.ShadowBooleans, 131072u);
					break;
				case ObjRecord.ObjType.GroupBox:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 16777472u);
					properties.SetUInt(ShapeProperty.PropertyId.WrapText, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 1703944u);
					break;
				case ObjRecord.ObjType.Label:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 16777472u);
					properties.SetUInt(ShapeProperty.PropertyId.WrapText, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 1703944u);
					properties.SetUInt(ShapeProperty.PropertyId.ShadowBooleans, 131072u);
					break;
				case ObjRecord.ObjType.OptionButton:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 16777472u);
					properties.SetUInt(ShapeProperty.PropertyId.WrapText, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 1703944u);
					properties.SetUInt(ShapeProperty.PropertyId.GeometryBooleans, 2687017u);
					break;
				case ObjRecord.ObjType.Spinner:
				// Spinners and scroll bars get only protection and text flags, with no shadow
				// value.
				case ObjRecord.ObjType.ScrollBar:
					properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 17039620u);
					properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 524296u);
					break;
			}

			ApplyControlFormat(type, replace);
		}

		/// <summary>
		/// Leaves the shape with no style object; the Line branch of ApplyDefaultProperties is the
		/// place in this code that creates one.
		/// </summary>
		internal void ClearStyle()
		{
			_style = null;
		}

		/// <summary>
		/// Places the shape on one cell (V1 뽔(int, int); the filter button's caller). Needs a client
		/// anchor, so this applies only to top-level shapes; group members hold a null _clientAnchor
		/// after MakeChildOf.
		/// </summary>
		internal void SetCell(int row, int column)
		{
			_clientAnchor.SetCell(row, column);
		}

		/// <summary>
		/// Child shapes have a null _clientAnchor after MakeChildOf, so the lookup climbs
		/// _parentGroup until a shape that owns an anchor is found. The chain must end at such a
		/// shape.
		/// </summary>
		internal ClientAnchor GetClientAnchor()
		{
			if (_clientAnchor != null)
				return _clientAnchor;
			return _parentGroup.GetClientAnchor();
		}

		/// <summary>
		/// Creates the child anchor lazily and returns the existing one on later calls.
		/// </summary>
		internal ChildAnchor EnsureChildAnchor()
		{
			if (_childAnchor == null)
				_childAnchor = new ChildAnchor();
			return _childAnchor;
		}

		/// <summary>
		/// Each handled case ends with ResetToProperties after its values are written; the default
		/// case returns without resetting. With replace true, most types drop their Fill and Line
		/// sets before rewriting them. Check boxes and option buttons instead return at once,
		/// keeping their current fill and line.
		/// </summary>
		internal void ApplyControlFormat(ObjRecord.ObjType type, bool replace)
		{
			ShapeProperty.ShapePropertyList properties = _properties;
			switch (type)
			{
				case ObjRecord.ObjType.Button:
					if (replace)
					{
						properties.RemoveSet(ShapeProperty.PropertySet.Fill);
						properties.RemoveSet(ShapeProperty.PropertySet.Line);
					}
					properties.SetUInt(ShapeProperty.PropertyId.FillColor, 134217795u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217795u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1114129u);
					properties.ResetToProperties();
					return;
				case ObjRecord.ObjType.CheckBox:
					if (replace)
						return;
					properties.SetUInt(ShapeProperty.PropertyId.FillColor, 134217792u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1048576u);
					properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.LineWidth, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.LineBooleans, 524288u);
					properties.ResetToProperties();
					return;
				case ObjRecord.ObjType.ListBox:
				case ObjRecord.ObjType.ComboBox:
					if (replace)
					{
						properties.RemoveSet(ShapeProperty.PropertySet.Fill);
						properties.RemoveSet(ShapeProperty.PropertySet.Line);
					}
					// The two types differ only in these two values. For example, a combo box gets
					// FillColor 134217792u and FillBooleans 1048576u, and a list box gets
					// 134217793u and 1048592u.
					bool isComboBox = type == ObjRecord.ObjType.ComboBox;
					properties.SetUInt(ShapeProperty.PropertyId.FillColor, isComboBox ? 134217792u : 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, isComboBox ? 1048576u : 1048592u);
					properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217792u);
					properties.SetUInt(ShapeProperty.PropertyId.LineBooleans, 524296u);
					properties.ResetToProperties();
					return;
				// Group boxes set colors and line flags but no FillBooleans.
				case ObjRecord.ObjType.GroupBox:
					if (replace)
					{
						properties.RemoveSet(ShapeProperty.PropertySet.Fill);
						properties.RemoveSet(ShapeProperty.PropertySet.Line);
					}
					properties.SetUInt(ShapeProperty.PropertyId.FillColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217792u);
					properties.SetUInt(ShapeProperty.PropertyId.LineBooleans, 524296u);
					properties.ResetToProperties();
					return;
				case ObjRecord.ObjType.Label:
					if (replace)
					{
						properties.RemoveSet(ShapeProperty.PropertySet.Fill);
						properties.RemoveSet(ShapeProperty.PropertySet.Line);
					}
					properties.SetUInt(ShapeProperty.PropertyId.FillColor, 134217792u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1048576u);
					properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217792u);
					properties.SetUInt(ShapeProperty.PropertyId.LineBooleans, 524296u);
					properties.ResetToProperties();
					return;
				case ObjRecord.ObjType.OptionButton:
					if (replace)
						return;
					properties.SetUInt(ShapeProperty.PropertyId.FillColor, 134217792u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1048576u);
					properties.SetUInt(ShapeProperty.PropertyId.LineColor, 134217793u);
					properties.SetUInt(ShapeProperty.PropertyId.LineWidth, 1u);
					properties.SetUInt(ShapeProperty.PropertyId.LineBooleans, 524288u);
					properties.ResetToProperties();
					return;
				// No fill or line values are written for these types, so with replace true their
				// sets are simply removed.
				case ObjRecord.ObjType.Spinner:
				case ObjRecord.ObjType.ScrollBar:
					if (replace)
					{
						properties.RemoveSet(ShapeProperty.PropertySet.Fill);
						properties.RemoveSet(ShapeProperty.PropertySet.Line);
					}
					properties.ResetToProperties();
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Order matters: the child anchor is filled from the current client anchor and converted
		/// with ToGroupRelative while _parentGroup and the Child flag are already set. Only then is
		/// _clientAnchor cleared, and clearing it earlier would lose the position.
		/// </summary>
		internal void MakeChildOf(ShapeImpl group)
		{
			_parentGroup = group;
			_flags |= ShapeFlags.Child;
			EnsureChildAnchor();
			_childAnchor.SetFromAnchor(_clientAnchor);
			_childAnchor.ToGroupRelative(this);
			_clientAnchor = null;
		}

		/// <summary>
		/// Reverses MakeChildOf for one member: the Child flag is cleared and the anchor unbound. A
		/// new client anchor is built from the child anchor before that anchor is dropped.
		/// </summary>
		private void DetachChild(ShapeImpl child)
		{
			child._flags &= ~ShapeFlags.Child;
			child._childAnchor.Unbind(child);
			child._clientAnchor = child._childAnchor.ToClientAnchor(child);
			// The member moves up one level to the group's own parent rather than to no parent.
			child._parentGroup = _parentGroup;
			child._childAnchor = null;
		}

		/// <summary>
		/// BeginChange(false) runs before the checks. A shape that is not a group, or a group
		/// nested inside another group, is rejected with InvalidOperationException.
		/// </summary>
		public IShapeRange Ungroup()
		{
			BeginChange(false);
			if (!IsGroup)
				throw new InvalidOperationException(Worksheet.cjn().NotAGroup);
			if (IsChild)
				throw new InvalidOperationException(Worksheet.cjn().CannotUngroupChild);
			return UngroupCore(true);
		}

		/// <summary>
		/// The range is captured before members are detached, so it lists the former children. The
		/// group is then taken out of its parent's child list and deleted, with notify passed
		/// through to Delete.
		/// </summary>
		internal IShapeRange UngroupCore(bool notify)
		{
			ShapeRange range = ChildShapes.ToShapeRange();
			ChildShapes.ForEach(new Action<ShapeImpl>(DetachChild));
			_parentGroup.ChildShapes.Ungroup(this);
			Delete(notify);
			return range;
		}

		internal partial class ShapeCollection : IShapes, IEnumerable, IComments
		{
			#region Instance Fields
			private int ObjectIdBase;
			private int ShapeIdBase;
			private int LastObjectNumber;
			private int LastShapeNumber;
			/// <summary>
			/// Every new shape in NewShape, and every copied comment in CopyComments, is created
			/// under this shape; both places call EnsureChildShapes(true) before using it.
			/// </summary>
			private ShapeImpl RootShape;
			private ShapeFactory OwnerSheet;
			private int ShapeRefCount;
			private OverlapGroup.GroupBuilder ShapeLockCache;
			private ClientHandle OwnerRef;
			internal ShapeAnchorInfo LayoutState;
			private int SuspendCount;
			#endregion


			#region IComments Members

			/// <summary>
			/// Each read re-runs VerifySheet.
			/// </summary>
			int IComments.Count { get { VerifySheet(); return GetCommentCount(); } }
			/// <summary>
			/// Out-of-range indexes, and any index when no comment collection exists, throw
			/// IndexOutOfRangeException rather than returning null.
			/// </summary>
			IComment IComments.this[int index] { get { VerifySheet(); ChildShapeCollection.CommentCollection comments = GetComments(); if (comments != null && index >= 0 && index < comments.Count) return comments.GetAt(index); else throw new IndexOutOfRangeException("Invalid comment index."); } }
			ISheet IComments.Sheet { get { return GetWorkbook(); } }

			#endregion

			#region IShapes Members

			/// <summary>
			/// Unlike the indexer and the enumerator, Count does not call Update on the owner
			/// before counting.
			/// </summary>
			int IShapes.Count { get { VerifySheet(); return GetShapeCount(); } }
			IShape IShapes.this[int index] { get { VerifySheet(); GetOwner().Update(false); ChildShapeCollection children = GetChildShapes(); if (children != null && index >= 0 && index < children.Count) return children.GetAt(index); else throw new IndexOutOfRangeException("Invalid shape index."); } }
			ISheet IShapes.Sheet { get { return GetWorkbook(); } }

			#endregion

			#region IEnumerable Members

			/// <summary>
			/// Enumerates a snapshot list, so adding or removing shapes during the loop does not
			/// disturb it. With no child collection the enumerator is empty.
			/// </summary>
			IEnumerator IEnumerable.GetEnumerator()
			{
				VerifySheet();
				GetOwner().Update(false);

				List<ShapeImpl> list = new List<ShapeImpl>();
				ChildShapeCollection children = GetChildShapes();
				if (children != null)
					children.CopyTo(list);

				return list.GetEnumerator();
			}

			#endregion

			/// <summary>
			/// The array starts at range.Count and CollectIn advances count as it fills it. If
			/// fewer shapes belong here, a trimmed copy is returned. For example, a range of 5 with
			/// 3 collected yields a 3-element array.
			/// </summary>
			internal ShapeImpl[] GetShapesIn(ShapeRange range)
			{
				ShapeImpl[] shapes = new ShapeImpl[range.Count];
				int count = 0;

				ChildShapeCollection children = GetChildShapes();
				if (children != null)
					children.CollectIn(range, shapes, ref count);

				if (count < range.Count)
				{
					ShapeImpl[] array = new ShapeImpl[count];
					ArrayUtil.Copy(shapes, array, count);
					shapes = array;
				}

				return shapes;
			}

			/// <summary>
			/// Returns null, not an exception, when there is no child collection.
			/// </summary>
			IShape IShapes.this[string name] { get { VerifySheet(); ChildShapeCollection children = GetChildShapes(); if (children != null) return children.FindByName(name); return null; } }

			IShapeRange IShapes.GetShapeRange(IShape[] shapes) { VerifySheet(); return new ShapeRange(GetOwner(), shapes, true); }

			IShape IShapes.AddChart(double left, double top, double width, double height)
			{
				// When the owner is a chart that is not embedded in a shapes collection (a chart
				// sheet), the chart is added to the parent drawing's shapes instead, and that call does
				// its own checks. The edit check below runs only for the local path.
				if (GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart && !GetChartOwner().IsEmbeddedInShapes())
					return GetOwner().Shapes.AddChart(left, top, width, height);
				VerifyEditable();

				// CreateShape already appends the chart to the child list, and Place then reports
				// the addition.
				ShapeImpl shape = CreateChart(left, top, width, height);
				Place(shape, ShapeChange.Added);
				return shape;
			}

			/// <summary>
			/// The ChartImpl is built after the shape exists and is given that shape, then
			/// initialized with default content. ensureRows is true, so rows are updated to cover
			/// top + height.
			/// </summary>
			internal ShapeImpl CreateChart(double left, double top, double width, double height)
			{
				ShapeImpl shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, ObjRecord.ObjType.Chart, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
				shapeImpl._chart = new ChartImpl(GetWorkbook(), shapeImpl);
				shapeImpl._chart.Initialize(ChartResetOptions.Defaults);
				shapeImpl.ApplyDefaultProperties(false);
				return shapeImpl;
			}

			/// <summary>
			/// Shares CreateChart's shape setup but uses a zero-size anchor and no row update, and
			/// reads chart content from the BIFF stream. It does not call Place and returns
			/// nothing.
			/// </summary>
			internal void LoadChart(BiffRecordStream source)
			{
				ShapeImpl shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, ObjRecord.ObjType.Chart, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoLine, 0.0, 0.0, 0.0, 0.0, false);
				shapeImpl._chart = new ChartImpl(GetWorkbook(), shapeImpl);
				shapeImpl._chart.ReadBiff(source);
				shapeImpl.ApplyDefaultProperties(false);
			}

			/// <summary>
			/// Uses NewShape directly, so no chart-margin offset, no ComputeBounds and no
			/// InvalidateGroupsFor apply, and the shape must be added to the child list by hand. No
			/// VerifyEditable call is made here. The author comes from the workbook set's user
			/// name, and the Comment, not the shape, is returned.
			/// </summary>
			internal IComment AddComment(string text, int row, int column, double left, double top, double width, double height)
			{
				ShapeImpl shapeImpl = NewShape(ShapeFactory.ShapeCode.TextBox, ObjRecord.ObjType.Comment, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, false, false, false);
				shapeImpl._clientAnchor.SetPlacement(Placement.FreeFloating);

				string author = GetWorkbook().GetWorkbookSet().GetUserName();

				Comment comment = new Comment(shapeImpl, text, row, column, TextBody.TextFlags.AlignLeft | TextBody.TextFlags.AnchorTop | TextBody.TextFlags.LockText, author);
				shapeImpl._text = comment;

				shapeImpl.ApplyDefaultProperties(ShapeType.Comment);
				GetChildShapes().Add(shapeImpl);
				Place(shapeImpl, ShapeChange.Added);
				return comment;
			}

			/// <summary>
			/// The picture is created at zero size and then sized from the image: pixels × 72 / dpi
			/// gives points, with a floor of 0.5. For example, 192 px at 96 dpi gives 144 points,
			/// and 0 px gives 0.5. The aspect ratio is then locked.
			/// </summary>
			IShape IShapes.AddPicture(string filename, double left, double top)
			{
				VerifyEditable();

				ShapeImpl shapeImpl = CreatePicture(filename, left, top, 0.0, 0.0);

				double width; double height; double dpiX; double dpiY;
				GetWorkbook().getZoomState().GetImageHandler().GetPictureSize(shapeImpl.PictureFormat, out width, out height, out dpiX, out dpiY);

				width = Math.Max((double)width * 72.0 / (double)dpiX, 0.5);
				height = Math.Max((double)height * 72.0 / (double)dpiY, 0.5);
				shapeImpl._clientAnchor.SetBounds(left, top, width, height);
				shapeImpl.IsLockAspectRatio = true;
				Place(shapeImpl, ShapeChange.Added);
				return shapeImpl;
			}

			/// <summary>
			/// These overloads use the caller's size as given; the byte-array form passes an empty
			/// file name.
			/// </summary>
			IShape IShapes.AddPicture(string filename, double left, double top, double width, double height) { VerifyEditable(); ShapeImpl shape = CreatePicture(filename, left, top, width, height); Place(shape, ShapeChange.Added); return shape; }
			IShape IShapes.AddPicture(byte[] imageBytes, double left, double top, double width, double height) { VerifyEditable(); ShapeImpl shape = CreatePicture("", imageBytes, left, top, width, height); Place(shape, ShapeChange.Added); return shape; }

			/// <summary>
			/// The AutoShapeType is mapped to both a shape code and an object type, and
			/// type-specific defaults are applied after the shape is built.
			/// </summary>
			IShape IShapes.AddShape(AutoShapeType type, double left, double top, double width, double height)
			{
				VerifyEditable();

				ShapeImpl shape = CreateShape(ShapeFactory.GetShapeCode(type), ShapeFactory.GetObjType(type), ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoFill | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
				shape.ApplyAutoShapeDefaults(type);
				Place(shape, ShapeChange.Added);
				return shape;
			}

			/// <summary>
			/// Coordinates are normalized so the anchor is the bounding box, and each swapped axis
			/// is recorded as a flip. For example, from (100,50) to (20,80) gives left 20, width 80
			/// and FlipH, with top 50 and height 30 unchanged.
			/// </summary>
			IShape IShapes.AddLine(double beginX, double beginY, double endX, double endY)
			{
				VerifyEditable();

				ShapeFlags flag = 0;

				if (beginX > endX)
				{
					double temp = beginX;
					beginX = endX;
					endX = temp;
					flag |= ShapeFlags.FlipH;
				}

				if (beginY > endY)
				{
					double temp2 = beginY;
					beginY = endY;
					endY = temp2;
					flag |= ShapeFlags.FlipV;
				}

				ShapeImpl shape = CreateShape(ShapeFactory.ShapeCode.Line, ObjRecord.ObjType.Line, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoFill | ObjRecord.ShapeFlags.AutoLine, beginX, beginY, endX - beginX, endY - beginY, true);
				// The flips are ORed in after CreateShape because NewShape assigns _flags
				// outright, which would overwrite anything set earlier.
				shape._flags |= flag;
				shape.ApplyDefaultProperties(ShapeType.Line);
				Place(shape, ShapeChange.Added);
				return shape;
			}

			IShape IShapes.AddFormControl(FormControlType type, double left, double top, double width, double height)
			{
				// Same redirect as AddChart: when the owner is a chart that is not embedded,
				// form controls go to the parent shapes.
				if (GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart && !GetChartOwner().IsEmbeddedInShapes())
					return GetOwner().Shapes.AddFormControl(type, left, top, width, height);

				VerifyEditable();

				// The object type is derived before the switch, so an unsupported type still
				// reaches the default case and throws after the editability check.
				ObjRecord.ObjType objType = ShapeImpl.ToObjType(type);
				ShapeImpl shapeImpl;
				switch (type)
				{
					case FormControlType.CheckBox:
					case FormControlType.OptionButton:
						shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, objType, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable, left, top, width, height, true);
						shapeImpl._clientAnchor.SetPlacement(Placement.Move);
						// A caption body is created with the shape's Name as its text.
						shapeImpl._text = new TextBody(shapeImpl, shapeImpl.Name);
						shapeImpl._text.HorizontalAlignment = HAlign.Left;
						break;
					case FormControlType.DropDown:
					case FormControlType.ListBox:
						// Drop-downs and list boxes start from LineDefault only, without Locked or
						// Printable; list boxes add AutoFill.
						ObjRecord.ShapeFlags flags = ObjRecord.ShapeFlags.LineDefault;
						if (type == FormControlType.ListBox)
							flags |= ObjRecord.ShapeFlags.AutoFill;
						shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, objType, ObjRecord.ValueSourceKind.None, flags, left, top, width, height, true);
						shapeImpl._clientAnchor.SetPlacement(Placement.Move);
						break;
					case FormControlType.ButtonControl:
						// Buttons are not Printable and keep the MoveAndSize placement set in
						// NewShape.
						shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, objType, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
						shapeImpl._text = new TextBody(shapeImpl, shapeImpl.Name);
						break;
					case FormControlType.GroupBox:
						shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, objType, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoFill | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
						shapeImpl._clientAnchor.SetPlacement(Placement.Move);
						shapeImpl._text = new TextBody(shapeImpl, shapeImpl.Name);
						shapeImpl._text.HorizontalAlignment = HAlign.Left;
						shapeImpl._text.VerticalAlignment = VAlign.Top;
						break;
					case FormControlType.Label:
						shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, objType, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
						shapeImpl._text = new TextBody(shapeImpl, shapeImpl.Name);
						shapeImpl._text.HorizontalAlignment = HAlign.Left;
						shapeImpl._text.VerticalAlignment = VAlign.Top;
						break;
					case FormControlType.ScrollBar:
					case FormControlType.Spinner:
						shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, objType, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoFill | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
						// Only scroll bars switch to Move placement and update their orientation;
						// spinners keep MoveAndSize.
						if (type == FormControlType.ScrollBar)
						{
							shapeImpl._clientAnchor.SetPlacement(Placement.Move);
							shapeImpl._obj.UpdateScrollOrientation();
						}
						break;
					default:
						throw new InvalidOperationException("Adding FormControlType." + type.ToString() + " not supported.");
				}

				// Control properties are applied with replace false, so the first-setup branches
				// (such as check-box shadow) run.
				shapeImpl.ApplyControlProperties(objType, false);
				Place(shapeImpl, ShapeChange.Added);
				return shapeImpl;
			}

			/// <summary>
			/// Builds an internal combo box tied to the AutoFilter value source at left/top 1.0
			/// with width/height 1.0, without a row update or editability check. Its flags are
			/// written directly instead of through ApplyControlProperties, and only the combo fill
			/// and line come from ApplyControlFormat.
			/// </summary>
			internal ShapeImpl CreateFilterDropDown()
			{
				ShapeImpl shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, ObjRecord.ObjType.ComboBox, ObjRecord.ValueSourceKind.AutoFilter, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.AutoFill, 1.0, 1.0, 1.0, 1.0, false);
				shapeImpl._clientAnchor.SetPlacement(Placement.FreeFloating);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 0x1040104u);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 0x80008u);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.GroupBooleans, 0x20000u);
				shapeImpl.ApplyControlFormat(ObjRecord.ObjType.ComboBox, false);
				Place(shapeImpl, ShapeChange.Added);
				return shapeImpl;
			}

			/// <summary>
			/// Same as CreateFilterDropDown except for the DataValidation value source and Absolute
			/// placement flags set through SetPlacementFlags.
			/// </summary>
			internal ShapeImpl CreateListDropDown()
			{
				ShapeImpl shapeImpl = CreateShape(ShapeFactory.ShapeCode.HostControl, ObjRecord.ObjType.ComboBox, ObjRecord.ValueSourceKind.DataValidation, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.AutoFill, 1.0, 1.0, 1.0, 1.0, false);
				shapeImpl._clientAnchor.SetPlacementFlags(AnchorPlacement.Absolute);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.ProtectionBooleans, 0x1040104u);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 0x80008u);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.GroupBooleans, 0x20000u);
				shapeImpl.ApplyControlFormat(ObjRecord.ObjType.ComboBox, false);
				Place(shapeImpl, ShapeChange.Added);
				return shapeImpl;
			}

			IShape IShapes.AddTextBox(double left, double top, double width, double height)
			{
				VerifyEditable();
				ShapeImpl shapeImpl = CreateShape(ShapeFactory.ShapeCode.TextBox, ObjRecord.ObjType.Text, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoFill | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, true);
				// The body starts with null text, left-aligned, top-anchored and with locked text.
				shapeImpl._text = new TextBody(shapeImpl, null, TextBody.TextFlags.AlignLeft | TextBody.TextFlags.AnchorTop | TextBody.TextFlags.LockText);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.WrapText, 1u);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.TextDirection, 2u);
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.TextBooleans, 0xa0008u);
				// The line color is written before the branch below, which then sets the fill and
				// line objects for the owner kind.
				shapeImpl._properties.SetUInt(ShapeProperty.PropertyId.LineColor, 0x8000040u);
				// In a chart's shapes (종.뽔, the same test that AddChart and NewShape
				// make) the text-box fill defaults and a 1-point line given in
				// EMU apply. Elsewhere the theme Background1 fill and a 0.75-point line in
				// Background1 shaded by 0.5.
				if (GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart)
				{
					shapeImpl._properties.GetFill().ResetNoFill(ShapeFactory.ShapeCode.TextBox);
					shapeImpl._properties.GetLine().SetDefault(ShapeFactory.ShapeCode.TextBox, (int)ShapeProperty.PointsToEmu(1.0));
				}
				else
				{
					shapeImpl._properties.GetFill().SetSolid(new ThemeColor(ColorSchemeIndex.Background1));
					LineFormatImpl line = shapeImpl._properties.GetLine();
					ThemeColor.ColorBuilder builder = new ThemeColor.ColorBuilder(ColorSchemeIndex.Background1);
					builder.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Shade, 0.5f));
					line.GetFill().SetSolid(builder.Build());
					line.SetWeight(0.75);
				}
				Place(shapeImpl, ShapeChange.Added);
				return shapeImpl;
			}

			/// <summary>
			/// Every creation path that adjusts its anchor goes through here: NewShape with
			/// adjustAnchor true and no control group, then InvalidateGroupsFor for the object
			/// type, then an append to the child list.
			/// </summary>
			private ShapeImpl CreateShape(ShapeFactory.ShapeCode kind, ObjRecord.ObjType objType, ObjRecord.ValueSourceKind valueSource, ObjRecord.ShapeFlags flags, double left, double top, double width, double height, bool ensureRows)
			{
				ShapeImpl shapeImpl = NewShape(kind, objType, valueSource, flags, left, top, width, height, ensureRows, true, false);
				InvalidateGroupsFor(objType);
				GetChildShapes().Add(shapeImpl);
				return shapeImpl;
			}

			internal ShapeImpl CreateGroup(ShapeImpl[] shapes, double left, double top, double width, double height, bool ensureRows)
			{
				int count = shapes.Length;
				// In a chart's shapes (종.뽔, the same test that AddChart and NewShape
				// make), a group whose first member is a control is created as
				// a control group, and this changes how NewShape allocates its ids. Only shapes[0]
				// is examined.
				bool flag = GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart && count > 0 && shapes[0].ObjIsControl;
				// Groups keep the given coordinates (adjustAnchor false). The flag only changes id
				// allocation.
				ShapeImpl shapeImpl = NewShape(ShapeFactory.ShapeCode.NotPrimitive, ObjRecord.ObjType.Group, ObjRecord.ValueSourceKind.None, ObjRecord.ShapeFlags.Locked | ObjRecord.ShapeFlags.Printable | ObjRecord.ShapeFlags.AutoFill | ObjRecord.ShapeFlags.AutoLine, left, top, width, height, ensureRows, false, flag);
				shapeImpl._flags |= ShapeFlags.Group;
				// The group is inserted relative to the last member before any member is removed.
				// An empty array fails here on shapes[-1], so at least one shape is required.
				GetChildShapes().Insert(shapeImpl, shapes[count - 1]);
				// The group's own child list is created linked to this collection's list, and
				// members are then moved into it in array order.
				ChildShapeCollection groupChildren = shapeImpl.EnsureChildShapes(GetChildShapes());
				for (int i = 0; i < count; i++)
				{
					ShapeImpl shapeImpl2 = shapes[i];
					// Each member leaves the top-level list before MakeChildOf converts its
					// anchor, and is then appended to the group.
					GetChildShapes().Remove(shapeImpl2);
					shapeImpl2.MakeChildOf(shapeImpl);
					groupChildren.Add(shapeImpl2);
				}

				Place(shapeImpl, ShapeChange.Added);
				return shapeImpl;
			}

			/// <summary>
			/// Builds a shape without adding it to any list; callers do that. When ensureRows is
			/// true, the owner is updated to top + height first (top 100, height 50 gives 150).
			/// Child shapes are then ensured, and AllocateIds returns the meta, shape and object
			/// ids together.
			/// </summary>
			private ShapeImpl NewShape(ShapeFactory.ShapeCode kind, ObjRecord.ObjType objType, ObjRecord.ValueSourceKind valueSource, ObjRecord.ShapeFlags flags, double left, double top, double width, double height, bool ensureRows, bool adjustAnchor, bool controlGroup)
			{
				if (ensureRows)
					GetOwner().Update(top + height);

				EnsureChildShapes(true);

				ShapeImpl shapeImpl = new ShapeImpl(GetWorkbook(), this, RootShape, true);
				shapeImpl._type = kind;
				int meta; int shapeID; int objId;
				AllocateIds(objType, valueSource, controlGroup, out meta, out shapeID, out objId);
				shapeImpl._id = meta;
				shapeImpl._shapeID = shapeID;
				// Any earlier flags are replaced here, and callers add Group or flip flags
				// afterwards.
				shapeImpl._flags = ShapeFlags.HaveAnchor | ShapeFlags.HaveShapeType;
				// In a chart's shapes (종.뽔) the margin for the type is added before the anchor is
				// built (IShape.Left and Top take it off again). Only creation paths that pass
				// adjustAnchor get this offset and the recomputed bounds below; comments and groups
				// keep the coordinates they were given.
				if (adjustAnchor && GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart)
				{
					float offsetX; float offsetY;
					ShapeFactory.GetMargins(objType, out offsetX, out offsetY);
					left += offsetX;
					top += offsetY;
				}

				shapeImpl._clientAnchor = new ClientAnchor(shapeImpl, AnchorPlacement.MoveAndSize, left, top, width, height);
				shapeImpl._obj = new ObjRecord(shapeImpl, objType, objId, flags);
				// Only the internal drop-downs have a value source (None = 0 is a plain shape); it
				// makes the object internal.
				if (valueSource != 0)
					shapeImpl._obj.MakeInternal(valueSource);
				if (adjustAnchor)
					shapeImpl._clientAnchor.ComputeBounds();
				// Every new shape gets an empty ClientData record.
				shapeImpl._clientData = new DrawingRecords.RawRecord(0, DrawingRecords.RecordType.ClientData, new byte[0], 0);
				return shapeImpl;
			}

			/// <summary>
			/// Each public read calls this check; VerifyEditable adds CheckObjectsEditable for
			/// mutating calls.
			/// </summary>
			internal void VerifySheet()
			{
				GetWorkbook().cjl();
			}

			internal void VerifyEditable()
			{
				Worksheet sheet = GetWorkbook();
				sheet.cjl();
				sheet.CheckObjectsEditable();
			}

			/// <summary>
			/// Without a comment collection this and the helpers below do nothing, return false or
			/// return null.
			/// </summary>
			internal void ShiftComments(int row1, int column1, int row2, int column2)
			{
				ChildShapeCollection.CommentCollection comments = GetComments();
				if (comments != null)
					comments.Shift(row1, column1, row2, column2);
			}

			/// <summary>
			/// The ref flags are changed only by the collection and keep their incoming values when
			/// none exists.
			/// </summary>
			internal void CheckComments(int row1, int column1, int row2, int column2, ref bool first, ref bool second)
			{
				ChildShapeCollection.CommentCollection comments = GetComments();
				if (comments != null)
					comments.Check(row1, column1, row2, column2, ref first, ref second);
			}

			internal void CollectComments(ref GridRect rect, ref Dictionary<CellAddress, Comment> map, bool flag)
			{
				ChildShapeCollection.CommentCollection comments = GetComments();
				if (comments != null)
					comments.Collect(ref rect, ref map, flag);
			}

			/// <summary>
			/// Forwards the range and flag to the collection's SetVisible.
			/// </summary>
			internal void ClearComments(int row1, int column1, int row2, int column2, bool flag)
			{
				ChildShapeCollection.CommentCollection comments = GetComments();
				if (comments != null)
					comments.SetVisible(row1, column1, row2, column2, flag);
			}

			internal bool HasComments(int row1, int column1, int row2, int column2)
			{
				ChildShapeCollection.CommentCollection comments = GetComments();
				return comments != null && comments.Contains(row1, column1, row2, column2);
			}

			internal IComment GetComment(int row, int column)
			{
				ChildShapeCollection.CommentCollection comments = GetComments();
				if (comments == null)
					return null;

				return comments.Find(row, column);
			}

			/// <summary>
			/// Reads from the source collection but writes under this collection's RootShape, which
			/// is ensured first. Nothing happens when the source has no comments.
			/// </summary>
			internal void CopyComments(ShapeCollection source, int row1, int column1, int row2, int column2, int targetRow1, int targetColumn1, int targetRow2, int targetColumn2, bool flag)
			{
				ChildShapeCollection.CommentCollection comments = source.GetComments();
				if (comments != null)
				{
					EnsureChildShapes(true);
					comments.CopyFrom(this, RootShape, row1, column1, row2, column2, targetRow1, targetColumn1, targetRow2, targetColumn2, flag);
				}
			}
		}
	}
}
