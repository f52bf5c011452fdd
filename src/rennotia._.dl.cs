/*
 * Creates, configures, stores and serializes the shapes on one worksheet. The public Add methods
 * of ShapeCollection check access and build a shape through CreateShape or CreatePicture. Those
 * two assign ids, an anchor and shape properties, and append the shape to the root shape's child
 * list. The caller then fills the shape's EscherProperty table and records the addition with the
 * owning Worksheet. Lookups, anchor updates, comment collection and copying are forwarded to the
 * root shape or its list, and do nothing or return null or 0 while no root exists. Serializer.Save
 * writes a shape and, for groups, its children recursively into a DrawingStream.Cursor, in a fixed
 * nesting of containers and records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class DrawingGroup : IDrawingNode
{
	/// <summary>
	/// IShape implementation.
	/// </summary>
	internal partial class Shape : SpreadsheetGear.Shapes.IShape, IChangeTrackable, IDrawingElement, IDrawingNode, TextObject.ITextHost, IAnchored
	{
		#region Internal Methods

		/// <summary>
		/// Sets the default EscherProperty values for a new auto shape of the given type. Brackets,
		/// braces and arcs share one set of values, vertical arrows and the vertical scroll share
		/// another, and line callouts are split by callout number. Every other type falls to the
		/// default branch. AddShape calls this after CreateShape, because it writes into the table
		/// that the new shape already owns.
		/// </summary>
		internal void ApplyDefaults(SpreadsheetGear.Shapes.AutoShapeType type)
		{
			// beb is the shape's EscherProperty.Table, and every branch writes into it through
			// this local. Each case sets a fixed group of values and returns at once, so no branch
			// adds to another.
			EscherProperty.Table shapeEscherRef = beb;
			switch (type)
			{
				case SpreadsheetGear.Shapes.AutoShapeType.Arc:
				case SpreadsheetGear.Shapes.AutoShapeType.DoubleBracket:
				case SpreadsheetGear.Shapes.AutoShapeType.DoubleBrace:
				case SpreadsheetGear.Shapes.AutoShapeType.LeftBracket:
				case SpreadsheetGear.Shapes.AutoShapeType.RightBracket:
				case SpreadsheetGear.Shapes.AutoShapeType.LeftBrace:
				case SpreadsheetGear.Shapes.AutoShapeType.RightBrace:
					shapeEscherRef.Set(EscherProperty.Id.TextBooleans, 524296u);
					shapeEscherRef.Set(EscherProperty.Id.FillColor, 134217793u);
					shapeEscherRef.Set(EscherProperty.Id.FillBooleans, 1048576u);
					shapeEscherRef.Set(EscherProperty.Id.LineColor, 134217792u);
					return;
				// These types set TextFlow as well as the shared text, fill colour and line colour
				// values, and they do not set FillBooleans.
				case SpreadsheetGear.Shapes.AutoShapeType.UpArrow:
				case SpreadsheetGear.Shapes.AutoShapeType.DownArrow:
				case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow:
				case SpreadsheetGear.Shapes.AutoShapeType.VerticalScroll:
					shapeEscherRef.Set(EscherProperty.Id.TextFlow, 5u);
					shapeEscherRef.Set(EscherProperty.Id.TextBooleans, 524296u);
					shapeEscherRef.Set(EscherProperty.Id.FillColor, 134217793u);
					shapeEscherRef.Set(EscherProperty.Id.LineColor, 134217792u);
					return;
				// Callouts 1 and 2 set Adjust2 and Adjust4 plus CalloutBooleans. Callout 3 adds
				// Adjust6, and callout 4 uses a larger Adjust4 value and also adds Adjust8.
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1AccentBar:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2AccentBar:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1NoBorder:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2NoBorder:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1BorderandAccentBar:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2BorderandAccentBar:
					shapeEscherRef.Set(EscherProperty.Id.TextBooleans, 524296u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust2, 36720u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust4, 16200u);
					shapeEscherRef.Set(EscherProperty.Id.FillColor, 134217793u);
					shapeEscherRef.Set(EscherProperty.Id.LineColor, 134217792u);
					shapeEscherRef.Set(EscherProperty.Id.CalloutBooleans, 786436u);
					return;
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3AccentBar:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3NoBorder:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3BorderandAccentBar:
					shapeEscherRef.Set(EscherProperty.Id.TextBooleans, 524296u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust2, 36720u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust4, 16200u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust6, 16200u);
					shapeEscherRef.Set(EscherProperty.Id.FillColor, 134217793u);
					shapeEscherRef.Set(EscherProperty.Id.LineColor, 134217792u);
					shapeEscherRef.Set(EscherProperty.Id.CalloutBooleans, 786436u);
					return;
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4AccentBar:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4NoBorder:
				case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4BorderandAccentBar:
					shapeEscherRef.Set(EscherProperty.Id.TextBooleans, 524296u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust2, 36720u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust4, 33480u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust6, 16200u);
					shapeEscherRef.Set(EscherProperty.Id.Adjust8, 16200u);
					shapeEscherRef.Set(EscherProperty.Id.FillColor, 134217793u);
					shapeEscherRef.Set(EscherProperty.Id.LineColor, 134217792u);
					shapeEscherRef.Set(EscherProperty.Id.CalloutBooleans, 786436u);
					return;
				default:
					// Any type not listed above, such as rectangles, gets protection, text anchor
					// and direction values, followed by a custom geometry.
					shapeEscherRef.Set(EscherProperty.Id.Protection, 262144u);
					shapeEscherRef.Set(EscherProperty.Id.TextAnchor, 1u);
					shapeEscherRef.Set(EscherProperty.Id.TextDirection, 2u);
					shapeEscherRef.Set(EscherProperty.Id.TextBooleans, 524296u);
					// The geometry is reset and then loaded from the table, so the four values set
					// just above are already in the table when Load reads it. Moving these lines
					// before the Set calls would load a geometry without them.
					bef = new CustomGeometry();
					bef.Reset();
					bef.Load(shapeEscherRef);
					return;
			}
		}

		/// <summary>
		/// Shifts the shape's client anchor by the given row and column deltas, for example when
		/// cells are inserted or deleted around it.
		/// </summary>
		internal void MoveAnchor(int rowDelta, int columnDelta)
		{
			bdv.Offset(rowDelta, columnDelta);
		}

		/// <summary>
		/// Returns the shape's own client anchor when it has one; otherwise the anchor comes from
		/// bek.GetAnchor().
		/// </summary>
		internal Shape.ClientAnchor GetAnchor()
		{
			if (bdv != null)
			{
				return bdv;
			}
			return bek.GetAnchor();
		}

		/// <summary>
		/// Creates the group information lazily on first use and returns the same instance on every
		/// later call.
		/// </summary>
		internal Shape.GroupInfo EnsureGroupInfo()
		{
			if (bdw == null)
			{
				bdw = new Shape.GroupInfo();
			}
			return bdw;
		}

		#endregion

		/// <summary>
		/// Serialization.
		/// </summary>
		internal class Serializer
		{
			#region Internal Static Methods

			/// <summary>
			/// Reads the fixed shape header in stream order: a 16-bit object kind, a 32-bit id and
			/// 32-bit flags, ten bytes in all. The reads must stay in this order to match the
			/// layout that Save writes.
			/// </summary>
			internal static void Load(Shape shape, DrawingStream.Cursor stream)
			{
				shape.objectKind = (DrawingGroup.ObjectKind)stream.ReadUInt16();
				// A loaded shape uses the same number for its shape id and its object id, and that
				// id is passed to the drawing's ReserveObjectId before the flags are read.
				shape.shapeId = shape.objectId = stream.ReadInt32();
				shape.Drawing().ReserveObjectId(shape.objectId);
				shape.flags = (DrawingGroup.ShapeFlags)(int)stream.ReadUInt32();
			}

			/// <summary>
			/// A shape is written only when it has no client anchor or its anchor is not empty. Other
			/// shapes are not written as records; the writer is marked deferred for them.
			/// </summary>
			internal static bool IsWritable(Shape shape)
			{
				return shape.bdv == null || !shape.bdv.IsEmpty();
			}

			/// <summary>
			/// Save to the drawing stream.
			/// </summary>
			internal static void Save(Shape shape, DrawingStream.Cursor stream)
			{
				// For a group the output nests as: group container, then a shape container holding
				// the group record and the group's own records, then one entry per child, then the
				// end of the group container. A non-group writes only the shape container.
				if (IsWritable(shape))
				{
					// The Group flag alone decides whether bdw is read for the group rectangle and
					// whether children are written.
					bool isGroup = (shape.flags & DrawingGroup.ShapeFlags.Group) != 0;

					if (isGroup)
					{
						stream.BeginContainer(DrawingStream.RecordType.GroupContainer, 0);
					}
					stream.BeginContainer(DrawingStream.RecordType.ShapeContainer, 0);
					if (isGroup)
					{
						// The group record holds the group rectangle from bdw in the order left,
						// top, right, bottom.
						stream.BeginRecord(DrawingStream.RecordType.GroupShape, 1, 0);
						Shape.GroupInfo groupInfo = shape.bdw;
						stream.Write(groupInfo.GroupLeft());
						stream.Write(groupInfo.GroupTop());
						stream.Write(groupInfo.GroupRight());
						stream.Write(groupInfo.GroupBottom());
						stream.EndRecord();
					}
					// The shape record carries the shape id and the flags as a 32-bit value, with
					// objectKind passed as the record's third argument.
					stream.BeginRecord(DrawingStream.RecordType.ShapeRecord, 2, (int)shape.objectKind);
					stream.Write(shape.shapeId);
					stream.WriteUInt32((uint)(int)shape.flags);
					stream.EndRecord();
					// An inactive shape has its property table marked inactive before it is
					// written. This changes beb itself, not just the output.
					if (!shape.IsActive())
					{
						shape.beb.SetActive(false);
					}
					EscherProperty.Table.Writer.Write(shape.beb, stream);
					// A shape with a client anchor writes that anchor. Otherwise a child anchor
					// built from bdw is written, but only when the HaveAnchor flag is set.
					if (shape.bdv != null)
					{
						shape.bdv.Write(stream);
					}
					else
					{
						if ((shape.flags & DrawingGroup.ShapeFlags.HaveAnchor) != 0)
						{
							stream.BeginRecord(DrawingStream.RecordType.ChildAnchor, 0, 0);
							Shape.GroupInfo groupInfo = shape.bdw;
							stream.Write(groupInfo.AnchorLeft());
							stream.Write(groupInfo.AnchorTop());
							stream.Write(groupInfo.AnchorRight());
							stream.Write(groupInfo.AnchorBottom());
							stream.EndRecord();
						}
					}
					if (shape.clientData != null)
					{
						shape.clientData.Write(stream);
					}
					// Shape properties, and the chart when there is one, go through the stream's
					// object writer and always end with ChartData.Marker.End.
					if (shape.shapeProps != null)
					{
						stream.ObjWriter().Begin();
						shape.shapeProps.Write(stream.ObjWriter());
						if (shape.chart != null)
						{
							shape.chart.Write(stream.ObjWriter(), true);
						}
						stream.ObjWriter().Write(ChartData.Marker.End);
					}
					if (shape.textObject != null)
					{
						TextObject.Writer.Write(shape.textObject, stream);
					}
					// The shape container is closed before the children are saved, so each child's
					// containers sit beside it inside the group container rather than inside the
					// group's shape container.
					stream.EndContainer();
					if (isGroup)
					{
						// Recurses over the children in list order, so nested groups are written
						// depth first.
						for (int count = shape.children.Count(), i = 0; i < count; i++)
						{
							Save(shape.children.Get(i), stream);
						}
						stream.EndContainer();
					}
				}
				else
				{
					// A shape that IsWritable rejects writes nothing and only sets the object
					// writer's deferred flag.
					stream.ObjWriter().deferred = true;
				}
			}

			#endregion
		}

		/// <summary>
		/// IShapes implementation.
		/// </summary>
		internal partial class ShapeCollection : SpreadsheetGear.Shapes.IShapes, System.Collections.IEnumerable
		{
			private int idBase;
			private int idLimit;
			private int idNext;
			private Shape root;
			private int idCount;
			private Worksheet sheet;

			/// <summary>
			/// Shape count.
			/// </summary>
			public int Count
			{
				// Brings the sheet's shapes up to date before counting, and returns 0 when no root
				// shape exists yet.
				get
				{
					CheckAccess();
					sheet.EnsureShapes(false);
					Shape.ShapeList list = Items;
					if (list == null)
					{
						return 0;
					}
					return list.Count();
				}
			}

			/// <summary>
			/// Get shape.  Shape index is zero based.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape this[int index]
			{
				get
				{
					CheckAccess();
					sheet.EnsureShapes(false);
					Shape.ShapeList list = Items;
					// Index must be within 0 to Count minus 1. Count is read again through the
					// property, which repeats CheckAccess and EnsureShapes. A negative index, or
					// any index on an empty sheet, throws IndexOutOfRangeException.
					if (list != null && index >= 0 && index < this.Count)
					{
						return list.Get(index);
					}
					throw new IndexOutOfRangeException("Invalid shape index.");
				}
			}

			/// <summary>
			/// Sheet instance.
			/// </summary>
			public SpreadsheetGear.ISheet Sheet
			{
				get
				{
					return sheet;
				}
			}

			/// <summary>
			/// IEnumerable.GetEnumerator() implementation.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				CheckAccess();
				sheet.EnsureShapes(false);
				// The enumerator walks a snapshot List copied from the shape list, so adding or
				// removing shapes during a foreach does not affect the items already captured.
				List<Shape> shapes = new List<Shape>();
				Shape.ShapeList list = Items;
				if (list != null)
				{
					list.CopyTo(shapes);
				}
				return shapes.GetEnumerator();
			}

			/// <summary>
			/// Get array of shapes within the shape range.
			/// </summary>
			internal Shape[] GetShapesInRange(ShapeRange range)
			{
				// The array starts at range.Count and is trimmed when fewer shapes are found. For
				// example, with a range of 5 and 3 matches, a new 3-element array is returned
				// holding the first 3 entries.
				Shape[] array = new Shape[range.Count];
				int num = 0;
				Shape.ShapeList list = Items;
				if (list != null)
				{
					list.CollectInRange(range, array, ref num);
				}
				if (num < range.Count)
				{
					Shape[] array2 = new Shape[num];
					ArrayHelper.Copy(array, array2, num);
					array = array2;
				}
				return array;
			}

			/// <summary>
			/// Get Shape object with specified name.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape this[string index]
			{
				// The name lookup calls EnsureShapes, like Count and the integer indexer,
				// so it sees all shapes of the sheet.
				get
				{
					CheckAccess();
					sheet.EnsureShapes(false);
					Shape.ShapeList list = Items;
					if (list != null)
					{
						return list.Find(index);
					}
					// A sheet with no root shape has no shapes, so every name lookup returns null.
					return null;
				}
			}

			/// <summary>
			/// Get shape range from specified shapes.
			/// </summary>
			public SpreadsheetGear.Shapes.IShapeRange GetShapeRange(SpreadsheetGear.Shapes.IShape[] shapes)
			{
				CheckAccess();
				// Builds a range over the given shapes for this sheet; the shapes are not checked
				// here.
				return new ShapeRange(Owner, shapes);
			}

			#region AddChart

			/// <summary>
			/// Add a chart to the worksheet with the specified width and height at the specified position.
			/// </summary>
			/// <param name="left">Position of the left edge of the chart in points.</param>
			/// <param name="top">Position of the top edge of the chart in points.</param>
			/// <param name="width">Width of the chart in points.</param>
			/// <param name="height">Height of the chart in points.</param>
			/// <returns>A new chart shape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddChart(double left, double top, double width, double height)
			{
				CheckAccess();
				// The chart is created fully before the change is recorded, so change tracking
				// sees a shape that already has its chart.
				Shape shape = this.CreateChart(left, top, width, height);
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}

			/// <summary>
			/// Create a chart shape.
			/// </summary>
			internal Shape CreateChart(double left, double top, double width, double height)
			{
				// Charts pass extendRows as true, so the sheet's rows are extended to top plus
				// height before the shape is built.
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.Chart, DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Locked | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
				shape.chart = new ChartImpl(Owner, shape);
				shape.chart.Initialize(ChartStyle.Default);
				shape.Refresh(false);
				return shape;
			}

			/// <summary>
			/// Create a hidden chart from chart data.
			/// </summary>
			internal void CreateHiddenChart(ChartData data)
			{
				// A hidden chart has zero size at the origin, does not extend rows and is loaded
				// from ChartData instead of a default style. It is not recorded as a change and is
				// not returned.
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.Chart, DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Locked | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, 0.0, 0.0, 0.0, 0.0, false);
				shape.chart = new ChartImpl(Owner, shape);
				shape.chart.Load(data);
				shape.Refresh(false);
			}

			#endregion

			/// <summary>
			/// AddComment method.
			/// </summary>
			internal SpreadsheetGear.IComment AddComment(string text, int column, int row, double left, double top, double width, double height)
			{
				// Comments do not extend rows, and their anchor is set free floating, so it is not
				// tied to cell movement.
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.Comment, DrawingGroup.ObjectKind.Text, ShapeProperties.Options.Locked | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, false);
				shape.bdv.SetPlacement(SpreadsheetGear.Shapes.Placement.FreeFloating);
				shape.textObject = new CommentObject(shape, text, column, row, TextObject.Options.Comment);
				// The table is cleared first, so only the comment values set below remain in it.
				shape.beb.Clear();
				shape.beb.Set(EscherProperty.Id.TextDirection, 2u);
				shape.beb.Set(EscherProperty.Id.TextBooleans, 524296u);
				shape.beb.Set(EscherProperty.Id.ConnectionSites, 0u);
				shape.beb.Set(EscherProperty.Id.FillColor, 134217808u);
				shape.beb.Set(EscherProperty.Id.FillBackColor, 134217808u);
				shape.beb.Set(EscherProperty.Id.FillBooleans, 1048592u);
				shape.beb.Set(EscherProperty.Id.LineColor, 134217792u);
				shape.beb.Set(EscherProperty.Id.ShadowColor, 0u);
				shape.beb.Set(EscherProperty.Id.ShadowBooleans, 196611u);
				shape.beb.Set(EscherProperty.Id.GroupBooleans, 131074u);
				Owner.RecordChange(shape, ChangeKind.Added);
				// The caller receives the comment view of the text object, not the shape.
				return shape.textObject.AsComment();
			}

			#region AddPicture

			/// <summary>
			/// Add a picture shape from a file.
			/// </summary>
			/// <param name="filename">Filename of image to add.</param>
			/// <param name="left">Position of the left edge of the picture in points.</param>
			/// <param name="top">Position of the top edge of the picture in points.</param>
			/// <param name="width">Width of the picture in points.</param>
			/// <param name="height">Height of the picture in points.</param>
			/// <returns>A new picture shape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddPicture(string filename, double left, double top, double width, double height)
			{
				CheckAccess();
				// The whole file is read into memory. Its length is cast to int, and the buffer is
				// filled by one Read call.
				System.IO.Stream stream = FileHelper.OpenRead(filename);
				byte[] data;
				SpreadsheetGear.Shapes.IShape shape;
				using (stream)
				{
					int num = (int)stream.Length;
					data = new byte[num];
					stream.Read(data, 0, num);
				}
				// The full file name is passed on; CreatePicture keeps only the part after the
				// last path separator as the picture name.
				shape = this.CreatePicture(filename, data, left, top, width, height);
				Owner.RecordChange((IChangeTrackable)shape, ChangeKind.Added);
				return shape;
			}

			/// <summary>
			/// Add a picture shape.
			/// </summary>
			/// <param name="pictureData">Raw picture data.</param>
			/// <param name="left">Position of the left edge of the picture in points.</param>
			/// <param name="top">Position of the top edge of the picture in points.</param>
			/// <param name="width">Width of the picture in points.</param>
			/// <param name="height">Height of the picture in points.</param>
			/// <returns>A new picture shape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddPicture(byte[] pictureData, double left, double top, double width, double height)
			{
				CheckAccess();
				// An empty name gives CreatePicture nothing to keep, so no picture name property
				// is added.
				SpreadsheetGear.Shapes.IShape shape = this.CreatePicture(string.Empty, pictureData, left, top, width, height);
				Owner.RecordChange((IChangeTrackable)shape, ChangeKind.Added);
				return shape;
			}

			#endregion

			#region AddShape, AddTextbox

			/// <summary>
			/// Add an auto shape with the specified type and size at the specified position.
			/// </summary>
			/// <param name="type">Auto-shape type to add.</param>
			/// <param name="left">Position of the left edge of the auto-shape in points.</param>
			/// <param name="top">Position of the top edge of the auto-shape in points.</param>
			/// <param name="width">Width of the auto-shape in points.</param>
			/// <param name="height">Height of the auto-shape in points.</param>
			/// <returns>A new autoshape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddShape(SpreadsheetGear.Shapes.AutoShapeType type, double left, double top, double width, double height)
			{
				CheckAccess();
				// The drawing kind and the object kind are both derived from the auto shape type;
				// ApplyDefaults then fills the type's property values.
				Shape shape = this.CreateShape(DrawingGroup.KindOf(type), DrawingGroup.ObjectKindOf(type), ShapeProperties.Options.Locked | ShapeProperties.Options.AutoFill | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
				shape.ApplyDefaults(type);
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}

			#endregion

			#region AddLine

			/// <summary>
			/// Add a line at the specified position.
			/// </summary>
			/// <param name="beginX">The X coordinate of the beginning of the line.</param>
			/// <param name="beginY">The Y coordinate of the beginning of the line.</param>
			/// <param name="endX">The X coordinate of the end of the line.</param>
			/// <param name="endY">The Y coordinate of the end of the line.</param>
			/// <returns>A new line shape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddLine(double beginX, double beginY, double endX, double endY)
			{
				CheckAccess();
				// Coordinates are sorted so that width and height are never negative, and the flip
				// flags record which way the line really runs. For example, beginX 100 and endX 40
				// give left 40, width 60 and FlipHorizontal.
				DrawingGroup.ShapeFlags flip = 0;
				if (beginX > endX)
				{
					double swap = beginX;
					beginX = endX;
					endX = swap;
					flip |= DrawingGroup.ShapeFlags.FlipHorizontal;
				}
				if (beginY > endY)
				{
					double swap2 = beginY;
					beginY = endY;
					endY = swap2;
					flip |= DrawingGroup.ShapeFlags.FlipVertical;
				}
				// The flip flags are ORed onto the flags set by CreateShape, so the HaveAnchor and
				// HaveShapeType flags stay set.
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.Line, DrawingGroup.ObjectKind.Line, ShapeProperties.Options.Locked | ShapeProperties.Options.AutoFill | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, beginX, beginY, endX - beginX, endY - beginY, true);
				shape.flags |= flip;
				// The table is cleared first, so only the line values set below remain in it.
				shape.Properties().Clear();
				shape.Properties().Set(EscherProperty.Id.TextBooleans, 524296u);
				shape.Properties().Set(EscherProperty.Id.FillBooleans, 1048576u);
				shape.Properties().Set(EscherProperty.Id.LineColor, 134217792u);
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}

			#endregion

			#region AddFormControl

			/// <summary>
			/// Add a form control shape.
			/// </summary>
			/// <param name="type">Type of the form control to add.</param>
			/// <param name="left">Position of the left edge of the shape in points.</param>
			/// <param name="top">Position of the top edge of the shape in points.</param>
			/// <param name="width">Width of the shape in points.</param>
			/// <param name="height">Height of the shape in points.</param>
			/// <returns>A new form control shape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddFormControl(SpreadsheetGear.Shapes.FormControlType type, double left, double top, double width, double height)
			{
				CheckAccess();
				Shape shape;
				// Each control type uses its own option set and property values. Check boxes leave
				// out Locked, buttons leave out Print, and only check boxes, drop downs, list
				// boxes and scroll bars get Move placement.
				switch (type)
				{
					case SpreadsheetGear.Shapes.FormControlType.CheckBox:
						shape = this.CreateShape(Shape.KindOf(type), DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
						shape.bdv.SetPlacement(SpreadsheetGear.Shapes.Placement.Move);
						// Check boxes, buttons and labels start with a text object whose text is
						// the shape's name.
						shape.textObject = new TextObject(shape, shape.Name);
						shape.textObject.SetVerticalAlignment(SpreadsheetGear.VAlign.Center);
						shape.beb.Set(EscherProperty.Id.Protection, 16777472u);
						shape.beb.Set(EscherProperty.Id.TextWrap, 1u);
						shape.beb.Set(EscherProperty.Id.TextDirection, 2u);
						shape.beb.Set(EscherProperty.Id.TextBooleans, 1703944u);
						shape.beb.Set(EscherProperty.Id.GeometryBooleans, 2687017u);
						shape.beb.Set(EscherProperty.Id.FillColor, 134217792u);
						shape.beb.Set(EscherProperty.Id.FillBackColor, 134217793u);
						shape.beb.Set(EscherProperty.Id.FillBooleans, 1048576u);
						shape.beb.Set(EscherProperty.Id.LineColor, 134217793u);
						shape.beb.Set(EscherProperty.Id.LineWidth, 1u);
						shape.beb.Set(EscherProperty.Id.LineBooleans, 524288u);
						shape.beb.Set(EscherProperty.Id.ShadowBooleans, 131072u);
						break;
					case SpreadsheetGear.Shapes.FormControlType.DropDown:
					case SpreadsheetGear.Shapes.FormControlType.ListBox:
					{
						// Drop downs and list boxes share one path and differ only in the fill
						// colour and fill flags chosen here.
						bool isDropDown = type == SpreadsheetGear.Shapes.FormControlType.DropDown;
						shape = this.CreateShape(Shape.KindOf(type), DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Locked | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
						shape.bdv.SetPlacement(SpreadsheetGear.Shapes.Placement.Move);
						shape.beb.Set(EscherProperty.Id.Protection, 17039620u);
						shape.beb.Set(EscherProperty.Id.TextBooleans, 524296u);
						shape.beb.Set(EscherProperty.Id.FillColor, isDropDown ? 134217792u : 134217793u);
						shape.beb.Set(EscherProperty.Id.FillBackColor, 134217793u);
						shape.beb.Set(EscherProperty.Id.FillBooleans, isDropDown ? 1048576u : 1048592u);
						shape.beb.Set(EscherProperty.Id.LineColor, 134217792u);
						shape.beb.Set(EscherProperty.Id.LineBooleans, 524296u);
						shape.beb.Set(EscherProperty.Id.ShadowBooleans, 131072u);
						break;
					}
					case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
						shape = this.CreateShape(Shape.KindOf(type), DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Locked | ShapeProperties.Options.Visible, left, top, width, height, true);
						shape.textObject = new TextObject(shape, shape.Name);
						shape.textObject.SetHorizontalAlignment(SpreadsheetGear.HAlign.Center);
						shape.textObject.SetVerticalAlignment(SpreadsheetGear.VAlign.Center);
						shape.beb.Set(EscherProperty.Id.Protection, 16777472u);
						shape.beb.Set(EscherProperty.Id.TextWrap, 1u);
						shape.beb.Set(EscherProperty.Id.TextDirection, 2u);
						shape.beb.Set(EscherProperty.Id.TextBooleans, 1703944u);
						shape.beb.Set(EscherProperty.Id.FillColor, 134217795u);
						shape.beb.Set(EscherProperty.Id.FillBackColor, 134217795u);
						shape.beb.Set(EscherProperty.Id.FillBooleans, 1114129u);
						break;
					case SpreadsheetGear.Shapes.FormControlType.Label:
						shape = this.CreateShape(Shape.KindOf(type), DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Locked | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
						shape.textObject = new TextObject(shape, shape.Name);
						shape.beb.Set(EscherProperty.Id.Protection, 16777472u);
						shape.beb.Set(EscherProperty.Id.TextWrap, 1u);
						shape.beb.Set(EscherProperty.Id.TextDirection, 2u);
						shape.beb.Set(EscherProperty.Id.TextBooleans, 1703944u);
						shape.beb.Set(EscherProperty.Id.FillColor, 134217792u);
						shape.beb.Set(EscherProperty.Id.FillBackColor, 134217793u);
						shape.beb.Set(EscherProperty.Id.FillBooleans, 1048576u);
						shape.beb.Set(EscherProperty.Id.LineColor, 134217792u);
						shape.beb.Set(EscherProperty.Id.LineBooleans, 524296u);
						shape.beb.Set(EscherProperty.Id.ShadowBooleans, 131072u);
						break;
					case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
					case SpreadsheetGear.Shapes.FormControlType.Spinner:
					{
						shape = this.CreateShape(Shape.KindOf(type), DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.Locked | ShapeProperties.Options.AutoFill | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
						if (type == SpreadsheetGear.Shapes.FormControlType.ScrollBar)
						{
							shape.bdv.SetPlacement(SpreadsheetGear.Shapes.Placement.Move);
						}
						shape.beb.Set(EscherProperty.Id.Protection, 17039620u);
						shape.beb.Set(EscherProperty.Id.TextBooleans, 524296u);
						break;
					}
					default:
						// Any other control type throws InvalidOperationException before anything
						// is recorded. By this point no shape has been created, because
						// CreateShape runs only inside the cases above.
						throw new InvalidOperationException("Adding FormControlType." + type + " not supported.");
				}
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}

			#region AddFreeCell - For FreeCell Charting

			/// <summary>
			/// FreeCell.
			/// </summary>
			internal Shape AddFreeCell()
			{
				// Builds a 1 by 1 point cell shape at fixed coordinates without extending rows. It
				// is free floating and set to the primary cell mode.
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.Cell, DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.AutoFill | ShapeProperties.Options.Visible, 1.0, 1.0, 1.0, 1.0, false);
				shape.bdv.SetPlacement(SpreadsheetGear.Shapes.Placement.FreeFloating);
				shape.beb.Set(EscherProperty.Id.Protection, 17039620u);
				shape.beb.Set(EscherProperty.Id.TextBooleans, 524296u);
				shape.beb.Set(EscherProperty.Id.LineBooleans, 524288u);
				shape.beb.Set(EscherProperty.Id.GroupBooleans, 131072u);
				shape.shapeProps.SetCellMode(ShapeProperties.CellMode.Primary);
				shape.beb.Clear();
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}

			internal Shape AddColumnCell()
			{
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.Cell, DrawingGroup.ObjectKind.Generic, ShapeProperties.Options.AutoFill | ShapeProperties.Options.Visible, 1.0, 1.0, 1.0, 1.0, false);
				// Builds the same kind of cell shape as AddFreeCell, but with a column anchor kind
				// and the secondary cell mode.
				shape.bdv.SetAnchorKind(Shape.AnchorKind.Column);
				shape.beb.Set(EscherProperty.Id.Protection, 17039620u);
				shape.beb.Set(EscherProperty.Id.TextBooleans, 524296u);
				shape.beb.Set(EscherProperty.Id.LineBooleans, 524288u);
				shape.beb.Set(EscherProperty.Id.GroupBooleans, 131072u);
				shape.shapeProps.SetCellMode(ShapeProperties.CellMode.Secondary);
				shape.beb.Clear();
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}

			#endregion

			internal void RemoveUserShapes()
			{
				// Builds the removal delegate once, caches it in Callbacks.removeCallback, reuses
				// it on later calls, and applies it to each shape through ForEachShape.
				this.ForEachShape(Callbacks.removeCallback ??
					(Callbacks.removeCallback = new Action<Shape>(Callbacks.instance.Remove)));
			}

			/// <summary>
			/// Add a textbox shape at the specified position.
			/// </summary>
			/// <param name="left">Position of the left edge of the textbox in points.</param>
			/// <param name="top">Position of the top edge of the textbox in points.</param>
			/// <param name="width">Width of the textbox in points.</param>
			/// <param name="height">Height of the textbox in points.</param>
			/// <returns>A new textbox shape that has been added to the worksheet.</returns>
			public SpreadsheetGear.Shapes.IShape AddTextBox(double left, double top, double width, double height)
			{
				CheckAccess();
				Shape shape = this.CreateShape(ShapeProperties.ShapeKind.TextBox, DrawingGroup.ObjectKind.Text, ShapeProperties.Options.Locked | ShapeProperties.Options.AutoFill | ShapeProperties.Options.Print | ShapeProperties.Options.Visible, left, top, width, height, true);
				// A text box starts with a null text; its fill colour is set through the fill
				// accessor to the Background1 scheme colour, not as a raw value.
				shape.textObject = new TextObject(shape, (string)null);
				shape.beb.Set(EscherProperty.Id.TextWrap, 1u);
				shape.beb.Set(EscherProperty.Id.TextDirection, 2u);
				shape.beb.Set(EscherProperty.Id.TextBooleans, 655368u);
				shape.beb.Set(EscherProperty.Id.LineColor, 134217792u);
				shape.beb.Fill(false).SetColor(new SchemeColor(SpreadsheetGear.Themes.ColorSchemeIndex.Background1));
				Owner.RecordChange(shape, ChangeKind.Added);
				return shape;
			}
			#endregion

			/// <summary>
			/// Create a shape and add it to the shape list.
			/// </summary>
			internal Shape CreateShape(
				ShapeProperties.ShapeKind kind,
				DrawingGroup.ObjectKind objectKind,
				ShapeProperties.Options options,
				double left,
				double top,
				double width,
				double height,
				bool extendRows)
			{
				// Rows are extended before the shape exists, so the anchor built below can refer
				// to rows up to top plus height.
				if (extendRows)
				{
					Owner.ExtendRowsTo(top + height);
				}

				Shape.ShapeList list = EnsureList();
				Shape shape = new Shape(Owner, this, root);
				shape.objectKind = objectKind;
				// The shape id comes from this collection, while the drawing id and the object id
				// come from the worksheet. New shapes always start with the HaveAnchor and
				// HaveShapeType flags.
				shape.shapeId = NextShapeId();
				shape.flags = DrawingGroup.ShapeFlags.HaveAnchor | DrawingGroup.ShapeFlags.HaveShapeType;
				Owner.MarkShapesDirty();
				// The anchor constructor takes top before left, the reverse of this method's
				// parameters.
				shape.bdv = new Shape.ClientAnchor(Shape.AnchorKind.Shape, shape, top, left, width, height);
				shape.shapeProps = new ShapeProperties(shape, kind, Owner.NextDrawingId(), options);
				shape.objectId = Owner.NextObjectId();
				// Each new shape gets an empty ClientData record, which Serializer.Save writes
				// after the anchor.
				shape.clientData = new DrawingStream.Record(0, DrawingStream.RecordType.ClientData, new byte[0], 0);
				// The shape is appended last, once its ids, anchor, properties and client data are
				// in place.
				list.Add(shape);
				return shape;
			}

			internal void CheckAccess()
			{
				Owner.CheckAccess();
			}

			internal void UpdateAnchors(int row, int column, int rowCount, int columnCount)
			{
				// Like the methods that follow, this forwards to the root's list and does nothing
				// when there is no root yet.
				Shape.ShapeList list = Items;
				if (list != null)
				{
					list.UpdateAnchors(row, column, rowCount, columnCount);
				}
			}

			internal void CollectComments(ref CellRanges ranges, ref Dictionary<CellKey, CommentObject> comments, bool all)
			{
				Shape.ShapeList list = Items;
				if (list != null)
				{
					list.CollectComments(ref ranges, ref comments, all);
				}
			}

			/// <summary>
			/// Is Anchor dirty?
			/// </summary>
			internal bool IsAnchorDirty(int row, int column, int rowCount, int columnCount)
			{
				Shape.ShapeList list = Items;
				// Returns false when no shape list exists.
				return list != null && list.IsAnchorDirty(row, column, rowCount, columnCount);
			}

			/// <summary>
			/// GetComment.
			/// </summary>
			internal SpreadsheetGear.IComment GetComment(int row, int column)
			{
				Shape.ShapeList list = Items;
				if (list != null)
				{
					return list.GetComment(row, column);
				}
				return null;
			}

			internal void CollectAddresses(ref CellRanges ranges)
			{
				Shape.ShapeList list = Items;
				if (list != null)
				{
					list.CollectAddresses(ref ranges);
				}
			}

			internal void GetBounds(ref int top, ref int left, ref int bottom, ref int right)
			{
				Shape.ShapeList list = Items;
				if (list != null)
				{
					list.GetBounds(ref top, ref left, ref bottom, ref right);
				}
			}

			/// <summary>
			/// Detect the picture format, converting it to PNG when it is not PNG, JPEG or EMF.
			/// </summary>
			private void NormalizePicture(ref byte[] data, out DrawingGroup.BlipType blipType)
			{
				// Checks PNG, then JPEG, then EMF. Any other data is converted to PNG, and the ref
				// parameter gives the converted bytes back to the caller. The detected type is
				// registered only after detection or conversion has succeeded.
				blipType = DrawingGroup.BlipType.Unknown;
				if (IsPng(data))
				{
					blipType = DrawingGroup.BlipType.Png;
				}
				else if (IsJpeg(data))
				{
					blipType = DrawingGroup.BlipType.Jpeg;
				}
				else if (IsEmf(data))
				{
					blipType = DrawingGroup.BlipType.Emf;
				}
				else
				{
					// A null result from the converter becomes an InvalidOperationException, and
					// the type is not registered.
					data = Owner.Pictures().ConvertToPng(data);
					if (data != null)
					{
						blipType = DrawingGroup.BlipType.Png;
					}
					else
					{
						throw new InvalidOperationException("Unable to convert the image to PNG format.");
					}
				}
				Owner.Pictures().Register(blipType);
			}

			/// <summary>
			/// IsPng.
			/// </summary>
			private static bool IsPng(byte[] data)
			{
				// Needs at least eight bytes and compares all eight with the fixed PNG signature;
				// shorter data returns false.
				return data.Length >= 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71 && data[4] == 13 && data[5] == 10 && data[6] == 26 && data[7] == 10;
			}

			/// <summary>
			/// IsJpeg.
			/// </summary>
			private static bool IsJpeg(byte[] data)
			{
				// Only the first three bytes are compared, so any data with that prefix counts as
				// JPEG.
				return data.Length >= 3 && data[0] == 255 && data[1] == 216 && data[2] == 255;
			}

			private static bool IsEmf(byte[] data)
			{
				// Counts as EMF when the data has at least four bytes, the first is 1 and the next
				// three are 0.
				return data.Length >= 4 && data[0] == 1 && data[1] == 0 && data[2] == 0 && data[3] == 0;
			}

			/// <summary>
			/// AddPicture method.
			/// </summary>
			public SpreadsheetGear.Shapes.IShape CreatePicture(string name, byte[] pictureData, double left, double top, double width, double height)
			{
				this.CheckAccess();
				// Unlike CreateShape, this always extends rows to top plus height.
				Owner.ExtendRowsTo(top + height);
				DrawingGroup.BlipType blipType;
				// The data is normalized before the list is touched, so data that cannot be
				// converted throws before any shape is created or added.
				this.NormalizePicture(ref pictureData, out blipType);
				Shape.ShapeList list = this.EnsureList();
				Shape shape = new Shape(Owner, this, this.root);
				shape.objectKind = DrawingGroup.ObjectKind.Picture;
				shape.shapeId = this.NextShapeId();
				shape.flags = DrawingGroup.ShapeFlags.HaveAnchor | DrawingGroup.ShapeFlags.HaveShapeType;
				Owner.MarkShapesDirty();
				// Pictures use the Picture anchor kind, while CreateShape always uses the Shape
				// kind.
				shape.bdv = new Shape.ClientAnchor(Shape.AnchorKind.Picture, shape, top, left, width, height);
				shape.shapeProps = new ShapeProperties(shape, ShapeProperties.ShapeKind.Picture, Owner.NextDrawingId(), ShapeProperties.Options.Locked | ShapeProperties.Options.AutoFill | ShapeProperties.Options.Print | ShapeProperties.Options.Visible);
				shape.objectId = Owner.NextObjectId();
				// Sets every lock mask bit and turns on aspect locking for the picture.
				shape.shapeProps.SetValue(ShapeProperties.Setting.LockMask, (ushort)65535);
				shape.shapeProps.SetValue(ShapeProperties.Setting.LockAspect, (ushort)1);
				DrawingGroup.Blip.Store blips = this.Group.blipStore;
				DrawingGroup.Blip blip = blips.Create();
				blip.Load(Owner, pictureData, blipType);
				// The blip is stored with the workbook's drawing group. Whichever blip Intern
				// returns is kept and given one AddRef for this shape.
				blip = blips.Intern(blip);
				blip.AddRef();
				// The table is cleared and filled with Add calls, so the properties appear in the
				// order written here.
				shape.beb.Clear();
				shape.beb.Add(new EscherProperty(EscherProperty.Id.Protection, 8388608u));
				shape.beb.Add(new EscherProperty(EscherProperty.Id.TextBooleans, 524296u));
				shape.beb.Add(new EscherProperty(EscherProperty.Id.PictureId, blip));
				if (name != null)
				{
					int start = 0;
					int length = name.Length;
					// Start moves past each backslash, colon or slash, leaving the text after the
					// last one. For example, C:\img\a.png gives a.png.
					for (int i = 0; i < name.Length; i++)
					{
						switch (name[i])
						{
							case '\\':
							case ':':
							case '/':
								start = i + 1;
								break;
						}
					}
					// A name that is empty, or that ends in a separator, leaves start equal to
					// length, so no PictureName is added.
					if (start < length)
					{
						byte[] stringToBytes = ToUnicodeZ(name.Substring(start, length - start));
						shape.beb.Add(new EscherProperty(EscherProperty.Id.PictureName, stringToBytes));
					}
				}
				shape.beb.Add(new EscherProperty(EscherProperty.Id.PictureFlags, 2u));
				shape.beb.Add(new EscherProperty(EscherProperty.Id.FillColor, 134217793u));
				shape.beb.Add(new EscherProperty(EscherProperty.Id.FillBooleans, 1048576u));
				shape.beb.Add(new EscherProperty(EscherProperty.Id.LineColor, 134217792u));
				shape.beb.Add(new EscherProperty(EscherProperty.Id.LineBooleans, 524288u));
				shape.clientData = new DrawingStream.Record(0, DrawingStream.RecordType.ClientData, new byte[0], 0);
				list.Add(shape);
				return shape;
			}

			/// <summary>
			/// Convert string to 0 terminated unicode bytes.
			/// </summary>
			internal static byte[] ToUnicodeZ(string text)
			{
				// Two bytes per character, low byte first, plus two extra bytes that stay zero as
				// the terminator. For example, "ab" gives six bytes: 97, 0, 98, 0, 0, 0.
				byte[] array = new byte[(text.Length + 1) * 2];
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					array[i * 2] = (byte)c;
					array[i * 2 + 1] = (byte)(c >> 8);
				}
				return array;
			}

			#region Internal Properties

			/// <summary>
			/// Drawing group of the workbook.
			/// </summary>
			internal DrawingGroup Group
			{
				get
				{
					// Passes true to GetDrawingGroup on each access.
					return sheet.WorkbookImpl.GetDrawingGroup(true);
				}
			}

			/// <summary>
			/// Root shape.
			/// </summary>
			internal Shape Root
			{
				get
				{
					return root;
				}
			}

			/// <summary>
			/// Shape list of the root shape.
			/// </summary>
			internal Shape.ShapeList Items
			{
				get
				{
					// A null root means no shapes have been created or loaded, and callers treat
					// that null list as empty.
					if (root == null)
					{
						return null;
					}
					return root.ChildList();
				}
			}

			/// <summary>
			/// Sheet instance.
			/// </summary>
			internal Worksheet Owner
			{
				get
				{
					return sheet;
				}
			}
			#endregion

			#region Constructor

			/// <summary>
			/// Internal Constructor.
			/// </summary>
			internal ShapeCollection(Worksheet owner)
			{
				sheet = owner;
			}

			/// <summary>
			/// Clone.
			/// </summary>
			internal void CopyFrom(Shape.ShapeCollection source)
			{
				// Does nothing when the source has no ids counted. Otherwise it clones the source
				// tree under this collection and then calls NextShapeId LastObjectId minus idCount
				// plus 1 times. For example, 10 and 4 give seven calls.
				if (source.idCount != 0)
				{
					root = source.root.Clone(Owner, this, (Shape)null, false);
					for (int i = Owner.LastObjectId() - idCount + 1; i > 0; i--)
					{
						NextShapeId();
					}
				}
			}
			#endregion

			internal void CollectExtents(int row, int column, int rowCount, int columnCount, ref List<Shape.Extent> extents)
			{
				// Tests idCount instead of root before using root.
				if (idCount != 0)
				{
					root.CollectExtents(row, column, rowCount, columnCount, ref extents);
				}
			}

			/// <summary>
			/// Clone.
			/// </summary>
			internal void CopyShapes(Shape.ShapeCollection source, int row1, int column1, int row2, int column2, int destRow, int destColumn, int rowOffset, int columnOffset, bool cut)
			{
				if (source.idCount != 0)
				{
					// EnsureList runs first, so this collection's list is set up before root is
					// handed to the source's CopyShapes.
					this.EnsureList();
					source.root.CopyShapes(this, root, row1, column1, row2, column2, destRow, destColumn, rowOffset, columnOffset, cut);
				}
			}

			/// <summary>
			/// SaveData.
			/// </summary>
			internal void SaveData(bool value)
			{
				// Forwards to the root shape when there is one; with no root this and the methods
				// below do nothing or return null.
				if (root != null)
				{
					root.SaveData(value);
				}
			}

			internal void ResetShapes()
			{
				if (root != null)
				{
					root.Reset();
				}
			}

			/// <summary>
			/// GetShape.
			/// </summary>
			internal Shape FindById(int id)
			{
				if (root != null)
				{
					return root.FindById(id);
				}
				return null;
			}

			/// <summary>
			/// GetShape.
			/// </summary>
			internal Shape FindByIndex(int index)
			{
				if (root != null)
				{
					return root.FindByIndex(index);
				}
				return null;
			}

			internal void Accept(ShapeWalker.Visitor visitor)
			{
				if (root != null)
				{
					root.Accept(visitor);
				}
			}

			internal void RefreshShapes()
			{
				if (root != null)
				{
					root.Refresh();
				}
			}
		}
	}
}
