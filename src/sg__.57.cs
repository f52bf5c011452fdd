/// <summary>
/// Int enum with explicit consecutive values 0 through 6.
/// </summary>
internal enum sg_銽 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2,
	謐 = 3,
	诃 = 4,
	豶 = 5,
	贩 = 6
}
