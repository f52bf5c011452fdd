using System.Diagnostics;

internal abstract class ChartTextLabel : DataLabelFormat.IDataLabelOptions
{
    private DataLabelFormat format;

    internal abstract TextStyle CreateTextStyle(bool create);

    internal abstract string DefaultText { get; }

    internal abstract bool CheckOption(bool value);

    internal abstract bool IsVisible { get; }

    internal abstract void OnChanged();

    internal abstract void OnTextStyleChanged(TextStyle style);

    internal ChartTextLabel(DataLabelFormat format)
    {
        Attach(format);
    }

    internal ShapeFormat ShapeFormat => Container.GetShapeFormat();

    internal ChartOwner Owner => format.GetOwner();

    internal ChartSeries Series => format.GetSeries();

    internal ChartSeries UpdatedSeries
    {
        get
        {
            UpdateSeries();
            return Series;
        }
    }

    internal virtual int Priority => 0;

    internal FormatContainer Container => format.GetContainer();

    internal bool IsDeleted
    {
        get => format.IsDeleted();
        set => format.SetDeleted(value);
    }

    internal bool HasCustomText => format.HasCustomText();

    internal bool HasFormulaRef => Series.HasFormulaRef();

    /// <summary>
    /// A label counts as customised when hidden, given its own text, or linked to a formula.
    /// </summary>
    internal bool IsCustomized => IsDeleted || HasCustomText || HasFormulaRef;

    internal ElementLayout Layout => format.GetLayout();

    internal int Orientation
    {
        get => format.GetOrientation();
        // Validation runs after BeginChange, so an invalid value has already triggered the owner's
        // change preparation before it throws.
        set
        {
            BeginChange();
            ChartChecks.CheckOrientation(value);
            format.SetOrientation(value);
            OnChanged();
        }
    }

    internal DataLabelFormat Format => format;

    internal virtual void CopyFrom(ChartTextLabel source, CopyContext.Options options)
    {
        format.CopyFrom(source.format, options);
    }

    /// <summary>
    /// After detaching, the format reference is null, so any later member access on this label will
    /// throw.
    /// </summary>
    internal virtual void Detach(DetachContext context)
    {
        format.Detach(context);
        format = null;
    }

    internal void Remap(CopyContext.Fixup fixup)
    {
        format.Remap(fixup);
    }

    internal void RestoreDefaults()
    {
        format.RestoreDefaults();
    }

    internal void ResetFormat()
    {
        format.ResetFormat();
    }

    internal void BeginChange()
    {
        Owner.PrepareChange();
    }

    internal void ApplyStyle(TextStyle style)
    {
        format.ApplyStyle(style);
    }

    internal void ApplyStyle(TextStyle style, TextStyle baseStyle)
    {
        format.ApplyStyle(style, baseStyle);
    }

    internal void UpdateSeries()
    {
        format.UpdateSeries();
    }

    internal void ClearAutoText()
    {
        format.SetAutoText(false);
    }

    internal void ClearFormula()
    {
        Series.ClearFormula();
    }

    internal void ClearRichText()
    {
        format.ClearRichText();
    }

    internal TextFrame GetTextFrame()
    {
        return format.GetTextFrame();
    }

    /// <summary>
    /// Forces calculation first so that formula-linked text reflects current cell values; GetText
    /// alone may return a stale result.
    /// </summary>
    internal string GetCurrentText(bool formulaText)
    {
        Owner.EnsureCalculated();
        return GetText(formulaText);
    }

    /// <summary>
    /// Precedence is deleted, then formula link, then stored rich text; a deleted label reports its
    /// DefaultText rather than whatever text it still holds.
    /// </summary>
    internal string GetText(bool formulaText)
    {
        if (IsDeleted)
        {
            return DefaultText;
        }
        if (HasFormulaRef)
        {
            if (formulaText)
            {
                // UpdatedSeries refreshes the series before the formula or its resolved value is
                // read, so stale cached text is not returned.
                return UpdatedSeries.FormulaText();
            }
            return UpdatedSeries.ResolvedText();
        }
        return format.Text();
    }

    internal void SetText(string text)
    {
        BeginChange();
        SetTextCore(text);
        OnChanged();
    }

    /// <summary>
    /// Setting text always undeletes the label. Formula text and rich text are mutually exclusive:
    /// storing one clears the other, so GetText never sees both.
    /// </summary>
    internal void SetTextCore(string text)
    {
        IsDeleted = false;
        if (ChartChecks.IsFormula(text))
        {
            Series.SetFormula(text, false);
            ClearRichText();
            return;
        }
        GetTextFrame().Characters.Text = text;
        ClearFormula();
    }

    /// <summary>
    /// Registers this label as the format's options callback so the format can query visibility,
    /// priority and text styles.
    /// </summary>
    internal void Attach(DataLabelFormat format)
    {
        this.format = format;
        this.format.SetOptions(this);
    }

    internal void Notify(ChangeSource source, ChangeInfo info)
    {
        Owner.Notify(source, info);
    }

    internal void ReadTitle(StyleElementReader element)
    {
        TitleChildReader reader = new TitleChildReader();
        reader.Element = element;
        reader.Label = this;
        reader.Element.ReadChildren(new ElementHandler(reader.Read));
    }

    /// <summary>
    /// Child order follows the chart schema sequence for title: tx, layout, overlay, spPr, txPr.
    /// </summary>
    internal void WriteTitle(ChartXmlWriter writer)
    {
        writer.WriteStartElement("c", "title");
        WriteText(writer);
        Layout.WriteLayout(writer);
        Layout.WriteOverlay(writer);
        ShapeFormat.Write(writer, false);
        WriteTextProperties(writer, null);
        writer.WriteEndElement();
    }

    internal void ReadTrendlineLabel(StyleElementReader element)
    {
        TrendlineChildReader reader = new TrendlineChildReader();
        reader.Element = element;
        reader.Label = this;
        reader.Element.ReadChildren(new ElementHandler(reader.Read));
    }

    /// <summary>
    /// In trendlineLbl the schema puts layout before tx, unlike title, so the order here differs
    /// from WriteTitle.
    /// </summary>
    internal void WriteTrendlineLabel(ChartXmlWriter writer)
    {
        writer.WriteStartElement("c", "trendlineLbl");
        Layout.WriteLayout(writer);
        WriteText(writer);
        Series.WriteNumberFormat(writer, false, false);
        ShapeFormat.Write(writer, false);
        WriteTextProperties(writer, null);
        writer.WriteEndElement();
    }

    internal bool ReadText(StyleElementReader element)
    {
        SeriesTextReader reader = new SeriesTextReader();
        reader.Element = element;
        reader.Label = this;
        // Finding a tx element means the label exists, so the deleted flag is cleared before its
        // children are read.
        IsDeleted = false;
        reader.FoundRichText = false;
        reader.Element.ReadChildren(new ElementHandler(reader.Read));
        return reader.FoundRichText;
    }

    /// <summary>
    /// Returns whether a tx element was written; a deleted label writes nothing and yields false.
    /// </summary>
    internal bool WriteText(ChartXmlWriter writer)
    {
        if (!IsDeleted)
        {
            writer.WriteStartElement("c", "tx");
            if (HasFormulaRef)
            {
                Series.WriteFormula(writer);
            }
            else
            {
                format.WriteTextBody(writer, "rich", true, false);
            }
            writer.WriteEndElement();
            return true;
        }
        return false;
    }

    internal void ReadTextBody(StyleElementReader element)
    {
        format.ReadTextBody(element);
    }

    internal void WriteTextProperties(ChartXmlWriter writer, DataLabelFormat overrideFormat)
    {
        DataLabelFormat source = format;
        bool hasOverride = overrideFormat != null;
        if (hasOverride)
        {
            // The label's own text properties are written only when it has some that differ from
            // the override; otherwise the override body stands in for them.
            if (!format.HasTextProperties() || format.SameTextProperties(overrideFormat))
            {
                source = overrideFormat;
            }
        }
        // Rich text already carries its own run properties inside tx, so txPr is emitted only for
        // an override, a deleted label or formula-linked text, where no rich body is written.
        if (hasOverride || IsDeleted || HasFormulaRef)
        {
            source.WriteTextBody(writer, "txPr", hasOverride, false);
        }
    }

    internal void ReadDataLabel(StyleElementReader element, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.ReadState state)
    {
        format.Read(element, state);
    }

    internal void WriteDataLabelOptions(ChartXmlWriter writer, DataLabelFormat overrideFormat, bool linkedNumberFormat)
    {
        Series.WriteNumberFormat(writer, linkedNumberFormat, false);
        ShapeFormat.Write(writer, false);
        WriteTextProperties(writer, overrideFormat);
        string position = format.LabelPosition();
        if (position != null)
        {
            writer.WriteValue("c", "dLblPos", position);
        }
        writer.WriteBool("c", "showLegendKey", format.ShowLegendKey());
        writer.WriteBool("c", "showVal", format.ShowValue());
        writer.WriteBool("c", "showCatName", format.ShowCategoryName());
        // Series name is always written as false for these labels regardless of the format's
        // state.
        writer.WriteBool("c", "showSerName", false);
        writer.WriteBool("c", "showPercent", format.ShowPercent());
        writer.WriteBool("c", "showBubbleSize", format.ShowBubbleSize());
    }

    /// <summary>
    /// Debug-only probe that evaluates each state property so inconsistencies surface as exceptions
    /// during development.
    /// </summary>
    [Conditional("DEBUG")]
    internal void CheckState()
    {
        _ = IsDeleted;
        _ = HasCustomText;
        _ = HasFormulaRef;
    }

    /// <summary>
    /// These labels are never linked; assignments are ignored.
    /// </summary>
    bool DataLabelFormat.IDataLabelOptions.IsLinked
    {
        get => false;
        set { }
    }

    int DataLabelFormat.IDataLabelOptions.Priority => Priority;

    TextStyle DataLabelFormat.IDataLabelOptions.GetTextStyle(bool create)
    {
        return CreateTextStyle(create);
    }

    /// <summary>
    /// Only visible labels that are deleted or formula-linked supply display text; null leaves the
    /// format to use its own text.
    /// </summary>
    string DataLabelFormat.IDataLabelOptions.GetDisplayText()
    {
        if (IsVisible)
        {
            if (IsDeleted || HasFormulaRef)
            {
                return GetText(false);
            }
        }
        return null;
    }

    bool DataLabelFormat.IDataLabelOptions.IsOptionSet(bool value)
    {
        return CheckOption(value);
    }

    bool DataLabelFormat.IDataLabelOptions.IsVisible => IsVisible;

    bool DataLabelFormat.IDataLabelOptions.IsDataLabel => false;

    void DataLabelFormat.IDataLabelOptions.NotifyChanged()
    {
        OnChanged();
    }

    void DataLabelFormat.IDataLabelOptions.ApplyTextStyle(TextStyle style)
    {
        OnTextStyleChanged(style);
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
                    Label.Layout.Read(Element);
                    return;
                case "overlay":
                    // The XML flag means the title overlays the plot area, which is the inverse of
                    // being included in layout.
                    Label.Layout.SetIncludeInLayout(!Element.ReadBoolValue());
                    return;
                case "spPr":
                    Label.ShapeFormat.Read(Element);
                    return;
                case "txPr":
                    Label.ReadTextBody(Element);
                    return;
                case "extLst":
                    Element.Skip();
                    return;
                default:
                    ((XmlElementReader)Element).SkipUnknown();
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
                    Label.Layout.Read(Element);
                    return;
                case "tx":
                    Label.ReadText(Element);
                    return;
                case "numFmt":
                    Label.Series.ReadNumberFormat(Element);
                    return;
                case "spPr":
                    Label.ShapeFormat.Read(Element);
                    return;
                case "txPr":
                    Label.ReadTextBody(Element);
                    return;
                case "extLst":
                    Element.Skip();
                    return;
                default:
                    ((XmlElementReader)Element).SkipUnknown();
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
                    Label.Series.ReadStringReference(Element);
                    return;
                case "rich":
                    Label.ReadTextBody(Element);
                    FoundRichText = true;
                    return;
                default:
                    ((XmlElementReader)Element).SkipUnknown();
                    return;
            }
        }
    }
}
