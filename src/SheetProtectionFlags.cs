using System;

/// <summary>
/// A sheet's protection options, one flag word (the sheet protection object keeps it). The allow
/// flags take the bits that callers' masks show: the row flags 셳, 식 and 쓼 are 0x94 and the
/// column flags 삾, 숨 and 쑇 are 0x4A (Worksheet.SheetState.cs); Protect's mask 0xF0007FFF covers bits 0 to 14
/// and 28 to 31, which the remaining flags take in their declared order (쳃 is all four high bits).
/// </summary>
[Flags]
internal enum SheetProtectionFlags : uint
{
	/// <summary>No option.</summary>
	None = 0,
	/// <summary>Allow formatting cells.</summary>
	AllowFormatCells = 0x1,
	/// <summary>Allow formatting columns.</summary>
	AllowFormatColumns = 0x2,
	/// <summary>Allow formatting rows.</summary>
	AllowFormatRows = 0x4,
	/// <summary>Allow inserting columns.</summary>
	AllowInsertColumns = 0x8,
	/// <summary>Allow inserting rows.</summary>
	AllowInsertRows = 0x10,
	/// <summary>Allow inserting hyperlinks.</summary>
	AllowInsertHyperlinks = 0x20,
	/// <summary>Allow deleting columns.</summary>
	AllowDeleteColumns = 0x40,
	/// <summary>Allow deleting rows.</summary>
	AllowDeleteRows = 0x80,
	/// <summary>Allow sorting.</summary>
	AllowSort = 0x100,
	/// <summary>Allow filtering.</summary>
	AllowFilter = 0x200,
	/// <summary>Allow using pivot tables.</summary>
	AllowPivotTables = 0x400,
	쟐 = 0x800,
	종 = 0x1000,
	줺 = 0x2000,
	/// <summary>User interface only.</summary>
	UserInterfaceOnly = 0x4000,
	/// <summary>Protect contents.</summary>
	ProtectContents = 0x10000000,
	/// <summary>Protect drawing objects.</summary>
	ProtectDrawingObjects = 0x20000000,
	/// <summary>Protect scenarios.</summary>
	ProtectScenarios = 0x40000000,
	/// <summary>The protection that Unprotect clears: the four bits above the allow flags
	/// (contents, drawing objects, scenarios and the top bit).</summary>
	ProtectionBits = 0xF0000000
}
