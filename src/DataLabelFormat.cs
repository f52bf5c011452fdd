/// <summary>
/// Holds a chart data label's formatting and acts as the host for its text series, layout and text
/// body, which call back into it through the explicit interface members. Its state is a flag word,
/// style index, ARGB text color, position and raw rotation, plus a text body that is created only
/// when text, alignment or rotation needs one. Changes reported by the body or its source mark the
/// owning chart for re-render, or for re-layout as well when layout changed. The same state is read
/// from and written to chart XML elements and BIFF Text records. An IDataLabelOptions object
/// supplies the defaults, the vertical-text switch and the serialization rules, so it must be
/// assigned before the rotation, font and writing paths run.
/// </summary>
internal class DataLabelFormat : ChartSeries.IChartHost, ElementLayout.ILayoutHost, TextBody.ITextBodyHost, ITextBodySource
{
	/// <summary>
	/// Supplies defaults and policy. It is null after the single-argument constructor until the
	/// Options setter assigns it.
	/// </summary>
	private DataLabelFormat.IDataLabelOptions options;
	/// <summary>
	/// Stays null until GetOrCreateTextBody runs. Text, alignment and rotation paths create it on
	/// demand, and RemoveEmptyTextBody drops it again once it holds nothing.
	/// </summary>
	private TextBody textBody;
	private ChartSeries series;
	private ChartFrameFormat shapeFormat;
	private ElementLayout layout;
	private ushort styleIndex;
	private int textColor;
	private DataLabelFlags flags;
	private SpreadsheetGear.Charts.DataLabelPosition position;
	/// <summary>
	/// Stores 0..90 as positive degrees, 91..180 as negative angles offset from 90, and anything
	/// above 180 as stacked text. The Rotation property decodes and encodes these values.
	/// </summary>
	private ushort rawRotation;

	#region ChartSeries.IChartHost Members

	ChartImpl ChartSeries.IChartHost.GetChart()
	{
		return this.Model;
	}

	string ChartSeries.IChartHost.GetSeriesText()
	{
		return this.Text;
	}

	void ChartSeries.IChartHost.SetSeriesText(string value)
	{
		// Setting the series text forces the text body into existence so the string has somewhere
		// to live.
		this.GetOrCreateTextBody().SetText(value);
	}

	ChartSeries ChartSeries.IChartHost.GetSeries(SeriesDataKind kind)
	{
		return null;
	}

	void ChartSeries.IChartHost.GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryType)
	{
		options = default(CacheOptions);
		categoryType = default(CategoryKind);
	}

	bool ChartSeries.IChartHost.HasDefaultValues(SeriesDataKind kind)
	{
		// Only the Name kind reports default values, which matches the single series this class
		// creates.
		return kind == SeriesDataKind.Name;
	}

	bool ChartSeries.IChartHost.StoresSeriesText(SeriesDataKind kind)
	{
		return true;
	}

	#endregion

	#region ElementLayout.ILayoutHost Members

	ChartImpl ElementLayout.ILayoutHost.Chart
	{
		get { return this.Model; }
	}

	bool ElementLayout.ILayoutHost.IsXlsLayoutNeeded
	{
		get { return false; }
	}

	bool ElementLayout.ILayoutHost.IsSizeKnown
	{
		get { return false; }
	}

	#endregion

	#region TextBody.ITextBodyHost Members

	bool TextBody.ITextBodyHost.IsChartText
	{
		get { return true; }
	}

	bool TextBody.ITextBodyHost.RequiresFullFont(bool keepTextFormatPr, out bool useGeneratedAutoTextPr)
	{
		useGeneratedAutoTextPr = false;
		return options.ShouldSerialize(keepTextFormatPr);
	}

	ShapeProperty.ShapePropertyList TextBody.ITextBodyHost.GetShapeProperties()
	{
		return null;
	}

	Worksheet TextBody.ITextBodyHost.GetSheet()
	{
		return this.Model.GetSheet();
	}

	void TextBody.ITextBodyHost.NotifyChanged(TextBody.ChangeKind change)
	{
		options.OnTextChanged();
	}

	FontRecord TextBody.ITextBodyHost.GetDefaultFont(bool forSerialization)
	{
		return options.GetDefaultRunFormat(forSerialization);
	}

	string TextBody.ITextBodyHost.GetDefaultText()
	{
		return options.GetAutoText();
	}

	void TextBody.ITextBodyHost.Delete()
	{
		// This only marks the chart for re-render. The text body field is left in place.
		this.NotifyChanged();
	}

	/// <summary>
	/// The XML side uses the opposite sign, so +30 here becomes -30 there. The options'
	/// vertical-text switch is reported as the sentinel -1000, which SetRotation turns back into
	/// VerticalText. Stacked text (255) is reported as vertical and never as a default.
	/// </summary>
	void TextBody.ITextBodyHost.GetRotation(out double rotation, out bool vertical, out bool isDefault)
	{
		rotation = 0d;
		vertical = false;
		isDefault = true;
		bool alwaysWrite = options.AlwaysWriteRotation;
		if (options.VerticalText)
		{
			rotation = -1000d;
			return;
		}
		// The decoded angle is used here. For example, a raw value of 120 decodes to -30 and is
		// then reported as +30.
		int degrees = this.Rotation;
		if (degrees == 255)
		{
			vertical = true;
			isDefault = false;
			return;
		}
		rotation = -degrees;
		// isDefault compares the decoded angle with the options' default, and AlwaysWriteRotation
		// forces it false.
		isDefault = !alwaysWrite && degrees == options.DefaultRotation;
	}

	void TextBody.ITextBodyHost.SetRotation(double rotation, bool vertical)
	{
		// The incoming rotation is negated back to this class's sign. The -1000 sentinel sets
		// VerticalText and zeroes the angle, while the vertical flag maps to the stacked value
		// 255. Both checks must come before the Rotation setter, which would otherwise store the
		// sentinel as a raw angle.
		int degrees = (int)(-rotation);
		bool verticalText = false;
		if (degrees == 1000)
		{
			verticalText = true;
			degrees = 0;
		}
		else if (vertical)
		{
			degrees = 255;
		}
		// Worked example: an incoming 45 gives degrees -45, which the Rotation setter stores as
		// raw 90-(-45)=135.
		this.Rotation = degrees;
		options.VerticalText = verticalText;
	}

	void TextBody.ITextBodyHost.AdjustFont(FontRecord format)
	{
		options.SetDefaultRunFormat(format);
	}

	#endregion

	#region ITextBodySource Members

	void ITextBodySource.CheckRead()
	{
		this.Model.CheckReadable();
	}

	void ITextBodySource.CheckWrite()
	{
		this.NotifyChanged();
	}

	void ITextBodySource.CheckTextWrite(bool layoutChanged)
	{
		// A layout change marks the chart for both layout and render, and the early return skips
		// the render-only mark.
		if (layoutChanged)
		{
			this.NotifyLayoutChanged();
			return;
		}
		this.NotifyChanged();
	}

	TextBody ITextBodySource.GetTextBody(int index)
	{
		// The index is ignored because this source exposes exactly one body, as Count reports.
		return this.GetOrCreateTextBody();
	}

	void ITextBodySource.NotifyChanged(ShapeChange change)
	{
		throw new System.NotSupportedException();
	}

	int ITextBodySource.Count
	{
		get { return 1; }
	}

	#endregion

	internal bool IsSourceLinked()
	{
		return (flags & DataLabelFlags.SourceLinked) != 0;
	}

	internal void SetSourceLinked(bool value)
	{
		// This set-or-clear pattern on one flag bit is repeated by every flag accessor below.
		if (value)
		{
			flags |= DataLabelFlags.SourceLinked;
			return;
		}
		flags &= ~DataLabelFlags.SourceLinked;
	}

	internal bool IsVisible()
	{
		return (flags & DataLabelFlags.Visible) != 0;
	}

	internal void SetVisible(bool value)
	{
		if (value)
		{
			flags |= DataLabelFlags.Visible;
			return;
		}
		flags &= ~DataLabelFlags.Visible;
	}

	internal bool IsDeleted()
	{
		return (flags & DataLabelFlags.Deleted) != 0;
	}

	internal void SetDeleted(bool value)
	{
		if (value)
		{
			flags |= DataLabelFlags.Deleted;
			return;
		}
		flags &= ~DataLabelFlags.Deleted;
	}

	internal bool IsOverlay()
	{
		return (flags & DataLabelFlags.Overlay) != 0;
	}

	internal void SetOverlay(bool value)
	{
		if (value)
		{
			flags |= DataLabelFlags.Overlay;
			return;
		}
		flags &= ~DataLabelFlags.Overlay;
	}

	internal bool IsBold()
	{
		return (flags & DataLabelFlags.Bold) != 0;
	}

	internal void SetBold(bool value)
	{
		if (value)
		{
			flags |= DataLabelFlags.Bold;
			return;
		}
		flags &= ~DataLabelFlags.Bold;
	}

	internal ushort GetStyleIndex()
	{
		return styleIndex;
	}

	internal void SetStyleIndex(ushort value)
	{
		styleIndex = value;
	}

	internal ChartFormat GetGeometry()
	{
		return shapeFormat.GetFormat();
	}

	internal ChartImpl Model
	{
		// The chart is reached through the frame format, so Model and everything built on it stop
		// working once Dispose has nulled shapeFormat.
		get { return shapeFormat.GetOwnerChart(); }
	}

	internal string Text
	{
		get
		{
			if (textBody == null)
			{
				return null;
			}
			return textBody.GetText();
		}
	}

	internal SpreadsheetGear.Charts.DataLabelPosition Position
	{
		get { return position; }
		set { position = value; }
	}

	internal ChartSeries Series
	{
		get { return series; }
	}

	internal FontRecord TextRunFormat
	{
		get
		{
			// Returns the body's first run font when the body carries text properties, and
			// otherwise falls back to the options' non-serialization default.
			if (this.HasTextProperties)
			{
				return textBody.FirstRunFont;
			}
			return options.GetDefaultRunFormat(false);
		}
	}

	internal SpreadsheetGear.IFont Font
	{
		// Each call builds a new ShapeTextFrame over this label and returns its font.
		get { return this.CreateDataLabels().Characters.Font; }
	}

	internal ChartFrameFormat Format
	{
		get { return shapeFormat; }
	}

	internal bool HasTextProperties
	{
		get { return textBody != null && textBody.HasTextProperties(); }
	}

	internal bool HasBodyProperties
	{
		get { return textBody != null && textBody.HasBodyProperties(); }
	}

	internal bool HasCustomText
	{
		get { return textBody != null && textBody.HasCustomText(); }
	}

	internal SpreadsheetGear.HAlign HorizontalAlignment
	{
		get
		{
			if (textBody != null)
			{
				return textBody.HorizontalAlignment;
			}
			// Without a body the label reports Center, which is the value the setter below treats
			// as needing no body.
			return SpreadsheetGear.HAlign.Center;
		}
		set
		{
			// The body is only created for a non-Center value, so assigning Center to a label
			// without a body allocates nothing.
			if (textBody != null || value != SpreadsheetGear.HAlign.Center)
			{
				this.GetOrCreateTextBody().HorizontalAlignment = value;
			}
		}
	}

	internal ElementLayout Layout
	{
		get { return layout; }
	}

	internal int TextColor
	{
		get { return textColor; }
		set { textColor = value; }
	}

	internal ushort RawRotation
	{
		get { return rawRotation; }
		set { rawRotation = value; }
	}

	internal int Rotation
	{
		get
		{
			// Example: raw 45 gives 45, raw 120 gives 90-120=-30, and raw 255 or any value above
			// 180 gives the stacked marker 255.
			int value = rawRotation;
			if (value <= 90)
			{
				return value;
			}
			if (value <= 180)
			{
				return 90 - value;
			}
			return 255;
		}
		set
		{
			// Non-negative values, including 255 for stacked text, are stored as they are. A
			// negative value such as -30 is stored as 90+30=120.
			if (value >= 0)
			{
				rawRotation = (ushort)value;
				return;
			}
			rawRotation = (ushort)(90 - value);
		}
	}

	internal bool ShowBubbleSize
	{
		get { return (flags & DataLabelFlags.ShowBubbleSize) != 0; }
		set
		{
			if (value)
			{
				flags |= DataLabelFlags.ShowBubbleSize;
				return;
			}
			flags &= ~DataLabelFlags.ShowBubbleSize;
		}
	}

	internal bool ShowLegendKey
	{
		get { return (flags & DataLabelFlags.ShowLegendKey) != 0; }
		set
		{
			if (value)
			{
				flags |= DataLabelFlags.ShowLegendKey;
				return;
			}
			flags &= ~DataLabelFlags.ShowLegendKey;
		}
	}

	internal bool ShowCategoryName
	{
		get { return (flags & DataLabelFlags.ShowCategoryName) != 0; }
		set
		{
			if (value)
			{
				flags |= DataLabelFlags.ShowCategoryName;
				return;
			}
			flags &= ~DataLabelFlags.ShowCategoryName;
		}
	}

	internal bool ShowPercentage
	{
		get { return (flags & DataLabelFlags.ShowPercentage) != 0; }
		set
		{
			if (value)
			{
				flags |= DataLabelFlags.ShowPercentage;
				return;
			}
			flags &= ~DataLabelFlags.ShowPercentage;
		}
	}

	internal bool ShowValue
	{
		get { return (flags & DataLabelFlags.ShowValue) != 0; }
		set
		{
			if (value)
			{
				flags |= DataLabelFlags.ShowValue;
				return;
			}
			flags &= ~DataLabelFlags.ShowValue;
		}
	}

	internal DataLabelFormat.IDataLabelOptions Options
	{
		get { return options; }
		set { options = value; }
	}

	internal Workbook Palette
	{
		get { return this.Model.GetWorkbook(); }
	}

	internal void ResetText()
	{
		if (textBody != null)
		{
			textBody.ClearText();
		}
	}

	internal void Dispose(Worksheet context)
	{
		// The text body is detached first, while the other parts still exist. Then each part is
		// detached or reset, and its field is nulled.
		this.DeleteTextBody();
		series.Detach(context);
		shapeFormat.Detach();
		layout.Reset();
		series = null;
		shapeFormat = null;
		layout = null;
	}

	internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
	{
		series.Remap(update);
	}

	internal void ActivateSeries()
	{
		series.ResetCalcCount();
	}

	internal void DeactivateSeries()
	{
		series.UpdateSheetReference();
	}

	internal void UpdateSeries()
	{
		series.Refresh();
	}

	internal void SetDefaults(bool autoGenerated)
	{
		styleIndex = 1;
		textColor = SpreadsheetGear.SystemColors.WindowText.ToArgb();
		flags = DataLabelFlags.Visible | DataLabelFlags.SourceLinked;
		if (autoGenerated)
		{
			flags |= DataLabelFlags.Deleted | DataLabelFlags.Bold;
		}
		position = SpreadsheetGear.Charts.DataLabelPosition.Automatic;
		rawRotation = 0;
		series.Reset();
		shapeFormat.ResetToDefaults();
		layout.ClearPositionValues();
	}

	internal void CopyFrom(DataLabelFormat source, FormulaCore.CopyContext context)
	{
		styleIndex = source.styleIndex;
		textColor = source.textColor;
		flags = source.flags;
		position = source.position;
		rawRotation = source.rawRotation;
		series.CopyFrom(source.series, context);
		shapeFormat.CopyFrom(source.shapeFormat);
		layout.CopyFrom(source.layout);
		// Any existing body is detached before cloning. The clone takes this object as its host,
		// so its notifications reach the copy and not the source.
		this.DeleteTextBody();
		if (source.textBody != null)
		{
			textBody = source.textBody.Clone(this);
		}
	}

	internal bool IsEqual(DataLabelFormat other)
	{
		// Scalar fields are compared first, so the layout, series, text-body and frame comparisons
		// only run when these cheap checks all pass.
		return styleIndex == other.styleIndex
			&& textColor == other.textColor
			&& flags == other.flags
			&& position == other.position
			&& rawRotation == other.rawRotation
			&& ChartHelper.AreEqual(layout, other.layout)
			&& this.IsSeriesEqual(other)
			&& this.IsTextBodyEqual(other)
			&& shapeFormat.FrameEquals(other.shapeFormat);
	}

	internal bool IsTextBodyEqual(DataLabelFormat other)
	{
		return ChartHelper.AreEqual(textBody, other.textBody);
	}

	/// <summary>
	/// No build holds the readable copy's source-link comparison (ObjectUtil.AreEqual over
	/// GetSourceLink()): two label text series match when both or neither are linked by formula and
	/// their formula text, or literal text, is the same. Two missing series match.
	/// </summary>
	internal bool IsSeriesEqual(DataLabelFormat other)
	{
		ChartSeries first = series;
		ChartSeries second = other.series;
		// The reference check also makes two null series equal.
		if (ReferenceEquals(first, second))
		{
			return true;
		}
		if (first == null || second == null)
		{
			return false;
		}
		// Series match when both or neither are formula-linked and the two GetFormulaOrText
		// strings are equal.
		return first.HasFormulaRef() == second.HasFormulaRef() && first.GetFormulaOrText() == second.GetFormulaOrText();
	}

	internal void ApplyRunFormat(FontRecord format)
	{
		// A null previous format is forwarded to ApplyFonts.
		this.ApplyRunFormat(format, null);
	}

	internal void ApplyRunFormat(FontRecord format, FontRecord previous)
	{
		if (textBody != null)
		{
			textBody.ApplyFonts(format, previous);
		}
	}

	internal void ClearTextFormatting(bool keepText)
	{
		if (textBody != null)
		{
			textBody.ClearFormatting(keepText);
			// After formatting is cleared, a body left with no text properties and no custom text
			// is discarded, so the label falls back to defaults.
			this.RemoveEmptyTextBody();
		}
	}

	internal void ClearTextFormatting()
	{
		if (textBody != null)
		{
			textBody.ClearFormatting();
			this.RemoveEmptyTextBody();
		}
	}

	internal ShapeTextFrame CreateDataLabels()
	{
		return new ShapeTextFrame(this);
	}

	internal TextBody GetOrCreateTextBody()
	{
		if (textBody == null)
		{
			// The body is built with this object as its host, which routes its callbacks to the
			// interface members above.
			textBody = new TextBody((TextBody.ITextBodyHost)this, (string)null);
		}
		return textBody;
	}

	internal void DeleteTextBody()
	{
		if (textBody != null)
		{
			textBody.Detach();
			textBody = null;
		}
	}

	internal void RemoveEmptyTextBody()
	{
		// A body is only kept while it has text properties or custom text. Alignment or body
		// properties alone do not keep it.
		if (textBody != null && !textBody.HasTextProperties() && !textBody.HasCustomText())
		{
			this.DeleteTextBody();
		}
	}

	internal void ReadTextProperties(StyleElementReader reader)
	{
		this.GetOrCreateTextBody().ReadTextBody(reader);
	}

	internal void WriteTextProperties(XmlPartWriter writer, string elementName, bool force, bool chartEx = false)
	{
		bool rotationChanged;
		// With AlwaysWriteRotation set, rotation counts as changed unless vertical text is on.
		// Otherwise the raw value is compared with DefaultRotation.
		if (options.AlwaysWriteRotation)
		{
			rotationChanged = !options.VerticalText;
		}
		else
		{
			rotationChanged = rawRotation != options.DefaultRotation;
		}
		if (rotationChanged)
		{
			// A body is created so that the rotation has an element to be written into.
			this.GetOrCreateTextBody();
		}
		if (textBody != null)
		{
			// The body is written when forced, when the rotation changed, or when it has
			// non-Center alignment, custom text or body properties. It is also written when it has
			// text properties that the options ask to serialize or whose first run font is not the
			// serialization default instance.
			if (force || rotationChanged
				|| textBody.HorizontalAlignment != SpreadsheetGear.HAlign.Center
				|| textBody.HasCustomText()
				|| textBody.HasBodyProperties()
				|| textBody.HasTextProperties() && (options.ShouldSerialize(false) || !object.ReferenceEquals(textBody.FirstRunFont, options.GetDefaultRunFormat(true))))
			{
				// The prefix chartEx selects is passed to WriteTextBody together with the element
				// name.
				textBody.WriteTextBody(writer, chartEx ? "cx" : "c", elementName);
			}
		}
	}

	internal void ReadElement(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties state)
	{
		switch (reader.LocalName())
		{
			// These two elements are consumed and skipped without changing any state.
			case "separator":
			case "showSerName":
				reader.SkipElement();
				return;
			case "numFmt":
				this.Series.ReadNumberFormat(reader);
				state.SetNumberFormatDefined(true);
				return;
			case "spPr":
				GetGeometry().ReadShapeProperties(reader);
				state.SetGeometryDefined(true);
				return;
			case "txPr":
				this.ReadTextProperties(reader);
				// The state records text properties only when the body read holds some (as the
				// other copy, DataLabelSettings, asks the text just read), though it is always kept.
				if (this.HasTextProperties)
				{
					state.SetTextDefined(true);
				}
				return;
			case "dLblPos":
				string value = reader.ReadValAttribute();
				// An unrecognized value leaves the position Automatic, and the element still
				// counts as defining show options.
				this.Position = ParsePosition(reader, value);
				state.SetShowOptionsDefined(true);
				return;
			case "showLegendKey":
				this.ShowLegendKey = reader.ReadBool();
				state.SetShowOptionsDefined(true);
				return;
			case "showVal":
				this.ShowValue = reader.ReadBool();
				state.SetShowOptionsDefined(true);
				return;
			case "showCatName":
				this.ShowCategoryName = reader.ReadBool();
				state.SetShowOptionsDefined(true);
				return;
			case "showPercent":
				this.ShowPercentage = reader.ReadBool();
				state.SetShowOptionsDefined(true);
				return;
			case "showBubbleSize":
				this.ShowBubbleSize = reader.ReadBool();
				state.SetShowOptionsDefined(true);
				return;
			default:
				reader.SkipIgnorable();
				break;
		}
	}

	private static SpreadsheetGear.Charts.DataLabelPosition ParsePosition(StyleElementReader reader, string value)
	{
		// Automatic is the result for any value the switch does not list.
		SpreadsheetGear.Charts.DataLabelPosition result = SpreadsheetGear.Charts.DataLabelPosition.Automatic;
		switch (value)
		{
			case "bestFit":
				result = SpreadsheetGear.Charts.DataLabelPosition.BestFit;
				break;
			case "b":
				result = SpreadsheetGear.Charts.DataLabelPosition.Below;
				break;
			case "ctr":
				result = SpreadsheetGear.Charts.DataLabelPosition.Center;
				break;
			case "inBase":
				result = SpreadsheetGear.Charts.DataLabelPosition.InsideBase;
				break;
			case "inEnd":
				result = SpreadsheetGear.Charts.DataLabelPosition.InsideEnd;
				break;
			case "l":
				result = SpreadsheetGear.Charts.DataLabelPosition.Left;
				break;
			case "outEnd":
				result = SpreadsheetGear.Charts.DataLabelPosition.OutsideEnd;
				break;
			case "r":
				result = SpreadsheetGear.Charts.DataLabelPosition.Right;
				break;
			case "t":
				result = SpreadsheetGear.Charts.DataLabelPosition.Above;
				break;
			default:
				reader.SkipIgnorable();
				break;
		}
		return result;
	}

	internal string GetPositionValue()
	{
		// Automatic and any other unlisted position yield null.
		string result = null;
		switch (this.Position)
		{
			case SpreadsheetGear.Charts.DataLabelPosition.Above:
				result = "t";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.Below:
				result = "b";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.BestFit:
				result = "bestFit";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.Center:
				result = "ctr";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.InsideBase:
				result = "inBase";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.InsideEnd:
				result = "inEnd";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.Left:
				result = "l";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.OutsideEnd:
				result = "outEnd";
				break;
			case SpreadsheetGear.Charts.DataLabelPosition.Right:
				result = "r";
				break;
		}
		return result;
	}

	internal void ReadBiff(BiffStreamBase stream)
	{
		BiffRecordStream record = (BiffRecordStream)stream;
		// The alignment byte maps 1, 2, 3, 4 and 7 to Left, Center, Right, Justify and
		// Distributed. Any other value leaves the current alignment unchanged.
		int alignment = record.ReadByte();
		switch (alignment)
		{
			case 1:
				this.HorizontalAlignment = SpreadsheetGear.HAlign.Left;
				break;
			case 2:
				this.HorizontalAlignment = SpreadsheetGear.HAlign.Center;
				break;
			case 3:
				this.HorizontalAlignment = SpreadsheetGear.HAlign.Right;
				break;
			case 4:
				this.HorizontalAlignment = SpreadsheetGear.HAlign.Justify;
				break;
			case 7:
				this.HorizontalAlignment = SpreadsheetGear.HAlign.Distributed;
				break;
		}
		// The byte after alignment is read and discarded. WriteBiff writes the constant 2 in this
		// slot.
		record.ReadByte();
		styleIndex = record.ReadUInt16();
		// These four bytes correspond to the ARGB color WriteBiff writes, and they are skipped on
		// read.
		stream.Skip(4);
		layout.ReadPlotAutoXLS(stream);
		flags = (DataLabelFlags)record.ReadUInt16();
		textColor = record.ReadColor().ToArgb();
		int positionBits = record.ReadUInt16();
		// Only the low 4 bits carry the position. A Custom position is turned back into Automatic
		// and clears IsSpecialCustom on the layout.
		position = (SpreadsheetGear.Charts.DataLabelPosition)(positionBits & 15);
		if (position == SpreadsheetGear.Charts.DataLabelPosition.Custom)
		{
			this.Layout.IsSpecialCustom = false;
			position = SpreadsheetGear.Charts.DataLabelPosition.Automatic;
		}
		rawRotation = record.ReadUInt16();
		// A set Visible bit is cleared, and the text color is reset to WindowText.
		if (IsVisible())
		{
			this.SetVisible(false);
			textColor = SpreadsheetGear.SystemColors.WindowText.ToArgb();
		}
	}

	internal void ReadBiffText(BiffStreamBase stream, bool readRuns)
	{
		// This reads the font using the current textColor, which ReadBiff sets from the Text
		// record.
		this.SetVisible(false);
		this.GetOrCreateTextBody().ReadFontWithColor((BiffRecordStream)stream, textColor, readRuns);
	}

	internal void WriteBiff(BiffStreamBase stream)
	{
		// A zero link type writes no frame and no ObjectLink record.
		this.WriteBiff(stream, (TextLinkTarget)0, 0, 0);
	}

	internal void WriteBiff(BiffStreamBase stream, TextLinkTarget linkType, int linkIndex, int linkSubIndex)
	{
		BiffRecordStream record = (BiffRecordStream)stream;
		record.BeginRecord(BiffRecordStream.RecordType.Text);
		int alignment;
		switch (this.HorizontalAlignment)
		{
			case SpreadsheetGear.HAlign.Left:
				alignment = 1;
				break;
			case SpreadsheetGear.HAlign.Right:
				alignment = 3;
				break;
			case SpreadsheetGear.HAlign.Justify:
				alignment = 4;
				break;
			case SpreadsheetGear.HAlign.Distributed:
				alignment = 7;
				break;
			default:
				alignment = 2;
				break;
		}
		stream.WriteByte(alignment);
		stream.WriteByte(2);
		record.WriteUInt16(styleIndex);
		int argb, colorIndex;
		// The ARGB value and the palette index come from the same palette entry, so the two color
		// fields written agree.
		this.GetBiffTextColor(stream, out argb, out colorIndex);
		record.WriteInt32(argb);
		bool manualLayout = options.HasManualLayout;
		layout.WriteInnerXLS(record, manualLayout);
		DataLabelFlags writtenFlags = flags;
		// Visible and SourceLinked are removed from the written flags.
		writtenFlags &= ~DataLabelFlags.Visible;
		writtenFlags &= ~DataLabelFlags.SourceLinked;
		// When both category name and percentage are shown, the combined bit is added as well.
		if (this.ShowCategoryName && this.ShowPercentage)
		{
			writtenFlags |= DataLabelFlags.ShowCategoryAndPercentage;
		}
		record.WriteUInt16((int)writtenFlags);
		record.WriteUInt16(colorIndex);
		SpreadsheetGear.Charts.DataLabelPosition writtenPosition = position;
		// Manual layout on a data-label link is written as Custom, unless the layout is marked
		// special custom.
		if (manualLayout && linkType == TextLinkTarget.DataLabel && !this.Layout.IsSpecialCustom)
		{
			writtenPosition = SpreadsheetGear.Charts.DataLabelPosition.Custom;
		}
		// Only the low 4 bits of the position are written, which matches the mask ReadBiff
		// applies.
		int positionBits = (int)writtenPosition & 15;
		record.WriteUInt16(positionBits);
		record.WriteUInt16(rawRotation);
		record.EndRecord();
		// The child records follow in a fixed order: edge layout, font and runs, the refreshed
		// series, and then for linked labels the frame and the ObjectLink.
		record.WriteBegin();
		layout.WriteEdgeXLS(record, manualLayout);
		this.WriteTextRecords(stream);
		// The series is refreshed immediately before it is written, so the record carries current
		// data.
		this.UpdateSeries();
		series.Write(record);
		if ((int)linkType != 0)
		{
			shapeFormat.WriteFrame((BiffRecordStream)stream);
			record.BeginRecord(BiffRecordStream.RecordType.ObjectLink);
			record.WriteUInt16((int)linkType);
			record.WriteUInt16(linkIndex);
			record.WriteUInt16(linkSubIndex);
			record.EndRecord();
		}
		record.WriteEnd();
	}

	internal void WriteTextRecords(BiffStreamBase stream)
	{
		if (textBody != null)
		{
			textBody.WriteFontRecord((BiffRecordStream)stream);
			textBody.WriteRuns((BiffRecordStream)stream);
		}
	}

	internal void GetBiffTextColor(BiffStreamBase stream, out int argb, out int colorIndex)
	{
		Workbook palette = stream.Workbook;
		SpreadsheetGear.Color color;
		if (this.HasTextProperties)
		{
			color = this.TextRunFormat.GetColor().GetDisplayColor(palette, true);
		}
		else
		{
			color = SpreadsheetGear.SystemColors.WindowText;
		}
		// The display color is snapped to its nearest palette entry. WindowText is used when the
		// body has no text properties.
		colorIndex = palette.GetNearestPaletteIndex(color);
		argb = palette.GetPaletteColor(colorIndex).ToArgb();
	}

	private void NotifyChanged()
	{
		this.Model.MarkChanged(ModifyTypeInternal.Render);
	}

	private void NotifyLayoutChanged()
	{
		this.Model.MarkChanged(ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
	}

	internal DataLabelFormat(ChartImpl model) : this(model, null)
	{
	}

	internal DataLabelFormat(ChartImpl model, DataLabelFormat.IDataLabelOptions options)
	{
		// Each label owns one Name-kind series, a data-label frame format and a layout. Each of
		// these is given this object or the model when it is built.
		series = new ChartSeries(this, SeriesDataKind.Name);
		shapeFormat = new ChartFrameFormat(model, FrameOwnerKind.DataLabel);
		layout = new ElementLayout(this);
		this.options = options;
	}

	/// <summary>
	/// Through this interface the label's owner supplies defaults, the vertical-text state, the
	/// manual-layout state and the serialization rules, and receives change notifications.
	/// </summary>
	internal interface IDataLabelOptions
	{
		bool VerticalText { get; set; }
		int DefaultRotation { get; }
		FontRecord GetDefaultRunFormat(bool forSerialization);
		string GetAutoText();
		bool HasManualLayout { get; }
		bool AlwaysWriteRotation { get; }
		bool ShouldSerialize(bool keepTextFormatPr);
		void OnTextChanged();
		void SetDefaultRunFormat(FontRecord format);
	}
}
