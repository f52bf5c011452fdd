/*
 * Int enum with explicit consecutive values 0 through 3.
 */
using System.Runtime.CompilerServices;
internal enum sg_鲇 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2,
	謐 = 3
}
