/*
 * Interface with BeginInvoke, one Task-returning member and one string-taking member.
 */
using System;
using System.Threading.Tasks;
interface sg_鯘
{
	void BeginInvoke(Delegate A_0, object[] A_1);
	Task 裷(ame A_0, object A_1, sg_ꂽ A_2);
	void 裷(string A_0);
}
