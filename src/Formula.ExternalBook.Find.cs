using System;
using SpreadsheetGear;

/// <summary>
/// Lookups on the workbook's link pool that a reference's book prefix needs (ParsedReference,
/// "[Book]Sheet!A1" / "Sheet!A1"; the readable copy calc.cs calls them FindExternalBook,
/// GetSelfBook and CreateSelfBook on the workbook). No build holds their V1 bodies: written from
/// those callers.
/// </summary>
internal partial class FormulaCore
{
	internal sealed partial class AreaReferencePtg
	{
		/// <summary>
		/// Whether name names this link's book: the path it was made with, or the open workbook it
		/// points at (full name first, then short name, as the set looks books up).
		/// </summary>
		internal bool NamesBook(TextCursor name)
		{
			if (isInternal || isAddIn)
			{
				return false;
			}
			if (path.Length() != 0)
			{
				EscapedNameBuffer text = EscapedNameBuffer.EmptyValue;
				name.CopyTo(ref text);
				if (this.GetCulture().NameBuffersEqual(ref text, ref path))
				{
					return true;
				}
			}
			return book != null && (book.MatchesName(name, true) || book.MatchesName(name, false));
		}

		/// <summary>Makes this (a spare) the link of an open workbook, its sheets bound.</summary>
		private void BindBook(Workbook workbook, bool own)
		{
			book = workbook;
			isInternal = own;
			isAddIn = false;
			if (!own)
			{
				path = new EscapedNameBuffer(workbook.Name);
			}
			sheets = new AreaEndPtg[workbook.GetSheetCountInternal()];
			for (int i = 0; i < sheets.Length; i++)
			{
				sheets[i] = new AreaEndPtg(this, workbook.GetSheet(i), i);
			}
		}

		/// <summary>
		/// count sheets were inserted at first in the link's book: each gets its entry, bound to the
		/// live sheet, and the entries after them take their new places, as BindBook numbers them.
		/// </summary>
		private void InsertSheets(int first, int count)
		{
			AreaEndPtg[] entries = new AreaEndPtg[sheets.Length + count];
			Array.Copy(sheets, 0, entries, 0, first);
			Array.Copy(sheets, first, entries, first + count, sheets.Length - first);
			for (int i = first; i < first + count; i++)
			{
				entries[i] = new AreaEndPtg(this, book.GetSheet(i), i);
			}
			for (int i = first + count; i < entries.Length; i++)
			{
				entries[i].SetIndex(i);
			}
			sheets = entries;
		}

		/// <summary>
		/// Sheets first to last were removed from the link's book: their entries leave the link,
		/// numbered -1 (a gone sheet, as 䰚.QuoteEntry's helpers read it), and the entries after them
		/// take their new places.
		/// </summary>
		private void RemoveSheets(int first, int last)
		{
			AreaEndPtg[] entries = new AreaEndPtg[sheets.Length - (last - first + 1)];
			Array.Copy(sheets, 0, entries, 0, first);
			Array.Copy(sheets, last + 1, entries, first, sheets.Length - last - 1);
			for (int i = first; i <= last; i++)
			{
				sheets[i].SetIndex(-1);
			}
			for (int i = first; i < entries.Length; i++)
			{
				entries[i].SetIndex(i);
			}
			sheets = entries;
		}

		/// <summary>A sheet of the link's book moved: the entries take the book's order again, each its sheet's place.</summary>
		private void OrderSheets()
		{
			AreaEndPtg[] entries = new AreaEndPtg[sheets.Length];
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i] = FindBoundSheet(book.GetSheet(i));
				entries[i].SetIndex(i);
			}
			sheets = entries;
		}

		internal sealed partial class xa
		{
			/// <summary>
			/// Sheets first to last were removed from workbook (坪.쀉(workbook, first, last), the set's
			/// removal broadcast, after the sheet references were pulled in): the links to that open
			/// workbook drop their entries.
			/// </summary>
			internal void RemoveSheets(Workbook workbook, int first, int last)
			{
				AreaReferencePtg[] links = GetValuesOrdered();
				for (int i = 0; i < links.Length; i++)
				{
					if (links[i].book == workbook)
					{
						links[i].RemoveSheets(first, last);
					}
				}
			}

			/// <summary>
			/// A sheet of workbook moved (坪.뽔(workbook, index), the set's change broadcast, before
			/// the sheet references put their ends in order): the links to that open workbook follow.
			/// </summary>
			internal void OrderSheets(Workbook workbook)
			{
				AreaReferencePtg[] links = GetValuesOrdered();
				for (int i = 0; i < links.Length; i++)
				{
					if (links[i].book == workbook)
					{
						links[i].OrderSheets();
					}
				}
			}

			/// <summary>
			/// count sheets were inserted at first in workbook (坪.뽔(workbook, first, count), the set's
			/// insertion broadcast): the links to that open workbook take entries for them, so that a
			/// formula can name a sheet added after the link was made.
			/// </summary>
			internal void InsertSheets(Workbook workbook, int first, int count)
			{
				AreaReferencePtg[] links = GetValuesOrdered();
				for (int i = 0; i < links.Length; i++)
				{
					if (links[i].book == workbook)
					{
						links[i].InsertSheets(first, count);
					}
				}
			}

			/// <summary>
			/// The link of the book that name names: a link already in the pool, else one made for an
			/// open workbook of the set with that name; a closed book gets a link (path only, no
			/// sheets) only when create is set. Null when none. While a package is read, a number
			/// names the link of the package's externalLink part of that place (1 first).
			/// </summary>
			internal AreaReferencePtg FindBook(TextCursor name, bool create)
			{
				OpenXmlPackage package = GetWorkbookSet().GetOpenXmlPackage();
				TextCursor number = name;
				int index;
				if (package != null && package.StyleTables != null && number.TryReadInteger(out index) && number.AtEnd)
				{
					return (index >= 1 && index <= package.StyleTables.AreaReferenceList.Count) ? package.StyleTables.AreaReferenceList[index - 1] : null;
				}
				AreaReferencePtg[] links = GetValuesOrdered();
				for (int i = 0; i < links.Length; i++)
				{
					if (links[i].NamesBook(name))
					{
						return links[i];
					}
				}
				꼖 set = GetWorkbookSet();
				Workbook open = null;
				for (int pass = 0; pass < 2 && open == null; pass++)
				{
					for (int i = 0; i < set.GetWorksheetCount(); i++)
					{
						Workbook candidate = set.GetWorkbook(i);
						if (candidate.MatchesName(name, pass == 0))
						{
							open = candidate;
							break;
						}
					}
				}
				if (open != null)
				{
					AreaReferencePtg link = TakeSpare();
					link.BindBook(open, open == GetWorkbook());
					return Intern(link);
				}
				if (!create)
				{
					return null;
				}
				AreaReferencePtg closed = TakeSpare();
				EscapedNameBuffer text = EscapedNameBuffer.EmptyValue;
				name.CopyTo(ref text);
				closed.path = text;
				return Intern(closed);
			}

			/// <summary>The workbook's own link (no path, its sheets); made when create is set.</summary>
			internal AreaReferencePtg GetSelfBook(bool create)
			{
				AreaReferencePtg[] links = GetValuesOrdered();
				for (int i = 0; i < links.Length; i++)
				{
					if (links[i].isInternal && !links[i].isAddIn)
					{
						return links[i];
					}
				}
				if (!create)
				{
					return null;
				}
				AreaReferencePtg own = TakeSpare();
				own.BindBook(GetWorkbook(), true);
				return Intern(own);
			}
		}
	}
}
