/*
 * Keeps a chart element's layout as fractions of the chart's bounds, with flags saying whether
 * position and size are automatic, and converts it between those fractions, binary records and XML
 * manualLayout elements. Records read from a BiffRecordStream are held raw in LayoutRecord objects
 * and become fractions only when ApplyLayoutRecords runs; the Position getter and WriteLayoutXml
 * call it first, and converted records are dropped. The binary writers emit a pending raw record
 * unchanged if one exists and otherwise values computed from the fractions. An optional inner
 * layout holds the fractions when the layout target is inner. It is copied, converted and released
 * along with its parent, and it is emptied whenever Position is set to automatic or a size or
 * position setter runs.
 */
using System;

internal class ChartElementLayout
{
	/// <summary>
	/// Supplies the chart that every bounds calculation uses, plus two switches:
	/// CanApplyLayoutRecord decides whether pending records become fractions or the layout turns
	/// automatic, and CanWriteLayoutRecord decides whether computed full records carry real values
	/// or zeros.
	/// </summary>
	internal interface ILayoutOwner
	{
		沥 Chart { get; }

		bool CanApplyLayoutRecord { get; }

		bool CanWriteLayoutRecord { get; }
	}

	/// <summary>
	/// Raw values of one binary layout record, kept as read until ApplyLayoutRecords converts them;
	/// x, y, width and height are in the record's integer units, not fractions.
	/// </summary>
	private class LayoutRecord
	{
		private ChartElementLayout owner;

		private sg_퇑 positionMode;

		private sg_퇑 sizeMode;

		private int x;

		private int y;

		private int width;

		private int height;

		internal sg_퇑 SizeMode
		{
			get
			{
				return sizeMode;
			}
		}

		internal int X
		{
			get
			{
				return x;
			}
		}

		internal int Width
		{
			get
			{
				return width;
			}
		}

		internal int Y
		{
			get
			{
				return y;
			}
		}

		internal int Height
		{
			get
			{
				return height;
			}
		}

		internal void CopyFrom(LayoutRecord source)
		{
			positionMode = source.positionMode;
			sizeMode = source.sizeMode;
			x = source.x;
			y = source.y;
			width = source.width;
			height = source.height;
		}

		/// <summary>
		/// Reads the two modes and then the four ints, the same order Write emits them in.
		/// </summary>
		internal void Read(BiffRecordStream stream)
		{
			positionMode = (sg_퇑)((sg_썷)stream).빰();
			sizeMode = (sg_퇑)((sg_썷)stream).빰();
			x = ((sg_썷)stream).뺆();
			y = ((sg_썷)stream).뺆();
			width = ((sg_썷)stream).뺆();
			height = ((sg_썷)stream).뺆();
		}

		internal void Write(BiffRecordStream stream)
		{
			// Same framing as WriteComputedRecord, so raw and computed records have one shape.
			stream.비(BiffRecordStream.qg.졳);
			((sg_썷)stream).빚((int)positionMode);
			((sg_썷)stream).빚((int)sizeMode);
			stream.빰(x);
			stream.빰(y);
			stream.빰(width);
			stream.빰(height);
			stream.빏();
		}

		/// <summary>
		/// Both modes become sg_퇑.빏 here, so ApplyLayoutRecords converts the size on the 4000-unit
		/// scale rather than as absolute units.
		/// </summary>
		internal void ReadRectangle(BiffRecordStream stream)
		{
			positionMode = sg_퇑.빏;
			sizeMode = sg_퇑.빏;
			x = ((sg_썷)stream).뺆();
			y = ((sg_썷)stream).뺆();
			width = ((sg_썷)stream).뺆();
			height = ((sg_썷)stream).뺆();
		}

		internal void WriteRectangle(BiffRecordStream stream)
		{
			stream.빰(x);
			stream.빰(y);
			stream.빰(width);
			stream.빰(height);
		}

		internal LayoutRecord(ChartElementLayout owner)
		{
			this.owner = owner;
		}
	}

	private ILayoutOwner owner;

	/// <summary>
	/// Holds the fractions when layoutTarget is inner; it is created lazily and takes this layout's
	/// owner.
	/// </summary>
	private ChartElementLayout innerLayout;

	/// <summary>
	/// Pending record from ReadLayoutRecord or ReadLayoutRectangle; ApplyLayoutRecords prefers it
	/// over extraLayoutRecord.
	/// </summary>
	private LayoutRecord layoutRecord;

	/// <summary>
	/// Pending rectangle from ReadExtraLayoutRectangle or ReadAlternateLayoutRectangle; it is
	/// converted only when layoutRecord is absent.
	/// </summary>
	private LayoutRecord extraLayoutRecord;

	/// <summary>
	/// sg_탟.븹 comes from the XML value edge and makes Clamp keep the position inside the bounds;
	/// sg_탟.비 comes from factor and leaves it unclamped.
	/// </summary>
	private sg_탟 xMode;

	private sg_탟 yMode;

	private sg_탪 layoutTarget;

	/// <summary>
	/// Fractions of the chart bounds; Clamp keeps the width and height fractions between 0 and 1.
	/// </summary>
	private double xFactor;

	private double yFactor;

	private double widthFactor;

	private double heightFactor;

	private bool isPositionAutomatic;

	private bool isSizeAutomatic;

	private bool includeInLayout;

	/// <summary>
	/// Custom whenever either position or size is manual, because IsAutomatic needs both flags.
	/// </summary>
	internal SpreadsheetGear.Charts.ChartElementPosition Position
	{
		get
		{
			ApplyLayoutRecords();
			return (!IsAutomatic) ? SpreadsheetGear.Charts.ChartElementPosition.Custom : SpreadsheetGear.Charts.ChartElementPosition.Automatic;
		}
		set
		{
			// Reading the getter here also converts pending records before the new value is
			// stored.
			if (Position != value)
			{
				鰄.븹(value);
				if (value == SpreadsheetGear.Charts.ChartElementPosition.Automatic)
				{
					IsAutomatic = true;
					// Going automatic empties the inner layout and points the target back at
					// outer.
					ResetInnerLayout();
				}
				else
				{
					IsAutomatic = false;
				}
				this.NotifyChanged((sg_왍)9, 着.비 | 着.빥);
			}
		}
	}

	internal double Height
	{
		get
		{
			PrepareForRead();
			return heightFactor * BoundsHeight;
		}
		set
		{
			PrepareForWrite();
			// Stored as a fraction of the bounds height, with the divisor floored at 1: bounds
			// height 300 and value 150 give 0.5, which Clamp then keeps within 0 to 1.
			double height = SafeBoundsHeight;
			heightFactor = value / height;
			isSizeAutomatic = false;
			ResetInnerLayout();
			Clamp();
			this.NotifyChanged((sg_왍)10, 着.비);
		}
	}

	internal bool IncludeInLayout
	{
		get
		{
			return IncludeInLayoutValue;
		}
		set
		{
			// Unlike the size and position setters, this neither resets the inner layout nor
			// clamps.
			Chart.뻓();
			IncludeInLayoutValue = value;
			this.NotifyChanged((sg_왍)9, 着.비 | 着.빥);
		}
	}

	internal double Left
	{
		get
		{
			PrepareForRead();
			return xFactor * BoundsWidth - Bounds.뺆;
		}
		set
		{
			PrepareForWrite();
			double width = SafeBoundsWidth;
			double offset = Bounds.뺆;
			// Undoes the getter's offset: with bounds width 500 and Bounds.뺆 of 10, Left 90 stores
			// (90 + 10) / 500 = 0.2, and reading gives 0.2 * 500 - 10 = 90.
			xFactor = value / width;
			xFactor += offset / width;
			isPositionAutomatic = false;
			ResetInnerLayout();
			Clamp();
			this.NotifyChanged((sg_왍)10, 着.비);
		}
	}

	internal double Top
	{
		get
		{
			PrepareForRead();
			return yFactor * BoundsHeight - Bounds.빻;
		}
		set
		{
			PrepareForWrite();
			double height = SafeBoundsHeight;
			double offset = Bounds.빻;
			// Same inverse as Left, using the height and Bounds.빻.
			yFactor = value / height;
			yFactor += offset / height;
			isPositionAutomatic = false;
			ResetInnerLayout();
			Clamp();
			this.NotifyChanged((sg_왍)10, 着.비);
		}
	}

	internal double Width
	{
		get
		{
			PrepareForRead();
			return widthFactor * BoundsWidth;
		}
		set
		{
			PrepareForWrite();
			double width = SafeBoundsWidth;
			widthFactor = value / width;
			isSizeAutomatic = false;
			ResetInnerLayout();
			Clamp();
			this.NotifyChanged((sg_왍)10, 着.비);
		}
	}

	internal bool HasLayoutRecord
	{
		get
		{
			return layoutRecord != null;
		}
	}

	internal bool HasExtraLayoutRecord
	{
		get
		{
			return extraLayoutRecord != null;
		}
	}

	internal bool HasAnyLayoutRecord
	{
		get
		{
			return HasLayoutRecord || HasExtraLayoutRecord;
		}
	}

	internal bool HasInnerLayout
	{
		get
		{
			return innerLayout != null;
		}
	}

	internal bool IncludeInLayoutValue
	{
		get
		{
			return includeInLayout;
		}
		set
		{
			includeInLayout = value;
		}
	}

	internal bool IsAutomatic
	{
		get
		{
			return isPositionAutomatic && isSizeAutomatic;
		}
		set
		{
			// Sets both flags, while the getter is true only when both are.
			isPositionAutomatic = (isSizeAutomatic = value);
		}
	}

	internal bool IsPositionAutomatic
	{
		get
		{
			return isPositionAutomatic;
		}
		set
		{
			isPositionAutomatic = value;
		}
	}

	internal bool IsSizeAutomatic
	{
		get
		{
			return isSizeAutomatic;
		}
		set
		{
			isSizeAutomatic = value;
		}
	}

	internal bool IsPositionEmpty
	{
		get
		{
			// Exact zero test on both fractions; zero on only one axis does not count as empty.
			return xFactor == 0.0 && yFactor == 0.0;
		}
	}

	internal bool IsSizeEmpty
	{
		get
		{
			return widthFactor == 0.0 && heightFactor == 0.0;
		}
	}

	internal bool HasEmptyComponent
	{
		get
		{
			bool result = false;
			if (IsPositionAutomatic)
			{
				// With an automatic position either layout counts; otherwise only the one the
				// target names is checked. innerLayout must exist on the automatic and inner paths.
				result |= IsPositionEmpty || innerLayout.IsPositionEmpty;
			}
			else if (!IsInnerTarget)
			{
				result |= IsPositionEmpty;
			}
			else
			{
				result |= innerLayout.IsPositionEmpty;
			}
			if (IsSizeAutomatic)
			{
				result |= IsSizeEmpty || innerLayout.IsSizeEmpty;
			}
			else if (!IsInnerTarget)
			{
				result |= IsSizeEmpty;
			}
			else
			{
				result |= innerLayout.IsSizeEmpty;
			}
			return result;
		}
	}

	internal bool IsInnerTarget
	{
		get
		{
			return layoutTarget == sg_탪.븹;
		}
	}

	internal ChartElementLayout InnerLayout
	{
		get
		{
			return innerLayout;
		}
	}

	internal double HeightFactor
	{
		get
		{
			return heightFactor;
		}
		set
		{
			heightFactor = value;
		}
	}

	internal double XFactor
	{
		get
		{
			return xFactor;
		}
		set
		{
			xFactor = value;
		}
	}

	internal double YFactor
	{
		get
		{
			return yFactor;
		}
		set
		{
			yFactor = value;
		}
	}

	internal double WidthFactor
	{
		get
		{
			return widthFactor;
		}
		set
		{
			widthFactor = value;
		}
	}

	/// <summary>
	/// Width and height are limited first because the x and y limits depend on them: in edge mode
	/// with widthFactor 0.3, xFactor 0.9 becomes 0.7, so the element ends at the right edge. In
	/// factor mode x and y are not limited.
	/// </summary>
	internal void Clamp()
	{
		widthFactor = Math.Min(widthFactor, 1.0);
		widthFactor = Math.Max(widthFactor, 0.0);
		heightFactor = Math.Min(heightFactor, 1.0);
		heightFactor = Math.Max(heightFactor, 0.0);
		if (xMode == sg_탟.븹)
		{
			xFactor = Math.Min(xFactor, 1.0 - widthFactor);
			xFactor = Math.Max(xFactor, 0.0);
		}
		if (yMode == sg_탟.븹)
		{
			yFactor = Math.Min(yFactor, 1.0 - heightFactor);
			yFactor = Math.Max(yFactor, 0.0);
		}
	}

	/// <summary>
	/// Deep copy: records and the inner layout are created here when the source has them and
	/// dropped when it does not, so no record or inner-layout object is shared. The owner is not
	/// copied.
	/// </summary>
	internal void CopyFrom(ChartElementLayout source)
	{
		isPositionAutomatic = source.isPositionAutomatic;
		isSizeAutomatic = source.isSizeAutomatic;
		includeInLayout = source.includeInLayout;
		xFactor = source.xFactor;
		yFactor = source.yFactor;
		widthFactor = source.widthFactor;
		heightFactor = source.heightFactor;
		xMode = source.xMode;
		yMode = source.yMode;
		layoutTarget = source.layoutTarget;
		if (source.HasLayoutRecord)
		{
			this.GetOrCreateLayoutRecord().CopyFrom(source.layoutRecord);
		}
		else
		{
			layoutRecord = null;
		}
		if (source.HasExtraLayoutRecord)
		{
			this.GetOrCreateExtraLayoutRecord().CopyFrom(source.extraLayoutRecord);
		}
		else
		{
			extraLayoutRecord = null;
		}
		if (source.HasInnerLayout)
		{
			this.GetOrCreateInnerLayout().CopyFrom(source.innerLayout);
		}
		else
		{
			innerLayout = null;
		}
	}

	/// <summary>
	/// Drops the owner, on which Chart and every bounds member depend, and releases the inner
	/// layout recursively.
	/// </summary>
	internal void Release()
	{
		ClearLayoutRecords();
		owner = null;
		if (HasInnerLayout)
		{
			innerLayout.Release();
			innerLayout = null;
		}
	}

	/// <summary>
	/// Restores a fully automatic layout with zero fractions, outer target and edge modes; the
	/// inner layout and owner are left in place.
	/// </summary>
	internal void Reset()
	{
		layoutRecord = null;
		extraLayoutRecord = null;
		isPositionAutomatic = (isSizeAutomatic = (includeInLayout = true));
		xFactor = (yFactor = (widthFactor = (heightFactor = 0.0)));
		layoutTarget = sg_탪.비;
		yMode = (xMode = sg_탟.븹);
	}

	internal ChartElementLayout GetOrCreateInnerLayout()
	{
		if (!HasInnerLayout)
		{
			innerLayout = new ChartElementLayout(owner);
		}
		return innerLayout;
	}

	internal void ClearLayoutRecords()
	{
		layoutRecord = null;
		extraLayoutRecord = null;
	}

	internal void ApplyLayoutRecords()
	{
		if (HasAnyLayoutRecord)
		{
			// The main record is converted when present; otherwise the extra record is used.
			LayoutRecord record = layoutRecord ?? extraLayoutRecord;
			if (owner.CanApplyLayoutRecord)
			{
				double width = SafeBoundsWidth;
				double height = SafeBoundsHeight;
				// num and num2 are a 4-unit margin as a fraction of the bounds. With bounds width
				// 400, record x 1000 gives 1000 / 4000 + 4 / 400 = 0.26, and a 4000-scale width of
				// 2000 gives 0.5 - 0.02 = 0.48.
				double num = 4.0 / width;
				double num2 = 4.0 / height;
				int x = record.X;
				int y = record.Y;
				int recordWidth = record.Width;
				int recordHeight = record.Height;
				xFactor = (double)x / 4000.0 + num;
				yFactor = (double)y / 4000.0 + num2;
				// Size mode 비 marks absolute units: a record width of 200 on bounds width 400
				// gives 0.5.
				if (record.SizeMode != sg_퇑.비)
				{
					widthFactor = (double)recordWidth / 4000.0 - num * 2.0;
					heightFactor = (double)recordHeight / 4000.0 - num2 * 2.0;
				}
				else
				{
					widthFactor = (double)recordWidth / width;
					heightFactor = (double)recordHeight / height;
				}
				Clamp();
			}
			else
			{
				// When the owner cannot apply records, the layout turns automatic instead of using
				// them.
				IsAutomatic = true;
			}
			// Records are dropped either way, so each read is converted at most once.
			ClearLayoutRecords();
		}
		if (HasInnerLayout)
		{
			innerLayout.ApplyLayoutRecords();
		}
	}

	internal void ReadLayoutRecord(BiffRecordStream stream)
	{
		this.GetOrCreateLayoutRecord().Read(stream);
	}

	internal void ReadLayoutRectangle(BiffRecordStream stream)
	{
		this.GetOrCreateLayoutRecord().ReadRectangle(stream);
	}

	/// <summary>
	/// A pending raw rectangle is written back unchanged; otherwise the fractions are converted
	/// without consulting the owner.
	/// </summary>
	internal void WriteLayoutRectangle(BiffRecordStream stream)
	{
		if (HasLayoutRecord)
		{
			layoutRecord.WriteRectangle(stream);
		}
		else
		{
			this.WriteComputedRectangle(stream);
		}
	}

	internal void ReadExtraLayoutRectangle(BiffRecordStream stream)
	{
		this.GetOrCreateExtraLayoutRecord().ReadRectangle(stream);
	}

	/// <summary>
	/// writeEmpty takes precedence over computing: with no pending extra record it emits the 빏 call
	/// with 16 in place of the four values.
	/// </summary>
	internal void WriteExtraLayoutRectangle(BiffRecordStream stream, bool writeEmpty)
	{
		if (HasExtraLayoutRecord)
		{
			extraLayoutRecord.WriteRectangle(stream);
		}
		else if (writeEmpty)
		{
			((sg_썷)stream).빏(16);
		}
		else
		{
			this.WriteComputedRectangle(stream);
		}
	}

	/// <summary>
	/// Without a pending record or writeDefault, position goes on the 4000-unit scale. A manual
	/// size is written as absolute units with size mode 비, which ApplyLayoutRecords reads back the
	/// same way; an automatic size writes zeros.
	/// </summary>
	internal void WriteLayoutRecordWithSize(BiffRecordStream stream, bool writeDefault)
	{
		if (HasLayoutRecord)
		{
			layoutRecord.Write(stream);
		}
		else if (writeDefault)
		{
			WriteEmptyRecord(stream, sg_퇑.빚, sg_퇑.빏);
		}
		else
		{
			sg_퇑 sizeMode = ((!IsSizeAutomatic) ? sg_퇑.비 : sg_퇑.빏);
			this.WriteComputedRecord(stream, sg_퇑.빥, sizeMode, sg_퇜.빏, sg_퇜.비, layoutFactor: false, showActual: true);
		}
	}

	/// <summary>
	/// writeComputed writes both position and size on the 4000-unit scale; otherwise an empty
	/// record is written.
	/// </summary>
	internal void WriteLayoutRecordFull(BiffRecordStream stream, bool writeComputed)
	{
		if (HasLayoutRecord)
		{
			layoutRecord.Write(stream);
		}
		else if (writeComputed)
		{
			this.WriteComputedRecord(stream, sg_퇑.빏, sg_퇑.빏, sg_퇜.빏, sg_퇜.빏, layoutFactor: false, showActual: false);
		}
		else
		{
			WriteEmptyRecord(stream, sg_퇑.빏, sg_퇑.빏);
		}
	}

	internal void ReadAlternateLayoutRectangle(BiffRecordStream stream)
	{
		this.GetOrCreateExtraLayoutRecord().ReadRectangle(stream);
	}

	internal void WriteAlternateLayoutRectangle(BiffRecordStream stream, bool writeComputed)
	{
		if (HasExtraLayoutRecord)
		{
			extraLayoutRecord.WriteRectangle(stream);
		}
		else if (writeComputed)
		{
			this.WriteComputedRectangle(stream);
		}
		else
		{
			// With neither a pending extra record nor writeComputed, fixed values are written
			// instead of a rectangle.
			stream.빰(-55);
			stream.빰(-79);
			((sg_썷)stream).빏(8);
		}
	}

	internal void WriteLayoutRecordWithFactors(BiffRecordStream stream, bool writeComputed)
	{
		if (HasLayoutRecord)
		{
			layoutRecord.Write(stream);
		}
		else if (writeComputed)
		{
			// Position goes out as xFactor * 1000, and position or size is left at zero whenever
			// it is automatic.
			this.WriteComputedRecord(stream, sg_퇑.빏, sg_퇑.빏, sg_퇜.븹, sg_퇜.빏, layoutFactor: true, showActual: true);
		}
		else
		{
			WriteEmptyRecord(stream, sg_퇑.빏, sg_퇑.빏);
		}
	}

	private void WriteComputedRecord(BiffRecordStream stream, sg_퇑 positionMode, sg_퇑 sizeMode, sg_퇜 positionScale, sg_퇜 sizeScale, bool layoutFactor, bool showActual)
	{
		stream.비(BiffRecordStream.qg.졳);
		((sg_썷)stream).빚((int)positionMode);
		((sg_썷)stream).빚((int)sizeMode);
		// isOutside is true, so the owner's CanWriteLayoutRecord decides whether real values or
		// zeros go into the record.
		this.WriteComputedRectangle(stream, positionScale, sizeScale, layoutFactor, showActual, isOutside: true);
		stream.빏();
	}

	private static void WriteEmptyRecord(BiffRecordStream stream, sg_퇑 positionMode, sg_퇑 sizeMode)
	{
		stream.비(BiffRecordStream.qg.졳);
		((sg_썷)stream).빚((int)positionMode);
		((sg_썷)stream).빚((int)sizeMode);
		((sg_썷)stream).빏(16);
		stream.빏();
	}

	private void WriteComputedRectangle(BiffRecordStream stream)
	{
		this.WriteComputedRectangle(stream, sg_퇜.빏, sg_퇜.빏, layoutFactor: false, showActual: false, isOutside: false);
	}

	private void WriteComputedRectangle(BiffRecordStream stream, sg_퇜 positionScale, sg_퇜 sizeScale, bool layoutFactor, bool showActual, bool isOutside)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		// Position is written unless layoutFactor is set and the position is automatic, and size
		// unless showActual is set and the size is automatic; skipped parts stay 0.
		bool flag = !layoutFactor || !IsPositionAutomatic;
		bool flag2 = !showActual || !IsSizeAutomatic;
		if (flag || flag2)
		{
			// Only outside records check the owner; a false result leaves all four values 0.
			if (!isOutside || owner.CanWriteLayoutRecord)
			{
				double width = SafeBoundsWidth;
				double height = SafeBoundsHeight;
				double num5 = 4.0 / width;
				double num6 = 4.0 / height;
				if (flag)
				{
					if (positionScale == sg_퇜.븹)
					{
						num = (int)(xFactor * 1000.0);
						num2 = (int)(yFactor * 1000.0);
					}
					else
					{
						// Subtracts the margin and floors at 0: xFactor 0.26 on bounds width 400
						// gives (0.26 - 0.01) * 4000 = 1000, the record x it was read from.
						num = Math.Max(0, (int)((xFactor - num5) * 4000.0));
						num2 = Math.Max(0, (int)((yFactor - num6) * 4000.0));
					}
				}
				if (flag2)
				{
					if (sizeScale == sg_퇜.비)
					{
						// Absolute units, the counterpart of size mode 비 in ApplyLayoutRecords.
						num3 = (int)(widthFactor * width);
						num4 = (int)(heightFactor * height);
					}
					else
					{
						// Adds both margins and caps at 4000: widthFactor 0.48 on bounds width 400
						// gives (0.48 + 0.02) * 4000 = 2000.
						num3 = Math.Min(4000, (int)((widthFactor + num5 * 2.0) * 4000.0));
						num4 = Math.Min(4000, (int)((heightFactor + num6 * 2.0) * 4000.0));
					}
				}
			}
		}
		stream.빰(num);
		stream.빰(num2);
		stream.빰(num3);
		stream.빰(num4);
	}

	/// <summary>
	/// Only manualLayout is parsed; extLst and any other child are skipped.
	/// </summary>
	internal void ReadLayoutXml(sg_셆 reader)
	{
		reader.비(new SimpleCallback(() =>
		{
			switch (reader.LocalName())
			{
			case "manualLayout":
				ReadManualLayoutXml(reader);
				break;
			case "extLst":
				((XmlPartReader)reader).SkipElement();
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
		}));
	}

	internal void WriteLayoutXml(XmlPartWriter writer)
	{
		// Pending records are converted first so the XML reflects them; a fully automatic layout
		// writes no layout element.
		ApplyLayoutRecords();
		if (!IsAutomatic)
		{
			writer.WriteStartElement("c", "layout");
			this.WriteManualLayoutXml(writer);
			writer.WriteEndElement();
		}
	}

	internal void WriteOverlayXml(XmlPartWriter writer)
	{
		// overlay holds the opposite of IncludeInLayoutValue.
		writer.WriteExplicitBoolElement("c", "overlay", !IncludeInLayoutValue);
	}

	private void ReadManualLayoutXml(sg_셆 reader)
	{
		// Values are gathered into locals and stored only after every child is read, so a
		// layoutTarget after x, y, w or h still sends them to the inner layout. The automatic
		// flags are cleared on this layout even when the fractions go to the inner one; missing
		// values stay 0 and missing modes stay factor.
		ChartElementLayout target = this;
		sg_탟 readYMode = sg_탟.비;
		sg_탟 readXMode = sg_탟.비;
		double x = 0.0;
		double y = 0.0;
		double width = 0.0;
		double height = 0.0;
		reader.비(new SimpleCallback(() =>
		{
			switch (reader.LocalName())
			{
			case "layoutTarget":
				layoutTarget = ReadLayoutTarget(reader);
				if (layoutTarget == sg_탪.븹)
				{
					target = GetOrCreateInnerLayout();
				}
				break;
			case "xMode":
				readXMode = ReadLayoutMode(reader);
				break;
			case "yMode":
				readYMode = ReadLayoutMode(reader);
				break;
			case "wMode":
			case "hMode":
				((XmlPartReader)reader).SkipElement();
				break;
			case "x":
				x = reader.뺲();
				isPositionAutomatic = false;
				break;
			case "y":
				y = reader.뺲();
				isPositionAutomatic = false;
				break;
			case "w":
				width = reader.뺲();
				isSizeAutomatic = false;
				break;
			case "h":
				height = reader.뺲();
				isSizeAutomatic = false;
				break;
			case "extLst":
				((XmlPartReader)reader).SkipElement();
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
		}));
		target.xMode = readXMode;
		target.yMode = readYMode;
		target.xFactor = x;
		target.yFactor = y;
		target.widthFactor = width;
		target.heightFactor = height;
		// Clamp runs on the receiving layout using its newly read modes.
		target.Clamp();
	}

	private void WriteManualLayoutXml(XmlPartWriter writer)
	{
		// Fractions and modes come from the inner layout when the target is inner, but this
		// layout's flags decide which parts are written.
		ChartElementLayout source = ((layoutTarget != sg_탪.븹) ? this : innerLayout);
		writer.WriteStartElement("c", "manualLayout");
		this.WriteLayoutTarget(writer, layoutTarget);
		// x and y are written only for a manual position, w and h only for a manual size; wMode
		// and hMode are never written, and the reader skips them.
		if (!isPositionAutomatic)
		{
			this.WriteLayoutMode(writer, source.xMode, "xMode");
			this.WriteLayoutMode(writer, source.yMode, "yMode");
			writer.WriteDoubleValElement("c", "x", source.xFactor);
			writer.WriteDoubleValElement("c", "y", source.yFactor);
		}
		if (!isSizeAutomatic)
		{
			writer.WriteDoubleValElement("c", "w", source.widthFactor);
			writer.WriteDoubleValElement("c", "h", source.heightFactor);
		}
		writer.WriteEndElement();
	}

	private sg_탟 ReadLayoutMode(sg_셆 reader)
	{
		sg_탟 result = sg_탟.비;
		// factor and unrecognised values both give sg_탟.비, and unrecognised ones are also passed
		// to reader.뻴.
		switch (((XmlPartReader)reader).ReadOptionalStringVal("factor"))
		{
		case "edge":
			result = sg_탟.븹;
			break;
		case "factor":
			result = sg_탟.비;
			break;
		default:
			reader.뻴();
			break;
		}
		return result;
	}

	private void WriteLayoutMode(XmlPartWriter writer, sg_탟 mode, string elementName)
	{
		// Only edge is written; factor is what the reader yields when the element is absent.
		if (mode != sg_탟.비)
		{
			writer.WriteValElement("c", elementName, "edge");
		}
	}

	private sg_탪 ReadLayoutTarget(sg_셆 reader)
	{
		sg_탪 result = sg_탪.비;
		// outer and unrecognised values give sg_탪.비, and unrecognised ones are also passed to
		// reader.뻴.
		switch (((XmlPartReader)reader).ReadOptionalStringVal("outer"))
		{
		case "inner":
			result = sg_탪.븹;
			break;
		case "outer":
			result = sg_탪.비;
			break;
		default:
			reader.뻴();
			break;
		}
		return result;
	}

	private void WriteLayoutTarget(XmlPartWriter writer, sg_탪 target)
	{
		// Only inner is written; outer is the value Reset sets.
		if (target != sg_탪.비)
		{
			writer.WriteValElement("c", "layoutTarget", "inner");
		}
	}

	private 沥.adc Bounds
	{
		get
		{
			return Chart.쁔();
		}
	}

	private double BoundsHeight
	{
		get
		{
			return Bounds.뺜;
		}
	}

	private double SafeBoundsHeight
	{
		get
		{
			// Floored at 1 so the divisions in the setters and in record conversion avoid zero or
			// tiny bounds.
			return Math.Max(1.0, BoundsHeight);
		}
	}

	private double BoundsWidth
	{
		get
		{
			return Bounds.뺑;
		}
	}

	private double SafeBoundsWidth
	{
		get
		{
			return Math.Max(1.0, BoundsWidth);
		}
	}

	private 沥 Chart
	{
		get
		{
			return owner.Chart;
		}
	}

	private void PrepareForRead()
	{
		Chart.뻞();
		Chart.븹(sg_큼.비);
	}

	private void PrepareForWrite()
	{
		Chart.뻓();
		Chart.븹(sg_큼.비);
	}

	private void ResetInnerLayout()
	{
		// Without an inner layout the target is left as it is; with one, its values are emptied
		// and the target returns to outer.
		if (HasInnerLayout)
		{
			innerLayout.Reset();
			layoutTarget = sg_탪.비;
		}
	}

	private LayoutRecord GetOrCreateLayoutRecord()
	{
		// Created on first read and reused, so a later read overwrites the pending values.
		if (!HasLayoutRecord)
		{
			layoutRecord = new LayoutRecord(this);
		}
		return layoutRecord;
	}

	private LayoutRecord GetOrCreateExtraLayoutRecord()
	{
		if (!HasExtraLayoutRecord)
		{
			extraLayoutRecord = new LayoutRecord(this);
		}
		return extraLayoutRecord;
	}

	private void NotifyChanged(sg_왍 change, 着 flags)
	{
		Chart.븹(change, flags);
	}

	internal ChartElementLayout(ILayoutOwner owner)
	{
		this.owner = owner;
	}
}
