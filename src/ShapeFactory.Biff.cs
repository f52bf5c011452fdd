internal partial class ShapeFactory
{
	/// <summary>
	/// The drawing group of a binary workbook (the MsoDrawingGroup record of the globals,
	/// 坪.SaveBiff): a drawing group container that holds the shape id clusters and counts, the
	/// picture store (a BSE record a picture, numbered as the shapes' picture properties index
	/// them), the default shape properties and the default record, as the reader
	/// (坪.ReadBiffDrawingGroup) takes the pictures back.
	/// </summary>
	internal void WriteDrawingGroup(DrawingRecords.DrawingStream writer)
	{
		writer.BeginContainer(DrawingRecords.RecordType.DggContainer, 0);
		int blockCount = this.GetBlockCount();
		writer.BeginRecord(DrawingRecords.RecordType.Dgg, 0, 0);
		writer.WriteInt32(this.maxShapeId);
		writer.WriteInt32(blockCount + 1);
		writer.WriteInt32(this.shapeCount);
		writer.WriteInt32(this.drawingCount);
		for (int index = 0; index < blockCount; ++index)
		{
			ShapeFactory.IdBlock block = this.idBlocks[index];
			writer.WriteInt32(block != null ? block.GetDrawingId() : 0);
			writer.WriteInt32(block != null ? block.GetIdCount() : 0);
		}
		writer.EndRecord();
		int blipCount = 0;
		this.blipStore.ForEachOrdered(blip => ++blipCount);
		writer.BeginContainer(DrawingRecords.RecordType.BStoreContainer, blipCount);
		ShapeFactory.Blip.BlipCollection.SectionSerializer.Write(this.blipStore, writer);
		writer.EndContainer();
		global::ShapeProperty.ShapePropertyList.PropertyListSerializer.Write(this.defaultProperties, writer);
		if (this.defaultRecord != null)
			this.defaultRecord.Write(writer);
		writer.EndContainer();
	}

	/// <summary>
	/// The Dgg record of a binary workbook's drawing group, as WriteDrawingGroup writes it: the
	/// highest shape id and the id blocks (a drawing id and a count each) are set up again, so ids
	/// are handed out after the sheets' shapes; the shape and drawing counts are left to the
	/// sheets' drawings, which count their shapes as they are read.
	/// </summary>
	internal void ReadDrawingGroupIds(DrawingRecords.DrawingStream reader)
	{
		this.maxShapeId = reader.ReadInt32();
		int blockCount = reader.ReadInt32() - 1;
		reader.SkipBytes(8);
		this.idBlocks = new ShapeFactory.IdBlock[blockCount];
		for (int index = 0; index < blockCount; ++index)
		{
			int drawingId = reader.ReadInt32();
			int count = reader.ReadInt32();
			if (drawingId != 0)
				this.idBlocks[index] = new ShapeFactory.IdBlock(drawingId, count);
		}
	}
}
