using SpreadsheetGear;

/// <summary>
/// The base of the sheets a worksheet stands in for (chart sheets, module sheets): it holds the
/// worksheet and answers the sheet members through it.
/// </summary>
internal abstract class SheetBase : ISheet, IFactoryChild
{
	/// <summary>
	/// Every sheet member below casts this field to the interface and forwards to it. No member
	/// checks it for null, so the constructor must get a worksheet.
	/// </summary>
	private readonly Worksheet owner;

	internal SheetBase(Worksheet owner)
	{
		this.owner = owner;
	}

	/// <summary>The worksheet this sheet stands for.</summary>
	internal Worksheet GetWorksheet()
	{
		return owner;
	}

	IFactory IFactoryChild.Factory => ((IFactoryChild)owner).Factory;

	/// <summary>
	/// Index, type, name and visibility all come from the worksheet, so this sheet reports the
	/// worksheet's place and type rather than its own.
	/// </summary>
	int ISheet.Index => ((ISheet)owner).Index;

	bool ISheet.IsDisposed => ((ISheet)owner).IsDisposed;

	string ISheet.Name
	{
		get { return ((ISheet)owner).Name; }
		set { ((ISheet)owner).Name = value; }
	}

	ITab ISheet.Tab => ((ISheet)owner).Tab;

	SheetType ISheet.Type => ((ISheet)owner).Type;

	SpreadsheetGear.SheetVisibility ISheet.Visible
	{
		get { return ((ISheet)owner).Visible; }
		set { ((ISheet)owner).Visible = value; }
	}

	IWorkbook ISheet.Workbook => ((ISheet)owner).Workbook;

	IWorkbookSet ISheet.WorkbookSet => ((ISheet)owner).WorkbookSet;

	ISheet ISheet.CopyAfter(ISheet sheet) => ((ISheet)owner).CopyAfter(sheet);

	ISheet ISheet.CopyBefore(ISheet sheet) => ((ISheet)owner).CopyBefore(sheet);

	void ISheet.Delete() => ((ISheet)owner).Delete();

	IRange ISheet.EvaluateRange(string formula) => ((ISheet)owner).EvaluateRange(formula);

	IRange[] ISheet.EvaluateRanges(string formula) => ((ISheet)owner).EvaluateRanges(formula);

	object ISheet.EvaluateValue(string formula) => ((ISheet)owner).EvaluateValue(formula);

	object[] ISheet.EvaluateValues(string formula) => ((ISheet)owner).EvaluateValues(formula);

	ISheet ISheet.MoveAfter(ISheet sheet) => ((ISheet)owner).MoveAfter(sheet);

	ISheet ISheet.MoveBefore(ISheet sheet) => ((ISheet)owner).MoveBefore(sheet);

	void ISheet.Select() => ((ISheet)owner).Select();
}
