/// <summary>
/// Holds the working state of one scan pass: a RenderPassState mode, a source layout item, two
/// glyph stores, a FontInfo result, three flags, and start, current and end indices with start and
/// end values. Reset restores a fixed starting mode, drops the source and both stores, sets active,
/// and then calls ResetPositions. ResetPositions sets all three indices to -1 and both values to
/// 0.0, nulls the result, enables the pass and clears completed. Any negative current index counts
/// as "no position" for HasCurrentIndex, and ClearCurrentIndex restores -1. SwapPrimaryCollector
/// installs a store and returns the one it replaced, so the caller can put it back later.
/// </summary>
internal class ScanContext
{
	private RenderPassState mode;
	private ICellLayoutItem source;
	private IGlyphStore primaryCollector;
	private IGlyphStore secondaryCollector;
	private bool enabled;
	private bool completed;
	private int startIndex;
	private double startValue;
	private int currentIndex;
	private FontInfo result;
	private int endIndex;
	private double endValue;
	private bool active;

	internal RenderPassState GetMode()
	{
		return this.mode;
	}

	internal void SetMode(RenderPassState value)
	{
		this.mode = value;
	}

	internal ICellLayoutItem GetSource()
	{
		return this.source;
	}

	internal void SetSource(ICellLayoutItem value)
	{
		this.source = value;
	}

	internal IGlyphStore GetPrimaryCollector()
	{
		return this.primaryCollector;
	}

	internal void SetPrimaryCollector(IGlyphStore value)
	{
		this.primaryCollector = value;
	}

	internal IGlyphStore GetSecondaryCollector()
	{
		return this.secondaryCollector;
	}

	internal void SetSecondaryCollector(IGlyphStore value)
	{
		this.secondaryCollector = value;
	}

	internal bool HasCurrentIndex()
	{
		return this.GetCurrentIndex() >= 0;
	}

	internal bool IsEnabled()
	{
		return this.enabled;
	}

	internal void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	internal bool IsCompleted()
	{
		return this.completed;
	}

	internal void SetCompleted(bool value)
	{
		this.completed = value;
	}

	internal int GetStartIndex()
	{
		return this.startIndex;
	}

	internal void SetStartIndex(int value)
	{
		this.startIndex = value;
	}

	internal double GetStartValue()
	{
		return this.startValue;
	}

	internal void SetStartValue(double value)
	{
		this.startValue = value;
	}

	internal int GetCurrentIndex()
	{
		return this.currentIndex;
	}

	internal void SetCurrentIndex(int value)
	{
		this.currentIndex = value;
	}

	internal FontInfo GetResult()
	{
		return this.result;
	}

	internal void SetResult(FontInfo value)
	{
		this.result = value;
	}

	internal int GetEndIndex()
	{
		return this.endIndex;
	}

	internal void SetEndIndex(int value)
	{
		this.endIndex = value;
	}

	internal double GetEndValue()
	{
		return this.endValue;
	}

	internal void SetEndValue(double value)
	{
		this.endValue = value;
	}

	internal bool IsActive()
	{
		return this.active;
	}

	internal void SetActive(bool value)
	{
		this.active = value;
	}

	internal void Reset()
	{
		this.SetMode(RenderPassState.뽔);
		this.SetSource(null);
		this.SetPrimaryCollector(null);
		this.SetSecondaryCollector(null);
		this.SetActive(true);
		this.ResetPositions();
	}

	internal void ClearPrimaryCollector()
	{
		this.SetPrimaryCollector(null);
	}

	internal IGlyphStore SwapPrimaryCollector(IGlyphStore collector)
	{
		IGlyphStore previous = this.GetPrimaryCollector();
		this.SetPrimaryCollector(collector);
		return previous;
	}

	internal void ClearSecondaryCollector()
	{
		this.SetSecondaryCollector(null);
	}

	internal void UseSecondaryCollector(IGlyphStore collector)
	{
		this.SetSecondaryCollector(collector);
	}

	internal void UseSource(ICellLayoutItem value)
	{
		this.SetSource(value);
	}

	internal void ClearCurrentIndex()
	{
		this.SetCurrentIndex(-1);
	}

	internal void ResetPositions()
	{
		int index;
		this.SetEndIndex(index = -1);
		this.SetStartIndex(index);
		this.SetCurrentIndex(index);
		double value;
		this.SetEndValue(value = 0.0);
		this.SetStartValue(value);
		this.SetResult(null);
		this.SetEnabled(true);
		this.SetCompleted(false);
	}
}
