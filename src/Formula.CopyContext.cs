using System;
using System.Runtime.CompilerServices;

// The rest of the copy context 䶄 (Formula.ExternSheetEntry.cs), moved whole out of the V4 file sg__.6.6.cs (class 嬉 : 䳏 there):
// the rewriting of the other reference nodes, defined names and external sheet entries.
internal partial class FormulaCore
{
	internal partial class CopyContext
	{
		/// <summary>The sheet a copied reference names: the target sheet for the source sheet, else the same sheet.</summary>
		internal Worksheet MapSheet(Worksheet sheet)
		{
			return sheet == sourceSheet ? targetSheet : sheet;
		}

		internal override Formula2 AdjustExternalName(ExternalNameNode node)
		{
			// When source and destination sheets are the same object, a defined-name token needs
			// no rewriting.
			if (targetSheet == sourceSheet)
			{
				return node;
			}
			Workbook ckl = targetSheet.ckd;
			DefinedName name = node.GetDefinedName();
			ExternSheetEntry area = node.GetExternalSheet();
			ExternalName entry = node.GetExternalName();
			if (name != null)
			{
				name = MapName(name, true);
				Worksheet owner = name.GetSheet();
				int index = ((owner != null) ? owner.Index : -1);
				area = ckl.GetSheetReferences().GetEntryForSheets(name.千(), null, null, false, area.IsInvalid());
				GetTargetEngine().Position.Add((IReferenceCounted)area);
				// A name resolved in another workbook cannot be referenced directly, so it becomes
				// an external-name entry and the local name is cleared.
				if (name.千() != targetSheet.ckd)
				{
					TextCursor key = new TextCursor(ckl.GetWorkbookSetCulture(), name.GetNameText());
					// V4 compared with a second workbook accessor of the target sheet (ᭋ()) that V1's
					// Worksheet lacks; guess: the entry is bound to the live name when
					// the name is the source workbook's own (always so for a ExternalNameNode holding a defined name).
					entry = area.GetBook().EnsureNames().GetOrAdd(index, key, null, null, (name.千() == sourceSheet.ckd) ? name : null, default(ExternalName.NameFlags));
					GetTargetEngine().Position.Add((IReferenceCounted)entry);
					name = null;
				}
			}
			else
			{
				area = AdjustSheetEntry(area);
				AreaReferencePtg source = area.GetBook();
				if (source.GetOpenBook() != targetSheet.ckd)
				{
					if (area == node.GetExternalSheet())
					{
						return node;
					}
					entry = 쐲(source, entry);
				}
				else if (source.IsAddIn())
				{
					if (area == node.GetExternalSheet())
					{
						return node;
					}
					entry = 쐲(source, entry);
				}
				else
				{
					Worksheet sheet = area.GetFirstWorksheet();
					// The sheet index is checked against the entry count before lookup, so a stale
					// or out-of-range index leaves the sheet unresolved rather than throwing.
					if (sheet == null && entry.GetSheetIndex() >= 0 && entry.GetSheetIndex() < node.GetExternalSheet().GetBook().GetSheetCount())
					{
						sheet = node.GetExternalSheet().GetBook().GetSheet(entry.GetSheetIndex()).GetWorksheet();
						if (sheet == null)
						{
							sheet = ckl.FindSheetByName(node.GetExternalSheet().GetBook().GetSheet(entry.GetSheetIndex()).GetName());
						}
						else if (sheet.ckd != targetSheet.ckd)
						{
							sheet = null;
						}
						if (sheet != null)
						{
							area = ckl.GetSheetReferences().GetEntryForSheets(ckl, sheet, sheet, false, false);
							GetTargetEngine().Position.Add((IReferenceCounted)area);
						}
					}
					name = ckl.GetDefinedNamesInternal().Find(entry.GetNameBuffer(), sheet, false);
					// When no matching name exists in the destination, one is created so the
					// formula still has something to reference.
					if (name == null)
					{
						name = ckl.GetDefinedNamesInternal().Create(entry.GetNameBuffer(), sheet, true);
						GetTargetEngine().Position.Add((IReferenceCounted)name);
					}
					entry = null;
				}
			}
			// A new token is built only when something changed; otherwise the original instance is
			// returned so callers can test for change by reference equality.
			if (area != node.GetExternalSheet() || name != node.GetDefinedName() || entry != node.GetExternalName())
			{
				return Intern(new ExternalNameNode(node.GetCode(), area, entry, name));
			}
			return node;
		}

		/// <summary>
		/// A cell reference (SheetCellReference.Clone hands it here): its row and column move, or are
		/// transposed, as an area's corners are (氣); one moved off the sheet becomes #REF!.
		/// </summary>
		internal Formula2 CopyCellReference(SheetCellReference reference, Worksheet sheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
		{
			int num = row;
			int num2 = column;
			if (MoveCell(ref num, ref num2, rowRelative, columnRelative))
			{
				// Even unchanged coordinates need a new token when the sheet changes or 읎()
				// requests a copy.
				if (IsCrossWorkbook() || MapSheet(sheet) != sheet || num != row || num2 != column)
				{
					return Intern(GetTargetEngine().CreateReference(reference.GetCode(), MapSheet(sheet), num, rowRelative, num2, columnRelative, option));
				}
				return reference;
			}
			return Intern(new DeletedCellNode(Formula2.GetBaseHashCode((FormulaTokens.FormulaTokenCode)42, reference.GetCategory())));
		}

		/// <summary>
		/// A cell reference through a sheet entry (SheetCellReference.Clone hands it here): the entry
		/// is mapped (牛) as 泪 maps a 3-D area's, the cell moved or transposed as 瀆 does; one moved
		/// off the sheet becomes #REF! through the entry (䥋).
		/// </summary>
		internal Formula2 CopyExternalCellReference(ExternalReference reference, int row, bool rowRelative, int column, bool columnRelative, bool option)
		{
			ExternSheetEntry area = AdjustSheetEntry(reference.externalSheet);
			int num = row;
			int num2 = column;
			if (MoveCell(ref num, ref num2, rowRelative, columnRelative))
			{
				if (IsCrossWorkbook() || area != reference.externalSheet || num != row || num2 != column)
				{
					return Intern(GetTargetEngine().CreateReference(reference.GetCode(), area, num, rowRelative, num2, columnRelative, option));
				}
				return reference;
			}
			return Intern(new DeletedExternalCellReference(Formula2.GetBaseHashCode((FormulaTokens.FormulaTokenCode)60, reference.GetCategory()), area));
		}

		/// <summary>
		/// An array formula's node (忦.Clone hands it here), as V4's copy places its array block (涱):
		/// the range, cut to the copied cells, goes to the target sheet as the cells go (moved by the
		/// copy's offset, or transposed) and is cut to the target cells; the chain of copied cells
		/// stops at its last row (종). The formula is copied as a cell's from the range's first cell
		/// to the new range's first cell.
		/// </summary>
		internal Formula2 CopyArray(GridRect range, Formula2 formula)
		{
			GridRect source = range;
			source.Intersect(firstRange);
			int firstRow = source.MinRow, firstColumn = source.MinColumn, lastRow = source.MaxRow, lastColumn = source.MaxColumn;
			if (!thirdOption)
			{
				firstRow += djl - sourceRow;
				lastRow += djl - sourceRow;
				firstColumn += targetColumn - sourceColumn;
				lastColumn += targetColumn - sourceColumn;
			}
			else
			{
				TransposeCell(ref firstRow, true, ref firstColumn, true);
				TransposeCell(ref lastRow, true, ref lastColumn, true);
			}
			GridRect target = new GridRect(firstRow, firstColumn, lastRow, lastColumn);
			target.Intersect(secondRange);
			RowLimit = target.MaxRow - djl + 1;
			int row = sourceRow, column = sourceColumn, newRow = djl, newColumn = targetColumn;
			sourceRow = source.MinRow;
			sourceColumn = source.MinColumn;
			djl = firstRow;
			targetColumn = firstColumn;
			Formula2 mapped = formula.Clone(this);
			sourceRow = row;
			sourceColumn = column;
			djl = newRow;
			targetColumn = newColumn;
			return Intern(new RangeFormula(targetSheet, target, mapped));
		}

#if V4_REFERENCE_NODES // V4 reference node 湀 has no V1 type
		internal override Formula2 熔(湀 A_0)
		{
			sg_ꣅ range = A_0.즣();
			// The row and column deltas between destination and source origins move a reference
			// that lies outside the copied block.
			int rowOffset = djl - sourceRow;
			int columnOffset = targetColumn - sourceColumn;
			if (range.cow.쐲(sourceRow, sourceColumn))
			{
				range.엀(rowOffset, columnOffset);
				return new 湀(targetSheet, range.첿(), range.욇(), range.춆(), range.읎(), A_0.엀(), A_0.욇(), A_0.정(), A_0.읎(), A_0.dqi, A_0.dqj);
			}
			return targetSheet.ckr(range.첿() + rowOffset, range.욇() + columnOffset);
		}
#endif

		/// <summary>
		/// Whether a name's formula refers to the sheet (V1 Formula2.쐲(Worksheet), declared nowhere):
		/// a range on it, as DefinedName's sheet copy decides (guess).
		/// </summary>
		private static bool RefersToSheet(Formula2 formula, Worksheet sheet)
		{
			GridRect area = default(GridRect);
			return formula.TryGetRange(sheet, ref area);
		}

		internal DefinedName MapName(DefinedName name, bool workbookLevel)
		{
			Workbook ckl = sourceSheet.ckd;
			Workbook ckl2 = targetSheet.ckd;
			// A name already mapped during this operation is reused, so each source name is copied
			// at most once.
			DefinedName result = name.GetShared();
			if (result != null)
			{
				return result;
			}
			// V4 핌(): guess: the function-name flag; a function name is matched at
			// workbook level only, never recreated per sheet.
			bool 핌 = name.IsFunctionName();
			bool resolved = false;
			if (!핌)
			{
				Worksheet owner = name.GetSheet();
				if (owner != null)
				{
					resolved = true;
					// A sheet-scoped name owned by the source sheet is recreated on the
					// destination sheet.
					if (firstOption && owner == sourceSheet)
					{
						result = CreateTargetName(name, targetSheet);
					}
					else
					{
						result = name;
						if (sourceSheet != targetSheet)
						{
							Worksheet target = targetSheet;
							bool skip = false;
							if (workbookLevel)
							{
								// Within one workbook a workbook-level request keeps the
								// sheet-scoped name as is.
								if (ckl == ckl2)
								{
									skip = true;
								}
								else
								{
									// Across workbooks the owner sheet is matched by name; if no
									// such sheet exists the name is left unchanged.
									target = ckl2.FindSheetByName(owner.getDefaultStyle());
									if (target == null)
									{
										skip = true;
									}
								}
							}
							if (!skip)
							{
								result = ckl2.GetDefinedNamesInternal().Find(name.GetNameText(), target, false);
								if (result == null)
								{
									result = CreateTargetName(name, target);
								}
							}
						}
					}
				}
			}
			if (!resolved)
			{
				if (!firstOption && ckl2 == ckl)
				{
					result = name;
				}
				else
				{
					if (!핌)
					{
						result = ckl2.GetDefinedNamesInternal().Find(name.GetNameText(), targetSheet, false);
						if (result == null && firstOption && name.ᝨ() != null && (ckl2 != ckl || RefersToSheet(name.ᝨ(), sourceSheet)))
						{
							result = CreateTargetName(name, targetSheet);
						}
					}
					if (result == null)
					{
						result = ckl2.GetDefinedNamesInternal().Find(name.GetNameText(), null, false);
						if (result == null)
						{
							result = CreateTargetName(name, null);
						}
					}
				}
			}
			((SharedItem<DefinedName, DefinedName.CellReferenceState>)name).SetShared(result);
			if (result != name)
			{
				Formula2 formula = 쐲(name.ᝨ());
				// The rewritten formula is attached only to a new name with no formula yet;
				// otherwise the rewritten copy is released.
				if (result.ᝨ() != formula && result.ᝨ() == null)
				{
					result.SetFormula(formula, true);
					formula = null;
				}
				if (formula != null)
				{
					formula.AddUse();
					formula.ReleaseUse(GetTargetEngine());
				}
			}
			return result;
		}

		internal DefinedName CreateTargetName(DefinedName name, Worksheet sheet)
		{
			DefinedName created = targetSheet.ckd.GetDefinedNamesInternal().TakeSpare();
			created.Initialize(name.GetNameText(), sheet, null, name.IsShown, false, null, 0);
			GetTargetEngine().Position.Add((IReferenceCounted)created);
			return created;
		}

		internal Formula2 쐲(Formula2 formula)
		{
			if (formula != null)
			{
				// dji is set only while the nested formula is rewritten and is then restored, so
				// recursive calls do not leave it set.
				bool previous = this.dji;
				this.dji = true;
				formula = formula.Clone(this);
				this.dji = previous;
			}
			return formula;
		}

		[SpecialName]
		internal void SetExtraOption(bool value)
		{
			extraOption = value;
		}

		internal ExternalName 쐲(AreaReferencePtg book, ExternalName name)
		{
			// extraOption makes 牛 use the alternate area factory while the external entry's formula is
			// rewritten, and is cleared afterward.
			extraOption = true;
			TextCursor key = new TextCursor(GetTargetEngine().Host.GetLocale(), name.GetNameBuffer());
			Formula2 formula = name.GetFormula();
			if (formula != null)
			{
				formula = formula.Clone(this);
			}
			name = book.EnsureNames().GetOrAdd(name.GetSheetIndex(), key, null, formula, (GetSourceEngine() != GetTargetEngine()) ? null : name.GetTarget(), name.GetNameFlags());
			GetTargetEngine().Position.Add((IReferenceCounted)name);
			extraOption = false;
			return name;
		}

		internal override ExternSheetEntry AdjustSheetEntry(ExternSheetEntry entry)
		{
			Workbook ckl = targetSheet.ckd;
			// V4 took a second sheet-reference table (ᦽ()) while an external name's formula is
			// copied (extraOption); V1's workbook holds one table, so both use it (guess).
			ExternSheetEntry.QuoteEntry uj = ckl.GetSheetReferences();
			꼖 cby = ckl.workbookSet;
			AreaReferencePtg source = entry.GetBook();
			AreaReferencePtg.AreaEndPtg first = entry.GetFirstSheet();
			AreaReferencePtg.AreaEndPtg last = entry.GetLastSheet();
			bool unrestricted = entry.IsInvalid();
			Worksheet firstSheet = null;
			Worksheet lastSheet = null;
			ExternSheetEntry result = entry;
			bool done = false;
			if (firstOption || dji)
			{
				if (first != null)
				{
					firstSheet = first.GetWorksheet();
					lastSheet = last.GetWorksheet();
					// A reference whose first and last sheet are both the source sheet is
					// redirected to the destination sheet.
					if (firstSheet == sourceSheet && lastSheet == sourceSheet)
					{
						result = uj.GetEntryForSheets(ckl, targetSheet, targetSheet, source.IsAddIn(), result.IsInvalid());
						done = true;
					}
				}
				else if (source.IsInternal() && source.GetOpenBook() == sourceSheet.ckd && !unrestricted)
				{
					result = uj.GetBookOnlyEntry(source.IsAddIn());
					done = true;
				}
			}
			if (!done)
			{
				if (source.IsAddIn())
				{
					result = uj.GetBookOnlyEntry(true);
				}
				else
				{
					if (sourceSheet.ckd == ckl)
					{
						return entry;
					}
					AreaReferencePtg mapped = null;
					if (first != null)
					{
						if (firstSheet != null && GetTargetEngine() == GetSourceEngine())
						{
							if (dji && !firstOption)
							{
								Worksheet mappedFirst = ckl.FindSheetByName(firstSheet.getDefaultStyle());
								if (mappedFirst != null)
								{
									// A single-sheet reference maps both ends to the same matched
									// sheet.
									if (firstSheet == lastSheet)
									{
										lastSheet = (firstSheet = mappedFirst);
									}
									else
									{
										Worksheet mappedLast = ckl.FindSheetByName(lastSheet.getDefaultStyle());
										if (mappedLast != null)
										{
											// Sheet order in the destination may differ, so the
											// ends are swapped to keep the first sheet at the
											// lower index.
											if (mappedFirst.Index <= mappedLast.Index)
											{
												firstSheet = mappedFirst;
												lastSheet = mappedLast;
											}
											else
											{
												firstSheet = mappedLast;
												lastSheet = mappedFirst;
											}
										}
									}
								}
							}
							result = uj.GetEntryForSheets(firstSheet.ckd, firstSheet, lastSheet, source.IsAddIn(), entry.IsInvalid());
							done = true;
						}
						else
						{
							mapped = ckl.GetExternalReferencesInternal().Share(source);
							TextCursor key = new TextCursor(cby.GetLocale(), first.GetName());
							first = mapped.FindSheet(key);
							if (first != null)
							{
								key = new TextCursor(cby.GetLocale(), last.GetName());
								last = mapped.FindSheet(key);
								if (last != null)
								{
									// External sheet entries are ordered the same way, lower one
									// first.
									if (first.GetIndex() <= last.GetIndex())
									{
										result = uj.GetEntry(mapped, first, last, false);
									}
									else
									{
										result = uj.GetEntry(mapped, last, first, false);
									}
									done = true;
								}
							}
							if (!done)
							{
								// If either end sheet cannot be found in the external book, the
								// reference falls back to an unrestricted book reference.
								unrestricted = true;
							}
						}
					}
					if (!done)
					{
						if (mapped == null && source.GetOpenBook() != null && source.GetOpenBook().workbookSet == cby)
						{
							result = uj.GetEntryForSheets(source.GetOpenBook(), null, null, source.IsAddIn(), unrestricted);
						}
						else
						{
							if (mapped == null)
							{
								mapped = ckl.GetExternalReferencesInternal().Share(source);
							}
							result = uj.GetEntry(mapped, null, null, unrestricted);
						}
					}
				}
			}
			GetTargetEngine().Position.Add((IReferenceCounted)result);
			return result;
		}

		private bool MoveCell(ref int row, ref int column, bool rowRelative, bool columnRelative)
		{
			int num = row;
			int num2 = column;
			if (rowRelative)
			{
				// Relative row offsets are stored modulo 2^20, so adding the origin and masking
				// with 0xFFFFF turns an offset into an absolute row that wraps instead of going
				// negative; for example offset 0xFFFFF (-1) at origin row 10 gives row 9.
				num = num + sourceRow & 0xFFFFF;
			}
			if (columnRelative)
			{
				// Columns use the same scheme modulo 2^14 (0x3FFF), so offset 0x3FFF from column 5
				// gives column 4.
				num2 = num2 + sourceColumn & 0x3FFF;
			}
			if (!thirdOption) // V4 쬱: the transpose flag (ctor rowRelative; else branch maps firstRange -> secondRange)
			{
				if (rowRelative)
				{
					num += djl - sourceRow;
				}
				if (columnRelative)
				{
					num2 += targetColumn - sourceColumn;
				}
			}
			else
			{
				TransposeCell(ref num, rowRelative, ref num2, columnRelative);
			}
			// Tracks the smallest room left below any referenced row; for example a reference that
			// lands on row 1048570 leaves 6 rows.
			if (1048576 - num < RowLimit)
			{
				RowLimit = 1048576 - num;
			}
			// The row is converted back to an offset relative to the destination origin and masked
			// again, so a relative reference keeps wrapped encoding while an absolute one keeps
			// the computed row.
			row = (rowRelative ? (num - djl & 0xFFFFF) : num);
			column = (columnRelative ? (num2 - targetColumn & 0x3FFF) : num2);
			// The result is true when the moved reference is still inside sheet bounds, or when 죜
			// forces acceptance; a false result makes the caller emit a reference error token.
			return secondOption | Validation.IsValidCell(num, num2); // V4 죜: ctor A_6, accept out-of-sheet results
		}

		private bool MoveArea(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn, ref bool firstRowRelative, ref bool firstColumnRelative, ref bool lastRowRelative, ref bool lastColumnRelative)
		{
			int num = firstRow;
			int num2 = lastRow;
			int num3 = firstColumn;
			int num4 = lastColumn;
			if (firstRowRelative)
			{
				num = num + sourceRow & 0xFFFFF;
			}
			if (lastRowRelative)
			{
				num2 = num2 + sourceRow & 0xFFFFF;
			}
			if (firstColumnRelative)
			{
				num3 = num3 + sourceColumn & 0x3FFF;
			}
			if (lastColumnRelative)
			{
				num4 = num4 + sourceColumn & 0x3FFF;
			}
			if (!thirdOption)
			{
				// A reference covering every row (0 through 1048575) stays a whole-column
				// reference and is not shifted, otherwise it would wrap into a partial range.
				if (num != 0 || num2 != 1048575)
				{
					if (firstRowRelative)
					{
						num += djl - sourceRow;
					}
					if (lastRowRelative)
					{
						num2 += djl - sourceRow;
					}
				}
				// Likewise a reference covering all 16384 columns stays a whole-row reference.
				if (num3 != 0 || num4 != 16383)
				{
					if (firstColumnRelative)
					{
						num3 += targetColumn - sourceColumn;
					}
					if (lastColumnRelative)
					{
						num4 += targetColumn - sourceColumn;
					}
				}
			}
			else
			{
				TransposeCell(ref num, firstRowRelative, ref num3, firstColumnRelative);
				TransposeCell(ref num2, lastRowRelative, ref num4, lastColumnRelative);
			}
			// Rotation or shifting can invert an area's corners, so they are put back in order and
			// the relative/absolute flags are swapped with them to stay paired with their
			// coordinate.
			if (num > num2)
			{
				Utilities.Swap(ref num, ref num2);
				Utilities.Swap(ref firstRowRelative, ref lastRowRelative);
			}
			if (1048576 - num2 < RowLimit)
			{
				RowLimit = 1048576 - num2;
			}
			if (num3 > num4)
			{
				Utilities.Swap(ref num3, ref num4);
				Utilities.Swap(ref firstColumnRelative, ref lastColumnRelative);
			}
			firstRow = (firstRowRelative ? (num - djl & 0xFFFFF) : num);
			lastRow = (lastRowRelative ? (num2 - djl & 0xFFFFF) : num2);
			firstColumn = (firstColumnRelative ? (num3 - targetColumn & 0x3FFF) : num3);
			lastColumn = (lastColumnRelative ? (num4 - targetColumn & 0x3FFF) : num4);
			return secondOption | Validation.IsValidCells(num, num3, num2, num4);
		}

		private void TransposeCell(ref int row, bool rowRelative, ref int column, bool columnRelative)
		{
			int num;
			// A cell inside the rotated source block is transposed: its row offset inside the
			// block becomes the column offset at the target, and the reverse.
			if (firstRange.Contains(row, column))
			{
				num = secondRange.MinRow + (column - firstRange.MinColumn);
				column = secondRange.MinColumn + (row - firstRange.MinRow);
				row = num;
				return;
			}
			// Outside the block only the relative parts are transposed; absolute row or column
			// stay where they are.
			num = row;
			if (rowRelative)
			{
				num = secondRange.MinRow + (column - firstRange.MinColumn);
			}
			if (columnRelative)
			{
				column = secondRange.MinColumn + (row - firstRange.MinRow);
			}
			row = num;
		}
	}
	internal partial class ExternalNameNode
	{
		/// <summary>The external sheet entry the name is reached through.</summary>
		internal ExternSheetEntry GetExternalSheet()
		{
			return externalSheet;
		}

		/// <summary>The other workbook's name, or null.</summary>
		internal ExternalName GetExternalName()
		{
			return externalName;
		}

		/// <summary>This workbook's defined name of the other sheet, or null.</summary>
		internal DefinedName GetDefinedName()
		{
			return definedName;
		}
	}
}
