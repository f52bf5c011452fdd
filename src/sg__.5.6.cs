/*
 * Interface exposing Count, an int-taking member that returns sg_쵽, and two void members.
 */
using SpreadsheetGear;
internal interface sg_ᡠ
{
	int Count
	{
		get;
	}
	void 鬥();
	sg_쵽 굓(int A_0);
	void 顙(sg_丷 A_0);
}
