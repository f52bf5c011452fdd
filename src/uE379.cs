using System;
using SpreadsheetGear;

/// <summary>
/// Holds one border set as a list of sides in the fixed order left, right, top, bottom, diagonal,
/// with trailing empty sides dropped, plus a flag word for diagonals, outline and which sides were
/// given.
/// </summary>
internal class sg_쎹 : sg_옡<sg_쎹, sg_쎹.ql>, sg_앛<sg_쎹> {

	/// <summary>
	/// Maps array slots 0 to 4 to the edge kinds used when walking colours, so only the first five
	/// slots are ever visited there.
	/// </summary>
	static readonly sg_졝.xe[] edgeKinds = new sg_졝.xe[] { sg_졝.xe.뺆, sg_졝.xe.뺑, sg_졝.xe.빰, sg_졝.xe.빻, sg_졝.xe.뺜 };
	/// <summary>
	/// XML element names indexed by the same slot numbers as the borders array; slots 5 and 6 are
	/// only filled when reading.
	/// </summary>
	static readonly string[] borderNames = new string[] { "left", "right", "top", "bottom", "diagonal", "vertical", "horizontal" };
	static sg_쎮[] emptyBorders = new sg_쎮[0];
	
	sg_쎮[] borders = emptyBorders;
	qn flags = sg_쎹.qn.븹;
	static readonly qn[] borderFlags = new qn[] { sg_쎹.qn.빥, sg_쎹.qn.빻, sg_쎹.qn.빰, sg_쎹.qn.뺆, sg_쎹.qn.뺑, sg_쎹.qn.뺜, sg_쎹.qn.뺧 };
	/// <summary>
	/// Combines the comparable flags and length first, so two sets that differ only in masked flags
	/// hash the same, matching 비(sg_쎹).
	/// </summary>
	public override int GetHashCode() {
		int hash = sg_앱.븹((int)this.ComparableFlags(), borders.Length);
		for (int i = 0; i < borders.Length; i++)
		{
			hash = sg_앱.븹(borders[i].GetHashCode());
		}
		return hash;
	}
	
	internal override sg_쎹 쇶()
	{
		return this;
	}
	
	internal class ql : sg_옡<sg_쎹, sg_쎹.ql>.nj
	{
		internal ql(sg_쌵 owner) : base(owner, 17) {}
		
		/// <summary>
		/// The array length is the last non-empty side plus one, checked from the diagonal
		/// downwards. For example, only right set gives length 2 with left stored as given.
		/// </summary>
		internal sg_쎹 븹(sg_쎮 top, sg_쎮 left, sg_쎮 bottom, sg_쎮 right, sg_쎮 diagonal, qn flags)
		{
			sg_쎹 border = base.븹();
			border.flags = flags;
			int count = 0;
			if (!diagonal.빻())
			{
				count = 5;
			}
			else if (!bottom.빻())
			{
				count = 4;
			}
			else if (!top.빻())
			{
				count = 3;
			}
			else if (!right.빻())
			{
				count = 2;
			}
			else if (!left.빻())
			{
				count = 1;
			}
			if (count != border.borders.Length)
			{
				border.borders = new sg_쎮[count];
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
			// Resets the base state before 빏 looks the instance up, so an equal existing border
			// can be returned instead of this one.
			border.비();
			border = this.빏(border);
			return border;
		}
		
		internal sg_쎹 븹()
		{
			sg_쎹 border = base.븹();
			border.뺲();
			border = this.빏(border);
			return border;
		}
		
		internal override sg_쎹 숭()
		{
			return new sg_쎹(this);
		}
		
		internal void 븹(sg_셆 reader)
		{
			int count;
			if (reader.븹("count", out count))
			{
				this.빥(count);
			}
			// One scratch array of seven slots is shared by every border element read, so each
			// read overwrites only the slots it reaches.
			sg_쎮[] pending = new sg_쎮[7];
			reader.븹(delegate
			{
				if (reader.뾤() == "border")
				{
					sg_쎹 border = base.븹();
					border.븹(reader, pending);
					border = this.빏(border);
					reader.뼶().bfk.빏.비(border);
					return;
				}
				((sg_뻴)reader).뻩();
			});
		}
		
		internal void 븹(sg_셑 writer, System.Collections.Generic.List<sg_쎹> list)
		{
			writer.븹("borders");
			int count = list.Count;
			writer.빏("count", count);
			for (int i = 0; i < count; i++)
			{
				list[i].비(writer);
			}
			writer.븹();
		}
	}
	
	[Flags]
	internal enum qn : ushort
	{
		븹 = 0,
		비 = 1,
		빏 = 2,
		빚 = 4,
		빥 = 8,
		빰 = 16,
		빻 = 32,
		뺆 = 64,
		뺑 = 128,
		뺜 = 256,
		뺧 = 512,
		뺲 = 1024,
		
		/// <summary>
		/// 뻈 masks bits 8 to 512, the seven side-present flags; 뺽 is zero and equals 븹.
		/// </summary>
		뺽 = 0,
		뻈 = 1016
	}
	
	internal sg_쎮 this[int index]
	{
		get
		{
			if (index < borders.Length)
			{
				return borders[index];
			}
			// Slots beyond the stored length read as the default border, so callers never see an
			// index failure for a trimmed side.
			return sg_쎮.del;
		}
		set
		{
			bool isEmpty = value.빻();
			if (index < borders.Length)
			{
				// Clearing the last stored side also drops any empty sides before it, keeping the
				// no-trailing-empty rule. Clearing all of them reuses the shared empty array.
				if (isEmpty && index == borders.Length - 1)
				{
					while (index != 0 && borders[index - 1].빻())
					{
						index--;
					}
					sg_쎮[] array = (index == 0) ? emptyBorders : new sg_쎮[index];
					sg_쇠.븹(borders, array, index);
					borders = array;
					return;
				}
				borders[index] = value;
				return;
			}
			else if (!isEmpty && index < int.MaxValue)
			{
				sg_쎮[] array2 = new sg_쎮[index + 1];
				sg_쇠.븹(borders, array2, borders.Length);
				for (int num = borders.Length; num < index; num++)
				{
					array2[num] = sg_쎮.del;
				}
				array2[index] = value;
				borders = array2;
				return;
			}
		}
	}
	
	internal bool 뻩()
	{
		if (borders.Length != 0)
		{
			sg_쑴 first = borders[0].뺆();
			// With fewer than seven slots at least one side is implicitly default, so the first
			// side must also match the default value.
			if (borders.Length <= 6)
			{
				if (sg_쑴.븹(first, sg_쎮.del.뺆()))
				{
					return false;
				}
			}
			for (int i = 1; i < borders.Length; i++)
			{
				if (sg_쑴.븹(first, borders[i].뺆()))
				{
					return false;
				}
			}
		}
		return true;
	}
	
	internal bool 뻞()
	{
		if (borders.Length != 0)
		{
			LineStyle style = borders[0].빥();
			if (borders.Length <= 6)
			{
				if (style != sg_쎮.del.빥())
				{
					return false;
				}
			}
			for (int i = 1; i < borders.Length; i++)
			{
				if (style != borders[i].빥())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	internal bool 뻓()
	{
		if (borders.Length != 0)
		{
			BorderWeight weight = borders[0].븹();
			if (borders.Length <= 6)
			{
				if (weight != sg_쎮.del.븹())
				{
					return false;
				}
			}
			for (int i = 1; i < borders.Length; i++)
			{
				if (weight != borders[i].븹())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	internal sg_쎮 this[BordersIndex bordersIndex]
	{
		get
		{
			int num = int.MaxValue;
			// A diagonal only maps to slot 4 when its direction flag is set; otherwise
			// int.MaxValue is kept and the getter returns the default border.
			switch (bordersIndex)
			{
			case BordersIndex.DiagonalDown:
				if (this.뻈())
				{
					num = 4;
				}
				break;
			case BordersIndex.DiagonalUp:
				if (this.뺽())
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
			return sg_쎮.del;
		}
		set
		{
			int num = int.MaxValue;
			bool flag;
			switch (bordersIndex)
			{
			case BordersIndex.DiagonalDown:
				this.빰(flag = (value.뺑() != 0));
				if (flag)
				{
					num = 4;
				}
				break;
			case BordersIndex.DiagonalUp:
				this.빥(flag = (value.뺑() != 0));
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
	
	internal bool 뻈()
	{
		return (this.flags & sg_쎹.qn.빏) > sg_쎹.qn.븹;
	}
	
	internal void 빰(bool enabled)
	{
		if (enabled)
		{
			this.flags |= sg_쎹.qn.빏;
			return;
		}
		this.flags &= ~sg_쎹.qn.빏;
	}
	
	internal bool 뺽()
	{
		return (this.flags & sg_쎹.qn.비) > sg_쎹.qn.븹;
	}
	
	internal void 빥(bool enabled)
	{
		if (enabled)
		{
			this.flags |= sg_쎹.qn.비;
			return;
		}
		this.flags &= ~sg_쎹.qn.비;
	}
	
	internal void 뺲()
	{
		// Keeps only the 뺲 bit, so side-present, diagonal and outline flags are all cleared.
		this.flags &= sg_쎹.qn.뺲;
		this.borders = sg_쎹.emptyBorders;
		base.비();
	}
	
	internal void 븹(sg_졝.xf.xg target)
	{
		int num = System.Math.Min(this.borders.Length, sg_쎹.edgeKinds.Length);
		for (int i = 0; i < num; i++)
		{
			this.borders[i].뺆().븹(target, sg_쎹.edgeKinds[i]);
		}
	}
	
	internal void 븹(sg_졝 target, ref sg_졝.xh state, int position)
	{
		int num = System.Math.Min(this.borders.Length, sg_쎹.edgeKinds.Length);
		for (int i = 0; i < num; i++)
		{
			this.borders[i].뺆().븹(target, ref state, position, sg_쎹.edgeKinds[i]);
		}
	}
	
	internal override void 숌()
	{
		base.숌();
		this.flags &= sg_쎹.qn.뺲;
	}
	
	internal override void 숗(sg_쎹 source)
	{
		this.flags = source.flags;
		int num = source.borders.Length;
		if (this.borders.Length != num)
		{
			this.borders = new sg_쎮[num];
		}
		for (int i = 0; i < num; i++)
		{
			sg_쎮 border = source.borders[i];
			// Colours are re-resolved from the source's context into this instance's context,
			// because the two may belong to different workbooks.
			this.borders[i] = new sg_쎮(border.뺑(), sg_쑴.븹(border.뺆(), base.뺑(), ((sg_옡<sg_쎹, sg_쎹.ql>)source).뺑()));
		}
		base.비();
	}
	
	internal bool 비(sg_쎹 other)
	{
		if (this.ComparableFlags() != other.ComparableFlags() || this.borders.Length != other.borders.Length)
		{
			return false;
		}
		for (int i = 0; i < this.borders.Length; i++)
		{
			if (!this.borders[i].븹(ref other.borders[i]))
			{
				return false;
			}
		}
		return true;
	}
	
	bool sg_앛<sg_쎹>.썷(sg_쎹 other)
	{
		return this.비(other);
	}
	
	internal int 뺧()
	{
		return this.borders.Length;
	}
	
	/// <summary>
	/// Returns this when the trimmed input equals the current sides, else a shared copy holding the
	/// first non-empty-trailing entries.
	/// </summary>
	internal sg_쎹 븹(sg_쎮[] newBorders)
	{
		int num = newBorders.Length;
		while (num > 0 && newBorders[num - 1].빻())
		{
			num--;
		}
		bool same = this.borders.Length == num;
		for (int i = 0; same && i < num; i++)
		{
			if (!this.borders[i].븹(ref newBorders[i]))
			{
				same = false;
			}
		}
		if (!same)
		{
			sg_쎹.ql factory = base.뺜();
			sg_쎹 copy = factory.빥(this);
			if (num != copy.borders.Length)
			{
				copy.borders = ((num != 0) ? new sg_쎮[num] : sg_쎹.emptyBorders);
			}
			sg_쇠.븹(newBorders, copy.borders, num);
			return factory.빏(copy);
		}
		return this;
	}
	
	/// <summary>
	/// Keeps only sides equal in both sets and clears the rest, then trims trailing empty sides;
	/// the result is a shared instance.
	/// </summary>
	internal sg_쎹 븹(sg_쎹 other)
	{
		if (!this.비(other))
		{
			sg_쎹.ql factory = base.뺜();
			sg_쎹 copy = factory.빥(this);
			int last = -1;
			for (int i = 0; i < copy.borders.Length; i++)
			{
				if (i >= other.borders.Length || !copy.borders[i].븹(ref other.borders[i]))
				{
					copy.borders[i].빰();
				}
				else if (!copy.borders[i].빻())
				{
					last = i;
				}
			}
			if (last + 1 < copy.borders.Length)
			{
				sg_쎮[] trimmed = new sg_쎮[last + 1];
				sg_쇠.븹(copy.borders, trimmed, trimmed.Length);
				copy.borders = trimmed;
			}
			return factory.빏(copy);
		}
		return this;
	}
	
	/// <summary>
	/// Packs into three words: 4-bit styles at shifts 0, 4, 8, 12, 7-bit colours for left and
	/// right, top colour and bottom colour at shifts 0 and 7 of otherBits, diagonal colour at 14
	/// and style at 21; diagonal direction flags use bits 14 and 15 of colorBits.
	/// </summary>
	internal void 븹(ref int styleBits, ref int colorBits, ref uint otherBits)
	{
		if (3 < this.borders.Length)
		{
			sg_쎮 bottom = this.borders[3];
			styleBits |= (int)bottom.뺑() << 12;
			otherBits |= (ushort)(bottom.비(base.뺑()) << 7);
		}
		if (4 < this.borders.Length)
		{
			sg_쎮 diagonal = this.borders[4];
			otherBits |= (uint)diagonal.뺑() << 21;
			otherBits |= (uint)(diagonal.비(base.뺑()) << 14);
		}
		if (this.borders.Length != 0)
		{
			sg_쎮 left = this.borders[0];
			styleBits |= (int)left.뺑();
			colorBits |= left.비(base.뺑());
		}
		if (1 < this.borders.Length)
		{
			sg_쎮 right = this.borders[1];
			styleBits |= (int)right.뺑() << 4;
			colorBits |= right.비(base.뺑()) << 7;
		}
		if (2 < this.borders.Length)
		{
			sg_쎮 top = this.borders[2];
			styleBits |= (int)top.뺑() << 8;
			otherBits |= (uint)top.비(base.뺑());
		}
		if (this.뻈())
		{
			colorBits |= 16384;
		}
		if (this.뺽())
		{
			colorBits |= 32768;
		}
	}
	
	internal void 븹(sg_셆 reader)
	{
		this.븹(reader, new sg_쎮[7]);
	}
	
	internal void 븹(sg_셆 reader, sg_쎮[] pending)
	{
		int last = -1;
		this.뺲();
		reader.빏(delegate
		{
			switch (reader.뾯())
			{
			case "diagonalUp":
				if (((sg_뻴)reader).뺽())
				{
					this.flags |= sg_쎹.qn.비;
					return;
				}
				this.flags &= ~sg_쎹.qn.비;
				return;
			case "diagonalDown":
				if (((sg_뻴)reader).뺽())
				{
					this.flags |= sg_쎹.qn.빏;
					return;
				}
				this.flags &= ~sg_쎹.qn.빏;
				return;
			case "outline":
				if (((sg_뻴)reader).뺽())
				{
					this.flags |= sg_쎹.qn.빚;
					return;
				}
				this.flags &= ~sg_쎹.qn.빚;
				return;
			}
			((sg_뻴)reader).뼠();
		});
		sg_쎮 current = default(sg_쎮);
		reader.븹(delegate
		{
			int index = -1;
			switch (reader.뾤())
			{
			case "left":
				this.flags |= sg_쎹.qn.빥;
				index = 0;
				break;
			case "right":
				this.flags |= sg_쎹.qn.빻;
				index = 1;
				break;
			case "top":
				this.flags |= sg_쎹.qn.빰;
				index = 2;
				break;
			case "bottom":
				this.flags |= sg_쎹.qn.뺆;
				index = 3;
				break;
			case "diagonal":
				this.flags |= sg_쎹.qn.뺑;
				index = 4;
				break;
			case "vertical":
				this.flags |= sg_쎹.qn.뺜;
				index = 5;
				break;
			case "horizontal":
				this.flags |= sg_쎹.qn.뺧;
				index = 6;
				break;
			default:
				((sg_뻴)reader).뻩();
				break;
			}
			current.븹(reader);
			if (!current.빻())
			{
				// Before storing a non-empty side, every slot from the last filled one up to it is
				// cleared, so stale data from earlier reads in the shared array is never copied.
				while (last < index)
				{
					last++;
					pending[last].빰();
				}
				pending[index] = current;
			}
		});
		// Sides that are read but empty do not extend the length, so trailing empties are never
		// stored.
		if (last + 1 != this.borders.Length)
		{
			this.borders = new sg_쎮[last + 1];
		}
		sg_쇠.븹(pending, this.borders, last + 1);
	}
	
	internal bool 뺜()
	{
		for (int i = 0; i < this.borders.Length; i++)
		{
			if (this.borders[i].뺑() != 0)
			{
				return true;
			}
		}
		return false;
	}
	
	internal void 비(sg_셑 writer)
	{
		writer.븹("border");
		if (this.뻈())
		{
			writer.빚("diagonalDown", true);
		}
		if (this.뺽())
		{
			writer.빚("diagonalUp", true);
		}
		if ((this.flags & sg_쎹.qn.빚) > sg_쎹.qn.븹)
		{
			writer.빚("outline", true);
		}
		for (int i = 0; i < this.borders.Length; i++)
		{
			this.borders[i].븹(sg_쎹.borderNames[i], writer, false);
		}
		// Always writes left through diagonal, using the default border for missing ones, so the
		// element lists all five sides.
		for (int i = this.borders.Length; i <= 4; i++)
		{
			sg_쎮.del.븹(sg_쎹.borderNames[i], writer, false);
		}
		writer.븹();
	}
	
	internal void 븹(sg_셑 writer)
	{
		writer.븹("border");
		// Writes only the four edges whose side-present flag is set.
		for (int i = 0; i < 4; i++)
		{
			if ((sg_쎹.borderFlags[i] & this.flags) > sg_쎹.qn.븹)
			{
				this[i].븹(sg_쎹.borderNames[i], writer, true);
			}
		}
		writer.븹();
	}
	
	internal static bool 븹(sg_쎹 first, sg_쎹 second)
	{
		int firstFlags;
		if (first == null)
		{
			firstFlags = 0;
		}
		else
		{
			firstFlags = (int)first.뺆();
		}
		qn secondFlags;
		if (second != null)
		{
			secondFlags = second.뺆();
		}
		else
		{
			secondFlags = sg_쎹.qn.븹;
		}
		return firstFlags == (int)secondFlags;
	}
	
	internal sg_쎹(sg_쎹.ql factory) : base(factory)
	{
		this.borders = sg_쎹.emptyBorders;
		this.flags = sg_쎹.qn.븹;
	}
	
	internal sg_쎹(sg_쎹.ql factory, sg_쎹.qn flags) : base(factory)
	{
		this.borders = sg_쎹.emptyBorders;
		this.flags = flags;
	}
	
	internal sg_쎹.qn 뺑()
	{
		return this.flags;
	}
	
	internal void 븹(sg_쎹.qn value)
	{
		this.flags = value;
	}
	
	internal sg_쎹.qn 뺆()
	{
		return this.flags & sg_쎹.qn.뻈;
	}
	
	internal bool 빻()
	{
		return (this.flags & sg_쎹.qn.빰) != sg_쎹.qn.븹;
	}
	
	internal void 빚(bool enabled)
	{
		if (enabled)
		{
			this.flags |= sg_쎹.qn.빰;
			return;
		}
		this.flags &= ~sg_쎹.qn.빰;
	}
	
	internal bool 빰()
	{
		return (this.flags & sg_쎹.qn.빥) > sg_쎹.qn.븹;
	}
	
	internal void 빏(bool enabled)
	{
		if (enabled)
		{
			this.flags |= sg_쎹.qn.빥;
			return;
		}
		this.flags &= ~sg_쎹.qn.빥;
	}
	
	internal bool 빚()
	{
		return (this.flags & sg_쎹.qn.뺆) > sg_쎹.qn.븹;
	}
	
	internal void 비(bool enabled)
	{
		if (enabled)
		{
			this.flags |= sg_쎹.qn.뺆;
			return;
		}
		this.flags &= ~sg_쎹.qn.뺆;
	}
	
	internal bool 빏()
	{
		return (this.flags & sg_쎹.qn.빻) > sg_쎹.qn.븹;
	}
	
	internal void 븹(bool enabled)
	{
		if (enabled)
		{
			this.flags |= sg_쎹.qn.빻;
			return;
		}
		this.flags &= ~sg_쎹.qn.빻;
	}
	
	/// <summary>
	/// When 뺲 is clear the side-present flags do not take part in equality or hashing.
	/// </summary>
	qn ComparableFlags()
	{
		if ((this.flags & sg_쎹.qn.뺲) == sg_쎹.qn.븹)
		{
			return this.flags & ~sg_쎹.qn.뻈;
		}
		return this.flags;
	}
}
