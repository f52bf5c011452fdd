/*
 * Loads, tests, edits and writes the color and dynamic criteria of an AutoFilter column.
 * ColorFilter can be loaded from a binary record or from a colorFilter element. It keeps its
 * criterion as an operator in byu and a differential format entry in byv, matches cells by
 * comparing their resolved font or fill with that entry's fill, and writes both forms back out.
 * Every edit made through IInterior and the nested Gradient and ColorStop wrappers goes through
 * Modify, which edits a copy of the entry and then swaps in the entry the collection returns.
 * DynamicFilter holds a DynamicFilterCriteria with optional minimum and maximum values and can
 * clone itself for another column.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal partial class WorksheetReader : ITab
{
	// Various AutoFilter Classes
	internal partial class AutoFilter : IAutoFilter
	{
		// Various FilterColumn Classes
		internal partial class FilterColumn : IFilter
		{
			// ColorFilter
			internal partial class ColorFilter : fa, sg_엉, IInterior
			{
				 // Initializes the ColorFilter from the specified record
				 internal void Init(sg_쎂 A_0, bool fontColor)
				 {
					  // A fresh entry is filled from the record and then passed through the
					  // collection's 빏, so byv holds whatever entry that call returns, not
					  // necessarily the object built here; Modify relies on the same call.
					  sg_쒠.re dxfs = A_0.뻴().뾯();
					  sg_쒠 dxf = dxfs.븹();
					  dxf.빏(A_0);
					  byv = dxfs.빏(dxf);

					  sg_쓭 fill = byv.빚();
					  if (fontColor)
					  {
							// For a font filter, the operator is automatic only when a fill
							// exists, its pattern is Solid and the 뺲 flag of its 뺽 color is set;
							// in every other case it is a plain FontColor filter.
							bool automatic = fill != null && fill.뻓() == Pattern.Solid && fill.뺽().뺲();
							byu = automatic ? AutoFilterOperator.AutomaticFontColor : AutoFilterOperator.FontColor;
							return;
					  }
					  // A cell filter becomes NoFill in any of three cases: the format has no fill
					  // at all, its pattern is None, or the 뻈 color reports 뺑; otherwise it is a
					  // CellColor filter.
					  bool noFill = fill == null || fill.뻓() == Pattern.None || fill.뻈().뺑();
					  byu = noFill ? AutoFilterOperator.NoFill : AutoFilterOperator.CellColor;
				 }
				 // Initializes the ColorFilter from the specified reader
				 internal void Init(sg_셆 A_0)
				 {
					  // CellColor is the default when the element has no cellColor attribute; the
					  // attribute and the checks after parsing can still change it.
					  byu = AutoFilterOperator.CellColor;
					  A_0.빏(new sg_식(() =>
					  {
							switch (A_0.뾯())
							{
								 case "dxfId":
									  // The dxfId attribute is used as an index into the
									  // workbook-level list reached through A_0.뼶().bfk, so byv
									  // shares that list's entry instead of copying it.
									  byv = A_0.뼶().bfk.뺲[((sg_뻴)A_0).뺧()];
									  return;
								 case "cellColor":
									  // A cellColor of false means a font filter at this point;
									  // whether it is automatic is settled after parsing, from the
									  // color.
									  byu = ((sg_뻴)A_0).뺽() ? AutoFilterOperator.CellColor : AutoFilterOperator.FontColor;
									  return;
								 default:
									  ((sg_뻴)A_0).뼠();
									  return;
							}
					  }));
					  // When no dxfId attribute was seen, byv is still null and A_0.뻴() is called
					  // before the fill is read.
					  if (byv == null)
							A_0.뻴();

					  sg_쓭 fill = byv.뺆();
					  // Example of the refinement: cellColor="0" with a 뺽 color whose byte value
					  // is 0 becomes AutomaticFontColor, and cellColor="1" on a fill whose pattern
					  // is None becomes NoFill.
					  if (byu == AutoFilterOperator.FontColor)
					  {
							if ((byte)fill.뺽().뺆() == 0)
								 byu = AutoFilterOperator.AutomaticFontColor;
					  }
					  else if (fill.뻓() == Pattern.None)
					  {
							byu = AutoFilterOperator.NoFill;
					  }
					  ((sg_뻴)A_0).뻓();
				 }
				 // Returns the AutoFilterOperator
				 internal override AutoFilterOperator 뾃()
				 {
					  return byu;
				 }
				 // Returns true when filtering by font color
				 private bool IsFontColor
				 {
					  // Both font operators count, so code that branches on this treats automatic
					  // and explicit font colors alike until it checks byu itself.
					  get { return byu == AutoFilterOperator.FontColor || byu == AutoFilterOperator.AutomaticFontColor; }
				 }
				 // Returns the font color to filter by
				 private Color GetFontColor()
				 {
					  return Fill.뺽().빥(Workbook, IsFontColor);
				 }
				 // Returns the font color or this ColorFilter
				 internal override object 뾎()
				 {
					  // Font filters hand back a Color; every cell-color operator hands back this
					  // object, which callers can use as an IInterior.
					  if (IsFontColor)
							return GetFontColor();
					  return this;
				 }
				 /// <summary>
				 /// Each of these value overloads ignores the cell value and its type and defers to
				 /// Matches, because a color filter judges only formatting.
				 /// </summary>
				 internal override bool 뿛(int A_0, int A_1)
				 {
					  return Matches(A_0, A_1);
				 }
				 internal override bool 뿦(int A_0, int A_1, sg_잗 A_2)
				 {
					  return Matches(A_0, A_1);
				 }
				 internal override bool 뾙(int A_0, int A_1, double A_2)
				 {
					  return Matches(A_0, A_1);
				 }
				 internal override bool 뿱(int A_0, int A_1, bool A_2)
				 {
					  return Matches(A_0, A_1);
				 }
				 internal override bool 뿼(int A_0, int A_1, ValueError A_2)
				 {
					  return Matches(A_0, A_1);
				 }
				 // Returns true when the cell at the specified row and column matches the filter color
				 private bool Matches(int row, int column)
				 {
					  WorksheetReader worksheet = bxw.bxp.bxm;
					  sg_쌵 workbook = worksheet.bvi;
					  // The cell's own font and fill are read first and then passed by ref to the
					  // worksheet's 븹 overloads, which may replace them before the comparison.
					  sg_졝 cell = worksheet.뺽(row, column);
					  if (IsFontColor)
					  {
							sg_쓸.sr fontStyle = sg_쓸.sr.븹;
							UnderlineStyle underline = UnderlineStyle.None;
							sg_쑴 cellFontColor = cell.뿅().뿐();
							Color fontColor = cellFontColor.빥(workbook, true);
							bool bold = false;
							bool strikethrough = false;
							worksheet.븹(row, column, ref fontStyle, ref underline, ref fontColor, ref bold, ref strikethrough);
							// An explicit font filter compares ARGB integers, so two colors with
							// equal components but different names still match.
							if (byu == AutoFilterOperator.FontColor)
								 return Fill.뺽().빏(workbook, true) == fontColor.ToArgb();
							// An automatic font filter matches only when the cell's font color
							// flag from 뻈 is not set and the resolved color equals
							// SystemColors.WindowText.
							return !cellFontColor.뻈() && fontColor == SystemColors.WindowText;
					  }

					  sg_쓭 cellFill = cell.뽢();
					  Pattern pattern = cellFill.뻓();
					  sg_쑴 cellFgColor = cellFill.뻈();
					  sg_쑴 cellBgColor = cellFill.뺽();
					  // Unset colors fall back to the system window and window text colors before
					  // the comparison, so a cell with no explicit fill is compared as plain
					  // window colors.
					  Color fillColor = cellFgColor.뺲() ? SystemColors.Window : cellFgColor.빥(workbook, false);
					  Color patternColor = cellBgColor.뺲() ? SystemColors.WindowText : cellBgColor.빥(workbook, true);
					  sg_쓭.sb gradient = cellFill.뻞();
					  bool flag = false;
					  worksheet.븹(row, column, ref pattern, ref fillColor, ref patternColor, ref gradient, ref flag);

					  sg_쓭 fill = Fill;
					  // Patterns must agree before any color is looked at; a Solid filter never
					  // matches a Gray50 cell, whatever its colors.
					  if (pattern != fill.뻓())
							return false;
					  // Any operator other than CellColor here is NoFill, so once the patterns
					  // agree the result depends only on whether the cell has no pattern.
					  if (byu != AutoFilterOperator.CellColor)
							return pattern == Pattern.None;
					  // For Solid the filter's color is read from 뺽 and compared with the cell's
					  // fillColor, the same slot GetColor picks for a Solid fill when asked for
					  // the fill color.
					  if (pattern == Pattern.Solid)
							return fill.뺽().빏(workbook, false) == fillColor.ToArgb();
					  if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
							return fill.뻞().븹(gradient);
					  // Other patterns need both colors to agree: the filter's 뻈 color with the
					  // cell's fill color, then its 뺽 color with the cell's pattern color.
					  if (fill.뻈().빏(workbook, false) == fillColor.ToArgb())
							return fill.뺽().빏(workbook, true) == patternColor.ToArgb();
					  return false;
				 }
				 // Writes the ColorFilter record
				 internal override void 뿅(sg_쎂 A_0)
				 {
					  // The leading value is 2 for either font operator and 1 for the cell
					  // operators; the values that follow are written as constants in this order,
					  // and the format entry comes last.
					  int type = IsFontColor ? 2 : 1;
					  A_0.빰(type);
					  A_0.빰(0);
					  A_0.빰(0);
					  A_0.빰(0);
					  A_0.빻(8);
					  A_0.빰(0);
					  ((sg_썷)A_0).븹(uint.MaxValue);
					  ((sg_썷)A_0).빏(16);
					  byv.븹(A_0);
				 }
				 // Writes the colorFilter element
				 internal override void 뾺(sg_셑 A_0)
				 {
					  A_0.븹("colorFilter");
					  A_0.빏("dxfId", byv.뻈());
					  // NoFill is written as cellColor true and both font operators as false;
					  // reading it back through Init(sg_셆) recovers NoFill from a None pattern and
					  // AutomaticFontColor from a zero color byte.
					  A_0.빏("cellColor", byu == AutoFilterOperator.CellColor || byu == AutoFilterOperator.NoFill);
					  A_0.븹();
				 }
				 // Returns the fill of the filter's differential format
				 private sg_쓭 Fill
				 {
					  get { return byv.빚(); }
				 }
				 // Returns the workbook of the filter's differential format
				 private sg_쌵 Workbook
				 {
					  // The workbook is taken from the format entry through its sg_옡 interface, so
					  // it follows byv whenever Modify replaces the entry.
					  get { return ((sg_옡<sg_쒠, sg_쒠.re>)byv).뺑(); }
				 }
				 private void CheckWorkbook()
				 {
					  Workbook.삡();
				 }
				 // Called to modify the ColorFilter fill 
				 private void Modify(Action<sg_쓭> A_0)
				 {
					  // Every edit works on a copy from 빥, never on the entry other owners may
					  // share; the action changes only the copy's fill.
					  CheckWorkbook();
					  sg_쒠.re dxfs = Workbook.뾯();
					  sg_쒠 oldDxf = byv;
					  sg_쒠 newDxf = dxfs.빥(oldDxf);
					  A_0(newDxf.빚());
					  sg_쒠 dxf = dxfs.빏(newDxf);
					  // The comparison is cast to object so it checks object identity and ignores
					  // any overloaded equality; when the edit lands on the entry already held,
					  // nothing further happens.
					  if ((object)dxf != (object)oldDxf)
					  {
							((sg_옡<sg_쒠, sg_쒠.re>)oldDxf).빏();
							((sg_옡<sg_쒠, sg_쒠.re>)dxf).빻();
							// Only after a real change are 빏 and 빻 called on the old and new
							// entries, byv repointed, and the owning object notified through 빻 and
							// 뺜.
							byv = dxf;
							bxw.bxp.빻();
							bxw.bxp.뺜();
					  }
				 }
				 // Returns the fill color or the pattern color
				 private sg_쑴 GetColor(bool pattern)
				 {
					  CheckWorkbook();
					  sg_쓭 fill = Fill;
					  // A None pattern yields sg_쑴.dig for both colors; for Solid the flag is
					  // inverted, so Color reads 뺽 and PatternColor reads 뻈.
					  switch (fill.뻓())
					  {
							case Pattern.None:
								 return sg_쑴.dig;
							case Pattern.Solid:
								 pattern = !pattern;
								 break;
					  }
					  if (!pattern)
							return fill.뻈();
					  return fill.뺽();
				 }
				 // Sets the fill color or the pattern color
				 private void FillColorSetter(sg_쓭 A_0, sg_쑴 A_1, bool A_2)
				 {
					  Pattern pattern = A_0.뻓();
					  // Example: setting Color (A_2 false) on a Solid fill flips to true and calls
					  // 븹; setting Color on a Gray50 fill keeps false and calls 비.
					  if (pattern == Pattern.None || pattern == Pattern.Solid || pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
							A_2 = !A_2;
					  if (A_2)
							A_0.븹(A_1, true);
					  else
							A_0.비(A_1, true);
					  // Every color change ends here, so the operator is recomputed from the
					  // pattern after each edit.
					  CheckFillColor(A_0);
				 }
				 // Sets the given patternType
				 private void FillPatternSetter(sg_쓭 A_0, Pattern A_1)
				 {
					  A_0.비(A_1, true);
					  // Switching to Solid passes the old 뺽 color to 빚 and the old 뻈 color to 빏,
					  // in line with the inverted slot handling for Solid in GetColor and
					  // FillColorSetter.
					  if (A_1 == Pattern.Solid)
					  {
							sg_쑴 fgColor = A_0.뻈();
							A_0.빚(A_0.뺽());
							A_0.빏(fgColor);
					  }
					  else if (A_1 == Pattern.LinearGradient || A_1 == Pattern.RectangularGradient)
						  A_0.뻞().비();
					  CheckFillColor(A_0);
				 }
				 // Determine behavior based on patternType...
				 private void CheckFillColor(sg_쓭 A_0)
				 {
					  // A None pattern forces NoFill and resets both colors to the sg_쑴.dih and
					  // sg_쑴.dii values; any other pattern sets CellColor, replacing a font
					  // operator if one was held.
					  if (A_0.뻓() == Pattern.None)
					  {
							byu = AutoFilterOperator.NoFill;
							A_0.빚(sg_쑴.dih);
							A_0.빏(sg_쑴.dii);
							return;
					  }
					  byu = AutoFilterOperator.CellColor;
				 }
				 Color IInterior.Color
				 {
					  get
					  {
							return GetColor(false).빥(Workbook, false);
					  }
					  set
					  {
							// The color is stored as a plain color value through sg_쑴.븹, on the
							// fill slot FillColorSetter chooses for the current pattern.
							Modify(fill => FillColorSetter(fill, sg_쑴.븹(value), false));
					  }
				 }
				 bool IInterior.ColorDefined
				 {
					  get { return true; }
				 }
				 int IInterior.ColorIndex
				 {
					  get
					  {
							return GetColor(false).빚(Workbook, false);
					  }
					  set
					  {
							Modify(fill =>
							{
								 // The index is passed through sg_윈.빻 and resolved to a color by
								 // the workbook, so the fill ends up with that color's value
								 // rather than the index itself.
								 int index = sg_윈.빻(value);
								 Color color = Workbook.비(index);
								 FillColorSetter(fill, sg_쑴.븹(color), false);
							});
					  }
				 }
				 IGradient IInterior.Gradient
				 {
					  // A new wrapper is built on each read, and it is valid only while the fill
					  // keeps the matching gradient pattern; any other pattern gives null.
					  get
					  {
							CheckWorkbook();
							switch (Fill.뻓())
							{
								 case Pattern.LinearGradient:
									  return new Gradient.LinearGradient(this);
								 case Pattern.RectangularGradient:
									  return new Gradient.RectangularGradient(this);
								 default:
									  return null;
							}
					  }
				 }
				 bool IInterior.GradientDefined
				 {
					  get { return true; }
				 }
				 Pattern IInterior.Pattern
				 {
					  get
					  {
							CheckWorkbook();
							return Fill.뻓();
					  }
					  set
					  {
							// FillPatternSetter also recomputes byu, so setting Pattern to None
							// turns this into a NoFill filter.
							Modify(fill => FillPatternSetter(fill, value));
					  }
				 }
				 bool IInterior.PatternDefined
				 {
					  get { return true; }
				 }
				 Color IInterior.PatternColor
				 {
					  get
					  {
							return GetColor(true).빥(Workbook, true);
					  }
					  set
					  {
							Modify(fill => FillColorSetter(fill, sg_쑴.븹(value), true));
					  }
				 }
				 bool IInterior.PatternColorDefined
				 {
					  get { return true; }
				 }
				 int IInterior.PatternColorIndex
				 {
					  get
					  {
							return GetColor(true).빚(Workbook, true);
					  }
					  set
					  {
							Modify(fill =>
							{
								 // Same path as ColorIndex, but the index goes through sg_윈.빰
								 // before the workbook resolves it to a color.
								 int index = sg_윈.빰(value);
								 Color color = Workbook.비(index);
								 FillColorSetter(fill, sg_쑴.븹(color), true);
							});
					  }
				 }
				 ColorSchemeIndex IInterior.PatternThemeColor
				 {
					  get
					  {
							return GetColor(true).빰();
					  }
					  set
					  {
							Modify(fill =>
							{
								 // The theme slot is resolved to its RGB value from the workbook's
								 // 삷 collection and stored as that color; the theme index itself
								 // is not kept.
								 Color color = Workbook.삷()[value].RGB;
								 FillColorSetter(fill, sg_쑴.븹(color), true);
							});
					  }
				 }
				 // Setting this property is a no-op
				 double IInterior.PatternTintAndShade
				 {
					  get
					  {
							return GetColor(true).뻞();
					  }
					  set
					  {
					  }
				 }
				 ColorSchemeIndex IInterior.ThemeColor
				 {
					  get
					  {
							return GetColor(false).빰();
					  }
					  set
					  {
							Modify(fill =>
							{
								 Color color = Workbook.삷()[value].RGB;
								 FillColorSetter(fill, sg_쑴.븹(color), false);
							});
					  }
				 }
				 // Setting this property is a no-op
				 double IInterior.TintAndShade
				 {
					  get
					  {
							return GetColor(false).뻞();
					  }
					  set
					  {
					  }
				 }
				 /// <summary>
				 /// The gradient can be read through sg_엉, but every other sg_엉 member below throws
				 /// NotSupportedException.
				 /// </summary>
				 sg_쓭.sb sg_엉.비()
				 {
					  return Fill.뻞();
				 }
				 sg_쑴 sg_엉.섰()
				 {
					  throw new NotSupportedException();
				 }
				 void sg_엉.섻(sg_쑴 A_0)
				 {
					  throw new NotSupportedException();
				 }
				 sg_쑴 sg_엉.셆()
				 {
					  throw new NotSupportedException();
				 }
				 void sg_엉.셑(sg_쑴 A_0)
				 {
					  throw new NotSupportedException();
				 }
				 void sg_엉.비(sg_엔 A_0)
				 {
					  throw new NotSupportedException();
				 }
				 // Gradient of the ColorFilter fill
				 internal abstract class Gradient : IGradient, IColorStops
				 {
					  // The AutoFilter.ColorFilter
					  private ColorFilter colorFilter;
					  // Returns the gradient pattern
					  protected abstract Pattern GradientPattern { get; }
					  // Initializes this Gradient from the specified colorFilter
					  internal Gradient(ColorFilter A_0)
					  {
							this.colorFilter = A_0;
					  }
					  // Gets the gradient color stops
					  IColorStops IGradient.ColorStops
					  {
							get
							{
								 // Validates before returning, so ColorStops fails at once if the
								 // fill is no longer this gradient kind.
								 GetGradient();
								 return this;
							}
					  }
					  // Gets the ColorStop at the specified index...
					  IColorStop IColorStops.this[int index]
					  {
							get
							{
								 if (index < 0 || index >= GetGradient().뺧())
									  throw new IndexOutOfRangeException("Invalid color stop index.");
								 return GetColorStop(index);
							}
					  }
					  // Gets the number of color stops
					  int IColorStops.Count
					  {
							get
							{
								 return GetGradient().뺧();
							}
					  }
					  // Adds a ColorStop at the given position
					  IColorStop IColorStops.Add(double A_0)
					  {
							GetGradient();
							// The index is set inside the Modify callback, which runs on the
							// copied fill, and is then used to build the returned ColorStop.
							int index = -1;
							colorFilter.Modify(fill =>
							{
								 index = fill.뻞().븹(A_0);
								 fill.뻞().빰(index);
							});
							return GetColorStop(index);
					  }
					  // Removes all of the ColorStops
					  void IColorStops.Clear()
					  {
							GetGradient();
							colorFilter.Modify(fill => fill.뻞().빏());
					  }
					  private ColorStop GetColorStop(int index)
					  {
							return new ColorStop(this, index);
					  }
					  // Returns the gradient of the fill
					  private sg_쓭.sb GetGradient()
					  {
							// Called at the start of every member so that a wrapper whose filter's
							// pattern has since changed throws InvalidOperationException instead
							// of reading the wrong gradient.
							colorFilter.CheckWorkbook();
							sg_쓭 fill = colorFilter.Fill;
							if (fill.뻞() == null || fill.뻓() != GradientPattern)
								 throw new InvalidOperationException("Invalid gradient object.");
							return fill.뻞();
					  }
					  // Implements the ColorStop object
					  internal class ColorStop : IColorStop
					  {
							private Gradient parent;
							/// <summary>
							/// A fixed position in the stop list; it changes only when the Position
							/// setter stores the index returned by 븹.
							/// </summary>
							private int index;
							internal ColorStop(Gradient A_0, int A_1)
							{
								 this.parent = A_0;
								 this.index = A_1;
							}
							// Gets or sets the color for this color stop
							Color IColorStop.Color
							{
								 get
								 {
									  return GetGradient().비(index);
								 }
								 set
								 {
									  GetGradient();
									  parent.colorFilter.Modify(fill => fill.뻞().븹(index, sg_쑴.븹(value)));
								 }
							}
							// Get or sets the position for this color stop
							double IColorStop.Position
							{
								 get
								 {
									  return GetGradient().븹(index);
								 }
								 set
								 {
									  GetGradient();
									  // The static 비 check runs before Modify, so if it throws, no
									  // format entry is copied.
									  sg_쓭.sb.비(value);
									  parent.colorFilter.Modify(fill =>
									  {
										   // The index is replaced with the value 븹 returns, so
										   // this ColorStop follows the index that call reports
										   // after the position moves.
										   index = fill.뻞().븹(index, value);
									  });
								 }
							}
							// Gets or sets the ThemeColor for this color stop
							ColorSchemeIndex IColorStop.ThemeColor
							{
								 get
								 {
									  return GetGradient().빚(index).빰();
								 }
								 set
								 {
									  GetGradient();
									  parent.colorFilter.Modify(fill =>
									  {
										   // Uses the same theme-to-RGB resolution as
										   // IInterior.ThemeColor, through this stop's Workbook
										   // property.
										   Color color = Workbook.삷()[value].RGB;
										   fill.뻞().븹(index, sg_쑴.븹(color));
									  });
								 }
							}
							// Gets the TintAndShade for this color stop, setting it is a no-op
							double IColorStop.TintAndShade
							{
								 get
								 {
									  return GetGradient().빚(index).뻞();
								 }
								 set
								 {
								 }
							}
							// Removes this ColorStop
							void IColorStop.Delete()
							{
								 GetGradient();
								 parent.colorFilter.Modify(new Action<sg_쓭>(DeleteFrom));
								 // With parent cleared, any later use of this ColorStop throws
								 // "Invalid color stop." from GetGradient.
								 parent = null;
							}
							internal sg_쌵 Workbook
							{
								 get { return parent.colorFilter.Workbook; }
							}
							private sg_쓭.sb GetGradient()
							{
								 if (parent == null)
									  throw new InvalidOperationException("Invalid color stop.");
								 sg_쓭.sb gradient = parent.GetGradient();
								 // The stop count is checked on every access, because Clear,
								 // Delete or another change may leave this index past the end.
								 if (index >= gradient.뺧())
									  throw new InvalidOperationException("Invalid color stop index.");
								 return gradient;
							}
							private void DeleteFrom(sg_쓭 A_0)
							{
								 A_0.뻞().빥(index);
							}
					  }
					  // Linear gradient of the ColorFilter fill
					  internal class LinearGradient : Gradient, ILinearGradient, IGradient
					  {
							// Initializes the LinearGradient from the specified colorFilter
							internal LinearGradient(ColorFilter A_0) : base(A_0)
							{
							}
							// Gets or sets the linear gradient angle in degrees
							double ILinearGradient.Degree
							{
								 get
								 {
									  return GetGradient().뺜();
								 }
								 set
								 {
									  GetGradient();
									  // Like every setter here, it first checks that the fill is
									  // still linear, then edits through Modify.
									  colorFilter.Modify(fill => fill.뻞().뺆(value));
								 }
							}
							protected override Pattern GradientPattern
							{
								 get { return Pattern.LinearGradient; }
							}
					  }
					  // Rectangular gradient of the ColorFilter fill
					  internal class RectangularGradient : Gradient, IRectangularGradient, IGradient
					  {
							// Initializes the RectangularGradient from the specified colorFilter
							internal RectangularGradient(ColorFilter A_0) : base(A_0)
							{
							}
							// Get or set the rectangle bottom
							double IRectangularGradient.RectangleBottom
							{
								 get
								 {
									  return GetGradient().뺑();
								 }
								 set
								 {
									  GetGradient();
									  // Each rectangle edge runs the static sg_쓭.sb.빏 check on the
									  // value before Modify copies the format.
									  sg_쓭.sb.빏(value);
									  colorFilter.Modify(fill => fill.뻞().빻(value));
								 }
							}
							// Get or set the rectangle left
							double IRectangularGradient.RectangleLeft
							{
								 get
								 {
									  return GetGradient().뺆();
								 }
								 set
								 {
									  GetGradient();
									  sg_쓭.sb.빏(value);
									  colorFilter.Modify(fill => fill.뻞().빰(value));
								 }
							}
							// Get or set the rectangle right
							double IRectangularGradient.RectangleRight
							{
								 get
								 {
									  return GetGradient().빻();
								 }
								 set
								 {
									  GetGradient();
									  sg_쓭.sb.빏(value);
									  colorFilter.Modify(fill => fill.뻞().빥(value));
								 }
							}
							// Get or set the rectangle top
							double IRectangularGradient.RectangleTop
							{
								 get
								 {
									  return GetGradient().빰();
								 }
								 set
								 {
									  GetGradient();
									  sg_쓭.sb.빏(value);
									  colorFilter.Modify(fill => fill.뻞().빚(value));
								 }
							}
							protected override Pattern GradientPattern
							{
								 get { return Pattern.RectangularGradient; }
							}
					  }
				 }
			}
			// DynamicFilter
			internal partial class DynamicFilter : fa
			{
				 // The dynamicFilter
				 private DynamicFilterCriteria dynamicFilterCriteria;
				 // The minimum and maximum values
				 private double minDate;
				 /// <summary>
				 /// Both stay NaN unless a matching value is supplied; the constructor that takes
				 /// only a FilterColumn leaves them at 0.
				 /// </summary>
				 private double maxDate;
				 // Initializes the DynamicFilter from the specified FilterColumn
				 internal DynamicFilter(FilterColumn A_0) : base(A_0)
				 {
				 }
				 // Initializes the DynamicFilter from the specified FilterColumn and DynamicFilterCriteria
				 internal DynamicFilter(FilterColumn A_0, DynamicFilterCriteria A_1) : base(A_0)
				 {
					  dynamicFilterCriteria = A_1;
					  this.minDate = Double.NaN;
					  this.maxDate = Double.NaN;
				 }
				 // Initializes the DynamicFilter from the specified arguments...
				 internal DynamicFilter(FilterColumn A_0, DynamicFilterCriteria the1stCriteria, sg_썋.썷 minValue, sg_썋.썷 maxValue) : this(A_0, the1stCriteria)
				 {
					  // A bound is taken only when its value is non-null and 뼊 returns true;
					  // otherwise it stays NaN, so an absent bound is distinct from 0.
					  if (minValue != null && minValue.뼊())
							this.minDate = minValue.뻈();
					  if (maxValue != null && maxValue.뼊())
							this.maxDate = maxValue.뻈();
				 }
				 // Returns a clone of this DynamicFilter for the specified FilterColumn
				 internal override fa 뽸(FilterColumn A_0)
				 {
					  // The clone bypasses the bounded constructor and copies both fields
					  // directly, so NaN values carry over unchanged.
					  DynamicFilter columnFilter = new DynamicFilter(A_0, dynamicFilterCriteria);
					  columnFilter.minDate = minDate;
					  columnFilter.maxDate = maxDate;
					  return columnFilter;
				 }
				 // Initializes the DynamicFilter from the specified reader
				 internal void Init(sg_셆 A_0)
				 {
					  // Follows the same pattern as ColorFilter's reader Init, but the callback
					  // passed to 빏 is the 븹 method of a 비 instance that holds the reader and this
					  // filter.
					  비 reader = new 비();
					  reader.bzu = A_0;
					  reader.bzv = this;
					  reader.bzu.빏(new sg_식(reader.븹));
					  ((sg_뻴)reader.bzu).뻓();
				 }
				 internal override bool 뽭()
				 {
					  return true;
				 }
				 // Returns AutoFilterOperator
				 internal override AutoFilterOperator 뾃()
				 {
					  return AutoFilterOperator.Dynamic;
				 }
				 // Returns this DynamicFilter's DynamicFilterCriteria
				 internal override object 뾎()
				 {
					  // Only the criteria are returned; the minimum and maximum stay internal to
					  // this object.
					  return dynamicFilterCriteria;
				 }
			}
		}
	}
}
