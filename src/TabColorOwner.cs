/// <summary>
/// A sheet whose tab has a colour: 쀉() reads it, 쀉(color) sets it.
/// </summary>
internal interface 豱
{
	毫 쀉();

	void 쀉(毫 color);
}
