/*
 * Records selected parts of a range's sheet state, chosen by RestoreOptions flags, into a node the
 * worksheet keeps in its disposables list. The constructor walks the range's areas one at a time
 * and stores each into fields indexed by offsets from baseRow and baseIndex, the smallest row and
 * column over all areas. SaveBlocks and SaveCellBlocks copy spans of the sheet's run stores into
 * the node's own copies, sizing an empty copy like the sheet's on first use.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal partial class RangeNode : IDisposable
		{
			/// <summary>
			/// Cell values copied by CopyCells, placed at each area's offset from baseRow and
			/// baseIndex.
			/// </summary>
			private CellColumn[] cellSlots;

			/// <summary>
			/// Per-column format copies indexed by column - baseIndex; grown on demand when a
			/// non-default column is found.
			/// </summary>
			private CellBlock[] cellBlocks;

			/// <summary>
			/// Smallest MinColumn over all areas; subtracted from columns to give slots in
			/// cellBlocks and cellSlots.
			/// </summary>
			private int baseIndex;

			private BlockSet leftFormatBlock;

			private BlockSet rightFormatBlock;

			private CellBlock columnState;

			private RestoreOptions options;

			private CellStore cellStoreCopy;

			private List<ConditionalFormat> conditionalFormats;

			private List<Hyperlink> rules;

			private List<DataValidationRule> validations;

			private List<HyperlinkRef> hyperlinks;

			private List<ShapeFactory.ShapeImpl.ShapeGroupMover> shapes;

			private AutoFilterImpl autoFilter;

			private List<RuleComparer.ConditionalFormat.ConditionRule> conditionRules;

			private List<CommentCollection.ChartEntry> commentEntries;

			private CellRange range;

			/// <summary>
			/// Smallest MinRow over all areas; subtracted from rows to give offsets into the saved
			/// blocks.
			/// </summary>
			private int baseRow;

			private BlockSet rowFlagBlock;

			private BlockSet rowHeightBlock;

			private CellBlock rowState;

			/// <summary>
			/// One entry per worksheet listener, holding the listener and the style and borders its
			/// GetSplit reported at construction.
			/// </summary>
			private FormatRecord[] listenerStates;

			private bool registered;

			internal RangeNode(IRange range, RestoreOptions options)
			{
				this.range = 関.뽔(range);
				this.CheckRange();
				if ((options & RestoreOptions.Formulas) != 0)
				{
					// Collapsing happens before area, areas and the base offsets are read, so with
					// Formulas every later step works on the collapsed range.
					this.range = this.range.CollapseAreas();
				}
				this.options = options;
				Worksheet worksheet = this.range.worksheet;
				GridRect area = this.range.area;
				GridRect[] areas = this.range.GetAreas();
				this.baseRow = area.MinRow;
				baseIndex = area.MinColumn;
				this.listenerStates = new FormatRecord[worksheet.listeners.GetCount()];
				int areaIndex;
				for (int i = 0; i < worksheet.listeners.GetCount(); i++)
				{
					ActiveCellState listener = worksheet.listeners.GetItem(i);
					this.listenerStates[i].activeCell = listener;
					listener.GetSplit(out this.listenerStates[i].style, out this.listenerStates[i].borders);
				}
				// The loop starts at 1 because area already seeded baseRow and baseIndex. Example:
				// area at row 4, column 1 and areas[1] at row 9, column 0 give baseRow 4 and
				// baseIndex 0.
				if (areas != null)
				{
					for (int i = 1; i < areas.Length; i++)
					{
						if (areas[i].MinRow < this.baseRow)
						{
							this.baseRow = areas[i].MinRow;
						}
						if (areas[i].MinColumn < baseIndex)
						{
							baseIndex = areas[i].MinColumn;
						}
					}
				}
				if ((options & RestoreOptions.AutoFilter) != 0 && worksheet.autoFilter != null)
				{
					this.autoFilter = new AutoFilterImpl(worksheet, worksheet.autoFilter);
					// The autofilter's rows are saved once, outside the area loop, using the
					// filter's own first and last rows.
					this.SaveBlocks(ref worksheet.rowFlags, ref this.rowFlagBlock, this.autoFilter.GetFirstRow(), this.autoFilter.GetLastRow(), 1048575);
				}
				if ((options & RestoreOptions.ConditionalFormats) != 0)
				{
					worksheet.borderResolver.CollectRules(this.range, ref this.conditionRules);
				}
				if ((options & RestoreOptions.Comments) != 0)
				{
					worksheet.comments.CollectIntersecting(this.range, ref this.commentEntries);
				}
				areaIndex = 0;
				// Runs once when areas is null and once per area otherwise: first area, then
				// areas[1], areas[2] and so on.
				while (true)
				{
					int firstRow = area.MinRow - this.baseRow;
					int lastRow = area.MaxRow - this.baseRow;
					if ((options & RestoreOptions.Formats) != 0)
					{
						int blockCount = this.cellBlocks == null ? 0 : this.cellBlocks.Length;
						// Walking from the highest column down lets the first non-default column
						// size cellBlocks for this area in one step; columns past the sheet's
						// cellBlocks array are skipped.
						for (int column = Math.Min(area.MaxColumn, worksheet.cellBlocks.Length - 1); column >= area.MinColumn; column--)
						{
							if (!worksheet.cellBlocks[column].IsAllDefault(area.MinRow, area.MaxRow))
							{
								int slot = column - baseIndex;
								if (slot >= blockCount)
								{
									CellBlock[] grown = new CellBlock[slot + 1];
									if (blockCount != 0)
									{
										ArrayUtil.Copy(this.cellBlocks, grown, blockCount);
									}
									while (blockCount < grown.Length)
									{
										// New slots start with a null default format over rows up
										// to 1048575, so columns between saved ones hold no
										// formats.
										grown[blockCount++].InitializeStore(worksheet.ckd.GetCellFormats(), (CellFormat)null, 1048575);
									}
									this.cellBlocks = grown;
								}
								this.cellBlocks[slot].CopyRepeated(ref worksheet.cellBlocks[column], area.MinRow, area.MaxRow, firstRow, lastRow);
							}
						}
						// Row formats are saved only for a row range or an area that spans every
						// column, column styles only for a column range or an area spanning every
						// row.
						this.SaveCellBlocks(this.range.IsRowRange(), area.SpansAllColumns, ref worksheet.cellFormats, ref this.rowState, area.MinRow, area.MaxRow, 1048575);
						this.SaveCellBlocks(this.range.IsColumnRange(), area.SpansAllRows, ref worksheet.columnStyles, ref columnState, area.MinColumn, area.MaxColumn, 16383);
					}
					if ((options & RestoreOptions.Hyperlinks) != 0 && worksheet.chartDrawing != null)
					{
						worksheet.chartDrawing.CollectGroupMovers(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, ref this.shapes);
					}
					if ((options & RestoreOptions.Values) != 0)
					{
						worksheet.CopyCells(area.MinRow, area.MinColumn, ref cellSlots, area.MinRow - this.baseRow, area.MinColumn - baseIndex, area.RowCount, area.ColumnCount);
					}
					if ((options & RestoreOptions.Rows) != 0)
					{
						this.SaveBlocks(ref worksheet.rowFlags, ref this.rowFlagBlock, area.MinRow, area.MaxRow, 1048575);
						this.SaveBlocks(ref worksheet.columnHeights, ref this.rowHeightBlock, area.MinRow, area.MaxRow, 1048575);
					}
					if ((options & RestoreOptions.Columns) != 0)
					{
						this.SaveBlocks(ref worksheet.columnFlags, ref leftFormatBlock, area.MinColumn, area.MaxColumn, 16383);
						this.SaveBlocks(ref worksheet.columnWidths, ref rightFormatBlock, area.MinColumn, area.MaxColumn, 16383);
					}
					if ((options & RestoreOptions.Merges) != 0)
					{
						// areaIndex != 0 tells CollectIntersecting that earlier areas have already
						// added to cellStoreCopy.
						worksheet.cellStore.CollectIntersecting(ref this.cellStoreCopy, area, areaIndex != 0);
					}
					if ((options & RestoreOptions.Rules) != 0)
					{
						Hyperlink.ConditionalRules sheetRules = worksheet.cellRules;
						for (int r = 0; r < ((Hyperlink.RuleList<Hyperlink>)sheetRules).GetCount(); r++)
						{
							Hyperlink rule = sheetRules.GetItem(r);
							if (rule.Intersects(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn))
							{
								if (this.rules == null)
								{
									this.rules = new List<Hyperlink>();
								}
								// For later areas, a rule whose area was already taken from an
								// earlier area is skipped, so a rule crossing two areas is
								// recorded once.
								if (areaIndex != 0)
								{
									bool found = false;
									for (int k = 0; k < this.rules.Count; k++)
									{
										if (this.rules[k].IsSameArea(rule.GetArea()))
										{
											found = true;
											break;
										}
									}
									if (found)
									{
										continue;
									}
								}
								this.rules.Add(new Hyperlink(sheetRules, rule.GetArea(), rule));
							}
						}
					}
					areaIndex++;
					if (areas == null || areaIndex == areas.Length)
					{
						break;
					}
					area = areas[areaIndex];
				}
				if (worksheet.disposables == null)
				{
					worksheet.disposables = new LinkedList<RangeNode>();
				}
				// Registration comes last, after every selected part has been saved.
				worksheet.disposables.AddLast(this);
				this.registered = true;
			}

			internal void CheckRange()
			{
				this.range.CheckAccess();
			}

			/// <summary>
			/// Saves rows or columns first..last of the sheet's set; the counterpart of MergeBlocks,
			/// which writes them back. An empty saved set is first sized like the sheet's.
			/// </summary>
			private void SaveBlocks(ref BlockSet current, ref BlockSet saved, int first, int last, int maxIndex)
			{
				// Only the first call sizes the copy; later calls for other areas add their spans
				// to the same copy.
				if (saved.GetRunCount() == 0)
				{
					saved.Initialize(current.GetDefaultValue(), maxIndex, null);
				}
				saved.CopyFrom(ref current, first, last, first, last);
			}

			/// <summary>
			/// Saves the row or column formats first..last when the range or the area spans them;
			/// the counterpart of MergeCellBlocks.
			/// </summary>
			private void SaveCellBlocks(bool rangeFlag, bool areaFlag, ref CellBlock current, ref CellBlock saved, int first, int last, int maxIndex)
			{
				if (rangeFlag || areaFlag)
				{
					// As in SaveBlocks, only the first call sizes the copy, taking its default
					// format from the sheet's store.
					if (saved.GetCount() == 0)
					{
						saved.InitializeStore(this.range.worksheet.ckd.GetCellFormats(), current.GetDefaultFormat(), maxIndex);
					}
					saved.CopyRepeated(ref current, first, last, first, last);
				}
			}
		}
	}
}
