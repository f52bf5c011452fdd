/*
 * Holds one fill's value, threshold, force and option flags, and three colors; IsActive reports
 * whether the fill is forced or its value differs from the threshold, and Reset and CopyFrom clear
 * or overwrite every field.
 */
using SpreadsheetGear;

#region struct FillInfo
internal struct FillInfo
{
	#region Instance Data

	/// <summary>
	/// The static constructor resets this, so its colors are Colors.Empty rather than the struct
	/// default.
	/// </summary>
	static internal readonly FillInfo Empty;

	internal double Value;
	internal double Threshold;

	internal bool Forced;
	internal bool Option1;
	internal bool Option2;
	internal bool Option3;

	internal Color PrimaryColor;
	internal Color SecondaryColor;
	internal Color TertiaryColor;

	#endregion

	#region Helpers

	static FillInfo()
	{
		Empty = default(FillInfo);
		Empty.Reset();
	}

	internal bool ExceedsThreshold
	{
		// Strict comparison: Value 5 with Threshold 5 gives false.
		get { return Threshold < Value; }
	}

	static internal bool HasChange(bool forced, double value, double threshold)
	{
		// Forced counts as a change even at equal values; unforced, value 3 against threshold 3
		// gives false.
		return forced || value != threshold;
	}

	internal bool IsActive
	{
		get { return FillInfo.HasChange(Forced, Value, Threshold); }
	}

	internal void CopyFrom(FillInfo source)
	{
		this.Value = source.Value;
		this.Threshold = source.Threshold;

		Forced = source.Forced;
		Option1 = source.Option1;
		Option2 = source.Option2;
		Option3 = source.Option3;

		PrimaryColor = source.PrimaryColor;
		SecondaryColor = source.SecondaryColor;
		TertiaryColor = source.TertiaryColor;
	}

	internal void Reset()
	{
		Value = Threshold = 0;

		Forced = false;
		Option1 = false;
		Option2 = false;
		Option3 = false;

		PrimaryColor = Colors.Empty;
		SecondaryColor = Colors.Empty;
		TertiaryColor = Colors.Empty;
	}

	#endregion
}
#endregion
