/// <summary>
/// Int enum of thirteen sequential members, valued 0 through 12.
/// </summary>
internal enum sg_轂 : int
{
	裷,
	親,
	詝,
	謐,
	诃,
	豶,
	贩,
	跜,
	躏,
	轂,
	迵,
	邨,
	酛
}
