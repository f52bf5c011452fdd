using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>Represents a comment associated with a cell in the worksheet.</summary>
internal class Comment : TextBody, IComment, IBaseEquatable<Comment>
{
    /// <summary>Bit values for the <see cref="flags"/> member.</summary>
    internal enum CommentFlags : ushort
    {
        /// <summary>
        /// Bit 1 (value 2). This same value is written as the flags field of the binary record.
        /// </summary>
        Visible = (1 << 1), // Visibility flag 1=Visible
        None = 0,
    }

    /// <summary>The cell row and column index of this comment.</summary>
    private CellPosition position;

    /// <summary>The options.</summary>
    private CommentFlags flags;

    /// <summary>Comment author, may be null.</summary>
    private string author;

    /// <summary>Gets or sets the author of the <see cref="IComment"/>.</summary>
    /// <value>The author of the IComment; an empty string when none is set.</value>
    public string Author
    {
        // A null author reads as an empty string.
        get { return author ?? ""; }
        set 
        {
            OwnerShape.Worksheet.cjl();
            author = value;
            OwnerShape.NotifyChanged(ShapeChange.Text);
        }
    }

    /// <summary>Gets the shape which contains this comment.</summary>
    public IShape Shape { get { return OwnerShape; } }

    /// <summary>Gets or sets whether this comment is visible.</summary>
    public bool Visible 
    { 
        get 
        {
            return (flags & CommentFlags.Visible) != 0;
        } 
        
        set 
        {   
            OwnerShape.Worksheet.cjl();
            
            // Notifies only on an actual change. The shape's visibility below is still set on
            // every call.
            if (Visible != value) 
            {
                if (value)
                    flags |= CommentFlags.Visible;
                else
                    flags &= ~CommentFlags.Visible;
                OwnerShape.NotifyChanged(ShapeChange.Layout); 
            }

            Shape.Visible = value;
        }
    }

    /// <summary>Gets or sets the zero based column of the cell of this comment.</summary>
    internal int Column { get { return position.GetColumn(); } set { position.SetColumn(value); } }

    /// <summary>Gets or sets the zero based row of the cell of this comment.</summary>
    internal int Row { get { return position.GetRow(); } set { position.SetRow(value); } }

    /// <summary>The comment's shape object.</summary>
    internal ShapeFactory.ShapeImpl OwnerShape { get { return Host as ShapeFactory.ShapeImpl; } }

    /// <summary>Compares comments by ascending row, then ascending column.</summary>
    /// <param name="that">The comment to compare to this object.</param>
    internal int CompareTo(Comment that)
    {
        // Subtraction is fine for sorting because rows and columns are non-negative cell indexes.
        // For example, row 2 against row 5 gives -3.
        int cmp = this.Row - that.Row;
        return (cmp != 0) ? cmp : this.Column - that.Column;
    }

    /// <summary>Determines if this comment is within the supplied inclusive bounds with zero based top row,
    /// left column, bottom row and right column.</summary>
    /// <param name="top">Top row.</param>
    /// <param name="left">Left column.</param>
    /// <param name="bottom">Bottom row.</param>
    /// <param name="right">Right column.</param>
    internal bool WithinBounds(int top, int left, int bottom, int right)
    {
        int row = this.Row;
        int column = this.Column;
        return top <= row && row <= bottom && left <= column && column <= right;
    }

    /// <summary>Assigns this comment to match the supplied comment.</summary>
    /// <param name="original">The comment to copy.</param>
    internal void Copy(Comment original)
    {
        // The base copy runs first so the text body is copied before the cell, author and flags.
        base.CopyFrom(original);
        author = original.author;
        flags = original.flags;
        position = original.position;
    }

    internal override TextBody Clone(TextBody.ITextBodyHost host)
    {
        Comment clone = new Comment(host);
        clone.Copy(this);
        return clone;
    }

    /// <summary>Determines if the supplied comment is at the same cell as this comment.</summary>
    internal bool IsSameCell(Comment that)
    {
        return that.Row == this.Row && that.Column == this.Column;
    }

    bool IBaseEquatable<Comment>.BaseEquals(Comment other)
    {
        return IsSameCell(other);
    }

    int IBaseEquatable<Comment>.GetBaseHashCode()
    {
        return GetHashCode();
    }

    /// <summary>Moves this comment along with its cell when the sheet is edited.</summary>
    internal override void AdjustReferences(FormulaCore.FormulaAdjuster change, Worksheet sheet)
    {
        GridRect rect = new GridRect(position.GetRow(), position.GetColumn());
        FormulaCore.CellMoveChange move = change as FormulaCore.CellMoveChange;
        // Reference comparison: only edits on this very sheet move the comment. The move returns
        // false when the cell is not moved.
        if (move != null && (object)move.GetSheet() == (object)sheet && move.MoveRect(ref rect))
        {
            ShapeFactory.ShapeImpl.ChildShapeCollection.CommentCollection comments = this.Comments;
            // Removed before the position changes and added afterwards, so the collection files
            // the comment under its new cell.
            comments.Remove(this);
            position = new CellPosition(rect.MinRow, rect.MinColumn);
            comments.Add(this);
        }
    }

    /// <summary>Returns the hash code.</summary>
    public override int GetHashCode()
    {
        // Built from the same row and column that IsSameCell compares, so comments at one cell
        // hash alike.
        return HashHelper.Combine(this.Column.GetHashCode(), this.Row);
    }

    /// <summary>Sets the first flag when this comment is visible, otherwise the second.</summary>
    internal void CheckVisibility(ref bool anyVisible, ref bool anyHidden)
    {
        if (Visible)
            anyVisible = true;
        else
            anyHidden = true;
    }

    /// <summary>Sets the comment's cell, flags and author.</summary>
    /// <param name="row">Zero based row.</param>
    /// <param name="column">Zero based column.</param>
    /// <param name="commentFlags">The options.</param>
    /// <param name="text">The author.</param>
    internal void Assign(int row, int column, CommentFlags commentFlags, string text)
    {
        // Unlike the property setters, this neither checks disposal nor sends change
        // notifications.
        this.position = new CellPosition(row, column);
        this.flags = commentFlags;
        this.author = text;
    }

    /// <summary>Sets the visibility flag without notification.</summary>
    /// <param name="value">True to make the comment visible.</param>
    internal void SetVisible(bool value)
    {
        if (value)
            flags |= CommentFlags.Visible;
        else
            flags &= ~CommentFlags.Visible;
    }

    /// <summary>Reads the comment's elements.</summary>
    /// <param name="reader">The reader positioned at the comment.</param>
    /// <param name="text">The author.</param>
    internal void Read(StyleElementReader reader, string text)
    {
        this.author = text;
        reader.ReadChildren(() =>
        {
            switch (reader.LocalName())
            {
                case "text":
                    this.ReadRichText(reader);
                    break;
                // Comment properties are skipped as a whole element, as are unknown elements.
                case "commentPr":
                    reader.SkipElement();
                    break;
                default:
                    reader.SkipElement();
                    break;
            }
        });
    }

    /// <summary>Writes the comment as XML.</summary>
    /// <param name="comment">The writer.</param>
    /// <param name="authorId">Index of the comment's author.</param>
    internal void SaveText(
        XmlPartWriter comment,
        int authorId
    )
    {
        comment.WriteStartElement("comment");
        // The cell reference is built from the zero based row and column.
        GridRect address = new GridRect(this.Row, this.Column);
        comment.WriteRangeAttribute("ref", ref address);
        // authorId is the caller's index into the shared author list, not the author text.
        comment.WriteIntAttribute("authorId", authorId);
        WriteRichText(comment, "text");
        comment.WriteEndElement();
    }

    /// <summary>Writes the comment as a binary record.</summary>
    /// <param name="bine">The record writer.</param>
    internal void SaveText(BiffRecordStream bine)
    {
        bine.BeginRecord(BiffRecordStream.RecordType.Note);
        bine.WriteUInt16(position.GetRow());
        bine.WriteUInt16(position.GetColumn());
        bine.WriteUInt16((ushort)flags);
        bine.WriteUInt16(OwnerShape.ObjID);
        // A null author and an empty author are both written as an empty string, so the
        // record layout is the same either way.
        if (this.author != null && this.author.Length != 0)
        {
            bine.TextBuilder.Clear();
            bine.TextBuilder.식(author);
            bine.WriteString(ref bine.TextBuilder);
            bine.WriteZeros(1);
        }
        else
        {
            // Clearing the builder stops text left from an earlier record from being written as
            // this author.
            bine.TextBuilder.Clear();
            bine.WriteString(ref bine.TextBuilder);
            bine.WriteZeros(1);
        }

        bine.EndRecord();
    }

    /// <summary>The collection of comments this comment belongs to.</summary>
    private ShapeFactory.ShapeImpl.ChildShapeCollection.CommentCollection Comments { get { return OwnerShape.ParentShapes.GetComments(); } }

    internal Comment(TextBody.ITextBodyHost context) : base(context) { }

    internal Comment(TextBody.ITextBodyHost context, string name) : base(context, name) { }

    internal Comment(
        TextBody.ITextBodyHost context,
        string name,
        int row,
        int column,
        TextBody.TextFlags textFlags,
        string text = null
    ) : base(context, name, textFlags)
    {
        this.position = new CellPosition(row, column);
        this.author = text;
    }
}
