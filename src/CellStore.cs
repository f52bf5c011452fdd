/*
 * Stores one column's cells as a list of Segments, each covering a run of consecutive rows of one
 * CellKind whose values sit from DataOffset onward in a pool for that kind: DoubleValues for
 * numbers, Cells (with the parallel CellSlots) for formulas, and IntValues for string indexes and
 * encoded codes. Segment methods turn a row into an offset (row - FirstIndex) and then a data
 * index (DataOffset + offset), clipping any requested row range to the segment before reading,
 * summing, visiting, clearing or freeing. Formula cells refer by CellIndex to ChainLink records
 * whose Start and End rows bound the cells attached to them. ChainLink packs its small state into
 * one Flags byte and keeps Cursor between Start - 1 and End. ChainLink.FreeList recycles link
 * slots through a free list threaded through the child links, with slot 0 reserved as the empty
 * marker, and Probe carries one cell's value of any kind for copying or conversion.
 */
using System;
using System.Diagnostics;

internal partial class CellColumn {
	internal partial struct ChainLink {
		/// <summary>
		/// Converts the link's Start and End rows into offsets within the segment, so the whole
		/// span Start..End must lie inside that one segment. Each formula cell in the span is
		/// re-attached to linkIndex; Compact relies on this after moving a link to a new slot.
		/// </summary>
		internal void DetachCells(int linkIndex, int segmentIndex) {
			Segment segment = Owner.Segments.Storage[segmentIndex];
			ChainLink[] links = Owner.ChainLinks();
			Worksheet.ArrayGuard[] cells = Owner.Cells.Items;
			int index = Start - segment.FirstIndex;
			int last = End - segment.FirstIndex;
			// Clears the dirty bit before the cells are re-attached.
			this.SetDirty(false);
			while (index <= last) {
				cells[segment.DataOffset + index++].Attach(links, linkIndex);
			}
		}

		/// <summary>
		/// With ConditionalAttribute, calls to this empty method are dropped by the compiler unless
		/// DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		internal void Validate() { }

		internal bool NeedsUpdate() { return this.GetDirty(); }
		internal void MarkDirty() { this.SetDirty(true); }

		/// <summary>
		/// Unlike SetCursor, the position is stored unclamped, so the caller must keep it within
		/// Start - 1 through End.
		/// </summary>
		internal void MoveTo(int position) {
			this.Validate();
			Cursor = position;
		}
		/// <summary>
		/// Cursor is clamped to Start - 1 through End; Start - 1 is the position before the first
		/// row. Example: Start 10, End 14, value 3 gives 9 and value 20 gives 14.
		/// </summary>
		internal void SetCursor(int value) {
			if (value < Start - 1)
				value = Start - 1;
			else if (value > End)
				value = End;
			Cursor = value;
		}

		/// <summary>
		/// Moving Start up drags a lagging cursor along so it never falls below Start - 1; a cursor
		/// further ahead is left alone.
		/// </summary>
		internal void SetStart(int value) {
			Start = value;
			if (Cursor < value - 1)
				Cursor = value - 1;
		}
		/// <summary>
		/// Lowering End pulls the cursor back to the new End when it was beyond it.
		/// </summary>
		internal void SetEnd(int value) {
			End = value;
			if (Cursor > value)
				Cursor = value;
		}

		/// <summary>
		/// Generation 255 is the inactive value that ResetState writes; every lower value counts as
		/// active.
		/// </summary>
		internal bool IsActive() { return Generation < 255; }

		/// <summary>
		/// Returns the link to its idle form: level 0, cursor before Start and generation 255,
		/// which IsActive reports as inactive.
		/// </summary>
		internal void ResetState() {
			this.SetLevel(0);
			Cursor = Start - 1;
			Generation = 255;
		}

		/// <summary>
		/// Zeroes the tag and mode but keeps the dirty, level and state bits.
		/// </summary>
		internal void Clear() {
			this.SetTag(0);
			this.SetMode(0);
		}
		/// <summary>
		/// Mode 3 is the only value IsLive treats as not live.
		/// </summary>
		internal void MarkRemoved() {
			this.SetMode(3);
		}
		internal void MarkOrphaned() {
			this.SetTag(65535);
			this.SetMode(3);
		}

		/// <summary>
		/// Mode occupies two bits, so the values 0, 1 and 2 count as live.
		/// </summary>
		internal bool IsLive() { return this.GetMode() < 3; }
		internal int GetNextCursor() { return Cursor + 1; }

		internal int GetTag() { return Tag; }
		internal void SetTag(int value) { Tag = (ushort)value; }

		/// <summary>
		/// Flags layout: bits 6-7 state, bits 3-5 level, bits 1-2 mode, bit 0 dirty. Each getter
		/// shifts and masks its field, and each setter clears its field's bits before OR-ing in the
		/// new value.
		/// </summary>
		internal ChainLinkState GetState() { return (ChainLinkState)(Flags >> 6); }
		internal void SetState(ChainLinkState value) { Flags = (byte)((Flags & ~0xc0) | ((int)value << 6)); }
		internal int GetLevel() { return (Flags >> 3) & 0x7; }
		/// <summary>
		/// The value is not masked, so it must be 0 to 7; a larger value would spill into the state
		/// bits.
		/// </summary>
		internal void SetLevel(int value) { Flags = (byte)((Flags & ~0x38) | (value << 3)); }
		internal int GetMode() { return (Flags >> 1) & 0x3; }
		/// <summary>
		/// The value must be 0 to 3; a larger value would overwrite the level bits.
		/// </summary>
		internal void SetMode(int value) { Flags = (byte)((Flags & ~0x6) | (value << 1)); }

		bool GetDirty() { return (Flags & 0x1) != 0; }
		/// <summary>
		/// 254 clears only bit 0, leaving the other packed fields untouched.
		/// </summary>
		void SetDirty(bool value) {
			if (value) {
				Flags |= 1;
				return;
			}
			Flags &= 254;
		}

		internal bool IsAtEnd() { return Cursor == End; }
		/// <summary>
		/// Holds exactly when Cursor lies in the range SetCursor clamps to.
		/// </summary>
		internal bool IsInRange() { return Cursor >= Start - 1 && !(Cursor > End); }

		/// <summary>
		/// Pool of ChainLink slots addressed by int index. Slot 0 is never handed out, so a Head of
		/// 0 means no free slot, and free slots are chained through their child links.
		/// </summary>
		internal struct FreeList {
			internal ChainLink[] Nodes;
			internal readonly 꼖 Context;
			int Head;

			internal FreeList(꼖 context) {
				Context = context;
				// Every new pool shares the one-slot EmptyNodes array; Grow replaces it through
				// Array.Resize before anything is written, so the shared array is not modified.
				Nodes = EmptyNodes;
				Head = 0;
			}

			/// <summary>
			/// Pops the head of the free list. When the list is empty, Grow adds slots and links
			/// them in, and the loop then retries.
			/// </summary>
			internal int Allocate() {
				while (true) {
					int index = Head;
					if (index != 0) {
						// Allocate follows childLink while Free and Grow write the link with 줺
						// (its setter), so these must name the same field for the free list to hold
						// together.
						Head = Nodes[index].childLink;
						return index;
					}
					this.Grow();
				}
			}

			/// <summary>
			/// Rebuilds the pool densely. The live count is Nodes.Length - 1 (slot 0) minus the
			/// length of the free list. Example: 8 slots with 3 free leave 4 live links, moved into
			/// a new 5-slot array.
			/// </summary>
			internal void Compact() {
				ChainLink[] source = Nodes;
				int count = source.Length - 1;
				int free = Head;
				while (free != 0) {
					count--;
					free = source[free].GetChildLink();
				}
				// With no live links the pool drops back to the shared empty array.
				if (count == 0) {
					Nodes = EmptyNodes;
					Head = 0;
					return;
				}
				ChainLink[] target = new ChainLink[count + 1];
				// The new array is sized to hold exactly the live links, so it starts with an
				// empty free list.
				Head = 0;
				Nodes = target;
				int nextIndex = 1;
				// The calculation engine hands over each chain's first and last index. The chain
				// is copied to consecutive slots, its previous/next links are rewritten to the
				// new positions, its cells re-attached to the new index (DetachCells), and first/last are updated in place. A next index of 0 or
				// less ends the chain.
				Context.calcEngine.RemapLinks((ref int first, ref int last) => {
					int sourceIndex = first;
					// The chain head keeps the parent link it had in the old array; every later
					// node gets the new index of the node before it.
					int previous = source[sourceIndex].GetParentLink();
					first = nextIndex;
					while (true) {
						// The old node is copied into the next consecutive slot of the new array,
						// and its links are then rewritten in place through the ref.
						ref ChainLink link = ref target[nextIndex];
						link = source[sourceIndex];
						link.SetParentLink(previous);
						previous = nextIndex;
						sourceIndex = link.GetChildLink();
						// After the copy the formula cells of this link still refer to the old
						// index, so they are pointed at the new slot here.
						link.DetachCells(nextIndex, link.Owner.FindSegmentIndex(link.Start));
						nextIndex++;
						if (sourceIndex <= 0) {
							last = nextIndex - 1;
							return;
						}
						// Only a node that has a successor gets a child link to the next slot; the
						// last node keeps the child value it read (0 or less).
						link.SetChildLink(nextIndex);
					}
				});
			}

			/// <summary>
			/// Pushes the slot onto the free list; the node's other fields are left as they were.
			/// </summary>
			internal void Free(int index) {
				Nodes[index].SetChildLink(Head);
				Head = index;
			}

			/// <summary>
			/// Grows by half the current length but by at least one slot. Example: length 1 becomes
			/// 2 (only slot 1 is added), 2 becomes 3, 4 becomes 6.
			/// </summary>
			void Grow() {
				int length = Nodes.Length;
				Array.Resize(ref Nodes, Math.Max(length + 1, length + (length >> 1)));
				// The first new slot becomes the head, and each new slot points to the next one.
				Head = length;
				ChainLink[] nodes = Nodes;
				for (int i = length; i < nodes.Length; i++) {
					nodes[i].SetChildLink(i + 1);
				}
				// The last new slot ends the free list with 0, overwriting the i + 1 written by
				// the loop. The old head is not kept, because Grow is only called from Allocate
				// when Head is 0.
				nodes[nodes.Length - 1].SetChildLink(0);
			}

			/// <summary>
			/// Calls Detach on every slot, including reserved slot 0 and free slots; the free list
			/// itself is left unchanged.
			/// </summary>
			internal void Clear() {
				ChainLink[] nodes = Nodes;
				for (int i = 0; i < nodes.Length; i++) {
					nodes[i].Detach();
				}
			}

			static readonly ChainLink[] EmptyNodes = new ChainLink[1];
		}
	}

	/// <summary>
	/// Holds one cell's value of any kind: Number for numbers and formula results, Index for a
	/// string-table index or an encoded logical or error code, and Cell for a formula cell.
	/// </summary>
	internal struct Probe {
		internal double Number;
		internal Worksheet.ArrayGuard Cell;
		internal int Index;
		internal CellKind Kind;

		internal int GetIndex() { return Index; }
		internal void SetIndex(int value) { Index = value; }

		internal bool IsFormula() { return Kind == CellKind.Formula; }
		internal bool IsBlank() { return Kind == CellKind.Empty; }
		internal void SetBlank() { Kind = CellKind.Empty; }

		/// <summary>
		/// Writes this value into targetRow of target. Text is copied into the target workbook's
		/// string table and a reference is recorded for the target cell before it is stored. The
		/// result is true only for a formula copied with copyFormulas set.
		/// </summary>
		internal bool CopyTo(CellColumn source, int sourceRow, CellColumn target, int targetRow, bool copyFormulas, FormulaCore.CopyContext mode, bool notify, bool reserved) {
			switch (Kind) {
				case CellKind.Number:
					target.SetNumber(targetRow, Number, notify);
					return false;
				case CellKind.Text:
					SharedStringTable strings = target.StringTable();
					int index = strings.Copy(target.Workbook(), source.Workbook(), Index);
					strings.AddReference(index, target, targetRow);
					target.SetText(targetRow, index, notify);
					return false;
				case CellKind.Formula:
					// Formulas are copied from source rather than from the probe, as a one-row,
					// one-column CopyRange.
					target.CopyRange(source, sourceRow, targetRow, 1, 1, true, copyFormulas, mode, notify, true, true);
					return copyFormulas;
				default:
					// Every other kind, logical/error codes included, is written through SetCoded
					// using the encoded index.
					target.SetCoded(targetRow, this.GetIndex(), notify);
					return false;
			}
		}

		internal FormulaCore.Formula2 GetFormula(ChainLink[] links) {
			return links[Cell.CellIndex].GetFormula();
		}

		/// <summary>
		/// Builds a formula value for the cell through the workbook's calculation engine. Text goes
		/// through a buffer that AddDependencies fills, and formulas are converted by the cell
		/// itself. An empty cell, or any kind not listed, gives null.
		/// </summary>
		internal FormulaCore.Formula2 ToFormula(CellColumn store, Workbook workbook) {
			CalcEngine engine = workbook.ḥ();
			switch (Kind) {
				case CellKind.Number:
					return engine.GetNumberValue(Number);
				case CellKind.Text:
					store.StringTable().AddDependencies(Index, ref workbook.workbookSet.addressBuffer);
					return engine.CreateText(ref store.Dependencies().addressBuffer, workbook);
				case CellKind.Formula:
					return Cell.ToValueNode(workbook.workbookSet, ref Number);
				case CellKind.LogicalOrError:
					// LogicalOrError shares one encoded integer: boolean codes become a logical
					// value, and every other code is decoded as an error.
					if (!CellColumn.IsBooleanCode(this.GetIndex()))
						return engine.GetErrorValue(CellColumn.ToValueError(this.GetIndex()));
					return engine.GetBoolValue(CellColumn.ToBoolean(this.GetIndex()));
				default:
					return null;
			}
		}

		/// <summary>
		/// A formula reports the kind of its own result; any kind other than number, text or
		/// formula is taken as a logical or error code and classified by IsBooleanCode.
		/// </summary>
		internal Worksheet.CellAlignmentKind GetValueKind() {
			switch (Kind) {
				case CellKind.Number:
					return Worksheet.CellAlignmentKind.Number;
				case CellKind.Text:
					return Worksheet.CellAlignmentKind.Text;
				case CellKind.Formula:
					return Cell.GetValueKind();
				default:
					if (!CellColumn.IsBooleanCode(this.GetIndex()))
						return Worksheet.CellAlignmentKind.Error;
					return Worksheet.CellAlignmentKind.Logical;
			}
		}

		internal EscapedNameBuffer GetText(CellColumn store, ref CellCursor cursor, ref EscapedNameBuffer buffer, bool flag) {
			return store.Segments.Storage[cursor.SegmentIndex].GetText(store, cursor.Row, ref buffer, flag);
		}

		/// <summary>
		/// Only numbers, and formulas whose result kind is Number, give a value; text, codes and
		/// empty cells read as 0.
		/// </summary>
		internal double GetNumber() {
			switch (Kind) {
				case CellKind.Number:
					return Number;
				case CellKind.Formula:
					if (Cell.GetValueKind() != Worksheet.CellAlignmentKind.Number)
						return 0d;
					return Number;
				default:
					return 0d;
			}
		}

		internal void SetNumber(double value) {
			Kind = CellKind.Number;
			Number = value;
		}

		/// <summary>
		/// Switches the probe to a code cell whose index holds the encoded error.
		/// </summary>
		internal void SetError(SpreadsheetGear.ValueError error) {
			Kind = CellKind.LogicalOrError;
			this.SetIndex((int)CellColumn.EncodeError(error));
		}
	}

	internal partial struct Segment {
		/// <summary>
		/// Row of the segment's first cell; the segment covers FirstIndex through FirstIndex +
		/// Length - 1.
		/// </summary>
		internal int FirstIndex;
		internal int Length;
		/// <summary>
		/// Start of this segment's items in the pool chosen by Kind.
		/// </summary>
		internal int DataOffset;
		internal CellKind Kind;

		/// <summary>
		/// Returns -1 when the cursor row is before the segment, 1 when it is past the end, and 0
		/// when inside, in which case the cursor receives the data index and kind. Example:
		/// FirstIndex 10, Length 5: row 12 gives 0 and Column DataOffset + 2, and row 15 gives 1.
		/// </summary>
		internal int Locate(ref CellCursor cursor) {
			int offset = cursor.Row - FirstIndex;
			if (offset >= 0) {
				if (offset < Length) {
					cursor.Column = DataOffset + offset;
					cursor.Kind = Kind;
					return 0;
				}
				return 1;
			}
			return -1;
		}

		internal int BeginScan(ref CalcEngine.CalcContext context) {
			// Counts the segment's rows up to EndRow, never less than 0. Example: FirstIndex 10,
			// Length 5: EndRow 12 gives 3, EndRow 30 gives 5, EndRow 8 gives 0.
			int count = Math.Max(Math.Min(context.EndRow - FirstIndex + 1, Length), 0);
			context.ParseCursor.Row = FirstIndex;
			context.ParseCursor.Column = DataOffset;
			context.ParseCursor.Kind = Kind;
			return count;
		}
		internal int BeginScan(ref CellCursor cursor, int endRow) {
			int count = Math.Max(Math.Min(endRow - FirstIndex + 1, Length), 0);
			cursor.Row = FirstIndex;
			cursor.Column = DataOffset;
			cursor.Kind = Kind;
			return count;
		}

		/// <summary>
		/// A cursor before the segment gets the number of empty rows up to the segment start or
		/// past EndRow, whichever comes first. Example: row 4, FirstIndex 10, EndRow 20 gives 6
		/// empty rows. Otherwise the cursor takes the segment's storage and kind, and the count is
		/// measured from FirstIndex.
		/// </summary>
		internal int Advance(ref CalcEngine.CalcContext context, int segmentIndex) {
			if (context.ParseCursor.Row < FirstIndex) {
				int gap = Math.Min(context.EndRow + 1, FirstIndex) - context.ParseCursor.Row;
				context.ParseCursor.Kind = CellKind.Empty;
				return gap;
			}
			int count = Math.Min(context.EndRow - FirstIndex + 1, Length);
			context.ParseCursor.Column = DataOffset;
			context.ParseCursor.Kind = Kind;
			context.ParseCursor.SegmentIndex = segmentIndex;
			return count;
		}
		internal int Advance(ref CellCursor cursor, int endRow, int segmentIndex) {
			if (cursor.Row < FirstIndex) {
				int gap = Math.Min(endRow + 1, FirstIndex) - cursor.Row;
				cursor.Kind = CellKind.Empty;
				return gap;
			}
			int count = Math.Min(endRow - FirstIndex + 1, Length);
			cursor.Column = DataOffset;
			cursor.Kind = Kind;
			cursor.SegmentIndex = segmentIndex;
			return count;
		}

		/// <summary>
		/// Only the upper bound is tested, so the cursor row must not be before FirstIndex; rows
		/// past the end read as Empty.
		/// </summary>
		internal CellKind Seek(ref CellCursor cursor) {
			int offset = cursor.Row - FirstIndex;
			if (offset < Length) {
				cursor.Column = DataOffset + offset;
				return cursor.Kind = Kind;
			}
			cursor.Kind = CellKind.Empty;
			return CellKind.Empty;
		}

		internal bool SameAs(ref Segment other) {
			return FirstIndex == other.FirstIndex && Length == other.Length && DataOffset == other.DataOffset && Kind == other.Kind;
		}

		/// <summary>
		/// Returns the text shown for a row. While the sheet's contents are protected and the row's
		/// format is hidden, or when the row is past the segment, the shared scratch buffer is
		/// returned.
		/// </summary>
		internal void GetDisplayText(CellColumn store, int row, bool flag, out EscapedNameBuffer text) {
			Worksheet sheet = store.Context;
			int epoch = store.Epoch;
			if (!sheet.GetProtectContents() || !sheet.GetFormat(row, epoch).Hidden()) {
				int offset = row - FirstIndex;
				if (offset < Length) {
					switch (Kind) {
						case CellKind.Number:
							sheet.FormatNumber(sheet.GetFormat(row, epoch).NumberFormat(), store.DoubleValues.Items[DataOffset + offset], out text);
							return;
						case CellKind.Text:
							꼖 workbookSet = sheet.ckb;
							// With the quote prefix set, an apostrophe is written ahead of the
							// string's text.
							if (!sheet.GetFormat(row, epoch).QuotePrefix()) {
								store.StringTable().AddDependencies(store.IntValues.Items[DataOffset + offset], ref workbookSet.addressBuffer);
							} else {
								workbookSet.addressBuffer.Clear(); workbookSet.addressBuffer.Append('\'');
								store.StringTable().AppendTo(store.IntValues.Items[DataOffset + offset], ref workbookSet.addressBuffer);
							}
							text = workbookSet.addressBuffer;
							return;
						case CellKind.Formula:
							store.Cells.Items[DataOffset + offset].WriteFormulaToBuffer(sheet.ckb, row, flag, out text);
							return;
						default:
							// Logical and error codes are turned into text by FormatEncodedValue
							// using the result of cjn.
							sheet.ckb.addressBuffer.SetText(CellColumn.FormatEncodedValue(store.IntValues.Items[DataOffset + offset], sheet.cjn()));
							text = sheet.ckb.addressBuffer;
							return;
					}
				}
			}
			text = EscapedNameBuffer.SharedScratch;
		}

		/// <summary>
		/// Appends the row's value to the caller's buffer: numbers in round-trip form for the
		/// workbook set's locale, text from the string table, formulas as formula text. A row past
		/// the segment appends nothing.
		/// </summary>
		internal void AppendText(ref CalcEngine.CalcContext context, CellColumn store, int row, ref EscapedNameBuffer buffer, SpreadsheetGear.ReferenceStyle style, bool flag) {
			Worksheet sheet = store.Context;
			꼖 workbookSet = sheet.GetWorkbookSet();
			int offset = row - FirstIndex;
			if (offset < Length) {
				switch (Kind) {
					case CellKind.Number:
						buffer.AppendRoundTripNumber(store.DoubleValues.Items[DataOffset + offset], workbookSet.GetLocale());
						return;
					case CellKind.Text:
						store.StringTable().AppendTo(store.IntValues.Items[DataOffset + offset], ref buffer);
						return;
					case CellKind.Formula:
						store.Cells.Items[DataOffset + offset].WriteFormulaText(workbookSet, ref context, row, ref buffer, style, flag);
						return;
					default:
						buffer.Append(CellColumn.FormatEncodedValue(store.IntValues.Items[DataOffset + offset], sheet.cjn()));
						return;
				}
			}
		}

		internal int GetLastIndex() { return FirstIndex + Length - 1; }

		internal Segment(CellKind kind, int firstIndex) {
			FirstIndex = firstIndex;
			Kind = kind;
			Length = DataOffset = 0;
		}
		internal Segment(CellKind kind, int firstIndex, int dataOffset, int length) {
			FirstIndex = firstIndex;
			Kind = kind;
			DataOffset = dataOffset;
			Length = length;
		}

		internal bool Contains(int index) {
			return index >= FirstIndex && index < FirstIndex + Length;
		}
		internal int GetDataIndex(int index) {
			return DataOffset + (index - FirstIndex);
		}

		/// <summary>
		/// All four tests use non-short-circuit &amp; and are always evaluated; true only when the
		/// row falls in this formula segment and maps to exactly dataIndex.
		/// </summary>
		internal bool IsFormulaAt(int index, int dataIndex) {
			int offset = index - FirstIndex;
			return offset >= 0 & offset < Length & DataOffset + offset == dataIndex & Kind == CellKind.Formula;
		}
		internal bool IsTextAt(int index, int dataIndex) {
			int offset = index - FirstIndex;
			return offset >= 0 & offset < Length & DataOffset + offset == dataIndex & Kind == CellKind.Text;
		}

		/// <summary>
		/// Moves the segment by delta rows. For formula segments each chain is shifted once: i
		/// skips the chain's remaining cells. Example: a chain over rows 10 to 13 adds 3 to i, and
		/// the loop's i++ lands on the next chain.
		/// </summary>
		internal void ShiftBy(CellColumn store, int delta) {
			FirstIndex += delta;
			if (Kind == CellKind.Formula) {
				Worksheet.ArrayGuard[] cells = store.Cells.Items;
				for (int i = 0; i < Length; i++) {
					int link = cells[DataOffset + i].CellIndex;
					ChainLink[] links = store.ChainLinks();
					i += links[link].End - links[link].Start;
					links[link].ShiftDown(delta);
				}
			}
		}

		/// <summary>
		/// Adds this segment's counts to the totals. For numbers, the byte/sbyte/ushort/short
		/// counts only cover the leading run of values that fit each type; after the first misfit,
		/// later values are not counted. Example: values 1, 300, 2 add 1 to byteCount and 3 to
		/// ushortCount.
		/// </summary>
		internal void CollectStatistics(CellColumn store, ref long numberCount, ref long formulaCount, ref long chainStartCount, ref long textCount, ref long plainCodeCount, ref long otherCodeCount, ref long textLength, ref long byteCount, ref long sbyteCount, ref long ushortCount, ref long shortCount, ref double textShare, ref double textShareLength) {
			switch (Kind) {
				case CellKind.Number:
					numberCount += Length;
					bool notByte = false;
					bool notSByte = false;
					bool notUShort = false;
					bool notShort = false;
					for (int i = 0; i < Length; i++) {
						double value = store.DoubleValues.Items[DataOffset + i];
						if (!notByte && (byte)value == value)
							byteCount++;
						else
							notByte = true;
						if (!notSByte && (sbyte)value == value)
							sbyteCount++;
						else
							notSByte = true;
						if (!notUShort && (ushort)value == value)
							ushortCount++;
						else
							notUShort = true;
						if (!notShort && (short)value == value)
							shortCount++;
						else
							notShort = true;
					}
					return;
				case CellKind.Formula:
					formulaCount += Length;
					for (int i = 0; i < Length; i++) {
						// A formula cell counts as a chain start when its row equals its link's
						// Start.
						if (FirstIndex + i == store.ChainLinks()[store.Cells.Items[DataOffset + i].CellIndex].Start)
							chainStartCount++;
					}
					return;
				case CellKind.Text:
					textCount += Length;
					for (int i = 0; i < Length; i++) {
						int stringIndex = store.IntValues.Items[DataOffset + i];
						SharedStringTable.StringBucket bucket = store.StringTable()[stringIndex];
						int slot = SharedStringTable.GetLocalIndex(stringIndex);
						Worksheet.CellRecord[] records = bucket.Records;
						int length = records[slot].GetLength(bucket);
						uint references = records[slot].GetReferenceCount(bucket);
						textLength += length;
						// Each cell adds 1 / references, so a string used by 4 cells adds 0.25 per
						// cell and 1 in total, which gives the number of distinct strings.
						textShare += 1d / references;
						textShareLength += 1d / references * length;
					}
					return;
				default:
					for (int i = 0; i < Length; i++) {
						int code = store.IntValues.Items[DataOffset + i];
						// Codes 0 and 255 are counted apart from every other code.
						if (code == 0 || code == 255)
							plainCodeCount++;
						else
							otherCodeCount++;
					}
					return;
			}
		}

		/// <summary>
		/// Frees count items starting at offset. Without moving any data, the segment is trimmed at
		/// the front, trimmed at the back, removed when emptied, or split in two. Example: rows 10
		/// to 19 at DataOffset 100, with offset 3 and count 2, keep rows 10 to 12 and add a segment
		/// for rows 15 to 19 at DataOffset 105.
		/// </summary>
		internal void RemoveItems<T, TPolicy>(CellColumn store, ref FreeListArray<T, TPolicy> list, int offset, int count, ref int segmentIndex) where TPolicy : struct, IFreeListLimits {
			if (offset == 0) {
				list.Free(DataOffset, count);
				if (Length != count) {
					DataOffset += count;
					FirstIndex += count;
					Length -= count;
					return;
				}
				// The emptied segment is removed, and segmentIndex then points at the segment
				// before it in logical order.
				int position = store.Segments.ToLogical(segmentIndex);
				store.RemoveSegment(position);
				segmentIndex = store.Segments.ToPhysical(position - 1);
				return;
			}
			list.Free(DataOffset + offset, count);
			if (offset + count == Length) {
				Length -= count;
				return;
			}
			int oldLength = Length;
			Length = offset;
			int next = store.Segments.ToLogical(segmentIndex) + 1;
			store.AddSegment<T, TPolicy>(ref list, next, Kind, FirstIndex + offset + count, DataOffset + offset + count, oldLength - (offset + count));
			// segmentIndex is moved to the new tail segment.
			segmentIndex = store.Segments.ToPhysical(next);
		}

		/// <summary>
		/// Unlike RemoveItems, RemoveRange closes the gap in the pool and returns the segment's new
		/// DataOffset. For formula items the parallel CellSlots are shortened the same way so the
		/// two arrays stay aligned. FirstIndex does not change.
		/// </summary>
		internal void CutItems<T, TPolicy>(CellColumn store, ref FreeListArray<T, TPolicy> list, int offset, int count, ref int segmentIndex) where TPolicy : struct, IFreeListLimits {
			int newOffset = list.RemoveRange(DataOffset, Length, offset, count);
			if (typeof(T) == typeof(Worksheet.ArrayGuard)) {
				store.CellSlots.RemoveRange(DataOffset, Length, offset, count);
			}
			DataOffset = newOffset;
			if ((Length -= count) == 0) {
				int position = store.Segments.ToLogical(segmentIndex);
				store.RemoveSegment(position);
				segmentIndex = store.Segments.ToPhysical(position - 1);
			}
		}

		/// <summary>
		/// Only formula segments hold anything to release; each cell is removed from the dependency
		/// data with its row and its CellSlots entry.
		/// </summary>
		internal void ReleaseAll(CellColumn store) {
			if (Kind == CellKind.Formula) {
				int length = Length;
				Worksheet.ArrayGuard[] cells = store.Cells.Items;
				double[] slots = store.CellSlots.Items;
				for (int i = 0; i < length; i++) {
					cells[DataOffset + i].RemoveCell(store.Dependencies(), FirstIndex + i, ref slots[DataOffset + i]);
				}
			}
		}

		/// <summary>
		/// start is a row; it is turned into offsets first/last within the segment. Formulas
		/// release their cells and text releases its string references; other kinds have nothing to
		/// release.
		/// </summary>
		internal void ReleaseRange(CellColumn store, int start, int count) {
			int first = start - FirstIndex;
			int last = first + count - 1;
			switch (Kind) {
				case CellKind.Formula:
					Worksheet.ArrayGuard[] cells = store.Cells.Items;
					double[] slots = store.CellSlots.Items;
					for (; first <= last; first++) {
						cells[DataOffset + first].RemoveCell(store.Dependencies(), FirstIndex + first, ref slots[DataOffset + first]);
					}
					return;
				case CellKind.Text:
					int[] values = store.IntValues.Items;
					for (; first <= last; first++) {
						store.StringTable().ReleaseReference(values[DataOffset + first], store, FirstIndex + first);
					}
					return;
			}
		}

		internal EscapedNameBuffer.NameEntry[] GetNameEntries(CellColumn store, int row) {
			if (Kind == CellKind.Text && row <= this.GetLastIndex()) {
				int stringIndex = store.IntValues.Items[DataOffset + (row - FirstIndex)];
				return store.StringTable()[stringIndex].Records[SharedStringTable.GetLocalIndex(stringIndex)].GetEntries(store.StringTable(), stringIndex);
			}
			return null;
		}

		internal void Evaluate(ref CalcEngine.CalcContext context, CellColumn store) {
			if (Kind == CellKind.Formula) {
				Navigator navigator = new Navigator(store, FirstIndex, DataOffset);
				context.SetNavigator(in navigator);
				while (true) {
					context.ChainHead.GetCells()[context.ChainHead.GetDataIndex()].Evaluate(ref context);
					if (context.ChainHead.GetRow() == this.GetLastIndex())
						break;
					context.Advance();
				}
				context.ResetCellState();
			}
		}

		/// <summary>
		/// Clips the row range to the segment and frees that part through RemoveItems. Returns
		/// false only when the range ends before the segment. Example: FirstIndex 10, Length 5,
		/// start 2, count 3 give last -6 and false; start 20 gives true with nothing removed.
		/// </summary>
		internal bool ClearRange(CellColumn store, int start, int count, ref int segmentIndex, bool release) {
			int first = start - FirstIndex;
			int last = first + count - 1;
			if (first < 0)
				first = 0;
			if (last >= Length) {
				// An Empty segment is not clipped, and it returns true without any change once the
				// range reaches its end.
				if (Kind == CellKind.Empty)
					return true;
				last = Length - 1;
			}
			count = last - first + 1;
			if (count > 0) {
				switch (Kind) {
					case CellKind.Number:
						this.RemoveItems<double, Block>(store, ref store.DoubleValues, first, count, ref segmentIndex);
						break;
					case CellKind.Formula:
						// With release set, formula dependencies and string references are dropped
						// before their storage is freed.
						if (release) {
							Worksheet.ArrayGuard[] cells = store.Cells.Items;
							double[] slots = store.CellSlots.Items;
							for (int i = 0; i < count; i++) {
								cells[DataOffset + first + i].RemoveCell(store.Dependencies(), FirstIndex + first + i, ref slots[DataOffset + first + i]);
							}
						}
						this.RemoveItems<Worksheet.ArrayGuard, Block>(store, ref store.Cells, first, count, ref segmentIndex);
						break;
					case CellKind.Text:
						if (release) {
							int[] values = store.IntValues.Items;
							for (int i = 0; i < count; i++) {
								store.StringTable().ReleaseReference(values[DataOffset + first + i], store, FirstIndex + first + i);
							}
						}
						this.RemoveItems<int, Block>(store, ref store.IntValues, first, count, ref segmentIndex);
						break;
					default:
						this.RemoveItems<int, Block>(store, ref store.IntValues, first, count, ref segmentIndex);
						break;
				}
				return true;
			}
			if (last < 0)
				return false;
			return true;
		}

		/// <summary>
		/// Only a segment lying wholly after the deleted rows (last &lt; 0) is moved up by count,
		/// its formula chains shifted once each. Segments the range touches are left as they are.
		/// </summary>
		internal void ShiftAfterDelete(CellColumn store, int start, int count, ref int segmentIndex) {
			int last = start - FirstIndex + count - 1;
			if (last >= Length) {
				if (Kind == CellKind.Empty)
					return;
				last = Length - 1;
			}
			if (last < 0) {
				FirstIndex -= count;
				if (Kind == CellKind.Formula) {
					Worksheet.ArrayGuard[] cells = store.Cells.Items;
					for (int i = 0; i < Length; i++) {
						int link = cells[DataOffset + i].CellIndex;
						store.ChainLinks()[link].ShiftUp(count);
						i += store.ChainLinks()[link].End - store.ChainLinks()[link].Start;
					}
				}
			}
		}

		/// <summary>
		/// Returns false when to is before the segment. Number segments add every value in the
		/// clipped range and count all of them. Formula cells are handed to 뽔 with their row and
		/// slot, and other kinds add nothing.
		/// </summary>
		internal bool Sum(CellColumn store, int from, int to, ref double sum, ref int count) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			int first = from - FirstIndex;
			if (first < 0)
				first = 0;
			int length = Length;
			if (first < length) {
				if (last >= length)
					last = length - 1;
				first += DataOffset;
				last += DataOffset;
				switch (Kind) {
					case CellKind.Number:
						double total = sum;
						double[] values = store.DoubleValues.Items;
						count += last - first + 1;
						while (first <= last) {
							total += values[first++];
						}
						sum = total;
						break;
					case CellKind.Formula:
						Worksheet.ArrayGuard[] cells = store.Cells.Items;
						double[] slots = store.CellSlots.Items;
						for (; first <= last; first++) {
							cells[first].뽔(store.Dependencies(), FirstIndex + first - DataOffset, ref slots[first], ref sum, ref count);
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Clips the range like Sum. Formula segments pass the leading run counted by
		/// CountReadyRows straight from CellSlots as one block, and the remaining cells go one by
		/// one through AddNumberTo.
		/// </summary>
		internal bool Accumulate(CellColumn store, int from, int to, INumberSink accumulator) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			int first = from - FirstIndex;
			if (first < 0)
				first = 0;
			int length = Length;
			if (first < length) {
				if (last >= length)
					last = length - 1;
				length = last - first + 1;
				first += DataOffset;
				last += DataOffset;
				switch (Kind) {
					case CellKind.Number:
						accumulator.AddNumbers(store.DoubleValues.Items, first, length);
						break;
					case CellKind.Formula:
						Worksheet.ArrayGuard[] cells = store.Cells.Items;
						int plain = CellColumn.CountReadyRows(cells, store.ChainLinks(), FirstIndex + first - DataOffset, first, length);
						double[] slots = store.CellSlots.Items;
						if (plain != 0) {
							accumulator.AddNumbers(slots, first, plain);
							first += plain;
						}
						while (first <= last) {
							cells[first].AddNumberTo(accumulator, ref slots[first]);
							first++;
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Reports non-numeric values: text and codes only when the visitor asks for them. For
		/// formulas, the leading run counted by CountReadyRows is skipped, and the remaining cells
		/// are passed to 뽔.
		/// </summary>
		internal bool Visit(CellColumn store, int from, int to, INonNumericValueVisitor visitor) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			int first = from - FirstIndex;
			if (first < 0)
				first = 0;
			int length = Length;
			if (first < length) {
				if (last >= length)
					last = length - 1;
				length = last - first + 1;
				first += DataOffset;
				last += DataOffset;
				switch (Kind) {
					case CellKind.Text:
						if (visitor.WantsTexts()) {
							ItemRef item = new ItemRef(store.StringTable());
							int[] values = store.IntValues.Items;
							while (first <= last) {
								item.SetIndex(values[first++]);
								visitor.VisitSharedText(ref item);
							}
						}
						break;
					case CellKind.Formula:
						Worksheet.ArrayGuard[] cells = store.Cells.Items;
						double[] slots = store.CellSlots.Items;
						first += CellColumn.CountReadyRows(cells, store.ChainLinks(), FirstIndex + first - DataOffset, first, length);
						꼖 workbookSet = store.Dependencies();
						for (; first <= last; first++) {
							cells[first].뽔(workbookSet, visitor, ref slots[first]);
						}
						break;
					case CellKind.LogicalOrError:
						if (visitor.WantsCodes()) {
							int[] codes = store.IntValues.Items;
							while (first <= last) {
								visitor.VisitCode(codes[first++]);
							}
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Text and code segments both keep their items in IntValues, so the default branch frees
		/// both.
		/// </summary>
		internal void FreeItems(CellColumn store) {
			switch (Kind) {
				case CellKind.Number:
					store.DoubleValues.Free(DataOffset, Length);
					return;
				case CellKind.Formula:
					store.Cells.Free(DataOffset, Length);
					return;
				default:
					store.IntValues.Free(DataOffset, Length);
					return;
			}
		}

		internal bool ForEachNumber(CellColumn store, int from, int to, Action<double> action) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			int first = from - FirstIndex;
			if (first < 0)
				first = 0;
			int length = Length;
			if (first < length) {
				if (last >= length)
					last = length - 1;
				first += DataOffset;
				last += DataOffset;
				switch (Kind) {
					case CellKind.Text:
						break;
					case CellKind.Number:
						double[] values = store.DoubleValues.Items;
						while (first <= last) {
							action(values[first++]);
						}
						break;
					case CellKind.Formula:
						Worksheet.ArrayGuard[] cells = store.Cells.Items;
						double[] slots = store.CellSlots.Items;
						for (; first <= last; first++) {
							cells[first].VisitNumber(store.Dependencies(), FirstIndex + first - DataOffset, action, ref slots[first]);
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Calls the visitor once per chain in the range: after each cell, first jumps past its
		/// chain's End. Example: FirstIndex 10, DataOffset 100 and chain End row 13 move first to
		/// 104. The visited cell is the first in range of its chain, which may be mid-chain.
		/// </summary>
		internal bool VisitChains(CellColumn store, int from, int to, CellVisitor visitor) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			if (Kind == CellKind.Formula) {
				int first = from - FirstIndex;
				if (first < 0)
					first = 0;
				int length = Length;
				if (first < length) {
					if (last >= length)
						last = length - 1;
					first += DataOffset;
					last += DataOffset;
					Worksheet.ArrayGuard[] cells = store.Cells.Items;
					ChainLink[] links = store.ChainLinks();
					do {
						ref Worksheet.ArrayGuard cell = ref cells[first];
						int linkIndex = cell.CellIndex;
						ref ChainLink link = ref links[linkIndex];
						first = DataOffset + (link.End - FirstIndex) + 1;
						visitor(store.Dependencies(), ref cell);
					} while (first <= last);
				}
			}
			return true;
		}

		/// <summary>
		/// Like VisitChains but calls the visitor for every formula cell in the clipped range.
		/// </summary>
		internal bool VisitCells(CellColumn store, int from, int to, CellVisitor visitor) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			if (Kind == CellKind.Formula) {
				int first = from - FirstIndex;
				if (first < 0)
					first = 0;
				int length = Length;
				if (first < length) {
					if (last >= length)
						last = length - 1;
					first += DataOffset;
					last += DataOffset;
					Worksheet.ArrayGuard[] cells = store.Cells.Items;
					do {
						visitor(store.Dependencies(), ref cells[first]);
						first++;
					} while (first <= last);
				}
			}
			return true;
		}

		internal bool VisitNavigators(CellColumn store, int from, int to, NavigatorVisitor visitor) {
			int last = to - FirstIndex;
			if (last < 0)
				return false;
			if (Kind == CellKind.Formula) {
				int first = from - FirstIndex;
				// When from is before the segment, it is moved to FirstIndex as well, so the
				// navigator's row and data index stay matched.
				if (first < 0) {
					from = FirstIndex;
					first = 0;
				}
				int length = Length;
				if (first < length) {
					if (last >= length)
						last = length - 1;
					first += DataOffset;
					last += DataOffset;
					Navigator navigator = new Navigator(store, from, first);
					// Visits each cell from first to last, stepping the navigator after each visit
					// until its data index reaches last.
					while (true) {
						visitor(ref navigator);
						if (navigator.GetDataIndex() == last)
							break;
						navigator.MoveNext();
					}
				}
			}
			return true;
		}
	}
}
