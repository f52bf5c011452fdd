using SpreadsheetGear;

/// <summary>
/// Pen contract drawing code uses; implementations supply color, width and disposal.
/// </summary>
internal abstract class 퉰
{
	internal abstract Color Color { get; }
	internal abstract float 셽();
	internal abstract bool EqualsReference(퉰 src);
	internal abstract void Dispose();
}
