/*
 * Wraps a data-label format object as the text of a chart title or trendline label, and acts as
 * that format's options callback so the format can ask for default fonts, rotation and auto text.
 * Label text comes from one of three sources: the subclass default when the label is deleted, a
 * series formula reference, or rich text stored on the format. Setters first check that the chart
 * model is writable, then call OnFontChanged after the change. The read and write methods map this
 * state to the chart XML elements title, trendlineLbl and tx, using small nested reader objects as
 * per-child callbacks.
 */
using System.Diagnostics;

internal abstract class ChartTextLabel : DataLabelFormat.IDataLabelOptions
{
    private DataLabelFormat format;

    internal abstract FontRecord GetDefaultFont(bool create);

    internal abstract string GetDefaultText();

    internal abstract bool ResolveAutoScale(bool value);

    internal abstract bool HasDefaultText();

    internal abstract void OnFontChanged();

    internal abstract void ApplyFontDefaults(FontRecord style);

    /// <summary>
    /// Attach links the format back to this label, so the format's callbacks reach this object from
    /// construction on.
    /// </summary>
    internal ChartTextLabel(DataLabelFormat format)
    {
        Attach(format);
    }

    internal ChartFormat GetChartFormat() => format.Format.GetFormat();

    internal ChartImpl GetModel() => format.Model;

    internal ChartSeries Series => format.Series;

    /// <summary>
    /// Refreshes the series through the format before returning it, so formula-linked text is read
    /// from current state.
    /// </summary>
    internal ChartSeries UpdatedSeries
    {
        get
        {
            UpdateSeries();
            return Series;
        }
    }

    internal virtual int 曽() => 0;

    internal bool IsDeleted
    {
        get => format.IsDeleted();
        set => format.SetDeleted(value);
    }

    internal bool HasCustomText => format.HasCustomText;

    internal bool HasFormulaRef => Series.HasFormulaRef();

    /// <summary>
    /// True when any one of the three holds; a label showing its plain default text with no formula
    /// reports false.
    /// </summary>
    internal bool IsCustomized => IsDeleted || HasCustomText || HasFormulaRef;

    internal ElementLayout GetLayout() => format.Layout;

    internal int GetTextRotation() => format.Rotation;

    /// <summary>
    /// Validation runs after the writable check, so an invalid value has already passed the owner's
    /// change preparation before it throws.
    /// </summary>
    internal void SetTextRotation(int value)
    {
        BeginChange();
        ChartHelper.CheckOrientation(value);
        format.Rotation = value;
        // Lets the subclass react after the new rotation has been stored.
        OnFontChanged();
    }

    internal DataLabelFormat GetFormat() => format;

    internal virtual void CopyFrom(ChartTextLabel source, FormulaCore.CopyContext context)
    {
        format.CopyFrom(source.format, context);
    }

    internal virtual void Destroy(Worksheet context)
    {
        format.Dispose(context);
        // After this the label holds no format, so Destroy must be the last call made on the
        // label.
        format = null;
    }

    internal void UpdateReferences(FormulaCore.FormulaAdjuster fixup)
    {
        format.UpdateReferences(fixup);
    }

    internal void ActivateSeries()
    {
        format.ActivateSeries();
    }

    internal void DeactivateSeries()
    {
        format.DeactivateSeries();
    }

    internal void ResetLabelText()
    {
        format.ResetText();
    }

    internal void BeginChange()
    {
        GetModel().CheckWritable();
    }

    internal void ApplyRunFormat(FontRecord style)
    {
        format.ApplyRunFormat(style);
    }

    internal void ApplyStyle(FontRecord style, FontRecord baseStyle)
    {
        format.ApplyRunFormat(style, baseStyle);
    }

    internal void UpdateSeries()
    {
        format.UpdateSeries();
    }

    internal void ClearAutoText()
    {
        // Clearing the deleted flag makes GetText return the formula or stored text instead of the
        // subclass default.
        format.SetDeleted(false);
    }

    internal void ClearFormula()
    {
        Series.Clear();
    }

    internal void ClearRichText()
    {
        format.ResetText();
    }

    internal SpreadsheetGear.Shapes.ITextFrame CreateTextFrame()
    {
        return format.CreateDataLabels();
    }

    internal string GetCurrentText(bool formulaText)
    {
        // Checks readability on the model first, unlike GetText, which callers inside this class
        // use without the check.
        GetModel().CheckReadable();
        return GetText(formulaText);
    }

    /// <summary>
    /// Precedence is deleted, then formula reference, then stored rich text; formulaText picks the
    /// formula source over its evaluated display text.
    /// </summary>
    internal string GetText(bool formulaText)
    {
        if (IsDeleted)
        {
            return GetDefaultText();
        }
        if (HasFormulaRef)
        {
            if (formulaText)
            {
                return UpdatedSeries.GetFormulaText();
            }
            return UpdatedSeries.GetDisplayText();
        }
        return format.Text;
    }

    internal void SetLabelText(string text)
    {
        BeginChange();
        SetTextCore(text);
        OnFontChanged();
    }

    internal void SetTextCore(string text)
    {
        // Setting any text undeletes the label first, otherwise GetText would keep returning the
        // default.
        IsDeleted = false;
        // When the text is accepted as a formula it goes to the series and rich text is dropped;
        // otherwise it goes into the text frame and the series formula is cleared, so only one
        // source stays set.
        if (ChartHelper.IsFormula(text))
        {
            Series.SetFormulaText(text, false);
            ClearRichText();
            return;
        }
        CreateTextFrame().Characters.Text = text;
        ClearFormula();
    }

    internal void Attach(DataLabelFormat format)
    {
        this.format = format;
        // Registers this label as the format's options; the format then calls back through the
        // explicit interface members below.
        this.format.Options = this;
    }

    internal void 뽔(ChartChangeKind change, ModifyTypeInternal flags)
    {
        GetModel().NotifyChanged(change, flags);
    }

    internal void ReadTitle(StyleElementReader element)
    {
        // Each child of the title element is dispatched to TitleChildReader.Read; the reader
        // object carries the element and label because the callback takes no arguments.
        TitleChildReader reader = new TitleChildReader();
        reader.Element = element;
        reader.Label = this;
        reader.Element.ReadChildren(new SimpleCallback(reader.Read));
    }

    internal void WriteTitle(XmlPartWriter writer)
    {
        // Children are written in the order tx, layout, overlay, spPr, txPr; tx is left out for a
        // deleted label.
        writer.WriteStartElement("c", "title");
        WriteText(writer);
        GetLayout().WriteLayoutXML(writer);
        GetLayout().SaveOverlayXML(writer);
        GetChartFormat().WriteShapeProperties(writer, false);
        WriteTextProperties(writer, null);
        writer.WriteEndElement();
    }

    internal void ReadTrendlineLabel(StyleElementReader element)
    {
        TrendlineChildReader reader = new TrendlineChildReader();
        reader.Element = element;
        reader.Label = this;
        reader.Element.ReadChildren(new SimpleCallback(reader.Read));
    }

    internal void WriteTrendlineLabel(XmlPartWriter writer)
    {
        // Unlike a title, layout is written before tx here and a numFmt from the series follows
        // it.
        writer.WriteStartElement("c", "trendlineLbl");
        GetLayout().WriteLayoutXML(writer);
        WriteText(writer);
        Series.WriteNumberFormat(writer, false, false);
        GetChartFormat().WriteShapeProperties(writer, false);
        WriteTextProperties(writer, null);
        writer.WriteEndElement();
    }

    internal bool ReadText(StyleElementReader element)
    {
        SeriesTextReader reader = new SeriesTextReader();
        reader.Element = element;
        reader.Label = this;
        // A tx element means the label has its own text, so the deleted flag is cleared before its
        // children are read.
        IsDeleted = false;
        reader.FoundRichText = false;
        reader.Element.ReadChildren(new SimpleCallback(reader.Read));
        // True only when a rich child was read; a tx holding just a strRef returns false.
        return reader.FoundRichText;
    }

    internal bool WriteText(XmlPartWriter writer)
    {
        if (!IsDeleted)
        {
            writer.WriteStartElement("c", "tx");
            if (HasFormulaRef)
            {
                Series.WriteStrRef(writer);
            }
            else
            {
                format.WriteTextProperties(writer, "rich", true, false);
            }
            writer.WriteEndElement();
            return true;
        }
        // Returns false and writes nothing for a deleted label, so callers can tell whether a tx
        // element was written.
        return false;
    }

    internal void ReadTextBody(StyleElementReader element)
    {
        format.ReadTextProperties(element);
    }

    internal void WriteTextProperties(XmlPartWriter writer, DataLabelFormat overrideFormat)
    {
        DataLabelFormat source = format;
        bool hasOverride = overrideFormat != null;
        // Example: with an override given, if this format has no text properties or its text body
        // equals the override's, the override is written; if this format has its own differing
        // text properties, this format is written instead.
        if (hasOverride)
        {
            if (!format.HasTextProperties || format.IsTextBodyEqual(overrideFormat))
            {
                source = overrideFormat;
            }
        }
        // Without an override, txPr is written only for deleted or formula-linked labels, since
        // plain rich text is already written inside tx.
        if (hasOverride || IsDeleted || HasFormulaRef)
        {
            source.WriteTextProperties(writer, "txPr", hasOverride, false);
        }
    }

    internal void ReadDataLabel(StyleElementReader element, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties state)
    {
        format.ReadElement(element, state);
    }

    internal void WriteDataLabelOptions(XmlPartWriter writer, DataLabelFormat overrideFormat, bool linkedNumberFormat)
    {
        Series.WriteNumberFormat(writer, linkedNumberFormat, false);
        GetChartFormat().WriteShapeProperties(writer, false);
        WriteTextProperties(writer, overrideFormat);
        // dLblPos is omitted entirely when the format reports no position.
        string position = format.GetPositionValue();
        if (position != null)
        {
            writer.WriteValElement("c", "dLblPos", position);
        }
        writer.WriteBoolElement("c", "showLegendKey", format.ShowLegendKey);
        writer.WriteBoolElement("c", "showVal", format.ShowValue);
        writer.WriteBoolElement("c", "showCatName", format.ShowCategoryName);
        // showSerName is always written explicitly as false, whatever the format holds.
        writer.WriteExplicitBoolElement("c", "showSerName", false);
        writer.WriteBoolElement("c", "showPercent", format.ShowPercentage);
        writer.WriteBoolElement("c", "showBubbleSize", format.ShowBubbleSize);
    }

    /// <summary>
    /// Conditional removes every call to this outside DEBUG builds; the body only runs the three
    /// getters.
    /// </summary>
    [Conditional("DEBUG")]
    internal void CheckState()
    {
        _ = IsDeleted;
        _ = HasCustomText;
        _ = HasFormulaRef;
    }

    bool DataLabelFormat.IDataLabelOptions.VerticalText
    {
        // Labels of this kind never report vertical text, and assignments are ignored.
        get => false;
        set { }
    }

    int DataLabelFormat.IDataLabelOptions.DefaultRotation => 曽();

    FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool create)
    {
        return GetDefaultFont(create);
    }

    string DataLabelFormat.IDataLabelOptions.GetAutoText()
    {
        // Auto text is offered only when the subclass has a default and the label is deleted or
        // formula-linked; every other case returns null.
        if (HasDefaultText())
        {
            if (IsDeleted || HasFormulaRef)
            {
                return GetText(false);
            }
        }
        return null;
    }

    bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool value)
    {
        // Forwarded unchanged to the subclass's ResolveAutoScale.
        return ResolveAutoScale(value);
    }

    /// <summary>
    /// Reports the subclass's HasDefaultText result, so both answers always agree.
    /// </summary>
    bool DataLabelFormat.IDataLabelOptions.HasManualLayout => HasDefaultText();

    bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation => false;

    void DataLabelFormat.IDataLabelOptions.OnTextChanged()
    {
        OnFontChanged();
    }

    void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord style)
    {
        ApplyFontDefaults(style);
    }

    private sealed class TitleChildReader
    {
        public StyleElementReader Element;
        public ChartTextLabel Label;

        internal void Read()
        {
            switch (Element.LocalName())
            {
                case "tx":
                    Label.ReadText(Element);
                    return;
                case "layout":
                    Label.GetLayout().ReadLayoutXML(Element);
                    return;
                case "overlay":
                    // OverlayFlag stores the negation of the overlay element's boolean value.
                    Label.GetLayout().OverlayFlag = !Element.ReadBool();
                    return;
                case "spPr":
                    Label.GetChartFormat().ReadShapeProperties(Element);
                    return;
                case "txPr":
                    Label.ReadTextBody(Element);
                    return;
                case "extLst":
                    // extLst is skipped whole with its children; any other unknown child goes
                    // through SkipIgnorable.
                    Element.SkipElement();
                    return;
                default:
                    Element.SkipIgnorable();
                    return;
            }
        }
    }

    private sealed class TrendlineChildReader
    {
        public StyleElementReader Element;
        public ChartTextLabel Label;

        internal void Read()
        {
            switch (Element.LocalName())
            {
                case "layout":
                    Label.GetLayout().ReadLayoutXML(Element);
                    return;
                case "tx":
                    Label.ReadText(Element);
                    return;
                case "numFmt":
                    // The number format is read into the series, the same place
                    // WriteTrendlineLabel writes it from.
                    Label.Series.ReadNumberFormat(Element);
                    return;
                case "spPr":
                    Label.GetChartFormat().ReadShapeProperties(Element);
                    return;
                case "txPr":
                    Label.ReadTextBody(Element);
                    return;
                case "extLst":
                    Element.SkipElement();
                    return;
                default:
                    Element.SkipIgnorable();
                    return;
            }
        }
    }

    private sealed class SeriesTextReader
    {
        public StyleElementReader Element;
        public ChartTextLabel Label;
        public bool FoundRichText;

        internal void Read()
        {
            switch (Element.LocalName())
            {
                case "strRef":
                    // strRef sets the series formula reference; rich loads the text body and
                    // records that rich text was seen.
                    Label.Series.ReadStrRef(Element);
                    return;
                case "rich":
                    Label.ReadTextBody(Element);
                    FoundRichText = true;
                    return;
                default:
                    Element.SkipIgnorable();
                    return;
            }
        }
    }
}
