/*
 * Represents a cell comment as a graphic object whose position is a row and column anchor, with an
 * author and a status bit field whose Visible bit controls display. Public property setters first
 * call CheckModifiable and then raise change notifications on the underlying shape, while
 * Initialize and SetVisibleFlag change state without either step. Position drives ordering,
 * equality hashing, range tests and reference updates. ReadXml and WriteXml read and write the XML
 * comment element, and WriteBinary emits a fixed-layout binary record.
 */
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear
{
	internal class GraphicComment : GraphicObject, IComment
	{
		private CellAnchor anchor;
		/// <summary>
		/// Bit field of CommentStatus values; only the Visible bit is tested or changed in this
		/// class.
		/// </summary>
		private GraphicComment.CommentStatus status;
		private string author;

		public string Author
		{
			get
			{
				// A null author is reported as an empty string, so callers never see null.
				if (author == null)
				{
					return "";
				}
				return author;
			}
			set
			{
				base.CheckModifiable();
				author = value;
				base.GetShape().OnChanged(ChangeCategory.Author);
			}
		}

		public IShape Shape
		{
			get
			{
				return GetCommentShape();
			}
		}

		public bool Visible
		{
			get
			{
				return (status & GraphicComment.CommentStatus.Visible) != 0;
			}
			set
			{
				base.CheckModifiable();
				// The flag and the Visibility notification change only when the value differs, but
				// the shape's own Visible is assigned on every call so it stays in step with the
				// flag.
				if (Visible != value)
				{
					if (value)
					{
						status |= GraphicComment.CommentStatus.Visible;
					}
					else
					{
						status &= ~GraphicComment.CommentStatus.Visible;
					}
					base.GetShape().OnChanged(ChangeCategory.Visibility);
				}
				Shape.Visible = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetColumn()
		{
			return anchor.GetColumn();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetColumn(int value)
		{
			anchor.SetColumn(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetRow()
		{
			return anchor.GetRow();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRow(int value)
		{
			anchor.SetRow(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ShapeImpl.CommentShape GetCommentShape()
		{
			return base.GetShape() as ShapeImpl.CommentShape;
		}

		/// <summary>
		/// Orders row first, then column: (2,5) against (2,3) gives a row difference of 0, so the
		/// result is 5 - 3 = 2, meaning this comment sorts after the other.
		/// </summary>
		internal int CompareByPosition(GraphicComment other)
		{
			int num = GetRow() - other.GetRow();
			if (num == 0)
			{
				return GetColumn() - other.GetColumn();
			}
			return num;
		}

		internal bool IsInRange(int startRow, int startColumn, int endRow, int endColumn)
		{
			int num = GetRow();
			int num2 = GetColumn();
			// All four bounds are inclusive, so a comment exactly on the start or end row or
			// column counts as inside.
			return startRow <= num && num <= endRow && startColumn <= num2 && num2 <= endColumn;
		}

		/// <summary>
		/// Copies base state first, then author, status and anchor; the anchoring collection is not
		/// updated here.
		/// </summary>
		internal void CopyFrom(GraphicComment other)
		{
			base.CopyFrom(other);
			author = other.author;
			status = other.status;
			anchor = other.anchor;
		}

		internal override GraphicObject Clone(GraphicObject.Owner workbookSetData)
		{
			// The clone is created under the supplied owner rather than this comment's owner, then
			// takes on this comment's state.
			GraphicComment graphicComment = new GraphicComment(workbookSetData);
			graphicComment.CopyFrom(this);
			return graphicComment;
		}

		internal override bool IsSamePosition(GraphicComment other)
		{
			if (other.GetRow() == GetRow())
			{
				return other.GetColumn() == GetColumn();
			}
			return false;
		}

		internal override void UpdateReferences(ReferenceUpdate.Refs originalRefs, SheetRenamer renamer)
		{
			CellReference reference = new CellReference(anchor.GetRow(), anchor.GetColumn());

			// Acts only for rename updates whose renamer is the same instance passed in and whose
			// TryUpdate changes the reference; any other update leaves the anchor untouched.
			if (originalRefs is ReferenceUpdate.RenameRefs renameRefs && (object)renameRefs.GetRenamer() == renamer && renameRefs.TryUpdate(ref reference))
			{
				ShapeImpl.CommentShape.Placement.Anchoring anchoring = GetAnchoring();
				// The comment is removed under its old position and re-added after the anchor
				// changes, so the anchoring collection registers it under the new cell.
				anchoring.Remove(this);
				anchor = new CellAnchor(reference.GetRow(), reference.GetColumn());
				anchoring.Add(this);
			}
		}

		public override int GetHashCode()
		{
			// Built from column and row only, matching IsSamePosition, so comments at the same
			// cell hash alike.
			return HashHelper.Combine(GetColumn().GetHashCode(), GetRow());
		}

		/// <summary>
		/// Only ever sets one of the two flags and never clears either, so callers can loop over
		/// many comments and learn whether both kinds occur.
		/// </summary>
		internal void CheckVisibility(ref bool containsVisibleComment, ref bool containsHiddenComment)
		{
			if (Visible)
			{
				containsVisibleComment = true;
				return;
			}
			containsHiddenComment = true;
		}

		internal void Initialize(int row, int column, GraphicComment.CommentStatus status, string author)
		{
			// Sets state directly, with no modifiability check and no change notification.
			anchor = new CellAnchor(row, column);
			this.status = status;
			this.author = author;
		}

		/// <summary>
		/// Changes only the status bit, unlike the Visible setter, which also checks modifiability,
		/// raises a notification and updates the shape.
		/// </summary>
		internal void SetVisibleFlag(bool value)
		{
			if (value)
			{
				status |= GraphicComment.CommentStatus.Visible;
				return;
			}
			status &= ~GraphicComment.CommentStatus.Visible;
		}

		internal void ReadXml(XmlPartReader reader, string value)
		{
			GraphicComment.ReadClosure readClosure = new GraphicComment.ReadClosure();
			readClosure.reader = reader;
			readClosure.comment = this;
			// The author comes from the caller's value; child elements supply the text, and every
			// other child is skipped.
			author = value;
			readClosure.reader.ReadChildElements(new ElementHandler(readClosure.HandleElement));
		}

		internal void WriteXml(XmlPartWriter serializationWriter, int index)
		{
			serializationWriter.WriteStartElement("comment");
			string address = base.GetWorksheet().GetAddressFormatter().GetAddress(GetRow(), GetColumn());
			serializationWriter.WriteStringAttribute("ref", address);
			// authorId is the caller's index into the author list, not derived from this comment.
			serializationWriter.WriteIntAttribute("authorId", index);
			WriteRichText(serializationWriter, "text");
			serializationWriter.WriteEndElement();
		}

		internal void WriteBinary(BinaryRecordWriter writer)
		{
			writer.BeginRecord(BinaryRecordWriter.RecordType.Comment);
			writer.WriteInt32(anchor.GetRow());
			writer.WriteInt32(anchor.GetColumn());
			// Status is widened from its ushort form to a 32-bit field.
			writer.WriteInt32((ushort)status);
			writer.WriteInt32(GetCommentShape().GetId());
			// A null or empty author is written as cleared text, so the record layout is the same
			// either way, including the trailing byte 1.
			if (author != null && author.Length != 0)
			{
				writer.commentTextBytes.SetText(author);
				writer.WriteText(ref writer.commentTextBytes);
				writer.WriteByte(1);
			}
			else
			{
				writer.commentTextBytes.Clear();
				writer.WriteText(ref writer.commentTextBytes);
				writer.WriteByte(1);
			}
			writer.EndRecord();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private ShapeImpl.CommentShape.Placement.Anchoring GetAnchoring()
		{
			return GetCommentShape().GetPlacement().GetAnchoring();
		}

		internal GraphicComment(GraphicObject.Owner workbookSetData) : base(workbookSetData)
		{
		}

		internal GraphicComment(GraphicObject.Owner workbookSetData, string name) : base(workbookSetData, name)
		{
		}

		internal GraphicComment(GraphicObject.Owner workbookSetData, string name, int row, int column, GraphicObject.ObjectStatus status, string author = null) : base(workbookSetData, name, status)
		{
			anchor = new CellAnchor(row, column);
			this.author = author;
		}

		internal enum CommentStatus : ushort
		{
			/// <summary>
			/// Bit value 2; None is the empty set.
			/// </summary>
			Visible = 2,
			None = 0
		}

		private sealed class ReadClosure
		{
			public XmlPartReader reader;
			public GraphicComment comment;

			internal void HandleElement()
			{
				switch (reader.GetLocalName())
				{
				case "text":
					comment.ReadText(reader);
					return;
				case "commentPr":
					((XmlElementReader)reader).SkipProperties();
					return;
				default:
					((XmlElementReader)reader).SkipElement();
					break;
				}
			}
		}
	}
}
