/// <summary>
/// Two-member int enum with explicit values 0 and 1.
/// </summary>
internal enum sg_鈊 : int
{
	裷 = 0,
	親 = 1
}
