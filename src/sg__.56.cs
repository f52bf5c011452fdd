/// <summary>
/// Flags enum where 親 is implicitly 1 and 詝 explicitly repeats that value.
/// </summary>
[System.Flags]
internal enum sg_鈎 : int
{
	裷,
	親,
	詝 = 1
}
