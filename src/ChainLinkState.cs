/// <summary>
/// State of a chain link during a calculation walk, kept in the top two bits of the link's flags.
/// </summary>
internal enum 玲
{
	뽔 = 0,
	쀉 = 1,
	삾 = 2,
	셳 = 3
}
