/*
 * Holds the text of a drawing shape or chart label as one character buffer plus a sorted array of
 * runs, where each run is a start position paired with an interned font. It also holds packed
 * alignment and lock flags and an orientation, and it reads and writes all of these in both XML
 * (DrawingML) and binary record form. Reading paragraphs shares a TextReadState taken from the
 * reader, so the paragraph, run and end-paragraph handlers must run in document order within one
 * ReadTextBody call. Each run's font carries a reference count that the body adds to and releases
 * as runs are created, replaced or dropped. The host supplies the sheet, default fonts, shape
 * properties and rotation, and it is told about content changes.
 */
using System;

/// <summary>
/// Text content of a drawing shape: paragraphs, character runs, alignment and orientation.
/// </summary>
internal class TextBody : Cell
{
	/// <summary>
	/// Packed alignment and lock bits; HorizontalMask and VerticalMask pick out the two alignment
	/// fields.
	/// </summary>
	private TextFlags flags;
	// The OfficeArt ClientTextbox record of the shape (BIFF drawing), kept as read.
	private DrawingRecords.RawRecord objectData;
	/// <summary>
	/// Used for orientation only when the host has no shape properties; otherwise the TextFlow
	/// property holds it.
	/// </summary>
	private OrientationKind orientation;
	/// <summary>
	/// Runs sorted by start position into text; run i covers text up to the next run's position,
	/// and the last run covers text to the end. Null means no formatting.
	/// </summary>
	private EscapedNameBuffer.NameEntry[] runs;
	/// <summary>
	/// Paragraphs are separated by "\n" (or "\r\n" when written), so one buffer holds the whole
	/// body.
	/// </summary>
	private EscapedNameBuffer text;
	private ITextBodyHost host;

	#region Public methods

	public override string ToString()
	{
		return text.ToString();
	}

	#endregion

	#region Internal constructors

	/// <summary>
	/// Constructor used when deserializing.
	/// </summary>
	/// <param name="host">The owning host.</param>
	internal TextBody(ITextBodyHost host)
	{
		// Runs and the raw record stay null until reading fills them.
		text = EscapedNameBuffer.EmptyValue;
		this.host = host;
	}

	/// <summary>
	/// Internal constructor used when deserializing.
	/// </summary>
	/// <param name="host">Owning host.</param>
	/// <param name="text">Text to initialize.</param>
	/// <param name="flags">Alignment and wrap flags to initialize.</param>
	internal TextBody(ITextBodyHost host, string text, TextFlags flags)
	{
		this.flags = flags;
		this.host = host;
		this.text = EscapedNameBuffer.EmptyValue;
		// Starts with an empty textbox record, so TextBodySerializer.Write has something to emit
		// before the text-object record.
		objectData = new DrawingRecords.RawRecord(0, DrawingRecords.RecordType.ClientTextbox, Utilities.EmptyBytes, 0);
		// Empty or null text leaves runs null, so a body built without text writes no run data.
		if (text != null && text.Length != 0)
		{
			SetText(text);
			// Gives non-empty text one run at position 0 in the host's default font.
			EnsureRuns(false);
		}
	}

	/// <summary>
	/// Internal constructor used when deserializing.
	/// </summary>
	/// <param name="host">Owning host.</param>
	/// <param name="text">Text to initialize.</param>
	internal TextBody(ITextBodyHost host, string text) : this(host, text, TextFlags.LockText | TextFlags.AnchorMiddle | TextFlags.AlignCenter)
	{
	}

	#endregion

	#region Internal properties

	internal FontRecord FirstRunFont
	{
		// Requires HasRuns; with null or empty runs this throws, so callers check HasRuns first.
		get { return runs[0].GetFont(); }
	}

	internal bool HasRuns
	{
		get { return runs != null && runs.Length != 0; }
	}

	internal bool HasMultipleRuns
	{
		get { return runs != null && runs.Length > 1; }
	}

	internal bool HasText
	{
		get { return !text.IsEmpty(); }
	}

	/// <summary>
	/// The horizontal alignment of the text.
	/// </summary>
	internal SpreadsheetGear.HAlign HorizontalAlignment
	{
		get
		{
			// Masking with 14 keeps bits 1 to 3. Both AlignLeft (2) and an unset field (0) fall to
			// the default and read as Left.
			switch (flags & TextFlags.HorizontalMask)
			{
			case TextFlags.AlignCenter:
				return SpreadsheetGear.HAlign.Center;
			case TextFlags.AlignRight:
				return SpreadsheetGear.HAlign.Right;
			case TextFlags.AlignJustify:
				return SpreadsheetGear.HAlign.Justify;
			case TextFlags.AlignDistributed:
				return SpreadsheetGear.HAlign.Distributed;
			default:
				return SpreadsheetGear.HAlign.Left;
			}
		}
		set
		{
			TextFlags alignment;
			switch (value)
			{
			case SpreadsheetGear.HAlign.Center:
				alignment = TextFlags.AlignCenter;
				break;
			case SpreadsheetGear.HAlign.Right:
				alignment = TextFlags.AlignRight;
				break;
			case SpreadsheetGear.HAlign.Justify:
				alignment = TextFlags.AlignJustify;
				break;
			case SpreadsheetGear.HAlign.Left:
				alignment = TextFlags.AlignLeft;
				break;
			case SpreadsheetGear.HAlign.Distributed:
				alignment = TextFlags.AlignDistributed;
				break;
			default:
				throw new ArgumentOutOfRangeException("Unsupported horizontal alignment.");
			}
			// Clears only the horizontal bits before OR-ing in the new value, so vertical and lock
			// bits survive. For example, 0x224 (lock, middle, centre) set to Right becomes 0x226.
			flags = flags & ~TextFlags.HorizontalMask | alignment;
		}
	}

	/// <summary>
	/// Whether the text is locked against editing (bit 9 of the text object flags).
	/// </summary>
	internal bool LockText
	{
		get { return (flags & TextFlags.LockText) != 0; }
		set
		{
			if (value)
			{
				flags |= TextFlags.LockText;
				return;
			}
			flags &= ~TextFlags.LockText;
		}
	}

	/// <summary>
	/// The vertical alignment of the text.
	/// </summary>
	internal SpreadsheetGear.VAlign VerticalAlignment
	{
		get
		{
			// Both AnchorTop (16) and an unset field (0) fall to the default and read as Top.
			switch (flags & TextFlags.VerticalMask)
			{
			case TextFlags.AnchorMiddle:
				return SpreadsheetGear.VAlign.Center;
			case TextFlags.AnchorBottom:
				return SpreadsheetGear.VAlign.Bottom;
			case TextFlags.AnchorJustify:
				return SpreadsheetGear.VAlign.Justify;
			case TextFlags.AnchorDistributed:
				return SpreadsheetGear.VAlign.Distributed;
			default:
				return SpreadsheetGear.VAlign.Top;
			}
		}
		set
		{
			// Clears only the vertical bits and keeps the horizontal and lock bits.
			TextFlags anchor = flags & ~TextFlags.VerticalMask;
			switch (value)
			{
			case SpreadsheetGear.VAlign.Center:
			case SpreadsheetGear.VAlign.Justify:
			case SpreadsheetGear.VAlign.Distributed:
				// Justify and Distributed are stored as AnchorMiddle, so setting either one reads
				// back as Center.
				anchor |= TextFlags.AnchorMiddle;
				break;
			case SpreadsheetGear.VAlign.Bottom:
				anchor |= TextFlags.AnchorBottom;
				break;
			case SpreadsheetGear.VAlign.Top:
				anchor |= TextFlags.AnchorTop;
				break;
			default:
				throw new ArgumentOutOfRangeException("Unsupported vertical alignment.");
			}
			flags = anchor;
		}
	}

	/// <summary>
	/// The orientation of the text.
	/// </summary>
	internal SpreadsheetGear.Shapes.TextOrientation Orientation
	{
		get
		{
			// When shape properties exist, the TextFlow value is returned as is and the local
			// orientation field is ignored.
			ShapeProperty.ShapePropertyList properties = host.GetShapeProperties();
			if (properties != null)
			{
				return (SpreadsheetGear.Shapes.TextOrientation)properties[ShapeProperty.PropertyId.TextFlow].UIntValue;
			}
			switch (orientation)
			{
			case OrientationKind.Downward:
				return SpreadsheetGear.Shapes.TextOrientation.Downward;
			case OrientationKind.Horizontal:
				return SpreadsheetGear.Shapes.TextOrientation.Horizontal;
			case OrientationKind.Upward:
				return SpreadsheetGear.Shapes.TextOrientation.Upward;
			default:
				return SpreadsheetGear.Shapes.TextOrientation.Vertical;
			}
		}
		set
		{
			// Six orientations fold into four kinds. For example, VerticalFarEast is stored as
			// Stacked, which the getter returns as Vertical unless TextFlow is present.
			switch (value)
			{
			case SpreadsheetGear.Shapes.TextOrientation.Horizontal:
			case SpreadsheetGear.Shapes.TextOrientation.HorizontalRotatedFarEast:
				orientation = OrientationKind.Horizontal;
				break;
			case SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast:
			case SpreadsheetGear.Shapes.TextOrientation.Vertical:
				orientation = OrientationKind.Stacked;
				break;
			case SpreadsheetGear.Shapes.TextOrientation.Downward:
				orientation = OrientationKind.Downward;
				break;
			case SpreadsheetGear.Shapes.TextOrientation.Upward:
				orientation = OrientationKind.Upward;
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			ShapeProperty.ShapePropertyList properties = host.GetShapeProperties();
			if (properties != null)
			{
				// Stores the exact enum value so the getter can return the full orientation when
				// shape properties exist.
				properties.SetUInt(ShapeProperty.PropertyId.TextFlow, (uint)(int)value);
			}
		}
	}

	internal Worksheet Sheet
	{
		get { return host.GetSheet(); }
	}

	internal bool IsChartText
	{
		get { return Host.IsChartText; }
	}

	internal ITextBodyHost Host
	{
		get { return host; }
	}

	#endregion

	#region Fonts and runs

	/// <summary>
	/// Adds one reference to each run's font. It is used when another owner starts sharing the same
	/// runs.
	/// </summary>
	internal void AddFontReferences()
	{
		if (runs != null)
		{
			for (int i = 0; i < runs.Length; i++)
			{
				runs[i].GetFont().AddReference();
			}
		}
	}

	/// <summary>
	/// Rebuilds each run's font as a copy of itself with first and then second merged in.
	/// Differential and explicit flags are cleared, and the result is interned. The new font gains
	/// a reference before the old one is released, so the count on a shared interned font never
	/// drops to zero partway through.
	/// </summary>
	internal void ApplyFonts(FontRecord first, FontRecord second)
	{
		if (runs != null)
		{
			for (int i = 0; i < runs.Length; i++)
			{
				FontRecord current = runs[i].GetFont();
				// The font table is fetched on each pass and comes from the host's sheet, so the
				// host must still be attached.
				FontRecord.FontTable fonts = Sheet.GetWorkbook().GetFonts();
				FontRecord merged = fonts.CreateCopy(current);
				if (first != null)
				{
					merged.MergeFrom(first);
				}
				if (second != null)
				{
					merged.MergeFrom(second);
				}
				merged.ClearDifferential();
				merged.ClearExplicitFlags();
				merged = fonts.Intern(merged);
				merged.AddReference();
				current.Release();
				runs[i].SetFont(merged);
			}
		}
	}

	/// <summary>
	/// Releases the font of every run that is dropped. With keepFirst, the first run's font keeps
	/// its reference and becomes a single run at position 0, so later text starts in that font.
	/// </summary>
	internal void ReleaseRuns(bool keepFirst)
	{
		if (runs != null)
		{
			for (int i = keepFirst ? 1 : 0; i < runs.Length; i++)
			{
				runs[i].GetFont().Release();
			}
			// An empty but non-null array has no first run, so it falls through to null.
			if (keepFirst && HasRuns)
			{
				FontRecord font = FirstRunFont;
				runs = new EscapedNameBuffer.NameEntry[1];
				runs[0] = new EscapedNameBuffer.NameEntry(0, font);
				return;
			}
			runs = null;
		}
	}

	/// <summary>
	/// The first run is kept so text set later keeps the last font in use.
	/// </summary>
	internal void ClearText()
	{
		text = EscapedNameBuffer.EmptyValue;
		ReleaseRuns(true);
	}

	/// <summary>
	/// Takes ownership of a reference that the caller must already hold (ReadFontWithColor adds it
	/// when addRef is true); no reference is added here.
	/// </summary>
	internal void SetFont(FontRecord font)
	{
		ReleaseRuns(false);
		runs = new EscapedNameBuffer.NameEntry[1];
		runs[0] = new EscapedNameBuffer.NameEntry(0, font);
	}

	#endregion

	#region Text

	internal void GetRichText(out EscapedNameBuffer value, out EscapedNameBuffer.NameEntry[] valueRuns)
	{
		// Forcing makes sure even empty text returns at least one run, in the host's default font.
		EnsureRuns(true);
		value = text;
		// For chart text with no text of its own, the host's default text is returned. It goes
		// only into the output value and is never stored in text.
		if (value.IsEmpty() && IsChartText)
		{
			string defaultText = host.GetDefaultText();
			if (!string.IsNullOrEmpty(defaultText))
			{
				value = new EscapedNameBuffer(defaultText);
			}
		}
		valueRuns = runs;
	}

	internal string GetText()
	{
		return text.ToString();
	}

	/// <summary>
	/// Runs are left as they are, so positions may now point past the new text; constructors follow
	/// with EnsureRuns.
	/// </summary>
	internal void SetText(string value)
	{
		text = new EscapedNameBuffer(value);
	}

	internal void CopyFrom(TextBody source)
	{
		flags = source.flags;
		orientation = source.orientation;
		if (source.runs != null)
		{
			// The runs are copied through this workbook's font table with the source workbook
			// passed in, so fonts are carried across when the two bodies live in different
			// workbooks. A null source leaves this body's runs unchanged.
			runs = host.GetSheet().GetWorkbook().GetFonts().CopyRuns(source.runs, source.Sheet.GetWorkbook(), true);
		}
		// The raw textbox record is shared with the source, not copied.
		objectData = source.objectData;
		text.CopyFrom(source.text);
	}

	internal virtual TextBody Clone(ITextBodyHost newHost)
	{
		// A fresh body has null runs, so CopyFrom either installs the copied runs or leaves none.
		TextBody clone = new TextBody(newHost);
		clone.CopyFrom(this);
		return clone;
	}

	/// <summary>
	/// Releases every run font and drops the host. After this, any member that reaches the host
	/// (Sheet, IsChartText, reading and writing) can no longer be used.
	/// </summary>
	internal void Detach()
	{
		ReleaseRuns(false);
		host = null;
	}

	internal virtual bool IsEquivalent(object other)
	{
		// The base body never reports equivalence; derived bodies override it.
		return false;
	}

	/// <summary>
	/// Whether other holds the same text, runs, alignment flags and orientation (ChartHelper.AreEqual
	/// of two chart text bodies).
	/// </summary>
	internal bool IsSameAs(TextBody other)
	{
		return flags == other.flags && orientation == other.orientation && text.TextEquals(ref other.text) && RunsEqual(other);
	}

	/// <summary>Whether the body holds run formatting (fonts of its own).</summary>
	internal bool HasTextProperties()
	{
		return HasRuns;
	}

	/// <summary>
	/// Whether the body properties differ from the default: an orientation other than horizontal
	/// (rotation itself is the host's, GetRotation).
	/// </summary>
	internal bool HasBodyProperties()
	{
		return orientation != OrientationKind.Horizontal;
	}

	/// <summary>Whether the body holds text of its own (empty chart text falls back to the host's default text).</summary>
	internal bool HasCustomText()
	{
		return !text.IsEmpty();
	}

	/// <summary>Drops the run formatting and the orientation; without keepText the text goes too.</summary>
	internal void ClearFormatting(bool keepText)
	{
		ReleaseRuns(false);
		orientation = OrientationKind.Horizontal;
		if (!keepText)
		{
			text = EscapedNameBuffer.EmptyValue;
		}
	}

	/// <summary>Drops the run formatting and the orientation, keeping the text.</summary>
	internal void ClearFormatting()
	{
		ClearFormatting(true);
	}

	internal bool RunsEqual(TextBody other)
	{
		// Covers the same array and both null; when exactly one side is null, the method returns
		// false.
		if (runs == other.runs)
		{
			return true;
		}
		if (runs != null && other.runs != null)
		{
			int count = runs.Length;
			if (count == other.runs.Length)
			{
				for (int i = 0; i < count; i++)
				{
					if (!runs[i].Equals(ref other.runs[i]))
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	internal virtual void AdjustReferences(FormulaCore.FormulaAdjuster change, Worksheet sheet)
	{
	}

	internal void ReadRichText(StyleElementReader reader)
	{
		// Replaces text and runs with what the font table reads; old run fonts are not released
		// here.
		Sheet.GetWorkbook().GetFonts().ReadRichText(reader, ref text, out runs);
	}

	internal void WriteRichText(XmlPartWriter writer, string elementName)
	{
		Sheet.GetWorkbook().GetFonts().WriteRichText(writer, elementName, ref text, runs);
	}

	internal void ReadRichText(DrawingPartReader reader)
	{
		Sheet.GetWorkbook().GetFonts().ReadRichText(reader, ref text, out runs);
	}

	internal void WriteRichText(VmlShapeWriter writer)
	{
		Sheet.GetWorkbook().GetFonts().WriteRichText(writer, ref text, runs);
	}

	#endregion

	#region DrawingML reading

	/// <summary>
	/// Reads the children of a text body element (bodyPr, lstStyle and paragraphs).
	/// </summary>
	internal void ReadTextBody(StyleElementReader reader)
	{
		// Host mode is chart text. In host mode, run fonts start from a reset default, and
		// rotation comes from bodyPr.
		TextReadState state = reader.GetRunState();
		// The reader's state outlives one text body: start it afresh.
		state.Reset();
		state.SetHostMode(IsChartText);
		reader.ReadChildren(OpenXmlPackage.DrawingNamespace, ReadChild);

		void ReadChild()
		{
			// Only bodyPr and p are acted on. lstStyle is skipped whole, and other children go to
			// SkipIgnorable.
			switch (reader.LocalName())
			{
			case "bodyPr":
				ReadBodyProperties(reader);
				return;
			case "lstStyle":
				reader.SkipElement();
				return;
			case "p":
				break;
			default:
				reader.SkipIgnorable();
				return;
			}
			// The second and later paragraphs append a "\n" separator before their own text.
			if (state.HasParagraph())
			{
				// In chart text, the end-paragraph font read from the previous paragraph becomes
				// the run font at the separator, so the separator and the text after it start in
				// that font.
				if (state.IsHostMode() && state.HasEndParagraphFont())
				{
					FlushParagraphFont(state);
					ApplyRunFont(state, state.GetLastFont());
				}
				text.Append("\n");
			}
			else if (!IsChartText)
			{
				// A shape's first paragraph resets alignment to Left, since an absent algn in pPr
				// means left. pPr in that paragraph may then override it.
				HorizontalAlignment = SpreadsheetGear.HAlign.Left;
			}
			ReadParagraph(reader);
			// Marks a paragraph as read; later pPr elements are then skipped and later p elements
			// add separators.
			state.SetHasParagraph(true);
		}
	}

	private void ReadBodyProperties(StyleElementReader reader)
	{
		TextReadState state = reader.GetRunState();
		bool vertical = false;
		double rotation = 0d;
		// Set before the attributes are read, because a missing anchor attribute means top.
		VerticalAlignment = SpreadsheetGear.VAlign.Top;
		reader.ForEachAttribute(ReadAttribute);
		// Rotation is pushed to the host only when rot or vert was seen in chart mode. In that
		// case, an absent rot still sends 0.
		if (state.IsRotationSet())
		{
			host.SetRotation(rotation, vertical);
		}
		// Children such as spAutoFit are read only when the host keeps shape properties; otherwise
		// the whole element is skipped.
		if (host.GetShapeProperties() != null)
		{
			reader.ReadChildren(ReadChild);
			return;
		}
		reader.SkipElement();

		void ReadAttribute()
		{
			switch (reader.CurrentLocalName())
			{
			case "anchor":
				switch (reader.GetValue())
				{
				case "t":
					return;
				case "ctr":
					VerticalAlignment = SpreadsheetGear.VAlign.Center;
					return;
				case "b":
					VerticalAlignment = SpreadsheetGear.VAlign.Bottom;
					return;
				case "just":
					VerticalAlignment = SpreadsheetGear.VAlign.Justify;
					return;
				case "dist":
					VerticalAlignment = SpreadsheetGear.VAlign.Distributed;
					return;
				default:
					reader.FailCorrupt();
					return;
				}
			case "rot":
				// Outside chart text, rot is ignored.
				if (!state.IsHostMode())
				{
					return;
				}
				rotation = reader.ReadAngle();
				state.SetRotationSet(true);
				return;
			case "vert":
				string value = reader.GetValue();
				if (state.IsHostMode())
				{
					// In chart mode, vert only toggles the vertical flag for wordArtVert. Every
					// recognised value still counts as a rotation setting.
					switch (value)
					{
					case "wordArtVert":
						vertical = true;
						break;
					case "horz":
					case "vert":
					case "vert270":
					case "eaVert":
					case "mongolianVert":
					case "wordArtVertRtl":
						break;
					default:
						reader.FailCorrupt();
						break;
					}
					state.SetRotationSet(true);
					return;
				}
				// Outside chart mode, vert sets Orientation. Without shape properties this goes
				// through the lossy kind mapping; for example, eaVert and mongolianVert both end
				// up Stacked.
				switch (value)
				{
				case "horz":
					Orientation = SpreadsheetGear.Shapes.TextOrientation.Horizontal;
					return;
				case "vert":
					Orientation = SpreadsheetGear.Shapes.TextOrientation.Downward;
					return;
				case "vert270":
					Orientation = SpreadsheetGear.Shapes.TextOrientation.Upward;
					return;
				case "eaVert":
					Orientation = SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast;
					return;
				case "wordArtVert":
					Orientation = SpreadsheetGear.Shapes.TextOrientation.HorizontalRotatedFarEast;
					return;
				case "mongolianVert":
					Orientation = SpreadsheetGear.Shapes.TextOrientation.Vertical;
					return;
				case "wordArtVertRtl":
					reader.NoOp();
					return;
				default:
					reader.FailCorrupt();
					return;
				}
			case "lIns":
				ReadInset(reader, ShapeProperty.PropertyId.TextLeft);
				return;
			case "tIns":
				ReadInset(reader, ShapeProperty.PropertyId.TextTop);
				return;
			case "rIns":
				ReadInset(reader, ShapeProperty.PropertyId.TextRight);
				return;
			case "bIns":
				ReadInset(reader, ShapeProperty.PropertyId.TextBottom);
				return;
			}
			reader.NoOp();
		}

		void ReadChild()
		{
			if (reader.LocalName() == "spAutoFit")
			{
				// Only spAutoFit is read; other body children are skipped.
				host.GetShapeProperties().FitShapeToText = reader.ReadFlag();
				return;
			}
			reader.SkipElement();
		}
	}

	private void ReadInset(StyleElementReader reader, ShapeProperty.PropertyId id)
	{
		ShapeProperty.ShapePropertyList properties = host.GetShapeProperties();
		if (properties != null)
		{
			// A negative inset wraps to a large unsigned value; WriteInset reads it back through
			// IntValue.
			int value = reader.ReadInt();
			properties.SetUInt(id, (uint)value);
			return;
		}
		reader.NoOp();
	}

	internal void ReadParagraph(StyleElementReader reader)
	{
		TextReadState state = reader.GetRunState();
		// Every paragraph resets the default run font to the host's paragraph-level font.
		state.SetDefaultFont(GetDefaultFont(true));
		reader.ReadChildren(OpenXmlPackage.DrawingNamespace, ReadChild);

		void ReadChild()
		{
			switch (reader.LocalName())
			{
			case "pPr":
				// Paragraph properties are honoured only in the first paragraph. Their default run
				// font (defRPr) is kept as the pending paragraph font until the first real run
				// flushes it.
				if (!state.HasParagraph())
				{
					ReadParagraphProperties(reader);
					state.SetParagraphFont(state.GetCurrentFont());
					return;
				}
				reader.SkipElement();
				return;
			case "br":
				// A line break adds "\n" to the text. Its rPr can start a new run at the break.
				reader.ReadChildren(ReadBreakChild);
				text.Append("\n");
				return;
			case "fld":
				// Field elements are skipped, so their displayed text is not added to the body.
				reader.SkipElement();
				return;
			case "r":
				// Clears the run-started state so each a:r decides again whether it needs the
				// default font.
				state.BeginRun();
				reader.ReadChildren(ReadRunChild);
				return;
			case "endParaRPr":
				// In chart mode, the end-paragraph font is only remembered (as the last font) for
				// the next separator; elsewhere it becomes a run at the current text end.
				if (state.IsHostMode())
				{
					ReadRunProperties(reader, false);
				}
				else
				{
					FlushParagraphFont(state);
					ReadRunProperties(reader, true);
				}
				state.SetHasEndParagraphFont(true);
				return;
			default:
				reader.SkipIgnorable();
				return;
			}
		}

		void ReadBreakChild()
		{
			if (reader.LocalName() == "rPr")
			{
				FlushParagraphFont(state);
				ReadRunProperties(reader, true);
				return;
			}
			reader.SkipIgnorable();
		}

		void ReadRunChild()
		{
			switch (reader.LocalName())
			{
			case "rPr":
				FlushParagraphFont(state);
				ReadRunProperties(reader, true);
				state.SetRunStarted(true);
				return;
			case "t":
				break;
			default:
				reader.SkipIgnorable();
				return;
			}
			// A run with no rPr is given the default run font, so text never inherits the previous
			// run's font.
			if (!state.IsRunStarted())
			{
				FlushParagraphFont(state);
				ApplyDefaultRunFont(state);
				state.SetRunStarted(true);
			}
			string value;
			// Files marked with these two version flags keep whitespace in t elements; others are
			// read with ReadText.
			if ((Sheet.GetWorkbook().GetVersionFlags() & (Workbook.AppVersionFlags.Excel2007 | Workbook.AppVersionFlags.Excel2010)) != 0)
			{
				value = reader.ReadTextWithWhitespace();
			}
			else
			{
				value = reader.ReadText();
			}
			text.Append(value);
		}
	}

	private void FlushParagraphFont(TextReadState state)
	{
		// Acts only once per pending paragraph font, on the first run, break or end-paragraph
		// properties that follow pPr.
		if (state.GetParagraphFont() != null)
		{
			if (state.IsHostMode())
			{
				// In chart mode, a copy of the paragraph font becomes pending and is merged into
				// each following run font by ApplyRunFont.
				state.SetPendingFont(Sheet.GetWorkbook().GetFonts().CreateCopy(state.GetParagraphFont()));
			}
			// Drops any runs built so far, such as the run that defRPr created. The following run
			// then starts fresh at the current text length.
			ReleaseRuns(false);
			state.SetParagraphFont(null);
			// Clearing the current font makes the next ApplyRunFont add a run even if its font
			// matches the dropped one.
			state.SetCurrentFont(null);
		}
	}

	private static string FormatAlignment(TextFlags alignment)
	{
		// The inverse of ParseAlignment, except that an unset alignment field writes "l".
		switch (alignment)
		{
		case TextFlags.AlignCenter:
			return "ctr";
		case TextFlags.AlignDistributed:
			return "dist";
		case TextFlags.AlignJustify:
			return "just";
		case TextFlags.AlignLeft:
			return "l";
		case TextFlags.AlignRight:
			return "r";
		default:
			return "l";
		}
	}

	private static TextFlags ParseAlignment(string value)
	{
		// Unknown values read as left rather than failing.
		switch (value)
		{
		case "ctr":
			return TextFlags.AlignCenter;
		case "dist":
			return TextFlags.AlignDistributed;
		case "just":
			return TextFlags.AlignJustify;
		case "l":
			return TextFlags.AlignLeft;
		case "r":
			return TextFlags.AlignRight;
		default:
			return TextFlags.AlignLeft;
		}
	}

	private void ReadParagraphProperties(StyleElementReader reader)
	{
		// A fresh current font makes the defRPr below start a new run.
		reader.GetRunState().SetCurrentFont(null);
		reader.ForEachAttribute(ReadAttribute);
		reader.ReadChildren(ReadChild);

		void ReadAttribute()
		{
			switch (reader.CurrentLocalName())
			{
			case "marL":
			case "marR":
			case "lvl":
			case "indent":
			case "rtl":
			case "defTabSz":
			case "fontAlgn":
			case "eaLnBrk":
			case "latinLnBrk":
			case "hangingPunct":
				reader.NoOp();
				return;
			case "algn":
				// Replaces only the horizontal bits, as the HorizontalAlignment setter does.
				flags = flags & ~TextFlags.HorizontalMask | ParseAlignment(reader.GetValue());
				return;
			default:
				reader.CheckAttribute();
				return;
			}
		}

		void ReadChild()
		{
			if (reader.LocalName() == "defRPr")
			{
				ReadRunProperties(reader, true);
				return;
			}
			reader.SkipElement();
		}
	}

	private void ReadRunProperties(StyleElementReader reader, bool apply)
	{
		TextReadState state = reader.GetRunState();
		// Starts from a copy of the default run font, so attributes that are absent keep the
		// default values.
		FontRecord font = CreateRunFont(state);
		reader.ForEachAttribute(ReadAttribute);
		reader.ReadChildren(ReadChild);
		// Remembered even when not applied, so chart text can use the end-paragraph font at the
		// next paragraph separator.
		state.SetLastFont(font);
		if (apply)
		{
			ApplyRunFont(state, font);
		}

		void ReadAttribute()
		{
			switch (reader.CurrentLocalName())
			{
			case "kumimoji":
			case "lang":
			case "altLang":
			case "kern":
			case "cap":
			case "spc":
			case "normalizeH":
			case "smtClean":
			case "noProof":
			case "err":
			case "bmk":
			case "dirty":
			case "smtId":
				reader.NoOp();
				return;
			case "sz":
				// DrawingML sz is in hundredths of a point, and the font keeps twentieths. For
				// example, sz 1100 gives 1100 × 0.2 = 220, and WriteRunProperties writes 220 × 5 =
				// 1100 back.
				font.SetSize((int)Math.Round(reader.ReadInt() * 0.2));
				font.SetSizeSet(true);
				return;
			case "b":
				font.SetBold(reader.ReadBoolean());
				font.SetBoldSet(true);
				return;
			case "i":
				font.SetItalic(reader.ReadBoolean());
				font.SetItalicSet(true);
				return;
			case "u":
				string underline = reader.GetValue();
				// "words" is read as single underline; other styles leave underline unset.
				if (underline == "sng" || underline == "words")
				{
					font.SetUnderline(SpreadsheetGear.UnderlineStyle.Single);
					font.SetUnderlineSet(true);
				}
				else if (underline == "dbl")
				{
					font.SetUnderline(SpreadsheetGear.UnderlineStyle.Double);
					font.SetUnderlineSet(true);
				}
				return;
			case "strike":
				font.SetStrikethrough(reader.GetValue() == "sngStrike");
				font.SetStrikethroughSet(true);
				return;
			case "baseline":
				int baseline = reader.ReadInt();
				// Thresholds are in thousandths of a percent. Offsets of −25% or lower read as
				// subscript, and +30% or higher as superscript; values in between are ignored. The
				// writer emits exactly −25000 or 30000.
				if (baseline <= -25000)
				{
					font.SetSubscript(true);
					font.SetVerticalAlignSet(true);
				}
				else if (baseline >= 30000)
				{
					font.SetSuperscript(true);
					font.SetVerticalAlignSet(true);
				}
				return;
			default:
				reader.CheckAttribute();
				return;
			}
		}

		void ReadChild()
		{
			switch (reader.LocalName())
			{
			case "solidFill":
				// An empty solidFill gives a default colour instead of reading a colour child.
				ThemeColor color = reader.GetReader().IsEmptyElement ? new ThemeColor() : ThemeColor.ColorSerializer.ReadColor(reader, true, true);
				font.SetColor(color.ToColorRef(Sheet.GetWorkbook()));
				font.SetColorSet(true);
				return;
			case "latin":
				string typeface = reader.GetReader().GetAttribute("typeface");
				if (string.IsNullOrEmpty(typeface))
				{
					// A latin element without a typeface uses the workbook's default font name.
					typeface = Sheet.GetWorkbook().GetDefaultFont().GetName();
				}
				font.SetName(typeface);
				font.SetNameSet(true);
				return;
			default:
				reader.SkipElement();
				return;
			}
		}
	}

	private void ApplyDefaultRunFont(TextReadState state)
	{
		FontRecord font = CreateRunFont(state);
		ApplyRunFont(state, font);
	}

	private void ApplyRunFont(TextReadState state, FontRecord font)
	{
		if (state.GetPendingFont() != null)
		{
			font.MergeFrom(state.GetPendingFont());
		}
		// The host may change the font before it is interned.
		host.AdjustFont(font);
		font = Sheet.GetWorkbook().GetFonts().Intern(font);
		// A new run is appended only when the interned font differs from the current one. For
		// example, two bold runs "ab" and "cd" become one run at position 0.
		if (!ReferenceEquals(font, state.GetCurrentFont()))
		{
			runs = EscapedNameBuffer.NameEntry.NameEntryArray.Append(runs, text.GetLength(), font);
			state.SetCurrentFont(font);
		}
	}

	private FontRecord GetDefaultFont(bool paragraphLevel)
	{
		return host.GetDefaultFont(paragraphLevel);
	}

	private FontRecord CreateRunFont(TextReadState state)
	{
		FontRecord font = Sheet.GetWorkbook().GetFonts().CreateCopy(state.GetDefaultFont());
		if (state.IsHostMode())
		{
			// In chart mode, run fonts start from defaults with no explicit flags, so only the
			// attributes read in this element count as set.
			font.ClearExplicitFlags();
			font.ResetToDefault();
		}
		return font;
	}

	private void EnsureRuns(bool force)
	{
		if (force || text.GetLength() != 0)
		{
			// Existing runs are kept as they are. Only a missing array gets a single run at 0 in
			// the host's non-paragraph default font, with a reference added.
			if (runs == null)
			{
				runs = new EscapedNameBuffer.NameEntry[1];
				FontRecord font = GetDefaultFont(false);
				runs[0] = new EscapedNameBuffer.NameEntry(0, font);
				font.AddReference();
			}
		}
	}

	#endregion

	#region DrawingML writing

	/// <summary>
	/// Writes the text body element with its body properties, list style and paragraphs.
	/// </summary>
	internal void WriteTextBody(XmlPartWriter writer, string prefix, string localName)
	{
		writer.WriteStartElement(prefix, localName);
		WriteBodyProperties(writer);
		writer.WriteStartElement("a", "lstStyle", OpenXmlPackage.DrawingNamespace);
		writer.WriteEndElement();
		char cr = '\r';
		char lf = '\n';
		int start = 0;
		int runIndex = 0;
		while (true)
		{
			// Splits the text at each "\n", treating a directly preceding "\r" as part of the
			// break. For example, "ab\r\ncd" gives paragraphs [0,2) and [4,6).
			int end = text.IndexOf(lf, start);
			if (end == -1)
			{
				break;
			}
			bool crlf = end > 0 && text.CharAt(end - 1) == cr;
			if (crlf)
			{
				end--;
			}
			WriteParagraph(writer, start, end, ref runIndex);
			start = end + (crlf ? 2 : 1);
		}
		// The final segment is always written, so empty text still produces one a:p.
		WriteParagraph(writer, start, text.GetLength(), ref runIndex);
		writer.WriteEndElement();
	}

	private void WriteInset(XmlPartWriter writer, string name, ShapeProperty.ShapePropertyList properties, ShapeProperty.PropertyId id)
	{
		ShapeProperty property = properties.Find(id);
		if (property != null)
		{
			writer.WriteAttribute(name, property.IntValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Writes the a:bodyPr element.
	/// </summary>
	private void WriteBodyProperties(XmlPartWriter writer)
	{
		writer.WriteStartElement("a", "bodyPr", OpenXmlPackage.DrawingNamespace);
		if (IsChartText)
		{
			// Chart text writes only rotation, and only when the host reports it is not the
			// default.
			host.GetRotation(out double rotation, out bool vertical, out bool isDefault);
			if (!isDefault)
			{
				writer.WriteAngleAttribute("rot", rotation);
				string vert = vertical ? "wordArtVert" : "horz";
				writer.WriteAttribute("vert", vert);
			}
		}
		else
		{
			ShapeProperty.ShapePropertyList properties = host.GetShapeProperties();
			string value = null;
			// Horizontal writes no vert attribute, since it is the default.
			switch (Orientation)
			{
			case SpreadsheetGear.Shapes.TextOrientation.Downward:
				value = "vert";
				break;
			case SpreadsheetGear.Shapes.TextOrientation.HorizontalRotatedFarEast:
				value = "wordArtVert";
				break;
			case SpreadsheetGear.Shapes.TextOrientation.Upward:
				value = "vert270";
				break;
			case SpreadsheetGear.Shapes.TextOrientation.Vertical:
				value = "mongolianVert";
				break;
			case SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast:
				value = "eaVert";
				break;
			}
			if (value != null)
			{
				writer.WriteAttribute("vert", value);
			}
			if (properties != null)
			{
				WriteInset(writer, "lIns", properties, ShapeProperty.PropertyId.TextLeft);
				WriteInset(writer, "tIns", properties, ShapeProperty.PropertyId.TextTop);
				WriteInset(writer, "rIns", properties, ShapeProperty.PropertyId.TextRight);
				WriteInset(writer, "bIns", properties, ShapeProperty.PropertyId.TextBottom);
			}
			writer.WriteBoolAttribute("rtlCol", false);
			value = null;
			// Top writes no anchor attribute. Justify and Distributed cannot be read back from the
			// flags, so only Center or Bottom appear in practice.
			switch (VerticalAlignment)
			{
			case SpreadsheetGear.VAlign.Bottom:
				value = "b";
				break;
			case SpreadsheetGear.VAlign.Center:
			case SpreadsheetGear.VAlign.Justify:
			case SpreadsheetGear.VAlign.Distributed:
				value = "ctr";
				break;
			}
			if (value != null)
			{
				writer.WriteAttribute("anchor", value);
			}
			if (properties != null && properties.FitShapeToText)
			{
				writer.WriteBoolElement("a", "spAutoFit", true);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one a:p element for the text between start and end.
	/// </summary>
	private void WriteParagraph(XmlPartWriter writer, int start, int end, ref int runIndex)
	{
		writer.WriteStartElement("a", "p", OpenXmlPackage.DrawingNamespace);
		bool chartText = IsChartText;
		// Runs whose font is this same interned object write an empty rPr, because
		// WriteRunProperties compares by reference.
		FontRecord defaultFont = GetDefaultFont(true);
		WriteParagraphProperties(writer, defaultFont, chartText);
		if (runs != null)
		{
			// runIndex carries across paragraphs, so each call resumes at the run that the
			// previous paragraph ended in.
			for (int count = runs.Length, i = runIndex; i < count; i++)
			{
				int runStart = runs[i].GetPosition();
				// Runs that start before this paragraph are skipped, except the last run, which is
				// clipped to start here because it covers all remaining text.
				if (runStart < start)
				{
					if (i + 1 < count)
					{
						continue;
					}
					runStart = start;
				}
				else if (runStart > start)
				{
					runStart = start;
					i--;
				}
				// Text before the first run start (i is then -1) has no run font and is
				// written in the paragraph's default font.
				FontRecord font = i < 0 ? defaultFont : runs[i].GetFont();
				// Trace for "abcdef" with runs at 0 (A) and 3 (B): i=0 writes [0,3) in A and sets
				// runIndex 1; i=1 writes [3,6) in B.
				if (runStart < end)
				{
					writer.WriteStartElement("a", "r", OpenXmlPackage.DrawingNamespace);
					WriteRunProperties(writer, "rPr", font, defaultFont, chartText);
					int next = i + 1;
					int runEnd;
					if (next < count)
					{
						runEnd = runs[next].GetPosition();
						// A run is cut at the paragraph end; the next paragraph resumes it through
						// runIndex.
						runEnd = Math.Min(runEnd, end);
						runIndex = next;
					}
					else
					{
						runEnd = end;
					}
					if (runEnd > start)
					{
						writer.WriteStartElement("a", "t", OpenXmlPackage.DrawingNamespace);
						writer.WriteContent(ref text, start, runEnd - start);
						start = runEnd;
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				else
				{
					// When no text remains (for example, an empty paragraph), the run font becomes
					// the end-paragraph properties and the loop stops.
					WriteRunProperties(writer, "endParaRPr", font, defaultFont, chartText);
					break;
				}
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the a:pPr element of a paragraph.
	/// </summary>
	private void WriteParagraphProperties(XmlPartWriter writer, FontRecord defaultFont, bool chartText)
	{
		writer.WriteStartElement("a", "pPr", OpenXmlPackage.DrawingNamespace);
		if (chartText)
		{
			// Chart text omits algn when centred; shape text always writes it.
			if (HorizontalAlignment != SpreadsheetGear.HAlign.Center)
			{
				writer.WriteAttribute("algn", FormatAlignment(flags & TextFlags.HorizontalMask));
			}
			// A chart label with runs but no text keeps its formatting in defRPr.
			if (HasRuns && !HasText)
			{
				WriteRunProperties(writer, "defRPr", FirstRunFont, defaultFont, chartText);
			}
			else
			{
				writer.WriteStartElement("a", "defRPr", OpenXmlPackage.DrawingNamespace);
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteAttribute("algn", FormatAlignment(flags & TextFlags.HorizontalMask));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a:rPr, a:defRPr or a:endParaRPr with the attributes in which the font differs from the default.
	/// </summary>
	private void WriteRunProperties(XmlPartWriter writer, string elementName, FontRecord font, FontRecord defaultFont, bool chartText)
	{
		// The host can force every attribute to be written, and can separately force the fill
		// colour and typeface.
		bool writeAll = host.RequiresFullFont(false, out bool writeFillAndName);
		writer.WriteStartElement("a", elementName, OpenXmlPackage.DrawingNamespace);
		// If the run uses the default font itself and nothing is forced, an empty element is
		// written.
		if (writeAll || !ReferenceEquals(font, defaultFont))
		{
			if (!chartText)
			{
				writer.WriteAttribute("lang", "en-US");
			}
			// sz and b are written when they differ from the default. Italic, underline, strike
			// and baseline are written only when set on the run, with no comparison.
			if (writeAll || defaultFont.GetSize() != font.GetSize())
			{
				writer.WriteIntAttribute("sz", font.GetSize() * 5);
			}
			if (writeAll || defaultFont.IsBold() != font.IsBold())
			{
				writer.WriteBoolAttribute("b", font.IsBold());
			}
			if (font.IsItalic())
			{
				writer.WriteBoolAttribute("i", font.IsItalic());
			}
			if ((int)font.GetUnderline() != 0)
			{
				string underline = null;
				switch (font.GetUnderline())
				{
				case SpreadsheetGear.UnderlineStyle.Single:
					underline = "sng";
					break;
				case SpreadsheetGear.UnderlineStyle.Double:
					underline = "dbl";
					break;
				}
				if (underline != null)
				{
					writer.WriteAttribute("u", underline);
				}
			}
			if (font.IsStrikethrough())
			{
				writer.WriteAttribute("strike", "sngStrike");
			}
			int baseline = 0;
			if (font.IsSubscript())
			{
				baseline = -25000;
			}
			else if (font.IsSuperscript())
			{
				baseline = 30000;
			}
			if (baseline != 0)
			{
				writer.WriteIntAttribute("baseline", baseline);
			}
			if (writeFillAndName || ColorSpec.AreDifferent(defaultFont.GetColor(), font.GetColor()))
			{
				writer.WriteStartElement("a", "solidFill", OpenXmlPackage.DrawingNamespace);
				ThemeColor color;
				if (writeFillAndName)
				{
					// A forced fill writes the resolved display colour; otherwise the font's
					// colour is turned into a drawing colour.
					color = new ThemeColor(font.GetColor().GetDisplayColor(Sheet.GetWorkbook(), true));
				}
				else
				{
					color = font.GetColor().ToDrawingColor(Sheet.GetWorkbook(), true);
				}
				ThemeColor.ColorSerializer.Write(color, writer);
				writer.WriteEndElement();
			}
			if (writeFillAndName || defaultFont.GetName() != font.GetName())
			{
				writer.WriteStartElement("a", "latin", OpenXmlPackage.DrawingNamespace);
				writer.WriteAttribute("typeface", font.GetName());
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	#endregion

	#region Binary records

	internal void ReadFontWithColor(BiffRecordStream stream, int rgb, bool addRef)
	{
		FontRecord font = stream.ReadFont();
		FontRecord.FontTable fonts = Sheet.GetWorkbook().GetFonts();
		FontRecord editable = fonts.CreateCopy(font);
		// rgb is packed as 0xRRGGBB. For example, 0x336699 gives red 51, green 102 and blue 153.
		editable.SetColor(ColorSpec.FromRgb(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255));
		font = fonts.Intern(editable);
		if (addRef)
		{
			font.AddReference();
		}
		// Replaces all runs with this one font. The reference comes from this method when addRef
		// is true.
		SetFont(font);
	}

	internal void WriteFontRecord(BiffRecordStream stream)
	{
		if (HasRuns)
		{
			FontRecord font = FirstRunFont;
			// A font record is written only when it is forced or the first run differs by
			// reference from the host's default font.
			if (host.RequiresFullFont(true, out bool _) || !ReferenceEquals(font, GetDefaultFont(false)))
			{
				stream.BeginRecord(BiffRecordStream.RecordType.FontX);
				stream.WriteFontIndex(font);
				stream.EndRecord();
			}
		}
	}

	internal void ReadRuns(BiffRecordStream stream)
	{
		// Replaces runs without releasing any previous fonts. Each run read here adds one
		// reference.
		ushort count = stream.ReadUInt16();
		runs = new EscapedNameBuffer.NameEntry[count];
		for (int i = 0; i < count; i++)
		{
			int position = stream.ReadInt16();
			FontRecord font = stream.ReadFont();
			runs[i] = new EscapedNameBuffer.NameEntry(position, font);
			font.AddReference();
		}
	}

	internal void WriteRuns(BiffRecordStream stream)
	{
		// A single run needs no run list, since the font record written by WriteFontRecord carries
		// its font.
		if (HasMultipleRuns)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.AlRuns);
			int count = runs.Length;
			stream.WriteUInt16(count);
			for (int i = 0; i < count; i++)
			{
				stream.WriteUInt16(runs[i].GetPosition());
				stream.WriteFontIndex(runs[i].GetFont());
			}
			stream.EndRecord();
		}
	}

	internal void ReadTextObject(BiffRecordStream stream)
	{
		// Flags and orientation come straight from the record, in the same layout that
		// TextBodySerializer.Write emits.
		flags = (TextFlags)stream.ReadUInt16();
		orientation = (OrientationKind)stream.ReadUInt16();
		stream.Skip(6);
		int length = stream.ReadUInt16();
		// The record stores the byte size of the run list at 8 bytes per entry, including the
		// closing entry. For example, 16 gives 2 runs.
		int runCount = stream.ReadUInt16() / 8;
		stream.Skip(4);
		// Any bytes left in the text-object record are skipped, so the text starts at the next
		// record.
		if (stream.RemainingLength() != 0)
		{
			stream.Skip(stream.RemainingLength());
		}
		if (length != 0 || runCount != 0)
		{
			if (length > 0)
			{
				// The options byte that comes before the characters tells ReadStringBody how they
				// are encoded.
				int options = stream.ReadByte();
				stream.ReadStringBody(length, options, ref text);
			}
			runs = new EscapedNameBuffer.NameEntry[runCount];
			for (int i = 0; i < runCount; i++)
			{
				int position = stream.ReadUInt16();
				FontRecord font;
				// The final entry marks the end of the text rather than a real font. It gets the
				// cache's first font and skips its font index, but it is still stored as a run.
				if (i < runCount - 1)
				{
					font = stream.ReadFont();
				}
				else
				{
					font = stream.Cache.FontList[0];
					stream.Skip(2);
				}
				runs[i] = new EscapedNameBuffer.NameEntry(position, font);
				font.AddReference();
				// Each run entry ends with 4 bytes that are not used.
				stream.Skip(4);
			}
		}
	}

	#endregion

	#region Cell

	Workbook Cell.GetWorkbook()
	{
		return host.GetSheet().GetWorkbook();
	}

	long Cell.GetChangeIndex()
	{
		// The sheet's cached hash serves as the change index for this body.
		return host.GetSheet().cachedHash();
	}

	void Cell.GetText(out EscapedNameBuffer value, out EscapedNameBuffer.NameEntry[] valueRuns)
	{
		GetRichText(out value, out valueRuns);
	}

	void Cell.SetText(ref EscapedNameBuffer value, EscapedNameBuffer.NameEntry[] valueRuns)
	{
		// The buffer is assigned only when the content differs.
		if (!text.ContentEquals(ref value))
		{
			text.Assign(ref value);
		}
		// The caller's run array is taken over without adding references. EnsureRuns then gives
		// non-empty text a default run if the array is null.
		runs = valueRuns;
		EnsureRuns(false);
		host.NotifyChanged(ChangeKind.Content);
	}

	protected void Delete()
	{
		host.Delete();
	}

	#endregion

	internal class TextBodySerializer
	{
		internal static void Read(TextBody body, DrawingRecords.DrawingStream context)
		{
			// Keeps the whole raw textbox record so it can be written back unchanged.
			body.objectData = new DrawingRecords.RawRecord(context);
		}

		internal static void Write(TextBody body, DrawingRecords.DrawingStream context)
		{
			// The raw record is written into the record the caller has open, which is then closed
			// so the text-object record can follow.
			body.objectData.Write(context);
			BiffRecordStream stream = context.Stream;
			stream.EndRecord();
			stream.BeginRecord(BiffRecordStream.RecordType.Txo);
			stream.WriteUInt16((ushort)body.flags);
			stream.WriteUInt16((ushort)body.orientation);
			stream.WriteZeros(6);
			int length = body.text.GetLength();
			stream.WriteUInt16(length);
			// Makes sure non-empty text has at least one run before the run list is sized.
			body.EnsureRuns(false);
			int runCount = 0;
			int closingRun = 0;
			if (body.runs != null)
			{
				runCount = body.runs.Length;
				// A closing entry is added when the last run starts before the end of the text.
				// For example, "Hello" with one run at 0 writes (1 + 1) × 8 = 16.
				if (body.runs[runCount - 1].GetPosition() < body.text.GetLength())
				{
					closingRun = 1;
				}
			}
			// The run-list size is 0 when there is no text, and then no text or run records
			// follow.
			stream.WriteUInt16(length != 0 && body.runs != null ? (runCount + closingRun) * 8 : 0);
			stream.WriteZeros(4);
			stream.EndRecord();
			if (length != 0)
			{
				stream.BeginRecord(BiffRecordStream.RecordType.Continue);
				// The text goes in its own continuation record, and the run list in another.
				stream.WriteStringBody(length, -1, ref body.text);
				stream.EndRecord();
				stream.BeginRecord(BiffRecordStream.RecordType.Continue);
				for (int i = 0; i < runCount; i++)
				{
					stream.WriteUInt16(body.runs[i].GetPosition());
					stream.WriteFontIndex(body.runs[i].GetFont());
					stream.WriteZeros(4);
				}
				if (closingRun != 0)
				{
					stream.WriteUInt16(body.text.GetLength());
					// The closing entry's font index and trailing bytes are written as zeros.
					stream.WriteZeros(6);
				}
				stream.EndRecord();
			}
			// Leaves a new drawing record open for the caller to fill and close.
			stream.BeginRecord(BiffRecordStream.RecordType.MsoDrawing);
		}
	}

	internal enum OrientationKind : ushort
	{
		/// <summary>
		/// Stored as the raw orientation word of the text-object record.
		/// </summary>
		Horizontal = 0,
		Stacked = 1,
		Upward = 2,
		Downward = 3,
	}

	[Flags]
	internal enum TextFlags : ushort
	{
		/// <summary>
		/// Horizontal alignment uses bits 1 to 3 and vertical uses bits 4 to 6. AlignDistributed
		/// and AnchorDistributed each equal their whole mask.
		/// </summary>
		HorizontalMask = 14,
		AlignLeft = 2,
		AlignCenter = 4,
		AlignRight = 6,
		AlignJustify = 8,
		AlignDistributed = 14,
		VerticalMask = 112,
		AnchorTop = 16,
		AnchorMiddle = 32,
		AnchorBottom = 48,
		AnchorJustify = 64,
		AnchorDistributed = 112,
		LockText = 512,
	}

	/// <summary>What changed in a text body, as its host is told (NotifyChanged).</summary>
	internal enum ChangeKind
	{
		/// <summary>The text or its runs.</summary>
		Content,
	}

	internal interface ITextBodyHost
	{
		bool IsChartText { get; }
		/// <summary>
		/// Returns whether every run attribute must be written; binary is true for the binary font
		/// record. writeFillAndName separately forces colour and typeface in DrawingML.
		/// </summary>
		bool RequiresFullFont(bool binary, out bool writeFillAndName);
		/// <summary>The shape properties (spPr) of the host; null when it keeps none.</summary>
		ShapeProperty.ShapePropertyList GetShapeProperties();
		/// <summary>The worksheet (or chart sheet) the text lives on.</summary>
		Worksheet GetSheet();
		void NotifyChanged(ChangeKind kind);
		/// <summary>
		/// paragraphLevel true gives the paragraph default used when reading and writing a:p; false
		/// gives the font for default runs and binary font records.
		/// </summary>
		FontRecord GetDefaultFont(bool paragraphLevel);
		string GetDefaultText();
		void Delete();
		/// <summary>
		/// isDefault true means bodyPr gets no rot or vert attributes.
		/// </summary>
		void GetRotation(out double rotation, out bool vertical, out bool isDefault);
		void SetRotation(double rotation, bool vertical);
		/// <summary>
		/// Called on each run font read from DrawingML, before it is interned.
		/// </summary>
		void AdjustFont(FontRecord font);
	}
}
