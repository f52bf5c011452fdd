/*
 * Parses, stores and applies spreadsheet-style number format codes of up to four sections
 * separated by ';'. NumberFormat.Parse fills a fixed Section array by calling Section.Parse for
 * each section. Format and Round then pick the first section whose Matches accepts the value and
 * let it render into a FormatResult, falling back to general output when none matches. FormatTable
 * owns the formats of one workbook in an id-indexed array: it resolves low ids lazily from the
 * workbook's 뼕() lookup, folds duplicates in Add and Intern, and renumbers high ids from 164
 * upward when writing records or XML. Each Section keeps its parse as a Token array, and its
 * formatting, comparison and code-writing methods all walk that array with the same operand
 * layout.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds one parsed format as up to four Section values. Only the first sectionCount entries of
/// sections are valid, and the first matchSectionCount of those take part in value matching.
/// </summary>
internal class NumberFormat : sg_였
{
	/// <summary>
	/// Set by FormatTable's indexer once a low-id format has been parsed from the workbook lookup.
	/// An entry that is not resolved is parsed again on its next access.
	/// </summary>
	private bool resolved;

	/// <summary>
	/// Compared by IsSameAs and copied by CopyFrom. When no section matches a number, Format
	/// returns true only if key is null.
	/// </summary>
	private string key;

	/// <summary>
	/// Slot index in the owner table's array. It is stored as a ushort, so SetId keeps only the low
	/// 16 bits, while EnsureCapacity keeps real ids below 4096.
	/// </summary>
	private ushort id;

	/// <summary>
	/// Table that created this format. Its workbook supplies the shared efb builder and the
	/// separator data used by ToFormatCode, WriteXml and Round.
	/// </summary>
	private NumberFormat.FormatTable owner;

	/// <summary>
	/// Cache set through SetMapped by FormatTable.Intern. It points to the equivalent format in the
	/// interning table, so interning the same source again skips the linear search.
	/// </summary>
	private NumberFormat mapped;

	/// <summary>
	/// Count of leading sections that Format and Round test with Section.Matches. A text section,
	/// or a fourth section that is General or empty, is not counted.
	/// </summary>
	private byte matchSectionCount;

	private byte sectionCount;

	/// <summary>
	/// Allocated with length 4 by Reset and reused by later parses. CopyFrom assigns this array
	/// reference to another format, so both formats then share the same Section storage.
	/// </summary>
	private NumberFormat.Section[] sections;

	internal NumberFormat()
	{
	}

	/// <summary>
	/// Delegates to the base class hash, so the value does not depend on the parsed sections.
	/// </summary>
	internal int GetIdentityHash()
	{
		return base.GetHashCode();
	}

	void sg_였.븹()
	{
		// Dropping the cached Intern target makes the next Intern of this format search the table
		// again.
		this.mapped = null;
	}

	[SpecialName]
	internal bool HasCondition()
	{
		// True when any parsed section carries a bracketed comparison condition.
		for (int i = 0; i < (int)this.sectionCount; i++)
		{
			if (this.sections[i].HasCondition())
			{
				return true;
			}
		}
		return false;
	}

	[SpecialName]
	internal int GetId()
	{
		return (int)this.id;
	}

	[SpecialName]
	internal void SetId(int A_0)
	{
		this.id = (ushort)A_0;
	}

	[SpecialName]
	internal bool IsResolved()
	{
		return this.resolved;
	}

	[SpecialName]
	internal bool IsDate()
	{
		// The date, time, fraction and percent queries look only at the first section. A format
		// with sectionCount 0 answers false.
		return this.sectionCount != 0 && this.sections[0].IsDate();
	}

	[SpecialName]
	internal bool IsDateOrTime()
	{
		return this.sectionCount != 0 && (this.sections[0].IsDate() || this.sections[0].IsTime());
	}

	[SpecialName]
	internal bool IsFraction()
	{
		return this.sectionCount != 0 && this.sections[0].IsFraction();
	}

	[SpecialName]
	internal bool IsPercent()
	{
		return this.sectionCount != 0 && this.sections[0].IsPercent();
	}

	[SpecialName]
	internal bool IsText()
	{
		// Unlike the queries around it, IsText and GetKind read sections[0] without checking
		// sectionCount, so sections must already be allocated. After Reset that entry is a default
		// Section with kind None, and IsText then returns false.
		return this.sections[0].IsText();
	}

	[SpecialName]
	internal bool IsTime()
	{
		return this.sectionCount != 0 && this.sections[0].IsTime();
	}

	[SpecialName]
	internal NumberFormat.SectionKind GetKind()
	{
		return this.sections[0].GetKind();
	}

	/// <summary>
	/// Returns 1 only when a second section exists and ApplyColor gives it a color, and the color
	/// stays in A_0 for the caller. ApplyColor sets the HasColor flag on every path, so the answer
	/// reflects section 1 alone.
	/// </summary>
	internal int GetNegativeColor(ref NumberFormat.FormatResult A_0, sg_쌵 A_1)
	{
		if (this.sectionCount <= 1)
		{
			return 0;
		}
		A_0.Clear();
		this.sections[1].ApplyColor(ref A_0, A_1);
		return A_0.HasColor() ? 1 : 0;
	}

	/// <summary>
	/// Builds a short cell-format code. The first part is chosen from the first section: 'G' for
	/// general, fraction or text; a date code from AppendDateCellCode; or a letter and decimal
	/// count from AppendNumberCellCode. Then '-' follows when section 1 has a color and is not
	/// text, and "()" when section 0 has a literal '('. It returns false only when no date code can
	/// be derived.
	/// </summary>
	internal bool AppendCellFormatCode(ref sg_잗 A_0, ref NumberFormat.FormatResult A_1, sg_쌵 A_2)
	{
		// An empty format yields just 'G' and skips both the color check and the parenthesis
		// check.
		if (this.sectionCount == 0)
		{
			A_0.빏('G');
			return true;
		}
		NumberFormat.Section first = this.sections[0];
		if (first.IsGeneral() || first.IsFraction() || first.IsText())
		{
			A_0.빏('G');
		}
		else if (first.IsDateOrTime())
		{
			if (!first.AppendDateCellCode(ref A_0))
			{
				return false;
			}
		}
		else
		{
			first.AppendNumberCellCode(ref A_0);
		}
		// A_1 is left holding section 1's color, so the caller can read it after the call.
		A_1.Clear();
		if (this.sectionCount > 1)
		{
			this.sections[1].ApplyColor(ref A_1, A_2);
			if (A_1.HasColor() && !this.sections[1].IsText())
			{
				A_0.빏('-');
			}
		}
		// Reuses HasOpenParenthesis, which only looks at Literal tokens, so a '(' inside quoted
		// text does not add "()".
		if (!this.sections[0].IsText() && this.sections[0].HasOpenParenthesis())
		{
			A_0.빰("()");
		}
		return true;
	}

	/// <summary>
	/// Same parenthesis test as the end of AppendCellFormatCode, returned as 0 or 1 and guarded
	/// against an empty format.
	/// </summary>
	internal int GetParenthesesFlag()
	{
		if (this.sectionCount > 0 && this.sections[0].HasOpenParenthesis())
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Derives only the Date1904 option from A_0, so no fill or padding positions are tracked by
	/// this overload.
	/// </summary>
	internal bool Format(sg_쌵 A_0, sg_썋.썷 A_1, ref NumberFormat.FormatResult A_2, int A_3, bool A_4)
	{
		return this.Format(A_0, A_1, ref A_2, A_0.Date1904 ? NumberFormat.FormatOptions.Date1904 : default(NumberFormat.FormatOptions), A_3, A_4);
	}

	/// <summary>
	/// Renders value A_1 into A_2.text. A number goes to the first section whose Matches accepts
	/// it. Text passes through the last section only when that section is text, or when there are
	/// exactly four sections and the fourth is empty or General; otherwise it is copied unchanged.
	/// The other two value kinds take their text through workbook.뼕(). The result is false when the
	/// chosen section cannot represent the value.
	/// </summary>
	internal bool Format(sg_쌵 A_0, sg_썋.썷 A_1, ref NumberFormat.FormatResult A_2, NumberFormat.FormatOptions A_3, int A_4, bool A_5)
	{
		sg_졇 workbook = A_0.boi;
		A_2.text.뺲(0);
		if (A_1.뼠())
		{
			A_1.비();
		}
		if (A_1.뼊())
		{
			int i = 0;
			// Shared by all Matches calls in this search. An earlier section can clear it, which
			// changes whether later sections without a condition ask for a minus sign.
			bool firstMatch = true;
			while (true)
			{
				// No section matched. If there are no match sections but the format is not empty
				// (a lone text section, for example), the number is shown in general form at width
				// A_4, and success means a width above zero was produced. Otherwise the result
				// depends only on key being null.
				if (i == (int)this.matchSectionCount)
				{
					if (i == 0 && this.sectionCount != 0)
					{
						sg_빥<ulong>.븹(A_1.cvg, out A_2.number);
						A_2.FormatGeneral(A_4, ref A_2.text, A_0.뿼());
						return A_2.GetWidth() > 0;
					}
					return this.key == null;
				}
				bool showSign;
				// showSign tells FormatNumber whether to write '-' itself. For "0;0" and -5,
				// section 0 rejects the value because it needs >= 0. Section 1 accepts it as the
				// last match section with showSign false, so it prints 5 without a sign.
				if (this.sections[i].Matches(ref A_1.cvg, i, (int)this.matchSectionCount, out showSign, ref firstMatch))
				{
					return this.sections[i].FormatNumber(A_0, A_1.뻈(), ref A_2, A_3, showSign, i, A_5, A_4);
				}
				i++;
			}
		}
		if (A_1.뻞())
		{
			// The sections[sectionCount - 1] index used below is sections[3] in the four-section
			// case, so the same expression serves both conditions.
			if ((this.sectionCount != 0 && this.sections[this.sectionCount - 1].IsText()) || (this.sectionCount == 4 && (this.sections[3].IsEmpty() || this.sections[3].IsGeneral())))
			{
				this.sections[this.sectionCount - 1].FormatText(A_0, ref A_1.cvh, ref A_2, A_3);
			}
			else
			{
				A_2.text.비(ref A_1.cvh);
			}
		}
		else if (A_1.뻴())
		{
			if ((this.sectionCount != 0 && this.sections[this.sectionCount - 1].IsText()) || (this.sectionCount == 4 && (this.sections[3].IsEmpty() || this.sections[3].IsGeneral())))
			{
				// The text is first placed in A_2.scratch because FormatText reads its source from
				// a separate argument while it writes A_2.text.
				A_2.scratch.빥(workbook.뼕().븹(A_1.뻓()));
				this.sections[this.sectionCount - 1].FormatText(A_0, ref A_2.scratch, ref A_2, A_3);
			}
			else
			{
				A_2.text.빥(workbook.뼕().븹(A_1.뻓()));
			}
		}
		else if (A_1.뼕())
		{
			A_2.text.빥(workbook.뼕().븹(A_1.뼶()));
		}
		return true;
	}

	/// <summary>
	/// Parses up to four sections from reader A_1, using A_2 as token scratch space. The only
	/// success path is reaching end of input after a section. Every failure resets the format and
	/// returns false.
	/// </summary>
	internal bool Parse(sg_졇 A_0, ref sg_잢 A_1, ref sg_잗 A_2, bool A_3)
	{
		this.Reset();
		while (true)
		{
			// A failing Section.Parse still bumps sectionCount, so the Reset after the loop also
			// clears that partly filled entry.
			if (!this.sections[(int)this.sectionCount].Parse(A_0, ref A_1, ref A_2, (int)this.sectionCount, A_3))
			{
				this.sectionCount++;
				break;
			}
			byte index = this.sectionCount;
			this.sectionCount = (byte)(index + 1);
			NumberFormat.SectionKind kind = this.sections[(int)index].GetKind();
			// Decides whether the new section joins the match group. Text sections never do, and a
			// fourth section that is General or empty does not. Any other fourth section breaks
			// out to the failure path, so a format with four numeric or date sections is rejected.
			if (kind != NumberFormat.SectionKind.General || this.sectionCount != 4)
			{
				if (kind != NumberFormat.SectionKind.Text)
				{
					if (kind != NumberFormat.SectionKind.None || this.sectionCount != 4)
					{
						if (this.sectionCount == 4)
						{
							break;
						}
						this.matchSectionCount++;
					}
				}
			}
			// End of input means success. If every section so far is a match section, there are
			// one or two of them, and the last has a number condition, a counted General section
			// is appended. For example, "[>100]0" gains a General second section for values its
			// condition rejects.
			if (A_1.뽌())
			{
				if (this.matchSectionCount > 0 && this.matchSectionCount < 3 && this.matchSectionCount == this.sectionCount && this.sections[this.sectionCount - 1].IsConditionalNumber())
				{
					this.sections[(int)this.sectionCount].SetGeneral();
					this.sectionCount++;
					this.matchSectionCount++;
				}
				return true;
			}
			// More input follows a ';'. A section that was not counted, such as text, must be the
			// last one, and a fourth section leaves no room for more, so both cases fail.
			if (this.matchSectionCount < this.sectionCount || this.sectionCount == 4)
			{
				break;
			}
			// The reader still sits on the ';' that ended the section, because ReadToken returns
			// false for ';' before its final 뺆 advance.
			A_1.뺆();
		}
		this.Reset();
		return false;
	}

	/// <summary>
	/// Rounds A_0 the way the section that Format would choose displays it. With no matching
	/// section it calls sg_뻈.비, which is the same call a General section makes in Section.Round.
	/// </summary>
	internal void Round(ref double A_0)
	{
		int i = 0;
		bool firstMatch = true;
		while (true)
		{
			if (i == (int)this.matchSectionCount)
			{
				sg_뻈.비(ref A_0);
				return;
			}
			bool showSign;
			if (this.sections[i].Matches(ref A_0, i, (int)this.matchSectionCount, out showSign, ref firstMatch))
			{
				this.sections[i].Round(this.owner.workbook, ref A_0);
				return;
			}
			i++;
		}
	}

	/// <summary>
	/// efb is shared workbook state that WriteXml, ReadNumFmt and AppendFormatCode callers also
	/// overwrite. It is reset here before being filled.
	/// </summary>
	internal string ToFormatCode(bool A_0)
	{
		this.owner.workbook.efb.뺲(0);
		this.AppendFormatCode(ref this.owner.workbook.efb, A_0);
		return this.owner.workbook.efb.ToString();
	}

	/// <summary>
	/// Writes each section's code with ';' between sections and none after the last. A_1 is passed
	/// down to choose ',' and '.' instead of the locale separators.
	/// </summary>
	internal void AppendFormatCode(ref sg_잗 A_0, bool A_1)
	{
		if (this.sectionCount != 0)
		{
			int num = 0;
			while (true)
			{
				this.sections[num].AppendFormatCode(this.owner.workbook, ref A_0, A_1);
				if (++num == (int)this.sectionCount)
				{
					break;
				}
				A_0.빏(';');
			}
		}
	}

	/// <summary>
	/// Builds the code in the writer's dcx buffer first, because the id is passed to the writer
	/// before the code text.
	/// </summary>
	internal void Write(sg_쎂 A_0)
	{
		A_0.비(sg_쎂.qg.샍);
		A_0.dcx.뺲(0);
		this.AppendFormatCode(ref A_0.dcx, true);
		((sg_썷)A_0).빚(this.GetId());
		A_0.비(ref A_0.dcx);
		A_0.빏();
	}

	/// <summary>
	/// numFmtId is the current id, which FormatTable.WriteXml has just renumbered. formatCode is
	/// always built with invariant separators.
	/// </summary>
	internal void WriteXml(XmlPartWriter A_0)
	{
		A_0.WriteStartElement("numFmt");
		sg_졇 workbook = this.owner.workbook;
		workbook.efb.뺲(0);
		this.AppendFormatCode(ref workbook.efb, true);
		A_0.WriteIntAttribute("numFmtId", this.GetId());
		A_0.WriteTextAttribute("formatCode", ref workbook.efb);
		A_0.WriteEndElement();
	}

	private NumberFormat(NumberFormat.FormatTable A_0, int A_1)
	{
		this.owner = A_0;
		this.SetId(A_1);
	}

	/// <summary>
	/// Structural equality: key, both section counts and every Section.IsSameAs must agree. Color,
	/// condition, scale and tokens are all compared, so "0.0" and "0.00" are different formats.
	/// </summary>
	internal bool IsSameAs(NumberFormat A_0)
	{
		if (!sg_웜.비(this.key, A_0.key) || this.matchSectionCount != A_0.matchSectionCount || this.sectionCount != A_0.sectionCount)
		{
			return false;
		}
		for (int i = 0; i < (int)this.sectionCount; i++)
		{
			if (!this.sections[i].IsSameAs(ref A_0.sections[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Copies the parse state but not id, owner or mapped, so the target keeps its own slot. The
	/// sections array is assigned by reference, so a later Parse or Reset on either format changes
	/// the Section entries seen by both.
	/// </summary>
	private void CopyFrom(NumberFormat A_0)
	{
		this.resolved = A_0.resolved;
		this.key = A_0.key;
		this.matchSectionCount = A_0.matchSectionCount;
		this.sectionCount = A_0.sectionCount;
		this.sections = A_0.sections;
	}

	/// <summary>
	/// Allocates the four-slot array on first use. After that it clears only the first sectionCount
	/// entries, which relies on entries past that count already being default.
	/// </summary>
	private void Reset()
	{
		if (this.sections == null)
		{
			this.sections = new NumberFormat.Section[4];
		}
		else
		{
			while (this.sectionCount > 0)
			{
				this.sectionCount--;
				this.sections[(int)this.sectionCount] = default(NumberFormat.Section);
			}
		}
		this.matchSectionCount = 0;
	}

	[SpecialName]
	private NumberFormat GetMapped()
	{
		return this.mapped;
	}

	/// <summary>
	/// The format is passed to workbook.븹 and the mapped reference is stored only when workbook.사()
	/// is true. Otherwise nothing is cached and the next Intern searches again.
	/// </summary>
	[SpecialName]
	private void SetMapped(NumberFormat A_0)
	{
		if (this.owner.workbook.사())
		{
			this.owner.workbook.븹((sg_였)this);
			this.mapped = A_0;
		}
	}

	/// <summary>
	/// Id-indexed store of one workbook's formats. Slots below 164 are filled lazily from the
	/// workbook's 뼕() lookup. Slots from 164 up to count - 1 hold formats that were added, read or
	/// interned, and they may contain null gaps until Compact, Write or WriteXml packs them.
	/// </summary>
	internal class FormatTable
	{
		internal readonly sg_졇 workbook;

		/// <summary>
		/// Starts with 180 slots and grows through EnsureCapacity, never past 4096.
		/// </summary>
		private NumberFormat[] formats;

		/// <summary>
		/// One past the highest used slot. Add and Intern place new formats at max(count, 164), so
		/// high ids start at 164 even when count is lower.
		/// </summary>
		private int count;

		/// <summary>
		/// Below 164 the indexer parses the code that 뼕() gives for the id, on first access or
		/// while the stored format is not resolved. At or above 164 it returns the stored slot as
		/// is, which throws IndexOutOfRangeException past the array length.
		/// </summary>
		internal NumberFormat this[int A_0]
		{
			get
			{
				NumberFormat format = null;
				if (A_0 < 164)
				{
					if (A_0 < this.formats.Length)
					{
						format = this.formats[A_0];
					}
					if (format == null || !format.IsResolved())
					{
						sg_잗 code = sg_잗.dzn;
						this.workbook.뼕().비(ref code, A_0);
						// When the lookup has no code for this id, the code of another id is used.
						// For example, 61 maps to 1 + (61 - 59) = 3, 74 maps to 15 + (74 - 73) =
						// 16, and ids not listed fall back to id 0.
						if (code.뻿() == 0)
						{
							int num = 0;
							switch (A_0)
							{
							case 27:
							case 28:
							case 29:
							case 30:
							case 31:
							case 36:
							case 50:
							case 51:
							case 52:
							case 53:
							case 54:
							case 55:
							case 56:
							case 57:
							case 58:
							case 71:
							case 72:
								num = 14;
								break;
							case 32:
							case 33:
							case 34:
							case 35:
								num = 21;
								break;
							case 59:
							case 60:
							case 61:
							case 62:
							case 63:
							case 64:
							case 65:
							case 66:
							case 67:
							case 68:
								num = 1 + (A_0 - 59);
								break;
							case 69:
							case 70:
								num = 12 + (A_0 - 69);
								break;
							case 73:
							case 74:
							case 75:
								num = 15 + (A_0 - 73);
								break;
							case 76:
							case 77:
								num = 20 + (A_0 - 76);
								break;
							case 78:
								num = 22;
								break;
							case 79:
							case 80:
							case 81:
								num = 45 + (A_0 - 79);
								break;
							}
							this.workbook.뼕().비(ref code, num);
						}
						sg_잢 reader = new sg_잢(this.workbook.뼕(), code);
						// A fresh object is parsed even when the slot is occupied, so the stored
						// format can be compared with the current code.
						NumberFormat parsed = new NumberFormat(this, A_0);
						parsed.Parse(this.workbook, ref reader, ref this.workbook.efc, false);
						if (format != null)
						{
							// If the stored format no longer equals the current code, that object
							// is kept and moved to the first free id at or above 164 with its id
							// updated. Holders of it still see the same format under the new id,
							// and the fresh parse takes the low slot.
							if (!format.IsSameAs(parsed))
							{
								int moved = Math.Max(this.count, 164);
								this.EnsureCapacity(moved + 1);
								this.formats[moved] = format;
								format.SetId(moved);
								this.count = moved + 1;
								this.formats[A_0] = (format = parsed);
							}
						}
						else
						{
							this.formats[A_0] = (format = parsed);
							if (A_0 >= this.count)
							{
								this.count = A_0 + 1;
							}
						}
						// Parse's result is not checked here. A failed parse leaves a format with
						// no sections, and it is still marked resolved.
						format.resolved = true;
					}
				}
				else
				{
					format = this.formats[A_0];
				}
				return format;
			}
		}

		/// <summary>
		/// A stored format is returned first. An empty high id falls back to id 0, and an empty low
		/// id is resolved through the indexer.
		/// </summary>
		internal NumberFormat GetOrDefault(int A_0)
		{
			if (A_0 < this.formats.Length)
			{
				NumberFormat format = this.formats[A_0];
				if (format != null)
				{
					return format;
				}
			}
			if (A_0 >= 164)
			{
				A_0 = 0;
			}
			return this[A_0];
		}

		[SpecialName]
		internal int Count()
		{
			return this.count;
		}

		/// <summary>
		/// Id 0 is the fallback used by GetOrDefault and FromRecord for empty high ids.
		/// </summary>
		[SpecialName]
		internal NumberFormat General()
		{
			return this[0];
		}

		internal FormatTable(sg_졇 A_0)
		{
			this.workbook = A_0;
			this.formats = new NumberFormat[180];
		}

		/// <summary>
		/// Closes gaps among ids at or above 164. It also clears the slot at count first, which can
		/// hold an unused object left by a failed Add or by Add's duplicate handling.
		/// </summary>
		internal void Compact()
		{
			if (this.GetRaw(this.count) != null)
			{
				this.formats[this.count] = null;
			}
			for (int i = 164; i < this.count; i++)
			{
				if (this.formats[i] == null)
				{
					int target = i;
					// i scans forward while target writes, so the order of formats is kept. For
					// example, 164, null, 166, 167 become 164, 165, 166, with ids updated and
					// count one lower.
					while (++i < this.count)
					{
						NumberFormat format = this.formats[i];
						if (format != null)
						{
							this.formats[i] = null;
							format.id = (ushort)target;
							this.formats[target++] = format;
						}
					}
					this.count = target;
					return;
				}
			}
		}

		/// <summary>
		/// Uses the ushort id returned by the record's 빰. It falls back like GetOrDefault: an empty
		/// high id maps to id 0, and an empty low id goes through the indexer.
		/// </summary>
		internal NumberFormat FromRecord(sg_쎂 A_0)
		{
			ushort index = ((sg_썷)A_0).빰();
			if ((int)index < this.Count())
			{
				NumberFormat format = this.formats[(int)index];
				if (format != null)
				{
					return format;
				}
			}
			if (index >= 164)
			{
				index = 0;
			}
			return this[(int)index];
		}

		/// <summary>
		/// High ids always go through the indexer. Low ids do so only when workbook.뼕().빰 accepts
		/// them; otherwise the result is null.
		/// </summary>
		internal NumberFormat GetIfDefined(int A_0)
		{
			NumberFormat format = null;
			if (A_0 >= 164 || this.workbook.뼕().빰(A_0))
			{
				format = this[A_0];
			}
			return format;
		}

		/// <summary>
		/// Bounds-checked read with no lazy resolution. Add and Intern use it to confirm that the
		/// indexer's result is the object actually stored in that slot.
		/// </summary>
		internal NumberFormat GetRaw(int A_0)
		{
			if (A_0 >= this.formats.Length)
			{
				return null;
			}
			return this.formats[A_0];
		}

		/// <summary>
		/// Parses A_0 into the slot at max(count, 164), reusing a leftover object there, then looks
		/// for an equal format in all used slots. On a duplicate the existing format is returned
		/// and the new slot is given up. A failed parse returns null and leaves count unchanged.
		/// </summary>
		internal NumberFormat Add(sg_잗 A_0, bool A_1)
		{
			int num = Math.Max(this.count, 164);
			this.EnsureCapacity(num + 1);
			NumberFormat format = this.formats[num];
			if (format == null)
			{
				this.formats[num] = (format = new NumberFormat(this, num));
			}
			sg_잢 reader = new sg_잢(this.workbook.뼕(), A_0);
			if (!format.Parse(this.workbook, ref reader, ref this.workbook.efc, A_1))
			{
				return null;
			}
			int previousCount = this.count;
			this.count = num + 1;
			// count is raised first so the new format is inside the searched range. The check
			// existing != format keeps it from matching itself.
			for (int i = 0; i < this.count; i++)
			{
				NumberFormat existing = this[i];
				if (existing != null && existing == this.GetRaw(i) && existing != format && existing.IsSameAs(format))
				{
					// count still equal to num + 1 means the indexer added nothing above num
					// during the search. The new slot is cleared, and count returns to the larger
					// of its old value and i + 1, since resolving low ids can raise count.
					if (this.count == num + 1)
					{
						this.count = Math.Max(previousCount, i + 1);
						this.formats[num] = null;
					}
					else
					{
						// Otherwise formats were added above num during the search. They are
						// shifted down one slot with their ids, and the unused parsed object ends
						// up in the slot just past the new count, where a later Add or Intern
						// reuses it.
						while (num + 1 < this.count)
						{
							NumberFormat next = this.formats[num + 1];
							next.SetId(num);
							this.formats[num] = next;
							num++;
						}
						format.SetId(num);
						this.formats[num] = format;
						this.count--;
					}
					return existing;
				}
			}
			return format;
		}

		/// <summary>
		/// Returns a format of this table equal to A_0, which may come from another table. The
		/// cached mapping is checked first, then the table is searched. If nothing matches, A_0's
		/// state is copied into a slot at max(count, 164), and either result is cached on A_0
		/// through SetMapped.
		/// </summary>
		internal NumberFormat Intern(NumberFormat A_0)
		{
			if (A_0.GetMapped() != null)
			{
				return A_0.GetMapped();
			}
			int num = Math.Max(this.count, 164);
			for (int i = 0; i < num; i++)
			{
				NumberFormat format = this[i];
				if (format != null && format == this.GetRaw(i) && format.IsSameAs(A_0))
				{
					A_0.SetMapped(format);
					return format;
				}
				// Resolving a low id through the indexer can raise count, so the search bound is
				// widened to cover anything added meanwhile.
				if (this.count > num)
				{
					num = this.count;
				}
			}
			this.EnsureCapacity(num + 1);
			NumberFormat added = this.formats[num];
			if (added == null)
			{
				this.formats[num] = (added = new NumberFormat(this, num));
			}
			added.CopyFrom(A_0);
			this.count = num + 1;
			A_0.SetMapped(added);
			return added;
		}

		/// <summary>
		/// Reads a numFmts element whose children are handled one by one through
		/// NumFmtsReader.OnElement and ReadNumFmt.
		/// </summary>
		internal void ReadXml(sg_셆 A_0)
		{
			NumberFormat.FormatTable.NumFmtsReader handler = new NumberFormat.FormatTable.NumFmtsReader();
			handler.reader = A_0;
			handler.table = this;
			int num;
			// When the count attribute is present, EnsureCapacity(164 + count) runs before the
			// range check below. A count above 3932 therefore throws InvalidOperationException
			// there, and the later test acts on negative counts.
			if (handler.reader.븹("count", out num))
			{
				this.EnsureCapacity(164 + num);
			}
			if (num < 0 || 164 + num > 4096)
			{
				handler.reader.뻴();
			}
			handler.reader.븹(new SimpleCallback(handler.OnElement));
		}

		/// <summary>
		/// Reads each stored low-id format that is not resolved, so the indexer parses it again
		/// before writing. Null low slots stay empty.
		/// </summary>
		private void ResolveBuiltIns()
		{
			int num = Math.Min(this.formats.Length, 164);
			for (int i = 0; i < num; i++)
			{
				NumberFormat format = this.formats[i];
				if (format != null && !format.resolved)
				{
					_ = this[i];
				}
			}
		}

		/// <summary>
		/// Non-null high slots are counted first because the count attribute must be written before
		/// the children. Each format is then packed down to consecutive ids from 164 as it is
		/// written, and the slots freed above the new count are cleared.
		/// </summary>
		internal void WriteXml(XmlPartWriter A_0)
		{
			A_0.WriteStartElement("");
			int next = 164;
			int written = 0;
			this.ResolveBuiltIns();
			for (int i = 164; i < this.count; i++)
			{
				if (this.formats[i] != null)
				{
					written++;
				}
			}
			A_0.WriteIntAttribute("count", written);
			for (int j = 164; j < this.count; j++)
			{
				NumberFormat format = this.formats[j];
				if (format != null)
				{
					format.SetId(next);
					this.formats[next++] = format;
					format.WriteXml(A_0);
				}
			}
			// Clears the slot at count, which may hold an unused object from Add or Intern, before
			// the tail is trimmed.
			if (this.count < this.formats.Length)
			{
				this.formats[this.count] = null;
			}
			while (this.count > next)
			{
				this.count--;
				this.formats[this.count] = null;
			}
			A_0.WriteEndElement();
		}

		/// <summary>
		/// Reads numFmtId and formatCode through NumFmtReader. An id outside 0..4095, or a slot
		/// already in use, leads to a call to reader.뻴(). The code is parsed with invariant
		/// separators, and a code that fails to parse stores null at the id but can still raise
		/// count.
		/// </summary>
		internal void ReadNumFmt(sg_셆 A_0)
		{
			NumberFormat.FormatTable.NumFmtReader handler = new NumberFormat.FormatTable.NumFmtReader();
			handler.reader = A_0;
			handler.formatCode = "";
			handler.id = -1;
			handler.reader.빏(new SimpleCallback(handler.OnAttribute));
			if (handler.id < 0 || handler.id >= 4096)
			{
				handler.reader.뻴();
			}
			this.EnsureCapacity(handler.id + 1);
			if (this.formats[handler.id] != null)
			{
				handler.reader.뻴();
			}
			NumberFormat format = new NumberFormat(this, handler.id);
			// The attribute string is placed in the shared efb builder because the sg_잢 reader is
			// built over an sg_잗 value.
			this.workbook.efb.빥(handler.formatCode);
			sg_잢 reader = new sg_잢(this.workbook.뼕(), this.workbook.efb);
			if (!format.Parse(this.workbook, ref reader, ref this.workbook.efc, true))
			{
				format = null;
			}
			this.formats[handler.id] = format;
			if (handler.id + 1 > this.count)
			{
				this.count = handler.id + 1;
			}
		}

		/// <summary>
		/// Takes three values from the record and passes the second and third with the dcx buffer
		/// to 빏 before dcx is parsed as the code. An occupied id leads to A_0.야(). Unlike
		/// ReadNumFmt, a failed parse returns null and leaves the slot untouched.
		/// </summary>
		internal NumberFormat ReadRecord(sg_쎂 A_0)
		{
			int num = (int)((sg_썷)A_0).빰();
			int num2 = (int)((sg_썷)A_0).빰();
			int num3 = (int)((sg_썷)A_0).뺲();
			A_0.빏(num2, num3, ref A_0.dcx);
			this.EnsureCapacity(num + 1);
			if (this.formats[num] != null)
			{
				A_0.야();
			}
			NumberFormat format = new NumberFormat(this, num);
			sg_잢 reader = new sg_잢(this.workbook.뼕(), A_0.dcx);
			if (!format.Parse(this.workbook, ref reader, ref this.workbook.efc, true))
			{
				return null;
			}
			this.formats[num] = format;
			if (num + 1 > this.count)
			{
				this.count = num + 1;
			}
			return format;
		}

		/// <summary>
		/// Writes eight low-id formats in the fixed order 5, 6, 7, 8, 42, 41, 44, 43. Every high
		/// format follows, packed to consecutive ids from 164 as in WriteXml.
		/// </summary>
		internal void Write(sg_쎂 A_0)
		{
			this.ResolveBuiltIns();
			this[5].Write(A_0);
			this[6].Write(A_0);
			this[7].Write(A_0);
			this[8].Write(A_0);
			this[42].Write(A_0);
			this[41].Write(A_0);
			this[44].Write(A_0);
			this[43].Write(A_0);
			int next = 164;
			for (int i = 164; i < this.count; i++)
			{
				NumberFormat format = this.formats[i];
				if (format != null)
				{
					format.SetId(next);
					this.formats[next++] = format;
					format.Write(A_0);
				}
			}
			if (this.count < this.formats.Length)
			{
				this.formats[this.count] = null;
			}
			while (this.count > next)
			{
				this.count--;
				this.formats[this.count] = null;
			}
		}

		/// <summary>
		/// Throws when more than 4096 slots would be needed. Otherwise the array grows to the
		/// larger of 1.5 times its length and the request; for example, 180 slots asked to hold 181
		/// become 270.
		/// </summary>
		private void EnsureCapacity(int A_0)
		{
			if (A_0 > 4096)
			{
				throw new InvalidOperationException("Too many formats");
			}
			if (A_0 > this.formats.Length)
			{
				NumberFormat[] grown = new NumberFormat[Math.Max(this.formats.Length * 3 / 2, A_0)];
				sg_쇠.븹((Array)this.formats, (Array)grown, this.formats.Length);
				this.formats = grown;
			}
		}

		/// <summary>
		/// Callback state for ReadXml. Child elements other than numFmt are skipped through
		/// SkipIgnorable.
		/// </summary>
		private sealed class NumFmtsReader
		{
			public sg_셆 reader;

			public NumberFormat.FormatTable table;

			public NumFmtsReader()
			{
			}

			internal void OnElement()
			{
				if (this.reader.LocalName() == "numFmt")
				{
					this.table.ReadNumFmt(this.reader);
					return;
				}
				((XmlPartReader)this.reader).SkipIgnorable();
			}
		}

		/// <summary>
		/// Collects the attributes of one numFmt element. id starts at -1, so an element with no
		/// numFmtId fails ReadNumFmt's range check.
		/// </summary>
		private sealed class NumFmtReader
		{
			public sg_셆 reader;

			public string formatCode;

			public int id;

			public NumFmtReader()
			{
			}

			internal void OnAttribute()
			{
				switch (this.reader.CurrentLocalName())
				{
				case "formatCode":
					this.formatCode = this.reader.비();
					return;
				case "numFmtId":
					this.id = ((XmlPartReader)this.reader).ReadInt();
					return;
				// Any other attribute name goes to CheckAttribute.
				default:
					((XmlPartReader)this.reader).CheckAttribute();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Mutable output of formatting. It holds the text, an optional color, the start and width of a
	/// general number inside the text, and the positions of fill and padding characters that later
	/// layout can expand or blank. It is passed by ref so that methods write into the caller's
	/// value.
	/// </summary>
	internal struct FormatResult
	{
		internal const int GeneralDigits = 11;

		/// <summary>
		/// Shared zero-length arrays let Clear avoid allocation. Because their length equals a
		/// count of 0, the first AddFill or AddPad replaces them before writing.
		/// </summary>
		private static int[] EmptyInts = new int[0];

		private static char[] EmptyChars = new char[0];

		internal sg_빥<ulong> number;

		private SpreadsheetGear.Color color;

		private bool hasColor;

		/// <summary>
		/// width and start are bytes, so SetWidth and SetStart keep only the low 8 bits.
		/// </summary>
		private byte width;

		private byte start;

		/// <summary>
		/// fillPositions and fillChars are parallel arrays, and only their first fillCount entries
		/// are in use. padPositions and padCount work the same way.
		/// </summary>
		private int fillCount;

		private char[] fillChars;

		private int[] fillPositions;

		private int padCount;

		private int[] padPositions;

		internal sg_잗 text;

		internal sg_잗 scratch;

		[SpecialName]
		internal SpreadsheetGear.Color GetColor()
		{
			return this.color;
		}

		[SpecialName]
		internal void SetColor(SpreadsheetGear.Color A_0)
		{
			this.color = A_0;
		}

		[SpecialName]
		internal int GetWidth()
		{
			return (int)this.width;
		}

		[SpecialName]
		internal void SetWidth(int A_0)
		{
			this.width = (byte)A_0;
		}

		[SpecialName]
		internal int GetStart()
		{
			return (int)this.start;
		}

		[SpecialName]
		internal void SetStart(int A_0)
		{
			this.start = (byte)A_0;
		}

		[SpecialName]
		internal bool HasColor()
		{
			return this.hasColor;
		}

		[SpecialName]
		internal void SetHasColor(bool A_0)
		{
			this.hasColor = A_0;
		}

		[SpecialName]
		internal int FillCount()
		{
			return this.fillCount;
		}

		[SpecialName]
		internal int PadCount()
		{
			return this.padCount;
		}

		[SpecialName]
		internal sg_잗 GetText()
		{
			return this.text;
		}

		[SpecialName]
		internal void SetText(sg_잗 A_0)
		{
			this.text = A_0;
		}

		/// <summary>
		/// Both parallel arrays double together when full, starting at one slot, so capacities go
		/// 0, 1, 2, 4.
		/// </summary>
		internal void AddFill(int A_0, char A_1)
		{
			if (this.fillCount == this.fillPositions.Length)
			{
				int num = Math.Max(1, this.fillCount * 2);
				int[] positions = new int[num];
				char[] chars = new char[num];
				if (this.fillCount != 0)
				{
					sg_쇠.븹(this.fillPositions, positions, this.fillCount);
					sg_쇠.븹(this.fillChars, chars, this.fillCount);
				}
				this.fillPositions = positions;
				this.fillChars = chars;
			}
			this.fillPositions[this.fillCount] = A_0;
			this.fillChars[this.fillCount] = A_1;
			this.fillCount++;
		}

		internal void AddPad(int A_0)
		{
			if (this.padCount == this.padPositions.Length)
			{
				int[] positions = new int[Math.Max(1, this.padCount * 2)];
				if (this.padCount != 0)
				{
					sg_쇠.븹(this.padPositions, positions, this.padCount);
				}
				this.padPositions = positions;
			}
			this.padPositions[this.padCount] = A_0;
			this.padCount++;
		}

		/// <summary>
		/// Copies text, fills and pads after Clear. Color, hasColor, width, start and number are
		/// left as they were.
		/// </summary>
		internal void CopyFrom(ref NumberFormat.FormatResult A_0)
		{
			this.Clear();
			this.text.비(ref A_0.text);
			for (int i = 0; i < A_0.fillCount; i++)
			{
				this.AddFill(A_0.fillPositions[i], A_0.fillChars[i]);
			}
			for (int j = 0; j < A_0.padCount; j++)
			{
				this.AddPad(A_0.padPositions[j]);
			}
		}

		/// <summary>
		/// Color is compared only when both results have one. Only the used prefixes of the fill
		/// and pad arrays are compared, so spare capacity does not matter, and width and start are
		/// ignored.
		/// </summary>
		internal bool IsSameAs(ref NumberFormat.FormatResult A_0)
		{
			return this.text.븹(ref A_0.text) && this.hasColor == A_0.hasColor && (!this.hasColor || this.color.Equals(A_0.GetColor())) && this.fillCount == A_0.fillCount && this.padCount == A_0.padCount && sg_욻.븹(this.fillChars, A_0.fillChars, this.fillCount) && sg_욻.븹(this.fillPositions, A_0.fillPositions, this.fillCount) && sg_욻.븹(this.padPositions, A_0.padPositions, this.padCount);
		}

		internal char GetFillChar(int A_0)
		{
			return this.fillChars[A_0];
		}

		internal int GetFillPosition(int A_0)
		{
			return this.fillPositions[A_0];
		}

		internal int GetPadPosition(int A_0)
		{
			return this.padPositions[A_0];
		}

		/// <summary>
		/// Leaves color, hasColor, width, start and number untouched. FormatCell resets those
		/// fields directly instead of calling Clear.
		/// </summary>
		internal void Clear()
		{
			this.text = sg_잗.dzn;
			this.scratch = sg_잗.dzn;
			this.fillPositions = (this.padPositions = NumberFormat.FormatResult.EmptyInts);
			this.fillChars = NumberFormat.FormatResult.EmptyChars;
			this.fillCount = (this.padCount = 0);
		}

		/// <summary>
		/// Calls text.븹 at fill entry A_0's position with its character and A_1. A_1 is first
		/// reduced so that text.뻿() plus A_1 stays at most 65535. Later fill positions and pads at
		/// or after that position shift by A_1, and A_0 then moves to the next entry, wrapping to
		/// 0, so repeated calls spread extra width over several fills in turn.
		/// </summary>
		internal void InsertFill(ref int A_0, int A_1)
		{
			int index = A_0;
			int position = this.fillPositions[index];
			int length = this.text.뻿();
			if (length + A_1 > 65535)
			{
				A_1 = 65535 - length;
			}
			this.text.븹(position, this.fillChars[index], A_1);
			for (int i = index; i < this.fillCount; i++)
			{
				this.fillPositions[i] += A_1;
			}
			for (int j = 0; j < this.padCount; j++)
			{
				if (this.padPositions[j] >= position)
				{
					this.padPositions[j] += A_1;
				}
			}
			if (++index == this.fillCount)
			{
				index = 0;
			}
			A_0 = index;
		}

		/// <summary>
		/// Reverses InsertFill's step by moving A_0 back one entry, wrapping from 0 to the last. It
		/// calls text.빻 one place before that fill's position, then lowers fill positions from that
		/// entry on, and pads at or after the point, by one.
		/// </summary>
		internal void RemoveFill(ref int A_0)
		{
			if (A_0-- == 0)
			{
				A_0 = this.fillCount - 1;
			}
			int position = this.fillPositions[A_0] - 1;
			this.text.빻(position);
			for (int i = A_0; i < this.fillPositions.Length; i++)
			{
				this.fillPositions[i]--;
			}
			for (int j = 0; j < this.padCount; j++)
			{
				if (this.padPositions[j] >= position)
				{
					this.padPositions[j]--;
				}
			}
		}

		/// <summary>
		/// Fill positions are always tracked. A_1 chooses between leaving Skip padding out entirely
		/// and recording its positions, and Date1904 follows the workbook setting.
		/// </summary>
		private NumberFormat.FormatOptions GetOptions(sg_썀 A_0, bool A_1)
		{
			NumberFormat.FormatOptions options = NumberFormat.FormatOptions.TrackFill;
			if (A_1)
			{
				options |= NumberFormat.FormatOptions.OmitPadding;
			}
			else
			{
				options |= NumberFormat.FormatOptions.TrackPadding;
			}
			if (A_0.bvi.Date1904)
			{
				options |= NumberFormat.FormatOptions.Date1904;
			}
			return options;
		}

		/// <summary>
		/// Formats cell A_1, A_2 of A_0 into this result with the cell's format at general width
		/// 11, then normalizes padding. All pad positions but the last become spaces, and the last
		/// one stays recorded only if it is the final character. The 뼫 and 뾃 calls on cache.dnk are
		/// paired around the use of the value obtained from it.
		/// </summary>
		internal bool FormatCell(sg_썀 A_0, int A_1, int A_2, bool A_3, bool A_4, ref bool A_5)
		{
			this.fillCount = (this.padCount = 0);
			this.width = 0;
			this.hasColor = false;
			this.text.뺲(0);
			sg_쓌.rr cache = ((sg_쏚)A_0).비().뻴();
			cache.dnk.뼫();
			sg_썋.썷 value = cache.dnk.솈();
			bool result = true;
			if (A_0.븹(A_1, A_2, value, true))
			{
				NumberFormat.FormatOptions options = this.GetOptions(A_0, A_4);
				result = A_0.븹(A_1, A_2, sg_썀.hf.비, ref A_5).Format(A_0.bvi, value, ref this, options, 11, A_3);
				if (this.padCount != 0)
				{
					// For example, pads at 0 and 5 in a six-character text: position 0 becomes a
					// space, and 5 stays as the single recorded pad because it is the last
					// character.
					if (this.padCount > 1)
					{
						for (int i = 0; i + 1 < this.padCount; i++)
						{
							this.text[this.padPositions[i]] = ' ';
						}
						this.padPositions[0] = this.padPositions[this.padCount - 1];
						this.padCount = 1;
					}
					if (this.padPositions[0] != this.text.뻿() - 1)
					{
						this.text[this.padPositions[0]] = ' ';
						this.padCount = 0;
					}
				}
			}
			cache.dnk.뾃();
			return result;
		}

		/// <summary>
		/// Turns the one remaining pad character into a space and forgets it.
		/// </summary>
		internal void ClearPad()
		{
			if (this.padCount != 0)
			{
				this.text[this.padPositions[0]] = ' ';
				this.padCount = 0;
			}
		}

		/// <summary>
		/// Lowers the general-number width by one and renders that span again from start through
		/// text.븹 with A_0.삋(). When tail characters existed past the old span end, they are
		/// reattached through text.비 from end + 1. It returns false when the width is already 1 or
		/// less, or when the new rendering reports width 0.
		/// </summary>
		internal bool Shrink(sg_썀 A_0, bool A_1)
		{
			if (this.GetWidth() > 1)
			{
				int end = this.GetStart() + this.GetWidth();
				int tail = this.text.뻿() - end;
				this.width -= 1;
				this.text.뺲(this.GetStart());
				this.text.븹(A_0.삋(), ref this);
				if (this.GetWidth() != 0)
				{
					if (tail > 0)
					{
						this.text.비(this.text.뼫(), end + 1, tail);
					}
					return true;
				}
			}
			return false;
		}

		internal void FormatGeneral(sg_빥<ulong> A_0, int A_1, ref sg_잗 A_2, sg_웜 A_3)
		{
			this.number = A_0;
			this.FormatGeneral(A_1, ref A_2, A_3);
		}

		/// <summary>
		/// start records where the number begins in A_1, so that Shrink can redo only that part.
		/// When number.뽁() is true the output is the single character '0' with width 1; otherwise
		/// number.븹(true) runs before A_1.븹 renders it.
		/// </summary>
		internal void FormatGeneral(int A_0, ref sg_잗 A_1, sg_웜 A_2)
		{
			this.SetStart(A_1.뻿());
			this.SetWidth(A_0);
			if (!this.number.뽁())
			{
				this.number.븹(true);
				A_1.븹(A_2, ref this);
				return;
			}
			this.SetWidth(1);
			A_1.빏('0');
		}
	}

	/// <summary>
	/// One parsed section. kind holds classification flags, and the other fields hold the digit
	/// counts and options gathered while parsing, plus an optional color and condition. tokens is a
	/// stream in which each Token code is followed by its operands, such as a literal char, a
	/// length with that many chars, or a flag.
	/// </summary>
	private struct Section
	{
		/// <summary>
		/// Indexed by FormatColor, with index 0 unused. The last entry is the prefix for numbered
		/// colors, whose FormatColor value is the number plus 8.
		/// </summary>
		private static string[] ColorNames = new string[]
		{
			null,
			"BLACK",
			"BLUE",
			"CYAN",
			"GREEN",
			"MAGENTA",
			"RED",
			"WHITE",
			"YELLOW",
			"COLOR"
		};

		/// <summary>
		/// State table for AppendDateCellCode. The row is the token code minus Token.None and the
		/// column is the current state minus 1. A positive entry is the next state and 0 keeps the
		/// state. -10 ends with 'G', -11 fails, and any other negative ends with 'D' followed by
		/// its absolute value.
		/// </summary>
		private static int[][] CellFormatStates = new int[][]
		{
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 4, 3, -2, -10, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { 2, -10, -2, 5, -5, -10, -9, -8 },
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { 6, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, 8, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[] { -10, -10, -2, -10, -5, -10, -7, -6 },
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[8],
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, -10, -9, -8 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[] { -10, -10, -10, -10, -10, -10, -10, -10 },
			new int[8],
			new int[8],
			new int[] { -10, -10, -1, -3, -4, -10, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, 7, -9, -8 },
			new int[] { -10, -10, -2, -10, -5, 7, -9, -8 }
		};

		/// <summary>
		/// FormatColor value. Values above LastNamed come from [COLORn] and reach ApplyColor's
		/// palette call as color - 1.
		/// </summary>
		private NumberFormat.FormatColor color;

		/// <summary>
		/// Units shown by the section. Elapsed is combined with the unit of a bracketed [h], [m] or
		/// [s].
		/// </summary>
		private NumberFormat.TimeUnits timeUnits;

		private NumberFormat.SectionKind kind;

		/// <summary>
		/// Placeholder counts before the decimal point (integerDigits) and after it
		/// (decimalDigits). In a fraction, integerDigits excludes the numerator placeholders, whose
		/// count sits in the FractionStart operand, and decimalDigits counts the denominator
		/// placeholders.
		/// </summary>
		private byte integerDigits;

		private byte decimalDigits;

		private bool afterDecimal;

		private bool hasDigitLiteral;

		private bool hasSpaceDigit;

		/// <summary>
		/// Has two uses. In numbers it counts trailing group separators, and FormatNumber and Round
		/// shift the decimal scale by three places for each one. In dates and times it holds the
		/// largest count of fractional-second digits.
		/// </summary>
		private byte scaleCount;

		/// <summary>
		/// For fractions, true when the numerator's first placeholder is '0'.
		/// </summary>
		private bool leadingZero;

		private bool useGrouping;

		/// <summary>
		/// conditionValue and conditionOperator form the bracketed condition. The default operator
		/// value means the section has none.
		/// </summary>
		private double conditionValue;

		private sg_썋.썖.비 conditionOperator;

		/// <summary>
		/// Fixed denominator taken from literal digits after '/', at most 99999. A value of 0 means
		/// the denominator is approximated instead.
		/// </summary>
		private int denominator;

		private Token[] tokens;

		[SpecialName]
		internal bool IsGeneralLike()
		{
			return this.kind == SectionKind.Text || this.kind == SectionKind.General || this.kind == SectionKind.None;
		}

		[SpecialName]
		internal bool HasCondition()
		{
			return this.conditionOperator != default(sg_썋.썖.비);
		}

		[SpecialName]
		internal bool IsDate()
		{
			return (this.kind & SectionKind.Date) != SectionKind.None;
		}

		[SpecialName]
		internal bool IsDateOrTime()
		{
			return (this.kind & (SectionKind.Date | SectionKind.Time)) != SectionKind.None;
		}

		/// <summary>
		/// True only for the single-token stream that SetGeneral produces.
		/// </summary>
		[SpecialName]
		internal bool IsGeneralOnly()
		{
			return this.tokens.Length == 1 && this.tokens[0] == Token.General;
		}

		[SpecialName]
		internal bool IsGeneral()
		{
			return this.kind == SectionKind.General;
		}

		[SpecialName]
		internal bool IsFraction()
		{
			return (this.kind & SectionKind.Fraction) != SectionKind.None;
		}

		[SpecialName]
		internal bool IsEmpty()
		{
			return this.kind == SectionKind.None;
		}

		[SpecialName]
		internal bool IsNumber()
		{
			return (this.kind & SectionKind.Number) != SectionKind.None;
		}

		[SpecialName]
		internal bool IsPercent()
		{
			return (this.kind & SectionKind.Percent) != SectionKind.None;
		}

		[SpecialName]
		internal bool IsScientific()
		{
			return (this.kind & SectionKind.Scientific) != SectionKind.None;
		}

		[SpecialName]
		internal bool IsText()
		{
			return this.kind == SectionKind.Text;
		}

		[SpecialName]
		internal bool IsTime()
		{
			return (this.kind & SectionKind.Time) != SectionKind.None;
		}

		[SpecialName]
		internal bool IsConditionalNumber()
		{
			return this.HasCondition() && (this.IsNumber() || this.kind == SectionKind.None);
		}

		[SpecialName]
		internal int GetDecimalDigits()
		{
			return (int)this.decimalDigits;
		}

		[SpecialName]
		internal SectionKind GetKind()
		{
			return this.kind;
		}

		/// <summary>
		/// Walks the tokens through CellFormatStates, skipping each token's operands, and stops at
		/// the first terminal entry. After the last token, the None row gives the outcome. A token
		/// not listed in the switch, such as TextPlaceholder, makes it return false.
		/// </summary>
		internal bool AppendDateCellCode(ref sg_잗 A_0)
		{
			A_0.뻴();
			if (this.tokens.Length == 0)
			{
				return false;
			}
			int state = 1;
			int next = 0;
			int i = 0;
			while (i < this.tokens.Length)
			{
				Token token = this.tokens[i++];
				switch (token)
				{
				case Token.DecimalPoint:
					if (this.IsDateOrTime())
					{
						// A date or time decimal point carries a digit-count operand, which is
						// skipped.
						i++;
					}
					break;
				case Token.FractionStart:
					// FractionStart is followed by the numerator count and the index where the
					// fraction ends, so jumping to that index skips the whole fraction.
					i++;
					i = (int)this.tokens[i++];
					break;
				case Token.Exponent:
				case Token.Locale:
					i += 2;
					break;
				// A month token flagged as minutes (operand 1) is looked up as the code just past
				// EraYear plus its offset. Minutes therefore use their own rows instead of the
				// month rows.
				case Token.Month2:
				case Token.Month:
					if (this.tokens[i++] == (Token)1)
					{
						token = (Token)((int)Token.EraYear + 1 + (token - Token.Month2));
					}
					break;
				case Token.Year:
				case Token.BuddhistYear:
				case Token.Skip:
				case Token.Fill:
				case Token.Literal:
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
					i++;
					break;
				case Token.QuotedText:
				{
					int length = (int)this.tokens[i++];
					i += length;
					break;
				}
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
				case Token.Slash:
				case Token.Percent:
				case Token.General:
				case Token.Era:
				case Token.MonthLetter:
				case Token.MonthName:
				case Token.MonthAbbrev:
				case Token.DayName:
				case Token.DayNameAlt:
				case Token.DayAbbrev:
				case Token.DayAbbrevAlt:
				case Token.Day2:
				case Token.Day:
				case Token.Hour2:
				case Token.Hour:
				case Token.Second2:
				case Token.Second:
				case Token.AmPm:
				case Token.AP:
				case Token.Denominator:
				case Token.CurrencyText:
				case Token.EraYear:
					break;
				default:
					return false;
				}
				// For example, in state 1 a Token.Zero reads row 1, column 0, which is -10, so the
				// code becomes 'G'.
				next = NumberFormat.Section.CellFormatStates[token - Token.None][state - 1];
				if (next < 0)
				{
					if (next == -10)
					{
						A_0.빏('G');
						return true;
					}
					if (next == -11)
					{
						return false;
					}
					A_0.빏('D');
					A_0.뺧(-next);
					return true;
				}
				if (next > 0)
				{
					state = next;
				}
			}
			// At the end of the tokens the None row decides. A positive or zero entry there means
			// failure.
			next = NumberFormat.Section.CellFormatStates[0][state - 1];
			if (next < 0)
			{
				if (next == -10)
				{
					A_0.빏('G');
					return true;
				}
				if (next != -11)
				{
					A_0.빏('D');
					A_0.뺧(-next);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Picks one letter by priority: 'C' for currency, then 'P' for percent, 'S' for
		/// scientific, ',' for a grouped number, and 'F' otherwise. The decimal count follows,
		/// capped at 15.
		/// </summary>
		internal void AppendNumberCellCode(ref sg_잗 A_0)
		{
			char value;
			if ((this.GetKind() & SectionKind.Currency) != SectionKind.None)
			{
				value = 'C';
			}
			else if (this.IsPercent())
			{
				value = 'P';
			}
			else if (this.IsScientific())
			{
				value = 'S';
			}
			else if (this.IsNumber() && this.useGrouping)
			{
				value = ',';
			}
			else
			{
				value = 'F';
			}
			A_0.빏(value);
			int num;
			if (this.decimalDigits <= 15)
			{
				if (this.decimalDigits >= 0)
				{
					num = (int)this.decimalDigits;
				}
				else
				{
					num = 0;
				}
			}
			else
			{
				num = 15;
			}
			int digits = num;
			A_0.뺧(digits);
		}

		/// <summary>
		/// Only Literal tokens are tested for '(', while quoted text is skipped. Exponent and
		/// Locale skip two operands and the listed date tokens one.
		/// </summary>
		internal bool HasOpenParenthesis()
		{
			if (this.tokens.Length == 0)
			{
				return false;
			}
			int i = 0;
			while (i < this.tokens.Length)
			{
				Token token = this.tokens[i++];
				switch (token)
				{
				case Token.DecimalPoint:
					if (this.IsDateOrTime())
					{
						i++;
					}
					break;
				case Token.FractionStart:
					i++;
					i = (int)this.tokens[i++];
					break;
				case Token.Exponent:
					i++;
					i++;
					break;
				case Token.Locale:
					i += 2;
					break;
				case Token.Month2:
				case Token.Month:
				case Token.Year:
				case Token.BuddhistYear:
				case Token.Skip:
				case Token.Fill:
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
					i++;
					break;
				case Token.Literal:
					if ((int)this.tokens[i++] == '(')
					{
						return true;
					}
					break;
				case Token.QuotedText:
				{
					int length = (int)this.tokens[i++];
					i += length;
					break;
				}
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
				case Token.Slash:
				case Token.Percent:
				case Token.General:
				case Token.Era:
				case Token.MonthLetter:
				case Token.MonthName:
				case Token.MonthAbbrev:
				case Token.DayName:
				case Token.DayNameAlt:
				case Token.DayAbbrev:
				case Token.DayAbbrevAlt:
				case Token.Day2:
				case Token.Day:
				case Token.Hour2:
				case Token.Hour:
				case Token.Second2:
				case Token.Second:
				case Token.AmPm:
				case Token.AP:
				case Token.Denominator:
				case Token.CurrencyText:
				case Token.EraYear:
					break;
				default:
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Classifies the character at the reader. The switch tests the character as mapped through
		/// A_0.비, while the raw char c decides cases such as 'E' and the decimal separator. It
		/// returns false at end of input, ';' and 'N', and Token.None with true means an ordinary
		/// character that Parse handles. Run-length tokens consume their own run, and the others
		/// are consumed by the advance at the end.
		/// </summary>
		internal bool ReadToken(sg_웜 A_0, ref sg_잢 A_1, out Token A_2, bool A_3)
		{
			char c = A_1.뽁();
			char value = A_0.비(c);
			int count;
			switch (value)
			{
			case '\0':
			case ';':
				A_2 = Token.None;
				return false;
			case '0':
				A_2 = Token.Zero;
				break;
			case '?':
				A_2 = Token.Question;
				break;
			case '#':
				A_2 = Token.Hash;
				break;
			case '/':
				A_2 = Token.Slash;
				break;
			case '%':
				A_2 = Token.Percent;
				break;
			// Only a raw char equal to the mapped 'E' becomes an exponent. Any other char that
			// maps to 'E' becomes EraYear.
			case 'E':
				if (c == value)
				{
					A_2 = Token.Exponent;
				}
				else
				{
					A_2 = Token.EraYear;
				}
				break;
			// A matched GENERAL returns directly, skipping the shared advance at the end. Any
			// other G becomes Era.
			case 'G':
				if (A_1.빏("GENERAL"))
				{
					A_2 = Token.General;
					return true;
				}
				A_2 = Token.Era;
				break;
			case 'M':
				A_1.뺆();
				count = 1;
				while (value == A_0.비(A_1.뽁()))
				{
					A_1.뺆();
					count++;
				}
				// Run length picks the month form: 1 for m, 2 for mm, 3 for mmm, 5 for the single
				// letter, and 4 or 6 and more for the full name.
				switch (count)
				{
				case 1:
					A_2 = Token.Month;
					break;
				case 2:
					A_2 = Token.Month2;
					break;
				case 3:
					A_2 = Token.MonthAbbrev;
					break;
				case 5:
					A_2 = Token.MonthLetter;
					break;
				default:
					A_2 = Token.MonthName;
					break;
				}
				return true;
			case 'D':
				A_1.뺆();
				count = 1;
				while (value == A_0.비(A_1.뽁()))
				{
					A_1.뺆();
					count++;
				}
				// Run length picks the day form: 1 for d, 2 for dd, 3 for ddd, and 4 or more for
				// the day name.
				switch (count)
				{
				case 1:
					A_2 = Token.Day;
					break;
				case 2:
					A_2 = Token.Day2;
					break;
				case 3:
					A_2 = Token.DayAbbrev;
					break;
				default:
					A_2 = Token.DayName;
					break;
				}
				return true;
			case 'N':
				A_2 = Token.None;
				return false;
			case 'Y':
				A_2 = Token.Year;
				break;
			case 'B':
				A_2 = Token.BuddhistYear;
				break;
			// A run of two or more gives Hour2. Seconds below follow the same rule.
			case 'H':
				A_1.뺆();
				A_2 = Token.Hour;
				count = 1;
				while (value == A_0.비(A_1.뽁()))
				{
					A_1.뺆();
					A_2 = Token.Hour2;
					count++;
				}
				return true;
			case 'S':
				A_1.뺆();
				A_2 = Token.Second;
				count = 1;
				while (value == A_0.비(A_1.뽁()))
				{
					A_1.뺆();
					A_2 = Token.Second2;
					count++;
				}
				return true;
			// AM/PM is tried before A/P, then AAA, and four or more A's give the name form. An A
			// that matches none of these yields None with true, which Parse stores as a literal.
			case 'A':
				if (A_1.빏("AM/PM"))
				{
					A_2 = Token.AmPm;
				}
				else if (A_1.빏("A/P"))
				{
					A_2 = Token.AP;
				}
				else if (A_1.빏("AAA"))
				{
					A_2 = Token.DayAbbrevAlt;
					while (A_1.빏("A"))
					{
						A_2 = Token.DayNameAlt;
					}
				}
				else
				{
					A_2 = Token.None;
				}
				return true;
			case '_':
				A_2 = Token.Skip;
				break;
			case '*':
				A_2 = Token.Fill;
				break;
			case '@':
				A_2 = Token.TextPlaceholder;
				break;
			case '\\':
				A_2 = Token.Literal;
				break;
			case '"':
				A_2 = Token.QuotedText;
				break;
			default:
			{
				// A_3 selects '.' instead of the locale decimal separator, matching the invariant
				// mode of Parse.
				char separator = A_3 ? '.' : A_0.뺑();
				if (c == separator)
				{
					A_2 = Token.DecimalPoint;
				}
				else
				{
					A_2 = Token.None;
					return true;
				}
				break;
			}
			}
			A_1.뺆();
			return true;
		}

		internal bool IsGroupSeparator(char A_0, bool A_1, sg_웜 A_2)
		{
			if (A_1)
			{
				return A_0 == ',';
			}
			return A_2.뻞(A_0);
		}

		/// <summary>
		/// Maps no-break and narrow no-break spaces to a plain space when a group separator is
		/// written into the output.
		/// </summary>
		internal char NormalizeSpace(char A_0)
		{
			if (A_0 == '\u00a0' || A_0 == '\u202f')
			{
				return ' ';
			}
			return A_0;
		}

		/// <summary>
		/// Compares kind, time units, color, grouping, condition, denominator, scale and the token
		/// stream. Digit counts and leadingZero are not compared directly.
		/// </summary>
		internal bool IsSameAs(ref NumberFormat.Section A_0)
		{
			if (this.tokens.Length != A_0.tokens.Length || this.GetKind() != A_0.GetKind() || this.timeUnits != A_0.timeUnits || this.color != A_0.color || this.useGrouping != A_0.useGrouping || this.conditionOperator != A_0.conditionOperator || this.conditionValue != A_0.conditionValue || this.denominator != A_0.denominator || this.scaleCount != A_0.scaleCount)
			{
				return false;
			}
			for (int i = 0; i < this.tokens.Length; i++)
			{
				if (this.tokens[i] != A_0.tokens[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns 1 + (A_1 mod A_0) with a non-negative remainder, which makes the scientific
		/// exponent a multiple of A_0. For example, with A_0 = 3 and exponent 4 the result is 2 and
		/// the exponent becomes 3; with exponent -1 the result is 3 and the exponent becomes -3.
		/// </summary>
		internal static int Wrap(int A_0, int A_1)
		{
			int num = A_1 % A_0;
			if (num < 0)
			{
				num += A_0;
			}
			return num + 1;
		}

		/// <summary>
		/// Renders A_1 with this section. It first prepares digits in A_2.scratch, or a date-time
		/// value, then walks the tokens to build the text. A_4 says whether to write '-', A_5 is
		/// the section index, and A_7 is the general width. Unless A_6 is set, a zero landing in
		/// section 0 or 1 writes nothing.
		/// </summary>
		internal bool FormatNumber(sg_쌵 A_0, double A_1, ref NumberFormat.FormatResult A_2, NumberFormat.FormatOptions A_3, bool A_4, int A_5, bool A_6, int A_7)
		{
			sg_졇 workbook = A_0.boi;
			this.ApplyColor(ref A_2, A_0);
			// Works on a local text and stores it back into A_2.text on success.
			sg_잗 text = A_2.text;
			bool negative = false;
			if (A_1 < 0.0)
			{
				A_1 = -A_1;
				negative = true;
			}
			else if (!A_6 && A_5 != 2 && A_1 == 0.0)
			{
				return true;
			}
			// A section with no tokens prints at most a minus sign, and never in section 1.
			if (this.tokens.Length == 0)
			{
				if (negative && A_4 && A_5 != 1)
				{
					text.빏('-');
				}
				return true;
			}
			sg_빥<ulong> number = default(sg_빥<ulong>);
			sg_쒊 dateTime = default(sg_쒊);
			// During the token walk, placeholders counts the placeholders still ahead in the
			// current digit group, remaining counts the scratch digits not yet placed, and
			// position is the next scratch index.
			int placeholders = 0;
			int remaining = 0;
			int position = 0;
			int integerEnd = 0;
			int exponent = 0;
			bool wroteDigit = false;
			bool wroteSpace = false;
			bool afterPoint = false;
			bool alignOther = true;
			bool alignZero = true;
			double denominatorValue = 1.0;
			bool grouping = this.useGrouping;
			char exponentSign = '\0';
			sg_웜 separators = workbook.뼕();
			if (!this.IsDateOrTime())
			{
				A_2.scratch.뺲(0);
				// Fractions: a percent value is scaled by 100 first, then split into a whole part
				// and a remainder.
				if (this.IsFraction())
				{
					if (this.IsPercent())
					{
						number = new sg_빥<ulong>(A_1, true);
						number.빰(2);
						A_1 = number.뺑();
						if (!(A_1 <= double.MaxValue))
						{
							return false;
						}
					}
					double whole = Math.Floor(A_1);
					A_1 -= whole;
					// A fixed denominator rounds the remainder to the nearest count and carries
					// into the whole part on a full unit. For example, 2.97 with /4 gives
					// floor(0.97 × 4 + 0.5) = 4, which becomes 3 and 0/4.
					if (this.denominator != 0)
					{
						denominatorValue = (double)this.denominator;
						A_1 = Math.Floor(A_1 * denominatorValue + 0.5);
						if (A_1 == denominatorValue)
						{
							A_1 = 0.0;
							whole += 1.0;
						}
					}
					else
					{
						// Without a fixed denominator, sg_뻈.븹 chooses numerator and denominator,
						// bounded by sg_뻈.빏(min(decimalDigits, 7)) - 1.
						sg_뻈.븹(A_1, out A_1, out denominatorValue, sg_뻈.빏(Math.Min((int)this.decimalDigits, 7)) - 1.0);
					}
					// A denominator of 1 folds the numerator into the whole part.
					if (denominatorValue == 1.0)
					{
						whole += A_1;
						A_1 = 0.0;
					}
					// The whole part goes to scratch when it is nonzero, or when both parts are
					// zero and the numerator does not start with '0'.
					if (this.integerDigits != 0)
					{
						if (whole != 0.0 || (A_1 == 0.0 && !this.leadingZero))
						{
							A_2.scratch.븹(whole);
							integerEnd = (remaining = A_2.scratch.뻿());
						}
					}
					else
					{
						// Without whole-part placeholders the whole part folds into the numerator,
						// so 2 3/4 becomes 11/4, and a zero numerator drops the sign.
						A_1 += whole * denominatorValue;
						if (A_1 == 0.0)
						{
							negative = false;
						}
						else if (!(A_1 < double.PositiveInfinity))
						{
							return false;
						}
					}
				}
				else
				{
					// Other numbers go into number, which is adjusted by 빰(-3 × scaleCount) and,
					// for percent, 빰(2). Round applies the same shifts to its digit count.
					sg_빥<ulong>.븹(A_1, out number);
					if (this.scaleCount != 0)
					{
						number.빰((int)this.scaleCount * -3);
					}
					if (this.IsPercent())
					{
						number.빰(2);
					}
					if (!this.IsGeneral())
					{
						if (number.뼫())
						{
							exponent = number.뽗();
							// Scientific: up to integer plus decimal placeholders digits are kept,
							// at most 15. A rounding carry that lengthens the digits bumps the
							// exponent and rewraps it, and trailing zeros past the integer digits
							// are trimmed.
							if (this.IsScientific())
							{
								int digits = (int)this.integerDigits;
								if (digits != 0)
								{
									digits = NumberFormat.Section.Wrap(digits, exponent);
								}
								remaining = Math.Min(digits + (int)this.decimalDigits, 15);
								if (remaining != 0)
								{
									A_2.scratch.븹(number, separators, remaining - (exponent + 1));
									if (A_2.scratch.뻿() > remaining)
									{
										exponent++;
										if (this.integerDigits != 0)
										{
											digits = NumberFormat.Section.Wrap((int)this.integerDigits, exponent);
										}
									}
									integerEnd = Math.Min(digits, remaining);
									while (remaining > integerEnd && A_2.scratch[remaining - 1] == '0')
									{
										remaining--;
									}
									exponent -= digits - 1;
								}
							}
							else if (exponent + (int)this.decimalDigits < 15)
							{
								A_2.scratch.븹(number, separators, (int)this.decimalDigits);
								if (A_2.scratch.뻩())
								{
									integerEnd = A_2.scratch.뻿() - (int)this.decimalDigits;
									if (integerEnd < 0)
									{
										A_2.scratch.븹(0, '0', -integerEnd);
										integerEnd = 0;
									}
									remaining = A_2.scratch.뻿();
									while (remaining > integerEnd && A_2.scratch[remaining - 1] == '0')
									{
										remaining--;
									}
								}
								else
								{
									// When 뻩 is false nothing is kept. A format with integer
									// placeholders, a decimal point or a digit literal then shows
									// no minus sign.
									A_2.scratch.뻴();
									if (this.integerDigits != 0 || this.afterDecimal || this.hasDigitLiteral)
									{
										negative = false;
									}
								}
							}
							else
							{
								// Larger magnitudes keep 15 digits in scratch. When fewer digits
								// than the integer length remain, zeros pad up to it.
								A_2.scratch.븹(number, separators, 15 - (exponent + 1));
								if (A_2.scratch.뻿() > 15)
								{
									exponent++;
								}
								integerEnd = exponent + 1;
								if (integerEnd < 0)
								{
									A_2.scratch.븹(0, '0', -integerEnd);
									integerEnd = 0;
								}
								remaining = A_2.scratch.뻿();
								if (remaining >= integerEnd)
								{
									while (remaining > integerEnd && A_2.scratch[remaining - 1] == '0')
									{
										remaining--;
									}
								}
								else
								{
									A_2.scratch.비('0', integerEnd - remaining);
									remaining = integerEnd;
								}
							}
							// Trims trailing zeros beyond the integer digits. remaining now counts
							// the integer digits still to place.
							A_2.scratch.뺲(remaining);
							remaining = integerEnd;
						}
						// A scientific format whose value produced no digits shows a single '0'.
						if (remaining <= 0 && this.IsScientific() && A_2.scratch.뻿() == 0 && (this.integerDigits | this.decimalDigits) != 0)
						{
							A_2.scratch.빏('0');
							remaining = (integerEnd = 1);
						}
					}
				}
				placeholders = (int)this.integerDigits;
			}
			else
			{
				// Dates need a value that sg_쒊.빏 accepts, and negatives are refused outside 1904
				// mode. With fractional seconds the value is first rounded to that many digits of
				// seconds.
				bool date1904 = (A_3 & FormatOptions.Date1904) != (FormatOptions)0;
				if ((this.timeUnits & TimeUnits.Elapsed) == TimeUnits.None)
				{
					if ((negative && !date1904) || !sg_쒊.빏(A_1, date1904))
					{
						return false;
					}
					if (this.scaleCount == 0)
					{
						dateTime.비(A_1, date1904);
					}
					else
					{
						A_1 = Math.Round(A_1 * 86400.0, (int)this.scaleCount, MidpointRounding.AwayFromZero);
						dateTime.빥(A_1 / 86400.0, date1904);
					}
				}
				else
				{
					// Elapsed units skip the range check for a lone [h], [m] or [s] without
					// fractional seconds, so large or negative counts still print. With [h], for
					// example, A_1 ends as whole hours, and the leftover fraction of an hour
					// drives the minute and second tokens through dateTime.
					if ((this.timeUnits != (TimeUnits.Seconds | TimeUnits.Elapsed) && this.timeUnits != (TimeUnits.Minutes | TimeUnits.Elapsed) && this.timeUnits != (TimeUnits.Hours | TimeUnits.Elapsed)) || this.scaleCount != 0)
					{
						if ((negative && !date1904) || !sg_쒊.빏(A_1, date1904))
						{
							return false;
						}
					}
					double scale = 86400.0 * sg_뻈.빏((int)this.scaleCount);
					A_1 = Math.Floor(A_1 * scale + 0.5);
					double cap;
					if ((this.timeUnits & TimeUnits.Hours) != TimeUnits.None)
					{
						cap = 24.0;
					}
					else if ((this.timeUnits & TimeUnits.Minutes) != TimeUnits.None)
					{
						cap = 1440.0;
					}
					else
					{
						cap = 86400.0;
					}
					if (scale == cap)
					{
						dateTime.빥(0.0, date1904);
					}
					else
					{
						A_1 *= cap / scale;
						dateTime.빥((A_1 - Math.Floor(A_1)) / cap, date1904);
						A_1 = Math.Floor(A_1);
					}
				}
			}
			if (negative && A_4)
			{
				text.빏('-');
			}
			int i = 0;
			while (i < this.tokens.Length)
			{
				Token token = this.tokens[i++];
				switch (token)
				{
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
					if (exponentSign != '\0')
					{
						text.빏(exponentSign);
						exponentSign = '\0';
					}
					// With grouping, extra digits are written one at a time, with a separator
					// before each digit whose remaining count is a multiple of 3. For example,
					// 1234567 in "#,##0" writes "1,23" here, and the placeholders then add
					// "4,567".
					if (grouping)
					{
						while (remaining > placeholders)
						{
							if (wroteDigit && char.IsDigit(text[text.뻿() - 1]) && remaining % 3 == 0)
							{
								text.빏(this.NormalizeSpace(separators.빰()));
							}
							text.빏(A_2.scratch[position++]);
							wroteDigit = true;
							remaining--;
						}
					}
					else if (remaining > placeholders)
					{
						text.빏(ref A_2.scratch, position, remaining - placeholders);
						wroteDigit = true;
						position += remaining - placeholders;
						remaining = placeholders;
					}
					// Before the decimal point a placeholder takes the next digit only when the
					// counts line up. After the point, alignment is off and it takes digits while
					// any remain. Without a digit, '0' prints a zero, '?' a space and '#' nothing.
					if (remaining > 0 && (remaining == placeholders || ((token == Token.Zero) ? (!alignZero) : (!alignOther))))
					{
						if (grouping && remaining % 3 == 0)
						{
							if (wroteDigit && char.IsDigit(text[text.뻿() - 1]))
							{
								text.빏(this.NormalizeSpace(separators.빰()));
							}
							else if (wroteSpace && text[text.뻿() - 1] == ' ')
							{
								text.빏(' ');
							}
						}
						text.빏(A_2.scratch[position++]);
						wroteDigit = true;
						remaining--;
					}
					else if (token == Token.Zero)
					{
						if (grouping && wroteDigit && char.IsDigit(text[text.뻿() - 1]) && placeholders % 3 == 0)
						{
							text.빏(this.NormalizeSpace(separators.빰()));
						}
						text.빏('0');
						wroteDigit = true;
					}
					else if (token == Token.Question)
					{
						if (grouping && wroteSpace && text[text.뻿() - 1] == ' ' && placeholders % 3 == 0)
						{
							text.빏(' ');
						}
						text.빏(' ');
						wroteSpace = true;
					}
					placeholders--;
					break;
				case Token.DecimalPoint:
					if (this.IsDateOrTime())
					{
						text.빏(separators.뺑());
						remaining = (int)this.tokens[i++];
						if (remaining == 0)
						{
							break;
						}
						int milliseconds = dateTime.뻞();
						switch (remaining)
						{
						case 1:
							text.뺧(milliseconds / 100);
							break;
						case 2:
							if (milliseconds < 100)
							{
								text.빏('0');
							}
							text.뺧(milliseconds / 10);
							break;
						default:
							if (milliseconds < 100)
							{
								if (milliseconds < 10)
								{
									text.빰("00");
								}
								else
								{
									text.빏('0');
								}
							}
							text.뺧(milliseconds);
							break;
						}
						break;
					}
					// The first point writes any integer digits still pending; ".00" with 12.5
					// writes "12" here, for example. It then switches the counters to the decimal
					// placeholders, turns alignment off and stops grouping.
					if (!afterPoint)
					{
						if (remaining > 0)
						{
							text.빏(ref A_2.scratch, position, remaining);
							position += remaining;
						}
						placeholders = (int)this.decimalDigits;
						remaining = A_2.scratch.뻿() - position;
						alignOther = (alignZero = false);
						afterPoint = true;
					}
					grouping = false;
					text.빏(separators.뺑());
					break;
				// The slash starts the denominator: scratch holds denominatorValue and
				// placeholders the denominator count. Zeros align to the right, while other
				// placeholders take digits as they come.
				case Token.Slash:
					text.빏('/');
					placeholders = (int)this.decimalDigits;
					A_2.scratch.뺲(0);
					A_2.scratch.븹(denominatorValue);
					remaining = A_2.scratch.뻿();
					position = 0;
					alignOther = false;
					alignZero = true;
					break;
				// Starts the numerator part of a fraction. The operands give the numerator
				// placeholder count and the index where the fraction ends.
				case Token.FractionStart:
				{
					grouping = false;
					placeholders = (int)this.tokens[i++];
					int end = (int)this.tokens[i++];
					// With a zero numerator and whole placeholders, a '0' before the slash means
					// the fraction is printed. If nothing was written yet and leadingZero is set,
					// output resumes at that placeholder. Otherwise the whole fraction is skipped,
					// leaving spaces of its width only when the section contains '?'.
					if (A_1 == 0.0 && this.integerDigits != 0)
					{
						int j = i;
						int width = 0;
						bool blank = true;
						bool afterSlash = false;
						while (j < end)
						{
							Token next = this.tokens[j++];
							bool stop = false;
							switch (next)
							{
							case Token.Zero:
								if (!afterSlash)
								{
									if (!wroteDigit && this.leadingZero)
									{
										i = j - 1;
									}
									blank = false;
									stop = true;
									break;
								}
								width++;
								break;
							case Token.Hash:
							case Token.Question:
								width++;
								break;
							case Token.Denominator:
								width += sg_뻈.븹((uint)this.denominator) + 1;
								break;
							case Token.Slash:
								afterSlash = true;
								width++;
								break;
							case Token.Skip:
							case Token.Literal:
								width++;
								j++;
								break;
							case Token.Fill:
								j++;
								break;
							case Token.QuotedText:
							{
								int length = (int)this.tokens[j++];
								width += length;
								j += length;
								break;
							}
							}
							if (stop)
							{
								break;
							}
						}
						if (blank)
						{
							i = end;
							if (this.hasSpaceDigit)
							{
								text.비(' ', width);
							}
							break;
						}
					}
					else if (!wroteDigit)
					{
						int width = 0;
						bool stop = false;
						while (i < end && !stop)
						{
							Token next = this.tokens[i++];
							switch (next)
							{
							case Token.Zero:
							case Token.Hash:
								if (wroteSpace || this.integerDigits == 0)
								{
									text.비(' ', width);
								}
								i--;
								stop = true;
								break;
							case Token.Question:
								text.비(' ', width);
								i--;
								stop = true;
								break;
							case Token.Slash:
								i--;
								stop = true;
								break;
							case Token.Skip:
							case Token.Literal:
								width++;
								i++;
								break;
							case Token.Fill:
								i++;
								break;
							case Token.QuotedText:
							{
								int length = (int)this.tokens[i++];
								width += length;
								i += length;
								break;
							}
							}
						}
					}
					// scratch then holds the numerator for the placeholders that follow.
					A_2.scratch.뺲(0);
					A_2.scratch.븹(A_1);
					remaining = A_2.scratch.뻿();
					position = 0;
					break;
				}
				// A fixed denominator prints its literal value and leaves no digits for later
				// placeholders.
				case Token.Denominator:
					text.뺧(this.denominator);
					position = 0;
					remaining = 0;
					A_2.scratch.뺲(0);
					break;
				case Token.Percent:
					text.빏('%');
					break;
				case Token.Exponent:
					text.빏('E');
					// '+' is kept only for non-negative exponents when the code asks for it, and
					// '-' always for negative ones. The sign waits in exponentSign and is written
					// by the first exponent placeholder, right after 'E'.
					if (exponent >= 0 && (int)this.tokens[i] == '+')
					{
						exponentSign = '+';
					}
					else if (exponent < 0)
					{
						exponentSign = '-';
						exponent = -exponent;
					}
					i++;
					A_2.scratch.뺲(0);
					A_2.scratch.뺧(exponent);
					remaining = A_2.scratch.뻿();
					// The second operand is the exponent placeholder count that Parse accumulated.
					placeholders = (int)this.tokens[i++];
					position = 0;
					alignOther = (alignZero = true);
					break;
				case Token.Locale:
					// In dates, a locale switches the separator and name source to workbook.비 of
					// the 32-bit value rebuilt from its low and high operands.
					if (this.IsDateOrTime())
					{
						separators = workbook.비((int)this.tokens[i] | (int)this.tokens[i + 1] << 16);
					}
					i += 2;
					break;
				case Token.General:
					A_2.FormatGeneral(number, A_7, ref text, separators);
					break;
				case Token.Month2:
				case Token.Month:
				{
					// Operand 0 means month, and any other value means minutes (dateTime.뻓). The
					// minutes flag is set when m sits next to hours, seconds or a fractional
					// point.
					int value = ((int)this.tokens[i++] == 0) ? dateTime.뺽() : dateTime.뻓();
					if (token == Token.Month2 && value < 10)
					{
						text.빏('0');
					}
					text.뺧(value);
					break;
				}
				case Token.MonthLetter:
					text.빏(separators.빚(dateTime.뺽())[0]);
					break;
				case Token.MonthName:
					text.빰(separators.빚(dateTime.뺽()));
					break;
				case Token.MonthAbbrev:
					text.빰(separators.비(dateTime.뺽()));
					break;
				case Token.DayName:
				case Token.DayNameAlt:
					text.빰(separators.빥(dateTime.빻()));
					break;
				case Token.DayAbbrev:
				case Token.DayAbbrevAlt:
					text.빰(separators.빏(dateTime.빻()));
					break;
				case Token.Day2:
					if (dateTime.뼕() < 10)
					{
						text.빏('0');
					}
					text.뺧(dateTime.뼕());
					break;
				case Token.Day:
					text.뺧(dateTime.뼕());
					break;
				case Token.Year:
				case Token.BuddhistYear:
				{
					// Buddhist years add 543. The operand chooses four digits or the last two with
					// padding, and year 0 prints as 0000.
					int year = dateTime.빰();
					if (token == Token.BuddhistYear)
					{
						year += 543;
					}
					if ((int)this.tokens[i++] != 0)
					{
						if (year == 0)
						{
							text.빰("0000");
						}
						else
						{
							text.뺧(year);
						}
					}
					else
					{
						year %= 100;
						if (year < 10)
						{
							text.빏('0');
						}
						text.뺧(year);
					}
					break;
				}
				case Token.Hour2:
				case Token.Hour:
				{
					int hour = dateTime.뻴();
					// With AM/PM present, hours show as 1 to 12, so 0 becomes 12 and 13 becomes 1.
					if ((this.kind & SectionKind.TwelveHour) != SectionKind.None)
					{
						hour %= 12;
						if (hour == 0)
						{
							hour = 12;
						}
					}
					if (token == Token.Hour2 && hour < 10)
					{
						text.빏('0');
					}
					text.뺧(hour);
					break;
				}
				case Token.AmPm:
					text.빰((dateTime.뻴() >= 12) ? "PM" : "AM");
					break;
				case Token.AP:
					text.빰((dateTime.뻴() >= 12) ? "P" : "A");
					break;
				case Token.Second2:
					if (dateTime.뺧() < 10)
					{
						text.빏('0');
					}
					text.뺧(dateTime.뺧());
					break;
				case Token.Second:
					text.뺧(dateTime.뺧());
					break;
				case Token.Skip:
					// Skip either records its position and writes its operand char, writes a
					// space, or writes nothing when OmitPadding is set.
					if ((A_3 & FormatOptions.TrackPadding) != (FormatOptions)0)
					{
						char pad = (char)this.tokens[i];
						A_2.AddPad(text.뻿());
						text.빏(pad);
					}
					else if ((A_3 & FormatOptions.OmitPadding) == (FormatOptions)0)
					{
						text.빏(' ');
					}
					i++;
					break;
				case Token.Fill:
					// Fill writes nothing itself. With TrackFill its position and char are
					// recorded for a later InsertFill.
					if ((A_3 & FormatOptions.TrackFill) != (FormatOptions)0)
					{
						A_2.AddFill(text.뻿(), (char)this.tokens[i]);
					}
					i++;
					break;
				case Token.Literal:
					text.빏((char)this.tokens[i++]);
					break;
				case Token.QuotedText:
				{
					for (int length = (int)this.tokens[i++]; length != 0; length--)
					{
						text.빏((char)this.tokens[i++]);
					}
					break;
				}
				// Writes the elapsed count A_1 and pads zeros in front up to the bracket's letter
				// count, so 5 with [hh] gives 05.
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
				{
					int start = text.뻿();
					text.븹(A_1);
					int padding = (int)this.tokens[i++] - (text.뻿() - start);
					if (padding > 0)
					{
						text.븹(start, '0', padding);
					}
					break;
				}
				case Token.EraYear:
				{
					int year = dateTime.빰();
					if (year == 0)
					{
						text.빰("0000");
					}
					else
					{
						text.뺧(year);
					}
					break;
				}
				// Era and currency markers produce no output.
				case Token.Era:
				case Token.CurrencyText:
					break;
				default:
					return false;
				}
			}
			A_2.text = text;
			return true;
		}

		/// <summary>
		/// Renders text A_1 through a text section. '@' and General insert the text, and skip, fill
		/// and literal tokens behave as in FormatNumber. Any other token returns false.
		/// </summary>
		internal bool FormatText(sg_쌵 A_0, ref sg_잗 A_1, ref NumberFormat.FormatResult A_2, NumberFormat.FormatOptions A_3)
		{
			this.ApplyColor(ref A_2, A_0);
			sg_잗 text = A_2.GetText();
			int i = 0;
			while (i < this.tokens.Length)
			{
				Token token = this.tokens[i++];
				switch (token)
				{
				case Token.General:
				case Token.TextPlaceholder:
					text.빰(ref A_1);
					break;
				case Token.Skip:
					if ((A_3 & FormatOptions.TrackPadding) != (FormatOptions)0)
					{
						A_2.AddPad(text.뻿());
						text.빏((char)this.tokens[i]);
					}
					else if ((A_3 & FormatOptions.OmitPadding) == (FormatOptions)0)
					{
						text.빏(' ');
					}
					i++;
					break;
				case Token.Fill:
					if ((A_3 & FormatOptions.TrackFill) != (FormatOptions)0)
					{
						A_2.AddFill(text.뻿(), (char)this.tokens[i]);
					}
					i++;
					break;
				case Token.Literal:
					text.빏((char)this.tokens[i++]);
					break;
				case Token.QuotedText:
				{
					for (int length = (int)this.tokens[i++]; length != 0; length--)
					{
						text.빏((char)this.tokens[i++]);
					}
					break;
				}
				default:
					return false;
				}
			}
			A_2.SetText(text);
			return true;
		}

		/// <summary>
		/// Named colors map to fixed constants, with Green using Lime. Numbered colors come from
		/// A_1 at index color - 1, and with a null A_1 the result has no color.
		/// </summary>
		internal void ApplyColor(ref NumberFormat.FormatResult A_0, sg_쌵 A_1)
		{
			if (this.color == FormatColor.None)
			{
				A_0.SetHasColor(false);
				return;
			}
			A_0.SetHasColor(true);
			switch (this.color)
			{
			case FormatColor.Black:
				A_0.SetColor(SpreadsheetGear.Colors.Black);
				return;
			case FormatColor.Blue:
				A_0.SetColor(SpreadsheetGear.Colors.Blue);
				return;
			case FormatColor.Cyan:
				A_0.SetColor(SpreadsheetGear.Colors.Cyan);
				return;
			case FormatColor.Green:
				A_0.SetColor(SpreadsheetGear.Colors.Lime);
				return;
			case FormatColor.Magenta:
				A_0.SetColor(SpreadsheetGear.Colors.Magenta);
				return;
			case FormatColor.Red:
				A_0.SetColor(SpreadsheetGear.Colors.Red);
				return;
			case FormatColor.White:
				A_0.SetColor(SpreadsheetGear.Colors.White);
				return;
			case FormatColor.Yellow:
				A_0.SetColor(SpreadsheetGear.Colors.Yellow);
				return;
			default:
				if (A_1 != null)
				{
					A_0.SetColor(A_1.비((int)this.color - 1));
					return;
				}
				A_0.SetHasColor(false);
				return;
			}
		}

		/// <summary>
		/// Decides whether this section takes A_0. An explicit condition compares A_0 with
		/// conditionValue. showSign is false for '=' (뺲) and true for '&gt;' and '&gt;='. '&lt;'
		/// (뺜) and '&lt;=' (뺧) set both showSign and A_4 to false when the threshold is at or below
		/// zero for '&lt;', or below zero for '&lt;='. '&gt;' and '&gt;=' clear A_4 at thresholds
		/// at or below zero, and '&lt;&gt;' (뻓) below zero.
		/// </summary>
		internal bool Matches(ref double A_0, int A_1, int A_2, out bool A_3, ref bool A_4)
		{
			switch (this.conditionOperator)
			{
			case sg_썋.썖.비.뺲:
				A_3 = false;
				return A_0 == this.conditionValue;
			case sg_썋.썖.비.뻈:
				A_3 = true;
				if (this.conditionValue <= 0.0)
				{
					A_4 = false;
				}
				return A_0 > this.conditionValue;
			case sg_썋.썖.비.뺽:
				A_3 = true;
				if (this.conditionValue <= 0.0)
				{
					A_4 = false;
				}
				return A_0 >= this.conditionValue;
			case sg_썋.썖.비.뻓:
				A_3 = true;
				if (this.conditionValue < 0.0)
				{
					A_4 = false;
				}
				return A_0 != this.conditionValue;
			case sg_썋.썖.비.뺜:
				if (this.conditionValue > 0.0)
				{
					A_3 = true;
				}
				else
				{
					A_3 = (A_4 = false);
				}
				return A_0 < this.conditionValue;
			case sg_썋.썖.비.뺧:
				if (this.conditionValue >= 0.0)
				{
					A_3 = true;
				}
				else
				{
					A_3 = (A_4 = false);
				}
				return A_0 <= this.conditionValue;
			// Without a condition, the last match section takes whatever is left. With two match
			// sections, section 0 takes values >= 0. With three, section 0 takes > 0 and section 1
			// takes < 0. showSign stays on while A_4 is set or from section 2 on, and section 0
			// clears A_4.
			default:
				A_3 = (A_4 || A_1 > 1);
				if (A_1 == 0)
				{
					A_4 = false;
				}
				if (A_1 + 1 == A_2)
				{
					return true;
				}
				if (A_2 == 2)
				{
					return A_0 >= 0.0;
				}
				if (A_1 != 0)
				{
					return A_0 < 0.0;
				}
				return A_0 > 0.0;
			}
		}

		/// <summary>
		/// Reads one section from A_1 into the scratch A_2, updating kind, digit counts and options
		/// as each token arrives, and copies the scratch into tokens at the end. It stops at ';' or
		/// end of input without consuming either. It returns false on any token that conflicts with
		/// the kind so far. A_3 is the section index, and A_4 selects invariant separators.
		/// </summary>
		internal bool Parse(sg_졇 A_0, ref sg_잢 A_1, ref sg_잗 A_2, int A_3, bool A_4)
		{
			A_2.뺲(0);
			sg_웜 separators = A_0.뼕();
			Token previous = Token.None;
			int lastDigit = int.MinValue;
			int exponentPosition = -1;
			int denominatorPosition = -1;
			int monthPosition = -1;
			int currencyMatches = 0;
			while (true)
			{
				char c = A_1.뽁();
				Token token;
				if (!this.ReadToken(A_1.뽗(), ref A_1, out token, A_4))
				{
					if (c == '\0' || c == ';')
					{
						break;
					}
					return false;
				}
				switch (token)
				{
				// Token.None covers brackets, group separators, digits, the locale currency symbol
				// and any other literal character.
				case Token.None:
				{
					if (c == '[')
					{
						A_1.뺆();
						bool valid = false;
						sg_썋.썖.비 op = sg_썋.썖.비.븹;
						// In [$text-locale], the text is stored as CurrencyText followed by a
						// quoted-text code, a length and the chars. An optional -locale becomes a
						// Locale code whose 32-bit value is split into low and high halves.
						if (A_1.뽁() == '$')
						{
							A_1.뺆();
							if (A_1.뽁() != '-')
							{
								if (A_1.뽁() != ']')
								{
									if (!this.MarkCurrency())
									{
										return false;
									}
									A_2.빏('\ue027');
									A_2.빏('\ue021');
									int lengthPosition = A_2.뻿();
									A_2.빏('\0');
									int length = 0;
									while (true)
									{
										if (A_1.뽌())
										{
											return false;
										}
										c = A_1.뽁();
										if (c == ']' || c == '-')
										{
											break;
										}
										A_1.뺆();
										A_2.빏(c);
										length++;
									}
									A_2[lengthPosition] = (char)length;
								}
								valid = true;
							}
							if (A_1.뽁() == '-')
							{
								A_1.뺆();
								int locale;
								if (!A_1.비(out locale))
								{
									return false;
								}
								A_2.빏('\ue028');
								A_2.빏((char)locale);
								A_2.빏((char)(locale >> 16));
								valid = true;
							}
						}
						else if (A_1.븹(ref op))
						{
							// A condition is allowed once per section, only in the first two
							// sections, and not in a text section. If the number after the
							// operator cannot be read, valid stays false and the section fails.
							if (this.IsText() || this.conditionOperator != default(sg_썋.썖.비) || A_3 > 1)
							{
								return false;
							}
							A_1.뺑();
							if (A_1.븹(ref this.conditionValue, false, true) != sg_잢.ui.뺽)
							{
								this.conditionOperator = op;
								A_1.뺑();
								valid = true;
							}
						}
						else
						{
							// Color names are tried in table order. 'COLOR' must be followed by 1
							// to 56, stored as 9 to 64.
							A_1.뺑();
							int index = 1;
							while (index < NumberFormat.Section.ColorNames.Length && !A_1.빏(NumberFormat.Section.ColorNames[index]))
							{
								index++;
							}
							if (index < NumberFormat.Section.ColorNames.Length)
							{
								if (index + 1 == NumberFormat.Section.ColorNames.Length)
								{
									if (!A_1.빏(out index) || index < 1 || index > 56)
									{
										return false;
									}
									index += 8;
								}
								this.color = (FormatColor)index;
								valid = true;
							}
							else
							{
								// Otherwise [h], [m] or [s] become elapsed tokens with a
								// repeat-count operand. previous is set so that a later m after
								// [h] or [s] is read as minutes.
								Token elapsed = Token.None;
								c = A_1.뽁();
								if (A_1.빻('H'))
								{
									elapsed = Token.ElapsedHours;
									previous = Token.Hour;
									this.timeUnits |= (TimeUnits.Hours | TimeUnits.Elapsed);
								}
								else if (A_1.빻('M'))
								{
									elapsed = Token.ElapsedMinutes;
									previous = Token.None;
									this.timeUnits |= (TimeUnits.Minutes | TimeUnits.Elapsed);
								}
								else if (A_1.빻('S'))
								{
									elapsed = Token.ElapsedSeconds;
									previous = Token.Second;
									this.timeUnits |= (TimeUnits.Seconds | TimeUnits.Elapsed);
								}
								if (elapsed != Token.None)
								{
									if (!this.MarkTime())
									{
										return false;
									}
									A_2.빏((char)elapsed);
									int length = 1;
									c = separators.비(c);
									while (A_1.빻(c))
									{
										length++;
									}
									A_2.빏((char)length);
									valid = true;
								}
							}
							A_1.뺑();
						}
						// Every bracket must be recognized and closed by ']'; anything else fails
						// the section.
						if (valid && A_1.뺆(']'))
						{
							continue;
						}
						return false;
					}
					// A group separator right after a digit placeholder. A run of them scales the
					// number, as in "0,," with scaleCount 2. A single one followed by a
					// placeholder means grouping before the point, as in "#,##0". A single
					// trailing one scales once, as in "0,".
					if (this.IsGroupSeparator(c, A_4, A_1.뽗()) && lastDigit == A_2.뻿() - 1)
					{
						if (this.IsFraction())
						{
							return false;
						}
						A_1.뺆();
						this.scaleCount = 1;
						while (A_1.뺆(c))
						{
							this.scaleCount += 1;
						}
						if (this.scaleCount != 1)
						{
							continue;
						}
						c = A_1.뽁();
						if (c == '#' || c == '?' || c == '0')
						{
							this.scaleCount = 0;
							if (!this.afterDecimal)
							{
								this.useGrouping = true;
							}
						}
						continue;
					}
					// A literal number after the slash of a fraction, with no denominator
					// placeholders yet, becomes the fixed denominator, at most 99999. Other digits
					// stay literals and set hasDigitLiteral.
					if (char.IsDigit(c))
					{
						if (this.IsFraction() && this.decimalDigits == 0)
						{
							if (!A_1.빏(out this.denominator) || this.denominator > 99999)
							{
								return false;
							}
							A_2.빏('\ue026');
							A_2[denominatorPosition] = (char)A_2.뻿();
							continue;
						}
						this.hasDigitLiteral = true;
					}
					// The locale currency symbol written without quotes, in a number or
					// unclassified section, is stored as quoted text and marks the section as
					// currency.
					if (A_0.뼕().뺧().Length >= 1 && c == A_0.뼕().뺧()[0] && (this.kind == SectionKind.None || this.kind == SectionKind.Number))
					{
						int length = 1;
						while (length < A_0.뼕().뺧().Length && A_1[length] == A_0.뼕().뺧()[length])
						{
							length++;
						}
						if (length == A_0.뼕().뺧().Length)
						{
							this.MarkCurrency();
							A_2.빏('\ue021');
							A_2.빏((char)length);
							do
							{
								A_2.빏(A_1.뽁());
								A_1.뺆();
								length--;
							}
							while (length != 0);
							continue;
						}
					}
					// Any other character is stored as a Literal code followed by the raw char.
					A_2.빏('\ue020');
					A_2.빏(c);
					A_1.뺆();
					continue;
				}
				// A placeholder counts toward the exponent operand after 'E', toward decimalDigits
				// after a point or slash, or otherwise toward integerDigits. Before the point it
				// cancels an earlier scaling separator, and lastDigit remembers its position for
				// separators and fractions.
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
					if (token == Token.Question)
					{
						this.hasSpaceDigit = true;
					}
					if (!this.MarkNumber())
					{
						return false;
					}
					if (!this.afterDecimal)
					{
						this.scaleCount = 0;
					}
					lastDigit = A_2.뻿();
					A_2.빏((char)token);
					if (exponentPosition >= 0)
					{
						A_2[exponentPosition] = (char)(A_2[exponentPosition] + 1);
					}
					else if (this.afterDecimal || this.IsFraction())
					{
						this.decimalDigits += 1;
					}
					else
					{
						this.integerDigits += 1;
					}
					// Keeps the fraction's end-index operand pointing just past the last
					// denominator token.
					if (denominatorPosition > 0)
					{
						A_2[denominatorPosition] = (char)A_2.뻿();
					}
					continue;
				case Token.DecimalPoint:
				{
					A_2.빏('\ue004');
					// In dates, or after m while the section is unclassified, a point takes a run
					// of up to three zeros as fractional seconds. A point right after m turns that
					// m into minutes, and any other point makes a later m minutes too.
					if (this.IsDateOrTime() || (this.IsEmpty() && monthPosition >= 0))
					{
						int digits = 0;
						while (A_1.뺆('0'))
						{
							digits++;
						}
						if (digits > 3)
						{
							return false;
						}
						A_2.빏((char)digits);
						if (digits > (int)this.scaleCount)
						{
							this.scaleCount = (byte)digits;
						}
						if (digits == 0)
						{
							continue;
						}
						if (previous == Token.Month2 || previous == Token.Month)
						{
							A_2[monthPosition] = '\u0001';
							previous = Token.None;
							this.timeUnits |= TimeUnits.Minutes;
							continue;
						}
						previous = token;
						continue;
					}
					if (!this.MarkNumber())
					{
						return false;
					}
					this.afterDecimal = true;
					continue;
				}
				// In a number section a slash makes a fraction. The run of placeholders just
				// before it becomes the numerator and leaves integerDigits, and FractionStart, the
				// numerator count and an end-index slot are inserted before it. With "# ?/?", the
				// insert lands right after '#', so the space inside the fraction is counted in
				// FractionStart's width scan.
				case Token.Slash:
					if (!this.IsDateOrTime() && monthPosition == -1)
					{
						if (!this.MarkFraction())
						{
							return false;
						}
						int digits = 1;
						while (lastDigit > 0 && NumberFormat.Section.IsDigitToken((Token)A_2[lastDigit - 1]))
						{
							lastDigit--;
							digits++;
						}
						this.leadingZero = (A_2[lastDigit] == '\ue001');
						this.integerDigits = (byte)(this.integerDigits - digits);
						if (this.integerDigits != 0)
						{
							while (lastDigit > 0 && !NumberFormat.Section.IsDigitToken((Token)A_2[lastDigit - 1]))
							{
								lastDigit--;
							}
						}
						else
						{
							lastDigit = 0;
						}
						A_2.븹(lastDigit, '\ue025');
						A_2.븹(lastDigit + 1, (char)digits);
						A_2.븹(lastDigit + 2, '\0');
						denominatorPosition = lastDigit + 2;
					}
					A_2.빏('\ue005');
					continue;
				case Token.Percent:
					if (!this.MarkPercent())
					{
						return false;
					}
					A_2.빏('\ue006');
					continue;
				// 'E' must be upper case and followed by '+' or '-'. It is stored as Exponent, the
				// sign, and a placeholder-count slot that later placeholders increment.
				case Token.Exponent:
					if (!char.IsUpper(c) || !this.MarkScientific())
					{
						return false;
					}
					c = A_1.뽁();
					if (c != '+' && c != '-')
					{
						return false;
					}
					A_1.뺆();
					A_2.빏('\ue007');
					A_2.빏(c);
					exponentPosition = A_2.뻿();
					A_2.빏('\0');
					continue;
				// General is accepted only while the section is still unclassified.
				case Token.General:
					if (this.kind != SectionKind.None)
					{
						return false;
					}
					this.kind = SectionKind.General;
					A_2.빏('\ue008');
					continue;
				// m carries a flag operand: 1 (minutes) right after hours, seconds or a fractional
				// point, otherwise 0 for month. A later seconds token or point can still change it
				// to 1 through monthPosition.
				case Token.Month2:
				case Token.Month:
					A_2.빏((char)token);
					monthPosition = A_2.뻿();
					if (previous == Token.Hour2 || previous == Token.Hour || previous == Token.Second2 || previous == Token.Second || previous == Token.DecimalPoint)
					{
						if (!this.MarkTime())
						{
							return false;
						}
						A_2.빏('\u0001');
						this.timeUnits |= TimeUnits.Minutes;
					}
					else
					{
						if (this.kind != SectionKind.None && !this.IsDateOrTime())
						{
							return false;
						}
						A_2.빏('\0');
					}
					previous = token;
					continue;
				// The run of e characters is consumed and stored as one EraYear code.
				case Token.EraYear:
					if (!this.MarkDate())
					{
						return false;
					}
					c = separators.비(c);
					while (A_1.빻(c))
					{
					}
					A_2.빏('\ue029');
					previous = token;
					continue;
				case Token.Era:
				case Token.MonthLetter:
				case Token.MonthName:
				case Token.MonthAbbrev:
				case Token.DayName:
				case Token.DayNameAlt:
				case Token.DayAbbrev:
				case Token.DayAbbrevAlt:
				case Token.Day2:
				case Token.Day:
					if (!this.MarkDate())
					{
						return false;
					}
					A_2.빏((char)token);
					previous = token;
					continue;
				// An upper-case B is refused. A run of more than two letters sets the four-digit
				// operand.
				case Token.Year:
				case Token.BuddhistYear:
				{
					if (token == Token.BuddhistYear && char.IsUpper(c))
					{
						return false;
					}
					if (!this.MarkDate())
					{
						return false;
					}
					int length = 1;
					c = separators.비(c);
					while (A_1.빻(c))
					{
						length++;
					}
					A_2.빏((char)token);
					A_2.빏((char)((length > 2) ? 1 : 0));
					previous = token;
					continue;
				}
				case Token.Hour2:
				case Token.Hour:
					if (!this.MarkTime())
					{
						return false;
					}
					c = separators.비(c);
					while (A_1.빻(c))
					{
					}
					A_2.빏((char)token);
					previous = token;
					this.timeUnits |= TimeUnits.Minutes;
					continue;
				case Token.Second2:
				case Token.Second:
					if (!this.MarkTime())
					{
						return false;
					}
					c = separators.비(c);
					while (A_1.빻(c))
					{
					}
					A_2.빏((char)token);
					this.timeUnits |= TimeUnits.Seconds;
					if (previous == Token.Month2 || previous == Token.Month)
					{
						A_2[monthPosition] = '\u0001';
						previous = Token.None;
						this.timeUnits |= TimeUnits.Minutes;
						continue;
					}
					previous = token;
					continue;
				case Token.AmPm:
				case Token.AP:
					if (!this.MarkTime())
					{
						return false;
					}
					this.kind |= SectionKind.TwelveHour;
					A_2.빏((char)token);
					previous = token;
					continue;
				// These tokens take the next raw character as their operand, and input that ends
				// right after them fails.
				case Token.Skip:
				case Token.Fill:
				case Token.Literal:
					if (A_1.뽌())
					{
						return false;
					}
					A_2.빏((char)token);
					A_2.빏(A_1.뽁());
					A_1.뺆();
					continue;
				// '@' makes the section text. It cannot follow any other kind or a condition.
				case Token.TextPlaceholder:
					if (this.kind == SectionKind.None)
					{
						this.kind = SectionKind.Text;
					}
					if (this.kind != SectionKind.Text || this.conditionOperator != default(sg_썋.썖.비))
					{
						return false;
					}
					A_2.빏('\ue01f');
					continue;
				// Copies the quoted characters with a length operand, and an unterminated quote
				// fails. Quotes whose content equals the locale currency symbol are counted for
				// the currency check at the end.
				case Token.QuotedText:
				{
					A_2.빏('\ue021');
					int lengthPosition = A_2.뻿();
					A_2.빏('\0');
					int length = 0;
					bool matchesCurrency = true;
					while (true)
					{
						if (A_1.뽌())
						{
							return false;
						}
						c = A_1.뽁();
						A_1.뺆();
						if (c == '"')
						{
							A_2[lengthPosition] = (char)length;
							break;
						}
						if (matchesCurrency && (length >= A_0.뼕().뺧().Length || A_0.뼕().뺧()[length] != c))
						{
							matchesCurrency = false;
						}
						A_2.빏(c);
						length++;
					}
					if (matchesCurrency && length == A_0.뼕().뺧().Length)
					{
						currencyMatches++;
					}
					continue;
				}
				default:
					return false;
				}
			}
			// A scientific section needs at least one exponent placeholder, and a fraction needs
			// at least one token after the slash.
			if ((this.IsScientific() && A_2[exponentPosition] == '\0') || (this.IsFraction() && A_2[denominatorPosition] == '\0'))
			{
				return false;
			}
			// Exactly one quoted currency symbol in a number or unclassified section marks it as
			// currency. An m in a section that is still unclassified makes it a date.
			if (currencyMatches == 1 && (this.GetKind() == SectionKind.Number || this.GetKind() == SectionKind.None))
			{
				this.MarkCurrency();
			}
			else if (monthPosition >= 0)
			{
				if (this.GetKind() == SectionKind.None)
				{
					this.MarkDate();
				}
				if (!this.IsDateOrTime())
				{
					return false;
				}
			}
			// Each scratch char is cast to Token, so codes and their operands share one array.
			this.tokens = new Token[A_2.뻿()];
			for (int l = 0; l < this.tokens.Length; l++)
			{
				this.tokens[l] = (Token)A_2[l];
			}
			return true;
		}

		/// <summary>
		/// Rounds A_1 to what this section displays. Fractions snap to the nearest representable
		/// fraction, with percent scaled by 100 and back. Scientific uses sg_뻈.븹 with
		/// min(decimalDigits + 1, 15). Other numbers pass decimalDigits - 3 × scaleCount, plus 2
		/// for percent, so "0.0," passes 1 - 3 = -2. Dates and text are left unchanged.
		/// </summary>
		internal void Round(sg_졇 A_0, ref double A_1)
		{
			if (this.IsNumber())
			{
				if (this.IsFraction())
				{
					double num = A_1;
					if (this.IsPercent())
					{
						sg_빥<ulong> scaled = new sg_빥<ulong>(num, true);
						scaled.빰(2);
						num = scaled.뺑();
						if (!(num <= double.MaxValue))
						{
							return;
						}
					}
					bool flag = false;
					if (num < 0.0)
					{
						num = Math.Abs(num);
						flag = true;
					}
					if (this.denominator != 0)
					{
						num = Math.Floor(num * (double)this.denominator + 0.5) / (double)this.denominator;
					}
					else
					{
						double num2 = Math.Floor(num);
						double num3;
						sg_뻈.븹(num - num2, out num, out num3, sg_뻈.빏(Math.Min((int)this.decimalDigits, 7)) - 1.0);
						num = num2 + num / num3;
					}
					if (this.IsPercent())
					{
						sg_빥<ulong> unscaled = new sg_빥<ulong>(num, true);
						unscaled.빰(-2);
						num = unscaled.뺑();
					}
					// A negative value that rounds to zero comes back as positive zero.
					A_1 = ((flag && num != 0.0) ? (-num) : num);
					return;
				}
				if (this.IsScientific())
				{
					sg_뻈.븹(ref A_1, Math.Min((int)this.decimalDigits + 1, 15));
					return;
				}
				sg_뻈.비(ref A_1, (int)this.decimalDigits + (int)this.scaleCount * -3 + (this.IsPercent() ? 2 : 0));
				return;
			}
			else if (this.IsGeneral())
			{
				sg_뻈.비(ref A_1);
			}
		}

		private static bool IsDigitToken(Token A_0)
		{
			return A_0 == Token.Question || A_0 == Token.Zero || A_0 == Token.Hash;
		}

		/// <summary>
		/// Each Mark method adds kind flags only when they fit the current kind, and returns false
		/// otherwise so that Parse rejects the section. Currency, like Percent, also sets Number.
		/// </summary>
		private bool MarkCurrency()
		{
			if (this.kind == SectionKind.None || this.IsNumber())
			{
				this.kind |= (SectionKind.Number | SectionKind.Currency);
				return true;
			}
			return false;
		}

		private bool MarkDate()
		{
			if (this.kind == SectionKind.None || this.IsDateOrTime())
			{
				this.kind |= SectionKind.Date;
				return true;
			}
			return false;
		}

		/// <summary>
		/// A fraction needs a plain number with placeholders before the slash, no decimals and no
		/// exponent.
		/// </summary>
		private bool MarkFraction()
		{
			if ((this.kind & (SectionKind.Number | SectionKind.Scientific)) == SectionKind.Number && this.integerDigits != 0 && this.decimalDigits == 0)
			{
				this.kind |= SectionKind.Fraction;
				return true;
			}
			return false;
		}

		private bool MarkNumber()
		{
			if (this.kind == SectionKind.None)
			{
				this.kind = SectionKind.Number;
				return true;
			}
			return this.IsNumber();
		}

		private bool MarkPercent()
		{
			if (this.kind == SectionKind.None || this.IsNumber())
			{
				this.kind |= (SectionKind.Number | SectionKind.Percent);
				return true;
			}
			return false;
		}

		/// <summary>
		/// An exponent is refused in a fraction or in a section that is not a number yet.
		/// </summary>
		private bool MarkScientific()
		{
			if ((this.kind & (SectionKind.Number | SectionKind.Fraction)) == SectionKind.Number)
			{
				this.kind |= SectionKind.Scientific;
				return true;
			}
			return false;
		}

		private bool MarkTime()
		{
			if (this.kind == SectionKind.None || this.IsDateOrTime())
			{
				this.kind |= SectionKind.Time;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the section with a lone General token, as used for the General section that
		/// NumberFormat.Parse appends.
		/// </summary>
		internal void SetGeneral()
		{
			this.kind = SectionKind.General;
			this.tokens = new Token[]
			{
				Token.General
			};
		}

		/// <summary>
		/// True for a minutes-flagged m or an hour or second token. AppendFormatCode uses it to
		/// leave ':' unescaped between time parts.
		/// </summary>
		private static bool IsTimeComponent(Token[] A_0, int A_1)
		{
			Token token = A_0[A_1];
			if (token == Token.Month2 || token == Token.Month)
			{
				return A_0[A_1 + 1] == (Token)1;
			}
			return token >= Token.Hour2 && token <= Token.Second;
		}

		/// <summary>
		/// Rebuilds the section's code from its state: color and condition brackets first, then the
		/// tokens. A_2 selects invariant output, with ',' and '.' as separators and a backslash
		/// before every literal except ':'. The color name's first letter is written as is and the
		/// rest through separators.븹.
		/// </summary>
		internal void AppendFormatCode(sg_졇 A_0, ref sg_잗 A_1, bool A_2)
		{
			sg_웜 separators = A_0.뼕();
			if (this.color != FormatColor.None)
			{
				int num = (int)this.color;
				if ((int)this.color > 8)
				{
					num = 9;
				}
				string s = NumberFormat.Section.ColorNames[num];
				A_1.빏('[');
				A_1.빏(s[0]);
				for (num = 1; num < s.Length; num++)
				{
					A_1.빏(separators.븹(s[num]));
				}
				if ((int)this.color > 8)
				{
					A_1.뺧((int)this.color - 8);
				}
				A_1.빏(']');
			}
			if (this.HasCondition())
			{
				A_1.빏('[');
				switch (this.conditionOperator)
				{
				case sg_썋.썖.비.뺜:
					A_1.빏('<');
					break;
				case sg_썋.썖.비.뺧:
					A_1.빰("<=");
					break;
				case sg_썋.썖.비.뺲:
					A_1.빏('=');
					break;
				case sg_썋.썖.비.뺽:
					A_1.빰(">=");
					break;
				case sg_썋.썖.비.뻈:
					A_1.빏('>');
					break;
				default:
					A_1.빰("<>");
					break;
				}
				A_1.빏(this.conditionValue, A_0.뼕());
				A_1.빏(']');
			}
			int digits = (int)this.integerDigits;
			int i = 0;
			while (i < this.tokens.Length)
			{
				Token token = this.tokens[i++];
				switch (token)
				{
				case Token.Zero:
				case Token.Hash:
				case Token.Question:
				{
					// A group separator goes before a placeholder whose remaining integer count is
					// a multiple of 3 below integerDigits, so four integer placeholders give the
					// #,##0 form. Scaling separators follow the last integer placeholder.
					if (this.useGrouping && digits >= 3 && digits % 3 == 0 && digits < (int)this.integerDigits)
					{
						A_1.빏(A_2 ? ',' : A_0.뼕().빰());
					}
					char placeholder;
					if (token == Token.Question)
					{
						placeholder = '?';
					}
					else if (token == Token.Zero)
					{
						placeholder = '0';
					}
					else
					{
						placeholder = '#';
					}
					A_1.빏(placeholder);
					digits--;
					if (digits == 0 && this.scaleCount != 0)
					{
						A_1.비(A_2 ? ',' : A_0.뼕().빰(), (int)this.scaleCount);
					}
					break;
				}
				case Token.DecimalPoint:
					A_1.빏(A_2 ? '.' : A_0.뼕().뺑());
					if (this.IsDateOrTime())
					{
						A_1.비('0', (int)this.tokens[i++]);
					}
					break;
				case Token.Slash:
					A_1.빏('/');
					break;
				case Token.FractionStart:
					i += 2;
					break;
				case Token.Denominator:
					A_1.뺧(this.denominator);
					break;
				case Token.Percent:
					A_1.빏('%');
					break;
				case Token.Exponent:
					A_1.빏('E');
					A_1.빏((char)this.tokens[i]);
					i += 2;
					break;
				case Token.CurrencyText:
				case Token.Locale:
				{
					// Writes [$text] with an optional -locale. A Locale right after the currency
					// text joins the same bracket.
					bool withLocale = token == Token.Locale;
					A_1.빰("[$");
					if (token == Token.CurrencyText)
					{
						int length = (int)this.tokens[i + 1];
						i += 2;
						for (; length != 0; length--)
						{
							A_1.빏((char)this.tokens[i++]);
						}
						withLocale = i < this.tokens.Length && this.tokens[i] == Token.Locale;
						if (withLocale)
						{
							i++;
						}
					}
					if (withLocale)
					{
						A_1.빏('-');
						A_1.뺑((int)this.tokens[i] | (int)this.tokens[i + 1] << 16);
						i += 2;
					}
					A_1.빏(']');
					break;
				}
				case Token.General:
					A_0.뼕().빰(ref A_1);
					break;
				case Token.Month:
					i++;
					A_1.빏('m');
					break;
				case Token.Month2:
					i++;
					A_1.빰("mm");
					break;
				case Token.MonthLetter:
					A_1.빰("");
					break;
				case Token.MonthName:
					A_1.빰("mmmm");
					break;
				case Token.MonthAbbrev:
					A_1.빰("mmm");
					break;
				case Token.DayName:
					A_1.빰("dddd");
					break;
				case Token.DayNameAlt:
					A_1.빰("aaaa");
					break;
				case Token.DayAbbrev:
					A_1.빰("ddd");
					break;
				case Token.DayAbbrevAlt:
					A_1.빰("aaa");
					break;
				case Token.Day2:
					A_1.빰("dd");
					break;
				case Token.Day:
					A_1.빏('d');
					break;
				case Token.Era:
					A_1.빏('g');
					break;
				case Token.Year:
				case Token.BuddhistYear:
				{
					char letter = (token == Token.Year) ? 'y' : 'b';
					bool fourDigits = (int)this.tokens[i++] != 0;
					A_1.비(letter, fourDigits ? 4 : 2);
					break;
				}
				case Token.Hour2:
					A_1.빰("hh");
					break;
				case Token.Hour:
					A_1.빏('h');
					break;
				case Token.AmPm:
					A_1.빰("AM/PM");
					break;
				case Token.AP:
					A_1.빰("A/P");
					break;
				case Token.Second2:
					A_1.빏('s');
					A_1.빏('s');
					break;
				case Token.Second:
					A_1.빏('s');
					break;
				case Token.Skip:
					A_1.빏('_');
					A_1.빏((char)this.tokens[i++]);
					break;
				case Token.Fill:
					A_1.빏('*');
					A_1.빏((char)this.tokens[i++]);
					break;
				case Token.Literal:
				{
					// A literal gets a backslash when it would otherwise read back as a token.
					// This applies to a group separator right after a placeholder, ':' unless it
					// sits before a time part, '.' in number sections, and characters that start
					// tokens.
					char literal = (char)this.tokens[i++];
					bool escape = A_2 && literal != ':';
					if (!escape && i >= 3 && this.IsGroupSeparator(literal, false, separators))
					{
						Token before = this.tokens[i - 3];
						if (before >= Token.Zero && before <= Token.Question)
						{
							escape = true;
						}
					}
					if (!escape)
					{
						switch (separators.비(literal))
						{
						case ':':
							escape = true;
							if (this.IsTime() && i < this.tokens.Length && NumberFormat.Section.IsTimeComponent(this.tokens, i))
							{
								escape = false;
							}
							break;
						case '.':
							if (this.IsNumber())
							{
								escape = true;
							}
							break;
						case '"':
						case '#':
						case '$':
						case '%':
						case '*':
						case '/':
						case '0':
						case ';':
						case '?':
						case '@':
						case 'A':
						case 'B':
						case 'D':
						case 'E':
						case 'G':
						case 'H':
						case 'M':
						case 'N':
						case 'R':
						case 'S':
						case 'Y':
						case '[':
						case '\\':
						case ']':
						case '_':
							escape = true;
							break;
						}
					}
					if (escape)
					{
						A_1.빏('\\');
					}
					A_1.빏(literal);
					break;
				}
				case Token.QuotedText:
				{
					int length = (int)this.tokens[i++];
					bool quoted = false;
					// Outside invariant mode, a single quoted character for which 뻓 returns true
					// is written without quotes.
					if (A_2 || length != 1 || !A_0.뼕().뻓((char)this.tokens[i]))
					{
						quoted = true;
						A_1.빏('"');
					}
					for (; length != 0; length--)
					{
						A_1.빏((char)this.tokens[i++]);
					}
					if (quoted)
					{
						A_1.빏('"');
					}
					break;
				}
				case Token.ElapsedHours:
				case Token.ElapsedMinutes:
				case Token.ElapsedSeconds:
				{
					A_1.빏('[');
					char unit;
					if (token == Token.ElapsedMinutes)
					{
						unit = 'm';
					}
					else if (token == Token.ElapsedHours)
					{
						unit = 'h';
					}
					else
					{
						unit = 's';
					}
					A_1.비(unit, (int)this.tokens[i++]);
					A_1.빏(']');
					break;
				}
				case Token.EraYear:
					A_1.빏('e');
					break;
				case Token.TextPlaceholder:
					A_1.빏('@');
					break;
				default:
					return;
				}
			}
		}

		/// <summary>
		/// Codes start at 57344 (U+E000), the start of the Unicode Private Use Area, and Parse
		/// stores them as chars beside their operands.
		/// </summary>
		internal enum Token
		{
			None = 57344,
			Zero = 57345,
			Hash = 57346,
			Question = 57347,
			DecimalPoint = 57348,
			Slash = 57349,
			Percent = 57350,
			Exponent = 57351,
			General = 57352,
			Era = 57353,
			MonthLetter = 57354,
			MonthName = 57355,
			MonthAbbrev = 57356,
			Month2 = 57357,
			Month = 57358,
			DayName = 57359,
			DayNameAlt = 57360,
			DayAbbrev = 57361,
			DayAbbrevAlt = 57362,
			Day2 = 57363,
			Day = 57364,
			Year = 57365,
			BuddhistYear = 57366,
			Hour2 = 57367,
			Hour = 57368,
			Second2 = 57369,
			Second = 57370,
			AmPm = 57371,
			AP = 57372,
			Skip = 57373,
			Fill = 57374,
			TextPlaceholder = 57375,
			Literal = 57376,
			QuotedText = 57377,
			ElapsedHours = 57378,
			ElapsedMinutes = 57379,
			ElapsedSeconds = 57380,
			FractionStart = 57381,
			Denominator = 57382,
			CurrencyText = 57383,
			Locale = 57384,
			EraYear = 57385
		}
	}

	/// <summary>
	/// Values above LastNamed, up to 64, are numbered colors from [COLORn].
	/// </summary>
	internal enum FormatColor
	{
		None = 0,
		Black = 1,
		Blue = 2,
		Cyan = 3,
		Green = 4,
		Magenta = 5,
		Red = 6,
		White = 7,
		Yellow = 8,
		LastNamed = 8
	}

	/// <summary>
	/// Combined with | by GetOptions and tested bit by bit in FormatNumber and FormatText.
	/// </summary>
	internal enum FormatOptions
	{
		Date1904 = 1,
		TrackPadding = 2,
		OmitPadding = 4,
		TrackFill = 8
	}

	[Flags]
	internal enum TimeUnits
	{
		None = 0,
		Hours = 1,
		Minutes = 2,
		Seconds = 4,
		Elapsed = 8
	}

	/// <summary>
	/// Number is set together with Currency, Percent, Fraction and Scientific. Date and Time can
	/// combine, and TwelveHour comes from AM/PM or A/P.
	/// </summary>
	[Flags]
	internal enum SectionKind : ushort
	{
		None = 0,
		General = 1,
		Number = 2,
		Currency = 4,
		Scientific = 8,
		Percent = 16,
		Fraction = 32,
		Text = 64,
		Date = 128,
		Time = 256,
		TwelveHour = 512
	}
}
