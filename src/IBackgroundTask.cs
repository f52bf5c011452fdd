/*
 * Contract for a background task that runs asynchronously with an sg_鈼 context, can be cancelled,
 * and reports state with arguments.
 */
using SpreadsheetGear;
using System.Threading.Tasks;

internal interface IBackgroundTask {
   [System.Runtime.CompilerServices.SpecialName]
   bool IsRunning();

   void Cancel();

   void Report(object state, sg_벬 args);

   Task RunAsync(sg_鈼 context);
}
