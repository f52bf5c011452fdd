internal partial class CellColumn : IStorageRelocator
{
	/// <summary>
	/// Chooses which store array holds a segment's data. Number values live in DoubleValues.
	/// Formula cells live in Cells, with a parallel double in CellSlots at the same offset. Text is
	/// a string-table index in IntValues, and LogicalOrError is a packed code in IntValues. Empty
	/// is what TryGetProbe reports past a segment's end.
	/// </summary>
	internal enum CellKind : byte
	{
		Number = 0,
		Formula = 1,
		Text = 2,
		LogicalOrError = 3,
		Empty = 4
	}

	internal partial struct Segment
	{
		/// <summary>
		/// Returns false only when lastIndex lies before this segment's first row; otherwise it
		/// returns true, even when the segment holds no formulas or the range misses it. For
		/// formula runs it clamps the range to the segment, then hops from link to link. Each
		/// formula cell stores the index of a ChainLink whose End is the last row that link covers,
		/// so each link is visited once rather than once per cell.
		/// </summary>
		internal bool VisitChainLinks(CellColumn store, int firstIndex, int lastIndex, ChainLinkVisitor callback)
		{
			int last = lastIndex - this.FirstIndex;
			bool result;
			if (last < 0)
			{
				result = false;
			}
			else
			{
				if (CellColumn.CellKind.Formula == this.Kind)
				{
					int position = firstIndex - this.FirstIndex;
					if (position < 0)
					{
						position = 0;
					}
					int length = this.Length;
					if (position < length)
					{
						if (last >= length)
						{
							last = length - 1;
						}
						position += this.DataOffset;
						last += this.DataOffset;
						Worksheet.ArrayGuard[] cells = store.Cells.Items;
						CellColumn.ChainLink[] links = store.ChainLinks();
						int linkIndex;
						do
						{
							linkIndex = cells[position].CellIndex;
							ref CellColumn.ChainLink link = ref links[linkIndex];
							// Jumps just past the current link's End. For example, with FirstIndex
							// 10, DataOffset 100 and a link at row 12 whose End is 15, the next
							// position is 100 + 5 + 1 = 106, which is row 16.
							position = this.DataOffset + (link.End - this.FirstIndex) + 1;
							callback.Invoke(ref link, linkIndex, 0, 0);
						}
						while (position <= last);
					}
				}
				result = true;
			}
			return result;
		}

		internal bool TryGetProbe(CellColumn store, int index, ref CellColumn.Probe probe)
		{
			// Only the upper bound is tested, so index is expected to be at or after FirstIndex.
			int offset = index - this.FirstIndex;
			bool result;
			if (offset < this.Length)
			{
				probe.Kind = this.Kind;
				switch (this.Kind)
				{
				case CellColumn.CellKind.Number:
					probe.Number = store.DoubleValues.Items[this.DataOffset + offset];
					result = true;
					break;
				case CellColumn.CellKind.Formula:
					probe.Cell = store.Cells.Items[this.DataOffset + offset];
					probe.Number = store.CellSlots.Items[this.DataOffset + offset];
					result = true;
					break;
				case CellColumn.CellKind.Text:
					probe.Index = store.IntValues.Items[this.DataOffset + offset];
					result = true;
					break;
				default:
					// Logical and error cells hand their packed code straight to the probe.
					probe.SetIndex(store.IntValues.Items[this.DataOffset + offset]);
					result = true;
					break;
				}
			}
			else
			{
				probe.Kind = CellColumn.CellKind.Empty;
				result = false;
			}
			return result;
		}

		internal SpreadsheetGear.Advanced.Cells.IValue GetValue(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			SpreadsheetGear.Advanced.Cells.IValue result;
			if (offset < this.Length)
			{
				switch (this.Kind)
				{
				case CellColumn.CellKind.Number:
					result = new Worksheet.NumberValue(store.DoubleValues.Items[this.DataOffset + offset]);
					break;
				case CellColumn.CellKind.Formula:
					// Formula cells yield a reference to the store and row rather than a copy of
					// the current result.
					result = new Worksheet.CellReferenceValue(store, index);
					break;
				case CellColumn.CellKind.Text:
				{
					int textIndex = store.IntValues.Items[this.DataOffset + offset];
					result = new Worksheet.TextValue(store.StringTable(), textIndex);
					break;
				}
				default:
				{
					int packed = store.IntValues.Items[this.DataOffset + offset];
					// The packed code holds either a boolean or an error; IsBooleanCode decides
					// which decoder applies.
					if (CellColumn.IsBooleanCode(packed))
					{
						result = Worksheet.LogicalValue.FromBoolean(CellColumn.ToBoolean(packed));
					}
					else
					{
						result = Worksheet.ErrorValue.FromError(CellColumn.ToValueError(packed));
					}
					break;
				}
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		internal CellColumn.Navigator GetNavigator(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			CellColumn.Navigator result;
			if (offset < this.Length && this.Kind == CellColumn.CellKind.Formula)
			{
				result = new CellColumn.Navigator(store, index);
			}
			else
			{
				result = CellColumn.Navigator.GetEmpty();
			}
			return result;
		}

		internal bool TryGetItemRef(CellColumn store, int index, ref CellColumn.ItemRef itemRef)
		{
			int offset = index - this.FirstIndex;
			bool result;
			if (offset < this.Length && this.Kind == CellColumn.CellKind.Text)
			{
				itemRef.Set(store.StringTable(), store.IntValues.Items[this.DataOffset + offset]);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		internal FormulaCore.Formula2 GetFormula(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			FormulaCore.Formula2 result;
			if (offset < this.Length && this.Kind == CellColumn.CellKind.Formula)
			{
				result = store.Cells.Items[this.DataOffset + offset].GetFormula(store.Dependencies());
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Scans from startIndex toward endIndex in steps of +1 or -1, staying inside this segment.
		/// The start is clamped to the segment's first cell only when moving forward, and to its
		/// last cell only when moving backward; the end is clamped on both sides. The (end - i) *
		/// step test skips the segment when the clamped start is already past the end in the
		/// direction of travel. For example, with FirstIndex 10, Length 5, start 8, end 20 and step
		/// 1, the scan covers offsets 0 through 4.
		/// </summary>
		internal bool FindMatch(ref CalcEngine.CalcContext context, CellColumn store, int startIndex, int endIndex, FormulaCore.FormulaValueKind target, ref int matchIndex, int step)
		{
			int i = startIndex - this.FirstIndex;
			int end = endIndex - this.FirstIndex;
			bool result;
			if (i < 0 && step == 1)
			{
				i = 0;
			}
			else
			{
				if (i >= this.Length && step == -1)
				{
					i = this.Length - 1;
				}
			}
			if (end >= this.Length)
			{
				end = this.Length - 1;
			}
			else
			{
				if (end < 0)
				{
					end = 0;
				}
			}
			if ((end - i) * step >= 0)
			{
				CellColumn.CellKind kind = this.Kind;
				switch (kind)
				{
				case CellColumn.CellKind.Number:
				{
					bool flag = target == FormulaCore.FormulaValueKind.Number;
					if (flag)
					{
						// Number and Text runs hold a single kind throughout, so no scan is needed
						// and matchIndex is set to startIndex as given.
						matchIndex = startIndex;
						return true;
					}
					break;
				}
				case CellColumn.CellKind.Formula:
				{
					Worksheet.ArrayGuard[] cells = store.Cells.Items;
					while (true)
					{
						// The parse cursor is moved to each cell before that cell's value kind is
						// asked for.
						context.ParseCursor.MoveTo(store, this.FirstIndex + i);
						bool flag = cells[this.DataOffset + i].쓼(ref context) == target;
						if (flag)
						{
							matchIndex = this.FirstIndex + i;
							return true;
						}
						bool flag2 = i == end;
						if (flag2)
						{
							break;
						}
						i += step;
					}
					break;
				}
				case CellColumn.CellKind.Text:
				{
					bool flag = target == FormulaCore.FormulaValueKind.Text;
					if (flag)
					{
						matchIndex = startIndex;
						return true;
					}
					break;
				}
				default:
				{
					bool flag = target == FormulaCore.FormulaValueKind.Error || target == FormulaCore.FormulaValueKind.Logical;
					if (flag)
					{
						int[] packedValues = store.IntValues.Items;
						while (true)
						{
							int packed = packedValues[this.DataOffset + i];
							bool flag2 = (int)target == ((packed == 255 || packed == 0) ? 3 : 4);
							if (flag2)
							{
								matchIndex = this.FirstIndex + i;
								return true;
							}
							bool flag3 = i == end;
							if (flag3)
							{
								break;
							}
							i += step;
						}
					}
					break;
				}
				}
			}
			result = false;
			return result;
		}

		/// <summary>
		/// Returns true for any index inside the segment, including formula cells. Formula cells
		/// get evaluate and their CellSlots entry by reference, so a computed result can be written
		/// back to the slot. Past the end, the writer is set to empty and false is returned.
		/// </summary>
		internal bool WriteValue(CellColumn store, int index, FormulaCore.CalcValue writer, bool evaluate)
		{
			int offset = index - this.FirstIndex;
			bool result;
			if (offset < this.Length)
			{
				switch (this.Kind)
				{
				case CellColumn.CellKind.Number:
					writer.SetValue(store.DoubleValues.Items[this.DataOffset + offset]);
					break;
				case CellColumn.CellKind.Formula:
					store.Cells.Items[this.DataOffset + offset].WriteValue(store.Dependencies(), index, writer, evaluate, ref store.CellSlots.Items[this.DataOffset + offset]);
					break;
				case CellColumn.CellKind.Text:
					store.StringTable().SetComputedValue(store.IntValues.Items[this.DataOffset + offset], writer);
					break;
				default:
					writer.SetFromCode(store.IntValues.Items[this.DataOffset + offset]);
					break;
				}
				result = true;
			}
			else
			{
				writer.SetEmpty();
				result = false;
			}
			return result;
		}

		internal void WriteFormula(CellColumn store, int index, FormulaCore.CalcValue writer)
		{
			int offset = index - this.FirstIndex;
			bool flag = offset < this.Length && this.Kind == CellColumn.CellKind.Formula;
			if (flag)
			{
				// Only formula cells inside the segment accept a result; any other kind or index
				// is silently ignored.
				store.Cells.Items[this.DataOffset + offset].StoreResult(store.Dependencies(), writer, index, ref store.CellSlots.Items[this.DataOffset + offset]);
			}
		}

		internal bool HasCellAlignment(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			bool result;
			if (offset < this.Length && this.Kind == CellColumn.CellKind.Formula)
			{
				Worksheet.CellAlignmentKind alignment = store.Cells.Items[this.DataOffset + offset].윛();
				result = (alignment == Worksheet.CellAlignmentKind.Number || alignment == Worksheet.CellAlignmentKind.None);
			}
			else
			{
				result = false;
			}
			return result;
		}

		internal bool TryGetNumber(CellColumn store, int index, ref double value, bool evaluate)
		{
			int offset = index - this.FirstIndex;
			bool result;
			if (offset < this.Length)
			{
				switch (this.Kind)
				{
				case CellColumn.CellKind.Number:
					value = store.DoubleValues.Items[this.DataOffset + offset];
					result = true;
					break;
				case CellColumn.CellKind.Formula:
					result = store.Cells.Items[this.DataOffset + offset].TryGetNumber(store.Dependencies(), index, ref store.CellSlots.Items[this.DataOffset + offset], ref value, evaluate);
					break;
				default:
					result = false;
					break;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Checks neither Length nor any kind other than Number, so the caller must already know
		/// that index lies inside the segment. Every non-Number kind reads CellSlots.
		/// </summary>
		internal double GetDouble(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			double result;
			if (this.Kind != CellColumn.CellKind.Number)
			{
				result = store.CellSlots.Items[this.DataOffset + offset];
			}
			else
			{
				result = store.DoubleValues.Items[this.DataOffset + offset];
			}
			return result;
		}

		/// <summary>
		/// Only LogicalOrError decodes the packed code; any other kind is treated as a formula cell
		/// and read through its slot.
		/// </summary>
		internal bool GetLogical(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			bool result;
			if (CellColumn.CellKind.LogicalOrError != this.Kind)
			{
				result = store.Cells.Items[this.DataOffset + offset].ToLogical(ref store.CellSlots.Items[this.DataOffset + offset]);
			}
			else
			{
				result = CellColumn.ToBoolean(store.IntValues.Items[this.DataOffset + offset]);
			}
			return result;
		}

		/// <summary>
		/// Formula cells are recalculated first when evaluate is set. Text cells fill the caller's
		/// buffer and return it. Other kinds, and indexes past the end, return the shared scratch
		/// buffer.
		/// </summary>
		internal EscapedNameBuffer GetText(CellColumn store, int index, ref EscapedNameBuffer buffer, bool evaluate)
		{
			int offset = index - this.FirstIndex;
			EscapedNameBuffer result;
			if (offset < this.Length)
			{
				CellColumn.CellKind kind = this.Kind;
				switch (kind)
				{
				case CellColumn.CellKind.Formula:
				{
					bool flag = evaluate;
					if (flag)
					{
						store.Cells.Items[this.DataOffset + offset].RecalculateIfNeeded(store.Dependencies(), index);
					}
					result = store.Cells.Items[this.DataOffset + offset].GetTextOrEmpty(store.Dependencies(), ref store.CellSlots.Items[this.DataOffset + offset]);
					return result;
				}
				case CellColumn.CellKind.Text:
					store.StringTable().AddDependencies(store.IntValues.Items[this.DataOffset + offset], ref buffer);
					result = buffer;
					return result;
				}
			}
			result = EscapedNameBuffer.SharedScratch;
			return result;
		}

		/// <summary>
		/// Booleans and errors come back as the static pre-boxed objects below, so repeated calls
		/// allocate nothing for them.
		/// </summary>
		internal object GetObject(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			object result;
			if (offset < this.Length)
			{
				offset += this.DataOffset;
				CellColumn.CellKind kind = this.Kind;
				int packed;
				switch (kind)
				{
				case CellColumn.CellKind.Number:
					result = store.DoubleValues.Items[offset];
					return result;
				case CellColumn.CellKind.Formula:
					result = store.Cells.Items[offset].GetBoxedValue(store.Dependencies(), index, ref store.CellSlots.Items[offset]);
					return result;
				case CellColumn.CellKind.Text:
					result = store.StringTable().GetString(store.IntValues.Items[offset]);
					return result;
				default:
					packed = store.IntValues.Items[offset];
					if (CellColumn.IsBooleanCode(packed))
					{
						bool flag = CellColumn.ToBoolean(packed);
						if (flag)
						{
							result = CellColumn.Segment.TrueValue;
						}
						else
						{
							result = CellColumn.Segment.FalseValue;
						}
					}
					else
					{
						// The decoded error is used directly as a slot number in CacheKeys, where
						// slot 0 holds null.
						int errorIndex = (int)CellColumn.ToValueError(packed);
						result = CellColumn.Segment.CacheKeys[errorIndex];
					}
					return result;
				}
			}
			result = null;
			return result;
		}

		/// <summary>
		/// Boxed error values by packed error code (slot 0 unused), and boxed true (쟐) and false (종).
		/// </summary>
		private static readonly object[] CacheKeys;

		private static readonly object ChangedKey, Div0Error, RowKey, ColumnKey, NameError, NumError, NAError, TrueValue, FalseValue;

		static Segment()
		{
			CellColumn.Segment.CacheKeys = new object[]
			{
				null,
				CellColumn.Segment.ChangedKey = SpreadsheetGear.ValueError.Null,
				CellColumn.Segment.Div0Error = SpreadsheetGear.ValueError.Div0,
				CellColumn.Segment.RowKey = SpreadsheetGear.ValueError.Value,
				CellColumn.Segment.ColumnKey = SpreadsheetGear.ValueError.Ref,
				CellColumn.Segment.NameError = SpreadsheetGear.ValueError.Name,
				CellColumn.Segment.NumError = SpreadsheetGear.ValueError.Num,
				CellColumn.Segment.NAError = SpreadsheetGear.ValueError.NA
			};
			CellColumn.Segment.TrueValue = true;
			CellColumn.Segment.FalseValue = false;
		}

		/// <summary>
		/// items.Resize may move the run to a new offset. For formula cells, the parallel CellSlots
		/// values are copied from the old DataOffset to the new offset before DataOffset is
		/// updated, so each cell keeps its slot.
		/// </summary>
		internal int Resize<T, TTraits>(CellColumn store, ref FreeListArray<T, TTraits> items, int newLength) where TTraits : struct, IFreeListLimits
		{
			int offset = items.Resize(this.DataOffset, this.Length, newLength, store);
			bool flag = typeof(T) == typeof(Worksheet.ArrayGuard) && offset != this.DataOffset;
			if (flag)
			{
				ArrayHelper<double>.Copy(store.CellSlots.Items, this.DataOffset, store.CellSlots.Items, offset, this.Length);
			}
			this.DataOffset = offset;
			this.Length = newLength;
			return this.DataOffset;
		}

		/// <summary>
		/// Opens count empty slots in front of the run. It resizes the run, shifts the existing
		/// items up by count, and clears the front. For formula runs it shifts CellSlots the same
		/// way. For example, FirstIndex 20, Length 3 and count 2 become FirstIndex 18 and Length 5,
		/// with the old items now at offset+2 through offset+4.
		/// </summary>
		internal int GrowFront<T, TTraits>(CellColumn store, ref FreeListArray<T, TTraits> items, int count) where TTraits : struct, IFreeListLimits
		{
			int length = this.Length;
			int added = count;
			int offset = items.Resize(this.DataOffset, this.Length, length + added, store);
			ArrayHelper<T>.Copy(items.Items, offset, items.Items, offset + added, length);
			ArrayHelper<T>.Clear(items.Items, offset, added);
			bool flag = typeof(T) == typeof(Worksheet.ArrayGuard);
			if (flag)
			{
				ArrayHelper<double>.Copy(store.CellSlots.Items, this.DataOffset, store.CellSlots.Items, offset + added, length);
			}
			this.DataOffset = offset;
			this.FirstIndex -= count;
			this.Length += count;
			return offset;
		}

		/// <summary>
		/// Calls Refresh on every formula cell of the run; segments of other kinds are left
		/// untouched.
		/// </summary>
		internal void UpdateFormulas(CellColumn store)
		{
			if (this.Kind == CellColumn.CellKind.Formula)
			{
				꼖 workbook = store.Dependencies();
				Worksheet.ArrayGuard[] cells = store.Cells.Items;
				for (int i = 0; i < this.Length; i++)
				{
					cells[this.DataOffset + i].Refresh(workbook);
				}
			}
		}

		/// <summary>
		/// Formula cells report the type of their current value rather than a fixed type; indexes
		/// past the end report Empty.
		/// </summary>
		internal SpreadsheetGear.ValueType GetValueType(CellColumn store, int index)
		{
			int offset = index - this.FirstIndex;
			SpreadsheetGear.ValueType result;
			if (offset < this.Length)
			{
				switch (this.Kind)
				{
				case CellColumn.CellKind.Number:
					result = SpreadsheetGear.ValueType.Number;
					break;
				case CellColumn.CellKind.Formula:
					result = store.Cells.Items[this.DataOffset + offset].GetCellValueType(store.Dependencies(), index);
					break;
				case CellColumn.CellKind.Text:
					result = SpreadsheetGear.ValueType.Text;
					break;
				default:
					if (CellColumn.IsBooleanCode(store.IntValues.Items[this.DataOffset + offset]))
					{
						result = SpreadsheetGear.ValueType.Logical;
					}
					else
					{
						result = SpreadsheetGear.ValueType.Error;
					}
					break;
				}
			}
			else
			{
				result = SpreadsheetGear.ValueType.Empty;
			}
			return result;
		}
	}
}
