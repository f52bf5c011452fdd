/*
 * Holds one data source whose kind is fixed at construction. The source is a parsed formula with a
 * cache of computed points, a literal text, or neither, plus an optional number format. Content
 * comes from the object setter, from the numRef, strRef, multiLvlStrRef, numLit, strLit, v and
 * numFmt XML elements, or from binary records, and leaves through the matching writers. The owner
 * passed to the constructor supplies the context object, the flags and layout, and sibling
 * sources, and may hold the text itself. 뼕 rebuilds the cache from the formula only when the
 * calculation count or the change stamp moved, or when NeedsRefresh asks for it. Each formula
 * adopted through SetFormula, ReadFormula or the formula setter gets 썀, and ReleaseFormula calls 썬
 * on it.
 */
using SpreadsheetGear;

/// <summary>
/// Implements sg_썋.썬, whose 비 member (below) routes a replacement formula through SetFormula.
/// </summary>
internal class sg_트 : sg_썋.썬
{
	/// <summary>
	/// This class uses the owner members as follows: 빥() gives the context, 빰() and 빥(string) read
	/// and write owner-held text, 빥(kind) returns a sibling source, the out overload supplies flags
	/// and layout to Refresh, and 빰(kind) and 빻(kind) decide cache filling and text routing.
	/// </summary>
	internal interface afp
	{
		[global::System.Runtime.CompilerServices.SpecialName]
		sg_쾶 빥();

		[global::System.Runtime.CompilerServices.SpecialName]
		string 빰();

		[global::System.Runtime.CompilerServices.SpecialName]
		void 빥(string value);

		sg_트 빥(sg_톄 kind);

		void 빥(sg_톄 kind, out sg_톚 flags, out sg_텮 layout);

		bool 빰(sg_톄 kind);

		bool 빻(sg_톄 kind);
	}

	/// <summary>
	/// Chooses the formula acceptance rule in 비(string, bool), the cache building in Refresh and
	/// the clearing path in 뺜.
	/// </summary>
	private readonly sg_톄 dataKind;

	private afp owner;

	/// <summary>
	/// Set to 빏 when the adopted formula reports 뽸() and to 비 otherwise; 뺑 sets it to 븹, which
	/// Refresh and NeedsRefreshWithoutFormula test for the 빏 kind.
	/// </summary>
	private sg_톏 sourceType;

	/// <summary>
	/// 비 after numeric elements or numeric cache building, 빚 after string elements or literal text;
	/// the XML writer picks numRef or strRef from it.
	/// </summary>
	private sg_텹 cacheType;

	private sg_텮 layout;

	private sg_톚 dataFlags;

	private sg_턀 contentFlags;

	private sg_씃 numberFormat;

	private sg_썋.od formula;

	/// <summary>
	/// Counts as one extra point in 뽭; LoadCache creates or drops it according to the 빚 flag.
	/// </summary>
	private sg_썋.썷 extraValue;

	private sg_웑.tq cache;

	private string literal;

	/// <summary>
	/// Together with lastCalcCount, compared by 뼕 against the current workbook values; 뻞 zeroes
	/// both.
	/// </summary>
	private long lastChangeStamp;

	private int lastCalcCount;

	private bool hasData;

	/// <summary>
	/// Set when 비(string, bool) accepts a formula, so NeedsRefresh forces the next 뼕 to rebuild; 뼕
	/// clears it.
	/// </summary>
	private bool formulaChanged;

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_텮 쀝()
	{
		return layout;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_턀 쀒()
	{
		return contentFlags;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쾶 쀇()
	{
		return owner.빥();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_텹 뿼()
	{
		return cacheType;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쓌 뿱()
	{
		return 쀇().뿛();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뿦()
	{
		return numberFormat != null;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뿛()
	{
		return literal != null;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뿐()
	{
		return formula != null;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뿅()
	{
		return cache != null;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뾺()
	{
		if (!뿅())
		{
			return false;
		}
		return cache.뺲();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뾯()
	{
		return dataKind == sg_톄.븹;
	}

	/// <summary>
	/// Returns 1 when there is no cache.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뾤()
	{
		if (!뿅())
		{
			return 1;
		}
		return cache.뺑();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_톚 뾙()
	{
		return dataFlags;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_씃 뾎()
	{
		return numberFormat;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_씃 format)
	{
		numberFormat = format;
	}

	/// <summary>
	/// Point 0's format, or the context default from 븹(int) when the cache is missing or empty.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_씃 뾃()
	{
		return 븹(0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_톏 뽸()
	{
		return sourceType;
	}

	/// <summary>
	/// Cached points plus one for extraValue; for example, 3 cached points with extraValue give 4.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뽭()
	{
		int count = 뽢();
		if (extraValue != null)
		{
			count++;
		}
		return count;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뽢()
	{
		if (!뿅())
		{
			return 0;
		}
		return cache.비();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뽗()
	{
		return sg_퉕.븹(뽭());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_웑.tq 뽌()
	{
		return cache;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뽁()
	{
		return hasData;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쌵 뼶()
	{
		return 쀇().뼶();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_졇 뼫()
	{
		return 쀇().뼫();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_썀 뼠()
	{
		return 쀇().뼠();
	}

	/// <summary>
	/// Precedence makes this (stamp mismatch and !calc.뾺()) or NeedsRefresh(). After 뻞, for
	/// example, a calculation count of 5 against a stored 0 triggers a rebuild unless calc.뾺() is
	/// true.
	/// </summary>
	internal void 뼕()
	{
		sg_졇 workbookState = 뼫();
		sg_쓌 calc = workbookState.eew;
		int calcCount = calc.빚();
		long changeStamp = workbookState.쀾();
		if ((calcCount != lastCalcCount || changeStamp != lastChangeStamp) && !calc.뾺() || NeedsRefresh())
		{
			Refresh(formula);
			뻩();
			// The calculation count advances only when calc.뾺() is false and is read again from
			// calc.비(); the change stamp is always read again after the rebuild.
			if (!calc.뾺())
			{
				lastCalcCount = calc.비();
			}
			lastChangeStamp = workbookState.쀾();
			formulaChanged = false;
		}
	}

	/// <summary>
	/// Falls back to the context's 뺜() format when there is no cache or the index is at or past its
	/// point count.
	/// </summary>
	internal sg_씃 븹(int index)
	{
		if (뿅() && cache.비() > index)
		{
			return cache.비(index);
		}
		return 쀇().뺜();
	}

	/// <summary>
	/// Releases the formula before dropping the cache, so 썬 runs on the live formula.
	/// </summary>
	internal void 븹(sg_썀 sheet)
	{
		ReleaseFormula();
		ClearCache();
	}

	/// <summary>
	/// The adjusted formula goes through SetFormula, so the old one is released only when the
	/// adjuster returns a different object.
	/// </summary>
	internal void 븹(sg_썋.쌉 adjuster)
	{
		if (formula != null)
		{
			SetFormula(adjuster.슦(뼠(), 0, 0, 1, false, sg_씎.비, formula));
		}
	}

	/// <summary>
	/// Zeroes only the calculation count, so the next 뼕 compares the count against zero while the
	/// stamp stays as it is.
	/// </summary>
	internal void 뼊()
	{
		lastCalcCount = 0;
	}

	internal void 뻿()
	{
		if (formula != null && formula.뾤())
		{
			formula.쒠(((sg_쏚)뼠()).비());
		}
	}

	/// <summary>
	/// Nulls the field after 썬 so a second call does nothing.
	/// </summary>
	private void ReleaseFormula()
	{
		if (formula != null)
		{
			formula.썬(뿱());
			formula = null;
		}
	}

	/// <summary>
	/// For the same object nothing happens, which avoids a double 썀 or 썬. Otherwise the workbook
	/// state hears of the old formula first, the new one gets 썀 before the old one is released, and
	/// null simply clears.
	/// </summary>
	private void SetFormula(sg_썋.od newFormula)
	{
		if (formula != newFormula)
		{
			뼫().븹(this, formula);
			newFormula?.썀();
			ReleaseFormula();
			formula = newFormula;
		}
	}

	void sg_썋.썬.비(sg_쓌 calc, sg_썋.od newFormula)
	{
		SetFormula(newFormula);
	}

	/// <summary>
	/// Copies content from another source. Its formula is re-created by the copier at zero offsets
	/// against this sheet. A number format is remapped through the target book's table only when
	/// the books differ. Cache points are copied only when the source's sourceType is 비. 뻞 at the
	/// end zeroes the stamps.
	/// </summary>
	internal void 븹(sg_트 source, sg_썋.쌔 copier)
	{
		sourceType = source.sourceType;
		cacheType = source.cacheType;
		literal = source.literal;
		ReleaseFormula();
		if (source.formula != null)
		{
			formula = copier.븹(source.formula, 0, 0, 0, 0, sg_씎.비, 뼠(), false);
			formula.썀();
			copier.뺜().뼶();
		}
		if (source.numberFormat != null)
		{
			sg_쌵 targetBook = 뼶();
			sg_쌵 sourceBook = source.뼶();
			if (targetBook != sourceBook)
			{
				numberFormat = targetBook.쀝().븹(source.numberFormat);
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
		if (source.sourceType == sg_톏.비 && source.cache != null)
		{
			EnsureCache().븹(source.cache);
		}
		else
		{
			ClearCache();
		}
		뻞();
	}

	/// <summary>
	/// Skipped for the 븹 kind; other kinds pass three flags to the context after their content
	/// changes.
	/// </summary>
	internal void 뻩()
	{
		if (!뾯())
		{
			쀇().븹(sg_큛.비 | sg_큛.빚 | sg_큛.빥);
		}
	}

	internal void 뻞()
	{
		lastCalcCount = 0;
		lastChangeStamp = 0L;
	}

	/// <summary>
	/// Resets every field by direct assignment and zeroes the stamps; unlike 뺧, it does not go
	/// through ReleaseFormula.
	/// </summary>
	internal void 뻓()
	{
		sourceType = sg_톏.비;
		cacheType = sg_텹.비;
		numberFormat = null;
		formula = null;
		cache = null;
		extraValue = null;
		literal = null;
		뻞();
	}

	/// <summary>
	/// Reads numFmt attributes. sourceLinked defaults to true, and when it is true the formatCode
	/// is ignored and no format is kept. Otherwise the code is looked up through the context, and a
	/// null result goes to reader.뻴() and is still stored.
	/// </summary>
	internal void 뺜(sg_셆 reader)
	{
		bool sourceLinked = true;
		string formatCode = "";
		reader.빏(delegate
		{
			switch (reader.CurrentLocalName())
			{
			case "formatCode":
				formatCode = reader.비();
				break;
			case "sourceLinked":
				sourceLinked = ((XmlPartReader)reader).ReadBoolean();
				break;
			default:
				((XmlPartReader)reader).CheckAttribute();
				break;
			}
		});
		if (sourceLinked)
		{
			numberFormat = null;
			return;
		}
		sg_씃 format = 쀇().븹(formatCode, true);
		if (format == null)
		{
			reader.뻴();
		}
		numberFormat = format;
	}

	/// <summary>
	/// Writes numFmt when a format is set, or when always is true. In that case the context default
	/// is written with sourceLinked true, and extended switches the prefix from "c" to "cx".
	/// </summary>
	internal void 븹(XmlPartWriter writer, bool always, bool extended = false)
	{
		bool hasFormat = numberFormat != null;
		if (hasFormat || always)
		{
			writer.WriteStartElement(extended ? "cx" : "c", "numFmt");
			sg_쾶 context = 쀇();
			sg_씃 format;
			bool sourceLinked;
			if (hasFormat)
			{
				format = numberFormat;
				sourceLinked = false;
			}
			else
			{
				format = context.뺜();
				sourceLinked = true;
			}
			sg_잗 formatCode = context.븹(format, true);
			writer.비("formatCode", ref formatCode);
			writer.WriteBoolAttribute("sourceLinked", sourceLinked);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Reads the child element that holds the data. A known child that the part's mask does not
	/// allow goes to reader.뻴(), and an unknown child is skipped as ignorable.
	/// </summary>
	internal void 븹(sg_셆 reader, sg_킳 part)
	{
		sg_킾 allowed = GetAllowedElements(part);
		reader.비(delegate
		{
			string text = reader.LocalName();
			switch (text)
			{
			case "numRef":
				if ((allowed & sg_킾.빚) != 0)
				{
					ReadNumRef(reader);
				}
				else
				{
					reader.뻴();
				}
				break;
			case "numLit":
				if ((allowed & sg_킾.빏) != 0)
				{
					ReadNumCache(reader);
				}
				else
				{
					reader.뻴();
				}
				break;
			case "strRef":
				if ((allowed & sg_킾.빰) != 0)
				{
					빰(reader);
				}
				else
				{
					reader.뻴();
				}
				break;
			case "strLit":
				if ((allowed & sg_킾.빥) != 0)
				{
					ReadStrCache(reader);
				}
				else
				{
					reader.뻴();
				}
				break;
			case "multiLvlStrRef":
				if ((allowed & sg_킾.비) != 0)
				{
					ReadMultiLvlStrRef(reader);
				}
				else
				{
					reader.뻴();
				}
				break;
			case "v":
				if ((allowed & sg_킾.빻) != 0)
				{
					string value = reader.뺑();
					SetLiteral(value);
				}
				else
				{
					reader.뻴();
				}
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
		});
	}

	/// <summary>
	/// Writes nothing without a formula, and for part 빏 also without a literal. Part 븹 writes
	/// numRef unless cacheType is 빚, then multiLvlStrRef when the cache is multi-level, else
	/// strRef. Part 비 always writes numRef. Part 빏 prefers strRef over a plain v literal. Any other
	/// part writes nothing.
	/// </summary>
	internal void 븹(XmlPartWriter writer, sg_킳 part, string elementName)
	{
		GetAllowedElements(part);
		switch (part)
		{
		default:
			return;
		case sg_킳.븹:
			if (뿐())
			{
				writer.WriteStartElement("c", elementName);
				switch (cacheType)
				{
				default:
					WriteNumRef(writer);
					break;
				case sg_텹.빚:
					if (뾺())
					{
						WriteMultiLvlStrRef(writer);
					}
					else
					{
						비(writer);
					}
					break;
				}
				writer.WriteEndElement();
			}
			break;
		case sg_킳.비:
			if (뿐())
			{
				writer.WriteStartElement("c", elementName);
				WriteNumRef(writer);
				writer.WriteEndElement();
			}
			break;
		case sg_킳.빏:
			if (뿛() || 뿐())
			{
				writer.WriteStartElement("c", elementName);
				if (뿐())
				{
					비(writer);
				}
				else
				{
					writer.WriteTextElement("c", "v", literal);
				}
				writer.WriteEndElement();
			}
			break;
		}
	}

	/// <summary>
	/// cacheType is set before the children are read, so a numCache ptCount sizes the cache as
	/// numeric.
	/// </summary>
	private void ReadNumRef(sg_셆 reader)
	{
		cacheType = sg_텹.비;
		reader.비(delegate
		{
			switch (reader.LocalName())
			{
			case "f":
				ReadFormula(reader, false);
				break;
			case "numCache":
				ReadNumCache(reader);
				break;
			case "extLst":
				((XmlPartReader)reader).SkipElement();
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
		});
	}

	private void WriteNumRef(XmlPartWriter writer)
	{
		writer.WriteStartElement("c", "numRef");
		WriteFormula(writer, false);
		WriteNumCache(writer, "numCache");
		writer.WriteEndElement();
	}

	/// <summary>
	/// A ptCount must come before the pt elements, since ReadPointIndex rejects every index while
	/// no cache exists. A count of zero or less, including a negative one after reader.뻴(), drops
	/// the cache.
	/// </summary>
	private void ReadNumCache(sg_셆 reader)
	{
		cacheType = sg_텹.비;
		reader.비(delegate
		{
			string text = reader.LocalName();
			if (text == "formatCode")
			{
				((XmlPartReader)reader).SkipElement();
			}
			else if (text == "ptCount")
			{
				int count = reader.뺧();
				if (count < 0)
				{
					reader.뻴();
				}
				븹(cacheType, count);
			}
			else if (text == "pt")
			{
				ReadNumPoint(reader);
			}
			else
			{
				switch (text)
				{
				default:
					((XmlPartReader)reader).SkipIgnorable();
					break;
				case "extLst":
					((XmlPartReader)reader).SkipElement();
					break;
				}
			}
		});
	}

	private void WriteNumCache(XmlPartWriter writer, string elementName)
	{
		writer.WriteStartElement("c", elementName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The index is captured by the callback, so every v child of this pt goes to the same cache
	/// slot.
	/// </summary>
	private void ReadNumPoint(sg_셆 reader)
	{
		if (ReadPointIndex(reader, out int index))
		{
			reader.븹(new SimpleCallback(delegate
			{
				if (reader.LocalName() == "v")
				{
					cache.븹(index).븹(reader);
				}
				else
				{
					((XmlPartReader)reader).SkipIgnorable();
				}
			}));
		}
		else
		{
			((XmlPartReader)reader).SkipElement();
		}
	}

	/// <summary>
	/// Returns true only when an idx attribute was read, is at least 0 and is below the cache point
	/// count. With ptCount 3, for example, idx 3 returns false and the caller skips the pt.
	/// MoveToElement puts the reader back on the element after the attribute scan.
	/// </summary>
	private bool ReadPointIndex(sg_셆 reader, out int index)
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
				case "formatCode":
					break;
				default:
					((XmlPartReader)reader).CheckAttribute();
					break;
				}
			}
			while (reader.GetReader().MoveToNextAttribute());
			reader.GetReader().MoveToElement();
		}
		if (index >= 0 && 뿅())
		{
			return index < cache.비();
		}
		return false;
	}

	/// <summary>
	/// Reads a strRef; setting cacheType to 빚 first makes its strCache ptCount size a string cache.
	/// </summary>
	internal void 빰(sg_셆 reader)
	{
		cacheType = sg_텹.빚;
		reader.비(delegate
		{
			switch (reader.LocalName())
			{
			case "f":
				ReadFormula(reader, false);
				break;
			case "strCache":
				ReadStrCache(reader);
				break;
			case "extLst":
				((XmlPartReader)reader).SkipElement();
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
		});
	}

	internal void 비(XmlPartWriter writer)
	{
		writer.WriteStartElement("c", "strRef");
		WriteFormula(writer, false);
		WriteStrCache(writer, "strCache");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same ptCount-before-pt rule as ReadNumCache, with string points stored through ReadStrPoint.
	/// </summary>
	private void ReadStrCache(sg_셆 reader)
	{
		cacheType = sg_텹.빚;
		reader.비(delegate
		{
			string text = reader.LocalName();
			if (!(text == "ptCount"))
			{
				if (text == "pt")
				{
					ReadStrPoint(reader);
				}
				else
				{
					switch (text)
					{
					default:
						((XmlPartReader)reader).SkipIgnorable();
						break;
					case "extLst":
						((XmlPartReader)reader).SkipElement();
						break;
					}
				}
			}
			else
			{
				int count = reader.뺧();
				if (count < 0)
				{
					reader.뻴();
				}
				븹(cacheType, count);
			}
		});
	}

	private void WriteStrCache(XmlPartWriter writer, string elementName)
	{
		writer.WriteStartElement("c", elementName);
		writer.WriteEndElement();
	}

	private void ReadStrPoint(sg_셆 reader)
	{
		if (ReadPointIndex(reader, out int index))
		{
			reader.븹(new SimpleCallback(delegate
			{
				if (reader.LocalName() == "v")
				{
					string value = reader.뺑();
					cache.븹(index).븹(value);
				}
				else
				{
					((XmlPartReader)reader).SkipIgnorable();
				}
			}));
		}
		else
		{
			((XmlPartReader)reader).SkipElement();
		}
	}

	/// <summary>
	/// Reads a multiLvlStrRef, whose cache is read into the same single-level cache that ptCount
	/// sizes.
	/// </summary>
	private void ReadMultiLvlStrRef(sg_셆 reader)
	{
		cacheType = sg_텹.빚;
		reader.비(delegate
		{
			switch (reader.LocalName())
			{
			case "f":
				ReadFormula(reader, false);
				break;
			case "multiLvlStrCache":
				ReadMultiLvlStrCache(reader);
				break;
			case "extLst":
				((XmlPartReader)reader).SkipElement();
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
		});
	}

	private void WriteMultiLvlStrRef(XmlPartWriter writer)
	{
		writer.WriteStartElement("c", "multiLvlStrRef");
		WriteFormula(writer, false);
		WriteMultiLvlStrCache(writer, "multiLvlStrCache");
		writer.WriteEndElement();
	}

	private void ReadMultiLvlStrCache(sg_셆 reader)
	{
		cacheType = sg_텹.빚;
		reader.비(delegate
		{
			string text = reader.LocalName();
			if (!(text == "ptCount"))
			{
				if (text == "lvl")
				{
					ReadLevel(reader);
				}
				else
				{
					switch (text)
					{
					default:
						((XmlPartReader)reader).SkipIgnorable();
						break;
					case "extLst":
						((XmlPartReader)reader).SkipElement();
						break;
					}
				}
			}
			else
			{
				int count = reader.뺧();
				if (count < 0)
				{
					reader.뻴();
				}
				븹(cacheType, count);
			}
		});
	}

	private void WriteMultiLvlStrCache(XmlPartWriter writer, string elementName)
	{
		writer.WriteStartElement("c", elementName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The points of every lvl go through ReadStrPoint into the same cache slots, chosen by idx
	/// alone.
	/// </summary>
	private void ReadLevel(sg_셆 reader)
	{
		reader.비(delegate
		{
			if (reader.LocalName() == "pt")
			{
				ReadStrPoint(reader);
			}
			else
			{
				((XmlPartReader)reader).SkipIgnorable();
			}
		});
	}

	/// <summary>
	/// Uses the calc reference style only when 뼶().빚() is true, else A1. Empty text parses to null,
	/// and only non-empty text that failed goes to reader.뻴(). The finally block always runs
	/// calc.뼶() and calls 썬 on a parsed formula that was not adopted.
	/// </summary>
	private void ReadFormula(sg_셆 reader, bool skipPrepare = false)
	{
		if (!skipPrepare)
		{
			((XmlPartReader)reader).CheckAttributes();
		}
		string formulaText = ((XmlPartReader)reader).ReadText();
		bool accepted = false;
		sg_썋.od parsed = null;
		sg_쓌 calc = 뿱();
		try
		{
			ReferenceStyle style;
			if (뼶().빚())
			{
				style = calc.dkp.섄();
			}
			else
			{
				style = ReferenceStyle.A1;
			}
			parsed = ParseFormula(calc, reader.뽁(), formulaText, style);
			if (parsed != null)
			{
				parsed.썀();
				accepted = true;
			}
		}
		finally
		{
			calc.뼶();
			if (parsed != null)
			{
				if (accepted)
				{
					formula = parsed;
					if (formula.뽸())
					{
						sourceType = sg_톏.빏;
					}
					else
					{
						sourceType = sg_톏.비;
					}
				}
				else
				{
					parsed.썬(calc);
				}
			}
		}
		if (!accepted && formulaText != null && formulaText.Length != 0)
		{
			reader.뻴();
		}
	}

	/// <summary>
	/// Always written in A1 style; a null formula gives an empty f element.
	/// </summary>
	private void WriteFormula(XmlPartWriter writer, bool extended = false)
	{
		string text = FormatFormula(뿱(), formula, ReferenceStyle.A1);
		writer.WriteTextElement(extended ? "cx" : "c", "f", text);
	}

	/// <summary>
	/// Part 븹 allows all five reference and literal elements except v. Part 비 allows only numLit
	/// and numRef. Part 빏 allows strRef and v. Any other part gets sg_킾.븹.
	/// </summary>
	private sg_킾 GetAllowedElements(sg_킳 part)
	{
		sg_킾 result = sg_킾.븹;
		switch (part)
		{
		case sg_킳.븹:
			result = sg_킾.비 | sg_킾.빏 | sg_킾.빚 | sg_킾.빥 | sg_킾.빰;
			break;
		case sg_킳.비:
			result = sg_킾.빏 | sg_킾.빚;
			break;
		case sg_킳.빏:
			result = sg_킾.빰 | sg_킾.빻;
			break;
		}
		return result;
	}

	/// <summary>
	/// The low bit of the options value says a number format record follows; without it, two bytes
	/// are skipped. A formula length of 0 leaves no formula.
	/// </summary>
	internal void 븹(sg_쎂 reader, sg_톄 kind)
	{
		sourceType = (sg_톏)((sg_썷)reader).뺲();
		if ((((sg_썷)reader).빰() & 1) != 0)
		{
			numberFormat = reader.뻴().쀝().빏(reader);
		}
		else
		{
			reader.뺜(2);
			numberFormat = null;
		}
		int formulaLength = ((sg_썷)reader).빰();
		if (formulaLength != 0)
		{
			formula = reader.뻩().eew.븹(formulaLength, reader, (sg_썋.싳)null, false, false, sg_씎.비, reader.뻿(), true, false, false, false);
			formula.썀();
		}
		else
		{
			formula = null;
		}
	}

	/// <summary>
	/// Writes the 욚 record as kind, sourceType, options (bit 1 when a format is set), format id or
	/// 0, and formula length, followed by the formula bytes and any extra bytes. For the 븹 kind, a
	/// 죡 text record follows when the text is non-empty.
	/// </summary>
	internal void 빏(sg_쎂 writer)
	{
		writer.비(sg_쎂.qg.욚);
		writer.뺆((int)dataKind);
		writer.뺆((int)sourceType);
		ushort options = 0;
		if (numberFormat != null)
		{
			options |= 1;
		}
		((sg_썷)writer).빚((int)options);
		((sg_썷)writer).빚(numberFormat?.뺲() ?? 0);
		if (formula != null)
		{
			sg_썋.썖.빚 formulaBytes = default(sg_썋.썖.빚);
			sg_썋.썖.빚 extraBytes = default(sg_썋.썖.빚);
			writer.뻩().eew.븹(formula, false, false, out formulaBytes, out extraBytes);
			((sg_썷)writer).빚(formulaBytes.븹());
			writer.븹(formulaBytes.비(), 0, formulaBytes.븹());
			if (extraBytes.븹() != 0)
			{
				writer.븹(extraBytes.비(), 0, extraBytes.븹());
			}
		}
		else
		{
			((sg_썷)writer).빚(0);
		}
		writer.빏();
		if (뾯())
		{
			string text;
			// Uses the joined cache or literal text when a formula exists or the owner does not
			// hold the text, else the owner's text.
			if (뿐() || !owner.빻(dataKind))
			{
				text = 뺲();
			}
			else
			{
				text = owner.빰();
			}
			if (text != null && text.Length > 0)
			{
				writer.비(sg_쎂.qg.죡);
				((sg_썷)writer).빚(0);
				writer.dcx.빥(text);
				쀇().븹(writer, ref writer.dcx);
				writer.빏();
			}
		}
	}

	/// <summary>
	/// Each binary point reader reads and discards a leading value, then writes only into an
	/// existing cache slot.
	/// </summary>
	internal void 빚(sg_쎂 reader, int index)
	{
		((sg_썷)reader).빰();
		sg_썋.썷 cell = cache.븹(index);
		if (cell != null)
		{
			cell.뺆();
		}
	}

	internal void 빏(sg_쎂 reader, int index)
	{
		((sg_썷)reader).빰();
		byte value = ((sg_썷)reader).뺲();
		byte isError = ((sg_썷)reader).뺲();
		sg_썋.썷 cell = cache.븹(index);
		if (cell != null)
		{
			// An isError of 0 stores a boolean (true only for 1); any other isError turns the
			// value byte into an error code.
			if (isError == 0)
			{
				cell.븹(value == 1);
			}
			else
			{
				cell.비(sg_썀.븹((sg_쓢)(int)value));
			}
		}
	}

	internal void 비(sg_쎂 reader, int index)
	{
		((sg_썷)reader).빰();
		reader.빏(ref reader.dcx);
		sg_썋.썷 cell = cache.븹(index);
		if (cell != null)
		{
			cell.븹(ref reader.dcx);
		}
	}

	internal void 븹(sg_쎂 reader, int index)
	{
		((sg_썷)reader).빰();
		sg_썋.썷 cell = cache.븹(index);
		if (cell != null)
		{
			cell.븹(reader, 0);
		}
	}

	internal void 비(sg_쎂 reader)
	{
		numberFormat = reader.뻴().쀝().빏(reader);
	}

	internal void 븹(sg_쎂 writer)
	{
		if (numberFormat != null)
		{
			writer.비(sg_쎂.qg.쟤);
			((sg_썷)writer).빚(numberFormat.뺲());
			writer.빏();
		}
	}

	/// <summary>
	/// With a formula, the text goes into cache point 0, and a 1×1×1 cache is created first if none
	/// exists. Without one, it goes to the owner when the owner holds text for this kind, else to
	/// the literal. cacheType becomes 빚 in every case.
	/// </summary>
	internal void 빏(string text)
	{
		if (뿐())
		{
			if (!뿅())
			{
				InitCache(1, 1, 1);
			}
			cache.븹(0).븹(text);
		}
		else if (owner.빻(dataKind))
		{
			owner.빥(text);
		}
		else
		{
			literal = text;
		}
		cacheType = sg_텹.빚;
	}

	/// <summary>
	/// Returns the formula text with "=", then the literal, then an empty string.
	/// </summary>
	internal string 뻈()
	{
		if (뿐())
		{
			return 뺽();
		}
		if (뿛())
		{
			return literal;
		}
		return "";
	}

	internal string 뺽()
	{
		sg_쓌 calc = 뿱();
		// "=" is added only to non-empty text, so a formula that formats to nothing yields "".
		string text = FormatFormula(calc, formula, calc.dkp.섄());
		if (text.Length > 0)
		{
			text = "=" + text;
		}
		return text;
	}

	/// <summary>
	/// Joins every cached point, formatted with its own format, with one space between points and
	/// none at the end; three points 1, 2, 3 give "1 2 3". Without a formula it returns the
	/// literal, which may be null.
	/// </summary>
	internal string 뺲()
	{
		if (formula != null)
		{
			sg_쾶 context = 쀇();
			sg_잗 builder = context.뼫().efc;
			builder.뺲(0);
			int count = cache.비();
			for (int i = 0; i < count; i++)
			{
				sg_썋.썷 cell = cache.븹(i);
				sg_씃 format = cache.비(i);
				context.븹(cell, format, ref builder);
				if (i < count - 1)
				{
					builder.빏(' ');
				}
			}
			return builder.ToString();
		}
		return literal;
	}

	internal void 븹(sg_텹 type, int count)
	{
		cacheType = type;
		// A positive count makes a single-level cache of count points; 0 or less drops the cache
		// and extraValue.
		if (count > 0)
		{
			InitCache(1, count, 1);
		}
		else
		{
			ClearCache();
		}
	}

	/// <summary>
	/// Clears the content but keeps numberFormat and the stamps.
	/// </summary>
	internal void 뺧()
	{
		ClearCache();
		ReleaseFormula();
		literal = null;
		sourceType = sg_톏.비;
		cacheType = sg_텹.비;
	}

	/// <summary>
	/// The 빏 kind clears through 뺑, which also sets sourceType to 븹 for Refresh to fill defaults.
	/// </summary>
	internal void 뺜()
	{
		if (dataKind == sg_톄.빏)
		{
			뺑();
		}
		else
		{
			뺧();
		}
	}

	internal void 뺑()
	{
		뺧();
		sourceType = sg_톏.븹;
	}

	/// <summary>
	/// A null value with clearIfEmpty clears the source. Strings become formulas, a range becomes
	/// its absolute address (external when on another sheet), and numbers and booleans become a
	/// one-element array through 븹(double). Null without clearIfEmpty matches no branch and reaches
	/// the invalid-type path.
	/// </summary>
	internal void 븹(object value, bool clearIfEmpty)
	{
		if (clearIfEmpty && value == null)
		{
			뺜();
		}
		else if (value is string)
		{
			비((string)value, clearIfEmpty);
		}
		else if (value is SpreadsheetGear.IRange)
		{
			SpreadsheetGear.IRange range = (SpreadsheetGear.IRange)value;
			bool external = range.Worksheet != 뼠();
			비(range.GetAddress(true, true, 뼫().섄(), external, null), clearIfEmpty);
		}
		else if (value is double)
		{
			븹((double)value);
		}
		else if (value is int)
		{
			븹((double)(int)value);
		}
		else if (value is bool)
		{
			븹(((bool)value) ? 1.0 : 0.0);
		}
		else if (value is decimal)
		{
			븹((double)(decimal)value);
		}
		else if (value is long)
		{
			븹((double)(long)value);
		}
		else if (value is short)
		{
			븹((double)(short)value);
		}
		else if (value is float)
		{
			븹((double)(float)value);
		}
		else if (value is byte)
		{
			븹((double)(byte)value);
		}
		else
		{
			sg_퉕.빏("Invalid data value type.");
		}
	}

	/// <summary>
	/// Empty text with clearIfEmpty clears the source and notifies. Otherwise the text is parsed
	/// with the workbook state's context and style, and its references are checked.
	/// </summary>
	internal void 비(string formulaText, bool clearIfEmpty)
	{
		if (clearIfEmpty && (formulaText == null || formulaText.Length == 0))
		{
			뺜();
			뻩();
			return;
		}
		bool accepted = false;
		sg_썋.od parsed = null;
		sg_쓌 calc = 뿱();
		try
		{
			sg_졇 workbookState = calc.dkp;
			parsed = ParseFormula(calc, workbookState.뼕(), formulaText, workbookState.섄());
			if (parsed != null)
			{
				parsed.썀();
				sg_쓌.rr references = calc.뻴();
				calc.븹(뼠(), parsed, 0, 0, false).븹(ref references.dnk, out var restricted, out var invalid);
				// Kind 븹 needs neither restricted nor invalid references, kind 빏 accepts any
				// parsed formula, and kinds 비 and 빚 reject only invalid ones. A null parse or any
				// other kind leaves accepted false.
				switch (dataKind)
				{
				case sg_톄.븹:
					accepted = !restricted && !invalid;
					break;
				case sg_톄.빏:
					accepted = true;
					break;
				case sg_톄.비:
				case sg_톄.빚:
					accepted = !invalid;
					break;
				}
			}
		}
		finally
		{
			calc.뼶();
			if (parsed != null)
			{
				if (accepted)
				{
					// The old formula is released only after acceptance, so a rejected text keeps
					// the previous formula.
					ReleaseFormula();
					formula = parsed;
					literal = null;
					if (formula.뽸())
					{
						sourceType = sg_톏.빏;
					}
					else
					{
						sourceType = sg_톏.비;
					}
					formulaChanged = true;
				}
				else
				{
					parsed.썬(calc);
				}
			}
		}
		if (!accepted)
		{
			sg_퉕.빏("Invalid formula.");
		}
		뻩();
	}

	internal void 븹(string text, bool clearIfEmpty)
	{
		if (clearIfEmpty && (text == null || text.Length == 0))
		{
			뺜();
		}
		else if (sg_퉕.빚(text))
		{
			비(text, clearIfEmpty);
		}
		else
		{
			비(text);
		}
	}

	internal void 븹(double value)
	{
		// Written with the decimal separator of the workbook set's culture, which 비 parses with.
		string arrayFormula = "{" + value.ToString(global::System.Globalization.CultureInfo.InvariantCulture).Replace('.', 뿱().dkp.뼕().뺑()) + "}";
		// Passing false means this text never takes the clearing path.
		비(arrayFormula, false);
		literal = null;
		// Overrides what 비 chose, so an array value counts as a numeric source even if the formula
		// reports 뽸().
		sourceType = sg_톏.비;
		cacheType = sg_텹.비;
	}

	/// <summary>
	/// Drops the cache and formula before storing the text, so 뿐() becomes false.
	/// </summary>
	internal void 비(string text)
	{
		ClearCache();
		ReleaseFormula();
		SetLiteral(text);
	}

	/// <summary>
	/// True after a formula change or when a formula has no cache. With a cache and sourceType 빏,
	/// the cache's 뻈() decides. A formula with sourceType 비 and a cache returns false, since the
	/// fallback only looks at sources without a formula.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	private bool NeedsRefresh()
	{
		if (formulaChanged)
		{
			return true;
		}
		if (뿐())
		{
			if (뿅())
			{
				if (sourceType == sg_톏.빏)
				{
					return !cache.뻈();
				}
			}
			else
			{
				return true;
			}
		}
		return NeedsRefreshWithoutFormula();
	}

	/// <summary>
	/// For kind 빏 with sourceType 븹, a missing cache or one whose 뺧() is false means rebuild;
	/// otherwise it compares sizes, so a 3-point cache against 4 values returns true. Kind 빚
	/// rebuilds when it has no cache and the owner's 빰 is true.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	private bool NeedsRefreshWithoutFormula()
	{
		if (!뿐())
		{
			switch (dataKind)
			{
			case sg_톄.빏:
				if (sourceType == sg_톏.븹)
				{
					if (뿅() && cache.뺧())
					{
						return cache.비() != GetValuesCount();
					}
					return true;
				}
				break;
			case sg_톄.빚:
				return !뿅() && owner.빰(dataKind);
			}
		}
		return false;
	}

	/// <summary>
	/// Flags and layout come from the owner before any branch, so LoadCache sees the current flags.
	/// </summary>
	private void Refresh(sg_썋.od source)
	{
		owner.빥(dataKind, out dataFlags, out layout);
		if (source != null)
		{
			EnsureCache();
			bool loadOption = !뾯() && 쀇().샂();
			sg_쓌 calc = 뿱();
			calc.븹(뼠(), source, cache, loadOption, int.MaxValue);
			bool multiLevel = cache.뺲();
			// Data counts as present when points were produced or the formula does not report 뽸().
			hasData = cache.비() > 0 || !source.뽸();
			switch (dataKind)
			{
			case sg_톄.븹:
				cacheType = sg_텹.빚;
				break;
			case sg_톄.빏:
				// For layout 비, string content keeps the cache unloaded as 빚. For layout 빚, string
				// content, a multi-level cache or no data fills every point with true instead of
				// loading.
				switch (layout)
				{
				case sg_텮.비:
					contentFlags = cache.뻓();
					if ((contentFlags & sg_턀.빏) != 0)
					{
						cacheType = sg_텹.빚;
						break;
					}
					cacheType = sg_텹.비;
					LoadCache(true);
					break;
				case sg_텮.빏:
					LoadCache(true);
					cacheType = sg_텹.비;
					break;
				case sg_텮.빚:
					contentFlags = cache.뻓();
					if ((contentFlags & sg_턀.빏) != 0)
					{
						cacheType = sg_텹.빚;
					}
					else
					{
						cacheType = sg_텹.비;
					}
					if ((contentFlags & sg_턀.빏) != 0 || multiLevel || !hasData)
					{
						FillDefaultCache(true);
					}
					else
					{
						LoadCache(true);
					}
					break;
				}
				break;
			case sg_톄.비:
			case sg_톄.빚:
				LoadCache(true);
				cacheType = sg_텹.비;
				break;
			}
		}
		else
		{
			// Without a formula, the default fill sizes the cache from the values sibling, and the
			// 빚 kind clears when the owner's 빰 is false.
			hasData = true;
			switch (dataKind)
			{
			case sg_톄.빏:
				if (sourceType == sg_톏.븹)
				{
					FillDefaultCache(true);
					cacheType = sg_텹.비;
				}
				else
				{
					LoadCache(false);
				}
				break;
			case sg_톄.비:
				LoadCache(false);
				break;
			case sg_톄.빚:
				if (owner.빰(dataKind))
				{
					if (!뿅())
					{
						FillDefaultCache(false);
						cacheType = sg_텹.비;
					}
					else
					{
						LoadCache(false);
					}
				}
				else
				{
					ClearCache();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Returns null for null or empty text. efr is forced true during parsing and restored in
	/// finally even if parsing throws, and a parsed formula is replaced by its 븹(calc) result.
	/// </summary>
	private sg_썋.od ParseFormula(sg_쓌 calc, sg_웜 context, string text, ReferenceStyle style)
	{
		if (text != null && text.Length != 0)
		{
			sg_썀 sheet = 뼠();
			sg_졇 workbookState = 뼫();
			bool savedFlag = workbookState.efr;
			workbookState.efr = true;
			try
			{
				sg_썋.od parsed = calc.븹(context, text, sheet, 0, 0, sg_씎.비, style, sheet, sg_쓌.ro.rp.빏, false, false, false, false);
				if (parsed != null)
				{
					parsed = parsed.븹(calc);
				}
				return parsed;
			}
			finally
			{
				workbookState.efr = savedFlag;
			}
		}
		return null;
	}

	private string FormatFormula(sg_쓌 calc, sg_썋.od source, ReferenceStyle style)
	{
		sg_졇 workbookState = 뼫();
		// efc is a shared builder, reset here and copied out by ToString; a null formula or empty
		// output gives "".
		workbookState.efc.뺲(0);
		if (source != null)
		{
			calc.븹(ref workbookState.eew.뻴().dnk, 뼠(), 0, 0, source, style, ref workbookState.efc);
		}
		if (workbookState.efc.뻿() == 0)
		{
			return "";
		}
		return workbookState.efc.ToString();
	}

	private sg_트 GetValuesSeries()
	{
		// The sibling is refreshed first, so its point count reflects current data.
		sg_트 values = owner.빥(sg_톄.비);
		values.뼕();
		return values;
	}

	private int GetValuesCount()
	{
		return GetValuesSeries().뽭();
	}

	private void EnsureExtraValue()
	{
		if (extraValue == null)
		{
			extraValue = new sg_썋.썷(false);
		}
	}

	/// <summary>
	/// Creates the cache lazily against the workbook from 뼶().
	/// </summary>
	private sg_웑.tq EnsureCache()
	{
		if (!뿅())
		{
			cache = new sg_웑.tq(뼶());
		}
		return cache;
	}

	private void InitCache(int levelCount, int pointCount, int span)
	{
		EnsureCache().븹(levelCount, pointCount, span);
	}

	/// <summary>
	/// Does nothing without a cache. The shared references object gets this sheet only for the load
	/// and is reset to null afterwards.
	/// </summary>
	private void LoadCache(bool fromSource)
	{
		if (뿅())
		{
			sg_톚 flags = 뾙();
			sg_쓌.rr references = 뿱().뻴();
			references.dnk.븹(뼠());
			cache.븹(ref references.dnk, flags, fromSource);
			if ((flags & sg_톚.빚) != 0)
			{
				EnsureExtraValue();
			}
			else
			{
				ClearExtraValue();
			}
			references.dnk.븹((sg_썀)null);
		}
	}

	/// <summary>
	/// Sizes a single-level cache to the values sibling's point count and fills it with value.
	/// </summary>
	private void FillDefaultCache(bool value)
	{
		int count = GetValuesCount();
		InitCache(1, count, 1);
		cache.븹(value);
	}

	private void ClearExtraValue()
	{
		extraValue = null;
	}

	/// <summary>
	/// Drops extraValue with the cache, so 뽭 cannot count an extra point without cached points.
	/// </summary>
	private void ClearCache()
	{
		cache = null;
		ClearExtraValue();
	}

	private void SetLiteral(string text)
	{
		// Null becomes an empty string, so 뿛() is true after any call.
		if (text == null)
		{
			text = "";
		}
		literal = text;
		sourceType = sg_톏.비;
		cacheType = sg_텹.빚;
	}

	/// <summary>
	/// Starts with no formula, cache, literal or format; the kind cannot change later.
	/// </summary>
	internal sg_트(afp owner, sg_톄 kind)
	{
		this.owner = owner;
		dataKind = kind;
	}
}
