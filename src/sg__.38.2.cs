/// <summary>
/// Two-member enum with default int values 0 and 1.
/// </summary>
enum sg_璬
{
	裷,
	親,
}
