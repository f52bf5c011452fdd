using global::System;
using SpreadsheetGear;

/// <summary>
/// A hyperlink of a worksheet: the cells it covers and where it leads. The worksheet keeps its
/// hyperlinks in a <see cref="ConditionalRules"/> list; a HYPERLINK formula yields a detached one.
/// </summary>
internal class Hyperlink : IHyperlink
{
	/// <summary>A growable list of items in the order they were added.</summary>
	internal class RuleList<T> where T : class
	{
		internal T[] items = new T[4];
		internal int count;

		/// <summary>The number of items.</summary>
		internal int GetCount()
		{
			return count;
		}

		internal void Append(T item)
		{
			if (count == items.Length)
			{
				Array.Resize(ref items, count * 2);
			}
			items[count++] = item;
		}

		internal void RemoveAt(int index)
		{
			count--;
			Array.Copy(items, index + 1, items, index, count - index);
			items[count] = null;
		}
	}

	/// <summary>The hyperlinks of one worksheet.</summary>
	internal class ConditionalRules : RuleList<Hyperlink>, IHyperlinks
	{
		internal readonly Worksheet worksheet;

		internal ConditionalRules(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		internal Hyperlink GetItem(int index)
		{
			return items[index];
		}

		/// <summary>Adds a copy of source covering area (copying cells).</summary>
		internal void AddCopy(Hyperlink source, GridRect area)
		{
			Append(new Hyperlink(this, area, source));
		}

		/// <summary>Puts back a hyperlink saved before an edit.</summary>
		internal void Restore(Hyperlink link)
		{
			Append(new Hyperlink(this, link.area, link));
		}

		/// <summary>Removes every hyperlink that touches the area.</summary>
		internal void RemoveInArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				if (items[i].Intersects(firstRow, firstColumn, lastRow, lastColumn))
				{
					RemoveAt(i);
				}
			}
		}

		/// <summary>Counts the hyperlinks from start up to end that touch area.</summary>
		internal int CountInArea(ref GridRect area, int start, int end)
		{
			int found = 0;
			for (int i = start; i < end; i++)
			{
				if (items[i].area.Intersects(ref area))
				{
					found++;
				}
			}
			return found;
		}

		/// <summary>Moves hyperlinks for inserted rows or columns; those pushed off the grid go.</summary>
		internal void Shift(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				if (!items[i].area.AdjustForInsert(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset))
				{
					RemoveAt(i);
				}
			}
		}

		/// <summary>Moves hyperlinks for deleted rows or columns (negative offsets); those inside the deleted band go.</summary>
		internal void ShiftForDelete(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				items[i].area.TrimBy(firstRow, firstColumn, rowOffset != 0 ? firstRow - rowOffset - 1 : lastRow, columnOffset != 0 ? firstColumn - columnOffset - 1 : lastColumn);
				if (!items[i].area.AdjustForRemoval(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset))
				{
					RemoveAt(i);
				}
			}
		}

		internal IHyperlink Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
		{
			GridRect area = new GridRect(anchor.Row, anchor.Column, anchor.Row + anchor.RowCount - 1, anchor.Column + anchor.ColumnCount - 1);
			Hyperlink link = new Hyperlink(this, area, screenTip, false, textToDisplay, subAddress, address, null);
			Append(link);
			// The anchor's first cell shows the text to display, or, when it is empty, where the link leads.
			IRange cell = anchor[0, 0];
			if (textToDisplay != null || cell.Value == null)
			{
				cell.Value = textToDisplay ?? address ?? subAddress;
			}
			return link;
		}

		/// <summary>
		/// Reads a worksheet's &lt;hyperlinks&gt;: each &lt;hyperlink&gt; gives the cells it covers (ref),
		/// an outside target through its relationship (r:id), a place in the workbook (location), the
		/// screen tip (tooltip) and the text shown (display).
		/// </summary>
		internal void Load(StyleElementReader element)
		{
			element.ReadChildren(delegate
			{
				if (element.LocalName() == "hyperlink")
				{
					GridRect area = default(GridRect);
					string address = null, subAddress = null, screenTip = null, textToDisplay = null;
					element.ForEachAttribute(delegate
					{
						switch (element.CurrentLocalName())
						{
						case "ref":
							element.ReadRange(out area);
							break;
						case "id":
							address = element.GetRelationshipTarget(((XmlPartReader)element).GetValue());
							break;
						case "location":
							subAddress = element.ReadValue();
							break;
						case "tooltip":
							screenTip = element.ReadValue();
							break;
						case "display":
							textToDisplay = element.ReadValue();
							break;
						default:
							((XmlPartReader)element).CheckAttribute();
							break;
						}
					});
					Append(new Hyperlink(this, area, screenTip, false, textToDisplay, subAddress, address, null));
				}
				else
					((XmlPartReader)element).SkipIgnorable();
			});
		}

		/// <summary>
		/// Writes the worksheet's &lt;hyperlinks&gt; (nothing when there are none), the pair of Load:
		/// each hyperlink's cells, its outside address through an external relationship, its place in
		/// the workbook, screen tip and text shown.
		/// </summary>
		internal void Save(XmlPartWriter writer)
		{
			if (count == 0)
			{
				return;
			}
			writer.WriteStartElement("hyperlinks");
			for (int i = 0; i < count; i++)
			{
				Hyperlink link = items[i];
				writer.WriteStartElement("hyperlink");
				writer.WriteRangeAttribute("ref", ref link.area);
				if (!string.IsNullOrEmpty(link.address))
				{
					string relationshipId = writer.NextRelationshipId();
					writer.CreateExternalRelationship(link.address, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", relationshipId);
					writer.WriteAttribute("r", "id", null, relationshipId);
				}
				if (!string.IsNullOrEmpty(link.subAddress))
				{
					writer.WriteAttribute("location", link.subAddress);
				}
				if (!string.IsNullOrEmpty(link.screenTip))
				{
					writer.WriteAttribute("tooltip", link.screenTip);
				}
				if (!string.IsNullOrEmpty(link.textToDisplay))
				{
					writer.WriteAttribute("display", link.textToDisplay);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		int IHyperlinks.Count => count;

		IHyperlink IHyperlinks.this[int index]
		{
			get
			{
				if (index < 0 || index >= count)
				{
					throw new IndexOutOfRangeException();
				}
				return items[index];
			}
		}

		IHyperlink IHyperlinks.Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
		{
			return Add(anchor, address, subAddress, screenTip, textToDisplay);
		}

		void IHyperlinks.Delete()
		{
			while (count != 0)
			{
				RemoveAt(count - 1);
			}
		}
	}

	private readonly ConditionalRules owner;
	private GridRect area;
	internal string screenTip;
	internal bool flag;
	internal string textToDisplay;
	internal string subAddress;
	internal string address;
	internal string target;

	/// <summary>Only address and subAddress are known from the callers; the other texts are named by IHyperlinks.Add.</summary>
	internal Hyperlink(ConditionalRules owner, GridRect area, string screenTip, bool flag, string textToDisplay, string subAddress, string address, string target)
	{
		this.owner = owner;
		this.area = area;
		this.screenTip = screenTip;
		this.flag = flag;
		this.textToDisplay = textToDisplay;
		this.subAddress = subAddress;
		this.address = address;
		this.target = target;
	}

	/// <summary>A copy of source covering area.</summary>
	internal Hyperlink(ConditionalRules owner, GridRect area, Hyperlink source)
		: this(owner, area, source.screenTip, source.flag, source.textToDisplay, source.subAddress, source.address, source.target)
	{
	}

	/// <summary>The cells the hyperlink covers.</summary>
	internal GridRect GetArea()
	{
		return area;
	}

	internal bool IsSameArea(GridRect other)
	{
		return area.IsSameAs(ref other);
	}

	internal bool Contains(int row, int column)
	{
		return area.Contains(row, column);
	}

	internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return area.Intersects(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>Moves a one-row hyperlink to row (row sort).</summary>
	internal void MoveToRow(int row)
	{
		area.SetRows(row, row);
	}

	/// <summary>Moves a one-column hyperlink to column (column sort).</summary>
	internal void MoveToColumn(int column)
	{
		area.SetColumns(column, column);
	}

	internal void Delete()
	{
		for (int i = owner.count - 1; i >= 0; i--)
		{
			if (owner.items[i] == this)
			{
				owner.RemoveAt(i);
			}
		}
	}
}
