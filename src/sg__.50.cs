/// <summary>
/// Int enum with the values 0, 1, 2 and 4.
/// </summary>
internal enum sg_迵 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2,
	謐 = 4
}
