using System;
using System.Threading.Tasks;

namespace SpreadsheetGear.Controls
{
	/// <summary>
	/// Provides asynchronous access to the state and operations of a workbook view.
	/// </summary>
	public interface ILockedWorkbookView : IDisposable
	{
		/// <summary>
		/// Gets the active cell (<see cref="IRange"/>) for the current <see cref="IWorksheet"/>.
		/// </summary>
		Task<IRange> GetActiveCellAsync();
		
		/// <summary>
		/// Gets or sets the active sheet.
		/// </summary>
		Task<ISheet> GetActiveSheetAsync();
		/// <summary>
		/// Each setter is paired with the getter above it and documented by that getter's summary.
		/// The value returned by a getter is a snapshot taken when its task completes, so an
		/// awaited set may have changed it.
		/// </summary>
		Task SetActiveSheetAsync(ISheet sheet);
		
		/// <summary>
		/// Gets or sets the 0 based active tab index.
		/// </summary>
		Task<int> GetActiveTabIndexAsync();
		/// <summary>
		/// The index is zero based, so the first tab is 0; an index outside the existing tabs is
		/// not a valid target.
		/// </summary>
		Task SetActiveTabIndexAsync(int activeTabIndex);
		
		/// <summary>
		/// Gets or sets the active <see cref="IWorkbook"/>.
		/// </summary>
		Task<IWorkbook> GetActiveWorkbookAsync();
		/// <summary>
		/// Changing the active workbook can also change the active sheet and selection, so any
		/// values read before this call should be read again after it.
		/// </summary>
		Task SetActiveWorkbookAsync(IWorkbook workbook);
		
		/// <summary>
		/// Gets the <see cref="IWorkbookSet"/> instance that contains the active workbook.
		/// </summary>
		IWorkbookSet ActiveWorkbookSet { get; }

		/// <summary>
		/// Gets the active <see cref="IWorkbookWindowInfo"/>.
		/// </summary>
		Task<IWorkbookWindowInfo> GetActiveWorkbookWindowInfoAsync();
		
		/// <summary>
		/// Gets or sets the active <see cref="IWorksheet"/>.
		/// </summary>
		Task<IWorksheet> GetActiveWorksheetAsync();
		/// <summary>
		/// This pairs with the worksheet getter above; an IWorksheet is also an ISheet, so the
		/// sheet getter can return the same object afterwards.
		/// </summary>
		Task SetActiveWorksheetAsync(IWorksheet worksheet);
		
		/// <summary>
		/// Gets the active <see cref="IWorksheetWindowInfo"/>
		/// </summary>
		Task<IWorksheetWindowInfo> GetActiveWorksheetWindowInfoAsync();
		
		/// <summary>
		/// Gets a value indicating whether the workbook is editing.
		/// </summary>
		Task<bool> GetIsEditingAsync();
		
		/// <summary>
		/// Gets or sets the selected ranges.
		/// </summary>
		Task<IRange> GetRangeSelectionAsync();
		/// <summary>
		/// The range returned by the getter may cover several areas, since the summary speaks of
		/// selected ranges in the plural.
		/// </summary>
		Task SetRangeSelectionAsync(IRange rangeSelection);
		
		/// <summary>
		/// Gets or sets the selected shapes.
		/// </summary>
		Task<SpreadsheetGear.Shapes.IShapeRange> GetShapeSelectionAsync();
		/// <summary>
		/// Shape selection is kept separate from range selection and uses the IShapeRange type from
		/// the Shapes namespace.
		/// </summary>
		Task SetShapeSelectionAsync(SpreadsheetGear.Shapes.IShapeRange shapeSelection);
		
		/// <summary>
		/// Begins editing the current cell. 
		/// </summary>
		Task BeginEditAsync();

		/// <summary>
		/// Cancels editing of the current cell without making any modifications.
		/// </summary>
		Task CancelEditAsync();

		/// <summary>
		/// Copies the currently selected cells. 
		/// </summary>
		Task CopyAsync();

		/// <summary>
		/// Cuts the currently selected cells.
		/// </summary>
		Task CutAsync();

		/// <summary>
		/// Pastes the contents of the clipboard at the current location. 
		/// </summary>
		Task PasteAsync();

		/// <summary>
		/// Pastes the special contents of the clipboard at the current location. 
		/// </summary>
		/// <param name="pasteType">Specifies what the type of paste operation to perform.</param>
		/// <param name="pasteOperation">Specifies an operation to perform along with the paste.</param>
		/// <param name="skipBlanks">Set to true to skip pasting blank cells.</param>
		/// <param name="transpose">Set to true to swap columns for rows when pasting.</param>
		Task PasteSpecialAsync(PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose);

		/// <summary>
		/// Completes editing of the current cell with any modifications recorded. 
		/// </summary>
		Task EndEditAsync();
		
		/// <summary>
		/// Prints the active workbook.
		/// </summary>
		/// <param name="printWhat">Specifies what to print.</param>
		/// <param name="completedAction">Optional action to be called when printing has completed.</param>
		Task PrintAsync(SpreadsheetGear.Printing.PrintWhat printWhat, Action completedAction);
		
		/// <summary>
		/// Prevents the WorkbookView from performing any updates until <see cref="EndUpdate"/> is called.
		/// </summary>
		void BeginUpdate();

		/// <summary>
		/// Allows the control to update itself again.
		/// </summary>
		void EndUpdate();

		/// <summary>
		/// Given a location, returns a pair of coordinates (Row, Column) representing 
		/// the equivalent location in worksheet language.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <param name="y">The y value.</param>
		/// <returns>A pair of coordinates (Row, Column)</returns>
		Task<Tuple<double, double>> LocationToRangeAsync(double x, double y);

		/// <summary>
		/// Given a location, returns a pair of coordinates (Row, Column) representing 
		/// the equivalent location in worksheet language.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <param name="y">The y value.</param>
		/// <param name="flags">The flags that determine which part of the view is used.</param>
		/// <returns>A pair of coordinates (Row, Column)</returns>
		Task<Tuple<double, double>> LocationToRangeAsync(double x, double y, RangeLocationFlags flags);

		/// <summary>
		/// Given a pair of coordinates representing a location in worksheet language (Row, Column), 
		/// returns the equivalent location.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <returns>A pair of coordinates (X, Y)</returns>
		Task<Tuple<double, double>> RangeToLocationAsync(double row, double column);

		/// <summary>
		/// Given a pair of coordinates representing a location in worksheet language (Row, Column), 
		/// returns the equivalent location.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="flags">The flags that determine which part of the view is used.</param>
		/// <returns>A pair of coordinates (X, Y)</returns>
		Task<Tuple<double, double>> RangeToLocationAsync(double row, double column, RangeLocationFlags flags);

		/// <summary>
		/// Executes the specified delegate on the UI thread.
		/// </summary>
		/// <param name="action">The action to perform on the UI thread.</param>
		Task Run(Action action);

		/// <summary>
		/// Executes the specified delegate on the UI thread.
		/// </summary>
		/// <typeparam name="TResult">The result of the function that is executed on the UI thread.</typeparam>
		/// <param name="func">A function that returns a result.</param>
		/// <returns>The result of the function executed on the UI thread.</returns>
		Task<TResult> Run<TResult>(Func<TResult> func);
	}
}
