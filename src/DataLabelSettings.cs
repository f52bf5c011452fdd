/// <summary>
/// Holds the settings of one chart data label and moves them between the in-memory model, the OOXML
/// chart markup and the binary Text record. Show and auto options are packed into the single
/// recordFlags bitset, while number format, text format and manual layout live in child objects
/// that the constructor creates and Release frees together. The label text is a LabelText made
/// lazily by GetOrCreateText and dropped again by ClearTextIfDefault when it has neither formatting
/// nor custom text. The class acts as owner for its children through explicit interface methods,
/// many of which forward to its own IOwner. SetOwner or the two-argument constructor must therefore
/// supply that owner before fonts, orientation or writing are used.
/// </summary>
internal class DataLabelSettings : DataLabelNumberFormat.IOwner, ManualLayout.IOwner, LabelText.IOwner, IDataLabelCollection {
    /// <summary>
    /// Supplies fonts, auto text, vertical state and default rotation. It is null after the
    /// one-argument constructor until SetOwner runs, and GetFont, GetOrientation, WriteText and
    /// WriteRecord all dereference it.
    /// </summary>
    private DataLabelSettings.IOwner owner;
    /// <summary>
    /// Null until GetOrCreateText runs; while null, the label has no formatting, custom text or
    /// non-center alignment of its own.
    /// </summary>
    private LabelText text;
    private DataLabelNumberFormat numberFormat;
    private TextFormat textFormat;
    private ManualLayout layout;
    /// <summary>
    /// Reset sets this to 1; it is read and written as a 16-bit value in the binary record.
    /// </summary>
    private ushort backgroundMode;
    /// <summary>
    /// ARGB value, set to the system window text color by Reset, and by ReadRecord when the record
    /// has auto color.
    /// </summary>
    private int color;
    /// <summary>
    /// Bitset of show and auto options, read and written whole as the 16-bit flags field of the
    /// binary record.
    /// </summary>
    private TextRecordFlags recordFlags;
    private SpreadsheetGear.Charts.DataLabelPosition position;
    /// <summary>
    /// Stored angle code: 0..90 as given, 91..180 for negative angles (see SetAngle), and 255 for
    /// stacked text.
    /// </summary>
    private ushort rotation;

    /// <summary>
    /// Leaves owner null, so SetOwner must be called before any member that forwards to it.
    /// </summary>
    internal DataLabelSettings(沥 chart) : this(chart, null) {
    }

    /// <summary>
    /// The three child objects live until Release; GetChart reads the chart back through
    /// textFormat, so textFormat must exist before GetChart is used.
    /// </summary>
    internal DataLabelSettings(沥 chart, DataLabelSettings.IOwner owner) {
        numberFormat = new DataLabelNumberFormat(this, NumberFormatKind.Default);
        textFormat = new TextFormat(chart, TextFormatKind.DataLabel);
        layout = new ManualLayout(this);
        this.owner = owner;
    }

    沥 DataLabelNumberFormat.IOwner.GetChart() {
        return GetChart();
    }

    /// <summary>
    /// Number format text is stored in the label text, so setting it creates the LabelText when it
    /// is missing.
    /// </summary>
    string DataLabelNumberFormat.IOwner.GetText() {
        return GetText();
    }

    void DataLabelNumberFormat.IOwner.SetText(string value) {
        GetOrCreateText().SetText(value);
    }

    /// <summary>
    /// Returns no parent number format, so nothing is inherited through this owner.
    /// </summary>
    DataLabelNumberFormat DataLabelNumberFormat.IOwner.GetParent(NumberFormatKind kind) {
        return null;
    }

    void DataLabelNumberFormat.IOwner.GetDefaults(NumberFormatKind kind, out NumberFormatCategory category, out NumberFormatLink link) {
        category = NumberFormatCategory.None;
        link = NumberFormatLink.None;
    }

    bool DataLabelNumberFormat.IOwner.IsDefaultKind(NumberFormatKind kind) {
        return kind == NumberFormatKind.Default;
    }

    /// <summary>
    /// Every kind is accepted.
    /// </summary>
    bool DataLabelNumberFormat.IOwner.IsSupported(NumberFormatKind kind) {
        return true;
    }

    沥 ManualLayout.IOwner.GetChart() {
        return GetChart();
    }

    /// <summary>
    /// Data labels get a position but no stored size from their manual layout.
    /// </summary>
    bool ManualLayout.IOwner.HasSize() {
        return false;
    }

    bool ManualLayout.IOwner.IsPlotArea() {
        return false;
    }

    bool LabelText.IOwner.IsDataLabel() {
        return true;
    }

    /// <summary>
    /// Linked formatting is never reported; the owner alone decides whether formatting exists.
    /// </summary>
    bool LabelText.IOwner.HasTextFormat(bool inherited, out bool isLinked) {
        isLinked = false;
        return owner.HasTextFormat(inherited);
    }

    LinkedFormula.IHost LabelText.IOwner.GetFormulaHost() {
        return null;
    }

    Workbook LabelText.IOwner.GetWorkbook() {
        return GetWorkbook();
    }

    /// <summary>
    /// The update context is not passed on; the owner is only told that the text changed.
    /// </summary>
    void LabelText.IOwner.OnTextChanged(UpdateContext context) {
        owner.OnTextChanged();
    }

    FontProperties LabelText.IOwner.GetFont(bool createDefault) {
        return owner.GetFont(createDefault);
    }

    string LabelText.IOwner.GetAutoText() {
        return owner.GetAutoText();
    }

    void LabelText.IOwner.OnChanged() {
        NotifyChanged();
    }

    /// <summary>
    /// Translates the stored rotation into the angle LabelText uses, which has the opposite sign:
    /// rotation 45 gives angle -45, and rotation 135 gives GetAngle -45 and so angle 45.
    /// </summary>
    void LabelText.IOwner.GetOrientation(out double angle, out bool isStacked, out bool isDefault) {
        angle = 0;
        isStacked = false;
        isDefault = true;

        // -1000 is the marker angle for vertical text. Vertical takes precedence over both stacked
        // and rotated text.
        bool autoAngle = owner.IsAutoRotation();
        if (owner.IsVertical()) {
            angle = -1000;
            return;
        }

        // A value of 255 from GetAngle means stacked text, reported with angle 0 and marked as not
        // default.
        int excelAngle = GetAngle();
        if (excelAngle == 255) {
            isStacked = true;
            isDefault = false;
            return;
        }

        // Default only when the owner does not auto-rotate and the angle matches the owner's
        // default rotation; for example, rotation 0 with owner default 0 counts as default.
        angle = -excelAngle;
        isDefault = !autoAngle && excelAngle == owner.GetDefaultRotation();
    }

    /// <summary>
    /// Inverse of GetOrientation: angle 30 gives excelAngle -30, which SetAngle stores as rotation
    /// 120, and stacked text stores 255. Vertical is checked before stacked, and the vertical flag
    /// is always passed to the owner, so any other angle clears it.
    /// </summary>
    void LabelText.IOwner.SetOrientation(double angle, bool isStacked) {
        // Special case for -1000 degrees which marks vertical text.
        int excelAngle = (int) (-angle);
        bool vertical = false;

        if (excelAngle == 1000) {
            vertical = true;
            excelAngle = 0;
        }
        else if (isStacked)
            excelAngle = 255;

        SetAngle(excelAngle);
        owner.SetVertical(vertical);
    }

    void LabelText.IOwner.SetFont(FontProperties font) {
        owner.SetDefaultFont(font);
    }

    /// <summary>
    /// The refresh goes to the chart as a whole.
    /// </summary>
    void IDataLabelCollection.Refresh() {
        GetChart().Refresh();
    }

    void IDataLabelCollection.OnChanged() {
        NotifyChanged();
    }

    /// <summary>
    /// Layout changes use the layout notification; everything else uses the plain change
    /// notification.
    /// </summary>
    void IDataLabelCollection.OnChanged(bool layoutChanged) {
        if (layoutChanged)
            NotifyLayoutChanged();
        else
            NotifyChanged();
    }

    /// <summary>
    /// The index is ignored; the single LabelText is created on demand.
    /// </summary>
    LabelText IDataLabelCollection.GetItem(int index) {
        // Only a single data label.
        return GetOrCreateText();
    }

    /// <summary>
    /// Applying through the collection interface always throws here.
    /// </summary>
    void IDataLabelCollection.Apply(UpdateContext context) {
        throw new System.NotSupportedException();
    }

    int IDataLabelCollection.Count {
        get {
            // Only a single data label.
            return 1;
        }
    }

    /// <summary>
    /// Each Set flag method sets or clears one bit in recordFlags and leaves the other bits
    /// unchanged.
    /// </summary>
    internal void SetAutoMode(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.AutoMode;
        else
            recordFlags &= ~TextRecordFlags.AutoMode;
    }

    internal bool IsAutoColor() {
        return (recordFlags & TextRecordFlags.AutoColor) != 0;
    }

    internal void SetAutoColor(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.AutoColor;
        else
            recordFlags &= ~TextRecordFlags.AutoColor;
    }

    internal bool IsAutoText() {
        return (recordFlags & TextRecordFlags.AutoText) != 0;
    }

    internal void SetAutoText(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.AutoText;
        else
            recordFlags &= ~TextRecordFlags.AutoText;
    }

    internal void SetDeleted(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.Deleted;
        else
            recordFlags &= ~TextRecordFlags.Deleted;
    }

    internal void SetGenerated(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.Generated;
        else
            recordFlags &= ~TextRecordFlags.Generated;
    }

    internal ushort GetBackgroundMode() {
        return backgroundMode;
    }

    internal void SetBackgroundMode(ushort value) {
        backgroundMode = value;
    }

    internal ShapeProperties GetShapeProperties() {
        return textFormat.GetShapeProperties();
    }

    internal 沥 GetChart() {
        return textFormat.GetChart();
    }

    /// <summary>
    /// Returns null when no LabelText exists, without creating one.
    /// </summary>
    internal string GetText() {
        if (text == null)
            return null;
        return text.GetText();
    }

    internal SpreadsheetGear.Charts.DataLabelPosition GetPosition() {
        return position;
    }

    internal void SetPosition(SpreadsheetGear.Charts.DataLabelPosition value) {
        position = value;
    }

    internal DataLabelNumberFormat GetNumberFormat() {
        return numberFormat;
    }

    /// <summary>
    /// Uses the label's own font only when its text has formatting; otherwise it asks the owner
    /// without creating a default font.
    /// </summary>
    internal FontProperties GetFont() {
        if (IsTextFormatted())
            return text.GetFont();
        return owner.GetFont(false);
    }

    /// <summary>
    /// Builds a new API wrapper on each call.
    /// </summary>
    internal SpreadsheetGear.IFont GetApiFont() {
        return CreateApi().Characters.Font;
    }

    internal TextFormat GetTextFormat() {
        return textFormat;
    }

    /// <summary>
    /// Is the label text formatted.
    /// </summary> 
    internal bool IsTextFormatted() {
        return text != null && text.HasFormat();
    }

    internal bool IsTextCustom() {
        return text != null && text.HasCustomText();
    }

    /// <summary>
    /// Returns Center when no LabelText exists, the same value SetHorizontalAlignment treats as the
    /// default.
    /// </summary>
    internal SpreadsheetGear.HAlign GetHorizontalAlignment() {
        if (text != null)
            return text.GetHorizontalAlignment();
        return SpreadsheetGear.HAlign.Center;
    }

    /// <summary>
    /// Setting Center on a label without text does nothing, so a default alignment never forces a
    /// LabelText to be created.
    /// </summary>
    internal void SetHorizontalAlignment(SpreadsheetGear.HAlign value) {
        if (text != null || value != SpreadsheetGear.HAlign.Center)
            GetOrCreateText().SetHorizontalAlignment(value);
    }

    internal ManualLayout GetManualLayout() {
        return layout;
    }

    internal void SetColor(int value) {
        color = value;
    }

    internal ushort GetRotation() {
        return rotation;
    }

    internal void SetRotation(ushort value) {
        rotation = value;
    }

    /// <summary>
    /// Get Excel text angle.
    /// </summary> 
    /// <returns>
    /// 0..90 is CCW in Excel.
    /// 91..180 is CW in Excel.
    /// 255 otherwise.
    /// </returns>
    internal int GetAngle() {
        // Stored values 91..180 map to -1..-90 (for example, 135 gives -45); anything above 180,
        // including 255, returns 255.
        int angle = rotation;

        if (angle <= 90)
            return angle;

        if (angle <= 180)
            return 90 - angle;

        return 255;
    }

    /// <summary>
    /// Set Excel text angle.
    /// </summary> 
    internal void SetAngle(int angle) {
        // A negative angle is stored as 90 minus the angle, so -45 becomes 135 and GetAngle
        // returns -45 again; angles from -90 to 90, and 255, round-trip this way.
        if (angle >= 0)
            rotation = (ushort) angle;
        else
            rotation = (ushort) (90 - angle);
    }

    internal bool ShowsBubbleSizes() {
        return (recordFlags & TextRecordFlags.ShowBubbleSizes) != 0;
    }

    internal void SetShowBubbleSizes(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.ShowBubbleSizes;
        else
            recordFlags &= ~TextRecordFlags.ShowBubbleSizes;
    }

    internal bool ShowsLegendKey() {
        return (recordFlags & TextRecordFlags.ShowKey) != 0;
    }

    internal void SetShowLegendKey(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.ShowKey;
        else
            recordFlags &= ~TextRecordFlags.ShowKey;
    }

    internal bool ShowsCategoryName() {
        return (recordFlags & TextRecordFlags.ShowLabel) != 0;
    }

    internal void SetShowCategoryName(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.ShowLabel;
        else
            recordFlags &= ~TextRecordFlags.ShowLabel;
    }

    internal bool ShowsPercent() {
        return (recordFlags & TextRecordFlags.ShowPercent) != 0;
    }

    internal void SetShowPercent(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.ShowPercent;
        else
            recordFlags &= ~TextRecordFlags.ShowPercent;
    }

    internal bool ShowsValue() {
        return (recordFlags & TextRecordFlags.ShowValue) != 0;
    }

    internal void SetShowValue(bool value) {
        if (value)
            recordFlags |= TextRecordFlags.ShowValue;
        else
            recordFlags &= ~TextRecordFlags.ShowValue;
    }

    /// <summary>
    /// Replaces the owner that the forwarding calls and the orientation logic use.
    /// </summary>
    internal void SetOwner(DataLabelSettings.IOwner value) {
        owner = value;
    }

    internal Workbook GetWorkbook() {
        return GetChart().GetWorkbook();
    }

    internal void RefreshText() {
        if (text != null)
            text.Refresh();
    }

    /// <summary>
    /// Releases the text and the children and nulls them. After this, GetChart and every member
    /// that uses the number format, text format or layout would fail, so the object must not be
    /// used again.
    /// </summary>
    internal void Release(Workbook workbook) {
        ClearText();

        numberFormat.Release(workbook);
        textFormat.Release();
        layout.Release();

        numberFormat = null;
        textFormat = null;
        layout = null;
    }

    /// <summary>
    /// Resource work is only delegated to the number format.
    /// </summary>
    internal void CollectResources(ResourceContext.Collector collector) {
        numberFormat.CollectResources(collector);
    }

    internal void UpdateResources() {
        numberFormat.UpdateResources();
    }

    internal void UpdateAutoColors() {
        numberFormat.UpdateAutoColors();
    }

    internal void PrepareNumberFormat() {
        numberFormat.Prepare();
    }

    /// <summary> 
    /// Reset instance data.
    /// </summary> 
    internal void Reset(bool generated) {
        // Defaults are background mode 1, the window text color, auto color and auto mode set,
        // position Automatic and rotation 0.
        backgroundMode = 1;
        color = SpreadsheetGear.SystemColors.WindowText.ToArgb();
        recordFlags = TextRecordFlags.AutoColor | TextRecordFlags.AutoMode;

        // Generated labels also start with auto text and the generated flag.
        if (generated)
            recordFlags |= TextRecordFlags.AutoText | TextRecordFlags.Generated;

        position = SpreadsheetGear.Charts.DataLabelPosition.Automatic;
        rotation = 0;

        // The label text is not cleared here; only the three children are reset.
        numberFormat.Reset();
        textFormat.Reset();
        layout.Reset();
    }

    /// <summary> 
    /// Copy instance data from the specified source.
    /// </summary> 
    internal void CopyFrom(DataLabelSettings source, ResourceContext.CopyMap map) {
        // Scalar fields and flags are copied first, then each child copies from its counterpart.
        backgroundMode = source.backgroundMode;
        color = source.color;
        recordFlags = source.recordFlags;
        position = source.position;
        rotation = source.rotation;

        numberFormat.CopyFrom(source.numberFormat, map);
        textFormat.CopyFrom(source.textFormat);
        layout.CopyFrom(source.layout);

        // Any existing text is released before cloning, and the clone is owned by this instance
        // rather than by the source.
        ClearText();
        if (source.text != null)
            text = source.text.Clone(this);
    }

    /// <summary> 
    /// Equals.
    /// </summary> 
    internal bool IsEqual(DataLabelSettings other) {
        // Layouts are compared by key and number formats by their format value; the cheap field
        // comparisons come first and short-circuit the rest.
        return backgroundMode == other.backgroundMode && color == other.color && recordFlags == other.recordFlags && position == other.position && rotation == other.rotation &&
               layout.GetKey() == other.layout.GetKey() && IsNumberFormatEqual(other) && IsTextEqual(other) && textFormat.IsEqual(other.textFormat);
    }

    internal bool IsTextEqual(DataLabelSettings other) {
        return ObjectHelper.AreEqual(text, other.text);
    }

    internal bool IsNumberFormatEqual(DataLabelSettings other) {
        return ObjectHelper.AreEqual(numberFormat.GetFormat(), other.numberFormat.GetFormat());
    }

    /// <summary>
    /// Passes no base font.
    /// </summary>
    internal void SetTextFont(FontProperties font) {
        SetTextFont(font, null);
    }

    internal void SetTextFont(FontProperties font, FontProperties baseFont) {
        // Has no effect when no LabelText exists.
        if (text != null)
            text.SetFont(font, baseFont);
    }

    /// <summary>
    /// After updating, the text is dropped again if it ends up with no formatting and no custom
    /// text.
    /// </summary>
    internal void UpdateText(bool value) {
        if (text != null) {
            text.Update(value);
            ClearTextIfDefault();
        }
    }

    /// <summary>
    /// After the text resets itself, it is pruned the same way as in UpdateText.
    /// </summary>
    internal void ResetText() {
        if (text != null) {
            text.Reset();
            ClearTextIfDefault();
        }
    }

    internal DataLabelsApi CreateApi() {
        return new DataLabelsApi(this);
    }

    /// <summary> 
    /// Get or create the label text.
    /// </summary> 
    internal LabelText GetOrCreateText() {
        // Created lazily and owned by this instance until ClearText releases it.
        if (text == null)
            text = new LabelText(this, null);

        return text;
    }

    /// <summary> 
    /// Release the label text.
    /// </summary> 
    internal void ClearText() {
        if (text != null) {
            text.Release();
            text = null;
        }
    }

    /// <summary> 
    /// Clear the label text if it has neither formatting nor custom text.
    /// </summary> 
    internal void ClearTextIfDefault() {
        if (text != null && !text.HasFormat() && !text.HasCustomText())
            ClearText();
    }

    /// <summary>
    /// Always creates the text so the parsed properties have a place to go; ClearTextIfDefault can
    /// remove it later.
    /// </summary>
    internal void ReadTextProperties(OoxmlReader reader) {
        GetOrCreateText().ReadTextProperties(reader);
    }

    internal void WriteText(OoxmlWriter writer, string localName, bool force, bool extended = false) {
        // With auto rotation, the text element is needed unless the label is vertical; without
        // auto rotation, it is needed only when the rotation differs from the owner's default, for
        // example rotation 45 with default 0.
        bool useAutoText;
        if (owner.IsAutoRotation())
            useAutoText = !owner.IsVertical();
        else
            useAutoText = rotation != owner.GetDefaultRotation();

        // Creating the text here guarantees there is an element to carry the rotation.
        if (useAutoText)
            GetOrCreateText();

        if (text != null) {
            // Writes when forced, when rotation needs it, or when anything differs from the
            // defaults. Formatting alone counts only if the owner has its own text format or the
            // label's font is a different object from the owner's default font. Extended output
            // uses the cx prefix, otherwise c.
            if (force || useAutoText || text.GetHorizontalAlignment() != SpreadsheetGear.HAlign.Center || text.HasCustomText() || text.HasBodyProperties() || text.HasFormat() && (owner.HasTextFormat(false) || !ReferenceEquals(text.GetFont(), owner.GetFont(true))))
                text.WriteXml(writer, extended ? "cx" : "c", localName);
        }
    }

    /// <summary>
    /// Handles one child element of a data label element and sets the matching flag in found for
    /// each kind of setting it reads.
    /// </summary>
    internal void ReadElement(OoxmlReader reader, ChartReader.DataLabelFlags found) {
        switch (reader.GetLocalName()) {
            // These two elements are consumed and ignored.
            case "separator":
            case "showSerName":
                reader.SkipValue();
                return;
            case "numFmt":
                GetNumberFormat().Read(reader);
                found.SetNumberFormat(true);
                return;
            case "spPr":
                GetShapeProperties().Read(reader);
                found.SetShapeProperties(true);
                return;
            case "txPr":
                ReadTextProperties(reader);
                // Text properties count as found only if the document reports having them.
                if (reader.GetDocument().HasTextProperties())
                    found.SetTextProperties(true);
                return;
            case "dLblPos":
                string value = reader.ReadValue();
                SetPosition(ParsePosition(reader, value));
                found.SetOptions(true);
                return;
            case "showLegendKey":
                SetShowLegendKey(reader.ReadBool());
                found.SetOptions(true);
                return;
            case "showVal":
                SetShowValue(reader.ReadBool());
                found.SetOptions(true);
                return;
            case "showCatName":
                SetShowCategoryName(reader.ReadBool());
                found.SetOptions(true);
                return;
            case "showPercent":
                SetShowPercent(reader.ReadBool());
                found.SetOptions(true);
                return;
            case "showBubbleSize":
                SetShowBubbleSizes(reader.ReadBool());
                found.SetOptions(true);
                return;
            // Unknown elements are skipped whole.
            default:
                reader.Skip();
                break;
        }
    }

    /// <summary>
    /// Create DataLabelPosition enum from ECMA-376 string.
    /// </summary>
    private static SpreadsheetGear.Charts.DataLabelPosition ParsePosition(OoxmlReader reader, string value) {
        // Unrecognized values keep Automatic after the reader skips.
        SpreadsheetGear.Charts.DataLabelPosition result = SpreadsheetGear.Charts.DataLabelPosition.Automatic;

        switch (value) {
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
                reader.Skip();
                break;
        }

        return result;
    }

    /// <summary>
    /// Create ECMA-376 string from DataLabelPosition enum.
    /// </summary>
    internal string GetPositionString() {
        // Positions not listed, such as Automatic or Custom, return null.
        string result = null;

        switch (GetPosition()) {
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

    /// <summary>
    /// Deserialize.
    /// </summary>
    internal void ReadRecord(BiffStreamBase stream) {
        // Alignment codes 1, 2, 3, 4 and 7 map to left, center, right, justify and distributed;
        // other codes leave the alignment unchanged. A center code on a label without text creates
        // nothing.
        int alignment = stream.ReadByte();

        switch (alignment) {
            case 1:
                SetHorizontalAlignment(SpreadsheetGear.HAlign.Left);
                break;
            case 2:
                SetHorizontalAlignment(SpreadsheetGear.HAlign.Center);
                break;
            case 3:
                SetHorizontalAlignment(SpreadsheetGear.HAlign.Right);
                break;
            case 4:
                SetHorizontalAlignment(SpreadsheetGear.HAlign.Justify);
                break;
            case 7:
                SetHorizontalAlignment(SpreadsheetGear.HAlign.Distributed);
                break;
        }

        // The next byte is read and discarded.
        stream.ReadByte();

        backgroundMode = stream.ReadUInt16();
        // Four bytes are skipped before the layout data.
        stream.Skip(4);
        layout.Read(stream);
        recordFlags = (TextRecordFlags) stream.ReadUInt16();
        color = stream.ReadColor().ToArgb();
        // Only the low four bits hold the position.
        int dlp = stream.ReadUInt16();
        position = (SpreadsheetGear.Charts.DataLabelPosition) (dlp & 15);

        // A custom position is not kept: the manual layout is disabled and the position becomes
        // Automatic.
        if (position == SpreadsheetGear.Charts.DataLabelPosition.Custom) {
            GetManualLayout().SetEnabled(false);
            position = SpreadsheetGear.Charts.DataLabelPosition.Automatic;
        }

        rotation = stream.ReadUInt16();

        // An auto-colored record loses its auto color flag and takes the system window text color,
        // so the stored flags can differ from the record.
        if (IsAutoColor()) {
            SetAutoColor(false);
            color = SpreadsheetGear.SystemColors.WindowText.ToArgb();
        }
    }

    internal void WriteRuns(BiffStreamBase stream, bool extended) {
        // Clears the auto color flag as a side effect before writing the runs with the stored
        // color.
        SetAutoColor(false);
        GetOrCreateText().WriteRuns(stream, color, extended);
    }

    /// <summary> 
    /// Serialize.
    /// </summary> 
    internal void WriteRecord(BiffStreamBase stream) {
        WriteRecord(stream, DataLabelRecordKind.None, 0, 0);
    }

    /// <summary> 
    /// Serialize.
    /// </summary> 
    internal void WriteRecord(BiffStreamBase stream, DataLabelRecordKind kind, int index1, int index2) {
        // Writes one Text record whose fields follow the order ReadRecord reads, then a block of
        // child records.
        stream.BeginRecord(BiffStream.RecordType.Text);

        // Uses the same codes ReadRecord accepts; 2 (center) is the fallback for any other
        // alignment.
        int alignment = 2;

        switch (GetHorizontalAlignment()) {
            case SpreadsheetGear.HAlign.Left:
                alignment = 1;
                break;
            case SpreadsheetGear.HAlign.Center:
                alignment = 2;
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
        }
        stream.WriteByte(alignment);
        // A constant second byte, matching the byte ReadRecord discards.
        stream.WriteByte(2);

        stream.WriteUInt16(backgroundMode);

        int fgColor, bgColor;
        // The foreground written is the palette color at the resolved index, and that index is
        // written later as the 16-bit bgColor field.
        GetColors(stream, out fgColor, out bgColor);
        stream.WriteInt32(fgColor);

        // The owner's HasCustomPosition result decides how the layout rectangle and layout block
        // are written and whether a custom position can be written.
        bool got_font = owner.HasCustomPosition();
        layout.WriteRect(stream, got_font);

        // Works on a copy so the in-memory flags keep their auto color and auto mode bits; the
        // combined label-and-percent bit is added only when both are shown.
        TextRecordFlags flags_copy = recordFlags;
        flags_copy &= ~TextRecordFlags.AutoColor;
        flags_copy &= ~TextRecordFlags.AutoMode;
        if (ShowsCategoryName() && ShowsPercent())
            flags_copy |= TextRecordFlags.ShowLabelAndPercent;

        stream.WriteUInt16((int) flags_copy);

        stream.WriteUInt16(bgColor);

        SpreadsheetGear.Charts.DataLabelPosition dlp = position;

        // Custom is written only for a Custom kind record whose owner reports a custom position
        // and whose manual layout is not empty; otherwise the stored position is written.
        if (got_font && kind == DataLabelRecordKind.Custom && !GetManualLayout().IsEmpty())
            dlp = SpreadsheetGear.Charts.DataLabelPosition.Custom;

        int flags = (int) dlp & 15;
        stream.WriteUInt16(flags);
        stream.WriteUInt16(rotation);

        stream.EndRecord();
        // The child block holds layout, text and number format, and for kinds other than None also
        // the text format and an extension record with the kind and two indexes.
        stream.BeginBlock();

        layout.WriteLayout(stream, got_font);

        WriteLabelText(stream);

        // The number format is prepared before it is written.
        PrepareNumberFormat();

        numberFormat.Write(stream);

        if (kind != DataLabelRecordKind.None) {
            textFormat.Write(stream);

            stream.BeginRecord(BiffStream.RecordType.DataLabelExtension);
            stream.WriteUInt16((int) kind);
            stream.WriteUInt16(index1);
            stream.WriteUInt16(index2);
            stream.EndRecord();
        }

        stream.EndBlock();
    }

    /// <summary>
    /// Writes nothing when no LabelText exists.
    /// </summary>
    internal void WriteLabelText(BiffStreamBase stream) {
        if (text != null) {
            text.WriteTextRecord(stream);
            text.WriteFormulaRecord(stream);
        }
    }

    /// <summary> 
    /// Get the foreground color and its palette index.
    /// </summary> 
    internal void GetColors(BiffStreamBase stream, out int foreground, out int colorIndex) {
        // Resolves the font color only when the text has its own formatting; otherwise it uses the
        // system window text color.
        ColorPalette palette = stream.GetPalette();
        SpreadsheetGear.Color fgColor;
        if (IsTextFormatted())
            fgColor = GetFont().GetColor().Resolve(palette, true);
        else
            fgColor = SpreadsheetGear.SystemColors.WindowText;

        // The foreground is read back from the palette at the chosen index, so the caller writes a
        // palette color rather than the resolved color itself.
        colorIndex = palette.GetColorIndex(fgColor);
        foreground = palette.GetColor(colorIndex).ToArgb();
    }

    private void NotifyChanged() {
        GetChart().OnChanged();
    }

    private void NotifyLayoutChanged() {
        GetChart().OnLayoutChanged(true);
    }

    /// <summary>
    /// Implemented by the object that holds these settings; it supplies shared fonts, auto text,
    /// and vertical and rotation state.
    /// </summary>
    internal interface IOwner {
        bool IsVertical();
        void SetVertical(bool value);
        int GetDefaultRotation();
        FontProperties GetFont(bool createDefault);
        string GetAutoText();
        bool HasCustomPosition();
        bool IsAutoRotation();
        bool HasTextFormat(bool inherited);
        void OnTextChanged();
        void SetDefaultFont(FontProperties font);
    }
}
