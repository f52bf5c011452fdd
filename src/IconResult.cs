/*
 * Holds a chosen cell icon and an index. The static constructor builds Default through Reset, so
 * Default starts with NoCellIcon and index zero.
 */
using System;

internal struct IconResult
{
	internal static readonly IconResult Default;

	internal SpreadsheetGear.Icon Icon;

	internal int Index;

	static IconResult()
	{
		Default = new IconResult();
		Default.Reset();
	}

	internal bool HasIcon
	{
		get
		{
			return Icon != SpreadsheetGear.Icon.NoCellIcon;
		}
	}

	internal void CopyFrom(IconResult other)
	{
		Icon = other.Icon;
		Index = other.Index;
	}

	internal void Reset()
	{
		Icon = SpreadsheetGear.Icon.NoCellIcon;
		Index = 0;
	}
}
