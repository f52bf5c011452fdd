/*
 * Holds the border lines of a cell format as a pooled, interned item and carries them between the
 * workbook model, XML style parts and a packed bit form. Lines are stored by slot: left 0, right
 * 1, top 2, bottom 3, diagonal 4, vertical 5, horizontal 6. The array is cut after the last stored
 * slot, and any slot past its end reads as BorderLine.Empty. A flags field records the diagonal
 * direction, the outline setting and which side elements were present. BorderCollection hands out
 * spare instances, fills them and passes them to Intern. Every changing operation (Create,
 * WithBorders, Intersect) goes through the pool and returns the interned result, which may not be
 * the instance that was filled.
 */
using System;
using SpreadsheetGear;

internal class CellBorderSet : SharedItem<CellBorderSet, CellBorderSet.BorderCollection>, IBaseEquatable<CellBorderSet> {

	/// <summary>
	/// Colors for slots 0 to 4 only, in slot order; the two AddColorsTo methods clamp to this
	/// length, so vertical and horizontal colors are never added.
	/// </summary>
	static readonly CellFormat.AttributeKind[] edgeKinds = new CellFormat.AttributeKind[] { CellFormat.AttributeKind.LeftBorderColor, CellFormat.AttributeKind.RightBorderColor, CellFormat.AttributeKind.TopBorderColor, CellFormat.AttributeKind.BottomBorderColor, CellFormat.AttributeKind.DiagonalBorderColor };
	/// <summary>
	/// Element names indexed by slot, shared by WriteXml and WriteSetSides.
	/// </summary>
	static readonly string[] borderNames = new string[] { "left", "right", "top", "bottom", "diagonal", "vertical", "horizontal" };
	/// <summary>
	/// One shared zero-length array used for every set with no lines, so clearing or trimming to
	/// nothing allocates no array.
	/// </summary>
	static BorderLine[] emptyBorders = new BorderLine[0];
	
	/// <summary>
	/// Cut after the last non-empty slot by Create, WithBorders, Read and the int indexer's setter;
	/// missing slots are read as BorderLine.Empty.
	/// </summary>
	BorderLine[] borders = emptyBorders;
	BorderFlags flags = CellBorderSet.BorderFlags.None;
	/// <summary>
	/// Maps slot index to its side flag; the order follows the slots (left, right, top, bottom),
	/// not the enum's bit order, where Top comes before Right.
	/// </summary>
	static readonly BorderFlags[] borderFlags = new BorderFlags[] { CellBorderSet.BorderFlags.Left, CellBorderSet.BorderFlags.Right, CellBorderSet.BorderFlags.Top, CellBorderSet.BorderFlags.Bottom, CellBorderSet.BorderFlags.Diagonal, CellBorderSet.BorderFlags.Vertical, CellBorderSet.BorderFlags.Horizontal };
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
	
	internal override CellBorderSet GetSelf()
	{
		return this;
	}
	
	internal class BorderCollection : SharedItem<CellBorderSet, CellBorderSet.BorderCollection>.Pool
	{
		internal BorderCollection(Workbook owner) : base(owner, 17) {}
		
		/// <summary>
		/// Arguments come in top, left, bottom, right order but are stored by slot, and only up to
		/// the highest non-empty line.
		/// </summary>
		internal CellBorderSet Create(BorderLine top, BorderLine left, BorderLine bottom, BorderLine right, BorderLine diagonal, BorderFlags flags)
		{
			CellBorderSet border = base.TakeSpare();
			border.flags = flags;
			// The count is the highest non-empty slot plus one; for example, if only top is set
			// the count is 3, and left and right are still copied into slots 0 and 1 as empty
			// lines.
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
			// A spare may already hold an array of the right length, which is then reused and
			// fully overwritten.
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
			// Callers must use the returned instance, because Intern may return a different
			// instance from the one it was given.
			border = this.Intern(border);
			return border;
		}
		
		/// <summary>
		/// Gets a spare, clears its lines and flags except 윛, and interns it, so repeated calls can
		/// share one instance.
		/// </summary>
		internal CellBorderSet CreateEmpty()
		{
			CellBorderSet border = base.TakeSpare();
			border.Clear();
			border = this.Intern(border);
			return border;
		}
		
		internal override CellBorderSet CreateItem()
		{
			return new CellBorderSet(this);
		}
		
		/// <summary>
		/// Reads a borders element: the count attribute presizes the pool, and each border child is
		/// read into a spare, interned and added to the package's border list in document order.
		/// </summary>
		internal void Read(StyleElementReader reader)
		{
			int count;
			if (reader.TryGetIntAttribute("count", out count))
			{
				this.CheckGrowSize(count);
			}
			// One seven-slot scratch array is reused for every border child; per-element Read
			// clears each slot it skips over, so stale lines from a previous border are not
			// carried forward.
			BorderLine[] pending = new BorderLine[7];
			reader.ReadChildren(delegate
			{
				if (reader.LocalName() == "border")
				{
					CellBorderSet border = base.TakeSpare();
					border.Read(reader, pending);
					border = this.Intern(border);
					reader.GetPackage().StyleTables.BorderList.AddAndReference(border);
					return;
				}
				((XmlPartReader)reader).SkipIgnorable();
			});
		}
		
		/// <summary>
		/// The count attribute is the list length, and each entry writes its own border element in
		/// list order.
		/// </summary>
		internal void Write(XmlPartWriter writer, System.Collections.Generic.List<CellBorderSet> list)
		{
			writer.WriteStartElement("borders");
			int count = list.Count;
			writer.WriteIntAttribute("count", count);
			for (int i = 0; i < count; i++)
			{
				list[i].WriteXml(writer);
			}
			writer.WriteEndElement();
		}
	}
	
	/// <summary>
	/// Bits 1, 2 and 4 (diagonal directions and outline) are outside SideMask; bits 8 to 512 record
	/// which side elements were read, set in the same slot order as borderNames.
	/// </summary>
	[Flags]
	internal enum BorderFlags : ushort
	{
		None = 0,
		DiagonalUp = 1,
		DiagonalDown = 2,
		Outline = 4,
		Left = 8,
		Top = 16,
		Right = 32,
		Bottom = 64,
		Diagonal = 128,
		Vertical = 256,
		Horizontal = 512,
		윛 = 1024,
		
		/// <summary>
		/// 종 masks bits 8 to 512, the seven side-present flags; 쟐 is zero and equals 뽔.
		/// </summary>
		쟐 = 0,
		SideMask = 1016
	}
	
	/// <summary>
	/// Reads past the stored length return BorderLine.Empty, so callers never need a bounds check.
	/// </summary>
	internal BorderLine this[int index]
	{
		get
		{
			if (index < borders.Length)
			{
				return borders[index];
			}
			return BorderLine.Empty;
		}
		// Setting an empty line beyond the stored length, or at int.MaxValue, changes nothing; the
		// BordersIndex setter relies on this to skip the write for a diagonal it turned off.
		set
		{
			bool isEmpty = value.IsEmpty;
			if (index < borders.Length)
			{
				// Clearing the last slot also removes earlier empty slots: for [L, empty, T],
				// setting slot 2 empty moves back past slot 1 and stops at slot 0, which gives a
				// one-element array.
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
				// Growing fills the gap with empties; for one stored line, setting slot 3 gives
				// [L, Empty, Empty, value].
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
	
	/// <summary>
	/// With six or fewer slots at least one side is implied Empty, so the first color must match
	/// Empty's color before the stored slots are compared with each other.
	/// </summary>
	internal bool IsUniformColor()
	{
		if (borders.Length != 0)
		{
			ColorSpec first = borders[0].LineColor;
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
	
	/// <summary>
	/// Uses the same rule as IsUniformColor: with six or fewer slots the first style must equal
	/// Empty's line style.
	/// </summary>
	internal bool IsUniformLineStyle()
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
	
	/// <summary>
	/// Uses the same rule as IsUniformColor, applied to weight.
	/// </summary>
	internal bool IsUniformWeight()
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
			// int.MaxValue means no slot: a diagonal whose direction flag is clear reads as Empty,
			// because it fails the length check below.
			int num = int.MaxValue;
			switch (bordersIndex)
			{
			case BordersIndex.DiagonalDown:
				if (this.IsDiagonalDown())
				{
					num = 4;
				}
				break;
			case BordersIndex.DiagonalUp:
				if (this.IsDiagonalUp())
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
				// Every index not listed, including the top edge, maps to slot 2.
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
				// The style decides the direction flag; a zero style clears it and leaves num at
				// int.MaxValue, so the slot-4 line is not written.
				this.SetDiagonalDown(flag = (value.Style != 0));
				if (flag)
				{
					num = 4;
				}
				break;
			case BordersIndex.DiagonalUp:
				this.SetDiagonalUp(flag = (value.Style != 0));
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
			// Routed through the int indexer so that growing and trimming are applied here too.
			this[num] = value;
		}
	}
	
	internal bool IsDiagonalDown()
	{
		return (this.flags & CellBorderSet.BorderFlags.DiagonalDown) > CellBorderSet.BorderFlags.None;
	}
	
	internal void SetDiagonalDown(bool enabled)
	{
		if (enabled)
		{
			this.flags |= CellBorderSet.BorderFlags.DiagonalDown;
			return;
		}
		this.flags &= ~CellBorderSet.BorderFlags.DiagonalDown;
	}
	
	internal bool IsDiagonalUp()
	{
		return (this.flags & CellBorderSet.BorderFlags.DiagonalUp) > CellBorderSet.BorderFlags.None;
	}
	
	internal void SetDiagonalUp(bool enabled)
	{
		if (enabled)
		{
			this.flags |= CellBorderSet.BorderFlags.DiagonalUp;
			return;
		}
		this.flags &= ~CellBorderSet.BorderFlags.DiagonalUp;
	}
	
	internal void Clear()
	{
		// Keeps only the 윛 bit, so side-present, diagonal and outline flags are all cleared.
		this.flags &= CellBorderSet.BorderFlags.윛;
		// Used by Read and CreateEmpty before new content is filled in.
		this.borders = CellBorderSet.emptyBorders;
		base.MarkModified();
	}
	
	/// <summary>
	/// Adds each stored line color under its slot's attribute kind; unstored slots add nothing.
	/// </summary>
	internal void AddColorsTo(CellFormat.CellFormatAttribute.AttributeGroup target)
	{
		int num = System.Math.Min(this.borders.Length, CellBorderSet.edgeKinds.Length);
		for (int i = 0; i < num; i++)
		{
			this.borders[i].LineColor.AddTo(target, CellBorderSet.edgeKinds[i]);
		}
	}
	
	internal void AddColorsTo(CellFormat target, ref CellFormat.AttributeGroupList state, int position)
	{
		int num = System.Math.Min(this.borders.Length, CellBorderSet.edgeKinds.Length);
		for (int i = 0; i < num; i++)
		{
			this.borders[i].LineColor.AddTo(target, ref state, position, CellBorderSet.edgeKinds[i]);
		}
	}
	
	internal override void Reset()
	{
		base.Reset();
		// Flags are cleared the same way as in Clear, after the base reset.
		this.flags &= CellBorderSet.BorderFlags.윛;
	}
	
	/// <summary>
	/// Each line color is passed through ColorSpec.ConvertToWorkbook with this set's workbook and
	/// the source's workbook, so a copy can come from a set owned by another workbook.
	/// </summary>
	internal override void CopyFrom(CellBorderSet source)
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
			this.borders[i] = new BorderLine(border.Style, ColorSpec.ConvertToWorkbook(border.LineColor, base.GetWorkbook(), ((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)source).GetWorkbook()));
		}
		base.MarkModified();
	}
	
	/// <summary>
	/// Lengths must match exactly, so the comparison relies on trailing empty slots having been
	/// trimmed.
	/// </summary>
	internal bool IsSameAs(CellBorderSet other)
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
	
	bool IBaseEquatable<CellBorderSet>.BaseEquals(CellBorderSet other)
	{
		return this.IsSameAs(other);
	}
	
	internal int GetSideCount()
	{
		return this.borders.Length;
	}
	
	/// <summary>
	/// Trailing empties in newBorders are ignored; for five lines whose last two are empty, only
	/// three are compared and copied.
	/// </summary>
	internal CellBorderSet WithBorders(BorderLine[] newBorders)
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
		// When nothing differs, the current interned instance is returned and the pool is not
		// touched.
		if (!same)
		{
			CellBorderSet.BorderCollection factory = base.GetPool();
			CellBorderSet copy = factory.CreateCopy(this);
			if (num != copy.borders.Length)
			{
				copy.borders = ((num != 0) ? new BorderLine[num] : CellBorderSet.emptyBorders);
			}
			ArrayUtil.Copy(newBorders, copy.borders, num);
			return factory.Intern(copy);
		}
		return this;
	}
	
	/// <summary>
	/// Keeps only lines that are equal in both sets. For example, this [L, R, T] and other [L, X]
	/// keep L, clear R (it differs) and T (other is shorter), and are trimmed to length 1.
	/// </summary>
	internal CellBorderSet Intersect(CellBorderSet other)
	{
		if (!this.IsSameAs(other))
		{
			CellBorderSet.BorderCollection factory = base.GetPool();
			CellBorderSet copy = factory.CreateCopy(this);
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
			// Trims after the last kept non-empty line; if every slot was cleared, last is -1 and
			// the array becomes length 0.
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
	/// ORs into caller-supplied words: styles of left, right, top and bottom go to styleBits in
	/// four-bit fields at 0, 4, 8 and 12; left and right colors go to colorBits at 0 and 7; top,
	/// bottom and diagonal colors go to otherBits at 0, 7 and 14, with the diagonal style at 21.
	/// </summary>
	internal void Pack(ref int styleBits, ref int colorBits, ref uint otherBits)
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
		// The direction flags take bits 14 and 15 of colorBits, above the right color field.
		if (this.IsDiagonalDown())
		{
			colorBits |= 16384;
		}
		if (this.IsDiagonalUp())
		{
			colorBits |= 32768;
		}
	}
	
	internal void Read(StyleElementReader reader)
	{
		this.Read(reader, new BorderLine[7]);
	}
	
	/// <summary>
	/// Reads one border element: attributes set the diagonal direction and outline flags, and each
	/// side child sets its presence flag even if its line turns out empty.
	/// </summary>
	internal void Read(StyleElementReader reader, BorderLine[] pending)
	{
		int last = -1;
		// Clearing first means flags and lines from the spare's earlier use cannot leak into the
		// result.
		this.Clear();
		reader.ForEachAttribute(delegate
		{
			switch (reader.CurrentLocalName())
			{
			case "diagonalUp":
				if (((XmlPartReader)reader).ReadBoolean())
				{
					this.flags |= CellBorderSet.BorderFlags.DiagonalUp;
					return;
				}
				this.flags &= ~CellBorderSet.BorderFlags.DiagonalUp;
				return;
			case "diagonalDown":
				if (((XmlPartReader)reader).ReadBoolean())
				{
					this.flags |= CellBorderSet.BorderFlags.DiagonalDown;
					return;
				}
				this.flags &= ~CellBorderSet.BorderFlags.DiagonalDown;
				return;
			case "outline":
				if (((XmlPartReader)reader).ReadBoolean())
				{
					this.flags |= CellBorderSet.BorderFlags.Outline;
					return;
				}
				this.flags &= ~CellBorderSet.BorderFlags.Outline;
				return;
			}
			((XmlPartReader)reader).CheckAttribute();
		});
		// One BorderLine value is reused and overwritten by ReadXml for each child.
		BorderLine current = default(BorderLine);
		reader.ReadChildren(delegate
		{
			int index = -1;
			switch (reader.LocalName())
			{
			case "left":
				this.flags |= CellBorderSet.BorderFlags.Left;
				index = 0;
				break;
			case "right":
				this.flags |= CellBorderSet.BorderFlags.Right;
				index = 1;
				break;
			case "top":
				this.flags |= CellBorderSet.BorderFlags.Top;
				index = 2;
				break;
			case "bottom":
				this.flags |= CellBorderSet.BorderFlags.Bottom;
				index = 3;
				break;
			case "diagonal":
				this.flags |= CellBorderSet.BorderFlags.Diagonal;
				index = 4;
				break;
			case "vertical":
				this.flags |= CellBorderSet.BorderFlags.Vertical;
				index = 5;
				break;
			case "horizontal":
				this.flags |= CellBorderSet.BorderFlags.Horizontal;
				index = 6;
				break;
			default:
				((XmlPartReader)reader).SkipIgnorable();
				break;
			}
			current.ReadXml(reader);
			if (!current.IsEmpty)
			{
				// Slots from the previous last up to index are cleared before storing; for a lone
				// non-empty top child, slots 0 to 2 are cleared, top goes into slot 2, and three
				// slots are copied.
				while (last < index)
				{
					last++;
					pending[last].Clear();
				}
				pending[index] = current;
			}
		});
		// The array is sized to the highest non-empty slot seen, so empty children do not lengthen
		// it.
		if (last + 1 != this.borders.Length)
		{
			this.borders = new BorderLine[last + 1];
		}
		ArrayUtil.Copy(pending, this.borders, last + 1);
	}
	
	/// <summary>
	/// Checks Style directly instead of IsEmpty, so only stored slots with a nonzero style count.
	/// </summary>
	internal bool HasAnyLine()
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
	
	/// <summary>
	/// Slots up to diagonal (index 4) are always written, padded with empty elements; vertical and
	/// horizontal are written only when stored.
	/// </summary>
	internal void WriteXml(XmlPartWriter writer)
	{
		writer.WriteStartElement("border");
		if (this.IsDiagonalDown())
		{
			writer.WriteBoolAttribute("diagonalDown", true);
		}
		if (this.IsDiagonalUp())
		{
			writer.WriteBoolAttribute("diagonalUp", true);
		}
		if ((this.flags & CellBorderSet.BorderFlags.Outline) > CellBorderSet.BorderFlags.None)
		{
			writer.WriteBoolAttribute("outline", true);
		}
		for (int i = 0; i < this.borders.Length; i++)
		{
			this.borders[i].WriteXml(CellBorderSet.borderNames[i], writer, false);
		}
		for (int i = this.borders.Length; i <= 4; i++)
		{
			BorderLine.Empty.WriteXml(CellBorderSet.borderNames[i], writer, false);
		}
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// Writes only left, right, top and bottom, and only those whose presence flag is set, whatever
	/// their stored line.
	/// </summary>
	internal void WriteSetSides(XmlPartWriter writer)
	{
		writer.WriteStartElement("border");
		for (int i = 0; i < 4; i++)
		{
			if ((CellBorderSet.borderFlags[i] & this.flags) > CellBorderSet.BorderFlags.None)
			{
				this[i].WriteXml(CellBorderSet.borderNames[i], writer, true);
			}
		}
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// A null set counts as having no side flags, so null equals any set whose side flags are all
	/// clear.
	/// </summary>
	internal static bool SideFlagsEqual(CellBorderSet first, CellBorderSet second)
	{
		int firstFlags;
		if (first == null)
		{
			firstFlags = 0;
		}
		else
		{
			firstFlags = (int)first.GetSideFlags();
		}
		BorderFlags secondFlags;
		if (second != null)
		{
			secondFlags = second.GetSideFlags();
		}
		else
		{
			secondFlags = CellBorderSet.BorderFlags.None;
		}
		return firstFlags == (int)secondFlags;
	}
	
	internal CellBorderSet(CellBorderSet.BorderCollection factory) : base(factory)
	{
		this.borders = CellBorderSet.emptyBorders;
		this.flags = CellBorderSet.BorderFlags.None;
	}
	
	/// <summary>
	/// Lines start empty while the given flags are kept, including any side-presence bits.
	/// </summary>
	internal CellBorderSet(CellBorderSet.BorderCollection factory, CellBorderSet.BorderFlags flags) : base(factory)
	{
		this.borders = CellBorderSet.emptyBorders;
		this.flags = flags;
	}
	
	internal CellBorderSet.BorderFlags GetFlags()
	{
		return this.flags;
	}
	
	internal void SetFlags(CellBorderSet.BorderFlags value)
	{
		this.flags = value;
	}
	
	/// <summary>
	/// Keeps only the seven side-present bits; diagonal direction, outline and 윛 are dropped.
	/// </summary>
	internal CellBorderSet.BorderFlags GetSideFlags()
	{
		return this.flags & CellBorderSet.BorderFlags.SideMask;
	}
	
	internal bool HasTop()
	{
		return (this.flags & CellBorderSet.BorderFlags.Top) != CellBorderSet.BorderFlags.None;
	}
	
	internal void SetHasTop(bool enabled)
	{
		if (enabled)
		{
			this.flags |= CellBorderSet.BorderFlags.Top;
			return;
		}
		this.flags &= ~CellBorderSet.BorderFlags.Top;
	}
	
	internal bool HasLeft()
	{
		return (this.flags & CellBorderSet.BorderFlags.Left) > CellBorderSet.BorderFlags.None;
	}
	
	internal void SetHasLeft(bool enabled)
	{
		if (enabled)
		{
			this.flags |= CellBorderSet.BorderFlags.Left;
			return;
		}
		this.flags &= ~CellBorderSet.BorderFlags.Left;
	}
	
	internal bool HasBottom()
	{
		return (this.flags & CellBorderSet.BorderFlags.Bottom) > CellBorderSet.BorderFlags.None;
	}
	
	internal void SetHasBottom(bool enabled)
	{
		if (enabled)
		{
			this.flags |= CellBorderSet.BorderFlags.Bottom;
			return;
		}
		this.flags &= ~CellBorderSet.BorderFlags.Bottom;
	}
	
	internal bool HasRight()
	{
		return (this.flags & CellBorderSet.BorderFlags.Right) > CellBorderSet.BorderFlags.None;
	}
	
	internal void SetHasRight(bool enabled)
	{
		if (enabled)
		{
			this.flags |= CellBorderSet.BorderFlags.Right;
			return;
		}
		this.flags &= ~CellBorderSet.BorderFlags.Right;
	}
	
	/// <summary>
	/// When 윛 is clear the side-present flags do not take part in equality or hashing.
	/// </summary>
	BorderFlags ComparableFlags()
	{
		if ((this.flags & CellBorderSet.BorderFlags.윛) == CellBorderSet.BorderFlags.None)
		{
			return this.flags & ~CellBorderSet.BorderFlags.SideMask;
		}
		return this.flags;
	}
}
