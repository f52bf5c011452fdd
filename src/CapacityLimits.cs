/// <summary>
/// The capacity limits of a free-list array (FreeListArray's TLimits): 찎 is the soft capacity,
/// 쳃 the maximum capacity.
/// </summary>
internal interface 㤃
{
	int 찎();

	int 쳃();
}
