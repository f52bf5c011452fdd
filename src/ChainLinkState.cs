/// <summary>
/// State of a chain link during a calculation walk, kept in the top two bits of the link's flags.
/// </summary>
internal enum ChainLinkState
{
	None = 0,
	쀉 = 1,
	Deferred = 2,
	Evaluated = 3
}
