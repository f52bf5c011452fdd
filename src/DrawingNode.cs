/*
 * Reads and writes a sheet's drawing shapes in three formats: DrawingML anchor and control
 * elements, the legacy VML drawing part, and Escher binary records. The DrawingML side uses small
 * reader classes whose public fields are filled first and whose no-argument ReadAttribute and
 * ReadElement methods are then passed as callbacks to the reader's attribute and element loops.
 * VML reading finds the xml root and builds groups and shapes, resolving each shape's id through
 * the shared VmlReadContext and 1024-id blocks before adding it to a shape list. Escher writing
 * emits one container per shape, wraps a group and its children in an outer container, and
 * recurses into the children in sibling order. DrawingHandlers pairs a read entry point with a
 * write entry point for shapes, groups and pictures, each read handing the work to a per-element
 * state object.
 */
using System;
using System.Xml;

internal partial class DrawingNode : IDrawingNode
{
    internal partial class Shape : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, IShapeSource, IShapeReference, IDrawingNode, TextFrameData.ITextHost, IAnchoredShape
    {
        internal partial class Shapes : SpreadsheetGear.Shapes.IShapes, System.Collections.IEnumerable, SpreadsheetGear.IComments
        {
            internal partial class DrawingmlHandlers
            {
                // Reads the children of the drawing, unwrapping mc:AlternateContent.
                private sealed partial class AlternateContentReader
                {
                    /// <summary>
                    /// Runs once per child element of the drawing: an mc:AlternateContent wrapper
                    /// is opened through ReadAlternateContent, and any other element goes straight
                    /// to ReadAnchor with ghp and gho as they stand.
                    /// </summary>
                    internal void ReadElement()
                    {
                        if (gho.ElementName() == "AlternateContent")
                        {
                            // Only children in the markup-compatibility namespace are visited. The
                            // return keeps the wrapper element itself from also being handed to
                            // ReadAnchor.
                            gho.ReadElementsIn(Namespaces.MarkupCompatibility, ReadAlternateContent);
                            return;
                        }
                        DrawingmlHandlers.ReadAnchor(ghp, gho);
                    }

                    /// <summary>
                    /// Only the Choice branch is read; Fallback and any other sibling are skipped,
                    /// so content offered in both branches is not read twice.
                    /// </summary>
                    internal void ReadAlternateContent()
                    {
                        if (gho.ElementName() == "Choice")
                        {
                            // Children of Choice are visited only in the DrawingChoice namespace,
                            // and each one is treated as an anchor by ReadChoice.
                            gho.ReadElementsIn(Namespaces.DrawingChoice, ReadChoice);
                            return;
                        }
                        gho.SkipElement();
                    }

                    internal void ReadChoice()
                    {
                        DrawingmlHandlers.ReadAnchor(ghp, gho);
                    }
                }

                /// <summary>
                /// Holds the state for one anchor element. The methods take no arguments and work
                /// only on the public fields, so reader, anchor and shape must all be set before
                /// either callback runs.
                /// </summary>
                private sealed class AnchorReader
                {
                    public DrawingReader reader;
                    public Anchor anchor;
                    public Shape shape;

                    internal void ReadAttribute()
                    {
                        // editAs maps absolute to FreeFloating, oneCell to Move and twoCell to
                        // MoveAndSize; any other value is read but leaves the anchor's placement
                        // as it was.
                        if (reader.AttributeName() == "editAs")
                        {
                            string value = reader.ReadString();
                            if (value == "absolute")
                                anchor.SetPlacement(Placement.FreeFloating);
                            else if (value == "oneCell")
                                anchor.SetPlacement(Placement.Move);
                            else if (value == "twoCell")
                                anchor.SetPlacement(Placement.MoveAndSize);
                            // Returning here matters because the value was already consumed by
                            // ReadString; falling through would skip a second attribute.
                            return;
                        }
                        reader.SkipAttribute();
                    }

                    internal void ReadElement()
                    {
                        switch (reader.ElementName())
                        {
                            // An AlternateContent nested inside an anchor marks the anchor's shape
                            // deleted and skips the whole subtree, so nothing inside that wrapper
                            // is loaded for this shape.
                            case "AlternateContent":
                                shape.MarkDeleted();
                                reader.SkipElement();
                                return;
                            // The boolean picks the marker: true for the from (start) cell marker,
                            // false for the to (end) marker.
                            case "from":
                                anchor.ReadMarker(reader, true);
                                return;
                            case "to":
                                anchor.ReadMarker(reader, false);
                                return;
                            case "pos":
                                anchor.ReadPosition(reader);
                                return;
                            case "ext":
                                anchor.ReadExtent(reader);
                                return;
                            // The five shape element kinds share one dispatcher, which reads the
                            // element into the shape that owns this anchor.
                            case "sp":
                            case "pic":
                            case "grpSp":
                            case "cxnSp":
                            case "graphicFrame":
                                DrawingHandlers.ReadShapeElement(shape, reader);
                                return;
                            case "clientData":
                                anchor.ReadClientData(reader);
                                return;
                            // Elements this reader does not know, including ones from other
                            // namespaces, are passed over by SkipUnknownElement.
                            default:
                                reader.SkipUnknownElement();
                                return;
                        }
                    }
                }

                /// <summary>
                /// Walks a controls collection. A control is read only when it sits inside
                /// AlternateContent and then Choice; a bare control element is skipped like any
                /// other element.
                /// </summary>
                private sealed class ControlReader
                {
                    public DrawingReader reader;

                    internal void ReadElement()
                    {
                        switch (reader.ElementName())
                        {
                            case "AlternateContent":
                                // The wrapper's children are visited in the markup-compatibility
                                // namespace, and ReadAlternateContent then picks out Choice.
                                reader.ReadElementsIn(Namespaces.MarkupCompatibility, ReadAlternateContent);
                                return;
                            case "control":
                                reader.SkipElement();
                                return;
                            default:
                                reader.SkipElement();
                                return;
                        }
                    }

                    internal void ReadAlternateContent()
                    {
                        if (reader.ElementName() == "Choice")
                        {
                            // Choice children are visited only in the ControlChoice namespace; the
                            // Fallback branch never reaches this method.
                            reader.ReadElementsIn(Namespaces.ControlChoice, ReadChoice);
                            return;
                        }
                        reader.SkipElement();
                    }

                    internal void ReadChoice()
                    {
                        if (reader.ElementName() == "control")
                        {
                            // Only a control element inside Choice reaches ReadControl; other
                            // Choice children are skipped.
                            DrawingmlHandlers.ReadControl(reader);
                            return;
                        }
                        reader.SkipElement();
                    }
                }

                /// <summary>
                /// Collects one control's attributes: shapeId selects the drawing shape the
                /// control's properties apply to, while id and name are kept as strings in the
                /// public fields.
                /// </summary>
                private sealed class ControlAttributeReader
                {
                    public DrawingReader reader;
                    public Shape shape;
                    public string id;
                    public string name;

                    internal void ReadAttribute()
                    {
                        switch (reader.AttributeName())
                        {
                            case "shapeId":
                                uint shapeId = reader.ReadUInt32();
                                // The shape field takes whatever out value the context lookup
                                // writes. ReadElement relies on this: a later controlPr element is
                                // read into whatever shape holds at that point.
                                reader.Context().TryGetShape(shapeId, out shape);
                                return;
                            case "id":
                                id = reader.ReadString();
                                return;
                            case "name":
                                name = reader.ReadString();
                                return;
                            default:
                                reader.SkipAttribute();
                                return;
                        }
                    }

                    internal void ReadElement()
                    {
                        if (reader.ElementName() == "controlPr")
                        {
                            // Control properties are applied to the shape chosen by the shapeId
                            // attribute read earlier.
                            DrawingHandlers.ReadControlProperties(shape, reader);
                            return;
                        }
                        reader.SkipUnknownElement();
                    }
                }

                /// <summary>
                /// Forwards each element to DrawingmlHandlers.ReadElement together with the target
                /// shapes collection; reader and shapes must be set first.
                /// </summary>
                private sealed class DrawingElementReader
                {
                    public DrawingReader reader;
                    public Shapes shapes;

                    internal void ReadElement()
                    {
                        reader.ElementName();
                        DrawingmlHandlers.ReadElement(shapes, reader);
                    }
                }

                /// <summary>
                /// Child-shape version of AnchorReader for shapes inside a group. from and to are
                /// read as child markers, and there is no editAs, pos, clientData or
                /// AlternateContent handling; those elements fall to the default skip.
                /// </summary>
                private sealed class ChildAnchorReader
                {
                    public DrawingReader reader;
                    public Anchor anchor;
                    public Shape shape;

                    internal void ReadElement()
                    {
                        switch (reader.ElementName())
                        {
                            case "from":
                                anchor.ReadChildMarker(reader, true);
                                return;
                            case "to":
                                anchor.ReadChildMarker(reader, false);
                                return;
                            case "ext":
                                anchor.ReadExtent(reader);
                                return;
                            case "sp":
                            case "pic":
                            case "grpSp":
                            case "cxnSp":
                            case "graphicFrame":
                                DrawingHandlers.ReadShapeElement(shape, reader);
                                return;
                            default:
                                reader.SkipUnknownElement();
                                return;
                        }
                    }
                }
            }

            // Reads and writes the legacy VML drawing part.
            internal partial class XmlHandlers
            {
                /// <summary>
                /// ReadToFollowing moves the underlying XmlReader to the first element named xml
                /// with an empty namespace URI. If there is none, it returns false and nothing is
                /// read.
                /// </summary>
                internal static void Read(Shapes shapes, VmlReader reader)
                {
                    if (reader.GetXmlReader().ReadToFollowing("xml", ""))
                    {
                        // The collection is attached to the reader before any element is read, so
                        // the reader's later work sees the shapes being filled.
                        reader.SetShapes(shapes);
                        // Top-level dispatch: shapelayout supplies the id map, group builds a
                        // group under the patriarch, and every other element goes to ReadShape
                        // with a null shape so one is found by id or newly created.
                        reader.ReadElements(VmlReader.AnyNamespace, () =>
                        {
                            switch (reader.ElementName())
                            {
                                case "shapelayout":
                                    ReadShapeLayout(shapes, reader);
                                    return;
                                case "group":
                                    ShapeList groupList = shapes.GetShapeList(false);
                                    ReadGroup(shapes, groupList, shapes.patriarch, reader);
                                    return;
                                default:
                                    ShapeList shapeList = shapes.GetShapeList(false);
                                    ReadShape(shapes, shapeList, shapes.patriarch, null, reader);
                                    return;
                            }
                        });
                    }
                }

                private static void ReadGroup(Shapes shapes, ShapeList list, Shape parent, VmlReader reader)
                {
                    // Begin and End bracket this group's read on the shared context, nesting as
                    // groups recurse.
                    VmlReadContext context = reader.Context();
                    context.Begin();
                    // The group is fully set up as a group (kind, Group object data, Group flag)
                    // before its attributes are read, so attribute handling sees a group shape.
                    Shape group = CreateShape(shapes, parent);
                    group.shapeKind = ShapeKind.NotPrimitive;
                    group.objectData = new ObjectData(group, ObjectData.ObjectKind.Group, 0, ObjectData.ObjectFlags.Default);
                    group.flags |= ShapeFlags.Group;
                    // A group directly under the patriarch gets null here; a nested group is
                    // linked to its parent group's child list.
                    ShapeList children = group.InitializeGroup(parent.IsPatriarch() ? null : parent.GetChildList());
                    int shapeId;
                    bool existing;
                    // ReadShapeAttributes can hand back a different shape found in the context by
                    // id, so the group variable is replaced with its result.
                    group = ReadShapeAttributes(shapes, parent, group, reader, out shapeId, out existing);
                    // A deleted result has already had its element skipped inside
                    // ReadShapeAttributes, so there is nothing more to read here.
                    if (group.IsDeleted())
                        return;
                    // The object data takes the block-mapped id computed by ReadShapeAttributes,
                    // not the raw number from the file.
                    group.objectData.SetId(shapeId);
                    // Nested groups recurse with this group's child list, lock elements apply to
                    // the group itself, and shapetype and shape elements are read into the
                    // children list.
                    reader.ReadElements(VmlReader.AnyNamespace, () =>
                    {
                        switch (reader.ElementName())
                        {
                            case "group":
                                ReadGroup(shapes, children, group, reader);
                                return;
                            case "lock":
                                VmlHandlers.ReadLock(group, reader);
                                return;
                            case "shapetype":
                            case "shape":
                                ReadShape(shapes, children, group, null, reader);
                                return;
                            default:
                                reader.SkipElement();
                                return;
                        }
                    });
                    // A group that ends up with no children is marked deleted but is still passed
                    // to AddShape below, with its computed id.
                    if (children.Count() == 0)
                        group.MarkDeleted();
                    AddShape(shapes, list, group, shapeId);
                    context.End();
                }

                /// <summary>
                /// Handles one VML element. A shapetype becomes a template registered in the
                /// context, a shape becomes a drawing shape only if its kind is supported, and the
                /// other VML primitives are skipped without creating anything.
                /// </summary>
                private static void ReadShape(Shapes shapes, ShapeList list, Shape parent, Shape shape, VmlReader reader)
                {
                    string name = reader.ElementName();
                    switch (name)
                    {
                        case "shapetype":
                            Sheet sheet = shapes.GetSheet();
                            VmlShapeType shapeType = new VmlShapeType(sheet, shapes);
                            // spt is stored as the template's ShapeKind, master and spid are
                            // skipped, and every other attribute is applied to the template as it
                            // would be to a shape.
                            reader.ReadAttributes(() =>
                            {
                                switch (reader.AttributeName())
                                {
                                    case "id":
                                        shapeType.SetId(reader.ReadString());
                                        return;
                                    case "spt":
                                        shapeType.SetKind((ShapeKind)reader.ReadInt32());
                                        return;
                                    case "master":
                                    case "spid":
                                        reader.SkipAttribute();
                                        return;
                                    default:
                                        VmlHandlers.ReadAttribute(shapeType.Template(), reader);
                                        return;
                                }
                            });
                            // complex children are skipped; every other child element is read into
                            // the template.
                            reader.ReadElements(VmlReader.AnyNamespace, () =>
                            {
                                if (reader.ElementName() == "complex")
                                {
                                    reader.SkipElement();
                                    return;
                                }
                                VmlHandlers.ReadElement(shapeType.Template(), reader);
                            });
                            // An invalid template is not registered; the break leaves the switch
                            // and the method ends.
                            if (!shapeType.IsValid())
                                break;
                            // Once registered, the template can be found by a later shape's type
                            // attribute, which ReadShapeAttributes looks up with its first
                            // character dropped.
                            reader.Context().AddShapeType(shapeType);
                            return;
                        case "shape":
                            int shapeId;
                            bool existing;
                            shape = ReadShapeAttributes(shapes, parent, shape, reader, out shapeId, out existing);
                            // Deleted shapes have already been skipped, and for an existing shape
                            // ReadShapeAttributes has already updated its object id and skipped
                            // the element, so neither is added again.
                            if (shape.IsDeleted() || existing)
                                break;
                            reader.Context();
                            // The shape starts out deleted and only the supported cases below
                            // restore it; an unsupported kind or ObjectType leaves it deleted,
                            // although it still reaches AddShape.
                            shape.MarkDeleted();
                            ShapeKind kind = shape.shapeKind;
                            if (kind == ShapeKind.PictureFrame)
                            {
                                // Picture frames are kept only in header/footer VML drawings, as
                                // free-floating pictures; in any other drawing their element is
                                // skipped and the shape stays deleted.
                                if (reader.Kind() == VmlDrawingKind.HeaderFooter)
                                {
                                    shape.Restore();
                                    shape.objectData = new ObjectData(shape, ObjectData.ObjectKind.Picture, 0, ObjectData.ObjectFlags.Default);
                                    shape.anchor.SetPlacement(Placement.FreeFloating);
                                    reader.ReadElements(VmlReader.AnyNamespace, () =>
                                    {
                                        reader.ElementName();
                                        VmlHandlers.ReadElement(shape, reader);
                                    });
                                }
                                else
                                    reader.SkipElement();
                            }
                            else if (kind == ShapeKind.HostControl || kind == ShapeKind.TextBox)
                            {
                                // For host controls and text boxes, the ClientData ObjectType
                                // attribute decides which form control the shape becomes; other
                                // child elements are read generically.
                                reader.ReadElements(VmlReader.AnyNamespace, () =>
                                {
                                    switch (reader.ElementName())
                                    {
                                        case "ClientData":
                                            reader.ReadAttributes(() =>
                                            {
                                                if (reader.AttributeName() == "ObjectType")
                                                {
                                                    ObjectData.ObjectKind objectKind = VmlHandlers.ParseObjectType(reader.ReadString());
                                                    switch (objectKind)
                                                    {
                                                        // These nine control kinds are restored with object
                                                        // data of the matching kind and nothing more.
                                                        case ObjectData.ObjectKind.Button:
                                                        case ObjectData.ObjectKind.CheckBox:
                                                        case ObjectData.ObjectKind.OptionButton:
                                                        case ObjectData.ObjectKind.Label:
                                                        case ObjectData.ObjectKind.Spinner:
                                                        case ObjectData.ObjectKind.ScrollBar:
                                                        case ObjectData.ObjectKind.ListBox:
                                                        case ObjectData.ObjectKind.GroupBox:
                                                        case ObjectData.ObjectKind.DropDown:
                                                            shape.Restore();
                                                            shape.objectData = new ObjectData(shape, objectKind, 0, ObjectData.ObjectFlags.Default);
                                                            return;
                                                        // An edit box also gets an empty text body and a
                                                        // fixed GroupShapeBooleans value, which the other
                                                        // control kinds do not receive.
                                                        case ObjectData.ObjectKind.EditBox:
                                                            shape.Restore();
                                                            shape.objectData = new ObjectData(shape, objectKind, 0, ObjectData.ObjectFlags.Default);
                                                            shape.textBody = new TextBody(shape, null, 0, 0, TextFrameData.TextOptions.Default, null);
                                                            shape.properties.Set(OfficeArt.PropertyId.GroupShapeBooleans, 131074u);
                                                            return;
                                                    }
                                                }
                                                else
                                                    reader.SkipAttribute();
                                            });
                                            // If no listed ObjectType was found, the shape is
                                            // still deleted and the rest of ClientData is skipped.
                                            if (shape.IsDeleted())
                                            {
                                                reader.SkipElement();
                                                return;
                                            }
                                            // Only a restored shape reaches this break; it exits
                                            // the switch so ReadClientData reads the ClientData
                                            // children, while every other case returns first.
                                            break;
                                        // These children are skipped outright and never reach the
                                        // generic element reader.
                                        case "equationxml":
                                        case "ink":
                                        case "iscomment":
                                            reader.SkipElement();
                                            return;
                                        default:
                                            VmlHandlers.ReadElement(shape, reader);
                                            return;
                                    }
                                    VmlHandlers.ReadClientData(shape, reader);
                                });
                            }
                            else
                                reader.SkipElement();
                            // The shape is added with its mapped id whether or not it was
                            // restored; deleted shapes stay marked as such.
                            AddShape(shapes, list, shape, shapeId);
                            return;
                        // These VML primitives are skipped without creating a shape.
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
                            reader.SkipElement();
                            return;
                        default:
                            reader.SkipElement();
                            break;
                    }
                }

                /// <summary>
                /// Reads the element's attributes in two passes. The first pass collects id, spid
                /// and type to find or create the shape and fix its number; the second applies the
                /// remaining attributes. shapeId returns the block-mapped id, and existing tells
                /// whether the context already held a shape under that key.
                /// </summary>
                private static Shape ReadShapeAttributes(Shapes shapes, Shape parent, Shape shape, VmlReader reader, out int shapeId, out bool existing)
                {
                    shapeId = 0;
                    existing = false;
                    VmlReadContext context = reader.Context();
                    string id = null;
                    string spid = null;
                    string type = null;
                    // This switch has no default, so other attributes are neither read nor skipped
                    // in this pass; the second ReadAttributes call below handles them.
                    reader.ReadAttributes(() =>
                    {
                        switch (reader.AttributeName())
                        {
                            case "id":
                                id = reader.ReadString();
                                return;
                            case "spid":
                                spid = reader.ReadString();
                                return;
                            case "type":
                                type = reader.ReadString();
                                return;
                        }
                    });
                    int number;
                    // spid takes priority over id as both the lookup key and the source of the
                    // numeric shape id.
                    if (spid != null)
                    {
                        // The lookup and creation happen only when the caller passed no shape; a
                        // group passes its own new shape, so the existing flag stays false for
                        // groups.
                        if (shape == null)
                        {
                            existing = context.TryGetShape(spid, out shape);
                            if (!existing)
                                shape = CreateShape(shapes, parent);
                        }
                        int parsedId;
                        if (reader.TryGetShapeId(spid, out parsedId))
                            shape.shapeId = parsedId;
                    }
                    else if (id != null)
                    {
                        if (shape == null)
                        {
                            existing = context.TryGetShape(id, out shape);
                            if (!existing)
                                shape = CreateShape(shapes, parent);
                        }
                        int parsedId;
                        if (reader.TryGetShapeId(id, out parsedId))
                        {
                            shape.shapeId = parsedId;
                            // An id that parses as a shape number is cleared so that it is not
                            // stored as a name; an id that does not parse stays set and becomes
                            // the ShapeName below.
                            id = null;
                        }
                    }
                    else if (shape == null)
                        shape = CreateShape(shapes, parent);
                    number = shape.shapeId;
                    if (!context.IgnoreIdBlocks())
                    {
                        IdCluster cluster = null;
                        // Shape numbers fall into blocks of 1024, and block n belongs to cluster
                        // index n − 1; for example, number 3075 is in block 3 and looks up cluster
                        // 2.
                        int block = number >> 10;
                        if (block > 0)
                        {
                            int index = block - 1;
                            cluster = shapes.GetDrawingGroup().FindCluster(index);
                            // When no cluster is found, the index is reserved in the drawing group
                            // and the block is recorded in the context as not yet mapped.
                            if (cluster == null)
                            {
                                shapes.ReserveCluster(index);
                                context.AddBlock(block, false);
                            }
                        }
                        else
                            reader.NoteUnmappedId();
                        // With no cluster, or a cluster owned by another drawing, the shape takes
                        // a fresh number from this collection. The patriarch is numbered first if
                        // it still has 0, so it gets the lower number.
                        if (cluster == null || cluster.DrawingId() != shapes.GetDrawingId())
                        {
                            if (shapes.patriarch.shapeId == 0)
                                shapes.patriarch.shapeId = shapes.NextShapeId();
                            shape.shapeId = number = shapes.NextShapeId();
                            block = number >> 10;
                            if (!context.HasBlock(block))
                                context.AddBlock(block, false);
                        }
                    }
                    // A number at or below the patriarch's cannot be kept. A shape with a
                    // non-numeric id (a name) is renumbered, while an unnamed one is marked
                    // deleted and its element skipped.
                    if (number <= shapes.patriarch.shapeId)
                    {
                        if (id != null)
                            shape.shapeId = number = shapes.NextShapeId();
                        else
                        {
                            shape.MarkDeleted();
                            reader.SkipElement();
                            return shape;
                        }
                    }
                    if (id != null)
                    {
                        // XmlConvert.DecodeName turns _xHHHH_ escape sequences in the id back into
                        // the characters they encode before the id is stored as the shape name.
                        id = XmlConvert.DecodeName(id);
                        shape.properties.Set(OfficeArt.PropertyId.ShapeName, id);
                    }
                    int idBlock = number >> 10;
                    int mappedBlock = context.MapBlock(idBlock);
                    // MapBlock returns −1 for a block the context has not mapped; the cluster is
                    // then reserved, the block added, and the mapping read again.
                    if (mappedBlock == -1)
                    {
                        int index = idBlock - 1;
                        if (shapes.GetDrawingGroup().FindCluster(index) == null)
                        {
                            shapes.ReserveCluster(index);
                            context.AddBlock(idBlock, false);
                            mappedBlock = context.MapBlock(idBlock);
                        }
                    }
                    // The mapped block replaces the high part and the low 10 bits are kept: number
                    // 2049 is block 2, offset 1, and if block 2 maps to 3 the id is 3 × 1024 + 1 =
                    // 3073.
                    shapeId = mappedBlock * 1024 + (number & 1023);
                    // An existing shape only takes the new object id; its element is skipped, so a
                    // repeated element does not overwrite what was read before.
                    if (existing)
                    {
                        shape.objectData.SetId(shapeId);
                        reader.SkipElement();
                        return shape;
                    }
                    VmlShapeType shapeType;
                    // The type attribute is looked up with its first character dropped (for
                    // example "#t1" is looked up as "t1"), and a matching template is applied
                    // before the shape's own attributes so that those attributes override it.
                    if (type != null && context.TryGetShapeType(type.Substring(1), out shapeType))
                        shapeType.ApplyTo(shape);
                    reader.ReadAttributes(() =>
                    {
                        string attribute = reader.AttributeName();
                        // These five attributes are passed over, because the first pass already
                        // handled id, spid and type and the other two are not read.
                        if (attribute == "equationxml" || attribute == "gfxdata" || attribute == "id" || attribute == "spid" || attribute == "type")
                        {
                            reader.SkipAttribute();
                            return;
                        }
                        VmlHandlers.ReadAttribute(shape, reader);
                    });
                    return shape;
                }

                /// <summary>
                /// Only the idmap data attribute is used; it goes to ReadIdMap with the collection.
                /// Every other attribute, and the regrouptable and rules elements, is skipped.
                /// </summary>
                private static void ReadShapeLayout(Shapes shapes, VmlReader reader)
                {
                    reader.ReadAttributes(() =>
                    {
                        if (reader.AttributeName() == "ext")
                        {
                            reader.SkipAttribute();
                            return;
                        }
                        reader.SkipAttribute();
                    });
                    reader.ReadElementsIn(VmlReader.OfficeNamespace, () =>
                    {
                        switch (reader.ElementName())
                        {
                            case "idmap":
                                reader.ReadAttributes(() =>
                                {
                                    switch (reader.AttributeName())
                                    {
                                        case "data":
                                            reader.ReadIdMap(reader.ReadString(), shapes);
                                            return;
                                        case "ext":
                                            reader.SkipAttribute();
                                            return;
                                        default:
                                            reader.SkipAttribute();
                                            return;
                                    }
                                });
                                return;
                            case "regrouptable":
                            case "rules":
                                reader.SkipElement();
                                return;
                            default:
                                reader.SkipElement();
                                return;
                        }
                    });
                }

                /// <summary>
                /// A top-level shape gets a plain Anchor, while a shape under any other parent is
                /// flagged Child and gets a child anchor. Both get the HaveAnchor and HaveSpt flags
                /// and an empty ClientData record.
                /// </summary>
                private static Shape CreateShape(Shapes shapes, Shape parent)
                {
                    Shape shape = new Shape(shapes.GetSheet(), shapes, parent, false);
                    shape.flags |= ShapeFlags.HaveAnchor | ShapeFlags.HaveSpt;
                    if (shapes.patriarch != parent)
                    {
                        shape.flags |= ShapeFlags.Child;
                        shape.InitializeChildAnchor();
                    }
                    else
                        shape.anchor = new Anchor(shape);
                    shape.clientData = new Escher.Record(0, Escher.RecordType.ClientData, new byte[0], 0);
                    return shape;
                }

                /// <summary>
                /// The output is the xml root with the v, o and x namespace declarations, then
                /// shapelayout containing idmap (both with v:ext="edit") listing the drawing
                /// group's clusters for this drawing index, then every shape under the patriarch.
                /// </summary>
                internal static void Write(Shapes shapes, VmlOutput writer)
                {
                    // The collection is attached before anything is written, so the writer has the
                    // shapes to work from.
                    writer.SetShapes(shapes);
                    writer.StartElement("xml");
                    writer.WriteAttribute("xmlns", "v", null, VmlReader.VmlNamespace);
                    writer.WriteAttribute("xmlns", "o", null, VmlReader.OfficeNamespace);
                    writer.WriteAttribute("xmlns", "x", null, VmlReader.ExcelNamespace);
                    writer.StartElement("o", "shapelayout");
                    writer.WriteAttribute("v", "ext", null, "edit");
                    writer.StartElement("o", "idmap");
                    writer.WriteAttribute("v", "ext", null, "edit");
                    writer.WriteIdMap(shapes.GetDrawingGroup().Clusters, shapes.drawingIndex);
                    writer.EndElement();
                    writer.EndElement();
                    VmlHandlers.WriteShapes(shapes, shapes.patriarch, writer);
                    writer.EndElement();
                }
            }

            internal struct LayoutInfo
            {
                internal int Left;
                internal int Top;
                internal int Right;
                internal int Bottom;
                internal int Column;
                internal int Row;
                internal int Index;
                internal bool IsSet;
            }

            internal interface IOwner
            {
                DrawingKind Kind { get; }
                VmlDrawingKind VmlKind { get; }
                Shapes Shapes { get; }
                SpreadsheetGear.Shapes.IShapes PublicShapes { get; }
                Sheet Sheet { get; }
                void SetModified(bool modified);
                DrawingNode GetDrawing(bool create);
                void AddShape(IShapeSource source, bool select, ObjectData.CopyMode mode);
                void CopyShape(IShapeSource source, ShapeCopyContext context);
                void Scale(double factor);
            }
        }

        // Reads and writes shapes as Escher records.
        internal class EscherHandlers
        {
            internal static void Read(Shape shape, Escher.Stream stream)
            {
                // The record header's instance value holds the shape kind, which is cast through
                // byte before becoming a ShapeKind.
                shape.shapeKind = (ShapeKind)(byte)stream.GetInstance();
                // shapeId and loadedShapeId both take the number read from the stream.
                shape.shapeId = shape.loadedShapeId = stream.ReadInt32();
                shape.flags = (ShapeFlags)stream.ReadUInt32();
            }

            /// <summary>
            /// A shape whose OLE data is linked or a package is excluded; otherwise the shape is
            /// writable when it has no anchor or its anchor passes IsValidForBiff.
            /// </summary>
            internal static bool CanWrite(Shape shape)
            {
                if (shape.oleData != null)
                {
                    if (shape.oleData.IsLinked() || shape.oleData.IsPackage())
                        return false;
                }
                return shape.anchor == null || shape.anchor.IsValidForBiff();
            }

            /// <summary>
            /// A group is written as SpgrContainer { SpContainer { Spgr, Sp, properties, anchor,
            /// object data }, then each child in turn }. A shape that cannot be written sets
            /// skippedShapes on the object writer and writes nothing, children included.
            /// </summary>
            internal static void Write(Shape shape, Escher.Stream stream)
            {
                if (CanWrite(shape))
                {
                    bool isGroup = (shape.flags & ShapeFlags.Group) != 0;
                    if (isGroup)
                        stream.BeginRecord(Escher.RecordType.SpgrContainer, 0);
                    stream.BeginRecord(Escher.RecordType.SpContainer, 0);
                    if (isGroup)
                    {
                        // Spgr holds left, top, right and bottom multiplied by 12700 and rounded;
                        // for example, left 10 and width 5.5 give 127000 and 196850.
                        stream.BeginRecord(Escher.RecordType.Spgr, 1, 0);
                        double left = 0d;
                        double top = 0d;
                        double width = 0d;
                        double height = 0d;
                        // A child group takes its bounds from its own geometry, while a top-level
                        // group uses its anchor; a top-level group without an anchor writes four
                        // zeros.
                        if (shape.IsChild)
                        {
                            left = shape.GetLeft(false) * 12700d;
                            top = shape.GetTop(false) * 12700d;
                            width = shape.GetWidth() * 12700d;
                            height = shape.GetHeight() * 12700d;
                        }
                        else
                        {
                            Anchor anchor = shape.anchor;
                            if (anchor != null)
                            {
                                left = anchor.GetLeft() * 12700d;
                                top = anchor.GetTop() * 12700d;
                                width = anchor.GetWidth() * 12700d;
                                height = anchor.GetHeight() * 12700d;
                            }
                        }
                        stream.WriteInt32((int)Math.Round(left));
                        stream.WriteInt32((int)Math.Round(top));
                        stream.WriteInt32((int)Math.Round(left + width));
                        stream.WriteInt32((int)Math.Round(top + height));
                        stream.EndRecord();
                    }
                    // The Sp record's instance value carries the shape kind, mirroring Read, and
                    // its body is the shape id followed by the flags.
                    stream.BeginRecord(Escher.RecordType.Sp, 2, (byte)shape.shapeKind);
                    stream.WriteInt32(shape.shapeId);
                    stream.WriteUInt32((uint)shape.flags);
                    stream.EndRecord();
                    // Properties are normalized before serializing for every shape except the
                    // patriarch.
                    if (!shape.IsPatriarch())
                        shape.properties.Normalize(false);
                    OfficeArt.PropertyTable.Serializer.Write(shape.properties, stream);
                    // A shape's own anchor takes priority; only without one does the HaveAnchor
                    // flag cause a ChildAnchor record built from the shape geometry. With neither,
                    // no anchor record is written.
                    if (shape.anchor != null)
                        shape.anchor.Write(stream);
                    else if ((shape.flags & ShapeFlags.HaveAnchor) != 0)
                    {
                        stream.BeginRecord(Escher.RecordType.ChildAnchor, 0, 0);
                        double left = shape.GetLeft(false) * 12700d;
                        double top = shape.GetTop(false) * 12700d;
                        double width = shape.GetWidth() * 12700d;
                        double height = shape.GetHeight() * 12700d;
                        stream.WriteInt32((int)Math.Round(left));
                        stream.WriteInt32((int)Math.Round(top));
                        stream.WriteInt32((int)Math.Round(left + width));
                        stream.WriteInt32((int)Math.Round(top + height));
                        stream.EndRecord();
                    }
                    // Client data, the Obj record and the text body are written only for worksheet
                    // and dialog-sheet drawings.
                    switch (shape.GetDrawingKind())
                    {
                        case DrawingKind.Worksheet:
                        case DrawingKind.DialogSheet:
                            if (shape.clientData != null)
                                shape.clientData.Write(stream);
                            if (shape.objectData != null)
                            {
                                // BeginObject and EndObject wrap the object data and any OLE data
                                // into one Obj record.
                                stream.GetObjectWriter().BeginObject();
                                shape.objectData.Write(stream.GetObjectWriter());
                                if (shape.oleData != null)
                                    shape.oleData.Write(stream.GetObjectWriter(), true);
                                stream.GetObjectWriter().EndObject(Biff.RecordType.Obj);
                            }
                            if (shape.textBody != null)
                                TextFrameData.EscherSerializer.Write(shape.textBody, stream);
                            break;
                    }
                    // This closes the shape's SpContainer. For a group, the children follow inside
                    // the still-open SpgrContainer, each through this same method, and the second
                    // EndContainer closes it.
                    stream.EndContainer();
                    if (isGroup)
                    {
                        for (Shape child = shape.children.First(); child != null; child = child.NextSibling())
                            Write(child, stream);
                        stream.EndContainer();
                        return;
                    }
                }
                else
                    stream.GetObjectWriter().skippedShapes = true;
            }
        }

        // Reads and writes the DrawingML shape elements.
        internal partial class DrawingHandlers
        {
            /// <summary>
            /// locksText starts as true and is applied only if the shape has a text body once all
            /// attributes and elements have been read.
            /// </summary>
            internal static void ReadShape(Shape shape, DrawingReader reader)
            {
                ShapeReadState state = new ShapeReadState();
                state.reader = reader;
                state.shape = shape;
                state.locksText = true;
                state.reader.ReadAttributes(state.ReadAttribute);
                state.reader.ReadElements(state.ReadElement);
                if (state.shape.HasTextBody())
                    state.shape.textBody.SetLocksText(state.locksText);
            }

            internal static void WriteShape(Shape shape, SpreadsheetGear.Shapes.ShapeType type, XmlOutput writer, string prefix)
            {
                writer.StartElement(prefix, "");
                bool isControl = type == SpreadsheetGear.Shapes.ShapeType.FormControl;
                WriteShapeAttributes(shape, isControl, true, writer);
                // textlink is always written, with an empty value, and fLocksText is written only
                // for shapes that have a text body.
                writer.WriteAttribute("textlink", "");
                if (shape.HasTextBody())
                    writer.WriteAttribute("fLocksText", shape.textBody.LocksText());
                WriteNonVisualShapeProperties(shape, type, writer, prefix);
                WriteShapeProperties(shape, type, writer, prefix);
                if (shape.extraData != null)
                    shape.extraData.Write(writer, prefix);
                // Every non-control shape gets a txBody, and a form control gets one only when it
                // has text.
                if (!isControl || Shape.HasText(shape))
                    shape.GetTextBody().Write(writer, prefix, "txBody");
                writer.EndElement();
            }

            /// <summary>
            /// A top-level group gets null for its parent list, and a nested group gets its
            /// parent's child list. Only SpreadsheetDrawing-namespace children are read, and the
            /// object kind is set to Group once they are done.
            /// </summary>
            internal static void ReadGroupShape(Shape shape, DrawingReader reader)
            {
                GroupReadState state = new GroupReadState();
                state.reader = reader;
                state.shape = shape;
                state.reader.Context().Begin();
                Shape parent = state.shape.parent;
                ShapeList list;
                if (parent.IsPatriarch())
                    list = null;
                else
                    list = parent.GetChildList();
                state.shape.InitializeGroup(list);
                state.shape.flags |= ShapeFlags.Group;
                state.reader.ReadElements(Namespaces.SpreadsheetDrawing, state.ReadElement);
                state.shape.objectData.SetKind(ObjectData.ObjectKind.Group);
                state.reader.Context().End();
            }

            /// <summary>
            /// The child is flagged and given a child anchor, then added to the group's list before
            /// its element is read.
            /// </summary>
            private static void ReadChildShape(Shape shape, DrawingReader reader)
            {
                Sheet sheet = shape.GetSheet();
                Shapes owner = shape.owner;
                ShapeList list = shape.GetChildList();
                Shape child = new Shape(sheet, owner, shape, true);
                child.flags |= ShapeFlags.Child | ShapeFlags.HaveAnchor | ShapeFlags.HaveSpt;
                child.InitializeChildAnchor();
                list.Add(child);
                ReadShapeElement(child, reader);
            }

            /// <summary>
            /// The group's non-visual and group properties come first, then each child that
            /// ShouldWrite accepts, in sibling order.
            /// </summary>
            internal static void WriteGroupShape(Shape shape, SpreadsheetGear.Shapes.ShapeType type, XmlOutput writer, string prefix)
            {
                writer.StartElement(prefix, "");
                WriteNonVisualGroupProperties(shape, type, writer, prefix);
                WriteGroupProperties(shape, writer, prefix);
                for (Shape child = shape.children.First(); child != null; child = child.NextSibling())
                {
                    SpreadsheetGear.Shapes.ShapeType childType = Shape.GetShapeType(child);
                    if (Shape.ShouldWrite(child, childType))
                    {
                        bool isControl = childType == SpreadsheetGear.Shapes.ShapeType.FormControl;
                        // Form controls are wrapped in mc:AlternateContent with a Choice that
                        // requires a14, so that they are read only by consumers that support that
                        // namespace.
                        if (childType == SpreadsheetGear.Shapes.ShapeType.FormControl)
                        {
                            writer.StartElement("mc", "AlternateContent", Namespaces.MarkupCompatibility);
                            writer.StartElement("mc", "Choice", Namespaces.MarkupCompatibility);
                            writer.WriteAttribute("xmlns", "a14", null, Namespaces.Drawing2010);
                            writer.WriteAttribute("Requires", "a14");
                        }
                        WriteShapeElement(child, childType, writer, prefix);
                        if (isControl)
                        {
                            writer.EndElement();
                            // The Fallback branch is written empty, so consumers that reject the
                            // Choice get no content for the control.
                            writer.StartElement("mc", "Fallback");
                            writer.EndElement();
                            writer.EndElement();
                        }
                    }
                }
                writer.EndElement();
            }

            internal static void ReadPicture(Shape shape, DrawingReader reader)
            {
                // The same read pattern as ReadShape, with a picture state and no text-body step
                // afterwards.
                PictureReadState state = new PictureReadState();
                state.reader = reader;
                state.shape = shape;
                state.reader.ReadAttributes(state.ReadAttribute);
                state.reader.ReadElements(state.ReadElement);
            }

            /// <summary>
            /// A picture is written like a shape but never as a control and without any text body.
            /// </summary>
            internal static void WritePicture(Shape shape, SpreadsheetGear.Shapes.ShapeType type, XmlOutput writer, string prefix)
            {
                writer.StartElement(prefix, "");
                WriteShapeAttributes(shape, false, true, writer);
                WriteNonVisualPictureProperties(shape, type, writer, prefix);
                WriteShapeProperties(shape, type, writer, prefix);
                if (shape.extraData != null)
                    shape.extraData.Write(writer, prefix);
                writer.EndElement();
            }

            internal static void ReadFrame(Shape shape, DrawingReader reader)
            {
                FrameReadState state = new FrameReadState();
                state.reader = reader;
                state.shape = shape;
                // A frame's attributes are not read; only its child elements go to the state
                // object.
                state.reader.ReadChildElements(state.ReadElement);
            }
        }
    }
}
