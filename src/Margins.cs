/// <summary>
/// Four integer margins, left, top, right and bottom, set one at a time through setters. They start
/// at zero and count as empty only while all four are zero.
/// </summary>
internal struct Margins
{
	private int left;
	private int top;
	private int right;
	private int bottom;

	internal static readonly Margins Empty;

	internal int GetBottom() => this.bottom;
	internal void SetBottom(int value)
	{
		this.bottom = value;
	}
	internal bool IsEmpty() => this.left == 0 && this.top == 0 && this.right == 0 && this.bottom == 0;
	internal int GetLeft() => this.left;
	internal void SetLeft(int value)
	{
		this.left = value;
	}
	internal int GetRight() => this.right;
	internal void SetRight(int value)
	{
		this.right = value;
	}
	internal int GetTop() => this.top;
	internal void SetTop(int value)
	{
		this.top = value;
	}
}
