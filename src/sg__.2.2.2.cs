/*
 * Represents a cell comment that keeps an author, a flag word whose value 2 bit drives visibility,
 * a marked flag and an anchor built from two integers. Setters call 椾() before changing state and
 * afterwards report the change through 楠().楱 with a change code. A move change aimed at the same
 * target can relocate the anchor. The writer emits the anchor, flags, an object id and the author
 * as one record.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class sg_灈 : sg_湽, IComment
{
	internal enum ij : ushort
	{
		査 = 2,
		栌 = 0
	}

	private sg_瘠 anchor;
	private sg_灈.ij flags;
	private string author;
	/// <summary>
	/// Starts true, and the reset overload 査(int, int, ij, string) sets it back to true.
	/// </summary>
	private bool isMarked = true;

	public string Author
	{
		get
		{
			if (author == null)
			{
				// A null author reads as an empty string, though the field itself stays null.
				return "";
			}
			return author;
		}
		set
		{
			椾();
			author = value;
			楠().楱(sg_璻.桲);
		}
	}

	public IShape Shape => (sg_湬.dl)楠();

	public bool Visible
	{
		get
		{
			return (flags & ij.査) != 0;
		}
		set
		{
			椾();
			// The change notice fires only when the bit actually flips, but Shape.Visible is
			// assigned on every call.
			if (Visible != value)
			{
				if (value)
				{
					flags |= ij.査;
				}
				else
				{
					// Clears only the visibility bit, so other bits in flags survive.
					flags &= ~ij.査;
				}
				楠().楱(sg_璻.査);
			}
			Shape.Visible = value;
		}
	}

	internal bool 査()
	{
		return isMarked;
	}

	internal void 査(bool value)
	{
		isMarked = value;
	}

	internal int 栌()
	{
		return anchor.栝();
	}

	internal void 査(int value)
	{
		anchor.査(value);
	}

	internal int 栝()
	{
		return anchor.桲();
	}

	internal void 栌(int value)
	{
		anchor.栌(value);
	}

	/// <summary>
	/// These two constructors leave anchor unset, so the anchor accessors need a later 査 reset or
	/// copy before use.
	/// </summary>
	internal sg_灈(sg_湽.fi owner)
		: base(owner)
	{
	}

	internal sg_灈(sg_湽.fi owner, string name)
		: base(owner, name)
	{
	}

	internal sg_灈(sg_湽.fi owner, string name, int first, int second, sg_湽.fl options)
		: base(owner, name, options)
	{
		anchor = new sg_瘠(first, second);
	}

	internal void 査(int first, int second, sg_灈.ij newFlags, string newAuthor)
	{
		anchor = new sg_瘠(first, second);
		flags = newFlags;
		author = newAuthor;
		isMarked = true;
	}

	internal void 査(sg_灈 source)
	{
		base.査(source);
		author = source.author;
		flags = source.flags;
		anchor = source.anchor;
		isMarked = source.isMarked;
	}

	internal override sg_湽 殀(sg_湽.fi owner)
	{
		// Builds the clone with the owner-only constructor, then copies base and own state through
		// 査(sg_灈).
		sg_灈 copy = new sg_灈(owner);
		copy.査(this);
		return copy;
	}

	internal override void 殑(sg_炝.潫 change, sg_炌 target)
	{
		sg_瘱 location = new sg_瘱(anchor.桲(), anchor.栝());
		sg_炝.澍 move = change as sg_炝.澍;
		// Relocates only for an sg_炝.澍 change whose 栌() is this very target object and whose 査
		// accepts the location.
		if (move != null && ReferenceEquals(move.栌(), target) && move.査(ref location))
		{
			// Rebuilds the anchor in the same (桲, 栝) order that the location was built from.
			anchor = new sg_瘠(location.梶(), location.栮());
		}
	}

	internal void 査(sg_烲 writer, int objectId)
	{
		writer.査(sg_烲.uw.涱);
		writer.榵(anchor.桲());
		writer.榵(anchor.栝());
		writer.榵((int)(ushort)flags);
		writer.榵(objectId);
		// A null or empty author writes dbh.梃() in place of the text, and both paths then emit the
		// same trailing calls.
		if (author != null && author.Length != 0)
		{
			writer.dbh.桐(author);
			writer.栌(ref writer.dbh);
			writer.槆(1);
		}
		else
		{
			writer.dbh.梃();
			writer.栌(ref writer.dbh);
			writer.槆(1);
		}
		writer.梥();
	}
}
