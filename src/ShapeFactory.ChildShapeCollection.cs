/*
 * Keeps the direct child shapes of a sheet or group layer in a doubly linked list (First, Last,
 * _prev, _next) and keeps several counters in step with it. Count3 counts direct shapes. Index,
 * changed through AdjustIndex, also counts nested descendants and is propagated to every ancestor
 * layer. PendingChanges and Flags count the shapes whose cached sort key is Deferred or ComboBox,
 * and GetAt and IndexOf use them for a two-run numbering that relinking must not disturb. Shapes
 * with notes are registered in a CommentCollection, which looks comments up by cell, sorts them
 * lazily, and reads and writes the comments XML part. ShapeGroupMover swaps a shape for a detached
 * clone at the same list position, and PictureFormat2 turns stored crop fractions into point
 * offsets and resizes the shape to match.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

internal partial class ShapeFactory
{
    internal partial class ShapeImpl
    {
        internal partial class ChildShapeCollection
        {
            /// <summary>
            /// The chart, worksheet and workbook accessors below all reach the owning context
            /// through this one call.
            /// </summary>
            private ShapeCollection.ClientHandle GetContext()
            {
                return Context;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal ChartImpl GetChart()
            {
                // The as cast yields null, instead of throwing, when the context is a plain sheet
                // layer rather than a ChartImpl.
                return GetContext() as ChartImpl;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal Worksheet GetWorksheet()
            {
                return GetContext().Worksheet;
            }

            /// <summary>Workbook of the sheet that holds this layer.</summary>
            internal Workbook OwnerWorkbook()
            {
                return GetWorksheet().GetWorkbook();
            }

            /// <summary>
            /// Walks only the direct list from First along _next and does not step into any group's
            /// _childShapes itself.
            /// </summary>
            internal void PrepareShapesForSave()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    shape.PrepareForSave();
                }
            }

            /// <summary>
            /// Reads the fields in a fixed order: row, column, flags and shape id, each an unsigned
            /// 16-bit value, then optional text. The note is then attached to the shape with that
            /// id that was already read into the sheet drawing.
            /// </summary>
            internal void ReadNote(BiffRecordStream reader)
            {
                // The sheet drawing is fetched first because FindShape below resolves the shape id
                // against the shapes it already holds.
                DrawingRecords.DrawingStream layer = reader.GetSheetDrawing();
                int row = ((BiffStreamBase)reader).ReadUInt16();
                int col = ((BiffStreamBase)reader).ReadUInt16();
                Comment.CommentFlags flags = (Comment.CommentFlags)((BiffStreamBase)reader).ReadUInt16();
                ushort shapeId = ((BiffStreamBase)reader).ReadUInt16();

                // The shared TextBuilder is emptied so that text from an earlier record cannot
                // show up in this one. The value stays empty when the record ends after the shape
                // id.
                reader.TextBuilder.Resize(0);
                string value = "";
                // The text part exists only when bytes remain in the record. A record with just
                // the four fixed fields gives a note with empty text.
                if (reader.RemainingLength() != 0)
                {
                    int length = ((BiffStreamBase)reader).ReadUInt16();
                    // The options byte is passed unchanged to ReadStringChars together with the
                    // character count, and the characters are decoded there.
                    int options = ((BiffStreamBase)reader).ReadByte();
                    reader.ReadStringChars(length, options, ref reader.TextBuilder);
                    value = reader.TextBuilder.ToString();
                }

                // When no shape has this id, the whole record is dropped without any corruption
                // report.
                ShapeImpl shape = layer.FindShape(shapeId);
                if (shape != null)
                {
                    // A failed position check reports corrupt data through the reader, but the
                    // note is still assigned afterwards.
                    if (!関.셳(row, col))
                        reader.OnCorruptData();

                    Comment note = shape.Note;
                    // This runs before UpdateComments, which skips any shape whose IsUnsupported
                    // is set.
                    shape.ClearUnsupported();
                    note.Assign(row, col, flags, value);

                    // Registers the note in Data, creating the collection if this is the layer's
                    // first note.
                    UpdateComments(shape, true);
                }
            }

            /// <summary>
            /// Appends at the back of the list. The caller passes a shape that is not linked
            /// anywhere, and its _next is expected to be null already.
            /// </summary>
            internal void Add(ShapeImpl shape)
            {
                // An empty list has a null First. In that case the shape becomes both First and
                // Last.
                if (First != null)
                {
                    Last._next = shape;
                    shape._prev = Last;
                    Last = shape;
                }
                else
                    First = Last = shape;

                Count3++;

                // A plain shape adds 1. A group adds 1 plus its CurrentIndex so that the
                // ancestors' Index values also count its nested descendants. Example: a group
                // whose children report CurrentIndex 3 adds 4 here and in every Parent above.
                AdjustIndex((shape._childShapes == null ? 1 : shape._childShapes.CurrentIndex + 1));
                // Computes and caches the sort key, raises PendingChanges or Flags, and registers
                // the note of a Deferred shape.
                UpdateCounts(shape, 1);
            }

            /// <summary>
            /// Position counts direct shapes from the front starting at 0. A position at or past
            /// the end leaves nextShape null, so the shape is appended. Example: in a three-shape
            /// list, position 0 inserts before First and position 5 appends.
            /// </summary>
            internal void Insert(ShapeImpl shape, int position)
            {
                ShapeImpl nextShape = First;
                while (position != 0 && nextShape != null)
                {
                    position--;
                    nextShape = nextShape._next;
                }

                Insert(shape, nextShape);
            }

            /// <summary>
            /// Inserts before nextShape; a null nextShape appends at the end.
            /// </summary>
            internal void Insert(ShapeImpl shape, ShapeImpl nextShape)
            {
                ++Count3; // Increment number of shapes

                // The same Index step as in Add, so a group brings its nested descendants into
                // every ancestor's Index.
                AdjustIndex((shape._childShapes == null ? 1 : shape._childShapes.CurrentIndex + 1));

                // A group placed in front of a chart is put in the Deferred run and counted directly, so
                // it is not passed through the per-key update that would also register its
                // comment.
                if (shape.IsGroup && nextShape != null && nextShape.HasChartControl)
                {
                    shape._cachedSortedType = ChildSortKey.Deferred;
                    ++PendingChanges; // Increment number of charts
                }
                else
                    UpdateCounts(shape, 1);

                // The counters are updated before linking. InsertBefore only relinks the shape and
                // clears the position bookmarks.
                InsertBefore(shape, nextShape);
            }

            /// <summary>
            /// Splices the group's children into this list directly after the group shape. The
            /// group shape itself stays in the list but stops being a group.
            /// </summary>
            internal void Ungroup(ShapeImpl shape)
            {
                ChildShapeCollection children = shape._childShapes;

                // The direct child count is read before the splice, which clears the shape's
                // _childShapes.
                int count = children.Count3;

                // Only a group that is itself chart-keyed folds its children's Deferred count into
                // this layer.
                if (shape.HasChartControl)
                    PendingChanges += children.PendingChanges;

                // children.First and children.Last are dereferenced, so the group must hold at
                // least one child.
                children.First._prev = shape;

                ShapeImpl nextShape = shape._next;
                // When the group was the last shape, its last child becomes this list's Last.
                if (nextShape != null)
                {
                    nextShape._prev = children.Last;
                    children.Last._next = nextShape;
                }
                else
                    Last = children.Last;

                shape._next = children.First;
                // With _childShapes null, later Add and Remove calls treat this shape as a plain
                // shape worth 1.
                shape._childShapes = null;

                // Add the count at the end
                Count3 += count;
                // Index is not changed because the group already contributed its descendants to
                // it. The bookmarks are cleared here because the splice bypasses Unlink and
                // InsertBefore.
                ResetBookmarks();
            }

            /// <summary>
            /// A later position in the list is drawn in front, so moving one step toward Last
            /// brings the shape forward.
            /// </summary>
            internal void BringForward(ShapeImpl shape)
            {
                // Move a shape down, i.e. swap with next shape.
                ShapeImpl next = shape._next;
                if (next != null)
                {
                    // When next is the last shape, nextNext is null and InsertBefore appends,
                    // which makes the shape Last.
                    ShapeImpl nextNext = next._next;

                    // Remove the shape from it's current position
                    Unlink(shape);

                    // Put it in it's new position
                    InsertBefore(shape, nextNext);
                }
            }

            internal void BringToFront(ShapeImpl shape)
            {
                // A shape that is already Last (null _next) is left where it is.
                if (shape._next != null)
                {
                    // Remove the shape from it's current position
                    Unlink(shape);

                    // Put it at the end (position null)
                    InsertBefore(shape, null);
                }
            }

            internal void 왦()
            {
                GetWorksheet().cjl();
            }

            /// <summary>
            /// Depth-first walk in which a group is tested before its own children. The index is
            /// passed by ref through the recursion, and the caller must size objects for every
            /// match.
            /// </summary>
            internal void CollectIn(ShapeRange criteria, ShapeImpl[] objects, ref int index)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    if (criteria.Contains(shape))
                        objects[index++] = shape;
                    if (shape.IsGroup)
                        shape.ChildShapes.CollectIn(criteria, objects, ref index);
                }
            }

            /// <summary>
            /// First is dereferenced, so the list must not be empty.
            /// </summary>
            internal AutoShapeType GetAutoShapeType()
            {
                // Optimize for common path
                AutoShapeType type = First.AutoShapeType;
                // When First is already Mixed, the scan is skipped and Mixed is returned.
                // Otherwise the first differing shape ends the scan with Mixed.
                if (type != AutoShapeType.Mixed)
                {
                    for (ShapeImpl shape = First._next; shape != null; shape = shape._next)
                    {
                        if (shape.AutoShapeType != type)
                            return AutoShapeType.Mixed;
                    }
                }
                return type;
            }

            /// <summary>
            /// Array size is taken from Count, which must be at least the number of direct shapes.
            /// </summary>
            internal ShapeRange ToShapeRange()
            {
                // Slots beyond the number of direct shapes stay null when Count is larger than
                // that number.
                ShapeImpl[] objects = new ShapeImpl[Count];
                int index = 0;
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    objects[index++] = shape;

                return new ShapeRange(GetContext(), (IShape[])objects, false);
            }

            /// <summary>
            /// Returns the position that GetAt uses for this shape: in its own run, counting nested
            /// descendants, and after the standard run when the shape is Deferred.
            /// </summary>
            internal int IndexOf(ShapeImpl shape)
            {
                ChildSortKey sortKey = ComputeSortKey(shape);
                bool chart = (sortKey == ChildSortKey.Deferred);
                // A nested shape starts one past its parent group's position. A direct shape
                // starts at 0.
                int result = shape.IsChild ? IndexOf(shape._parentGroup) + 1 : 0;

                while ((shape = shape._prev) != null)
                {
                    // Each earlier shape with the same key adds 1 plus its nested descendants. A
                    // Deferred shape also adds the descendants of earlier groups from other runs.
                    // Example: a Deferred shape preceded by a Normal group with CurrentIndex 2 and
                    // by one plain Deferred shape gets 2 + 1 = 3. With GetTotalCount() 10 and
                    // PendingChanges 3, the offset below brings it to 10.
                    if (sortKey == ComputeSortKey(shape))
                    {
                        if (shape._childShapes != null)
                            result += shape._childShapes.CurrentIndex;
                        result++;
                    }
                    else if (chart && shape._childShapes != null)
                        result += shape._childShapes.CurrentIndex;
                }

                // Deferred shapes are numbered after all standard shapes, so the standard count is
                // added as an offset.
                if (chart)
                    result += (GetTotalCount() - PendingChanges);

                return result;
            }

            /// <summary>
            /// Re-inserting before its old predecessor moves the shape one step toward First. The
            /// First shape is left as it is.
            /// </summary>
            internal void SendBackward(ShapeImpl shape)
            {
                if (shape._prev != null)
                {
                    ShapeImpl prev = shape._prev;

                    // Remove from current position
                    Unlink(shape);

                    // Insert at new position
                    InsertBefore(shape, prev);
                }
            }

            /// <summary>
            /// A shape that is not First is unlinked and re-inserted before the current First,
            /// which makes it First.
            /// </summary>
            internal void SendToBack(ShapeImpl shape)
            {
                if (shape._prev != null)
                {
                    // Remove from current position
                    Unlink(shape);

                    // Insert at new position
                    InsertBefore(shape, First);
                }
            }

            internal bool Contains(ShapeImpl shape)
            {
                // Compares the shape's owning list by reference, so no walk of this list is
                // needed.
                return shape.ParentShapesList == this;
            }

            /// <summary>
            /// The constructor's result is discarded, and the new collection reaches the caller
            /// through the ref list parameter. Clones are appended with Add, so the new list's
            /// counters and comments are built the same way as for any other added shape.
            /// </summary>
            internal ChildShapeCollection CloneTo(ShapeCollection shapes, ChildShapeCollection parent, ShapeImpl parentShape, ref ChildShapeCollection list)
            {
                new ChildShapeCollection(shapes.GetOwner(), parent, ref list);

                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    // Shapes for which IsInternalControl is set are not copied.
                    if (!shape.IsInternalControl)
                        list.Add(shape.Clone(shapes.GetWorkbook(), shapes, parentShape));
                }

                return list;
            }

            /// <summary>
            /// Records every direct shape whose note lies in the cell range, together with a
            /// detached clone and the shape's list position, for later use by ShapeGroupMover.
            /// </summary>
            internal void CollectNoteMovers(int firstRow, int firstCol, int lastRow, int lastCol, ref List<ShapeGroupMover> founds)
            {
                // Position is raised for every shape, including those without a note, so it
                // matches the Insert(shape, position) numbering that ReplaceOriginal uses.
                int position = 0;
                ShapeImpl shape = First;
                while (shape != null)
                {
                    Comment note = shape.Note;
                    if (note != null && note.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                    {
                        // The clone is made with a null collection and a null parent, so it is not
                        // linked into any layer.
                        ShapeImpl parentSheetShape = shape.Clone(GetWorksheet(), null, null);
                        // The list is created on the first match only, so founds stays null when
                        // nothing matches.
                        if (founds == null)
                            founds = new List<ShapeGroupMover>();
                        founds.Add(new ShapeGroupMover(shape, parentSheetShape, position));
                    }
                    shape = shape._next;
                    position++;
                }
            }

            /// <summary>
            /// Rebuilds the cached keys and PendingChanges from scratch. Here only chart controls
            /// become Deferred and every other shape becomes Normal, and Flags is not touched.
            /// </summary>
            internal void RecomputeSortKeys()
            {
                int numCharts = 0;
                // This walk follows the Next property, while the other walks in this class follow
                // the _next field.
                for (ShapeImpl shape = First; shape != null; shape = shape.Next)
                {
                    ChildSortKey chart = ChildSortKey.Normal;
                    if (shape.HasChartControl)
                    {
                        numCharts++;
                        chart = ChildSortKey.Deferred;
                    }
                    shape._cachedSortedType = chart;
                }

                PendingChanges = numCharts;
            }

            internal void RefreshBounds()
            {
                ShapeImpl nextNextShape = null;

                for (ShapeImpl shape = First; shape != null; shape = nextNextShape)
                {
                    // The successor is captured before RefreshState runs. If that call unlinks the
                    // shape, Unlink nulls its _next, and following _next afterwards would end the
                    // walk early.
                    nextNextShape = shape._next;
                    shape.RefreshState();
                }
            }

            /// <summary>
            /// Each direct shape does its own search. The first non-null result in list order wins,
            /// and null is returned for an empty list or when nothing matches.
            /// </summary>
            internal ShapeImpl FindByMsoID(int wid)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    ShapeImpl child = shape.FindByMsoID(wid);
                    if (child != null)
                        return child;
                }
                return null;
            }

            internal ShapeImpl FindByObjID(int objectId)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    ShapeImpl child = shape.FindByObjID(objectId);
                    if (child != null)
                        return child;
                }
                return null;
            }

            /// <summary>
            /// The search runs through each direct shape's own FindByNameProperty. FindByName
            /// below, by contrast, only compares the direct shapes.
            /// </summary>
            internal ShapeImpl FindByNameProperty(string name)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    ShapeImpl child = shape.FindByNameProperty(name);
                    if (child != null)
                        return child;
                }
                return null;
            }

            /// <summary>
            /// The same adjuster instance is handed to every direct shape in list order.
            /// </summary>
            internal void AdjustReferences(FormulaCore.FormulaAdjuster callback)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.AdjustReferences(callback);
            }

            internal void AttachAll()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.Attach();
            }

            internal void Refresh()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.RefreshState();
            }

            /// <summary>
            /// ForEachRecursive lets each shape apply the action through its own ForEachShape,
            /// while ForEach below calls the action on direct shapes only.
            /// </summary>
            internal void ForEachRecursive(Action<ShapeImpl> action)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.ForEachShape(action);
            }

            internal void ForEach(Action<ShapeImpl> action)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    action(shape);
            }

            /// <summary>
            /// oldBounds and newBounds are passed by ref, so every shape adds to the same two
            /// rectangles.
            /// </summary>
            internal void CollectBounds(ShapeBoundsSink source, RenderDevice offset, bool flag, ref GridRect oldBounds, ref GridRect newBounds)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.CollectBounds(source, offset, flag, ref oldBounds, ref newBounds);
            }

            internal void CollectBounds(ShapeBoundsSink source, RenderDevice offset, bool flag)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.CollectBounds(source, offset, flag);
            }

            /// <summary>
            /// The current rectangle is passed by ref, so each child's bounds accumulate into it.
            /// </summary>
            internal void CollectBounds(ShapeBoundsSink source, RenderDevice offset, ref IntRect current)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.CollectChildBounds(source, offset, ref current);
            }

            internal void UpdateLayoutState(ref GridRect bounds)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.UpdateLayoutState(ref bounds);
            }

            internal void Attach()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.Attach();
            }

            internal void Detach()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.Detach();
            }

            internal void PrepareForSave()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.PrepareForSave();
            }

            internal ShapeImpl GetLast()
            {
                return Last;
            }

            /// <summary>
            /// Stops at the first shape that needs a layout update. An empty list gives false.
            /// </summary>
            internal bool NeedsUpdate()
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    if (shape.NeedsLayoutUpdate())
                        return true;
                }
                return false;
            }

            internal void OnCellsShifted(int firstRow, int firstCol, int lastRow, int lastCol, bool isInserting, bool copyRowHeight, bool updateAnchors)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.OnCellsShifted(firstRow, firstCol, lastRow, lastCol, isInserting, copyRowHeight, updateAnchors);
            }

            internal void OnSheetChanged(bool isInserting, bool updateAnchors)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                    shape.OnSheetChanged(isInserting, updateAnchors);
            }

            /// <summary>
            /// Zero-based. A negative position never reaches 0 and, like a position past the end,
            /// runs off the list and throws.
            /// </summary>
            internal ShapeImpl GetShapeAt(int position)
            {
                ShapeImpl shape = First;
                while (shape != null)
                {
                    if (position == 0)
                        return shape;
                    position--;
                    shape = shape._next;
                }
                throw new ArgumentOutOfRangeException("Invalid group shape index.");
            }

            /// <summary>
            /// Only direct shapes are compared, and the first match in list order is returned.
            /// </summary>
            internal ShapeImpl FindByName(string name)
            {
                for (ShapeImpl shape = First; shape != null; shape = shape._next)
                {
                    if (shape.NameEquals(name))
                        return shape;
                }
                return null;
            }

            /// <summary>
            /// The delta climbs the whole Parent chain, so every ancestor's Index includes it.
            /// Example: adding a plain shape to a group two levels below the sheet raises three
            /// Index values by 1.
            /// </summary>
            internal void AdjustIndex(int delta)
            {
                Index += delta;
                if (Parent != null)
                    Parent.AdjustIndex(delta);
            }

            /// <summary>
            /// Keeps the per-key counters in step with a shape joining (delta +1) or leaving (delta
            /// -1); Deferred shapes also add or drop their comment.
            /// </summary>
            internal void UpdateCounts(ShapeImpl shape, int delta)
            {
                // The key is cached on the shape so that FindByKey can read it through GetSortKey
                // without recomputing it. A Normal key changes no counter.
                ChildSortKey sortKey = shape._cachedSortedType = ComputeSortKey(shape);
                switch (sortKey)
                {
                    case ChildSortKey.Deferred:
                        {
                            PendingChanges += delta;
                            UpdateComments(shape, delta > 0);
                            break;
                        }
                    case ChildSortKey.ComboBox:
                        {
                            Flags += delta;
                            break;
                        }
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal int GetTotalCount()
            {
                // The total leaves out ComboBox-keyed shapes. Of the remaining shapes, GetAt
                // numbers the standard run first and the Deferred ones after it.
                return Count - Flags;
            }

            /// <summary>
            /// Positions are split into two runs: non-chart-sorted shapes first, then the Deferred
            /// ones counted by PendingChanges. Example: GetTotalCount() - PendingChanges = 4 standard shapes,
            /// so position 6 is the third Deferred shape.
            /// </summary>
            internal ShapeImpl GetAt(int position)
            {
                // When every direct shape lies in one run, no split is needed, and the indexer
                // resolves the position directly.
                int standardCount = GetTotalCount() - PendingChanges;
                if (standardCount == Count3 || PendingChanges == Count3)
                    return this[position];

                // Each run keeps its own bookmark and bookmark position: Head with Version for the
                // standard run, and Tail with Revision for the Deferred run.
                if (position < standardCount)
                    return FindByKey(ChildSortKey.Normal, position, ref Head, ref Version, standardCount);
                else
                    return FindByKey(ChildSortKey.Deferred, position - standardCount, ref Tail, ref Revision, PendingChanges);
            }

            /// <summary>
            /// Walks from the run's bookmark, or from the nearer list end when there is no
            /// bookmark, and counts only shapes whose cached key is sortKey. The shape it reaches
            /// is stored as the new bookmark, so sequential lookups step only a short way. Example:
            /// bookmarkCount 6 and position 4, which is more than 3, starts from Last. When Last
            /// has the key it is position 5, and one step back finds position 4.
            /// </summary>
            private ShapeImpl FindByKey(ChildSortKey sortKey, int position, ref ShapeImpl bookmark, ref int bookmarkPosition, int bookmarkCount)
            {
                ShapeImpl shape = bookmark;
                int foundPosition = bookmarkPosition;
                if (shape == null)
                {
                    if (position > (bookmarkCount >> 1))
                    {
                        shape = Last;
                        // When Last is not in the run it is given bookmarkCount, one past the
                        // final run position, so the first matching shape found walking back gets
                        // bookmarkCount - 1.
                        foundPosition = (GetSortKey(shape) == sortKey) ? bookmarkCount - 1 : bookmarkCount;
                    }
                    else
                    {
                        shape = First;
                        // A First that is not in the run counts as -1, so the first matching shape
                        // found walking forward gets 0.
                        foundPosition = (GetSortKey(shape) == sortKey ? 0 : -1);
                    }
                }

                if (position > foundPosition)
                {
                    // Because || short-circuits, the position counter moves only on shapes of the
                    // wanted run, and the loop stops at a run shape whose counted position equals
                    // the target.
                    do
                        shape = shape._next;
                    while (GetSortKey(shape) != sortKey || position != ++foundPosition);
                }
                else if (position < foundPosition)
                {
                    // Mirrors the forward walk: the counter drops only on shapes of the run.
                    do
                        shape = shape._prev;
                    while (GetSortKey(shape) != sortKey || position != --foundPosition);
                }
                else
                    return shape;

                bookmark = shape;
                bookmarkPosition = foundPosition;
                return shape;
            }

            /// <summary>
            /// Sort key rules: chart controls and comments go in the Deferred run; combo boxes split by
            /// value source kind; anything else is standard.
            /// </summary>
            internal static ChildSortKey ComputeSortKey(ShapeImpl shape)
            {
                // A chart control is Deferred whatever its obj record says.
                if (shape.HasChartControl)
                    return ChildSortKey.Deferred;

                ObjRecord obj = shape._obj;
                if (obj != null)
                {
                    switch (obj.GetObjType())
                    {
                        case ObjRecord.ObjType.ComboBox:
                            {
                                // A combo box with no value source is standard, one fed by data
                                // validation is Deferred, and every other value source gives
                                // ComboBox, which Flags counts.
                                switch (obj.GetValueSource())
                                {
                                    case ObjRecord.ValueSourceKind.None:
                                        return ChildSortKey.Normal;
                                    case ObjRecord.ValueSourceKind.DataValidation:
                                        return ChildSortKey.Deferred;
                                    default:
                                        return ChildSortKey.ComboBox;
                                }
                            }
                        case ObjRecord.ObjType.Comment:
                            {
                                return ChildSortKey.Deferred;
                            }
                    }
                }
                return ChildSortKey.Normal;
            }

            private ChildSortKey GetSortKey(ShapeImpl shape)
            {
                // Reads the key that UpdateCounts, the chart branch of Insert or RecomputeSortKeys
                // cached on the shape. It is only meaningful after one of them has run.
                return shape._cachedSortedType;
            }

            private void ResetBookmarks()
            {
                // Version and Revision are not cleared. FindByKey ignores them while the matching
                // bookmark is null and recomputes the start position from a list end.
                Tail = null;
                CachedShape = Head = null;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal CommentCollection GetComments()
            {
                return Data;
            }

            /// <summary>
            /// Shapes marked unsupported and shapes without a note are ignored.
            /// </summary>
            private void UpdateComments(ShapeImpl shape, bool add)
            {
                if (!shape.IsUnsupported)
                {
                    Comment note = shape.Note;
                    if (note != null)
                    {
                        if (add)
                        {
                            // The collection is created on the first added note and dropped again
                            // when the last one is removed, so GetComments returns null for a
                            // layer without notes.
                            if (Data == null)
                                Data = new CommentCollection(this);
                            Data.AddNote(note);
                        }
                        else
                        {
                            // The remove path dereferences Data, so it relies on the same note
                            // having been added earlier.
                            Data.RemoveNote(note);
                            if (Data.Count == 0)
                                Data = null;
                        }
                    }
                }
            }

            /// <summary>
            /// Removal reverses insertion: unlink, drop the count, shrink parent indexes by the
            /// shape plus its nested descendants, then undo the per-key counters.
            /// </summary>
            internal void Remove(ShapeImpl child)
            {
                // Unlinking first clears the shape's links and the bookmarks before the counters
                // are reduced.
                Unlink(child);
                --Count3;
                // Mirrors the Add step. Example: removing a group whose children report
                // CurrentIndex 2 subtracts 3 from this Index and from every ancestor's Index.
                AdjustIndex(-(child._childShapes == null ? 1 : child._childShapes.CurrentIndex + 1));
                UpdateCounts(child, -1);
            }

            /// <summary>
            /// Works at either end by moving First or Last. The shape must belong to this list,
            /// because a middle shape's _prev and _next are dereferenced.
            /// </summary>
            internal void Unlink(ShapeImpl shape)
            {
                if (First == shape)
                    First = shape._next;
                else
                    shape._prev._next = shape._next;

                if (Last == shape)
                    Last = shape._prev;
                else
                    shape._next._prev = shape._prev;

                // Cleared links let the shape be inserted again at once, which the reordering
                // methods do.
                shape._prev = shape._next = null;
                ResetBookmarks();
            }

            /// <summary>
            /// Only relinks the shape. No counter changes, which lets the Bring and Send methods
            /// reorder shapes without affecting Count3, Index or the run counts.
            /// </summary>
            internal void InsertBefore(ShapeImpl shape, ShapeImpl nextShape)
            {
                if (nextShape == null)
                {
                    // In the append case shape._next is not written, so the shape passed in must
                    // already have a null _next, as Unlink and a fresh shape leave it.
                    shape._prev = Last;
                    if (Last != null)
                        Last._next = shape;
                    Last = shape;
                    if (First == null)
                        First = shape;
                }
                else
                {
                    shape._prev = nextShape._prev;
                    shape._next = nextShape;
                    nextShape._prev = shape;
                    if (shape._prev != null)
                        shape._prev._next = shape;
                    else
                        First = shape;
                }
                // Every insertion shifts positions, so both run bookmarks are cleared.
                ResetBookmarks();
            }

            /// <summary>
            /// Run of a child shape: Normal shapes come first, Deferred ones (chart controls, comments)
            /// after them, counted by PendingChanges; 삾 marks combo boxes counted by Flags.
            /// </summary>
            internal enum ChildSortKey : byte
            {
                Normal = 0,
                Deferred = 1,
                ComboBox = 2
            }

            internal partial class CommentCollection : HashedItem<Comment>.ItemHashSet, IComparer<Comment>
            {
                private readonly ChildShapeCollection owner;
                /// <summary>
                /// Comments in Comment.CompareTo order. Null marks the array as stale until
                /// EnsureSorted rebuilds it.
                /// </summary>
                private Comment[] sortedComments;
                private Comment searchKey = new Comment((TextBody.ITextBodyHost)null); // Temporary note used for comparing and finding

                internal CommentCollection(ChildShapeCollection owner)
                    : base(0)
                {
                    this.owner = owner;
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal Comment GetAt(int index)
                {
                    // The index refers to the sorted order, which is rebuilt first when an add or
                    // remove has marked it stale.
                    EnsureSorted();
                    return sortedComments[index];
                }

                internal void AddNote(Comment note)
                {
                    Add(note);
                    // Marks the order stale so the next ordered read sorts again with the new note
                    // included.
                    MarkDirty();
                }

                /// <summary>
                /// Deletes the owner shapes of comments inside the range. A one-cell range uses a
                /// single hash lookup, and a larger range scans the sorted array.
                /// </summary>
                internal void Shift(int firstRow, int firstCol, int lastRow, int lastCol)
                {
                    Comment note;
                    if (TryGetSingle(firstRow, firstCol, lastRow, lastCol, out note))
                    {
                        if (note != null)
                        {
                            // Delete a single shape
                            note.OwnerShape.Delete();
                        }
                    }
                    else
                    {
                        // Delete multiple shapes
                        EnsureSorted();
                        // The foreach keeps the array it started with, so a delete that resets
                        // sortedComments through MarkDirty does not disturb the loop.
                        foreach (Comment comment in sortedComments)
                        {
                            if (comment.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                                comment.OwnerShape.Delete();
                        }
                    }
                }

                /// <summary>
                /// Copies every comment in the source range to the matching cells of the
                /// destination range. A one-cell source uses a direct lookup instead of a scan.
                /// </summary>
                internal void CopyFrom(ShapeCollection shapes, ShapeImpl sheetShape, int firstRow, int firstCol, int lastRow, int lastCol, int firstRowDest, int firstColDest, int lastRowDest, int lastColDest, bool transpose)
                {
                    Comment note;
                    if (TryGetSingle(firstRow, firstCol, lastRow, lastCol, out note))
                    {
                        if (note != null)
                        {
                            // Copy single shape
                            CopyComment(shapes, sheetShape, note, firstRow, firstCol, lastRow, lastCol, firstRowDest, firstColDest, lastRowDest, lastColDest, transpose);
                        }
                    }
                    else
                    {
                        // Copy multiple shapes
                        EnsureSorted();
                        foreach (Comment comment in sortedComments)
                        {
                            if (comment.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                                CopyComment(shapes, sheetShape, comment, firstRow, firstCol, lastRow, lastCol, firstRowDest, firstColDest, lastRowDest, lastColDest, transpose);
                        }
                    }
                }

                private static void CopyComment(ShapeCollection shapes, ShapeImpl sheetShape, Comment note, int firstRow, int firstCol, int lastRow, int lastCol, int firstRowDest, int firstColDest, int lastRowDest, int lastColDest, bool transpose)
                {
                    // The note's offset inside the source range is added to the destination start,
                    // and the source height and width become the tiling steps. Transpose swaps the
                    // two. Example: source rows 2 to 3, column 1, note at (3, 1), destination from
                    // (10, 5): the steps are 2 and 1 and the first copy goes to (11, 5).
                    // Transposed, the steps are 1 and 2 and the first copy goes to (10, 6).
                    int noteRow = note.Row;
                    int noteCol = note.Column;
                    ShapeImpl parentShape = note.OwnerShape;
                    if (!transpose)
                        CopyCommentTo(shapes, sheetShape, parentShape, note, lastRow - firstRow + 1, lastCol - firstCol + 1, firstRowDest + noteRow - firstRow, firstColDest + noteCol - firstCol, firstRowDest, firstColDest, lastRowDest, lastColDest);
                    else
                        CopyCommentTo(shapes, sheetShape, parentShape, note, lastCol - firstCol + 1, lastRow - firstRow + 1, firstRowDest + noteCol - firstCol, firstColDest + noteRow - firstRow, firstRowDest, firstColDest, lastRowDest, lastColDest);
                }

                /// <summary>
                /// Places one copy every rowStep rows and every colStep columns until past the
                /// destination's last row and column, so a destination larger than the source gets
                /// several copies.
                /// </summary>
                private static void CopyCommentTo(ShapeCollection shapes, ShapeImpl sheetShape, ShapeImpl copyShape, Comment note, int rowStep, int colStep, int row, int col, int firstRowDest, int firstColDest, int lastRowDest, int lastColDest)
                {
                    int initialCol = col;
                    ChildShapeCollection sheetShapes = shapes.EnsureChildShapes();
                    for (; row <= lastRowDest; row += rowStep)
                    {
                        // Deltas are taken against the original note's cell and added to the
                        // clone's cell.
                        int noteDeltaRow = row - note.Row;
                        for (; col <= lastColDest; col += colStep)
                        {
                            ShapeImpl newParentShape = copyShape.Clone(shapes.GetWorkbook(), shapes, sheetShape);
                            // Each copy starts hidden.
                            newParentShape.SetVisible(false);

                            Comment newNote = newParentShape.Note;
                            newNote.Row = newNote.Row + noteDeltaRow;

                            int noteDeltaCol = col - note.Column;
                            newNote.Column = newNote.Column + noteDeltaCol;

                            double left, top, width, height;
                            // The position comes from the new cell. When the original has an
                            // anchor, its width and height replace the computed size.
                            newParentShape.Worksheet.GetCommentPosition(newNote.Row, newNote.Column, out left, out top, out width, out height);
                            if (copyShape._clientAnchor != null)
                            {
                                // Use same size as original note
                                width = copyShape._clientAnchor.Width();
                                height = copyShape._clientAnchor.Height();
                            }
                            newParentShape._clientAnchor.SetBoundsAndGrow(left, top, width, height);

                            // Adding through the collection updates its counters and registers the
                            // copy's note when its key is Deferred.
                            sheetShapes.Add(newParentShape);
                            newParentShape.NotifyChanged(ShapeChange.Added);
                        }
                        // The column is reset to the first copy's column before the next row of
                        // copies.
                        col = initialCol;
                    }
                }

                internal Comment Find(int row, int col)
                {
                    // The single searchKey is rewritten and used as the probe for the base set's
                    // indexer.
                    searchKey.Row = row;
                    searchKey.Column = col;
                    return this[searchKey];
                }

                /// <summary>
                /// Adds every comment in the range to founds, keyed by cell. founds is created only
                /// when something is found.
                /// </summary>
                internal void Collect(ref GridRect range, ref Dictionary<CellAddress, Comment> founds, bool isPrint)
                {
                    int firstRow = range.MinRow;
                    int firstCol = range.MinColumn;
                    int lastRow = range.MaxRow;
                    int lastCol = range.MaxColumn;
                    Comment single;
                    if (TryGetSingle(firstRow, firstCol, lastRow, lastCol, out single))
                    {
                        if (single != null)
                        {
                            AddFound(single, ref founds, isPrint);
                            return;
                        }
                    }
                    else
                    {
                        // Handle multiple shapes in the range
                        Dictionary<CellAddress, Comment> localFounds = founds;
                        ForEachUnordered(delegate(Comment note)
                        {
                            if (note.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                                AddFound(note, ref localFounds, isPrint);
                        });
                        founds = localFounds;
                    }
                }

                /// <summary>
                /// Dictionary.Add throws when founds already holds an entry for the same cell.
                /// </summary>
                private void AddFound(Comment note, ref Dictionary<CellAddress, Comment> founds, bool isPrint)
                {
                    if (founds == null)
                        founds = new Dictionary<CellAddress, Comment>();
                    founds.Add(new CellAddress(note.Row, note.Column), note);

                    // Only visible notes get their anchor resolved: height and row anchor for
                    // printing, and column anchor and width otherwise.
                    if (note.Visible)
                    {
                        ClientAnchor anchor = note.OwnerShape._clientAnchor;
                        if (isPrint)
                        {
                            anchor.ResolveHeight(true);
                            anchor.ResolveRowAnchor(true);
                        }
                        else
                        {
                            anchor.ResolveColumnAnchor();
                            anchor.ResolveWidth();
                        }
                    }
                }

                /// <summary>
                /// Passes both flags to CheckVisibility for each comment in the range, so they
                /// accumulate across comments.
                /// </summary>
                internal void Check(int firstRow, int firstCol, int lastRow, int lastCol, ref bool fAutoSize, ref bool fAutoPosition)
                {
                    Comment note;
                    if (TryGetSingle(firstRow, firstCol, lastRow, lastCol, out note))
                    {
                        if (note != null)
                        {
                            note.CheckVisibility(ref fAutoSize, ref fAutoPosition);
                            return;
                        }
                    }
                    else
                    {
                        // The ref flags cannot be captured by the anonymous method, so they go
                        // through locals and are copied back afterwards.
                        bool localfAutoSize = fAutoSize;
                        bool localAutoPosition = fAutoPosition;
                        ForEachUnordered(delegate(Comment comment)
                        {
                            if (comment.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                                comment.CheckVisibility(ref localfAutoSize, ref localAutoPosition);
                        });
                        fAutoSize = localfAutoSize;
                        fAutoPosition = localAutoPosition;
                    }
                }

                internal bool Contains(int firstRow, int firstCol, int lastRow, int lastCol)
                {
                    Comment note;
                    if (TryGetSingle(firstRow, firstCol, lastRow, lastCol, out note))
                    {
                        if (note != null)
                            return true;
                    }
                    else
                    {
                        // ForEachUnordered does not stop early, but once found is set it stays
                        // true.
                        bool found = false;
                        ForEachUnordered(delegate(Comment comment)
                        {
                            if (comment.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                                found = true;
                        });
                        return found;
                    }
                    return false;
                }

                internal void RemoveNote(Comment note)
                {
                    Remove(note);
                    MarkDirty();
                }

                internal void SetVisible(int firstRow, int firstCol, int lastRow, int lastCol, bool visible)
                {
                    Comment note;
                    // A one-cell range changes only the comment at that cell, if any. A larger
                    // range changes every comment inside it.
                    if (TryGetSingle(firstRow, firstCol, lastRow, lastCol, out note))
                    {
                        if (note != null)
                        {
                            note.Visible = visible;
                            return;
                        }
                    }
                    else
                    {
                        ForEachUnordered(delegate(Comment comment)
                        {
                            if (comment.WithinBounds(firstRow, firstCol, lastRow, lastCol))
                                comment.Visible = visible;
                        });
                    }
                }

                internal void ReadXml(StyleElementReader reader)
                {
                    // One state object carries the reader, this collection and the author list
                    // across the element callbacks. Authors stays null until an authors element
                    // has been read.
                    CommentsReadState state = new CommentsReadState();
                    state.Reader = reader;
                    state.Owner = this;
                    state.Authors = null;
                    state.Reader.ReadDescendants("comments", OpenXmlPackage.CommentsNamespace, new SimpleCallback(state.ReadRoot));
                }

                /// <summary>
                /// Writes the authors and then the comment list in sorted order. Each comment
                /// refers to its author by position.
                /// </summary>
                internal void WriteXml(XmlPartWriter writer)
                {
                    EnsureSorted();
                    writer.GetXmlWriter().WriteStartElement("comments", OpenXmlPackage.CommentsNamespace);

                    writer.WriteStartElement("authors");

                    int count = sortedComments.Length;
                    Dictionary<string, int> authorIndexes = new Dictionary<string, int>(1);
                    for (int i = 0; i < count; i++)
                    {
                        string author = sortedComments[i].Author;
                        int authorIndex;
                        // Authors are numbered in the order they first appear among the sorted
                        // comments. Example: authors A, B, A get indexes 0, 1, 0, and only A and B
                        // are written.
                        if (!authorIndexes.TryGetValue(author, out authorIndex))
                        {
                            // Put in author
                            authorIndexes.Add(author, authorIndexes.Count);
                            writer.WritePreservedTextElement("author", author);
                        }
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("commentList");
                    for (int i = 0; i < count; i++)
                    {
                        Comment note = sortedComments[i];
                        int authorIndex = authorIndexes[note.Author];
                        note.SaveText(writer, authorIndex);
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }

                internal void SaveTexts(BiffRecordStream reader)
                {
                    // The texts are written in sorted order, after an add or remove has forced a
                    // re-sort.
                    EnsureSorted();
                    for (int i = 0, count = sortedComments.Length; i < count; i++)
                        sortedComments[i].SaveText(reader);
                }

                private void EnsureSorted()
                {
                    if (sortedComments == null)
                    {
                        // The array from ValuesUnordered is sorted in place with this collection
                        // as the comparer. Zero or one comment needs no sort.
                        sortedComments = ValuesUnordered;
                        if (sortedComments.Length > 1)
                            SortHelper.Sort(sortedComments, 0, sortedComments.Length, this, true);
                    }
                }

                private void MarkDirty()
                {
                    sortedComments = null; // Marked as "dirty"
                }

                /// <summary>
                /// True means the range is a single cell, and then note may still be null when that
                /// cell has no comment. Callers do not fall back to a scan in that case.
                /// </summary>
                private bool TryGetSingle(int firstRow, int firstCol, int lastRow, int lastCol, out Comment note)
                {
                    if ((firstRow == lastRow) && (firstCol == lastCol))
                    {
                        note = Find(firstRow, firstCol);
                        return true;
                    }
                    note = null;
                    return false;
                }

                int IComparer<Comment>.Compare(Comment x, Comment y)
                {
                    // The sort order is whatever Comment.CompareTo defines.
                    return x.CompareTo(y);
                }

                private sealed class CommentsReadState
                {
                    public StyleElementReader Reader;
                    public FastList<string> Authors;
                    public CommentCollection Owner;

                    internal void ReadRoot()
                    {
                        // authorId attributes index into Authors, so the authors element has to be
                        // read before commentList.
                        switch (Reader.LocalName())
                        {
                            case "authors":
                                Authors = new FastList<string>();
                                Reader.ReadChildren(new SimpleCallback(ReadAuthor));
                                return;
                            case "commentList":
                                Reader.ReadChildren(new SimpleCallback(ReadComment));
                                return;
                            // Extension lists are skipped whole. Any other unknown element goes
                            // through SkipIgnorable.
                            case "extLst":
                                Reader.SkipElement();
                                return;
                            default:
                                ((XmlPartReader)Reader).SkipIgnorable();
                                return;
                        }
                    }

                    internal void ReadAuthor()
                    {
                        if (Reader.LocalName() == "author")
                        {
                            Authors.Add(Reader.ReadElementText());
                            return;
                        }
                        ((XmlPartReader)Reader).SkipIgnorable();
                    }

                    internal void ReadComment()
                    {
                        // Each comment element gets a fresh state, so its author and note never
                        // carry over from the previous element.
                        CommentReadState state = new CommentReadState();
                        state.Parent = this;
                        if (Reader.LocalName() == "comment")
                        {
                            state.Author = null;
                            state.Note = null;
                            Reader.ForEachAttribute(new SimpleCallback(state.ReadAttribute));
                            // Only a comment whose ref names a cell that already has a note is
                            // read. The XML supplies text for existing notes and creates none.
                            if (state.Note != null)
                            {
                                state.Note.Read(Reader, state.Author);
                                return;
                            }
                            Reader.SkipElement();
                            return;
                        }
                        ((XmlPartReader)Reader).SkipIgnorable();
                    }
                }

                private sealed partial class CommentReadState
                {
                    public string Author;
                    public Comment Note;
                    public CommentsReadState Parent;

                    /// <summary>
                    /// Reads one attribute of a comment element. An authorId outside the author
                    /// list is not range-checked here.
                    /// </summary>
                    internal void ReadAttribute()
                    {
                        // guid and shapeId are accepted and ignored. Every other unknown attribute
                        // goes through CheckAttribute.
                        StyleElementReader reader = Parent.Reader;
                        switch (reader.CurrentLocalName())
                        {
                            case "authorId":
                                Author = Parent.Authors.GetItem(((XmlPartReader)reader).ReadInt());
                                return;
                            case "ref":
                                // Both values start at -1 before ReadCellReference fills them.
                                int row = -1;
                                int column = -1;
                                reader.ReadCellReference(ref row, ref column);
                                Note = Parent.Owner.Find(row, column);
                                return;
                            case "guid":
                            case "shapeId":
                                break;
                            default:
                                ((XmlPartReader)reader).CheckAttribute();
                                break;
                        }
                    }
                }
            }
        }

        internal class ShapeGroupMover
        {
            /// <summary>
            /// The shape that stays in the list until ReplaceOriginal deletes it.
            /// </summary>
            private ShapeImpl originalShape;
            /// <summary>
            /// A clone linked into no layer, made by CollectNoteMovers.
            /// </summary>
            private ShapeImpl duplicatedShape;
            /// <summary>
            /// The original's list position counted from First, as numbered by Insert(shape,
            /// position).
            /// </summary>
            private int index;

            internal ShapeGroupMover(ShapeImpl originalShape, ShapeImpl duplicatedShape, int index)
            {
                this.originalShape = originalShape;
                this.duplicatedShape = duplicatedShape;
                this.index = index;
            }

            /// <summary>
            /// The undo record is dropped: the detached duplicate is deleted without notice.
            /// </summary>
            internal void DiscardDuplicate()
            {
                // Delete is called with false here, while ReplaceOriginal deletes the original
                // with the default call.
                this.duplicatedShape.Delete(false);
            }

            /// <summary>
            /// The original is deleted before the duplicate is re-attached at the saved index,
            /// which puts the duplicate back into the original's place. The sheet's shape collection is
            /// taken from the original before its delete clears it.
            /// </summary>
            internal void ReplaceOriginal()
            {
                ShapeCollection shapes = this.originalShape._shapes;
                this.originalShape.Delete();
                this.duplicatedShape._shapes = shapes;
                // The duplicate is parented to the sheet's root shape, which is created if it does
                // not exist yet.
                this.duplicatedShape._parentGroup = shapes.EnsureRootShape(true);
                // The duplicate was made without a collection, so it was not counted yet.
                shapes.AddShapeRefs(1);
                // Inserting at the saved position puts the duplicate where the original stood.
                shapes.EnsureChildShapes(true).Insert(this.duplicatedShape, this.index);
            }
        }

        internal class PictureFormat2 : IPictureFormat
        {
            private ShapeImpl shape;

            internal PictureFormat2(ShapeImpl shape)
            {
                this.shape = shape;
            }

            public double CropTop
            {
                // The crop is stored as a fraction of the source height, and the getter turns it
                // into points. Example: a fraction of 0.1 on a 200-point source gives 20.
                get
                {
                    this.CheckRead();
                    double val = shape._properties.GetDouble((global::ShapeProperty.PropertyId)256);
                    // An uncropped edge returns exactly 0 without computing the source size.
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.GetSourceHeight());
                }
                set
                {
                    // BeginChange runs first. The new total vertical crop in points is the new top
                    // value plus the current bottom crop, and the scale relates the displayed
                    // height to the visible part of the source.
                    this.BeginChange();
                    double val = this.GetSourceHeight();
                    double num = value + Scale(shape._properties.GetDouble((global::ShapeProperty.PropertyId)257), val);
                    double num2 = this.GetVerticalScale(val);
                    // Moving Top by the change in top crop keeps the bottom edge in place.
                    // Example: source 100, crops 10 and 20 points, height 70, scale 1. Setting 30
                    // moves Top down by 20, stores 0.3 and sets the height to 100 - 50 = 50.
                    if (this.IsFreeFloating())
                    {
                        double num3 = Scale(shape._properties.GetDouble((global::ShapeProperty.PropertyId)256), val) * num2;
                        this.AsShape().Top = this.AsShape().Top - num3 + value * num2;
                    }
                    // The fraction is stored before ApplyHeight, and the scale was computed from
                    // the old fractions.
                    shape._properties.SetDouble((global::ShapeProperty.PropertyId)256, ToFraction(value, val));
                    this.ApplyHeight(num * num2, val * num2);
                }
            }

            public double CropBottom
            {
                get
                {
                    this.CheckRead();
                    double val = shape._properties.GetDouble((global::ShapeProperty.PropertyId)257);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.GetSourceHeight());
                }
                set
                {
                    // Unlike CropTop, Top is not moved, so the shape shrinks or grows at its
                    // bottom edge.
                    this.BeginChange();
                    double val = this.GetSourceHeight();
                    double num = value + Scale(shape._properties.GetDouble((global::ShapeProperty.PropertyId)256), val);
                    double num2 = this.GetVerticalScale(val);
                    shape._properties.SetDouble((global::ShapeProperty.PropertyId)257, ToFraction(value, val));
                    this.ApplyHeight(num * num2, val * num2);
                }
            }

            public double CropLeft
            {
                get
                {
                    this.CheckRead();
                    double val = shape._properties.GetDouble((global::ShapeProperty.PropertyId)258);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.GetSourceWidth());
                }
                set
                {
                    // The horizontal counterpart of CropTop: a free-floating shape shifts Left so
                    // its right edge stays put.
                    this.BeginChange();
                    double val = this.GetSourceWidth();
                    double num = value + Scale(shape._properties.GetDouble((global::ShapeProperty.PropertyId)259), val);
                    double num2 = this.GetHorizontalScale(val);
                    if (this.IsFreeFloating())
                    {
                        double num3 = Scale(shape._properties.GetDouble((global::ShapeProperty.PropertyId)258), val) * num2;
                        this.AsShape().Left = this.AsShape().Left - num3 + value * num2;
                    }
                    shape._properties.SetDouble((global::ShapeProperty.PropertyId)258, ToFraction(value, val));
                    this.ApplyWidth(num * num2, val * num2);
                }
            }

            public double CropRight
            {
                get
                {
                    this.CheckRead();
                    double val = shape._properties.GetDouble((global::ShapeProperty.PropertyId)259);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.GetSourceWidth());
                }
                set
                {
                    // Like CropBottom, the position is left alone and only the right edge moves.
                    this.BeginChange();
                    double val = this.GetSourceWidth();
                    double num = value + Scale(shape._properties.GetDouble((global::ShapeProperty.PropertyId)258), val);
                    double num2 = this.GetHorizontalScale(val);
                    shape._properties.SetDouble((global::ShapeProperty.PropertyId)259, ToFraction(value, val));
                    this.ApplyWidth(num * num2, val * num2);
                }
            }

            /// <summary>The picture's image, held by the shape's picture property.</summary>
            internal ShapeFactory.Blip GetBlip()
            {
                return shape._properties[global::ShapeProperty.PropertyId.pib].Blip;
            }

            internal bool IsCropped()
            {
                // True when any of the four stored crop fractions is non-zero. ToFraction stores
                // an exact 0 for uncropped edges.
                return shape._properties.GetDouble((global::ShapeProperty.PropertyId)258) != 0.0 || shape._properties.GetDouble((global::ShapeProperty.PropertyId)256) != 0.0 || shape._properties.GetDouble((global::ShapeProperty.PropertyId)257) != 0.0 || shape._properties.GetDouble((global::ShapeProperty.PropertyId)259) != 0.0;
            }

            internal double GetSourceHeight()
            {
                double num;
                double num2;
                double num3;
                double num4;
                // The first two outputs are scaled by 72 and divided by the last two. The 0.5
                // floor keeps the later divisions by this size away from zero.
                shape.Worksheet.getZoomState().GetImageHandler().GetPictureSize(shape.PictureFormat, out num, out num2, out num3, out num4);
                return Math.Max(num2 * 72.0 / num4, 0.5);
            }

            internal double GetSourceWidth()
            {
                double num;
                double num2;
                double num3;
                double num4;
                shape.Worksheet.getZoomState().GetImageHandler().GetPictureSize(shape.PictureFormat, out num, out num2, out num3, out num4);
                return Math.Max(num * 72.0 / num3, 0.5);
            }

            internal double GetVerticalScale(double imageHeight)
            {
                // The top and bottom fractions are summed. A sum of exactly 1 leaves no visible
                // source, and 1 is returned instead of dividing by zero.
                double num = shape._properties.GetDouble((global::ShapeProperty.PropertyId)256) + shape._properties.GetDouble((global::ShapeProperty.PropertyId)257);
                if (num == 1.0)
                {
                    return 1.0;
                }
                // The ratio of displayed height to visible source height, rounded to two decimals.
                // Example: height 70 over 100 × 0.7 gives 1.
                return Math.Round(this.AsShape().Height / (imageHeight * (1.0 - num)), 2);
            }

            internal double GetHorizontalScale(double imageWidth)
            {
                double num = shape._properties.GetDouble((global::ShapeProperty.PropertyId)258) + shape._properties.GetDouble((global::ShapeProperty.PropertyId)259);
                if (num == 1.0)
                {
                    return 1.0;
                }
                return Math.Round(this.AsShape().Width / (imageWidth * (1.0 - num)), 2);
            }

            private void ApplyHeight(double cropped, double full)
            {
                // Aspect locking is switched off so that setting the height does not also change
                // the width, and the previous setting is restored afterwards.
                bool flag = shape.LockAspectRatio;
                shape.LockAspectRatio = false;
                // The result never falls below MinimumSize: 0.75 points for shapes tied to cells,
                // and 0 for free-floating ones.
                if (full - cropped > this.MinimumSize())
                {
                    this.AsShape().Height = full - cropped;
                }
                else
                {
                    this.AsShape().Height = this.MinimumSize();
                }
                shape.LockAspectRatio = flag;
            }

            private void ApplyWidth(double cropped, double full)
            {
                // The same pattern as ApplyHeight, for the width.
                bool flag = shape.LockAspectRatio;
                shape.LockAspectRatio = false;
                if (full - cropped > this.MinimumSize())
                {
                    this.AsShape().Width = full - cropped;
                }
                else
                {
                    this.AsShape().Width = this.MinimumSize();
                }
                shape.LockAspectRatio = flag;
            }

            public double Brightness
            {
                get
                {
                    this.CheckRead();
                    // The stored value is returned and set as is, with no scaling.
                    return shape._properties.GetDouble((global::ShapeProperty.PropertyId)265);
                }
                set
                {
                    this.BeginChange();
                    shape._properties.SetDouble((global::ShapeProperty.PropertyId)265, value);
                }
            }

            public double Contrast
            {
                get
                {
                    this.CheckRead();
                    return shape._properties.GetDouble((global::ShapeProperty.PropertyId)264);
                }
                set
                {
                    this.BeginChange();
                    shape._properties.SetDouble((global::ShapeProperty.PropertyId)264, value);
                }
            }

            public PictureColorType ColorType
            {
                get
                {
                    return PictureColorType.Automatic;
                }
                set
                {
                }
            }

            public SpreadsheetGear.Color TransparencyColor
            {
                get
                {
                    this.CheckRead();
                    Workbook palette = shape.Workbook;
                    // The workbook palette is passed to both reading and resolving the stored
                    // color.
                    return shape._properties.GetColor(palette, (global::ShapeProperty.PropertyId)263).GetColor(palette);
                }
                set
                {
                    this.BeginChange();
                    Workbook palette = shape.Workbook;
                    // The color is stored as a ThemeColor built from the value, with null as the
                    // second color.
                    shape._properties.SetColor(palette, (global::ShapeProperty.PropertyId)263, new ThemeColor(value), (ThemeColor)null);
                }
            }

            /// <summary>
            /// Both checks go through the shape's IShapePropertySource, which decides whether
            /// reading or writing is allowed.
            /// </summary>
            internal void CheckRead()
            {
                ((IShapePropertySource)shape).CheckRead();
            }

            private void BeginChange()
            {
                ((IShapePropertySource)shape).CheckWrite();
            }

            private bool IsFreeFloating()
            {
                // Placement is read through the IShape interface of the wrapped shape.
                return ((IShape)shape).Placement == Placement.FreeFloating;
            }

            private double MinimumSize()
            {
                if (this.IsFreeFloating())
                {
                    return 0.0;
                }
                return 0.75;
            }

            private IShape AsShape()
            {
                return shape;
            }

            /// <summary>
            /// Turns a stored fraction into points. ToFraction below divides by the same size to
            /// reverse it.
            /// </summary>
            private static double Scale(double fraction, double size)
            {
                return size * fraction;
            }

            /// <summary>
            /// A zero crop is stored as exactly 0, which IsCropped() and the getters test for.
            /// </summary>
            private static double ToFraction(double value, double size)
            {
                // A zero value skips the division and stores exactly 0.
                if (value == 0.0)
                {
                    return 0.0;
                }
                return value / size;
            }
        }
    }
}
