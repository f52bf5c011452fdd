/*
 * Controller for a workbook view that loads an IWorkbook, refreshes, selects sheets, runs commands
 * and handles events asynchronously with an sg_鈼 context, and exposes its view, session, options
 * and ready or busy state.
 */
using SpreadsheetGear;
using System.Threading.Tasks;

/// <summary>
/// sg_뉧 is listed again although IDispatcher already derives from it; the repeat adds nothing.
/// </summary>
internal interface IWorkbookController : IDispatcher, sg_뉧 {
   [System.Runtime.CompilerServices.SpecialName]
   sg_뺊 GetView();

   Task LoadAsync(sg_鈼 context, IWorkbook workbook);

   [System.Runtime.CompilerServices.SpecialName]
   ISession GetSession();

   [System.Runtime.CompilerServices.SpecialName]
   sg_슇 GetOptions();

   [System.Runtime.CompilerServices.SpecialName]
   bool IsReady();

   [System.Runtime.CompilerServices.SpecialName]
   bool IsBusy();

   Task RefreshAsync(sg_鈼 context, bool force);

   void Reset();

   /// <summary>
   /// The task's bool result reports the outcome of selecting the given sheet at the given index.
   /// </summary>
   Task<bool> SelectSheetAsync(sg_鈼 context, ISheet sheet, int index);

   void SetImageFormat(ImageFormat format);

   Task ExecuteAsync(sg_鈼 context, CommandKind command);

   void Clear();

   void Invalidate();

   Task HandleAsync(sg_鈼 context, object sender, sg_벬 args);

   [System.Runtime.CompilerServices.SpecialName]
   void SetContext(sg_鈼 context);
}
