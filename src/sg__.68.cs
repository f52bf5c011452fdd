/// <summary>
/// Int enum where 裷 and 親 are implicitly 0 and 1, and 詝 is 2.
/// </summary>
internal enum sg_鴺 : int
{
	裷,
	親,
	詝 = 2
}
