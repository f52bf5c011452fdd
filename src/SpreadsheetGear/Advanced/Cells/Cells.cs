using System;
using System.Text;

namespace SpreadsheetGear.Advanced.Cells
{
    /// <summary>
    /// A cell's value as stored, read without going through a range. Text, Number, Logical and
    /// Error hold only for the matching Type; GetText and GetFormula fill a caller's buffer.
    /// </summary>
    public interface IValue
    {
        ValueError Error { get; }
        string Formula { get; }
        bool HasFormula { get; }
        bool Logical { get; }
        double Number { get; }
        string Text { get; }
        ValueType Type { get; }
        void GetFormula(StringBuilder formula);
        void GetText(StringBuilder text);
    }

    /// <summary>
    /// Reads and writes cell values by zero-based row and column; the indexer gives null for an
    /// empty cell.
    /// </summary>
    public interface IValues
    {
        IValue this[int row, int column] { get; }
        void Clear(int row, int column);
        void ForEachNumber(int row1, int column1, int row2, int column2, Action<double> action);
        bool IsValidNumber(double number);
        void SetError(int row, int column, ValueError error);
        void SetFormula(int row, int column, string formula);
        void SetFormula(int row, int column, StringBuilder formula);
        void SetLogical(int row, int column, bool logical);
        void SetNumber(int row, int column, double number);
        void SetText(int row, int column, string text);
        void SetText(int row, int column, StringBuilder text);
        /// <summary>
        /// The number is passed by ref so that it can be changed to one that a cell can hold.
        /// </summary>
        bool ValidateNumber(ref double number);
    }

    /// <summary>
    /// There is no Empty member: an empty cell has no IValue at all.
    /// </summary>
    public enum ValueType
    {
        Number = 0,
        Text = 1,
        Logical = 2,
        Error = 3,
    }
}
