/*
 * Holds a fill's pattern, two colors and an optional gradient as read-only properties, and hashes
 * them together.
 */
using sg;
using SpreadsheetGear;

internal class FillFormat
{
  private Pattern pattern;

  private Color color;

  private Color patternColor;

  private sg_㧰.zn gradient;

  public override int GetHashCode()
  {
    int hashCode = sg_䉔.裷((int) this.pattern, this.color.ToArgb(), this.patternColor.ToArgb());
    if (this.gradient != null)
    {
      // The gradient's hash is added only when present, so a fill without a gradient hashes from
      // its pattern and colors alone.
      hashCode = hashCode + sg_䉔.裷(this.gradient.GetHashCode());
    }
    return hashCode;
  }

  internal Color Color
  {
    get
    {
      return this.color;
    }
  }

  internal sg_㧰.zn Gradient
  {
    get
    {
      return this.gradient;
    }
  }

  internal Pattern Pattern
  {
    get
    {
      return this.pattern;
    }
  }

  internal Color PatternColor
  {
    get
    {
      return this.patternColor;
    }
  }
}
