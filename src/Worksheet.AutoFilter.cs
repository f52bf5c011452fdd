/*
 * Keeps an AutoFilter on a worksheet: AutoFilterImpl holds the filter range and a list of
 * AutoFilterColumn objects, and each column holds one criterion plus the shape of its drop-down
 * button. Criteria come from three sources: the public SetCriteria call, filterColumn XML
 * elements, and binary AutoFilter and AutoFilter12 records with their continue records. WriteXml
 * and WriteBiff write them back out. ApplyFilter grows the range downward and, when it grew,
 * redefines the hidden filter name. ApplyColumnFilters then merges the columns' area operations,
 * lets each column hide rows through the sheet, and unhides the data rows when the sheet's
 * autoFilterApplied flag is still false afterwards. Matches and MatchesOtherColumns test a single
 * cell against the column criteria, reading cell values into the calc engine's scratch value.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal partial class AutoFilterImpl : SpreadsheetGear.IAutoFilter
	{
		internal partial class AutoFilterColumn : SpreadsheetGear.IFilter
		{
			/// <summary>
			/// Owning filter; its owner field is the worksheet, and its filterRange is the range
			/// that columnIndex counts from.
			/// </summary>
			private AutoFilterImpl owner;

			/// <summary>
			/// Zero-based offset from filterRange.MinColumn, so the sheet column is MinColumn +
			/// columnIndex; it is also the colId written to XML and the column number in binary
			/// records.
			/// </summary>
			private int columnIndex;

			/// <summary>
			/// True when the drop-down is hidden; the button shows when this is false, and the
			/// value is written both as the hiddenButton attribute and as the Int32 at the start of
			/// the extended criteria.
			/// </summary>
			private bool hiddenButton;

			/// <summary>
			/// Starts true; it is copied, read and written as the showButton attribute, but
			/// PositionButton ignores it and uses hiddenButton alone for visibility.
			/// </summary>
			private bool showButton;

			/// <summary>
			/// Null means this column filters nothing: On is false, Matches returns true,
			/// ApplyToRows does nothing, and the operator reads as And.
			/// </summary>
			private CriteriaBase criteria;

			/// <summary>
			/// The drop-down shape for this column: created on first use by EnsureShape or taken
			/// from a loaded drawing by AttachShape, and let go by DetachShape or Clear(true).
			/// </summary>
			private ShapeFactory.ShapeImpl shape;

			/// <summary>
			/// One shared empty array, so repositioning a button does not allocate a new list each
			/// time.
			/// </summary>
			private static readonly string[] NoItems = new string[0];

			/// <summary>
			/// Runs Verify first, then returns null when there is no criterion, otherwise the
			/// criterion's first value; for a gh top 10 criterion that value is its count as a
			/// double.
			/// </summary>
			public object Criteria1
			{
				get
				{
					Verify();
					if (criteria == null)
					{
						return null;
					}
					return criteria.bmd();
				}
			}

			/// <summary>
			/// Same pattern as Criteria1: Verify, then null without a criterion, otherwise the
			/// criterion's second value.
			/// </summary>
			public object Criteria2
			{
				get
				{
					Verify();
					if (criteria == null)
					{
						return null;
					}
					return criteria.ᰆ();
				}
			}

			/// <summary>
			/// True exactly when a criterion is set; HasActiveFilter and WriteBiff use this to
			/// decide whether a column counts as filtering.
			/// </summary>
			public bool On
			{
				get
				{
					Verify();
					return criteria != null;
				}
			}

			/// <summary>
			/// Reports And when there is no criterion; a gh criterion reports one of the four top
			/// or bottom operators, picked from its top and percent flags.
			/// </summary>
			SpreadsheetGear.AutoFilterOperator SpreadsheetGear.IFilter.Operator
			{
				get
				{
					Verify();
					if (criteria == null)
					{
						return SpreadsheetGear.AutoFilterOperator.And;
					}
					return criteria.bmc();
				}
			}

			/// <summary>
			/// A new column shows its button, has no criterion and has no shape until EnsureShape
			/// runs.
			/// </summary>
			internal AutoFilterColumn(AutoFilterImpl autoFilter, int index)
			{
				owner = autoFilter;
				showButton = true;
				columnIndex = index;
			}

			/// <summary>
			/// Copies the button flags and a clone of the criterion that CopyFor rebinds to this
			/// column, then finishes the clone with cmz just as CompleteCriteria would; the shape
			/// and the column index stay this column's own.
			/// </summary>
			internal void CopyFrom(AutoFilterColumn source)
			{
				hiddenButton = source.hiddenButton;
				showButton = source.showButton;
				if (source.criteria != null)
				{
					criteria = source.criteria.CopyFor(this);
					criteria.cmz();
				}
			}

			/// <summary>
			/// Compares references (the cast to object), so only the very instance attached here is
			/// let go; any other shape leaves the field as it is.
			/// </summary>
			internal void DetachShape(ShapeFactory.ShapeImpl buttonShape)
			{
				if ((object)shape == buttonShape)
				{
					shape = null;
				}
			}

			/// <summary>
			/// The first shape offered is kept and its Hidden state becomes hiddenButton; later
			/// offers return false and leave the column unchanged.
			/// </summary>
			internal bool AttachShape(ShapeFactory.ShapeImpl buttonShape)
			{
				if (shape == null)
				{
					shape = buttonShape;
					hiddenButton = buttonShape.Hidden;
					return true;
				}
				return false;
			}

			internal int GetColumnIndex()
			{
				return columnIndex;
			}

			internal void SetColumnIndex(int index)
			{
				columnIndex = index;
			}

			internal CriteriaBase GetCriteria()
			{
				return criteria;
			}

			internal ShapeFactory.ShapeImpl GetShape()
			{
				return shape;
			}

			/// <summary>
			/// Creates the drop-down through the worksheet's chart drawing only when none is held
			/// yet; every later call returns that same instance.
			/// </summary>
			private ShapeFactory.ShapeImpl EnsureShape()
			{
				if (shape != null)
				{
					return shape;
				}
				shape = owner.owner.GetChartDrawing().CreateFilterDropDown();
				return shape;
			}

			/// <summary>
			/// Passes through to AutoFilterImpl.Verify, which asks the worksheet to check its
			/// state; each public getter here calls it before reading.
			/// </summary>
			private void Verify()
			{
				owner.Verify();
			}

			internal void UpdateButton()
			{
				PositionButton();
			}

			internal bool IsButtonVisible()
			{
				return !hiddenButton;
			}

			/// <summary>
			/// Anchors the button in the header row of the filter range at sheet column MinColumn +
			/// columnIndex; for example, MinColumn 1 and columnIndex 2 put it in column 3.
			/// EnsureShape runs first, so a shape always exists by the time it is positioned.
			/// </summary>
			private void PositionButton()
			{
				EnsureShape();
				shape.SetCell(owner.filterRange.MinRow, owner.filterRange.MinColumn + columnIndex);
				ObjRecord obj = shape.Obj;
				if (obj != null)
				{
					// The drop-down's list is emptied, then the shape is told its layout changed
					// (V2 bh_.cs: an empty string[] and shape change 7 = Layout).
					obj.SetItems(NoItems);
					shape.NotifyChanged(ShapeChange.Layout);
				}
				// Set after the Obj branch, so visibility is updated even when the shape has no
				// Obj record.
				shape.Visible = IsButtonVisible();
			}

			/// <summary>
			/// Expects a criterion; WriteBiff calls this only for columns whose On is true.
			/// </summary>
			internal void WriteBiffCriteria(BiffRecordStream writer)
			{
				criteria.bmg(writer);
			}

			/// <summary>
			/// False without a criterion; otherwise the criterion decides whether an AutoFilter12
			/// record must follow the AutoFilter record.
			/// </summary>
			internal bool RequiresExtendedRecord()
			{
				if (criteria != null)
				{
					return criteria.NeedsAutoFilter12Record();
				}
				return false;
			}

			/// <summary>
			/// A column without a criterion returns the same value that ApplyColumnFilters starts
			/// its OR from, and since OR repeats harmlessly it adds nothing to the result.
			/// </summary>
			internal Worksheet.RuleComparer.AreaOperation GetAreaOperation()
			{
				if (criteria != null)
				{
					return criteria.ᾏ();
				}
				return Worksheet.RuleComparer.AreaOperation.뽔;
			}

			/// <summary>
			/// False without a criterion; WriteBiff writes the FilterMode and AutoFilter records
			/// only for columns that are both On and savable.
			/// </summary>
			internal bool CanSaveAsBiff()
			{
				if (criteria != null)
				{
					return criteria.bdc();
				}
				return false;
			}

			/// <summary>
			/// The Int32 hidden flag comes first, which is the order in which ReadAutoFilter12
			/// reads it back right after the column id.
			/// </summary>
			internal void WriteExtendedCriteria(BiffRecordStream writer)
			{
				writer.WriteInt32(hiddenButton ? 1 : 0);
				criteria.bmi(writer);
			}

			/// <summary>
			/// A filters element becomes a DateTimeGroupFilter, and the criterion that its
			/// ReadFilters returns is the one the column keeps.
			/// </summary>
			internal void ReadGroupFilter(StyleElementReader node)
			{
				DateTimeGroupFilter groupFilter = new DateTimeGroupFilter(this);
				criteria = groupFilter.ReadFilters(node);
			}

			/// <summary>
			/// bmf runs before any row is tested; for a gh criterion it computes the threshold from
			/// the column's current numbers. Rows are filtered from MinRow + 1 to MaxRow so the
			/// header row is skipped: a range over rows 4 to 10 filters rows 5 to 10, and a range
			/// that is only a header filters nothing.
			/// </summary>
			internal void ApplyToRows()
			{
				CriteriaBase current = criteria;
				if (current != null)
				{
					current.bmf();
					AutoFilterImpl autoFilter = owner;
					Worksheet sheet = autoFilter.owner;
					int lastRow = autoFilter.filterRange.MaxRow;
					int col = autoFilter.filterRange.MinColumn + columnIndex;
					int firstRow = autoFilter.filterRange.MinRow + 1;
					if (firstRow <= lastRow)
					{
						sheet.ApplyFilterCriteria(firstRow, col, lastRow, current);
					}
				}
			}

			internal void WriteXml(XmlPartWriter writer)
			{
				// A column with no criterion and default buttons is left out of the XML
				// altogether.
				if (criteria != null || hiddenButton || !showButton)
				{
					writer.WriteStartElement("filterColumn");
					writer.WriteIntAttribute("colId", columnIndex);
					writer.WriteTrueAttribute("hiddenButton", hiddenButton);
					writer.WriteFalseAttribute("showButton", showButton);
					if (criteria != null)
					{
						criteria.bmh(writer);
					}
					writer.WriteEndElement();
				}
			}

			internal void CompleteCriteria()
			{
				if (criteria != null)
				{
					criteria.cmz();
				}
			}

			internal void Clear()
			{
				Clear(false);
			}

			/// <summary>
			/// bda runs on the old criterion before it is dropped. With deleteButton set, the shape
			/// is deleted and forgotten, so the next PositionButton creates a new one.
			/// </summary>
			internal void Clear(bool deleteButton)
			{
				if (criteria != null)
				{
					criteria.bda();
					criteria = null;
				}
				if (deleteButton && shape != null)
				{
					shape.Delete();
					shape = null;
				}
			}

			/// <summary>
			/// With no criterion every cell matches.
			/// </summary>
			internal bool Matches(int row, int column)
			{
				if (criteria != null)
				{
					CellTable sheet = owner.owner;
					// The calc engine frame's ActiveSegment serves as scratch storage for the cell
					// value, so no value object is allocated on each call.
					FormulaCore.FormulaResult value = sheet.GetCalcEngine().GetFrame().state.ActiveSegment;
					if (sheet.TryCopyAt(row, column, (FormulaCore.CalcValue)value, true))
					{
						// Number, text and logical values go to their own test; any other kind is
						// tested as an error code.
						switch (value.GetKind())
						{
						case FormulaCore.FormulaValueKind.Number:
							return criteria.bme(row, column, value.dno);
						case FormulaCore.FormulaValueKind.Text:
							return criteria.ᵰ(row, column, value.dnp);
						case FormulaCore.FormulaValueKind.Logical:
							return criteria.ḥ(row, column, value.dnn);
						default:
							return criteria.Ớ(row, column, ((FormulaCore.CalcValue)value).GetErrorCode());
						}
					}
					// When TryCopyAt gives no value, bmj decides using only the row and column.
					return criteria.bmj(row, column);
				}
				return true;
			}

			/// <summary>
			/// The button flags are set first. Each recognised child element then replaces the
			/// criterion, so the last one read wins, and cmz runs once at the end through
			/// CompleteCriteria.
			/// </summary>
			internal void ReadFilterColumn(StyleElementReader node, bool hidden, bool show)
			{
				FilterReader reader = new FilterReader();
				reader.Node = node;
				reader.Column = this;
				hiddenButton = hidden;
				showButton = show;
				reader.Node.ReadChildren(new SimpleCallback(reader.OnElement));
				CompleteCriteria();
			}

			/// <summary>
			/// Builds the criterion, lets it read its own element and then installs it; cmz runs
			/// later, through ReadFilterColumn's CompleteCriteria.
			/// </summary>
			internal void ReadTop10(StyleElementReader node)
			{
				gh top10 = new gh(this);
				top10.ReadXml(node);
				criteria = top10;
			}

			internal void ReadCustomFilters(StyleElementReader node)
			{
				CustomFilter customFilter = new CustomFilter(this);
				customFilter.Read(node);
				criteria = customFilter;
			}

			internal void ReadDynamicFilter(StyleElementReader node)
			{
				DynamicFilter dynamicFilter = new DynamicFilter(this);
				dynamicFilter.ReadXml(node);
				criteria = dynamicFilter;
			}

			internal void ReadColorFilter(StyleElementReader node)
			{
				CellInterior colorFilter = new CellInterior(this);
				colorFilter.Read(node);
				criteria = colorFilter;
			}

			internal void ReadIconFilter(StyleElementReader node)
			{
				IconFilter iconFilter = new IconFilter(this);
				iconFilter.ReadXml(node);
				criteria = iconFilter;
			}

			/// <summary>
			/// Both 10-byte criterion headers are read before either string, because in the record
			/// both strings follow the two headers. Blanks are read as empty text here
			/// (blankAsCriterion is true), and the Equal branch below turns them into the blank
			/// flag.
			/// </summary>
			internal void ReadAutoFilter(BiffRecordStream reader, bool joinWithOr, bool firstSimple, bool secondSimple)
			{
				int firstLength;
				bool hasBlanks = false;
				CriteriaSide firstSide;
				FormulaCore.CalcValue first = ReadCriterion(reader, false, out firstLength, ref hasBlanks, out firstSide, true);
				int secondLength;
				CriteriaSide secondSide;
				FormulaCore.CalcValue second = ReadCriterion(reader, false, out secondLength, ref hasBlanks, out secondSide, true);
				ReadCriterionString(reader, first, firstLength);
				ReadCriterionString(reader, second, secondLength);
				CriteriaBase result;
				// Two Equal criteria form a value list. For example, "apple" paired with a blank
				// gives the list [apple] with hasBlanks set.
				if (firstSide == CriteriaSide.Equal && secondSide == CriteriaSide.Equal)
				{
					System.Collections.Generic.List<FormulaCore.CalcValue> list = null;
					// An equal blank, read as an empty text for a custom filter, is the list's blank entry.
					if (second != null && second.GetKind() == FormulaCore.FormulaValueKind.Text && second.dnp.CharCount() == 0)
					{
						hasBlanks = true;
						second = null;
					}
					// When the first entry is the blank, the second moves up, so the list never
					// begins with a null: blank plus "x" gives [x] with hasBlanks set.
					if (first != null && first.GetKind() == FormulaCore.FormulaValueKind.Text && first.dnp.CharCount() == 0)
					{
						hasBlanks = true;
						first = second;
						second = null;
					}
					// When no criterion is left, the group filter gets a null list and, at most,
					// the blank flag.
					if (first != null)
					{
						list = new System.Collections.Generic.List<FormulaCore.CalcValue>();
						list.Add(first);
						if (second != null)
						{
							list.Add(second);
						}
					}
					result = new DateTimeGroupFilter(this, hasBlanks, list, (System.Collections.Generic.List<DateTimeGroupFilter.DateGroupItemWriter>)null);
				}
				else
				{
					// The caller passes joinWithOr as (grbit & 3) == 1, so CustomFilter receives
					// true for an And join.
					result = new CustomFilter(this, !joinWithOr, first, firstSide, second, secondSide);
				}
				criteria = result;
			}

			private static void WriteCriterionString(BiffRecordStream writer, FormulaCore.CalcValue criterion)
			{
				// Only non-empty strings are written, each preceded by a flag byte that is 1 when
				// the text cannot be stored compressed (one byte a character).
				if (criterion.GetKind() == FormulaCore.FormulaValueKind.Text && criterion.dnp.CharCount() > 0)
				{
					// This value is written as the flag byte and also passed as the character
					// width to WriteStringChars.
					int num = (!criterion.dnp.IsCompressible() ? 1 : 0);
					writer.WriteByte(num);
					writer.WriteStringChars(ref criterion.dnp, criterion.dnp.CharCount(), num);
				}
			}

			/// <summary>
			/// A length of 0 reads nothing and leaves the criterion as ReadCriterion built it;
			/// otherwise a width flag byte comes first, then the characters into dnp, and the value
			/// is marked as text.
			/// </summary>
			private static void ReadCriterionString(BiffRecordStream reader, FormulaCore.CalcValue criterion, int length)
			{
				if (length > 0)
				{
					reader.ReadStringChars(length, (int)((BiffStreamBase)reader).ReadByte(), ref criterion.dnp);
					criterion.MarkText();
				}
			}

			/// <summary>
			/// Reads one criterion of 10 bytes: a type byte, an operator byte and 8 data bytes. For
			/// strings, those 8 bytes are 4 skipped, a length byte, 1 skipped and 2 skipped; in a
			/// continue record the 4 skipped bytes come last instead of first. The side stays Equal
			/// unless the criterion is non-null and its operator is one of the five listed below.
			/// </summary>
			private static FormulaCore.CalcValue ReadCriterion(BiffRecordStream reader, bool continued, out int stringLength, ref bool hasBlanks, out CriteriaSide side, bool blankAsCriterion)
			{
				stringLength = 0;
				CriteriaType type = (CriteriaType)((BiffStreamBase)reader).ReadByte();
				CriteriaOperator comparison = (CriteriaOperator)((BiffStreamBase)reader).ReadByte();
				side = CriteriaSide.Equal;
				FormulaCore.CalcValue criterion = null;
				switch (type)
				{
				case CriteriaType.None:
					reader.Skip(8);
					break;
				case CriteriaType.RkNumber:
				{
					uint rk = ((BiffStreamBase)reader).ReadUInt32();
					reader.Skip(4);
					criterion = new FormulaCore.CalcValue(false);
					criterion.SetValue(BiffStreamBase.RkNumber.Decode(rk));
					break;
				}
				case CriteriaType.Double:
					criterion = new FormulaCore.CalcValue(false);
					// When TryReadDouble fails, the criterion is still returned, only without a
					// number set by this step.
					if (((BiffStreamBase)reader).TryReadDouble())
					{
						criterion.SetValue(reader.DoubleValue);
					}
					break;
				case CriteriaType.String:
					if (!continued)
					{
						reader.Skip(4);
					}
					stringLength = ((BiffStreamBase)reader).ReadByte();
					criterion = new FormulaCore.CalcValue(false);
					reader.Skip(1);
					reader.Skip(2);
					if (continued)
					{
						reader.Skip(4);
					}
					break;
				case CriteriaType.LogicalOrError:
				{
					int num = ((BiffStreamBase)reader).ReadByte();
					bool flag = ((BiffStreamBase)reader).ReadByte() != 0;
					criterion = new FormulaCore.CalcValue(false);
					reader.Skip(6);
					if (flag)
					{
						criterion.SetValue(Worksheet.ToValueError((CellErrorCode)num));
					}
					else
					{
						criterion.SetValue(num != 0);
					}
					break;
				}
				// In a values list (blankAsCriterion false) a blank only sets hasBlanks and
				// returns no criterion; otherwise it is returned as empty text, like the two cases
				// below.
				case CriteriaType.Blanks:
					if (!blankAsCriterion)
					{
						hasBlanks = true;
						reader.Skip(8);
						break;
					}
					criterion = new FormulaCore.CalcValue(false);
					criterion.SetEmptyText();
					reader.Skip(8);
					break;
				case CriteriaType.식:
				case CriteriaType.NonBlanks:
					criterion = new FormulaCore.CalcValue(false);
					criterion.SetEmptyText();
					reader.Skip(8);
					break;
				// An unknown type reports corrupt data and, if reading continues, returns null.
				default:
					reader.OnCorruptData();
					break;
				}
				if (criterion != null)
				{
					switch (comparison)
					{
					case CriteriaOperator.LessThan:
						side = CriteriaSide.LessThan;
						break;
					case CriteriaOperator.NotEqual:
						side = CriteriaSide.NotEqual;
						break;
					case CriteriaOperator.GreaterThan:
						side = CriteriaSide.GreaterThan;
						break;
					case CriteriaOperator.GreaterThanOrEqual:
						side = CriteriaSide.GreaterThanOrEqual;
						break;
					case CriteriaOperator.LessThanOrEqual:
						side = CriteriaSide.LessThanOrEqual;
						break;
					}
				}
				return criterion;
			}

			/// <summary>
			/// Writes a 10-byte criterion in the same layout that ReadCriterion reads. The return
			/// value reports a simple comparison: an empty text compared with Equal or NotEqual, or
			/// a text without wildcards; every other kind returns false.
			/// </summary>
			private static bool WriteCriterion(BiffRecordStream writer, FormulaCore.CalcValue criterion, CriteriaOperator comparison, bool extended)
			{
				switch (criterion.Kind())
				{
				case FormulaCore.FormulaValueKind.Number:
					writer.WriteByte(4);
					writer.WriteByte((int)comparison);
					((BiffStreamBase)writer).WriteDouble(criterion.dno);
					break;
				case FormulaCore.FormulaValueKind.Text:
					if (criterion.dnp.CharCount() == 0)
					{
						writer.WriteByte((comparison == CriteriaOperator.NotEqual) ? 14 : ((comparison != CriteriaOperator.Equal) ? 10 : 12));
						writer.WriteByte((int)comparison);
						writer.WriteInt32((comparison != CriteriaOperator.NotEqual) ? 5242879 : 0);
						((BiffStreamBase)writer).WriteZeros(4);
						return comparison == CriteriaOperator.Equal || comparison == CriteriaOperator.NotEqual;
					}
					writer.WriteByte(6);
					writer.WriteByte((int)comparison);
					// The non-extended layout puts its 4 zero bytes before the length and the
					// extended layout puts them after, matching the two string layouts of
					// ReadCriterion.
					if (!extended)
					{
						((BiffStreamBase)writer).WriteZeros(4);
					}
					// At most 252 characters are declared; a text with no wildcard is a simple
					// comparison, marked in the next byte and reported by the final return.
					writer.WriteByte(Math.Min(criterion.dnp.CharCount(), 252));
					bool flag2 = writer.Document.GetLocale().HasWildcard(ref criterion.dnp);
					writer.WriteByte(!flag2 ? 1 : 0);
					((BiffStreamBase)writer).WriteZeros(2);
					if (extended)
					{
						((BiffStreamBase)writer).WriteZeros(4);
					}
					return !flag2;
				case FormulaCore.FormulaValueKind.Logical:
				{
					bool num = criterion.GetBool();
					writer.WriteByte(8);
					writer.WriteByte((int)comparison);
					writer.WriteByte(num ? 1 : 0);
					writer.WriteByte(0);
					((BiffStreamBase)writer).WriteZeros(6);
					break;
				}
				case FormulaCore.FormulaValueKind.Error:
					writer.WriteByte(8);
					writer.WriteByte((int)comparison);
					writer.WriteByte((int)Worksheet.ToErrorCode(criterion.GetErrorCode()));
					writer.WriteByte(1);
					((BiffStreamBase)writer).WriteZeros(6);
					break;
				default:
					((BiffStreamBase)writer).WriteZeros(10);
					break;
				}
				return false;
			}

			/// <summary>
			/// The criterion is installed before ReadBinary runs, and cmz runs after it; fontColor
			/// is true when the AutoFilter12 filter type is 2.
			/// </summary>
			internal void ReadColorFilter(BiffRecordStream reader, bool fontColor, bool hidden)
			{
				hiddenButton = hidden;
				CellInterior colorFilter = new CellInterior(this);
				criteria = colorFilter;
				colorFilter.ReadBinary(reader, fontColor);
				CompleteCriteria();
			}

			/// <summary>
			/// Each value sits in its own ContinueFrt12 record. Its header type and flags must
			/// match the values checked below or the data is reported corrupt, and the criterion is
			/// then read in its continued layout, followed by its string.
			/// </summary>
			internal FormulaCore.CalcValue ReadContinueCriterion(BiffRecordStream reader, out CriteriaSide side, ref bool hasBlanks, bool blankAsCriterion)
			{
				reader.ReadRecordHeader();
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.ContinueFrt12)
				{
					reader.OnCorruptData();
				}
				ushort recordType = ((BiffStreamBase)reader).ReadUInt16();
				int flags = ((BiffStreamBase)reader).ReadUInt16();
				reader.Skip(8);
				if (recordType != 2175 || flags != 1)
				{
					reader.OnCorruptData();
				}
				int stringLength;
				FormulaCore.CalcValue criterion = ReadCriterion(reader, true, out stringLength, ref hasBlanks, out side, blankAsCriterion);
				ReadCriterionString(reader, criterion, stringLength);
				return criterion;
			}

			/// <summary>
			/// Layout after the 12-byte header: year and month as UInt16, day as Int32, hour,
			/// minute and second as Int16, 6 skipped bytes, then the grouping as Int32.
			/// </summary>
			internal DateTimeGroupFilter.DateGroupItemWriter ReadDateGroupItem(BiffRecordStream reader)
			{
				reader.ReadRecordHeader();
				if (reader.CurrentRecordType != BiffRecordStream.RecordType.ContinueFrt12)
				{
					reader.OnCorruptData();
				}
				ushort recordType = ((BiffStreamBase)reader).ReadUInt16();
				int flags = ((BiffStreamBase)reader).ReadUInt16();
				reader.Skip(8);
				if (recordType != 2175 || flags != 1)
				{
					reader.OnCorruptData();
				}
				int year = ((BiffStreamBase)reader).ReadUInt16();
				int month = ((BiffStreamBase)reader).ReadUInt16();
				int day = ((BiffStreamBase)reader).ReadInt32();
				int hour = ((BiffStreamBase)reader).ReadInt16();
				int minute = ((BiffStreamBase)reader).ReadInt16();
				int second = ((BiffStreamBase)reader).ReadInt16();
				reader.Skip(6);
				DateTimeGroupFilter.DateTimeGrouping grouping = (DateTimeGroupFilter.DateTimeGrouping)((BiffStreamBase)reader).ReadInt32();
				// Only grouping values 0 to 5 are accepted.
				if ((int)grouping < 0 || (int)grouping > 5)
				{
					reader.OnCorruptData();
				}
				return new DateTimeGroupFilter.DateGroupItemWriter(grouping, year, month, day, hour, minute, second);
			}

			/// <summary>
			/// Reads a values and date-group filter of an AutoFilter12 record: criteriaCount values and
			/// dateGroupCount date groups, each in its own continue record. Values that read as none
			/// are left out.
			/// </summary>
			internal void ReadValuesFilter(BiffRecordStream reader, bool hidden, int criteriaCount, int dateGroupCount)
			{
				hiddenButton = hidden;
				System.Collections.Generic.List<FormulaCore.CalcValue> values = null;
				System.Collections.Generic.List<DateTimeGroupFilter.DateGroupItemWriter> dates = null;
				bool hasBlanks = false;
				if (criteriaCount != 0)
				{
					values = new System.Collections.Generic.List<FormulaCore.CalcValue>(criteriaCount);
					for (int i = 0; i < criteriaCount; i++)
					{
						CriteriaSide side;
						// Blanks set hasBlanks and come back as null, so they are left out: the
						// values "a", blank, "b" give [a, b] with hasBlanks true.
						FormulaCore.CalcValue value = ReadContinueCriterion(reader, out side, ref hasBlanks, false);
						if (value != null)
						{
							values.Add(value);
						}
					}
				}
				if (dateGroupCount != 0)
				{
					dates = new System.Collections.Generic.List<DateTimeGroupFilter.DateGroupItemWriter>();
					for (int i = 0; i < dateGroupCount; i++)
					{
						dates.Add(ReadDateGroupItem(reader));
					}
				}
				criteria = new DateTimeGroupFilter(this, hasBlanks, values, dates);
				CompleteCriteria();
			}

			/// <summary>
			/// Reads a dynamic filter of an AutoFilter12 record: the criterion and, when given, its
			/// one or two bounds, each in its own continue record.
			/// </summary>
			internal void ReadDynamicFilterRecord(BiffRecordStream reader, bool hidden, int criteriaCount, DynamicFilterCriteria dynamicCriteria)
			{
				hiddenButton = hidden;
				bool hasBlanks = false;
				FormulaCore.CalcValue from = null;
				FormulaCore.CalcValue to = null;
				if (criteriaCount != 0)
				{
					CriteriaSide side;
					// A blank bound is kept here as empty text (blankAsCriterion true); the side
					// is read but not used.
					from = ReadContinueCriterion(reader, out side, ref hasBlanks, true);
					if (criteriaCount > 1)
					{
						to = ReadContinueCriterion(reader, out side, ref hasBlanks, true);
					}
				}
				criteria = new DynamicFilter(this, dynamicCriteria, from, to);
			}

			/// <summary>
			/// Reads the child elements of a filterColumn into the column's criterion: filters,
			/// top10, customFilters, dynamicFilter, colorFilter or iconFilter; extLst is skipped.
			/// </summary>
			/// <summary>
			/// Sets the column's criteria from the public filter call (IRange.AutoFilter / IFilter):
			/// criteria1 and criteria2 as the operator reads them, the button shown unless
			/// visibleDropDown is false. And, Or and Custom with no text, number or date criterion
			/// set no criteria.
			/// </summary>
			internal void SetCriteria(object criteria1, SpreadsheetGear.AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
			{
				// Only hiddenButton changes here; showButton keeps its current value.
				hiddenButton = !visibleDropDown;
				switch (filterOperator)
				{
				// The four top and bottom cases pass criteria1 as the count, and the gh
				// constructor checks its range.
				case SpreadsheetGear.AutoFilterOperator.Top10Items:
					criteria = new gh(this, true, false, criteria1);
					break;
				case SpreadsheetGear.AutoFilterOperator.Top10Percent:
					criteria = new gh(this, true, true, criteria1);
					break;
				case SpreadsheetGear.AutoFilterOperator.Bottom10Items:
					criteria = new gh(this, false, false, criteria1);
					break;
				case SpreadsheetGear.AutoFilterOperator.Bottom10Percent:
					criteria = new gh(this, false, true, criteria1);
					break;
				case SpreadsheetGear.AutoFilterOperator.Dynamic:
					if (!(criteria1 is SpreadsheetGear.DynamicFilterCriteria))
					{
						throw new ArgumentException("Expected criteria1 to be a DynamicFilterCriteria.");
					}
					// A DynamicFilter is built from the criteria value alone, without bounds.
					criteria = new DynamicFilter(this, (SpreadsheetGear.DynamicFilterCriteria)criteria1);
					break;
				case SpreadsheetGear.AutoFilterOperator.And:
				case SpreadsheetGear.AutoFilterOperator.Or:
				case SpreadsheetGear.AutoFilterOperator.Custom:
				{
					string text1 = CriterionText(criteria1);
					string text2 = CriterionText(criteria2);
					// When neither argument yields text, no new criterion is set; SetFilter has
					// already cleared the column, so it ends up unfiltered.
					if (text1 != null || text2 != null)
					{
						criteria = new CustomFilter(this, filterOperator, text1, text2);
					}
					break;
				}
				case SpreadsheetGear.AutoFilterOperator.Values:
				{
					// The listed values become the group filter's values; the date groups of
					// criteria2 (AutoFilterDateTimeGroupItem) carry no members yet, so none pass.
					// An empty text or "=" is the blank entry (as Criteria1 gives it back).
					object[] items = criteria1 as object[];
					System.Collections.Generic.List<FormulaCore.CalcValue> values = null;
					bool blanks = false;
					if (items != null)
					{
						values = new System.Collections.Generic.List<FormulaCore.CalcValue>(items.Length);
						for (int i = 0; i < items.Length; i++)
						{
							FormulaCore.CalcValue value = new FormulaCore.CalcValue(false);
							// For example, {"", 5, "x", null} sets the blank flag and, if
							// TrySetObject accepts them, adds 5 and "x"; the null entry is
							// skipped.
							if (items[i] as string == "" || items[i] as string == "=")
							{
								blanks = true;
							}
							else if (items[i] != null && value.TrySetObject(items[i]))
							{
								values.Add(value);
							}
						}
					}
					criteria = new DateTimeGroupFilter(this, blanks, values, null);
					break;
				}
				case SpreadsheetGear.AutoFilterOperator.CellColor:
				case SpreadsheetGear.AutoFilterOperator.FontColor:
					if (!(criteria1 is SpreadsheetGear.Color))
					{
						throw new ArgumentException("Expected criteria1 to be a Color.");
					}
					criteria = new CellInterior(this, filterOperator, (SpreadsheetGear.Color)criteria1);
					break;
				case SpreadsheetGear.AutoFilterOperator.AutomaticFontColor:
					criteria = new CellInterior(this, filterOperator, SpreadsheetGear.SystemColors.WindowText);
					break;
				case SpreadsheetGear.AutoFilterOperator.NoFill:
					criteria = new CellInterior(this, filterOperator, SpreadsheetGear.Colors.Transparent);
					break;
				case SpreadsheetGear.AutoFilterOperator.Icon:
				case SpreadsheetGear.AutoFilterOperator.NoIcon:
					// A null icon means the no-icon case.
					IconReference icon = criteria1 as IconReference;
					// Any non-null value that is not an IconReference is rejected.
					if (criteria1 != null && icon == null)
					{
						throw new ArgumentException("Expected criteria1 to be an IIcon or null for no icon.");
					}
					criteria = new IconFilter(this, icon);
					break;
				default:
					// Operators not listed above are refused.
					throw new InvalidOperationException();
				}
				// Runs even when the And, Or or Custom case set nothing, in which case it has no
				// effect.
				CompleteCriteria();
			}

			/// <summary>
			/// The text of a criterion of the filter call: a string as it is, a number as the set's
			/// culture writes it (the criterion reads its text by that culture), a date as its number
			/// of the book's date system shown in the date format (as a date cell shows it, which an
			/// equal criterion compares), anything else none.
			/// </summary>
			private string CriterionText(object criterion)
			{
				if (criterion is DateTime)
				{
					EscapedNameBuffer date;
					owner.owner.FormatNumber(owner.owner.ckd.Ớ().GetItem(14), DateSerial.FromTicks(((DateTime)criterion).Ticks, owner.owner.ckd.Date1904), out date);
					return date.ToString();
				}
				IConvertible number = criterion as IConvertible;
				// TypeCode SByte through Decimal covers every numeric primitive; Boolean and Char
				// lie below that range, and String lies above it, so strings fall through to the
				// cast below. For example, 2.5 with a German culture becomes "2,5".
				if (number != null && number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal)
				{
					return number.ToString(owner.owner.ckb.GetLocale().GetCultureInfo());
				}
				return criterion as string;
			}

			/// <summary>
			/// Sets top 10 criteria read from the .xls AutoFilter record (ReadAutoFilter: grbit
			/// bits 0x20 top, 0x40 percent, the count in bits 7-15, the stored threshold or NaN);
			/// the button is shown (V2 bh_.cs 査(bool, bool, int, double)).
			/// </summary>
			internal void SetTop10(bool top, bool percent, int count, double threshold)
			{
				showButton = true;
				criteria = new gh(this, top, percent, count, threshold);
				CompleteCriteria();
			}

			/// <summary>
			/// Top 10 criteria (the top10 element; Top10Items, Top10Percent, Bottom10Items,
			/// Bottom10Percent): a row stays when its number is among the largest (or smallest)
			/// count items, or count percent of the column's numbers. Written from its callers (no
			/// build holds the body; V2 kd.kf): the threshold is worked out before the rows are
			/// filtered, and kept for the file (filterVal / the record's number).
			/// </summary>
			internal sealed class gh : CriteriaBase
			{
				/// <summary>
				/// A reader that meets no top attribute keeps the default of top.
				/// </summary>
				private bool top = true;

				private bool percent;

				/// <summary>
				/// Defaults to 10 when no value is given; kept as a double because the XML val
				/// attribute is read as a double.
				/// </summary>
				private double count = 10.0;

				/// <summary>
				/// NaN until bmf computes the threshold or a file supplies it.
				/// </summary>
				private double threshold = double.NaN;

				internal gh(AutoFilterColumn column)
					: base(column)
				{
				}

				internal gh(AutoFilterColumn column, bool top, bool percent, object value)
					: base(column)
				{
					this.top = top;
					this.percent = percent;
					if (value != null)
					{
						double number;
						if (value is string text)
						{
							if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
							{
								throw new ArgumentException("Expected criteria1 to be a number.");
							}
						}
						else
						{
							number = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
						}
						// 1 to 500 items, or 1 to 100 percent.
						if (number < 1.0 || number > (percent ? 100.0 : 500.0))
						{
							throw new ArgumentOutOfRangeException("criteria1");
						}
						count = Math.Floor(number);
					}
				}

				/// <summary>
				/// Used for values read from files and for copies: no range check, and the stored
				/// threshold is taken as given.
				/// </summary>
				internal gh(AutoFilterColumn column, bool top, bool percent, int count, double threshold)
					: base(column)
				{
					this.top = top;
					this.percent = percent;
					this.count = count;
					this.threshold = threshold;
				}

				/// <summary>Reads the top10 element's attributes (top, percent, val, filterVal).</summary>
				internal void ReadXml(StyleElementReader node)
				{
					Top10Reader reader = new Top10Reader();
					reader.Node = node;
					reader.Owner = this;
					node.ForEachAttribute(new SimpleCallback(reader.Read));
					((XmlPartReader)node).ReadEmptyContent();
				}

				internal override CriteriaBase CopyFor(AutoFilterColumn column)
				{
					// The count is cast to int, which drops any fraction a val attribute may have
					// carried.
					return new gh(column, top, percent, (int)count, threshold);
				}

				internal override SpreadsheetGear.AutoFilterOperator bmc()
				{
					if (top)
					{
						return percent ? SpreadsheetGear.AutoFilterOperator.Top10Percent : SpreadsheetGear.AutoFilterOperator.Top10Items;
					}
					return percent ? SpreadsheetGear.AutoFilterOperator.Bottom10Percent : SpreadsheetGear.AutoFilterOperator.Bottom10Items;
				}

				internal override object bmd()
				{
					return count;
				}

				internal override bool NeedsAutoFilter12Record()
				{
					// The AutoFilter record itself holds top 10 criteria.
					return false;
				}

				/// <summary>
				/// The threshold from the column's numbers below the header row: the count-th
				/// largest (top) or smallest number, count being a percent of the numbers when
				/// percent is set (at least one). NaN when the column holds no number.
				/// </summary>
				internal override void bmf()
				{
					AutoFilterImpl autoFilter = cmy.owner;
					Worksheet sheet = autoFilter.owner;
					int column = autoFilter.filterRange.MinColumn + cmy.columnIndex;
					System.Collections.Generic.List<double> numbers = new System.Collections.Generic.List<double>();
					CalcEngine.CompilerState compiler = ((CellTable)sheet).GetCalcEngine().GetFrame();
					// PushSlot gives the loop its own scratch value, separate from any value held
					// in the active segment before; PopSlot releases it again after the loop.
					compiler.state.PushSlot();
					FormulaCore.FormulaResult value = compiler.state.ActiveSegment;
					for (int row = autoFilter.filterRange.MinRow + 1; row <= autoFilter.filterRange.MaxRow; row++)
					{
						if (((CellTable)sheet).TryCopyAt(row, column, (FormulaCore.CalcValue)value, true) && value.GetKind() == FormulaCore.FormulaValueKind.Number)
						{
							numbers.Add(value.dno);
						}
					}
					compiler.state.PopSlot();
					threshold = double.NaN;
					if (numbers.Count == 0)
					{
						return;
					}
					numbers.Sort();
					// Example: seven numbers 1 to 7 with percent 30 give floor(7 * 30 / 100) = 2,
					// so the top threshold is numbers[5] = 6 and the bottom threshold is
					// numbers[1] = 2. A count of 10 items is clamped to 7, which makes the top
					// threshold 1.
					int n = percent ? (int)Math.Floor(numbers.Count * count / 100.0) : (int)count;
					if (n < 1)
					{
						n = 1;
					}
					if (n > numbers.Count)
					{
						n = numbers.Count;
					}
					threshold = top ? numbers[numbers.Count - n] : numbers[n - 1];
				}

				/// <summary>
				/// No threshold means no number passes. Values equal to the threshold all pass, so
				/// ties can keep more rows than the count.
				/// </summary>
				internal override bool bme(int row, int column, double number)
				{
					if (double.IsNaN(threshold))
					{
						return false;
					}
					return top ? number >= threshold : number <= threshold;
				}

				/// <summary>
				/// The AutoFilter record's part: grbit (0x10 top 10, 0x20 top, 0x40 percent, the count
				/// in bits 7-15), then the threshold as the first criterion (number, &gt;= for top,
				/// &lt;= for bottom) and an empty second one, as ReadAutoFilter reads them.
				/// </summary>
				internal override void bmg(BiffRecordStream writer)
				{
					// The count occupies 9 bits, up to 511, which covers the limit of 500; for
					// example top, percent and count 10 give 0x10 | 0x20 | 0x40 | 0x500 = 0x570.
					int flags = 0x10 | (top ? 0x20 : 0) | (percent ? 0x40 : 0) | (((int)count & 0x1FF) << 7);
					writer.WriteUInt16(flags);
					if (double.IsNaN(threshold))
					{
						writer.WriteZeros(10);
					}
					else
					{
						writer.WriteByte(4);
						// Type 4 and operator 6 or 3 are exactly the bytes that
						// ReadAutoFilterRecord requires before it keeps the stored threshold.
						writer.WriteByte(top ? 6 : 3);
						writer.WriteDouble(threshold);
					}
					// The second criterion is always 10 zero bytes, which ReadAutoFilterRecord
					// skips.
					writer.WriteZeros(10);
				}

				internal override void bmh(XmlPartWriter writer)
				{
					writer.WriteStartElement("top10");
					// The top flag goes through WriteFalseAttribute and percent through
					// WriteTrueAttribute; filterVal is left out while the threshold is NaN.
					writer.WriteFalseAttribute("top", top);
					writer.WriteTrueAttribute("percent", percent);
					writer.WriteNumberAttribute("val", count);
					if (!double.IsNaN(threshold))
					{
						writer.WriteNumberAttribute("filterVal", threshold);
					}
					writer.WriteEndElement();
				}

				private sealed class Top10Reader
				{
					public StyleElementReader Node;

					public gh Owner;

					/// <summary>
					/// Called once for each attribute; names it does not know go to CheckAttribute.
					/// </summary>
					internal void Read()
					{
						switch (Node.CurrentLocalName())
						{
						case "top":
							Owner.top = Node.ReadBoolean();
							break;
						case "percent":
							Owner.percent = Node.ReadBoolean();
							break;
						case "val":
							Owner.count = Node.ReadDouble();
							break;
						case "filterVal":
							Owner.threshold = Node.ReadDouble();
							break;
						default:
							Node.CheckAttribute();
							break;
						}
					}
				}
			}

			private sealed class FilterReader
			{
				public StyleElementReader Node;

				public AutoFilterColumn Column;

				/// <summary>
				/// Each recognised child element replaces the column's criterion; extLst and any
				/// other element are skipped.
				/// </summary>
				internal void OnElement()
				{
					switch (Node.LocalName())
					{
					case "filters":
						Column.ReadGroupFilter(Node);
						break;
					case "top10":
						Column.ReadTop10(Node);
						break;
					case "customFilters":
						Column.ReadCustomFilters(Node);
						break;
					case "dynamicFilter":
						Column.ReadDynamicFilter(Node);
						break;
					case "colorFilter":
						Column.ReadColorFilter(Node);
						break;
					case "iconFilter":
						Column.ReadIconFilter(Node);
						break;
					case "extLst":
						Node.SkipElement();
						break;
					default:
						Node.SkipIgnorable();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the column list without calling Verify, unlike Range.
		/// </summary>
		public SpreadsheetGear.IFilters Filters
		{
			get
			{
				return columns;
			}
		}

		public SpreadsheetGear.IRange Range
		{
			get
			{
				Verify();
				return GetRange();
			}
		}

		/// <summary>
		/// Maps a sheet column to its filter column: with MinColumn 3, column 5 gives index 2;
		/// columns outside the list give null.
		/// </summary>
		internal AutoFilterColumn GetColumnAt(int column)
		{
			int index = column - filterRange.MinColumn;
			if (index >= 0 && index < columns.Count)
			{
				return columns[index];
			}
			return null;
		}

		private void Verify()
		{
			owner.cjl();
		}

		/// <summary>
		/// The order matters: the sheet is marked pending and refreshes its filters, its rows are
		/// marked changed, and only then does the range raise its AutoFilter change.
		/// </summary>
		internal void NotifyChanged()
		{
			owner.MarkPending();
			owner.RefreshFiltersIfNeeded(); // V1 흞() = V0 뾯 (the map's pair), V3 ꜳ()
			owner.dirtyState.MarkRowsChanged(false);
			GetRange().OnChanged(RangeChangeKind.AutoFilter);
		}

		internal CellRange GetRange()
		{
			return new CellRange(owner, filterRange);
		}

		/// <summary>
		/// Works on a copy, so filterRange itself stays unchanged.
		/// </summary>
		internal CellRange GetExpandedRange()
		{
			GridRect range = filterRange;
			ExpandRange(ref range);
			return new CellRange(owner, range);
		}

		/// <summary>
		/// Expands the range, then re-applies the criteria of every column before the change is
		/// announced.
		/// </summary>
		public void ApplyFilter()
		{
			Verify();
			ExpandAndDefine();
			ApplyColumnFilters();
			NotifyChanged();
		}

		/// <summary>
		/// Unhides the data rows below the header and clears each column's criterion, while the
		/// buttons stay; a header-only range has no rows to unhide.
		/// </summary>
		public void ShowAllData()
		{
			Verify();
			int num = filterRange.MinRow;
			int num2 = filterRange.MaxRow;
			if (num < num2)
			{
				owner.SetRowsHidden(num + 1, num2, false);
			}
			for (int i = 0; i < columns.Count; i++)
			{
				columns[i].Clear();
			}
			owner.autoFilterApplied = false;
			NotifyChanged();
		}

		private static void ThrowRequiresNumber()
		{
			throw new InvalidOperationException("Autofilter requires at least one number.");
		}

		/// <summary>
		/// Only MaxRow can move. The return value is true only when ExtendDown reports a change,
		/// and only then is the filter name redefined.
		/// </summary>
		private bool ExpandRange(ref GridRect range)
		{
			int lastRow = range.MaxRow;
			if (Worksheet.ExtendDown(owner.ckf, ref lastRow, range.MinColumn, range.MaxColumn))
			{
				range.MaxRow = lastRow;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stops at the first column that is On.
		/// </summary>
		internal bool HasActiveFilter()
		{
			int i = 0;
			int count = columns.Count;
			while (i < count)
			{
				if (columns[i].On)
				{
					return true;
				}
				i++;
			}
			return false;
		}

		private void ExpandAndDefine()
		{
			if (ExpandRange(ref filterRange))
			{
				DefineFilterDatabase();
			}
		}

		/// <summary>
		/// The name text is built in the workbook's shared addressBuffer: "=", then the sheet name
		/// and the area in the workbook's reference style. It is added as a hidden name.
		/// </summary>
		internal void DefineFilterDatabase()
		{
			owner.ckb.addressBuffer.SetText("=");
			// With its sheet: a 3-D area, as the .xls reader (TryGetFilterDatabase) takes the name.
			owner.ckb.AppendSheetName(owner, false, ref owner.ckb.addressBuffer);
			owner.ckb.AppendAreaAddress(filterRange, 0, 0, true, true, true, true, false, owner.ckb.GetReferenceStyle(), ref owner.ckb.addressBuffer);
			owner.Names.Add(owner.cjn().ezn, owner.ckb.addressBuffer.ToString()).Visible = false;
		}

		/// <summary>
		/// Adjusts shapes over the filter's rows across columns 0 to 16383; a range whose MinRow is
		/// past its MaxRow is skipped.
		/// </summary>
		internal void InvalidateRows()
		{
			if (filterRange.MinRow <= filterRange.MaxRow)
			{
				owner.AdjustShapes(filterRange.MinRow, 0, filterRange.MaxRow, 16383, true, false, false);
			}
		}

		/// <summary>
		/// The index is the zero-based filter column. Clear(false) drops the old criterion but
		/// keeps the button, and all columns are then re-applied so the hidden rows reflect every
		/// criterion together.
		/// </summary>
		internal void SetFilter(int index, object criteria1, SpreadsheetGear.AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
		{
			ExpandAndDefine();
			AutoFilterColumn column = columns[index];
			column.Clear(false);
			column.SetCriteria(criteria1, filterOperator, criteria2, visibleDropDown);
			ApplyColumnFilters();
		}

		internal void ResetColumns()
		{
			columns.ClearAll();
		}

		internal bool IsRange(GridRect range)
		{
			return filterRange.IsSameAs(range);
		}

		/// <summary>
		/// Positions the button of each column and sets its visibility, creating shapes that do not
		/// exist yet.
		/// </summary>
		internal void ShowButtons()
		{
			int i = 0;
			int count = columns.Count;
			while (i < count)
			{
				columns[i].UpdateButton();
				i++;
			}
		}

		internal void ClearColumns()
		{
			columns.Clear();
		}

		/// <summary>
		/// Unhides the data rows (after invalidating shapes when asked), clears every column and
		/// then drops owner and columns, so any later member call that uses them throws
		/// NullReferenceException.
		/// </summary>
		internal void Remove(bool invalidate)
		{
			int firstRow = filterRange.MinRow;
			int lastRow = filterRange.MaxRow;
			if (firstRow < lastRow)
			{
				if (invalidate)
				{
					InvalidateRows();
				}
				owner.SetRowsHidden(firstRow + 1, lastRow, false);
			}
			owner.autoFilterApplied = false;
			columns.ClearAll();
			owner = null;
			columns = null;
		}

		internal void ApplyColumnFilters()
		{
			InvalidateRows();
			int num = filterRange.MinRow;
			int num2 = filterRange.MaxRow;
			// Cleared before the columns run; the check below then tells whether any of them hid
			// rows.
			owner.autoFilterApplied = false;
			AutoFilterColumn.AutoFilterColumnList columnList = columns;
			int count = columnList.Count;
			Worksheet.RuleComparer.AreaOperation operation = Worksheet.RuleComparer.AreaOperation.뽔;
			int i = 0;
			// ORs the area operations of all columns, so the sheet applies one combined operation
			// to the filter range before any rows are tested.
			while (i < count)
			{
				operation |= columnList[i].GetAreaOperation();
				i++;
			}
			if (operation != Worksheet.RuleComparer.AreaOperation.뽔)
			{
				owner.ApplyAreaOperation(ref filterRange, operation);
			}
			int j = 0;
			while (j < count)
			{
				columnList[j].ApplyToRows();
				j++;
			}
			// When no column left the flag set, every data row is shown again.
			if (!owner.autoFilterApplied && num < num2)
			{
				owner.SetRowsHidden(num + 1, num2, false);
			}
			if (operation != Worksheet.RuleComparer.AreaOperation.뽔)
			{
				owner.resetFormatting();
			}
		}

		/// <summary>
		/// Tests the row against every column except the one given, and stops at the first failure.
		/// For example, with the range starting at column 2 and column 4 given, filter index 2 is
		/// skipped and sheet columns 2, 3 and 5 onward are tested.
		/// </summary>
		internal bool MatchesOtherColumns(int row, int column)
		{
			int columnFirst = filterRange.MinColumn;
			int num = column - columnFirst;
			int i = 0;
			while (i < columns.Count)
			{
				if (i != num && !columns[i].Matches(row, columnFirst + i))
				{
					return false;
				}
				i++;
			}
			return true;
		}

		/// <summary>
		/// An area counts only when it overlaps the filter's columns and also contains the header
		/// row.
		/// </summary>
		internal bool Intersects(CellRange range)
		{
			int i = 0;
			while (i < range.GetAreaCount())
			{
				GridRect area = range.GetAreaRect(i);
				if (area.IntersectColumns(filterRange.MinColumn, filterRange.MaxColumn) && area.ContainsRow(filterRange.MinRow))
				{
					return true;
				}
				i++;
			}
			return false;
		}

		/// <summary>
		/// Any overlap removes the whole AutoFilter from the sheet.
		/// </summary>
		internal void RecalcIfIntersects(CellRange range)
		{
			if (Intersects(range))
			{
				owner.RemoveAutoFilter(true);
			}
		}

		internal void OnColumnsChanged(int column)
		{
		}

		internal void WriteBiff(BiffRecordStream writer)
		{
			// The binary grid allows column indexes up to 255 and rows up to 65535, so a filter
			// starting outside those limits writes nothing.
			if (filterRange.MinColumn <= 255 && filterRange.MinRow + 1 <= 65535)
			{
				int firstColumn = filterRange.MinColumn;
				int lastColumn;
				// FilterMode is written once, for the first savable active column found, if there
				// is one.
				for (int i = 0; i < columns.Count; i++)
				{
					if (firstColumn + i > 255)
					{
						break;
					}
					AutoFilterColumn column = columns[i];
					if (column.On && column.CanSaveAsBiff())
					{
						writer.BeginRecord(BiffRecordStream.RecordType.FilterMode);
						writer.EndRecord();
						break;
					}
				}
				writer.BeginRecord(BiffRecordStream.RecordType.AutoFilterInfo);
				// Columns past 255 are clipped: MinColumn 250 with MaxColumn 260 writes a count of
				// 6.
				lastColumn = Math.Min(filterRange.MaxColumn, 255);
				((BiffStreamBase)writer).WriteUInt16(lastColumn - firstColumn + 1);
				writer.EndRecord();
				for (int j = 0; j < columns.Count; j++)
				{
					if (firstColumn + j > 255)
					{
						break;
					}
					AutoFilterColumn column = columns[j];
					if (column.On && column.CanSaveAsBiff())
					{
						writer.BeginRecord(BiffRecordStream.RecordType.AutoFilter);
						((BiffStreamBase)writer).WriteUInt16(j);
						column.WriteBiffCriteria(writer);
						writer.EndRecord();
						if (column.RequiresExtendedRecord())
						{
							// Carries the range clipped to the binary limits and the same column
							// offset, followed by the hidden flag and the criterion body.
							writer.BeginRecord(BiffRecordStream.RecordType.AutoFilter12);
							((BiffStreamBase)writer).WriteUInt16(2174);
							((BiffStreamBase)writer).WriteUInt16(1);
							((BiffStreamBase)writer).WriteUInt16(filterRange.MinRow);
							((BiffStreamBase)writer).WriteUInt16(Math.Min(filterRange.MaxRow, 65535));
							((BiffStreamBase)writer).WriteUInt16(filterRange.MinColumn);
							((BiffStreamBase)writer).WriteUInt16(Math.Min(filterRange.MaxColumn, 255));
							((BiffStreamBase)writer).WriteUInt16(j);
							column.WriteExtendedCriteria(writer);
							writer.EndRecord();
						}
					}
				}
			}
		}

		internal void ReadAutoFilterRecord(BiffRecordStream reader)
		{
			// The column offset has to be less than the number of columns, or the data is reported
			// corrupt.
			int num = ((BiffStreamBase)reader).ReadUInt16();
			if (num >= columns.Count)
			{
				reader.OnCorruptData();
			}
			AutoFilterColumn column = columns[num];
			int num2 = ((BiffStreamBase)reader).ReadUInt16();
			bool flag = (num2 & 3) == 1;
			bool flag2 = (num2 & 4) != 0;
			bool flag3 = (num2 & 8) != 0;
			// Bit 0x10 marks top 10; bits 0x20 and 0x40 give top and percent, and bits 7 to 15
			// give the count.
			if ((num2 & 0x10) != 0)
			{
				bool flag4 = (num2 & 0x20) != 0;
				double sortKey = double.NaN;
				byte b = ((BiffStreamBase)reader).ReadByte();
				byte b2 = ((BiffStreamBase)reader).ReadByte();
				// The stored threshold is kept only when it is a number (type 4) whose operator
				// agrees with the direction: 6 for top, 3 for bottom. Anything else leaves NaN.
				if (((BiffStreamBase)reader).TryReadDouble() && b == 4 && ((b2 == 6 && flag4) || (b2 == 3 && !flag4)))
				{
					sortKey = reader.DoubleValue;
				}
				column.SetTop10(flag4, (num2 & 0x40) != 0, (num2 & 0xFF80) >> 7, sortKey);
				// Skips the second criterion, which is 10 bytes.
				reader.Skip(10);
			}
			else
			{
				column.ReadAutoFilter(reader, flag, flag2, flag3);
			}
		}

		/// <summary>
		/// Maps the codes of the extended record to criteria; 0, 3 to 7 and codes above 39 are
		/// reported as corrupt, and AboveAverage is returned in case reading continues.
		/// </summary>
		private static DynamicFilterCriteria DynamicCriteriaFromCode(BiffRecordStream reader, int code)
		{
			switch (code)
			{
			default:
				reader.OnCorruptData();
				return DynamicFilterCriteria.AboveAverage;
			case 1:
				return DynamicFilterCriteria.AboveAverage;
			case 2:
				return DynamicFilterCriteria.BelowAverage;
			case 8:
				return DynamicFilterCriteria.Tomorrow;
			case 9:
				return DynamicFilterCriteria.Today;
			case 10:
				return DynamicFilterCriteria.Yesterday;
			case 11:
				return DynamicFilterCriteria.NextWeek;
			case 12:
				return DynamicFilterCriteria.ThisWeek;
			case 13:
				return DynamicFilterCriteria.LastWeek;
			case 14:
				return DynamicFilterCriteria.NextMonth;
			case 15:
				return DynamicFilterCriteria.ThisMonth;
			case 16:
				return DynamicFilterCriteria.LastMonth;
			case 17:
				return DynamicFilterCriteria.NextQuarter;
			case 18:
				return DynamicFilterCriteria.ThisQuarter;
			case 19:
				return DynamicFilterCriteria.LastQuarter;
			case 20:
				return DynamicFilterCriteria.NextYear;
			case 21:
				return DynamicFilterCriteria.ThisYear;
			case 22:
				return DynamicFilterCriteria.LastYear;
			case 23:
				return DynamicFilterCriteria.YearToDate;
			case 24:
				return DynamicFilterCriteria.AllDatesInPeriodQuarter1;
			case 25:
				return DynamicFilterCriteria.AllDatesInPeriodQuarter2;
			case 26:
				return DynamicFilterCriteria.AllDatesInPeriodQuarter3;
			case 27:
				return DynamicFilterCriteria.AllDatesInPeriodQuarter4;
			case 28:
				return DynamicFilterCriteria.AllDatesInPeriodJanuary;
			case 29:
				return DynamicFilterCriteria.AllDatesInPeriodFebruary;
			case 30:
				return DynamicFilterCriteria.AllDatesInPeriodMarch;
			case 31:
				return DynamicFilterCriteria.AllDatesInPeriodApril;
			case 32:
				return DynamicFilterCriteria.AllDatesInPeriodMay;
			case 33:
				return DynamicFilterCriteria.AllDatesInPeriodJune;
			case 34:
				return DynamicFilterCriteria.AllDatesInPeriodJuly;
			case 35:
				return DynamicFilterCriteria.AllDatesInPeriodAugust;
			case 36:
				return DynamicFilterCriteria.AllDatesInPeriodSeptember;
			case 37:
				return DynamicFilterCriteria.AllDatesInPeriodOctober;
			case 38:
				return DynamicFilterCriteria.AllDatesInPeriodNovember;
			case 39:
				return DynamicFilterCriteria.AllDatesInPeriodDecember;
			}
		}

		/// <summary>
		/// The inverse of DynamicCriteriaFromCode; any unknown value is written as 1, the code for
		/// AboveAverage.
		/// </summary>
		internal static int DynamicCriteriaToCode(DynamicFilterCriteria criteria)
		{
			switch (criteria)
			{
			case DynamicFilterCriteria.AllDatesInPeriodApril:
				return 31;
			case DynamicFilterCriteria.AllDatesInPeriodAugust:
				return 35;
			case DynamicFilterCriteria.AllDatesInPeriodDecember:
				return 39;
			case DynamicFilterCriteria.AllDatesInPeriodFebruary:
				return 29;
			case DynamicFilterCriteria.AllDatesInPeriodJanuary:
				return 28;
			case DynamicFilterCriteria.AllDatesInPeriodJuly:
				return 34;
			case DynamicFilterCriteria.AllDatesInPeriodJune:
				return 33;
			case DynamicFilterCriteria.AllDatesInPeriodMarch:
				return 30;
			case DynamicFilterCriteria.AllDatesInPeriodMay:
				return 32;
			case DynamicFilterCriteria.AllDatesInPeriodNovember:
				return 38;
			case DynamicFilterCriteria.AllDatesInPeriodOctober:
				return 37;
			case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
				return 24;
			case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
				return 25;
			case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
				return 26;
			case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
				return 27;
			case DynamicFilterCriteria.AllDatesInPeriodSeptember:
				return 36;
			case DynamicFilterCriteria.AboveAverage:
				return 1;
			case DynamicFilterCriteria.BelowAverage:
				return 2;
			case DynamicFilterCriteria.LastMonth:
				return 16;
			case DynamicFilterCriteria.LastQuarter:
				return 19;
			case DynamicFilterCriteria.LastWeek:
				return 13;
			case DynamicFilterCriteria.LastYear:
				return 22;
			case DynamicFilterCriteria.NextMonth:
				return 14;
			case DynamicFilterCriteria.NextQuarter:
				return 17;
			case DynamicFilterCriteria.NextWeek:
				return 11;
			case DynamicFilterCriteria.NextYear:
				return 20;
			case DynamicFilterCriteria.ThisMonth:
				return 15;
			case DynamicFilterCriteria.ThisQuarter:
				return 18;
			case DynamicFilterCriteria.ThisWeek:
				return 12;
			case DynamicFilterCriteria.ThisYear:
				return 21;
			case DynamicFilterCriteria.Today:
				return 9;
			case DynamicFilterCriteria.Tomorrow:
				return 8;
			case DynamicFilterCriteria.Yesterday:
				return 10;
			case DynamicFilterCriteria.YearToDate:
				return 23;
			default:
				return 1;
			}
		}

		internal void ReadAutoFilter12(BiffRecordStream reader)
		{
			// The record's type and flags must match the values checked below; the four UInt16
			// fields after them give the range and are read but not used.
			ushort recordType = ((BiffStreamBase)reader).ReadUInt16();
			int flags = ((BiffStreamBase)reader).ReadUInt16();
			((BiffStreamBase)reader).ReadUInt16();
			((BiffStreamBase)reader).ReadUInt16();
			((BiffStreamBase)reader).ReadUInt16();
			((BiffStreamBase)reader).ReadUInt16();
			if (recordType == 2174 && flags == 1)
			{
				int columnId = ((BiffStreamBase)reader).ReadUInt16();
				AutoFilterColumn column = columns[columnId];
				bool hidden = ((BiffStreamBase)reader).ReadInt32() != 0;
				int filterType = ((BiffStreamBase)reader).ReadInt32();
				int dynamicType = ((BiffStreamBase)reader).ReadInt32();
				int criteriaCount = ((BiffStreamBase)reader).ReadInt32();
				int dateGroupCount = ((BiffStreamBase)reader).ReadInt32();
				((BiffStreamBase)reader).ReadUInt16();
				reader.Skip(8);
				reader.Skip(16);
				// Type 0 is a values list, or a dynamic filter when dynamicType is non-zero. Types
				// 1 and 2 are cell or font colour filters. Type 3 clears the column's criterion
				// and skips 8 bytes, and any other type leaves the column as it is.
				switch (filterType)
				{
				default:
					return;
				case 0:
					if (dynamicType == 0)
					{
						column.ReadValuesFilter(reader, hidden, criteriaCount, dateGroupCount);
						return;
					}
					column.ReadDynamicFilterRecord(reader, hidden, criteriaCount, DynamicCriteriaFromCode(reader, dynamicType));
					return;
				case 1:
				case 2:
					column.ReadColorFilter(reader, filterType == 2, hidden);
					return;
				case 3:
					break;
				}
				column.Clear();
				reader.Skip(8);
			}
		}

		/// <summary>
		/// Columns with nothing to save write no element, so only the ref attribute may appear.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("autoFilter");
			writer.WriteRangeAttribute("ref", ref filterRange);
			for (int i = 0; i < columns.Count; i++)
			{
				columns[i].WriteXml(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// ColumnId starts at -1, so a missing colId fails the range check and is reported as
		/// corrupt, just like an id past the last column.
		/// </summary>
		internal void ReadFilterColumn(StyleElementReader node)
		{
			FilterButtonReader reader = new FilterButtonReader();
			reader.Node = node;
			reader.ColumnId = -1;
			reader.HiddenButton = false;
			reader.ShowButton = true;
			reader.Node.ForEachAttribute(new SimpleCallback(reader.OnAttribute));
			if (reader.ColumnId < 0 || reader.ColumnId >= filterRange.ColumnCount)
			{
				reader.Node.FailCorrupt();
			}
			columns[reader.ColumnId].ReadFilterColumn(reader.Node, reader.HiddenButton, reader.ShowButton);
		}

		/// <summary>
		/// Reads the attributes of a filterColumn: colId (the column within the filter range),
		/// hiddenButton and showButton.
		/// </summary>
		private sealed class FilterButtonReader
		{
			public StyleElementReader Node;

			public int ColumnId;

			public bool HiddenButton;

			public bool ShowButton;

			internal void OnAttribute()
			{
				switch (Node.CurrentLocalName())
				{
				case "colId":
					ColumnId = (int)Node.ReadUInt();
					break;
				case "hiddenButton":
					HiddenButton = Node.ReadBoolean();
					break;
				case "showButton":
					ShowButton = Node.ReadBoolean();
					break;
				default:
					Node.CheckAttribute();
					break;
				}
			}
		}
	}
}
