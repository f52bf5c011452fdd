/// <summary>
/// Returns the same fixed value, 2147482623, from both of its methods.
/// </summary>
internal struct sg_솓 : sg_솈
{
	public int 뻿()
	{
		return 2147482623;
	}

	public int 뼊()
	{
		return 2147482623;
	}
}
