/// <summary>
/// Float counterpart of Margins, settable through the constructor or per-side setters, with an
/// all-zero emptiness test.
/// </summary>
internal struct MarginsF
{
	private float left;
	private float top;
	private float right;
	private float bottom;

	internal static readonly MarginsF Empty;

	internal MarginsF(float left, float top, float right, float bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}
	internal float GetBottom() => this.bottom;
	internal void SetBottom(float value)
	{
		this.bottom = value;
	}
	/// <summary>
	/// Each side is widened to double before comparing, and -0 also counts as zero, so a default or
	/// Empty value reports true.
	/// </summary>
	internal bool IsEmpty() => (double)this.left == 0.0 && (double)this.top == 0.0 && (double)this.right == 0.0 && (double)this.bottom == 0.0;
	internal float GetLeft() => this.left;
	internal void SetLeft(float value)
	{
		this.left = value;
	}
	internal float GetRight() => this.right;
	internal void SetRight(float value)
	{
		this.right = value;
	}
	internal float GetTop() => this.top;
	internal void SetTop(float value)
	{
		this.top = value;
	}
}
