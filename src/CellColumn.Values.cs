/*
 * Reads, compares, converts and writes the values of one column of cells, where each row belongs
 * to a segment whose kind (number, formula, text, logical-or-error, or blank) picks the typed
 * array that holds its data. Most readers first call Locate on cx.ParseCursor, which gives the
 * kind and leaves the cursor's Column as an index into DoubleValues, IntValues, Cells or
 * CellSlots; formula cells are passed on to the entry in Cells.Items along with their slot in
 * CellSlots.Items. Text cells keep a code in IntValues that picks a bucket in StringTable() and a
 * record inside it through GetLocalIndex. Setters go through AllocateSlot to get a data slot for a
 * row, and formula setters also tie the row into a chain link kept by Dependencies(). Range
 * walkers move from segment to segment with Segments.NextPhysical.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal partial class CellColumn : IStorageRelocator
{
	/// <summary>
	/// Walks the rows from cx.StartRow to cx.EndRow one run at a time, where a run is a stretch of
	/// cells of one kind, and reports matching rows to cx.frame as offsets from StartRow. For
	/// example, with StartRow 5, the cell at i = 2 in a run starting at row 8 is reported as offset
	/// 5. Number runs are passed over here.
	/// </summary>
	internal void ScanRange(ref CalcEngine.CalcContext cx)
	{
		CellCursor cursor;
		// Stays true until a blank run is met while the rule refuses blanks; after that only runs
		// holding values are fetched.
		bool includeBlanks = true;
		// FirstRun fills the cursor and returns the length of the first run, and zero when there
		// is nothing to walk, in which case the loop body never runs.
		int count = FirstRun(out cursor, cx.StartRow, cx.EndRow);
		while (count != 0)
		{
			switch (cursor.Kind)
			{
				case CellKind.Formula:
					{
						int first;
						// When evaluation is skipped, only cells from the first unevaluated one
						// onward are tested; otherwise the run is evaluated first and ResolveRows
						// gives the start index.
						if (cx.SkipEvaluation())
						{
							first = CountReadyRows(Cells.Items, ChainLinks(), cursor.Row, cursor.Column, count);
						}
						else
						{
							cx.ParseCursor = cursor;
							first = ResolveRows(ref cx, count);
						}
						// Counting with a target only counts matching rows; otherwise each match
						// is offered to VisitMatch, and accepted rows go on to the formula cell
						// with its slot.
						if (cx.frame.CollectAndCount && cx.frame.Target != null)
						{
							for (int i = first; i < count; i++)
							{
								// Column plus i indexes the run's data, because the cells of one
								// run sit next to each other in Cells.Items and CellSlots.Items.
								if (Cells.Items[cursor.Column + i].MatchesRule(ref cx, Context, ref cx.frame.Rule, ref CellSlots.Items[cursor.Column + i], true))
								{
									cx.frame.CountMatch(ref cx, cursor.Row + i - cx.StartRow);
								}
							}
						}
						else
						{
							for (int i = first; i < count; i++)
							{
								// The last argument is true only when the frame is not counting;
								// the cell is used only when it matches and VisitMatch accepts the
								// row.
								if (Cells.Items[cursor.Column + i].MatchesRule(ref cx, Context, ref cx.frame.Rule, ref CellSlots.Items[cursor.Column + i], !cx.frame.CollectAndCount) && cx.frame.VisitMatch(ref cx, cursor.Row + i - cx.StartRow))
								{
									Cells.Items[cursor.Column + i].삾(ref cx, ref CellSlots.Items[cursor.Column + i]);
								}
							}
						}
						break;
					}
				case CellKind.Text:
					// Text runs are tested only when the frame collects neither values nor counts,
					// or when it has a target; in every other case they are passed over.
					if ((!cx.frame.CollectValues && !cx.frame.CollectAndCount) || cx.frame.Target != null)
					{
						if (cx.frame.CollectAndCount)
						{
							for (int i = 0; i < count; i++)
							{
								int code = IntValues.Items[cursor.Column + i];
								// The code picks a bucket from the shared string table, and
								// GetLocalIndex picks the record inside that bucket; the record
								// applies the rule.
								SharedStringTable.StringBucket bucket = StringTable()[code];
								if (bucket.Records[SharedStringTable.GetLocalIndex(code)].Accept(bucket, ref cx, ref cx.frame.Rule))
								{
									cx.frame.CountMatch(ref cx, cursor.Row + i - cx.StartRow);
								}
							}
						}
						else
						{
							for (int i = 0; i < count; i++)
							{
								int code = IntValues.Items[cursor.Column + i];
								SharedStringTable.StringBucket bucket = StringTable()[code];
								if (bucket.Records[SharedStringTable.GetLocalIndex(code)].Accept(bucket, ref cx, ref cx.frame.Rule))
								{
									cx.frame.VisitMatch(ref cx, cursor.Row + i - cx.StartRow);
								}
							}
						}
					}
					break;
				case CellKind.LogicalOrError:
					// When not counting, matching logical or error codes that VisitMatch accepts
					// are pushed through PushBoolOrError.
					if (!cx.frame.CollectAndCount)
					{
						for (int i = 0; i < count; i++)
						{
							int code = IntValues.Items[cursor.Column + i];
							if (MatchesRule(ref cx, ref cx.frame.Rule, code) && cx.frame.VisitMatch(ref cx, cursor.Row + i - cx.StartRow))
							{
								PushBoolOrError(ref cx, code);
							}
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							int code = IntValues.Items[cursor.Column + i];
							if (MatchesRule(ref cx, ref cx.frame.Rule, code))
							{
								// While counting, a matching boolean counts only when the frame
								// has a source, and a matching error counts when there is a
								// target; failing both, it falls back to VisitMatch and a push.
								if (IsBooleanCode(code))
								{
									if (cx.frame.Source != null)
									{
										cx.frame.CountMatch(ref cx, cursor.Row + i - cx.StartRow);
									}
								}
								else if (cx.frame.Target != null)
								{
									cx.frame.CountMatch(ref cx, cursor.Row + i - cx.StartRow);
								}
								else if (cx.frame.VisitMatch(ref cx, cursor.Row + i - cx.StartRow))
								{
									PushBoolOrError(ref cx, code);
								}
							}
						}
					}
					break;
				// A blank run matches as a whole when the rule takes blanks: counting frames count
				// each row, and other frames get the whole block in one VisitBlock call.
				case CellKind.Empty:
					if (cx.frame.Rule.IsEligible)
					{
						if (cx.frame.CollectAndCount)
						{
							for (int i = 0; i < count; i++)
							{
								cx.frame.CountMatch(ref cx, cursor.Row + i - cx.StartRow);
							}
						}
						else
						{
							cx.frame.VisitBlock(ref cx, cursor.Row - cx.StartRow, count);
						}
					}
					else
					{
						// The rule refuses blanks, so further blank runs are skipped by switching
						// to NextValueRun below.
						includeBlanks = false;
					}
					break;
				case CellKind.Number:
					break;
			}
			// Moves to the first row after the run, e.g. a run of 3 starting at row 8 leaves the
			// cursor at row 11; the loop ends as soon as that passes EndRow.
			cursor.Row += count;
			if (cursor.Row > cx.EndRow)
			{
				break;
			}
			count = includeBlanks ? NextRun(ref cursor, cx.EndRow) : NextValueRun(ref cursor, cx.EndRow);
		}
	}

	/// <summary>
	/// Adds the cell's value to cx.Results for numbers, hands formula cells on, and pushes logical
	/// or error codes; text and blank cells add nothing.
	/// </summary>
	internal void PushResult(ref CalcEngine.CalcContext cx)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				cx.Results.Add(DoubleValues.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Formula:
				Cells.Items[cx.ParseCursor.Column].삾(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.LogicalOrError:
				PushBoolOrError(ref cx, IntValues.Items[cx.ParseCursor.Column]);
				break;
		}
	}

	/// <summary>
	/// True only when a value was added: a number always, a formula as its cell reports; text and
	/// blank give false.
	/// </summary>
	internal bool TryPushValue(ref CalcEngine.CalcContext cx)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				cx.Results.Add(DoubleValues.Items[cx.ParseCursor.Column]);
				return true;
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].쀉(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.LogicalOrError:
				PushBoolOrError(ref cx, IntValues.Items[cx.ParseCursor.Column]);
				break;
		}
		return false;
	}

	/// <summary>
	/// Hashes the located cell's value according to its kind; a blank gives 0. Text is first copied
	/// into cx.formulaText, which is why that buffer is overwritten on each text hash.
	/// </summary>
	internal int HashValue(ref CalcEngine.CalcContext cx)
	{
		CellKind kind = Locate(ref cx.ParseCursor);
		switch (kind)
		{
			case CellKind.Number:
				return FormulaCore.FormulaResult.HashNumber(ref DoubleValues.Items[cx.ParseCursor.Column]);
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].GetTypeCode(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].CopyTo(bucket, ref cx.formulaText);
					return FormulaCore.FormulaResult.HashText(ref cx.formulaText);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return FormulaCore.FormulaResult.HashLogical(ToBoolean(num));
					}
					// An error cell also records its error in the context before its hash is
					// returned.
					SpreadsheetGear.ValueError value = ToValueError(num);
					cx.SetLastError(value);
					return FormulaCore.FormulaResult.HashError(value);
				}
			default:
				return 0;
		}
	}

	/// <summary>
	/// Compares the located cell with a logical value; positive when the cell ranks above it.
	/// </summary>
	internal int CompareBool(ref CalcEngine.CalcContext cx, bool value)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return -2;
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].뽔(ref cx, value, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					return StringTable().GetRecords(index)[SharedStringTable.GetLocalIndex(index)].CompareToLogical(ref cx);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						// Booleans compare as 1 and 0, e.g. a true cell against false gives 1 - 0
						// = 1, and false against true gives -1.
						return (ToBoolean(num) ? 1 : 0) - (value ? 1 : 0);
					}
					cx.SetLastError(ToValueError(num));
					return 1;
				}
			default:
				// A blank acts as false: it gives -1 against true and 0 against false.
				return value ? (-1) : 0;
		}
	}

	/// <summary>
	/// Compares the located cell with obj: numbers go through MathUtil.CompareApprox, and booleans
	/// and errors give fixed results, with errors also recorded in the context.
	/// </summary>
	internal int CompareNumber(ref CalcEngine.CalcContext cx, ref double obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return global::MathUtil.CompareApprox(DoubleValues.Items[cx.ParseCursor.Column], obj);
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].CompareWith(ref cx, ref CellSlots.Items[cx.ParseCursor.Column], ref obj);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					return StringTable().GetRecords(index)[SharedStringTable.GetLocalIndex(index)].CompareToNumber(ref cx);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return 2;
					}
					cx.SetLastError(ToValueError(num));
					return 3;
				}
			default:
				// A blank acts as zero, so against obj = 5 the result is -1, against -5 it is 1,
				// and against 0 it is 0.
				if (0d < obj)
				{
					return -1;
				}
				return 0d > obj ? 1 : 0;
		}
	}

	/// <summary>
	/// Compares the located cell with the text in obj, giving fixed results for numbers and logical
	/// or error codes.
	/// </summary>
	internal int CompareText(ref CalcEngine.CalcContext cx, ref EscapedNameBuffer obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return -1;
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].CompareWithText(ref cx, ref obj, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].CompareWithText(bucket, ref cx, ref obj);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return 1;
					}
					cx.SetLastError(ToValueError(num));
					return 2;
				}
			default:
				{
					// A blank compares as the shared scratch buffer, using the default context's
					// comparison that ignores case.
					EscapedNameBuffer empty = EscapedNameBuffer.SharedScratch;
					return cx.DefaultContext.CompareIgnoreCase(ref empty, ref obj);
				}
		}
	}

	/// <summary>
	/// The formula compares its value with the cell's, so the result is negated to keep the cell on
	/// the left, e.g. a formula result of 1 (formula above cell) becomes -1.
	/// </summary>
	internal int CompareFormula(ref CalcEngine.CalcContext cx, FormulaCore.Formula2 obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return -obj.CompareValueWithNumber(ref cx, ref DoubleValues.Items[cx.ParseCursor.Column]);
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].CompareWithFormula(ref cx, obj, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].CompareWithFormula(bucket, ref cx, obj);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return -obj.CompareValueWithLogical(ref cx, ToBoolean(num));
					}
					cx.SetLastError(ToValueError(num));
					return 1;
				}
			default:
				return -obj.CompareValueWithBlank(ref cx);
		}
	}

	/// <summary>
	/// As CompareFormula, but against an already computed result; every branch except the formula
	/// one negates the comparer's answer to keep the cell on the left.
	/// </summary>
	internal int CompareWith(ref CalcEngine.CalcContext cx, FormulaCore.FormulaResult comparer)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return -comparer.CompareWithNumber(ref cx, ref DoubleValues.Items[cx.ParseCursor.Column]);
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].셳(ref cx, comparer, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].CompareWithValue(bucket, ref cx, comparer);
				}
			case CellKind.LogicalOrError:
				return -CompareCoded(ref cx, comparer, IntValues.Items[cx.ParseCursor.Column]);
			default:
				return -comparer.CompareWithEmpty(ref cx);
		}
	}

	/// <summary>
	/// Same layout as CompareWith, but numbers use the match variant of the comparer's number
	/// comparison.
	/// </summary>
	internal int MatchWith(ref CalcEngine.CalcContext cx, FormulaCore.FormulaResult obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return -obj.CompareWithNumberForMatch(ref cx, ref DoubleValues.Items[cx.ParseCursor.Column]);
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].삾(ref cx, obj, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].CompareWithValue(bucket, ref cx, obj);
				}
			case CellKind.LogicalOrError:
				return -CompareCoded(ref cx, obj, IntValues.Items[cx.ParseCursor.Column]);
			default:
				return -obj.CompareWithEmpty(ref cx);
		}
	}

	/// <summary>
	/// A logical or error code compared by the value, as ArrayGuard does: an error is also recorded.
	/// </summary>
	private static int CompareCoded(ref CalcEngine.CalcContext cx, FormulaCore.FormulaResult comparer, int code)
	{
		// Booleans compare as logical values; any other code is turned into a ValueError, recorded
		// in the context, and compared as an error.
		if (IsBooleanCode(code))
		{
			return comparer.CompareWithLogical(ref cx, ToBoolean(code));
		}
		SpreadsheetGear.ValueError error = ToValueError(code);
		cx.SetLastError(error);
		return comparer.CompareWithError(ref cx, error);
	}

	/// <summary>
	/// Gives 1, -1 or 0 for numbers by their sign, fixed values for booleans and errors, and 0 for
	/// a blank.
	/// </summary>
	internal int Sign(ref CalcEngine.CalcContext cx)
	{
		CellKind kind = Locate(ref cx.ParseCursor);
		switch (kind)
		{
			case CellKind.Number:
				{
					double num = DoubleValues.Items[cx.ParseCursor.Column];
					if (num > 0.0)
					{
						return 1;
					}
					if (num < 0.0)
					{
						return -1;
					}
					return 0;
				}
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].GetSignRank(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					return StringTable()[index].Records[SharedStringTable.GetLocalIndex(index)].CompareToError(ref cx);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return 2;
					}
					cx.SetLastError(ToValueError(num));
					return 3;
				}
			default:
				return 0;
		}
	}

	/// <summary>
	/// Converts the located cell to a boolean: a number is true when non-zero, a boolean code is
	/// taken as is, and an error records itself and gives false, as does a blank.
	/// </summary>
	internal bool ToBoolean(ref CalcEngine.CalcContext cx)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return DoubleValues.Items[cx.ParseCursor.Column] != 0.0;
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].ToBoolean(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].ToLogical(bucket, ref cx);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return ToBoolean(num);
					}
					cx.SetLastError(ToValueError(num));
					return false;
				}
			default:
				return false;
		}
	}

	/// <summary>
	/// Converts the located cell to a number: a boolean gives 1 or 0, and an error records itself
	/// and gives 0, as does a blank.
	/// </summary>
	internal double ToNumber(ref CalcEngine.CalcContext cx)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return DoubleValues.Items[cx.ParseCursor.Column];
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].ToNumber(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].ToNumber(bucket, ref cx);
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						return ToBoolean(num) ? 1d : 0d;
					}
					cx.SetLastError(ToValueError(num));
					return 0d;
				}
			default:
				return 0d;
		}
	}

	internal FormulaCore.FormulaValueKind GetValueType(ref CalcEngine.CalcContext cx)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return FormulaCore.FormulaValueKind.Number;
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].쓼(ref cx);
			case CellKind.Text:
				return FormulaCore.FormulaValueKind.Text;
			case CellKind.LogicalOrError:
				// Codes in IntValues for this kind hold either a boolean or an error, so
				// IsBooleanCode alone decides between Logical and Error.
				if (!IsBooleanCode(IntValues.Items[cx.ParseCursor.Column]))
				{
					return FormulaCore.FormulaValueKind.Error;
				}
				return FormulaCore.FormulaValueKind.Logical;
			default:
				return FormulaCore.FormulaValueKind.Empty;
		}
	}

	/// <summary>
	/// Pushes a new slot with the cell's value onto the context for every kind except a formula
	/// whose cell check fails; in that case nothing is pushed.
	/// </summary>
	internal void PushOperand(ref CalcEngine.CalcContext cx)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				cx.PushSlot();
				((FormulaCore.CalcValue)cx.ActiveSegment).SetValue(DoubleValues.Items[cx.ParseCursor.Column]);
				return;
			case CellKind.Formula:
				if (Cells.Items[cx.ParseCursor.Column].쑇(ref cx))
				{
						cx.PushSlot();
					Cells.Items[cx.ParseCursor.Column].삾(ref cx, (FormulaCore.CalcValue)cx.ActiveSegment, ref CellSlots.Items[cx.ParseCursor.Column]);
					return;
				}
				break;
			case CellKind.Text:
				{
						cx.PushSlot();
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].LoadInto(bucket, (FormulaCore.CalcValue)cx.ActiveSegment);
					return;
				}
			case CellKind.LogicalOrError:
				cx.PushSlot();
				((FormulaCore.CalcValue)cx.ActiveSegment).SetFromCode(IntValues.Items[cx.ParseCursor.Column]);
				return;
			default:
				cx.PushSlot();
				cx.ActiveSegment.SetEmpty();
				break;
		}
	}

	/// <summary>
	/// Writes the located value into obj and returns true; it returns false only for a formula
	/// whose cell check fails.
	/// </summary>
	internal bool TryCopyTo(ref CalcEngine.CalcContext cx, FormulaCore.CalcValue obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				obj.SetValue(DoubleValues.Items[cx.ParseCursor.Column]);
				return true;
			case CellKind.Formula:
				if (Cells.Items[cx.ParseCursor.Column].쑇(ref cx))
				{
					Cells.Items[cx.ParseCursor.Column].삾(ref cx, obj, ref CellSlots.Items[cx.ParseCursor.Column]);
					return true;
				}
				return false;
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].LoadInto(bucket, obj);
					return true;
				}
			case CellKind.LogicalOrError:
				obj.SetFromCode(ref cx, IntValues.Items[cx.ParseCursor.Column]);
				return true;
			default:
				cx.ActiveSegment.SetEmpty();
				return true;
		}
	}

	/// <summary>
	/// Puts the located cell's text into obj: numbers as round-trip text in the default context,
	/// booleans as the default context's logical text, and an error records itself and leaves obj
	/// empty.
	/// </summary>
	internal void WriteText(ref CalcEngine.CalcContext cx, ref EscapedNameBuffer obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				obj.Resize(0);
				obj.AppendRoundTripNumber(DoubleValues.Items[cx.ParseCursor.Column], cx.DefaultContext);
				break;
			case CellKind.Formula:
				Cells.Items[cx.ParseCursor.Column].뽔(ref cx, ref obj, ref CellSlots.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].WriteTo(bucket, ref obj);
					break;
				}
			case CellKind.LogicalOrError:
				{
					int num = IntValues.Items[cx.ParseCursor.Column];
					if (IsBooleanCode(num))
					{
						obj.Append(cx.DefaultContext.LogicalText(ToBoolean(num)));
					}
					else
					{
						cx.SetLastError(ToValueError(num));
						obj.Resize(0);
					}
					break;
				}
			default:
				obj.Resize(0);
				break;
		}
	}

	/// <summary>
	/// Writes the located value into obj for every kind, with a blank becoming an empty value.
	/// </summary>
	internal void CopyTo(ref CalcEngine.CalcContext cx, FormulaCore.CalcValue obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				obj.SetValue(DoubleValues.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Formula:
				Cells.Items[cx.ParseCursor.Column].삾(ref cx, obj, ref CellSlots.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].LoadInto(bucket, obj);
					break;
				}
			case CellKind.LogicalOrError:
				obj.SetFromCode(ref cx, IntValues.Items[cx.ParseCursor.Column]);
				break;
			default:
				obj.SetEmpty();
				break;
		}
	}

	/// <summary>
	/// Differs from CopyTo only in the formula branch, which calls a different member of the
	/// formula cell.
	/// </summary>
	internal void CopyValueTo(ref CalcEngine.CalcContext cx, FormulaCore.CalcValue obj)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				obj.SetValue(DoubleValues.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Formula:
				Cells.Items[cx.ParseCursor.Column].셳(ref cx, obj, ref CellSlots.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].LoadInto(bucket, obj);
					break;
				}
			case CellKind.LogicalOrError:
				obj.SetFromCode(ref cx, IntValues.Items[cx.ParseCursor.Column]);
				break;
			default:
				obj.SetEmpty();
				break;
		}
	}

	/// <summary>
	/// Each of these row-based readers finds the segment holding the row and lets it do the work,
	/// so they need no located cursor.
	/// </summary>
	internal bool TryCopyAt(int row, FormulaCore.CalcValue sink, bool skip_nulls)
	{
		return Segments.Storage[FindSegmentIndex(row)].WriteValue(this, row, sink, skip_nulls);
	}

	internal void CopyAt(int row, FormulaCore.CalcValue sink)
	{
		Segments.Storage[FindSegmentIndex(row)].WriteFormula(this, row, sink);
	}

	/// <summary>The cell's value as an object (null for a blank), from its segment.</summary>
	internal object GetObject(int row)
	{
		return Segments.Storage[FindSegmentIndex(row)].GetObject(this, row);
	}

	/// <summary>
	/// True when the row holds a cell, as IsOccupied reports.
	/// </summary>
	internal bool HasValueAt(int row)
	{
		return IsOccupied(row);
	}

	internal bool TryGetNumberAt(int row, ref double obj, bool skip_nulls)
	{
		return Segments.Storage[FindSegmentIndex(row)].TryGetNumber(this, row, ref obj, skip_nulls);
	}

	internal EscapedNameBuffer GetTextAt(int row, ref EscapedNameBuffer obj, bool skip_nulls)
	{
		return Segments.Storage[FindSegmentIndex(row)].GetText(this, row, ref obj, skip_nulls);
	}

	/// <summary>
	/// Applies the rule to the located cell by kind; a blank matches only when the rule takes
	/// blanks.
	/// </summary>
	internal bool MatchesRule(ref CalcEngine.CalcContext cx, ref CalcEngine.CellRule owner)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return owner.MatchNumber(ref cx, DoubleValues.Items[cx.ParseCursor.Column]);
			case CellKind.Formula:
				return Cells.Items[cx.ParseCursor.Column].MatchesRule(ref cx, ref owner, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].Accept(bucket, ref cx, ref owner);
				}
			case CellKind.LogicalOrError:
				return MatchesRule(ref cx, ref owner, IntValues.Items[cx.ParseCursor.Column]);
			default:
				return owner.IsEligible;
		}
	}

	private static bool MatchesRule(ref CalcEngine.CalcContext cx, ref CalcEngine.CellRule owner, int index)
	{
		if (IsBooleanCode(index))
		{
			return owner.MatchBoolean(ref cx, ToBoolean(index));
		}
		return owner.MatchError(ref cx, ToValueError(index));
	}

	/// <summary>
	/// Evaluates the located cell as a condition: a number is true when non-zero, a formula gives
	/// false once the context has a result, and a blank gives true.
	/// </summary>
	internal bool Test(ref CalcEngine.CalcContext cx, int skip_mask, FormulaCore.FormulaResult comparer)
	{
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				return DoubleValues.Items[cx.ParseCursor.Column] != 0.0;
			case CellKind.Formula:
				return !cx.HasResult && Cells.Items[cx.ParseCursor.Column].ToBoolean(ref cx, ref CellSlots.Items[cx.ParseCursor.Column]);
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					return bucket.Records[SharedStringTable.GetLocalIndex(index)].ToLogical(bucket, ref cx);
				}
			case CellKind.LogicalOrError:
				return CodedToBoolean(ref cx, IntValues.Items[cx.ParseCursor.Column]);
			default:
				return true;
		}
	}

	/// <summary>
	/// Boolean codes give their value; any other code is an error, which is recorded and gives
	/// false.
	/// </summary>
	private static bool CodedToBoolean(ref CalcEngine.CalcContext cx, int index)
	{
		if (IsBooleanCode(index))
		{
			return ToBoolean(index);
		}
		cx.SetLastError(ToValueError(index));
		return false;
	}

	[Conditional("DEBUG")]
	private void AssertValid(ref CalcEngine.CalcContext cx)
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Emit(ref CalcEngine.CalcContext cx)
	{
		// Emits into the cell that the context's chain head points at.
		Emit(ref cx, ref cx.ChainHead);
	}

	/// <summary>
	/// Copies the located cell's value into the cell, and its slot, that the owner navigator points
	/// at, keeping the kind: numbers, formula values, text, logicals and errors, with a blank
	/// setting the target to no kind.
	/// </summary>
	internal void Emit(ref CalcEngine.CalcContext cx, ref Navigator owner)
	{
		ref Worksheet.ArrayGuard piece = ref owner.GetCells()[owner.GetDataIndex()];
		ref double padding = ref owner.GetCellSlots()[owner.GetDataIndex()];
		switch (Locate(ref cx.ParseCursor))
		{
			case CellKind.Number:
				piece.삾(ref cx, ref padding, DoubleValues.Items[cx.ParseCursor.Column]);
				break;
			case CellKind.Formula:
				Cells.Items[cx.ParseCursor.Column].CopyValueTo(ref cx, ref CellSlots.Items[cx.ParseCursor.Column], ref piece, ref padding);
				break;
			case CellKind.Text:
				{
					int index = IntValues.Items[cx.ParseCursor.Column];
					SharedStringTable.StringBucket bucket = StringTable()[index];
					bucket.Records[SharedStringTable.GetLocalIndex(index)].StoreIn(bucket, ref cx, ref piece, ref padding);
					break;
				}
			case CellKind.LogicalOrError:
				EmitCoded(cx.Engine, ref piece, ref padding, IntValues.Items[cx.ParseCursor.Column]);
				break;
			default:
				piece.SetNoneKind(cx.Engine, ref padding);
				break;
		}
	}

	/// <summary>A logical or error code is written into the target cell as its kind.</summary>
	private static void EmitCoded(꼖 engine, ref Worksheet.ArrayGuard piece, ref double padding, int code)
	{
		// Booleans become logical cells; any other code is decoded into a ValueError cell.
		if (IsBooleanCode(code))
		{
			piece.SetLogical(engine, ref padding, ToBoolean(code));
			return;
		}
		piece.SetError(engine, ref padding, ToValueError(code));
	}

	internal Navigator GetNavigator(int row)
	{
		return Segments.Storage[FindSegmentIndex(row)].GetNavigator(this, row);
	}

	internal bool TryGetItem(int row, ref ItemRef item)
	{
		return Segments.Storage[FindSegmentIndex(row)].TryGetItemRef(this, row, ref item);
	}

	/// <summary>
	/// Finds the formula for a row through its chain link, giving null when the engine, a formula
	/// segment or a link covering the row is missing. The loop starts again whenever the arrays
	/// read during the lookup do not fit together.
	/// </summary>
	internal FormulaCore.Formula2 FindFormula(int row)
	{
		while (true)
		{
			꼖 owner = Dependencies();
			if (owner == null)
			{
				return null;
			}
			// A memory barrier comes before the snapshot; the snapshot is then compared with the live
			// array after FindSegmentIndex so that a lookup made against a swapped array is discarded.
			AsyncBridge.FullMemoryBarrier();
			Segment[] segments = Segments.Storage;
			int segment = FindSegmentIndex(row);
			// FindSegmentIndex ran against the current storage; if that is no longer the array captured
			// above, the index may not belong to it, so start again.
			if (segments != Segments.Storage)
			{
				continue;
			}
			if (segments[segment].Kind != CellKind.Formula || row > segments[segment].GetLastIndex())
			{
				return null;
			}
			Worksheet.ArrayGuard[] cells = Cells.Items;
			int offset = segments[segment].DataOffset + (row - segments[segment].FirstIndex);
			// An offset past the end of Cells.Items means the cells array does not go with the
			// segments read above, so the lookup starts again.
			if (offset >= cells.Length)
			{
				continue;
			}
			int link = cells[offset].CellIndex;
			ChainLink[] links = owner.GetChains();
			// The link index from the cell is used only if it lies within the chain array and that
			// link covers this row.
			if (link < links.Length && links[link].Contains(row))
			{
				FormulaCore.Formula2 formula = links[link].GetFormula();
				if (formula != null)
				{
					return formula;
				}
			}
			return null;
		}
	}

	internal FormulaCore.Formula2 GetFormula(int row)
	{
		return Segments.Storage[FindSegmentIndex(row)].GetFormula(this, row);
	}

	/// <summary>
	/// Stores a finite number, turning values too small to be normal doubles into 0, e.g. 1E-310
	/// becomes 0.0. Infinity fails the magnitude test and so does NaN, since any comparison with
	/// NaN is false; both are stored as a Num error.
	/// </summary>
	internal void SetNumber(int row, double value)
	{
		double magnitude = Math.Abs(value);
		if (magnitude <= double.MaxValue)
		{
			if (magnitude < 2.2250738585072014E-308)
			{
				value = 0.0;
			}
			int slot = AllocateSlot<double, Block>(ref DoubleValues, row, CellKind.Number, true);
			DoubleValues.Items[slot] = value;
			return;
		}
		SetError(row, SpreadsheetGear.ValueError.Num);
	}

	internal void SetError(int row, SpreadsheetGear.ValueError error)
	{
		SetCoded(row, EncodeError(error), true);
	}

	/// <summary>
	/// Stores an already encoded logical or error code; track defaults to true.
	/// </summary>
	internal void SetCoded(int row, int code, bool track = true)
	{
		int slot = AllocateSlot<int, Block>(ref IntValues, row, CellKind.LogicalOrError, track);
		IntValues.Items[slot] = code;
	}

	/// <summary>
	/// Unlike the two-argument SetNumber, this stores the value as given, with no flushing of tiny
	/// values or check for infinity.
	/// </summary>
	internal void SetNumber(int row, double value, bool track)
	{
		int slot = AllocateSlot<double, Block>(ref DoubleValues, row, CellKind.Number, track);
		DoubleValues.Items[slot] = value;
	}

	/// <summary>
	/// Copies a probed value into the row by its kind. For formulas, keepCell copies the cell and
	/// its slot as they are, while otherwise the formula is rebuilt from the cell. For text, retain
	/// first adds a reference for this row to the shared string. Any other kind clears the row.
	/// </summary>
	internal void SetFromProbe(int row, ref Probe probe, bool track, bool retain, bool keepCell)
	{
		switch (probe.Kind)
		{
			case CellKind.Number:
				SetNumber(row, probe.Number, track);
				break;
			case CellKind.Formula:
				if (keepCell)
				{
					int slot = AllocateSlot<Worksheet.ArrayGuard, Block>(ref Cells, row, CellKind.Formula, track);
					Cells.Items[slot] = probe.Cell;
					CellSlots.Items[slot] = probe.Number;
				}
				else
				{
					SetFormula(row, probe.Cell.GetFormula(Dependencies()), track, retain);
				}
				break;
			case CellKind.Text:
				if (retain)
				{
					StringTable().AddReference(probe.Index, this, row);
				}
				SetText(row, probe.Index, track);
				break;
			case CellKind.LogicalOrError:
				SetCoded(row, probe.GetIndex(), track);
				break;
			default:
				ClearRows(row, 1, track);
				break;
		}
	}

	/// <summary>
	/// Returns the chain link for a formula at this row. When the row is not first in its segment,
	/// the link of the cell just above is tried first; for example at position 3 the cell at offset
	/// + 2 is checked, and if its link extends to this row with the same formula, that link is
	/// reused.
	/// </summary>
	internal int LinkFormula(int row, FormulaCore.Formula2 formula)
	{
		int result = 0;
		int segment = FindSegmentIndex(row);
		int offset = Segments.Storage[segment].DataOffset;
		int position = row - Segments.Storage[segment].FirstIndex;
		if (position != 0)
		{
			result = Cells.Items[offset + position - 1].CellIndex;
			if (ChainLinks()[result].TryExtend(row, formula))
			{
				return result;
			}
		}
		// Otherwise a new link is allocated covering just this row, and it adds its own use of the
		// formula.
		result = Dependencies().sheetRegistry.Allocate();
		ChainLinks()[result].Initialize(this, row, row, row - 1, formula);
		formula.AddUse();
		return result;
	}

	/// <summary>
	/// Holds a use of the formula while the slot is allocated and linked, then lets go of it, so
	/// the only use left is the one a new link adds. A link with no source is queued with the
	/// calculator.
	/// </summary>
	internal void SetFormula(int row, FormulaCore.Formula2 formula, bool track)
	{
		formula.AddUse();
		int index = AllocateSlot<Worksheet.ArrayGuard, Block>(ref Cells, row, CellKind.Formula, track);
		int link = LinkFormula(row, formula);
		formula.ReleaseUse(Calculator());
		Cells.Items[index].InitializeEmpty(Context, link, ref CellSlots.Items[index]);
		if (ChainLinks()[link].GetSource() == null)
		{
			Calculator().QueueNewFormulaLink(link);
		}
	}

	/// <summary>
	/// With retain, the formula gets an added use and its cell's link is queued with the
	/// calculator; without it, the cell is only set up.
	/// </summary>
	internal void SetFormula(int row, FormulaCore.Formula2 formula, bool track, bool retain)
	{
		if (retain)
		{
			formula.AddUse();
		}
		int slot = AllocateSlot<Worksheet.ArrayGuard, Block>(ref Cells, row, CellKind.Formula, track);
		Cells.Items[slot].InitializeFormula(this, row, formula, ref CellSlots.Items[slot]);
		if (retain)
		{
			Calculator().QueueNewFormulaLink(Cells.Items[slot].CellIndex);
		}
	}

	internal void SetText(int row, int index, bool track)
	{
		int slot = AllocateSlot<int, Block>(ref IntValues, row, CellKind.Text, track);
		IntValues.Items[slot] = index;
	}

	internal void SetLogical(int row, bool value, bool track)
	{
		int slot = AllocateSlot<int, Block>(ref IntValues, row, CellKind.LogicalOrError, track);
		IntValues.Items[slot] = EncodeBoolean(value);
	}

	internal void SetError(int row, SpreadsheetGear.ValueError error, bool track)
	{
		int slot = AllocateSlot<int, Block>(ref IntValues, row, CellKind.LogicalOrError, track);
		IntValues.Items[slot] = EncodeError(error);
	}

	/// <summary>
	/// Walks segments in physical order from the one holding row, stopping when a segment's
	/// callback returns false or no segments remain; the three visitors below use the same loop.
	/// </summary>
	internal void ForEachNumber(int row, int limit, Action<double> action)
	{
		int segment = FindSegmentIndex(row);
		int next;
		do
		{
			if (!Segments.Storage[segment].ForEachNumber(this, row, limit, action))
			{
				break;
			}
			next = Segments.NextPhysical(segment);
			segment = next;
		}
		while (next < Segments.Storage.Length);
	}

	/// <summary>
	/// Only a row inside a formula segment's length reaches the selector; any other row gives
	/// default(T).
	/// </summary>
	internal T Select<T>(int row, Selector<T> selector)
	{
		Segment segment = Segments.Storage[FindSegmentIndex(row)];
		if (segment.Kind == CellKind.Formula)
		{
			int position = row - segment.FirstIndex;
			if (position < segment.Length)
			{
				return selector.Invoke(Dependencies(), ref Cells.Items[segment.DataOffset + position]);
			}
		}
		return default(T);
	}

	/// <summary>
	/// Calls the visitor only for a row inside a formula segment's length; other rows are ignored.
	/// </summary>
	internal void VisitCell(int row, CellVisitor visitor)
	{
		Segment segment = Segments.Storage[FindSegmentIndex(row)];
		if (segment.Kind == CellKind.Formula)
		{
			int position = row - segment.FirstIndex;
			if (position < segment.Length)
			{
				visitor.Invoke(Dependencies(), ref Cells.Items[segment.DataOffset + position]);
			}
		}
	}

	internal void VisitFormulas(int row, int limit, CellVisitor visitor)
	{
		int segment = FindSegmentIndex(row);
		int next;
		do
		{
			if (!Segments.Storage[segment].VisitChains(this, row, limit, visitor))
			{
				break;
			}
			next = Segments.NextPhysical(segment);
			segment = next;
		}
		while (next < Segments.Storage.Length);
	}

	internal void VisitItems(int row, int limit, CellVisitor visitor)
	{
		int segment = FindSegmentIndex(row);
		int next;
		do
		{
			if (!Segments.Storage[segment].VisitCells(this, row, limit, visitor))
			{
				break;
			}
			next = Segments.NextPhysical(segment);
			segment = next;
		}
		while (next < Segments.Storage.Length);
	}

	internal void ForEachItem(int row, int limit, NavigatorVisitor visitor)
	{
		int segment = FindSegmentIndex(row);
		int next;
		do
		{
			if (!Segments.Storage[segment].VisitNavigators(this, row, limit, visitor))
			{
				break;
			}
			next = Segments.NextPhysical(segment);
			segment = next;
		}
		while (next < Segments.Storage.Length);
	}
}

/// <summary>
/// Reads a formula cell by reference, along with the engine, and returns a value from it.
/// </summary>
internal delegate T Selector<T>(꼖 engine, ref Worksheet.ArrayGuard guard);

/// <summary>
/// Takes a navigator by reference for each item that ForEachItem visits.
/// </summary>
internal delegate void NavigatorVisitor(ref CellColumn.Navigator navigator);
