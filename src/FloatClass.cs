/// <summary>
/// The class of a double (V1's 줺), as MathUtil.Classify gives it: the ordinary classes (negative,
/// zero, positive) come first, then subnormal and negative zero (numbers still), then the special
/// values. MathUtil and the packed decimals of ExtendedDouble.cs compare the underlying values, so
/// the order matters; 6 has no name (ExtendedDouble.cs packs it for a special low part).
/// </summary>
internal enum FloatClass : sbyte
{
	NegativeNormal = -1,
	Zero = 0,
	Normal = 1,
	Subnormal = 2,
	NegativeZero = 3,
	NegativeInfinity = 4,
	PositiveInfinity = 5,
	NaN = 7
}
