internal struct MaxGridLimits : 㤃
{
	/// <summary>
	/// Both limits return the same fixed size, 2147482623.
	/// </summary>
	public int 찎()
	{
		return 2147482623;
	}

	public int 쳃()
	{
		return 2147482623;
	}
}
