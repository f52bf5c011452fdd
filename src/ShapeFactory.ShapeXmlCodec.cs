/*
 * Converts shapes between ShapeImpl objects and DrawingML markup for worksheet drawings and chart
 * drawings. Each Read method binds a small state object to the element reader and the shape, then
 * passes its callbacks to ForEachAttribute and ReadChildren, so the element's own attributes and
 * children drive the reading. Writing starts at WriteAnchors. It walks the shape tree recursively,
 * wraps each publishable shape in an anchor element and dispatches through WriteShapeElement to
 * per-kind writers, which share WriteCNvPr, WriteSpPr and WriteTransform. Form controls take a
 * second recursive walk through WriteControls, which emits control entries and separate
 * control-properties parts. Pictures, charts and controls add relationships and parts to the
 * writer as they are written.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class ShapeFactory
{
	internal partial class ShapeImpl
	{
		internal partial class ShapeXmlCodec
		{
			/// <summary>
			/// Dispatches on the effective shape type. Pictures, charts, groups and lines each have
			/// a dedicated element writer, and every other type, form controls included, falls
			/// through to WriteShape. For example, a check box control arrives with
			/// ShapeType.FormControl and goes to WriteShape.
			/// </summary>
			internal static void WriteShapeElement(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				switch (shapeType)
				{
				case ShapeType.Picture:
					WritePicture(shape, shapeType, writer, prefix);
					break;
				case ShapeType.Chart:
					WriteGraphicFrame(shape, shapeType, writer, prefix);
					break;
				case ShapeType.Group:
					WriteGroupShape(shape, shapeType, writer, prefix);
					break;
				case ShapeType.Line:
					WriteConnector(shape, shapeType, writer, prefix);
					break;
				default:
					WriteShape(shape, shapeType, writer, prefix);
					break;
				}
			}

			/// <summary>
			/// Element and Shape are set on the state before ReadChildren, so each child callback
			/// can reach both the reader and the shape being filled.
			/// </summary>
			internal static void ReadNvSpPr(ShapeImpl shape, StyleElementReader reader)
			{
				NvSpReader state = new NvSpReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ReadChildren(state.ReadChild);
			}

			/// <summary>
			/// The child order is fixed by this call sequence: cNvPr first, then cNvSpPr.
			/// </summary>
			internal static void WriteNvSpPr(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "nvSpPr");
				WriteCNvPr(shape, shapeType, writer, prefix);
				WriteCNvSpPr(shape, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void ReadNvGrpSpPr(ShapeImpl shape, StyleElementReader reader)
			{
				NvGrpSpReader state = new NvGrpSpReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ReadChildren(state.ReadChild);
			}

			/// <summary>
			/// Same as WriteNvSpPr, except that the second child is the empty group-locks element
			/// from WriteCNvGrpSpPr.
			/// </summary>
			internal static void WriteNvGrpSpPr(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "nvGrpSpPr");
				WriteCNvPr(shape, shapeType, writer, prefix);
				WriteCNvGrpSpPr(shape, writer, prefix);
				writer.WriteEndElement();
			}

			/// <summary>
			/// Attributes are read before the drawing-namespace children, so the shape's id and
			/// name are in place when the children are processed. The id is then passed to the
			/// parent collection's EnsureShapeNumber.
			/// </summary>
			internal static void ReadCNvPr(ShapeImpl shape, StyleElementReader reader)
			{
				ShapeAnchorReader state = new ShapeAnchorReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
				// Ids are reserved only on a normal load, not while a named shape of the registry is read.
				if (!state.Element.GetShapeRegistry().HasCurrentName())
				{
					state.Shape.ParentShapes.EnsureShapeNumber(state.Shape._shapeID);
				}
			}

			/// <summary>
			/// Hands each child of the extension list to the ExtensionReader callback, with the
			/// shape available on the state.
			/// </summary>
			private static void ReadExtensionList(ShapeImpl shape, StyleElementReader reader)
			{
				ExtensionReader state = new ExtensionReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ReadChildren(state.ReadExtension);
			}

			/// <summary>
			/// Writes the non-visual properties shared by shapes, groups, pictures and graphic
			/// frames. The descr attribute is written only when a PictureName property exists and
			/// its text is non-empty.
			/// </summary>
			internal static void WriteCNvPr(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				// A placeholder shape of the chart converter is written with id 0 and an empty name.
				bool omitIdentity = writer.GetPackageData().IsPlaceholderShape(shape);
				writer.WriteStartElement(prefix, "cNvPr");
				writer.WriteIntAttribute("id", omitIdentity ? 0 : shape._shapeID);
				writer.WriteAttribute("name", omitIdentity ? "" : shape.Name);
				bool isFormControl = shapeType == ShapeType.FormControl;
				ShapeProperty description = shape._properties.Find(ShapeProperty.PropertyId.PictureName);
				if (description != null)
				{
					string descriptionText = description.StringValue;
					if (descriptionText.Length != 0)
					{
						writer.WriteAttribute("descr", descriptionText);
					}
				}
				// Both operands are plain bools, so a visible form control still gets
				// hidden="true".
				if (shape.Hidden | isFormControl)
				{
					writer.WriteBoolAttribute("hidden", true);
				}
				if (isFormControl)
				{
					// A form control gets an extension carrying spid, which is built by prefixing
					// the MsoID; an MsoID of 1025 gives "_x0000_s1025". The three WriteEndElement
					// calls close compatExt, ext and extLst. The final call below closes cNvPr.
					writer.WriteStartElement("a", "extLst");
					writer.WriteStartElement("a", "ext");
					writer.WriteAttribute("uri", "{63B3BB69-23CF-44E3-9099-C40C66FF867C}");
					writer.WriteStartElement("a14", "compatExt");
					writer.WriteAttribute("spid", "_x0000_s" + shape.MsoID);
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			/// <summary>
			/// Reads cNvSpPr attributes first, then its drawing-namespace children, through the
			/// TextBoxShapeReader callbacks.
			/// </summary>
			internal static void ReadCNvSpPr(ShapeImpl shape, StyleElementReader reader)
			{
				TextBoxShapeReader state = new TextBoxShapeReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			internal static void WriteCNvSpPr(ShapeImpl shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "cNvSpPr");
				// The txBox flag is tied only to the shape code being TextBox, not to whether the
				// shape holds text.
				writer.WriteTrueAttribute("txBox", shape._type == ShapeFactory.ShapeCode.TextBox);
				// A placeholder shape is also written as not text-editable.
				if (writer.GetPackageData().IsPlaceholderShape(shape))
				{
					writer.WriteStartElement("a", "spLocks", OpenXmlPackage.DrawingNamespace);
					writer.WriteBoolAttribute("noTextEdit", true);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			internal static void ReadCNvGrpSpPr(ShapeImpl shape, StyleElementReader reader)
			{
				// Only Element is set on this state, so the callbacks get no shape from this
				// method.
				GrpLocksReader state = new GrpLocksReader();
				state.Element = reader;
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			internal static void WriteCNvGrpSpPr(ShapeImpl shape, XmlPartWriter writer, string prefix)
			{
				// Written empty, so no group locks are emitted for a group shape.
				writer.WriteStartElement(prefix, "cNvGrpSpPr");
				writer.WriteEndElement();
			}

			internal static void ReadSpPr(ShapeImpl shape, StyleElementReader reader)
			{
				ShapeDefaultsReader state = new ShapeDefaultsReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				// HasFill and HasLine are cleared before the children are read, so the child
				// callbacks can mark which of the two elements appeared.
				state.HasFill = false;
				state.HasLine = false;
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
				// Defaults are filled in only when the shape does not use a style. A missing fill
				// is reset to no fill for the shape's type. A missing line gets the type's default
				// line with 12700 as the width argument.
				if (!state.Shape._properties.UsesStyle(false))
				{
					if (!state.HasFill)
					{
						state.Shape._properties.GetFill().ResetNoFill(state.Shape._type);
					}
					if (!state.HasLine)
					{
						state.Shape._properties.GetLine().SetDefault(state.Shape._type, 12700);
					}
				}
			}

			/// <summary>
			/// Writes spPr in this order: transform, preset geometry with an empty avLst, then
			/// fill, line and sometimes effects. Form controls get bwMode="auto" and a transform
			/// without anchor coordinates.
			/// </summary>
			internal static void WriteSpPr(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "spPr");
				ShapeProperty.ShapePropertyList properties = shape._properties;
				bool isFormControl = shapeType == ShapeType.FormControl;
				if (isFormControl)
				{
					writer.WriteAttribute("bwMode", "auto");
				}
				WriteTransform(shape, writer, "a", OpenXmlPackage.DrawingNamespace, !isFormControl);
				writer.WriteStartElement("a", "prstGeom", OpenXmlPackage.DrawingNamespace);
				string presetName = ShapeFactory.GetPresetName(shape._type);
				writer.WriteAttribute("prst", presetName);
				writer.WriteStartElement("a", "avLst");
				writer.WriteEndElement();
				writer.WriteEndElement();
				if (isFormControl)
				{
					// Among form controls, only check boxes and option buttons write their real
					// fill, line and effects. Every other control type writes an explicit noFill
					// and a line that contains noFill.
					switch (shape._obj.GetObjType())
					{
					default:
						writer.WriteStartElement("a", "noFill");
						writer.WriteEndElement();
						writer.WriteStartElement("a", "ln");
						writer.WriteStartElement("a", "noFill");
						writer.WriteEndElement();
						writer.WriteEndElement();
						break;
					case ObjRecord.ObjType.CheckBox:
					case ObjRecord.ObjType.OptionButton:
						properties.WriteFill(writer, shape._type);
						properties.WriteLine(writer, shape._type, 12700);
						properties.WriteEffects(writer);
						break;
					}
				}
				else
				{
					// Ordinary shapes always write fill and line, but effects are written only
					// when the shape type is Line.
					properties.WriteFill(writer, shape._type);
					properties.WriteLine(writer, shape._type, 12700);
					if (shapeType == ShapeType.Line)
					{
						properties.WriteEffects(writer);
					}
				}
				writer.WriteEndElement();
			}

			internal static void ReadGrpSpPr(ShapeImpl shape, StyleElementReader reader)
			{
				// Group properties are read through a ClientAnchorReader: attributes first, then
				// drawing-namespace children.
				ClientAnchorReader state = new ClientAnchorReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			internal static void WriteGrpSpPr(ShapeImpl shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "grpSpPr");
				WriteTransform(shape, writer, "a", OpenXmlPackage.DrawingNamespace, true);
				writer.WriteEndElement();
			}

			internal static void ReadStyle(ShapeImpl shape, StyleElementReader reader)
			{
				// Creates a fresh ShapeStyle on each call, replacing any earlier one. It is loaded
				// from the element, and its fill color is then applied to the shape's properties.
				shape._style = new ShapeStyle();
				shape._style.Load(reader);
				shape._style.ApplyFillColor(shape._properties);
			}

			internal static void ReadTransform(ShapeImpl shape, StyleElementReader reader)
			{
				GenericShapeReader state = new GenericShapeReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				// The shape registry is captured after the attributes and before the children, so
				// it is available to the child callbacks.
				state.Registry = state.Element.GetShapeRegistry();
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			/// <summary>
			/// Coordinates are chosen in priority order. A child shape uses its child position and
			/// size. Otherwise the client anchor is used, but only when includeAnchor is set. In
			/// every other case the four values stay at zero.
			/// </summary>
			internal static void WriteTransform(ShapeImpl shape, XmlPartWriter writer, string prefix, string ns, bool includeAnchor)
			{
				writer.WriteStartElement(prefix, "xfrm", ns);
				if (shape.IsHorizontalFlip)
				{
					writer.WriteBoolAttribute("flipH", true);
				}
				if (shape.IsVerticalFlip)
				{
					writer.WriteBoolAttribute("flipV", true);
				}
				double x = 0.0;
				double y = 0.0;
				double cx = 0.0;
				double cy = 0.0;
				if (shape.IsChild)
				{
					// Each value is multiplied by 12700 and rounded. For example, a width of 72.5
					// gives cx = 920750.
					x = Math.Round(shape.GetChildLeft(false) * 12700.0);
					y = Math.Round(shape.GetChildTop(false) * 12700.0);
					cx = Math.Round(shape.ChildWidth * 12700.0);
					cy = Math.Round(shape.ChildHeight * 12700.0);
				}
				else if (includeAnchor)
				{
					ClientAnchor clientAnchor = shape._clientAnchor;
					x = Math.Round(clientAnchor.Left() * 12700.0);
					y = Math.Round(clientAnchor.Top() * 12700.0);
					cx = Math.Round(clientAnchor.Width() * 12700.0);
					cy = Math.Round(clientAnchor.Height() * 12700.0);
				}
				writer.WriteStartElement("a", "off", OpenXmlPackage.DrawingNamespace);
				writer.WriteNumberAttribute("x", x);
				writer.WriteNumberAttribute("y", y);
				writer.WriteEndElement();
				writer.WriteStartElement("a", "ext", OpenXmlPackage.DrawingNamespace);
				writer.WriteNumberAttribute("cx", cx);
				writer.WriteNumberAttribute("cy", cy);
				writer.WriteEndElement();
				// A group repeats its own offset and extent as chOff and chExt, so its child
				// coordinate space is the same as its outer box. A group at x = 12700 also writes
				// chOff x = 12700.
				if (shape.IsGroup)
				{
					writer.WriteStartElement("a", "chOff");
					writer.WriteNumberAttribute("x", x);
					writer.WriteNumberAttribute("y", y);
					writer.WriteEndElement();
					writer.WriteStartElement("a", "chExt");
					writer.WriteNumberAttribute("cx", cx);
					writer.WriteNumberAttribute("cy", cy);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			internal static void ReadPresetGeometry(ShapeImpl shape, StyleElementReader reader)
			{
				GeometryReader state = new GeometryReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(state.ReadChild);
			}

			/// <summary>
			/// Maps a prst name to a shape code and an object type. Line and StraightConnector1 map
			/// directly to the Line object type. Every other code is mapped through its auto-shape
			/// type.
			/// </summary>
			private static void ResolvePresetGeometry(ShapeImpl shape, string presetName, out ShapeFactory.ShapeCode kind, out ObjRecord.ObjType objType)
			{
				kind = ShapeFactory.LookupPreset(shape, presetName);
				switch (kind)
				{
				default:
					objType = ShapeFactory.GetObjType(ShapeFactory.GetAutoShapeType(kind));
					break;
				case ShapeFactory.ShapeCode.Line:
				case ShapeFactory.ShapeCode.StraightConnector1:
					objType = ObjRecord.ObjType.Line;
					break;
				}
			}

			/// <summary>
			/// Recursively writes a drawing tree. The patriarch opens the container element,
			/// userShapes for a chart client or wsDr for a worksheet client, and closes it after
			/// all descendants. Any other shape is written only if CanPublish allows it and it has
			/// a client anchor.
			/// </summary>
			internal static void WriteAnchors(ShapeImpl shape, XmlPartWriter writer)
			{
				// Read from the Group flag before anything is written. A shape that lacks this
				// flag, the patriarch included, does not recurse.
				bool hasChildren = (shape._flags & ShapeFlags.Group) != 0;
				if (shape.IsPatriarch)
				{
					switch (shape.ClientType)
					{
					case ShapeFactory.ShapeClientKind.Chart:
						writer.WriteStartElement("c", "userShapes", OpenXmlPackage.ChartNamespace);
						break;
					case ShapeFactory.ShapeClientKind.Worksheet:
						writer.WriteStartElement("xdr", "wsDr", OpenXmlPackage.SpreadsheetDrawingNamespace);
						writer.WriteAttribute("xmlns", "a", null, OpenXmlPackage.DrawingNamespace);
						break;
					}
				}
				else
				{
					ShapeType shapeType = ShapeImpl.GetEffectiveShapeType(shape);
					ClientAnchor anchor = shape._clientAnchor;
					if (ShapeImpl.CanPublish(shape, shapeType) && anchor != null)
					{
						switch (shape.ClientType)
						{
						case ShapeFactory.ShapeClientKind.Chart:
							// In a chart drawing, a group that contains a control gets no anchor
							// of its own. Its children are still visited by the loop below.
							if (!shape.IsGroup || !shape.GroupHasControl)
							{
								// TwoCell placement gives relSizeAnchor, and any other placement
								// gives absSizeAnchor.
								writer.WriteStartElement("cdr", (anchor.GetPlacementFlags() != AnchorPlacement.TwoCell) ? "absSizeAnchor" : "relSizeAnchor", OpenXmlPackage.ChartDrawingNamespace);
								anchor.WriteChildAnchor(writer);
								WriteShapeElement(shape, shapeType, writer, "cdr");
								writer.WriteEndElement();
							}
							break;
						case ShapeFactory.ShapeClientKind.Worksheet:
						{
							bool isFormControl = shapeType == ShapeType.FormControl;
							// A form control's anchor sits inside mc:AlternateContent/mc:Choice,
							// which requires the a14 namespace declared on the Choice element.
							if (isFormControl)
							{
								writer.WriteStartElement("mc", "AlternateContent", OpenXmlPackage.MarkupCompatibilityNamespace);
								writer.WriteStartElement("mc", "Choice", OpenXmlPackage.MarkupCompatibilityNamespace);
								writer.WriteAttribute("xmlns", "a14", null, OpenXmlPackage.A14Namespace);
								writer.WriteAttribute("Requires", "a14");
							}
							// A chart sheet uses absoluteAnchor. Any other sheet uses
							// twoCellAnchor, with editAs written only for Absolute and OneCell
							// placement; TwoCell placement writes no editAs.
							if (shape.Worksheet.Type != SheetType.Chart)
							{
								writer.WriteStartElement("xdr", "twoCellAnchor");
								switch (anchor.GetPlacementFlags())
								{
								case AnchorPlacement.Absolute:
									writer.WriteAttribute("editAs", "absolute");
									break;
								case AnchorPlacement.OneCell:
									writer.WriteAttribute("editAs", "oneCell");
									break;
								}
								anchor.WriteCellAnchor(writer, true);
							}
							else
							{
								writer.WriteStartElement("xdr", "absoluteAnchor");
								anchor.WriteAbsoluteAnchor(writer);
							}
							WriteShapeElement(shape, shapeType, writer, "xdr");
							anchor.WriteClientData(writer);
							writer.WriteEndElement();
							// Closes Choice, writes an empty Fallback, then closes
							// AlternateContent, so readers that lack a14 see nothing for the
							// control.
							if (isFormControl)
							{
								writer.WriteEndElement();
								writer.WriteStartElement("mc", "Fallback");
								writer.WriteEndElement();
								writer.WriteEndElement();
							}
							break;
						}
						}
					}
				}
				// Children are visited after this shape's anchor element has been closed, so each
				// child's anchor is written at the same level as its parent's anchor, not inside
				// it.
				if (hasChildren)
				{
					for (ShapeImpl child = shape._childShapes.FirstShape; child != null; child = child.Next)
					{
						WriteAnchors(child, writer);
					}
				}
				if (shape.IsPatriarch)
				{
					writer.WriteEndElement();
				}
			}

			internal static void ReadGraphicFrame(ShapeImpl shape, StyleElementReader reader)
			{
				GraphicFrameReader state = new GraphicFrameReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				// Children are accepted from any of the drawing namespaces in the
				// DrawingNamespaces set, not only the main one.
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespaces, state.ReadChild);
			}

			internal static void WriteGraphicFrame(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "graphicFrame");
				WriteMacro(shape, false, true, writer);
				// The "xdr" prefix selects the spreadsheet drawing namespace. Any other prefix,
				// such as "cdr", selects the chart drawing namespace.
				string ns = ((prefix == "xdr") ? OpenXmlPackage.SpreadsheetDrawingNamespace : OpenXmlPackage.ChartDrawingNamespace);
				WriteNvGraphicFramePr(shape, shapeType, writer, prefix, ns);
				// includeAnchor is false, so a top-level frame writes zero offset and extent; only
				// a child frame writes real coordinates.
				WriteTransform(shape, writer, prefix, ns, false);
				WriteChartGraphic(shape, writer);
				writer.WriteEndElement();
			}

			internal static void ReadPicture(ShapeImpl shape, StyleElementReader reader)
			{
				PictureReader state = new PictureReader();
				state.Element = reader;
				state.Shape = shape;
				// The shape code is forced to PictureFrame before anything is read. If no object
				// record was attached once reading ends, the element is marked unsupported.
				state.Shape._type = ShapeFactory.ShapeCode.PictureFrame;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(state.ReadChild);
				if (state.Shape._obj == null)
				{
					state.Element.MarkUnsupported();
				}
			}

			internal static void WritePicture(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				ShapeProperty.ShapePropertyList properties = shape._properties;
				writer.WriteStartElement(prefix, "pic");
				WriteMacro(shape, false, false, writer);
				WriteNvPicPr(shape, shapeType, writer, prefix);
				writer.WriteStartElement(prefix, "blipFill");
				writer.WriteStartElement("a", "blip", OpenXmlPackage.DrawingNamespace);
				writer.WriteAttribute("xmlns", "r", null, OpenXmlPackage.RelationshipsNamespace);
				Blip blip = properties.Find(ShapeProperty.PropertyId.PictureBlip).Blip;
				string relationshipId = blip.GetRelationshipId();
				// The blip's existing relationship id is reused only if it was created for this
				// same client. Otherwise, whether on a first write or for a blip last written for
				// another client, a new image relationship is created. The blip then stores that
				// id and client, so a later picture of the same client that uses this blip reuses
				// it.
				if (relationshipId == null || blip.GetClientHandle() != shape.Client)
				{
					relationshipId = writer.NextRelationshipId();
					writer.CreateRelationship(blip.GetPartName(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", relationshipId);
					blip.SetRelationshipId(relationshipId);
					blip.SetClientHandle(shape.Client);
				}
				writer.WriteAttribute("r", "embed", null, relationshipId);
				writer.WriteEndElement();
				// srcRect is always written, but each edge is written only when its crop is
				// non-zero. An uncropped picture therefore gets an empty srcRect.
				writer.WriteStartElement("a", "srcRect", OpenXmlPackage.DrawingNamespace);
				double crop = properties.GetDouble(ShapeProperty.PropertyId.CropFromBottom);
				if (crop != 0.0)
				{
					writer.WritePercentageAttribute("b", crop);
				}
				crop = properties.GetDouble(ShapeProperty.PropertyId.CropFromLeft);
				if (crop != 0.0)
				{
					writer.WritePercentageAttribute("l", crop);
				}
				crop = properties.GetDouble(ShapeProperty.PropertyId.CropFromRight);
				if (crop != 0.0)
				{
					writer.WritePercentageAttribute("r", crop);
				}
				crop = properties.GetDouble(ShapeProperty.PropertyId.CropFromTop);
				if (crop != 0.0)
				{
					writer.WritePercentageAttribute("t", crop);
				}
				writer.WriteEndElement();
				writer.WriteStartElement("a", "stretch", OpenXmlPackage.DrawingNamespace);
				writer.WriteStartElement("a", "fillRect", OpenXmlPackage.DrawingNamespace);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				// spPr follows blipFill, as the last child of pic.
				WriteSpPr(shape, shapeType, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void ReadBlipFill(ShapeImpl shape, StyleElementReader reader)
			{
				BlipFillReader state = new BlipFillReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			internal static void ReadNvPicPr(ShapeImpl shape, StyleElementReader reader)
			{
				// Each child of nvPicPr is handed to the PicCNvReader callback, with the shape
				// available on the state.
				PicCNvReader state = new PicCNvReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ReadChildren(state.ReadChild);
			}

			internal static void WriteNvPicPr(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "nvPicPr");
				WriteCNvPr(shape, shapeType, writer, prefix);
				WriteCNvPicPr(shape, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void ReadCNvPicPr(ShapeImpl shape, StyleElementReader reader)
			{
				PicLocksReader state = new PicLocksReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ForEachAttribute(state.ReadAttribute);
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			/// <summary>
			/// LockFlags starts from a fixed base value and ObjectFlags from the shape's current
			/// GroupShapeFlags, or 0 if that property is absent. The attribute callback adjusts
			/// both. Both are then written back, replacing the stored values.
			/// </summary>
			private static void ReadLocks(ShapeImpl shape, StyleElementReader reader, bool isPicture)
			{
				LockFlagsApplier state = new LockFlagsApplier();
				state.Element = reader;
				state.IsPicture = isPicture;
				state.LockFlags = 8388608u;
				state.ObjectFlags = shape._properties.GetFlags(ShapeProperty.PropertyId.GroupShapeFlags, 0u);
				state.Element.ForEachAttribute(state.ReadAttribute);
				shape._properties.SetUInt(ShapeProperty.PropertyId.ProtectionFlags, state.LockFlags);
				shape._properties.SetUInt(ShapeProperty.PropertyId.GroupShapeFlags, state.ObjectFlags);
			}

			private static void WriteLockAttributes(ShapeImpl shape, XmlPartWriter writer)
			{
				// If ProtectionFlags is absent, the shape's LockDefault supplies the bits. Each
				// set bit emits one attribute in a fixed order. For example, locks = 0x41 writes
				// noGrp and noMove.
				uint locks = shape._properties.GetFlags(ShapeProperty.PropertyId.ProtectionFlags, shape.LockDefault);
				if ((locks & 1) != 0)
				{
					writer.WriteBoolAttribute("noGrp", true);
				}
				if ((locks & 0x20) != 0)
				{
					writer.WriteBoolAttribute("noSelect", true);
				}
				if ((locks & 0x100) != 0)
				{
					writer.WriteBoolAttribute("noRot", true);
				}
				if ((locks & 0x80) != 0)
				{
					writer.WriteBoolAttribute("noChangeAspect", true);
				}
				if ((locks & 0x40) != 0)
				{
					writer.WriteBoolAttribute("noMove", true);
				}
				if ((locks & 8) != 0)
				{
					writer.WriteBoolAttribute("noEditPoints", true);
				}
				if ((locks & 2) != 0)
				{
					writer.WriteBoolAttribute("noAdjustHandles", true);
				}
				// noChangeShapeType comes from bit 8 of GroupShapeFlags, not from the lock bits.
				// Bit 8 of the lock bits is written as noEditPoints instead.
				if ((shape._properties.GetFlags(ShapeProperty.PropertyId.GroupShapeFlags, 0u) & 8) != 0)
				{
					writer.WriteBoolAttribute("noChangeShapeType", true);
				}
				if ((locks & 0x10) != 0)
				{
					writer.WriteBoolAttribute("noCrop", true);
				}
			}

			internal static void WriteCNvPicPr(ShapeImpl shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "cNvPicPr");
				// picLocks is always written, even when no lock bit is set and it ends up with no
				// attributes.
				writer.WriteStartElement("a", "picLocks", OpenXmlPackage.DrawingNamespace);
				WriteLockAttributes(shape, writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			internal static void ReadNvGraphicFramePr(ShapeImpl shape, StyleElementReader reader)
			{
				GraphicFrameAttributeReader state = new GraphicFrameAttributeReader();
				state.Element = reader;
				state.Shape = shape;
				// Any attribute on this element marks it unsupported, but its children are still
				// read.
				if (state.Element.GetReader().AttributeCount != 0)
				{
					state.Element.MarkUnsupported();
				}
				state.Element.ReadChildren(OpenXmlPackage.ShapeNamespaces, state.ReadChild);
			}

			internal static void WriteNvGraphicFramePr(ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer, string prefix, string ns)
			{
				writer.WriteStartElement(prefix, "nvGraphicFramePr", ns);
				WriteCNvPr(shape, shapeType, writer, prefix);
				WriteCNvGraphicFramePr(shape, writer, prefix, ns);
				writer.WriteEndElement();
			}

			internal static void ReadCNvGraphicFramePr(ShapeImpl shape, StyleElementReader reader)
			{
				GraphicFrameLocksReader state = new GraphicFrameLocksReader();
				state.Element = reader;
				// Same rule as ReadNvGraphicFramePr: attributes mark the element unsupported, and
				// the drawing-namespace children are still read.
				if (state.Element.GetReader().AttributeCount != 0)
				{
					state.Element.MarkUnsupported();
				}
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
			}

			internal static void WriteCNvGraphicFramePr(ShapeImpl shape, XmlPartWriter writer, string prefix, string ns)
			{
				writer.WriteStartElement(prefix, "cNvGraphicFramePr", ns);
				// graphicFrameLocks with noGrp is written only for a worksheet-client frame on a
				// chart sheet. Otherwise cNvGraphicFramePr is empty.
				if (shape.Worksheet.Type == SheetType.Chart && shape.ClientType == ShapeFactory.ShapeClientKind.Worksheet)
				{
					writer.WriteStartElement("a", "graphicFrameLocks", OpenXmlPackage.DrawingNamespace);
					writer.WriteBoolAttribute("noGrp", true);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			internal static void ReadGraphic(ShapeImpl shape, StyleElementReader reader)
			{
				ChartReferenceReader state = new ChartReferenceReader();
				state.Element = reader;
				state.Shape = shape;
				state.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, state.ReadChild);
				// If none of the children attached a chart, the whole shape is marked unsupported,
				// not just the element.
				if (state.Shape._chart == null)
				{
					state.Shape.MarkUnsupported();
				}
			}

			internal static void WriteChartGraphic(ShapeImpl shape, XmlPartWriter writer)
			{
				string chartNamespace = OpenXmlPackage.ChartNamespace;
				string chartPrefix = "c";
				// Each call takes a new chart part name and relationship id, so every chart
				// written gets its own part.
				string partName = writer.GetPackageWriter().NewChartPartUri();
				string relationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
				string contentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
				Action<XmlPartWriter> writePart = shape._chart.WriteXml;
				writer.WriteStartElement("a", "graphic", OpenXmlPackage.DrawingNamespace);
				writer.WriteStartElement("a", "graphicData");
				writer.WriteAttribute("uri", chartNamespace);
				writer.WriteStartElement(chartPrefix, "chart", chartNamespace);
				writer.WriteAttribute("xmlns", "r", null, OpenXmlPackage.RelationshipsNamespace);
				// The id is reserved before the reference is written. WritePart then emits the
				// chart XML through the chart's WriteXml under that same id, so the r:id and the
				// part match.
				string relationshipId = writer.NextRelationshipId();
				writer.WriteAttribute("r", "id", null, relationshipId);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WritePart(partName, relationshipType, contentType, relationshipId, writePart);
			}

			/// <summary>
			/// A second recursive walk, separate from WriteAnchors. The patriarch opens
			/// AlternateContent/Choice, which requires x14, plus a controls element, and closes all
			/// three after its descendants. Groups only recurse. A leaf shape produces an entry
			/// only if it is a publishable form control.
			/// </summary>
			internal static void WriteControls(ShapeCollection shapes, ShapeImpl shape, XmlPartWriter writer)
			{
				ControlWriter control = new ControlWriter();
				control.Shape = shape;
				if (control.Shape.IsPatriarch || (control.Shape._flags & ShapeFlags.Group) != 0)
				{
					if (control.Shape.IsPatriarch)
					{
						writer.WriteStartElement("mc", "AlternateContent", OpenXmlPackage.MarkupCompatibilityNamespace);
						writer.WriteAttribute("xmlns", "mc", null, OpenXmlPackage.MarkupCompatibilityNamespace);
						writer.WriteStartElement("mc", "Choice", OpenXmlPackage.MarkupCompatibilityNamespace);
						writer.WriteAttribute("Requires", "x14");
						writer.WriteStartElement("controls");
					}
					for (ShapeImpl child = control.Shape._childShapes.FirstShape; child != null; child = child.Next)
					{
						WriteControls(shapes, child, writer);
					}
					if (control.Shape.IsPatriarch)
					{
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
				}
				else
				{
					ShapeType shapeType = ShapeImpl.GetEffectiveShapeType(control.Shape);
					if (shapeType == ShapeType.FormControl && ShapeImpl.IsPublishableControl(control.Shape))
					{
						// Each control is wrapped in its own AlternateContent. Its shapeId is the
						// same _shapeID that WriteCNvPr writes as id.
						writer.WriteStartElement("mc", "AlternateContent", OpenXmlPackage.MarkupCompatibilityNamespace);
						writer.WriteAttribute("xmlns", "mc", null, OpenXmlPackage.MarkupCompatibilityNamespace);
						writer.WriteStartElement("mc", "Choice", OpenXmlPackage.MarkupCompatibilityNamespace);
						writer.WriteAttribute("Requires", "x14");
						writer.WriteStartElement("control");
						writer.WriteAttribute("name", control.Shape.Name);
						writer.WriteIntAttribute("shapeId", control.Shape._shapeID);
						string relationshipId = writer.NextRelationshipId();
						writer.WriteAttribute("r", "id", null, relationshipId);
						// A new control-properties part is written for each control, with the
						// ControlWriter's Write callback producing the part content.
						writer.WritePart(writer.GetPackageWriter().NewControlPropertiesPartUri(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp", "application/vnd.ms-excel.controlproperties+xml", relationshipId, new Action<XmlPartWriter>(control.Write));
						WriteControlProperties(control.Shape, shapeType, writer);
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
				}
			}

			internal static void ReadControlProperties(ShapeImpl shape, string partName, StyleElementReader reader)
			{
				FormControlPropertiesReader state = new FormControlPropertiesReader();
				state.Element = reader;
				state.Shape = shape;
				// The related part is opened by name and replaces the reader on the state. It is
				// disposed when the using block ends.
				state.Element = state.Element.OpenRelatedReader(partName);
				using (state.Element)
				{
					// Only the first formControlPr in the x14 namespace is used. If none is found,
					// the shape is marked unsupported.
					if (state.Element.GetReader().ReadToFollowing("formControlPr", OpenXmlPackage.X14Namespace))
					{
						// ObjectType defaults to MSODrawing before the attributes are read. A
						// missing or unrecognised objectType, or "EditBox", which ParseObjectType
						// maps the same way, therefore leaves the shape unsupported and the
						// element skipped.
						state.ObjectType = ObjRecord.ObjType.MSODrawing;
						state.Element.ForEachAttribute(state.ReadObjectType);
						switch (state.ObjectType)
						{
						case ObjRecord.ObjType.MSODrawing:
							state.Shape.MarkUnsupported();
							state.Element.SkipElement();
							break;
						default:
							// For a recognised type, the object type is set and the records are
							// rebuilt before the control format is applied. The object and its
							// text are then unlocked.
							state.Obj = state.Shape._obj;
							state.Obj.SetObjType(state.ObjectType);
							state.Obj.BuildRecords();
							state.Shape.ApplyControlFormat(state.ObjectType, true);
							state.Obj.SetLocked(false);
							if (state.Shape.HasText)
							{
								state.Shape._text.LockText = false;
							}
							// Value and list records may be absent for some control types, hence
							// the null checks. Their flags are cleared and the value zeroed before the
							// attributes are read.
							state.Control = state.Obj.FindRecord(ObjRecord.RecordKind.ScrollBar);
							state.Control?.SetHorizontal(false);
							state.Control?.WriteCurrent(0.0);
							state.List = state.Obj.FindRecord(ObjRecord.RecordKind.ListBoxData) as ObjRecord.ControlRecord.ListRecord;
							state.List?.SetNoThreeD(false);
							// -1 marks "no selection read"; the selected value is set only when an
							// attribute changed it, once the children have given a list its items
							// (a selection past the items is clamped).
							state.Value = -1.0;
							state.Element.ForEachAttribute(state.ReadAttribute);
							state.Element.ReadChildren(OpenXmlPackage.X14Namespace, state.ReadChild);
							if (state.Value != -1.0)
							{
								state.Obj.SetValue(state.Value, false);
							}
							break;
						}
					}
					else
					{
						state.Shape.MarkUnsupported();
					}
				}
			}

			internal static void WriteControlProperties(ShapeImpl shape, XmlPartWriter writer)
			{
				// The objectType text comes from FormatObjectType. The record writes the remaining
				// attributes and children.
				ObjRecord record = shape._obj;
				writer.GetXmlWriter().WriteStartElement("formControlPr", OpenXmlPackage.X14Namespace);
				writer.WriteAttribute("objectType", FormatObjectType(record.GetObjType()));
				record.WriteFormControlProperties(writer);
				writer.WriteEndElement();
			}

			internal static void ReadListItems(ObjRecord.ControlRecord.ListRecord items, StyleElementReader reader)
			{
				// Hands each x14 child to the FormControlStateReader callback, which fills the
				// given list record.
				FormControlStateReader state = new FormControlStateReader();
				state.Element = reader;
				state.Items = items;
				state.Element.ReadChildren(OpenXmlPackage.X14Namespace, state.ReadChild);
			}

			/// <summary>
			/// Maps the objectType text to an object type. "EditBox" and any unknown string both
			/// give MSODrawing, which ReadControlProperties treats as unsupported. For example,
			/// "Drop" gives ComboBox.
			/// </summary>
			internal static ObjRecord.ObjType ParseObjectType(string value)
			{
				ObjRecord.ObjType result = value switch
				{
					"Button" => ObjRecord.ObjType.Button, 
					"CheckBox" => ObjRecord.ObjType.CheckBox, 
					"Drop" => ObjRecord.ObjType.ComboBox, 
					"EditBox" => ObjRecord.ObjType.MSODrawing, 
					"GBox" => ObjRecord.ObjType.GroupBox, 
					"Label" => ObjRecord.ObjType.Label, 
					"List" => ObjRecord.ObjType.ListBox, 
					"Radio" => ObjRecord.ObjType.OptionButton, 
					"Scroll" => ObjRecord.ObjType.ScrollBar, 
					"Spin" => ObjRecord.ObjType.Spinner, 
					_ => ObjRecord.ObjType.MSODrawing, 
				};
				return result;
			}

			/// <summary>
			/// The inverse of ParseObjectType for the nine control types, so "Radio" becomes
			/// OptionButton and back to "Radio". MSODrawing, or any other type, gives null.
			/// </summary>
			internal static string FormatObjectType(ObjRecord.ObjType objType)
			{
				string result = objType switch
				{
					ObjRecord.ObjType.Button => "Button", 
					ObjRecord.ObjType.CheckBox => "CheckBox", 
					ObjRecord.ObjType.ComboBox => "Drop", 
					ObjRecord.ObjType.GroupBox => "GBox", 
					ObjRecord.ObjType.Label => "Label", 
					ObjRecord.ObjType.ListBox => "List", 
					ObjRecord.ObjType.OptionButton => "Radio", 
					ObjRecord.ObjType.ScrollBar => "Scroll", 
					ObjRecord.ObjType.Spinner => "Spin", 
					_ => null, 
				};
				return result;
			}

			/// <summary>
			/// "left", any unrecognised text and null all give Left. For example, "centre" is not
			/// matched and yields Left.
			/// </summary>
			internal static HAlign ParseHorizontalAlignment(string value)
			{
				switch (value)
				{
				case "center":
					return HAlign.Center;
				case "right":
					return HAlign.Right;
				default:
					if (value == "justify")
					{
						return HAlign.Justify;
					}
					if (value == "distributed")
					{
						return HAlign.Distributed;
					}
					return HAlign.Left;
				}
			}

			/// <summary>
			/// The inverse of ParseHorizontalAlignment, so each of the five values round-trips
			/// exactly. Any other value is written as "left".
			/// </summary>
			internal static string FormatHorizontalAlignment(HAlign alignment)
			{
				string result = alignment switch
				{
					HAlign.Left => "left", 
					HAlign.Center => "center", 
					HAlign.Right => "right", 
					HAlign.Justify => "justify", 
					HAlign.Distributed => "distributed", 
					_ => "left", 
				};
				return result;
			}
		}
	}
}
