/// <summary>
/// Keeps the currently selected chart element and the one held before the last clear, and draws
/// selection handles for it. SelectAt picks an element by hit test and SelectIfKind by kind; both
/// replace the selection without touching previous, so HasSelectionChanged compares against the
/// state saved by ClearSelection or Deselect. UpdateHandles resets the handle set and lets the
/// selected element add its own before drawing.
/// </summary>
internal class FrameSelection
{
	#region Private Fields

	private ISelectable selected;
	private ISelectable previous;
	private SelectionHandles handles;

	#endregion

	#region Internal Constructor

	internal FrameSelection()
	{
		handles = new SelectionHandles();
	}

	#endregion

	#region Internal Properties

	internal bool IsSpecialKindSelected()
	{
		return this.GetSelectedKind() == ChartElementKind.ChartArea;
	}
	internal bool HasSelectionChanged()
	{
		// Reference comparison; two nulls count as unchanged.
		return !(selected == previous);
	}
	internal bool HasSelection()
	{
		return GetSelectedKind() != default(ChartElementKind);
	}
	internal ChartElementKind GetSelectedKind()
	{
		if (selected == null)
		{
			return ChartElementKind.None;
		}
		return selected.GetSelectionKind();
	}

	#endregion

	#region Internal Methods

	internal bool SelectAt(ISelectable frame, int x, int y)
	{
		if (frame.HitTest(x, y))
		{
			this.SetSelected(frame);
			return true;
		}
		return false;
	}
	internal bool SelectIfKind(ISelectable frame, ChartElementKind kind)
	{
		if (frame.GetSelectionKind() == kind)
		{
			this.SetSelected(frame);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Like Deselect, but also reports a change, which is false when nothing was selected.
	/// </summary>
	internal bool ClearSelection()
	{
		previous = selected;
		selected = null;
		return this.SelectionChanged();
	}
	internal bool SelectionChanged()
	{
		return this.HasSelectionChanged();
	}
	internal void UpdateHandles(RenderContext context)
	{
		if (this.HasSelection())
		{
			handles.ResetPoints(SelectionHandles.HandleMode.Normal);
			selected.AddSelectionHandles(context, handles);
			handles.Draw(context);
		}
	}
	internal void Deselect()
	{
		previous = selected;
		selected = null;
	}

	#endregion

	#region Private Methods

	private void SetSelected(ISelectable frame)
	{
		selected = frame;
	}

	#endregion
}
