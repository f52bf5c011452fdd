/*
 * Holds a worksheet's data-validation entries (ChartEntry objects) in a growable array, together
 * with the sheet-level header values and the in-cell list drop-down shape. Sheet edits such as
 * removing, offsetting or shifting areas and adjusting formulas are applied to each entry, and an
 * entry left with no ranges is removed on the spot. Entries that differ only in their ranges are
 * merged through AddOrFindEqual, so one entry serves every cell that shares a rule. Loading reads
 * either a header record, whose count sizes the array before the entry records fill it, or a
 * dataValidations XML element, and saving writes the same forms. ChartEntry packs its type, alert
 * style, operator and switches into one Flags word and asks the worksheet for a layout pass when a
 * List validation changes.
 */
using System;
using System.Collections.Generic;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class Worksheet : CellTable, IWorksheet, ITabColorOwner
{
	internal partial class CommentCollection
	{
		private const int MaxRowSpan = 512;
		private const int NoObjectId = -1;
		/// <summary>
		/// Starts at ValidationFlags.Third (4, the value a DVAL record carries) in the constructor and is copied from a loaded record or
		/// another collection; it is written back as a 16-bit value.
		/// </summary>
		private ValidationFlags sheetFlags;
		/// <summary>
		/// Written to the header record, and as XML attributes only when either value is nonzero.
		/// Both are reset to 0 when the drop-down shape can no longer be found.
		/// </summary>
		private int xWindow;
		private int yWindow;
		/// <summary>
		/// -1 means no drop-down shape. Any other value is the object number used to find the shape
		/// in the worksheet's chart drawing while dropDownShape is null.
		/// </summary>
		private int dropDownObjectId;
		private ShapeFactory.ShapeImpl dropDownShape;
		/// <summary>
		/// Only entries[0] through entries[entryCount - 1] are live; the array may be longer.
		/// </summary>
		private int entryCount;
		private ChartEntry[] entries;
		private Worksheet worksheet;

		internal CommentCollection(Worksheet worksheet)
		{
			this.worksheet = worksheet;
			sheetFlags = ValidationFlags.Third;
			dropDownObjectId = -1;
		}

		internal void InvalidateCaches()
		{
			for (int i = 0; i < entryCount; i++)
				entries[i].InvalidateCache();
		}

		/// <summary>
		/// When the array is missing or full it grows to Math.Max(3, entryCount * 17 / 10): 0 gives
		/// 3, 3 gives 5, 5 gives 8 and 10 gives 17.
		/// </summary>
		internal void Add(ChartEntry entry)
		{
			if (entries is null || entryCount == entries.Length)
			{
				ChartEntry[] grown = new ChartEntry[System.Math.Max(3, entryCount * 17 / 10)];
				if (entries != null)
					global::ArrayUtil.Copy(entries, grown, entryCount);
				entries = grown;
			}
			entries[entryCount++] = entry;
		}

		/// <summary>
		/// Only the cached reference is cleared. dropDownObjectId is kept, so GetDropDownShape can
		/// find the shape again by its number.
		/// </summary>
		internal void ForgetDropDownShape(ShapeFactory.ShapeImpl shape)
		{
			if (dropDownShape == shape)
				dropDownShape = null;
		}

		/// <summary>
		/// Attaches the shape only when its object number matches and no shape is cached yet, and
		/// returns true in that case.
		/// </summary>
		internal bool TryAttachDropDownShape(ShapeFactory.ShapeImpl shape)
		{
			bool flag = false;
			if (this.dropDownObjectId == shape.ObjID && dropDownShape == null)
			{
				dropDownShape = shape;
				flag = true;
			}
			return flag;
		}

		internal void RemoveArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				entry.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				if (!entry.HasRanges())
				{
					// RemoveAt shifts the later entries down one slot, so i is stepped back to
					// examine the entry that moved into this index; the other loops below do the
					// same.
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void RemoveAreas(AreaGrid areas)
		{
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				entry.RemoveAreas(areas);
				if (!entry.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Clears the entries from last to first and leaves entryCount at 0.
		/// </summary>
		internal void ClearAll(Worksheet worksheet)
		{
			while (entryCount != 0)
				entries[--entryCount].Clear();
		}

		/// <summary>
		/// Copies the header values and a translated copy of every entry. The drop-down shape
		/// reference is not copied, only its object number. The array is sized exactly to the
		/// source count, and entryCount grows as each copy is stored.
		/// </summary>
		internal void CopyFrom(CommentCollection source)
		{
			sheetFlags = source.sheetFlags;
			xWindow = source.xWindow;
			yWindow = source.yWindow;
			dropDownObjectId = source.dropDownObjectId;
			entries = new ChartEntry[source.entryCount];
			if (source.entryCount != 0)
			{
				GridRect wholeSheet = new GridRect(0, 0, 1048575, 16383);
				// The source and target rectangles are both the whole sheet, rows 0 to 1048575 and
				// columns 0 to 16383, and each copy also takes its source entry's ranges.
				FormulaCore.CopyContext translator = new FormulaCore.CopyContext(source.worksheet, this.worksheet, false, wholeSheet, wholeSheet, true, false);
				for (int i = 0; i < source.entryCount; i++)
				{
					entries[i] = new ChartEntry(this.worksheet);
					entries[i].CopyFrom(translator, source.entries[i], true);
					entryCount++;
				}
			}
		}

		/// <summary>
		/// Only entries that intersect the source rectangle take part. From another collection,
		/// each is copied without ranges, appended here and then given the pasted areas; within the
		/// same collection, the entry itself gains the pasted areas. A translator is built from the
		/// two rectangles only when the caller passes none.
		/// </summary>
		internal void CopyRange(FormulaCore.CopyContext translator, CommentCollection source, int srcFirstRow, int srcFirstColumn, int srcLastRow, int srcLastColumn, int dstFirstRow, int dstFirstColumn, int dstLastRow, int dstLastColumn)
		{
			int
				count = source.entryCount;
			if (count != 0)
			{
				if (translator == null)
					translator = new FormulaCore.CopyContext(source.worksheet, this.worksheet, false, new GridRect(srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn), new GridRect(dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn), false, false);
				for (int i = 0; i < count; ++i)
				{
					ChartEntry entry = source.entries[i];
					if (entry.Intersects(srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn))
					{
						ChartEntry target = entry;
						if (source != this)
						{
							target = new ChartEntry(this.worksheet);
							target.CopyFrom(translator, entry, false);
							Add(target);
						}
						target.CopyAreas(entry, srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn, dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn);
					}
				}
			}
		}

		/// <summary>
		/// The loop has no end test, so entry must be present in the collection.
		/// </summary>
		internal int IndexOf(ChartEntry entry)
		{
			int
				i = 0;
			for (;; i++)
				if (entry == entries[i])
					return i;
		}

		/// <summary>
		/// Clears the entry, shifts the later ones down and nulls the vacated last slot. With four
		/// entries, removing index 1 moves entries 2 and 3 to slots 1 and 2, nulls slot 3 and
		/// leaves entryCount at 3.
		/// </summary>
		internal void RemoveAt(int index)
		{
			entries[index].Clear();
			if (index + 1 < entryCount)
				global::ArrayUtil.Copy(entries, index + 1, entries, index, entryCount - (index + 1));
			entries[--entryCount] = null;
		}

		internal void OffsetAreas(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
		{
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				entry.OffsetAreas(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				if (!entry.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal void AdjustFormulas(FormulaCore.FormulaAdjuster context)
		{
			// Shared by every entry in this pass. The first entry with relative references creates
			// it as the whole sheet, and each such entry then removes the cells it handled, so no
			// cell is adjusted by two entries. Entries appended during the loop are visited too,
			// since entryCount is read on every iteration.
			AreaGrid
				processed = null;
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				entry.AdjustFormulas(context, ref processed);
				if (!entry.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Returns the first entry that intersects range. contained stays true when no entry
		/// intersects, and otherwise takes that entry's 삾 result.
		/// </summary>
		internal ChartEntry FindIntersecting(CellRange range, out bool contained)
		{
			contained = true;
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				if (entry.Intersects(range))
				{
					contained = entry.삾(range);
					return entry;
				}
			}
			return null;
		}

		internal void ShiftRanges(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
		{
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				entry.ShiftRanges(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				if (!entry.HasRanges())
				{
					RemoveAt(i);
					i--;
				}
			}
		}

		internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < entryCount; ++i)
				if (entries[i].Intersects(firstRow, firstColumn, lastRow, lastColumn))
					return true;
			return false;
		}

		/// <summary>
		/// Checks every entry without stopping early, and returns false if any entry intersects
		/// range while its 삾 test is false.
		/// </summary>
		internal bool 쀉(CellRange range)
		{
			bool
				flag = true;
			for (int i = 0; i < entryCount; i++)
			{
				ChartEntry entry = entries[i];
				if (entry.Intersects(range) && !entry.삾(range))
					flag = false;
			}
			return flag;
		}

		internal void AddWithRange(ChartEntry entry, CellRange range)
		{
			// The range goes to the existing equal entry when there is one, and otherwise to entry
			// after it is appended.
			AddOrFindEqual(entry).AddRange(range);
		}

		internal void AddWithColumnArea(ChartEntry entry, int row, int column, int rowCount)
		{
			// Adds a one-column area of rowCount rows; row 10 with rowCount 4 covers rows 10 to 13
			// in that column.
			AddOrFindEqual(entry).AddArea(row, column, row + rowCount - 1, column);
		}

		/// <summary>
		/// When another entry equals this one except for ranges, entry is removed and range goes to
		/// the other one. When none does, nothing changes and range is not added anywhere. entry
		/// must be in the collection, because IndexOf is called on it.
		/// </summary>
		internal void MergeIntoEqual(ChartEntry entry, CellRange range)
		{
			int
				i;
			for (i = 0; i < entryCount; i++)
			{
				ChartEntry other = entries[i];
				if (other != entry && other.IsSameExceptRanges(entry))
				{
					RemoveAt(IndexOf(entry));
					other.AddRange(range);
					return;
				}
			}
		}

		/// <summary>
		/// If an equal entry exists, the passed entry is cleared and the existing one is returned,
		/// so callers must use the return value. Otherwise the passed entry is appended and
		/// returned.
		/// </summary>
		internal ChartEntry AddOrFindEqual(ChartEntry entry)
		{
			int
				i;
			for (i = 0; i < entryCount; i++)
			{
				ChartEntry other = entries[i];
				if (other.IsSameExceptRanges(entry))
				{
					entry.Clear();
					entry = other;
					break;
				}
			}
			if (i == entryCount)
				Add(entry);
			return entry;
		}

		/// <summary>
		/// Reads the fields in the order WriteRecords writes them: 16-bit flags, xWindow, yWindow,
		/// the drop-down object number, then a count that sizes a new array. ReadEntryRecord stores
		/// into that array without growing it, so the count must cover the entry records that
		/// follow.
		/// </summary>
		internal void ReadHeaderRecord(BiffRecordStream reader)
		{
			if (reader.Document.fne())
			{
				sheetFlags = (ValidationFlags)((BiffStreamBase)reader).ReadUInt16();
				xWindow = ((BiffStreamBase)reader).ReadInt32();
				yWindow = ((BiffStreamBase)reader).ReadInt32();
				dropDownObjectId = ((BiffStreamBase)reader).ReadInt32();
				int count = ((BiffStreamBase)reader).ReadInt32();
				entries = new ChartEntry[count];
			}
		}

		/// <summary>
		/// When the worksheet's ckb.fne() check holds, attributes and then children are read
		/// through a DataValidationsReader, and an element that yields no entries is reported
		/// corrupt. Otherwise the whole element is skipped.
		/// </summary>
		internal void ReadXml(StyleElementReader reader, bool flag)
		{
			DataValidationsReader state = new DataValidationsReader();
			state.Reader = reader;
			state.Validations = this;
			state.Option = flag;
			if (this.worksheet.ckb.fne())
			{
				state.Reader.ForEachAttribute(new SimpleCallback(state.OnAttribute));
				state.Reader.ReadChildren(new SimpleCallback(state.OnElement));
				if (this.entryCount < 1)
				{
					((XmlPartReader)state.Reader).FailCorrupt();
					return;
				}
			}
			else
				((XmlPartReader)state.Reader).SkipElement();
		}

		/// <summary>
		/// Nothing is written for an empty collection. xWindow | yWindow is nonzero exactly when
		/// either value is, so both window attributes are written together or not at all. count is
		/// the live entry count.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer)
		{
			int count = this.entryCount;
			if (count != 0)
			{
				writer.WriteStartElement("dataValidations");
				if ((this.xWindow | this.yWindow) != 0)
				{
					writer.WriteIntAttribute("xWindow", this.xWindow);
					writer.WriteIntAttribute("yWindow", this.yWindow);
				}

				writer.WriteIntAttribute("count", count);

				for (int i = 0; i < count; i++)
					this.entries[i].WriteXml(writer);
				writer.WriteEndElement();

			}
		}

		/// <summary>
		/// Appends at entryCount into the array sized by ReadHeaderRecord.
		/// </summary>
		internal void ReadEntryRecord(BiffRecordStream reader)
		{
			if (reader.Document.fne())
			{
				ChartEntry entry = new ChartEntry(this.worksheet);
				entry.ReadRecord(reader);
				this.entries[this.entryCount++] = entry;
			}
		}

		/// <summary>
		/// Each incoming entry's ranges are first removed from the entries already held, which can
		/// delete entries left empty. The incoming entry is then appended, or matched to an equal
		/// entry that absorbs its ranges, and the result announces a list change.
		/// </summary>
		internal void 뽔(List<ChartEntry> entries)
		{
			for (int count = entries.Count, i = 0; i < count; i++)
			{
				ChartEntry entry = entries[i];
				this.RemoveAreas(entry.GetRanges());
				ChartEntry merged = AddOrFindEqual(entry);
				if (merged != entry)
					merged.AddRangesOf(entry);
				merged.NotifyListChanged();
			}
		}

		internal void CollectIntersecting(CellRange range, ref List<ChartEntry> found)
		{
			for (int i = 0; i < entryCount; i++)
				entries[i].CollectIntersection(range, ref found);
		}

		/// <summary>
		/// The first entry that contains the active cell, is a List validation and has the in-cell
		/// dropdown on gets the drop-down shown at that cell. When no entry qualifies, an existing
		/// drop-down is hidden, or deleted when removeShape is true.
		/// </summary>
		internal void UpdateDropDown(bool removeShape)
		{
			if (this.entryCount != 0)
			{
				ActiveCellState selection = this.worksheet.activeSelection;
				IRange activeCell = selection.ActiveCell;
				int row = activeCell.Row;
				int column = activeCell.Column;
				for (int k = 0; k < this.entryCount; ++k)
				{
					ChartEntry entry = this.entries[k];
					if (entry.ContainsCell(row, column) &&
						entry.GetValidationType() == ValidationType.List &&
						entry.GetInCellDropdown())
					{
						this.GetOrCreateDropDownShape();

						// The button is 15 by 19 points, with its left edge one point right of the
						// column start. Its top is the larger of cellTop + 1 and cellTop +
						// rowHeight - 19. A 15-point row gives cellTop + 1, since -4 is smaller; a
						// 30-point row gives cellTop + 11, which puts the button's bottom on the
						// cell's bottom edge.
						double dropDownHeight = 19;

						double cellTop = selection.RowToPoints(row);
						double rowHeight = this.worksheet.GetRowHeightPoints(row);

						double belowTop = cellTop + 1;
						double top = Math.Max(belowTop,
												cellTop + (rowHeight - dropDownHeight));

						double dropDownWidth = 15;
						this.dropDownShape.GetClientAnchor().SetBounds(selection.ColumnToPoints(column) + 1, top, dropDownWidth, dropDownHeight);
						ObjRecord list = this.dropDownShape.Obj;
						if (list != null)
						{
							bool hasBlank;
							// The list object receives the entry's items and ItemCells and is
							// linked to the active cell before the shape is told that everything
							// changed.
							list.SetItems(entry.GetListItems(row, column, out hasBlank));
							list.SetItemValues(entry.ItemCells);
							this.worksheet.GetWorkbookSet();
							list.SetLinkedCell(row, column);
							this.dropDownShape.NotifyChanged(ShapeChange.All);
						}
						this.dropDownShape.SetVisible(true);
						this.dropDownShape.PoppedUp = ShapeFactory.ShapeImpl.GroupState.Popup;
						// Returning here skips the hiding code below, so only the first matching
						// entry is used.
						return;
					}
				}
			}

			// Reached when no entry applies. A shape that is found is deleted or hidden; if the
			// shape is still missing afterwards, the object number is forgotten and the window
			// values are reset.
			if (this.dropDownObjectId != -1)
			{
				if (this.dropDownShape == null)
					this.dropDownShape = this.worksheet.GetChartDrawing().FindByObjectNumber(this.dropDownObjectId);
				if (this.dropDownShape != null)
				{
					if (removeShape)
					{
						this.dropDownShape.Delete();
						this.dropDownShape = null;
					}
					else
					{
						this.dropDownShape.SetVisible(false);
						this.dropDownShape.PoppedUp = ShapeFactory.ShapeImpl.GroupState.None;
					}
				}

				if (this.dropDownShape == null)
				{
					this.dropDownObjectId = -1;
					this.xWindow = this.yWindow = 0;
				}
			}
		}

		/// <summary>
		/// Returns the cached shape or looks it up by object number. A failed lookup forgets the
		/// number and zeroes xWindow and yWindow, so later calls return null without searching.
		/// </summary>
		internal ShapeFactory.ShapeImpl GetDropDownShape()
		{
			if (this.dropDownShape != null)
				return this.dropDownShape;
			else if (this.dropDownObjectId != -1)
			{
				this.dropDownShape = this.worksheet.GetChartDrawing().FindByObjectNumber(this.dropDownObjectId);
				if (this.dropDownShape != null)
					return this.dropDownShape;

				this.dropDownObjectId = -1;
				this.xWindow = this.yWindow = 0;
			}
			return null;
		}

		internal bool IsDropDownShape(IShape shape)
		{
			return shape == this.dropDownShape;
		}

		/// <summary>
		/// Creates a list drop-down only when none is cached or found, and records its object
		/// number so later lookups find it.
		/// </summary>
		private ShapeFactory.ShapeImpl GetOrCreateDropDownShape()
		{
			this.GetDropDownShape();
			if (this.dropDownShape != null)
				return this.dropDownShape;
			this.dropDownShape = this.worksheet.GetChartDrawing().CreateListDropDown();
			this.dropDownObjectId = this.dropDownShape.ObjID;
			return this.dropDownShape;
		}

		/// <summary>
		/// Each area of range is checked against the entries in order. At the first intersecting
		/// entry whose 삾 test holds, AreaPassesValidation decides: success moves on to the next
		/// area and failure returns false. An intersecting entry that fails 삾 must pass
		/// ValidateAreas. True means no area failed.
		/// </summary>
		internal bool 뽔(CellRange range)
		{
			for (int areaCount = range.GetAreaCount(), areaIndex = 0; areaIndex < areaCount; ++areaIndex)
			{
				GridRect area = range.GetAreaRect(areaIndex);
				for (int i = 0; i < this.entryCount; ++i)
				{
					ChartEntry entry = this.entries[i];
					if (entry.Intersects(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn))
					{
						if (entry.삾(area))
						{
							if (this.worksheet.AreaPassesValidation(area, entry))
								break;
							return false;
						}
						if (!entry.ValidateAreas(area))
							return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes nothing for an empty collection. The header record (type 434) carries the 16-bit
		/// flags, the window values, the drop-down number and the number of entry records. That
		/// number is the sum, over all entries, of each entry's area count divided by 512 and
		/// rounded up: 1 or 512 areas give one record, 513 give two and 1200 give three. The
		/// entries then write their own records.
		/// </summary>
		internal void WriteRecords(BiffRecordStream writer)
		{
			if (this.entryCount != 0)
			{
				int
					recordCount = 0;
				for (int i = 0; i < this.entryCount; i++)
					recordCount += (this.entries[i].GetAreaCount() + 512 - 1) / 512;
				writer.BeginRecord((BiffRecordStream.RecordType)434);
				((BiffStreamBase)writer).WriteUInt16((int)(ushort)this.sheetFlags);
				writer.WriteInt32(this.xWindow);
				writer.WriteInt32(this.yWindow);
				writer.WriteInt32(this.dropDownObjectId);
				writer.WriteInt32(recordCount);
				writer.EndRecord();
				for (int j = 0; j < this.entryCount; j++)
					this.entries[j].WriteRecord(writer);
			}
		}

		internal void RegisterAll()
		{
			for (int i = 0; i < this.entryCount; ++i)
				this.entries[i].Register();
		}

		internal partial class ChartEntry
		{
			/// <summary>
			/// InvalidateCache only sets CachedSheetVersion to 0; CachedRow and CachedColumn are
			/// left as they are.
			/// </summary>
			internal int CachedRow;
			internal int CachedColumn;
			internal int CachedSheetVersion;
			internal bool HasBlankItems;
			internal string[] ErrorMessages;
			internal FormulaCore.CalcValue[] ItemCells;
			/// <summary>
			/// Bit layout: 0-3 validation type, 4-6 alert style, 7 explicit list, 8 ignore blank, 9
			/// set when the in-cell dropdown is off, 18 show input, 19 show error, 20-23 operator.
			/// </summary>
			private uint Flags;
			private string PromptTitle;
			private string ErrorTitle2;
			private string Prompt;
			private string ErrorMessage2;
			private FormulaCore.FormulaSlot Formula12;
			private FormulaCore.FormulaSlot Formula22;
			private AreaGrid Ranges;
			private Worksheet Owner;
			private FormulaCore.CalcValue ValueCache;

			/// <summary>
			/// The text fields start empty and both formula slots exist, so IsSameExceptRanges can
			/// call Equals and GetFormula without null checks. AreaGrid takes the column limit
			/// first, then the row limit.
			/// </summary>
			internal ChartEntry(Worksheet worksheet)
			{
				Owner = worksheet;
				Ranges = new AreaGrid(16383, 1048575);
				ErrorMessage2 = ErrorTitle2 = Prompt = PromptTitle = "";
				Formula12 = new FormulaCore.FormulaSlot();
				Formula22 = new FormulaCore.FormulaSlot();
			}

			internal ChartEntry(Worksheet worksheet, ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, FormulaCore.Formula2 formula1, FormulaCore.Formula2 formula2)
				: this(worksheet)
			{
				// 786688 is (1 << 19) | (1 << 18) | (1 << 8), so show error, show input and ignore
				// blank are on. Bit 9 is clear, so the in-cell dropdown is on. The type, alert and
				// operator fields start at 0 before the setters fill them.
				Flags = 786688u;
				SetValidationType(type);
				SetAlertStyle(alertStyle);
				SetOperator(validationOperator);
				CalcEngine formatNumberProvider = ((CellTable)worksheet).GetCalcEngine();
				Formula12.SetFormula(formatNumberProvider, formula1);
				Formula22.SetFormula(formatNumberProvider, formula2);
				// Runs after both formulas are set, since it inspects Formula12.
				UpdateExplicitList();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationAlertStyle GetAlertStyle()
			{
				// Reads bits 4 to 6; for Flags 0x35 the alert style is (0x35 >> 4) & 7 = 3.
				return (ValidationAlertStyle)((Flags >> 4) & 7u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetAlertStyle(ValidationAlertStyle value)
			{
				Flags = (Flags & ~(7u << 4)) | (((uint)value) << 4);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool GetInCellDropdown()
			{
				// Inverted: a clear bit 9 means the dropdown is shown.
				return (Flags & (1u << 9)) == 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetInCellDropdown(bool value)
			{
				if (value == false)
					Flags |= (1u << 9);
				else
					Flags &= ~(1u << 9);
				NotifyListChanged();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string GetErrorMessage()
			{
				return ErrorMessage2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetErrorMessage(string value)
			{
				ErrorMessage2 = 関.뽔(value);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string GetErrorTitle()
			{
				return ErrorTitle2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetErrorTitle(string value)
			{
				ErrorTitle2 = 関.뽔(value);
			}

			internal string GetFormula1Text(int row, int column)
			{
				return FormatFormula(Owner.cjn(), Formula12.GetFormula(), row, column, false);
			}

			internal string GetFormula2Text(int row, int column)
			{
				return FormatFormula(Owner.cjn(), Formula22.GetFormula(), row, column, false);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool GetIgnoreBlank()
			{
				return (Flags & (1u << 8)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetIgnoreBlank(bool value)
			{
				if (value)
					Flags |= (1u << 8);
				else
					Flags &= ~(1u << 8);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string GetInputMessage()
			{
				return Prompt;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetInputMessage(string value)
			{
				Prompt = 関.뽔(value);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string GetInputTitle()
			{
				return PromptTitle;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetInputTitle(string value)
			{
				PromptTitle = 関.뽔(value);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationOperator GetOperator()
			{
				return (ValidationOperator)((Flags >> 20) & 15u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetOperator(ValidationOperator value)
			{
				Flags = (Flags & ~(15u << 20)) | (((uint)value) << 20);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal AreaGrid GetRanges()
			{
				return Ranges;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool GetShowError()
			{
				return (Flags & (1u << 19)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetShowError(bool value)
			{
				if (value)
					Flags |= (1u << 19);
				else
					Flags &= ~(1u << 19);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool GetShowInput()
			{
				return (Flags & (1u << 18)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetShowInput(bool value)
			{
				if (value)
					Flags |= (1u << 18);
				else
					Flags &= ~(1u << 18);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsExplicitList()
			{
				return (Flags & (1u << 7)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetExplicitList(bool value)
			{
				if (value)
					Flags |= (1u << 7);
				else
					Flags &= ~(1u << 7);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationType GetValidationType()
			{
				return (ValidationType)(Flags & 15u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetValidationType(ValidationType value)
			{
				// NotifyListChanged acts only for List, so calling it both before and after the
				// change covers a switch away from List as well as a switch to List.
				NotifyListChanged();
				SetValidationTypeBits(value);
				NotifyListChanged();
			}

			internal void SetValidationTypeBits(ValidationType value)
			{
				// Don't call 쎒 in here since it calls 왦!
				Flags = (Flags & ~15u) | (uint)value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool HasRanges()
			{
				return Ranges.IsEmpty() == false;
			}

			internal void InvalidateCache()
			{
				CachedSheetVersion = 0;
			}

			internal void AddArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				// AreaGrid takes the column before the row, so the arguments are swapped from this
				// method's row-first order; RemoveArea, ContainsCell and CopyAreas do the same.
				Ranges.AddArea(firstColumn, firstRow, lastColumn, lastRow);
				NotifyListChanged();
			}

			internal void AddRange(CellRange range)
			{
				Ranges.AddRange(range);
				NotifyListChanged();
			}

			internal void AddRangesOf(ChartEntry other)
			{
				Ranges.UnionWith(other.Ranges);
				NotifyListChanged();
			}

			internal void UpdateExplicitList()
			{
				// The 윛 bit is set only for List validations whose first formula is of type 壔.TextConstant (a literal list).
				SetExplicitList(GetValidationType() == ValidationType.List &&
				   Formula12.GetFormula() is FormulaCore.TextConstant);
			}

			internal void NotifyListChanged()
			{
				// Only a List validation asks the worksheet for a layout pass.
				if (this.GetValidationType() == ValidationType.List)
					this.Owner.SetPrimaryLayoutPending();
			}

			internal void RemoveArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				Ranges.RemoveArea(firstColumn, firstRow, lastColumn, lastRow);
				NotifyListChanged();
			}

			internal void RemoveAreas(AreaGrid areas)
			{
				Ranges.ExceptWith(areas);
				NotifyListChanged();
			}

			internal bool 삾(CellRange range)
			{
				return Ranges.Intersects(range);
			}

			internal bool 삾(GridRect area)
			{
				return Ranges.Intersects(area);
			}

			internal bool ContainsCell(int row, int column)
			{
				return Ranges.Contains(column, row);
			}

			/// <summary>
			/// Copies the flags and texts, then each formula that is non-null in the source. With a
			/// translator, the formula is translated and the target engine's parse is ended after
			/// each copy; without one, the same formula object is shared. A null source formula
			/// leaves this entry's slot as it was, and ranges are copied only when copyRanges is
			/// true.
			/// </summary>
			internal void CopyFrom(FormulaCore.CopyContext translator, ChartEntry source, bool copyRanges)
			{
				Flags = source.Flags;
				PromptTitle = source.PromptTitle;
				ErrorTitle2 = source.ErrorTitle2;
				Prompt = source.Prompt;
				ErrorMessage2 = source.ErrorMessage2;

				CalcEngine formatNumberProvider = ((CellTable)Owner).GetCalcEngine();
				FormulaCore.Formula2 formula = source.Formula12.GetFormula();
				if (formula != null)
				{
					if (translator != null)
					{
						this.Formula12.SetFormula(formatNumberProvider, translator.CopyFormula(formula, 0, 0, 0, 0, FormulaScope.Default, this.Owner, false));
						translator.GetTargetEngine().EndParse();
					}
					else
						this.Formula12.SetFormula(formatNumberProvider, formula);
				}
				formula = source.Formula22.GetFormula();
				if (formula != null)
				{
					if (translator != null)
					{
						Formula22.SetFormula(formatNumberProvider, translator.CopyFormula(formula, 0, 0, 0, 0, FormulaScope.Default, Owner, false));
						translator.GetTargetEngine().EndParse();
					}
					else
						Formula22.SetFormula(formatNumberProvider, formula);
				}

				if (copyRanges)
					Ranges.쎒(source.Ranges);
				NotifyListChanged();
			}

			/// <summary>
			/// The clone gets the flags, the texts and the same formula objects, but starts with
			/// empty Ranges.
			/// </summary>
			internal ChartEntry Clone()
			{
				ChartEntry
					clone = new ChartEntry(Owner);
				clone.Flags = Flags;
				clone.PromptTitle = PromptTitle;
				clone.ErrorTitle2 = ErrorTitle2;
				clone.Prompt = Prompt;
				clone.ErrorMessage2 = ErrorMessage2;

				CalcEngine formatNumberProvider = ((CellTable)Owner).GetCalcEngine();
				clone.Formula12.SetFormula(formatNumberProvider, Formula12.GetFormula());
				clone.Formula22.SetFormula(formatNumberProvider, Formula22.GetFormula());

				clone.NotifyListChanged();

				return clone;
			}

			internal void CopyAreas(ChartEntry source, int srcFirstRow, int srcFirstColumn, int srcLastRow, int srcLastColumn, int dstFirstRow, int dstFirstColumn, int dstLastRow, int dstLastColumn)
			{
				Ranges.PasteFrom(source.Ranges, srcFirstColumn, srcFirstRow, srcLastColumn, srcLastRow, dstFirstColumn, dstFirstRow, dstLastColumn, dstLastRow, 16383, 1048575);
				NotifyListChanged();
			}

			internal void OffsetAreas(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
			{
				// MoveBlock's result replaces Ranges rather than editing it in place.
				Ranges = Ranges.MoveBlock(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				NotifyListChanged();
			}

			internal bool IsSameExceptRanges(ChartEntry other)
			{
				// If the validations are the same except for ranges then return true.
				return (Flags == other.Flags &&
						Formula12.GetFormula() == other.Formula12.GetFormula() &&
						Formula22.GetFormula() == other.Formula22.GetFormula() &&
						Prompt.Equals(other.Prompt) &&
						PromptTitle.Equals(other.PromptTitle) &&
						ErrorMessage2.Equals(other.ErrorMessage2) &&
						ErrorTitle2.Equals(other.ErrorTitle2));
			}

			/// <summary>
			/// Compares only the type, alert style, operator and both formulas; the texts and the
			/// other flag bits are ignored.
			/// </summary>
			internal bool IsSame(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, FormulaCore.Formula2 formula1, FormulaCore.Formula2 formula2)
			{
				// Test whether we are the same.
				return (this.GetValidationType() == type &&
						this.GetAlertStyle() == alertStyle &&
						this.GetOperator() == validationOperator &&
						this.Formula12.GetFormula() == formula1 &&
						this.Formula22.GetFormula() == formula2);
			}

			internal void AdjustFormulas(FormulaCore.FormulaAdjuster context, ref AreaGrid processed)
			{
				FormulaCore.Formula2
					first = Formula12.GetFormula(),
					second = Formula22.GetFormula();
				CalcEngine formatNumberProvider = ((CellTable)Owner).GetCalcEngine();
				// Formulas that 퉫 marks (a relative reference) are adjusted one block of context.dld
				// rows at a time, and each block whose result differs is split into its own entry.
				if ((first != null && first.HasRelativeReferences()) || (second != null && second.HasRelativeReferences()))
				{
					// pending starts as a copy of this entry's ranges, cut down to the cells that
					// no earlier entry has processed.
					AreaGrid
						pending = new AreaGrid(16383, 1048575);
					pending.쎒(this.Ranges);
					bool
						changed = false;
					if (ReferenceEquals(processed, null))
					{
						processed = new AreaGrid(16383, 1048575);
						processed.AddArea(0, 0, 16383, 1048575);
					}
					else
						pending.IntersectWith(processed);
					AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(pending);
					CommentCollection validations = Owner.comments;
					while (cursor.MoveNext())
					{
						GridRect area;
						cursor.GetCurrent(out area);
						for (int column = area.MinColumn; column <= area.MaxColumn; ++column)
						{
							// Rows advance in steps of context.dld, so rows 0 to 9 with a step of
							// 4 are visited at 0, 4 and 8. The first formula is adjusted over the
							// rows left in the area, the second over context.dld rows.
							for (int row = area.MinRow; row <= area.MaxRow; row += context.dld)
							{
								FormulaCore.Formula2
									newFirst = AdjustFormula(first, row, column, area.MaxRow - row + 1, context),
									newSecond = AdjustFormula(second, row, column, context.dld, context);
								// A block is split off only when an adjusted formula is a
								// different object. The clone gets the new formulas, the block's
								// rows in this column leave this entry, and AddWithColumnArea
								// places the clone, possibly merging it into an equal entry.
								if (newFirst != first || newSecond != second)
								{
									if (!changed)
									{
										// NotifyChanged runs only once per call, before the first change is
										// made.
										NotifyChanged();
										changed = true;
									}
									ChartEntry copy = Clone();
									copy.Formula12.SetFormula(formatNumberProvider, newFirst);
									copy.Formula22.SetFormula(formatNumberProvider, newSecond);
									RemoveArea(row, column, row + context.dld - 1, column);
									validations.AddWithColumnArea(copy, row, column, context.dld);
								}
							}
						}
					}
					// Removing pending from processed keeps later entries from adjusting these
					// cells again.
					processed.ExceptWith(pending);
				}
				else
				{
					// Without relative references, each formula is adjusted once for the whole
					// entry, and the slots are rewritten only when either result differs.
					first = AdjustFormula(first, context);
					second = AdjustFormula(second, context);
					if (!(first == Formula12.GetFormula() && second == Formula22.GetFormula()))
					{
						NotifyChanged();
						Formula12.SetFormula(formatNumberProvider, first);
						Formula22.SetFormula(formatNumberProvider, second);
					}
				}
			}
		}
	}
}
