/*
 * Exposes the fill of a range's cells (main color, pattern, pattern color, theme colors, tints and
 * gradients) as SpreadsheetGear interior, gradient and color-stop objects. Getters call Refresh,
 * which has the owner bring the cached values up to date; Initialize seeds that cache from one
 * cell and Merge narrows it against others. The setters share one shape: check the workbook, call
 * PrepareChange with the format-cells permission, walk the range with a CellCursor, copy each
 * cell's Fill, change the copy, intern it back, set the apply-fill flag, and notify once only if
 * some cell changed. The nested gradient and color-stop classes edit only cells whose gradient is
 * the very instance the interior has cached.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal sealed partial class CellFormatAccess : RangeBase
		{
			internal sealed partial class Interior2 : IStoredInterior, IInterior
			{
				/// <summary>
				/// The zero value of Pattern: Refresh blanks both cached colors when the cached
				/// pattern equals it, and several color setters rewrite a cell with this pattern
				/// even when its color already matches.
				/// </summary>
				private const SpreadsheetGear.Pattern UnsetPattern = (SpreadsheetGear.Pattern)0;

				/// <summary>
				/// Change kind that NotifyChanged passes to OnChanged for every edit made through
				/// this interior or its gradient and stop objects.
				/// </summary>
				private const RangeChangeKind InteriorChanged = (RangeChangeKind)2;

				/// <summary>
				/// Returns the cached gradient after Refresh; it can be null (Merge and
				/// GradientBase.GetFill both test for that) and only describes the whole range
				/// while GradientDefined is true.
				/// </summary>
				Fill.GradientFill IStoredInterior.GetGradient()
				{
					this.Refresh();
					return this.GradientValue;
				}

				/// <summary>
				/// Hands each cell's gradient to the caller's edit. It does not compare old and new
				/// values first, so every cell is copied and re-interned and a range with any cell
				/// always raises a notification.
				/// </summary>
				void IStoredInterior.EditGradient(IGradientFillEdit target)
				{
					this.CheckWorkbook();
					this.Refresh();
					// Runs before any cell is touched and carries the format-cells protection
					// permission; every setter in this file makes the same call before its cursor
					// walk.
					this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
					bool changed = false;
					CellCursor cursor = new CellCursor(this.Owner.dbn, false);
					while (cursor.GetCurrentCell() != null)
					{
						CellFormat cell = cursor.GetEditableCell();
						// The edit is made on a copy, so the Fill object the cell held before is
						// not altered; the value Intern returns for the copy is what the cell
						// keeps.
						Fill format = this.workbook.GetFills().CreateCopy(cell.Fill());
						target.Apply(format.Gradient());
						cell.SetFill(this.workbook.GetFills().Intern(format));
						// Sets the apply-fill flag on each edited cell; the setters below rewrite
						// any cell that lacks it even when its stored values already match.
						cell.SetApplyFill(true);
						changed = true;
						cursor.MoveNext();
					}
					if (changed)
					{
						this.NotifyChanged();
					}
				}

				/// <summary>
				/// True while every cell merged into the cache has an equivalent gradient and the
				/// pattern is still defined; see Merge for how it is cleared.
				/// </summary>
				public bool GradientDefined
				{
					get
					{
						this.Refresh();
						return this.GradientValueDefined;
					}
				}

				public SpreadsheetGear.Pattern Pattern
				{
					get
					{
						this.Refresh();
						return PatternKind;
					}
					set
					{
						this.CheckWorkbook();
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						// Automatic is never written to a cell: it is turned into Solid before the
						// walk, so every cell ends up with Solid.
						if (value == SpreadsheetGear.Pattern.Automatic)
						{
							value = SpreadsheetGear.Pattern.Solid;
						}
						関.뽔(value);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							// A cell is copied only if its pattern differs or its fill is not yet
							// applied, so setting the pattern a uniform, applied range already has
							// leaves it untouched and raises no notification.
							if (cursor.GetCurrentCell().Fill().GetPattern() != value || !cursor.GetCurrentCell().ApplyFill())
							{
								CellFormat cell = cursor.GetEditableCell();
								Fill format = this.workbook.GetFills().CreateCopy(cell.Fill());
								format.ApplyPattern(value);
								cell.SetFill(this.workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				public bool PatternDefined
				{
					get
					{
						this.Refresh();
						return PatternKindDefined;
					}
				}

				public SpreadsheetGear.Color PatternColor
				{
					get
					{
						this.Refresh();
						// The cached ColorSpec is turned into a Color for display; GetPatternColor
						// returns the same value without this conversion.
						return PatternColorValue.GetDisplayColor(this.workbook, false);
					}
					set
					{
						this.CheckWorkbook();
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						// The incoming Color is turned into a ColorSpec once, outside the loop,
						// and compared with each cell's pattern color.
						ColorSpec color = ColorSpec.FromColor(value, false);
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							// Three cases force a rewrite: the color differs, the fill is not
							// applied, or the pattern is still the zero value; the last lets
							// ApplyPatternColor act on an unpatterned cell whose stored color
							// already matches.
							if (ColorSpec.AreDifferent(cursor.GetCurrentCell().Fill().GetPatternColor(), color) || cursor.GetCurrentCell().Fill().GetPattern() == UnsetPattern || !cursor.GetCurrentCell().ApplyFill())
							{
								CellFormat cell = cursor.GetEditableCell();
								Fill format = this.workbook.GetFills().CreateCopy(cell.Fill());
								format.ApplyPatternColor(color);
								cell.SetFill(this.workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				public ColorSpec GetPatternColor()
				{
					this.Refresh();
					return PatternColorValue;
				}

				/// <summary>
				/// Takes a ColorSpec directly; unlike the PatternColor setter it does not force a
				/// rewrite of cells whose pattern is the zero value.
				/// </summary>
				public void SetPatternColor(ColorSpec value)
				{
					this.CheckWorkbook();
					// An empty ColorSpec is not written as a color; it sets Pattern to None
					// instead, which makes its own PrepareChange call and cursor walk.
					if (!value.IsEmpty())
					{
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							if (ColorSpec.AreDifferent(cursor.GetCurrentCell().Fill().GetPatternColor(), value) || !cursor.GetCurrentCell().ApplyFill())
							{
								CellFormat cell = cursor.GetEditableCell();
								Fill format = this.workbook.GetFills().CreateCopy(cell.Fill());
								format.ApplyPatternColor(value);
								cell.SetFill(this.workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
					else
					{
						this.Pattern = SpreadsheetGear.Pattern.None;
					}
				}

				public bool PatternColorDefined
				{
					get
					{
						this.Refresh();
						return this.PatternColorValueDefined;
					}
				}

				/// <summary>
				/// Reads and writes the pattern color as a color index, going through the workbook
				/// for the lookup and through FromBackgroundColorIndex when setting.
				/// </summary>
				public int PatternColorIndex
				{
					get
					{
						this.Refresh();
						return PatternColorValue.GetColorIndex(this.workbook, false);
					}
					set
					{
						this.CheckWorkbook();
						// An index of -2 is not turned into a color: like an empty ColorSpec in
						// SetPatternColor, it sets Pattern to None.
						if (value != -2)
						{
							this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
							bool changed = false;
							ColorSpec color = ColorSpec.FromBackgroundColorIndex(value);
							CellCursor cursor = new CellCursor(this.Owner.dbn, false);
							while (cursor.GetCurrentCell() != null)
							{
								if (ColorSpec.AreDifferent(cursor.GetCurrentCell().Fill().GetPatternColor(), color) || !cursor.GetCurrentCell().ApplyFill())
								{
									CellFormat cell = cursor.GetEditableCell();
									Fill format = this.workbook.GetFills().CreateCopy(cell.Fill());
									format.ApplyPatternColor(color);
									cell.SetFill(this.workbook.GetFills().Intern(format));
									cell.SetApplyFill(true);
									changed = true;
								}
								cursor.MoveNext();
							}
							if (changed)
							{
								this.NotifyChanged();
							}
						}
						else
						{
							this.Pattern = SpreadsheetGear.Pattern.None;
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex PatternThemeColor
				{
					get
					{
						this.Refresh();
						return PatternColorValue.GetSchemeIndex();
					}
					set
					{
						this.CheckWorkbook();
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							Fill format = cursor.GetCurrentCell().Fill();
							// The color is built per cell because it keeps that cell's current
							// scaled tint: only the scheme index changes, so a tinted pattern
							// color stays tinted.
							ColorSpec color = ColorSpec.FromTheme(value, format.GetPatternColor().GetScaledTint());
							if (ColorSpec.AreDifferent(format.GetPatternColor(), color) || !cursor.GetCurrentCell().ApplyFill() || format.GetPattern() == UnsetPattern)
							{
								CellFormat cell = cursor.GetEditableCell();
								// format still holds the cell's Fill read through GetCurrentCell;
								// it is copied here so that Fill is not altered.
								format = this.workbook.GetFills().CreateCopy(format);
								format.ApplyPatternColor(color);
								cell.SetFill(this.workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				public double PatternTintAndShade
				{
					get
					{
						this.Refresh();
						// Reports the tint of the cached pattern color; after Refresh that color
						// is ColorSpec.eeg when the cached pattern is the zero value.
						return PatternColorValue.GetTint();
					}
					set
					{
						this.CheckWorkbook();
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							Fill format = cursor.GetCurrentCell().Fill();
							// Only cells whose pattern color is a theme color are changed; others
							// are skipped, so a range without theme pattern colors raises no
							// notification.
							if (format.GetPatternColor().GetKind() == ColorSpec.ColorKind.Theme)
							{
								// Keeps the cell's scheme index and replaces only the tint with
								// the scaled value, cast to int.
								ColorSpec color = ColorSpec.FromTheme(format.GetPatternColor().GetSchemeIndex(), (int)ColorSpec.ScaleTint(value));
								if (ColorSpec.AreDifferent(format.GetPatternColor(), color) || !cursor.GetCurrentCell().ApplyFill() || format.GetPattern() == UnsetPattern)
								{
									CellFormat cell = cursor.GetEditableCell();
									format = this.workbook.GetFills().CreateCopy(format);
									// Unlike the other pattern-color setters this uses
									// SetPatternColor, then sets the pattern to Solid itself when
									// it was the zero value.
									format.SetPatternColor(color);
									if (format.GetPattern() == UnsetPattern)
									{
										format.SetPattern(SpreadsheetGear.Pattern.Solid);
									}
									cell.SetFill(this.workbook.GetFills().Intern(format));
									cell.SetApplyFill(true);
									changed = true;
								}
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
				{
					get
					{
						this.Refresh();
						// Reads the scheme index of the cached main fill color, which Refresh
						// blanks to ColorSpec.eeg when the cached pattern is the zero value.
						return CellColor.GetSchemeIndex();
					}
					set
					{
						this.CheckWorkbook();
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							Fill format = cursor.GetCurrentCell().Fill();
							// Same as PatternThemeColor but for the fill's main color: the cell's
							// existing tint on that color is carried into the new theme color.
							ColorSpec color = ColorSpec.FromTheme(value, format.GetColor().GetScaledTint());
							if (ColorSpec.AreDifferent(format.GetColor(), color) || !cursor.GetCurrentCell().ApplyFill() || format.GetPattern() == UnsetPattern)
							{
								CellFormat cell = cursor.GetEditableCell();
								format = this.workbook.GetFills().CreateCopy(format);
								format.ApplyColor(color);
								cell.SetFill(this.workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				public double TintAndShade
				{
					get
					{
						this.Refresh();
						return CellColor.GetTint();
					}
					set
					{
						this.CheckWorkbook();
						this.Owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.Owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							Fill format = cursor.GetCurrentCell().Fill();
							// Cells whose main color is not a theme color are left alone; for
							// theme colors the scheme index stays and only the tint changes.
							if (format.GetColor().GetKind() == ColorSpec.ColorKind.Theme)
							{
								ColorSpec color = ColorSpec.FromTheme(format.GetColor().GetSchemeIndex(), (int)ColorSpec.ScaleTint(value));
								if (ColorSpec.AreDifferent(format.GetColor(), color) || !cursor.GetCurrentCell().ApplyFill() || format.GetPattern() == UnsetPattern)
								{
									CellFormat cell = cursor.GetEditableCell();
									format = this.workbook.GetFills().CreateCopy(format);
									format.ApplyColor(color);
									cell.SetFill(this.workbook.GetFills().Intern(format));
									cell.SetApplyFill(true);
									changed = true;
								}
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				internal Interior2(Workbook workbook, CellFormatAccess owner)
				{
					this.workbook = workbook;
					this.Owner = owner;
				}

				/// <summary>
				/// Narrows the cache against one more cell by clearing each Defined flag whose
				/// value differs. Nothing here sets a flag back to true, and the comparisons always
				/// use the values cached by Initialize. The gradient loses its flag when the
				/// pattern is no longer defined, or when both cached and cell gradients are
				/// compared and not equivalent. Example: two cells with the same gradient pattern
				/// but different stops keep PatternKindDefined and lose GradientValueDefined.
				/// </summary>
				internal void Merge(CellFormat cell)
				{
					Fill format = cell.Fill();
					if (ColorSpec.AreDifferent(CellColor, format.GetColor()))
					{
						CellColorDefined = false;
					}
					if (PatternKind != format.GetPattern())
					{
						PatternKindDefined = false;
					}
					if (ColorSpec.AreDifferent(PatternColorValue, format.GetPatternColor()))
					{
						this.PatternColorValueDefined = false;
					}
					if (this.GradientValueDefined)
					{
						if (PatternKindDefined)
						{
							if (this.GradientValue != null && !this.GradientValue.IsEquivalent(format.Gradient()))
							{
								this.GradientValueDefined = false;
								return;
							}
						}
						else
						{
							this.GradientValueDefined = false;
						}
					}
				}

				internal void NotifyChanged()
				{
					this.Owner.dbn.OnChanged(InteriorChanged);
				}

				/// <summary>
				/// Seeds every cached value from one cell and marks them all defined; Merge can
				/// only clear those flags afterward.
				/// </summary>
				internal void Initialize(CellFormat cell)
				{
					Fill format = cell.Fill();
					CellColor = format.GetColor();
					CellColorDefined = true;
					PatternKind = format.GetPattern();
					PatternKindDefined = true;
					PatternColorValue = format.GetPatternColor();
					this.PatternColorValueDefined = true;
					this.GradientValue = format.Gradient();
					this.GradientValueDefined = true;
				}

				/// <summary>
				/// Has the owner bring the cache current, then, when the cached pattern is the zero
				/// value, sets both cached colors to ColorSpec.eeg so the color getters report that
				/// value rather than the colors stored in the fill.
				/// </summary>
				private void Refresh()
				{
					this.Owner.EnsureCurrent();
					if (PatternKind == UnsetPattern)
					{
						CellColor = ColorSpec.eeg;
						PatternColorValue = ColorSpec.eeg;
					}
				}

				private void CheckWorkbook()
				{
					this.workbook.EnsureWorkbookOpen();
				}

				/// <summary>
				/// Base for the linear and rectangular gradient views. It stores no gradient of its
				/// own: each access goes back through GetFill to the interior's cached gradient, so
				/// a view becomes invalid once the cells' pattern no longer matches
				/// GradientPattern.
				/// </summary>
				internal abstract class GradientBase : SpreadsheetGear.IGradient, SpreadsheetGear.IColorStops
				{
					private Interior2 interior;

					/// <summary>
					/// The pattern the cached cells must have for this view to stay usable; GetFill
					/// compares against it.
					/// </summary>
					protected abstract SpreadsheetGear.Pattern GradientPattern { get; }

					internal GradientBase(Interior2 interior)
					{
						this.interior = interior;
						DebugHelper.Assert(interior.GradientValue != null);
					}

					/// <summary>
					/// GetFill is called only to validate the view; the gradient object serves as
					/// its own stop collection.
					/// </summary>
					SpreadsheetGear.IColorStops SpreadsheetGear.IGradient.ColorStops
					{
						get
						{
							this.GetFill();
							return this;
						}
					}

					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.this[int index]
					{
						get
						{
							// Checked against the stop count of the cached gradient, so index must
							// lie in 0 to Count - 1.
							if (index < 0 || index >= this.GetFill().StopCount())
							{
								throw new IndexOutOfRangeException("Invalid color stop index.");
							}
							return this.CreateStop(index);
						}
					}

					int SpreadsheetGear.IColorStops.Count
					{
						get
						{
							return this.GetFill().StopCount();
						}
					}

					/// <summary>
					/// Adds a stop at position to each cell whose gradient is the cached instance.
					/// The returned stop uses the index AddStop gave for the last matching cell;
					/// stopIndex keeps -1 only when no cell matched.
					/// </summary>
					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.Add(double position)
					{
						this.GetFill();
						CellFormatAccess owner = interior.Owner;
						owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						int stopIndex = -1;
						CellCursor cursor = new CellCursor(owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							if (this.GetMatchingFill(cursor) != null)
							{
								Workbook workbook = interior.workbook;
								CellFormat cell = cursor.GetEditableCell();
								Fill format = workbook.GetFills().CreateCopy(cell.Fill());
								stopIndex = format.Gradient().AddStop(position);
								cell.SetFill(workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
						return this.CreateStop(stopIndex);
					}

					void SpreadsheetGear.IColorStops.Clear()
					{
						this.GetFill();
						CellFormatAccess owner = interior.Owner;
						owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
						bool changed = false;
						CellCursor cursor = new CellCursor(owner.dbn, false);
						while (cursor.GetCurrentCell() != null)
						{
							if (this.GetMatchingFill(cursor) != null)
							{
								Workbook workbook = interior.workbook;
								CellFormat cell = cursor.GetEditableCell();
								Fill format = workbook.GetFills().CreateCopy(cell.Fill());
								format.Gradient().ClearStops();
								cell.SetFill(workbook.GetFills().Intern(format));
								cell.SetApplyFill(true);
								changed = true;
							}
							cursor.MoveNext();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}

					private ColorStop CreateStop(int index)
					{
						return new ColorStop(this, index);
					}

					/// <summary>
					/// Checks the workbook, refreshes the cache and returns the cached gradient. It
					/// throws when there is no gradient or the cached pattern is not this view's,
					/// e.g. a LinearGradient2 after the cells were switched to RectangularGradient.
					/// </summary>
					private Fill.GradientFill GetFill()
					{
						interior.CheckWorkbook();
						interior.Refresh();
						Fill.GradientFill fill = interior.GradientValue;
						if (interior.GradientValue == null || interior.PatternKind != this.GradientPattern)
						{
							throw new InvalidOperationException("Invalid gradient object.");
						}
						return fill;
					}

					private Fill.GradientFill GetMatchingFill(CellCursor cursor)
					{
						Fill.GradientFill fill = cursor.GetCurrentCell().Fill().Gradient();
						// A reference comparison, not IsEquivalent: only cells holding the very
						// gradient instance cached by the interior are edited, and a gradient that
						// is merely equal does not match.
						if ((object)fill != (object)interior.GradientValue)
						{
							return null;
						}
						return fill;
					}

					private void NotifyChanged()
					{
						interior.NotifyChanged();
					}

					/// <summary>
					/// Names a stop by its index in the gradient's stop list, not by identity. The
					/// Position setter moves the index along with the stop, and Delete detaches the
					/// object by clearing gradient.
					/// </summary>
					internal class ColorStop : SpreadsheetGear.IColorStop
					{
						private GradientBase gradient;

						private int index;

						internal ColorStop(GradientBase gradient, int index)
						{
							this.gradient = gradient;
							this.index = index;
						}

						SpreadsheetGear.Color SpreadsheetGear.IColorStop.Color
						{
							get
							{
								return this.GetFill().GetStopRgb(index);
							}
							set
							{
								this.GetFill();
								CellFormatAccess owner = gradient.interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = this.GetMatchingFill(cursor);
									// Cells whose stop already has this RGB are skipped, so
									// setting the current color raises no notification.
									if (fill != null && fill.GetStopRgb(index) != value)
									{
										Workbook workbook = this.Workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										format.Gradient().SetStopColor(index, ColorSpec.FromColor(value));
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									this.NotifyChanged();
								}
							}
						}

						double SpreadsheetGear.IColorStop.Position
						{
							get
							{
								return this.GetFill().GetStopPosition(index);
							}
							set
							{
								this.GetFill();
								// The position is validated before PrepareChange and the cell
								// walk.
								Fill.GradientFill.CheckPosition(value);
								int newIndex = index;
								CellFormatAccess owner = gradient.interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = this.GetMatchingFill(cursor);
									if (fill != null && fill.GetStopPosition(index) != value)
									{
										Workbook workbook = this.Workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										// Moving a stop can reorder the stops; the index follows
										// this stop to its new slot once every cell is done.
										newIndex = format.Gradient().SetStopPosition(index, value);
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								index = newIndex;
								if (changed)
								{
									this.NotifyChanged();
								}
							}
						}

						SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.IColorStop.ThemeColor
						{
							get
							{
								return this.GetFill().GetStopColor(index).GetSchemeIndex();
							}
							set
							{
								this.GetFill();
								CellFormatAccess owner = gradient.interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = this.GetMatchingFill(cursor);
									if (fill != null)
									{
										// Only the scheme index is compared, so a stop that
										// already has this scheme index is left as is even if its
										// color kind or tint differs.
										if (fill.GetStopColor(index).GetSchemeIndex() != value)
										{
											Workbook workbook = this.Workbook;
											CellFormat cell = cursor.GetEditableCell();
											Fill format = workbook.GetFills().CreateCopy(cell.Fill());
											// The tint for the new theme stop color is read from
											// format.GetColor(), the cell's main fill color.
											format.Gradient().SetStopColor(index, ColorSpec.FromTheme(value, format.GetColor().GetScaledTint()));
											cell.SetFill(workbook.GetFills().Intern(format));
											cell.SetApplyFill(true);
											changed = true;
										}
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									this.NotifyChanged();
								}
							}
						}

						double SpreadsheetGear.IColorStop.TintAndShade
						{
							get
							{
								return this.GetFill().GetStopColor(index).GetTint();
							}
							set
							{
								// The stop color is read once from the cached gradient and decides
								// for all cells: if it is not a theme color nothing happens. Its
								// tint is also what is compared with value, so either every
								// matching cell is rewritten or none is.
								ColorSpec color = this.GetFill().GetStopColor(index);
								if (color.GetKind() == ColorSpec.ColorKind.Theme)
								{
									CellFormatAccess owner = gradient.interior.Owner;
									owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
									bool changed = false;
									CellCursor cursor = new CellCursor(owner.dbn, false);
									while (cursor.GetCurrentCell() != null)
									{
										if (this.GetMatchingFill(cursor) != null && color.GetTint() != value)
										{
											Workbook workbook = this.Workbook;
											CellFormat cell = cursor.GetEditableCell();
											Fill format = workbook.GetFills().CreateCopy(cell.Fill());
											format.Gradient().SetStopColor(index, ColorSpec.FromTheme(color.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)));
											cell.SetFill(workbook.GetFills().Intern(format));
											cell.SetApplyFill(true);
											changed = true;
										}
										cursor.MoveNext();
									}
									if (changed)
									{
										this.NotifyChanged();
									}
								}
							}
						}

						/// <summary>
						/// Removes the stop at index from each matching cell, then clears gradient
						/// so any later use of this object throws "Invalid color stop.".
						/// </summary>
						void SpreadsheetGear.IColorStop.Delete()
						{
							this.GetFill();
							CellFormatAccess owner = gradient.interior.Owner;
							owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
							bool changed = false;
							CellCursor cursor = new CellCursor(owner.dbn, false);
							while (cursor.GetCurrentCell() != null)
							{
								if (this.GetMatchingFill(cursor) != null)
								{
									Workbook workbook = this.Workbook;
									CellFormat cell = cursor.GetEditableCell();
									Fill format = workbook.GetFills().CreateCopy(cell.Fill());
									format.Gradient().RemoveStop(index);
									cell.SetFill(workbook.GetFills().Intern(format));
									cell.SetApplyFill(true);
									changed = true;
								}
								cursor.MoveNext();
							}
							if (changed)
							{
								this.NotifyChanged();
							}
							gradient = null;
						}

						internal Workbook Workbook
						{
							get
							{
								return gradient.interior.workbook;
							}
						}

						/// <summary>
						/// Throws once the stop was deleted, or when index is past the current stop
						/// count, e.g. index 2 after the gradient dropped to two stops.
						/// </summary>
						private Fill.GradientFill GetFill()
						{
							if (gradient == null)
							{
								throw new InvalidOperationException("Invalid color stop.");
							}
							Fill.GradientFill fill = gradient.GetFill();
							if (index >= fill.StopCount())
							{
								throw new InvalidOperationException("Invalid color stop index.");
							}
							return fill;
						}

						private Fill.GradientFill GetMatchingFill(CellCursor cursor)
						{
							return gradient.GetMatchingFill(cursor);
						}

						private void NotifyChanged()
						{
							gradient.NotifyChanged();
						}
					}

					/// <summary>
					/// Linear gradient view; valid only while the cached pattern is LinearGradient
					/// and adds the Degree angle.
					/// </summary>
					internal class LinearGradient2 : GradientBase, SpreadsheetGear.ILinearGradient, SpreadsheetGear.IGradient
					{
						internal LinearGradient2(Interior2 interior) : base(interior)
						{
						}

						double SpreadsheetGear.ILinearGradient.Degree
						{
							get
							{
								return this.GetFill().GetDegree();
							}
							set
							{
								this.GetFill();
								CellFormatAccess owner = interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									// Cells with another gradient instance, or already at this
									// degree, are skipped.
									if (fill != null && fill.GetDegree() != value)
									{
										Workbook workbook = interior.workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										format.Gradient().SetDegree(value);
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									base.NotifyChanged();
								}
							}
						}

						protected override SpreadsheetGear.Pattern GradientPattern
						{
							get
							{
								return SpreadsheetGear.Pattern.LinearGradient;
							}
						}
					}

					/// <summary>
					/// Rectangular gradient view; valid only while the cached pattern is
					/// RectangularGradient. Its four edge setters share one shape, each validating
					/// the value with CheckEdge first.
					/// </summary>
					internal class RectangularGradient : GradientBase, SpreadsheetGear.IRectangularGradient, SpreadsheetGear.IGradient
					{
						internal RectangularGradient(Interior2 interior) : base(interior)
						{
						}

						double SpreadsheetGear.IRectangularGradient.RectangleBottom
						{
							get
							{
								return base.GetFill().GetBottom();
							}
							set
							{
								base.GetFill();
								// CheckEdge runs before PrepareChange and the cell walk, so the
								// value is checked before any cell is touched.
								Fill.GradientFill.CheckEdge(value);
								CellFormatAccess owner = interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.GetBottom() != value)
									{
										Workbook workbook = interior.workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										format.Gradient().SetBottom(value);
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									base.NotifyChanged();
								}
							}
						}

						double SpreadsheetGear.IRectangularGradient.RectangleLeft
						{
							get
							{
								return base.GetFill().GetLeft();
							}
							set
							{
								base.GetFill();
								Fill.GradientFill.CheckEdge(value);
								CellFormatAccess owner = interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.GetLeft() != value)
									{
										Workbook workbook = interior.workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										format.Gradient().SetLeft(value);
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									base.NotifyChanged();
								}
							}
						}

						double SpreadsheetGear.IRectangularGradient.RectangleRight
						{
							get
							{
								return base.GetFill().GetRight();
							}
							set
							{
								base.GetFill();
								Fill.GradientFill.CheckEdge(value);
								CellFormatAccess owner = interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.GetRight() != value)
									{
										Workbook workbook = interior.workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										format.Gradient().SetRight(value);
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									base.NotifyChanged();
								}
							}
						}

						double SpreadsheetGear.IRectangularGradient.RectangleTop
						{
							get
							{
								return base.GetFill().GetTop();
							}
							set
							{
								base.GetFill();
								Fill.GradientFill.CheckEdge(value);
								CellFormatAccess owner = interior.Owner;
								owner.dbn.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.GetCurrentCell() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.GetTop() != value)
									{
										Workbook workbook = interior.workbook;
										CellFormat cell = cursor.GetEditableCell();
										Fill format = workbook.GetFills().CreateCopy(cell.Fill());
										format.Gradient().SetTop(value);
										cell.SetFill(workbook.GetFills().Intern(format));
										cell.SetApplyFill(true);
										changed = true;
									}
									cursor.MoveNext();
								}
								if (changed)
								{
									base.NotifyChanged();
								}
							}
						}

						protected override SpreadsheetGear.Pattern GradientPattern
						{
							get
							{
								return SpreadsheetGear.Pattern.RectangularGradient;
							}
						}
					}
				}
			}
		}
	}
}
