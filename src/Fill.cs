/// <summary>
/// Holds one cell fill: either a pattern fill (a pattern byte plus two colors) or a gradient fill
/// (a nested GradientFill with an angle, four edge fractions and color stops sorted by position).
/// Fills are kept in a FillCollection pool and interned, and GetHashCode and IsEqual compare the
/// same fields. The flags byte records which of pattern, color and pattern color were given. Its
/// Explicit bit decides whether those bits count in equality and hashing. Loading runs from
/// FillCollection.Read through FillCollectionReader to Read, which clears the fill and then lets
/// PatternFillReader, PatternColorReader or GradientReader set its fields; Write emits the matching
/// fill, patternFill or gradientFill elements. The Apply methods change pattern and colors together
/// so the colors match the new pattern.
/// </summary>
class Fill : SharedItem<Fill, Fill.FillCollection>, IBaseEquatable<Fill>
{
	/// <summary>
	/// Pattern or Gradient. SetPatternCore keeps it in step with pattern, and Write uses it to
	/// choose between patternFill and gradientFill output. GradientFill.ReadBinary and
	/// GradientReader write the pattern byte directly without changing this field.
	/// </summary>
	private Fill.FillKind kind;

	/// <summary>
	/// Pattern value stored as a byte; PatternValue casts it back.
	/// </summary>
	private byte pattern;

	/// <summary>
	/// The low three bits (All) mark which parts were given. Explicit survives Reset and makes
	/// SignificantFlags include the low bits.
	/// </summary>
	private Fill.FillFlags flags;

	/// <summary>
	/// In non-differential XML output a Solid fill writes this as fgColor; every other case writes
	/// it as bgColor.
	/// </summary>
	private ColorSpec color;

	/// <summary>
	/// Written as fgColor except for a non-differential Solid fill, where it becomes bgColor.
	/// </summary>
	private ColorSpec patternColor;

	/// <summary>
	/// Set by SetPatternCore only for the two gradient patterns and dropped for all others;
	/// CopyFrom reuses an existing instance.
	/// </summary>
	private Fill.GradientFill gradient;

	/// <summary>
	/// Hashes the same fields IsEqual compares, with flags reduced by SignificantFlags, so fills
	/// that IsEqual treats as equal hash alike. The gradient's hash is added only when one exists.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = HashHelper.Combine((int)kind, (int)this.SignificantFlags(), (int)pattern, color.GetHashCode(), patternColor.GetHashCode());
		if (gradient != null)
		{
			hash += HashHelper.Combine(gradient.GetHashCode());
		}
		return hash;
	}

	/// <summary>
	/// True for every pattern except None, including Solid and the gradients, unlike IsPatterned.
	/// </summary>
	internal bool HasPattern()
	{
		return this.PatternValue() != SpreadsheetGear.Pattern.None;
	}

	/// <summary>
	/// Null for pattern fills.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal Fill.GradientFill Gradient()
	{
		return gradient;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Pattern GetPattern()
	{
		return this.PatternValue();
	}

	/// <summary>
	/// Goes through SetPatternCore with default stops, so choosing a gradient pattern always starts
	/// a fresh gradient with two stops, even if one existed.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPattern(SpreadsheetGear.Pattern value)
	{
		this.SetPatternCore(value, true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColorSpec GetColor()
	{
		return color;
	}

	/// <summary>
	/// Changes only the field; the Color flag and the modified state stay as they were.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColor(ColorSpec value)
	{
		color = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColorSpec GetPatternColor()
	{
		return patternColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPatternColor(ColorSpec value)
	{
		patternColor = value;
	}

	/// <summary>
	/// Only None and Solid count as unpatterned; for example Gray50 and both gradient values return
	/// true.
	/// </summary>
	internal static bool IsPatterned(SpreadsheetGear.Pattern value)
	{
		if (value == SpreadsheetGear.Pattern.None || value == SpreadsheetGear.Pattern.Solid)
		{
			return false;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Fill GetSelf()
	{
		return this;
	}

	/// <summary>
	/// Adds only the colors whose set flag is on. Solid and the other patterns both add the pattern
	/// color as ForegroundColor and the color as BackgroundColor. A gradient adds one attribute for
	/// the whole gradient, and None adds nothing.
	/// </summary>
	internal void AddAttributes(CellFormat.CellFormatAttribute.AttributeGroup group)
	{
		SpreadsheetGear.Pattern current = this.PatternValue();
		switch (current)
		{
		case SpreadsheetGear.Pattern.Solid:
			if (this.IsPatternColorSet())
			{
				patternColor.AddTo(group, CellFormat.AttributeKind.ForegroundColor);
			}
			// With no color flag the switch is left with only the foreground added.
			if (!this.IsColorSet())
			{
				break;
			}
			color.AddTo(group, CellFormat.AttributeKind.BackgroundColor);
			return;
		case SpreadsheetGear.Pattern.None:
			break;
		case SpreadsheetGear.Pattern.LinearGradient:
		case SpreadsheetGear.Pattern.RectangularGradient:
			gradient.AddAttributes(group);
			return;
		default:
			if (this.IsPatternColorSet())
			{
				patternColor.AddTo(group, CellFormat.AttributeKind.ForegroundColor);
			}
			if (this.IsColorSet())
			{
				color.AddTo(group, CellFormat.AttributeKind.BackgroundColor);
			}
			break;
		}
	}

	/// <summary>
	/// Unlike the group overload, this ignores the set flags. For Solid it passes color as
	/// ForegroundColor and patternColor as BackgroundColor; for the other patterns it passes them
	/// the other way round.
	/// </summary>
	internal void AddAttributes(CellFormat format, ref CellFormat.AttributeGroupList groups, int index)
	{
		SpreadsheetGear.Pattern current = this.PatternValue();
		switch (current)
		{
		case SpreadsheetGear.Pattern.Solid:
			color.AddTo(format, ref groups, index, CellFormat.AttributeKind.ForegroundColor);
			patternColor.AddTo(format, ref groups, index, CellFormat.AttributeKind.BackgroundColor);
			return;
		case SpreadsheetGear.Pattern.None:
			break;
		case SpreadsheetGear.Pattern.LinearGradient:
		case SpreadsheetGear.Pattern.RectangularGradient:
			gradient.AddAttributes(format, ref groups, index);
			return;
		default:
			patternColor.AddTo(format, ref groups, index, CellFormat.AttributeKind.ForegroundColor);
			color.AddTo(format, ref groups, index, CellFormat.AttributeKind.BackgroundColor);
			break;
		}
	}

	/// <summary>
	/// Keeps only the Explicit bit, so the three part bits are cleared while the equality mode
	/// stays.
	/// </summary>
	internal override void Reset()
	{
		base.Reset();
		flags &= Fill.FillFlags.Explicit;
	}

	/// <summary>
	/// Copies every field from source, reusing this fill's GradientFill when it has one; the
	/// gradient's CopyFrom makes new stop objects. Colors are converted because source may belong
	/// to another workbook.
	/// </summary>
	internal override void CopyFrom(Fill source)
	{
		kind = source.kind;
		pattern = source.pattern;
		if (source.gradient != null)
		{
			if (gradient == null)
			{
				gradient = new Fill.GradientFill(this);
			}
			gradient.CopyFrom(source.gradient);
		}
		else
		{
			gradient = null;
		}
		// The target is this fill's workbook and the origin is source's; ConvertToWorkbook maps
		// each color from origin to target.
		Workbook target = base.GetWorkbook();
		Workbook origin = ((SharedItem<Fill, Fill.FillCollection>)source).GetWorkbook();
		color = ColorSpec.ConvertToWorkbook(source.color, target, origin);
		patternColor = ColorSpec.ConvertToWorkbook(source.patternColor, target, origin);
		// Flags are copied whole, Explicit bit included, after the colors and gradient are in
		// place.
		flags = source.flags;
		base.MarkModified();
	}

	/// <summary>
	/// Drops Explicit; for example flags Explicit|Pattern|Color (11) give 3.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal Fill.FillFlags AppliedFlags()
	{
		return flags & Fill.FillFlags.All;
	}

	/// <summary>
	/// Compares kind, pattern, both colors and significant flags; the gradient is compared only
	/// when this fill has one.
	/// </summary>
	internal bool IsEqual(Fill other)
	{
		if (kind == other.kind && pattern == other.pattern && ColorSpec.AreEqual(color, other.color) && ColorSpec.AreEqual(patternColor, other.patternColor) && this.SignificantFlags() == other.SignificantFlags())
		{
			if (gradient != null)
			{
				return gradient.IsEqual(other.gradient);
			}
			return true;
		}
		return false;
	}

	bool IBaseEquatable<Fill>.BaseEquals(Fill other)
	{
		return this.IsEqual(other);
	}

	/// <summary>
	/// Maps a patternType attribute value to a Pattern. "none", "automatic" and any string not
	/// listed give None; for example "gray125" gives Gray16, "lightGrid" gives Grid and "darkGrid"
	/// gives Checker.
	/// </summary>
	private static SpreadsheetGear.Pattern ParsePatternType(string value)
	{
		if (!(value == "none"))
		{
			if (!(value == "darkDown"))
			{
				if (!(value == "darkGrid"))
				{
					if (!(value == "darkHorizontal"))
					{
						if (!(value == "lightDown"))
						{
							if (!(value == "lightHorizontal"))
							{
								if (!(value == "lightVertical"))
								{
									if (!(value == "lightUp"))
									{
										if (!(value == "solid"))
										{
											if (!(value == "darkUp"))
											{
												if (!(value == "darkVertical"))
												{
													if (!(value == "automatic"))
													{
														if (!(value == "darkTrellis"))
														{
															if (!(value == "lightTrellis"))
															{
																if (!(value == "gray0625"))
																{
																	if (!(value == "gray125"))
																	{
																		if (!(value == "lightGray"))
																		{
																			if (!(value == "mediumGray"))
																			{
																				if (!(value == "darkGray"))
																				{
																					if (value == "lightGrid")
																					{
																						return SpreadsheetGear.Pattern.Grid;
																					}
																					return SpreadsheetGear.Pattern.None;
																				}
																				return SpreadsheetGear.Pattern.Gray75;
																			}
																			return SpreadsheetGear.Pattern.Gray50;
																		}
																		return SpreadsheetGear.Pattern.Gray25;
																	}
																	return SpreadsheetGear.Pattern.Gray16;
																}
																return SpreadsheetGear.Pattern.Gray8;
															}
															return SpreadsheetGear.Pattern.CrissCross;
														}
														return SpreadsheetGear.Pattern.SemiGray75;
													}
													return SpreadsheetGear.Pattern.None;
												}
												return SpreadsheetGear.Pattern.Vertical;
											}
											return SpreadsheetGear.Pattern.Up;
										}
										return SpreadsheetGear.Pattern.Solid;
									}
									return SpreadsheetGear.Pattern.LightUp;
								}
								return SpreadsheetGear.Pattern.LightVertical;
							}
							return SpreadsheetGear.Pattern.LightHorizontal;
						}
						return SpreadsheetGear.Pattern.LightDown;
					}
					return SpreadsheetGear.Pattern.Horizontal;
				}
				return SpreadsheetGear.Pattern.Checker;
			}
			return SpreadsheetGear.Pattern.Down;
		}
		return SpreadsheetGear.Pattern.None;
	}

	/// <summary>
	/// Inverse of ParsePatternType for the pattern values it knows. Values not listed, such as the
	/// gradients, are written as "none".
	/// </summary>
	private static string FormatPatternType(SpreadsheetGear.Pattern value)
	{
		return value switch
		{
			SpreadsheetGear.Pattern.None => "none", 
			SpreadsheetGear.Pattern.Down => "darkDown", 
			SpreadsheetGear.Pattern.Grid => "lightGrid", 
			SpreadsheetGear.Pattern.Horizontal => "darkHorizontal", 
			SpreadsheetGear.Pattern.LightDown => "lightDown", 
			SpreadsheetGear.Pattern.LightHorizontal => "lightHorizontal", 
			SpreadsheetGear.Pattern.LightVertical => "lightVertical", 
			SpreadsheetGear.Pattern.LightUp => "lightUp", 
			SpreadsheetGear.Pattern.Solid => "solid", 
			SpreadsheetGear.Pattern.Up => "darkUp", 
			SpreadsheetGear.Pattern.Vertical => "darkVertical", 
			SpreadsheetGear.Pattern.Checker => "darkGrid", 
			SpreadsheetGear.Pattern.CrissCross => "lightTrellis", 
			SpreadsheetGear.Pattern.Gray8 => "gray0625", 
			SpreadsheetGear.Pattern.Gray16 => "gray125", 
			SpreadsheetGear.Pattern.Gray25 => "lightGray", 
			SpreadsheetGear.Pattern.Gray50 => "mediumGray", 
			SpreadsheetGear.Pattern.Gray75 => "darkGray", 
			SpreadsheetGear.Pattern.SemiGray75 => "darkTrellis", 
			_ => "none", 
		};
	}

	/// <summary>
	/// Clear first resets pattern and colors but not flags. The readers then only add flag bits and
	/// overwrite what the XML supplies, so an empty fill element leaves pattern None.
	/// </summary>
	internal void Read(StyleElementReader reader, bool differential)
	{
		Fill.PatternFillReader state = new Fill.PatternFillReader();
		state.reader = reader;
		state.fill = this;
		state.differential = differential;
		this.Clear();
		// OnElement runs once per child element of the current fill element.
		state.reader.ReadChildren(new SimpleCallback(state.OnElement));
		base.MarkModified();
	}

	/// <summary>
	/// Resolves color in the role it takes in XML: as a foreground for Solid (written as fgColor)
	/// and as a background otherwise.
	/// </summary>
	internal void ResolveAutomaticColors()
	{
		if (this.PatternValue() == SpreadsheetGear.Pattern.Solid)
		{
			color.ResolveAutomaticAsForeground();
		}
		else
		{
			color.ResolveAutomaticAsBackground();
		}
		patternColor.ResolveAutomaticAsForeground();
	}

	/// <summary>
	/// include selects which parts are written. differential writes colors even when empty and
	/// always in the patternColor-as-fgColor order. A non-differential fill with pattern None
	/// writes a patternFill with no color children.
	/// </summary>
	internal void Write(XmlPartWriter writer, Fill.FillFlags include, bool differential)
	{
		writer.WriteStartElement("fill");
		if (kind == Fill.FillKind.Pattern)
		{
			writer.WriteStartElement("patternFill");
			if ((include & Fill.FillFlags.Pattern) != 0)
			{
				writer.WriteAttribute("patternType", FormatPatternType(this.GetPattern()));
			}
			if (this.GetPattern() != SpreadsheetGear.Pattern.None || differential)
			{
				// A non-differential Solid fill writes its own color as fgColor and its pattern
				// color as bgColor.
				if (!differential && this.GetPattern() == SpreadsheetGear.Pattern.Solid)
				{
					if ((include & Fill.FillFlags.Color) != 0)
					{
						writer.WriteColorElement("fgColor", color, false);
					}
					if ((differential || !patternColor.IsEmpty()) && (include & Fill.FillFlags.PatternColor) != 0)
					{
						writer.WriteColorElement("bgColor", patternColor, true);
					}
				}
				else
				{
					// Outside Solid, a non-differential fill omits an empty color and the indexed
					// values 65 for fgColor and 64 for bgColor. These are the indexes ApplyPattern
					// and PatternFillReader give a patterned fill by default, so default colors
					// are not written.
					if ((differential || (!patternColor.IsEmpty() && (patternColor.GetKind() != ColorSpec.ColorKind.Indexed || (int)patternColor.GetStoredIndex() != 65))) && (include & Fill.FillFlags.PatternColor) != 0)
					{
						writer.WriteColorElement("fgColor", patternColor, !differential);
					}
					if ((differential || (!color.IsEmpty() && (color.GetKind() != ColorSpec.ColorKind.Indexed || (int)color.GetStoredIndex() != 64))) && (include & Fill.FillFlags.Color) != 0)
					{
						writer.WriteColorElement("bgColor", color, !differential);
					}
				}
			}
			writer.WriteEndElement();
		}
		else
		{
			// Gradient output ignores include.
			gradient.Write(writer);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Drops any gradient, since None is a pattern kind, and sets both colors to ColorSpec.eeg;
	/// flags are untouched.
	/// </summary>
	internal void Clear()
	{
		this.SetPatternCore(SpreadsheetGear.Pattern.None, false);
		color = (patternColor = ColorSpec.eeg);
		base.MarkModified();
	}

	/// <summary>
	/// Gives a linear gradient with no stops, because the caller's reader adds the stops from XML.
	/// Also sets the default palette colors and marks the pattern as given.
	/// </summary>
	internal void InitializeGradient()
	{
		this.SetPatternCore(SpreadsheetGear.Pattern.LinearGradient, false);
		color = ColorSpec.FromPaletteIndex(64);
		patternColor = ColorSpec.FromPaletteIndex(65);
		flags |= Fill.FillFlags.Pattern;
	}

	internal void AddFlags(Fill.FillFlags value)
	{
		flags |= value;
	}

	internal void ApplyPattern(SpreadsheetGear.Pattern value)
	{
		this.ApplyPattern(value, false);
	}

	/// <summary>
	/// Sets the pattern and then resets both colors to defaults for it. None clears both colors.
	/// Gradients get index 64 for color and 65 for pattern color. Otherwise differential fills get
	/// color 65 and pattern color 64. Non-differential fills get pattern color 65 and color 64 when
	/// patterned or 65 when Solid; for example a non-differential Solid gets 65 and 65.
	/// </summary>
	internal void ApplyPattern(SpreadsheetGear.Pattern value, bool differential)
	{
		this.SetPattern(value);
		if (value == SpreadsheetGear.Pattern.None)
		{
			this.SetColor(ColorSpec.eeg);
			this.SetPatternColor(ColorSpec.eeg);
			return;
		}
		if (value == SpreadsheetGear.Pattern.LinearGradient || value == SpreadsheetGear.Pattern.RectangularGradient)
		{
			this.SetColor(ColorSpec.FromPaletteIndex(64));
			this.SetPatternColor(ColorSpec.FromPaletteIndex(65));
			return;
		}
		int colorIndex;
		int patternColorIndex;
		if (differential)
		{
			colorIndex = 65;
			patternColorIndex = 64;
		}
		else
		{
			colorIndex = (Fill.IsPatterned(value) ? 64 : 65);
			patternColorIndex = 65;
		}
		// The comparison only skips a redundant set; either way the color ends up at the default
		// index.
		if (!ColorSpec.AreEqual(this.GetColor(), ColorSpec.FromPaletteIndex(colorIndex)))
		{
			this.SetColor(ColorSpec.FromPaletteIndex(colorIndex));
		}
		if (!ColorSpec.AreEqual(this.GetPatternColor(), ColorSpec.FromPaletteIndex(patternColorIndex)))
		{
			this.SetPatternColor(ColorSpec.FromPaletteIndex(patternColorIndex));
		}
	}

	internal void ApplyColor(ColorSpec value)
	{
		this.ApplyColor(value, false);
	}

	/// <summary>
	/// An empty value with any pattern in place clears the fill to None. A non-empty value on None
	/// or a gradient first switches to Solid, which resets both colors, and only in that case is an
	/// automatic value replaced with index 65. On an existing pattern the value is stored as given.
	/// </summary>
	internal void ApplyColor(ColorSpec value, bool differential)
	{
		if (!value.IsEmpty())
		{
			switch (this.GetPattern())
			{
			case SpreadsheetGear.Pattern.None:
			case SpreadsheetGear.Pattern.LinearGradient:
			case SpreadsheetGear.Pattern.RectangularGradient:
				this.ApplyPattern(SpreadsheetGear.Pattern.Solid, differential);
				if (value.IsAutomatic())
				{
					value = ColorSpec.FromPaletteIndex(65);
				}
				break;
			}
			this.SetColor(value);
		}
		else if (this.GetPattern() != SpreadsheetGear.Pattern.None)
		{
			this.ApplyPattern(SpreadsheetGear.Pattern.None, differential);
		}
	}

	internal void ApplyPatternColor(ColorSpec value)
	{
		this.ApplyPatternColor(value, false);
	}

	/// <summary>
	/// Same flow as ApplyColor for the pattern color, except that an automatic value is stored
	/// unchanged.
	/// </summary>
	internal void ApplyPatternColor(ColorSpec value, bool differential)
	{
		if (!value.IsEmpty())
		{
			switch (this.GetPattern())
			{
			case SpreadsheetGear.Pattern.None:
			case SpreadsheetGear.Pattern.LinearGradient:
			case SpreadsheetGear.Pattern.RectangularGradient:
				this.ApplyPattern(SpreadsheetGear.Pattern.Solid, differential);
				break;
			}
			this.SetPatternColor(value);
		}
		else if (this.GetPattern() != SpreadsheetGear.Pattern.None)
		{
			this.ApplyPattern(SpreadsheetGear.Pattern.None, differential);
		}
	}

	/// <summary>
	/// Stores the pattern and derives kind. Every gradient value makes a new GradientFill,
	/// discarding earlier stops and geometry, and addDefaultStops adds the two stops at 0 and 1.
	/// Colors, flags and the modified state are left alone.
	/// </summary>
	private void SetPatternCore(SpreadsheetGear.Pattern value, bool addDefaultStops)
	{
		pattern = (byte)value;
		if (value == SpreadsheetGear.Pattern.LinearGradient || value == SpreadsheetGear.Pattern.RectangularGradient)
		{
			kind = Fill.FillKind.Gradient;
			gradient = new Fill.GradientFill(this);
			if (addDefaultStops)
			{
				gradient.AddDefaultStops();
			}
		}
		else
		{
			kind = Fill.FillKind.Pattern;
			gradient = null;
		}
	}

	internal Fill(Fill.FillCollection collection, Fill.FillFlags initialFlags)
		: base(collection)
	{
		flags = initialFlags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SpreadsheetGear.Pattern PatternValue()
	{
		return (SpreadsheetGear.Pattern)pattern;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Fill.FillFlags GetFlags()
	{
		return flags;
	}

	/// <summary>
	/// Each Is/Set pair reads or toggles one part bit and leaves the other bits, including
	/// Explicit, as they were.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPatternSet()
	{
		return (flags & Fill.FillFlags.Pattern) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPatternSet(bool value)
	{
		if (value)
		{
			flags |= Fill.FillFlags.Pattern;
		}
		else
		{
			flags &= ~Fill.FillFlags.Pattern;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsColorSet()
	{
		return (flags & Fill.FillFlags.Color) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColorSet(bool value)
	{
		if (value)
		{
			flags |= Fill.FillFlags.Color;
		}
		else
		{
			flags &= ~Fill.FillFlags.Color;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPatternColorSet()
	{
		return (flags & Fill.FillFlags.PatternColor) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPatternColorSet(bool value)
	{
		if (value)
		{
			flags |= Fill.FillFlags.PatternColor;
		}
		else
		{
			flags &= ~Fill.FillFlags.PatternColor;
		}
	}

	/// <summary>
	/// A null fill counts as having no applied flags, and Explicit is ignored; for example null
	/// against a fill whose flags are only Explicit gives 0 == 0, so true.
	/// </summary>
	internal static bool HaveSameAppliedFlags(Fill first, Fill second)
	{
		int firstFlags;
		if (first == null)
		{
			firstFlags = 0;
		}
		else
		{
			firstFlags = (byte)first.AppliedFlags();
		}
		Fill.FillFlags secondFlags = ((second != null) ? second.AppliedFlags() : Fill.FillFlags.None);
		return firstFlags == (byte)secondFlags;
	}

	/// <summary>
	/// Without Explicit the part bits are dropped, so fills that differ only in which parts were
	/// given hash and compare equal. With Explicit all bits count; for example flags 3 give 0,
	/// while 11 give 11.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal Fill.FillFlags SignificantFlags()
	{
		if ((flags & Fill.FillFlags.Explicit) == 0)
		{
			return flags & ~Fill.FillFlags.All;
		}
		return flags;
	}
	/// <summary>
	/// Pool of fills for one workbook; the shown creators take a spare fill, set it up and pass it
	/// through Intern.
	/// </summary>
	internal class FillCollection : SharedItem<Fill, Fill.FillCollection>.Pool
	{
		internal FillCollection(Workbook context)
			: base(context, 41)
		{
		}

		/// <summary>
		/// The result of Intern is returned rather than the spare, as FillCollectionReader also
		/// does.
		/// </summary>
		internal Fill CreateEmpty()
		{
			Fill fill = this.TakeSpare();
			fill.Clear();
			return this.Intern(fill);
		}

		/// <summary>
		/// Colors are stored as given rather than the ApplyPattern defaults, and the spare's flags
		/// are left as they are. A gradient pattern gets the two default stops.
		/// </summary>
		internal Fill Create(SpreadsheetGear.Pattern pattern, ColorSpec color, ColorSpec patternColor)
		{
			Fill fill = this.TakeSpare();
			fill.SetPatternCore(pattern, true);
			fill.color = color;
			fill.patternColor = patternColor;
			((SharedItem<Fill, Fill.FillCollection>)fill).MarkModified();
			return this.Intern(fill);
		}

		/// <summary>
		/// New fills start with no flags, so they compare without the part bits.
		/// </summary>
		internal override Fill CreateItem()
		{
			return new Fill(this, Fill.FillFlags.None);
		}

		/// <summary>
		/// A count attribute, when present, pre-sizes the pool; without it the children are still
		/// read.
		/// </summary>
		internal void Read(StyleElementReader reader)
		{
			Fill.FillCollection.FillCollectionReader state = new Fill.FillCollection.FillCollectionReader();
			state.reader = reader;
			state.collection = this;
			int count;
			if (state.reader.TryGetIntAttribute("count", out count))
			{
				CheckGrowSize(count);
			}
			state.reader.ReadChildren(new SimpleCallback(state.OnElement));
		}

		/// <summary>
		/// Writes the list it is given, not the pool. Every fill is written with all parts and as
		/// non-differential, and count is the list size.
		/// </summary>
		internal void Write(XmlPartWriter writer, System.Collections.Generic.List<Fill> fills)
		{
			writer.WriteStartElement("fills");
			int count = fills.Count;
			writer.WriteIntAttribute("count", count);
			for (int i = 0; i < count; i++)
			{
				fills[i].Write(writer, Fill.FillFlags.All, false);
			}
			writer.WriteEndElement();
		}
		private sealed class FillCollectionReader
		{
			public StyleElementReader reader;

			public Fill.FillCollection collection;

			/// <summary>
			/// Each fill child is read into a spare fill, interned, and then added with
			/// AddAndReference to the package's FillList, so FillList follows document order. Other
			/// elements are skipped.
			/// </summary>
			internal void OnElement()
			{
				string text = reader.LocalName();
				if (text == "fill")
				{
					Fill value = this.collection.TakeSpare();
					value.Read(reader, false);
					value = this.collection.Intern(value);
					reader.GetPackage().StyleTables.FillList.AddAndReference(value);
				}
				else
				{
					((XmlPartReader)reader).SkipElement();
				}
			}
		}
	}
	/// <summary>
	/// Holds a gradient's stops, kept sorted by position through its own Compare. degree is used by
	/// linear gradients and the four edges by rectangular ones. Which of the two applies is stored
	/// in the owner fill's pattern byte.
	/// </summary>
	internal class GradientFill : FastList<Fill.GradientFill.GradientStop>, System.Collections.Generic.IComparer<Fill.GradientFill.GradientStop>
	{
		/// <summary>
		/// The owner fill gives the pattern type and the workbook for color conversions.
		/// </summary>
		private readonly Fill fill;

		private double degree;

		/// <summary>
		/// The edge fractions bottom, left, right and top are written as path attributes; CheckEdge
		/// lets callers enforce the 0 to 1 range.
		/// </summary>
		private double bottom;

		private double left;

		private double right;

		private double top;

		[System.Runtime.CompilerServices.SpecialName]
		internal int StopCount()
		{
			return base.GetCount();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetDegree()
		{
			return degree;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDegree(double value)
		{
			degree = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetBottom()
		{
			return bottom;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetBottom(double value)
		{
			bottom = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetLeft()
		{
			return left;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetLeft(double value)
		{
			left = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetRight()
		{
			return right;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRight(double value)
		{
			right = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetTop()
		{
			return top;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetTop(double value)
		{
			top = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SpreadsheetGear.Pattern GetPattern()
		{
			return fill.PatternValue();
		}

		/// <summary>
		/// Only exact corner values map to a corner. For example left=right=1 with top=bottom=0
		/// gives TR, while left=0 with right=1 gives CTR.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal ShapeFill.RectAlignment GetRectAlignment()
		{
			if (left == 0.0 && right == 0.0)
			{
				if (top == 0.0 && bottom == 0.0)
				{
					return ShapeFill.RectAlignment.TL;
				}
				if (top == 1.0 && bottom == 1.0)
				{
					return ShapeFill.RectAlignment.BL;
				}
			}
			else if (left == 1.0 && right == 1.0)
			{
				if (top == 0.0 && bottom == 0.0)
				{
					return ShapeFill.RectAlignment.TR;
				}
				if (top == 1.0 && bottom == 1.0)
				{
					return ShapeFill.RectAlignment.BR;
				}
			}
			return ShapeFill.RectAlignment.CTR;
		}

		/// <summary>
		/// Inverse of GetRectAlignment. CTR sets all edges to 0.5, which maps back to CTR, and any
		/// other value leaves the edges unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRectAlignment(ShapeFill.RectAlignment value)
		{
			switch (value)
			{
			case ShapeFill.RectAlignment.TL:
				left = (right = (top = (bottom = 0.0)));
				break;
			case ShapeFill.RectAlignment.BL:
				left = (right = 0.0);
				top = (bottom = 1.0);
				break;
			case ShapeFill.RectAlignment.TR:
				left = (right = 1.0);
				top = (bottom = 0.0);
				break;
			case ShapeFill.RectAlignment.BR:
				left = (right = (top = (bottom = 1.0)));
				break;
			case ShapeFill.RectAlignment.CTR:
				left = (right = (top = (bottom = 0.5)));
				break;
			}
		}

		/// <summary>
		/// Throws for values outside the range 0 to 1 inclusive; both ends are accepted.
		/// </summary>
		internal static void CheckPosition(double value)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new System.ArgumentException("Value must be between 0 and 1.");
			}
		}

		internal static void CheckEdge(double value)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new System.ArgumentException("Value must be between 0 and 1.");
			}
		}

		/// <summary>
		/// The new stop uses the Background1 theme color with tint 0.
		/// </summary>
		internal int AddStop(double position)
		{
			return this.AddStop(SpreadsheetGear.Themes.ColorSchemeIndex.Background1, position);
		}

		/// <summary>
		/// Sorts only when the new position is below the last stop's, which relies on the list
		/// already being sorted, and returns the stop's new index. For example, stops at 0 and 1
		/// plus 0.5 sort and give index 1, while adding 1.0 appends and gives index 2.
		/// </summary>
		private int AddStop(SpreadsheetGear.Themes.ColorSchemeIndex themeIndex, double position)
		{
			int count = base.GetCount();
			bool needsSort = count > 0 && base.GetItem(count - 1).GetPosition() > position;
			Fill.GradientFill.GradientStop stop = new Fill.GradientFill.GradientStop(ColorSpec.FromTheme(themeIndex, 0), position);
			this.Add(stop);
			if (needsSort)
			{
				base.Sort(this);
				return this.FindStop(stop);
			}
			return base.GetCount() - 1;
		}

		/// <summary>
		/// Appends Background1 at 0 and Accent1 at 1; on a list that already has stops this adds
		/// two more.
		/// </summary>
		internal void AddDefaultStops()
		{
			this.AddStop(SpreadsheetGear.Themes.ColorSchemeIndex.Background1, 0.0);
			this.AddStop(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1, 1.0);
		}

		internal void ClearStops()
		{
			base.RemoveAll();
		}

		/// <summary>
		/// Normalizes against the owner fill's workbook.
		/// </summary>
		internal void NormalizeStopColor(int index)
		{
			base.GetItem(index).NormalizeColor(((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook());
		}

		internal void NormalizeStopColors()
		{
			for (int i = 0; i < base.GetCount(); i++)
			{
				base.GetItem(i).NormalizeColor(((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook());
			}
		}

		internal void RemoveStop(int index)
		{
			base.RemoveAt(index);
		}

		/// <summary>
		/// Matches by reference, not by value, and returns -1 when the stop is not in the list.
		/// </summary>
		internal int FindStop(Fill.GradientFill.GradientStop stop)
		{
			for (int i = 0; i < base.GetCount(); i++)
			{
				if (base.GetItem(i) == stop)
				{
					return i;
				}
			}
			return -1;
		}

		internal ColorSpec GetStopColor(int index)
		{
			return base.GetItem(index).GetColor();
		}

		internal ThemeColor GetStopDrawingColor(int index)
		{
			return this.GetStopColor(index).ToDrawingColor(((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook(), false);
		}

		internal SpreadsheetGear.Color GetStopRgb(int index)
		{
			return this.GetStopColor(index).GetDisplayColor(((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook(), false);
		}

		internal double GetStopPosition(int index)
		{
			return base.GetItem(index).GetPosition();
		}

		/// <summary>
		/// Replaces the caller's list with one drawing stop per stored stop, in sorted order, with
		/// each color converted through the owner's workbook.
		/// </summary>
		internal void GetStops(System.Collections.Generic.List<ShapeFill.GradientStop> stops)
		{
			int count = this.StopCount();
			stops.Clear();
			stops.Capacity = count;
			for (int i = 0; i < count; i++)
			{
				ThemeColor stopColor = this.GetStopDrawingColor(i);
				double position = this.GetStopPosition(i);
				stops.Add(ShapeFill.GradientStop.Create(position, stopColor, 0.0));
			}
		}

		/// <summary>
		/// Converts each color to a workbook color reference and widens the float position. All
		/// stops are sorted once at the end, so the input need not be in order.
		/// </summary>
		internal void SetStops(System.Collections.Generic.List<ShapeFill.GradientStop> stops)
		{
			int count = stops.Count;
			base.RemoveAll();
			for (int i = 0; i < count; i++)
			{
				ShapeFill.GradientStop source = stops[i];
				ColorSpec stopColor = source.GetColor().ToColorRef(((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook());
				float position = source.GetPosition();
				Fill.GradientFill.GradientStop stop = new Fill.GradientFill.GradientStop(stopColor, position);
				this.Add(stop);
			}
			base.Sort(this);
		}

		internal void SetStopColor(int index, ColorSpec value)
		{
			base.GetItem(index).SetColor(value);
		}

		/// <summary>
		/// Re-sorts after the move and returns where the stop landed; no range check is made here.
		/// For example, moving index 0 of [0, 0.5, 1] to 0.75 returns 1.
		/// </summary>
		internal int SetStopPosition(int index, double position)
		{
			Fill.GradientFill.GradientStop stop = base.GetItem(index);
			stop.SetPosition(position);
			base.Sort(this);
			return this.FindStop(stop);
		}

		/// <summary>
		/// Stop hashes are summed, so their order does not change the hash, while IsEqual also
		/// compares order; equal gradients still hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = HashHelper.Combine(ref degree) + HashHelper.Combine(ref left) + HashHelper.Combine(ref right) + HashHelper.Combine(ref top) + HashHelper.Combine(ref bottom);
			for (int i = 0; i < base.GetCount(); i++)
			{
				hash += base.GetItem(i).GetHashCode();
			}
			return hash;
		}

		/// <summary>
		/// Empties this list and copies every stop into new objects, so the two gradients share no
		/// stop instances.
		/// </summary>
		internal void CopyFrom(Fill.GradientFill source)
		{
			degree = source.degree;
			bottom = source.bottom;
			left = source.left;
			right = source.right;
			top = source.top;
			int count = ((FastList<Fill.GradientFill.GradientStop>)source).GetCount();
			base.ClearAndReserve((long)count);
			for (int i = 0; i < count; i++)
			{
				Fill.GradientFill.GradientStop stop = new Fill.GradientFill.GradientStop();
				stop.CopyFrom(((FastList<Fill.GradientFill.GradientStop>)source).GetItem(i));
				this.Add(stop);
			}
		}

		/// <summary>
		/// Exact compare of all five numbers and of the stops in order, whatever the gradient type.
		/// </summary>
		internal bool IsEqual(Fill.GradientFill other)
		{
			if (degree == other.degree && bottom == other.bottom && left == other.left && right == other.right && top == other.top)
			{
				int count = base.GetCount();
				if (count == ((FastList<Fill.GradientFill.GradientStop>)other).GetCount())
				{
					for (int i = 0; i < count; i++)
					{
						if (!((FastList<Fill.GradientFill.GradientStop>)other).GetItem(i).IsEqual(base.GetItem(i)))
						{
							return false;
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares only the geometry the pattern uses: degree for linear, the edges for
		/// rectangular. Stops are then compared by position and by display color in the owner's
		/// workbook.
		/// </summary>
		internal bool IsEquivalent(Fill.GradientFill other)
		{
			switch (this.GetPattern())
			{
			case SpreadsheetGear.Pattern.LinearGradient:
				if (degree != other.degree)
				{
					return false;
				}
				break;
			case SpreadsheetGear.Pattern.RectangularGradient:
				if (bottom != other.bottom || left != other.left || right != other.right || top != other.top)
				{
					return false;
				}
				break;
			}
			int count = base.GetCount();
			if (count != ((FastList<Fill.GradientFill.GradientStop>)other).GetCount())
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (!base.GetItem(i).IsEquivalent(((FastList<Fill.GradientFill.GradientStop>)other).GetItem(i), ((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Maps the first stop's RGB to the nearest palette index; a gradient with no stops returns
		/// 8.
		/// </summary>
		internal int GetNearestColorIndex()
		{
			if (base.GetCount() > 0)
			{
				SpreadsheetGear.Color first = this.GetStopRgb(0);
				return ((SharedItem<Fill, Fill.FillCollection>)fill).GetWorkbook().GetNearestPaletteIndex(first);
			}
			return 8;
		}

		/// <summary>
		/// The whole gradient goes in as one attribute that refers to this object.
		/// </summary>
		internal void AddAttributes(CellFormat.CellFormatAttribute.AttributeGroup group)
		{
			group.Add(new CellFormat.CellFormatAttribute(CellFormat.AttributeKind.GradientFill, this));
		}

		internal void AddAttributes(CellFormat format, ref CellFormat.AttributeGroupList groups, int index)
		{
			groups.Add(format, index, new CellFormat.CellFormatAttribute(CellFormat.AttributeKind.GradientFill, this));
		}

		/// <summary>
		/// A first value of 0 means linear and anything else rectangular; it is stored straight
		/// into the owner's pattern byte, with kind and flags unchanged. Stops are appended to any
		/// already present.
		/// </summary>
		internal void ReadBinary(BiffRecordStream record)
		{
			fill.pattern = (byte)((((BiffStreamBase)record).ReadInt32() == 0) ? SpreadsheetGear.Pattern.LinearGradient : SpreadsheetGear.Pattern.RectangularGradient);
			((BiffStreamBase)record).ReadDouble(ref degree);
			((BiffStreamBase)record).ReadDouble(ref left);
			((BiffStreamBase)record).ReadDouble(ref right);
			((BiffStreamBase)record).ReadDouble(ref top);
			((BiffStreamBase)record).ReadDouble(ref bottom);
			int count = ((BiffStreamBase)record).ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Fill.GradientFill.GradientStop stop = new Fill.GradientFill.GradientStop();
				stop.ReadBinary(record);
				this.Add(stop);
			}
		}

		/// <summary>
		/// Writes at most 256 stops. Each stop takes 22 bytes, matching GradientStop.WriteBinary's
		/// 2-byte kind, 4-byte value and two 8-byte doubles; for example 2 stops give a size of 96.
		/// The fields after the size come in the order ReadBinary reads them.
		/// </summary>
		internal void WriteBinary(BiffRecordStream record)
		{
			int count = System.Math.Min(this.StopCount(), 256);
			int size = 52 + count * 22;
			((BiffStreamBase)record).WriteUInt16(size);
			record.WriteInt32((fill.PatternValue() != SpreadsheetGear.Pattern.LinearGradient) ? 1 : 0);
			((BiffStreamBase)record).WriteDouble(degree);
			((BiffStreamBase)record).WriteDouble(left);
			((BiffStreamBase)record).WriteDouble(right);
			((BiffStreamBase)record).WriteDouble(top);
			((BiffStreamBase)record).WriteDouble(bottom);
			record.WriteInt32(count);
			for (int i = 0; i < count; i++)
			{
				base.GetItem(i).WriteBinary(record);
			}
		}

		/// <summary>
		/// Attributes are read before the stop children, so type and geometry are set first.
		/// </summary>
		internal void Read(StyleElementReader reader)
		{
			Fill.GradientFill.GradientReader state = new Fill.GradientFill.GradientReader();
			state.reader = reader;
			state.gradient = this;
			state.reader.ForEachAttribute(new SimpleCallback(state.OnAttribute));
			state.reader.ReadChildren(new SimpleCallback(state.OnElement));
		}

		/// <summary>
		/// Zero values are skipped. For a new GradientFill the reader then leaves them at the field
		/// default of 0. No type attribute is written for linear, because a missing type leaves the
		/// LinearGradient pattern that InitializeGradient set.
		/// </summary>
		internal void Write(XmlPartWriter writer)
		{
			writer.WriteStartElement("gradientFill");
			if (fill.PatternValue() == SpreadsheetGear.Pattern.RectangularGradient)
			{
				writer.WriteAttribute("type", "path");
				if (left != 0.0)
				{
					writer.WriteNumberAttribute("left", left);
				}
				if (right != 0.0)
				{
					writer.WriteNumberAttribute("right", right);
				}
				if (top != 0.0)
				{
					writer.WriteNumberAttribute("top", top);
				}
				if (bottom != 0.0)
				{
					writer.WriteNumberAttribute("bottom", bottom);
				}
			}
			else if (degree != 0.0)
			{
				writer.WriteNumberAttribute("degree", degree);
			}
			for (int i = 0; i < base.GetCount(); i++)
			{
				base.GetItem(i).Write(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Anything other than "path" counts as linear.
		/// </summary>
		private SpreadsheetGear.Pattern ParseGradientType(string value)
		{
			if (value == "path")
			{
				return SpreadsheetGear.Pattern.RectangularGradient;
			}
			return SpreadsheetGear.Pattern.LinearGradient;
		}

		/// <summary>
		/// Orders stops by ascending position; equal positions compare as 0.
		/// </summary>
		int System.Collections.Generic.IComparer<Fill.GradientFill.GradientStop>.Compare(Fill.GradientFill.GradientStop first, Fill.GradientFill.GradientStop second)
		{
			double d = first.GetPosition();
			double num = second.GetPosition();
			if (d < num)
			{
				return -1;
			}
			if (d > num)
			{
				return 1;
			}
			return 0;
		}

		internal GradientFill(Fill owner)
		{
			fill = owner;
		}
		/// <summary>
		/// One color at one position along the gradient.
		/// </summary>
		internal class GradientStop
		{
			private ColorSpec color;

			private double position;

			internal void NormalizeColor(Workbook context)
			{
				ColorSpec.Normalize(context, false, ref color);
			}

			internal void CopyFrom(Fill.GradientFill.GradientStop source)
			{
				color = source.color;
				position = source.position;
			}

			internal bool IsEqual(Fill.GradientFill.GradientStop other)
			{
				if (ColorSpec.AreEqual(color, other.color))
				{
					return position == other.position;
				}
				return false;
			}

			/// <summary>
			/// Compares display colors in the given workbook, so stops whose colors look the same
			/// match even when stored in different forms.
			/// </summary>
			internal bool IsEquivalent(Fill.GradientFill.GradientStop other, Workbook context)
			{
				if (position == other.position)
				{
					return color.GetDisplayColor(context, false) == other.color.GetDisplayColor(context, false);
				}
				return false;
			}

			public override int GetHashCode()
			{
				return HashHelper.Combine(color.GetHashCode(), ref position);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ColorSpec GetColor()
			{
				return color;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetColor(ColorSpec value)
			{
				color = value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal double GetPosition()
			{
				return position;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetPosition(double value)
			{
				position = value;
			}

			/// <summary>
			/// The low byte of the first field gives the color kind, followed by the value,
			/// position and tint. For RGB, red is the low byte; for example 0x0000FF gives red 255.
			/// Theme indexes are swapped light and dark. Any other kind skips the rest of the
			/// record and leaves the color as it was, though the position has already been read.
			/// </summary>
			internal void ReadBinary(BiffRecordStream record)
			{
				ColorSpec.ColorKind colorKind = (ColorSpec.ColorKind)(byte)((BiffStreamBase)record).ReadUInt16();
				int value = ((BiffStreamBase)record).ReadInt32();
				((BiffStreamBase)record).ReadDouble(ref position);
				double tint = 0.0;
				((BiffStreamBase)record).ReadDouble(ref tint);
				if (colorKind == ColorSpec.ColorKind.Rgb)
				{
					color = ColorSpec.FromRgb(value & 0xFF, (value >> 8) & 0xFF, (value >> 16) & 0xFF);
				}
				else
				{
					if (colorKind != ColorSpec.ColorKind.Theme)
					{
						record.Skip(record.Remaining);
						return;
					}
					SpreadsheetGear.Themes.ColorSchemeIndex themeIndex = (SpreadsheetGear.Themes.ColorSchemeIndex)value;
					ColorSchemeMapper.SwapLightDark(ref themeIndex);
					color = ColorSpec.FromTheme(themeIndex, (int)ColorSpec.ScaleTint(tint));
				}
			}

			/// <summary>
			/// Mirror of ReadBinary: any kind other than RGB is written as a theme index, with the
			/// same light and dark swap applied on the way out.
			/// </summary>
			internal void WriteBinary(BiffRecordStream record)
			{
				((BiffStreamBase)record).WriteUInt16((int)color.GetKind());
				int value;
				if (color.GetKind() == ColorSpec.ColorKind.Rgb)
				{
					SpreadsheetGear.Color rgb = color.GetColor();
					value = (rgb.R | ((int)rgb.G << 8) | ((int)rgb.B << 16));
				}
				else
				{
					SpreadsheetGear.Themes.ColorSchemeIndex themeIndex = color.GetSchemeIndex();
					ColorSchemeMapper.SwapLightDark(ref themeIndex);
					value = (int)themeIndex;
				}
				record.WriteInt32(value);
				((BiffStreamBase)record).WriteDouble(position);
				((BiffStreamBase)record).WriteDouble(color.GetTint());
			}

			internal void Read(StyleElementReader reader)
			{
				Fill.GradientFill.GradientStop.GradientStopReader state = new Fill.GradientFill.GradientStop.GradientStopReader();
				state.reader = reader;
				state.stop = this;
				state.reader.ForEachAttribute(new SimpleCallback(state.OnAttribute));
				state.reader.ReadChildren(new SimpleCallback(state.OnElement));
			}

			/// <summary>
			/// Writes the position attribute and one color child.
			/// </summary>
			internal void Write(XmlPartWriter writer)
			{
				writer.WriteStartElement("stop");
				writer.WriteNumberAttribute("position", position);
				writer.WriteColorElement("color", color, false);
				writer.WriteEndElement();
			}
			internal GradientStop()
			{
			}

			internal GradientStop(ColorSpec stopColor, double stopPosition)
			{
				color = stopColor;
				position = stopPosition;
			}
			/// <summary>
			/// Reads the position attribute and the color child; other attributes are ignored and
			/// other elements are skipped.
			/// </summary>
			private sealed class GradientStopReader
			{
				public StyleElementReader reader;

				public Fill.GradientFill.GradientStop stop;

				internal void OnAttribute()
				{
					if (reader.CurrentLocalName() == "position")
					{
						stop.position = ((XmlPartReader)reader).ReadDouble();
					}
				}

				internal void OnElement()
				{
					if (reader.LocalName() == "color")
					{
						stop.color = reader.ReadColor(false, false);
					}
					else
					{
						((XmlPartReader)reader).SkipElement();
					}
				}
			}
		}
		/// <summary>
		/// Reads attributes into the gradient under construction; the type attribute overwrites the
		/// owner fill's pattern byte directly.
		/// </summary>
		private sealed class GradientReader
		{
			public StyleElementReader reader;

			public Fill.GradientFill gradient;

			internal void OnAttribute()
			{
				switch (reader.CurrentLocalName())
				{
				case "type":
					gradient.fill.pattern = (byte)gradient.ParseGradientType(((XmlPartReader)reader).GetValue());
					break;
				case "degree":
					gradient.degree = ((XmlPartReader)reader).ReadDouble();
					break;
				case "left":
					gradient.left = ((XmlPartReader)reader).ReadDouble();
					break;
				case "right":
					gradient.right = ((XmlPartReader)reader).ReadDouble();
					break;
				case "top":
					gradient.top = ((XmlPartReader)reader).ReadDouble();
					break;
				case "bottom":
					gradient.bottom = ((XmlPartReader)reader).ReadDouble();
					break;
				default:
					((XmlPartReader)reader).CheckAttribute();
					break;
				}
			}

			/// <summary>
			/// Stops are appended in document order without sorting.
			/// </summary>
			internal void OnElement()
			{
				if (reader.LocalName() == "stop")
				{
					Fill.GradientFill.GradientStop value = new Fill.GradientFill.GradientStop();
					value.Read(reader);
					gradient.Add(value);
				}
				else
				{
					((XmlPartReader)reader).SkipElement();
				}
			}
		}
	}
	/// <summary>
	/// Carries the reader, the target fill and the differential mode into the per-element
	/// callbacks.
	/// </summary>
	private sealed class PatternFillReader
	{
		public StyleElementReader reader;

		public Fill fill;

		public bool differential;

		internal void OnElement()
		{
			// A fresh color reader per child element keeps color values from leaking between
			// elements.
			Fill.PatternColorReader colors = new Fill.PatternColorReader();
			colors.owner = this;
			string name = reader.LocalName();
			switch (name)
			{
			default:
				((XmlPartReader)reader).SkipElement();
				break;
			case "patternFill":
				// Attributes come first so the pattern is known before the default colors are
				// chosen.
				reader.ForEachAttribute(new SimpleCallback(OnAttribute));
				// Default colors depend on the pattern read from the attributes. For None both
				// colors are empty; otherwise they are indexes 64 and 65, in an order set by
				// differential and by the pattern: differential and patterned fills take 65 for
				// fgColor and 64 for bgColor, matching the swapped assignment below.
				if (fill.PatternValue() == SpreadsheetGear.Pattern.None)
				{
					colors.foreground = ColorSpec.eeg;
					colors.background = ColorSpec.eeg;
				}
				else
				{
					int foregroundIndex;
					int backgroundIndex;
					if (differential || Fill.IsPatterned(fill.PatternValue()))
					{
						foregroundIndex = 65;
						backgroundIndex = 64;
					}
					else
					{
						foregroundIndex = 64;
						backgroundIndex = 65;
					}
					colors.foreground = ColorSpec.FromPaletteIndex(foregroundIndex);
					colors.background = ColorSpec.FromPaletteIndex(backgroundIndex);
				}
				colors.foregroundSet = false;
				colors.backgroundSet = false;
				reader.ReadChildren(new SimpleCallback(colors.OnElement));
				// For differential or patterned fills, bgColor goes into color and fgColor into
				// pattern color; otherwise they go the other way. Each set flag follows the field
				// the value lands in.
				if (differential || (fill.PatternValue() != SpreadsheetGear.Pattern.None && fill.PatternValue() != SpreadsheetGear.Pattern.Solid))
				{
					fill.color = colors.background;
					fill.patternColor = colors.foreground;
					if (colors.foregroundSet)
					{
						fill.flags |= Fill.FillFlags.PatternColor;
					}
					if (colors.backgroundSet)
					{
						fill.flags |= Fill.FillFlags.Color;
					}
				}
				else
				{
					fill.color = colors.foreground;
					fill.patternColor = colors.background;
					if (colors.foregroundSet)
					{
						fill.flags |= Fill.FillFlags.Color;
					}
					if (colors.backgroundSet)
					{
						fill.flags |= Fill.FillFlags.PatternColor;
					}
				}
				// Automatic colors are resolved only for non-differential fills.
				if (!differential)
				{
					fill.ResolveAutomaticColors();
				}
				break;
			case "gradientFill":
				// Starts a linear gradient with no stops and the Pattern flag set; a type
				// attribute of "path" then switches it to rectangular.
				fill.InitializeGradient();
				fill.gradient.Read(reader);
				break;
			}
		}

		internal void OnAttribute()
		{
			if (reader.CurrentLocalName() == "patternType")
			{
				// The Pattern flag is set whenever the attribute is present, even for "none".
				// Because ParsePatternType never gives a gradient, the fill becomes a pattern
				// kind.
				fill.flags |= Fill.FillFlags.Pattern;
				fill.SetPatternCore(Fill.ParsePatternType(((XmlPartReader)reader).GetValue()), false);
			}
			else
			{
				((XmlPartReader)reader).CheckAttribute();
			}
		}
	}
	/// <summary>
	/// Records the fgColor and bgColor values and whether each element appeared; the values start
	/// as the defaults chosen by PatternFillReader.
	/// </summary>
	private sealed class PatternColorReader
	{
		public ColorSpec foreground;

		public bool foregroundSet;

		public ColorSpec background;

		public bool backgroundSet;

		public Fill.PatternFillReader owner;

		internal void OnElement()
		{
			switch (owner.reader.LocalName())
			{
			case "fgColor":
				foreground = owner.reader.ReadColor(false, !owner.differential);
				foregroundSet = true;
				break;
			case "bgColor":
				background = owner.reader.ReadColor(true, !owner.differential);
				backgroundSet = true;
				break;
			default:
				((XmlPartReader)owner.reader).SkipElement();
				break;
			}
		}
	}
	/// <summary>
	/// Kind of fill, kept in step with the pattern byte by SetPatternCore.
	/// </summary>
	internal enum FillKind : byte
	{
		Pattern,
		Gradient
	}
	/// <summary>
	/// Pattern, Color and PatternColor mark given parts, and All covers those three. Explicit makes
	/// them count in equality. Empty equals None.
	/// </summary>
	internal enum FillFlags : byte
	{
		None = 0,
		Pattern = 1,
		Color = 2,
		PatternColor = 4,
		Explicit = 8,
		Empty = 0,
		All = 7
	}

}
