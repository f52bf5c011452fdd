/// <summary>
/// A sheet whose tab has a colour: 쀉() reads it, 쀉(color) sets it.
/// </summary>
internal interface ITabColorOwner
{
	ColorSpec GetSheetTabColor();

	void SetSheetTabColor(ColorSpec color);
}
