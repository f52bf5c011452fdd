/*
 * Int enum where 親 and 詝 both equal 1, and 謐 and 诃 follow as 2 and 3.
 */
using SpreadsheetGear;
internal enum sg_濇 : int
{
	裷,
	親,
	詝 = 1,
	謐,
	诃
}
