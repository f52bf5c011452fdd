using System;
using SpreadsheetGear;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal sealed partial class CellFormatAccess : RangeBase
		{
			internal sealed partial class Interior2 : 菵, IInterior
			{
				/// <summary>
				/// Pattern value zero marks a cell whose fill has never been set; Refresh and the
				/// setters treat it as "no fill yet".
				/// </summary>
				private const SpreadsheetGear.Pattern UnsetPattern = (SpreadsheetGear.Pattern)0;

				private const 躐 InteriorChanged = (躐)2;

				/// <summary>
				/// Returns the gradient captured from the first cell of the range, or the value
				/// left by Merge; Refresh first so it reflects the current selection.
				/// </summary>
				Fill.GradientFill 菵.쀉()
				{
					this.Refresh();
					return this.쎒;
				}

				/// <summary>
				/// Lets a caller edit the gradient of every cell: each cell's format is cloned, the
				/// clone's gradient is edited, and the cell is repointed at the pooled result.
				/// </summary>
				void 菵.쀉(蒪 target)
				{
					this.CheckWorkbook();
					this.Refresh();
					// Prepares the range for a formatting change before any cell is touched; every
					// setter in this class repeats this call first.
					this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
					bool changed = false;
					CellCursor cursor = new CellCursor(this.쓼.dbn, false);
					while (cursor.쎒() != null)
					{
						CellFormat cell = cursor.셳();
						// Formats are shared between cells, so the cell's format is copied before
						// mutation and re-interned on the next line rather than edited in place.
						Fill format = this.얱.풊().숨(cell.톶());
						target.뽔(format.줺());
						cell.뽔(this.얱.풊().삾(format));
						cell.얱(true);
						changed = true;
						cursor.쀉();
					}
					// Listeners are notified only when at least one cell actually changed, so an
					// empty range raises nothing.
					if (changed)
					{
						this.NotifyChanged();
					}
				}

				public bool GradientDefined
				{
					get
					{
						this.Refresh();
						return this.쑇;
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
						this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
						// Automatic is stored as Solid; reading Pattern back after setting
						// Automatic yields Solid.
						if (value == SpreadsheetGear.Pattern.Automatic)
						{
							value = SpreadsheetGear.Pattern.Solid;
						}
						関.뽔(value);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.쓼.dbn, false);
						while (cursor.쎒() != null)
						{
							// A cell is rewritten when its pattern differs or when the cursor
							// reports it lacks its own record, so such cells still get one even if
							// the value already matches.
							if (cursor.쎒().톶().종() != value || !cursor.쎒().쭙())
							{
								CellFormat cell = cursor.셳();
								Fill format = this.얱.풊().숨(cell.톶());
								format.뽔(value);
								cell.뽔(this.얱.풊().삾(format));
								cell.얱(true);
								changed = true;
							}
							cursor.쀉();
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
						return PatternColorValue.숨(this.얱, false);
					}
					set
					{
						this.CheckWorkbook();
						this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						毫 color = 毫.뽔(value, false);
						CellCursor cursor = new CellCursor(this.쓼.dbn, false);
						while (cursor.쎒() != null)
						{
							// Unset-pattern cells are always rewritten so a color set on a blank
							// fill is actually recorded.
							if (毫.뽔(cursor.쎒().톶().윛(), color) || cursor.쎒().톶().종() == UnsetPattern || !cursor.쎒().쭙())
							{
								CellFormat cell = cursor.셳();
								Fill format = this.얱.풊().숨(cell.톶());
								format.뽔(color);
								cell.뽔(this.얱.풊().삾(format));
								cell.얱(true);
								changed = true;
							}
							cursor.쀉();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				public 毫 PatternColorSpec
				{
					get
					{
						this.Refresh();
						return PatternColorValue;
					}
					set
					{
						this.CheckWorkbook();
						// A color spec for which the check is true clears the fill by setting the
						// pattern to None instead of storing it.
						if (!value.쓼())
						{
							this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
							bool changed = false;
							CellCursor cursor = new CellCursor(this.쓼.dbn, false);
							while (cursor.쎒() != null)
							{
								if (毫.뽔(cursor.쎒().톶().윛(), value) || !cursor.쎒().쭙())
								{
									CellFormat cell = cursor.셳();
									Fill format = this.얱.풊().숨(cell.톶());
									format.뽔(value);
									cell.뽔(this.얱.풊().삾(format));
									cell.얱(true);
									changed = true;
								}
								cursor.쀉();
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

				public bool PatternColorDefined
				{
					get
					{
						this.Refresh();
						return this.식;
					}
				}

				public int PatternColorIndex
				{
					get
					{
						this.Refresh();
						return PatternColorValue.셳(this.얱, false);
					}
					set
					{
						this.CheckWorkbook();
						// Index -2 is not stored as a color; it clears the fill by setting the
						// pattern to None.
						if (value != -2)
						{
							this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
							bool changed = false;
							毫 color = 毫.뽔(value);
							CellCursor cursor = new CellCursor(this.쓼.dbn, false);
							while (cursor.쎒() != null)
							{
								if (毫.뽔(cursor.쎒().톶().윛(), color) || !cursor.쎒().쭙())
								{
									CellFormat cell = cursor.셳();
									Fill format = this.얱.풊().숨(cell.톶());
									format.뽔(color);
									cell.뽔(this.얱.풊().삾(format));
									cell.얱(true);
									changed = true;
								}
								cursor.쀉();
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
						return PatternColorValue.식();
					}
					set
					{
						this.CheckWorkbook();
						this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.쓼.dbn, false);
						while (cursor.쎒() != null)
						{
							Fill format = cursor.쎒().톶();
							// The cell's existing tint is carried over, so changing the theme slot
							// keeps each cell's own tint and shade.
							毫 color = 毫.뽔(value, format.윛().줺());
							if (毫.뽔(format.윛(), color) || !cursor.쎒().쭙() || format.종() == UnsetPattern)
							{
								CellFormat cell = cursor.셳();
								format = this.얱.풊().숨(format);
								format.뽔(color);
								cell.뽔(this.얱.풊().삾(format));
								cell.얱(true);
								changed = true;
							}
							cursor.쀉();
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
						return PatternColorValue.짯();
					}
					set
					{
						this.CheckWorkbook();
						this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.쓼.dbn, false);
						while (cursor.쎒() != null)
						{
							Fill format = cursor.쎒().톶();
							// Tint applies only to theme-based colors; cells of any other color
							// kind are left untouched.
							if (format.윛().쑇() == 毫.ColorKind.셳)
							{
								// The tint is converted to the stored integer form before building
								// the color, so values that convert alike compare equal and cause
								// no rewrite.
								毫 color = 毫.뽔(format.윛().식(), (int)毫.뽔(value));
								if (毫.뽔(format.윛(), color) || !cursor.쎒().쭙() || format.종() == UnsetPattern)
								{
									CellFormat cell = cursor.셳();
									format = this.얱.풊().숨(format);
									format.삾(color);
									// A tinted pattern color on a never-filled cell would be
									// invisible, so the pattern is forced to Solid.
									if (format.종() == UnsetPattern)
									{
										format.셳(SpreadsheetGear.Pattern.Solid);
									}
									cell.뽔(this.얱.풊().삾(format));
									cell.얱(true);
									changed = true;
								}
							}
							cursor.쀉();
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
						return CellColor.식();
					}
					set
					{
						this.CheckWorkbook();
						this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.쓼.dbn, false);
						while (cursor.쎒() != null)
						{
							Fill format = cursor.쎒().톶();
							// Same as PatternThemeColor but for the cell color, keeping each
							// cell's existing tint.
							毫 color = 毫.뽔(value, format.쟐().줺());
							if (毫.뽔(format.쟐(), color) || !cursor.쎒().쭙() || format.종() == UnsetPattern)
							{
								CellFormat cell = cursor.셳();
								format = this.얱.풊().숨(format);
								format.쀉(color);
								cell.뽔(this.얱.풊().삾(format));
								cell.얱(true);
								changed = true;
							}
							cursor.쀉();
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
						return CellColor.짯();
					}
					set
					{
						this.CheckWorkbook();
						this.쓼.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						CellCursor cursor = new CellCursor(this.쓼.dbn, false);
						while (cursor.쎒() != null)
						{
							Fill format = cursor.쎒().톶();
							// Cells whose cell color is not theme-based are skipped, so their tint
							// cannot be set here.
							if (format.쟐().쑇() == 毫.ColorKind.셳)
							{
								毫 color = 毫.뽔(format.쟐().식(), (int)毫.뽔(value));
								if (毫.뽔(format.쟐(), color) || !cursor.쎒().쭙() || format.종() == UnsetPattern)
								{
									CellFormat cell = cursor.셳();
									format = this.얱.풊().숨(format);
									format.쀉(color);
									cell.뽔(this.얱.풊().삾(format));
									cell.얱(true);
									changed = true;
								}
							}
							cursor.쀉();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
					}
				}

				internal Interior2(坪 workbook, CellFormatAccess owner)
				{
					this.얱 = workbook;
					this.쓼 = owner;
				}

				/// <summary>
				/// Folds another cell into the aggregate; each property stays defined only while
				/// every merged cell agrees with the first.
				/// </summary>
				internal void Merge(CellFormat cell)
				{
					Fill format = cell.톶();
					if (毫.뽔(CellColor, format.쟐()))
					{
						CellColorDefined = false;
					}
					if (PatternKind != format.종())
					{
						PatternKindDefined = false;
					}
					if (毫.뽔(PatternColorValue, format.윛()))
					{
						this.식 = false;
					}
					// The gradient stays defined only while the pattern is uniform and every cell
					// holds an equivalent gradient.
					if (this.쑇)
					{
						if (PatternKindDefined)
						{
							if (this.쎒 != null && !this.쎒.쀉(format.줺()))
							{
								this.쑇 = false;
								return;
							}
						}
						else
						{
							this.쑇 = false;
						}
					}
				}

				internal void NotifyChanged()
				{
					this.쓼.dbn.뽔(InteriorChanged);
				}

				/// <summary>
				/// Seeds the aggregate from the first cell; Merge then clears flags for the
				/// remaining cells.
				/// </summary>
				internal void Initialize(CellFormat cell)
				{
					Fill format = cell.톶();
					CellColor = format.쟐();
					CellColorDefined = true;
					PatternKind = format.종();
					PatternKindDefined = true;
					PatternColorValue = format.윛();
					this.식 = true;
					this.쎒 = format.줺();
					this.쑇 = true;
				}

				private void Refresh()
				{
					this.쓼.ㇱ();
					// With no fill, reported colors are reset so stale values from the merged
					// formats are never returned.
					if (PatternKind == UnsetPattern)
					{
						CellColor = 毫.eeg;
						PatternColorValue = 毫.eeg;
					}
				}

				private void CheckWorkbook()
				{
					this.얱.EnsureWorkbookOpen();
				}

				internal abstract class GradientBase : SpreadsheetGear.IGradient, SpreadsheetGear.IColorStops
				{
					private Interior2 interior;

					protected abstract SpreadsheetGear.Pattern GradientPattern { get; }

					internal GradientBase(Interior2 interior)
					{
						this.interior = interior;
						// A gradient wrapper must only be built while the aggregate holds a
						// gradient.
						쎜.뽔(interior.쎒 != null);
					}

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
							if (index < 0 || index >= this.GetFill().윛())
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
							return this.GetFill().윛();
						}
					}

					SpreadsheetGear.IColorStop SpreadsheetGear.IColorStops.Add(double position)
					{
						// Validates that the gradient is still present before mutating any cell.
						this.GetFill();
						CellFormatAccess owner = interior.쓼;
						owner.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						int stopIndex = -1;
						CellCursor cursor = new CellCursor(owner.dbn, false);
						while (cursor.쎒() != null)
						{
							// Only cells sharing the identical gradient instance are edited;
							// others in the range keep their own gradient.
							if (this.GetMatchingFill(cursor) != null)
							{
								坪 workbook = interior.얱;
								CellFormat cell = cursor.셳();
								Fill format = workbook.풊().숨(cell.톶());
								stopIndex = format.줺().뽔(position);
								cell.뽔(workbook.풊().삾(format));
								cell.얱(true);
								changed = true;
							}
							cursor.쀉();
						}
						if (changed)
						{
							this.NotifyChanged();
						}
						// The returned stop uses the index from the last matching cell; it stays
						// -1 when no cell matched.
						return this.CreateStop(stopIndex);
					}

					void SpreadsheetGear.IColorStops.Clear()
					{
						this.GetFill();
						CellFormatAccess owner = interior.쓼;
						owner.dbn.뽔(false, false, false, true, 鸞.쀉);
						bool changed = false;
						CellCursor cursor = new CellCursor(owner.dbn, false);
						while (cursor.쎒() != null)
						{
							if (this.GetMatchingFill(cursor) != null)
							{
								坪 workbook = interior.얱;
								CellFormat cell = cursor.셳();
								Fill format = workbook.풊().숨(cell.톶());
								format.줺().삾();
								cell.뽔(workbook.풊().삾(format));
								cell.얱(true);
								changed = true;
							}
							cursor.쀉();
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

					private Fill.GradientFill GetFill()
					{
						interior.CheckWorkbook();
						interior.Refresh();
						Fill.GradientFill fill = interior.쎒;
						// Throws once the range's fill is no longer a gradient of this wrapper's
						// kind, so stale wrappers fail instead of editing other fills.
						if (interior.쎒 == null || interior.PatternKind != this.GradientPattern)
						{
							throw new InvalidOperationException("Invalid gradient object.");
						}
						return fill;
					}

					private Fill.GradientFill GetMatchingFill(CellCursor cursor)
					{
						Fill.GradientFill fill = cursor.쎒().톶().줺();
						// Reference comparison: formats are interned, so equal gradients on
						// different cells are expected to share one instance.
						if ((object)fill != (object)interior.쎒)
						{
							return null;
						}
						return fill;
					}

					private void NotifyChanged()
					{
						interior.NotifyChanged();
					}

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
								return this.GetFill().쀉(index);
							}
							set
							{
								this.GetFill();
								CellFormatAccess owner = gradient.interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = this.GetMatchingFill(cursor);
									if (fill != null && fill.쀉(index) != value)
									{
										坪 workbook = this.Workbook;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										format.줺().뽔(index, 毫.뽔(value));
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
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
								return this.GetFill().뽔(index);
							}
							set
							{
								this.GetFill();
								// Validates the position before touching any cell, so an
								// out-of-range value changes nothing.
								Fill.GradientFill.쀉(value);
								CellFormatAccess owner = gradient.interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = this.GetMatchingFill(cursor);
									if (fill != null && fill.뽔(index) != value)
									{
										坪 workbook = this.Workbook;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										// Moving a stop can reorder the stops; the index is
										// updated to follow this stop to its new slot.
										index = format.줺().뽔(index, value);
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
								}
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
								return this.GetFill().셳(index).식();
							}
							set
							{
								this.GetFill();
								CellFormatAccess owner = gradient.interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = this.GetMatchingFill(cursor);
									if (fill != null)
									{
										if (fill.셳(index).식() != value)
										{
											坪 workbook = this.Workbook;
											CellFormat cell = cursor.셳();
											Fill format = workbook.풊().숨(cell.톶());
											// The new theme color takes its tint from the cell
											// color, not from the stop's previous color.
											format.줺().뽔(index, 毫.뽔(value, format.쟐().줺()));
											cell.뽔(workbook.풊().삾(format));
											cell.얱(true);
											changed = true;
										}
									}
									cursor.쀉();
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
								return this.GetFill().셳(index).짯();
							}
							set
							{
								// Tint is only settable on theme-based stops; for other stops the
								// setter does nothing.
								毫 color = this.GetFill().셳(index);
								if (color.쑇() == 毫.ColorKind.셳)
								{
									CellFormatAccess owner = gradient.interior.쓼;
									owner.dbn.뽔(false, false, false, true, 鸞.쀉);
									bool changed = false;
									CellCursor cursor = new CellCursor(owner.dbn, false);
									while (cursor.쎒() != null)
									{
										if (this.GetMatchingFill(cursor) != null && color.짯() != value)
										{
											坪 workbook = this.Workbook;
											CellFormat cell = cursor.셳();
											Fill format = workbook.풊().숨(cell.톶());
											format.줺().뽔(index, 毫.뽔(color.식(), (int)毫.뽔(value)));
											cell.뽔(workbook.풊().삾(format));
											cell.얱(true);
											changed = true;
										}
										cursor.쀉();
									}
									if (changed)
									{
										this.NotifyChanged();
									}
								}
							}
						}

						void SpreadsheetGear.IColorStop.Delete()
						{
							this.GetFill();
							CellFormatAccess owner = gradient.interior.쓼;
							owner.dbn.뽔(false, false, false, true, 鸞.쀉);
							bool changed = false;
							CellCursor cursor = new CellCursor(owner.dbn, false);
							while (cursor.쎒() != null)
							{
								if (this.GetMatchingFill(cursor) != null)
								{
									坪 workbook = this.Workbook;
									CellFormat cell = cursor.셳();
									Fill format = workbook.풊().숨(cell.톶());
									format.줺().식(index);
									cell.뽔(workbook.풊().삾(format));
									cell.얱(true);
									changed = true;
								}
								cursor.쀉();
							}
							if (changed)
							{
								this.NotifyChanged();
							}
							// After deletion this stop object is dead; any further access throws
							// from GetFill.
							gradient = null;
						}

						internal 坪 Workbook
						{
							get
							{
								return gradient.interior.얱;
							}
						}

						private Fill.GradientFill GetFill()
						{
							if (gradient == null)
							{
								throw new InvalidOperationException("Invalid color stop.");
							}
							Fill.GradientFill fill = gradient.GetFill();
							// Guards against stops removed through another handle; the index may
							// now exceed the stop count.
							if (index >= fill.윛())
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

					internal class LinearGradient2 : GradientBase, SpreadsheetGear.ILinearGradient, SpreadsheetGear.IGradient
					{
						internal LinearGradient2(Interior2 interior) : base(interior)
						{
						}

						double SpreadsheetGear.ILinearGradient.Degree
						{
							get
							{
								return this.GetFill().왦();
							}
							set
							{
								this.GetFill();
								CellFormatAccess owner = interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.왦() != value)
									{
										坪 workbook = interior.얱;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										format.줺().쑇(value);
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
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

					internal class RectangularGradient : GradientBase, SpreadsheetGear.IRectangularGradient, SpreadsheetGear.IGradient
					{
						internal RectangularGradient(Interior2 interior) : base(interior)
						{
						}

						double SpreadsheetGear.IRectangularGradient.RectangleBottom
						{
							get
							{
								return base.GetFill().얱();
							}
							set
							{
								base.GetFill();
								// All four rectangle edges share the same range check before any
								// cell is edited.
								Fill.GradientFill.삾(value);
								CellFormatAccess owner = interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.얱() != value)
									{
										坪 workbook = interior.얱;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										format.줺().쎒(value);
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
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
								return base.GetFill().쓼();
							}
							set
							{
								base.GetFill();
								Fill.GradientFill.삾(value);
								CellFormatAccess owner = interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.쓼() != value)
									{
										坪 workbook = interior.얱;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										format.줺().식(value);
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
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
								return base.GetFill().쑇();
							}
							set
							{
								base.GetFill();
								Fill.GradientFill.삾(value);
								CellFormatAccess owner = interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.쑇() != value)
									{
										坪 workbook = interior.얱;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										format.줺().숨(value);
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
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
								return base.GetFill().쎒();
							}
							set
							{
								base.GetFill();
								Fill.GradientFill.삾(value);
								CellFormatAccess owner = interior.쓼;
								owner.dbn.뽔(false, false, false, true, 鸞.쀉);
								bool changed = false;
								CellCursor cursor = new CellCursor(owner.dbn, false);
								while (cursor.쎒() != null)
								{
									Fill.GradientFill fill = base.GetMatchingFill(cursor);
									if (fill != null && fill.쎒() != value)
									{
										坪 workbook = interior.얱;
										CellFormat cell = cursor.셳();
										Fill format = workbook.풊().숨(cell.톶());
										format.줺().셳(value);
										cell.뽔(workbook.풊().삾(format));
										cell.얱(true);
										changed = true;
									}
									cursor.쀉();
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
