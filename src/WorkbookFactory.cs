/// <summary>
/// Single shared factory; every workbook set and workbook made here runs the framework check before
/// construction.
/// </summary>
internal class WorkbookFactory:SpreadsheetGear.Factory,IInternalFactory,SpreadsheetGear.IFactory
{
internal static IInternalFactory GetFactory()
{return Instance;}
/// <summary>
/// Goes through the shared instance so all static creation uses the same checked path.
/// </summary>
internal static SpreadsheetGear.IWorkbookSet CreateWorkbookSet()
{
return
GetFactory()
.
GetWorkbookSet()
;
}
internal static SpreadsheetGear.IWorkbookSet CreateWorkbookSet(System.Globalization.CultureInfo culture)
{
return
GetFactory()
.
GetWorkbookSet
(
culture
)
;
}
private WorkbookFactory()
{}
/// <summary>
/// Each call builds a new workbook set holding just the one new workbook.
/// </summary>
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook()
{
SpreadsheetGear.Factory.CheckFramework()
;
return
new
WorkbookSet()
.
GetWorkbooks()
.
Add()
;
}
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook(System.Globalization.CultureInfo culture)
{
SpreadsheetGear.Factory.CheckFramework()
;
return
new
WorkbookSet
(
culture
)
.
GetWorkbooks()
.
Add()
;
}
/// <summary>
/// Opening happens inside a new workbook set, so a failure to open leaves no workbook behind in any
/// existing set.
/// </summary>
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook(string fileName)
{
SpreadsheetGear.Factory.CheckFramework()
;
return
new
WorkbookSet()
.
GetWorkbooks()
.
Open
(
fileName
)
;
}
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook(string fileName,System.Globalization.CultureInfo culture)
{
SpreadsheetGear.Factory.CheckFramework()
;
return
new
WorkbookSet
(
culture
)
.
GetWorkbooks()
.
Open
(
fileName
)
;
}
SpreadsheetGear.IWorkbookSet IInternalFactory.GetWorkbookSet()
{
SpreadsheetGear.Factory.CheckFramework()
;
return
new
WorkbookSet
(
)
;
}
SpreadsheetGear.IWorkbookSet IInternalFactory.GetWorkbookSet(System.Globalization.CultureInfo culture)
{
SpreadsheetGear.Factory.CheckFramework()
;
return
new
WorkbookSet
(
culture
)
;
}
internal static readonly WorkbookFactory
Instance=new WorkbookFactory();}
