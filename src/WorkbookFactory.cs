/// <summary>
/// Creates workbook sets and workbooks through the single object in Instance; the static
/// CreateWorkbookSet helpers go through GetFactory to the explicit IInternalFactory methods. Each
/// of those methods first calls Factory.CheckFramework, then constructs a new 꼖, passing the
/// culture when one is given. GetWorkbookSet returns that object, while GetWorkbook takes its
/// GetWorkbooks collection and either adds a blank workbook or opens the named file, so every
/// workbook made here gets a fresh 꼖 of its own. The constructor is private, so Instance is the
/// only object the class creates.
/// </summary>
internal class WorkbookFactory:SpreadsheetGear.Factory,IInternalFactory,SpreadsheetGear.IFactory
{
internal static IInternalFactory GetFactory()
{return Instance;}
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
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook()
{
SpreadsheetGear.Factory.CheckFramework()
;
return
((SpreadsheetGear.IWorkbooks)
new
꼖()
.
GetWorkbooks())
.
Add()
;
}
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook(System.Globalization.CultureInfo culture)
{
SpreadsheetGear.Factory.CheckFramework()
;
return
((SpreadsheetGear.IWorkbooks)
new
꼖
(
culture
)
.
GetWorkbooks())
.
Add()
;
}
SpreadsheetGear.IWorkbook IInternalFactory.GetWorkbook(string fileName)
{
SpreadsheetGear.Factory.CheckFramework()
;
return
((SpreadsheetGear.IWorkbooks)
new
꼖()
.
GetWorkbooks())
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
((SpreadsheetGear.IWorkbooks)
new
꼖
(
culture
)
.
GetWorkbooks())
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
꼖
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
꼖
(
culture
)
;
}
internal static readonly WorkbookFactory
Instance=new WorkbookFactory();}
/// <summary>
/// What WorkbookFactory offers to Factory's static members.
/// </summary>
internal interface IInternalFactory
{
SpreadsheetGear.IWorkbook GetWorkbook();
SpreadsheetGear.IWorkbook GetWorkbook(System.Globalization.CultureInfo culture);
SpreadsheetGear.IWorkbook GetWorkbook(string fileName);
SpreadsheetGear.IWorkbook GetWorkbook(string fileName,System.Globalization.CultureInfo culture);
SpreadsheetGear.IWorkbookSet GetWorkbookSet();
SpreadsheetGear.IWorkbookSet GetWorkbookSet(System.Globalization.CultureInfo culture);
}
