using System;
using SpreadsheetGear;

/// <summary>
/// Holds one border set as a list of sides in the fixed order left, right, top, bottom, diagonal,
/// with trailing empty sides dropped, plus a flag word for diagonals, outline and which sides were
/// given.
/// </summary>
internal class 忦 : SharedItem<忦, 忦.BorderCollection>, IBaseEquatable<忦> {

	/// <summary>
	/// Maps array slots 0 to 4 to the edge kinds used when walking colours, so only the first five
	/// slots are ever visited there.
	/// </summary>
	static readonly CellFormat.AttributeKind[] edgeKinds = new CellFormat.AttributeKind[] { CellFormat.AttributeKind.LeftBorderColor, CellFormat.AttributeKind.RightBorderColor, CellFormat.AttributeKind.TopBorderColor, CellFormat.AttributeKind.BottomBorderColor, CellFormat.AttributeKind.DiagonalBorderColor };
	/// <summary>
	/// XML element names indexed by the same slot numbers as the borders array; slots 5 and 6 are
	/// only filled when reading.
	/// </summary>
	static readonly string[] borderNames = new string[] { "left", "right", "top", "bottom", "diagonal", "vertical", "horizontal" };
	static BorderLine[] emptyBorders = new BorderLine[0];
	
	BorderLine[] borders = emptyBorders;
	BorderFlags flags = 忦.BorderFlags.뽔;
	static readonly BorderFlags[] borderFlags = new BorderFlags[] { 忦.BorderFlags.숨, 忦.BorderFlags.쎒, 忦.BorderFlags.식, 忦.BorderFlags.쑇, 忦.BorderFlags.쓼, 忦.BorderFlags.얱, 忦.BorderFlags.왦 };
	/// <summary>
	/// Combines the comparable flags and length first, so two sets that differ only in masked flags
	/// hash the same, matching 쀉(忦).
	/// </summary>
	public override int GetHashCode() {
		int hash = HashHelper.Combine((int)this.ComparableFlags(), borders.Length);
		for (int i = 0; i < borders.Length; i++)
		{
			hash = HashHelper.Combine(borders[i].GetHashCode());
		}
		return hash;
	}
	
	internal override 忦 GetSelf()
	{
		return this;
	}
	
	internal class BorderCollection : SharedItem<忦, 忦.BorderCollection>.Pool
	{
		internal BorderCollection(坪 owner) : base(owner, 17) {}
		
		/// <summary>
		/// The array length is the last non-empty side plus one, checked from the diagonal
		/// downwards. For example, only right set gives length 2 with left stored as given.
		/// </summary>
		internal 忦 뽔(BorderLine top, BorderLine left, BorderLine bottom, BorderLine right, BorderLine diagonal, BorderFlags flags)
		{
			忦 border = base.TakeSpare();
			border.flags = flags;
			int count = 0;
			if (!diagonal.IsEmpty)
			{
				count = 5;
			}
			else if (!bottom.IsEmpty)
			{
				count = 4;
			}
			else if (!top.IsEmpty)
			{
				count = 3;
			}
			else if (!right.IsEmpty)
			{
				count = 2;
			}
			else if (!left.IsEmpty)
			{
				count = 1;
			}
			if (count != border.borders.Length)
			{
				border.borders = new BorderLine[count];
			}
			if (count >= 5)
			{
				border.borders[4] = diagonal;
			}
			if (count >= 4)
			{
				border.borders[3] = bottom;
			}
			if (count >= 3)
			{
				border.borders[2] = top;
			}
			if (count >= 2)
			{
				border.borders[1] = right;
			}
			if (count >= 1)
			{
				border.borders[0] = left;
			}
			// Marks the instance modified before Intern looks the instance up, so an equal existing border
			// can be returned instead of this one.
			border.MarkModified();
			border = this.Intern(border);
			return border;
		}
		
		internal 忦 뽔()
		{
			忦 border = base.TakeSpare();
			border.윛();
			border = this.Intern(border);
			return border;
		}
		
		internal override 忦 CreateItem()
		{
			return new 忦(this);
		}
		
		internal void 뽔(StyleElementReader reader)
		{
			int count;
			if (reader.TryGetIntAttribute("count", out count))
			{
				this.CheckGrowSize(count);
			}
			// One scratch array of seven slots is shared by every border element read, so each
			// read overwrites only the slots it reaches.
			BorderLine[] pending = new BorderLine[7];
			reader.ReadChildren(delegate
			{
				if (reader.LocalName() == "border")
				{
					忦 border = base.TakeSpare();
					border.뽔(reader, pending);
					border = this.Intern(border);
					reader.GetPackage().폕.BorderList.AddAndReference(border);
					return;
				}
				((XmlPartReader)reader).SkipIgnorable();
			});
		}
		
		internal void 뽔(XmlPartWriter writer, System.Collections.Generic.List<忦> list)
		{
			writer.WriteStartElement("borders");
			int count = list.Count;
			writer.WriteIntAttribute("count", count);
			for (int i = 0; i < count; i++)
			{
				list[i].쀉(writer);
			}
			writer.WriteEndElement();
		}
	}
	
	[Flags]
	internal enum BorderFlags : ushort
	{
		뽔 = 0,
		쀉 = 1,
		삾 = 2,
		셳 = 4,
		숨 = 8,
		식 = 16,
		쎒 = 32,
		쑇 = 64,
		쓼 = 128,
		얱 = 256,
		왦 = 512,
		윛 = 1024,
		
		/// <summary>
		/// 종 masks bits 8 to 512, the seven side-present flags; 쟐 is zero and equals 뽔.
		/// </summary>
		쟐 = 0,
		종 = 1016
	}
	
	internal BorderLine this[int index]
	{
		get
		{
			if (index < borders.Length)
			{
				return borders[index];
			}
			// Slots beyond the stored length read as the default border, so callers never see an
			// index failure for a trimmed side.
			return BorderLine.Empty;
		}
		set
		{
			bool isEmpty = value.IsEmpty;
			if (index < borders.Length)
			{
				// Clearing the last stored side also drops any empty sides before it, keeping the
				// no-trailing-empty rule. Clearing all of them reuses the shared empty array.
				if (isEmpty && index == borders.Length - 1)
				{
					while (index != 0 && borders[index - 1].IsEmpty)
					{
						index--;
					}
					BorderLine[] array = (index == 0) ? emptyBorders : new BorderLine[index];
					ArrayUtil.Copy(borders, array, index);
					borders = array;
					return;
				}
				borders[index] = value;
				return;
			}
			else if (!isEmpty && index < int.MaxValue)
			{
				BorderLine[] array2 = new BorderLine[index + 1];
				ArrayUtil.Copy(borders, array2, borders.Length);
				for (int num = borders.Length; num < index; num++)
				{
					array2[num] = BorderLine.Empty;
				}
				array2[index] = value;
				borders = array2;
				return;
			}
		}
	}
	
	internal bool 쪤()
	{
		if (borders.Length != 0)
		{
			ColorSpec first = borders[0].LineColor;
			// With fewer than seven slots at least one side is implicitly default, so the first
			// side must also match the default value.
			if (borders.Length <= 6)
			{
				if (ColorSpec.AreDifferent(first, BorderLine.Empty.LineColor))
				{
					return false;
				}
			}
			for (int i = 1; i < borders.Length; i++)
			{
				if (ColorSpec.AreDifferent(first, borders[i].LineColor))
				{
					return false;
				}
			}
		}
		return true;
	}
	
	internal bool 짯()
	{
		if (borders.Length != 0)
		{
			LineStyle style = borders[0].LineStyle;
			if (borders.Length <= 6)
			{
				if (style != BorderLine.Empty.LineStyle)
				{
					return false;
				}
			}
			for (int i = 1; i < borders.Length; i++)
			{
				if (style != borders[i].LineStyle)
				{
					return false;
				}
			}
		}
		return true;
	}
	
	internal bool 줺()
	{
		if (borders.Length != 0)
		{
			BorderWeight weight = borders[0].Weight;
			if (borders.Length <= 6)
			{
				if (weight != BorderLine.Empty.Weight)
				{
					return false;
				}
			}
			for (int i = 1; i < borders.Length; i++)
			{
				if (weight != borders[i].Weight)
				{
					return false;
				}
			}
		}
		return true;
	}
	
	internal BorderLine this[BordersIndex bordersIndex]
	{
		get
		{
			int num = int.MaxValue;
			// A diagonal only maps to slot 4 when its direction flag is set; otherwise
			// int.MaxValue is kept and the getter returns the default border.
			switch (bordersIndex)
			{
			case BordersIndex.DiagonalDown:
				if (this.종())
				{
					num = 4;
				}
				break;
			case BordersIndex.DiagonalUp:
				if (this.쟐())
				{
					num = 4;
				}
				break;
			case BordersIndex.EdgeBottom:
				num = 3;
				break;
			case BordersIndex.EdgeLeft:
				num = 0;
				break;
			case BordersIndex.EdgeRight:
				num = 1;
				break;
			default:
				num = 2;
				break;
			}
			if (num < borders.Length)
			{
				return borders[num];
			}
			return BorderLine.Empty;
		}
		set
		{
			int num = int.MaxValue;
			bool flag;
			switch (bordersIndex)
			{
			case BordersIndex.DiagonalDown:
				this.식(flag = (value.Style != 0));
				if (flag)
				{
					num = 4;
				}
				break;
			case BordersIndex.DiagonalUp:
				this.숨(flag = (value.Style != 0));
				if (flag)
				{
					num = 4;
				}
				break;
			case BordersIndex.EdgeBottom:
				num = 3;
				break;
			case BordersIndex.EdgeLeft:
				num = 0;
				break;
			case BordersIndex.EdgeRight:
				num = 1;
				break;
			default:
				num = 2;
				break;
			}
			this[num] = value;
		}
	}
	
	internal bool 종()
	{
		return (this.flags & 忦.BorderFlags.삾) > 忦.BorderFlags.뽔;
	}
	
	internal void 식(bool enabled)
	{
		if (enabled)
		{
			this.flags |= 忦.BorderFlags.삾;
			return;
		}
		this.flags &= ~忦.BorderFlags.삾;
	}
	
	internal bool 쟐()
	{
		return (this.flags & 忦.BorderFlags.쀉) > 忦.BorderFlags.뽔;
	}
	
	internal void 숨(bool enabled)
	{
		if (enabled)
		{
			this.flags |= 忦.BorderFlags.쀉;
			return;
		}
		this.flags &= ~忦.BorderFlags.쀉;
	}
	
	internal void 윛()
	{
		// Keeps only the 윛 bit, so side-present, diagonal and outline flags are all cleared.
		this.flags &= 忦.BorderFlags.윛;
		this.borders = 忦.emptyBorders;
		base.MarkModified();
	}
	
	internal void 뽔(CellFormat.CellFormatAttribute.AttributeGroup target)
	{
		int num = System.Math.Min(this.borders.Length, 忦.edgeKinds.Length);
		for (int i = 0; i < num; i++)
		{
			this.borders[i].LineColor.AddTo(target, 忦.edgeKinds[i]);
		}
	}
	
	internal void 뽔(CellFormat target, ref CellFormat.AttributeGroupList state, int position)
	{
		int num = System.Math.Min(this.borders.Length, 忦.edgeKinds.Length);
		for (int i = 0; i < num; i++)
		{
			this.borders[i].LineColor.AddTo(target, ref state, position, 忦.edgeKinds[i]);
		}
	}
	
	internal override void Reset()
	{
		base.Reset();
		this.flags &= 忦.BorderFlags.윛;
	}
	
	internal override void CopyFrom(忦 source)
	{
		this.flags = source.flags;
		int num = source.borders.Length;
		if (this.borders.Length != num)
		{
			this.borders = new BorderLine[num];
		}
		for (int i = 0; i < num; i++)
		{
			BorderLine border = source.borders[i];
			// Colours are re-resolved from the source's context into this instance's context,
			// because the two may belong to different workbooks.
			this.borders[i] = new BorderLine(border.Style, ColorSpec.ConvertToWorkbook(border.LineColor, base.GetWorkbook(), ((SharedItem<忦, 忦.BorderCollection>)source).GetWorkbook()));
		}
		base.MarkModified();
	}
	
	internal bool 쀉(忦 other)
	{
		if (this.ComparableFlags() != other.ComparableFlags() || this.borders.Length != other.borders.Length)
		{
			return false;
		}
		for (int i = 0; i < this.borders.Length; i++)
		{
			if (!this.borders[i].IsSameAs(ref other.borders[i]))
			{
				return false;
			}
		}
		return true;
	}
	
	bool IBaseEquatable<忦>.BaseEquals(忦 other)
	{
		return this.쀉(other);
	}
	
	internal int 왦()
	{
		return this.borders.Length;
	}
	
	/// <summary>
	/// Returns this when the trimmed input equals the current sides, else a shared copy holding the
	/// first non-empty-trailing entries.
	/// </summary>
	internal 忦 뽔(BorderLine[] newBorders)
	{
		int num = newBorders.Length;
		while (num > 0 && newBorders[num - 1].IsEmpty)
		{
			num--;
		}
		bool same = this.borders.Length == num;
		for (int i = 0; same && i < num; i++)
		{
			if (!this.borders[i].IsSameAs(ref newBorders[i]))
			{
				same = false;
			}
		}
		if (!same)
		{
			忦.BorderCollection factory = base.GetPool();
			忦 copy = factory.CreateCopy(this);
			if (num != copy.borders.Length)
			{
				copy.borders = ((num != 0) ? new BorderLine[num] : 忦.emptyBorders);
			}
			ArrayUtil.Copy(newBorders, copy.borders, num);
			return factory.Intern(copy);
		}
		return this;
	}
	
	/// <summary>
	/// Keeps only sides equal in both sets and clears the rest, then trims trailing empty sides;
	/// the result is a shared instance.
	/// </summary>
	internal 忦 뽔(忦 other)
	{
		if (!this.쀉(other))
		{
			忦.BorderCollection factory = base.GetPool();
			忦 copy = factory.CreateCopy(this);
			int last = -1;
			for (int i = 0; i < copy.borders.Length; i++)
			{
				if (i >= other.borders.Length || !copy.borders[i].IsSameAs(ref other.borders[i]))
				{
					copy.borders[i].Clear();
				}
				else if (!copy.borders[i].IsEmpty)
				{
					last = i;
				}
			}
			if (last + 1 < copy.borders.Length)
			{
				BorderLine[] trimmed = new BorderLine[last + 1];
				ArrayUtil.Copy(copy.borders, trimmed, trimmed.Length);
				copy.borders = trimmed;
			}
			return factory.Intern(copy);
		}
		return this;
	}
	
	/// <summary>
	/// Packs into three words: 4-bit styles at shifts 0, 4, 8, 12, 7-bit colours for left and
	/// right, top colour and bottom colour at shifts 0 and 7 of otherBits, diagonal colour at 14
	/// and style at 21; diagonal direction flags use bits 14 and 15 of colorBits.
	/// </summary>
	internal void 뽔(ref int styleBits, ref int colorBits, ref uint otherBits)
	{
		if (3 < this.borders.Length)
		{
			BorderLine bottom = this.borders[3];
			styleBits |= (int)bottom.Style << 12;
			otherBits |= (ushort)(bottom.GetMappedColorCode(base.GetWorkbook()) << 7);
		}
		if (4 < this.borders.Length)
		{
			BorderLine diagonal = this.borders[4];
			otherBits |= (uint)diagonal.Style << 21;
			otherBits |= (uint)(diagonal.GetMappedColorCode(base.GetWorkbook()) << 14);
		}
		if (this.borders.Length != 0)
		{
			BorderLine left = this.borders[0];
			styleBits |= (int)left.Style;
			colorBits |= left.GetMappedColorCode(base.GetWorkbook());
		}
		if (1 < this.borders.Length)
		{
			BorderLine right = this.borders[1];
			styleBits |= (int)right.Style << 4;
			colorBits |= right.GetMappedColorCode(base.GetWorkbook()) << 7;
		}
		if (2 < this.borders.Length)
		{
			BorderLine top = this.borders[2];
			styleBits |= (int)top.Style << 8;
			otherBits |= (uint)top.GetMappedColorCode(base.GetWorkbook());
		}
		if (this.종())
		{
			colorBits |= 16384;
		}
		if (this.쟐())
		{
			colorBits |= 32768;
		}
	}
	
	internal void 뽔(StyleElementReader reader)
	{
		this.뽔(reader, new BorderLine[7]);
	}
	
	internal void 뽔(StyleElementReader reader, BorderLine[] pending)
	{
		int last = -1;
		this.윛();
		reader.ForEachAttribute(delegate
		{
			switch (reader.CurrentLocalName())
			{
			case "diagonalUp":
				if (((XmlPartReader)reader).ReadBoolean())
				{
					this.flags |= 忦.BorderFlags.쀉;
					return;
				}
				this.flags &= ~忦.BorderFlags.쀉;
				return;
			case "diagonalDown":
				if (((XmlPartReader)reader).ReadBoolean())
				{
					this.flags |= 忦.BorderFlags.삾;
					return;
				}
				this.flags &= ~忦.BorderFlags.삾;
				return;
			case "outline":
				if (((XmlPartReader)reader).ReadBoolean())
				{
					this.flags |= 忦.BorderFlags.셳;
					return;
				}
				this.flags &= ~忦.BorderFlags.셳;
				return;
			}
			((XmlPartReader)reader).CheckAttribute();
		});
		BorderLine current = default(BorderLine);
		reader.ReadChildren(delegate
		{
			int index = -1;
			switch (reader.LocalName())
			{
			case "left":
				this.flags |= 忦.BorderFlags.숨;
				index = 0;
				break;
			case "right":
				this.flags |= 忦.BorderFlags.쎒;
				index = 1;
				break;
			case "top":
				this.flags |= 忦.BorderFlags.식;
				index = 2;
				break;
			case "bottom":
				this.flags |= 忦.BorderFlags.쑇;
				index = 3;
				break;
			case "diagonal":
				this.flags |= 忦.BorderFlags.쓼;
				index = 4;
				break;
			case "vertical":
				this.flags |= 忦.BorderFlags.얱;
				index = 5;
				break;
			case "horizontal":
				this.flags |= 忦.BorderFlags.왦;
				index = 6;
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
			current.ReadXml(reader);
			if (!current.IsEmpty)
			{
				// Before storing a non-empty side, every slot from the last filled one up to it is
				// cleared, so stale data from earlier reads in the shared array is never copied.
				while (last < index)
				{
					last++;
					pending[last].Clear();
				}
				pending[index] = current;
			}
		});
		// Sides that are read but empty do not extend the length, so trailing empties are never
		// stored.
		if (last + 1 != this.borders.Length)
		{
			this.borders = new BorderLine[last + 1];
		}
		ArrayUtil.Copy(pending, this.borders, last + 1);
	}
	
	internal bool 쓼()
	{
		for (int i = 0; i < this.borders.Length; i++)
		{
			if (this.borders[i].Style != 0)
			{
				return true;
			}
		}
		return false;
	}
	
	internal void 쀉(XmlPartWriter writer)
	{
		writer.WriteStartElement("border");
		if (this.종())
		{
			writer.WriteBoolAttribute("diagonalDown", true);
		}
		if (this.쟐())
		{
			writer.WriteBoolAttribute("diagonalUp", true);
		}
		if ((this.flags & 忦.BorderFlags.셳) > 忦.BorderFlags.뽔)
		{
			writer.WriteBoolAttribute("outline", true);
		}
		for (int i = 0; i < this.borders.Length; i++)
		{
			this.borders[i].WriteXml(忦.borderNames[i], writer, false);
		}
		// Always writes left through diagonal, using the default border for missing ones, so the
		// element lists all five sides.
		for (int i = this.borders.Length; i <= 4; i++)
		{
			BorderLine.Empty.WriteXml(忦.borderNames[i], writer, false);
		}
		writer.WriteEndElement();
	}
	
	internal void 뽔(XmlPartWriter writer)
	{
		writer.WriteStartElement("border");
		// Writes only the four edges whose side-present flag is set.
		for (int i = 0; i < 4; i++)
		{
			if ((忦.borderFlags[i] & this.flags) > 忦.BorderFlags.뽔)
			{
				this[i].WriteXml(忦.borderNames[i], writer, true);
			}
		}
		writer.WriteEndElement();
	}
	
	internal static bool 뽔(忦 first, 忦 second)
	{
		int firstFlags;
		if (first == null)
		{
			firstFlags = 0;
		}
		else
		{
			firstFlags = (int)first.쑇();
		}
		BorderFlags secondFlags;
		if (second != null)
		{
			secondFlags = second.쑇();
		}
		else
		{
			secondFlags = 忦.BorderFlags.뽔;
		}
		return firstFlags == (int)secondFlags;
	}
	
	internal 忦(忦.BorderCollection factory) : base(factory)
	{
		this.borders = 忦.emptyBorders;
		this.flags = 忦.BorderFlags.뽔;
	}
	
	internal 忦(忦.BorderCollection factory, 忦.BorderFlags flags) : base(factory)
	{
		this.borders = 忦.emptyBorders;
		this.flags = flags;
	}
	
	internal 忦.BorderFlags 쎒()
	{
		return this.flags;
	}
	
	internal void 뽔(忦.BorderFlags value)
	{
		this.flags = value;
	}
	
	internal 忦.BorderFlags 쑇()
	{
		return this.flags & 忦.BorderFlags.종;
	}
	
	internal bool 식()
	{
		return (this.flags & 忦.BorderFlags.식) != 忦.BorderFlags.뽔;
	}
	
	internal void 셳(bool enabled)
	{
		if (enabled)
		{
			this.flags |= 忦.BorderFlags.식;
			return;
		}
		this.flags &= ~忦.BorderFlags.식;
	}
	
	internal bool 숨()
	{
		return (this.flags & 忦.BorderFlags.숨) > 忦.BorderFlags.뽔;
	}
	
	internal void 삾(bool enabled)
	{
		if (enabled)
		{
			this.flags |= 忦.BorderFlags.숨;
			return;
		}
		this.flags &= ~忦.BorderFlags.숨;
	}
	
	internal bool 셳()
	{
		return (this.flags & 忦.BorderFlags.쑇) > 忦.BorderFlags.뽔;
	}
	
	internal void 쀉(bool enabled)
	{
		if (enabled)
		{
			this.flags |= 忦.BorderFlags.쑇;
			return;
		}
		this.flags &= ~忦.BorderFlags.쑇;
	}
	
	internal bool 쀉()
	{
		return (this.flags & 忦.BorderFlags.쎒) > 忦.BorderFlags.뽔;
	}
	
	internal void 뽔(bool enabled)
	{
		if (enabled)
		{
			this.flags |= 忦.BorderFlags.쎒;
			return;
		}
		this.flags &= ~忦.BorderFlags.쎒;
	}
	
	/// <summary>
	/// When 윛 is clear the side-present flags do not take part in equality or hashing.
	/// </summary>
	BorderFlags ComparableFlags()
	{
		if ((this.flags & 忦.BorderFlags.윛) == 忦.BorderFlags.뽔)
		{
			return this.flags & ~忦.BorderFlags.종;
		}
		return this.flags;
	}
}
