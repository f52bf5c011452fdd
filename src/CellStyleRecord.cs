#pragma warning disable 1591

/// <summary>
/// A named cell style of a workbook: its style cell format (a record of the workbook's cell
/// style formats) and, for a built-in style, the built-in id and outline level of its style
/// record.
/// </summary>
internal class CellStyleRecord : SharedItem<CellStyleRecord, CellStyleRecord.CellStyleCollection>, IBaseEquatable<CellStyleRecord>, SpreadsheetGear.IStyle
{
	private bool builtIn;
	private byte builtInId;
	private byte outlineLevel;
	private CellFormat styleXf;

	/// <summary>Built-in styles 1 and 2 (RowLevel_n, ColLevel_n) carry an outline level.</summary>
	private const int RowLevelId = 1;
	private const int ColLevelId = 2;

	internal CellStyleRecord(CellStyleCollection owner) : base(owner) { }

	/// <summary>
	/// Built-in styles hash and compare by built-in id and outline level; any other style matches
	/// only itself.
	/// </summary>
	public override int GetHashCode()
	{
		if (builtIn)
			return HashHelper.Combine((int)builtInId, (int)outlineLevel);
		return GetBaseHashCode();
	}

	bool IBaseEquatable<CellStyleRecord>.BaseEquals(CellStyleRecord other)
	{
		if (builtIn)
			return other.builtIn && builtInId == other.builtInId && outlineLevel == other.outlineLevel;
		return (object)this == (object)other;
	}

	internal override CellStyleRecord GetSelf()
	{
		return this;
	}

	/// <summary>Whether the style is built in (found by 종 and 쟐).</summary>
	internal bool IsBuiltIn()
	{
		return builtIn;
	}

	/// <summary>The built-in style id.</summary>
	internal int GetBuiltInId()
	{
		return builtInId;
	}

	/// <summary>The outline level of a RowLevel or ColLevel style (0 for level 1).</summary>
	internal int GetOutlineLevel()
	{
		return outlineLevel;
	}

	/// <summary>The style's cell format: the record of the cell style formats it names.</summary>
	internal CellFormat GetStyleFormat()
	{
		return styleXf;
	}

	/// <summary>
	/// The id of the style's record in binary output: Normal takes slot 0 and the outline styles
	/// slots 1 to 14 (RowLevel and ColLevel of each level in turn); every other style takes the
	/// next id from nextId, which starts at 16.
	/// </summary>
	internal int GetRecordId(ref int nextId)
	{
		if (builtIn && builtInId == 0)
			return 0;
		if (builtIn && (builtInId == RowLevelId || builtInId == ColLevelId))
			return 1 + 2 * outlineLevel + (builtInId - RowLevelId);
		return nextId++;
	}

	internal override void OnFirstReference()
	{
		if (styleXf != null)
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)styleXf).AddReference();
	}

	internal override void OnLastRelease()
	{
		if (styleXf != null)
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)styleXf).Release();
		styleXf = null;
	}

	internal override void Reset()
	{
		base.Reset();
		builtIn = false;
		builtInId = 0;
		outlineLevel = 0;
		styleXf = null;
	}

	/// <summary>
	/// Copies source into this style's workbook: its style cell format is copied into the
	/// workbook's cell style formats and names this style.
	/// </summary>
	internal override void CopyFrom(CellStyleRecord source)
	{
		builtIn = source.builtIn;
		builtInId = source.builtInId;
		outlineLevel = source.outlineLevel;
		styleXf = base.GetWorkbook().GetStyleFormats().CreateCopy(source.styleXf);
		styleXf.SetCellStyle(this);
	}

	internal class CellStyleCollection : SharedItem<CellStyleRecord, CellStyleCollection>.Pool
	{
		internal CellStyleCollection(Workbook workbook) : base(workbook, 7)
		{
		}

		internal override CellStyleRecord CreateItem()
		{
			return new CellStyleRecord(this);
		}

		/// <summary>
		/// The built-in style with this id and outline level. One the workbook lacks is added with
		/// one reference, on a new style cell format with the workbook's defaults.
		/// </summary>
		internal CellStyleRecord GetBuiltInStyle(int builtInId, int outlineLevel)
		{
			CellStyleRecord style = this.TakeSpare();
			style.builtIn = true;
			style.builtInId = (byte)builtInId;
			style.outlineLevel = (byte)outlineLevel;
			CellStyleRecord existing = this[style];
			if (existing != null)
			{
				this.ReturnSpare(style);
				return existing;
			}
			CellFormat xf = this.GetWorkbook().GetStyleFormats().TakeSpare();
			xf.InitializeDefault();
			xf.SetCellStyle(style);
			style.styleXf = xf;
			((SharedItem<CellStyleRecord, CellStyleCollection>)style).AddReference();
			return style;
		}

		/// <summary>A copy of a style of another workbook, added to this one without a reference.</summary>
		internal CellStyleRecord CopyStyle(CellStyleRecord style)
		{
			return this.CreateCopy(style);
		}

		/// <summary>
		/// Makes a style for a style cell format that no style names (the built-in Normal, id 0,
		/// when normal is set; else not built in), and adds it with one reference.
		/// </summary>
		internal void AddForFormat(CellFormat styleXf, bool normal = false)
		{
			CellStyleRecord style = this.TakeSpare();
			style.builtIn = normal;
			style.styleXf = styleXf;
			styleXf.SetCellStyle(style);
			((SharedItem<CellStyleRecord, CellStyleCollection>)style).AddReference();
		}
	}
}
