/*
 * Reads and writes drawing records over a BinaryStream, each record being an 8-byte header
 * followed by its body, where the header is a 32-bit word packing type, instance and version and
 * then a 32-bit body length. RecordStream tracks the bytes left in the current record and in the
 * enclosing container. Reads subtract from these counters, and writes add to them so that length
 * fields can be patched once a record or container is finished. Container nesting uses two stacks:
 * the read stack saves the group, coordinates and current shape, and the write stack saves the
 * pending length slot. GroupCoordinates turns child anchors into fractions of a group's extent,
 * and RawRecord carries an uninterpreted record through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

internal class OfficeArtRecords
{
	internal class RecordStream
	{
		private BinaryStream stream;

		/// <summary>
		/// Bytes of the current record body: on read, the bytes left to read; on write, the bytes
		/// written so far.
		/// </summary>
		private int remaining;

		/// <summary>
		/// On read, the bytes of the enclosing container body not yet covered by child headers. On
		/// write, the bytes (headers plus bodies) emitted so far inside the open container.
		/// </summary>
		private int containerRemaining;

		private int instance;

		private OfficeArtRecords.RecordStream.ContainerState[] containerStates;

		/// <summary>
		/// Stream position of the current record's length placeholder, with the bookmark that
		/// PatchUInt32 uses to rewrite it.
		/// </summary>
		private uint lengthPosition;

		private Bookmarks.Bookmark lengthBookmark;

		/// <summary>
		/// Nesting level shared by the read stack (containerStates) and the write stack
		/// (headerStates); zero means top level.
		/// </summary>
		private int depth;

		private OfficeArtRecords.RecordType recordType;

		private int version;

		private OfficeArtRecords.RecordStream.HeaderState[] headerStates;

		private DrawingModel.Host host;

		internal DrawingModel.Shape drawingShape;

		internal DrawingModel.Shape lastShape;

		internal DrawingModel.Shape currentShape;

		internal OfficeArtRecords.GroupCoordinates coordinates;

		/// <summary>
		/// Each value is a single Shape, or a SparseList of Shapes once a second shape with the
		/// same key arrives.
		/// </summary>
		private Dictionary<ushort, object> shapesById;

		private DrawingModel.Shape.Group currentGroup;

		internal RecordStream(BinaryStream stream, DrawingModel.Host host)
		{
			this.stream = stream;
			this.host = host;
		}

		[SpecialName]
		internal BinaryStream Stream()
		{
			return this.stream;
		}

		[SpecialName]
		internal int Remaining()
		{
			return this.remaining;
		}

		[SpecialName]
		internal DrawingModel.Host Host()
		{
			return this.host;
		}

		[SpecialName]
		internal int Instance()
		{
			return this.instance;
		}

		[SpecialName]
		internal bool IsWriting()
		{
			return this.stream.WriteMode() != 0u;
		}

		[SpecialName]
		internal bool AtContainerEnd()
		{
			// True only inside a container whose children have used up its declared length; at top
			// level this is always false.
			return this.depth != 0 && this.containerRemaining == 0;
		}

		[SpecialName]
		internal OfficeArtRecords.RecordType CurrentType()
		{
			return this.recordType;
		}

		[SpecialName]
		internal int Version()
		{
			return this.version;
		}

		/// <summary>
		/// Shapes without a host are ignored. The id is truncated to 16 bits, so ids that differ by
		/// a multiple of 65536 share a slot. The first duplicate turns the slot into a list holding
		/// both shapes, and later duplicates are appended.
		/// </summary>
		internal void RegisterShape(DrawingModel.Shape shape)
		{
			if (this.shapesById == null)
			{
				this.shapesById = new Dictionary<ushort, object>();
			}
			bool flag = shape.Host() == null;
			if (!flag)
			{
				ushort key = (ushort)shape.Id();
				object obj;
				bool flag2 = this.shapesById.TryGetValue(key, out obj);
				if (flag2)
				{
					bool flag3 = obj is DrawingModel.Shape;
					SparseList<DrawingModel.Shape> list;
					bool flag4 = flag3;
					if (flag4)
					{
						DrawingModel.Shape value = (DrawingModel.Shape)obj;
						list = new SparseList<DrawingModel.Shape>(2);
						list.Add(value);
						this.shapesById[key] = list;
					}
					else
					{
						list = ((SparseList<DrawingModel.Shape>)obj);
					}
					list.Add(shape);
				}
				else
				{
					this.shapesById.Add(key, shape);
				}
			}
		}

		/// <summary>
		/// A slot holding a lone shape returns it and leaves it in place, so repeated calls return
		/// it again. A list slot hands out its first non-null entry and clears it, so duplicates
		/// come out in registration order. Example: list [A, B] yields A, then B (the list is now
		/// [null, null]), then null.
		/// </summary>
		internal DrawingModel.Shape TakeShape(ushort id)
		{
			object obj = null;
			bool flag = this.shapesById == null || !this.shapesById.TryGetValue(id, out obj);
			DrawingModel.Shape result;
			if (flag)
			{
				result = null;
			}
			else
			{
				DrawingModel.Shape shape = obj as DrawingModel.Shape;
				bool flag2 = shape != null;
				if (flag2)
				{
					result = shape;
				}
				else
				{
					SparseList<DrawingModel.Shape> list = obj as SparseList<DrawingModel.Shape>;
					int num = 0;
					DrawingModel.Shape next;
					do
					{
						next = list[num++];
						shape = next;
					}
					while (next == null && num < list.Count);
					if (next != null)
					{
						// num was already advanced past the found entry, so num - 1 is its index.
						list[num - 1] = null;
					}
					result = shape;
				}
			}
			return result;
		}

		internal void ClearShapes()
		{
			bool flag = this.shapesById != null;
			if (flag)
			{
				this.shapesById.Clear();
			}
		}

		/// <summary>
		/// Restores the saved parent state, including its group. Only this one level is unwound.
		/// </summary>
		internal void PopContainer()
		{
			this.depth--;
			this.containerStates[this.depth].Restore(this);
		}

		/// <summary>
		/// Closes the container opened by the matching BeginContainer: the bytes written inside it
		/// become its body length, the parent's length slot and count are restored, and
		/// FinishRecord patches the length and adds it to the parent. Example: one child with a
		/// 12-byte body gives 8 + 12 = 20, so the container length is 20.
		/// </summary>
		internal void EndWriteContainer()
		{
			this.remaining = this.containerRemaining;
			this.depth--;
			this.headerStates[this.depth].Restore(this);
			this.FinishRecord();
		}

		/// <summary>
		/// Adds the body just written to the container total and patches the length placeholder.
		/// With an empty body the placeholder already holds 0, so nothing is patched.
		/// </summary>
		internal void FinishRecord()
		{
			bool flag = this.remaining != 0;
			if (flag)
			{
				this.containerRemaining += this.remaining;
				this.Stream().PatchUInt32(ref this.lengthBookmark, this.lengthPosition, (uint)this.remaining);
			}
		}

		/// <summary>
		/// Raises remaining only to a larger length whose low 16 bits match it. Example: remaining
		/// 0x0010 and length 0x10010 agree in the low 16 bits, so remaining becomes 0x10010; length
		/// 0x0020 is ignored.
		/// </summary>
		internal void ExtendRemaining(int length)
		{
			bool flag = length > this.remaining && (length & 65535) == (this.remaining & 65535);
			if (flag)
			{
				this.remaining = length;
			}
		}

		internal byte[] ReadBytes(int count)
		{
			// A short read reports an error on the stream and returns null without consuming
			// anything; the other Read methods return 0 in the same case.
			bool flag = this.remaining < count;
			byte[] result;
			if (flag)
			{
				this.ReportError();
				result = null;
			}
			else
			{
				this.remaining -= count;
				result = this.stream.ReadBytes(count);
			}
			return result;
		}

		internal byte ReadByte()
		{
			bool flag = this.remaining < 1;
			byte result;
			if (flag)
			{
				this.ReportError();
				result = 0;
			}
			else
			{
				this.remaining--;
				result = ((BinaryStreamBase)this.stream).ReadByte();
			}
			return result;
		}

		internal int ReadInt32()
		{
			bool flag = this.remaining < 4;
			int result;
			if (flag)
			{
				this.ReportError();
				result = 0;
			}
			else
			{
				this.remaining -= 4;
				result = ((BinaryStreamBase)this.stream).ReadInt32();
			}
			return result;
		}

		/// <summary>
		/// The previous record body must be fully read or skipped first, because the next 8 bytes
		/// are read straight from the stream without checking remaining. Header and body are
		/// subtracted from the container at once, so AtContainerEnd turns true after the last child
		/// header. Example: word (61451 &lt;&lt; 16) | (3 &lt;&lt; 4) | 2 gives type Opt, instance
		/// 3, version 2.
		/// </summary>
		internal void ReadHeader()
		{
			uint num = ((BinaryStreamBase)this.stream).ReadUInt32();
			int num2 = ((BinaryStreamBase)this.stream).ReadInt32();
			this.containerRemaining -= num2 + 8;
			this.recordType = (OfficeArtRecords.RecordType)(num >> 16 & 65535u);
			this.version = (int)(num & 15u);
			this.instance = (int)(num >> 4 & 4095u);
			this.remaining = num2;
		}

		internal ushort ReadUInt16()
		{
			bool flag = this.remaining < 2;
			ushort result;
			if (flag)
			{
				this.ReportError();
				result = 0;
			}
			else
			{
				this.remaining -= 2;
				result = ((BinaryStreamBase)this.stream).ReadUInt16();
			}
			return result;
		}

		internal uint ReadUInt32()
		{
			bool flag = this.remaining < 4;
			uint result;
			if (flag)
			{
				this.ReportError();
				result = 0u;
			}
			else
			{
				this.remaining -= 4;
				result = ((BinaryStreamBase)this.stream).ReadUInt32();
			}
			return result;
		}

		/// <summary>
		/// Each write adds its byte count to remaining, which FinishRecord later stores as the
		/// record length.
		/// </summary>
		internal void WriteBytes(byte[] data)
		{
			this.stream.WriteBytes(data);
			this.remaining += data.Length;
		}

		internal void WriteByte(int value)
		{
			this.stream.WriteByte(value);
			this.remaining++;
		}

		internal void WriteInt32(int value)
		{
			this.stream.WriteInt32(value);
			this.remaining += 4;
		}

		internal void WriteUInt16(int value)
		{
			((BinaryStreamBase)this.stream).WriteUInt16(value);
			this.remaining += 2;
		}

		internal void WriteUInt32(uint value)
		{
			((BinaryStreamBase)this.stream).WriteUInt32(value);
			this.remaining += 4;
		}

		internal void WritePadding(int count)
		{
			((BinaryStreamBase)this.stream).WritePadding(count);
			this.remaining += count;
		}

		internal void Skip(int count)
		{
			bool flag = this.remaining < count;
			if (flag)
			{
				this.ReportError();
			}
			else
			{
				this.remaining -= count;
				this.stream.Skip(count);
			}
		}

		/// <summary>
		/// Called after a container header has been read. Saves the parent's count, coordinates,
		/// current shape and group, then makes the container body the budget for child headers.
		/// remaining is zeroed so the body is reached only through ReadHeader of its children.
		/// </summary>
		internal void PushContainer()
		{
			bool flag = this.containerStates == null || this.depth == this.containerStates.Length;
			if (flag)
			{
				// Grows to 4 slots first and doubles after that, copying the depth entries in use.
				OfficeArtRecords.RecordStream.ContainerState[] array = new OfficeArtRecords.RecordStream.ContainerState[Math.Max(4, this.depth * 2)];
				bool flag2 = this.depth != 0;
				if (flag2)
				{
					ArrayUtil.Copy((Array)this.containerStates, (Array)array, this.depth);
				}
				this.containerStates = array;
			}
			this.containerStates[this.depth++] = new OfficeArtRecords.RecordStream.ContainerState(this);
			this.containerRemaining = this.remaining;
			this.remaining = 0;
		}

		/// <summary>
		/// Packs type into the top 16 bits, instance into bits 4 to 15 and version into bits 0 to
		/// 3, as ReadHeader unpacks them. It then writes a zero length and remembers its place for
		/// FinishRecord. The 8 header bytes are counted toward the enclosing container here.
		/// </summary>
		internal void BeginRecord(OfficeArtRecords.RecordType type, int recordVersion, int recordInstance)
		{
			((BinaryStreamBase)this.stream).WriteUInt32((uint)type << 16 | (uint)(recordInstance << 4) | (uint)recordVersion);
			this.stream.Reserve(4);
			this.lengthPosition = this.Stream().Position();
			this.Stream().Mark(ref this.lengthBookmark);
			this.Stream().WriteInt32(0);
			this.containerRemaining += 8;
			this.remaining = 0;
		}

		/// <summary>
		/// Containers are written with version 15.
		/// </summary>
		internal void BeginContainer(OfficeArtRecords.RecordType type, int recordInstance)
		{
			bool flag = this.headerStates == null || this.depth == this.headerStates.Length;
			if (flag)
			{
				OfficeArtRecords.RecordStream.HeaderState[] array = new OfficeArtRecords.RecordStream.HeaderState[Math.Max(4, this.depth * 2)];
				bool flag2 = this.depth != 0;
				if (flag2)
				{
					ArrayUtil.Copy((Array)this.headerStates, (Array)array, this.depth);
				}
				this.headerStates = array;
			}
			this.BeginRecord(type, 15, recordInstance);
			// The header state is saved after BeginRecord, so it holds this container's length
			// slot and the parent count that already includes its 8 header bytes; the count then
			// restarts at 0 for the children.
			this.headerStates[this.depth++] = new OfficeArtRecords.RecordStream.HeaderState(this);
			this.containerRemaining = 0;
		}

		internal void ReportError()
		{
			this.stream.ReportError();
		}

		[SpecialName]
		internal DrawingModel.Shape.Group CurrentGroup()
		{
			return this.currentGroup;
		}

		/// <summary>
		/// Passing null unwinds every saved container level before clearing the group, so the read
		/// stack is empty afterwards.
		/// </summary>
		[SpecialName]
		internal void SetCurrentGroup(DrawingModel.Shape.Group group)
		{
			bool flag = group == null;
			if (flag)
			{
				while (this.depth != 0)
				{
					this.PopContainer();
				}
			}
			this.currentGroup = group;
		}

		/// <summary>
		/// Snapshot taken by PushContainer and applied by PopContainer on the read side.
		/// </summary>
		private struct ContainerState
		{
			private int containerRemaining;

			private OfficeArtRecords.GroupCoordinates coordinates;

			private DrawingModel.Shape currentShape;

			private DrawingModel.Shape.Group group;

			internal ContainerState(OfficeArtRecords.RecordStream owner)
			{
				this.containerRemaining = owner.containerRemaining;
				this.coordinates = owner.coordinates;
				this.currentShape = owner.currentShape;
				this.group = owner.CurrentGroup();
			}

			internal void Restore(OfficeArtRecords.RecordStream owner)
			{
				owner.containerRemaining = this.containerRemaining;
				owner.coordinates = this.coordinates;
				owner.currentShape = this.currentShape;
				owner.currentGroup = this.group;
			}
		}

		/// <summary>
		/// Snapshot taken by BeginContainer and applied by EndWriteContainer on the write side.
		/// </summary>
		private struct HeaderState
		{
			private int containerRemaining;

			private uint lengthPosition;

			private Bookmarks.Bookmark lengthBookmark;

			internal HeaderState(OfficeArtRecords.RecordStream owner)
			{
				this.containerRemaining = owner.containerRemaining;
				this.lengthPosition = owner.lengthPosition;
				this.lengthBookmark = owner.lengthBookmark;
			}

			internal void Restore(OfficeArtRecords.RecordStream owner)
			{
				owner.containerRemaining = this.containerRemaining;
				owner.lengthPosition = this.lengthPosition;
				owner.lengthBookmark = this.lengthBookmark;
			}
		}
	}

	/// <summary>
	/// Extent of a group in its own coordinate space, linked to the extent of the enclosing group.
	/// </summary>
	internal class GroupCoordinates
	{
		private double left;

		private double top;

		private double width;

		private double height;

		private OfficeArtRecords.GroupCoordinates parent;

		internal GroupCoordinates(OfficeArtRecords.GroupCoordinates parent)
		{
			this.SetParent(parent);
		}

		[SpecialName]
		internal double Left()
		{
			return this.left;
		}

		[SpecialName]
		internal void SetLeft(double value)
		{
			this.left = value;
		}

		[SpecialName]
		internal double Top()
		{
			return this.top;
		}

		[SpecialName]
		internal void SetTop(double value)
		{
			this.top = value;
		}

		[SpecialName]
		internal double Width()
		{
			return this.width;
		}

		[SpecialName]
		internal void SetWidth(double value)
		{
			this.width = value;
		}

		[SpecialName]
		internal double Height()
		{
			return this.height;
		}

		[SpecialName]
		internal void SetHeight(double value)
		{
			this.height = value;
		}

		[SpecialName]
		internal OfficeArtRecords.GroupCoordinates Parent()
		{
			return this.parent;
		}

		[SpecialName]
		internal void SetParent(OfficeArtRecords.GroupCoordinates value)
		{
			this.parent = value;
		}

		/// <summary>
		/// The record stores left, top, right and bottom, and width and height are derived from
		/// these. Example: 100, 50, 300, 150 gives width 200 and height 100.
		/// </summary>
		internal void Read(OfficeArtRecords.RecordStream stream)
		{
			this.SetLeft((double)stream.ReadInt32());
			this.SetTop((double)stream.ReadInt32());
			this.SetWidth((double)stream.ReadInt32() - this.Left());
			this.SetHeight((double)stream.ReadInt32() - this.Top());
		}

		/// <summary>
		/// Reads the child's left, top, right and bottom and stores them as fractions of this
		/// group's extent. Example: group left 100 and width 200 with child left 150 and right 250
		/// gives 0.25 and 0.75. An axis with zero or negative extent is left unset, but Commit is
		/// still called.
		/// </summary>
		internal void ApplyChildAnchor(OfficeArtRecords.RecordStream stream, DrawingModel.Shape shape)
		{
			double num = (double)stream.ReadInt32() - this.Left();
			double num2 = (double)stream.ReadInt32() - this.Top();
			double num3 = (double)stream.ReadInt32() - this.Left();
			double num4 = (double)stream.ReadInt32() - this.Top();
			DrawingModel.Shape.AnchorBuilder anchor = shape.ChildAnchor();
			bool flag = this.Width() > 0.0;
			if (flag)
			{
				anchor.SetLeft(num / this.Width());
				anchor.SetRight(num3 / this.Width());
			}
			bool flag2 = this.Height() > 0.0;
			if (flag2)
			{
				anchor.SetTop(num2 / this.Height());
				anchor.SetBottom(num4 / this.Height());
			}
			anchor.Commit();
		}
	}

	/// <summary>
	/// Holds an uninterpreted record so it can be written back with its type, instance, version and
	/// body unchanged.
	/// </summary>
	internal class RawRecord
	{
		private byte[] data;

		private int instance;

		private OfficeArtRecords.RecordType type;

		private int version;

		internal RawRecord(OfficeArtRecords.RecordStream stream)
		{
			this.instance = stream.Instance();
			this.type = stream.CurrentType();
			// Consumes the whole remaining body.
			this.data = stream.ReadBytes(stream.Remaining());
			this.version = stream.Version();
		}

		internal RawRecord(int instance, OfficeArtRecords.RecordType type, byte[] data, int version)
		{
			this.instance = instance;
			this.type = type;
			this.data = data;
			this.version = version;
		}

		internal void Write(OfficeArtRecords.RecordStream stream)
		{
			stream.BeginRecord(this.type, this.version, this.instance);
			// A null body writes just the header, leaving its length at 0.
			bool flag = this.data != null;
			if (flag)
			{
				stream.WriteBytes(this.data);
			}
			stream.FinishRecord();
		}
	}

	/// <summary>
	/// A member without an initializer is one more than the previous member, so BStoreContainer is
	/// 61441 and Anchor is 61454.
	/// </summary>
	internal enum RecordType
	{
		DggContainer = 61440,
		BStoreContainer,
		DgContainer,
		SpgrContainer,
		SpContainer,
		SolverContainer,
		Dgg,
		Bse,
		Dg,
		Spgr,
		Sp,
		Opt,
		ClientTextbox = 61453,
		Anchor,
		ChildAnchor,
		ClientAnchor,
		ClientData,
		ConnectorRule,
		ArcRule = 61460,
		CalloutRule = 61463,
		BlipEmf = 61466,
		BlipWmf,
		BlipPict,
		BlipJpeg,
		BlipPng,
		BlipDib,
		BlipReserved,
		RegroupItems = 61720,
		SelectionData,
		ColorMru,
		DeletedShapes = 61725,
		SplitMenuColors,
		SecondaryOpt = 61729,
		TertiaryOpt
	}
}
