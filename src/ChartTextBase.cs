/*
 * Abstract base for a chart text element, such as a title, trendline label or data label, that
 * wraps one text data object and forwards most reads and writes to it. Derived classes supply the
 * anchor, the automatic text, visibility, state queries and change notification. Edits are
 * bracketed: BeginChange notifies the owner first, the data is changed, then OnChanged runs. The
 * read methods dispatch child XML elements by local name into the data, its link, layout and shape
 * properties, and the write methods emit those parts in a fixed element order. The class also
 * implements the data's nested callback interface, so the data can ask this element for text,
 * visibility and anchors.
 */
using System.Runtime.CompilerServices;

internal abstract class ChartTextBase : sg_틯.acy
{
    /// <summary>
    /// Set by Attach and nulled by Detach; most members dereference it, so they fail after Detach.
    /// </summary>
    private sg_틯 textData;
    internal abstract sg_쓸 GetAnchor(bool create);
    [SpecialName]
    internal abstract string GetAutoText();

    internal abstract bool QueryState(bool value);

    [SpecialName]
    internal abstract bool IsTextVisible();

    internal abstract void OnChanged();
    internal abstract void SetAnchor(sg_쓸 anchor);

    /// <summary>
    /// Attaching here means the data holds this instance before a derived class's constructor body
    /// has run.
    /// </summary>
    internal ChartTextBase(sg_틯 data)
    {
        Attach(data);
    }

    [SpecialName]
    internal sg_쿁 GetShapeProperties()
    {
        return GetFormat().뺑();
    }

    [SpecialName]
    internal sg_쾶 GetOwner()
    {
        return textData.뾃();
    }

    [SpecialName]
    internal sg_트 GetTextLink()
    {
        return textData.뽢();
    }

    [SpecialName]
    internal sg_트 GetUpdatedTextLink()
    {
        RefreshLink();
        return GetTextLink();
    }

    [SpecialName]
    internal virtual int GetLabelKind()
    {
        return 0;
    }

    [SpecialName]
    internal sg_튁 GetFormat()
    {
        return textData.뽁();
    }

    [SpecialName]
    internal bool IsAutoText()
    {
        return textData.뾤();
    }

    [SpecialName]
    internal void SetAutoText(bool value)
    {
        textData.뺜(value);
    }

    [SpecialName]
    internal bool HasRichText()
    {
        return textData.뼫();
    }

    [SpecialName]
    internal bool IsLinked()
    {
        return GetTextLink().뿐();
    }

    /// <summary>
    /// True if any of the three text sources is present: automatic text, rich text or a link.
    /// </summary>
    [SpecialName]
    internal bool HasText()
    {
        return IsAutoText() || HasRichText() || IsLinked();
    }

    [SpecialName]
    internal sg_튗 GetLayout()
    {
        return textData.뼕();
    }

    [SpecialName]
    internal int GetOrientation()
    {
        return textData.뻿();
    }

    [SpecialName]
    internal void SetOrientation(int orientation)
    {
        // Same bracket as SetText: the owner is notified before the value is stored, and OnChanged
        // runs after it.
        BeginChange();
        sg_퉕.빏(orientation);
        textData.븹(orientation);
        OnChanged();
    }

    [SpecialName]
    internal sg_틯 GetTextData()
    {
        return textData;
    }

    internal virtual void CopyFrom(ChartTextBase source, sg_썋.쌔 options)
    {
        textData.븹(source.textData, options);
    }

    /// <summary>
    /// Passes the context to the data before dropping the reference; later calls that touch the
    /// data throw.
    /// </summary>
    internal virtual void Detach(sg_썀 context)
    {
        textData.븹(context);
        textData = null;
    }

    internal void ApplyOptions(sg_썋.쌉 options)
    {
        textData.븹(options);
    }

    internal void Refresh()
    {
        textData.뺧();
    }

    internal void Reset()
    {
        textData.뺜();
    }

    internal void BeginChange()
    {
        GetOwner().뻓();
    }

    internal void UpdateAnchor(sg_쓸 anchor)
    {
        textData.븹(anchor);
    }

    internal void MoveAnchor(sg_쓸 oldAnchor, sg_쓸 newAnchor)
    {
        textData.븹(oldAnchor, newAnchor);
    }

    internal void RefreshLink()
    {
        textData.뺑();
    }

    internal void ClearState()
    {
        textData.븹(false);
    }

    internal void ClearLink()
    {
        GetTextLink().뺧();
    }

    internal void ClearCharacters()
    {
        textData.뺆();
    }

    internal sg_풆 GetTextFrame()
    {
        return textData.빻();
    }

    internal string ReadText(bool asFormula)
    {
        // Notifies the owner before reading, unlike GetText, which reads directly.
        GetOwner().뻞();
        return GetText(asFormula);
    }

    /// <summary>
    /// Sources are checked in priority order: automatic text wins over a link, and a link wins over
    /// stored text. For example, with automatic text on and a link present, the result is
    /// GetAutoText whatever asFormula is. For a link, asFormula chooses between its two string
    /// forms.
    /// </summary>
    internal string GetText(bool asFormula)
    {
        if (IsAutoText())
            return GetAutoText();
        if (IsLinked())
        {
            if (asFormula)
                return GetUpdatedTextLink().뻈();
            return GetUpdatedTextLink().뺲();
        }
        return textData.뽸();
    }

    internal void SetText(string text)
    {
        BeginChange();
        SetTextCore(text);
        OnChanged();
    }

    /// <summary>
    /// Turns automatic text off, then keeps exactly one source. Text that sg_퉕.빚 accepts goes to
    /// the link and stored characters are cleared; any other text becomes the frame's characters
    /// and the link is cleared. This method sends no notifications, so callers that need them use
    /// SetText.
    /// </summary>
    internal void SetTextCore(string text)
    {
        SetAutoText(false);
        if (sg_퉕.빚(text))
        {
            GetTextLink().비(text, false);
            ClearCharacters();
        }
        else
        {
            GetTextFrame().Characters.Text = text;
            ClearLink();
        }
    }

    internal void Attach(sg_틯 data)
    {
        textData = data;
        // Registers this instance as the data's callback object, so the data can call the explicit
        // interface members below.
        textData.븹((sg_틯.acy) this);
    }

    internal void Register(sg_왍 target, sg_큛 context)
    {
        GetOwner().븹(target, context);
    }

    internal void ReadTitle(sg_셆 reader)
    {
        // Children may arrive in any order. extLst is skipped whole, and unknown names go through
        // SkipIgnorable. overlay stores the negation of the value read.
        reader.비(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "tx":
                    ReadTextElement(reader);
                    break;
                case "spPr":
                    GetShapeProperties().븹(reader);
                    break;
                case "txPr":
                    ReadTextBody(reader);
                    break;
                case "layout":
                    GetLayout().빚(reader);
                    break;
                case "overlay":
                    GetLayout().빚(reader.뺽() == false);
                    break;
                case "extLst":
                    ((XmlPartReader) reader).SkipElement();
                    break;
                default:
                    ((XmlPartReader) reader).SkipIgnorable();
                    break;
            }
        }));
    }

    internal void WriteTitle(XmlPartWriter writer)
    {
        // Output order is fixed: tx, the two layout writes, spPr, then txPr. With null shared
        // data, txPr appears only for automatic or linked text.
        writer.WriteStartElement("c", "title");
        WriteTextElement(writer);
        GetLayout().빏(writer);
        GetLayout().비(writer);
        GetShapeProperties().븹(writer, false);
        WriteTextProperties(writer, (sg_틯)null);
        writer.WriteEndElement();
    }

    internal void ReadTrendlineLabel(sg_셆 reader)
    {
        // Same dispatch as ReadTitle, except numFmt is read into the link and there is no overlay
        // case.
        reader.비(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "tx":
                    ReadTextElement(reader);
                    break;
                case "spPr":
                    GetShapeProperties().븹(reader);
                    break;
                case "txPr":
                    ReadTextBody(reader);
                    break;
                case "layout":
                    GetLayout().빚(reader);
                    break;
                case "numFmt":
                    GetTextLink().뺜(reader);
                    break;
                case "extLst":
                    ((XmlPartReader) reader).SkipElement();
                    break;
                default:
                    ((XmlPartReader) reader).SkipIgnorable();
                    break;
            }
        }));
    }

    internal void WriteTrendlineLabel(XmlPartWriter writer)
    {
        writer.WriteStartElement("c", "trendlineLbl");
        // Layout is written before tx here, unlike WriteTitle.
        GetLayout().빏(writer);
        WriteTextElement(writer);
        GetTextLink().븹(writer, false, false);
        GetShapeProperties().븹(writer, false);
        WriteTextProperties(writer, (sg_틯)null);
        writer.WriteEndElement();
    }

    internal bool ReadTextElement(sg_셆 reader)
    {
        // A tx element means explicit text, so automatic text is switched off first. The method
        // returns true only if a rich child was read; a strRef alone returns false.
        SetAutoText(false);
        bool hasRichText = false;
        reader.비(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
                case "strRef":
                    GetTextLink().빰(reader);
                    break;
                case "rich":
                    ReadTextBody(reader);
                    hasRichText = true;
                    break;
                default:
                    ((XmlPartReader) reader).SkipIgnorable();
                    break;
            }
        }));
        return hasRichText;
    }

    internal bool WriteTextElement(XmlPartWriter writer)
    {
        // Automatic text writes nothing and returns false. Otherwise a link is written in
        // preference to the rich body.
        if (!IsAutoText())
        {
            writer.WriteStartElement("c", "tx");
            if (IsLinked())
                GetTextLink().비(writer);
            else
                textData.븹(writer, "rich", true, false);
            writer.WriteEndElement();
            return true;
        }
        return false;
    }

    internal void ReadTextBody(sg_셆 reader)
    {
        textData.븹(reader);
    }

    internal void WriteTextProperties(XmlPartWriter writer, sg_틯 sharedData)
    {
        // With shared data, the shared data is written unless textData.뼶() is true and
        // textData.비(sharedData) is false, in which case own data is used. With null shared data
        // and text that is neither automatic nor linked, nothing is written.
        sg_틯 source = textData;
        bool hasShared = sharedData != null;
        if (hasShared && (!textData.뼶() || textData.비(sharedData)))
            source = sharedData;
        if (hasShared || IsAutoText() || IsLinked())
            source.븹(writer, "txPr", hasShared, false);
    }

    internal void ReadTextBody(sg_셆 reader, sg_샹.bs.bt.bu.비 style)
    {
        textData.븹(reader, style);
    }

    internal void WriteDataLabelProperties(XmlPartWriter writer, sg_틯 sharedData, bool writeNumberFormat)
    {
        GetTextLink().븹(writer, writeNumberFormat, false);
        GetShapeProperties().븹(writer, false);
        WriteTextProperties(writer, sharedData);
        // dLblPos is written only when a position is set. showSerName is always written as false,
        // whatever the data holds.
        string position = textData.빏();
        if (position != null)
            writer.WriteValElement("c", "dLblPos", position);
        writer.비("c", "showLegendKey", textData.뻩());
        writer.비("c", "showVal", textData.뻈());
        writer.비("c", "showCatName", textData.뻞());
        writer.WriteExplicitBoolElement("c", "showSerName", false);
        writer.비("c", "showPercent", textData.뻓());
        writer.비("c", "showBubbleSize", textData.뻴());
    }

    /// <summary>
    /// Always reports false, and the matching setter ignores its value.
    /// </summary>
    [SpecialName]
    bool sg_틯.acy.뽗()
    {
        return false;
    }

    [SpecialName]
    void sg_틯.acy.뽗(bool value)
    {
    }

    [SpecialName]
    int sg_틯.acy.뽢()
    {
        return GetLabelKind();
    }

    sg_쓸 sg_틯.acy.뽢(bool create)
    {
        return GetAnchor(create);
    }

    /// <summary>
    /// Yields text only when it is visible and comes from automatic text or a link. Hidden or plain
    /// stored text yields null.
    /// </summary>
    string sg_틯.acy.뽭()
    {
        if (IsTextVisible() && (IsAutoText() || IsLinked()))
            return GetText(false);
        return (string) null;
    }

    bool sg_틯.acy.뽭(bool value)
    {
        return QueryState(value);
    }

    [SpecialName]
    bool sg_틯.acy.뽸()
    {
        return IsTextVisible();
    }

    [SpecialName]
    bool sg_틯.acy.뾃()
    {
        return false;
    }

    void sg_틯.acy.뾎()
    {
        // Lets the data trigger this element's change handling.
        OnChanged();
    }

    void sg_틯.acy.뽗(sg_쓸 anchor)
    {
        SetAnchor(anchor);
    }
}
