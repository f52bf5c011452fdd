/*
 * Holds the fill and line formatting of one chart element on top of a shape property list, and
 * tracks for each part whether it is automatic and whether its automatic look still has to be
 * resolved. An IFormatSource supplies the owning chart, the parts the element supports and two
 * sets of defaults (legacy colors and theme colors). EnsureFill and EnsureLine apply those
 * defaults lazily before any read, comparison or write. Binary records and XML shape properties
 * are read into and written from the same state. ChartFormatCollection applies the same operations
 * across a set of formats that its owner reloads whenever the owner's version number changes.
 */
using System.Reflection;
using SpreadsheetGear;

internal class ChartFormat : ShapeProperty.ShapePropertyList, IDrawingNode, IShapePropertySource, SpreadsheetGear.Charts.IChartFormat
{
	/// <summary>
	/// Supplies what one format needs from its element: the chart, the supported parts, a Prepare
	/// hook, legacy color defaults (used for ColorDefaults), theme defaults (used for
	/// ThemeDefaults) and a change callback.
	/// </summary>
	internal interface IFormatSource
	{
		[System.Runtime.CompilerServices.SpecialName]
		ChartImpl GetChart();

		[System.Runtime.CompilerServices.SpecialName]
		ChartFormatParts GetParts();

		/// <summary>
		/// Called at the start of every EnsureFill and EnsureLine, before the pending state is
		/// checked.
		/// </summary>
		void Prepare(ChartFormatParts parts);

		void GetFillColorDefaults(out SpreadsheetGear.Color color, out ChartFillKind fillKind);

		void GetLineColorDefaults(out SpreadsheetGear.Color color, out ChartLinePattern linePattern, out ChartLineWeight lineWeight);

		void GetFillDefaults(out ThemeColor themeColor, out ChartFillKind fillKind);

		void GetLineDefaults(out ThemeColor themeColor, out ChartLinePattern linePattern, out float weight);

		void OnChanged(PropertyCategory category);
	}

	[DefaultMember("Item")]
	internal class ChartFormatCollection : IShapePropertySource, SpreadsheetGear.Charts.IChartFormat
	{
		internal interface IFormatOwner
		{
			[System.Runtime.CompilerServices.SpecialName]
			ChartImpl GetChart();

			[System.Runtime.CompilerServices.SpecialName]
			long GetVersion();

			/// <summary>
			/// Fills the given list for the scope. Refresh empties the list before calling this.
			/// </summary>
			void LoadFormats(FastList<ChartFormat> formats, SeriesFormatScope scope);

			void OnChanged(PropertyCategory category, SeriesFormatScope scope);
		}

		private readonly IFormatOwner owner;

		private readonly SeriesFormatScope context;

		private readonly FastList<ChartFormat> formats;

		/// <summary>
		/// Owner version seen at the last load. While it matches the owner's version, Refresh keeps
		/// the cached list.
		/// </summary>
		private long version;

		/// <summary>
		/// Does not call Refresh; callers get the current list through GetCount or GetFirst first.
		/// GetFirst assumes at least one format.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private ChartFormat GetItem(int index)
		{
			return formats.GetItem(index);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private int GetCount()
		{
			Refresh();
			return formats.GetCount();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ChartFormat GetFirst()
		{
			Refresh();
			return GetItem(0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsFillAutomatic()
		{
			return GetFirst().IsFillAutomatic();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFillAutomatic(bool automatic)
		{
			// The chart's protection check runs before any format is touched.
			MarkDirty();
			int i = GetCount();
			for (int j = 0; j < i; j++)
			{
				GetItem(j).SetFillAutomatic(automatic);
			}
			// Sends one notification for the whole batch, after every format has been updated.
			NotifyChanged(PropertyCategory.Fill);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsFillAutomaticUniform()
		{
			// True when every format agrees with the first. With a single format the loop body
			// never runs, so the result is true.
			Validate();
			bool flag = GetFirst().IsFillAutomatic();
			int num = GetCount();
			for (int num2 = 1; num2 < num; num2++)
			{
				if (GetItem(num2).IsFillAutomatic() != flag)
				{
					return false;
				}
			}
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsLineAutomatic()
		{
			return GetFirst().IsLineAutomatic();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetLineAutomatic(bool automatic)
		{
			// Same pattern as SetFillAutomatic: check protection first, update every format, then
			// send one Line notification.
			MarkDirty();
			int i = GetCount();
			for (int j = 0; j < i; j++)
			{
				GetItem(j).SetLineAutomatic(automatic);
			}
			NotifyChanged(PropertyCategory.Line);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsLineAutomaticUniform()
		{
			Validate();
			bool flag = GetFirst().IsLineAutomatic();
			int num = GetCount();
			for (int num2 = 1; num2 < num; num2++)
			{
				if (GetItem(num2).IsLineAutomatic() != flag)
				{
					return false;
				}
			}
			return true;
		}

		internal double GetDefaultLineWeight()
		{
			return GetFirst().GetDefaultLineWeight();
		}

		/// <summary>
		/// Resolves pending fill defaults in every format before returning a wrapper built over the
		/// collection as its property source.
		/// </summary>
		SpreadsheetGear.Shapes.IFillFormat SpreadsheetGear.Charts.IChartFormat.Fill
		{
			get
			{
				EnsureFill();
				return new ShapeFillFormat(this, false);
			}
		}

		SpreadsheetGear.Shapes.ILineFormat SpreadsheetGear.Charts.IChartFormat.Line
		{
			get
			{
				EnsureLine();
				return new ShapeLineFormat(this);
			}
		}

				/// <summary>
				/// Does not refresh the list. Users of IShapePropertySource read Count first, and
				/// Count does refresh.
				/// </summary>
				ShapeProperty.ShapePropertyList IShapePropertySource.this[int A_0]
		{
			get { return GetItem(A_0); }
		}

		int IShapePropertySource.Count => GetCount();

		[System.Runtime.CompilerServices.SpecialName]
		ShapeStyle IShapePropertySource.GetStyle()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		Workbook IShapePropertySource.GetWorkbook()
		{
			return GetColorContext();
		}

		void IShapePropertySource.CheckRead()
		{
			Validate();
		}

		void IShapePropertySource.CheckWrite()
		{
			MarkDirty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private ChartImpl GetChart()
		{
			return owner.GetChart();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private Workbook GetColorContext()
		{
			return GetChart().GetWorkbook();
		}

		/// <summary>
		/// Example: cached version 3 and owner now at 4, so the list is emptied, reloaded for this
		/// scope, and version becomes 4. A second call with the owner still at 4 does nothing.
		/// </summary>
		private void Refresh()
		{
			if (owner.GetVersion() != version)
			{
				formats.RemoveAll();
				owner.LoadFormats(formats, context);
				// The version is read after loading, so whatever the owner reports at that point
				// is recorded as already seen.
				version = owner.GetVersion();
			}
		}

		private void Validate()
		{
			this.GetChart().CheckReadable();
		}

		internal void MarkDirty()
		{
			this.GetChart().CheckUnprotected(true);
		}

		/// <summary>
		/// The owner is told first, together with the scope. Only fill and line changes also raise
		/// the chart's appearance change.
		/// </summary>
		private void NotifyChanged(PropertyCategory category)
		{
			owner.OnChanged(category, context);
			if (category == PropertyCategory.Fill || category == PropertyCategory.Line)
			{
				this.GetChart().NotifyChanged((ChartChangeKind)8, ModifyTypeInternal.Appearance);
			}
		}

		private void EnsureFill()
		{
			int num = GetCount();
			for (int i = 0; i < num; i++)
			{
				GetItem(i).EnsureFill();
			}
		}

		private void EnsureLine()
		{
			int num = GetCount();
			for (int i = 0; i < num; i++)
			{
				GetItem(i).EnsureLine();
			}
		}

		internal ChartFormatCollection(IFormatOwner formatOwner, SeriesFormatScope scope)
		{
			owner = formatOwner;
			context = scope;
			formats = new FastList<ChartFormat>();
		}
	}

	/// <summary>
	/// Child handler for picture options. Every child element is skipped, whether or not its name
	/// is one of those listed, so none of these settings is kept.
	/// </summary>
	private sealed class PictureTargetFilter
	{
		public StyleElementReader reader;

		internal void HandleElement()
		{
			string text = reader.LocalName();
			if (text == "applyToFront" || text == "applyToSides" || text == "applyToEnd" || text == "pictureFormat" || text == "pictureStackUnit")
			{
				reader.SkipElement();
			}
			else
			{
				((XmlPartReader)reader).SkipElement();
			}
		}
	}

	/// <summary>
	/// Callback state for reading an spPr element. hasFill and hasLine come from the parts the
	/// owning element supports.
	/// </summary>
	private sealed class LineElementHandler
	{
		public StyleElementReader reader;

		public bool hasFill;

		public ChartFormat owner;

		public bool hasLine;

		public double defaultLineWeight;

		internal void HandleAttribute()
		{
			// A bwMode attribute is rejected as corrupt. Any other attribute goes through the
			// reader's normal attribute check.
			if (reader.CurrentLocalName() == "bwMode")
			{
				reader.ThrowCorrupt();
			}
			else
			{
				((XmlPartReader)reader).CheckAttribute();
			}
		}

		internal void HandleElement()
		{
			switch (reader.LocalName())
			{
			case "noFill":
			case "solidFill":
			case "gradFill":
			case "blipFill":
			case "pattFill":
			case "grpFill":
				// A fill child marks the fill explicit before loading it. On an element without
				// fill support the child is skipped, not rejected.
				if (hasFill)
				{
					this.owner.SetFillAutomatic(automatic: false);
					this.owner.LoadFill(reader, (ShapeFactory.ShapeCode)201);
				}
				else
				{
					reader.SkipElement();
				}
				break;
			case "ln":
				if (this.hasLine)
				{
					this.owner.SetLineAutomatic(automatic: false);
					// The default weight in points is converted with PointsToEmu and passed to
					// LoadLine as its fallback width.
					int num = (int)ShapeProperty.PointsToEmu(this.defaultLineWeight);
					// When LoadLine returns false, lineWidthPending makes the next EnsureLine
					// reapply a solid theme-colored line at the current weight.
					if (!this.owner.LoadLine(reader, (ShapeFactory.ShapeCode)201, num))
					{
						this.owner.lineWidthPending = true;
					}
				}
				else
				{
					// Unlike a fill child, a line child on an element without line support is
					// treated as corrupt.
					reader.ThrowCorrupt();
				}
				break;
			// Geometry and transform children are rejected as corrupt, while effects, 3D settings
			// and extensions are skipped.
			case "prstGeom":
			case "custGeom":
			case "xfrm":
				reader.ThrowCorrupt();
				break;
			case "scene3d":
				reader.SkipElement();
				break;
			case "effectDag":
			case "effectLst":
			case "sp3d":
				reader.SkipElement();
				break;
			case "extLst":
				reader.SkipElement();
				break;
			default:
				((XmlPartReader)reader).SkipElement();
				break;
			}
		}
	}

	private readonly IFormatSource source;

	/// <summary>
	/// Which defaults EnsureFill must still apply. ColorDefaults applies legacy colors and makes
	/// the fill explicit. ThemeDefaults applies theme colors and leaves the fill automatic.
	/// </summary>
	private PendingFillDefault fillState;

	private PendingLineDefault lineState;

	private bool fillAutomatic;

	private bool invertIfNegative;

	private bool lineAutomatic;

	/// <summary>
	/// Set when an explicit line was loaded without a usable width. EnsureLine clears it, and so
	/// does every change to the line's automatic state.
	/// </summary>
	private bool lineWidthPending;

	private bool axisOn;

	/// <summary>
	/// Asking for a fill the element does not support goes to ChartHelper.ThrowInvalidForChartObject before any resolving.
	/// </summary>
	SpreadsheetGear.Shapes.IFillFormat SpreadsheetGear.Charts.IChartFormat.Fill
	{
		get
		{
			if (!SupportsFill())
			{
				ChartHelper.ThrowInvalidForChartObject();
			}
			// Pending defaults are applied before the wrapper can read the property list.
			EnsureFill();
			return new ShapeFillFormat(this, false);
		}
	}

	SpreadsheetGear.Shapes.ILineFormat SpreadsheetGear.Charts.IChartFormat.Line
	{
		get
		{
			if (!SupportsLine())
			{
				ChartHelper.ThrowInvalidForChartObject();
			}
			EnsureLine();
			return new ShapeLineFormat(this);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Color GetFillColor()
	{
		EnsureFill();
		// Resolves the fore color against the workbook, then rebuilds the result from R, G and B
		// only.
		SpreadsheetGear.Color color = base.GetFill().ResolveForeColor(GetColorContext());
		return Color.FromArgb((int)color.R, (int)color.G, (int)color.B);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFillColor(Color color)
	{
		// Makes the fill explicit first, so a later EnsureFill does not overwrite the new color
		// with defaults.
		SetFillAutomatic(automatic: false);
		base.GetFill().SetForeColor(color);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Color GetLineColor()
	{
		EnsureLine();
		SpreadsheetGear.Color color = base.GetLine().GetFill().ResolveForeColor(GetColorContext());
		return Color.FromArgb((int)color.R, (int)color.G, (int)color.B);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLineColor(Color color)
	{
		SetLineAutomatic(automatic: false);
		base.GetLine().GetFill().SetForeColor(color);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLineVisible()
	{
		// An automatic line counts as visible without resolving its defaults. Otherwise the line
		// is visible unless its fill is none.
		return lineAutomatic || !LineIsNone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFillAutomatic()
	{
		EnsureFill();
		return fillAutomatic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ApplyFillAutomatic(bool automatic)
	{
		MarkDirty();
		SetFillAutomatic(automatic);
		NotifyChanged(PropertyCategory.Fill);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsNoFill()
	{
		EnsureFill();
		return FillIsNone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFillPendingDefault()
	{
		// True only while a ColorDefaults resolve is still pending, that is, before EnsureFill has
		// run.
		return fillState == PendingFillDefault.ColorDefaults;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLineAutomatic()
	{
		EnsureLine();
		return lineAutomatic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ApplyLineAutomatic(bool automatic)
	{
		MarkDirty();
		SetLineAutomatic(automatic);
		NotifyChanged(PropertyCategory.Line);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsNoLine()
	{
		EnsureLine();
		return LineIsNone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetAxisOn()
	{
		return axisOn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAxisOn(bool value)
	{
		axisOn = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLinePendingDefault()
	{
		return lineState == PendingLineDefault.ColorDefaults;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetInvertIfNegative()
	{
		return invertIfNegative;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetInvertIfNegative(bool value)
	{
		invertIfNegative = value;
	}

	/// <summary>
	/// Copies the automatic flags for each supported part. A source part whose legacy defaults are
	/// still pending stays pending here, so this format later resolves them from its own source.
	/// </summary>
	internal void CopyFrom(ChartFormat other)
	{
		bool flag = false;
		if (SupportsFill())
		{
			if (other.fillAutomatic)
			{
				if (other.IsFillPendingDefault())
				{
					SetFillAutomaticDefault();
				}
				else
				{
					SetFillAutomatic(automatic: true);
				}
			}
			else
			{
				SetFillAutomatic(automatic: false);
				flag = true;
			}
			invertIfNegative = other.invertIfNegative;
		}
		if (SupportsLine())
		{
			if (other.lineAutomatic)
			{
				if (other.IsLinePendingDefault())
				{
					SetLineAutomaticDefault();
				}
				else
				{
					SetLineAutomatic(automatic: true);
				}
			}
			else
			{
				SetLineAutomatic(automatic: false);
				flag = true;
			}
			axisOn = other.axisOn;
		}
		if (flag)
		{
			// If either part is explicit, the whole property list is copied, including the other
			// part's properties.
			base.CopyFrom(other);
		}
	}

	/// <summary>
	/// Compares the flags, then fill, then line. Each step runs only if the previous one matched,
	/// so later parts are not resolved after a mismatch.
	/// </summary>
	internal bool FormatEquals(ChartFormat other)
	{
		bool flag = invertIfNegative == other.invertIfNegative && axisOn == other.axisOn;
		if (flag)
		{
			flag = FillEquals(other);
		}
		if (flag)
		{
			flag = LineEquals(other);
		}
		return flag;
	}

	internal bool FillEquals(ChartFormat other)
	{
		EnsureFill();
		other.EnsureFill();
		bool flag = fillAutomatic == other.fillAutomatic;
		// Two automatic fills are equal without comparing properties, and so are two explicit
		// fills that are both none. In every other case the property lists decide.
		if (flag && !fillAutomatic && (!FillIsNone() || !other.FillIsNone()))
		{
			flag = base.IsEquivalentTo(other);
		}
		return flag;
	}

	internal bool LineEquals(ChartFormat other)
	{
		EnsureLine();
		other.EnsureLine();
		bool flag = lineAutomatic == other.lineAutomatic;
		if (flag && !lineAutomatic && (!LineIsNone() || !other.LineIsNone()))
		{
			// Lines are compared with IsCompatibleWith, whereas fills use IsEquivalentTo.
			flag = base.IsCompatibleWith(other);
		}
		return flag;
	}

	internal double GetDefaultLineWeight()
	{
		// Only the weight from the source's theme line defaults is used.
		source.GetLineDefaults(out ThemeColor _, out ChartLinePattern _, out float weight);
		return weight;
	}

	internal double GetLineWeight()
	{
		return base.GetLine().GetWeight();
	}

	internal void ResetToAutomatic()
	{
		// Parts the element does not support are left untouched. The flag tied to each part resets
		// along with it.
		if (SupportsFill())
		{
			SetFillAutomatic(automatic: true);
			invertIfNegative = false;
		}
		if (SupportsLine())
		{
			SetLineAutomatic(automatic: true);
			axisOn = false;
		}
	}

	internal void ReadAreaFormat(BiffRecordStream reader)
	{
		// Skips 8 bytes, then reads the pattern and the flags. Example: flags 3 means automatic
		// with invert-if-negative, so the last 4 bytes are skipped and fillState becomes
		// ColorDefaults for a later resolve.
		reader.Skip(8);
		ChartFillKind pattern = (ChartFillKind)((BiffStreamBase)reader).ReadUInt16();
		ushort num = ((BiffStreamBase)reader).ReadUInt16();
		fillAutomatic = (num & 1) != 0;
		invertIfNegative = (num & 2) != 0;
		if (fillAutomatic)
		{
			fillState = PendingFillDefault.ColorDefaults;
			reader.Skip(4);
			return;
		}
		fillState = PendingFillDefault.None;
		SpreadsheetGear.Color color2 = ((BiffStreamBase)reader).ReadColor();
		reader.Skip(2);
		// An explicit color and pattern go straight into the property list.
		base.SetLegacyFill(color2, pattern);
	}

	internal void ReadShapePropertiesRecord(BiffRecordStream reader)
	{
		// A shape properties record marks the fill explicit before its properties are read into
		// the list.
		SetFillAutomatic(automatic: false);
		DrawingRecords.DrawingStream item = reader.GetChartDrawing();
		while (item.HasError)
		{
			item.ReadHeader();
			DrawingRecords.RecordType id = item.RecordType;
			// Only these three drawing record types are passed to the property serializer. Other
			// record types are ignored.
			if (id == DrawingRecords.RecordType.Opt || id == (DrawingRecords.RecordType)0xF121 || id == (DrawingRecords.RecordType)0xF122)
			{
				ShapeProperty.ShapePropertyList.PropertyListSerializer.Read(this, item, this, true);
			}
		}
	}

	/// <summary>
	/// Binary line-format record. Bit 0 of the flags means automatic and bit 2 means axis on. The
	/// weight is read as a signed value and cast to ChartLineWeight.
	/// </summary>
	internal void ReadLineFormat(BiffRecordStream reader)
	{
		reader.Skip(4);
		ChartLinePattern lineStyle = (ChartLinePattern)((BiffStreamBase)reader).ReadUInt16();
		ChartLineWeight weight = (ChartLineWeight)((BiffStreamBase)reader).ReadInt16();
		ushort num = ((BiffStreamBase)reader).ReadUInt16();
		// Example: flags 5 means automatic with axis on, so two bytes are skipped and lineState
		// becomes ColorDefaults. Flags 4 means explicit, so the color is read and applied with the
		// pattern and weight.
		lineAutomatic = (num & 1) != 0;
		axisOn = (num & 4) != 0;
		if (lineAutomatic)
		{
			lineState = PendingLineDefault.ColorDefaults;
			reader.Skip(2);
			return;
		}
		lineState = PendingLineDefault.None;
		SpreadsheetGear.Color color2 = ((BiffStreamBase)reader).ReadColor();
		base.SetLegacyLine(color2, lineStyle, weight);
	}

	internal void ReadUnusedRecord(BiffRecordStream reader)
	{
	}

	internal bool WriteAreaFormat(BiffRecordStream writer)
	{
		// Resolves defaults first. GetLegacyFill may then overwrite the window-color and 78
		// fallbacks, and its third output selects pattern value 0 when set and 1 otherwise.
		EnsureFill();
		SpreadsheetGear.Color A_ = SystemColors.Window;
		int A_2 = 78;
		bool A_3;
		bool flag = base.GetLegacyFill(ref A_, ref A_2, out A_3);
		int A_4 = A_.ToArgb();
		int A_5 = SystemColors.WindowText.ToArgb();
		int A_6 = 77;
		ChartFillKind A_7 = (ChartFillKind)(A_3 ? 0 : 1);
		writer.BeginRecord(BiffRecordStream.RecordType.AreaFormat);
		((BiffStreamBase)writer).WriteRgb(A_4);
		((BiffStreamBase)writer).WriteRgb(A_5);
		((BiffStreamBase)writer).WriteUInt16((int)A_7);
		// Bit 0 is never written here. Only invertIfNegative sets bit 1 (value 2).
		ushort num = 0;
		if (invertIfNegative)
		{
			num = (ushort)(num | 2u);
		}
		((BiffStreamBase)writer).WriteUInt16((int)num);
		((BiffStreamBase)writer).WriteUInt16(A_2);
		((BiffStreamBase)writer).WriteUInt16(A_6);
		writer.EndRecord();
		// Returns GetLegacyFill's result, which Write uses to decide whether a shape properties
		// record follows.
		return flag;
	}

	internal void WriteShapePropertiesRecord(BiffRecordStream writer)
	{
		// The header is started before the body. If the serializer writes nothing, the header is
		// rewound, so no empty GelFrame record is left.
		writer.BeginRecord(BiffRecordStream.RecordType.GelFrame);
		DrawingRecords.DrawingStream item = writer.GetChartDrawing();
		base.SaveFormats(true);
		ShapeProperty.ShapePropertyList.PropertyListSerializer.Write(this, item);
		if (writer.CurrentRecordLength() == 0)
		{
			writer.RewindHeader();
		}
		else
		{
			writer.EndRecord();
		}
	}

	internal void WriteLineFormat(BiffRecordStream writer)
	{
		// Resolves defaults first. GetLegacyLine may then overwrite the window-text color, 77,
		// solid pattern and hairline fallbacks.
		this.EnsureLine();
		SpreadsheetGear.Color A_ = SystemColors.WindowText;
		int A_2 = 77;
		ChartLinePattern A_3 = ChartLinePattern.Solid;
		ChartLineWeight A_4 = ChartLineWeight.Hairline;
		base.GetLegacyLine(ref A_, ref A_2, ref A_3, ref A_4);
		int A_5 = A_.ToArgb();
		writer.BeginRecord(BiffRecordStream.RecordType.LineFormat);
		((BiffStreamBase)writer).WriteRgb(A_5);
		((BiffStreamBase)writer).WriteUInt16((int)A_3);
		writer.WriteInt16((int)A_4);
		// Only bit 2 (value 4) is set, and only from axisOn.
		ushort num = 0;
		if (axisOn)
		{
			num = (ushort)(num | 4u);
		}
		((BiffStreamBase)writer).WriteUInt16((int)num);
		((BiffStreamBase)writer).WriteUInt16(A_2);
		writer.EndRecord();
	}

	internal void Write(BiffRecordStream writer)
	{
		// The line record comes first, then the area record. A GelFrame record follows only when
		// WriteAreaFormat returns false.
		WriteLineFormat(writer);
		if (!WriteAreaFormat(writer))
		{
			WriteShapePropertiesRecord(writer);
		}
	}

	internal void ReadInvertIfNegative(StyleElementReader reader)
	{
		invertIfNegative = reader.ReadFlag();
	}

	internal void WriteInvertIfNegative(XmlPartWriter writer)
	{
		writer.WriteExplicitBoolElement("c", "invertIfNegative", invertIfNegative);
	}

	internal void ReadPictureOptions(StyleElementReader reader)
	{
		ChartFormat.PictureTargetFilter A_1 = new ChartFormat.PictureTargetFilter();
		A_1.reader = reader;
		// On an element without fill support, picture options are rejected as corrupt before any
		// child is read.
		if (!SupportsFill())
		{
			A_1.reader.ThrowCorrupt();
		}
		A_1.reader.ReadElement(new SimpleCallback(A_1.HandleElement));
	}

	internal void WritePictureOptions(XmlPartWriter writer)
	{
		HasPictureOptions();
	}

	internal bool HasPictureOptions()
	{
		return false;
	}

	internal void ReadShapeProperties(StyleElementReader reader, double defaultLineWeight)
	{
		ChartFormat.LineElementHandler A_2 = new ChartFormat.LineElementHandler();
		A_2.reader = reader;
		A_2.owner = this;
		A_2.defaultLineWeight = defaultLineWeight;
		A_2.hasFill = SupportsFill();
		A_2.hasLine = SupportsLine();
		// Attributes are checked before the children, which are read with the drawing namespace.
		A_2.reader.ForEachAttribute(new SimpleCallback(A_2.HandleAttribute));
		A_2.reader.ReadChildren(OpenXmlPackage.DrawingNamespace, new SimpleCallback(A_2.HandleElement));
	}

	internal void ReadShapeProperties(StyleElementReader reader)
	{
		// Passes 0.75 as the default line weight in points.
		ReadShapeProperties(reader, 0.75);
	}

	/// <summary>
	/// The prefix is "cx" when chartEx is set and "c" otherwise. Nothing is written when neither the
	/// requested fill nor the requested line is explicit; each child is written only for an
	/// explicit part.
	/// </summary>
	internal void WriteShapeProperties(XmlPartWriter writer, bool includeFill, bool includeLine, double lineWeight, bool chartEx = false)
	{
		// Resolving pending defaults lets a ColorDefaults part, which EnsureFill makes explicit,
		// be written out instead of being treated as automatic.
		if (HasExplicitFormat(resolvePending: true, includeFill, includeLine))
		{
			writer.WriteStartElement(chartEx ? "cx" : "c", "spPr");
			if (includeFill && !fillAutomatic)
			{
				base.WriteFill(writer, (ShapeFactory.ShapeCode)201);
			}
			if (includeLine && !lineAutomatic)
			{
				// The weight in points is converted with PointsToEmu before WriteLine receives it.
				int a_ = (int)ShapeProperty.PointsToEmu(lineWeight);
				base.WriteLine(writer, (ShapeFactory.ShapeCode)201, a_);
			}
			writer.WriteEndElement();
		}
	}

	internal void WriteShapeProperties(XmlPartWriter writer, bool chartEx = false)
	{
		WriteShapeProperties(writer, includeFill: true, includeLine: true, 0.75, chartEx);
	}

	/// <summary>
	/// resolvePending controls whether pending defaults resolve first. Without resolving, a pending-default
	/// part still counts as automatic.
	/// </summary>
	internal bool HasExplicitFormat(bool resolvePending, bool includeFill, bool includeLine)
	{
		bool result = false;
		// A part the element does not support never counts, even when its automatic flag is false.
		if (includeFill && SupportsFill())
		{
			if (resolvePending)
			{
				EnsureFill();
			}
			if (!fillAutomatic)
			{
				result = true;
			}
		}
		if (includeLine && SupportsLine())
		{
			if (resolvePending)
			{
				EnsureLine();
			}
			if (!lineAutomatic)
			{
				result = true;
			}
		}
		return result;
	}

	internal bool HasExplicitFormat(bool resolvePending)
	{
		return HasExplicitFormat(resolvePending, includeFill: true, includeLine: true);
	}

	internal void SetFillAutomatic(bool automatic)
	{
		// Turning automatic on queues theme defaults for the next EnsureFill. Turning it off drops
		// any pending resolve, so the current property list stands.
		if (fillAutomatic = automatic)
		{
			fillState = PendingFillDefault.ThemeDefaults;
		}
		else
		{
			fillState = PendingFillDefault.None;
		}
	}

	internal void SetFillAutomaticDefault()
	{
		// Marks the fill automatic with legacy color defaults pending. The first EnsureFill
		// applies them and makes the fill explicit.
		fillAutomatic = true;
		fillState = PendingFillDefault.ColorDefaults;
	}

	internal void SetAutomaticDefaults()
	{
		SetFillAutomaticDefault();
		SetLineAutomaticDefault();
	}

	internal void ClearFillAutomatic()
	{
		SetFillAutomatic(automatic: false);
	}

	internal void SetLineAutomatic(bool automatic)
	{
		// Same rule as for fill, and lineWidthPending is cleared in both cases, so a queued width
		// fix never survives a change of the automatic state.
		if (lineAutomatic = automatic)
		{
			lineState = PendingLineDefault.ThemeDefaults;
		}
		else
		{
			lineState = PendingLineDefault.None;
		}
		lineWidthPending = false;
	}

	internal void SetLineAutomaticDefault()
	{
		lineAutomatic = true;
		lineState = PendingLineDefault.ColorDefaults;
		lineWidthPending = false;
	}

	internal void SetNoLine()
	{
		// The line is made explicit first, then its fill is set to none.
		SetLineAutomatic(automatic: false);
		base.GetLine().GetFill().ConvertToNoFill();
	}

	internal void SetLineWeight(double weight)
	{
		base.GetLine().SetWeight(weight);
	}

	internal void EnsureFormats()
	{
		EnsureFill();
		EnsureLine();
	}

	internal void InvalidateAutomatic(ChartFormatParts parts)
	{
		// Queues theme defaults again for automatic parts whose pending state is zero, so the next
		// Ensure call recomputes them. A pending resolve that is not zero is left as it is.
		if ((parts & ChartFormatParts.Fill) != 0 && fillAutomatic && fillState == 0)
		{
			fillState = PendingFillDefault.ThemeDefaults;
		}
		if ((parts & ChartFormatParts.Line) != 0 && lineAutomatic && lineState == 0)
		{
			lineState = PendingLineDefault.ThemeDefaults;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	ShapeStyle IDrawingNode.GetStyle()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	Workbook IDrawingNode.GetWorkbook()
	{
		return GetColorContext();
	}

	void IDrawingNode.OnPropertyChanged(PropertyCategory category)
	{
		// Any edit made through the drawing API makes that part explicit before notifying, so
		// later resolves keep the edit.
		switch (category)
		{
		case PropertyCategory.Fill:
			SetFillAutomatic(automatic: false);
			break;
		case PropertyCategory.Line:
			SetLineAutomatic(automatic: false);
			break;
		}
		NotifyChanged(category);
	}

	void IDrawingNode.MarkUnsupported()
	{
		GetChart().InvalidateChartObject();
	}

		ShapeProperty.ShapePropertyList IShapePropertySource.this[int A_0]
	{
		// A single format is its own one-item property source.
		get { return this; }
	}

	int IShapePropertySource.Count => 1;

	[System.Runtime.CompilerServices.SpecialName]
	ShapeStyle IShapePropertySource.GetStyle()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	Workbook IShapePropertySource.GetWorkbook()
	{
		return GetColorContext();
	}

	void IShapePropertySource.CheckRead()
	{
		GetChart().CheckReadable();
	}

	void IShapePropertySource.CheckWrite()
	{
		MarkDirty();
	}

	internal void MarkDirty()
	{
		GetChart().CheckUnprotected(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private ChartImpl GetChart()
	{
		return source.GetChart();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool SupportsFill()
	{
		// Example: if the parts include Fill but not Line, SupportsFill is true and SupportsLine
		// is false.
		return (source.GetParts() & ChartFormatParts.Fill) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool FillIsNone()
	{
		// When the fill comes from raw properties, the Filled flag decides. Otherwise the fill
		// kind decides.
		if (base.IsFillFromProperties)
		{
			return !base.HasFlag(ShapeProperty.ShapeFillFlags.Filled);
		}
		return base.GetFill().GetKind() == ShapeFill.FillKind.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool SupportsLine()
	{
		return (source.GetParts() & ChartFormatParts.Line) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool LineIsNone()
	{
		if (base.IsLineFromProperties)
		{
			// Same rule as FillIsNone, using Flag8 for raw properties and the line's fill kind
			// otherwise.
			return !base.HasFlag(ShapeProperty.LineFlags.Flag8);
		}
		return base.GetLine().GetFill().GetKind() == ShapeFill.FillKind.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private Workbook GetColorContext()
	{
		return GetChart().GetWorkbook();
	}

	private void NotifyChanged(PropertyCategory category)
	{
		source.OnChanged(category);
		if (category == PropertyCategory.Fill || category == PropertyCategory.Line)
		{
			GetChart().NotifyChanged((ChartChangeKind)8, ModifyTypeInternal.Appearance);
		}
	}

	private void EnsureFill()
	{
		// Prepare runs on every call, even when nothing is pending.
		source.Prepare(ChartFormatParts.Fill);
		if (fillState != 0)
		{
			PendingFillDefault a = fillState;
			// ColorDefaults puts the legacy color and fill kind into the list and the fill stops
			// being automatic. ThemeDefaults sets a solid theme color when the source reports
			// Solid, and clears the fill otherwise; in that case fillAutomatic stays true.
			if (a != PendingFillDefault.ThemeDefaults)
			{
				if (a == PendingFillDefault.ColorDefaults)
				{
					source.GetFillColorDefaults(out SpreadsheetGear.Color A_, out ChartFillKind A_2);
					base.SetLegacyFill(A_, A_2);
					fillAutomatic = false;
				}
			}
			else
			{
				ThemeColor A_3;
				ChartFillKind A_4;
				source.GetFillDefaults(out A_3, out A_4);
				ShapeFill A_5 = base.GetFill();
				if (A_4 == ChartFillKind.Solid)
				{
					A_5.SetSolid(A_3);
				}
				else
				{
					A_5.Clear();
				}
			}
			// Cleared after either branch, so each queued resolve applies its defaults once.
			fillState = PendingFillDefault.None;
		}
	}

	private void EnsureLine()
	{
		source.Prepare(ChartFormatParts.Line);
		if (lineState != 0)
		{
			PendingLineDefault a = lineState;
			if (a != PendingLineDefault.ThemeDefaults)
			{
				if (a == PendingLineDefault.ColorDefaults)
				{
					source.GetLineColorDefaults(out SpreadsheetGear.Color A_, out ChartLinePattern A_2, out ChartLineWeight A_3);
					base.SetLegacyLine(A_, A_2, A_3);
					lineAutomatic = false;
				}
			}
			else
			{
				ThemeColor A_4;
				ChartLinePattern A_5;
				float A_6;
				source.GetLineDefaults(out A_4, out A_5, out A_6);
				LineFormatImpl A_7 = base.GetLine();
				// A pattern value of 0 gives a solid line at the default weight and theme color.
				// Any other pattern removes the line's fill.
				if (A_5 == 0)
				{
					A_7.Set(SpreadsheetGear.Shapes.LineDashStyle.Solid, A_6, A_4);
				}
				else
				{
					A_7.GetFill().ConvertToNoFill();
				}
			}
			lineState = PendingLineDefault.None;
		}
		else if (lineWidthPending)
		{
			// Reached only when nothing else is pending. It recolors the line with the theme
			// default but keeps its existing weight.
			ThemeColor A_8;
			ChartLinePattern A_9;
			float A_10;
			source.GetLineDefaults(out A_8, out A_9, out A_10);
			LineFormatImpl A_11 = base.GetLine();
			A_11.Set(SpreadsheetGear.Shapes.LineDashStyle.Solid, A_11.GetWeight(), A_8);
			lineWidthPending = false;
		}
	}

	/// <summary>
	/// Chart access and all defaults go through the source. The boolean flags start false.
	/// </summary>
	internal ChartFormat(IFormatSource formatSource)
	{
		source = formatSource;
	}
}
