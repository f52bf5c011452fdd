internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal sealed partial class CellFormatAccess
		{
			private bool addIndent;

			private bool addIndentDefined;

			private BorderCollection borders;

			private CharactersFont font;

			private bool formulaHidden;

			private bool formulaHiddenDefined;

			private bool initialized;

			private bool hasArray;

			private bool hasArrayDefined;

			private bool hasFormula;

			private bool hasFormulaDefined;

			private SpreadsheetGear.HAlign horizontalAlignment;

			private bool horizontalAlignmentDefined;

			private byte indentLevel;

			private bool indentLevelDefined;

			private Interior2 interior;

			private bool locked;

			private bool lockedDefined;

			private long stamp;

			private object passToken;

			private NumberFormat numberFormat;

			private bool numberFormatDefined;

			private string numberFormatText;

			private int orientation;

			private bool orientationDefined;

			private char prefixCharacter;

			private bool prefixCharacterDefined;

			internal readonly CellRange dbn;

			private bool shrinkToFit;

			private bool shrinkToFitDefined;

			private CellStyleRecord style;

			private bool styleDefined;

			private SpreadsheetGear.VAlign verticalAlignment;

			private bool verticalAlignmentDefined;

			private bool wrapText;

			private bool wrapTextDefined;

			/// <summary>
			/// Holds only the owning range; every summary field below is filled lazily from the
			/// cells of that range.
			/// </summary>
			internal CellFormatAccess(CellRange range)
			{
				dbn = range;
			}

			/// <summary>
			/// Each summary getter first calls the refresh step, so a value read after the sheet
			/// changes is recomputed rather than stale.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool AddIndent()
			{
				EnsureCurrent();
				return addIndent;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsAddIndentDefined()
			{
				EnsureCurrent();
				return addIndentDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal BorderCollection Borders()
			{
				if (borders == null)
				{
					borders = new BorderCollection(dbn);
				}
				return borders;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.IFont Font()
			{
				if (font == null)
				{
					font = new CharactersFont(this);
				}
				return font;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool FormulaHidden()
			{
				EnsureCurrent();
				return formulaHidden;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsFormulaHiddenDefined()
			{
				EnsureCurrent();
				return formulaHiddenDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool HasArray()
			{
				EnsureCurrent();
				return hasArray;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsHasArrayDefined()
			{
				EnsureCurrent();
				return hasArrayDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsHasFormulaDefined()
			{
				EnsureCurrent();
				return hasFormulaDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.HAlign HorizontalAlignment()
			{
				EnsureCurrent();
				return horizontalAlignment;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsHorizontalAlignmentDefined()
			{
				EnsureCurrent();
				return horizontalAlignmentDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int IndentLevel()
			{
				EnsureCurrent();
				return indentLevel;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.IInterior Interior()
			{
				if (interior == null)
				{
					interior = new Interior2(dbn.worksheet.ckd, this);
				}
				return interior;
			}

			/// <summary>
			/// The summary is current only while the stored stamp equals the sheet's present stamp;
			/// any sheet change makes the two differ and forces a rebuild.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsCurrent()
			{
				return stamp == dbn.worksheet.cachedHash();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool Locked()
			{
				EnsureCurrent();
				return locked;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsLockedDefined()
			{
				EnsureCurrent();
				return lockedDefined;
			}

			/// <summary>
			/// The text form is built once from the shared value and cached; the merge step clears
			/// the cache whenever a new first value is taken.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal string NumberFormatText()
			{
				EnsureCurrent();
				if (numberFormatText == null)
				{
					꼖 buffer = dbn.worksheet.ckb;
					buffer.addressBuffer.Resize(0);
					numberFormat.AppendFormatString(ref buffer.addressBuffer, false);
					numberFormatText = buffer.addressBuffer.ToString();
				}
				return numberFormatText;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal NumberFormat GetNumberFormat()
			{
				EnsureCurrent();
				return numberFormat;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsNumberFormatDefined()
			{
				EnsureCurrent();
				return numberFormatDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int Orientation()
			{
				EnsureCurrent();
				return orientation;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsOrientationDefined()
			{
				EnsureCurrent();
				return orientationDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal char PrefixCharacter()
			{
				EnsureCurrent();
				return prefixCharacter;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsPrefixCharacterDefined()
			{
				EnsureCurrent();
				return prefixCharacterDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override CellRange GetRange()
			{
				return dbn;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool ShrinkToFit()
			{
				EnsureCurrent();
				return shrinkToFit;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsShrinkToFitDefined()
			{
				EnsureCurrent();
				return shrinkToFitDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal CellStyleRecord Style()
			{
				EnsureCurrent();
				return style;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsStyleDefined()
			{
				EnsureCurrent();
				return styleDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.VAlign VerticalAlignment()
			{
				EnsureCurrent();
				return verticalAlignment;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsVerticalAlignmentDefined()
			{
				EnsureCurrent();
				return verticalAlignmentDefined;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool WrapText()
			{
				EnsureCurrent();
				return wrapText;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsWrapTextDefined()
			{
				EnsureCurrent();
				return wrapTextDefined;
			}

			/// <summary>
			/// Rebuilds only when the stamp check fails, so repeated reads on an unchanged sheet
			/// cost nothing.
			/// </summary>
			internal override void EnsureCurrent()
			{
				if (!IsCurrent())
				{
					Load();
				}
			}

			/// <summary>
			/// Merges one cell into the summary. The first cell seeds every value and sets its
			/// paired flag true; each later cell can only clear a flag, never set it again, so a
			/// flag stays true only when all cells agree.
			/// </summary>
			private void Merge(CellFormat cell, CellColumn.CellKind kind)
			{
				// A cell already stamped with this pass's token has been merged, so a cell reached
				// twice (for example through overlapping areas) is counted once.
				if (cell.Tag() == passToken)
				{
					return;
				}
				cell.SetTag(passToken);
				Workbook workbook = dbn.worksheet.ckd;
				char prefix = '\0';
				// The quote prefix is recorded only for text cells that carry it, so any other
				// cell type compares as the null character.
				if (cell.HasPrefix() && kind == CellColumn.CellKind.Text)
				{
					prefix = '\'';
				}
				if (initialized)
				{
					if (addIndent != cell.JustifyLastLine())
					{
						addIndentDefined = false;
					}
					if (formulaHidden != cell.Hidden())
					{
						formulaHiddenDefined = false;
					}
					if (horizontalAlignment != cell.HorizontalAlignment())
					{
						horizontalAlignmentDefined = false;
					}
					if (indentLevel != cell.Indent())
					{
						indentLevelDefined = false;
					}
					if (locked != cell.Locked())
					{
						lockedDefined = false;
					}
					// The shared value is compared by reference, not by content, so two equal but
					// separate objects count as different.
					if (!object.ReferenceEquals(numberFormat, cell.NumberFormat()))
					{
						numberFormatDefined = false;
					}
					if (orientation != cell.TextRotation())
					{
						orientationDefined = false;
					}
					if (prefixCharacter != prefix)
					{
						prefixCharacterDefined = false;
					}
					if (shrinkToFit != cell.ShrinkToFit())
					{
						shrinkToFitDefined = false;
					}
					if (!object.ReferenceEquals(style, cell.ParentCellStyle()))
					{
						styleDefined = false;
					}
					if (verticalAlignment != cell.VerticalAlignment())
					{
						verticalAlignmentDefined = false;
					}
					if (wrapText != cell.WrapText())
					{
						wrapTextDefined = false;
					}
					// Font and interior summaries follow the same seed-then-narrow rule as the
					// flags above.
					font.Merge(cell.Font());
					interior.Merge(cell);
					return;
				}
				addIndent = cell.JustifyLastLine();
				addIndentDefined = true;
				formulaHidden = cell.Hidden();
				formulaHiddenDefined = true;
				horizontalAlignment = cell.HorizontalAlignment();
				horizontalAlignmentDefined = true;
				indentLevel = (byte)cell.Indent();
				indentLevelDefined = true;
				locked = cell.Locked();
				lockedDefined = true;
				numberFormat = cell.NumberFormat();
				numberFormatText = null;
				numberFormatDefined = true;
				orientation = cell.TextRotation();
				orientationDefined = true;
				prefixCharacter = prefix;
				prefixCharacterDefined = true;
				shrinkToFit = cell.ShrinkToFit();
				shrinkToFitDefined = true;
				style = cell.ParentCellStyle();
				styleDefined = true;
				verticalAlignment = cell.VerticalAlignment();
				verticalAlignmentDefined = true;
				wrapText = cell.WrapText();
				wrapTextDefined = true;
				if (font == null)
				{
					font = new CharactersFont(this);
				}
				font.Load(cell.Font());
				if (interior == null)
				{
					interior = new Interior2(workbook, this);
				}
				interior.Initialize(cell);
				initialized = true;
			}

			/// <summary>
			/// Walks every cell of every area and merges it. A fresh token object marks this pass
			/// so the merge step can skip repeats.
			/// </summary>
			private void Load()
			{
				Worksheet sheet = dbn.worksheet;
				sheet.cjl();
				passToken = new object();
				sheet.ckd.GetCellFormats();
				// Cleared so the first cell met seeds the summary instead of narrowing it.
				initialized = false;
				// Both formula agreement flags start true and can only be cleared by the cells
				// that follow.
				hasArrayDefined = hasFormulaDefined = true;
				int areaCount = dbn.GetAreaCount();
				GridRect area;
				CellColumn[] columns = sheet.ckf;
				CellColumn column = null;
				// The last column is the larger of the two column tables, so columns past the
				// stored ones are still reached while blank cells are possible.
				int lastColumn = System.Math.Max(columns.Length, sheet.cellBlocks.Length) - 1;
				bool hasBlank = false;
				CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
				for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
				{
					// Area 0 is the range's primary area; the others come from the area list.
					area = ((areaIndex != 0) ? dbn.GetAreas()[areaIndex] : dbn.area);
					int col = area.MinColumn;
					int lastRow;
					while (true)
					{
						lastRow = -1;
						if (col < columns.Length)
						{
							column = columns[col];
							// Rows past the column's stored cells are blank, so the stored-row
							// limit is clamped to the area's bottom row.
							lastRow = column.GetRowLimit() - 1;
							if (lastRow > area.MaxRow)
							{
								lastRow = area.MaxRow;
							}
						}
						int row = area.MinRow;
						while (row <= area.MaxRow)
						{
							CellFormat cell = sheet.GetFormat(row, col);
							EscapedNameBuffer.NameEntry[] runs = null;
							CellColumn.CellKind cellType = CellColumn.CellKind.Empty;
							bool wasInitialized;
							if (row <= lastRow)
							{
								FormulaCore.Formula2 formula;
								SharedStringTable table;
								int index;
								switch (cellType = cursor.SetRow(column, row).Locate(ref cursor))
								{
								case CellColumn.CellKind.Formula:
									formula = column.Cells.Items[cursor.Column].GetFormula(sheet.ckb);
									if (initialized)
									{
										// The formula flag must match the first formula cell seen;
										// a cell disagreeing with it clears the shared-state flag.
										if (FormulaCore.Formula2.IsArrayOrDataTable(formula.GetArrayFormulaFlags()) != hasArray)
										{
											hasArrayDefined = false;
										}
										if (!hasFormula)
										{
											hasFormulaDefined = false;
										}
									}
									else
									{
										hasArray = FormulaCore.Formula2.IsArrayOrDataTable(formula.GetArrayFormulaFlags());
										hasFormula = true;
									}
									break;
								case CellColumn.CellKind.Text:
									table = sheet.ckc;
									index = column.IntValues.Items[cursor.Column];
									runs = table[index].Records[SharedStringTable.GetLocalIndex(index)].GetEntries(table, index);
									break;
								case CellColumn.CellKind.Empty:
									hasBlank = true;
									break;
								}
							}
							else
							{
								hasBlank = true;
							}
							// Any non-formula cell breaks formula uniformity: it clears the flags
							// if a formula was seen first, or seeds both as false.
							if (cellType != CellColumn.CellKind.Formula)
							{
								if (initialized)
								{
									if (hasArray)
									{
										hasArrayDefined = false;
									}
									if (hasFormula)
									{
										hasFormulaDefined = false;
									}
								}
								else
								{
									hasFormula = (hasArray = false);
								}
							}
							// Captured before merging because merging sets the initialized flag;
							// the first cell's runs need to know it was the seed.
							wasInitialized = initialized;
							Merge(cell, cellType);
							if (runs != null)
							{
								for (int j = 0; j < runs.Length; j++)
								{
									// On the seeding cell a run starting at position 0 replaces
									// the cell font; runs at later positions, or on any later
									// cell, narrow the font summary.
									if (wasInitialized || runs[j].GetPosition() > 0)
									{
										font.Merge(runs[j].GetFont());
									}
									else
									{
										font.Load(runs[j].GetFont());
									}
								}
							}
							// Once a blank has been merged and the row is past stored data, the
							// remaining blank rows all look alike, so the sheet call jumps ahead
							// instead of stepping row by row.
							if (row < lastRow || !hasBlank)
							{
								row++;
								continue;
							}
							sheet.NextFormatChange(ref row, col);
						}
						if (col == area.MaxColumn)
						{
							break;
						}
						if (col <= lastColumn || !hasBlank)
						{
							col++;
							continue;
						}
						// After the stored columns, with a blank already merged, whole spans of
						// columns that share formatting are skipped by jumping to the end of the
						// span.
						sheet.columnStyles.TryGetRun(col, out var _, out var end, out var _);
						col = end + 1;
						if (col > area.MaxColumn)
						{
							break;
						}
					}
					// Stamp saved so the summary counts as current until the sheet changes again.
					stamp = sheet.cachedHash();
				}
			}
		}
	}
}
