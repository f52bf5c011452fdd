/// <summary>
/// The members of AreaGrid that read and write other types: ranges of a sheet, sqref text.
/// </summary>
internal partial class AreaGrid
{
	/// <summary>Adds every area of range to the set.</summary>
	internal void AddRange(Worksheet.CellRange range)
	{
		for (int i = 0; i < range.GetAreaCount(); i++)
		{
			GridRect area = range.GetAreaRect(i);
			AddArea(area.MinColumn, area.MinRow, area.MaxColumn, area.MaxRow);
		}
	}

	/// <summary>Takes every area of range out of the set.</summary>
	internal void RemoveRange(Worksheet.CellRange range)
	{
		for (int i = 0; i < range.GetAreaCount(); i++)
		{
			RemoveArea(range.GetAreaRect(i));
		}
	}

	/// <summary>Whether the set holds a cell of range.</summary>
	internal bool Intersects(Worksheet.CellRange range)
	{
		for (int i = 0; i < range.GetAreaCount(); i++)
		{
			if (Intersects(range.GetAreaRect(i)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Whether the set holds a cell of range (as 삾 of one area).</summary>
	internal bool 삾(Worksheet.CellRange range)
	{
		return Intersects(range);
	}

	/// <summary>Whether the set holds every cell of range.</summary>
	internal bool ContainsAll(Worksheet.CellRange range)
	{
		for (int i = 0; i < range.GetAreaCount(); i++)
		{
			GridRect area = range.GetAreaRect(i);
			if (!ContainsAll(ref area))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Reads an sqref text (A1 references parted by spaces) into the set; row and column become
	/// the top-left cell of its first reference, which the formulas read after it are relative to.
	/// A part that is no reference is passed over. (What workbookSet and flag change is not shown
	/// by the callers.)
	/// </summary>
	internal void ReadSqref(꼖 workbookSet, WorkbookCulture locale, string text, ref int row, ref int column, bool flag)
	{
		bool first = true;
		foreach (string part in text.Split(' '))
		{
			if (part.Length == 0)
			{
				continue;
			}
			TextCursor cursor = new TextCursor(locale, part);
			GridRect area;
			if (!cursor.TryParseRange(0, 0, out area, SpreadsheetGear.ReferenceStyle.A1, true, false))
			{
				continue;
			}
			if (first)
			{
				row = area.MinRow;
				column = area.MinColumn;
				first = false;
			}
			AddArea(area.MinColumn, area.MinRow, area.MaxColumn, area.MaxRow);
		}
	}

	/// <summary>
	/// Writes the areas as the text of an open sqref attribute (A1 references parted by spaces) and
	/// gives the top-left cell of the first area, which the formulas written with them are relative
	/// to.
	/// </summary>
	internal void WriteSqref(XmlPartWriter writer, out int firstRow, out int firstColumn)
	{
		firstRow = count != 0 ? areas[0].MinRow : 0;
		firstColumn = count != 0 ? areas[0].MinColumn : 0;
		꼖 formatter = writer.GetPackageWriter().WorkbookSet;
		formatter.addressBuffer.Resize(0);
		for (int i = 0; i < count; i++)
		{
			if (i != 0)
			{
				formatter.addressBuffer.삾(' ');
			}
			formatter.AppendRangeAddress(areas[i].MinRow, areas[i].MinColumn, areas[i].MaxRow, areas[i].MaxColumn, 0, 0, false, false, false, false, false, true, SpreadsheetGear.ReferenceStyle.A1, ref formatter.addressBuffer);
		}
		formatter.addressBuffer.WriteTo(writer.GetXmlWriter());
	}
}
