/// <summary>
/// The capacity limits of a free-list array (FreeListArray's TLimits): 찎 is the soft capacity,
/// 쳃 the maximum capacity.
/// </summary>
internal interface IFreeListLimits
{
	int GetSoftCapacity();

	int GetMaxCapacity();
}
