/*
 * Extends sg_餌 with BeginInvoke(Delegate, object[]) and two bool SpecialName members.
 */
using System;

interface sg_馿 : sg_餌
{
	void BeginInvoke(Delegate A_0, object[] A_1);

	[System.Runtime.CompilerServices.SpecialName]
	bool 裷();
	[System.Runtime.CompilerServices.SpecialName]
	bool 親();
}
