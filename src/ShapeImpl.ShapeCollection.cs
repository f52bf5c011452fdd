/*
 * Keeps the drawing layer of one owner (a worksheet or a chart): a single root group shape whose
 * child collection holds every shape, comment and control. Callers ask GetOwner for the workbook,
 * format and owning ShapeFactory, and most members simply return or do nothing while no root shape
 * exists. Shape ids come in blocks of 1024 from the owning ShapeFactory, while object and shape
 * numbers are plain counters kept here. Pictures are built from file bytes whose format is
 * detected, converted when needed and shared through the sheet's blip store. The nested codecs
 * rebuild the root and its children from binary drawing records or OpenXml drawing, control and
 * chart user-shape parts, and write them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class ShapeFactory
{
  internal partial class ShapeImpl
  {
    internal partial class ShapeCollection : SpreadsheetGear.Shapes.IShapes, IEnumerable, SpreadsheetGear.IComments
    {
      /// <summary>
      /// Collects movers for the rectangle row1..row2 by column1..column2 through the child
      /// collection's CollectNoteMovers; with no root shape the list is left untouched.
      /// </summary>
      internal void CollectGroupMovers(int row1, int column1, int row2, int column2, ref List<ShapeImpl.ShapeGroupMover> movers)
      {
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return;
        children.CollectNoteMovers(row1, column1, row2, column2, ref movers);
      }

      /// <summary>
      /// Passes the range change to every child through CollectBounds, which also reports the old
      /// and new bounds in the two ref rectangles; with no root shape the rectangles are left
      /// unchanged.
      /// </summary>
      internal void ApplyRangeChange(ShapeBoundsSink range, RenderDevice change, bool flag, ref GridRect oldBounds, ref GridRect newBounds)
      {
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return;
        children.CollectBounds(range, change, flag, ref oldBounds, ref newBounds);
      }

      /// <summary>
      /// Same as the overload above but without reporting bounds; nothing happens while the
      /// collection has no root shape.
      /// </summary>
      internal void ApplyRangeChange(ShapeBoundsSink range, RenderDevice change, bool flag)
      {
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return;
        children.CollectBounds(range, change, flag);
      }

      /// <summary>
      /// Clears the layout counters before the children recount them, so counts never build up
      /// across calls.
      /// </summary>
      internal void ResetLayout(ref GridRect bounds)
      {
        this.LayoutState.ControlCount = 0;
        this.LayoutState.OptionButtonCount = 0;
        this.LayoutState.ShapeCount = 0;
        // Minimum row and column start at these upper values and maxima at -1, so a collection
        // with no children ends with min greater than max and NeedsIds false.
        this.LayoutState.MinRow = 1048576;
        this.LayoutState.MinColumn = 16384;
        this.LayoutState.MaxRow = -1;
        this.LayoutState.MaxColumn = -1;
        this.LayoutState.NeedsIds = false;
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return;
        children.UpdateLayoutState(ref bounds);
      }

      /// <summary>
      /// Detects the image format from its leading bytes, in the order PNG, JPEG, enhanced
      /// metafile; any other data is handed to the workbook's image handler for conversion. Because
      /// data is passed by ref, the caller continues with the converted bytes. The chosen format is
      /// then checked by ValidateImageFormat on every path.
      /// </summary>
      private void NormalizeImage(ref byte[] data, out ShapeFactory.ImageFormat format)
      {
        format = ShapeFactory.ImageFormat.Error;
        if (ShapeCollection.IsPng(data))
          format = ShapeFactory.ImageFormat.Png;
        else if (ShapeCollection.IsJpeg(data))
          format = ShapeFactory.ImageFormat.Jpeg;
        else if (ShapeCollection.IsEnhancedMetafile(data))
          format = ShapeFactory.ImageFormat.WindowsEnhancedMetafile;
        else
        {
          // Conversion replaces the caller's buffer; a null result means the handler could not
          // convert it, and the method throws instead of storing an empty image.
          data = this.GetWorkbook().getZoomState().GetImageHandler().ConvertImage(data);
          if (data == null)
            throw new InvalidOperationException("Unable to convert the image to PNG format.");
          format = ShapeFactory.ImageFormat.Png;
        }
        this.GetWorkbook().getZoomState().GetImageHandler().ValidateImageFormat(format);
      }

      /// <summary>
      /// Compares the first eight bytes with a fixed signature; the length test first keeps arrays
      /// shorter than eight bytes from being indexed out of range and makes them return false.
      /// </summary>
      private static bool IsPng(byte[] data)
      {
        return data.Length >= 8 && data[0] == (byte) 137 && data[1] == (byte) 80 && data[2] == (byte) 78 && data[3] == (byte) 71 && data[4] == (byte) 13 && data[5] == (byte) 10 && data[6] == (byte) 26 && data[7] == (byte) 10;
      }

      /// <summary>
      /// Compares the first three bytes with a fixed signature; arrays shorter than three bytes
      /// return false.
      /// </summary>
      private static bool IsJpeg(byte[] data)
      {
        return data.Length >= 3 && data[0] == byte.MaxValue && data[1] == (byte) 216 && data[2] == byte.MaxValue;
      }

      /// <summary>
      /// Compares the first four bytes with a fixed signature; arrays shorter than four bytes
      /// return false.
      /// </summary>
      private static bool IsMetafile(byte[] data)
      {
        return data.Length >= 4 && data[0] == (byte) 215 && data[1] == (byte) 205 && data[2] == (byte) 198 && data[3] == (byte) 154;
      }

      /// <summary>
      /// Compares the first four bytes with a fixed signature; arrays shorter than four bytes
      /// return false.
      /// </summary>
      private static bool IsEnhancedMetafile(byte[] data)
      {
        return data.Length >= 4 && data[0] == (byte) 1 && data[1] == (byte) 0 && data[2] == (byte) 0 && data[3] == (byte) 0;
      }

      /// <summary>
      /// Reads the whole file into memory and forwards to the byte-array overload, keeping fileName
      /// so the shape's name can be derived from it.
      /// </summary>
      internal ShapeImpl CreatePicture(string fileName, double left, double top, double width, double height)
      {
        Stream stream = File.OpenRead(fileName);
        byte[] data;
        using (stream)
        {
          // The stream length is cast to int, so the buffer is sized from the file length and
          // filled by a single Read call before the stream is disposed.
          int length = (int) stream.Length;
          data = new byte[length];
          stream.Read(data, 0, length);
        }
        return this.CreatePicture(fileName, data, left, top, width, height);
      }

      /// <summary>
      /// Builds a picture shape in this order: create the shape and its object records, normalize
      /// the image bytes, store them as a shared blip, set owner-specific properties, then derive a
      /// name from fileName. NormalizeImage runs after CreateShape, so an unconvertible image
      /// throws after the shape has already been created.
      /// </summary>
      internal ShapeImpl CreatePicture(string fileName, byte[] data, double left, double top, double width, double height)
      {
        ShapeImpl shape = this.CreateShape((ShapeFactory.ShapeCode) (byte) 75, ObjRecord.ObjType.Picture, ObjRecord.ValueSourceKind.None, (ObjRecord.ShapeFlags) (ushort) 24593, left, top, width, height, true);
        global::ShapeProperty.ShapePropertyList properties = shape._properties;
        shape._obj.AddUInt16Record(ObjRecord.RecordKind.ClipboardFormat, ushort.MaxValue);
        shape._obj.AddUInt16Record(ObjRecord.RecordKind.PictureOptions, (ushort) 1);
        ShapeFactory.ImageFormat format;
        this.NormalizeImage(ref data, out format);
        // TakeSpare gives a blip to fill; Intern returns the blip that is kept in the store, which
        // replaces the local one before AddReference counts this picture's use of it.
        ShapeFactory.Blip.BlipCollection blips = this.GetOwnerSheet().blipStore;
        ShapeFactory.Blip blip = blips.TakeSpare();
        blip.SetImage(this.GetWorkbook(), data, format);
        blip = blips.Intern(blip);
        ((SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>) blip).AddReference();
        // The property set depends on the owner kind: chart and default owners get the same two
        // properties, the default case also sets placement 2, and the 쀉 kind clears all properties
        // first and uses placement 3.
        switch (this.GetOwnerKind())
        {
          case ShapeFactory.ShapeClientKind.Chart:
            properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 127, 8388608U));
            properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 191, 524296U));
            break;
          case ShapeFactory.ShapeClientKind.쀉:
            properties.Clear();
            properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 127, 25166208U));
            shape._clientAnchor.SetPlacementFlags((ShapeImpl.AnchorPlacement) (short) 3);
            break;
          default:
            properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 127, 8388608U));
            properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 191, 524296U));
            shape._clientAnchor.SetPlacementFlags((ShapeImpl.AnchorPlacement) (short) 2);
            break;
        }
        // The blip itself becomes a shape property, so the picture points at the stored image
        // through it.
        properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 260, blip));
        // A null fileName, as when bytes come from a caller, skips naming the shape.
        if (fileName != null)
        {
          int nameStart = 0;
          int nameEnd = fileName.Length;
          // One pass finds the text after the last '/', ':' or '\\'; under OpenXml the last '.'
          // also marks the end, dropping the extension. Example "C:\\img\\logo.png": nameStart 7,
          // nameEnd 11 under OpenXml gives "logo"; otherwise nameEnd stays 15, giving "logo.png".
          for (int index = 0; index < fileName.Length; ++index)
          {
            switch (fileName[index])
            {
              case '.':
                if (this.GetVersion() == WorkbookFormat.OpenXml)
                {
                  nameEnd = index;
                  continue;
                }
                continue;
              case '/':
              case ':':
              case '\\':
                nameStart = index + 1;
                break;
            }
          }
          // If a '.' appears before the last separator, as in "a.b\\c" under OpenXml (nameEnd 1,
          // nameStart 4), or the name is empty, no name property is added.
          if (nameStart < nameEnd)
          {
            byte[] nameBytes = ShapeCollection.ToUnicodeBytes(fileName.Substring(nameStart, nameEnd - nameStart));
            properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 261, nameBytes));
          }
        }
        // Outside OpenXml the picture also gets an extra property, a reset fill and a default line
        // one point wide, converted to EMU.
        if (this.GetVersion() != WorkbookFormat.OpenXml)
        {
          properties.AddOrMerge(new global::ShapeProperty((global::ShapeProperty.PropertyId) (ushort) 262, 2U));
          properties.GetFill().ResetNoFill((ShapeFactory.ShapeCode) (byte) 75);
          properties.GetLine().SetDefault((ShapeFactory.ShapeCode) (byte) 75, (int) global::ShapeProperty.PointsToEmu(1.0));
        }
        return shape;
      }

      /// <summary>
      /// Writes each char as two bytes, low byte first. The array has room for one extra char, left
      /// as two zero bytes at the end; "ab" gives 6 bytes: 'a', 0, 'b', 0, 0, 0.
      /// </summary>
      internal static byte[] ToUnicodeBytes(string text)
      {
        byte[] bytes = new byte[(text.Length + 1) * 2];
        for (int index = 0; index < text.Length; ++index)
        {
          char ch = text[index];
          bytes[index * 2] = (byte) ch;
          bytes[index * 2 + 1] = (byte) ((uint) ch >> 8);
        }
        return bytes;
      }

      /// <summary>
      /// The owner handle supplies the workbook, format, client kind and factory used throughout
      /// this class.
      /// </summary>
      internal ShapeCollection.ClientHandle GetOwner()
      {
        return this.OwnerRef;
      }

      /// <summary>
      /// Returns null when the owner is not a ChartImpl.
      /// </summary>
      internal ChartImpl GetChartOwner()
      {
        return this.GetOwner() as ChartImpl;
      }

      internal ShapeFactory.ShapeClientKind GetOwnerKind()
      {
        return this.GetOwner().ClientType;
      }

      /// <summary>
      /// Returns 0 both when there is no root shape and when the child collection has no comment
      /// collection.
      /// </summary>
      internal int GetCommentCount()
      {
        ShapeImpl.ChildShapeCollection.CommentCollection comments = this.GetComments();
        if (comments == null)
          return 0;
        return comments.Count;
      }

      /// <summary>
      /// Null when there is no root shape or when the child collection returns none.
      /// </summary>
      internal ShapeImpl.ChildShapeCollection.CommentCollection GetComments()
      {
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return (ShapeImpl.ChildShapeCollection.CommentCollection) null;
        return children.GetComments();
      }

      internal int GetObjectIdBase()
      {
        return this.ObjectIdBase;
      }

      /// <summary>
      /// Reports whether the factory is already cached, without creating it as GetOwnerSheet would.
      /// </summary>
      internal bool HasOwnerSheet()
      {
        return this.OwnerSheet != null;
      }

      /// <summary>
      /// Fetches the owner's factory on first use through GetFactory(true) and caches it, so later
      /// calls return the same instance.
      /// </summary>
      internal ShapeFactory GetOwnerSheet()
      {
        if (this.OwnerSheet == null)
          this.OwnerSheet = this.GetOwner().GetFactory(true);
        return this.OwnerSheet;
      }

      internal WorkbookFormat GetVersion()
      {
        return this.GetOwner().Format;
      }

      internal ShapeImpl GetRootShape()
      {
        return this.RootShape;
      }

      internal void SetRootShape(ShapeImpl shape)
      {
        this.RootShape = shape;
      }

      /// <summary>
      /// The root shape's children are the top-level shapes; null while no root exists.
      /// </summary>
      internal ShapeImpl.ChildShapeCollection GetChildShapes()
      {
        if (this.RootShape == null)
          return (ShapeImpl.ChildShapeCollection) null;
        return this.RootShape.ChildShapes;
      }

      /// <summary>
      /// Brings the owner up to date with Update(false) before counting, so the count covers
      /// pending changes; only the root's direct children are counted.
      /// </summary>
      internal int GetShapeCount()
      {
        this.GetOwner().Update(false);
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return 0;
        return children.Count;
      }

      /// <summary>
      /// Same update first, but counts through GetTotalCount instead of the top-level Count.
      /// </summary>
      private int GetItemCount()
      {
        this.GetOwner().Update(false);
        ShapeImpl.ChildShapeCollection children = this.GetChildShapes();
        if (children == null)
          return 0;
        return children.GetTotalCount();
      }

      internal int GetShapeRefCount()
      {
        return this.ShapeRefCount;
      }

      internal Worksheet GetWorkbook()
      {
        return this.GetOwner().Worksheet;
      }

      /// <summary>
      /// Only the owner handle is set; the root shape, id bases and counters stay at their defaults
      /// until ids are reserved or drawing data is read.
      /// </summary>
      internal ShapeCollection(ShapeCollection.ClientHandle owner)
      {
        this.OwnerRef = owner;
      }

      /// <summary>
      /// A source with no shape references is not copied and this collection keeps its current
      /// root. Otherwise the source root is cloned into this workbook with this collection as owner
      /// and no parent.
      /// </summary>
      internal void CopyFrom(ShapeCollection source)
      {
        if (source.ShapeRefCount == 0)
          return;
        this.RootShape = source.RootShape.Clone(this.GetWorkbook(), this, (ShapeImpl) null);
      }

      /// <summary>
      /// Deletes the whole shape tree and drops the cached group builder, which would otherwise
      /// keep references to deleted shapes.
      /// </summary>
      internal void ReleaseAll(bool disposing)
      {
        if (this.RootShape != null)
        {
          this.RootShape.Delete(disposing);
          this.RootShape = (ShapeImpl) null;
        }
        this.ShapeLockCache = (ShapeImpl.OverlapGroup.GroupBuilder) null;
      }

      /// <summary>
      /// Runs PrepareForSave only when the layout pass set NeedsIds, then clears the flag so
      /// repeated calls do no extra work; it dereferences RootShape, so the flag must only be set
      /// while a root exists.
      /// </summary>
      internal void ApplyPendingLayout()
      {
        if (!this.LayoutState.NeedsIds)
          return;
        this.RootShape.PrepareForSave();
        this.LayoutState.NeedsIds = false;
      }

      /// <summary>
      /// With no block yet (ShapeIdBase 0), ObjectIdBase is reset so NextObjectId takes a fresh
      /// drawing id from the factory and gives the root the first id of a new block.
      /// </summary>
      internal void PrepareIds()
      {
        if (this.RootShape == null)
          return;
        if (this.ShapeIdBase == 0)
        {
          this.ObjectIdBase = 0;
          this.RootShape._id = this.NextObjectId();
        }
        this.RootShape.RefreshState();
        // RootShape is checked again after RefreshState before PrepareForSave is called on it.
        if (this.RootShape == null)
          return;
        this.RootShape.PrepareForSave();
      }

      /// <summary>
      /// Each finder searches the tree from the root and returns null for an empty collection; they
      /// differ only in the key compared.
      /// </summary>
      internal ShapeImpl FindById(int id)
      {
        if (this.RootShape != null)
          return this.RootShape.FindByMsoID(id);
        return (ShapeImpl) null;
      }

      internal ShapeImpl FindByObjectNumber(int number)
      {
        if (this.RootShape != null)
          return this.RootShape.FindByObjID(number);
        return (ShapeImpl) null;
      }

      internal ShapeImpl FindByName(string name)
      {
        if (this.RootShape != null)
          return this.RootShape.FindByNameProperty(name);
        return (ShapeImpl) null;
      }

      internal void Visit(FormulaCore.FormulaAdjuster visitor)
      {
        if (this.RootShape == null)
          return;
        this.RootShape.AdjustReferences(visitor);
      }

      internal void RefreshAll()
      {
        if (this.RootShape == null)
          return;
        this.RootShape.RefreshState();
      }

      /// <summary>
      /// Drops the refresh stamps of every shape, so controls and charts read their sources
      /// again (ShapeImpl.Detach).
      /// </summary>
      internal void DetachAll()
      {
        if (this.RootShape == null)
          return;
        this.RootShape.Detach();
      }

      internal void ForEachShape(Action<ShapeImpl> action)
      {
        if (this.RootShape == null)
          return;
        this.RootShape.ForEachShape(action);
      }

      internal bool HasGroupBuilder()
      {
        return this.ShapeLockCache != null;
      }

      /// <summary>
      /// Only option buttons and group boxes drop the cached group builder, since only they take
      /// part in its groups; the result tells whether the cache was dropped.
      /// </summary>
      internal bool InvalidateGroupsFor(ObjRecord.ObjType objType)
      {
        if (objType != ObjRecord.ObjType.OptionButton && objType != ObjRecord.ObjType.GroupBox)
          return false;
        this.ShapeLockCache = (ShapeImpl.OverlapGroup.GroupBuilder) null;
        return true;
      }

      /// <summary>
      /// While suspended this does nothing; Resume calls it once the count falls back to zero.
      /// Otherwise each listed shape and its nested shapes are checked through
      /// InvalidateGroupsForShape.
      /// </summary>
      internal void InvalidateGroups(IShapeList shapes)
      {
        if (this.IsSuspended())
          return;
        for (int index = 0; index < shapes.Count; ++index)
          shapes[index].ForEachShape(new Action<ShapeImpl>(this.InvalidateGroupsForShape));
      }

      /// <summary>
      /// With onlyIfNeeded, a collection that has counted no option buttons gets no builder;
      /// otherwise the builder is created and built if missing.
      /// </summary>
      internal void EnsureGroupBuilder(bool onlyIfNeeded)
      {
        if (onlyIfNeeded && this.LayoutState.OptionButtonCount <= 0)
          return;
        this.GetGroupBuilder();
      }

      /// <summary>
      /// The builder is built once and reused until InvalidateGroupsFor or ReleaseAll clears it.
      /// </summary>
      internal ShapeImpl.OverlapGroup.GroupBuilder GetGroupBuilder()
      {
        if (!this.HasGroupBuilder())
        {
          this.ShapeLockCache = new ShapeImpl.OverlapGroup.GroupBuilder(this);
          this.ShapeLockCache.Build();
        }
        return this.ShapeLockCache;
      }

      private bool IsSuspended()
      {
        return this.SuspendCount > 0;
      }

      /// <summary>
      /// Calls nest: each Suspend needs a matching Resume before group invalidation runs again.
      /// </summary>
      internal void Suspend()
      {
        ++this.SuspendCount;
      }

      /// <summary>
      /// Extra calls when not suspended do nothing. After the decrement, a null list only lowers
      /// the count; with a list, its groups are invalidated (skipped if still suspended) and the
      /// builder is rebuilt unconditionally.
      /// </summary>
      internal void Resume(IShapeList shapes)
      {
        if (!this.IsSuspended())
          return;
        --this.SuspendCount;
        if (shapes == null)
          return;
        this.InvalidateGroups(shapes);
        this.EnsureGroupBuilder(false);
      }

      internal bool HasPendingChanges()
      {
        if (this.RootShape != null)
          return this.RootShape.NeedsLayoutUpdate();
        return false;
      }

      /// <summary>
      /// Placement is delegated to the owner's Update with the shapes and the position change.
      /// </summary>
      internal void Place(IShapeList shapes, ShapeChange position)
      {
        this.GetOwner().Update(shapes, position);
      }

      internal void UpdatePositions(int row1, int column1, int row2, int column2, bool flag1, bool flag2, bool flag3)
      {
        if (this.RootShape == null)
          return;
        this.RootShape.OnCellsShifted(row1, column1, row2, column2, flag1, flag2, flag3);
      }

      internal void UpdateAll(bool flag1, bool flag2)
      {
        if (this.RootShape == null)
          return;
        this.RootShape.OnSheetChanged(flag1, flag2);
      }

      /// <summary>
      /// Shape ids are handed out from 1024-wide blocks. Incrementing into a multiple of 1024
      /// requests a new block from the factory, as does the very first call: ShapeIdBase 2047
      /// becomes 2048, 2048 &amp; 1023 is 0, so AllocateBlock supplies the next id. Every id
      /// returned is recorded with the factory against this drawing's ObjectIdBase.
      /// </summary>
      internal int NextObjectId()
      {
        this.EnsureIdBase();
        if (this.ShapeIdBase == 0 || (++this.ShapeIdBase & 1023) == 0)
          this.ShapeIdBase = this.GetOwnerSheet().AllocateBlock(this.ShapeIdBase, this.ObjectIdBase);
        this.GetOwnerSheet().RecordShapeId(this.ShapeIdBase, this.ObjectIdBase);
        return this.ShapeIdBase;
      }

      /// <summary>
      /// Gives a new object its numbers; all three outputs are zero unless set below. It reads
      /// RootShape._id, so a root shape must exist before this is called.
      /// </summary>
      internal void AllocateIds(ObjRecord.ObjType objType, ObjRecord.ValueSourceKind source, bool force, out int objectId, out int shapeNumber, out int objectNumber)
      {
        // The flag is set when ids have moved past the root's id and at least 32 shape numbers are
        // used; then the shape number counter is raised to at least ShapeIdBase so later numbers
        // do not fall below it.
        int num = this.ShapeIdBase > this.RootShape._id && this.LastShapeNumber >= 32 ? 1 : 0;
        if (num != 0)
          this.EnsureShapeNumber(this.ShapeIdBase);
        objectId = 0;
        shapeNumber = 0;
        objectNumber = 0;
        // Controls, or any object when force is set, get an id, a shape number and an object
        // number, but only when the value source is none or data validation; other sources leave
        // all three at zero.
        if (force || ShapeFactory.IsControl(objType, this.GetVersion()))
        {
          if ((ObjRecord.ValueSourceKind) 0 != source && source != ObjRecord.ValueSourceKind.DataValidation)
            return;
          objectId = this.NextObjectId();
          // Without the flag the shape number simply equals the new object id.
          shapeNumber = num != 0 ? this.NextShapeNumber() : objectId;
          objectNumber = this.NextObjectNumber();
        }
        else
        {
          // Other objects get only a shape number; a picture takes two numbers and keeps the
          // second.
          shapeNumber = this.NextShapeNumber();
          if (objType != ObjRecord.ObjType.Picture)
            return;
          shapeNumber = this.NextShapeNumber();
        }
      }

      /// <summary>
      /// Raises ShapeIdBase to id when id is larger; smaller ids leave it unchanged, so the base
      /// never goes down.
      /// </summary>
      internal void EnsureObjectId(int id)
      {
        if (id <= this.ShapeIdBase)
          return;
        this.ShapeIdBase = id;
      }

      /// <summary>
      /// Object numbers count up from the last one used and throw instead of overflowing past
      /// int.MaxValue.
      /// </summary>
      internal int NextObjectNumber()
      {
        if (this.LastObjectNumber == int.MaxValue)
          throw new InvalidOperationException("Too many objects on worksheet.");
        int num = this.LastObjectNumber + 1;
        this.LastObjectNumber = num;
        return num;
      }

      /// <summary>
      /// Raises the counter to a number read elsewhere so later NextObjectNumber calls never repeat
      /// it.
      /// </summary>
      internal void EnsureObjectNumber(int number)
      {
        if (number <= this.LastObjectNumber)
          return;
        this.LastObjectNumber = number;
      }

      /// <summary>
      /// Works like NextObjectNumber, but for the shape number counter that AddShapeRefs resets to
      /// zero.
      /// </summary>
      internal int NextShapeNumber()
      {
        if (this.LastShapeNumber == int.MaxValue)
          throw new InvalidOperationException("Too many objects on worksheet.");
        int num = this.LastShapeNumber + 1;
        this.LastShapeNumber = num;
        return num;
      }

      /// <summary>
      /// Only raises the counter, never lowers it.
      /// </summary>
      internal void EnsureShapeNumber(int number)
      {
        if (number <= this.LastShapeNumber)
          return;
        this.LastShapeNumber = number;
      }

      /// <summary>
      /// The factory's drawing count goes up when this collection's count is zero before the
      /// change. When the count returns to zero the root is dropped, the drawing is released from
      /// the factory under its ObjectIdBase and shape numbers restart; the factory's shape total
      /// always changes by delta.
      /// </summary>
      internal void AddShapeRefs(int delta)
      {
        ShapeFactory sheet = this.GetOwnerSheet();
        this.EnsureIdBase();
        if (this.ShapeRefCount == 0)
          sheet.IncrementDrawingCount();
        this.ShapeRefCount += delta;
        if (this.ShapeRefCount == 0)
        {
          this.RootShape = (ShapeImpl) null;
          sheet.DecrementDrawingCount(this.ObjectIdBase);
          this.LastShapeNumber = 0;
        }
        sheet.AddShapeCount(delta);
      }

      /// <summary>
      /// Asks the factory for a block sized for count ids. A collection with no ids yet takes the
      /// block start as its base and as the root's id, creating the root without another id and
      /// recording it; otherwise the base moves to the new id.
      /// </summary>
      internal void ReserveIds(int count)
      {
        this.EnsureIdBase();
        int id = this.GetOwnerSheet().CreateBlock(this.ObjectIdBase, count);
        if (this.ShapeIdBase == 0)
        {
          this.ShapeIdBase = id;
          this.EnsureRootShape(false)._id = id;
          this.GetOwnerSheet().RecordShapeId(this.ShapeIdBase, this.ObjectIdBase);
        }
        else
          this.EnsureObjectId(this.ShapeIdBase = id);
      }

      /// <summary>
      /// Works like ReserveIds but lets AllocateBlock pick the block after the current base, and
      /// returns the block index: id 3072 gives 3072 &gt;&gt; 10 = 3.
      /// </summary>
      internal int ReserveIdBlock()
      {
        this.EnsureIdBase();
        int id = this.GetOwnerSheet().AllocateBlock(this.ShapeIdBase, this.ObjectIdBase);
        if (this.ShapeIdBase == 0)
        {
          this.ShapeIdBase = id;
          this.EnsureRootShape(false)._id = id;
          this.GetOwnerSheet().RecordShapeId(this.ShapeIdBase, this.ObjectIdBase);
        }
        else
          this.EnsureObjectId(this.ShapeIdBase = id);
        return id >> 10;
      }

      /// <summary>
      /// ObjectIdBase 0 means no drawing id yet, so the next one is taken from the factory once and
      /// kept.
      /// </summary>
      private void EnsureIdBase()
      {
        if (this.ObjectIdBase != 0)
          return;
        this.ObjectIdBase = this.GetOwnerSheet().GetNextDrawingId();
      }

      /// <summary>
      /// Creates the root on demand as a group patriarch with no parent. With assignId it takes a
      /// new id, or, when a block already exists, the first id of the current block: ShapeIdBase
      /// 3077 gives 3077 / 1024 * 1024 = 3072. Readers pass false because ids come from the file.
      /// </summary>
      internal ShapeImpl EnsureRootShape(bool assignId = true)
      {
        if (this.RootShape == null)
        {
          this.RootShape = new ShapeImpl(this.GetWorkbook(), this, (ShapeImpl) null, true);
          this.RootShape._type = ShapeFactory.ShapeCode.NotPrimitive;
          this.RootShape._flags = ShapeFactory.ShapeFlags.Group | ShapeFactory.ShapeFlags.Patriarch;
          if (assignId)
          {
            if (this.ShapeIdBase == 0)
              this.RootShape._id = this.NextObjectId();
            else
              this.RootShape._id = this.ShapeIdBase / 1024 * 1024;
          }
          this.RootShape._shapeID = this.NextShapeNumber();
        }
        return this.RootShape;
      }

      /// <summary>
      /// Also creates the root's child collection with no parent collection if it is missing.
      /// </summary>
      internal ShapeImpl.ChildShapeCollection EnsureChildShapes(bool assignId = true)
      {
        return this.EnsureRootShape(assignId).EnsureChildShapes((ShapeImpl.ChildShapeCollection) null);
      }

      /// <summary>
      /// Attaches chart data to the last shape read in the sheet drawing; returns false when there
      /// is none or it is unsupported, leaving the records unread.
      /// </summary>
      internal bool TryAttachChart(BiffRecordStream chart)
      {
        ShapeImpl shape = chart.GetSheetDrawing().previousShape;
        if (shape == null || shape.IsUnsupported)
          return false;
        shape.EnsureChart().ReadBiff(chart);
        return true;
      }

      /// <summary>
      /// Passes the record to the child collection's ReadNote; nothing happens with no root shape.
      /// </summary>
      internal void NotifyChildrenOfChart(BiffRecordStream chart)
      {
        if (this.GetChildShapes() == null)
          return;
        this.GetChildShapes().ReadNote(chart);
      }

      /// <summary>
      /// Chart owners read from the chart drawing stream, other owners from the sheet drawing
      /// stream.
      /// </summary>
      internal void AttachChartObject(BiffRecordStream chart)
      {
        DrawingRecords.DrawingStream reader;
        if (this.GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart)
          reader = chart.GetChartDrawing();
        else
          reader = chart.GetSheetDrawing();
        ShapeImpl shape = reader.previousShape;
        // Only a shape with no object record yet takes this one; its control format is applied and
        // its parent list counts it. In every other case the remaining record bytes are skipped so
        // the stream stays aligned.
        if (shape != null && shape._obj == null)
        {
          shape._obj = new ObjRecord(chart, shape);
          ObjRecord.ObjType objType = shape._obj.GetObjType();
          shape.ApplyControlFormat(objType, true);
          shape.ParentShapesList.UpdateCounts(shape, 1);
        }
        else
          chart.Skip(chart.RemainingLength());
      }

      /// <summary>
      /// Reads the text object into the last shape of the matching drawing stream; when no shape
      /// precedes it, the record is left unread.
      /// </summary>
      internal void AttachChartText(BiffRecordStream chart)
      {
        DrawingRecords.DrawingStream reader;
        if (this.GetOwnerKind() == ShapeFactory.ShapeClientKind.Chart)
          reader = chart.GetChartDrawing();
        else
          reader = chart.GetSheetDrawing();
        ShapeImpl shape = reader.previousShape;
        if (shape == null)
          return;
        shape.EnsureText().ReadTextObject(chart);
      }

      /// <summary>
      /// A control read from a file drops the cached groups of its collection, as a control made
      /// through CreateShape does.
      /// </summary>
      internal static void InvalidateGroupsOf(ShapeImpl shape)
      {
        // The shape's own parent collection is used, which need not be the collection the reader
        // started from.
        shape.ParentShapes.InvalidateGroupsForShape(shape);
      }

      /// <summary>
      /// Shapes without an object record cannot be option buttons or group boxes, so they leave the
      /// cache alone.
      /// </summary>
      private void InvalidateGroupsForShape(ShapeImpl shape)
      {
        ObjRecord obj = shape.Obj;
        if (obj == null)
          return;
        this.InvalidateGroupsFor(obj.GetObjType());
      }

      /// <summary>
      /// Converts the collection to and from binary drawing records: a drawing container holding
      /// the id header and then the root shape's tree.
      /// </summary>
      internal class ShapeCollectionCodec
      {
        /// <summary>
        /// Reads records one at a time and dispatches on their type. Group containers create group
        /// shapes and change the active layer; shape containers create or reuse a shape, which then
        /// becomes previousShape so the following records fill it in. Container states are saved on
        /// entry and restored when each container ends.
        /// </summary>
        internal static void Read(ShapeCollection collection, DrawingRecords.DrawingStream reader)
        {
          while (reader.HasError)
          {
            reader.ReadHeader();
            DrawingRecords.RecordType recordType = reader.RecordType;
            switch (recordType)
            {
              case DrawingRecords.RecordType.DgContainer:
                reader.SaveState();
                reader.ClearShapes();
                break;
              case DrawingRecords.RecordType.Dg:
                // The record instance carries the drawing id; of the two ints that follow only the
                // second is kept, as the current shape id base.
                collection.ObjectIdBase = reader.RecordInstance;
                reader.ReadInt32();
                collection.ShapeIdBase = reader.ReadInt32();
                break;
              case DrawingRecords.RecordType.SpgrContainer:
                reader.SaveState();
                // Each group container gets a new shape under the current group and a nested frame
                // for its child anchors.
                reader.currentShape = new ShapeImpl(collection.GetWorkbook(), collection, reader.activeShape, true);
                reader.activeShape = reader.currentShape;
                reader.frame = new DrawingRecords.GroupFrame(reader.frame);
                // The first group read becomes the root, gets a shape number and its children
                // become the active layer; later groups are added to the current layer and then
                // become the active layer themselves.
                if (collection.RootShape == null)
                {
                  collection.RootShape = reader.currentShape;
                  collection.RootShape._shapeID = collection.NextShapeNumber();
                  reader.ActiveLayer = reader.currentShape.EnsureChildShapes((ShapeImpl.ChildShapeCollection) null);
                  break;
                }
                ShapeImpl.ChildShapeCollection children = reader.currentShape.EnsureChildShapes(reader.ActiveLayer);
                reader.ActiveLayer.Add(reader.currentShape);
                reader.ActiveLayer = children;
                break;
              case DrawingRecords.RecordType.SpContainer:
                reader.previousShape = reader.currentShape;
                reader.currentShape = (ShapeImpl) null;
                // A shape container right after a group container reuses that group's shape;
                // otherwise a plain shape is created in the active layer.
                if (reader.previousShape == null)
                  reader.ActiveLayer.Add(reader.previousShape = new ShapeImpl(collection.GetWorkbook(), collection, reader.activeShape, true));
                reader.SaveState();
                break;
              case DrawingRecords.RecordType.Spgr:
                reader.frame.Read(reader);
                break;
              case DrawingRecords.RecordType.Sp:
                ShapeImpl.ShapeBinarySerializer.ReadHeader(reader.previousShape, reader);
                break;
              case DrawingRecords.RecordType.Opt:
                global::ShapeProperty.ShapePropertyList.PropertyListSerializer.Read(reader.previousShape._properties, reader, (IDrawingNode) reader.previousShape, false);
                break;
              case DrawingRecords.RecordType.Anchor:
              case DrawingRecords.RecordType.ChildAnchor:
                DrawingRecords.GroupFrame targetFrame = reader.frame;
                // A group's own anchor belongs to the frame around it, not to the frame it just
                // pushed, so the parent frame is used.
                if (reader.previousShape.IsGroup)
                  targetFrame = targetFrame.Parent;
                targetFrame.ApplyChildAnchor(reader, reader.previousShape);
                break;
              case DrawingRecords.RecordType.ClientAnchor:
                reader.previousShape._clientAnchor = new ShapeImpl.ClientAnchor(reader, reader.previousShape);
                break;
              case DrawingRecords.RecordType.ClientData:
                reader.previousShape._clientData = new DrawingRecords.RawRecord(reader);
                break;
              case DrawingRecords.RecordType.ClientTextbox:
                TextBody text = reader.previousShape.EnsureText();
                TextBody.TextBodySerializer.Read(text, reader);
                // Text that is a Comment registers the shape with the reader and marks it
                // unsupported; the IsUnsupported check keeps this to once per shape.
                if (text is Comment && !reader.previousShape.IsUnsupported)
                {
                  reader.RegisterShape(reader.previousShape);
                  reader.previousShape.MarkUnsupported();
                }
                break;
              case DrawingRecords.RecordType.SolverContainer:
              case DrawingRecords.RecordType.Dgg:
              case DrawingRecords.RecordType.Bse:
              case (DrawingRecords.RecordType) 61452:
                reader.SkipBytes(reader.RecordLength);
                break;
              default:
                // These two record types hold property lists like Opt records and are read into
                // the same property list; any other unknown type is skipped by its length.
                if (recordType == (DrawingRecords.RecordType) 61729 || recordType == (DrawingRecords.RecordType) 61730)
                  global::ShapeProperty.ShapePropertyList.PropertyListSerializer.Read(reader.previousShape._properties, reader, (IDrawingNode) reader.previousShape, false);
                else
                  reader.SkipBytes(reader.RecordLength);
                break;
            }
            // Several containers can end at the same byte, so states are restored until none is at
            // its end.
            while (reader.AtContainerEnd)
              reader.RestoreState();
          }
        }

        /// <summary>
        /// Writes the drawing container and its header record with ObjectIdBase as the instance,
        /// the reference count and the id base, in the order Read expects, then the root shape
        /// tree.
        /// </summary>
        internal static void Write(ShapeCollection collection, DrawingRecords.DrawingStream writer)
        {
          writer.BeginContainer(DrawingRecords.RecordType.DgContainer, 0);
          writer.BeginRecord(DrawingRecords.RecordType.Dg, 0, collection.ObjectIdBase);
          writer.WriteInt32(collection.ShapeRefCount);
          writer.WriteInt32(collection.ShapeIdBase);
          writer.EndRecord();
          ShapeImpl.ShapeBinarySerializer.SerializeForX(collection.RootShape, writer);
          // An empty record is removed by rewinding its header rather than written with zero
          // length.
          if (writer.Stream.CurrentRecordLength() == 0)
            writer.Stream.RewindHeader();
          else
            writer.Stream.EndRecord();
          writer.EndContainer();
          // Comment texts are written after the drawing container, and only when comments exist.
          if (collection.GetCommentCount() == 0)
            return;
          collection.GetComments().SaveTexts(writer.Stream);
        }
      }

      internal partial class ControlReaders
      {
        /// <summary>
        /// Resets the shape registry and reads each anchor under wsDr in the drawing or markup
        /// compatibility namespace.
        /// </summary>
        internal static void ReadDrawing(ShapeCollection collection, StyleElementReader reader)
        {
          ShapeCollection.ControlReaders.WsDrHandler handler = new ShapeCollection.ControlReaders.WsDrHandler();
          handler.Reader = reader;
          handler.Collection = collection;
          handler.Reader.GetShapeRegistry().Reset(true);
          handler.Reader.ReadDescendants("wsDr", new string[2]
          {
            OpenXmlPackage.SpreadsheetDrawingNamespace,
            OpenXmlPackage.MarkupCompatibilityNamespace
          }, new SimpleCallback(handler.ReadElement));
        }

        internal static void WriteDrawing(ShapeCollection collection, XmlPartWriter writer)
        {
          ShapeImpl.ShapeXmlCodec.WriteAnchors(collection.RootShape, writer);
        }

        /// <summary>
        /// Maps the anchor element to a placement: absoluteAnchor 3, oneCellAnchor 2, twoCellAnchor
        /// 0; any other name throws through ThrowCorrupt.
        /// </summary>
        internal static ShapeImpl ReadAnchor(ShapeCollection collection, StyleElementReader reader)
        {
          switch (reader.LocalName())
          {
            case "absoluteAnchor":
              return ShapeCollection.ControlReaders.ReadAnchoredShape(collection, reader, (ShapeImpl.AnchorPlacement) (short) 3);
            case "oneCellAnchor":
              return ShapeCollection.ControlReaders.ReadAnchoredShape(collection, reader, (ShapeImpl.AnchorPlacement) (short) 2);
            case "twoCellAnchor":
              return ShapeCollection.ControlReaders.ReadAnchoredShape(collection, reader, (ShapeImpl.AnchorPlacement) (short) 0);
            default:
              reader.ThrowCorrupt();
              break;
          }
          return (ShapeImpl) null;
        }

        /// <summary>
        /// The shape is created under the root and added to the children before its attributes and
        /// children are read, so editAs can replace the placement and nested readers see a shape
        /// already in the collection. Validate checks the anchor after everything is read.
        /// </summary>
        internal static ShapeImpl ReadAnchoredShape(ShapeCollection collection, StyleElementReader reader, ShapeImpl.AnchorPlacement placement)
        {
          ShapeCollection.ControlReaders.AnchorElementHandler handler = new ShapeCollection.ControlReaders.AnchorElementHandler();
          handler.Reader = reader;
          ShapeImpl.ChildShapeCollection children = collection.EnsureChildShapes(false);
          handler.Shape = new ShapeImpl(collection.GetWorkbook(), collection, collection.RootShape, true);
          handler.Anchor = new ShapeImpl.ClientAnchor(handler.Shape);
          handler.Shape._clientAnchor = handler.Anchor;
          handler.Shape._flags = handler.Shape._flags | ShapeFactory.ShapeFlags.HaveAnchor | ShapeFactory.ShapeFlags.HaveShapeType;
          handler.Anchor.SetPlacementFlags(placement);
          children.Add(handler.Shape);
          handler.Reader.ForEachAttribute(new SimpleCallback(handler.ReadAttribute));
          handler.Reader.ReadChildren(OpenXmlPackage.DrawingCompatibilityNamespaces, new SimpleCallback(handler.ReadChild));
          handler.Anchor.Validate();
          return handler.Shape;
        }

        /// <summary>
        /// Resets the registry with false and reads the worksheet's controls through
        /// ControlShapeHandler.
        /// </summary>
        internal static void ReadControls(StyleElementReader reader)
        {
          ShapeCollection.ControlReaders.ControlShapeHandler handler = new ShapeCollection.ControlReaders.ControlShapeHandler();
          handler.Reader = reader;
          handler.Reader.GetShapeRegistry().Reset(false);
          handler.Reader.ReadChildren(OpenXmlPackage.WorksheetNamespaces, new SimpleCallback(handler.ReadElement));
        }

        internal static void WriteControls(ShapeCollection collection, XmlPartWriter writer)
        {
          ShapeImpl.ShapeXmlCodec.WriteControls(collection, collection.RootShape, writer);
        }

        /// <summary>
        /// Attributes fill the state fields; both a shape and a relationship id are required,
        /// otherwise the element is reported corrupt.
        /// </summary>
        internal static void ReadControl(StyleElementReader reader)
        {
          ShapeCollection.ControlReaders.ControlAttributeReader state = new ShapeCollection.ControlReaders.ControlAttributeReader();
          state.Reader = reader;
          state.RelationshipId = (string) null;
          state.ShapeName = (string) null;
          state.Shape = (ShapeImpl) null;
          state.Reader.ForEachAttribute(new SimpleCallback(state.ReadAttribute));
          if (state.Shape == null || state.RelationshipId == null)
          {
            state.Reader.ThrowCorrupt();
            return;
          }
          // Shapes already marked unsupported keep their data and the element is skipped.
          if (state.Shape.IsUnsupported)
          {
            state.Reader.SkipElement();
          }
          else
          {
            // A readable control is made visible, typed as a host control, then filled from its
            // child elements and its related part.
            state.Shape.SetVisible(true);
            state.Shape._type = ShapeFactory.ShapeCode.HostControl;
            state.Reader.ReadChildren(new SimpleCallback(state.ReadElement));
            ShapeImpl.ShapeXmlCodec.ReadControlProperties(state.Shape, state.RelationshipId, state.Reader);
            // The name attribute is stored as a string property only when present.
            if (state.ShapeName != null)
              state.Shape._properties.SetString((global::ShapeProperty.PropertyId) (ushort) 896, state.ShapeName);
            // Reading a control can add option buttons or group boxes, so cached groups of its
            // collection are dropped.
            ShapeCollection.InvalidateGroupsOf(state.Shape);
          }
        }

        /// <summary>
        /// Reads chart user shapes from the chart and chart drawing namespaces after resetting the
        /// registry.
        /// </summary>
        internal static void ReadUserShapes(ShapeCollection collection, StyleElementReader reader)
        {
          ShapeCollection.ControlReaders.DrawingChildReader handler = new ShapeCollection.ControlReaders.DrawingChildReader();
          handler.Reader = reader;
          handler.Shapes = collection;
          handler.Reader.GetShapeRegistry().Reset(true);
          handler.Reader.ReadDescendants("userShapes", new string[2]
          {
            OpenXmlPackage.ChartNamespace,
            OpenXmlPackage.ChartDrawingNamespace
          }, new SimpleCallback(handler.Read));
        }

        /// <summary>
        /// absSizeAnchor uses placement 2 and relSizeAnchor placement 0; any other name is reported
        /// corrupt.
        /// </summary>
        private static void ReadUserShapeAnchor(ShapeCollection collection, StyleElementReader reader)
        {
          switch (reader.LocalName())
          {
            case "absSizeAnchor":
              ShapeCollection.ControlReaders.ReadUserShapeAnchor(collection, reader, (ShapeImpl.AnchorPlacement) (short) 2);
              break;
            case "relSizeAnchor":
              ShapeCollection.ControlReaders.ReadUserShapeAnchor(collection, reader, (ShapeImpl.AnchorPlacement) (short) 0);
              break;
            default:
              reader.ThrowCorrupt();
              break;
          }
        }

        /// <summary>
        /// Builds the shape like ReadAnchoredShape, but the anchor element has no attributes to
        /// read and children come only from the chart drawing namespace.
        /// </summary>
        private static void ReadUserShapeAnchor(ShapeCollection collection, StyleElementReader reader, ShapeImpl.AnchorPlacement placement)
        {
          ShapeCollection.ControlReaders.AnchorChildReader handler = new ShapeCollection.ControlReaders.AnchorChildReader();
          handler.Reader = reader;
          ShapeImpl.ChildShapeCollection children = collection.EnsureChildShapes(false);
          handler.Shape = new ShapeImpl(collection.GetWorkbook(), collection, collection.RootShape, true);
          handler.Anchor = new ShapeImpl.ClientAnchor(handler.Shape);
          handler.Shape._clientAnchor = handler.Anchor;
          handler.Shape._flags = handler.Shape._flags | ShapeFactory.ShapeFlags.HaveAnchor | ShapeFactory.ShapeFlags.HaveShapeType;
          handler.Anchor.SetPlacementFlags(placement);
          children.Add(handler.Shape);
          handler.Reader.ReadChildren(OpenXmlPackage.ChartDrawingNamespace, new SimpleCallback(handler.Read));
          handler.Anchor.Validate();
        }

        internal static void WriteUserShapes(ShapeCollection collection, XmlPartWriter writer)
        {
          ShapeImpl.ShapeXmlCodec.WriteAnchors(collection.RootShape, writer);
        }

        /// <summary>
        /// Holds the reader and target collection for the callbacks that walk the wsDr element.
        /// </summary>
        private sealed class WsDrHandler
        {
          public StyleElementReader Reader;
          public ShapeCollection Collection;

          internal void ReadElement()
          {
            // Alternate content is unwrapped so its Choice branch is read like ordinary anchors.
            if (this.Reader.LocalName() == "AlternateContent")
            {
              this.Reader.ReadChildren(OpenXmlPackage.MarkupCompatibilityNamespace, new SimpleCallback(this.ReadAlternateContent));
              return;
            }
            ShapeCollection.ControlReaders.ReadAnchor(this.Collection, this.Reader);
          }

          internal void ReadAlternateContent()
          {
            // Only Choice is read; Fallback and other branches are skipped so a shape is not read
            // twice.
            if (this.Reader.LocalName() == "Choice")
            {
              this.Reader.ReadChildren(OpenXmlPackage.SpreadsheetDrawingNamespace, new SimpleCallback(this.ReadChoice));
            }
            else
            {
              this.Reader.SkipElement();
              return;
            }
          }

          internal void ReadChoice()
          {
            ShapeCollection.ControlReaders.ReadAnchor(this.Collection, this.Reader);
          }
        }

        /// <summary>
        /// Holds the shape and anchor being filled while one anchor element is read.
        /// </summary>
        private sealed class AnchorElementHandler
        {
          public StyleElementReader Reader;
          public ShapeImpl.ClientAnchor Anchor;
          public ShapeImpl Shape;

          internal void ReadAttribute()
          {
            // editAs replaces the placement chosen from the element name; unknown editAs values
            // keep it. Other attributes go to CheckAttribute.
            if (this.Reader.CurrentLocalName() == "editAs")
            {
              switch (((XmlPartReader) this.Reader).GetValue())
              {
                case "absolute":
                  this.Anchor.SetPlacementFlags((ShapeImpl.AnchorPlacement) (short) 3);
                  return;
                case "oneCell":
                  this.Anchor.SetPlacementFlags((ShapeImpl.AnchorPlacement) (short) 2);
                  return;
                case "twoCell":
                  this.Anchor.SetPlacementFlags((ShapeImpl.AnchorPlacement) (short) 0);
                  return;
                default:
                  return;
              }
            }
            ((XmlPartReader) this.Reader).CheckAttribute();
          }

          internal void ReadChild()
          {
            switch (this.Reader.LocalName())
            {
              // Content inside AlternateContent is not read; the shape is marked unsupported and
              // the element skipped.
              case "AlternateContent":
                this.Shape.MarkUnsupported();
                this.Reader.SkipElement();
                break;
              // from and to give the two cell points of the anchor; pos and ext give its position
              // and size.
              case "from":
                this.Anchor.ReadCellAnchorPoint(this.Reader, true);
                break;
              case "to":
                this.Anchor.ReadCellAnchorPoint(this.Reader, false);
                break;
              case "pos":
                this.Anchor.ReadPosition(this.Reader);
                break;
              case "ext":
                this.Anchor.ReadExtent(this.Reader);
                break;
              // All shape kinds share one reader that fills the anchored shape.
              case "sp":
              case "pic":
              case "grpSp":
              case "cxnSp":
              case "graphicFrame":
                ShapeImpl.ShapeXmlCodec.ReadAnchoredShape(this.Shape, this.Reader);
                break;
              case "clientData":
                this.Anchor.ReadClientData(this.Reader);
                break;
              default:
                ((XmlPartReader) this.Reader).SkipIgnorable();
                break;
            }
          }
        }

        private sealed class ControlShapeHandler
        {
          public StyleElementReader Reader;

          /// <summary>
          /// Only controls inside an AlternateContent Choice are read; bare control elements and
          /// all other elements are skipped.
          /// </summary>
          internal void ReadElement()
          {
            switch (this.Reader.LocalName())
            {
              case "AlternateContent":
                this.Reader.ReadChildren(OpenXmlPackage.MarkupCompatibilityNamespace, new SimpleCallback(this.ReadAlternateContent));
                break;
              case "control":
                this.Reader.SkipElement();
                break;
              default:
                this.Reader.SkipElement();
                break;
            }
          }

          internal void ReadAlternateContent()
          {
            if (this.Reader.LocalName() == "Choice")
            {
              this.Reader.ReadChildren(OpenXmlPackage.WorksheetNamespace, new SimpleCallback(this.ReadChoice));
            }
            else
            {
              this.Reader.SkipElement();
              return;
            }
          }

          /// <summary>
          /// Inside Choice only control elements are read.
          /// </summary>
          internal void ReadChoice()
          {
            if (this.Reader.LocalName() == "control")
              ShapeCollection.ControlReaders.ReadControl(this.Reader);
            else
              this.Reader.SkipElement();
          }
        }

        private sealed partial class ControlAttributeReader
        {
          /// <summary>
          /// Filled by the attribute callback; ReadControl treats a null Shape or RelationshipId as
          /// a corrupt element.
          /// </summary>
          public StyleElementReader Reader;
          public ShapeImpl Shape;
          public string RelationshipId;
          public string ShapeName;
        }
      }
    }
  }
}
