/*
 * Keeps one conditional-formatting block: a set of cell areas in range shared by an array of
 * ConditionalFormat rules, with priority bookkeeping, BIFF CondFmt/Cf record reading and writing,
 * XML reading and writing for both the conditionalFormatting element and extension blocks, and a
 * cached flag for whether any rule depends on cells. Readers fill range first and then create
 * formats against this block, passing the reference row and column that the sqref yields so rule
 * formulas are read relative to it. ConditionRule2 is an abstract base that reads minimum,
 * maximum, average and sorted values from the owning sheet's statistics cache. Its nested
 * ConditionValue holds one threshold (a value type, a number or formula, and a greater-or-equal
 * flag) and resolves it to a number for a given cell. ColorSlot exposes a colour through
 * IFormatColor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Versioning;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{

	internal partial class RuleComparer : IComparer<Worksheet.RuleComparer.ConditionalFormat>
	{

		internal partial class ConditionalFormat
		{

			internal partial class ConditionRule : HashedItem<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>, IBaseEquatable<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>
			{

				/// <summary>
				/// Shared zero-length array, so an empty format list needs no new allocation.
				/// </summary>
				private static Worksheet.RuleComparer.ConditionalFormat[] EmptyFormats = new Worksheet.RuleComparer.ConditionalFormat[0];

				/// <summary>
				/// Adds each format to list only when addRules is true, but always raises
				/// maxPriority to the highest priority seen. The caller seeds maxPriority, so it is
				/// never lowered: priorities 3, 7, 5 with a seed of 4 leave it at 7, and a seed of
				/// 9 leaves it at 9.
				/// </summary>
				internal void CollectFormatsAndMaxPriority(Worksheet.CellRange cellRange, FastList<Worksheet.RuleComparer.ConditionalFormat> list, bool addRules, ref int maxPriority)
				{
					int count = this.GetCount();

					for (int i = 0; i < count; i++)
					{
						Worksheet.RuleComparer.ConditionalFormat format = formats[i];

						if (addRules)
						{
							list.Add(format);
						}

						int priority = format.Priority();

						if (priority > maxPriority)
						{
							maxPriority = priority;
						}
					}
				}

				/// <summary>
				/// Makes room for a rule inserted at minPriority by moving every format at or above
				/// it up one. For minPriority 5, priorities 3, 5 and 9 become 3, 6 and 10.
				/// </summary>
				internal void ShiftPriorities(int minPriority)
				{
					int count = this.GetCount();

					for (int i = 0; i < count; i++)
					{
						Worksheet.RuleComparer.ConditionalFormat format = formats[i];

						int priority = format.Priority();

						// A priority already at int.MaxValue is left as it is, so adding one can
						// never overflow into a negative value.
						if (priority >= minPriority && priority < 2147483647)
						{
							Worksheet.RuleComparer.ConditionalFormat shifted = format;

							shifted.SetPriority(shifted.Priority() + 1);
						}
					}
				}

				/// <summary>
				/// Matches by reference, not by equality, and returns -1 when the format is not in
				/// this block.
				/// </summary>
				internal int IndexOf(Worksheet.RuleComparer.ConditionalFormat format)
				{
					int count = this.GetCount();

					for (int i = 0; i < count; i++)
					{
						if (object.ReferenceEquals(formats[i], format))
						{
							return i;
						}
					}

					return -1;
				}

				/// <summary>
				/// RaiseVersion and NextVersion both pass straight through to the owning
				/// worksheet's borderResolver.
				/// </summary>
				internal void RaiseVersion(int value)
				{
					owner.borderResolver.RaiseVersion(value);
				}

				internal int NextVersion()
				{
					return owner.borderResolver.NextVersion();
				}

				/// <summary>
				/// Each format takes its priority through AssignPriority in array order, so the
				/// order of formats decides the priorities they receive.
				/// </summary>
				internal void AssignPriorities(bool sort = false)
				{
					int count = this.GetCount();

					if (sort)
					{
						// Sorting is optional and runs before the priorities are given out, so
						// they follow the new order.
						SortHelper.Sort<Worksheet.RuleComparer.ConditionalFormat>(formats, 0, count, owner.borderResolver, true);
					}

					for (int i = 0; i < count; i++)
					{
						formats[i].AssignPriority();
					}
				}

				/// <summary>
				/// Does nothing when the worksheet has no change listener. Otherwise the listener
				/// gets a clone that also carries this block's areas.
				/// </summary>
				private void SaveUndoCopy()
				{
					Worksheet.CellRange.RangeNode node = owner.ckb.GetChangeListener();

					if (node != null)
					{
						Worksheet.RuleComparer.ConditionalFormat.ConditionRule copy = this.Clone(true);

						copy.AddAreas(this);

						node.SaveConditionRule(copy);
					}
				}

				/// <summary>
				/// A null formula comes back as null. Any other formula is adjusted at row 0,
				/// column 0 with the fixed arguments 1 and false.
				/// </summary>
				internal FormulaCore.Formula2 AdjustFormula(FormulaCore.Formula2 formula, FormulaCore.FormulaAdjuster adjuster)
				{
					if (formula != null)
					{
						formula = adjuster.AdjustFormulaAt(owner, 0, 0, 1, false, FormulaScope.Default, formula);
					}

					return formula;
				}

				/// <summary>
				/// Same as the overload above, but the adjustment is made at the given row and
				/// column and uses the adjuster's own dld value with true.
				/// </summary>
				internal FormulaCore.Formula2 AdjustFormula(FormulaCore.Formula2 formula, int row, int column, FormulaCore.FormulaAdjuster adjuster)
				{
					if (formula != null)
					{
						formula = adjuster.AdjustFormulaAt(owner, row, column, adjuster.dld, true, FormulaScope.Default, formula);
					}

					return formula;
				}

				/// <summary>
				/// range is replaced by the result of range.뽔, and the change is then reported
				/// through OnAreasChanged and InvalidateRange, in that order.
				/// </summary>
				internal void 뽔(int row1, int column1, int row2, int column2, int rowShift, int columnShift)
				{
					range = range.뽔(row1, column1, row2, column2, rowShift, columnShift);
					this.OnAreasChanged();
					this.InvalidateRange();
				}

				/// <summary>
				/// The arguments are passed to Intersects in column, row order, even though this
				/// method takes them as row, column.
				/// </summary>
				internal bool 뽔(int row1, int column1, int row2, int column2)
				{
					return range.Intersects(column1, row1, column2, row2);
				}

				internal bool 삾(Worksheet.CellRange cellRange)
				{
					return range.삾(cellRange);
				}

				internal bool ContainsArea(GridRect rect)
				{
					return range.ContainsAll(ref rect);
				}

				internal void MarkDirty()
				{
					this.dirty = true;
				}

				internal bool ContainsRange(Worksheet.CellRange cellRange)
				{
					return range.ContainsAll(cellRange);
				}

				/// <summary>
				/// Clearing first makes range hold exactly the cells of cellRange, with no areas
				/// kept from before.
				/// </summary>
				internal void SetRange(Worksheet.CellRange cellRange)
				{
					range.Clear();
					range.AddRange(cellRange);
					this.InvalidateRange();
				}

				/// <summary>
				/// Reads a CondFmt record: a rule count, a flag word that is skipped, a bounding
				/// box, and then the area list. The Cf records for the rules follow it.
				/// </summary>
				internal void ReadBinary(BiffRecordStream reader)
				{
					int ruleCount = ((BiffStreamBase)reader).ReadUInt16();
					((BiffStreamBase)reader).ReadUInt16();
					// The dependency flag that was skipped is not trusted. Marking the block dirty
					// makes the next HasDependencies call work it out again from the rules.
					this.dirty = true;
					// The header's bounding box is read only to move past it in the stream. The
					// same variables are then overwritten by each area, and only the areas are
					// added to range.
					int firstRow = ((BiffStreamBase)reader).ReadUInt16();
					int lastRow = ((BiffStreamBase)reader).ReadUInt16();
					int firstColumn = ((BiffStreamBase)reader).ReadUInt16();
					int lastColumn = ((BiffStreamBase)reader).ReadUInt16();
					int areaCount = ((BiffStreamBase)reader).ReadUInt16();

					for (int i = 0; i < areaCount; i++)
					{
						firstRow = ((BiffStreamBase)reader).ReadUInt16();
						lastRow = ((BiffStreamBase)reader).ReadUInt16();
						firstColumn = ((BiffStreamBase)reader).ReadUInt16();
						lastColumn = ((BiffStreamBase)reader).ReadUInt16();
						range.AddArea(firstColumn, firstRow, lastColumn, lastRow);

						if (i == 0)
						{
							// The first area's top-left cell becomes the stream mark while the Cf
							// records are read. WriteRecords sets the same mark when writing, and
							// ClearMark ends it after the last rule.
							reader.SetMark(firstRow, firstColumn);
						}
					}

					formats = new Worksheet.RuleComparer.ConditionalFormat[ruleCount];

					for (int i = 0; i < ruleCount; i++)
					{
						reader.ReadRecordHeader();

						// A record that is not of type Cf is reported through OnCorruptData. A
						// format is still created and read for that slot afterwards.
						if (reader.CurrentRecordType != BiffRecordStream.RecordType.Cf)
						{
							reader.OnCorruptData();
						}

						this.formats[i] = new Worksheet.RuleComparer.ConditionalFormat(this);
						this.formats[i].ReadBinary(reader);
					}

					((BiffStreamBase)reader).ClearMark();
				}

				/// <summary>
				/// Attributes are read before child elements, so sqref has already filled range and
				/// RefRow/RefColumn when the cfRule bodies are read with those values.
				/// </summary>
				internal bool ReadXml(StyleElementReader reader, bool parseFlag)
				{
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule.CfRuleReader ruleReader = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule.CfRuleReader();

					ruleReader.Reader = reader;
					ruleReader.Owner = this;
					ruleReader.ParseFlag = parseFlag;
					dirty = true;
					ruleReader.IsValid = true;
					ruleReader.RefRow = 0;
					ruleReader.RefColumn = 0;
					ruleReader.Reader.ForEachAttribute(new SimpleCallback(ruleReader.OnAttribute));
					ruleReader.Reader.ReadChildren(new SimpleCallback(ruleReader.OnElement));

					// Fails when a pivot attribute was seen, when any rule body failed to read, or
					// when no cfRule was found at all.
					return ruleReader.IsValid && this.GetCount() > 0;
				}

				/// <summary>
				/// The extension form takes its sqref from a child element rather than from an
				/// attribute. Rule formulas are therefore queued while reading and parsed only
				/// after all children are read, once refRow and refColumn are known.
				/// </summary>
				internal bool ReadExtensionXml(StyleElementReader reader)
				{
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule.CfRuleLoader ruleLoader = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule.CfRuleLoader();

					ruleLoader.reader = reader;
					ruleLoader.owner = this;
					ruleLoader.reader.EndContext();
					this.dirty = true;
					ruleLoader.isValid = true;
					ruleLoader.refRow = 0;
					ruleLoader.refColumn = 0;
					ruleLoader.reader.ForEachAttribute(new SimpleCallback(ruleLoader.OnAttribute));
					ruleLoader.reader.ReadChildren(OpenXmlPackage.ExtensionNamespaces, new SimpleCallback(ruleLoader.OnElement));

					// Pending formulas are parsed only if the block is still valid. A failed block
					// leaves its queued formulas unparsed.
					if (ruleLoader.isValid)
					{
						ruleLoader.reader.GetContext().ParsePendingFormulas(ruleLoader.reader, ruleLoader.refRow, ruleLoader.refColumn);
					}

					return ruleLoader.isValid && this.GetCount() > 0;
				}

				/// <summary>
				/// Each format is routed by its kind flags. Extension formats are queued into one
				/// extension block, which is created on first use. Standard formats are written
				/// inline. A format carrying both flags goes to both places.
				/// </summary>
				internal void WriteXml(XmlPartWriter writer)
				{
					if (this.GetCount() > 0)
					{
						PartContext.cp extWriter = null;
						bool first = true;
						int refRow = 0;
						int refColumn = 0;

						for (int i = 0; i < this.GetCount(); i++)
						{
							Worksheet.RuleComparer.ConditionalFormat format = this.GetFormat(i);
							Worksheet.RuleComparer.ConditionalFormat.ConditionFlags kind = format.GetKind();

							if ((kind & Worksheet.RuleComparer.ConditionalFormat.ConditionFlags.Extension) != 0)
							{
								if (extWriter == null)
								{
									extWriter = writer.GetTracker().QueueBlock(this);
								}

								extWriter.AddRule(format, kind);
							}

							if ((kind & Worksheet.RuleComparer.ConditionalFormat.ConditionFlags.Standard) != 0)
							{
								// The conditionalFormatting element and its sqref are started only
								// for the first standard format. A block whose formats are all
								// extension-only writes no empty element. WriteSqref also yields
								// the reference cell that later rules are written against.
								if (first)
								{
									writer.WriteStartElement("conditionalFormatting");
									writer.GetXmlWriter().WriteStartAttribute("sqref");
									range.WriteSqref(writer, out refRow, out refColumn);
									writer.GetXmlWriter().WriteEndAttribute();
									first = false;
								}

								format.WriteRule(writer, kind, refRow, refColumn);
							}
						}

						if (!first)
						{
							writer.WriteEndElement();
						}
					}
				}

				/// <summary>
				/// Only when this.삾(cellRange) is true, adds a clone whose range is cellRange
				/// intersected with this block's range, so the copy covers no cell outside this
				/// block. result is created only on the first match, so it stays null when nothing
				/// matches.
				/// </summary>
				internal void CollectIntersecting(Worksheet.CellRange cellRange, ref List<Worksheet.RuleComparer.ConditionalFormat.ConditionRule> result)
				{
					if (this.삾(cellRange))
					{
						Worksheet.RuleComparer.ConditionalFormat.ConditionRule copy = this.Clone(true);

						copy.range.AddRange(cellRange);
						copy.range.IntersectWith(range);

						if (result == null)
						{
							result = new List<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>();
						}

						result.Add(copy);
					}
				}

				internal void 쎒()
				{
					this.ReleaseFormats();
				}

				internal void ReleaseFormats()
				{
					int i = 0;
					int length = formats.Length;

					while (i < length)
					{
						// V0/V3 ḥ(): the saved rule copies are dropped (CellRange.FormatConditionCollection.cs, with the saved
						// hyperlinks and shapes), so each format lets go of its formulas and style (guess).
						formats[i].Release();
						i++;
					}
				}

				/// <summary>
				/// Splits the areas into CondFmt records of at most 1026 areas each, and each
				/// record gets its own bounding box. For example, 2100 valid areas give records of
				/// 1026, 1026 and 48 areas. Areas that fail IsValid are skipped.
				/// </summary>
				internal void WriteBinary(BiffRecordStream writer)
				{
					GridRect bounds;
					bounds = default(GridRect);
					List<GridRect> areas = new List<GridRect>();
					AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(this.range);

					while (cursor.MoveNext())
					{
						GridRect area;
						cursor.GetCurrent(out area);

						if (area.IsValid())
						{
							// bounds is not reset after a batch is flushed. Because areas is empty
							// again, the next area replaces bounds rather than being joined to the
							// last batch's box.
							if (areas.Count != 0)
							{
								bounds.Union(area);
							}
							else
							{
								bounds = area;
							}

							areas.Add(area);

							if (areas.Count == 1026)
							{
								this.WriteRecords(writer, areas, bounds);
								areas.Clear();
							}
						}
					}

					if (areas.Count != 0)
					{
						this.WriteRecords(writer, areas, bounds);
					}
				}

				/// <summary>
				/// Writes one CondFmt header for these areas, followed by a Cf record for each
				/// format that IsSupported accepts for this area count. Both passes use the same
				/// test, so the rule count in the header matches the Cf records written. When no
				/// format is supported, nothing is written, but the mark is still cleared.
				/// </summary>
				internal void WriteRecords(BiffRecordStream writer, List<GridRect> areas, GridRect bounds)
				{
					int areaCount = areas.Count;
					int ruleCount = 0;
					int i = 0;
					int length = formats.Length;

					while (i < length)
					{
						if (formats[i].IsSupported(areaCount))
						{
							ruleCount++;
						}

						i++;
					}

					if (ruleCount != 0)
					{
						writer.BeginRecord(BiffRecordStream.RecordType.CondFmt);
						((BiffStreamBase)writer).WriteUInt16(ruleCount);
						((BiffStreamBase)writer).WriteUInt16(this.HasDependencies() ? 1 : 0);
						((BiffStreamBase)writer).WriteUInt16(bounds.MinRow);
						((BiffStreamBase)writer).WriteUInt16(bounds.MaxRow);
						((BiffStreamBase)writer).WriteUInt16(bounds.MinColumn);
						((BiffStreamBase)writer).WriteUInt16(bounds.MaxColumn);
						((BiffStreamBase)writer).WriteUInt16(areaCount);

						for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
						{
							GridRect area = areas[areaIndex];

							((BiffStreamBase)writer).WriteUInt16(area.MinRow);
							((BiffStreamBase)writer).WriteUInt16(area.MaxRow);
							((BiffStreamBase)writer).WriteUInt16(area.MinColumn);
							((BiffStreamBase)writer).WriteUInt16(area.MaxColumn);

							if (areaIndex == 0)
							{
								writer.SetMark(area.MinRow, area.MinColumn);
							}
						}

						writer.EndRecord();
						i = 0;
						int count = formats.Length;

						while (i < count)
						{
							Worksheet.RuleComparer.ConditionalFormat format = formats[i];

							if (format.IsSupported(areaCount))
							{
								format.WriteRecord(writer);
							}

							i++;
						}
					}

					((BiffStreamBase)writer).ClearMark();
				}

				/// <summary>
				/// The result is cached in hasBorders and worked out again only while dirty is set.
				/// dirty is set by MarkDirty, ReadBinary and the XML readers.
				/// </summary>
				[SpecialName]
				internal bool HasDependencies()
				{
					if (dirty)
					{
						this.UpdateHasDependencies();
					}

					return hasBorders;
				}

				private void UpdateHasDependencies()
				{
					this.hasBorders = this.AnyFormatHasDependencies();
					this.dirty = false;
				}

				/// <summary>
				/// Returns as soon as any format reports dependencies, and returns false for an
				/// empty array.
				/// </summary>
				private bool AnyFormatHasDependencies()
				{
					int i = 0;
					int length = formats.Length;

					while (i < length)
					{
						if (formats[i].HasDependencies())
						{
							return true;
						}

						i++;
					}

					return false;
				}

				int IBaseEquatable<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>.GetBaseHashCode()
				{
					return GetBaseHashCode();
				}

				/// <summary>
				/// Base equality means IsEquivalent with its second argument set to true.
				/// GetBaseHashCode is passed through to the inherited implementation.
				/// </summary>
				bool IBaseEquatable<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>.BaseEquals(Worksheet.RuleComparer.ConditionalFormat.ConditionRule other)
				{
					return this.IsEquivalent(other, true);
				}

				[SpecialName]
				internal Worksheet GetWorksheet()
				{
					return this.owner;
				}

				/// <summary>
				/// Holds the callback state for reading a conditionalFormatting element. RefRow and
				/// RefColumn are filled by the sqref attribute and passed to each cfRule body.
				/// </summary>
				private sealed class CfRuleReader
				{

					public StyleElementReader Reader;

					public bool IsValid;

					public Worksheet.RuleComparer.ConditionalFormat.ConditionRule Owner;

					public int RefRow;

					public int RefColumn;

					public bool ParseFlag;

					public CfRuleReader()
					{
					}

					internal void OnAttribute()
					{
						string name = this.Reader.CurrentLocalName();

						// A pivot attribute marks the whole block as not valid. Any other unknown
						// attribute goes to CheckAttribute.
						if (!(name == "pivot"))
						{
							if (!(name == "sqref"))
							{
								((XmlPartReader)this.Reader).CheckAttribute();
							}
							else
							{
								this.Owner.range.ReadSqref(this.Owner.GetWorksheet().GetWorkbookSet(), this.Reader.GetDefaultMode(), ((XmlPartReader)this.Reader).GetValue(), ref this.RefRow, ref this.RefColumn, this.ParseFlag);
							}
						}
						else
						{
							this.IsValid = false;
						}
					}

					internal void OnElement()
					{
						string name = this.Reader.LocalName();

						if (!(name == "cfRule"))
						{
							if (!(name == "extLst"))
							{
								((XmlPartReader)this.Reader).SkipIgnorable();
							}
							else
							{
								this.Reader.SkipElement();
							}
						}
						else
						{
							// The format is appended before its body is read, so a rule that fails
							// to read stays in the block. The block is still reported as not valid
							// through IsValid.
							Worksheet.RuleComparer.ConditionalFormat format = new Worksheet.RuleComparer.ConditionalFormat(this.Owner);
							this.Owner.AppendFormat(format);
							this.IsValid &= format.ReadBody(this.Reader, this.RefRow, this.RefColumn);
						}
					}
				}

				/// <summary>
				/// Holds the callback state for an extension conditionalFormatting element. Here
				/// the sqref is a child element, and a cfRule either adds a new format or updates
				/// one already created elsewhere.
				/// </summary>
				private sealed class CfRuleLoader
				{

					public StyleElementReader reader;

					public bool isValid;

					public Worksheet.RuleComparer.ConditionalFormat.ConditionRule owner;

					public int refRow;

					public int refColumn;

					public CfRuleLoader()
					{
					}

					internal void OnAttribute()
					{
						string name = this.reader.CurrentLocalName();

						if (!(name == "pivot"))
						{
							// An attribute named xm is accepted and not acted on.
							if (!(name == "xm"))
							{
								((XmlPartReader)this.reader).CheckAttribute();
							}
							else
							{
								this.reader.NoOp();
							}
						}
						else
						{
							this.isValid = false;
						}
					}

					internal void OnElement()
					{
						string name = this.reader.LocalName();

						Worksheet.RuleComparer.ConditionalFormat format;
						bool isExtension;

						if (!(name == "sqref"))
						{
							if (!(name == "cfRule"))
							{
								if (!(name == "extLst"))
								{
									((XmlPartReader)this.reader).SkipIgnorable();
								}
								else
								{
									this.reader.SkipElement();
								}
							}
							else
							{
								format = new Worksheet.RuleComparer.ConditionalFormat(this.owner);
								// A cfRule whose attributes fail to read is skipped whole. Because
								// isValid is combined with &=, once it is false it stays false for
								// the rest of the block.
								this.isValid &= format.ReadAttributes(this.reader, out isExtension);

								if (this.isValid)
								{
									if (isExtension)
									{
										// An extension rule updates the format with the same
										// identifier that the read context has already recorded.
										// If none is found, the block becomes not valid.
										format = this.reader.GetContext().FindRule(format.identifier);
										this.isValid = format != null;
									}
									else
									{
										this.owner.AppendFormat(format);
									}

									if (this.isValid)
									{
										this.isValid &= format.ReadExtension(this.reader, out string firstValue, out string secondValue);

										if (this.isValid)
										{
											// The two formula texts are only queued here.
											// ReadExtensionXml parses them once every child has
											// been read.
											this.reader.GetContext().AddPendingFormulas(format, firstValue, secondValue);
										}
									}
								}
								else
								{
									this.reader.SkipElement();
								}
							}
						}
						else
						{
							// The sqref element sets refRow and refColumn, which ReadExtensionXml
							// later uses to parse the queued formulas.
							this.owner.range.ReadSqref(this.owner.GetWorksheet().GetWorkbookSet(), this.reader.GetDefaultMode(), ((XmlPartReader)this.reader).ReadText(), ref this.refRow, ref this.refColumn, false);
						}
					}
				}
			}

			internal abstract partial class ConditionRule2
			{

				/// <summary>
				/// The owning format. Detach sets it to null, and after that every member that
				/// reaches the worksheet or the statistics through it can no longer be used.
				/// </summary>
				private Worksheet.RuleComparer.ConditionalFormat owner;

				[SpecialName]
				internal abstract bool IsActive();

				internal abstract void CopyFrom(ConditionRule2 source, FormulaCore.CopyContext context);

				internal abstract bool IsSameAs(ConditionRule2 other);

				internal abstract bool AppliesTo2(Worksheet.RuleComparer.CellContext context);

				/// <summary>
				/// The statistics come from the changeTracker of the format's Owner(). Every
				/// minimum, maximum, average, count and value list below reads from that object.
				/// </summary>
				[SpecialName]
				private StatisticsCache GetStatistics()
				{
					return owner.Owner().changeTracker;
				}

				[SpecialName]
				private double GetMinimum()
				{
					return this.GetStatistics().GetMinimum();
				}

				[SpecialName]
				private double GetMaximum()
				{
					return this.GetStatistics().GetMaximum();
				}

				[SpecialName]
				private double GetAverage()
				{
					return this.GetStatistics().GetAverage();
				}

				[SpecialName]
				private double GetCount()
				{
					return this.GetStatistics().GetCountAsDouble();
				}

				[SpecialName]
				private double GetSumOfSquaredDeviations()
				{
					return this.GetStatistics().GetSumOfSquaredDeviations();
				}

				private bool TryGetNumber(int row, int column, ref double value)
				{
					return this.GetWorksheet().TryGetNumber(row, column, ref value, true);
				}

				private FastList<double> GetValues(bool sorted)
				{
					return this.GetStatistics().GetValues(sorted);
				}

				[SpecialName]
				internal Worksheet.RuleComparer.ConditionalFormat GetOwner()
				{
					return this.owner;
				}

				[SpecialName]
				internal Worksheet GetWorksheet()
				{
					return this.GetOwner().GetWorksheet();
				}

				internal void CheckAccess()
				{
					this.GetWorksheet().cjl();
				}

				internal void RaiseChange()
				{
					this.GetOwner().RaiseChange();
				}

				/// <summary>
				/// A subclass that returns another flag changes how ConditionRule.WriteXml routes
				/// its format: to the extension block, inline, or both.
				/// </summary>
				[SpecialName]
				internal virtual Worksheet.RuleComparer.ConditionalFormat.ConditionFlags GetFormatType()
				{
					return Worksheet.RuleComparer.ConditionalFormat.ConditionFlags.Standard;
				}

				internal virtual void ComputeValue(Worksheet.CellRange cellRange, ref EscapedNameBuffer buffer)
				{
				}

				internal virtual void OnChanged()
				{
				}

				internal virtual void Detach()
				{
					this.owner = null;
				}

				internal virtual void OnBeforeSave(XmlPartWriter writer)
				{
				}

				internal virtual void OnAfterSave(XmlPartWriter writer)
				{
				}

				/// <summary>
				/// A subclass writes formula text into the shared scratch buffer through
				/// ComputeValue. The text is turned into a string right away and parsed relative to
				/// the top-left cell of the format's range, using the sheet's cjn() value.
				/// </summary>
				internal FormulaCore.Formula2 ParseComputedFormula()
				{
					Worksheet sheet = this.owner.GetWorksheet();
					Worksheet.CellRange cellRange = this.owner.Range();
					EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
					this.ComputeValue(cellRange, ref buffer);
					string text = buffer.ToString();

					return sheet.borderResolver.ParseFormula(this.owner.ConditionType(), SpreadsheetGear.FormatConditionOperator.None, text, 1, cellRange.Row, cellRange.Column, false, true, sheet.cjn());
				}

				internal ConditionRule2(Worksheet.RuleComparer.ConditionalFormat owner)
				{
					this.owner = owner;
				}

				/// <summary>
				/// Holds one threshold. valueType decides how it resolves: from statistics, from
				/// the stored number, or from a formula. When a formula is present it takes the
				/// place of the stored number.
				/// </summary>
				internal abstract class ConditionValue
				{

					private bool greaterEqual;

					private double threshold;

					private SpreadsheetGear.ConditionValueTypes valueType;

					private FormulaCore.FormulaSlot formula;

					[SpecialName]
					protected abstract Worksheet.RuleComparer.ConditionalFormat GetRuleOwner();

					[SpecialName]
					protected abstract double GetDefaultThreshold();

					[SpecialName]
					protected abstract SpreadsheetGear.ConditionValueTypes GetDefaultValueType();

					protected abstract bool IsValidValueType(SpreadsheetGear.ConditionValueTypes type);

					/// <summary>
					/// New values start as greater-or-equal with an empty formula slot. Their
					/// valueType is the enum's default until it is set or read.
					/// </summary>
					internal ConditionValue()
					{
						this.greaterEqual = true;
						this.formula = new FormulaCore.FormulaSlot();
					}

					[SpecialName]
					internal bool IsGreaterEqual()
					{
						return this.greaterEqual;
					}

					[SpecialName]
					internal bool DependsOnCells()
					{
						// Value types whose numbers fall in 1 to 3 or 5 to 7 always count as
						// depending on cells. The unsigned subtraction turns lower values into
						// large numbers so they fail the test. Any other type depends on cells
						// only when its formula depends on context.
						SpreadsheetGear.ConditionValueTypes type = this.valueType;
						
						if((uint)(type - 1) <= 2u || (uint)(type - 5) <= 2u)
						{
							return true;
						}
						return this.formula.GetFormula() != null && this.formula.GetFormula().DependsOnContext();
					}

					[SpecialName]
					internal double GetThreshold()
					{
						return this.threshold;
					}

					[SpecialName]
					internal void SetThreshold(double value)
					{
						this.threshold = value;
					}

					[SpecialName]
					internal SpreadsheetGear.ConditionValueTypes GetValueType()
					{
						return this.valueType;
					}

					[SpecialName]
					internal void SetValueTypeRaw(SpreadsheetGear.ConditionValueTypes type)
					{
						this.valueType = type;
					}

					/// <summary>
					/// The formula is copied into this sheet through the copy context, with zero
					/// offsets. EndParse is then called on the target engine, and this happens only
					/// when there was a formula to copy.
					/// </summary>
					internal void CopyValueFrom(ConditionValue source, FormulaCore.CopyContext context)
					{
						this.valueType = source.valueType;
						this.greaterEqual = source.greaterEqual;
						this.threshold = source.threshold;
						FormulaCore.Formula2 sourceFormula = source.formula.GetFormula();

						if (sourceFormula != null)
						{
							this.formula.SetFormula(((CellTable)this.GetSheet()).GetCalcEngine(), context.CopyFormula(sourceFormula, 0, 0, 0, 0, FormulaScope.Default, this.GetSheet(), false));
							context.GetTargetEngine().EndParse();
						}
					}

					/// <summary>
					/// Formulas are compared by reference, so two formulas with the same text that
					/// are separate objects make the values unequal.
					/// </summary>
					internal bool IsSameValueAs(ConditionValue other)
					{
						return this.valueType == other.valueType && this.greaterEqual == other.greaterEqual && this.threshold == other.threshold && object.ReferenceEquals(this.formula.GetFormula(), other.formula.GetFormula());
					}

					/// <summary>
					/// The hash mixes the type, the flag (3 for true, 2 for false) and the
					/// threshold, plus the formula's hash when there is one. Equal values therefore
					/// always give equal hashes.
					/// </summary>
					public override int GetHashCode()
					{
						int hash = HashHelper.Combine(HashHelper.Combine((int)this.valueType, this.greaterEqual ? 3 : 2), ref this.threshold);

						if (this.formula.GetFormula() != null)
						{
							hash = HashHelper.Combine(hash, this.formula.GetFormula().GetHashCode());
						}

						return hash;
					}

					/// <summary>
					/// Returns false only when a formula needed for the result fails to give a
					/// number. In that case result may hold a partial value. The automatic types
					/// clamp at zero: a minimum of 5 resolves to 0, and a minimum of -3 stays -3.
					/// </summary>
					internal bool TryResolve(ConditionRule2 rule, int row, int column, double defaultValue, out double result)
					{
						result = defaultValue;

						switch (this.GetValueType())
						{
						case SpreadsheetGear.ConditionValueTypes.AutomaticMin:
							result = Math.Min(rule.GetMinimum(), 0d);
							break;
						case SpreadsheetGear.ConditionValueTypes.AutomaticMax:
							result = Math.Max(rule.GetMaximum(), 0d);
							break;
						case SpreadsheetGear.ConditionValueTypes.LowestValue:
							result = rule.GetMinimum();
							break;
						case SpreadsheetGear.ConditionValueTypes.HighestValue:
							result = rule.GetMaximum();
							break;
						case SpreadsheetGear.ConditionValueTypes.Percent:
							{
								double lowest = rule.GetMinimum();
								double highest = rule.GetMaximum();

								// When all values are equal, the percent cannot spread over a
								// span, and result stays at defaultValue. For example, with a
								// minimum of 10, a maximum of 50 and 25 percent, the result is 10
								// + 25 * 40 / 100 = 20.
								if (lowest != highest)
								{
									double percent;

									if (!this.TryEvaluateThreshold(row, column, out percent))
									{
										return false;
									}

									result = lowest + percent * (highest - lowest) / 100d;
								}

								break;
							}

						case SpreadsheetGear.ConditionValueTypes.Percentile:
							{
								FastList<double> values = rule.GetValues(true);
								double percentile;

								if (!this.TryEvaluateThreshold(row, column, out percentile))
								{
									return false;
								}

								// The sorted values are used with the threshold turned into a
								// fraction, so 90 becomes 0.9.
								result = global::MathUtil.Percentile(values.GetItems(), 0, values.GetCount(), percentile / 100d);
								break;
							}

						default:
							if (!this.TryEvaluateThreshold(row, column, out result))
							{
								return false;
							}

							break;
						}

						return true;
					}

					/// <summary>
					/// Without a formula this returns the stored threshold and true. With one, the
					/// formula is evaluated at the given cell, and only result kinds 0 and 1 are
					/// converted to a number. Any other kind returns false, leaving result at the
					/// stored threshold.
					/// </summary>
					internal bool TryEvaluateThreshold(int row, int column, out double result)
					{
						result = this.threshold;

						if (this.HasFormula())
						{
							Worksheet sheet = this.GetSheet();
							CalcEngine calculator = ((CellTable)sheet).GetCalcEngine();
							CalcEngine.CompilerState compilerState = calculator.GetFrame();
							FormulaCore.FormulaResult evaluated = calculator.Evaluate(sheet, this.formula.GetFormula(), row, column, true);
							FormulaCore.FormulaValueKind kind = evaluated.GetKind();

							if ((uint)kind <= 1u)
							{
								result = evaluated.ToNumber(ref compilerState.state);

								return true;
							}

							return false;
						}

						return true;
					}

					internal virtual void ClearFormula()
					{
						this.formula.SetFormula(((CellTable)this.GetSheet()).GetCalcEngine(), (FormulaCore.Formula2)null);
					}

					internal virtual void ReadValue(StyleElementReader reader)
					{
						ConditionValueReader valueReader = new ConditionValueReader();

						valueReader.reader = reader;
						valueReader.owner = this;
						valueReader.reader.ForEachAttribute(new SimpleCallback(valueReader.OnAttribute));
					}

					internal virtual void ReadExtValue(StyleElementReader reader)
					{
						ExtConditionValueReader valueReader = new ExtConditionValueReader();

						valueReader.reader = reader;
						valueReader.owner = this;
						valueReader.reader.ForEachAttribute(new SimpleCallback(valueReader.OnAttribute));
						valueReader.reader.ReadChildren(OpenXmlPackage.XmNamespace, new SimpleCallback(valueReader.OnElement));
					}

					private void ReadType(StyleElementReader reader)
					{
						switch (((XmlPartReader)reader).GetValue())
						{
						case "autoMin":
							this.valueType = SpreadsheetGear.ConditionValueTypes.AutomaticMin;
							break;
						case "autoMax":
							this.valueType = SpreadsheetGear.ConditionValueTypes.AutomaticMax;
							break;
						case "min":
							this.valueType = SpreadsheetGear.ConditionValueTypes.LowestValue;
							break;
						case "max":
							this.valueType = SpreadsheetGear.ConditionValueTypes.HighestValue;
							break;
						case "num":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Number;
							break;
						case "percent":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Percent;
							break;
						case "formula":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Formula;
							break;
						case "percentile":
							this.valueType = SpreadsheetGear.ConditionValueTypes.Percentile;
							break;
						default:
							reader.ThrowCorrupt();
							break;
						}
					}

					/// <summary>
					/// Text that parses as a number becomes the threshold. Any other text is read
					/// as a formula in file form, and the stored threshold is left as it was.
					/// </summary>
					private void ReadThreshold(StyleElementReader reader, string text)
					{
						double number;

						if (reader.TryParseDouble(text, out number))
						{
							this.threshold = number;
						}
						else
						{
							this.SetFormulaText(text, true, reader.GetDefaultMode());
						}
					}

					/// <summary>
					/// Value types that carry no value write no val attribute. gte is written only
					/// when it is false, because true is the default that the constructor sets.
					/// </summary>
					internal virtual void WriteCfvo(XmlPartWriter writer)
					{
						writer.WriteStartElement("cfvo");
						this.WriteType(writer, false);

						if (!this.TypeHasNoValue())
						{
							if (this.HasFormula())
							{
								EscapedNameBuffer text = this.FormatFormula(true);

								writer.WriteTextAttribute("val", ref text);
							}
							else
							{
								writer.WriteNumberAttribute("val", this.threshold);
							}
						}

						if (!this.greaterEqual)
						{
							writer.WriteBoolAttribute("gte", this.greaterEqual);
						}

						writer.WriteEndElement();
					}

					internal virtual void WriteX14Cfvo(XmlPartWriter writer)
					{
						writer.WriteStartElement("x14", "cfvo");
						this.WriteType(writer, true);

						// gte is written before the xm:f child element, because an XML writer
						// cannot add an attribute once element content has started.
						if (!this.greaterEqual)
						{
							writer.WriteBoolAttribute("gte", this.greaterEqual);
						}

						if (!this.TypeHasNoValue())
						{
							if (this.HasFormula())
							{
								EscapedNameBuffer text = this.FormatFormula(true);

								writer.WriteBufferElement("xm", "f", ref text);
							}
							else
							{
								writer.WriteDoubleElement("xm:f", this.threshold, false);
							}
						}

						writer.WriteEndElement();
					}

					/// <summary>
					/// The automatic types share the min and max names in the standard form and
					/// keep their own names only in the extended form. Any type not listed is
					/// written as percentile.
					/// </summary>
					private void WriteType(XmlPartWriter writer, bool extended)
					{
						string typeName;

						switch (this.valueType)
						{
						case SpreadsheetGear.ConditionValueTypes.AutomaticMin:
							typeName = extended ? "autoMin" : "min";
							break;
						case SpreadsheetGear.ConditionValueTypes.AutomaticMax:
							typeName = extended ? "autoMax" : "max";
							break;
						case SpreadsheetGear.ConditionValueTypes.LowestValue:
							typeName = "min";
							break;
						case SpreadsheetGear.ConditionValueTypes.HighestValue:
							typeName = "max";
							break;
						case SpreadsheetGear.ConditionValueTypes.Number:
							typeName = "num";
							break;
						case SpreadsheetGear.ConditionValueTypes.Percent:
							typeName = "percent";
							break;
						case SpreadsheetGear.ConditionValueTypes.Formula:
							typeName = "formula";
							break;
						default:
							typeName = "percentile";
							break;
						}

						writer.WriteAttribute("type", typeName);
					}

					[SpecialName]
					protected SpreadsheetGear.FormatConditionOperator GetOperator()
					{
						if (!greaterEqual)
						{
							return SpreadsheetGear.FormatConditionOperator.Greater;
						}

						return SpreadsheetGear.FormatConditionOperator.GreaterEqual;
					}

					/// <summary>
					/// Only Greater and GreaterEqual are allowed. Change is raised only when the
					/// flag really changes.
					/// </summary>
					[SpecialName]
					protected void SetOperator(SpreadsheetGear.FormatConditionOperator conditionOperator)
					{
						this.CheckSheet();
						bool inclusive;

						switch (conditionOperator)
						{
						case SpreadsheetGear.FormatConditionOperator.Greater:
							inclusive = false;
							break;
						case SpreadsheetGear.FormatConditionOperator.GreaterEqual:
							inclusive = true;
							break;
						default:
							throw new ArgumentException("Invalid operator.");
						}

						if (this.greaterEqual != inclusive)
						{
							this.greaterEqual = inclusive;
							this.NotifyChanged();
						}
					}

					[SpecialName]
					protected SpreadsheetGear.ConditionValueTypes GetConditionValueType()
					{
						return this.valueType;
					}

					/// <summary>
					/// An invalid type throws before anything changes. On a real change, types with
					/// no value drop their formula. Types with a value but no formula take the
					/// default threshold. The format's Owner() is then marked dirty, since
					/// DependsOnCells reads the value type.
					/// </summary>
					[SpecialName]
					protected void SetConditionValueType(SpreadsheetGear.ConditionValueTypes type)
					{
						this.CheckSheet();

						if (this.IsValidValueType(type))
						{
							if (this.valueType != type)
							{
								this.valueType = type;

								if (this.TypeHasNoValue())
								{
									this.SetFormula(null);
								}
								else if (!this.HasFormula())
								{
									this.threshold = this.GetDefaultThreshold();
								}

								this.GetRuleOwner().Owner().MarkDirty();
								this.NotifyChanged();
							}
						}
						else
						{
							throw new ArgumentException("Invalid condition value type.");
						}
					}

					/// <summary>
					/// Returns the formula text in its non-file form when a formula is present, or
					/// otherwise the threshold as a boxed double.
					/// </summary>
					[SpecialName]
					protected object GetValue()
					{
						this.CheckSheet();

						if (this.HasFormula())
						{
							return this.FormatFormula(false).ToString();
						}

						return this.threshold;
					}

					[SpecialName]
					protected void SetValue(object value)
					{
						this.CheckSheet();
						bool changed = false;

						if (value is string)
						{
							string text = (string)value;
							FormulaCore.Formula2 previous = this.formula.GetFormula();

							this.SetFormulaText(text, false, null);

							if (!object.ReferenceEquals(previous, this.formula.GetFormula()))
							{
								changed = true;
							}
						}
						else
						{
							double number;

							if (value is int)
							{
								number = (int)value;
							}
							else if (value is double)
							{
								number = (double)value;
							}
							else
							{
								if (!(value is float))
								{
									throw new InvalidOperationException("Invalid value type.");
								}

								number = (float)value;
							}

							if (this.threshold != number || this.HasFormula())
							{
								this.threshold = number;
								this.SetFormula(null);
								changed = true;
							}
						}

						if (changed)
						{
							this.NotifyChanged();
						}
					}

					/// <summary>
					/// True for value types numbered 1, 2, 6 or 7, which WriteCfvo and WriteX14Cfvo
					/// write without a value.
					/// </summary>
					[SpecialName]
					protected bool TypeHasNoValue()
					{
						SpreadsheetGear.ConditionValueTypes type = this.valueType;

						if ((uint)(type - 1) <= 1u || (uint)(type - 6) <= 1u)
						{
							return true;
						}

						return false;
					}

					[SpecialName]
					private bool HasFormula()
					{
						return this.formula.GetFormula() != null;
					}

					[SpecialName]
					private Worksheet GetSheet()
					{
						return this.GetRuleOwner().GetWorksheet();
					}

					private void CheckSheet()
					{
						this.GetSheet().cjl();
					}

					private void NotifyChanged()
					{
						this.GetRuleOwner().RaiseChange();
					}

					private EscapedNameBuffer FormatFormula(bool forFile)
					{
						return this.GetRuleOwner().FormatFormula(this.formula.GetFormula(), 0, 0, forFile);
					}

					/// <summary>
					/// The workbook set's isDirty is forced to true while parsing and put back in
					/// finally, even if parsing throws. When no culture is passed, the sheet's
					/// cjn() value is used. The parse result's use is released after SetFormula, in
					/// finally.
					/// </summary>
					private void SetFormulaText(string text, bool fromFile, WorkbookCulture context)
					{
						FormulaCore.Formula2 parsed = null;
						Worksheet sheet = this.GetSheet();
						꼖 workbookSet = sheet.GetWorkbookSet();
						bool wasDirty = workbookSet.isDirty;

						workbookSet.isDirty = true;

						try
						{
							if (context == null)
							{
								context = sheet.cjn();
							}

							parsed = sheet.borderResolver.ParseFormula(SpreadsheetGear.FormatConditionType.IconSets, SpreadsheetGear.FormatConditionOperator.None, text, 1, 0, 0, fromFile, false, context);
							this.SetFormula(parsed);
						}
						finally
						{
							if (parsed != null)
							{
								parsed.ReleaseUse(((CellTable)sheet).GetCalcEngine());
							}

							workbookSet.isDirty = wasDirty;
						}
					}

					/// <summary>
					/// Does nothing when the same formula object is already stored. Otherwise it
					/// marks the format's Owner() dirty before storing the new formula through the
					/// calc engine.
					/// </summary>
					private void SetFormula(FormulaCore.Formula2 value)
					{
						if (!object.ReferenceEquals(this.formula.GetFormula(), value))
						{
							this.GetRuleOwner().Owner().MarkDirty();
							this.formula.SetFormula(((CellTable)this.GetSheet()).GetCalcEngine(), value);
						}
					}

					private sealed class ConditionValueReader
					{

						public StyleElementReader reader;

						public ConditionValue owner;

						public ConditionValueReader()
						{
						}

						/// <summary>
						/// Reads the type, gte and val attributes. Any other attribute goes to
						/// ThrowCorrupt, so this reader accepts no unknown attributes.
						/// </summary>
						internal void OnAttribute()
						{
							string name = this.reader.CurrentLocalName();

							if (!(name == "type"))
							{
								if (!(name == "gte"))
								{
									if (!(name == "val"))
									{
										this.reader.ThrowCorrupt();
									}
									else
									{
										this.owner.ReadThreshold(this.reader, this.reader.ReadValue());
									}
								}
								else
								{
									this.owner.greaterEqual = ((XmlPartReader)this.reader).ReadBoolean();
								}
							}
							else
							{
								this.owner.ReadType(this.reader);
							}
						}
					}

					private sealed class ExtConditionValueReader
					{

						public StyleElementReader reader;

						public ConditionValue owner;

						public ExtConditionValueReader()
						{
						}

						internal void OnAttribute()
						{
							string name = this.reader.CurrentLocalName();

							if (!(name == "type"))
							{
								if (!(name == "gte"))
								{
									this.reader.ThrowCorrupt();
								}
								else
								{
									this.owner.greaterEqual = ((XmlPartReader)this.reader).ReadBoolean();
								}
							}
							else
							{
								this.owner.ReadType(this.reader);
							}
						}

						/// <summary>
						/// The only child element accepted is f, whose text is read as the
						/// threshold or the formula. Any other child goes to ThrowCorrupt.
						/// </summary>
						internal void OnElement()
						{
							string name = this.reader.LocalName();

							if (!(name == "f"))
							{
								this.reader.ThrowCorrupt();
							}
							else
							{
								this.owner.ReadThreshold(this.reader, this.reader.ReadElementText());
							}
						}
					}
				}

				internal partial class ColorSlot : IColorSlot, SpreadsheetGear.IFormatColor
				{
					/// <summary>
					/// owner is the rule this colour belongs to. A slot is built either with its
					/// own color or with a parentRule slot.
					/// </summary>
					private ConditionRule2 owner;

					private ColorSlot parentRule;

					private ColorSpec color;

					internal ColorSlot(ConditionRule2 owner, ColorSpec color)
					{
						this.owner = owner;
						this.color = color;
					}

					internal ColorSlot(ConditionRule2 owner, ColorSlot parentRule)
					{
						this.owner = owner;
						this.parentRule = parentRule;
					}

					SpreadsheetGear.Color SpreadsheetGear.IFormatColor.Color
					{
						get
						{
							this.CheckWorksheet();

							return this.GetColor();
						}
						set
						{
							this.CheckWorksheet();
							this.SetColor(ColorSpec.FromColor(value, false));
						}
					}

					/// <summary>
					/// The colour's file palette index, read from the sheet settings, is turned
					/// into a public colour index. Setting the index stores a colour built from it
					/// as a background colour index.
					/// </summary>
					int SpreadsheetGear.IFormatColor.ColorIndex
					{
						get
						{
							this.CheckWorksheet();

							return SpreadsheetGear.ColorIndexConverter.FromFileIndex(this.EffectiveColor().GetFilePaletteIndex(this.GetSettings(), false));
						}
						set
						{
							this.CheckWorksheet();
							this.SetColor(ColorSpec.FromBackgroundColorIndex(value));
						}
					}
				}
			}
		}
	}
}
