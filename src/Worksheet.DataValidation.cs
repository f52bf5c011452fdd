internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal partial class CommentCollection
	{
		internal partial class ChartEntry
		{
			/// <summary>
			/// Sends a snapshot of this rule to the change listener held by Owner.ckb, and does
			/// nothing when GetChangeListener returns null. The snapshot is a Clone with this
			/// rule's ranges added through AddRangesOf, so the listener receives a separate entry
			/// object rather than this one.
			/// </summary>
			internal void NotifyChanged()
			{
				Worksheet.CellRange.RangeNode listener = this.Owner.ckb.GetChangeListener();
				bool flag = listener != null;
				if (flag)
				{
					Worksheet.CommentCollection.ChartEntry entry = this.Clone();
					entry.AddRangesOf(this);
					listener.SaveChartEntry(entry);
				}
			}

			/// <summary>
			/// Adjusts a rule formula through adjuster at origin 0,0 with count 1 and the flag
			/// false. A null formula is returned as null without calling the adjuster. Callers must
			/// store the returned formula back themselves.
			/// </summary>
			internal FormulaCore.Formula2 AdjustFormula(FormulaCore.Formula2 formula, FormulaCore.FormulaAdjuster adjuster)
			{
				bool flag = formula != null;
				if (flag)
				{
					formula = adjuster.AdjustFormulaAt(this.Owner, 0, 0, 1, false, FormulaScope.Default, formula);
				}
				return formula;
			}

			/// <summary>
			/// Works like the overload above, but passes the caller's row, column and count and the
			/// flag true to AdjustFormulaAt.
			/// </summary>
			internal FormulaCore.Formula2 AdjustFormula(FormulaCore.Formula2 formula, int row, int column, int count, FormulaCore.FormulaAdjuster adjuster)
			{
				bool flag = formula != null;
				if (flag)
				{
					formula = adjuster.AdjustFormulaAt(this.Owner, row, column, count, true, FormulaScope.Default, formula);
				}
				return formula;
			}

			/// <summary>
			/// Turns a rule formula into text. forXml true selects the XML form: A1 references, no
			/// leading '=', and list literals wrapped in quotes. forXml false gives the display form,
			/// using the workbook's reference style and separator. Returns "" when there is no
			/// formula or nothing was written.
			/// </summary>
			internal string FormatFormula(WorkbookCulture culture, FormulaCore.Formula2 formula, int row, int column, bool forXml)
			{
				// formulaBuffer belongs to Owner.ckb and is shared, so it is emptied first. Text
				// left in it by an earlier call is discarded, and the result is built by ToString
				// at the end.
				꼖 lu = this.Owner.ckb;
				lu.formulaBuffer.Resize(0);
				bool flag = formula != null;
				if (flag)
				{
					SpreadsheetGear.ValidationType validationType = this.GetValidationType();
					FormulaCore.FormulaTokens.FormulaTokenCode kind = formula.GetCode();
					// A text constant is written straight from its stored characters rather than
					// through WriteFormula. formula is cleared afterwards so that the WriteFormula
					// step below is skipped.
					if (kind == FormulaCore.FormulaTokens.FormulaTokenCode.Str)
					{
						// Only List and Custom rules in XML form get surrounding quotes. A text
						// constant of any other type, or any type in display form, is written
						// bare.
						bool flag2 = validationType == SpreadsheetGear.ValidationType.List || validationType == SpreadsheetGear.ValidationType.Custom;
						bool flag3 = flag2 & forXml;
						if (flag3)
						{
							lu.formulaBuffer.삾('"');
						}
						EscapedNameBuffer text = ((FormulaCore.TextConstant)formula).GetTextBuffer();
						lu.formulaBuffer.AppendText(ref text);
						bool flag4 = validationType == SpreadsheetGear.ValidationType.List;
						if (flag4)
						{
							// Starts at 1 because index 0 is either the opening quote added above
							// or the first character of an item, which is never a separator. Items
							// are stored separated by NUL characters, which are replaced here by
							// ',' in XML or by the separator from culture otherwise.
							for (int i = 1; i < lu.formulaBuffer.CharCount(); i++)
							{
								char c = lu.formulaBuffer.GetChar(i);
								if (c == '\0')
								{
									lu.formulaBuffer.SetChar(i, forXml ? ',' : culture.ListSeparator());
								}
								else if (c == '"')
								{
									// A quote inside an item is doubled: a second quote is
									// inserted after it, and ++i steps past the inserted one so it
									// is not doubled again. For example, in XML form the items a"b
									// and c, stored as a"b, NUL, c, become "a""b,c" including the
									// outer quotes.
									lu.formulaBuffer.Insert(++i, '"');
								}
							}
						}
						bool flag5 = flag3;
						if (flag5)
						{
							lu.formulaBuffer.삾('"');
						}
						formula = null;
					}
					else if ((int)kind == 30 || (int)kind == 31)
					{
						double num = formula.EvaluateNumber(ref lu.calcEngine.GetFrame().state);
						bool flag7 = !forXml;
						if (flag7)
						{
							// In display form, Date and Time rules return at once with the number
							// formatted by a format taken by index from Owner.ckd.Ớ(). These
							// returns bypass formulaBuffer. All other types, and the XML form,
							// fall through to the round-trip number.
							SpreadsheetGear.ValidationType validationType2 = this.GetValidationType();
							if (validationType2 != SpreadsheetGear.ValidationType.Date)
							{
								if (validationType2 == SpreadsheetGear.ValidationType.Time)
								{
									EscapedNameBuffer timeText;
									this.Owner.FormatNumber(this.Owner.ckd.Ớ().GetItem(19), num, out timeText);
									return timeText.ToString();
								}
							}
							else
							{
								EscapedNameBuffer dateText;
								this.Owner.FormatNumber(this.Owner.ckd.Ớ().GetItem(14), num, out dateText);
								return dateText.ToString();
							}
						}
						// AppendRoundTripNumber writes the number using culture. formula is then
						// cleared so WriteFormula is skipped.
						lu.formulaBuffer.AppendRoundTripNumber(num, culture);
						formula = null;
					}
					else
					{
						// Any other formula gets a leading '=' in display form only, and is then
						// written by WriteFormula below.
						bool flag8 = !forXml;
						if (flag8)
						{
							lu.formulaBuffer.삾('=');
						}
					}
					if (formula != null)
					{
						// XML output always uses A1 references. Display output follows the
						// reference style from ckb.
						SpreadsheetGear.ReferenceStyle style = forXml ? SpreadsheetGear.ReferenceStyle.A1 : lu.GetReferenceStyle();
						lu.calcEngine.WriteFormula(ref lu.calcEngine.GetFrame().state, this.Owner, row, column, formula, style, ref lu.formulaBuffer);
					}
					// An empty buffer falls through to return "", the same result as a null
					// formula.
					if (lu.formulaBuffer.CharCount() != 0)
					{
						return lu.formulaBuffer.ToString();
					}
				}
				return "";
			}

			internal void ShiftRanges(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset)
			{
				// Ranges is replaced by the result of 뽔 for the given bounds and offsets, and list
				// listeners are then told through NotifyListChanged.
				this.Ranges = this.Ranges.뽔(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset);
				this.NotifyListChanged();
			}

			/// <summary>
			/// Returns false at the first area of this rule that intersects area and fails
			/// Owner.AreaPassesValidation. The whole rule area is passed to that check, not just
			/// its overlap with area. Returns true when no area intersects or when every
			/// intersecting one passes.
			/// </summary>
			internal bool ValidateAreas(GridRect area)
			{
				AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(this.Ranges);
				while (cursor.MoveNext())
				{
					GridRect rect;
					cursor.GetCurrent(out rect);
					bool flag = rect.Intersects(area);
					if (flag)
					{
						bool flag2 = !this.Owner.AreaPassesValidation(rect, this);
						if (flag2)
						{
							return false;
						}
					}
				}
				return true;
			}

			/// <summary>
			/// Ranges.Intersects takes columns before rows, so the arguments are reordered here.
			/// Callers pass rows first.
			/// </summary>
			internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
			{
				return this.Ranges.Intersects(firstColumn, firstRow, lastColumn, lastRow);
			}

			internal bool Intersects(Worksheet.CellRange range)
			{
				return this.Ranges.삾(range);
			}

			/// <summary>
			/// True only when rect lies entirely within this rule's ranges, as decided by
			/// ContainsAll.
			/// </summary>
			internal bool Contains(GridRect rect)
			{
				return this.Ranges.ContainsAll(ref rect);
			}

			internal bool Contains(Worksheet.CellRange range)
			{
				return this.Ranges.ContainsAll(range);
			}

			/// <summary>
			/// Sets type, alert style, operator and both formulas together, calling
			/// NotifyListChanged both before and after the change. UpdateExplicitList runs only
			/// after both formulas are stored, so it sees the new Formula12.
			/// </summary>
			internal void Modify(SpreadsheetGear.ValidationType type, SpreadsheetGear.ValidationAlertStyle alertStyle, SpreadsheetGear.ValidationOperator validationOperator, FormulaCore.Formula2 formula1, FormulaCore.Formula2 formula2)
			{
				this.NotifyListChanged();
				this.SetValidationType(type);
				this.SetAlertStyle(alertStyle);
				this.SetOperator(validationOperator);
				CalcEngine fju = ((CellTable)this.Owner).GetCalcEngine();
				this.Formula12.SetFormula(fju, formula1);
				this.Formula22.SetFormula(fju, formula2);
				this.UpdateExplicitList();
				this.NotifyListChanged();
			}

			/// <summary>
			/// Reads one binary record: 32-bit flags, four strings, two length-prefixed formulas,
			/// then a counted list of areas. The Peek calls look ahead before Skip consumes
			/// anything. num is formula1's length. num2 sits 4 + num bytes on, after formula1's
			/// 4-byte header and its tokens. num3 and num4 are the first area's first row and first
			/// column, found past formula2 and the 2-byte area count. They go to SetMark before
			/// parsing, mirroring WriteRecord's SetMark with the first area's MinRow and MinColumn.
			/// </summary>
			internal void ReadRecord(BiffRecordStream reader)
			{
				this.Flags = ((BiffStreamBase)reader).ReadUInt32();
				this.ReadString(reader, ref this.PromptTitle);
				this.ReadString(reader, ref this.ErrorTitle2);
				this.ReadString(reader, ref this.Prompt);
				this.ReadString(reader, ref this.ErrorMessage2);
				int num = reader.PeekUInt16(0);
				int num2 = reader.PeekUInt16(2 + num + 2);
				int num3 = reader.PeekUInt16(4 + num + 4 + num2 + 2);
				int num4 = reader.PeekUInt16(4 + num + 4 + num2 + 2 + 2 + 2);
				reader.SetMark(num3, num4);
				// Skips formula1's 4-byte header, whose length num was already peeked. A zero
				// length leaves Formula12 as it was.
				reader.Skip(4);
				CalcEngine fju = reader.Document.calcEngine;
				bool flag = num != 0;
				if (flag)
				{
					this.Formula12.SetFormula(fju, fju.ParseFormula(num, reader, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, reader.CurrentContext, false, true, false, false));
				}
				// Skips formula2's 4-byte header in the same way.
				reader.Skip(4);
				bool flag2 = num2 != 0;
				if (flag2)
				{
					this.Formula22.SetFormula(fju, fju.ParseFormula(num2, reader, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, reader.CurrentContext, false, true, false, false));
				}
				// Each area is stored as first row, last row, first column, last column. AddArea
				// takes columns first, and an area whose first row or first column exceeds its
				// last is dropped.
				int num5 = ((BiffStreamBase)reader).ReadUInt16();
				for (int i = 0; i < num5; i++)
				{
					int num6 = ((BiffStreamBase)reader).ReadUInt16();
					int num7 = ((BiffStreamBase)reader).ReadUInt16();
					int num8 = ((BiffStreamBase)reader).ReadUInt16();
					int num9 = ((BiffStreamBase)reader).ReadUInt16();
					bool flag3 = num8 <= num9 && num6 <= num7;
					if (flag3)
					{
						this.Ranges.AddArea(num8, num6, num9, num7);
					}
				}
				this.NotifyListChanged();
				((BiffStreamBase)reader).ClearMark();
			}

			/// <summary>
			/// Attributes are read before children, so the type, operator and sqref position are
			/// known when formula1 and formula2 are parsed in OnElement. Row and Column start at 0
			/// and are updated by sqref.
			/// </summary>
			internal void ReadXml(StyleElementReader xmlReader, bool A_1)
			{
				Worksheet.CommentCollection.ChartEntry.DataValidationReader reader = new Worksheet.CommentCollection.ChartEntry.DataValidationReader();
				reader.Reader = xmlReader;
				reader.Validation2 = this;
				reader.Option = A_1;
				reader.Row = 0;
				reader.Column = 0;
				reader.Reader.ForEachAttribute(new SimpleCallback(reader.OnAttribute));
				reader.Target = null;
				reader.FormulaIndex = 0;
				reader.Reader.ReadChildren(new SimpleCallback(reader.OnElement));
				// UpdateExplicitList runs once both formulas have been read.
				this.UpdateExplicitList();
			}

			/// <summary>
			/// Writes one dataValidation element. An attribute is written only when it differs from
			/// its default: type is omitted for InputOnly, errorStyle for Stop and operator for
			/// Default, and the boolean attributes are written only when true.
			/// </summary>
			internal void WriteXml(XmlPartWriter writer)
			{
				writer.WriteStartElement("dataValidation");
				SpreadsheetGear.ValidationType validationType = this.GetValidationType();
				bool flag = validationType != SpreadsheetGear.ValidationType.InputOnly;
				if (flag)
				{
					writer.WriteAttribute("type", Worksheet.CommentCollection.ChartEntry.TypeToString(validationType));
				}
				SpreadsheetGear.ValidationAlertStyle validationAlertStyle = this.GetAlertStyle();
				bool flag2 = validationAlertStyle != SpreadsheetGear.ValidationAlertStyle.Stop;
				if (flag2)
				{
					writer.WriteAttribute("errorStyle", Worksheet.CommentCollection.ChartEntry.AlertStyleToString(validationAlertStyle));
				}
				SpreadsheetGear.ValidationOperator validationOperator = this.GetOperator();
				bool flag3 = validationOperator != SpreadsheetGear.ValidationOperator.Default;
				if (flag3)
				{
					writer.WriteAttribute("operator", Worksheet.CommentCollection.ChartEntry.OperatorToString(validationOperator));
				}
				bool flag4 = this.GetIgnoreBlank();
				if (flag4)
				{
					writer.WriteBoolAttribute("allowBlank", true);
				}
				// showDropDown is the inverse of GetInCellDropdown. It is written as true when the
				// in-cell drop-down is off, and OnAttribute reads it back negated.
				bool flag5 = !this.GetInCellDropdown();
				if (flag5)
				{
					writer.WriteBoolAttribute("showDropDown", true);
				}
				bool flag6 = this.GetShowInput();
				if (flag6)
				{
					writer.WriteBoolAttribute("showInputMessage", true);
				}
				bool flag7 = this.GetShowError();
				if (flag7)
				{
					writer.WriteBoolAttribute("showErrorMessage", true);
				}
				// Empty title and message strings are not written at all.
				bool flag8 = this.ErrorTitle2.Length > 0;
				if (flag8)
				{
					writer.WriteEncodedAttribute("errorTitle", this.ErrorTitle2);
				}
				bool flag9 = this.ErrorMessage2.Length > 0;
				if (flag9)
				{
					writer.WriteEncodedAttribute("error", this.ErrorMessage2);
				}
				bool flag10 = this.PromptTitle.Length > 0;
				if (flag10)
				{
					writer.WriteEncodedAttribute("promptTitle", this.PromptTitle);
				}
				bool flag11 = this.Prompt.Length > 0;
				if (flag11)
				{
					writer.WriteEncodedAttribute("prompt", this.Prompt);
				}
				// sqref is written before the formulas because WriteSqref reports a row and column
				// that then serve as the origin for formatting both formulas.
				writer.GetXmlWriter().WriteStartAttribute("sqref");
				this.Ranges.WriteSqref(writer, out int num, out int num2);
				writer.GetXmlWriter().WriteEndAttribute();
				this.WriteFormula(writer, "formula1", this.Formula12, num, num2);
				this.WriteFormula(writer, "formula2", this.Formula22, num, num2);
				writer.WriteEndElement();
			}

			/// <summary>
			/// Writes nothing for an empty slot. Otherwise it writes an element holding
			/// FormatFormula's XML form, using row, column and writer.GetSettings() as the culture.
			/// </summary>
			private void WriteFormula(XmlPartWriter writer, string elementName, FormulaCore.FormulaSlot slot, int row, int column)
			{
				FormulaCore.Formula2 qu = slot.GetFormula();
				bool flag = qu != null;
				if (flag)
				{
					writer.WriteStartElement(elementName);
					writer.GetXmlWriter().WriteString(this.FormatFormula(writer.GetSettings(), qu, row, column, true));
					writer.WriteEndElement();
				}
			}

			/// <summary>
			/// Maps an errorStyle value to an alert style. Matching is exact and case-sensitive.
			/// Any other text calls ThrowCorrupt, and the fallback Information is reached only if
			/// that call returns.
			/// </summary>
			internal static SpreadsheetGear.ValidationAlertStyle ParseAlertStyle(StyleElementReader reader, string value)
			{
				string text = value;
				string a = text;
				bool flag = a == "information";
				SpreadsheetGear.ValidationAlertStyle result;
				if (flag)
				{
					result = SpreadsheetGear.ValidationAlertStyle.Information;
				}
				else
				{
					bool flag2 = a == "stop";
					if (flag2)
					{
						result = SpreadsheetGear.ValidationAlertStyle.Stop;
					}
					else
					{
						bool flag3 = a == "warning";
						if (flag3)
						{
							result = SpreadsheetGear.ValidationAlertStyle.Warning;
						}
						else
						{
							reader.ThrowCorrupt();
							result = SpreadsheetGear.ValidationAlertStyle.Information;
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Inverse of ParseAlertStyle. Any style other than Stop or Information is written as
			/// warning.
			/// </summary>
			internal static string AlertStyleToString(SpreadsheetGear.ValidationAlertStyle style)
			{
				string result;
				if (style != SpreadsheetGear.ValidationAlertStyle.Stop)
				{
					if (style != SpreadsheetGear.ValidationAlertStyle.Information)
					{
						result = "warning";
					}
					else
					{
						result = "information";
					}
				}
				else
				{
					result = "stop";
				}
				return result;
			}

			/// <summary>
			/// Maps an operator attribute; "between" gives Default, which WriteXml then omits.
			/// Unknown text calls ThrowCorrupt, and Default is the fallback only if that call
			/// returns.
			/// </summary>
			internal static SpreadsheetGear.ValidationOperator ParseOperator(StyleElementReader reader, string value)
			{
				string text = value;
				string a = text;
				bool flag = a == "between";
				SpreadsheetGear.ValidationOperator result;
				if (flag)
				{
					result = SpreadsheetGear.ValidationOperator.Default;
				}
				else
				{
					bool flag2 = a == "equal";
					if (flag2)
					{
						result = SpreadsheetGear.ValidationOperator.Equal;
					}
					else
					{
						bool flag3 = a == "greaterThan";
						if (flag3)
						{
							result = SpreadsheetGear.ValidationOperator.Greater;
						}
						else
						{
							bool flag4 = a == "greaterThanOrEqual";
							if (flag4)
							{
								result = SpreadsheetGear.ValidationOperator.GreaterEqual;
							}
							else
							{
								bool flag5 = a == "lessThan";
								if (flag5)
								{
									result = SpreadsheetGear.ValidationOperator.Less;
								}
								else
								{
									bool flag6 = a == "lessThanOrEqual";
									if (flag6)
									{
										result = SpreadsheetGear.ValidationOperator.LessEqual;
									}
									else
									{
										bool flag7 = a == "notBetween";
										if (flag7)
										{
											result = SpreadsheetGear.ValidationOperator.NotBetween;
										}
										else
										{
											bool flag8 = a == "notEqual";
											if (flag8)
											{
												result = SpreadsheetGear.ValidationOperator.NotEqual;
											}
											else
											{
												reader.ThrowCorrupt();
												result = SpreadsheetGear.ValidationOperator.Default;
											}
										}
									}
								}
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Inverse of ParseOperator. NotEqual and any value not listed both produce notEqual.
			/// </summary>
			internal static string OperatorToString(SpreadsheetGear.ValidationOperator validationOperator)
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
				default:
					return "notEqual";
				}
			}

			/// <summary>
			/// Maps a type attribute; "none" gives InputOnly. Unknown text calls ThrowCorrupt, and
			/// Custom is the fallback only if that call returns.
			/// </summary>
			internal static SpreadsheetGear.ValidationType ParseType(StyleElementReader reader, string value)
			{
				string text = value;
				string a = text;
				bool flag = a == "custom";
				SpreadsheetGear.ValidationType result;
				if (flag)
				{
					result = SpreadsheetGear.ValidationType.Custom;
				}
				else
				{
					bool flag2 = a == "date";
					if (flag2)
					{
						result = SpreadsheetGear.ValidationType.Date;
					}
					else
					{
						bool flag3 = a == "decimal";
						if (flag3)
						{
							result = SpreadsheetGear.ValidationType.Decimal;
						}
						else
						{
							bool flag4 = a == "list";
							if (flag4)
							{
								result = SpreadsheetGear.ValidationType.List;
							}
							else
							{
								bool flag5 = a == "none";
								if (flag5)
								{
									result = SpreadsheetGear.ValidationType.InputOnly;
								}
								else
								{
									bool flag6 = a == "textLength";
									if (flag6)
									{
										result = SpreadsheetGear.ValidationType.TextLength;
									}
									else
									{
										bool flag7 = a == "time";
										if (flag7)
										{
											result = SpreadsheetGear.ValidationType.Time;
										}
										else
										{
											bool flag8 = a == "whole";
											if (flag8)
											{
												result = SpreadsheetGear.ValidationType.WholeNumber;
											}
											else
											{
												reader.ThrowCorrupt();
												result = SpreadsheetGear.ValidationType.Custom;
											}
										}
									}
								}
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Inverse of ParseType. WholeNumber and any unlisted value both produce whole.
			/// </summary>
			internal static string TypeToString(SpreadsheetGear.ValidationType type)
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
				default:
					return "whole";
				}
			}

			/// <summary>
			/// Reads a string through reader.TextBuilder. An empty string and a single NUL
			/// character both become "". value is set to "" first, so it never keeps its old text.
			/// </summary>
			internal void ReadString(BiffRecordStream reader, ref string value)
			{
				value = "";
				reader.ReadString(ref reader.TextBuilder);
				bool flag = reader.TextBuilder.CharCount() == 0 || (reader.TextBuilder.CharCount() == 1 && reader.TextBuilder.GetChar(0) == '\0');
				if (flag)
				{
					value = "";
				}
				else
				{
					value = reader.TextBuilder.ToString();
				}
			}

			/// <summary>
			/// Adds a copy of this rule clipped to range, with its ranges set to the intersection.
			/// The list is created only when the first match is found, so results stays null if nothing
			/// intersects.
			/// </summary>
			internal void CollectIntersection(Worksheet.CellRange range, ref System.Collections.Generic.List<Worksheet.CommentCollection.ChartEntry> results)
			{
				bool flag = this.Intersects(range);
				if (flag)
				{
					Worksheet.CommentCollection.ChartEntry entry = this.Clone();
					// The copy's ranges start as range and are then cut down to this rule's
					// ranges.
					entry.Ranges.AddRange(range);
					entry.Ranges.IntersectWith(this.Ranges);
					bool flag2 = results == null;
					if (flag2)
					{
						results = new System.Collections.Generic.List<Worksheet.CommentCollection.ChartEntry>();
					}
					results.Add(entry);
				}
			}

			/// <summary>
			/// Checks the value at row in column against this rule. With IgnoreBlank set, an
			/// unoccupied cell always passes. Otherwise, for every type except Custom and
			/// InputOnly, the cell value is copied into ValueCache, which is allocated once and
			/// then reused. Each type then either decides on its own or yields a number that the
			/// operator compares with the evaluated bounds.
			/// </summary>
			internal bool IsValid(CellColumn column, int row)
			{
				bool flag = this.GetIgnoreBlank() && !column.IsOccupied(row);
				if (flag)
				{
					return true;
				}
				SpreadsheetGear.ValidationType validationType = this.GetValidationType();
				FormulaCore.CalcValue value = this.ValueCache;
				bool flag2 = validationType != SpreadsheetGear.ValidationType.Custom && validationType != SpreadsheetGear.ValidationType.InputOnly;
				if (flag2)
				{
					bool flag3 = value == null;
					if (flag3)
					{
						this.ValueCache = (value = new FormulaCore.CalcValue(false));
					}
					column.TryCopyAt(row, value, true);
				}
				double number;
				CalcEngine fju = ((CellTable)this.Owner).GetCalcEngine();
				CalcEngine.CompilerState vm = fju.GetFrame();
				// column.Epoch is passed wherever the evaluation calls below take a column index.
				int epoch = column.Epoch;
				switch (this.GetValidationType())
				{
				// A Custom rule with no formula fails. Otherwise formula1 is evaluated at this
				// cell and passes only when the result is not an error and converts to true, with
				// false as the fallback.
				case SpreadsheetGear.ValidationType.Custom:
					{
						bool flag10 = this.Formula12.GetFormula() != null;
						if (!flag10)
						{
							return false;
						}
						value = fju.Evaluate(this.Owner, this.Formula12.GetFormula(), row, epoch, true);
						bool flag11 = value.ToBoolOr(ref vm.state, false);
						return !value.IsError() & flag11;
					}
				// Whole numbers must be numeric with no fraction: 7 goes on to the bound check,
				// while 7.5 fails here.
				case SpreadsheetGear.ValidationType.WholeNumber:
					{
						bool flag4 = !value.IsNumberValue();
						if (flag4)
						{
							return false;
						}
						number = value.dno;
						bool flag5 = System.Math.Floor(number) != number;
						if (flag5)
						{
							return false;
						}
						break;
					}
				case SpreadsheetGear.ValidationType.Decimal:
					{
						bool flag6 = !value.IsNumberValue();
						if (flag6)
						{
							return false;
						}
						number = value.dno;
						break;
					}
				// Dates and times must be numeric and a valid date serial under the Date1904
				// setting of Owner.ckd.
				case SpreadsheetGear.ValidationType.Date:
				case SpreadsheetGear.ValidationType.Time:
					{
						bool flag7 = !value.IsNumberValue();
						if (flag7)
						{
							return false;
						}
						number = value.dno;
						bool flag8 = !DateSerial.IsValid(number, this.Owner.ckd.Date1904);
						if (flag8)
						{
							return false;
						}
						break;
					}
				case SpreadsheetGear.ValidationType.InputOnly:
					return true;
				// The measured number is the length of the value's text form, built in
				// ckb.addressBuffer. A conversion error fails the check.
				case SpreadsheetGear.ValidationType.TextLength:
					{
						vm.state.ResetStatus();
						value.ToText(ref vm.state, ref this.Owner.ckb.addressBuffer);
						bool flag9 = vm.state.HasError;
						if (flag9)
						{
							return false;
						}
						number = this.Owner.ckb.addressBuffer.CharCount();
						break;
					}
				// List rules skip the bound comparison and test membership in IsInList, which
				// reads the ValueCache filled above.
				case SpreadsheetGear.ValidationType.List:
					return this.IsInList(row, epoch);
				default:
					return true;
				}
				// failed must start false, because EvaluateBound only ever sets it. A missing
				// formula1 makes the lower bound double.MaxValue.
				bool failed = false;
				double lower = this.EvaluateBound(this.Formula12.GetFormula(), row, epoch, double.MaxValue, ref failed);
				if (failed)
				{
					return false;
				}
				// CompareApprox gives a sign as a comparer does, with 0 meaning the two values
				// count as equal. num2 is reused by every operator below.
				int num2 = global::MathUtil.CompareApprox(number, lower);
				switch (this.GetOperator())
				{
				// Between and NotBetween also need formula2, which defaults to double.MinValue
				// when missing. Example: with bounds 1 and 10, the number 5 gives num2 > 0 and
				// num3 < 0, so Default passes and NotBetween fails. The number 12 gives num3 > 0,
				// which reverses both results.
				case SpreadsheetGear.ValidationOperator.Default:
				case SpreadsheetGear.ValidationOperator.NotBetween:
					{
						double upper = this.EvaluateBound(this.Formula22.GetFormula(), row, epoch, double.MinValue, ref failed);
						if (failed)
						{
							return false;
						}
						int num3 = global::MathUtil.CompareApprox(number, upper);
						bool flag15 = this.GetOperator() == SpreadsheetGear.ValidationOperator.Default;
						if (flag15)
						{
							return num2 >= 0 && num3 <= 0;
						}
						return num2 < 0 || num3 > 0;
					}
				case SpreadsheetGear.ValidationOperator.Equal:
					return num2 == 0;
				case SpreadsheetGear.ValidationOperator.Greater:
					return num2 > 0;
				case SpreadsheetGear.ValidationOperator.GreaterEqual:
					return num2 >= 0;
				case SpreadsheetGear.ValidationOperator.Less:
					return num2 < 0;
				case SpreadsheetGear.ValidationOperator.LessEqual:
					return num2 <= 0;
				case SpreadsheetGear.ValidationOperator.NotEqual:
					return num2 != 0;
				default:
					return true;
				}
			}

			/// <summary>
			/// Returns the drop-down items. isLiteral is set true only for a literal list. Literal lists
			/// are split once and cached in ErrorMessages. Reference lists are re-evaluated only
			/// when the version, row or column differs from the cached call.
			/// </summary>
			internal string[] GetListItems(int row, int column, out bool isLiteral)
			{
				CalcEngine fju = ((CellTable)this.Owner).GetCalcEngine();
				CalcEngine.CompilerState vm = fju.GetFrame();
				isLiteral = false;
				FormulaCore.Formula2 qu = this.Formula12.GetFormula();
				// With no formula the result is an empty array. An existing empty ErrorMessages is
				// reused, so repeated calls do not allocate.
				bool flag = qu == null;
				if (flag)
				{
					this.HasBlankItems = false;
					this.ItemCells = null;
					bool flag2 = this.ErrorMessages == null || this.ErrorMessages.Length != 0;
					if (flag2)
					{
						this.ErrorMessages = new string[0];
					}
				}
				else if (qu is FormulaCore.TextConstant)
				{
					this.HasBlankItems = false;
					this.ItemCells = null;
					isLiteral = true;
					bool flag4 = this.ErrorMessages == null;
					// The literal is split only when ErrorMessages is null. After that, the cached
					// array is returned as it is.
					if (flag4)
					{
						꼖 lu = this.Owner.ckb;
						EscapedNameBuffer text = ((FormulaCore.TextConstant)qu).GetTextBuffer();
						// The first pass counts items. Items are separated by NUL and spaces are
						// ignored, so an item made only of spaces is not counted. Example: " a ",
						// NUL, NUL, "b" counts 2.
						int num = 0;
						int num2 = text.CharCount();
						bool flag5 = false;
						for (int i = 0; i < num2; i++)
						{
							char c = text.GetChar(i);
							bool flag6 = c == ' ';
							if (!flag6)
							{
								bool flag7 = c == '\0';
								if (flag7)
								{
									flag5 = false;
								}
								else
								{
									bool flag8 = !flag5;
									if (flag8)
									{
										num++;
									}
									flag5 = true;
								}
							}
						}
						this.ErrorMessages = new string[num];
						int num3 = 0;
						// The second pass copies each item, dropping leading spaces but keeping
						// trailing ones, and skips empty stretches without advancing j. For " a ",
						// NUL, NUL, "b" this gives "a " and "b": the second NUL leaves the buffer
						// empty, so the loop runs again for the same j.
						int j = 0;
						while (j < num)
						{
							lu.addressBuffer.Resize(0);
							do
							{
								char c2 = text.GetChar(num3++);
								bool flag9 = c2 == '\0';
								if (flag9)
								{
									break;
								}
								bool flag10 = c2 != ' ' || lu.addressBuffer.CharCount() != 0;
								if (flag10)
								{
									lu.addressBuffer.삾(c2);
								}
							}
							while (num3 < num2);
							bool flag12 = lu.addressBuffer.CharCount() != 0;
							if (flag12)
							{
								this.ErrorMessages[j++] = lu.addressBuffer.ToString();
							}
						}
					}
				}
				else
				{
					// Reference lists are rebuilt only when the stored version differs from
					// GetRecalcDepth() or when row or column has changed. Otherwise the cached
					// items are returned.
					bool flag13 = this.CachedSheetVersion != fju.GetRecalcDepth() || this.CachedRow != row || this.CachedColumn != column;
					if (flag13)
					{
						FormulaCore.FormulaResult reference = fju.Evaluate(this.Owner, qu, row, column, false);
						// PushSlot is balanced by PopSlot in the finally block, so the evaluation
						// state is restored even if reading the items throws.
						vm.state.PushSlot();
						try
						{
							this.CachedSheetVersion = fju.CommitVersion();
							this.CachedRow = row;
							this.CachedColumn = column;
							this.HasBlankItems = false;
							this.ItemCells = null;
							// num4 and num5 are the row and column counts, and num6 and num7 are
							// the top-left cell in the source. They stay 0 when the result is an
							// error or of any other kind.
							int num4 = 0;
							int num5 = 0;
							int num6 = 0;
							int num7 = 0;
							CellTable source = null;
							Worksheet worksheet = null;
							bool flag14 = !vm.state.HasError;
							if (flag14)
							{
								int kind = (int)reference.GetKind();
								// Result kinds 5 and 6 are read as one cell at dre and dra. Kinds
								// 7 and 8 are read as an area whose size comes from the result and
								// whose origin is drf and drb.
								if (kind == 5 || kind == 6)
								{
									num4 = (num5 = 1);
									num6 = reference.dre;
									num7 = reference.dra;
									source = reference.GetCells();
								}
								else if (kind == 7 || kind == 8)
								{
									num4 = reference.GetRowCount();
									num5 = reference.GetColumnCount();
									num6 = reference.drf;
									num7 = reference.drb;
									source = reference.GetCells();
								}
							}
							// Only a single row or a single column is accepted. A two-dimensional
							// area, an error, or any other kind (which leaves both counts at 0)
							// gives an empty list.
							bool flag15 = num4 != 1 && num5 != 1;
							if (flag15)
							{
								bool flag16 = this.ErrorMessages == null || this.ErrorMessages.Length != 0;
								if (flag16)
								{
									this.ErrorMessages = new string[0];
								}
							}
							else
							{
								bool flag17 = source != null;
								if (flag17)
								{
									worksheet = source.cke;
									// Long references are trimmed to the used part of the source.
									// A vertical list reads at most the source column's row limit
									// minus the start row, or 1 row when drb is past the last
									// column. For example, 1000 rows from row 0 in a column whose
									// limit is 20 reads 20 rows. A horizontal list reads at most
									// the column count minus the start column. Both counts are
									// kept at least 1.
									bool flag18 = num4 > num5;
									if (flag18)
									{
										num4 = ((reference.drb >= source.GetColumnCount()) ? 1 : System.Math.Max(1, System.Math.Min(num4, source.GetColumn(num7).GetRowLimit() - num6)));
									}
									else
									{
										num5 = System.Math.Max(1, System.Math.Min(num5, source.GetColumnCount() - num7));
									}
								}
								this.ErrorMessages = new string[System.Math.Max(num4, num5)];
								FormulaCore.CalcValue cell = vm.state.NextSegment;
								// num8 counts the items stored and num9 counts the positions
								// visited. When an occupied cell follows skipped ones, each gap is
								// filled with "" and HasBlankItems is set. Example: x, empty, y
								// gives "x", "", "y". Unoccupied cells after the last occupied one
								// add nothing.
								int num8 = 0;
								int num9 = 0;
								for (row = 0; row < num4; row++)
								{
									for (column = 0; column < num5; column++)
									{
										// Without a source CellTable, every position is read.
										bool flag19 = source == null || source.IsOccupied(row + num6, column + num7);
										if (flag19)
										{
											vm.state.ResetStatus();
											reference.GetItem(ref vm.state, row, column, cell);
											// With a worksheet source, each value is also copied
											// into ItemCells at the same index, for the numeric
											// matching in IsInList. Text values keep their text,
											// and all others take the cell's display text.
											bool flag20 = worksheet != null;
											if (flag20)
											{
												while (num8 < num9)
												{
													this.HasBlankItems = true;
													this.ErrorMessages[num8++] = "";
												}
												bool flag21 = this.ItemCells == null;
												if (flag21)
												{
													this.ItemCells = new FormulaCore.CalcValue[this.ErrorMessages.Length];
												}
												FormulaCore.CalcValue idx = this.ItemCells[num8] = new FormulaCore.CalcValue(false);
												cell.CopyTo(ref vm.state, idx);
												bool flag22 = idx.IsTextValue();
												if (flag22)
												{
													bool flag23 = idx.dnp.IsEmpty();
													if (flag23)
													{
														this.HasBlankItems = true;
													}
													this.ErrorMessages[num8] = idx.dnp.ToString();
												}
												else
												{
													this.ErrorMessages[num8] = worksheet.GetDisplayText(row + num6, column + num7);
												}
												num8++;
											}
											else
											{
												// Without a worksheet, error values are skipped and
												// non-text values are converted to text in place.
												bool flag24 = !vm.state.HasError;
												if (flag24)
												{
													while (num8 < num9)
													{
														this.HasBlankItems = true;
														this.ErrorMessages[num8++] = "";
													}
													bool flag25 = !cell.IsTextValue();
													if (flag25)
													{
														cell.ToText(ref vm.state, ref cell.dnp);
													}
													bool flag26 = cell.dnp.CharCount() == 0;
													if (flag26)
													{
														this.HasBlankItems = true;
													}
													this.ErrorMessages[num8++] = cell.dnp.ToString();
												}
											}
										}
										num9++;
									}
								}
								// The array was sized for every position, so it is trimmed to the
								// items actually stored.
								bool flag27 = num8 != this.ErrorMessages.Length;
								if (flag27)
								{
									string[] array = new string[num8];
									global::ArrayUtil.Copy((System.Array)this.ErrorMessages, (System.Array)array, num8);
									this.ErrorMessages = array;
								}
							}
						}
						finally
						{
							vm.state.PopSlot();
						}
					}
				}
				return this.ErrorMessages;
			}

			/// <summary>
			/// Returns whether ValueCache, which IsValid fills before calling, is among the list
			/// items for row and column. With IgnoreBlank set, any blank item makes every value
			/// pass.
			/// </summary>
			internal bool IsInList(int row, int column)
			{
				CalcEngine fju = ((CellTable)this.Owner).GetCalcEngine();
				CalcEngine.CompilerState vm = fju.GetFrame();
				bool flag;
				string[] array = this.GetListItems(row, column, out flag);
				bool flag2 = this.GetIgnoreBlank() & this.HasBlankItems;
				if (flag2)
				{
					return true;
				}
				FormulaCore.FormulaValueKind kind = this.ValueCache.Kind();
				if (kind == FormulaCore.FormulaValueKind.Text || kind == FormulaCore.FormulaValueKind.Logical)
				{
					// A logical value is compared as the locale's text for its truth value,
					// written into ValueCache.dnp.
					if (kind == FormulaCore.FormulaValueKind.Logical)
					{
						this.ValueCache.dnp.SetText(fju.Host.GetLocale().LogicalText(this.ValueCache.GetBool()));
					}
					for (int i = 0; i < array.Length; i++)
					{
						string item = array[i];
						// Literal lists compare with TextEquals. Reference lists compare without
						// regard to case through Owner.cjn().
						bool flag3 = flag;
						if (flag3)
						{
							bool flag4 = this.ValueCache.dnp.TextEquals(item);
							if (flag4)
							{
								return true;
							}
						}
						else
						{
							bool flag5 = this.Owner.cjn().EqualsIgnoreCase(ref this.ValueCache.dnp, item);
							if (flag5)
							{
								return true;
							}
						}
					}
					return false;
				}
				// Numbers are matched against reference items through the numeric values kept in
				// ItemCells. Without ItemCells, each item's text is converted to a number and
				// compared, and items that fail conversion are skipped. Any other kind of value
				// never matches.
				if (kind == FormulaCore.FormulaValueKind.Number)
				{
					FormulaCore.FormulaResult under = vm.state.NextSegment;
					vm.state.SetSheet(this.Owner);
					try
					{
						FormulaCore.CalcValue[] cells = this.ItemCells;
						bool flag6 = cells != null;
						if (flag6)
						{
							for (int j = 0; j < cells.Length; j++)
							{
								FormulaCore.CalcValue itemCell = cells[j];
								bool flag7 = itemCell != null && itemCell.IsNumberValue() && global::MathUtil.CompareApprox(itemCell.dno, this.ValueCache.dno) == 0;
								if (flag7)
								{
									return true;
								}
							}
						}
						else
						{
							for (int k = 0; k < array.Length; k++)
							{
								vm.state.ResetStatus();
								string text = array[k];
								under.SetValue(text);
								double num = under.ToNumber(ref vm.state);
								bool flag8 = !vm.state.HasError && global::MathUtil.CompareApprox(num, this.ValueCache.dno) == 0;
								if (flag8)
								{
									return true;
								}
							}
						}
					}
					finally
					{
						// SetSheet is reset in finally, so the owner does not stay set on the
						// shared state.
						vm.state.SetSheet((Worksheet)null);
					}
				}
				return false;
			}

			/// <summary>
			/// Returns defaultValue when there is no formula. On an evaluation error it sets failed but leaves
			/// it unchanged otherwise, so the caller must start it false.
			/// </summary>
			internal double EvaluateBound(FormulaCore.Formula2 formula, int row, int column, double defaultValue, ref bool failed)
			{
				bool flag = formula == null;
				double result;
				if (flag)
				{
					result = defaultValue;
				}
				else
				{
					CalcEngine fju = ((CellTable)this.Owner).GetCalcEngine();
					CalcEngine.CompilerState vm = fju.GetFrame();
					double result2 = fju.Evaluate(this.Owner, formula, row, column, true).ToNumber(ref vm.state);
					bool flag2 = vm.state.HasError;
					if (flag2)
					{
						failed = true;
					}
					result = result2;
				}
				return result;
			}

			/// <summary>
			/// Writes a non-empty string through writer.TextBuilder. An empty string is written as
			/// the 32-bit value 1 instead. ReadString maps both an empty string and a single NUL to
			/// "".
			/// </summary>
			internal void WriteString(BiffRecordStream writer, string value)
			{
				bool flag = value.Length != 0;
				if (flag)
				{
					writer.TextBuilder.SetText(value);
					writer.WriteString(ref writer.TextBuilder);
				}
				else
				{
					writer.WriteInt32(1);
				}
			}

			internal void Clear()
			{
				this.Reset();
			}

			/// <summary>
			/// Notifies list listeners first, then sets both formula slots to null. Flags, strings
			/// and ranges are left unchanged. Clear does the same thing.
			/// </summary>
			internal void Reset()
			{
				this.NotifyListChanged();
				CalcEngine fju = ((CellTable)this.Owner).GetCalcEngine();
				this.Formula12.SetFormula(fju, (FormulaCore.Formula2)null);
				this.Formula22.SetFormula(fju, (FormulaCore.Formula2)null);
			}

			/// <summary>
			/// Counts this rule's areas with CountAreas(true).
			/// </summary>
			internal int GetAreaCount()
			{
				return this.Ranges.CountAreas(true);
			}

			/// <summary>
			/// Moves cursor to the next area that passes IsValid, skipping the others, and returns
			/// false once the areas run out.
			/// </summary>
			internal bool NextArea(ref AreaGrid.AreaCursor cursor, ref GridRect area)
			{
				while (cursor.MoveNext())
				{
					cursor.GetCurrent(out area);
					bool flag = area.IsValid();
					if (flag)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Writes the rule as one or more Dv records of at most 512 areas each. For example,
			/// 1300 valid areas give records of 512, 512 and 276, and a rule with no valid areas
			/// writes nothing. Each record repeats the flags, strings and formulas, with the
			/// formulas compiled relative to the top-left cell of that record's first area.
			/// </summary>
			internal void WriteRecord(BiffRecordStream writer)
			{
				int num = 0;
				AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(this.Ranges);
				GridRect rect = default(GridRect);
				while (this.NextArea(ref cursor, ref rect))
				{
					num++;
				}
				// The first pass only counted areas; the cursor is reset so that the second pass
				// can write them.
				cursor.Reset();
				while (num != 0)
				{
					this.NextArea(ref cursor, ref rect);
					writer.BeginRecord(BiffRecordStream.RecordType.Dv);
					((BiffStreamBase)writer).WriteUInt32(this.Flags);
					this.WriteString(writer, this.PromptTitle);
					this.WriteString(writer, this.ErrorTitle2);
					this.WriteString(writer, this.Prompt);
					this.WriteString(writer, this.ErrorMessage2);
					writer.SetMark(rect.MinRow, rect.MinColumn);
					for (int i = 0; i < 2; i++)
					{
						FormulaCore.Formula2 qu = (i == 0) ? this.Formula12.GetFormula() : this.Formula22.GetFormula();
						bool flag = qu != null;
						if (flag)
						{
							FormulaCore.FormulaTokens.TokenWriter first = default(FormulaCore.FormulaTokens.TokenWriter);
							FormulaCore.FormulaTokens.TokenWriter second = default(FormulaCore.FormulaTokens.TokenWriter);
							// Each formula is written as a 16-bit length, 16 zero bits and then
							// the tokens. An empty slot is written as four zero bytes, which
							// ReadRecord reads as length 0.
							writer.Document.calcEngine.Compile(rect.MinRow, rect.MinColumn, qu, false, true, out first, out second);
							((BiffStreamBase)writer).WriteUInt16(first.GetLength());
							((BiffStreamBase)writer).WriteUInt16(0);
							writer.Write(first.GetBuffer(), 0, first.GetLength());
						}
						else
						{
							((BiffStreamBase)writer).WriteZeros(4);
						}
					}
					((BiffStreamBase)writer).ClearMark();
					int num2 = System.Math.Min(512, num);
					((BiffStreamBase)writer).WriteUInt16(num2);
					num -= num2;
					// The record's first area was fetched before its header, and each later area
					// is fetched at the loop's end. Exactly num2 areas are written, each as first
					// row, last row, first column, last column.
					while (true)
					{
						((BiffStreamBase)writer).WriteUInt16(rect.MinRow);
						((BiffStreamBase)writer).WriteUInt16(rect.MaxRow);
						((BiffStreamBase)writer).WriteUInt16(rect.MinColumn);
						((BiffStreamBase)writer).WriteUInt16(rect.MaxColumn);
						bool flag2 = --num2 == 0;
						if (flag2)
						{
							break;
						}
						this.NextArea(ref cursor, ref rect);
					}
					writer.EndRecord();
				}
			}

			/// <summary>
			/// Releases both formula slots through Owner.ckb.
			/// </summary>
			internal void Register()
			{
				꼖 lu = this.Owner.ckb;
				this.Formula12.Release(lu);
				this.Formula22.Release(lu);
			}

			/// <summary>
			/// Holds the state that OnAttribute and OnElement share while one dataValidation
			/// element is read. Row and Column are set by sqref and serve as the origin for the
			/// formulas. FormulaIndex and Target name the formula slot being filled.
			/// </summary>
			private sealed class DataValidationReader
			{
				public StyleElementReader Reader;

				public Worksheet.CommentCollection.ChartEntry Validation2;

				public int Row;

				public int Column;

				public bool Option;

				public int FormulaIndex;

				public FormulaCore.FormulaSlot Target;

				public DataValidationReader()
				{
				}

				/// <summary>
				/// Handles one attribute of dataValidation by its exact local name. imeMode is read
				/// and ignored, and any other unmatched name goes to CheckAttribute.
				/// </summary>
				internal void OnAttribute()
				{
					string text = this.Reader.CurrentLocalName();
					string text2 = text;
					if (text2 != null)
					{
						if (text2 == "type")
						{
							this.Validation2.SetValidationTypeBits(Worksheet.CommentCollection.ChartEntry.ParseType(this.Reader, ((XmlPartReader)this.Reader).GetValue()));
							return;
						}
						if (text2 == "errorStyle")
						{
							this.Validation2.SetAlertStyle(Worksheet.CommentCollection.ChartEntry.ParseAlertStyle(this.Reader, ((XmlPartReader)this.Reader).GetValue()));
							return;
						}
						if (text2 == "imeMode")
						{
							this.Reader.NoOp();
							return;
						}
						if (text2 == "operator")
						{
							this.Validation2.SetOperator(Worksheet.CommentCollection.ChartEntry.ParseOperator(this.Reader, ((XmlPartReader)this.Reader).GetValue()));
							return;
						}
						if (text2 == "allowBlank")
						{
							this.Validation2.SetIgnoreBlank(((XmlPartReader)this.Reader).ReadBoolean());
							return;
						}
						if (text2 == "showDropDown")
						{
							this.Validation2.SetInCellDropdown(!((XmlPartReader)this.Reader).ReadBoolean());
							return;
						}
						if (text2 == "showInputMessage")
						{
							this.Validation2.SetShowInput(((XmlPartReader)this.Reader).ReadBoolean());
							return;
						}
						if (text2 == "showErrorMessage")
						{
							this.Validation2.SetShowError(((XmlPartReader)this.Reader).ReadBoolean());
							return;
						}
						if (text2 == "errorTitle")
						{
							this.Validation2.ErrorTitle2 = this.Reader.ReadValue();
							return;
						}
						if (text2 == "error")
						{
							this.Validation2.ErrorMessage2 = this.Reader.ReadValue();
							return;
						}
						if (text2 == "promptTitle")
						{
							this.Validation2.PromptTitle = this.Reader.ReadValue();
							return;
						}
						if (text2 == "prompt")
						{
							this.Validation2.Prompt = this.Reader.ReadValue();
							return;
						}
						if (text2 == "sqref")
						{
							// ReadSqref fills the rule's ranges and writes back, through Row and
							// Column, the position later used to parse the formula text.
							this.Validation2.Ranges.ReadSqref(this.Validation2.Owner.GetWorkbookSet(), this.Reader.GetDefaultMode(), this.Reader.ReadValue(), ref this.Row, ref this.Column, this.Option);
							return;
						}
					}
					((XmlPartReader)this.Reader).CheckAttribute();
				}

				/// <summary>
				/// Only formula1 and formula2 are read, and other children are skipped. An empty
				/// element leaves its slot unchanged.
				/// </summary>
				internal void OnElement()
				{
					string text = this.Reader.LocalName();
					if (text == "formula1")
					{
						this.FormulaIndex = 1;
						this.Target = this.Validation2.Formula12;
					}
					else if (text == "formula2")
					{
						this.FormulaIndex = 2;
						this.Target = this.Validation2.Formula22;
					}
					else
					{
						((XmlPartReader)this.Reader).SkipIgnorable();
						return;
					}
					string text3 = this.Reader.ReadElementText();
					bool flag = text3.Length != 0;
					if (flag)
					{
						// CreateFormula receives the type and operator already read from the
						// attributes, along with index 1 or 2. ReleaseUse is called once
						// SetFormula has stored the formula.
						FormulaCore.Formula2 qu = Worksheet.CellRange.ValidationImpl.CreateFormula(this.Validation2.Owner, this.Row, this.Column, this.Validation2.GetValidationType(), this.Validation2.GetOperator(), text3, this.FormulaIndex, true, this.Reader.GetDefaultMode());
						CalcEngine fju = ((CellTable)this.Validation2.Owner).GetCalcEngine();
						this.Target.SetFormula(fju, qu);
						qu.ReleaseUse(fju);
					}
				}
			}

			internal enum ValidationStage
			{
				Stage0,
				Stage1,
				Stage2,
				Stage3,
				Stage4,
				Stage5,
				Stage6,
				Stage7
			}

			internal enum ValidationPhase
			{
				Phase0,
				Phase1,
				Phase2,
				Phase3,
				Phase4,
				Phase5,
				Phase6,
				Phase7
			}
		}

		/// <summary>
		/// Holds shared state for reading a dataValidations element: first its attributes, then one
		/// ChartEntry for each dataValidation child.
		/// </summary>
		private sealed class DataValidationsReader
		{
			public StyleElementReader Reader;

			public Worksheet.CommentCollection Validations;

			public bool Option;

			public DataValidationsReader()
			{
			}

			internal void OnAttribute()
			{
				string text = this.Reader.CurrentLocalName();
				string text2 = text;
				if (text2 != null)
				{
					if (text2 == "disablePrompts")
					{
						this.Reader.NoOp();
						return;
					}
					if (text2 == "xWindow")
					{
						this.Validations.xWindow = ((XmlPartReader)this.Reader).ReadInt();
						return;
					}
					if (text2 == "yWindow")
					{
						this.Validations.yWindow = ((XmlPartReader)this.Reader).ReadInt();
						return;
					}
					// The count attribute's value is not read. The attribute only triggers
					// allocation of the entries array at the current entryCount.
					if (text2 == "count")
					{
						this.Validations.entries = new Worksheet.CommentCollection.ChartEntry[this.Validations.entryCount];
						return;
					}
				}
				((XmlPartReader)this.Reader).CheckAttribute();
			}

			internal void OnElement()
			{
				string text = this.Reader.LocalName();
				string text2 = text;
				if (text2 != null)
				{
					// Each new entry is added to the collection before its contents are read.
					if (text2 == "dataValidation")
					{
						Worksheet.CommentCollection.ChartEntry entry = new Worksheet.CommentCollection.ChartEntry(this.Validations.worksheet);
						this.Validations.Add(entry);
						entry.ReadXml(this.Reader, this.Option);
						return;
					}
				}
				((XmlPartReader)this.Reader).SkipIgnorable();
			}
		}

		/// <summary>
		/// The bit values 1, 2 and 4 allow the flags to be combined.
		/// </summary>
		[System.Flags]
		internal enum ValidationFlags : ushort
		{
			First = 1,
			Second = 2,
			Third = 4
		}
	}

	/// <summary>
	/// Finds worksheets by name in a hash set. It fills the formatKey of a probe worksheet with the
	/// key and then indexes the set with that probe.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal sealed class WorksheetIndexer : HashedItem<Worksheet>.ItemHashSet
	{
		private Worksheet Sheet;

		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet Lookup(TextCursor key)
		{
			// Each lookup overwrites the probe's formatKey, so the probe only ever holds the
			// latest key.
			key.CopyTo(ref this.Sheet.formatKey);
			return this[this.Sheet];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet Lookup(EscapedNameBuffer key)
		{
			this.Sheet.formatKey.SetText(ref key);
			return this[this.Sheet];
		}

		internal WorksheetIndexer(Workbook workbook) : base(3)
		{
			// The probe is a worksheet created only for lookups, and its formatKey is the shared
			// buffer EscapedNameBuffer.SharedScratch.
			this.Sheet = new Worksheet(workbook.workbookSet);
			this.Sheet.formatKey = EscapedNameBuffer.SharedScratch;
		}
	}

	internal sealed partial class Outline2 : SpreadsheetGear.IOutline
	{
		internal bool Expanded;

		internal bool SummaryBelow;

		internal bool ApplyStyles;

		internal bool RowLevelsChanged;

		internal bool AutoStyle;

		private ushort rowLevels;

		private ushort columnLevels;

		private ushort visibleRowLevels;

		private ushort visibleColumnLevels;

		private bool rowsChanged;

		private bool columnsChanged;

		private Worksheet owner;
	}
}
