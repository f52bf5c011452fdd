/*
 * Static argument checks and limits. Validate methods throw ArgumentException or
 * ArgumentOutOfRangeException on bad input, while IsValid methods return a bool for the same kind
 * of check. Row and column bounds are fixed constants of the grid. maxRows, maxColumns, maxSheets
 * and maxWorkbooks are mutable limits that the static constructor sets to the lower values and
 * SetLimits(false) raises. Checks against these limits throw InvalidOperationException through
 * ThrowLimitExceeded instead of an argument exception.
 */
using System;
using SpreadsheetGear;

internal class Validation
{
    /// <summary>
    /// These limits are set by SetLimits, which the static constructor runs with true before any
    /// member is used.
    /// </summary>
    internal static int maxColumns;

    private static int maxRows;

    /// <summary>
    /// SetMaxRows keeps this at twice maxRows; assign rows only through SetMaxRows so the two stay
    /// in step.
    /// </summary>
    internal static int maxRowsTwice;

    internal static int maxSheets;

    internal static int maxWorkbooks;

    /// <summary>
    /// Accepts 1 to 31 characters, none of them among the characters in the switch below; a single
    /// quote is allowed only inside the name, so "a'b" passes and "'ab" fails.
    /// </summary>
    internal static void ValidateSheetName(string name)
    {
        bool valid = name != null && name.Length >= 1 && (name.Length <= 31);
        if (valid)
        {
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
                        valid = false;
                        break;
                    case '\'':
                        if (i == 0 || i == name.Length - 1)
                        {
                            valid = false;
                        }
                        break;
                }
            }
        }
        if (!valid)
        {
            throw new ArgumentException(string.Format("Sheet names must be between 1 and {0} characters long, may not start or end with a single quote (') character, and may not contain any of the following characters:\r\n\r\n    [ ] * / : ? or \\", 31));
        }
    }

    /// <summary>
    /// Relies on the enum's order: values from EdgeLeft through InsideHorizontal pass when
    /// edgesAndInsideOnly is true, and values through DiagonalUp pass otherwise.
    /// </summary>
    internal static void ValidateBordersIndex(BordersIndex index, bool edgesAndInsideOnly)
    {
        if (index < BordersIndex.EdgeLeft || index > (edgesAndInsideOnly ? BordersIndex.InsideHorizontal : BordersIndex.DiagonalUp))
        {
            throw new ArgumentOutOfRangeException("BordersIndex");
        }
    }

    internal static void ValidateColumnWidth(double width)
    {
        if (width < 0.0 || width > 255.0)
        {
            throw new ArgumentOutOfRangeException("Width must be between 0.0 and 255.0");
        }
    }

    internal static void ValidateRowHeight(double height)
    {
        if (height < 0.0 || height > 409.0)
        {
            throw new ArgumentOutOfRangeException("Height must be between 0.0 and 409.0");
        }
    }

    internal static void ValidateTextLength(int length)
    {
        if (length < 0 || length > 32767)
        {
            throw new ArgumentOutOfRangeException("Cell text length cannot exceed " + 32767 + ".");
        }
    }

    internal static void ValidateColumn(int column)
    {
        if (column < 0 || column > 16383)
        {
            throw new ArgumentOutOfRangeException("Column must be between 0 and " + 16383 + ".");
        }
    }

    internal static void ValidateColumns(int firstColumn, int lastColumn)
    {
        if (firstColumn < 0 || firstColumn > lastColumn || lastColumn > 16383)
        {
            throw new ArgumentOutOfRangeException("Columns must be between 0 and " + 16383 + ".");
        }
    }

    internal static void ValidateColor(Color color)
    {
        if (color.A != byte.MaxValue)
        {
            throw new ArgumentOutOfRangeException("Color must have an alpha component of 255.");
        }
    }

    /// <summary>
    /// Null, empty and names over 255 characters are invalid.
    /// </summary>
    internal static bool IsValidFontName(string name)
    {
        bool result;
        if (name != null && name.Length != 0)
        {
            if (name.Length <= 255)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal static void ValidateFontName(string name)
    {
        if (!IsValidFontName(name))
        {
            throw new ArgumentException("Invalid font name.");
        }
    }

    /// <summary>
    /// The bounds are inclusive, so 1 and 65535 both pass.
    /// </summary>
    internal static void ValidateFontHeight(double height)
    {
        if (height < 1.0 || height > 65535.0)
        {
            throw new ArgumentOutOfRangeException(string.Format("Font height must be between {0} and {1}.", 1, 65535));
        }
    }

    /// <summary>
    /// Checks only an upper bound; a negative length passes.
    /// </summary>
    internal static void ValidateFormulaLength(int length)
    {
        if (length > 32767)
        {
            throw new ArgumentException(string.Format("Formula length cannot exceed {0} characters.", 32767));
        }
    }

    internal static void ValidateIndentLevel(int level)
    {
        if (level < 0 || level > 255)
        {
            throw new ArgumentException(string.Format("Indent level cannot be less than zero or greater than {0}.", 255));
        }
    }

    /// <summary>
    /// Any bit outside the mask 127 makes the pattern invalid.
    /// </summary>
    internal static void ValidatePattern(Pattern pattern)
    {
        if ((pattern & (Pattern)127) != pattern)
        {
            throw new ArgumentOutOfRangeException("Invalid pattern.");
        }
    }

    internal static void ValidateCell(int row, int column)
    {
        ValidateRow(row);
        ValidateColumn(column);
    }

    /// <summary>
    /// Each coordinate is checked alone; first is not required to be at most last.
    /// </summary>
    internal static void ValidateRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        ValidateRow(firstRow);
        ValidateRow(lastRow);
        ValidateColumn(firstColumn);
        ValidateColumn(lastColumn);
    }

    internal static void ValidateRow(int row)
    {
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentOutOfRangeException("Row must be between 0 and " + 1048575 + ".");
        }
    }

    internal static void ValidateSheetIndex(int index)
    {
        if (index < 0 || index > 65530)
        {
            throw new ArgumentOutOfRangeException("Sheet index must be between 0 and " + 65530 + ".");
        }
    }

    /// <summary>
    /// A count above the current maxSheets but not above 65531 is reported through
    /// ThrowLimitExceeded, which always throws. The ArgumentOutOfRangeException is therefore
    /// reached only for counts below 1 or above 65531.
    /// </summary>
    internal static void ValidateSheetCount(int count)
    {
        if (count < 1 || count > maxSheets)
        {
            if (count > maxSheets && count <= 65531)
            {
                ThrowLimitExceeded();
            }
            throw new ArgumentOutOfRangeException("Number of sheets must be between 1 and " + maxSheets + ".");
        }
    }

    /// <summary>
    /// Null becomes the empty string, text over 65535 characters throws, and anything else is
    /// returned as is.
    /// </summary>
    internal static string ValidateString(string text)
    {
        string result;
        if (text != null)
        {
            if (text.Length > 65535)
            {
                throw new ArgumentException("String is too long.");
            }
            result = text;
        }
        else
        {
            result = "";
        }
        return result;
    }

    /// <summary>
    /// True only for the full grid width from 0 to 16383, not for the current maxColumns limit.
    /// </summary>
    internal static bool IsAllColumns(int firstColumn, int lastColumn)
    {
        return lastColumn == 16383 && firstColumn == 0;
    }

    internal static bool IsAllRows(int firstRow, int lastRow)
    {
        return lastRow == 1048575 && firstRow == 0;
    }

    internal static bool IsValidCalculation(Calculation calculation)
    {
        return calculation >= Calculation.Automatic && calculation <= Calculation.SemiAutomatic;
    }

    internal static bool IsValidReferenceStyle(ReferenceStyle style)
    {
        return style == ReferenceStyle.A1 || style == ReferenceStyle.R1C1;
    }

    /// <summary>
    /// The uint cast turns negative input into a value above 2^31, so one comparison rejects both
    /// negatives and values past the last column; -1 becomes 4294967295.
    /// </summary>
    internal static bool IsValidColumn(int column)
    {
        return (uint)column <= 16383u;
    }

    internal static bool IsValidColumnRange(int firstColumn, int lastColumn)
    {
        // Casting both ends also rejects a negative first column when the last column is valid.
        return (uint)firstColumn <= (uint)lastColumn && (uint)lastColumn <= 16383u;
    }

    /// <summary>
    /// A count allows one more than the last index, so 16384 columns pass.
    /// </summary>
    internal static bool IsValidColumnCount(int count)
    {
        return (uint)count <= 16384u;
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

    internal static bool IsValidCell(int row, int column)
    {
        return (uint)row <= 1048575u && (uint)column <= 16383u;
    }

    internal static bool IsValidRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return (uint)firstRow <= (uint)lastRow && (uint)lastRow <= 1048575u && (uint)firstColumn <= (uint)lastColumn && (uint)lastColumn <= 16383u;
    }

    internal static bool IsValidRow(int row)
    {
        return (uint)row <= 1048575u;
    }

    internal static bool IsValidRowRange(int firstRow, int lastRow)
    {
        return (uint)firstRow <= (uint)lastRow && (uint)lastRow <= 1048575u;
    }

    internal static bool IsValidRowCount(int count)
    {
        return (uint)count <= 1048576u;
    }

    /// <summary>
    /// Throws once value reaches the limit: with limit 10, value 9 passes and 10 throws.
    /// </summary>
    internal static void CheckLimit(int value, int limit)
    {
        if (value >= limit)
        {
            ThrowLimitExceeded();
        }
    }

    internal static void CheckCellLimit(int row, int column)
    {
        // Compares against the current limits, not the fixed grid: with 1000 rows, row 999 passes
        // and row 1000 throws.
        if (GetMaxRows() - 1 - row < 0 || maxColumns - 1 - column < 0)
        {
            ThrowLimitExceeded();
        }
    }

    static Validation()
    {
        SetLimits(true);
    }

    internal static void ResetLimits()
    {
        SetLimits(true);
    }

    /// <summary>
    /// Throws on every call, so callers can treat it as a call that does not return.
    /// </summary>
    internal static void ThrowLimitExceeded()
    {
        throw new System.InvalidOperationException("\nSpreadsheetGear for .NET Standard:  Free use is limited to 1,000 rows x 100 columns x 10 worksheets x 3 workbooks. Visit https://www.vendor.example/downloads/signedlicense.aspx for more information.");
    }

    /// <summary>
    /// true selects 3 workbooks, 10 sheets, 100 columns and 1000 rows; false raises these to
    /// int.MaxValue workbooks, 65531 sheets and the full 16384 by 1048576 grid.
    /// </summary>
    internal static void SetLimits(bool limited)
    {
        if (limited)
        {
            maxWorkbooks = 3;
            maxSheets = 10;
            maxColumns = 100;
            SetMaxRows(1000);
        }
        else
        {
            maxWorkbooks = int.MaxValue;
            maxSheets = 65531;
            maxColumns = 16384;
            SetMaxRows(1048576);
        }
    }

    internal static int GetMaxRows()
    {
        return maxRows;
    }

    internal static void SetMaxRows(int rows)
    {
        maxRows = rows;
        maxRowsTwice = rows * 2;
    }
}
