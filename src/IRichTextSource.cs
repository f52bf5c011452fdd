/*
 * Supplies rich text as an sg_ꝴ value plus an array of format runs, and exposes its owner and a
 * 64-bit version.
 */
using System;

internal interface IRichTextSource {
   [System.Runtime.CompilerServices.SpecialName]
   sg_卮 GetOwner();

   [System.Runtime.CompilerServices.SpecialName]
   Int64 GetVersion();

   void GetText(out sg_ꝴ text, out sg_ꝴ.FormatRun[] runs);

   void SetText(ref sg_ꝴ text, sg_ꝴ.FormatRun[] runs);
}
