/*
 * Extends sg_뉧 with a check on whether invoking is required and a call taking a delegate plus its
 * argument array.
 */
using SpreadsheetGear;
using System;

internal interface IDispatcher : sg_뉧 {
   [System.Runtime.CompilerServices.SpecialName]
   bool IsInvokeRequired();

   void BeginInvoke(Delegate method, object[] args);
}
