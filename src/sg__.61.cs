/*
 * Interface that mixes synchronous members with Task-returning ones yielding object or string.
 */
using System.Threading.Tasks;
interface sg_顙
{
	void 親();
	[System.Runtime.CompilerServices.SpecialName]
	bool 裷();
	void 詝();
	Task<object> 裷(string A_0);
	object 親(string A_0);
	Task<string> 謐();
	void 裷(object A_0, string A_1, string A_2);
}
