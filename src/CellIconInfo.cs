/*
 * A value-type pair of cell icon and index, where NoCellIcon means no icon; Default is set through
 * Reset rather than left as the zero value.
 */
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal struct CellIconInfo
{
	internal static readonly CellIconInfo Default;

	internal Icon icon;

	internal int index;

	static CellIconInfo()
	{
		Default = default(CellIconInfo);
		Default.Reset();
	}

	[SpecialName]
	internal bool HasIcon()
	{
		return icon != Icon.NoCellIcon;
	}

	internal void CopyFrom(CellIconInfo other)
	{
		icon = other.icon;
		this.index = other.index;
	}

	internal void Reset()
	{
		icon = Icon.NoCellIcon;
		this.index = 0;
	}
}
