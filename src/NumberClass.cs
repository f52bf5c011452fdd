/// <summary>
/// The class of a double, as MathUtil.Classify gives it: the ordinary classes (negative, zero,
/// positive) come first, then subnormal and negative zero (numbers still), then the special
/// values. MathUtil and the packed decimals of DECIMAL-.API.cs compare the underlying values, so
/// the order matters; 6 has no name (DECIMAL-.API.cs packs it for a special low part).
/// </summary>
internal enum 줺 : sbyte
{
	/// <summary>A negative normal number.</summary>
	뽔 = -1,
	/// <summary>Zero.</summary>
	쀉 = 0,
	/// <summary>A positive normal number.</summary>
	삾 = 1,
	/// <summary>A subnormal number.</summary>
	셳 = 2,
	/// <summary>Negative zero.</summary>
	숨 = 3,
	/// <summary>Negative infinity.</summary>
	식 = 4,
	/// <summary>Positive infinity.</summary>
	쎒 = 5,
	/// <summary>Not a number.</summary>
	쑇 = 7
}
