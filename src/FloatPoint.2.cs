/// <summary>
/// Mutable float point with value equality, an all-zero test and in-place offset. Equals and ==
/// both compare the coordinates with float equality.
/// </summary>
internal struct FloatPoint
{
	private float x;
	private float y;

	internal static readonly FloatPoint Empty;

	internal FloatPoint(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
	internal float GetX() => this.x;
	internal void SetX(float value)
	{
		this.x = value;
	}
	internal float GetY() => this.y;
	internal void SetY(float value)
	{
		this.y = value;
	}
	/// <summary>
	/// Both 0 and -0 count as zero, which matches the default and Empty value.
	/// </summary>
	internal bool IsEmpty() => (double)this.x == 0.0 && (double)this.y == 0.0;
	internal void Offset(float dx, float dy)
	{
		this.x += dx;
		this.y += dy;
	}
	/// <summary>
	/// This uses float ==, so a NaN coordinate makes a point unequal even to itself.
	/// </summary>
	public static bool operator ==(FloatPoint left, FloatPoint right)
	{
		return left.GetX() == right.GetX() && left.GetY() == right.GetY();
	}
	public static bool operator !=(FloatPoint left, FloatPoint right)
	{
		return !(left == right);
	}
	public override bool Equals(object obj)
	{
		return obj is FloatPoint && this == (FloatPoint)obj;
	}
	/// <summary>
	/// Each coordinate is widened to double and passed to sg_앱.븹, and the two results are added.
	/// </summary>
	public override int GetHashCode()
	{
		double d = (double)this.GetX();
		double d2 = (double)this.GetY();
		return sg_앱.븹(ref d) + sg_앱.븹(ref d2);
	}
}
