/*
 * Keeps the shape tree of one drawing host, rooted at bxe. It creates, groups and adds picture
 * shapes, and hands out shape, object and record ids. It forwards comment and range queries to the
 * root's child list. It also reads and writes the tree as binary records or XML parts. New shapes
 * go through CreateShape, which calls AllocateIds and NextShapeId; these ask the owning
 * OfficeArtDrawing for drawing ids and shape-id clusters. A spatial grid in bxh is built lazily
 * and dropped when comment or form-control shapes change, and Suspend/Resume holds back that drop
 * during a batch.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class OfficeArtDrawing : IDrawingNode
{
    internal partial class Shape : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, IShapeRange, IShapeSource, IDrawingNode, ShapeClientData.IOwner, IShapeOwner
    {
        internal partial class ShapeCollection : SpreadsheetGear.Shapes.IShapes, System.Collections.IEnumerable, SpreadsheetGear.IComments
        {
            /// <summary>
            /// Puts the given shapes under a new group shape. The group sits where the last of them
            /// stood in the top-level list, and each shape is moved into the group's own child
            /// list. shapes must be non-empty, because its last element gives the insertion point.
            /// </summary>
            internal Shape Group(Shape[] shapes, double left, double top, double width, double height, bool resizeRows)
            {
                int count = shapes.Length;
                // On worksheets, a group whose first member is a legacy shape passes forceShapeId,
                // which sends AllocateIds down its shape-id branch whatever the group kind needs.
                bool forceShapeId = Kind == DrawingKind.Worksheet && count > 0 && shapes[0].IsLegacyShape();
                // applyOffset is false, so the group keeps exactly the left, top, width and height
                // passed in, with no default offset and no Normalize.
                Shape group = CreateShape(ShapeType.NotPrimitive, ShapeInfo.ShapeKind.Group, ShapeInfo.ShapeRole.Normal, ShapeInfo.ShapeStyle.Standard, left, top, width, height, resizeRows, false, forceShapeId);
                group.Flags |= ShapeFlags.Group;
                // The insert happens before the loop removes anything, while shapes[count - 1] is
                // still in Children to serve as the anchor. Once the members are removed, the
                // group keeps that slot.
                Children.InsertAfter(group, shapes[count - 1]);
                // Creates the group's child list, passing the top-level list the group now sits
                // in.
                ChildList groupChildren = group.EnsureChildren(Children);
                for (int i = 0; i < count; i++)
                {
                    Shape shape = shapes[i];
                    // Each shape leaves the top-level list before it is reparented and added to
                    // the group, so no shape is listed in two places.
                    Children.Remove(shape);
                    shape.SetParent(group);
                    groupChildren.Add(shape);
                }
                // Listeners get one Grouped notice for the new group, not one per moved shape.
                NotifyChanged(group, ShapeChange.Grouped);
                return group;
            }

            /// <summary>
            /// Builds a shape with ids, a two-cell anchor, an info record and an empty client
            /// record, but does not add it to any list. AddPicture appends the result to Children,
            /// and Group inserts it after its last member.
            /// </summary>
            private Shape CreateShape(ShapeType type, ShapeInfo.ShapeKind kind, ShapeInfo.ShapeRole role, ShapeInfo.ShapeStyle style, double left, double top, double width, double height, bool resizeRows, bool applyOffset, bool forceShapeId)
            {
                if (resizeRows)
                {
                    // Rows are extended to reach the shape's bottom edge before the anchor is
                    // built. For example, top 100 and height 50 ensures rows up to 150.
                    Host.EnsureRowsTo(top + height);
                }
                // The root must exist here. bxe is passed as the new shape's parent on the next
                // line, and AllocateIds reads bxe.ShapeId.
                EnsureChildren(true);
                Shape shape = new Shape(Workbook, this, bxe, true);
                shape.SpType = type;
                int shapeId, objectId, recordId;
                AllocateIds(kind, role, forceShapeId, out shapeId, out objectId, out recordId);
                shape.ShapeId = shapeId;
                shape.ObjectId = objectId;
                // Plain assignment replaces any earlier flags; Group ORs its Group flag in
                // afterwards.
                shape.Flags = ShapeFlags.HaveAnchor | ShapeFlags.HaveSpt;
                // The default offset for the kind is added only on worksheets. It is added to left
                // and top before the anchor is built, so the anchor records the shifted position.
                if (applyOffset && Kind == DrawingKind.Worksheet)
                {
                    float offsetX, offsetY;
                    OfficeArtDrawing.GetDefaultOffset(kind, out offsetX, out offsetY);
                    left += offsetX;
                    top += offsetY;
                }
                shape.Anchor = new CellAnchor(shape, AnchorKind.TwoCell, left, top, width, height);
                shape.Info = new ShapeInfo(shape, kind, recordId, style);
                if (role != ShapeInfo.ShapeRole.None)
                {
                    shape.Info.SetRole(role);
                }
                // Normalize runs whenever applyOffset is set, even on non-worksheet hosts where no
                // offset was added.
                if (applyOffset)
                {
                    shape.Anchor.Normalize();
                }
                // Every new shape starts with a client-data record holding a zero-length byte
                // array.
                shape.ClientRecord = new OfficeArtIO.RawRecord(0, OfficeArtIO.RecordType.ClientData, new byte[0], 0);
                return shape;
            }

            internal void InvalidateWorkbook()
            {
                Workbook.Invalidate();
            }

            internal void InvalidateAndRepaint()
            {
                // Workbook goes through Host on each access, so it is fetched once and used for
                // both calls.
                WorkbookModel workbook = Workbook;
                workbook.Invalidate();
                workbook.Repaint();
            }

            /// <summary>
            /// The comment helpers forward to the child list's comment index and treat a missing
            /// root or index as having no comments. Clear and Delete then do nothing, and Check
            /// leaves both flags as the caller passed them.
            /// </summary>
            internal void ClearComments(int firstRow, int firstColumn, int lastRow, int lastColumn)
            {
                ChildList.CommentIndex comments = Comments;
                if (comments != null)
                {
                    comments.Clear(firstRow, firstColumn, lastRow, lastColumn);
                }
            }

            internal void CheckComments(int firstRow, int firstColumn, int lastRow, int lastColumn, ref bool hasComments, ref bool hasOthers)
            {
                ChildList.CommentIndex comments = Comments;
                if (comments != null)
                {
                    comments.Check(firstRow, firstColumn, lastRow, lastColumn, ref hasComments, ref hasOthers);
                }
            }

            /// <summary>
            /// changes and found are left untouched when there is no comment index.
            /// </summary>
            internal void CollectComments(ref ChangeSet changes, ref Dictionary<CellKey, CommentData> found, bool all)
            {
                ChildList.CommentIndex comments = Comments;
                if (comments != null)
                {
                    comments.Collect(ref changes, ref found, all);
                }
            }

            internal void DeleteComments(int firstRow, int firstColumn, int lastRow, int lastColumn, bool shift)
            {
                ChildList.CommentIndex comments = Comments;
                if (comments != null)
                {
                    comments.Delete(firstRow, firstColumn, lastRow, lastColumn, shift);
                }
            }

            /// <summary>
            /// Returns false when there is no root or no comment index, without querying any range.
            /// </summary>
            internal bool HasComments(int firstRow, int firstColumn, int lastRow, int lastColumn)
            {
                ChildList.CommentIndex comments = Comments;
                return comments != null && comments.Contains(firstRow, firstColumn, lastRow, lastColumn);
            }

            /// <summary>
            /// Returns null both when no comment index exists and when Find reports none at row and
            /// column.
            /// </summary>
            internal SpreadsheetGear.IComment GetComment(int row, int column)
            {
                ChildList.CommentIndex comments = Comments;
                if (comments == null)
                {
                    return null;
                }
                return comments.Find(row, column);
            }

            /// <summary>
            /// Copies comments from source's index into this collection. The target root is created
            /// first because CopyTo receives bxe as the parent for the copies. If source has no
            /// comments, the target root is not created at all.
            /// </summary>
            internal void CopyComments(ShapeCollection source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool move)
            {
                ChildList.CommentIndex comments = source.Comments;
                if (comments != null)
                {
                    EnsureChildren(true);
                    comments.CopyTo(this, bxe, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn, move);
                }
            }

            /// <summary>
            /// Hits are appended to the caller's list; nothing is added when there is no root.
            /// </summary>
            internal void CollectShapes(int firstRow, int firstColumn, int lastRow, int lastColumn, ref List<HitInfo> hits)
            {
                ChildList children = Children;
                if (children != null)
                {
                    children.CollectShapes(firstRow, firstColumn, lastRow, lastColumn, ref hits);
                }
            }

            /// <summary>
            /// This overload records the state before and after the shift into the two change sets;
            /// the overload below shifts without recording.
            /// </summary>
            internal void ShiftShapes(ShiftOperation operation, ShiftContext context, bool insert, ref ChangeSet before, ref ChangeSet after)
            {
                ChildList children = Children;
                if (children != null)
                {
                    children.Shift(operation, context, insert, ref before, ref after);
                }
            }

            internal void ShiftShapes(ShiftOperation operation, ShiftContext context, bool insert)
            {
                ChildList children = Children;
                if (children != null)
                {
                    children.Shift(operation, context, insert);
                }
            }

            /// <summary>
            /// Resets bxj to its starting values. Count and the minima go to zero, the maxima to
            /// fixed limits, and LastRow/LastColumn to -1, below any valid index. NeedsRefresh is
            /// cleared, so RefreshIfNeeded stays idle until something sets it again. References are
            /// then collected back into changes from the children.
            /// </summary>
            internal void ResetBounds(ref ChangeSet changes)
            {
                bxj.MinRow = 0;
                bxj.Count = 0;
                bxj.MinColumn = 0;
                bxj.MaxRow = 1048576;
                bxj.MaxColumn = 16384;
                bxj.LastRow = -1;
                bxj.LastColumn = -1;
                bxj.NeedsRefresh = false;
                ChildList children = Children;
                if (children != null)
                {
                    children.CollectReferences(ref changes);
                }
            }

            /// <summary>
            /// The checks run in order PNG, JPEG, enhanced metafile. Anything else is converted to
            /// PNG by the image-metrics service, and the caller's array is replaced through ref. A
            /// failed conversion throws, so BlipType.Error never leaves this method. The final type
            /// is then registered with the service.
            /// </summary>
            private void DetectBlipType(ref byte[] data, out BlipType blipType)
            {
                blipType = BlipType.Error;
                if (IsPng(data))
                {
                    blipType = BlipType.Png;
                }
                else if (IsJpeg(data))
                {
                    blipType = BlipType.Jpeg;
                }
                else if (IsEnhancedMetafile(data))
                {
                    blipType = BlipType.WindowsEnhancedMetafile;
                }
                else
                {
                    data = Workbook.GetServices().GetImageMetrics().ConvertToPng(data);
                    if (data != null)
                    {
                        blipType = BlipType.Png;
                    }
                    else
                    {
                        throw new InvalidOperationException("Unable to convert the image to PNG format.");
                    }
                }
                Workbook.GetServices().GetImageMetrics().RegisterBlipType(blipType);
            }

            /// <summary>
            /// The length guard comes before indexing, so short or empty arrays return false
            /// instead of throwing. The first eight bytes are compared with fixed values.
            /// </summary>
            private static bool IsPng(byte[] data)
            {
                return data.Length >= 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71 && data[4] == 13 && data[5] == 10 && data[6] == 26 && data[7] == 10;
            }

            private static bool IsJpeg(byte[] data)
            {
                // Compares only the first three bytes, after the same length guard.
                return data.Length >= 3 && data[0] == 255 && data[1] == 216 && data[2] == 255;
            }

            private static bool IsEnhancedMetafile(byte[] data)
            {
                // Only four leading bytes are compared, so any data that starts with those values
                // is treated as a metafile.
                return data.Length >= 4 && data[0] == 1 && data[1] == 0 && data[2] == 0 && data[3] == 0;
            }

            /// <summary>
            /// Reads the whole file into an array sized from stream.Length and passes the file name
            /// on as the picture name. AddPicture below then reduces that name to its last path
            /// segment.
            /// </summary>
            internal Shape AddPicture(string fileName, double left, double top, double width, double height)
            {
                Stream stream = FileSystem.OpenRead(fileName);
                byte[] data;
                // The using block closes the stream even if Read throws.
                using (stream)
                {
                    int length = (int)stream.Length;
                    data = new byte[length];
                    stream.Read(data, 0, length);
                }
                return AddPicture(fileName, data, left, top, width, height);
            }

            /// <summary>
            /// Adds a picture shape in this order: create it with row resizing and the default
            /// offset, append it, set the colour and pattern info, detect or convert the image
            /// type, intern the blip, then set the per-host properties, the blip id, the name and
            /// the format defaults.
            /// </summary>
            internal Shape AddPicture(string name, byte[] data, double left, double top, double width, double height)
            {
                Shape shape = CreateShape(ShapeType.PictureFrame, ShapeInfo.ShapeKind.Picture, ShapeInfo.ShapeRole.Normal, ShapeInfo.ShapeStyle.Standard, left, top, width, height, true, true, false);
                // Children cannot be null here, because CreateShape already called EnsureChildren.
                Children.Add(shape);
                OfficeArtProperty.Table properties = shape.Properties;
                shape.Info.Set(ShapeInfo.Setting.ColorIndex, (ushort)65535);
                shape.Info.Set(ShapeInfo.Setting.PatternStyle, (ushort)1);
                BlipType blipType;
                // data may come back as a new PNG array, and the blip below is initialized from
                // that converted data.
                DetectBlipType(ref data, out blipType);
                // A fresh candidate blip is interned. Intern returns either the candidate or an
                // equal stored blip, and the reference is counted on whichever comes back, so
                // identical images share one stored blip.
                InternedItem<Blip, Blip.Key>.Store store = Drawing.BlipStore;
                Blip blip = store.CreateNew();
                blip.Initialize(Workbook, data, blipType);
                blip = store.Intern(blip);
                blip.AddReference();
                // Worksheets get the two boolean properties and keep the two-cell anchor. Charts
                // first clear every property, get one protection value and switch to an absolute
                // anchor. Other hosts get the worksheet properties with a one-cell anchor.
                switch (Kind)
                {
                    case DrawingKind.Worksheet:
                        properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.ProtectionBooleans, 8388608u));
                        properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.TextBooleans, 524296u));
                        break;
                    case DrawingKind.Chart:
                        properties.Clear();
                        properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.ProtectionBooleans, 25166208u));
                        shape.Anchor.SetKind(AnchorKind.Absolute);
                        break;
                    default:
                        properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.ProtectionBooleans, 8388608u));
                        properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.TextBooleans, 524296u));
                        shape.Anchor.SetKind(AnchorKind.OneCell);
                        break;
                }
                properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.BlipId, blip));
                // The name keeps only the text after the last '/', ':' or '\\'; for OpenXml the
                // text from the last '.' is also dropped. Example: "C:\\img\\logo.png" gives start
                // 7 and end 11, so OpenXml stores "logo" and other formats store "logo.png".
                if (name != null)
                {
                    int start = 0;
                    int end = name.Length;
                    for (int i = 0; i < name.Length; i++)
                    {
                        switch (name[i])
                        {
                            case '.':
                                if (Format == WorkbookFormat.OpenXml)
                                {
                                    end = i;
                                }
                                break;
                            case '/':
                            case ':':
                            case '\\':
                                start = i + 1;
                                break;
                        }
                    }
                    // start < end rejects empty names. It also rejects names whose last dot comes
                    // before the last separator: "a.b/c" under OpenXml gives end 1 and start 4, so
                    // no name is stored.
                    if (start < end)
                    {
                        byte[] nameBytes = ToUnicodeZ(name.Substring(start, end - start));
                        properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.BlipName, nameBytes));
                    }
                }
                // Only non-OpenXml output gets the blip flags and the fill and line defaults; the
                // line width passed in is ToFixed(1d).
                if (Format != WorkbookFormat.OpenXml)
                {
                    properties.Add(new OfficeArtProperty(OfficeArtProperty.PropertyId.BlipFlags, 2u));
                    properties.Fill().SetDefaults(ShapeType.PictureFrame);
                    properties.Line().SetDefaults(ShapeType.PictureFrame, (int)OfficeArtProperty.ToFixed(1d));
                }
                return shape;
            }

            /// <summary>
            /// Writes two bytes per char, low byte first. The final two bytes keep the array's zero
            /// default and end the string. "ab" becomes 97,0,98,0,0,0.
            /// </summary>
            internal static byte[] ToUnicodeZ(string text)
            {
                byte[] bytes = new byte[(text.Length + 1) * 2];
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    bytes[i * 2] = (byte)c;
                    bytes[i * 2 + 1] = (byte)(c >> 8);
                }
                return bytes;
            }

            internal ShapeHost Host
            {
                get { return bxi; }
            }

            internal WorksheetModel Worksheet
            {
                // Null when the host is not a WorksheetModel.
                get { return Host as WorksheetModel; }
            }

            internal DrawingKind Kind
            {
                // Read from Host on every access; Format and Workbook below do the same.
                get { return Host.GetDrawingKind(); }
            }

            internal int CommentCount
            {
                get
                {
                    ChildList.CommentIndex comments = Comments;
                    if (comments == null)
                    {
                        return 0;
                    }
                    return comments.Count();
                }
            }

            /// <summary>
            /// Null when there is no root; otherwise whatever the child list reports.
            /// </summary>
            internal ChildList.CommentIndex Comments
            {
                get
                {
                    ChildList children = Children;
                    if (children == null)
                    {
                        return null;
                    }
                    return children.GetComments();
                }
            }

            internal int DrawingId
            {
                // Zero until EnsureDrawingId or ReadRecords sets bxa.
                get { return bxa; }
            }

            internal OfficeArtDrawing Drawing
            {
                get
                {
                    // The drawing is fetched from the host once and cached in bxf. Passing true to
                    // GetDrawing is what every later access depends on.
                    if (bxf == null)
                    {
                        bxf = Host.GetDrawing(true);
                    }
                    return bxf;
                }
            }

            internal WorkbookFormat Format
            {
                get { return Host.GetFormat(); }
            }

            internal Shape Root
            {
                get { return bxe; }
                set { bxe = value; }
            }

            internal ChildList Children
            {
                get
                {
                    // Without a root there is no child list, and every caller of Children checks
                    // for that null.
                    if (bxe == null)
                    {
                        return null;
                    }
                    return bxe.GetChildren();
                }
            }

            internal int ShapeCount
            {
                get
                {
                    // The host is loaded before counting, so the count covers loaded content.
                    // ShapeCount uses Count and TotalShapeCount uses TotalCount.
                    Host.EnsureLoaded(false);
                    ChildList children = Children;
                    if (children == null)
                    {
                        return 0;
                    }
                    return children.Count();
                }
            }

            private int TotalShapeCount
            {
                get
                {
                    Host.EnsureLoaded(false);
                    ChildList children = Children;
                    if (children == null)
                    {
                        return 0;
                    }
                    return children.TotalCount();
                }
            }

            internal WorkbookModel Workbook
            {
                get { return Host.GetWorkbook(); }
            }

            /// <summary>
            /// Only the host is stored; the root, the ids and the drawing are created on demand.
            /// </summary>
            internal ShapeCollection(ShapeHost host)
            {
                bxi = host;
            }

            /// <summary>
            /// Clones source's root only when its bxg, the value AddShapeCount adjusts, is
            /// non-zero. The clone is owned by this collection with no parent. The id counters are
            /// not copied.
            /// </summary>
            internal void CopyFrom(ShapeCollection source)
            {
                if (source.bxg != 0)
                {
                    bxe = source.bxe.Clone(Workbook, this, (Shape)null);
                }
            }

            /// <summary>
            /// Releases the tree and drops both the root and the grid index. Calling it again skips
            /// the tree release.
            /// </summary>
            internal void Release(bool disposing)
            {
                if (bxe != null)
                {
                    bxe.Release(disposing);
                    bxe = null;
                }
                bxh = null;
            }

            /// <summary>
            /// bxe is used without a null check, so a root must exist whenever NeedsRefresh is set.
            /// </summary>
            internal void RefreshIfNeeded()
            {
                if (bxj.NeedsRefresh)
                {
                    bxe.Refresh();
                    bxj.NeedsRefresh = false;
                }
            }

            /// <summary>
            /// When bxb is zero, bxa is cleared as well, so NextShapeId asks Drawing for a new
            /// drawing id and gives the root the first id of a fresh cluster. The tree is then
            /// renumbered and validated.
            /// </summary>
            internal void Renumber()
            {
                if (bxe != null)
                {
                    if (bxb == 0)
                    {
                        bxa = 0;
                        bxe.ShapeId = NextShapeId();
                    }
                    bxe.Renumber();
                    if (bxe != null)
                    {
                        bxe.Validate();
                    }
                }
            }

            /// <summary>
            /// The three lookups search the whole tree from the root and return null when there is
            /// no root.
            /// </summary>
            internal Shape FindByObjectId(int objectId)
            {
                if (bxe != null)
                {
                    return bxe.FindByObjectId(objectId);
                }
                return null;
            }

            internal Shape FindByShapeId(int shapeId)
            {
                if (bxe != null)
                {
                    return bxe.FindByShapeId(shapeId);
                }
                return null;
            }

            internal Shape FindByName(string name)
            {
                if (bxe != null)
                {
                    return bxe.FindByName(name);
                }
                return null;
            }

            internal void UpdateReferences(Recalculation.ReferenceUpdater updater)
            {
                if (bxe != null)
                {
                    bxe.UpdateReferences(updater);
                }
            }

            internal void Invalidate()
            {
                if (bxe != null)
                {
                    bxe.Invalidate();
                }
            }

            /// <summary>
            /// Does nothing when there is no root; otherwise the root's ForEachShape decides which
            /// shapes the action sees.
            /// </summary>
            internal void ForEach(Action<Shape> action)
            {
                if (bxe != null)
                {
                    bxe.ForEachShape(action);
                }
            }

            internal bool HasIndex
            {
                get { return bxh != null; }
            }

            /// <summary>
            /// Only comment and form-control kinds discard the grid. The return value says whether
            /// it was discarded.
            /// </summary>
            internal bool ResetIndexIfNeeded(ShapeInfo.ShapeKind kind)
            {
                if (kind == ShapeInfo.ShapeKind.Comment || kind == ShapeInfo.ShapeKind.FormControl)
                {
                    bxh = null;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Does nothing while suspended. With nested Suspend calls, each inner Resume still
            /// sees IsSuspended after its decrement, so only the outermost Resume actually resets.
            /// </summary>
            internal void ResetIndexForShapes(IShapeRange shapes)
            {
                if (IsSuspended)
                {
                    return;
                }
                for (int i = 0; i < shapes.Count; i++)
                {
                    shapes[i].ForEachShape(new Action<Shape>(this.ResetIndex));
                }
            }

            /// <summary>
            /// With onlyIfNeeded true, the grid is built only when bxj.Count is positive; with
            /// false it is always ensured.
            /// </summary>
            internal void UpdateIndex(bool onlyIfNeeded)
            {
                if (!onlyIfNeeded || bxj.Count > 0)
                {
                    EnsureIndex();
                }
            }

            /// <summary>
            /// Built once and reused until ResetIndexIfNeeded or Release sets bxh back to null.
            /// </summary>
            internal SpatialLookup.Grid EnsureIndex()
            {
                if (!HasIndex)
                {
                    bxh = new SpatialLookup.Grid(this);
                    bxh.Build();
                }
                return bxh;
            }

            private bool IsSuspended
            {
                get { return bxk > 0; }
            }

            /// <summary>
            /// A counter, so Suspend calls nest and each needs a matching Resume.
            /// </summary>
            internal void Suspend()
            {
                bxk++;
            }

            /// <summary>
            /// A Resume without a matching Suspend does nothing. A null changed only decrements.
            /// Otherwise the grid is reset and rebuilt, even by an inner Resume that could not
            /// reset it.
            /// </summary>
            internal void Resume(IShapeRange changed)
            {
                if (IsSuspended)
                {
                    bxk--;
                    if (changed != null)
                    {
                        ResetIndexForShapes(changed);
                        UpdateIndex(false);
                    }
                }
            }

            internal bool HasShapes()
            {
                return bxe != null && bxe.HasShapes();
            }

            internal void NotifyChanged(IShapeRange shapes, ShapeChange change)
            {
                Host.OnShapesChanged(shapes, change);
            }

            internal void OnCellsShifted(int firstRow, int firstColumn, int lastRow, int lastColumn, bool insert, bool rows, bool moveShapes)
            {
                if (bxe != null)
                {
                    bxe.OnCellsShifted(firstRow, firstColumn, lastRow, lastColumn, insert, rows, moveShapes);
                }
            }

            internal void UpdateVisibility(bool rows, bool columns)
            {
                if (bxe != null)
                {
                    bxe.UpdateVisibility(rows, columns);
                }
            }

            /// <summary>
            /// Ids come in clusters of 1024 from Drawing. With bxb at zero, a new cluster is taken
            /// straight away. Otherwise bxb is incremented, and reaching a multiple of 1024 means
            /// the cluster is used up: 2047 becomes 2048, which triggers AllocateShapeCluster(2048,
            /// bxa). Each result is reported back through SetLastShapeId.
            /// </summary>
            internal int NextShapeId()
            {
                EnsureDrawingId();
                bool newCluster = bxb == 0;
                if (!newCluster)
                {
                    bxb++;
                    newCluster = (bxb & 1023) == 0;
                }
                if (newCluster)
                {
                    bxb = Drawing.AllocateShapeCluster(bxb, bxa);
                }
                Drawing.SetLastShapeId(bxb, bxa);
                return bxb;
            }

            /// <summary>
            /// Every id starts at zero. Object ids are kept apart from shape ids when bxb is past
            /// the root's id and bxd is at least 32; bxd is first raised to bxb so object ids
            /// continue above the shape ids. bxe is dereferenced, so the root must exist, as
            /// CreateShape ensures.
            /// </summary>
            internal void AllocateIds(ShapeInfo.ShapeKind kind, ShapeInfo.ShapeRole role, bool forceShapeId, out int shapeId, out int objectId, out int recordId)
            {
                shapeId = objectId = recordId = 0;
                bool separateObjectIds = bxb > bxe.ShapeId && bxd >= 32;
                if (separateObjectIds)
                {
                    EnsureObjectIdAtLeast(bxb);
                }
                if (forceShapeId || OfficeArtDrawing.RequiresShapeId(kind, Format))
                {
                    // Only roles None and Embedded receive ids on this branch; any other role
                    // returns with all three still zero. The object id equals the shape id unless
                    // the ids are kept apart.
                    if (role == ShapeInfo.ShapeRole.None || role == ShapeInfo.ShapeRole.Embedded)
                    {
                        shapeId = NextShapeId();
                        objectId = separateObjectIds ? NextObjectId() : shapeId;
                        recordId = NextRecordId();
                        return;
                    }
                }
                else
                {
                    // Kinds that need no shape id get only an object id. A picture calls
                    // NextObjectId twice and keeps the second value.
                    objectId = NextObjectId();
                    if (kind == ShapeInfo.ShapeKind.Picture)
                    {
                        objectId = NextObjectId();
                    }
                }
            }

            /// <summary>
            /// Only raises bxb and never lowers it: with bxb at 10, passing 7 leaves 10. The record
            /// and object variants below follow the same rule.
            /// </summary>
            internal void EnsureShapeIdAtLeast(int shapeId)
            {
                if (shapeId > bxb)
                {
                    bxb = shapeId;
                }
            }

            /// <summary>
            /// Increments before returning, so the first call after zero returns 1. The check
            /// throws at int.MaxValue instead of wrapping to a negative id.
            /// </summary>
            internal int NextRecordId()
            {
                if (bxc == int.MaxValue)
                {
                    throw new InvalidOperationException("Too many objects on worksheet.");
                }
                bxc++;
                return bxc;
            }

            internal void EnsureRecordIdAtLeast(int recordId)
            {
                if (recordId > bxc)
                {
                    bxc = recordId;
                }
            }

            internal int NextObjectId()
            {
                if (bxd == int.MaxValue)
                {
                    throw new InvalidOperationException("Too many objects on worksheet.");
                }
                bxd++;
                return bxd;
            }

            internal void EnsureObjectIdAtLeast(int objectId)
            {
                if (objectId > bxd)
                {
                    bxd = objectId;
                }
            }

            /// <summary>
            /// Going from zero shapes to some registers the drawing with Drawing. Returning to zero
            /// drops the root, removes the drawing by bxa and resets the object counter. Example: 0
            /// plus 3 calls AddDrawing; 3 minus 3 calls RemoveDrawing. Drawing's total is adjusted
            /// by delta in every case.
            /// </summary>
            internal void AddShapeCount(int delta)
            {
                OfficeArtDrawing drawing = Drawing;
                EnsureDrawingId();
                if (bxg == 0)
                {
                    drawing.AddDrawing();
                }
                bxg += delta;
                if (bxg == 0)
                {
                    bxe = null;
                    drawing.RemoveDrawing(bxa);
                    bxd = 0;
                }
                drawing.AddShapes(delta);
            }

            /// <summary>
            /// Drawing reserves count ids and returns the last one. On first use, the root is
            /// created without an id and then given that last id, which also becomes bxb. Otherwise
            /// bxb moves to lastId.
            /// </summary>
            internal void ReserveShapeIds(int count)
            {
                EnsureDrawingId();
                int lastId = Drawing.ReserveShapeIds(bxa, count);
                if (bxb == 0)
                {
                    bxb = lastId;
                    EnsureRoot(false).ShapeId = lastId;
                    Drawing.SetLastShapeId(bxb, bxa);
                    return;
                }
                EnsureShapeIdAtLeast(bxb = lastId);
            }

            /// <summary>
            /// Same as ReserveShapeIds, but a whole cluster is taken. The return is the cluster
            /// number lastId &gt;&gt; 10; for example, 3072 gives 3.
            /// </summary>
            internal int ReserveShapeCluster()
            {
                EnsureDrawingId();
                int lastId = Drawing.AllocateShapeCluster(bxb, bxa);
                if (bxb == 0)
                {
                    bxb = lastId;
                    EnsureRoot(false).ShapeId = lastId;
                    Drawing.SetLastShapeId(bxb, bxa);
                }
                else
                {
                    EnsureShapeIdAtLeast(bxb = lastId);
                }
                return lastId >> 10;
            }

            private void EnsureDrawingId()
            {
                if (bxa == 0)
                {
                    bxa = Drawing.NewDrawingId();
                }
            }

            /// <summary>
            /// Creates the root lazily as a group with the patriarch flag. With no ids used yet, it
            /// takes the first id of a new cluster; otherwise it takes the start of the current
            /// cluster, so bxb 2050 gives 2048. assignShapeId false leaves the id at zero for
            /// callers that set it later. The root always takes an object id.
            /// </summary>
            internal Shape EnsureRoot(bool assignShapeId = true)
            {
                if (bxe == null)
                {
                    bxe = new Shape(Workbook, this, null, true);
                    bxe.SpType = ShapeType.Root;
                    bxe.Flags = ShapeFlags.Group | ShapeFlags.Patriarch;
                    if (assignShapeId)
                    {
                        if (bxb == 0)
                        {
                            bxe.ShapeId = NextShapeId();
                        }
                        else
                        {
                            bxe.ShapeId = bxb / 1024 * 1024;
                        }
                    }
                    bxe.ObjectId = NextObjectId();
                }
                return bxe;
            }

            internal ChildList EnsureChildren(bool assignShapeId = true)
            {
                return EnsureRoot(assignShapeId).EnsureChildren((ChildList)null);
            }

            /// <summary>
            /// Returns whether the record was read. With no current shape, or a placeholder, it
            /// returns false and leaves the record for the caller.
            /// </summary>
            internal bool ReadTextObject(BiffReader reader)
            {
                Shape shape = reader.GetDrawingStream().CurrentShape;
                if (shape != null && !shape.IsPlaceholder())
                {
                    shape.GetTextObject().Read(reader);
                    return true;
                }
                return false;
            }

            internal void ReadObjects(BiffReader reader)
            {
                if (Children != null)
                {
                    Children.ReadObjects(reader);
                }
            }

            /// <summary>
            /// Worksheets read from the worksheet drawing stream and other hosts from the plain
            /// drawing stream. Only the first info record for a shape is applied and registered
            /// with its container. Any other record is skipped to its end so the reader stays in
            /// step.
            /// </summary>
            internal void ReadShapeInfo(BiffReader reader)
            {
                OfficeArtIO.RecordStream stream;
                if (Kind == DrawingKind.Worksheet)
                {
                    stream = reader.GetWorksheetDrawingStream();
                }
                else
                {
                    stream = reader.GetDrawingStream();
                }
                Shape shape = stream.CurrentShape;
                if (shape != null && shape.Info == null)
                {
                    shape.Info = new ShapeInfo(reader, shape);
                    ShapeInfo.ShapeKind kind = shape.Info.GetKind();
                    shape.SetKind(kind, true);
                    shape.GetContainer().Register(shape, 1);
                    return;
                }
                reader.Skip(reader.GetRemainingLength());
            }

            /// <summary>
            /// Picks the stream the same way as ReadShapeInfo. With no current shape, nothing is
            /// read.
            /// </summary>
            internal void ReadClientData(BiffReader reader)
            {
                OfficeArtIO.RecordStream stream;
                if (Kind == DrawingKind.Worksheet)
                {
                    stream = reader.GetWorksheetDrawingStream();
                }
                else
                {
                    stream = reader.GetDrawingStream();
                }
                Shape shape = stream.CurrentShape;
                if (shape != null)
                {
                    shape.GetClientData().Read(reader);
                }
            }

            /// <summary>
            /// Shapes with no info leave the grid index in place.
            /// </summary>
            private void ResetIndex(Shape shape)
            {
                ShapeInfo info = shape.GetInfo();
                if (info != null)
                {
                    ResetIndexIfNeeded(info.GetKind());
                }
            }

            internal class Records
            {
                /// <summary>
                /// Walks the records in order. It keeps the pending shape, the current shape, the
                /// parent and the group frames on the stream, and after each record leaves every
                /// container that ends at that point.
                /// </summary>
                internal static void ReadRecords(ShapeCollection shapes, OfficeArtIO.RecordStream stream)
                {
                    while (stream.MoveNext())
                    {
                        stream.ReadHeader();
                        OfficeArtIO.RecordType type = stream.GetRecordType();
                        switch (type)
                        {
                            case OfficeArtIO.RecordType.DrawingContainer:
                                stream.EnterContainer();
                                stream.BeginDrawing();
                                break;
                            case OfficeArtIO.RecordType.Drawing:
                                // The instance becomes bxa. One int is passed over; WriteRecords
                                // writes bxg there. The next int becomes bxb.
                                shapes.bxa = stream.GetInstance();
                                stream.ReadInt32();
                                shapes.bxb = stream.ReadInt32();
                                break;
                            // Each group container makes a new shape that is both pending and the
                            // parent, and pushes a group frame. The first group becomes the root,
                            // with an object id and its list as the current one. Later groups join
                            // the current list, and their own lists become current.
                            case OfficeArtIO.RecordType.GroupContainer:
                                {
                                    stream.EnterContainer();
                                    stream.PendingShape = new Shape(shapes.Workbook, shapes, stream.ParentShape, true);
                                    stream.ParentShape = stream.PendingShape;
                                    stream.Group = new OfficeArtIO.GroupFrame(stream.Group);
                                    if (shapes.bxe == null)
                                    {
                                        shapes.bxe = stream.PendingShape;
                                        shapes.bxe.ObjectId = shapes.NextObjectId();
                                        stream.SetChildren(stream.PendingShape.EnsureChildren((ChildList)null));
                                        break;
                                    }
                                    ChildList children = stream.PendingShape.EnsureChildren(stream.GetChildren());
                                    stream.GetChildren().Add(stream.PendingShape);
                                    stream.SetChildren(children);
                                    break;
                                }
                            case OfficeArtIO.RecordType.ShapeContainer:
                                // A shape container takes a pending group shape if there is one,
                                // so the group's own records attach to it. Otherwise a plain shape
                                // is created and appended to the current list.
                                stream.CurrentShape = stream.PendingShape;
                                stream.PendingShape = null;
                                if (stream.CurrentShape == null)
                                {
                                    stream.GetChildren().Add(stream.CurrentShape = new Shape(shapes.Workbook, shapes, stream.ParentShape, true));
                                }
                                stream.EnterContainer();
                                break;
                            case OfficeArtIO.RecordType.GroupShape:
                                stream.Group.ReadGroupBounds(stream);
                                break;
                            case OfficeArtIO.RecordType.Shape:
                                Shape.RecordIO.ReadShapeRecord(stream.CurrentShape, stream);
                                break;
                            case OfficeArtIO.RecordType.PropertyTable:
                            case OfficeArtIO.RecordType.SecondaryPropertyTable:
                            case OfficeArtIO.RecordType.TertiaryPropertyTable:
                                OfficeArtProperty.Table.RecordReader.Read(stream.CurrentShape.Properties, stream, stream.CurrentShape, false);
                                break;
                            case OfficeArtIO.RecordType.ChildAnchor:
                            case OfficeArtIO.RecordType.LegacyChildAnchor:
                                {
                                    OfficeArtIO.GroupFrame frame = stream.Group;
                                    // For a shape where IsChild is true, the anchor is read
                                    // against the parent of the current group frame.
                                    if (stream.CurrentShape.IsChild())
                                    {
                                        frame = frame.GetParent();
                                    }
                                    frame.ReadChildAnchor(stream, stream.CurrentShape);
                                    break;
                                }
                            case OfficeArtIO.RecordType.ClientAnchor:
                                stream.CurrentShape.Anchor = new CellAnchor(stream, stream.CurrentShape);
                                break;
                            case OfficeArtIO.RecordType.ClientData:
                                stream.CurrentShape.ClientRecord = new OfficeArtIO.RawRecord(stream);
                                break;
                            // Reads the textbox client data. Non-placeholder comments are
                            // registered with the stream and attached to their shape.
                            case OfficeArtIO.RecordType.ClientTextbox:
                                {
                                    ShapeClientData data = stream.CurrentShape.GetClientData();
                                    ShapeClientData.RecordReader.Read(data, stream);
                                    if (data is CommentData && !stream.CurrentShape.IsPlaceholder())
                                    {
                                        stream.AddCommentShape(stream.CurrentShape);
                                        stream.CurrentShape.AttachComment();
                                    }
                                    break;
                                }
                            // Unrecognized records are read whole and kept with KeepRecord, not
                            // dropped.
                            default:
                                stream.KeepRecord(stream.ReadRecord());
                                break;
                        }
                        while (stream.IsContainerEnd())
                        {
                            stream.ExitContainer();
                        }
                    }
                }

                /// <summary>
                /// Writes in this order: the drawing container, a drawing record with bxa as
                /// instance followed by bxg and bxb, then the shape tree, then a flush or continue.
                /// The container is closed before any comment records, which go straight to the
                /// output.
                /// </summary>
                internal static void WriteRecords(ShapeCollection shapes, OfficeArtIO.RecordStream stream)
                {
                    stream.BeginContainer(OfficeArtIO.RecordType.DrawingContainer, 0);
                    stream.BeginRecord(OfficeArtIO.RecordType.Drawing, 0, shapes.bxa);
                    stream.WriteInt32(shapes.bxg);
                    stream.WriteInt32(shapes.bxb);
                    stream.EndRecord();
                    Shape.RecordIO.Write(shapes.bxe, stream);
                    // With nothing pending, the output is flushed through a cast to BiffWriter, so
                    // the output must be one; otherwise Continue is called on it.
                    if (stream.GetOutput().GetPendingLength() == 0)
                    {
                        ((BiffWriter)stream.GetOutput()).FlushDrawing();
                    }
                    else
                    {
                        stream.GetOutput().Continue();
                    }
                    stream.EndContainer();
                    if (shapes.CommentCount != 0)
                    {
                        shapes.Comments.Write(stream.GetOutput());
                    }
                }
            }

            internal partial class XmlParts
            {
                /// <summary>
                /// Turns drawing mode on and reads the root element "wsDr" in either namespace,
                /// passing each child to state.ReadElement.
                /// </summary>
                internal static void ReadWorksheetDrawing(ShapeCollection shapes, XmlPartReader reader)
                {
                    WorksheetDrawingReadState state = new WorksheetDrawingReadState();
                    state.Reader = reader;
                    state.Shapes = shapes;
                    state.Reader.GetOptions().SetDrawingMode(true);
                    state.Reader.ReadRoot("wsDr", new string[] { XmlNamespaces.SpreadsheetDrawing, XmlNamespaces.SpreadsheetDrawingStrict }, new XmlElementHandler(state.ReadElement));
                }

                /// <summary>
                /// Writes only the shape tree; WriteWorksheetDrawing below also passes the
                /// collection.
                /// </summary>
                internal static void WriteShapeTree(ShapeCollection shapes, XmlPartWriter writer)
                {
                    Shape.XmlIO.WriteShapeTree(shapes.bxe, writer);
                }

                /// <summary>
                /// Maps the three anchor element names to their kinds. Any other element is skipped
                /// and yields null.
                /// </summary>
                internal static Shape ReadAnchor(ShapeCollection shapes, XmlPartReader reader)
                {
                    switch (reader.GetLocalName())
                    {
                        case "absoluteAnchor":
                            return ReadAnchor(shapes, reader, AnchorKind.Absolute);
                        case "oneCellAnchor":
                            return ReadAnchor(shapes, reader, AnchorKind.OneCell);
                        case "twoCellAnchor":
                            return ReadAnchor(shapes, reader, AnchorKind.TwoCell);
                        default:
                            reader.Skip();
                            return null;
                    }
                }

                /// <summary>
                /// The shape is created under bxe and appended before its XML is read.
                /// EnsureChildren(false) leaves the root without a shape id here. Position comes
                /// from a first scan, content from a second pass, and Complete runs only after
                /// both.
                /// </summary>
                internal static Shape ReadAnchor(ShapeCollection shapes, XmlPartReader reader, AnchorKind kind)
                {
                    AnchorReadState state = new AnchorReadState();
                    state.Reader = reader;
                    ChildList children = shapes.EnsureChildren(false);
                    state.Target = new Shape(shapes.Workbook, shapes, shapes.bxe, true);
                    state.Anchor = new CellAnchor(state.Target);
                    state.Target.Anchor = state.Anchor;
                    state.Target.Flags |= ShapeFlags.HaveAnchor | ShapeFlags.HaveSpt;
                    state.Anchor.SetKind(kind);
                    children.Add(state.Target);
                    state.Reader.ScanChildren(new XmlElementHandler(state.ReadPosition));
                    state.Reader.ReadChildren(XmlNamespaces.SpreadsheetDrawingContent, new XmlElementHandler(state.ReadContent));
                    state.Anchor.Complete();
                    return state.Target;
                }

                /// <summary>
                /// Unlike the drawing readers, this turns drawing mode off before reading the
                /// main-namespace children.
                /// </summary>
                internal static void ReadGraphicContent(XmlPartReader reader)
                {
                    GraphicContentReadState state = new GraphicContentReadState();
                    state.Reader = reader;
                    state.Reader.GetOptions().SetDrawingMode(false);
                    state.Reader.ReadChildren(XmlNamespaces.DrawingMain, new XmlElementHandler(state.ReadElement));
                }

                internal static void WriteWorksheetDrawing(ShapeCollection shapes, XmlPartWriter writer)
                {
                    Shape.XmlIO.WriteDrawing(shapes, shapes.bxe, writer);
                }

                /// <summary>
                /// The first scan looks for the target shape and its content. If either is missing,
                /// the whole element is skipped; a placeholder target is passed over with
                /// SkipElement. Otherwise the target becomes a graphic frame, is read, gets the
                /// scanned name if one was found, and is attached.
                /// </summary>
                internal static void ReadGraphicFrame(XmlPartReader reader)
                {
                    GraphicFrameReadState state = new GraphicFrameReadState();
                    state.Reader = reader;
                    state.Content = null;
                    state.Name = null;
                    state.Target = null;
                    state.Reader.ScanChildren(new XmlElementHandler(state.FindTarget));
                    if (state.Target == null || state.Content == null)
                    {
                        state.Reader.Skip();
                        return;
                    }
                    if (state.Target.IsPlaceholder())
                    {
                        state.Reader.SkipElement();
                        return;
                    }
                    state.Target.SetGraphicFrame(true);
                    state.Target.SpType = ShapeType.GraphicFrame;
                    state.Reader.ReadChildren(new XmlElementHandler(state.ReadElement));
                    Shape.XmlIO.ReadGraphicFrame(state.Target, state.Content, state.Reader);
                    if (state.Name != null)
                    {
                        state.Target.Properties.Set(OfficeArtProperty.PropertyId.ShapeName, state.Name);
                    }
                    ShapeCollection.AttachGraphicFrame(state.Target);
                }

                /// <summary>
                /// Same pattern as ReadWorksheetDrawing, with root "userShapes" in the chart
                /// namespaces.
                /// </summary>
                internal static void ReadUserShapes(ShapeCollection shapes, XmlPartReader reader)
                {
                    UserShapesReadState state = new UserShapesReadState();
                    state.Reader = reader;
                    state.Shapes = shapes;
                    state.Reader.GetOptions().SetDrawingMode(true);
                    state.Reader.ReadRoot("userShapes", new string[] { XmlNamespaces.Chart, XmlNamespaces.ChartDrawing }, new XmlElementHandler(state.ReadElement));
                }

                /// <summary>
                /// absSizeAnchor is read as a one-cell anchor and relSizeAnchor as a two-cell
                /// anchor; other elements are skipped.
                /// </summary>
                private static void ReadUserShapeAnchor(ShapeCollection shapes, XmlPartReader reader)
                {
                    switch (reader.GetLocalName())
                    {
                        case "absSizeAnchor":
                            ReadUserShapeAnchor(shapes, reader, AnchorKind.OneCell);
                            return;
                        case "relSizeAnchor":
                            ReadUserShapeAnchor(shapes, reader, AnchorKind.TwoCell);
                            return;
                        default:
                            reader.Skip();
                            return;
                    }
                }

                /// <summary>
                /// Builds the shape the same way as ReadAnchor, but reads its chart-drawing
                /// children in a single pass and returns nothing.
                /// </summary>
                private static void ReadUserShapeAnchor(ShapeCollection shapes, XmlPartReader reader, AnchorKind kind)
                {
                    UserShapeAnchorReadState state = new UserShapeAnchorReadState();
                    state.Reader = reader;
                    ChildList children = shapes.EnsureChildren(false);
                    state.Target = new Shape(shapes.Workbook, shapes, shapes.bxe, true);
                    state.Anchor = new CellAnchor(state.Target);
                    state.Target.Anchor = state.Anchor;
                    state.Target.Flags |= ShapeFlags.HaveAnchor | ShapeFlags.HaveSpt;
                    state.Anchor.SetKind(kind);
                    children.Add(state.Target);
                    state.Reader.ReadChildElements(XmlNamespaces.ChartDrawing, new XmlElementHandler(state.ReadElement));
                    state.Anchor.Complete();
                }

                /// <summary>
                /// Chart user shapes are written with the same tree writer as WriteShapeTree.
                /// </summary>
                internal static void WriteUserShapes(ShapeCollection shapes, XmlPartWriter writer)
                {
                    Shape.XmlIO.WriteShapeTree(shapes.bxe, writer);
                }

                private sealed partial class WorksheetDrawingReadState
                {
                    /// <summary>
                    /// Filled by ReadWorksheetDrawing before the root is read, so ReadElement can
                    /// reach the reader and the target collection.
                    /// </summary>
                    public XmlPartReader Reader;
                    public ShapeCollection Shapes;
                }
            }
        }
    }
}
