/// <summary>
/// Reports one fixed value as both the soft and the maximum free-list capacity.
/// </summary>
internal struct MaxGridLimits : IFreeListLimits
{
	public int GetSoftCapacity()
	{
		return 2147482623;
	}

	public int GetMaxCapacity()
	{
		return 2147482623;
	}
}
