/*
 * Exposes and edits the fill of a cell range: colors by index, value, theme or tint, the pattern,
 * and linear or rectangular gradients with their stops. Getters call EnsureLoaded, which refreshes
 * the cell through 뫎, then return fields that LoadFormat sets from one format entry and
 * MergeFormat narrows when another entry disagrees. Setters share one shape: CheckEditable,
 * prepare the range with cub.鳮, walk its cells with a CellRangeCursor, rework the format of each
 * cell that needs it, write every cell back, and call NotifyChanged only if one changed. Gradient
 * wrappers touch only cells sharing the loaded gradient object.
 */
#nullable disable

using SpreadsheetGear;
using SpreadsheetGear.Themes;
using System;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal sealed partial class Cell
		{
			internal sealed partial class CellInterior : sg_蓩, IInterior
			{
				/// <summary>
				/// Reads the fill color as an index; the second argument to 鷝 is true for any
				/// loaded pattern other than Solid.
				/// </summary>
				public int ColorIndex
				{
					get
					{
						this.EnsureLoaded();
						return this.baseColor.鷝(this.workbook, !(this.pattern == Pattern.Solid));
					}
					set
					{
						this.CheckEditable();
						// The value -2 is not stored as a color: it goes to the Pattern setter
						// with Pattern.None instead.
						if (value != -2)
						{
							this.cell.cub.鳮(false, false, false, true);
							bool flag = false;
							CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
							while (cursor.Ꙅ() != null)
							{
								Pattern cellPattern = cursor.Ꙅ().ꤑ().ꆙ();
								// The color is built per cell, because the factory used depends on
								// that cell's own pattern as judged by sg_猬.鷝, so cells with
								// different patterns can get differently built colors from the
								// same index.
								sg_涒 color = sg_猬.鷝(cellPattern) ? sg_涒.鷝(value) : sg_涒.鳮(value);
								// A cell is rewritten when sg_涒.鳮 holds for its color and the new
								// one (the test MergeFormat uses to clear baseColorDefined), when
								// 덖 is false, or when its pattern is 0, so cells with pattern 0
								// are always rewritten.
								if (sg_涒.鳮(cursor.Ꙅ().ꤑ().ꊈ(), color) || !cursor.Ꙅ().덖() || (int)cellPattern == 0)
								{
									sg_땵 entry = cursor.GetCellFormat();
									sg_猬 format = this.workbook.옂().黌(entry.ꤑ());
									format.龻(color);
									entry.鳮(this.workbook.옂().ꂪ(format));
									entry.ꕕ(true);
									flag = true;
								}
								// WriteCurrentCell runs on every visited cell, whether or not its
								// entry was changed above.
								cursor.WriteCurrentCell();
							}
							// NotifyChanged is raised once per call and only when at least one
							// cell's format was replaced; a setter that changes nothing raises
							// nothing.
							if (flag)
							{
								this.NotifyChanged();
							}
						}
						else
						{
							this.Pattern = Pattern.None;
						}
					}
				}

				/// <summary>
				/// Returns a new wrapper on each read, chosen by the loaded pattern; any pattern
				/// other than the two gradient kinds yields null. The wrapper checks the pattern
				/// again on use, so it throws once the range's pattern no longer matches.
				/// </summary>
				public IGradient Gradient
				{
					get
					{
						this.EnsureLoaded();
						return ((this.pattern) switch
						{
							Pattern.LinearGradient => new GradientImpl.LinearGradientImpl(this), 
							Pattern.RectangularGradient => new GradientImpl.RectangularGradientImpl(this), 
							_ => null, 
						});
					}
				}

				/// <summary>
				/// True only while loaded is set: LoadFormat sets it and MergeFormat clears it when
				/// the pattern differs across entries or another entry's gradient fails
				/// patternEntry.鷝.
				/// </summary>
				public bool GradientDefined
				{
					get
					{
						this.EnsureLoaded();
						return this.loaded;
					}
				}

				public Pattern Pattern
				{
					get
					{
						this.EnsureLoaded();
						return this.pattern;
					}
					set
					{
						this.CheckEditable();
						this.cell.cub.鳮(false, false, false, true);
						// Automatic is stored as Solid, so reading Pattern back after setting
						// Automatic returns Solid.
						if (value == Pattern.Automatic)
						{
							value = Pattern.Solid;
						}
						// sg_鞕.鳮 receives the value before any cell is touched, so if it throws
						// the range is unchanged.
						sg_鞕.鳮(value);
						bool flag = false;
						CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							// Rewrites a cell when its pattern differs from the new one or 덖 is
							// false; cells already holding the pattern are left alone.
							if (cursor.Ꙅ().ꤑ().ꆙ() != value || !cursor.Ꙅ().덖())
							{
								sg_땵 entry = cursor.GetCellFormat();
								sg_猬 format = this.workbook.옂().黌(entry.ꤑ());
								format.龻(value);
								entry.鳮(this.workbook.옂().ꂪ(format));
								entry.ꕕ(true);
								flag = true;
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}
				}

				/// <summary>
				/// The 龻 field is the pattern's defined flag: true from LoadFormat, cleared by
				/// MergeFormat when any merged entry has a different pattern.
				/// </summary>
				public bool PatternDefined
				{
					get
					{
						this.EnsureLoaded();
						return this.龻;
					}
				}

				public Color PatternColor
				{
					get
					{
						this.EnsureLoaded();
						return this.patternColor.鳮(this.workbook, false);
					}
					set
					{
						this.CheckEditable();
						this.cell.cub.鳮(false, false, false, true);
						bool flag = false;
						// The color is converted once, outside the loop, and reused for every
						// cell.
						sg_涒 color = sg_涒.鳮(value, false);
						CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							// Cells with pattern 0 are rewritten even when their pattern color
							// already matches.
							if (sg_涒.鳮(cursor.Ꙅ().ꤑ().ꍷ(), color) || (int)cursor.Ꙅ().ꤑ().ꆙ() == 0 || !cursor.Ꙅ().덖())
							{
								sg_땵 entry = cursor.GetCellFormat();
								sg_猬 format = this.workbook.옂().黌(entry.ꤑ());
								format.ꂪ(color);
								entry.鳮(this.workbook.옂().ꂪ(format));
								entry.ꕕ(true);
								flag = true;
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}
				}

				/// <summary>
				/// Returns the stored pattern color as it is, without the index or color conversion
				/// the other getters apply.
				/// </summary>
				public sg_涒 PatternColorValue
				{
					get
					{
						this.EnsureLoaded();
						return this.patternColor;
					}
					set
					{
						this.CheckEditable();
						// When value.ꕕ() is true the color is not stored; the Pattern setter is
						// called with Pattern.None instead, like -2 in the index setters.
						if (!value.ꕕ())
						{
							this.cell.cub.鳮(false, false, false, true);
							bool flag = false;
							CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
							while (cursor.Ꙅ() != null)
							{
								if (sg_涒.鳮(cursor.Ꙅ().ꤑ().ꍷ(), value) || !cursor.Ꙅ().덖())
								{
									sg_땵 entry = cursor.GetCellFormat();
									sg_猬 format = this.workbook.옂().黌(entry.ꤑ());
									format.ꂪ(value);
									entry.鳮(this.workbook.옂().ꂪ(format));
									entry.ꕕ(true);
									flag = true;
								}
								cursor.WriteCurrentCell();
							}
							if (flag)
							{
								this.NotifyChanged();
							}
						}
						else
						{
							this.Pattern = Pattern.None;
						}
					}
				}

				public bool PatternColorDefined
				{
					get
					{
						this.EnsureLoaded();
						return this.patternColorDefined;
					}
				}

				public int PatternColorIndex
				{
					get
					{
						this.EnsureLoaded();
						return this.patternColor.鷝(this.workbook, false);
					}
					set
					{
						this.CheckEditable();
						// -2 routes to Pattern.None here as in ColorIndex; other indexes become
						// one color shared by all cells rather than one built per cell from its
						// pattern.
						if (value != -2)
						{
							this.cell.cub.鳮(false, false, false, true);
							bool flag = false;
							sg_涒 color = sg_涒.鳮(value);
							CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
							while (cursor.Ꙅ() != null)
							{
								if (sg_涒.鳮(cursor.Ꙅ().ꤑ().ꍷ(), color) || !cursor.Ꙅ().덖())
								{
									sg_땵 entry = cursor.GetCellFormat();
									sg_猬 format = this.workbook.옂().黌(entry.ꤑ());
									format.ꂪ(color);
									entry.鳮(this.workbook.옂().ꂪ(format));
									entry.ꕕ(true);
									flag = true;
								}
								cursor.WriteCurrentCell();
							}
							if (flag)
							{
								this.NotifyChanged();
							}
						}
						else
						{
							this.Pattern = Pattern.None;
						}
					}
				}

				public ColorSchemeIndex PatternThemeColor
				{
					get
					{
						this.EnsureLoaded();
						return this.patternColor.ꠢ();
					}
					set
					{
						this.CheckEditable();
						this.cell.cub.鳮(false, false, false, true);
						bool flag = false;
						CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							sg_猬 format = cursor.Ꙅ().ꤑ();
							// The new theme color takes 龻() from the cell's current pattern color,
							// so that part of each cell's existing color carries over and the
							// built color can differ from cell to cell.
							sg_涒 color = sg_涒.鳮(value, format.ꍷ().龻());
							if (sg_涒.鳮(format.ꍷ(), color) || !cursor.Ꙅ().덖() || (int)format.ꆙ() == 0)
							{
								sg_땵 entry = cursor.GetCellFormat();
								format = this.workbook.옂().黌(format);
								format.ꂪ(color);
								entry.鳮(this.workbook.옂().ꂪ(format));
								entry.ꕕ(true);
								flag = true;
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}
				}

				public double PatternTintAndShade
				{
					get
					{
						this.EnsureLoaded();
						return this.patternColor.黌();
					}
					set
					{
						this.CheckEditable();
						this.cell.cub.鳮(false, false, false, true);
						bool flag = false;
						CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							sg_猬 format = cursor.Ꙅ().ꤑ();
							// Only cells whose pattern color has ColorType.龻 are touched; other
							// cells keep their color, and the setter changes nothing when no cell
							// qualifies.
							if (format.ꍷ().Ꙅ() == sg_涒.ColorType.龻)
							{
								// The new color keeps the cell's theme index ꠢ() and takes the
								// value converted by sg_涒.鳮 and cast to int.
								sg_涒 color = sg_涒.鳮(format.ꍷ().ꠢ(), (int)sg_涒.鳮(value));
								if (sg_涒.鳮(format.ꍷ(), color) || !cursor.Ꙅ().덖() || (int)format.ꆙ() == 0)
								{
									sg_땵 entry = cursor.GetCellFormat();
									format = this.workbook.옂().黌(format);
									format.鷝(color);
									// A cell with pattern 0 is given Pattern.Solid along with the
									// color.
									if ((int)format.ꆙ() == 0)
									{
										format.黌(Pattern.Solid);
									}
									entry.鳮(this.workbook.옂().ꂪ(format));
									entry.ꕕ(true);
									flag = true;
								}
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}
				}

				public ColorSchemeIndex ThemeColor
				{
					get
					{
						this.EnsureLoaded();
						return this.baseColor.ꠢ();
					}
					set
					{
						this.CheckEditable();
						this.cell.cub.鳮(false, false, false, true);
						bool flag = false;
						CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							sg_猬 format = cursor.Ꙅ().ꤑ();
							// As in PatternThemeColor, 龻() is taken from each cell's current
							// color, here the base color ꊈ().
							sg_涒 color = sg_涒.鳮(value, format.ꊈ().龻());
							if (sg_涒.鳮(format.ꊈ(), color) || !cursor.Ꙅ().덖() || (int)format.ꆙ() == 0)
							{
								sg_땵 entry = cursor.GetCellFormat();
								format = this.workbook.옂().黌(format);
								format.龻(color);
								entry.鳮(this.workbook.옂().ꂪ(format));
								entry.ꕕ(true);
								flag = true;
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}
				}

				public double TintAndShade
				{
					get
					{
						this.EnsureLoaded();
						return this.baseColor.黌();
					}
					set
					{
						this.CheckEditable();
						this.cell.cub.鳮(false, false, false, true);
						bool flag = false;
						CellRangeCursor cursor = new CellRangeCursor(this.cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							sg_猬 format = cursor.Ꙅ().ꤑ();
							// Only base colors of ColorType.龻 change, keeping their theme index;
							// the cell's pattern is left as it is, even when it is 0.
							if (format.ꊈ().Ꙅ() == sg_涒.ColorType.龻)
							{
								sg_涒 color = sg_涒.鳮(format.ꊈ().ꠢ(), (int)sg_涒.鳮(value));
								if (sg_涒.鳮(format.ꊈ(), color) || !cursor.Ꙅ().덖() || (int)format.ꆙ() == 0)
								{
									sg_땵 entry = cursor.GetCellFormat();
									format = this.workbook.옂().黌(format);
									format.龻(color);
									entry.鳮(this.workbook.옂().ꂪ(format));
									entry.ꕕ(true);
									flag = true;
								}
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}
				}

				/// <summary>
				/// Only the workbook and cell are set here; color and pattern fields stay at their
				/// defaults until LoadFormat runs.
				/// </summary>
				internal CellInterior(sg_卮 workbook, Cell cell)
				{
					this.workbook = workbook;
					this.cell = cell;
				}

				/// <summary>
				/// Narrows the loaded state by one more cell's format: a defined flag already false
				/// stays false, and one is cleared when this entry disagrees. It only compares
				/// against the fields, so LoadFormat must have run first. loaded is cleared when
				/// the pattern is not shared, or when patternEntry is set and 鷝 rejects this
				/// entry's gradient; with a null patternEntry and a shared pattern it stays set.
				/// </summary>
				internal void MergeFormat(sg_땵 entry)
				{
					sg_猬 format = entry.ꤑ();
					if (sg_涒.鳮(this.baseColor, format.ꊈ()))
					{
						this.baseColorDefined = false;
					}
					if (this.pattern != format.ꆙ())
					{
						this.龻 = false;
					}
					if (sg_涒.鳮(this.patternColor, format.ꍷ()))
					{
						this.patternColorDefined = false;
					}
					if (this.loaded)
					{
						if (this.龻)
						{
							if (this.patternEntry != null && !this.patternEntry.鷝(format.ꂪ()))
							{
								this.loaded = false;
							}
						}
						else
						{
							this.loaded = false;
						}
					}
				}

				/// <summary>
				/// Raises cub.鳮 with kind 2; every setter here, including those of gradients and
				/// stops, ends up calling this when a cell changed.
				/// </summary>
				internal void NotifyChanged()
				{
					this.cell.cub.鳮((sg_赐)2);
				}

				/// <summary>
				/// Sets every field from one entry and marks each as defined, including loaded;
				/// later MergeFormat calls can only clear those flags.
				/// </summary>
				internal void LoadFormat(sg_땵 entry)
				{
					sg_猬 format = entry.ꤑ();
					this.baseColor = format.ꊈ();
					this.baseColorDefined = true;
					this.pattern = format.ꆙ();
					this.龻 = true;
					this.patternColor = format.ꍷ();
					this.patternColorDefined = true;
					this.patternEntry = format.ꂪ();
					this.loaded = true;
				}

				/// <summary>
				/// Refreshes the cell through 뫎, then, for pattern 0, replaces both colors with
				/// sg_涒.dwh, so color getters on such a cell report that value instead of whatever
				/// the format held.
				/// </summary>
				private void EnsureLoaded()
				{
					this.cell.뫎();
					if ((int)this.pattern == 0)
					{
						this.baseColor = sg_涒.dwh;
						this.patternColor = sg_涒.dwh;
					}
				}

				/// <summary>
				/// Every setter calls this first through workbook.노(); the gradient getters and
				/// Count reach it too, through GetGradient.
				/// </summary>
				private void CheckEditable()
				{
					this.workbook.노();
				}

				/// <summary>
				/// Base of the two gradient wrappers. It holds only its parent interior and rereads
				/// the loaded gradient on each use, so it keeps no stop data of its own; each edit
				/// walks the range and changes only cells whose gradient object is the loaded
				/// patternEntry.
				/// </summary>
				internal abstract class GradientImpl : IGradient, IColorStops
				{
					private CellInterior parentInterior;

					IColorStops IGradient.ColorStops
					{
						get
						{
							this.GetGradient();
							return this;
						}
					}

					/// <summary>
					/// Valid indexes run from 0 to Count - 1; e.g. with three stops, index 3 throws
					/// IndexOutOfRangeException and index 2 returns a new stop wrapper.
					/// </summary>
					IColorStop IColorStops.this[int index]
					{
						get
						{
							if (index >= 0 && index < this.GetGradient().鳮())
							{
								return this.CreateStop(index);
							}
							throw new IndexOutOfRangeException("Invalid color stop index.");
						}
					}

					int IColorStops.Count => this.GetGradient().鳮();

					/// <summary>
					/// Each subclass names the pattern it stands for; GetGradient throws when the
					/// loaded pattern differs.
					/// </summary>
					protected abstract Pattern GradientPattern { get; }

					/// <summary>
					/// Passes the condition that patternEntry is non-null to sg_䇲.鳮; the Gradient
					/// getter builds a wrapper only for a gradient pattern.
					/// </summary>
					internal GradientImpl(CellInterior interior)
					{
						this.parentInterior = interior;
						sg_䇲.鳮(interior.patternEntry != null);
					}

					IColorStop IColorStops.Add(double position)
					{
						this.GetGradient();
						Cell cell = this.parentInterior.cell;
						cell.cub.鳮(false, false, false, true);
						bool flag = false;
						int num = -1;
						CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							if (this.GetMatchingGradient(cursor) != null)
							{
								sg_卮 book = this.parentInterior.workbook;
								sg_땵 entry = cursor.GetCellFormat();
								sg_猬 format = book.옂().黌(entry.ꤑ());
								// Each matching cell's gradient gets the stop through ꍷ(position),
								// and num keeps the index returned for the last one; if no cell
								// matches, num stays -1 and the returned stop carries -1.
								num = format.ꂪ().ꍷ(position);
								entry.鳮(book.옂().ꂪ(format));
								entry.ꕕ(true);
								flag = true;
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
						return this.CreateStop(num);
					}

					/// <summary>
					/// Calls ꑦ() on each matching cell's gradient; cells with a different gradient
					/// object are written back unchanged.
					/// </summary>
					void IColorStops.Clear()
					{
						this.GetGradient();
						Cell cell = this.parentInterior.cell;
						cell.cub.鳮(false, false, false, true);
						bool flag = false;
						CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
						while (cursor.Ꙅ() != null)
						{
							if (this.GetMatchingGradient(cursor) != null)
							{
								sg_卮 book = this.parentInterior.workbook;
								sg_땵 entry = cursor.GetCellFormat();
								sg_猬 format = book.옂().黌(entry.ꤑ());
								format.ꂪ().ꑦ();
								entry.鳮(book.옂().ꂪ(format));
								entry.ꕕ(true);
								flag = true;
							}
							cursor.WriteCurrentCell();
						}
						if (flag)
						{
							this.NotifyChanged();
						}
					}

					private ColorStopImpl CreateStop(int index)
					{
						return new ColorStopImpl(this, index);
					}

					/// <summary>
					/// Checks editability and reloads before each use, then throws
					/// InvalidOperationException when no gradient is loaded or the loaded pattern
					/// is not this wrapper's kind, e.g. a linear wrapper after the range was set to
					/// Solid.
					/// </summary>
					private sg_猬.GradientData GetGradient()
					{
						this.parentInterior.CheckEditable();
						this.parentInterior.EnsureLoaded();
						sg_猬.GradientData gradient = this.parentInterior.patternEntry;
						if (this.parentInterior.patternEntry == null || this.parentInterior.pattern != this.GradientPattern)
						{
							throw new InvalidOperationException("Invalid gradient object.");
						}
						return gradient;
					}

					private sg_猬.GradientData GetMatchingGradient(CellRangeCursor cursor)
					{
						sg_猬.GradientData gradient = cursor.Ꙅ().ꤑ().ꂪ();
						// The cast to object forces a reference comparison, so a cell whose
						// gradient is a different object is skipped even if its contents match the
						// loaded one.
						if ((object)gradient != (object)this.parentInterior.patternEntry)
						{
							return null;
						}
						return gradient;
					}

					private void NotifyChanged()
					{
						this.parentInterior.NotifyChanged();
					}

					/// <summary>
					/// Addresses one stop by index within its parent gradient; the index is checked
					/// on every use against the current stop count, and Delete detaches the parent
					/// so the wrapper then throws.
					/// </summary>
					internal class ColorStopImpl : IColorStop
					{
						private GradientImpl parentGradient;

						private int stopIndex;

						internal ColorStopImpl(GradientImpl parentGradient, int stopIndex)
						{
							this.parentGradient = parentGradient;
							this.stopIndex = stopIndex;
						}

						Color IColorStop.Color
						{
							get
							{
								return this.GetGradient().龻(this.stopIndex);
							}
							set
							{
								this.GetGradient();
								Cell cell = this.parentGradient.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									// Cells are rewritten only when their stop color differs from
									// value; value is converted with sg_涒.鳮 for storage.
									if (gradient != null && gradient.龻(this.stopIndex) != value)
									{
										sg_卮 book = this.GetBookRef();
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										format.ꂪ().鳮(this.stopIndex, sg_涒.鳮(value));
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						double IColorStop.Position
						{
							get
							{
								return this.GetGradient().ꂪ(this.stopIndex);
							}
							set
							{
								this.GetGradient();
								// The position is passed to sg_猬.GradientData.鳮 before the walk,
								// so if it throws, no cell has changed.
								sg_猬.GradientData.鳮(value);
								int index = this.stopIndex;
								// newIndex starts at the old index, so when no cell is rewritten
								// the wrapper keeps its index.
								int newIndex = index;
								Cell cell = this.parentGradient.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.ꂪ(index) != value)
									{
										sg_卮 book = this.GetBookRef();
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										// The returned index replaces stopIndex after the walk, so
										// this wrapper keeps addressing the same stop if the change
										// moves it to another index.
										newIndex = format.ꂪ().鳮(index, value);
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								this.stopIndex = newIndex;
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						ColorSchemeIndex IColorStop.ThemeColor
						{
							get
							{
								return this.GetGradient().黌(this.stopIndex).ꠢ();
							}
							set
							{
								this.GetGradient();
								Cell cell = this.parentGradient.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.黌(this.stopIndex).ꠢ() != value)
									{
										sg_卮 book = this.GetBookRef();
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										// The stored theme color takes 龻() from the cell's base
										// color ꊈ(), not from the stop's current color.
										format.ꂪ().鳮(this.stopIndex, sg_涒.鳮(value, format.ꊈ().龻()));
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						double IColorStop.TintAndShade
						{
							get
							{
								return this.GetGradient().黌(this.stopIndex).黌();
							}
							set
							{
								// The stop color is read once from the loaded gradient; if its
								// ColorType is not 龻 the setter does nothing at all.
								sg_涒 color = this.GetGradient().黌(this.stopIndex);
								if (color.Ꙅ() == sg_涒.ColorType.龻)
								{
									Cell cell = this.parentGradient.parentInterior.cell;
									cell.cub.鳮(false, false, false, true);
									bool flag = false;
									CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
									while (cursor.Ꙅ() != null)
									{
										// The comparison uses the loaded stop color, not each
										// cell's, so the decision to rewrite is the same for every
										// matching cell; the new color keeps that loaded color's
										// theme index.
										if (this.GetMatchingGradient(cursor) != null && color.黌() != value)
										{
											sg_卮 book = this.GetBookRef();
											sg_땵 entry = cursor.GetCellFormat();
											sg_猬 format = book.옂().黌(entry.ꤑ());
											format.ꂪ().鳮(this.stopIndex, sg_涒.鳮(color.ꠢ(), (int)sg_涒.鳮(value)));
											entry.鳮(book.옂().ꂪ(format));
											entry.ꕕ(true);
											flag = true;
										}
										cursor.WriteCurrentCell();
									}
									if (flag)
									{
										this.NotifyChanged();
									}
								}
							}
						}

						void IColorStop.Delete()
						{
							this.GetGradient();
							Cell cell = this.parentGradient.parentInterior.cell;
							cell.cub.鳮(false, false, false, true);
							bool flag = false;
							CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
							while (cursor.Ꙅ() != null)
							{
								if (this.GetMatchingGradient(cursor) != null)
								{
									sg_卮 book = this.GetBookRef();
									sg_땵 entry = cursor.GetCellFormat();
									sg_猬 format = book.옂().黌(entry.ꤑ());
									format.ꂪ().鷝(this.stopIndex);
									entry.鳮(book.옂().ꂪ(format));
									entry.ꕕ(true);
									flag = true;
								}
								cursor.WriteCurrentCell();
							}
							if (flag)
							{
								this.NotifyChanged();
							}
							// Detaching the parent makes every later use of this wrapper throw
							// "Invalid color stop." from GetGradient.
							this.parentGradient = null;
						}

						internal sg_卮 GetBookRef()
						{
							return this.parentGradient.parentInterior.workbook;
						}

						/// <summary>
						/// Throws for a deleted stop or for an index at or past the current stop
						/// count; e.g. with two stops, index 2 throws.
						/// </summary>
						private sg_猬.GradientData GetGradient()
						{
							if (this.parentGradient == null)
							{
								throw new InvalidOperationException("Invalid color stop.");
							}
							sg_猬.GradientData gradient = this.parentGradient.GetGradient();
							if (this.stopIndex >= gradient.鳮())
							{
								throw new InvalidOperationException("Invalid color stop index.");
							}
							return gradient;
						}

						private sg_猬.GradientData GetMatchingGradient(CellRangeCursor cursor)
						{
							return this.parentGradient.GetMatchingGradient(cursor);
						}

						private void NotifyChanged()
						{
							this.parentGradient.NotifyChanged();
						}
					}

					internal class LinearGradientImpl : GradientImpl, ILinearGradient, IGradient
					{
						internal LinearGradientImpl(CellInterior interior)
							: base(interior)
						{
						}

						/// <summary>
						/// Reads 鷝() and writes through 黌(value); cells whose degree already equals
						/// value are left alone.
						/// </summary>
						double ILinearGradient.Degree
						{
							get
							{
								return this.GetGradient().鷝();
							}
							set
							{
								this.GetGradient();
								Cell cell = this.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.鷝() != value)
									{
										sg_卮 book = this.parentInterior.workbook;
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										format.ꂪ().黌(value);
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						protected override Pattern GradientPattern => Pattern.LinearGradient;
					}

					/// <summary>
					/// Each of the four edges is passed to sg_猬.GradientData.鷝 before the walk, so
					/// a value it throws on changes no cell; cells already holding the value are
					/// skipped.
					/// </summary>
					internal class RectangularGradientImpl : GradientImpl, IRectangularGradient, IGradient
					{
						internal RectangularGradientImpl(CellInterior interior)
							: base(interior)
						{
						}

						double IRectangularGradient.RectangleBottom
						{
							get
							{
								return this.GetGradient().黌();
							}
							set
							{
								this.GetGradient();
								sg_猬.GradientData.鷝(value);
								Cell cell = this.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.黌() != value)
									{
										sg_卮 book = this.parentInterior.workbook;
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										format.ꂪ().龻(value);
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						double IRectangularGradient.RectangleLeft
						{
							get
							{
								return this.GetGradient().龻();
							}
							set
							{
								this.GetGradient();
								sg_猬.GradientData.鷝(value);
								Cell cell = this.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.龻() != value)
									{
										sg_卮 book = this.parentInterior.workbook;
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										format.ꂪ().ꂪ(value);
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						double IRectangularGradient.RectangleRight
						{
							get
							{
								return this.GetGradient().ꂪ();
							}
							set
							{
								this.GetGradient();
								sg_猬.GradientData.鷝(value);
								Cell cell = this.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.ꂪ() != value)
									{
										sg_卮 book = this.parentInterior.workbook;
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										format.ꂪ().ꆙ(value);
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						double IRectangularGradient.RectangleTop
						{
							get
							{
								return this.GetGradient().ꆙ();
							}
							set
							{
								this.GetGradient();
								sg_猬.GradientData.鷝(value);
								Cell cell = this.parentInterior.cell;
								cell.cub.鳮(false, false, false, true);
								bool flag = false;
								CellRangeCursor cursor = new CellRangeCursor(cell.cub, false);
								while (cursor.Ꙅ() != null)
								{
									sg_猬.GradientData gradient = this.GetMatchingGradient(cursor);
									if (gradient != null && gradient.ꆙ() != value)
									{
										sg_卮 book = this.parentInterior.workbook;
										sg_땵 entry = cursor.GetCellFormat();
										sg_猬 format = book.옂().黌(entry.ꤑ());
										format.ꂪ().ꊈ(value);
										entry.鳮(book.옂().ꂪ(format));
										entry.ꕕ(true);
										flag = true;
									}
									cursor.WriteCurrentCell();
								}
								if (flag)
								{
									this.NotifyChanged();
								}
							}
						}

						protected override Pattern GradientPattern => Pattern.RectangularGradient;
					}
				}
			}
		}
	}
}
