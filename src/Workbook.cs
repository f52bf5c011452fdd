using System;
using System.Collections;
using SpreadsheetGear;
using SpreadsheetGear.Data.Core.Icons;

/// <summary>
/// A workbook: its worksheets in tab order, and its place in the workbook set. It is the calculation
/// parent of its sheets (戅 passes it as their 鲴), below the set's engine.
/// </summary>
internal partial class 坪 : 鲴, IWorkbook
{
	/// <summary>
	/// Workbooks open in the process; the licence reset refuses while any is open.
	/// </summary>
	private static int openCount;

	private static readonly Worksheet[] emptySheets = new Worksheet[0];

	internal readonly 꼖 workbookSet;

	private string name;

	private string fullName;

	private readonly bool displayWaitScreen;

	private Worksheet[] sheets = emptySheets;

	private int sheetCount;

	private readonly SheetCollection sheetCollection;

	private IIconSets iconSets;

	private bool isOpen;

	internal bool SaveLinkValues;

	internal bool isEncrypted;

	/// <summary>
	/// A workbook of the set, named name; the set adds it, then calls CompleteOpen.
	/// </summary>
	internal 坪(꼖 workbookSet, string name, bool displayWaitScreen)
		: base(workbookSet, (鲴)workbookSet.calcEngine, 鵩.식)
	{
		this.workbookSet = workbookSet;
		this.name = fullName = name;
		this.displayWaitScreen = displayWaitScreen;
		sheetCollection = new SheetCollection(this);
	}

	internal static int GetOpenCount()
	{
		return openCount;
	}

	/// <summary>
	/// Runs once the set holds the workbook. A workbook that no reader filled gets the set's
	/// SheetsInNewWorkbook worksheets; the workbook then counts as open.
	/// </summary>
	internal void CompleteOpen()
	{
		if (sheetCount == 0)
		{
			for (int i = 0; i < workbookSet.SheetsInNewWorkbook; i++)
			{
				뽔(i, SheetType.Worksheet);
			}
		}
		if (!isOpen)
		{
			isOpen = true;
			openCount++;
		}
	}

	/// <summary>
	/// Inserts a new sheet of the given type at index, named with the first free "SheetN"; the
	/// sheets after it move up one place.
	/// </summary>
	internal Worksheet 뽔(int index, SheetType type)
	{
		Worksheet sheet = new Worksheet(this, index);
		sheet.Initialize(GetUniqueSheetName(), SpreadsheetGear.SheetVisibility.Visible);
		sheet.ChangeSheetType(type);
		if (sheetCount == sheets.Length)
		{
			Array.Resize(ref sheets, sheetCount + 4);
		}
		Array.Copy(sheets, index, sheets, index + 1, sheetCount - index);
		sheets[index] = sheet;
		sheetCount++;
		for (int i = index + 1; i < sheetCount; i++)
		{
			sheets[i].SetCachedRowIndex(i);
		}
		return sheet;
	}

	private string GetUniqueSheetName()
	{
		for (int id = 1; ; id++)
		{
			string sheetName = "Sheet" + id;
			if (sheetCollection[sheetName] == null)
			{
				return sheetName;
			}
		}
	}

	/// <summary>
	/// Leaves the workbook set; the workbook no longer counts as open.
	/// </summary>
	internal void Close()
	{
		workbookSet.RemoveWorkbook(this);
		if (isOpen)
		{
			isOpen = false;
			openCount--;
		}
	}

	/// <summary>
	/// Whether name is this workbook's full name (useFullName) or its short name; case is ignored.
	/// The set tries full names first, then short names.
	/// </summary>
	internal bool 뽔(string name, bool useFullName)
	{
		return string.Equals(useFullName ? fullName : this.name, name, StringComparison.OrdinalIgnoreCase);
	}

	internal bool 뽔(EscapedNameBuffer name, bool useFullName)
	{
		return 뽔(name.ToString(), useFullName);
	}

	internal bool Date1904 { get; set; }

	public IWorkbookSet WorkbookSet => workbookSet;

	public string FullName => fullName;

	internal SheetCollection Sheets => sheetCollection;

	ISheets IWorkbook.Sheets => sheetCollection;

	public IWorksheets Worksheets => sheetCollection;

	public IIconSets IconSets => iconSets ?? (iconSets = new IconReference.IconSetEntry.IconSetCollection());

	internal int GetSheetCountInternal()
	{
		return sheetCount;
	}

	internal Worksheet 식(int index)
	{
		return sheets[index];
	}

	internal CalcEngine ḥ()
	{
		return workbookSet.calcEngine;
	}

	internal 霌 GetWorkbookSetCulture()
	{
		return workbookSet.GetLocale();
	}

	/// <summary>
	/// The sheets of one workbook by index or by name; names match without regard to case.
	/// </summary>
	internal class SheetCollection : ISheets, IWorksheets
	{
		private readonly 坪 workbook;

		internal SheetCollection(坪 workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// The sheet as callers of ISheet see it.
		/// </summary>
		internal static ISheet 뽔(Worksheet sheet)
		{
			return sheet;
		}

		public int Count => workbook.sheetCount;

		public ISheet this[int index] => workbook.sheets[index];

		IWorksheet IWorksheets.this[int index] => workbook.sheets[index];

		internal ISheet this[string name]
		{
			get
			{
				for (int i = 0; i < workbook.sheetCount; i++)
				{
					if (string.Equals(workbook.sheets[i].Name, name, StringComparison.OrdinalIgnoreCase))
					{
						return workbook.sheets[i];
					}
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			ISheet[] snapshot = new ISheet[workbook.sheetCount];
			Array.Copy(workbook.sheets, snapshot, workbook.sheetCount);
			return snapshot.GetEnumerator();
		}
	}
}
