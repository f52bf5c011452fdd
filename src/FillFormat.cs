/*
 * Holds a cell fill's pattern, main color, pattern color and optional gradient, all set once
 * through Initialize from either constructor. GetHashCode and IsEqual both compare colors by their
 * ARGB values, so two Color values with equal ARGB count as the same fill.
 */
using SpreadsheetGear;

internal class FillFormat
{

/// <summary>
/// A single color becomes a solid fill with an empty pattern color and no gradient.
/// </summary>
internal FillFormat
(
SpreadsheetGear.Color color
)
:this
(
SpreadsheetGear.Pattern.Solid
,color
,SpreadsheetGear.Colors.Empty
,null
)
{}
internal FillFormat
(
SpreadsheetGear.Pattern pattern
,SpreadsheetGear.Color color
,SpreadsheetGear.Color patternColor
,Fill.GradientFill gradient
)
{
this.Initialize
(
pattern
,color
,patternColor
,gradient
)
;
}
/// <summary>
/// Without a gradient the hash covers only the pattern and both ARGB values; with one, the combined
/// gradient hash is added on top.
/// </summary>
public override int GetHashCode(
)
{
int hash = HashHelper.Combine
(
(
int
)
fillPattern
,fillColor.
ToArgb
(
)
,fillPatternColor.
ToArgb
(
)
)
;
if
(
fillGradient!=null
)
hash +=HashHelper.Combine
(
fillGradient.
GetHashCode
(
)
)
;
return hash
;
}
internal SpreadsheetGear.Color GetColor()
{ return fillColor;}
internal Fill.GradientFill GetGradient()
{ return fillGradient;}
internal SpreadsheetGear.Pattern GetPattern()
{ return fillPattern;}
internal SpreadsheetGear.Color GetPatternColor()
{ return fillPatternColor;}
internal bool IsEqual
(
FillFormat other
)
{
// A gradient is equal only to an equal gradient, and no gradient only to none, so a.IsEqual(b)
// matches b.IsEqual(a).
return fillPattern==other
.
fillPattern
&&
fillColor.
ToArgb
(
)
==
other
.
fillColor
.
ToArgb
(
)
&&
fillPatternColor.
ToArgb
(
)
==
other
.
fillPatternColor
.
ToArgb
(
)
&&
(
fillGradient==null
?other.fillGradient==null
:other.fillGradient!=null&&fillGradient.
IsEqual
(
other
.
fillGradient
)
)
;
}
private void Initialize
(
SpreadsheetGear.Pattern pattern
,SpreadsheetGear.Color color
,SpreadsheetGear.Color patternColor
,Fill.GradientFill gradient
)
{
fillPattern=pattern
;
fillColor=color
;
fillPatternColor=patternColor
;
fillGradient=gradient
;
}
private SpreadsheetGear.Pattern fillPattern
;
private SpreadsheetGear.Color fillColor
;
private SpreadsheetGear.Color fillPatternColor
;
private Fill.GradientFill fillGradient
;
}
