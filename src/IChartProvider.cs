/*
 * Declares one interface whose single member yields a SpreadsheetGear chart.
 */
using SpreadsheetGear;
interface sg_鍰
{
	[System.Runtime.CompilerServices.SpecialName]
	SpreadsheetGear.Charts.IChart 裷();
}
