using System;
using System.Runtime.CompilerServices;

internal partial class CellColumn : IStorageRelocator
{
	/// <summary>
	/// Shared starting layout: one segment of kind 숨 beginning at index 0, so a fresh column is a
	/// single run of that kind covering every row.
	/// </summary>
	private static readonly Segment[] DefaultBlocks;

	internal GapBuffer<Segment> Segments;

	/// <summary>
	/// Number cells; a segment's DataOffset plus (index - FirstIndex) gives the slot for a row in
	/// the list that matches its kind.
	/// </summary>
	internal FreeListArray<double, Block> DoubleValues;

	/// <summary>
	/// Formula cells, kept in step with CellSlots: item i of each belongs to the same cell, so both
	/// must grow and shrink together.
	/// </summary>
	internal FreeListArray<Worksheet.ArrayGuard, Block> Cells;

	internal FreeListArray<double, Block> CellSlots;

	/// <summary>
	/// Holds shared-string ids for text segments and packed logical/error codes for the other
	/// integer kind.
	/// </summary>
	internal FreeListArray<int, Block> IntValues;

	internal readonly CellTable Owner;

	internal readonly Worksheet Context;

	internal int Epoch;

	private const int MinCode = 0;

	private const int MaxCode = 255;

	internal CellColumn(CellTable owner, int epoch)
	{
		Owner = owner;
		Context = (object)owner as Worksheet;
		Initialize(epoch);
	}

	[SpecialName]
	internal int SegmentCount()
	{
		return Segments.Count;
	}

	internal CellKind GetKind(int index, int segment)
	{
		// Rows past the segment's last index fall into the default kind 숨 rather than the
		// segment's stored kind.
		if (index <= Segments.Storage[segment].GetLastIndex())
		{
			return Segments.Storage[segment].Kind;
		}
		return CellKind.Empty;
	}

	internal string GetString(int index, int segment)
	{
		// Data slot is DataOffset + (index - FirstIndex); for a segment with FirstIndex 10 and
		// DataOffset 3, row 12 reads item 5.
		int stringId = IntValues.Items[Segments.Storage[segment].DataOffset + index - Segments.Storage[segment].FirstIndex];
		SharedStringTable.StringBucket bucket = StringTable()[stringId];
		return bucket.Records[SharedStringTable.GetLocalIndex(stringId)].GetString(bucket);
	}

	internal Worksheet.CellAlignmentKind GetAlignment(ref CellCursor cursor)
	{
		switch (cursor.Kind)
		{
		case CellKind.Number:
			return Worksheet.CellAlignmentKind.Number;
		case CellKind.Text:
			return Worksheet.CellAlignmentKind.Text;
		case CellKind.LogicalOrError:
			if (IsBooleanCode(IntValues[cursor.Column]))
			{
				return Worksheet.CellAlignmentKind.Logical;
			}
			return Worksheet.CellAlignmentKind.Error;
		default:
			return Cells[cursor.Column].윛();
		}
	}

	internal SpreadsheetGear.ValueType GetValueType(int index)
	{
		int segment = FindSegmentIndex(index);
		return Segments.Storage[segment].GetValueType(this, index);
	}

	/// <summary>
	/// Resets every value list before installing the one default segment, so no segment ever points
	/// at stale data after a reset.
	/// </summary>
	private void Initialize(int epoch)
	{
		Epoch = epoch;
		DoubleValues.Clear();
		Cells.Clear();
		CellSlots.Clear();
		// CellSlots gets a second call that the other lists do not.
		CellSlots.Detach();
		IntValues.Clear();
		Segments.Assign(DefaultBlocks);
	}

	static CellColumn()
	{
		DefaultBlocks = new Segment[1]
		{
			new Segment(CellKind.Empty, 0)
		};
	}

	internal int GetDataIndex(int index)
	{
		int segment = FindSegmentIndex(index);
		// Caller must pass a row that 왦 maps to a segment whose kind has data; for the default
		// kind the offset means nothing.
		return Segments.Storage[segment].DataOffset + index - Segments.Storage[segment].FirstIndex;
	}

	internal int GetDataIndex(int index, out int segment)
	{
		int found = FindSegmentIndex(index);
		segment = found;
		return Segments.Storage[found].DataOffset + index - Segments.Storage[found].FirstIndex;
	}

#if V0_NO_V1_CALLER // V1 method with no caller in any build (name and argument count grepped); its body names members no build declares
	[SpecialName]
	internal bool HasContextFlag()
	{
		return Context.풊();
	}
#endif

	[SpecialName]
	internal ChainLink[] ChainLinks()
	{
		return Owner.ckb.GetChains();
	}

	[SpecialName]
	internal SharedStringTable StringTable()
	{
		return Owner.ckc;
	}

	[SpecialName]
	internal CalcEngine Calculator()
	{
		return Owner.GetCalcEngine();
	}

	[SpecialName]
	internal Workbook Workbook()
	{
		return Owner.ckd;
	}

	[SpecialName]
	internal 꼖 Dependencies()
	{
		return Owner.ckb;
	}

	/// <summary>
	/// When the position is past the current count the list is grown to position + 1 instead of
	/// shifting, so appending also works.
	/// </summary>
	private void InsertSegment(int position, Segment segment)
	{
		if (position < Segments.Count)
		{
			Segments.OpenRange(position, 1);
		}
		else
		{
			Segments.ExtendTo(position + 1);
		}
		// The new segment is written only after room is made; writing first would overwrite the
		// entry at that position.
		Segments.SetExtending(position, segment);
	}

	private int AddSegment<TItem, TBlock>(ref FreeListArray<TItem, TBlock> values, int position, CellKind kind, int start, int size) where TBlock : struct, IFreeListLimits
	{
		InsertSegment(position, new Segment(kind, start));
		// The segment is located again through 얱 after insertion, since the shift can change where
		// the new entry lives.
		return Segments.Storage[Segments.ToPhysical(position)].Resize<TItem, TBlock>(this, ref values, size);
	}

	private void AddSegment<TItem, TBlock>(ref FreeListArray<TItem, TBlock> values, int position, CellKind kind, int start, int first, int second) where TBlock : struct, IFreeListLimits
	{
		InsertSegment(position, new Segment(kind, start, first, second));
	}

	internal bool ProbeCell(ref Probe probe, int index)
	{
		return Segments.Storage[FindSegmentIndex(index)].TryGetProbe(this, index, ref probe);
	}

	/// <summary>
	/// Walks rows firstRow..lastRow one run at a time and sets or clears the row flag 쀉 to match
	/// the criteria. Rows already flagged are only tested when includeFiltered is true.
	/// </summary>
	internal void ApplyFilter(int firstRow, int lastRow, bool includeFiltered, Worksheet.AutoFilterImpl.AutoFilterColumn.CriteriaBase criteria)
	{
		CellCursor cursor;
		Worksheet sheet = Context;
		// Epoch is read once so every criteria call in this pass sees the same value.
		int epoch = Epoch;
		int count = FirstSpan(out cursor, firstRow, lastRow);
		while (count != 0)
		{
			for (int i = 0; i < count; i++)
			{
				Worksheet.RowFlags flags = sheet.GetRowFlags(cursor.Row);
				if (includeFiltered || (flags & Worksheet.RowFlags.Hidden) == 0)
				{
					bool matches;
					switch (cursor.Kind)
					{
					case CellKind.Number:
						matches = criteria.bme(cursor.Row, epoch, DoubleValues.Items[cursor.Column]);
						break;
					case CellKind.Formula:
						matches = Cells.Items[cursor.Column].MatchesCriteria(Dependencies(), cursor.Row, criteria, ref CellSlots.Items[cursor.Column]);
						break;
					case CellKind.Text:
						// The text is expanded into the sheet's shared addressBuffer, so this call
						// must finish before another user of that buffer runs.
						StringTable().AddDependencies(IntValues.Items[cursor.Column], ref sheet.ckb.addressBuffer);
						matches = criteria.ᵰ(cursor.Row, epoch, sheet.ckb.addressBuffer);
						break;
					case CellKind.LogicalOrError:
					{
						int code = IntValues.Items[cursor.Column];
						// The packed code decides the call: when 삾(code) holds it is a logical
						// value, otherwise it is passed as an error.
						matches = IsBooleanCode(code) ? criteria.ḥ(cursor.Row, epoch, ToBoolean(code)) : criteria.Ớ(cursor.Row, epoch, ToValueError(code));
						break;
					}
					default:
						matches = criteria.bmj(cursor.Row, epoch);
						break;
					}
					// Flags are written back only when they change, keeping untouched rows out of
					// the sheet's update path.
					if (matches)
					{
						if ((flags & Worksheet.RowFlags.Hidden) != 0)
						{
							flags &= ~Worksheet.RowFlags.Hidden;
							sheet.SetRowFlags(cursor.Row, flags);
						}
					}
					else if ((flags & Worksheet.RowFlags.Hidden) == 0)
					{
						flags |= Worksheet.RowFlags.Hidden;
						sheet.SetRowFlags(cursor.Row, flags);
					}
				}
				// The cursor moves on for every row, including skipped ones, so it stays lined up
				// with the data slots.
				cursor.Advance();
			}
			// A run can reach past lastRow; stopping here keeps rows outside the range from being
			// read.
			if (cursor.Row > lastRow)
			{
				break;
			}
			count = NextSpan(ref cursor, lastRow);
		}
	}

	internal int CountEntries(ref CalcEngine.CalcContext context)
	{
		int total = 0;
		for (int count = FirstSpan(ref context); count != 0; count = NextSpan(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Formula:
			{
				// Rows before the CountReady result are left out of the sum; only the rest are
				// counted through each cell.
				for (int j = CountReady(ref context, count); j < count; j++)
				{
					total += Cells.Items[context.ParseCursor.Column + j].CountEmptyText();
				}
				break;
			}
			case CellKind.Text:
			{
				for (int i = 0; i < count; i++)
				{
					total += StringTable().GetUnusedFlag(IntValues.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Empty:
				total += count;
				break;
			}
			// Row moves by the whole run, so the check below ends the loop as soon as the range is
			// used up.
			context.ParseCursor.Row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
		return total;
	}

	internal void PushValue(ref CalcEngine.CalcContext context)
	{
		switch (Locate(ref context.ParseCursor))
		{
		default:
			return;
		case CellKind.Number:
			context.AddNumber(DoubleValues.Items[context.ParseCursor.Column]);
			return;
		case CellKind.Formula:
			Cells.Items[context.ParseCursor.Column].AddToAggregation(ref context, ref CellSlots.Items[context.ParseCursor.Column]);
			return;
		case CellKind.Text:
			// Text adds nothing unless the value collector asks for it, in which case the state is
			// flushed.
			if (context.Values.IsNumericMode())
			{
				context.FlushState();
				return;
			}
			break;
		case CellKind.LogicalOrError:
			PushBoolOrError(ref context, IntValues.Items[context.ParseCursor.Column]);
			break;
		}
	}

	/// <summary>
	/// In the numeric mode reported by 쭙, TRUE counts as 1.0 and FALSE only flushes; otherwise the
	/// logical value is pushed as is. Errors are always recorded and, in that mode, flushed too.
	/// </summary>
	internal static void PushBoolOrError(ref CalcEngine.CalcContext context, int code)
	{
		if (IsBooleanCode(code))
		{
			bool isTrue = ToBoolean(code);
			if (context.Values.IsNumericMode())
			{
				if (isTrue)
				{
					context.AddNumber(1.0);
				}
				else
				{
					context.FlushState();
				}
			}
			else
			{
				context.AddBool(isTrue);
			}
		}
		else
		{
			context.ReportError(ToValueError(code));
			if (context.Values.IsNumericMode())
			{
				context.FlushState();
			}
		}
	}

	/// <summary>
	/// Looks forward from position + 1 up to upperBound first, then backward from position - 1 down
	/// to lowerBound. A backward hit also pulls upperBound down to the found row.
	/// </summary>
	internal bool Search(ref CalcEngine.CalcContext context, ref int position, int lowerBound, ref int upperBound, FormulaCore.FormulaValueKind matcher)
	{
		int index = position + 1;
		int segment = FindSegmentIndex(index);
		int startSegment = segment;
		if (index <= upperBound)
		{
			while (Segments.Storage[segment].FirstIndex <= upperBound)
			{
				if (Segments.Storage[segment].FindMatch(ref context, this, index, upperBound, matcher, ref position, 1))
				{
					return true;
				}
				// 쓼 steps to the next segment; reaching Storage.Length means the column has no
				// more segments.
				if ((segment = Segments.NextPhysical(segment)) >= Segments.Storage.Length)
				{
					break;
				}
			}
		}
		index = position - 1;
		if (index >= lowerBound)
		{
			segment = startSegment;
			// Segment 0 is never searched backward; the loop stops once segment drops to 0.
			while (segment > 0)
			{
				// Skips segments starting after the search point until one covers it, then scans
				// downward from there.
				if (Segments.Storage[segment].FirstIndex <= index)
				{
					while (Segments.Storage[segment].GetLastIndex() >= lowerBound)
					{
						if (Segments.Storage[segment].FindMatch(ref context, this, index, lowerBound, matcher, ref position, -1))
						{
							upperBound = position;
							return true;
						}
						if ((segment = Segments.PreviousPhysical(segment)) <= 0)
						{
							break;
						}
					}
					break;
				}
				segment = Segments.PreviousPhysical(segment);
			}
		}
		return false;
	}

	internal int GetEntryCount(ref CalcEngine.CalcContext context)
	{
		switch (Locate(ref context.ParseCursor))
		{
		case CellKind.Formula:
			return Cells.Items[context.ParseCursor.Column].얱(ref context);
		case CellKind.Text:
			return StringTable().GetUnusedFlag(IntValues.Items[context.ParseCursor.Column]);
		case CellKind.Empty:
			return 1;
		default:
			return 0;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal int CountReady(ref CalcEngine.CalcContext context, int count)
	{
		if (context.SkipEvaluation())
		{
			return CountReadyRows(Cells.Items, ChainLinks(), context.ParseCursor.Row, context.ParseCursor.Column, count);
		}
		return ResolveRows(ref context, count);
	}

	/// <summary>
	/// Jumps along chain links: each link covers rows up to End, so a link ending at row 7 with the
	/// run at row 5 accounts for 3 rows. It stops at the first link for which 짯() holds.
	/// </summary>
	internal static int CountReadyRows(Worksheet.ArrayGuard[] guards, ChainLink[] links, int row, int column, int count)
	{
		int ready = 0;
		do
		{
			ref ChainLink link = ref links[guards[column + ready].CellIndex];
			if (link.NeedsUpdate())
			{
				return ready;
			}
			// The sum may go past count; the loop limit then ends it and count is returned, never
			// more.
			ready += link.End - (row + ready) + 1;
		}
		while (ready < count);
		return count;
	}

	/// <summary>
	/// Computes cells that are not ready as it goes, and returns the offset of the first one still
	/// pending, or count when none is. The cursor is set back by the number of processed rows at
	/// the end.
	/// </summary>
	private int ResolveRows(ref CalcEngine.CalcContext context, int count)
	{
		int firstPending = count;
		int processed = 0;
		while (true)
		{
			ref ChainLink link = ref ChainLinks()[Cells.Items[context.ParseCursor.Column].CellIndex];
			if (!link.뽔(ref context))
			{
				if (link.NeedsUpdate() && processed < firstPending)
				{
					firstPending = processed;
				}
				// A link that 뽔 rejects is skipped up to its Cursor row in one step.
				int step = link.Cursor - context.ParseCursor.Row + 1;
				context.ParseCursor.Advance(step);
				processed += step;
				if (processed >= count)
				{
					break;
				}
				continue;
			}
			Cells.Items[context.ParseCursor.Column].삾(ref context);
			if (Cells.Items[context.ParseCursor.Column].HasPayload && processed < firstPending)
			{
				firstPending = processed;
			}
			context.ParseCursor.Advance();
			processed++;
			if (processed >= count)
			{
				break;
			}
		}
		context.ParseCursor.Retreat(processed);
		return firstPending;
	}

	/// <summary>
	/// Buffers runs of ready formula values and pushes them in bulk. Whenever a cell must be
	/// handled alone, or skipped, the buffered run is flushed first so the values stay in row
	/// order.
	/// </summary>
	internal void PushCells(ref CalcEngine.CalcContext context, int count)
	{
		int processed = 0;
		int flushed = 0;
		while (true)
		{
			int linkIndex = Cells.Items[context.ParseCursor.Column].CellIndex;
			ChainLink[] links = ChainLinks();
			if ((context.Values.SkipSubtotalCells && links[linkIndex].GetFormula().CallsSubtotal()) || (context.Values.SkipNestedAggregates && links[linkIndex].GetFormula().HasNestedSubtotal()))
			{
				if (processed > flushed)
				{
					// The buffered run ends at the cursor, so its start is Column minus the number
					// of rows not yet flushed.
					context.Values.AddNumbers(CellSlots.Items, context.ParseCursor.Column - (processed - flushed), processed - flushed);
				}
				int skipped = links[linkIndex].End - context.ParseCursor.Row + 1;
				context.ParseCursor.Advance(skipped);
				processed += skipped;
				// Skipped rows count as flushed so they are never pushed.
				flushed = processed;
				if (processed >= count)
				{
					break;
				}
				continue;
			}
			if (context.SkipEvaluation())
			{
				if (!links[linkIndex].NeedsUpdate())
				{
					int passed = links[linkIndex].End - context.ParseCursor.Row + 1;
					context.ParseCursor.Advance(passed);
					processed += passed;
					if (processed >= count)
					{
						break;
					}
					continue;
				}
			}
			else if (!links[linkIndex].뽔(ref context) && !links[linkIndex].NeedsUpdate())
			{
				int passed = links[linkIndex].Cursor - context.ParseCursor.Row + 1;
				context.ParseCursor.Advance(passed);
				processed += passed;
				if (processed >= count)
				{
					break;
				}
				continue;
			}
			if (processed > flushed)
			{
				context.Values.AddNumbers(CellSlots.Items, context.ParseCursor.Column - (processed - flushed), processed - flushed);
			}
			Cells.Items[context.ParseCursor.Column].셳(ref context, ref CellSlots.Items[context.ParseCursor.Column]);
			context.ParseCursor.Advance();
			processed++;
			flushed = processed;
			if (processed >= count)
			{
				break;
			}
		}
		// A skip may move past the run's end; the cursor is moved back so it sits exactly count
		// rows past where it began.
		if (processed > count)
		{
			context.ParseCursor.Advance(count - processed);
		}
		// Whatever is still buffered at the end is pushed here.
		if (count > flushed)
		{
			context.Values.AddNumbers(CellSlots.Items, context.ParseCursor.Column - (count - flushed), count - flushed);
		}
	}

	internal void PushAll(ref CalcEngine.CalcContext context)
	{
		for (int count = FirstRun(ref context); count != 0; count = NextRun(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Number:
				context.AddNumbers(DoubleValues.Items, context.ParseCursor.Column, count);
				break;
			case CellKind.Formula:
			{
				int ready = CountReady(ref context, count);
				if (ready != 0)
				{
					context.AddNumbers(CellSlots.Items, context.ParseCursor.Column, ready);
				}
				// Rows from ready onward are evaluated one at a time, after the bulk copy of the
				// earlier ones.
				for (int i = ready; i < count; i++)
				{
					Cells.Items[context.ParseCursor.Column + i].왦(ref context, ref CellSlots.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Text:
				if (context.Values.IsNumericMode())
				{
					for (int i = 0; i < count; i++)
					{
						context.FlushState();
					}
				}
				break;
			default:
			{
				for (int i = 0; i < count; i++)
				{
					PushBoolOrError(ref context, IntValues.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			}
			context.ParseCursor.Row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
	}

	internal void FormatCell(int index, bool quote, out EscapedNameBuffer buffer)
	{
		Segments.Storage[FindSegmentIndex(index)].GetDisplayText(this, index, quote, out buffer);
	}

	internal void FormatCell(ref CalcEngine.CalcContext context, int index, ref EscapedNameBuffer buffer, SpreadsheetGear.ReferenceStyle style, bool quote)
	{
		Segments.Storage[FindSegmentIndex(index)].AppendText(ref context, this, index, ref buffer, style, quote);
	}

#if V0_NO_V1_CALLER // only callers: V0 methods of SpreadsheetGear/Advanced/Cells/CellTable.cs under this guard; ArrayWriter (= 壔.Formula2) / ArrayWriter2 (V0 struct 삋) declared nowhere
	internal void WriteArray(ref CalcEngine.CalcContext context, 壔.凇 evaluator, 壔.ArrayWriter writer)
	{
		for (int count = FirstRun(ref context); count != 0; count = NextRun(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Number:
				writer.槌(ref context, DoubleValues.Items, context.ParseCursor.Column, count);
				break;
			case CellKind.Formula:
			{
				int ready = CountReady(ref context, count);
				if (ready != 0)
				{
					writer.槌(ref context, CellSlots.Items, context.ParseCursor.Column, ready);
				}
				for (int i = ready; i < count; i++)
				{
					Cells.Items[context.ParseCursor.Column + i].뽔(ref context, evaluator, writer, ref CellSlots.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Text:
			{
				for (int i = 0; i < count; i++)
				{
					int stringId = IntValues.Items[context.ParseCursor.Column + i];
					SharedStringTable.StringBucket bucket = StringTable()[stringId];
					bucket.Records[SharedStringTable.GetLocalIndex(stringId)].LoadInto(bucket, (壔.匬)(object)evaluator);
					writer.㡎(ref context, writer.식(ref context, evaluator));
				}
				break;
			}
			default:
			{
				for (int i = 0; i < count; i++)
				{
					((壔.匬)(object)evaluator).SetFromCode(IntValues.Items[context.ParseCursor.Column + i]);
					writer.㡎(ref context, writer.식(ref context, evaluator));
				}
				break;
			}
			}
			context.ParseCursor.Row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
	}
#endif

#if V0_NO_V1_CALLER // only callers: V0 methods of SpreadsheetGear/Advanced/Cells/CellTable.cs under this guard; ArrayWriter (= 壔.Formula2) / ArrayWriter2 (V0 struct 삋) declared nowhere
	internal void WriteArray(ref CalcEngine.CalcContext context, 壔.凇 evaluator, ref 壔.ArrayWriter2 writer)
	{
		for (int count = FirstRun(ref context); count != 0; count = NextRun(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Number:
			{
				for (int i = 0; i < count; i++)
				{
					writer.뽔(DoubleValues.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Formula:
			{
				int ready = CountReady(ref context, count);
				for (int i = 0; i < ready; i++)
				{
					writer.뽔(CellSlots.Items[context.ParseCursor.Column + i]);
				}
				for (int i = ready; i < count; i++)
				{
					Cells.Items[context.ParseCursor.Column + i].뽔(ref context, evaluator, ref writer, ref CellSlots.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Text:
			{
				for (int i = 0; i < count; i++)
				{
					int stringId = IntValues.Items[context.ParseCursor.Column + i];
					SharedStringTable.StringBucket bucket = StringTable()[stringId];
					bucket.Records[SharedStringTable.GetLocalIndex(stringId)].LoadInto(bucket, (壔.匬)(object)evaluator);
					writer.뽔(ref context, ((壔.匬)(object)evaluator).쟐());
				}
				break;
			}
			default:
			{
				for (int i = 0; i < count; i++)
				{
					((壔.匬)(object)evaluator).SetFromCode(IntValues.Items[context.ParseCursor.Column + i]);
					if (((壔.匬)(object)evaluator).찎())
					{
						writer.뽔(SpreadsheetGear.ValueError.Value);
					}
					else
					{
						writer.뽔(((壔.匬)(object)evaluator).큌());
					}
				}
				break;
			}
			}
			context.ParseCursor.Row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
	}
#endif

	internal void PushSingle(ref CalcEngine.CalcContext context)
	{
		switch (Locate(ref context.ParseCursor))
		{
		default:
			return;
		case CellKind.Number:
			context.Values.AddNumber(DoubleValues.Items[context.ParseCursor.Column]);
			return;
		case CellKind.Formula:
			if (!Cells.Items[context.ParseCursor.Column].쎒(ref context))
			{
				Cells.Items[context.ParseCursor.Column].셳(ref context, ref CellSlots.Items[context.ParseCursor.Column]);
				return;
			}
			break;
		case CellKind.Text:
			context.Values.CountText(1);
			return;
		case CellKind.LogicalOrError:
			context.Values.AddCodes(ref context, IntValues.Items, context.ParseCursor.Column, 1);
			break;
		}
	}

	internal void PushRange(ref CalcEngine.CalcContext context)
	{
		for (int count = FirstRun(ref context); count != 0; count = NextRun(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Number:
				context.Values.AddNumbers(DoubleValues.Items, context.ParseCursor.Column, count);
				break;
			case CellKind.Formula:
				PushCells(ref context, count);
				// PushCells has already moved the cursor across the run, so count is set to 0 to
				// keep the row advance below from moving it again.
				count = 0;
				break;
			case CellKind.Text:
				context.Values.CountText(count);
				break;
			default:
				context.Values.AddCodes(ref context, IntValues.Items, context.ParseCursor.Column, count);
				break;
			}
			context.ParseCursor.Row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Scans the formula cells in range for links to chains that conflict with the current one.
	/// When mode is nonzero it returns at the first hit; otherwise it records every hit and returns
	/// whether any was found.
	/// </summary>
	internal bool CheckDependencies(ref CalcEngine.CalcContext context, FormulaCore.Formula2 formula, FormulaCore.PrepareMode mode)
	{
		bool found = false;
		ChainLink[] links = ChainLinks();
		for (int count = FirstFormulaRun(ref context); count != 0; count = NextFormulaRun(ref context))
		{
			int end = context.ParseCursor.Row + count;
			do
			{
				int linkIndex = Cells.Items[context.ParseCursor.Column].CellIndex;
				ref ChainLink link = ref links[linkIndex];
				CalcChain chain = link.GetSource();
				int linkEnd = link.End;
				int row = context.ParseCursor.Row;
				// The cursor jumps to the last row the link covers, capped at EndRow; the 쀉() call
				// at the end of the loop then moves past it.
				context.ParseCursor.Advance(Math.Min(linkEnd, context.EndRow) - row);
				if (chain != null)
				{
					// A chain that is lower on the first measure but higher on the second is
					// reported as a dependency.
					if ((int)chain.GetKind() < (int)context.GetCursor().GetKind())
					{
						if ((int)chain.GetKindClass() > (int)context.GetCursor().GetKindClass())
						{
							context.SetActiveChain(chain, linkIndex);
							if (mode != 0)
							{
								return true;
							}
							found = true;
						}
					}
					else if ((object)chain == (object)context.GetCursor())
					{
						if (context.activeChain == null)
						{
							if (link.IsActive()) // V1 종(): a link with a generation (255 = inactive) is pending at that depth
							{
								if (!found)
								{
									int generation = link.Generation;
									// Keeps the deepest pending link; a tie between two different
									// links clears pendingIndex back to 0.
									if (generation > context.depth)
									{
										context.pendingIndex = linkIndex;
										context.depth = generation;
									}
									else if (generation == context.depth && context.pendingIndex != 0 && context.pendingIndex != linkIndex)
									{
										context.pendingIndex = 0;
									}
								}
							}
							else if ((int)link.GetState() < 3)
							{
								int head = context.ChainHead.GetNodeLink();
								if (linkIndex != head)
								{
									// Outside the head link, this returns at once when the head's
									// 숨() value is nonzero and the link's 식() state is not 0: the
									// head, retried, waits on a link this pass met and has not
									// calculated (a circular reference), so it goes to its owner's
									// circular chain (as SplitChains picks it), which
									// CalculateCircular repeats.
									if (links[head].GetLevel() != 0 && (int)link.GetState() != 0)
									{
										context.SetActiveChain(chain.GetOwner()[CalcChainKind.Circular], 0);
										return true;
									}
									found = true;
									// A link already in state 삾 is not queued again, so each one
									// is deferred only once.
									if (link.GetState() != ChainLinkState.Deferred)
									{
										context.hasDeferred = true;
										context.GetCursor().MoveBefore(head, linkIndex); // V1 뽔(int, int)
										link.SetState(ChainLinkState.Deferred);
									}
									if (mode != 0)
									{
										return true;
									}
								}
								else if (!found)
								{
									found = true;
									if (!context.IsDate())
									{
										int rangeStart = link.Start;
										int rangeEnd = link.End;
										if ((object)formula is FormulaCore.SheetCellReference dimension)
										{
											// A formula whose referenced range starts before the
											// link's start is marked volatile and the hit is
											// dropped (V0 壔.CellTextElement = the cell reference, dqi = its
											// relative row).
											if (dimension.IsRowRelative() && dimension.ResolveRow(rangeStart) < rangeStart)
											{
												context.isVolatileResult = true;
												found = false;
											}
										}
										else
										{
											// V0 PairArgument.뽔(ref first, ref last): guess, the
											// area (V1 娾), placed from the run's first row, ends
											// above it, so every row of the run reads rows the run
											// has already evaluated (rangeEnd no longer needed).
											FormulaCore.SheetAreaReference pair = formula as FormulaCore.SheetAreaReference;
											if (pair != null && pair.IsLastRowRelative() && ((pair.GetLastRow() + rangeStart) & 1048575) < rangeStart)
											{
												context.isVolatileResult = true;
												found = false;
											}
										}
									}
									// A hit kept here is the head reading its own cells (a
									// cell that refers to itself), so it goes to its owner's
									// circular chain as a retried head does above.
									if (found)
									{
										context.SetActiveChain(chain.GetOwner()[CalcChainKind.Circular], 0);
										return true;
									}
								}
							}
							else
							{
								if (mode != 0)
								{
									return true;
								}
								// depth is set to byte.MaxValue so that no later generation can
								// beat it, and the pending link is cleared.
								context.depth = byte.MaxValue;
								context.pendingIndex = 0;
							}
						}
					}
					else
					{
						context.SetActiveChain(chain, linkIndex);
						if (mode != 0)
						{
							return true;
						}
						found = true;
					}
				}
				context.ParseCursor.Advance();
			}
			while (context.ParseCursor.Row < end);
			// Once the run reaches past EndRow nothing is left to scan.
			if (end > context.EndRow)
			{
				break;
			}
			context.ParseCursor.Advance(end - context.ParseCursor.Row);
		}
		return found;
	}

	/// <summary>
	/// Returns true when any formula cell in firstRow..lastRow is still pending. With checkChains
	/// it only looks at links for which 퉫().줺() holds. With skipFlagged, cells carrying flag 쀉 or 셳
	/// are ignored.
	/// </summary>
	internal bool HasPendingCells(bool checkChains, int firstRow, int lastRow, bool skipFlagged)
	{
		CellCursor cursor;
		int count = FirstRun(out cursor, firstRow, lastRow);
		while (count != 0)
		{
			if (cursor.Kind == CellKind.Formula)
			{
				ChainLink[] links = ChainLinks();
				if (!checkChains)
				{
					int i = 0;
					while (i < count)
					{
						int linkIndex = Cells.Items[cursor.Column + i].CellIndex;
						int limit = Math.Min(lastRow, links[linkIndex].End);
						if (limit > links[linkIndex].Cursor)
						{
							if (!skipFlagged || (Cells.Items[cursor.Column + i].GetFlags() & (Worksheet.ArrayGuard.CellFlags.Evaluating | Worksheet.ArrayGuard.CellFlags.셳)) == 0)
							{
								return true;
							}
							i++;
						}
						else
						{
							// A link with nothing pending is skipped up to limit, the last row it
							// covers within the range.
							i += limit - (cursor.Row + i) + 1;
						}
					}
				}
				else
				{
					int j = 0;
					while (j < count)
					{
						int linkIndex = Cells.Items[cursor.Column + j].CellIndex;
						int limit = Math.Min(lastRow, links[linkIndex].End);
						if (links[linkIndex].GetFormula().IsMarked()) // V1 줺(): guess, the formulas recalculated every time (ChainLink.Begin)
						{
							if (limit > links[linkIndex].Cursor)
							{
								return true;
							}
							do
							{
								if (Cells.Items[cursor.Column + j].셳())
								{
									return true;
								}
								j++;
							}
							while (cursor.Row + j <= limit);
						}
						else
						{
							j += limit - (cursor.Row + j) + 1;
						}
					}
				}
			}
			cursor.Row += count;
			if (cursor.Row > lastRow)
			{
				break;
			}
			count = NextRun(ref cursor, lastRow);
		}
		return false;
	}

#if V0_NO_V1_CALLER // V1 method with no caller in any build (name and argument count grepped); its body names members no build declares
	internal void CopyValues(ref CalcEngine.CalcContext context, double[] target, int offset)
	{
		for (int count = FirstSpan(ref context); count != 0; count = NextSpan(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Number:
				ArrayUtil.Copy(DoubleValues.Items, context.ParseCursor.Column, target, offset, count);
				break;
			case CellKind.Formula:
			{
				int ready = CountReady(ref context, count);
				if (ready != 0)
				{
					ArrayUtil.Copy(CellSlots.Items, context.ParseCursor.Column, target, offset, ready);
				}
				for (int i = ready; i < count; i++)
				{
					target[offset + i] = Cells.Items[context.ParseCursor.Column + i].식(ref context, ref CellSlots.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Text:
			case CellKind.Empty:
				context.쀉(target, offset, count);
				break;
			default:
			{
				for (int i = 0; i < count; i++)
				{
					ReadBoolOrError(ref context, IntValues.Items[context.ParseCursor.Column + i], ref target[offset + i]);
				}
				break;
			}
			}
			context.ParseCursor.Row += count;
			// offset moves with Row so target stays lined up with the rows it came from.
			offset += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
	}
#endif

	/// <summary>
	/// Logical values read as 0.0, and in read-only mode they also record a value error. Error
	/// codes leave 0.0 in the target and record the error.
	/// </summary>
	private static void ReadBoolOrError(ref CalcEngine.CalcContext context, int code, ref double value)
	{
		value = 0.0;
		if (IsBooleanCode(code))
		{
			if (context.IsReadOnly)
			{
				context.ReportError(SpreadsheetGear.ValueError.Value);
			}
		}
		else
		{
			context.ReportError(ToValueError(code));
		}
	}

#if V0_NO_V1_CALLER // V1 method with no caller in any build (name and argument count grepped); its body names members no build declares
	internal void CopyValue(ref CalcEngine.CalcContext context, double[] target, int offset)
	{
		switch (Locate(ref context.ParseCursor))
		{
		case CellKind.Number:
			target[offset] = DoubleValues.Items[context.ParseCursor.Column];
			return;
		case CellKind.Formula:
			target[offset] = Cells.Items[context.ParseCursor.Column].쎒(ref context, ref CellSlots.Items[context.ParseCursor.Column]);
			return;
		case CellKind.Text:
		case CellKind.Empty:
			context.쀉(target, offset, 1);
			return;
		default:
			ReadBoolOrError(ref context, IntValues.Items[context.ParseCursor.Column], ref target[offset]);
			return;
		}
	}
#endif

	internal void WriteValues(ref CalcEngine.CalcContext context, FormulaCore.ValueTable target, int row, int column)
	{
		for (int count = FirstSpan(ref context); count != 0; count = NextSpan(ref context))
		{
			int baseIndex = target.GetIndex(row, column);
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Number:
			{
				for (int i = 0; i < count; i++)
				{
					target.GetItem(baseIndex + i).SetValue(DoubleValues.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Formula:
			{
				int ready = CountReady(ref context, count);
				for (int i = 0; i < ready; i++)
				{
					target.GetItem(baseIndex + i).SetValue(CellSlots.Items[context.ParseCursor.Column + i]);
				}
				for (int i = ready; i < count; i++)
				{
					Cells.Items[context.ParseCursor.Column + i].삾(ref context, target.GetItem(baseIndex + i), ref CellSlots.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			case CellKind.Text:
			{
				for (int i = 0; i < count; i++)
				{
					StringTable().SetComputedValue(IntValues.Items[context.ParseCursor.Column + i], target.GetItem(baseIndex + i));
				}
				break;
			}
			case CellKind.LogicalOrError:
			{
				for (int i = 0; i < count; i++)
				{
					target.GetItem(baseIndex + i).SetFromCode(ref context, IntValues.Items[context.ParseCursor.Column + i]);
				}
				break;
			}
			default:
			{
				// Cells with no value (empty, not yet computed) are empty items of the table (the
				// CalcContext blank fill that V1 calls here is not accessible; the same in place).
				for (int i = 0; i < count; i++)
				{
					target.GetItem(baseIndex + i).SetEmpty();
				}
				break;
			}
			}
			context.ParseCursor.Row += count;
			row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
	}

#if V0_NO_V1_CALLER // V1 method with no caller in any build (name and argument count grepped); its body names members no build declares
	internal int Compare(ref CalcEngine.CalcContext context, 壔.凇 evaluator, out bool hasValue)
	{
		hasValue = true;
		switch (Locate(ref context.ParseCursor))
		{
		case CellKind.Number:
			// The result is negated, so its sign is the reverse of the evaluator's own comparison.
			return -evaluator.뽔(ref context, ref DoubleValues.Items[context.ParseCursor.Column]);
		case CellKind.Formula:
			return Cells.Items[context.ParseCursor.Column].삾(ref context, evaluator, ref CellSlots.Items[context.ParseCursor.Column]);
		case CellKind.Text:
			return StringTable().Evaluate(IntValues.Items[context.ParseCursor.Column], ref context, evaluator);
		case CellKind.LogicalOrError:
			return -evaluator.쀉(ref context, IntValues.Items[context.ParseCursor.Column]);
		default:
			// Empty cells report hasValue false but still return a comparison result.
			hasValue = false;
			return -evaluator.퉫(ref context);
		}
	}
#endif

	/// <summary>
	/// Returns the first row whose value matches pattern, or -1 when none does. Text and formula
	/// runs are tested; other kinds are skipped.
	/// </summary>
	internal int FindMatch(ref CalcEngine.CalcContext context, ref EscapedNameBuffer pattern)
	{
		WorkbookCulture.ArgFlags flags = default(WorkbookCulture.ArgFlags);
		WorkbookCulture.PrepareCriterion(ref pattern, ref flags);
		for (int count = FirstRun(ref context); count != 0; count = NextRun(ref context))
		{
			switch (context.ParseCursor.Kind)
			{
			case CellKind.Formula:
			{
				int done = 0;
				while (done < count)
				{
					if (!context.SkipEvaluation())
					{
						Cells.Items[context.ParseCursor.Column].RefreshValue(ref context);
					}
					int linkIndex = Cells.Items[context.ParseCursor.Column].CellIndex;
					// The step is at least 1 so the loop always moves forward, and at most what is
					// left of the run.
					int step = Math.Max(Math.Min(context.Engine.GetChains()[linkIndex].Cursor - context.ParseCursor.Row + 1, count - done), 1);
					if (context.Engine.GetChains()[linkIndex].NeedsUpdate())
					{
						for (int i = 0; i < step; i++)
						{
							if (Cells.Items[context.ParseCursor.Column + i].뽔(ref context, ref pattern, flags, ref CellSlots.Items[context.ParseCursor.Column + i]))
							{
								return context.ParseCursor.Row + i;
							}
						}
					}
					context.ParseCursor.Advance(step);
					done += step;
				}
				// The cursor has already moved across the run, so count is set to 0 to keep the
				// advance below from moving it again.
				count = 0;
				break;
			}
			case CellKind.Text:
			{
				SharedStringTable table = StringTable();
				// The flags decide which string matcher is used, and the loop is chosen once for
				// the whole run.
				if (WorkbookCulture.IsExactMatch(flags))
				{
					for (int i = 0; i < count; i++)
					{
						int stringId = IntValues.Items[context.ParseCursor.Column + i];
						SharedStringTable.StringBucket bucket = table[stringId];
						if (bucket.Records[SharedStringTable.GetLocalIndex(stringId)].EqualsText(ref context, bucket, ref pattern))
						{
							return context.ParseCursor.Row + i;
						}
					}
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						int stringId = IntValues.Items[context.ParseCursor.Column + i];
						SharedStringTable.StringBucket bucket = table[stringId];
						if (bucket.Records[SharedStringTable.GetLocalIndex(stringId)].MatchesPattern(ref context, bucket, ref pattern, flags))
						{
							return context.ParseCursor.Row + i;
						}
					}
				}
				break;
			}
			}
			context.ParseCursor.Row += count;
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
		return -1;
	}
}
