/*
 * Reads and writes worksheet shapes as a VML drawing part, as binary drawing records and as
 * DrawingML shape elements. VML reading enters at Read, dispatches root children through ReadXml,
 * recurses into groups via Read and ReadXml2, resolves ids and templates in FindOrReadShape, and
 * attaches finished shapes in PrepareAndInsertIntoSiblings. The reader's shape registry is shared
 * state holding templates, known shapes and group ids, and each group read pushes a registry
 * offset before its children and pops it afterwards. SerializeForX writes a shape tree as nested
 * containers, recursing into group children, and ReadAnchoredShape picks a DrawingML reader by
 * element name.
 */
using System.Xml;

internal partial class ShapeFactory
{
	internal partial class ShapeImpl
	{
		internal partial class ShapeCollection
		{
			internal partial class ControlReaders
			{
				private sealed partial class ControlAttributeReader
				{
					/// <summary>
					/// Called once per attribute of a control element: shapeId is resolved to a
					/// shape through the registry, id and name are kept as raw strings, and any
					/// other attribute goes to CheckAttribute.
					/// </summary>
					internal void ReadAttribute()
					{
						switch (Reader.CurrentLocalName())
						{
							case "shapeId":
								uint shapeId = ((XmlPartReader)Reader).ReadUInt();
								// Shape is set through the out parameter, so the controlPr read in
								// ReadElement acts on whatever this lookup produced and depends on
								// this attribute being read first.
								Reader.GetShapeRegistry().TryGetShape(shapeId, out Shape);
								return;
							case "id":
								RelationshipId = ((XmlPartReader)Reader).GetValue();
								return;
							case "name":
								ShapeName = ((XmlPartReader)Reader).GetValue();
								return;
							default:
								((XmlPartReader)Reader).CheckAttribute();
								return;
						}
					}

					internal void ReadElement()
					{
						// Only controlPr is parsed, into the shape found by shapeId; every other
						// child element is skipped as ignorable.
						if (Reader.LocalName() == "controlPr")
						{
							ShapeXmlCodec.ReadControlProperties(Shape, Reader);
							return;
						}
						((XmlPartReader)Reader).SkipIgnorable();
					}
				}

				/// <summary>
				/// Hands each child element of a drawing to ReadUserShapeAnchor together with the
				/// target shape collection.
				/// </summary>
				private sealed class DrawingChildReader
				{
					public StyleElementReader Reader;
					public ShapeCollection Shapes;

					internal void Read()
					{
						Reader.LocalName();
						ControlReaders.ReadUserShapeAnchor(Shapes, Reader);
					}
				}

				private sealed class AnchorChildReader
				{
					public StyleElementReader Reader;
					public ClientAnchor Anchor;
					public ShapeImpl Shape;

					internal void Read()
					{
						// from and to fill the anchor's start and end points, with the bool
						// choosing which; ext sets its size; any of the five shape element kinds
						// is read into Shape; anything else is skipped.
						switch (Reader.LocalName())
						{
							case "from":
								Anchor.ReadChildAnchorPoint(Reader, true);
								return;
							case "to":
								Anchor.ReadChildAnchorPoint(Reader, false);
								return;
							case "ext":
								Anchor.ReadExtent(Reader);
								return;
							case "sp":
							case "pic":
							case "grpSp":
							case "cxnSp":
							case "graphicFrame":
								ShapeXmlCodec.ReadAnchoredShape(Shape, Reader);
								return;
							default:
								((XmlPartReader)Reader).SkipIgnorable();
								return;
						}
					}
				}
			}

			/// <summary>
			/// Static VML reader and writer for a sheet's shape collection; the reading methods
			/// share one DrawingPartReader and its registry and keep no state of their own.
			/// </summary>
			internal class ShapeLayoutSerializer
			{
				#region Serialization

				#region Reading

				/// <summary>
				/// Reads the shapes for the specified worksheet.
				/// </summary>
				internal static void Read(ShapeCollection _shapes, DrawingPartReader xr)
				{
					// ReadToFollowing moves to the first "xml" element with no namespace; if there
					// is none, nothing is read and the collection stays as it was.
					if (xr.GetReader().ReadToFollowing("xml", ""))
					{
						// BeginDrawing binds the collection to the reader before any child
						// callback runs.
						xr.BeginDrawing(_shapes);
						xr.ReadChildren(DrawingPartReader.Namespaces, new SimpleCallback(delegate { ReadXml(_shapes, xr); }));
					}
				}

				/// <summary>
				/// VML root elements.
				/// </summary>
				static void ReadXml(ShapeCollection _shapes, DrawingPartReader xr)
				{
					string localName = xr.LocalName();

					// Both the group branch and the default branch make sure the root's child
					// collection exists and pass the root as parent, so the shapes they create are
					// top-level; the default branch passes no pre-created shape.
					switch (localName)
					{
						case "shapelayout": ReadShapeLayout(_shapes, xr); break; // Sheet shape layout settings.
						case "group": { var _group = _shapes.EnsureChildShapes(false); Read(_shapes, _group, _shapes.RootShape, xr); } break;
						default: { var _group = _shapes.EnsureChildShapes(false); Read(_shapes, _group, _shapes.RootShape, null, xr); } break;
					} // switch (localName)
				} // void ReadXml(ShapeCollection _shapes, ㇱ xr)

				/// <summary>
				/// Creates a shape below the specified parent while reading.
				/// </summary>
				static ShapeImpl CreateFromShapeType(ShapeCollection _shapes, ShapeImpl _parent)
				{
					// The new shape is flagged as having an anchor and a shape type; under a
					// non-root parent it is flagged Child and gets a child anchor, while top-level
					// shapes get a client anchor.
					var _shape = new ShapeImpl(_shapes.GetWorkbook(), _shapes, _parent, false);
					_shape._flags |= ShapeFactory.ShapeFlags.HaveAnchor | ShapeFactory.ShapeFlags.HaveShapeType;

					if (_shapes.RootShape != _parent)
					{
						_shape._flags |= ShapeFactory.ShapeFlags.Child;
						_shape.EnsureChildAnchor();
					}
					else
					{
						_shape._clientAnchor = new ClientAnchor(_shape);
					}

					// An empty ClientData record gives SerializeForX a client data record to write
					// for this shape.
					_shape._clientData = new DrawingRecords.RawRecord(0, DrawingRecords.RecordType.ClientData, new byte[0], 0);
					return _shape;
				}

				/// <summary>
				/// Shape Layout elements (idmap).
				/// </summary>
				static void ReadShapeLayout(ShapeCollection _shapes, DrawingPartReader xr)
				{
					// Attributes of shapelayout itself are consumed without effect; of its
					// children, only the data attribute of idmap is read, through ReadIdMap, into
					// the collection.
					xr.ForEachAttribute(new SimpleCallback(delegate { xr.NoOp(); }));
					xr.ReadChildren(DrawingPartReader.OfficeNamespaceUri, new SimpleCallback(delegate
					{
						switch (xr.LocalName())
						{
							case "idmap":
								xr.ForEachAttribute(new SimpleCallback(delegate
								{
									if (xr.CurrentLocalName() == "data")
										xr.ReadIdMap(xr.GetValue(), _shapes);
									else
										xr.NoOp();
								}));
								break;
							default:
								xr.SkipElement();
								break;
						}
					}));
				} // void ReadShapeLayout(ShapeCollection _shapes, ㇱ xr)

				/// <summary>
				/// Reads a shape group and all shapes it contains.
				/// </summary>
				/// <param name="_siblings">Collection to insert the group into.</param>
				/// <param name="_parent">Parent of the group.</param>
				/// <param name="xr">Reader positioned on the group element.</param>
				static void Read(ShapeCollection _shapes, ChildShapeCollection _siblings, ShapeImpl _parent, DrawingPartReader xr)
				{
					ShapeRegistry registry = xr.GetShapeRegistry();
					// PushNewOffset pairs with PopOffset at the end of the method, so each nested
					// group gets its own registry offset while its children are read.
					registry.PushNewOffset();

					ShapeImpl _shape = CreateFromShapeType(_shapes, _parent);
					// The group is set up as a non-primitive shape with a Group object record and
					// the Group flag before FindOrReadShape, so the attributes read there apply on
					// top of this setup.
					_shape._type = ShapeFactory.ShapeCode.NotPrimitive;
					_shape._obj = new ObjRecord(_shape, ObjRecord.ObjType.Group, 0, ObjRecord.ShapeFlags.Default);
					_shape._flags |= ShapeFactory.ShapeFlags.Group;
					// The parent's child collection is passed unless the parent is the patriarch,
					// in which case null is passed.
					ChildShapeCollection _children = _shape.EnsureChildShapes(_parent.IsPatriarch ? null : _parent.ChildShapes);

					int internalID;
					bool isListedShapeType;
					// Because a shape is passed in, FindOrReadShape skips the registry lookup, so
					// isListedShapeType stays false; it only assigns ids and reads the remaining
					// attributes.
					_shape = FindOrReadShape(_shapes, _parent, _shape, xr, out internalID, out isListedShapeType);

					if (_shape.IsUnsupported)
						return;

					// The remapped id from FindOrReadShape becomes the group's object id before
					// its children are read.
					_shape._obj.SetObjectId(internalID);
					// Now read all contained shapes.
					xr.ReadChildren(DrawingPartReader.Namespaces, new SimpleCallback(delegate { ReadXml2(_shapes, _children, _shape, xr); }));

					// A group left with no supported children is marked unsupported, so
					// PrepareAndInsertIntoSiblings releases it instead of inserting it.
					if (_children.Count == 0)
					{
						_shape.MarkUnsupported();
					}

					PrepareAndInsertIntoSiblings(_shapes, _siblings, _shape, internalID);
					registry.PopOffset();
				}

				/// <summary>
				/// Reads a shape type or shape element.
				/// </summary>
				static void Read(ShapeCollection _shapes, ChildShapeCollection _siblings, ShapeImpl _parent, ShapeImpl _shape, DrawingPartReader xr)
				{
					switch (xr.LocalName())
					{
						case "shapetype":
							{
								// Read shape type info.
								var shapeTypeInfo = new ShapeTemplate(_shapes.GetWorkbook(), _shapes);
								xr.ForEachAttribute(new SimpleCallback(delegate
								{
									switch (xr.CurrentLocalName())
									{
										case "id": shapeTypeInfo.SetName(xr.GetValue()); break;
										// The integer is truncated to a byte before the cast, e.g.
										// 202 stays 202 while 258 becomes 2.
										case "spt": shapeTypeInfo.SetShapeType((ShapeFactory.ShapeCode)(byte)xr.ReadInt()); break;
										case "master":
										case "spid": xr.NoOp(); break;
										default: ShapeAttributeMapper.ReadShapeAttribute(shapeTypeInfo.GetShape(), xr); break;
									}
								}));
								xr.ReadChildren(DrawingPartReader.Namespaces, new SimpleCallback(delegate
								{
									// complex children of a shapetype are skipped; the rest are
									// read as shape elements into the template.
									if (xr.LocalName() == "complex")
										xr.SkipElement();
									else
										ShapeAttributeMapper.ReadShapeElement(shapeTypeInfo.GetShape(), xr);
								}));

								if (shapeTypeInfo.IsDefined())
									xr.GetShapeRegistry().AddTemplate(shapeTypeInfo);
							}
							break;
						case "shape":
							{
								int internalID;
								bool isListedShapeType;
								// _shape is null here, so FindOrReadShape either returns a shape
								// already in the registry (isListedShapeType true) or creates a
								// new one.
								_shape = FindOrReadShape(_shapes, _parent, _shape, xr, out internalID, out isListedShapeType);

								// Registered and rejected shapes were fully handled inside
								// FindOrReadShape, including skipping their element.
								if (_shape.IsUnsupported || isListedShapeType)
									break;

								xr.GetShapeRegistry();
								// The shape starts out unsupported. In this method the flag is
								// cleared for picture frames in OpenXml packages and, through
								// ClientData, for the listed control and comment object types; a
								// shape still flagged at insertion is released.
								_shape.MarkUnsupported();

								ShapeFactory.ShapeCode type = _shape._type;
								if (type == ShapeFactory.ShapeCode.PictureFrame)
								{
									// Picture frames are kept only for OpenXml packages, as
									// free-floating pictures whose children are read as shape
									// elements; otherwise the element is skipped and the shape
									// stays unsupported.
									if (xr.GetPackage().Kind == WorkbookFormat.OpenXml)
									{
										_shape.ClearUnsupported();
										_shape._obj = new ObjRecord(_shape, ObjRecord.ObjType.Picture, 0, ObjRecord.ShapeFlags.Default);
										_shape._clientAnchor.SetPlacementFlags(AnchorPlacement.FreeFloating);
										xr.ReadChildren(DrawingPartReader.Namespaces, new SimpleCallback(delegate
										{
											xr.LocalName();
											ShapeAttributeMapper.ReadShapeElement(_shape, xr);
										}));
									}
									else
									{
										xr.SkipElement();
									}
								}
								else if (type == ShapeFactory.ShapeCode.HostControl || type == ShapeFactory.ShapeCode.TextBox)
								{
									// For controls and text boxes, the ObjectType on their
									// ClientData child decides whether they are kept.
									xr.ReadChildren(DrawingPartReader.Namespaces, new SimpleCallback(delegate { ReadShapeChild(_shape, xr); }));
								}
								else
								{
									xr.SkipElement();
								}

								// Do any last minute prepping for insertion.
								PrepareAndInsertIntoSiblings(_shapes, _siblings, _shape, internalID);
							}
							break;
						// These VML primitives, like any unknown element, are skipped without
						// creating a shape.
						case "roundrect":
						case "curve":
						case "image":
						case "arc":
						case "background":
						case "diagram":
						case "line":
						case "oval":
						case "rect":
						case "polyline":
							xr.SkipElement();
							break;
						default:
							xr.SkipElement();
							break;
					} // switch (xr.LocalName())
				}

				/// <summary>
				/// Child elements of a control or text box shape.
				/// </summary>
				static void ReadShapeChild(ShapeImpl _shape, DrawingPartReader xr)
				{
					// ClientData attributes are read first so ObjectType can clear the unsupported
					// flag; if the flag is still set, the element body is skipped instead of
					// parsed.
					switch (xr.LocalName())
					{
						case "ClientData":
							xr.ForEachAttribute(new SimpleCallback(delegate { ReadClientDataAttribute(_shape, xr); }));
							if (_shape.IsUnsupported)
							{
								xr.SkipElement();
								return;
							}
							ShapeAttributeMapper.ReadClientData(_shape, xr);
							break;
						case "equationxml":
						case "ink":
						case "iscomment":
							xr.SkipElement();
							break;
						default:
							ShapeAttributeMapper.ReadShapeElement(_shape, xr);
							break;
					}
				}

				/// <summary>
				/// Attributes of the client data element.
				/// </summary>
				static void ReadClientDataAttribute(ShapeImpl _shape, DrawingPartReader xr)
				{
					// Only ObjectType matters here; other attributes are consumed without effect.
					if (xr.CurrentLocalName() != "ObjectType")
					{
						xr.NoOp();
						return;
					}

					ObjRecord.ObjType objType = ShapeAttributeMapper.ParseObjectType(xr.GetValue());

					// The form control types and Comment clear the unsupported flag and get a new
					// object record of that type; any other type leaves the shape unsupported.
					switch (objType)
					{
						case ObjRecord.ObjType.Button:
						case ObjRecord.ObjType.CheckBox:
						case ObjRecord.ObjType.OptionButton:
						case ObjRecord.ObjType.Label:
						case ObjRecord.ObjType.Spinner:
						case ObjRecord.ObjType.ScrollBar:
						case ObjRecord.ObjType.ListBox:
						case ObjRecord.ObjType.GroupBox:
						case ObjRecord.ObjType.ComboBox:
							_shape.ClearUnsupported();
							_shape._obj = new ObjRecord(_shape, objType, 0, ObjRecord.ShapeFlags.Default);
							break;
						case ObjRecord.ObjType.Comment:
							_shape.ClearUnsupported();
							_shape._obj = new ObjRecord(_shape, objType, 0, ObjRecord.ShapeFlags.Default);
							// A comment also gets a text body that is left-aligned, top-anchored
							// and text-locked, plus a group boolean property value.
							_shape._text = new Comment((TextBody.ITextBodyHost)_shape, (string)null, 0, 0, TextBody.TextFlags.AlignLeft | TextBody.TextFlags.AnchorTop | TextBody.TextFlags.LockText, (string)null);
							_shape._properties.SetUInt(global::ShapeProperty.PropertyId.GroupShapeBooleans, 131074u);
							break;
					}
				}

				/// <summary>
				/// Resolves a shape element to a ShapeImpl and an id, then remaps that id into the
				/// registry's group numbering. spid takes precedence over id, and with no shape
				/// passed in, the registry is asked for an existing shape under that string and a
				/// new one is created if none is found. Registered or rejected shapes are returned
				/// with their element skipped; the others come back with their remaining attributes
				/// read, ready for their children.
				/// </summary>
				static ShapeImpl FindOrReadShape(ShapeCollection _shapes, ShapeImpl _parent, ShapeImpl _shape, DrawingPartReader xr, out int internalID, out bool isListedShapeType)
				{
					internalID = 0;
					isListedShapeType = false;

					ShapeRegistry registry = xr.GetShapeRegistry();

					// Read basic shape info.
					string id = null;
					string spID = null;
					string type = null;

					// This first pass captures only id, spid and type; the second pass at the end
					// reads the other attributes once the shape and its template are known.
					xr.ForEachAttribute(new SimpleCallback(delegate
					{
						switch (xr.CurrentLocalName())
						{
							case "id": id = xr.GetValue(); break;
							case "spid": spID = xr.GetValue(); break;
							case "type": type = xr.GetValue(); break;
						} // switch (xr.CurrentLocalName())
					}
					));

					if (spID != null)
					{
						if (_shape == null)
						{
							if (!(isListedShapeType = registry.TryGetShape(spID, out _shape)))
								_shape = CreateFromShapeType(_shapes, _parent);
						}

						int idInt;

						// If spid does not parse as a shape id, the shape keeps its existing _id.
						if (xr.TryParseShapeId(spID, out idInt))
							_shape._id = idInt;
					}
					else if (id != null)
					{
						if (_shape == null)
						{
							if (!(isListedShapeType = registry.TryGetShape(id, out _shape)))
								_shape = CreateFromShapeType(_shapes, _parent);
						}

						int idInt;

						// A parseable id is treated as numeric and cleared, so it is neither
						// stored as the name nor used to renumber below; an unparseable id is kept
						// as a name.
						if (xr.TryParseShapeId(id, out idInt))
						{
							_shape._id = idInt;
							id = null;
						}
					}
					else if (_shape == null)
						_shape = CreateFromShapeType(_shapes, _parent);

					internalID = _shape._id;

					// When the registry's id flag is not set, the id is checked against the
					// sheet's id blocks and renumbered if it does not belong to this drawing.
					if (!registry.GetIdFlag())
					{
						// 10 bits for shapeID and the rest for groupID (10-31).
						int reGroupID = internalID >> 10; // regroupID = 0 indicating belonging to the patriarch.
						ShapeFactory.IdBlock group = null;

						if (reGroupID > 0) // Not in patriarch.
						{
							// Group numbers are one-based: internalID 2049 gives reGroupID 2 and
							// id block index 1; a missing block is reserved and recorded in the
							// registry.
							int groupIndex = reGroupID - 1;
							group = _shapes.GetOwnerSheet().GetIdBlock(groupIndex);
							if (group == null)
							{
								_shapes.ReserveIds(groupIndex);
								registry.AddId(reGroupID, false);
							}
						}
						else
						{
							// An id whose group part is 0 (e.g. 5 >> 10 = 0) is treated as a
							// corrupt document on this path.
							xr.ThrowCorrupt();
						}

						// If the block is missing or belongs to another drawing, the root is given
						// an id first if it has none, then the shape takes a fresh object id whose
						// group is added to the registry if absent.
						if (group == null || group.GetDrawingId() != _shapes.GetObjectIdBase())
						{
							if (_shapes.RootShape._id == 0)
								_shapes.RootShape._id = _shapes.NextObjectId();

							_shape._id = internalID = _shapes.NextObjectId();
							reGroupID = internalID >> 10;
							if (!registry.ContainsId(reGroupID))
								registry.AddId(reGroupID, false);
						}
					}

					// An id not above the root's is accepted only when the element also had a
					// name-style id, in which case the shape is renumbered; with just a numeric
					// id, the shape is marked unsupported and its element skipped.
					if (internalID <= _shapes.RootShape._id)
					{
						if (id != null)
						{
							_shape._id = internalID = _shapes.NextObjectId();
						}
						else
						{
							_shape.MarkUnsupported();
							xr.SkipElement();
							return _shape;
						}
					}

					if (id != null)
					{
						// The id may carry XML-encoded characters, e.g. "_x0020_" for a space,
						// which DecodeName restores before the id is stored as the shape's name.
						id = XmlConvert.DecodeName(id);
						_shape._properties.SetString(global::ShapeProperty.PropertyId.Name, id);
					}

					// Check for group mapping - note that the regroup ID's are based off their "index" + 1.
					int groupID = internalID >> 10; // lower 10 bits are for shapeID
					// The group's position in the registry, not the group number itself, becomes
					// the high part of the remapped id.
					int groupPos = registry.IndexOfId(groupID);

					// An unknown group whose block the sheet lacks is reserved and appended to the
					// registry, which gives it a position.
					if (groupPos == -1)
					{
						int groupIndex = groupID - 1;
						if (_shapes.GetOwnerSheet().GetIdBlock(groupIndex) == null)
						{
							_shapes.ReserveIds(groupIndex);
							registry.AddId(groupID, false);
							groupPos = registry.IndexOfId(groupID);
						}
					}

					// Example: internalID 2049 (group 2, low bits 1) with group 2 at registry
					// position 0 gives 0 * 1024 + 1 = 1; at position 3 it gives 3073.
					internalID = (groupPos * 1024) + (internalID & 0x03ff);

					// A shape already in the registry only needs its object id updated, and its
					// element is skipped.
					if (isListedShapeType)
					{
						_shape._obj.SetObjectId(internalID);
						xr.SkipElement();
						return _shape;
					}

					ShapeTemplate shapeTypeInfo;
					// Substring(1) drops the first character of type before the template lookup,
					// e.g. "#box" looks up "box"; the template is applied before the remaining
					// attributes are read.
					if (type != null && registry.TryGetTemplate(type.Substring(1), out shapeTypeInfo))
					{
						shapeTypeInfo.ApplyTo(_shape);
					}

					xr.ForEachAttribute(new SimpleCallback(delegate
					{
						switch (xr.CurrentLocalName())
						{
							case "equationxml":
							case "gfxdata":
							case "id":
							case "spid":
							case "type":
								xr.NoOp();
								break;
							default:
								ShapeAttributeMapper.ReadShapeAttribute(_shape, xr);
								break;
						}
					}));
					return _shape;
				} // ShapeImpl FindOrReadShape(...)


				/// <summary>
				/// Handles a group's children: nested groups recurse with this group as parent,
				/// lock is read into the group itself, shape and shapetype go to the element
				/// reader, and anything else is skipped.
				/// </summary>
				static void ReadXml2(ShapeCollection _shapes, ChildShapeCollection _children, ShapeImpl _group, DrawingPartReader xr)
				{
					var localName = xr.LocalName();

					switch (localName)
					{
						case "group":
							Read(_shapes, _children, _group, xr);
							break;

						case "lock":
							ShapeAttributeMapper.ReadLock(_group, xr);
							break;

						case "shapetype":
						case "shape":
							Read(_shapes, _children, _group, null, xr);
							break;

						default:
							xr.SkipElement();
							break;
					}
				} // void ReadXml2(...)

				/// <summary>
				/// Insert shape into appropriate group/location once it is sufficiently read.
				/// </summary>
				/// <param name="_siblings"></param>
				/// <param name="_shape"></param>
				/// <param name="internalID"></param>
				static void PrepareAndInsertIntoSiblings(
					ShapeCollection _shapes,
					ChildShapeCollection _siblings,
					ShapeImpl _shape,
					int internalID
				)
				{
					// Unsupported shapes are not inserted: their text is detached, their object
					// record released and each property's blip released.
					if (_shape.IsUnsupported)
					{
						if (_shape._text != null)
							_shape._text.Detach();
						if (_shape._obj != null)
							_shape._obj.Release(false);
						// Clear unknown/unsupported properties.
						var props = _shape._properties;

						for (int i = 0; i < props.Count; i++)
							props[i].ReleaseBlip();

						return;
					}

					// Supported shapes get _shapeID synced to _id, the remapped object id and
					// control formatting for their object type; they are then counted, appended to
					// the siblings, and the groups containing them are invalidated.
					_shape._shapeID = _shape._id;
					_shape._obj.SetObjectId(internalID);
					_shape.ApplyControlFormat(_shape._obj.GetObjType(), true);
					_shapes.AddShapeRefs(1);
					_siblings.Add(_shape);
					ShapeCollection.InvalidateGroupsOf(_shape);
				} // void PrepareAndInsertIntoSiblings(...)
				#endregion Reading

				#region Writing


				/// <summary>
				/// Write Vml root element.
				/// </summary>
				internal static void Write(ShapeCollection _shapes, VmlShapeWriter xw)
				{
					// Emits the root xml element with v, o and x namespace prefixes, a shapelayout
					// whose idmap data comes from the sheet's id blocks, and then the shape tree
					// from the root shape; the first two WriteEndElement calls close idmap and
					// shapelayout, and the last closes xml.
					xw.SetDrawing(_shapes);
					xw.WriteStartElement("xml");

					#region GenerateNamespaces
					xw.WriteAttribute("xmlns", "v", (string)null, DrawingPartReader.VmlNamespaceUri);
					xw.WriteAttribute("xmlns", "o", (string)null, DrawingPartReader.OfficeNamespaceUri);
					xw.WriteAttribute("xmlns", "x", (string)null, DrawingPartReader.ExcelNamespaceUri);
					#endregion GenerateNamespaces

					// Write meta-data about the shapes.
					xw.WriteStartElement("o", "shapelayout");
					xw.WriteAttribute("v", "ext", (string)null, "edit");
					xw.WriteStartElement("o", "idmap");
					xw.WriteAttribute("v", "ext", (string)null, "edit");
					xw.WriteDataAttribute(_shapes.GetOwnerSheet().idBlocks, _shapes.ObjectIdBase);
					((XmlPartWriter)xw).WriteEndElement();
					((XmlPartWriter)xw).WriteEndElement();

					ShapeAttributeMapper.WriteShape(_shapes, _shapes.RootShape, xw);
					((XmlPartWriter)xw).WriteEndElement();
				}
				#endregion Writing

				#endregion Serialization
			} // class ShapeLayoutSerializer

			/// <summary>
			/// Plain aggregate of control, option button and shape counts, row and column bounds
			/// and a flag; it has no behavior of its own.
			/// </summary>
			internal struct ShapeAnchorInfo
			{
				internal int ControlCount;
				internal int OptionButtonCount;
				internal int ShapeCount;
				internal int MinRow;
				internal int MinColumn;
				internal int MaxRow;
				internal int MaxColumn;
				internal bool NeedsIds;
			}

			internal interface ClientHandle
			{
				ShapeFactory.ShapeClientKind ClientType { get; }
				WorkbookFormat Format { get; }
				ShapeCollection Owner { get; }
				SpreadsheetGear.Shapes.IShapes Shapes { get; }
				Worksheet Worksheet { get; }
				void Update(bool value);
				ShapeFactory GetFactory(bool create);
				void Update(IShapeList item, bool value, ObjRecord.ValueSourceKind kind);
				void Update(IShapeList item, ShapeChange value);
				void Update(double value);
			}
		} // class ShapeCollection

		internal class ShapeBinarySerializer
		{
			#region Serialization

			#region Reading

			/// <summary>
			/// The shape code comes from the record instance truncated to a byte; the id (stored in
			/// both _id and _shapeID) and then the flags are read in the order SerializeForX writes
			/// them in the Sp record.
			/// </summary>
			internal static void ReadHeader(ShapeImpl _shape, DrawingRecords.DrawingStream xr)
			{
				_shape._type = (ShapeFactory.ShapeCode)(byte)xr.RecordInstance;
				_shape._id = _shape._shapeID = xr.ReadInt32();
				_shape._flags = (ShapeFactory.ShapeFlags)(int)xr.ReadUInt32();
			}

			#endregion Reading

			#region Writing

			/// <summary>
			/// A shape is written unless it hosts a ChartEx or sheet-hosted chart, or its client
			/// anchor does not fit the binary limits; shapes without a client anchor pass.
			/// </summary>
			internal static bool SerializeObjectForX(ShapeImpl _shape)
			{
				if (_shape._chart != null)
				{
					if (_shape._chart.IsChartEx() || _shape._chart.IsChartSheetHosted())
						return false;
				}

				return _shape._clientAnchor == null || _shape._clientAnchor.FitsBinaryLimits();
			}

			internal static void SerializeForX(ShapeImpl _shape, DrawingRecords.DrawingStream xw)
			{
				if (SerializeObjectForX(_shape))
				{
					// A group wraps its own shape container and its children's inside an outer
					// group container.
					bool hasChildren = (_shape._flags & ShapeFactory.ShapeFlags.Group) != 0;

					if (hasChildren)
						xw.BeginContainer(DrawingRecords.RecordType.SpgrContainer, 0);

					xw.BeginContainer(DrawingRecords.RecordType.SpContainer, 0);

					if (hasChildren)
					{
						// The group record stores the bounds in EMUs as left, top, right, bottom;
						// e.g. left 10 pt and width 20 pt write 127000 and then 381000.
						xw.BeginRecord(DrawingRecords.RecordType.Spgr, 1, 0);

						double x = 0d;
						double y = 0d;
						double w = 0d;
						double h = 0d;

						// Child shapes use their position relative to the parent and top-level
						// shapes use their client anchor; with neither, all four values are
						// written as 0.
						if (_shape.IsChild)
						{
							x = _shape.GetChildLeft(false) * 12700d;
							y = _shape.GetChildTop(false) * 12700d;
							w = _shape.ChildWidth * 12700d;
							h = _shape.ChildHeight * 12700d;
						}
						else
						{
							var anchor = _shape._clientAnchor;
							if (anchor != null)
							{
								x = anchor.Left() * 12700d;
								y = anchor.Top() * 12700d;
								w = anchor.Width() * 12700d;
								h = anchor.Height() * 12700d;
							}
						}

						xw.WriteInt32((int)System.Math.Round(x));
						xw.WriteInt32((int)System.Math.Round(y));
						xw.WriteInt32((int)System.Math.Round(x + w));
						xw.WriteInt32((int)System.Math.Round(y + h));
						xw.EndRecord();
					}

					// The Sp record carries the shape code as its instance, followed by the id and
					// flags that ReadHeader reads back.
					xw.BeginRecord(DrawingRecords.RecordType.Sp, 2, (byte)_shape._type);
					xw.WriteInt32(_shape._id);
					xw.WriteUInt32((uint)_shape._flags);
					xw.EndRecord();

					// Non-patriarch shapes save their formats into the property list before it is
					// written.
					if (_shape.IsPatriarch == false)
						_shape._properties.SaveFormats(false);

					global::ShapeProperty.ShapePropertyList.PropertyListSerializer.Write(_shape._properties, xw);

					// A client anchor is written if present; otherwise a shape flagged HaveAnchor
					// gets a child anchor record built the same way as the group bounds.
					if (_shape._clientAnchor != null)
						_shape._clientAnchor.WriteBinary(xw);
					else if ((_shape._flags & ShapeFactory.ShapeFlags.HaveAnchor) != 0)
					{
						xw.BeginRecord(DrawingRecords.RecordType.ChildAnchor, 0, 0);

						double x1 = _shape.GetChildLeft(false) * 12700d;
						double y1 = _shape.GetChildTop(false) * 12700d;
						// x2 and y2 hold width and height; the right and bottom edges are formed
						// only when written.
						double x2 = _shape.ChildWidth * 12700d;
						double y2 = _shape.ChildHeight * 12700d;

						xw.WriteInt32((int)System.Math.Round(x1));
						xw.WriteInt32((int)System.Math.Round(y1));
						xw.WriteInt32((int)System.Math.Round(x1 + x2));
						xw.WriteInt32((int)System.Math.Round(y1 + y2));
						xw.EndRecord();
					}

					// Only chart and worksheet clients write client data, object and text records.
					switch (_shape.ClientType)
					{
						case ShapeFactory.ShapeClientKind.Chart:
						case ShapeFactory.ShapeClientKind.Worksheet:
							if (_shape._clientData != null)
								_shape._clientData.Write(xw);

							if (_shape._obj != null)
							{
								// The object record and any chart go into the enclosing BIFF
								// stream, so the current drawing record is ended first and a new
								// MsoDrawing record is begun afterwards for the drawing data that
								// follows.
								xw.Stream.EndRecord();
								_shape._obj.Write(xw.Stream);
								if (_shape._chart != null)
									_shape._chart.WriteBiff(xw.Stream, true);
								xw.Stream.BeginRecord(BiffRecordStream.RecordType.MsoDrawing);
							}

							if (_shape._text != null)
								TextBody.TextBodySerializer.Write(_shape._text, xw);
							break;
					} // switch (_shape.ClientType)

					xw.EndContainer();

					// Children are written recursively in list order, and then the group container
					// is closed.
					if (hasChildren)
					{
						ShapeImpl _child = _shape._childShapes.FirstShape;

						while (_child != null)
						{
							SerializeForX(_child, xw);
							_child = _child.Next;
						}

						xw.EndContainer();
					}
				}
				else
				{
					// A shape that cannot be written sets IsDirty2 on the stream instead of being
					// written.
					xw.Stream.IsDirty2 = true;
				}
			} // void SerializeForX(ShapeImpl _shape, DrawingRecords.DrawingStream xw)
			#endregion Writing
			#endregion Serialization
		} // class ShapeBinarySerializer

		internal partial class ShapeXmlCodec
		{
			/// <summary>
			/// Number of EMUs in one point; it is the same 12700 factor the binary writer uses.
			/// </summary>
			internal const int EmuPerPoint = 12700;

			#region Serialization

			internal static void ReadShape(ShapeImpl _shape, StyleElementReader reader)
			{
				// LocksText starts true and may be changed by the attribute or child readers; it
				// is copied to the text body only if the shape has text after reading.
				ShapeBodyReader bodyReader = new ShapeBodyReader();
				bodyReader.Element = reader;
				bodyReader.Shape = _shape;
				bodyReader.LocksText = true;
				bodyReader.Element.ForEachAttribute(new SimpleCallback(bodyReader.ReadAttribute));
				bodyReader.Element.ReadChildren(new SimpleCallback(bodyReader.ReadChild));

				if (bodyReader.Shape.HasText)
					bodyReader.Shape._text.LockText = bodyReader.LocksText;
			}

			internal static void WriteShape(ShapeImpl _shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter xw, string elementName)
			{
				// Writes the macro attribute, an empty textlink, fLocksText when text exists, then
				// non-visual and visual properties, style and text body; form controls get a text
				// body only when HasControlText is true, while other shapes get one from
				// EnsureText.
				xw.WriteStartElement(elementName, "sp");
				bool isFormControl = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
				WriteMacro(_shape, isFormControl, true, xw);

				xw.WriteAttribute("textlink", "");
				if (_shape.HasText)
				{
					xw.WriteFalseAttribute("fLocksText", _shape._text.LockText);
				}

				WriteNvSpPr(_shape, shapeType, xw, elementName);
				WriteSpPr(_shape, shapeType, xw, elementName);

				var _style = _shape._style;
				if (_style != null)
					_style.Save(xw, elementName);

				bool shapeSupportsText = !isFormControl || ShapeImpl.HasControlText(_shape);

				if (shapeSupportsText)
					_shape.EnsureText().WriteTextBody(xw, elementName, "txBody");

				xw.WriteEndElement();
			} // void WriteShape(...)

			internal static void ReadGroupShape(ShapeImpl _shape, StyleElementReader reader)
			{
				GroupShapeReader groupReader = new GroupShapeReader();
				groupReader.Element = reader;
				groupReader.Shape = _shape;
				// The registry offset pushed here is popped after the children are read; the
				// object type is set to Group only after the children are read.
				groupReader.Element.GetShapeRegistry().PushNewOffset();

				ShapeImpl _parent = groupReader.Shape._parentGroup;
				ChildShapeCollection _siblings;
				// The child collection is linked to the parent's unless the parent is the
				// patriarch.
				if (_parent.IsPatriarch)
					_siblings = null;
				else
					_siblings = _parent.ChildShapes;

				groupReader.Shape.EnsureChildShapes(_siblings);
				groupReader.Shape._flags |= ShapeFactory.ShapeFlags.Group;
				groupReader.Element.ReadChildren(OpenXmlPackage.DrawingCompatibilityNamespaces, new SimpleCallback(groupReader.ReadChild));
				groupReader.Shape._obj.SetObjType(ObjRecord.ObjType.Group);
				groupReader.Element.GetShapeRegistry().PopOffset();
			}

			private static void ReadChildShape(ShapeImpl _shape, StyleElementReader reader)
			{
				Worksheet worksheet = _shape.Worksheet;
				ShapeCollection _shapes = _shape._shapes;
				ChildShapeCollection _children = _shape.ChildShapes;
				// The child is flagged, given a child anchor and added to the group's collection
				// before its element is read.
				ShapeImpl _child = new ShapeImpl(worksheet, _shapes, _shape, true);
				_child._flags |= ShapeFactory.ShapeFlags.Child | ShapeFactory.ShapeFlags.HaveAnchor | ShapeFactory.ShapeFlags.HaveShapeType;
				_child.EnsureChildAnchor();
				_children.Add(_child);
				ReadAnchoredShape(_child, reader);
			}

			internal static void WriteGroupShape(ShapeImpl _shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter xw, string elementName)
			{
				xw.WriteStartElement(elementName, "grpSp");
				WriteNvGrpSpPr(_shape, shapeType, xw, elementName);
				WriteGrpSpPr(_shape, xw, elementName);

				for (ShapeImpl _child = _shape._childShapes.FirstShape; _child != null; _child = _child.Next)
				{
					SpreadsheetGear.Shapes.ShapeType childType = ShapeImpl.GetEffectiveShapeType(_child);

					// Children that CanPublish rejects are left out of the output.
					if (ShapeImpl.CanPublish(_child, childType))
					{
						bool isFormControl = childType == SpreadsheetGear.Shapes.ShapeType.FormControl;

						if (isFormControl)
						{
							// Form control children are wrapped in mc:AlternateContent, with a
							// Choice that requires a14.
							xw.WriteStartElement("mc", "AlternateContent", OpenXmlPackage.MarkupCompatibilityNamespace);
							xw.WriteStartElement("mc", "Choice", OpenXmlPackage.MarkupCompatibilityNamespace);
							xw.WriteAttribute("xmlns", "a14", (string)null, OpenXmlPackage.A14Namespace);
							xw.WriteAttribute("Requires", "a14");
						}

						WriteShapeElement(_child, childType, xw, elementName);

						if (isFormControl)
						{
							// Closes Choice, writes an empty Fallback, then closes
							// AlternateContent.
							xw.WriteEndElement();
							xw.WriteStartElement("mc", "Fallback");
							xw.WriteEndElement();
							xw.WriteEndElement();
						}
					}
				}

				xw.WriteEndElement();
			}

			internal static void ReadConnector(ShapeImpl _shape, StyleElementReader reader)
			{
				// Attributes are read before children, both through the same child reader bound to
				// the shape.
				ShapeChildReader childReader = new ShapeChildReader();
				childReader.Element = reader;
				childReader.Owner = _shape;
				childReader.Element.ForEachAttribute(new SimpleCallback(childReader.ReadAttribute));
				childReader.Element.ReadChildren(new SimpleCallback(childReader.ReadChild));
			}

			internal static void WriteConnector(ShapeImpl _shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter xw, string elementName)
			{
				xw.WriteStartElement(elementName, "cxnSp");
				WriteMacro(_shape, false, true, xw);
				WriteConnectorNonVisual(_shape, shapeType, xw, elementName);
				WriteSpPr(_shape, shapeType, xw, elementName);

				if (_shape._style != null)
					_shape._style.Save(xw, elementName);

				xw.WriteEndElement();
			}

			internal static void ReadConnectorNonVisual(ShapeImpl _shape, StyleElementReader reader)
			{
				NvCxnSpPrReader nonVisualReader = new NvCxnSpPrReader();
				nonVisualReader.Element = reader;
				nonVisualReader.Shape = _shape;
				nonVisualReader.Element.ReadElement(new SimpleCallback(nonVisualReader.ReadChild));
			}

			internal static void WriteConnectorNonVisual(ShapeImpl _shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter xw, string elementName)
			{
				xw.WriteStartElement(elementName, "nvCxnSpPr");
				WriteCNvPr(_shape, shapeType, xw, elementName);
				WriteConnectorLocks(_shape, xw, elementName);
				xw.WriteEndElement();
			}

			internal static void ReadConnectorLocks(ShapeImpl _shape, StyleElementReader reader)
			{
				CxnSpPrReader locksReader = new CxnSpPrReader();
				locksReader.Element = reader;
				locksReader.Element.ReadChildren(OpenXmlPackage.DrawingNamespace, new SimpleCallback(locksReader.ReadChild));
			}

			internal static void WriteConnectorLocks(ShapeImpl _shape, XmlPartWriter xw, string elementName)
			{
				// Writes an empty cNvCxnSpPr; no lock values are written.
				xw.WriteStartElement(elementName, "cNvCxnSpPr");
				xw.WriteEndElement();
			}

			internal static void ReadAnchoredShape(ShapeImpl _shape, StyleElementReader reader)
			{
				// Registry names are cleared before each anchored shape is read; an element that
				// is not one of the five shape kinds is reported as corrupt.
				reader.GetShapeRegistry().ClearNames();

				switch (reader.LocalName())
				{
					case "sp":
						ReadShape(_shape, reader);
						return;
					case "grpSp":
						ReadGroupShape(_shape, reader);
						return;
					case "graphicFrame":
						ReadGraphicFrame(_shape, reader);
						return;
					case "cxnSp":
						ReadConnector(_shape, reader);
						return;
					case "pic":
						ReadPicture(_shape, reader);
						return;
					default:
						reader.ThrowCorrupt();
						return;
				}
			}

			#endregion Serialization
		} // class ShapeXmlCodec
	} // class ShapeImpl
} // class ShapeFactory
