namespace SpreadsheetGear.CustomFunctions
{
    /// <summary>
    /// The base of a custom worksheet function, registered with the workbook set by its Name. The
    /// name "*" registers a function that serves every name the engine does not know.
    /// </summary>
    public abstract class Function
    {
        protected Function(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Calculates one call of the function: arguments gives the call's evaluated arguments
        /// (references and arrays as they are; an argument whose evaluation failed holds its
        /// error value), and the function writes its value into result. An error raised while
        /// reading the arguments (for example GetNumber of a text) becomes the call's value
        /// unless the function clears it with IArguments.ClearError.
        /// </summary>
        public abstract void Evaluate(IArguments arguments, IValue result);
    }

    /// <summary>
    /// Arguments are addressed by a zero-based index up to Count.
    /// </summary>
    public interface IArguments
    {
        IValue this[int index] { get; }
        int Count { get; }
        int CurrentColumn { get; }
        string CurrentFormula { get; }
        int CurrentRow { get; }
        IWorksheet CurrentWorksheet { get; }
        string CurrentFunctionName { get; }
        void ClearError();
        void GetArrayDimensions(int index, out int rows, out int columns);
        /// <summary>
        /// The four bounds are passed by ref, so the caller must initialise them before the call.
        /// The bool result tells whether they were filled in.
        /// </summary>
        bool GetArrayFormulaInfo(ref int row1, ref int col1, ref int row2, ref int col2);
        IValue GetArrayValue(int index, int row, int column);
        bool GetLogical(int index);
        double GetNumber(int index);
        string GetText(int index);
    }

    public interface IValue
    {
        ValueError Error { get; set; }
        bool IsEmpty { get; }
        bool IsError { get; }
        bool IsNumber { get; }
        bool IsLogical { get; }
        bool IsText { get; }
        bool Logical { get; set; }
        double Number { get; set; }
        string Text { get; set; }
        ValueType Type { get; }
        /// <summary>
        /// Two overloads exist: one takes a numbers-only grid, the other a grid of mixed object
        /// values.
        /// </summary>
        void SetArray(double[,] numbers);
        void SetArray(object[,] values);
        void SetEmpty();
    }

    /// <summary>
    /// Variant is -1, so default(ValueType) is Empty.
    /// </summary>
    public enum ValueType
    {
        Variant = -1,
        Empty = 0,
        Number = 1,
        Text = 2,
        Logical = 3,
        Error = 4,
    }

    /// <summary>
    /// default(Volatility) is Invariant.
    /// </summary>
    public enum Volatility
    {
        Invariant = 0,
        VolatileEveryRecalc = 1,
        VolatileEveryInstance = 2,
    }
}
