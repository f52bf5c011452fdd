/*
 * Saves parts of a worksheet area before an edit so that undo can put them back, and lists, adds,
 * changes and deletes the conditional formats over a range. RangeNode holds the saved state. Its
 * Save methods collect conditional-format formulas, validations, cell values, rules and entries,
 * and several of them take a formula use or a string reference. Restore clears the chosen parts of
 * every area, copies the saved blocks back, re-adds the saved objects and then calls Dispose,
 * which gives back whatever is still held. FormatConditionCollection caches the formats found for
 * its range until the sheet's version value changes. FormatCondition edits one format through
 * FormatEditor and reports each change through the range's OnChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal partial class CellRange : SpreadsheetGear.IRange, IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
	{
		internal partial class RangeNode : IDisposable
		{
			/// <summary>
			/// Bit flags that choose what Restore clears and writes back. Values can be combined,
			/// so Formats | Values (3) restores both parts, and Restore tests each bit on its own.
			/// </summary>
			[Flags]
			internal enum RestoreOptions : int
			{
				None = 0,
				Formats = 1,
				Values = 2,
				Rules = 4,
				Merges = 8,
				Rows = 0x10,
				Columns = 0x20,
				Formulas = 0x40,
				Names = 0x80,
				Comments = 0x100,
				Hyperlinks = 0x200,
				ConditionalFormats = 0x400,
				AutoFilter = 0x800
			}

			/// <summary>
			/// Window state saved per listener. Restore hands style and borders back to activeCell
			/// only while that state still belongs to the sheet.
			/// </summary>
			private struct FormatRecord
			{
				internal Worksheet.ActiveCellState activeCell;

				internal Worksheet.ActiveCellState.FormatStyle style;

				internal Worksheet.ActiveCellState.FormatBorders borders;
			}

			/// <summary>
			/// Saved shared formula for a run of count rows in one column, starting at area.
			/// SaveConditionalFormat takes a use on the formula, and Release gives that use back.
			/// </summary>
			internal class ConditionalFormat
			{
				private CellAddress area;

				private int count;

				private CalcEngine registry;

				private Worksheet sheet;

				private FormulaCore.Formula2 formula;

				internal ConditionalFormat(Worksheet sheet, int row, int column, int count, FormulaCore.Formula2 formula)
				{
					this.sheet = sheet;
					// The calc engine is fetched once here, so Release can give back the formula
					// use without going through the sheet again.
					this.registry = ((CellTable)this.sheet).GetCalcEngine();
					area = new CellAddress(row, column);
					this.count = count;
					this.formula = formula;
				}

				internal void Release()
				{
					this.formula.ReleaseUse(this.registry);
				}

				/// <summary>
				/// Walks the saved rows and writes the formula back only where a cell holds a
				/// different one. Runs that already hold it are skipped whole.
				/// </summary>
				internal void Restore()
				{
					int offset = 0;
					while (offset < count) {
						CellColumn.Navigator navigator = ((CellTable)this.sheet).GetNavigator(area.GetRow() + offset, area.GetColumn());
						// Compares by reference: a cell counts as restored only if it holds this
						// exact formula object.
						if ((object)navigator.GetFormula() != this.formula) {
							ArrayGuard[] guards = navigator.GetCells();
							int position = navigator.GetDataIndex();
							// SetFormulas covers at most the rows still left (count - offset) and
							// returns how many it wrote. That value moves the loop forward.
							int length = guards[position].SetFormulas(this.sheet.ckb, guards, position, navigator.GetRow(), count - offset, this.formula);
							// The old chain link is unhooked before the new link is queued for
							// recalculation, so the engine does not see the replaced node.
							navigator.GetChain().Remove(navigator.GetNodeLink());

							for (int k = 0; k < length; k++) {
								guards[position + k].쑇();
							}

							this.registry.QueueNewFormulaLink(navigator.GetNodeLink());
							offset += length;
						} else {
							CellColumn.ChainLink[] links = navigator.GetNodes();
							int link = navigator.GetNodeLink();
							// Skips to the end of the current run. For example, if row 10 starts a
							// run that ends at row 12, offset grows by 12 - 10 + 1 = 3.
							offset += links[link].End - navigator.GetRow() + 1;
						}
					}
				}
			}

			/// <summary>
			/// Saved validation formula together with the owner that takes it back. The formula may
			/// be null, and both Release and SaveValidation check for that.
			/// </summary>
			internal class DataValidationRule
			{
				private 꼖 source;

				private FormulaCore.IFormulaOwner valueApplier;

				private FormulaCore.Formula2 formula;

				internal DataValidationRule(꼖 source, FormulaCore.IFormulaOwner valueApplier, FormulaCore.Formula2 formula)
				{
					this.source = source;
					this.valueApplier = valueApplier;
					this.formula = formula;
				}

				internal void Release()
				{
					if (this.formula != null) {
						this.formula.ReleaseUse(this.source.calcEngine);
					}
				}

				internal void Restore()
				{
					// Hands the saved formula back to its owner. The use taken in SaveValidation
					// is still held, and Dispose gives it back after Restore.
					this.valueApplier.ReplaceFormula(this.source.calcEngine, this.formula);
				}
			}

			/// <summary>
			/// Saved content of a single cell: a number, a formula, a string index or a
			/// logical/error code, chosen by kind. Any other kind saves nothing, and Restore then
			/// clears the cell.
			/// </summary>
			internal class HyperlinkRef
			{
				/// <summary>
				/// Holds the number itself, or the string index or code through the two int
				/// properties below. An int fits exactly in a double, so the cast back is lossless.
				/// </summary>
				private double numericValue;

				private Worksheet sheet;

				private FormulaCore.Formula2 valueTarget;

				private CellAddress area;

				private CellColumn.CellKind kind;

				internal HyperlinkRef(Worksheet sheet, int row, int column, ref CellColumn.Probe probe)
				{
					this.sheet = sheet;
					this.area = new CellAddress(row, column);
					CellColumn cells = ((CellTable)sheet).GetColumn(column);
					// The kind is stored before the switch. Release and Restore branch on it, so a
					// kind that is not handled leaves nothing to release.
					CellColumn.CellKind cellKind = (this.kind = probe.Kind);
					switch (cellKind) {
						default:
							return;
						case CellColumn.CellKind.Number:
							this.numericValue = probe.Number;
							return;
						case CellColumn.CellKind.Formula:
							this.valueTarget = probe.GetFormula(cells.ChainLinks());
							// The formula and the string index each take a reference here. Release
							// gives that reference back, so the saved value outlives the edit that
							// overwrites the cell.
							this.valueTarget.AddUse();
							return;
						case CellColumn.CellKind.Text:
							this.StringIndex = probe.Index;
							cells.StringTable().AddReference(probe.Index);
							return;
						case CellColumn.CellKind.LogicalOrError:
							this.CodeValue = probe.GetIndex();
							return;
					}
				}

				internal void Release()
				{
					// Only formulas and text hold something to give back. Numbers and codes need
					// nothing.
					switch (this.kind) {
						case CellColumn.CellKind.Formula:
							this.valueTarget.ReleaseUse(((CellTable)this.sheet).GetCalcEngine());
							break;
						case CellColumn.CellKind.Text:
							((CellTable)this.sheet).GetColumn(this.area.GetColumn()).StringTable().ReleaseReference(this.StringIndex);
							break;
					}

					// Setting the kind to Empty makes any later Release do nothing. Restore calls
					// Release, and Dispose calls it again on the same records.
					this.kind = CellColumn.CellKind.Empty;
				}

				internal void Restore()
				{
					int row = this.area.GetRow();
					int column = this.area.GetColumn();
					switch (this.kind) {
						case CellColumn.CellKind.Number:
							((CellTable)this.sheet).SetNumber(row, column, this.numericValue, false);
							break;
						case CellColumn.CellKind.Formula:
							this.sheet.SetFormulaCell(row, column, this.valueTarget);
							break;
						case CellColumn.CellKind.Text:
							// The index is read before Release. Release resets kind, but
							// numericValue still holds the index.
							int stringIndex = this.StringIndex;
							// 戅's text setter that adds no reference (V1 삾 by the naming rule: the first of
							// the three (int, int, int) members; declared there under its V0 name 빏).
							((CellTable)this.sheet).빏(row, column, stringIndex);
							// The new cell's reference is added here. The Release below then drops
							// the reference the constructor took, so the count stays balanced.
							this.sheet.ckc.AddReference(stringIndex, ((CellTable)this.sheet).GetColumn(column), row);
							break;
						case CellColumn.CellKind.LogicalOrError:
							((CellTable)this.sheet).SetCoded(row, column, this.CodeValue);
							break;
						default:
							((CellTable)this.sheet).ClearRows(row, column, 1, true);
							break;
					}

					// Gives back what this record held. The cell now owns its own reference, and
					// the change is raised after the cell is rewritten.
					this.Release();
					this.sheet.OnCellChanged(row, column, false);
				}

				private int StringIndex
				{
					get {
						return (int)this.numericValue;
					}
					set {
						this.numericValue = value;
					}
				}

				private int CodeValue
				{
					get {
						return (int)this.numericValue;
					}
					set {
						this.numericValue = value;
					}
				}
			}

			/// <summary>
			/// Releases everything still held and detaches the node. The range field acts as the
			/// disposed marker: once it is null, later calls do nothing and IsRegistered is false.
			/// </summary>
			public void Dispose()
			{
				if (this.range != null) {
					this.CheckRange();
					if (cellBlocks != null) {
						for (int i = 0; i < cellBlocks.Length; i++) {
							// Saved format blocks are cleared before the array is dropped.
							cellBlocks[i].Clear();
						}

						cellBlocks = null;
					}

					if (cellSlots != null) {
						for (int i2 = 0; i2 < cellSlots.Length; i2++) {
							CellColumn slot = cellSlots[i2];
							// Each saved value column gets SetNumber over its own row limit before
							// the array is dropped.
							slot.SetNumber(0, slot.GetRowLimit(), true);
						}

						cellSlots = null;
					}

					columnState.Clear();
					this.rowState.Clear();
					this.cellStoreCopy = null;
					this.rules = null;
					if (this.conditionalFormats != null) {
						for (int i3 = 0; i3 < this.conditionalFormats.Count; i3++) {
							// Gives back the formula uses taken in SaveConditionalFormat. This
							// runs after Restore as well, because Restore does not empty this
							// list.
							this.conditionalFormats[i3].Release();
						}

						this.conditionalFormats = null;
					}

					if (this.validations != null) {
						for (int i4 = 0; i4 < this.validations.Count; i4++) {
							this.validations[i4].Release();
						}

						this.validations = null;
					}

					if (this.hyperlinks != null) {
						for (int i5 = 0; i5 < this.hyperlinks.Count; i5++) {
							// After Restore these records already have kind Empty, so this only
							// releases records that were never restored.
							this.hyperlinks[i5].Release();
						}

						this.hyperlinks = null;
					}

					if (this.shapes != null) {
						for (int i6 = 0; i6 < this.shapes.Count; i6++) {
							// Shapes that Restore did not put back have their saved duplicates
							// discarded here.
							this.shapes[i6].DiscardDuplicate();
						}

						this.shapes = null;
					}

					if (this.autoFilter != null) {
						this.autoFilter.ResetColumns();
						this.autoFilter = null;
					}

					if (this.conditionRules != null) {
						for (int i7 = 0; i7 < this.conditionRules.Count; i7++) {
							// Saved rules and entries are still in these lists only if Restore
							// never ran, because Restore hands them to the sheet and nulls the
							// lists.
							this.conditionRules[i7].쎒();
						}

						this.conditionRules = null;
					}

					if (this.commentEntries != null) {
						for (int i8 = 0; i8 < this.commentEntries.Count; i8++) {
							this.commentEntries[i8].셳();
						}

						this.commentEntries = null;
					}

					// Removing the node from the sheet's list comes before range is nulled,
					// because range is the only path to the worksheet.
					this.range.worksheet.disposables.Remove(this);
					this.range = null;
				}
			}

			/// <summary>
			/// Undoes a delete over the saved range. The shift direction is turned into the
			/// matching insert direction.
			/// </summary>
			internal void UndoDelete(bool useShift, SpreadsheetGear.DeleteShiftDirection direction)
			{
				if (this.range.IsSimpleDelete()) {
					if (useShift) {
						// When the range can be inserted into, undoing a delete means inserting
						// again: a left shift is undone with a rightward insert, any other with a
						// downward one.
						this.GetRange().Insert(direction == SpreadsheetGear.DeleteShiftDirection.Left ? SpreadsheetGear.InsertShiftDirection.Right : SpreadsheetGear.InsertShiftDirection.Down);
					} else {
						this.GetRange().Insert();
					}
				} else {
					// Ranges that are not simple deletes have their rows put back from the saved
					// row flag blocks.
					this.range.InsertRowBlocks(ref this.rowFlagBlock, useShift, direction);
				}
			}

			/// <summary>
			/// Writes the saved state back into the sheet, then disposes the node. Every clear
			/// happens in the area loop before the saved objects are re-added after it, so the
			/// clears cannot remove what is put back.
			/// </summary>
			internal void Restore()
			{
				this.CheckRange();
				Worksheet sheet = this.range.worksheet;
				int areaIndex = 0;
				GridRect area;
				// Contents are cleared for every area before any area is restored. In the loop
				// below a clear of a later area would otherwise wipe values just copied into an
				// earlier one.
				if ((options & RestoreOptions.Values) != 0) {
					do {
						area = this.range.GetAreaRect(areaIndex);
						sheet.ClearRangeContents(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, false);
						areaIndex++;
					}
					while (areaIndex < this.range.GetAreaCount());
					areaIndex = 0;
				}

				// Chooses the change kind to report. Formats alone gives 삾. Values, or Formats |
				// Values, gives Values. Any other mix, such as Formats | Rows, gives Layout.
				RangeChangeKind change = ((options == RestoreOptions.Formats) ? RangeChangeKind.삾 : (((options == RestoreOptions.Values) || options == (RestoreOptions.Formats | RestoreOptions.Values)) ? RangeChangeKind.Values : RangeChangeKind.Layout));
				do {
					area = this.range.GetAreaRect(areaIndex);
					// Saved blocks are stored relative to baseRow, so sheet rows are shifted to
					// saved rows. For example, area rows 20..25 with baseRow 18 read saved rows
					// 2..7.
					int firstRow = area.MinRow - this.baseRow;
					int lastRow = area.MaxRow - this.baseRow;
					if ((options & RestoreOptions.Formats) != 0) {
						sheet.ClearCellsInternal(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, false, false, false, false, false);
						if (cellBlocks != null) {
							// Only columns that have a saved block are visited: saved block i is
							// sheet column i + baseIndex. The loop runs downward, so the first
							// column checked is the highest, and any growth of sheet.cellBlocks
							// happens at that column.
							for (int column = Math.Min(area.MaxColumn, cellBlocks.Length + baseIndex - 1); column >= area.MinColumn; column--) {
								if (!cellBlocks[column - baseIndex].IsAllDefault(firstRow, lastRow)) {
									if (column >= sheet.cellBlocks.Length) {
										sheet.EnsureCellBlocks(column);
									}

									sheet.cellBlocks[column].CopyRepeated(ref cellBlocks[column - baseIndex], firstRow, lastRow, area.MinRow, area.MaxRow);
								}
							}
						}

						// Whole-row and whole-column styles are copied back only when the range is
						// a row or column range, or the area spans the full sheet width or height.
						// 1048575 and 16383 are the last row and column indexes of a sheet.
						this.MergeCellBlocks(this.range.IsRowRange(), area.SpansAllColumns, ref this.rowState, ref sheet.cellFormats, area.MinRow, area.MaxRow, 1048575);
						this.MergeCellBlocks(this.range.IsColumnRange(), area.SpansAllRows, ref columnState, ref sheet.columnStyles, area.MinColumn, area.MaxColumn, 16383);
					}

					if ((options & RestoreOptions.Values) != 0 && cellSlots != null) {
						for (int j = 0; j < cellSlots.Length; j++) {
							CellColumn sourceRow = cellSlots[j];
							int column = j + baseIndex;
							int count = sourceRow.GetRowLimit();
							if (count != 0) {
								CellColumn target = ((CellTable)sheet).EnsureColumns(column)[column];
								// Saved value column j goes to sheet column j + baseIndex. Its
								// rows 0..count-1 land at baseRow onward.
								target.CopyRange(sourceRow, 0, this.baseRow, count, count, false, true, null, true, false, false);
								// After the copy, formula cells whose chain node still belongs to
								// the saved column are moved over to the target and queued for
								// recalculation.
								target.ForEachItem(this.baseRow, this.baseRow + count - 1, (ref CellColumn.Navigator navigator) => {
									ArrayGuard[] guards = navigator.GetCells();
									int position = navigator.GetDataIndex();
									int link = guards[position].CellIndex;
									if ((object)navigator.GetNodes()[link].Owner == (object)sourceRow) {
										// The saved cells were copied from row 0 to baseRow, so the
										// link moves down by baseRow (guess for the decompile's field).
										guards[position].MoveLink(target, this.baseRow);
										((CellTable)sheet).GetCalcEngine().QueueNewFormulaLink(navigator.GetNodeLink());
									}
								});
							}
						}

						// Nulling this inside the area loop means saved values are written once,
						// during the first area, and are not copied again for the other areas.
						cellSlots = null;
					}

					if ((options & RestoreOptions.Rows) != 0) {
						// Row flags, then row heights are copied back for the area's rows. The
						// rows are marked changed between the two copies.
						sheet.뽔(area.MinRow, 0, area.MaxRow, 16383, true, false, false);
						this.MergeBlocks(ref this.rowFlagBlock, ref sheet.rowFlags, area.MinRow, area.MaxRow, 1048575);
						sheet.dirtyState.MarkRowsChanged(true);
						this.MergeBlocks(ref this.rowHeightBlock, ref sheet.columnHeights, area.MinRow, area.MaxRow, 1048575);
					}

					if ((options & RestoreOptions.Columns) != 0) {
						sheet.뽔(0, area.MinColumn, 1048575, area.MaxColumn, false, true, false);
						// Same as for rows, using the column flag and width blocks over the area's
						// columns.
						this.MergeBlocks(ref leftFormatBlock, ref sheet.columnFlags, area.MinColumn, area.MaxColumn, 16383);
						sheet.dirtyState.MarkColumnsChanged(true);
						this.MergeBlocks(ref rightFormatBlock, ref sheet.columnWidths, area.MinColumn, area.MaxColumn, 16383);
					}

					if ((options & RestoreOptions.Merges) != 0) {
						// Merged cells, validation rules, conditional-format areas and comments in
						// each area are cleared here. The saved copies are re-added after the
						// loop.
						sheet.ClearMergedCells(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
					}

					if ((options & RestoreOptions.Rules) != 0) {
						sheet.cellRules.RemoveInArea(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
					}

					if ((options & RestoreOptions.Hyperlinks) != 0) {
						sheet.NotifyShapesOfRange(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
					}

					if ((options & RestoreOptions.ConditionalFormats) != 0) {
						sheet.borderResolver.RemoveArea(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
					}

					if ((options & RestoreOptions.Comments) != 0) {
						sheet.ClearCommentsRange(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
					}

					areaIndex++;
				}
				while (areaIndex < this.range.GetAreaCount());
				if (this.cellStoreCopy != null) {
					for (int i4 = 0; i4 < this.cellStoreCopy.GetCount(); i4++) {
						// Saved merges are re-created once for all areas, after every clear has
						// run.
						sheet.MergeCells(this.cellStoreCopy.GetAreaAt(i4));
					}

					this.cellStoreCopy = null;
				}

				if (this.rules != null) {
					for (int i5 = 0; i5 < this.rules.Count; i5++) {
						sheet.cellRules.Restore(this.rules[i5]);
					}

					this.rules = null;
				}

				if (this.conditionalFormats != null) {
					for (int i6 = 0; i6 < this.conditionalFormats.Count; i6++) {
						// These three lists stay set after restoring. Dispose at the end then
						// gives back the uses and references they still hold.
						this.conditionalFormats[i6].Restore();
					}
				}

				if (this.validations != null) {
					for (int i7 = 0; i7 < this.validations.Count; i7++) {
						this.validations[i7].Restore();
					}
				}

				if (this.hyperlinks != null) {
					for (int i8 = 0; i8 < this.hyperlinks.Count; i8++) {
						this.hyperlinks[i8].Restore();
					}
				}

				if (this.shapes != null) {
					for (int i9 = 0; i9 < this.shapes.Count; i9++) {
						// Saved shapes replace the current ones, and the list is nulled so Dispose
						// does not discard them.
						this.shapes[i9].ReplaceOriginal();
					}

					this.shapes = null;
				}

				// With the AutoFilter bit set, the saved filter replaces the current one. If none
				// was saved, any filter present now is removed.
				if ((options & RestoreOptions.AutoFilter) != 0) {
					if (this.autoFilter != null) {
						// The saved row flags are copied back over the filter's rows first, so its
						// hidden rows match the filter being put back.
						this.MergeBlocks(ref this.rowFlagBlock, ref sheet.rowFlags, this.autoFilter.GetFirstRow(), this.autoFilter.GetLastRow(), 1048575);
						if (sheet.autoFilter != null) {
							sheet.autoFilter.NotifyChanged();
							// The filter being replaced is notified and has its columns reset
							// before the saved one takes its place.
							sheet.autoFilter.ResetColumns();
						}

						sheet.autoFilter = this.autoFilter;
						this.autoFilter.ShowButtons();
						sheet.UpdateAutoFilterApplied();
						this.autoFilter.NotifyChanged();
						this.autoFilter = null;
					} else if (sheet.autoFilter != null) {
						sheet.RemoveAutoFilter(true);
					}
				}

				if (this.conditionRules != null) {
					// Saved rules go back to the sheet as a group. Nulling the list stops Dispose
					// from releasing them.
					sheet.borderResolver.AddRules(this.conditionRules);
					this.conditionRules = null;
				}

				if (this.commentEntries != null) {
					sheet.comments.뽔(this.commentEntries);
					this.commentEntries = null;
				}

				for (int k = 0; k < this.listenerStates.Length; k++) {
					Worksheet.ActiveCellState state = this.listenerStates[k].activeCell;
					// A window state is restored only while the sheet still reports it as one of
					// its own. States that are gone are skipped.
					if (sheet.IsWindowState(state)) {
						state.SetSplit(this.listenerStates[k].style, this.listenerStates[k].borders);
					}
				}

				// The change is reported before Dispose, while range is still set.
				this.range.OnChanged(change);
				this.Dispose();
			}

			internal bool IsRegistered()
			{
				// True only while the flag is set and the node has not been disposed.
				return this.registered && this.GetRange() != null;
			}

			internal void SetRegistered(bool value)
			{
				this.registered = value;
			}

			internal Worksheet.CellRange GetRange()
			{
				return this.range;
			}

			/// <summary>
			/// Keeps a rule aside for undo. If conditional formats are being restored, this range
			/// is first cut out of the rule's areas, and a rule left with no area gives back its
			/// formats and is not kept.
			/// </summary>
			internal void SaveConditionRule(Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule)
			{
				if ((options & RestoreOptions.ConditionalFormats) != 0) {
					rule.GetAreas().RemoveRange(this.range);
					if (!rule.HasRange()) {
						rule.ReleaseFormats();
						return;
					}
				}

				if (this.conditionRules == null) {
					this.conditionRules = new List<Worksheet.RuleComparer.ConditionalFormat.ConditionRule>();
				}

				this.conditionRules.Add(rule);
			}

			internal void SaveChartEntry(Worksheet.CommentCollection.ChartEntry entry)
			{
				// Same trimming as SaveConditionRule, driven by the Comments bit. An entry left
				// with no ranges is let go through 삾 and not kept.
				if ((options & RestoreOptions.Comments) != 0) {
					entry.GetRanges().RemoveRange(this.range);
					if (!entry.HasRanges()) {
						entry.삾();
						return;
					}
				}

				if (this.commentEntries == null) {
					this.commentEntries = new List<Worksheet.CommentCollection.ChartEntry>();
				}

				this.commentEntries.Add(entry);
			}

			internal void SaveConditionalFormat(Worksheet sheet, int row, int column, int count, FormulaCore.Formula2 formula)
			{
				if (this.conditionalFormats == null) {
					this.conditionalFormats = new List<ConditionalFormat>();
				}

				ConditionalFormat item = new ConditionalFormat(sheet, row, column, count, formula);
				this.conditionalFormats.Add(item);
				// The use taken here keeps the formula alive until ConditionalFormat.Release in
				// Dispose.
				formula.AddUse();
			}

			internal void SaveValidation(꼖 source, FormulaCore.IFormulaOwner valueApplier, FormulaCore.Formula2 formula)
			{
				if (this.validations == null) {
					this.validations = new List<DataValidationRule>();
				}

				DataValidationRule item = new DataValidationRule(source, valueApplier, formula);
				this.validations.Add(item);
				// A null formula is allowed and takes no use. DataValidationRule.Release checks
				// for null too.
				if (formula != null) {
					formula.AddUse();
				}
			}

			internal void SaveHyperlink(Worksheet sheet, int row, int column, ref CellColumn.Probe probe)
			{
				if (this.hyperlinks == null) {
					this.hyperlinks = new List<HyperlinkRef>();
				}

				// The record reads the cell through the probe and takes any reference it needs at
				// once.
				HyperlinkRef item = new HyperlinkRef(sheet, row, column, ref probe);
				this.hyperlinks.Add(item);
			}

			/// <summary>
			/// Copies saved entries first..last into the sheet's block set. An empty set is first
			/// set up over 0..maxIndex with the saved default value, so the copy has runs to write
			/// into.
			/// </summary>
			private void MergeBlocks(ref BlockSet saved, ref BlockSet current, int first, int last, int maxIndex)
			{
				if (current.GetRunCount() == 0) {
					current.Initialize(saved.GetDefaultValue(), maxIndex, null);
				}

				current.CopyFrom(ref saved, first, last, first, last);
			}

			private void MergeCellBlocks(bool rangeFlag, bool areaFlag, ref CellBlock saved, ref CellBlock current, int first, int last, int maxIndex)
			{
				// Nothing is copied unless the range is a whole-row or whole-column range, or the
				// area spans the full other dimension.
				if (rangeFlag || areaFlag) {
					if (current.GetCount() == 0) {
						current.InitializeStore(this.range.worksheet.ckd.GetCellFormats(), saved.GetDefaultFormat(), maxIndex);
					}

					current.CopyRepeated(ref saved, first, last, first, last);
				}
			}
		}

		/// <summary>
		/// Conditional formats over one range. The list is rebuilt from the sheet's resolver only
		/// when the sheet's version value changes, and each FormatCondition handed out points back
		/// here.
		/// </summary>
		internal class FormatConditionCollection : IFormatConditions
		{
			private FastList<Worksheet.RuleComparer.ConditionalFormat> formatConditions;

			/// <summary>
			/// The rule reported by Refresh as belonging to this range, if any. AddCondition
			/// appends to it rather than making a new rule.
			/// </summary>
			private Worksheet.RuleComparer.ConditionalFormat.ConditionRule currentCondition;

			/// <summary>
			/// Set by Refresh. EnsureConsistent throws when it is false.
			/// </summary>
			private bool isConsistent;

			/// <summary>
			/// Starts at zero, so the first Refresh rebuilds the list unless the sheet's value is
			/// also zero.
			/// </summary>
			private long lastVersion;

			private Worksheet.CellRange range;

			public IFormatCondition this[int index]
			{
				get {
					this.Refresh(1);
					this.CheckIndex(index);
					Worksheet.RuleComparer.ConditionalFormat format = formatConditions.GetItem(index);
					// Maps the collection index to the format's owning rule and to its position
					// inside that rule.
					Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = format.Owner();
					return new FormatCondition(this, rule, rule.IndexOf(format), index);
				}
			}

			private void CheckIndex(int index)
			{
				if (index < 0 || index >= formatConditions.GetCount()) {
					throw new IndexOutOfRangeException("Invalid conditional format index.");
				}
			}

			public int Count
			{
				get {
					this.Refresh(1);
					return formatConditions.GetCount();
				}
			}

			public IFormatCondition Add(SpreadsheetGear.FormatConditionType type)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type);
				// Every Add overload validates its own arguments, then passes a default color
				// scale type of 2. AddCondition uses that value only for ColorScale.
				return this.AddCondition(type, SpreadsheetGear.FormatConditionOperator.None, SpreadsheetGear.ContainsOperator.None, SpreadsheetGear.TimePeriods.None, null, null, null, 2);
			}

			public IFormatCondition Add(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.FormatConditionOperator op, string formula1, string formula2)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type, ref op, formula1, formula2);
				return this.AddCondition(type, op, SpreadsheetGear.ContainsOperator.None, SpreadsheetGear.TimePeriods.None, formula1, formula2, null, 2);
			}

			public IFormatCondition Add(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.ContainsOperator textOperator, string comparisonText)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type, textOperator, comparisonText);
				return this.AddCondition(type, SpreadsheetGear.FormatConditionOperator.None, textOperator, SpreadsheetGear.TimePeriods.None, null, null, comparisonText, 2);
			}

			public IFormatCondition Add(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.TimePeriods periodOperator)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type, periodOperator);
				return this.AddCondition(type, SpreadsheetGear.FormatConditionOperator.None, SpreadsheetGear.ContainsOperator.None, periodOperator, null, null, null, 2);
			}

			public IFormatCondition AddAboveAverage()
			{
				return this.Add(SpreadsheetGear.FormatConditionType.AboveAverageCondition);
			}

			public IFormatCondition AddColorScale(int colorScaleType)
			{
				SpreadsheetGear.FormatConditionType type = SpreadsheetGear.FormatConditionType.ColorScale;
				this.GetWorksheet().borderResolver.ValidateCondition(type);
				// Accepts only 2 or 3. For example, 1 becomes -1, which as uint is huge, and 4
				// becomes 2; both are greater than 1, so they throw.
				if ((uint)(colorScaleType - 2) > 1u) {
					throw new ArgumentException("Invalid color scale type.");
				}

				return this.AddCondition(type, SpreadsheetGear.FormatConditionOperator.None, SpreadsheetGear.ContainsOperator.None, SpreadsheetGear.TimePeriods.None, null, null, null, colorScaleType);
			}

			public IFormatCondition AddDatabar()
			{
				return this.Add(SpreadsheetGear.FormatConditionType.Databar);
			}

			public IFormatCondition AddIconSetCondition()
			{
				return this.Add(SpreadsheetGear.FormatConditionType.IconSets);
			}

			public IFormatCondition AddTop10()
			{
				return this.Add(SpreadsheetGear.FormatConditionType.Top10);
			}

			public IFormatCondition AddUniqueValues()
			{
				return this.Add(SpreadsheetGear.FormatConditionType.UniqueValues);
			}

			private IFormatCondition AddCondition(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.FormatConditionOperator op, SpreadsheetGear.ContainsOperator textOperator, SpreadsheetGear.TimePeriods periodOperator, string formula1, string formula2, string comparisonText, int colorScaleType)
			{
				// Refresh is called with 40 here, where the other callers use 1. The count below
				// is read from the list it fills.
				this.Refresh(40);
				Worksheet sheet = this.GetWorksheet();
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule;
				// A new format joins the rule that Refresh found for this range. Otherwise a new
				// rule is registered with the resolver and given this range.
				if (currentCondition != null) {
					rule = currentCondition;
				} else {
					rule = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule(sheet);
					sheet.borderResolver.Add(rule);
					rule.AddRange(this.range);
				}

				Worksheet.RuleComparer.ConditionalFormat format = rule.AddFormat(type, op, textOperator, periodOperator, formula1, formula2, comparisonText, this.GetRange());
				if (type == SpreadsheetGear.FormatConditionType.ColorScale) {
					format.ColorScaleSettings().ResetColorCount(colorScaleType);
				}

				// A new format gets a priority and has StopIfTrue set before the change is
				// reported.
				format.AssignPriority();
				format.SetStopIfTrue(true);
				this.range.OnChanged(RangeChangeKind.삾);
				// The rule position is the format just appended. The collection index is the list
				// count as last refreshed, which is the slot after the formats already found.
				return new FormatCondition(this, rule, rule.GetCount() - 1, formatConditions.GetCount());
			}

			public void Delete()
			{
				this.CheckAccess();
				// PrepareChange checks sheet protection against AllowFormatCells before this range
				// is removed from every rule.
				this.range.PrepareChange(false, false, true, true, SheetProtectionFlags.AllowFormatCells);
				this.range.worksheet.borderResolver.RemoveRange(this.range);
				this.range.OnChanged(RangeChangeKind.삾);
			}

			internal FormatConditionCollection(Worksheet.CellRange range)
			{
				this.range = range;
			}

			private void Refresh(int limit = 1)
			{
				this.CheckAccess();
				Worksheet sheet = this.GetWorksheet();
				// Rebuilds only when the sheet's version value differs from the one stored at the
				// last rebuild. Otherwise the cached list and currentCondition are reused.
				if (lastVersion != sheet.cachedHash()) {
					if (formatConditions == null) {
						formatConditions = new FastList<Worksheet.RuleComparer.ConditionalFormat>();
					}

					formatConditions.RemoveAll();
					// The resolver fills the list and also reports the current rule and the
					// consistency flag in the same pass.
					sheet.borderResolver.뽔(this.range, formatConditions, out currentCondition, out isConsistent, limit);
					lastVersion = sheet.cachedHash();
				}
			}

			internal void EnsureConsistent()
			{
				this.Refresh(1);
				if (!isConsistent) {
					throw new InvalidOperationException("Range does not contain consistent conditional formats.");
				}
			}

			internal void CheckAccess()
			{
				this.range.CheckAccess();
			}

			internal Worksheet.CellRange GetRange()
			{
				return this.range;
			}

			internal Worksheet GetWorksheet()
			{
				// Every access goes through the range, so a range that fails CheckAccess blocks
				// every member that calls CheckAccess first.
				return this.GetRange().Sheet;
			}
		}

		internal partial class FormatCondition : IFormatConditionRule, IFormatCondition, IStoredInterior, IInterior, IStoredFontColor, IFont
		{
			private bool isModifying;

			private readonly FormatConditionCollection collection;

			private Worksheet.RuleComparer.ConditionalFormat.ConditionRule condition;

			private readonly int index;

			private int conditionIndex;

			public IAboveAverage AboveAverage => this.GetFormat().AboveAverageSettings();

			public IRange AppliesTo => this.GetFormat().Range();

			/// <summary>
			/// Borders, Font and Interior return null for formats that do not support formatting.
			/// Font and Interior return this object itself, which implements both.
			/// </summary>
			public IBorders Borders {
				get {
					if (!this.GetFormat().SupportsFormat()) {
						return null;
					}
					return new ConditionalBorder(this, ConditionalBorder.BorderEdges.All);
				}
			}

			public IColorScale ColorScale => this.GetFormat().ColorScaleSettings();

			public IDatabar Databar => this.GetFormat().DataBarSettings();

			public TimePeriods DateOperator => this.GetFormat().TimePeriod();

			public IFont Font {
				get {
					if (!this.GetFormat().SupportsFormat()) {
						return null;
					}
					return this;
				}
			}

			/// <summary>
			/// Formula text is produced relative to the top-left cell of the collection's range.
			/// </summary>
			public string Formula1 => this.GetFormat().GetFormula1Text(this.GetCollectionRange().Row, this.GetCollectionRange().Column);

			public string Formula2 => this.GetFormat().GetFormula2Text(this.GetCollectionRange().Row, this.GetCollectionRange().Column);

			public IIconSetCondition IconSetCondition => this.GetFormat().IconSetSettings();

			public IInterior Interior {
				get {
					if (!this.GetFormat().SupportsFormat()) {
						return null;
					}
					return this;
				}
			}

			public string NumberFormat {
				get {
					Worksheet.RuleComparer.ConditionalFormat format = this.GetFormat();
					if (format.SupportsFormat()) {
						NumberFormat numberFormat = format.GetNumberFormat();
						if (numberFormat != null) {
							return numberFormat.ToFormatString(false);
						}
					}

					return null;
				}
				set {
					if (!this.GetFormat().SupportsFormat()) {
						throw new NotSupportedException();
					}

					// Checks run in order: unsupported format first, then null. An empty string is
					// replaced with the locale's general format before parsing.
					if (value == null) {
						throw new ArgumentNullException();
					}

					꼖 buffer = this.collection.GetWorksheet().ckb;
					buffer.formulaBuffer.SetTextIfNotNull(value);
					if (buffer.formulaBuffer.CharCount() == 0) {
						buffer.GetLocale().AppendGeneralFormat(ref buffer.formulaBuffer);
					}

					// AddFormat returns null when the text cannot be parsed, and that case throws.
					// An equal format already in place leaves the edit untouched before Commit.
					NumberFormat numberFormat = this.GetWorkbook().Ớ().AddFormat(buffer.formulaBuffer, false);
					if (numberFormat == null) {
						throw new ArgumentException("Invalid number format.");
					}

					FormatEditor edit = new FormatEditor(this);
					if ((object)edit.Original().GetNumberFormat() != numberFormat) {
						edit.Edit().SetNumberFormat(numberFormat);
					}

					edit.Commit();
				}
			}

			public FormatConditionOperator Operator => this.GetFormat().FormatOperator();

			public bool StopIfTrue {
				get {
					return this.GetFormat().StopIfTrue2();
				}
				set {
					Worksheet.RuleComparer.ConditionalFormat format = this.GetFormat();
					// Only a real change is written and notified. Setting the same value does
					// nothing.
					if (format.StopIfTrue2() != value) {
						format.SetStopIfTrue(value);
						this.NotifyChanged();
					}
				}
			}

			public string Text => this.GetFormat().TextFormulaString();

			public ContainsOperator TextOperator => this.GetFormat().TextContainsOperator();

			public ITop10 Top10 => this.GetFormat().Top10Settings();

			public FormatConditionType Type => this.GetFormat().ConditionType();

			public IUniqueValues UniqueValues => this.GetFormat().UniqueSettings();

			/// <summary>
			/// Each Modify overload validates its own arguments and then sends the unused parts as
			/// None or null to one shared path.
			/// </summary>
			public void Modify(SpreadsheetGear.FormatConditionType type)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type);
				this.ApplyModification(type, FormatConditionOperator.None, ContainsOperator.None, TimePeriods.None, null, null, null);
			}

			public void Modify(SpreadsheetGear.FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type, ref op, formula1, formula2);
				this.ApplyModification(type, op, ContainsOperator.None, TimePeriods.None, formula1, formula2, null);
			}

			public void Modify(SpreadsheetGear.FormatConditionType type, ContainsOperator textOperator, string comparisonText)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type, textOperator, comparisonText);
				this.ApplyModification(type, FormatConditionOperator.None, textOperator, TimePeriods.None, null, null, comparisonText);
			}

			public void Modify(SpreadsheetGear.FormatConditionType type, TimePeriods periodOperator)
			{
				this.GetWorksheet().borderResolver.ValidateCondition(type, periodOperator);
				this.ApplyModification(type, FormatConditionOperator.None, ContainsOperator.None, periodOperator, null, null, null);
			}

			private void ApplyModification(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.FormatConditionOperator op, SpreadsheetGear.ContainsOperator textOperator, SpreadsheetGear.TimePeriods periodOperator, string formula1, string formula2, string comparisonText)
			{
				this.CheckCollection();
				Worksheet sheet = this.GetWorksheet();
				FormulaCore.Formula2 first = null;
				FormulaCore.Formula2 second = null;
				try {
					FormatEditor edit = new FormatEditor(this);
					// Parsing yields formula objects that this method holds until the finally
					// block. The condition is rewritten only when the original does not already
					// match them.
					sheet.borderResolver.ParseFormulas(type, op, textOperator, periodOperator, formula1, formula2, comparisonText, this.GetTargetRange(), out first, out second);
					if (!edit.Original().Matches(type, op, textOperator, periodOperator, first, second)) {
						Worksheet.RuleComparer.ConditionalFormat format = edit.Edit();
						format.SetCondition(type, op, textOperator, periodOperator, first, second);
						// While a modification is in progress, the edited format's handler is
						// cleared, and the owning rule is marked dirty.
						if (this.IsModifying()) {
							format.ClearHandler();
						}

						format.Owner().MarkDirty();
					}

					edit.Commit(RangeChangeKind.삾);
				} finally {
					// The parsed formulas are released whether the edit was applied, skipped or
					// threw.
					first?.ReleaseUse(((CellTable)sheet).GetCalcEngine());
					second?.ReleaseUse(((CellTable)sheet).GetCalcEngine());
				}
			}

			public void ModifyAppliesToRange(SpreadsheetGear.IRange range)
			{
				Worksheet.RuleComparer.ConditionalFormat format = this.GetFormat();
				Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = format.Owner();
				Worksheet.CellRange newRange = range as Worksheet.CellRange;
				// Does nothing when the rule already covers the new range.
				if (!rule.ContainsRange(newRange)) {
					Worksheet.CellRange oldRange = rule.GetRange();
					Worksheet sheet = rule.GetWorksheet();
					AreaGrid grid;
					// A rule that holds only this format simply takes the new range. Otherwise the
					// format is cloned into a rule for the new range and removed from the old
					// rule.
					if (rule.GetCount() == 1) {
						rule.SetRange(newRange);
					} else {
						// The resolver is asked for a rule by the new range. When it gives null, a
						// new rule is registered and given that range.
						Worksheet.RuleComparer.ConditionalFormat.ConditionRule target = sheet.borderResolver.쀉(newRange);
						if (target == null) {
							target = new Worksheet.RuleComparer.ConditionalFormat.ConditionRule(sheet);
							sheet.borderResolver.Add(target);
							target.AddRange(newRange);
						}

						Worksheet.RuleComparer.ConditionalFormat copy = format.Clone(target, null, true);
						target.AppendFormat(copy);
						rule.RemoveAt(conditionIndex);
						// The old rule no longer holds this format, so the cached rule reference
						// is dropped.
						condition = null;
					}

					// Old and new ranges are joined on one grid over the full sheet size, so a
					// single change report covers both the area that lost the format and the area
					// that gained it.
					grid = new AreaGrid(16383, 1048575);
					grid.AddRange(oldRange);
					grid.AddRange(newRange);
					Worksheet.CellRange.Create(sheet, grid).OnChanged(RangeChangeKind.삾);
				}
			}
		}
	}

	internal partial class CommentCollection
	{
		// Release members of the validation entry that the range-edit undo above calls on its
		// copies (ChartEntry.Clone() clones). Written from those callers, after the conditional-format
		// rule's pair the same undo uses (ConditionRule.쎒() calls 식(), which gives back its
		// formats). Kept in this file (not the entry's own, Worksheet.DataValidation.cs / Worksheet.DataValidationCollection.cs) so
		// they build only together with their one caller.
		internal partial class ChartEntry
		{
			/// <summary>The undo record is dropped: the kept copy gives back its two formulas.</summary>
			internal void 셳()
			{
				// Dispose calls this for each saved entry that was never restored. It forwards to
				// the same release SaveChartEntry uses for an entry with no ranges left.
				this.삾();
			}

			/// <summary>
			/// The copy is let go (its area became empty after the edit): both held formulas are
			/// released, as Register() does for the entries of a sheet's list.
			/// </summary>
			internal void 삾()
			{
				// Both the discard path in Dispose and the empty-entry path in SaveChartEntry end
				// at this Register call.
				this.Register();
			}
		}
	}
}
