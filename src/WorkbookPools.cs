/// <summary>
/// Groups the workbook's shared-item lists, one PooledList per kind of item: two blip lists,
/// borders, fills, names, area references, fonts, cell styles, cell formats, style formats,
/// differential formats and quote entries. Every list is built with the workbook's workbookSet as
/// its thrower, so an out-of-range index read on any of them is reported the same way. ReleaseAll
/// walks the lists in a fixed order and releases each item once. The defined-name list is not
/// released directly but passed to the workbook's defined-names object through 뽔. Style formats are
/// released after the cell style list and with the workbook's cell styles, so formats still
/// referenced without a style get registered there.
/// </summary>
internal class WorkbookPools
{
  internal PooledList<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection> AmkPrimaryList;
  internal PooledList<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection> AmkSecondaryList;
  internal PooledList<CellBorderSet, CellBorderSet.BorderCollection> BorderList;
  internal PooledList<Fill, Fill.FillCollection> FillList;
  internal PooledList<FormulaCore.DefinedName, FormulaCore.DefinedName.CellReferenceState> CellReferenceList;
  internal PooledList<FormulaCore.ExternalName, FormulaCore.ExternalName.NameTable2> NameList;
  internal PooledList<FormulaCore.AreaReferencePtg, FormulaCore.AreaReferencePtg.xa> AreaReferenceList;
  internal PooledList<FontRecord, FontRecord.FontTable> FontList;
  internal PooledList<CellStyleRecord, CellStyleRecord.CellStyleCollection> CellStyleList;
  internal PooledList<CellFormat, CellFormat.CellFormatCollection> CellFormatList;
  internal PooledList<CellFormat, CellFormat.CellFormatCollection> StyleFormatList;
  internal PooledList<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection> DifferentialFormatList;
  internal PooledList<FormulaCore.ExternSheetEntry, FormulaCore.ExternSheetEntry.QuoteEntry> QuoteList;
  private Workbook workbook;

  internal WorkbookPools(Workbook workbook)
  {
    this.workbook = workbook;
    꼖 thrower = workbook.workbookSet;
    AmkPrimaryList = new PooledList<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>(thrower);
    AmkSecondaryList = new PooledList<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>(thrower);
    BorderList = new PooledList<CellBorderSet, CellBorderSet.BorderCollection>(thrower);
    FillList = new PooledList<Fill, Fill.FillCollection>(thrower);
    CellReferenceList = new PooledList<FormulaCore.DefinedName, FormulaCore.DefinedName.CellReferenceState>(thrower);
    NameList = new PooledList<FormulaCore.ExternalName, FormulaCore.ExternalName.NameTable2>(thrower);
    AreaReferenceList = new PooledList<FormulaCore.AreaReferencePtg, FormulaCore.AreaReferencePtg.xa>(thrower);
    FontList = new PooledList<FontRecord, FontRecord.FontTable>(thrower);
    CellStyleList = new PooledList<CellStyleRecord, CellStyleRecord.CellStyleCollection>(thrower);
    CellFormatList = new PooledList<CellFormat, CellFormat.CellFormatCollection>(thrower);
    StyleFormatList = new PooledList<CellFormat, CellFormat.CellFormatCollection>(thrower);
    DifferentialFormatList = new PooledList<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>(thrower);
    QuoteList = new PooledList<FormulaCore.ExternSheetEntry, FormulaCore.ExternSheetEntry.QuoteEntry>(thrower);
  }

  internal void ReleaseAll()
  {
    AmkPrimaryList.ReleaseAll();
    AmkSecondaryList.ReleaseAll();
    BorderList.ReleaseAll();
    FillList.ReleaseAll();
    this.workbook.GetDefinedNamesInternal().뽔(this.CellReferenceList);
    NameList.ReleaseAll();
    AreaReferenceList.ReleaseAll();
    FontList.ReleaseAll();
    CellStyleList.ReleaseAll();
    CellFormatList.ReleaseAll();
    DifferentialFormatList.ReleaseAll();
    StyleFormatList.ReleaseAll(this.workbook.GetCellStyles());
    QuoteList.ReleaseAll();
  }
}
