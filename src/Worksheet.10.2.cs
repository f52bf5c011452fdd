/*
 * Keeps the data-validation rules of a worksheet, each as a packed option word, four message
 * strings, two formula slots and a list of cell ranges. Validations are built from arguments,
 * binary records or XML, and are reshaped as cells are inserted, deleted, copied or as formulas
 * move. They format their formulas back to text for display or XML and check cells through the
 * sheet. The owning table merges incoming validations, validates ranges against every rule, writes
 * the binary header and places or hides one shared in-cell drop-down shape for the active cell.
 * Changes that touch List validations flag the sheet through NotifySheet.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet : 戅, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, 豱, SpreadsheetGear.ITab, 糣<Worksheet>
{
	internal partial class DataValidationTable
	{
		internal partial class DataValidation
		{
			internal int CachedRow;

			internal int CachedColumn;

			internal int CachedVersion;

			internal bool HasEmptyItem;

			internal string[] ListItems;

			internal FormulaCore.NumberResult[] ListCells;

			/// <summary>
			/// Packed settings: bits 0–3 hold the type, bits 4–6 the alert style, 0x80 the in-cell
			/// list flag, 0x100 allow blank, 0x200 a set bit meaning the drop-down is hidden,
			/// 0x40000 show input, 0x80000 show error, and bits 20–23 the operator.
			/// </summary>
			private uint options;

			private string promptTitle;

			private string errorTitle;

			private string prompt;

			private string errorMessage;

			private FormulaCore.FormulaSlot formula1;

			private FormulaCore.FormulaSlot formula2;

			/// <summary>
			/// Cells this rule covers; RangeList methods take column before row, so wrappers below
			/// swap their row-first arguments.
			/// </summary>
			private RangeList ranges;

			private Worksheet sheet;

			private FormulaCore.NumberResult currentCell;

			internal DataValidation(Worksheet owner)
			{
				sheet = owner;
				ranges = new RangeList(16383, 1048575);
				// All four strings start as empty rather than null, so IsSameAs can call Equals on
				// them and WriteXml can read Length without a null check.
				errorMessage = (errorTitle = (prompt = (promptTitle = "")));
				formula1 = new FormulaCore.FormulaSlot();
				formula2 = new FormulaCore.FormulaSlot();
			}

			internal DataValidation(Worksheet owner, SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, FormulaCore.ArgumentInfo firstFormula, FormulaCore.ArgumentInfo secondFormula)
				: this(owner)
			{
				// 786688 is 0x80000 | 0x40000 | 0x100, so new validations show the error and input
				// messages and allow blanks; the setters below then fill in type, alert and
				// operator bits.
				options = 786688u;
				SetValidationType(type);
				SetAlertStyle(alertStyle);
				SetOperator(validationOperator);
				FormulaEngine engine = owner.GetCalcEngine();
				formula1.Set(engine, firstFormula);
				formula2.Set(engine, secondFormula);
				// Runs last because it reads the type and formula1 that were just set.
				UpdateInCellDropDown();
			}

			internal SpreadsheetGear.ValidationAlertStyle AlertStyle()
			{
				return (SpreadsheetGear.ValidationAlertStyle)((int)(options >> 4) & 7);
			}

			internal void SetAlertStyle(SpreadsheetGear.ValidationAlertStyle alertStyle)
			{
				// The mask 0xFFFFFF8F clears bits 4–6 before the new style is ORed in.
				options = (options & 4294967183u) | (uint)((int)alertStyle << 4);
			}

			internal bool ShowDropDown()
			{
				// The bit is inverted: a clear 0x200 means the drop-down is shown.
				return (options & 0x200) == 0;
			}

			internal void SetShowDropDown(bool value)
			{
				if (!value)
				{
					options |= 512u;
				}
				else
				{
					options &= 4294966783u;
				}
				NotifySheet();
			}

			internal string ErrorMessage()
			{
				return errorMessage;
			}

			internal void SetErrorMessage(string value)
			{
				errorMessage = TextHelper.Normalize(value);
			}

			internal string ErrorTitle()
			{
				return errorTitle;
			}

			internal void SetErrorTitle(string value)
			{
				errorTitle = TextHelper.Normalize(value);
			}

			internal string GetFormula1Text(int row, int column)
			{
				return FormatFormula(sheet.GetCultureSettings(), formula1.Get(), row, column, false);
			}

			internal string GetFormula2Text(int row, int column)
			{
				return FormatFormula(sheet.GetCultureSettings(), formula2.Get(), row, column, false);
			}

			internal bool AllowBlank()
			{
				return (options & 0x100) != 0;
			}

			internal void SetAllowBlank(bool value)
			{
				if (value)
				{
					options |= 256u;
				}
				else
				{
					options &= 4294967039u;
				}
			}

			internal string PromptMessage()
			{
				return prompt;
			}

			internal void SetPromptMessage(string value)
			{
				prompt = TextHelper.Normalize(value);
			}

			internal string PromptTitle()
			{
				return promptTitle;
			}

			internal void SetPromptTitle(string value)
			{
				promptTitle = TextHelper.Normalize(value);
			}

			internal SpreadsheetGear.ValidationOperator Operator4()
			{
				return (SpreadsheetGear.ValidationOperator)((int)(options >> 20) & 0xF);
			}

			internal void SetOperator(SpreadsheetGear.ValidationOperator validationOperator)
			{
				// The mask 0xFF0FFFFF clears bits 20–23 before the operator is shifted in.
				options = (options & 4279238655u) | (uint)((int)validationOperator << 20);
			}

			internal RangeList AppliedRanges()
			{
				return ranges;
			}

			internal bool ShowErrorMessage()
			{
				return (options & 0x80000) != 0;
			}

			internal void SetShowErrorMessage(bool value)
			{
				if (value)
				{
					options |= 524288u;
				}
				else
				{
					options &= 4294443007u;
				}
			}

			internal bool ShowInputMessage()
			{
				return (options & 0x40000) != 0;
			}

			internal void SetShowInputMessage(bool value)
			{
				if (value)
				{
					options |= 262144u;
				}
				else
				{
					options &= 4294705151u;
				}
			}

			internal void InCellDropDown(bool value)
			{
				if (value)
				{
					options |= 128u;
				}
				else
				{
					options &= 4294967167u;
				}
			}

			internal SpreadsheetGear.ValidationType GetValidationType()
			{
				return (SpreadsheetGear.ValidationType)((int)options & 0xF);
			}

			internal void SetValidationType(SpreadsheetGear.ValidationType type)
			{
				// Notifying before and after the bit change means a switch either into or out of
				// List flags the sheet, since NotifySheet only reacts while the type is List.
				NotifySheet();
				SetTypeBits(type);
				NotifySheet();
			}

			internal void SetTypeBits(SpreadsheetGear.ValidationType type)
			{
				// Only the low four bits are cleared; unlike SetValidationType this sends no
				// notification.
				options = (options & 4294967280u) | (uint)type;
			}

			internal bool HasRanges()
			{
				return !ranges.IsEmpty();
			}

			/// <summary>
			/// Zeroing CachedVersion makes the cached list fields count as out of date for code
			/// that compares versions.
			/// </summary>
			internal void ResetIndex()
			{
				CachedVersion = 0;
			}

			internal void AddRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				ranges.Add(firstColumn, firstRow, lastColumn, lastRow);
				NotifySheet();
			}

			internal void AddRange(CellRange range)
			{
				ranges.Add(range);
				NotifySheet();
			}

			internal void AddRanges(DataValidation other)
			{
				ranges.Add(other.ranges);
				NotifySheet();
			}

			internal void UpdateInCellDropDown()
			{
				// The in-cell flag is set only for a List rule whose first formula is a literal
				// string constant, and cleared in every other case.
				InCellDropDown(GetValidationType() == SpreadsheetGear.ValidationType.List && formula1.Get() is FormulaCore.StringConstant);
			}

			internal void NotifySheet()
			{
				// Only List validations tell the sheet anything; other types change no sheet state
				// here.
				if (GetValidationType() == SpreadsheetGear.ValidationType.List)
				{
					sheet.SetFlagOne();
				}
			}

			internal void RemoveRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				ranges.Remove(firstColumn, firstRow, lastColumn, lastRow);
				NotifySheet();
			}

			internal void RemoveRanges(RangeList other)
			{
				ranges.Remove(other);
				NotifySheet();
			}

			internal bool ContainsAll(CellRange range)
			{
				return ranges.Contains(range);
			}

			internal bool ContainsAll(global::CellRange area)
			{
				return ranges.Contains(area);
			}

			internal bool ContainsCell(int row, int column)
			{
				return ranges.Contains(column, row);
			}

			/// <summary>
			/// Takes options, texts and formulas from source. A null source formula leaves the
			/// matching slot here as it was; with a copier each formula is copied with zero offsets
			/// and the copier cache is emptied after each copy.
			/// </summary>
			internal void CopyFrom(FormulaCore.FormulaCopier copier, DataValidation source, bool copyRanges)
			{
				options = source.options;
				promptTitle = source.promptTitle;
				errorTitle = source.errorTitle;
				prompt = source.prompt;
				errorMessage = source.errorMessage;
				FormulaEngine engine = sheet.GetCalcEngine();
				FormulaCore.ArgumentInfo formula = source.formula1.Get();
				if (formula != null)
				{
					if (copier != null)
					{
						formula1.Set(engine, copier.Copy(formula, 0, 0, 0, 0, FormulaScope.Default, sheet, false));
						copier.GetCache().Clear();
					}
					else
					{
						formula1.Set(engine, formula);
					}
				}
				formula = source.formula2.Get();
				if (formula != null)
				{
					if (copier != null)
					{
						formula2.Set(engine, copier.Copy(formula, 0, 0, 0, 0, FormulaScope.Default, sheet, false));
						copier.GetCache().Clear();
					}
					else
					{
						formula2.Set(engine, formula);
					}
				}
				if (copyRanges)
				{
					ranges.CopyFrom(source.ranges);
				}
				NotifySheet();
			}

			internal DataValidation Clone()
			{
				// The fresh instance gets empty ranges from the constructor, so callers that need
				// cells add them afterwards, as RecordUndo and CollectIntersecting do.
				DataValidation copy = new DataValidation(sheet);
				copy.options = options;
				copy.promptTitle = promptTitle;
				copy.errorTitle = errorTitle;
				copy.prompt = prompt;
				copy.errorMessage = errorMessage;
				FormulaEngine engine = sheet.GetCalcEngine();
				copy.formula1.Set(engine, formula1.Get());
				copy.formula2.Set(engine, formula2.Get());
				copy.NotifySheet();
				return copy;
			}

			internal void CopyRanges(DataValidation source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
			{
				// Passes the same bounds as every other RangeList built here, so shifted ranges
				// are clipped to that extent.
				ranges.CopyShifted(source.ranges, sourceFirstColumn, sourceFirstRow, sourceLastColumn, sourceLastRow, targetFirstColumn, targetFirstRow, targetLastColumn, targetLastRow, 16383, 1048575);
				NotifySheet();
			}

			internal void InsertCells(int first, int second, int third, int fourth, int fifth, int sixth)
			{
				ranges = ranges.InsertCells(first, second, third, fourth, fifth, sixth);
				NotifySheet();
			}

			internal bool IsSameAs(DataValidation other)
			{
				// Formulas are compared by reference, and the full option word is compared,
				// including the in-cell and drop-down bits.
				if (options == other.options && formula1.Get() == other.formula1.Get() && formula2.Get() == other.formula2.Get() && prompt.Equals(other.prompt) && promptTitle.Equals(other.promptTitle) && errorMessage.Equals(other.errorMessage))
				{
					return errorTitle.Equals(other.errorTitle);
				}
				return false;
			}

			/// <summary>
			/// Checks only type, alert style, operator and the two formula references; messages and
			/// flags are ignored.
			/// </summary>
			internal bool Matches(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, FormulaCore.ArgumentInfo firstFormula, FormulaCore.ArgumentInfo secondFormula)
			{
				if (GetValidationType() == type && AlertStyle() == alertStyle && Operator4() == validationOperator && formula1.Get() == firstFormula)
				{
					return formula2.Get() == secondFormula;
				}
				return false;
			}

			internal void AdjustFormulas(FormulaCore.FormulaAdjuster adjuster, ref RangeList adjustedRanges)
			{
				FormulaCore.ArgumentInfo first = formula1.Get();
				FormulaCore.ArgumentInfo second = formula2.Get();
				FormulaEngine engine = sheet.GetCalcEngine();
				// With no relative references the formula text is the same for every cell, so one
				// adjustment at origin with length 1 serves the whole rule and no splitting is
				// needed.
				if ((first == null || !first.HasRelativeReferences()) && (second == null || !second.HasRelativeReferences()))
				{
					FormulaCore.ArgumentInfo newFirst = AdjustFormula(first, adjuster);
					FormulaCore.ArgumentInfo newSecond = AdjustFormula(second, adjuster);
					// Unchanged formulas return early so no undo entry is recorded.
					if (first == newFirst && second == newSecond)
					{
						return;
					}
					RecordUndo();
					formula1.Set(engine, newFirst);
					formula2.Set(engine, newSecond);
					return;
				}
				// Works on a copy because RemoveRange below shrinks ranges while the cursor is
				// still walking.
				RangeList remaining = new RangeList(16383, 1048575);
				remaining.CopyFrom(ranges);
				bool recorded = false;
				if (adjustedRanges == null)
				{
					// On the first call the shared list starts as the whole bounded area, so every
					// cell of this rule is processed.
					adjustedRanges = new RangeList(16383, 1048575);
					adjustedRanges.Add(0, 0, 16383, 1048575);
				}
				else
				{
					// Later calls only handle cells that earlier validations have not yet claimed.
					remaining.IntersectWith(adjustedRanges);
				}
				RangeList.RangeCursor cursor = new RangeList.RangeCursor(remaining);
				DataValidationTable validations = sheet.dataValidations;
				while (cursor.MoveNext())
				{
					cursor.GetCurrent(out global::CellRange area);
					int column = area.FirstColumn();
					while (column <= area.LastColumn())
					{
						int row = area.FirstRow();
						while (row <= area.LastRow())
						{
							// The first formula gets the rows left in the area as its length; for
							// an area of rows 5–9 at row 5 that is 9 - 5 + 1 = 5.
							FormulaCore.ArgumentInfo adjustedFirst = AdjustFormula(first, row, column, area.LastRow() - row + 1, adjuster);
							FormulaCore.ArgumentInfo adjustedSecond = AdjustFormula(second, row, column, adjuster.BlockSize, adjuster);
							if (adjustedFirst != first || adjustedSecond != second)
							{
								// The undo snapshot is taken once, before the first split, so it
								// holds the rule as it was before any change.
								if (!recorded)
								{
									RecordUndo();
									recorded = true;
								}
								// Cells whose adjusted formulas differ are moved to a clone
								// carrying those formulas; the block of BlockSize rows in this
								// column leaves this rule and is added to the table at the same
								// spot.
								DataValidation copy = Clone();
								copy.formula1.Set(engine, adjustedFirst);
								copy.formula2.Set(engine, adjustedSecond);
								RemoveRange(row, column, row + adjuster.BlockSize - 1, column);
								validations.AddAt(copy, row, column, adjuster.BlockSize);
							}
							row += adjuster.BlockSize;
						}
						column++;
					}
				}
				// Removing the handled cells keeps a later call that shares adjustedRanges from
				// adjusting them again.
				adjustedRanges.Remove(remaining);
			}

			internal void RecordUndo()
			{
				// Nothing is recorded when the book has no undo walker.
				CellRangeWalker walker = sheet.Book.GetUndoWalker();
				if (walker != null)
				{
					DataValidation copy = Clone();
					// Clone carries no ranges, so they are added here to give the undo record the
					// cells this rule covers.
					copy.AddRanges(this);
					walker.RecordValidation(copy);
				}
			}

			internal FormulaCore.ArgumentInfo AdjustFormula(FormulaCore.ArgumentInfo formula, FormulaCore.FormulaAdjuster adjuster)
			{
				if (formula != null)
				{
					// Adjusts as one non-relative cell at row 0, column 0.
					formula = adjuster.Adjust(sheet, 0, 0, 1, false, FormulaScope.Default, formula);
				}
				return formula;
			}

			internal FormulaCore.ArgumentInfo AdjustFormula(FormulaCore.ArgumentInfo formula, int row, int column, int length, FormulaCore.FormulaAdjuster adjuster)
			{
				if (formula != null)
				{
					// Adjusts relative to the given cell over length rows.
					formula = adjuster.Adjust(sheet, row, column, length, true, FormulaScope.Default, formula);
				}
				return formula;
			}

			internal string FormatFormula(CultureSettings culture, FormulaCore.ArgumentInfo formula, int row, int column, bool forXml)
			{
				WorkbookSetImpl workbookSet = sheet.Book;
				// The builder is shared by the workbook set, so it is emptied first and its text
				// is read out before this method returns.
				workbookSet.textBuilder.SetLength(0);
				if (formula != null)
				{
					SpreadsheetGear.ValidationType validationType = GetValidationType();
					FormulaCore.Token.TokenKind kind = formula.GetTokenKind();
					if (kind == FormulaCore.Token.TokenKind.Text)
					{
						// Quotes wrap the literal only when writing XML for List or Custom rules.
						bool quoted = (validationType == SpreadsheetGear.ValidationType.List || validationType == SpreadsheetGear.ValidationType.Custom) & forXml;
						if (quoted)
						{
							workbookSet.textBuilder.Append('"');
						}
						TextValue text = ((FormulaCore.StringConstant)(object)formula).GetText();
						workbookSet.textBuilder.Append(ref text);
						if (validationType == SpreadsheetGear.ValidationType.List)
						{
							// List items are stored split by '\0'. Each separator becomes ',' for
							// XML or the culture's list separator for display, and each '"' is
							// doubled by inserting a second one and stepping past it, so a"b
							// becomes a""b. The closing quote is appended after the loop and is
							// not doubled.
							for (int i = 1; i < workbookSet.textBuilder.GetLength(); i++)
							{
								char current = workbookSet.textBuilder.CharAt(i);
								if (current == '\0')
								{
									workbookSet.textBuilder.SetChar(i, forXml ? ',' : culture.GetListSeparator());
								}
								else if (current == '"')
								{
									workbookSet.textBuilder.Insert(++i, '"');
								}
							}
						}
						if (quoted)
						{
							workbookSet.textBuilder.Append('"');
						}
						// Clearing the local formula stops the general formula writer below from
						// appending it a second time.
						formula = null;
					}
					else if (kind == FormulaCore.Token.TokenKind.Integer || kind == FormulaCore.Token.TokenKind.Number)
					{
						double number = formula.ToNumber(ref workbookSet.Engine.GetContext().State);
						if (!forXml)
						{
							// For display, Date and Time constants are formatted with built-in
							// formats 14 and 19 and returned at once, bypassing the shared
							// builder.
							switch (validationType)
							{
							case SpreadsheetGear.ValidationType.Date:
							{
								sheet.FormatValue(sheet.Owner.GetFormats().GetBuiltIn(14), number, out TextValue dateText);
								return dateText.ToString();
							}
							case SpreadsheetGear.ValidationType.Time:
							{
								sheet.FormatValue(sheet.Owner.GetFormats().GetBuiltIn(19), number, out TextValue timeText);
								return timeText.ToString();
							}
							}
						}
						workbookSet.textBuilder.AppendNumber(number, culture);
						formula = null;
					}
					else if (!forXml)
					{
						// Display text gets a leading '='; XML text has none.
						workbookSet.textBuilder.Append('=');
					}
					if (formula != null)
					{
						// XML always uses A1 references; display follows the workbook set's
						// reference style.
						SpreadsheetGear.ReferenceStyle referenceStyle = ((!forXml) ? workbookSet.GetReferenceStyle() : SpreadsheetGear.ReferenceStyle.A1);
						workbookSet.Engine.AppendFormula(ref workbookSet.Engine.GetContext().State, sheet, row, column, formula, referenceStyle, ref workbookSet.textBuilder);
					}
					// An empty builder falls through to "", the same result as a null formula.
					if (workbookSet.textBuilder.GetLength() != 0)
					{
						return workbookSet.textBuilder.ToString();
					}
				}
				return "";
			}

			internal void DeleteCells(int first, int second, int third, int fourth, int fifth, int sixth)
			{
				ranges = ranges.DeleteCells(first, second, third, fourth, fifth, sixth);
				NotifySheet();
			}

			internal bool ValidateIntersecting(global::CellRange area)
			{
				// Each stored range that touches the area is validated whole, not just its overlap
				// with the area; the first failure stops the walk.
				RangeList.RangeCursor cursor = new RangeList.RangeCursor(ranges);
				while (cursor.MoveNext())
				{
					cursor.GetCurrent(out global::CellRange current);
					if (current.Intersects(area) && !sheet.ValidateCells(current, this))
					{
						return false;
					}
				}
				return true;
			}

			internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				return ranges.Intersects(firstColumn, firstRow, lastColumn, lastRow);
			}

			internal bool Overlaps(CellRange range)
			{
				return ranges.Overlaps(range);
			}

			internal bool Intersects(global::CellRange area)
			{
				return ranges.Intersects(area);
			}

			internal bool Intersects(CellRange range)
			{
				return ranges.Intersects(range);
			}

			internal void Update(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, FormulaCore.ArgumentInfo firstFormula, FormulaCore.ArgumentInfo secondFormula)
			{
				// Notifying before and after mirrors SetValidationType, so a change in either
				// direction reaches the sheet.
				NotifySheet();
				SetValidationType(type);
				SetAlertStyle(alertStyle);
				SetOperator(validationOperator);
				FormulaEngine engine = sheet.GetCalcEngine();
				formula1.Set(engine, firstFormula);
				formula2.Set(engine, secondFormula);
				UpdateInCellDropDown();
				NotifySheet();
			}

			internal void ReadBinary(RecordStream reader)
			{
				options = reader.ReadUInt32();
				ReadString(reader, ref promptTitle);
				ReadString(reader, ref errorTitle);
				ReadString(reader, ref prompt);
				ReadString(reader, ref errorMessage);
				// Peeks ahead without consuming, using offsets built from the two formula lengths,
				// so the reader knows both extra lengths before either formula is parsed.
				int firstLength = reader.PeekUInt16(0);
				int secondLength = reader.PeekUInt16(2 + firstLength + 2);
				int firstExtraLength = reader.PeekUInt16(4 + firstLength + 4 + secondLength + 2);
				int secondExtraLength = reader.PeekUInt16(4 + firstLength + 4 + secondLength + 2 + 2 + 2);
				((RecordReaderBase)reader).SetFormulaLengths(firstExtraLength, secondExtraLength);
				reader.Skip(4);
				FormulaEngine engine = reader.GetWorkbookSet().Engine;
				if (firstLength != 0)
				{
					// reader.ReadInt16() is evaluated as an argument before Parse runs, so those
					// two bytes are consumed first; a zero length leaves the slot empty.
					formula1.Set(engine, engine.Parse(firstLength, reader, (FormulaCore.ParseContext)null, false, false, FormulaScope.Default, reader.ReadInt16(), false, true, false, false));
				}
				reader.Skip(4);
				if (secondLength != 0)
				{
					formula2.Set(engine, engine.Parse(secondLength, reader, (FormulaCore.ParseContext)null, false, false, FormulaScope.Default, reader.ReadInt16(), false, true, false, false));
				}
				// The count prefix sets how many 8-byte row/row/column/column entries follow;
				// entries whose first index exceeds the last are dropped.
				for (int i = reader.ReadUInt16(); i-- > 0; )
				{
					int firstRow = reader.ReadUInt16();
					int lastRow = reader.ReadUInt16();
					int firstColumn = reader.ReadUInt16();
					int lastColumn = reader.ReadUInt16();
					if (firstColumn <= lastColumn && firstRow <= lastRow)
					{
						ranges.Add(firstColumn, firstRow, lastColumn, lastRow);
					}
				}
				NotifySheet();
				// Discards any bytes left in the record so the next read starts at a record
				// boundary.
				reader.SkipRemaining();
			}

			internal void ReadXml(XmlPartReader reader, bool allowMultiple)
			{
				// The helper gathers attributes first and then child elements, the formulas among
				// them, into this validation.
				ValidationReader validationReader = new ValidationReader();
				validationReader.Reader = reader;
				validationReader.Validation2 = this;
				validationReader.AllowMultiple = allowMultiple;
				validationReader.ItemIndex = 0;
				validationReader.ItemCount = 0;
				validationReader.Reader.ReadAttributes(validationReader.ReadAttribute);
				validationReader.Formula = null;
				validationReader.FormulaNumber = 0;
				validationReader.Reader.ReadChildren(validationReader.ReadChild);
				// Run after reading so the in-cell flag matches the final type and first formula.
				UpdateInCellDropDown();
			}

			internal void WriteXml(XmlPartWriter writer)
			{
				writer.WriteStartElement("dataValidation");
				SpreadsheetGear.ValidationType validationType = GetValidationType();
				// Attributes holding their default values (InputOnly type, Stop style, Default
				// operator, false flags, empty texts) are left out.
				if (validationType != SpreadsheetGear.ValidationType.InputOnly)
				{
					writer.WriteAttribute("type", ToXml(validationType));
				}
				SpreadsheetGear.ValidationAlertStyle validationAlertStyle = AlertStyle();
				if (validationAlertStyle != SpreadsheetGear.ValidationAlertStyle.Stop)
				{
					writer.WriteAttribute("errorStyle", ToXml(validationAlertStyle));
				}
				SpreadsheetGear.ValidationOperator validationOperator = Operator4();
				if (validationOperator != SpreadsheetGear.ValidationOperator.Default)
				{
					writer.WriteAttribute("operator", ToXml(validationOperator));
				}
				if (AllowBlank())
				{
					writer.WriteAttribute("allowBlank", true);
				}
				// showDropDown is written when the hidden bit is set, so the attribute mirrors the
				// stored bit rather than ShowDropDown().
				if (!ShowDropDown())
				{
					writer.WriteAttribute("showDropDown", true);
				}
				if (ShowInputMessage())
				{
					writer.WriteAttribute("showInputMessage", true);
				}
				if (ShowErrorMessage())
				{
					writer.WriteAttribute("showErrorMessage", true);
				}
				if (errorTitle.Length != 0)
				{
					writer.WriteTextAttribute("errorTitle", errorTitle);
				}
				if (errorMessage.Length != 0)
				{
					writer.WriteTextAttribute("error", errorMessage);
				}
				if (promptTitle.Length != 0)
				{
					writer.WriteTextAttribute("promptTitle", promptTitle);
				}
				if (prompt.Length != 0)
				{
					writer.WriteTextAttribute("prompt", prompt);
				}
				writer.GetXmlWriter().WriteStartAttribute("sqref");
				// The first row and column of the written ranges become the base cell for
				// formatting relative formulas.
				ranges.WriteSqref(writer, out var firstRow, out var firstColumn);
				writer.GetXmlWriter().WriteEndAttribute();
				WriteFormula(writer, "formula1", formula1, firstRow, firstColumn);
				WriteFormula(writer, "formula2", formula2, firstRow, firstColumn);
				writer.WriteEndElement();
			}

			/// <summary>
			/// A null formula writes no element.
			/// </summary>
			private void WriteFormula(XmlPartWriter writer, string elementName, FormulaCore.FormulaSlot slot, int row, int column)
			{
				FormulaCore.ArgumentInfo formula = slot.Get();
				if (formula != null)
				{
					writer.WriteStartElement(elementName);
					writer.GetXmlWriter().WriteString(FormatFormula(writer.GetCulture(), formula, row, column, true));
					writer.WriteEndElement();
				}
			}

			internal static SpreadsheetGear.ValidationAlertStyle ParseAlertStyle(XmlPartReader reader, string value)
			{
				switch (value)
				{
				case "information":
					return SpreadsheetGear.ValidationAlertStyle.Information;
				case "stop":
					return SpreadsheetGear.ValidationAlertStyle.Stop;
				case "warning":
					return SpreadsheetGear.ValidationAlertStyle.Warning;
				default:
					// Unknown text marks the part invalid and falls back to Information.
					reader.MarkInvalid();
					return SpreadsheetGear.ValidationAlertStyle.Information;
				}
			}

			internal static string ToXml(SpreadsheetGear.ValidationAlertStyle alertStyle)
			{
				switch (alertStyle)
				{
				case SpreadsheetGear.ValidationAlertStyle.Stop:
					return "stop";
				case SpreadsheetGear.ValidationAlertStyle.Information:
					return "information";
				// Every style besides Stop and Information writes as "warning".
				default:
					return "warning";
				}
			}

			internal static SpreadsheetGear.ValidationOperator ParseOperator(XmlPartReader reader, string value)
			{
				switch (value)
				{
				case "between":
					return SpreadsheetGear.ValidationOperator.Default;
				case "equal":
					return SpreadsheetGear.ValidationOperator.Equal;
				case "greaterThan":
					return SpreadsheetGear.ValidationOperator.Greater;
				case "greaterThanOrEqual":
					return SpreadsheetGear.ValidationOperator.GreaterEqual;
				case "lessThan":
					return SpreadsheetGear.ValidationOperator.Less;
				case "lessThanOrEqual":
					return SpreadsheetGear.ValidationOperator.LessEqual;
				case "notBetween":
					return SpreadsheetGear.ValidationOperator.NotBetween;
				case "notEqual":
					return SpreadsheetGear.ValidationOperator.NotEqual;
				default:
					// Unknown text marks the part invalid and falls back to Default, which writes
					// back as "between".
					reader.MarkInvalid();
					return SpreadsheetGear.ValidationOperator.Default;
				}
			}

			internal static string ToXml(SpreadsheetGear.ValidationOperator validationOperator)
			{
				switch (validationOperator)
				{
				case SpreadsheetGear.ValidationOperator.Default:
					return "between";
				case SpreadsheetGear.ValidationOperator.Equal:
					return "equal";
				case SpreadsheetGear.ValidationOperator.Greater:
					return "greaterThan";
				case SpreadsheetGear.ValidationOperator.GreaterEqual:
					return "greaterThanOrEqual";
				case SpreadsheetGear.ValidationOperator.Less:
					return "lessThan";
				case SpreadsheetGear.ValidationOperator.LessEqual:
					return "lessThanOrEqual";
				case SpreadsheetGear.ValidationOperator.NotBetween:
					return "notBetween";
				// Any operator not listed writes as "notEqual".
				default:
					return "notEqual";
				}
			}

			internal static SpreadsheetGear.ValidationType ParseType(XmlPartReader reader, string value)
			{
				switch (value)
				{
				case "custom":
					return SpreadsheetGear.ValidationType.Custom;
				case "date":
					return SpreadsheetGear.ValidationType.Date;
				case "decimal":
					return SpreadsheetGear.ValidationType.Decimal;
				case "list":
					return SpreadsheetGear.ValidationType.List;
				case "none":
					return SpreadsheetGear.ValidationType.InputOnly;
				case "textLength":
					return SpreadsheetGear.ValidationType.TextLength;
				case "time":
					return SpreadsheetGear.ValidationType.Time;
				case "whole":
					return SpreadsheetGear.ValidationType.WholeNumber;
				default:
					// Unknown text marks the part invalid and falls back to Custom.
					reader.MarkInvalid();
					return SpreadsheetGear.ValidationType.Custom;
				}
			}

			internal static string ToXml(SpreadsheetGear.ValidationType type)
			{
				switch (type)
				{
				case SpreadsheetGear.ValidationType.Custom:
					return "custom";
				case SpreadsheetGear.ValidationType.Date:
					return "date";
				case SpreadsheetGear.ValidationType.Decimal:
					return "decimal";
				case SpreadsheetGear.ValidationType.List:
					return "list";
				case SpreadsheetGear.ValidationType.InputOnly:
					return "none";
				case SpreadsheetGear.ValidationType.TextLength:
					return "textLength";
				case SpreadsheetGear.ValidationType.Time:
					return "time";
				// Any type not listed, WholeNumber among them, writes as "whole".
				default:
					return "whole";
				}
			}

			internal void ReadString(RecordStream reader, ref string value)
			{
				value = "";
				reader.ReadUnicodeString(ref reader.StringBuffer);
				// A zero-length string and a lone '\0' both read as "", so messages stored as one
				// null character compare equal to empty ones.
				if (reader.StringBuffer.GetLength() == 0 || (reader.StringBuffer.GetLength() == 1 && reader.StringBuffer.CharAt(0) == '\0'))
				{
					value = "";
				}
				else
				{
					value = reader.StringBuffer.ToString();
				}
			}

			internal void CollectIntersecting(CellRange range, ref List<DataValidation> result)
			{
				// The copy is the same rule cut down to the part of range this rule covers: range
				// is added, then intersected with this rule's cells.
				if (Overlaps(range))
				{
					DataValidation copy = Clone();
					copy.ranges.Add(range);
					copy.ranges.IntersectWith(ranges);
					// The list is created only when something overlaps, so callers see null when
					// nothing matched.
					if (result == null)
					{
						result = new List<DataValidation>();
					}
					result.Add(copy);
				}
			}
		}

		internal void AddAll(List<DataValidation> validations)
		{
			for (int i = 0; i < validations.Count; i++)
			{
				DataValidation validation = validations[i];
				// The incoming cells are first taken out of the table's rules so no cell ends up
				// under two of them.
				RemoveRanges(validation.AppliedRanges());
				DataValidation target = FindOrAdd(validation);
				// When FindOrAdd hands back a different instance, the incoming cells are merged
				// into it.
				if (target != validation)
				{
					target.AddRanges(validation);
				}
				target.NotifySheet();
			}
		}

		internal void CollectIntersecting(CellRange range, ref List<DataValidation> result)
		{
			for (int i = 0; i < count; i++)
			{
				items[i].CollectIntersecting(range, ref result);
			}
		}

		internal void UpdateDropDown(bool remove)
		{
			if (count != 0)
			{
				SheetHandle window = sheet.sheetOptions;
				SpreadsheetGear.IRange activeCell = window.ActiveCell;
				int row = activeCell.Row;
				int column = activeCell.Column;
				for (int i = 0; i < count; i++)
				{
					DataValidation validation = items[i];
					// The first List rule with a visible drop-down that holds the active cell
					// wins; the loop then returns.
					if (validation.ContainsCell(row, column) && validation.GetValidationType() == SpreadsheetGear.ValidationType.List && validation.ShowDropDown())
					{
						EnsureDropDownShape();
						// The shape is 19 points high and 15 wide. Top aligns its bottom with the
						// row's bottom but is never above rowTop + 1: with rowTop 100 and row
						// height 15, max(101, 96) gives 101; with height 30, max(101, 111) gives
						// 111.
						double height = 19.0;
						dropDown.Height = height;
						double rowHeight = sheet.GetRowHeightPoints(row);
						double rowTop = window.RowToPoints(row);
						dropDown.Top = Math.Max(rowTop + 1.0, rowTop + (rowHeight - height));
						double width = 15.0;
						dropDown.Width = width;
						// Left sits one point past the right edge of the active cell's column.
						dropDown.Left = window.ColumnToPoints(column + 1) + 1.0;
						DropDownList list = dropDown.GetDropDown();
						if (list != null)
						{
							object dropDownList = validation.GetListItems(row, column, out bool _);
							list.SetItems(dropDownList);
							list.SetCells(validation.ListCells);
							WorkbookSetImpl workbookSet = sheet.GetWorkbookSet();
							// The linked cell is the active cell's address with every absolute
							// flag set, in the workbook set's reference style.
							list.SetLinkedCell(((SpreadsheetGear.IWorkbookSet)workbookSet).GetAddress(row, column, row, column, 0, 0, true, true, true, true, false, workbookSet.GetReferenceStyle()), false);
							dropDown.NotifyChanged(ShapeChange.All);
						}
						dropDown.Visible = true;
						dropDown.Raise(Drawing.DrawingObject.ControlEvent.Shown);
						return;
					}
				}
			}
			// Reached when no rule claims the active cell: an existing shape is deleted when
			// remove is true, otherwise hidden.
			if (ShapeId != -1)
			{
				if (dropDown == null)
				{
					dropDown = sheet.GetCachedNotifier().FindById(ShapeId);
				}
				if (dropDown != null)
				{
					if (remove)
					{
						dropDown.Delete();
						dropDown = null;
					}
					else
					{
						dropDown.Visible = false;
						dropDown.Raise(Drawing.DrawingObject.ControlEvent.Hidden);
					}
				}
				// Once the shape is gone the stored id and position are reset so later lookups do
				// not chase it.
				if (dropDown == null)
				{
					ShapeId = -1;
					ShapeRow = (ShapeColumn = 0);
				}
			}
		}

		/// <summary>
		/// Returns the cached shape, or finds it by the stored id; an id that no longer resolves is
		/// cleared along with the stored row and column.
		/// </summary>
		internal Drawing.DrawingObject GetDropDownShape()
		{
			if (dropDown != null)
			{
				return dropDown;
			}
			if (ShapeId != -1)
			{
				dropDown = sheet.GetCachedNotifier().FindById(ShapeId);
				if (dropDown != null)
				{
					return dropDown;
				}
				ShapeId = -1;
				ShapeRow = (ShapeColumn = 0);
			}
			return null;
		}

		/// <summary>
		/// Reuses an existing shape when one can be found, and otherwise adds a new drop-down and
		/// stores its id.
		/// </summary>
		private Drawing.DrawingObject EnsureDropDownShape()
		{
			GetDropDownShape();
			if (dropDown != null)
			{
				return dropDown;
			}
			dropDown = sheet.GetCachedNotifier().AddDropDown();
			ShapeId = dropDown.GetId();
			return dropDown;
		}

		internal bool Validate(CellRange range)
		{
			int areaCount = range.GetAreaCount();
			for (int i = 0; i < areaCount; i++)
			{
				global::CellRange area = range.GetArea(i);
				for (int j = 0; j < count; j++)
				{
					DataValidation validation = items[j];
					if (!validation.Intersects(area))
					{
						continue;
					}
					// A rule covering the whole area validates it in one call and ends the search
					// for that area, so later rules are not checked for it.
					if (validation.ContainsAll(area))
					{
						if (!sheet.ValidateCells(area, validation))
						{
							return false;
						}
						break;
					}
					else if (!validation.ValidateIntersecting(area))
					{
						return false;
					}
				}
			}
			return true;
		}

		internal void WriteBinary(RecordStream writer)
		{
			// An empty table writes nothing, not even the header.
			if (count == 0)
			{
				return;
			}
			int recordCount = 0;
			for (int i = 0; i < count; i++)
			{
				// Counts 512-byte chunks per item, rounding up: a 1000-byte item adds (1000 + 511)
				// / 512 = 2.
				recordCount += (items[i].GetRecordSize() + 512 - 1) / 512;
			}
			writer.BeginRecord(RecordStream.RecordType.DataValidationHeader);
			// The header carries the mode, the drop-down shape's cell and id, and the chunk total,
			// ahead of one write per item.
			writer.WriteUInt16((ushort)Mode);
			writer.WriteInt32(ShapeRow);
			writer.WriteInt32(ShapeColumn);
			writer.WriteInt32(ShapeId);
			writer.WriteInt32(recordCount);
			writer.EndRecord();
			for (int j = 0; j < count; j++)
			{
				items[j].WriteBinary(writer);
			}
		}

		internal void ClearCaches()
		{
			for (int i = 0; i < count; i++)
			{
				// Asks each rule to clear its own cache.
				items[i].ClearCache();
			}
		}
	}
}
