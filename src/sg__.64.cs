/*
 * Interface with two void members, one Task-returning member and one bool member.
 */
using System.Threading.Tasks;
interface sg_鬥
{
	void 裷(object A_0, sg_ꂽ A_1);
	Task 裷(ame A_0);

	[System.Runtime.CompilerServices.SpecialName]
	bool 裷();
	void 親();
}
