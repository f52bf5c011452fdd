/*
 * User interface contract that takes a delegate with its argument array, handles events
 * asynchronously with an sg_鈼 context, and shows a message string.
 */
using System;
using System.Threading.Tasks;

internal interface IUserInterface {
   void BeginInvoke(Delegate method, object[] args);

   Task HandleAsync(sg_鈼 context, object sender, sg_벬 args);

   void ShowMessage(string message);
}
