/// <summary>
/// An item with deferred work that the workbook set runs when it processes its pending items.
/// </summary>
internal interface IPendingItem
{
	void RunPendingWork();
}
