using System;
using System.Collections.Generic;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class Worksheet : 戅, IWorksheet, 豱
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
		private int xWindow;
		private int 숨;
		private int 식;
		private ShapeFactory.ShapeImpl 쎒;
		private int 쑇;
		private ChartEntry[] 쓼;
		private Worksheet 얱;

		internal CommentCollection(Worksheet worksheet)
		{
			this.얱 = worksheet;
			sheetFlags = ValidationFlags.Third;
			// -1 means no drop-down shape object id is known; 쎒 holds the resolved shape when
			// there is one.
			식 = -1;
		}

		internal void 셳()
		{
			for (int i = 0; i < 쑇; i++)
				쓼[i].쓼();
		}

		internal void 삾(ChartEntry entry)
		{
			if (쓼 is null || 쑇 == 쓼.Length)
			{
				// The entry array grows by 1.7 times with a floor of 3, so a count of 10 grows the
				// array to 17 slots.
				ChartEntry[] grown = new ChartEntry[System.Math.Max(3, 쑇 * 17 / 10)];
				if (쓼 != null)
					global::ArrayUtil.Copy(쓼, grown, 쑇);
				쓼 = grown;
			}
			쓼[쑇++] = entry;
		}

		internal void 쀉(ShapeFactory.ShapeImpl shape)
		{
			if (쎒 == shape)
				쎒 = null;
		}

		internal bool 뽔(ShapeFactory.ShapeImpl shape)
		{
			bool flag = false;
			if (this.식 == shape.ObjID && 쎒 == null)
			{
				쎒 = shape;
				flag = true;
			}
			return flag;
		}

		internal void 쀉(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				entry.쀉(firstRow, firstColumn, lastRow, lastColumn);
				if (!entry.얱())
				{
					// Removing an entry shifts the later entries down, so the index steps back to
					// revisit the same slot.
					뽔(i);
					i--;
				}
			}
		}

		internal void 뽔(AreaGrid areas)
		{
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				entry.뽔(areas);
				if (!entry.얱())
				{
					뽔(i);
					i--;
				}
			}
		}

		internal void 뽔(Worksheet worksheet)
		{
			while (쑇 != 0)
				쓼[--쑇].Clear();
		}

		internal void 뽔(CommentCollection source)
		{
			sheetFlags = source.sheetFlags;
			xWindow = source.xWindow;
			숨 = source.숨;
			식 = source.식;
			쓼 = new ChartEntry[source.쑇];
			if (source.쑇 != 0)
			{
				// The whole sheet as the source and target area, rows 0 to 1048575 and columns 0
				// to 16383, so the copied formulas keep their references.
				GridRect wholeSheet = new GridRect(0, 0, 1048575, 16383);
				壔.䶄 translator = new 壔.䶄(source.얱, this.얱, false, wholeSheet, wholeSheet, true, false);
				for (int i = 0; i < source.쑇; i++)
				{
					쓼[i] = new ChartEntry(this.얱);
					쓼[i].뽔(translator, source.쓼[i], true);
					쑇++;
				}
			}
		}

		internal void 뽔(壔.䶄 translator, CommentCollection source, int srcFirstRow, int srcFirstColumn, int srcLastRow, int srcLastColumn, int dstFirstRow, int dstFirstColumn, int dstLastRow, int dstLastColumn)
		{
			int
				count = source.쑇;
			if (count != 0)
			{
				if (translator == null)
					translator = new 壔.䶄(source.얱, this.얱, false, new GridRect(srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn), new GridRect(dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn), false, false);
				for (int i = 0; i < count; ++i)
				{
					ChartEntry entry = source.쓼[i];
					if (entry.Intersects(srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn))
					{
						ChartEntry target = entry;
						// When copying within the same collection the entry itself is moved;
						// otherwise a translated copy is added to this collection first.
						if (source != this)
						{
							target = new ChartEntry(this.얱);
							target.뽔(translator, entry, false);
							삾(target);
						}
						target.뽔(entry, srcFirstRow, srcFirstColumn, srcLastRow, srcLastColumn, dstFirstRow, dstFirstColumn, dstLastRow, dstLastColumn);
					}
				}
			}
		}

		internal int 쀉(ChartEntry entry)
		{
			int
				i = 0;
			// There is no bounds check: the entry must be in the array, or the loop runs past 쑇
			// and throws.
			for (;; i++)
				if (entry == 쓼[i])
					return i;
		}

		internal void 뽔(int index)
		{
			쓼[index].Clear();
			if (index + 1 < 쑇)
				global::ArrayUtil.Copy(쓼, index + 1, 쓼, index, 쑇 - (index + 1));
			쓼[--쑇] = null;
		}

		internal void 쀉(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
		{
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				entry.쀉(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				if (!entry.얱())
				{
					뽔(i);
					i--;
				}
			}
		}

		internal void 뽔(壔.䳏 context)
		{
			AreaGrid
				processed = null;
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				entry.뽔(context, ref processed);
				if (!entry.얱())
				{
					뽔(i);
					i--;
				}
			}
		}

		internal ChartEntry 뽔(CellRange range, out bool contained)
		{
			contained = true;
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				if (entry.Intersects(range))
				{
					contained = entry.삾(range);
					return entry;
				}
			}
			return null;
		}

		internal void 뽔(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
		{
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				entry.ShiftRanges(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				if (!entry.얱())
				{
					뽔(i);
					i--;
				}
			}
		}

		internal bool 뽔(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < 쑇; ++i)
				if (쓼[i].Intersects(firstRow, firstColumn, lastRow, lastColumn))
					return true;
			return false;
		}

		internal bool 쀉(CellRange range)
		{
			bool
				flag = true;
			for (int i = 0; i < 쑇; i++)
			{
				ChartEntry entry = 쓼[i];
				if (entry.Intersects(range) && !entry.삾(range))
					flag = false;
			}
			return flag;
		}

		internal void 쀉(ChartEntry entry, CellRange range)
		{
			뽔(entry).셳(range);
		}

		internal void 뽔(ChartEntry entry, int row, int column, int rowCount)
		{
			뽔(entry).삾(row, column, row + rowCount - 1, column);
		}

		internal void 뽔(ChartEntry entry, CellRange range)
		{
			int
				i;
			for (i = 0; i < 쑇; i++)
			{
				ChartEntry other = 쓼[i];
				if (other != entry && other.뽔(entry))
				{
					// An entry with the same settings already exists, so this one is removed and
					// its range is merged into the other.
					뽔(쀉(entry));
					other.셳(range);
					return;
				}
			}
		}

		internal ChartEntry 뽔(ChartEntry entry)
		{
			int
				i;
			for (i = 0; i < 쑇; i++)
			{
				ChartEntry other = 쓼[i];
				if (other.뽔(entry))
				{
					// A duplicate is released and the existing entry is returned, so callers must
					// use the returned entry rather than the one passed in.
					entry.Clear();
					entry = other;
					break;
				}
			}
			if (i == 쑇)
				삾(entry);
			return entry;
		}

		internal void 삾(BiffRecordStream reader)
		{
			if (reader.Document.fne())
			{
				sheetFlags = (ValidationFlags)((BiffStreamBase)reader).ReadUInt16();
				xWindow = ((BiffStreamBase)reader).ReadInt32();
				숨 = ((BiffStreamBase)reader).ReadInt32();
				식 = ((BiffStreamBase)reader).ReadInt32();
				int count = ((BiffStreamBase)reader).ReadInt32();
				// Only sizes the array; the entries are filled in by later records, each advancing
				// 쑇.
				쓼 = new ChartEntry[count];
			}
		}

		internal void 뽔(StyleElementReader reader, bool flag)
		{
			DataValidationsReader state = new DataValidationsReader();
			state.Reader = reader;
			state.Validations = this;
			state.Option = flag;
			if (this.얱.ckb.fne())
			{
				state.Reader.ForEachAttribute(new SimpleCallback(state.OnAttribute));
				state.Reader.ReadChildren(new SimpleCallback(state.OnElement));
				// With no validations read, the element is skipped rather than kept.
				if (this.쑇 < 1)
				{
					((XmlPartReader)state.Reader).FailCorrupt();
					return;
				}
			}
			else
				((XmlPartReader)state.Reader).SkipElement();
		}

		internal void 뽔(XmlPartWriter writer)
		{
			int count = this.쑇;
			if (count != 0)
			{
				writer.WriteStartElement("dataValidations");
				// The window offsets are written only when either one is nonzero.
				if ((this.xWindow | this.숨) != 0)
				{
					writer.WriteIntAttribute("xWindow", this.xWindow);
					writer.WriteIntAttribute("yWindow", this.숨);
				}

				writer.WriteIntAttribute("count", count);

				for (int i = 0; i < count; i++)
					this.쓼[i].WriteXml(writer);
				writer.WriteEndElement();

			}
		}

		internal void 쀉(BiffRecordStream reader)
		{
			if (reader.Document.fne())
			{
				ChartEntry entry = new ChartEntry(this.얱);
				entry.ReadRecord(reader);
				this.쓼[this.쑇++] = entry;
			}
		}

		internal void 뽔(List<ChartEntry> entries)
		{
			for (int count = entries.Count, i = 0; i < count; i++)
			{
				ChartEntry entry = entries[i];
				this.뽔(entry.줺());
				ChartEntry merged = 뽔(entry);
				if (merged != entry)
					merged.쀉(entry);
				merged.쎒();
			}
		}

		internal void 뽔(CellRange range, ref List<ChartEntry> found)
		{
			for (int i = 0; i < 쑇; i++)
				쓼[i].CollectIntersection(range, ref found);
		}

		internal void 뽔(bool removeShape)
		{
			if (this.쑇 != 0)
			{
				ActiveCellState selection = this.얱.activeSelection;
				IRange activeCell = selection.ActiveCell;
				int row = activeCell.Row;
				int column = activeCell.Column;
				for (int k = 0; k < this.쑇; ++k)
				{
					ChartEntry entry = this.쓼[k];
					// The drop-down is shown only for a List validation at the active cell whose
					// in-cell drop-down bit 9 is clear.
					if (entry.쀉(row, column) &&
						entry.왦() == ValidationType.List &&
						entry.츭())
					{
						this.쀉();

						double dropDownHeight = 19;

						double cellTop = selection.RowToPoints(row);
						double rowHeight = this.얱.GetRowHeightPoints(row);

						double belowTop = cellTop + 1;
						// A 19-point drop-down sits at the bottom of the cell, but never above 1
						// point below the cell top; a 15-point row gives max(top+1, top-4) =
						// top+1.
						double top = Math.Max(belowTop,
												cellTop + (rowHeight - dropDownHeight));

						double dropDownWidth = 15;
						this.쎒.GetClientAnchor().SetBounds(selection.ColumnToPoints(column) + 1, top, dropDownWidth, dropDownHeight);
						ObjRecord list = this.쎒.Obj;
						if (list != null)
						{
							bool hasBlank;
							list.SetItems(entry.GetListItems(row, column, out hasBlank));
							list.SetItemValues(entry.ItemCells);
							this.얱.GetWorkbookSet();
							list.SetLinkedCell(row, column);
							this.쎒.NotifyChanged(ShapeChange.All);
						}
						this.쎒.SetVisible(true);
						this.쎒.PoppedUp = ShapeFactory.ShapeImpl.GroupState.Popup;
						return;
					}
				}
			}

			// Reached when no list validation covers the active cell, so any existing drop-down is
			// hidden, or deleted when removeShape is set.
			if (this.식 != -1)
			{
				if (this.쎒 == null)
					this.쎒 = this.얱.GetChartDrawing().FindByObjectNumber(this.식);
				if (this.쎒 != null)
				{
					if (removeShape)
					{
						this.쎒.Delete();
						this.쎒 = null;
					}
					else
					{
						this.쎒.SetVisible(false);
						this.쎒.PoppedUp = ShapeFactory.ShapeImpl.GroupState.None;
					}
				}

				// The shape id cannot be resolved, so the id and window offsets are reset to keep
				// them from pointing at a missing shape.
				if (this.쎒 == null)
				{
					this.식 = -1;
					this.xWindow = this.숨 = 0;
				}
			}
		}

		internal ShapeFactory.ShapeImpl 삾()
		{
			if (this.쎒 != null)
				return this.쎒;
			else if (this.식 != -1)
			{
				this.쎒 = this.얱.GetChartDrawing().FindByObjectNumber(this.식);
				if (this.쎒 != null)
					return this.쎒;

				this.식 = -1;
				this.xWindow = this.숨 = 0;
			}
			return null;
		}

		internal bool 뽔(IShape shape)
		{
			return shape == this.쎒;
		}

		private ShapeFactory.ShapeImpl 쀉()
		{
			this.삾();
			if (this.쎒 != null)
				return this.쎒;
			// No shape exists yet, so one is created and its object id is remembered for later
			// lookups.
			this.쎒 = this.얱.GetChartDrawing().CreateListDropDown();
			this.식 = this.쎒.ObjID;
			return this.쎒;
		}

		internal bool 뽔(CellRange range)
		{
			for (int areaCount = range.GetAreaCount(), areaIndex = 0; areaIndex < areaCount; ++areaIndex)
			{
				GridRect area = range.삾(areaIndex);
				for (int i = 0; i < this.쑇; ++i)
				{
					ChartEntry entry = this.쓼[i];
					if (entry.Intersects(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn))
					{
						// If the area lies wholly in this entry, the owner decides whether it is
						// allowed; otherwise a partial overlap fails unless 쀉 allows it.
						if (entry.삾(area))
						{
							if (this.얱.뽔(area, entry))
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

		internal void 뽔(BiffRecordStream writer)
		{
			if (this.쑇 != 0)
			{
				int
					recordCount = 0;
				for (int i = 0; i < this.쑇; i++)
					recordCount += (this.쓼[i].GetAreaCount() + 512 - 1) / 512;
				writer.BeginRecord((BiffRecordStream.RecordType)434);
				((BiffStreamBase)writer).WriteUInt16((int)(ushort)this.sheetFlags);
				writer.WriteInt32(this.xWindow);
				writer.WriteInt32(this.숨);
				writer.WriteInt32(this.식);
				writer.WriteInt32(recordCount);
				writer.EndRecord();
				for (int j = 0; j < this.쑇; j++)
					this.쓼[j].WriteRecord(writer);
			}
		}

		internal void 뽔()
		{
			for (int i = 0; i < this.쑇; ++i)
				this.쓼[i].Register();
		}

		internal partial class ChartEntry
		{
			internal int CachedRow;
			internal int CachedColumn;
			internal int CachedSheetVersion;
			internal bool HasBlankItems;
			internal string[] ErrorMessages;
			internal 壔.匬[] ItemCells;
			private uint Flags;
			private string PromptTitle;
			private string ErrorTitle2;
			private string Prompt;
			private string ErrorMessage2;
			private 壔.凂 Formula12;
			private 壔.凂 Formula22;
			private AreaGrid Ranges;
			private Worksheet Owner;
			private 壔.匬 ValueCache;

			internal ChartEntry(Worksheet worksheet)
			{
				Owner = worksheet;
				Ranges = new AreaGrid(16383, 1048575);
				ErrorMessage2 = ErrorTitle2 = Prompt = PromptTitle = "";
				Formula12 = new 壔.凂();
				Formula22 = new 壔.凂();
			}

			internal ChartEntry(Worksheet worksheet, ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, 壔.Formula2 formula1, 壔.Formula2 formula2)
				: this(worksheet)
			{
				// Sets the bits that the accessors of this class read: 8 (쀉 bool), 18 (쟐) and 19
				// (종), with bit 9 clear so the drop-down is shown.
				Flags = 786688u;
				삾(type);
				쀉(alertStyle);
				쀉(validationOperator);
				CalcEngine formatNumberProvider = ((戅)worksheet).뽔();
				Formula12.뽔(formatNumberProvider, formula1);
				Formula22.뽔(formatNumberProvider, formula2);
				쑇();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationAlertStyle 컢()
			{
				// Bits 4 to 6 of Flags hold the alert style, bits 0 to 3 the type, and bits 20 to
				// 23 the operator.
				return (ValidationAlertStyle)((Flags >> 4) & 7u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 쀉(ValidationAlertStyle value)
			{
				Flags = (Flags & ~(7u << 4)) | (((uint)value) << 4);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 츭()
			{
				return (Flags & (1u << 9)) == 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 숨(bool value)
			{
				if (value == false)
					Flags |= (1u << 9);
				else
					Flags &= ~(1u << 9);
				쎒();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 쵸()
			{
				return ErrorMessage2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 셳(string value)
			{
				ErrorMessage2 = 関.뽔(value);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 쳃()
			{
				return ErrorTitle2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 삾(string value)
			{
				ErrorTitle2 = 関.뽔(value);
			}

			internal string 셳(int row, int column)
			{
				return FormatFormula(Owner.cjn(), Formula12.뽔(), row, column, false);
			}

			internal string 삾(int row, int column)
			{
				return FormatFormula(Owner.cjn(), Formula22.뽔(), row, column, false);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 찎()
			{
				return (Flags & (1u << 8)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 셳(bool value)
			{
				if (value)
					Flags |= (1u << 8);
				else
					Flags &= ~(1u << 8);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 쭙()
			{
				return Prompt;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 쀉(string value)
			{
				Prompt = 関.뽔(value);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 쪤()
			{
				return PromptTitle;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 뽔(string value)
			{
				PromptTitle = 関.뽔(value);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationOperator 짯()
			{
				return (ValidationOperator)((Flags >> 20) & 15u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 쀉(ValidationOperator value)
			{
				Flags = (Flags & ~(15u << 20)) | (((uint)value) << 20);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal AreaGrid 줺()
			{
				return Ranges;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 종()
			{
				return (Flags & (1u << 19)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 삾(bool value)
			{
				if (value)
					Flags |= (1u << 19);
				else
					Flags &= ~(1u << 19);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 쟐()
			{
				return (Flags & (1u << 18)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 쀉(bool value)
			{
				if (value)
					Flags |= (1u << 18);
				else
					Flags &= ~(1u << 18);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 윛()
			{
				return (Flags & (1u << 7)) != 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 뽔(bool value)
			{
				if (value)
					Flags |= (1u << 7);
				else
					Flags &= ~(1u << 7);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationType 왦()
			{
				return (ValidationType)(Flags & 15u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 삾(ValidationType value)
			{
				// 쎒 is called both before and after the type changes, so the owner is notified
				// when the type moves into or out of List.
				쎒();
				쀉(value);
				쎒();
			}

			internal void 쀉(ValidationType value)
			{
				// Don't call 쎒 in here since it calls 왦!
				Flags = (Flags & ~15u) | (uint)value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 얱()
			{
				return Ranges.숨() == false;
			}

			internal void 쓼()
			{
				CachedSheetVersion = 0;
			}

			internal void 삾(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				Ranges.식(firstColumn, firstRow, lastColumn, lastRow);
				쎒();
			}

			internal void 셳(CellRange range)
			{
				Ranges.쎒(range);
				쎒();
			}

			internal void 쀉(ChartEntry other)
			{
				Ranges.쑇(other.Ranges);
				쎒();
			}

			internal void 쑇()
			{
				// The 윛 bit is set only for List validations whose first formula is of type 壔.TextConstant (a literal list).
				뽔(왦() == ValidationType.List &&
				   Formula12.뽔() is 壔.TextConstant);
			}

			internal void 쎒()
			{
				if (this.왦() == ValidationType.List)
					this.Owner.SetPrimaryLayoutPending();
			}

			internal void 쀉(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				Ranges.쀉(firstColumn, firstRow, lastColumn, lastRow);
				쎒();
			}

			internal void 뽔(AreaGrid areas)
			{
				Ranges.뽔(areas);
				쎒();
			}

			internal bool 삾(CellRange range)
			{
				return Ranges.숨(range);
			}

			internal bool 삾(GridRect area)
			{
				return Ranges.셳(area);
			}

			internal bool 쀉(int row, int column)
			{
				return Ranges.쀉(column, row);
			}

			internal void 뽔(壔.䶄 translator, ChartEntry source, bool copyRanges)
			{
				Flags = source.Flags;
				PromptTitle = source.PromptTitle;
				ErrorTitle2 = source.ErrorTitle2;
				Prompt = source.Prompt;
				ErrorMessage2 = source.ErrorMessage2;

				CalcEngine formatNumberProvider = ((戅)Owner).뽔();
				壔.Formula2 formula = source.Formula12.뽔();
				if (formula != null)
				{
					if (translator != null)
					{
						this.Formula12.뽔(formatNumberProvider, translator.뽔(formula, 0, 0, 0, 0, 矰.쀉, this.Owner, false));
						translator.얱().EndParse();
					}
					else
						this.Formula12.뽔(formatNumberProvider, formula);
				}
				formula = source.Formula22.뽔();
				if (formula != null)
				{
					if (translator != null)
					{
						Formula22.뽔(formatNumberProvider, translator.뽔(formula, 0, 0, 0, 0, 矰.쀉, Owner, false));
						translator.얱().EndParse();
					}
					else
						Formula22.뽔(formatNumberProvider, formula);
				}

				if (copyRanges)
					Ranges.쎒(source.Ranges);
				쎒();
			}

			internal ChartEntry 식()
			{
				ChartEntry
					clone = new ChartEntry(Owner);
				clone.Flags = Flags;
				clone.PromptTitle = PromptTitle;
				clone.ErrorTitle2 = ErrorTitle2;
				clone.Prompt = Prompt;
				clone.ErrorMessage2 = ErrorMessage2;

				CalcEngine formatNumberProvider = ((戅)Owner).뽔();
				clone.Formula12.뽔(formatNumberProvider, Formula12.뽔());
				clone.Formula22.뽔(formatNumberProvider, Formula22.뽔());

				clone.쎒();

				return clone;
			}

			internal void 뽔(ChartEntry source, int srcFirstRow, int srcFirstColumn, int srcLastRow, int srcLastColumn, int dstFirstRow, int dstFirstColumn, int dstLastRow, int dstLastColumn)
			{
				Ranges.뽔(source.Ranges, srcFirstColumn, srcFirstRow, srcLastColumn, srcLastRow, dstFirstColumn, dstFirstRow, dstLastColumn, dstLastRow, 16383, 1048575);
				쎒();
			}

			internal void 쀉(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowCount, int columnCount)
			{
				Ranges = Ranges.쀉(firstRow, firstColumn, lastRow, lastColumn, rowCount, columnCount);
				쎒();
			}

			internal bool 뽔(ChartEntry other)
			{
				// If the validations are the same except for ranges then return true.
				return (Flags == other.Flags &&
						Formula12.뽔() == other.Formula12.뽔() &&
						Formula22.뽔() == other.Formula22.뽔() &&
						Prompt.Equals(other.Prompt) &&
						PromptTitle.Equals(other.PromptTitle) &&
						ErrorMessage2.Equals(other.ErrorMessage2) &&
						ErrorTitle2.Equals(other.ErrorTitle2));
			}

			internal bool 쀉(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, 壔.Formula2 formula1, 壔.Formula2 formula2)
			{
				// Test whether we are the same.
				return (this.왦() == type &&
						this.컢() == alertStyle &&
						this.짯() == validationOperator &&
						this.Formula12.뽔() == formula1 &&
						this.Formula22.뽔() == formula2);
			}

			internal void 뽔(壔.䳏 context, ref AreaGrid processed)
			{
				壔.Formula2
					first = Formula12.뽔(),
					second = Formula22.뽔();
				CalcEngine formatNumberProvider = ((戅)Owner).뽔();
				// Formulas that 퉫 marks (a relative reference) are adjusted one block of context.dld
				// rows at a time, and each block whose result differs is split into its own entry.
				if ((first != null && first.퉫()) || (second != null && second.퉫()))
				{
					AreaGrid
						pending = new AreaGrid(16383, 1048575);
					pending.쎒(this.Ranges);
					bool
						changed = false;
					if (ReferenceEquals(processed, null))
					{
						processed = new AreaGrid(16383, 1048575);
						processed.식(0, 0, 16383, 1048575);
					}
					else
						pending.삾(processed);
					AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(pending);
					CommentCollection validations = Owner.comments;
					while (cursor.삾())
					{
						GridRect area;
						cursor.뽔(out area);
						for (int column = area.MinColumn; column <= area.MaxColumn; ++column)
						{
							for (int row = area.MinRow; row <= area.MaxRow; row += context.dld)
							{
								壔.Formula2
									newFirst = AdjustFormula(first, row, column, area.MaxRow - row + 1, context),
									newSecond = AdjustFormula(second, row, column, context.dld, context);
								if (newFirst != first || newSecond != second)
								{
									if (!changed)
									{
										// NotifyChanged runs only once per call, before the first change is
										// made.
										NotifyChanged();
										changed = true;
									}
									ChartEntry copy = 식();
									copy.Formula12.뽔(formatNumberProvider, newFirst);
									copy.Formula22.뽔(formatNumberProvider, newSecond);
									쀉(row, column, row + context.dld - 1, column);
									validations.뽔(copy, row, column, context.dld);
								}
							}
						}
					}
					processed.뽔(pending);
				}
				else
				{
					first = AdjustFormula(first, context);
					second = AdjustFormula(second, context);
					if (!(first == Formula12.뽔() && second == Formula22.뽔()))
					{
						NotifyChanged();
						Formula12.뽔(formatNumberProvider, first);
						Formula22.뽔(formatNumberProvider, second);
					}
				}
			}
		}
	}
}
