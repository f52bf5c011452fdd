/// <summary>
/// A chart element that can be selected (ChartFrame, LegendPanel; FrameSelection keeps the
/// selected one): 쀉() gives its element kind, 쀉(x, y) tests whether the point hits it and
/// 쀉(context, handles) draws its selection handles.
/// </summary>
internal interface ISelectable
{
	ChartElementKind GetSelectionKind();

	bool HitTest(int x, int y);

	void AddSelectionHandles(RenderContext context, SelectionHandles handles);
}
