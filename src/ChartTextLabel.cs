using System.Diagnostics;

internal abstract class 龍 : DataLabelFormat.IDataLabelOptions
{
    private DataLabelFormat format;

    internal abstract FontRecord GetDefaultFont(bool create);

    internal abstract string GetDefaultText();

    internal abstract bool ResolveAutoScale(bool value);

    internal abstract bool HasDefaultText();

    internal abstract void OnFontChanged();

    internal abstract void ApplyFontDefaults(FontRecord style);

    internal 龍(DataLabelFormat format)
    {
        Attach(format);
    }

    internal ChartFormat 쵸() => format.Format.쓼();

    internal ChartImpl 쳃() => format.Model;

    internal ChartSeries Series => format.Series;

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
    /// A label counts as customised when hidden, given its own text, or linked to a formula.
    /// </summary>
    internal bool IsCustomized => IsDeleted || HasCustomText || HasFormulaRef;

    internal ElementLayout 윛() => format.Layout;

    internal int 왦() => format.Rotation;

    /// <summary>
    /// Validation runs after the writable check, so an invalid value has already passed the owner's
    /// change preparation before it throws.
    /// </summary>
    internal void 뽔(int value)
    {
        BeginChange();
        ChartHelper.CheckOrientation(value);
        format.Rotation = value;
        OnFontChanged();
    }

    internal DataLabelFormat 얱() => format;

    internal virtual void 뽔(龍 source, 壔.䶄 context)
    {
        format.CopyFrom(source.format, context);
    }

    /// <summary>
    /// After detaching, the format reference is null, so any later member access on this label will
    /// throw.
    /// </summary>
    internal virtual void Destroy(Worksheet context)
    {
        format.Dispose(context);
        format = null;
    }

    internal void 뽔(壔.䳏 fixup)
    {
        format.UpdateReferences(fixup);
    }

    internal void 쓼()
    {
        format.ActivateSeries();
    }

    internal void 쑇()
    {
        format.DeactivateSeries();
    }

    internal void 숨()
    {
        format.ResetText();
    }

    internal void BeginChange()
    {
        쳃().CheckWritable();
    }

    internal void 뽔(FontRecord style)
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

    internal SpreadsheetGear.Shapes.ITextFrame 쀉()
    {
        return format.CreateDataLabels();
    }

    /// <summary>
    /// Forces calculation first so that formula-linked text reflects current cell values; GetText
    /// alone may return a stale result.
    /// </summary>
    internal string GetCurrentText(bool formulaText)
    {
        쳃().CheckReadable();
        return 쀉(formulaText);
    }

    /// <summary>
    /// Precedence is deleted, then formula link, then stored rich text; a deleted label reports its
    /// DefaultText rather than whatever text it still holds.
    /// </summary>
    internal string 쀉(bool formulaText)
    {
        if (IsDeleted)
        {
            return GetDefaultText();
        }
        if (HasFormulaRef)
        {
            if (formulaText)
            {
                // UpdatedSeries refreshes the series before the formula or its resolved value is
                // read, so stale cached text is not returned.
                return UpdatedSeries.GetFormulaText();
            }
            return UpdatedSeries.GetDisplayText();
        }
        return format.Text;
    }

    internal void 쀉(string text)
    {
        BeginChange();
        SetTextCore(text);
        OnFontChanged();
    }

    /// <summary>
    /// Setting text always undeletes the label. Formula text and rich text are mutually exclusive:
    /// storing one clears the other, so GetText never sees both.
    /// </summary>
    internal void SetTextCore(string text)
    {
        IsDeleted = false;
        if (ChartHelper.IsFormula(text))
        {
            Series.SetFormulaText(text, false);
            ClearRichText();
            return;
        }
        쀉().Characters.Text = text;
        ClearFormula();
    }

    /// <summary>
    /// Registers this label as the format's options callback so the format can query visibility,
    /// priority and text styles.
    /// </summary>
    internal void Attach(DataLabelFormat format)
    {
        this.format = format;
        this.format.Options = this;
    }

    internal void 뽔(ChartChangeKind change, 着 flags)
    {
        쳃().NotifyChanged(change, flags);
    }

    internal void 셳(StyleElementReader element)
    {
        TitleChildReader reader = new TitleChildReader();
        reader.Element = element;
        reader.Label = this;
        reader.Element.ReadChildren(new SimpleCallback(reader.Read));
    }

    /// <summary>
    /// Child order follows the chart schema sequence for title: tx, layout, overlay, spPr, txPr.
    /// </summary>
    internal void 삾(XmlPartWriter writer)
    {
        writer.WriteStartElement("c", "title");
        WriteText(writer);
        윛().WriteLayoutXML(writer);
        윛().SaveOverlayXML(writer);
        쵸().WriteShapeProperties(writer, false);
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

    /// <summary>
    /// In trendlineLbl the schema puts layout before tx, unlike title, so the order here differs
    /// from WriteTitle.
    /// </summary>
    internal void WriteTrendlineLabel(XmlPartWriter writer)
    {
        writer.WriteStartElement("c", "trendlineLbl");
        윛().WriteLayoutXML(writer);
        WriteText(writer);
        Series.WriteNumberFormat(writer, false, false);
        쵸().WriteShapeProperties(writer, false);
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
        reader.Element.ReadChildren(new SimpleCallback(reader.Read));
        return reader.FoundRichText;
    }

    /// <summary>
    /// Returns whether a tx element was written; a deleted label writes nothing and yields false.
    /// </summary>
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
        if (hasOverride)
        {
            // The label's own text properties are written only when it has some that differ from
            // the override; otherwise the override body stands in for them.
            if (!format.HasTextProperties || format.IsTextBodyEqual(overrideFormat))
            {
                source = overrideFormat;
            }
        }
        // Rich text already carries its own run properties inside tx, so txPr is emitted only for
        // an override, a deleted label or formula-linked text, where no rich body is written.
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
        쵸().WriteShapeProperties(writer, false);
        WriteTextProperties(writer, overrideFormat);
        string position = format.GetPositionValue();
        if (position != null)
        {
            writer.WriteValElement("c", "dLblPos", position);
        }
        writer.WriteBoolElement("c", "showLegendKey", format.ShowLegendKey);
        writer.WriteBoolElement("c", "showVal", format.ShowValue);
        writer.WriteBoolElement("c", "showCatName", format.ShowCategoryName);
        // Series name is always written as false for these labels regardless of the format's
        // state.
        writer.WriteExplicitBoolElement("c", "showSerName", false);
        writer.WriteBoolElement("c", "showPercent", format.ShowPercentage);
        writer.WriteBoolElement("c", "showBubbleSize", format.ShowBubbleSize);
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
    bool DataLabelFormat.IDataLabelOptions.VerticalText
    {
        get => false;
        set { }
    }

    int DataLabelFormat.IDataLabelOptions.DefaultRotation => 曽();

    FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool create)
    {
        return GetDefaultFont(create);
    }

    /// <summary>
    /// Only visible labels that are deleted or formula-linked supply display text; null leaves the
    /// format to use its own text.
    /// </summary>
    string DataLabelFormat.IDataLabelOptions.GetAutoText()
    {
        if (HasDefaultText())
        {
            if (IsDeleted || HasFormulaRef)
            {
                return 쀉(false);
            }
        }
        return null;
    }

    bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool value)
    {
        return ResolveAutoScale(value);
    }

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
        public 龍 Label;

        internal void Read()
        {
            switch (Element.LocalName())
            {
                case "tx":
                    Label.ReadText(Element);
                    return;
                case "layout":
                    Label.윛().ReadLayoutXML(Element);
                    return;
                case "overlay":
                    // The XML flag means the title overlays the plot area, which is the inverse of
                    // being included in layout.
                    Label.윛().OverlayFlag = !Element.ReadBool();
                    return;
                case "spPr":
                    Label.쵸().ReadShapeProperties(Element);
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

    private sealed class TrendlineChildReader
    {
        public StyleElementReader Element;
        public 龍 Label;

        internal void Read()
        {
            switch (Element.LocalName())
            {
                case "layout":
                    Label.윛().ReadLayoutXML(Element);
                    return;
                case "tx":
                    Label.ReadText(Element);
                    return;
                case "numFmt":
                    Label.Series.ReadNumberFormat(Element);
                    return;
                case "spPr":
                    Label.쵸().ReadShapeProperties(Element);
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
        public 龍 Label;
        public bool FoundRichText;

        internal void Read()
        {
            switch (Element.LocalName())
            {
                case "strRef":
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
