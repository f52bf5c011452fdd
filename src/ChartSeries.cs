/*
 * Keeps one data part of a chart series (its name, values, categories or bubble sizes, fixed by
 * SeriesDataKind) as a reference-counted parsed formula, a literal text or automatic data,
 * together with a ChartCache of the values last computed from it. Data comes in through XML
 * handler objects that the reader calls back for each child element, through BIFF records and
 * point records, or through setters such as SetValue, SetFormulaText, SetNumber and
 * SetLiteralText, and it goes out through WriteData and Write. Refresh compares the engine's
 * recalc count and a unique id with the ones saved last time. When they differ, or NeedsRefresh
 * asks for it, Recalculate evaluates the formula into the cache and ChartCache.Fill derives
 * level-0 numbers and plot states. The host supplies the chart, series text storage, the sibling
 * Values part and the cache options; it must be set before any accessor that reaches the workbook
 * is used.
 */
using System;
using static FormulaCore;

internal class ChartSeries : FormulaCore.IFormulaOwner
{
	/// <summary>
	/// The chart-side owner of the series parts. It gives the chart, storage for the series text,
	/// the sibling parts, the cache options for each kind, and whether default values exist.
	/// </summary>
	internal interface IChartHost
	{
		[System.Runtime.CompilerServices.SpecialName]
		ChartImpl GetChart();

		[System.Runtime.CompilerServices.SpecialName]
		string GetSeriesText();

		[System.Runtime.CompilerServices.SpecialName]
		void SetSeriesText(string text);

		/// <summary>
		/// GetValuesSeries uses this to reach the Values part, whose point count sizes the default
		/// sequences of auto categories and bubble sizes.
		/// </summary>
		ChartSeries GetSeries(SeriesDataKind kind);

		/// <summary>
		/// Called first in Recalculate, where it writes straight into the cacheOptions and
		/// categoryType fields that FillCache and the category branch then read.
		/// </summary>
		void GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryType);

		/// <summary>
		/// Asked for bubble sizes without a formula: true gives them the default sequence 1, 2, 3,
		/// ... and false drops their cache.
		/// </summary>
		bool HasDefaultValues(SeriesDataKind kind);

		/// <summary>
		/// When true and there is no formula, SetText and the BIFF series-text record go through
		/// the host's text instead of literalText.
		/// </summary>
		bool StoresSeriesText(SeriesDataKind kind);
	}

	/// <summary>Where the data comes from; the values are the BIFF BRAI rt field (Read/Write).</summary>
	internal enum SourceMode
	{
		/// <summary>
		/// Auto means no formula: for categories the cache is rebuilt as the sequence 1..n, with n
		/// taken from the Values part.
		/// </summary>
		Auto,
		Literal,
		/// <summary>
		/// Set whenever IsReferenceFormula accepts the stored formula. Only Reference caches are
		/// checked with ChartCache.IsCurrent in NeedsRefresh.
		/// </summary>
		Reference
	}

	/// <summary>
	/// The kind of values the cache holds; Number and String are the BIFF SERIES sdt values 1 and 3.
	/// </summary>
	internal enum SeriesValueType
	{
		/// <summary>
		/// Used for categories whose cache holds no number at all. In that case no numbers are
		/// derived from the cache.
		/// </summary>
		General = 0,
		Number = 1,
		String = 3
	}

	/// <summary>The data elements a series element may hold (numRef, numLit, strRef, strLit, multiLvlStrRef, v).</summary>
	[Flags]
	internal enum AllowedContent
	{
		/// <summary>
		/// GetAllowedContent picks a mask for each SeriesElement. ValueReader throws corrupt on a
		/// known child element that the mask does not allow.
		/// </summary>
		None = 0,
		NumberRef = 1,
		NumberLiteral = 2,
		StringRef = 4,
		StringLiteral = 8,
		MultiLevelStringRef = 16,
		Value = 32
	}

	/// <summary>The kinds of values found in a cache.</summary>
	[Flags]
	internal enum ValueKinds
	{
		/// <summary>
		/// The only flag. ChartCache.GetValueKinds sets it when any level-0 slot holds a number.
		/// </summary>
		Number = 1
	}

	/// <summary>
	/// Fixed at construction. It decides how formulas are validated, how Recalculate fills the
	/// cache and whether Invalidate and Write do their extra steps.
	/// </summary>
	private readonly SeriesDataKind kind;

	private ChartSeries.IChartHost host;

	/// <summary>
	/// Zero (Auto) after construction. ReadFormula and SetFormulaText set it from
	/// IsReferenceFormula, and Clear and StoreText set Literal.
	/// </summary>
	private SourceMode sourceMode;

	/// <summary>
	/// For categories this picks numRef versus strRef or multiLvlStrRef in WriteData. Readers set
	/// it before reading children so a ptCount keeps it through InitCache.
	/// </summary>
	private SeriesValueType dataMode;

	private CategoryKind categoryType;

	/// <summary>
	/// Written by the host in Recalculate and read by FillCache (Logarithmic, BlanksAsZero,
	/// ExtraValue).
	/// </summary>
	private CacheOptions cacheOptions;

	private ValueKinds valueKinds;

	/// <summary>
	/// Null means the format is linked to the source: WriteNumberFormat then writes General with
	/// sourceLinked true.
	/// </summary>
	private NumberFormat numberFormat;

	/// <summary>
	/// While stored, this object holds one use taken with AddUse. ReleaseFormula gives it back and
	/// clears the field.
	/// </summary>
	private Formula2 formula;

	/// <summary>
	/// One extra value slot that TotalCount adds. It exists only if the last FillCache ran with
	/// CacheOptions.ExtraValue.
	/// </summary>
	private FormulaCore.CalcValue extraValue;

	/// <summary>
	/// Null until a cache is needed. EnsureCache creates it lazily and ClearCache drops it together
	/// with extraValue.
	/// </summary>
	private ChartCache cache;

	/// <summary>
	/// The text used when there is no formula. StoreText turns null into an empty string, so
	/// HasTextValue becomes true even for empty text.
	/// </summary>
	private string literalText;

	/// <summary>
	/// The values Refresh saw last time. ResetCounters sets them to zero, so the next Refresh
	/// compares against zero.
	/// </summary>
	private long lastUniqueId;

	private int lastCalcCount;

	/// <summary>
	/// Set by Recalculate. It is true when the cache got points or the formula is not a reference,
	/// and always true when there is no formula.
	/// </summary>
	private bool hasValues;

	/// <summary>
	/// Set by a successful SetFormulaText. NeedsRefresh then forces a recalculation, and Refresh
	/// clears the flag.
	/// </summary>
	private bool formulaChanged;

	[System.Runtime.CompilerServices.SpecialName]
	internal CategoryKind GetCategoryType()
	{
		return categoryType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ValueKinds GetValueKinds()
	{
		return valueKinds;
	}

	/// <summary>
	/// Every workbook, sheet and engine accessor below goes through the host's chart, so host must
	/// not be null when they run.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ChartImpl GetWorkbookCalc()
	{
		return host.GetChart();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SeriesValueType GetDataMode()
	{
		return dataMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	/// <summary>
	/// True when the series formula is a reference (V0 formula.뽸()): after parentheses and
	/// attributes, a name, cell, area, 3D or error reference token, or a reference operator
	/// (union, intersection, range). Written from the token codes (BIFF ptg values) of 儍.쀉;
	/// no build holds the member. A name counts as a reference.
	/// </summary>
	private static bool IsReferenceFormula(Formula2 node)
	{
		// Parenthesis and attribute tokens are stepped over through their first child, so a
		// wrapped reference such as (A1:A3) still counts as a reference.
		while (node != null && (node.GetCode() == FormulaTokens.FormulaTokenCode.Paren || node.GetCode() == FormulaTokens.FormulaTokenCode.Attr))
			node = node.GetChild(0);
		if (node == null)
			return false;
		int code = (int)node.GetCode();
		if (code == (int)FormulaTokens.FormulaTokenCode.Isect || code == (int)FormulaTokens.FormulaTokenCode.Union || code == (int)FormulaTokens.FormulaTokenCode.Range)
			return true;
		// BIFF operand tokens lie in 0x20..0x7F. The low five bits remove the operand class, so
		// 0x24, 0x44 and 0x64 all become 0x04, a cell reference.
		if (code < 32 || code >= 128)
			return false;
		switch (code & 31)
		{
			case 0x03: // name
			case 0x04: // ref
			case 0x05: // area
			case 0x06: // mem area
			case 0x0A: // ref error
			case 0x0B: // area error
			case 0x0C: // relative ref
			case 0x0D: // relative area
			case 0x19: // external name
			case 0x1A: // 3D ref
			case 0x1B: // 3D area
			case 0x1C: // 3D ref error
			case 0x1D: // 3D area error
				return true;
		}
		return false;
	}

	/// <summary>
	/// What a candidate series formula gives (V0 result.븹(ref refs, out restricted, out invalid);
	/// no build holds the body): several areas (a union) and a text result. Guess from the result
	/// kinds of 凇 (匱.쟐 union, 匱.삾 text).
	/// </summary>
	private static void Classify(FormulaCore.FormulaResult value, out bool isMultiArea, out bool hasText)
	{
		// A null result is treated as Empty, so both flags end up false.
		FormulaCore.FormulaValueKind kind = value != null ? value.GetKind() : FormulaCore.FormulaValueKind.Empty;
		isMultiArea = kind == FormulaCore.FormulaValueKind.쟐;
		hasText = kind == FormulaCore.FormulaValueKind.Text;
	}

	internal CalcEngine GetFormulaContext()
	{
		return GetWorkbookCalc().GetChartObject();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasCachedValue()
	{
		return numberFormat != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasTextValue()
	{
		return literalText != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFormulaRef()
	{
		return formula != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasChartCache()
	{
		return cache != null;
	}

	/// <summary>
	/// True only when a cache exists and has more than one level. WriteData picks multiLvlStrRef
	/// for string categories on it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasDirtyCache()
	{
		if (HasChartCache())
		{
			return cache.IsMultiLevel();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsRefKind()
	{
		return kind == SeriesDataKind.Name;
	}

	/// <summary>
	/// A part without a cache reports one level.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int LevelCount()
	{
		if (!HasChartCache())
		{
			return 1;
		}
		return cache.LevelCount();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CacheOptions GetCacheOptions()
	{
		return cacheOptions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal NumberFormat GetNumberFormat()
	{
		return numberFormat;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetNumberFormat(NumberFormat value)
	{
		numberFormat = value;
	}

	/// <summary>
	/// Gives the chart's General format when the cache is missing or empty.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal NumberFormat FirstFormat()
	{
		return FormatAt(0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SourceMode GetSourceMode()
	{
		return sourceMode;
	}

	/// <summary>
	/// The cached points plus one when extraValue exists. For example, 5 cached points with an
	/// extra value give 6.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalCount()
	{
		int count = CachedCount();
		if (extraValue != null)
		{
			count++;
		}
		return count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int CachedCount()
	{
		if (!HasChartCache())
		{
			return 0;
		}
		return cache.Count();
	}

	/// <summary>
	/// TotalCount passed through ChartHelper.ClampToChartLimit.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int ScaledCount()
	{
		return ChartHelper.ClampToChartLimit(TotalCount());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartCache GetCache()
	{
		return cache;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasValues()
	{
		return hasValues;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Workbook GetWorkbookModel()
	{
		return GetWorkbookCalc().GetWorkbook();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal 꼖 GetWorkbookState()
	{
		return GetWorkbookCalc().GetWorkbookSet();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Worksheet GetSheet()
	{
		return GetWorkbookCalc().GetSheet();
	}

	/// <summary>
	/// The Conditional attribute removes calls to this method outside DEBUG builds. Inside them it
	/// only reaches the formula context through the host.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	internal void DebugCheck()
	{
		GetFormulaContext();
	}

	/// <summary>
	/// Brings the cache up to date before the values are read. It runs the recalculation only when
	/// something changed, so it can be called often.
	/// </summary>
	internal void Refresh()
	{
		꼖 state = GetWorkbookState();
		CalcEngine engine = state.calcEngine;
		int calcCount = engine.GetRecalcDepth();
		long uniqueId = state.NextUniqueId();
		// && binds tighter than ||. A counter change triggers a recalculation only when the engine
		// has no recalc pending, but NeedsRefresh triggers one even while a recalc is pending.
		if ((calcCount != lastCalcCount || uniqueId != lastUniqueId) && !engine.HasPendingRecalc() || NeedsRefresh())
		{
			Recalculate(formula);
			Invalidate();
			if (!engine.HasPendingRecalc())
			{
				// The calc count is saved only when no recalc is pending, so a later Refresh
				// compares again once that recalc is done.
				lastCalcCount = engine.CommitVersion();
			}
			// The id is read again after Recalculate and Invalidate, and the next Refresh compares
			// against this later value.
			lastUniqueId = state.NextUniqueId();
			formulaChanged = false;
		}
	}

	internal NumberFormat FormatAt(int index)
	{
		// A missing cache, or an index at or past its count, falls back to the chart's General
		// format.
		if (HasChartCache() && cache.Count() > index)
		{
			return cache.GetNumberFormat(index);
		}
		return GetWorkbookCalc().GetGeneralFormat();
	}

	/// <summary>
	/// Drops the formula's use and the cached values. The next Refresh then finds a formula-less
	/// part.
	/// </summary>
	internal void Detach(Worksheet sheet)
	{
		ReleaseFormula();
		ClearCache();
	}

	internal void Remap(FormulaCore.FormulaAdjuster remapper)
	{
		if (formula != null)
		{
			// The adjuster rewrites the formula relative to the series' sheet. ChangeFormula does
			// nothing if the same object comes back.
			ChangeFormula(remapper.AdjustFormulaAt(GetSheet(), 0, 0, 1, false, FormulaScope.Default, formula));
		}
	}

	internal void ResetCalcCount()
	{
		lastCalcCount = 0;
	}

	internal void UpdateSheetReference()
	{
		// V0 twin (sg__.33.cs): if the formula depends on its sheet, rebind it to the sheet's new
		// index. V1 binds again through the engine as 另.Relink does (guess: same step).
		if (formula != null && formula.DependsOnContext())
		{
			formula.Rebind(GetFormulaContext());
		}
	}

	/// <summary>
	/// Gives the use back through the formula context before clearing the field. Every path that
	/// drops a stored formula passes through here.
	/// </summary>
	private void ReleaseFormula()
	{
		if (formula != null)
		{
			formula.ReleaseUse(GetFormulaContext());
			formula = null;
		}
	}

	private void ChangeFormula(Formula2 newFormula)
	{
		// Compared by object identity, so an equal but different formula object is still swapped
		// in.
		if ((object)formula != (object)newFormula)
		{
			// The state is told about the old formula before the swap. The new one then takes its
			// use before the old use is released.
			GetWorkbookState().OnFormulaChanged((FormulaCore.IFormulaOwner)this, formula);
			if (newFormula != null)
			{
				newFormula.AddUse();
			}
			ReleaseFormula();
			formula = newFormula;
		}
	}

	/// <summary>
	/// The engine argument is not used; the swap goes through ChangeFormula with its use counting.
	/// </summary>
	void FormulaCore.IFormulaOwner.ReplaceFormula(CalcEngine engine, Formula2 newFormula)
	{
		ChangeFormula(newFormula);
	}

	/// <summary>
	/// Makes this part a copy of source in the target sheet and workbook. The formula and the
	/// number format are carried over, and the cache only for literal data.
	/// </summary>
	internal void CopyFrom(ChartSeries source, FormulaCore.CopyContext copier)
	{
		sourceMode = source.sourceMode;
		dataMode = source.dataMode;
		literalText = source.literalText;
		ReleaseFormula();
		if (source.formula != null)
		{
			// The copied formula gets its own reference, and the copier's engine ends the parse so
			// nothing from this copy carries into the next one (as ObjRecord's formula clone).
			formula = copier.CopyFormula(source.formula, 0, 0, 0, 0, FormulaScope.Default, GetSheet(), false);
			formula.AddUse();
			copier.GetTargetEngine().EndParse();
		}
		// Within one workbook the format object is shared. From another workbook it is interned
		// into this one.
		if (source.numberFormat != null)
		{
			Workbook model = GetWorkbookModel();
			Workbook sourceModel = source.GetWorkbookModel();
			if ((object)model != (object)sourceModel)
			{
				numberFormat = model.Ớ().Intern(source.numberFormat);
			}
			else
			{
				numberFormat = source.numberFormat;
			}
		}
		else
		{
			numberFormat = null;
		}
		// Only literal data keeps its cache. A Reference part has a formula and no cache after
		// this, so NeedsRefresh makes the next Refresh evaluate it in the new place.
		if (source.sourceMode == SourceMode.Literal && source.cache != null)
		{
			EnsureCache().CopyFrom(source.cache);
		}
		else
		{
			ClearCache();
		}
		// Zeroed counters make the next Refresh compare against zero instead of the source's
		// values.
		ResetCounters();
	}

	/// <summary>
	/// Marks the chart's series, layout and render as changed. A Name part does not do so.
	/// </summary>
	internal void Invalidate()
	{
		if (!IsRefKind())
		{
			GetWorkbookCalc().MarkChanged(ModifyTypeInternal.Series | ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
		}
	}

	internal void ResetCounters()
	{
		lastCalcCount = 0;
		lastUniqueId = 0L;
	}

	/// <summary>
	/// Returns to literal numeric data with no formula, text, cache or extra value. It sets the
	/// fields directly and does not go through ReleaseFormula.
	/// </summary>
	internal void Reset()
	{
		sourceMode = SourceMode.Literal;
		dataMode = SeriesValueType.Number;
		numberFormat = null;
		formula = null;
		cache = null;
		extraValue = null;
		literalText = null;
		ResetCounters();
	}

	/// <summary>
	/// Reads a numFmt element's attributes. sourceLinked starts as true, so the formatCode is
	/// ignored unless the element has sourceLinked="0".
	/// </summary>
	internal void ReadNumberFormat(StyleElementReader reader)
	{
		ChartSeries.FormatCodeReader handler = new ChartSeries.FormatCodeReader();
		handler.Reader = reader;
		handler.formatCode = "";
		handler.sourceLinked = true;
		handler.Reader.ForEachAttribute(new SimpleCallback(handler.Handle));
		if (handler.sourceLinked)
		{
			numberFormat = null;
			return;
		}
		// The code must resolve to a format; otherwise the file counts as corrupt.
		NumberFormat format = GetWorkbookCalc().FindFormat(handler.formatCode, true);
		if (format == null)
		{
			handler.Reader.ThrowCorrupt();
		}
		numberFormat = format;
	}

	/// <summary>
	/// The counterpart of ReadNumberFormat. With always set and no explicit format, it writes
	/// General with sourceLinked true, which reads back as null.
	/// </summary>
	internal void WriteNumberFormat(XmlPartWriter writer, bool always, bool extended = false)
	{
		bool hasFormat = numberFormat != null;
		if (!(hasFormat || always))
		{
			return;
		}
		writer.WriteStartElement(extended ? "cx" : "c", "numFmt");
		ChartImpl chart = GetWorkbookCalc();
		NumberFormat format;
		bool sourceLinked;
		if (hasFormat)
		{
			format = numberFormat;
			sourceLinked = false;
		}
		else
		{
			format = chart.GetGeneralFormat();
			sourceLinked = true;
		}
		EscapedNameBuffer formatCode = chart.GetFormatCode(format, true);
		writer.WriteTextAttribute("formatCode", ref formatCode);
		writer.WriteBoolAttribute("sourceLinked", sourceLinked);
		writer.WriteEndElement();
	}

	/// <summary>
	/// ValueReader dispatches each child element. The allowed mask decides which data elements
	/// throw corrupt for this element.
	/// </summary>
	internal void ReadData(StyleElementReader reader, SeriesElement element)
	{
		ChartSeries.ValueReader handler = new ChartSeries.ValueReader();
		handler.Reader = reader;
		handler.owner = this;
		handler.allowed = GetAllowedContent(element);
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	internal void WriteData(XmlPartWriter writer, SeriesElement element, string elementName)
	{
		GetAllowedContent(element);
		// Categories are written as numRef unless dataMode is String, and then as multiLvlStrRef
		// for a multi-level cache or strRef otherwise. Values always write numRef. Parts without a
		// formula write nothing, except literal text under Text.
		switch (element)
		{
		case SeriesElement.Categories:
			if (HasFormulaRef())
			{
				writer.WriteStartElement("c", elementName);
				switch (GetDataMode())
				{
				default:
					WriteNumRef(writer);
					break;
				case SeriesValueType.String:
					if (HasDirtyCache())
					{
						WriteMultiLevelRef(writer);
					}
					else
					{
						WriteStrRef(writer);
					}
					break;
				}
				writer.WriteEndElement();
			}
			break;
		case SeriesElement.Values:
			if (HasFormulaRef())
			{
				writer.WriteStartElement("c", elementName);
				WriteNumRef(writer);
				writer.WriteEndElement();
			}
			break;
		case SeriesElement.Text:
			// Text writes strRef when there is a formula. Otherwise it writes a plain v element
			// holding literalText.
			if (HasTextValue() || HasFormulaRef())
			{
				writer.WriteStartElement("c", elementName);
				if (HasFormulaRef())
				{
					WriteStrRef(writer);
				}
				else
				{
					writer.WriteTextElement("c", "v", literalText);
				}
				writer.WriteEndElement();
			}
			break;
		}
	}

	private void ReadNumRef(StyleElementReader reader)
	{
		ChartSeries.NumRefReader handler = new ChartSeries.NumRefReader();
		handler.Reader = reader;
		handler.owner = this;
		// dataMode is set before the children are read, because the ptCount handler passes the
		// current mode to InitCache.
		dataMode = SeriesValueType.Number;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	private void WriteNumRef(XmlPartWriter writer)
	{
		writer.WriteStartElement("c", "numRef");
		WriteFormula(writer, false);
		WriteNumCache(writer, "numCache");
		writer.WriteEndElement();
	}

	private void ReadNumCache(StyleElementReader reader)
	{
		ChartSeries.NumCacheReader handler = new ChartSeries.NumCacheReader();
		handler.Reader = reader;
		handler.owner = this;
		dataMode = SeriesValueType.Number;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	private void WriteNumCache(XmlPartWriter writer, string elementName)
	{
		writer.WriteStartElement("c", elementName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads one pt element when its idx falls inside the cache and skips the element otherwise.
	/// </summary>
	private void ReadNumPoint(StyleElementReader reader)
	{
		ChartSeries.PointValueReader handler = new ChartSeries.PointValueReader();
		handler.Reader = reader;
		handler.owner = this;
		if (ReadPointIndex(handler.Reader, out handler.index))
		{
			handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
		}
		else
		{
			handler.Reader.SkipElement();
		}
	}

	/// <summary>
	/// Reads the idx attribute, checks other attributes and ignores formatCode. It returns false
	/// when idx is missing or negative, when there is no cache, or when idx is at or past the cache
	/// count. For example, with ptCount 3, idx 3 is skipped.
	/// </summary>
	private bool ReadPointIndex(StyleElementReader reader, out int index)
	{
		index = -1;
		if (reader.GetReader().MoveToFirstAttribute())
		{
			do
			{
				switch (reader.CurrentLocalName())
				{
				case "idx":
					index = ((XmlPartReader)reader).ReadInt();
					break;
				default:
					((XmlPartReader)reader).CheckAttribute();
					break;
				case "formatCode":
					break;
				}
			}
			while (reader.GetReader().MoveToNextAttribute());
			// The reader is moved back to the element so its children can be read after the
			// attributes.
			reader.GetReader().MoveToElement();
		}
		if (index >= 0 && HasChartCache())
		{
			return index < cache.Count();
		}
		return false;
	}

	internal void ReadStrRef(StyleElementReader reader)
	{
		ChartSeries.StrRefReader handler = new ChartSeries.StrRefReader();
		handler.Reader = reader;
		handler.owner = this;
		// As with numbers, the mode is set before children so that ptCount keeps String.
		dataMode = SeriesValueType.String;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	internal void WriteStrRef(XmlPartWriter writer)
	{
		writer.WriteStartElement("c", "strRef");
		WriteFormula(writer, false);
		WriteStrCache(writer, "strCache");
		writer.WriteEndElement();
	}

	private void ReadStrCache(StyleElementReader reader)
	{
		ChartSeries.StrCacheReader handler = new ChartSeries.StrCacheReader();
		handler.Reader = reader;
		handler.owner = this;
		dataMode = SeriesValueType.String;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	private void WriteStrCache(XmlPartWriter writer, string elementName)
	{
		writer.WriteStartElement("c", elementName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The string counterpart of ReadNumPoint, with the same idx bounds check against the cache.
	/// </summary>
	private void ReadStrPoint(StyleElementReader reader)
	{
		ChartSeries.StrPointReader handler = new ChartSeries.StrPointReader();
		handler.Reader = reader;
		handler.owner = this;
		if (ReadPointIndex(handler.Reader, out handler.index))
		{
			handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
		}
		else
		{
			handler.Reader.SkipElement();
		}
	}

	private void ReadMultiLevelRef(StyleElementReader reader)
	{
		ChartSeries.MultiLevelRefReader handler = new ChartSeries.MultiLevelRefReader();
		handler.Reader = reader;
		handler.owner = this;
		// Multi-level category caches count as string data.
		dataMode = SeriesValueType.String;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	private void WriteMultiLevelRef(XmlPartWriter writer)
	{
		writer.WriteStartElement("c", "multiLvlStrRef");
		WriteFormula(writer, false);
		WriteMultiLevelCache(writer, "multiLvlStrCache");
		writer.WriteEndElement();
	}

	private void ReadMultiLevelCache(StyleElementReader reader)
	{
		ChartSeries.MultiLevelCacheReader handler = new ChartSeries.MultiLevelCacheReader();
		handler.Reader = reader;
		handler.owner = this;
		dataMode = SeriesValueType.String;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	private void WriteMultiLevelCache(XmlPartWriter writer, string elementName)
	{
		writer.WriteStartElement("c", elementName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each pt under a lvl element goes through ReadStrPoint with the same idx check.
	/// </summary>
	private void ReadLevel(StyleElementReader reader)
	{
		ChartSeries.LevelPointReader handler = new ChartSeries.LevelPointReader();
		handler.Reader = reader;
		handler.owner = this;
		handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
	}

	/// <summary>
	/// Parses the text of an f element and stores it as the formula with one use. The text is read
	/// in A1 unless the workbook's formulas are R1C1, in which case the engine host's style is
	/// used.
	/// </summary>
	private void ReadFormula(StyleElementReader reader, bool attributesRead = false)
	{
		if (!attributesRead)
		{
			reader.ForEachAttribute(new SimpleCallback(reader.NoOp));
		}
		string formulaText = reader.ReadElementText();
		bool parsed = false;
		Formula2 newFormula = null;
		CalcEngine engine = GetFormulaContext();
		try
		{
			SpreadsheetGear.ReferenceStyle referenceStyle;
			// 坪.셳(): the workbook's formulas are in R1C1 (the set's reference style), a V1 member (V0 twin: workbook.빚()).
			if (GetWorkbookModel().IsR1C1())
			{
				referenceStyle = engine.Host.GetReferenceStyle();
			}
			else
			{
				referenceStyle = SpreadsheetGear.ReferenceStyle.A1;
			}
			newFormula = ParseFormula(engine, reader.GetDefaultMode(), formulaText, referenceStyle);
			if (newFormula != null)
			{
				newFormula.AddUse();
				parsed = true;
			}
		}
		finally
		{
			// EndParse runs even when parsing throws. A formula that was parsed but not kept gives
			// its use back.
			engine.EndParse();
			if (newFormula != null)
			{
				if (parsed)
				{
					formula = newFormula;
					if (IsReferenceFormula(formula))
					{
						sourceMode = SourceMode.Reference;
					}
					else
					{
						sourceMode = SourceMode.Literal;
					}
				}
				else
				{
					newFormula.ReleaseUse(engine);
				}
			}
		}
		// Missing or empty text leaves the part without a new formula and is not an error.
		// Non-empty text that does not parse makes the file corrupt.
		if (!parsed && formulaText != null && formulaText.Length != 0)
		{
			reader.ThrowCorrupt();
		}
	}

	private void WriteFormula(XmlPartWriter writer, bool extended = false)
	{
		// Formulas are always stored in A1 style, whatever reference style the workbook displays
		// (the reader parses A1 unless the workbook's formulas are R1C1, as defined names do).
		string formulaText = FormatFormula(GetFormulaContext(), formula, SpreadsheetGear.ReferenceStyle.A1);
		writer.WriteTextElement(extended ? "cx" : "c", "f", formulaText);
	}

	/// <summary>
	/// For example, Values gives NumberLiteral | NumberRef, so a strRef under a val element throws
	/// corrupt, while an unknown element is only skipped.
	/// </summary>
	private AllowedContent GetAllowedContent(SeriesElement element)
	{
		AllowedContent result = AllowedContent.None;
		switch (element)
		{
		case SeriesElement.Categories:
			result = AllowedContent.MultiLevelStringRef | AllowedContent.NumberLiteral | AllowedContent.NumberRef | AllowedContent.StringLiteral | AllowedContent.StringRef;
			break;
		case SeriesElement.Values:
			result = AllowedContent.NumberLiteral | AllowedContent.NumberRef;
			break;
		case SeriesElement.Text:
			result = (AllowedContent.StringRef | AllowedContent.Value);
			break;
		}
		return result;
	}

	/// <summary>
	/// The BIFF record reads as one byte for the source mode, then flags whose bit 0 means a number
	/// format follows. Otherwise two bytes of format id are skipped. Then comes the formula token
	/// length, where 0 means no formula.
	/// </summary>
	internal void Read(BiffRecordStream stream, SeriesDataKind dataKind)
	{
		sourceMode = (SourceMode)((BiffStreamBase)stream).ReadByte();
		if ((((BiffStreamBase)stream).ReadUInt16() & 1) != 0)
		{
			numberFormat = stream.Workbook.Ớ().GetFromRecord(stream);
		}
		else
		{
			stream.Skip(2);
			numberFormat = null;
		}
		int length = ((BiffStreamBase)stream).ReadUInt16();
		if (length != 0)
		{
			// The parsed formula takes one use here, the same as formulas parsed from XML.
			formula = stream.Document.calcEngine.ParseFormula(length, stream, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, stream.CurrentContext, true, false, false, false);
			formula.AddUse();
		}
		else
		{
			formula = null;
		}
	}

	/// <summary>
	/// Writes the record read by Read, starting with the kind byte. The format id is 0 without a
	/// format. The formula's main tokens follow their length, and any extra token data goes after
	/// them.
	/// </summary>
	internal void Write(BiffRecordStream stream)
	{
		stream.BeginRecord(BiffRecordStream.RecordType.Ai);
		stream.WriteByte((int)kind);
		stream.WriteByte((int)sourceMode);
		ushort flags = 0;
		if (numberFormat != null)
		{
			flags += 1;
		}
		((BiffStreamBase)stream).WriteUInt16(flags);
		((BiffStreamBase)stream).WriteUInt16((numberFormat != null) ? numberFormat.GetFormatId() : 0);
		if (formula != null)
		{
			FormulaCore.FormulaTokens.TokenWriter main = default(FormulaCore.FormulaTokens.TokenWriter);
			FormulaCore.FormulaTokens.TokenWriter extra = default(FormulaCore.FormulaTokens.TokenWriter);
			stream.Document.calcEngine.Compile(formula, false, false, out main, out extra);
			((BiffStreamBase)stream).WriteUInt16(main.GetLength());
			stream.Write(main.GetBuffer(), 0, main.GetLength());
			if (extra.GetLength() != 0)
			{
				stream.Write(extra.GetBuffer(), 0, extra.GetLength());
			}
		}
		else
		{
			((BiffStreamBase)stream).WriteUInt16(0);
		}
		stream.EndRecord();
		// Only the Name part goes on to write a series-text record, and only when the text is not
		// empty.
		if (!IsRefKind())
		{
			return;
		}
		string seriesText;
		// Without a formula, the host's text is used when the host stores it. Otherwise the text
		// comes from GetDisplayText, which is the cached values joined with spaces or the literal
		// text.
		if (!HasFormulaRef() && host.StoresSeriesText(kind))
		{
			seriesText = host.GetSeriesText();
		}
		else
		{
			seriesText = GetDisplayText();
		}
		if (seriesText != null && seriesText.Length > 0)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.SeriesText);
			((BiffStreamBase)stream).WriteUInt16(0);
			stream.TextBuilder.SetText(seriesText);
			GetWorkbookCalc().WriteBiffString(stream, ref stream.TextBuilder);
			stream.EndRecord();
		}
	}

	/// <summary>
	/// The first 16-bit field is read and discarded. The point index comes from the caller rather
	/// than from the record.
	/// </summary>
	internal void ReadBlankPoint(BiffRecordStream stream, int index)
	{
		((BiffStreamBase)stream).ReadUInt16();
		// The point index comes from the caller. Values that GetValue returns as null are skipped
		// rather than set.
		FormulaCore.CalcValue value = cache.GetValue(index);
		if (value != null)
		{
			value.SetEmpty();
		}
	}

	/// <summary>
	/// A zero isError byte makes code a boolean, where code 1 is true. Otherwise code is taken as a
	/// cell error code and mapped through Worksheet.ToValueError.
	/// </summary>
	internal void ReadBoolOrErrorPoint(BiffRecordStream stream, int index)
	{
		((BiffStreamBase)stream).ReadUInt16();
		byte code = ((BiffStreamBase)stream).ReadByte();
		byte isError = ((BiffStreamBase)stream).ReadByte();
		FormulaCore.CalcValue value = cache.GetValue(index);
		if (value != null)
		{
			if (isError == 0)
			{
				value.SetValue(code == 1);
			}
			else
			{
				value.SetValue(Worksheet.ToValueError((CellErrorCode)code));
			}
		}
	}

	internal void ReadStringPoint(BiffRecordStream stream, int index)
	{
		((BiffStreamBase)stream).ReadUInt16();
		// The string is read before the slot is looked up, so the stream moves past it even when
		// the index falls outside the cache.
		stream.ReadString(ref stream.TextBuilder);
		FormulaCore.CalcValue value = cache.GetValue(index);
		if (value != null)
		{
			value.SetValue(ref stream.TextBuilder);
		}
	}

	internal void ReadNumberPoint(BiffRecordStream stream, int index)
	{
		((BiffStreamBase)stream).ReadUInt16();
		// A number for an index outside the cache is not read here; the slot lookup returns null.
		FormulaCore.CalcValue value = cache.GetValue(index);
		if (value != null)
		{
			value.ReadNumberFrom(stream, 0);
		}
	}

	internal void ReadFormatRecord(BiffRecordStream stream)
	{
		numberFormat = stream.Workbook.Ớ().GetFromRecord(stream);
	}

	/// <summary>
	/// Writes a format record only for an explicit format. A source-linked part writes nothing.
	/// </summary>
	internal void WriteFormatRecord(BiffRecordStream stream)
	{
		if (numberFormat != null)
		{
			stream.BeginRecord(BiffRecordStream.RecordType.IFmtRecord);
			((BiffStreamBase)stream).WriteUInt16(numberFormat.GetFormatId());
			stream.EndRecord();
		}
	}

	/// <summary>
	/// With a formula, the text goes into level-0 slot 0, and a 1x1 cache is made first if none
	/// exists. Without one, it goes to the host or to literalText. Either way, dataMode becomes
	/// String.
	/// </summary>
	internal void SetText(string value)
	{
		if (HasFormulaRef())
		{
			if (!HasChartCache())
			{
				ResizeCache(1, 1, 1);
			}
			cache.GetValue(0).SetValue(value);
		}
		else if (host.StoresSeriesText(kind))
		{
			host.SetSeriesText(value);
		}
		else
		{
			literalText = value;
		}
		dataMode = SeriesValueType.String;
	}

	/// <summary>
	/// Returns the formula with a leading "=", or else the literal text, or else "".
	/// </summary>
	internal string GetFormulaOrText()
	{
		if (HasFormulaRef())
		{
			return GetFormulaText();
		}
		if (HasTextValue())
		{
			return literalText;
		}
		return "";
	}

	/// <summary>
	/// Uses the engine host's reference style, unlike WriteFormula, which always uses A1. An empty
	/// result gets no "=".
	/// </summary>
	internal string GetFormulaText()
	{
		CalcEngine engine = GetFormulaContext();
		string text = FormatFormula(engine, formula, engine.Host.GetReferenceStyle());
		if (text.Length > 0)
		{
			text = "=" + text;
		}
		return text;
	}

	/// <summary>
	/// With a formula, every cached level-0 value is formatted with its number format and separated
	/// by one space. For example, 1 and "a" give "1 a". Without a formula it returns literalText.
	/// </summary>
	internal string GetDisplayText()
	{
		if (formula != null)
		{
			ChartImpl chart = GetWorkbookCalc();
			// The same workbook-set address buffer is used by FormatFormula. It is cleared first
			// and turned into a string before returning, so the two must not be nested.
			EscapedNameBuffer buffer = chart.GetWorkbookSet().addressBuffer;
			buffer.SetLength(0);
			int count = cache.Count();
			for (int i = 0; i < count; i++)
			{
				FormulaCore.CalcValue value = cache.GetValue(i);
				NumberFormat format = cache.GetNumberFormat(i);
				chart.AppendFormattedValue(value, format, ref buffer);
				if (i < count - 1)
				{
					buffer.Append(' ');
				}
			}
			return ((object)buffer).ToString();
		}
		return literalText;
	}

	internal void SetHost(ChartSeries.IChartHost newHost)
	{
		host = newHost;
	}

	/// <summary>
	/// A positive count makes a one-level cache of count empty slots. Zero or less drops the cache;
	/// the XML readers reject negative counts before calling this.
	/// </summary>
	internal void InitCache(SeriesValueType mode, int count)
	{
		dataMode = mode;
		if (count > 0)
		{
			ResizeCache(1, count, 1);
		}
		else
		{
			ClearCache();
		}
	}

	/// <summary>
	/// Leaves the part as literal numeric data with no formula, text, cache or extra value.
	/// </summary>
	internal void Clear()
	{
		ClearCache();
		ReleaseFormula();
		literalText = null;
		sourceMode = SourceMode.Literal;
		dataMode = SeriesValueType.Number;
	}

	/// <summary>
	/// Clearing categories sets them to Auto so the default sequence follows the values. Other
	/// kinds become empty literal data.
	/// </summary>
	internal void ClearData()
	{
		if (kind == SeriesDataKind.Categories)
		{
			SetAutomatic();
		}
		else
		{
			Clear();
		}
	}

	internal void SetAutomatic()
	{
		Clear();
		sourceMode = SourceMode.Auto;
	}

	/// <summary>
	/// Null clears the data only when allowEmpty is set. A string is treated as formula text, and a
	/// range becomes its address. Numeric types and bool go through SetNumber, so (short)3 becomes
	/// {3} and true becomes {1}. Any other type throws.
	/// </summary>
	internal void SetValue(object value, bool allowEmpty)
	{
		if (allowEmpty && value == null)
		{
			ClearData();
			return;
		}
		if (value is string)
		{
			SetFormulaText((string)value, allowEmpty);
			return;
		}
		if (value is SpreadsheetGear.IRange)
		{
			SpreadsheetGear.IRange range = (SpreadsheetGear.IRange)value;
			// The address always carries its sheet, also on the chart's own sheet: a series
			// formula is saved as it stands (c:f), and a file's series formula names its sheet.
			SetFormulaText(range.GetAddress(true, true, GetWorkbookState().GetReferenceStyle(), true, null), allowEmpty);
			return;
		}
		if (value is double)
		{
			SetNumber((double)value);
			return;
		}
		if (value is int)
		{
			SetNumber((double)(int)value);
			return;
		}
		if (value is bool)
		{
			SetNumber((bool)value ? 1.0 : 0.0);
			return;
		}
		if (value is decimal)
		{
			SetNumber((double)(decimal)value);
			return;
		}
		if (value is long)
		{
			SetNumber((double)(long)value);
			return;
		}
		if (value is short)
		{
			SetNumber((double)(short)value);
			return;
		}
		if (value is float)
		{
			SetNumber((double)(float)value);
			return;
		}
		if (value is byte)
		{
			SetNumber((double)(byte)value);
			return;
		}
		ChartHelper.ThrowInvalidOperation("Invalid data value type.");
	}

	/// <summary>
	/// Parses value with the host's locale and reference style and evaluates it on the series'
	/// sheet. The result is checked against the kind before the old formula is replaced, so a
	/// rejected formula leaves the old data untouched.
	/// </summary>
	internal void SetFormulaText(string value, bool allowEmpty)
	{
		if (allowEmpty && (value == null || value.Length == 0))
		{
			ClearData();
		}
		else
		{
			bool valid = false;
			Formula2 newFormula = null;
			CalcEngine engine = GetFormulaContext();
			try
			{
				꼖 hostState = engine.Host;
				newFormula = ParseFormula(engine, hostState.GetLocale(), value, hostState.GetReferenceStyle());
				if (newFormula != null)
				{
					newFormula.AddUse();
					CalcEngine.CompilerState compilerState = engine.GetFrame();
					Classify(engine.Evaluate(GetSheet(), newFormula, 0, 0, false), out var isMultiArea, out var hasText);
					// Name rejects a multi-area result and a text result. Categories accept any
					// result, and Values and BubbleSizes reject a text result. A kind not listed
					// here stays invalid.
					switch (kind)
					{
					case SeriesDataKind.Name:
						valid = !isMultiArea && !hasText;
						break;
					case SeriesDataKind.Categories:
						valid = true;
						break;
					case SeriesDataKind.Values:
					case SeriesDataKind.BubbleSizes:
						valid = !hasText;
						break;
					}
				}
			}
			finally
			{
				// EndParse always runs. On success the old formula's use is released and the
				// literal text is dropped. On failure the new formula's use is given back before
				// the exception is thrown.
				engine.EndParse();
				if (newFormula != null)
				{
					if (valid)
					{
						ReleaseFormula();
						formula = newFormula;
						literalText = null;
						if (IsReferenceFormula(formula))
						{
							sourceMode = SourceMode.Reference;
						}
						else
						{
							sourceMode = SourceMode.Literal;
						}
						formulaChanged = true;
					}
					else
					{
						newFormula.ReleaseUse(engine);
					}
				}
			}
			if (!valid)
			{
				ChartHelper.ThrowInvalidOperation("Invalid formula.");
			}
		}
		// Runs both after clearing empty input and after a successful change.
		Invalidate();
	}

	/// <summary>
	/// ChartHelper.IsFormula decides between parsing value as a formula and storing it as literal
	/// text, which drops the formula and the cache.
	/// </summary>
	internal void SetTextOrFormula(string value, bool allowEmpty)
	{
		if (allowEmpty && (value == null || value.Length == 0))
		{
			ClearData();
		}
		else if (ChartHelper.IsFormula(value))
		{
			SetFormulaText(value, allowEmpty);
		}
		else
		{
			SetLiteralText(value);
		}
	}

	internal void SetNumber(double value)
	{
		// A number is stored as a one-element array-constant formula, for example 2.5 becomes
		// "{2.5}", written with the decimal separator of the workbook set's culture, which
		// SetFormulaText parses with. The fields below then mark it as literal numeric data,
		// overriding what SetFormulaText chose.
		string text = "{" + value.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('.', GetFormulaContext().Host.GetLocale().DecimalSeparator()) + "}";
		SetFormulaText(text, false);
		literalText = null;
		sourceMode = SourceMode.Literal;
		dataMode = SeriesValueType.Number;
	}

	/// <summary>
	/// A null value is stored as an empty string by StoreText.
	/// </summary>
	internal void SetLiteralText(string value)
	{
		ClearCache();
		ReleaseFormula();
		StoreText(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool NeedsRefresh()
	{
		if (formulaChanged)
		{
			return true;
		}
		if (HasFormulaRef())
		{
			if (HasChartCache())
			{
				if (sourceMode == SourceMode.Reference)
				{
					return !cache.IsCurrent();
				}
			}
			else
			{
				return true;
			}
		}
		return NeedsDefaultRefresh();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool NeedsDefaultRefresh()
	{
		if (!HasFormulaRef())
		{
			switch (kind)
			{
			case SeriesDataKind.Categories:
				if (sourceMode == SourceMode.Auto)
				{
					// ValuesCount refreshes the Values part first, so its count is current when
					// compared.
					return !HasChartCache() || !cache.IsSequence() || cache.Count() != ValuesCount();
				}
				break;
			case SeriesDataKind.BubbleSizes:
				if (!HasChartCache() && host.HasDefaultValues(kind))
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	private void Recalculate(Formula2 source)
	{
		// The options are fetched first because every FillCache below reads them.
		host.GetCacheOptions(kind, out cacheOptions, out categoryType);
		if (source != null)
		{
			EnsureCache();
			// Hidden cells are left out only for non-Name parts of a chart that plots visible
			// cells only.
			bool visibleOnly = !IsRefKind() && GetWorkbookCalc().GetPlotVisibleOnly();
			GetFormulaContext().EvaluateForChart(GetSheet(), source, cache, visibleOnly, int.MaxValue);
			bool multiLevel = cache.IsMultiLevel();
			// An array constant such as {1} counts as having values even when it gives no points.
			// An empty reference does not.
			hasValues = cache.Count() > 0 || !IsReferenceFormula(source);
			switch (kind)
			{
			case SeriesDataKind.Name:
				dataMode = SeriesValueType.String;
				break;
			case SeriesDataKind.Categories:
				// Auto categories derive numbers only when some point is a number. Value
				// categories always derive them, and Time is handled as commented below.
				switch (GetCategoryType())
				{
				case CategoryKind.Auto:
				{
					valueKinds = cache.GetValueKinds();
					bool numeric = (valueKinds & ValueKinds.Number) != 0;
					dataMode = (numeric ? SeriesValueType.Number : SeriesValueType.General);
					if (numeric)
					{
						FillCache(true);
					}
					break;
				}
				case CategoryKind.Value:
					FillCache(true);
					dataMode = SeriesValueType.Number;
					break;
				case CategoryKind.Time:
				{
					valueKinds = cache.GetValueKinds();
					bool numeric = (valueKinds & ValueKinds.Number) != 0;
					dataMode = (numeric ? SeriesValueType.Number : SeriesValueType.General);
					// Time categories fall back to default sequence values when the data is
					// non-numeric, multi-level or empty. Only numeric data, such as dates, gets
					// filled from the cache.
					if (!numeric || multiLevel || !hasValues)
					{
						FillDefaults(true);
					}
					else
					{
						FillCache(true);
					}
					break;
				}
				}
				break;
			case SeriesDataKind.Values:
			case SeriesDataKind.BubbleSizes:
				FillCache(true);
				dataMode = SeriesValueType.Number;
				break;
			}
			return;
		}
		// Without a formula the part always counts as having values. Auto categories get the
		// default sequence, and other literal data re-derives its numbers with fromFormula false,
		// so text slots read from a file are parsed as numbers.
		hasValues = true;
		switch (kind)
		{
		case SeriesDataKind.Categories:
			if (sourceMode == SourceMode.Auto)
			{
				FillDefaults(true);
				dataMode = SeriesValueType.Number;
			}
			else
			{
				FillCache(false);
			}
			break;
		case SeriesDataKind.Values:
			FillCache(false);
			break;
		case SeriesDataKind.BubbleSizes:
			// Default bubble sizes are made only when no cache exists yet. Without host defaults
			// the cache is dropped.
			if (host.HasDefaultValues(kind))
			{
				if (!HasChartCache())
				{
					FillDefaults(false);
					dataMode = SeriesValueType.Number;
				}
				else
				{
					FillCache(false);
				}
			}
			else
			{
				ClearCache();
			}
			break;
		case SeriesDataKind.Name:
			break;
		}
	}

	/// <summary>
	/// Null or empty text returns null without calling the engine. The state's isDirty flag is set
	/// for the parse and put back in finally, even when the parse throws.
	/// </summary>
	private Formula2 ParseFormula(CalcEngine engine, WorkbookCulture context, string formulaText, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		if (formulaText != null && formulaText.Length != 0)
		{
			Worksheet sheet = GetSheet();
			꼖 state = GetWorkbookState();
			bool wasDirty = state.isDirty;
			state.isDirty = true;
			try
			{
				Formula2 parsed = engine.Parse(context, formulaText, sheet, 0, 0, FormulaScope.Default, referenceStyle, sheet, (CalcEngine.FormulaParser.ExecState)2 /* V0 parse mode rp.빏 (3rd), the chart text mode; as Worksheet.EvaluateValue */, false, false, false, false);
				if (parsed != null)
				{
					// The parsed formula is made invariant before it is returned, so callers only
					// ever hold the invariant form.
					// V0 parsed.븹(calc): the engine's shared (interned) form (guess).
					parsed = engine.InternAlways(parsed);
				}
				return parsed;
			}
			finally
			{
				state.isDirty = wasDirty;
			}
		}
		return null;
	}

	/// <summary>
	/// Writes into the shared address buffer and returns "" when the formula is null or writes
	/// nothing. Otherwise it returns a copy of the buffer.
	/// </summary>
	private string FormatFormula(CalcEngine engine, Formula2 source, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		꼖 state = GetWorkbookState();
		state.addressBuffer.SetLength(0);
		if (source != null)
		{
			engine.WriteFormula(ref state.calcEngine.GetFrame().state, GetSheet(), 0, 0, source, referenceStyle, ref state.addressBuffer);
		}
		if (state.addressBuffer.Length() == 0)
		{
			return "";
		}
		return ((object)state.addressBuffer).ToString();
	}

	/// <summary>
	/// The Values part is refreshed before it is returned, so its counts reflect current data.
	/// </summary>
	private ChartSeries GetValuesSeries()
	{
		ChartSeries values = host.GetSeries(SeriesDataKind.Values);
		values.Refresh();
		return values;
	}

	private int ValuesCount()
	{
		return GetValuesSeries().TotalCount();
	}

	private void EnsureExtraValue()
	{
		if (extraValue == null)
		{
			extraValue = new FormulaCore.CalcValue(false);
		}
	}

	/// <summary>
	/// The cache is tied to the workbook, which it uses for the General fallback and for interning
	/// formats.
	/// </summary>
	private ChartCache EnsureCache()
	{
		if (!HasChartCache())
		{
			cache = new ChartCache(GetWorkbookModel());
		}
		return cache;
	}

	private void ResizeCache(int levels, int count, int width)
	{
		EnsureCache().Resize(levels, count, width);
	}

	/// <summary>
	/// Does nothing without a cache. The frame's sheet is set so text can be parsed in the sheet's
	/// context and is reset to null afterwards. extraValue follows the ExtraValue option.
	/// </summary>
	private void FillCache(bool fromFormula)
	{
		if (HasChartCache())
		{
			CacheOptions options = GetCacheOptions();
			CalcEngine.CompilerState compilerState = GetFormulaContext().GetFrame();
			compilerState.state.SetSheet(GetSheet());
			cache.Fill(ref compilerState.state, options, fromFormula);
			if ((options & CacheOptions.ExtraValue) != 0)
			{
				EnsureExtraValue();
			}
			else
			{
				ClearExtraValue();
			}
			compilerState.state.SetSheet((Worksheet)null);
		}
	}

	/// <summary>
	/// Sizes a one-level cache to the Values part's TotalCount. For example, 4 values give the
	/// categories 1, 2, 3 and 4.
	/// </summary>
	private void FillDefaults(bool fromFormula)
	{
		int count = ValuesCount();
		ResizeCache(1, count, 1);
		cache.FillDefaults(fromFormula);
	}

	private void ClearExtraValue()
	{
		extraValue = null;
	}

	internal void ClearCache()
	{
		cache = null;
		ClearExtraValue();
	}

	private void StoreText(string value)
	{
		if (value == null)
		{
			value = "";
		}
		literalText = value;
		sourceMode = SourceMode.Literal;
		dataMode = SeriesValueType.String;
	}

	/// <summary>
	/// Only host and kind are set. sourceMode therefore starts as Auto and dataMode as General,
	/// their zero values.
	/// </summary>
	internal ChartSeries(ChartSeries.IChartHost chartHost, SeriesDataKind dataKind)
	{
		host = chartHost;
		kind = dataKind;
	}

	/// <summary>
	/// Attribute callback for numFmt. Attributes other than formatCode and sourceLinked are checked
	/// by the reader.
	/// </summary>
	private sealed class FormatCodeReader
	{
		public StyleElementReader Reader;

		public string formatCode;

		public bool sourceLinked;

		internal void Handle()
		{
			switch (Reader.CurrentLocalName())
			{
			case "formatCode":
				formatCode = Reader.GetValue();
				return;
			case "sourceLinked":
				sourceLinked = ((XmlPartReader)Reader).ReadBoolean();
				return;
			default:
				((XmlPartReader)Reader).CheckAttribute();
				return;
			}
		}
	}

	private sealed class ValueReader
	{
		public StyleElementReader Reader;

		public AllowedContent allowed;

		public ChartSeries owner;

		/// <summary>
		/// An unknown child element is skipped. A known data element that the mask does not allow
		/// falls out of the switch and throws corrupt.
		/// </summary>
		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "numRef":
				if ((allowed & AllowedContent.NumberRef) != 0)
				{
					owner.ReadNumRef(Reader);
					return;
				}
				break;
			case "numLit":
				if ((allowed & AllowedContent.NumberLiteral) != 0)
				{
					owner.ReadNumCache(Reader);
					return;
				}
				break;
			case "strRef":
				if ((allowed & AllowedContent.StringRef) != 0)
				{
					owner.ReadStrRef(Reader);
					return;
				}
				break;
			case "strLit":
				if ((allowed & AllowedContent.StringLiteral) != 0)
				{
					owner.ReadStrCache(Reader);
					return;
				}
				break;
			case "multiLvlStrRef":
				if ((allowed & AllowedContent.MultiLevelStringRef) != 0)
				{
					owner.ReadMultiLevelRef(Reader);
					return;
				}
				break;
			case "v":
				if ((allowed & AllowedContent.Value) != 0)
				{
					string value = Reader.ReadElementText();
					// A v element stores its text as literal data.
					owner.StoreText(value);
					return;
				}
				break;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
			Reader.ThrowCorrupt();
		}
	}

	private sealed class NumRefReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		/// <summary>
		/// Handles the f and numCache children of numRef. Everything else, extLst included, is
		/// skipped.
		/// </summary>
		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "f":
				owner.ReadFormula(Reader, false);
				return;
			case "numCache":
				owner.ReadNumCache(Reader);
				return;
			case "extLst":
				Reader.SkipElement();
				return;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
		}
	}

	private sealed class NumCacheReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		/// <summary>
		/// The formatCode child is skipped, so points keep no per-point format from the file.
		/// ptCount sizes the cache with the current dataMode; a negative count is corrupt and zero
		/// drops the cache.
		/// </summary>
		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "formatCode":
				Reader.SkipElement();
				return;
			case "ptCount":
				break;
			case "pt":
				owner.ReadNumPoint(Reader);
				return;
			case "extLst":
				Reader.SkipElement();
				return;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
			int count = ((XmlPartReader)Reader).ReadIntVal();
			if (count < 0)
			{
				Reader.ThrowCorrupt();
			}
			owner.InitCache(owner.dataMode, count);
		}
	}

	private sealed class PointValueReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		public int index;

		/// <summary>
		/// The index was already checked by ReadPointIndex. The v element is read into the level-0
		/// slot by CalcValue.ReadFrom.
		/// </summary>
		internal void Handle()
		{
			if (Reader.LocalName() == "v")
			{
				owner.cache.GetValue(index).ReadFrom(Reader);
				return;
			}
			((XmlPartReader)Reader).SkipElement();
		}
	}

	private sealed class StrRefReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "f":
				owner.ReadFormula(Reader, false);
				return;
			case "strCache":
				owner.ReadStrCache(Reader);
				return;
			case "extLst":
				Reader.SkipElement();
				return;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
		}
	}

	private sealed class StrCacheReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		/// <summary>
		/// Like NumCacheReader but with no formatCode child. ptCount sizes the cache and pt points
		/// go through ReadStrPoint.
		/// </summary>
		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "ptCount":
				break;
			case "pt":
				owner.ReadStrPoint(Reader);
				return;
			case "extLst":
				Reader.SkipElement();
				return;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
			int count = ((XmlPartReader)Reader).ReadIntVal();
			if (count < 0)
			{
				Reader.ThrowCorrupt();
			}
			owner.InitCache(owner.dataMode, count);
		}
	}

	private sealed class StrPointReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		public int index;

		internal void Handle()
		{
			if (Reader.LocalName() == "v")
			{
				string value = Reader.ReadElementText();
				// The text is stored as-is and is not parsed as a number here. Fill parses it
				// later when fromFormula is false.
				owner.cache.GetValue(index).SetValue(value);
				return;
			}
			((XmlPartReader)Reader).SkipElement();
		}
	}

	private sealed class MultiLevelRefReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "f":
				owner.ReadFormula(Reader, false);
				return;
			case "multiLvlStrCache":
				owner.ReadMultiLevelCache(Reader);
				return;
			case "extLst":
				Reader.SkipElement();
				return;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
		}
	}

	private sealed class MultiLevelCacheReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		/// <summary>
		/// ptCount sizes a one-level cache, and each lvl element is read by ReadLevel.
		/// </summary>
		internal void Handle()
		{
			switch (Reader.LocalName())
			{
			case "ptCount":
				break;
			case "lvl":
				owner.ReadLevel(Reader);
				return;
			case "extLst":
				Reader.SkipElement();
				return;
			default:
				((XmlPartReader)Reader).SkipElement();
				return;
			}
			int count = ((XmlPartReader)Reader).ReadIntVal();
			if (count < 0)
			{
				Reader.ThrowCorrupt();
			}
			owner.InitCache(owner.dataMode, count);
		}
	}

	private sealed class LevelPointReader
	{
		public StyleElementReader Reader;

		public ChartSeries owner;

		internal void Handle()
		{
			// Only pt children count inside a level; everything else is skipped.
			if (Reader.LocalName() == "pt")
			{
				owner.ReadStrPoint(Reader);
				return;
			}
			((XmlPartReader)Reader).SkipElement();
		}
	}

	/// <summary>
	/// The values of one series part as the chart last read them: a grid of levels by points of
	/// value slots, each point with its number format, and the numbers and plot states that Fill
	/// derives from level 0.
	/// </summary>
	internal sealed class ChartCache
	{
		/// <summary>
		/// Used for the General fallback in GetNumberFormat and to intern formats copied from
		/// another workbook.
		/// </summary>
		private readonly Workbook workbook;

		private int levels;

		private int count;

		/// <summary>
		/// The slots are stored level by level: (level, point) sits at level * count + point. For
		/// example, with count 4, level 1 point 2 is slot 6.
		/// </summary>
		private FormulaCore.CalcValue[] values = new FormulaCore.CalcValue[0];

		/// <summary>
		/// Holds one entry per point; null reads as General.
		/// </summary>
		private NumberFormat[] formats = new NumberFormat[0];

		/// <summary>
		/// numbers and states hold the level-0 values only, as derived by Fill, FillDefaults or
		/// MatchValueDirection.
		/// </summary>
		private double[] numbers = new double[0];

		private PointValueState[] states = new PointValueState[0];

		private bool sequence;

		private bool current;

		/// <summary>The points run down the source block's rows (true: also for a list, a single cell and
		/// a file's cache) or across its columns; see SetVertical, 줺 and 쀉.</summary>
		private bool vertical = true;

		internal ChartCache(Workbook workbook)
		{
			this.workbook = workbook;
		}

		internal int Count()
		{
			return count;
		}

		internal int LevelCount()
		{
			return levels;
		}

		internal bool IsMultiLevel()
		{
			return levels > 1;
		}

		/// <summary>
		/// True once the cache has been sized (read, copied or filled). Whether the referenced cells
		/// changed since is left to ChartSeries.Refresh's calc and unique-id counters.
		/// </summary>
		internal bool IsCurrent()
		{
			return current;
		}

		/// <summary>True when FillDefaults made it: the sequence 1, 2, 3, ...</summary>
		internal bool IsSequence()
		{
			return sequence;
		}

		/// <summary>
		/// Makes the cache levels by count empty slots (width: the columns of the source block for each
		/// point, 1 for a list). The numbers are derived again by Fill or FillDefaults.
		/// </summary>
		internal void Resize(int levels, int count, int width)
		{
			this.levels = levels;
			this.count = count;
			// For example, levels 2 and count 3 give 6 fresh slots. Formats reset to null, and
			// sequence and vertical go back to their start values.
			values = new FormulaCore.CalcValue[levels * count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = new FormulaCore.CalcValue(false);
			}
			formats = new NumberFormat[count];
			numbers = new double[count];
			states = new PointValueState[count];
			sequence = false;
			current = true;
			vertical = true;
		}

		/// <summary>
		/// Records the direction the filler laid the points out in (the formula result's writer,
		/// after Resize: true when they run down the rows). Guess (G): no build holds the setter;
		/// until the writer calls it every cache counts as vertical and 쀉 changes nothing.
		/// </summary>
		internal void SetVertical(bool value)
		{
			vertical = value;
		}

		/// <summary>
		/// V1 줺 (ChartLayout: the value series' direction, V0 twin ChartCalculator 뺽): true when
		/// the points run down a column (a list or single cell counts as vertical).
		/// </summary>
		internal bool IsVertical()
		{
			return vertical;
		}

		/// <summary>
		/// V1 쀉(bool) (ChartLayout: a multi-level category cache follows the value series'
		/// direction, V0 twin ChartCalculator 비): when the block was laid out the other way, the
		/// levels and points are swapped, level 0 staying the one nearest the data (the last row
		/// for horizontal series, the last column for vertical ones). Guesses (G): the number
		/// formats of the new points are dropped (their level-0 cells were not recorded), the
		/// numbers are derived again from level 0 without the series' cache options, and hidden
		/// rows/columns skipped by the filler are not restored.
		/// </summary>
		internal void MatchValueDirection(bool valuesVertical)
		{
			if (valuesVertical == vertical || levels <= 1)
			{
				return;
			}
			int oldLevels = levels;
			int oldCount = count;
			FormulaCore.CalcValue[] old = values;
			levels = oldCount;
			count = oldLevels;
			values = new FormulaCore.CalcValue[levels * count];
			for (int level = 0; level < levels; level++)
			{
				for (int point = 0; point < count; point++)
				{
					// New (level, point) = old (oldLevels - 1 - point, oldCount - 1 - level).
					values[level * count + point] = old[(oldLevels - 1 - point) * oldCount + (oldCount - 1 - level)];
				}
			}
			formats = new NumberFormat[count];
			numbers = new double[count];
			states = new PointValueState[count];
			// The states are rebuilt from the new level 0, since the old numbers belonged to the
			// other direction.
			for (int i = 0; i < count; i++)
			{
				FormulaCore.CalcValue value = values[i];
				switch (value.GetKind())
				{
				case FormulaValueKind.Number:
					numbers[i] = value.GetNumber();
					states[i] = PointValueState.Plotted;
					break;
				case FormulaValueKind.Empty:
					states[i] = PointValueState.Blank;
					break;
				default:
					states[i] = PointValueState.NonNumeric;
					break;
				}
			}
			sequence = false;
			vertical = valuesVertical;
		}

		/// <summary>The slot of point index on level 0, or null outside the cache.</summary>
		internal FormulaCore.CalcValue GetValue(int index)
		{
			return GetValue(0, index);
		}

		/// <summary>
		/// A level or index outside the grid gives null. The BIFF point readers rely on this to
		/// skip points.
		/// </summary>
		internal FormulaCore.CalcValue GetValue(int level, int index)
		{
			if (level < 0 || level >= levels || index < 0 || index >= count)
			{
				return null;
			}
			return values[level * count + index];
		}

		/// <summary>A point with no source cell (a default sequence, an array constant) takes General,
		/// as ChartSeries.FormatAt does past the cache; null outside the cache.</summary>
		internal NumberFormat GetNumberFormat(int index)
		{
			if (index < 0 || index >= count)
			{
				return null;
			}
			return formats[index] ?? workbook.Ớ().GetItem(0);
		}

		/// <summary>The number format of the source cell of a point (set by the formula's writer).</summary>
		internal void SetNumberFormat(int index, NumberFormat format)
		{
			formats[index] = format;
		}

		/// <summary>The number of a point and how it plots (PointValueState.Plotted: a plotted value); 0 for points outside the cache.</summary>
		internal double GetNumber(int index, out PointValueState state)
		{
			// Points outside the cache read as Blank with 0.
			if (index < 0 || index >= count)
			{
				state = PointValueState.Blank;
				return 0.0;
			}
			state = states[index];
			return numbers[index];
		}

		/// <summary>
		/// Only level-0 slots are examined, one for each point.
		/// </summary>
		internal ValueKinds GetValueKinds()
		{
			ValueKinds kinds = (ValueKinds)0;
			for (int i = 0; i < count; i++)
			{
				if (values[i].GetKind() == FormulaValueKind.Number)
				{
					kinds |= ValueKinds.Number;
				}
			}
			return kinds;
		}

		/// <summary>
		/// Derives the numbers of level 0. Text read from a file (not fromFormula) is parsed as a
		/// number first. Blanks are plotted as 0 with BlanksAsZero, errors never, and with
		/// Logarithmic neither are numbers of 0 or less.
		/// </summary>
		internal void Fill(ref CalcEngine.CalcContext state, CacheOptions options, bool fromFormula)
		{
			for (int i = 0; i < count; i++)
			{
				FormulaCore.CalcValue value = values[i];
				if (!fromFormula && value.GetKind() == FormulaValueKind.Text)
				{
					// The parse converts the slot in place, and whatever kind it leaves decides
					// the state below.
					value.Parse(ref state, FormulaCore.CalcValue.ConvertFlags.Number);
				}
				// The number is reset first, so blanks plotted with BlanksAsZero and non-numbers
				// read as 0.
				numbers[i] = 0.0;
				switch (value.GetKind())
				{
				case FormulaValueKind.Number:
					numbers[i] = value.GetNumber();
					// For example, with Logarithmic, -2 and 0 are Excluded while 5 is Plotted.
					// Without the option, all three are Plotted.
					states[i] = (options & CacheOptions.Logarithmic) != 0 && numbers[i] <= 0.0 ? PointValueState.Excluded : PointValueState.Plotted;
					break;
				case FormulaValueKind.Empty:
					states[i] = (options & CacheOptions.BlanksAsZero) != 0 ? PointValueState.Plotted : PointValueState.Blank;
					break;
				case FormulaValueKind.Error:
					states[i] = PointValueState.Excluded;
					break;
				default:
					states[i] = PointValueState.NonNumeric;
					break;
				}
			}
			sequence = false;
		}

		/// <summary>
		/// Fills level 0 with the sequence 1, 2, 3, ... (auto categories, default bubble sizes); the
		/// sequence is the same whether or not the series has a formula.
		/// </summary>
		internal void FillDefaults(bool fromFormula)
		{
			for (int i = 0; i < count; i++)
			{
				values[i].SetValue((double)(i + 1));
				// Formats are cleared so each sequence point reads as General.
				formats[i] = null;
				numbers[i] = i + 1;
				states[i] = PointValueState.Plotted;
			}
			sequence = true;
		}

		/// <summary>Copies another cache; number formats of another workbook are imported into this one.</summary>
		internal void CopyFrom(ChartCache other)
		{
			// Resize makes the same level-by-point grid, and every slot is then copied in place.
			Resize(other.levels, other.count, 1);
			for (int i = 0; i < values.Length; i++)
			{
				values[i].CopyFrom(other.values[i]);
			}
			for (int i = 0; i < count; i++)
			{
				NumberFormat format = other.formats[i];
				if (format != null && (object)workbook != (object)other.workbook)
				{
					format = workbook.Ớ().Intern(format);
				}
				formats[i] = format;
				numbers[i] = other.numbers[i];
				states[i] = other.states[i];
			}
			sequence = other.sequence;
			// Copied after Resize has reset it to true.
			vertical = other.vertical;
		}

		/// <summary>The smallest plotted number (0 when none is plotted).</summary>
		internal double GetMinimum()
		{
			GetRange(out double minimum, out _);
			return minimum;
		}

		/// <summary>The largest plotted number (0 when none is plotted).</summary>
		internal double GetMaximum()
		{
			GetRange(out _, out double maximum);
			return maximum;
		}

		/// <summary>The largest absolute plotted number (bubble sizes shown as negative ones).</summary>
		internal double GetMaxAbs()
		{
			double result = 0.0;
			// For example, plotted -7 and 3 give 7. Points that are not plotted are ignored.
			for (int i = 0; i < count; i++)
			{
				if (states[i] == PointValueState.Plotted)
				{
					result = Math.Max(result, Math.Abs(numbers[i]));
				}
			}
			return result;
		}

		/// <summary>The sum of the absolute plotted numbers (a pie's total, percentages).</summary>
		internal double GetSum()
		{
			double sum = 0.0;
			// For example, plotted -2 and 3 give 5, because absolute values are summed.
			for (int i = 0; i < count; i++)
			{
				if (states[i] == PointValueState.Plotted)
				{
					sum += Math.Abs(numbers[i]);
				}
			}
			return sum;
		}

		/// <summary>The smallest positive gap between two plotted numbers (a date axis's base unit); 0 with none.</summary>
		internal double GetMinInterval()
		{
			// For example, plotted 3, 1, 1 and 6 sort to 1, 1, 3, 6. The gaps are 0, 2 and 3; zero
			// gaps are ignored, so the result is 2.
			double[] sorted = new double[count];
			int n = 0;
			for (int i = 0; i < count; i++)
			{
				if (states[i] == PointValueState.Plotted)
				{
					sorted[n++] = numbers[i];
				}
			}
			Array.Sort(sorted, 0, n);
			double result = 0.0;
			for (int i = 1; i < n; i++)
			{
				double gap = sorted[i] - sorted[i - 1];
				if (gap > 0.0 && (result == 0.0 || gap < result))
				{
					result = gap;
				}
			}
			return result;
		}

		private void GetRange(out double minimum, out double maximum)
		{
			minimum = 0.0;
			maximum = 0.0;
			// The first plotted point seeds both bounds. For example, plotted -1 and 4 give
			// minimum -1 and maximum 4, and with no plotted point both stay 0.
			bool found = false;
			for (int i = 0; i < count; i++)
			{
				if (states[i] == PointValueState.Plotted)
				{
					double number = numbers[i];
					if (!found || number < minimum)
					{
						minimum = number;
					}
					if (!found || number > maximum)
					{
						maximum = number;
					}
					found = true;
				}
			}
		}
	}
}
