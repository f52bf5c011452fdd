/// <summary>
/// Holds the computed state of one data bar: its start and end values, flags for active, negative,
/// border and gradient, and its fill, border and axis colors. The static constructor builds the
/// shared Default once through Reset. CopyFrom and Reset each overwrite every field in place.
/// </summary>
internal struct DataBarResult
{
	internal static readonly DataBarResult Default;

	internal double StartValue;

	internal double EndValue;

	internal bool IsActive;

	internal bool IsNegative;

	internal bool HasBorder;

	internal bool IsGradient;

	internal SpreadsheetGear.Color FillColor;

	internal SpreadsheetGear.Color BorderColor;

	internal SpreadsheetGear.Color AxisColor;

	static DataBarResult()
	{
		Default = new DataBarResult();
		Default.Reset();
	}

	internal bool IsReversed
	{
		get
		{
			return EndValue < StartValue;
		}
	}

	/// <summary>
	/// A bar shows when it is active or when its two ends differ, so an inactive bar with start and
	/// end both at 0.5 is hidden.
	/// </summary>
	internal static bool ComputeIsVisible(bool isActive, double startValue, double endValue)
	{
		return isActive || startValue != endValue;
	}

	internal bool IsVisible
	{
		get
		{
			return ComputeIsVisible(IsActive, StartValue, EndValue);
		}
	}

	internal void CopyFrom(DataBarResult other)
	{
		StartValue = other.StartValue;
		EndValue = other.EndValue;
		IsActive = other.IsActive;
		IsNegative = other.IsNegative;
		HasBorder = other.HasBorder;
		IsGradient = other.IsGradient;
		FillColor = other.FillColor;
		BorderColor = other.BorderColor;
		AxisColor = other.AxisColor;
	}

	internal void Reset()
	{
		StartValue = 0.0;
		EndValue = 0.0;
		IsActive = false;
		IsNegative = false;
		HasBorder = false;
		IsGradient = false;
		FillColor = SpreadsheetGear.Colors.Empty;
		BorderColor = SpreadsheetGear.Colors.Empty;
		AxisColor = SpreadsheetGear.Colors.Empty;
	}
}
