/*
 * Collects the argument checks and usage-limit checks used across the workbook model. Validate*
 * methods throw on a bad argument. IsValid* methods return a bool and cast to uint, so a negative
 * index fails the same compare as one past the upper bound. The ToImpl overloads turn public
 * interfaces into internal implementation types: those without a name use the unchecked Cast, and
 * those with a name use CastChecked, which throws for null or foreign objects. Mutable static
 * limits, set by SetLimits from the static constructor, drive CheckLimit, CheckCellLimit and
 * ValidateSheetCount, which report overruns through ThrowLimitExceeded.
 */
using SpreadsheetGear;

internal class Validation
{
	internal const int MaxDataBlockSize = 40001;

	internal const int MaxColumnNumber = 16383;

	internal const HAlign DefaultHAlign = HAlign.General;

	internal const VAlign DefaultVAlign = VAlign.Top;

	internal const ValueError NullValueError = ValueError.Null;

	internal const HAlign DistributedHAlign = HAlign.Distributed;

	internal const VAlign DistributedVAlign = VAlign.Distributed;

	internal const ValueError NotAvailableError = ValueError.NA;

	internal const int MaxCellTextLength = 32767;

	internal const int MaxFormulaLength = 32767;

	internal const int MaxValueLength = 32767;

	internal const int MaxTextLength = 32767;

	internal const int MaxRecordLength = 32767;

	/// <summary>
	/// This is the bound used by every column check in this class, and it equals MaxColumnNumber.
	/// ColumnCount (16384) is the matching count.
	/// </summary>
	internal const int LastColumn = 16383;

	/// <summary>
	/// Free-use limits. These are set by SetLimits, which the static constructor runs in restricted
	/// mode before any member is used.
	/// </summary>
	internal static int ColumnLimit;

	/// <summary>
	/// This is the backing field for RowLimit. It is written only through that property, which
	/// keeps RowLimitDoubled in step.
	/// </summary>
	private static int rowLimit;

	/// <summary>
	/// Kept equal to twice RowLimit by the RowLimit setter; do not assign it directly.
	/// </summary>
	internal static int RowLimitDoubled;

	/// <summary>
	/// This is the upper bound read by ValidateSheetCount. It is 10 under free use and
	/// MaxSheetCount (65531) otherwise.
	/// </summary>
	internal static int SheetLimit;

	/// <summary>
	/// This is 3 under free use and int.MaxValue otherwise.
	/// </summary>
	internal static int WorkbookLimit;

	internal const int ColumnCount = 16384;

	internal const double MaxColumnPoints = 16383.9990234375;

	internal const int UpperByteMask = 65280;

	internal const int MaxRecordDataSize = 8180;

	internal const int MaxByteValue = 255;

	internal const int MaxUInt16Value = 65535;

	internal const int Max12BitValue = 4095;

	internal const int MaxShortStringLength = 255;

	internal const int MaxFiveDigitValue = 99999;

	internal const int SignificantDigits = 15;

	internal const int RoundTripDigits = 17;

	internal const int MaxOutlineLevel = 7;

	internal const int MaxStyleCount = 65535;

	internal const int MaxFontCount = 65535;

	internal const int MaxNameCount = 65535;

	internal const int PageSize = 4096;

	internal const int MaxIndentLevel = 255;

	/// <summary>
	/// This is the zero-based last row index, used by every row check here. RowCountLimit is the
	/// matching count of 1048576.
	/// </summary>
	internal const int MaxRowIndex = 1048575;

	internal const int RowCountLimit = 1048576;

	internal const double MaxRowPoints = 1048575.99609375;

	internal const int MaxSheetIndex = 65530;

	internal const int MaxSheetNameLength = 31;

	internal const int MaxFormatLength = 255;

	internal const int ByteRange = 256;

	internal const int AsciiUpperA = 65;

	/// <summary>
	/// This is one more than MaxSheetIndex, so a count of 65531 covers indices 0 to 65530.
	/// </summary>
	internal const int MaxSheetCount = 65531;

	internal const int MaxLegacyArguments = 30;

	internal const int Max12BitIndex = 4095;

	internal const int MaxUInt16Index = 65535;

	internal const int MaxCommentCount = 65535;

	internal const int MinSheetIndex = 1;

	internal const int MaxRowIndexCount = 1048575;

	internal static void ValidateSheetName(string name)
	{
		// Names must be 1 to 31 characters long. A single quote is allowed only inside a name,
		// never as its first or last character.
		bool flag = name != null && name.Length >= 1 && name.Length <= MaxSheetNameLength;
		// A null or empty name already fails here, so the loop below never runs on a null string.
		if (flag)
		{
			// The loop keeps scanning after a bad character, but flag only ever goes from true to
			// false, so a single bad character decides the result.
			for (int i = 0; i < name.Length; i++)
			{
				switch (name[i])
				{
				case '\0':
				case '\u0003':
				case '*':
				case '/':
				case ':':
				case '?':
				case '[':
				case '\\':
				case ']':
					flag = false;
					break;
				case '\'':
					// For example, "It's" passes, while "'Sales" and "Sales'" both fail.
					if (i == 0 || i == name.Length - 1)
					{
						flag = false;
					}
					break;
				}
			}
		}
		if (!flag)
		{
			// One message covers every failure, so the caller cannot tell which rule was broken.
			throw new System.ArgumentException(string.Format("Sheet names must be between 1 and {0} characters long, may not start or end with a single quote (') character, and may not contain any of the following characters:\r\n\r\n    [ ] * / : ? or \\", MaxSheetNameLength));
		}
	}

	internal static void ValidateBordersIndex(BordersIndex index, bool edgesOnly)
	{
		// With edgesOnly, only indices 0 to 5 are accepted; otherwise 0 to 7.
		if ((int)index < 0 || (int)index > (edgesOnly ? 5 : 7))
		{
			throw new System.ArgumentOutOfRangeException("BordersIndex");
		}
	}

	internal static void ValidateColumnWidth(double width)
	{
		// Both bounds are inclusive, so 0.0 and 255.0 are accepted.
		if (width < 0.0 || width > 255.0)
		{
			throw new System.ArgumentOutOfRangeException("Width must be between 0.0 and 255.0");
		}
	}

	internal static void ValidateRowHeight(double height)
	{
		// Both bounds are inclusive, so 0.0 and 409.0 points are accepted.
		if (height < 0.0 || height > 409.0)
		{
			throw new System.ArgumentOutOfRangeException("Height must be between 0.0 and 409.0");
		}
	}

	internal static void ValidateCellTextLength(int length)
	{
		if (length < 0 || length > MaxCellTextLength)
		{
			throw new System.ArgumentOutOfRangeException("Cell text length cannot exceed " + MaxCellTextLength.ToString() + ".");
		}
	}

	internal static void ValidateColumn(int column)
	{
		if (column < 0 || column > LastColumn)
		{
			throw new System.ArgumentOutOfRangeException("Column must be between 0 and " + LastColumn.ToString() + ".");
		}
	}

	internal static void ValidateColumns(int firstColumn, int lastColumn)
	{
		// Also rejects a reversed range, where firstColumn is greater than lastColumn.
		if (firstColumn < 0 || firstColumn > lastColumn || lastColumn > LastColumn)
		{
			throw new System.ArgumentOutOfRangeException("Columns must be between 0 and " + LastColumn.ToString() + ".");
		}
	}

	/// <summary>
	/// Only the alpha channel is checked. Any red, green and blue values pass as long as A is 255.
	/// </summary>
	internal static void ValidateColor(Color color)
	{
		if (color.A != 255)
		{
			throw new System.ArgumentOutOfRangeException("Color must have an alpha component of 255.");
		}
	}

	/// <summary>
	/// This returns false for null, for an empty name and for one longer than 255 characters.
	/// ValidateFontName relies on it to decide whether to throw.
	/// </summary>
	internal static bool IsValidFontName(string name)
	{
		return name != null && name.Length >= 1 && name.Length <= 255;
	}

	internal static void ValidateFontName(string name)
	{
		if (!IsValidFontName(name))
		{
			throw new System.ArgumentException("Invalid font name.");
		}
	}

	internal static void ValidateFontHeight(double height)
	{
		// The range 1.0 to 65535.0 is inclusive. The message formats the bounds as whole numbers.
		if (height < 1.0 || height > 65535.0)
		{
			throw new System.ArgumentOutOfRangeException(string.Format("Font height must be between {0} and {1}.", 1, 65535));
		}
	}

	internal static void ValidateFormulaLength(int length)
	{
		// A length of exactly 32767 is accepted.
		if (length > MaxFormulaLength)
		{
			throw new System.ArgumentException(string.Format("Formula length cannot exceed {0} characters.", MaxFormulaLength));
		}
	}

	internal static void ValidateIndentLevel(int level)
	{
		if (level < 0 || level > MaxIndentLevel)
		{
			throw new System.ArgumentException(string.Format("Indent level cannot be less than zero or greater than {0}.", MaxIndentLevel));
		}
	}

	internal static void ValidateNotNull(object value)
	{
		if (value == null)
		{
			// The exception is thrown with no parameter name.
			throw new System.ArgumentNullException();
		}
	}

	/// <summary>
	/// For example, 128 masks to 0, which differs from 128, so it throws. 127 masks to itself and
	/// passes.
	/// </summary>
	internal static void ValidatePattern(Pattern pattern)
	{
		// Any bit above the low seven makes the pattern invalid.
		if ((pattern & (Pattern)127) != pattern)
		{
			throw new System.ArgumentOutOfRangeException("Invalid pattern.");
		}
	}

	internal static void ValidateCell(int row, int column)
	{
		// The row is checked first, so a call that is bad in both coordinates reports the row
		// error.
		ValidateRow(row);
		ValidateColumn(column);
	}

	/// <summary>
	/// Unlike IsValidCells, this does not require first to be no greater than last.
	/// </summary>
	internal static void ValidateCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		ValidateRow(firstRow);
		ValidateRow(lastRow);
		ValidateColumn(firstColumn);
		ValidateColumn(lastColumn);
	}

	/// <summary>
	/// This is an unchecked downcast through object. A foreign implementation throws
	/// InvalidCastException, and null passes through as null.
	/// </summary>
	internal static TImpl Cast<TInterface, TImpl>(TInterface source) where TInterface : class, SpreadsheetGear.IFactoryChild where TImpl : class, TInterface
	{
		return (TImpl)(object)source;
	}

	/// <summary>
	/// Accepts only the library's own implementation type. Anything else, including null, goes to
	/// ThrowUnsupported, which always throws. Its return value is never actually produced.
	/// </summary>
	internal static TImpl CastChecked<TInterface, TImpl>(TInterface source, string name = null) where TInterface : class, SpreadsheetGear.IFactoryChild where TImpl : class, TInterface
	{
		TImpl result;
		// The type pattern is false for null, so a null source also reaches ThrowUnsupported.
		if ((object)source is TImpl impl)
		{
			result = impl;
		}
		else
		{
			result = Validation.ThrowUnsupported<TInterface, TImpl>(source, name);
		}
		return result;
	}

	private static TImpl ThrowUnsupported<TInterface, TImpl>(TInterface source, string name = null) where TInterface : class, SpreadsheetGear.IFactoryChild where TImpl : class, TInterface
	{
		// A null source throws ArgumentNullException. A foreign object instead gets a message
		// naming the factory and assembly that created it.
		if (source != null)
		{
			// With no name given, the message names the value 'Objects'.
			if (name == null)
			{
				name = "Objects";
			}
			// The message is built from the foreign object's Factory, which is read only on this
			// non-null path.
			throw new System.InvalidOperationException($"{typeof(Validation).Assembly.GetName().Name}.dll cannot use '{name}' which " + $"implements {typeof(TInterface).FullName} and is created by {source.Factory.GetType().FullName} from {source.Factory.GetType().Assembly.GetName().Name}.dll.");
		}
		// A null source with no name yields an exception whose parameter name is null.
		throw new System.ArgumentNullException(name);
	}

	/// <summary>
	/// The unnamed ToImpl overloads use Cast. The named ones use CastChecked, which reports that
	/// name when the cast fails.
	/// </summary>
	internal static Worksheet.CellRange ToImpl(SpreadsheetGear.IRange range)
	{
		return Cast<SpreadsheetGear.IRange, Worksheet.CellRange>(range);
	}

	internal static Worksheet.CellRange ToImpl(SpreadsheetGear.IRange range, string name)
	{
		return CastChecked<SpreadsheetGear.IRange, Worksheet.CellRange>(range, name);
	}

	internal static ShapeRange ToImpl(SpreadsheetGear.Shapes.IShapeRange shapeRange)
	{
		return Cast<SpreadsheetGear.Shapes.IShapeRange, ShapeRange>(shapeRange);
	}

	internal static ShapeFactory.ShapeImpl ToImpl(SpreadsheetGear.Shapes.IShape shape, string name)
	{
		return CastChecked<SpreadsheetGear.Shapes.IShape, ShapeFactory.ShapeImpl>(shape, name);
	}

	internal static ChartImpl ToImpl(SpreadsheetGear.Charts.IChart chart, string name)
	{
		return CastChecked<SpreadsheetGear.Charts.IChart, ChartImpl>(chart, name);
	}

	internal static ShapeRange ToImpl(SpreadsheetGear.Shapes.IShapeRange shapeRange, string name)
	{
		return CastChecked<SpreadsheetGear.Shapes.IShapeRange, ShapeRange>(shapeRange, name);
	}

	internal static void ValidateSheet(SpreadsheetGear.ISheet sheet, string name)
	{
		// A sheet is accepted only if its Factory is the same instance that 꼖.GetFactory() returns;
		// reference identity is compared, not type.
		if (sheet == null || (object)sheet.Factory != (object)꼖.GetFactory())
		{
			// This call is made only for its exception: a null sheet gets ArgumentNullException,
			// and a sheet from another factory gets InvalidOperationException.
			ThrowUnsupported<SpreadsheetGear.ISheet, SpreadsheetGear.ISheet>(sheet, name);
		}
	}

	internal static ChartSheetImpl ToImpl(SpreadsheetGear.IChartSheet chartSheet)
	{
		return Cast<SpreadsheetGear.IChartSheet, ChartSheetImpl>(chartSheet);
	}

	internal static ChartSheetImpl ToImpl(SpreadsheetGear.IChartSheet chartSheet, string name)
	{
		return CastChecked<SpreadsheetGear.IChartSheet, ChartSheetImpl>(chartSheet, name);
	}

	internal static Worksheet ToImpl(SpreadsheetGear.IWorksheet worksheet)
	{
		return Cast<SpreadsheetGear.IWorksheet, Worksheet>(worksheet);
	}

	internal static Worksheet ToImpl(SpreadsheetGear.IWorksheet worksheet, string name)
	{
		return CastChecked<SpreadsheetGear.IWorksheet, Worksheet>(worksheet, name);
	}

	internal static Workbook ToImpl(SpreadsheetGear.IWorkbook workbook)
	{
		return Cast<SpreadsheetGear.IWorkbook, Workbook>(workbook);
	}

	internal static Workbook ToImpl(SpreadsheetGear.IWorkbook workbook, string name)
	{
		return CastChecked<SpreadsheetGear.IWorkbook, Workbook>(workbook, name);
	}

	internal static 꼖 ToImpl(SpreadsheetGear.IWorkbookSet workbookSet)
	{
		return Cast<SpreadsheetGear.IWorkbookSet, 꼖>(workbookSet);
	}

	internal static 꼖 ToImpl(SpreadsheetGear.IWorkbookSet workbookSet, string name)
	{
		return CastChecked<SpreadsheetGear.IWorkbookSet, 꼖>(workbookSet, name);
	}

	internal static void ValidateRow(int row)
	{
		// Valid rows are 0 to 1048575 inclusive.
		if (row < 0 || row > MaxRowIndex)
		{
			throw new System.ArgumentOutOfRangeException("Row must be between 0 and " + MaxRowIndex.ToString() + ".");
		}
	}

	internal static void ValidateSheetIndex(int index)
	{
		// Valid indices are 0 to 65530 inclusive, so the largest index is one less than
		// MaxSheetCount.
		if (index < 0 || index > MaxSheetIndex)
		{
			throw new System.ArgumentOutOfRangeException("Sheet index must be between 0 and " + MaxSheetIndex.ToString() + ".");
		}
	}

	internal static void ValidateSheetCount(int count)
	{
		if (count < 1 || count > SheetLimit)
		{
			// Counts above the free limit but still within the format maximum of 65531 get the
			// free-use error. Zero, negative counts and counts above 65531 get a range error.
			if (count > SheetLimit && count <= Validation.MaxSheetCount)
			{
				ThrowLimitExceeded();
			}
			// For example, under free use SheetLimit is 10. A count of 11 reaches
			// ThrowLimitExceeded above, while 0 or 70000 ends here, and the message quotes the
			// current SheetLimit.
			throw new System.ArgumentOutOfRangeException("Number of sheets must be between 1 and " + SheetLimit.ToString() + ".");
		}
	}

	/// <summary>
	/// Null becomes "". Strings longer than 65535 characters are rejected.
	/// </summary>
	internal static string ValidateString(string text)
	{
		string result;
		if (text != null)
		{
			// A string of exactly 65535 characters is still accepted.
			if (text.Length > 65535)
			{
				throw new System.ArgumentException("String is too long.");
			}
			result = text;
		}
		else
		{
			result = "";
		}
		return result;
	}

	internal static bool IsAllColumns(int firstColumn, int lastColumn)
	{
		// This is true only when the range spans every column index, 0 to 16383.
		return lastColumn == LastColumn && firstColumn == 0;
	}

	internal static bool IsAllRows(int firstRow, int lastRow)
	{
		// This is true only when the range spans every row index, 0 to 1048575.
		return lastRow == MaxRowIndex && firstRow == 0;
	}

	internal static bool IsValidCalculation(Calculation calculation)
	{
		// This is a range test over the enum values, so any value numerically between Automatic
		// and SemiAutomatic passes.
		return calculation >= Calculation.Automatic && calculation <= Calculation.SemiAutomatic;
	}

	internal static bool IsValidReferenceStyle(ReferenceStyle referenceStyle)
	{
		return referenceStyle == ReferenceStyle.A1 || referenceStyle == ReferenceStyle.R1C1;
	}

	/// <summary>
	/// The uint cast folds the negative check into a single compare, since -1 becomes 4294967295,
	/// which exceeds the bound.
	/// </summary>
	internal static bool IsValidColumn(int column)
	{
		return (uint)column <= LastColumn;
	}

	internal static bool IsValidColumns(int firstColumn, int lastColumn)
	{
		// For example, 5 and 3 fail the first compare. -1 and 3 also fail, because -1 as uint is
		// far above 3.
		return (uint)firstColumn <= (uint)lastColumn && (uint)lastColumn <= LastColumn;
	}

	internal static bool IsValidColumnCount(int count)
	{
		// A count may equal 16384, one more than the last valid column index.
		return (uint)count <= ColumnCount;
	}

	internal static bool IsValidHAlign(HAlign align)
	{
		return align >= HAlign.General && align <= HAlign.Distributed;
	}

	internal static bool IsValidVAlign(VAlign align)
	{
		return align >= VAlign.Top && align <= VAlign.Distributed;
	}

	internal static bool IsValidValueError(ValueError error)
	{
		return error >= ValueError.Null && error <= ValueError.NA;
	}

	internal static bool IsSupportedKind(FormulaCore.FormulaValueKind kind)
	{
		// Any kind not listed here returns false.
		switch (kind)
		{
		case FormulaCore.FormulaValueKind.Empty:
		case FormulaCore.FormulaValueKind.Number:
		case FormulaCore.FormulaValueKind.Text:
		case FormulaCore.FormulaValueKind.Logical:
		case FormulaCore.FormulaValueKind.Error:
		case FormulaCore.FormulaValueKind.CellReference:
		case FormulaCore.FormulaValueKind.AreaReference:
		case FormulaCore.FormulaValueKind.얱:
		case FormulaCore.FormulaValueKind.왦:
		case FormulaCore.FormulaValueKind.Array:
		case FormulaCore.FormulaValueKind.쟐:
			return true;
		default:
			return false;
		}
	}

	internal static bool IsValidCode(int code)
	{
		return SpreadsheetGear.ColorIndexConverter.IsPaletteOrAutomatic(code);
	}

	internal static bool IsValidCell(int row, int column)
	{
		// This uses the same unsigned compare as IsValidColumn, applied to both coordinates.
		return (uint)row <= MaxRowIndex && (uint)column <= LastColumn;
	}

	internal static bool IsValidCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Unlike ValidateCells, this also rejects a reversed row range or column range.
		return (uint)firstRow <= (uint)lastRow && (uint)lastRow <= MaxRowIndex && (uint)firstColumn <= (uint)lastColumn && (uint)lastColumn <= LastColumn;
	}

	internal static bool IsValidRow(int row)
	{
		return (uint)row <= MaxRowIndex;
	}

	internal static bool IsValidRows(int firstRow, int lastRow)
	{
		return (uint)firstRow <= (uint)lastRow && (uint)lastRow <= MaxRowIndex;
	}

	internal static bool IsValidRowCount(int count)
	{
		// Accepts 0 to 1048576, so a count may be one more than MaxRowIndex.
		return (uint)count <= RowCountLimit;
	}

	internal static void CheckLimit(int value, int limit)
	{
		// This throws once value reaches the limit, not only past it. With a limit of 3, a value
		// of 3 throws.
		if (value >= limit)
		{
			ThrowLimitExceeded();
		}
	}

	internal static void CheckCellLimit(int row, int column)
	{
		// Each difference goes negative when its index reaches its limit, and OR-ing them keeps
		// the sign bit if either does. With RowLimit 1000, row 1000 gives 999 - 1000 = -1, which
		// throws.
		if ((RowLimit - 1 - row | ColumnLimit - 1 - column) < 0)
		{
			ThrowLimitExceeded();
		}
	}

	/// <summary>
	/// Every process starts under the free-use limits.
	/// </summary>
	static Validation()
	{
		// The static fields default to zero. Without this call, CheckLimit with any non-negative
		// value against a zero limit would throw.
		SetLimits(true);
	}

	internal static void RestoreFreeLimits()
	{
		// This has the same effect as the static constructor: it reapplies the free-use values
		// after a call to SetLimits(false).
		SetLimits(true);
	}

	internal static void ThrowLimitExceeded()
	{
		// The message is fixed text. It does not reflect the current limit values.
		throw new System.InvalidOperationException("\nSpreadsheetGear:  Free use is limited to 1,000 rows x 100 columns x 10 worksheets x 3 workbooks. Visit https://www.vendor.example/downloads/signed-license for more information.");
	}

	/// <summary>
	/// true applies the free-use limits of 3 workbooks, 10 sheets, 100 columns and 1000 rows. false
	/// applies the format maximums, with no practical workbook limit.
	/// </summary>
	internal static void SetLimits(bool limited)
	{
		if (limited)
		{
			WorkbookLimit = 3;
			SheetLimit = 10;
			ColumnLimit = 100;
			// This is set through the property, so RowLimitDoubled becomes 2000.
			RowLimit = 1000;
		}
		else
		{
			// With int.MaxValue as the limit, CheckLimit throws only for a value equal to
			// int.MaxValue.
			WorkbookLimit = int.MaxValue;
			SheetLimit = Validation.MaxSheetCount;
			// ColumnCount and RowCountLimit are counts, so CheckCellLimit then accepts column
			// indices up to 16383 and row indices up to 1048575.
			ColumnLimit = Validation.ColumnCount;
			RowLimit = Validation.RowCountLimit;
		}
	}

	internal static int RowLimit
	{
		get
		{
			return rowLimit;
		}
		set
		{
			// Setting the row limit also updates RowLimitDoubled, so the two always change
			// together.
			rowLimit = value;
			// The largest value set in this class, 1048576, doubles to 2097152.
			RowLimitDoubled = value * 2;
		}
	}
}
