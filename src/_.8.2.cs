/*
 * Keeps a group's child shapes in a doubly linked list with per-kind counters and a comment
 * collection that is created on demand and sorted only when needed. It also applies picture crop,
 * brightness, contrast and transparency values stored in a shape's property bag, completes the
 * swap of a shape for its duplicate, and reads a sheet's records from a record stream. The list
 * class walks next links from the head to forward bulk calls to each child, and each insert or
 * unlink clears the cached cursors used for lookup by kind. Adding or removing a shape
 * reclassifies it and, for kind 비, keeps the comment collection in step. Comment XML is read and
 * written with an author table whose positions serve as authorId values.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class sg_팦 : sg_포
{
    internal partial class eu : IShape, IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍
    {
        internal partial class ajr
        {
            /// <summary>
            /// Walks the children from the head (gmr) through the bwb links and forwards the call
            /// to each one in list order. The overloads below that follow the same loop differ only
            /// in the arguments they pass on.
            /// </summary>
            internal void 븹(sg_폷 context, sg_즽 target, bool flag)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                    shape.븹(context, target, flag);
            }

            internal void 븹(sg_폷 context, sg_즽 target, ref sg_쪃 state)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                    shape.븹(context, target, ref state);
            }

            internal void 븹(ref sg_읠 range)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                    shape.븹(ref range);
            }

            /// <summary>
            /// Returns true at the first child whose 뺑() is true, so later children are not
            /// visited. An empty list returns false.
            /// </summary>
            internal bool 빚()
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                {
                    if (shape.뺑())
                        return true;
                }
                return false;
            }

            internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, bool first, bool second, bool third)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                    shape.븹(firstRow, firstColumn, lastRow, lastColumn, first, second, third);
            }

            /// <summary>
            /// Each child receives 비(first, second), not an overload of 븹.
            /// </summary>
            internal void 븹(bool first, bool second)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                    shape.비(first, second);
            }

            /// <summary>
            /// Counts every child whatever its kind. For example, index 2 on a three-shape list
            /// returns the third shape. A negative index never reaches zero and runs off the end,
            /// so it throws just as an index past the last child does.
            /// </summary>
            internal eu 빏(int index)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                {
                    if (index == 0)
                        return shape;
                    --index;
                }
                throw new ArgumentOutOfRangeException("Invalid group shape index.");
            }

            /// <summary>
            /// Returns the first child, in list order, that accepts the name through 비(name).
            /// Returns null when no child matches.
            /// </summary>
            internal eu 븹(string name)
            {
                for (eu shape = gmr; shape != null; shape = shape.bwb)
                {
                    if (shape.비(name))
                        return shape;
                }
                return null;
            }

            /// <summary>
            /// Adds delta to gms, then repeats the change on gmu and, through gmu's own call, on
            /// each owner above it. A removal passes -1, so every level's count drops by one.
            /// </summary>
            internal void 비(int delta)
            {
                gms += delta;
                if (gmu != null)
                    gmu.비(delta);
            }

            /// <summary>
            /// Stores the classification on shape.bwt so GetKind can read it later without
            /// reclassifying. A positive delta counts as an addition. Kind 비 adjusts gml and the
            /// comment collection, kind 빏 adjusts gmm, and kind 븹 changes no counter.
            /// </summary>
            internal void 븹(eu shape, int delta)
            {
                ajs kind = shape.bwt = 빚(shape);
                switch (kind)
                {
                    case ajs.비:
                        gml += delta;
                        this.UpdateComments(shape, delta > 0);
                        return;
                    case ajs.빏:
                        gmm += delta;
                        return;
                }
            }

            /// <summary>
            /// Gives 뻴() minus the number of kind-빏 shapes, so those shapes are left out of this
            /// count.
            /// </summary>
            internal int 빏()
            {
                return 뻴() - gmm;
            }

            /// <summary>
            /// Finds the index-th shape of one kind, counting only shapes whose stored kind
            /// matches. The cursor pair caches the last hit so nearby lookups can step from it.
            /// With no cursor, the walk starts from the tail when index is past half of count,
            /// otherwise from the head. For example, with count 10 and index 7, it starts at the
            /// tail at position 9 if the tail matches, or 10 if not, then walks back through
            /// matching shapes to position 7. The shape found and its position are written back as
            /// the new cursor.
            /// </summary>
            private eu FindNth(ajs kind, int index, ref eu cursor, ref int cursorIndex, int count)
            {
                eu shape = cursor;
                int position = cursorIndex;
                if (shape == null)
                {
                    if (index > count >> 1)
                    {
                        shape = gmt;
                        position = this.GetKind(shape) == kind ? count - 1 : count;
                    }
                    else
                    {
                        shape = gmr;
                        position = this.GetKind(shape) == kind ? 0 : -1;
                    }
                }
                if (index > position)
                {
                    do
                    {
                        shape = shape.bwb;
                    }
                    while (this.GetKind(shape) != kind || index != ++position);
                }
                else
                {
                    if (index >= position)
                        return shape;
                    do
                    {
                        shape = shape.bwc;
                    }
                    while (this.GetKind(shape) != kind || index != --position);
                }
                cursor = shape;
                cursorIndex = position;
                return shape;
            }

            /// <summary>
            /// Classifies a shape for the counters. A true 뾃() gives 비 at once. Without an anchor
            /// the result is 븹. An anchor of kind 뼊 maps its 뺧() value (븹 to 븹, 빥 to 비, anything
            /// else to 빏). An anchor of kind 뼕 gives 비, and any other anchor kind gives 븹.
            /// </summary>
            internal static ajs 빚(eu shape)
            {
                if (shape.뾃())
                    return ajs.비;
                sg_퐮 anchor = shape.bwk;
                if (anchor != null)
                {
                    sg_퐮.anp anchorKind = anchor.빏();
                    if (anchorKind == sg_퐮.anp.뼊)
                    {
                        switch (anchor.뺧())
                        {
                            case sg_퐮.ane.븹:
                                return ajs.븹;
                            case sg_퐮.ane.빥:
                                return ajs.비;
                            default:
                                return ajs.빏;
                        }
                    }
                    if (anchorKind == sg_퐮.anp.뼕)
                        return ajs.비;
                }
                return ajs.븹;
            }

            /// <summary>
            /// Reads the kind stored by the counter update rather than reclassifying, so it matches
            /// what the counters were adjusted for.
            /// </summary>
            private ajs GetKind(eu shape)
            {
                return shape.bwt;
            }

            /// <summary>
            /// Cached positions go stale when the list changes, so every insert and unlink clears
            /// all three cursor fields.
            /// </summary>
            private void ResetCursors()
            {
                gmp = null;
                gmq = null;
                gmo = null;
            }

            /// <summary>
            /// Returns null while the group holds no comments, because the collection only exists
            /// while at least one comment is registered.
            /// </summary>
            internal ajt 븹()
            {
                return gmw;
            }

            /// <summary>
            /// Shapes for which 뾙() is true, or that have no comment, leave the collection alone.
            /// The collection is created on the first addition and dropped once a removal empties
            /// it.
            /// </summary>
            private void UpdateComments(eu shape, bool added)
            {
                if (shape.뾙())
                    return;
                sg_푻 comment = shape.섄();
                if (comment == null)
                    return;
                if (added)
                {
                    if (gmw == null)
                        gmw = new ajt(this);
                    gmw.비(comment);
                }
                else
                {
                    gmw.븹(comment);
                    if (gmw.빰() == 0)
                        gmw = null;
                }
            }

            /// <summary>
            /// Unlinks the shape first, then lowers gmk and the propagated gms counts. It then
            /// reverses the kind counters with -1, which also takes a comment shape's comment out
            /// of the collection.
            /// </summary>
            internal void 비(eu shape)
            {
                this.븹(shape);
                gmk--;
                this.비(-1);
                this.븹(shape, -1);
            }

            /// <summary>
            /// Unlinking the head moves gmr to the next shape, and unlinking the tail moves gmt to
            /// the previous one. Otherwise the neighbours are joined across the removed shape.
            /// Clearing both links lets the shape be inserted again, since appending does not reset
            /// its bwb.
            /// </summary>
            internal void 븹(eu shape)
            {
                if (gmr == shape)
                    gmr = shape.bwb;
                else
                    shape.bwc.bwb = shape.bwb;
                if (gmt == shape)
                    gmt = shape.bwc;
                else
                    shape.bwb.bwc = shape.bwc;
                shape.bwc = shape.bwb = null;
                this.ResetCursors();
            }

            /// <summary>
            /// A null before appends at the tail, and on an empty list the shape also becomes the
            /// head. Otherwise the shape goes directly ahead of before, and it becomes the new head
            /// when before had no previous shape.
            /// </summary>
            internal void 븹(eu shape, eu before)
            {
                if (before == null)
                {
                    shape.bwc = gmt;
                    if (gmt != null)
                        gmt.bwb = shape;
                    gmt = shape;
                    if (gmr == null)
                        gmr = shape;
                }
                else
                {
                    shape.bwc = before.bwc;
                    shape.bwb = before;
                    before.bwc = shape;
                    if (shape.bwc != null)
                        shape.bwc.bwb = shape;
                    else
                        gmr = shape;
                }
                this.ResetCursors();
            }

            /// <summary>
            /// Holds the group's comments in the base keyed collection and keeps a sorted array of
            /// them built on first need. Each add or remove discards that array. Range operations
            /// on a single cell use a direct lookup; larger ranges test each comment for overlap.
            /// </summary>
            internal class ajt : sg_앦<sg_푻>.gy, IComparer<sg_푻>
            {
                private readonly ajr owner;
                private sg_푻[] sorted;
                /// <summary>
                /// Probe reused for every cell lookup. Its row and column are overwritten before
                /// each use, so lookups allocate nothing.
                /// </summary>
                private sg_푻 lookupKey = new sg_푻((sg_팱.agw)null);

                internal ajt(ajr owner) : base(0)
                {
                    this.owner = owner;
                }

                /// <summary>
                /// Position refers to sorted order, which is rebuilt here first if a change
                /// discarded it.
                /// </summary>
                internal sg_푻 this[int index]
                {
                    get
                    {
                        this.EnsureSorted();
                        return sorted[index];
                    }
                }

                /// <summary>
                /// Adds through the base collection, then drops the sorted array so the next
                /// ordered read includes the new comment.
                /// </summary>
                internal void 비(sg_푻 comment)
                {
                    빏(comment);
                    this.InvalidateSorted();
                }

                /// <summary>
                /// Deletes the shape of each comment whose cell falls in the range. foreach keeps
                /// the array it started with, so if a deletion clears the sorted cache the loop
                /// still finishes its pass.
                /// </summary>
                internal void 비(int firstRow, int firstColumn, int lastRow, int lastColumn)
                {
                    sg_푻 single;
                    if (this.TryGetSingleCell(firstRow, firstColumn, lastRow, lastColumn, out single))
                    {
                        if (single != null)
                            single.빏().Delete();
                    }
                    else
                    {
                        this.EnsureSorted();
                        foreach (sg_푻 comment in sorted)
                        {
                            if (comment.븹(firstRow, firstColumn, lastRow, lastColumn))
                                comment.빏().Delete();
                        }
                    }
                }

                /// <summary>
                /// Copies comments from the source range into the destination range. Each comment
                /// is handled by CopyComment, which repeats it across the destination.
                /// </summary>
                internal void 븹(eu.ev context, eu parent, int firstRow, int firstColumn, int lastRow, int lastColumn, int destFirstRow, int destFirstColumn, int destLastRow, int destLastColumn, bool transpose)
                {
                    sg_푻 single;
                    if (this.TryGetSingleCell(firstRow, firstColumn, lastRow, lastColumn, out single))
                    {
                        if (single != null)
                            CopyComment(context, parent, single, firstRow, firstColumn, lastRow, lastColumn, destFirstRow, destFirstColumn, destLastRow, destLastColumn, transpose);
                    }
                    else
                    {
                        this.EnsureSorted();
                        foreach (sg_푻 comment in sorted)
                        {
                            if (comment.븹(firstRow, firstColumn, lastRow, lastColumn))
                                CopyComment(context, parent, comment, firstRow, firstColumn, lastRow, lastColumn, destFirstRow, destFirstColumn, destLastRow, destLastColumn, transpose);
                        }
                    }
                }

                /// <summary>
                /// Places a comment's first copy at the same offset inside the destination as it
                /// had inside the source, and uses the source range's height and width as the
                /// repeat step. For example, with source rows 2 to 4, a comment in row 3 and
                /// destination start row 10, the copies land in rows 11, 14, 17 and so on. With
                /// transpose, the row and column offsets and steps swap roles.
                /// </summary>
                private static void CopyComment(eu.ev context, eu parent, sg_푻 comment, int firstRow, int firstColumn, int lastRow, int lastColumn, int destFirstRow, int destFirstColumn, int destLastRow, int destLastColumn, bool transpose)
                {
                    int row = comment.빚();
                    int column = comment.빰();
                    eu sourceShape = comment.빏();
                    if (!transpose)
                        RepeatComment(context, parent, sourceShape, comment, lastRow - firstRow + 1, lastColumn - firstColumn + 1, destFirstRow + row - firstRow, destFirstColumn + column - firstColumn, destFirstRow, destFirstColumn, destLastRow, destLastColumn);
                    else
                        RepeatComment(context, parent, sourceShape, comment, lastColumn - firstColumn + 1, lastRow - firstRow + 1, destFirstRow + column - firstColumn, destFirstColumn + row - firstRow, destFirstRow, destFirstColumn, destLastRow, destLastColumn);
                }

                /// <summary>
                /// Tiles copies row by row until the destination's last row and column are passed.
                /// The column restarts at its first value for each row. Each copy is a clone of the
                /// source shape whose comment cell is shifted by the distance from the source
                /// comment's cell, and whose frame is placed at the new cell. When the source has a
                /// frame, the copy keeps the source frame's width and height.
                /// </summary>
                private static void RepeatComment(eu.ev context, eu parent, eu sourceShape, sg_푻 sourceComment, int rowStep, int columnStep, int row, int column, int destFirstRow, int destFirstColumn, int destLastRow, int destLastColumn)
                {
                    int startColumn = column;
                    ajr shapes = context.뻩();
                    for (; row <= destLastRow; row += rowStep)
                    {
                        int rowOffset = row - sourceComment.빚();
                        for (; column <= destLastColumn; column += columnStep)
                        {
                            eu copy = sourceShape.븹(context.뻈(), context, parent);
                            copy.빥(false);
                            sg_푻 copiedComment = copy.섄();
                            copiedComment.븹(copiedComment.빚() + rowOffset);
                            int columnOffset = column - sourceComment.빰();
                            copiedComment.비(copiedComment.빰() + columnOffset);
                            double x;
                            double y;
                            double width;
                            double height;
                            copy.촌().븹(copiedComment.빚(), copiedComment.빰(), out x, out y, out width, out height);
                            if (sourceShape.bwf != null)
                            {
                                width = sourceShape.bwf.뻞();
                                height = sourceShape.bwf.뻓();
                            }
                            copy.bwf.비(x, y, width, height);
                            shapes.뺧(copy);
                            copy.쳶(sg_왣.빥);
                        }
                        column = startColumn;
                    }
                }

                /// <summary>
                /// Answers a single-cell lookup through the reusable probe key instead of building
                /// a new one.
                /// </summary>
                internal sg_푻 븹(int row, int column)
                {
                    lookupKey.븹(row);
                    lookupKey.비(column);
                    return this[lookupKey];
                }

                /// <summary>
                /// Records each comment in the range under its cell and shows or hides its frame.
                /// The map is copied into a local because a lambda cannot capture a ref parameter,
                /// and it is written back afterwards so a map created during the walk reaches the
                /// caller.
                /// </summary>
                internal void 븹(ref sg_읠 range, ref Dictionary<sg_읕, sg_푻> map, bool show)
                {
                    int firstRow = range.뺽();
                    int firstColumn = range.뼕();
                    int lastRow = range.뺲();
                    int lastColumn = range.뼊();
                    sg_푻 single;
                    if (this.TryGetSingleCell(firstRow, firstColumn, lastRow, lastColumn, out single))
                    {
                        if (single != null)
                            this.CollectComment(single, ref map, show);
                    }
                    else
                    {
                        Dictionary<sg_읕, sg_푻> collected = map;
                        this.븹(comment =>
                        {
                            if (comment.븹(firstRow, firstColumn, lastRow, lastColumn))
                                this.CollectComment(comment, ref collected, show);
                        });
                        map = collected;
                    }
                }

                /// <summary>
                /// The map is created on first use. Dictionary.Add throws if two comments report
                /// the same cell. Only visible comments have their frame changed: show calls
                /// 빚(true) and 비(true), otherwise 뺆() and 뺲() run.
                /// </summary>
                private void CollectComment(sg_푻 comment, ref Dictionary<sg_읕, sg_푻> map, bool show)
                {
                    if (map == null)
                        map = new Dictionary<sg_읕, sg_푻>();
                    map.Add(new sg_읕(comment.빚(), comment.빰()), comment);
                    if (comment.Visible)
                    {
                        eu.ajg frame = comment.빏().bwf;
                        if (show)
                        {
                            frame.빚(true);
                            frame.비(true);
                            return;
                        }
                        frame.뺆();
                        frame.뺲();
                    }
                }

                /// <summary>
                /// Lets each comment in the range update the two flags through 븹(ref, ref). Because
                /// lambdas cannot capture ref parameters, the flags go through locals and are
                /// copied back afterwards.
                /// </summary>
                internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, ref bool first, ref bool second)
                {
                    sg_푻 single;
                    if (this.TryGetSingleCell(firstRow, firstColumn, lastRow, lastColumn, out single))
                    {
                        if (single != null)
                            single.븹(ref first, ref second);
                    }
                    else
                    {
                        bool firstResult = first;
                        bool secondResult = second;
                        this.븹(comment =>
                        {
                            if (comment.븹(firstRow, firstColumn, lastRow, lastColumn))
                                comment.븹(ref firstResult, ref secondResult);
                        });
                        first = firstResult;
                        second = secondResult;
                    }
                }

                /// <summary>
                /// A single-cell range needs only the direct lookup. Otherwise the whole collection
                /// is scanned, since found is only ever set and never ends the walk early.
                /// </summary>
                internal bool 븹(int firstRow, int firstColumn, int lastRow, int lastColumn)
                {
                    sg_푻 single;
                    if (this.TryGetSingleCell(firstRow, firstColumn, lastRow, lastColumn, out single))
                        return single != null;
                    bool found = false;
                    this.븹(comment =>
                    {
                        if (comment.븹(firstRow, firstColumn, lastRow, lastColumn))
                            found = true;
                    });
                    return found;
                }

                /// <summary>
                /// Hides the base removal so that every removal also drops the sorted array.
                /// </summary>
                internal new void 븹(sg_푻 comment)
                {
                    base.븹(comment);
                    this.InvalidateSorted();
                }

                /// <summary>
                /// Sets Visible on every comment in the range, or on the single comment at one cell
                /// if there is one.
                /// </summary>
                internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, bool visible)
                {
                    sg_푻 single;
                    if (this.TryGetSingleCell(firstRow, firstColumn, lastRow, lastColumn, out single))
                    {
                        if (single != null)
                            single.Visible = visible;
                    }
                    else
                    {
                        this.븹(comment =>
                        {
                            if (comment.븹(firstRow, firstColumn, lastRow, lastColumn))
                                comment.Visible = visible;
                        });
                    }
                }

                /// <summary>
                /// Parses the comments element. Author names are appended in document order, so an
                /// authorId is a position in that list. Each commentList child goes to ReadComment.
                /// extLst is skipped with its whole subtree, and other children are skipped as
                /// ignorable.
                /// </summary>
                internal void 븹(sg_셆 reader)
                {
                    sg_쌉<string> authors = null;
                    reader.븹("comments", sg_섄.뾙, new SimpleCallback(() =>
                    {
                        switch (reader.LocalName())
                        {
                            case "authors":
                                authors = new sg_쌉<string>();
                                reader.븹(new SimpleCallback(() =>
                                {
                                    if (reader.LocalName() == "author")
                                    {
                                        authors.빚(reader.뺑());
                                        return;
                                    }
                                    ((XmlPartReader)reader).SkipIgnorable();
                                }));
                                return;
                            case "commentList":
                                reader.븹(new SimpleCallback(() => this.ReadComment(reader, authors)));
                                return;
                            case "extLst":
                                ((XmlPartReader)reader).SkipElement();
                                return;
                            default:
                                ((XmlPartReader)reader).SkipIgnorable();
                                return;
                        }
                    }));
                }

                /// <summary>
                /// Reads a comment's attributes. authorId selects the author name by position, and
                /// ref gives the cell used to find the comment already registered there. guid and
                /// shapeId are accepted without use, and any other attribute is checked. The
                /// element body is read into the found comment, or skipped when no comment exists
                /// at that cell.
                /// </summary>
                private void ReadComment(sg_셆 reader, sg_쌉<string> authors)
                {
                    if (reader.LocalName() == "comment")
                    {
                        string author = null;
                        sg_푻 comment = null;
                        reader.빏(new SimpleCallback(() =>
                        {
                            switch (reader.CurrentLocalName())
                            {
                                case "authorId":
                                    int authorIndex = ((XmlPartReader)reader).ReadInt();
                                    author = authors[authorIndex];
                                    return;
                                case "ref":
                                    int row = -1;
                                    int column = -1;
                                    reader.븹(ref row, ref column);
                                    comment = this.븹(row, column);
                                    return;
                                case "guid":
                                case "shapeId":
                                    break;
                                default:
                                    ((XmlPartReader)reader).CheckAttribute();
                                    break;
                            }
                        }));
                        if (comment != null)
                        {
                            comment.븹(reader, author);
                            return;
                        }
                        ((XmlPartReader)reader).SkipElement();
                        return;
                    }
                    ((XmlPartReader)reader).SkipIgnorable();
                }

                /// <summary>
                /// Writes comments in sorted order. Authors are de-duplicated in order of first
                /// use, and each gets the table size at the moment it is added. For example,
                /// authors A, B, A get indexes 0 and 1, and the comments are written with 0, 1, 0.
                /// Both passes use the same array, so each index matches the author list just
                /// written.
                /// </summary>
                internal void 븹(XmlPartWriter writer)
                {
                    this.EnsureSorted();
                    writer.GetXmlWriter().WriteStartElement("comments", sg_섄.뾙);
                    writer.WriteStartElement("authors");
                    int length = sorted.Length;
                    Dictionary<string, int> authorIndexes = new Dictionary<string, int>(1);
                    for (int index = 0; index < length; ++index)
                    {
                        string author = sorted[index].Author;
                        if (!authorIndexes.ContainsKey(author))
                        {
                            authorIndexes.Add(author, authorIndexes.Count);
                            writer.WritePreservedTextElement("author", author);
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("commentList");
                    for (int index = 0; index < length; ++index)
                    {
                        sg_푻 comment = sorted[index];
                        int authorIndex = authorIndexes[comment.Author];
                        comment.븹(writer, authorIndex);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                /// <summary>
                /// Hands every comment to the target in sorted order.
                /// </summary>
                internal void 븹(sg_쎂 target)
                {
                    this.EnsureSorted();
                    int length = sorted.Length;
                    for (int index = 0; index < length; ++index)
                        sorted[index].븹(target);
                }

                /// <summary>
                /// Builds the array from the base collection and sorts it only when it holds two or
                /// more comments, using this object as comparer. It stays cached until the next add
                /// or remove.
                /// </summary>
                private void EnsureSorted()
                {
                    if (sorted != null)
                        return;
                    sorted = 빥();
                    if (sorted.Length <= 1)
                        return;
                    sg_잌.븹<sg_푻>(sorted, 0, sorted.Length, this, true);
                }

                private void InvalidateSorted()
                {
                    sorted = null;
                }

                /// <summary>
                /// Only a one-cell range takes the direct path. That path returns true even when
                /// the cell has no comment, so callers must test the returned comment for null.
                /// </summary>
                private bool TryGetSingleCell(int firstRow, int firstColumn, int lastRow, int lastColumn, out sg_푻 comment)
                {
                    if (firstRow == lastRow && firstColumn == lastColumn)
                    {
                        comment = this.븹(firstRow, firstColumn);
                        return true;
                    }
                    comment = null;
                    return false;
                }

                /// <summary>
                /// Order comes entirely from the comments' own 비 comparison.
                /// </summary>
                int IComparer<sg_푻>.Compare(sg_푻 x, sg_푻 y)
                {
                    return x.비(y);
                }
            }

            /// <summary>
            /// Stored on each shape by the counter update. 비 shapes are counted in gml and can
            /// carry comments, 빏 shapes are counted in gmm, and 븹 shapes are counted in neither.
            /// </summary>
            internal enum ajs : byte
            {
                븹 = 0,
                비 = 1,
                빏 = 2
            }
        }

        /// <summary>
        /// Exposes a shape's picture settings from its property bag. Crops are stored as fractions
        /// of the image size that 뺆 (vertical) and 빻 (horizontal) return. Getters call 빥 first and
        /// setters call BeginChange first. Crop setters resize the shape so the uncropped part
        /// keeps its current scale.
        /// </summary>
        internal class aka : IPictureFormat
        {
            private eu shape;

            internal aka(eu shape)
            {
                this.shape = shape;
            }

            /// <summary>
            /// Property 256 holds the top crop as a fraction. A zero fraction returns 0 at once,
            /// and other values are scaled by the vertical image size.
            /// </summary>
            public double CropTop
            {
                get
                {
                    this.빥();
                    double val = shape.bwl.빏((sg_팼.뻴)256);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.뺆());
                }
                // Example: with image size 100, bottom fraction 0.1, scale 1 and value 20, the
                // total crop is 30, so ApplyHeight sets Height to 70. A free-floating shape also
                // moves Top by the new top crop minus the old one, both scaled, so the lower edge
                // stays put.
                set
                {
                    this.BeginChange();
                    double val = this.뺆();
                    double num = value + Scale(shape.bwl.빏((sg_팼.뻴)257), val);
                    double num2 = this.비(val);
                    if (this.IsFreeFloating())
                    {
                        double num3 = Scale(shape.bwl.빏((sg_팼.뻴)256), val) * num2;
                        this.AsShape().Top = this.AsShape().Top - num3 + value * num2;
                    }
                    shape.bwl.븹((sg_팼.뻴)256, ToFraction(value, val));
                    this.ApplyHeight(num * num2, val * num2);
                }
            }

            /// <summary>
            /// Reads property 257 the same way CropTop reads 256.
            /// </summary>
            public double CropBottom
            {
                get
                {
                    this.빥();
                    double val = shape.bwl.빏((sg_팼.뻴)257);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.뺆());
                }
                // Uses the same height calculation as CropTop but, unlike it, never moves Top.
                set
                {
                    this.BeginChange();
                    double val = this.뺆();
                    double num = value + Scale(shape.bwl.빏((sg_팼.뻴)256), val);
                    double num2 = this.비(val);
                    shape.bwl.븹((sg_팼.뻴)257, ToFraction(value, val));
                    this.ApplyHeight(num * num2, val * num2);
                }
            }

            /// <summary>
            /// Property 258 holds the left crop as a fraction, scaled by the horizontal image size.
            /// </summary>
            public double CropLeft
            {
                get
                {
                    this.빥();
                    double val = shape.bwl.빏((sg_팼.뻴)258);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.빻());
                }
                // Mirrors CropTop along the other axis: it uses width, Left, properties 258 and
                // 259, and the horizontal scale from 븹.
                set
                {
                    this.BeginChange();
                    double val = this.빻();
                    double num = value + Scale(shape.bwl.빏((sg_팼.뻴)259), val);
                    double num2 = this.븹(val);
                    if (this.IsFreeFloating())
                    {
                        double num3 = Scale(shape.bwl.빏((sg_팼.뻴)258), val) * num2;
                        this.AsShape().Left = this.AsShape().Left - num3 + value * num2;
                    }
                    shape.bwl.븹((sg_팼.뻴)258, ToFraction(value, val));
                    this.ApplyWidth(num * num2, val * num2);
                }
            }

            /// <summary>
            /// Property 259 holds the right crop as a fraction, scaled by the horizontal image
            /// size.
            /// </summary>
            public double CropRight
            {
                get
                {
                    this.빥();
                    double val = shape.bwl.빏((sg_팼.뻴)259);
                    if (val == 0.0)
                    {
                        return 0.0;
                    }
                    return Scale(val, this.빻());
                }
                // Mirrors CropBottom along the other axis and leaves Left unchanged.
                set
                {
                    this.BeginChange();
                    double val = this.빻();
                    double num = value + Scale(shape.bwl.빏((sg_팼.뻴)258), val);
                    double num2 = this.븹(val);
                    shape.bwl.븹((sg_팼.뻴)259, ToFraction(value, val));
                    this.ApplyWidth(num * num2, val * num2);
                }
            }

            /// <summary>
            /// True when any of the four crop fractions is nonzero.
            /// </summary>
            internal bool 뺑()
            {
                return shape.bwl.빏((sg_팼.뻴)258) != 0.0 || shape.bwl.빏((sg_팼.뻴)256) != 0.0 || shape.bwl.빏((sg_팼.뻴)257) != 0.0 || shape.bwl.빏((sg_팼.뻴)259) != 0.0;
            }

            /// <summary>
            /// Scales the second image metric by 72 over the fourth and never returns less than
            /// 0.5. Crop setters divide by this value, so it must stay above zero.
            /// </summary>
            internal double 뺆()
            {
                double num;
                double num2;
                double num3;
                double num4;
                shape.촌().삷().GetImageMetrics().븹(shape.PictureFormat, out num, out num2, out num3, out num4);
                return Math.Max(num2 * 72.0 / num4, 0.5);
            }

            /// <summary>
            /// Same calculation using the first and third metrics, for the horizontal crops.
            /// </summary>
            internal double 빻()
            {
                double num;
                double num2;
                double num3;
                double num4;
                shape.촌().삷().GetImageMetrics().븹(shape.PictureFormat, out num, out num2, out num3, out num4);
                return Math.Max(num * 72.0 / num3, 0.5);
            }

            /// <summary>
            /// Shape height divided by the height left after both vertical crops, rounded to two
            /// places. For example, height 50, image size 100 and crops of 0.25 each give 50 / 50 =
            /// 1. When the crops sum to exactly 1, the divisor would be zero, so 1 is returned.
            /// </summary>
            internal double 비(double imageHeight)
            {
                double num = shape.bwl.빏((sg_팼.뻴)256) + shape.bwl.빏((sg_팼.뻴)257);
                if (num == 1.0)
                {
                    return 1.0;
                }
                return Math.Round(this.AsShape().Height / (imageHeight * (1.0 - num)), 2);
            }

            /// <summary>
            /// Same ratio for width and the left and right crops.
            /// </summary>
            internal double 븹(double imageWidth)
            {
                double num = shape.bwl.빏((sg_팼.뻴)258) + shape.bwl.빏((sg_팼.뻴)259);
                if (num == 1.0)
                {
                    return 1.0;
                }
                return Math.Round(this.AsShape().Width / (imageWidth * (1.0 - num)), 2);
            }

            /// <summary>
            /// Target height is full minus cropped, but never below MinimumSize. Aspect locking is
            /// turned off for the assignment and restored afterwards. For example, full 100 and
            /// cropped 99.5 give 0.5, so a shape that is not free-floating gets 0.75.
            /// </summary>
            private void ApplyHeight(double cropped, double full)
            {
                bool flag = shape.LockAspectRatio;
                shape.LockAspectRatio = false;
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

            /// <summary>
            /// Width counterpart of ApplyHeight, with the same minimum and the same aspect-lock
            /// handling.
            /// </summary>
            private void ApplyWidth(double cropped, double full)
            {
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

            /// <summary>
            /// Stored and returned as is in property 265, without scaling.
            /// </summary>
            public double Brightness
            {
                get
                {
                    this.빥();
                    return shape.bwl.빏((sg_팼.뻴)265);
                }
                set
                {
                    this.BeginChange();
                    shape.bwl.븹((sg_팼.뻴)265, value);
                }
            }

            /// <summary>
            /// Stored and returned as is in property 264.
            /// </summary>
            public double Contrast
            {
                get
                {
                    this.빥();
                    return shape.bwl.빏((sg_팼.뻴)264);
                }
                set
                {
                    this.BeginChange();
                    shape.bwl.븹((sg_팼.뻴)264, value);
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

            /// <summary>
            /// Property 263 is resolved through the workbook palette when read and stored with that
            /// palette when written.
            /// </summary>
            public Color TransparencyColor
            {
                get
                {
                    this.빥();
                    sg_쌵 palette = shape.촌().bvi;
                    return shape.쳠().비(palette, (sg_팼.뻴)263).비(palette);
                }
                set
                {
                    this.BeginChange();
                    sg_쌵 palette = shape.촌().bvi;
                    shape.쳠().븹(palette, (sg_팼.뻴)263, new sg_퍇(value), (sg_퍇)null);
                }
            }

            /// <summary>
            /// Called at the start of every getter that reads the property bag.
            /// </summary>
            internal void 빥()
            {
                shape.뼫();
            }

            /// <summary>
            /// Called at the start of every setter, before any property or size changes.
            /// </summary>
            private void BeginChange()
            {
                shape.빏(false);
            }

            private bool IsFreeFloating()
            {
                return shape.뿅() == sg_팦.akm.빏;
            }

            /// <summary>
            /// Free-floating shapes may shrink to zero, while other shapes keep at least 0.75.
            /// </summary>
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

            private static double Scale(double fraction, double size)
            {
                return size * fraction;
            }

            /// <summary>
            /// Zero maps to zero without dividing. Other values are divided by size, which 뺆 and 빻
            /// keep at 0.5 or more.
            /// </summary>
            private static double ToFraction(double value, double size)
            {
                if (value == 0.0)
                {
                    return 0.0;
                }
                return value / size;
            }
        }

        /// <summary>
        /// Holds an original shape, its duplicate and a target index so the swap can be finished in
        /// two steps.
        /// </summary>
        internal class akc
        {
            private eu originalShape;
            private eu duplicatedShape;
            private int index;

            internal akc(eu originalShape, eu duplicatedShape, int index)
            {
                this.originalShape = originalShape;
                this.duplicatedShape = duplicatedShape;
                this.index = index;
            }

            /// <summary>
            /// Passes false to the duplicate's 빚.
            /// </summary>
            internal void 비()
            {
                this.duplicatedShape.빚(false);
            }

            /// <summary>
            /// Deletes the original first. It then gives the duplicate a context from 뽌(), sets bwv
            /// to that context's 비(true), and calls the context's 비(1). Finally it inserts the
            /// duplicate at the saved index through 븹(true).
            /// </summary>
            internal void 븹()
            {
                this.originalShape.Delete();
                eu.ev context = this.duplicatedShape.촌().뽌();
                this.duplicatedShape.bww = context;
                this.duplicatedShape.bwv = context.비(true);
                context.비(1);
                context.븹(true).비(this.duplicatedShape, this.index);
            }
        }

        /// <summary>
        /// Several members share values: 빰 equals 빏, 빻 equals 븹, and 빥 and 뺆 equal 빚, which is 비
        /// and 빏 combined. They are aliases, so a switch cannot list them as separate cases.
        /// </summary>
        [Flags]
        internal enum ajo : short
        {
            븹 = 0,
            비 = 1,
            빏 = 2,
            빚 = 3,
            빰 = 2,
            빻 = 0,
            빥 = 3,
            뺆 = 3
        }

        internal enum akb : int
        {
            븹 = 0,
            비 = 1,
            빏 = 2
        }
    }

    internal partial class agz
    {
        /// <summary>
        /// Reads records until 뻞() is false. It starts each record with 빰(), dispatches on the
        /// record type from 뻈(), and then drains the record with 뺧() while 뻓() is true. Unknown
        /// types are consumed whole by passing 뻿() to bnu.
        /// </summary>
        internal static void 비(sg_팦 sheet, sg_쌪.븹 reader)
        {
            while (reader.뻞())
            {
                reader.빰();
                switch (reader.뻈())
                {
                    case sg_쌪.빚.븹:
                        reader.빏();
                        break;
                    case sg_쌪.빚.빻:
                    {
                        sheet.bwa = reader.빻();
                        // The stored count is one more than the number of entries. It is capped at
                        // half of what 뻿() reports and raised to zero if negative. For example, a
                        // stored 5 gives 4 entries, but a 뻿() of 6 caps it at 3.
                        int count = reader.빻() - 1;
                        reader.빻();
                        reader.빻();
                        int available = (int)(reader.뻿() / 2);
                        if (count > available)
                            count = available;
                        if (count < 0)
                            count = 0;
                        sheet.bvy = new sg_팦.akf[count];
                        for (int i = 0; i < count; i++)
                        {
                            int row = reader.빻();
                            int column = reader.빻();
                            sheet.bvy[i] = new sg_팦.akf(row, column);
                        }
                        // Anything left after the entries is handed to 비() rather than being read
                        // as entries.
                        if (reader.뻿() != 0)
                            reader.비();
                        break;
                    }
                    case sg_쌪.빚.비:
                        reader.빏();
                        break;
                    case sg_쌪.빚.뺆:
                        sg_팦.aha.ahb.ahd.비(sheet.bvw, reader);
                        break;
                    case sg_쌪.빚.뺲:
                    case sg_쌪.빚.뾙:
                    case sg_쌪.빚.뾤:
                        sg_팼.aea.akx.븹(sheet.뻓, reader, (sg_포)null, false);
                        break;
                    case sg_쌪.빚.뽸:
                        sheet.bvx = new sg_쌪.빏(reader);
                        break;
                    case sg_쌪.빚.뾎:
                        sheet.뻩 = new sg_쌪.빏(reader);
                        break;
                    default:
                        reader.bnu(reader.뻿());
                        break;
                }
                while (reader.뻓())
                    reader.뺧();
            }
        }
    }
}
